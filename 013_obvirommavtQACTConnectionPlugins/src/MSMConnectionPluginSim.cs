using System.Collections.Generic;
using obviro.mm.avt.QACT.ConnectionManager;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    /// <summary>
    /// Simulation variant of the plugin: phones are the simulation DLLs found under the configured
    /// base folder, reached through DiagOverATLASTransporterSim. Only one instance exists, reached
    /// through GetSimInstance.
    /// </summary>
    public class MSMConnectionPluginSim : MSMConnectionPlugin
    {
        private static MSMConnectionPluginSim m_singletonSimInstance = null;

        private MSMConnectionPluginSim()
            : base()
        {
            m_Transporter = new DiagOverATLASTransporterSim();
            CPLogTag = "MSMSimConnectionPlugin";
        }

        /// <summary>
        /// Gets the singleton of the simulation connection plugin
        /// </summary>
        public static MSMConnectionPluginSim GetSimInstance()
        {
            if (m_singletonSimInstance == null)
            {
                m_singletonSimInstance = new MSMConnectionPluginSim();
            }
            return m_singletonSimInstance;
        }

        /// <summary>
        /// Disposes the singleton and clears the slot, so the next GetSimInstance starts with a new
        /// transporter.
        /// </summary>
        public static void DeleteSimInstance()
        {
            if (m_singletonSimInstance != null)
            {
                m_singletonSimInstance.Dispose();
                m_singletonSimInstance = null;
            }
        }

        /// <summary>
        /// Lists the simulation DLLs through this plugin's own simulation transporter, with the
        /// first MSMSimPluginConfiguration of the list (or none).
        /// </summary>
        public override CPResult GetConnectedDeviceList(List<IPluginConfiguration> lstConPluginConfigs, out List<IConnectedDeviceInfo> devInfoList)
        {
            IPluginConfiguration MSMSimPluginConfig = null;
            if (lstConPluginConfigs != null)
            {
                lstConPluginConfigs.RemoveAll(p => p == null);
                MSMSimPluginConfig = lstConPluginConfigs.Find(p => p.GetType() == typeof(MSMSimPluginConfiguration));
            }

            devInfoList = new List<IConnectedDeviceInfo>();
            Dictionary<int, string> connectedDevices;
            CPResult result = m_Transporter.GetConnectedPhoneList(MSMSimPluginConfig, out connectedDevices);
            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS && connectedDevices != null)
            {
                foreach (KeyValuePair<int, string> pair in connectedDevices)
                {
                    MSMConnectedDeviceInfo aDeviceInfo = new MSMConnectedDeviceInfo(pair.Key, pair.Value);
                    aDeviceInfo.ConnectionPluginRef = this;
                    aDeviceInfo.PluginConfiguration = MSMSimPluginConfig;
                    devInfoList.Add(aDeviceInfo);
                }
            }
            return result;
        }
    }
}
