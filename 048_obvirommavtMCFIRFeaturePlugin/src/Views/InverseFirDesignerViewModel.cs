/*
 * Backs a channel-by-channel inverse FIR design view and edits the shared multi-channel FIR
 * configuration in _mc_fir_data. Each channel key maps to its own InverseFIRDesignerInstance in
 * m_instanceMap, and _curChannel picks which instance the delegating methods and the bound
 * properties work on. So a current channel with an entry in the map must exist before any of them
 * is used. Edits to the shared configuration set IsDataModified and send a freshly built payload
 * through OnCalibrationDataModified. UpdateData takes a payload from the other direction, and the
 * channel dialog rebuilds the channel list, the instances and the per-channel configuration
 * together.
 */
using obviro.mm.avt.Diagnostics.Logging;
using Logging = obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GenericControls;
using obviro.mm.avt.GenericControls.ChannelConfigDlgView;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using obviro.mm.avt.MC_FIR_FeaturePlugin.CalibrationView;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;

namespace obviro.mm.avt.MC_FIR_FeaturePlugin.Views
{
    class InverseFIRDesignerViewModel : INotifyPropertyChanged
    {
        
        private Channel _curChannel = null;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// One designer instance per channel key. Every property below indexes it with
        /// _curChannel.Key, so a missing key throws KeyNotFoundException.
        /// </summary>
        private Dictionary<uint, InverseFIRDesignerInstance> m_instanceMap = null;
        private uint[] _channelSequence;
        private Dictionary<uint, String> _deviceChannelMappings;
        private ObservableCollection<Channel> _channelList;
        /// <summary>
        /// Candidate tap lengths in ascending order. Only those not above a channel's
        /// fir_max_tap_length are offered.
        /// </summary>
        private List<ushort> _supportedTaps = new List<ushort> { 96, 128, 256, 512 };
        private ObservableCollection<ushort> _filterTapsList;
        private string _loadedFile;
        private MC_FIR_Data _mc_fir_data;

        /// <summary>
        /// Set true by RaiseCalibrationDataModifiedEvent and cleared by UpdateData and
        /// SetDataComplete.
        /// </summary>
        public bool IsDataModified { get; set; }

        private IDeviceProperties _deviceprop;

        /// <summary>
        /// Read-only; its Channels value is passed to the channel configuration dialog.
        /// </summary>
        public IDeviceProperties Deviceprop
        {
            get { return _deviceprop; }
            
        }

        public InverseFIRDesignerViewModel(uint[] channelSequence, Dictionary<uint, string> deviceChannelMappings, ref MC_FIR_Data mc_fir_data,IDeviceProperties devicePrpty)
        {
            _deviceprop= devicePrpty;            
            this._channelSequence = channelSequence;
            this._deviceChannelMappings = deviceChannelMappings;
            _channelList = new ObservableCollection<Channel>();
            _filterTapsList = new ObservableCollection<ushort>();
            this._mc_fir_data = mc_fir_data;
            m_instanceMap = new Dictionary<uint, InverseFIRDesignerInstance>();
            _changeChannelInfoCommand = new RelayCommand(ChangeChannelInfoAction);

            // The default of 512 admits all four candidates. Only the first channel's max tap
            // length narrows the initial list. For example, a first channel with 256 yields 96,
            // 128 and 256. An empty channelSequence leaves _curChannel null and offers all four
            // taps.
            uint maxTapAllowed = 512;
            foreach (uint key in channelSequence)
            {
                // Every key must exist in deviceChannelMappings, or the indexer throws. A
                // duplicate key adds a second Channel but shares one instance, because of the
                // ContainsKey check below.
                Channel col = new Channel(key, deviceChannelMappings[key]);
                _channelList.Add(col);
                if (_curChannel == null)
                {
                    _curChannel = col;
                    audproc_fir_max_tap_length_cfg_t firMaxTapLenCfg = null;
                    if(mc_fir_data.Max_tap_length_param_data.TryGetValue(key, out firMaxTapLenCfg))
                    {
                        maxTapAllowed = firMaxTapLenCfg.fir_max_tap_length;
                    }
                }

                if (!m_instanceMap.ContainsKey(key))
                    m_instanceMap.Add(key, new InverseFIRDesignerInstance());
            }

            foreach (ushort tap in this._supportedTaps)
            {
                
                if (tap <= maxTapAllowed)
                {
                    _filterTapsList.Add(tap);
                }
            }
        }

        private void NotifyPropertyChanged(String propertyName)
        {

            // Skips raising the event when no handler is attached, so nothing is invoked on a null
            // delegate.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

        }

        /// <summary>
        /// FilterTapsList is raised first. Its getter may clamp the stored tap length, so a view
        /// that reads in notification order then sees a SelectedFilterTap that is in the list.
        /// </summary>
        internal void RefreshUiData()
        {
            NotifyPropertyChanged("FilterTapsList");
            NotifyPropertyChanged("SelectedFilterTap");
            NotifyPropertyChanged("RegStrength");

        }

        /// <summary>
        /// Gives each listed channel's instance its persisted UI data. Missing entries are created
        /// and stored back into the persisted map, so afterwards that map has an entry for every
        /// listed channel. Each key in _channels must already have an instance in m_instanceMap.
        /// </summary>
        internal void InitializeUIData(ref MCFIR_UIPersistData uiPersistData)
        {
            InverseFIRUIData invFirUIData;

            foreach (uint key in uiPersistData._channels)
            {
                if (uiPersistData.Channel_InvFirUIData_Map.ContainsKey(key))
                {
                    invFirUIData = uiPersistData.Channel_InvFirUIData_Map[key];
                }
                else
                {
                    invFirUIData = new InverseFIRUIData();
                    uiPersistData.Channel_InvFirUIData_Map.Add(key, invFirUIData);

                }
                m_instanceMap[key].InitializeUIData(ref invFirUIData);
            }
        }

        /// <summary>
        /// Loads the file into the current channel's instance. LoadedFile changes only when loading
        /// succeeds, so a failed load keeps the previous name.
        /// </summary>
        internal bool LoadRecordedFile(string fileName, out uint samplingRate)
        {
            bool result=m_instanceMap[_curChannel.Key].LoadRecordedFile(fileName, out samplingRate);
            if(result)
            {
                LoadedFile = fileName;
            }
            return result;
        }

        internal CSimResult SetInvFIRConfigData()
        {
            return m_instanceMap[_curChannel.Key].SetInvFIRConfigData();

        }

        internal CSimResult GetOrigTimeDomainCoeffs(out double[] IRCoeffs)
        {
            return m_instanceMap[_curChannel.Key].GetOrigTimeDomainCoeffs(out IRCoeffs);
        }
        internal CSimResult GetCompTimeDomainCoeffs(out double[] compIRCoeffs)
        {
            return m_instanceMap[_curChannel.Key].GetCompTimeDomainCoeffs(out compIRCoeffs);
        }
        internal CSimResult GetOrigFreqDomainResp(out double[] magResp, out double[] phaseResp, out double[] freqVector)
        {
            return m_instanceMap[_curChannel.Key].GetOrigFreqDomainResp(out magResp, out phaseResp, out freqVector);
        }
        internal CSimResult GetCompPhaseRespCoeffs(out double[] compMagResp, out double[] compPhaseResp, out double[] freqVector)
        {
            return m_instanceMap[_curChannel.Key].GetCompPhaseRespCoeffs(out compMagResp, out compPhaseResp, out freqVector);
        }

        internal CSimResult GetInvFIRTimeDomainCoeffs(out double[] invTimeCoeffs)
        {
            return m_instanceMap[_curChannel.Key].GetInvFIRTimeDomainCoeffs(out invTimeCoeffs);
        }
        internal CSimResult GetInvFIRFreqDomainResp(out double[] magResp, out double[] phaseResp, out double[] freqVector)
        {
            return m_instanceMap[_curChannel.Key].GetInvFIRFreqDomainResp(out magResp, out phaseResp, out freqVector);
        }
        /// <summary>
        /// Converts the current channel's design to integer DSP coefficients, using that channel's
        /// coef_width and coef_Q_Factor and SelectedFilterTap as the count. If the channel has no
        /// filter config, the freshly constructed result is returned unchanged and firCoeffs stays
        /// null.
        /// </summary>
        internal CSimResult GetDspCoeffs(out int[] firCoeffs)
        {
            CSimResult result = new CSimResult();
            firCoeffs = null;
            if(_mc_fir_data.Filter_config_param_data.ContainsKey(_curChannel.Key))
            {
                audproc_fir_filter_cfg_t firFilterConfigData = _mc_fir_data.Filter_config_param_data[_curChannel.Key];
                uint coef_width = firFilterConfigData.coef_width;
                UInt16 coef_Q_Factor = firFilterConfigData.coef_Q_Factor;
                // Read through SelectedFilterTap, so this is the current channel's stored tap
                // length, not necessarily a value in FilterTapsList.
                UInt16 noOfCoeffs =this.SelectedFilterTap;
                if (coef_width == 32)
                {
                    result = m_instanceMap[_curChannel.Key].GetDspCoeffs_32(coef_width, coef_Q_Factor, noOfCoeffs, out firCoeffs);
                }
                else if (coef_width == 16)
                {
                    // For 16-bit widths, each short is widened into the shared int[] output with
                    // its sign kept, for example -5 becomes -5. On a failed call firCoeffs stays
                    // null.
                    Int16[] firCoeffs16;
                    result = m_instanceMap[_curChannel.Key].GetDspCoeffs_16(coef_width, coef_Q_Factor, noOfCoeffs, out firCoeffs16);
                    if (result.Code == CSimResult.ERROR_CODE.SUCCESS)
                    {
                        firCoeffs = new int[firCoeffs16.Length];
                        int count = 0;
                        foreach (short coeff in firCoeffs16)
                        {
                            firCoeffs[count] = coeff;
                            count++;
                        }
                    }
                }
                else
                {
                    // Widths other than 16 and 32 are logged and reported as FAILURE, and
                    // firCoeffs stays null.
                    Logging.Logger.Instance.Log(LogMsgTypes.Error, "invFirDesigner", "Invalid coeff width: "+coef_width);
                    result.SetResult(CSimResult.RESULT_TYPE.ERROR, CSimResult.ERROR_CODE.FAILURE, "Invalid coeff width: " + coef_width);
                }
                return result;
            }
            return result;
        }

        internal void UpdateData(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            MC_FIR_Data payloadData;
            // The payload is parsed into a new MC_FIR_Data, which is then passed to
            // _mc_fir_data.CopyTo.
            Utility.ParsePayload(interfaceIdToPayloadMap, out payloadData);
            _mc_fir_data.CopyTo(payloadData);

            // If the current channel is missing from the payload, the channel list and every
            // per-channel instance are rebuilt from the payload's keys, and earlier UI settings
            // are dropped. A payload without channel entries changes no channel, as the channel
            // dialog does with none selected. Every key must exist in _deviceChannelMappings.
            if (payloadData.Filter_config_param_data.Count > 0 && !payloadData.Filter_config_param_data.ContainsKey(_curChannel.Key))
            {
                _channelList.Clear();
                m_instanceMap.Clear();
                Channel theFirstChannel = null;
                foreach (uint key in payloadData.Filter_config_param_data.Keys)
                {
                    Channel col = new Channel(key, _deviceChannelMappings[key]);
                    _channelList.Add(col);
                    if (theFirstChannel == null)
                        theFirstChannel = col;
                    if (!m_instanceMap.ContainsKey(key))
                        m_instanceMap.Add(key, new InverseFIRDesignerInstance());
                }
                SelectedChannel = theFirstChannel;
            }

            // Raised even when no channel changed, because the shared data may have new values for
            // the current channel.
            NotifyPropertyChanged("IsEnable");
            NotifyPropertyChanged("FilterTapsList");
            NotifyPropertyChanged("SelectedFilterTap");
            NotifyPropertyChanged("RegStrength");
            IsDataModified = false;

        }

        /// <summary>
        /// The getter only ever returns true or false. A null written by a three-state control is
        /// ignored, so the stored flag and the modified state stay as they were.
        /// </summary>
        public bool? IsEnable 
        { 
            get 
            {
                return _mc_fir_data.IsEnabled;
            }
            set
            {
                if (!value.HasValue)
                    return;
                _mc_fir_data.IsEnabled = (bool)value;
                RaiseCalibrationDataModifiedEvent();    
            }
        }


         /// <summary>
         /// Stores coefficients for an explicit channel key, not necessarily the current one, and
         /// then reports the change with a full payload.
         /// </summary>
         internal void SetInvFirData(uint key, int[] firCoeffs)
        {
            _mc_fir_data.SetInvFirData(key, firCoeffs);
            RaiseCalibrationDataModifiedEvent();
        }

        /// <summary>
        /// Lets the caller mark the current data as no longer modified, for example once it has
        /// been handled, without sending a payload.
        /// </summary>
        internal void SetDataComplete()
        {
            IsDataModified = false;
        }

        #region ChannelConfigurationDlg start

        private ICommand _changeChannelInfoCommand;
        public ICommand ChangeChannelInfoCommand
        {
            get
            {
                return _changeChannelInfoCommand;
            }
        }


        private void ChangeChannelInfoAction(object obj)
        {
            // The dialog is offered the current sequence as the possible channels.
            List<uint> possibleDeviceChannels = new List<uint>();
            for (int i = 0; i < _channelSequence.Length; i++)
            {
                possibleDeviceChannels.Add(_channelSequence[i]);
            }

            List<uint> selectedChannels = new List<uint>();

            ChannelConfigDlg channelConfigDlg = new ChannelConfigDlg(_deviceChannelMappings, possibleDeviceChannels, Deviceprop.Channels);
            // Confirming the dialog with no channel selected changes nothing.
            if (channelConfigDlg.ShowDialog() == true && channelConfigDlg.ChannelTypesList.Count > 0)
            {
                // Stays true while the lists and maps are rebuilt and is cleared only at the end
                // of this branch. Observers can read it through the public getter.
                RefreshViewModelInProgress = true;
                _channelList.Clear();
                foreach (ChannelConfigItem item in channelConfigDlg.ChannelTypesList)
                {
                    selectedChannels.Add(item.Id);
                    Channel col = new Channel(item.Id, _deviceChannelMappings[item.Id]);
                    _channelList.Add(col);
                    // After the loop the current channel is the last one in dialog order.
                    _curChannel = col;
                }
                SelectedChannel = _curChannel;

                //find out the channels which are newly-added and which are deleted
                List<uint> newlyAdded;
                List<uint> deleted;
                GetDifferences(_channelSequence, selectedChannels.ToArray(), out newlyAdded, out deleted);

                // Channels kept from the old sequence keep their instance and UI data. Only new
                // keys get a fresh instance.
                foreach (uint key in newlyAdded)
                {
                    m_instanceMap.Add(key, new InverseFIRDesignerInstance());
                }

                foreach (uint key in deleted)
                {
                    m_instanceMap.Remove(key);
                }

                //channel sequence changed so FIR settings need to be changed
                Dictionary<uint, audproc_fir_max_tap_length_cfg_t> maxTapLengthData = new Dictionary<uint, audproc_fir_max_tap_length_cfg_t>();
                Dictionary<uint, audproc_fir_filter_cfg_t> filterConfigData = new Dictionary<uint, audproc_fir_filter_cfg_t>();
                int lastIndex = 0;
                // Selected channel i takes the configuration of the old channel at position i, or
                // the old last channel once i passes the old length. For example, old [1, 2] and
                // new [3, 4, 5] give 3 the configuration of 1, and give 4 and 5 that of 2. Every
                // old channel must have entries in both configuration dictionaries.
                for (int i = 0; i < selectedChannels.Count; i++)
                {
                    if (i >= _channelSequence.Length)
                    {
                        lastIndex = _channelSequence.Length - 1;
                    }
                    else
                    {
                        lastIndex = i;
                    }
                    maxTapLengthData.Add(selectedChannels[i], _mc_fir_data.Max_tap_length_param_data[_channelSequence[lastIndex]]);
                    filterConfigData.Add(selectedChannels[i], _mc_fir_data.Filter_config_param_data[_channelSequence[lastIndex]]);
                }
                // Both dictionaries are cleared and refilled in the selected order, so they hold
                // exactly the selected keys.
                _mc_fir_data.Filter_config_param_data.Clear();
                _mc_fir_data.Max_tap_length_param_data.Clear();
                foreach(uint key in maxTapLengthData.Keys)
                {
                    _mc_fir_data.Filter_config_param_data.Add(key, filterConfigData[key]);
                    _mc_fir_data.Max_tap_length_param_data.Add(key, maxTapLengthData[key]);
                }
                //set the channel sequence
                _channelSequence = selectedChannels.ToArray();
                //notify the ui
                RefreshUiData();
                RefreshViewModelInProgress = false;
            }
        }

        /// <summary>
        /// Get the difference of old and new channels.
        /// </summary>
        /// <param name="oldchannelSequence"></param>
        /// <param name="newChannelSequence"></param>
        /// <param name="toBeAdded">output-containing the added channels</param>
        /// <param name="toBeDeleted">output-containing the deleted channels</param>
        private void GetDifferences(uint[] oldchannelSequence, uint[] newChannelSequence, out List<uint> toBeAdded, out List<uint> toBeDeleted)
        {
            toBeAdded = new List<uint>();
            toBeDeleted = new List<uint>();

            List<uint> oldChannelList = new List<uint>(oldchannelSequence);
            List<uint> newChannelList = new List<uint>(newChannelSequence);

            foreach (uint channel in newChannelList)
            {
                if (!oldChannelList.Contains(channel))
                    toBeAdded.Add(channel);
            }

            foreach (uint channel in oldChannelList)
            {
                if (!newChannelList.Contains(channel))
                    toBeDeleted.Add(channel);
            }
        }

        #endregion ChannelConfigurationDlg end

        /// <summary>
        /// Builds the outgoing payload from the current data without raising
        /// OnCalibrationDataModified or touching IsDataModified.
        /// </summary>
        public Dictionary<uint, byte[]> ParseAndGetPayload()
        {
            Dictionary<uint, byte[]> payload = null;
            Utility.GetOptimizedPayload(_mc_fir_data,out payload);
            return payload;
        }

     
        /// <summary>
        /// IsDataModified is set even with no subscribers. The payload is built only when a handler
        /// is attached.
        /// </summary>
        private void RaiseCalibrationDataModifiedEvent()
        {
            IsDataModified = true;
            if (OnCalibrationDataModified != null)
            {
                Dictionary<uint, byte[]> payload = null;
                Utility.GetOptimizedPayload(_mc_fir_data, out payload);
                OnCalibrationDataModified(payload);
            }
        }

        public ObservableCollection<Channel> ChannelList 
        {
            get
            {
                return _channelList;
            }
        }

        /// <summary>
        /// False when there is no current channel; otherwise the current instance's own flag.
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                if (_curChannel!=null && m_instanceMap[_curChannel.Key].IsInitialized)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// Only switches which instance the other properties use. It does not refresh
        /// FilterTapsList or the per-channel values, so callers raise those separately, as
        /// RefreshUiData does.
        /// </summary>
        public Channel SelectedChannel
        {
            get
            {
                return _curChannel;
            }
            set
            {
                _curChannel = value;
                NotifyPropertyChanged("SelectedChannel");
            }
        }
        public bool RefreshViewModelInProgress { get; private set; }



        /// <summary>
        /// The getter rebuilds the shared collection from the current channel's max tap length and
        /// has a side effect. A stored tap length not in the list is replaced by the largest
        /// allowed tap. For example, a maximum of 200 gives 96 and 128, and a stored 256 becomes
        /// 128. A maximum below 96 leaves the list empty, and the last-element lookup then throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public ObservableCollection<ushort> FilterTapsList 
        { 
            get 
            {
                // As in the constructor, 512 applies when the channel has no max tap entry.
                uint maxTapAllowed = 512;
                audproc_fir_max_tap_length_cfg_t firMaxTapLenCfg = null;
                if (_mc_fir_data.Max_tap_length_param_data.TryGetValue(_curChannel.Key, out firMaxTapLenCfg))
                {
                    maxTapAllowed = firMaxTapLenCfg.fir_max_tap_length;
                }
                _filterTapsList.Clear();
                foreach(ushort tap in this._supportedTaps)
                {
                    if(tap<=maxTapAllowed)
                    {
                        _filterTapsList.Add(tap);
                    }
                }

                if(!_filterTapsList.Contains(m_instanceMap[_curChannel.Key].UIData.InvFirLen))
                {
                    m_instanceMap[_curChannel.Key].UIData.InvFirLen = _filterTapsList[_filterTapsList.Count - 1];
                }
                return _filterTapsList; 
            } 
        }


        /// <summary>
        /// Reads and writes only the current channel's UI data. The setter neither notifies nor
        /// marks the data as modified, and the same holds for the properties below.
        /// </summary>
        public UInt16 SelectedFilterTap
        {
            get
            {
                return m_instanceMap[_curChannel.Key].UIData.InvFirLen;
            }
            set
            {
                m_instanceMap[_curChannel.Key].UIData.InvFirLen = value;
            }
        }

        /// <summary>
        /// Per-channel UI value with no range check here. Whatever is set is stored for the current
        /// channel only.
        /// </summary>
        public Double RegStrength
        {
            get
            {
                return m_instanceMap[_curChannel.Key].UIData.Regularization_Strength;
            }
            set
            {
                m_instanceMap[_curChannel.Key].UIData.Regularization_Strength = value;
            }
        }
        #region MC FIR
        /// <summary>
        /// The values in this region are kept per channel in the instance's UIData and are lost for
        /// a channel when its instance is replaced.
        /// </summary>
        public double Start
        {
            get
            {
                return m_instanceMap[_curChannel.Key].UIData.Start;
            }
            set
            {
                m_instanceMap[_curChannel.Key].UIData.Start = value;
            }
        }
        public double Stop
        {
            get
            {
                return m_instanceMap[_curChannel.Key].UIData.Stop;
            }
            set
            {
                m_instanceMap[_curChannel.Key].UIData.Stop = value;
            }
        }

        public double Max_Gain
        {
            get
            {
                return m_instanceMap[_curChannel.Key].UIData.Max_Gain;
            }
            set
            {
                m_instanceMap[_curChannel.Key].UIData.Max_Gain = value;
            }
        }

        public double Offset
        {
            get
            {
                return m_instanceMap[_curChannel.Key].UIData.Offset;
            }
            set
            {
                m_instanceMap[_curChannel.Key].UIData.Offset = value;
            }
        }

        public double Min_Gain
        {
            get
            {
                return m_instanceMap[_curChannel.Key].UIData.Min_Gain;
            }
            set
            {
                m_instanceMap[_curChannel.Key].UIData.Min_Gain = value;
            }
        }

        #endregion
        /// <summary>
        /// Set by LoadRecordedFile on success. Changing it raises no notification.
        /// </summary>
        public string LoadedFile
        {
            get
            {
                return _loadedFile;
            }
            set
            {
                _loadedFile = value;

            }
        }

        /// <summary>
        /// Receives the full payload rebuilt from _mc_fir_data after each edit made through
        /// IsEnable or SetInvFirData.
        /// </summary>
        public event Action<Dictionary<UInt32, byte[]>> OnCalibrationDataModified;
    }
}
