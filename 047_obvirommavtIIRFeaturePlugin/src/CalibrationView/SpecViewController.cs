/*
 * Wraps an IIRSpecView behind the ICalViewController interface and shows it inside a
 * SpecViewHolderWPF, which serves as the calibration control. Payload exchange, view status and
 * the data-complete signal all pass straight through to the view. At construction, the
 * calibration-table indices and the supported-module list are used to resolve the module name,
 * module type and usable sampling rates. The view is then built in PEQ_YUWLKR mode with a flag for
 * whether the calibration mode is CM_RTCRTM. Edits made in the view are re-raised as
 * OnCalibrationDataModified with this controller as the sender. Dispose unsubscribes and then
 * releases both the view and the holder's WinForms host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.IIRFeaturePlugin.Model;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using IIRViewMode = ResourcesLibrary.Utils.IIRViewMode;

namespace obviro.mm.avt.IIRFeaturePlugin.CalibrationView
{
    /// <summary>
    /// Controller for IIR Spectrum View
    /// </summary>
    class SpecViewController : ICalViewController
    {
        #region Private Members

        /// <summary>
        /// Log Tag
        /// </summary>
        private const string LOG_TAG = "IIRSpecViewController";

        /// <summary>
        /// Taken from Logger.Instance in the constructor. Only the module-lookup helpers use it, to
        /// log warnings when a module or index is not found.
        /// </summary>
        private ILogger _logger;
        /// <summary>
        /// The view that does the real work. It is created once in the constructor and is the
        /// target of every delegating interface method.
        /// </summary>
        private IIRSpecView _iirSpecView;
        /// <summary>
        /// Created after _iirSpecView so it can wrap it. Dispose clears its winFormsHost only when
        /// it is a SpecViewHolderWPF.
        /// </summary>
        private System.Windows.Controls.Control _specViewHolder;

        #endregion

        #region ICalViewController Members

        /// <summary>
        /// Gets the calibration view.
        /// </summary>
        /// <returns></returns>
        public System.Windows.Controls.Control GetCalibrationView()
        {
            // Returns the WPF holder, not the inner spec view, so the host always receives the
            // wrapper built in the constructor.
            return this._specViewHolder;
        }

        /// <summary>
        /// Gets the help index at the provided point.
        /// </summary>
        /// <param name="x">The x coordinate</param>
        /// <param name="y">The y coordinate</param>
        /// <returns></returns>
        public string GetHelpKeywordAtPoint(int x, int y)
        {
            return "";
        }

        /// <summary>
        /// Update Payload to Spec View
        /// </summary>
        /// <param name="interfaceIdToPayloadMap"></param>
        /// <returns></returns>
        public FPResult UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            // The view decodes the payload bytes for each interface ID and returns its own
            // FPResult unchanged.
            return this._iirSpecView.UpdatePayloadToView(interfaceIdToPayloadMap);
        }

        /// <summary>
        /// Pulls the data from spec view.
        /// </summary>
        /// <param name="PID_DataMap">The PID_ data map.</param>
        /// <returns></returns>
        public FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            // The map comes entirely from the view; this controller adds no entries and does no
            // checking.
            return this._iirSpecView.GetPayloadFromView(out PID_DataMap);
        }

        /// <summary>
        /// Get Calibration View Status
        /// </summary>
        /// <param name="viewStatus"></param>
        /// <returns></returns>
        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            // Status is reported by the view; the controller keeps no state of its own about
            // whether data is valid or modified.
            return this._iirSpecView.GetCalibrationViewStatus(out viewStatus);
        }

        /// <summary>
        /// Called when Calibration data is loaded and ready to populate in view.
        /// </summary>
        public void SetDataComplete()
        {
            // Passed on so the view learns that all payloads for the current load have arrived.
            this._iirSpecView.SetDataComplete();
        }

        /// <summary>
        /// Calibration Data Changed
        /// </summary>
        public event Action<ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified;

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Unsubscribing comes first so that no modification event is relayed through this
            // controller while, or after, the view is disposed.
            this._iirSpecView.OnCalibrationDataModified -= OnSpecViewCalibrationDataModified;
            this._iirSpecView.Dispose();
            // The type test is what allows the cast; holders of any other type are left untouched.
            if (this._specViewHolder != null && this._specViewHolder is SpecViewHolderWPF)
            {
                ((SpecViewHolderWPF)this._specViewHolder).winFormsHost.Dispose();
                ((SpecViewHolderWPF)this._specViewHolder).winFormsHost = null;
            }
        }

        /// <summary>
        /// Gets the UI persist data and associated meta info.
        /// (Specific to plugin; how it gets the "UIPersistModel"
        /// is plugin user/implementation specific.)
        /// </summary>
        /// <param name="uiPersistData">The UI persist data.</param>
        /// <returns></returns>
        public FPResult GetUIPersistData(out byte[] uiPersistData)
        {
            // Persisting UI data is not supported here: callers always get a WARNING result with
            // ERROR_CODE.UNKOWN and a null array.
            FPResult result = new FPResult(FPResult.RESULT_TYPE.WARNING, FPResult.ERROR_CODE.UNKOWN, "");
            uiPersistData = null;
            return result;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="utilsInstance"></param>
        /// <param name="interfaceIdToDefMap"></param>
        public SpecViewController(obviro.mm.avt.GenericControls.Utility.XmlParser.Utils utilsInstance,
            Dictionary<uint, XmlNode> interfaceIdToDefMap,
            IWinformSpecViewHolder winformSpecViewHolder,
            CALIBRATION_MODE calMode,
            Dictionary<CALTABLE_INDEX, uint> indices,
            System.Collections.ObjectModel.ReadOnlyCollection<IModuleInfo> moduleInfosList)
        {
            // Must be set before the helper calls below, because both of them may log warnings.
            _logger = Logger.Instance;

            string moduleName;
            MODULE_TYPE moduleType;
            // Falls back to "Unknown_Module" when the MODULE index is absent, or to "Module_" plus
            // the converted ID when that ID is not in moduleInfosList; in both cases the type is
            // MODULE_TYPE.UNKNOWN.
            GetModuleName(indices, moduleInfosList, out moduleName, out moduleType);

            // The view receives true only for CALIBRATION_MODE.CM_RTCRTM; every other mode gives
            // false.
            bool isCopp = calMode == CALIBRATION_MODE.CM_RTCRTM;

            // Worked example: with no SAMPLERATE index but VOICE_BANDWIDTH = 18, the view receives
            // a single-element list [32000].
            List<uint> supportedSrs = GetSamplingRates(indices, moduleInfosList);

            this._iirSpecView = new IIRSpecView(utilsInstance,
                                                interfaceIdToDefMap,
                                                winformSpecViewHolder,
                                                supportedSrs,
                                                moduleName,
                                                moduleType,
                                                IIRViewMode.PEQ_YUWLKR,
                                                isCopp);
            // Subscribed before the holder is built, so changes are relayed from the moment the
            // view exists.
            this._iirSpecView.OnCalibrationDataModified += OnSpecViewCalibrationDataModified;
            this._specViewHolder = new SpecViewHolderWPF(this._iirSpecView);
        }

        /// <summary>
        /// Returns the Audio Module name and modules type information.
        /// </summary>
        /// <param name="indices"></param>
        /// <param name="moduleInfosList"></param>
        /// <param name="moduleName"></param>
        /// <param name="moduleType"></param>
        private void GetModuleName(Dictionary<CALTABLE_INDEX, uint> indices,
            System.Collections.ObjectModel.ReadOnlyCollection<IModuleInfo> moduleInfosList,
            out string moduleName, out MODULE_TYPE moduleType)
        {
            // Without a MODULE index there is no ID to search for, so generic defaults are
            // returned and a warning is logged.
            if (false == indices.ContainsKey(CALTABLE_INDEX.MODULE))
            {
                this._logger.Log(LogMsgTypes.Warning, LOG_TAG,
                    "Indice Information does not contains Module ID Table Indice");
                moduleName = "Unknown_Module";
                moduleType = MODULE_TYPE.UNKNOWN;
            }
            else
            {
                uint moduleId = indices[CALTABLE_INDEX.MODULE];
                IModuleInfo moduleInfo;
                // Matches on MIDinfo.MID; when several entries share the ID, the first one in list
                // order wins.
                moduleInfo = moduleInfosList.FirstOrDefault(delegate(IModuleInfo item)
                                                        {
                                                            return (item.MIDinfo.MID == moduleId);
                                                        });

                if (moduleInfo == null)
                {
                    this._logger.Log(LogMsgTypes.Warning, LOG_TAG,
                        "Module Information not present in the list of Supported Modules for module Id = " +
                         ConverterUtils.ConvertIDUInt32ToStr(moduleId));
                    // Keeps a readable name built from the converted ID even when the module
                    // definition is missing.
                    moduleName = "Module_" + ConverterUtils.ConvertIDUInt32ToStr(moduleId);
                    moduleType = MODULE_TYPE.UNKNOWN;
                }
                else
                {
                    moduleName = moduleInfo.ModuleName;
                    moduleType = moduleInfo.MIDinfo.Type;
                }

            }
        }

        /// <summary>
        /// Returns the Sampling rates supported for the audio module
        /// </summary>
        /// <param name="indices"></param>
        /// <param name="moduleInfosList"></param>
        /// <returns></returns>
        private List<uint> GetSamplingRates(Dictionary<CALTABLE_INDEX, uint> indices,
            System.Collections.ObjectModel.ReadOnlyCollection<IModuleInfo> moduleInfosList)
        {
            #region Validate module Info

            // Without a module to inspect, the full shared default list is offered.
            if (!indices.ContainsKey(CALTABLE_INDEX.MODULE))
                return Model.Utils.SupportedSamplingRates;

            uint moduleId = indices[CALTABLE_INDEX.MODULE];
            IModuleInfo moduleInfo;
            // Repeats the same MID lookup as GetModuleName; the RX/TX choice below needs the
            // module type.
            moduleInfo = moduleInfosList.FirstOrDefault(delegate(IModuleInfo item)
                                                        {
                                                            return (item.MIDinfo.MID == moduleId);
                                                        });

            if (moduleInfo == null)
            {
                this._logger.Log(LogMsgTypes.Warning, LOG_TAG,
                    "Unable to find Module Definition with Module Id = " + ConverterUtils.ConvertIDUInt32ToStr(moduleId));
                // The shared static list itself is returned, not a copy.
                return Model.Utils.SupportedSamplingRates;
            }

            #endregion

            MODULE_TYPE moduleType = moduleInfo.MIDinfo.Type;

            // Order of precedence: an explicit SAMPLERATE wins, then VOICE_BANDWIDTH (mapped
            // through Utils), then SAMPLERATE_RX or SAMPLERATE_TX, each used only when the module
            // type matches. Example: an RX module with only SAMPLERATE_TX present falls through to
            // the full default list.
            if (indices.ContainsKey(CALTABLE_INDEX.SAMPLERATE))
                return new List<uint>() { indices[CALTABLE_INDEX.SAMPLERATE] };
            else if (indices.ContainsKey(CALTABLE_INDEX.VOICE_BANDWIDTH))
                return new List<uint>() { Model.Utils.GetVoiceSampleRateBasedOnVoiceBandWidth(indices[CALTABLE_INDEX.VOICE_BANDWIDTH]) };
            else if (indices.ContainsKey(CALTABLE_INDEX.SAMPLERATE_RX) && moduleType == MODULE_TYPE.RX)
                return new List<uint>() { indices[CALTABLE_INDEX.SAMPLERATE_RX] };
            else if (indices.ContainsKey(CALTABLE_INDEX.SAMPLERATE_TX) && moduleType == MODULE_TYPE.TX)
                return new List<uint>() { indices[CALTABLE_INDEX.SAMPLERATE_TX] };
            else
                return Model.Utils.SupportedSamplingRates;
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Method called when Calibration Data is updated in Calibration View.
        /// </summary>
        /// <param name="iirSpecView"></param>
        /// <param name="PID_DataMap"></param>
        private void OnSpecViewCalibrationDataModified(IIRSpecView iirSpecView, Dictionary<uint, byte[]> PID_DataMap)
        {
            // The null check means raising the event without any subscriber does nothing.
            if (null != this.OnCalibrationDataModified)
            {
                // Re-raised with this controller as sender instead of the inner view, so
                // subscribers see the ICalViewController they registered with.
                this.OnCalibrationDataModified(this, PID_DataMap);
            }
        }

        #endregion
    }
}
