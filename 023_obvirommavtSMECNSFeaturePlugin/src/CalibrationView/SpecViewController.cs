/*
 * Wraps an SMECNSSpecView as a calibration view controller and forwards each view, payload and
 * status call to it. The constructor creates the view and subscribes to its data-modified event.
 * The handler raises the event again with this controller as the sender, so listeners see the
 * controller and not the inner view. Dispose only removes that subscription. Help keywords come
 * back as an empty string, and UI persist data is reported as unsupported.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.SMECNSFeaturePlugin.CalibrationView.Views.FlagControls;
using obviro.mm.avt.BaseFeaturePluginNS.Utility;

using System.Xml;


namespace obviro.mm.avt.SMECNSFeaturePlugin.CalibrationView
{
    internal class SpecViewController : ICalViewController
    {
        private SMECNSSpecView _smecnsSpecView;
        InterfaceDefinitionsDatabase _interfaceDefDb;


        public event Action<ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified;


        public Control GetCalibrationView()
        {
            return _smecnsSpecView.GetCalibrationView();
        }

        public string GetHelpKeywordAtPoint(int x, int y)
        {
            return "";
        }

        public FPResult UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            return _smecnsSpecView.UpdatePayloadToView(interfaceIdToPayloadMap);
        }

        public FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            return _smecnsSpecView.GetPayloadFromView(out PID_DataMap);
        }

        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            return _smecnsSpecView.GetCalibrationViewStatus(out viewStatus);
        }

        public void SetDataComplete()
        {
            _smecnsSpecView.SetDataComplete();
        }

        public void Dispose()
        {
            // Unsubscribing cuts the view's link back to this controller; the view itself is not
            // disposed here.
            _smecnsSpecView.OnCalibrationDataModified -= SMECNSSpecView_OnCalibrationDataModified;
        }

        public FPResult GetUIPersistData(out byte[] uiPersistData)
        {
            // Always returns an UNSUPPORTED_SERVICES error with null data.
            FPResult result = new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_SERVICES, "");
            uiPersistData = null;
            return result;
        }

        public SpecViewController(Utils utilsInstance, CALIBRATION_MODE calMode, Dictionary<CALTABLE_INDEX, uint> indices, IFeaturePluginHost featurePluginHost,
                                    Dictionary<uint, XmlNode> interfaceIdToDefMap, string moduleName, uint moduleId, List<uint> pids, InterfaceDefinitionsDatabase xmlDefinitionDatabase)
        {
            _interfaceDefDb = xmlDefinitionDatabase;

            _smecnsSpecView = new SMECNSSpecView(utilsInstance, calMode, indices, featurePluginHost,
                                                        interfaceIdToDefMap, moduleName, moduleId, pids, xmlDefinitionDatabase);
            // This subscription is made once here and removed in Dispose.
            _smecnsSpecView.OnCalibrationDataModified += SMECNSSpecView_OnCalibrationDataModified;
        }

        private void SMECNSSpecView_OnCalibrationDataModified(ICalViewController calViewController, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            // The null check avoids an exception when no listener is attached.
            if (OnCalibrationDataModified != null)
            {
                // Passes this controller as the sender, not the inner view's calViewController
                // argument.
                OnCalibrationDataModified(this, interfaceIdToPayloadMap);
            }
        }
    }
}
