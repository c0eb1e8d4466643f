/*
 * Keeps crossover-frequency settings for each audio channel type, keyed by channel id, and exposes
 * the selected channel's set for binding. Assigning ChannelTypeList rebuilds the per-channel map.
 * Existing entries are kept, new ones are filled from the cached module definition plus evenly
 * spaced defaults, and dropped ones are unhooked and emptied. Changes to SamplingRate and
 * NumOfBands rewrite the stored crossover values of every channel in place. Any single crossover
 * edit bubbles up through its per-channel object to this class's OnDataModified event. Because new
 * entries read the module definition, band count and sampling rate when created, those should be
 * set before ChannelTypeList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.GenericControls.ChannelConfigDlgView;

namespace obviro.mm.avt.MBDRCFeaturePlugin
{
    public class XOverFrequenciesUIParam : INotifyPropertyChanged
    {
        private IModuleDefinition _moduleDefinition = null;
        /// <summary>
        /// Maps channel id to that channel's crossover set. It is null until the first
        /// ChannelTypeList assignment and is then replaced as a whole on each one.
        /// </summary>
        private Dictionary<uint, PerChannelFilterXOverFrequencies> m_ChannelData;
        private List<ChannelConfigItem> m_ChannelTypeList;
        private ChannelConfigItem m_selectedChannelType;
        private uint _samplingRate;
        /// <summary>
        /// A set with N bands uses only the first N-1 crossover entries, and entries past those are
        /// kept at zero.
        /// </summary>
        private uint _numOfBands;

        internal Dictionary<uint, PerChannelFilterXOverFrequencies> ChannelData
        {
            get { return m_ChannelData; }
        }

        public List<ChannelConfigItem> ChannelTypeList
        {
            get
            {
                return m_ChannelTypeList;
            }
            set
            {
                m_ChannelTypeList = value;

                // The map is rebuilt on every assignment, even with the same list, and no
                // PropertyChanged is raised here.
                OnChannelInfoChanged(value);
            }

        }

        private void OnChannelInfoChanged(List<ChannelConfigItem> value)
        {
            Dictionary<uint, PerChannelFilterXOverFrequencies> newChannelData = new Dictionary<uint,PerChannelFilterXOverFrequencies>();
            foreach (ChannelConfigItem channelType in value)
            {
                // A reused entry keeps the handler it already has, so it is not subscribed a
                // second time.
                if (m_ChannelData != null && m_ChannelData.ContainsKey(channelType.Id))
                {
                    newChannelData.Add(channelType.Id, m_ChannelData[channelType.Id]);
                }
                else
                {
                    PerChannelFilterXOverFrequencies perChannelFilterXOverFrequencies = new PerChannelFilterXOverFrequencies(channelType.Id);
                    // The default spacing then overwrites every crossover value.
                    // UpdateDefaultXOverFrequencies returns true, so only a failing converter call
                    // leaves a channel without an entry, and CurrentChannelData then returns null
                    // for it.
                    if (ViewModelToModelConverter.UpdateViewModelWithDefaultData(_moduleDefinition, perChannelFilterXOverFrequencies) && UpdateDefaultXOverFrequencies(_numOfBands, _samplingRate, perChannelFilterXOverFrequencies))
                    {
                        newChannelData.Add(channelType.Id, perChannelFilterXOverFrequencies);
                        // Subscribing after the defaults are written keeps their setup from
                        // raising this class's OnDataModified.
                        perChannelFilterXOverFrequencies.OnDataModified += new OnDataModifiedDelegate(perChannelFilterXOverFrequencies_OnDataModified);
                    }
                }
            }
            if (m_ChannelData != null)
            {
                foreach (uint channelType in m_ChannelData.Keys)
                {
                    if (!newChannelData.ContainsKey(channelType))
                    {
                        //Remove un-used handlers
                        m_ChannelData[channelType].OnDataModified -= new OnDataModifiedDelegate(perChannelFilterXOverFrequencies_OnDataModified);
                        //Generate dispose call to remove PerChannelFilterXOverFrequencies
                        m_ChannelData[channelType].Dispose();
                    }
                }
            }
            //Update chennekData to newChennelData
            m_ChannelData = newChannelData;
        }

        void perChannelFilterXOverFrequencies_OnDataModified()
        {
            RaiseDataModifiedEvent();
        }

        public ChannelConfigItem SelectedChannelType
        {
            get
            {
                return m_selectedChannelType;
            }
            set
            {
                m_selectedChannelType = value;
                // Only bindings to CurrentChannelData are told to refresh, since that value
                // depends on the selection.
                RaisePropertyChanged("CurrentChannelData");
            }
        }

        public PerChannelFilterXOverFrequencies CurrentChannelData
        {
            get
            {
                if (m_selectedChannelType == null)
                {
                    return null;
                }
                // An id with no entry, for example one whose defaults failed, yields null.
                if (m_ChannelData.ContainsKey(m_selectedChannelType.Id))
                    return m_ChannelData[m_selectedChannelType.Id];
                else
                    return null;
            }
        }

        public uint SamplingRate
        {
            get { return _samplingRate; }
            set { OnSamplingRateChanged(value); }
        }

        /// <summary>
        /// Only a decrease changes stored values, by clamping active crossovers to the new Nyquist
        /// limit. For example, going from 48000 to 16000 gives a limit of 8000: a crossover at
        /// 12000 becomes 8000 and one at 6000 stays.
        /// </summary>
        private void OnSamplingRateChanged(uint samplingRate)
        {
            uint oldsamplingrate = _samplingRate;

            uint newsamplingrate = samplingRate;

            this._samplingRate = samplingRate;

            if (oldsamplingrate > newsamplingrate)
            {
                for (int bandIndex = 0; bandIndex < (int)_numOfBands - 1; bandIndex++)
                {
                    foreach (PerChannelFilterXOverFrequencies perChannelFilterXOverFrequencies in this.m_ChannelData.Values)
                    {
                        if(perChannelFilterXOverFrequencies.XOverFrequencies[bandIndex].XOverFreq > newsamplingrate/2)
                            perChannelFilterXOverFrequencies.XOverFrequencies[bandIndex].XOverFreq = newsamplingrate/2;
                    }
                }
            }
            
        }


        public uint NumOfBands
        {
            get { return _numOfBands; }
            set
            {
                OnNumBandsChanged(value);
            }
        }

        /// <summary>
        /// The new count is stored before the channels are adjusted, so it holds even when no map
        /// exists yet.
        /// </summary>
        private void OnNumBandsChanged(uint value)
        {
            uint oldNumBands = this._numOfBands;

            uint newNumBands = value;

            this._numOfBands = value;

            if (this.ChannelData == null)
                return;

            foreach (PerChannelFilterXOverFrequencies perChannelFilterXOverFrequencies in this.ChannelData.Values)
            {
                if (oldNumBands < newNumBands)
                {
                    // This leaves the whole method, but newNumBands is the same for every channel,
                    // so no channel is handled differently.
                    if (newNumBands < 2)
                        return;

                    // XOverFreqUI Index+1 is the number of XOverFreq bands. So the index of last band is XOverFreqUI Index + 1 - 1, which equals the XOverFreqUI Index.
                    // So XOverFreqUI[XOverFreqUI.Index-1], is the last XOverFreqUI.
                    uint maxPreviousxOverFreq = 0;
                    // The old highest active crossover serves as a floor, so new crossovers never
                    // drop below it.
                    if (oldNumBands >= 2)
                    {
                        maxPreviousxOverFreq = perChannelFilterXOverFrequencies.XOverFrequencies[(int)oldNumBands - 2].XOverFreq;
                    }
                    
                    // For 2 to 4 bands at 48000 Hz, the step is 24000/3. Index 0 is kept, index 1
                    // becomes max(16000, old[0]) and index 2 becomes max(24000, old[0]). When the
                    // old count is 0 or 1, the threshold is -1 or 0, so every active entry is
                    // recomputed.
                    for (int bandIndex = 0; bandIndex < newNumBands - 1; bandIndex++)
                    {
                        // we only need to add new XO frequencies. array size is bandIndex+1 and index is from 0.
                        if( bandIndex >= (int)oldNumBands - 1)
                            perChannelFilterXOverFrequencies.XOverFrequencies[bandIndex].XOverFreq = Math.Max(Convert.ToUInt32(((bandIndex + 1) * (_samplingRate / 2)) / (newNumBands - 1)), maxPreviousxOverFreq);
                    }
                }
                else if (oldNumBands > newNumBands)
                {
                    // With 0 or 1 bands no crossover is in use, so all nine entries are zeroed.
                    if (newNumBands == 0 || newNumBands == 1)
                    {
                        foreach (PerChannelFilterXOverFrequencies.XOverFreqUI xOverFreqUI in perChannelFilterXOverFrequencies.XOverFrequencies)
                        {
                            xOverFreqUI.XOverFreq = 0;
                        }
                    }
                    else
                    {
                        // Entries falling out of use are zeroed, from the old last active index
                        // down to the new count minus one. For 5 to 3 bands, indices 3 and 2 are
                        // zeroed while 0 and 1 stay.
                        for (int bandIndex = ((int)oldNumBands - 2); bandIndex > ((int)newNumBands - 2); bandIndex--)
                        {
                            perChannelFilterXOverFrequencies.XOverFrequencies[bandIndex].XOverFreq = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This is the definition OnChannelInfoChanged passes to the converter for new channels;
        /// existing entries are not touched.
        /// </summary>
        internal void UpdateCachedModuleDefinition(obviro.mm.avt.UtilityLib.ModuleDefinitionNS.IModuleDefinition moduleDefinition)
        {
            this._moduleDefinition = moduleDefinition;
        }

        /// <summary>
        /// Holds nine crossover entries for one channel id and re-raises each entry's change as its
        /// own OnDataModified.
        /// </summary>
        public class PerChannelFilterXOverFrequencies : INotifyPropertyChanged
        {
            private const uint DEFAULT_FREQ = 600;

            private uint m_channelType;

            private ObservableCollection<XOverFreqUI> m_XOverFrequencies;

            public uint ChannelType
            {
                get { return m_channelType; }
            }

            internal ObservableCollection<XOverFreqUI> XOverFrequencies
            {
                get { return m_XOverFrequencies; }
                set { m_XOverFrequencies = value; }
            }

            public PerChannelFilterXOverFrequencies(uint channelType)
            {
                m_XOverFrequencies = new ObservableCollection<XOverFreqUI>();
                m_channelType = channelType;
                // Entries have Index 1 to 9 at positions 0 to 8, so at most ten bands can be
                // represented. Each entry starts at 600 and visible.
                for (uint i = 1; i < 10; i++)
                {
                    XOverFreqUI xOverFreqUI = new XOverFreqUI(i, DEFAULT_FREQ, true);
                    xOverFreqUI.OnDataModified += new OnDataModifiedDelegate(XOverFreqUI_OnDataModified);
                    m_XOverFrequencies.Add(xOverFreqUI);
                }
            }

            internal class XOverFreqUI : INotifyPropertyChanged
            {
                private uint _index;
                private uint _XOverFreq;
                private bool _isVisible;

                public uint Index
                {
                    get { return _index; }
                }

                public uint XOverFreq
                {
                    get
                    {
                        return _XOverFreq;
                    }
                    // Both events fire on every assignment, even with an unchanged value, so bulk
                    // rewrites in the outer class raise one data-modified notification per entry
                    // written.
                    set
                    {
                        _XOverFreq = value;
                        RaisePropertyChanged("XOverFreq");
                        RaiseDataModifiedEvent();
                    }
                }

                public bool IsVisible
                {
                    get { return _isVisible; }
                    private set
                    {
                        _isVisible = value;
                        RaisePropertyChanged("IsVisible");
                    }
                }

                public event PropertyChangedEventHandler PropertyChanged;

                protected virtual void RaisePropertyChanged(String propertyName)
                {
                    if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); }
                }

                public XOverFreqUI(uint index, uint xOverFreq, bool isVisible)
                {
                    this._index = index;
                    this._XOverFreq = xOverFreq;
                    this._isVisible = isVisible;
                }

                public event OnDataModifiedDelegate OnDataModified;
                private void RaiseDataModifiedEvent()
                {
                    if (OnDataModified != null)
                    {
                        OnDataModified();
                    }
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            protected virtual void RaisePropertyChanged(String propertyName)
            {
                if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); }
            }

            public event OnDataModifiedDelegate OnDataModified;
            private void RaiseDataModifiedEvent()
            {
                if (OnDataModified != null)
                {
                    OnDataModified();
                }
            }

            private void XOverFreqUI_OnDataModified()
            {
                RaiseDataModifiedEvent();
            }

            /// <summary>
            /// The outer class removes its own handler before calling this. Afterwards the
            /// collection is empty, so indexing XOverFrequencies would fail and the object should
            /// not be reused.
            /// </summary>
            public void Dispose()
            {
                // Removing handles from handlers
                foreach (XOverFreqUI xOverFreqUI in m_XOverFrequencies)
                {
                    xOverFreqUI.OnDataModified -= new OnDataModifiedDelegate(XOverFreqUI_OnDataModified);
                }
                //Removing XOverFreqUI
                m_XOverFrequencies.Clear();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(String propertyName)
        {
            if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); }
        }

        /// <summary>
        /// Raised when any crossover value of a channel in the map changes, counting only changes
        /// after that channel's defaults were written.
        /// </summary>
        public event OnDataModifiedDelegate OnDataModified;
        private void RaiseDataModifiedEvent()
        {
            if (OnDataModified != null)
            {
                OnDataModified();
            }
        }


        /// <summary>
        /// Band crossovers are spaced evenly up to half the sample rate. For 4 bands at 48000 Hz,
        /// the step is 24000/3 = 8000, giving 8000, 16000 and 24000 at positions 0 to 2. Integer
        /// division halves the rate first, so an odd rate loses its remainder.
        /// </summary>
        private static bool UpdateDefaultXOverFrequencies(uint numOfBands, uint sampleRate, PerChannelFilterXOverFrequencies perChannelFilterXOverFrequencies)
        {
            if (numOfBands == 0 || numOfBands == 1)
            {
                foreach (PerChannelFilterXOverFrequencies.XOverFreqUI xOverFreqUI in perChannelFilterXOverFrequencies.XOverFrequencies)
                {
                    xOverFreqUI.XOverFreq = 0;
                }
            }
            else
            {
                for (int bandIndex = 0; bandIndex < numOfBands - 1; bandIndex++)
                {
                    perChannelFilterXOverFrequencies.XOverFrequencies[bandIndex].XOverFreq = Convert.ToUInt32(((bandIndex + 1) * (sampleRate / 2)) / (numOfBands - 1));
                }
                // The remaining trailing entries, up to the last position 8, are zeroed so that no
                // stale value survives a smaller band count.
                for (int bandIndex = (int)numOfBands - 1; bandIndex < 9; bandIndex++)
                {
                    perChannelFilterXOverFrequencies.XOverFrequencies[bandIndex].XOverFreq = 0;
                }
            }
            // There is no failure path, so the caller's success check depends only on the
            // converter.
            return true;
        }
    }
}
