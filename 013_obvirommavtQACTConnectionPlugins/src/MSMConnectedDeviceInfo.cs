/*
 * Holds what the plugin knows about one connected phone: its index in the plugin's phone list, its
 * name, its connection details, and references back to the plugin and its configuration. The
 * constructor fixes the connection type to CT_DIAG_MSM, and the other properties have internal
 * setters.
 */
namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    using obviro.mm.avt.QACT.ConnectionManager;
    public class MSMConnectedDeviceInfo : IConnectedDeviceInfo
    {
        /// <summary>
        /// Phone index in the connection pool of Plugin
        /// </summary>
        public int PhoneIndex { get; private set; }

        /// <summary>
        /// ConnectionInfo, ConnectionPluginRef and PluginConfiguration stay null until code in this
        /// assembly sets them.
        /// </summary>
        public MSMConnectedDeviceInfo(int phoneIndex, string strPhoneName)
        {
            PhoneIndex = phoneIndex;
            DeviceName = strPhoneName;
            ConnectionType = CONNECTION_TYPE.CT_DIAG_MSM;
        }

        public string DeviceName
        {
            get;
            internal set;
        }

        /// <summary>
        /// Read only field. Should be filled only by MSMConnectionPlugin
        /// </summary>
        public CONNECTION_TYPE ConnectionType
        {
            get;
            internal set;
        }

        public string ConnectionInfo
        {
            get;
            internal set;
        }

        public IBaseConnectionPlugin ConnectionPluginRef
        {
            get;
            internal set;
        }

        public IPluginConfiguration PluginConfiguration
        {
            get;
            internal set;
        }
    }
}
