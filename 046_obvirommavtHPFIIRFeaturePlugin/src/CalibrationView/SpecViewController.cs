/*
 * Connects the HPF IIR editing view to the host's ICalViewController contract. The constructor
 * works out the sampling rate from the calibration table indices and the module list, builds an
 * HPFIIRView with it, and subscribes to the view's change event. It then wraps the view in the WPF
 * holder that GetCalibrationView returns. Payload, status and data-complete calls pass straight
 * through to the view, and change events are raised again with this controller as sender.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Xml;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.HPF_IIR_FeaturePlugin.CalibrationView
{
    internal class SpecViewController : ICalViewController
    {
        private const string LOG_TAG = "HPFIIRSpecViewController";
        private ILogger _logger;
        private HPFIIRView _iirSpecView;
        private Control _specViewHolder;
        /// <summary>
        /// Subscribers get the same payload map the inner view reported, with this controller in
        /// place of the view as sender.
        /// </summary>
        public event Action<ICalViewController, Dictionary<uint, Byte[]>> OnCalibrationDataModified;
               public Control GetCalibrationView()
        {
            return _specViewHolder;
        }

        public String GetHelpKeywordAtPoint(int x, int y)
        {
            return "";
        }

        public FPResult UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            return _iirSpecView.UpdatePayloadToView(interfaceIdToPayloadMap);            
        }
              public FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            return _iirSpecView.GetPayloadFromView(out PID_DataMap);
        }

        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            return _iirSpecView.GetCalibrationViewStatus(out viewStatus);
        }

        public void SetDataComplete()
        {
            _iirSpecView.SetDataComplete();
        }
              public void Dispose()
        {
            // The handler is detached before the view is torn down, so nothing the view raises
            // from here on reaches outside listeners.
            _iirSpecView.OnCalibrationDataModified -= OnSpecViewCalibrationDataModified;
            _iirSpecView.Dispose();

            // The constructor always stores a SpecViewHolderWPF. This branch releases the
            // WindowsFormsHost that parents the view and clears the field, so the holder drops its
            // reference to the host.
            if (_specViewHolder != null)
            {
                if (_specViewHolder is SpecViewHolderWPF)
                {
                    ((SpecViewHolderWPF)_specViewHolder).winFormsHost.Dispose();
                    ((SpecViewHolderWPF)_specViewHolder).winFormsHost = null;
                }
            }
        }

        /// <summary>
        /// Always reports ERROR with the UNKOWN code and a null buffer, so no UI persist data ever
        /// comes from this controller.
        /// </summary>
        public FPResult GetUIPersistData(out byte[] uiPersistData)
        {
            FPResult result = new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "");
            uiPersistData = null;
            return result;
        }

        public SpecViewController(Utils utilsInstance, Dictionary<uint, XmlNode> interfaceIdToDefMap,
            IWinformSpecViewHolder winformSpecViewHolder, CALIBRATION_MODE calMode, string moduleName,
            Dictionary<CALTABLE_INDEX, UInt32> indices, ReadOnlyCollection<IModuleInfo> moduleInfosList)
        {
            _logger = Logger.Instance;

            // True only for CM_RTCRTM; every other calibration mode passes false to the view.
            bool calModeIsFTM = (calMode == CALIBRATION_MODE.CM_RTCRTM);
            bool isAudioTable;
            List<uint> samplingRates = GetSamplingRates(indices, moduleInfosList, out isAudioTable);
                    
            _iirSpecView = new HPFIIRView(utilsInstance, interfaceIdToDefMap, winformSpecViewHolder,
                                                            true, moduleName, samplingRates, isAudioTable, calModeIsFTM);
            _iirSpecView.OnCalibrationDataModified += OnSpecViewCalibrationDataModified;
            // The holder takes the view itself as its WinForms child, so the same HPFIIRView
            // object serves as both editor and hosted control.
            _specViewHolder = new SpecViewHolderWPF(_iirSpecView);           
        }

        List<uint> GetSamplingRates(Dictionary<CALTABLE_INDEX, UInt32> indices, ReadOnlyCollection<IModuleInfo> moduleInfosList, out bool isAudioTable)
        {
            isAudioTable = false;
            // Without a module index the module type can't be found, so the result is null and
            // isAudioTable stays false.
            if (!indices.ContainsKey(CALTABLE_INDEX.MODULE))
                return null;

            IModuleInfo moduleInfo;
            {
                uint moduleId = indices[CALTABLE_INDEX.MODULE];
                moduleInfo = moduleInfosList.FirstOrDefault<IModuleInfo>(item => item.MIDinfo.MID == moduleId);
                if (moduleInfo == null)
                {
                    _logger.Log(LogMsgTypes.Error, LOG_TAG, "Unable to find Module Definition with Module Id = " +
                            ConverterUtils.ConvertIDUInt32ToStr(moduleId));
                    isAudioTable = false;
                    return null;

                }
            }

            // The type is read up front because the RX and TX branches below apply only when the
            // module's direction matches the index.
            MODULE_TYPE moduleType = moduleInfo.MIDinfo.Type;

            // An explicit sample rate index wins over every other index. It is the only branch
            // that sets isAudioTable to true.
            if (indices.ContainsKey(CALTABLE_INDEX.SAMPLERATE))
            {
                isAudioTable = true;
                return new List<uint>() { indices[CALTABLE_INDEX.SAMPLERATE] };
            }
            else if (indices.ContainsKey(CALTABLE_INDEX.VOICE_BANDWIDTH))
            {
                // The bandwidth code is turned into a single rate. For example, indices {MODULE,
                // VOICE_BANDWIDTH = 18} give [32000] with isAudioTable false.
                return
                    new List<uint>()
                        {
                            Model.Utils.GetVoiceSampleRateBasedOnVoiceBandWidth(indices[CALTABLE_INDEX.VOICE_BANDWIDTH])
                        };
            }
            else if (indices.ContainsKey(CALTABLE_INDEX.SAMPLERATE_RX) && moduleType == MODULE_TYPE.RX)
            {
                // A receive-rate index counts only for an RX module. A TX module that has only
                // SAMPLERATE_RX falls through to null.
                return new List<uint>() { indices[CALTABLE_INDEX.SAMPLERATE_RX] };
            }
            else if(indices.ContainsKey(CALTABLE_INDEX.SAMPLERATE_TX) && moduleType == MODULE_TYPE.TX)
            {
                return new List<uint>() { indices[CALTABLE_INDEX.SAMPLERATE_TX] };
            }

             return null;           
        }

       
        /// <summary>
        /// The null check skips raising when nobody is subscribed. The view argument is dropped,
        /// and listeners only ever see the controller.
        /// </summary>
        private void OnSpecViewCalibrationDataModified(HPFIIRView iirSpecView, Dictionary<uint, byte[]> PID_DataMap)
        {
            if (OnCalibrationDataModified != null)
            {
                OnCalibrationDataModified(this, PID_DataMap);
            }
        }
    }
}
