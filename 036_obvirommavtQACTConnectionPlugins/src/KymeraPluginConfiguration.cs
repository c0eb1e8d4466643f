/*
 * Persists and restores the Kymera plugin's two settings, the KalAccess DLL path and the workspace
 * file path, as PluginConfigElement name/value pairs inside a PluginConfig block of an XML
 * connection configuration. SerializeConfiguration writes the current properties into a
 * caller-supplied XmlDocument, and DeserializeConfiguration reads them back from a PluginConfig
 * node, dropping paths whose files no longer exist. The Request methods let the user pick those
 * paths with file dialogs or an ADKSelect window, while GetKalaccessPathFromRegistry picks one
 * without asking when it can. ADKRegistryInfo enumerates ADKs registered under the current user's
 * registry hive and builds each one's KalAccess directory from its install directory and relative
 * path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml;

using Microsoft.Win32;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.QACT.ConnectionManager;

namespace obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin
{
    public class KymeraPluginConfiguration : IPluginConfiguration
    {

        /// <summary>
        /// Name of this plugin's PluginConfig node in the connection configuration.
        /// </summary>
        public const string FRIENDLY_NAME = "KymeraPlugin";
        /// <summary>
        /// Setting names stored in each PluginConfigElement's name attribute;
        /// DeserializeConfiguration recognises a setting only by an exact match on these strings.
        /// </summary>
        protected static string KALACCESS_DLL_PATH = "KalAccessDLLPath";
        protected static string WORKSPACE_FILEPATH = "WorkspaceFilePath";
        private const string CONFIG_SECTION = "ConfigSection";
        private const string PLUGIN_CONFIG = "PluginConfig";
        private const string PLUGIN_CONFIG_ELEMENT = "PluginConfigElement";
        private const string CONNECTION_PLUGIN_CONFIG = "ConnectionPluginConfig";
        private const string CONFIG_ELEMENT_ATTRIB_NAME = "name";
        private const string CONFIG_ELEMENT_ATTRIB_VALUE = "value";
        /// <summary>
        /// Name fragments that GetKalaccessPathFromRegistry prefers when several ADKs are
        /// registered; matching uses Contains, so any ADK name that includes an entry qualifies.
        /// </summary>
        private List<string> ADKReleaseList = new List<string> { "ADK_QCC512x_QCC302x_WIN" };

        public KymeraPluginConfiguration()
        {
            // Both paths start empty, which the rest of the class treats as "not set" (the
            // existence checks and the dialogs' initial folder both test for an empty string).
            PluginName = FRIENDLY_NAME;
            ThekalaccessDLLPath = "";
            TheWorkspaceFile = "";
        }

        public string ThekalaccessDLLPath { get; set; }
        public string TheWorkspaceFile { get; set; }

        /// <summary>
        /// Fixed to FRIENDLY_NAME; it is the name attribute written on serialization and the value
        /// a node must carry to be accepted on deserialization.
        /// </summary>
        public virtual string PluginName { get; private set; }

        /// <summary>
        /// Creates the ConnectionPluginConfig section under the root (or as the root) if absent,
        /// then adds or overwrites this plugin's block. Returns false on a null document or any
        /// exception.
        /// </summary>
        public bool SerializeConfiguration(ref XmlDocument xmlDoc)
        {
            bool retVal = false;
            try
            {
                if (xmlDoc == null)
                {
                    retVal = false;
                }
                else
                {
                    // Produces //ConfigSection[@name='ConnectionPluginConfig'], which is searched
                    // across the whole document, not just below the root.
                    string selectString = string.Format("//{0}[@{1}='{2}']",
                        CONFIG_SECTION,
                        CONFIG_ELEMENT_ATTRIB_NAME,
                        CONNECTION_PLUGIN_CONFIG);
                    XmlElement subRootElement = null;
                    XmlNodeList matchNodes = xmlDoc.SelectNodes(selectString);
                    // With no root element, appending here makes it the root; if the document
                    // already has one, the section is appended under it.
                    if (matchNodes.Count == 0)
                    {
                        subRootElement = xmlDoc.CreateElement(CONFIG_SECTION);
                        subRootElement.SetAttribute(CONFIG_ELEMENT_ATTRIB_NAME, CONNECTION_PLUGIN_CONFIG);
                        ((XmlNode)xmlDoc.DocumentElement ?? xmlDoc).AppendChild(subRootElement);
                    }
                    else if (matchNodes.Count > 1)
                    {
                        // With duplicate sections, the first in document order receives the block
                        // and the duplication is only logged.
                        subRootElement = (XmlElement)matchNodes[0];
                        Logger.Instance.Log(
                            LogMsgTypes.Error,
                            "KymeraPluginConfig",
                            "More than one configuration nodes found");
                    }
                    else
                    {
                        subRootElement = (XmlElement)matchNodes[0];
                    }
                    // The new block is built detached first; it is then either appended whole or
                    // only its children are copied into an existing block.
                    XmlElement pluginElement = xmlDoc.CreateElement(PLUGIN_CONFIG);
                    pluginElement.SetAttribute(CONFIG_ELEMENT_ATTRIB_NAME, PluginName);

                    XmlElement pluginSettingElement = xmlDoc.CreateElement(PLUGIN_CONFIG_ELEMENT);
                    pluginSettingElement.SetAttribute(CONFIG_ELEMENT_ATTRIB_NAME, KALACCESS_DLL_PATH);
                    pluginSettingElement.SetAttribute(CONFIG_ELEMENT_ATTRIB_VALUE, ThekalaccessDLLPath);
                    pluginElement.AppendChild(pluginSettingElement);

                    XmlElement pluginSettingElementWorkSpaceFile = xmlDoc.CreateElement(PLUGIN_CONFIG_ELEMENT);
                    pluginSettingElementWorkSpaceFile.SetAttribute(CONFIG_ELEMENT_ATTRIB_NAME, WORKSPACE_FILEPATH);
                    pluginSettingElementWorkSpaceFile.SetAttribute(CONFIG_ELEMENT_ATTRIB_VALUE, TheWorkspaceFile);
                    pluginElement.AppendChild(pluginSettingElementWorkSpaceFile);

                    // Produces //PluginConfig[@name='KymeraPlugin'], again searched document-wide,
                    // so an existing block is reused even if it sits outside subRootElement.
                    selectString = string.Format("//{0}[@{1}='{2}']",
                        PLUGIN_CONFIG,
                        CONFIG_ELEMENT_ATTRIB_NAME,
                        PluginName);
                    XmlNodeList pluginMatchNodes = xmlDoc.SelectNodes(selectString);
                    if (pluginMatchNodes == null || pluginMatchNodes.Count <= 0)
                    {
                        subRootElement.AppendChild(pluginElement);
                    }
                    else
                    {
                        // Replacing InnerXml swaps the existing block's settings for the new ones
                        // while keeping the block's own attributes; only the first matching block
                        // is updated.
                        pluginMatchNodes[0].InnerXml = pluginElement.InnerXml;
                    }
                    retVal = true;
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Log(
                    LogMsgTypes.Error,
                    "KymeraPluginConfig",
                    "SerializeConfiguration" + e.ToString());
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Returns true only when the node's name attribute equals PluginName and at least one
        /// recognised setting was read; unknown setting names are ignored, and a later duplicate
        /// setting overwrites an earlier one.
        /// </summary>
        public bool DeserializeConfiguration(XmlNode pluginConfigNode)
        {
            bool bFound = false;
            if (pluginConfigNode != null &&
            pluginConfigNode.Attributes[CONFIG_ELEMENT_ATTRIB_NAME].Value == PluginName)
            {
                // The .// prefix matches settings at any depth below the plugin node, not only its
                // direct children.
                string selectString = string.Format(".//{0}",
                    PLUGIN_CONFIG_ELEMENT);

                XmlNodeList settingsNodList = pluginConfigNode.SelectNodes(selectString);
                int settingsCount = 0;
                foreach (XmlNode settingsNode in settingsNodList)
                {
                    if (settingsNode.Attributes[CONFIG_ELEMENT_ATTRIB_NAME].Value == KALACCESS_DLL_PATH)
                    {
                        ThekalaccessDLLPath = settingsNode.Attributes[CONFIG_ELEMENT_ATTRIB_VALUE].Value;
                        settingsCount++;
                    }
                    if (settingsNode.Attributes[CONFIG_ELEMENT_ATTRIB_NAME].Value == WORKSPACE_FILEPATH)
                    {
                        TheWorkspaceFile = settingsNode.Attributes[CONFIG_ELEMENT_ATTRIB_VALUE].Value;
                        settingsCount++;
                    }
                }
                if (settingsCount > 0)
                {
                    bFound = true;
                }
            }
            // These checks run even when the node was null or did not match, so paths already held
            // in the properties are cleared too if their files are gone; clearing a path does not
            // change the return value.
            if (ThekalaccessDLLPath != string.Empty && !File.Exists(ThekalaccessDLLPath))
            {
                ThekalaccessDLLPath = "";
            }
            if (TheWorkspaceFile != string.Empty && !File.Exists(TheWorkspaceFile))
            {
                TheWorkspaceFile = "";
            }
            return bFound;
        }

        /// <summary>
        /// Shows a file dialog for a .qwsp workspace, starting in the folder of the current path or
        /// c:\ when none is given, and returns the chosen file through the ref argument.
        /// </summary>
        public bool RequestImportFile(ref string strqwspFile)
        {
            bool retVal = false;
            // Create OpenFileDialog
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            if (strqwspFile != "")
            {
                // The ref argument is overwritten with its directory here, so if the user cancels,
                // the caller is left holding that directory instead of the original path while the
                // method returns false.
                strqwspFile = Path.GetDirectoryName(strqwspFile);
            }        

            if (strqwspFile != "")
            {
                dlg.InitialDirectory = strqwspFile;
            }
            else
            {
                dlg.InitialDirectory = @"c:\";
            }
            dlg.Title = "Select the Workspace File with Kymera Capability definitions.";

            // Set filter for file extension and default file extension 
            dlg.DefaultExt = ".qwsp";
            dlg.Filter = "Workspace files (*.qwsp)|*.qwsp";

            // The Windows Forms dialog blocks until closed; only OK changes the ref argument to
            // the selected file's full path.
            System.Windows.Forms.DialogResult result = dlg.ShowDialog();

            // Get the selected file name 
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                strqwspFile = dlg.FileName;
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Same flow as RequestImportFile but filtered to .dll files, so the value returned is the
        /// full path of the chosen DLL file, not a folder.
        /// </summary>
        public bool RequestKalaccessDll(ref string strDllFile)
        {
            bool retVal = false;
            // Create OpenFileDialog
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            if (strDllFile != "")
            {
                strDllFile = Path.GetDirectoryName(strDllFile);
            }        

            if (strDllFile != "")
            {
                dlg.InitialDirectory = strDllFile;
            }
            else
            {
                dlg.InitialDirectory = @"c:\";
            }
            dlg.Title = "Select the Kymera ADK folder having KalAccess DLL files.";

            // Set filter for file extension and default file extension 
            dlg.DefaultExt = ".dll";
            dlg.Filter = "Application Extensions (*.dll)|*.dll";

            System.Windows.Forms.DialogResult result = dlg.ShowDialog();

            // Get the selected file name 
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                strDllFile = dlg.FileName;
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Shows the ADKSelect window whenever at least one ADK is registered, even if there is
        /// only one; with none it shows an information box and returns false.
        /// </summary>
        public bool RequestKalaccessFromRegistry(ref string strDllFile)
        {
            bool retVal = false;
            List<ADKRegistryInfo> items;
            ReadADKPathsFromRegistry(out items);

            if (items.Count == 0)
            {
                MessageBox.Show("No ADK installations are found.", "Information", MessageBoxButton.OK);
            }
            else
            {
                ADKSelect adkSelect = new ADKSelect(items);
                //when this plugin is loaded from DLLCreator we need to make sure
                //the dialog is on top
                adkSelect.Topmost = true;
                Nullable<bool> result = adkSelect.ShowDialog();
                // ShowDialog returns a nullable bool; anything other than true leaves strDllFile
                // unchanged and the method returns false.
                if (result == true)
                {
                    // SelectedItem is null when OK was pressed with nothing chosen, which also
                    // ends in false.
                    ADKRegistryInfo selectedAdkRegistry = (ADKRegistryInfo)adkSelect.listView.SelectedItem;
                    if (selectedAdkRegistry != null)
                    {
                        strDllFile = selectedAdkRegistry.path;
                        retVal = true;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Avoids asking where possible: a single registered ADK is taken directly, several are
        /// narrowed by ADKReleaseList, and the ADKSelect window is the last resort. For example,
        /// with two ADKs where only the second name contains ADK_QCC512x_QCC302x_WIN, the second
        /// one's path is returned without a dialog.
        /// </summary>
        public bool GetKalaccessPathFromRegistry(ref string strDllFile)
        {
            bool retVal = false;
            List<ADKRegistryInfo> items;
            ReadADKPathsFromRegistry(out items);

            if (items.Count > 0)
            {
                if (items.Count == 1)
                {
                    strDllFile = items[0].path;
                    retVal = true;
                }
                else
                { // Identify QCC512x/QCC302x ADK from the list of ADKs installed
                    foreach (ADKRegistryInfo adkRegistryInfo in items)
                    {
                        // The first ADK in registry enumeration order whose name contains any
                        // listed fragment wins, and the loop stops there.
                        if (ADKReleaseList.Any(i => adkRegistryInfo.adkName.Contains(i)))
                        {
                            strDllFile = adkRegistryInfo.path;
                            retVal = true;
                            break;
                        }
                    }
		// If not list them out along with version names
                    if (strDllFile == "")
                    {
                        // This point is reached only while strDllFile is still empty, so a
                        // non-empty value passed in by the caller also keeps the dialog from
                        // opening when no fragment matched.
                        ADKSelect adkSelect = new ADKSelect(items);
		//when this plugin is loaded from DLLCreator we need to make sure
		//the dialog is on top
		adkSelect.Topmost = true;
                        Nullable<bool> result = adkSelect.ShowDialog();
                        if (result == true)
                        {
                            ADKRegistryInfo selectedAdkRegistry = (ADKRegistryInfo)adkSelect.listView.SelectedItem;
                            if (selectedAdkRegistry != null)
                            {
                                strDllFile = selectedAdkRegistry.path;
                                retVal = true;
                            }
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Picks the registry view from the operating system's bitness rather than the process's,
        /// so a 32-bit process on 64-bit Windows reads the 64-bit view; the list returned is empty,
        /// never null, when nothing is registered.
        /// </summary>
        public void ReadADKPathsFromRegistry(out List<ADKRegistryInfo> adkPathList)
        {
            List<ADKRegistryInfo> retVal = new List<ADKRegistryInfo>();

            if (Environment.Is64BitOperatingSystem)
            {
                ADKRegistryInfo.ReadADKRegistryList(RegistryView.Registry64, ref retVal);
            }
            else
            {
                ADKRegistryInfo.ReadADKRegistryList(RegistryView.Registry32, ref retVal);
            }
            adkPathList = retVal;
        }
    }

    /// <summary>
    /// One registered ADK: its display name, its KalAccess version, and the install directory and
    /// relative path that path combines.
    /// </summary>
    public class ADKRegistryInfo
    {
        private const string ADK_REGISTRY_KEY = @"SOFTWARE\Talvavan\SDK";

        private string adkDir;
        private string dllRelDir;

        public string adkName { get; set; }
        public string dllVer { get; set; }

        public string path
        {
            get
            {
                // Joined with one backslash; for example InstallDir C:\ADK and KalaccessRelPath
                // tools\bin give C:\ADK\tools\bin, and two missing values give a lone backslash.
                return adkDir + @"\" + dllRelDir;
            }
        }

        public ADKRegistryInfo(RegistryKey productKey)
        {
            // Convert.ToString turns a missing registry value (null) into an empty string, so
            // absent values do not throw here.
            adkName = Convert.ToString(productKey.GetValue("Name"));
            adkDir = Convert.ToString(productKey.GetValue("InstallDir"));
            dllRelDir = Convert.ToString(productKey.GetValue("KalaccessRelPath"));
            dllVer = Convert.ToString(productKey.GetValue("KalaccessVersion"));
        }

        /// <summary>
        /// Appends to the caller's list rather than replacing it, so two calls with the same list
        /// add each ADK twice.
        /// </summary>
        public static void ReadADKRegistryList(RegistryView hive, ref List<ADKRegistryInfo> items)
        {
            // Only the current user's hive is read, in the requested view; each subkey under
            // ADK_REGISTRY_KEY is treated as one ADK.
            RegistryKey adkKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, hive);
            if (adkKey != null)
            {
                RegistryKey adkSubKey = adkKey.OpenSubKey(ADK_REGISTRY_KEY);
                if (adkSubKey != null)
                {
                    string[] productKeyNames = adkSubKey.GetSubKeyNames();
                    foreach (string productKeyName in productKeyNames)
                    {
                        RegistryKey productKey = adkSubKey.OpenSubKey(productKeyName);
                        if (productKey != null)
                        {
                            // The constructor copies the values into strings before the key is
                            // closed on the next lines, so the item keeps no open registry handle.
                            ADKRegistryInfo item = new ADKRegistryInfo(productKey);
                            items.Add(item);
                            productKey.Close();
                        }
                    }
                    adkSubKey.Close();
                }
                adkKey.Close();
            }
        }
    }
}
