/*
 * Handler signature that takes one INode, which the parameter names as the selected node.
 */
namespace obviro.mm.avt.DragNDropGraphControl.Interfaces
{
    public delegate void NodeSelectedDelegate(INode selectedNode);
}
