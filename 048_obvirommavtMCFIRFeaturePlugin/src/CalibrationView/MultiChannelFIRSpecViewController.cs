/*
 * Adapts a multichannel FIR spec view to the calibration view controller interface by hosting it
 * as the child of a holder's winFormHost. The constructor builds and initializes the view and then
 * hosts it. Later calls forward payload loading, payload parsing, modification status, completion
 * and UI persist data to the view. A false or null answer from the view becomes an
 * INVALID_INPUT_DATA error result. Dispose releases the view first and then the host that contains
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows;

using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.GenericControls;
using obviro.mm.avt.MC_FIR_FeaturePlugin.Views;
using obviro.mm.avt.MC_FIR_FeaturePlugin.UIUpdate;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.GenericControls.Utility.XmlParser;

namespace obviro.mm.avt.MC_FIR_FeaturePlugin.CalibrationView
{
    internal class MultiChannelFIRSpecViewController : ICalViewController
    {
        #region private attributes
        private const string LOG_TAG = "MultiChannelIIRSpecViewController";

        /// <summary>
        /// Holds the calibration state; most interface methods forward to it, so it must exist from
        /// construction until Dispose.
        /// </summary>
        private MCFirSpecView _mc_firSpecView = null;
        /// <summary>
        /// Container handed out by GetCalibrationView; its winFormHost carries the spec view as its
        /// child.
        /// </summary>
        private MC_FIRSpecViewHolder _specViewHolder = null;
        private Dictionary<uint, string> _deviceChannelMappings = null;
        #endregion

        #region public delegates, attributes and events
        public event Action<ICalViewController, System.Collections.Generic.Dictionary<uint, byte[]>> OnCalibrationDataModified;
        #endregion

        #region ICalViewController Implementation

        public Control GetCalibrationView()
        {
            // The caller gets the holder, which wraps the spec view through its host, not the spec
            // view itself.
            return _specViewHolder;
        }

        public string GetHelpKeywordAtPoint(int x, int y)
        {
            // The coordinates are ignored, so every point yields the same keyword.
            return "";
        }

        public FPResult UpdatePayloadToView(
            System.Collections.Generic.Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            // Update MC_FIRSpecView Gui
            bool ret  = _mc_firSpecView.UpdateInterfaceDefAndPayloadToSpecView(interfaceIdToPayloadMap);

            // A false return from the view is the only failure signal; it is reported as
            // INVALID_INPUT_DATA.
            if (!ret)
            {
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "Unable to Update View with the given payload");
            }
            return new FPResult();
        }

        public FPResult GetPayloadFromView(out System.Collections.Generic.Dictionary<uint, byte[]> PID_DataMap)
        {
            // This must come before ParseAndGetPayload, so the view refreshes its interface data
            // from the spec view before the payload is parsed from it.
            _mc_firSpecView.UpdateInterfaceDataFromSpecView();

            
            PID_DataMap = _mc_firSpecView.ParseAndGetPayload(true);
            // A null map means parsing failed; the out parameter stays null and an error result is
            // returned.
            if (PID_DataMap == null)
            {
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "Unable to get payload from the View");
            }
            return new FPResult();
        }


        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            // Data is never reported invalid: the view is initialized, or holds unsaved data once
            // modified.
            if (_mc_firSpecView.IsDataModified)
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
            _mc_firSpecView.SetDataComplete();
        }
        public void Dispose()
        {
            // The view is disposed before the host that contains it, and the host reference is
            // then cleared from the holder.
            _mc_firSpecView.Dispose();

            if (_specViewHolder != null)
            {
                if (_specViewHolder != null)
                {
                    _specViewHolder.winFormHost.Dispose();
                    _specViewHolder.winFormHost = null;
                }
            }
        }
        #endregion

        #region UI persist data
        public FPResult GetUIPersistData(out byte[] uiPersistData)
        {
            return _mc_firSpecView.GetUIPersistData(out uiPersistData);
        }
        #endregion

        #region ctor
        /// <summary>
        /// The order matters: the view is initialized with the calibration mode and indices and
        /// hooked for change notifications, and only then placed into a new holder's host.
        /// </summary>
        public MultiChannelFIRSpecViewController(
            Utils utilsInstance,
            IWinformSpecViewHolder winformSpecViewHolder,
            string moduleName,
            CALIBRATION_MODE calMode,
            Dictionary<CALTABLE_INDEX, uint> indices,
            Dictionary<uint, byte[]> PID_DataMap,
            Dictionary<uint, string> deviceChannelMappings,
            MC_FIR_Data mc_fir_data,
            IDeviceProperties devicePrpty)
        {
            _deviceChannelMappings = deviceChannelMappings;

            _mc_firSpecView = new MCFirSpecView(utilsInstance, winformSpecViewHolder, moduleName,deviceChannelMappings, PID_DataMap, mc_fir_data, devicePrpty);
            
            _mc_firSpecView.Initialize(calMode, indices);
            _mc_firSpecView.NotifyValuesChanged += new ValuesChanged(_MCFIRspecView_OnCalibrationDataModified);
            _specViewHolder = new MC_FIRSpecViewHolder();
            
            _specViewHolder.winFormHost.Child = _mc_firSpecView;
        }




        private void _MCFIRspecView_OnCalibrationDataModified()
        {
        }
        #endregion

        internal  void InitializeUIData(ref MCFIR_UIPersistData uiPersistData)
        {
            // The persist object is passed by ref, so the view may also replace the caller's
            // reference.
            _mc_firSpecView.InitializeUIData(ref uiPersistData);
        }
    }
}
