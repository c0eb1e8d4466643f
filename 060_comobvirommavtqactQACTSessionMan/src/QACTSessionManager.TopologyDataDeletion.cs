/*
 * Removes a topology from workspace device and global settings by rewriting each reference to its
 * ID with a fixed replacement ID chosen per area. It also adds topology modules from another
 * session, passes ACDB delta file work to the workspace file manager, reads and writes meta info
 * entries in a global table, and gathers XML definitions for OpenDSP. DeleteCalibrationData picks
 * one of five helpers by area. Four of them read all devices from m_qwspFileManager and apply each
 * change through EditDeviceTopology on a cloned device, while the audio stream helper edits the
 * global property info instead. Meta info entries are keyed by a single KEY index built by
 * GetTableIndices.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using obviro.mm.avt.Diagnostics.Logging;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS;
using ResourcesLibrary;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.Enums;
using System.ComponentModel.Composition;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.MetaInfoDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.OpenDSPDataProcessor;
using UINT32 = System.UInt32;

#endregion

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    internal partial class QACTSessionManager : IACDBDataValidator, IModuleDiscoveryDataProcessor,
        IQACTSessionManager, IACDBDataProcessor, IAMDBDataProcessor, IBatchcopyDataProcessor, ICodecDataProcessor,
        IConversionWizardDataProcessor, IDefinitionsProvider, IDeviceDesignerDataProcessor, IDisposable,
        IWHSDeviceDesignerDataProcessor, IDiffMergeDataProcessor, IMetaInfoDataProcessor, IOpenDSPDataProcessor,
        ISystemDefaultDataProcessor, IWHSDataProcessor
    {
        #region IACDBDataProcessor Members

        /// <summary>
        /// Entry point for topology deletion: RX and TX variants of one area share a helper, which
        /// learns the direction from each device where it matters. The returned result is whatever
        /// that helper returns.
        /// </summary>
        private QSMResult DeleteCalibrationData(global::obviro.mm.avt.UtilityLib.Enums.AREA area, ITopologyDefinition topology)
        {
            QSMResult qsmResult = new QSMResult();
            switch (area)
            {
                case global::obviro.mm.avt.UtilityLib.Enums.AREA.VOICE_COPP_RX:
                case global::obviro.mm.avt.UtilityLib.Enums.AREA.VOICE_COPP_TX:
                    {
                        qsmResult = this.DeleteTopologyDataFromVoiceTables(area, topology);
                        break;
                    }
                case global::obviro.mm.avt.UtilityLib.Enums.AREA.AUDIO_COPP_RX:
                case global::obviro.mm.avt.UtilityLib.Enums.AREA.AUDIO_COPP_TX:
                    {
                        qsmResult = this.DeleteTopologyDataFromAudioTables(area, topology);
                        break;
                    }
                case global::obviro.mm.avt.UtilityLib.Enums.AREA.AFE_RX:
                case global::obviro.mm.avt.UtilityLib.Enums.AREA.AFE_TX:
                    {
                        qsmResult = this.DeleteTopologyDataFromAfeTables(area, topology);
                        break;
                    }
                case global::obviro.mm.avt.UtilityLib.Enums.AREA.AUDIO_POPP_RX:
                case global::obviro.mm.avt.UtilityLib.Enums.AREA.AUDIO_POPP_TX:
                    {
                        qsmResult = this.DeleteTopologyDataFromAudStrmTables(area, topology);
                        break;
                    }
                case global::obviro.mm.avt.UtilityLib.Enums.AREA.LSM:
                    {
                        qsmResult = this.DeleteTopologyDataFromLsmTables(area, topology);
                        break;
                    }
                // An area with no helper is reported as ERROR_UNKNOWN_AREA, and no device or
                // global data is touched.
                default:
                    {
                        qsmResult.LogError(QSM_RESULT.ERROR_UNKNOWN_AREA);
                        return (qsmResult);
                    }
            }
            return (qsmResult);
        }

        /// <summary>
        /// Points every device whose voice topology matches the deleted topology ID at a
        /// replacement ID. Devices without a voice topology or with a different ID are left as they
        /// are. A failed edit ends the walk at once, and the devices after it are not visited.
        /// </summary>
        private QSMResult DeleteTopologyDataFromVoiceTables(global::obviro.mm.avt.UtilityLib.Enums.AREA aREA, ITopologyDefinition topology)
        {
            QSMResult qSMResult = new QSMResult();

            List<DeviceProperties> deviceInfo;
            uint Rx_Voice_Default_Topo_Id = 0x00010F70;
            uint Tx_Voice_Default_Topo_Id = 0x00010F70;

            /* Get all Devices */
            m_qwspFileManager.GetAllDeviceInfo(out deviceInfo);


            // Each device is checked on its own, so a topology used by several devices is replaced
            // on all of them in a single call.
            foreach (DeviceProperties devInfo in deviceInfo)
            {
                DIRECTION direction = devInfo.GetDirection();
                VoiceTopology voice_topology = devInfo.GetVoiceTopology();

                // A device with no voice topology has nothing to replace and is skipped rather
                // than dereferenced.
                if (voice_topology == null) continue;
                UINT32 topologyId = voice_topology.TopologyId;
                // topologyId keeps the current ID and is overwritten only on a match. The
                // replacement is chosen by direction, so any direction other than RX gets the TX
                // value.
                if (voice_topology.TopologyId == topology.TopologyID)
                {
                    if (direction == DIRECTION.RX)
                        topologyId = Rx_Voice_Default_Topo_Id;
                    else
                        topologyId = Tx_Voice_Default_Topo_Id;

                    VoiceTopology new_topology = new VoiceTopology(topologyId);
                    // The edit goes on a clone that marks VOCPROC_CMN_TOPID as edited. The
                    // original devInfo is passed only for its DeviceId, and EditDeviceTopology
                    // receives the changed copy.
                    DeviceProperties devProps = devInfo.Clone();
                    devProps.SetPropertyData(ACDBV3DevicePropertyPIDS.VOCPROC_CMN_TOPID, new_topology);
                    devProps.AddEditedProperty(ACDBV3DevicePropertyPIDS.VOCPROC_CMN_TOPID);


                    // qSMResult is replaced by each edit's result. On full success, LogSuccess is
                    // called on the last such object, or on the fresh one if no device matched.
                    qSMResult = EditDeviceTopology(devInfo.DeviceId, devProps);
                    if (QSM_RESULT.SUCCESS != qSMResult.Code)
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, _DMW_LOG, "Error deleting voice topology for devID: " + devInfo.DeviceId);
                        return qSMResult;
                    }
                }
            }
            qSMResult.LogSuccess();
            return qSMResult;
        }

        /// <summary>
        /// Handles LSM, where each device holds a list of (AppTypeId, TopologyId) pairs rather than
        /// one ID. Only matching entries are swapped for the replacement ID. A device is edited
        /// only if at least one entry changed.
        /// </summary>
        private QSMResult DeleteTopologyDataFromLsmTables(global::obviro.mm.avt.UtilityLib.Enums.AREA aREA, ITopologyDefinition topology)
        {
            QSMResult qSMResult = new QSMResult();

            List<DeviceProperties> deviceInfo;
            uint Lsm_Default_Topo_Id = 0x00012E1B;

            /* Get all Devices */
            m_qwspFileManager.GetAllDeviceInfo(out deviceInfo);


            foreach (DeviceProperties devInfo in deviceInfo)
            {
                AudioTopologyList audioTopologyList = devInfo.GetLSMTopology_V2();
                // The list is rebuilt in full, keeping order and AppTypeId. For example, [(1, 5),
                // (2, 9)] with topology 9 deleted becomes [(1, 5), (2, 0x00012E1B)].
                AudioTopologyList new_audtopologyList = new AudioTopologyList();
                if (audioTopologyList != null)
                {
                    bool isModified = false;
                    // Entries that do not match are copied with their own ID, so the new list can
                    // replace the old one whole under LSM_TOPID.
                    foreach (AudioTopology audioTopology in audioTopologyList.AudioTopologies)
                    {
                        uint topologyId = audioTopology.TopologyId;
                        if (audioTopology.TopologyId == topology.TopologyID)
                        {
                            topologyId = Lsm_Default_Topo_Id;
                            isModified = true;
                        }

                        AudioTopology newaudioTopology = new AudioTopology(audioTopology.AppTypeId, topologyId);
                        new_audtopologyList.Add(newaudioTopology);
                    }

                    // Without this flag, every device with an LSM list would be rewritten even
                    // when nothing in it changed.
                    if (isModified)
                    {
                        DeviceProperties devProps = devInfo.Clone();
                        devProps.SetPropertyData(ACDBV3DevicePropertyPIDS.LSM_TOPID, new_audtopologyList);
                        devProps.AddEditedProperty(ACDBV3DevicePropertyPIDS.LSM_TOPID);
                        qSMResult = EditDeviceTopology(devInfo.DeviceId, devProps);
                        if (QSM_RESULT.SUCCESS != qSMResult.Code)
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, _DMW_LOG, "Error deleting lsm topology for devID: " + devInfo.DeviceId);
                            return qSMResult;
                        }
                    }
                }
            }
            qSMResult.LogSuccess();
            return qSMResult;
        }
        /// <summary>
        /// Same pattern as the voice helper, applied to the AFE topology under AFE_CMN_TOPID. Here
        /// RX and TX devices get different replacement IDs.
        /// </summary>
        private QSMResult DeleteTopologyDataFromAfeTables(global::obviro.mm.avt.UtilityLib.Enums.AREA aREA, ITopologyDefinition topology)
        {
            QSMResult qSMResult = new QSMResult();

            List<DeviceProperties> deviceInfo;
            // Any direction other than RX takes the TX replacement.
            uint Rx_AFE_Default_Topo_Id = 0x000112FB;
            uint Tx_AFE_Default_Topo_Id = 0x000112FC;

            /* Get all Devices */
            m_qwspFileManager.GetAllDeviceInfo(out deviceInfo);

            foreach (DeviceProperties devInfo in deviceInfo)
            {
                DIRECTION direction = devInfo.GetDirection();
                VoiceTopology afe_topology = devInfo.GetAfeTopologyV2();
                if (afe_topology == null) continue;
                UINT32 topologyId = afe_topology.TopologyId;
                if (afe_topology.TopologyId == topology.TopologyID)
                {
                    if (direction == DIRECTION.RX)
                        topologyId = Rx_AFE_Default_Topo_Id;
                    else
                        topologyId = Tx_AFE_Default_Topo_Id;

                    VoiceTopology new_topology = new VoiceTopology(topologyId);
                    DeviceProperties devProps = devInfo.Clone();
                    devProps.SetPropertyData(ACDBV3DevicePropertyPIDS.AFE_CMN_TOPID, new_topology);
                    devProps.AddEditedProperty(ACDBV3DevicePropertyPIDS.AFE_CMN_TOPID);

                    qSMResult = EditDeviceTopology(devInfo.DeviceId, devProps);
                    if (QSM_RESULT.SUCCESS != qSMResult.Code)
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, _DMW_LOG, "Error deleting AFE topology for devID: " + devInfo.DeviceId);
                        return qSMResult;
                    }
                }
            }
            qSMResult.LogSuccess();
            return qSMResult;
        }

        /// <summary>
        /// Unlike the other helpers, this one edits the single global audio POPP topology list
        /// rather than per-device data. The list is rebuilt in full, and the new list is pushed
        /// only if an entry matched the deleted ID.
        /// </summary>
        private QSMResult DeleteTopologyDataFromAudStrmTables(global::obviro.mm.avt.UtilityLib.Enums.AREA aREA, ITopologyDefinition topology)
        {
            QSMResult qSMResult = new QSMResult();

            GlobalPropertyInfo globalPropInfo;
            uint Audio_Poppress_Default_Topo_Id = 0x00010C68;

            /* Get Global Info */
            m_qwspFileManager.GetGlobalInfo(out globalPropInfo);

            // A null list from the global info means nothing refers to the topology, and the
            // method reports success.
            AudioTopologyList audioTopologyList = globalPropInfo.GetAudioPoppTopologyList();
            AudioTopologyList audTopologyList = new AudioTopologyList();

            if (audioTopologyList != null)
            {
                bool isModified = false;
                foreach (AudioTopology audioTopology in audioTopologyList.AudioTopologies)
                {
                    uint topologyId = audioTopology.TopologyId;
                    if (audioTopology.TopologyId == topology.TopologyID)
                    {
                        topologyId = Audio_Poppress_Default_Topo_Id;
                        isModified = true;
                    }

                    AudioTopology new_audioTopology = new AudioTopology(audioTopology.AppTypeId, topologyId);
                    audTopologyList.Add(new_audioTopology);
                }
                if (isModified)
                {
                    // Calibration data is updated for the new list before the global property is
                    // set. If the update fails, the method returns before the property is changed.
                    // The empty dictionary and 4u are passed as they stand.
                    qSMResult.Code = UpdateOneTableAudioPoppCaliberationDataForAppType(globalPropInfo, audTopologyList, new System.Collections.Generic.Dictionary<AppTypeInfo, AppTypeInfo>(), 4u);

                    if (QSM_RESULT.SUCCESS != qSMResult.Code)
                    {
                        return qSMResult;
                    }

                    // A false return from SetPropertyData is reported as
                    // FAILED_SET_DEVDESIGNER_INFO.
                    bool succ = globalPropInfo.SetPropertyData(ACDBV3GlobalPropertyPIDS.AUDPROC_STRM_TOPID, audTopologyList);
                    if (!succ)
                    {
                        qSMResult.Code = QSM_RESULT.FAILED_SET_DEVDESIGNER_INFO;
                        return qSMResult;
                    }
                }
            }
            qSMResult.LogSuccess();
            return qSMResult;
        }

        /// <summary>
        /// Per-device audio topology lists under AUDPROC_CMN_TOPID get the same rebuild-and-replace
        /// treatment as the LSM helper, with one fixed replacement ID for all directions.
        /// </summary>
        private QSMResult DeleteTopologyDataFromAudioTables(global::obviro.mm.avt.UtilityLib.Enums.AREA aREA, ITopologyDefinition topology)
        {
            QSMResult qSMResult = new QSMResult();

            List<DeviceProperties> deviceInfo;
            uint Default_Audio_Topo_Id = 0x00010312;

            /* Get all Devices */
            m_qwspFileManager.GetAllDeviceInfo(out deviceInfo);


            foreach (DeviceProperties devInfo in deviceInfo)
            {
                AudioTopologyList audioTopologyList = devInfo.GetAudioTopology();
                AudioTopologyList new_audtopologyList = new AudioTopologyList();

                if (audioTopologyList != null)
                {
                    bool isModified = false;
                    foreach (AudioTopology audioTopology in audioTopologyList.AudioTopologies)
                    {
                        uint topologyId = audioTopology.TopologyId;
                        if (audioTopology.TopologyId == topology.TopologyID)
                        {
                            topologyId = Default_Audio_Topo_Id;
                            isModified = true;
                        }

                        AudioTopology newaudioTopology = new AudioTopology(audioTopology.AppTypeId, topologyId);
                        new_audtopologyList.Add(newaudioTopology);
                    }

                    if (isModified)
                    {
                        DeviceProperties devProps = devInfo.Clone();
                        devProps.SetPropertyData(ACDBV3DevicePropertyPIDS.AUDPROC_CMN_TOPID, new_audtopologyList);
                        devProps.AddEditedProperty(ACDBV3DevicePropertyPIDS.AUDPROC_CMN_TOPID);
                        qSMResult = EditDeviceTopology(devInfo.DeviceId, devProps);
                        if (QSM_RESULT.SUCCESS != qSMResult.Code)
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, _DMW_LOG, "Error deleting audio topology for devID: " + devInfo.DeviceId);
                            return qSMResult;
                        }
                    }
                }
            }
            qSMResult.LogSuccess();
            return qSMResult;
        }
        #endregion

        #region IConversionWizardDataProcessor Members

        /// <summary>
        /// Copies into this session the ADSP module definitions that the topology uses but this
        /// session lacks, taking each one from the other session's definitions. Modules already
        /// present here are left unchanged.
        /// </summary>
        private QSMResult AddTopology(IQACTSessionManager otherSessionManager, ITopologyDefinition topology)
        {
            QSMResult qSMResult = new QSMResult();
            /* Get the Modules of Topology from other session */
            IList<IModuleDefinition> newModuleList = null;
            // Both module lists must load before any module is added. A failure in either returns
            // early with that result, and nothing is changed.
            qSMResult = otherSessionManager.GetDefinitionsFromSession(global::obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.ADSP,
                                                                      out newModuleList);
            if (qSMResult.Code != QSM_RESULT.SUCCESS)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _DMW_LOG,
                                    "Error getting module list from other session!");
                return qSMResult;
            }

            IList<IModuleDefinition> oldModuleList = null;
            qSMResult = GetDefinitionsFromSession(global::obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.ADSP, out oldModuleList);
            if (qSMResult.Code != QSM_RESULT.SUCCESS)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _DMW_LOG,
                                    "Error getting module list from this session!");
                return qSMResult;
            }

            // The check is by ModuleId: a module found in oldModuleList is skipped. Otherwise its
            // definition is looked up in newModuleList and added with ACTION_TYPE.ADD.
            foreach (IModuleDescription module in topology.ModuleList)
            {
                if (oldModuleList.FirstOrDefault(x => x.ModuleId == module.ModuleId) == null)
                {
                    var newModuleDef = newModuleList.FirstOrDefault(x => x.ModuleId == module.ModuleId);
                    // The result of UpdateModuleDefinition is not checked, so the method reports
                    // success once the loop finishes.
                    UpdateModuleDefinition(global::obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.ADSP,
                                           global::obviro.mm.avt.UtilityLib.Enums.ACTION_TYPE.ADD, newModuleDef);
                }
            }

            qSMResult.LogSuccess();
            return qSMResult;
        }

        #endregion

        #region IDiffMergeDataProcessor

        /// <summary>
        /// Pass-through to the workspace file manager. The QSMResult created first is replaced at
        /// once by the manager's result.
        /// </summary>
        public QSMResult SaveAcdbDeltaFile(QSMFileTypeInfo fileInfo, List<ParamTableInfo> comparisonData,
                                           string acdbDeltaFilePath, out string acdbDeltaFileNames)
        {
            var qsmResult = new QSMResult();
            qsmResult = m_qwspFileManager.SaveAcdbDeltaFile(fileInfo, comparisonData, acdbDeltaFilePath, out acdbDeltaFileNames);
            return qsmResult;
        }

        /// <summary>
        /// Pass-through. The caller's ACDBDeltaFileManager reference is handed on by ref, so the
        /// manager call may replace it.
        /// </summary>
        public QSMResult SetAcdbDeltaFileData(QSMFileTypeInfo fileInfo, DeltaParamTableInfo comparisonData,
                                              ref ACDBDeltaFileManager acdbDeltaFileManager)
        {
            var qsmResult = new QSMResult();
            qsmResult = m_qwspFileManager.SetAcdbDeltaFileData(fileInfo, comparisonData, ref acdbDeltaFileManager);
            return qsmResult;
        }

        /// <summary>
        /// Pass-through that saves data already gathered in acdbDeltaFileManager to
        /// acdbDeltaFilePath, returning the saved file names through acdbDeltaFileNames.
        /// </summary>
        public QSMResult SaveAcdbDeltaFileData(QSMFileTypeInfo fileInfo, string acdbDeltaFilePath,
                                               ACDBDeltaFileManager acdbDeltaFileManager, out string acdbDeltaFileNames)
        {
            var qsmResult = new QSMResult();
            qsmResult = m_qwspFileManager.SaveAcdbDeltaFileData(fileInfo, acdbDeltaFilePath, acdbDeltaFileManager,
                                                                out acdbDeltaFileNames);
            return qsmResult;
        }
        #endregion

        #region IMetaInfoDataProcessor members

        /// <summary>
        /// Reads every meta info entry from the global table into a list and returns an enumerator
        /// over it. The enumerator stays null unless the table definition exists and the index list
        /// loads.
        /// </summary>
        public QSM_RESULT GetAllMetaInfo(out IEnumerator<MetaInfo> metaInfoEnumerator)
        {
            metaInfoEnumerator = null;

            // Without a table definition the result is ERROR_TABLE_DEFINITION_NOT_FOUND, and no
            // file access is made.
            if (HasMetaInfoTable() == QSM_RESULT.SUCCESS)
            {
                List<MetaInfo> metaInfoList = new List<MetaInfo>();
                var result = new QSMResult();
                var primaryIndicesList = m_qwspFileManager.GetPrimaryIndicesListGlobalFile(META_INFO_TABLE_ID, ref result);

                if (result.Code != QSM_RESULT.SUCCESS)
                {
                    result.LogError(result.Code, "Unable to get the Indice Information from Table");
                    return result.Code;
                }

                // Only entries keyed by exactly one index value are read. Entries whose cal data
                // cannot be fetched are left out without failing the call, so the list may be
                // shorter than the index list.
                foreach (var pri in primaryIndicesList)
                {
                    if (pri.IdxValueList.Length == 1)
                    {
                        var idx = GetTableIndices(pri.IdxValueList[0]);
                        byte[] calData;
                        if (m_qwspFileManager.GetCalDataGlobalFile(META_INFO_TABLE_ID, idx, out calData).Code == QSM_RESULT.SUCCESS)
                        {
                            // The payload is logged as hyphen-separated hex bytes before the entry
                            // is stored with its ID.
                            result.LogSuccess(pri.ToString() + " Data: " + BitConverter.ToString(calData));
                            metaInfoList.Add(new MetaInfo(pri.IdxValueList[0], calData));
                        }
                    }
                }
                metaInfoEnumerator = new MetaInfoEnumerator(metaInfoList);
                return QSM_RESULT.SUCCESS;
            }

            return (QSM_RESULT.ERROR_TABLE_DEFINITION_NOT_FOUND);
        }

        /// <summary>
        /// Writes a new entry keyed by the meta info ID. It differs from SetMetaInfoData only in
        /// passing true as the last argument of SetCalDataGlobalFile.
        /// </summary>
        public QSM_RESULT AddMetaInfoData(MetaInfo metaInfo)
        {
            var idx = GetTableIndices(metaInfo.ID);
            QSMResult qResult = m_qwspFileManager.SetCalDataGlobalFile(META_INFO_TABLE_ID, idx, metaInfo.Payload, true);
            return qResult.Code;
        }

        /// <summary>
        /// Writes an existing entry keyed by the meta info ID, passing false as the last argument
        /// of SetCalDataGlobalFile.
        /// </summary>
        public QSM_RESULT SetMetaInfoData(MetaInfo metaInfo)
        {
            var idx = GetTableIndices(metaInfo.ID);
            QSMResult qResult = m_qwspFileManager.SetCalDataGlobalFile(META_INFO_TABLE_ID, idx, metaInfo.Payload, false);
            return qResult.Code;
        }

        /// <summary>
        /// Removes the cal data stored under this ID. Only metaInfo.ID is used, not the payload.
        /// </summary>
        public QSM_RESULT DeleteMetaInfoData(MetaInfo metaInfo)
        {
            var idx = GetTableIndices(metaInfo.ID);
            QSMResult qResult = m_qwspFileManager.RemoveCalData(META_INFO_TABLE_ID, idx);
            return qResult.Code;
        }

        /// <summary>
        /// Builds the one-key index that every meta info read, write and delete in this file uses,
        /// so all of them address the same row for a given ID.
        /// </summary>
        private static Indices GetTableIndices(uint metaInfoId)
        {
            var indices = new Indices(new Dictionary<TABLE_INDEX, UINT32>
                    {
                        { TABLE_INDEX.KEY, metaInfoId }
                    });
            return indices;
        }

        /// <summary>
        /// Checks whether META_INFO_TABLE_ID is among the loaded table definitions. The result of
        /// GetAllTableDefinitions is not checked before the list is searched.
        /// </summary>
        private QSM_RESULT HasMetaInfoTable()
        {
            List<TableDefinition> tableDefinitions;
            m_definitionsManager.GetAllTableDefinitions(out tableDefinitions);
            var tableDefinition = tableDefinitions.Find(item => item.TableID == META_INFO_TABLE_ID);

            if (tableDefinition == null)
            {
                return QSM_RESULT.ERROR_TABLE_DEFINITION_NOT_FOUND;
            }

            return QSM_RESULT.SUCCESS;
        }
        #endregion

        #region IOpenDSPDataProcessor

        /// <summary>
        /// Collects area, topology and module XML definitions and wraps them with feature flags and
        /// version numbers. Which module nodes are loaded depends on the workspace file version.
        /// Any failed lookup returns ERROR_XML_DEFINITIONS_NOT_FOUND with openDSPXmlDefinitions
        /// left null.
        /// </summary>
        public QSMResult GetOpenDSPInfo(out IOpenDSPXmlDefinitions openDSPXmlDefinitions)
        {
            openDSPXmlDefinitions = null;
            var qsmResult = new QSMResult();

            XmlNode generalNode;
            if (GetAllAreaDefinitions(out generalNode) != QSM_RESULT.SUCCESS)
            {
                qsmResult.LogError(QSM_RESULT.ERROR_XML_DEFINITIONS_NOT_FOUND, "Unable to get Area Definitions");
                return qsmResult;
            }

            XmlNode topologynode;
            if (GetAllTopologiesDefinitions(out topologynode) != QSM_RESULT.SUCCESS)
            {
                qsmResult.LogError(QSM_RESULT.ERROR_XML_DEFINITIONS_NOT_FOUND, "Unable to get Topology Definitions");
                return qsmResult;
            }

            // The version decides which of the three module nodes get filled. Nodes that are not
            // loaded stay null and are passed on as null.
            int workspaceFileVersion = GetWorkspaceFileVers();
            XmlNode modulenode1 = null, modulenode2 = null, modulenode3 = null;

            // From VER_6 on, one call fills modulenode1 and modulenode2 with ADSP module and
            // parameter definitions, and modulenode3 stays null.
            if (workspaceFileVersion >= (int)WorkspaceFileManager.WORKSPACE_VERSION.VER_6)
            {

                if (GetAllADSPModuleParameterDefinitions(out modulenode1, out modulenode2) != QSM_RESULT.SUCCESS)
                {
                    qsmResult.LogError(QSM_RESULT.ERROR_XML_DEFINITIONS_NOT_FOUND,
                                       "Unable to get ADSP moudle and parameter definitions");
                    return qsmResult;
                }
            }
            else
            {
                if (GetAllBlockDefinitions(out modulenode1) != QSM_RESULT.SUCCESS)
                {
                    qsmResult.LogError(QSM_RESULT.ERROR_XML_DEFINITIONS_NOT_FOUND, "Unable to get Block Definitions");
                    return qsmResult;
                }

                if (GetAllInterfaceDefinitions(out modulenode2) != QSM_RESULT.SUCCESS)
                {
                    qsmResult.LogError(QSM_RESULT.ERROR_XML_DEFINITIONS_NOT_FOUND, "Unable to get Interface Definitions");
                    return qsmResult;
                }

                // Below VER_4, the abView definitions are loaded into modulenode3 as well. For
                // example, a VER_5 workspace gets block and interface nodes, with modulenode3
                // null.
                if (workspaceFileVersion < (int)WorkspaceFileManager.WORKSPACE_VERSION.VER_4)
                {
                    if (GetAllAbViewDefinitions(out modulenode3) != QSM_RESULT.SUCCESS)
                    {
                        qsmResult.LogError(QSM_RESULT.ERROR_XML_DEFINITIONS_NOT_FOUND, "Unable to get abView Definitions");
                        return qsmResult;
                    }
                }
            }


            // The module nodes are passed in the order modulenode1, modulenode3, modulenode2, so
            // the third node goes before the second in the constructor.
            openDSPXmlDefinitions = new OpenDSPXmlDefinitions(generalNode, topologynode, modulenode1, modulenode3,
                                                 modulenode2, IsPervocoderDynamicTablePresent(), IsOpenDSPLsmSupported(),
                                                 IsAVCSTopologySupported(), m_qwspFileManager.IsWorkspaceFile, GetParamDesignerVers(), workspaceFileVersion);
            qsmResult.LogSuccess();
            return qsmResult;
        }

        #endregion
    }
}
