using System;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using System.Xml;
using ResourcesLibrary;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using System.Reflection;
using System.ComponentModel.Composition;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;
namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    /// <summary>
    /// QACT session manager
    /// </summary>
    internal partial class QACTSessionManager : IQACTSessionManager, IDeviceDesignerDataProcessor, ISystemDefaultDataProcessor,
            ICodecDataProcessor, IModuleDiscoveryDataProcessor, IACDBDataProcessor, IAMDBDataProcessor, IDiffMergeDataProcessor, IMetaInfoDataProcessor,
            IBatchcopyDataProcessor, IWHSDeviceDesignerDataProcessor, IOpenDSPDataProcessor, IWHSDataProcessor, IDefinitionsProvider, IACDBDataValidator,
            IConversionWizardDataProcessor, IDisposable
    {
        /// <summary>
        /// Check if any module is using the specified topology.
        /// </summary>
        /// <param name="areaType">Area type.</param>
        /// <param name="topologyId">Topology Id.</param>
        /// <param name="isInUse">To return a flag indicating whether any module is using the topology or not.</param>
        /// <returns>Result object indicating the status of the request.</returns>
        public QSM_RESULT IsTopologyInUse(AREA areaType, uint topologyId, out bool isInUse)
        {
            // Starts false so that every early error return also reports the topology as not in
            // use.
            isInUse = false;
            List<DeviceProperties> listDevice;
            m_qwspFileManager.GetAllDeviceInfo(out listDevice);
            GlobalPropertyInfo gpInfo;
            m_qwspFileManager.GetGlobalInfo(out gpInfo);

            // Runs before the area switch, so a workspace without device or global info reports
            // ERROR_UNKNOWN even when the area is also unsupported.
            if (listDevice == null || gpInfo == null)
            {
                return QSM_RESULT.ERROR_UNKNOWN;
            }
            AudioTopologyList audioTopologyList;
            VoiceTopology voiceTopology;
            switch (areaType)
            {
                case AREA.AUDIO_COPP_RX:
                case AREA.AUDIO_COPP_TX:
                case AREA.AUDIO_POPP_RX:
                case AREA.AUDIO_POPP_TX:
                case AREA.LSM:
                    //There are multiple topologies for each area type and the same list of many topology is being used for both area, say System RX
                    //and Device Rx. Hence the length of a particular topology list would be = number of System Rx topology present * number of devices
                    //present. 
                    #region Device / system Rx-Tx Topology
                    foreach (DeviceProperties device in listDevice)
                    {
                        if (areaType == AREA.LSM)
                        {
                            // ASM areas look only at each device's LSM topology list. SYS areas
                            // look at each device's own audio topology list.
                            audioTopologyList = device.GetLSMTopology_V2();
                        }
                        else if (areaType == AREA.AUDIO_COPP_RX || areaType == AREA.AUDIO_COPP_TX)
                        {
                            audioTopologyList = device.GetAudioTopology();
                        }
                        else if (areaType == AREA.AUDIO_POPP_RX || areaType == AREA.AUDIO_POPP_TX)
                        {
                            // Device RX/TX areas use the one global POPP list, so every pass of
                            // the device loop checks the same list. An empty device list therefore
                            // gives false here even if the global list holds the topology.
                            audioTopologyList = gpInfo.GetAudioPoppTopologyList();
                        }
                        else
                        {
                            // Cannot be reached with the case labels above. It keeps a new label
                            // added to this case from silently matching nothing.
                            return QSM_RESULT.ERROR_UNKNOWN_AREA;
                        }
                        if (audioTopologyList != null)
                        {
                            // Direction (RX or TX) is not compared, so a matching id in either
                            // direction counts as in use.
                            foreach (AudioTopology audioTopology in audioTopologyList.AudioTopologies)
                            {
                                if (audioTopology.TopologyId == topologyId)
                                {
                                    isInUse = true;
                                    // Leaves only the inner topology loop. The device loop keeps
                                    // running, but isInUse is never reset to false once set.
                                    break;
                                }
                            }
                        }
                    }
                    #endregion
                    break;
                case AREA.VOICE_COPP_RX:
                case AREA.VOICE_COPP_TX:
                case AREA.AFE_TX:
                case AREA.AFE_RX:
                    #region Device / system Rx-Tx Topology
                    foreach (DeviceProperties device in listDevice)
                    {
                        if (areaType == AREA.AFE_RX || areaType == AREA.AFE_TX)
                        {
                            // AFE areas read the per-device AFE topology and voice areas read the
                            // voice topology. Each device holds a single topology, not a list, so
                            // one id comparison per device is enough.
                            voiceTopology = device.GetAfeTopologyV2();
                        }
                        else if (areaType == AREA.VOICE_COPP_RX || areaType == AREA.VOICE_COPP_TX)
                        {
                            voiceTopology = device.GetVoiceTopology();
                        }
                        else
                        {
                            // Cannot be reached with the case labels above. It guards against
                            // labels added later.
                            return QSM_RESULT.ERROR_UNKNOWN_AREA;
                        }
                        if (voiceTopology != null &&
                            voiceTopology.TopologyId == topologyId)
                        {
                            isInUse = true;
                            // Stops at the first device whose topology matches.
                            break;
                        }
                    }
                    #endregion
                    break;
                default:
                    return QSM_RESULT.ERROR_UNKNOWN_AREA;
            }
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Gets a list of areas defined in the definitions file
        /// </summary>
        /// <param name="areaListNode">Area list node containing names of all areas</param>
        /// <returns>Result object indicating the status of the request.</returns>
        public QSM_RESULT GetAllAreaDefinitions(out XmlNode areaListNode)
        {
            return m_definitionsManager.GetAllAreaDefinitions(out areaListNode);
        }

        /// <summary>
        /// Gets a list of blocks defined in the definitions file
        /// </summary>
        /// <param name="blockListNode">Block list node containing all block IDs</param>
        /// <returns>Result object indicating the status of the request.</returns>
        public QSM_RESULT GetAllBlockDefinitions(out XmlNode blockListNode)
        {
            return m_definitionsManager.GetAllBlockDefinitions(out blockListNode);
        }

        /// <summary>
        /// Gets a list of blocks defined in the definitions file
        /// </summary>
        /// <param name="blockListNode">Block list node containing all block IDs</param>
        /// <returns>Result object indicating the status of the request.</returns>
        public QSM_RESULT GetAllBlockDefinitionsComplete(out XmlNode blockListNode)
        {
            return m_definitionsManager.GetAllBlockDefinitionsComplete(out blockListNode);
        }

        /// <summary>
        /// Private pass-through to the definitions manager. It is not part of any interface listed
        /// on this class.
        /// </summary>
        private QSM_RESULT GetAllAbViewDefinitions(out XmlNode abViewList)
        {
            return m_definitionsManager.GetAllAbViewDefinitions(out abViewList);
        }

        /// <summary>
        /// Gets all interfaces defined in the device definitions file.
        /// </summary>
        /// <param name="interfaceListNode">Interfaces list node containing all interface IDs</param>
        /// <returns>Result object indicating the status of the request.</returns>
        public QSM_RESULT GetAllInterfaceDefinitions(out XmlNode interfaceListNode)
        {
            return m_definitionsManager.GetAllInterfaceDefinitions(out interfaceListNode);
        }

        /// <summary>
        /// Get all module definitions from XML file.
        /// </summary>
        /// <param name="moduleListNode"> Return list Module Definitions</param>
        /// <param name="interfaceListNode">Return list of Interface definitions</param>
        /// <returns>Result object indicating the status of the request.</returns>
        public QSM_RESULT GetAllADSPModuleParameterDefinitions(out XmlNode moduleListNode, out XmlNode interfaceListNode)
        {
            return m_definitionsManager.GetAllADSPModuleParameterDefinitions(out moduleListNode, out interfaceListNode);
        }

        /// <summary>
        /// Gets the volume module type.
        /// </summary>
        /// <param name="MID">Module ID</param>
        /// <param name="TableID">Table ID</param>
        /// <param name="volumeModuleType">if configurable/shared this is set accordingly</param>
        /// <returns>Result object indicating the status of the request.</returns>
        public QSMResult GetVolumeModuleType(uint MID, uint TableID, out global::obviro.mm.avt.FeaturePluginHost.VOLUME_MODULE_TYPE volumeModuleType)
        {
            // Set before the call because the definitions manager takes it by ref and may leave it
            // unchanged. A module that is not a volume module then reports VMT_NONE.
            volumeModuleType = global::obviro.mm.avt.FeaturePluginHost.VOLUME_MODULE_TYPE.VMT_NONE;
            return m_definitionsManager.GetVolumeModuleType(MID, TableID, ref volumeModuleType);
        }

        /// <summary>
        /// Checks if any warning message should be displayed and provides the WarningString to be displayed.
        /// </summary>
        /// <param name="warningType">Enum of possible warning categories</param>
        /// <param name="warningStr">Warning message to be displayed</param>
        /// <returns>Result object indicating the status of the request.</returns>
        public QSMResult IsWarningMessagePresent(WarningType warningType, out String warningStr)
        {
            QSMResult result = new QSMResult();
            // An empty string means no warning. The result is always success, whether or not a
            // warning was found.
            warningStr = "";
            if (warningType == WarningType.APP_FRIENDLY_WARNINGS)
            {
                Boolean ver5_0files = false;
                IACDBFileInfo acdbFileInfo;
                foreach (uint key in m_qwspFileManager.ACDBFileInfoList.Keys)
                {
                    acdbFileInfo = m_qwspFileManager.ACDBFileInfoList[key];
                    // One workspace file at major 5, minor 0 is enough to warn, whatever its build
                    // number. For example, 5.0.3 warns, while 5.1.0 and 4.2.0 do not.
                    if (acdbFileInfo.VersionInfo.Major == 5 &&
                        acdbFileInfo.VersionInfo.Minor == 0)
                    {
                        ver5_0files = true;
                        break;
                    }
                }
                if (ver5_0files)
                {
                    warningStr = "Due to QACT stability and KPI issues, Talvavan does not recommend using ACDB version 5.0.x files. ACDB v5.0.x files are now obsolete, and have been replaced on newer builds with ACDB v4.2.x files. Talvavan strongly recommends to use the SWP Conversion option in QACT conversion wizard and convert the acdb files to ACDB 4.2.x (or newer). If vocoder dependent tuning support is needed, the files should be converted to v5.1.x (or newer) using the QACT conversion wizard. For further questions contact Talvavan tech support";
                }
            }
            result.LogSuccess();
            return result;
        }

        /// <summary>
        /// Gets the ADSP module definition.
        /// </summary>
        /// <param name="moduleId">The module id.</param>
        /// <param name="moduleDefXmlStr">The module def XML string.</param>
        /// <returns>Result object indicating the status of the request.</returns>
        public QSMResult GetADSPModuleDefinition(uint moduleId, out string moduleDefXmlStr)
        {
            QSMResult qsmResult = new QSMResult();

            qsmResult = m_definitionsManager.GetADSPModuleDefinition(moduleId, out moduleDefXmlStr);

            return qsmResult;
        }

        /// <summary>
        /// Get the module definition (PID, /Special params) from defintions file for a given module ID.
        /// </summary>
        /// <param name="moduleId">Module ID</param>
        /// <param name="moduleDefinition">Module defintion from defintions file</param>
        /// <returns>Result object indicating the status of the request.</returns>
        public QSMResult GetModuleDefinition(DSP_TYPE dspType, uint moduleId, out IModuleDefinition moduleDefinition)
        {
            moduleDefinition = null;

            QSMResult qsmResult = new QSMResult();
            switch (dspType)
            {
                case DSP_TYPE.ADSP:
                    qsmResult = m_definitionsManager.GetADSPModuleDefinition(moduleId, out moduleDefinition, true);
                    break;
                case DSP_TYPE.WDSP:
                    qsmResult = m_definitionsManager.GetWDSPModuleDefinition(moduleId, out moduleDefinition, true);
                    break;
                case DSP_TYPE.WHS:
                    qsmResult = m_definitionsManager.GetWHSModuleDefinition(moduleId, out moduleDefinition, true);
                    break;
                case DSP_TYPE.LPASS_0:
                case DSP_TYPE.LPASS_1:
                case DSP_TYPE.MDSP:
                    // Workspaces older than version 8 keep LPASS and MDSP modules in the ADSP
                    // definitions. From version 8 on, each processor type has its own definitions,
                    // looked up by dspType.
                    if (m_definitionsManager.WorkspaceFileVers < 8)
                    {
                        qsmResult = m_definitionsManager.GetADSPModuleDefinition(moduleId, out moduleDefinition, true);
                    }
                    else
                    {
                        qsmResult = m_definitionsManager.GetxDSPModuleDefinition(dspType, moduleId, out moduleDefinition, true);
                    }
                    break;
                default:
                    qsmResult.LogError(QSM_RESULT.ERROR_MDW_MODULE_NOT_FOUND,
                        String.Concat("Unknown DSP Type ", dspType.ToString()));
                    break;
            }
            return qsmResult;
        }

        /// <summary>
        /// Get the module definition (PID, /Special params) from defintions file for a given module ID.
        /// </summary>
        /// <param name="moduleId">Module ID</param>
        /// <param name="moduleDefinition">Module defintion from defintions file</param>
        /// <returns>Result object indicating the status of the request.</returns>
        public QSMResult GetModuleDefinition(uint topologyId, uint moduleId, uint instanceId, out IModuleDefinition moduleDefinition)
        {
            QSMResult qsmResult = new QSMResult();
            moduleDefinition = null;

            try
            {
                ushort? procId = null;
                qsmResult = m_definitionsManager.GetProcIDFromTopologyModuleInstanceIDs(topologyId, moduleId, instanceId, out procId);

                // With no processor id, the lookup result is returned as it stands and
                // moduleDefinition stays null.
                if (procId.HasValue)
                {
                    // The processor id from the topology is taken as the numeric value of
                    // DSP_TYPE. Any id then goes through the switch in the other overload, and
                    // unlisted values end in ERROR_MDW_MODULE_NOT_FOUND.
                    DSP_TYPE dspType = (DSP_TYPE)procId.Value;
                    qsmResult = GetModuleDefinition(dspType, moduleId, out moduleDefinition);
                }
            }
            catch (Exception e)
            {
                // Exceptions from the lookup are turned into an ERROR_UNKNOWN result instead of
                // reaching the caller.
                qsmResult.LogError(QSM_RESULT.ERROR_UNKNOWN, "Failed getting module definition from indices!" + e.Message);
            }

            return qsmResult;
        }

        public QSMResult GetModuleNameFromDefinition(DSP_TYPE dspType, uint moduleId, out string moduleName)
        {
            // Fallback display name of eight uppercase hex digits, e.g. module 4660 becomes
            // "0x00001234". Only the default branch keeps it, because every lookup below assigns
            // moduleName as an out parameter.
            moduleName = "0x" + moduleId.ToString("X8");

            QSMResult qsmResult = new QSMResult();
            switch (dspType)
            {
                case DSP_TYPE.ADSP:
                    qsmResult = m_definitionsManager.GetADSPModuleName(moduleId, out moduleName);
                    break;
                case DSP_TYPE.WDSP:
                    qsmResult = m_definitionsManager.GetWDSPModuleName(moduleId, out moduleName);
                    break;
                case DSP_TYPE.WHS:
                    qsmResult = m_definitionsManager.GetWHSModuleName(moduleId, out moduleName);
                    break;
                case DSP_TYPE.LPASS_0:
                case DSP_TYPE.LPASS_1:
                case DSP_TYPE.MDSP:
                    // Same version-8 split as in GetModuleDefinition, so names and definitions
                    // come from the same source.
                    if (m_definitionsManager.WorkspaceFileVers < 8)
                    {
                        qsmResult = m_definitionsManager.GetADSPModuleName(moduleId, out moduleName);
                    }
                    else
                    {
                        qsmResult = m_definitionsManager.GetxDSPModuleName(dspType, moduleId, out moduleName);
                    }
                    break;
                default:
                    qsmResult.LogError(QSM_RESULT.ERROR_MDW_MODULE_NOT_FOUND,
                        String.Concat("Unknown DSP Type ", dspType.ToString()));
                    break;
            }
            return qsmResult;
        }

        /// <summary>
        /// Gets the interface Definition.
        /// </summary>
        /// <param name="interfaceId">The Interface id.</param>
        /// <param name="interfaceDefXmlStr">The interface def XML string.</param>
        /// <returns>Result object indicating the status of the request.</returns>
        public QSMResult GetInterfaceDefinition(uint interfaceId, out string interfaceDefXmlStr)
        {
            QSMResult qsmResult = new QSMResult();

            qsmResult = m_definitionsManager.GetInterfaceDefinition(interfaceId, out interfaceDefXmlStr);

            return qsmResult;
        }

        /// <summary>
        /// Gets the module version.
        /// </summary>
        /// <param name="blockID">The block ID.</param>
        /// <param name="moduleVersion">The module version.</param>
        /// <returns>Result object indicating the status of the request.</returns>
        public QSMResult GetModuleVersion(uint blockID, out uint? moduleVersion)
        {
            QSMResult result = new QSMResult();

            result = m_definitionsManager.GetModuleVersion(blockID, out moduleVersion);
            return result;
        }

        /// <summary>
        /// Gets the PID list for a module.
        /// </summary>
        /// <param name="blockID">The block ID</param>
        /// <param name="PIDList">The PID list.</param>
        /// <returns>Result object indicating the status of the request.</returns>
        public QSMResult GetParamListForModule(CALIBRATION_MODE mode, uint blockID, out DIRECTION dir, out IList<uint> PIDList)
        {
            dir = DIRECTION.RX;
            PIDList = null;

            QSMResult qsmResult = new QSMResult();

            uint? moduleVersion;
            qsmResult = m_definitionsManager.GetModuleVersion(blockID, out moduleVersion);

            // A plugin definition is used only when the module version is known. A failed version
            // lookup is not returned on its own, because the fallback below may still succeed.
            if (qsmResult.Code == QSM_RESULT.SUCCESS && moduleVersion != null)
            {
                qsmResult = m_definitionsManager.PluginManager.GetModuleDefinition(mode, blockID, moduleVersion.Value, out PIDList);
            }

            // Try reading the LM file
            if (PIDList == null)
            {
                // Runs whenever no list was found, including when the plugin call succeeded
                // without a list. It always asks for ADSP custom modules, and its result replaces
                // any earlier one.
                qsmResult = m_definitionsManager.GetPIDListForACustomModule(mode, DSP_TYPE.ADSP, blockID, out PIDList);
            }

            return qsmResult;
        }

        /// <summary>
        /// Gets the parameter ID list for a given module ID, topology and instance id.
        /// </summary>
        /// <param name="moduleId">Module ID.</param>
        /// <param name="PIDList">PID List specific to module.</param>
        /// <returns>Result object indicating the status of the request.</returns>
        public QSMResult GetParamListForModule(CALIBRATION_MODE mode, uint blockID, uint instanceId, uint topologyId, out DIRECTION dir, out IList<uint> PIDList)
        {
            dir = DIRECTION.RX;
            PIDList = null;
            QSMResult qsmResult = new QSMResult();

            ushort? procId;
            qsmResult = m_definitionsManager.GetProcIDFromTopologyModuleInstanceIDs(topologyId, blockID, instanceId, out procId);

            // A failed processor-id lookup is returned as is, with PIDList null and dir RX.
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                return qsmResult;
            }

            DSP_TYPE dspType = (DSP_TYPE)procId.Value;
            // dir is always RX in this overload, and the processor id alone chooses where the
            // custom-module list is read from.
            qsmResult = m_definitionsManager.GetPIDListForACustomModule(mode, dspType, blockID, out PIDList);

            return qsmResult;
        }

        /// <summary>
        /// Gets the PID list for WDSP block.
        /// </summary>
        /// <param name="blockID">The block ID.</param>
        /// <param name="PIDList">The PID list.</param>
        /// <returns>Result object indicating the status of the request.</returns>
        public QSMResult GetParamListForWDSPModule(uint blockID, out IList<uint> PIDList)
        {
            PIDList = null;
            QSMResult result = new QSMResult();
            List<WDSPBlockInfo> listWdspBlocks;
            result = GetSupportedWDSPModulesList(out listWdspBlocks);
            if (result.Code == QSM_RESULT.SUCCESS)
            {
                // A block missing from the supported list leaves PIDList null while the result
                // keeps the success code from the list call. Callers must therefore check PIDList
                // as well as the code.
                WDSPBlockInfo blockInfo = listWdspBlocks.Find(x => x.Id == blockID);
                if (blockInfo != null)
                {
                    PIDList = blockInfo.PidList;
                    result.LogSuccess();
                }
            }
            else
            {
                // Replaces the code from the list call with ERROR_UNKNOWN. The block id in the
                // message is printed in decimal.
                result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Unable to get module definition for " + blockID);
                return result;
            }
            return result;
        }

        /// <summary>
        /// Gets the ADSP block direction.
        /// </summary>
        /// <param name="MID">The module ID.</param>
        /// <param name="dir">The direction.</param>
        /// <returns>Result object indicating the status of the request.</returns>
        public QSMResult GetADSPModuleDirection(uint MID, out DIRECTION dir)
        {
            QSMResult qsmResult = new QSMResult();
            return m_definitionsManager.GetADSPModuleDirection(MID, out dir);
        }

        /// <summary>
        /// Gets the supported channel types.
        /// </summary>
        /// <param name="channelMappings">The channel mappings.</param>
        /// <returns>Result object indicating the status of the request.</returns>
        public QSMResult GetSupportedChanneltypes(out Dictionary<uint, string> channelMappings)
        {
            return m_definitionsManager.GetChannelMappings(out channelMappings);
        }

        /// <summary>
        /// Gets the ADSP/WDSP module definitions from open workspace file.
        /// </summary>
        /// <param name="moduleList">The module list from session.</param>
        /// <returns>Result object indicating the status of the request.</returns>
        public QSMResult GetDefinitionsFromSession(DSP_TYPE dspType, out IList<IModuleDefinition> moduleList)
        {
            QSMResult result = new QSMResult();
            moduleList = null;

            // Only the workspace manager is checked, so a session that was never opened is
            // reported before the definitions manager is asked.
            if (m_qwspFileManager == null)
            {
                result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Workspace file object is null!");
                return result;
            }

            result = m_definitionsManager.GetAllModuleDefinitionsFromSession(dspType, out moduleList);
            return result;
        }

        /// <summary>
        /// Determines whether [is DSP type supported] [the specified DSP type].
        /// </summary>
        /// <param name="dspType">The dsp type.</param>
        /// <param name="isSupported">if set to <c>true</c> [is supported].</param>
        /// <returns>Result object indicating the status of the request.</returns>
        public QSMResult IsDSPTypeSupported(DSP_TYPE dspType, out bool isSupported)
        {
            QSMResult result = new QSMResult();
            isSupported = false;
            switch (dspType)
            {
                case DSP_TYPE.ADSP:
                    isSupported = m_definitionsManager.SupportADSP;
                    if (isSupported)
                    {
                        result.LogSuccess();
                    }
                    else
                    {
                        // The ADSP, WDSP and WHS answers come only from flags on the definitions
                        // manager. The workspace version is not checked for them.
                        result.LogError(QSM_RESULT.ERROR_FEATURE_NOT_SUPPORTED, "ACDB files do not support importing modules of type " + dspType.ToString());
                    }
                    break;
                case DSP_TYPE.WDSP:
                    isSupported = m_definitionsManager.SupportWDSP;
                    if (isSupported)
                    {
                        result.LogSuccess();
                    }
                    else
                    {
                        result.LogError(QSM_RESULT.ERROR_FEATURE_NOT_SUPPORTED, "ACDB files do not support importing modules of type " + dspType.ToString());
                    }
                    break;
                case DSP_TYPE.WHS:
                    isSupported = m_definitionsManager.SupportWHS;
                    if (isSupported)
                    {
                        result.LogSuccess();
                    }
                    else
                    {
                        result.LogError(QSM_RESULT.ERROR_FEATURE_NOT_SUPPORTED, "ACDB files do not support importing modules of type " + dspType.ToString());
                    }
                    break;
                //Generic DPS
                default:
                    // Any other processor type counts as supported only if the definitions name it
                    // and the workspace is version 8 or later.
                    List<DSP_TYPE> listDspTypes = new List<DSP_TYPE>();
                    Dictionary<uint, String> procIdDef;
                    result = GetProcIDDefinitions(out procIdDef);
                    if (result.Code != QSM_RESULT.SUCCESS)
                    {
                        // A failure to read the processor definitions is reported as not
                        // supported, and isSupported stays false.
                        result.LogError(QSM_RESULT.ERROR_FEATURE_NOT_SUPPORTED, "ACDB files do not support importing modules of type " + dspType.ToString());
                        break;
                    }
                    // The dictionary values are processor names that must match DSP_TYPE member
                    // names exactly. Enum.Parse throws on a name that is not a member, and nothing
                    // here catches it.
                    foreach (string strDspType in procIdDef.Values)
                    {
                        listDspTypes.Add((DSP_TYPE)Enum.Parse(typeof(DSP_TYPE), strDspType));
                    }
                    // The workspace version string is converted here, while other methods read
                    // WorkspaceFileVers. Both use the same threshold of 8, which matches the
                    // per-processor definitions used from version 8 on.
                    if (listDspTypes.Contains(dspType) && ConverterUtils.ConvertStringToUI16(m_qwspFileManager.WorkspaceVersionIDStr) >= 8)
                    {
                        isSupported = true;
                        result.LogSuccess();
                    }
                    else
                    {
                        isSupported = false;
                        result.LogError(QSM_RESULT.ERROR_FEATURE_NOT_SUPPORTED, "ACDB files do not support importing modules of type " + dspType.ToString());
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Replaces channel names, padding names read from XML codec response
        /// </summary>
        /// <param name="codecXmlNode">First node of the XML codec file downloaded from aDSP using the command</param>
        /// <returns>Result object indicating the status of the request.</returns>
        public QSMResult ReplaceCodecSupportedFeatures(XmlNode codecXmlNode)
        {
            QSMResult result = new QSMResult();

            result = m_definitionsManager.ReplaceCodecSupportedFeatures(codecXmlNode);

            return result;
        }

        /// <summary>
        /// Gets the active global module list.
        /// </summary>
        /// <param name="glblTblModulesList">The GLBL TBL modules list.</param>
        /// <returns></returns>
        public QSMResult GetGlobalTblModules(out List<IModuleDefinition> glblTblModulesList)
        {
            QSMResult qsmResult = new QSMResult();

            // The true argument is passed through unchanged to the definitions manager.
            qsmResult = m_definitionsManager.GetGlobalTblModules(true, out glblTblModulesList);

            return qsmResult;
        }

        /// <summary>
        /// Sets the active global module list.
        /// </summary>
        /// <param name="glblTblModulesList">The GLBL TBL modules list.</param>
        public QSMResult SetGlobalTblModules(List<IModuleDefinition> glblTblModulesList)
        {
            QSMResult qsmResult = new QSMResult();

            qsmResult = m_definitionsManager.SetGlobalTblModules(glblTblModulesList);

            return qsmResult;
        }

        /// <summary>
        /// Gets a value indicating whether to display Global Table UI.
        /// </summary>
        /// <value>
        /// <c>true</c> if required to display global tab UI; otherwise, <c>false</c>.
        /// </value>
        public QSMResult IsGlobalTableConfigSupported(out bool isGlobalTblConfigSupported)
        {
            QSMResult qsmResult = new QSMResult();

            qsmResult = m_definitionsManager.IsGlobalTableConfigSupported(out isGlobalTblConfigSupported);

            return qsmResult;
        }

        /// <summary>
        /// Gets the Proc Id queries on tableId and Indices
        /// </summary>
        /// <param name="tableId">TableId.</param>
        /// <param name="idx">Indices.</param>
        /// <param name="procId">Procid to be returned.</param>
        /// <returns>Result object indicating the status of the request.</returns>
        public QSMResult GetProcIDFromTableandIndices(uint tableId, Indices idx, out ushort? procId, DeviceProperties devInfo = null)
        {
            QSMResult result = new QSMResult();
            uint? topologyId = null;
            procId = null;

            // The topology lookup uses devInfo when it is given. Its result is returned unless the
            // processor lookup below runs and replaces it.
            result = GetTopologyIDfromTableandIndices(tableId, idx, out topologyId, devInfo);
            // Both the module and the instance index are needed to find the processor. Without
            // either one, or without a topology, procId stays null.
            if (topologyId != null && idx.IndicesList.ContainsKey(TABLE_INDEX.INSTANCE) && idx.IndicesList.ContainsKey(TABLE_INDEX.MODULE))
            {
                result = m_definitionsManager.GetProcIDFromTopologyModuleInstanceIDs(topologyId.Value,
                idx.IndicesList[TABLE_INDEX.MODULE], idx.IndicesList[TABLE_INDEX.INSTANCE], out procId);
            }
            return result;
        }

        /// <summary>
        /// Gets the proc id from topology module instance ids.
        /// </summary>
        /// <param name="topologyId">The topology id.</param>
        /// <param name="moduleId">The module id.</param>
        /// <param name="instanceId">The instance id.</param>
        /// <param name="procId">The proc id.</param>
        /// <returns></returns>
        public QSMResult GetProcIDFromTopologyModuleInstanceIDs(uint topologyId, uint moduleId, uint instanceId, out ushort? procId)
        {
            return m_definitionsManager.GetProcIDFromTopologyModuleInstanceIDs(topologyId, moduleId, instanceId, out procId);
        }
    }
}
