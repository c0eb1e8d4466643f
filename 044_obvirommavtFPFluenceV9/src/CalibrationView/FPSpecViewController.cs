/*
 * Wraps an FFVSpecView so it can serve as a configurable calibration view controller. The
 * constructor builds a working copy of the module definition, trimmed by tool policy in RTC/RTM
 * mode, and creates the view from it. It then subscribes to the view's change event so the event
 * can be relayed under this controller's identity. Incoming payload maps are parsed against the
 * held definition and then pushed to the view. Reads of the control, help keywords, payload and
 * status pass straight through to the view. The held definition is the one piece of shared state:
 * the constructor sets it, UpdateModuleDefinitionToView replaces it as given, and every payload
 * update reads it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using System.Windows;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using System.Xml;


namespace obviro.mm.avt.FP_FluenceV9.CalibrationView
{
    class FPSpecViewController : IConfigurableCalViewController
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
        public FPSpecViewController(IFPH_DefinitionsManager definitionsManagerHandle, IModuleDefinition moduledefinition, uint numChannels, CALIBRATION_MODE calMode, Dictionary<CALTABLE_INDEX, uint> indices, IFeaturePluginHost featurePluginHost, uint moduleId, string moduleName, string moduleDefXml, bool isRTMSupported)
        {
            // InitializeParamDefs has to run before the view is built, because it sets
            // m_iModuleDef; with the order reversed the view would be handed the field's default
            // null.
            InitializeParamDefs(moduledefinition, calMode);
            // The view gets the trimmed clone, not the definition the caller passed, together with
            // a new empty XmlNode dictionary.
            this._FFVSpecView = new FFVSpecView(definitionsManagerHandle, this.m_iModuleDef, numChannels, calMode, indices, featurePluginHost, new Dictionary<uint, XmlNode>(), moduleId, moduleName, moduleDefXml, isRTMSupported);
            this._FFVSpecView.OnCalibrationDataModified += new Action<ICalViewController, Dictionary<uint, byte[]>>(FluenceSpecView_OnCalibrationDataModified);
        }

        private void InitializeParamDefs(IModuleDefinition moduledefinition, CALIBRATION_MODE calmode)
        {
            // The removals below act on this clone; the loop walks the definition that was passed
            // in.
            this.m_iModuleDef = moduledefinition.Clone();
            // Parameters with READ_ONLY, CALIBRATION, EXPOSE_FOR_STATIC_TUNING or
            // READ_WRITE_PERSIST_ONLY policy are dropped only in RTC/RTM mode.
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
        /// Re-raises the view's event with this controller as the sender, so subscribers see the
        /// object they registered on; the payload map is passed through untouched. The null check
        /// is needed because an event with no subscribers is null, and invoking it would throw.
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
            return this._FFVSpecView.GetCalibrationView();
        }
        public string GetHelpKeywordAtPoint(int x, int y)
        {
            return this._FFVSpecView.GetHelpKeywordAtPoint(x, y);
        }

        #region Non-Public Methods
        /// <summary>
        /// Calls ParsePayload on each definition whose ParamId is a key in the map. Map entries
        /// with no matching definition are not parsed here but still reach the view. A parse
        /// failure is only logged, with the id in hex (ParamId 4660 logs "0x1234"), and does not
        /// stop the loop, change the return value or skip the view update.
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
                        Logger.Instance.Log(LogMsgTypes.Error, LogTag, "Failed to parse payload for PID: " + String.Format("0x{0:X}", paramdefinition.ParamId));
                    }
                }
            }

            // The view receives the same definition objects that were just parsed and the complete
            // map, whether or not every entry parsed.
            this._FFVSpecView.UpdatePayloadToView(iModuleDef, interfaceIdToPayloadMap);

            return true;
        }

        #endregion
        
        #endregion Public And Internal

        #region Private..
        /// <summary>
        /// Tag attached to every error this controller logs.
        /// </summary>
        private String LogTag = "FP_FFECNS";
        /// <summary>
        /// Created once in the constructor and never replaced; every call here except
        /// UpdateModuleDefinitionToView and GetUIPersistData ends up on it.
        /// </summary>
        private FFVSpecView _FFVSpecView;
        #endregion Private

        #region IConfigurableCalViewController Members

        /// <summary>
        /// The definition is swapped before the payloads are pushed, so parsing uses the new one.
        /// The constructor's RTC/RTM-mode filtering is not reapplied to it.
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
            // Parses against whatever m_iModuleDef holds now. That is the trimmed clone from
            // construction, or the caller's untrimmed object once UpdateModuleDefinitionToView has
            // run.
            if (!UpdateInterfaceDefAndPayloadToSpecView(this.m_iModuleDef, interfaceIdToPayloadMap))
            {
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Unable to Update view with input Payload");
            }
            return new FPResult();
        }

        /// <summary>
        /// No separate refresh path: this does the same parse and push as UpdatePayloadToView.
        /// </summary>
        public FPResult RefreshPayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            return UpdatePayloadToView(interfaceIdToPayloadMap);
        }

        public FPResult UpdateModuleDefinitionToView(IModuleDefinition moduleDefinition)
        {
            // Keeps the caller's object itself, not a copy, and does not touch the view; the view
            // only sees the new definition on the next payload update.
            this.m_iModuleDef = moduleDefinition;
            return new FPResult();
        }

        /// <summary>
        /// Shared state: written by InitializeParamDefs and UpdateModuleDefinitionToView, read by
        /// UpdatePayloadToView.
        /// </summary>
        IModuleDefinition m_iModuleDef;
        public FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            return this._FFVSpecView.GetPayloadFromView(out PID_DataMap);
        }

        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            return this._FFVSpecView.GetCalibrationViewStatus(out viewStatus);
        }

        public void SetDataComplete()
        {
            this._FFVSpecView.SetDataComplete();
        }


        /// <summary>
        /// Raised only through FluenceSpecView_OnCalibrationDataModified, always with this
        /// controller as the sender.
        /// </summary>
        public event Action<ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified;

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // A newly created delegate for the same method and target compares equal to the one
            // added in the constructor, so this removes that handler. It is detached before the
            // view is disposed.
            this._FFVSpecView.OnCalibrationDataModified -= new Action<ICalViewController, Dictionary<uint, byte[]>>(FluenceSpecView_OnCalibrationDataModified);
            this._FFVSpecView.Dispose();
        }

        #endregion
        /// <summary>
        /// Returns an ERROR result with an empty message and null data on every call, so callers
        /// must check the result before using the bytes.
        /// </summary>
        public FPResult GetUIPersistData(out byte[] uiPersistData)
        {
            FPResult result = new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "");
            uiPersistData = null;
            return result;
        }
    }
}
