/*
 * Defines the routed event arguments for dragging nodes on the graph control, one type each for
 * the start, the moves and the end of a drag. The delegate signatures pair each handler with its
 * argument type. All three share an abstract base that carries the dragged nodes. The started
 * arguments let a handler refuse the drag through Cancel. The dragging arguments carry the X and Y
 * movement of each step. All their constructors are internal, so only this assembly can create
 * them.
 */
using System.Collections.Generic;
using System.Windows;

namespace obviro.mm.avt.DragNDropGraphControl.Controls
{
    /// <summary>
    /// Handler signatures for the three drag events, in the order a drag raises them: started,
    /// dragging, completed.
    /// </summary>
    public delegate void NodeDragStartedEventHandler(object sender, NodeDragStartedEventArgs e);
    public delegate void NodeDraggingEventHandler(object sender, NodeDraggingEventArgs e);
    public delegate void NodeDragCompletedEventHandler(object sender, NodeDragCompletedEventArgs e);

    /// <summary>
    /// Base of the routed node drag events; Nodes are the nodes being dragged.
    /// </summary>
    public abstract class NodeDragEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Holds the list given to the constructor itself, not a copy.
        /// </summary>
        private List<DragNDropBaseNode> _nodes;

        /// <summary>
        /// Exposes that same list as an ICollection, so handlers see the list object the raiser
        /// passed in.
        /// </summary>
        public ICollection<DragNDropBaseNode> Nodes
        {
            get
            {
                return _nodes;
            }
        }

        /// <summary>
        /// Protected, so these arguments are created only through the three derived types below.
        /// </summary>
        protected NodeDragEventArgs(RoutedEvent routedEvent, object source, List<DragNDropBaseNode> nodes)
            : base(routedEvent, source)
        {
            _nodes = nodes;
        }
    }

    public class NodeDragStartedEventArgs : NodeDragEventArgs
    {
        /// <summary>
        /// Set by a handler to refuse the drag.
        /// </summary>
        public bool Cancel
        {
            get;
            set;
        }

        /// <summary>
        /// Cancel starts as false, so the drag goes ahead unless a handler sets it.
        /// </summary>
        internal NodeDragStartedEventArgs(RoutedEvent routedEvent, object source, List<DragNDropBaseNode> nodes)
            : base(routedEvent, source, nodes)
        {
        }
    }

    public class NodeDraggingEventArgs : NodeDragEventArgs
    {
        private double _horizontalChange;
        private double _verticalChange;

        /// <summary>
        /// Mouse movement along X since the last dragging event.
        /// </summary>
        public double HorizontalChange
        {
            get
            {
                return _horizontalChange;
            }
        }

        /// <summary>
        /// Mouse movement along Y since the last dragging event.
        /// </summary>
        public double VerticalChange
        {
            get
            {
                return _verticalChange;
            }
        }

        /// <summary>
        /// Both changes are stored exactly as the raiser passes them; nothing here scales, sums or
        /// checks them.
        /// </summary>
        internal NodeDraggingEventArgs(RoutedEvent routedEvent, object source, List<DragNDropBaseNode> nodes, double horizontalChange, double verticalChange)
            : base(routedEvent, source, nodes)
        {
            _horizontalChange = horizontalChange;
            _verticalChange = verticalChange;
        }
    }

    public class NodeDragCompletedEventArgs : NodeDragEventArgs
    {
        internal NodeDragCompletedEventArgs(RoutedEvent routedEvent, object source, List<DragNDropBaseNode> nodes)
            : base(routedEvent, source, nodes)
        {
        }
    }
}
