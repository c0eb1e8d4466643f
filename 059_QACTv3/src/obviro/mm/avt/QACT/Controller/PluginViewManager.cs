/*
 * Builds, caches and queries plugin-supplied calibration views, topology blocks, tuning-tool
 * windows and comparison controls for modules identified by a module ID (MID). Feature plugins
 * arrive through MEF ImportMany. Each request uses the first plugin whose metadata lists the MID,
 * and falls back to plugins that list uint.MaxValue. On the ADSP and WHS paths, and for topology
 * and comparison, that happens only when the license manager whitelists the MID. New views are
 * stored in a PluginViewCacheManager keyed by calibration mode and indices, and most later calls
 * (module data, status, selected index, data complete, batch copy) work only on a view already in
 * that cache. Static and private helpers at the end convert between TABLE_INDEX and CALTABLE_INDEX
 * keys and from FPResult to QACTRESULT.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using global::QACT.QACTView;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.QACT.Controller.PluginManager;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;



namespace obviro.mm.avt.QACT.Controller
{
    /// <summary>
    /// One object serves the calibration-view, tuning-tool and diff-merge interfaces, so all three
    /// share the same imported plugin lists and the same ADSP plugin host.
    /// </summary>
    public class PluginViewManager : PluginImporter, PluginManager.IPluginManager, PluginManager.IPM_CalibrationView, PluginManager.IPM_TuningTool, PluginManager.IPM_DiffMerge, IDisposable
    {
        #region imported plugins
        /// <summary>
        /// Filled by MEF composition with exported IFeaturePlugin parts, each wrapped in Lazy so
        /// the plugin object is created only when Value is read. Metadata.MID lists the module IDs
        /// a plugin handles, and uint.MaxValue in that list marks a fallback plugin. Enumeration
        /// order decides which plugin wins, because callers take element [0] of the filtered list.
        /// </summary>
        [System.ComponentModel.Composition.ImportMany(typeof(IFeaturePlugin))]
        public IEnumerable<Lazy<IFeaturePlugin, PluginImporter.IFPMultiMeta>> m_CV_PluginList;

        /// <summary>
        /// The position of each entry in this sequence is the key that GetTuningToolList hands out
        /// and that GetTuningToolWindow counts back to, so both rely on the same enumeration order.
        /// </summary>
        [System.ComponentModel.Composition.ImportMany(typeof(IFP_TuningTool))]
        public IEnumerable<Lazy<IFP_TuningTool>> m_CV_PluginTuningToolList;
        #endregion

        #region private variables
        /// <summary>
        /// Set at construction; the methods below take their calibration mode from their arguments
        /// or from view contexts instead.
        /// </summary>
        private CALMODE m_mode;
        /// <summary>
        /// ADSP host, created in the constructor; it is also handed to topology blocks, tuning-tool
        /// windows and the raw-payload comparison.
        /// </summary>
        private FeaturePluginHost m_ADSPFPHost;
        private FeaturePluginHost m_WDSPFPHost;
        /// <summary>
        /// Not built in the constructor: GetWHSCalibrationView creates it on first need because it
        /// depends on the codec plugin host, and a failed attempt leaves it null so the next call
        /// tries again.
        /// </summary>
        private FeaturePluginHost m_WHSFPHost;
        /// <summary>
        /// Cache of live views keyed by calibration mode and indices, each also tagged with its DSP
        /// type so views can be listed or cleared per DSP and module.
        /// </summary>
        private PluginViewCacheManager m_PVCMgr;
        private IBaseController _baseController;
        #endregion

        #region events
        /// <summary>
        /// Raised for licensed ADSP views in offline or online mode so a subscriber can fill or
        /// replace moduleData, passed by ref, with persisted UI data before the view is built.
        /// </summary>
        public event PluginManager.DelegetGetUIPersistData GetUIPersistDataEvent;
        /// <summary>
        /// WDSP counterpart, whose handler also receives the instance ID and the module and param
        /// indices.
        /// </summary>
        public event PluginManager.DelegetGetUIPersistDataWDSP GetWDSPUIPersistDataEvent;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates the view cache and the ADSP and WDSP plugin hosts, each with its own definitions
        /// manager bound to baseController; the WHS host is left null here.
        /// </summary>
        public PluginViewManager(CALMODE mode, IBaseController baseController)
        {
            m_mode = mode;
            this._baseController = baseController;
            m_PVCMgr = new PluginViewCacheManager();
            m_ADSPFPHost = new FeaturePluginHost(baseController, new ADSPDefinitionsManager(baseController));
            m_WDSPFPHost = new FeaturePluginHost(baseController, new WDSPDefinitionsManager(baseController));
        }
        #endregion

        #region PluginManager.interface Members
        /// <summary>
        /// Returns true regardless of what PopulatePluginList does.
        /// </summary>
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

        /// <summary>
        /// Loads the deployed plugins again; every plugin found is loaded, so none in use is
        /// missed.
        /// </summary>
        public bool ReinitializePlugins(Dictionary<uint, List<uint>> InUseMID_VersionMap)
        {
            // Unloads, then populates again; the InUseMID_VersionMap argument is not read here.
            UnloadPlugins();
            PopulatePluginList();
            return true;
        }

        #endregion

        #region PM_CalibrationViewPlugin.interface members

        /// <summary>
        /// To Get View Model Data
        /// </summary>
        /// <param name="calMode"></param>
        /// <param name="indices"></param>
        /// <param name="moduleData"></param>
        /// <returns></returns>
        public QACTRESULT GetModuleData(CALMODE calMode, Dictionary<TABLE_INDEX, uint> indices, out IModuleData moduleData)
        {
            // moduleData stays null on every path except the one where a cached view answers.
            moduleData = null;
            // CALMODE is cast to CALIBRATION_MODE by numeric value, so the two enums must keep
            // matching member values.
            CALIBRATION_MODE CalMode = (CALIBRATION_MODE)calMode;
            Dictionary<CALTABLE_INDEX, uint> CalIndices;
            TranslateSelectedIndices(indices, out CalIndices);
            IFeaturePlugin IFP = null;
            ICalViewControl calViewControl = null;

            //if control is already cached return 
            if (m_PVCMgr.TryGetControl(CalMode, CalIndices, out calViewControl, out IFP))
            {
                FPResult fpResult = calViewControl.GetPayloadFromView(out moduleData);

                // On failure the view's result is passed straight back, with moduleData as the
                // view left it and no filtering applied.
                if (fpResult.Code == FPResult.ERROR_CODE.SUCCESS)
                {
                    //filter module data based on calibration mode an supported configs
                    IModuleDefinition modDef = null;
                    // The definition comes from the ADSP definitions manager for the MODULE index;
                    // indexing CalIndices throws KeyNotFoundException if MODULE is absent.
                    m_ADSPFPHost.hDefinitionsManager.GetModuleDefinition(CalIndices[CALTABLE_INDEX.MODULE], out modDef);

                    moduleData.FilterModuleDataBasedOnCalMode(CalMode, modDef);
                }

                return TranslateFPResultToQACTResult(fpResult);
            }

            QACTRESULT result = new QACTRESULT();
            // Reached when no view is cached for this mode and these indices.
            result.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Unable to find View for that particular Indices");
            return result;
        }

        /// <summary>
        /// Resolves a WHS view. A cached view for the same mode and indices is reused and only
        /// given the new moduleData. Otherwise the MID is read from the indices and a plugin is
        /// chosen. The WHS host is created if needed, and a new view is built and cached. Unlike
        /// the ADSP path, no persisted UI data is merged in.
        /// </summary>
        public FPResult GetWHSCalibrationView(ICalViewDataContext calViewDataContext, Dictionary<CALTABLE_INDEX, uint> indices, IModuleData moduleData, out ICalViewControl calViewControl)
        {
            IFeaturePlugin IFP = null;
            QACTRESULT tempResult = new QACTRESULT();

            //if control is already cached return 
            if (m_PVCMgr.TryGetControl(calViewDataContext.Mode, indices, out calViewControl, out IFP))
            {
                // Reusing the cached control keeps one view per mode and index set; the caller
                // gets the control's own FPResult.
                return calViewControl.UpdatePayloadToView(moduleData);
            }

            uint MID;
            if (!indices.TryGetValue(CALTABLE_INDEX.MODULE, out MID))
            {
                // A missing MODULE index fails with UNSUPPORTED_MID before any plugin or license
                // lookup.
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_MID, "Unable to find Module Id in Indice Combination");
            }

            List<IFeaturePlugin> lstCalViewPlugins = null;

            // Plugins that name this MID exactly, in import order.
            lstCalViewPlugins = (from i in this.m_CV_PluginList where i.Metadata.MID.Contains(MID) select i.Value).ToList();
            // The license check runs even when an exact plugin exists, and the result decides both
            // fallback and whether a view is built at all.
            bool isMIDWhitelisted = this._baseController.LicMgrHandle.IsModuleWhiteListed(MID);
            Logger.Instance.Log(LogMsgTypes.Information, LOG_TAG, "MID to be displayed is " + ConverterUtils.ConvertUInt32ToString(MID) + " which is " + (isMIDWhitelisted == true ? "whitelisted" : "blacklisted"));

            if (lstCalViewPlugins.Count == 0)
            {
                if (isMIDWhitelisted)
                {
                    // Fallback is tried only for whitelisted MIDs. Example: if MID 4096 is
                    // whitelisted and has no exact plugin, the first uint.MaxValue plugin is used.
                    // If the same MID is not whitelisted, the list stays empty and the call ends
                    // at the not-licensed message.
                    lstCalViewPlugins = (from i in this.m_CV_PluginList where i.Metadata.MID.Contains(uint.MaxValue) select i.Value).ToList();
                }
            }

            //used if we dont find a whitelisted MID in plugins
            if (lstCalViewPlugins.Count > 0)
            {
                // A non-whitelisted MID that does have an exact plugin skips this block and also
                // ends at the not-licensed error below.
                if (isMIDWhitelisted)
                {
                    if (m_WHSFPHost == null)
                    {
                        CodecPluginHost.QACTCodecPluginHost qactCodecPluginHost;
                        // Either a non-success result or a null host aborts, with calViewControl
                        // set to null and m_WHSFPHost still null.
                        if (_baseController.GetCodecPluginHost(out qactCodecPluginHost).Result != RESULT.SUCCESS || qactCodecPluginHost == null)
                        {
                            calViewControl = null;
                            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Unable to get Handle of CodecPluginHost");
                        }
                        else
                        {
                            WHSDefinitionsManager whsDefManager = new WHSDefinitionsManager(qactCodecPluginHost);
                            m_WHSFPHost = new FeaturePluginHost(_baseController, whsDefManager);
                        }
                    }

                    // Only the first plugin in the list is asked, even when several match.
                    FPResult res = lstCalViewPlugins[0].hCalibrationView.GetCalibrationView(calViewDataContext, m_WHSFPHost, indices, moduleData, out calViewControl);

                    if (res.Code == FPResult.ERROR_CODE.SUCCESS)
                    {
                        // A cache failure is only logged: the new view still goes back to the
                        // caller, but later lookups by mode and indices will not find it.
                        if (!m_PVCMgr.AddView(DSP_TYPE.WHS, calViewDataContext.Mode, indices, calViewControl, lstCalViewPlugins[0]))
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, "PVM", "Failed to add View to cache");
                        }
                    }
                    return res;
                }
            }

            // Reached only for non-whitelisted MIDs. The message uses the module's display name
            // when the WHS definition has one, and otherwise the MID converted to a string.
            if (!isMIDWhitelisted)
            {
                IModuleDefinition modDefinition = null;
                this._baseController.GetModuleDefinition(DSP_TYPE.WHS, MID, out modDefinition);
                string modName = null;

                if (modDefinition != null && modDefinition.ModuleDisplayName != null)
                {
                    modName = modDefinition.ModuleDisplayName;
                }
                else
                {
                    modName = ConverterUtils.ConvertUInt32ToString(MID);
                }

                string str = modName + " is not licensed!\n\nPlease contact QACT Support if you would like to tune this module.";
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, str);
            }

            // Whitelisted MID with neither an exact nor a fallback plugin.
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Unable to find Suitable Feature Plugin to get the View");
        }

        /// <summary>
        /// Same flow as the WHS path except that there is no license check. Fallback plugins are
        /// tried for any MID with no exact match, and the WDSP host always exists from
        /// construction.
        /// </summary>
        public FPResult GetWDSPCalibrationView(ICalViewDataContext calViewDataContext, Dictionary<CALTABLE_INDEX, uint> indices, IModuleData moduleData, out ICalViewControl calViewControl)
        {
            IFeaturePlugin IFP = null;
            QACTRESULT tempResult = new QACTRESULT();


            //if control is already cached return 
            if (m_PVCMgr.TryGetControl(calViewDataContext.Mode, indices, out calViewControl, out IFP))
            {
                return calViewControl.UpdatePayloadToView(moduleData);
            }

            uint MID;
            if (!indices.TryGetValue(CALTABLE_INDEX.MODULE, out MID))
            {
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_MID, "Unable to find Module Id in Indice Combination");
            }

            List<IFeaturePlugin> lstCalViewPlugins = (from i in this.m_CV_PluginList where i.Metadata.MID.Contains(MID) select i.Value).ToList();

            if (lstCalViewPlugins.Count == 0)
            {
                // Fallback plugins are used here for any MID, licensed or not.
                lstCalViewPlugins = (from i in this.m_CV_PluginList where i.Metadata.MID.Contains(uint.MaxValue) select i.Value).ToList();
            }

            if (lstCalViewPlugins.Count > 0)
            {
                // Persisted data is merged only in offline and online modes; other modes build the
                // view from moduleData as given.
                if (calViewDataContext.Mode == CALIBRATION_MODE.CM_OFFLINE || calViewDataContext.Mode == CALIBRATION_MODE.CM_ONLINE)
                {
                    if (GetWDSPUIPersistDataEvent != null)
                    {
                        //get ALL AUD CAL PARAMS
                        uint iID = indices[CALTABLE_INDEX.INSTANCE];
                        // INSTANCE, MODULE and PARAM must all be present in indices here, or the
                        // indexer throws KeyNotFoundException. The instance ID travels separately,
                        // and only MODULE and PARAM are passed as session indices.
                        Dictionary<TABLE_INDEX, uint> sessionIndices = new Dictionary<TABLE_INDEX, uint>()
                        {
                            {TABLE_INDEX.MODULE, indices[CALTABLE_INDEX.MODULE]},
                            {TABLE_INDEX.PARAM, indices[CALTABLE_INDEX.PARAM]},
                        };
                        // The handler receives moduleData by ref and may replace it before the
                        // view is built.
                        GetWDSPUIPersistDataEvent(iID, sessionIndices, ref moduleData);
                    }
                }

                // Built against the WDSP host, and cached under DSP_TYPE.WDSP below so it can be
                // cleared with the other WDSP views.
                FPResult res = lstCalViewPlugins[0].hCalibrationView.GetCalibrationView(calViewDataContext, m_WDSPFPHost, indices, moduleData, out calViewControl);

                if (res.Code == FPResult.ERROR_CODE.SUCCESS)
                {
                    if (!m_PVCMgr.AddView(DSP_TYPE.WDSP, calViewDataContext.Mode, indices, calViewControl, lstCalViewPlugins[0]))
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, "PVM", "Failed to add View to cache");
                    }
                }
                return res;
            }

            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Unable to find Suitable Feature Plugin to get the View");
        }

        /// <summary>
        /// Refreshes every cached view of one module on one DSP. Views that implement
        /// IConfigurableCalViewControl get the current definition plus a payload re-read from the
        /// session when one is available, or the definition alone when it is not. Other views are
        /// left as they are.
        /// </summary>
        public void UpdateAllCalibrationViews(DSP_TYPE dspType, uint moduleId)
        {
            IList<PluginViewCache> pluginViewCaches = this.m_PVCMgr.GetAllPluginViewCaches(dspType, moduleId);
            foreach (PluginViewCache pluginViewCache in pluginViewCaches)
            {
                IModuleDefinition moduleDef;
                // The definition is looked up once per cached view, and a view whose lookup fails
                // is skipped without any log entry.
                if (this._baseController.GetModuleDefinition(dspType, moduleId, out moduleDef).Result == RESULT.SUCCESS)
                {
                    IConfigurableCalViewControl configViewControl = pluginViewCache.CalViewControl as IConfigurableCalViewControl;
                    if (configViewControl != null)
                    {
                        // The payload is read using the view's own indices, so each cached
                        // instance is refreshed with its own stored data.
                        Dictionary<uint, byte[]> payloadData = this.GetPayloadFromSession(pluginViewCache.ViewIndices);
                        if (payloadData != null)
                        {
                            configViewControl.UpdatePayloadToView(moduleDef, new ModuleData(payloadData));
                        }
                        else
                        {
                            configViewControl.UpdateModuleDefinitionToView(moduleDef);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes only views matching this DSP type and module; the parameterless overload
        /// disposes the whole cache.
        /// </summary>
        public void ClearAllCalibrationViews(DSP_TYPE dspType, uint moduleId)
        {
            this.m_PVCMgr.ClearViews(dspType, moduleId);
        }

        /// <summary>
        /// Reads a module's stored payload for a cached view's indices. The keys are turned back
        /// into TABLE_INDEX and the INSTANCE entry becomes the instance ID. The remaining entries
        /// form the Indices key. Returns null when there is no INSTANCE entry or the controller
        /// read does not succeed.
        /// </summary>
        private Dictionary<uint, byte[]> GetPayloadFromSession(Dictionary<CALTABLE_INDEX, uint> indicesInfo)
        {
            Dictionary<TABLE_INDEX, uint> indices;
            TranslateSelectedIndices(indicesInfo, out indices);
            if (indices.ContainsKey(TABLE_INDEX.INSTANCE) == true)
            {
                uint instanceId = indices[TABLE_INDEX.INSTANCE];
                // INSTANCE goes as its own argument, so it is dropped from the dictionary wrapped
                // in Indices.
                indices.Remove(TABLE_INDEX.INSTANCE);
                Dictionary<uint, byte[]> payload;
                if (this._baseController.GetModuleData(instanceId, new Indices(indices), out payload).Result == RESULT.SUCCESS)
                {
                    return payload;
                }
                else
                {
                   return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Private worker for the public overload below. Differs from the WHS path in using the
        /// ADSP host, which exists from construction. It also raises GetUIPersistDataEvent in
        /// offline and online modes before the view is built.
        /// </summary>
        private FPResult GetADSPCalibrationView(ICalViewDataContext calViewDataContext, Dictionary<CALTABLE_INDEX, uint> indices, IModuleData moduleData, out ICalViewControl calViewControl)
        {
            IFeaturePlugin IFP = null;
            QACTRESULT tempResult = new QACTRESULT();

            //if control is already cached return 
            if (m_PVCMgr.TryGetControl(calViewDataContext.Mode, indices, out calViewControl, out IFP))
            {
                return calViewControl.UpdatePayloadToView(moduleData);
            }

            uint MID;
            if (!indices.TryGetValue(CALTABLE_INDEX.MODULE, out MID))
            {
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_MID, "Unable to find Module Id in Indice Combination");
            }

            List<IFeaturePlugin> lstCalViewPlugins = null;

            lstCalViewPlugins = (from i in this.m_CV_PluginList where i.Metadata.MID.Contains(MID) select i.Value).ToList();
            bool isMIDWhitelisted = this._baseController.LicMgrHandle.IsModuleWhiteListed(MID);
            Logger.Instance.Log(LogMsgTypes.Information, LOG_TAG, "MID to be displayed is " + ConverterUtils.ConvertUInt32ToString(MID) + " which is " + (isMIDWhitelisted == true ? "whitelisted" : "blacklisted"));

            if (lstCalViewPlugins.Count == 0)
            {
                if (isMIDWhitelisted)
                {
                    lstCalViewPlugins = (from i in this.m_CV_PluginList where i.Metadata.MID.Contains(uint.MaxValue) select i.Value).ToList();
                }
            }

            //used if we dont find a whitelisted MID in plugins
            if (lstCalViewPlugins.Count > 0)
            {
                if (isMIDWhitelisted)
                {
                    // Persisted UI data is merged only after the MID is known to be licensed and a
                    // plugin was found.
                    if (calViewDataContext.Mode == CALIBRATION_MODE.CM_OFFLINE || calViewDataContext.Mode == CALIBRATION_MODE.CM_ONLINE)
                    {
                        if (GetUIPersistDataEvent != null)
                        {
                            // No indices are passed to this handler, unlike the WDSP event.
                            GetUIPersistDataEvent(ref moduleData);
                        }
                    }
                    FPResult res = lstCalViewPlugins[0].hCalibrationView.GetCalibrationView(calViewDataContext, m_ADSPFPHost, indices, moduleData, out calViewControl);

                    if (res.Code == FPResult.ERROR_CODE.SUCCESS)
                    {
                        if (!m_PVCMgr.AddView(DSP_TYPE.ADSP, calViewDataContext.Mode, indices, calViewControl, lstCalViewPlugins[0]))
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, "PVM", "Failed to add View to cache");
                        }
                    }
                    return res;
                }
            }

            if (!isMIDWhitelisted)
            {
                IModuleDefinition modDefinition = null;
                this._baseController.GetModuleDefinition(DSP_TYPE.ADSP, MID, out modDefinition);
                string modName = null;

                if (modDefinition != null && modDefinition.ModuleDisplayName != null)
                {
                    modName = modDefinition.ModuleDisplayName;
                }
                else
                {
                    modName = ConverterUtils.ConvertUInt32ToString(MID);
                }

                string str = modName + " is not licensed.\n\nPlease contact QACT Support if you would like to tune this module.";
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, str);
            }
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Unable to find Suitable Feature Plugin to get the View");
        }

        /// <summary>
        /// To Get Calibration View with Model Set in View
        /// </summary>
        /// <param name="context"></param>
        /// <param name="indices"></param>
        /// <param name="moduleData"></param>
        /// <param name="calViewControl"></param>
        /// <returns></returns>
        public QACTRESULT GetADSPCalibrationView(DBViewContext context, Dictionary<TABLE_INDEX, uint> indices, IModuleData moduleData, out ICalViewControl calViewControl)
        {
            // Public entry point: wraps the DB view context and converts TABLE_INDEX keys to
            // CALTABLE_INDEX. The worker's FPResult becomes a QACTRESULT, and its specific FP
            // error code is dropped.
            ICalViewDataContext calViewDataContext = new CalibrationViewDataContext(context);

            //translate Selected Indices
            Dictionary<CALTABLE_INDEX, uint> SelectedIndices;
            TranslateSelectedIndices(indices, out SelectedIndices);
            return TranslateFPResultToQACTResult(GetADSPCalibrationView(calViewDataContext, SelectedIndices, moduleData, out calViewControl));

        }

        /// <summary>
        /// Remove calibration view from ICalibrationViewPluginMgr
        /// </summary>
        /// <param name="context"> View context. d or g</param>
        /// <param name="indices">Indices</param>
        /// <returns></returns>
        public QACTRESULT RemoveCalibrationView(DBViewContext context, Dictionary<TABLE_INDEX, uint> indices)
        {
            // A freshly constructed QACTRESULT is what this class returns for success, and it is
            // returned untouched when the view was removed.
            QACTRESULT Result = new QACTRESULT();
            Dictionary<CALTABLE_INDEX, uint> csalTableIndices;
            //build calibration view context from DBViewContext
            ICalViewDataContext calViewDataContext = new CalibrationViewDataContext(context);
            TranslateSelectedIndices(indices, out csalTableIndices);
            // Fails when no view is cached for this mode and index set.
            if (m_PVCMgr.RemoveView(calViewDataContext.Mode, csalTableIndices))
            {
                return Result;
            }

            Result.SetResult(RESULT.FAILURE, "Unable to remove view from cache!");
            return Result;
        }

        /// <summary>
        /// To Get the TopologyView Block for a module
        /// </summary>
        /// <param name="context"></param>
        /// <param name="indices"></param>
        /// <param name="showInstanceId"></param>
        /// <param name="moduleData"></param>
        /// <param name="TPViewBlockControl"></param>
        /// <returns>QACTRESULT</returns>
        public QACTRESULT GetTopologyViewBlock(DBViewContext context, Dictionary<TABLE_INDEX, uint> indices, bool showInstanceId, IModuleData moduleData, out TopologyBlockControl TPViewBlockControl)
        {
            // Topology blocks are not cached, and they always use the ADSP host and the ADSP
            // module definition.
            ICalViewDataContext calViewDataContext = new CalibrationViewDataContext(context);
            Dictionary<CALTABLE_INDEX, uint> calDBindices;
            TranslateSelectedIndices(indices, out calDBindices);

            TPViewBlockControl = null;
            QACTRESULT tempResult = new QACTRESULT();
            uint MID;
            // Without a MODULE index the call fails before any plugin or license lookup.
            if (!calDBindices.TryGetValue(CALTABLE_INDEX.MODULE, out MID))
            {
                tempResult.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Unable to find Module Id in Indice Combination");
                return tempResult;
            }

            List<IFeaturePlugin> lstCalViewPlugins = null;
            lstCalViewPlugins = (from i in this.m_CV_PluginList where i.Metadata.MID.Contains(MID) select i.Value).ToList();
            bool isMIDWhitelisted = this._baseController.LicMgrHandle.IsModuleWhiteListed(MID);

            if (lstCalViewPlugins.Count == 0)
            {
                if (isMIDWhitelisted)
                {
                    lstCalViewPlugins = (from i in this.m_CV_PluginList where i.Metadata.MID.Contains(uint.MaxValue) select i.Value).ToList();
                }
            }

            //used if we dont find a whitelisted MID in plugins
            if (lstCalViewPlugins.Count > 0)
            {
                if (isMIDWhitelisted)
                {
                    // The plugin's FPResult is not read, so this path returns success whatever the
                    // plugin reports.
                    lstCalViewPlugins[0].hCalibrationView.GetTopologyViewBlock(calViewDataContext, m_ADSPFPHost, calDBindices, showInstanceId, moduleData, out TPViewBlockControl);
                    return tempResult;
                }
            }

            //if not whitelisted
            if (!isMIDWhitelisted)
            {
                IModuleDefinition modDefinition = null;
                this._baseController.GetModuleDefinition(DSP_TYPE.ADSP, MID, out modDefinition);
                string modName = null;

                if (modDefinition != null && modDefinition.ModuleDisplayName != null)
                {
                    modName = modDefinition.ModuleDisplayName;
                }
                else
                {
                    modName = ConverterUtils.ConvertUInt32ToString(MID);
                }

                // Unlicensed modules still get a block: a text control that carries the module
                // name and the false whitelist flag, returned with a success result.
                TPViewBlockControl = new TextBlockTopologyControl(modName, isMIDWhitelisted);
                return tempResult;
            }

            // Only whitelisted MIDs with no exact or fallback plugin end here.
            tempResult.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Unable to find Suitable Feature Plugin to get the View");
            return tempResult;
        }

        /// <summary>
        /// To Get Calibration View Status
        /// </summary>
        /// <param name="calMode"></param>
        /// <param name="indices"></param>
        /// <param name="viewStatus"></param>
        /// <returns></returns>
        public QACTRESULT GetCalibrationViewStatus(CALMODE calMode, Dictionary<TABLE_INDEX, uint> indices, out CALVIEW_STATUS viewStatus)
        {
            // viewStatus starts as CVS_UNINITIALIZED and stays so when no cached view exists.
            viewStatus = CALVIEW_STATUS.CVS_UNINITIALIZED;
            //translate CAL MODE
            CALIBRATION_MODE CalMode = (CALIBRATION_MODE)calMode;

            //translate Selected Indices
            Dictionary<CALTABLE_INDEX, uint> SelectedIndices;
            TranslateSelectedIndices(indices, out SelectedIndices);

            IFeaturePlugin IFP = null;
            ICalViewControl calViewControl = null;

            //if control is already cached return 
            if (m_PVCMgr.TryGetControl(CalMode, SelectedIndices, out calViewControl, out IFP))
            {
                FPResult fpResult = calViewControl.GetCalibrationViewStatus(out viewStatus);

                return TranslateFPResultToQACTResult(fpResult);
            }

            QACTRESULT result = new QACTRESULT();
            result.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Unable to find Suitable Feature Plugin to get the View");
            return result;
        }

        /// <summary>
        /// To Get Selected Indice from Calibration View
        /// </summary>
        /// <param name="calMode"></param>
        /// <param name="indices"></param>
        /// <param name="selectedIndice"></param>
        /// <returns></returns>
        public QACTRESULT GetSelectedIndice(CALMODE calMode, Dictionary<TABLE_INDEX, uint> indices, out uint? selectedIndice)
        {
            // Nullable, so "no selection" is distinct from index 0. It is set only when the view
            // reports success.
            selectedIndice = null;
            //translate CAL MODE
            CALIBRATION_MODE CalMode = (CALIBRATION_MODE)calMode;

            //translate Selected Indices
            Dictionary<CALTABLE_INDEX, uint> SelectedIndices;
            TranslateSelectedIndices(indices, out SelectedIndices);

            IFeaturePlugin IFP = null;
            ICalViewControl calViewControl = null;

            //if control is already cached return 
            if (m_PVCMgr.TryGetControl(CalMode, SelectedIndices, out calViewControl, out IFP))
            {
                // Any exception thrown by the control becomes a success result, with
                // selectedIndice still null.
                try
                {
                    uint selectedIndiceTmp;
                    FPResult fpResult = calViewControl.GetSelectedIndiceInfo(out selectedIndiceTmp);

                    if (fpResult.Code == FPResult.ERROR_CODE.SUCCESS)
                    {
                        selectedIndice = selectedIndiceTmp;
                    }
                    return TranslateFPResultToQACTResult(fpResult);
                }
                catch
                {
                    //In WDSP, if other instance is used, this will lead to already disposed exception: So hack it now by returning success
                    return new QACTRESULT();
                }
            }

            QACTRESULT result = new QACTRESULT();
            result.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Unable to find Suitable Feature Plugin to get the selected indices");
            return result;
        }

        /// <summary>
        /// To Set Data Complete from Calibration View
        /// </summary>
        /// <param name="calMode"></param>
        /// <param name="indices"></param>
        /// <returns></returns>
        public QACTRESULT SetDataComplete(CALMODE calMode, Dictionary<TABLE_INDEX, uint> indices)
        {
            //translate CAL MODE
            CALIBRATION_MODE CalMode = (CALIBRATION_MODE)calMode;

            //translate Selected Indices
            Dictionary<CALTABLE_INDEX, uint> SelectedIndices;
            TranslateSelectedIndices(indices, out SelectedIndices);

            IFeaturePlugin IFP = null;
            ICalViewControl calViewControl = null;

            //if control is already cached return 
            if (m_PVCMgr.TryGetControl(CalMode, SelectedIndices, out calViewControl, out IFP))
            {
                // Always signals completion as true with an empty message, and only for a view
                // that is already cached.
                FPResult fpResult = calViewControl.SetDataComplete(true, string.Empty);

                return TranslateFPResultToQACTResult(fpResult);
            }

            QACTRESULT result = new QACTRESULT();
            result.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Unable to find Suitable Feature Plugin to get the View");
            return result;
        }

        /// <summary>
        /// Asks the cached view which PIDs may be batch copied. The MID and moduleData arguments
        /// are not read, and the view is found by mode and indices alone. pidList starts empty and
        /// holds whatever the control assigns, even when the control reports failure.
        /// </summary>
        public QACTRESULT GetBatchCopyAllowedPIDList(DBViewContext context, Dictionary<TABLE_INDEX, uint> indices, uint MID, IModuleData moduleData, out List<uint> pidList)
        {
            pidList = new List<uint>();
            QACTRESULT Result = new QACTRESULT();
            Dictionary<CALTABLE_INDEX, uint> calTableIndices;
            ICalViewDataContext calViewDataContext = new CalibrationViewDataContext(context);
            TranslateSelectedIndices(indices, out calTableIndices);
            IFeaturePlugin IFP = null;
            ICalViewControl calViewControl;

            if (m_PVCMgr.TryGetControl(calViewDataContext.Mode, calTableIndices, out calViewControl, out IFP))
            {
                FPResult fpResult = calViewControl.GetBatchCopyAllowedPIDList(out pidList);
                if (fpResult.Code == FPResult.ERROR_CODE.SUCCESS)
                {
                    return Result;
                }
                return TranslateFPResultToQACTResult(fpResult);
            }

            Result.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Unable to find calibration view!");
            return Result;
        }

        /// <summary>
        /// Returns the cached view's copy delegate. The MODULE index must be present, but the MID
        /// is otherwise unused. When the view is cached the result is success whatever the control
        /// sets, including a null delegate, because its return value is not read.
        /// </summary>
        public QACTRESULT IsBatchCopySpecialCase(DBViewContext context, Dictionary<TABLE_INDEX, uint> indices, out CopyModuleDataDelegate fpCopyModuleData)
        {
            QACTRESULT Result = new QACTRESULT();
            fpCopyModuleData = null;
            Dictionary<CALTABLE_INDEX, uint> calDBIndices;
            TranslateSelectedIndices(indices, out calDBIndices);

            ICalViewDataContext calViewDataContext = new CalibrationViewDataContext(context);

            uint MID;
            if (!calDBIndices.TryGetValue(CALTABLE_INDEX.MODULE, out MID))
            {
                Result.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Unable to find module ID!");
                return Result;
            }

            IFeaturePlugin IFP = null;
            ICalViewControl calViewControl;

            if (m_PVCMgr.TryGetControl(calViewDataContext.Mode, calDBIndices, out calViewControl, out IFP))
            {
                calViewControl.GetBatchCopyFunctionPointer(out fpCopyModuleData);
            }
            else
            {
                Result.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Unable to find calibration view!");
            }
            return Result;
        }

        /// <summary>
        /// Disposes the entire view cache at once, unlike the overload that clears only one
        /// module's views.
        /// </summary>
        public QACTRESULT ClearAllCalibrationViews()
        {
            m_PVCMgr.Dispose();

            return new QACTRESULT();
        }
        #endregion

        #region PM_TuningtoolPlugin.interface members
        /// <summary>
        ///  To Get all TuningTool List
        /// </summary>
        /// <param name="FPDLLName_TTNameList_Map"></param>
        /// <returns></returns>
        public QACTRESULT GetTuningToolList(out Dictionary<uint, Dictionary<uint, string>> FPDLLName_TTNameList_Map)
        {
            // Keys are plugin positions in m_CV_PluginTuningToolList, not IDs supplied by the
            // plugins.
            FPDLLName_TTNameList_Map = new Dictionary<uint, Dictionary<uint, string>>();

            uint FPKey = 0;
            foreach (Lazy<IFP_TuningTool> iFP in m_CV_PluginTuningToolList)
            {
                IList<ITuningToolInfo> TTList = null;
                FPResult fpResult = iFP.Value.GetTuningToolsList(out TTList);
                if (fpResult.Code == FPResult.ERROR_CODE.SUCCESS && TTList != null)
                {
                    FPDLLName_TTNameList_Map.Add(FPKey, new Dictionary<uint, string>());
                    foreach (ITuningToolInfo TT in TTList)
                    {
                        // A plugin reporting the same TuningToolId twice makes Dictionary.Add
                        // throw ArgumentException.
                        FPDLLName_TTNameList_Map[FPKey].Add(TT.TuningToolId, TT.DisplayName);
                    }
                }
                else
                {
                    QACTRESULT Result = TranslateFPResultToQACTResult(fpResult);
                    Logger.Instance.Log(LogMsgTypes.Warning, "PVM", "Failed to get tuning tool list", Result.Message, Logger.Instance.MainLogControlId);
                }
                // The key advances for failed plugins too, so keys keep matching positions.
                // Example: with three plugins where the second fails, the map holds keys 0 and 2,
                // and GetTuningToolWindow(2, …) walks to the third plugin.
                FPKey++;
            }
            // Success is returned even when every plugin failed; those failures are only logged as
            // warnings.
            return new QACTRESULT();
        }

        /// <summary>
        /// To Get Tuning tool window by providing featurePlugin key and Tool Key
        /// </summary>
        /// <param name="featurePluginKey">FeaturePlugin Key</param>
        /// <param name="tuningToolId">TT Tool Key</param>
        /// <param name="TTWindow">Window control</param>
        /// <returns></returns>
        public QACTRESULT GetTuningToolWindow(uint featurePluginKey, uint tuningToolId, out Window TTWindow)
        {
            // Walks the list, counting positions to find the plugin keyed by GetTuningToolList; a
            // key past the end gives the "No tuning tool found" failure.
            uint currentPluginKey = 0;
            TTWindow = null;
            QACTRESULT result = new QACTRESULT();
            foreach (Lazy<IFP_TuningTool> iFP in m_CV_PluginTuningToolList)
            {
                if (currentPluginKey == featurePluginKey)
                {
                    // Tuning-tool windows are always given the ADSP host.
                    FPResult fpResult = iFP.Value.GetTuningToolWindow(tuningToolId, m_ADSPFPHost, out TTWindow);
                    result = TranslateFPResultToQACTResult(fpResult);
                    return result;
                }
                currentPluginKey++;
            }
            result.SetResult(RESULT.FAILURE, "No tuning tool found ");
            return result;
        }
        #endregion

        #region PM_DiffMerge.interface Members

        /// <summary>
        /// Compares the raw left and right payloads of one PID through the chosen plugin's
        /// diff-merge handler, using the ADSP host. Plugin choice and the license rule match the
        /// view paths: an exact MID plugin first, the uint.MaxValue fallback only when the MID is
        /// whitelisted. Non-whitelisted MIDs get the not-licensed message, named from the ADSP
        /// definition.
        /// </summary>
        public QACTRESULT CompareModuleData(uint MID, uint PID, byte[] LeftPIDData, byte[] RightPIDData, out System.Windows.Controls.Control PIDCompareControl)
        {
            List<IFeaturePlugin> lstCalViewPlugins = null;

            lstCalViewPlugins = (from i in this.m_CV_PluginList where i.Metadata.MID.Contains(MID) select i.Value).ToList();

            bool isMIDWhitelisted = this._baseController.LicMgrHandle.IsModuleWhiteListed(MID);

            if (lstCalViewPlugins.Count == 0)
            {
                if (isMIDWhitelisted)
                {
                    lstCalViewPlugins = (from i in this.m_CV_PluginList where i.Metadata.MID.Contains(uint.MaxValue) select i.Value).ToList();
                }
            }

            //used if we dont find a whitelisted MID in plugins
            if (lstCalViewPlugins.Count > 0)
            {
                if (isMIDWhitelisted)
                {
                    FPResult fpResult = lstCalViewPlugins[0].hDiffMerge.CompareModuleData(PID, LeftPIDData, RightPIDData, m_ADSPFPHost, out PIDCompareControl);

                    return TranslateFPResultToQACTResult(fpResult);
                }
            }

            if (!isMIDWhitelisted)
            {
                IModuleDefinition modDefinition = null;
                this._baseController.GetModuleDefinition(DSP_TYPE.ADSP, MID, out modDefinition);
                string modName = null;

                if (modDefinition != null && modDefinition.ModuleDisplayName != null)
                {
                    modName = modDefinition.ModuleDisplayName;
                }
                else
                {
                    modName = ConverterUtils.ConvertUInt32ToString(MID);
                }

                string str = modName + " is not licensed.\n\nPlease contact QACT Support if you would like to tune this module.";
                FPResult fpResult = new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, str);
                PIDCompareControl = null;
                return TranslateFPResultToQACTResult(fpResult);
            }

            PIDCompareControl = null;

            return TranslateFPResultToQACTResult(new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Unable to find Suitable Feature Plugin to get the View"));
        }

        /// <summary>
        /// Same plugin selection and license rule as the raw-payload overload, but compares two
        /// parameter definitions and passes no plugin host.
        /// </summary>
        public QACTRESULT CompareModuleData(uint MID, uint PID, IParamDefinition leftParamDefinition, IParamDefinition rightParamDefinition, out System.Windows.Controls.Control PIDCompareControl)
        {
            List<IFeaturePlugin> lstCalViewPlugins = null;

            lstCalViewPlugins = (from i in this.m_CV_PluginList where i.Metadata.MID.Contains(MID) select i.Value).ToList();

            bool isMIDWhitelisted = this._baseController.LicMgrHandle.IsModuleWhiteListed(MID);

            if (lstCalViewPlugins.Count == 0)
            {
                if (isMIDWhitelisted)
                {
                    lstCalViewPlugins = (from i in this.m_CV_PluginList where i.Metadata.MID.Contains(uint.MaxValue) select i.Value).ToList();
                }
            }

            //used if we dont find a whitelisted MID in plugins
            if (lstCalViewPlugins.Count > 0)
            {
                if (isMIDWhitelisted)
                {
                    FPResult fpResult = lstCalViewPlugins[0].hDiffMerge.CompareModuleData(PID, leftParamDefinition, rightParamDefinition, out PIDCompareControl);

                    return TranslateFPResultToQACTResult(fpResult);
                }
            }

            if (!isMIDWhitelisted)
            {
                IModuleDefinition modDefinition = null;
                this._baseController.GetModuleDefinition(DSP_TYPE.ADSP, MID, out modDefinition);
                string modName = null;

                if (modDefinition != null && modDefinition.ModuleDisplayName != null)
                {
                    modName = modDefinition.ModuleDisplayName;
                }
                else
                {
                    modName = ConverterUtils.ConvertUInt32ToString(MID);
                }

                string str = modName + " is not licensed.\n\nPlease contact QACT Support if you would like to tune this module.";
                FPResult fpResult = new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, str);
                PIDCompareControl = null;
                return TranslateFPResultToQACTResult(fpResult);
            }

            PIDCompareControl = null;
            return TranslateFPResultToQACTResult(new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Unable to find Suitable Feature Plugin to get the View"));
        }

        /// <summary>
        /// Compares payloads together with their definitions. Unlike the other two overloads, it
        /// checks hDiffMerge for null and returns a failure instead of calling through it.
        /// </summary>
        public QACTRESULT CompareModuleData(uint MID, uint PID, byte[] LeftPIDData, obviro.mm.avt.UtilityLib.ParamDefinitionNS.IParamDefinition leftParamDefinition, byte[] RightPIDData, obviro.mm.avt.UtilityLib.ParamDefinitionNS.IParamDefinition rightParamDefinition, out System.Windows.Controls.Control PIDCompareControl)
        {
            List<IFeaturePlugin> lstCalViewPlugins = null;

            lstCalViewPlugins = (from i in this.m_CV_PluginList where i.Metadata.MID.Contains(MID) select i.Value).ToList();

            bool isMIDWhitelisted = this._baseController.LicMgrHandle.IsModuleWhiteListed(MID);

            if (lstCalViewPlugins.Count == 0)
            {
                if (isMIDWhitelisted)
                {
                    lstCalViewPlugins = (from i in this.m_CV_PluginList where i.Metadata.MID.Contains(uint.MaxValue) select i.Value).ToList();
                }
            }

            //used if we dont find a whitelisted MID in plugins
            if (lstCalViewPlugins.Count > 0)
            {
                if (isMIDWhitelisted)
                {
                    if (lstCalViewPlugins[0].hDiffMerge != null)
                    {
                        FPResult fpResult = lstCalViewPlugins[0].hDiffMerge.CompareModuleData(PID, LeftPIDData, leftParamDefinition, RightPIDData, rightParamDefinition, out PIDCompareControl);

                        return TranslateFPResultToQACTResult(fpResult);
                    }
                    else
                    {
                        PIDCompareControl = null;
                        return TranslateFPResultToQACTResult(new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Unable to get comparision view from feature plugin!"));
                    }
                }
            }

            if (!isMIDWhitelisted)
            {
                IModuleDefinition modDefinition = null;
                this._baseController.GetModuleDefinition(DSP_TYPE.ADSP, MID, out modDefinition);
                string modName = null;

                if (modDefinition != null && modDefinition.ModuleDisplayName != null)
                {
                    modName = modDefinition.ModuleDisplayName;
                }
                else
                {
                    modName = ConverterUtils.ConvertUInt32ToString(MID);
                }

                string str = modName + " is not licensed.\n\nPlease contact QACT Support if you would like to tune this module.";
                FPResult fpResult = new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, str);
                PIDCompareControl = null;
                return TranslateFPResultToQACTResult(fpResult);
            }

            PIDCompareControl = null;
            return TranslateFPResultToQACTResult(new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Unable to find Suitable Feature Plugin to get the View"));
        }

        #endregion

        #region PluginManager Helpers

        /// <summary>
        /// Converts keys by casting each enum value numerically, so TABLE_INDEX and CALTABLE_INDEX
        /// must keep the same underlying numbers for a member to map to its counterpart. Distinct
        /// input keys stay distinct, so Add cannot collide, and a value with no named counterpart
        /// is still copied as a bare number.
        /// </summary>
        public static void TranslateSelectedIndices(Dictionary<TABLE_INDEX, uint> m_allSelectedIndicesWithoutPID,
                                            out Dictionary<CALTABLE_INDEX, uint> indicesList)
        {
            indicesList = new Dictionary<CALTABLE_INDEX, uint>();

            CALTABLE_INDEX CALIndex;
            foreach (KeyValuePair<TABLE_INDEX, uint> index in m_allSelectedIndicesWithoutPID)
            {
                CALIndex = (CALTABLE_INDEX)index.Key;
                indicesList.Add(CALIndex, index.Value);
            }
        }

        /// <summary>
        /// Reverse direction with the same numeric cast; passing a dictionary through both
        /// overloads gives back the original keys.
        /// </summary>
        public static void TranslateSelectedIndices(Dictionary<CALTABLE_INDEX, uint> m_allSelectedIndicesWithoutPID,
                                           out Dictionary<TABLE_INDEX, uint> indicesList)
        {
            indicesList = new Dictionary<TABLE_INDEX, uint>();
            TABLE_INDEX CALIndex;
            foreach (KeyValuePair<CALTABLE_INDEX, uint> index in m_allSelectedIndicesWithoutPID)
            {
                CALIndex = (TABLE_INDEX)index.Key;
                indicesList.Add(CALIndex, index.Value);
            }
        }

        /// <summary>
        /// Success becomes a default QACTRESULT. Any other code becomes FAILURE with
        /// ERROR_CODE.UNKOWN and the plugin's description, so the specific FP error code is
        /// dropped.
        /// </summary>
        QACTRESULT TranslateFPResultToQACTResult(FPResult fpResult)
        {
            QACTRESULT result = new QACTRESULT();
            if (fpResult.Code != FPResult.ERROR_CODE.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, fpResult.Description);
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Releases the view cache and the ADSP and WDSP hosts, checking each for null first.
        /// </summary>
        public void Dispose()
        {
            if (this.m_PVCMgr != null)
            {
                this.m_PVCMgr.Dispose();
            }

            if (this.m_ADSPFPHost != null)
            {
                this.m_ADSPFPHost.Dispose();
            }

            if (this.m_WDSPFPHost != null)
            {
                this.m_WDSPFPHost.Dispose();
            }
        }
    }
}
