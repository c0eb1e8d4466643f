/*
 * Usecase info with its subgraphs and their connections; CompareTo returns an overall DIFF_CODE
 * and fills two out maps that give DIFF_TYPE values keyed by subgraph and by subgraph connection.
 */
using System.Collections.Generic;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace obviro.mm.avt.UtilityLib.GraphDefinitionNS
{
    
    public interface IUseCaseGraphData
    {
        IUsecaseInfo UsecaseInfo { get; }
         
        IList<ISubGraphData> SubGraphsList { get; }

        IList<ISubGraphConnectionInfo> SubGraphConnectionList { get; }

        DIFF_CODE CompareTo(
            IUseCaseGraphData other,
            out Dictionary<ISubGraphData, DIFF_TYPE> subgraphToDiffTypeMap,
            out Dictionary<ISubGraphConnectionInfo, DIFF_TYPE> sgtConnToDIffTypeMap);
    }
}
