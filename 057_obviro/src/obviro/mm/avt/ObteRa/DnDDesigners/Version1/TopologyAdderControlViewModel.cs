/*
 * Backs a drag-and-drop topology editor. It loads module definitions and processor ids from an
 * ITopologyDesignerController and hosts a GraphControl whose nodes carry ModuleNodeTag data. When
 * the user adds or saves, it turns the graph into a TopologyDefinition. ResetViewModel prepares an
 * empty graph for a new topology and RefreshViewModel loads an existing one; Save relies on
 * RefreshViewModel having run first. Graph events assign instance and processor ids to dropped
 * nodes, open a details view model for the selected node and delete nodes, while results and
 * cancellation leave through events.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;

//External
using QC.WPF.Controls;
using System.Windows.Controls;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.DragNDropGraphControl.Interfaces;
using obviro.mm.avt.DragNDropGraphControl.Controls;
using obviro.mm.avt.DragNDropGraphControl.Enums;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Linq;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;

namespace obviro.mm.avt.ObteRa.DnDDesigners.Version1
{
    /// <summary>
    /// This class meant to be ViewModel for Topology Adder User Control
    /// </summary>
    class TopologyAdderControlViewModel : INotifyPropertyChanged, IDisposable
    {
        #region Private Fields
        /// <summary>
        /// Caption for every message box shown by this view model.
        /// </summary>
        const string WINDOW_TITLE = "Topology Adder";
        /// <summary>
        /// Upper bound checked by both Add and Save: a name of 50 characters passes, one of 51 is
        /// rejected.
        /// </summary>
        const int TOPOLOGY_NAME_MAX_LENGTH = 50;

        /// <summary>
        /// Owner for the message boxes; set through SetWindowHandle and null until then.
        /// </summary>
        Window _ownerWindow;
        ITopologyDesignerController _topologyDesignerController;
        /// <summary>
        /// Topology loaded by RefreshViewModel and cleared by ResetViewModel; Save reads its id,
        /// deletes it and adds the rebuilt definition, so Save needs it set.
        /// </summary>
        ITopologyDefinition _topologyBeingEdited;

        /// <summary>
        /// ADSP module definitions, loaded once at construction and reused for the palette, for
        /// finding a selected node's definition and for rebuilding a graph from an existing
        /// topology.
        /// </summary>
        IList<IModuleDefinition> _moduleDefinitionsList;
        /// <summary>
        /// Processor name/id pairs handed to each ModuleInfoViewModel; stays null when the
        /// controller reports failure or returns no dictionary.
        /// </summary>
        IList<NameIdPair> _procIdsList;
        IGraphControl _graphControl;
        /// <summary>
        /// Node whose context menu was last opened; the Delete Node menu item acts on it rather
        /// than on the current selection.
        /// </summary>
        INode _rightClickedNode;
        /// <summary>
        /// Capability flags read once from the controller; they decide whether dropped nodes get
        /// instance and processor ids and whether direction changes shift instance ids.
        /// </summary>
        bool _isInstanceIdSupported;
        bool _isProcIdSupported;
        /// <summary>
        /// Set by ResetViewModel and RefreshViewModel so that the first node selection afterwards
        /// raises OnShowModuleInfoRequested; cleared once that happens.
        /// </summary>
        bool _isFirstTimeFlag;

        ObservableCollection<DraggableModuleViewModel> _draggableModuleViewModelsList;
        DraggableModuleViewModel _selectedDraggableModuleViewModel;
        string _topologyName;
        string _topologyIdStr;
        List<TOPOLOGY_DIRECTION> _topologyDirections;
        TOPOLOGY_DIRECTION _selectedTopologyDirection;
        /// <summary>
        /// View produced by the graph control at construction, exposed for the view to host; the
        /// control itself is never replaced, only its graph data.
        /// </summary>
        Control _graphContentControl;
        ModuleInfoViewModel _selectedModuleInfoViewModel;
        bool _isUpdatingExistingTopology;

        ICommand _addCommand;
        ICommand _saveCommand;
        ICommand _cancelCommand;
        ICommand _refreshCommand;

        #endregion

        #region Public Properties

        public ObservableCollection<DraggableModuleViewModel> DraggableModuleViewModelsList
        {
            get { return _draggableModuleViewModelsList; }
        }

        public DraggableModuleViewModel SelectedDraggableModuleViewModel
        {
            get { return _selectedDraggableModuleViewModel; }
            set
            {
                _selectedDraggableModuleViewModel = value;
                RaisePropertyChanged("SelectedDraggableModuleViewModel");
            }
        }

        public string TopologyName
        {
            get { return _topologyName; }
            set
            {
                _topologyName = value;
                RaisePropertyChanged("TopologyName");
            }
        }

        public string TopologyIdStr
        {
            get { return _topologyIdStr; }
            set
            {
                _topologyIdStr = value;
                RaisePropertyChanged("TopologyIdStr");
            }
        }

        /// <summary>
        /// Fixed to RX and TX in InitializeViewModel and offered as the direction choices.
        /// </summary>
        public List<TOPOLOGY_DIRECTION> TopologyDirections
        {
            get { return _topologyDirections; }
        }

        public TOPOLOGY_DIRECTION SelectedTopologyDirection
        {
            get { return _selectedTopologyDirection; }
            set
            {
                // The field is written before OnTopologyDirectionChanged because that method reads
                // the new direction from it; listeners are notified only after instance ids are
                // shifted.
                _selectedTopologyDirection = value;

                // Runs on every assignment, even one that repeats the current value.
                OnTopologyDirectionChanged();

                RaisePropertyChanged("SelectedTopologyDirection");
            }
        }

        public Control GraphContentControl
        {
            get { return _graphContentControl; }
        }

        public ModuleInfoViewModel SelectedModuleInfoViewModel
        {
            get { return _selectedModuleInfoViewModel; }
            set
            {
                _selectedModuleInfoViewModel = value;
                // Runs before the notification, so the first-selection request is raised before
                // bindings see the new value.
                OnSelectedModuleInfoViewModelChanged();
                RaisePropertyChanged("SelectedModuleInfoViewModel");
            }
        }

        public bool IsUpdatingExistingTopology
        {
            get { return _isUpdatingExistingTopology; }
            // Only ResetViewModel (false) and RefreshViewModel (true) change this.
            private set
            {
                _isUpdatingExistingTopology = value;
                RaisePropertyChanged("IsUpdatingExistingTopology");
            }
        }

        public ICommand AddCommand
        {
            get { return _addCommand; }
        }

        public ICommand SaveCommand
        {
            get { return _saveCommand; }
        }

        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
        }

        public ICommand RefreshCommand
        {
            get { return _refreshCommand; }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised after a new topology was added through the controller, carrying the built
        /// definition.
        /// </summary>
        public event EventHandler<TopologyAddedEventArgs> OnTopologyAdded;

        /// <summary>
        /// Raised after Save replaced the edited topology, carrying the old and the new definition.
        /// </summary>
        public event EventHandler<UnusedTopologyModifiedEventArgs> OnUnusedTopologyModified;

        /// <summary>
        /// Raised by the Cancel command; this view model clears nothing itself.
        /// </summary>
        public event EventHandler OnTopologyAdditionCancelled;

        /// <summary>
        /// Raised on the first non-null node selection after a reset or refresh.
        /// </summary>
        public event EventHandler OnShowModuleInfoRequested;

        #endregion

        #region PropertyChanged Related

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="topologyDesignerController"></param>
        public TopologyAdderControlViewModel(ITopologyDesignerController topologyDesignerController)
        {
            _topologyDesignerController = topologyDesignerController;

            InitializeViewModel();
        }

        /// <summary>
        /// Initializes ViewModel's properties to the based on values provided by TopologyDesignerController
        /// </summary>
        void InitializeViewModel()
        {
            // Without a controller nothing below runs, so the commands, the graph control, the
            // palette list and the module list all stay null.
            if (_topologyDesignerController == null)
                return;

            _isInstanceIdSupported = _topologyDesignerController.IsInstanceIdSupported();

            _isProcIdSupported = _topologyDesignerController.IsProcIdSupported();

            Dictionary<uint, string> procIdsListDictionary;
            // Each dictionary entry becomes a NameIdPair of its string value and uint key; an
            // entry with key 2 and value "B" gives name "B" and id 2.
            if (_topologyDesignerController.GetProcIdsList(out procIdsListDictionary))
            {
                if (procIdsListDictionary != null)
                {
                    _procIdsList = new List<NameIdPair>();

                    foreach (var key in procIdsListDictionary.Keys)
                    {
                        _procIdsList.Add(new NameIdPair(procIdsListDictionary[key], key));
                    }
                }
            }

            IList<IModuleDefinition> moduleDefinitionsList;
            // Only definitions for the ADSP DSP type are loaded; on failure the list stays null
            // and ResetViewModel builds an empty palette.
            if (_topologyDesignerController.GetAllModuleDefinitionsForDSPType(DSP_TYPE.ADSP, out moduleDefinitionsList))
            {
                _moduleDefinitionsList = moduleDefinitionsList;
            }

            _topologyDirections = new List<TOPOLOGY_DIRECTION>()
            {
                TOPOLOGY_DIRECTION.RX,
                TOPOLOGY_DIRECTION.TX
            };

            // The four commands forward to the executors below; Add and Save do their own
            // validation and report problems in message boxes.
            _addCommand = new RelayCommand(new Action<object>(AddCommandExecutor));

            _saveCommand = new RelayCommand(new Action<object>(SaveCommandExecutor));

            _cancelCommand = new RelayCommand(new Action<object>(CancelCommandExecutor));

            _refreshCommand = new RelayCommand(new Action<object>(RefreshCommandExecutor));

            // Selection, layout and structure editing are all enabled so the user can place,
            // connect and remove module nodes.
            _graphControl = new GraphControl()
            {
                IsSelectionEnabled = true,
                IsLayoutEditable = true,
                IsGraphEditable = true,
                Background = Brushes.LightGray,
                VerticalContentAlignment = VerticalAlignment.Center,
                HorizontalContentAlignment = HorizontalAlignment.Center
            };

            // These four handlers are removed again in Dispose; a handler added here must also be
            // removed there.
            _graphControl.OnNodeSelected += new NodeSelectedDelegate(graphControl_OnNodeSelected);

            _graphControl.OnNodeRightClicked += new RightClickNodedDelegate(graphControl_OnGraphNodeRightClicked);

            _graphControl.OnAddNodeRequested += new AddNodeRequestedDelegate(graphControl_OnAddNodeRequested);

            _graphControl.OnDeletekeyPressed += new DeleteKeyPressedDelegate(_graphControl_OnDeletekeyPressed);

            // The hosted view is fetched once; later calls replace the graph data through
            // SetGraphData.
            _graphContentControl = _graphControl.GetGraphControl();

            _draggableModuleViewModelsList = new ObservableCollection<DraggableModuleViewModel>();
        }

        /// <summary>
        /// Detaches the handlers from the graph control and from the current module info view
        /// model, then disposes the graph control.
        /// </summary>
        public void Dispose()
        {
            if (SelectedModuleInfoViewModel != null)
            {
                // Removing with a newly built delegate works because delegates compare equal when
                // they have the same target and method.
                SelectedModuleInfoViewModel.OnInstanceIdModified -= new OnInstanceIdModifiedDelegate(SelectedModuleInfoViewModel_OnInstanceIdModified);
            }

            _graphControl.OnNodeSelected -= new NodeSelectedDelegate(graphControl_OnNodeSelected);

            _graphControl.OnNodeRightClicked -= new RightClickNodedDelegate(graphControl_OnGraphNodeRightClicked);

            _graphControl.OnAddNodeRequested -= new AddNodeRequestedDelegate(graphControl_OnAddNodeRequested);

            _graphControl.OnDeletekeyPressed -= new DeleteKeyPressedDelegate(_graphControl_OnDeletekeyPressed);

            _graphControl.Dispose();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Resets the ViewModel if the user control is cleared and placed in container for New Topology Definition
        /// </summary>
        public void ResetViewModel()
        {
            //Make first time flag as true - to trigger the click on properties button for NextScenario
            _isFirstTimeFlag = true;

            IsUpdatingExistingTopology = false;

            _topologyBeingEdited = null;

            TopologyName = string.Empty;

            TopologyIdStr = string.Empty;

            // Setting TX here also runs OnTopologyDirectionChanged over the nodes still in the
            // graph, before SetGraphData below replaces them.
            SelectedTopologyDirection = TOPOLOGY_DIRECTION.TX;

            // The palette is rebuilt from scratch, so each call yields one draggable entry per
            // module definition.
            _draggableModuleViewModelsList.Clear();

            if (_moduleDefinitionsList != null)
            {
                foreach (var moduleDefinition in _moduleDefinitionsList)
                {
                    _draggableModuleViewModelsList.Add(new DraggableModuleViewModel(moduleDefinition));
                }
            }

            // An empty graph with automatic layout replaces any previous content.
            GraphInfo graph = new GraphInfo()
            {
                DrawMode = LayoutMode.Auto,
            };
            _graphControl.SetGraphData(graph);
        }

        /// <summary>
        /// Refreshs the ViewModel if the user control is cleared and placed in container for Updating Exiting Topology Definition
        /// </summary>
        public void RefreshViewModel(ITopologyDefinition topologyDefinition)
        {
            //Make first time flag as true - to trigger the click on properties button for NextScenario
            _isFirstTimeFlag = true;

            IsUpdatingExistingTopology = true;

            //Assign to local variable for using it later
            _topologyBeingEdited = topologyDefinition;

            // topologyDefinition must not be null; it is dereferenced here.
            TopologyName = topologyDefinition.TopologyName;

            // The text box shows the string from ConvertIDUInt32ToStr, which Add and Save parse
            // back with ConvertStringToUI32.
            TopologyIdStr = ConverterUtils.ConvertIDUInt32ToStr(topologyDefinition.TopologyID);

            // The direction is set before the graph is replaced, so the direction handler runs
            // over the previous graph's nodes, not this topology's.
            SelectedTopologyDirection = topologyDefinition.TopologyDirection;

            _draggableModuleViewModelsList.Clear();

            if (_moduleDefinitionsList != null)
            {
                foreach (var moduleDefinition in _moduleDefinitionsList)
                {
                    _draggableModuleViewModelsList.Add(new DraggableModuleViewModel(moduleDefinition));
                }
            }

            List<uint> disabledModuleIdsList;
            // The return value is not read; the list is passed to the graph builder as received.
            _topologyDesignerController.GetDisabledModuleContent(out disabledModuleIdsList);


            IGraphInfo graph;
            // Builds nodes and connections for the topology's modules from the module definitions
            // and the disabled module ids.
            GraphUtility.GetGraphDefinitionFromTopologyDefinition(topologyDefinition, _moduleDefinitionsList, disabledModuleIdsList, out graph);

            _graphControl.SetGraphData(graph);
            _graphControl.Refresh();
        }

        /// <summary>
        /// Stores the owner used by every message box in this view model.
        /// </summary>
        public void SetWindowHandle(Window ownerWindow)
        {
            _ownerWindow = ownerWindow;
        }

        #endregion

        #region Private Methods

        #region GraphControl Related

        private void graphControl_OnNodeSelected(INode selectedNode)
        {
            // Unhooks the outgoing details view model first, so an old panel can no longer change
            // instance ids in the graph.
            if (SelectedModuleInfoViewModel != null)
            {
                SelectedModuleInfoViewModel.OnInstanceIdModified -= new OnInstanceIdModifiedDelegate(SelectedModuleInfoViewModel_OnInstanceIdModified);
            }

            // A null node means the selection was cleared, so the details view model is dropped.
            if (selectedNode == null)
            {
                SelectedModuleInfoViewModel = null;
                return;
            }

            // A node without a ModuleNodeTag, or whose module id has no definition, returns
            // without assigning a new details view model.
            var tag = selectedNode.Tag as ModuleNodeTag;
            if (tag == null)
                return;

            var moduleId = tag.ModuleDescription.ModuleId;
            var moduleDefinition = _moduleDefinitionsList.FirstOrDefault(item => item.ModuleId == moduleId);
            if (moduleDefinition == null)
                return;

            // Both ids are editable in the details view. The instance id handler is attached after
            // the assignment, so the setter may raise OnShowModuleInfoRequested first.
            SelectedModuleInfoViewModel = new ModuleInfoViewModel(moduleDefinition, tag.ModuleDescription, tag.ModuleSeqInfo, _procIdsList)
            {
                IsProcIdEditable = true,
                IsInstanceIdEditable = true,
                UpdateButtonVisibility = Visibility.Visible
            };

            SelectedModuleInfoViewModel.OnInstanceIdModified += new OnInstanceIdModifiedDelegate(SelectedModuleInfoViewModel_OnInstanceIdModified);
        }

        /// <summary>
        /// Accepts a new instance id only when no node of the selected module already uses it and
        /// the node holding the old id is found. For example, with nodes 0x8000 and 0x8001 of one
        /// module, changing 0x8000 to 0x8001 is refused with a warning. On acceptance, both the
        /// sequence info and the description of that node's tag take the new id; IsValidInstanceId
        /// reports the outcome to the sender.
        /// </summary>
        void SelectedModuleInfoViewModel_OnInstanceIdModified(InstanceIdModifiedEventArgs instanceIdModifiedEventArgs)
        {
            var oldInstanceId = instanceIdModifiedEventArgs.OldInstanceId;
            var newInstanceId = instanceIdModifiedEventArgs.NewInstanceId;

            IList<INode> nodes;
            IList<IConnection> connections;
            _graphControl.GetGraphInfo(out nodes, out connections);

            // Every node is expected to carry a ModuleNodeTag; the filters below read its members
            // directly.
            var moduleNodeTagsList = nodes.Select(item => item.Tag as ModuleNodeTag).ToList();

            var newModuleNodeTagsList =
                moduleNodeTagsList.Where(item => (item.ModuleDescription.ModuleId == SelectedModuleInfoViewModel.ModuleId) &&
                    (item.ModuleSeqInfo.InstanceId == newInstanceId)).ToList();

            // Finds the node being changed by its module id and old instance id, both read from
            // the sequence info.
            var selectedModuleNodeTag = moduleNodeTagsList.FirstOrDefault(item =>
                (item.ModuleSeqInfo.ModuleId == SelectedModuleInfoViewModel.ModuleId) &&
                (item.ModuleSeqInfo.InstanceId == oldInstanceId));

            if ((newModuleNodeTagsList.Count == 0) && (selectedModuleNodeTag != null))
            {
                instanceIdModifiedEventArgs.IsValidInstanceId = true;
                selectedModuleNodeTag.ModuleSeqInfo.InstanceId = newInstanceId;
                selectedModuleNodeTag.ModuleDescription.InstanceId = newInstanceId;
            }
            else
            {
                instanceIdModifiedEventArgs.IsValidInstanceId = false;

                MessageBox.Show(_ownerWindow, "A Module with Module Id = " + ConverterUtils.ConvertIDUInt32ToStr(SelectedModuleInfoViewModel.ModuleId) +
                    " and Instance Id = " + ConverterUtils.ConvertIDUInt16ToStr(newInstanceId) + " already exists in the topology",
                    WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }


        void graphControl_OnGraphNodeRightClicked(RightClickNodeEventArgs deleteNodeEventArgs)
        {
            // Builds a fresh one-item context menu on each right-click, styled from resources
            // found through the node's control, and opens it at once on that control. FindResource
            // throws if either style key cannot be found.
            Control graphContentControl = deleteNodeEventArgs.RightClickedNode.GetControl();

            //Access Default MenuItem from Generic.xaml present in GenericControls.dll
            Style menuItemStyle = (Style)graphContentControl.FindResource("QMenuItem");

            //Access Default ContextMenu from Generic.xaml present in GenericControls.dll
            Style contextMenuStyle = (Style)graphContentControl.FindResource("MenuContextMenu");

            ContextMenu contextMenu = new ContextMenu();

            contextMenu.Style = contextMenuStyle;

            MenuItem menuItem = new MenuItem();

            menuItem.Header = "Delete Node";

            // Each right-click creates a new MenuItem, so this handler is tied to that one menu.
            menuItem.Click += new RoutedEventHandler(DeleteNodeMenuItem_Click);

            menuItem.Style = menuItemStyle;

            contextMenu.Items.Add(menuItem);

            //For Right Mouse button, context menu to appear - needs to be implicitly set
            graphContentControl.ContextMenu = contextMenu;
            graphContentControl.ContextMenu.PlacementTarget = graphContentControl;
            graphContentControl.ContextMenu.IsOpen = true;

            //Assign to a member variable
            _rightClickedNode = deleteNodeEventArgs.RightClickedNode;
        }

        private void DeleteNodeMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Deletes the node remembered by the last right-click, which may differ from the
            // selected node.
            _graphControl.DeleteNode(_rightClickedNode);
        }

        /// <summary>
        /// Decides the ids of a node dropped onto the graph and whether it may stay. The first node
        /// of a module gets instance id 0 for RX or 0x8000 for TX. Later nodes get the highest
        /// existing instance id of that module plus one: with 0x8000 and 0x8001 present, the next
        /// is 0x8002. The processor id is 1 when supported and otherwise null.
        /// </summary>
        void graphControl_OnAddNodeRequested(AddedNodeEventArgs addedNodeEventArgs)
        {
            IList<INode> nodes;
            IList<IConnection> connections;
            _graphControl.GetGraphInfo(out nodes, out connections);

            IList<ModuleNodeTag> moduleNodeTagsList = nodes.Select(item => item.Tag as ModuleNodeTag).ToList();

            ModuleNodeTag addedModuleTag = addedNodeEventArgs.AddedNode.Tag as ModuleNodeTag;
            // Finds the nodes of the same module, matched on the module id in each tag's
            // description.
            IList<ModuleNodeTag> sameModuleNodeTagsList = moduleNodeTagsList.Where(item => item.ModuleDescription.ModuleId == addedModuleTag.ModuleDescription.ModuleId).ToList();

            if (sameModuleNodeTagsList.Count == 0)
            {
                //No other Modules with same ID
                if (_isInstanceIdSupported)
                {
                    // Bit 15 marks TX, so the first TX instance is 0x8000 and the first RX
                    // instance is 0.
                    ushort instanceId = 0;
                    if (_selectedTopologyDirection == TOPOLOGY_DIRECTION.TX)
                        instanceId = (1 << 15);

                    addedModuleTag.ModuleDescription.InstanceId = instanceId;
                    addedModuleTag.ModuleSeqInfo.InstanceId = instanceId;
                }
                else
                {
                    addedModuleTag.ModuleDescription.InstanceId = null;
                    addedModuleTag.ModuleSeqInfo.InstanceId = null;
                }

                if (_isProcIdSupported)
                {
                    addedModuleTag.ModuleSeqInfo.ProcId = 1;
                }
                else
                {
                    addedModuleTag.ModuleSeqInfo.ProcId = null;
                }

                addedNodeEventArgs.AdditionPermitted = true;
            }
            else
            {
                //There are other modules with same ID

                if (_isProcIdSupported)
                {
                    addedModuleTag.ModuleSeqInfo.ProcId = 1;
                }
                else
                {
                    addedModuleTag.ModuleSeqInfo.ProcId = null;
                }

                if (_isInstanceIdSupported)
                {
                    //instance ID is supported
                    addedModuleTag.ModuleSeqInfo.InstanceId = (ushort?)(sameModuleNodeTagsList.Max(item => item.ModuleDescription.InstanceId) + 1);
                    // The description copies the sequence info id so both parts of the tag agree;
                    // the sum above is cast back to ushort, so 0xFFFF plus one wraps to 0 in an
                    // unchecked context.
                    addedModuleTag.ModuleDescription.InstanceId = addedModuleTag.ModuleSeqInfo.InstanceId;
                    addedNodeEventArgs.AdditionPermitted = true;
                }
                else
                {
                    //instance ID is not supported
                    addedModuleTag.ModuleSeqInfo.InstanceId = null;
                    addedModuleTag.ModuleDescription.InstanceId = null;
                    // Without instance ids, a second node of the same module is reported as not
                    // permitted.
                    addedNodeEventArgs.AdditionPermitted = false;
                }
            }
        }

        void _graphControl_OnDeletekeyPressed(DeleteKeyEventArgs deleteEventArgs)
        {
            // Deletes the node reported as selected when Delete was pressed.
            _graphControl.DeleteNode(deleteEventArgs.SelectedNode);
        }
        #endregion

        #region QButton Related

        /// <summary>
        /// Validates in a fixed order and stops at the first failure with a warning. The name must
        /// be non-empty, at most 50 characters and limited to ASCII letters, digits and underscore.
        /// The id must parse with ConvertStringToUI32 and be unused by existing topologies. The
        /// graph must sort topologically and pass IsValidGraph. The definition is then built from
        /// the sorted nodes and added through HostFunctionsUtility, and OnTopologyAdded is raised
        /// only on success.
        /// </summary>
        private void AddCommandExecutor(object obj)
        {
            #region far for User Inputs
            //Far for Empty TopologyName
            if (string.IsNullOrEmpty(_topologyName))
            {
                MessageBox.Show(_ownerWindow, "The Name of Topology cannot be empty", WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            //Far for TopologyName >50
            else if (_topologyName.Length > TOPOLOGY_NAME_MAX_LENGTH)
            {
                MessageBox.Show(_ownerWindow, "The Name of Topology cannot be greater than 50 Characters", WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            //Far for invalide characters in TopologyName
            Regex regEx = new Regex(@"[^a-zA-Z0-9_]");

            // The pattern matches any character outside the allowed set, so "Mic_1" passes while
            // "Mic-1" or a name with a space fails.
            if (regEx.IsMatch(_topologyName))
            {
                MessageBox.Show(_ownerWindow, "Some characters in the topology name are invlaid.\r\nTopology name should only contain characters in [0-9], [A-Z], [a-z] and '_'.",
                    WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            //Far for convert TopologyID
            uint topologyId = 0;
            bool invalidTopologyIdFlag = false;
            try
            {
                // Any exception from the conversion counts as an invalid id; the exception itself
                // is discarded.
                topologyId = ConverterUtils.ConvertStringToUI32(_topologyIdStr);
            }
            catch
            {
                invalidTopologyIdFlag = true;
            }

            if (invalidTopologyIdFlag)
            {
                MessageBox.Show(_ownerWindow, "Please enter a valid Id for Toplogy", WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            #endregion far for User Inputs

            #region far for TopologyID

            //Far for Duplicate TopologyID
            IList<ITopologyDefinition> topologyDefinitions;

            // Without the list of existing topologies the id cannot be checked for uniqueness, so
            // the add stops.
            if (!_topologyDesignerController.GetAllTopologyDefintions(out topologyDefinitions))
            {
                MessageBox.Show(_ownerWindow, "Unable to Query List of Topologies present in ACDB Files", WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Only ids must be unique; names of existing topologies are not compared.
            var duplicatetopologyDef = topologyDefinitions.FirstOrDefault(item => item.TopologyID == topologyId);
            if (duplicatetopologyDef != null)
            {
                MessageBox.Show(_ownerWindow, 
                    "Please enter a Unique Topology Id. A Topology with name = " + duplicatetopologyDef.TopologyName + "for the given topology Id = " + ConverterUtils.ConvertIDUInt32ToStr(topologyId),
                    WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            #endregion far for TopologyID

            #region far for graph

            IList<INode> nodesInSequence;
            // The topological order becomes the module sequence of the topology, so a graph the
            // control cannot sort is refused here.
            if (!_graphControl.GetNodesInTopologicalSort(out nodesInSequence))
            {
                MessageBox.Show(_ownerWindow, "Unable to Get Sequence Information from the Graph Control", WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            IList<INode> nodesInGraph;
            IList<IConnection> connectionsInGraph;
            _graphControl.GetGraphInfo(out nodesInGraph, out connectionsInGraph);

            // Checks the sorted nodes against the graph's connections through GraphUtility.
            if (!GraphUtility.IsValidGraph(nodesInSequence, connectionsInGraph))
            {
                MessageBox.Show(_ownerWindow, "Not a valid Graph that can be added to ACDB Files", WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            #endregion far graph

            #region Get TopologyDefinition
            TopologyDefinition topologyDefinition = new TopologyDefinition(_topologyName, topologyId, _selectedTopologyDirection, true);

            // Modules are appended in sort order; nodes without a ModuleNodeTag are skipped and
            // add no module.
            foreach (var node in nodesInSequence)
            {
                ModuleNodeTag tag = node.Tag as ModuleNodeTag;

                //Check for Null Tag
                if (tag == null)
                    continue;

                topologyDefinition.AddModuleToEnd(tag.ModuleDescription, tag.ModuleSeqInfo);
            }

            #endregion

            // On failure an error is shown and no event is raised.
            if (!HostFunctionsUtility.AddTopologyDefinition(_topologyDesignerController, topologyDefinition))
            {
                MessageBox.Show(_ownerWindow, "Unable to Add Topology Definition to QACT Definitions. Please contact QACT team for more analysis.",
                    WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            if (OnTopologyAdded != null)
            {
                OnTopologyAdded(this, new TopologyAddedEventArgs(topologyDefinition));
            }
        }

        /// <summary>
        /// Runs the same validation and build steps as AddCommandExecutor, except that an unchanged
        /// topology id skips the uniqueness check. It then replaces the stored topology by deleting
        /// the one given to RefreshViewModel and adding the rebuilt one. If that add fails, it
        /// tries to add the old definition back, and OnUnusedTopologyModified is raised only when
        /// both steps succeed.
        /// </summary>
        private void SaveCommandExecutor(object obj)
        {
            #region far for User Inputs
            //Far for Empty TopologyName
            if (string.IsNullOrEmpty(_topologyName))
            {
                MessageBox.Show(_ownerWindow, "The Name of Topology cannot be empty", WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            //Far for TopologyName >50
            if (_topologyName.Length > TOPOLOGY_NAME_MAX_LENGTH)
            {
                MessageBox.Show(_ownerWindow, "The Name of Topology cannot be greater than 50 Characters", WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            //Far for invalide characters in TopologyName
            Regex regEx = new Regex(@"[^a-zA-Z0-9_]");

            if (regEx.IsMatch(_topologyName))
            {
                MessageBox.Show(_ownerWindow, "Some characters in the topology name are invlaid.\r\nTopology name should only contain characters in [0-9], [A-Z], [a-z] and '_'.",
                    WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            //Far for convert TopologyID
            uint topologyId = 0;
            bool invalidTopologyIdFlag = false;
            try
            {
                topologyId = ConverterUtils.ConvertStringToUI32(_topologyIdStr);
            }
            catch
            {
                invalidTopologyIdFlag = true;
            }

            if (invalidTopologyIdFlag)
            {
                MessageBox.Show(_ownerWindow, "Please enter a valid Id for Toplogy", WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            #endregion far for User Inputs

            #region far for TopologyID

            IList<ITopologyDefinition> topologyDefinitions;

            if (!_topologyDesignerController.GetAllTopologyDefintions(out topologyDefinitions))
            {
                MessageBox.Show(_ownerWindow, "Unable to Query List of Topologies present in ACDB Files", WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            //If TopologyID is same as that of older, it will not be considered as Duplicate TopologyID
            if (topologyId != _topologyBeingEdited.TopologyID)
            {
                // Reached only when the id changed, so the edited topology's own entry cannot
                // match and any hit is another topology.
                var duplicatetopologyDef = topologyDefinitions.FirstOrDefault(item => item.TopologyID == topologyId);
                if (duplicatetopologyDef != null)
                {
                    MessageBox.Show(_ownerWindow,
                        "Please enter a Unique Topology Id. A Topology with name = " + duplicatetopologyDef.TopologyName + "for the given topology Id = " + ConverterUtils.ConvertIDUInt32ToStr(topologyId),
                        WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
            }
            #endregion far for TopologyID

            #region far for graph

            IList<INode> nodesInSequence;
            if (!_graphControl.GetNodesInTopologicalSort(out nodesInSequence))
            {
                MessageBox.Show(_ownerWindow, "Unable to Get Sequence Information from the Graph Control", WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            IList<INode> nodesInGraph;
            IList<IConnection> connectionsInGraph;
            _graphControl.GetGraphInfo(out nodesInGraph, out connectionsInGraph);

            if (!GraphUtility.IsValidGraph(nodesInSequence, connectionsInGraph))
            {
                MessageBox.Show(_ownerWindow, "Not a valid Graph that can be added to ACDB Files", WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            #endregion far graph

            #region Get TopologyDefinition
            // Built before anything is deleted, so a failure in the earlier checks leaves the
            // stored topology untouched.
            TopologyDefinition topologyDefinition = new TopologyDefinition(_topologyName, topologyId, _selectedTopologyDirection, true);

            foreach (var node in nodesInSequence)
            {
                ModuleNodeTag tag = node.Tag as ModuleNodeTag;

                //Check for Null Tag
                if (tag == null)
                    continue;

                topologyDefinition.AddModuleToEnd(tag.ModuleDescription, tag.ModuleSeqInfo);
            }

            #endregion

            //Delete older Unused Topology Definition
            if (!HostFunctionsUtility.DeleteTopologyDefinition(_topologyDesignerController, _topologyBeingEdited))
            {
                MessageBox.Show(_ownerWindow, "Unable to Delete older Topology Definition from QACT Definitions. Please contact QACT team for more analysis.",
                    WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            //Add New Unused Topology Definition
            if (!HostFunctionsUtility.AddTopologyDefinition(_topologyDesignerController, topologyDefinition))
            {
                //Restore older Unused Topology Definition
                HostFunctionsUtility.AddTopologyDefinition(_topologyDesignerController, _topologyBeingEdited);

                // The result of the restoring add is not checked; this error message is shown
                // either way.
                MessageBox.Show(_ownerWindow, "Unable to Add Topology Definition to QACT Definitions. Please contact QACT team for more analysis.",
                    WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            if (OnUnusedTopologyModified != null)
            {
                // The old definition passed here is the one from RefreshViewModel, already removed
                // from storage.
                OnUnusedTopologyModified(this, new UnusedTopologyModifiedEventArgs(_topologyBeingEdited, topologyDefinition));
            }
        }

        /// <summary>
        /// Only raises the event; inputs and graph stay as they are until the next ResetViewModel
        /// or RefreshViewModel.
        /// </summary>
        private void CancelCommandExecutor(object obj)
        {
            if (OnTopologyAdditionCancelled != null)
            {
                OnTopologyAdditionCancelled(this, new EventArgs());
            }
        }

        private void RefreshCommandExecutor(object obj)
        {
            // Re-lays out the nodes without changing them or their ids.
            _graphControl.AutoArrange();
        }

        #endregion QButton Related

        #region Perform when customer changes the Direction of the Topology

        /// <summary>
        /// Moves every node's instance id across bit 15 and keeps the lower 15 bits: 0x8003 becomes
        /// 0x0003 for RX, and 0x0003 becomes 0x8003 for TX. The result is cast to ushort, so in an
        /// unchecked context adding or subtracting 0x8000 both flip that bit. The selected details
        /// view model is unhooked before the ids change and hooked again after its instance id is
        /// refreshed.
        /// </summary>
        void OnTopologyDirectionChanged()
        {
            if (SelectedModuleInfoViewModel != null)
            {
                SelectedModuleInfoViewModel.OnInstanceIdModified -= new OnInstanceIdModifiedDelegate(SelectedModuleInfoViewModel_OnInstanceIdModified);
            }

            //Other steps only if Instance ID supported
            if (!_isInstanceIdSupported)
                return;

            IList<INode> nodes;
            IList<IConnection> connections;
            _graphControl.GetGraphInfo(out nodes, out connections);

            // Each tag's description must hold an instance id, because .Value below throws
            // InvalidOperationException on null.
            IList<ModuleNodeTag> moduleNodeTagsList = nodes.Select(item => item.Tag as ModuleNodeTag).ToList();

            foreach (var moduleNodeTag in moduleNodeTagsList)
            {
                //Change the Instance ID only based on Capture/ Playback - 1 bit(0x8000 , 0x0000) - other ID's stays same
                if (_selectedTopologyDirection == TOPOLOGY_DIRECTION.RX)
                {
                    //Set from 0x8000 ---> 0x0000
                    ushort instanceId = (ushort)(moduleNodeTag.ModuleDescription.InstanceId.Value - (1 << 15));
                    moduleNodeTag.ModuleDescription.InstanceId = instanceId;
                    moduleNodeTag.ModuleSeqInfo.InstanceId = instanceId;
                }
                else if (_selectedTopologyDirection == TOPOLOGY_DIRECTION.TX)
                {
                    //Set from 0x0000 ---> 0x8000
                    ushort instanceId = (ushort)(moduleNodeTag.ModuleDescription.InstanceId.Value + (1 << 15));
                    moduleNodeTag.ModuleDescription.InstanceId = instanceId;
                    moduleNodeTag.ModuleSeqInfo.InstanceId = instanceId;
                }
            }

            //Update SelectedModuleInfoViewModel
            if (SelectedModuleInfoViewModel != null)
            {
                // Runs only after every tag has been updated, then restores the instance id
                // handler removed at the start.
                SelectedModuleInfoViewModel.RefreshInstanceId();
                SelectedModuleInfoViewModel.OnInstanceIdModified += new OnInstanceIdModifiedDelegate(SelectedModuleInfoViewModel_OnInstanceIdModified);
            }
        }

        #endregion

        /// <summary>
        /// Raises OnShowModuleInfoRequested at most once per ResetViewModel or RefreshViewModel
        /// call: the first non-null selection raises it and clears the flag, while clearing the
        /// selection leaves the flag set.
        /// </summary>
        private void OnSelectedModuleInfoViewModelChanged()
        {
            if (_isFirstTimeFlag && (SelectedModuleInfoViewModel != null))
            {
                //Click on Properties User control on Node being clicked only on first time
                //Simulated to Show Module Info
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
