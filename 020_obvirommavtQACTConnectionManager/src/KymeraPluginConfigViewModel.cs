/*
 * Wraps a Kymera plugin configuration for data binding. The two path properties read and write
 * straight through to the wrapped configuration and raise PropertyChanged with their own names.
 * Replacing PluginConfig reassigns both paths through their setters so bound views are notified. A
 * null value installs a fresh configuration with both paths set to the process's current
 * directory. The three Request methods pass their path argument through to the same-named methods
 * on the configuration.
 */
using System.ComponentModel;
using obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin;

namespace obviro.mm.avt.QACT.ConnectionManager
{
    internal class KymeraPluginConfigViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Never null after construction, because the constructor and the PluginConfig setter both
        /// substitute a new configuration for null; every property below dereferences it.
        /// </summary>
        KymeraPluginConfiguration m_PluginConfig;
        
        /// <summary>
        /// Plugin configuration for Kymera plugin
        /// </summary>
        public KymeraPluginConfiguration PluginConfig
        {
            get
            {
                return m_PluginConfig;
            }
            set
            {
                if (value != null)
                {
                    m_PluginConfig = value;
                    // Writing the values just read back through the setters leaves the data as it
                    // is but raises change notifications for both properties.
                    TheKalAccessDLLPath = m_PluginConfig.ThekalaccessDLLPath;
                    TheWorkspaceFile = m_PluginConfig.TheWorkspaceFile;
                }
                else
                {
                    m_PluginConfig = new KymeraPluginConfiguration();
                    TheKalAccessDLLPath = System.IO.Directory.GetCurrentDirectory();
                    TheWorkspaceFile = System.IO.Directory.GetCurrentDirectory();
                }
            }
        }

        /// <summary>
        /// the workspace file used by kymera audio plugin
        /// </summary>
        public string TheWorkspaceFile
        {
            get
            {
                return m_PluginConfig.TheWorkspaceFile;
            }
            set
            {
                m_PluginConfig.TheWorkspaceFile = value;
                RaisePropertyChanged("TheWorkspaceFile");
            }
        }
        /// <summary>
        /// the Kalaccess path required for kymera audio plugin to connect with DUT
        /// </summary>
        public string TheKalAccessDLLPath
        {
            get
            {
                return m_PluginConfig.ThekalaccessDLLPath;
            }
            set
            {
                m_PluginConfig.ThekalaccessDLLPath = value;
                RaisePropertyChanged("TheKalAccessDLLPath");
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
        /// Constructor for Kymera Plugin config view model
        /// </summary>
        /// <param name="pluginConfig">the existing configuration for Kymera plugin</param>
        public KymeraPluginConfigViewModel(KymeraPluginConfiguration pluginConfig)
        {
            // During construction no handler can be attached yet, so these setter calls only copy
            // each path onto itself.
            if (pluginConfig != null)
            {
                m_PluginConfig = pluginConfig;
                TheKalAccessDLLPath = m_PluginConfig.ThekalaccessDLLPath;
                TheWorkspaceFile = m_PluginConfig.TheWorkspaceFile;
            }
            else
            {
                // Unlike the PluginConfig setter, a null argument here leaves the new
                // configuration's paths as that class initialises them.
                m_PluginConfig = new KymeraPluginConfiguration();
            }
        }
        /// <summary>
        /// The ref argument lets the configuration hand back a chosen path; its bool result is
        /// returned unchanged, as in the two methods below.
        /// </summary>
        public bool RequestKalaccessFromRegistry(ref string strDllFile)
        {
            return m_PluginConfig.RequestKalaccessFromRegistry(ref strDllFile);
        }

        public bool RequestKalaccessDll(ref string strDllFile)
        {
            return m_PluginConfig.RequestKalaccessDll(ref strDllFile);
        }

        public bool RequestImportFile(ref string strqwspFile)
        {
            return m_PluginConfig.RequestImportFile(ref strqwspFile);
        }
    }
}
