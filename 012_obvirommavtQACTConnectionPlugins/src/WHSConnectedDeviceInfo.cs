/*
 * Carries one listed WHS device: the index and name given to the constructor, the connection type,
 * and the owning plugin and configuration, which code in this assembly sets after construction.
 */
using obviro.mm.avt.QACT.ConnectionManager;

namespace obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin
{
    public class WHSConnectedDeviceInfo : IConnectedDeviceInfo
    {
        public int DeviceIndex { get; private set; }

        public WHSConnectedDeviceInfo(int phoneIndex, string strPhoneName, CONNECTION_TYPE connType)
        {
            this.DeviceIndex = phoneIndex;
            this.DeviceName = strPhoneName;
            this.ConnectionType = connType;
        }
        public string DeviceName { get; internal set; }
        public CONNECTION_TYPE ConnectionType { get; internal set; }
        public string ConnectionInfo { get; internal set; }
        public IBaseConnectionPlugin ConnectionPluginRef { get; internal set; }
        public IPluginConfiguration PluginConfiguration { get; internal set; }
    }
}
