/*
 * Drives a per-microphone view where the user picks frequencies to monitor, sends the checked
 * frequencies to the DSP, and plots the AF filter coefficients the DSP reports back for them. Each
 * mic name maps to its own list of frequency check boxes and a matching list of graph controls.
 * The selected mic's pair is held in _freqListOfMic and _graphListOfMic, which MicChanged must set
 * before any frequency is added or validated. Adding, removing, clearing or switching mic rebuilds
 * the whole frequency payload and writes it through SetDataToDSP. Incoming realtime payloads are
 * parsed by ParseData into a cache keyed by mic name plus frequency, and PlotData draws each
 * cached entry on the graph whose Name equals that key.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FluenceCustomControls.Views.AFCoeff;
using obviro.mm.avt.GenericControls.GraphViewV2;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using obviro.mm.avt.UtilityLib.ConverterUtility;

using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace obviro.mm.avt.FP_FluenceV9.CalibrationView.Views.ViewControls
{
    internal class ComplexAFCoeffsViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Order matters: AFCoeffTypeChanged casts a list index straight to this enum, so Real=0,
        /// Imaginary=1 and Magnitude=2 must match the order of _afCoeffsTypeList built in the
        /// constructor.
        /// </summary>
        private enum AFCoeffType
        {
            Real,
            Imaginary,
            Magnitude
        }

        private IFPH_DSPRealtimeTuning _dspRealtimTuning;
        private IModuleDefinition _moduleDef;
        /// <summary>
        /// One PID per mic, by position: the mic named "Mic" + i uses the PID at index i, which
        /// MicChanged relies on.
        /// </summary>
        private List<uint> _micPIDList;
        /// <summary>
        /// PID of the selected mic, used by UpdateRTMDataToView to pick its payload; it stays 0
        /// until MicChanged runs.
        /// </summary>
        private uint _selectedMicPID;
        /// <summary>
        /// SetDataToDSP and GetDataFromDSP translate these calibration indices into DSP realtime
        /// indices on every call.
        /// </summary>
        private Dictionary<CALTABLE_INDEX, uint> _indices;
        /// <summary>
        /// Scaled coefficients per mic and frequency, keyed like graph names, e.g. "Mic0" + "1000"
        /// = "Mic01000". Entries are replaced on each parse and never removed.
        /// </summary>
        private Dictionary<string, List<double>> _filt_coeffs_freq_map;

        public ObservableCollection<string> MicNames
        {
            get
            {
                return _micNames;
            }
            set
            {
                _micNames = value;
            }
        }

        /// <summary>
        /// The setter neither notifies nor swaps the per-mic lists; switching mic must go through
        /// MicChanged.
        /// </summary>
        public string SelectedMicName
        {
            get
            {
                return _selectedMicName;
            }
            set
            {
                _selectedMicName = value;
            }
        }

        public List<string> AFCoeffTypeList
        {
            get
            {
                return _afCoeffsTypeList;
            }
        }

        /// <summary>
        /// Read by UpdateRTMDataToView as an AFCoeffType name; setting it does not replot by
        /// itself.
        /// </summary>
        public string SelectedAFCoeffType
        {
            get
            {
                return _selectedAfCoeffType;
            }
            set
            {
                _selectedAfCoeffType = value;
            }
        }

        public string InputFreq
        {
            get
            {
                return _inputFreq;
            }

            // Raises PropertyChanged so that clearing the text after an add or a rejected entry
            // reaches the bindings.
            set
            {
                _inputFreq = value;
                RaisePropertyChanged("InputFreq");
            }
        }

        public ICommand AddFreqCommand
        {
            get
            {
                return _addFreqCommand;
            }
        }

        public bool SelectAll
        {
            get
            {
                return _selectAll;
            }

            // Only stores the flag; checking the boxes is done by SelectAllFrequencies.
            set
            {
                _selectAll = value;
            }
        }

        /// <summary>
        /// Once the selected mic has an entry in FreqListAllMics, this is the same collection
        /// instance, so an item added to either shows in both.
        /// </summary>
        public ObservableCollection<CheckBoxViewModel> FreqListOfMic
        {
            get
            {
                return _freqListOfMic;
            }
            set
            {
                _freqListOfMic = value;
            }
        }

        public Dictionary<string, ObservableCollection<CheckBoxViewModel>> FreqListAllMics
        {
            get
            {
                return _freqListAllMics;
            }
            set
            {
                _freqListAllMics = value;
            }
        }

        /// <summary>
        /// Shares its instance with the selected mic's entry in SignalGraphList in the same way as
        /// FreqListOfMic.
        /// </summary>
        public ObservableCollection<SignalGraphCtlV2> GraphListOfMic
        {
            get
            {
                return _graphListOfMic;
            }
            set
            {
                _graphListOfMic = value;
            }
        }

        public Dictionary<string, ObservableCollection<SignalGraphCtlV2>> SignalGraphList
        {
            get
            {
                return _signalGraphList;
            }
            set
            {
                _signalGraphList = value;
            }
        }



        private string _selectedMicName;

        private ObservableCollection<string> _micNames;

        private List<string> _afCoeffsTypeList;

        private string _selectedAfCoeffType;

        private string _inputFreq;

        private ICommand _addFreqCommand;

        private bool _selectAll;

        /// <summary>
        /// For a given mic, so as to be able to switch mic selections in UI as required.
        /// </summary>
        private ObservableCollection<CheckBoxViewModel> _freqListOfMic;

        /// <summary>
        /// Key - Mic name (mic1, mic2..), Value - Freq List
        /// </summary>
        private Dictionary<string, ObservableCollection<CheckBoxViewModel>> _freqListAllMics;

        private ObservableCollection<SignalGraphCtlV2> _graphListOfMic;

        private Dictionary<string, ObservableCollection<SignalGraphCtlV2>> _signalGraphList;

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        /// <summary>
        /// micPIDList must hold at least one PID, because the first generated name is selected at
        /// once and an empty list makes _micNames[0] throw.
        /// </summary>
        public ComplexAFCoeffsViewModel(IFPH_DSPRealtimeTuning dspRealtimTuning, 
                                        IModuleDefinition moduleDef, 
                                        Dictionary<CALTABLE_INDEX, uint> indices,
                                        List<uint> micPIDList)
        {
            _dspRealtimTuning = dspRealtimTuning;
            _moduleDef = moduleDef;
            // Copies the dictionary so later changes to the caller's dictionary do not alter the
            // indices sent to the DSP.
            _indices = new Dictionary<CALTABLE_INDEX, uint>(indices);
            _micPIDList = micPIDList;

            _micNames = new ObservableCollection<string> ();
            _filt_coeffs_freq_map = new Dictionary<string, List<double>>();
            for (int i = 0; i < micPIDList.Count; i++)
            {
                _micNames.Add("Mic" + i);
            }
            _afCoeffsTypeList = new List<string> { AFCoeffType.Real.ToString(),
                                                    AFCoeffType.Imaginary.ToString(),
                                                    AFCoeffType.Magnitude.ToString()};
            _selectedMicName = _micNames[0];
            _selectedAfCoeffType = _afCoeffsTypeList[0];
            _addFreqCommand = new RelayCommand(AddFreqCommandExecutor);
            // The per-mic dictionaries start empty; a mic gets an entry only when its first
            // frequency is added.
            _freqListAllMics = new Dictionary<string, ObservableCollection<CheckBoxViewModel>>();
            _signalGraphList = new Dictionary<string, ObservableCollection<SignalGraphCtlV2>>();
        }

        /// <summary>
        /// Runs on AddFreqCommand. After ValidateInput passes, it adds a checked box labelled with
        /// the text as typed plus " Hz", and a graph named mic name plus that text, so ParseData
        /// keys and RemoveSelectedFrequency lookups can find the graph.
        /// </summary>
        private void AddFreqCommandExecutor (object obj)
        {
            ushort freqInt;
            bool isValid = ValidateInput(out freqInt);
            if (isValid)
            {
                CheckBoxViewModel cbox = new CheckBoxViewModel(true, _inputFreq + " Hz");

                // On the mic's first frequency, the collection set by MicChanged becomes the
                // stored one; after that the stored one is reused and the field is pointed back at
                // it.
                if (!_freqListAllMics.ContainsKey(_selectedMicName))
                {
                    _freqListOfMic.Add(cbox);
                    _freqListAllMics.Add(_selectedMicName, _freqListOfMic);
                }
                else
                {
                    _freqListAllMics[_selectedMicName].Add(cbox);
                    _freqListOfMic = _freqListAllMics[_selectedMicName];
                }

                SignalGraphCtlV2 newGraph = new SignalGraphCtlV2();
                // Name must equal mic name plus the frequency digits, e.g. "Mic1" + "250" =
                // "Mic1250", because PlotData matches cache keys against it.
                newGraph.Name = _selectedMicName + _inputFreq;
                newGraph.Description = _selectedMicName + " - " + _inputFreq + " Hz";
                newGraph.ShouldPan = false;
                newGraph.DisableToolBar();
                newGraph.XAxisLabel = "Filter Taps";
                newGraph.YAxisLabel = "Filter Coeffs";
                newGraph.MinHeight = 300;
                if (!_signalGraphList.ContainsKey(_selectedMicName))
                {
                    _graphListOfMic.Add(newGraph);
                    _signalGraphList.Add(_selectedMicName, _graphListOfMic);
                }
                else
                {
                    _signalGraphList[_selectedMicName].Add(newGraph);
                    _graphListOfMic = _signalGraphList[_selectedMicName];
                }

                // The full checked list is resent each time, not just the new frequency.
                PrepareFreqPayloadForDSP(_freqListOfMic);

                // The view is notified after the input is cleared, since the list fields may have
                // been re-pointed above.
                InputFreq = "";
                RaisePropertyChanged("FreqListOfMic");
                RaisePropertyChanged("GraphListOfMic");
            }
        }

        /// <summary>
        /// Builds the payload: an Int16 count of checked frequencies, an Int16 that stays 0, then
        /// each checked frequency as Int32, in BitConverter's machine byte order. For checked "500
        /// Hz" and "1000 Hz" that is 2, 0, 500, 1000 in 2+2+4+4 = 12 bytes. With nothing checked,
        /// only the 4-byte header is sent, and unchecked boxes are always left out.
        /// </summary>
        private void PrepareFreqPayloadForDSP(ObservableCollection<CheckBoxViewModel> _freqListOfMic)
        {
            if (_freqListOfMic == null)
            {
                return;
            }
            List<byte> payload = new List<byte>();
            Int16 count1 = 0;
            Int16 count2 = 0;
            List<int> freq = new List<int>();
            foreach (CheckBoxViewModel cbox in _freqListOfMic)
            {
                if (cbox.IsChecked)
                {
                    try
                    {
                        count1++;
                        // Drops the three characters " Hz" that AddFreqCommandExecutor appended to
                        // the label.
                        String temp = cbox.CheckBoxText.Substring(0, cbox.CheckBoxText.Length - 3);

                        freq.Add(temp.ConvertStringToI32());
                    }
                    catch
                    {
                        // A failed conversion returns before anything is sent to the DSP.
                        MessageBox.Show("Could not prepare frequency payload for DSP");
                        return;
                    }
                }
            }
            payload.AddRange(BitConverter.GetBytes(count1));
            payload.AddRange(BitConverter.GetBytes(count2));

            foreach (int i in freq)
            {
                payload.AddRange(BitConverter.GetBytes(i));
            }

            string errorMsg = "";
            // Failure is detected only through errorMsg; the boolean result is not used here.
            SetDataToDSP(Constants.PARAM_ID_SEC_FREQS_TO_MONITOR_AF_COEFF,
             payload.ToArray(),
             out errorMsg);
            if (!string.IsNullOrEmpty(errorMsg))
            {
                MessageBox.Show("Failed setting frequency data to DSP!");
            }
        }

        /// <summary>
        /// Rejects, with a message, empty text, text that fails conversion to ushort, values above
        /// 8000, a frequency already in the selected mic's list, and a ninth frequency. Every
        /// reject except the empty case also clears InputFreq.
        /// </summary>
        private bool ValidateInput(out ushort freqInt)
        {
            freqInt = 0;
            if (string.IsNullOrEmpty(_inputFreq))
            {
                MessageBox.Show("Enter a value between 0 Hz to 8000 Hz");
                return false;
            }
            try
            {
                freqInt = _inputFreq.ConvertStringToUI16();
            }
            catch
            {
                MessageBox.Show("Couldn't convert the input to an integer");
                InputFreq = "";
                return false;
            }
            if (freqInt < 0 || freqInt > 8000)
            {
                MessageBox.Show("Enter a value between 0 Hz to 8000 Hz");
                InputFreq = "";
                return false;
            }
            // Duplicates are found by label text, so the comparison is on the string as typed.
            CheckBoxViewModel exists = _freqListOfMic.FirstOrDefault(X => X.CheckBoxText == _inputFreq + " Hz");
            if (exists != null)
            {
                MessageBox.Show(_inputFreq + " Hz already added");
                InputFreq = "";
                return false;
            }
            // Count is checked before adding, so a mic holds at most 8 boxes: the ninth attempt
            // sees Count 8 and is refused.
            if (_freqListOfMic.Count >= 8)
            {
                MessageBox.Show("You can only monitor up to 8 frequencies!");
                InputFreq = "";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clears the selected mic's boxes and graphs, then sends a payload with a count of 0. The
        /// cleared box collection is the same object stored in FreqListAllMics, so the mic keeps an
        /// empty entry.
        /// </summary>
        internal void RemoveAllFrequencies()
        {
            if (_freqListOfMic != null)
            {
                _freqListOfMic.Clear();
            }
            if (_signalGraphList != null && _signalGraphList.ContainsKey(_selectedMicName))
            {
                foreach (SignalGraphCtlV2 graphCtl in _signalGraphList[_selectedMicName])
                {
                    // Each graph is collapsed as well as dropped from the list.
                    graphCtl.Visibility = Visibility.Collapsed;
                }
                _signalGraphList[_selectedMicName].Clear();
            }
            PrepareFreqPayloadForDSP(_freqListOfMic);
        }

        /// <summary>
        /// Only sets IsChecked on each box of the selected mic; graph visibility and the DSP
        /// payload are not updated here.
        /// </summary>
        internal void SelectAllFrequencies(bool selectAll)
        {
            foreach (CheckBoxViewModel cbox in _freqListOfMic)
            {
                cbox.IsChecked = selectAll;
            }
        }

        /// <summary>
        /// Removes the box, then removes and collapses the graph named mic name plus the label
        /// without " Hz". The payload is resent even when the box was not in the list.
        /// </summary>
        internal void RemoveSelectedFrequency(CheckBoxViewModel cbox)
        {
            if (_freqListOfMic != null && _freqListOfMic.Contains(cbox))
            {
                _freqListOfMic.Remove(cbox);
                string freq = cbox.CheckBoxText.Substring(0, cbox.CheckBoxText.Length - 3);
                if (_signalGraphList != null && _signalGraphList.ContainsKey(_selectedMicName))
                {
                    ObservableCollection<SignalGraphCtlV2> graphArr = _signalGraphList[_selectedMicName];
                    SignalGraphCtlV2 graphCtl = graphArr.FirstOrDefault(X => X.Name == _selectedMicName + freq);
                    if (graphCtl != null)
                    {
                        _signalGraphList[_selectedMicName].Remove(graphCtl);
                        graphCtl.Visibility = Visibility.Collapsed;
                    }
                }
            }
            PrepareFreqPayloadForDSP(_freqListOfMic);
        }

        /// <summary>
        /// Shows or hides the matching graph by the box's IsChecked state; the DSP payload is not
        /// resent here.
        /// </summary>
        internal void ToggleFreqCheckBox(CheckBoxViewModel cbox)
        {
            string freq = cbox.CheckBoxText.Substring(0, cbox.CheckBoxText.Length - 3);
            if (_signalGraphList != null && _signalGraphList.ContainsKey(_selectedMicName))
            {
                ObservableCollection<SignalGraphCtlV2> graphArr = _signalGraphList[_selectedMicName];
                SignalGraphCtlV2 graphCtl = graphArr.FirstOrDefault(X => X.Name == _selectedMicName + freq);
                if (graphCtl != null)
                {
                    graphCtl.Visibility = cbox.IsChecked ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// selectedIndex must be a valid index into the PID list. A mic with no stored lists gets
        /// fresh empty collections, which are registered only when AddFreqCommandExecutor adds its
        /// first frequency. The DSP is then told this mic's checked frequencies, and the view is
        /// notified last.
        /// </summary>
        internal void MicChanged(int selectedIndex, string selectedMic)
        {
            _selectedMicName = selectedMic;
            _selectedMicPID = _micPIDList[selectedIndex];

            if (_signalGraphList.ContainsKey(_selectedMicName))
            {
                _graphListOfMic = _signalGraphList[_selectedMicName];
            }
            else
            {
                _graphListOfMic = new ObservableCollection<SignalGraphCtlV2>();
            }

            if (_freqListAllMics.ContainsKey(_selectedMicName))
            {
                _freqListOfMic = _freqListAllMics[_selectedMicName];
            }
            else
            {
                _freqListOfMic = new ObservableCollection<CheckBoxViewModel>();
            }
            PrepareFreqPayloadForDSP(_freqListOfMic);

            RaisePropertyChanged("GraphListOfMic");
            RaisePropertyChanged("FreqListOfMic");
        }

        /// <summary>
        /// Replots from the cached coefficients without new DSP data; index 0, 1 and 2 maps to
        /// Real, Imaginary and Magnitude.
        /// </summary>
        internal void AFCoeffTypeChanged(int coeffTypeIndex)
        {
            AFCoeffType coeffType = (AFCoeffType)coeffTypeIndex;
            PlotData(coeffType);
        }

        /// <summary>
        /// Pushes the given payload to the DSP for the given parameter id.
        /// </summary>
        private bool SetDataToDSP(uint paramID, byte[] payload, out string errorMsg)
        {
            errorMsg = "";

            // Translates calibration indices into realtime ones by enum name, case-insensitively,
            // skipping INDEX_PROC_ID, PARAM, TABLE_INDEX and USECASE. Any other key without a
            // DSPRTC_INDEX member of the same name makes Enum.Parse throw. PARAM is then set to
            // paramID.
            Dictionary<DSPRTC_INDEX, uint> indices = new Dictionary<DSPRTC_INDEX, uint>();
            foreach (CALTABLE_INDEX index in _indices.Keys)
            {
                switch (index)
                {
                    case CALTABLE_INDEX.INDEX_PROC_ID:
                        break;

                    case CALTABLE_INDEX.PARAM:
                        break;

                    default:
                        if (index != CALTABLE_INDEX.TABLE_INDEX && index != CALTABLE_INDEX.USECASE)
                            indices.Add(
                                (DSPRTC_INDEX)
                                (Enum.Parse(
                                    typeof (DSPRTC_INDEX), index.ToString(), true)), _indices[index]);
                        break;
                }
            }
            indices.Add(DSPRTC_INDEX.PARAM, paramID);
            // Any result code other than SUCCESS gives a false result and an errorMsg naming the
            // parameter ID as text.
            if (
                _dspRealtimTuning.SetCalData(DSPRTC_MODULE_TYPE.AV,
                                             indices,
                                             payload).Code != FPResult.ERROR_CODE.SUCCESS)
            {
                errorMsg = "Unable to set Data for Param Id = " + paramID.ConvertIDUInt32ToStr();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads a parameter from the AV module, using the same index translation as SetDataToDSP;
        /// false is returned on any non-SUCCESS code.
        /// </summary>
        private bool GetDataFromDSP(uint paramID, out byte[] payload)
        {
            payload = null;
            Dictionary<DSPRTC_INDEX, uint> indices = new Dictionary<DSPRTC_INDEX, uint>();
            foreach (CALTABLE_INDEX index in _indices.Keys)
            {
                switch (index)
                {
                    case CALTABLE_INDEX.INDEX_PROC_ID:
                        break;

                    case CALTABLE_INDEX.PARAM:
                        break;

                    default:
                        if (index != CALTABLE_INDEX.TABLE_INDEX && index != CALTABLE_INDEX.USECASE)
                            indices.Add(
                                (DSPRTC_INDEX)
                                (Enum.Parse(
                                    typeof(DSPRTC_INDEX), index.ToString(), true)), _indices[index]);
                        break;
                }
            }
            indices.Add(DSPRTC_INDEX.PARAM, paramID);
            if (
                _dspRealtimTuning.GetCalData(DSPRTC_MODULE_TYPE.AV,
                                             indices,
                                             ref payload).Code != FPResult.ERROR_CODE.SUCCESS)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Takes realtime payloads keyed by mic PID, uses only the selected mic's payload, and
        /// replots with the type named by SelectedAFCoeffType. If that name does not parse,
        /// TryParse leaves type as Real, the enum's default.
        /// </summary>
        internal void UpdateRTMDataToView(Dictionary<uint, byte[]> pid_payload_dic)
        {
            byte[] payload = null;
            if (pid_payload_dic.TryGetValue(_selectedMicPID, out payload))
            {
                if (ParseData(payload))
                {
                    AFCoeffType type;
                    Enum.TryParse<AFCoeffType>(_selectedAfCoeffType, out type);
                    PlotData(type);
                }
            }
        }

        /// <summary>
        /// Expects these byte offsets: Int16 frequency count N at 0, Int16 scale at 2, and a 4-byte
        /// total-coefficient field at 4, of which only the first two bytes are read. Then come N
        /// Int32 frequencies from 8, N Int32 per-frequency counts, and the total number of Int32
        /// coefficients. For N=2 the coefficients start at 8+8+8 = 24.
        /// </summary>
        private bool ParseData(byte[] data)
        {
            try
            {
                int ipos = 0;

                Int16 num_freqs = BitConverter.ToInt16(data, ipos);
                ipos += 2;

                Int16 scale = BitConverter.ToInt16(data, ipos);
                ipos += 2;

                int total_coeffs = BitConverter.ToInt16(data, ipos);
                ipos += 4;

                List<int> freqs = new List<int>(num_freqs);

                for (int i = 0; i < num_freqs; i++)
                {
                    int freq = BitConverter.ToInt32(data, ipos);
                    freqs.Add(freq);
                    ipos += 4;
                }

                List<int> num_coeffs = new List<int>(num_freqs);
                int count = 0;
                for (int i = 0; i < num_freqs; i++)
                {
                    int num_coeff = BitConverter.ToInt32(data, ipos);
                    num_coeffs.Add(num_coeff);
                    count += num_coeff;
                    ipos += 4;
                }

                // The counts must sum to the total, e.g. 3 + 1 = 4, or the payload is refused
                // before the cache is touched.
                if (count != total_coeffs)
                {
                    MessageBox.Show("Invalid data from DSP!");
                    return false;
                }
                List<double> filt_coeffs = new List<double>(total_coeffs);
                for (int i = 0; i < total_coeffs; i++)
                {
                    int filt_coeff = BitConverter.ToInt32(data, ipos);
                    // Each raw value is scaled by 2^-scale; with scale 15, 32768 becomes 1.0.
                    filt_coeffs.Add(filt_coeff * Math.Pow(2, -1 * scale));
                    ipos += 4;
                }

                // Splits the flat list in order: with counts 3 and 1, the first frequency gets
                // coefficients 0 to 2 and the second gets coefficient 3.
                int ind = 0;
                for (int i = 0; i < num_freqs; i++)
                {
                    List<double> temp = new List<double>();
                    int j = 0;
                    while (j < num_coeffs[i])
                    {
                        temp.Add(filt_coeffs[ind]);
                        j++;
                        ind++;
                    }

                    // Keyed by the mic selected when the data is parsed, matching that mic's graph
                    // names.
                    string key = _selectedMicName + freqs[i].ToString();
                    if (_filt_coeffs_freq_map.ContainsKey(key))
                    {
                        _filt_coeffs_freq_map[key] = temp;
                    }
                    else
                    {
                        _filt_coeffs_freq_map.Add(key, temp);
                    }

                }
                
            }
            catch
            {
                // A short buffer, a negative count or an index past the coefficients throws and
                // ends here with false; entries already written for earlier frequencies stay
                // cached.
                MessageBox.Show("Error parsing data received from DSP!");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Walks every cache entry, including other mics', but draws only those whose key equals
        /// the Name of a graph in the selected mic's list. It calls ClearAllLines(0) on that graph
        /// and adds one blue line named after the key.
        /// </summary>
        private void PlotData(AFCoeffType type)
        {
            if (_filt_coeffs_freq_map == null)
            {
                return;
            }

            foreach (string key in _filt_coeffs_freq_map.Keys)
            {
                if (_graphListOfMic == null)
                {
                    continue;
                }
                SignalGraphCtlV2 graph = _graphListOfMic.FirstOrDefault(x => x.Name == key);
                if (graph != null)
                {
                    graph.ClearAllLines(0);
                    List<double> data = new List<double>();
                    
                    foreach (double temp in _filt_coeffs_freq_map[key])
                    {
                        // Each cached double is truncated to int, and its two 16-bit halves are
                        // read as the real and imaginary parts.
                        int val = (int)temp;
                        switch (type)
                        {
                            case AFCoeffType.Real:
                                {
                                    data.Add(LSB(val));
                                    break;
                                }
                            case AFCoeffType.Imaginary:
                                {
                                    data.Add(MSB(val));
                                    break;
                                }
                            case AFCoeffType.Magnitude:
                                {
                                    data.Add(Magnitude(val));
                                    break;
                                }
                        }
                    }
                    graph.AddLineGraphData(key, key,
                               data, 0, Colors.Blue, null);
                }
            }
        }

        /// <summary>
        /// Low 16 bits as an unsigned value from 0 to 65535, e.g. 0x00030004 gives 4.
        /// </summary>
        private double LSB (int n)
        {
            return n & 0x0000ffff;
        }

        /// <summary>
        /// High 16 bits as 0 to 65535. The mask is a uint literal, so the AND is done in long and a
        /// negative n brings in no sign bits; 0x00030004 gives 3.
        /// </summary>
        private double MSB (int n)
        {
            return (n & 0xffff0000) >> 16;
        }

        /// <summary>
        /// Length of the (low, high) pair; for 0x00030004 that is sqrt(4² + 3²) = 5.
        /// </summary>
        private double Magnitude (int n)
        {
            return Math.Sqrt(Math.Pow(LSB(n), 2) + Math.Pow(MSB(n), 2));
        }
    }
}
