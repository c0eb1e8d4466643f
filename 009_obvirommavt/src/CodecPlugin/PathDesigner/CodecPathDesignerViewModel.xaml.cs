/*
 * Drives the codec path designer. It lists the profiles held by a CodecProfileDataBase, tracks the
 * selected one and hands it to three editing panels (config, generic and ADIE designer), while a
 * fourth, editor view model handles new and cloned profiles. The panels report back through
 * callbacks that the constructor gives them: OnCodecProfileUpdated stores an edit and refreshes
 * the panels, OnGetCodecProfileData reads stored data, and BatchCopyData opens the batch copy
 * dialog. The editor reports through OnCodecProfileAdded, which stores the profile, selects it and
 * ends EditingInProgress. Selection is a dependency property whose change callback forwards the
 * profile, so the panels must exist before anything is selected.
 */
using System;
using System.Windows;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using System.Xml;
using System.ComponentModel;
using System.Windows.Input;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Models;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.CodecPlugin.PathDesigner.ViewModels;
using obviro.mm.avt.CodecPlugin.PathDesigner.Views;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;

namespace obviro.mm.avt.CodecPlugin.PathDesigner
{
    public class CodecPathDesignerViewModel : DependencyObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Caption of every message box this class shows.
        /// </summary>
        const string MESSAGE_CAPTION = "Codec Path Designer";

        CodecProfileDataBase m_codecProfileDataBase;
        CodecMetaInfo m_codecMetaInfo;
        /// <summary>
        /// Parameter id read from the definition's I_id attribute and given to each profile created
        /// by AddCodecProfile.
        /// </summary>
        uint m_codecParamId;
        /// <summary>
        /// Built once in the constructor and shown modally on each BatchCopyData call, after its
        /// view model has been refilled with the selected profile.
        /// </summary>
        BatchCopyWindow m_batchCopyWindow;
        BatchCopyWindowViewModel m_batchCopyWindowViewModel;
        #region Properties

        /// <summary>
        /// The setter raises a change notification so that bindings pick up a replaced list.
        /// </summary>
        public BindingList<CodecProfile> AvailableCodecProfiles
        {
            get
            {
                return m_AvailableCodecProfiles;
            }
            set
            {
                m_AvailableCodecProfiles = value;
                // Call OnPropertyChanged whenever the property is updated
                RaisePropertyChanged("AvailableCodecProfiles");
            }
        }
       
        /// <summary>
        /// Backed by SelectedCodecProfileProperty, so setting it from code or from a binding runs
        /// OnSelectedCodecProfileChangedPropertyChanged whenever the value changes.
        /// </summary>
        public CodecProfile SelectedCodecProfile
        {
            get
            {
                return (CodecProfile)GetValue(SelectedCodecProfileProperty);
            }
            set
            {
                SetValue(SelectedCodecProfileProperty, value);
            }
        }

        /// <summary>
        /// Registered in the property metadata. WPF passes the owning object, which is cast back to
        /// the view model before the old and new values are forwarded.
        /// </summary>
        private static void OnSelectedCodecProfileChangedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CodecPathDesignerViewModel viewModel = d as CodecPathDesignerViewModel;

            if (viewModel != null)
            {
                CodecProfile oldCodecProfile = e.OldValue as CodecProfile;
                CodecProfile newCodecProfile = e.NewValue as CodecProfile;

                viewModel.SelectedCodecProfileChanged(oldCodecProfile, newCodecProfile);
            }
        }

         /// <summary>
         /// Reads SelectedCodecProfile rather than its arguments. A null selection is not
         /// forwarded, so the panels keep the profile they last received.
         /// </summary>
         private void SelectedCodecProfileChanged(CodecProfile oldCodecProfile, CodecProfile newCodecProfile)
        {
              if (SelectedCodecProfile != null)
              {
                  m_codecProfileConfigViewModel.SelectedCodecProfileChanged(SelectedCodecProfile);
                  m_codecProfileGenericViewModel.SelectedCodecProfileChanged(SelectedCodecProfile);
                  m_codecProfileADIEDesignerViewModel.SelectedCodecProfileChanged(SelectedCodecProfile);
              }
        }

        public ICommand AddCommand
        {
            get
            {
                return m_AddCommand;
            }
            set
            {
                m_AddCommand = value;
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                return m_DeleteCommand;
            }
            set
            {
                m_DeleteCommand = value;
            }
        }

        public ICommand CloneCommand
        {
            get
            {
                return m_CloneCommand;
            }
            set
            {
                m_CloneCommand = value;
            }
        }

        public ICodecProfileModifier CodecProfileGenericVMInstance
        {
            get
            {
                return m_codecProfileGenericViewModel;
            }
            set
            {
                m_codecProfileGenericViewModel = value;
                RaisePropertyChanged("CodecProfileGenericVMInstance");
            }
        }

        public ICodecProfileModifier CodecProfileADIEDesignerVMInstance
        {
            get
            {
                return m_codecProfileADIEDesignerViewModel;
            }
            set
            {
                m_codecProfileADIEDesignerViewModel = value;
                RaisePropertyChanged("CodecProfileADIEDesignerVMInstance");
            }
        }

        public ICodecProfileModifier CodecProfileConfigVMInstance
        {
            get
            {
                return m_codecProfileConfigViewModel;
            }
            set
            {
                m_codecProfileConfigViewModel = value;
                RaisePropertyChanged("CodecProfileConfigVMInstance");
            }
        }

        public ICodecProfileModifier CodecProfileEditorVMInstance
        {
            get
            {
                return m_codecProfileEditorViewModel;
            }
            set
            {
                m_codecProfileEditorViewModel = value;
                RaisePropertyChanged("CodecProfileEditorVMInstance");
            }
        }

        /// <summary>
        /// True while the editor holds a new or cloned profile that is not stored yet.
        /// AddCodecProfile and CloneCodecProfile set it, and OnCodecProfileAdded clears it.
        /// </summary>
        public bool EditingInProgress
        {
            get
            {
                return m_editingInProgress;
            }
            set
            {
                m_editingInProgress = value;
                RaisePropertyChanged("EditingInProgress");
            }
        }

        /// <summary>
        /// Fixed by the constructor argument and never changed afterwards, so no change
        /// notification is raised for it.
        /// </summary>
        public bool TargetConnected
        {
            get
            {
                return m_targetConnected;
            }
        }

        #endregion

        BindingList<CodecProfile> m_AvailableCodecProfiles;
        ICommand m_AddCommand;
        ICommand m_DeleteCommand;
        ICommand m_CloneCommand;
        ICodecProfileModifier m_codecProfileGenericViewModel;
        ICodecProfileModifier m_codecProfileADIEDesignerViewModel;
        ICodecProfileModifier m_codecProfileConfigViewModel;
        ICodecProfileModifier m_codecProfileEditorViewModel;
        bool m_editingInProgress;
        bool m_targetConnected;

        #region Constructor
        
        public CodecPathDesignerViewModel(CodecMetaInfo codecMetaInfo, CodecProfileDataBase codecProfileDataBase, Utils utilsInstance, XmlNode adieProfileInterfaceDefinition, bool targetConnected)
        {
            // The definition node must have an I_id attribute; its text is converted to the uint
            // parameter id.
            m_codecParamId = ConverterUtils.ConvertStringToUI32(adieProfileInterfaceDefinition.Attributes["I_id"].Value);
            m_codecProfileDataBase = codecProfileDataBase;
            AddCommand = new RelayCommand(AddCodecProfile);
            // Delete and Clone get CodecProfilesPresent as their second argument, which checks
            // that a profile is selected.
            DeleteCommand = new RelayCommand(DeleteCodecProfile, CodecProfilesPresent);
            CloneCommand = new RelayCommand(CloneCodecProfile, CodecProfilesPresent);

            AvailableCodecProfiles = m_codecProfileDataBase.GetCodecProfileList();

            m_codecMetaInfo = codecMetaInfo;

            // Only the editor gets the add callback; the other three share the update, data and
            // batch copy callbacks.
            m_codecProfileEditorViewModel = new CodecProfileEditorViewModel(codecMetaInfo, new CodecProfileAdded(OnCodecProfileAdded));
            m_codecProfileConfigViewModel = new CodecProfileConfigViewModel(codecMetaInfo, new CodecProfileUpdated(OnCodecProfileUpdated), new Func<CodecProfile, byte[]>(OnGetCodecProfileData), new Action<object>(BatchCopyData));
            m_codecProfileGenericViewModel = new CodecProfileGenericViewModel(new CodecProfileUpdated(OnCodecProfileUpdated), new Func<CodecProfile, byte[]>(OnGetCodecProfileData), utilsInstance, adieProfileInterfaceDefinition, new Action<object>(BatchCopyData));
            m_codecProfileADIEDesignerViewModel = new CodecProfileADIEDesignerViewModel(codecMetaInfo, new CodecProfileUpdated(OnCodecProfileUpdated), new Func<CodecProfile, byte[]>(OnGetCodecProfileData), new Action<object>(BatchCopyData));

            m_targetConnected = targetConnected;

            // Runs after all panels exist, because selecting calls SelectedCodecProfileChanged,
            // which calls into three of them.
            if (AvailableCodecProfiles.Count > 0)
            {
                SelectedCodecProfile = AvailableCodecProfiles[0];
            }
            m_batchCopyWindowViewModel = new BatchCopyWindowViewModel(m_codecProfileDataBase,m_codecMetaInfo);
            m_batchCopyWindow = new BatchCopyWindow();
            m_batchCopyWindow.DataContext = m_batchCopyWindowViewModel;
        }

        private void BatchCopyData(object obj)
        {
            // Does nothing unless a selected profile with a payload exists; otherwise the dialog
            // content is refreshed and ShowDialog blocks until the dialog is closed.
            if (SelectedCodecProfile != null && SelectedCodecProfile.ProfilePayload != null)
            {
                m_batchCopyWindowViewModel.UpdateContent(SelectedCodecProfile);
                m_batchCopyWindow.ShowDialog();
            }
        }

        #endregion

        #region Command Helper Functions
        private void AddCodecProfile(object obj)
        {
            // The profile gets an id the database reports as unused, a fixed placeholder name and
            // the meta info's default payload. It is not stored until the editor hands it back to
            // OnCodecProfileAdded.
            uint profileId = m_codecProfileDataBase.GetUnusedCodecProfileId();
            CodecProfile newInstance = new CodecProfile("NewCodecProfile", profileId, m_codecParamId, null);
            newInstance.ProfilePayload = m_codecMetaInfo.GetDefaultPayload();

            m_codecProfileEditorViewModel.SelectedCodecProfileChanged(newInstance);

            EditingInProgress = true;
        }

        private void DeleteCodecProfile(object obj)
        {
            // A failed delete leaves the selection unchanged. After a success, the first entry of
            // AvailableCodecProfiles is selected, or null if the list is empty.
            if (!m_codecProfileDataBase.DeleteCodecProfile(SelectedCodecProfile))
            {
                System.Windows.MessageBox.Show("Unable to Delete Codec Profile", MESSAGE_CAPTION);
            }
            else
            {
                if (AvailableCodecProfiles.Count > 0)
                {
                    SelectedCodecProfile = AvailableCodecProfiles[0];
                }
                else
                {
                    SelectedCodecProfile = null;
                }
            }
        }

        private bool CodecProfilesPresent(object obj)
        {
            return SelectedCodecProfile != null;
        }

        private void CloneCodecProfile(object obj)
        {
            // Relies on an existing selection, which CodecProfilesPresent checks for this command.
            // The editor receives the result of Clone, not the selected instance.
            m_codecProfileEditorViewModel.SelectedCodecProfileChanged(SelectedCodecProfile.Clone());
            EditingInProgress = true;
        }

        #endregion


        #region Callback Functions
        private void OnCodecProfileUpdated(CodecProfile codecProfileInstance)
        {
            // On success the stored instance is pushed to the three panels; the editor is not
            // refreshed. On failure a message asks for a unique profile id, and the panels are
            // left as they were.
            if (m_codecProfileDataBase.UpdateCodecProfile(codecProfileInstance))
            {
                m_codecProfileConfigViewModel.SelectedCodecProfileChanged(codecProfileInstance);
                m_codecProfileGenericViewModel.SelectedCodecProfileChanged(codecProfileInstance);
                m_codecProfileADIEDesignerViewModel.SelectedCodecProfileChanged(codecProfileInstance);
            }
            else
            {
                System.Windows.MessageBox.Show("Unable to Update the Profile. Please Provide Unique Profile ID", MESSAGE_CAPTION);
            }
        }

        /// <summary>
        /// Lets the panels read stored data without holding a reference to the database.
        /// </summary>
        private byte[] OnGetCodecProfileData(CodecProfile codecProfile)
        {
            return m_codecProfileDataBase.GetCodecProfileData(codecProfile);
        }

        private void OnCodecProfileAdded(CodecProfile codecProfileInstance)
        {
            // A null instance simply ends editing.
            if (codecProfileInstance != null)
            {
                if (m_codecProfileDataBase.AddCodecProfile(codecProfileInstance))
                {
                    // The selection is fetched back from the database by ProfilePID rather than
                    // taken from the instance passed in, and setting it refreshes the panels.
                    SelectedCodecProfile = m_codecProfileDataBase.GetCodecProfileByID(codecProfileInstance.ProfilePID);
                    EditingInProgress = false;
                }
                else
                {
                    // After a failed add, EditingInProgress stays true.
                    System.Windows.MessageBox.Show("Unable to Add the Profile. Please Provide Unique Profile ID", MESSAGE_CAPTION);
                }
            }
            else
            {
                EditingInProgress = false;
            }
        }

        #endregion


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        // Create the OnPropertyChanged method to raise the event
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // The event is raised only when at least one handler is attached.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        //Dependency Properties

        public static readonly DependencyProperty SelectedCodecProfileProperty =
            DependencyProperty.Register("SelectedCodecProfile", typeof(CodecProfile),
                typeof(CodecPathDesignerViewModel), new PropertyMetadata(OnSelectedCodecProfileChangedPropertyChanged));
    }
}
