/*
 * A WPF view model behind a topology editor that turns a stored topology into an editable graph of
 * modules and writes the edited graph back. The constructor asks the controller once for
 * instance-id and proc-id support, proc ids, MDSP module definitions and area names, and builds
 * the graph control. ResetViewModel must run before any graph event or Save, because it sets the
 * topology being edited, the area and the graph data. Graph events for select, right-click, add
 * and delete-key adjust node tags and the module info panel. Save checks the name and the graph,
 * rebuilds a TopologyDefinition in topological order, writes it through HostFunctionsUtility and
 * only then raises OnTopologyModified.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Input;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Windows.Media;

using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.AreaDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;

using obviro.mm.avt.DragNDropGraphControl.Interfaces;
using obviro.mm.avt.DragNDropGraphControl.Controls;

using obviro.mm.avt.Diagnostics.Logging.LogViewControl;

namespace obviro.mm.avt.ObteRa.DnDDesigners.Version1
{
    /// <summary>
    /// Implements IDisposable because it subscribes to graph control events. Dispose unhooks those
    /// handlers and disposes the control.
    /// </summary>
    internal class TopologyEditorControlViewModel : INotifyPropertyChanged, IDisposable
    {
        #region private member variables

        #region constants
        private const string WINDOW_TITLE = "Topology Editor";
        /// <summary>
        /// Checked in SaveCommandExecutor, whose warning text spells out the same limit of 50, so
        /// the two must change together.
        /// </summary>
        private const int TOPOLOGY_NAME_MAX_LENGTH = 50;
        #endregion

        /// <summary>
        /// Owner for every message box shown here; it stays null until SetWindowHandle is called.
        /// </summary>
        private Window _ownerWindow;

        private ITopologyDesignerController _topologyDesignerController;

        /// <summary>
        /// Set by ResetViewModel. Its name, direction and modules seed the editor, and its
        /// TopologyID is reused when saving and when changing instance ids.
        /// </summary>
        private ITopologyDefinition _topologyBeingEdited;

        /// <summary>
        /// Loaded once at construction for the MDSP DSP type only. It stays null if the controller
        /// call fails, and then the module palette is empty.
        /// </summary>
        private IList<IModuleDefinition> _moduleDefinitionsList;

        private AREA _currentAreaType;

        /// <summary>
        /// Built with ToDictionary, so two area definitions with the same AREA make construction
        /// throw. An area missing from the map is shown as "Unknown AREA".
        /// </summary>
        private Dictionary<AREA, string> _areaTypeToAreaNameMap;

        /// <summary>
        /// Handed to every ModuleInfoViewModel. It is null when the controller reports no proc ids.
        /// </summary>
        private IList<NameIdPair> _procIdsList;

        private IGraphControl _graphControl;

        /// <summary>
        /// Stored by the right-click handler so the context menu's Delete item knows which node to
        /// remove.
        /// </summary>
        private INode _rightClickedNode;
        /// <summary>
        /// Captured once from the controller at construction. These flags decide whether the
        /// add-node handler fills or nulls the InstanceId and ProcId of new nodes.
        /// </summary>
        private bool _isInstanceIdSupported;
        private bool _isProcIdSupported;
        
        /// <summary>
        /// Set by every ResetViewModel and cleared by the first non-null module selection, so
        /// OnShowModuleInfoRequested fires once per loaded topology.
        /// </summary>
        private bool _isFirstTimeFlag;

        #region View model backing variables
        private ObservableCollection<DraggableModuleViewModel> _draggableModuleViewModelsList;

        private DraggableModuleViewModel _selectedDraggableModuleViewModel;

        private string _areaName;

        private string _topologyName;

        private string _topologyIdStr;

        /// <summary>
        /// A fixed list holding TX then RX, built at construction for the view to bind to.
        /// </summary>
        private List<TOPOLOGY_DIRECTION> _topologyDirections;

        private TOPOLOGY_DIRECTION _selectedTopologyDirection;

        /// <summary>
        /// WPF control taken from the graph control, exposed for the view to host.
        /// </summary>
        private Control _graphContentControl;

        private ModuleInfoViewModel _selectedModuleInfoViewModel;

        private ICommand _saveCommand;
        private ICommand _discardCommand;
        private ICommand _refreshCommand;
        #endregion

        #region Events
        /// <summary>
        /// Raised by Save only after the topology has been written successfully. It carries the
        /// area and the rebuilt definition.
        /// </summary>
        public event EventHandler<TopologyModifiedEventArgs> OnTopologyModified;
        /// <summary>
        /// Raised by the Discard command. Nothing is reverted here; the host decides what to do.
        /// </summary>
        public event EventHandler OnTopologyModificationCancelled;
        /// <summary>
        /// Raised once after each ResetViewModel, on the first non-null module selection.
        /// </summary>
        public event EventHandler OnShowModuleInfoRequested;
        #endregion

        #region INotifyPropertyChanged memeber
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #endregion

        #region Public Projection properties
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

                // Property names are passed as literal strings, so renaming a property means
                // updating its string as well, or bindings stop refreshing.
                RaisePropertyChanged("SelectedDraggableModuleViewModel");
            }
        }

        public string AreaName
        {
            get { return _areaName; }
            // Only ResetViewModel assigns this, from the area map.
            private set
            {
                _areaName = value;
                RaisePropertyChanged("AreaName");
            }
        }

        public string TopologyName
        {
            get { return _topologyName; }
            // Edited freely by the view. Length and allowed characters are checked only when Save
            // runs.
            set
            {
                _topologyName = value;
                RaisePropertyChanged("TopologyName");
            }
        }

        public string TopologyIdStr
        {
            get { return _topologyIdStr; }
            private set
            {
                _topologyIdStr = value;
                RaisePropertyChanged("TopologyIdStr");
            }
        }

        public List<TOPOLOGY_DIRECTION> TopologyDirections
        {
            get { return _topologyDirections; }
        }

        public TOPOLOGY_DIRECTION SelectedTopologyDirection
        {
            get { return _selectedTopologyDirection; }
            // The setter is private, so the direction shown is always the one loaded by
            // ResetViewModel, and Save writes that value back.
            private set
            {
                _selectedTopologyDirection = value;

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
                // The first-selection check runs before the view is notified of the new value.
                _selectedModuleInfoViewModel = value;
                OnSelectedModuleInfoViewModelChanged();
                RaisePropertyChanged("SelectedModuleInfoViewModel");
            }
        }

        public ICommand SaveCommand
        {
            get { return _saveCommand; }
        }

        public ICommand DiscardCommand
        {
            get { return _discardCommand; }
        }

        public ICommand RefreshCommand
        {
            get { return _refreshCommand; }
        }

        #endregion

        #region Protected projection methods
        protected virtual void RaisePropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// If the controller is null, InitializeViewModel returns at once. Commands, the graph
        /// control and the palette collection then stay null.
        /// </summary>
        public TopologyEditorControlViewModel(ITopologyDesignerController topologyDesignerController)
        {
            _topologyDesignerController = topologyDesignerController;
            
            InitializeViewModel();
        }

        private void InitializeViewModel()
        {
            if (_topologyDesignerController == null)
            {
                return;
            }

            _isInstanceIdSupported = _topologyDesignerController.IsInstanceIdSupported();
            _isProcIdSupported = _topologyDesignerController.IsProcIdSupported();

            Dictionary<uint, string> procIdsMap;
            // Each proc id and its name become a NameIdPair, in the order the dictionary
            // enumerates its keys.
            if (_topologyDesignerController.GetProcIdsList(out procIdsMap) &&
                procIdsMap != null)
            {
                _procIdsList = new List<NameIdPair> ();
                
                foreach(uint procId in procIdsMap.Keys)
                {
                    _procIdsList.Add(new NameIdPair(procIdsMap[procId], procId));
                }
            }

            IList<IModuleDefinition> moduleDefinitionsList;
            if (_topologyDesignerController.GetAllModuleDefinitionsForDSPType(DSP_TYPE.MDSP, 
                                                                    out moduleDefinitionsList))
            {
                _moduleDefinitionsList = moduleDefinitionsList;
            }

            IList<IAreaDefinition> areaDefinitionsList;
            if (_topologyDesignerController.GetAllAreaDefintions(out areaDefinitionsList))
            {
                _areaTypeToAreaNameMap = areaDefinitionsList.ToDictionary(item => item.AreaType, item => item.AreaName);
            }

            // The only two directions offered. The add-node handler uses the selected one to
            // choose the first instance id.
            _topologyDirections = new List<TOPOLOGY_DIRECTION> ()
                                        {
                                            TOPOLOGY_DIRECTION.TX,
                                            TOPOLOGY_DIRECTION.RX
                                        };

            // Each command ignores CanExecute state and simply calls its executor.
            _saveCommand = new RelayCommand(SaveCommandExecutor);

            _discardCommand = new RelayCommand(CancelCommandExecutor);

            _refreshCommand = new RelayCommand(RefreshCommandExecutor);

            // Selection, layout editing and graph editing are all enabled, so the user can drag
            // modules in, select, connect and delete nodes.
            _graphControl = new GraphControl()
            {
                IsSelectionEnabled = true,
                IsLayoutEditable = true,
                IsGraphEditable = true,
                Background = Brushes.LightGray,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center
            };
            // Each subscription here is undone in Dispose.
            _graphControl.OnNodeSelected += graphControl_OnNodeSelected;
            _graphControl.OnNodeRightClicked += graphControl_OnGraphNodeRightClicked;
            _graphControl.OnAddNodeRequested += graphControl_OnAddNodeRequested;
            _graphControl.OnDeletekeyPressed += graphControl_OnDeletekeyPressed;

            _graphContentControl = _graphControl.GetGraphControl();

            _draggableModuleViewModelsList = new ObservableCollection<DraggableModuleViewModel>();
        }

        /// <summary>
        /// Detaches the instance-id handler from the current module info view model, then the graph
        /// events, then disposes the graph control.
        /// </summary>
        public void Dispose()
        {
            if (SelectedModuleInfoViewModel != null)
            {
                SelectedModuleInfoViewModel.OnInstanceIdModified -= SelectedModuleInfoViewModel_OnInstanceIdModified;
            }

            _graphControl.OnNodeSelected -= graphControl_OnNodeSelected;
            _graphControl.OnNodeRightClicked -= graphControl_OnGraphNodeRightClicked;
            _graphControl.OnAddNodeRequested -= graphControl_OnAddNodeRequested;
            _graphControl.OnDeletekeyPressed -= graphControl_OnDeletekeyPressed;

            _graphControl.Dispose();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Loads one topology into the editor and replaces the whole graph. It can be called again
        /// to edit another topology with the same view model.
        /// </summary>
        public void ResetViewModel(ITopologyDefinition topologyDefinition,
                                    AREA areaType)
        {
            // Re-arms the one-time OnShowModuleInfoRequested notification for this topology.
            _isFirstTimeFlag = true;

            _topologyBeingEdited = topologyDefinition;

            _currentAreaType = areaType;

            if (!_areaTypeToAreaNameMap.ContainsKey(_currentAreaType))
            {
                AreaName = "Unknown AREA";
            }
            else
            {
                AreaName = _areaTypeToAreaNameMap[_currentAreaType];
            }

            TopologyName = _topologyBeingEdited.TopologyName;

            TopologyIdStr = _topologyBeingEdited.TopologyID.ConvertIDUInt32ToStr();

            SelectedTopologyDirection = _topologyBeingEdited.TopologyDirection;

            // The palette is rebuilt from the cached definitions on every reset, so it reflects no
            // state left over from a previous topology.
            _draggableModuleViewModelsList.Clear();

            if(_moduleDefinitionsList != null)
            {
                foreach(IModuleDefinition moduleDefinition in _moduleDefinitionsList)
                {
                    _draggableModuleViewModelsList.Add(new DraggableModuleViewModel(moduleDefinition));
                }
            }

            // The disabled module ids are passed on to GraphUtility, which builds the graph data
            // from the topology and the module definitions.
            List<uint> disabledModuleIds;
            _topologyDesignerController.GetDisabledModuleContent(out disabledModuleIds);
            
            IGraphInfo graphDefinition;
            GraphUtility.GetGraphDefinitionFromTopologyDefinition(_topologyBeingEdited,
                                                                    _moduleDefinitionsList,
                                                                    disabledModuleIds,
                                                                    out graphDefinition);
            // SetGraphData replaces the graph, and Refresh redraws it.
            _graphControl.SetGraphData(graphDefinition);
            _graphControl.Refresh();
        }

        public void SetWindowHandle(Window ownerWindow)
        {
            _ownerWindow = ownerWindow;
        }
        #endregion

        #region Private Methods

        #region Graph Control methods
        /// <summary>
        /// Always detaches the old module info view model first, so a replaced panel no longer
        /// changes instance ids. A null node clears the panel. A node without a ModuleNodeTag, or
        /// whose module id has no definition, returns without changing the selection.
        /// </summary>
        private void graphControl_OnNodeSelected(INode selectedNode)
        {
            if(this.SelectedModuleInfoViewModel != null)
            {
                SelectedModuleInfoViewModel.OnInstanceIdModified -= SelectedModuleInfoViewModel_OnInstanceIdModified;
            }

            if (selectedNode == null)
            {
                SelectedModuleInfoViewModel = null;
                return;
            }

            ModuleNodeTag moduleNodeTag = selectedNode.Tag as ModuleNodeTag;
            if(moduleNodeTag == null)
            {
                return;
            }

            uint moduleId = moduleNodeTag.ModuleDescription.ModuleId;

            IModuleDefinition moduleDefinition = _moduleDefinitionsList.FirstOrDefault(item => item.ModuleId == moduleId);

            if(moduleDefinition == null)
            {
                return;
            }

            // Proc id, instance id and module type are all editable, and the Update button is
            // shown.
            SelectedModuleInfoViewModel = new ModuleInfoViewModel(moduleDefinition,
                                                                  moduleNodeTag.ModuleDescription,
                                                                  moduleNodeTag.ModuleSeqInfo,
                                                                  _procIdsList)
            {
                IsProcIdEditable = true,
                IsInstanceIdEditable = true,
                IsModuleTypeEditable = true,
                UpdateButtonVisibility = Visibility.Visible
            };

            // Module types come from the current area. The selected type is the one whose
            // VocoderModuleType matches the node, or null if none matches.
            SelectedModuleInfoViewModel.ModuleTypesList = _currentAreaType.GetNameModuleTypePairsList();
            SelectedModuleInfoViewModel.SelectedModuleType = SelectedModuleInfoViewModel.ModuleTypesList.FirstOrDefault(item => item.VocoderModuleType == moduleNodeTag.ModuleDescription.VocoderModuleType);

            SelectedModuleInfoViewModel.OnInstanceIdModified += SelectedModuleInfoViewModel_OnInstanceIdModified;
        }

        /// <summary>
        /// Accepts the new instance id only if no node already has this module id with that id and
        /// a node still has the old id. The controller then updates the stored topology, and on
        /// success both tag copies are changed. The outcome goes back through IsValidInstanceId.
        /// Example: with instances 0 and 1, changing 0 to 1 is refused as a duplicate, and 0 to 2
        /// goes to the controller.
        /// </summary>
        private void SelectedModuleInfoViewModel_OnInstanceIdModified(InstanceIdModifiedEventArgs instanceIdModifiedEventArgs)
        {
            ushort oldInstanceId = instanceIdModifiedEventArgs.OldInstanceId;
            ushort newInstanceId = instanceIdModifiedEventArgs.NewInstanceId;

            IList<INode> graphNodesList; IList < IConnection > connectionsList;
            _graphControl.GetGraphInfo(out graphNodesList, out connectionsList);

            IList<ModuleNodeTag> moduleNodesTagsList = graphNodesList.Select(item => item.Tag as ModuleNodeTag).ToList();

            IList<ModuleNodeTag> matchingModuleIdNodesTagsList = moduleNodesTagsList.Where(item => (item.ModuleDescription.ModuleId == SelectedModuleInfoViewModel.ModuleId) && (item.ModuleSeqInfo.InstanceId == newInstanceId)).ToList();

            ModuleNodeTag matchingNode = moduleNodesTagsList.FirstOrDefault(item => (item.ModuleSeqInfo.ModuleId == SelectedModuleInfoViewModel.ModuleId) && (item.ModuleSeqInfo.InstanceId == oldInstanceId));

            if (matchingModuleIdNodesTagsList.Count == 0 && matchingNode != null)
            {
                if(_topologyDesignerController.ModifyInstanceIdForModuleInTopology(_topologyBeingEdited.TopologyID, 
                                                                        SelectedModuleInfoViewModel.ModuleId,
                                                                        oldInstanceId, newInstanceId))
                {
                    // Both ModuleSeqInfo and ModuleDescription hold the instance id, so both are
                    // updated to stay consistent.
                    instanceIdModifiedEventArgs.IsValidInstanceId = true;
                    matchingNode.ModuleSeqInfo.InstanceId = newInstanceId;
                    matchingNode.ModuleDescription.InstanceId = newInstanceId;
                }
                else
                {
                    instanceIdModifiedEventArgs.IsValidInstanceId = false;
                    MessageBox.Show(_ownerWindow, "Unable to Update the Instace Id in ACDB Data",
                                    WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            else
            {
                instanceIdModifiedEventArgs.IsValidInstanceId = false;
                MessageBox.Show(_ownerWindow, "A Module with Module Id = " + SelectedModuleInfoViewModel.ModuleId.ConvertIDUInt32ToStr() +
                                        " and Instance Id = " + newInstanceId.ConvertIDUInt16ToStr() + " already exists in the topology",
                                        WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Builds a fresh one-item context menu on every right click and opens it on the node's
        /// control. FindResource throws if either style key cannot be found from that control.
        /// </summary>
        private void graphControl_OnGraphNodeRightClicked(RightClickNodeEventArgs deleteNodeEventArgs)
        {
            Control gridControl = deleteNodeEventArgs.RightClickedNode.GetControl();

            Style menuItemStyle = (Style)gridControl.FindResource("QMenuItem");

            Style contextMenuStyle = (Style)gridControl.FindResource("MenuContextMenu");

            ContextMenu contextMenu = new ContextMenu();
            contextMenu.Style = contextMenuStyle;

            MenuItem deleteMenuItem = new MenuItem()
            {
                Header = "Delete Node",
            };
            deleteMenuItem.Click += DeleteNodeMenuItem_Click;
            deleteMenuItem.Style = menuItemStyle;

            contextMenu.Items.Add(deleteMenuItem);

            gridControl.ContextMenu = contextMenu;
            gridControl.ContextMenu.PlacementTarget = gridControl;
            gridControl.ContextMenu.IsOpen = true;

            // Saved so DeleteNodeMenuItem_Click removes this node when the menu item is clicked.
            _rightClickedNode = deleteNodeEventArgs.RightClickedNode;
        }

        void DeleteNodeMenuItem_Click(object sender, RoutedEventArgs e)
        {
            _graphControl.DeleteNode(_rightClickedNode);
        }

        /// <summary>
        /// Fills in the ids of a dropped node and decides whether it may be added. The first copy
        /// of a module gets instance 0, or 32768 in RX, when instance ids are supported, and null
        /// otherwise. Later copies get one more than the highest existing instance id. When
        /// instance ids are unsupported, a second copy of a module is refused.
        /// </summary>
        private void graphControl_OnAddNodeRequested(AddedNodeEventArgs addedNodeEventArgs)
        {
            IList<INode> nodesList;
            IList<IConnection> connectionsList;
            _graphControl.GetGraphInfo(out nodesList, out connectionsList);

            IList<ModuleNodeTag> moduleNodesTagsList = nodesList.Select(item => item.Tag as ModuleNodeTag).ToList();

            ModuleNodeTag addedModuleTag = addedNodeEventArgs.AddedNode.Tag as ModuleNodeTag;
            IList<ModuleNodeTag> matchingModuleNodesTagsList = moduleNodesTagsList.Where(item => (item.ModuleDescription.ModuleId == addedModuleTag.ModuleDescription.ModuleId)).ToList();

            if(matchingModuleNodesTagsList.Count == 0)
            {
                if(_isInstanceIdSupported)
                {
                    ushort instanceId = 0;
                    if(_selectedTopologyDirection == TOPOLOGY_DIRECTION.RX)
                    {
                        instanceId = 32768;
                    }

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
                    // ProcId is always set to 1 when proc ids are supported, for first and later
                    // copies alike.
                    addedModuleTag.ModuleSeqInfo.ProcId = 1;
                }
                else
                {
                    addedModuleTag.ModuleSeqInfo.ProcId = null;
                }

                addedNodeEventArgs.AdditionPermitted = true;
                return;
            }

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
                // Max over nullable ids skips nulls. Example: existing instances 0 and 3 give the
                // new node 4. If every existing id is null, the result is null.
                addedModuleTag.ModuleSeqInfo.InstanceId = (ushort?)(matchingModuleNodesTagsList.Max(item => item.ModuleDescription.InstanceId) + 1);

                addedModuleTag.ModuleDescription.InstanceId = addedModuleTag.ModuleSeqInfo.InstanceId;
                addedNodeEventArgs.AdditionPermitted = true;
                return;
            }
            else
            {
                addedModuleTag.ModuleSeqInfo.InstanceId = null;
                addedModuleTag.ModuleDescription.InstanceId = null;
                addedNodeEventArgs.AdditionPermitted = false;
            }
        }

        /// <summary>
        /// The Delete key removes whichever node the graph control reports as selected.
        /// </summary>
        private void graphControl_OnDeletekeyPressed(DeleteKeyEventArgs deleteEventArgs)
        {
            _graphControl.DeleteNode(deleteEventArgs.SelectedNode);
        }
        #endregion

        #region Button Commands
        /// <summary>
        /// Checks run in order: name not empty, at most 50 characters, only letters, digits and
        /// underscore, then graph sort and graph validity. The first failure shows a warning and
        /// returns without saving or raising events.
        /// </summary>
        private void SaveCommandExecutor(object obj)
        {
            if (String.IsNullOrEmpty(_topologyName))
            {
                MessageBox.Show(_ownerWindow, "The Name of Topology cannot be empty", WINDOW_TITLE, 
                                                    MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if(_topologyName.Length > TOPOLOGY_NAME_MAX_LENGTH)
            {
                MessageBox.Show(_ownerWindow, "The Name of Topology cannot be greater than 50 Characters", 
                                                WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Matches any character outside the allowed set. Example: "Tx_Path1" passes, while
            // "Tx-Path" fails on the hyphen.
            Regex iRegex = new Regex(@"[^0-9A-Za-z_]");
            if(iRegex.IsMatch(_topologyName))
            {
                MessageBox.Show(_ownerWindow, "Some characters in the topology name are invlaid.\r\nTopology name should only contain characters in [0-9], [A-Z], [a-z] and '_'.",
                WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            IList<INode> graphNodesList;
            // The topological order becomes the module order of the saved topology. If the graph
            // cannot be sorted, nothing is saved.
            if (!_graphControl.GetNodesInTopologicalSort(out graphNodesList))
            {
                MessageBox.Show(_ownerWindow, "Unable to Get Sequence Information from the Graph Control",
                WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Check for Graph Validity
            IList<INode> nodesList;
            IList<IConnection> connectionsList;
            _graphControl.GetGraphInfo(out nodesList, out connectionsList);
            // Validity is judged on the sorted nodes together with the connections from
            // GetGraphInfo.
            if (!GraphUtility.IsValidGraph(graphNodesList, connectionsList))
            {
                MessageBox.Show(_ownerWindow, "Not a valid Graph that can be added to ACDB Files",
                WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // The name comes from the edited TopologyName, while the ID and direction are the
            // loaded ones.
            TopologyDefinition topologyDefinition = new TopologyDefinition(_topologyName, _topologyBeingEdited.TopologyID,
                                                                    _selectedTopologyDirection, true);

            ModuleNodeTag moduleNodeTag = null;
            // Nodes whose tag is not a ModuleNodeTag are skipped. Modules are appended in sorted
            // order.
            foreach (INode curNode in graphNodesList)
            {
                moduleNodeTag = curNode.Tag as ModuleNodeTag;
                if (moduleNodeTag != null)
                {
                    topologyDefinition.AddModuleToEnd(moduleNodeTag.ModuleDescription, moduleNodeTag.ModuleSeqInfo);
                }
            }

            // With AREA.UNKNOWN the topology definition itself is updated; with any other area the
            // topology is updated inside that area.
            if (_currentAreaType == AREA.UNKNOWN)
            {
                if (!HostFunctionsUtility.UpdateTopologyDefinition(_topologyDesignerController,
                                                                        topologyDefinition))
                {
                    MessageBox.Show(_ownerWindow,
                        "Unable to Update Topology Definition to QACT Definitions. Please contact QACT team for more analysis.",
                        WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }
            else if (!HostFunctionsUtility.UpdateTopologyInArea(_topologyDesignerController,
                                                                    _currentAreaType,
                                                                    topologyDefinition))
            {
                MessageBox.Show(_ownerWindow,
                    "Unable to Update Topology Definition to QACT Definitions. Please contact QACT team for more analysis.",
                    WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Reached only after the write succeeded, so listeners never see an unsaved topology.
            if (OnTopologyModified != null)
            {
                OnTopologyModified(this, new TopologyModifiedEventArgs(_currentAreaType, topologyDefinition));
            }
        }

        /// <summary>
        /// Only raises the cancel event. Edits already pushed through instance-id changes are not
        /// undone here.
        /// </summary>
        private void CancelCommandExecutor(object obj)
        {
            if(OnTopologyModificationCancelled != null)
            {
                OnTopologyModificationCancelled(this, new EventArgs());
            }
        }

        /// <summary>
        /// Refresh only re-arranges node layout; the graph's contents are unchanged.
        /// </summary>
        private void RefreshCommandExecutor(object obj)
        {
            _graphControl.AutoArrange();
        }
        #endregion

        /// <summary>
        /// Fires OnShowModuleInfoRequested for the first non-null selection after a reset, then
        /// clears the flag. Clearing the selection leaves the flag as it is.
        /// </summary>
        private void OnSelectedModuleInfoViewModelChanged()
        {
            if (_isFirstTimeFlag)
            {
                if (SelectedModuleInfoViewModel != null)
                {
                    if (OnShowModuleInfoRequested != null)
                    {
                        OnShowModuleInfoRequested(this, new EventArgs());
                    }
                    _isFirstTimeFlag = false;
                }
            }
        }

        #endregion

    }
}
