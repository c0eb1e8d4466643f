using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using obviro.mm.avt.DragNDropGraphControl.Interfaces;
using obviro.mm.avt.DragNDropGraphControl.Controls;
using System.Windows;
using System.Windows.Input;
using obviro.mm.avt.ObteRa.DnDDesigners.Version2;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using System.Windows.Media;
using System.Windows.Controls;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using System.Text.RegularExpressions;
using obviro.mm.avt.UtilityLib.AreaDefinitionNS;

namespace obviro.mm.avt.ObteRa.DnDDesigners.Version2
{
    /// <summary>
    /// ViewModel for the GraphControl used in the QACT UI
    /// </summary>
    internal class TopologyEditorControlViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Event to inform any other components that the topology is been modified
        /// </summary>
        public event EventHandler<TopologyModifiedEventArgs> OnTopologyModified = null;

        /// <summary>
        /// Event to inform other components that the topology modification was cancelled by the user
        /// </summary>
        public event EventHandler OnTopologyModificationCancelled = null;

        /// <summary>
        /// Event to inform other components that the ModuleInfoViewModel is populated and user wants it to be displayed
        /// </summary>
        public event EventHandler OnShowModuleInfoRequested = null;

        /// <summary>
        /// Name of the Application to be appeared in the message boxes
        /// </summary>
        private const string WINDOW_TITLE = "Topology Editor";

        /// <summary>
        /// The longest topology name that Save accepts, in characters. The Save message states the
        /// same number.
        /// </summary>
        private const int TOPOLOGY_NAME_MAX_LENGTH = 50;

        /// <summary>
        /// Reference to handle of the window in which the UI is used
        /// </summary>
        private Window _ownerWindow;

        private ITopologyDesignerController _topologyDesignerController = null;

        private ITopologyDefinition _topologyBeingEdited;

        private Dictionary<DSP_TYPE, IList<IModuleDefinition>> _moduleDefinitionsList;

        private Dictionary<AREA, string> _areaTypeToAreaNameMap = null;

        private AREA _currentAreaType;

        /// <summary>
        /// The Control which uses the GraphControl to show the Graph
        /// </summary>
        private IGraphControl _graphControl = null;

        /// <summary>
        /// Reference to the node which was right clicked in the GraphControl. Used to perform any operation 
        /// on the node which was right clicked by the user.
        /// </summary>
        private INode _rightClickedNode = null;

        /// <summary>
        /// Flag which indicates whether InstanceId is supported by the SoftwareTarget
        /// </summary>
        private bool _isInstanceIdSupported;


        /// <summary>
        /// Flag which indicates whether Proc Id is supported by the SoftwareTarget
        /// </summary>
        private bool _isProcIdSupported;

        /// <summary>
        /// The Control which use the GraphControl to enable users to edit the topology. Disposing the GraphControl needs to called when this control is destroyed. 
        /// </summary>
        private System.Windows.Controls.Control _graphContentControl = null;

        /// <summary>
        /// Flag which indicates whether ModulePropertyEditor is popped up for the first time 
        /// </summary>
        private bool _isFirstTimeFlag;

        /// <summary>
        /// Used to populate the list of draggable modules in the GraphEditor.
        /// </summary>
        private ObservableCollection<DraggableModuleViewModel> _draggableModuleViewModelsList = null;
        public ObservableCollection<DraggableModuleViewModel> DraggableModuleViewModelsList
        {
            get { return _draggableModuleViewModelsList; }
        }

        private DraggableModuleViewModel _selectedDraggableModuleViewModel = null;
        public DraggableModuleViewModel SelectedDraggableModuleViewModel
        {
            get
            {
                return _selectedDraggableModuleViewModel;
            }
            set
            {
                _selectedDraggableModuleViewModel = value;
                RaisePropertyChanged("SelectedDraggableModuleViewModel");
            }
        }

        
        private IList<NameIdPair> _procIdsList = null;
        /// <summary>
        /// ProcIDsList/ computeLocationsList is a list of user friendly names with the mapping to Proc/ComputeSource ID
        /// </summary>
        public IList<NameIdPair> ProcIDsList { get { return _procIdsList; } }

        NameIdPair _selectedProcID = null;
        public NameIdPair SelectedProcID
        {
            get
            {
                return _selectedProcID;
            }
            set
            {
                _selectedProcID = value;
                // The palette is refilled before the change is announced, so bindings see the
                // matching list.
                OnProcIDChanged();
                RaisePropertyChanged("SelectedProcID");
            }
        }

        private string _areaName = null;
        public string AreaName
        {
            get
            {
                return _areaName;
            }
            private set
            {
                _areaName = value;
                RaisePropertyChanged("AreaName");
            }
        }
        
        private string _topologyName = null;
        public string TopologyName
        {
            get
            {
                return _topologyName;
            }
            set
            {
                _topologyName = value;
                RaisePropertyChanged("TopologyName");
            }
        }

        private string _topologyIdStr = null;
        public string TopologyIdStr
        {
            get
            {
                return _topologyIdStr;
            }
            private set
            {
                _topologyIdStr = value;
                RaisePropertyChanged("TopologyIdStr");
            }
        }

        private List<TOPOLOGY_DIRECTION> _topologyDirections = null;
        /// <summary>
        /// TopologyDirection is a list of TOPOLOGY_DIRECTION 
        /// </summary>
        public List<TOPOLOGY_DIRECTION> TopologyDirections { get { return _topologyDirections; } }

        private TOPOLOGY_DIRECTION _selectedTopologyDirection;
        public TOPOLOGY_DIRECTION SelectedTopologyDirection
        {
            get
            {
                return _selectedTopologyDirection;
            }
            private set
            {
                _selectedTopologyDirection = value;
                RaisePropertyChanged("SelectedTopologyDirection");
            }
        }

        public System.Windows.Controls.Control GraphContentControl
        {
            get
            {
                return _graphContentControl;
            }
        }

        private ModuleInfoViewModel _selectedModuleInfoViewModel;
        public ModuleInfoViewModel SelectedModuleInfoViewModel
        {
            get
            {
                return _selectedModuleInfoViewModel;
            }
            set
            {
                _selectedModuleInfoViewModel = value;
                // The show request is handled before the change is announced.
                OnSelectedModuleInfoViewModelChanged();
                RaisePropertyChanged("SelectedModuleInfoViewModel");
            }
        }

        #region Command to Save the Final Graph 
        private ICommand _saveCommand;
        /// <summary>
        /// Command to Save the Final Graph. This will be used to fire an event to intimate
        /// other objects about the topology modification. Then this window waits for the 
        /// the in Modified topology status.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                return _saveCommand;
            }
        }
        #endregion

        #region Command to discard the graph changes and closePropertyEditor and GraphEditor
        private ICommand _discardCommand;
        /// <summary>
        /// Command to close the ModulePropertyEditor and the GraphEditor without any changes made to the graph.
        /// </summary>
        public ICommand DiscardCommand
        {
            get
            {
                return _discardCommand;
            }
        }
        #endregion

        #region Command to refresh the data
        private ICommand _refreshCommand;
        /// <summary>
        /// Command to Refresh the Graph Data.
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                return _refreshCommand;
            }
        }
        #endregion

        #region PropertyChanged Event
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// RaisePropertyChanged event
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public TopologyEditorControlViewModel(ITopologyDesignerController topologyDesignerController)
        {
            _topologyDesignerController = topologyDesignerController;
            InitializeViewModel();
        }

        private void InitializeViewModel()
        {
            // Without a controller nothing below is created. Commands, graph control and lists
            // stay null.
            if (_topologyDesignerController == null)
            {
                return;
            }

            // Both flags are read once here. Node additions later use these cached values.
            _isInstanceIdSupported = _topologyDesignerController.IsInstanceIdSupported();
            _isProcIdSupported = _topologyDesignerController.IsProcIdSupported();

            Dictionary<DSP_TYPE, IList<IModuleDefinition>> moduleDefinitionsList;
            if (_topologyDesignerController.GetAllModuleDefinitons(out moduleDefinitionsList) == true)
            {
                _moduleDefinitionsList = moduleDefinitionsList;
            }

            Dictionary<uint, string> procIdToProcNameMap;
            if (_topologyDesignerController.GetProcIdsList(out procIdToProcNameMap) == true && procIdToProcNameMap != null)
            {
                _procIdsList = new List<NameIdPair>();
                DSP_TYPE dspType;
                foreach (uint procId in procIdToProcNameMap.Keys)
                {
                    // Proc ids are cast directly to DSP_TYPE, so both share the same numeric
                    // values.
                    dspType = (DSP_TYPE)procId;
                    // Only procs with at least one module definition are offered. A proc with
                    // nothing to drag is left out.
                    if (moduleDefinitionsList.ContainsKey(dspType) == true && moduleDefinitionsList[dspType].Count > 0)
                    {
                        _procIdsList.Add(new NameIdPair(procIdToProcNameMap[procId], procId));
                    }
                }
            }

            IList<IAreaDefinition> areaDefinitionsList;
            if (_topologyDesignerController.GetAllAreaDefintions(out areaDefinitionsList) == true)
            {
                // ToDictionary throws ArgumentException if two area definitions share an AreaType.
                _areaTypeToAreaNameMap = (from item in areaDefinitionsList select item).ToDictionary(item => item.AreaType, item => item.AreaName);
            }

            _topologyDirections = new List<TOPOLOGY_DIRECTION>()
            {
                TOPOLOGY_DIRECTION.RX,                
                TOPOLOGY_DIRECTION.TX
            };

            _saveCommand = new RelayCommand(SaveCommandExecutor);
            _discardCommand = new RelayCommand(CancelCommandExecutor);
            _refreshCommand = new RelayCommand(RefreshCommandExecutor);

            _graphControl = new GraphControl()
            {
                IsSelectionEnabled = true,
                IsLayoutEditable = true,
                IsGraphEditable = true,
                Background = System.Windows.Media.Brushes.LightGray,
                HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center,
                VerticalContentAlignment = System.Windows.VerticalAlignment.Center
            };

            _graphControl.OnNodeSelected += new NodeSelectedDelegate(graphControl_OnNodeSelected);
            _graphControl.OnNodeRightClicked += new RightClickNodedDelegate(graphControl_OnGraphNodeRightClicked);
            _graphControl.OnAddNodeRequested += new AddNodeRequestedDelegate(graphControl_OnAddNodeRequested);
            _graphControl.OnDeletekeyPressed += new DeleteKeyPressedDelegate(_graphControl_OnDeletekeyPressed);
            // The control hosted by the view is fetched from the graph control after the handlers
            // are attached.
            _graphContentControl = _graphControl.GetGraphControl();

            _draggableModuleViewModelsList = new ObservableCollection<DraggableModuleViewModel>();
        }
        
        #region IDisposable Support

        /// <summary>
        /// Dispose of the event handlers and the graph control created
        /// Ideally this should be called when the parent control is destroyed.
        /// This method frees up all the resources used by the GraphControl and the ModulePropertyEditor
        /// </summary>
        public void Dispose()
        {
            if (SelectedModuleInfoViewModel != null)
            {
                SelectedModuleInfoViewModel.OnInstanceIdModified -= new OnInstanceIdModifiedDelegate(SelectedModuleInfoViewModel_OnInstanceIdModified);
            }
            // Each handler is removed with a new delegate of the same target and method, which
            // matches the one added in InitializeViewModel.
            _graphControl.OnNodeSelected -= new NodeSelectedDelegate(graphControl_OnNodeSelected);
            _graphControl.OnNodeRightClicked -= new RightClickNodedDelegate(graphControl_OnGraphNodeRightClicked);
            _graphControl.OnAddNodeRequested -= new AddNodeRequestedDelegate(graphControl_OnAddNodeRequested);
            _graphControl.OnDeletekeyPressed -= new DeleteKeyPressedDelegate(_graphControl_OnDeletekeyPressed);
            _graphControl.Dispose();
        }
        #endregion



        #region Graph Editor and ModulePropertyEditor Methods

        #region GraphEditor Initialization

        /// <summary>
        /// Reset the data in the ViewModel. This updates the displayed topology to the newly selected topology.
        /// This should be called from Parent Control whenever the a new topolgoy or a different area is selected.
        /// </summary>
        /// <param name="topologyDefinition">This sets the new topology to be edited</param>
        public void ResetViewModel(ITopologyDefinition topologyDefinition, AREA areaType)
        {
            // Re-armed on every reset, so the first node selected after a reset asks once for the
            // module info to be shown.
            _isFirstTimeFlag = true;
            // Fill the values for non-changing data / Reset the GraphControl
            _topologyBeingEdited = topologyDefinition;

            List<uint> disabledModuleIdsList;
            _topologyDesignerController.GetDisabledModuleContent(out disabledModuleIdsList); 

            _currentAreaType = areaType;
            // An area type missing from the area definitions is shown as "Unknown Area" instead of
            // failing.
            if (_areaTypeToAreaNameMap.ContainsKey(_currentAreaType) == false)
            {
                AreaName = "Unknown Area";
            }
            else
            {
                AreaName = _areaTypeToAreaNameMap[_currentAreaType];
            }

            TopologyName = _topologyBeingEdited.TopologyName;
            TopologyIdStr = ConverterUtils.ConvertIDUInt32ToStr(_topologyBeingEdited.TopologyID);            
            SelectedTopologyDirection = _topologyBeingEdited.TopologyDirection;
            // Setting the proc runs OnProcIDChanged, which refills the draggable module list for
            // the first offered proc.
            SelectedProcID = ProcIDsList == null ? null : ProcIDsList.FirstOrDefault();
            
            IGraphInfo topologyGraph;
            GraphUtility.GetGraphDefinitionFromTopologyDefinition(_topologyBeingEdited, _moduleDefinitionsList, disabledModuleIdsList, out topologyGraph);
            _graphControl.SetGraphData(topologyGraph);
            _graphControl.Refresh();
        }

        /// <summary>
        /// Updates the reference of the Window that owns this UI
        /// This might be needed by the ModulePropertyEditor UI to display message boxes  * 
        /// </summary>
        /// <param name="ownerWindow">Handle of Window that owns TopologyEditorControl </param>
        public void SetWindowHandle(Window ownerWindow)
        {
            _ownerWindow = ownerWindow;
        }
        #endregion

        #region GraphControl Event Handlers
        /// <summary>
        /// EventHandler registered to GraphControl to get the events when a Node is selected. 
        /// This populates the Module info control with the data from the ModuleSequenceInfo
        /// and the ModuleDefinition. 
        /// </summary>
        /// <param name="selectedNode">Node that is selected in the graph control, null if the selection state gets lost</param>
        private void graphControl_OnNodeSelected(INode selectedNode)
        {
            // Detaches from the previous view model before a new one replaces it, so edits on a
            // stale view model no longer reach this handler. Removal with a new delegate works
            // because delegates compare equal by target and method.
            if (SelectedModuleInfoViewModel != null)
            {
                SelectedModuleInfoViewModel.OnInstanceIdModified -= new OnInstanceIdModifiedDelegate(SelectedModuleInfoViewModel_OnInstanceIdModified);
            }

            if (selectedNode == null)
            {
                SelectedModuleInfoViewModel = null;
            }
            else
            {
                ModuleNodeTag moduleNodeTag = selectedNode.Tag as ModuleNodeTag;
                // Nodes whose tag is not a ModuleNodeTag do not replace the module info view
                // model.
                if (moduleNodeTag == null)
                {
                    return;
                }

                DSP_TYPE dspType = moduleNodeTag.ModuleSeqInfo.ProcId != null ? (DSP_TYPE)(uint)moduleNodeTag.ModuleSeqInfo.ProcId : DSP_TYPE.ADSP;
                uint moduleId = moduleNodeTag.ModuleDescription.ModuleId;
                if (_moduleDefinitionsList.ContainsKey(dspType) == true)
                {
                    IList<IModuleDefinition> moduleDefinitionsListForDSP = _moduleDefinitionsList[dspType];
                    IModuleDefinition moduleDefinition = moduleDefinitionsListForDSP.FirstOrDefault(item => item.ModuleId == moduleId);
                    if (moduleDefinition == null)
                    {
                        return;
                    }

                    // Assigning the property runs OnSelectedModuleInfoViewModelChanged straight
                    // away. That happens before the module types, the selected type and the
                    // instance id handler below are set.
                    SelectedModuleInfoViewModel = new ModuleInfoViewModel(moduleDefinition, moduleNodeTag.ModuleDescription, moduleNodeTag.ModuleSeqInfo, ProcIDsList)
                    {
                        IsProcIdEditable = true,
                        IsInstanceIdEditable = true,
                        IsModuleTypeEditable = true,
                        UpdateButtonVisibility = Visibility.Visible
                    };

                    SelectedModuleInfoViewModel.ModuleTypesList = AreaUtility.GetNameModuleTypePairsList(_currentAreaType);

                    // Null when the node's vocoder module type is not in the list for the current
                    // area.
                    SelectedModuleInfoViewModel.SelectedModuleType = SelectedModuleInfoViewModel.ModuleTypesList.FirstOrDefault(item => item.VocoderModuleType == moduleNodeTag.ModuleDescription.VocoderModuleType);
                    
                    SelectedModuleInfoViewModel.OnInstanceIdModified += new OnInstanceIdModifiedDelegate(SelectedModuleInfoViewModel_OnInstanceIdModified);
                }
            }
        }

        /// <summary>
        /// Handles the Event where user modifies the Instace Id of modules in Graph Node
        /// </summary>
        /// <param name="instanceIdModifiedEventArgs"></param>
        void SelectedModuleInfoViewModel_OnInstanceIdModified(InstanceIdModifiedEventArgs instanceIdModifiedEventArgs)
        {
            ushort oldInstanceId = instanceIdModifiedEventArgs.OldInstanceId;
            ushort newInstanceId = instanceIdModifiedEventArgs.NewInstanceId;

            IList<INode> nodesList;
            IList<IConnection> edgesList;
            _graphControl.GetGraphInfo(out nodesList, out edgesList);

            IList<ModuleNodeTag> moduleNodeTagsList = (from item in nodesList select item.Tag as ModuleNodeTag).ToList();
            // Any node with the same module id that already holds the new instance id blocks the
            // change. Re-entering the current value finds the node itself and is reported as a
            // duplicate.
            IList<ModuleNodeTag> duplicateInstanceIdList = moduleNodeTagsList.Where(item => { if (item.ModuleDescription.ModuleId == SelectedModuleInfoViewModel.ModuleId && item.ModuleSeqInfo.InstanceId == newInstanceId)  return true; else return false; }).ToList();
            ModuleNodeTag foundModuleNodeTag = moduleNodeTagsList.FirstOrDefault(item => { if (item.ModuleSeqInfo.ModuleId == SelectedModuleInfoViewModel.ModuleId && item.ModuleSeqInfo.InstanceId == oldInstanceId) return true; else return false; });

            if (duplicateInstanceIdList.Count == 0 && foundModuleNodeTag != null)
            {
                // The controller is updated first. The graph tags change only if it accepts, so a
                // refusal leaves the graph as it was.
                if (_topologyDesignerController.ModifyInstanceIdForModuleInTopology(this._topologyBeingEdited.TopologyID, SelectedModuleInfoViewModel.ModuleId, oldInstanceId, newInstanceId) == true)
                {
                    // The outcome goes back to the sender of the event through the event args.
                    instanceIdModifiedEventArgs.IsValidInstanceId = true;
                    // Both the sequence info and the description hold the instance id. They are
                    // set together so they stay equal.
                    foundModuleNodeTag.ModuleSeqInfo.InstanceId = newInstanceId;
                    foundModuleNodeTag.ModuleDescription.InstanceId = newInstanceId;
                }
                else
                {
                    instanceIdModifiedEventArgs.IsValidInstanceId = false;
                    MessageBox.Show(_ownerWindow, "Unable to Update the Instace Id in ACDB Data", WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return; 
                }
            }
            else
            {
                instanceIdModifiedEventArgs.IsValidInstanceId = false;
                MessageBox.Show(_ownerWindow, "A Module with Module Id = " + ConverterUtils.ConvertIDUInt32ToStr(SelectedModuleInfoViewModel.ModuleId) + " and Instance Id = " + ConverterUtils.ConvertIDUInt16ToStr(newInstanceId) + " already exists in the topology", WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }

        }

        /// <summary>
        /// EventHandler to handle the case when the user right clicks on the Node in the GraphControl.
        /// Pops a ContextMenu with a single operation to enable User to delete the node from the graph.
        /// The PlacementTarget is the underlying Control of the INode
        /// </summary>
        /// <param name="deleteNodeEventArgs">Information about the Node that was right clicked</param>
        void graphControl_OnGraphNodeRightClicked(RightClickNodeEventArgs deleteNodeEventArgs)
        {
            Control nodeControl = deleteNodeEventArgs.RightClickedNode.GetControl();

            Style contextMenuItemStyle = (Style)nodeControl.FindResource("QMenuItem");
            Style contextMenuStyle = (Style)nodeControl.FindResource("MenuContextMenu");
            // A new menu is built on every right click and replaces the node's previous context
            // menu.
            ContextMenu deleteMenu = new ContextMenu();
            deleteMenu.Style = contextMenuStyle;
            MenuItem item1 = new MenuItem();
            item1.Header = "Delete Node";            
            item1.Click += new RoutedEventHandler(DeleteNodeMenuItem_Click);
            item1.Style = contextMenuItemStyle;
            
            deleteMenu.Items.Add(item1);
            nodeControl.ContextMenu = deleteMenu;
            // The placement target is set before IsOpen so the menu opens at the clicked node.
            nodeControl.ContextMenu.PlacementTarget = nodeControl;
            nodeControl.ContextMenu.IsOpen = true;

            // Only the last right-clicked node is remembered. The Delete menu item acts on it.
            _rightClickedNode = deleteNodeEventArgs.RightClickedNode;
        }

        /// <summary>
        /// EventHandler to handle the case where the user wants to delete the right clicked node from the Graph. 
        /// Works with a combination of the method graphControl_OnGraphNodeRightClicked.
        /// </summary>
        /// <param name="sender">Object which raised the event</param>
        /// <param name="e">No information present with the event</param>
        void DeleteNodeMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Deletes whichever node was right-clicked last.
            _graphControl.DeleteNode(_rightClickedNode);
        }

        /// <summary>
        /// Handles the Event where user wants to add new module in the Graph
        /// </summary>
        /// <param name="addedNodeEventArgs"></param>
        void graphControl_OnAddNodeRequested(AddedNodeEventArgs addedNodeEventArgs)
        {
            IList<INode> nodesList;
            IList<IConnection> edgesList;
            _graphControl.GetGraphInfo(out nodesList, out edgesList);

            IList<ModuleNodeTag> moduleNodeTagsList = (from item in nodesList select item.Tag as ModuleNodeTag).ToList();
            ModuleNodeTag addedModuleTag = addedNodeEventArgs.AddedNode.Tag as ModuleNodeTag;

            IList<ModuleNodeTag> modulesInGraphWithSimilarIdsList = moduleNodeTagsList.Where(item => { return item.ModuleDescription.ModuleId == addedModuleTag.ModuleDescription.ModuleId; }).ToList();

            // No node with this module id exists yet, so this node gets the starting instance id
            // rather than max + 1.
            if (modulesInGraphWithSimilarIdsList.Count == 0)
            {
                if (_isInstanceIdSupported == true)
                {
                    ushort instanceId = 0;
                    if (this._selectedTopologyDirection == TOPOLOGY_DIRECTION.TX)
                    {
                        // The first copy of a module in a TX topology starts its instance ids at
                        // 0x8000. In RX it starts at 0.
                        instanceId = 0x8000;
                    }
                    addedModuleTag.ModuleDescription.InstanceId = instanceId;
                    addedModuleTag.ModuleSeqInfo.InstanceId = instanceId;
                }
                else
                {
                    addedModuleTag.ModuleDescription.InstanceId = null;
                    addedModuleTag.ModuleSeqInfo.InstanceId = null;
                }

                if (this._isProcIdSupported == true)
                {
                    if (addedModuleTag.ModuleSeqInfo.ProcId == null)
                    {
                        // An unset proc id defaults to 1 when proc ids are supported. An already
                        // set proc id is kept.
                        addedModuleTag.ModuleSeqInfo.ProcId = 1;
                    }
                }
                else
                {
                    // Proc id is cleared when the target does not support it, so no proc id is
                    // carried into the saved sequence.
                    addedModuleTag.ModuleSeqInfo.ProcId = null;
                }

                addedNodeEventArgs.AdditionPermitted = true;
            }
            else
            {
                if (this._isProcIdSupported == true)
                {
                    if (addedModuleTag.ModuleSeqInfo.ProcId == null)
                    {
                        addedModuleTag.ModuleSeqInfo.ProcId = 1;
                    }
                }
                else
                {
                    addedModuleTag.ModuleSeqInfo.ProcId = null;
                }
                if (_isInstanceIdSupported == true)
                {
                    // Assigns the next instance id after the highest one already used by this
                    // module id. For example, existing 0x8000 and 0x8001 give 0x8002. Max skips
                    // null ids and yields null when all are null, which leaves the new id null
                    // too. In the default unchecked context, 0xFFFF + 1 cast back to ushort wraps
                    // to 0.
                    addedModuleTag.ModuleSeqInfo.InstanceId = (ushort?)(modulesInGraphWithSimilarIdsList.Max(item => item.ModuleDescription.InstanceId) + 1);
                    addedModuleTag.ModuleDescription.InstanceId = addedModuleTag.ModuleSeqInfo.InstanceId;
                    addedNodeEventArgs.AdditionPermitted = true;
                }
                else
                {
                    addedModuleTag.ModuleSeqInfo.InstanceId = null;
                    addedModuleTag.ModuleDescription.InstanceId = null;
                    // Without instance id support, a second node with an existing module id is
                    // refused. Only one copy per module id can be added then.
                    addedNodeEventArgs.AdditionPermitted = false;
                }
            }
        }

        void _graphControl_OnDeletekeyPressed(DeleteKeyEventArgs deleteEventArgs)
        {
            _graphControl.DeleteNode(deleteEventArgs.SelectedNode);
        }
        #endregion

        #region SaveCommand Executor: Executed when user presses final Save button to save the new node to the topology

        private void SaveCommandExecutor(object obj)
        {
            // The name checks run in this order: empty, then length, then characters. The first
            // failure stops the save.
            if (string.IsNullOrEmpty(_topologyName) == true)
            {
                MessageBox.Show(_ownerWindow, "The Name of Topology cannot be empty", WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            if (_topologyName.Length > TOPOLOGY_NAME_MAX_LENGTH)
            {
                // The limit in this text repeats TOPOLOGY_NAME_MAX_LENGTH, so both change
                // together.
                MessageBox.Show(_ownerWindow, "The Name of Topology cannot be greater than 50 Characters", WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            /**
             * The alphanumeric symbols can just be [0-9][A-Z][a-z] and _
             */
            string pattern = @"[^A-Za-z0-9_]";
            Regex alphaNumericCheck = new Regex(pattern);
            // The pattern matches any one character outside letters, digits and '_'. For example,
            // "Rx_Path1" passes and "Rx-Path" is rejected.
            if (alphaNumericCheck.IsMatch(_topologyName) == true)
            {
                MessageBox.Show(_ownerWindow, "Some characters in the topology name are invlaid.\r\nTopology name should only contain characters in [0-9], [A-Z], [a-z] and '_'.", WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            IList<INode> sortedNodesList;
            // Module order in the saved topology comes from this sort. If no order can be
            // produced, nothing is saved.
            bool status = _graphControl.GetNodesInTopologicalSort(out sortedNodesList);
            if (status == false)
            {
                MessageBox.Show(_ownerWindow, "Unable to Get Sequence Information from the Graph Control", WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            IList<INode> nodesList;
            IList<IConnection> edgesList;
            _graphControl.GetGraphInfo(out nodesList, out edgesList);

            if (GraphUtility.IsValidGraph(sortedNodesList, edgesList) != true)
            {
                MessageBox.Show(_ownerWindow, "Not a valid Graph that can be added to ACDB Files", WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            // Reuses the id of the topology being edited, with the edited name and direction.
            TopologyDefinition topologyDefinition = new TopologyDefinition(_topologyName, _topologyBeingEdited.TopologyID, _selectedTopologyDirection, true);

            ModuleNodeTag moduleNodeTag;
            // Modules are appended in sorted order, so the sequence follows the graph's
            // connections.
            foreach (INode node in sortedNodesList)
            {
                moduleNodeTag = node.Tag as ModuleNodeTag;
                // Nodes without a ModuleNodeTag are left out of the saved topology.
                if (moduleNodeTag != null)
                {
                    topologyDefinition.AddModuleToEnd(moduleNodeTag.ModuleDescription, moduleNodeTag.ModuleSeqInfo);
                }
            }

            // The zero value of AREA updates the topology definition by itself. Any other area
            // updates the topology within that area.
            if (_currentAreaType == default(AREA))
            {
                if (HostFunctionsUtility.UpdateTopologyDefinition(_topologyDesignerController, topologyDefinition) == false)
                {
                    MessageBox.Show(_ownerWindow, "Unable to Update Topology Definition to QACT Definitions. Please contact QACT team for more analysis.", WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
            }
            else if (HostFunctionsUtility.UpdateTopologyInArea(_topologyDesignerController, _currentAreaType, topologyDefinition) == false)
            {
                MessageBox.Show(_ownerWindow, "Unable to Update Topology Definition to QACT Definitions. Please contact QACT team for more analysis.", WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // Fire event to notify other components about the topology modification // 
            if (OnTopologyModified != null)
            {
                OnTopologyModified(this, new TopologyModifiedEventArgs(this._currentAreaType, topologyDefinition));
            }
        }
        #endregion

        #region CancelCommand Executor: Executed when user presses Cancel button to close the GraphEditor 
        private void CancelCommandExecutor(object obj)
        {
            // Fire event to close the editor without saving changes //            
            if (this.OnTopologyModificationCancelled != null)
            {
                this.OnTopologyModificationCancelled(this, new EventArgs());
            }

        }
        #endregion

        #region RefreshCommand Method: Executed when User wants to Refresh the Graph with new props
        private void RefreshCommandExecutor(object obj)
        {
            // Only re-arranges the node layout. The graph data is not reloaded.
            _graphControl.AutoArrange();
        }

        #endregion
        #endregion

        #region Misc Methods

        private void OnProcIDChanged()
        {
            if (_topologyDesignerController == null || SelectedProcID == null)
            {
                return;
            }

            uint dspType = SelectedProcID.Id;
            // Enum.Parse of a numeric string gives a DSP_TYPE with that value even when no named
            // member matches, as a direct cast would.
            DSP_TYPE castedDspType = (DSP_TYPE)Enum.Parse(typeof(DSP_TYPE), dspType.ToString());
            // The list is cleared first, so a failed lookup leaves the palette empty rather than
            // showing the previous proc's modules.
            _draggableModuleViewModelsList.Clear();
            IList<IModuleDefinition> moduleDefinitionsListForDSP;
            if (_topologyDesignerController.GetAllModuleDefinitionsForDSPType(castedDspType, out moduleDefinitionsListForDSP) == true)
            {
                foreach (IModuleDefinition moduleDefinition in moduleDefinitionsListForDSP)
                {
                    _draggableModuleViewModelsList.Add(new DraggableModuleViewModel(moduleDefinition));
                }
            }
        }

        private void OnSelectedModuleInfoViewModelChanged()
        {
            // Fires only for a non-null view model, and only once until the next ResetViewModel.
            if (_isFirstTimeFlag == true && SelectedModuleInfoViewModel != null)
            {
                if (OnShowModuleInfoRequested != null)
                {
                    OnShowModuleInfoRequested(this, new EventArgs());
                }
                _isFirstTimeFlag = false;
            }
        }
        #endregion
    }
}
