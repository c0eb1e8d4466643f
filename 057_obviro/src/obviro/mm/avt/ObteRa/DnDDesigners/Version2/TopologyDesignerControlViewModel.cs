/*
 * Lets the user view and manage signal-processing topologies and the areas they are assigned to.
 * At construction it loads processor ids and the topology, area and module definitions from the
 * injected controller. It exposes them as bound lists and commands, and it draws the chosen
 * topology in a graph control. Selecting a topology rebuilds the list of areas that hold it and
 * redraws the graph from the first such area's copy, or from the master definition when no area
 * holds it. Add and edit requests go to the host through events, and the results come back through
 * AddTopologyToDefinitions, ReplaceTopologyDefinition and EditTopology. Delete and area saves run
 * on BackgroundWorker threads and reach the UI through the owner window's Dispatcher, so
 * SetWindowHandle must be called before either command runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using obviro.mm.avt.DragNDropGraphControl.Controls;
using obviro.mm.avt.DragNDropGraphControl.Interfaces;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.AreaDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;

using Dispatcher = System.Windows.Threading.Dispatcher;
using DispatcherPriority = System.Windows.Threading.DispatcherPriority;

namespace obviro.mm.avt.ObteRa.DnDDesigners.Version2
{
    /// <summary>
    /// The collection properties are assigned once during initialisation and never replaced, so
    /// they raise no PropertyChanged of their own; the view sees updates only through the
    /// collections' own change events.
    /// </summary>
    internal class TopologyDesignerControlViewModel : INotifyPropertyChanged, IDisposable
    {
        #region Constants
        /// <summary>
        /// Used as the caption of every message box this class shows.
        /// </summary>
        private const string WINDOW_TITLE = "Topology Designer";
        #endregion

        #region Private Members

        /// <summary>
        /// Stays null until SetWindowHandle is called. Worker-thread code uses its Dispatcher to
        /// show message boxes, switch the cursor and change bound collections on the UI thread.
        /// </summary>
        private Window _ownerWindow;
        private ITopologyDesignerController _topologyDesignerController;

        /// <summary>
        /// Keyed by DSP_TYPE; a selected node's proc id, cast to DSP_TYPE, picks the list to
        /// search, and the whole dictionary is passed to graph conversion. It stays null when the
        /// controller's call fails.
        /// </summary>
        private Dictionary<DSP_TYPE, IList<IModuleDefinition>> _moduleDefinitionsList;
        /// <summary>
        /// Master list of all topology definitions, including UNKNOWN-direction ones that are not
        /// shown. Area definitions keep their own TopologyDefList, matched to this list by
        /// TopologyID.
        /// </summary>
        private IList<ITopologyDefinition> _topologyDefinitionsList;
        /// <summary>
        /// Each entry carries the TopologyDefList assigned to that area, and entries are looked up
        /// by AreaType throughout the class.
        /// </summary>
        private IList<IAreaDefinition> _areaDefinitionsList;
        /// <summary>
        /// Name/id pairs handed to every ModuleInfoViewModel; null when the controller's call fails
        /// or returns a null map.
        /// </summary>
        private IList<NameIdPair> _procIdsList;

        /// <summary>
        /// The area whose copy of the selected topology is drawn, edited and checked for in-use
        /// status on delete; null when the selected topology belongs to no area.
        /// </summary>
        private AreaInfoViewModel _selectedAreaInfoViewModel;
        private IGraphControl _graphControl;
        /// <summary>
        /// Allows OnShowModuleInfoRequested to fire only on the first change of
        /// SelectedModuleInfoViewModel after construction.
        /// </summary>
        private bool _isFirstTimeFlag;
        #endregion

        #region Properties

        /// <summary>
        /// Written from BackgroundWorker threads during delete and save; the notification is raised
        /// on the calling thread without going through the dispatcher.
        /// </summary>
        public bool IsBackgroundProcessInProgess
        {
            get { return _isBackgroundProcessInProgess; }
            set
            {
                _isBackgroundProcessInProgess = value;
                RaisePropertyChanged("IsBackgroundProcessInProgess");
            }
        }

        #region TopologyInfoViewModel Associated Properties

        private ObservableCollection<TopologyInfoViewModel> _topologyInfoViewModelsList;
        private bool _isBackgroundProcessInProgess;

        /// <summary>
        /// Filled at load from non-UNKNOWN definitions, then kept in step by
        /// AddTopologyToDefinitions, ReplaceTopologyDefinition and delete.
        /// </summary>
        public ObservableCollection<TopologyInfoViewModel> TopologyInfoViewModelsList
        {
            get
            {
                return _topologyInfoViewModelsList;
            }
        }
        #endregion

        #region FilterAreaInfoViewModels Associated Properties

        private ObservableCollection<AreaInfoViewModel> _filterAreaInfoViewModels;

        /// <summary>
        /// Holds an "All Areas" entry with AREA.UNKNOWN first, then one entry per area definition;
        /// it stays empty if the controller fails to supply areas.
        /// </summary>
        public ObservableCollection<AreaInfoViewModel> FilterAreaInfoViewModels
        {
            get
            {
                return _filterAreaInfoViewModels;
            }
        }
        #endregion

        #region TopologyDirections Associated Properties

        private List<TOPOLOGY_DIRECTION> _topologyDirections;

        public List<TOPOLOGY_DIRECTION> TopologyDirections
        {
            get
            {
                return _topologyDirections;
            }
        }
        #endregion

        #region SelectedTopologyInfoViewModel Associated Properties

        private TopologyInfoViewModel _selectedTopologyInfoViewModel;

        public TopologyInfoViewModel SelectedTopologyInfoViewModel
        {
            get
            {
                return _selectedTopologyInfoViewModel;
            }

            // Setting a value, even the same one again, reruns the area-list rebuild and graph
            // redraw before the notification is raised.
            set
            {
                _selectedTopologyInfoViewModel = value;
                OnSelectedTopologyViewModelChanged();
                RaisePropertyChanged("SelectedTopologyInfoViewModel");
            }
        }
        #endregion

        #region AreaInfoViewModelsList Associated Properties

        /// <summary>
        /// Rebuilt on each topology selection with only the areas whose TopologyDefList contains
        /// the selected topology id.
        /// </summary>
        private ObservableCollection<AreaInfoViewModel> _areaInfoViewModelsList;

        public ObservableCollection<AreaInfoViewModel> AreaInfoViewModelsList
        {
            get
            {
                return _areaInfoViewModelsList;
            }
        }
        #endregion

        #region GraphContentControl Associated Properties

        private System.Windows.Controls.Control _graphContentControl;

        /// <summary>
        /// The WPF element produced by the graph control, intended to be hosted as content in the
        /// view.
        /// </summary>
        public System.Windows.Controls.Control GraphContentControl
        {
            get
            {
                return _graphContentControl;
            }
        }
        #endregion

        #region SelectedModuleInfoViewModel Associated Properties

        private ModuleInfoViewModel _selectedModuleInfoViewModel;

        public ModuleInfoViewModel SelectedModuleInfoViewModel
        {
            get
            {
                return _selectedModuleInfoViewModel;
            }

            // The change handler runs before notification, so the very first assignment, even a
            // null one from deselecting a node, is the one that raises OnShowModuleInfoRequested.
            set
            {
                _selectedModuleInfoViewModel = value;
                OnSelectedModuleInfoViewModelChanged();
                RaisePropertyChanged("SelectedModuleInfoViewModel");
            }
        }
        #endregion

        #region IsEditingSelectedAreas Associated Properties
        private bool _isEditingSelectedAreas;

        /// <summary>
        /// True while the area checklist is open; EditSelectedAreas sets it, and both save and
        /// discard clear it.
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
        #endregion

        #region EditAreaInfoViewModelsList Associated Properties
        /// <summary>
        /// Rebuilt by EditSelectedAreas and read by SaveAreaChanges; each entry's IsSelected is the
        /// user's checked state.
        /// </summary>
        private ObservableCollection<AreaInfoViewModel> _editAreaInfoViewModelsList;

        public ObservableCollection<AreaInfoViewModel> EditAreaInfoViewModelsList
        {
            get
            {
                return _editAreaInfoViewModelsList;
            }
        }
        #endregion

        #region EditSelectedAreasCommand Associated Properties

        private ICommand _editSelectedAreasCommand;

        public ICommand EditSelectedAreasCommand
        {
            get
            {
                return _editSelectedAreasCommand;
            }
        }
        #endregion

        #region SaveAreaChangesCommand Associated Properties
        private ICommand _saveAreaChangesCommand;

        public ICommand SaveAreaChangesCommand
        {
            get
            {
                return _saveAreaChangesCommand;
            }
        }
        #endregion

        #region DiscardAreaChangesCommand Associated Properties
        private ICommand _discardAreaChangesCommand;

        public ICommand DiscardAreaChangesCommand
        {
            get
            {
                return _discardAreaChangesCommand;
            }
        }
        #endregion

        #region AddCommand Associated Properties
        private ICommand _addCommand;

        public ICommand AddCommand
        {
            get
            {
                return _addCommand;
            }
        }
        #endregion

        #region DeleteCommand Associated Properties
        private ICommand _deleteCommand;

        public ICommand DeleteCommand
        {
            get
            {
                return _deleteCommand;
            }
        }
        #endregion

        #region EditCommand Associated Properties
        private ICommand _editCommand;

        public ICommand EditCommand
        {
            get
            {
                return _editCommand;
            }
        }
        #endregion

        #endregion

        #region Events

        /// <summary>
        /// Raised by AddCommand; the view model adds nothing itself, and a new definition enters
        /// the lists only through AddTopologyToDefinitions.
        /// </summary>
        public event EventHandler OnAddTopologyRequested;

        /// <summary>
        /// Raised with the selected area's type and that area's own copy of the topology.
        /// </summary>
        public event EventHandler<TopologyModifiedEventArgs> OnEditTopologyRequested;

        /// <summary>
        /// Raised when no area is selected, with AREA.UNKNOWN and the master definition.
        /// </summary>
        public event EventHandler<TopologyModifiedEventArgs> OnEditUnusedTopologyRequested;

        /// <summary>
        /// Raised at most once per instance, on the first change of the selected module.
        /// </summary>
        public event EventHandler OnShowModuleInfoRequested;
        
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// All loading happens synchronously here. With a null controller, initialisation stops
        /// early, so every list, command and the graph control stay null.
        /// </summary>
        public TopologyDesignerControlViewModel(ITopologyDesignerController topologyDesignerController)
        {
            _topologyDesignerController = topologyDesignerController;
            InitializeViewModel();

        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Each controller getter returns a success flag with an out value. A failed call leaves
        /// only its own field null, and loading continues with the next source. Commands and the
        /// graph control are created last.
        /// </summary>
        private void InitializeViewModel()
        {
            _isFirstTimeFlag = true;

            if (_topologyDesignerController == null)
                return;

            Dictionary<uint, string> procIdMap;

            if (_topologyDesignerController.GetProcIdsList(out procIdMap))
            {
                if (procIdMap != null)
                {
                    // Each map entry becomes one pair in key enumeration order; for example, key 2
                    // with name "X" becomes NameIdPair("X", 2).
                    _procIdsList = new List<NameIdPair>();
                    foreach (var procId in procIdMap.Keys)
                    {
                        _procIdsList.Add(new NameIdPair(procIdMap[procId], procId));
                    }
                }
            }
            // Only TX and RX are offered, which matches the UNKNOWN filter applied
            // when topologies are loaded.
            _topologyDirections = new List<TOPOLOGY_DIRECTION>()
                                      {
                                          TOPOLOGY_DIRECTION.TX,
                                          TOPOLOGY_DIRECTION.RX
                                      };
            _areaInfoViewModelsList = new ObservableCollection<AreaInfoViewModel>();
            _topologyInfoViewModelsList = new ObservableCollection<TopologyInfoViewModel>();
            TopologyInfoViewModel infoViewModel;
            IList<ITopologyDefinition> topologyDefinitionsList;
            if (_topologyDesignerController.GetAllTopologyDefintions(out topologyDefinitionsList))
            {
                _topologyDefinitionsList = topologyDefinitionsList;
                foreach (var topologyDefinition in topologyDefinitionsList)
                {
                    // Topologies with UNKNOWN direction stay in _topologyDefinitionsList but are not
                    // listed in the view.
                    if (topologyDefinition.TopologyDirection == TOPOLOGY_DIRECTION.UNKNOWN)
                        continue;

                    infoViewModel = new TopologyInfoViewModel(topologyDefinition);
                    _topologyInfoViewModelsList.Add(infoViewModel);
                }
            }

            _filterAreaInfoViewModels = new ObservableCollection<AreaInfoViewModel>();
            IList<IAreaDefinition> areaDefinitions;
            if (_topologyDesignerController.GetAllAreaDefintions(out areaDefinitions))
            {
                _areaDefinitionsList = areaDefinitions;
                // The sentinel entry uses AREA.UNKNOWN so that it cannot match a real area type
                // and sits at the top of the filter list.
                _filterAreaInfoViewModels.Add(new AreaInfoViewModel("All Areas", AREA.UNKNOWN, true));
                foreach (var areaDefinition in areaDefinitions)
                {
                    _filterAreaInfoViewModels.Add(new AreaInfoViewModel(areaDefinition, true));
                }

            }
            Dictionary<DSP_TYPE, IList<IModuleDefinition>> moduleDefinitionsList;
            if (_topologyDesignerController.GetAllModuleDefinitons(out moduleDefinitionsList))
            {
                _moduleDefinitionsList = moduleDefinitionsList;
            }
            // Add and the area-edit, save and discard commands have no predicate and are always
            // enabled; delete needs a selected topology, and edit also needs a custom topology.
            _addCommand = new RelayCommand(AddCommandExecutor);
            _deleteCommand = new RelayCommand(DeleteCommandExecutor, DeleteCommandPredicate);

            _editCommand = new RelayCommand(EditCommandExecutor, EditCommandPredicate);

            _editSelectedAreasCommand = new RelayCommand(EditSelectedAreasExecutor);
            _isEditingSelectedAreas = false;
            _editAreaInfoViewModelsList = new ObservableCollection<AreaInfoViewModel>();
            _saveAreaChangesCommand = new RelayCommand(SaveAreaChangesCommandExecutor);
            _discardAreaChangesCommand = new RelayCommand(DiscardAreaChangesCommandExecutor);

            // Selection must be enabled for node clicks to raise OnNodeSelected, which drives the
            // module details pane.
            _graphControl = new GraphControl { IsSelectionEnabled = true };
            _graphControl.OnNodeSelected += graphControl_OnNodeSelected;

            _graphContentControl = _graphControl.GetGraphControl();

        }

        public void Dispose()
        {
            // The handler is detached before disposal so that the graph control no longer
            // references this instance.
            _graphControl.OnNodeSelected -= graphControl_OnNodeSelected;
            _graphControl.Dispose();
        }

        /// <summary>
        /// Method to handle the Area Selection Change event.
        /// </summary>
        public void OnAreaSelectionChanged(AreaInfoViewModel selectedAreaInfoViewModel)
        {
            _selectedAreaInfoViewModel = selectedAreaInfoViewModel;
            // Looks up the area by type, then draws that area's own copy of the currently selected
            // topology, found by TopologyID.
            var areaDefinition = _areaDefinitionsList.FirstOrDefault(item => item.AreaType == _selectedAreaInfoViewModel.AreaType);
            var topologyDefinition = areaDefinition.TopologyDefList.Find(item => item.TopologyID == _selectedTopologyInfoViewModel.TopologyId);
            UpdateGraphControlWithTopologyDefinition(topologyDefinition);
        }

        /// <summary>
        /// Keeps the definition list and the view model list in step. Unlike the initial load, a
        /// UNKNOWN direction is not filtered out here.
        /// </summary>
        public void AddTopologyToDefinitions(ITopologyDefinition topologyDefinition)
        {
            _topologyDefinitionsList.Add(topologyDefinition);
            // The new view model is appended, so the topology appears at the end of the displayed
            // list.
            _topologyInfoViewModelsList.Add(new TopologyInfoViewModel(topologyDefinition));
        }
        
        public void ReplaceTopologyDefinition(ITopologyDefinition oldTopologyDefinition, ITopologyDefinition newTopologyDefinition)
        {
            // Both lists are matched by the old definition's TopologyID. After removal, the new
            // definition is appended, so a replaced topology moves to the end of the displayed
            // list.
            var topologyDefinition = _topologyDefinitionsList.FirstOrDefault(item => item.TopologyID == oldTopologyDefinition.TopologyID);
            _topologyDefinitionsList.Remove(topologyDefinition);
            var topologyInfoVM = _topologyInfoViewModelsList.FirstOrDefault(item => item.TopologyId == oldTopologyDefinition.TopologyID);
            _topologyInfoViewModelsList.Remove(topologyInfoVM);
            AddTopologyToDefinitions(newTopologyDefinition);
        }

        public void EditTopology(ITopologyDefinition topologyDefinition, AREA areaType)
        {
            // The new module sequence is read once with ToList, and the same list is passed to
            // every UpdateBlockListSequence call below.
            var blockListSeq = topologyDefinition.ModuleSequenceList.ToList();
            var selectedTopologyId = topologyDefinition.TopologyID;
            var topologyDef = _topologyDefinitionsList.FirstOrDefault(item => item.TopologyID == selectedTopologyId);
            if (topologyDef != null)
            {
                topologyDef.UpdateBlockListSequence(blockListSeq);
            }

            // Area copies are updated only when the edit came from an area and that area is still
            // the selected one; otherwise only the master definition changes and the master is
            // drawn.
            if (areaType != AREA.UNKNOWN)
            {
                if (_selectedAreaInfoViewModel != null && _selectedAreaInfoViewModel.AreaType == areaType)
                {
                    // Every area holding this topology id gets the new sequence, not only the
                    // selected one.
                    foreach (var aDef in _areaDefinitionsList)
                    {
                        var topologyDefinitionList = aDef.TopologyDefList;
                        topologyDef = topologyDefinitionList.FirstOrDefault(item => item.TopologyID == selectedTopologyId);
                        if (topologyDef != null)
                        {
                            topologyDef.UpdateBlockListSequence(blockListSeq);
                        }

                    }

                    var topologyDefinitionsList = _selectedAreaInfoViewModel.AreaDefinition.TopologyDefList;
                    topologyDef = topologyDefinitionsList.Find(item => item.TopologyID == selectedTopologyId);
                    // Remove followed by Add puts the caller's own object at the end of the
                    // selected area's list, so later Find calls on that area return it.
                    _selectedAreaInfoViewModel.AreaDefinition.TopologyDefList.Remove(topologyDef);
                    _selectedAreaInfoViewModel.AreaDefinition.TopologyDefList.Add(topologyDefinition);
                    UpdateGraphControlWithTopologyDefinition(topologyDefinition);
                }
                else
                {
                    UpdateGraphControlWithTopologyDefinition(topologyDef);
                }
                
            }
            else
            {
                UpdateGraphControlWithTopologyDefinition(topologyDef);
            }
        }

        public void SelectTopology(uint topologyId)
        {

            // If no listed topology has this id, the selection becomes null; the area list is then
            // cleared and the graph keeps its previous drawing.
            var infoViewModel = _topologyInfoViewModelsList.FirstOrDefault(item => item.TopologyId == topologyId);
            SelectedTopologyInfoViewModel = infoViewModel;

        }

        public void SetWindowHandle(Window ownerWindow)
        {
            // Must be set before delete or save runs, because both reach the UI only through this
            // window's Dispatcher.
            _ownerWindow = ownerWindow;
        }


        #region Private methods

        private void UpdateGraphControlWithTopologyDefinition(ITopologyDefinition topologyDefinition)
        {
            List<uint> disabledModuleContent;
            // The disabled-module ids are fetched again on every redraw, so changes on the host
            // side show up in the next drawing.
            _topologyDesignerController.GetDisabledModuleContent(out disabledModuleContent);
            IGraphInfo graphInfo;
            GraphUtility.GetGraphDefinitionFromTopologyDefinition(
                topologyDefinition, _moduleDefinitionsList, disabledModuleContent, out graphInfo);

            // When conversion yields no graph info, the previous drawing stays on screen.
            if (graphInfo != null)
            {
                _graphControl.SetGraphData(graphInfo);
                _graphControl.Refresh();
            }
        }

        #endregion

        #region Command Executors

        private void AddCommandExecutor(object obj)
        {
            AddNewTopology();
        }

        private void DeleteCommandExecutor(object obj)
        {
            // DeleteSelectedTopology runs on a thread-pool thread, which is why its dialogs,
            // cursor changes and list edits all go through _ownerWindow.Dispatcher.
            var worker = new System.ComponentModel.BackgroundWorker();
            worker.DoWork += DeleteSelectedTopology;
            worker.RunWorkerAsync();
        }
        
        private bool DeleteCommandPredicate(object obj)
        {
            return IsTopologySelected();
        }

        private void EditCommandExecutor(object obj)
        {
            StartEditingTopology();
        }

        private bool EditCommandPredicate(object obj)
        {
            // Editing is offered only for custom topologies.
            return IsTopologySelected() && _selectedTopologyInfoViewModel.IsCustomTopology;
        }

        private void EditSelectedAreasExecutor(object obj)
        {
            EditSelectedAreas();
        }

        private void SaveAreaChangesCommandExecutor(object obj)
        {
            // SaveAreaChanges runs on a thread-pool thread so that the host add and remove calls
            // run off the UI thread.
            var worker = new System.ComponentModel.BackgroundWorker();
            worker.DoWork += SaveAreaChanges;
            worker.RunWorkerAsync();
        }

        private void DiscardAreaChangesCommandExecutor(object obj)
        {
            DiscardAreaChanges();
        }

        #endregion

        #region Graph Control Event Handlers

        void graphControl_OnNodeSelected(INode selectedNode)
        {
            // Clicking empty space deselects, which clears the module details.
            if (selectedNode == null)
            {
                SelectedModuleInfoViewModel = null;
                return;
            }

            var nodeTag = selectedNode.Tag as ModuleNodeTag;
            // Nodes whose tag is not a ModuleNodeTag are ignored, and the current module selection
            // is kept.
            if (nodeTag == null)
            {
                return;
            }

            var dspType = DSP_TYPE.ADSP; // default ADSP

            if ((nodeTag.ModuleSeqInfo.ProcId != null))
            {
                // When ProcId is present it is cast straight to DSP_TYPE, so proc ids must use the
                // same numeric values as DSP_TYPE. Without a ProcId, ADSP is used.
                dspType = (DSP_TYPE)(nodeTag.ModuleSeqInfo.ProcId);
            }

            var moduleId = nodeTag.ModuleDescription.ModuleId;
            // An unknown DSP type or module id leaves the previous SelectedModuleInfoViewModel
            // unchanged.
            if (_moduleDefinitionsList.ContainsKey(dspType))
            {
                var moduleDefinitionsList = _moduleDefinitionsList[dspType];
                var moduleDefinition = moduleDefinitionsList.FirstOrDefault(
                    item => item.ModuleId == moduleId);

                if (moduleDefinition == null)
                    return;

                // The details are built read-only: proc id and instance id cannot be edited, and
                // the update button is hidden.
                SelectedModuleInfoViewModel = new ModuleInfoViewModel(
                    moduleDefinition,
                    nodeTag.ModuleDescription,
                    nodeTag.ModuleSeqInfo, _procIdsList)
                                                  {
                                                      IsProcIdEditable = false,
                                                          IsInstanceIdEditable = false,
                                                              UpdateButtonVisibility = Visibility.Collapsed
                                                  };

                // Module type choices are narrowed to the selected area; without an area, the list
                // is whatever ModuleInfoViewModel provides.
                if (_selectedAreaInfoViewModel != null)
                {
                    SelectedModuleInfoViewModel.ModuleTypesList =
                        AreaUtility.GetNameModuleTypePairsList(_selectedAreaInfoViewModel.AreaType);
                }

                // Picks the entry whose vocoder module type matches the node; it is null when none
                // matches.
                SelectedModuleInfoViewModel.SelectedModuleType =
                    SelectedModuleInfoViewModel.ModuleTypesList.
                    FirstOrDefault(item => item.VocoderModuleType == nodeTag.ModuleDescription.VocoderModuleType);
            }
        }

        #endregion

        #region Event handling methods

        /// <summary>
        /// For example, if topology 7 is in areas A and B, in that order in _areaDefinitionsList,
        /// the list becomes [A, B], A is selected and marked, and A's copy of 7 is drawn. If 7 is
        /// in no area, the master definition is drawn and the area selection is cleared.
        /// </summary>
        private void OnSelectedTopologyViewModelChanged()
        {
            // Cleared before the early returns, so stale areas never remain listed after the
            // selection changes.
            _areaInfoViewModelsList.Clear();

            if (_selectedTopologyInfoViewModel == null)
                return;

            if (_areaDefinitionsList == null)
                return;

            var selectedTopologyId = _selectedTopologyInfoViewModel.TopologyId;
            foreach (var areaDefinition in _areaDefinitionsList)
            {
                var topologyDefinitions = areaDefinition.TopologyDefList;
                if (topologyDefinitions.FirstOrDefault(item => item.TopologyID == selectedTopologyId) != null)
                {
                    _areaInfoViewModelsList.Add(new AreaInfoViewModel(areaDefinition, true));
                }
            }

            ITopologyDefinition topologyDefintion = null;
            if (_areaInfoViewModelsList.Count == 0)
            {
                topologyDefintion =
                    _topologyDefinitionsList.FirstOrDefault(item => item.TopologyID == _selectedTopologyInfoViewModel.TopologyId);

                _selectedAreaInfoViewModel = null;
            }
            else
            {
                // The first matching area, in _areaDefinitionsList order, becomes the selected
                // area.
                _selectedAreaInfoViewModel = _areaInfoViewModelsList.FirstOrDefault();
                _selectedAreaInfoViewModel.IsSelected = true;
                var areaDefinition =
                    _areaDefinitionsList.FirstOrDefault(item => item.AreaType == _selectedAreaInfoViewModel.AreaType);
                var topologyDefinitions = areaDefinition.TopologyDefList;
                topologyDefintion = topologyDefinitions.Find(item => item.TopologyID == _selectedTopologyInfoViewModel.TopologyId);
            }
            
            UpdateGraphControlWithTopologyDefinition(topologyDefintion);
        }

        private void OnSelectedModuleInfoViewModelChanged()
        {
            if (_isFirstTimeFlag)
            {
                if (OnShowModuleInfoRequested != null)
                    OnShowModuleInfoRequested(this, new EventArgs());

                // After the first change, later module selections raise nothing here.
                _isFirstTimeFlag = false;
            }
        }

        #endregion

        #region Command methods

        /// <summary>
        /// Does nothing without a selected topology. Only areas valid for the topology's direction
        /// are listed. The second AreaInfoViewModel argument is false where the host reports the
        /// topology in use. Areas already holding the topology start out checked.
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
            // Area types not valid for this direction are left out of the checklist entirely.
            var areas = AreaUtility.GetAreasBasedOnTopologyDirection(topologyDirection);

            _editAreaInfoViewModelsList.Clear();
            foreach (var areaDefinition in _areaDefinitionsList)
            {
                if (areas.Contains(areaDefinition.AreaType))
                {
                    bool isTopologyInUse = _topologyDesignerController.IsTopologyInUse(
                        areaDefinition.AreaType, selectedTopologyId);
                    var areaInfoViewModel = new AreaInfoViewModel(
                        areaDefinition, !isTopologyInUse);

                    // Checked state mirrors current membership, so saving an unchanged checklist
                    // makes no host calls.
                    var topologyDefinitions = areaDefinition.TopologyDefList;
                    if (topologyDefinitions.FirstOrDefault(item => item.TopologyID == selectedTopologyId) != null)
                    {
                        areaInfoViewModel.IsSelected = true;
                    }
                    else
                    {
                        areaInfoViewModel.IsSelected = false;
                    }
                    _editAreaInfoViewModelsList.Add(areaInfoViewModel);
                }
            }
        }

        private void SaveAreaChanges(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            IsBackgroundProcessInProgess = true;
            // Edit mode closes before any host call is made, so the checklist is hidden while the
            // save runs.
            IsEditingSelectedAreas = false;

            var selectedTopologyId = _selectedTopologyInfoViewModel.TopologyId;
            foreach (var editAreaInfoViewModel in _editAreaInfoViewModelsList)
            {
                var areaDefinition =
                    _areaDefinitionsList.FirstOrDefault(item => item.AreaType == editAreaInfoViewModel.AreaType);

                // For example, if a checked area lacks topology 7, a copy of 7 is added through
                // the host; if an unchecked area has 7, it is removed through the host. Either
                // way, the local list changes only when the host call succeeds.
                if (editAreaInfoViewModel.IsSelected)
                {

                    if (areaDefinition.TopologyDefList.Find(item => item.TopologyID == selectedTopologyId) == null)
                    {
                        // A Clone of the selected topology's definition, not the shared object, is
                        // given to the host and stored in the area.
                        var topologyDefinition = _selectedTopologyInfoViewModel.TopologyDefinition.Clone();
                        if (!HostFunctionsUtility.AddTopologyToArea(_topologyDesignerController, areaDefinition.AreaType, topologyDefinition))
                        {
                            // Invoke blocks the worker until the box is closed, so failures are
                            // reported one at a time in checklist order, and the loop then
                            // continues with the next area.
                            _ownerWindow.Dispatcher.Invoke(new Action(() => MessageBox.Show(_ownerWindow, "Unable to Add " + topologyDefinition.TopologyName +
                                                          " Topology to " + areaDefinition.AreaName + " Area",
                                WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Hand)), DispatcherPriority.Input);
                        }
                        else
                        {
                            areaDefinition.TopologyDefList.Add(topologyDefinition);
                        }
                    }
                }

                // Check if the topology is in areaDefinition.. if yes we need to remove it.
                if (!editAreaInfoViewModel.IsSelected)
                {
                    if (areaDefinition.TopologyDefList.Find(item => item.TopologyID == selectedTopologyId) != null)
                    {
                        var topologyDefinition = areaDefinition.TopologyDefList.Find(item => item.TopologyID == selectedTopologyId);
                        if (HostFunctionsUtility.RemoveTopologyFromArea(_topologyDesignerController, areaDefinition.AreaType, topologyDefinition))
                        {
                            areaDefinition.TopologyDefList.Remove(topologyDefinition);
                        }
                        else
                        {
                            _ownerWindow.Dispatcher.Invoke(new Action(() => MessageBox.Show(_ownerWindow, "Unable to Remove " + topologyDefinition.TopologyName +
                                                          " Topology from " + areaDefinition.AreaName + " Area",
                                WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Hand)), DispatcherPriority.Input);
                        }
                    }
                }
            }
            IsBackgroundProcessInProgess = false;
            // Rebuilds the area list and redraws the graph on the UI thread, because the bound
            // collections must change there.
            _ownerWindow.Dispatcher.Invoke(
                new Action(() => OnSelectedTopologyViewModelChanged()), new object[] { });
            
        }

        private void DiscardAreaChanges()
        {
            // Only closes edit mode; the checklist is rebuilt from current membership the next
            // time EditSelectedAreas runs.
            IsEditingSelectedAreas = false;
        }

        # endregion
        
        private bool IsTopologySelected()
        {
            return (_selectedTopologyInfoViewModel != null);
        }

        private void AddNewTopology()
        {
            // With no subscriber, the add command does nothing.
            if (OnAddTopologyRequested != null)
                OnAddTopologyRequested(this, new EventArgs());
        }

        /// <summary>
        /// With an area selected, that area's type and its own copy of the topology are sent.
        /// Without one, the master definition is sent with AREA.UNKNOWN. If the matching event has
        /// no subscriber, nothing is raised, and the other event is never used in its place.
        /// </summary>
        private void StartEditingTopology()
        {
            if (_selectedAreaInfoViewModel != null && OnEditTopologyRequested != null)
            {
                var areaType = AREA.UNKNOWN;
                var topologyDefinition = _selectedTopologyInfoViewModel.TopologyDefinition;
                if (_selectedAreaInfoViewModel != null)
                {
                    areaType = _selectedAreaInfoViewModel.AreaType;
                    // The area's entry is found by the master definition's TopologyID and may be a
                    // different object from the master.
                    topologyDefinition = _selectedAreaInfoViewModel.AreaDefinition.TopologyDefList.Find(item => item.TopologyID == _selectedTopologyInfoViewModel.TopologyDefinition.TopologyID);
                }
                OnEditTopologyRequested(this, new TopologyModifiedEventArgs(areaType, topologyDefinition));
            }
            else if (_selectedAreaInfoViewModel == null && OnEditUnusedTopologyRequested != null)
            {
                OnEditUnusedTopologyRequested(this,
                    new TopologyModifiedEventArgs(AREA.UNKNOWN, _selectedTopologyInfoViewModel.TopologyDefinition));
            }
        }

        private void DeleteSelectedTopology(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Runs on a worker thread and first asks for confirmation. The warning is stronger
            // when the host reports the topology in use in the selected area.
            if (SelectedTopologyInfoViewModel == null)
                return;

            // Invoke is synchronous, so the lambda has stored the user's answer before the check
            // below reads it.
            var messageBoxResult = MessageBoxResult.No;
            if (_selectedAreaInfoViewModel != null &&
                _topologyDesignerController.IsTopologyInUse(_selectedAreaInfoViewModel.AreaType,
                    SelectedTopologyInfoViewModel.TopologyId))
            {
                _ownerWindow.Dispatcher.Invoke(new Action(() => messageBoxResult = MessageBox.Show(_ownerWindow,
                    "Are you sure you want to delete the " + _selectedTopologyInfoViewModel.TopologyName +
                    " Topology. This will reset the assigned devices Topology to None Topology which shall clear all the calibration data.",
                    WINDOW_TITLE, MessageBoxButton.YesNo, MessageBoxImage.Question)),
                    DispatcherPriority.Input);
            }
            else
            {
                _ownerWindow.Dispatcher.Invoke(new Action(() => messageBoxResult = MessageBox.Show(_ownerWindow,
                    "Are you sure you want to delete the " + _selectedTopologyInfoViewModel.TopologyName + " Topology.",
                    WINDOW_TITLE, MessageBoxButton.YesNo, MessageBoxImage.Question)),
                    DispatcherPriority.Input);
            }

            if (messageBoxResult == MessageBoxResult.No)
            {
                return;
            }

            var selectedTopologyId = _selectedTopologyInfoViewModel.TopologyId;
            var topologyDefinition =
                _topologyDefinitionsList.FirstOrDefault(item => item.TopologyID == selectedTopologyId);

            if (topologyDefinition == null)
                return;
            // The wait cursor is set and cleared through the dispatcher around the host delete
            // call.
            IsBackgroundProcessInProgess = true;
            _ownerWindow.Dispatcher.Invoke(
                new Action(() => Mouse.OverrideCursor = Cursors.Wait), DispatcherPriority.Background, new object[] { });
            var result = HostFunctionsUtility.DeleteTopologyDefinition(_topologyDesignerController, topologyDefinition);
            _ownerWindow.Dispatcher.Invoke(
                new Action(() => Mouse.OverrideCursor = null), DispatcherPriority.Background, new object[] { });
            IsBackgroundProcessInProgess = false;
            // On failure, none of the local lists are changed.
            if (!result)
            {
                _ownerWindow.Dispatcher.Invoke(
                    new Action(() => MessageBox.Show(_ownerWindow,
                        "Unable to Delete Topology from QACT Definitions", WINDOW_TITLE,
                        MessageBoxButton.OK, MessageBoxImage.Hand)), DispatcherPriority.Input);
                return;
            }

            // Local removal happens only after the host delete succeeds. RemoveAll drops every
            // entry with this id from each area's list.
            _topologyDefinitionsList.Remove(topologyDefinition);
            foreach (var areaDefinition in _areaDefinitionsList)
            {
                var list = areaDefinition.TopologyDefList;
                list.RemoveAll(item => item.TopologyID == selectedTopologyId);

            }
            // The bound collection is changed on the UI thread. The selection field still refers
            // to the removed view model afterwards, because it is not cleared here.
            _ownerWindow.Dispatcher.Invoke(
                new Action(() => _topologyInfoViewModelsList.Remove(_selectedTopologyInfoViewModel)), DispatcherPriority.Background, new object[] { });
           
        }
        #endregion
    }
}
