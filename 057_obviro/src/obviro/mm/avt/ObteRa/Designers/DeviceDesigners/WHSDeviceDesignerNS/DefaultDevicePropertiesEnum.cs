using ResourcesLibrary;

namespace obviro.mm.avt.ObteRa.Designers.DeviceDesigners.WHSDeviceDesignerNS
{
    /// <summary>
    /// Property IDs of the properties that the WHS device designer writes for a device: the IDs
    /// under which the session manager's DeviceProperties reads the device name
    /// (GetDeviceName), the direction (GetDirection), the paired RX devices and the channel
    /// configuration (GetChannelConfig).
    /// </summary>
    public enum DefaultDevicePropertiesEnum : uint
    {
        DEFAULT_DEVICE_NAME = ACDBV3DevicePropertyPIDS.DEVICE_NAME,
        DEFAULT_DEVICE_DIRECTION = ACDBV3DevicePropertyPIDS.DEVICE_DIRECTION_PID,
        DEFAULT_PAIRED_RX_DEVICES_LIST = ACDBV3DevicePropertyPIDS.DEVPAIR,
        DEFAULT_DEVICE_CHANNEL_CONFIG_INFO = ACDBV3DevicePropertyPIDS.DEVICE_CHANNELS_PID
    }
}
