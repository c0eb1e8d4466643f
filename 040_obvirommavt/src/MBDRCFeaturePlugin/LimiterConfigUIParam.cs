/*
 * Keeps the MBDRC limiter settings for each channel type, keyed by the channel's Id, and passes an
 * edit made in any channel on as a single OnDataModified event. Assigning ChannelTypeList rebuilds
 * the map. New channels take their defaults from the cached module definition and SamplingRate, so
 * both should be set before the list is assigned. Changing the selection raises PropertyChanged
 * for CurrentChannelData, so a bound view switches to that channel's object. Each
 * PerChannelLimiterConfig raises its own events only when a value actually changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.GenericControls.ChannelConfigDlgView;

namespace obviro.mm.avt.MBDRCFeaturePlugin
{
    /// <summary>
    /// Limiter settings of the MBDRC module, one set per channel type. A channel added to the
    /// list starts from the module's default limiter struct.
    /// </summary>
    public class LimiterConfigUIParam : INotifyPropertyChanged
    {
        private IModuleDefinition _moduleDefinition;
        private Dictionary<uint, PerChannelLimiterConfig> m_ChannelData = new Dictionary<uint, PerChannelLimiterConfig>();
        private List<ChannelConfigItem> m_ChannelTypeList;
        private ChannelConfigItem m_selectedChannelType;
        /// <summary>
        /// Read only when defaults are applied to a newly listed channel; channels already in the
        /// map are not recomputed when it changes.
        /// </summary>
        private uint _samplingRate;

        public event OnDataModifiedDelegate OnDataModified;
        public event PropertyChangedEventHandler PropertyChanged;

        internal Dictionary<uint, PerChannelLimiterConfig> ChannelData
        {
            get { return m_ChannelData; }
        }

        public uint SamplingRate
        {
            get { return _samplingRate; }
            set { _samplingRate = value; }
        }

        public List<ChannelConfigItem> ChannelTypeList
        {
            get { return m_ChannelTypeList; }
            set
            {
                m_ChannelTypeList = value;
                // The map is rebuilt on every assignment, even when the same list is assigned
                // again. A null list throws from the foreach in OnChannelInfoChanged.
                OnChannelInfoChanged(value);
            }
        }

        public ChannelConfigItem SelectedChannelType
        {
            get { return m_selectedChannelType; }
            set
            {
                m_selectedChannelType = value;
                // CurrentChannelData is derived from the selection, so the event is raised on its
                // behalf; setting the same item again still raises it.
                RaisePropertyChanged("CurrentChannelData");
            }
        }

        public PerChannelLimiterConfig CurrentChannelData
        {
            get
            {
                // Null when nothing is selected or when the selected channel was left out of the
                // map because its defaults could not be applied.
                if (m_selectedChannelType == null || !m_ChannelData.ContainsKey(m_selectedChannelType.Id))
                {
                    return null;
                }
                return m_ChannelData[m_selectedChannelType.Id];
            }
        }

        public void UpdateCachedModuleDefinition(IModuleDefinition moduleDefinition)
        {
            _moduleDefinition = moduleDefinition;
        }

        /// <summary>
        /// Keeps the data of the channels still listed, gives a new channel the default limiter
        /// values and drops the channels no longer listed.
        /// </summary>
        private void OnChannelInfoChanged(List<ChannelConfigItem> channelTypeList)
        {
            Dictionary<uint, PerChannelLimiterConfig> newChannelData = new Dictionary<uint, PerChannelLimiterConfig>();
            foreach (ChannelConfigItem channelType in channelTypeList)
            {
                // A channel that is still listed keeps its existing object and subscription, so
                // its edits survive a list change. If the same Id appears twice in the list, the
                // second Add throws ArgumentException.
                if (m_ChannelData.ContainsKey(channelType.Id))
                {
                    newChannelData.Add(channelType.Id, m_ChannelData[channelType.Id]);
                    continue;
                }
                PerChannelLimiterConfig perChannelLimiterConfig = new PerChannelLimiterConfig();
                // With no cached module definition the channel is added with every value at zero
                // or false. With a definition, the channel is added only if the defaults apply
                // successfully; otherwise it is skipped.
                if (_moduleDefinition == null || ViewModelToModelConverter.UpdateViewModelWithDefaultData(_moduleDefinition, perChannelLimiterConfig, _samplingRate))
                {
                    // Only channels that are actually added are subscribed, so each channel in the
                    // map reports its edits exactly once.
                    perChannelLimiterConfig.OnDataModified += RaiseDataModifiedEvent;
                    newChannelData.Add(channelType.Id, perChannelLimiterConfig);
                }
            }
            // Still iterates the old map, because the swap happens afterwards. Dropped channels
            // are unsubscribed so that an object someone still holds can no longer raise this
            // OnDataModified.
            foreach (uint channelType in m_ChannelData.Keys)
            {
                if (!newChannelData.ContainsKey(channelType))
                {
                    m_ChannelData[channelType].OnDataModified -= RaiseDataModifiedEvent;
                }
            }
            // The swap comes last so the loops above compare the old and new maps.
            m_ChannelData = newChannelData;
        }

        private void RaiseDataModifiedEvent()
        {
            if (OnDataModified != null)
            {
                OnDataModified();
            }
        }

        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Limiter values stored once for all channels of the config parameter.
        /// </summary>
        public class SharedLimiterConfigParams
        {
            public double LimiterDelay { get; set; }
            public bool LimiterMode { get; set; }
        }

        /// <summary>
        /// Limiter values of one channel type, in UI units.
        /// </summary>
        public class PerChannelLimiterConfig : INotifyPropertyChanged
        {
            private double _limiterDelay;
            private bool _limiterMode;
            private double _limiterThreshold;
            private double _limiterMakeupGain;
            private double _limiterGainCoeff;
            private double _limiterMaxWait;
            private double _limiterGainAttack;
            private double _limiterGainRelease;
            private double _limiterAttackCoeff;
            private double _limiterReleaseCoeff;
            private double _limiterHardThreshold;

            public event OnDataModifiedDelegate OnDataModified;
            public event PropertyChangedEventHandler PropertyChanged;

            public double LimiterDelay { get { return _limiterDelay; } set { SetValue(ref _limiterDelay, value, "LimiterDelay"); } }
            public bool LimiterMode { get { return _limiterMode; } set { SetValue(ref _limiterMode, value, "LimiterMode"); } }
            public double LimiterThreshold { get { return _limiterThreshold; } set { SetValue(ref _limiterThreshold, value, "LimiterThreshold"); } }
            public double LimiterMakeupGain { get { return _limiterMakeupGain; } set { SetValue(ref _limiterMakeupGain, value, "LimiterMakeupGain"); } }
            public double LimiterGainCoeff { get { return _limiterGainCoeff; } set { SetValue(ref _limiterGainCoeff, value, "LimiterGainCoeff"); } }
            public double LimiterMaxWait { get { return _limiterMaxWait; } set { SetValue(ref _limiterMaxWait, value, "LimiterMaxWait"); } }
            public double LimiterGainAttack { get { return _limiterGainAttack; } set { SetValue(ref _limiterGainAttack, value, "LimiterGainAttack"); } }
            public double LimiterGainRelease { get { return _limiterGainRelease; } set { SetValue(ref _limiterGainRelease, value, "LimiterGainRelease"); } }
            public double LimiterAttackCoeff { get { return _limiterAttackCoeff; } set { SetValue(ref _limiterAttackCoeff, value, "LimiterAttackCoeff"); } }
            public double LimiterReleaseCoeff { get { return _limiterReleaseCoeff; } set { SetValue(ref _limiterReleaseCoeff, value, "LimiterReleaseCoeff"); } }
            public double LimiterHardThreshold { get { return _limiterHardThreshold; } set { SetValue(ref _limiterHardThreshold, value, "LimiterHardThreshold"); } }

            /// <summary>
            /// Shared by every setter. For example, setting LimiterThreshold from 3.0 to 3.0 raises
            /// nothing, while setting it to 4.0 stores the value and then raises PropertyChanged
            /// followed by OnDataModified.
            /// </summary>
            private void SetValue<T>(ref T field, T value, string propertyName)
            {
                if (EqualityComparer<T>.Default.Equals(field, value))
                {
                    return;
                }
                // The field is stored before either event fires, so handlers read the new value.
                field = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
                if (OnDataModified != null)
                {
                    OnDataModified();
                }
            }
        }
    }
}
