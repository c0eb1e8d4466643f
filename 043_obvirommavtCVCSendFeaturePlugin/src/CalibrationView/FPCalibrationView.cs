/*
 * Builds the calibration views for a CVC send module from the PID payloads held in the module
 * data. It needs a MODULE index, reads all payloads, and tries to read the module version from
 * them. When the version is found and the base views build successfully, modules listed in
 * Constants.MODULE_ID_MAP also get a spec view tab, filled with the same payloads and the
 * version's XML definitions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.CVCSendFeaturePlugin.Properties;

namespace obviro.mm.avt.CVCSendFeaturePlugin.CalibrationView
{
    /// <summary>
    /// The base calibration views of a CVC send module, with a "Spec View" tab (CVCSendSpecView) added
    /// for the modules in Constants.MODULE_ID_MAP.
    /// </summary>
    internal class FPCalibrationView : BaseFPCalibrationView
    {
        private const string SPEC_VIEW_TAB_HEADER = "Spec View";

        internal FPCalibrationView(ReadOnlyCollection<IModuleInfo> moduleInfoList)
            : base(moduleInfoList, Resources.InterfaceDefinitions)
        {
        }

        /// <summary>
        /// Without a MODULE index it logs an error and returns an error with a null holder. If the
        /// module version cannot be read, it falls back to the base views without the spec tab.
        /// </summary>
        protected override FPResult GetCalibrationView(ICalViewDataContext context, IFeaturePluginHost featurePluginHost, Dictionary<CALTABLE_INDEX, uint> indices, IModuleData moduleData, out ICalViewsHolder calViewHolder)
        {
            if (!indices.ContainsKey(CALTABLE_INDEX.MODULE))
            {
                _logger.Log(LogMsgTypes.Error, this.GetType().Name, "Could Not Find Index for Type Module in indices Dictionary");
                calViewHolder = null;
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INDICE_COMBINATION, "Could Not Find Index for Type Module in indices Dictionary");
            }
            // Safe to index here, since the missing-key case returned above; this same id selects
            // the definitions and the spec tab.
            uint moduleId = indices[CALTABLE_INDEX.MODULE];
            Dictionary<uint, byte[]> interfaceIdToPayloadMap;
            moduleData.GetAllPIDData(out interfaceIdToPayloadMap);
            uint moduleVersion;
            // The version picks which XML definitions the spec view gets, so without it no spec
            // tab can be built.
            if (!GetMIDVersion(context.Mode, moduleId, interfaceIdToPayloadMap, out moduleVersion))
            {
                _logger.Log(LogMsgTypes.Warning, this.GetType().Name, "Unable to determine the Module Version from Payload", _mainLogControlId);
                // Without the version only the base views are returned, with the base result.
                return base.GetCalibrationView(context, featurePluginHost, indices, moduleData, out calViewHolder);
            }

            FPResult result = base.GetCalibrationView(context, featurePluginHost, indices, moduleData, out calViewHolder);
            // The id is matched against the map's values, not its keys.
            if (result.Code == FPResult.ERROR_CODE.SUCCESS && Constants.MODULE_ID_MAP.ContainsValue((EMODULEID)moduleId))
            {
                Dictionary<uint, XmlNode> interfaceIdToDefMap = GetInterfaceIdToXmlDefMap(context.Mode, moduleId, moduleVersion, interfaceIdToPayloadMap);
                // The spec view gets the ids of the payloads actually present, as a new list of
                // the map's keys.
                CVCSendSpecView specView = new CVCSendSpecView(_utilsInstance, context.Mode, featurePluginHost, interfaceIdToDefMap, GetModuleName(moduleId, null), moduleId, new List<uint>(interfaceIdToPayloadMap.Keys), _interfaceDefDb);
                specView.SetCalViewHolderInfo(calViewHolder);
                // This result replaces the successful base result, so a payload the spec view
                // cannot show makes the call return its error, though the tab is still added
                // below.
                result = specView.UpdatePayloadToView(interfaceIdToPayloadMap);
                calViewHolder.AddView(specView, SPEC_VIEW_TAB_HEADER);
            }
            return result;
        }
    }
}
