using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.FluenceCustomControls.Views;
using obviro.mm.avt.FluenceCustomControls.Views.AFCoeff;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Xml;


namespace obviro.mm.avt.FluenceCustomControls.Views
{
    public class AFCoeffViewController : ICalViewController
    {
        /// <summary>
        /// fired when capture data which is to be shown on view property is changed.
        /// </summary>
        public event Action<ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified;

        #region Private static and constants
        /// <summary>
        /// dictionary of intefaceId to definition xml
        /// </summary>
        private Dictionary<uint, XmlNode> _interfaceIdToDefMap;
        /// <summary>
        /// Name of the parameter module
        /// </summary>
        private string _moduleName;
        /// <summary>
        /// view showing the AF coefficients
        /// </summary>
        private AFCoeffsView _AFCoeffViewInstance;  
        /// <summary>
        /// dictionary of interfaceId to payload
        /// </summary>
        private Dictionary<uint, byte[]> _interfaceIdToPayloadMap;
        #endregion

        #region ICalViewController Members

        /// <summary>
        /// Gets the Cal view control
        /// </summary>
        /// <returns></returns>
        public System.Windows.Controls.Control GetCalibrationView()
        {
            return _AFCoeffViewInstance.GetCalibrationView();
        }
        /// <summary>
        /// Get the help keyword based on where the user right clicked
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string GetHelpKeywordAtPoint(int x, int y)
        {
            return string.Empty;
        }

        /// <summary>
        /// Displays last read RTM data for each interface ID
        /// </summary>
        /// <param name="interfaceIdToPayloadMap"></param>
        /// <returns></returns>
        public FPResult UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            // The view is updated first. If parsing throws, the stored map is not cleared and
            // keeps the previous capture.
            _AFCoeffViewInstance.UpdateRTMDataToView(interfaceIdToPayloadMap);
            //Store captured data
            _interfaceIdToPayloadMap.Clear();
            foreach (uint interfaceId in interfaceIdToPayloadMap.Keys)
            {
                // Each payload is cloned, so later changes to the caller's arrays do not alter the
                // stored copy. All interface IDs are stored, not only the displayed one.
                _interfaceIdToPayloadMap.Add(interfaceId, (byte[])interfaceIdToPayloadMap[interfaceId].Clone());
            }
            ///FPResult - Provides the status of the current event.
            return new FPResult();
        }

        /// <summary>
        /// Gets the current view RTM data to apply to device
        /// </summary>
        /// <param name="PID_DataMap"></param>
        /// <returns></returns>
        public FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            // The internal dictionary itself is handed out, so the caller sees it being cleared
            // and refilled by the next UpdatePayloadToView.
            PID_DataMap = _interfaceIdToPayloadMap;
            return new FPResult();
        }
        /// <summary>
        /// Gets validity status of view
        /// </summary>
        /// <param name="viewStatus"></param>
        /// <returns></returns>
        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            viewStatus = _AFCoeffViewInstance.GetCalibrationViewStatus();
            return new FPResult();
        }

        /// <summary>
        /// Release enough resources
        /// </summary>
        public void SetDataComplete()
        {
            /*no op*/
        }
        /// <summary>
        /// Dispose resources
        /// </summary>
        public void Dispose()
        {
            // After this, every member that uses the view throws NullReferenceException.
            _AFCoeffViewInstance = null;
        }

        public FPResult GetUIPersistData(out byte[] uiPersistData)
        {
            // No UI state is persisted: this always returns a warning with null data.
            FPResult res = new FPResult(FPResult.RESULT_TYPE.WARNING, FPResult.ERROR_CODE.UNKOWN, "");
            uiPersistData = null;
            return res;
        }
        #endregion

        #region Constructor
        public AFCoeffViewController(Dictionary<uint, XmlNode> interfaceIdToDefMap, string moduleName, uint afCoeffInterfaceId)
        {

            _interfaceIdToDefMap = interfaceIdToDefMap;
            _moduleName = moduleName;
            // The view displays only afCoeffInterfaceId, while UpdatePayloadToView stores every
            // interface's payload.
            _AFCoeffViewInstance = new AFCoeffsView(afCoeffInterfaceId);
            _interfaceIdToPayloadMap = new Dictionary<uint, byte[]>();
        }
        #endregion Constructor

    }
}
