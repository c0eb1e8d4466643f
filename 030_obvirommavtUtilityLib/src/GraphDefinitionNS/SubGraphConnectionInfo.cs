/*
 * Describes a link between a port in one subgraph and a port in another. Each end is identified by
 * its subgraph, module, instance and port id. All eight fields are set once in the constructor.
 * Equals requires every field to match, while CompareTo returns the first field that differs, in
 * its own fixed order.
 */
using System;

namespace obviro.mm.avt.UtilityLib.GraphDefinitionNS
{
  public class SubGraphConnectionInfo : ISubGraphConnectionInfo, IEquatable<ISubGraphConnectionInfo>
  {
    public UInt32 SubGraphId
    {
      get;
      private set;
    }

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

    public ushort PortId
    {
      get;
      private set;
    }

    public UInt32 RemoteSubGraphId
    {
      get;
      private set;
    }

    public ushort RemoteInstanceId
    {
      get;
      private set;
    }

    public UInt32 RemoteModuleId
    {
      get;
      private set;
    }

    public ushort RemotePortId
    {
      get;
      private set;
    }

    public SubGraphConnectionInfo(
      UInt32 subGraphId,
      UInt32 mid, ushort iid,
      ushort portid,
      UInt32 remoteSubGraphId,
      UInt32 remoteMid, ushort remoteIid,
      ushort remotePortId)
    {
      this.SubGraphId = subGraphId;

      this.ModuleId = mid;
      this.InstanceId = iid;
      this.PortId = portid;

      this.RemoteSubGraphId = remoteSubGraphId;
      this.RemoteModuleId = remoteMid;
      this.RemoteInstanceId = remoteIid;
      this.RemotePortId = remotePortId;
    }

    /// <summary>
    /// The runtime type is not checked; any implementation carrying the same eight values counts as
    /// equal.
    /// </summary>
    public bool Equals(ISubGraphConnectionInfo other)
    {
      if (this.SubGraphId == other.SubGraphId && this.ModuleId == other.ModuleId && this.InstanceId == other.InstanceId && this.PortId == other.PortId
        && this.RemoteSubGraphId == other.RemoteSubGraphId && this.RemoteModuleId == other.RemoteModuleId && this.RemoteInstanceId == other.RemoteInstanceId && this.RemotePortId == other.RemotePortId)
      {
        return true;
      }
      return false;
    }

    public ModuleDefinitionNS.DIFF_CODE CompareTo(ISubGraphConnectionInfo other)
    {
      // Both subgraph ids are checked before any module-level field. A connection moved to another
      // subgraph therefore reports a subgraph difference even if its module ids changed too. After
      // that, the source side precedes the target side, and each side goes instance, then module,
      // then port.
      if (this.SubGraphId != other.SubGraphId)
      {
        return ModuleDefinitionNS.DIFF_CODE.SUBGRAPH_CONNECTION_SOURCE_SUBGRAPH_ID;
      }
      if (this.RemoteSubGraphId != other.RemoteSubGraphId)
      {
        return ModuleDefinitionNS.DIFF_CODE.SUBGRAPH_CONNECTION_TARGET_SUBGRAPH_ID;
      }
      if (this.InstanceId != other.InstanceId)
      {
        return ModuleDefinitionNS.DIFF_CODE.SUBGRAPH_CONNECTION_SOURCE_INSTANCE_ID;
      }
      if (this.ModuleId != other.ModuleId)
      {
        return ModuleDefinitionNS.DIFF_CODE.SUBGRAPH_CONNECTION_SOURCE_MODULE_ID;
      }
      // A differing source port id yields SUBGRAPH_CONNECTION_SOUREC_PIN, the code paired with
      // PortId.
      if (this.PortId != other.PortId)
      {
        return ModuleDefinitionNS.DIFF_CODE.SUBGRAPH_CONNECTION_SOUREC_PIN;
      }
      if (this.RemoteInstanceId != other.RemoteInstanceId)
      {
        return ModuleDefinitionNS.DIFF_CODE.SUBGRAPH_CONNECTION_TARGET_INSTANCE_ID;
      }
      if (this.RemoteModuleId != other.RemoteModuleId)
      {
        return ModuleDefinitionNS.DIFF_CODE.SUBGRAPH_CONNECTION_TARGET_MODULE_ID;
      }
      if (this.RemotePortId != other.RemotePortId)
      {
        return ModuleDefinitionNS.DIFF_CODE.SUBGRAPH_CONNECTION_TARGET_PORT;
      }

      return ModuleDefinitionNS.DIFF_CODE.SAME;
    }
  }
}
