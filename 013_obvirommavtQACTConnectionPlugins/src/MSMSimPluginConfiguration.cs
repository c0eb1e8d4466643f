using System;
using System.Xml;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.QACT.ConnectionManager;
using System.IO;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    /// <summary>
    /// Reads and writes the simulation plugin settings under a ConfigSection element whose name
    /// attribute is ConnectionPluginConfig, in a PluginConfig element keyed by the plugin name.
    /// </summary>
    public class MSMSimPluginConfiguration : IPluginConfiguration
    {
        /// <summary>
        /// Name of this plugin's PluginConfig node in the connection configuration.
        /// </summary>
        public const string FRIENDLY_NAME = "MSMSimPlugin";
        public virtual string PluginName { get; private set; }
        #region Serialization strings
        const string CONFIG_SECTION = "ConfigSection";

        const string PLUGIN_CONFIG = "PluginConfig";
        const string PLUGIN_CONFIG_ELEMENT = "PluginConfigElement";
        const string CONNECTION_PLUGIN_CONFIG = "ConnectionPluginConfig";

        const string CONFIG_ELEMENT_ATTRIB_NAME = "name";
        const string CONFIG_ELEMENT_ATTRIB_VALUE = "value";
        #endregion

        #region Config element names
        protected static string SIMULATION_BASE_FOLDER = "SimulationBaseFolder";

        protected static string ENABLE_SIMULATION = "EnableSimulation";
        protected static string ENABLE_PHONE_RECORD = "EnablePhoneRecording";
        #endregion


        public string SimulationBaseFolder
        { 
            get; set; 
        }

        public bool IsSimulationEnabled
        {
            get; set;
        }

        public bool IsPhoneComRecordingEnabled
        { 
            get; set;
        }
        public MSMSimPluginConfiguration()
        {
            PluginName = FRIENDLY_NAME;
        }

        #region IPluginConfiguration Members
        /// <summary>
        /// Serializes the PluginConfigurations to the Xmldocument so that it can be saved
        /// </summary>
        /// <param name="xmlDoc">Xml Document to which the configurations need to be serialized</param>
        /// <returns>true-Success false-Failure</returns>
        public bool SerializeConfiguration(ref XmlDocument xmlDoc)
        {
            if(xmlDoc == null)
            {
                return false;
            }

            //Get the Connection Plugin Configuration Node
            string strXPathQueryMain = string.Format("//{0}[@{1}='{2}']", CONFIG_SECTION, CONFIG_ELEMENT_ATTRIB_NAME, CONNECTION_PLUGIN_CONFIG);     
            XmlElement connectionPluginConfigNode = null;
            XmlNodeList nodeListMain = xmlDoc.SelectNodes(strXPathQueryMain);


            if(nodeListMain.Count == 0)
            {
                //If the node does not exists then Create it under the existing root, or as the root node
                connectionPluginConfigNode = xmlDoc.CreateElement(CONFIG_SECTION);
                connectionPluginConfigNode.SetAttribute(CONFIG_ELEMENT_ATTRIB_NAME, CONNECTION_PLUGIN_CONFIG);
                ((XmlNode)xmlDoc.DocumentElement ?? xmlDoc).AppendChild(connectionPluginConfigNode);
            }
            else if(nodeListMain.Count > 1)
            {
                //There should not be more than one Root node
                connectionPluginConfigNode = (XmlElement)nodeListMain[0];
                Logger.Instance.Log(LogMsgTypes.Warning, "MSMSimPluginConfig", "More than one configuration nodes found");
            }
            else
            {
                connectionPluginConfigNode = (XmlElement)nodeListMain[0];
            }


            //Append the PluginConfiguration Section & node
            XmlElement pluginConfigNode = xmlDoc.CreateElement(PLUGIN_CONFIG);
            pluginConfigNode.SetAttribute(CONFIG_ELEMENT_ATTRIB_NAME, this.PluginName);


            XmlElement NodeEnableSim = xmlDoc.CreateElement(PLUGIN_CONFIG_ELEMENT);
            NodeEnableSim.SetAttribute(CONFIG_ELEMENT_ATTRIB_NAME, ENABLE_SIMULATION);
            NodeEnableSim.SetAttribute(CONFIG_ELEMENT_ATTRIB_VALUE, IsSimulationEnabled.ToString());
            pluginConfigNode.AppendChild(NodeEnableSim);

            XmlElement NodeEnablePhoneRecord = xmlDoc.CreateElement(PLUGIN_CONFIG_ELEMENT);
            NodeEnablePhoneRecord.SetAttribute(CONFIG_ELEMENT_ATTRIB_NAME, ENABLE_PHONE_RECORD);
            NodeEnablePhoneRecord.SetAttribute(CONFIG_ELEMENT_ATTRIB_VALUE, IsPhoneComRecordingEnabled.ToString());
            pluginConfigNode.AppendChild(NodeEnablePhoneRecord);


            XmlElement BaseFolderForSimDLL = xmlDoc.CreateElement(PLUGIN_CONFIG_ELEMENT);
            BaseFolderForSimDLL.SetAttribute(CONFIG_ELEMENT_ATTRIB_NAME, SIMULATION_BASE_FOLDER);
            // A null SimulationBaseFolder makes SetAttribute write an empty value.
            BaseFolderForSimDLL.SetAttribute(CONFIG_ELEMENT_ATTRIB_VALUE, SimulationBaseFolder);
            pluginConfigNode.AppendChild(BaseFolderForSimDLL);

            ////Append this pluginConfigNode to the ConnectionPluginConfig node only if it is not already in it
            strXPathQueryMain = string.Format("//{0}[@{1}='{2}']", PLUGIN_CONFIG, CONFIG_ELEMENT_ATTRIB_NAME, this.PluginName);
            XmlNodeList nodeList = xmlDoc.SelectNodes(strXPathQueryMain);
            if (nodeList == null || nodeList.Count <= 0)
            {
                ////This plugin does not have any configuration; So create a new one & append it to connectionPluginConfigNode
                connectionPluginConfigNode.AppendChild(pluginConfigNode);
            }
            else
            {
                ////If the configuration for this plugin already exists; then overwrite it
                ((XmlElement)nodeList[0]).InnerXml = pluginConfigNode.InnerXml;
            }

            return true;
        }

        /// <summary>
        /// Deserializes the PluginConfigurations from the Xmldocument so that it can be loaded
        /// </summary>
        /// <param name="pluginConfigNode">Xml Node containing the plugin configurations</param>
        /// <returns>true-Success false-Failure</returns>
        public bool DeserializeConfiguration(XmlNode pluginConfigNode)
        {
            // The node must carry a name attribute; if it is missing, the Attributes indexer
            // returns null and reading Value throws.
            if (pluginConfigNode != null && pluginConfigNode.Attributes[CONFIG_ELEMENT_ATTRIB_NAME].Value == this.PluginName)
            {
                // Defaults are set first so that settings missing from the XML fall back to the
                // current directory and false.
                SimulationBaseFolder = Directory.GetCurrentDirectory();
                IsSimulationEnabled = false;
                IsPhoneComRecordingEnabled = false;

                string strXPathQuery = string.Format(".//{0}", PLUGIN_CONFIG_ELEMENT);
                XmlNodeList cfgNodeList = pluginConfigNode.SelectNodes(strXPathQuery);
                foreach (XmlNode node in cfgNodeList)
                {
                    if (node.Attributes[CONFIG_ELEMENT_ATTRIB_NAME].Value == SIMULATION_BASE_FOLDER)
                    {
                        SimulationBaseFolder = node.Attributes[CONFIG_ELEMENT_ATTRIB_VALUE].Value;
                    }
                    else if (node.Attributes[CONFIG_ELEMENT_ATTRIB_NAME].Value == ENABLE_SIMULATION)
                    {
                        bool isEnabled;
                        // A value that cannot be parsed leaves the default false instead of
                        // failing the load.
                        if(bool.TryParse(node.Attributes[CONFIG_ELEMENT_ATTRIB_VALUE].Value, out isEnabled))
                        {
                            IsSimulationEnabled = isEnabled;
                        }
                    }
                    else if (node.Attributes[CONFIG_ELEMENT_ATTRIB_NAME].Value == ENABLE_PHONE_RECORD)
                    {
                        bool isRecordingEnabled;
                        if (bool.TryParse(node.Attributes[CONFIG_ELEMENT_ATTRIB_VALUE].Value, out isRecordingEnabled))
                        {
                            IsPhoneComRecordingEnabled = isRecordingEnabled;
                        }
                    }
                }

                return true;
            }
            return false;
        }
        #endregion
    }
}
