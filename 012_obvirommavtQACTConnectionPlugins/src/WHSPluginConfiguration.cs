/*
 * Stores the WHS plugin's settings in an XML document and reads them back. A ConfigSection element
 * named ConnectionPluginConfig holds a PluginConfig element named after PluginName, and that
 * element's PluginConfigElement children each carry one name/value pair for one of five settings.
 * SerializeConfiguration finds or creates the section, builds a fresh PluginConfig, and then
 * either appends it or copies its children into the first existing PluginConfig of the same name.
 * DeserializeConfiguration reads the pairs back from one given PluginConfig node. Booleans are
 * written with bool.ToString, as "True" or "False", which Boolean.TryParse accepts on reading.
 */
using System;
using System.Linq;
using System.Xml;
using System.IO;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin
{
    public class WHSPluginConfiguration : IPluginConfiguration
    {
        /// <summary>
        /// Name of this plugin's PluginConfig node in the connection configuration.
        /// </summary>
        public const string FRIENDLY_NAME = "WHSSimPlugin";
        private const string CONFIG_SECTION = "ConfigSection";
        private const string PLUGIN_CONFIG = "PluginConfig";
        private const string PLUGIN_CONFIG_ELEMENT = "PluginConfigElement";
        private const string CONNECTION_PLUGIN_CONFIG = "ConnectionPluginConfig";
        private const string CONFIG_ELEMENT_ATTRIB_NAME = "name";
        private const string CONFIG_ELEMENT_ATTRIB_VALUE = "value";

        /// <summary>
        /// These key strings are used both when writing and when matching on read, so changing one
        /// makes files written earlier stop supplying that setting.
        /// </summary>
        protected static string THESYCON_USB_DLL_PATH = "ThesyconUSBDLLPath";
        protected static string THESYCON_USB_DLL_GUID = "ThesyconUSBDLLGUID";
        protected static string SIMULATION_BASE_FOLDER = "SimulationBaseFolder";
        protected static string ENABLE_SIMULATION = "EnableSimulation";
        protected static string ENABLE_PHONE_RECORD = "EnablePhoneRecording";

        public string ThesyconUSBDLLPath { get; set; }
        public string ThesyconUSBDLLGUID { get; set; }
        /// <summary>
        /// The constructor sets this to FRIENDLY_NAME; the value names the written PluginConfig and
        /// is the name a node must carry to be read.
        /// </summary>
        public virtual string PluginName { get; private set; }
        public string SimulationBaseFolder { get; set; }
        public bool IsSimulationEnabled { get; set; }
        public bool IsPhoneComRecordingEnabled { get; set; }

        public WHSPluginConfiguration()
        {
            PluginName = FRIENDLY_NAME;
        }
        /// <summary>
        /// This method Serialize the configuration of this Plugin in
        /// xmlDoc file.
        /// </summary>
        /// <param name="xmlDoc">WhitneyConfigurationDoc.xml to store the Plugin Configuration.</param>
        /// <returns>Returns true in case of success and false if there is any problem.</returns>
        public bool SerializeConfiguration(ref XmlDocument xmlDoc)
        {
            // A null document is left alone and false is returned; after this check the method
            // always returns true.
            if (xmlDoc == null)
            {
                return false;
            }
            // This yields //ConfigSection[@name='ConnectionPluginConfig'], which matches such a
            // section at any depth in the document.
            string xpath = String.Format("//{0}[@{1}='{2}']", CONFIG_SECTION, CONFIG_ELEMENT_ATTRIB_NAME, CONNECTION_PLUGIN_CONFIG);
            XmlElement configSectionElem = null;
            XmlNodeList docChildList = xmlDoc.SelectNodes(xpath);
            // When no section exists, one is created and appended to the root element, or to the
            // document itself when it has no root element yet.
            if (docChildList.Count == 0)
            {
                configSectionElem = xmlDoc.CreateElement(CONFIG_SECTION);
                configSectionElem.SetAttribute(
                    CONFIG_ELEMENT_ATTRIB_NAME,
                    CONNECTION_PLUGIN_CONFIG);
                ((XmlNode)xmlDoc.DocumentElement ?? xmlDoc).AppendChild(configSectionElem);
            }
            else if (docChildList.Count > 1)
            {
                // With several sections, the first in document order is used and a warning is
                // logged.
                configSectionElem = (XmlElement)docChildList[0];
                Logger.Instance.Log(
                    LogMsgTypes.Warning,
                    "WHSPluginConfig",
                    "More than one configuration nodes found");
            }
            else
            {
                configSectionElem = (XmlElement)docChildList[0];
            }

            // The new element is built detached and is only used to append it or to copy its
            // children.
            XmlElement pluginConfig = xmlDoc.CreateElement(PLUGIN_CONFIG);
            pluginConfig.SetAttribute(CONFIG_ELEMENT_ATTRIB_NAME, PluginName);

            XmlElement isSimEnabled = xmlDoc.CreateElement(PLUGIN_CONFIG_ELEMENT);
            isSimEnabled.SetAttribute(CONFIG_ELEMENT_ATTRIB_NAME, ENABLE_SIMULATION);
            isSimEnabled.SetAttribute(CONFIG_ELEMENT_ATTRIB_VALUE, IsSimulationEnabled.ToString());
            pluginConfig.AppendChild(isSimEnabled);

            XmlElement isPhoneRecordingEnabled = xmlDoc.CreateElement(PLUGIN_CONFIG_ELEMENT);
            isPhoneRecordingEnabled.SetAttribute(CONFIG_ELEMENT_ATTRIB_NAME, ENABLE_PHONE_RECORD);
            isPhoneRecordingEnabled.SetAttribute(CONFIG_ELEMENT_ATTRIB_VALUE, IsPhoneComRecordingEnabled.ToString());
            pluginConfig.AppendChild(isPhoneRecordingEnabled);

            XmlElement thesyconDLLPath = xmlDoc.CreateElement(PLUGIN_CONFIG_ELEMENT);
            thesyconDLLPath.SetAttribute(CONFIG_ELEMENT_ATTRIB_NAME, THESYCON_USB_DLL_PATH);
            thesyconDLLPath.SetAttribute(CONFIG_ELEMENT_ATTRIB_VALUE, ThesyconUSBDLLPath);
            pluginConfig.AppendChild(thesyconDLLPath);

            XmlElement thesyconDLLGUID = xmlDoc.CreateElement(PLUGIN_CONFIG_ELEMENT);
            thesyconDLLGUID.SetAttribute(CONFIG_ELEMENT_ATTRIB_NAME, THESYCON_USB_DLL_GUID);
            thesyconDLLGUID.SetAttribute(CONFIG_ELEMENT_ATTRIB_VALUE, ThesyconUSBDLLGUID);
            pluginConfig.AppendChild(thesyconDLLGUID);

            XmlElement whitneyDllFolder = xmlDoc.CreateElement(PLUGIN_CONFIG_ELEMENT);
            whitneyDllFolder.SetAttribute(CONFIG_ELEMENT_ATTRIB_NAME, SIMULATION_BASE_FOLDER);
            whitneyDllFolder.SetAttribute(CONFIG_ELEMENT_ATTRIB_VALUE, SimulationBaseFolder);
            pluginConfig.AppendChild(whitneyDllFolder);

            //Add to document, replacing existing node if same node was found
            xpath = String.Format("//{0}[@{1}='{2}']", PLUGIN_CONFIG, CONFIG_ELEMENT_ATTRIB_NAME, PluginName);
            // The search covers the whole document, not only configSectionElem, so a matching
            // PluginConfig in another place is updated where it stands.
            XmlNodeList pluginList = xmlDoc.SelectNodes(xpath);
            if (pluginList == null || pluginList.Count <= 0)
            {
                configSectionElem.AppendChild(pluginConfig);
            }
            else
            {
                // Only the children are replaced: the existing node keeps its attributes and
                // position, and child elements not written here are dropped.
                pluginList[0].InnerXml = pluginConfig.InnerXml;
            }

            return true;
        }
        /// <summary>
        /// This method Deserialize the configuration of this Plugin from the
        /// node passed, node is the portion of xml file from where configurations
        /// are to be extracted and loaded in the Plugin.
        /// </summary>
        /// <param name="pluginConfigNode">Plugin configuration node from where the configuration are to read and store.</param>
        /// <returns>Returns true in case of success and false if there is any problem.</returns>
        public bool DeserializeConfiguration(XmlNode pluginConfigNode)
        {
            // A node without a name attribute makes the indexer return null, so reading Value
            // throws instead of returning false.
            if (pluginConfigNode != null &&
                pluginConfigNode.Attributes[CONFIG_ELEMENT_ATTRIB_NAME].Value == PluginName)
            {
                // The current directory is the default and is set on every matching call; only a
                // SimulationBaseFolder entry overrides it.
                SimulationBaseFolder = Directory.GetCurrentDirectory();
                // ".//PluginConfigElement" matches elements at any depth below the given node, not
                // only its direct children.
                string xpath = String.Format(".//{0}", PLUGIN_CONFIG_ELEMENT);
                XmlNodeList configElementList = pluginConfigNode.SelectNodes(xpath);
                // Counts recognised keys, including keys whose value fails to parse and keys that
                // repeat; with repeats the last value read wins.
                int checkParamSet = 0;
                foreach (XmlNode node in configElementList)
                {
                    if (node.Attributes[CONFIG_ELEMENT_ATTRIB_NAME].Value == ENABLE_SIMULATION)
                    {
                        bool isSimEnabled = false;
                        // TryParse ignores case, so "true" and "True" both work; a value such as
                        // "1" fails and leaves the property as it was.
                        if (Boolean.TryParse(
                            node.Attributes[CONFIG_ELEMENT_ATTRIB_VALUE].Value,
                            out isSimEnabled))
                        {
                            IsSimulationEnabled = isSimEnabled;
                        }
                        checkParamSet++;
                    }
                    else if (node.Attributes[CONFIG_ELEMENT_ATTRIB_NAME].Value == ENABLE_PHONE_RECORD)
                    {
                        bool isRecordingEnabled = false;
                        if (Boolean.TryParse(
                            node.Attributes[CONFIG_ELEMENT_ATTRIB_VALUE].Value,
                            out isRecordingEnabled))
                        {
                            IsPhoneComRecordingEnabled = isRecordingEnabled;
                        }
                        checkParamSet++;
                    }
                    else if (node.Attributes[CONFIG_ELEMENT_ATTRIB_NAME].Value == SIMULATION_BASE_FOLDER)
                    {
                        SimulationBaseFolder = node.Attributes[CONFIG_ELEMENT_ATTRIB_VALUE].Value;
                        checkParamSet++;
                    }
                    else if (node.Attributes[CONFIG_ELEMENT_ATTRIB_NAME].Value == THESYCON_USB_DLL_PATH)
                    {
                        ThesyconUSBDLLPath = node.Attributes[CONFIG_ELEMENT_ATTRIB_VALUE].Value;
                        checkParamSet++;
                    }
                    else if (node.Attributes[CONFIG_ELEMENT_ATTRIB_NAME].Value == THESYCON_USB_DLL_GUID)
                    {
                        ThesyconUSBDLLGUID = node.Attributes[CONFIG_ELEMENT_ATTRIB_VALUE].Value;
                        checkParamSet++;
                    }
                }
                // Any single recognised key is enough: a node with only EnableSimulation returns
                // true and leaves the DLL path and GUID unchanged.
                if (checkParamSet > 0)
                {
                    return true;
                }
                return false;
            }
            // A null node or a node named after another plugin is rejected, and nothing is
            // changed.
            return false;
        }
    }
}
