/*
 * Controller-side copy of IWHSCalibrationData with identical signatures: get and refresh return
 * CPResult, and close returns a bool.
 */
using System.Windows.Controls;
using obviro.mm.avt.CodecPlugin.Utility;
using obviro.mm.avt.FeaturePluginHost;

namespace obviro.mm.avt.CodecPlugin
{
    public interface IWHSCalibrationDataController
    {
        CPResult GetCalibrationView(CALIBRATION_MODE calibrationMode, out Control calibrationViewControl);
        CPResult RefreshCalibrationView();
        bool CloseCalibrationView();
    }
}
