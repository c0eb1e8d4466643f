using System;
using obviro.mm.avt.DragNDropGraphControl.Enums;
using obviro.mm.avt.DragNDropGraphControl.Interfaces;

namespace obviro.mm.avt.DragNDropGraphControl.Controls
{
    /// <summary>
    /// Creates the drag and drop nodes that callers place on a graph control
    /// </summary>
    public static class NodesFactory
    {
        /// <summary>
        /// Returns a new node with the given Guid, drawn in the given shape
        /// </summary>
        public static INode GetNodeInstance(Guid nodeGuid, Shapes shape)
        {
            switch (shape)
            {
                case Shapes.Rounded:
                    return new RoundedNode(nodeGuid);
                default:
                    return new DragNDropBaseNode(nodeGuid);
            }
        }
    }
}
