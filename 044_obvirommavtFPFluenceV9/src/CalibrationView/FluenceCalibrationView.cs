/*
 * Builds the calibration tabs for a Fluence-family module and loads them with the module's current
 * parameter payloads. GetCalibrationView checks that a module index is present, lets the base
 * class create the view holder, and resolves the module definition. It then asks
 * GetSpecViewControllers for (tab header, controller) pairs, which depend on the calibration mode
 * and the module ID. Each controller gets the PID payload map and is added to the holder in list
 * order; the Beamformer Design controller first receives persisted UI data. In RTM mode, support
 * for real-time data is probed by subscribing to a log code and unsubscribing straight away;
 * channel counts come from the device list.
 */
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.BaseFeaturePluginNS;
using obviro.mm.avt.BaseFeaturePluginV2NS;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.FP_FluenceV9.CalibrationView.Views;
using System.Collections.Generic;
using obviro.mm.avt.FeaturePlugin;
using System.Collections.ObjectModel;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.FP_FluenceV9.CalibrationView
{
    /// <summary>
    /// This class Calibration view to Diagnose the Fluence AFE Module
    // This internally uses spec view to represent PID payload and ECNS
    /// </summary>
    internal class FluenceCalibrationView : BaseFPCalibrationViewV2
    {

        /// <summary>
        /// Tab header shared by the Fluence spec views in both the offline/online branch and the
        /// RTM branch, so both modes show the same tab name.
        /// </summary>
        private const string SPEC_VIEW_TAB_HEADER = "Spec View";

        
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="moduleInfoList"></param>
        internal FluenceCalibrationView(ReadOnlyCollection<IModuleDefinition> moduleInfoList)
            : base(moduleInfoList)
        {
            // Fills the base class's check-box enable list with one PID, the voice-mod enable
            // parameter; no other PID is added here.
            _checkBoxEnablePIds = new List<uint>()
            {
                Constants.PARAM_ID_VOICE_MOD_ENABLE,
            };
        }


        /// <summary>
        /// DIag Cal view
        /// </summary>
        /// <param name="context"></param>
        /// <param name="featurePluginHost"></param>
        /// <param name="indices"></param>
        /// <param name="moduleData"></param>
        /// <param name="calViewHolder"></param>
        /// <returns></returns>
        protected override FPResult GetCalibrationView(ICalViewDataContext context, IFeaturePluginHost featurePluginHost, Dictionary<CALTABLE_INDEX, uint> indices, IModuleData moduleData,
                                                            out ICalViewsHolder calViewHolder)
        {
            // The module index is required because its value is the module ID for the definition
            // lookup. Without it the method returns an error with a null holder before calling the
            // base.
            if (!indices.ContainsKey(CALTABLE_INDEX.MODULE))
            {
                // The error is logged and also returned in the result, with the same text in both
                // places.
                _logger.Log(LogMsgTypes.Error, GetType().Name, "Could Not Find Index for Type Module in indices Dictionary");
                calViewHolder = null;
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INDICE_COMBINATION, "Could Not Find Index for Type Module in indices Dictionary");
            }

            // mainview will create the calview holder controls, all we need to do is to create the viewholder item controls
            Dictionary<uint, byte[]> PID_DataMap = null;
            // Fetched before the base call. This is the map later passed to GetSpecViewControllers
            // and to each controller's UpdatePayloadToView.
            moduleData.GetAllPIDData(out PID_DataMap);

            // This value only picks the module definition. The System View and Beamformer Design
            // controllers take theirs from GetNumChannels, which reads the device list instead.
            uint numChannels = indices[CALTABLE_INDEX.MODULE];
            // The base call creates the holder. Its result decides whether any controllers are
            // added below, and it is returned as-is if it is not SUCCESS.
            FPResult result = base.GetCalibrationView(context, featurePluginHost, indices, moduleData, out calViewHolder);

            // Get module defintion
            IModuleDefinition iModuleDefinition;
            // Receives the lookup outcome; a false value or a null definition both skip every
            // controller below.
            bool ret;

            // If an instance index is present, the lookup also uses the topology ID and that
            // instance; otherwise only the module ID is used.
            if (indices.ContainsKey(CALTABLE_INDEX.INSTANCE))
            {
                ret = GetModuleDefinition(context.TopologyId, numChannels, indices[CALTABLE_INDEX.INSTANCE], featurePluginHost.hDefinitionsManager, out iModuleDefinition);
            }
            else
            {
                ret = GetModuleDefinition(numChannels, featurePluginHost.hDefinitionsManager, out iModuleDefinition);
            }

            // Two cases leave the holder without the items built here. If the base call failed,
            // its error is returned. If the lookup failed, the base's SUCCESS is still returned.
            if (result.Code == FPResult.ERROR_CODE.SUCCESS)
            {
                if (ret && iModuleDefinition != null)
                {
                    // Second fetch from the same module data, used only for the parse loop below.
                    Dictionary<uint, byte[]> PID_DataMap2 = null;
                    moduleData.GetAllPIDData(out PID_DataMap2);

                    string FormattedValue = "";

                    // Each parameter that has a payload in the module data is parsed against its
                    // own definition. This happens before that definition is handed to the
                    // controllers. Parameters with no payload entry are left untouched.
                    foreach (IParamDefinition iParamDef in iModuleDefinition.ParamDefinitions)
                    {
                        if (PID_DataMap2.ContainsKey(iParamDef.ParamId))
                            iParamDef.ParsePayload(PID_DataMap2[iParamDef.ParamId], out FormattedValue);
                    }

                    // The list order is the tab order, because the loop below adds views in the
                    // order they appear here.
                    IList<KeyValuePair<string, ICalViewController>> calViewItemSpecViewControllers = GetSpecViewControllers(featurePluginHost.hDefinitionsManager,
                                                                                                                        iModuleDefinition,
                                                                                                                        context.Mode, indices,
                                                                                                                        featurePluginHost,
                                                                                                                        PID_DataMap,
                                                                                                                        context);
                    // for each calview holder create calview Item, Initialize its data, and addschild to respective calView 
                    try
                    {
                        // The result is replaced on every pass, so the value returned is the one
                        // from the last controller processed. A view is added whatever its update
                        // returned.
                        foreach (KeyValuePair<string, ICalViewController> viewController in calViewItemSpecViewControllers)
                        {
                            // This key must match the header given in GetSpecViewControllers for
                            // the ECNS controller; renaming one without the other skips the UI
                            // data set-up.
                            if (viewController.Key == "Beamformer Design")
                            {
                                byte[] uiData;
                                // Persisted UI data is read only when a Beamformer Design tab
                                // exists, which happens only for FFNS/FFECNS in offline or online
                                // mode.
                                moduleData.GetCalViewUIPersistData(out uiData);
                                // The as-cast gives null for any other controller type, and then
                                // the set-up step is skipped instead of throwing.
                                var controller = viewController.Value as FPECNSCalViewController;
                                // Initializing data for ECNS config
                                if (controller != null)
                                {
                                    // Runs before UpdatePayloadToView, so the controller has its
                                    // UI state before the payload is applied.
                                    controller.InitializeUIData(uiData);
                                }
                            }
                            // Update payload for viewcontroller
                            result = viewController.Value.UpdatePayloadToView(PID_DataMap);

                            //adding calviewController to calViewHolder 
                            calViewHolder.AddView(viewController.Value, viewController.Key);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // An exception stops the loop. Views added before it stay in the holder,
                        // and the method still returns the result as it stood at that point.
                        _logger.LogEx(LogMsgTypes.Error, GetType().Name, "Encountered Exception = " + ex.Message, ex.StackTrace);
                    }
                }
            }
            // Returns the base's error, or SUCCESS, or the last controller's update result,
            // depending on how far the method got.
            return result;
        }


        /// <summary>
        /// Returns (tab header, controller) pairs in the order the views are added. Only
        /// offline, online and RTM modes yield entries. Any module ID not listed, and any other mode,
        /// yield an empty list.
        /// </summary>
        private IList<KeyValuePair<string, ICalViewController>> GetSpecViewControllers(IFPH_DefinitionsManager definitionsManagerHandle, IModuleDefinition moduleDef,
                                                          CALIBRATION_MODE calMode,
                                                          Dictionary<CALTABLE_INDEX, uint> indices,
                                                          IFeaturePluginHost featurePluginHost,
                                                          Dictionary<uint, byte[]> PID_DataMap, ICalViewDataContext context)
        {
            // Starts empty, so an unmatched mode or module ID returns an empty, non-null list.
            IList<KeyValuePair<string, ICalViewController>> calViewItemSpecViewControllers = new List<KeyValuePair<string, ICalViewController>>();

            Dictionary<uint, string> channelMapping = null;
            // The channel mapping is only passed to the RTM-mode Delay Auto-Cal and Surround EC
            // Cal controllers; the offline/online branch does not use it.
            featurePluginHost.hDefinitionsManager.GetSupportedChannelTypes(out channelMapping);


            if (calMode == CALIBRATION_MODE.CM_OFFLINE
                || calMode == CALIBRATION_MODE.CM_ONLINE
                )
            {
                switch (moduleDef.ModuleId)
                {
                    // Fluence NS variants get a single spec view tab. The last constructor
                    // argument is false here because no real-time support is probed outside RTM
                    // mode.
                    case Constants.MODULE_ID_FLUENCE_SM:
                    case Constants.MODULE_ID_FLUENCE_SM_V2:
                    case Constants.MODULE_ID_FLUENCE_EF:
                    case Constants.MODULE_ID_FLUENCE_BS:
                    case Constants.MODULE_ID_SM_FLUENCE_SB:
                    case Constants.MODULE_ID_MM_FLUENCE_SB:
                    case Constants.MODULE_ID_FLUENCE_PRO_VC:
                    case Constants.MODULE_ID_FLUENCE_PRO_VR:
                        {
                            // Fluence NS Payload spec view
                            FluenceSpecViewController controller = new FluenceSpecViewController(definitionsManagerHandle,
                                                                                                 moduleDef,
                                                                                                 _utilsInstance,
                                                                                                 calMode,
                                                                                                 indices,
                                                                                                 featurePluginHost,
                                                                                                 false);
                            calViewItemSpecViewControllers.Add(new KeyValuePair<string, ICalViewController>(SPEC_VIEW_TAB_HEADER, controller));
                            break;
                        }
                    // FFNS and FFECNS get two tabs, System View then Beamformer Design. Both are
                    // built with the same channel count and module ID/name.
                    case Constants.MODULE_ID_FFNS:
                    case Constants.MODULE_ID_FFECNS:
                        {
                            // The channel count comes from the device index, not from the module
                            // index used by GetCalibrationView.
                            uint numChannels = GetNumChannels(featurePluginHost, indices);
                            FPSpecViewController specViewController = new FPSpecViewController(featurePluginHost.hDefinitionsManager,
                                                                                     moduleDef, numChannels,
                                                                                     context.Mode, indices,
                                                                                     featurePluginHost,
                                                                                     moduleDef.ModuleId, moduleDef.ModuleName,
                                                                                     null, false);
                            calViewItemSpecViewControllers.Add(new KeyValuePair<string, ICalViewController>("System View", specViewController));

                            FPECNSCalViewController controller = new FPECNSCalViewController(featurePluginHost.hDefinitionsManager,
                                                                                     moduleDef, numChannels,
                                                                                     context.Mode, indices,
                                                                                     featurePluginHost,
                                                                                     moduleDef.ModuleId, moduleDef.ModuleName,
                                                                                     null, false);
                            calViewItemSpecViewControllers.Add(new KeyValuePair<string, ICalViewController>("Beamformer Design", controller));
                            break;
                        }
                    default:
                        break;
                }
            }
            else if (calMode == CALIBRATION_MODE.CM_RTCRTM)
            {
                // Stays false unless the probe below succeeds. It is then passed to the spec view
                // controllers built in this branch.
                bool bIsLogCodeSupported = false;
                // A non-empty RTM log code from the module definition is used. A null or empty one
                // falls back to the constant log code.
                if (moduleDef.RTMLogCode != null && moduleDef.RTMLogCode != "")
                {
                    short logCode = ConverterUtils.ConvertStringToI16(moduleDef.RTMLogCode);

                    // Subscription success is taken as proof that the log code is supported; see
                    // VerifyRTMSupport.
                    if (VerifyRTMSupport(featurePluginHost.hDSPRealtimeTuning, logCode))
                    {
                        bIsLogCodeSupported = true;
                    }
                }
                else
                {
                    //Backward compatibility for FPv11 manifest changes
                    if (VerifyRTMSupport(featurePluginHost.hDSPRealtimeTuning, Constants.RTM_STATE_LOG_CODE))
                    {
                        bIsLogCodeSupported = true;
                    }
                }

                // The same module IDs as the offline/online switch, so every module that gets tabs
                // there also gets tabs in RTM mode.
                switch (moduleDef.ModuleId)
                {
                    case Constants.MODULE_ID_FLUENCE_SM:
                    case Constants.MODULE_ID_FLUENCE_SM_V2:
                    case Constants.MODULE_ID_FLUENCE_EF:
                    case Constants.MODULE_ID_FLUENCE_BS:
                    case Constants.MODULE_ID_SM_FLUENCE_SB:
                    case Constants.MODULE_ID_MM_FLUENCE_SB:
                    case Constants.MODULE_ID_FLUENCE_PRO_VC:
                    case Constants.MODULE_ID_FLUENCE_PRO_VR:
                            { 
                            // Fluence NS Payload spec view
                            FluenceSpecViewController controller = new FluenceSpecViewController(definitionsManagerHandle,
                                                                                                 moduleDef,
                                                                                                 _utilsInstance,
                                                                                                 calMode,
                                                                                                 indices,
                                                                                                 featurePluginHost,
                                                                                                 bIsLogCodeSupported);
                                calViewItemSpecViewControllers.Add(new KeyValuePair<string, ICalViewController>(SPEC_VIEW_TAB_HEADER, controller));

                                // Only the two sub-band variants get the extra Delay Auto-Cal tab,
                                // placed after the spec view, and only in RTM mode.
                                if (moduleDef.ModuleId == Constants.MODULE_ID_SM_FLUENCE_SB || moduleDef.ModuleId == Constants.MODULE_ID_MM_FLUENCE_SB)
                                {
                                    FluenceSBRTMViewController fluenceSBRTView = new FluenceSBRTMViewController(moduleDef,
                                                                                                featurePluginHost.hACDBDataEnumerator,
                                                                                                featurePluginHost.hDSPRealtimeTuning, featurePluginHost.hFileTransferService,
                                                                                                featurePluginHost.hMediaControlService,
                                                                                                indices, channelMapping);
                                    calViewItemSpecViewControllers.Add(new KeyValuePair<string, ICalViewController>("Delay Auto-Cal", fluenceSBRTView));
                                }
                                break;
                            }
                    // In RTM mode FFNS/FFECNS keep the System View tab. A Surround EC Cal tab
                    // takes the place of Beamformer Design, so GetCalibrationView does no UI data
                    // set-up for these.
                    case Constants.MODULE_ID_FFNS:
                    case Constants.MODULE_ID_FFECNS:
                            {
                                    // Computed separately in each branch; it is only needed for
                                    // the FFNS/FFECNS controllers.
                                    uint numChannels = GetNumChannels(featurePluginHost, indices );
                                    FPSpecViewController specViewController = new FPSpecViewController(featurePluginHost.hDefinitionsManager,
                                                                                                 moduleDef, numChannels,
                                                                                                 context.Mode, indices,
                                                                                                 featurePluginHost,
                                                                                                 moduleDef.ModuleId, moduleDef.ModuleName,
                                                                                                 null, bIsLogCodeSupported);

                                    calViewItemSpecViewControllers.Add(new KeyValuePair<string, ICalViewController>("System View", specViewController));

                                    FPRTCViewController viewController = new FPRTCViewController(moduleDef,
                                                                                          featurePluginHost.hACDBDataEnumerator,
                                                                                          featurePluginHost.hDSPRealtimeTuning,
                                                                                          featurePluginHost.hFileTransferService,
                                                                                          featurePluginHost.hMediaControlService,
                                                                                          indices, channelMapping);
                                    calViewItemSpecViewControllers.Add(new KeyValuePair<string, ICalViewController>("Surround EC Cal", viewController));
                            }
                        // The break sits outside the case block, which C# accepts because it still
                        // ends the switch section.
                        break;
                    default:
                            break;
                }
            }
            return calViewItemSpecViewControllers;
        }

        /// <summary>
        /// Returns the Number of channels
        /// </summary>
        /// <param name="featurePluginHost"></param>
        /// <param name="indices"></param>
        /// <returns></returns>
        private uint GetNumChannels(IFeaturePluginHost featurePluginHost, Dictionary<CALTABLE_INDEX, uint> indices)
        {
            // Stays 0 when neither device index is present. The lookup below then matches only a
            // device whose ID is 0.
            uint caltableValue = 0;

            // DEVICE takes precedence; DEVICE_TX is used only when DEVICE is absent.
            if (indices.ContainsKey(CALTABLE_INDEX.DEVICE))
                caltableValue = indices[CALTABLE_INDEX.DEVICE];
            else if(indices.ContainsKey(CALTABLE_INDEX.DEVICE_TX))
                caltableValue = indices[CALTABLE_INDEX.DEVICE_TX];
           
            var acdbData = featurePluginHost.hACDBDataEnumerator;

            List<IDeviceProperties> deviceProperties = new List<IDeviceProperties>();

            // The device list is filled by the ACDB enumerator; the empty list created above is
            // replaced through the out parameter.
            acdbData.GetDeviceList(out deviceProperties);
            // Default of one channel when no device matches. For example, DEVICE=5 with a listed
            // device ID 5 of 4 channels gives 4; if no ID 5 is listed, it gives 1.
            uint NumChannels = 1;

            foreach (IDeviceProperties dp in deviceProperties)
            {
                // Stops at the first device whose ID matches; later devices with the same ID are
                // ignored.
                if (dp.ID == caltableValue)
                {
                    NumChannels = dp.Channels;
                    break;
                }
            }

            return NumChannels;
        }
        /// <summary>
        /// Probes real-time monitoring support by trying to subscribe to the log code.
        /// </summary>
        private bool VerifyRTMSupport(IFPH_DSPRealtimeTuning dspRealtimeTuning, short logcode)
        {
            // The subscribe call is the only test; its error detail is dropped and only SUCCESS
            // counts.
            FPResult result = dspRealtimeTuning.SubscribeRTMData(logcode);

            if (result.Code == FPResult.ERROR_CODE.SUCCESS)
            {
                // Unsubscribes at once, so the probe leaves no subscription active on the DSP
                // tuning service.
                dspRealtimeTuning.UnsubscribeRTMData(logcode); // Unsubscribe LogCode here
                return true;
            }
            else
            {
                // On failure nothing was subscribed, so there is nothing to undo.
                return false;
            }
        }
    }
}
