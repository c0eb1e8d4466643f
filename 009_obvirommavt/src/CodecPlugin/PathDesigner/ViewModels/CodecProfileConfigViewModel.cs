/*
 * Holds the editable state of one codec profile for a WPF view. Selecting a profile or running the
 * Get command fetches its payload bytes through the supplied delegate, and the codec meta info
 * parses them into an id, a channel, a direction and three value arrays, which are exposed as
 * bindable properties and per-element lists. The Set command reads the selected values back out of
 * those lists, rebuilds the payload from the current one and the edited fields, and passes the
 * profile to the update callback. The only state the commands share is the current profile, so Set
 * does nothing until a profile with a non-null payload has been loaded.
 */
using static obviro.mm.avt.UtilityLib.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;

namespace obviro.mm.avt.CodecPlugin.PathDesigner.ViewModels
{
    /// <summary>
    /// The properties below are plain CLR properties, not dependency properties, so bindings learn
    /// of changes only through the PropertyChanged event raised by each setter.
    /// </summary>
    public class CodecProfileConfigViewModel : DependencyObject, INotifyPropertyChanged, ICodecProfileModifier
    {
        /// <summary>
        /// Null until SelectedCodecProfileChanged is called; while it is null, GetData and SetData
        /// both do nothing.
        /// </summary>
        private CodecProfile m_currentCodecProfile;
        private CodecMetaInfo m_codecMetaInfo;
        /// <summary>
        /// Receives the profile after SetData has written a new payload into it.
        /// </summary>
        private CodecProfileUpdated OnCodecProfileUpdated;
        /// <summary>
        /// Returns fresh payload bytes for a profile, and GetData stores them on the profile; a
        /// null result marks the profile as having no data.
        /// </summary>
        private Func<CodecProfile, byte[]> OnGetCodecProfileData;
        private UInt32 m_Id;
        private ChannelInfo m_channelInfo;
        private DirectionInfo m_directionInfo;
        private System.Windows.Input.ICommand m_GetCommand;
        private System.Windows.Input.ICommand m_SetCommand;
        private System.Windows.Input.ICommand m_BatchCopyCommand;

        /// <summary>
        /// Each list holds one entry per element of the array that ParsePayLoad returned, and
        /// SetData turns it back into an array of the same length and order.
        /// </summary>
        private List<ConfigElementViewModel> m_sourceViewModelsList;
        private List<ConfigElementViewModel> m_sinkViewModelsList;
        private List<ConfigElementViewModel> m_connectionViewModelsList;

        public UInt32 Id
        {
            get { return m_Id; }
            // Every setter raises the notification even when the value is unchanged.
            set { this.m_Id = value; this.RaisePropertyChanged("Id"); }
        }
        public ChannelInfo SelectedChannelInfo
        {
            get { return m_channelInfo; }
            set { m_channelInfo = value; this.RaisePropertyChanged("SelectedChannelInfo"); }
        }
        public DirectionInfo SelectedDirectionInfo
        {
            get { return m_directionInfo; }
            set { m_directionInfo = value; this.RaisePropertyChanged("SelectedDirectionInfo"); }
        }

        public System.Windows.Input.ICommand GetCommand
        {
            get { return m_GetCommand; }
            set { m_GetCommand = value; this.RaisePropertyChanged("GetCommand"); }
        }
        public System.Windows.Input.ICommand SetCommand
        {
            get { return m_SetCommand; }
            set { m_SetCommand = value; this.RaisePropertyChanged("SetCommand"); }
        }
        public System.Windows.Input.ICommand BatchCopyCommand
        {
            get { return m_BatchCopyCommand; }
            set { m_BatchCopyCommand = value; this.RaisePropertyChanged("BatchCopyCommand"); }
        }

        /// <summary>
        /// Each refresh replaces the whole list rather than editing it, because a List raises no
        /// collection change events and only the property notification tells the view to rebind.
        /// </summary>
        public List<ConfigElementViewModel> SourceViewModelsList
        {
            get { return m_sourceViewModelsList; }
            set { m_sourceViewModelsList = value; this.RaisePropertyChanged("SourceViewModelsList"); }
        }

        public List<ConfigElementViewModel> SinkViewModelsList
        {
            get { return m_sinkViewModelsList; }
            set { m_sinkViewModelsList = value; this.RaisePropertyChanged("SinkViewModelsList"); }
        }

        public List<ConfigElementViewModel> ConnectionViewModelsList
        {
            get { return m_connectionViewModelsList; }
            set { m_connectionViewModelsList = value; this.RaisePropertyChanged("ConnectionViewModelsList"); }
        }

        public new event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // When nothing is subscribed, nothing is raised.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Builds the three commands; the batch copy command passes its parameter straight to the
        /// caller's action. No profile is loaded until SelectedCodecProfileChanged runs.
        /// </summary>
        public CodecProfileConfigViewModel(CodecMetaInfo codecMetaInfo, CodecProfileUpdated codecProfileUpdated, Func<CodecProfile, byte[]> getCodecProfileData, Action<object> OnBatchCopyRequested)
        {
            m_codecMetaInfo = codecMetaInfo;
            this.OnCodecProfileUpdated = codecProfileUpdated;
            this.OnGetCodecProfileData = getCodecProfileData;

            // These assign the fields directly, so no PropertyChanged is raised during
            // construction.
            this.m_GetCommand = new RelayCommand(this.GetData);
            this.m_SetCommand = new RelayCommand(this.SetData);
            this.m_BatchCopyCommand = new RelayCommand(OnBatchCopyRequested);
        }

        /// <summary>
        /// Switching profiles reloads the data at once, which replaces the lists and drops any
        /// values that were edited but not set. A null profile leaves the current controls as they
        /// are.
        /// </summary>
        public void SelectedCodecProfileChanged(CodecProfile codecProfileDefinition)
        {
            m_currentCodecProfile = codecProfileDefinition;
            GetData(null);
        }

        private void UpdateControlsFromCodecProfile()
        {
            // These starting values are overwritten through the out parameters of ParsePayLoad.
            UInt32 id = 0;
            DirectionInfo dirInfo = DirectionInfo.ADIE_CODEC_RX;
            ChannelInfo channelInfo = ChannelInfo.NONE;

            UInt32[] sourceValues = null;
            UInt32[] sinkValues = null;
            UInt32[] connectionValues = null;
            List<ActionCdc> actionCountLog = null;

            this.m_codecMetaInfo.ParsePayLoad(m_currentCodecProfile.ProfilePayload, out id, out channelInfo, out dirInfo, out sourceValues, out sinkValues, out connectionValues, out actionCountLog);

            this.Id = id;
            this.SelectedChannelInfo = channelInfo;
            this.SelectedDirectionInfo = dirInfo;

            // Names follow the prefix and the index, so three source values become "Source[0]",
            // "Source[1]" and "Source[2]", and each entry offers the same option table from the
            // meta info.
            this.SourceViewModelsList = ConfigElementViewModel.GetConfigElementViewModelsList("Source", this.m_codecMetaInfo.Sources, sourceValues);
            this.SinkViewModelsList = ConfigElementViewModel.GetConfigElementViewModelsList("Sink", this.m_codecMetaInfo.Sinks, sinkValues);
            this.ConnectionViewModelsList = ConfigElementViewModel.GetConfigElementViewModelsList("Connection", this.m_codecMetaInfo.ConnectionType, connectionValues);
        }

        /// <summary>
        /// Replaces the stored payload with whatever the delegate returns. If it returns null, the
        /// controls keep their old values, and SetData stays inactive until a later Get succeeds.
        /// </summary>
        private void GetData(object obj)
        {
            if (m_currentCodecProfile != null)
            {
                m_currentCodecProfile.ProfilePayload = OnGetCodecProfileData(m_currentCodecProfile);

                if (m_currentCodecProfile.ProfilePayload != null)
                    UpdateControlsFromCodecProfile();
            }
        }

        private void SetData(object obj)
        {
            if (m_currentCodecProfile != null && m_currentCodecProfile.ProfilePayload != null)
            {
                // Values are copied in list order, so index i goes back to the same array position
                // that ParsePayLoad produced it from.
                UInt32[] sourceValues = new UInt32[this.SourceViewModelsList.Count];
                int i = 0;
                for (i = 0; i < this.SourceViewModelsList.Count; i++)
                {
                    sourceValues[i] = this.SourceViewModelsList[i].SelectedValue;
                }

                UInt32[] sinkValues = new UInt32[this.SinkViewModelsList.Count];
                for (i = 0; i < this.SinkViewModelsList.Count; i++)
                {
                    sinkValues[i] = this.SinkViewModelsList[i].SelectedValue;
                }

                UInt32[] connectionValues = new UInt32[this.ConnectionViewModelsList.Count];
                for (i = 0; i < this.ConnectionViewModelsList.Count; i++)
                {
                    connectionValues[i] = this.ConnectionViewModelsList[i].SelectedValue;
                }

                // The old payload goes in with the edited fields, and the result replaces it
                // before the callback is told of the change.
                m_currentCodecProfile.ProfilePayload = m_codecMetaInfo.GeneratePayload(m_currentCodecProfile.ProfilePayload, this.Id, this.SelectedChannelInfo, this.SelectedDirectionInfo, sourceValues, sinkValues, connectionValues);
                this.OnCodecProfileUpdated(m_currentCodecProfile);
            }
        }
    }
}
