/*
 * Drives the codec profile screen. It lists profiles from a CodecProfileDataBase, tracks the
 * selected profile as a dependency property, and switches CurrentCodecProfileModifier between a
 * viewer for existing profiles and an editor for new or cloned ones. Add and Clone load a profile
 * into the editor and make it current. The editor reports back through OnCodecProfileAdded, which
 * stores the profile and returns to the viewer, or just returns to the viewer on cancel. The
 * viewer is given OnCodecProfileUpdated, which writes a profile back to the database. Database
 * failures are shown in message boxes.
 */
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows;

using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Models;

using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Models;
using obviro.mm.avt.CodecPlugin.Dirana3.PathDesigner.ViewModels;

namespace obviro.mm.avt.CodecPlugin.Dirana3.PathDesigner
{
    /// <summary>
    /// Derives from DependencyObject so that SelectedCodecProfile can be a dependency property with
    /// a change callback; the other properties notify through INotifyPropertyChanged.
    /// </summary>
    public class CodecPathDesignerViewModel : DependencyObject, INotifyPropertyChanged
    {
        private const string MESSAGE_CAPTION = "Codec Path Designer";

        private CodecProfileDataBase m_codecProfileDataBase;

        private CodecProfileViewModel m_codecProfileViewModel;
        private CodecProfileEditorViewModel m_codecProfileEditorViewModel;

        private BindingList<CodecProfile> m_AvailableCodecProfiles;
        public BindingList<CodecProfile> AvailableCodecProfiles
        {
            get{ return m_AvailableCodecProfiles; }
            set
            {
                m_AvailableCodecProfiles = value;
                RaisePropertyChanged("AvailableCodecProfiles");
            }
        }

        /// <summary>
        /// Setting a different value runs the change callback, which forwards a non-null selection
        /// to the current modifier.
        /// </summary>
        public CodecProfile SelectedCodecProfile
        {
            get { return (CodecProfile)GetValue(SelectedCodecProfileProperty); }
            set { SetValue(SelectedCodecProfileProperty, value); }
        }

        public static readonly DependencyProperty SelectedCodecProfileProperty =
             DependencyProperty.Register("SelectedCodecProfile", typeof(CodecProfile), typeof(CodecPathDesignerViewModel),
                                         new PropertyMetadata(OnSelectedCodecProfileChangedPropertyChanged));

        /// <summary>
        /// Static because dependency property callbacks are registered once per type; it routes the
        /// change to the instance method.
        /// </summary>
        private static void OnSelectedCodecProfileChangedPropertyChanged(DependencyObject d,
                                                                        DependencyPropertyChangedEventArgs e)
        {
            CodecPathDesignerViewModel source = d as CodecPathDesignerViewModel;
            if (source != null)
            {
                CodecProfile oldCodecProfile = e.OldValue as CodecProfile;
                CodecProfile newCodecProfile = e.NewValue as CodecProfile;

                source.SelectedCodecProfileChanged(oldCodecProfile, newCodecProfile);
            }
        }

        private void SelectedCodecProfileChanged(CodecProfile oldCodecProfile, CodecProfile newCodecProfile)
        {
            // A null selection, for example after the last profile is deleted, is not forwarded. A
            // non-null one goes to whichever modifier is current, which may be the editor.
            if (SelectedCodecProfile != null)
            {
                m_CurrentCodecProfileModifier.SelectedCodecProfileChanged(SelectedCodecProfile);
            }
        }

        private ICommand m_AddCommand;
        public ICommand AddCommand
        {
            get { return m_AddCommand; }
            set { m_AddCommand = value; }
        }

        private ICommand m_DeleteCommand; 
        public ICommand DeleteCommand
        {
            get { return m_DeleteCommand; }
            set { m_DeleteCommand = value; }
        }

        private ICommand m_CloneCommand; 
        public ICommand CloneCommand
        {
            get { return m_CloneCommand; }
            set { m_CloneCommand = value; }
        }

        /// <summary>
        /// Holds either m_codecProfileViewModel or m_codecProfileEditorViewModel; raising
        /// PropertyChanged lets the bound view update.
        /// </summary>
        private ICodecProfileModifier m_CurrentCodecProfileModifier;
        public ICodecProfileModifier CurrentCodecProfileModifier
        {
            get { return m_CurrentCodecProfileModifier; }
            set
            {                
                m_CurrentCodecProfileModifier = value;
                RaisePropertyChanged("CurrentCodecProfileModifier");
            }
        }

        /// <summary>
        /// Only assigned in the constructor.
        /// </summary>
        private bool m_targetConnected;
        public bool TargetConnected
        {
            get { return m_targetConnected; }
        }

        #region Properties Changed Helper

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        public CodecPathDesignerViewModel(CodecProfileDataBase codecProfileDataBase, bool targetConnected)
        {
            m_codecProfileDataBase = codecProfileDataBase;
            m_AddCommand = new RelayCommand(AddCodecProfile);
            m_DeleteCommand = new RelayCommand(DeleteCodecProfile);
            m_CloneCommand = new RelayCommand(CloneCodecProfile);

            AvailableCodecProfiles = m_codecProfileDataBase.GetCodecProfileList();

            m_codecProfileEditorViewModel = new CodecProfileEditorViewModel(OnCodecProfileAdded);
            m_codecProfileViewModel = new CodecProfileViewModel(OnCodecProfileUpdated);
            CurrentCodecProfileModifier = m_codecProfileViewModel;

            m_targetConnected = targetConnected;

            // Runs after CurrentCodecProfileModifier is set, because the selection change calls
            // into it; with an empty list nothing is selected.
            if (AvailableCodecProfiles.Count > 0)
                SelectedCodecProfile = AvailableCodecProfiles[0];
        }

        void AddCodecProfile(object obj)
        {
            // Loads the editor directly rather than through SelectedCodecProfile, which stays on
            // the previous profile for the cancel path in OnCodecProfileAdded.
            m_codecProfileEditorViewModel.SelectedCodecProfileChanged(m_codecProfileDataBase.GetNewCodecProfile());
            CurrentCodecProfileModifier = m_codecProfileEditorViewModel;
        }

        void DeleteCodecProfile(object obj)
        {
            // On failure the selection is left unchanged.
            if (!m_codecProfileDataBase.DeleteCodecProfile(SelectedCodecProfile))
            {
                MessageBox.Show("Unable to Delete Codec Profile", MESSAGE_CAPTION);
                return;
            }

            // Falls back to the first remaining profile, or to null when none remain.
            if (AvailableCodecProfiles.Count > 0)
                SelectedCodecProfile = AvailableCodecProfiles[0];
            else
                SelectedCodecProfile = null;
        }

        /// <summary>
        /// Does nothing when no profile is selected, since the selected profile is cloned.
        /// </summary>
        void CloneCodecProfile(object obj)
        {
            if (SelectedCodecProfile == null)
                return;

            // The editor receives the result of Clone, not the selected profile itself.
            m_codecProfileEditorViewModel.SelectedCodecProfileChanged(SelectedCodecProfile.Clone());
            CurrentCodecProfileModifier = m_codecProfileEditorViewModel;
        }

        void OnCodecProfileUpdated(CodecProfile codecProfileInstance)
        {
             // A false result means the database refused the update; the message points to a
             // duplicate profile ID.
             if (m_codecProfileDataBase.UpdateCodecProfile(codecProfileInstance) == false)
            {
                MessageBox.Show("Unable to Update the Profile. Please Provide Unique Profile ID", MESSAGE_CAPTION);
            }
        }

        void OnCodecProfileAdded(CodecProfile codecProfileInstance)
        {
            //If action needs to be canceled
            if (codecProfileInstance != null)
            {
                // On success the viewer is switched in before the selection is set, so the
                // selection callback reaches the viewer and not the editor. The stored profile,
                // looked up by ProfilePID, becomes the selection.
                if (m_codecProfileDataBase.AddCodecProfile(codecProfileInstance))
                {
                    CurrentCodecProfileModifier = m_codecProfileViewModel;
                    SelectedCodecProfile = m_codecProfileDataBase.GetCodecProfileByID(codecProfileInstance.ProfilePID);
                }
                else
                {
                    // On failure the editor stays current, so the user can change the ID.
                    MessageBox.Show("Unable to Add the Profile. Please Provide Unique Profile ID", MESSAGE_CAPTION);
                }
            }
            else
            {
                // A null instance means cancel: the viewer is reloaded with the current selection
                // and shown again.
                m_codecProfileViewModel.SelectedCodecProfileChanged(SelectedCodecProfile);
                CurrentCodecProfileModifier = m_codecProfileViewModel;
            }
        }

    }
}
