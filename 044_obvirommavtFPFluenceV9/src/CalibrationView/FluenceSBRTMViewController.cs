using System;
using System.Collections.Generic;
using System.Windows.Controls;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.FP_FluenceV9.CalibrationView.Views;
using obviro.mm.avt.FP_FluenceV9.CalibrationView.Views.ViewControls;


namespace obviro.mm.avt.FP_FluenceV9.CalibrationView
{
    /// <summary>
    /// Wraps FluenceSBRTCView for the Delay Auto-Cal tab, forwarding view calls to it and keeping
    /// the module definition that payloads are parsed into.
    /// </summary>
    internal class FluenceSBRTMViewController : IConfigurableCalViewController
    {
        private IConfigurableCalViewController _FluenceSBRTCView;

        private string LogTag = "Fluence_SubBand_RTM";

        private obviro.mm.avt.UtilityLib.ModuleDefinitionNS.IModuleDefinition m_iModuleDef;

        public event Action<ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified;

       

        /// <summary>
        /// Default updating control / receiving data from control
        /// </summary>
        /// <returns></returns>
        public System.Windows.Controls.Control GetCalibrationView()
        {
            return _FluenceSBRTCView.GetCalibrationView();
        }

        /// <summary>
        /// Higlight HTML page for contents at specified position x,y. Set it to empty if no match
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string GetHelpKeywordAtPoint(int x, int y)
        {
            return _FluenceSBRTCView.GetHelpKeywordAtPoint(x, y);
        }


        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="acdbDataEnumerator"></param>
        /// <param name="dspRealtimTuning"></param>
        /// <param name="indices"></param>
        public FluenceSBRTMViewController(obviro.mm.avt.UtilityLib.ModuleDefinitionNS.IModuleDefinition moduleDefinition,
                    IFPH_ACDBDataEnumerator acdbDataEnumerator, IFPH_DSPRealtimeTuning dspRealtimTuning, IFPH_FileTransferService fileTransferServiceHandle,
                    IFPH_MediaControlService mediaControlServiceHandle,
                    Dictionary<CALTABLE_INDEX, uint> indices,
                    Dictionary<uint, string> channelMapping)
        {
            // The inner view is built on the value returned by Clone(), not on the caller's
            // instance. UpdateModuleDefinitionToView later stores whatever reference it is given.
            m_iModuleDef = moduleDefinition.Clone();

            _FluenceSBRTCView = new FFVSpecViewRTC(m_iModuleDef, acdbDataEnumerator, dspRealtimTuning, fileTransferServiceHandle, mediaControlServiceHandle, indices, channelMapping);

            _FluenceSBRTCView.OnCalibrationDataModified += FluenceSBRTCView_OnCalibrationDataModified; ;
        }

        /// <summary>
        /// Re-raises the inner view's event with this wrapper as sender, so listeners see the
        /// controller they registered. With no subscribers the event is dropped.
        /// </summary>
        void FluenceSBRTCView_OnCalibrationDataModified(ICalViewController calViewController, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            if (OnCalibrationDataModified != null)
            {
                OnCalibrationDataModified(this, interfaceIdToPayloadMap);
            }
        }

        /// <summary>
        /// Parse failures are logged per parameter ID but do not stop the loop or change the
        /// result; this always returns true. Parameters absent from the map keep their values.
        /// </summary>
        private bool UpdateInterfaceDefAndPayloadToSpecView(IModuleDefinition iModuleDef, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            string FormattedValue;
            bool bResult;
            foreach (IParamDefinition iParamDef in iModuleDef.ParamDefinitions)
            {
                if (interfaceIdToPayloadMap.ContainsKey(iParamDef.ParamId))
                {
                    bResult = iParamDef.ParsePayload(interfaceIdToPayloadMap[iParamDef.ParamId], out FormattedValue);

                    if (!bResult)
                        Logger.Instance.Log(LogMsgTypes.Error, LogTag, "Failed to parse payload for PID: " + string.Format("0x{0:X}", iParamDef.ParamId));
                }
            }

            // Called after parsing so the inner view gets the definition with the payload values
            // already applied.
            _FluenceSBRTCView.UpdatePayloadToView(iModuleDef, interfaceIdToPayloadMap);
            return true;
        }

        /// <summary>
        /// Updates parsed payload to view controllers, should be called when view is being initialized (before updatepayloadtoplugin is called)
        /// </summary>
        /// <param name="moduleDefinition"></param>
        /// <param name="interfaceIdToPayloadMap"></param>
        /// <returns></returns>
        public FPResult UpdatePayloadToView(IModuleDefinition moduleDefinition, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            // The definition is replaced first so the payload is parsed into, and shown with, the
            // new one.
            UpdateModuleDefinitionToView(moduleDefinition);
            return UpdatePayloadToView(interfaceIdToPayloadMap);
        }


        /// <summary>
        /// Updates parsed payload to view controllers, should be called when view is being initialized (before updatepayloadtoplugin is called)
        /// When IConfigurableViewController is available then this method should not be used, else interfaceId identifier is used
        /// to map it to view controller mapping
        /// </summary>
        /// <param name="interfaceIdToPayloadMap"></param>
        /// <returns></returns>
        public FPResult UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            if (false == UpdateInterfaceDefAndPayloadToSpecView(m_iModuleDef, interfaceIdToPayloadMap))
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "Unable to Update view with input Payload");

            return new FPResult();
        }

        public FPResult RefreshPayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            return UpdatePayloadToView(interfaceIdToPayloadMap);
        }

        /// <summary>
        /// Updates module defitnion to view controllers, should be called when view is being initialized (before updatepayloadtoplugin is called)
        /// </summary>
        /// <param name="moduleDefinition"></param>
        /// <returns></returns>
        public FPResult UpdateModuleDefinitionToView(IModuleDefinition moduleDefinition)
        {
            // Only stores the definition. The inner view sees it at the next payload update, which
            // passes m_iModuleDef to it.
            m_iModuleDef = moduleDefinition;
            return new FPResult();
        }

        /// <summary>
        /// Pulls payload from calibration view controllers to plugin
        /// </summary>
        /// <param name="PID_DataMap"></param>
        /// <returns></returns>
        public FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            return _FluenceSBRTCView.GetPayloadFromView(out PID_DataMap);
        }

        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            return _FluenceSBRTCView.GetCalibrationViewStatus(out viewStatus);
        }
        /// <summary>
        /// This can be used to commit your data which would be got from the plugin through GetPayloadFromView(). So applying the data to those controls is recommended to call in this method and not in other methods
        /// </summary>
        public void SetDataComplete()
        {
            _FluenceSBRTCView.SetDataComplete();
        }

        public void Dispose()
        {
            // Unsubscribes before disposing the inner view, so its events no longer reach this
            // wrapper.
            _FluenceSBRTCView.OnCalibrationDataModified -= FluenceSBRTCView_OnCalibrationDataModified;
            _FluenceSBRTCView.Dispose();
        }

        /// <summary>
        /// Saves the UI specific payload
        /// </summary>
        /// <param name="uiPersistData"></param>
        /// <returns></returns>
        public FPResult GetUIPersistData(out byte[] uiPersistData)
        {
            // Always reports an error with null data, so this tab contributes no UI persist data.
            FPResult result = new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_SERVICES, "");
            uiPersistData = null;
            return result;
        }
    }
}
