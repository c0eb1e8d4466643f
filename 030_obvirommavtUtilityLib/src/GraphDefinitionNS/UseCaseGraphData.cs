/*
 * Holds one use case graph: its use case info, a list of subgraphs kept unique by id and a list of
 * connections kept unique by equality. It also compares the graph with another one. The lists grow
 * only through the Add methods and are handed out as copies. CompareTo walks both sides and labels
 * every subgraph and connection as SAME, DIFFERENT, NEW (only here) or NOT_FOUND (only in the
 * other), and the code it returns is the first difference it meets.
 */
using System.Collections.Generic;
using System.Linq;

namespace obviro.mm.avt.UtilityLib.GraphDefinitionNS
{
  /// <summary>
  /// A use case graph: its subgraphs and the connections between them, plus comparison against
  /// another use case graph.
  /// </summary>
  public class UseCaseGraphData : IUseCaseGraphData
  {
    public IUsecaseInfo UsecaseInfo
    {
      get;
      private set;
    }

    private List<ISubGraphData> m_subGraphsList;
    /// <summary>
    /// Each read builds a new list, so changes made to it do not reach this graph.
    /// </summary>
    public IList<ISubGraphData> SubGraphsList
    {
      get
      {
        return new List<ISubGraphData>(m_subGraphsList);
      }
    }

    private List<ISubGraphConnectionInfo> m_subGraphConnectionList;
    public IList<ISubGraphConnectionInfo> SubGraphConnectionList
    {
      get
      {
        return new List<ISubGraphConnectionInfo>(m_subGraphConnectionList);
      }
    }

    public UseCaseGraphData(IUsecaseInfo usecaseInfo)
    {
      this.UsecaseInfo = usecaseInfo;
      this.m_subGraphsList = new List<ISubGraphData>();
      this.m_subGraphConnectionList = new List<ISubGraphConnectionInfo>();
    }

    /// <summary>
    /// A subgraph whose id is already present is not added again, and false is returned.
    /// </summary>
    public bool AddSubGraphData(SubGraphData subGraphData)
    {
      if (m_subGraphsList.Any(X => X.SubGraphId == subGraphData.SubGraphId))
      {
        return false;
      }
      m_subGraphsList.Add(subGraphData);
      return true;
    }

    /// <summary>
    /// Duplicates are found by the connection's equality, not by an id as for subgraphs.
    /// </summary>
    public bool AddSubGraphConnectionData(SubGraphConnectionInfo subGraphConnectionInfo)
    {
      if (m_subGraphConnectionList.Contains(subGraphConnectionInfo))
      {
        return false;
      }
      m_subGraphConnectionList.Add(subGraphConnectionInfo);
      return true;
    }

    public ModuleDefinitionNS.DIFF_CODE CompareTo(
        IUseCaseGraphData other,
        out Dictionary<ISubGraphData, ModuleDefinitionNS.DIFF_TYPE> subgraphToDiffTypeMap,
        out Dictionary<ISubGraphConnectionInfo, ModuleDefinitionNS.DIFF_TYPE> sgtConnToDIffTypeMap)
    {
      subgraphToDiffTypeMap = new Dictionary<ISubGraphData, ModuleDefinitionNS.DIFF_TYPE>();
      sgtConnToDIffTypeMap = new Dictionary<ISubGraphConnectionInfo, ModuleDefinitionNS.DIFF_TYPE>();
      // Each read of the other's lists builds a new copy, so they are read once.
      IList<ISubGraphData> otherSubGraphs = other.SubGraphsList;
      IList<ISubGraphConnectionInfo> otherConnections = other.SubGraphConnectionList;

      // Checks run in a fixed order: use case info, subgraph count, each subgraph in this list's
      // order, connection count, then each connection. The result changes only while it is still
      // SAME, so the earliest difference is the one returned.
      var result = UsecaseInfo.CompareTo(other.UsecaseInfo);
      if (result == ModuleDefinitionNS.DIFF_CODE.SAME && m_subGraphsList.Count != otherSubGraphs.Count)
      {
        result = ModuleDefinitionNS.DIFF_CODE.USECASE_SUBGRAPH_COUNT;
      }

      // Example: this graph has subgraphs {1, 2}, the other has {2, 3}, and the use case is the
      // same. The counts match, 1 is NEW and sets USECASE_SUBGRAPH_MISSING, and 2 is compared. 3
      // is later marked NOT_FOUND, and the code stays USECASE_SUBGRAPH_MISSING.
      foreach (ISubGraphData subGraph in m_subGraphsList)
      {
        var otherSubGraph = otherSubGraphs.FirstOrDefault(X => X.SubGraphId == subGraph.SubGraphId);
        if (otherSubGraph == null)
        {
          subgraphToDiffTypeMap.Add(subGraph, ModuleDefinitionNS.DIFF_TYPE.NEW);
          if (result == ModuleDefinitionNS.DIFF_CODE.SAME)
          {
            result = ModuleDefinitionNS.DIFF_CODE.USECASE_SUBGRAPH_MISSING;
          }
          continue;
        }
        var subGraphDiff = subGraph.CompareTo(otherSubGraph);
        subgraphToDiffTypeMap.Add(subGraph, subGraphDiff == ModuleDefinitionNS.DIFF_CODE.SAME
                                              ? ModuleDefinitionNS.DIFF_TYPE.SAME
                                              : ModuleDefinitionNS.DIFF_TYPE.DIFFERENT);
        if (result == ModuleDefinitionNS.DIFF_CODE.SAME)
        {
          result = subGraphDiff;
        }
      }
      // Subgraphs found only in the other graph get NOT_FOUND in the map but leave the returned
      // code unchanged.
      foreach (ISubGraphData otherSubGraph in otherSubGraphs)
      {
        if (!m_subGraphsList.Any(X => X.SubGraphId == otherSubGraph.SubGraphId))
        {
          subgraphToDiffTypeMap.Add(otherSubGraph, ModuleDefinitionNS.DIFF_TYPE.NOT_FOUND);
        }
      }

      if (result == ModuleDefinitionNS.DIFF_CODE.SAME && m_subGraphConnectionList.Count != otherConnections.Count)
      {
        result = ModuleDefinitionNS.DIFF_CODE.USECASE_SUBGRAPH_CONNECTION_COUNT;
      }
      foreach (ISubGraphConnectionInfo connection in m_subGraphConnectionList)
      {
        // Matched by equality through IndexOf; the first equal connection in the other list is the
        // one compared.
        var index = otherConnections.IndexOf(connection);
        if (index == -1)
        {
          sgtConnToDIffTypeMap.Add(connection, ModuleDefinitionNS.DIFF_TYPE.NEW);
          if (result == ModuleDefinitionNS.DIFF_CODE.SAME)
          {
            result = ModuleDefinitionNS.DIFF_CODE.SUBGRAPH_CONNECTION_MISSING;
          }
          continue;
        }
        var connectionDiff = connection.CompareTo(otherConnections[index]);
        sgtConnToDIffTypeMap.Add(connection, connectionDiff == ModuleDefinitionNS.DIFF_CODE.SAME
                                               ? ModuleDefinitionNS.DIFF_TYPE.SAME
                                               : ModuleDefinitionNS.DIFF_TYPE.DIFFERENT);
        if (result == ModuleDefinitionNS.DIFF_CODE.SAME)
        {
          result = connectionDiff;
        }
      }
      // As for subgraphs, connections found only in the other graph are labelled without changing
      // the code.
      foreach (ISubGraphConnectionInfo otherConnection in otherConnections)
      {
        if (!m_subGraphConnectionList.Contains(otherConnection))
        {
          sgtConnToDIffTypeMap.Add(otherConnection, ModuleDefinitionNS.DIFF_TYPE.NOT_FOUND);
        }
      }
      return result;
    }
  }
}
