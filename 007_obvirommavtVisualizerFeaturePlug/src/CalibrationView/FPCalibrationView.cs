/*
 * Builds the calibration view for one module instance. GetCalibrationView needs a MODULE entry in
 * the index map and pulls every PID payload from the module data. It then reads the module version
 * from those payloads, and if no version is found it hands the whole request to the base class.
 * With a version, it looks up the interface definitions and wraps them in a CalViewsHolder with a
 * single "Spec View" tab driven by SpecViewController. Finally it pushes the module data into that
 * holder.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using xmlparser = obviro.mm.avt.GenericControls.Utility.XmlParser.XmlParser;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.VisualizerFeaturePlugin.CalibrationView
{
    class FPCalibrationView :BaseFPCalibrationView
    {
        #region MemberVariables
        const String SPEC_VIEW_TAB_HEADER = "Spec View";
        #endregion

        #region Constructors
        internal FPCalibrationView(ReadOnlyCollection<IModuleInfo> moduleInfoList)
            : base(moduleInfoList, Properties.Resources.InterfaceDefinitions)
        {
            // PID 0x108CA is registered with the base class as a checkbox-enable ID; it is the
            // same ID that Visualizer_wpf reads into its enable checkbox.
            _checkBoxEnablePIds = new List<UInt32>() { 0x108CA };
        }
        #endregion

        protected override FPResult GetCalibrationView(ICalViewDataContext datacontext, IFeaturePluginHost featurePluginHost, Dictionary<CALTABLE_INDEX, UInt32> indices, 
            IModuleData moduleData, out ICalViewsHolder calViewHolder)
        {
            UInt32? MIDVersion = null;

            // Without a MODULE index there is no module ID to look up, so the call fails with
            // INVALID_INPUT_DATA and a null holder.
            if (!indices.ContainsKey(CALTABLE_INDEX.MODULE))
            {
                _logger.Log(LogMsgTypes.Error, GetType().Name, "Could Not Find Index for Type Module in indices Dictionary");
                calViewHolder = null;
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "Could Not Find Index for Type Module in indices Dictionary");
            }

            Dictionary<UInt32, Byte[]> PIDDataMapFromModuleData;
            moduleData.GetAllPIDData(out PIDDataMapFromModuleData);

            UInt32 MID = indices[CALTABLE_INDEX.MODULE];
            // MIDVersion is declared null just above, so the version is read from the payload on
            // every call.
            if (MIDVersion == null)
            {
                UInt32 MIDVersionTemp;
                Boolean MIDVersionDetected = GetMIDVersion(datacontext.Mode, MID, PIDDataMapFromModuleData, out MIDVersionTemp);

                if (!MIDVersionDetected)
                {
                    _logger.Log(LogMsgTypes.Warning, GetType().Name, "Unable to determine the Module Version from Payload", _mainLogControlId);
                    // When the version is unknown, the base implementation builds the view and
                    // assigns calViewHolder itself.
                    return base.GetCalibrationView(datacontext, featurePluginHost, indices, moduleData, out calViewHolder);
                }
                else
                {
                    MIDVersion = MIDVersionTemp;
                }
            }

            List<UInt32> parametersTableToFollow;
            Dictionary<UInt32, System.Xml.XmlNode> interfaceIdToXmlDefMap = GetInterfaceIdToXmlDefMap(datacontext.Mode, MID, MIDVersion, PIDDataMapFromModuleData, out parametersTableToFollow);

            // A null map means no definition exists for this module ID and version.
            if (interfaceIdToXmlDefMap == null)
            {
                calViewHolder = null;
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "Could not find MID Definition in the FeaturePlugin");
            }
            calViewHolder = new CalViewsHolder(GetModuleName(MID), parametersTableToFollow, GetBatchCopyFunctionPointer(datacontext.Mode, MID));


            ICalViewController specViewcalViewController = new SpecViewController(interfaceIdToXmlDefMap,
                _utilsInstance,
                indices,
                datacontext.Mode);
            calViewHolder.AddView(specViewcalViewController, SPEC_VIEW_TAB_HEADER);

            // The holder stays assigned even when this push fails; the caller learns of the
            // failure only through the returned result.
            FPResult fpResult = calViewHolder.UpdatePayloadToView(moduleData);
            return fpResult;
        }
    }
}
