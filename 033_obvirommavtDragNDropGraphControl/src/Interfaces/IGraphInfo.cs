using System.Collections.Generic;
using obviro.mm.avt.DragNDropGraphControl.Enums;

namespace obviro.mm.avt.DragNDropGraphControl.Interfaces
{
    /// <summary>
    /// Graph data passed to a graph control through SetGraphData.
    /// </summary>
    public interface IGraphInfo
    {
        IList<INode> NodesList { get; }
        IList<IConnection> ConnectionsList { get; }
        FlowDirection Direction { get; set; }
        LayoutMode DrawMode { get; set; }
        string DisplayText { get; set; }
    }
}
