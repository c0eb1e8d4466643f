/*
 * Describes one link from a port on a module instance to a port on another, as six immutable ids.
 * Equality, the == and != operators and the hash all use the same six fields, so instances can
 * serve as list entries and dictionary keys. CompareTo instead names the first field that differs,
 * in a fixed order. The two copy constructors build it from another connection or from a subgraph
 * connection.
 */
using System;
using System.Collections.Generic;

namespace obviro.mm.avt.UtilityLib.GraphDefinitionNS
{
  public class ModuleConnectionInfo : IModuleConnectionInfo, IEquatable<IModuleConnectionInfo>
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

    public ushort PortId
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

    public ModuleConnectionInfo(UInt32 mid, ushort iid, ushort portId, UInt32 remoteMid, ushort remoteIid, ushort remotePortId)
    {
      this.ModuleId = mid;
      this.InstanceId = iid;
      this.PortId = portId;
      this.RemoteModuleId = remoteMid;
      this.RemoteInstanceId = remoteIid;
      this.RemotePortId = remotePortId;
    }

    public ModuleConnectionInfo(IModuleConnectionInfo data)
    {
      ModuleId = data.ModuleId;
      InstanceId = data.InstanceId;
      PortId = data.PortId;
      RemoteModuleId = data.RemoteModuleId;
      RemoteInstanceId = data.RemoteInstanceId;
      RemotePortId = data.RemotePortId;
    }

    /// <summary>
    /// Only the module, instance and port ids on both ends are taken; neither subgraph id of the
    /// source is kept.
    /// </summary>
    public ModuleConnectionInfo(ISubGraphConnectionInfo data)
    {
      ModuleId = data.ModuleId;
      InstanceId = data.InstanceId;
      PortId = data.PortId;
      RemoteModuleId = data.RemoteModuleId;
      RemoteInstanceId = data.RemoteInstanceId;
      RemotePortId = data.RemotePortId;
    }

    public bool Equals(IModuleConnectionInfo other)
    {
      if ((ModuleId == other.ModuleId) && (InstanceId == other.InstanceId) && (PortId == other.PortId)
        && (RemoteModuleId == other.RemoteModuleId) && (RemoteInstanceId == other.RemoteInstanceId) && (RemotePortId == other.RemotePortId))
      {
        return true;
      }
      return false;
    }

    public override bool Equals(object obj)
    {
      // Through this overload only a ModuleConnectionInfo can be equal; any other implementation
      // is matched only by the typed Equals above.
      var other = obj as ModuleConnectionInfo;
      return other != null && Equals(other);
    }

    public override int GetHashCode()
    {
      // The list widens the ushort ids to UInt32 so that all six values go through one loop.
      List<UInt32> elements =
          new List<UInt32> { ModuleId, InstanceId,
                   PortId, RemoteModuleId,
                   RemoteInstanceId, RemotePortId};

      // Combines the ids in list order as hash = hash * 23 + id, starting at 17. For example,
      // ModuleId 1 and InstanceId 2 give 17*23+1 = 392, then 392*23+2 = 9018, before the remaining
      // four fields are added. Because order matters, swapped source and target ids usually hash
      // differently.
      int hash = 17;
      foreach (UInt32 element in elements)
      {
        hash = hash * 23 + element.GetHashCode();
      }
      return hash;
    }

    /// <summary>
    /// Two nulls are equal and a single null is unequal; otherwise the typed Equals compares all
    /// six fields.
    /// </summary>
    public static bool operator ==(ModuleConnectionInfo x, IModuleConnectionInfo y)
    {
      if (ReferenceEquals(x, null))
        return ReferenceEquals(y, null);

      if (ReferenceEquals(y, null))
        return ReferenceEquals(x, null);

      return x.Equals(y);
    }

    public static bool operator !=(ModuleConnectionInfo x, IModuleConnectionInfo y)
    {
      if (ReferenceEquals(x, null))
        return !ReferenceEquals(y, null);

      if (ReferenceEquals(y, null))
        return !ReferenceEquals(x, null);

      return !x.Equals(y);
    }


    /// <summary>
    /// Compares itself with object of same type. (from IModuleConnectionInfo interface)
    /// </summary>
    /// <param name="other">the object to compare itself with</param>
    /// <returns>the way object differ if they do; SAME otherwise</returns>
    public ModuleDefinitionNS.DIFF_CODE CompareTo(IModuleConnectionInfo other)
    {
      // Checks the source side before the target side, and on each side the instance id before the
      // module id before the port. When several fields differ, only the first in this order is
      // reported.
      if (this.InstanceId != other.InstanceId)
      {
        return ModuleDefinitionNS.DIFF_CODE.MODULE_CONNECTION_SOURCE_INSTANCE_ID;
      }
      else if (this.ModuleId != other.ModuleId)
      {
        return ModuleDefinitionNS.DIFF_CODE.MODULE_CONNECTION_SOURCE_MODULE_ID;
      }
      else if (this.PortId != other.PortId)
      {
        return ModuleDefinitionNS.DIFF_CODE.MODULE_CONNECTION_SOURCE_PORT;

      }
      else if (this.RemoteInstanceId != other.RemoteInstanceId)
      {
        return ModuleDefinitionNS.DIFF_CODE.MODULE_CONNECTION_TARGET_INSTANCE_ID;
      }
      else if (this.RemoteModuleId != other.RemoteModuleId)
      {
        return ModuleDefinitionNS.DIFF_CODE.MODULE_CONNECTION_TARGET_MODULE_ID;
      }
      else if (this.RemotePortId != other.RemotePortId)
      {
        return ModuleDefinitionNS.DIFF_CODE.MODULE_CONNECTION_TARGET_PORT;
      }
      return ModuleDefinitionNS.DIFF_CODE.SAME;
    }

  }
}
