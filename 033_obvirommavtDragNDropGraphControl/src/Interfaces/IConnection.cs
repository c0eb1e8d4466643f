namespace obviro.mm.avt.DragNDropGraphControl.Interfaces
{
    /// <summary>
    /// A directed link from a port of one node to a port of another.
    /// </summary>
    public interface IConnection
    {
        INode SourceNode { get; }
        IPort SourcePort { get; }
        INode DestinationNode { get; }
        IPort DestinationPort { get; }
    }
}
