/*
 * Supplies the MBDRC plugin's topology blocks and calibration views on top of
 * BaseFPCalibrationView. The RX and TX voice DRC module IDs get a DRCCheckBoxTopologyControl as
 * their topology block when their payload carries both enable PIDs, and every other case defers to
 * the base class. The calibration view first resolves the module version from the payload. It then
 * adds a spec view tab, built from the matching interface definitions, to the base views and wraps
 * them all in an MBDRCCalViewHolder. On tab switches, the payload read from the view being left is
 * pushed into the newly selected one.
 */
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.BaseFeaturePluginNS.Utility;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.MBDRCFeaturePlugin.Properties;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using IModuleInfo = obviro.mm.avt.FeaturePluginHost.IModuleInfo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Xml;
using Window = System.Windows.Window;

namespace obviro.mm.avt.MBDRCFeaturePlugin.CalibrationView
{
    class FPCalibrationView : BaseFPCalibrationView
    {
        internal const uint RX_VOICE_DRC_MODULE_ID = 69362;
        internal const uint TX_VOICE_DRC_MODULE_ID = 69363;
        private const string SPEC_VIEW_TAB_HEADER = "Spec View";
        internal FPCalibrationView(ReadOnlyCollection<IModuleInfo> moduleInfoList)
            : base(moduleInfoList, Resources.InterfaceDefinitions)
        {
            // Seeds the base class's _checkBoxEnablePIds with a literal PID and the voice
            // module-enable PID.
            _checkBoxEnablePIds = new List<uint>() { 68615, DRCCheckBoxTopologyControl.VOICE_MOD_ENABLE_ID };
        }

        public override FPResult GetTopologyViewBlock(ICalViewDataContext context, IFeaturePluginHost featurePluginHost,
            Dictionary<CALTABLE_INDEX, uint> indices, bool showInstanceId, IModuleData moduleData,
            out TopologyBlockControl TPViewBlockControl)
        {
            // Without a module index there is no module to identify, so an error result is
            // returned with a null control.
            if(!indices.ContainsKey(CALTABLE_INDEX.MODULE))
            {
                TPViewBlockControl = null;
                _logger.Log(LogMsgTypes.Error, GetType().Name, "Could Not Find Index for Type Module/Table in indices Dictionary");
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "Could Not Find Index for Type Module/Table in indices Dictionary");
            }
            uint moduleId;
            moduleId = indices[CALTABLE_INDEX.MODULE];
            Dictionary<uint, byte[]> payloadData;
            moduleData.GetAllPIDData(out payloadData);
            if (moduleId == RX_VOICE_DRC_MODULE_ID||moduleId==TX_VOICE_DRC_MODULE_ID)
            {
                // Both enable PIDs must be present. A null payload, a missing PID or any other
                // module ID falls through to the base block.
                if ((payloadData != null) && payloadData.ContainsKey(DRCCheckBoxTopologyControl.VOICE_MOD_ENABLE_ID) && payloadData.ContainsKey(DRCCheckBoxTopologyControl.VOICE_DRC_PARAM_ID))
                {
                    IModuleDefinition moduledefn = null;
                    // With an instance index, the definition is looked up within the context's
                    // topology for that instance; otherwise it is looked up by module ID alone.
                    if (indices.ContainsKey(CALTABLE_INDEX.INSTANCE))
                    {
                        featurePluginHost.hDefinitionsManager.GetModuleDefinition(context.TopologyId,
                            moduleId, indices[CALTABLE_INDEX.INSTANCE], out moduledefn);
                    }
                    else
                    {
                        featurePluginHost.hDefinitionsManager.GetModuleDefinition(moduleId,
                            out moduledefn);
                    }

                    string moduleName = "";
                    // If no definition is found, the name comes from GetModuleName with the
                    // definitions manager instead.
                    if (moduledefn != null)
                    {
                        moduleName = moduledefn.ModuleDisplayName;
                    }
                    else
                    {
                        moduleName = GetModuleName(moduleId, featurePluginHost.hDefinitionsManager);
                    }
                    // The initial check state comes only from the module-enable PID's bytes; the
                    // DRC-enable PID is not read here.
                    bool isChecked = GetCheckBoxCheckStatusBasedOnPayload(DRCCheckBoxTopologyControl.VOICE_MOD_ENABLE_ID, payloadData[DRCCheckBoxTopologyControl.VOICE_MOD_ENABLE_ID]);
                    DRCCheckBoxTopologyControl checkboxBlockControl = new DRCCheckBoxTopologyControl(context.Mode, indices, moduleData, DRCCheckBoxTopologyControl.VOICE_MOD_ENABLE_ID, isChecked, moduleName);
                    TPViewBlockControl = checkboxBlockControl;

                    return new FPResult();
                }
            }
            return base.GetTopologyViewBlock(context, featurePluginHost, indices, showInstanceId, moduleData, out TPViewBlockControl);
        }

        protected override FPResult GetCalibrationView(ICalViewDataContext context, IFeaturePluginHost featurePluginHost,
            Dictionary<CALTABLE_INDEX, uint> indices, IModuleData moduleData, out ICalViewsHolder calViewHolder)
        {
            // midVersion starts null, so the version lookup below always runs.
            uint? midVersion = null;
            
            if (!indices.ContainsKey(CALTABLE_INDEX.MODULE))
            {
                _logger.Log(LogMsgTypes.Error, GetType().Name, "Could Not Find Index for Type Module in indices Dictionary");
                calViewHolder = null;
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "Could Not Find Index for Type Module in indices Dictionary");
            }

            Dictionary<uint, byte[]> payloadData;
            moduleData.GetAllPIDData(out payloadData);

            if (!midVersion.HasValue)
            {
                uint mid;
                var flag = GetMIDVersion(context.Mode, indices[CALTABLE_INDEX.MODULE], payloadData,
                    out mid);
                if (flag)
                {
                    midVersion = mid;
                }
                else
                {
                    // When the version cannot be determined from the payload, only the base views
                    // are returned, without the spec tab.
                    _logger.Log(LogMsgTypes.Warning, GetType().Name, "Unable to determine the Module Version from Payload", _mainLogControlId);
                    return base.GetCalibrationView(context, featurePluginHost, indices,
                        moduleData, out calViewHolder);
                }
            }

            FPResult result = base.GetCalibrationView(context, featurePluginHost, indices, moduleData, out calViewHolder);

            // If the base view fails, its result and holder are returned unchanged, with no spec
            // tab.
            if (result.Code == FPResult.ERROR_CODE.SUCCESS)
            {
                uint moduleId = indices[CALTABLE_INDEX.MODULE];

                string moduleName = GetModuleName(moduleId);
                // The interface-to-XML map is selected by calibration mode, module ID and the
                // resolved version.
                Dictionary<uint, XmlNode> interfaceIdToXmlMap = GetInterfaceIdToXmlDefMap(context.Mode, moduleId,
                    midVersion, payloadData);

                SpecViewController specCalViewCtrl = new SpecViewController(_utilsInstance, interfaceIdToXmlMap,
                   calViewHolder, moduleName, indices, context.Mode);
                // The overall result now reflects filling the spec view from the payload and
                // replaces the base success result.
                result = specCalViewCtrl.UpdatePayloadToView(payloadData);

                //Create the MBDRCCalViewHolder containing each individual static view
                calViewHolder = new MBDRCCalViewHolder(context.Mode, moduleId, calViewHolder, specCalViewCtrl);
                calViewHolder.AddView(specCalViewCtrl, SPEC_VIEW_TAB_HEADER);
            
            }
            return result;

        }
        

        #region Virtual Member overrides
        protected override void OnCalViewTabSelectionChanged(ICalViewsHolder calviewholder, CalViewTabSelectionChangedEventArgs e)
        {
              
            if (calviewholder != null)
            {
                IList<ICalViewController> removedCalViewControllers = e.RemovedCalViewControllers;
                // Nothing was deselected, so there is no view to copy a payload from.
                if (removedCalViewControllers.Count == 0) return;

                Dictionary<uint, byte[]> dic=new Dictionary<uint,byte[]>();
                ICalViewController newCalViewContr = calviewholder.GetSelectedCalViewController();
                // Only the first removed controller is read, and if its payload cannot be
                // extracted the newly selected view keeps its current data. For example, leaving
                // the spec tab after edits copies those edited values into the tab being opened.
                if (removedCalViewControllers != null && removedCalViewControllers[0].GetPayloadFromView(out dic).Code == FPResult.ERROR_CODE.SUCCESS)
                {
                    newCalViewContr.UpdatePayloadToView(dic);
                }
                
            }
        }
        #endregion

        
    }
}
