using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using obviro.mm.avt.DragNDropGraphControl.Interfaces;
using System.Collections.Generic;

namespace obviro.mm.avt.DragNDropGraphControl.Controls
{
    /// <summary>
    /// Base class for custom nodes that has drag and drop features. This does not do anything visually yet, we have to extend this and define our look and feel.
    /// </summary>
    public class DragNDropBaseNode : BaseNode
    {
        #region Private/Internal Data Members

        // Node dragging threshold used to take avoid node dragging unintentionally.
        private const double DRAG_THRESHOLD = 5;

        // Used to figure out if Node is being dragged or not
        private bool _isDragging;

        // Used to figure out if Left Mouse Button is Down on Node
        private bool _isLeftMouseButtonDown;

        // Used to figure out if left mouse & ctrl is down to keep selection
        private bool _isLeftMouseAndControlDown;

        // Used to Caluculate delta of dragging
        private Point _lastMousePoint;

        #endregion Private Data Members

        #region Properties

        // These are used to deteremine if the node is placed in a sub graph
        internal static readonly DependencyProperty ParentSubGraphControlProperty      = DependencyProperty.Register("ParentSubGraphControl", typeof(SubGraphControl), typeof(DragNDropBaseNode));

        // These are used to deteremine if the node is placed directly on the main graph as if it was viewed by a tab
        internal static readonly DependencyProperty ParentGraphControlProperty = DependencyProperty.Register("ParentGraphControl", typeof(GraphControl), typeof(DragNDropBaseNode));


        /// <summary>
        /// This is set by the hosting sub graph. When it is non-null it decides which coordinate
        /// space and selection list the node uses.
        /// </summary>
        internal SubGraphControl    ParentSubGraphControl
        {
            get { return (SubGraphControl)GetValue(ParentSubGraphControlProperty); }
            set { SetValue(ParentSubGraphControlProperty, value); }
        }

        /// <summary>
        /// This is used when the node sits directly on the main graph. The sub graph parent is
        /// checked first when both are set.
        /// </summary>
        internal GraphControl ParentGraphControl
        {
            get { return (GraphControl)GetValue(ParentGraphControlProperty); }
            set { SetValue(ParentGraphControlProperty, value); }
        }

        #endregion Properties

        #region Events
        
        #region Routed Events

        #region NodeDragStartedEvent

        /// <summary>
        ///  A bubbling routed event to propagate state of NodeDragStartedEvent
        /// </summary>
        internal static readonly RoutedEvent NodeDragStartedEvent   = EventManager.RegisterRoutedEvent("NodeDragStarted",     RoutingStrategy.Bubble, typeof(NodeDragStartedEventHandler),    typeof(DragNDropBaseNode));

        #endregion NodeDragStartedEvent

        #region NodeDraggingEvent

        /// <summary>
        ///  A bubbling routed event to propagate state of NodeDraggingEvent
        /// </summary>
        internal static readonly RoutedEvent NodeDraggingEvent      = EventManager.RegisterRoutedEvent("NodeDragging",          RoutingStrategy.Bubble, typeof(NodeDraggingEventHandler),       typeof(DragNDropBaseNode));

        #endregion NodeDraggingEvent

        #region NodeDragCompletedEvent

        /// <summary>
        ///  A bubbling routed event to propagate state of NodeDragCompletedEvent
        /// </summary>
        internal static readonly RoutedEvent NodeDragCompletedEvent = EventManager.RegisterRoutedEvent("NodeDragCompleted",   RoutingStrategy.Bubble, typeof(NodeDragCompletedEventHandler),  typeof(DragNDropBaseNode));

        #endregion NodeDragCompletedEvent

        #endregion Routed Events

        /// <summary>
        /// Event to notify that node was right clicked. Used to show context menu or other actions
        /// </summary>
        public event    RightClickNodedDelegate    OnNodeRightClicked;

        /// <summary>
        /// Event to notify that the Delete key was pressed on the node
        /// </summary>
        public event    DeleteKeyPressedDelegate    OnDeleteKeyPressed;

        #endregion Events

        #region CTOR

        /// <summary>
        /// Empty CTOR
        /// </summary>
        public DragNDropBaseNode() : this(Guid.Empty)
        {
        }

        /// <summary>
        /// CTOR that takes an Guid. Used for state restore of existing nodes on load
        /// </summary>
        /// <param name="nodeGuid"></param>
        public DragNDropBaseNode(Guid nodeGuid) : base(nodeGuid)
        {
            // Both flags start cleared, so the first move event cannot raise dragging events
            // before a left press has happened.
            _isDragging             = false;
            _isLeftMouseButtonDown  = false;
        }

        #endregion CTOR

        #region Node Front / Back methods

        /// <summary>
        /// Pull the Node to front of viewing stack, i.e. on top of others
        /// </summary>
        internal void BringToFront()
        {
            // A node with no parent graph keeps its current Z.
            if (ParentSubGraphControl == null && ParentGraphControl == null)
            {
                return;
            }

            // Z is set to the same value whichever parent is present. Only nodes that have a
            // parent are affected.
            if (ParentSubGraphControl != null)  Z =  2;
            
            else if (ParentGraphControl != null) Z = 2;
        }

        /// <summary>
        /// Pull the Node to back of viewing stack, i.e. below others
        /// </summary>
        internal void PushToBack()
        {
            if(ParentSubGraphControl == null && ParentGraphControl == null)
            {
                return;
            }

            // Z 0 places the node below nodes that BringToFront raised to 2.
            if (ParentSubGraphControl != null) Z = 0;

            else if (ParentGraphControl != null) Z = 0;
        }

        #endregion Node Front / Back methods

        #region Mouse & Key Capture & Events Logic

        /// <summary>
        /// Overrides OnMouseDown funtionality with the extra drag logic
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            // A node attached to neither parent has no coordinate space to work in, so all press
            // handling is skipped.
            if (ParentSubGraphControl == null && ParentGraphControl == null)
            {
                return;
            }


            // When a node has both parents, the sub graph takes precedence here, and the same
            // precedence is kept in OnMouseMove and OnMouseUp.
            if (ParentSubGraphControl != null)
            {
                // We handle only the left mouse button
                if (e.ChangedButton == MouseButton.Left)
                {
                    // The start point is taken in the parent graph's coordinates, which are the
                    // same coordinates OnMouseMove uses, so deltas stay consistent while the node
                    // itself moves.
                    _lastMousePoint = e.GetPosition(ParentSubGraphControl);

                    // Remember if the Control key is down for multiselection
                    if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
                        _isLeftMouseAndControlDown = true;
                    else
                    {
                        // On a press without Control, the selection is only widened or replaced.
                        // When this node is already part of a multi-selection, that selection is
                        // kept so the whole group can be dragged; it is narrowed on mouse-up only
                        // if no drag took place.
                        _isLeftMouseAndControlDown = false;

                        // Prior to starting drag make sure that this node gets selected
                        if(ParentSubGraphControl.SelectedNodes != null)
                        {
                            // if no Nodes are selected - select this one
                            if(ParentSubGraphControl.SelectedNodes.Count ==0)
                            {
                                base.IsSelected  =true;
                            }
                            // if the Node under mouse is not one of selected - clear selection and select current
                            else if(!ParentSubGraphControl.SelectedNodes.Contains(this))
                            {
                                // The old selection is cleared before this node is marked, so
                                // after a press on an unselected node it is the only one selected.
                                ParentSubGraphControl.SelectedNodes.Clear();
                                base.IsSelected  =true;
                            }
                        }
                    }

                    // This flag arms the drag threshold check in OnMouseMove and the click
                    // handling in OnMouseUp.
                    _isLeftMouseButtonDown = true;
                    e.Handled = true;
                }
            }

            else if (ParentGraphControl != null )
            {
                // We handle only the left mouse button
                if (e.ChangedButton == MouseButton.Left)
                {
                    _lastMousePoint = e.GetPosition(ParentGraphControl);

                    // Remember if the Control key is down for multiselection
                    if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
                        _isLeftMouseAndControlDown = true;
                    else
                    {
                        _isLeftMouseAndControlDown = false;

                        // Prior to starting drag make sure that this node gets selected
                        if(ParentGraphControl.SelectedNodes != null)
                        {
                            // if no Nodes are selected - select this one
                            if(ParentGraphControl.SelectedNodes.Count ==0)
                            {
                                base.IsSelected  =true;
                            }
                            // if the Node under mouse is not one of selected - clear selection and select current
                            else if(!ParentGraphControl.SelectedNodes.Contains(this))
                            {
                                ParentGraphControl.SelectedNodes.Clear();
                                base.IsSelected  =true;
                            }
                        }

                        // node is selected --> set Focus so Events can bubble correctly and Keydown events are handled.
                        this.Focus();
                    }
                    _isLeftMouseButtonDown = true;
                    e.Handled = true;
                }

                // Logic to handle Right Mouse Button down
                // only if the Graph object is editable and the right mouse button is down
                else if (e.ChangedButton == MouseButton.Right && ParentGraphControl.IsGraphEditable && e.ChangedButton == MouseButton.Right)   
                {
                    // Right-click notification is only raised for nodes placed directly on the
                    // main graph, and only while that graph allows editing.
                    RightMouseButtonDownLogic();
                }
            }
        }

        /// <summary>
        /// Overriden Mouse Move operation to implement the drag logic
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (ParentSubGraphControl == null && ParentGraphControl == null)
            {
                return;
            }

            // Calculate position of the cursor at every event change.
            Point mousePoint;

            // get position of the mouse on the gird
            if (ParentSubGraphControl != null)
            {
                mousePoint = e.GetPosition(ParentSubGraphControl);
            }

            else
            {
                mousePoint = e.GetPosition(ParentGraphControl);
            }

            // If draggin was already in affect and position of the Node is changed, notifiy everybody who listens.
            if (_isDragging)
            {
                // The delta is measured from the previous move event, not from where the press
                // happened, so listeners receive step-by-step offsets that they must add up
                // themselves. Nothing is raised when the delta is zero.
                Vector deltaMouse = mousePoint - _lastMousePoint;
                if (deltaMouse.X != 0 || deltaMouse.Y != 0)
                {
                    // Update last position of the mouse. When the node will changed by adjusting Node's position (see below) this event will be repeatedly fired.
                    _lastMousePoint = mousePoint;

                    // Raising "Dragging" Event to notify others who is listenning
                    RaiseEvent(new NodeDraggingEventArgs(NodeDraggingEvent, this, new List<DragNDropBaseNode>() { this }, deltaMouse.X, deltaMouse.Y));
                }
            }
            // otherwise check if our left mouse button is down and if the thresholds are met. If yes then fire the event to indicate start of Drag.
            else if (_isLeftMouseButtonDown)
            {
                // verify that the layout is editable
                if ((ParentSubGraphControl != null && ParentSubGraphControl.IsLayoutEditable) || (ParentGraphControl != null && ParentGraphControl.IsLayoutEditable))
                {
                    // figure out delta
                    Vector dragTreshold = mousePoint - _lastMousePoint;
                    // Length of a Vector is never negative, so the Abs does not change it. The
                    // threshold is a straight-line distance: a move of (3,4) gives 5, which is not
                    // above DRAG_THRESHOLD and does not start a drag, while (4,4) gives about 5.66
                    // and does.
                    double dragDistance = Math.Abs(dragTreshold.Length);

                    if (dragDistance > DRAG_THRESHOLD)
                    {
                        // Fire DragStart event to notify everybody who is listening
                        NodeDragStartedEventArgs nodeDragStartedEventArgs = new NodeDragStartedEventArgs(NodeDragStartedEvent, this, new List<DragNDropBaseNode>() { this });
                        // RaiseEvent returns only after every handler on the bubble route has run,
                        // so Cancel can be read straight afterwards to see whether any of them
                        // vetoed the drag.
                        RaiseEvent(nodeDragStartedEventArgs);

                        // If anybody - i.e. SubGraph control that is hosting this graph - vetoed dragitemStarted event - do not initiate node drag
                        if (nodeDragStartedEventArgs.Cancel)
                        {
                            // After a veto both press flags are cleared, so further moves cannot
                            // retry the drag and the later mouse-up is not treated as a click.
                            // Selection stays as it was set on mouse-down.
                            _isLeftMouseButtonDown = false;
                            _isLeftMouseAndControlDown = false;
                            return;
                        }

                        // Set a capture on the mouse, so that even if mouse goes outside of Node boundires, the notificaitons are still routed to this node until draging is completed
                        _isDragging = true;        
                        // _isDragging is set before the capture. CaptureMouse keeps move and up
                        // events coming to this node even when the cursor leaves its bounds, which
                        // OnMouseUp needs in order to end the drag.
                        CaptureMouse();
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Overriden Mouse Up operation to implement the drag logic
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);

            // if left mouse button was down - i.e. dragging was started or was about to start - finish Dragging
            if (_isLeftMouseButtonDown)
            {
                // if previously mouse capturing was already started - stop drag logic 
                if (_isDragging)
                {
                    // Raise Drag Complete event, who listens will do appropriate actions
                    RaiseEvent(new NodeDragCompletedEventArgs(NodeDragCompletedEvent, this, new List<DragNDropBaseNode>() { this }));

                    // Let go of the mouse
                    ReleaseMouseCapture();
                    // Clearing this means the click-selection branch below is skipped for a press
                    // that ended a drag.
                    _isDragging = false;
                }

                else
                {
                    // this is executed only if there is no dragging - i.e. a real "Mouse Click" on a Node
                    if (ParentSubGraphControl != null)
                    {
                        // toggles selection with Control, otherwise selects only this node
                        if (_isLeftMouseAndControlDown)
                        {
                            // With Control held, a click without a drag flips this node's
                            // selection and leaves the other nodes alone. Mouse-down skipped
                            // selection when Control was down, so this is the only place a
                            // Control-click changes it.
                            IsSelected = !IsSelected;
                        }
                        else if (ParentSubGraphControl.SelectedNodes != null && (ParentSubGraphControl.SelectedNodes.Count != 1 || ParentSubGraphControl.SelectedNodes[0] != this))
                        {
                            ParentSubGraphControl.SelectedNodes.Clear();
                            IsSelected = true;
                        }
                    }

                    else if (ParentGraphControl != null)
                    {
                        if (_isLeftMouseAndControlDown)
                        {
                            IsSelected = !IsSelected;
                        }
                        else if (ParentGraphControl.SelectedNodes != null)
                        {
                            // A plain click, with no drag, narrows the selection to this node
                            // alone. It does nothing when this node is already the only one
                            // selected, and it also collapses a multi-selection that mouse-down
                            // kept so that a group drag could happen.
                            if(ParentGraphControl.SelectedNodes.Count != 1 || ParentGraphControl.SelectedNodes[0] != this)
                            {
                                ParentGraphControl.SelectedNodes.Clear();
                                IsSelected = true;
                            }
                        }
                    }
                }

                // reset Node variables,set its state to Normal
                _isLeftMouseButtonDown = false;
                // All press state is reset only when this node saw the matching left press.
                // Releases that began elsewhere fall through without being handled.
                _isLeftMouseAndControlDown = false;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Overrides KeyDown events, if in override needed.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            switch (e.Key)
            {
                // deletes the node, if the graph is editable
                case System.Windows.Input.Key.Delete :
                    // The Delete notification needs a listener, a main-graph parent and an
                    // editable graph. The node only receives this key while it has keyboard focus,
                    // which mouse-down gives it on the main graph.
                    if (OnDeleteKeyPressed != null && ParentGraphControl != null && ParentGraphControl.IsGraphEditable)
                {
                    OnDeleteKeyPressed(new DeleteKeyEventArgs(this));
                }
                break;
            }
        }

        #endregion Mouse Capture & Events Logic

        #region Notification logic

        /// <summary>
        /// This method is for Logic to handle Right Mouse Button down
        /// </summary>
        private void RightMouseButtonDownLogic()
        {
            if (OnNodeRightClicked != null)
            {
                OnNodeRightClicked(new RightClickNodeEventArgs(this));
            }
        }

        #endregion Notification logic
    }
}
