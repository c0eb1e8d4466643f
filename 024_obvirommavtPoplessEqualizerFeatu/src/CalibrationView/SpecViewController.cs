/*
 * Adapts an AudioPoplessEqualizerView to the host's ICalViewController contract. The constructor
 * stores the interface-definition map and module name, creates the view with the given Utils
 * instance, subscribes to its modification event and wraps the view in a SpecViewHolderWPF, which
 * GetCalibrationView returns. Payload, status and data-complete calls are forwarded to the view,
 * and modifications in the view are raised again with this controller as sender.
 */
using System;
using System.Collections.Generic;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using System.Windows.Controls;
using System.Xml;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;


namespace obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView
{
    class SpecViewController : ICalViewController
    {
        public event Action<ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified;

        AudioPoplessEqualizerView _eqSpecView;
        Control _specViewHolder;
        Dictionary<uint, XmlNode> _interfaceIdToDefMap;
        private string _moduleName;
        
        public Control GetCalibrationView()
        {
            return _specViewHolder;
        }

        public string GetHelpKeywordAtPoint(int x, int y)
        {
            // No point maps to a help keyword; every position yields an empty string.
            return "";
        }

        public FPResult UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            // Supplies the definitions map and module name captured at construction, so callers
            // pass only payloads.
            return _eqSpecView.UpdatePayloadToView(_interfaceIdToDefMap, interfaceIdToPayloadMap, _moduleName);
        }

        public FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            return _eqSpecView.GetPayloadFromView(out PID_DataMap);
        }

        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            FPResult result = _eqSpecView.GetCalibrationViewStatus(out viewStatus);
            return result;
        }

        public void SetDataComplete()
        {
            _eqSpecView.SetDataComplete();
        }

        public void Dispose()
        {
            _eqSpecView.Dispose();
            // Disposes the view first, then detaches the handler so this controller no longer
            // forwards its events.
            _eqSpecView.OnCalibrationDataModified -= OnSpecViewCalibrationDataModified;
        }

        public FPResult GetUIPersistData(out byte[] uiPersistData)
        {
            // UI persistence is not supported: the result is always an error and the output array
            // is null.
            FPResult result = new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "");
            uiPersistData = null;
            return result;
        }

        public SpecViewController(Dictionary<UInt32, XmlNode> interfaceIdToDefMap, string moduleName, Utils utilsInstance)
        {   
            _interfaceIdToDefMap = interfaceIdToDefMap;
            _moduleName = moduleName;
            _eqSpecView = new AudioPoplessEqualizerView(utilsInstance);
            _eqSpecView.OnCalibrationDataModified += OnSpecViewCalibrationDataModified;
            _specViewHolder = new SpecViewHolderWPF(_eqSpecView);
        }
        private void OnSpecViewCalibrationDataModified(AudioPoplessEqualizerView specView, Dictionary<UInt32, byte[]> PID_DataMap)
        {
            // Raised only when a subscriber exists; the payload map is passed through as received.
            if (null != OnCalibrationDataModified)
                OnCalibrationDataModified(this, PID_DataMap);
        }
    }
}
