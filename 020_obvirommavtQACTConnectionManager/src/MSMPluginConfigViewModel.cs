/*
 * Wraps an MSM simulation plugin configuration for data binding. Each property reads and writes
 * straight through to the wrapped configuration and raises PropertyChanged with its own name.
 * Replacing PluginConfig reassigns the simulation base folder through its setter, using the
 * current directory when the new value is null. ShowMSMSimulationConfig records whether the
 * constructor received a configuration.
 */
using System.ComponentModel;
using obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;

namespace obviro.mm.avt.QACT.ConnectionManager
{
    internal class MSMPluginConfigViewModel:INotifyPropertyChanged
    {
        /// <summary>
        /// Never null after construction, because the constructor and the PluginConfig setter both
        /// replace null with a new configuration; every property dereferences it.
        /// </summary>
        MSMSimPluginConfiguration m_PluginConfig;
        /// <summary>
        /// True only when the constructor received a configuration; the PluginConfig setter does
        /// not change it.
        /// </summary>
        public bool ShowMSMSimulationConfig;
        /// <summary>
        /// Plugin configuration for MSM Simulation plugin
        /// </summary>
        public MSMSimPluginConfiguration PluginConfig
        {
            get
            {
                return  m_PluginConfig;
            }
            set
            {
                if (value != null)
                {
                    m_PluginConfig = value;       
                    // Reassigning through the property raises a change notification for the new
                    // configuration's folder.
                    SimulationBaseFolder = m_PluginConfig.SimulationBaseFolder;
                }
                else
                {
                    m_PluginConfig = new MSMSimPluginConfiguration();
                    SimulationBaseFolder = System.IO.Directory.GetCurrentDirectory();
                }
            }
        }
        /// <summary>
        /// MSM Simulation base folder
        /// 
        /// Example: If log recording folder is set to Base-folder then
        /// Simulation files are stored in Base-folder/PC_SimulationFiles and 
        /// Simulation output and PhoneCom Recordings are stored in Base-folder/SimulationOutput
        /// PC_SimulationFiles  will be comprises of Phone_XMLs and Path files.
        /// </summary>
        public string SimulationBaseFolder
        {
            get
            {
                return m_PluginConfig.SimulationBaseFolder;
            }
            set
            {
                m_PluginConfig.SimulationBaseFolder = value;
                RaisePropertyChanged("SimulationBaseFolder");
            }
        }

        /// <summary>
        /// Enable or disable MSM plugin Simulation
        /// </summary>
        public bool IsSimulationEnabled
        {
            get
            {
                return m_PluginConfig.IsSimulationEnabled;
            }
            set
            {
              m_PluginConfig.IsSimulationEnabled = value;
              RaisePropertyChanged("IsSimulationEnabled");
             }
        }

        /// <summary>
        /// Record all SW/PhoneCom API commands
        /// </summary>
        public bool IsPhoneComRecordingEnabled
        {
            get
            {
                return m_PluginConfig.IsPhoneComRecordingEnabled;
            }
            set
            {
                m_PluginConfig.IsPhoneComRecordingEnabled = value;
                RaisePropertyChanged("IsPhoneComRecordingEnabled");
            }
        }
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        public  MSMPluginConfigViewModel(MSMSimPluginConfiguration pluginConfig)
        {
            // Without a configuration, the simulation section is flagged as hidden and a fresh
            // configuration gets the current directory as its base folder.
            if (pluginConfig == null)
            {   
                ShowMSMSimulationConfig = false;
                m_PluginConfig = new MSMSimPluginConfiguration();
                SimulationBaseFolder = System.IO.Directory.GetCurrentDirectory();
                return;
            }

            // A supplied configuration keeps its own base folder; assigning it to itself only
            // passes through the setter.
            ShowMSMSimulationConfig =true;
            m_PluginConfig = pluginConfig;
            SimulationBaseFolder = m_PluginConfig.SimulationBaseFolder;
        }
    }
}
