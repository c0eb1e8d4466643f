using System;
using System.Collections.Generic;
using System.Windows.Controls;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.MBDRCFeaturePlugin
{
    /// <summary>
    /// The MBDRC v4 spec view tab: parses the PID payloads into a copy of the module definition,
    /// hands it to the MBDRCv4SpecView, and generates the payloads back from the view model.
    /// </summary>
    internal class MBDRCv4SpecViewController : ICalViewController
    {
        private readonly MBDRCv4SpecView _specView;
        private readonly IModuleDefinition _moduleDefinition;

        public event Action<ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified;

        public MBDRCv4SpecViewController(CALIBRATION_MODE calMode, Dictionary<CALTABLE_INDEX, uint> indices,
            IFPH_DefinitionsManager definitionsManagerHandle, IModuleDefinition moduleDefinition)
        {
            _moduleDefinition = moduleDefinition;
            _specView = new MBDRCv4SpecView(calMode, indices, definitionsManagerHandle);
            _specView.OnCalibrationDataModified += specView_OnCalibrationDataModified;
        }

        private void specView_OnCalibrationDataModified()
        {
            Dictionary<uint, byte[]> pidDataMap;
            if (OnCalibrationDataModified != null && _specView.GetPayloadFromView(out pidDataMap))
            {
                OnCalibrationDataModified(this, pidDataMap);
            }
        }

        public Control GetCalibrationView()
        {
            return _specView;
        }

        public string GetHelpKeywordAtPoint(int x, int y)
        {
            return string.Empty;
        }

        /// <summary>
        /// Every payload whose PID the module defines is parsed into a copy of the definition;
        /// the first one that does not parse fails the call and leaves the view as it was.
        /// </summary>
        public FPResult UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            IModuleDefinition moduleDefinition = _moduleDefinition.Clone();
            foreach (IParamDefinition paramDefinition in moduleDefinition.ParamDefinitions)
            {
                byte[] payload;
                string errorMsg;
                if (interfaceIdToPayloadMap.TryGetValue(paramDefinition.ParamId, out payload)
                    && !paramDefinition.ParsePayload(payload, out errorMsg))
                {
                    return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, errorMsg);
                }
            }
            _specView.SetPayloadToView(moduleDefinition);
            return new FPResult();
        }

        public FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            if (!_specView.GetPayloadFromView(out PID_DataMap))
            {
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "Unable to generate the MBDRC payload from the view");
            }
            return new FPResult();
        }

        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            _specView.GetCalibrationViewStatus(out viewStatus);
            return new FPResult();
        }

        public void SetDataComplete()
        {
            _specView.SetDataComplete();
        }

        public void Dispose()
        {
            _specView.OnCalibrationDataModified -= specView_OnCalibrationDataModified;
        }

        public FPResult GetUIPersistData(out byte[] uiPersistDataBytes)
        {
            // The view keeps no UI state of its own.
            uiPersistDataBytes = null;
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "");
        }
    }
}
