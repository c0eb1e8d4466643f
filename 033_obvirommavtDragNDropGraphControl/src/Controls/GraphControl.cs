using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using obviro.mm.avt.DragNDropGraphControl.Enums;
using obviro.mm.avt.DragNDropGraphControl.Interfaces;
using obviro.mm.avt.DragNDropGraphControl.Utility;
using FlowDirection = obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection;

namespace obviro.mm.avt.DragNDropGraphControl.Controls
{
    /// <summary>
    /// Implements IGraphControl
    /// </summary>
    public class GraphControl : UserControl, IGraphControl, IDisposable
    {
        #region Members
        public const string DRAG_OBJECT_KEY = "DRAG_NODE";
        private const string NODES_LIST_BOX_NAME = "PART_NodesListBox";
        private const string CONNECTIONS_LIST_BOX_NAME = "PART_ConnectionsListBox";

        private bool _needToProcessAlignments;
        private bool _isGraphInitialized;        
        private bool _isSelectionEnabled;
        private bool _isLayoutEditable;
        private bool _isGraphEditable;
        private NodesListBox _nodesListBox;
        private ConnectionsListBox _connectionsListBox;
        private LayoutMode _layoutMode;
        private FlowDirection _flowDirection;
        private ConnectionPort _draggedOutConnectionPort;
        private DragNDropBaseNode _draggedOutConnectionPortParentNode;
        private ConnectionListBoxItem _draggedOutConnection;
        #endregion

        #region Dependency properties

        private static readonly DependencyPropertyKey NodesPropertyKey = DependencyProperty.RegisterReadOnly("Nodes", typeof(ObservableCollection<BaseNode>), typeof(GraphControl), new FrameworkPropertyMetadata());
        public static readonly DependencyProperty NodesProperty = NodesPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey ConnectionsPropertyKey = DependencyProperty.RegisterReadOnly("Connections", typeof(ObservableCollection<IConnection>), typeof(GraphControl), new FrameworkPropertyMetadata());
        public static readonly DependencyProperty ConnectionsProperty = ConnectionsPropertyKey.DependencyProperty;

        #endregion

        #region IGraphControl API
        public System.Collections.IList SelectedNodes 
        { 
            get 
            { 
                // Before the template is applied there is no list box, so callers get null rather
                // than an empty list.
                return _nodesListBox != null ? _nodesListBox.SelectedItems : null; 
            } 
        }

        public ObservableCollection<BaseNode> Nodes
        {
            get { return (ObservableCollection<BaseNode>)GetValue(NodesProperty); }
            private set { SetValue(NodesPropertyKey, value); }
        }

        public ObservableCollection<IConnection> Connections
        {
            get { return (ObservableCollection<IConnection>)GetValue(ConnectionsProperty); }
            private set { SetValue(ConnectionsPropertyKey, value); }
        }
        public bool SetGraphData(IGraphInfo graphInfo)
        {
            // set graph property data
            _flowDirection = graphInfo.Direction;
            _layoutMode = graphInfo.DrawMode;
            // reset nodes
            var allNodes = Nodes.OfType<BaseNode>().ToList();
            // Nodes are unhooked one by one so that the control stops receiving their events. The
            // list is copied first because removal changes Nodes while it is enumerated.
            foreach (var node in allNodes)
            {
                RemoveNodeFromGraph(node);
            }
            Nodes.Clear();
            BaseNode dragNDropNode;
            foreach (var node in graphInfo.NodesList)
            {
                dragNDropNode = node as BaseNode;
                if (dragNDropNode != null)
                {
                    AddNodeToGraph(dragNDropNode);
                }
            }
            // reset connections
            var allConnections = Connections.OfType<ConnectionListBoxItem>().ToList();
            foreach (var baseConnection in allConnections)
            {
                RemoveConnectionFromGraph(baseConnection);
            }
            Connections.Clear();
            foreach (var connection in graphInfo.ConnectionsList)
            {
                // Source and destination nodes are cast to BaseNode. A node of another type
                // reaches the item as null.
                AddConnectionToGraph(connection);
            }
            return true;
        }
        public Control GetGraphControl()
        {
            return this;
        }
        public ISubGraphControl GetSubGraphControl(INode subGraphNode)
        {
            throw new NotSupportedException();
        }
        public bool IsSelectionEnabled 
        { 
            get
            {
                return _isSelectionEnabled;
            }
            set
            {
                _isSelectionEnabled = value;
            }
        }
        public bool IsLayoutEditable
        {
            get
            {
                return _isLayoutEditable;
            }
            set
            {
                _isLayoutEditable = value;
            }
        }
        public bool IsGraphEditable 
        { 
            get
            {
                return _isGraphEditable;
            }
            set
            {
                _isGraphEditable = value;
            }
        }
        public bool AutoArrange()
        {
            // Forcing Auto makes later node and control size changes re-run the layout as well.
            _layoutMode = LayoutMode.Auto;
            Refresh();
            return true;
        }
        public bool Refresh()
        {
            // Nodes are placed first because connection endpoints are read from the ports'
            // positions after the nodes have moved.
            if (ReAlignTheNodes() == false)
            {
                return false;
            }
            if (ReAlignTheConnections() == false)
            {
                return false;
            }
            return true;
        }
        public bool DeleteNode(INode toBeDeletedNode)
        {
            // find input connections to be deleted
            foreach (var inputPort in toBeDeletedNode.InputPorts)
            {
                // The list is materialised with ToList before removing, because removing while
                // enumerating the Where query would change Connections under it.
                var allInputConnections = Connections.Where(item => item.DestinationPort == inputPort).ToList();
                // The foreach cast requires every matching connection to be a
                // ConnectionListBoxItem, or it throws.
                foreach (ConnectionListBoxItem connectionItem in allInputConnections)
                {
                    RemoveConnectionFromGraph(connectionItem);
                }
            }
            // find output connections to be deleted
            foreach (var outputPort in toBeDeletedNode.OutputPorts)
            {
                var allOutputConnections = Connections.Where(item => item.SourcePort == outputPort).ToList();
                foreach (ConnectionListBoxItem connectionItem in allOutputConnections)
                {
                    RemoveConnectionFromGraph(connectionItem);
                }
            }
            // now remove the node itself from the graph
            RemoveNodeFromGraph(toBeDeletedNode as BaseNode);
            return true;
        }
        public bool SetGridInfo(uint numColumns, uint numRows, Dictionary<INode, IGrid> gridInfo)
        {
            throw new NotSupportedException();
        }
        public bool GetNodesInTopologicalSort(out IList<INode> topologicallySortedList)
        {
            // Ordering follows the directed connections. The boolean result is always true, and
            // the sorted list is whatever the algorithm produces.
            GraphAlgorithms.TopologicalSort(Nodes.ToList<INode>(), Connections, out topologicallySortedList);
            return true;
        }
        public void GetGraphInfo(out IList<INode> nodeslist, out IList<IConnection> connectionsList)
        {
            // Copies are returned, so changes to the lists do not affect the graph's own
            // collections.
            nodeslist = Nodes.OfType<INode>().ToList();
            connectionsList = Connections.OfType<IConnection>().ToList();
        }
        public Control Header
        {
            get
            {
                throw new System.NotSupportedException();
            }
            set
            {
                throw new System.NotSupportedException();
            }
        }
        public Control Footer
        {
            get
            {
                throw new System.NotSupportedException();
            }
            set
            {
                throw new System.NotSupportedException();
            }
        }
        public Control Legend
        {
            get
            {
                throw new System.NotSupportedException();
            }
            set
            {
                throw new System.NotSupportedException();
            }
        }
        #endregion
        #region IGraphViewEventDelegates API
        public event MouseDoubleClickDelegate OnNodeDoubleClick;
        public event GraphModifiedDelegate OnGraphModified;
        public event NodeSelectedDelegate OnNodeSelected;
        public event RightClickNodedDelegate OnNodeRightClicked;
        public event AddNodeRequestedDelegate OnAddNodeRequested;
        public event DeleteKeyPressedDelegate OnDeletekeyPressed;
        #endregion IGraphViewEvents API

        #region Constructor
        /// <summary>
        /// Overrides the default style key so that the control picks up its own template.
        /// </summary>
        static GraphControl()
        {
            // This makes the control look up a style keyed by its own type instead of inheriting
            // UserControl's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GraphControl), new FrameworkPropertyMetadata(typeof(GraphControl)));
        }

        /// <summary>
        /// sets default values for vars
        /// initializes graph view
        /// registers event handlers.
        /// </summary>
        public GraphControl()
        {
            _isGraphInitialized = false;
            _layoutMode = LayoutMode.Auto;
            _flowDirection = obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection.UNKNOWN;
            // The collections are created once and exposed through read-only dependency
            // properties. SetGraphData clears them in place rather than replacing them, so
            // bindings stay attached.
            Nodes = new ObservableCollection<BaseNode>();
            Connections = new ObservableCollection<IConnection>();
            // Drop is enabled so that nodes dragged from outside can be added.
            AllowDrop = true;

            DragEnter += new DragEventHandler(GraphControl_DragEnter);
            Drop += new DragEventHandler(GraphControl_Drop);
            SizeChanged += new SizeChangedEventHandler(GraphControl_SizeChanged);

            // Register for BaseGraphView drag events
            AddHandler(DragNDropBaseNode.NodeDragStartedEvent, (NodeDragStartedEventHandler)BaseNode_DragStarted);
            AddHandler(DragNDropBaseNode.NodeDraggingEvent, (NodeDraggingEventHandler)BaseNode_Dragging);
            AddHandler(DragNDropBaseNode.NodeDragCompletedEvent, (NodeDragCompletedEventHandler)BaseNode_DragCompleted);
            AddHandler(ConnectionPort.ConnectorDragStartedEvent, (ConnectionPortDragStartedEventHandler)ConnectioPort_DragStarted);
            AddHandler(ConnectionPort.ConnectorDraggingEvent, (ConnectionPortDraggingEventHandler)ConnectioPort_Dragging);
            AddHandler(ConnectionPort.ConnectorDragCompletedEvent, (ConnectionPortDragCompletedEventHandler)ConnectioPort_DragCompleted);
        }

        /// <summary>
        ///  Frees any event handlers
        ///  Unregisters BaseGraphView drag events.
        /// </summary>
        public void Dispose()
        {
            //Removing delegates for the events registered in constructor
            RemoveHandler(DragNDropBaseNode.NodeDragStartedEvent, (NodeDragStartedEventHandler)BaseNode_DragStarted);
            RemoveHandler(DragNDropBaseNode.NodeDraggingEvent, (NodeDraggingEventHandler)BaseNode_Dragging);
            RemoveHandler(DragNDropBaseNode.NodeDragCompletedEvent, (NodeDragCompletedEventHandler)BaseNode_DragCompleted);
            RemoveHandler(ConnectionPort.ConnectorDragStartedEvent, (ConnectionPortDragStartedEventHandler)ConnectioPort_DragStarted);
            RemoveHandler(ConnectionPort.ConnectorDraggingEvent, (ConnectionPortDraggingEventHandler)ConnectioPort_Dragging);
            RemoveHandler(ConnectionPort.ConnectorDragCompletedEvent, (ConnectionPortDragCompletedEventHandler)ConnectioPort_DragCompleted);

            // List box handlers are removed with the same method groups they were added with, so
            // the delegates compare equal and are detached.
            if (_nodesListBox != null)
            {
                _nodesListBox.SelectionChanged -= new SelectionChangedEventHandler(_nodesListBox_SelectionChanged);
                _nodesListBox.SizeChanged -= new SizeChangedEventHandler(_nodesListBox_SizeChanged);
            }
            if (_connectionsListBox != null)
            {
                _connectionsListBox.SelectionChanged -= new SelectionChangedEventHandler(_connectionsListBox_SelectionChanged);
            }
        }

        #endregion
        #region OnApplyTemplate
        /// <summary>
        /// calls base class OnApplyTemplate.
        /// get the list box objects from the GraphControl.xaml controls
        /// register event handlers.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Register for NodesListBox events
            if (_nodesListBox == null)
            {
                _nodesListBox = GetTemplateChild(NODES_LIST_BOX_NAME) as NodesListBox;
                if (_nodesListBox != null)
                {
                    _nodesListBox.SelectionChanged += new SelectionChangedEventHandler(_nodesListBox_SelectionChanged);
                    _nodesListBox.SizeChanged += new SizeChangedEventHandler(_nodesListBox_SizeChanged);
                }
            }

            // Register for ConnectionsListBox events
            if (_connectionsListBox == null)
            {
                _connectionsListBox = GetTemplateChild(CONNECTIONS_LIST_BOX_NAME) as ConnectionsListBox;
                if (_connectionsListBox != null)
                {
                    _connectionsListBox.SelectionChanged += new SelectionChangedEventHandler(_connectionsListBox_SelectionChanged);
                }
            }

        }
        #endregion
        #region RaiseXXXEvent
        /// <summary>
        /// Raises a call to any event handler hooked to the GraphControl inorder to handle mouse double click events.
        /// </summary>
        /// <param name="nodeReference"></param>
        private void RaiseNodeDoubleClickEvent(INode nodeReference)
        {
            if (OnNodeDoubleClick != null)
            {
                OnNodeDoubleClick(nodeReference);
            }
        }
        /// <summary>
        /// Raises a call to any event handler hooked to the GraphControl inorder to communicate changes in the provided INode.
        /// </summary>
        private void RaiseGraphModifiedEvent()
        {
            // We dont want the overhead of raising the graph modified event during initialization.
            if (!_isGraphInitialized)
            {
                return;
            }
            if (OnGraphModified != null)
            {
                OnGraphModified();
            }
        }
        /// <summary>
        /// Raises a call to any event handler hooked to the GraphControl inorder to communicate that this INode was selected.
        /// </summary>
        /// <param name="selectedNode"></param>
        private void RaiseNodeSelectedEvent(INode selectedNode)
        {
            if (OnNodeSelected != null)
            {
                OnNodeSelected(selectedNode);
            }
        }
        private void RaiseNodeRightClickedEvent(RightClickNodeEventArgs deleteNodeEventArgs)
        {
            if (OnNodeRightClicked != null)
            {
                OnNodeRightClicked(deleteNodeEventArgs);
            }
        }
        private void RaiseAddNodeRequestedEvent(AddedNodeEventArgs addedNodeEventArgs)
        {
            if (OnAddNodeRequested != null)
            {
                OnAddNodeRequested(addedNodeEventArgs);
            }
        }
        #endregion
        #region AddNodeToGraph

        private void AddNodeToGraph(BaseNode baseNode)
        {
            // The node is refreshed with the current flow direction before it is shown.
            // SetGraphData sets the direction before adding nodes for this reason.
            baseNode.Refresh(_flowDirection);
            baseNode.OnNodeDoubleClick += new MouseDoubleClickDelegate(baseNode_OnNodeDoubleClick);
            baseNode.SizeChanged += new SizeChangedEventHandler(baseNode_SizeChanged);
            baseNode.OnNodeSelected += new NodeSelectedDelegate(baseNode_OnNodeSelected);
            var dragNDropNode = baseNode as DragNDropBaseNode;
            if (dragNDropNode != null)
            {
                dragNDropNode.ParentGraphControl = this;
                dragNDropNode.OnNodeRightClicked += new RightClickNodedDelegate(dragNDropBaseNode_OnNodeRightClicked);
                dragNDropNode.OnDeleteKeyPressed += new DeleteKeyPressedDelegate(dragNDropBaseNode_OnDeleteKeyPressed);
            }
            // add to the visout control
            Nodes.Add(baseNode);
            // Any node addition switches the layout to Manual. This includes SetGraphData, which
            // leaves auto-arranging off until AutoArrange is called.
            _layoutMode = LayoutMode.Manual;
        }
        #endregion
        #region RemoveNodeFromGraph
        private void RemoveNodeFromGraph(BaseNode baseNode)
        {
            // remove from the nodes control
            baseNode.OnNodeSelected -= new NodeSelectedDelegate(baseNode_OnNodeSelected);
            baseNode.OnNodeDoubleClick -= new MouseDoubleClickDelegate(baseNode_OnNodeDoubleClick);
            baseNode.SizeChanged -= new SizeChangedEventHandler(baseNode_SizeChanged);
            var dragNDropNode = baseNode as DragNDropBaseNode;
            if (dragNDropNode != null)
            {
                dragNDropNode.OnNodeRightClicked -= new RightClickNodedDelegate(dragNDropBaseNode_OnNodeRightClicked);
                dragNDropNode.OnDeleteKeyPressed -= new DeleteKeyPressedDelegate(dragNDropBaseNode_OnDeleteKeyPressed);
            }
            Nodes.Remove(baseNode);
        }
        #endregion

        #region AddConnectionToGraph
        private ConnectionListBoxItem AddConnectionToGraph(IConnection connection)
        {
            // Source and destination nodes that are not BaseNode are passed on as null.
            return AddConnectionToGraph(connection.SourceNode as BaseNode, connection.SourcePort, connection.DestinationNode as BaseNode, connection.DestinationPort);
        }
        private ConnectionListBoxItem AddConnectionToGraph(BaseNode sourceNode, IPort sourcePort, BaseNode destinationNode, IPort destinationPort)
        {
            var connectionListBoxItem = new ConnectionListBoxItem(sourceNode, sourcePort, destinationNode, destinationPort);
            connectionListBoxItem.OnConnectionPortLocationUpdated += new ConnectionPortLocationUpdatedDelegate(connection_OnConnectionPortLocationUpdated);
            connectionListBoxItem.OnDeleteConnectionRequested += new EventHandler<DeleteConnectionEventArgs>(connection_OnDeleteConnectionRequested);
            Connections.Add(connectionListBoxItem);
            return connectionListBoxItem;
        }
        #endregion

        #region RemoveConnectionFromGraph
        private void RemoveConnectionFromGraph(ConnectionListBoxItem connectionListBoxItem)
        {
            // Handlers are detached before removal so that a removed item no longer drives
            // realignment or deletion.
            connectionListBoxItem.OnDeleteConnectionRequested -= new EventHandler<DeleteConnectionEventArgs>(connection_OnDeleteConnectionRequested);
            connectionListBoxItem.OnConnectionPortLocationUpdated -= new ConnectionPortLocationUpdatedDelegate(connection_OnConnectionPortLocationUpdated);
            Connections.Remove(connectionListBoxItem);
        }
        #endregion

        #region ReAlignTheNodes
        /// <summary> 
        /// Determines grid-info of all nodes present on the GraphDisplay
        /// Determines node-positions on UI based on grid-info
        /// </summary>
        private bool ReAlignTheNodes()
        {
            Dictionary<INode, GridInfo> gridInfoList = null;
            int numColumns;
            int numRows;
            // Each node gets a column and row index from the connection structure. Column and row
            // counts bound the loops below, and a node whose index falls outside them is not
            // moved.
            GraphAlgorithms.GetGridInfoForNodes(Nodes.ToList<INode>(), Connections, out gridInfoList, out numColumns, out numRows);
            // A direction of UNKNOWN, which is the constructor default, matches no branch. Nodes
            // keep their positions, but the centring flag is still armed below.
            if (_flowDirection == obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection.LEFT_TO_RIGHT)
            {
                // Columns are laid along X, each advancing by its widest node plus a 50 unit gap.
                // For example, column widths 120 and 80 put column 0 at X=0 and column 1 at X=170.
                double startX = 0;
                for (var column = 0; column < numColumns; column++)
                {
                    IEnumerable<INode> nodesInACol = gridInfoList.Where(item => item.Value.Column == column).Select(item => item.Key);
                    double maxHeightInTheCol = 0;
                    foreach (INode node in nodesInACol)
                    {
                        node.X = startX;
                        Control nodeControl = node.GetControl();
                        double nodeWidth = nodeControl.Width;
                        // When no explicit size is set the rendered size is used. A node that has
                        // not been measured yet therefore counts as 0 wide and gets only the 50
                        // unit gap.
                        if(double.IsNaN(nodeWidth))
                        {
                            nodeWidth = nodeControl.ActualWidth;
                        }
                        if (nodeWidth > maxHeightInTheCol)
                        {
                            maxHeightInTheCol = nodeWidth;
                        }
                    }
                    maxHeightInTheCol += 50;
                    startX += maxHeightInTheCol;
                }
                // Rows are laid along Y, each advancing by its tallest node plus 50. Row heights
                // 40 and 60 give row 0 at Y=0 and row 1 at Y=90.
                double startY = 0;
                for (var row = 0; row < numRows; row++)
                {
                    IEnumerable<INode> nodesInARow = gridInfoList.Where(item => item.Value.Row == row).Select(item => item.Key);
                    double maxWidthInTheRow = 0;
                    foreach (INode node in nodesInARow)
                    {
                        node.Y = startY;
                        Control nodeControl = node.GetControl();
                        double nodeHeight = nodeControl.Height;
                        if (double.IsNaN(nodeHeight))
                        {
                            nodeHeight = nodeControl.ActualHeight;
                        }
                        if (nodeHeight > maxWidthInTheRow)
                        {
                            maxWidthInTheRow = nodeHeight;
                        }
                    }
                    maxWidthInTheRow += 50;
                    startY += maxWidthInTheRow;
                }
            }
            else if (_flowDirection == obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection.RIGHT_TO_LEFT)
            {
                double startX = 0;
                // Columns are walked from last to first, so the highest column index lands at X=0
                // and column 0 ends up rightmost.
                for (int column = numColumns - 1; column >= 0; column--)
                {
                    IEnumerable<INode> nodesInACol = gridInfoList.Where(item => item.Value.Column == column).Select(item => item.Key);
                    double maxHeightInTheCol = 0;
                    foreach (INode node in nodesInACol)
                    {
                        node.X = startX;
                        Control nodeControl = node.GetControl();
                        double nodeWidth = nodeControl.Width;
                        if (double.IsNaN(nodeWidth))
                        {
                            nodeWidth = nodeControl.ActualWidth;
                        }
                        if (nodeWidth > maxHeightInTheCol)
                        {
                            maxHeightInTheCol = nodeWidth;
                        }
                    }
                    maxHeightInTheCol += 50;
                    startX += maxHeightInTheCol;
                }
                double startY = 0;
                for (var row = 0; row < numRows; row++)
                {
                    IEnumerable<INode> nodesInARow = gridInfoList.Where(item => item.Value.Row == row).Select(item => item.Key);
                    double maxWidthInTheRow = 0;
                    foreach (INode node in nodesInARow)
                    {
                        node.Y = startY;
                        Control nodeControl = node.GetControl();
                        double nodeHeight = nodeControl.Height;
                        if (double.IsNaN(nodeHeight))
                        {
                            nodeHeight = nodeControl.ActualHeight;
                        }
                        if (nodeHeight > maxWidthInTheRow)
                        {
                            maxWidthInTheRow = nodeHeight;
                        }
                    }
                    maxWidthInTheRow += 50;
                    startY += maxWidthInTheRow;
                }
            }
            else if (_flowDirection == obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection.TOP_TO_BOTTOM)
            {
                // For vertical flow the grid is transposed: columns become vertical bands stacked
                // along Y by node height, and rows are spread along X by node width.
                double startY = 0;
                for (var column = 0; column < numColumns; column++)
                {
                    IEnumerable<INode> nodesInACol = gridInfoList.Where(item => item.Value.Column == column).Select(item => item.Key);
                    double maxWidthInTheRow = 0;
                    foreach (INode node in nodesInACol)
                    {
                        node.Y = startY;
                        Control nodeControl = node.GetControl();
                        double nodeHeight = nodeControl.Height;
                        if (double.IsNaN(nodeHeight))
                        {
                            nodeHeight = nodeControl.ActualHeight;
                        }
                        if (nodeHeight > maxWidthInTheRow)
                        {
                            maxWidthInTheRow = nodeHeight;
                        }
                    }
                    maxWidthInTheRow += 50;
                    startY += maxWidthInTheRow;
                }
                double startX = 0;
                for (int row = 0; row < numRows; row++)
                {
                    IEnumerable<INode> nodesInARow = gridInfoList.Where(item => item.Value.Row == row).Select(item => item.Key);
                    double maxHeightInTheCol = 0;
                    foreach (INode node in nodesInARow)
                    {
                        node.X = startX;
                        Control nodeControl = node.GetControl();
                        double nodeWidth = nodeControl.Width;
                        if (double.IsNaN(nodeWidth))
                        {
                            nodeWidth = nodeControl.ActualWidth;
                        }
                        if (nodeWidth > maxHeightInTheCol)
                        {
                            maxHeightInTheCol = nodeWidth;
                        }
                    }
                    maxHeightInTheCol += 50;
                    startX += maxHeightInTheCol;
                }
            }
            else if (_flowDirection == obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection.BOTTOM_TO_TOP)
            {
                double startY = 0;
                // Both axes are walked in reverse here, so column 0 ends up lowest and row 0 ends
                // up rightmost.
                for (int column = numColumns - 1; column >= 0; column--)
                {
                    IEnumerable<INode> nodesInACol = gridInfoList.Where(item => item.Value.Column == column).Select(item => item.Key);
                    double maxWidthInTheRow = 0;
                    foreach (INode node in nodesInACol)
                    {
                        node.Y = startY;
                        Control nodeControl = node.GetControl();
                        double nodeHeight = nodeControl.Height;
                        if (double.IsNaN(nodeHeight))
                        {
                            nodeHeight = nodeControl.ActualHeight;
                        }
                        if (nodeHeight > maxWidthInTheRow)
                        {
                            maxWidthInTheRow = nodeHeight;
                        }
                    }
                    maxWidthInTheRow += 50;
                    startY += maxWidthInTheRow;
                }
                double startX = 0;
                for (int row = numRows - 1; row >= 0; row--)
                {
                    IEnumerable<INode> nodesInARow = gridInfoList.Where(item => item.Value.Row == row).Select(item => item.Key);
                    double maxHeightInTheCol = 0;
                    foreach (INode node in nodesInARow)
                    {
                        node.X = startX;
                        Control nodeControl = node.GetControl();
                        double nodeWidth = nodeControl.Width;
                        if (double.IsNaN(nodeWidth))
                        {
                            nodeWidth = nodeControl.ActualWidth;
                        }
                        if (nodeWidth > maxHeightInTheCol)
                        {
                            maxHeightInTheCol = nodeWidth;
                        }
                    }
                    maxHeightInTheCol += 50;
                    startX += maxHeightInTheCol;
                }
            }
            // The offsets computed above start at zero. They are shifted for centred content
            // alignment only when the nodes list box next reports a size change, and this flag
            // arms that one-time shift.
            _needToProcessAlignments = true;
            return true;
        }
        #endregion

        #region ReAlignTheConnections
        /// <summary>
        /// Redraws the connections using the new location of the nodes.
        /// </summary>
        private bool ReAlignTheConnections()
        {
            // Connections can only be translated once the template's nodes list box exists, so
            // before OnApplyTemplate this returns false. Refresh then reports failure even though
            // the nodes were already repositioned.
            if (_nodesListBox != null)
            {
                // Every item in Connections is cast to ConnectionListBoxItem. A different
                // IConnection implementation in the collection would make this loop throw.
                foreach (ConnectionListBoxItem connection in Connections)
                {
                    ReAlignAConnection(connection);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Redraws a single connection based on the current node locations and _flowDirection
        /// uses TranslatePoint to trasform the current location of the ConnectionPort to position relative to the nodesListBox
        /// Sets x1,y1,x2,y2 by using transformed points.
        /// </summary>
        /// <param name="connection"></param>
        private void ReAlignAConnection(ConnectionListBoxItem connection)
        {
            Control sourceNodeConnectionPortControl = connection.SourcePort.GetControl();
            Control destinationConnectionPortControl = connection.DestinationPort.GetControl();

            Point sourcePointTransformed = new Point();
            Point destinationPointTransformed = new Point();

            // If either port has no control, both points stay at (0,0) and the connection is
            // collapsed to the origin. The step lengths are left as they were.
            if (sourceNodeConnectionPortControl != null && destinationConnectionPortControl != null)
            {
                if (_flowDirection == obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection.LEFT_TO_RIGHT)
                {
                    // Endpoints are taken from the port's right edge (source) and left edge
                    // (destination) at mid height. They are converted into the nodes list box's
                    // coordinates so that they share the connection layer's space.
                    sourcePointTransformed = sourceNodeConnectionPortControl.TranslatePoint(new Point(sourceNodeConnectionPortControl.Width, sourceNodeConnectionPortControl.Height / 2), _nodesListBox);
                    destinationPointTransformed = destinationConnectionPortControl.TranslatePoint(new Point(0, destinationConnectionPortControl.Height / 2), _nodesListBox);
                }
                else if (_flowDirection == obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection.RIGHT_TO_LEFT)
                {
                    sourcePointTransformed = sourceNodeConnectionPortControl.TranslatePoint(new Point(0, sourceNodeConnectionPortControl.Height / 2), _nodesListBox);
                    destinationPointTransformed = destinationConnectionPortControl.TranslatePoint(new Point(sourceNodeConnectionPortControl.Width, destinationConnectionPortControl.Height / 2), _nodesListBox);
                }
                else if (_flowDirection == obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection.BOTTOM_TO_TOP)
                {
                    sourcePointTransformed = sourceNodeConnectionPortControl.TranslatePoint(new Point(sourceNodeConnectionPortControl.Width / 2, 0), _nodesListBox);
                    destinationPointTransformed = destinationConnectionPortControl.TranslatePoint(new Point(sourceNodeConnectionPortControl.Width / 2, sourceNodeConnectionPortControl.Height), _nodesListBox);
                }
                else if (_flowDirection == obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection.TOP_TO_BOTTOM)
                {
                    sourcePointTransformed = sourceNodeConnectionPortControl.TranslatePoint(new Point(sourceNodeConnectionPortControl.Width / 2, sourceNodeConnectionPortControl.Height), _nodesListBox);
                    destinationPointTransformed = destinationConnectionPortControl.TranslatePoint(new Point(sourceNodeConnectionPortControl.Width / 2, 0), _nodesListBox);
                }
                
                // Adjust the X-StepLength based on whether the SourceNode and the DestinationNode are in the same row or not!
                if ((_flowDirection == obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection.LEFT_TO_RIGHT) || (_flowDirection == obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection.RIGHT_TO_LEFT))
                {
                    // Ports at different heights get a step halfway along X. For example, source X
                    // 100 and destination X 300 gives XStepLength 100. Ports at the same height
                    // get 0, so the line is drawn straight.
                    if (sourcePointTransformed.Y != destinationPointTransformed.Y)
                    {
                        // half of the distance between the source and the destination
                        connection.XStepLength = (destinationPointTransformed.X - sourcePointTransformed.X) / 2;
                    }
                    else
                    {
                        connection.XStepLength = 0;
                    }
                }
                // Adjust the Y-StepLength based on whether the SourceNode and the DestinationNode are in the same column or not!
                if ((_flowDirection == obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection.BOTTOM_TO_TOP) || (_flowDirection == obviro.mm.avt.DragNDropGraphControl.Enums.FlowDirection.TOP_TO_BOTTOM))
                {
                    // This is the vertical counterpart: ports at different X positions get a step
                    // of half the Y distance, and aligned ports get none.
                    if (sourcePointTransformed.X != destinationPointTransformed.X)
                    {
                        // half of the distance between the source and the destination
                        connection.YStepLength = (destinationPointTransformed.Y - sourcePointTransformed.Y) / 2;
                    }
                    else
                    {
                        connection.YStepLength = 0;
                    }
                }
            }
            connection.X1 = sourcePointTransformed.X;
            connection.Y1 = sourcePointTransformed.Y;
            connection.X2 = destinationPointTransformed.X;
            connection.Y2 = destinationPointTransformed.Y;
        }
        #endregion

        #region baseNode
        /// <summary>
        /// Handles the double click on the INode.
        /// </summary>
        /// <param name="nodeReference">This denotes the INode that is being clicked on</param>
        private void baseNode_OnNodeDoubleClick(INode nodeReference)
        {
            RaiseNodeDoubleClickEvent(nodeReference);
        }

        /// <summary>
        /// Realigns the nodes if the nodes are changed in size while the layout is automatic.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void baseNode_SizeChanged(object sender, SizeChangedEventArgs e)  // baseNode size changed
        {
            // This could happen because nodes are getting added dynamically, so it would make sense to realign all the nodes as and when a new node comes in.
            if (_layoutMode == LayoutMode.Auto)
            {
                // realign nodes on the visout
                ReAlignTheNodes();
            }

        }
        /// <summary>
        /// Re-raises the Node-Selected event if the user has chosen a node.
        /// </summary>
        /// <param name="selectedNode"></param>
        private void baseNode_OnNodeSelected(INode selectedNode)
        {
            RaiseNodeSelectedEvent(selectedNode);
        }

        /// <summary>
        /// Raises the Node-Right-Click event if the user has right clicked on a node.
        /// </summary>
        /// <param name="deleteNodeEventArgs"></param>
        private void dragNDropBaseNode_OnNodeRightClicked(RightClickNodeEventArgs deleteNodeEventArgs)
        {
            RaiseNodeRightClickedEvent(deleteNodeEventArgs);
        }
        #endregion

        #region Connection
        private void connection_OnConnectionPortLocationUpdated(ConnectionListBoxItem connection)
        {
            // Items already removed from the graph may still fire, so updates are applied only to
            // connections currently in the collection.
            if (Connections.Contains(connection))
            {
                ReAlignAConnection(connection);
            }
        }

        private void connection_OnDeleteConnectionRequested(object sender, DeleteConnectionEventArgs e)
        {
            ConnectionListBoxItem connection = e.DeletedConnection;
            // A delete request for an item not in the graph is ignored, so a repeated request does
            // nothing.
            if (!Connections.Contains(connection))
            {
                return;
            }
            RemoveConnectionFromGraph(connection);
        }
        #endregion

        #region GraphControl General Events

        #endregion

        #region Node Events
        /// <summary>
        /// Does not allow resetting the SelectedItems property when selection is disabled
        /// resets the selected items on ConnectionsListBox if _nodesListBox is non-null
        /// raises a call to node seleced event if there was a node selected otherwise returns.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _nodesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // if somebody else raised this event for some reason just return
            if (sender != _nodesListBox || _nodesListBox == null)
            {
                return;
            }
            // processing mouse event only when the user is actually trying to select
            if (!_isSelectionEnabled)
            {
                // Clearing the selection raises SelectionChanged again, and that re-entry just
                // clears again and returns.
                _nodesListBox.SelectedItem = null;
                return;
            }
            INode selectedNode = null;
            // Only the first added item is reported. A deselection reports null, which still
            // raises the node-selected event.
            if (e.AddedItems.Count > 0)
            {
                selectedNode = e.AddedItems[0] as INode;
            }
            // raise event for node selection
            RaiseNodeSelectedEvent(selectedNode);
            // disble selection on connections
            if(selectedNode != null)
            {
                ClearConnectionsSelection();
            }
        }
        /// <summary>
        /// re-adjust the starting xpoint and ypoint based on the flow direction
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _nodesListBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The centring shift runs once per realignment. Without this guard every resize would
            // add the offset again and push the nodes further each time.
            if (!_needToProcessAlignments)
            {
                return;
            }
            // An explicit Width or Height is preferred. When it is unset (NaN), the rendered
            // ActualWidth or ActualHeight is used instead.
            double width = _nodesListBox.Width;
            if (double.IsNaN(width))
            {
                width = _nodesListBox.ActualWidth;
            }
            double height = _nodesListBox.Height;
            if (double.IsNaN(height))
            {
                height = _nodesListBox.ActualHeight;
            }
            // align nodes properly along the Y-axis
            if (VerticalContentAlignment == VerticalAlignment.Center)
            {
                foreach (var node in Nodes)
                {
                    // This moves every node by half the difference between the control's height
                    // and the list box height. For example, ActualHeight 600 and list height 400
                    // gives +100 to each Y.
                    node.Y += (ActualHeight / 2 - height / 2);
                }
            }
            // align nodes properly along the X-axis
            if (HorizontalContentAlignment == HorizontalAlignment.Center)
            {
                foreach (var node in Nodes)
                {
                    // This works the same way on the X axis. ActualWidth 800 and list width 500
                    // adds 150 to each X.
                    node.X += (ActualWidth / 2 - width / 2);
                }
            }
            _needToProcessAlignments = false;
        }

        private void ClearNodesSelection()
        {
            if (_nodesListBox != null)
            {
                _nodesListBox.SelectedItem = null;
            }
        }
        #endregion

        #region Connection Events
        private void _connectionsListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // if somebody else raised this event for some reason just return
            if (sender != _connectionsListBox || _connectionsListBox == null)
            {
                return;
            }
            // processing mouse event only when the user is actually trying to select
            if (!_isSelectionEnabled)
            {
                _connectionsListBox.SelectedItem = null;
                return;
            }
            if (_connectionsListBox.SelectedItem != null)
            {
                ClearNodesSelection();
            }
        }

        private void ClearConnectionsSelection()
        {
            if (_connectionsListBox != null)
            {
                _connectionsListBox.SelectedItem = null;
            }
        }
        #endregion

        #region Drag Node
        /// <summary>
        /// Called when drag of a Node starts.
        /// Marks the event as handled.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseNode_DragStarted(object sender, NodeDragStartedEventArgs e)
        {
            // Node drag events are marked handled here so they stop bubbling past this control.
            e.Handled = true;
        }

        /// <summary>
        /// Makes each of the selected nodes as the top most node
        /// Handles the dragging of selected node
        /// sets X and Y of the selected nodes to the new location
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseNode_Dragging(object sender, NodeDraggingEventArgs e)
        {
            e.Handled = true;
            // no dragging events processed when the graph is not editable!
            if (_isLayoutEditable == false)
            {
                return;
            }
            // Every selected item is cast to DragNDropBaseNode, and each one is moved by the same
            // delta as the node being dragged.
            foreach (DragNDropBaseNode node in SelectedNodes)
            {
                // Selected nodes are raised while moving so they draw above the others, and they
                // are pushed back when the drag completes.
                node.BringToFront();
                double changedX = node.X + e.HorizontalChange;
                double changedY = node.Y + e.VerticalChange;
                // processing can also take place for that instance because otherwise the left/right would keep increasing..
                if (changedX >= ((Thickness)GetValue(PaddingProperty)).Left)
                {
                    node.X = changedX;
                }
                if (changedY >= ((Thickness)GetValue(PaddingProperty)).Top)
                {
                    node.Y = changedY;
                }
            }
        }
        /// <summary>
        /// Does nothing if Layout of the graph is not editable.
        /// Updates the PushToBack of the selected nodes.
        /// sets the layout to Manual.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseNode_DragCompleted(object sender, NodeDragCompletedEventArgs e)
        {
            e.Handled = true;
            if (_isLayoutEditable == false)
            {
                return;
            }
            // selected nodes might have changed position due to mouse movement, hence should be aligned at back
            foreach (DragNDropBaseNode node in SelectedNodes)
            {
                node.PushToBack();
            }
            // A manual drag turns auto layout off, so later resizes no longer reposition the
            // nodes.
            _layoutMode = LayoutMode.Manual;
        }

        #endregion

        #region Drag ConnectorPort
        /// <summary>
        /// Does nothing if graph is not editable.
        /// Gets the connector port on which the event was raised
        /// Checks if the _draggedOutConnectionPort is valid
        /// Gets the mouse position(hotspot)
        /// creates a new connection object for _draggedOut connection.
        /// Adds _draggedConnection to the Connections.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConnectioPort_DragStarted(object sender, ConnectionPortDragStartedEventArgs e)
        {
            // The event is marked handled before the editability check, so port drags never bubble
            // further even when editing is off.
            e.Handled = true;
            // no dragging events processed when the graph is not editable!
            if (_isGraphEditable == false)
            {
                return;
            }
            // The cast throws if OriginalSource is not a ConnectionPort. The null check below only
            // covers a null source.
            _draggedOutConnectionPort = (ConnectionPort)e.OriginalSource;
            if (_draggedOutConnectionPort == null)
            {
                return;
            }
            _draggedOutConnectionPortParentNode = _draggedOutConnectionPort.ParentDragNDropNode;
            if ( _draggedOutConnectionPortParentNode== null)
            {
                return;
            }
            Point hitPoint = Mouse.GetPosition(this);
            // The preview starts at the port's hotspot and ends at the pointer. It is added
            // straight to Connections without handlers, so it draws but does not react to port
            // moves or delete requests.
            _draggedOutConnection = new ConnectionListBoxItem() 
            { 
                 X1 = _draggedOutConnectionPort.Hotspot.X, 
                 Y1 = _draggedOutConnectionPort.Hotspot.Y, 
                 X2 = hitPoint.X, 
                 Y2 = hitPoint.Y 
            };
            // add it
            Connections.Add(_draggedOutConnection);
        }
        /// <summary>
        /// Does nothing if the graph is not editable
        /// checks the validity of the dragged-out-port and dragged-out-connection
        /// gets the mouse position and updates the new position of dragged point.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConnectioPort_Dragging(object sender, ConnectionPortDraggingEventArgs e)
        {
            e.Handled = true;
            // no dragging events processed when the graph is not editable!
            if (_isGraphEditable == false)
            {
                return;
            }
            // Dragging events from any port other than the one that started the drag are ignored.
            // Events that arrive after an aborted start, where no preview item exists, are ignored
            // too.
            if (e.OriginalSource != _draggedOutConnectionPort || _draggedOutConnection == null)
            {
                return;
            }
            Point hitPoint = Mouse.GetPosition(this);
            _draggedOutConnection.X2 = hitPoint.X;
            _draggedOutConnection.Y2 = hitPoint.Y;
        }
        /// <summary>
        /// Does nothing if the graph is not editable.
        /// Gets the mouse position, removes the _draggedOutConnection
        /// checks if the ports are above the nodes on the graph
        /// checks if above_connectorPort is valid and is not the port where the drag started.
        /// Creates a new connection between _draggedOutConnectionPortParent Node and the destination connection node and node
        /// adds this new connection to the connections
        /// aligns this new connection.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConnectioPort_DragCompleted(object sender, ConnectionPortDragCompletedEventArgs e)
        {
            e.Handled = true;
            // When editing is switched off mid-drag, the preview line added at drag start is not
            // removed by this handler.
            if(_isGraphEditable == false)
            {
                return;
            }
            Point hitPoint = Mouse.GetPosition(this);
            // The rubber-band preview line added when the drag started is always removed here,
            // whether or not the drop lands on a port. The real connection, if any, is built as a
            // fresh ConnectionListBoxItem with its handlers attached.
            Connections.Remove(_draggedOutConnection);
            _draggedOutConnection = null;
            ConnectionPort draggedOverConnectorPort;
            if(DetermineConnectionPortDraggedOver(hitPoint, out draggedOverConnectorPort))            
            {
                // Again careful about circular reference
                if (draggedOverConnectorPort != _draggedOutConnectionPort)
                {
                    // AddConnectionToGraph hooks the location-updated and delete-requested
                    // handlers. The preview item never had them, which is why it was discarded
                    // rather than reused.
                    var connection = AddConnectionToGraph(_draggedOutConnectionPortParentNode, _draggedOutConnectionPort, draggedOverConnectorPort.ParentDragNDropNode, draggedOverConnectorPort);
                    // The new item starts with default endpoints, so it is aligned right away to
                    // snap both ends onto the port edges for the current flow direction.
                    ReAlignAConnection(connection);
                }
            }
        }
        /// <summary>
        /// Checks whether the point where the user dropped the dragged connection (hit point) is present on the nodesList
        /// Checks whether the element where the connection as dropped belongs to a connection port
        /// Checks whether the connection port belongs to this particular graph
        /// </summary>
        /// <param name="hitPoint"></param>
        /// <param name="connectionPortDraggedOver"></param>
        /// <returns></returns>
        private bool DetermineConnectionPortDraggedOver(Point hitPoint, out ConnectionPort connectionPortDraggedOver)
        {
            connectionPortDraggedOver = null;
            HitTestResult result = null;
            // Only the first (topmost) visual under the point is kept, because the callback stops
            // at once. A drop that lands on a child element of a port is still resolved by walking
            // up to the nearest ConnectionPort below.
            VisualTreeHelper.HitTest(_nodesListBox, null, new HitTestResultCallback((HitTestResult hitTestResult) =>
            {
                result = hitTestResult;
                return HitTestResultBehavior.Stop;
            }), new PointHitTestParameters(hitPoint));
            if (result == null || result.VisualHit == null)
            {
                return false;
            }
            var element = result.VisualHit as FrameworkElement;
            if(element == null)
            {
                return false;
            }
            var connectorPort = obviro.mm.avt.DragNDropGraphControl.Utility.WpfUtility.FindVisualParentWithType<ConnectionPort>(element);
            if(connectorPort == null)
            {
                return false;
            }
            // A port found under the pointer can belong to another GraphControl when controls are
            // nested or overlap, so a link is only made to a port whose ParentGraphControl is this
            // instance.
            var parentGraphControl = connectorPort.ParentGraphControl;
            if(parentGraphControl != this)
            {
                return false;
            }
            connectionPortDraggedOver = connectorPort;
            return true;
        }
        #endregion

        #region Miscellaneous Graph Control Events
        private void GraphControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Resizing the control re-runs the full layout only while in Auto mode. In Manual mode
            // user positions are kept.
            if (_layoutMode == LayoutMode.Auto)
            {
                Refresh();
            }
        }
        #endregion

        #region Miscellaneous Node Events
        /// <summary>
        /// Re-raises the OnDeketKeyPressed event
        /// </summary>
        /// <param name="deleteEventArgs"></param>
        void dragNDropBaseNode_OnDeleteKeyPressed(DeleteKeyEventArgs deleteEventArgs)
        {
            if (OnDeletekeyPressed != null)
            {
                OnDeletekeyPressed(deleteEventArgs);
            }
        }
        #endregion

        #region Miscellaneous
        /// <summary>
        /// Checks if the data that is being dropped by the user is a node
        /// if it is , then the xy of pointwhere it is being dropped is calculated
        /// The node that gets dropped add restricts the event from going further and raises the AddNodeRequestedEvent from our eventDelegates
        /// if it is permitted to dropthe node then the node is added tp the graph.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GraphControl_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DRAG_OBJECT_KEY))
            {
                var droppedNode = e.Data.GetData(DRAG_OBJECT_KEY) as BaseNode;
                if (droppedNode != null)
                {
                    Point ptPassedGraphControl = e.GetPosition(this);
                    // The node is positioned at the drop point, in this control's coordinates,
                    // before subscribers see it.
                    droppedNode.X = ptPassedGraphControl.X;
                    droppedNode.Y = ptPassedGraphControl.Y;
                    AddedNodeEventArgs addedNodeEventArgs = new AddedNodeEventArgs(droppedNode);
                    // Addition is denied unless a subscriber explicitly permits it, so with no
                    // subscribers a dropped node is never added.
                    addedNodeEventArgs.AdditionPermitted = false;
                    RaiseAddNodeRequestedEvent(addedNodeEventArgs);
                    if (addedNodeEventArgs.AdditionPermitted)
                    {
                        AddNodeToGraph(droppedNode);
                    }
                }
            }
        }

        private void GraphControl_DragEnter(object sender, DragEventArgs e)
        {
            // Only data carrying a node under DRAG_OBJECT_KEY shows a drop cursor. Other data is
            // refused on entry.
            if (!e.Data.GetDataPresent(DRAG_OBJECT_KEY))
            {
                e.Effects = DragDropEffects.None;
            }
        }
        #endregion

    }
}
