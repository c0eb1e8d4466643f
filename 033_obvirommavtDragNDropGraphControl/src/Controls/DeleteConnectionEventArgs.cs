using System;

namespace obviro.mm.avt.DragNDropGraphControl.Controls
{
    /// <summary>
    /// Event argument class that contains the parameters for
    /// deleting a connection.
    /// </summary>
    public class DeleteConnectionEventArgs:EventArgs
    {
        /// <summary>
        /// Set once in the constructor and read only. DeletePermitted stays writable so that a
        /// handler can change it.
        /// </summary>
        private ConnectionListBoxItem _deletedConnection;
        /// <summary>
        /// Gets the connection list box item representing the connection that should
        /// be deleted.
        /// </summary>
        /// <value>The connection to be deleted.</value>
        public ConnectionListBoxItem DeletedConnection
        {
            get
            {
                return _deletedConnection;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether deleting the connection is permitted.
        /// </summary>
        /// <value><c>true</c> if delete permitted; otherwise, <c>false</c>.</value>
        public bool DeletePermitted
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the DeleteConnectionEventArgs class.
        /// </summary>
        /// <param name="deletedConnection">The deleted connection.</param>
        public DeleteConnectionEventArgs(ConnectionListBoxItem deletedConnection)
        {
            _deletedConnection = deletedConnection;
        }
    }
}
