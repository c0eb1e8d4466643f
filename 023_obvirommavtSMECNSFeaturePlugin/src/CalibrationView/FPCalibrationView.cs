/*
 * Builds the calibration view for a module. It checks for a MODULE index, reads every PID payload
 * from the module data and works out the module version from those payloads. It then lets the base
 * class build its standard tabs. When the base succeeds it adds one more tab: a spec view for the
 * SMECNS module ID, or an AF coefficient view for other modules in offline mode. Each added
 * controller is filled from the same PID-to-payload map before it is added. If no version is
 * found, the base result is returned with no extra tab.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.FluenceCustomControls.Views;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.SMECNSFeaturePlugin.Properties;

using System.Xml;

using LogType = obviro.mm.avt.Diagnostics.Logging.LogMsgTypes;

namespace obviro.mm.avt.SMECNSFeaturePlugin.CalibrationView
{
    internal class FPCalibrationView : BaseFPCalibrationView
    {
        private const string SPEC_VIEW_TAB_HEADER = "Spec View";
        private const string AF_COEFF_TAB_HEADER = "AF_COEFFS";
        
        internal FPCalibrationView(ReadOnlyCollection<IModuleInfo> moduleInfoList) : base(moduleInfoList, Resources.InterfaceDefinitions)
        {
            // Puts the voice-mod enable interface ID in the base class's checkbox-enable PID list.
            _checkBoxEnablePIds = new List<uint>() { Constants.INTERFACE_ID_VOICE_MOD_ENABLE };
        }

        protected override FPResult GetCalibrationView(ICalViewDataContext context, IFeaturePluginHost featurePluginHost, Dictionary<CALTABLE_INDEX, uint> indices, IModuleData moduleData, out ICalViewsHolder calViewHolder)
        {
            uint? mid = null;

            // Without a MODULE index neither the version lookup nor the module ID check can run,
            // so this returns at once with a null holder and INVALID_INPUT_DATA.
            if (!indices.ContainsKey(CALTABLE_INDEX.MODULE))
            {

               _logger.Log(LogType.Critical, GetType().Name, "Could Not Find Index for Type Module in indices Dictionary");
               calViewHolder = null;
               return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "Could Not Find Index for Type Module in indices Dictionary");
            }

             Dictionary<uint, byte[]> PidPayloadMap;
             List<uint> allPIDs = null;
             moduleData.GetAllPIDData(out PidPayloadMap);
             // The keys are copied into a new list, and that list is what the spec view receives
             // as its PID set.
             allPIDs = new List<uint>(PidPayloadMap.Keys);

            // mid starts as null, so this branch always runs and fills mid from the payload data.
            if (!mid.HasValue)
            {
                uint foundModuleVersion;
                bool isMIDFoundInPayload = GetMIDVersion(context.Mode, indices[CALTABLE_INDEX.MODULE], PidPayloadMap, out foundModuleVersion);
                if (isMIDFoundInPayload)
                {
                    mid = foundModuleVersion;
                }
                else
                {
                    _logger.Log(LogType.Error, GetType().Name, "Unable to determine the Module Version from Payload", _mainLogControlId);
                    // Falls back to the base tabs alone, because the extra tabs need the version
                    // to pick their interface definitions.
                    return base.GetCalibrationView(context, featurePluginHost, indices, moduleData, out calViewHolder);
                }
            }


            uint moduleId = indices[CALTABLE_INDEX.MODULE];
            FPResult result = base.GetCalibrationView(context, featurePluginHost, indices, moduleData, out calViewHolder);
            if (result.Code == FPResult.ERROR_CODE.SUCCESS)
            {
                //check whether we are processing SMECNS module.
                //if yes, then add SPEC_VIEWController along with Base implemented tabs.
                Dictionary<uint, XmlNode> interfaceIdToDefMap = GetInterfaceIdToXmlDefMap(context.Mode, moduleId, mid, PidPayloadMap);
                if (moduleId == Constants.MODULE_ID_SMECNS_V2)//0x00010F1F => SMECNS
                {
                    SpecViewController SM_Controller = new SpecViewController(_utilsInstance, context.Mode, indices, featurePluginHost, interfaceIdToDefMap,
                                                                                GetModuleName(moduleId, null), moduleId, allPIDs, _interfaceDefDb);
                    // result is replaced by the payload load, so a failure to fill the spec view
                    // is returned even though the base tabs succeeded; the tab is still added.
                    result = SM_Controller.UpdatePayloadToView(PidPayloadMap);
                    calViewHolder.AddView(SM_Controller, SPEC_VIEW_TAB_HEADER);
                }
                else if (context.Mode == CALIBRATION_MODE.CM_OFFLINE)
                {
                    AFCoeffViewController _afViewCtrl = new AFCoeffViewController(interfaceIdToDefMap, GetModuleName(moduleId, null), Constants.INTERFACE_ID_AF_COEFF);
                    result = _afViewCtrl.UpdatePayloadToView(PidPayloadMap);
                    calViewHolder.AddView(_afViewCtrl, AF_COEFF_TAB_HEADER);
                }
            }

            return result;
        }
    }
}
