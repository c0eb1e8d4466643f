/*
 * Builds and serves system default data for the session, updates topology-sequence global
 * properties, and implements the WHS data-processor members. InitSystemDefaultData collects tier,
 * volume-step, PID-version and algorithm-direction values from m_definitionsManager, and volume
 * levels and carrier id from the workspace global info, then creates m_systemDefaultDataManager
 * and hooks its PID-payload callback to GetPIDPredefinitionPayload. The GetSystemDefaultData*
 * methods initialise that manager on first use. DisposeSystemDefaultData unhooks and drops it, so
 * a later call builds a fresh one. UpdateAreaInTopologySequence rewrites up to three stored
 * topology encodings, using GetUpdatedTopologyConfig to set or clear one area bit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.SystemDefaultDataManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS;
using ResourcesLibrary;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    internal partial class QACTSessionManager : IACDBDataValidator,
                                        IModuleDiscoveryDataProcessor,
                                        IQACTSessionManager,
                                        IACDBDataProcessor,
                                        IAMDBDataProcessor,
                                        IBatchcopyDataProcessor,
                                        ICodecDataProcessor,
                                        IConversionWizardDataProcessor,
                                        IDefinitionsProvider,
                                        IDeviceDesignerDataProcessor,
                                        IDisposable,
                                        IWHSDeviceDesignerDataProcessor,
                                        IDiffMergeDataProcessor,
                                        IMetaInfoDataProcessor,
                                        IOpenDSPDataProcessor,
                                        ISystemDefaultDataProcessor,
                                        IWHSDataProcessor
    {
        #region ISystemDefaultDataProcessor
        /// <summary>
        /// Refuses to run twice: a second call reports ERROR_INVALID_SESSION_STATE until
        /// DisposeSystemDefaultData has set the manager back to null. If an exception is thrown
        /// before the constructor returns, the field stays null, so a later lazy call retries the
        /// whole initialisation.
        /// </summary>
        public QSMResult InitSystemDefaultData()
        {
            QSMResult result = new QSMResult();

            if (this.m_systemDefaultDataManager != null)
            {
                result.LogError(QSM_RESULT.ERROR_INVALID_SESSION_STATE, "DefaultData already initialized.");
                return result;
            }

            try
            {
                #region systemDefaultDataManager variables

                // get the tier gain default data from definitions manager
                uint tierId = 0;

                // get ascending tier info
                bool bAscendingVol = false;
                // These fallbacks (not ascending, -3 dB minimum) apply only when there is no
                // definitions manager; otherwise the out-parameter calls below overwrite them.
                bool bAscendingVoice = false;
                double minAudioVolInDB = -3d;
                double minVoiceToStrInDB = -3d;

                // get version info
                Dictionary<IACDBVersionInfo, Dictionary<uint, uint>> pidAssociations = null;

                // get direction info
                Dictionary<uint, DIRECTION> algoBlockDirMap = new Dictionary<uint, DIRECTION>();

                // Without a definitions manager the tier id stays 0, pidAssociations stays null
                // and the direction map stays empty, and the manager is still built from those
                // values.
                QSM_RESULT tierResult;
                TierDefinition defaultTier;
                if (this.m_definitionsManager != null)
                {
                    // get the tier gain default data from definitions manager
                    tierResult = m_definitionsManager.GetTierDefinition(out defaultTier);
                    // The tier id is taken only on success; any other tier result leaves it at 0
                    // without failing initialisation.
                    if (tierResult == QSM_RESULT.SUCCESS)
                    {
                        tierId = defaultTier.TierID;
                    }

                    // get ascending tier info
                    m_definitionsManager.GetAudioVolStepIsAscending(out bAscendingVol, out minAudioVolInDB);
                    m_definitionsManager.GetVoiceVolStepIsAscending(out bAscendingVoice, out minVoiceToStrInDB);

                    // get version info
                    pidAssociations = new Dictionary<IACDBVersionInfo, Dictionary<uint, uint>>(new AcdbVersionInfo.DictionaryKeyComparer());
                    m_definitionsManager.GetPIDsVersions(out pidAssociations);

                    // get direction info
                    m_definitionsManager.GetAllAlgorithmBlockDirections(out algoBlockDirMap);
                }

                // set default volume levels
                uint voiceTotalVolLvl = 6;
                // Default levels (6 voice, 16 audio) and carrier 0 are kept when there is no
                // workspace manager or GetGlobalInfo does not succeed.
                uint audioTotalVolLvl = 16;

                // set default carrier id 
                uint carrierId = 0;

                // get values from the workspace file
                GlobalPropertyInfo globalInfo = null;
                if (this.m_qwspFileManager != null)
                {
                    // result now refers to the object returned by GetGlobalInfo, and the
                    // LogSuccess or LogError further down is recorded on that same object.
                    result = this.m_qwspFileManager.GetGlobalInfo(out globalInfo);
                    if (result.Code == QSM_RESULT.SUCCESS)
                    {
                        // Only the audio level lookup is guarded here; an exception from the voice
                        // level or carrier lookup reaches the outer catch and fails the whole
                        // initialisation.
                        try
                        {
                        audioTotalVolLvl = globalInfo.GetAudioVolumeLevels().VolumeLevel;
                        }
                        catch (Exception)
                        {
                            // keep the default audio volume levels
                        }

                        voiceTotalVolLvl = globalInfo.GetVoiceVolumeLevels().VolumeLevel;
                        carrierId = globalInfo.GetCarrierID();
                    }
                }

                #endregion systemDefaultDataManager variables

                // globalInfo is passed even when it is null, which happens when no workspace
                // manager exists or the lookup failed.
                this.m_systemDefaultDataManager = new SystemDefaultDataManager(pidAssociations,
                                                                               algoBlockDirMap,
                                                                               carrierId,
                                                                               tierId,
                                                                               bAscendingVol,
                                                                               bAscendingVoice,
                                                                               minAudioVolInDB,
                                                                               minVoiceToStrInDB,
                                                                               voiceTotalVolLvl,
                                                                               audioTotalVolLvl,
                                                                               globalInfo);

                // subscribe to pid predefinition data provider
                this.m_systemDefaultDataManager.OnGetPIDPredefinitionPayload +=
                    new GetPIDPredefinitionPayload(this.GetPIDPredefinitionPayload);

                result.LogSuccess();
            }
            catch (Exception e)
            {
                // The exception message is appended directly after the period, with no separator.
                result.LogError(QSM_RESULT.ERROR_INVALID_SESSION_STATE, "Could not initialize SystemDefaultData in current session state." + e.Message);
            }

            return result;
        }
        #endregion

        #region internal functions
        /// <summary>
        /// Callback for the default-data manager. A missing definitions manager and any non-success
        /// lookup both collapse to ERROR_INVALID_SESSION_STATE with a null payload, so the
        /// definitions manager's specific error code is not passed on.
        /// </summary>
        private QSM_RESULT GetPIDPredefinitionPayload(uint PID, uint PIDVer, out byte[] payload)
        {
            if (this.m_definitionsManager != null)
            {
                QSMResult result = this.m_definitionsManager.GetPIDDefinitionDefaultPayload(PID, PIDVer, out payload);
                if (result.Code == QSM_RESULT.SUCCESS)
                {
                    return QSM_RESULT.SUCCESS;
                }
            }

            payload = null;
            return QSM_RESULT.ERROR_INVALID_SESSION_STATE;
        }

        /// <summary>
        /// Each of the three encodings (plain module sequence, with instance ids, with instance and
        /// processor ids) is updated only if its global property currently has data. For a topology
        /// id that is absent, a new entry is added whose config starts from 0. The method reports
        /// success even when none of the properties exist.
        /// </summary>
        QSMResult UpdateAreaInTopologySequence(AREA area, ACTION_TYPE actionType, ITopologyDefinition topDef)
        {
            QSMResult result = new QSMResult();
            byte[] topSeqIDInfo = null;
            GetGlobalPropertyData(_AVCS_TOPO_SEQ_PROPERTY, out topSeqIDInfo);
            if (topSeqIDInfo != null)
            {
                AVCSTopologySeqInfo topologySequenceInfo = new AVCSTopologySeqInfo(topSeqIDInfo);

                // Matching is by topology id only; only the first match is used.
                AVCSTopoDefStruct existingTopology = topologySequenceInfo.TopList.FirstOrDefault<AVCSTopoDefStruct>(x => x.TopID == topDef.TopologyID);
                if (existingTopology != null)
                {
                    // The stored config keeps all its other area bits; only the bit for this area
                    // changes.
                    uint updatedTopologyConfig = GetUpdatedTopologyConfig(area, actionType, existingTopology.Topo_config);
                    AVCSTopoDefStruct newTopology = new AVCSTopoDefStruct(existingTopology.TopID, updatedTopologyConfig);
                    // The module list of the plain sequence is rebuilt from topDef, so it replaces
                    // whatever modules the stored entry had.
                    foreach (ModuleSequenceInfo moduleSeqInfo in topDef.ModuleSequenceList)
                    {
                        AVCSModuleInfo module = new AVCSModuleInfo(moduleSeqInfo.ModuleId);
                        newTopology.ADD(module);
                    }

                    // The entry is removed before the replacement is added, so the list holds one
                    // entry for this topology id instead of two.
                    topologySequenceInfo.RemoveTopologyById(existingTopology.TopID);
                    topologySequenceInfo.ADD(newTopology);

                    SetGlobalPropertyData(_AVCS_TOPO_SEQ_PROPERTY, topologySequenceInfo.GeneratePayload());
                }
                else
                {
                    // Starting from 0 means SET produces a config with only this area's bit set,
                    // and CLEAR produces 0.
                    uint updatedTopologyConfig = GetUpdatedTopologyConfig(area, actionType, 0u);
                    AVCSTopoDefStruct newTopology = new AVCSTopoDefStruct(topDef.TopologyID, updatedTopologyConfig);
                    foreach (ModuleSequenceInfo moduleSeqInfo in topDef.ModuleSequenceList)
                    {
                        AVCSModuleInfo module = new AVCSModuleInfo(moduleSeqInfo.ModuleId);
                        newTopology.ADD(module);
                    }

                    topologySequenceInfo.ADD(newTopology);

                    SetGlobalPropertyData(_AVCS_TOPO_SEQ_PROPERTY, topologySequenceInfo.GeneratePayload());
                }
            }

            byte[] topSeqWInstanceInfo = null;
            GetGlobalPropertyData(_AVCS_TOPO_SEQ_WITH_INSTANCE_PROPERTY, out topSeqWInstanceInfo);
            if (topSeqWInstanceInfo != null)
            {
                AVCSTopoSeqWithInstanceInfo topSeqWithInstanceInfo = new AVCSTopoSeqWithInstanceInfo(topSeqWInstanceInfo);

                AVCSTopoDefStructureWithInstance existingTopologyInstanceSequence = topSeqWithInstanceInfo.TopList.FirstOrDefault<AVCSTopoDefStructureWithInstance>(x => x.TopID == topDef.TopologyID);
                if (existingTopologyInstanceSequence != null)
                {
                    uint updatedTopologyConfig = GetUpdatedTopologyConfig(area, actionType, existingTopologyInstanceSequence.Topo_config);
                    AVCSTopoDefStructureWithInstance newTopologyInstanceSequence = new AVCSTopoDefStructureWithInstance(existingTopologyInstanceSequence.TopID, updatedTopologyConfig);
                    // Unlike the other two encodings, an existing instance-sequence entry keeps
                    // its stored module and instance pairs; topDef's modules are used only when
                    // creating a new entry.
                    foreach (AVCSModuleInstanceInfo mdInsInfo in existingTopologyInstanceSequence.ModInfoList)
                    {
                        AVCSModuleInstanceInfo module = new AVCSModuleInstanceInfo(mdInsInfo.ModID, mdInsInfo.InstanceID);
                        newTopologyInstanceSequence.ADD(module);
                    }

                    topSeqWithInstanceInfo.RemoveTopologyById(existingTopologyInstanceSequence.TopID);
                    topSeqWithInstanceInfo.ADD(newTopologyInstanceSequence);

                    SetGlobalPropertyData(_AVCS_TOPO_SEQ_WITH_INSTANCE_PROPERTY, topSeqWithInstanceInfo.GeneratePayload());
                }
                else
                {
                    uint updatedTopologyConfig = GetUpdatedTopologyConfig(area, actionType, 0u);
                    AVCSTopoDefStructureWithInstance newTopologyInstanceSequence = new AVCSTopoDefStructureWithInstance(topDef.TopologyID, updatedTopologyConfig);
                    foreach (ModuleSequenceInfo moduleSeqInfo in topDef.ModuleSequenceList)
                    {
                        // InstanceId is nullable and read with .Value, so every module in topDef
                        // must carry an instance id; otherwise InvalidOperationException is thrown
                        // and nothing in this method catches it.
                        AVCSModuleInstanceInfo module = new AVCSModuleInstanceInfo(moduleSeqInfo.ModuleId, moduleSeqInfo.InstanceId.Value);
                        newTopologyInstanceSequence.ADD(module);
                    }

                    topSeqWithInstanceInfo.ADD(newTopologyInstanceSequence);

                    SetGlobalPropertyData(_AVCS_TOPO_SEQ_WITH_INSTANCE_PROPERTY, topSeqWithInstanceInfo.GeneratePayload());
                }
            }

            byte[] topSeqWithProcIDInfo = null;
            GetGlobalPropertyData(_AVCS_TOPO_SEQ_WITH_PROC_ID_PROPERTY, out topSeqWithProcIDInfo);
            if (topSeqWithProcIDInfo != null)
            {
                AVCSTopoSeqWithProcIDInfo topSeqWithProcIDLibInfo = new AVCSTopoSeqWithProcIDInfo(topSeqWithProcIDInfo);

                AVCSTopoDefStructureWithProcID existingTopologyProcIDSequence = topSeqWithProcIDLibInfo.TopList.FirstOrDefault<AVCSTopoDefStructureWithProcID>(x => x.TopID == topDef.TopologyID);
                if (existingTopologyProcIDSequence != null)
                {
                    uint updatedTopologyConfig = GetUpdatedTopologyConfig(area, actionType, existingTopologyProcIDSequence.Topo_config);
                    AVCSTopoDefStructureWithProcID newTopologyProcIDSequence = new AVCSTopoDefStructureWithProcID(existingTopologyProcIDSequence.TopID, updatedTopologyConfig);
                    foreach (ModuleSequenceInfo moduleSeqInfo in topDef.ModuleSequenceList)
                    {
                        // Both InstanceId and ProcId must be present on every module in topDef,
                        // for the same reason as in the instance encoding.
                        AVCSModuleProcIDInfo module = new AVCSModuleProcIDInfo(moduleSeqInfo.ModuleId, moduleSeqInfo.InstanceId.Value, moduleSeqInfo.ProcId.Value);
                        newTopologyProcIDSequence.ADD(module);
                    }

                    topSeqWithProcIDLibInfo.RemoveTopologyById(existingTopologyProcIDSequence.TopID);
                    topSeqWithProcIDLibInfo.ADD(newTopologyProcIDSequence);

                    SetGlobalPropertyData(_AVCS_TOPO_SEQ_WITH_PROC_ID_PROPERTY, topSeqWithProcIDLibInfo.GeneratePayload());
                }
                else
                {
                    uint updatedTopologyConfig = GetUpdatedTopologyConfig(area, actionType, 0u);
                    AVCSTopoDefStructureWithProcID newTopologyProcIDSequence = new AVCSTopoDefStructureWithProcID(topDef.TopologyID, updatedTopologyConfig);
                    foreach (ModuleSequenceInfo moduleSeqInfo in topDef.ModuleSequenceList)
                    {
                        AVCSModuleProcIDInfo module = new AVCSModuleProcIDInfo(moduleSeqInfo.ModuleId, moduleSeqInfo.InstanceId.Value, moduleSeqInfo.ProcId.Value);
                        newTopologyProcIDSequence.ADD(module);
                    }

                    topSeqWithProcIDLibInfo.ADD(newTopologyProcIDSequence);

                    SetGlobalPropertyData(_AVCS_TOPO_SEQ_WITH_PROC_ID_PROPERTY, topSeqWithProcIDLibInfo.GeneratePayload());
                }
            }

            result.LogSuccess();
            return result;
        }

        /// <summary>
        /// Only ACTION_BIT_AREA_SET and ACTION_BIT_AREA_CLEAR change the value; any other action
        /// returns the input unchanged. Example with current 5 (binary 0101): setting bit 1 gives 7
        /// (0111), and clearing bit 2 gives 1 (0001). C# masks a uint shift count to its low five
        /// bits, so a position of 33 acts like 1.
        /// </summary>
        uint GetUpdatedTopologyConfig(AREA area, ACTION_TYPE actionType, uint currentTopologyConfig)
        {
            uint updatedTopologyConfig = currentTopologyConfig;
            int bitPosition = GetBitPositionByAreaType(area);

            if (actionType == ACTION_TYPE.ACTION_BIT_AREA_SET)
            {
                updatedTopologyConfig |= (1U << bitPosition);
            }
            else if (actionType == ACTION_TYPE.ACTION_BIT_AREA_CLEAR)
            {
                updatedTopologyConfig &= ~(1U << bitPosition);
            }

            return updatedTopologyConfig;
        }
        #endregion

        #region IWHSDataProcessor

        /// <summary>
        /// The session manager itself implements IWHSDataProcessor, so the handle is this object.
        /// </summary>
        public IWHSDataProcessor WHSDataProcessorHandle
        {
            get { return this; }
        }

        /// <summary>
        /// Only the three device index types resolve to a name, through the device-designer lookup.
        /// On that lookup's failure the name is null and its code is returned. Every other index
        /// type gives a null name and ERROR_UNKNOWN.
        /// </summary>
        QSM_RESULT IWHSDataProcessor.GetIndexName(uint indexId, TABLE_INDEX indexType, out string indexName)
        {
            switch (indexType)
            {
                case TABLE_INDEX.DEVICE:
                case TABLE_INDEX.DEVICE_RX:
                case TABLE_INDEX.DEVICE_TX:
                    DeviceProperties device;
                    QSMResult qResult = WHSDeviceDesignerDataProcessor.GetDeviceProperties(indexId, out device);

                    if (qResult.Code == QSM_RESULT.SUCCESS)
                    {
                        indexName = device.GetDeviceName();
                    }
                    else
                    {
                        indexName = null;
                    }
                    return (qResult.Code);
            }

            indexName = null;
            return (QSM_RESULT.ERROR_UNKNOWN);
        }

        QSM_RESULT IWHSDataProcessor.GetModuleDefinition(uint moduleId, out IModuleDefinition moduleDefinition)
        {
            // Only the result code of the definitions-manager call is passed back to the caller.
            return (m_definitionsManager.GetWHSModuleDefinition(moduleId, out moduleDefinition, false).Code);
        }

        QSM_RESULT IWHSDataProcessor.GetWHSFileBinaryData(out byte[] binData)
        {
            // Returns the workspace manager's whole binary data and its result code unchanged.
            return (m_qwspFileManager.GetWholeACDBBinaryData(out binData));
        }

        /// <summary>
        /// This method will generate default workspace file for WHS use case. 
        /// It creates global info blocks by including only those default keyIDs which are needed for WHS emulation use case 
        /// and creates soundmodel block by including only default image file name.
        /// </summary>
        public QSMResult GenerateDefaultWspFileForOnlineModeWHS(string dirPath, string imgFileName, ref string defaultWspFilePath)
        {
            // The sound-model list holds only the single image file name given by the caller.
            List<string> modelFiles = new List<string>();
            modelFiles.Add(imgFileName);

            // The output path is assigned before generation, so the caller receives it even if
            // GenerateDefaultWspFile fails. The file name is always WorkspaceFile.qwsp inside
            // dirPath.
            defaultWspFilePath = Path.Combine(dirPath, "WorkspaceFile.qwsp");
            return WorkspaceFileManager.GenerateDefaultWspFile(defaultWspFilePath, "6", modelFiles);
        }
        #endregion

        #region System Definition Interface
        /// <summary>
        /// Expects an initialised manager, since it is dereferenced without a check. The handler is
        /// removed and the field cleared whatever ClearSystemDefaultDataCache returns, and that
        /// result is what the caller gets. After this, the next lazy Get or InitSystemDefaultData
        /// call builds a new manager.
        /// </summary>
        public QSMResult DisposeSystemDefaultData()
        {
            QSMResult result = this.m_systemDefaultDataManager.ClearSystemDefaultDataCache();

            // unsubscribe to pid predefinition data provider
            this.m_systemDefaultDataManager.OnGetPIDPredefinitionPayload -=
                new GetPIDPredefinitionPayload(this.GetPIDPredefinitionPayload);
            this.m_systemDefaultDataManager = null;

            return result;
        }

        public QSMResult GetSystemDefaultData(AcdbTableDefaultDataInfo defltDataInfo, out byte[] payload)
        {
            // Initialization is done lazily on first use. If it fails the manager stays null and
            // its error result is returned.
            if (this.m_systemDefaultDataManager == null)
            {
                // Success is judged by whether the field was assigned, not by the returned code.
                // On success initResult is dropped and the manager's own result is returned.
                QSMResult initResult = ((ISystemDefaultDataProcessor)this).InitSystemDefaultData();
                if (this.m_systemDefaultDataManager == null)
                {
                    payload = null;
                    return initResult;
                }
            }

            return this.m_systemDefaultDataManager.GetSystemDefaultData(defltDataInfo, out payload);
        }

        /// <summary>
        /// Same lazy-initialisation pattern as the ACDB-table overload, for default data that is
        /// not tied to an ACDB table.
        /// </summary>
        public QSMResult GetSystemDefaultData(NoneAcdbTableDefaultDataInfo defltDataInfo, out byte[] payload)
        {
            if (this.m_systemDefaultDataManager == null)
            {
                QSMResult initResult = ((ISystemDefaultDataProcessor)this).InitSystemDefaultData();
                if (this.m_systemDefaultDataManager == null)
                {
                    payload = null;
                    return initResult;
                }
            }
            return this.m_systemDefaultDataManager.GetSystemDefaultData(defltDataInfo, out payload);
        }

        /// <summary>
        /// Same lazy-initialisation pattern; the PID and version go straight to the manager's
        /// per-PID lookup.
        /// </summary>
        public QSMResult GetSystemDefaultDataForPID(uint PID, uint pidVers, out byte[] payload)
        {
            if (this.m_systemDefaultDataManager == null)
            {
                QSMResult initResult = ((ISystemDefaultDataProcessor)this).InitSystemDefaultData();
                if (this.m_systemDefaultDataManager == null)
                {
                    payload = null;
                    return initResult;
                }
            }
            return this.m_systemDefaultDataManager.GetSystemDefaultDataForPID(PID, pidVers, out payload);
        }

        /// <summary>
        /// The carrier id is not stored and success is always reported. The carrier used for
        /// default data comes only from the workspace global info read during initialisation.
        /// </summary>
        public QSMResult SetCarrier(uint carrierID)
        {
            QSMResult qResult = new QSMResult();

            qResult.LogSuccess();
            return qResult;
        }

        /// <summary>
        /// The level count is not stored and success is always reported. Audio levels come from the
        /// workspace global info at initialisation, or the default of 16.
        /// </summary>
        public QSMResult SetTotalAudioVolumeLevels(uint num_levels)
        {
            QSMResult qResult = new QSMResult();

            qResult.LogSuccess();
            return qResult;
        }

        /// <summary>
        /// The level count is not stored and success is always reported. Voice levels come from the
        /// workspace global info at initialisation, or the default of 6.
        /// </summary>
        public QSMResult SetTotalVoiceVolumeLevels(uint num_levels)
        {
            QSMResult qResult = new QSMResult();

            qResult.LogSuccess();
            return qResult;
        }
        #endregion
        /// <summary>
        /// Static and shared by all instances; it holds a single codec name.
        /// </summary>
        private static readonly List<string> FamilyACodecsList =
             new List<string>
                    {
                        "WCD9310"
                    };

        /// <summary>
        /// Orders by TableID in ascending order and fits Comparison&lt;BatchCopyIndices&gt;, for
        /// example for List.Sort. Equal ids return 0, and List.Sort does not keep the original
        /// order of such ties.
        /// </summary>
        private static int CompareByTableID(BatchCopyIndices x, BatchCopyIndices y)
        {
            return x.TableID.CompareTo(y.TableID);
        }

        private static partial class IndexNameResolver
        {

            // Each index type that table definitions name, under the column name they give it
            // (for PARAM "param_id"; table 15's "Feature_id" is applied per table), with the enum
            // name as its readable name.
            static Dictionary<TABLE_INDEX, IndexDisplayNames> m_IdxNameDisplayNameMap = TableDefinition.IndexTypes.ToDictionary(
                idxType => idxType, idxType => new IndexDisplayNames(TableDefinition.GetDisplayNameForTableIndex(idxType), idxType.ToString()));
            /// <summary>
            /// It has no initializer here, so it is null until something assigns it.
            /// </summary>
            static Dictionary<string, TABLE_INDEX> idxNameTypeReverseMap;
            // Value names are looked up and cached by GetIndexName; none are known beforehand.
            static Dictionary<TABLE_INDEX, Dictionary<uint, string>> indexTypeValueNameMap = new Dictionary<TABLE_INDEX, Dictionary<uint, string>>();
        }
    }
}
