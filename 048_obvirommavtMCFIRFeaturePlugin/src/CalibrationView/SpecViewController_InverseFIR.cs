/*
 * Wraps an inverse-FIR designer view as a calibration view controller, forwarding payload loading,
 * payload parsing, status and completion to it. The controller keeps two copies of the UI persist
 * data. The live object is shared with the view, and a separate snapshot is rebuilt from its
 * collected bytes. Loading a payload rolls the live inverse-FIR data back to the snapshot, and a
 * successful payload read commits the live data into the snapshot. InitializeUIData must run
 * before UpdatePayloadToView or GetPayloadFromView, because both dereference the persist objects
 * it sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;


using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.MC_FIR_FeaturePlugin.Views;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.GenericControls.Utility.XmlParser;


namespace obviro.mm.avt.MC_FIR_FeaturePlugin.CalibrationView
{
    internal class SpecViewController_InverseFIR : ICalViewController
    {
        #region private fields

        private const string _TAG = "SpecViewController_InverseFIR";
        private IFeaturePluginHost _featurePluginHost = null;
        private InverseFIRDesignerView _inverseFirView;
        #endregion

        #region public delegates, attributes and events
        public event Action<ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified;
        #endregion

        #region UI persist data
        /// <summary>
        /// A snapshot of the persist data, taken at InitializeUIData or at the last successful
        /// GetPayloadFromView; it is used to roll back the live copy.
        /// </summary>
        private MCFIR_UIPersistData _savedUIPersistData = null;
        /// <summary>
        /// The live persist data, the same instance the view is initialized with; it is null until
        /// InitializeUIData runs.
        /// </summary>
        private MCFIR_UIPersistData _uiPersistData = null;

        #endregion

        #region ctor
        public SpecViewController_InverseFIR(
            ICalViewDataContext context,
            Utils utilsInstance,
            IFeaturePluginHost featurePluginHost,
            string moduleName,
            CALIBRATION_MODE calMode,
            Dictionary<CALTABLE_INDEX, uint> indices,
            Dictionary<uint, byte[]> PID_DataMap,
            uint[] channelSequence,
            Dictionary<uint, string> deviceChannelMappings,
            ref MC_FIR_Data mc_fir_data,
            IDeviceProperties devicePrpty
            )
        {
            _featurePluginHost = featurePluginHost;
            // The view receives the host's data enumerator, file transfer and media control
            // services, plus the channel sequence and mappings; mc_fir_data is passed on by ref.
            _inverseFirView = new InverseFIRDesignerView(context,featurePluginHost.hACDBDataEnumerator, featurePluginHost.hFileTransferService, featurePluginHost.hMediaControlService, channelSequence, deviceChannelMappings, ref mc_fir_data, devicePrpty);
            _inverseFirView.OnCalibrationDataModified += new Action<Dictionary<uint, byte[]>>(_inverseFirView_OnCalibrationDataModified);
        }

        private void _inverseFirView_OnCalibrationDataModified(Dictionary<uint, byte[]> pidData)
        {
        }
        #endregion
 
        #region ICalViewController Implementation
        public Control GetCalibrationView()
        {
            return _inverseFirView;
        }

        public string GetHelpKeywordAtPoint(int x, int y)
        {
            return "";
        }

        public FPResult UpdatePayloadToView(
            Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            // Restores the inverse-FIR part of the live data from the snapshot before the payload
            // is loaded, so UI changes made since the last successful read are discarded. Requires
            // InitializeUIData to have run.
            _uiPersistData.CopyInvFirDataFrom(_savedUIPersistData);
            _inverseFirView.UpdateData(interfaceIdToPayloadMap);
         
            return new FPResult();
        }

        public FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            PID_DataMap = _inverseFirView.ParseAndGetPayload();
            if (PID_DataMap != null)
            {
                // Only a successful parse commits the live inverse-FIR data into the snapshot; a
                // failed parse leaves the snapshot unchanged.
                _savedUIPersistData.CopyInvFirDataFrom(_uiPersistData);
                return new FPResult();
            }
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "Unable to get payload from the View");
        }


        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            if (_inverseFirView.IsDataModified)
            {
                viewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
            }
            else
            {
                viewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
            }
            return new FPResult();
        }

        public void SetDataComplete()
        {
            _inverseFirView.SetDataComplete();
        }
        public void Dispose()
        {
        }
        #endregion

        #region UI persist data
        public FPResult GetUIPersistData(out byte[] uiPersistData)
        {
            uiPersistData = null;
            FPResult fpRes = new FPResult();

            // Before InitializeUIData, or when collecting yields null, the output stays null and
            // the result carries an error.
            if (_uiPersistData != null)
            {
                uiPersistData = _uiPersistData.CollectAllUIPeristData();
            }
            if (uiPersistData == null)
            {
                fpRes.SetResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "No UI Persist data.");
            }
            return fpRes;
        }
        #endregion


        public void InitializeUIData(ref MCFIR_UIPersistData uiPersistData)
        {
            _uiPersistData = uiPersistData;
            // The snapshot is a separate object rebuilt from the collected bytes, so later edits
            // to the live object do not reach it until GetPayloadFromView copies them over.
            _savedUIPersistData = new MCFIR_UIPersistData(_uiPersistData._channels, _uiPersistData.CollectAllUIPeristData());
            // The field itself is passed by ref, so the controller's live reference follows any
            // replacement the view makes.
            _inverseFirView.InitializeUIData(ref _uiPersistData);
        }
    }
}
