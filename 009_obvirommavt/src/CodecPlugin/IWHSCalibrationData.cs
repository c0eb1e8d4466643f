/*
 * Exposed as ICodecPlugin.WHSCalibrationDataHandle, this gets, refreshes and closes a calibration
 * view; closing returns a bool, and the other two return CPResult.
 */
using System.Windows.Controls;
using obviro.mm.avt.CodecPlugin.Utility;
using obviro.mm.avt.FeaturePluginHost;

namespace obviro.mm.avt.CodecPlugin
{
    public interface IWHSCalibrationData
    {
        CPResult GetCalibrationView(CALIBRATION_MODE calibrationMode, out Control calibrationViewControl);
        CPResult RefreshCalibrationView();
        bool CloseCalibrationView();
    }
}
