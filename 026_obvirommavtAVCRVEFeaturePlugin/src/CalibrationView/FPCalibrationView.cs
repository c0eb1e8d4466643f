/*
 * Builds the calibration view for one module, choosing between a dedicated spec view and the
 * generic view that BaseFPCalibrationView provides. GetCalibrationView first requires a MODULE
 * entry in the index dictionary and reads every PID payload from the module data. Next it resolves
 * the module version; if that lookup fails, it hands the whole request to the base class. With the
 * version known, it maps interface ids to XML definitions and asks SpecViewController whether the
 * spec view applies. If it does, a single "Spec View" tab is built over those payloads; otherwise
 * the base view is returned.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;

using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.GenericControls.Utility.XmlParser;

namespace obviro.mm.avt.AVC_RVE_FeaturePlugin.CalibrationView
{
    /// <summary>
    /// Plugin-specific calibration view; the constructor passes this plugin's interface-definitions
    /// resource to the base class.
    /// </summary>
    internal class FPCalibrationView : obviro.mm.avt.BaseFeaturePluginNS.CalibrationView.BaseFPCalibrationView
    {
        private const string SPEC_VIEW_TAB_HEADER = "Spec View";

        internal FPCalibrationView(
            ReadOnlyCollection<obviro.mm.avt.FeaturePluginHost.IModuleInfo> moduleInfoList) :
            base(moduleInfoList, Resources.InterfaceDefinitions)
        {
            _checkBoxEnablePIds = new List<uint>();
        }

        /// <summary>
        /// Returns an error result with a null holder when the module index is missing. Otherwise
        /// it returns the result of loading payloads into whichever view it builds.
        /// </summary>
        protected override FPResult GetCalibrationView(ICalViewDataContext context, IFeaturePluginHost featurePluginHost,
                        Dictionary<CALTABLE_INDEX, uint> indices, IModuleData moduleData, out obviro.mm.avt.BaseFeaturePluginNS.CalibrationView.ICalViewsHolder calViewsHolder)
        {
            uint? mIdVersion = null;
            // The module index is needed both for the version lookup and as the module id, so
            // every later step depends on this check.
            if (false == indices.ContainsKey(obviro.mm.avt.FeaturePluginHost.CALTABLE_INDEX.MODULE))
            {
                _logger.Log(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, GetType().Name, "Could Not Find Index for Type Module in indices Dictionary");
                calViewsHolder = null;
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Could Not Find Index for Type Module in indices Dictionary");
            }
            Dictionary<uint, byte[]> PID_Data;
            // This one payload map feeds the version lookup, the interface-definition selection
            // and the view itself.
            moduleData.GetAllPIDData(out PID_Data);

            if (false == mIdVersion.HasValue)
            {
                uint mIdVersionOut;
                // The version is taken from the payload data, using the view mode and the module
                // index.
                bool result = GetMIDVersion(context.Mode, indices[CALTABLE_INDEX.MODULE], PID_Data, out mIdVersionOut);
                if (result)
                {
                    mIdVersion = mIdVersionOut;
                }
                else
                {
                    // Ignoring the error as it may be due to old payload
                    return base.GetCalibrationView(context, featurePluginHost, indices, moduleData, out calViewsHolder);
                }
            }

            uint mId = indices[CALTABLE_INDEX.MODULE];
            List<uint> supportedIntfList = null;
            // Also fills supportedIntfList, which is handed to CalViewsHolder in the spec-view
            // branch.
            Dictionary<uint, XmlNode> interfaceIdToInterfaceDefinitionMap = GetInterfaceIdToXmlDefMap(context.Mode, mId, mIdVersion, PID_Data, out supportedIntfList);

            FPResult calViewResult;
            // True only when the map holds the spec interface with a version listed in the
            // spec-view resource; see SpecViewController.IsSpecViewSupported.
            if (SpecViewController.IsSpecViewSupported(interfaceIdToInterfaceDefinitionMap))
            {
                string moduleName = GetModuleName(mId, null);
                ICalViewController specViewController = new SpecViewController(interfaceIdToInterfaceDefinitionMap, moduleName, _utilsInstance);
                // Gives the holder the batch-copy delegate for this mode and module, alongside the
                // module name and supported interfaces.
                CopyModuleDataDelegate copyModuleFP = GetBatchCopyFunctionPointer(context.Mode, mId);
                calViewsHolder = new CalViewsHolder(
                    moduleName, supportedIntfList, copyModuleFP);
                // The raw payloads go in unchanged, because SpecViewController rearranges the spec
                // interface's bytes itself. The view is added to the holder even when this result
                // is an error, and that result is what gets returned.
                calViewResult = specViewController.UpdatePayloadToView(PID_Data);
                calViewsHolder.AddView(specViewController, SPEC_VIEW_TAB_HEADER);
            }
            else
            {
                calViewResult = base.GetCalibrationView(
                                            context,
                                            featurePluginHost,
                                            indices,
                                            moduleData,
                                            out calViewsHolder);
            }

            return calViewResult;
        }
    }
}
