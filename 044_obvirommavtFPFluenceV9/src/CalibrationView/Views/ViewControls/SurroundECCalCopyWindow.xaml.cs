/*
 * Copies one surround EC calibration payload into the VOCPROC cal table for each sample rate the
 * user ticks. The constructor shows the device ID and app type taken from the current table
 * indices, and adds one unchecked row per sample rate. On OK, a new index set is built from the
 * shown device and app type plus the original network and module. For each checked row, the sample
 * rate is added, SetCalData is called, and the rate is removed again. DialogResult ends true if
 * every selected copy succeeds, false if any fails, and null when nothing was selected or the
 * window closed without OK.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.ComponentModel;


namespace obviro.mm.avt.FP_FluenceV9.CalibrationView.Views.ViewControls
{
    public partial class SurroundECCalCopyWindow : Window, INotifyPropertyChanged
    {
        private ObservableCollection<DatagridViewModel> m_data;
        /// <summary>
        /// The setter raises no change notification, so the constructor raises it by hand after
        /// filling the collection.
        /// </summary>
        public ObservableCollection<DatagridViewModel> SRViewModel { get { return m_data; } set { m_data = value; } }

        private uint m_deviceID;
        /// <summary>
        /// Raises PropertyChanged so that controls bound to DeviceID refresh.
        /// </summary>
        public uint DeviceID { get { return m_deviceID; } set { m_deviceID = value; RaisePropertyChanged("DeviceID"); } }

        private string m_apptype;
        public string Apptype { get { return m_apptype; } set { m_apptype = value; RaisePropertyChanged("Apptype"); } }

        /// <summary>
        /// The same bytes are written to every selected sample rate, under
        /// PARAM_ID_SURROUND_EC_CAL.
        /// </summary>
        private byte[] _ec_cal_payload;
        private IFPH_ACDBDataEnumerator _acdbDataEnumerator;
        /// <summary>
        /// OkButton_Click reads only NETWORK and MODULE back from this dictionary. Indexing it
        /// throws KeyNotFoundException if either key is absent.
        /// </summary>
        private Dictionary<CALTABLE_INDEX, uint> _curIndices;
        /// <summary>
        /// Becomes true once the OK handler has chosen a result, so OnWindowClosing does not
        /// replace that result with null.
        /// </summary>
        private bool _resultSet;

        public SurroundECCalCopyWindow(Dictionary<CALTABLE_INDEX, uint> curIndices, List<uint> samplerates, IFPH_ACDBDataEnumerator dataEnumerator, byte[] ec_cal_payload)
        {
            this.InitializeComponent();
            _acdbDataEnumerator = dataEnumerator;

            /// initializing the data context of the window with the instance of current class it is deriving from.
            this.DataContext = this;
            _curIndices = curIndices;
            _ec_cal_payload = ec_cal_payload;

            // Device and app type are optional. If they are absent, DeviceID stays 0 and Apptype
            // stays null.
            if (curIndices.ContainsKey(CALTABLE_INDEX.DEVICE))
            {
                DeviceID = curIndices[CALTABLE_INDEX.DEVICE];
            }

            if (curIndices.ContainsKey(CALTABLE_INDEX.APPTYPE))
            {
                // For example, the value 6699 is shown as "0x00001A2B".
                Apptype = "0x" + curIndices[CALTABLE_INDEX.APPTYPE].ToString("X8");
            }

            // fill here with data
            m_data = new ObservableCollection<DatagridViewModel>();
            foreach (uint sr in samplerates)
            {
                // Each row holds the sample rate as a decimal string. OkButton_Click converts that
                // string back into the SAMPLERATE index.
                DatagridViewModel vm = new DatagridViewModel(sr.ToString());
                m_data.Add(vm);
            }
            // Needed because m_data was assigned through the field, not through the SRViewModel
            // property.
            RaisePropertyChanged("SRViewModel");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #region Notified property declarations
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            /// Store data into parameter
            /// payload
            Dictionary<uint, byte[]> payload = new Dictionary<uint, byte[]>();
            payload.Add(Constants.PARAM_ID_SURROUND_EC_CAL, _ec_cal_payload); // surround EC params ID

            /// cal index
            Dictionary<CALTABLE_INDEX, uint> curIndices = new Dictionary<CALTABLE_INDEX, uint>();
            curIndices.Add(CALTABLE_INDEX.DEVICE, DeviceID); // device ID
            // The app type is converted back from its displayed string, so the index uses whatever
            // Apptype holds at click time.
            curIndices.Add(CALTABLE_INDEX.APPTYPE, ConverterUtils.ConvertIDStrToUInt32(this.Apptype)); // app type
            curIndices.Add(CALTABLE_INDEX.NETWORK, _curIndices[CALTABLE_INDEX.NETWORK]); // network ID
            curIndices.Add(CALTABLE_INDEX.MODULE, _curIndices[CALTABLE_INDEX.MODULE]); // VP module ID

            /// iterate
            int index = 0;
            // Holds one flag per row. Unchecked rows count as success, so Contains(false) finds
            // only real write failures.
            bool[] copies = new bool[m_data.Count];
            uint selected = 0;

            foreach(DatagridViewModel data in m_data)
            {
                if (data.IsChecked)
                {
                    /// store SR to param list
                    selected++;
                    // Dictionary.Add throws if the key is already present. That is why SAMPLERATE
                    // is removed again at the end of each checked row.
                    curIndices.Add(CALTABLE_INDEX.SAMPLERATE, ConverterUtils.ConvertIDStrToUInt32(data.SampleRate));
                    FPResult result = _acdbDataEnumerator.SetCalData(ACDB_CALTABLE.VOCPROC, curIndices, payload);
                    // A failed write shows a message, and the loop still goes on to the remaining
                    // rates.
                    if (result.Type != FPResult.RESULT_TYPE.SUCESS)
                    {
                        MessageBox.Show("Not able to copy the data to surround EC cal param for sample rate: "+data.SampleRate);
                        copies[index] = false;
                    }
                    else
                    {
                        copies[index] = true;
                    }

                    /// remove SR from param list
                    curIndices.Remove(CALTABLE_INDEX.SAMPLERATE);
                }
                else
                {
                    copies[index] = true;
                }
                index++;
            }

            // Setting DialogResult on a dialog closes it and raises Closing, so this flag has to
            // be set first to keep OnWindowClosing from resetting the result.
            _resultSet = true;
            // For example, if 8000 and 16000 are checked and the write for 16000 fails, copies
            // holds {true, false} and the result is false. If no row is checked, the result is
            // null.
            if (selected > 0)
            {
                ///check for any failure to copy and set results accordingly
                if (copies.Contains(false))
                {
                    DialogResult = false;
                }
                else
                {
                    DialogResult = true;
                }
            }
            else { DialogResult = null; }
            this.Close();
        }

        /// <summary>
        /// _resultSet stays false here, so OnWindowClosing sets the result to null.
        /// </summary>
        private void CancelButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnSelectAllModified(object sender, RoutedEventArgs e)
        {
            // The sender is the select-all check box. If its state is indeterminate (null), the
            // rows are left unchanged.
            CheckBox cb = sender as CheckBox;
            foreach (DatagridViewModel vm in m_data)
            {
                if (cb.IsChecked != null)
                    vm.IsChecked = (bool)cb.IsChecked;
            }
            RaisePropertyChanged("SRViewModel");
        }

        private void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!_resultSet)
                DialogResult = null;
        }
    }

    /// <summary>
    /// One sample-rate row in the grid. Only IsChecked raises change notifications.
    /// </summary>
    public class DatagridViewModel : INotifyPropertyChanged
    {
        public bool IsChecked
        {
            get { return m_isChecked; }
            set { m_isChecked = value; RaisePropertyChanged("IsChecked"); }
        }
        private bool m_isChecked;
        /// <summary>
        /// A plain auto-property, so a later change to it raises no notification.
        /// </summary>
        public string SampleRate { get; set; }

        internal DatagridViewModel(string sr)
        {
            IsChecked = false;
            SampleRate = sr;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #region Notified property declarations
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

    }
}
