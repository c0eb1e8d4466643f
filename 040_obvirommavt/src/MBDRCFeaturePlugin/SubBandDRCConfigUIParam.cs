/*
 * Keeps the editable state for a multi-band DRC setup: a map from channel id to that channel's
 * band list, and a shared map from band index to settings that every channel's bands reuse.
 * Assigning ChannelTypeList rebuilds the channel map, keeping entries for ids still present,
 * creating default-filled ones for new ids and disposing the rest. Assigning NumOfBand grows or
 * shrinks the shared map, then resizes each channel's band list to match it. Band events bubble
 * through the channel objects to this object's OnDataModified and OnDRCDataChanged. The module
 * definition and SamplingRate are read when entries are created, so set them before adding
 * channels or bands.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using System.ComponentModel;
using obviro.mm.avt.GenericControls.ChannelConfigDlgView;


namespace obviro.mm.avt.MBDRCFeaturePlugin
{
    public class SubBandDRCConfigUIParam : INotifyPropertyChanged
    {
        /// <summary>
        /// Passed to every default-data fill; it is set only through UpdateCachedModuleDefinition
        /// and stays null until then.
        /// </summary>
        private IModuleDefinition _moduleDefinition;
        
        //key channelId.
        public Dictionary<uint, PerChannelSubBandDRCConfig> ChanneNumDRCConfigDataMap
        {
            get
            {
                return m_ChanneNumDRCConfigDataMap;
            }
        }

        /// <summary>
        /// Keyed by band index; OnNumBandChange keeps the keys contiguous from 0, which
        /// UpdateNumOfBand relies on when it looks up key i for each new band.
        /// </summary>
        Dictionary<uint, SharedSubBandDRCConfig> m_BandNumSharedDRCConfigDataMap;
        /// <summary>
        /// OnChannelInfoChanged replaces this whole map instead of editing it in place.
        /// </summary>
        Dictionary<uint, PerChannelSubBandDRCConfig> m_ChanneNumDRCConfigDataMap;
        private uint _samplingRate;

        public uint SamplingRate
        {
            get { return _samplingRate; }
            // Existing channels and bands are not refilled when this changes; only entries created
            // afterwards use the new rate.
            set { _samplingRate = value; }
        }

        List<ChannelConfigItem> m_ChannelTypeList;
        public List<ChannelConfigItem> ChannelTypeList
        {
            get
            {
                return m_ChannelTypeList;
            }
            set
            {
                m_ChannelTypeList = value;
                // The field is assigned before the rebuild runs; a null list throws in the
                // rebuild's foreach.
                OnChannelInfoChanged(value);
            }
        }

        private void OnChannelInfoChanged(List<ChannelConfigItem> channelTypeList)
        {
            Dictionary<uint, PerChannelSubBandDRCConfig> newHash = new Dictionary<uint, PerChannelSubBandDRCConfig>();

            foreach (ChannelConfigItem channelType in channelTypeList)
            {
                // Reusing the existing object keeps its edited values and its event subscriptions.
                if (m_ChanneNumDRCConfigDataMap != null && m_ChanneNumDRCConfigDataMap.ContainsKey(channelType.Id))
                {
                    newHash.Add(channelType.Id, m_ChanneNumDRCConfigDataMap[channelType.Id]);
                }
                else
                {
                    
                    PerChannelSubBandDRCConfig newChan = new PerChannelSubBandDRCConfig(channelType.Id);
                    // A new channel first gets one band per shared entry and is then filled with
                    // defaults; if that fill returns false the channel is left out of the map and
                    // not subscribed, so CurrentChannelData returns null for that id.
                    newChan.UpdateNumOfBand(_moduleDefinition, _samplingRate, m_BandNumSharedDRCConfigDataMap);

                    if (ViewModelToModelConverter.UpdateViewModelWithDefaultData(_moduleDefinition, newChan, _samplingRate))
                    {
                        newHash.Add(channelType.Id, newChan);
                        newChan.OnDRCDataChanged += new MBDRCv4ModelView.NotifyDRCDataChangeDelegate(oneChannelData_OnDRCDataChanged);
                        newChan.OnDataModified += new OnDataModifiedDelegate(perChannelSubBandDRCConfig_OnDataModified);
                    }
                }
            }

            //handle dispose resource for garbage channels.
            foreach (uint channType in m_ChanneNumDRCConfigDataMap.Keys)
            {
                // Ids missing from the new list are unsubscribed and disposed; removing a freshly
                // built delegate works because delegates compare equal by target and method.
                if (!newHash.ContainsKey(channType))
                {
                    m_ChanneNumDRCConfigDataMap[channType].OnDataModified -= new OnDataModifiedDelegate(perChannelSubBandDRCConfig_OnDataModified);
                    m_ChanneNumDRCConfigDataMap[channType].OnDRCDataChanged -= new MBDRCv4ModelView.NotifyDRCDataChangeDelegate(oneChannelData_OnDRCDataChanged);

                    //Dispose for cleanning memory.
                    m_ChanneNumDRCConfigDataMap[channType].Dispose();
                }
            }
            // The swap comes after the cleanup loop, which only reads the old map; changing that
            // map while enumerating its keys would throw.
            m_ChanneNumDRCConfigDataMap = newHash;
        }

        /// <summary>
        /// Relays a change from any channel to this object's subscribers.
        /// </summary>
        private void perChannelSubBandDRCConfig_OnDataModified()
        {
            if (OnDataModified != null)
            {
                OnDataModified();
            }
        }

        private void oneChannelData_OnDRCDataChanged()
        {
            if (OnDRCDataChanged != null)
            {
                OnDRCDataChanged();
            }
        }

        private ChannelConfigItem m_selectedChannelType;
        public ChannelConfigItem SelectedChannelType
        {
            get
            {
                return m_selectedChannelType;
            }
            set
            {
                m_selectedChannelType = value;
                // Raises the change for CurrentChannelData, since that is derived from the
                // selection and has no setter to raise it.
                RaisePropertyChanged("CurrentChannelData");
            }
        }

        //return the configuration for the current channel.
        public PerChannelSubBandDRCConfig CurrentChannelData
        {
            get
            {
                // Null both when nothing is selected and when the selected id has no entry, for
                // example a channel whose default fill failed.
                if (m_selectedChannelType == null)
                {
                    return null;
                }

                if (m_ChanneNumDRCConfigDataMap.ContainsKey(m_selectedChannelType.Id))
                {
                    return m_ChanneNumDRCConfigDataMap[m_selectedChannelType.Id];
                }
                return null;
            }
        }

        uint m_band_Num;
        public uint NumOfBand
        {
            get
            {
                return m_band_Num;
            }
            set
            {
                // Runs before the field is updated so it sees the old count; going from 4 to 2
                // removes keys 3 then 2, going from 2 to 4 adds keys 2 and 3.
                OnNumBandChange(m_band_Num, value);
                m_band_Num = value;
            }
        }

        private void OnNumBandChange(uint oldBandNum, uint newBandNum)
        {
            if (oldBandNum > newBandNum)
            {
                // The post-decrement tests before decrementing, so the body sees oldBandNum-1 down
                // to newBandNum and the test ends at newBandNum even when that is 0; with old 3
                // and new 0 it removes 2, 1, 0.
                for (uint i = oldBandNum; i-- > newBandNum; )
                {
                    m_BandNumSharedDRCConfigDataMap.Remove(i);
                }
            }
            else if (oldBandNum < newBandNum)
            {
                for (uint i = oldBandNum; i < newBandNum; i++)
                {
                    // Dictionary.Add throws on an existing key, so the map must hold exactly keys
                    // 0..oldBandNum-1 here.
                    m_BandNumSharedDRCConfigDataMap.Add(i, new SharedSubBandDRCConfig(i));
                }
            }

            // Every channel is resized from the shared map's count, not from NumOfBand, which
            // still holds the old value at this point.
            foreach (KeyValuePair<uint, PerChannelSubBandDRCConfig> pair in m_ChanneNumDRCConfigDataMap)
            {
                pair.Value.UpdateNumOfBand(_moduleDefinition, _samplingRate, m_BandNumSharedDRCConfigDataMap);
            }
        }

        public event MBDRCv4ModelView.NotifyDRCDataChangeDelegate OnDRCDataChanged;
        public event OnDataModifiedDelegate OnDataModified;

        public SubBandDRCConfigUIParam()
        {
            // Both maps start empty so the first channel-list or band-count assignment has maps to
            // read.
            m_ChanneNumDRCConfigDataMap = new Dictionary<uint, PerChannelSubBandDRCConfig>();
            m_BandNumSharedDRCConfigDataMap = new Dictionary<uint, SharedSubBandDRCConfig>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        internal void UpdateCachedModuleDefinition(IModuleDefinition moduleDefinition)
        {
            _moduleDefinition = moduleDefinition;
        }

        public class PerChannelSubBandDRCConfig : INotifyPropertyChanged
        {
            ObservableCollection<PerBandDRCConfigParam> m_DRCConfigData;
            /// <summary>
            /// Assigning a new collection does not subscribe its items; only bands added by
            /// UpdateNumOfBand are wired to this channel's events.
            /// </summary>
            public ObservableCollection<PerBandDRCConfigParam> DRCConfigData
            {
                get
                {
                    return m_DRCConfigData;
                }
                set
                {
                    m_DRCConfigData = value;
                    RaisePropertyChanged("DRCConfigData");
                }
            }

            /// <summary>
            /// Holds the channel id given to the constructor, which is also this object's key in
            /// the owner's map.
            /// </summary>
            uint m_channelType;
            public uint ChannelType
            {
                get
                {
                    return m_channelType;
                }
                set
                {
                    m_channelType = value;
                }
            }

            public event OnDataModifiedDelegate OnDataModified;
            public event MBDRCv4ModelView.NotifyDRCDataChangeDelegate OnDRCDataChanged;
 
            public event PropertyChangedEventHandler PropertyChanged;
            protected virtual void RaisePropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }


            public PerChannelSubBandDRCConfig(uint channelType)
            {
                m_channelType = channelType;

                m_DRCConfigData = new ObservableCollection<PerBandDRCConfigParam>();
            }


            /// <summary>
            /// Trims or extends this channel's bands to the shared map's count, keeping existing
            /// bands; each new band at index i is built around the shared entry with key i. It
            /// returns true in every case.
            /// </summary>
            public bool UpdateNumOfBand(IModuleDefinition moduleDefinition, uint samplingRate, Dictionary<uint, SharedSubBandDRCConfig> bandNumSharedDRCConfigDataMap)
            {
                uint oldBandNum = (uint)m_DRCConfigData.Count;
                uint newBandNum = (uint)bandNumSharedDRCConfigDataMap.Count;

                if (oldBandNum > newBandNum)
                {
                    // Removes from the end so the indexes still to be visited stay valid, and
                    // unsubscribes each band before dropping it.
                    for (uint i = oldBandNum; i-- > newBandNum; )
                    {
                        m_DRCConfigData[(int)i].OnDataModified -= new OnDataModifiedDelegate(perBandDRCConfigParam_OnDataModified);
                        m_DRCConfigData[(int)i].OnDRCDataChanged -= new MBDRCv4ModelView.NotifyDRCDataChangeDelegate(PerChannelSubBandDRCConfig_OnDRCDataChanged);
                        m_DRCConfigData.RemoveAt((int)i);
                    }
                }
                else if (oldBandNum < newBandNum)
                {
                    for (uint i = oldBandNum; i < newBandNum; i++)
                    {
                        PerBandDRCConfigParam newBand = new PerBandDRCConfigParam(i, bandNumSharedDRCConfigDataMap[i]);
                        // A band whose default fill returns false is neither added nor subscribed.
                        if (ViewModelToModelConverter.UpdateViewModelWithDefaultData(moduleDefinition, newBand, samplingRate))
                        {
                            m_DRCConfigData.Add(newBand);
                            newBand.OnDRCDataChanged += new MBDRCv4ModelView.NotifyDRCDataChangeDelegate(PerChannelSubBandDRCConfig_OnDRCDataChanged);
                            newBand.OnDataModified += new OnDataModifiedDelegate(perBandDRCConfigParam_OnDataModified);
                        }
                    }
                }

                return true; ;
            }

            /// <summary>
            /// Forwards a band's modification upward to the owning SubBandDRCConfigUIParam.
            /// </summary>
            private void perBandDRCConfigParam_OnDataModified()
            {
                RaiseDataModified();
            }

            /// <summary>
            /// Forwards a band's DRC data change to this channel's subscribers.
            /// </summary>
            void PerChannelSubBandDRCConfig_OnDRCDataChanged()
            {
                if (OnDRCDataChanged != null)
                {
                    OnDRCDataChanged();
                }
            }

            private void RaiseDataModified()
            {
                if (OnDataModified != null)
                {
                    OnDataModified();
                }
            }

            //Dispose Object for Memory Clearance
            public void Dispose()
            {
                // Walks DRCConfigData, so it unsubscribes from whichever collection is assigned at
                // the time; the class does not implement IDisposable, so this runs only when
                // called directly, as OnChannelInfoChanged does.
                foreach (PerBandDRCConfigParam param in DRCConfigData)
                {
                    param.OnDRCDataChanged -= new MBDRCv4ModelView.NotifyDRCDataChangeDelegate(PerChannelSubBandDRCConfig_OnDRCDataChanged);
                    param.OnDataModified -= new OnDataModifiedDelegate(perBandDRCConfigParam_OnDataModified);
                }
                // Clearing the collection also notifies any bound view that the band list is now
                // empty.
                m_DRCConfigData.Clear();
            }

        }
    }
} 
