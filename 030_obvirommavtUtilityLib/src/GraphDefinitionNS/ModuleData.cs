/*
 * Represents one placed instance of a module: its module id, name and ports, plus an instance id
 * and a metadata value. Port lists are handed out as fresh copies on every read, so callers cannot
 * add or remove ports through them. CompareTo checks the identity fields, then the port counts,
 * then each port matched by id, and returns the first difference it finds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace obviro.mm.avt.UtilityLib.GraphDefinitionNS
{
  public class ModuleData : IModuleData, IModuleInfo
  {
    public ushort InstanceId
    {
      get;
      private set;
    }

    public UInt32 ModuleId
    {
      get;
      private set;
    }

    public string ModuleName
    {
      get;
      private set;
    }

    private IList<IPort> m_inputPorts;
    public IList<IPort> InputPorts
    {
      get
      {
        return new List<IPort>(m_inputPorts.Cast<IPort>());
      }
    }

    private IList<IPort> m_outputPorts;
    public IList<IPort> OutputPorts
    {
      get
      {
        return new List<IPort>(m_outputPorts.Cast<IPort>());
      }
    }

    public ushort MetaData
    {
      get;
      private set;
    }

    /// <summary>
    /// Stores the given port lists themselves, so later changes the caller makes to those lists
    /// show through InputPorts and OutputPorts; the other constructor copies them instead.
    /// </summary>
    public ModuleData(UInt32 mid, ushort iid, string moduleName, ushort metaData, List<IPort> inputPorts, List<IPort> outputPorts)
    {
      this.ModuleId = mid;
      this.InstanceId = iid;
      this.ModuleName = moduleName;
      this.MetaData = metaData;
      this.m_inputPorts = inputPorts;
      this.m_outputPorts = outputPorts;
    }

    /// <summary>
    /// Takes module id, name and ports from the module description and adds the per-instance id and
    /// metadata.
    /// </summary>
    public ModuleData(IModuleInfo moduleInfo, ushort instanceId, ushort metaData)
    {
      this.InstanceId = instanceId;
      this.MetaData = metaData;
      this.ModuleId = moduleInfo.ModuleId;
      this.ModuleName = moduleInfo.ModuleName;
      this.m_inputPorts = new List<IPort>(moduleInfo.InputPorts);
      this.m_outputPorts = new List<IPort>(moduleInfo.OutputPorts);
    }

    /// <summary>
    /// Compare two module data.
    /// </summary>
    /// <param name="other"> module data to compare with</param>
    /// <returns>Difference type</returns>
    public ModuleDefinitionNS.DIFF_CODE CompareTo(IModuleData other)
    {
      if (InstanceId != other.InstanceId)
      {
        return ModuleDefinitionNS.DIFF_CODE.MODULE_INSTANCE_ID;
      }
      if (ModuleId != other.ModuleId)
      {
        return ModuleDefinitionNS.DIFF_CODE.MODULE_ID;
      }
      if (false == ModuleName.Equals(other.ModuleName))
      {
        return ModuleDefinitionNS.DIFF_CODE.MODULE_NAME;
      }
      // Equal counts, together with a match by id for every local port below, mean both sides
      // carry the same port ids, provided ids within each list are distinct.
      if (InputPorts.Count != other.InputPorts.Count)
      {
        return ModuleDefinitionNS.DIFF_CODE.MODULE_INPUT_PORTS_COUNT;
      }
      if (OutputPorts.Count != other.OutputPorts.Count)
      {
        return ModuleDefinitionNS.DIFF_CODE.MODULE_OUTPUT_PORTS_COUNT;
      }

      // Each local port is looked up in the other module by PortId rather than by position, so
      // port order does not matter; the first missing or differing port ends the comparison.
      foreach (Port inport in InputPorts)
      {
        var otherPort = other.InputPorts.FirstOrDefault(X => X.PortId == inport.PortId);
        if (otherPort == null)
        {
          return ModuleDefinitionNS.DIFF_CODE.MODULE_INPUT_PORT_MISSING;
        }
        var comp = inport.CompareTo(otherPort);
        if (comp != ModuleDefinitionNS.DIFF_CODE.SAME)
        {
          return comp;
        }
      }

      foreach (Port outport in OutputPorts)
      {
        var otherPort = other.OutputPorts.FirstOrDefault(X => X.PortId == outport.PortId);
        if (otherPort == null)
        {
          return ModuleDefinitionNS.DIFF_CODE.MODULE_OUTPUT_PORT_MISSING;
        }
        var comp = outport.CompareTo(otherPort);
        if (comp != ModuleDefinitionNS.DIFF_CODE.SAME)
        {
          return comp;
        }
      }

      return ModuleDefinitionNS.DIFF_CODE.SAME;
    }
  }
}
