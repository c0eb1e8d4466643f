using System.Windows;

namespace obviro.mm.avt.DragNDropGraphControl.Controls
{
    public delegate void ConnectionPortDragStartedEventHandler(object sender, ConnectionPortDragStartedEventArgs e);
    public delegate void ConnectionPortDraggingEventHandler(object sender, ConnectionPortDraggingEventArgs e);
    public delegate void ConnectionPortDragCompletedEventHandler(object sender, ConnectionPortDragCompletedEventArgs e);

    /// <summary>
    /// Raised when the user starts dragging a new connection out of a port; the port is the
    /// OriginalSource.
    /// </summary>
    public class ConnectionPortDragStartedEventArgs : RoutedEventArgs
    {
        internal ConnectionPortDragStartedEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
        }
    }

    public class ConnectionPortDraggingEventArgs : RoutedEventArgs
    {
        internal ConnectionPortDraggingEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
        }
    }

    public class ConnectionPortDragCompletedEventArgs : RoutedEventArgs
    {
        internal ConnectionPortDragCompletedEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
        }
    }

    /// <summary>
    /// Raised by a connection when one of its ports has moved, so its line can follow.
    /// </summary>
    public delegate void ConnectionPortLocationUpdatedDelegate(ConnectionListBoxItem connection);
}
