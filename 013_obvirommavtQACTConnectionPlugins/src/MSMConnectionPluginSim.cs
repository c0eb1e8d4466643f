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
    }
}
