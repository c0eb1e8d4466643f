/*
 * Builds the calibration views for a module, adding a spec-view tab for the volume modules. It
 * first requires a MODULE entry in the index dictionary and reads all PID payloads from the module
 * data. It then tries to read a module version from them. With a version, it lets the base class
 * build the standard views and, if that succeeds and the module ID is one of the two volume IDs,
 * attaches a SpecViewController seeded with the same payloads. Without a version it returns
 * whatever the base class produces, and no spec tab is added.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;

using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.Diagnostics;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.CVC_VOLUME_FeaturePlugin.CalibrationView;

namespace obviro.mm.avt.CVC_VOLUME_FeaturePlugin.CalibrationView
{
    internal class FPCalibrationView : BaseFPCalibrationView
    {

        /// <summary>
        /// Tab caption under which the spec view is registered in the views holder.
        /// </summary>
        private const string SPEC_VIEW_TAB_HEADER = "Spec View";

        internal FPCalibrationView(ReadOnlyCollection<IModuleInfo> moduleInfoList)
            : base(moduleInfoList,Resources.InterfaceDefinitions)
        {
            // Starts with an empty list of PIDs; nothing in this class adds to it.
            _checkBoxEnablePIds = new List<uint>();
        }



        /// <summary>
        /// The out holder is null only on the missing-index error path; every other path gets it
        /// from the base implementation.
        /// </summary>
        protected override FPResult GetCalibrationView(ICalViewDataContext context, IFeaturePluginHost featurePluginHost, Dictionary<CALTABLE_INDEX, uint> indices, IModuleData moduleData, out ICalViewsHolder calViewHolder)
        {
            uint? moduleVersion = null;

            // Without a MODULE index neither the version lookup nor the spec-view decision can
            // run, so the call fails here without touching the base class.
            if (!indices.ContainsKey(CALTABLE_INDEX.MODULE))
            {
                _logger.Log(LogMsgTypes.Error, this.GetType().Name, "Could Not Find Index for Type Module in indices Dictionary");
                calViewHolder = null;
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INDICE_COMBINATION, "Could Not Find Index for Type Module in indices Dictionary");
            }
            else
            {
                Dictionary<UInt32, byte[]> dPIDData;

                
                // Get Module version
                moduleData.GetAllPIDData(out dPIDData);
                if (moduleVersion == null)
                {
                    bool bGotModuleVersion;
                    uint calmoduleVersion;
                    // The version is looked up from the PID payloads, using the calibration mode
                    // and the module interface ID.
                    bGotModuleVersion = GetMIDVersion(context.Mode, indices[CALTABLE_INDEX.MODULE], dPIDData, out calmoduleVersion);
                    if (bGotModuleVersion)
                    {
                        moduleVersion = calmoduleVersion;
                    }
                    else
                    {
                        _logger.Log(LogMsgTypes.Warning, this.GetType().Name, "Unable to determine the Module Version from Payload", _mainLogControlId);
                        // The module may lack a readable version; the base views are still
                        // produced, but the spec tab is skipped.
                        return base.GetCalibrationView(context, featurePluginHost, indices, moduleData, out calViewHolder);
                    }
                }
                UInt32 moduleInterfaceID = indices[CALTABLE_INDEX.MODULE];
                // Base views are built first because the spec view is added to the holder the base
                // call returns.
                FPResult fpResult = base.GetCalibrationView(context, featurePluginHost, indices, moduleData, out calViewHolder);
                if (fpResult.Code == FPResult.ERROR_CODE.SUCCESS)
                {
                    Dictionary<uint, XmlNode> interfaceIdToDefMap = GetInterfaceIdToXmlDefMap(context.Mode, moduleInterfaceID, moduleVersion, dPIDData);
                    string moduleName = GetModuleName(moduleInterfaceID, null);

                    if (moduleInterfaceID == Constants.MODULE_ID_VOLUME || moduleInterfaceID == Constants.MODULE_ID_VOLUME_DOWNLOAD) //SpecView only for ModuleID 72 & 16468
                    {
                        SpecViewController pluginSpecView = new SpecViewController(_utilsInstance, context.Mode, featurePluginHost, interfaceIdToDefMap, moduleName, moduleInterfaceID,_interfaceDefDb);
                        // The spec view's update result replaces the base success result; the view
                        // is still added even if that update reports an error.
                        fpResult = pluginSpecView.UpdatePayloadToView(dPIDData);
                        calViewHolder.AddView(pluginSpecView, SPEC_VIEW_TAB_HEADER);
                    }
                }
                return fpResult;
            }
        }


    }
}
