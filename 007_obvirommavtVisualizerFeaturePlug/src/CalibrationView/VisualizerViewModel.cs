/*
 * Holds the state behind the visualizer control. An enable flag raises PropertyChanged, a
 * data-valid flag and a modified flag together yield the calibration view status, and a helper
 * picks the sample-rate string. The control sets the two flags as the user edits and queries the
 * status through GetCalibrationViewStatus.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using xmlparser = obviro.mm.avt.GenericControls.Utility.XmlParser.XmlParser;

namespace obviro.mm.avt.VisualizerFeaturePlugin.CalibrationView
{
    public class VisualizerViewModel : INotifyPropertyChanged
    {
        private bool m_VisualizerEnable;
        
        private bool m_allDataValid;
        private bool dataIsModified;

        public VisualizerViewModel()
        {
            
            
            // Data starts out invalid, so the status stays CVS_INVALID_DATA until
            // SetCalviewDataValidStatus(true) is called.
            m_allDataValid = false;
            dataIsModified = false;
        }

        public bool VisualizerEnable
        {
            get
            {
                return this.m_VisualizerEnable;
            }
            set
            {
                m_VisualizerEnable = value;
                this.RaisePropertyChanged("VisualizerEnable");
            }
        }

        #region INotifyPropertyChanged Interface

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        #region Methods to handle the case where SampleRate needs special handling between SpecView and CalView
        /// <summary>
        /// In CM_RTCRTM mode, or when the index map has no SAMPLERATE entry, the rate comes from
        /// CollectAllSamplingRatesInRTC. Otherwise the indexed value is formatted with
        /// ConvertIDUInt32ToStr. Visualizer_wpf parses the result as hex after a two-character
        /// prefix.
        /// </summary>
        public string HandleSpecialCaseForSampleRateIndex(CALIBRATION_MODE calMode, Dictionary<CALTABLE_INDEX, UInt32> indices)
        {
            string sampleRate = "";
            if ((calMode == CALIBRATION_MODE.CM_RTCRTM))
            {
                sampleRate = UtilityFunctions.CollectAllSamplingRatesInRTC();
            }
            else
            {
                UInt32 sampleRateUInt32;
                if (!indices.TryGetValue(CALTABLE_INDEX.SAMPLERATE, out sampleRateUInt32))
                {
                    sampleRate = UtilityFunctions.CollectAllSamplingRatesInRTC();
                }
                else
                {
                    sampleRate = (ConverterUtils.ConvertIDUInt32ToStr(sampleRateUInt32));
                }
            }
            return sampleRate;
        }
        #endregion

        #region Method for error checks

        /// <summary>
        /// Invalid data outranks modification: invalid gives CVS_INVALID_DATA, valid and modified
        /// gives CVS_UNSAVED_DATA, and valid and unmodified gives CVS_INITIALIZED. It returns true
        /// in every case.
        /// </summary>
        internal bool GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            if (!this.m_allDataValid)
            {
                viewStatus = CALVIEW_STATUS.CVS_INVALID_DATA;
                return true;
            }
            else
            {
                if (this.dataIsModified)
                {
                    viewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
                }
                else
                {
                    viewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
                }
                return true;
            }

        }

        /// <summary>
        /// True marks edits not yet read back; Visualizer_wpf resets it to false after loading a
        /// payload.
        /// </summary>
        public void SetCalviewDataStatus(bool modified)
        {
            dataIsModified = modified;
        }

        #endregion

        internal void SetCalviewDataValidStatus(bool allDataValid)
        {
            m_allDataValid = allDataValid;
        }
    }

}
