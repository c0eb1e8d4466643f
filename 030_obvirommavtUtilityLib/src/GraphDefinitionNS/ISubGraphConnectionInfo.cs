using System;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;

namespace obviro.mm.avt.UtilityLib.GraphDefinitionNS
{
    using ModuleDefinitionNS;
	
    /// <summary>
    /// A connection across subgraphs. Unlike IModuleConnectionInfo, both ends also carry a subgraph
    /// ID. Equality is through IEquatable, so these can key dictionaries.
    /// </summary>
    public interface ISubGraphConnectionInfo : IEquatable<ISubGraphConnectionInfo>
    {
        /// <summary>
        /// Sub Graph ID
        /// </summary>
        uint SubGraphId{get;}

        /// <summary>
        /// Source Module Instance ID
        /// </summary>
        ushort InstanceId { get; }
        
        /// <summary>
        /// Source Module ID
        /// </summary>
        uint ModuleId { get; }

        /// <summary>
        /// Source Port ID
        /// </summary>
        ushort PortId { get; }

        /// <summary>
        /// Target Sub Graph ID
        /// </summary>
        uint RemoteSubGraphId { get; }

        /// <summary>
        /// Target Module Instance ID
        /// </summary>
        ushort RemoteInstanceId { get; }

        /// <summary>
        /// Target Module ID
        /// </summary>
        uint RemoteModuleId { get; }

        /// <summary>
        /// Target Port ID
        /// </summary>
        ushort RemotePortId {get;}

        /// <summary>
        /// Returns SAME when all eight fields match, otherwise a SUBGRAPH_CONNECTION code naming a
        /// differing field.
        /// </summary>
        DIFF_CODE CompareTo(ISubGraphConnectionInfo other);
    }
}
