/*
 * Describes a module type by its id, name, and input and output ports, without any instance id.
 * The constructor copies the given port lists, and each read of InputPorts or OutputPorts returns
 * a new list, so the stored lists cannot change from outside.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace obviro.mm.avt.UtilityLib.GraphDefinitionNS
{
  public class ModuleInfo : IModuleInfo
  {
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

    private List<Port> m_inputPorts;
    public IList<IPort> InputPorts
    {
      get
      {
        return new List<IPort>(m_inputPorts.Cast<IPort>());
      }
    }

    private List<Port> m_outputPorts;
    public IList<IPort> OutputPorts
    {
      get
      {
        return new List<IPort>(m_outputPorts.Cast<IPort>());
      }
    }

    public ModuleInfo(uint id, string name, List<Port> inports, List<Port> outports)
    {
      this.ModuleId = id;
      this.ModuleName = name;
      this.m_inputPorts = new List<Port>(inports);
      this.m_outputPorts = new List<Port>(outports);
    }

  }
}
