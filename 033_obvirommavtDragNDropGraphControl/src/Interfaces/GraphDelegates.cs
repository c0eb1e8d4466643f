using obviro.mm.avt.DragNDropGraphControl.Controls;

namespace obviro.mm.avt.DragNDropGraphControl.Interfaces
{
    /// <summary>
    /// Raised when the nodes or connections of a graph have changed.
    /// </summary>
    public delegate void GraphModifiedDelegate();

    /// <summary>
    /// Raised when a node is dropped on the graph; the node is added only if a handler sets
    /// AdditionPermitted.
    /// </summary>
    public delegate void AddNodeRequestedDelegate(AddedNodeEventArgs addedNodeEventArgs);

    /// <summary>
    /// Raised when Delete is pressed on a selected node of an editable graph.
    /// </summary>
    public delegate void DeleteKeyPressedDelegate(DeleteKeyEventArgs deleteKeyEventArgs);
}
