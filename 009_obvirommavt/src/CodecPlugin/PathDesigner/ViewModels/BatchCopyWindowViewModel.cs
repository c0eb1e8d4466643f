/*
 * Drives a dialog that copies the payload of one codec profile into other profiles of the
 * database. UpdateContent must run first: it rebuilds a source tree for the selected profile, a
 * destination tree listing every profile for fine mode, and a flat profile list for coarse mode.
 * The Copy command checks the source tree for a selection. For each destination ticked in the
 * active mode, it regenerates the payload for that profile's ID through the meta info, writes all
 * of them back in one UpdateCodecProfile call and closes the window. Cancel only closes the
 * window.
 */
using obviro.mm.avt.CodecPlugin.DataCalibration.ViewModels;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;

namespace obviro.mm.avt.CodecPlugin.PathDesigner.ViewModels
{
    public class BatchCopyWindowViewModel : INotifyPropertyChanged
    {
        #region CTOR
        /// <summary>
        /// Each list is wrapped once in a ReadOnlyObservableCollection that tracks the private
        /// ObservableCollection, so the view sees every Clear and Add made by UpdateContent without
        /// the wrappers being replaced.
        /// </summary>
        public BatchCopyWindowViewModel(CodecProfileDataBase codecProfileDataBase,
                                           CodecMetaInfo codecMetaInfo)
        {
            m_codecProfileDataBase = codecProfileDataBase;
            m_codecMetaInfo = codecMetaInfo;
            this.m_tableNodesList = new ObservableCollection<IndiceNodeViewModel>();
            this.m_readOnlyTableNodesList = new ReadOnlyObservableCollection<IndiceNodeViewModel>(m_tableNodesList);
            this.m_sourceTablesList = new ObservableCollection<IndiceNodeViewModel>();
            this.m_readOnlySourceTablesList = new ReadOnlyObservableCollection<IndiceNodeViewModel>(m_sourceTablesList);
            this.m_copyCommand = new RelayCommand(
              param => this.CopyData(param)
              );
            this.m_cancelCommand = new RelayCommand(
              param => this.ExitWindow(param)
              );
            this.m_indiceViewModelsList = new ObservableCollection<IndiceViewModel>();
            this.m_readOnlyIndiceViewModelsList = new ReadOnlyObservableCollection<IndiceViewModel>(m_indiceViewModelsList);
        }
        #endregion CTOR

        #region Members
        private CodecMetaInfo m_codecMetaInfo;
        private CodecProfile m_selectedCodecProfile;
        private bool m_fineModeSelected;
        /// <summary>
        /// Coarse mode starts selected. CopyData checks fine mode first, so if both flags are true
        /// fine mode wins, and if neither is true no destination is collected.
        /// </summary>
        private bool m_coarseModeSelected=true;
        private CodecProfileDataBase m_codecProfileDataBase;

        private ICommand m_copyCommand;
        private ICommand m_cancelCommand;

        private ObservableCollection<IndiceViewModel> m_indiceViewModelsList;
        private ReadOnlyObservableCollection<IndiceViewModel> m_readOnlyIndiceViewModelsList;
        private ObservableCollection<IndiceNodeViewModel> m_tableNodesList;
        private ReadOnlyObservableCollection<IndiceNodeViewModel> m_readOnlyTableNodesList;
        private ObservableCollection<IndiceNodeViewModel> m_sourceTablesList;
        private ReadOnlyObservableCollection<IndiceNodeViewModel> m_readOnlySourceTablesList;
        #endregion Members

        #region Properties
        public bool CoarseModeSelected
        {
            get { return m_coarseModeSelected; }
            set
            {
                this.m_coarseModeSelected = value;
                RaisePropertyChanged("CoarseModeSelected");
            }
        }
        public bool FineModeSelected
        {
            get { return m_fineModeSelected; }
            set
            {
                this.m_fineModeSelected = value;
                RaisePropertyChanged("FineModeSelected");
            }
        }

        public ICommand CopyCommand
        {
            get { return m_copyCommand; }
        }
        public ICommand CancelCommand
        {
            get { return m_cancelCommand; }
        }
        public ReadOnlyObservableCollection<IndiceViewModel> IndiceViewModelsList
        {
            get { return m_readOnlyIndiceViewModelsList; }
            set
            {
                m_readOnlyIndiceViewModelsList = value;
                RaisePropertyChanged("IndiceViewModelsList");
            }
        }
        public ReadOnlyObservableCollection<IndiceNodeViewModel> TableNodesList
        {
            get { return m_readOnlyTableNodesList; }
            set
            {
                m_readOnlyTableNodesList = value;
                RaisePropertyChanged("TableNodesList");
            }
        }

        public ReadOnlyObservableCollection<IndiceNodeViewModel> SourceTablesList
        {
            get { return m_readOnlySourceTablesList; }
            set
            {
                m_readOnlySourceTablesList = value;
                RaisePropertyChanged("SourceTablesList");
            }
        }
        #endregion Properties
        #region INotifyPropertyChanged Implementation
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this,
                                     new PropertyChangedEventArgs(propertyName)
                                     );
            }
        }
        #endregion INotifyPropertyChanged Implementation
        #region Methods
        /// <summary>
        /// Clears all three collections before rebuilding, so calling it again for another profile
        /// does not stack old nodes. Each node gets its parent in the constructor and is also added
        /// to the parent's child list; the child list is what CopyData walks.
        /// </summary>
        public void UpdateContent(CodecProfile selectedCodecProfile)
        {
            this.m_selectedCodecProfile = selectedCodecProfile;
            m_sourceTablesList.Clear();
            m_tableNodesList.Clear();
            m_indiceViewModelsList.Clear();

            // The source tree has three levels: a Table node, the selected profile under it with
            // its ProfilePID, and an Interface node under the profile. Only the top node is marked
            // selected here.
            IndiceNodeViewModel sourceInterfaceNode = new IndiceNodeViewModel("Table", "ADIE_PROFILE", 0, null);
            IndiceNodeViewModel sourceProfileNode = new IndiceNodeViewModel("Profile",  selectedCodecProfile.Name, selectedCodecProfile.ProfilePID, sourceInterfaceNode);
            sourceInterfaceNode.AddIndiceNodeViewModel(sourceProfileNode);
            IndiceNodeViewModel sourceCodecPathNode = new IndiceNodeViewModel("Interface", "ADIE_PROFILE", 0, sourceProfileNode);
            sourceProfileNode.AddIndiceNodeViewModel(sourceCodecPathNode);
            sourceInterfaceNode.IsSelected = true;
            m_sourceTablesList.Add(sourceInterfaceNode);

            // The same profile list feeds both destination views, so fine and coarse modes offer
            // the same profiles, each keyed by ProfilePID.
            IList<CodecProfile> list = m_codecProfileDataBase.GetCodecProfileList();

            IndiceNodeViewModel TableNode = new IndiceNodeViewModel("Table", "ADIE_Profile", 0, null);
            foreach (CodecProfile iterator in list)
            {
                IndiceNodeViewModel Node = new IndiceNodeViewModel("Profile", iterator.Name, iterator.ProfilePID, TableNode);
                TableNode.AddIndiceNodeViewModel(Node);
            }

            m_tableNodesList.Add(TableNode);

            IndiceViewModel CodecProfileViewModel = new IndiceViewModel("Codec Profile");
            foreach (CodecProfile iterator in list)
            {
                // Coarse entries carry the PID as an int, and CopyData casts it back to uint.
                IndiceEntryViewModel indiceEntryViewModel = new IndiceEntryViewModel(iterator.Name, (int)iterator.ProfilePID);
                CodecProfileViewModel.AddIndiceEntryIfNotExists(indiceEntryViewModel);
            }
            this.m_indiceViewModelsList.Add(CodecProfileViewModel);
        }

        /// <summary>
        /// Descends through the first child at each level until it reaches a node with no children,
        /// keeping that node's parent in TableNode. With the tree from UpdateContent, Table has a
        /// child, so TableNode becomes Table; Profile has a child, so TableNode becomes Profile;
        /// Interface has none, so the loop stops, and the Interface node is the child checked for
        /// selection.
        /// </summary>
        private void CopyData(object obj)
        {
            List<uint> SelectedCodecProfileList = new List<uint>();
            IndiceNodeViewModel TableNode = null;
            IndiceNodeViewModel currentNode = SourceTablesList[0];
            while (currentNode.ChildNodesList.Count != 0)
            {
                TableNode = currentNode;
                currentNode = currentNode.ChildNodesList[0];
            }

            foreach (IndiceNodeViewModel iterator in TableNode.ChildNodesList)
            {
                if (iterator.IsSelected == true)
                {
                    SelectedCodecProfileList.Add(iterator.IndiceValue);
                }
            }
            // Nothing is copied and the window stays open unless at least one source child is
            // selected.
            if (SelectedCodecProfileList.Count == 0)
            {
                return;
            }
            List<CodecProfile> destinationProfiles = new List<CodecProfile>();
             // Fine mode reads ticks on the destination tree's profile nodes; coarse mode reads
             // ticks on the flat list's entries. Both use the PID to fetch the profile and replace
             // its ProfilePayload.
             if (FineModeSelected == true)
            {
                foreach (IndiceNodeViewModel profileTableNode in m_tableNodesList[0].ChildNodesList)
                {
                    if (profileTableNode.IsSelected==true)
                    {
                        uint destinationProfilePID = profileTableNode.IndiceValue;

                        // The payload is regenerated for each destination rather than copied,
                        // since GeneratePayload takes the source payload together with the
                        // destination PID.
                        CodecProfile destinationProfile = m_codecProfileDataBase.GetCodecProfileByID(destinationProfilePID);
                        destinationProfile.ProfilePayload = m_codecMetaInfo.GeneratePayload(m_selectedCodecProfile.ProfilePayload, destinationProfilePID);
                      
                        destinationProfiles.Add(destinationProfile);
                    }
                }
            }
            else if (CoarseModeSelected == true)
            {
                foreach (IndiceEntryViewModel iterator in m_indiceViewModelsList[0].IndiceEntries)
                {
                    if (iterator.IsSelected)
                    {
                        uint destinationProfilePID = (uint)iterator.IndiceValue;

                        CodecProfile destinationProfile = m_codecProfileDataBase.GetCodecProfileByID(destinationProfilePID);
                        destinationProfile.ProfilePayload = m_codecMetaInfo.GeneratePayload(m_selectedCodecProfile.ProfilePayload, destinationProfilePID);

                        destinationProfiles.Add(destinationProfile);
                    }
                }
            }
            // All destinations are written in one call, including an empty list when none was
            // ticked, and the window closes in either case.
            m_codecProfileDataBase.UpdateCodecProfile(destinationProfiles);
            ExitWindow(obj);
        }

        /// <summary>
        /// Closes the window only when the command parameter is a Window; no state is reset.
        /// </summary>
        private void ExitWindow(object obj)
        {
            Window window = obj as Window;
            if (window != null)
            {
                window.Close();
            }
        }
        #endregion Methods
    }
}
