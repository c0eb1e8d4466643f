using System.Windows.Controls;
using obviro.mm.avt.CodecPlugin.CodecPlugins.WHS9410.DataCalibration.Views;
using obviro.mm.avt.CodecPlugin.Utility;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.FeaturePluginHost;

namespace obviro.mm.avt.CodecPlugin.CodecPlugins.WHS9410.DataCalibration
{
    /// <summary>
    /// Owns at most one view, the one most recently created. Refresh and close act on that view
    /// only.
    /// </summary>
    class WHSCalibrationDataController : IWHSCalibrationDataController
    {
        #region Fields

        private ICPH_WHSCalibrationData _calibrationDataHandle;
        private DatabaseCalibrationView _dataCalibrationView;

        #endregion

        #region Public methods

        /// <summary>
        /// Get CalibrationView from Codec Plugin UI ModuleController 
        /// </summary>
        /// <param name="calibrationMode">the mode for calibration ( SoundFocus / Audio / Database )</param>
        /// <param name="calibrationViewControl">CalibrationView Control</param>
        /// <returns>Result of the call</returns>
        public CPResult GetCalibrationView(CALIBRATION_MODE calibrationMode, out System.Windows.Controls.Control calibrationViewControl)
        {
            // Each call replaces the held view. Earlier views are no longer refreshed or asked
            // before closing.
            _dataCalibrationView = new DatabaseCalibrationView(calibrationMode, _calibrationDataHandle);
            calibrationViewControl = _dataCalibrationView;

            return(new CPResult());
        }

        /// <summary>
        /// Refresh the CalibrationView 
        /// </summary>
        /// <returns>Result of the call</returns>
        public CPResult RefreshCalibrationView()
        {
            if (_dataCalibrationView != null)
            {
                _dataCalibrationView.RefreshCalibrationView();
                return new CPResult();
            }
            // Refreshing before any view exists returns an error instead of silently succeeding.
            return(new CPResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, "View has not been Initialized Yet"));
        }

        /// <summary>
        /// Close the CalibrationView
        /// Note: Closing window should be blocked until this function is called
        /// </summary>
        /// <returns>Whether the close is success or not</returns>
        public bool CloseCalibrationView()
        {
            if (_dataCalibrationView != null)
            {
                // The view's answer is passed straight through; false means the close should be
                // cancelled.
                return _dataCalibrationView.CloseCalibrationView();
            }
            // With no view there is nothing unsaved, so the close is allowed.
            return true;
        }
        #endregion

        #region Constructor

        public WHSCalibrationDataController(obviro.mm.avt.CodecPluginHost.ICPH_WHSCalibrationData whsCalibrationDataHandle)
        {
            this._calibrationDataHandle = whsCalibrationDataHandle;

        }
        #endregion
    }
}
