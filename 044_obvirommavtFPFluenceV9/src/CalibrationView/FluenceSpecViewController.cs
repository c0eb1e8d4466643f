/*
 * Adapts a FluenceSpecView, held only through the IConfigurableCalViewController interface, into a
 * controller the feature plugin can configure. At construction it copies the module definition,
 * removing some tool-policy classes in RTC/RTM mode. It builds the view from that copy and relays
 * the view's change event with itself as the sender. Payload maps are first parsed into the held
 * definition, with failures logged. The definition and the whole map are then handed to the view,
 * while other queries are forwarded unchanged. The definition can later be swapped wholesale
 * without re-filtering, and the swap only reaches the view with the next payload push.
 */
using Microsoft.Win32;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Xml;

namespace obviro.mm.avt.FP_FluenceV9.CalibrationView
{
    class FluenceSpecViewController : IConfigurableCalViewController
    {
           #region Public Interface

        //Step to call this constructor...
        // 1) Invoke FeaturePlugin.RegisterPayloadInterface(PayloadInterface)
        // 2) Invoke FeaturePlugin.RegisterCalibrationController with instance of this class.
        // 3) Invoke FeaturePlugin.GetCalibrationViewController to get the ICalViewController instance. This instance is a clone of this.. (This is required to have pluginctrl per instance...)... 
        // 4) Plugin manager will call IFPCalViewController.GetCalibrationView.. This method instantiate the plugin control with XMl nodes...
        // 5)then it will invoke IFPCalViewController.UpdateInterfaceDef,
        // 5) Invoke IFPCalViewController.UpdatePayloadToView[repeatedly to set the initial values to Control]
        //   [View class invoke the registered OnCalibrationDataModified in the Action<> Event mentioned in step 2]
        // 6) On receiving Action<>, invoke FPlugin.SetCalibrationData
        // 7) Invoke IFPCalViewController.GetPayloadFromView
        public FluenceSpecViewController( IFPH_DefinitionsManager definitionsManagerHandle, IModuleDefinition moduledefinition, Utils utilsInstance, CALIBRATION_MODE calMode, Dictionary<CALTABLE_INDEX, uint> indices, IFeaturePluginHost featurePluginHost, bool isRTMSupported )
        {
            // Must come first: the view below is built from m_iModuleDef, which is unset until
            // this call assigns it.
            InitializeParamDefs(moduledefinition, calMode);
            // The view is created from the filtered copy and an empty XmlNode dictionary; the
            // Utils instance goes straight through to it.
            this._fluenceSpecView = new FluenceSpecView(definitionsManagerHandle, this.m_iModuleDef, utilsInstance, calMode, indices, featurePluginHost, new Dictionary<uint, XmlNode>(), isRTMSupported);
           // Subscribing here lets FluenceSpecView_OnCalibrationDataModified relay the view's
           // changes for as long as the controller lives; Dispose removes it.
           this._fluenceSpecView.OnCalibrationDataModified += new Action<ICalViewController, Dictionary<uint, byte[]>>(FluenceSpecView_OnCalibrationDataModified);
       
        }

        private void InitializeParamDefs(IModuleDefinition moduledefinition, CALIBRATION_MODE calmode)           
        {
            // The clone receives the removals; the loop enumerates the definition supplied by the
            // caller.
            this.m_iModuleDef = moduledefinition.Clone();
            // Only RTC/RTM mode drops READ_ONLY, CALIBRATION, EXPOSE_FOR_STATIC_TUNING and
            // READ_WRITE_PERSIST_ONLY parameters. Every other mode keeps the full set.
            if (calmode == CALIBRATION_MODE.CM_RTCRTM)
            {
                foreach (IParamDefinition paramDef in moduledefinition.ParamDefinitions)
                {
                    if (paramDef.ToolPolicy == TOOL_POLICY.READ_ONLY || paramDef.ToolPolicy == TOOL_POLICY.CALIBRATION
                        || paramDef.ToolPolicy == TOOL_POLICY.EXPOSE_FOR_STATIC_TUNING || paramDef.ToolPolicy == TOOL_POLICY.READ_WRITE_PERSIST_ONLY)
                    {
                        this.m_iModuleDef.RemoveParamDefiniton(paramDef);
                    }

                }
            }

        }

        /// <summary>
        /// Swaps the sender for this controller before re-raising, so a listener never sees the
        /// inner view. Nothing is raised when no one has subscribed, since the event field is then
        /// null.
        /// </summary>
        void FluenceSpecView_OnCalibrationDataModified(ICalViewController calViewController, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            if (this.OnCalibrationDataModified != null)
            {
                this.OnCalibrationDataModified(this, interfaceIdToPayloadMap);
            }
        }

        public System.Windows.Controls.Control GetCalibrationView()
        {
            return this._fluenceSpecView.GetCalibrationView();
        }

        public string GetHelpKeywordAtPoint(int x, int y)
        {
            return this._fluenceSpecView.GetHelpKeywordAtPoint(x, y);
        }

        #region Non-Public Methods

       
        /// <summary>
        /// Each definition in iModuleDef whose ParamId is a key in the map gets its payload parsed.
        /// Keys with no definition are left unparsed but still travel to the view in the map. An
        /// empty map means nothing is parsed and the view is still updated.
        /// </summary>
        private bool UpdateInterfaceDefAndPayloadToSpecView(IModuleDefinition iModuleDef, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            string errorString;
            bool isSuccess;
            foreach (IParamDefinition paramdefinition in iModuleDef.ParamDefinitions)
            {
                if (interfaceIdToPayloadMap.ContainsKey(paramdefinition.ParamId))
                {
                    isSuccess = paramdefinition.ParsePayload(interfaceIdToPayloadMap[paramdefinition.ParamId], out errorString);
                    if (isSuccess == false)
                    {
                        // Logs the id in hex, for example ParamId 255 as "0xFF". The loop then
                        // moves on to the next definition, so one bad payload does not block the
                        // rest.
                        Logger.Instance.Log(LogMsgTypes.Error, LogTag, "Failed to parse payload for PID: " + String.Format("0x{0:X}", paramdefinition.ParamId));
                    }
                }
            }

            // Called even when parsing failed; the view gets the same definition objects and the
            // full map.
            this._fluenceSpecView.UpdatePayloadToView(iModuleDef, interfaceIdToPayloadMap);

            return true;
        }

        #endregion

        #endregion Public And Internal
        #region Private

        /// <summary>
        /// Tag used with every error this controller logs.
        /// </summary>
        private String LogTag = "FP_FluenceV9";
        /// <summary>
        /// Typed as the interface, so only interface members are reached on it: its event, payload
        /// and status calls, and Dispose.
        /// </summary>
        private IConfigurableCalViewController _fluenceSpecView;
        #endregion Private

        #region IConfigurableCalViewController Members

        /// <summary>
        /// The definition is replaced first so that the payloads are parsed against the new
        /// definition. The new definition is used as given, without the RTC/RTM-mode filtering
        /// from the constructor.
        /// </summary>
        public FPResult UpdatePayloadToView(IModuleDefinition moduleDefinition, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {

            this.UpdateModuleDefinitionToView(moduleDefinition);
            return this.UpdatePayloadToView(interfaceIdToPayloadMap);

            
        }

        #endregion

        #region ICalViewController Members

        public FPResult UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            // Uses the definition currently held, which after UpdateModuleDefinitionToView is the
            // caller's object without RTC/RTM filtering.
            if (!UpdateInterfaceDefAndPayloadToSpecView(this.m_iModuleDef, interfaceIdToPayloadMap))
            {
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Unable to Update view with input Payload");
            }
            return new FPResult();
        }

        /// <summary>
        /// Same parse-and-push path as UpdatePayloadToView, with no extra refresh behavior.
        /// </summary>
        public FPResult RefreshPayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            return UpdatePayloadToView(interfaceIdToPayloadMap);
        }

        public FPResult UpdateModuleDefinitionToView(IModuleDefinition moduleDefinition)
        {
            // Only replaces the reference, storing the caller's object without copying it; nothing
            // is sent to the view here.
            this.m_iModuleDef = moduleDefinition;
            return new FPResult();
        }

        /// <summary>
        /// Shared between InitializeParamDefs, UpdateModuleDefinitionToView and
        /// UpdatePayloadToView.
        /// </summary>
        IModuleDefinition m_iModuleDef;
        public FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {            
            return this._fluenceSpecView.GetPayloadFromView(out PID_DataMap);
        }

        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            return this._fluenceSpecView.GetCalibrationViewStatus(out viewStatus);
        }

        public void SetDataComplete()
        {
            this._fluenceSpecView.SetDataComplete();
        }


        public event Action<ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified;

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Delegates built for the same method on the same instance compare equal, so this
            // undoes the subscription made in the constructor. That subscription is removed before
            // the view itself is disposed.
            this._fluenceSpecView.OnCalibrationDataModified -= new Action<ICalViewController, Dictionary<uint, byte[]>>(FluenceSpecView_OnCalibrationDataModified);
            this._fluenceSpecView.Dispose();
        }

        #endregion
        /// <summary>
        /// Every call yields an ERROR result with an empty message and sets the out array to null.
        /// </summary>
        public FPResult GetUIPersistData(out byte[] uiPersistData)
        {
            FPResult result = new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "");
            uiPersistData = null;
            return result;
        }

    }
}
