using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace QACTLib
{
    /// <summary>
    /// Model class for the about box window.
    /// </summary>
    
    //For finding versions and package information.
    class AboutBoxModel
    {
        #region private_data_member
        //constants for registry path
        private readonly string _registryPath;
        private readonly string _nameKey; //Uninstall String
        private readonly string _displayNameKey; //DisplayVersion
        //To hold the package name and versions.
        private string _assemblyVersion;
        //guids for the packages installed.
        private readonly Dictionary<string, string> _packageInfo;
        #endregion

        #region public_properties

        /// <summary>
        /// Public property for the assembly version.
        /// </summary>
        public string AssemblyVersion
        {
            get
            {
                return _assemblyVersion;
            }
            private set
            {
                _assemblyVersion = value;
            }   // private set
        }       // public String AssemblyVersion
        #endregion /* public_properties */

        #region constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        public AboutBoxModel()
        {
            _registryPath = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\";
            _nameKey = "UninstallString";
            _displayNameKey = "DisplayVersion"; //it is named as version under installed plugins in windows control panel. 
            _packageInfo = new Dictionary<string, string>
                                {{"QACT_Base", "2a53cf0a-2de0-4b18-a73c-63e9b1accfd4"},
                                 {"Plugin_WCD_WSA", "9305fb44-ea8b-4c11-aa86-73e1ec89801a"},
                                 {"Plugin_Essential_Voice", "f323e08d-11d4-4db3-9b23-b881afbefb16"},
                                 {"Plugin_Advanced_Voice", "5298fee4-b206-4f99-a5c5-aa2f7bdfd8e4"},
                                 {"Plugin_Voice_UI", "56968a81-dd34-4545-aabb-e19488e648ed"},
                                 {"Plugin_Voice_Speech_Enh", "1d90901a-da00-4b8a-b12d-a6c341fa028d"},
                                 {"Plugin_Other", "e0ccdc6e-f8f2-47f5-a3ef-720462cefb68"}, 
                                 {"Plugin_Third_Party", "54f04bc6-ce6e-467a-9964-ad06c35458ac"}
                            };
        }       // public AboutBoxModel()
        #endregion /* constructors */

        #region instance_methods
        /// <summary>
        /// This method returns the package information from the registry.
        /// </summary>
        /// <returns></returns>
        internal string GetPackageInformation()
        {

            // The opened keys are never disposed. The variable is reused on each pass of the loop.
            RegistryKey optionsKey = null;
            StringBuilder versionSB = new StringBuilder();

            foreach (var pkginfo in _packageInfo)
            {//loop through all the guides and get package names
                var name = string.Empty;
                var displayName = string.Empty;
                var version = string.Empty;

                // Only the per-user uninstall hive is read. Packages registered under the machine
                // hive are not found.
                optionsKey = Registry.CurrentUser.OpenSubKey(_registryPath + pkginfo.Value);

                if (optionsKey != null)
                {
                    name = optionsKey.GetValue(_nameKey) as string;
                    // ToString throws if DisplayVersion is missing, while UninstallString is read
                    // with "as string" and may come back null.
                    displayName = optionsKey.GetValue(_displayNameKey).ToString();
                    // The uninstaller file name is expected to start with "Uninstall_". For
                    // example, "C:\x\Uninstall_Plugin_Other.exe" gives "Plugin_Other". A shorter
                    // name makes Remove throw.
                    version = Path.GetFileNameWithoutExtension(name).Remove(0, "Uninstall_".Length);

                    if (pkginfo.Key.Equals("QACT_Base"))
                    {//this information would be consumed in QACT assembly version field.
                        // The base package fills AssemblyVersion and is left out of the list. So
                        // an install with only the base package still reports "No Plugin
                        // Installed".
                        _assemblyVersion = displayName;
                    }
                    else
                    {
                        // Each plug-in line has the form "name-version" followed by CRLF.
                        versionSB.AppendFormat("{0}-{1}\r\n", version, displayName);
                    }
                }       // if (optionsKey != null)
            }
            if (versionSB.Length == 0)
            {
                return "No Plugin Installed";
            }

            return versionSB.ToString();
        }       // internal string GetPackageInformation()
        #endregion /* instance_methods */
    }
}
