using System.Collections.Generic;
using obviro.mm.avt.DragNDropGraphControl.Enums;

namespace obviro.mm.avt.DragNDropGraphControl.Interfaces
{
    /// <summary>
    /// Graph data passed to a sub-diagram through SetGraphData.
    /// </summary>
    public interface ISubGraphInfo
    {
        /// <summary>
        /// Fetches contained nodes
        /// </summary>
        /// <returns>List</returns>
        IList<INode> NodesList { get; }
        /// <summary>
        /// Fetches contained connections
        /// </summary>
        /// <returns>List</returns>
        IList<IConnection> ConnectionsList { get; }
        /// <summary>
        /// Returns subgraph unique id
        /// </summary>
        uint SubgraphId { get; }
        /// <summary>
        /// Returns Direction for the subgraph
        /// </summary>
        FlowDirection Direction { get; set; }

        /// <summary>
        /// Selects how nodes are laid out, alongside the flow direction.
        /// </summary>
        LayoutMode DrawMode { get; set; }
    }
}
