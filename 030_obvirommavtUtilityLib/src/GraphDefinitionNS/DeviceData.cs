/*
 * Holds an immutable pair of device id and name. Equality compares both values, while the hash
 * uses the id alone, so two equal devices always hash alike.
 */
using System;

namespace obviro.mm.avt.UtilityLib.GraphDefinitionNS
{
  public class DeviceData: IDeviceData, IEquatable<IDeviceData>
  {
    private uint m_deviceId;
    private string m_deviceName;

    public uint DeviceId
    {
      get { return m_deviceId; }
    }
    public string DeviceName
    {
      get { return m_deviceName; }
    }
    public DeviceData(uint id, string name)
    {
      m_deviceId = id;
      m_deviceName = name;
    }

    public bool Equals(IDeviceData other)
    {
      if (this.DeviceId == other.DeviceId && this.DeviceName.Equals(other.DeviceName))
      {
        return true;
      }
      return false;
    }

    public override int GetHashCode()
    {
      return (int)this.DeviceId;
    }

    public override bool Equals(Object obj)
    {
      // Requires the exact same runtime type, so an instance of a subclass never equals a
      // DeviceData through this overload.
      if (obj == null || obj.GetType() != this.GetType())
      {
        return false;
      }
      return this.Equals(obj as IDeviceData);
    }
  }
}
