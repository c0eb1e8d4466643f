/*
 * Runs a drag-and-drop topology editor: module definitions and processor ids come from the
 * designer controller, a graph control shows modules as nodes that carry ModuleNodeTag data, and
 * the graph is turned back into a TopologyDefinition. ResetViewModel prepares an empty graph for a
 * new topology, and RefreshViewModel loads an existing one. Each of them arms a flag so that the
 * first module selection afterwards asks the host to show module info. Graph events give added
 * nodes their instance and proc ids, keep edited instance ids unique per module, and delete nodes.
 * Add and Save check the name and id, read the nodes in topological order and write through
 * HostFunctionsUtility; Save deletes the old definition before it adds the new one. Results reach
 * the host only through the public events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Text.RegularExpressions;

using obviro.mm.avt.GenericControls.Utility;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.DragNDropGraphControl.Interfaces;
using obviro.mm.avt.DragNDropGraphControl.Controls;
using obviro.mm.avt.DragNDropGraphControl.Enums;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.ObteRa.DnDDesigners.Version2
{
    /// <summary>
    /// Implements INotifyPropertyChanged so that bound WPF views pick up changes. Implements
    /// IDisposable because the view model subscribes to the graph control's events and owns that
    /// control; Dispose releases both.
    /// </summary>
    internal class TopologyAdderControlViewModel : INotifyPropertyChanged, IDisposable
    {
        #region Private Members

        /// <summary>
        /// Caption of every message box this view model shows.
        /// </summary>
        private const string WINDOW_TITLE = "Topology Adder";

        /// <summary>
        /// Add and Save both reject longer names. The test is strictly greater-than, so a name of
        /// exactly 50 characters is accepted and one of 51 is rejected.
        /// </summary>
        private const int TOPOLOGY_NAME_MAX_LENGTH = 50;

        /// <summary>
        /// Owner passed to every message box. It stays null until SetWindowHandle is called.
        /// </summary>
        private System.Windows.Window _ownerWindow;

        /// <summary>
        /// Supplies module definitions, proc ids, disabled modules and the existing topologies. If
        /// it is null at construction, InitializeViewModel returns at once, and the commands, graph
        /// control and palette are never created.
        /// </summary>
        private ITopologyDesignerController _topologyDesignerController;

        /// <summary>
        /// Set by RefreshViewModel and cleared by ResetViewModel. Save compares the entered id with
        /// this topology's id and deletes this definition before it adds the replacement.
        /// </summary>
        private ITopologyDefinition _topologyBeingEdited;

        /// <summary>
        /// Filled once at construction and keyed by DSP type. Node selection looks up a node's
        /// module definition here, and RefreshViewModel passes it along when it builds the graph.
        /// It stays null if the controller query fails.
        /// </summary>
        private Dictionary<DSP_TYPE, IList<IModuleDefinition>> _moduleDefinitionsList;

        /// <summary>
        /// Holds only proc ids whose DSP type has at least one module definition. The combo box
        /// binds to it, and it is handed to each module info pane.
        /// </summary>
        private IList<NameIdPair> _procIdsList;

        /// <summary>
        /// Created in InitializeViewModel. Its selection, right-click, add and delete-key events
        /// drive most of the editing logic.
        /// </summary>
        private IGraphControl _graphControl;

        /// <summary>
        /// Set by the right-click handler and read by the Delete Node menu item's click handler.
        /// That click handler gets no node argument, so this field is how it knows which node to
        /// remove.
        /// </summary>
        private INode _rightClickedNode;

        /// <summary>
        /// Read once from the controller. It decides whether added nodes get instance ids, and
        /// whether a direction change shifts them.
        /// </summary>
        private bool _isInstanceIdSupported;

        /// <summary>
        /// Read once from the controller. It decides whether added nodes get a default proc id of 1
        /// or have their proc id cleared.
        /// </summary>
        private bool _isProcIdSupported;

        /// <summary>
        /// ResetViewModel and RefreshViewModel set this to true. It is cleared after the first
        /// non-null module info selection, so OnShowModuleInfoRequested fires at most once per
        /// load.
        /// </summary>
        private bool _isFirstTimeFlag;

        #endregion Private Members

        #region Public Properties

        /// <summary>
        /// Palette of modules for the current proc id. OnProcIDChanged clears and refills it, and
        /// the instance is never replaced, so bindings to it stay valid.
        /// </summary>
        private ObservableCollection<DraggableModuleViewModel> _draggableModuleViewModelsList;
        /// <summary>
        /// Modules that can be dragged to the Graph.
        /// </summary>
        public ObservableCollection<DraggableModuleViewModel> DraggableModuleViewModelsList
        {
            get
            {
                return _draggableModuleViewModelsList;
            }
        }

        private DraggableModuleViewModel _selectedDraggableModuleViewModel;
        /// <summary>
        /// The setter only stores the value and notifies; nothing else reacts to a palette
        /// selection.
        /// </summary>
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
        /// <summary>
        /// Null when the controller reports no proc ids or the query fails. ResetViewModel and
        /// RefreshViewModel check for that before picking a default.
        /// </summary>
        public IList<NameIdPair> ProcIDsList
        {
            get
            {
                return _procIdsList;
            }
        }

        private NameIdPair _selectedProcID;
        /// <summary>
        /// Selecttion for ProcId ComboBox.
        /// </summary>
        public NameIdPair SelectedProcID
        {
            get
            {
                return _selectedProcID;
            }
            set
            {
                // The field must be written before OnProcIDChanged runs, because that method reads
                // SelectedProcID to rebuild the palette.
                _selectedProcID = value;
                OnProcIDChanged();
                RaisePropertyChanged("SelectedProcID");
            }
        }
        private string _topologyName;
        /// <summary>
        /// Topology Name.
        /// </summary>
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

        /// <summary>
        /// Kept as text so the user can type freely. It is converted to uint only when Add or Save
        /// runs, and a failed conversion is reported in a message box instead of being thrown.
        /// </summary>
        private string _topologyIdStr;
        /// <summary>
        /// Topology Id.
        /// </summary>
        public string TopologyIdStr
        {
            get
            {
                return _topologyIdStr;
            }
            set
            {
                _topologyIdStr = value;
                RaisePropertyChanged("TopologyIdStr");
            }
        }

        /// <summary>
        /// Filled in InitializeViewModel with RX and then TX. The list is never changed after that.
        /// </summary>
        private List<TOPOLOGY_DIRECTION> _topologyDirections;

        public List<TOPOLOGY_DIRECTION> TopologyDirections
        {
            get
            {
                return _topologyDirections;
            }
        }

        private TOPOLOGY_DIRECTION _selectedTopologyDirection;
        /// <summary>
        /// Selection for Topology Direction ComboBox.
        /// </summary>
        public TOPOLOGY_DIRECTION SelectedTopologyDirection
        {
            get
            {
                return _selectedTopologyDirection;
            }
            set
            {
                // The field must be written before OnTopologyDirectionChanged runs, because that
                // method reads _selectedTopologyDirection to decide which way to shift the
                // instance ids.
                _selectedTopologyDirection = value;
                OnTopologyDirectionChanged();
                RaisePropertyChanged("SelectedTopologyDirection");
            }
        }

        /// <summary>
        /// Visual element returned by the graph control's GetGraphControl; the view hosts it.
        /// </summary>
        private Control _graphContentControl;
        /// <summary>
        /// Control hosting the Graph.
        /// </summary>
        public Control GraphContentControl
        {
            get
            {
                return _graphContentControl;
            }
        }

        private ModuleInfoViewModel _selectedModuleInfoViewModel;
        /// <summary>
        /// Module Properties that need to be displayed.
        /// </summary>
        public ModuleInfoViewModel SelectedModuleInfoViewModel
        {
            get
            {
                return _selectedModuleInfoViewModel;
            }
            set
            {
                // The field is written first because OnSelectedModuleInfoViewModelChanged reads
                // the property to decide whether to raise OnShowModuleInfoRequested.
                _selectedModuleInfoViewModel = value;
                OnSelectedModuleInfoViewModelChanged();
                RaisePropertyChanged("SelectedModuleInfoViewModel");
            }
        }

        private bool _isUpdatingExistingTopology;
        /// <summary>
        /// Only ResetViewModel (false) and RefreshViewModel (true) change this flag, through the
        /// private setter.
        /// </summary>
        public bool IsUpdatingExistingTopology
        {
            get
            {
                return _isUpdatingExistingTopology;
            }
            private set
            {
                _isUpdatingExistingTopology = value;
                RaisePropertyChanged("IsUpdatingExistingTopology");
            }
        }

        /// <summary>
        /// The four commands are created together in InitializeViewModel as RelayCommand wrappers
        /// around the executors below. They stay null if the controller was null.
        /// </summary>
        private ICommand _addCommand;

        public ICommand AddCommand
        {
            get
            {
                return _addCommand;
            }
        }

        private ICommand _saveCommand;

        public ICommand SaveCommand
        {
            get
            {
                return _saveCommand;
            }
        }

        private ICommand _cancelCommand;

        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand;
            }
        }

        private ICommand _refreshCommand;

        public ICommand RefreshCommand
        {
            get
            {
                return _refreshCommand;
            }
        }

        #endregion Public Properties

        #region Public Events

        /// <summary>
        /// Raised by AddCommandExecutor only after the new definition was written, and it carries
        /// that definition.
        /// </summary>
        public event EventHandler<TopologyAddedEventArgs> OnTopologyAdded;

        /// <summary>
        /// Raised by SaveCommandExecutor only after the old definition was deleted and the new one
        /// added. It carries both definitions.
        /// </summary>
        public event EventHandler<UnusedTopologyModifiedEventArgs> OnUnusedTopologyModified;

        /// <summary>
        /// Raised by CancelCommandExecutor. The view model itself resets nothing on cancel.
        /// </summary>
        public event EventHandler OnTopologyAdditionCancelled;

        /// <summary>
        /// Raised by OnSelectedModuleInfoViewModelChanged on the first non-null module selection
        /// after a reset or refresh.
        /// </summary>
        public event EventHandler OnShowModuleInfoRequested;

        #endregion Public Events

        #region PropertyChanged 

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raise Propertychanged events
        /// </summary>
        /// <param name="propertyName">
        /// property whose value is changed.
        /// </param>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // Copying the delegate to a local means that a handler removed between the null check
            // and the call cannot leave a null delegate to invoke.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion PropertyChanged

        /// <summary>
        /// The controller is stored before InitializeViewModel runs, because that method reads it
        /// straight away.
        /// </summary>
        public TopologyAdderControlViewModel(ITopologyDesignerController topologyDesignerController)
        {
            _topologyDesignerController = topologyDesignerController;
            this.InitializeViewModel();
        }
        /// <summary>
        /// Steps run in order: capability flags, module definitions, proc ids filtered against
        /// those definitions, directions, commands, graph control and its events, and finally the
        /// empty palette.
        /// </summary>
        private void InitializeViewModel()
        {
            // With no controller, every field and command stays at its default.
            if (_topologyDesignerController == null)
            {
                return;
            }

            _isInstanceIdSupported = _topologyDesignerController.IsInstanceIdSupported();
            _isProcIdSupported = _topologyDesignerController.IsProcIdSupported();

            Dictionary<DSP_TYPE, IList<IModuleDefinition>> moduleDefinitionsList;
            // If this call fails, _moduleDefinitionsList stays null, while the local
            // moduleDefinitionsList is still used in the proc id filter below.
            if (_topologyDesignerController.GetAllModuleDefinitons(out moduleDefinitionsList))
            {
                _moduleDefinitionsList = moduleDefinitionsList;
            }

            Dictionary<uint, string> procIdsList;
            // The call must succeed and also return a non-null dictionary; otherwise ProcIDsList
            // stays null.
            if (_topologyDesignerController.GetProcIdsList(out procIdsList) && procIdsList != null)
            {
                _procIdsList = new List<NameIdPair>();
                DSP_TYPE currentDSPType;
                foreach (var item in procIdsList.Keys)
                {
                    // Each key is cast straight to DSP_TYPE, so a key maps to the member with the
                    // same numeric value. For example, key 1 becomes (DSP_TYPE)1, and its name/id
                    // pair is kept only if that type has one or more module definitions.
                    currentDSPType = (DSP_TYPE)item;
                    if (moduleDefinitionsList.ContainsKey(currentDSPType))
                    {
                        if (moduleDefinitionsList[currentDSPType].Count > 0)
                        {
                            _procIdsList.Add(new NameIdPair(procIdsList[item], item));
                        }
                    }
                }
            }

            // RX comes first and TX second. ResetViewModel still defaults the selection to TX.
            _topologyDirections = new List<TOPOLOGY_DIRECTION>()
                                      {
                                          TOPOLOGY_DIRECTION.RX,
                                          TOPOLOGY_DIRECTION.TX
                                      };

            _addCommand = new RelayCommand(AddCommandExecutor);

            _saveCommand = new RelayCommand(SaveCommandExecutor);

            _cancelCommand = new RelayCommand(CancelCommandExecutor);

            _refreshCommand = new RelayCommand(RefreshCommandExecutor);

            // Selection, layout editing and graph editing are all enabled here, so the user can
            // add, move, connect and delete nodes.
            _graphControl = new GraphControl()
            {
                IsSelectionEnabled = true,
                IsLayoutEditable = true,
                IsGraphEditable = true,
                Background = Brushes.LightGray,

                VerticalContentAlignment = VerticalAlignment.Center,
                HorizontalContentAlignment = HorizontalAlignment.Center,
            };

            // These four subscriptions are removed again in Dispose before the control is
            // disposed.
            _graphControl.OnNodeSelected += this.graphControl_OnNodeSelected;
            _graphControl.OnNodeRightClicked += this.graphControl_OnGraphNodeRightClicked;
            _graphControl.OnAddNodeRequested += this.graphControl_OnAddNodeRequested;
            _graphControl.OnDeletekeyPressed += _graphControl_OnDeletekeyPressed;

            // This element is what GraphContentControl exposes to the view.
            _graphContentControl = _graphControl.GetGraphControl();

            // Starts empty. It is filled the first time SelectedProcID is set to a non-null value.
            _draggableModuleViewModelsList = new ObservableCollection<DraggableModuleViewModel>();
        }

        /// <summary>
        /// Dispose Graph Control.
        /// </summary>
        public void Dispose()
        {
            // The current module info pane still refers to this view model's handler, so it is
            // detached first.
            if (this.SelectedModuleInfoViewModel != null)
            {
                this.SelectedModuleInfoViewModel.OnInstanceIdModified -= this.SelectedModuleInfoViewModel_OnInstanceIdModified;
            }

            // The graph event handlers are detached before the control is disposed.
            _graphControl.OnNodeSelected -= this.graphControl_OnNodeSelected;
            _graphControl.OnNodeRightClicked -= this.graphControl_OnGraphNodeRightClicked;
            _graphControl.OnAddNodeRequested -= this.graphControl_OnAddNodeRequested;
            _graphControl.OnDeletekeyPressed -= _graphControl_OnDeletekeyPressed;

            _graphControl.Dispose();
        }

        /// <summary>
        /// Clear Graph, reset variables to default values, when New Topology needs to be created.
        /// </summary>
        public void ResetViewModel()
        {
            // Arming the flag means the first module the user selects in the new graph asks the
            // host to show module info.
            _isFirstTimeFlag = true;

            this.IsUpdatingExistingTopology = false;

            _topologyBeingEdited = null;

            // Both fields go through their properties so that bound text boxes are cleared.
            this.TopologyName = string.Empty;
            this.TopologyIdStr = string.Empty;

            // Setting the direction runs OnTopologyDirectionChanged against the nodes still
            // present in the graph at this point.
            this.SelectedTopologyDirection = TOPOLOGY_DIRECTION.TX;
            // Picking the first proc id rebuilds the palette for that processor. A null list or
            // null entry leaves the palette as it was.
            this.SelectedProcID = ProcIDsList == null ? null : ProcIDsList.FirstOrDefault();

            // An empty GraphInfo in auto layout replaces whatever graph was shown before.
            _graphControl.SetGraphData(
                                        new GraphInfo()
                                        {
                                            DrawMode = LayoutMode.Auto,
                                        });
        }

        /// <summary>
        /// To load an Existing topology into Graph Control.
        /// </summary>
        /// <param name="topologyDefinition">
        /// Topology to be edited.
        /// </param>
        public void RefreshViewModel(ITopologyDefinition topologyDefinition)
        {
            // Re-arms the one-time request to show module info for this loaded topology.
            _isFirstTimeFlag = true;

            this.IsUpdatingExistingTopology = true;

            _topologyBeingEdited = topologyDefinition;

            this.TopologyName = topologyDefinition.TopologyName;
            // The numeric id is shown through ConvertIDUInt32ToStr, and the same text is parsed
            // back when Save runs.
            this.TopologyIdStr = topologyDefinition.TopologyID.ConvertIDUInt32ToStr();

            // As in ResetViewModel, this setter triggers the instance id shift on the nodes
            // currently in the graph, before the new graph data is set.
            this.SelectedTopologyDirection = topologyDefinition.TopologyDirection;
            // The palette always starts at the first proc id, whatever processors the loaded
            // topology uses.
            this.SelectedProcID = ProcIDsList == null ? null : ProcIDsList.FirstOrDefault();

            List<uint> disabledModulesList;
            // The boolean result is not checked, so disabledModulesList is passed on as the out
            // call left it.
            _topologyDesignerController.GetDisabledModuleContent(out disabledModulesList);

            IGraphInfo graphInfo;
            // GraphUtility turns the topology's modules into graph nodes and connections, using
            // the module definitions and the disabled module list.
            GraphUtility.GetGraphDefinitionFromTopologyDefinition(
                                                            topologyDefinition,
                                                            _moduleDefinitionsList,
                                                            disabledModulesList,
                                                            out graphInfo);

            // The new graph data replaces the old, and Refresh then redraws it.
            _graphControl.SetGraphData(graphInfo);

            _graphControl.Refresh();
        }

        /// <summary>
        /// To set the window handle
        /// </summary>
        /// <param name="ownerWindow"></param>
        public void SetWindowHandle(System.Windows.Window ownerWindow)
        {
            // Every message box shown later uses this window as its owner.
            _ownerWindow = ownerWindow;
        }
        #region Graph Control Event Handler

        /// <summary>
        /// The selected node is displayedin properties pane.
        /// </summary>
        /// <param name="selectedNode">
        /// Selected Node.
        /// </param>
        private void graphControl_OnNodeSelected(INode selectedNode)
        {
            // The handler is detached from the old pane before it is replaced, so instance id
            // edits in a pane no longer shown do not reach this view model.
            if (this.SelectedModuleInfoViewModel != null)
            {
                this.SelectedModuleInfoViewModel.OnInstanceIdModified -= this.SelectedModuleInfoViewModel_OnInstanceIdModified;
            }

            // Clearing the selection also clears the pane.
            if (selectedNode == null)
            {
                this.SelectedModuleInfoViewModel = null;
                return;
            }

            // A node without a ModuleNodeTag leaves the current pane as it is.
            var nodeTag = selectedNode.Tag as ModuleNodeTag;
            if (nodeTag == null)
            {
                return;
            }

            // The ProcId is cast to DSP_TYPE to look up the module definitions. Nodes without a
            // ProcId use ADSP.
            var procId = DSP_TYPE.ADSP;
            // For example, a ProcId of 2 looks up (DSP_TYPE)2. A null ProcId falls back to ADSP,
            // as the note above says.
            if (nodeTag.ModuleSeqInfo.ProcId != null)
            {
                procId = (DSP_TYPE)nodeTag.ModuleSeqInfo.ProcId.Value;
            }
            var moduleId = nodeTag.ModuleDescription.ModuleId;

            // If the DSP type has no entry, or no definition matches the module id, the previous
            // pane stays selected.
            if (_moduleDefinitionsList.ContainsKey(procId))
            {
                var modsList = _moduleDefinitionsList[procId];
                var currentModDefn = modsList.FirstOrDefault(item => item.ModuleId == moduleId);
                if (currentModDefn == null)
                {
                    return;
                }

                // Each selection builds a new pane from the module's definition plus the node's
                // own description and sequence info, so edits in the pane act on the tag objects
                // the node holds.
                this.SelectedModuleInfoViewModel = new ModuleInfoViewModel(
                                                                     currentModDefn,
                                                                     nodeTag.ModuleDescription,
                                                                     nodeTag.ModuleSeqInfo,
                                                                     _procIdsList)
                {
                    IsProcIdEditable = true,
                    IsInstanceIdEditable = true,
                    UpdateButtonVisibility = System.Windows.Visibility.Visible
                };

                // Only the current pane is subscribed. Every path that replaces it detaches first.
                this.SelectedModuleInfoViewModel.OnInstanceIdModified += SelectedModuleInfoViewModel_OnInstanceIdModified;
            }
        }

        /// <summary>
        /// User entered a new Instace Id in Validation pane.
        /// </summary>
        /// <param name="instanceIdModifiedEventArgs">
        /// Includes OldInstanceId, NewInstanceId and if NewInstanceId is Valid.
        /// </param>
        private void SelectedModuleInfoViewModel_OnInstanceIdModified(InstanceIdModifiedEventArgs instanceIdModifiedEventArgs)
        {
            // Accepts a new instance id only when no other node of the same module already uses it
            // and a node with the old id exists.
            var oldInstanceId = instanceIdModifiedEventArgs.OldInstanceId;
            var newInstanceId = instanceIdModifiedEventArgs.NewInstanceId;

            IList<INode> nodesList;
            IList<IConnection> connectionsList;
            _graphControl.GetGraphInfo(out nodesList, out connectionsList);

            // Every node's tag is projected, so a node without a ModuleNodeTag would give a null
            // entry here.
            var nodeTagsList = nodesList.Select(item => item.Tag as ModuleNodeTag).ToList();
            // This collects the nodes of the selected module that already hold the requested
            // instance id. For example, with instances 0x8000 and 0x8001 present, asking for
            // 0x8000 finds one node and the change is refused, while asking for 0x8002 finds none.
            var moduleTagsList = nodeTagsList.Where(item =>
                                                    item.ModuleDescription.ModuleId == this.SelectedModuleInfoViewModel.ModuleId &&
                                                    item.ModuleSeqInfo.InstanceId == newInstanceId).ToList();

            // This is the node being edited: same module, still holding the old instance id.
            var needsModifyingModuleTag = nodeTagsList.FirstOrDefault(item =>
                                                                item.ModuleSeqInfo.ModuleId == this.SelectedModuleInfoViewModel.ModuleId &&
                                                                item.ModuleSeqInfo.InstanceId == oldInstanceId);

            if (moduleTagsList.Count == 0 && needsModifyingModuleTag != null)
            {
                // The outcome is written back into the shared event args, so the pane that raised
                // the event can read whether its edit was accepted.
                instanceIdModifiedEventArgs.IsValidInstanceId = true;
                // The sequence info and the description are kept equal, since other code reads
                // instance ids from either one.
                needsModifyingModuleTag.ModuleSeqInfo.InstanceId = newInstanceId;
                needsModifyingModuleTag.ModuleDescription.InstanceId = newInstanceId;
            }
            else
            {
                instanceIdModifiedEventArgs.IsValidInstanceId = false;
                // The message reports the module id and the rejected instance id in the format
                // used by the ID converters.
                System.Windows.MessageBox.Show(
                                    _ownerWindow,
                                    "A Module with Module Id = " +
                                    this.SelectedModuleInfoViewModel.ModuleId.ConvertIDUInt32ToStr() +
                                    " and Instance Id = " +
                                    newInstanceId.ConvertIDUInt16ToStr() +
                                    " already exists in the topology",
                                    WINDOW_TITLE,
                                    System.Windows.MessageBoxButton.OK,
                                    System.Windows.MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// Shows a deletion context menu.
        /// </summary>
        /// <param name="deleteNodeEventArgs">
        /// Rigth Clicked Node
        /// </param>
        private void graphControl_OnGraphNodeRightClicked(RightClickNodeEventArgs deleteNodeEventArgs)
        {
            // Builds a new context menu on every right click. The two style keys must resolve from
            // the node's control, because WPF's FindResource throws when a key is missing.
            var mainControl = deleteNodeEventArgs.RightClickedNode.GetControl();
            var menuItemStyle = mainControl.FindResource("QMenuItem") as Style;
            var menuContextStyle = mainControl.FindResource("MenuContextMenu") as Style;
            var contextMenu = new ContextMenu();
            contextMenu.Style = menuContextStyle;
            var deleteMenu = new MenuItem();
            deleteMenu.Header = "Delete Node";
            deleteMenu.Click += DeleteNodeMenuItem_Click;
            deleteMenu.Style = menuItemStyle;
            contextMenu.Items.Add(deleteMenu);
            // The menu is attached to the node's control, placed on it and opened at once, so it
            // appears at the clicked node.
            mainControl.ContextMenu = contextMenu;
            mainControl.ContextMenu.PlacementTarget = mainControl;
            mainControl.ContextMenu.IsOpen = true;

            // The node is stored for DeleteNodeMenuItem_Click, which otherwise has no way to learn
            // which node was clicked.
            _rightClickedNode = deleteNodeEventArgs.RightClickedNode;

        }

        /// <summary>
        /// Click on Delete Menu in Context Menu.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DeleteNodeMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Deletes the node from the most recent right click.
            _graphControl.DeleteNode(_rightClickedNode);
        }


        /// <summary>
        /// Add Node Validation.
        /// </summary>
        /// <param name="addedNodeEventArgs">
        /// Newly Added Node.
        /// </param>
        private void graphControl_OnAddNodeRequested(AddedNodeEventArgs addedNodeEventArgs)
        {
            // Decides whether a dropped node may be added, and gives it its ids. The first copy of
            // a module gets a direction-based instance id; later copies get one more than the
            // highest existing id.
            IList<INode> nodesList;
            IList<IConnection> connectionsList;
            _graphControl.GetGraphInfo(out nodesList, out connectionsList);

            var nodeTagsList = nodesList.Select(item => item.Tag as ModuleNodeTag).ToList();
            var addedModuleTag = addedNodeEventArgs.AddedNode.Tag as ModuleNodeTag;

            // Only nodes with the same module id as the dropped node are counted, so copies of
            // different modules never affect each other's instance ids.
            var moduleTagsList = nodeTagsList.Where(item => item.ModuleDescription.ModuleId == addedModuleTag.ModuleDescription.ModuleId).ToList();

            if (moduleTagsList.Count == 0)
            {
                // According to the Toplogy Direction, SetInstanceId
                if (_isInstanceIdSupported)
                {
                    // The top bit of the instance id marks the direction: an RX topology starts at
                    // 0 and a TX topology starts at 0x8000. OnTopologyDirectionChanged flips the
                    // same bit.
                    ushort instanceId = 0;
                    if (_selectedTopologyDirection == TOPOLOGY_DIRECTION.TX)
                    {
                        instanceId = 0x8000; // 32768
                    }

                    addedModuleTag.ModuleDescription.InstanceId = instanceId;
                    addedModuleTag.ModuleSeqInfo.InstanceId = instanceId;
                }
                else
                {
                    // Without instance id support, both copies of the id are cleared, so no stale
                    // value reaches the topology.
                    addedModuleTag.ModuleDescription.InstanceId = null;
                    addedModuleTag.ModuleSeqInfo.InstanceId = null;
                }

                // Set a default Proc Id when none is set
                if (_isProcIdSupported)
                {
                    // A proc id already on the tag is kept. Only a missing one gets the default of
                    // 1.
                    if (addedModuleTag.ModuleSeqInfo.ProcId == null)
                    {
                        addedModuleTag.ModuleSeqInfo.ProcId = 1;
                    }
                }
                else
                {
                    addedModuleTag.ModuleSeqInfo.ProcId = null;
                }

                // The first copy of a module is always allowed.
                addedNodeEventArgs.AdditionPermitted = true;
            }
            else
            {
                // Set a default Proc Id when none is set
                if (_isProcIdSupported)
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

                if (_isInstanceIdSupported)
                {
                    // The next id is the highest existing id plus one. For example, existing
                    // copies 0x8000 and 0x8001 give the new node 0x8002. The Max runs over
                    // nullable values, and the sum is cast back to ushort?.
                    addedModuleTag.ModuleSeqInfo.InstanceId = (ushort?)(moduleTagsList.Max(item => item.ModuleDescription.InstanceId) + 1);
                    addedModuleTag.ModuleDescription.InstanceId = addedModuleTag.ModuleSeqInfo.InstanceId;
                    addedNodeEventArgs.AdditionPermitted = true;
                }
                else
                {
                    addedModuleTag.ModuleSeqInfo.InstanceId = null;
                    addedModuleTag.ModuleDescription.InstanceId = null;
                    // Without instance ids there is no way to tell a second copy of a module
                    // apart, so the addition is refused.
                    addedNodeEventArgs.AdditionPermitted = false;
                }
            }
        }


        /// <summary>
        /// If Delete Key is pressed the Selected Node would be Deleted.
        /// </summary>
        /// <param name="deleteEventArgs">
        /// Node that is being deleted.
        /// </param>
        private void _graphControl_OnDeletekeyPressed(DeleteKeyEventArgs deleteEventArgs)
        {
            // Delete key removes the node the graph reports as selected, with no confirmation.
            _graphControl.DeleteNode(deleteEventArgs.SelectedNode);
        }
        #endregion Graph Control Event Handler

        #region Command Executors

        /// <summary>
        /// Checks run in a fixed order: the name is not empty, its length, its characters, the id
        /// parses, existing topologies can be read, the id is unique, the graph sorts, and the
        /// graph is valid. Any failure shows a message box and returns before anything is written.
        /// </summary>
        private void AddCommandExecutor(object obj)
        {
            // Check for Topology Name being null or empty.
            if (string.IsNullOrEmpty(_topologyName))
            {
                System.Windows.MessageBox.Show(
                                    _ownerWindow,
                                    "The Name of Topology cannot be empty",
                                    WINDOW_TITLE,
                                    System.Windows.MessageBoxButton.OK,
                                    System.Windows.MessageBoxImage.Exclamation);
                return;
            }

            // Check for Topology Name Length and Characters
            if (_topologyName.Length > TOPOLOGY_NAME_MAX_LENGTH)
            {
                System.Windows.MessageBox.Show(
                                    _ownerWindow,
                                    "The Name of Topology cannot be greater than " + TOPOLOGY_NAME_MAX_LENGTH + " Characters",
                                    WINDOW_TITLE,
                                    System.Windows.MessageBoxButton.OK,
                                    System.Windows.MessageBoxImage.Exclamation);
                return;
            }

            // The pattern matches any character outside ASCII letters, digits and underscore. For
            // example, "My Topo" fails on the space and "Topo_1" passes.
            Regex rgx = new Regex("[^a-zA-Z0-9_]");
            if (rgx.IsMatch(_topologyName))
            {
                System.Windows.MessageBox.Show(
                                    _ownerWindow,
                                    "Some characters in the topology name are invlaid." +
                                    "\r\n" +
                                    "Topology name should only contain characters in [0-9], [A-Z], [a-z] and '_'.",
                                    WINDOW_TITLE,
                                    System.Windows.MessageBoxButton.OK,
                                    System.Windows.MessageBoxImage.Exclamation);
                return;
            }

            // Check for Topology Id
            uint topologyId = 0;
            bool topologyIdInvalid = false;
            // Any exception from the conversion, whatever its type, is treated as an invalid id.
            try
            {
                topologyId = this._topologyIdStr.ConvertStringToUI32();
            }
            catch
            {
                topologyIdInvalid = true;
            }

            if (topologyIdInvalid)
            {
                System.Windows.MessageBox.Show(
                                    _ownerWindow,
                                    "Please enter a valid Id for Toplogy",
                                    WINDOW_TITLE,
                                    System.Windows.MessageBoxButton.OK,
                                    System.Windows.MessageBoxImage.Exclamation);
                return;
            }

            IList<ITopologyDefinition> topologyDefinitionsList;
            if (!_topologyDesignerController.GetAllTopologyDefintions(out topologyDefinitionsList))
            {
                System.Windows.MessageBox.Show(
                                    _ownerWindow,
                                    "Unable to Query List of Topologies present in ACDB Files",
                                    WINDOW_TITLE,
                                    System.Windows.MessageBoxButton.OK,
                                    System.Windows.MessageBoxImage.Exclamation);
                return;
            }

            // Uniqueness is checked by id only. A name that already exists is not rejected here.
            var topologyWithExistingTopoId = topologyDefinitionsList.FirstOrDefault(item => item.TopologyID == topologyId);

            if (topologyWithExistingTopoId != null)
            {
                System.Windows.MessageBox.Show(
                                    _ownerWindow,
                                    "Please enter a Unique Topology Id. A Topology with name = " +
                                    topologyWithExistingTopoId.TopologyName +
                                    "for the given topology Id = " +
                                    topologyId.ConvertIDUInt32ToStr(),
                                    WINDOW_TITLE,
                                    System.Windows.MessageBoxButton.OK,
                                    System.Windows.MessageBoxImage.Exclamation);
                return;
            }

            IList<INode> internalNodesList;
            // The topological order becomes the module order of the new definition, so every
            // module comes after the modules feeding it.
            if (!_graphControl.GetNodesInTopologicalSort(out internalNodesList))
            {
                System.Windows.MessageBox.Show(
                                    _ownerWindow,
                                    "Unable to Get Sequence Information from the Graph Control",
                                    WINDOW_TITLE,
                                    System.Windows.MessageBoxButton.OK,
                                    System.Windows.MessageBoxImage.Exclamation);
                return;
            }

            IList<INode> nodesList;
            IList<IConnection> connectionsList;
            // Only the connections are used from this call. The nodes checked for validity are the
            // sorted ones.
            _graphControl.GetGraphInfo(out nodesList, out connectionsList);

            if (!GraphUtility.IsValidGraph(internalNodesList, connectionsList))
            {
                System.Windows.MessageBox.Show(
                                    _ownerWindow,
                                    "Not a valid Graph that can be added to ACDB Files",
                                    WINDOW_TITLE,
                                    System.Windows.MessageBoxButton.OK,
                                    System.Windows.MessageBoxImage.Exclamation);
                return;
            }

            // Name, id and direction come from the form, and the fourth argument is fixed to true.
            TopologyDefinition tempTopologyDefinition = new TopologyDefinition(
                                                                _topologyName,
                                                                topologyId,
                                                                this.SelectedTopologyDirection,
                                                                true);
            ModuleNodeTag tempModuleNodeTag;
            // Modules are appended in sorted order, and nodes without a ModuleNodeTag are skipped.
            foreach (var item in internalNodesList)
            {
                tempModuleNodeTag = item.Tag as ModuleNodeTag;
                if (tempModuleNodeTag != null)
                {
                    tempTopologyDefinition.AddModuleToEnd(
                                                    tempModuleNodeTag.ModuleDescription,
                                                    tempModuleNodeTag.ModuleSeqInfo);
                }
            }

            // The host is notified only if the definition was written. On failure a message box is
            // shown instead.
            if (!HostFunctionsUtility.AddTopologyDefinition(
                                            _topologyDesignerController,
                                            tempTopologyDefinition))
            {
                System.Windows.MessageBox.Show(
                                    _ownerWindow,
                                    "Unable to Add Topology Definition to QACT Definitions. Please contact QACT team for more analysis.",
                                    WINDOW_TITLE,
                                    System.Windows.MessageBoxButton.OK,
                                    System.Windows.MessageBoxImage.Hand);
                return;
            }

            if (OnTopologyAdded != null)
            {
                this.OnTopologyAdded(this, new TopologyAddedEventArgs(tempTopologyDefinition));
            }
        }

        /// <summary>
        /// Runs the same checks as AddCommandExecutor, except that the id uniqueness check is
        /// skipped when the id has not changed. It then replaces the edited definition by deleting
        /// it and adding the new one.
        /// </summary>
        private void SaveCommandExecutor(object obj)
        {
            // Check for Topology Name being null or empty.
            if (string.IsNullOrEmpty(_topologyName))
            {
                System.Windows.MessageBox.Show(
                                    _ownerWindow,
                                    "The Name of Topology cannot be empty",
                                    WINDOW_TITLE,
                                    System.Windows.MessageBoxButton.OK,
                                    System.Windows.MessageBoxImage.Exclamation);
                return;
            }

            // Check for Topology Name Length and Characters
            if (_topologyName.Length > TOPOLOGY_NAME_MAX_LENGTH)
            {
                System.Windows.MessageBox.Show(
                                    _ownerWindow,
                                    "The Name of Topology cannot be greater than " + TOPOLOGY_NAME_MAX_LENGTH + " Characters",
                                    WINDOW_TITLE,
                                    System.Windows.MessageBoxButton.OK,
                                    System.Windows.MessageBoxImage.Exclamation);
                return;
            }

            Regex rgx = new Regex("[^a-zA-Z0-9_]");
            if (rgx.IsMatch(_topologyName))
            {
                System.Windows.MessageBox.Show(
                                    _ownerWindow,
                                    "Some characters in the topology name are invlaid." +
                                    "\r\n" +
                                    "Topology name should only contain characters in [0-9], [A-Z], [a-z] and '_'.",
                                    WINDOW_TITLE,
                                    System.Windows.MessageBoxButton.OK,
                                    System.Windows.MessageBoxImage.Exclamation);
                return;
            }

            // Check for Topology Id
            uint topologyId = 0;
            bool topologyIdInvalid = false;
            try
            {
                topologyId = this._topologyIdStr.ConvertStringToUI32();
            }
            catch
            {
                topologyIdInvalid = true;
            }

            if (topologyIdInvalid)
            {
                System.Windows.MessageBox.Show(
                                    _ownerWindow,
                                    "Please enter a valid Id for Toplogy",
                                    WINDOW_TITLE,
                                    System.Windows.MessageBoxButton.OK,
                                    System.Windows.MessageBoxImage.Exclamation);
                return;
            }

            IList<ITopologyDefinition> topologyDefinitionsList;
            if (!_topologyDesignerController.GetAllTopologyDefintions(out topologyDefinitionsList))
            {
                System.Windows.MessageBox.Show(
                                    _ownerWindow,
                                    "Unable to Query List of Topologies present in ACDB Files",
                                    WINDOW_TITLE,
                                    System.Windows.MessageBoxButton.OK,
                                    System.Windows.MessageBoxImage.Exclamation);
                return;
            }

            // Keeping the same id is allowed because the definition that holds it is deleted
            // before the new one is added. Choosing a different id requires that no topology has
            // it.
            if (topologyId != _topologyBeingEdited.TopologyID)
            {
                var topologyWithExistingTopoId = topologyDefinitionsList.FirstOrDefault(item => item.TopologyID == topologyId);

                if (topologyWithExistingTopoId != null)
                {
                    System.Windows.MessageBox.Show(
                                        _ownerWindow,
                                        "Please enter a Unique Topology Id. A Topology with name = " +
                                        topologyWithExistingTopoId.TopologyName +
                                        "for the given topology Id = " +
                                        topologyId.ConvertIDUInt32ToStr(),
                                        WINDOW_TITLE,
                                        System.Windows.MessageBoxButton.OK,
                                        System.Windows.MessageBoxImage.Exclamation);
                    return;
                }
            }

            IList<INode> internalNodesList;
            if (!_graphControl.GetNodesInTopologicalSort(out internalNodesList))
            {
                System.Windows.MessageBox.Show(
                                    _ownerWindow,
                                    "Unable to Get Sequence Information from the Graph Control",
                                    WINDOW_TITLE,
                                    System.Windows.MessageBoxButton.OK,
                                    System.Windows.MessageBoxImage.Exclamation);
                return;
            }

            IList<INode> nodesList;
            IList<IConnection> connectionsList;
            _graphControl.GetGraphInfo(out nodesList, out connectionsList);

            if (!GraphUtility.IsValidGraph(internalNodesList, connectionsList))
            {
                System.Windows.MessageBox.Show(
                                    _ownerWindow,
                                    "Not a valid Graph that can be added to ACDB Files",
                                    WINDOW_TITLE,
                                    System.Windows.MessageBoxButton.OK,
                                    System.Windows.MessageBoxImage.Exclamation);
                return;
            }

            TopologyDefinition tempTopologyDefinition = new TopologyDefinition(
                                                                _topologyName,
                                                                topologyId,
                                                                this.SelectedTopologyDirection,
                                                                true);
            ModuleNodeTag tempModuleNodeTag;
            foreach (var item in internalNodesList)
            {
                tempModuleNodeTag = item.Tag as ModuleNodeTag;
                if (tempModuleNodeTag != null)
                {
                    tempTopologyDefinition.AddModuleToEnd(
                                                    tempModuleNodeTag.ModuleDescription,
                                                    tempModuleNodeTag.ModuleSeqInfo);
                }
            }

            // The old definition has to be removed first so that the new one, possibly with the
            // same id, can be added. If the delete fails, nothing has changed.
            if (!HostFunctionsUtility.DeleteTopologyDefinition(_topologyDesignerController, _topologyBeingEdited))
            {
                System.Windows.MessageBox.Show(
                                    _ownerWindow,
                                    "Unable to Delete older Topology Definition from QACT Definitions. Please contact QACT team for more analysis.",
                                    WINDOW_TITLE,
                                    System.Windows.MessageBoxButton.OK,
                                    System.Windows.MessageBoxImage.Hand);

                return;
            }

            if (!HostFunctionsUtility.AddTopologyDefinition(
                                            _topologyDesignerController,
                                            tempTopologyDefinition))
            {
                // The older definition is written back so the topology is kept.
                HostFunctionsUtility.AddTopologyDefinition(_topologyDesignerController, _topologyBeingEdited);
                // The error is shown after the old definition has been written back.
                System.Windows.MessageBox.Show(
                                    _ownerWindow,
                                    "Unable to Add Topology Definition to QACT Definitions. Please contact QACT team for more analysis.",
                                    WINDOW_TITLE,
                                    System.Windows.MessageBoxButton.OK,
                                    System.Windows.MessageBoxImage.Hand);
                return;
            }

            // Both definitions are passed so the host can swap the old one for the new one.
            if (OnUnusedTopologyModified != null)
            {
                this.OnUnusedTopologyModified(this, new UnusedTopologyModifiedEventArgs(_topologyBeingEdited, tempTopologyDefinition));
            }
        }

        /// <summary>
        /// Only notifies the host. Graph and fields are left as they are.
        /// </summary>
        private void CancelCommandExecutor(object obj)
        {
            if (OnTopologyAdditionCancelled != null)
            {
                this.OnTopologyAdditionCancelled(this, new EventArgs());
            }
        }

        /// <summary>
        /// Only rearranges node positions; nodes, connections and ids stay unchanged.
        /// </summary>
        private void RefreshCommandExecutor(object obj)
        {
            _graphControl.AutoArrange();
        }
        #endregion Command Executors

        #region Property Change Events

        /// <summary>
        /// When user changes Selected Topology Direction.
        /// </summary>
        private void OnTopologyDirectionChanged()
        {
            // The pane's instance id handler is detached while ids are shifted and attached again
            // after the pane has been refreshed.
            if (this.SelectedModuleInfoViewModel != null)
            {
                this.SelectedModuleInfoViewModel.OnInstanceIdModified -= SelectedModuleInfoViewModel_OnInstanceIdModified;
            }

            if (!_isInstanceIdSupported)
            {
                return;
            }

            IList<INode> nodesList;
            IList<IConnection> connectionsList;
            _graphControl.GetGraphInfo(out nodesList, out connectionsList);

            // Every node's tag is read, including nodes that already have ids from the old
            // direction.
            var nodeTagsList = nodesList.Select(item => item.Tag as ModuleNodeTag).ToList();

            ushort instanceIdToSet;
            // Adding or subtracting 0x8000 in ushort arithmetic flips the top bit. For example,
            // switching to RX turns 0x8003 into 0x0003, and switching to TX turns 0x0003 back into
            // 0x8003, because unchecked casts wrap modulo 65536.
            foreach (var item in nodeTagsList)
            {
                // Complement the Instance Id
                if (_selectedTopologyDirection == TOPOLOGY_DIRECTION.RX)
                {
                    instanceIdToSet = (ushort)(item.ModuleDescription.InstanceId.Value - 0x8000);
                    item.ModuleDescription.InstanceId = instanceIdToSet;
                    item.ModuleSeqInfo.InstanceId = instanceIdToSet;
                }
                else if (_selectedTopologyDirection == TOPOLOGY_DIRECTION.TX)
                {
                    instanceIdToSet = (ushort)(item.ModuleDescription.InstanceId.Value + 0x8000);
                    item.ModuleDescription.InstanceId = instanceIdToSet;
                    item.ModuleSeqInfo.InstanceId = instanceIdToSet;
                }
            }

            if (this.SelectedModuleInfoViewModel != null)
            {
                // The shift changed the tag the pane displays, so the pane reloads its instance id
                // before it is subscribed again.
                this.SelectedModuleInfoViewModel.RefreshInstanceId();
                this.SelectedModuleInfoViewModel.OnInstanceIdModified += SelectedModuleInfoViewModel_OnInstanceIdModified;
            }
        }

        /// <summary>
        /// When user changes ProcId Combo box Module can only of that Proc Id can be dragged to
        /// Graph.
        /// </summary>
        private void OnProcIDChanged()
        {
            // Reads SelectedProcID.Id. With no selection, the palette is left as it is.
            if(_topologyDesignerController == null || this.SelectedProcID == null)
            {
                return;
            }

            // The id is turned into a string and parsed with Enum.Parse, which accepts a numeric
            // string. For example, Id 2 becomes "2" and then (DSP_TYPE)2.
            var procId = this.SelectedProcID.Id;
            DSP_TYPE currentDSPType;
            currentDSPType = (DSP_TYPE)Enum.Parse(typeof(DSP_TYPE), procId.ToString());
            // The palette is cleared before the controller is queried, so if the query fails the
            // palette stays empty.
            _draggableModuleViewModelsList.Clear();


            IList<IModuleDefinition> moduleDefnsList;
            // Each module definition for the chosen DSP type becomes one draggable item, in the
            // order the controller returns them.
            if(_topologyDesignerController.GetAllModuleDefinitionsForDSPType(currentDSPType, out moduleDefnsList))
            {
                foreach (var item in moduleDefnsList)
                {
                    _draggableModuleViewModelsList.Add(new DraggableModuleViewModel(item));
                }
            }
        }

        private void OnSelectedModuleInfoViewModelChanged()
        {
            // Only the first non-null selection after a reset or refresh raises the event. Setting
            // the selection to null leaves the flag armed.
            if (_isFirstTimeFlag)
            {
                if (this.SelectedModuleInfoViewModel != null)
                {
                    if (OnShowModuleInfoRequested != null)
                    {
                        this.OnShowModuleInfoRequested(this, new EventArgs());
                    }

                    _isFirstTimeFlag = false;
                }
            }
        }
        #endregion Property Change Events
    }
}
