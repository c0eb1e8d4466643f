/*
 * A device id and name; implementers must also supply IEquatable equality against other devices.
 */
using System;

namespace obviro.mm.avt.UtilityLib.GraphDefinitionNS
{
    public interface IDeviceData: IEquatable<IDeviceData>
    {
        uint DeviceId { get; }
        string DeviceName { get; }
    }
}
