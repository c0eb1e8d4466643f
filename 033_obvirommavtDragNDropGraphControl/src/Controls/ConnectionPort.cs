/*
 * Makes a small WPF control that serves as a node's port in the drag and drop graph. A left press
 * captures the mouse and starts a drag, each move during the drag raises the dragging event, and
 * the release ends the capture and raises the completed event. On each layout pass the port
 * compares its top-left position in the graph control with the last one it saw and notifies only
 * when it has moved. Its node and graph are found by walking up the visual tree on each read.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using obviro.mm.avt.DragNDropGraphControl.Interfaces;
using obviro.mm.avt.DragNDropGraphControl.Utility;

namespace obviro.mm.avt.DragNDropGraphControl.Controls
{
    /// <summary>
    /// A port drawn on a node's ports canvas. Dragging out of it with the left button raises the
    /// ConnectorDrag routed events, with the port as OriginalSource, which the graph turns into a
    /// new connection. When the port moves relative to its graph, OnPortLocationUpdated lets the
    /// attached connections follow.
    /// </summary>
    public class ConnectionPort : Control, IPort
    {
        #region Routed Events
        /// <summary>
        /// Bubbling lets a handler on an ancestor, such as the graph, catch the events of any port
        /// below it.
        /// </summary>
        internal static readonly RoutedEvent ConnectorDragStartedEvent = EventManager.RegisterRoutedEvent("ConnectorDragStarted", RoutingStrategy.Bubble, typeof(ConnectionPortDragStartedEventHandler), typeof(ConnectionPort));
        internal static readonly RoutedEvent ConnectorDraggingEvent = EventManager.RegisterRoutedEvent("ConnectorDragging", RoutingStrategy.Bubble, typeof(ConnectionPortDraggingEventHandler), typeof(ConnectionPort));
        internal static readonly RoutedEvent ConnectorDragCompletedEvent = EventManager.RegisterRoutedEvent("ConnectorDragCompleted", RoutingStrategy.Bubble, typeof(ConnectionPortDragCompletedEventHandler), typeof(ConnectionPort));
        #endregion Routed Events

        #region Data Members
        /// <summary>
        /// Identity of the port: a new Guid unless one is passed in.
        /// </summary>
        private Guid _key;
        private Point _offsetPoint;
        /// <summary>
        /// True from the left press until the release, so moves made without a press raise nothing.
        /// </summary>
        private bool _isDragging;
        /// <summary>
        /// Last top-left position in graph coordinates. It is null until the first layout in a
        /// shown graph, so that first pass always notifies.
        /// </summary>
        private Point? _lastLocation;
        #endregion Data Members

        public event PortLocationUpdatedDelegate OnPortLocationUpdated;

        #region Constructors
        static ConnectionPort()
        {
            // Makes the port look up its default style by its own type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ConnectionPort), new FrameworkPropertyMetadata(typeof(ConnectionPort)));
        }

        public ConnectionPort() : this(Guid.NewGuid())
        {
        }

        public ConnectionPort(Guid portGuid)
        {
            _key = portGuid;
            Width = 8;
            Height = 8;
            LayoutUpdated += new EventHandler(ConnectionPort_LayoutUpdated);
        }
        #endregion Constructors

        #region IPort
        public Control GetControl()
        {
            return this;
        }

        public string AutomationId
        {
            get
            {
                return AutomationProperties.GetAutomationId(this);
            }
            set
            {
                AutomationProperties.SetAutomationId(this, value);
            }
        }

        public Guid Key
        {
            get
            {
                return _key;
            }
        }

        /// <summary>
        /// Position on the node as a fraction of the node's width and height.
        /// </summary>
        public Point OffsetPoint
        {
            get
            {
                return _offsetPoint;
            }
            set
            {
                _offsetPoint = value;
            }
        }
        #endregion IPort

        #region Parents
        /// <summary>
        /// Searched anew on each read, so it reflects the current visual tree and is null when no
        /// node is above the port.
        /// </summary>
        internal DragNDropBaseNode ParentDragNDropNode
        {
            get
            {
                return WpfUtility.FindVisualParentWithType<DragNDropBaseNode>(this);
            }
        }

        internal GraphControl ParentGraphControl
        {
            get
            {
                DragNDropBaseNode parentNode = ParentDragNDropNode;
                return parentNode != null ? parentNode.ParentGraphControl : null;
            }
        }

        /// <summary>
        /// Centre of the port in the coordinates of its graph control (of the port itself when it
        /// is in no graph).
        /// </summary>
        internal Point Hotspot
        {
            // Example: an 8 by 8 port has its centre at (4, 4), which is then turned into graph
            // coordinates.
            get
            {
                Point centre = new Point(ActualWidth / 2, ActualHeight / 2);
                GraphControl graphControl = ParentGraphControl;
                return graphControl != null ? TranslatePoint(centre, graphControl) : centre;
            }
        }
        #endregion Parents

        #region Mouse
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            _isDragging = true;
            // Capture keeps the move and release events coming to the port while the pointer is
            // outside it.
            CaptureMouse();
            RaiseEvent(new ConnectionPortDragStartedEventArgs(ConnectorDragStartedEvent, this));
            // Handled here so that the node under the port does not start a node drag.
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_isDragging)
            {
                RaiseEvent(new ConnectionPortDraggingEventArgs(ConnectorDraggingEvent, this));
                e.Handled = true;
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (_isDragging)
            {
                _isDragging = false;
                ReleaseMouseCapture();
                RaiseEvent(new ConnectionPortDragCompletedEventArgs(ConnectorDragCompletedEvent, this));
                e.Handled = true;
            }
        }
        #endregion Mouse

        private void ConnectionPort_LayoutUpdated(object sender, EventArgs e)
        {
            GraphControl graphControl = ParentGraphControl;
            // LayoutUpdated fires for layout passes anywhere in the tree. Without a graph or a
            // presentation source there is nothing to translate against.
            if (graphControl == null || PresentationSource.FromVisual(this) == null)
            {
                return;
            }
            Point location = TranslatePoint(new Point(0, 0), graphControl);
            // Notifying only on a real change keeps attached connections from being redrawn on
            // every unrelated layout pass.
            if (_lastLocation.HasValue && _lastLocation.Value == location)
            {
                return;
            }
            _lastLocation = location;
            if (OnPortLocationUpdated != null)
            {
                OnPortLocationUpdated(this);
            }
        }
    }
}
