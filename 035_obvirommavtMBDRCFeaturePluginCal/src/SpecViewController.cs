using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Xml;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GenericControls.Utility.XmlParser;

namespace obviro.mm.avt.MBDRCFeaturePlugin.CalibrationView
{
    /// <summary>
    /// The MBDRC spec view tab: hosts the Windows Forms MBDRCView in WPF and passes the payloads
    /// of the module's interfaces to it and back.
    /// </summary>
    internal class SpecViewController : ICalViewController
    {
        private readonly Dictionary<uint, XmlNode> _interfaceIdToDefMap;
        private readonly MBDRCView _mbdrcView;
        private HolderWPF _holder;

        public event Action<ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified;

        public SpecViewController(Utils utilsInstance, Dictionary<uint, XmlNode> interfaceIdToDefMap, ICalViewsHolder calViewsHolder,
            string moduleName, Dictionary<CALTABLE_INDEX, uint> indices, CALIBRATION_MODE calMode)
        {
            _interfaceIdToDefMap = interfaceIdToDefMap;
            // The holder answers the view's help requests.
            _mbdrcView = new MBDRCView(utilsInstance, calViewsHolder, moduleName, calMode, indices);
            _holder = new HolderWPF(_mbdrcView);
        }

        public Control GetCalibrationView()
        {
            return _holder;
        }

        public string GetHelpKeywordAtPoint(int x, int y)
        {
            return string.Empty;
        }

        public FPResult UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            _mbdrcView.UpdateUIValuesFromXmlInstance(_interfaceIdToDefMap, interfaceIdToPayloadMap);
            return new FPResult();
        }

        public FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            _mbdrcView.GetPayloadFromView(out PID_DataMap);
            return new FPResult();
        }

        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            _mbdrcView.GetCalibrationViewStatus(out viewStatus);
            return new FPResult();
        }

        /// <summary>
        /// The sampling rate selected in the view, which the holder needs to resize payloads.
        /// </summary>
        public uint GetSourceSamplerateFromView()
        {
            return _mbdrcView.GetSamplerateFromView();
        }

        public void SetDataComplete()
        {
            _mbdrcView.dataIsModified = false;
        }

        public void Dispose()
        {
            _mbdrcView.Dispose();
            _holder = null;
        }

        public FPResult GetUIPersistData(out byte[] uiPersistDataBytes)
        {
            // The view keeps no UI state of its own.
            uiPersistDataBytes = null;
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "");
        }
    }
}
