using System;
using obviro.mm.avt.DragNDropGraphControl.Interfaces;

namespace obviro.mm.avt.DragNDropGraphControl.Controls
{
    public class AddedNodeEventArgs : EventArgs
    {
        private INode _addedNode;

        public INode AddedNode
        {
            get
            {
                return _addedNode;
            }
        }

        /// <summary>
        /// Set by a handler to let the graph add the dropped node.
        /// </summary>
        public bool AdditionPermitted
        {
            get;
            set;
        }

        public AddedNodeEventArgs(INode addedNode)
        {
            _addedNode = addedNode;
        }
    }
}
