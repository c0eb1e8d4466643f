/*
 * Handler signature for ISubGraphControl.OnNodeDoubleClick; the handler receives an INode.
 */
namespace obviro.mm.avt.DragNDropGraphControl.Interfaces
{
    public delegate void MouseDoubleClickDelegate(INode nodeReference);
}
