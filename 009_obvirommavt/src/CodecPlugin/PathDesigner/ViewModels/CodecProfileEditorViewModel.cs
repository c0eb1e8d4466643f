/*
 * Backs a WPF editor for one codec profile. SelectedCodecProfileChanged stores the profile and
 * decodes its binary payload through CodecMetaInfo.ParsePayLoad into bindable properties,
 * including one ConfigElementViewModel list each for sources, sinks and connections. AddCommand
 * reads these back and has CodecMetaInfo.GeneratePayload rebuild the payload from the current one.
 * It then writes payload, name and id into the same profile object and hands that object to the
 * CodecProfileAdded callback. DiscardCommand hands the callback null instead. A profile must be
 * selected first, because Add does nothing while none is stored.
 */
using System.Collections.Generic;
using System.ComponentModel;

using System.Windows.Input;

using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.Windows;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;

namespace obviro.mm.avt.CodecPlugin.PathDesigner.ViewModels
{
    public class CodecProfileEditorViewModel : DependencyObject, INotifyPropertyChanged, ICodecProfileModifier
    {       
        private CodecMetaInfo m_codecMetaInfo;
        /// <summary>
        /// Receives the edited profile on Add, or null on Discard.
        /// </summary>
        private CodecProfileAdded OnCodecProfileAdded;

        #region data

        /// <summary>
        /// Profile being edited. Add changes this object in place rather than creating a new one.
        /// </summary>
        private CodecProfile m_currentCodecProfile;

        private string m_CodecProfileName;
        /// <summary>
        /// Held as text because the view edits it directly. Add converts it back with
        /// ConvertStringToUI32 and stops if that throws.
        /// </summary>
        private string m_Id = "0x00000000";
        private ChannelInfo m_channelInfo;
        private DirectionInfo m_directionInfo;

        /// <summary>
        /// These lists line up by position with the arrays from ParsePayLoad and are read back in
        /// the same order in AddCodecProfile. Their element order must therefore stay the same
        /// between the two.
        /// </summary>
        private List<ConfigElementViewModel> m_sourceViewModelsList;
        private List<ConfigElementViewModel> m_sinkViewModelsList;
        private List<ConfigElementViewModel> m_connectionViewModelsList;

        private ICommand m_AddCommand;
        private ICommand m_DiscardCommand;

        public string CodecProfileName
        {
            get
            {
                return m_CodecProfileName;
            }
            set
            {
                m_CodecProfileName = value;
                this.RaisePropertyChanged("CodecProfileName");
            }
        }

        public string Id
        {
            get
            {
                return m_Id;
            }
            set
            {
                m_Id = value;                
                this.RaisePropertyChanged("Id");
            }
        }

        public ChannelInfo SelectedChannelInfo
        {
            get
            {
                return m_channelInfo;
            }
            set
            {
                m_channelInfo = value;
                this.RaisePropertyChanged("SelectedChannelInfo");
            }
        }

        public DirectionInfo SelectedDirectionInfo
        {
            get
            {
                return m_directionInfo;
            }
            set
            {
                m_directionInfo = value;
                this.RaisePropertyChanged("SelectedDirectionInfo");
            }
        }

        public List<ConfigElementViewModel> SourceViewModelsList
        {
            get
            {
                return m_sourceViewModelsList;
            }
            set
            {
                m_sourceViewModelsList = value;
                this.RaisePropertyChanged("SourceViewModelsList");
            }
        }

        public List<ConfigElementViewModel> SinkViewModelsList
        {
            get
            {
                return m_sinkViewModelsList;
            }
            set
            {
                m_sinkViewModelsList = value;
                this.RaisePropertyChanged("SinkViewModelsList");
            }
        }

        public List<ConfigElementViewModel> ConnectionViewModelsList
        {
            get
            {
                return m_connectionViewModelsList;
            }
            set
            {
                m_connectionViewModelsList = value;
                this.RaisePropertyChanged("ConnectionViewModelsList");
            }
        }

        public ICommand AddCommand
        {
            get { return m_AddCommand; }
            set { m_AddCommand = value; }
        }

        public ICommand DiscardCommand
        {
            get { return m_DiscardCommand; }
            set { m_DiscardCommand = value; }
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // take a copy to prevent thread issues
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Both commands wrap the private handlers, so the view reaches Add and Discard only
        /// through them.
        /// </summary>
        public CodecProfileEditorViewModel(CodecMetaInfo codecMetaInfo, CodecProfileAdded codecProfileAdded)
        {
            m_codecMetaInfo = codecMetaInfo;
            OnCodecProfileAdded = codecProfileAdded;
            m_AddCommand = new RelayCommand(AddCodecProfile);
            m_DiscardCommand = new RelayCommand(DiscardCodecProfile);
        }      

        /// <summary>
        /// Every value is assigned through its property setter, so each raises PropertyChanged and
        /// the bound view refreshes. The numeric id from the payload is shown as text via
        /// ConvertIDUInt32ToStr.
        /// </summary>
        private void UpdateControlsFromCodecProfile(CodecProfile codecProfile)
		{
            uint codecProfileId = 0;
            DirectionInfo directionInfo = DirectionInfo.ADIE_CODEC_RX;
            ChannelInfo channelInfo = ChannelInfo.NONE;
            uint[] sources = null;
            uint[] sinks = null;
            uint[] connetions = null;
            List<obviro.mm.avt.UtilityLib.Common.ActionCdc> actionList = null;
           
			m_codecMetaInfo.ParsePayLoad(codecProfile.ProfilePayload, out codecProfileId, out channelInfo, out directionInfo, out sources, out sinks, out  connetions, out actionList);

			CodecProfileName = codecProfile.Name;
			Id = ConverterUtils.ConvertIDUInt32ToStr(codecProfileId);
			SelectedChannelInfo = channelInfo;
			SelectedDirectionInfo = directionInfo;
			// Each list is built from the options the metadata knows for that kind and the values
			// currently in the payload.
			SourceViewModelsList = ConfigElementViewModel.GetConfigElementViewModelsList("Source", m_codecMetaInfo.Sources, sources);
			SinkViewModelsList = ConfigElementViewModel.GetConfigElementViewModelsList("Sink", m_codecMetaInfo.Sinks, sinks);
			ConnectionViewModelsList = ConfigElementViewModel.GetConfigElementViewModelsList("Connection", m_codecMetaInfo.ConnectionType, connetions);
			
		}            

        void AddCodecProfile(object obj)
        {
            // Nothing happens until a profile has been selected and its lists filled by
            // UpdateControlsFromCodecProfile.
            if (m_currentCodecProfile == null || SourceViewModelsList == null || SinkViewModelsList == null || ConnectionViewModelsList == null)
            {
                return;
            }

            uint codecProfileId = 0;
            // An id that cannot be converted shows a message and returns before the profile is
            // touched.
            try
            {
                 codecProfileId = ConverterUtils.ConvertStringToUI32(Id);
            }
            catch
            {
                
                System.Windows.MessageBox.Show("Please Enter a Valid Codec Path Id", "Codec Path Adder/Editor");
                return;
            }

            // Example: two source entries with selected values 3 and 5 give sources = {3, 5}.
            uint[] sources = new uint[SourceViewModelsList.Count];
            for (int index = 0; index < SourceViewModelsList.Count; index++)
            {
                sources[index] = SourceViewModelsList[index].SelectedValue;
            }

            uint[] sinks = new uint[SinkViewModelsList.Count];
            for (int index = 0; index < SinkViewModelsList.Count; index++)
            {
                sinks[index] = SinkViewModelsList[index].SelectedValue;
            }

            uint[] connetions = new uint[ConnectionViewModelsList.Count];
            for (int index = 0; index < ConnectionViewModelsList.Count; index++)
            {
                connetions[index] = ConnectionViewModelsList[index].SelectedValue;
            }

            // The current payload is passed in together with the edited fields, and the result
            // replaces it on the next line.
            byte[] codecProfilePayload = m_codecMetaInfo.GeneratePayload(m_currentCodecProfile.ProfilePayload, codecProfileId, SelectedChannelInfo, SelectedDirectionInfo, sources, sinks, connetions);
            m_currentCodecProfile.ProfilePayload = codecProfilePayload;
            m_currentCodecProfile.Name = CodecProfileName;
            m_currentCodecProfile.SetCodecProfilePId(codecProfileId);
           
            // The callback receives the same object that was passed to
            // SelectedCodecProfileChanged.
            OnCodecProfileAdded(m_currentCodecProfile);

        }

        void DiscardCodecProfile(object obj)
        {
            
            // Null tells the owner that editing ended without a result. The stored profile is not
            // modified.
            OnCodecProfileAdded(null);
           
        }

        /// <summary>
        /// Must run before AddCommand can have any effect.
        /// </summary>
        public void SelectedCodecProfileChanged(CodecProfile codecProfileDefinition)
        {
            m_currentCodecProfile = codecProfileDefinition;
            UpdateControlsFromCodecProfile(codecProfileDefinition);
        }
    }
}
