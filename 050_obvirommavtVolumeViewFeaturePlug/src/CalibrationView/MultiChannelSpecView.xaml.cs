/*
 * Shows and edits per-channel volume gains held as multichannel gain payloads, one per volume gain
 * step. UpdatePayloadToView parses each step's byte payload and builds the channel list, keeping
 * the current selection. Selecting a channel builds one ChannelGainViewModel row per gain step,
 * and edits to a row go to that row's ChannelTypeGain through SetGain. GetPayloadFromView turns
 * the stored payloads back into bytes in the same format they were read in. CalViewStatus moves
 * between initialized, uninitialized, unsaved and error states as loads, edits and SetDataComplete
 * happen.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.VolumeViewFeaturePlugin.Utility;

namespace obviro.mm.avt.VolumeViewFeaturePlugin.CalibrationView
{
    /// <summary>
    /// Interaction logic for MultiChannelSpecView.xaml
    /// </summary>
    partial class MultiChannelSpecView : UserControl, INotifyPropertyChanged, IDisposable
    {
        #region Member Variables
        /// <summary>
        /// Parameter IDs looked up in each gain step's payload map; the second one wins when
        /// present and selects the V2 parse and generate paths.
        /// </summary>
        private const uint MULTICHANNEL_GAIN_PARAM_ID = 78417u;
        private const uint VC_MULTICHANNEL_GAIN_PARAM_V2_ID = 78644u;

        /// <summary>
        /// Lifecycle status: INITIALIZED after construction or a good load or save, UNINITIALIZED
        /// after a failed load, UNSAVED_DATA after an edit, UNKNOWN_ERROR after a failed save.
        /// </summary>
        private CALVIEW_STATUS _calViewStatus;
        private Dictionary<uint, string> _channelMappingDictionary;
        /// <summary>
        /// Parsed payload per gain step, rebuilt on every UpdatePayloadToView and serialized again
        /// by GetPayloadFromView.
        /// </summary>
        private Dictionary<uint, MultiChannelVolumePayload> _gainStepToMultiChannelVolumePayloadMap;
        /// <summary>
        /// Holds the format of the last gain step parsed, so that all steps are written back in
        /// that one format.
        /// </summary>
        private uint _currentParamID;
        #endregion

        #region Properties
        public CALVIEW_STATUS CalViewStatus
        {
            get
            {
                return _calViewStatus;
            }
        }
        #endregion

        # region Public methods
        /// <summary>
        /// The view is its own DataContext, so the XAML binds straight to ChannelViewModelsList,
        /// SelectedChannelViewModel and ChannelGainsViewModelsList.
        /// </summary>
        public MultiChannelSpecView(Dictionary<uint, string> channelMappingDictionary)
        {
            InitializeComponent();
            _channelMappingDictionary = channelMappingDictionary;
            _channelViewModelsList = new ObservableCollection<ChannelViewModel>();
            _gainStepToMultiChannelVolumePayloadMap = new Dictionary<uint, MultiChannelVolumePayload>();
            _channelGainViewModelsList = new ObservableCollection<ChannelGainViewModel>();
            this.DataContext = this;
            _calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
            _currentParamID = MULTICHANNEL_GAIN_PARAM_ID;
        }

        /// <summary>
        /// Returns false and marks the view UNINITIALIZED if any step's payload fails to parse or a
        /// channel type has no name in the mapping dictionary; the channel list is built only from
        /// the first gain step's payload.
        /// </summary>
        public bool UpdatePayloadToView(Dictionary<uint, Dictionary<uint, byte[]>> gainStep_PIDPayloadMap)
        {
            _gainStepToMultiChannelVolumePayloadMap.Clear();
            foreach (uint key in gainStep_PIDPayloadMap.Keys)
            {
                byte[] payloadData = null;
                MultiChannelVolumePayload volPayload = null;
                // For each step the V2 parameter is preferred; otherwise the older parameter ID is
                // read from that step's map.
                if (gainStep_PIDPayloadMap[key].ContainsKey(VC_MULTICHANNEL_GAIN_PARAM_V2_ID))
                {
                    payloadData = gainStep_PIDPayloadMap[key][VC_MULTICHANNEL_GAIN_PARAM_V2_ID];
                    volPayload = MultiChannelVolumePayload.ParsePayload(payloadData, VC_MULTICHANNEL_GAIN_PARAM_V2_ID);
                    _currentParamID = VC_MULTICHANNEL_GAIN_PARAM_V2_ID;
                }
                else
                {
                    payloadData = gainStep_PIDPayloadMap[key][MULTICHANNEL_GAIN_PARAM_ID];
                    volPayload = MultiChannelVolumePayload.ParsePayload(payloadData, MULTICHANNEL_GAIN_PARAM_ID);
                    _currentParamID = MULTICHANNEL_GAIN_PARAM_ID;
                }
                if (volPayload != null)
                {
                    _gainStepToMultiChannelVolumePayloadMap.Add(key, volPayload);
                }
                else
                {
                    // Stops at the first bad step, so the map may be left holding only the steps
                    // parsed before it.
                    _calViewStatus = CALVIEW_STATUS.CVS_UNINITIALIZED;
                    return false;
                }
            }

            MultiChannelVolumePayload gainStepPayload = _gainStepToMultiChannelVolumePayloadMap.First().Value;

            // The selected channel's Id is kept before the list is cleared, so the same channel
            // can be selected again after a reload.
            uint? selectedChannelId = null;
            if (_selectedChannelViewModel != null)
            {
                selectedChannelId = _selectedChannelViewModel.Id;
            }

            _channelViewModelsList.Clear();

            // Channel order follows the payload's ChannelTypeGains order; for example, types 1 and
            // 2 mapped to "L" and "R" give two entries, L then R.
            for (int i = 0; i < gainStepPayload.NumOfChannels; i++)
            {
                uint channelType = gainStepPayload.ChannelTypeGains[i].ChannelType;
                string channelName;
                if (_channelMappingDictionary.TryGetValue(channelType, out channelName))
                {
                    _channelViewModelsList.Add(new ChannelViewModel(channelType, channelName));
                }
                else
                {
                    _calViewStatus = CALVIEW_STATUS.CVS_UNINITIALIZED;
                    return false;
                }
            }

            // Setting SelectedChannelViewModel here also rebuilds the gain rows from the new
            // payloads; if the old channel is gone, the selection becomes null and the rows stay
            // empty.
            if (selectedChannelId.HasValue)
            {
                SelectedChannelViewModel = _channelViewModelsList.FirstOrDefault(item => item.Id == selectedChannelId.GetValueOrDefault() && selectedChannelId.HasValue);
            }
            else
            {
                SelectedChannelViewModel = ChannelViewModelsList[0];
            }

            _calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
            return true;

        }

        /// <summary>
        /// Each gain step key maps to a one-entry dictionary keyed by _currentParamID, holding
        /// bytes from GeneratePayload or GeneratePayloadV2 to match; the result is empty if nothing
        /// has been loaded.
        /// </summary>
        public bool GetPayloadFromView(out Dictionary<uint, Dictionary<uint, byte[]>> gainStep_PIDPayloadMap)
        {
            gainStep_PIDPayloadMap = new Dictionary<uint, Dictionary<uint, byte[]>>();
            foreach (uint key in _gainStepToMultiChannelVolumePayloadMap.Keys)
            {
                Dictionary<uint, byte[]> tempPIDToPayloadMap = new Dictionary<uint, byte[]>();
                if (_currentParamID == MULTICHANNEL_GAIN_PARAM_ID)
                    tempPIDToPayloadMap.Add(MULTICHANNEL_GAIN_PARAM_ID, _gainStepToMultiChannelVolumePayloadMap[key].GeneratePayload());
                else if (_currentParamID == VC_MULTICHANNEL_GAIN_PARAM_V2_ID)
                    tempPIDToPayloadMap.Add(VC_MULTICHANNEL_GAIN_PARAM_V2_ID, _gainStepToMultiChannelVolumePayloadMap[key].GeneratePayloadV2());
                gainStep_PIDPayloadMap.Add(key, tempPIDToPayloadMap);
            }
            return true;
        }

        /// <summary>
        /// Called after the host has tried to apply the data; a failure marks the view
        /// UNKNOWN_ERROR.
        /// </summary>
        public void SetDataComplete(bool isSetDataSuccess, string errorMsg)
        {
            if (isSetDataSuccess)
            {
                _calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
            }
            else
            {
                MessageBox.Show("Error", "MultiChannelSpecView", MessageBoxButton.OK, MessageBoxImage.Error);
                _calViewStatus = CALVIEW_STATUS.CVS_UNKNOWN_ERROR;
            }
        }


        #endregion

        #region View binding
        private ObservableCollection<ChannelViewModel> _channelViewModelsList;
        public ObservableCollection<ChannelViewModel> ChannelViewModelsList
        {
            get
            {
                return _channelViewModelsList;
            }
        }
        private ChannelViewModel _selectedChannelViewModel;
        /// <summary>
        /// Assigning a channel rebuilds the gain rows before PropertyChanged is raised, so bindings
        /// see the new rows together with the new selection.
        /// </summary>
        public ChannelViewModel SelectedChannelViewModel
        {
            get
            {
                return _selectedChannelViewModel;
            }
            set
            {
                _selectedChannelViewModel = value;
                this.SelectedChannelViewModelChanged();
                RaisePropertyChanged("SelectedChannelViewModel");
            }
        }

        private ObservableCollection<ChannelGainViewModel> _channelGainViewModelsList;
        public ObservableCollection<ChannelGainViewModel> ChannelGainsViewModelsList
        {
            get
            {
                return _channelGainViewModelsList;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Handlers are detached from the old rows before the list is cleared, so the discarded
        /// view models no longer change CalViewStatus.
        /// </summary>
        private void SelectedChannelViewModelChanged()
        {
            // Remove the event listener from before
            foreach (ChannelGainViewModel channelGainViewModel in _channelGainViewModelsList)
            {
                channelGainViewModel.OnValueModified -= channelGainViewModel_OnValueModified;
                channelGainViewModel.OnInvalidDataPresent -= channelGainViewModel_OnInvalidDataPresent;
            }

            _channelGainViewModelsList.Clear();
            if (_selectedChannelViewModel != null)
            {
                // The channel Id is narrowed to byte before it is compared with each payload's
                // ChannelType values.
                byte channelTypeId = (byte)_selectedChannelViewModel.Id;
                foreach (uint key in _gainStepToMultiChannelVolumePayloadMap.Keys)
                {
                    // Each gain step gives one row for the selected channel, with the gain step
                    // key passed as the row's GainStepValue.
                    ChannelTypeGain channelTypeGain = _gainStepToMultiChannelVolumePayloadMap[key].ChannelTypeGains.FirstOrDefault(item => item.ChannelType == channelTypeId);
                    ChannelGainViewModel channelGainViewModel = new ChannelGainViewModel(key, channelTypeGain);
                    channelGainViewModel.OnInvalidDataPresent += channelGainViewModel_OnInvalidDataPresent;
                    channelGainViewModel.OnValueModified += channelGainViewModel_OnValueModified;
                    _channelGainViewModelsList.Add(channelGainViewModel);
                }
            }
        }
        /// <summary>
        /// Any accepted edit marks the view as having unsaved data.
        /// </summary>
        private void channelGainViewModel_OnValueModified()
        {
            _calViewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
        }

        /// <summary>
        /// True marks the view as in error; false goes back to unsaved, since a valid value was
        /// just applied.
        /// </summary>
        private void channelGainViewModel_OnInvalidDataPresent(bool isInvaliadDataPresent)
        {
            if (isInvaliadDataPresent)
            {
                _calViewStatus = CALVIEW_STATUS.CVS_UNKNOWN_ERROR;
            }
            else
            {
                _calViewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Detaches row handlers and empties both lists; the payload map is left as it is.
        /// </summary>
        public void Dispose()
        {
            foreach (ChannelGainViewModel channelGainViewModel in _channelGainViewModelsList)
            {
                channelGainViewModel.OnValueModified -= channelGainViewModel_OnValueModified;
                channelGainViewModel.OnInvalidDataPresent -= channelGainViewModel_OnInvalidDataPresent;
            }
            _channelGainViewModelsList.Clear();
            _channelViewModelsList.Clear();
        }

        #endregion

        /// <summary>
        /// Copies the selected channel's rows as one "step:value" line each, using the linear
        /// ValueText, for PasteButton_Click to read back.
        /// </summary>
        private void CopyButton_Click(object sender, RoutedEventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            foreach (ChannelGainViewModel channelGainViewModel in _channelGainViewModelsList)
            {
                sb.AppendLine(string.Format("{0}:{1}", channelGainViewModel.GainStepValue, channelGainViewModel.ValueText));
            }

            Clipboard.SetText(sb.ToString());
            MessageBox.Show(Window.GetWindow(this), _selectedChannelViewModel.ChannelName + " Channel Data has been Copied to Clipboard", "Audio Volume Mutlichannel Volume View", MessageBoxButton.OK, MessageBoxImage.Information);

        }

        /// <summary>
        /// Reads the clipboard line by line and gives each value to the row with the matching gain
        /// step, through the ValueText setter so it is checked and applied as if typed.
        /// </summary>
        private void PasteButton_Click(object sender, RoutedEventArgs e)
        {
            bool isDataProperlyPasted = false;
            string clipboardText = Clipboard.GetText();
            using (StringReader reader = new StringReader(clipboardText))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] strArrSplit = line.Split(':');
                    // Lines without exactly one colon are skipped; for example "5:1234" gives
                    // ["5","1234"], but "5:a:b" gives three parts and is ignored.
                    if (strArrSplit.Length == 2)
                    {
                        uint gainStepValue;
                        if (uint.TryParse(strArrSplit[0], out gainStepValue))
                        {
                            // A step number not present for this channel is ignored, as is a first
                            // field that does not parse as uint, such as "x:10".
                            ChannelGainViewModel channelGainViewModel = _channelGainViewModelsList.FirstOrDefault(item => item.GainStepValue == gainStepValue);
                            if (channelGainViewModel != null)
                            {
                                channelGainViewModel.ValueText = strArrSplit[1];
                                isDataProperlyPasted = true;
                            }
                        }
                    }
                }
            }
            // The success message is shown if at least one line matched a row.
            if (isDataProperlyPasted)
                MessageBox.Show(Window.GetWindow(this), _selectedChannelViewModel.ChannelName + " Channel Data has been Pasted with Info from Clipboard", "Audio Volume Mutlichannel Volume View", MessageBoxButton.OK, MessageBoxImage.Information);
            else
                MessageBox.Show(Window.GetWindow(this), _selectedChannelViewModel.ChannelName + " Channel Data has not been Pasted with Info from Clipboard as the Clipboard Info is not in the correct format", "Audio Volume Mutlichannel Volume View", MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }

    /// <summary>
    /// One editable gain row: a gain step and its gain for one channel, shown as both a linear
    /// value and a dB value that track each other.
    /// </summary>
    internal class ChannelGainViewModel : INotifyPropertyChanged
    {
        #region Member Variables
        private uint _gainStepValue;
        private ChannelTypeGain _channelTypeGain;
        private string _headerText;
        private string _valueText;
        private string _dbValueText;
        #endregion

        #region Events
        /// <summary>
        /// Raised after every accepted change; the owning view uses them to update its
        /// CalViewStatus.
        /// </summary>
        public event Action OnValueModified;
        public event Action<bool> OnInvalidDataPresent;
        #endregion

        #region Properties
        public uint GainStepValue
        {
            get
            {
                return _gainStepValue;
            }
        }
        public string HeaderText
        {
            get
            {
                return _headerText;
            }
        }
        /// <summary>
        /// Rejected input leaves _valueText unchanged, but both change notifications are still
        /// raised so the bound controls read both texts again.
        /// </summary>
        public string ValueText
        {
            get
            {
                return _valueText;
            }
            set
            {
                if (SetValue(value))
                {
                    _valueText = value;
                }
                RaisePropertyChanged("ValueText");
                RaisePropertyChanged("DbValueText");
            }
        }

        /// <summary>
        /// The dB counterpart of ValueText; accepted input also rewrites _valueText through
        /// SetDbValue.
        /// </summary>
        public string DbValueText
        {
            get
            {
                return _dbValueText;
            }
            set
            {
                if (SetDbValue(value))
                {
                    _dbValueText = value;
                }
                RaisePropertyChanged("DbValueText");
                RaisePropertyChanged("ValueText");
            }
        }

        /// <summary>
        /// Works out the dB text first, then parses the linear text and pushes it into the
        /// ChannelTypeGain; any exception on the way is caught and turned into false.
        /// </summary>
        private bool SetValue(string valueText)
        {
            bool isSuccess = true;
            try
            {
                _dbValueText = GetDbValueStrFromLinearStr(valueText);
                uint newValue = ConverterUtils.ConvertStringToUI32(valueText);
                _channelTypeGain.SetGain(newValue);
                OnInvalidDataPresent(false);
                OnValueModified();
            }
            catch
            {
                isSuccess = false;
            }
            return isSuccess;
        }

        /// <summary>
        /// Converts the dB text to linear text, stores it in _valueText, then parses and applies it
        /// as SetValue does.
        /// </summary>
        private bool SetDbValue(string valueText)
        {
            bool isSuccess = true;
            try
            {
                _valueText = GetLinearValueStrFromDbValue(valueText);
                uint newValue = ConverterUtils.ConvertStringToUI32(_valueText);
                _channelTypeGain.SetGain(newValue);
                OnInvalidDataPresent(false);
                OnValueModified();
            }
            catch
            {
                isSuccess = false;
            }
            return isSuccess;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// The ChannelTypeGain comes from the payload's list for the selected channel, and edits
        /// are written to it with SetGain.
        /// </summary>
        public ChannelGainViewModel(uint gainStepValue, ChannelTypeGain channelTypeGain)
        {
            _gainStepValue = gainStepValue;
            _channelTypeGain = channelTypeGain;
            InitializeViewModel();
        }
        #endregion

        #region Private methods
        private void InitializeViewModel()
        {
            // For example, gain step 4 gives the header "Volume_Step_4_Gain".
            _headerText = "Volume_Step_" + _gainStepValue + "_Gain";
            _valueText = ConverterUtils.ConvertIDUInt32ToStr(_channelTypeGain.Gain);
            _dbValueText = GetDbValueStrFromLinearStr(_valueText);
        }

        /// <summary>
        /// Turns a linear UINT32 string into a dB string, always using 13 as the second argument;
        /// any failure is thrown again with the bad input in the message.
        /// </summary>
        private static string GetDbValueStrFromLinearStr(string linearValueStr)
        {
            try
            {
                return Utils.GetStringdBValueFromLinearValue(DataValueType.UINT32, 13, linearValueStr);
            }
            catch
            {
                throw new Exception("Invalid volume value: '" + linearValueStr + "'. cannot convert it to dB value.");
            }
        }

        /// <summary>
        /// The reverse of GetDbValueStrFromLinearStr, with the same UINT32 type and 13 argument, so
        /// a value converted one way and back uses the same settings.
        /// </summary>
        private static string GetLinearValueStrFromDbValue(string dbValueStr)
        {
            try
            {
                return Utils.GetStringLinearValueFromdBValue(DataValueType.UINT32, 13, dbValueStr);
            }
            catch (Exception)
            {
                throw new Exception("Invalid volume dB value: '" + dbValueStr + "'. cannot convert it to linear value.");
            }
        }
        #endregion

        #region Property changed
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
