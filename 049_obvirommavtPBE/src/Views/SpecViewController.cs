using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Xml;

using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.PBE.ViewModel;

namespace obviro.mm.avt.PBE.Views
{
    /// <summary>
    /// Spec view of the PBE module: the parameters are shown and edited through the generic
    /// controller, and the PBE view model keeps the UI data that the framework persists (the bass
    /// cutoff).
    /// </summary>
    internal class SpecViewController : ICalViewController
    {
        public event Action<ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified;

        private GenericCalViewController _genericCalViewController;
        private PBEViewModel _viewModel;

        /// <summary>
        /// samplingRate (an id string such as "0x0000BB80") is not read by the generic view.
        /// </summary>
        public SpecViewController(Utils utilsInstance, Dictionary<uint, XmlNode> interfaceIdToDefMap,
                                  string moduleName, string samplingRate)
        {
            _viewModel = new PBEViewModel();

            _genericCalViewController = new GenericCalViewController(interfaceIdToDefMap, moduleName, utilsInstance);
            _genericCalViewController.OnCalibrationDataModified += _genericCalViewController_OnCalibrationDataModified;
        }

        private void _genericCalViewController_OnCalibrationDataModified(ICalViewController calViewController, Dictionary<uint, byte[]> PID_DataMap)
        {
            if (OnCalibrationDataModified != null)
            {
                OnCalibrationDataModified(this, PID_DataMap);
            }
        }

        public Control GetCalibrationView()
        {
            return _genericCalViewController.GetCalibrationView();
        }

        public string GetHelpKeywordAtPoint(int x, int y)
        {
            return _genericCalViewController.GetHelpKeywordAtPoint(x, y);
        }

        public FPResult UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            return _genericCalViewController.UpdatePayloadToView(interfaceIdToPayloadMap);
        }

        public FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            return _genericCalViewController.GetPayloadFromView(out PID_DataMap);
        }

        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            return _genericCalViewController.GetCalibrationViewStatus(out viewStatus);
        }

        public void SetDataComplete()
        {
            _genericCalViewController.SetDataComplete();
        }

        public void Dispose()
        {
            _genericCalViewController.OnCalibrationDataModified -= _genericCalViewController_OnCalibrationDataModified;
            _genericCalViewController.Dispose();
        }

        /// <summary>
        /// Loads the persisted UI data into the view model; data that cannot be parsed leaves the
        /// defaults and gives an error result.
        /// </summary>
        public FPResult SetUIPersistData(byte[] uiPersistData)
        {
            if (_viewModel.ParseUIPersistenceData(uiPersistData))
            {
                return new FPResult();
            }
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "Unable to parse the PBE UI persist data");
        }

        public FPResult GetUIPersistData(out byte[] uiPersistDataBytes)
        {
            uiPersistDataBytes = _viewModel.GetUIPersistenceData();
            return new FPResult();
        }
    }
}
