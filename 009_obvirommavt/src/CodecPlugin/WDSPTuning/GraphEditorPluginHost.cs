/*
 * Implements the graph editor host on top of the codec plugin host's WDSP tuning handle, turning
 * graph editor requests into reads and writes of calibration tables and codec properties. A
 * usecase graph is assembled from three sources: the per-device usecase property that maps
 * subgraphs to (module, instance) pairs, a small port-info record per module instance, and packed
 * connection blobs kept per subgraph and per subgraph pair. Edits arrive through OnGraphModified
 * and perform read-modify-write cycles on those same stores. A global property lists the instance
 * ids allotted to each module, and adding, renaming and deleting modules keep it in step with the
 * usecase property and the calibration rows. The class keeps no graph state of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using obviro.mm.avt.GraphEditor.Interfaces;
using obviro.mm.avt.GraphEditor;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.BaseFeaturePluginNS.Utility;
using ModuleDefinitionNS = obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using IModuleInfo = obviro.mm.avt.UtilityLib.GraphDefinitionNS.IModuleInfo;
using ModuleInfo = obviro.mm.avt.UtilityLib.GraphDefinitionNS.ModuleInfo;
using IModuleData = obviro.mm.avt.UtilityLib.GraphDefinitionNS.IModuleData;
using ModuleData = obviro.mm.avt.UtilityLib.GraphDefinitionNS.ModuleData;

namespace obviro.mm.avt.CodecPlugin.WDSPTuning
{
    /// <summary>
    /// Stateless apart from the host reference and logger, so each call sees whatever the handle
    /// currently stores; two calls that edit the same property one after another each re-read it
    /// before writing, which is what lets a later step see an earlier step's changes.
    /// </summary>
    class GraphEditorPluginHost : IGraphEditorHost
    {
        /// <summary>
        /// Property ids handed to GetCodecDeviceProperties and GetCodecGlobalProperty.
        /// USECASE_SGT_INFO_PID yields a UseCaseSgtInfo per device, DEVICE_SGT_COMBINATIONS_INFO
        /// yields the (source, destination) subgraph pairs per usecase, and
        /// MODULE_INSTANCE_COMNINATIONS_INFO_PID yields the global list of instance ids per module.
        /// </summary>
        public const uint USECASE_SGT_INFO_PID = 78400;
        public const uint DEVICE_SGT_COMBINATIONS_INFO = 78404;
        public const uint MODULE_INSTANCE_COMNINATIONS_INFO_PID = 78403;
        /// <summary>
        /// Table ids passed to the handle's cal data calls: 33 holds per-parameter calibration rows
        /// keyed by module, instance and parameter, 34 holds the connection blob of one subgraph,
        /// 35 holds the connection blob between two subgraphs, and 37 holds each module instance's
        /// port-info record.
        /// </summary>
        public const uint WDSP_MODULE_CAL_TBL_ID = 33;
        public const uint WDSP_MODULE_CONN_TBL_ID = 34;
        public const uint WDSP_SUBGRAPH_CONN_TBL_ID = 35;
        public const uint WDSP_DYN_MOD_INFO_TBL_ID = 36;
        public const uint WDSP_MOD_INFO_DATA_TBL_ID = 37;
        /// <summary>
        /// These values act as the module, instance and parameter indices under which connection
        /// blobs and port-info records are filed, so connection rows are keyed by device, usecase
        /// and subgraph ids plus this fixed triple rather than by a real module.
        /// </summary>
        public const uint PARAM_FRAMEWORK_MODULE_LIST = 0x00020002;
        public const uint MODULE_FRAMEWORK = 0x00020001;
        public const uint INSTANCE_FRAMEWORK = 0;
        public const uint PARAM_FRAMEWORK_CONNECTION = 0x00020003;
        /// <summary>
        /// Every table and property access in the class goes through m_iCPH.cphWdspTuningHandle;
        /// several public methods test it for null first and report INVALID_HANDLE.
        /// </summary>
        private ICodecPluginHost m_iCPH;
        private ILogger _logger;
        /// <summary>
        /// Source tag passed with every error written to the logger by GetCalibrationView, GetData,
        /// GetDefaults, SetData and SetCalViewUIPersistData.
        /// </summary>
        private string LOG_HEADER = "WCD9340GraphEditorPluginHost";

        public GraphEditorPluginHost(ICodecPluginHost iCPH)
        {
            m_iCPH = iCPH;
            _logger = Logger.Instance;
        }

        /// <summary>
        /// Decodes a connection blob as a run of records: a uint32 module id, a uint16 instance id
        /// and a uint16 group count, then per group a uint32 remote module id, a uint16 remote
        /// instance id and a uint16 pair count, then per pair a uint16 port and a uint16 remote
        /// port. Each pair becomes one flat ModuleConnectionInfo. Example: one record with one
        /// group of two pairs takes 8 + 8 + 2 × 4 = 24 bytes and yields two entries sharing module
        /// and remote ids.
        /// </summary>
        private bool ParseModuleConnectionInfo(byte[] payload, out List<ModuleConnectionInfo> moduleConnectionInfoList)
        {
            moduleConnectionInfoList = new List<ModuleConnectionInfo>();

            try
            {
                // An empty payload skips the loop and returns true with an empty list. A blob cut
                // short makes BitConverter throw when it reads past the end, which the catch turns
                // into false; the list then still holds the entries decoded before that point.
                int pos = 0;
                while (pos < payload.Length)
                {
                    uint moduleId = BitConverter.ToUInt32(payload, pos);
                    pos += 4;
                    ushort instanceId = BitConverter.ToUInt16(payload, pos);
                    pos += 2;
                    ushort numPortIdMappings = BitConverter.ToUInt16(payload, pos);
                    pos += 2;
                    // A record or group whose count is zero consumes only its header bytes and
                    // adds no entries.
                    for (ushort i = 0; i < numPortIdMappings; ++i)
                    {
                        uint remoteModuleId = BitConverter.ToUInt32(payload, pos);
                        pos += 4;
                        ushort remoteInstanceId = BitConverter.ToUInt16(payload, pos);
                        pos += 2;
                        ushort numConnections = BitConverter.ToUInt16(payload, pos);
                        pos += 2;
                        for (ushort j = 0; j < numConnections; ++j)
                        {
                            ushort portId = BitConverter.ToUInt16(payload, pos);
                            pos += 2;
                            ushort remotePortId = BitConverter.ToUInt16(payload, pos);
                            pos += 2;
                            ModuleConnectionInfo retVal = new ModuleConnectionInfo(moduleId, instanceId, portId, remoteModuleId, remoteInstanceId, remotePortId);
                            moduleConnectionInfoList.Add(retVal);
                        }
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Encodes the flat list back into the layout ParseModuleConnectionInfo reads, by first
        /// grouping entries by local (module, instance) and then by remote (module, instance).
        /// Grouping depends on MIDIID_PayloadData's equality as a dictionary key. Example: (M1,I0
        /// port 0 to M2,I0 port 1) and (M1,I0 port 1 to M2,I0 port 0) give one record with one
        /// group whose count is 2, so 24 bytes. An empty list gives an empty array, and the method
        /// returns true for any list.
        /// </summary>
        private bool CreateModuleConnectionInfo(List<ModuleConnectionInfo> moduleConnectionInfoList, out byte[] payload)
        {
            List<byte> payloadList = new List<byte>();
            // Outer key is the local module instance, inner key the remote module instance, and
            // the value keeps the (port, remote port) pairs in the order they arrived.
            Dictionary<MIDIID_PayloadData, Dictionary<MIDIID_PayloadData, List<KeyValuePair<ushort, ushort>>>> mappings =
                new Dictionary<MIDIID_PayloadData, Dictionary<MIDIID_PayloadData, List<KeyValuePair<ushort, ushort>>>>();
            foreach (ModuleConnectionInfo connectionInfo in moduleConnectionInfoList)
            {
                MIDIID_PayloadData moduleIdInfo = new MIDIID_PayloadData(connectionInfo.ModuleId, connectionInfo.InstanceId);
                MIDIID_PayloadData remoteModuleIdInfo = new MIDIID_PayloadData(connectionInfo.RemoteModuleId, connectionInfo.RemoteInstanceId);
                if (!mappings.ContainsKey(moduleIdInfo))
                {
                    mappings.Add(moduleIdInfo, new Dictionary<MIDIID_PayloadData, List<KeyValuePair<ushort, ushort>>>());
                }

                if (!mappings[moduleIdInfo].ContainsKey(remoteModuleIdInfo))
                {
                    mappings[moduleIdInfo].Add(remoteModuleIdInfo, new List<KeyValuePair<ushort, ushort>>());
                }

                mappings[moduleIdInfo][remoteModuleIdInfo].Add(new KeyValuePair<ushort, ushort>(connectionInfo.PortId, connectionInfo.RemotePortId));
            }
            // Records are emitted in dictionary enumeration order, so the byte order can differ
            // from the blob the list was parsed from, but parsing the result gives back the same
            // set of entries.
            foreach (MIDIID_PayloadData moduleIdInfo in mappings.Keys)
            {
                Dictionary<MIDIID_PayloadData, List<KeyValuePair<ushort, ushort>>> moduleMapping = mappings[moduleIdInfo];
                payloadList.AddRange(BitConverter.GetBytes(moduleIdInfo.MID));
                payloadList.AddRange(BitConverter.GetBytes(moduleIdInfo.IID));
                // Group and pair counts are narrowed to ushort to match the two-byte count fields
                // the parser reads; a group holding more than 65535 entries would wrap its count.
                payloadList.AddRange(BitConverter.GetBytes((ushort)moduleMapping.Keys.Count));
                foreach (MIDIID_PayloadData remoteModuleIdInfo in moduleMapping.Keys)
                {
                    List<KeyValuePair<ushort, ushort>> remoteMapping = moduleMapping[remoteModuleIdInfo];
                    payloadList.AddRange(BitConverter.GetBytes(remoteModuleIdInfo.MID));
                    payloadList.AddRange(BitConverter.GetBytes(remoteModuleIdInfo.IID));
                    payloadList.AddRange(BitConverter.GetBytes((ushort)remoteMapping.Count));
                    foreach (KeyValuePair<ushort, ushort> portMapping in remoteMapping)
                    {
                        payloadList.AddRange(BitConverter.GetBytes(portMapping.Key));
                        payloadList.AddRange(BitConverter.GetBytes(portMapping.Value));
                    }
                }
            }

            payload = payloadList.ToArray();
            return true;
        }

        /// <summary>
        /// Accepts only a 6-byte record of three ushorts: meta data, input port count and output
        /// port count. Any other length returns false with zero meta data and empty lists. Ports
        /// are not stored, so they are rebuilt from the counts with ids 0..n-1 and names such as
        /// InputPort_0. Example: values 1, 2, 3 give meta data 1, inputs 0 and 1, and outputs 0, 1
        /// and 2.
        /// </summary>
        private bool ParseModulePortInfo(byte[] payload, out ushort metaData, out List<IPort> inputPorts, out List<IPort> outputPorts)
        {
            metaData = 0;
            inputPorts = new List<IPort>();
            outputPorts = new List<IPort>();

            if (payload.Length != 6) return false;

            int pos = 0;
            metaData = BitConverter.ToUInt16(payload, pos);
            pos += 2;
            ushort numInputPorts = BitConverter.ToUInt16(payload, pos);
            pos += 2;
            ushort numOutputPorts = BitConverter.ToUInt16(payload, pos);
            pos += 2;

            for (ushort i = 0; i < numInputPorts; ++i)
            {
                inputPorts.Add(new Port(i, "InputPort_" + i));
            }

            for (ushort i = 0; i < numOutputPorts; ++i)
            {
                outputPorts.Add(new Port(i, "OutputPort_" + i));
            }

            return true;
        }

        /// <summary>
        /// Produces the same 6-byte record ParseModulePortInfo accepts, with meta data first, then
        /// the input count, then the output count.
        /// </summary>
        private bool CreateModulePortInfo(ushort metaData, ushort numInputPorts, ushort numOutputPorts, out byte[] payload)
        {
            List<byte> payloadList = new List<byte>();
            payloadList.AddRange(BitConverter.GetBytes(metaData));
            payloadList.AddRange(BitConverter.GetBytes(numInputPorts));
            payloadList.AddRange(BitConverter.GetBytes(numOutputPorts));
            payload = payloadList.ToArray();
            return true;
        }

        /// <summary>
        /// The "0x" plus eight hex digit fallback (42 becomes 0x0000002A) is what the caller gets
        /// only when the handle is null; otherwise GetCodecIndexName assigns the out parameter and
        /// replaces it. Its return value is not checked, so the result stays a success either way.
        /// </summary>
        public GEResult GetDeviceName(uint deviceId, out string deviceName)
        {
            GEResult result = new GEResult();
            deviceName = "0x" + deviceId.ToString("X8");
            if (m_iCPH.cphWdspTuningHandle == null)
            {
                result.SetResult(GEResult.RESULT_TYPE.ERROR,
                    GEResult.ERROR_CODE.INVALID_HANDLE,
                    "Invalid handle provided from codec plugin host!");
                return result;
            }
            m_iCPH.cphWdspTuningHandle.GetCodecIndexName(TABLE_INDEX.DEVICE, deviceId, out deviceName);
            return result;
        }

        /// <summary>
        /// Same lookup as GetDeviceName, using the module index table instead of the device one.
        /// </summary>
        public GEResult GetModuleName(uint moduleId, out string moduleName)
        {
            GEResult result = new GEResult();
            moduleName = "0x" + moduleId.ToString("X8");
            if (m_iCPH.cphWdspTuningHandle == null)
            {
                result.SetResult(GEResult.RESULT_TYPE.ERROR,
                    GEResult.ERROR_CODE.INVALID_HANDLE,
                    "Invalid handle provided from codec plugin host!");
                return result;
            }
            m_iCPH.cphWdspTuningHandle.GetCodecIndexName(TABLE_INDEX.MODULE, moduleId, out moduleName);
            return result;
        }

        /// <summary>
        /// Usecases of a device are the keys of its UseCaseSgtInfo.Data, each paired with its name
        /// from the usecase index table; a device whose property cannot be read gives an error and
        /// an empty list.
        /// </summary>
        public GEResult GetUseCaseList(uint deviceId, out IList<IUsecaseInfo> usecasesList)
        {
            GEResult result = new GEResult();
            bool retVal = false;
            usecasesList = new List<IUsecaseInfo>();
            if (m_iCPH.cphWdspTuningHandle == null)
            {
                result.SetResult(GEResult.RESULT_TYPE.ERROR,
                    GEResult.ERROR_CODE.INVALID_HANDLE,
                    "Invalid handle provided from codec plugin host!");
                return result;
            }
            string errorMesg;
            UseCaseSgtInfo usecaseSgtInfo;
            retVal = GetUseCaseInfo(deviceId, out errorMesg, out usecaseSgtInfo);
            if (!retVal)
            {
                result.SetResult(GEResult.RESULT_TYPE.ERROR, GEResult.ERROR_CODE.UNKNOWN, errorMesg);
                return result;
            }
            foreach (uint usecaseId in usecaseSgtInfo.Data.Keys)
            {
                string usecaseName;
                m_iCPH.cphWdspTuningHandle.GetCodecIndexName(TABLE_INDEX.USECASE, usecaseId, out usecaseName);
                UsecaseInfo usecase = new UsecaseInfo(usecaseId, usecaseName);
                usecasesList.Add(usecase);
            }
            return result;
        }

        /// <summary>
        /// Builds the whole graph of one usecase on one device. For each subgraph it adds the
        /// module instances that have a port-info record and the connections stored in the module
        /// connection table, then it adds cross-subgraph connections for every subgraph pair the
        /// device lists for this usecase. A usecase not present for the device is reported as an
        /// error with no graph data.
        /// </summary>
        public GEResult GetUseCaseGraphData(uint deviceId, uint usecaseId, out IUseCaseGraphData usecaseGraphData)
        {
            GEResult result = new GEResult();
            bool retVal = false;
            usecaseGraphData = null;
            if (m_iCPH.cphWdspTuningHandle == null)
            {
                result.SetResult(GEResult.RESULT_TYPE.ERROR,
                    GEResult.ERROR_CODE.INVALID_HANDLE,
                    "Invalid handle provided from codec plugin host!");
                return result;
            }

            string errorMesg;
            UseCaseSgtInfo usecaseSgtInfo;
            retVal = GetUseCaseInfo(deviceId, out errorMesg, out usecaseSgtInfo);
            if (!retVal)
            {
                result.SetResult(GEResult.RESULT_TYPE.ERROR, GEResult.ERROR_CODE.UNKNOWN, errorMesg);
                return result;
            }
            if (!usecaseSgtInfo.Data.ContainsKey(usecaseId))
            {
                result.SetResult(
                    GEResult.RESULT_TYPE.ERROR,
                    GEResult.ERROR_CODE.UNKNOWN,
                    "Could not get usecase/device combination!");
                return result;
            }
            // Maps each subgraph id of the usecase to its list of (module id, instance id) pairs.
            Dictionary<uint, List<KeyValuePair<uint, uint>>> subgraphInfo = usecaseSgtInfo.Data[usecaseId];
            string usecaseName;
            m_iCPH.cphWdspTuningHandle.GetCodecIndexName(TABLE_INDEX.USECASE, usecaseId, out usecaseName);
            UseCaseGraphData retInfo = new UseCaseGraphData(new UsecaseInfo(usecaseId, usecaseName));
            foreach (uint subgraphId in subgraphInfo.Keys)
            {
                string subgraphName;
                m_iCPH.cphWdspTuningHandle.GetCodecIndexName(TABLE_INDEX.SUBGRAPH, subgraphId, out subgraphName);
                SubGraphData graphData = new SubGraphData(subgraphId, subgraphName);
                foreach (KeyValuePair<uint, uint> moduleInstance in subgraphInfo[subgraphId])
                {
                    uint moduleId = moduleInstance.Key;
                    uint instanceId = moduleInstance.Value;
                    string moduleName;
                    m_iCPH.cphWdspTuningHandle.GetCodecIndexName(TABLE_INDEX.MODULE, moduleId, out moduleName);
                    byte[] payload = null;
                    // An instance with no port-info record (null payload) is left out of the
                    // subgraph's module list, while a record of the wrong size stops the whole
                    // call with an error naming the module.
                    GetModuleInfoData(moduleId, instanceId, out payload);
                    if (payload != null)
                    {
                        ushort metaData;
                        List<IPort> inputPorts;
                        List<IPort> outputPorts;
                        retVal = ParseModulePortInfo(payload, out metaData, out inputPorts, out outputPorts);
                        if (!retVal)
                        {
                            result.SetResult(GEResult.RESULT_TYPE.ERROR,
                                GEResult.ERROR_CODE.UNKNOWN,
                                "Invalid module info provided from codec plugin host for module: " + moduleId);
                            return result;
                        }
                        // The instance id is stored as uint in the usecase property and narrowed
                        // to ushort here for ModuleData.
                        ModuleData moduleData = new ModuleData(moduleId, (ushort)instanceId, moduleName, metaData, inputPorts, outputPorts);
                        graphData.AddModuleData(moduleData);
                    }
                }

                List<ModuleConnectionInfo> moduleConnectionInfoList;
                // Connections inside this subgraph come from the module connection table keyed by
                // device, usecase and this subgraph id; a subgraph with no blob gets no
                // connections.
                GetModuleConnections(deviceId, usecaseId, subgraphId, out moduleConnectionInfoList);
                foreach (ModuleConnectionInfo moduleCon in moduleConnectionInfoList)
                {
                    graphData.AddModuleConnection(moduleCon);
                }

                retInfo.AddSubGraphData(graphData);
            }

            // The combinations property lists, per usecase, the (source subgraph, destination
            // subgraph) pairs that have cross connections; a missing or unreadable property is
            // treated as having no pairs, and its error message is not used.
            DeviceSgtCombinationsInfo deviceSgtCombinationsInfo;
            GetDeviceSgtCombinationsInfo(deviceId, out errorMesg, out deviceSgtCombinationsInfo);
            if ((deviceSgtCombinationsInfo != null) &&
                (deviceSgtCombinationsInfo.Data.ContainsKey(usecaseId)))
            {
                List<KeyValuePair<uint, uint>> subgraphCombinations = deviceSgtCombinationsInfo.Data[usecaseId];
                foreach (KeyValuePair<uint, uint> subgraphPair in subgraphCombinations)
                {
                    uint srcSubgraph = subgraphPair.Key;
                    uint remoteSubgraph = subgraphPair.Value;
                    List<ModuleConnectionInfo> subgraphCons;
                    // The call's result is replaced by this one, so a failure here turns into an
                    // error naming device and usecase, and the graph built so far is not returned.
                    result = GetSubgraphConnections(deviceId, usecaseId,
                        srcSubgraph, remoteSubgraph, out subgraphCons);
                    if (result.Code != GEResult.ERROR_CODE.SUCCESS)
                    {
                        result.SetResult(GEResult.RESULT_TYPE.ERROR, GEResult.ERROR_CODE.UNKNOWN,
                            "Unable to get subgraphs for device: " + deviceId + " usecase: " + usecaseId);
                        return result;
                    }
                    foreach (ModuleConnectionInfo tempCon in subgraphCons)
                    {
                        // A stored cross connection holds only module, instance and port ids, so
                        // the subgraph ids of the pair being visited are attached to turn it into
                        // a SubGraphConnectionInfo: the local side belongs to srcSubgraph and the
                        // remote side to remoteSubgraph.
                        SubGraphConnectionInfo con = new SubGraphConnectionInfo(srcSubgraph,
                                                                            tempCon.ModuleId,
                                                                            tempCon.InstanceId,
                                                                            tempCon.PortId,
                                                                            remoteSubgraph,
                                                                            tempCon.RemoteModuleId,
                                                                            tempCon.RemoteInstanceId,
                                                                            tempCon.RemotePortId);
                        retInfo.AddSubGraphConnectionData(con);
                    }
                }
            }

            usecaseGraphData = retInfo;
            return result;
        }

        /// <summary>
        /// Reads the connection blob between one ordered pair of subgraphs. The pair order is part
        /// of the key, so (A, B) and (B, A) are separate rows. A missing blob gives an empty list
        /// and a success; only a blob that fails to decode gives an error.
        /// </summary>
        private GEResult GetSubgraphConnections(uint deviceId, uint usecaseId,
            uint subGraphSrc, uint subGraphTgt, out List<ModuleConnectionInfo> moduleConnectionInfoList)
        {
            moduleConnectionInfoList = new List<ModuleConnectionInfo>();
            GEResult result = new GEResult();
            Dictionary<TABLE_INDEX, uint> indexMapping = new Dictionary<TABLE_INDEX, uint>();
            indexMapping.Add(TABLE_INDEX.DEVICE, deviceId);
            indexMapping.Add(TABLE_INDEX.USECASE, usecaseId);
            indexMapping.Add(TABLE_INDEX.SUBGRAPH_SRC, subGraphSrc);
            indexMapping.Add(TABLE_INDEX.SUBGRAPH_DEST, subGraphTgt);
            indexMapping.Add(TABLE_INDEX.MODULE, MODULE_FRAMEWORK); //Module ID
            indexMapping.Add(TABLE_INDEX.INSTANCE, INSTANCE_FRAMEWORK); // Instance ID
            indexMapping.Add(TABLE_INDEX.PARAM, PARAM_FRAMEWORK_CONNECTION);
            Indices indices = new Indices(indexMapping);
            byte[] payload = null;

            // The handle's return value is not checked; a null payload is the only sign that no
            // row exists for this pair.
            m_iCPH.cphWdspTuningHandle.GetCalData(WDSP_SUBGRAPH_CONN_TBL_ID, indices, out payload);
            if (payload != null)
            {
                bool retVal = ParseModuleConnectionInfo(payload, out moduleConnectionInfoList);
                if (!retVal)
                {
                    result.SetResult(GEResult.RESULT_TYPE.ERROR,
                        GEResult.ERROR_CODE.UNKNOWN,
                        "Invalid connection payload provided from codec plugin host");
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Writes the whole list as one blob, replacing what is stored for the pair, so callers
        /// must read the full list, edit it and pass it all back. The true flag asks the handle to
        /// create the row when the pair has none yet.
        /// </summary>
        private GEResult SetSubgraphConnections(uint deviceId, uint usecaseId,
            uint subGraphSrc, uint subGraphTgt, List<ModuleConnectionInfo> moduleConnectionInfoList)
        {
            GEResult result = new GEResult();
            Dictionary<TABLE_INDEX, uint> indexMapping = new Dictionary<TABLE_INDEX, uint>();
            indexMapping.Add(TABLE_INDEX.DEVICE, deviceId);
            indexMapping.Add(TABLE_INDEX.USECASE, usecaseId);
            indexMapping.Add(TABLE_INDEX.SUBGRAPH_SRC, subGraphSrc);
            indexMapping.Add(TABLE_INDEX.SUBGRAPH_DEST, subGraphTgt);
            indexMapping.Add(TABLE_INDEX.MODULE, MODULE_FRAMEWORK); //Module ID
            indexMapping.Add(TABLE_INDEX.INSTANCE, INSTANCE_FRAMEWORK); // Instance ID
            indexMapping.Add(TABLE_INDEX.PARAM, PARAM_FRAMEWORK_CONNECTION);
            Indices indices = new Indices(indexMapping);
            byte[] payload = null;
            bool retVal = CreateModuleConnectionInfo(moduleConnectionInfoList, out payload);
            if (!retVal)
            {
                result.SetResult(GEResult.RESULT_TYPE.ERROR,
                    GEResult.ERROR_CODE.UNKNOWN,
                    "Unable to parse module connection info!");
                return result;
            }
            m_iCPH.cphWdspTuningHandle.SetCalData(WDSP_SUBGRAPH_CONN_TBL_ID, indices, payload, true);
            return result;
        }

        /// <summary>
        /// Same read as GetSubgraphConnections, but keyed by a single subgraph id in the module
        /// connection table; a missing blob gives an empty list and a success.
        /// </summary>
        private GEResult GetModuleConnections(uint deviceId, uint usecaseId, uint subGraphId,
            out List<ModuleConnectionInfo> moduleConnectionInfoList)
        {
            byte[] payload = null;
            GEResult result = new GEResult();
            moduleConnectionInfoList = new List<ModuleConnectionInfo>();
            Dictionary<TABLE_INDEX, uint> indexMapping = new Dictionary<TABLE_INDEX, uint>();
            indexMapping.Add(TABLE_INDEX.DEVICE, deviceId);
            indexMapping.Add(TABLE_INDEX.USECASE, usecaseId);
            indexMapping.Add(TABLE_INDEX.SUBGRAPH, subGraphId);
            indexMapping.Add(TABLE_INDEX.MODULE, MODULE_FRAMEWORK); //Module ID
            indexMapping.Add(TABLE_INDEX.INSTANCE, INSTANCE_FRAMEWORK); // Instance ID
            indexMapping.Add(TABLE_INDEX.PARAM, PARAM_FRAMEWORK_CONNECTION);
            Indices indices = new Indices(indexMapping);
            m_iCPH.cphWdspTuningHandle.GetCalData(WDSP_MODULE_CONN_TBL_ID, indices, out payload);
            if (payload != null)
            {
                bool retVal = ParseModuleConnectionInfo(payload, out moduleConnectionInfoList);
                if (!retVal)
                {
                    result.SetResult(GEResult.RESULT_TYPE.ERROR,
                        GEResult.ERROR_CODE.UNKNOWN,
                        "Invalid connection payload provided from codec plugin host");
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Replaces the stored connection blob of one subgraph with the encoded list, asking the
        /// handle to create the row if needed; an empty list stores an empty blob.
        /// </summary>
        private GEResult SetModuleConnections(uint deviceId, uint usecaseId, uint subGraphId, List<ModuleConnectionInfo> moduleConnectionInfoList)
        {
            byte[] payload = null;
            GEResult result = new GEResult();

            Dictionary<TABLE_INDEX, uint> indexMapping = new Dictionary<TABLE_INDEX, uint>();
            indexMapping.Add(TABLE_INDEX.DEVICE, deviceId);
            indexMapping.Add(TABLE_INDEX.USECASE, usecaseId);
            indexMapping.Add(TABLE_INDEX.SUBGRAPH, subGraphId);
            indexMapping.Add(TABLE_INDEX.MODULE, MODULE_FRAMEWORK); //Module ID
            indexMapping.Add(TABLE_INDEX.INSTANCE, INSTANCE_FRAMEWORK); // Instance ID
            indexMapping.Add(TABLE_INDEX.PARAM, PARAM_FRAMEWORK_CONNECTION);
            Indices indices = new Indices(indexMapping);
            bool retVal = CreateModuleConnectionInfo(moduleConnectionInfoList, out payload);
            m_iCPH.cphWdspTuningHandle.SetCalData(WDSP_MODULE_CONN_TBL_ID, indices, payload, true);
            return result;
        }

        /// <summary>
        /// Fetches the device's usecase property and checks its type, returning false with a
        /// message for a null handle, a failed or null read, or a property of another type. Callers
        /// that edit the returned Data persist the change by writing it back with
        /// SetCodecDeviceProperties under USECASE_SGT_INFO_PID.
        /// </summary>
        internal bool GetUseCaseInfo(uint deviceId, out string errorMesg, out UseCaseSgtInfo usecaseSgtInfo)
        {
            errorMesg = "";
            usecaseSgtInfo = null;
            if (m_iCPH.cphWdspTuningHandle == null)
            {
                errorMesg = "Invalid handle provided from codec plugin host!";
                return false;
            }

            PropertyData property;
            bool retVal = m_iCPH.cphWdspTuningHandle.GetCodecDeviceProperties(deviceId, USECASE_SGT_INFO_PID, out property);
            if ((retVal == false) || (property == null))
            {
                errorMesg = "Error getting usecase property for device ID: " + deviceId;
                return false;
            }
            if (!(property is UseCaseSgtInfo))
            {
                errorMesg = "Error: wrong type returned for usecase property for device ID" + deviceId;
                return false;
            }
            usecaseSgtInfo = (UseCaseSgtInfo)property;
            return true;
        }

        /// <summary>
        /// Same fetch-and-check pattern for the subgraph combinations property; on any failure the
        /// out value is null, which callers read as "this device has no subgraph pairs yet".
        /// </summary>
        private bool GetDeviceSgtCombinationsInfo(uint deviceId, out string errorMesg, out DeviceSgtCombinationsInfo devSgtCombinationsInfo)
        {
            errorMesg = "";
            devSgtCombinationsInfo = null;
            if (m_iCPH.cphWdspTuningHandle == null)
            {
                errorMesg = "Invalid handle provided from codec plugin host!";
                return false;
            }

            PropertyData property;
            bool retVal = m_iCPH.cphWdspTuningHandle.GetCodecDeviceProperties(deviceId, DEVICE_SGT_COMBINATIONS_INFO, out property);
            if ((retVal == false) || (property == null))
            {
                errorMesg = "Error getting device sgt combinations property for device ID: " + deviceId;
                return false;
            }
            if (!(property is DeviceSgtCombinationsInfo))
            {
                errorMesg = "Error: wrong type returned for sgt combinations property for device ID" + deviceId;
                return false;
            }
            devSgtCombinationsInfo = (DeviceSgtCombinationsInfo)property;
            return true;
        }

        /// <summary>
        /// Converts each WDSPBlockInfo the handle reports into a ModuleInfo, taking port ids and
        /// names from the block's input and output maps. The returned GEResult is never set to an
        /// error in this method.
        /// </summary>
        public GEResult GetSupportedModuleList(out IList<IModuleInfo> moduleInfo)
        {
            List<ModuleInfo> modulesList = new List<ModuleInfo>();
            GEResult result = new GEResult();
            List<WDSPBlockInfo> supportedModulesList;
            m_iCPH.cphWdspTuningHandle.GetSupportedModulesList(out supportedModulesList);
            foreach (WDSPBlockInfo module in supportedModulesList)
            {
                List<Port> retInput = new List<Port>();
                List<Port> retOutput = new List<Port>();
                foreach (KeyValuePair<ushort, string> port in module.InputPorts)
                {
                    retInput.Add(new Port(port.Key, port.Value));
                }
                foreach (KeyValuePair<ushort, string> port in module.OutputPorts)
                {
                    retOutput.Add(new Port(port.Key, port.Value));
                }
                modulesList.Add(new ModuleInfo(module.Id, module.Name, retInput, retOutput));
            }
            // A List<ModuleInfo> cannot be passed where a List<IModuleInfo> is wanted, so the
            // entries are cast one by one into a new list.
            moduleInfo = new List<IModuleInfo>(from n in modulesList select (IModuleInfo)n);
            return result;
        }

        /// <summary>
        /// Scans every WDSP device, every usecase and every subgraph for the given (module,
        /// instance) pair and records the device, usecase and subgraph names of each match. The
        /// first device whose usecase property cannot be read ends the scan with an error, and the
        /// list keeps the matches found before it.
        /// </summary>
        public GEResult GetDeviceCombinationsForMid(uint moduleId, uint instanceId, out List<IDeviceUsecaseSgtInfo> deviceUsecaseSgtList)
        {
            GEResult result = new GEResult();
            deviceUsecaseSgtList = new List<IDeviceUsecaseSgtInfo>();
            List<uint> devices;
            bool success = m_iCPH.cphWdspTuningHandle.GetWdspDevicesList(out devices);
            foreach (uint deviceId in devices)
            {
                UseCaseSgtInfo useCaseSgtInfo;
                string errorMesg;
                success = GetUseCaseInfo(deviceId, out errorMesg, out useCaseSgtInfo);
                if (!success)
                {
                    result.SetResult(GEResult.RESULT_TYPE.ERROR, GEResult.ERROR_CODE.UNKNOWN,
                        "Unable to get usecase info for device: " + deviceId);
                    return result;
                }
                foreach (uint usecaseId in useCaseSgtInfo.Data.Keys)
                {
                    Dictionary<uint, List<KeyValuePair<uint, uint>>> subGraphsMid = useCaseSgtInfo.Data[usecaseId];
                    foreach (uint subGraphId in subGraphsMid.Keys)
                    {
                        // A subgraph that lists the same pair twice adds two identical entries,
                        // since nothing breaks out after a match.
                        foreach (KeyValuePair<uint, uint> moduleInstanceMap in useCaseSgtInfo.Data[usecaseId][subGraphId])
                        {
                            if ((moduleInstanceMap.Key == moduleId) && (moduleInstanceMap.Value == instanceId))
                            {
                                string deviceName;
                                string usecaseName;
                                string subgraphName;
                                m_iCPH.cphWdspTuningHandle.GetCodecIndexName(TABLE_INDEX.DEVICE, deviceId, out deviceName);
                                m_iCPH.cphWdspTuningHandle.GetCodecIndexName(TABLE_INDEX.USECASE, usecaseId, out usecaseName);
                                m_iCPH.cphWdspTuningHandle.GetCodecIndexName(TABLE_INDEX.SUBGRAPH, subGraphId, out subgraphName);
                                deviceUsecaseSgtList.Add(new GEPH_DeviceUsecaseSgtInfo(deviceName, usecaseName, subgraphName));
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the instance ids registered for a module in the global combinations property. A
        /// module with no entry gives an empty list and a success; otherwise the ids are copied
        /// into a new list, so changing it does not touch the property's own list.
        /// </summary>
        public GEResult GetInstanceIdsInUse(uint moduleId, out List<uint> instanceIdList)
        {
            instanceIdList = new List<uint>();
            GEResult result = new GEResult();
            if (m_iCPH.cphWdspTuningHandle == null)
            {
                result.SetResult(GEResult.RESULT_TYPE.ERROR,
                    GEResult.ERROR_CODE.INVALID_HANDLE,
                    "Invalid handle provided from codec plugin host!");
                return result;
            }

            PropertyData property;
            bool retVal = m_iCPH.cphWdspTuningHandle.GetCodecGlobalProperty(MODULE_INSTANCE_COMNINATIONS_INFO_PID, out property);
            if ((retVal == false) || (property == null))
            {
                result.SetResult(GEResult.RESULT_TYPE.ERROR,
                    GEResult.ERROR_CODE.UNKNOWN,
                    "Error getting module instance combinations property");
                return result;
            }
            if (!(property is ModuleInstanceCombinationsInfo))
            {
                result.SetResult(GEResult.RESULT_TYPE.ERROR,
                    GEResult.ERROR_CODE.UNKNOWN,
                    "Wrong type returned for module combinations property");
                return result;
            }
            ModuleInstanceCombinationsInfo combinationsInfo = (ModuleInstanceCombinationsInfo)property;
            if (combinationsInfo.Data.ContainsKey(moduleId))
            {
                List<uint> instanceIdsAssigned = combinationsInfo.Data[moduleId];
                instanceIdList = new List<uint>(instanceIdsAssigned);
            }
            return result;
        }

        /// <summary>
        /// Dispatches a graph edit to its handler by the runtime type of the event args and writes
        /// the outcome flag and error message back into those args, which is how the editor learns
        /// the result. An args type not listed only gets "Unknown type!" as its message, and no
        /// flag is set.
        /// </summary>
        internal void OnGraphModified(BaseGraphModifiedEventArgs e)
        {
            if (e is ModuleAddedEventArgs)
            {
                ModuleAddedEventArgs args = (ModuleAddedEventArgs)e;
                // This overload allocates the instance id itself, so the chosen id and the
                // starting meta data are written back into the args for the editor to show.
                args.IsAdded = AddModuleData(args.DeviceId, args.UsecaseId, args.SubGraphId, args.ModuleId, out args.ErrorMessage, out args.InstanceId, out args.MetaData);
            }
            else if (e is ModuleDeletedEventArgs)
            {
                ModuleDeletedEventArgs args = (ModuleDeletedEventArgs)e;
                args.IsDeleted = DeleteModuleData(args.DeviceId, args.UsecaseId, args.SubGraphId, args.ModuleId, args.InstanceId, out args.ErrorMessage);
            }
            else if (e is ModuleConnectionAddedEventArgs)
            {
                ModuleConnectionAddedEventArgs args = (ModuleConnectionAddedEventArgs)e;
                args.IsAdded = AddModuleConnection(args.DeviceId, args.UsecaseId, args.SubGraphId, args.Connection, out args.ErrorMessage);
            }
            else if (e is ModuleConnectionDeletedEventArgs)
            {
                ModuleConnectionDeletedEventArgs args = (ModuleConnectionDeletedEventArgs)e;
                args.IsDeleted = DeleteModuleConnection(args.DeviceId, args.UsecaseId, args.SubGraphId, args.Connection, out args.ErrorMessage);
            }
            else if (e is SubGraphConnectionAddedEventArgs)
            {
                SubGraphConnectionAddedEventArgs args = (SubGraphConnectionAddedEventArgs)e;
                args.IsAdded = AddSubgraphConnection(args.DeviceId, args.UsecaseId, args.Connection, out args.ErrorMessage);
            }
            else if (e is SubGraphConnectionDeletedEventArgs)
            {
                SubGraphConnectionDeletedEventArgs args = (SubGraphConnectionDeletedEventArgs)e;
                args.IsDeleted = DeleteSubgraphConnection(args.DeviceId, args.UsecaseId, args.Connection, out args.ErrorMessage);
            }
            else if (e is InstanceIdModifiedEventArgs)
            {
                InstanceIdModifiedEventArgs args = (InstanceIdModifiedEventArgs)e;
                args.IsModified = ModifyInstanceId(args.DeviceId, args.UsecaseId, args.SubGraphId, args.ModuleId,
                    args.OldInstanceId, args.NewInstanceId, out args.ErrorMessage);
            }
            else if (e is MetaDataModifiedEventArgs)
            {
                MetaDataModifiedEventArgs args = (MetaDataModifiedEventArgs)e;
                args.IsModified = ModifyMetaData(args.ModuleId, args.InstanceId, args.MetaData, out args.ErrorMessage);
            }
            else
            {
                e.ErrorMessage = "Unknown type!";
            }
        }

        /// <summary>
        /// Only 0 and 1 are accepted; 2 is rejected with a range message before anything is read.
        /// The port-info record is parsed and rebuilt with the new meta data and the same port
        /// counts, then written back. An instance with no port-info record returns true without
        /// writing anything.
        /// </summary>
        internal bool ModifyMetaData(uint moduleId, ushort instanceId, ushort metaData, out string errorMesg)
        {
            errorMesg = "";
            if (metaData > 1)
            {
                errorMesg = "Value " + metaData + " is out of bounds. Please input value within range (0-1)";
                return false;
            }
            byte[] payload = null;
            GetModuleInfoData(moduleId, instanceId, out payload);
            if (payload != null)
            {
                ushort curMetaData;
                List<IPort> inputPorts;
                List<IPort> outputPorts;
                bool retVal = ParseModulePortInfo(payload, out curMetaData, out inputPorts, out outputPorts);
                if (!retVal)
                {
                    errorMesg = "Invalid module info provided from codec plugin host for module: " + moduleId;
                    return false;
                }
                // Parsing rebuilt the ports from the stored counts, so writing the list sizes back
                // keeps the record's counts unchanged; only the meta data differs.
                CreateModulePortInfo(metaData, (ushort)inputPorts.Count, (ushort)outputPorts.Count, out payload);
                SetModuleInfoData(moduleId, instanceId, payload, true);
            }
            return true;
        }

        /// <summary>
        /// Renames a module instance inside one subgraph and carries everything keyed by the old id
        /// over to the new one: the usecase pair, the instance id registration, connections inside
        /// the subgraph and across subgraph pairs, calibration rows and the port-info record. Old
        /// data is removed only when this subgraph was its sole user, and data is copied only when
        /// the new id was not already registered.
        /// </summary>
        private bool ModifyInstanceId(uint deviceId, uint usecaseId, uint subgraphId, uint moduleId,
            ushort oldInstanceId, ushort newInstanceId, out string errorMesg)
        {
            errorMesg = "";
            bool isOldInstanceSingleInstance;
            // Checked before the usecase property is edited, while the old pair is still listed,
            // so a count of exactly one means this subgraph is its only user.
            IsModuleSingleInstance(moduleId, oldInstanceId, out isOldInstanceSingleInstance);
            UseCaseSgtInfo usecaseInfo;
            bool retVal = GetUseCaseInfo(deviceId, out errorMesg, out usecaseInfo);
            if (!retVal)
            {
                errorMesg = "Error getting usecase info for device: " + deviceId;
                return retVal;
            }
            if (!usecaseInfo.Data.ContainsKey(usecaseId))
            {
                errorMesg = "Device does not contain usecase definition!";
                return false;
            }
            if (!usecaseInfo.Data[usecaseId].ContainsKey(subgraphId))
            {
                errorMesg = "Device does not contain subgraph definition!";
                return false;
            }
            try
            {
                usecaseInfo.Data[usecaseId][subgraphId].Remove(new KeyValuePair<uint, uint>(moduleId, oldInstanceId));
            }
            catch
            {
                errorMesg = "Could not find existing MID-IID combination!";
                return false;
            }
            // The old pair was removed first, so renaming to the same id finds no duplicate and
            // simply re-adds it. Example: old 3 and new 3 removes (M,3), finds no (M,3) and adds
            // it back.
            if (usecaseInfo.Data[usecaseId][subgraphId].Contains(new KeyValuePair<uint, uint>(moduleId, newInstanceId)))
            {
                errorMesg = "Module instance combination already exists!";
                return false;
            }

            usecaseInfo.Data[usecaseId][subgraphId].Add(new KeyValuePair<uint, uint>(moduleId, newInstanceId));
            // The usecase property is written before any connection is touched, so a later failure
            // leaves the new pair in place.
            retVal = m_iCPH.cphWdspTuningHandle.SetCodecDeviceProperties(deviceId, USECASE_SGT_INFO_PID, usecaseInfo);
            if (!retVal)
            {
                errorMesg = "Unable to set usecase definition info!";
                return retVal;
            }

            bool isNewInstanceIdAdded;
            // isNewInstanceIdAdded is true only when the new id was absent from the module's
            // registered ids, and it decides below whether calibration and the port-info record
            // are copied; an id already registered, for example one shared with another subgraph,
            // keeps the data it already has.
            SetNewInstanceId(moduleId, newInstanceId, ref errorMesg, out isNewInstanceIdAdded);

            List<ModuleConnectionInfo> moduleConnectionInfoList;
            GEResult result = GetModuleConnections(deviceId, usecaseId, subgraphId, out moduleConnectionInfoList);
            if (result.Code != GEResult.ERROR_CODE.SUCCESS)
            {
                errorMesg = "Unable to get module connection list!";
                return false;
            }
            List<ModuleConnectionInfo> moduleConnectionInfoListNew = new List<ModuleConnectionInfo>();
            bool modifiedCon = false;
            // A connection is rewritten when the renamed instance is on its local side or on its
            // remote side; all other connections are kept as they are, and the blob is written
            // back only if something changed.
            foreach (ModuleConnectionInfo moduleCon in moduleConnectionInfoList)
            {
                if ((moduleCon.ModuleId == moduleId) && (moduleCon.InstanceId == oldInstanceId))
                {
                    ModuleConnectionInfo newCon = new ModuleConnectionInfo(moduleId, newInstanceId, moduleCon.PortId,
                        moduleCon.RemoteModuleId, moduleCon.RemoteInstanceId, moduleCon.RemotePortId);
                    moduleConnectionInfoListNew.Add(newCon);
                    modifiedCon = true;
                }
                else if ((moduleCon.RemoteModuleId == moduleId) && (moduleCon.RemoteInstanceId == oldInstanceId))
                {
                    ModuleConnectionInfo newCon = new ModuleConnectionInfo(moduleCon.ModuleId, moduleCon.InstanceId, moduleCon.PortId,
                        moduleId, newInstanceId, moduleCon.RemotePortId);
                    moduleConnectionInfoListNew.Add(newCon);
                    modifiedCon = true;
                }
                else
                {
                    moduleConnectionInfoListNew.Add(moduleCon);
                }
            }
            if (modifiedCon)
            {
                result = SetModuleConnections(deviceId, usecaseId, subgraphId, moduleConnectionInfoListNew);
                if (result.Code != GEResult.ERROR_CODE.SUCCESS)
                {
                    errorMesg = "Unable to set module connection list!";
                    return false;
                }
            }

            DeviceSgtCombinationsInfo deviceSgtComboInfo;
            // Every subgraph pair of this usecase that has the renamed subgraph on either side is
            // reread and rewritten in the same way, since cross connections store module and
            // instance ids too.
            GetDeviceSgtCombinationsInfo(deviceId, out errorMesg, out deviceSgtComboInfo);
            if ((deviceSgtComboInfo != null) && (deviceSgtComboInfo.Data.ContainsKey(usecaseId)))
            {
                List<KeyValuePair<uint, uint>> subgraphCombos = deviceSgtComboInfo.Data[usecaseId];
                foreach (KeyValuePair<uint, uint> subgraphCombo in subgraphCombos)
                {
                    if ((subgraphCombo.Key == subgraphId) || (subgraphCombo.Value == subgraphId))
                    {
                        List<ModuleConnectionInfo> tempCons;
                        List<ModuleConnectionInfo> subgraphCons = new List<ModuleConnectionInfo>();
                        modifiedCon = false;
                        GetSubgraphConnections(deviceId, usecaseId, subgraphCombo.Key, subgraphCombo.Value, out tempCons);
                        foreach (ModuleConnectionInfo moduleCon in tempCons)
                        {
                            if ((moduleCon.ModuleId == moduleId) && (moduleCon.InstanceId == oldInstanceId))
                            {
                                ModuleConnectionInfo newCon = new ModuleConnectionInfo(moduleId, newInstanceId, moduleCon.PortId,
                                    moduleCon.RemoteModuleId, moduleCon.RemoteInstanceId, moduleCon.RemotePortId);
                                subgraphCons.Add(newCon);
                                modifiedCon = true;
                            }
                            else if ((moduleCon.RemoteModuleId == moduleId) && (moduleCon.RemoteInstanceId == oldInstanceId))
                            {
                                ModuleConnectionInfo newCon = new ModuleConnectionInfo(moduleCon.ModuleId, moduleCon.InstanceId, moduleCon.PortId,
                                    moduleId, newInstanceId, moduleCon.RemotePortId);
                                subgraphCons.Add(newCon);
                                modifiedCon = true;
                            }
                            else
                            {
                                subgraphCons.Add(moduleCon);
                            }
                        }

                        if (modifiedCon)
                        {
                            SetSubgraphConnections(deviceId, usecaseId, subgraphCombo.Key, subgraphCombo.Value, subgraphCons);
                        }
                    }
                }
            }

            Dictionary<uint, byte[]> payloadMapping;
            // Calibration rows and the port-info record are read under the old id before anything
            // is deleted, because the copies made further down come from these buffers.
            GEResult rslt = GetData(moduleId, oldInstanceId, out payloadMapping);
            if (rslt.Code != GEResult.ERROR_CODE.SUCCESS)
            {
                errorMesg = "Unable to get data for module: " + moduleId;
                return false;
            }
            byte[] moduleInfoPayload;
            GetModuleInfoData(moduleId, oldInstanceId, out moduleInfoPayload);

            // Old calibration is removed only when no other subgraph on any device still uses the
            // old (module, instance) pair. Shared instances keep their data and their id
            // registration. Renaming to the same id keeps them too.
            if (isOldInstanceSingleInstance && oldInstanceId != newInstanceId)
            {
                foreach (uint paramId in payloadMapping.Keys)
                {
                    result = DeleteData(moduleId, oldInstanceId, paramId);
                    if (result.Code != GEResult.ERROR_CODE.SUCCESS)
                    {
                        errorMesg = result.Description;
                        return false;
                    }
                }
                DeleteModuleInfoData(moduleId, oldInstanceId);
                retVal = DeleteInstanceId(moduleId, oldInstanceId, ref errorMesg);
                if (!retVal)
                {
                    return retVal;
                }
            }
            // Example: module M instance 0 used by one subgraph and renamed to unregistered id 5:
            // rows of instance 0 are read, deleted and its id unregistered, id 5 is registered,
            // and the rows and port-info record are written under 5 with row creation allowed.
            if (isNewInstanceIdAdded)
            {
                rslt = SetData(moduleId, newInstanceId, payloadMapping, true);
                if (rslt.Code != GEResult.ERROR_CODE.SUCCESS)
                {
                    errorMesg = "Unable to set data for module: " + moduleId;
                    return false;
                }
                SetModuleInfoData(moduleId, newInstanceId, moduleInfoPayload, true);
            }

            return true;
        }

        /// <summary>
        /// Removes one cross connection from the blob of its subgraph pair. Matching uses the ==
        /// operator of ModuleConnectionInfo against a copy built from the given connection. When
        /// the pair is left with no connections, the pair is also dropped from the device's
        /// combinations property so graph reads stop visiting it.
        /// </summary>
        private bool DeleteSubgraphConnection(uint deviceId, uint usecaseId, ISubGraphConnectionInfo subgraphConnectionInfo, out string errorMesg)
        {
            bool retVal = true;
            errorMesg = "";

            ModuleConnectionInfo tempSubgraphCon = new ModuleConnectionInfo(subgraphConnectionInfo);
            List<ModuleConnectionInfo> subgraphConnections;
            GetSubgraphConnections(deviceId, usecaseId, subgraphConnectionInfo.SubGraphId,
                subgraphConnectionInfo.RemoteSubGraphId, out subgraphConnections);
            ModuleConnectionInfo match = subgraphConnections.Find(x => x == tempSubgraphCon);
            if (match == null)
            {
                errorMesg = "Error: Subgraph connection does not exist!";
                return false;
            }
            subgraphConnections.Remove(match);
            SetSubgraphConnections(deviceId, usecaseId, subgraphConnectionInfo.SubGraphId,
                subgraphConnectionInfo.RemoteSubGraphId, subgraphConnections);
            // The emptied blob has already been written at this point; only the pair registration
            // is still left to remove.
            if (subgraphConnections.Count == 0)
            {
                DeviceSgtCombinationsInfo deviceSgtCombinationsInfo;
                retVal = GetDeviceSgtCombinationsInfo(deviceId, out errorMesg, out deviceSgtCombinationsInfo);
                if (deviceSgtCombinationsInfo == null)
                {
                    errorMesg = "Unable to get device subgraph combinations property!";
                    return false;
                }
                deviceSgtCombinationsInfo.Data[usecaseId].Remove(new KeyValuePair<uint, uint>(subgraphConnectionInfo.SubGraphId, subgraphConnectionInfo.RemoteSubGraphId));
                retVal = m_iCPH.cphWdspTuningHandle.SetCodecDeviceProperties(deviceId, DEVICE_SGT_COMBINATIONS_INFO, deviceSgtCombinationsInfo);
                if (!retVal)
                {
                    errorMesg = "Unable to set device subgraph combinations property!";
                    return retVal;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Adds one cross connection to its pair's blob, rejecting one that already matches, then
        /// makes sure the pair is listed for the usecase in the device's combinations property.
        /// When the device has no such property it is created with AddCodecDeviceProperties;
        /// otherwise the edited one is written back with SetCodecDeviceProperties, and only if the
        /// pair was not listed yet.
        /// </summary>
        private bool AddSubgraphConnection(uint deviceId, uint usecaseId, ISubGraphConnectionInfo subgraphConnectionInfo, out string errorMesg)
        {
            bool retVal = true;
            errorMesg = "";

            ModuleConnectionInfo tempSubgraphCon = new ModuleConnectionInfo(subgraphConnectionInfo);
            List<ModuleConnectionInfo> subgraphConnections;
            GetSubgraphConnections(deviceId, usecaseId, subgraphConnectionInfo.SubGraphId,
                subgraphConnectionInfo.RemoteSubGraphId, out subgraphConnections);
            ModuleConnectionInfo match = subgraphConnections.Find(x => x == tempSubgraphCon);
            if (match != null)
            {
                errorMesg = "Error: Subgraph connection exists already!";
                return false;
            }
            subgraphConnections.Add(new ModuleConnectionInfo(subgraphConnectionInfo));
            SetSubgraphConnections(deviceId, usecaseId, subgraphConnectionInfo.SubGraphId,
                subgraphConnectionInfo.RemoteSubGraphId, subgraphConnections);

            DeviceSgtCombinationsInfo deviceSgtCombinationsInfo;
            retVal = GetDeviceSgtCombinationsInfo(deviceId, out errorMesg, out deviceSgtCombinationsInfo);
            bool addNew = false;
            // A null result means the property could not be read or did not exist, and it is then
            // created from scratch rather than updated.
            if (deviceSgtCombinationsInfo == null)
            {
                deviceSgtCombinationsInfo = new DeviceSgtCombinationsInfo(new Dictionary<uint, List<KeyValuePair<uint, uint>>>());
                addNew = true;
            }
            if (!deviceSgtCombinationsInfo.Data.ContainsKey(usecaseId))
            {
                deviceSgtCombinationsInfo.Data.Add(usecaseId, new List<KeyValuePair<uint, uint>>());
            }
            List<KeyValuePair<uint, uint>> sgtCombinations = deviceSgtCombinationsInfo.Data[usecaseId];
            bool exists = false;
            foreach (KeyValuePair<uint, uint> subGraphCombo in sgtCombinations)
            {
                if ((subGraphCombo.Key == subgraphConnectionInfo.SubGraphId) &&
                    (subGraphCombo.Value == subgraphConnectionInfo.RemoteSubGraphId))
                {
                    exists = true;
                    break;
                }
            }
            if (!exists)
            {
                deviceSgtCombinationsInfo.Data[usecaseId].Add(new KeyValuePair<uint, uint>(subgraphConnectionInfo.SubGraphId,
                    subgraphConnectionInfo.RemoteSubGraphId));
                if (addNew)
                {
                    retVal = m_iCPH.cphWdspTuningHandle.AddCodecDeviceProperties(deviceId, DEVICE_SGT_COMBINATIONS_INFO, deviceSgtCombinationsInfo);
                }
                else
                {
                    retVal = m_iCPH.cphWdspTuningHandle.SetCodecDeviceProperties(deviceId, DEVICE_SGT_COMBINATIONS_INFO, deviceSgtCombinationsInfo);
                }
                if (!retVal)
                {
                    errorMesg = "Unable to update device sgt combinations property!";
                    return retVal;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Removes one connection from a subgraph's blob by reading the full list, finding the
        /// entry equal under ==, and writing the rest back; a connection not found gives false with
        /// a message and nothing is written.
        /// </summary>
        private bool DeleteModuleConnection(uint deviceId, uint usecaseId, uint subgraphId,
            IModuleConnectionInfo moduleConnectionInfo, out string errorMesg)
        {
            bool retVal = true;
            errorMesg = "";

            List<ModuleConnectionInfo> moduleConnections;
            GetModuleConnections(deviceId, usecaseId, subgraphId, out moduleConnections);
            ModuleConnectionInfo match = moduleConnections.Find(x => x == moduleConnectionInfo);
            if (match == null)
            {
                errorMesg = "Error: module connection does not exist for deviceID: " + deviceId;
                return false;
            }
            moduleConnections.Remove(match);
            SetModuleConnections(deviceId, usecaseId, subgraphId, moduleConnections);
            return retVal;
        }

        /// <summary>
        /// Appends a connection to a subgraph's blob unless an equal one is already there, in which
        /// case it gives false and writes nothing.
        /// </summary>
        private bool AddModuleConnection(uint deviceId, uint usecaseId, uint subgraphId,
            IModuleConnectionInfo moduleConnectionInfo, out string errorMesg)
        {
            bool retVal = true;
            errorMesg = "";

            List<ModuleConnectionInfo> moduleConnections;
            GetModuleConnections(deviceId, usecaseId, subgraphId, out moduleConnections);
            ModuleConnectionInfo match = moduleConnections.Find(x => x == moduleConnectionInfo);
            if (match != null)
            {
                errorMesg = "Error: module connection already exists for deviceID: " + deviceId;
                return false;
            }
            moduleConnections.Add(new ModuleConnectionInfo(moduleConnectionInfo));
            SetModuleConnections(deviceId, usecaseId, subgraphId, moduleConnections);

            return retVal;
        }

        /// <summary>
        /// Counts how many subgraphs, across every device and usecase, list the given (module,
        /// instance) pair; it is single only when the count is exactly one. Each subgraph counts
        /// once even if it lists the pair twice, and the scan stops as soon as the count passes
        /// one. A null handle or any device whose usecase property cannot be read gives false,
        /// which makes callers keep the data. Example: the pair in subgraph A of device 1 and
        /// subgraph B of device 2 counts 2, so false.
        /// </summary>
        private void IsModuleSingleInstance(uint moduleId, uint instanceId, out bool isSingleInstance)
        {
            isSingleInstance = false;
            int instanceCount = 0;
            if (m_iCPH.cphWdspTuningHandle == null)
            {
                isSingleInstance = false;
                return;
            }

            List<uint> devices;
            bool success = m_iCPH.cphWdspTuningHandle.GetWdspDevicesList(out devices);
            foreach (uint deviceId in devices)
            {
                UseCaseSgtInfo useCaseSgtInfo;
                string errorMesg;
                success = GetUseCaseInfo(deviceId, out errorMesg, out useCaseSgtInfo);
                if (!success)
                {
                    isSingleInstance = false;
                    return;
                }
                foreach (uint usecaseId in useCaseSgtInfo.Data.Keys)
                {
                    Dictionary<uint, List<KeyValuePair<uint, uint>>> subGraphsMid = useCaseSgtInfo.Data[usecaseId];
                    foreach (uint subGraphId in subGraphsMid.Keys)
                    {
                        foreach (KeyValuePair<uint, uint> moduleInstanceMap in useCaseSgtInfo.Data[usecaseId][subGraphId])
                        {
                            if ((moduleInstanceMap.Key == moduleId) &&
                                (moduleInstanceMap.Value == instanceId))
                            {
                                instanceCount++;
                                break;
                            }
                        }
                        // Checked after each subgraph so the scan can stop early once a second
                        // user is found.
                        if (instanceCount > 1)
                        {
                            isSingleInstance = false;
                            return;
                        }
                    }
                }
            }
            if (instanceCount == 1)
            {
                isSingleInstance = true;
                return;
            }
            isSingleInstance = false;
        }

        /// <summary>
        /// Removes a module instance from one subgraph in a fixed order: validate the pair exists,
        /// strip its connections inside the subgraph, strip its cross connections, delete
        /// calibration rows and unregister its id if no other subgraph uses it, and finally drop
        /// the pair from the usecase property. The pair must still be listed when
        /// IsModuleSingleInstance runs, or the count would be zero and the shared data check would
        /// not work.
        /// </summary>
        internal bool DeleteModuleData(uint deviceId, uint usecaseId, uint subgraphId,
            uint moduleIdToDelete, uint instanceIdToDelete, out string errorMesg)
        {
            bool retVal = true;
            errorMesg = "";

            UseCaseSgtInfo usecaseInfo;
            retVal = GetUseCaseInfo(deviceId, out errorMesg, out usecaseInfo);
            if (!retVal)
            {
                errorMesg = "Unable to get usecase definitions!";
                return false;
            }
            if (!usecaseInfo.Data.ContainsKey(usecaseId))
            {
                errorMesg = "Unable to find usecase definition from list!";
                return false;
            }
            if (!usecaseInfo.Data[usecaseId].ContainsKey(subgraphId))
            {
                errorMesg = "Unable to find subgraph definition from list!";
                return false;
            }

            // Presence is checked by scanning rather than by List.Contains so the lookup compares
            // the two ids explicitly.
            List<KeyValuePair<uint, uint>> moduleInstanceList = usecaseInfo.Data[usecaseId][subgraphId];
            bool exists = false;
            foreach (KeyValuePair<uint, uint> tempModuleInstance in moduleInstanceList)
            {
                if ((tempModuleInstance.Key == moduleIdToDelete) &&
                    (tempModuleInstance.Value == instanceIdToDelete))
                {
                    exists = true;
                    break;
                }
            }
            if (!exists)
            {
                errorMesg = "Unable to find MID-IID combination in usecase definition!";
                return false;
            }

            //Get all connections within subgraph and remove module
            List<ModuleConnectionInfo> moduleConnectionInfoList;
            GEResult result = GetModuleConnections(deviceId, usecaseId, subgraphId, out moduleConnectionInfoList);
            if (result.Code != GEResult.ERROR_CODE.SUCCESS)
            {
                errorMesg = "Unable to get module connection list!";
                return false;
            }
            List<ModuleConnectionInfo> moduleConnectionInfoListNew = new List<ModuleConnectionInfo>();
            bool modifiedCon = false;
            foreach (ModuleConnectionInfo moduleCon in moduleConnectionInfoList)
            {
                // A connection is dropped when the deleted instance is on either its local or its
                // remote side.
                if (((moduleCon.ModuleId == moduleIdToDelete) && (moduleCon.InstanceId == instanceIdToDelete)) ||
                    ((moduleCon.RemoteModuleId == moduleIdToDelete) && (moduleCon.RemoteInstanceId == instanceIdToDelete)))
                {
                    modifiedCon = true;
                }
                else
                {
                    moduleConnectionInfoListNew.Add(moduleCon);
                }
            }
            if (modifiedCon)
            {
                result = SetModuleConnections(deviceId, usecaseId, subgraphId, moduleConnectionInfoListNew);
                if (result.Code != GEResult.ERROR_CODE.SUCCESS)
                {
                    errorMesg = "Unable to set module connection list!";
                    return false;
                }
            }

            //Get all connections across subgraph and remove module 
            DeviceSgtCombinationsInfo deviceSgtComboInfo;
            GetDeviceSgtCombinationsInfo(deviceId, out errorMesg, out deviceSgtComboInfo);
            if ((deviceSgtComboInfo != null) && (deviceSgtComboInfo.Data.ContainsKey(usecaseId)))
            {
                List<KeyValuePair<uint, uint>> subgraphCombos = deviceSgtComboInfo.Data[usecaseId];
                foreach (KeyValuePair<uint, uint> subgraphCombo in subgraphCombos)
                {
                    if ((subgraphCombo.Key == subgraphId) || (subgraphCombo.Value == subgraphId))
                    {
                        List<ModuleConnectionInfo> tempCons;
                        List<ModuleConnectionInfo> subgraphCons = new List<ModuleConnectionInfo>();
                        modifiedCon = false;
                        GetSubgraphConnections(deviceId, usecaseId, subgraphCombo.Key, subgraphCombo.Value, out tempCons);
                        foreach (ModuleConnectionInfo moduleCon in tempCons)
                        {
                            if (((moduleCon.ModuleId == moduleIdToDelete) && (moduleCon.InstanceId == instanceIdToDelete)) ||
                                ((moduleCon.RemoteModuleId == moduleIdToDelete) && (moduleCon.RemoteInstanceId == instanceIdToDelete)))
                            {
                                modifiedCon = true;
                            }
                            else
                            {
                                subgraphCons.Add(moduleCon);
                            }
                        }

                        if (modifiedCon)
                        {
                            SetSubgraphConnections(deviceId, usecaseId, subgraphCombo.Key, subgraphCombo.Value, subgraphCons);
                        }
                    }
                }
            }

            bool isSingleInstance = false;
            IsModuleSingleInstance(moduleIdToDelete, instanceIdToDelete, out isSingleInstance);
            if (isSingleInstance)
            {
                // The calibration table is queried by primary indices (module, instance); the
                // first value of each secondary index is the parameter id, and every such row is
                // deleted.
                PrimaryIndices pIndices = new PrimaryIndices(new uint[] { moduleIdToDelete, instanceIdToDelete });
                List<SecondaryIndices> sIdxList;
                retVal = m_iCPH.cphWdspTuningHandle.GetCodecSecondaryIndicesList(WDSP_MODULE_CAL_TBL_ID, pIndices, out sIdxList);
                if (!retVal)
                {
                    errorMesg = "Unable to get secondary indices for module: " + moduleIdToDelete;
                    return retVal;
                }
                foreach (SecondaryIndices sIdx in sIdxList)
                {
                    uint paramId = sIdx.IdxValueList[0];
                    Dictionary<TABLE_INDEX, uint> indexMapping = new Dictionary<TABLE_INDEX, uint>();
                    indexMapping.Add(TABLE_INDEX.MODULE, moduleIdToDelete);
                    indexMapping.Add(TABLE_INDEX.INSTANCE, instanceIdToDelete);
                    indexMapping.Add(TABLE_INDEX.PARAM, paramId);
                    Indices indices = new Indices(indexMapping);
                    m_iCPH.cphWdspTuningHandle.DeleteCalData(WDSP_MODULE_CAL_TBL_ID, indices);
                }

                //get module instance combinations
                PropertyData property;
                // After its calibration rows are gone, the instance id is also removed from the
                // module's registered ids so GetNextInstanceId can hand it out again.
                bool success = m_iCPH.cphWdspTuningHandle.GetCodecGlobalProperty(MODULE_INSTANCE_COMNINATIONS_INFO_PID, out property);
                if ((success == false) || (property == null))
                {
                    errorMesg = "Error getting module instance combinations property";
                    return false;
                }
                if (!(property is ModuleInstanceCombinationsInfo))
                {
                    errorMesg = "Error: wrong type returned for module combinations property";
                    return false;
                }
                ModuleInstanceCombinationsInfo combinationsInfo = (ModuleInstanceCombinationsInfo)property;
                if (!combinationsInfo.Data.ContainsKey(moduleIdToDelete))
                {
                    errorMesg = "Error: No instance Ids found for module: " + moduleIdToDelete;
                    return false;
                }
                if (combinationsInfo.Data[moduleIdToDelete].Contains(instanceIdToDelete))
                {
                    combinationsInfo.Data[moduleIdToDelete].Remove(instanceIdToDelete);
                }
                else
                {
                    errorMesg = "Error: Instance Id not found for module: " + moduleIdToDelete;
                    return false;
                }

                success = m_iCPH.cphWdspTuningHandle.SetCodecGlobalProperty(MODULE_INSTANCE_COMNINATIONS_INFO_PID, combinationsInfo);
                if (!success)
                {
                    errorMesg = "Error setting module instance combinations property";
                    return false;
                }
            }

            // delete MIDIID info for the module
            usecaseInfo.Data[usecaseId][subgraphId].Remove(new KeyValuePair<uint, uint>(moduleIdToDelete, instanceIdToDelete));
            // The pair was removed from the in-memory usecase data just above; this write persists
            // that removal.
            retVal = m_iCPH.cphWdspTuningHandle.SetCodecDeviceProperties(deviceId, USECASE_SGT_INFO_PID, usecaseInfo);
            if (!retVal)
            {
                errorMesg = "Unable to set subgraphs info!";
                return retVal;
            }

            return retVal;
        }

		/// <summary>
		/// Adds a new instance of a module to a subgraph. It takes the lowest free instance id,
		/// writes the module's system default payload for every parameter, writes a port-info
		/// record with meta data 0 and the module's port counts, then appends the pair to the
		/// subgraph and writes the usecase property. The id is registered before defaults are
		/// fetched, so it stays reserved even if a later step fails.
		/// </summary>
		private bool AddModuleData(uint deviceId, uint usecaseId, uint subgraphId, uint moduleId, 
            out string errorMesg, out ushort instanceId, out ushort metaData)
		{
			bool retVal = true;
            metaData = 0;
            instanceId = 0;
			errorMesg = "";

			UseCaseSgtInfo usecaseInfo;
			retVal = GetUseCaseInfo(deviceId, out errorMesg, out usecaseInfo);
			if (!retVal)
			{
				errorMesg = "Unable to get usecase definitions!";
				return false;
			}
			if (!usecaseInfo.Data.ContainsKey(usecaseId))
			{
				errorMesg = "Unable to find usecase definition from list!";
				return false;
			}
			if (!usecaseInfo.Data[usecaseId].ContainsKey(subgraphId))
			{
				errorMesg = "Unable to find subgraph definition from list!";
				return false;
			}

			List<KeyValuePair<uint, uint>> moduleInstanceList = usecaseInfo.Data[usecaseId][subgraphId];		

            retVal = GetNextInstanceId(moduleId, ref errorMesg, out instanceId);
			if (!retVal)
			{
				errorMesg = errorMesg + "\r\nUnable to get next instance Id for module: " + moduleId;
				return retVal;
			}
            Dictionary<uint, byte[]> defaults;
            retVal = m_iCPH.cphWdspTuningHandle.GetSystemDefaultData(moduleId, out defaults);
			if (!retVal)
			{
                errorMesg = "Unable to get system default data for module: " + moduleId;
				return retVal;
			}
			foreach (uint paramId in defaults.Keys)
			{
				Dictionary<TABLE_INDEX, uint> indexMapping = new Dictionary<TABLE_INDEX, uint>();
				indexMapping.Add(TABLE_INDEX.MODULE, moduleId);
				indexMapping.Add(TABLE_INDEX.INSTANCE, instanceId);
				indexMapping.Add(TABLE_INDEX.PARAM, paramId);
				Indices indices = new Indices(indexMapping);
				m_iCPH.cphWdspTuningHandle.SetCalData(WDSP_MODULE_CAL_TBL_ID, indices, defaults[paramId], true);
			}
            byte[] payload;
            IList<IModuleInfo> moduleInfoList;
            // The port-info record is written only if the module appears in the supported module
            // list; an instance added without one is left out of the graph that
            // GetUseCaseGraphData builds.
            GetSupportedModuleList(out moduleInfoList);
            if (moduleInfoList != null)
            {
                foreach (IModuleInfo moduleInfo in moduleInfoList)
                {
                    if (moduleInfo.ModuleId == moduleId)
                    {
                        payload = null;
                        metaData = 0;
                        CreateModulePortInfo(metaData, (ushort)moduleInfo.InputPorts.Count, (ushort)moduleInfo.OutputPorts.Count, out payload);
                        SetModuleInfoData(moduleId, instanceId, payload, true);
                    }
                }
            }

			usecaseInfo.Data[usecaseId][subgraphId].Add(new KeyValuePair<uint, uint>(moduleId, instanceId));
			retVal = m_iCPH.cphWdspTuningHandle.SetCodecDeviceProperties(deviceId, USECASE_SGT_INFO_PID, usecaseInfo);
			if (!retVal)
			{
				errorMesg = "Unable to set subgraphs info!";
				return retVal;
			}

			return retVal;
		}

        /// <summary>
        /// Adds a module instance with a caller-chosen id and meta data, as used when a whole
        /// usecase is copied in. payloadMapping is keyed by module, then instance, then parameter
        /// id; when it holds entries for this pair they are used, otherwise the module's system
        /// defaults are.
        /// </summary>
        private bool AddModuleData(uint deviceId, uint usecaseId, uint subgraphId, uint moduleId, 
            ushort instanceId, ushort metaData, Dictionary<uint, Dictionary<ushort, Dictionary<uint, byte[]>>> payloadMapping, out string errorMesg)
        {
            bool retVal = true;
            errorMesg = "";

            UseCaseSgtInfo usecaseInfo;
            retVal = GetUseCaseInfo(deviceId, out errorMesg, out usecaseInfo);
            if (!retVal)
            {
                errorMesg = "Unable to get usecase definitions!";
                return false;
            }
            if (!usecaseInfo.Data.ContainsKey(usecaseId))
            {
                errorMesg = "Unable to find usecase definition from list!";
                return false;
            }
            if (!usecaseInfo.Data[usecaseId].ContainsKey(subgraphId))
            {
                errorMesg = "Unable to find subgraph definition from list!";
                return false;
            }

            List<KeyValuePair<uint, uint>> moduleInstanceList = usecaseInfo.Data[usecaseId][subgraphId];

            Dictionary<uint, byte[]> moduleDefaults;
            if ((payloadMapping.ContainsKey(moduleId) == true) &&
                (payloadMapping[moduleId].ContainsKey(instanceId) == true))
            {
                moduleDefaults = payloadMapping[moduleId][instanceId];
            }
            else
            {
                retVal = m_iCPH.cphWdspTuningHandle.GetSystemDefaultData(moduleId, out moduleDefaults);
                if (!retVal)
                {
                    errorMesg = "Unable to get system default data for module: " + moduleId;
                    return retVal;
                }
            }
            foreach (uint paramId in moduleDefaults.Keys)
            {
                Indices indices = new Indices(new Dictionary<TABLE_INDEX, uint>
                                                { { TABLE_INDEX.MODULE, moduleId }, 
                                                  { TABLE_INDEX.INSTANCE, instanceId }, 
                                                  { TABLE_INDEX.PARAM, paramId } });
                byte[] payload = null;
                // A parameter row that can already be read is left untouched, so an instance
                // already present elsewhere keeps its existing calibration and only missing rows
                // are filled.
                if (!m_iCPH.cphWdspTuningHandle.GetCalData(WDSP_MODULE_CAL_TBL_ID, indices, out payload))
                {
                    m_iCPH.cphWdspTuningHandle.SetCalData(WDSP_MODULE_CAL_TBL_ID, indices, moduleDefaults[paramId], true);
                }
            }
            byte[] moduleInfoPayload;
            IList<IModuleInfo> moduleInfoList;
            GetSupportedModuleList(out moduleInfoList);
            if (moduleInfoList != null)
            {
                foreach (IModuleInfo moduleInfo in moduleInfoList)
                {
                    if (moduleInfo.ModuleId == moduleId)
                    {
                        moduleInfoPayload = null;
                        // The record uses the caller's meta data instead of 0 so the copied
                        // instance keeps the setting it had.
                        CreateModulePortInfo(metaData, (ushort)moduleInfo.InputPorts.Count, (ushort)moduleInfo.OutputPorts.Count, out moduleInfoPayload);
                        SetModuleInfoData(moduleId, instanceId, moduleInfoPayload, true);
                    }
                }
            }

            usecaseInfo.Data[usecaseId][subgraphId].Add(new KeyValuePair<uint, uint>(moduleId, instanceId));
            retVal = m_iCPH.cphWdspTuningHandle.SetCodecDeviceProperties(deviceId, USECASE_SGT_INFO_PID, usecaseInfo);
            if (!retVal)
            {
                errorMesg = "Unable to set subgraphs info!";
                return retVal;
            }

            return retVal;
        }

        /// <summary>
        /// Reads an instance's port-info record from table 37; callers treat a null payload as "no
        /// record".
        /// </summary>
        private void GetModuleInfoData(uint moduleId, uint instanceId, out byte[] moduleDataPayload)
        {
            Dictionary<TABLE_INDEX, uint> indexMapping = new Dictionary<TABLE_INDEX, uint>();
            indexMapping.Add(TABLE_INDEX.MODULE, moduleId);
            indexMapping.Add(TABLE_INDEX.INSTANCE, instanceId);
            indexMapping.Add(TABLE_INDEX.PARAM, PARAM_FRAMEWORK_MODULE_LIST);
            Indices indices = new Indices(indexMapping);
            m_iCPH.cphWdspTuningHandle.GetCalData(WDSP_MOD_INFO_DATA_TBL_ID, indices, out moduleDataPayload);
        }

        /// <summary>
        /// A null payload is skipped without writing. By default only an existing record is
        /// updated; callers that add or rename instances pass true so the record is created.
        /// </summary>
        private void SetModuleInfoData(uint moduleId, uint instanceId, byte[] moduleDataPayload, bool createIfNotExists=false)
        {
            Indices indices = new Indices(new Dictionary<TABLE_INDEX, uint>
                        { { TABLE_INDEX.MODULE, moduleId }, 
                            { TABLE_INDEX.INSTANCE, instanceId }, 
                            { TABLE_INDEX.PARAM, PARAM_FRAMEWORK_MODULE_LIST } });
            if (moduleDataPayload != null)
            {
                m_iCPH.cphWdspTuningHandle.SetCalData(WDSP_MOD_INFO_DATA_TBL_ID, indices, moduleDataPayload, createIfNotExists);
            }
        }

        /// <summary>
        /// Deletes the port-info record of an instance; used when a renamed instance's old id is
        /// dropped.
        /// </summary>
        private void DeleteModuleInfoData(uint moduleId, uint instanceId)
        {
            Dictionary<TABLE_INDEX, uint> indexMapping = new Dictionary<TABLE_INDEX, uint>();
            indexMapping.Add(TABLE_INDEX.MODULE, moduleId);
            indexMapping.Add(TABLE_INDEX.INSTANCE, instanceId);
            indexMapping.Add(TABLE_INDEX.PARAM, PARAM_FRAMEWORK_MODULE_LIST);
            Indices indices = new Indices(indexMapping);
            m_iCPH.cphWdspTuningHandle.DeleteCalData(WDSP_MOD_INFO_DATA_TBL_ID, indices);
        }

        /// <summary>
        /// Loads every calibration parameter of the instance through GetData and asks the handle
        /// for a calibration view over it, tagged with the calibration table, module and instance.
        /// ModuleData is fully qualified here because the alias at the top of the file names the
        /// graph definition ModuleData. If the data cannot be read, the view is null and an error
        /// is logged and returned.
        /// </summary>
        public FPResult GetCalibrationView(CALIBRATION_MODE calibrationMode, uint moduleId, uint instaceId, out ICalViewControl calibrationView)
        {
            Dictionary<uint, byte[]> PID_DataMap;

            if (GetData(moduleId, instaceId, out PID_DataMap).Code == GEResult.ERROR_CODE.SUCCESS)
            {
                obviro.mm.avt.FeaturePlugin.IModuleData modData = new obviro.mm.avt.BaseFeaturePluginNS.Utility.ModuleData(PID_DataMap);
                Dictionary<CALTABLE_INDEX, uint> tableTag = new Dictionary<CALTABLE_INDEX, uint>
                                                                    {
                                                                            {CALTABLE_INDEX.TABLE_INDEX, WDSP_MODULE_CAL_TBL_ID },
                                                                            {CALTABLE_INDEX.MODULE, moduleId  },
                                                                            {CALTABLE_INDEX.INSTANCE, instaceId}
                                                                    };
                return m_iCPH.cphWdspTuningHandle.GetCalibrationView(calibrationMode, tableTag, modData, out calibrationView);
            }
            else
            {
                calibrationView = null;
                _logger.Log(LogMsgTypes.Error, LOG_HEADER, "Unable to Get the Data for Module Id = " + moduleId + " Instance Id =" + instaceId);
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN,
                    "Unable to Get the Data for Module Id = " + moduleId + " Instance Id =" + instaceId);
            }
        }

        /// <summary>
        /// Lists the parameter rows of an instance through its primary indices (module, instance)
        /// and reads each one into a map keyed by parameter id. Failure to list the rows, or to
        /// read any single row, logs and returns an error, and the map keeps the rows read before
        /// that. An instance for which the handle lists no rows gives an empty map and a success.
        /// </summary>
        public GEResult GetData(uint moduleId, uint instanceId, out Dictionary<uint, byte[]> PID_DataMap)
        {
            PrimaryIndices pIndices = new PrimaryIndices(new uint[] { moduleId, instanceId });
            PID_DataMap = new Dictionary<uint, byte[]>();
            List<SecondaryIndices> sIdxList;
            if (m_iCPH.cphWdspTuningHandle.GetCodecSecondaryIndicesList(WDSP_MODULE_CAL_TBL_ID, pIndices, out sIdxList))
            {
                foreach (SecondaryIndices sIdx in sIdxList)
                {
                    uint paramId = sIdx.IdxValueList[0];
                    Dictionary<TABLE_INDEX, uint> indexMapping = new Dictionary<TABLE_INDEX, uint>();
                    indexMapping.Add(TABLE_INDEX.MODULE, moduleId);
                    indexMapping.Add(TABLE_INDEX.INSTANCE, instanceId);
                    indexMapping.Add(TABLE_INDEX.PARAM, paramId);
                    Indices indices = new Indices(indexMapping);
                    byte[] payload;
                    if (m_iCPH.cphWdspTuningHandle.GetCalData(WDSP_MODULE_CAL_TBL_ID, indices, out payload))
                    {
                        PID_DataMap.Add(paramId, payload);
                    }
                    else
                    {
                        _logger.Log(LogMsgTypes.Error, LOG_HEADER, "Unable to get Payload for Interface Id = " + paramId);
                        return new GEResult(GEResult.RESULT_TYPE.ERROR, GEResult.ERROR_CODE.UNKNOWN, "Unable to get Payload for Interface Id = " + paramId);
                    }
                }
            }
            else
            {
                _logger.Log(LogMsgTypes.Error, LOG_HEADER, "Unable to Query the Secondary Indices Information for Table Id = "
                    + WDSP_MODULE_CAL_TBL_ID + " Module Id = " + moduleId + " Instance Id = " + instanceId);
                return new GEResult(GEResult.RESULT_TYPE.ERROR, GEResult.ERROR_CODE.UNKNOWN, "Unable to Get Secondary Indices Information");
            }

            return new GEResult();
        }

        /// <summary>
        /// The system default payloads of the module, by PID, used to restore its defaults; they
        /// are the same for every instance.
        /// </summary>
        public GEResult GetDefaults(uint moduleId, uint instanceId, out Dictionary<uint, byte[]> PID_DataMap)
        {
            // Instance id plays no part here, since system defaults are fetched per module.
            if (!m_iCPH.cphWdspTuningHandle.GetSystemDefaultData(moduleId, out PID_DataMap))
            {
                _logger.Log(LogMsgTypes.Error, LOG_HEADER, "Unable to get system default data for module: " + moduleId);
                return new GEResult(GEResult.RESULT_TYPE.ERROR, GEResult.ERROR_CODE.UNKNOWN, "Unable to get system default data for module: " + moduleId);
            }
            return new GEResult();
        }

        /// <summary>
        /// Writes each parameter payload under (module, instance, parameter) and stops at the first
        /// write the handle rejects, so rows written before it keep their new values.
        /// createIfNotExists is passed through to the handle, letting callers allow new rows.
        /// </summary>
        public GEResult SetData(uint moduleId, uint instanceId, Dictionary<uint, byte[]> PID_DataMap, bool createIfNotExists=false)
        {
            foreach (uint PID in PID_DataMap.Keys)
            {
                byte[] payload = PID_DataMap[PID];

                var tableIndices = new Dictionary<TABLE_INDEX, uint>
                                                { { TABLE_INDEX.MODULE, moduleId }, 
                                                  { TABLE_INDEX.INSTANCE, instanceId }, 
                                                  { TABLE_INDEX.PARAM, PID } };
                var indices = new Indices(tableIndices);
                if (!m_iCPH.cphWdspTuningHandle.SetCalData(WDSP_MODULE_CAL_TBL_ID, indices, payload, createIfNotExists))
                {
                    _logger.Log(LogMsgTypes.Error, LOG_HEADER, "Unable to set the Payload for Interface Id = " + PID);
                    return new GEResult(GEResult.RESULT_TYPE.ERROR, GEResult.ERROR_CODE.UNKNOWN, "Unable to set the Payload for Interface Id = " + PID);
                }
            }
            return new GEResult();
        }

        /// <summary>
        /// The UI persist data is keyed by module and instance only, with no parameter index, so
        /// each instance has one such entry.
        /// </summary>
        public GEResult SetCalViewUIPersistData(uint moduleId, uint instanceId, byte[] calViewUiPersistDataBytes)
        {
            Dictionary<TABLE_INDEX, uint> indexMapping = new Dictionary<TABLE_INDEX, uint>();
            indexMapping.Add(TABLE_INDEX.MODULE, moduleId);
            indexMapping.Add(TABLE_INDEX.INSTANCE, instanceId);
            Indices indices = new Indices(indexMapping);

            if (!m_iCPH.cphWdspTuningHandle.SetCalViewUIPersistData(WDSP_MODULE_CAL_TBL_ID, indices, calViewUiPersistDataBytes))
            {
                _logger.Log(LogMsgTypes.Error, LOG_HEADER, "Unable to set the UI data for Module Id = " + moduleId);
                return new GEResult(GEResult.RESULT_TYPE.ERROR, GEResult.ERROR_CODE.UNKNOWN, "Unable to set the UI data for Module Id = " + moduleId);
            }
            return new GEResult();
        }

        /// <summary>
        /// Deletes one calibration row and reports an error if the handle refuses.
        /// </summary>
        private GEResult DeleteData(uint moduleId, uint instanceId, uint paramId)
        {
            GEResult result = new GEResult();
            Indices indices = new Indices(new Dictionary<TABLE_INDEX, uint>
                                                { { TABLE_INDEX.MODULE, moduleId }, 
                                                  { TABLE_INDEX.INSTANCE, instanceId }, 
                                                  { TABLE_INDEX.PARAM, paramId } });
            if (!m_iCPH.cphWdspTuningHandle.DeleteCalData(WDSP_MODULE_CAL_TBL_ID, indices))
            {
                result.SetResult(GEResult.RESULT_TYPE.ERROR,
                    GEResult.ERROR_CODE.UNKNOWN,
                    "Error deleting cal data!");
            }
            return result;
        }

        /// <summary>
        /// Picks the lowest id not yet registered for the module, registers it and writes the
        /// property back. A module with no entry gets id 0. Example: registered ids {0, 1, 3} give
        /// 2 and the list becomes {0, 1, 3, 2}.
        /// </summary>
        private bool GetNextInstanceId(uint moduleId, ref string errMesg, out ushort instanceId)
        {
            instanceId = 0;
            PropertyData property;
            bool retVal = m_iCPH.cphWdspTuningHandle.GetCodecGlobalProperty(MODULE_INSTANCE_COMNINATIONS_INFO_PID, out property);
            if ((retVal == false) || (property == null))
            {
                errMesg = "Error getting module instance combinations property";
                return false;
            }
            if (!(property is ModuleInstanceCombinationsInfo))
            {
                errMesg = "Error: wrong type returned for module combinations property";
                return false;
            }

            ModuleInstanceCombinationsInfo combinationsInfo = (ModuleInstanceCombinationsInfo)property;
            if (!combinationsInfo.Data.ContainsKey(moduleId))
            {
                instanceId = 0;
                combinationsInfo.Data.Add(moduleId, new List<uint> { instanceId });
            }
            else
            {
                List<uint> instanceIdsAssigned = combinationsInfo.Data[moduleId];
                // The search stops below UInt16.MaxValue; if every id from 0 to 65534 is taken,
                // nothing is added and instanceId stays 0 while the property is still written
                // back.
                for (ushort i = 0; i < UInt16.MaxValue; ++i)
                {
                    if (!instanceIdsAssigned.Contains(i))
                    {
                        instanceId = i;
                        combinationsInfo.Data[moduleId].Add(instanceId);
                        break;
                    }
                }
            }

            retVal = m_iCPH.cphWdspTuningHandle.SetCodecGlobalProperty(MODULE_INSTANCE_COMNINATIONS_INFO_PID, combinationsInfo);
            if (!retVal)
            {
                errMesg = "Error setting module instance combinations property";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Registers a given id for a module that already has an entry, and writes the property
        /// only when the id was absent, reporting that through isNewInstanceId. A module with no
        /// entry gives false and leaves isNewInstanceId false.
        /// </summary>
        private bool SetNewInstanceId(uint moduleId, ushort instanceId, ref string errMesg, out bool isNewInstanceId)
        {
            isNewInstanceId = false;
            PropertyData property;
            bool retVal = m_iCPH.cphWdspTuningHandle.GetCodecGlobalProperty(MODULE_INSTANCE_COMNINATIONS_INFO_PID, out property);
            if ((retVal == false) || (property == null))
            {
                errMesg = "Error getting module instance combinations property";
                return false;
            }
            if (!(property is ModuleInstanceCombinationsInfo))
            {
                errMesg = "Error: wrong type returned for module combinations property";
                return false;
            }

            ModuleInstanceCombinationsInfo combinationsInfo = (ModuleInstanceCombinationsInfo)property;
            if (!combinationsInfo.Data.ContainsKey(moduleId))
            {
                errMesg = "Unable to get module instance combination!";
                return false;
            }
            else
            {
                List<uint> instanceIdsAssigned = combinationsInfo.Data[moduleId];
                if (!instanceIdsAssigned.Contains(instanceId))
                {
                    combinationsInfo.Data[moduleId].Add(instanceId);
                    isNewInstanceId = true;
                }
            }

            if (isNewInstanceId)
            {
                retVal = m_iCPH.cphWdspTuningHandle.SetCodecGlobalProperty(MODULE_INSTANCE_COMNINATIONS_INFO_PID, combinationsInfo);
                if (!retVal)
                {
                    errMesg = "Error setting module instance combinations property";
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Unregisters one id of a module and writes the property back; an unknown module or an id
        /// not registered gives false and no write.
        /// </summary>
        private bool DeleteInstanceId(uint moduleId, ushort instanceId, ref string errMesg)
        {
            PropertyData property;
            bool retVal = m_iCPH.cphWdspTuningHandle.GetCodecGlobalProperty(MODULE_INSTANCE_COMNINATIONS_INFO_PID, out property);
            if ((retVal == false) || (property == null))
            {
                errMesg = "Error getting module instance combinations property";
                return false;
            }
            if (!(property is ModuleInstanceCombinationsInfo))
            {
                errMesg = "Error: wrong type returned for module combinations property";
                return false;
            }

            ModuleInstanceCombinationsInfo combinationsInfo = (ModuleInstanceCombinationsInfo)property;
            if (!combinationsInfo.Data.ContainsKey(moduleId))
            {
                errMesg = "Unable to get module instance combination!";
                return false;
            }
            else
            {
                List<uint> instanceIdsAssigned = combinationsInfo.Data[moduleId];
                if (!instanceIdsAssigned.Contains(instanceId))
                {
                    errMesg = "Instance Id does not exist!";
                    return false;
                }
                else
                {
                    combinationsInfo.Data[moduleId].Remove(instanceId);
                }
            }

            retVal = m_iCPH.cphWdspTuningHandle.SetCodecGlobalProperty(MODULE_INSTANCE_COMNINATIONS_INFO_PID, combinationsInfo);
            if (!retVal)
            {
                errMesg = "Error setting module instance combinations property";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Recreates a usecase graph on a device: for each subgraph, modules first and then the
        /// connections between them, and after all subgraphs the cross-subgraph connections, so
        /// every referenced instance exists before it is linked. The first failure stops the copy
        /// with an error, leaving what was added before it in place.
        /// </summary>
        public GEResult AddUsecaseData(uint deviceId, IUseCaseGraphData usecase, Dictionary<uint, Dictionary<ushort, Dictionary<uint, byte[]>>> payloadMapping)
        {
            GEResult result = new GEResult();
            string errorMesg = "";
            foreach (ISubGraphData tempSgData in usecase.SubGraphsList)
            {
                foreach (IModuleData tempModData in tempSgData.ModuleList)
                {
                    // Uses the overload that keeps the given instance id and meta data, taking
                    // calibration from payloadMapping when it holds the instance.
                    bool retVal = AddModuleData(deviceId, usecase.UsecaseInfo.UsecaseId,
                        tempSgData.SubGraphId, tempModData.ModuleId, tempModData.InstanceId, tempModData.MetaData, payloadMapping, out errorMesg);
                    if (!retVal)
                    {
                        result.SetResult(GEResult.RESULT_TYPE.ERROR, GEResult.ERROR_CODE.UNKNOWN,
                            "Uable to add module:" + tempModData.ModuleId + " to usecase:" + usecase.UsecaseInfo.UsecaseId);
                        return result;
                    }
                }
                foreach (IModuleConnectionInfo tempModConInfo in tempSgData.ModuleConnectionList)
                {
                    bool retVal = AddModuleConnection(deviceId, usecase.UsecaseInfo.UsecaseId,
                                                        tempSgData.SubGraphId, tempModConInfo, out errorMesg);
                    if (!retVal)
                    {
                        result.SetResult(GEResult.RESULT_TYPE.ERROR, GEResult.ERROR_CODE.UNKNOWN,
                            "Uable to add module Connection in subgraph" + tempSgData.SubGraphId);
                        return result;
                    }
                }
            }
            foreach (ISubGraphConnectionInfo tempSubgraphConInfo in usecase.SubGraphConnectionList)
            {
                bool retVal = AddSubgraphConnection(deviceId, usecase.UsecaseInfo.UsecaseId,
                           tempSubgraphConInfo, out errorMesg);
                if (!retVal)
                {
                    result.SetResult(GEResult.RESULT_TYPE.ERROR, GEResult.ERROR_CODE.UNKNOWN,
                        "Uable to add subgraph Connection in subgraph" + usecase.UsecaseInfo.UsecaseId);
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Brings the device's stored usecase in line with refUsecase by comparing it with
        /// targetUsecase. Subgraphs marked NEW are looked up in refUsecase and added module by
        /// module and connection by connection; subgraphs marked DIFFERENT are compared again to
        /// add NEW modules and connections and delete NOT_FOUND ones; cross connections are then
        /// added or deleted the same way.
        /// </summary>
        public GEResult UpdateUsecaseData(uint deviceId, IUseCaseGraphData refUsecase, IUseCaseGraphData targetUsecase,
            Dictionary<uint, Dictionary<ushort, Dictionary<uint, byte[]>>> payloadMapping)
        {
            Dictionary<ISubGraphData, ModuleDefinitionNS.DIFF_TYPE> subGraphsList = null;
            Dictionary<ISubGraphConnectionInfo, ModuleDefinitionNS.DIFF_TYPE> sgConnectionInfoList = null;
            // Entries marked NEW are looked up in refUsecase below and NOT_FOUND ones are deleted,
            // and all writes use refUsecase's usecase id.
            refUsecase.CompareTo(targetUsecase, out subGraphsList, out sgConnectionInfoList);
            string errorMesg = "";

            foreach (ISubGraphData subgraph in subGraphsList.Keys)
            {
                if (subGraphsList[subgraph] == ModuleDefinitionNS.DIFF_TYPE.NEW)
                {
                    // The subgraph is fetched from refUsecase by id, since its modules and
                    // connections come from there.
                    ISubGraphData newSubGraph = refUsecase.SubGraphsList.FirstOrDefault(X => X.SubGraphId == subgraph.SubGraphId);
                    foreach (IModuleData moduleData in newSubGraph.ModuleList)
                    {
                        AddModuleData(deviceId, refUsecase.UsecaseInfo.UsecaseId, subgraph.SubGraphId,
                            moduleData.ModuleId, moduleData.InstanceId, moduleData.MetaData, payloadMapping, out errorMesg);
                    }
                    foreach (IModuleConnectionInfo moduleConInfo in newSubGraph.ModuleConnectionList)
                    {
                        AddModuleConnection(deviceId, refUsecase.UsecaseInfo.UsecaseId, subgraph.SubGraphId,
                            moduleConInfo, out errorMesg);
                    }
                }
                else if (subGraphsList[subgraph] == ModuleDefinitionNS.DIFF_TYPE.DIFFERENT)
                {
                    ISubGraphData refSubGraph = refUsecase.SubGraphsList.FirstOrDefault(X => X.SubGraphId == subgraph.SubGraphId);
                    ISubGraphData targetSubGraph = targetUsecase.SubGraphsList.FirstOrDefault(X => X.SubGraphId == subgraph.SubGraphId);
                    Dictionary<IModuleData, ModuleDefinitionNS.DIFF_TYPE> modulesList = null;
                    Dictionary<IModuleConnectionInfo, ModuleDefinitionNS.DIFF_TYPE> moduleConnectionList = null;
                    // The module and connection differences of one subgraph are found by comparing
                    // the reference subgraph with the target subgraph of the same id.
                    refSubGraph.GetDifferences(targetSubGraph, out modulesList, out moduleConnectionList);
                    foreach (var moduleData in modulesList.Keys)
                    {
                        if (modulesList[moduleData] == ModuleDefinitionNS.DIFF_TYPE.NEW)
                        {
                            AddModuleData(deviceId, refUsecase.UsecaseInfo.UsecaseId, subgraph.SubGraphId,
                                moduleData.ModuleId, moduleData.InstanceId, moduleData.MetaData, payloadMapping, out errorMesg);
                        }
                        else if (modulesList[moduleData] == ModuleDefinitionNS.DIFF_TYPE.NOT_FOUND)
                        {
                            DeleteModuleData(deviceId, refUsecase.UsecaseInfo.UsecaseId, subgraph.SubGraphId,
                                moduleData.ModuleId, moduleData.InstanceId, out errorMesg);
                        }
                        else if (modulesList[moduleData] == ModuleDefinitionNS.DIFF_TYPE.DIFFERENT)
                        {
                            IModuleData refModData = refSubGraph.ModuleList.FirstOrDefault(X => X.ModuleId == moduleData.ModuleId);
                            IModuleData targetModData = targetSubGraph.ModuleList.FirstOrDefault(X => X.ModuleId == moduleData.ModuleId);
                        }
                    }
                    foreach (var moduleCon in moduleConnectionList.Keys)
                    {
                        if (moduleConnectionList[moduleCon] == ModuleDefinitionNS.DIFF_TYPE.NEW)
                        {
                            AddModuleConnection(deviceId, refUsecase.UsecaseInfo.UsecaseId, subgraph.SubGraphId, moduleCon, out errorMesg);
                        }
                        else if (moduleConnectionList[moduleCon] == ModuleDefinitionNS.DIFF_TYPE.NOT_FOUND)
                        {
                            DeleteModuleConnection(deviceId, refUsecase.UsecaseInfo.UsecaseId, subgraph.SubGraphId, moduleCon, out errorMesg);
                        }
                    }
                }
            }
            // Cross-subgraph connections are handled after all subgraph modules, so the instances
            // they refer to have been added first.
            foreach (ISubGraphConnectionInfo subgraphCon in sgConnectionInfoList.Keys)
            {
                if (sgConnectionInfoList[subgraphCon] == ModuleDefinitionNS.DIFF_TYPE.NEW)
                {
                    AddSubgraphConnection(deviceId, refUsecase.UsecaseInfo.UsecaseId, subgraphCon, out errorMesg);
                }
                else if (sgConnectionInfoList[subgraphCon] == ModuleDefinitionNS.DIFF_TYPE.NOT_FOUND)
                {
                    DeleteSubgraphConnection(deviceId, refUsecase.UsecaseInfo.UsecaseId, subgraphCon, out errorMesg);
                }
            }
            return new GEResult();
        }
    }
}
