/*
 * Shows a nested graph as a single node inside a larger graph. SetGraphData replaces the contents
 * of Nodes and Connections from an ISubGraphInfo and hooks each node's double-click and each
 * connection's port-moved notification. Refresh first places nodes on a grid from
 * GraphAlgorithms.GetGridInfoForNodes, then recomputes every connection's endpoints in the
 * coordinates of the templated NodesListBox. Connection alignment needs that list box, so Refresh
 * returns false until OnApplyTemplate has found it. The stored flow direction drives both node
 * placement and which port edges connections attach to.
 */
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
    /// Derives from BaseNode so a whole subgraph can sit in an outer graph like any other node,
    /// while hosting its own nodes and connections.
    /// </summary>
    public class SubGraphControl : BaseNode, ISubGraphControl, INode
    {
        #region Private Constants ---------------------------------------------------------------------------------------------------------

        /// <summary>
        /// The control template must contain a NodesListBox with this name, or selection,
        /// SelectedNodes and connection alignment stay inactive.
        /// </summary>
        private const string NODES_LIST_BOX_NAME = "PART_NodesListBox";

        #endregion

        #region Private Data Members ------------------------------------------------------------------------------------------------------

        private Guid _guidKey;

        /// <summary>
        /// When false, any selection the user makes in the list box is cleared at once by the
        /// SelectionChanged handler.
        /// </summary>
        private bool _isLayoutEditable;

        private bool _isSelectionEnabled;
        private bool _isGraphEditable;

        /// <summary>
        /// Stays null until OnApplyTemplate finds the template part, and is the coordinate space
        /// for all connection endpoints.
        /// </summary>
        private NodesListBox _nodesListBox;

        private LayoutMode _layoutMode;
        /// <summary>
        /// Picks the layout branch and the port edges used for connections; with UNKNOWN no node is
        /// moved and connection endpoints stay at the origin.
        /// </summary>
        private FlowDirection _flowDirection;

        #endregion

        #region Public Methods ------------------------------------------------------------------------------------------------------------

        /// <summary>
        /// Exposes the list box's live selection, or null before the template has been applied;
        /// node dragging moves exactly these items.
        /// </summary>
        public IList SelectedNodes
        {
            get { return _nodesListBox != null ? _nodesListBox.SelectedItems : null; }
        }

        #endregion

        #region Nodes Property

        /// <summary>
        /// Read-only registration so only this class can replace the collection, which happens once
        /// in the constructor.
        /// </summary>
        private static readonly DependencyPropertyKey NodesPropertyKey =
            DependencyProperty.RegisterReadOnly(
                "Nodes",
                typeof(ObservableCollection<BaseNode>),
                typeof(SubGraphControl),
                new FrameworkPropertyMetadata()
                );

        public static readonly DependencyProperty NodesProperty =
            NodesPropertyKey.DependencyProperty;

        /// <summary>
        /// The same collection instance is kept for the control's lifetime and is cleared and
        /// refilled in place, so bindings see collection changes rather than property changes.
        /// </summary>
        public ObservableCollection<BaseNode> Nodes
        {
            get { return (ObservableCollection<BaseNode>)GetValue(NodesProperty); }
            private set { SetValue(NodesPropertyKey, value); }
        }

        #endregion

        #region Connections Property

        private static readonly DependencyPropertyKey ConnectionsPropertyKey =
            DependencyProperty.RegisterReadOnly(
                "Connections",
                typeof(ObservableCollection<IConnection>),
                typeof(SubGraphControl),
                new FrameworkPropertyMetadata()
            );

        public static readonly DependencyProperty ConnectionsProperty =
            ConnectionsPropertyKey.DependencyProperty;

        /// <summary>
        /// Holds IConnection, but the loops in this class cast every item to ConnectionListBoxItem,
        /// so only that type may be added.
        /// </summary>
        public ObservableCollection<IConnection> Connections
        {
            get { return (ObservableCollection<IConnection>)GetValue(ConnectionsProperty); }
            private set { SetValue(ConnectionsPropertyKey, value); }
        }

        #endregion

        #region ISubGraphControl Implementation 

        /// <summary>
        /// Handlers are removed from the old items before clearing so discarded nodes and
        /// connections no longer call back into this control. Only nodes that are BaseNode
        /// instances are kept; others are skipped without notice. Positions are not recomputed
        /// here, so callers follow with Refresh or AutoArrange. The method returns true whenever it
        /// finishes.
        /// </summary>
        public bool SetGraphData(ISubGraphInfo graphInfo)
        {
            _flowDirection = graphInfo.Direction;
            _layoutMode = graphInfo.DrawMode;

            foreach (BaseNode node in Nodes)
            {
                node.OnNodeDoubleClick -= baseNode_OnNodeDoubleClick;
            }

            Nodes.Clear();

            foreach (INode node in graphInfo.NodesList)
            {
                BaseNode baseNode = node as BaseNode;

                if (baseNode != null)
                {
                    // Each node is refreshed with the subgraph's direction before it is shown, so
                    // its own ports face the same way as the layout.
                    baseNode.Refresh(_flowDirection);
                    baseNode.OnNodeDoubleClick += baseNode_OnNodeDoubleClick;

                    Nodes.Add(baseNode);
                }
            }

            foreach (ConnectionListBoxItem connection in Connections)
            {
                connection.OnConnectionPortLocationUpdated -= connection_OnConnectionPortLocationUpdated;
            }

            Connections.Clear();

            ConnectionListBoxItem inOutConnection;
            foreach (IConnection connection in graphInfo.ConnectionsList)
            {
                // A source or destination node that is not a BaseNode becomes null in the wrapper.
                inOutConnection = new ConnectionListBoxItem(
                                       connection.SourceNode as BaseNode,
                                       connection.SourcePort,
                                       connection.DestinationNode as BaseNode,
                                       connection.DestinationPort
                                       );

                // Lets a connection ask for its endpoints to be recomputed when one of its ports
                // moves.
                inOutConnection.OnConnectionPortLocationUpdated += connection_OnConnectionPortLocationUpdated;

                Connections.Add(inOutConnection);
            }

            return true;
        }

        /// <summary>
        /// The control is itself the visual for the graph, so it returns itself.
        /// </summary>
        public Control GetGraphControl()
        {
            return this;
        }

        public bool IsSelectionEnabled
        {
            get { return _isSelectionEnabled; }
            set { _isSelectionEnabled = value; }
        }
        public bool IsLayoutEditable
        {
            get { return _isLayoutEditable; }
            set { _isLayoutEditable = value; }
        }

        public bool IsGraphEditable
        {
            get { return _isGraphEditable; }
            set { _isGraphEditable = value; }
        }

        /// <summary>
        /// Only changes the mode field and then runs a full Refresh, returning its result.
        /// </summary>
        public bool AutoArrange()
        {
            _layoutMode = LayoutMode.Auto;

            return Refresh();
        }

        /// <summary>
        /// Nodes are placed before connections are realigned, because connection endpoints are read
        /// from where the port controls sit. Returns false only when connection alignment finds no
        /// list box.
        /// </summary>
        public bool Refresh()
        {
            if (!ReAlignTheNodes())
            {
                return false;
            }

            if (!ReAlignTheConnections())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Manual grid placement is not offered by this control; any call throws.
        /// </summary>
        public bool SetGridInfo(Dictionary<INode, Point> gridInfo)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Header, Footer and Legend all throw on both get and set, so callers must not touch them
        /// on a subgraph.
        /// </summary>
        public Control Header
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public Control Footer
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public Control Legend
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        #endregion

        #region Constructors/Destructors/Finalizers ---------------------------------------------------------------------------------------

        /// <summary>
        /// Points the default style key at this type so the theme style that supplies
        /// PART_NodesListBox is applied.
        /// </summary>
        static SubGraphControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SubGraphControl), new FrameworkPropertyMetadata(typeof(SubGraphControl)));
        }

        /// <summary>
        /// Direction starts as UNKNOWN, so layout has no effect until SetGraphData supplies a
        /// direction.
        /// </summary>
        public SubGraphControl(Guid guidKey)
        {
            _guidKey = guidKey;

            _layoutMode = LayoutMode.Auto;
            _flowDirection = Enums.FlowDirection.UNKNOWN;

            Nodes = new ObservableCollection<BaseNode>();
            Connections = new ObservableCollection<IConnection>();

            // Routed drag events bubble up from child nodes, so one handler per event on this
            // control serves every node inside it.
            AddHandler(DragNDropBaseNode.NodeDragStartedEvent, new NodeDragStartedEventHandler(BaseNode_DragStarted));
            AddHandler(DragNDropBaseNode.NodeDraggingEvent, new NodeDraggingEventHandler(BaseNode_Dragging));
            AddHandler(DragNDropBaseNode.NodeDragCompletedEvent, new NodeDragCompletedEventHandler(BaseNode_DragCompleted));

            // Port drag events are only marked handled, which stops them at this control.
            AddHandler(ConnectionPort.ConnectorDragStartedEvent, new ConnectionPortDragStartedEventHandler(ConnectioPort_DragStarted));
            AddHandler(ConnectionPort.ConnectorDraggingEvent, new ConnectionPortDraggingEventHandler(ConnectioPort_Dragging));
            AddHandler(ConnectionPort.ConnectorDragCompletedEvent, new ConnectionPortDragCompletedEventHandler(ConnectioPort_DragCompleted));
        }

        #endregion

        #region Overrides ------------------------------------------------------------------------------------------------------------------

        /// <summary>
        /// The list box is looked up only while the field is null, so later template applications
        /// keep the first one and do not subscribe a second time.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (_nodesListBox == null)
            {
                _nodesListBox = GetTemplateChild(NODES_LIST_BOX_NAME) as NodesListBox;

                if (_nodesListBox != null)
                {
                    _nodesListBox.SelectionChanged += _nodesListBox_SelectionChanged;
                }
            }
        }

        /// <summary>
        /// Does not call the base method, so whatever BaseNode does on a double-click does not run
        /// for the subgraph itself; child double-clicks reach callers through
        /// baseNode_OnNodeDoubleClick.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// The passed direction goes only to the base node; the inner layout still uses the
        /// direction stored by SetGraphData.
        /// </summary>
        public override void Refresh(FlowDirection flowDirection)
        {
            base.Refresh(flowDirection);
            Refresh();
        }

        #endregion

        #region Private/Protected Methodes -------------------------------------------------------------------------------------------------

        #region ------------------------------------------> Re-Align The Nodes <-----------------------------------------

        /// <summary>
        /// Each grid column and each row is sized by its largest member plus a 50-unit gap. For
        /// LEFT_TO_RIGHT, if column 0 holds nodes 100 and 80 wide, both get X = 0 and column 1
        /// starts at X = 150. Likewise rows with height 40 give Y = 0, then Y = 90. Width and
        /// Height are the controls' explicit sizes; an unset WPF size is NaN, which never wins the
        /// comparison, so such a column advances by the gap alone. Always returns true.
        /// </summary>
        private bool ReAlignTheNodes()
        {
            Dictionary<INode, GridInfo> graphLayout;

            int columns;
            int rows;

            // Yields each node's grid column and row plus the number of columns and rows.
            GraphAlgorithms.GetGridInfoForNodes(
                            Nodes.ToList<INode>(),
                            Connections,
                            out graphLayout,
                            out columns,
                            out rows);

            if (_flowDirection == Enums.FlowDirection.LEFT_TO_RIGHT)
            {
                double xLocation = 0;

                for (int column = 0; column < columns; column++)
                {
                    // Rescans the whole layout for each column, so the cost grows with columns
                    // times nodes.
                    IEnumerable<INode> nodesForAColumn = (from item in graphLayout where item.Value.Column == column select item.Key); // All Children of a Column

                    double columnMaxWidth = 0;

                    foreach (INode node in nodesForAColumn)
                    {
                        node.X = xLocation;

                        var controlWidth = node.GetControl().Width;

                        if (controlWidth > columnMaxWidth) columnMaxWidth = controlWidth; // Find Max Width

                    }

                    // Fixed 50-unit gap between neighbouring columns.
                    columnMaxWidth += 50.00;
                    xLocation += columnMaxWidth;
                }

                double yLocation = 0;

                for (int row = 0; row < rows; row++)
                {
                    IEnumerable<INode> nodesForARow = (from item in graphLayout where item.Value.Row == row select item.Key); // All Children of a Row

                    double rowMaxHeight = 0;

                    foreach (INode node in nodesForARow)
                    {
                        node.Y = yLocation;

                        var controlHeight = node.GetControl().Height;

                        if (controlHeight > rowMaxHeight) rowMaxHeight = controlHeight; // Find Max Height

                    }

                    rowMaxHeight += 50.00;
                    yLocation += rowMaxHeight;
                }
            }
            else if (_flowDirection == Enums.FlowDirection.RIGHT_TO_LEFT)
            {
                double xLocation = 0;

                // Walking columns from last to first puts the highest column at X = 0, which
                // mirrors the left-to-right layout.
                for (int column = columns - 1; column >= 0; column--)
                {
                    IEnumerable<INode> nodesForAColumn = (from item in graphLayout where item.Value.Column == column select item.Key);

                    double columnMaxWidth = 0;

                    foreach (INode node in nodesForAColumn)
                    {
                        node.X = xLocation;

                        var controlWidth = node.GetControl().Width;

                        if (controlWidth > columnMaxWidth) columnMaxWidth = controlWidth;
                    }
                    
                    columnMaxWidth += 50.00;
                    xLocation += columnMaxWidth;
                }

                double yLocation = 0;

                // Rows are not mirrored in this direction, only columns.
                for (int row = 0; row < rows; row++)
                {
                    IEnumerable<INode> nodesForARow = (from item in graphLayout where item.Value.Row == row select item.Key);

                    double rowMaxHeight = 0;

                    foreach (INode node in nodesForARow)
                    {
                        node.Y = yLocation;

                        var controlHeight = node.GetControl().Height;
                        
                        if (controlHeight > rowMaxHeight) rowMaxHeight = controlHeight;
                    }

                    rowMaxHeight += 50.00;
                    yLocation += rowMaxHeight;
                }
            }
            else if (_flowDirection == Enums.FlowDirection.TOP_TO_BOTTOM)
            {
                double yLocation = 0;

                // In vertical flows columns advance along Y and rows along X, which swaps the axes
                // used for horizontal flows.
                for (int column = 0; column < columns; column++)
                {
                    IEnumerable<INode> nodesForAColumn = from item in graphLayout where item.Value.Column == column select item.Key;

                    double columnMaxHeight = 0;

                    foreach (INode node in nodesForAColumn)
                    {
                        node.Y = yLocation;

                        var controlHeight = node.GetControl().Height;

                        if (controlHeight > columnMaxHeight) columnMaxHeight = controlHeight;
                    }

                    columnMaxHeight += 50.00;

                    yLocation += columnMaxHeight;
                }

                double xLocation = 0;

                for (int row = 0; row < rows; row++)
                {
                    IEnumerable<INode> nodesForARow = (from item in graphLayout where item.Value.Row == row select item.Key);
                    
                    double rowMaxWidth = 0;

                    foreach (INode node in nodesForARow)
                    {
                        node.X = xLocation;

                        var controlWidth = node.GetControl().Width;

                        if (controlWidth > rowMaxWidth) rowMaxWidth = controlWidth;
                    }

                    rowMaxWidth += 50.00;
                    xLocation += rowMaxWidth;
                }
            }
            else if (_flowDirection == Enums.FlowDirection.BOTTOM_TO_TOP)
            {
                double yLocation = 0;

                // Both columns and rows are walked in reverse, so the last column ends up at the
                // top and the last row at the left.
                for (int column = columns - 1; column >= 0; column--)
                {
                    IEnumerable<INode> nodesForAColumn = (from item in graphLayout where item.Value.Column == column select item.Key);

                    double columnMaxHeight = 0;

                    foreach (INode node in nodesForAColumn)
                    {
                        node.Y = yLocation;

                        var controlHeight = node.GetControl().Height;

                        if (controlHeight > columnMaxHeight) columnMaxHeight = controlHeight;
                    }

                    columnMaxHeight += 50.00;
                    yLocation += columnMaxHeight;
                }

                double xLocation = 0;

                for (int row = rows - 1; row >= 0; row--)
                {
                    IEnumerable<INode> nodesForARow = (from item in graphLayout where item.Value.Row == row select item.Key);

                    double rowMaxWidth = 0;

                    foreach (INode node in nodesForARow)
                    {
                        node.X = xLocation;

                        var controlWidth = node.GetControl().Width;

                        if (controlWidth > rowMaxWidth) rowMaxWidth = controlWidth;
                    }

                    rowMaxWidth += 50.00;
                    xLocation += rowMaxWidth;
                }
            }

            return true;
        }

        #endregion

        #region -----------------------------------------> Re-Align The Connections <----------------------------------------------

        /// <summary>
        /// Endpoints are translated into the list box's coordinates, so without it no connection is
        /// touched and false is returned.
        /// </summary>
        private bool ReAlignTheConnections()
        {
            if (_nodesListBox != null)
            {
                foreach (ConnectionListBoxItem connection in Connections)
                {
                    ReAlignAConnection(connection);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Each endpoint is the middle of the port edge that faces the flow, translated into list
        /// box coordinates. For LEFT_TO_RIGHT with a source port 10 by 20, the local point (10,
        /// 10), the middle of its right edge, is translated. If either port control is null, both
        /// endpoints stay (0, 0).
        /// </summary>
        private void ReAlignAConnection(ConnectionListBoxItem connection)
        {
            var sourcePortControl = connection.SourcePort.GetControl();
            var destinationPortControl = connection.DestinationPort.GetControl();

            System.Windows.Point sourcePt = new Point();
            System.Windows.Point destinationPt = new Point();

            if (sourcePortControl != null && destinationPortControl != null)
            {
                // Position The Starting Point
                if (_flowDirection == Enums.FlowDirection.LEFT_TO_RIGHT)
                {
                    sourcePt = sourcePortControl.TranslatePoint(new System.Windows.Point(sourcePortControl.Width, sourcePortControl.Height / 2), _nodesListBox);
                    destinationPt = destinationPortControl.TranslatePoint(new System.Windows.Point(0, destinationPortControl.Height / 2), _nodesListBox);
                }
                else if (_flowDirection == Enums.FlowDirection.RIGHT_TO_LEFT)
                {
                    // Right-to-left leaves from the source's left edge and enters at the
                    // destination's right edge.
                    sourcePt = sourcePortControl.TranslatePoint(new System.Windows.Point(0, sourcePortControl.Height / 2), _nodesListBox);
                    destinationPt = destinationPortControl.TranslatePoint(new System.Windows.Point(destinationPortControl.Width, destinationPortControl.Height / 2), _nodesListBox);
                }
                else if (_flowDirection == Enums.FlowDirection.BOTTOM_TO_TOP)
                {
                    // Bottom-to-top leaves from the top middle of the source and enters at the
                    // bottom middle of the destination.
                    sourcePt = sourcePortControl.TranslatePoint(new System.Windows.Point(sourcePortControl.Width / 2, 0), _nodesListBox);
                    destinationPt = destinationPortControl.TranslatePoint(new System.Windows.Point(destinationPortControl.Width / 2, destinationPortControl.Height), _nodesListBox);
                }
                else if (_flowDirection == Enums.FlowDirection.TOP_TO_BOTTOM)
                {
                    sourcePt = sourcePortControl.TranslatePoint(new System.Windows.Point(sourcePortControl.Width / 2, sourcePortControl.Height), _nodesListBox);
                    destinationPt = destinationPortControl.TranslatePoint(new System.Windows.Point(destinationPortControl.Width / 2, 0), _nodesListBox);
                }

                // Set the Step Length of the Connection 
                if (_flowDirection == Enums.FlowDirection.LEFT_TO_RIGHT || _flowDirection == Enums.FlowDirection.RIGHT_TO_LEFT)
                {
                    // The step is set only when the ends differ across the flow; for a straight
                    // line the previous step length is kept. Source (100, 50) and destination
                    // (200, 80) give XStepLength = 50.
                    if (sourcePt.Y != destinationPt.Y)
                    {
                        connection.XStepLength = (destinationPt.X - sourcePt.X) / 2;
                    }
                }
                // Same rule for vertical flows, using the Y distance when the X values differ.
                if (_flowDirection == Enums.FlowDirection.BOTTOM_TO_TOP || _flowDirection == Enums.FlowDirection.TOP_TO_BOTTOM)
                {
                    if (sourcePt.X != destinationPt.X)
                    {
                        connection.YStepLength = (destinationPt.Y - sourcePt.Y) / 2;
                    }
                }
            }

            // Assigned in every case, so a connection with a missing port control collapses to the
            // origin.
            connection.X1 = sourcePt.X;
            connection.Y1 = sourcePt.Y;
            connection.X2 = destinationPt.X;
            connection.Y2 = destinationPt.Y;
        }

        #endregion

        #endregion

        #region Event Handlers -------------------------------------------------------------------------------------------------------------

        /// <summary>
        /// With layout not editable the selection is cleared at once; that clear triggers this
        /// handler again, finds nothing new to clear, and stops. Otherwise the selected item is
        /// reported, which is null after a deselection. Marking the event handled keeps it from
        /// bubbling to outer selectors.
        /// </summary>
        private void _nodesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((sender == _nodesListBox) && (_nodesListBox != null) && !_isLayoutEditable)
            {
                _nodesListBox.SelectedItem = null;
            }
            else
            {
                RaiseNodeSelectedEvent(_nodesListBox.SelectedItem as INode);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Passes a child node's double-click on as this control's own event, with the child as its
        /// argument.
        /// </summary>
        private void baseNode_OnNodeDoubleClick(INode nodeReference)
        {
            RaiseNodeDoubleClickEvent(nodeReference);
        }

        #region ------------------------------------------> Connections Updated <------------------------------------

        /// <summary>
        /// Ignores notifications from connections that are no longer in Connections.
        /// </summary>
        private void connection_OnConnectionPortLocationUpdated(ConnectionListBoxItem connection)
        {
            if (Connections.Contains(connection))
            {
                ReAlignAConnection(connection);
            }
        }

        #endregion

        #region -------------------------------------> Methods of IDragNDropNode <------------------------------------

        #region ------------------------------------------> Node Drag Started <--------------------------------------

        /// <summary>
        /// Marked handled so enclosing controls do not react to a drag that starts inside the
        /// subgraph.
        /// </summary>
        private void BaseNode_DragStarted(object sender, NodeDragStartedEventArgs e)
        {
            e.Handled = true;
        }

        #endregion

        #region ------------------------------------------> Node Is Dragging <---------------------------------------

        /// <summary>
        /// Every selected node moves by the same delta, not only the one under the pointer; a
        /// dragged node that is not selected does not move. A HorizontalChange of 5 adds 5 to X for
        /// each selected node.
        /// </summary>
        private void BaseNode_Dragging(object sender, NodeDraggingEventArgs e)
        {
            foreach (BaseNode dragNodeControl in SelectedNodes)
            {
                dragNodeControl.X += e.HorizontalChange;
                dragNodeControl.Y += e.VerticalChange;
            }

            e.Handled = true;
        }

        #endregion

        #region ------------------------------------------> Node Drag Completed <------------------------------------

        /// <summary>
        /// Only stops the completed-drag event here; no position is adjusted at the end of the
        /// drag.
        /// </summary>
        private void BaseNode_DragCompleted(object sender, NodeDragCompletedEventArgs e)
        {
            e.Handled = true;
        }

        #endregion

        #endregion

        #region -------------------------------------> Methods of Connection Port <------------------------------------

        #region ------------------------------------------> Port Drag Started <--------------------------------------

        /// <summary>
        /// Port drag events stop here without any other action by this control.
        /// </summary>
        private void ConnectioPort_DragStarted(object sender, ConnectionPortDragStartedEventArgs e)
        {
            e.Handled = true;
        }

        #endregion

        #region ------------------------------------------> Port Is Dragging <---------------------------------------

        private void ConnectioPort_Dragging(object sender, ConnectionPortDraggingEventArgs e)
        {
            e.Handled = true;
        }

        #endregion

        #region ------------------------------------------> Port Drag Completed <------------------------------------

        private void ConnectioPort_DragCompleted(object sender, ConnectionPortDragCompletedEventArgs e)
        {
            e.Handled = true;
        }

        #endregion

        #endregion

        #endregion

        #region Explicitly Implemented methods of INode ------------------------------------------------------------------------------

        #region BorderBrush

        /// <summary>
        /// Explicit INode members that pass through to the inherited BorderBrush and Tag
        /// properties.
        /// </summary>
        Brush INode.BorderBrush
        {
            get { return BorderBrush; }
            set { BorderBrush = value; }
        }

        #endregion

        #region Tag

        object INode.Tag
        {
            get { return Tag; }
            set { Tag = value; }
        }

        #endregion

        #endregion
    }
}
