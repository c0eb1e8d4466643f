/*
 * Holds one subgraph: an id, a name, the module instances in it and the connections between them.
 * Modules and connections enter only through the two Add methods, which refuse entries already
 * present, and both lists are read as fresh copies. CompareTo reduces the first difference from
 * another subgraph to one code, while GetDifferences classifies every module and connection on
 * both sides. In both, modules are paired by ModuleId and connections by connection equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace obviro.mm.avt.UtilityLib.GraphDefinitionNS
{
  public class SubGraphData : ISubGraphData
  {
    public uint SubGraphId
    {
      get;
      private set;
    }

    public string SubGraphName
    {
      get;
      private set;
    }

    private List<ModuleData> m_moduleDataList;
    public IList<IModuleData> ModuleList
    {
      get
      {
        return new List<IModuleData>(m_moduleDataList.Cast<IModuleData>());
      }
    }

    private List<ModuleConnectionInfo> m_moduleConnectionsList;
    public IList<IModuleConnectionInfo> ModuleConnectionList
    {
      get
      {
        return new List<IModuleConnectionInfo>(m_moduleConnectionsList.Cast<IModuleConnectionInfo>());
      }
    }

    public SubGraphData(uint subGraphId, string subGraphName)
    {
      this.SubGraphId = subGraphId;
      this.SubGraphName = subGraphName;

      this.m_moduleDataList = new List<ModuleData>();
      this.m_moduleConnectionsList = new List<ModuleConnectionInfo>();
    }

    /// <summary>
    /// Contains uses ModuleData's own equality, which the class does not override. It therefore
    /// refuses the same object added twice, but not a second module with equal ids.
    /// </summary>
    public bool AddModuleData(ModuleData moduleData)
    {
      if (m_moduleDataList.Contains(moduleData))
      {
        return false;
      }
      m_moduleDataList.Add(moduleData);
      return true;
    }

    /// <summary>
    /// Contains relies on ModuleConnectionInfo equality over all six ids, so a second connection
    /// with identical ids is refused and false is returned.
    /// </summary>
    public bool AddModuleConnection(ModuleConnectionInfo moduleConnectionInfo)
    {
      if (m_moduleConnectionsList.Contains(moduleConnectionInfo))
      {
        return false;
      }
      m_moduleConnectionsList.Add(moduleConnectionInfo);
      return true;
    }

    /// <summary>
    /// Compare this object with given one (from ISubGraphData interface)
    /// </summary>
    /// <param name="other">the object to compare with</param>
    /// <returns>difference type</returns>
    public ModuleDefinitionNS.DIFF_CODE CompareTo(ISubGraphData other)
    {
      if (this.SubGraphId != other.SubGraphId)
      {
        return ModuleDefinitionNS.DIFF_CODE.SUBGRAPH_ID;
      }
      if (this.SubGraphName != other.SubGraphName)
      {
        return ModuleDefinitionNS.DIFF_CODE.SUBGRAPH_NAME;
      }
      // Checked before the per-module loop, which walks only this side, so that a surplus module
      // on the other side is still reported.
      if (ModuleList.Count != other.ModuleList.Count)
      {
        return ModuleDefinitionNS.DIFF_CODE.SUBGRAPH_MODULELIST_COUNT;
      }
      var moduleDiff = ModuleDefinitionNS.DIFF_CODE.SAME;
      foreach (IModuleData module in ModuleList)
      {
        // Modules are paired by ModuleId, not InstanceId. If several share a ModuleId, the first
        // one in the other list is used, and the module CompareTo then reports any instance id
        // difference.
        var otherMod = other.ModuleList.FirstOrDefault(X => X.ModuleId == module.ModuleId);
        if (otherMod == null)
        {
          moduleDiff = ModuleDefinitionNS.DIFF_CODE.SUBGRAPH_MODULE_MISSING;
          break;
        }
        moduleDiff = module.CompareTo(otherMod);
        if (moduleDiff != ModuleDefinitionNS.DIFF_CODE.SAME)
        {
          break;
        }
      }
      if (moduleDiff != ModuleDefinitionNS.DIFF_CODE.SAME)
      {
        return moduleDiff;
      }

      if (ModuleConnectionList.Count != other.ModuleConnectionList.Count)
      {
        return ModuleDefinitionNS.DIFF_CODE.SUBGRAPH_MODULE_CONNECTIONLIST_COUNT;
      }

      foreach (IModuleConnectionInfo connection in ModuleConnectionList)
      {
        // IndexOf finds the other connection through equality, so a connection whose ids changed
        // shows up as SUBGRAPH_CONNECTION_MISSING rather than as a field-level code.
        var index = other.ModuleConnectionList.IndexOf(connection);
        if (index == -1)
        {
          moduleDiff = ModuleDefinitionNS.DIFF_CODE.SUBGRAPH_CONNECTION_MISSING;
          break;
        }
        var otherConnection = other.ModuleConnectionList[index];
        moduleDiff = connection.CompareTo(otherConnection);
        if (moduleDiff != ModuleDefinitionNS.DIFF_CODE.SAME)
        {
          break;
        }
      }
      if (moduleDiff != ModuleDefinitionNS.DIFF_CODE.SAME)
      {
        return moduleDiff;
      }
      return ModuleDefinitionNS.DIFF_CODE.SAME;
    }

    /// <summary>
    /// Returns true whenever it returns. Every module and connection here is tagged NEW when other
    /// has no counterpart, or SAME or DIFFERENT when it has one. Every entry of other that has no
    /// counterpart here is tagged NOT_FOUND. For example, ModuleIds 1 and 2 here and 2 and 3 in
    /// other give 1 NEW, 2 SAME or DIFFERENT, and other's 3 NOT_FOUND.
    /// </summary>
    public bool GetDifferences (ISubGraphData other,
                                out Dictionary<IModuleData, ModuleDefinitionNS.DIFF_TYPE> moduleToDiffTypeMap,
                                out Dictionary<IModuleConnectionInfo, ModuleDefinitionNS.DIFF_TYPE> moduleConnToDIffTypeMap)
    {
      moduleToDiffTypeMap = new Dictionary<IModuleData, ModuleDefinitionNS.DIFF_TYPE>();
      moduleConnToDIffTypeMap = new Dictionary<IModuleConnectionInfo, ModuleDefinitionNS.DIFF_TYPE>();
      
      foreach (IModuleData module in ModuleList)
      {
        var otherMod = other.ModuleList.FirstOrDefault(X => X.ModuleId == module.ModuleId);
        if (otherMod == null)
        {
          moduleToDiffTypeMap.Add(module, ModuleDefinitionNS.DIFF_TYPE.NEW);
        }
        else if (module.CompareTo(otherMod) == ModuleDefinitionNS.DIFF_CODE.SAME)
        {
          moduleToDiffTypeMap.Add(module, ModuleDefinitionNS.DIFF_TYPE.SAME);
        }
        else
        {
          moduleToDiffTypeMap.Add(module, ModuleDefinitionNS.DIFF_TYPE.DIFFERENT);
        }
      }

      foreach (IModuleData otherModule in other.ModuleList)
      {
        var curMod = this.ModuleList.FirstOrDefault(X => X.ModuleId == otherModule.ModuleId);
        if (curMod == null)
        {
          moduleToDiffTypeMap.Add(otherModule, ModuleDefinitionNS.DIFF_TYPE.NOT_FOUND);
        }
      }


      foreach (IModuleConnectionInfo connection in ModuleConnectionList)
      {
        var index = other.ModuleConnectionList.IndexOf(connection);
        if (index == -1)
        {
          moduleConnToDIffTypeMap.Add(connection, ModuleDefinitionNS.DIFF_TYPE.NEW);
        }
        else
        {
          var otherConnection = other.ModuleConnectionList[index];
          if (connection.CompareTo(otherConnection) == ModuleDefinitionNS.DIFF_CODE.SAME)
          {
            moduleConnToDIffTypeMap.Add(connection, ModuleDefinitionNS.DIFF_TYPE.SAME);
          }
          else
          {
            moduleConnToDIffTypeMap.Add(connection, ModuleDefinitionNS.DIFF_TYPE.DIFFERENT);
          }
        }
      }

      // Connections from other are added here only when absent from this list, so their keys never
      // collide with those added by the loop above.
      foreach (IModuleConnectionInfo otherConnection in other.ModuleConnectionList)
      {
        var index = this.ModuleConnectionList.IndexOf(otherConnection);
        if (index == -1)
        {
          moduleConnToDIffTypeMap.Add(otherConnection, ModuleDefinitionNS.DIFF_TYPE.NOT_FOUND);
        }
      }

      return true;
    }
  }
}
