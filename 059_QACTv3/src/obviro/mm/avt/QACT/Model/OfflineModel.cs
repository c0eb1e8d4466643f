/*
 * Offline model that forwards calibration and topology edits to the session manager held in
 * m_qactSessionManager. Nearly every method turns the QSMResult it gets into a QACTRESULT: any
 * code other than SUCCESS becomes FAILURE with the session manager's log message, and otherwise a
 * new QACTRESULT is returned as created. The constructor sets offline mode and builds the codec
 * plugin host, using this object as the data processor when none is passed. SetCustomCVDData
 * writes the new custom CVD global property first and then adds or removes calibration data for
 * it, restoring the old property value if any step fails. InitializeCodecPlugin starts the codec
 * plugin host with a codec name read from the loaded ACDB files.
 */
namespace obviro.mm.avt.QACT.Model
{
    using System;
    using System.Collections.Generic;
    using System.Xml;

    using obviro.mm.avt.CodecPluginHost;
    using obviro.mm.avt.QACT.Controller;

    using com.obviro.mm.avt.qact.QACTSessionManagerNS;
    using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
    using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
    using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.OpenDSPDataProcessor;
    using ACDBDataProcessor = com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
    using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
    using obviro.mm.avt.UtilityLib.Enums;


    public class OfflineModel : QACTModel
    {
        /// <summary>
        /// Passing this as the default requires the model itself to be an
        /// ICodecPluginDataProcessor. The host is built here, so it exists before
        /// InitializeCodecPlugin uses it.
        /// </summary>
        public OfflineModel(QACT_v3.CodecPluginHost.ICodecPluginDataProcessor codecPluginDataProcessor = null)
        {
            m_mode = MODELMODE.OFFLINE;

            //If parameter is not passed create this default object
            if (codecPluginDataProcessor == null)
            {
                codecPluginDataProcessor = this;    //Send current object
            }
            // Initialize QACT Module
            m_codecPluginHost = new QACTCodecPluginHost(false, codecPluginDataProcessor);
        }

        /// <summary>
        /// Follows the forwarding pattern described above; a failure carries the session manager's
        /// log message unchanged.
        /// </summary>
        public QACTRESULT SetOpenDSPItems(ModifiedOpenDSPItem item, List<XmlNode> openDSPDefList)
        {
            QACTRESULT res = new QACTRESULT();
            QSMResult result = m_qactSessionManager.SetOpenDSPInfo(item, openDSPDefList);
            if(result.Code != QSM_RESULT.SUCCESS)
            {
                res.SetResult(RESULT.FAILURE, result.LogMessage);
            }
            return res;
        }

        public QACTRESULT IsADSP_MDW_Supported()
        {
            QACTRESULT res = new QACTRESULT();
            // The query goes through the module discovery handle, not the session manager itself.
            // Any non-SUCCESS code is reported as FAILURE, so the caller gets a single outcome
            // either way.
            QSMResult result = m_qactSessionManager.ModuleDiscoveryDataProcessorHandle.IsADSP_MDW_Supported();
            if(result.Code != QSM_RESULT.SUCCESS)
            {
                res.SetResult(RESULT.FAILURE, result.LogMessage);
            }
            return res;
        }

        public QACTRESULT SetSequenceGlobalData(XmlNode audioTopologySeqInfoXml)
        {
            QACTRESULT res = new QACTRESULT();
            QSMResult result = m_qactSessionManager.SetAudioSequenceInfo(audioTopologySeqInfoXml);
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                res.SetResult(RESULT.FAILURE, result.LogMessage);
            }
            return res;
        }

        /// <summary>
        /// resultSummary is filled by the session manager and handed back as is: for each action
        /// type, a map from topology definition to a bool.
        /// </summary>
        internal QACTRESULT SetTopologyDefinitions( Dictionary<ACTION_TYPE, IList<ITopologyDefinition>> actionTypeToTopologiesListMap,
                                                    out Dictionary<ACTION_TYPE, Dictionary<ITopologyDefinition, bool>> resultSummary )
        {
            QACTRESULT res = new QACTRESULT();
            QSMResult result = m_qactSessionManager.SetTopologyDefinitions(actionTypeToTopologiesListMap, out resultSummary);
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                res.SetResult(RESULT.FAILURE, result.LogMessage);
            }
            return res;

        }

        internal QACTRESULT SetTopologyUIInfo(uint topologyId, ITopologyUIInfo topologyUIInfo)
        {
            QACTRESULT res = new QACTRESULT();
            QSMResult result = m_qactSessionManager.SetTopologyUIInfo(topologyId, topologyUIInfo);
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                res.SetResult(RESULT.FAILURE, result.LogMessage);
            }
            return res;

        }

        /// <summary>
        /// Same shape as SetTopologyDefinitions, except the input is grouped by AREA first and then
        /// by action type.
        /// </summary>
        internal QACTRESULT SetAreaDefinitions( Dictionary<AREA, Dictionary<ACTION_TYPE, IList<ITopologyDefinition>>> actionTypeToAreaListMap,
                                                out Dictionary<ACTION_TYPE,Dictionary<ITopologyDefinition, bool>> resultSummary )
        {
            QACTRESULT res = new QACTRESULT();
            QSMResult result = m_qactSessionManager.SetAreaDefinitions(actionTypeToAreaListMap, out resultSummary);
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                res.SetResult(RESULT.FAILURE, result.LogMessage);
            }
            return res;
        }

        /// <summary>
        /// Forwards the swap of one module's instance id inside one topology.
        /// </summary>
        internal QACTRESULT ModifyInstanceIdForModuleInTopology(uint topologyId, uint moduleId, uint oldInstanceId, uint newInstanceId)
        {
            QACTRESULT res = new QACTRESULT();
            QSMResult result = m_qactSessionManager.ModifyInstanceIdForModuleInTopology(topologyId, moduleId, oldInstanceId, newInstanceId);
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                res.SetResult(RESULT.FAILURE, result.LogMessage);
            }
            return res;
        }

        /// <summary>
        /// Cases by enabled flags (old -&gt; new): off -&gt; on removes the other feature's data
        /// and adds every combination with newlyAddedModule true; on -&gt; on diffs the lists,
        /// removes dropped combinations and then adds new ones with false; new off removes the
        /// custom feature data if it was on, then adds the feature calibration data again. The
        /// thrown exceptions only jump to the rollback, and result still holds the failing step's
        /// message. Calibration changes made before a failure are left in place; only the property
        /// is restored.
        /// </summary>
        internal override QACTRESULT SetCustomCVDData(ACDBDataProcessor.CustomCVDCombinationsList newCustomCVDData)
        {
            QACTRESULT result = new QACTRESULT();
            ACDBDataProcessor.GlobalPropertyInfo globalInfo = null;
            result = GetAllGlbalProperties(out globalInfo);
            if(result.Result != RESULT.SUCCESS)
            {
                return result;
            }
            // The old value must be captured before the property is overwritten, because both the
            // diff and the rollback need it.
            ACDBDataProcessor.CustomCVDCombinationsList oldCustomCVDData = globalInfo.GetCustomCVDConfigData();
            globalInfo.SetPropertyData(ResourcesLibrary.ACDBV3GlobalPropertyPIDS.CUSTOM_CVD_COMBINATIONS_GLOBAL_PROPERTY, newCustomCVDData);
            bool newlyAddedModule = false;
            try
            {
                if(newCustomCVDData.IsEnabled)
                {
                    newlyAddedModule = true;
                    if(!oldCustomCVDData.IsEnabled)
                    {
                        newlyAddedModule = true;
                        // Its returned QACTRESULT is not stored, so the adds below run whatever it
                        // returns.
                        RemoveOBVIROFeatureData();
                        // The first combination that fails stops the loop and triggers the
                        // rollback.
                        foreach (var c in newCustomCVDData.CustomCombinationList)
                        {
                            result = AddDataForNewCVDCombination(c, newlyAddedModule);
                            if(result.Result != RESULT.SUCCESS)
                            {
                                throw new Exception();
                            }
                        }
                    }
                    else
                    {
                        newlyAddedModule = false;
                        List<ACDBDataProcessor.CustomCVDCombination> toBeAdded, toBeDeleted;
                        Diff(oldCustomCVDData, newCustomCVDData, out toBeAdded, out toBeDeleted);
                        // Deletions run before additions.
                        foreach (ACDBDataProcessor.CustomCVDCombination combination in toBeDeleted)
                        {
                            result = RemoveDataForCVDCombination(combination);
                            if(result.Result != RESULT.SUCCESS)
                            {
                                throw new Exception();
                            }
                        }
                        foreach (ACDBDataProcessor.CustomCVDCombination combination in toBeAdded)
                        {
                            result = AddDataForNewCVDCombination(combination, newlyAddedModule);
                            if(result.Result != RESULT.SUCCESS)
                            {
                                throw new Exception();
                            }
                        }

                    }
                }
                else
                {
                    // This branch also runs when both flags are off, so the feature calibration
                    // data is added again in that case.
                    if(!newCustomCVDData.IsEnabled)
                    {
                        if(oldCustomCVDData.IsEnabled)
                        {
                            result = RemoveCustomFeatureData();
                            if(result.Result != RESULT.SUCCESS)
                            {
                                throw new Exception();
                            }
                        }
                        // A failure here sets result to FAILURE with the session manager's log
                        // message before the rollback.
                        QSMResult qsmRes = m_qactSessionManager.AddOBVIROFeatureCalibData();
                        if(qsmRes.Code != QSM_RESULT.SUCCESS)
                        {
                            result.SetResult(RESULT.FAILURE, qsmRes.LogMessage);
                            throw new Exception();
                        }
                    }
                }
                
            }
            catch (Exception)
            {
                // Any exception raised in the try leads here, not only the deliberate ones. If the
                // restore succeeds, the step's failure result is returned; if it fails, the
                // message is replaced by the property message.
                bool newResult = globalInfo.SetPropertyData(ResourcesLibrary.ACDBV3GlobalPropertyPIDS.CUSTOM_CVD_COMBINATIONS_GLOBAL_PROPERTY, oldCustomCVDData);
                if(newResult)
                {
                    return result;
                }
                else
                {
                    result.SetResult(RESULT.FAILURE, "Failed to set CUSTOM CVD global property data.");
                }
            }

            return result;
        }

        /// <summary>
        /// Both removals are attempted even when the first one fails, and either failure marks the
        /// result FAILURE.
        /// </summary>
        private QACTRESULT RemoveOBVIROFeatureData()
        {
            QACTRESULT result = new QACTRESULT();
            QSMResult qsmRes = m_qactSessionManager.RemoveBBWEConfigModule();
            if (qsmRes.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, qsmRes.LogMessage);
            }
            qsmRes = m_qactSessionManager.RemoveOBVIROFeaturesCalibData();
            if (qsmRes.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, qsmRes.LogMessage);
            }
            return result;
        }

        /// <summary>
        /// Same two-step shape as the method above, applied to the custom module and its
        /// calibration data.
        /// </summary>
        private QACTRESULT RemoveCustomFeatureData()
        {
            QACTRESULT result = new QACTRESULT();
            QSMResult qsmRes = m_qactSessionManager.RemoveCustomBWEConfigModule();
            if (qsmRes.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, qsmRes.LogMessage);
            }
            qsmRes = m_qactSessionManager.RemoveCustomFeatureCalibData();
            if (qsmRes.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, qsmRes.LogMessage);
            }
            return result;
        }

        /// <summary>
        /// Example: files [TARGET, X] start the host with X's codec name and return its result;
        /// [TARGET] alone returns true without starting the host; an empty list returns false. The
        /// rest parameter is not used here.
        /// </summary>
        protected override bool InitializeCodecPlugin(ref QACTRESULT rest)
        {
            List<IACDBFileInfo> aCDBFilesInfoList;
            m_qactSessionManager.GetACDBFilesInfo(out aCDBFilesInfoList);

            if (aCDBFilesInfoList.Count > 0)
			{
                bool isLegacyACDBS = false;
                foreach (IACDBFileInfo item in aCDBFilesInfoList)
                {
                    //Target files are skipped; the codec name is taken from the first other file
                    if (FILE_CATEGORY.ACDB_TARGET != item.FileType)
                    {
                        string codecName = item.VersionInfo.CodecName;
                        return m_codecPluginHost.InitCodecPluginHost(codecName);
                    }
                }
                if(isLegacyACDBS)
                {
                    return false;
                }
                else
                {
                    return true;
                }
			}

            return false;
        }

        /// <summary>
        /// Forwards newlyAddedModule unchanged; SetCustomCVDData passes true when custom CVD goes
        /// from off to on and false for additions to an already enabled list.
        /// </summary>
        internal override QACTRESULT AddDataForNewCVDCombination( ACDBDataProcessor.CustomCVDCombination newCombination, bool newlyAddedModule)
        {
            QACTRESULT result = new QACTRESULT();
            QSMResult qsmRes = m_qactSessionManager.AddDataForNewCVDCombination(newCombination, newlyAddedModule);
            if (qsmRes.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, qsmRes.LogMessage);
            }
            return result;
        }

        /// <summary>
        /// Despite its name, newCombination is the combination whose data is removed.
        /// </summary>
        internal override QACTRESULT RemoveDataForCVDCombination( ACDBDataProcessor.CustomCVDCombination newCombination)
        {
            QACTRESULT result = new QACTRESULT();
            QSMResult qsmRes = m_qactSessionManager.RemoveDataForCVDCombination(newCombination);
            if (qsmRes.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, qsmRes.LogMessage);
            }
            return result;
        }

        /// <summary>
        /// Example: old {A, B}, new {B, C} gives toBeAdded {C} and toBeDeleted {A}. Matching uses
        /// Contains/Remove, so it depends on CustomCVDCombination's Equals, and Remove drops only
        /// the first match: old {A, A} with new {A} leaves toBeDeleted {A}.
        /// </summary>
        private void Diff(ACDBDataProcessor.CustomCVDCombinationsList oldCustomCVDData, ACDBDataProcessor.CustomCVDCombinationsList newCustomCVDData, out List<ACDBDataProcessor.CustomCVDCombination> toBeAdded, out List<ACDBDataProcessor.CustomCVDCombination> toBeDeleted)
        {
            toBeAdded = new List<ACDBDataProcessor.CustomCVDCombination>();
            // Copied, so removing from toBeDeleted does not change the old list stored in the
            // global property.
            toBeDeleted = new List<ACDBDataProcessor.CustomCVDCombination>(oldCustomCVDData.CustomCombinationList);

            foreach (ACDBDataProcessor.CustomCVDCombination c in newCustomCVDData.CustomCombinationList)
            {
                if(!oldCustomCVDData.CustomCombinationList.Contains(c))
                {
                    toBeAdded.Add(c);
                }
                else
                {
                    toBeDeleted.Remove(c);
                }
            }


        }

    }
}
