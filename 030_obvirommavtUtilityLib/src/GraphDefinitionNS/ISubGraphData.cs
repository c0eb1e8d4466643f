namespace obviro.mm.avt.UtilityLib.GraphDefinitionNS
{
    using ModuleDefinitionNS;
    using System.Collections.Generic;

    /// <summary>
    /// A subgraph's modules and the module-to-module connections inside it. Connections to other
    /// subgraphs are held by ISubGraphConnectionInfo instead.
    /// </summary>
    public interface ISubGraphData
    {
        /// <summary>
        /// Gets the sub graph id.
        /// </summary>
        uint SubGraphId { get; }

        /// <summary>
        /// Sub graph instance name
        /// </summary>
        string SubGraphName { get; }

        /// <summary>
        /// List of Module information within the sub graph.
        /// </summary>
        IList<IModuleData> ModuleList { get; }

        /// <summary>
        /// List of Module connections within the sub graph.
        /// </summary>
        IList<IModuleConnectionInfo> ModuleConnectionList { get; }

        /// <summary>
        /// Compares with this instance.
        /// </summary>
        /// <param name="other">
        /// The other <see cref="ISubGraphData"/>.
        /// </param>
        /// <returns>
        /// <see cref="DIFF_CODE"/> indicating actual differences.
        /// </returns>
        DIFF_CODE CompareTo(ISubGraphData other);

        /// <summary>
        /// Gets difference map between the 2 <see cref="ISubGraphData"/> instances.
        /// </summary>
        /// <param name="other">
        /// The other <see cref="ISubGraphData"/> instance.
        /// </param>
        /// <param name="subgraphToDiffTypeMap">
        /// Contains the map between <see cref="IModuleData"/> instance and
        /// <see cref="DIFF_TYPE"/>.
        /// </param>
        /// <param name="sgtConnToDIffTypeMap">
        /// Contains the map between <see cref="IModuleConnectionInfo"/> instances and
        /// <see cref="DIFF_TYPE"/>.
        /// </param>
        /// <returns>
        /// <see cref="bool"/> indicating if there are actual differences.
        /// <para><c>TRUE</c>: if there are actual difference.</para>
        /// <para><c>FALSE</c>: if there are no actual difference.</para>
        /// </returns>
        bool GetDifferences(
            ISubGraphData other, 
            out Dictionary<IModuleData, DIFF_TYPE> subgraphToDiffTypeMap, 
            out Dictionary<IModuleConnectionInfo, DIFF_TYPE> sgtConnToDIffTypeMap);
    }
}
