/*
 * Serves as the calibration view controller for codec profile design, delegating each
 * ICalViewController call to a view model and exposing that model's view. The constructor asks the
 * host for the codec name of the current session and picks the matching codec meta information. It
 * then creates the view and view model, binds them through DataContext and subscribes to the view
 * model's modification event. That event is raised again for this controller's own subscribers,
 * with the controller as sender. Dispose removes the subscription first and then disposes the view
 * model.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.FeaturePlugin;
using System.Windows;
using obviro.mm.avt.CodecFeaturePlugin.CalibrationView.ViewModels;
using obviro.mm.avt.CodecFeaturePlugin.CalibrationView.Views;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using System.Xml;
using obviro.mm.avt.CodecPlugin.PathDesigner;

namespace obviro.mm.avt.CodecFeaturePlugin.CalibrationView
{
    class SpecViewController : ICalViewController
    {
        private CodecProfileADIEDesignerView m_CodecProfieADIEDesignerView;
        private CodecProfileADIEDesignerViewModel m_CodecProfieADIEDesignerViewModel;

        /// <summary>
        /// Raised when the view model reports changed calibration data; the payload dictionary is
        /// passed through from the view model unchanged.
        /// </summary>
        public event Action<ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified;

        public System.Windows.Controls.Control GetCalibrationView()
        {
            return m_CodecProfieADIEDesignerView.GetCalibrationView();
        }

        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            return m_CodecProfieADIEDesignerViewModel.GetCalibrationViewStatus(out viewStatus);
            
        }

        public string GetHelpKeywordAtPoint(int x, int y)
        {
            return m_CodecProfieADIEDesignerViewModel.GetHelpKeywordAtPoint(x, y);
        }

        public FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            return m_CodecProfieADIEDesignerViewModel.GetPayloadFromView(out PID_DataMap);
        }

        public FPResult GetUIPersistData(out byte[] uiPersistDataBytes)
        {
            return m_CodecProfieADIEDesignerViewModel.GetUIPersistData(out uiPersistDataBytes);
        }

        public void SetDataComplete()
        {
            m_CodecProfieADIEDesignerViewModel.SetDataComplete();
        }

        public FPResult UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            return m_CodecProfieADIEDesignerViewModel.UpdatePayloadToView(interfaceIdToPayloadMap);
        }

        public void Dispose()
        {
            // Removing a newly constructed delegate works because delegates compare equal when
            // they wrap the same method on the same target. Unsubscribing before disposal stops
            // the view model from calling back into this controller while it is being torn down.
            this.m_CodecProfieADIEDesignerViewModel.OnCalibrationDataModified -= new Action<ICalViewController, Dictionary<uint, byte[]>>(CodecSpecView_OnCalibrationDataModified);
            this.m_CodecProfieADIEDesignerViewModel.Dispose();
        }

        private void CodecSpecView_OnCalibrationDataModified(ICalViewController calViewController, 
                                                            Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            // With no subscribers the event is null, and the notification is dropped.
            if (OnCalibrationDataModified != null)
            {
                // The view model's sender argument is replaced by this controller, so listeners
                // receive the object they registered with.
                OnCalibrationDataModified(this, interfaceIdToPayloadMap);
            }
        }

        // Constructor
        public SpecViewController(Utils utilsInstance,
                                CALIBRATION_MODE calMode,
                                IFeaturePluginHost featurePluginHost,
                                Dictionary<uint, XmlNode> interfaceIdToDefMap,
                                Dictionary<uint, byte[]> PID_DataMap,
                                String moduleName,
                                Dictionary<CALTABLE_INDEX, uint> indices,
                                uint moduleId,
                                String moduleDefXml,
                                bool isRTMSupported)
        {
            CodecMetaInfo codecMetaInfo = null;
            string codecName = string.Empty;
            featurePluginHost.hACDBDataEnumerator.GetCodecNameInCurrentSession(out codecName);

            // The session's codec name decides which meta information is built, and only "WHS9410"
            // is recognised.
            switch (codecName)
            {
                case "WHS9410":
                    codecMetaInfo = new CodecWHS9410MetaInfo();
                        break;
                default:
                        // For any other name the constructor returns before creating the view or
                        // view model. Both fields then remain null, while every other member
                        // dereferences them, so those members depend on a recognised codec.
                        return;
            }

            m_CodecProfieADIEDesignerView = new CodecProfileADIEDesignerView();
            m_CodecProfieADIEDesignerViewModel = new CodecProfileADIEDesignerViewModel(codecMetaInfo,
                                                                                       utilsInstance,
                                                                                       calMode,
                                                                                       featurePluginHost,
                                                                                       interfaceIdToDefMap,
                                                                                       PID_DataMap,
                                                                                       moduleName,
                                                                                       indices,
                                                                                       moduleId,
                                                                                       moduleDefXml,
                                                                                       isRTMSupported);

            // Setting the view model as DataContext lets the view's WPF bindings resolve against
            // it.
            m_CodecProfieADIEDesignerView.DataContext = m_CodecProfieADIEDesignerViewModel;
            // The handler is attached last, after both the view model and the view binding exist.
            m_CodecProfieADIEDesignerViewModel.OnCalibrationDataModified += new Action<ICalViewController, Dictionary<uint, byte[]>>(CodecSpecView_OnCalibrationDataModified);
        }
    }
}
