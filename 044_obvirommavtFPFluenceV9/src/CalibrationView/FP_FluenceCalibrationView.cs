/*
 * Two controllers adapt inner calibration views to the IConfigurableCalViewController contract.
 * FPECNSCalViewController builds an ECNSCalibrationUserControl over a cloned module definition,
 * which is pruned in online mode, and forwards most calls to that control. FPRTCViewController
 * wraps an FFVSpecViewRTC; it parses incoming payload bytes into its stored module definition
 * before handing both to that view. Each controller subscribes to its inner view's data-modified
 * event in the constructor and re-raises it through its own OnCalibrationDataModified with itself
 * as sender. Dispose unsubscribes before disposing the inner view.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FP_FluenceV9.CalibrationView.Views.ViewControls;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.FP_FluenceV9.CalibrationView
{
    class FPECNSCalViewController : IConfigurableCalViewController
    {
        string LogTag = "FP_FFECNS";
        /// <summary>
        /// Inner control created in the constructor. Every method except the payload-only updates
        /// and the help lookup delegates to it.
        /// </summary>
        ECNSCalibrationUserControl _FFVSpecView = null;

        /// <summary>
        /// Local Copy of Module Definition
        /// </summary>
        IModuleDefinition m_iModuleDef;

        /// <summary>
        /// Backing delegate for OnCalibrationDataModified. It is null while nobody is subscribed,
        /// which is why the forwarding handler checks it before calling.
        /// </summary>
        private Action<ICalViewController, Dictionary<uint, byte[]>> _calibrationDataModified;

        public FPECNSCalViewController(IFPH_DefinitionsManager definitionsManagerHandle,
                                     IModuleDefinition moduledefinition,
                                     uint numChannels,
                                     CALIBRATION_MODE calMode,
                                     Dictionary<CALTABLE_INDEX, uint> indices,
                                     IFeaturePluginHost featurePluginHost, uint moduleId,
                                     string moduleName,
                                     string moduleDefXml,
                                     bool isRTMSupported)
        {
            // Must run before the control is built: it sets m_iModuleDef, which the control
            // receives on the next line. Reversing the order would pass the field's initial null.
            InitializeParamDefs(moduledefinition, calMode);
            _FFVSpecView = new ECNSCalibrationUserControl(m_iModuleDef, calMode, numChannels);
            // Every edit reported by the control passes through
            // FluenceSpecView_OnCalibrationDataModified to this controller's subscribers.
            _FFVSpecView.OnCalibrationDataModified += new Action<Dictionary<uint, byte[]>>(FluenceSpecView_OnCalibrationDataModified);
        }

        /// <summary>
        /// Handler event for Module Definition Modified
        /// </summary>
        public event Action<ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified
        {
            // Lock-free add: read the current delegate, build the combined one, and publish it
            // only if the field still holds what was read. If another thread swapped the field in
            // the meantime, CompareExchange returns the newer value and the loop retries with it.
            add
            {
                Action<ICalViewController, Dictionary<uint, byte[]>> handler = _calibrationDataModified;
                Action<ICalViewController, Dictionary<uint, byte[]>> handler2;
                do
                {
                    handler2 = handler;
                    Action<ICalViewController, Dictionary<uint, byte[]>> value2 = (Action<ICalViewController, Dictionary<uint, byte[]>>)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _calibrationDataModified, value2, handler2);
                }
                while (handler != handler2);
            }
            // Same retry loop as add, using Delegate.Remove. Removing a handler that was never
            // subscribed leaves the invocation list unchanged.
            remove
            {
                Action<ICalViewController, Dictionary<uint, byte[]>> handler =
                    _calibrationDataModified;
                Action<ICalViewController, Dictionary<uint, byte[]>> handler2;
                do
                {
                    handler2 = handler;
                    Action<ICalViewController, Dictionary<uint, byte[]>> value2 = (Action<ICalViewController, Dictionary<uint, byte[]>>)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _calibrationDataModified, value2, handler2);
                }
                while (handler != handler2);
            }
        }

        public Control GetCalibrationView()
        {
            return _FFVSpecView;
        }

        public string GetHelpKeywordAtPoint(int x, int y)
        {
            return string.Empty;
        }

        public FPResult UpdatePayloadToView(IModuleDefinition moduleDefinition, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            return _FFVSpecView.UpdateModuleDefinitionToView(moduleDefinition);
        }

        /// <summary>
        /// Payload-only updates are not passed to the control; this overload and the refresh below
        /// report a default FPResult.
        /// </summary>
        public FPResult UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            return new FPResult();
        }

        public FPResult RefreshPayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            return new FPResult();
        }

        public FPResult UpdateModuleDefinitionToView(IModuleDefinition moduleDefinition)
        {
            return _FFVSpecView.UpdateModuleDefinitionToView(moduleDefinition);
        }

        public FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            return _FFVSpecView.GetPayloadFromView(out PID_DataMap);
        }

        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            return _FFVSpecView.GetCalibrationViewStatus(out viewStatus);
        }

        public void SetDataComplete()
        {
            _FFVSpecView.SetDataComplete();
        }

        public void Dispose()
        {
            // Delegates compare by target and method, so this new delegate instance removes the
            // one added in the constructor. Unsubscribing first stops the control from calling
            // back into this controller once it is disposed.
            _FFVSpecView.OnCalibrationDataModified -= new Action<Dictionary<uint, byte[]>>(FluenceSpecView_OnCalibrationDataModified);
            _FFVSpecView.Dispose();
        }

        public FPResult GetUIPersistData(out byte[] uiPersistData)
        {
            return _FFVSpecView.GetUIPersistData(out uiPersistData);
        }

        /// <summary>
        /// Clones the module definition and, in online mode, removes the
        /// param definitions whose tool policy is read-only, read-only-defaults, RTC read-only or none.
        /// </summary>
        private void InitializeParamDefs(IModuleDefinition moduledefinition, CALIBRATION_MODE calmode)
        {
            // Working copy: the removals below are applied to this clone rather than to the
            // caller's definition.
            m_iModuleDef = moduledefinition.Clone();

            // Offline mode keeps every parameter; only online mode prunes.
            if (calmode == CALIBRATION_MODE.CM_ONLINE)
            {
                //remove all params with a restricted tool policy
                foreach (IParamDefinition paramdef in moduledefinition.ParamDefinitions)
                {
                    // Each parameter of the caller's definition is tested here. For example, a
                    // parameter with TOOL_POLICY.READ_ONLY is removed from the clone in online
                    // mode, while any policy outside these four stays.
                    if (((paramdef.ToolPolicy == (TOOL_POLICY.READ_ONLY_DEFAULTS)) ||
                         (paramdef.ToolPolicy == (TOOL_POLICY.READ_ONLY)) ||
                         (paramdef.ToolPolicy == (TOOL_POLICY.RTC_READONLY)) ||
                         (paramdef.ToolPolicy == (TOOL_POLICY.NO_SUPPORT))
                        ))
                        m_iModuleDef.RemoveParamDefiniton(paramdef);
                }
            }
        }

        public void InitializeUIData(byte[] uiPersistenceData)
        {
            _FFVSpecView.InitializeUIData(uiPersistenceData);
        }

        private void FluenceSpecView_OnCalibrationDataModified(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            // Re-raises with this controller as the sender, so subscribers see the outer
            // controller rather than the inner control. The null check skips the call when nobody
            // is subscribed.
            if (null != _calibrationDataModified)
                _calibrationDataModified(this, interfaceIdToPayloadMap);
        }
    }


    class FPRTCViewController : IConfigurableCalViewController
    {
        string LogTag = "FP_FFECNS";
        /// <summary>
        /// Typed as the interface. Unlike in the ECNS controller, GetCalibrationView and the help
        /// lookup are also delegated to this inner controller.
        /// </summary>
        IConfigurableCalViewController _FFVSpecView = null;

        /// <summary>
        /// Local Copy of Module Definition
        /// </summary>
        IModuleDefinition m_iModuleDef;

        private Action<ICalViewController, Dictionary<uint, byte[]>> _calibrationDataModified;

        public FPRTCViewController(IModuleDefinition moduleDefinition,
                                    IFPH_ACDBDataEnumerator acdbDataEnumerator,
                                    IFPH_DSPRealtimeTuning dspRealtimTuning,
                                    IFPH_FileTransferService fileTransferServiceHandle,
                                    IFPH_MediaControlService mediaControlServiceHandle,
                                    Dictionary<CALTABLE_INDEX, uint> indices,
                                    Dictionary<uint, string> channelMapping)
        {
            // This clone is handed to the RTC view on the next line. UpdateModuleDefinitionToView
            // later replaces this field with the caller's own instance, not a clone.
            m_iModuleDef = moduleDefinition.Clone();
            _FFVSpecView = new CalibrationView.Views.ViewControls.FFVSpecViewRTC(m_iModuleDef, acdbDataEnumerator, dspRealtimTuning, fileTransferServiceHandle, mediaControlServiceHandle, indices, channelMapping);
            // The inner event already carries a sender; the handler below replaces it with this
            // controller.
            _FFVSpecView.OnCalibrationDataModified += new Action<ICalViewController, Dictionary<uint, byte[]>>(FluenceSpecView_OnCalibrationDataModified);
        }

        /// <summary>
        /// Handler event for Module Definition Modified
        /// </summary>
        public event Action<ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified
        {
            // Same compare-and-swap retry loop as the ECNS controller's accessors, so concurrent
            // subscriptions are not lost.
            add
            {
                Action<ICalViewController, Dictionary<uint, byte[]>> handler = _calibrationDataModified;
                Action<ICalViewController, Dictionary<uint, byte[]>> handler2;
                do
                {
                    handler2 = handler;
                    Action<ICalViewController, Dictionary<uint, byte[]>> value2 = (Action<ICalViewController, Dictionary<uint, byte[]>>)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _calibrationDataModified, value2, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                Action<ICalViewController, Dictionary<uint, byte[]>> handler =
                    _calibrationDataModified;
                Action<ICalViewController, Dictionary<uint, byte[]>> handler2;
                do
                {
                    handler2 = handler;
                    Action<ICalViewController, Dictionary<uint, byte[]>> value2 = (Action<ICalViewController, Dictionary<uint, byte[]>>)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _calibrationDataModified, value2, handler2);
                }
                while (handler != handler2);
            }
        }
        public Control GetCalibrationView()
        {
            return _FFVSpecView.GetCalibrationView();
        }

        public string GetHelpKeywordAtPoint(int x, int y)
        {
            return _FFVSpecView.GetHelpKeywordAtPoint(x, y);
        }

        /// <summary>
        /// Loads payload bytes into matching parameter definitions, then hands the definition and
        /// the map to the inner view. Only parameters whose ParamId is a key in the map are parsed;
        /// map keys with no matching definition are skipped here but still passed along. A parse
        /// failure is logged (ParamId 0x10953 appears as "0x10953"), and it neither stops the loop
        /// nor changes the returned true.
        /// </summary>
        private bool UpdateInterfaceDefAndPayloadToSpecView(IModuleDefinition iModuleDef, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            string strErrorMessage;
            bool isSuccess;

            foreach (IParamDefinition paramdef in iModuleDef.ParamDefinitions)
            {
                if (interfaceIdToPayloadMap.ContainsKey(paramdef.ParamId))
                {
                    // get the corresponding IParameterdef and call ParsePaylod
                    isSuccess = paramdef.ParsePayload(interfaceIdToPayloadMap[paramdef.ParamId], out strErrorMessage);
                    if (!isSuccess)
                        Logger.Instance.Log(LogMsgTypes.Error, LogTag, "Failed to parse payload for PID: " + String.Format("0x{0:X}", paramdef.ParamId));
                }
            }

            _FFVSpecView.UpdatePayloadToView(iModuleDef, interfaceIdToPayloadMap);
            return true;
        }

        /// <summary>
        /// API to update module definition and payload
        /// </summary>
        /// <param name="moduleDefinition"></param>
        /// <param name="interfaceIdToPayloadMap"></param>
        /// <returns></returns>
        public FPResult UpdatePayloadToView(IModuleDefinition moduleDefinition, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            // Order matters: the definition is stored first, so the payload that follows is parsed
            // into it rather than into the previous one.
            UpdateModuleDefinitionToView(moduleDefinition);
            return UpdatePayloadToView(interfaceIdToPayloadMap);
        }

        /// <summary>
        /// API to update payload to calibration view
        /// </summary>
        /// <param name="interfaceIdToPayloadMap"></param>
        /// <returns></returns>
        public FPResult UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            // Parses into whichever definition was stored last: the constructor's clone, or the
            // instance given to UpdateModuleDefinitionToView.
            if (!UpdateInterfaceDefAndPayloadToSpecView(m_iModuleDef, interfaceIdToPayloadMap))
            {
                return (new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Unable to Update view with input Payload"));
            }

            return new FPResult();
        }

        public FPResult RefreshPayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            // A refresh takes the same path as a full payload update.
            return UpdatePayloadToView(interfaceIdToPayloadMap);
        }

        public FPResult UpdateModuleDefinitionToView(IModuleDefinition moduleDefinition)
        {
            // Only stores the reference. The inner view receives it on the next payload update,
            // through UpdateInterfaceDefAndPayloadToSpecView.
            m_iModuleDef = moduleDefinition;
            return new FPResult();
        }

        public FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            return _FFVSpecView.GetPayloadFromView(out PID_DataMap);
        }

        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            return _FFVSpecView.GetCalibrationViewStatus(out viewStatus);
        }

        public void SetDataComplete()
        {
            _FFVSpecView.SetDataComplete();
        }

        public void Dispose()
        {
            _FFVSpecView.OnCalibrationDataModified -= new Action<ICalViewController, Dictionary<uint, byte[]>>(FluenceSpecView_OnCalibrationDataModified);
            _FFVSpecView.Dispose();
        }

        public FPResult GetUIPersistData(out byte[] uiPersistData)
        {
            // This view keeps no UI persistence data. It reports an error result with an empty
            // message and a null array, so callers must check the result before using the data.
            FPResult res = new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "");
            uiPersistData = null;
            return res;
        }

        /// <summary>
        /// The inner sender argument is dropped and this controller is passed on instead.
        /// </summary>
        private void FluenceSpecView_OnCalibrationDataModified(ICalViewController calViewController, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            if (null != _calibrationDataModified)
                _calibrationDataModified(this, interfaceIdToPayloadMap);
        }
    }
}
