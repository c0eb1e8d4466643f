/*
 * Carries the node that was selected when the event was raised; the node is fixed at construction
 * and can only be read.
 */
using System;
using obviro.mm.avt.DragNDropGraphControl.Interfaces;

namespace obviro.mm.avt.DragNDropGraphControl.Controls
{
    public class DeleteKeyEventArgs : EventArgs
    {
        private INode _selectedNode;

        public INode SelectedNode
        {
            get
            {
                return _selectedNode;
            }
        }

        public DeleteKeyEventArgs(INode selectedNode)
        {
            _selectedNode = selectedNode;
        }
    }
}
