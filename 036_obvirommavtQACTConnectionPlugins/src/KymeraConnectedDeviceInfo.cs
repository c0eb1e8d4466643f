using obviro.mm.avt.QACT.ConnectionManager;
namespace obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin
{
    /// <summary>
    /// Holds one connected device's details; the setters other than DeviceIndex are internal so
    /// tests can fill them in.
    /// </summary>
    public class KymeraConnectedDeviceInfo : IConnectedDeviceInfo
    {

        public KymeraConnectedDeviceInfo(int devIndex,string strDeviceName, CONNECTION_TYPE connType)
        {
            DeviceIndex = devIndex;
            DeviceName = strDeviceName;
            ConnectionType = connType;
        }
        /// <summary>
        /// Fixed at construction; other members of this assembly can't reassign it.
        /// </summary>
        public int DeviceIndex
        {
            get;
            private set;
        }

        public string DeviceName
        {
            get;
            /*set for unit testing purposes*/
            internal set;
        }

        public CONNECTION_TYPE ConnectionType
        {
            get;
            /*set for unit testing purposes*/
            internal set;
        }

        /// <summary>
        /// Not set by the constructor, so it stays null until assigned internally.
        /// </summary>
        public string ConnectionInfo
        {
            get;
            /*set for unit testing purposes*/
            internal set;
        }

        /// <summary>
        /// Left null after construction; whoever builds the object must set it before it is used.
        /// </summary>
        public IBaseConnectionPlugin ConnectionPluginRef
        {
            get;
            /*set for unit testing purposes*/
            internal set;
        }

        public IPluginConfiguration PluginConfiguration
        {
            get;
            /*set for unit testing purposes*/
            internal set;
        }
    }
}
