/*
 * Turns an adaptive-filter coefficient payload into named coefficient lists and hosts the WPF
 * control that shows them. AFCoeffs.Parse decodes the bytes into two aligned lists, one of names
 * and one of coefficient lists. AFCoeffsView builds an AFCoeffsViewModel for a single interface
 * ID, uses it as the XAML DataContext and passes incoming payload dictionaries and checkbox events
 * on to it. The view reports itself as initialized once an update call has returned.
 */
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.FluenceCustomControls.Properties;
using obviro.mm.avt.GenericControls.GraphViewV2;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;


namespace obviro.mm.avt.FluenceCustomControls.Views.AFCoeff
{
    /// <summary>
    /// Holds the last parsed coefficient set; entry i of mCoefficients is always plotted under the
    /// name at entry i of mCoeffNames.
    /// </summary>
    internal class AFCoeffs
    {
        public List<List<double>> mCoefficients = new List<List<double>>();
        public List<string> mCoeffNames = new List<string>();
        public enum FluenceType
        {
            UNKNOWN = 0,
            SINGLE_MIC = 0x00010F71, //"VoiceAgentTier2_SingleMic"
            DUAL_MIC = 0x00010F72, //"VoiceAgentTier2_DualMic"
            TRI_MIC = 0x00010F80, //"VoiceAgentTier2_TriMic"
            QUAL_MIC = 0x00010F75, //"VoiceAgentTier2_QuadMic"
            SINGLE_MIC_V5 = 0x00010F73, //"VoiceAgentTier2_SingleMic_v5"
            DUAL_MIC_V5 = 0x00010F74, //"VoiceAgentTier2_DualMic_v5"
            FLUENCE_PROV2 = 0x00010F87, //"VoiceAgentTier2_Fluence_pro_v2"
            FLUENCEV5_BROADSIDE = 0x00010F88, //"FluenceV5_BroadSide
            SMECNS_V2 = 0x00010F89 //"SMECNS_v2"
        };

        public FluenceType mFluenceType;

        /// <summary>
        /// Layout is a UInt32 filter count, then for each filter a UInt16 tap count, a UInt16 Q
        /// factor and two runs of tapCount Int16 values (foreground, then background), read in the
        /// platform's byte order by BitConverter. Per filter that is 4 + 4 × taps bytes, so 3 taps
        /// take 16 bytes. With 2 filters the names come out as CFG0_FG_FILTER, CFG0_BG_FILTER,
        /// CFG1_FG_FILTER, CFG1_BG_FILTER. A null array leaves both lists empty and still returns
        /// true.
        /// </summary>
        public bool Parse(byte[] dataArr, ref string error)
        {
            // Both lists are cleared first, so one call replaces the whole earlier result.
            mCoefficients.Clear();
            mCoeffNames.Clear();
            int curOffset = 0;

            if (dataArr != null)
            {

                uint numOfFilters = BitConverter.ToUInt32(dataArr, curOffset);
                curOffset += 4;
                for (int nIndex = 0; nIndex < numOfFilters; nIndex++)
                {
                    UInt16 numTaps = BitConverter.ToUInt16(dataArr, curOffset);
                    curOffset += 2;
                    UInt16 QFactor = BitConverter.ToUInt16(dataArr, curOffset);
                    // Only Q factors 0 to 15 are accepted; on rejection, filters parsed before
                    // this one stay in the lists.
                    if (QFactor < 0 || QFactor > 15)
                    {
                        error = "Received wrong QFactor for filter_" + nIndex + ": " + QFactor;
                        return false;
                    }
                    curOffset += 2;
                    List<double> coeffs1 = new List<double>();
                    for (int tapIndex = 0; tapIndex < numTaps; tapIndex++)
                    {
                        // The signed 16-bit raw value is stored as a double with no scaling.
                        double coeff = BitConverter.ToInt16(dataArr, curOffset);
                        coeffs1.Add(coeff);
                        curOffset += 2;
                    }
                    mCoefficients.Add(coeffs1);
                    mCoeffNames.Add("CFG" + nIndex + "_FG_FILTER");

                    List<double> coeffs2 = new List<double>();
                    for (int tapIndex = 0; tapIndex < numTaps; tapIndex++)
                    {
                        double coeff = BitConverter.ToInt16(dataArr, curOffset);
                        coeffs2.Add(coeff);
                        curOffset += 2;
                    }
                    mCoefficients.Add(coeffs2);
                    mCoeffNames.Add("CFG" + nIndex + "_BG_FILTER");
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Interaction logic for AFCoeffsView.xaml
    /// </summary>
    public partial class AFCoeffsView : UserControl
    {
        #region Private Member Variables
        private AFCoeffsViewModel _afCoeffsViewModel = default(AFCoeffsViewModel);
        private CALVIEW_STATUS _calViewStatus = CALVIEW_STATUS.CVS_UNINITIALIZED;
        #endregion Private Member Variables

        #region Constructor
        public AFCoeffsView(uint interfaceID)
        {
            InitializeComponent();
            //// Create new instance of ViewModel class
            _afCoeffsViewModel = new AFCoeffsViewModel(interfaceID);
            this.DataContext = _afCoeffsViewModel;
        }
        #endregion Constructor

        /// <summary>
        /// Return the Control on which the current RTM data to be displayed
        /// </summary>
        /// <returns></returns>
        public Control GetCalibrationView()
        {
            return this;
        }

        /// <summary>
        /// Get the current RTM data status
        /// </summary>
        /// <returns></returns>
        public CALVIEW_STATUS GetCalibrationViewStatus()
        {
            return _calViewStatus;
        }

        /// <summary>
        /// Show the RTM data
        /// </summary>
        /// <param name="pid_payload_dic"></param>
        public void UpdateRTMDataToView(Dictionary<uint, byte[]> pid_payload_dic)
        {
            if (_afCoeffsViewModel != null)
            {
                //// Call method of ViewModel class
                _afCoeffsViewModel.UpdateRTMDataToView(pid_payload_dic);
            }
            // Set after every call, whether or not the payload held this view's interface ID; when
            // parsing throws, this line is not reached.
            _calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;          
        }

        /// <summary>
        /// Event handler to call checkbox modifications 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleCheckBoxCheck(object sender, RoutedEventArgs e)
        {
            // Only checkboxes whose DataContext is a CheckBoxViewModel are passed on; any other
            // context is ignored.
            CheckBoxViewModel chkBox = (sender as CheckBox).DataContext as CheckBoxViewModel;
            if (chkBox != null)
            {
                if (_afCoeffsViewModel != null)
                {
                    //// Call method of ViewModel class
                    _afCoeffsViewModel.SelectGraphs(chkBox);
                }
            }
        }

    }
}
