using System.ComponentModel;
using System.Linq;
using obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin;

namespace obviro.mm.avt.QACT.ConnectionManager
{
    /// <summary>
    /// Wraps the WHS configuration for binding. All setters except PushedACDBImgFilePath write into
    /// the wrapped instance.
    /// </summary>
    internal class WHSPluginConfigViewModel : INotifyPropertyChanged
    {
        WHSPluginConfiguration m_PluginConfig;
        /// <summary>
        /// Kept only in the view model and never copied into PluginConfig, so it is not part of the
        /// configuration this class exposes.
        /// </summary>
        string m_pushedACDBImgFilePath;
        public bool ShowMSMSimulationConfig;
        /// <summary>
        /// Plugin configuration for WHS ACDB manager plugin
        /// </summary>
        public WHSPluginConfiguration PluginConfig
        {
            get
            {
                return m_PluginConfig;
            }
            set
            {
                // Only the DLL path and base folder are refreshed here. The GUID is read directly
                // from whichever configuration is installed.
                if (value != null)
                {
                    m_PluginConfig = value;
                    TheSyconUSBDLLPath = m_PluginConfig.ThesyconUSBDLLPath;
                    SimulationBaseFolder = m_PluginConfig.SimulationBaseFolder;
                }
                else
                {
                    // On null, the DLL path defaults to the current working directory. The
                    // constructor's null path uses an empty string for it.
                    m_PluginConfig = new WHSPluginConfiguration();
                    TheSyconUSBDLLPath = System.IO.Directory.GetCurrentDirectory();
                    SimulationBaseFolder = System.IO.Directory.GetCurrentDirectory();
                }
            }
        }

        /// <summary>
        /// Sycon USB DLL (i.e. DMSS DLL) path for WHS ACDB manager plugin
        /// </summary>
        public string TheSyconUSBDLLPath
        {
            get
            {
                return m_PluginConfig.ThesyconUSBDLLPath;
            }
            set
            {
                m_PluginConfig.ThesyconUSBDLLPath = value;
                RaisePropertyChanged("TheSyconUSBDLLPath");
            }
        }

        /// <summary>
        /// Pushed ACDB Img file path from device
        /// 
        /// Note:
        /// This configuration is used only for PUSH_TO_DEVICE opeartion
        /// Once PUSH_TO_DEVICE is performed, SW automatically update this field with 
        /// Push ACDB Image file path
        /// </summary>
        public string PushedACDBImgFilePath
        {
            get
            {
                return m_pushedACDBImgFilePath;
            }
            set
            {
                m_pushedACDBImgFilePath = value;
                RaisePropertyChanged("PushedACDBImgFilePath");
            }
        }

        /// <summary>
        /// Sycon USB DLL GUID for WHS ACDB manager plugin
        /// </summary>
        public string TheSyconUSBDLLGUID
        {
            get
            {
                return m_PluginConfig.ThesyconUSBDLLGUID;
            }
            set
            {
                m_PluginConfig.ThesyconUSBDLLGUID = value;
                RaisePropertyChanged("ThesyconUSBDLLGUID");
            }
        }
        /// <summary>
        /// WHS Simulation base folder
        /// 
        /// Example: If Simulation output destintation  is set to Base-folder then
        /// Simulation files are stored in Base-folder/PC_SimulationFiles and 
        /// Simulation output and PhoneCom Recordings are stored in Base-folder/SimulationOutput
        /// PC_SimulationFiles  will be comprises of pushed channel cals and ACDB file.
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
        /// Enable or disable WHS plugin Simulation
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

        /// <summary>
        /// A supplied configuration is used as is. Its values are assigned back through the
        /// setters, which raises a change notification for each one.
        /// </summary>
        public WHSPluginConfigViewModel(WHSPluginConfiguration pluginConfig)
        {   
            if (pluginConfig != null)
            {   
                m_PluginConfig = pluginConfig;
                TheSyconUSBDLLPath = m_PluginConfig.ThesyconUSBDLLPath;
                TheSyconUSBDLLGUID = m_PluginConfig.ThesyconUSBDLLGUID;
                SimulationBaseFolder = m_PluginConfig.SimulationBaseFolder;
                return;
            }

            // With no configuration, the DLL path and GUID start empty and the simulation base
            // folder is the current working directory.
            m_PluginConfig = new WHSPluginConfiguration();
            TheSyconUSBDLLPath = "";
            TheSyconUSBDLLGUID = "";
            SimulationBaseFolder = System.IO.Directory.GetCurrentDirectory();
        }
    }
}
