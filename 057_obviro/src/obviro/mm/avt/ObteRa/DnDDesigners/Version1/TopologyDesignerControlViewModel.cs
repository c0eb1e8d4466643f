using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using obviro.mm.avt.DragNDropGraphControl.Controls;
using obviro.mm.avt.DragNDropGraphControl.Interfaces;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using obviro.mm.avt.UtilityLib.AreaDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;

namespace obviro.mm.avt.ObteRa.DnDDesigners.Version1
{
    #region Class TopologyDesignerControlViewModel
    /// <summary>
    /// Topology Designer Control View Model
    /// </summary>
    class TopologyDesignerControlViewModel : INotifyPropertyChanged, IDisposable
    {
        #region Constants

        /// <summary>
        /// Window Title
        /// </summary>
        private const string WINDOW_TITLE = "Topology Designer";

        #endregion Constants
                    
        #region Properties

        /// <summary>
        /// is Background process in progress or not.
        /// </summary>
        public bool IsBackgroundProcessInProgess
        {
            get
            {
                return _isBackgroundProcessInProgess;
            }
            set
            {
                _isBackgroundProcessInProgess = value;
                // The notification is raised on every set, even when the value is unchanged.
                RaisePropertyChanged("IsBackgroundProcessInProgess");
            }
        }

        /// <summary>
        /// TopologyInfo ViewModels List
        /// </summary>
        public ObservableCollection<TopologyInfoViewModel> TopologyInfoViewModelsList
        {
            get { return _topologyInfoViewModelsList; }
        }

        /// <summary>
        /// Filter AreaInfo View Models
        /// </summary>
        public ObservableCollection<AreaInfoViewModel> FilterAreaInfoViewModels
        {
            get { return _filterAreaInfoViewModels; }
        }

        /// <summary>
        /// TopologyDirections Available
        /// </summary>
        public List<TOPOLOGY_DIRECTION> TopologyDirections
        {
            get { return _topologyDirections; }
        }

        /// <summary>
        /// SelectedTopologyInfo ViewModel
        /// </summary>
        public TopologyInfoViewModel SelectedTopologyInfoViewModel
        {
            get
            {
                return _selectedTopologyInfoViewModel;
            }
            set
            {
                _selectedTopologyInfoViewModel = value;
                // The area list and graph are rebuilt before the change is announced, so listeners
                // already see them matching the new selection.
                OnSelectedTopologyViewModelChanged();
                RaisePropertyChanged("SelectedTopologyInfoViewModel");
            }
        }

        /// <summary>
        /// AreaInfo View Models List
        /// </summary>
        public ObservableCollection<AreaInfoViewModel> AreaInfoViewModelsList
        {
            get { return _areaInfoViewModelsList; }
        }

        /// <summary>
        /// Graph Control Visual Container
        /// </summary>
        public Control GraphContentControl
        {
            get { return _graphContentControl; }
        }

        /// <summary>
        ///  Selected Module Info View Model
        /// </summary>
        public ModuleInfoViewModel SelectedModuleInfoViewModel
        {
            get
            {
                return _selectedModuleInfoViewModel;
            }
            set
            {
                _selectedModuleInfoViewModel = value;
                OnSelectedModuleInfoViewModelChanged();
                RaisePropertyChanged("SelectedModuleInfoViewModel");
            }
        }

        /// <summary>
        /// is Editing Selected Areas or not
        /// </summary>
        public bool IsEditingSelectedAreas
        {
            get
            {
                return _isEditingSelectedAreas;
            }
            set
            {
                _isEditingSelectedAreas = value;
                RaisePropertyChanged("IsEditingSelectedAreas");
            }
        }

        /// <summary>
        /// Edit AreaInfo ViewModels List
        /// </summary>
        public ObservableCollection<AreaInfoViewModel> EditAreaInfoViewModelsList
        {
            get { return _editAreaInfoViewModelsList; }
        }

        /// <summary>
        ///  Edit Selected Areas Command
        /// </summary>
        public ICommand EditSelectedAreasCommand
        {
            get { return _editSelectedAreasCommand; }
        }

        /// <summary>
        ///  Save Area Changes Command
        /// </summary>
        public ICommand SaveAreaChangesCommand
        {
            get { return _saveAreaChangesCommand; }
        }

        /// <summary>
        ///  Discard Area Changes Command
        /// </summary>
        public ICommand DiscardAreaChangesCommand
        {
            get { return _discardAreaChangesCommand; }
        }

        /// <summary>
        ///  Add Command
        /// </summary>
        public ICommand AddCommand
        {
            get { return _addCommand; }
        }

        /// <summary>
        ///  Delete Command
        /// </summary>
        public ICommand DeleteCommand
        {
            get { return _deleteCommand; }
        }

        /// <summary>
        ///  Edit Command
        /// </summary>
        public ICommand EditCommand
        {
            get { return _editCommand; }
        }

        #endregion Properties

        #region Events Handling

        /// <summary>
        /// Event handler for information to add topology is requested
        /// </summary>
        public event EventHandler OnAddTopologyRequested;

        /// <summary>
        /// Event handler for information to edit topology is requested
        /// </summary>
        public event EventHandler<TopologyModifiedEventArgs> OnEditTopologyRequested;

        /// <summary>
        /// Event handler for information to edit unused topology is requested
        /// </summary>
        public event EventHandler<TopologyModifiedEventArgs> OnEditUnusedTopologyRequested;

        /// <summary>
        /// Event handler for request about showing module info
        /// </summary>
        public event EventHandler OnShowModuleInfoRequested;

        /// <summary>
        /// Property changed event handler
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raise Property Changed Event.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion Event Handling

        #region Constructors

        /// <summary>
        /// Creates a Instance of the <see cref="TopologyDesignerControlViewModel"/>
        /// </summary>
        /// <param name="topologyDesignerController">topology Designer Controller object which will be used to access all host functions for topology</param>
        public TopologyDesignerControlViewModel(ITopologyDesignerController topologyDesignerController)
        {
            _topologyDesignerController = topologyDesignerController;
            InitializeViewModel();
        }

        #endregion Constructors
        
        #region Methods

        /// <summary>
        /// Initializes View Model for Start
        /// </summary>
        private void InitializeViewModel()
        {
            // The flag is set before the null check, so the first module selection raises
            // OnShowModuleInfoRequested in every case.
            _isFirstTimeFlag = true;

            // With no controller nothing below runs, and all collections, commands and the graph
            // control stay null.
            if (_topologyDesignerController == null)
            {
                return;
            }

            Dictionary<uint, string> procIdDictionary;

            // If the call fails or yields null, _procIdsList stays null and is passed on as null
            // to every ModuleInfoViewModel.
            if (_topologyDesignerController.GetProcIdsList(out procIdDictionary) && (procIdDictionary != null))
            {
                _procIdsList = new List<NameIdPair>();

                foreach (uint procId in procIdDictionary.Keys)
                {
                    _procIdsList.Add(new NameIdPair(procIdDictionary[procId], procId));
                }
            }

            _topologyDirections = new List<TOPOLOGY_DIRECTION>() { TOPOLOGY_DIRECTION.TX, TOPOLOGY_DIRECTION.RX };
            _areaInfoViewModelsList = new ObservableCollection<AreaInfoViewModel>();
            _topologyInfoViewModelsList = new ObservableCollection<TopologyInfoViewModel>();

            IList<ITopologyDefinition> topologyDefinitionsList;
            if (_topologyDesignerController.GetAllTopologyDefintions(out topologyDefinitionsList))
            {
                _topologyDefinitionsList = topologyDefinitionsList;
                foreach (ITopologyDefinition topologyDefinition in topologyDefinitionsList)
                {
                    // UNKNOWN-direction topologies are never listed, only TX and RX ones, matching
                    // TopologyDirections. They still remain in _topologyDefinitionsList, which
                    // keeps the full list as returned.
                    if(topologyDefinition.TopologyDirection == TOPOLOGY_DIRECTION.UNKNOWN)
                    {
                        continue;
                    }
                    TopologyInfoViewModel topologyInfoViewModel = new TopologyInfoViewModel(topologyDefinition);
                    _topologyInfoViewModelsList.Add(topologyInfoViewModel);
                }
            }

            _filterAreaInfoViewModels = new ObservableCollection<AreaInfoViewModel>();
            IList<IAreaDefinition> areaDefinitionsList;
            if (_topologyDesignerController.GetAllAreaDefintions(out areaDefinitionsList))
            {
                _areaDefinitionsList = areaDefinitionsList;
                // The "All Areas" entry uses AREA.UNKNOWN in place of a real area and is always
                // first. It is added only when area definitions load.
                _filterAreaInfoViewModels.Add(new AreaInfoViewModel("All Areas", AREA.UNKNOWN, true));
                foreach (IAreaDefinition areaDefinition in areaDefinitionsList)
                {
                    _filterAreaInfoViewModels.Add(new AreaInfoViewModel(areaDefinition, true));
                }
            }

            IList<IModuleDefinition> moduleDefinitionsList;
            // This one list serves both graph drawing and module lookup on node selection. A
            // module missing from it shows no details.
            if (_topologyDesignerController.GetAllModuleDefinitionsForDSPType(DSP_TYPE.ADSP, out moduleDefinitionsList))
            {
                _moduleDefinitionsList = moduleDefinitionsList;
            }

            _addCommand = new RelayCommand(AddCommandExecutor);
            _deleteCommand = new RelayCommand(DeleteCommandExecutor, DeleteCommandPredicate);
            _editCommand = new RelayCommand(EditCommandExecutor, EditCommandPredicate);

            _editSelectedAreasCommand = new RelayCommand(EditSelectedAreasExecutor);
            _isEditingSelectedAreas = false;

            _editAreaInfoViewModelsList = new ObservableCollection<AreaInfoViewModel>();

            _saveAreaChangesCommand = new RelayCommand(SaveAreaChangesCommandExecutor);
            _discardAreaChangesCommand = new RelayCommand(DiscardAreaChangesCommandExecutor);

            _graphControl = new GraphControl { IsSelectionEnabled = true };
            _graphControl.OnNodeSelected += graphControl_OnNodeSelected;
            // The view hosts the visual returned here. The GraphControl itself is kept to feed
            // data and is disposed in Dispose.
            _graphContentControl = _graphControl.GetGraphControl();
        }

        /// <summary>
        /// Dispose Function. Should be called whenever the View Model is not in use.
        /// </summary>
        public void Dispose()
        {
            // Unsubscribing before disposal stops node-selection callbacks from reaching this view
            // model afterwards.
            _graphControl.OnNodeSelected -= graphControl_OnNodeSelected;
            _graphControl.Dispose();
        }

        /// <summary>
        /// Sets the topology area selected in the view
        /// </summary>
        /// <param name="selectedAreaInfoViewModel">Selected Area</param>
        public void OnAreaSelectionChanged(AreaInfoViewModel selectedAreaInfoViewModel)
        {
            _selectedAreaInfoViewModel = selectedAreaInfoViewModel;
            // The graph draws the area's own copy of the topology, found by ID in that area's
            // list, rather than the global definition.
            IAreaDefinition areaDefinition = _areaDefinitionsList.FirstOrDefault(item => item.AreaType == _selectedAreaInfoViewModel.AreaType);
            ITopologyDefinition topologyDefinition = areaDefinition.TopologyDefList.Find(item => item.TopologyID == _selectedTopologyInfoViewModel.TopologyId);
            UpdateGraphControlWithTopologyDefinition(topologyDefinition);
        }

        /// <summary>
        /// Adds a new topology to the lists maintained
        /// </summary>
        /// <param name="topologyDefinition">Topology Definition to be added</param>
        public void AddTopologyToDefinitions(ITopologyDefinition topologyDefinition)
        {
            // A new topology goes into the global list and the view list only. It belongs to no
            // area until areas are saved for it.
            _topologyDefinitionsList.Add(topologyDefinition);
            _topologyInfoViewModelsList.Add(new TopologyInfoViewModel(topologyDefinition));
        }

        /// <summary>
        /// Replaces a topology in the lists maintained
        /// </summary>
        /// <param name="oldTopologyDefinition">Old Topology Definition to be replaced</param>
        /// <param name="newTopologyDefinition">New Topology Definition to be added</param>
        public void ReplaceTopologyDefinition(ITopologyDefinition oldTopologyDefinition, ITopologyDefinition newTopologyDefinition)
        {
            // Both lists are matched by ID, and the replacement is appended at the end, so a
            // replaced topology moves to the bottom of the list.
            ITopologyDefinition oldTopologyDef = _topologyDefinitionsList.FirstOrDefault(item => item.TopologyID == oldTopologyDefinition.TopologyID);
            _topologyDefinitionsList.Remove(oldTopologyDef);
            TopologyInfoViewModel oldTopologyInfoViewModel = _topologyInfoViewModelsList.FirstOrDefault(item => item.TopologyId == oldTopologyDefinition.TopologyID);
            _topologyInfoViewModelsList.Remove(oldTopologyInfoViewModel);
            AddTopologyToDefinitions(newTopologyDefinition);
        }

        /// <summary>
        /// Edits topology defintion in the lists maintained
        /// </summary>
        /// <param name="topologyDefinition">Topology Definition to be edited</param>
        /// <param name="areaType">Area type in which the topology is selected/replaced</param>
        public void EditTopology(ITopologyDefinition topologyDefinition, AREA areaType)
        {
            // The sequence is copied once, so every definition updated below receives the same
            // snapshot of the edited module order.
            List<ModuleSequenceInfo> moduleSeqInfoList = topologyDefinition.ModuleSequenceList.ToList();
            var selectedTopologyId = topologyDefinition.TopologyID;

            //update selected topology definition
            var oldTopologyDef = _topologyDefinitionsList.FirstOrDefault(item => item.TopologyID == selectedTopologyId);

            // A topology absent from the global list is skipped here without error.
            if(oldTopologyDef != null)
            {
                oldTopologyDef.UpdateBlockListSequence(moduleSeqInfoList);
            }

            //update old topology definition in all areas if topology is global
            if (areaType != AREA.UNKNOWN && _selectedAreaInfoViewModel != null && _selectedAreaInfoViewModel.AreaType == areaType)
            {
                // This branch runs only when the edit came for a real area, not the UNKNOWN
                // value used for unused topologies, and that area is still the selected one. Every
                // area's copy with the same ID then gets the new module order, not just the
                // selected area's copy.
                foreach (IAreaDefinition areaDefinition in _areaDefinitionsList)
                {
                    List<ITopologyDefinition> topologyDefinitionList = areaDefinition.TopologyDefList;
                    oldTopologyDef = topologyDefinitionList.FirstOrDefault(item => item.TopologyID == selectedTopologyId);

                    if(oldTopologyDef != null)
                    {
                        oldTopologyDef.UpdateBlockListSequence(moduleSeqInfoList);
                    }
                }

                //remove old topology def and replace it with new topology def
                List<ITopologyDefinition> topologyDefList = _selectedAreaInfoViewModel.AreaDefinition.TopologyDefList;
                // In the selected area the stored copy is replaced by the passed object itself. It
                // is appended at the end of that area's list, so that area now holds the caller's
                // definition.
                var oldTopologyDefinition = topologyDefList.Find(item => item.TopologyID == selectedTopologyId);
                _selectedAreaInfoViewModel.AreaDefinition.TopologyDefList.Remove(oldTopologyDefinition);
                _selectedAreaInfoViewModel.AreaDefinition.TopologyDefList.Add(topologyDefinition);

                UpdateGraphControlWithTopologyDefinition(topologyDefinition);
            }
            else
            {
                // Otherwise the graph shows the global definition found at the top, not the passed
                // object.
                UpdateGraphControlWithTopologyDefinition(oldTopologyDef);
            }
        }

        /// <summary>
        /// Select topology based on topology Id
        /// </summary>
        /// <param name="topologyId">Topology Id</param>
        public void SelectTopology(uint topologyId)
        {
            // An ID not in the list selects null, which empties the area list.
            TopologyInfoViewModel topologyInfoViewModel = _topologyInfoViewModelsList.FirstOrDefault(item => item.TopologyId == topologyId);
            SelectedTopologyInfoViewModel = topologyInfoViewModel;
        }

        /// <summary>
        /// Sets the one time parameter of the owner window
        /// </summary>
        /// <param name="ownerWindow">Owner Window</param>
        public void SetWindowHandle(Window ownerWindow)
        {
            _ownerWindow = ownerWindow;
        }

        /// <summary>
        /// Function defined to update the graph control with corresponding topology definition
        /// </summary>
        /// <param name="topologyDefinition">Selected Topology Definition</param>
        private void UpdateGraphControlWithTopologyDefinition(ITopologyDefinition topologyDefinition)
        {
            List<uint> disabledModuleContent;
            // Disabled module content is fetched from the host on every redraw, so the graph
            // follows the host's current state.
            _topologyDesignerController.GetDisabledModuleContent(out disabledModuleContent);
            IGraphInfo graphInfo;
            GraphUtility.GetGraphDefinitionFromTopologyDefinition(topologyDefinition, _moduleDefinitionsList, disabledModuleContent, out graphInfo);

            // When no graph info is produced, the graph keeps its previous drawing.
            if (graphInfo != null)
            {
                _graphControl.SetGraphData(graphInfo);
                _graphControl.Refresh();
            }
        }

        /// <summary>
        ///  Add Command Executor
        /// </summary>
        private void AddCommandExecutor(object obj)
        {
            AddNewTopology();
        }

        /// <summary>
        ///  Delete Command Executor
        /// </summary>
        private void DeleteCommandExecutor(object obj)
        {
            //delete topology background thread.
            BackgroundWorker deleteTopologyThread = new BackgroundWorker();
            // The delete runs on a worker thread, and every dialog, cursor change and
            // view-collection update it makes goes through _ownerWindow.Dispatcher, so
            // SetWindowHandle must have been called before this command is used.
            deleteTopologyThread.DoWork += DeleteSelectedTopology;
            deleteTopologyThread.RunWorkerAsync();
        }

        /// <summary>
        /// Delete Command Predicate
        /// </summary>
        private bool DeleteCommandPredicate(object obj)
        {
            return IsTopologySelected();
        }

        /// <summary>
        ///  Edit Command Executor
        /// </summary>
        private void EditCommandExecutor(object obj)
        {
            StartEditingTopology();
        }

        /// <summary>
        /// Edit Command Predicate
        /// </summary>
        private bool EditCommandPredicate(object obj)
        {
            // Only custom topologies can be edited, while delete needs just a selection.
            return IsTopologySelected() && SelectedTopologyInfoViewModel.IsCustomTopology;
        }

        /// <summary>
        /// Edit Selected Areas Executor
        /// </summary>
        private void EditSelectedAreasExecutor(object obj)
        {
            EditSelectedAreas();
        }

        /// <summary>
        /// Save Area Changes Command Executor
        /// </summary>
        private void SaveAreaChangesCommandExecutor(object obj)
        {
            //save area changes background thread.
            BackgroundWorker saveAreaChangesThread = new BackgroundWorker();
            // Like delete, this runs on a worker thread and needs the owner window set: host calls
            // happen off the UI thread, and dialogs are shown through the window's dispatcher.
            saveAreaChangesThread.DoWork += SaveAreaChanges;
            saveAreaChangesThread.RunWorkerAsync();
        }

        /// <summary>
        /// Discard Area Changes Command Executor
        /// </summary>
        private void DiscardAreaChangesCommandExecutor(object obj)
        {
            DiscardAreaChanges();
        }

        /// <summary>
        /// Handles Node Selection Event of the graph control.
        /// </summary>
        private void graphControl_OnNodeSelected(INode selectedNode)
        {
            // A null node clears the module details.
            if (selectedNode == null)
            {
                SelectedModuleInfoViewModel = null;
                return;
            }

            var moduleNodeTag = selectedNode.Tag as ModuleNodeTag;

            // Nodes whose Tag is not a ModuleNodeTag, and modules missing from the loaded
            // definitions, leave the previous details in place.
            if (moduleNodeTag == null)
            {
                return;
            }

            uint moduleId = moduleNodeTag.ModuleDescription.ModuleId;
            IModuleDefinition moduleDefinition = _moduleDefinitionsList.FirstOrDefault(item => item.ModuleId == moduleId);

            if (moduleDefinition == null)
            {
                return;
            }

            // The details shown here are read-only: proc and instance IDs cannot be edited and the
            // update button is hidden.
            SelectedModuleInfoViewModel = new ModuleInfoViewModel(moduleDefinition, moduleNodeTag.ModuleDescription, moduleNodeTag.ModuleSeqInfo, _procIdsList)
            {
                IsProcIdEditable = false,
                IsInstanceIdEditable = false,
                UpdateButtonVisibility = Visibility.Collapsed
            };

            // Module types are narrowed to the selected area only when one is selected. Otherwise
            // the list stays as ModuleInfoViewModel set it.
            if (_selectedAreaInfoViewModel != null)  
            {
                SelectedModuleInfoViewModel.ModuleTypesList = AreaUtility.GetNameModuleTypePairsList(_selectedAreaInfoViewModel.AreaType);
            }

            // The selected type is matched on VocoderModuleType and is null when the list has no
            // match.
            SelectedModuleInfoViewModel.SelectedModuleType = SelectedModuleInfoViewModel.ModuleTypesList.FirstOrDefault(item => item.VocoderModuleType == moduleNodeTag.ModuleDescription.VocoderModuleType);
        }

        /// <summary>
        /// Handler for SelectedTopologyInfoViewModel property change event
        /// </summary>
        private void OnSelectedTopologyViewModelChanged()
        {
            // The list is cleared first, so a null selection or missing area definitions leave an
            // empty area list.
            _areaInfoViewModelsList.Clear();

            if (_selectedTopologyInfoViewModel == null)
            {
                return;
            }

            if (_areaDefinitionsList == null)
            {
                return;
            }

            uint selectedTopologyId = _selectedTopologyInfoViewModel.TopologyId;

            foreach (IAreaDefinition areaDefinition in _areaDefinitionsList)
            {
                var topologyDefList = areaDefinition.TopologyDefList;
                if (topologyDefList.FirstOrDefault(item => item.TopologyID == selectedTopologyId) != null)
                {
                    _areaInfoViewModelsList.Add(new AreaInfoViewModel(areaDefinition, true));
                }
            }

            ITopologyDefinition topologyDefinition = null;

            // A topology that belongs to no area is drawn from the global list. Clearing the
            // selected area is what routes Edit to OnEditUnusedTopologyRequested and leaves module
            // types unnarrowed.
            if (_areaInfoViewModelsList.Count == 0)
            {
                topologyDefinition = _topologyDefinitionsList.FirstOrDefault(item => item.TopologyID == _selectedTopologyInfoViewModel.TopologyId);
                _selectedAreaInfoViewModel = null;
            }
            else
            {
                // Otherwise the first area holding the topology becomes the selected one, and the
                // graph draws that area's copy.
                _selectedAreaInfoViewModel = _areaInfoViewModelsList.FirstOrDefault();
                _selectedAreaInfoViewModel.IsSelected = true;

                IAreaDefinition areaDefinition =  _areaDefinitionsList.FirstOrDefault(item => item.AreaType == _selectedAreaInfoViewModel.AreaType);
                topologyDefinition = areaDefinition.TopologyDefList.Find(item => item.TopologyID == _selectedTopologyInfoViewModel.TopologyId);
            }

            UpdateGraphControlWithTopologyDefinition(topologyDefinition);
        }

        /// <summary>
        /// Handler for SelectedModuleInfoViewModel property change event
        /// </summary>
        private void OnSelectedModuleInfoViewModelChanged()
        {
            // The flag is set at construction and cleared here. OnShowModuleInfoRequested
            // therefore fires only for the very first module selection change, even when that
            // change is to null.
            if (_isFirstTimeFlag)
            {
                // Raising the event when the selection changed for the first time
                // to perform any module specific updates by external entities.
                if (OnShowModuleInfoRequested != null)
                {
                    OnShowModuleInfoRequested(this, new EventArgs());
                }
                _isFirstTimeFlag = false;
            }
        }

        /// <summary>
        /// Function to edit selected areas
        /// </summary>
        private void EditSelectedAreas()
        {
            if (!IsTopologySelected())
            {
                return;
            }

            IsEditingSelectedAreas = true;
            var selectedTopologyId = _selectedTopologyInfoViewModel.TopologyId;
            var topologyDirection = _selectedTopologyInfoViewModel.TopologyDirection;
            // Only areas valid for the topology's direction are offered for editing.
            var validAreas = AreaUtility.GetAreasBasedOnTopologyDirection(topologyDirection);
            _editAreaInfoViewModelsList.Clear();

            foreach (IAreaDefinition areaDefinition in _areaDefinitionsList)
            {
                if (validAreas.Contains(areaDefinition.AreaType))
                {
                    // In-use status is read from the host when editing starts and is not checked
                    // again on save.
                    bool isTopologyInUse = _topologyDesignerController.IsTopologyInUse(areaDefinition.AreaType, selectedTopologyId);
                    AreaInfoViewModel editAreaInfoViewModel = new AreaInfoViewModel(areaDefinition, !isTopologyInUse);
                    List<ITopologyDefinition> topologyDefList = areaDefinition.TopologyDefList;

                    // An area starts ticked when it currently holds a copy with this ID.
                    if (topologyDefList.FirstOrDefault(item => item.TopologyID == selectedTopologyId) != null)
                    {
                        editAreaInfoViewModel.IsSelected = true;
                    }
                    else
                    {
                        editAreaInfoViewModel.IsSelected = false;
                    }

                    _editAreaInfoViewModelsList.Add(editAreaInfoViewModel);
                }
            }
        }

        /// <summary>
        /// Function to save Area Changes
        /// </summary>
        private void SaveAreaChanges(object sender, DoWorkEventArgs e)
        {
            IsBackgroundProcessInProgess = true;
            // Editing mode is left as soon as the save starts, before any host call has finished.
            IsEditingSelectedAreas = false;
            var selectedTopologyId = _selectedTopologyInfoViewModel.TopologyId;

            foreach (AreaInfoViewModel editAreaInfoViewModel in _editAreaInfoViewModelsList)
            {
                IAreaDefinition areaDefinition = _areaDefinitionsList.FirstOrDefault(item => item.AreaType == editAreaInfoViewModel.AreaType);

                if (editAreaInfoViewModel.IsSelected)
                {
                    //Add if topology is not already present
                    List<ITopologyDefinition> topologyDefList = areaDefinition.TopologyDefList;
                    
                    // An area that already holds the topology is left alone, so saving with an
                    // unchanged selection makes no host call for it.
                    if (topologyDefList.Find(item => item.TopologyID == selectedTopologyId) == null)
                    {
                        // Each area receives its own clone, not the shared definition. That is why
                        // area lists are always searched by TopologyID, and why an area's copy can
                        // differ from the global definition.
                        ITopologyDefinition topologyDefinition = _selectedTopologyInfoViewModel.TopologyDefinition.Clone();

                        // The host is updated first and the local area list only on success. On
                        // failure the error is shown and the loop moves on, so one failing area
                        // does not stop the others.
                        if (!HostFunctionsUtility.AddTopologyToArea(_topologyDesignerController, areaDefinition.AreaType, topologyDefinition))
                        {
                            // Invoke blocks this worker until the message box is closed, so
                            // several failures are reported one after another in loop order.
                            _ownerWindow.Dispatcher.Invoke(() =>
                            {
                                MessageBox.Show(_ownerWindow, "Unable to Add " + topologyDefinition.TopologyName + " Topology to " + areaDefinition.AreaName
                                    + " Area", WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
                            }, DispatcherPriority.Input);
                            continue;
                        }

                        areaDefinition.TopologyDefList.Add(topologyDefinition);
                    }
                }
                else
                {
                    //Remove if topology is already present
                    List<ITopologyDefinition> topologyDefList = areaDefinition.TopologyDefList;

                    // Only areas that currently hold the topology are sent a removal request;
                    // unticked areas that never had it are skipped.
                    if (topologyDefList.Find(item => item.TopologyID == selectedTopologyId) != null)
                    {
                        List<ITopologyDefinition> linkedTopologyDefList = areaDefinition.TopologyDefList;
                        ITopologyDefinition linkedTopologyDefinition = linkedTopologyDefList.Find(item => item.TopologyID == selectedTopologyId);

                        if (!HostFunctionsUtility.RemoveTopologyFromArea(_topologyDesignerController, areaDefinition.AreaType, linkedTopologyDefinition))
                        {
                            _ownerWindow.Dispatcher.Invoke(() =>
                            {
                                MessageBox.Show(_ownerWindow, "Unable to Remove " + linkedTopologyDefinition.TopologyName + " Topology from " + areaDefinition.AreaName
                                    + " Area", WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
                            }, DispatcherPriority.Input);
                        }
                        else
                        {
                            areaDefinition.TopologyDefList.Remove(linkedTopologyDefinition);
                        }
                    }
                }
            }

            IsBackgroundProcessInProgess = false;
            // Rebuilding the area list runs on the UI thread because it clears and refills a bound
            // ObservableCollection and redraws the graph. It also reselects the first area the
            // topology now belongs to.
            _ownerWindow.Dispatcher.Invoke(() => OnSelectedTopologyViewModelChanged());
        }

        /// <summary>
        /// Function to discard Area Changes
        /// </summary>
        private void DiscardAreaChanges()
        {
            // Discarding only leaves edit mode. No area definition was touched while editing, and
            // the edit list is rebuilt on the next edit.
            IsEditingSelectedAreas = false;
        }

        /// <summary>
        /// Check the current State if Topology is present or not
        /// </summary>
        private bool IsTopologySelected()
        {
            return (_selectedTopologyInfoViewModel != null);
        }

        /// <summary>
        /// Add a new topology to the current collection
        /// </summary>
        private void AddNewTopology()
        {
            if(OnAddTopologyRequested != null)
            {
                OnAddTopologyRequested(this, new EventArgs());
            }
        }

        /// <summary>
        /// Edit the target topology 
        /// </summary>
        private void StartEditingTopology()
        {
            // An area is selected whenever the topology belongs to at least one area, so this
            // branch edits that area's own copy. A topology that belongs to no area takes the
            // unused branch below.
            if ((_selectedAreaInfoViewModel != null) && (OnEditTopologyRequested != null))
            {
                // UNKNOWN stands for no particular area here, matching the value EditTopology
                // checks for.
                AREA areaType = AREA.UNKNOWN;
                ITopologyDefinition selectedTopologyDefinitionToEdit = _selectedTopologyInfoViewModel.TopologyDefinition;

                if (_selectedAreaInfoViewModel != null)
                {
                    areaType = _selectedAreaInfoViewModel.AreaType;
                    var topologyDefList = _selectedAreaInfoViewModel.AreaDefinition.TopologyDefList;
                    // The lookup is by ID in the selected area's list, so the editor receives that
                    // area's clone rather than the global definition.
                    selectedTopologyDefinitionToEdit = topologyDefList.Find(item=>item.TopologyID == _selectedTopologyInfoViewModel.TopologyDefinition.TopologyID);
                }
               
                OnEditTopologyRequested(this, new TopologyModifiedEventArgs(areaType, selectedTopologyDefinitionToEdit));
            }
            else if (_selectedAreaInfoViewModel == null && OnEditUnusedTopologyRequested != null)
            {
                // An unused topology is edited as the global definition together with the
                // UNKNOWN value.
                OnEditUnusedTopologyRequested(this, new TopologyModifiedEventArgs(AREA.UNKNOWN, _selectedTopologyInfoViewModel.TopologyDefinition));
            }
        }

        /// <summary>
        /// Delete the selected topology 
        /// </summary>
        private void DeleteSelectedTopology(object sender, DoWorkEventArgs e)
        {
            if (SelectedTopologyInfoViewModel == null)
            {
                return;
            }

            // The result starts as No and Invoke blocks until the dialog closes, so only an
            // explicit Yes continues.
            MessageBoxResult result = MessageBoxResult.No;

            // Only the selected area is checked for use. The stronger warning about devices being
            // reset to None Topology appears only when the host reports use there, and with no
            // area selected the plain confirmation is shown.
            if(_selectedAreaInfoViewModel != null && _topologyDesignerController.IsTopologyInUse(_selectedAreaInfoViewModel.AreaType, SelectedTopologyInfoViewModel.TopologyId))
            {
                _ownerWindow.Dispatcher.Invoke(() =>
                {
                    result = MessageBox.Show(_ownerWindow, "Are you sure you want to delete the " + _selectedTopologyInfoViewModel.TopologyName + " Topology. " +
                                                            "This will reset the assigned devices Topology to None Topology which shall clear all the calibration data.", WINDOW_TITLE, MessageBoxButton.YesNo, 
                                                            MessageBoxImage.Question);
                },DispatcherPriority.Input);
            }
            else
            {
                _ownerWindow.Dispatcher.Invoke(() =>
                {
                    result = MessageBox.Show(_ownerWindow, "Are you sure you want to delete the " + _selectedTopologyInfoViewModel.TopologyName + " Topology.",
                    WINDOW_TITLE, MessageBoxButton.YesNo, MessageBoxImage.Question);
                },DispatcherPriority.Input);
            }
            
            if (result == MessageBoxResult.No)
            {
                return;
            }

            var selectedTopologyId = _selectedTopologyInfoViewModel.TopologyId;
            ITopologyDefinition topologyDefinition = _topologyDefinitionsList.FirstOrDefault(item => item.TopologyID == selectedTopologyId);

            // A topology not found in the global list is not deleted.
            if (topologyDefinition == null)
            {
                return;
            }
            IsBackgroundProcessInProgess = true;

            // The wait cursor is set and cleared through the dispatcher because this method runs
            // off the UI thread.
            _ownerWindow.Dispatcher.Invoke((Action)(() => Mouse.OverrideCursor = Cursors.Wait), DispatcherPriority.Background);
            bool success = HostFunctionsUtility.DeleteTopologyDefinition(_topologyDesignerController, topologyDefinition);
            _ownerWindow.Dispatcher.Invoke((Action)(() => Mouse.OverrideCursor = null), DispatcherPriority.Background);

            IsBackgroundProcessInProgess = false;
            if (!success)
            {
                _ownerWindow.Dispatcher.Invoke(() =>
                {
                    MessageBox.Show(_ownerWindow, "Unable to Delete Topology from QACT Definitions", WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
                }, DispatcherPriority.Input);

                return;
            }
            // Local lists change only after the host delete succeeded, and every area's copy with
            // this ID is removed as well.
            _topologyDefinitionsList.Remove(topologyDefinition);

            foreach (IAreaDefinition areaDefinition in _areaDefinitionsList)
            {
                var topologyDefList = areaDefinition.TopologyDefList;
                topologyDefList.RemoveAll(item => item.TopologyID == selectedTopologyId);
            }

            // The bound view collection is changed on the UI thread.
            _ownerWindow.Dispatcher.Invoke(() =>
            {
                // To update the view. 
                _topologyInfoViewModelsList.Remove(_selectedTopologyInfoViewModel);
            }, DispatcherPriority.Background);
        }

        #endregion Methods

        #region Private Data Members

        /// <summary>
        /// Owner Window
        /// </summary>
        private Window _ownerWindow;
            
        /// <summary>
        /// Topology Designer Controller
        /// </summary>
        private ITopologyDesignerController _topologyDesignerController;

        /// <summary>
        /// Module Definitions List
        /// </summary>
        private IList<IModuleDefinition> _moduleDefinitionsList;

        /// <summary>
        /// Topology Definitions List
        /// </summary>
        private IList<ITopologyDefinition> _topologyDefinitionsList;

        /// <summary>
        /// Area Definitions List
        /// </summary>
        private IList<IAreaDefinition> _areaDefinitionsList;

        /// <summary>
        /// Proc Ids List
        /// </summary>
        private IList<NameIdPair> _procIdsList;

        /// <summary>
        /// Selected Area Info ViewModel
        /// </summary>
        private AreaInfoViewModel _selectedAreaInfoViewModel;

        /// <summary>
        /// Graph Control Object to draw the component modules.
        /// </summary>
        private IGraphControl _graphControl;

        /// <summary>
        /// is loaded first or not.
        /// </summary>
        private bool _isFirstTimeFlag;

        /// <summary>
        /// is Background process in progress or not.
        /// </summary>
        private bool _isBackgroundProcessInProgess;

        /// <summary>
        /// TopologyInfoViewModelsList
        /// </summary>
        private ObservableCollection<TopologyInfoViewModel> _topologyInfoViewModelsList;

        /// <summary>
        /// Filter Area InfoViewModels
        /// </summary>
        private ObservableCollection<AreaInfoViewModel> _filterAreaInfoViewModels;

        /// <summary>
        /// Topology Directions
        /// </summary>
        private List<TOPOLOGY_DIRECTION> _topologyDirections;

        /// <summary>
        /// Selected Topology Info ViewModels
        /// </summary>
        private TopologyInfoViewModel _selectedTopologyInfoViewModel;

        /// <summary>
        ///  Area Info View Models List
        /// </summary>
        private ObservableCollection<AreaInfoViewModel> _areaInfoViewModelsList;

        /// <summary>
        ///  Graph Control visual container
        /// </summary>
        private Control _graphContentControl;
        
        /// <summary>
        ///  Module Info ViewModel
        /// </summary>
        private ModuleInfoViewModel _selectedModuleInfoViewModel;

        /// <summary>
        /// is Editing Selected Areas or not
        /// </summary>
        private bool _isEditingSelectedAreas;

        /// <summary>
        /// Edit AreaInfo ViewModels List
        /// </summary>
        private ObservableCollection<AreaInfoViewModel> _editAreaInfoViewModelsList;

        /// <summary>
        /// Edit Selected Areas Command
        /// </summary>
        private ICommand _editSelectedAreasCommand;

        /// <summary>
        /// Save Area Changes Command
        /// </summary>
        private ICommand _saveAreaChangesCommand;

        /// <summary>
        /// Discard Area Changes Command
        /// </summary>
        private ICommand _discardAreaChangesCommand;

        /// <summary>
        /// Add Command
        /// </summary>
        private ICommand _addCommand;

        /// <summary>
        /// Delete Command
        /// </summary>
        private ICommand _deleteCommand;

        /// <summary>
        /// Edit Command
        /// </summary>
        private ICommand _editCommand;
        
        #endregion Private Data Members
    }

    #endregion Class TopologyDesignerControlViewModel
}
