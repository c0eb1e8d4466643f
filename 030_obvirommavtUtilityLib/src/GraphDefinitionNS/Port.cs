/*
 * Names one port by a numeric id and a name. CompareTo reports a differing id first, then a
 * differing name, and otherwise SAME.
 */
using System;
using System.Linq;

namespace obviro.mm.avt.UtilityLib.GraphDefinitionNS
{
  public class Port : IPort
  {
    public UInt16 PortId
    {
      get;
      private set;
    }

    public string PortName
    {
      get;
      private set;
    }

    public Port(UInt16 portId, string portName)
    {
      this.PortId = portId;
      this.PortName = portName;
    }

    /// <summary>
    /// (from IPort interface)
    /// </summary>
    public ModuleDefinitionNS.DIFF_CODE CompareTo(IPort other)
    {
      if (this.PortId != other.PortId)
      {
        return ModuleDefinitionNS.DIFF_CODE.PORT_ID;
      }
      // string.Equals here is ordinal and case-sensitive, so names that differ only in case yield
      // PORT_NAME.
      if (false == this.PortName.Equals(other.PortName))
      {
        return ModuleDefinitionNS.DIFF_CODE.PORT_NAME;
      }
      return ModuleDefinitionNS.DIFF_CODE.SAME;
    }
  }
}
