/*
 * Adapts a codec tuning handle to the graph editor host interface. It reads each device's use
 * case, subgraph and module-instance properties, plus binary connection and port-info tables, from
 * the handle reached through m_iCPH, and turns them into graph objects for the editor. Reads start
 * from GetUseCaseInfo and GetDeviceSgtCombinationsInfo, then pull payloads that
 * ParseModuleConnectionInfo and ParseModulePortInfo decode. Edits arrive through OnGraphModified
 * or the bulk AddUsecaseData and UpdateUsecaseData calls. These change the properties,
 * re-serialize connection lists with CreateModuleConnectionInfo, and copy, write or delete module
 * calibration data. The shared state lives in the handle: a global list of instance ids per module
 * and a use case property per device, which several methods read, change and write back in
 * sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using obviro.mm.avt.CodecPlugin;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.BaseFeaturePluginNS.Utility;
using IModuleData = obviro.mm.avt.UtilityLib.GraphDefinitionNS.IModuleData;
using ModuleData = obviro.mm.avt.UtilityLib.GraphDefinitionNS.ModuleData;
using ModuleInfo = obviro.mm.avt.UtilityLib.GraphDefinitionNS.ModuleInfo;
namespace CodecPlugin
{
    /// <summary>
    /// Keeps no graph state of its own. Every query and edit reads the current properties and
    /// tables through m_iCPH.cphWdspTuningHandle, so results reflect what the handle stores when
    /// the call runs.
    /// </summary>
    class GraphEditorPluginHost : obviro.mm.avt.GraphEditor.Interfaces.IGraphEditorHost
    {
        /// <summary>
        /// Host object given to the constructor. Only its cphWdspTuningHandle member is used, and
        /// several public methods return INVALID_HANDLE when that member is null.
        /// </summary>
        private obviro.mm.avt.CodecPluginHost.ICodecPluginHost m_iCPH; //CodecPluginHost object
        /// <summary>
        /// Property id for the per-device use case definition read by GetUseCaseInfo. It maps a use
        /// case id to a subgraph id to the list of (module id, instance id) pairs placed in that
        /// subgraph.
        /// </summary>
        public const uint USECASE_SGT_INFO_PID = 0x13240;
        /// <summary>
        /// Property id for the per-device map from a use case id to the list of (source subgraph,
        /// target subgraph) pairs that have connections stored between them.
        /// </summary>
        public const uint DEVICE_SGT_COMBINATIONS_INFO = 0x13244;
        /// <summary>
        /// Property id for a global, not per-device, map from a module id to the instance ids
        /// allocated for it. GetNextInstanceId, SetNewInstanceId and DeleteInstanceId keep it in
        /// step with the use case definitions.
        /// </summary>
        public const uint MODULE_INSTANCE_COMNINATIONS_INFO_PID = 0x13243;
        /// <summary>
        /// Table that holds the calibration payload of each param, indexed by module, instance and
        /// param id.
        /// </summary>
        public const uint WDSP_MODULE_CAL_TBL_ID = 0x21;
        /// <summary>
        /// Table that holds the serialized connection list of one subgraph. It is indexed by
        /// device, use case and subgraph plus the fixed framework module, instance and param ids
        /// below.
        /// </summary>
        public const uint WDSP_MODULE_CONN_TBL_ID = 0x22;
        /// <summary>
        /// Table that holds the serialized connections between two subgraphs. It is indexed like
        /// the module connection table, but with a source and a destination subgraph id instead of
        /// one subgraph.
        /// </summary>
        public const uint WDSP_SUBGRAPH_CONN_TBL_ID = 0x23;
        public const uint WDSP_DYN_MOD_INFO_TBL_ID = 0x24;
        /// <summary>
        /// Table that holds the 6-byte port info payload (metadata, input count, output count) of
        /// each module instance.
        /// </summary>
        public const uint WDSP_MOD_INFO_DATA_TBL_ID = 0x25;
        /// <summary>
        /// Param id under which the port info payload of an instance is stored in the module info
        /// table.
        /// </summary>
        public const uint PARAM_FRAMEWORK_MODULE_LIST = 0x00020002;
        /// <summary>
        /// Module id that, together with instance 0 and PARAM_FRAMEWORK_CONNECTION, addresses the
        /// connection payloads in both connection tables.
        /// </summary>
        public const uint MODULE_FRAMEWORK = 131073;
        /// <summary>
        /// Equal to the literal 0 that the connection lookups use as their instance index.
        /// </summary>
        public const uint INSTANCE_FRAMEWORK = 0;
        /// <summary>
        /// Param id of the connection payloads in both connection tables.
        /// </summary>
        public const uint PARAM_FRAMEWORK_CONNECTION = 0x00020003;

        /// <summary>
        /// Process-wide logger obtained in the constructor. The calibration data methods use it for
        /// their Critical and Error messages.
        /// </summary>
        private obviro.mm.avt.Diagnostics.Logging.ILogger _logger = null;
        /// <summary>
        /// Source tag passed with every log message from this class.
        /// </summary>
        private string LOG_HEADER = "WCD9360GraphEditorPluginHost";

        public GraphEditorPluginHost(obviro.mm.avt.CodecPluginHost.ICodecPluginHost iCPH)
        {
            // The tuning handle is not cached here; each method reads m_iCPH.cphWdspTuningHandle
            // when it runs.
            m_iCPH = iCPH;
            _logger = obviro.mm.avt.Diagnostics.Logging.Logger.Instance;
        }

        /// <summary>
        /// Decodes a connection payload into one ModuleConnectionInfo per port pair. The layout
        /// repeats until the bytes run out: source module id (4 bytes), source instance id (2),
        /// target count (2). Each target has a module id (4), an instance id (2) and a pair count
        /// (2). Each pair has a source port (2) and a target port (2). Example: one source with one
        /// target and two pairs takes 8+8+4+4 = 24 bytes and yields two entries that share their
        /// module and instance ids.
        /// </summary>
        private bool ParseModuleConnectionInfo(byte[] payload, out List<ModuleConnectionInfo> moduleConnectionInfoList)
        {
            moduleConnectionInfoList = new List<ModuleConnectionInfo>();
            // A payload that ends in the middle of a record makes BitConverter throw. The catch
            // turns that into false, and the out list keeps the entries decoded before the break.
            try
            {
                int offset = 0;
                // An empty payload skips the loop and returns true with an empty list.
                while (offset < payload.Length)
                {
                    uint sourceModuleId = BitConverter.ToUInt32(payload, offset);
                    offset += 4;
                    UInt16 sourceInstanceId = BitConverter.ToUInt16(payload, offset);
                    offset += 2;
                    UInt16 numConnections = BitConverter.ToUInt16(payload, offset);
                    offset += 2;
                    // numConnections counts target module instances, not port pairs; each target
                    // then carries its own pair count.
                    for (UInt16 j = 0; j < numConnections; j++)
                    {
                        uint destModuleId = BitConverter.ToUInt32(payload, offset);
                        offset += 4;
                        UInt16 destInstanceId = BitConverter.ToUInt16(payload, offset);
                        offset += 2;
                        UInt16 numPortConections = BitConverter.ToUInt16(payload, offset);
                        offset += 2;
                        for (UInt16 k = 0; k < numPortConections; k++)
                        {
                            UInt16 sourcePortId = BitConverter.ToUInt16(payload, offset);
                            offset += 2;
                            UInt16 destPortId = BitConverter.ToUInt16(payload, offset);
                            offset += 2;
                            // Each port pair becomes a flat entry that repeats the source and
                            // target module and instance ids. That is the shape the graph editor
                            // and the edit methods in this class work with.
                            ModuleConnectionInfo tempModuleConnectionInfo = new ModuleConnectionInfo(sourceModuleId, sourceInstanceId, sourcePortId, destModuleId, destInstanceId, destPortId);
                            moduleConnectionInfoList.Add(tempModuleConnectionInfo);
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
        /// Inverse of ParseModuleConnectionInfo. It groups flat entries by source module instance,
        /// then by target module instance, and writes the nested layout the parser reads. Entries
        /// that share a source are merged into one block whatever their input order. Example:
        /// (A,B,p1,q1), (A,C,p2,q2), (A,B,p3,q3) give one A block with a B sub-block of two pairs
        /// and a C sub-block of one pair. It returns true on every path; an empty list yields an
        /// empty payload.
        /// </summary>
        private bool CreateModuleConnectionInfo(List<ModuleConnectionInfo> moduleConnectionInfoList, out byte[] payload)
        {
            List<byte> payloadBytes = new List<byte>();
            //Sort data into a Dictionary before serializing the data into connectionInfo payload
            //Dictionary<sourceMIDIID_PayloadData, Dictionary<targetMIDIID_PayloadData, List<srcPHID_dstPHID>>
            Dictionary<MIDIID_PayloadData, Dictionary<MIDIID_PayloadData, List<KeyValuePair<UInt16, UInt16>>>>
                moduleConnectionDictionary = new Dictionary<MIDIID_PayloadData, Dictionary<MIDIID_PayloadData, List<KeyValuePair<UInt16, UInt16>>>>();
            // Grouping depends on MIDIID_PayloadData equality, because these values serve as
            // dictionary keys at both levels.
            MIDIID_PayloadData moduleInstanceId;
            MIDIID_PayloadData remoteModuleInstanceId;
            foreach (ModuleConnectionInfo moduleConnectionInfo in moduleConnectionInfoList)
            {
                moduleInstanceId = new MIDIID_PayloadData(moduleConnectionInfo.ModuleId, moduleConnectionInfo.InstanceId);
                remoteModuleInstanceId = new MIDIID_PayloadData(moduleConnectionInfo.RemoteModuleId, moduleConnectionInfo.RemoteInstanceId);
                // The inner dictionary and list are created the first time a source or target is
                // seen, so later entries with the same source and target append to the same port
                // list.
                if (!moduleConnectionDictionary.ContainsKey(moduleInstanceId))
                {
                    moduleConnectionDictionary.Add(moduleInstanceId, new Dictionary<MIDIID_PayloadData, List<KeyValuePair<ushort, ushort>>>());
                }
                if (!moduleConnectionDictionary[moduleInstanceId].ContainsKey(remoteModuleInstanceId))
                {
                    moduleConnectionDictionary[moduleInstanceId].Add(remoteModuleInstanceId, new List<KeyValuePair<ushort, ushort>>());
                }
                // Port pairs are appended in input order, so within one source-target pair the
                // written order follows the order of moduleConnectionInfoList.
                moduleConnectionDictionary[moduleInstanceId][remoteModuleInstanceId].Add(new KeyValuePair<UInt16, UInt16>(moduleConnectionInfo.PortId, moduleConnectionInfo.RemotePortId));
            }
            // The nesting of the writes must match the reads in ParseModuleConnectionInfo: source
            // ids and target count first, then each target's ids and pair count, then its pairs.
            foreach (MIDIID_PayloadData moduleKey in moduleConnectionDictionary.Keys)
            {
                Dictionary<MIDIID_PayloadData, List<KeyValuePair<ushort, ushort>>> remoteModuleConnectionDict = moduleConnectionDictionary[moduleKey];
                payloadBytes.AddRange(BitConverter.GetBytes(moduleKey.MID));
                payloadBytes.AddRange(BitConverter.GetBytes(moduleKey.IID));
                // The target count is written as a 16-bit value, matching the 2-byte count the
                // parser reads at this position.
                payloadBytes.AddRange(BitConverter.GetBytes((ushort)remoteModuleConnectionDict.Keys.Count));
                foreach (MIDIID_PayloadData remoteModuleKey in remoteModuleConnectionDict.Keys)
                {
                    List<KeyValuePair<UInt16, UInt16>> portConnectionList = remoteModuleConnectionDict[remoteModuleKey];
                    payloadBytes.AddRange(BitConverter.GetBytes(remoteModuleKey.MID));
                    payloadBytes.AddRange(BitConverter.GetBytes(remoteModuleKey.IID));
                    payloadBytes.AddRange(BitConverter.GetBytes((ushort)portConnectionList.Count));
                    foreach (KeyValuePair<UInt16, UInt16> portConnection in portConnectionList)
                    {
                        // Key is the source port and Value the target port, as stored at the
                        // grouping step above.
                        payloadBytes.AddRange(BitConverter.GetBytes(portConnection.Key));
                        payloadBytes.AddRange(BitConverter.GetBytes(portConnection.Value));
                    }
                }
            }
            payload = payloadBytes.ToArray();
            return true;
        }

        /// <summary>
        /// Decodes the 6-byte port info payload: metadata, input port count and output port count,
        /// each a 16-bit value. The counts become placeholder ports numbered from 0. Example:
        /// metadata 1, 2 inputs and 1 output give InputPort_0, InputPort_1 and OutputPort_0. Any
        /// other length returns false with metadata 0 and empty lists.
        /// </summary>
        private bool ParseModulePortInfo(byte[] payload, out UInt16 metaData, out List<IPort> inputPorts, out List<IPort> outputPorts)
        {
            metaData = 0;
            inputPorts = new List<IPort>();
            outputPorts = new List<IPort>();
            // Exact length check. The reads below take exactly 6 bytes, so a shorter or longer
            // payload is rejected before any read.
            if (payload.Length != 6)
            {
                return false;
            }
            int offset = 0;
            metaData = BitConverter.ToUInt16(payload, offset);
            offset += 2;
            UInt16 numInputPorts = BitConverter.ToUInt16(payload, offset);
            offset += 2;
            UInt16 numOutputPorts = BitConverter.ToUInt16(payload, offset);
            offset += 2;
            for (UInt16 i = 0; i < numInputPorts; i++)
            {
                // Ports here are named only by index. Real port names come from
                // GetSupportedModuleList, not from this payload.
                inputPorts.Add(new Port(i, "InputPort_" + i));
            }
            for (UInt16 i = 0; i < numOutputPorts; i++)
            {
                outputPorts.Add(new Port(i, "OutputPort_" + i));
            }
            
            return true;
        }

        /// <summary>
        /// Builds the 6-byte payload that ParseModulePortInfo reads, with the same field order.
        /// AddModuleData uses it for a new instance and ModifyMetaData uses it for a metadata
        /// change. It returns true on every path.
        /// </summary>
        private bool CreateModulePortInfo(UInt16 metaData, UInt16 numInputPorts, UInt16 numOutputPorts, out byte[] payload)
        {
            List<byte> payloadBytes = new List<byte>();
            payloadBytes.AddRange(BitConverter.GetBytes(metaData));
            payloadBytes.AddRange(BitConverter.GetBytes(numInputPorts));
            payloadBytes.AddRange(BitConverter.GetBytes(numOutputPorts));
            payload = payloadBytes.ToArray();
            return true;
        }

        /// <summary>
        /// Starts from a hex fallback name, then asks the handle for the indexed name. Example:
        /// device id 26 gives "0x0000001A". With a null handle the fallback is returned together
        /// with an INVALID_HANDLE error.
        /// </summary>
        public obviro.mm.avt.GraphEditor.GEResult GetDeviceName(UInt32 deviceId, out string deviceName)
        {
            obviro.mm.avt.GraphEditor.GEResult result = new obviro.mm.avt.GraphEditor.GEResult();
            deviceName = "0x" + deviceId.ToString("X8");
            
            if (m_iCPH.cphWdspTuningHandle == null)
            {
                result.SetResult(obviro.mm.avt.GraphEditor.GEResult.RESULT_TYPE.ERROR, obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.INVALID_HANDLE, "Invalid handle provided from codec plugin host!");
                return result;
            }
            // The indexed name comes back through the out argument and replaces the hex fallback.
            m_iCPH.cphWdspTuningHandle.GetCodecIndexName(TABLE_INDEX.DEVICE, deviceId, out deviceName);

            return result;
        }

        /// <summary>
        /// Same pattern as GetDeviceName, looked up in the module index: a hex fallback such as
        /// "0x00000005" for module 5, then the indexed name when the handle exists.
        /// </summary>
        public obviro.mm.avt.GraphEditor.GEResult GetModuleName(UInt32 moduleId, out string moduleName)
        {
            obviro.mm.avt.GraphEditor.GEResult result = new obviro.mm.avt.GraphEditor.GEResult();
            moduleName = "0x" + moduleId.ToString("X8");
            
            if (m_iCPH.cphWdspTuningHandle == null)
            {
                result.SetResult(obviro.mm.avt.GraphEditor.GEResult.RESULT_TYPE.ERROR, obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.INVALID_HANDLE, "Invalid handle provided from codec plugin host!");
                return result;
            }
            m_iCPH.cphWdspTuningHandle.GetCodecIndexName(TABLE_INDEX.MODULE, moduleId, out moduleName);
            return result;
        }

        /// <summary>
        /// Lists the use cases defined for a device by taking the keys of its use case property and
        /// looking up a display name for each id. A failure in GetUseCaseInfo is reported as
        /// UNKNOWN with that method's message. A device whose property holds no use cases returns
        /// an empty list and success.
        /// </summary>
        public obviro.mm.avt.GraphEditor.GEResult GetUseCaseList(UInt32 deviceId, out IList<IUsecaseInfo> usecasesList)
        {
            obviro.mm.avt.GraphEditor.GEResult result = new obviro.mm.avt.GraphEditor.GEResult();
            bool ret = false;
            usecasesList = new List<IUsecaseInfo>();
            if (m_iCPH.cphWdspTuningHandle == null)
            {
                result.SetResult(obviro.mm.avt.GraphEditor.GEResult.RESULT_TYPE.ERROR, obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.INVALID_HANDLE, "Invalid handle provided from codec plugin host!");
                return result;
            }

            string errorMesg;
            UseCaseSgtInfo usecaseSgtInfo;
            ret = GetUseCaseInfo(deviceId, out errorMesg, out usecaseSgtInfo);
            if (!ret)
            {
                result.SetResult(obviro.mm.avt.GraphEditor.GEResult.RESULT_TYPE.ERROR, obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.UNKNOWN, errorMesg);
                return result;
            }
            // The use case ids are dictionary keys, so each id appears once in the returned list.
            foreach (UInt32 usecaseId in usecaseSgtInfo.Data.Keys)
            {
                string usecaseName = "";
                m_iCPH.cphWdspTuningHandle.GetCodecIndexName(TABLE_INDEX.USECASE, usecaseId, out usecaseName);
                UsecaseInfo usecase = new UsecaseInfo(usecaseId, usecaseName);
                usecasesList.Add(usecase);
            }

            return result;
        }

        /// <summary>
        /// Builds the full graph of one use case on one device. For each subgraph in the use case
        /// property, it adds each module instance that has a port info payload, then the module
        /// connections stored for that subgraph. It then adds the connections of each subgraph pair
        /// listed in the device's combinations property, as flattened connections wrapped with
        /// their source and target subgraph ids.
        /// </summary>
        public obviro.mm.avt.GraphEditor.GEResult GetUseCaseGraphData(UInt32 deviceId, UInt32 usecaseId, out IUseCaseGraphData usecaseGraphData)
        {
            obviro.mm.avt.GraphEditor.GEResult result = new obviro.mm.avt.GraphEditor.GEResult();
            bool ret = false;
            usecaseGraphData = null;
            if (m_iCPH.cphWdspTuningHandle == null)
            {
                result.SetResult(obviro.mm.avt.GraphEditor.GEResult.RESULT_TYPE.ERROR, obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.INVALID_HANDLE, "Invalid handle provided from codec plugin host!");
                return result;
            }

            string errorMesg;
            UseCaseSgtInfo usecaseSgtInfo;
            ret = GetUseCaseInfo(deviceId, out errorMesg, out usecaseSgtInfo);
            if (!ret)
            { 
                result.SetResult(obviro.mm.avt.GraphEditor.GEResult.RESULT_TYPE.ERROR, obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.UNKNOWN, errorMesg);
                return result;
            }

            // A use case missing from this device's property is reported with INVALID_HANDLE and a
            // message naming the combination; usecaseGraphData stays null.
            if(!usecaseSgtInfo.Data.ContainsKey(usecaseId))
            {
                result.SetResult(obviro.mm.avt.GraphEditor.GEResult.RESULT_TYPE.ERROR, obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.INVALID_HANDLE, "Could not get usecase/device combination!");
                return result;
            }

            // Shape of one use case entry: subgraph id mapped to the list of (module id, instance
            // id) pairs placed in it.
            Dictionary<uint, List<KeyValuePair<uint,uint>>> subgraphsInUsecase = usecaseSgtInfo.Data[usecaseId];
            string usecaseName = "";
            m_iCPH.cphWdspTuningHandle.GetCodecIndexName(TABLE_INDEX.USECASE, usecaseId, out usecaseName);
            UseCaseGraphData tempUseCaseData = new UseCaseGraphData(new UsecaseInfo(usecaseId, usecaseName));
            foreach (UInt32 subgraphId in subgraphsInUsecase.Keys)
            {
                string subgraphName = "";
                m_iCPH.cphWdspTuningHandle.GetCodecIndexName(TABLE_INDEX.SUBGRAPH, subgraphId, out subgraphName);
                SubGraphData subgraphData = new SubGraphData(subgraphId, subgraphName);
                foreach(KeyValuePair<uint, uint> moduleInstanceIdPair in subgraphsInUsecase[subgraphId])
                {
                    uint moduleId = moduleInstanceIdPair.Key;
                    uint instanceId = moduleInstanceIdPair.Value;
                    string moduleName = "";
                    m_iCPH.cphWdspTuningHandle.GetCodecIndexName(TABLE_INDEX.MODULE, moduleId, out moduleName);
                    byte[] moduleDataInfo = null;
                    GetModuleInfoData(moduleId, instanceId, out moduleDataInfo);
                    // A module instance with no port info payload is left out of the subgraph.
                    // Only a payload that is present but not 6 bytes long stops the whole call
                    // with INVALID_PAYLOAD.
                    if (moduleDataInfo != null)
                    {
                        UInt16 metaData;
                        List<IPort> inputPorts;
                        List<IPort> outputPorts;
                        ret = ParseModulePortInfo(moduleDataInfo, out metaData, out inputPorts, out outputPorts);
                        if (!ret)
                        {
                            result.SetResult(obviro.mm.avt.GraphEditor.GEResult.RESULT_TYPE.ERROR, obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.INVALID_PAYLOAD, "Invalid module info provided from codec plugin host for module: " + moduleId);
                            return result;
                        }
                        // The instance id is stored as 32 bits in the property but narrowed to 16
                        // bits here, matching the 2-byte instance ids used in the connection
                        // payloads.
                        ModuleData tempModuleData = new ModuleData(moduleId, (UInt16)instanceId, moduleName, metaData, inputPorts, outputPorts);
                        subgraphData.AddModuleData(tempModuleData);
                    }
                }
                List<ModuleConnectionInfo> moduleConnectionInfoList;
                // Connections are read per device, use case and subgraph. A missing table entry
                // gives an empty list, so the subgraph is still added without connections.
                GetModuleConnections(deviceId, usecaseId, subgraphId, out moduleConnectionInfoList);
                foreach(ModuleConnectionInfo moduleConnectionInfo in moduleConnectionInfoList)
                {
                    subgraphData.AddModuleConnection(moduleConnectionInfo);
                }
                
                tempUseCaseData.AddSubGraphData(subgraphData);
            }

            //Get subgraph connections
            DeviceSgtCombinationsInfo devSgtCombinationsInfo;
            // A device without the combinations property leaves devSgtCombinationsInfo null. The
            // use case is then returned without subgraph connections rather than with an error.
            GetDeviceSgtCombinationsInfo(deviceId, out errorMesg, out devSgtCombinationsInfo);
            if (devSgtCombinationsInfo != null && devSgtCombinationsInfo.Data.ContainsKey(usecaseId))
            {
                List<KeyValuePair<uint, uint>> subgraphCombinations = devSgtCombinationsInfo.Data[usecaseId];
                foreach (KeyValuePair<uint, uint> subgraphPair in subgraphCombinations)
                {
                    uint srcSubgraphId = subgraphPair.Key;
                    uint tgtSubgraphId = subgraphPair.Value;
                    List<ModuleConnectionInfo> subgraphConnectionList;
                    // result is replaced here, so on success the returned result is the one from
                    // the last subgraph pair that was read.
                    result = GetSubgraphConnections(deviceId, usecaseId, srcSubgraphId, tgtSubgraphId, out subgraphConnectionList);
                    if (result.Code != obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.SUCCESS)
                    {
                        result.SetResult(obviro.mm.avt.GraphEditor.GEResult.RESULT_TYPE.ERROR, obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.INVALID_PAYLOAD, "Unable to get subgraphs for device: " + deviceId + " usecase: " + usecaseId);
                        return result;
                    }
                    foreach (ModuleConnectionInfo connection in subgraphConnectionList)
                    {
                        // The flattened connection carries the module, instance and port on each
                        // side; the subgraph ids come from the combination pair, not from the
                        // payload.
                        SubGraphConnectionInfo subgraphConnection = new SubGraphConnectionInfo(srcSubgraphId, connection.ModuleId, connection.InstanceId, connection.PortId,
                            tgtSubgraphId, connection.RemoteModuleId, connection.RemoteInstanceId, connection.RemotePortId);
                        tempUseCaseData.AddSubGraphConnectionData(subgraphConnection);
                    }
                }
            }
            usecaseGraphData = tempUseCaseData;
            return result;
        }

        /// <summary>
        /// Reads and decodes the connection payload stored for one ordered pair of subgraphs. Order
        /// matters: (1,2) and (2,1) address different entries. A missing payload gives an empty
        /// list and success; a payload that fails to decode gives INVALID_PAYLOAD.
        /// </summary>
        private obviro.mm.avt.GraphEditor.GEResult GetSubgraphConnections(uint deviceId, uint usecaseId,
    uint subGraphSrc, uint subGraphTgt,
    out List<ModuleConnectionInfo> moduleConnectionInfoList)
        {
            moduleConnectionInfoList = new List<ModuleConnectionInfo>();
            obviro.mm.avt.GraphEditor.GEResult result = new obviro.mm.avt.GraphEditor.GEResult();

            Dictionary<TABLE_INDEX, uint> indicesMap = new Dictionary<TABLE_INDEX, uint>();
            indicesMap.Add(TABLE_INDEX.DEVICE, deviceId);
            indicesMap.Add(TABLE_INDEX.USECASE, usecaseId);
            indicesMap.Add(TABLE_INDEX.SUBGRAPH_SRC, subGraphSrc);
            indicesMap.Add(TABLE_INDEX.SUBGRAPH_DEST, subGraphTgt);
            indicesMap.Add(TABLE_INDEX.MODULE, MODULE_FRAMEWORK);
            // Instance 0 here equals INSTANCE_FRAMEWORK. With MODULE_FRAMEWORK and
            // PARAM_FRAMEWORK_CONNECTION it forms the fixed part of the key shared with
            // SetSubgraphConnections.
            indicesMap.Add(TABLE_INDEX.INSTANCE, 0);
            indicesMap.Add(TABLE_INDEX.PARAM, PARAM_FRAMEWORK_CONNECTION);
            Indices indices = new Indices(indicesMap);
            byte[] payload = null;
            m_iCPH.cphWdspTuningHandle.GetCalData(WDSP_SUBGRAPH_CONN_TBL_ID, indices, out payload);
            if (payload != null)
            {
                bool ret = ParseModuleConnectionInfo(payload, out moduleConnectionInfoList);
                if (!ret)
                {
                    result.SetResult(obviro.mm.avt.GraphEditor.GEResult.RESULT_TYPE.ERROR, obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.INVALID_PAYLOAD, "Invalid connection payload provided from codec plugin host");
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Serializes the whole list and overwrites the payload stored for the subgraph pair,
        /// creating the entry if it is absent. Callers pass the complete list, not a change set. An
        /// empty list serializes to an empty payload, which is passed to SetCalData like any other.
        /// </summary>
        private obviro.mm.avt.GraphEditor.GEResult SetSubgraphConnections(uint deviceId, uint usecaseId,
    uint subGraphSrc, uint subGraphTgt,
    List<ModuleConnectionInfo> moduleConnectionInfoList)
        {
            obviro.mm.avt.GraphEditor.GEResult result = new obviro.mm.avt.GraphEditor.GEResult();

            Dictionary<TABLE_INDEX, uint> indicesMap = new Dictionary<TABLE_INDEX, uint>();
            indicesMap.Add(TABLE_INDEX.DEVICE, deviceId);
            indicesMap.Add(TABLE_INDEX.USECASE, usecaseId);
            indicesMap.Add(TABLE_INDEX.SUBGRAPH_SRC, subGraphSrc);
            indicesMap.Add(TABLE_INDEX.SUBGRAPH_DEST, subGraphTgt);
            indicesMap.Add(TABLE_INDEX.MODULE, MODULE_FRAMEWORK);
            indicesMap.Add(TABLE_INDEX.INSTANCE, 0);
            indicesMap.Add(TABLE_INDEX.PARAM, PARAM_FRAMEWORK_CONNECTION);
            Indices indices = new Indices(indicesMap);
            byte[] payload = null;
            bool ret = CreateModuleConnectionInfo(moduleConnectionInfoList, out payload);
            if(!ret)
            {
                result.SetResult(obviro.mm.avt.GraphEditor.GEResult.RESULT_TYPE.ERROR, obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.INVALID_PAYLOAD, "Unable to parse module connection info!");
                return result;
            }
            // The indices must match those of GetSubgraphConnections exactly, or a later read will
            // not find this payload.
            m_iCPH.cphWdspTuningHandle.SetCalData(WDSP_SUBGRAPH_CONN_TBL_ID, indices, payload, true);
            return result;
        }


        /// <summary>
        /// Reads and decodes the connection list of one subgraph. It is the read half of the
        /// read-modify-write cycle used by the add, delete and instance id change paths, which pass
        /// the edited list to SetModuleConnections.
        /// </summary>
        private obviro.mm.avt.GraphEditor.GEResult GetModuleConnections(uint deviceId, uint usecaseId, uint subGraphId, out List<ModuleConnectionInfo> moduleConnectionInfoList)
        {
            byte[] moduleConnectionInfo = null;
            obviro.mm.avt.GraphEditor.GEResult result = new obviro.mm.avt.GraphEditor.GEResult();
            moduleConnectionInfoList = new List<ModuleConnectionInfo>();
            Dictionary<TABLE_INDEX, uint> indices = new Dictionary<TABLE_INDEX, uint>();
            indices.Add(TABLE_INDEX.DEVICE, deviceId);
            indices.Add(TABLE_INDEX.USECASE, usecaseId);
            indices.Add(TABLE_INDEX.SUBGRAPH, subGraphId);
            indices.Add(TABLE_INDEX.MODULE, MODULE_FRAMEWORK);
            indices.Add(TABLE_INDEX.INSTANCE, 0);
            indices.Add(TABLE_INDEX.PARAM, PARAM_FRAMEWORK_CONNECTION);
            Indices calIndices = new Indices(indices);
            m_iCPH.cphWdspTuningHandle.GetCalData(WDSP_MODULE_CONN_TBL_ID, calIndices, out moduleConnectionInfo);
            if (moduleConnectionInfo != null)
            {
                bool ret = ParseModuleConnectionInfo(moduleConnectionInfo, out moduleConnectionInfoList);
                if (!ret)
                {
                    result.SetResult(obviro.mm.avt.GraphEditor.GEResult.RESULT_TYPE.ERROR, obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.INVALID_PAYLOAD, "Invalid connection payload provided from codec plugin host");
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Overwrites the stored connection list of one subgraph with the serialized full list,
        /// creating the table entry when needed. The indices mirror GetModuleConnections, so the
        /// next read sees this payload.
        /// </summary>
        private obviro.mm.avt.GraphEditor.GEResult SetModuleConnections(uint deviceId, uint usecaseId, uint subGraphId, List<obviro.mm.avt.UtilityLib.GraphDefinitionNS.ModuleConnectionInfo> moduleConnectionInfoList)
        {
            byte[] connections = null;
            obviro.mm.avt.GraphEditor.GEResult result = new obviro.mm.avt.GraphEditor.GEResult();
            Dictionary<TABLE_INDEX, uint> indices = new Dictionary<TABLE_INDEX, uint>();
            indices.Add(TABLE_INDEX.DEVICE, deviceId);
            indices.Add(TABLE_INDEX.USECASE, usecaseId);
            indices.Add(TABLE_INDEX.SUBGRAPH, subGraphId);
            indices.Add(TABLE_INDEX.MODULE, MODULE_FRAMEWORK);
            indices.Add(TABLE_INDEX.INSTANCE, 0);
            indices.Add(TABLE_INDEX.PARAM, PARAM_FRAMEWORK_CONNECTION);
            Indices calIndices = new Indices(indices);
            CreateModuleConnectionInfo(moduleConnectionInfoList, out connections);
            m_iCPH.cphWdspTuningHandle.SetCalData(WDSP_MODULE_CONN_TBL_ID, calIndices, connections, true);
            return result;
        }

        /// <summary>
        /// Fetches a device's use case property and checks its runtime type. Callers edit Data on
        /// the returned object and pass it back to SetCodecDeviceProperties to store the change. On
        /// failure errorMesg is set and usecaseSgtInfo is null.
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
            PropertyData usecasePropertyData;
            bool ret = m_iCPH.cphWdspTuningHandle.GetCodecDeviceProperties(deviceId, USECASE_SGT_INFO_PID, out usecasePropertyData);
            if (!ret || (usecasePropertyData == null))
            {
                errorMesg = "Error getting usecase property for device ID: " + deviceId;
                return false;
            }
            // The property comes back as the base PropertyData type. Any other subclass is
            // rejected instead of cast, so this method never throws an invalid cast.
            if (!(usecasePropertyData is UseCaseSgtInfo))
            {
                errorMesg = "Error: wrong type returned for usecase property for device ID" + deviceId;
                return false;
            }
            usecaseSgtInfo = (UseCaseSgtInfo)usecasePropertyData;
            return true;
        }

        /// <summary>
        /// Same pattern for the subgraph combinations property. Most callers treat a false result
        /// as "no subgraph connections" by testing the out value for null; AddSubgraphConnection
        /// creates the property instead.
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
            PropertyData devSgtCombinationPropertyData;
            bool ret = m_iCPH.cphWdspTuningHandle.GetCodecDeviceProperties(deviceId, DEVICE_SGT_COMBINATIONS_INFO, out devSgtCombinationPropertyData);
            if (!ret || (devSgtCombinationPropertyData == null))
            {
                errorMesg = "Error getting device sgt combinations property for device ID: " + deviceId;
                return false;
            }
            if (!(devSgtCombinationPropertyData is DeviceSgtCombinationsInfo))
            {
                errorMesg = "Error: wrong type returned for sgt combinations property for device ID" + deviceId;
                return false;
            }
            devSgtCombinationsInfo = (DeviceSgtCombinationsInfo)devSgtCombinationPropertyData;
            return true;
        }

        /// <summary>
        /// Converts the handle's list of supported blocks into module info objects that carry real
        /// port ids and names. AddModuleData uses the port counts from this list to build the port
        /// info payload of a new instance.
        /// </summary>
        public obviro.mm.avt.GraphEditor.GEResult GetSupportedModuleList(out IList<IModuleInfo> moduleInfo)
        {
            List<ModuleInfo> tempModuleInfo = new List<ModuleInfo>();
            obviro.mm.avt.GraphEditor.GEResult result = new obviro.mm.avt.GraphEditor.GEResult();
            List<WDSPBlockInfo> wdspBlockInfoList;
            m_iCPH.cphWdspTuningHandle.GetSupportedModulesList(out wdspBlockInfoList);
            foreach (WDSPBlockInfo wdspModuleInfo in wdspBlockInfoList)
            {
                List<Port> inputPorts = new List<Port>();
                List<Port> outputPorts = new List<Port>();

                foreach (KeyValuePair<ushort, string> keyVal in wdspModuleInfo.InputPorts)
                {
                    inputPorts.Add(new Port(keyVal.Key, keyVal.Value));
                }
                foreach (KeyValuePair<ushort, string> keyVal in wdspModuleInfo.OutputPorts)
                {
                    outputPorts.Add(new Port(keyVal.Key, keyVal.Value));
                }
                tempModuleInfo.Add(new ModuleInfo(wdspModuleInfo.Id, wdspModuleInfo.Name, inputPorts, outputPorts));
            }
            // Cast copies the references into a list typed by the interface, because a
            // List<ModuleInfo> is not assignable to IList<IModuleInfo>.
            moduleInfo = new List<IModuleInfo>(tempModuleInfo.Cast<IModuleInfo>());
            return result;
        }

        /// <summary>
        /// Searches every device's use case property for a (module id, instance id) pair and
        /// returns the device, use case and subgraph names of each place it appears. A pair placed
        /// in two subgraphs yields two entries. If any device's property cannot be read, the call
        /// stops with INVALID_HANDLE, and the list keeps only the matches found so far.
        /// </summary>
        public obviro.mm.avt.GraphEditor.GEResult GetDeviceCombinationsForMid(uint moduleId, uint instanceId, out List<IDeviceUsecaseSgtInfo> deviceUsecaseSgtList)
        {
            obviro.mm.avt.GraphEditor.GEResult result = new obviro.mm.avt.GraphEditor.GEResult();
            deviceUsecaseSgtList = new List<IDeviceUsecaseSgtInfo>();
            List<uint> devicesList;
            // The device list comes from the handle, and every listed device must have a readable
            // use case property for the search to complete.
            bool ret = m_iCPH.cphWdspTuningHandle.GetWdspDevicesList(out devicesList);
            foreach (uint deviceId in devicesList)
            {
                string errorMesg;
                UseCaseSgtInfo usecaseSgtInfo;
                ret = GetUseCaseInfo(deviceId, out errorMesg, out usecaseSgtInfo);
                if (!ret)
                {
                    result.SetResult(obviro.mm.avt.GraphEditor.GEResult.RESULT_TYPE.ERROR, obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.INVALID_HANDLE, "Unable to get usecase info for device: " + deviceId);
                    return result;
                }
                foreach (uint usecaseId in usecaseSgtInfo.Data.Keys)
                {
                    Dictionary<uint, List<KeyValuePair<uint, uint>>> subgraphsInUsecase = usecaseSgtInfo.Data[usecaseId];
                    foreach (uint subgraphId in subgraphsInUsecase.Keys)
                    {
                        // Each subgraph's list is scanned to the end, so a pair listed twice in
                        // one subgraph gives two entries here; IsModuleSingleInstance stops at the
                        // first match instead.
                        foreach (KeyValuePair<uint, uint> moduleInstanceIdPair in usecaseSgtInfo.Data[usecaseId][subgraphId])
                        {
                            if (moduleInstanceIdPair.Key == moduleId && moduleInstanceIdPair.Value == instanceId)
                            {
                                string deviceName = "";
                                string usecaseName = "";
                                string subgraphName = "";
                                m_iCPH.cphWdspTuningHandle.GetCodecIndexName(TABLE_INDEX.DEVICE, deviceId, out deviceName);
                                m_iCPH.cphWdspTuningHandle.GetCodecIndexName(TABLE_INDEX.USECASE, usecaseId, out usecaseName);
                                m_iCPH.cphWdspTuningHandle.GetCodecIndexName(TABLE_INDEX.SUBGRAPH, subgraphId, out subgraphName);
                                deviceUsecaseSgtList.Add(new GEPH_DeviceUsecaseSgtInfo(deviceName, usecaseName, subgraphName));
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the instance ids allocated for a module in the global property. A module with no
        /// entry returns an empty list and success.
        /// </summary>
        public obviro.mm.avt.GraphEditor.GEResult GetInstanceIdsInUse(uint moduleId, out List<uint> instanceIdList)
        {
            instanceIdList = new List<uint>();
            obviro.mm.avt.GraphEditor.GEResult result = new obviro.mm.avt.GraphEditor.GEResult();
            if (m_iCPH.cphWdspTuningHandle == null)
            {
                result.SetResult(obviro.mm.avt.GraphEditor.GEResult.RESULT_TYPE.ERROR, obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.INVALID_HANDLE, "Invalid handle provided from codec plugin host!");
                return result;
            }
            PropertyData modInsCombData;
            bool ret = m_iCPH.cphWdspTuningHandle.GetCodecGlobalProperty(MODULE_INSTANCE_COMNINATIONS_INFO_PID, out modInsCombData);
            if (!ret || (modInsCombData == null))
            {
                result.SetResult(obviro.mm.avt.GraphEditor.GEResult.RESULT_TYPE.ERROR, obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.UNKNOWN, "Error getting module instance combinations property");
                return result;
            }
            if (!(modInsCombData is ModuleInstanceCombinationsInfo))
            {
                result.SetResult(obviro.mm.avt.GraphEditor.GEResult.RESULT_TYPE.ERROR, obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.UNKNOWN, "Wrong type returned for module combinations property");
                return result;
            }
            ModuleInstanceCombinationsInfo modInsCombInfo = (ModuleInstanceCombinationsInfo)modInsCombData;
            if (modInsCombInfo.Data.ContainsKey(moduleId))
            {
                List<uint> tempInstanceList = modInsCombInfo.Data[moduleId];
                // new List copies the ids, so the caller can change its list without touching the
                // property object.
                instanceIdList = new List<uint>(tempInstanceList);
            }

            return result;
        }

        //Changing the ModuleId will change the order in which dependcies are saved. Cannot change destModuleId in a connection 
        //via the usecase definition. Need to make changes via the module connection definition property. Take this into account
        //when changing dependencies
        internal void OnGraphModified(obviro.mm.avt.GraphEditor.Interfaces.BaseGraphModifiedEventArgs e)
        {
            // Each branch casts the event to its concrete type and writes the outcome flag and
            // error message back into the event object, where the raiser reads them after the
            // call.
            if (e is obviro.mm.avt.GraphEditor.Interfaces.ModuleAddedEventArgs)
            {
                obviro.mm.avt.GraphEditor.Interfaces.ModuleAddedEventArgs moduleAdded = (obviro.mm.avt.GraphEditor.Interfaces.ModuleAddedEventArgs)e;
                // For an added module, the instance id and metadata are outputs. This host picks
                // the next free instance id and metadata 0, and the editor learns them from the
                // event.
                moduleAdded.IsAdded = AddModuleData(moduleAdded.DeviceId, moduleAdded.UsecaseId, moduleAdded.SubGraphId, moduleAdded.ModuleId, out moduleAdded.ErrorMessage, out moduleAdded.InstanceId, out moduleAdded.MetaData);
            }
            else if (e is obviro.mm.avt.GraphEditor.Interfaces.ModuleDeletedEventArgs)
            {
                obviro.mm.avt.GraphEditor.Interfaces.ModuleDeletedEventArgs moduleDeleted = (obviro.mm.avt.GraphEditor.Interfaces.ModuleDeletedEventArgs)e;
                moduleDeleted.IsDeleted = DeleteModuleData(moduleDeleted.DeviceId, moduleDeleted.UsecaseId, moduleDeleted.SubGraphId, moduleDeleted.ModuleId, moduleDeleted.InstanceId, out moduleDeleted.ErrorMessage);
            }
            else if (e is obviro.mm.avt.GraphEditor.Interfaces.ModuleConnectionAddedEventArgs)
            {
                obviro.mm.avt.GraphEditor.Interfaces.ModuleConnectionAddedEventArgs connectionAdded = (obviro.mm.avt.GraphEditor.Interfaces.ModuleConnectionAddedEventArgs)e;
                // Connection events carry the device, use case and subgraph, so the edit touches
                // only that subgraph's stored connection list.
                connectionAdded.IsAdded = AddModuleConnection(connectionAdded.DeviceId, connectionAdded.UsecaseId, connectionAdded.SubGraphId, connectionAdded.Connection, out connectionAdded.ErrorMessage);
            }
            else if (e is obviro.mm.avt.GraphEditor.Interfaces.ModuleConnectionDeletedEventArgs)
            {
                obviro.mm.avt.GraphEditor.Interfaces.ModuleConnectionDeletedEventArgs connectionDeleted = (obviro.mm.avt.GraphEditor.Interfaces.ModuleConnectionDeletedEventArgs)e;
                connectionDeleted.IsDeleted = DeleteModuleConnection(connectionDeleted.DeviceId, connectionDeleted.UsecaseId, connectionDeleted.SubGraphId, connectionDeleted.Connection, out connectionDeleted.ErrorMessage);
            }
            else if (e is obviro.mm.avt.GraphEditor.Interfaces.SubGraphConnectionAddedEventArgs)
            {
                obviro.mm.avt.GraphEditor.Interfaces.SubGraphConnectionAddedEventArgs subgraphConnectionAdded = (obviro.mm.avt.GraphEditor.Interfaces.SubGraphConnectionAddedEventArgs)e;
                // Subgraph connection events carry no subgraph id of their own; the source and
                // target subgraphs come from the connection object.
                subgraphConnectionAdded.IsAdded = AddSubgraphConnection(subgraphConnectionAdded.DeviceId, subgraphConnectionAdded.UsecaseId, subgraphConnectionAdded.Connection, out subgraphConnectionAdded.ErrorMessage);
            }
            else if (e is obviro.mm.avt.GraphEditor.Interfaces.SubGraphConnectionDeletedEventArgs)
            {
                obviro.mm.avt.GraphEditor.Interfaces.SubGraphConnectionDeletedEventArgs subgraphConnectionDeleted = (obviro.mm.avt.GraphEditor.Interfaces.SubGraphConnectionDeletedEventArgs)e;
                subgraphConnectionDeleted.IsDeleted = DeleteSubgraphConnection(subgraphConnectionDeleted.DeviceId, subgraphConnectionDeleted.UsecaseId, subgraphConnectionDeleted.Connection, out subgraphConnectionDeleted.ErrorMessage);
            }
            else if (e is obviro.mm.avt.GraphEditor.Interfaces.InstanceIdModifiedEventArgs)
            {
                obviro.mm.avt.GraphEditor.Interfaces.InstanceIdModifiedEventArgs instanceIdModified = (obviro.mm.avt.GraphEditor.Interfaces.InstanceIdModifiedEventArgs)e;
                // An instance id change is scoped to one device, use case and subgraph. Whether
                // the cal data moves or is copied depends on whether the old pair is used anywhere
                // else.
                instanceIdModified.IsModified = ModifyInstanceId(instanceIdModified.DeviceId, instanceIdModified.UsecaseId, instanceIdModified.SubGraphId, instanceIdModified.ModuleId, instanceIdModified.OldInstanceId, instanceIdModified.NewInstanceId, out instanceIdModified.ErrorMessage);
            }
            else if (e is obviro.mm.avt.GraphEditor.Interfaces.MetaDataModifiedEventArgs)
            {
                obviro.mm.avt.GraphEditor.Interfaces.MetaDataModifiedEventArgs metadataModified = (obviro.mm.avt.GraphEditor.Interfaces.MetaDataModifiedEventArgs)e;
                // A metadata change has no device or use case scope, because the port info payload
                // is keyed by module and instance only; the change applies everywhere the pair is
                // used.
                metadataModified.IsModified = ModifyMetaData(metadataModified.ModuleId, metadataModified.InstanceId, metadataModified.MetaData, out metadataModified.ErrorMessage);
            }
            else
            {
                // Only the message is set for an unrecognized event type; no outcome flag is
                // touched.
                e.ErrorMessage = "Unknown type!";
            }
            return;
        }

        //Run only when metadata is between values 0-1
        internal bool ModifyMetaData(uint moduleId, UInt16 instanceId, UInt16 metaData, out string errorMesg)
        {
            errorMesg = "";
            // Only 0 and 1 are accepted; a value of 2 or more returns false before any read.
            if (metaData > 1)
            {
                errorMesg = "Value " + metaData + " is out of bounds. Please input value within range (0-1)";
                return false;
            }
            // The current port info is read so the port counts are kept and only the metadata
            // field changes. Example: a payload with metadata 0, 3 inputs and 1 output and a
            // request for 1 is rewritten as metadata 1, 3 inputs, 1 output. If the instance has no
            // port info payload, nothing is written and the call still returns true.
            byte[] moduleInfoData = null;
            GetModuleInfoData(moduleId, instanceId, out moduleInfoData);
            if (moduleInfoData != null)
            {
                UInt16 tempMetaData;
                List<IPort> inputPorts;
                List<IPort> outputPorts;
                bool ret = ParseModulePortInfo(moduleInfoData, out tempMetaData, out inputPorts, out outputPorts);
                if (!ret)
                {
                    errorMesg = "Invalid module info provided from codec plugin host for module: " + moduleId;
                    return false;
                }
                byte[] payload;
                CreateModulePortInfo(metaData, (ushort)inputPorts.Count, (ushort)outputPorts.Count, out payload);
                SetModuleInfoData(moduleId, instanceId, payload, true);
            }
            return true;
        }

        //Need to do the following when modifying an instance id of a module:
        //a. Get usecasesgtinfo for the device
        //b. Modify the instance id of the module for that usecase
        //c. Modify module connections and subgraph connections(if any) of the module at the usecase
        //d. Modify the cal data for that module - get the current data, delete the old module-instance combo, add data for the new module-instance combo
        private bool ModifyInstanceId(UInt32 deviceId, UInt32 usecaseId, UInt32 subgraphId, UInt32 moduleId, UInt16 oldInstanceId, UInt16 newInstanceId, out string errorMesg)
        {
            errorMesg = "";
            // Filled by the single-instance check that follows. That check must run before the use
            // case property is edited, because once the old pair is replaced the count would no
            // longer include this subgraph.
            bool isSingleInstance;
            //1. Check if this is the only instance of the module in the system. 
            //This is important because cal data must be repopulated if this is the only instance
            IsModuleSingleInstance(moduleId, oldInstanceId, out isSingleInstance);
            
            UseCaseSgtInfo usecaseInfo;
            bool ret = GetUseCaseInfo(deviceId, out errorMesg, out usecaseInfo);
            //2. Get the usecase info of the device for the usecase and subgraph combo
            if(!ret)
            {
                errorMesg = "Error getting usecase info for device: " + deviceId;
                return ret;
            }
            // The use case and subgraph must both exist on this device; these checks stop the
            // edits below from indexing a missing key.
            if(!usecaseInfo.Data.ContainsKey(usecaseId))
            {
                errorMesg = "Device does not contain usecase definition!";
                return false;
            }
            if (!usecaseInfo.Data[usecaseId].ContainsKey(subgraphId))
            {
                errorMesg = "Device does not contain subgraph definition!";
                return false;
            }
            //3. Modify the usecase info combinations. Check to see if the combo already exists
            //If it does, return false
            try
            {
                usecaseInfo.Data[usecaseId][subgraphId].Remove(new KeyValuePair<uint, uint>(moduleId, oldInstanceId));
            }
            catch
            {
                errorMesg = "Could not find existing MID-IID combination!";
                return false;
            }
            // The duplicate check runs after the old pair is taken out of the in-memory list, so
            // renaming an instance to its own id passes. The list is written back only after this
            // check succeeds.
            if (usecaseInfo.Data[usecaseId][subgraphId].Contains(new KeyValuePair<uint,uint>(moduleId, newInstanceId)))
            {
                errorMesg = "Module instance combination already exists!";
                return false;
            }
            // The new pair is appended at the end of the subgraph's list, not put at the old
            // pair's position.
            usecaseInfo.Data[usecaseId][subgraphId].Add(new KeyValuePair<uint,uint>(moduleId, newInstanceId));

            //Set the combination
            ret = m_iCPH.cphWdspTuningHandle.SetCodecDeviceProperties(deviceId, USECASE_SGT_INFO_PID, usecaseInfo);
            // The use case property is stored before connections and cal data are moved. A failure
            // in a later step returns false while the property already shows the new id.
            if(!ret)
            {
                errorMesg = "Unable to set usecase definition info!";
                return ret;
            }

            //Now set the module instance combination
            bool isNewInstanceId;
            // isNewInstanceId is true only when the new id was not yet registered for the module.
            // In that case the cal data is copied to it below; otherwise the existing data under
            // the new id is kept. If the module has no entry in the property, one is created and
            // isNewInstanceId is true.
            SetNewInstanceId(moduleId, newInstanceId, ref errorMesg, out isNewInstanceId);

            //Get the module connection info and modify it, commit it
            //Get module connections pass oldInstance id, find it, delete it, create new connection and send it down
            List<ModuleConnectionInfo> moduleConnectionInfoList;
            // Connections are rewritten by copying the list and replacing the old instance id on
            // whichever end of a connection it appears. Example: with module 5 moving from
            // instance 0 to 2, a connection 5/0 -> 7/1 becomes 5/2 -> 7/1, and 7/1 -> 5/0 becomes
            // 7/1 -> 5/2. All other entries are copied unchanged.
            obviro.mm.avt.GraphEditor.GEResult result = GetModuleConnections(deviceId, usecaseId, subgraphId, out moduleConnectionInfoList);
            if(result.Code != obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.SUCCESS)
            {
                errorMesg = "Unable to get module connection list!";
                return false;
            }
            List<ModuleConnectionInfo> modulesConnections = new List<ModuleConnectionInfo>();
            bool modified = false;
            foreach(ModuleConnectionInfo moduleConnectionInfo in moduleConnectionInfoList)
            {
                if (moduleConnectionInfo.ModuleId == moduleId && moduleConnectionInfo.InstanceId == oldInstanceId )
                {
                    ModuleConnectionInfo tempModuleConInfo = new ModuleConnectionInfo(moduleId,newInstanceId,
                        moduleConnectionInfo.PortId, moduleConnectionInfo.RemoteModuleId, moduleConnectionInfo.RemoteInstanceId, moduleConnectionInfo.RemotePortId);
                    modulesConnections.Add(tempModuleConInfo);
                    modified = true;
                }
                else if (moduleConnectionInfo.RemoteModuleId == moduleId && moduleConnectionInfo.RemoteInstanceId == oldInstanceId)
                {
                    ModuleConnectionInfo tempModuleConInfo = new ModuleConnectionInfo(moduleConnectionInfo.ModuleId,moduleConnectionInfo.InstanceId,
                        moduleConnectionInfo.PortId, moduleId, newInstanceId, moduleConnectionInfo.RemotePortId);
                    modulesConnections.Add(tempModuleConInfo);
                    modified = true;
                }
                else
                {
                    modulesConnections.Add(moduleConnectionInfo);
                }
            }
            // The list is written back only when at least one entry changed, so a module without
            // connections causes no write.
            if(modified)
            {
                result = SetModuleConnections(deviceId, usecaseId, subgraphId, modulesConnections);
                if (result.Code != obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.SUCCESS)
                {
                    errorMesg = "Unable to set module connection list!";
                    return false;
                }
            }

            //Get subgraph connections and modify them if the module lies in the subgraph
            DeviceSgtCombinationsInfo devSgtConInfo;
            GetDeviceSgtCombinationsInfo(deviceId, out errorMesg, out devSgtConInfo);
            // A device without the combinations property skips the subgraph connection step. Only
            // pairs where this subgraph is the source or the target are read.
            if(devSgtConInfo != null)
            {
                if (devSgtConInfo.Data.ContainsKey(usecaseId))
                {
                    List<KeyValuePair<uint, uint>> subgraphCombinations = devSgtConInfo.Data[usecaseId];
                    foreach (KeyValuePair<uint, uint> subgraphPair in subgraphCombinations)
                    {
                        //Device is associated with an active subgraph combo
                        if (subgraphPair.Key == subgraphId || subgraphPair.Value == subgraphId)
                        {
                            List<ModuleConnectionInfo> subgraphList = new List<ModuleConnectionInfo>();
                            modified = false;
                            List<ModuleConnectionInfo> tempSubgraphList;
                            // The same replacement as for module connections, applied to the
                            // stored list of each matching ordered pair. modified is reset per
                            // pair, so each pair is written only if its own list changed.
                            GetSubgraphConnections(deviceId, usecaseId, subgraphPair.Key, subgraphPair.Value, out tempSubgraphList);
                            foreach (ModuleConnectionInfo subgraphConnectionInfo in tempSubgraphList)
                            {
                                if (subgraphConnectionInfo.ModuleId == moduleId && subgraphConnectionInfo.InstanceId == oldInstanceId)
                                {
                                    ModuleConnectionInfo tempModuleConInfo = new ModuleConnectionInfo(moduleId, newInstanceId,
                                        subgraphConnectionInfo.PortId, subgraphConnectionInfo.RemoteModuleId, subgraphConnectionInfo.RemoteInstanceId, subgraphConnectionInfo.RemotePortId);
                                    subgraphList.Add(tempModuleConInfo);
                                    modified = true;
                                }
                                else if (subgraphConnectionInfo.RemoteModuleId == moduleId && subgraphConnectionInfo.RemoteInstanceId == oldInstanceId)
                                {
                                    ModuleConnectionInfo tempModuleConInfo = new ModuleConnectionInfo(subgraphConnectionInfo.ModuleId, subgraphConnectionInfo.InstanceId,
                                        subgraphConnectionInfo.PortId, moduleId, newInstanceId, subgraphConnectionInfo.RemotePortId);
                                    subgraphList.Add(tempModuleConInfo);
                                    modified = true;
                                }
                                else
                                {
                                    subgraphList.Add(subgraphConnectionInfo);
                                }
                            }
                            if(modified)
                            {
                                SetSubgraphConnections(deviceId, usecaseId, subgraphPair.Key, subgraphPair.Value, subgraphList);
                            }
                        }
                    }
                }
            }

            
            //Now we have two options: 
            //1. Delete the cal data for the module-instance combination and save them under the new instance id
            //2. Delete the cal data and define new cal data
            //We will take option 1 at this point
            Dictionary<uint, byte[]> moduleData;
            // The calibration payloads and the port info are read under the old id before anything
            // is deleted, because the copy below writes these same bytes under the new id.
            obviro.mm.avt.GraphEditor.GEResult calResult = GetData(moduleId, oldInstanceId, out moduleData);
            if (calResult.Code != obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.SUCCESS)
            {
                errorMesg = "Unable to get data for module: " + moduleId;
                return false;
            }
            //Get the module port info for the module as well
            byte[] modulePortInfo;
            GetModuleInfoData(moduleId, oldInstanceId, out modulePortInfo);

            //Only if this is the last MID-IID combo for the module, delete the module cal data because if not, 
            //this data will be duplicated
            if (isSingleInstance && oldInstanceId != newInstanceId)
            {
                // Data is removed from the old id only when no other subgraph uses the old pair;
                // otherwise the old id keeps its data for those users. Equal old and new ids skip
                // this deletion.
                foreach (uint paramId in moduleData.Keys)
                {
                    result = DeleteData(moduleId, oldInstanceId, paramId);
                    if (result.Code != obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.SUCCESS)
                    {
                        errorMesg = result.Description;
                        return false;
                    }
                }
                DeleteModuleInfoData(moduleId, oldInstanceId);
                // Releasing the old id from the global property lets GetNextInstanceId hand it out
                // again.
                ret = DeleteInstanceId(moduleId, oldInstanceId, ref errorMesg);
                if (!ret)
                {
                    return ret;
                }
                
            }
            //Add the data back under the new instance id
            if (isNewInstanceId)
            {
                // The params read from the old id are written with createIfNotExists set, so
                // entries missing under the new id are created.
                calResult = SetData(moduleId, newInstanceId, moduleData, true);
                if (calResult.Code != obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.SUCCESS)
                {
                    errorMesg = "Unable to set data for module: " + moduleId;
                    return false;
                }
                // A null modulePortInfo is skipped by SetModuleInfoData, so an instance that had
                // no port info under the old id still has none under the new one.
                SetModuleInfoData(moduleId, newInstanceId, modulePortInfo, true);
            }
            return true;
        }

        /// <summary>
        /// Removes one connection between two subgraphs by a read-modify-write of the pair's stored
        /// list. The request is converted to the flattened ModuleConnectionInfo form and matched
        /// with its == operator. When the removal empties the list, the ordered subgraph pair is
        /// also dropped from the device's combinations property, so GetUseCaseGraphData stops
        /// reading it.
        /// </summary>
        private bool DeleteSubgraphConnection(uint deviceId, uint usecaseId, ISubGraphConnectionInfo subgraphConnectionInfo, out string errorMesg)
        {
            bool ret = true;
            errorMesg = "";
            List<ModuleConnectionInfo> subGraphConnectionList;
            ModuleConnectionInfo tempSubgraphCon = new ModuleConnectionInfo(subgraphConnectionInfo);
            GetSubgraphConnections(deviceId, usecaseId, subgraphConnectionInfo.SubGraphId, subgraphConnectionInfo.RemoteSubGraphId, out subGraphConnectionList);
            ModuleConnectionInfo moduleConnectionInfo = subGraphConnectionList.Find(x => x == tempSubgraphCon);
            if (moduleConnectionInfo == null)
            {
                errorMesg = "Error: Subgraph connection does not exist!";
                return false;
            }
            subGraphConnectionList.Remove(moduleConnectionInfo);
            // The shortened list is written even when it is empty, so the pair's stored payload
            // becomes empty before the combinations entry is removed.
            SetSubgraphConnections(deviceId, usecaseId, subgraphConnectionInfo.SubGraphId, subgraphConnectionInfo.RemoteSubGraphId, subGraphConnectionList);

            //If this was the last subgraph connection, delete the device sgt combinations
            if (subGraphConnectionList.Count == 0)
            {
                DeviceSgtCombinationsInfo tempDevSgtCombination;
                ret = GetDeviceSgtCombinationsInfo(deviceId, out errorMesg, out tempDevSgtCombination);
                if (tempDevSgtCombination == null)
                {
                    errorMesg = "Unable to get device subgraph combinations property!";
                    return false;
                }
                // Removal matches the exact ordered pair (source, target); a pair stored in the
                // other order is left in place.
                tempDevSgtCombination.Data[usecaseId].Remove(new KeyValuePair<uint, uint>(subgraphConnectionInfo.SubGraphId, subgraphConnectionInfo.RemoteSubGraphId));
                ret = m_iCPH.cphWdspTuningHandle.SetCodecDeviceProperties(deviceId, DEVICE_SGT_COMBINATIONS_INFO, tempDevSgtCombination);
                if (!ret)
                {
                    errorMesg = "Unable to set device subgraph combinations property!";
                    return ret;
                }
            }
            return ret;
        }

        /// <summary>
        /// Adds one connection between two subgraphs, then makes sure the ordered subgraph pair is
        /// listed in the device's combinations property, because GetUseCaseGraphData reads
        /// connection payloads only for listed pairs. An identical connection already stored makes
        /// the call return false before any write.
        /// </summary>
        private bool AddSubgraphConnection(UInt32 deviceId, UInt32 usecaseId, ISubGraphConnectionInfo subgraphConnectionInfo, out string errorMesg)
        {
            bool ret = true;
            errorMesg = "";
            List<ModuleConnectionInfo> subGraphConnectionList;
            ModuleConnectionInfo tempSubgraphCon = new ModuleConnectionInfo(subgraphConnectionInfo);
            GetSubgraphConnections(deviceId, usecaseId, subgraphConnectionInfo.SubGraphId, subgraphConnectionInfo.RemoteSubGraphId, out subGraphConnectionList);
            ModuleConnectionInfo moduleConnectionInfo = subGraphConnectionList.Find(x => x == tempSubgraphCon);
            if (moduleConnectionInfo != null)
            {
                errorMesg = "Error: Subgraph connection exists already!";
                return false;
            }
            subGraphConnectionList.Add(new ModuleConnectionInfo(subgraphConnectionInfo));
            // The connection payload is written before the combinations property is updated.
            SetSubgraphConnections(deviceId, usecaseId, subgraphConnectionInfo.SubGraphId, subgraphConnectionInfo.RemoteSubGraphId, subGraphConnectionList);

            DeviceSgtCombinationsInfo tempDevSgtCombination;
            ret = GetDeviceSgtCombinationsInfo(deviceId, out errorMesg, out tempDevSgtCombination);
            bool createIfNotExists = false;
            // A combinations property that cannot be read is treated as absent. A fresh one is
            // built here and later stored with AddCodecDeviceProperties instead of
            // SetCodecDeviceProperties.
            if (tempDevSgtCombination == null)
            {
                tempDevSgtCombination = new DeviceSgtCombinationsInfo(new Dictionary<uint, List<KeyValuePair<uint, uint>>>());
                createIfNotExists = true;
            }
            if (!tempDevSgtCombination.Data.ContainsKey(usecaseId))
            {
                tempDevSgtCombination.Data.Add(usecaseId, new List<KeyValuePair<uint, uint>>());
            }
            List<KeyValuePair<uint, uint>> deviceSgtCombinations = tempDevSgtCombination.Data[usecaseId];
            bool subgraphCombinationExists = false;
            // The pair is listed only once per use case. Example: connecting subgraph 1 to 2 twice
            // stores both connections in the (1,2) payload, but (1,2) appears once and the second
            // call makes no property write.
            foreach (KeyValuePair<uint, uint> subgraphCombo in deviceSgtCombinations)
            {
                if (subgraphCombo.Key == subgraphConnectionInfo.SubGraphId &&
                   subgraphCombo.Value == subgraphConnectionInfo.RemoteSubGraphId)
                {
                    subgraphCombinationExists = true;
                    break;
                }
            }
            if (!subgraphCombinationExists)
            {
                tempDevSgtCombination.Data[usecaseId].Add(new KeyValuePair<uint, uint>(subgraphConnectionInfo.SubGraphId, subgraphConnectionInfo.RemoteSubGraphId));
                if (createIfNotExists)
                {
                    ret = m_iCPH.cphWdspTuningHandle.AddCodecDeviceProperties(deviceId, DEVICE_SGT_COMBINATIONS_INFO, tempDevSgtCombination);
                }
                else
                {
                    ret = m_iCPH.cphWdspTuningHandle.SetCodecDeviceProperties(deviceId, DEVICE_SGT_COMBINATIONS_INFO, tempDevSgtCombination);
                }
                if (!ret)
                {
                    errorMesg = "Unable to update device sgt combinations property!";
                    return ret;
                }
            }
            return ret;
        }

        /// <summary>
        /// Removes one connection inside a subgraph. It reads the list, finds the entry equal to
        /// the request under the == operator, removes that first match and writes the rest back. A
        /// connection that is not stored returns false with no write.
        /// </summary>
        private bool DeleteModuleConnection(uint deviceId, uint usecaseId, uint subgraphId, IModuleConnectionInfo moduleConnectionInfo, out string errorMesg)
        {
            bool ret = true;
            errorMesg = "";
            List<ModuleConnectionInfo> moduleConnectionInfoList;
            GetModuleConnections(deviceId, usecaseId, subgraphId, out moduleConnectionInfoList);
            ModuleConnectionInfo tempModuleInfo = moduleConnectionInfoList.Find(x => x == moduleConnectionInfo);
            if (tempModuleInfo == null)
            {
                errorMesg = "Error: module connection does not exist for deviceID: " + deviceId;
                return false;
            }
            moduleConnectionInfoList.Remove(tempModuleInfo);
            SetModuleConnections(deviceId, usecaseId, subgraphId, moduleConnectionInfoList);
            return ret;
        }

        //Must add dependency in the proper order
        private bool AddModuleConnection(uint deviceId, uint usecaseId, uint subgraphId, IModuleConnectionInfo moduleConnectionInfo, out string errorMesg)
        {
            // The new entry is appended to the list, which CreateModuleConnectionInfo regroups by
            // source and target before writing, so the entry joins the block of its source
            // instance. An equal connection already stored returns false, and AddUsecaseData
            // treats that as a failure.
            bool ret = true;
            errorMesg = "";
            List<ModuleConnectionInfo> moduleConnectionInfoList;
            GetModuleConnections(deviceId, usecaseId, subgraphId, out moduleConnectionInfoList);
            ModuleConnectionInfo tempModuleInfo = moduleConnectionInfoList.Find(x => x == moduleConnectionInfo);
            if (tempModuleInfo != null)
            {
                errorMesg = "Error: module connection already exists for deviceID: " + deviceId;
                return false;
            }
            moduleConnectionInfoList.Add(new ModuleConnectionInfo(moduleConnectionInfo));
            SetModuleConnections(deviceId, usecaseId, subgraphId, moduleConnectionInfoList);            
            return ret;
        }

        /// <summary>
        /// Checks to see if the module instance is used only once across all
        /// devices, usecases and subgraphs
        /// </summary>
        /// <param name="moduleId">Module ID</param>
        /// <param name="instanceId">Instance ID</param>
        /// <param name="isSingleInstance">True if the module-instance combination is used only once</param>
        private void IsModuleSingleInstance(uint moduleId, uint instanceId, out bool isSingleInstance)
        {
            isSingleInstance = false;
            // Counts the subgraphs, across all devices and use cases, whose list holds the pair.
            // The inner loop breaks at the first match, so duplicates within one subgraph count
            // once. Example: the pair in subgraph 1 of one device and subgraph 4 of another gives
            // a count of 2 and the result false. No match at all also gives false.
            int mid_iidCounter = 0;
            if (m_iCPH.cphWdspTuningHandle == null)
            {
                isSingleInstance = false;
                return;
            }
            List<uint> devicesList;
            bool ret = m_iCPH.cphWdspTuningHandle.GetWdspDevicesList(out devicesList);
            foreach (uint deviceId in devicesList)
            {
                string errorMesg;
                UseCaseSgtInfo usecaseSgtInfo;
                ret = GetUseCaseInfo(deviceId, out errorMesg, out usecaseSgtInfo);
                // A device whose use case property cannot be read ends the check with false, which
                // callers take to mean the instance is shared, so its data is kept.
                if (!ret)
                {
                    isSingleInstance = false;
                    return;
                }
                foreach (uint usecaseId in usecaseSgtInfo.Data.Keys)
                {
                    Dictionary<uint, List<KeyValuePair<uint, uint>>> subgraphsInUsecase = usecaseSgtInfo.Data[usecaseId];
                    foreach (uint subgraphId in subgraphsInUsecase.Keys)
                    {
                        foreach (KeyValuePair<uint, uint> moduleInstanceIdPair in usecaseSgtInfo.Data[usecaseId][subgraphId])
                        {
                            if (moduleInstanceIdPair.Key == moduleId && moduleInstanceIdPair.Value == instanceId)
                            {
                                mid_iidCounter++;
                                break;
                            }
                        }
                        //If we're finding two instances of the mid-iid combo, we're done!
                        if (mid_iidCounter > 1)
                        {
                            isSingleInstance = false;
                            return;
                        }
                    }
                }
            }
            if (mid_iidCounter == 1) //We found only one instance of the MID-IID combination
            {
                isSingleInstance = true;
                return;
            }
            isSingleInstance = false;
        }

        /// <summary>
        /// Delete module data*. If this is the
        /// last device usecase associated with the module-instance combo, it 
        /// deletes everything. (like the usual delete all...)
        /// 
        /// Algorithm:
        /// a. Check if the module-instance combo exists. If not, return error
        /// b. Delete the module connections associated with the module-instance combo. Only for the device-usecase
        ///    combination. Also modify all subgraph connections assoc
        /// c. Modify usecase infos to delete module-instance combo for the device-usecase combination
        /// d. Delete cal data/module info data/module-instance combination if only device associated with it
        /// </summary>
        /// <param name="deviceId">Device ID</param>
        /// <param name="usecaseId">Usecase ID</param>
        /// <param name="subgraphId">Subgraph ID</param>
        /// <param name="moduleIdToDelete">Module Id</param>
        /// <param name="instanceIdToDelete">Instance Id</param>
        /// <param name="errorMesg">Error message</param>
        /// <returns></returns>
        internal bool DeleteModuleData(UInt32 deviceId, UInt32 usecaseId, UInt32 subgraphId, UInt32 moduleIdToDelete, UInt32 instanceIdToDelete, out string errorMesg)
        {
            bool ret = true;
            errorMesg = "";
            UseCaseSgtInfo usecaseTempInfo;
            ret = GetUseCaseInfo(deviceId, out errorMesg, out usecaseTempInfo);
            if (!ret)
            {
                errorMesg = "Unable to get usecase definitions!";
                return false;
            }
            if (!usecaseTempInfo.Data.ContainsKey(usecaseId))
            {
                errorMesg = "Unable to find usecase definition from list!";
                return false;
            }
            if (!usecaseTempInfo.Data[usecaseId].ContainsKey(subgraphId))
            {
                errorMesg = "Unable to find subgraph definition from list!";
                return false;
            }
            List<KeyValuePair<uint, uint>> usecaseComb = usecaseTempInfo.Data[usecaseId][subgraphId];
            bool found = false;
            // The pair must be in the given subgraph of this device before anything changes;
            // otherwise the call returns false with no writes.
            foreach (KeyValuePair<uint, uint> pair in usecaseComb)
            {
                if (pair.Key == moduleIdToDelete && pair.Value == instanceIdToDelete)
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                errorMesg = "Unable to find MID-IID combination in usecase definition!";
                return false;
            }

            //No check is made here or in GetModuleConnections to see if the module can be deleted or not. 
            //Module connection where the deleted module is the source is made. We need to also modify the 
            //other module too
            //Get module connection info
            List<ModuleConnectionInfo> modList;
            obviro.mm.avt.GraphEditor.GEResult result = GetModuleConnections(deviceId, usecaseId, subgraphId, out modList);
            if (result.Code != obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.SUCCESS)
            {
                errorMesg = "Unable to get module connection list!";
                return false;
            }
            List<ModuleConnectionInfo> tempModList = new List<ModuleConnectionInfo>();
            bool modified = false;
            // Every connection with the instance on either end is dropped, so no stored connection
            // is left pointing at the removed instance.
            foreach (ModuleConnectionInfo moduleInfo in modList)
            {
                if ((moduleInfo.ModuleId == moduleIdToDelete && moduleInfo.InstanceId == instanceIdToDelete) ||
                   (moduleInfo.RemoteModuleId == moduleIdToDelete && moduleInfo.RemoteInstanceId == instanceIdToDelete))
                {
                    modified = true;
                    continue;
                }
                tempModList.Add(moduleInfo);
            }
            // The list is written back only when at least one connection was dropped.
            if (modified)
            {
                result = SetModuleConnections(deviceId, usecaseId, subgraphId, tempModList);
                if (result.Code != obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.SUCCESS)
                {
                    errorMesg = "Unable to set module connection list!";
                    return false;
                }
            }

            //Get subgraph connections and modify them if the module lies in the subgraph
            DeviceSgtCombinationsInfo tempDevSgtCombination;
            GetDeviceSgtCombinationsInfo(deviceId, out errorMesg, out tempDevSgtCombination);
            if (tempDevSgtCombination != null)
            {
                if (tempDevSgtCombination.Data.ContainsKey(usecaseId))
                {
                    List<KeyValuePair<uint, uint>> subgraphCombinations = tempDevSgtCombination.Data[usecaseId];
                    foreach (KeyValuePair<uint, uint> subgraphPair in subgraphCombinations)
                    {
                        //Device is associated with an active subgraph combo
                        if (subgraphPair.Key == subgraphId || subgraphPair.Value == subgraphId)
                        {
                            List<ModuleConnectionInfo> subgraphList = new List<ModuleConnectionInfo>();
                            modified = false;
                            List<ModuleConnectionInfo> tempSubgraphList;
                            // Each ordered subgraph pair that touches this subgraph is filtered
                            // the same way. modified is reset per pair, so only changed pairs are
                            // written.
                            GetSubgraphConnections(deviceId, usecaseId, subgraphPair.Key, subgraphPair.Value, out tempSubgraphList);
                            foreach (ModuleConnectionInfo subgraphConnectionInfo in tempSubgraphList)
                            {
                                if ((subgraphConnectionInfo.ModuleId == moduleIdToDelete && subgraphConnectionInfo.InstanceId == instanceIdToDelete) ||
                                   (subgraphConnectionInfo.RemoteModuleId == moduleIdToDelete && subgraphConnectionInfo.RemoteInstanceId == instanceIdToDelete))
                                {
                                    modified = true;
                                    continue;
                                }
                                subgraphList.Add(subgraphConnectionInfo);
                            }
                            if (modified)
                            {
                                SetSubgraphConnections(deviceId, usecaseId, subgraphPair.Key, subgraphPair.Value, subgraphList);
                            }
                        }
                    }
                }
            }
            
            //The module being deleted was the only instance in the system
            bool isSingleInstance;
            // This check runs before the pair is removed from the use case property below, so a
            // pair used only here counts as 1 and is treated as the last use.
            IsModuleSingleInstance(moduleIdToDelete, instanceIdToDelete, out isSingleInstance);
            if (isSingleInstance)
            {
                //Delete the cal data. This has to be done before removing the params from the module framework
                //device params. The query for the secondaryIndicesList checks the module framework device 
                //table which may not exist because we are deleting device-usecase-subgraph from this device
                PrimaryIndices primaryIndicesList = new PrimaryIndices(new UInt32[] { moduleIdToDelete, instanceIdToDelete });
                List<SecondaryIndices> secondaryIndicesList;
                ret = m_iCPH.cphWdspTuningHandle.GetCodecSecondaryIndicesList(WDSP_MODULE_CAL_TBL_ID, primaryIndicesList, out secondaryIndicesList);
                if (!ret)
                {
                    errorMesg = "Unable to get secondary indices for module: " + moduleIdToDelete;
                    return ret;
                }
                foreach (SecondaryIndices secondaryIndices in secondaryIndicesList)
                {
                    uint paramId = secondaryIndices.IdxValueList[0]; //secondary indices has only one param id
                    Dictionary<TABLE_INDEX, uint> tempIndices = new Dictionary<TABLE_INDEX, uint>();
                    tempIndices.Add(TABLE_INDEX.MODULE, moduleIdToDelete);
                    tempIndices.Add(TABLE_INDEX.INSTANCE, instanceIdToDelete);
                    tempIndices.Add(TABLE_INDEX.PARAM, paramId);
                    Indices currentIndices = new Indices(tempIndices);
                    // Each param of the instance is deleted one by one, using the param ids listed
                    // under its module and instance primary indices.
                    m_iCPH.cphWdspTuningHandle.DeleteCalData(WDSP_MODULE_CAL_TBL_ID, currentIndices);
                }
                //Last instance id is removed, it's back to square ONE!
                PropertyData modInsCombData;
                ret = m_iCPH.cphWdspTuningHandle.GetCodecGlobalProperty(MODULE_INSTANCE_COMNINATIONS_INFO_PID, out modInsCombData);
                if (!ret || (modInsCombData == null))
                {
                    errorMesg = "Error getting module instance combinations property";
                    return false;
                }
                if (!(modInsCombData is ModuleInstanceCombinationsInfo))
                {
                    errorMesg = "Error: wrong type returned for module combinations property";
                    return false;
                }
                ModuleInstanceCombinationsInfo updatedModInsCombinationsInfo;
                updatedModInsCombinationsInfo = (ModuleInstanceCombinationsInfo)modInsCombData;
                // For a single-instance module, a missing entry or id in the global property stops
                // the call with false before the use case property is updated, so the pair stays
                // listed in the subgraph.
                if (!updatedModInsCombinationsInfo.Data.ContainsKey(moduleIdToDelete))
                {
                    errorMesg = "Error: No instance Ids found for module: " + moduleIdToDelete;
                    return false;
                }
                if (updatedModInsCombinationsInfo.Data[moduleIdToDelete].Contains(instanceIdToDelete))
                {
                    updatedModInsCombinationsInfo.Data[moduleIdToDelete].Remove(instanceIdToDelete);
                }
                else
                {
                    errorMesg = "Error: Instance Id not found for module: " + moduleIdToDelete;
                    return false;
                }
                ret = m_iCPH.cphWdspTuningHandle.SetCodecGlobalProperty(MODULE_INSTANCE_COMNINATIONS_INFO_PID, updatedModInsCombinationsInfo);
                if (!ret)
                {
                    errorMesg = "Error setting module instance combinations property";
                    return false;
                }
            }
            //Modify the usecase sgt info only. This changes according to devices
            usecaseTempInfo.Data[usecaseId][subgraphId].Remove(new KeyValuePair<uint, uint>(moduleIdToDelete, instanceIdToDelete));
            // The pair is removed from the subgraph's list and the property is written on every
            // path that reaches here, whether or not the instance was the last use.
            ret = m_iCPH.cphWdspTuningHandle.SetCodecDeviceProperties(deviceId, USECASE_SGT_INFO_PID, usecaseTempInfo);
            if (!ret)
            {
                errorMesg = "Unable to set subgraphs info!";
                return ret;
            }
            return ret;
        }
        /// <summary>
        /// Places a new instance of a module into a subgraph for the editor. GetNextInstanceId
        /// allocates the id first and already stores it in the global property. System default
        /// payloads are then written for every param, and a port info payload with metadata 0 is
        /// built from the supported module's port counts. Finally the pair is appended to the use
        /// case property. Example: with ids 0 and 1 taken, the new instance gets 2.
        /// </summary>
        private bool AddModuleData(UInt32 deviceId, UInt32 usecaseId, UInt32 subgraphId, UInt32 moduleId, out string errorMesg, out UInt16 instanceId, out UInt16 metaData)
        {
            bool ret = true;
            metaData = 0;
            instanceId = 0;
            errorMesg = "";
            UseCaseSgtInfo usecaseTempInfo;
            ret = GetUseCaseInfo(deviceId, out errorMesg, out usecaseTempInfo);
            if (!ret)
            {
                errorMesg = "Unable to get usecase definitions!";
                return false;
            }
            if (!usecaseTempInfo.Data.ContainsKey(usecaseId))
            {
                errorMesg = "Unable to find usecase definition from list!";
                return false;
            }
            if (!usecaseTempInfo.Data[usecaseId].ContainsKey(subgraphId))
            {
                errorMesg = "Unable to find subgraph definition from list!";
                return false;
            }
            List<KeyValuePair<uint, uint>> usecaseComb = usecaseTempInfo.Data[usecaseId][subgraphId];

            ret = GetNextInstanceId(moduleId, ref errorMesg, out instanceId);
            if (!ret)
            {
                errorMesg += "\r\nUnable to get next instance Id for module: " + moduleId;
                return ret;
            }
            //We need a new instance id here since we have to define a module
            Dictionary<uint, byte[]> defaultData;
            ret = m_iCPH.cphWdspTuningHandle.GetSystemDefaultData(moduleId, out defaultData);
            if (!ret)
            {
                errorMesg = "Unable to get system default data for module: " + moduleId;
                return ret;
            }
            foreach (uint paramId in defaultData.Keys)
            {
                Dictionary<TABLE_INDEX, uint> tempIndices = new Dictionary<TABLE_INDEX, uint>();
                tempIndices.Add(TABLE_INDEX.MODULE, moduleId);
                tempIndices.Add(TABLE_INDEX.INSTANCE, instanceId);
                tempIndices.Add(TABLE_INDEX.PARAM, paramId);
                Indices currentIndices = new Indices(tempIndices);
                // Each default payload is written with createIfNotExists set, so entries missing
                // for the new instance are created.
                m_iCPH.cphWdspTuningHandle.SetCalData(WDSP_MODULE_CAL_TBL_ID, currentIndices, defaultData[paramId], true);
            }
            byte[] portInfo;
            IList<IModuleInfo> moduleInfoList;
            GetSupportedModuleList(out moduleInfoList);
            if (moduleInfoList != null)
            {
                // If the module is not in the supported list, no port info is written for it, and
                // the instance is still added to the subgraph.
                foreach (IModuleInfo moduleInfo in moduleInfoList)
                {
                    if (moduleInfo.ModuleId == moduleId)
                    {
                        portInfo = null;
                        metaData = 0;
                        CreateModulePortInfo(metaData, (UInt16)moduleInfo.InputPorts.Count, (UInt16)moduleInfo.OutputPorts.Count, out portInfo);
                        SetModuleInfoData(moduleId, instanceId, portInfo, true);
                    }
                }
            }
            usecaseTempInfo.Data[usecaseId][subgraphId].Add(new KeyValuePair<uint, uint>(moduleId, instanceId));
            ret = m_iCPH.cphWdspTuningHandle.SetCodecDeviceProperties(deviceId, USECASE_SGT_INFO_PID, usecaseTempInfo);
            if (!ret)
            {
                errorMesg = "Unable to set subgraphs info!";
                return ret;
            }
            return ret;

        }

        /// <summary>
        /// Places a module instance with a caller-chosen id and metadata, as the bulk use case
        /// imports do. Payloads come from payloadMapping for this module and instance when present,
        /// otherwise from the system defaults. Params that already have cal data are skipped, so an
        /// instance shared with another use case keeps its current values. After the use case
        /// property is written, the id is registered in the global property.
        /// </summary>
        private bool AddModuleData(UInt32 deviceId, UInt32 usecaseId, UInt32 subgraphId, UInt32 moduleId, UInt16 instanceId, UInt16 metaData, Dictionary<uint, Dictionary<UInt16, Dictionary<uint, byte[]>>> payloadMapping, out string errorMesg)
        {
            bool ret = true;
            errorMesg = "";
            UseCaseSgtInfo usecaseTempInfo;
            ret = GetUseCaseInfo(deviceId, out errorMesg, out usecaseTempInfo);
            if (!ret)
            {
                errorMesg = "Unable to get usecase definitions!";
                return false;
            }
            if (!usecaseTempInfo.Data.ContainsKey(usecaseId))
            {
                errorMesg = "Unable to find usecase definition from list!";
                return false;
            }
            if (!usecaseTempInfo.Data[usecaseId].ContainsKey(subgraphId))
            {
                errorMesg = "Unable to find subgraph definition from list!";
                return false;
            }
            List<KeyValuePair<uint, uint>> usecaseComb = usecaseTempInfo.Data[usecaseId][subgraphId];

            Dictionary<uint, byte[]> defaultData;
            // Both levels must match. Example: a mapping that holds instances 0 and 1 of a module,
            // with a request for instance 2, falls back to the system defaults.
            if (payloadMapping.ContainsKey(moduleId) && payloadMapping[moduleId].ContainsKey(instanceId))
            {
                defaultData = payloadMapping[moduleId][instanceId];
            }
            else
            {
                ret = m_iCPH.cphWdspTuningHandle.GetSystemDefaultData(moduleId, out defaultData);
                if (!ret)
                {
                    errorMesg = "Unable to get system default data for module: " + moduleId;
                    return ret;
                }
            }

            foreach (uint paramId in defaultData.Keys)
            {
                Dictionary<TABLE_INDEX, uint> tempIndices = new Dictionary<TABLE_INDEX, uint>()
                {
                    { TABLE_INDEX.MODULE, moduleId },
                    { TABLE_INDEX.INSTANCE, instanceId },
                    { TABLE_INDEX.PARAM, paramId }
                };
                Indices currentIndices = new Indices(tempIndices);
                byte[] tempData = null;
                // A successful read means this param is already stored for the instance, so the
                // write is skipped and the existing value stays.
                if (m_iCPH.cphWdspTuningHandle.GetCalData(WDSP_MODULE_CAL_TBL_ID, currentIndices, out tempData))
                    continue;
                m_iCPH.cphWdspTuningHandle.SetCalData(WDSP_MODULE_CAL_TBL_ID, currentIndices, defaultData[paramId], true);
            }
            byte[] portInfo;
            IList<IModuleInfo> moduleInfoList;
            GetSupportedModuleList(out moduleInfoList);
            if (moduleInfoList != null)
            {
                foreach (IModuleInfo moduleInfo in moduleInfoList)
                {
                    if (moduleInfo.ModuleId == moduleId)
                    {
                        portInfo = null;
                        // Unlike the other overload, this one keeps the caller's metadata in the
                        // port info payload.
                        CreateModulePortInfo(metaData, (UInt16)moduleInfo.InputPorts.Count, (UInt16)moduleInfo.OutputPorts.Count, out portInfo);
                        SetModuleInfoData(moduleId, instanceId, portInfo, true);
                    }
                }
            }
            usecaseTempInfo.Data[usecaseId][subgraphId].Add(new KeyValuePair<uint, uint>(moduleId, instanceId));
            ret = m_iCPH.cphWdspTuningHandle.SetCodecDeviceProperties(deviceId, USECASE_SGT_INFO_PID, usecaseTempInfo);
            if (!ret)
            {
                errorMesg = "Unable to set subgraphs info!";
                return ret;
            }
            // The instance id is registered after the use case property is written. A module with
            // no entry in the global property gets a new entry.
            if (!SetNewInstanceId(moduleId, instanceId, ref errorMesg, out bool isNewInstanceId))
            {
                errorMesg = "Unable to add new instance to module for the property " + "MODULE_INSTANCE_COMNINATIONS_INFO_PID";
                return false;
            }

            return ret;
        }

        /// <summary>
        /// This method gets the port count for each port for a module-IID combination
        /// </summary>
        /// <param name="moduleId">Module Id</param>
        /// <param name="instanceId">Instance Id</param>
        /// <param name="moduleDataPayload">Payload for module-iid port counts</param>
        private void GetModuleInfoData(UInt32 moduleId, UInt32 instanceId, out byte[] moduleDataPayload)
        {
            // The key is module, instance and the fixed PARAM_FRAMEWORK_MODULE_LIST param.
            // SetModuleInfoData and DeleteModuleInfoData build the same key, so the three methods
            // address one entry. The payload has the 6-byte form that ParseModulePortInfo expects.
            Dictionary<TABLE_INDEX, uint> indicesMap = new Dictionary<TABLE_INDEX, uint>();
            indicesMap.Add(TABLE_INDEX.MODULE, moduleId);
            indicesMap.Add(TABLE_INDEX.INSTANCE, instanceId);
            indicesMap.Add(TABLE_INDEX.PARAM, PARAM_FRAMEWORK_MODULE_LIST);
            Indices calIndices = new Indices(indicesMap);
            // Callers test the out payload for null to detect a missing entry.
            bool ret = m_iCPH.cphWdspTuningHandle.GetCalData(WDSP_MOD_INFO_DATA_TBL_ID, calIndices, out moduleDataPayload);
        }
        /// <summary>
        /// Writes the port info payload of one instance. createIfNotExists defaults to false, so
        /// each caller in this class that may be adding a fresh entry passes true.
        /// </summary>
        private void SetModuleInfoData(UInt32 moduleId, UInt32 instanceId, byte[] moduleDataPayload, bool createIfNotExists = false)
        {
            Dictionary<TABLE_INDEX, uint> indicesMap = new Dictionary<TABLE_INDEX, uint>();
            indicesMap.Add(TABLE_INDEX.MODULE, moduleId);
            indicesMap.Add(TABLE_INDEX.INSTANCE, instanceId);
            indicesMap.Add(TABLE_INDEX.PARAM, PARAM_FRAMEWORK_MODULE_LIST);
            Indices calIndices = new Indices(indicesMap);
            // A null payload is skipped. This lets ModifyInstanceId pass on a port info that was
            // absent under the old id without writing anything.
            if (moduleDataPayload != null)
            {
                bool ret = m_iCPH.cphWdspTuningHandle.SetCalData(WDSP_MOD_INFO_DATA_TBL_ID, calIndices, moduleDataPayload, createIfNotExists);
            }
        }

        /// <summary>
        /// Removes the port info entry of one instance. ModifyInstanceId calls it only when it
        /// releases the old instance id.
        /// </summary>
        private void DeleteModuleInfoData(UInt32 moduleId, UInt32 instanceId)
        {
            Dictionary<TABLE_INDEX, uint> indicesMap = new Dictionary<TABLE_INDEX, uint>();
            indicesMap.Add(TABLE_INDEX.MODULE, moduleId);
            indicesMap.Add(TABLE_INDEX.INSTANCE, instanceId);
            indicesMap.Add(TABLE_INDEX.PARAM, PARAM_FRAMEWORK_MODULE_LIST);
            Indices calIndices = new Indices(indicesMap);
            bool ret = m_iCPH.cphWdspTuningHandle.DeleteCalData(WDSP_MOD_INFO_DATA_TBL_ID, calIndices);
        }
        /// <summary>
        /// Gets the calibration view for the module and ui persist data(if available)
        /// </summary>
        /// <param name="calibrationMode">Calibration mode</param>
        /// <param name="moduleId">Module Id</param>
        /// <param name="instaceId">Instance Id</param>
        /// <param name="calibrationView">After this method returns, contains the calibration view for the module and ui persist data(if available).</param>
        /// <returns>The result of get calibration operation.</returns>
        public FPResult GetCalibrationView(obviro.mm.avt.FeaturePluginHost.CALIBRATION_MODE calibrationMode, uint moduleId, uint instaceId, out ICalViewControl calibrationView)
        {
            Dictionary<uint, byte[]> PID_DataMap;
            // All stored params of the instance are read first, and the view is requested only
            // when every payload was read.
            bool isSuccess = GetData(moduleId, instaceId, out PID_DataMap).Code == obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.SUCCESS ? true : false;
            if (isSuccess)
            {
                obviro.mm.avt.FeaturePlugin.IModuleData moduleData = new obviro.mm.avt.BaseFeaturePluginNS.Utility.ModuleData(PID_DataMap);
                Dictionary<obviro.mm.avt.FeaturePluginHost.CALTABLE_INDEX, uint> Indices = new Dictionary<obviro.mm.avt.FeaturePluginHost.CALTABLE_INDEX, uint>();
                // The view receives the table id along with the module and instance, so it can
                // address the same entries GetData read.
                Indices.Add(obviro.mm.avt.FeaturePluginHost.CALTABLE_INDEX.TABLE_INDEX, WDSP_MODULE_CAL_TBL_ID);
                Indices.Add(obviro.mm.avt.FeaturePluginHost.CALTABLE_INDEX.MODULE, moduleId);
                Indices.Add(obviro.mm.avt.FeaturePluginHost.CALTABLE_INDEX.INSTANCE, instaceId);

                return m_iCPH.cphWdspTuningHandle.GetCalibrationView(calibrationMode, Indices, moduleData, out calibrationView);
            }
            else
            {
                calibrationView = null;
                _logger.Log(LogMsgTypes.Critical, LOG_HEADER, "Unable to Get the Data for Module Id = " + moduleId + " Instance Id =" + instaceId);
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Unable to Get the Data for Module Id = " + moduleId + " Instance Id =" + instaceId);
            }

        }

        /// <summary>
        /// Gets all the params for a given module
        /// </summary>
        /// <param name="moduleId">Module Id</param>
        /// <param name="instanceId">Instance Id</param>
        /// <param name="PID_DataMap">Parameter Id to payload mapping</param>
        /// <returns>The result of the operation</returns>
        public obviro.mm.avt.GraphEditor.GEResult GetData(UInt32 moduleId, UInt32 instanceId, out Dictionary<uint, byte[]> PID_DataMap)
        {
            PrimaryIndices primaryIndices = new PrimaryIndices(new UInt32[] { moduleId, instanceId });
            PID_DataMap = new Dictionary<uint, byte[]>();
            List<SecondaryIndices> secondaryIndicesList;
            // The secondary indices listed under the module and instance primary indices give the
            // param ids stored for that instance. Each entry holds one param id at position 0.
            bool flag = m_iCPH.cphWdspTuningHandle.GetCodecSecondaryIndicesList(WDSP_MODULE_CAL_TBL_ID, primaryIndices, out secondaryIndicesList);

            if (flag)
            {
                foreach (var secondaryIndices in secondaryIndicesList)
                {
                    var ParamId = secondaryIndices.IdxValueList[0];
                    Dictionary<obviro.mm.avt.CodecPlugin.TABLE_INDEX, uint> indicesMap = new Dictionary<obviro.mm.avt.CodecPlugin.TABLE_INDEX, uint>()
                    {
                        { TABLE_INDEX.MODULE, moduleId },
                        { TABLE_INDEX.INSTANCE, instanceId },
                        { TABLE_INDEX.PARAM, ParamId }
                    };
                    Indices Indices1 = new Indices(indicesMap);
                    byte[] dataPayload;
                    // A payload that cannot be read stops the call with an UNKNOWN error; the map
                    // then holds only the params read before it.
                    if (m_iCPH.cphWdspTuningHandle.GetCalData(WDSP_MODULE_CAL_TBL_ID, Indices1, out dataPayload))
                    {
                        PID_DataMap.Add(ParamId, dataPayload);
                    }
                    else
                    {
                        _logger.Log(LogMsgTypes.Critical, LOG_HEADER, "Unable to get Payload for Interface Id = " + ParamId);
                        return new obviro.mm.avt.GraphEditor.GEResult(obviro.mm.avt.GraphEditor.GEResult.RESULT_TYPE.ERROR, obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.UNKNOWN, "Unable to get Payload for Interface Id = " + ParamId);
                    }
                }
                // An instance with no listed params returns an empty map and success.
                return new obviro.mm.avt.GraphEditor.GEResult();
            }
            else
            {
                _logger.Log(LogMsgTypes.Critical, LOG_HEADER, "Unable to Query the Secondary Indices Information for Table Id = " + WDSP_MODULE_CAL_TBL_ID + " Module Id = " + moduleId + " Instance Id = " + instanceId);
                return new obviro.mm.avt.GraphEditor.GEResult(obviro.mm.avt.GraphEditor.GEResult.RESULT_TYPE.ERROR, obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.UNKNOWN, "Unable to Get Secondary Indices Information");
            }
        }

        /// <summary>
        /// This method sets all the params for a given module
        /// </summary>
        /// <param name="moduleId">Module Id</param>
        /// <param name="instanceId">Instance Id</param>
        /// <param name="PID_DataMap">Parameter Id to payload mapping</param>
        /// <param name="createIfNotExists">If true, a new table (and associated index enties) will be created if the table does not exist</param>
        /// <returns>The result of the operation</returns>
        public obviro.mm.avt.GraphEditor.GEResult SetData(UInt32 moduleId, UInt32 instanceId, Dictionary<uint, byte[]> PID_DataMap, bool createIfNotExists = false)
        {
            // Writes params in the map's order and stops at the first failed write. Params written
            // before the failure stay written, since nothing is rolled back.
            foreach (var ParamId in PID_DataMap.Keys)
            {
                byte[] writeDataArray = PID_DataMap[ParamId];
                Dictionary<obviro.mm.avt.CodecPlugin.TABLE_INDEX, uint> indicesMap = new Dictionary<obviro.mm.avt.CodecPlugin.TABLE_INDEX, uint>()
                {
                    { TABLE_INDEX.MODULE, moduleId },
                    { TABLE_INDEX.INSTANCE, instanceId },
                    { TABLE_INDEX.PARAM, ParamId }
                };
                Indices Indices1 = new Indices(indicesMap);
                if (!m_iCPH.cphWdspTuningHandle.SetCalData(WDSP_MODULE_CAL_TBL_ID, Indices1, writeDataArray, createIfNotExists))
                {
                    _logger.Log(LogMsgTypes.Critical, LOG_HEADER, "Unable to set the Payload for Interface Id = " + ParamId);
                    return new obviro.mm.avt.GraphEditor.GEResult(obviro.mm.avt.GraphEditor.GEResult.RESULT_TYPE.ERROR, obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.UNKNOWN, "Unable to set the Payload for Interface Id = " + ParamId);
                }

            }
            return new obviro.mm.avt.GraphEditor.GEResult();
        }
        /// <summary>
        /// Sets the calibration UI persist data
        /// </summary>
        /// <param name="moduleId">Module Id</param>
        /// <param name="instanceId">Instance Id</param>
        /// <param name="calViewUiPersistDataBytes">UI data to be set</param>
        /// <returns>The result of set operation</returns>
        public obviro.mm.avt.GraphEditor.GEResult SetCalViewUIPersistData(UInt32 moduleId, UInt32 instanceId, byte[] calViewUiPersistDataBytes)
        {
            // UI persist data is keyed by module and instance only, with no param id, so one blob
            // covers the whole instance.
            Dictionary<obviro.mm.avt.CodecPlugin.TABLE_INDEX, uint> indicesMap = new Dictionary<obviro.mm.avt.CodecPlugin.TABLE_INDEX, uint>()
            {
                { TABLE_INDEX.MODULE, moduleId },
                { TABLE_INDEX.INSTANCE, instanceId }
            };
            Indices Indices1 = new Indices(indicesMap);
            if (!m_iCPH.cphWdspTuningHandle.SetCalViewUIPersistData(WDSP_MODULE_CAL_TBL_ID, Indices1, calViewUiPersistDataBytes))
            {
                _logger.Log(LogMsgTypes.Critical, LOG_HEADER, "Unable to set the UI data for Module Id = " + moduleId);
                return new obviro.mm.avt.GraphEditor.GEResult(obviro.mm.avt.GraphEditor.GEResult.RESULT_TYPE.ERROR, obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.UNKNOWN, "Unable to set the UI data for Module Id = " + moduleId);
            }
            return new obviro.mm.avt.GraphEditor.GEResult();
        }

        /// <summary>
        /// Deletes one param payload of an instance. ModifyInstanceId calls it for each param read
        /// by GetData when it releases an old id.
        /// </summary>
        private obviro.mm.avt.GraphEditor.GEResult DeleteData(uint moduleId, uint instanceId, uint paramId)
        {
            obviro.mm.avt.GraphEditor.GEResult result = new obviro.mm.avt.GraphEditor.GEResult();
            Dictionary<TABLE_INDEX, uint> indicesMap = new Dictionary<TABLE_INDEX, uint>()
            {
                {TABLE_INDEX.MODULE, moduleId},
                {TABLE_INDEX.INSTANCE, instanceId},
                {TABLE_INDEX.PARAM, paramId}
            };
            Indices indices = new Indices(indicesMap);
            if (!m_iCPH.cphWdspTuningHandle.DeleteCalData(WDSP_MODULE_CAL_TBL_ID, indices))
            {
                result.SetResult(obviro.mm.avt.GraphEditor.GEResult.RESULT_TYPE.ERROR, obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.UNKNOWN, "Error deleting cal data!");
            }
            return result;
        }

        /// <summary>
        /// Picks the lowest instance id not yet allocated for the module and stores it in the
        /// global property before returning. Example: allocated ids 0, 1 and 3 give 2, and the list
        /// becomes 0, 1, 3, 2. A module with no entry gets id 0 and a new list holding just 0.
        /// </summary>
        private bool GetNextInstanceId(UInt32 moduleId, ref string errMesg, out UInt16 instanceId)
        {
            instanceId = 0;

            PropertyData modInsCombData;
            bool ret = m_iCPH.cphWdspTuningHandle.GetCodecGlobalProperty(MODULE_INSTANCE_COMNINATIONS_INFO_PID, out modInsCombData);
            if (!ret || (modInsCombData == null))
            {
                errMesg = "Error getting module instance combinations property";
                return false;
            }
            if (!(modInsCombData is ModuleInstanceCombinationsInfo))
            {
                errMesg = "Error: wrong type returned for module combinations property";
                return false;
            }
            ModuleInstanceCombinationsInfo updatedModInsCombinationsInfo;
            updatedModInsCombinationsInfo = (ModuleInstanceCombinationsInfo)modInsCombData;
            if (!updatedModInsCombinationsInfo.Data.ContainsKey(moduleId))
            {
                instanceId = 0;
                updatedModInsCombinationsInfo.Data.Add(moduleId, new List<uint> { instanceId });
            }
            else
            {
                List<uint> instanceIdList = updatedModInsCombinationsInfo.Data[moduleId];
                // The scan covers 0 to 65534. If all of them are taken, the loop ends without a
                // match, instanceId stays 0, nothing is added, and the property is still written
                // back.
                for (UInt16 i = 0; i < UInt16.MaxValue; i++)
                {
                    if (!instanceIdList.Contains(i))
                    {
                        instanceId = i;
                        updatedModInsCombinationsInfo.Data[moduleId].Add(instanceId);
                        break;
                    }
                }
            }
            ret = m_iCPH.cphWdspTuningHandle.SetCodecGlobalProperty(MODULE_INSTANCE_COMNINATIONS_INFO_PID, updatedModInsCombinationsInfo);
            if (!ret)
            {
                errMesg = "Error setting module instance combinations property";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Registers a given instance id for a module, creating its entry if absent. isNewInstanceId
        /// tells the caller whether it was newly added, so callers copy data only for a fresh id.
        /// An id already present returns true with no write.
        /// </summary>
        private bool SetNewInstanceId(UInt32 moduleId, UInt16 instanceId, ref string errMesg, out bool isNewInstanceId)
        {
            // Cleared first so that every early return reports false for it.
            isNewInstanceId = false;
            PropertyData modInsCombData;
            bool ret = m_iCPH.cphWdspTuningHandle.GetCodecGlobalProperty(MODULE_INSTANCE_COMNINATIONS_INFO_PID, out modInsCombData);
            if (!ret || (modInsCombData == null))
            {
                errMesg = "Error getting module instance combinations property";
                return false;
            }
            if (!(modInsCombData is ModuleInstanceCombinationsInfo))
            {
                errMesg = "Error: wrong type returned for module combinations property";
                return false;
            }
            ModuleInstanceCombinationsInfo updatedModInsCombinationsInfo;
            updatedModInsCombinationsInfo = (ModuleInstanceCombinationsInfo)modInsCombData;
            if (!updatedModInsCombinationsInfo.Data.ContainsKey(moduleId))
            {
                updatedModInsCombinationsInfo.Data.Add(moduleId, new List<uint>());
            }
            List<uint> instanceIdList = updatedModInsCombinationsInfo.Data[moduleId];
            if (!instanceIdList.Contains(instanceId))
            {
                updatedModInsCombinationsInfo.Data[moduleId].Add(instanceId);
                isNewInstanceId = true;
            }
            if (isNewInstanceId)
            {
                ret = m_iCPH.cphWdspTuningHandle.SetCodecGlobalProperty(MODULE_INSTANCE_COMNINATIONS_INFO_PID, updatedModInsCombinationsInfo);
                if (!ret)
                {
                    errMesg = "Error setting module instance combinations property";
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Removes one id from the module's list in the global property. A missing module entry or
        /// id returns false with errMesg set and no write. The module entry itself stays even when
        /// its list becomes empty.
        /// </summary>
        private bool DeleteInstanceId(UInt32 moduleId, UInt16 instanceId, ref string errMesg)
        {
            PropertyData modInsCombData;
            bool ret = m_iCPH.cphWdspTuningHandle.GetCodecGlobalProperty(MODULE_INSTANCE_COMNINATIONS_INFO_PID, out modInsCombData);
            if (!ret || (modInsCombData == null))
            {
                errMesg = "Error getting module instance combinations property";
                return false;
            }
            if (!(modInsCombData is ModuleInstanceCombinationsInfo))
            {
                errMesg = "Error: wrong type returned for module combinations property";
                return false;
            }
            ModuleInstanceCombinationsInfo updatedModInsCombinationsInfo;
            updatedModInsCombinationsInfo = (ModuleInstanceCombinationsInfo)modInsCombData;
            if (!updatedModInsCombinationsInfo.Data.ContainsKey(moduleId))
            {
                errMesg = "Unable to get module instance combination!";
                return false;
            }
            List<uint> instanceIdList = updatedModInsCombinationsInfo.Data[moduleId];
            if (!instanceIdList.Contains(instanceId))
            {
                errMesg = "Instance Id does not exist!";
                return false;
            }
            // List.Remove takes out only the first occurrence of the id.
            updatedModInsCombinationsInfo.Data[moduleId].Remove(instanceId);
            ret = m_iCPH.cphWdspTuningHandle.SetCodecGlobalProperty(MODULE_INSTANCE_COMNINATIONS_INFO_PID, updatedModInsCombinationsInfo);
            if (!ret)
            {
                errMesg = "Error setting module instance combinations property";
                return false;
            }
            return true;
        }

        //NOTE: This is not a complete overwrite usecase data. This will overwrite whatever is there
        //and add on to the rest of the data
        public obviro.mm.avt.GraphEditor.GEResult AddUsecaseData(UInt32 deviceId,
                                                                IUseCaseGraphData usecase,
                                                                Dictionary<UInt32, Dictionary<UInt16, Dictionary<uint, byte[]>>> payloadMapping)
        {
            // Steps run in a fixed order: each subgraph's modules before its module connections,
            // and all subgraphs before the subgraph connections. The first failure returns
            // INVALID_PAYLOAD, and writes made before it stay.
            obviro.mm.avt.GraphEditor.GEResult result = new obviro.mm.avt.GraphEditor.GEResult();
            string errorMesg = "";
            foreach(ISubGraphData subgraph in usecase.SubGraphsList)
            {
                foreach(IModuleData moduleData in subgraph.ModuleList)
                {
                    //Add data to usecase definition, add the necessary data to the module-instance combo)
                    if(!AddModuleData(deviceId,
                                    usecase.UsecaseInfo.UsecaseId,
                                    subgraph.SubGraphId,
                                    moduleData.ModuleId,
                                    moduleData.InstanceId,
                                    moduleData.MetaData,
                                    payloadMapping,
                                    out errorMesg))
                    {
                        result.SetResult(obviro.mm.avt.GraphEditor.GEResult.RESULT_TYPE.ERROR, 
                                        obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.INVALID_PAYLOAD, 
                                        "Uable to add module:" + moduleData.ModuleId
                                        + " to usecase:" + usecase.UsecaseInfo.UsecaseId);
                        return result;
                    }
                }
                // AddModuleConnection fails on a connection that is already stored, so importing a
                // subgraph whose connections are already present ends the call with an error.
                foreach(IModuleConnectionInfo moduleCon in subgraph.ModuleConnectionList)
                {
                    if(!AddModuleConnection(deviceId, 
                                            usecase.UsecaseInfo.UsecaseId, 
                                            subgraph.SubGraphId, 
                                            moduleCon, 
                                            out errorMesg))
                    {
                        result.SetResult(obviro.mm.avt.GraphEditor.GEResult.RESULT_TYPE.ERROR,
                                         obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.INVALID_PAYLOAD,
                                         "Uable to add module Connection in subgraph" + subgraph.SubGraphId);
                        return result; 
                    }
                }
            }
            foreach(ISubGraphConnectionInfo subgraphCon in usecase.SubGraphConnectionList)
            {
                if(!AddSubgraphConnection(deviceId,
                                         usecase.UsecaseInfo.UsecaseId,
                                         subgraphCon,
                                         out errorMesg))
                {
                    result.SetResult(obviro.mm.avt.GraphEditor.GEResult.RESULT_TYPE.ERROR,
                                         obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.INVALID_PAYLOAD,
                                         "Uable to add subgraph Connection in subgraph" + usecase.UsecaseInfo.UsecaseId);
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Applies the differences found by comparing refUsecase with targetUsecase. Entries marked
        /// NEW are added from refUsecase's data and entries marked NOT_FOUND are deleted, at the
        /// level of subgraphs, modules, module connections and subgraph connections. The outcomes
        /// of the individual adds and deletes are not collected, and the method returns a fresh
        /// success result on every path that does not throw.
        /// </summary>
        public obviro.mm.avt.GraphEditor.GEResult UpdateUsecaseData(UInt32 deviceId,
                                                                IUseCaseGraphData refUsecase,
                                                                IUseCaseGraphData targetUsecase,
                                                                Dictionary<UInt32, Dictionary<UInt16, Dictionary<uint, byte[]>>> payloadMapping)
        {
            //Get the differences between the two and add/delete based on the differences
            Dictionary<ISubGraphData, obviro.mm.avt.UtilityLib.ModuleDefinitionNS.DIFF_TYPE> subgraphDiff = null;
            Dictionary<ISubGraphConnectionInfo, obviro.mm.avt.UtilityLib.ModuleDefinitionNS.DIFF_TYPE> subConInfoDiff = null;
            refUsecase.CompareTo(targetUsecase, out subgraphDiff, out subConInfoDiff);
            string errorMesg = "";
            foreach (var subgraph in subgraphDiff.Keys)
            {
                if (subgraphDiff[subgraph] == obviro.mm.avt.UtilityLib.ModuleDefinitionNS.DIFF_TYPE.NEW)
                {
                    // For a NEW subgraph, its modules and connections come from refUsecase's copy,
                    // looked up by subgraph id.
                    ISubGraphData subgraphData = refUsecase.SubGraphsList.FirstOrDefault(X => X.SubGraphId == subgraph.SubGraphId);
                    foreach (IModuleData moduleData in subgraphData.ModuleList)
                    {
                        AddModuleData(deviceId,
                                        refUsecase.UsecaseInfo.UsecaseId,
                                        subgraph.SubGraphId,
                                        moduleData.ModuleId,
                                        moduleData.InstanceId,
                                        moduleData.MetaData,
                                        payloadMapping,
                                        out errorMesg);
                    }
                    foreach (IModuleConnectionInfo moduleCon in subgraphData.ModuleConnectionList)
                    {
                        AddModuleConnection(deviceId,
                                                refUsecase.UsecaseInfo.UsecaseId,
                                                subgraph.SubGraphId,
                                                moduleCon,
                                                out errorMesg);
                    }
                }
                else if (subgraphDiff[subgraph] == obviro.mm.avt.UtilityLib.ModuleDefinitionNS.DIFF_TYPE.DIFFERENT)
                {
                    ISubGraphData refSubgraph = refUsecase.SubGraphsList.FirstOrDefault(X => X.SubGraphId == subgraph.SubGraphId);
                    ISubGraphData targetSubgraph = targetUsecase.SubGraphsList.FirstOrDefault(X => X.SubGraphId == subgraph.SubGraphId);
                    Dictionary<IModuleData, obviro.mm.avt.UtilityLib.ModuleDefinitionNS.DIFF_TYPE> moduleDiff = null;
                    Dictionary<IModuleConnectionInfo, obviro.mm.avt.UtilityLib.ModuleDefinitionNS.DIFF_TYPE> moduleConDiff = null;
                    // The per-subgraph comparison gives module and connection differences in the
                    // same NEW and NOT_FOUND form used at the use case level.
                    refSubgraph.GetDifferences(targetSubgraph, out moduleDiff, out moduleConDiff);
                    foreach (var moduleData in moduleDiff.Keys)
                    {
                        if (moduleDiff[moduleData] == obviro.mm.avt.UtilityLib.ModuleDefinitionNS.DIFF_TYPE.NEW)
                        {
                            AddModuleData(deviceId,
                                            refUsecase.UsecaseInfo.UsecaseId,
                                            subgraph.SubGraphId,
                                            moduleData.ModuleId,
                                            moduleData.InstanceId,
                                            moduleData.MetaData,
                                            payloadMapping,
                                            out errorMesg);
                        }
                        else if (moduleDiff[moduleData] == obviro.mm.avt.UtilityLib.ModuleDefinitionNS.DIFF_TYPE.NOT_FOUND)
                        {
                            // Deleting goes through DeleteModuleData, so a NOT_FOUND module also
                            // loses its connections and, if it was the last use of its pair, its
                            // calibration data and its id.
                            DeleteModuleData(deviceId,
                                            refUsecase.UsecaseInfo.UsecaseId,
                                            subgraph.SubGraphId,
                                            moduleData.ModuleId,
                                            moduleData.InstanceId,
                                            out errorMesg);
                        }
                    }
                    foreach (var con in moduleConDiff.Keys)
                    {
                        if (moduleConDiff[con] == obviro.mm.avt.UtilityLib.ModuleDefinitionNS.DIFF_TYPE.NEW)
                        {
                            AddModuleConnection(deviceId,
                                                refUsecase.UsecaseInfo.UsecaseId,
                                                subgraph.SubGraphId,
                                                con,
                                                out errorMesg);
                        }
                        else if (moduleConDiff[con] == obviro.mm.avt.UtilityLib.ModuleDefinitionNS.DIFF_TYPE.NOT_FOUND)
                        {
                            DeleteModuleConnection(deviceId,
                                                refUsecase.UsecaseInfo.UsecaseId,
                                                subgraph.SubGraphId,
                                                con,
                                                out errorMesg);
                        }
                    }
                }
            }
            // Subgraph connections are processed only after all subgraph changes have been
            // applied.
            foreach (var subgraphCon in subConInfoDiff.Keys)
            {
                if (subConInfoDiff[subgraphCon] == obviro.mm.avt.UtilityLib.ModuleDefinitionNS.DIFF_TYPE.NEW)
                {
                    AddSubgraphConnection(deviceId,
                                            refUsecase.UsecaseInfo.UsecaseId,
                                            subgraphCon,
                                            out errorMesg);
                }
                else if (subConInfoDiff[subgraphCon] == obviro.mm.avt.UtilityLib.ModuleDefinitionNS.DIFF_TYPE.NOT_FOUND)
                {
                    DeleteSubgraphConnection(deviceId,
                                                refUsecase.UsecaseInfo.UsecaseId,
                                                subgraphCon,
                                                out errorMesg);
                }
            }
            return new obviro.mm.avt.GraphEditor.GEResult();
        }
    

        /// <summary>
        /// The system default payloads of the module, by PID, used to restore its defaults; they
        /// are the same for every instance.
        /// </summary>
        public obviro.mm.avt.GraphEditor.GEResult GetDefaults(uint moduleId, uint instanceId, out Dictionary<uint, byte[]> PID_DataMap)
        {
            // The lookup takes only moduleId; instanceId plays no part in which payloads are
            // returned.
            if (!m_iCPH.cphWdspTuningHandle.GetSystemDefaultData(moduleId, out PID_DataMap))
            {
                _logger.Log(LogMsgTypes.Error, LOG_HEADER, "Unable to get system default data for module: " + moduleId);
                return new obviro.mm.avt.GraphEditor.GEResult(obviro.mm.avt.GraphEditor.GEResult.RESULT_TYPE.ERROR, obviro.mm.avt.GraphEditor.GEResult.ERROR_CODE.UNKNOWN, "Unable to get system default data for module: " + moduleId);
            }
            return new obviro.mm.avt.GraphEditor.GEResult();
        }
    }
}
