/*
 * Carries the node that was right-clicked when the event was raised; the node is fixed at
 * construction and can only be read.
 */
using System;
using obviro.mm.avt.DragNDropGraphControl.Interfaces;

namespace obviro.mm.avt.DragNDropGraphControl.Controls
{
    public class RightClickNodeEventArgs : EventArgs
    {
        private INode _rightClickedNode;

        public INode RightClickedNode
        {
            get
            {
                return _rightClickedNode;
            }
        }

        public RightClickNodeEventArgs(INode rightClickedNode)
        {
            _rightClickedNode = rightClickedNode;
        }
    }
}
