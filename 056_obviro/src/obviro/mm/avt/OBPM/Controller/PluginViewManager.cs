/*
 * Manages calibration views and tuning tools provided by MEF-imported feature plugins. Each view
 * is cached in a PluginViewCacheManager, keyed by calibration mode, table indices and operator ID.
 * The first request for a key picks a plugin whose metadata lists the module ID, falling back to
 * plugins that list UInt32.MaxValue. It then has that plugin build the view and caches it, so
 * later payload, status and data-complete calls reach the same control. Module UI persistence data
 * goes out through GetUIPersistDataEvent before a view is created and comes back through
 * SetUIPersistDataEvent after its payload is read. Tuning tools are addressed by the plugin's
 * position in the imported list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;

using com.obviro.mm.avt.qact.OBPMSessionManager;

using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.OBPM.Controller.PluginManager;
using System.Reflection;
using obviro.mm.avt.Diagnostics.Logging;


namespace obviro.mm.avt.OBPM.Controller
{
    public class PluginViewManager : PluginImporter, IPluginManager, IPM_CalibrationView, IPM_TuningTool
    {
        #region Member Variables

        /// <summary>
        /// Marked for MEF ImportMany, so it is filled by composition; GetKymeraCalibrationView
        /// filters it on the MID values in each plugin's metadata.
        /// </summary>
        [ImportMany(typeof(IFeaturePlugin))]
        public IEnumerable<Lazy<IFeaturePlugin, IFPMultiMeta>> m_CV_PluginList;

        /// <summary>
        /// Both tuning-tool methods walk this sequence in order, and a plugin's position in it is
        /// the key they share.
        /// </summary>
        [ImportMany(typeof(IFP_TuningTool))]
        public IEnumerable<Lazy<IFP_TuningTool>> m_CV_PluginTuningToolList;

        CALMODE m_mode;

        /// <summary>
        /// Given to plugins when they build calibration views and tuning tool windows.
        /// </summary>
        private FeaturePluginHost m_WDSPFPHost;
        private PluginViewCacheManager m_PVCMgr;

        private IBaseController _baseController;

        private string[] m_PPathList = new string[] { @".\plugin\featureplugin" };

        #endregion

        #region Events

        /// <summary>
        /// Raised with the module ID and the module data by ref, so a handler can replace the data
        /// object; it fires only when a handler is attached.
        /// </summary>
        public event DelegateGetUIPersistData GetUIPersistDataEvent;
        public event DelegateSetUIPersistData SetUIPersistDataEvent;

        #endregion

        #region Constructor

        public PluginViewManager(CALMODE mode, IBaseController baseController)
        {
            m_mode = mode;
            _baseController = baseController;

            // The cache manager and plugin host are owned here and released in Dispose.
            m_PVCMgr = new PluginViewCacheManager();
            m_WDSPFPHost = new FeaturePluginHost(baseController, new WDSPDefinitionsManager(baseController));
        }

        #endregion  //Constructor

        #region Public Methods

        public bool InitializePluginManager()
        {
            PopulatePluginList();

            return true;
        }

        public bool UninitializePluginManager()
        {
            UnloadPlugins();

            return true;
        }

        public bool ReinitializePlugins(Dictionary<UInt32, List<UInt32>> InUseMID_VersionMap)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Private Methods

        private void TranlateSelectedIndices(Dictionary<TABLE_INDEX, UInt32> m_allSelectedIndicesWithoutPID,
            out Dictionary<CALTABLE_INDEX, UInt32> indicesList)
        {
            indicesList = new Dictionary<CALTABLE_INDEX, uint>();
            // Each key is converted by its numeric value and each value is copied unchanged, so a
            // TABLE_INDEX member maps to the CALTABLE_INDEX member with the same number.
            foreach (KeyValuePair<TABLE_INDEX, UInt32> kvp in m_allSelectedIndicesWithoutPID)
            {
                TABLE_INDEX indexKey = kvp.Key;
                indicesList.Add((CALTABLE_INDEX)indexKey, kvp.Value);
            }
        }

        private void TranlateSelectedIndices(Dictionary<CALTABLE_INDEX, UInt32> m_allSelectedIndicesWithoutPID,
            out Dictionary<TABLE_INDEX, UInt32> indicesList)
        {
            indicesList = new Dictionary<TABLE_INDEX, uint>();
            foreach (KeyValuePair<CALTABLE_INDEX, UInt32> kvp in m_allSelectedIndicesWithoutPID)
            {
                CALTABLE_INDEX indexKey = kvp.Key;
                indicesList.Add((TABLE_INDEX)indexKey, kvp.Value);
            }
        }
        /// <summary>
        /// Collapses plugin results into two outcomes: SUCCESS yields a default OBPMRESULT, and
        /// every other code becomes FAILURE with ERROR_CODE.UNKOWN, keeping only the plugin's
        /// description text.
        /// </summary>
        private OBPMRESULT TranslateFPResultToOBPMResult(FPResult fpResult)
        {
            OBPMRESULT returnStatus = new OBPMRESULT();

            switch (fpResult.Code)
            {
                case FPResult.ERROR_CODE.SUCCESS:
                    break;
                default:
                    {
                        returnStatus.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, fpResult.Description);
                        break;
                    }
            }
            return returnStatus;
        }

        #endregion

        #region IPluginManager Interfaces

        /// <summary>
        /// Reads the current payload from an already cached view; it never creates a view, so a
        /// cache miss returns failure with moduleData still null.
        /// </summary>
        public OBPMRESULT GetModuleData(CALMODE calMode, Dictionary<TABLE_INDEX, UInt32> indices, UInt32 opID, out IModuleData moduleData)
        {
            moduleData = null;
            CALIBRATION_MODE mode = (CALIBRATION_MODE)calMode;
            Dictionary<CALTABLE_INDEX, UInt32> indicesWithoutPID;
            TranlateSelectedIndices(indices, out indicesWithoutPID);
            IFeaturePlugin featurePlugin = null;
            ICalViewControl iCalViewControl = null;
            FPResult fpresult;

            if (m_PVCMgr.TryGetControl(mode, indicesWithoutPID, opID, out iCalViewControl, out featurePlugin))
            {
                fpresult = iCalViewControl.GetPayloadFromView(out moduleData);

                if (fpresult.Code == FPResult.ERROR_CODE.SUCCESS)
                {
                    Dictionary<CALTABLE_INDEX, UInt32> Indices;
                    // The module ID is needed to tell SetUIPersistDataEvent which module the
                    // payload belongs to; a missing MODULE index turns a successful read into an
                    // error, though moduleData is already filled.
                    TranlateSelectedIndices(indices, out Indices);

                    UInt32 MID;

                    if (Indices.TryGetValue(CALTABLE_INDEX.MODULE, out MID))
                    {
                        if (SetUIPersistDataEvent != null)
                        {
                            SetUIPersistDataEvent(MID, ref moduleData);
                        }
                    }
                    else
                    {
                        fpresult = new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKNOWN_INDICE_COMBINATION, "Unable to find Module Id in Indice Combination");
                    }
                }

                return TranslateFPResultToOBPMResult(fpresult);
            }
            else
            {
                OBPMRESULT result = new OBPMRESULT();
                result.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Unable to find View for that particular Indices");
                return result;
            }
        }

        #endregion   //IpluginManager Interfaces

        #region IPM_CalibrationView Interfaces

        /// <summary>
        /// Cache hit: pushes moduleData into the existing control. Cache miss: picks a plugin,
        /// builds a new control and caches it. Any action other than UPDATE or REFRESH on a hit
        /// returns a default-constructed FPResult.
        /// </summary>
        private FPResult GetKymeraCalibrationView(ICalViewDataContext calViewDataContext, Dictionary<CALTABLE_INDEX, UInt32>
            indices, UInt32 opID, IModuleData moduleData, out ICalViewControl calViewControl, ECALIBRATIOVIEWACTION calibviewAction)
        {
            IFeaturePlugin featurePlugin = null;

            OBPMRESULT returnStatus = new OBPMRESULT();

            if (m_PVCMgr.TryGetControl(calViewDataContext.Mode, indices, opID, out calViewControl, out featurePlugin))
            {
                FPResult m_fpresult = new FPResult();

                if (calibviewAction == ECALIBRATIOVIEWACTION.UPDATE)
                    m_fpresult = calViewControl.UpdatePayloadToView(moduleData);
                else if (calibviewAction == ECALIBRATIOVIEWACTION.REFRESH)
                {
                    // Refreshing is an optional capability: only controls that implement
                    // IConfigurableCalViewControl support it, and the rest report
                    // UNSUPPORTED_SERVICES.
                    IConfigurableCalViewControl iConfigurableCalViewControl = calViewControl as IConfigurableCalViewControl;
                    if (iConfigurableCalViewControl != null)
                        m_fpresult = iConfigurableCalViewControl.RefreshPayloadToView(moduleData);
                    else
                        m_fpresult = new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_SERVICES, "View does not support refresh");
                }

                return m_fpresult;
            }
            else
            {
                UInt32 MID;

                // A new view cannot be matched to a plugin without the module ID, so the MODULE
                // index is required on a cache miss.
                if (!indices.TryGetValue(CALTABLE_INDEX.MODULE, out MID))
                {
                    return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKNOWN_INDICE_COMBINATION, "Unable to find Module Id in Indice Combination");
                }

                List<IFeaturePlugin> featurePluginList = null;

                // For example, with MID 5 the plugins whose metadata lists 5 are chosen. Only when
                // none do are plugins listing UInt32.MaxValue used. In either case only the first
                // match builds the view.
                featurePluginList = (from e in m_CV_PluginList where e.Metadata.MID.Contains(MID) select e.Value).ToList();
                if (featurePluginList.Count == 0)
                {
                    featurePluginList = (from e in m_CV_PluginList where e.Metadata.MID.Contains(UInt32.MaxValue) select e.Value).ToList();
                }

                if (featurePluginList.Count > 0)
                {
                    if (GetUIPersistDataEvent != null)
                    {
                        // Gives handlers a chance to supply or swap the module data before the
                        // plugin builds the view from it.
                        GetUIPersistDataEvent(MID, ref moduleData);
                    }

                    FPResult fpresult = featurePluginList[0].hCalibrationView.GetCalibrationView(calViewDataContext, m_WDSPFPHost, indices, moduleData, out calViewControl);

                    if (fpresult.Code == FPResult.ERROR_CODE.SUCCESS)
                    {
                        ICalViewsHolder holder = calViewControl as ICalViewsHolder;

                        if (holder != null)
                            holder.SetHelpButtonVisibility(Visibility.Visible);

                        // A failure to cache is only logged; the new view is still returned. Later
                        // calls for the same key will not find it, and a further
                        // GetCalibrationView would build another view.
                        if (!m_PVCMgr.AddView(DSP_TYPE.KYMERA, calViewDataContext.Mode, indices, opID, calViewControl, featurePluginList[0]))
                            Logger.Instance.Log(LogMsgTypes.Error, "PVM", "Failed to add View to cache");

                    }

                    return fpresult;
                }
            }
            // Reached only when neither a MID match nor a UInt32.MaxValue plugin exists.
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_MID, "Unable to find Suitable Feature Plugin to get the View");

        }

        public OBPMRESULT GetCalibrationView(DSP_TYPE dspType, ICalViewDataContext calViewDataContext,
                                                    Dictionary<CALTABLE_INDEX, UInt32> indices, UInt32 opID, IModuleData moduleData,
                                                    out ICalViewControl calViewControl, ECALIBRATIOVIEWACTION calibviewAction = ECALIBRATIOVIEWACTION.UPDATE)
        {
            FPResult fpresult = new FPResult();
            // Only KYMERA views are served; any other DSP type gets a null control and an
            // UNSUPPORTED_SERVICES result, which the translation reports as a generic failure.
            if (dspType == DSP_TYPE.KYMERA)
            {
                fpresult = GetKymeraCalibrationView(calViewDataContext, indices, opID, moduleData, out calViewControl, calibviewAction);
            }
            else
            {
                calViewControl = null;
                fpresult = new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_SERVICES,
                    "CodecPlugin is not supposed to query any other DSP Type Calibration Views");
            }

            return TranslateFPResultToOBPMResult(fpresult);
        }

        public OBPMRESULT GetCalibrationViewStatus(CALMODE calMode, Dictionary<TABLE_INDEX, UInt32> indices, UInt32 opID,
            out CALVIEW_STATUS viewStatus)
        {
            // Preset so that a cache miss reports CVS_UNINITIALIZED along with the failure result.
            viewStatus = CALVIEW_STATUS.CVS_UNINITIALIZED;
            CALIBRATION_MODE mode = (CALIBRATION_MODE)calMode;
            Dictionary<CALTABLE_INDEX, UInt32> indicesWithoutPID;
            TranlateSelectedIndices(indices, out indicesWithoutPID);
            IFeaturePlugin featurePlugin = null;
            ICalViewControl iCalViewControl = null;
            FPResult fpresult;

            if (m_PVCMgr.TryGetControl(mode, indicesWithoutPID, opID, out iCalViewControl, out featurePlugin))
            {
                fpresult = iCalViewControl.GetCalibrationViewStatus(out viewStatus);
                return TranslateFPResultToOBPMResult(fpresult);
            }
            else
            {
                OBPMRESULT result = new OBPMRESULT();
                result.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Unable to find Suitable Feature Plugin to get the View");
                return result;
            }
        }

        public OBPMRESULT SetDataComplete(CALMODE calMode, Dictionary<TABLE_INDEX, UInt32> indices, UInt32 opID)
        {
            CALIBRATION_MODE mode = (CALIBRATION_MODE)calMode;
            Dictionary<CALTABLE_INDEX, UInt32> indicesWithoutPID;
            TranlateSelectedIndices(indices, out indicesWithoutPID);
            IFeaturePlugin featurePlugin = null;
            ICalViewControl iCalViewControl = null;
            FPResult fpresult;

            // Acts only on a view already in the cache; nothing is created here.
            if (m_PVCMgr.TryGetControl(mode, indicesWithoutPID, opID, out iCalViewControl, out featurePlugin))
            {
                fpresult = iCalViewControl.SetDataComplete(true, string.Empty);
                return TranslateFPResultToOBPMResult(fpresult);
            }
            else
            {
                OBPMRESULT result = new OBPMRESULT();
                result.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Unable to find Suitable Feature Plugin to get the View");
                return result;
            }
        }

        #endregion //IPM_CalibrationView Interfaces

        #region IPM_TuningTool implementations
        public OBPMRESULT GetTuningToolList(out Dictionary<UInt32, Dictionary<UInt32, string>> FPDLLName_TTNameList_Map)
        {
            FPDLLName_TTNameList_Map = new Dictionary<uint, Dictionary<uint, string>>();
            // Counts every plugin in the sequence, including ones whose list call fails, so the
            // keys match the positions GetTuningToolWindow walks. For example, if the first plugin
            // fails and the second succeeds, the map holds only key 1.
            UInt32 featurePluginKey = 0;

            foreach (Lazy<IFP_TuningTool> FeaturePlugin in m_CV_PluginTuningToolList)
            {
                IList<ITuningToolInfo> TuningToolslist;
                // Reading Value creates the plugin instance on first use.
                FPResult result = FeaturePlugin.Value.GetTuningToolsList(out TuningToolslist);
                if (result.Code == FPResult.ERROR_CODE.SUCCESS && TuningToolslist != null)
                {
                    FPDLLName_TTNameList_Map.Add(featurePluginKey, new Dictionary<uint, string>());
                    foreach (ITuningToolInfo info in TuningToolslist)
                    {
                        // A plugin that reports the same TuningToolId twice makes Add throw.
                        FPDLLName_TTNameList_Map[featurePluginKey].Add(info.TuningToolId, info.DisplayName);
                    }
                }
                else
                {
                    OBPMRESULT obpmResult = TranslateFPResultToOBPMResult(result);
                    Logger.Instance.Log(LogMsgTypes.Warning, "PVM", "Failed to get tuning tool list", obpmResult.Message, Logger.Instance.MainLogControlId);
                }
                featurePluginKey++;
            }
            // Per-plugin failures are only logged, so the result is always a default OBPMRESULT,
            // even when the map is empty.
            return new OBPMRESULT();
        }

        public OBPMRESULT GetTuningToolWindow(UInt32 featurePluginKey, UInt32 tuningToolId, out Window TTWindow)
        {
            UInt32 featurePluginIndex = 0;
            TTWindow = null;
            OBPMRESULT ret = new OBPMRESULT();

            // Finds the plugin by counting positions in the same way GetTuningToolList assigns
            // keys; a key at or past the list length falls through to the failure below.
            foreach (Lazy<IFP_TuningTool> FeaturePlugin in m_CV_PluginTuningToolList)
            {
                if (featurePluginIndex == featurePluginKey)
                {

                    FPResult result = FeaturePlugin.Value.GetTuningToolWindow(tuningToolId, m_WDSPFPHost, out TTWindow);
                    ret = TranslateFPResultToOBPMResult(result);
                    return ret;
                }
                featurePluginIndex++;
            }
            ret.SetResult(RESULT.FAILURE, "No tuning tool found ");
            return ret;
        }

        #endregion

        #region Dispose

        public void Dispose()
        {
            // The view cache is released before the plugin host.
            if (m_PVCMgr != null)
                m_PVCMgr.Dispose();

            if (m_WDSPFPHost != null)
                m_WDSPFPHost.Dispose();
        }

        #endregion
    }
}
