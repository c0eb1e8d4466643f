using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using obviro.mm.avt.UtilityLib.AreaDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.UtilityLib
{
    namespace ConfigManager
    {
        public class QACTConfigManager
        {
            private const string CONNCT_PLUGIN_SECTION_ELEMENT_NAME = "ConnectionPluginConfig";
            private const string CONFIG_SECTION_ELEMENT = "ConfigSection";
            private const string CONFIG_ELEMENT = "ConfigElement";
            private const string CONFIG_ELEMENT_ATTRIBUTE_NAME = "name";
            private const string CONFIG_ELEMENT_ATTRIBUTE_VALUE = "value";

            private const string LOGTAG = "QACTConfigManager";

            static QACTConfigManager m_QCMInstance;
            Dictionary<string, string> m_ConfigElementMap;

            string m_strConfigFilePath = "./qact.cfg";

            /// <summary>
            /// Gets the Instance of the QACTConfiguration Manager
            /// Reads the configuration from the "qact.cfg" file
            /// Default constructor assumes that the config file is in the same directory as the executable
            /// Further the Config manager does not create the file if it not exists
            /// </summary>
            private QACTConfigManager()
            {
                m_ConfigElementMap = new Dictionary<string, string>();
                this.RefreshConfig();
            }
            
            /// <summary>
            /// Constructor for the Class
            /// </summary>
            /// <param name="strConfigFilePath">Path to the Configuration file</param>
            /// <param name="createIfNotExists">true if a config file is to be created if it does not exists, false otherwise</param>
            private QACTConfigManager(string strConfigFilePath , bool createIfNotExists)
            {
                this.m_strConfigFilePath = strConfigFilePath;
                m_ConfigElementMap = new Dictionary<string, string>();
                if (!System.IO.File.Exists(strConfigFilePath))
                {
                    // config file does not exists
                    // if createIfNotExists is true then create the config file
                    if (createIfNotExists)
                    {
                        this.CreateEmptyConfigurationFile(strConfigFilePath);
                    }
                }
                // even if the file does not exists, we called refresh config. refresh config checks file existance and load config if avilable
                this.RefreshConfig();
            }

            /// <summary>
            /// Gets the Instance of the Configuration Manager.
            /// This method NEVER creates a config file if not available
            /// </summary>
            /// <returns>Configuration Manager</returns>
            static public QACTConfigManager GetInstance()
            {
                // The instance is created lazily with no locking, so two threads calling this at
                // once can each build a manager.
                if (m_QCMInstance == null)
                {
                    m_QCMInstance = new QACTConfigManager();
                }
                return m_QCMInstance;
            }

            /// <summary>
            /// Gets the Instance of the Configuration Manager.
            /// This method CREATES a config file if not available using the passed setting
            /// </summary>
            /// <param name="strConfigFilePath">Path of the  Configuration File</param>
            /// <param name="createIfNotExists">true if the file should be created if it does not exists, false otherwise</param>
            /// <returns>Configuration Manager</returns>
            static public QACTConfigManager GetInstance(string strConfigFilePath, bool createIfNotExists)
            {
                // Once an instance exists, the path and create flag are ignored and the first
                // manager is returned; use RefreshConfig(path) to switch files.
                if (m_QCMInstance == null)
                {
                    m_QCMInstance = new QACTConfigManager(strConfigFilePath, createIfNotExists);
                }
                return m_QCMInstance;
            }

            /// <summary>
            /// Refreshes the Data from the associated Congiguration file
            /// </summary>
            public void RefreshConfig()
            {
                if (System.IO.File.Exists(this.m_strConfigFilePath))
                {
                    // config file exists
                    System.Xml.XmlDocument configDoc = new System.Xml.XmlDocument();
                    // A null resolver keeps Load from fetching external DTDs or entities named in
                    // the file.
                    configDoc.XmlResolver = null;
                    try
                    {
                        configDoc.Load(this.m_strConfigFilePath);
                        // Entries are merged into the existing map and never cleared, so keys that
                        // were dropped from the file remain after a refresh.
                        this.ParseConfigurationXML(configDoc, ref this.m_ConfigElementMap);
                    }
                    catch (Exception ex)
                    {
                        obviro.mm.avt.Diagnostics.Logging.Logger.Instance.LogEx(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, LOGTAG, "Failed to load config file.",
                            ex.Message + "\r\n" + ex.StackTrace, Logger.Instance.MainLogControlId);
                    }
                }

            }

            /// <summary>
            /// Creates an Empty config file with a single XML root 
            /// </summary>
            /// <param name="strConfigFilePath">Path where the file to be created.
            /// The caller of the method has to ensure that the directory exists
            /// </param>
            void CreateEmptyConfigurationFile(string strConfigFilePath)
            {
                try
                {
                    System.Xml.XmlDocument configDoc = new System.Xml.XmlDocument();

                    System.Xml.XmlElement newElem = configDoc.CreateElement("QACTConfig");
                    configDoc.AppendChild(newElem);

                    // Save creates or overwrites the file but does not create missing directories;
                    // any failure is logged and swallowed.
                    configDoc.Save(strConfigFilePath);
                }
                catch (Exception ex)
                {
                    obviro.mm.avt.Diagnostics.Logging.Logger.Instance.LogEx(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, LOGTAG, "Failed to create file: " + strConfigFilePath,
                        ex.Message + "\r\n" + ex.StackTrace, Logger.Instance.MainLogControlId);
                }
            }

            /// <summary>
            /// Parses the XML data frpom the config file and creates management indexes
            /// </summary>
            /// <param name="configElementMap">Values of the config file elements</param>
            private void ParseConfigurationXML( XmlDocument configDoc , ref Dictionary<string, string> configElementMap)
            {
                XmlNodeList rootElements = configDoc.SelectNodes("/QACTConfig/*");
                foreach (XmlNode elem in rootElements)
                {
                    if (elem.Name == CONFIG_SECTION_ELEMENT)
                    {
                        // this is named section element
                        string sectionName = elem.Attributes[CONFIG_ELEMENT_ATTRIBUTE_NAME].Value;
                        // The plugin section is kept whole as its inner XML under the bare key
                        // "ConnectionPluginConfig", with no "$" prefix, while other sections are
                        // flattened into "$"-joined keys.
                        if ( sectionName == CONNCT_PLUGIN_SECTION_ELEMENT_NAME)
                        {
                            string configElementValue = elem.InnerXml;
                            if (configElementMap.ContainsKey(sectionName))
                            {
                                configElementMap[sectionName] = configElementValue;                                                               
                            }
                            else
                            {
                                configElementMap.Add(sectionName, configElementValue);
                            }
                        }
                        else
                        {
                            this.ParseConfigSection("", elem, ref configElementMap);
                        }
                    }
                    else if (elem.Name == CONFIG_ELEMENT)
                    {
                        // this node has name and value attributes
                        string configElementName = elem.Attributes[CONFIG_ELEMENT_ATTRIBUTE_NAME].Value;
                        string configElementValue = elem.Attributes[CONFIG_ELEMENT_ATTRIBUTE_VALUE].Value;
                        if (configElementMap.ContainsKey(configElementName))
                        {
                            configElementMap[configElementName] = configElementValue;
                        }
                        else
                        {
                            configElementMap.Add(configElementName, configElementValue);
                        }
                    }
                    else
                    {
                        obviro.mm.avt.Diagnostics.Logging.Logger.Instance.LogEx(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, LOGTAG, "Unknown element found: " + elem.Name,
                            elem.OuterXml, Logger.Instance.MainLogControlId);
                    }
                }
            }

            /// <summary>
            /// Parses the xml node (XmlDocument` Node) and converts it into key/valye pairs of configuration
            /// </summary>
            /// <param name="strKeyPrefix">Stores the key prefix as it recursively traverses the xml node</param>
            /// <param name="configNode">The node to be processed (Possibly returned by DataNode.SelectNode)</param>
            /// <param name="configElementMap">Map Key/Value pair for configuration that is updated if parsing is successful</param>
            void ParseConfigSection(string strKeyPrefix, XmlNode configNode, ref Dictionary<string, string> configElementMap)
            {
                // Each section level adds "$name" to the prefix, so section A holding section B
                // holding element C gives the map key "$A$B$C".
                strKeyPrefix = strKeyPrefix + "$" + configNode.Attributes[CONFIG_ELEMENT_ATTRIBUTE_NAME].Value;
                foreach (System.Xml.XmlNode subNode in configNode.ChildNodes)
                {
                    if (subNode.Name == CONFIG_SECTION_ELEMENT)
                    {
                        // this node is a section node. treat this as a container for elements
                        this.ParseConfigSection(strKeyPrefix, subNode, ref configElementMap);
                    }
                    else if (subNode.Name == CONFIG_ELEMENT)
                    {
                        // this node has name and value attributes
                        string configElementName = strKeyPrefix + "$" + subNode.Attributes[CONFIG_ELEMENT_ATTRIBUTE_NAME].Value ;
                        string configElementValue = subNode.Attributes[CONFIG_ELEMENT_ATTRIBUTE_VALUE].Value;
                        if (configElementMap.ContainsKey(configElementName))
                        {
                            configElementMap[configElementName] = configElementValue;
                        }
                        else
                        {
                            configElementMap.Add(configElementName, configElementValue);                            
                        }
                    }
                    else
                    {
                        // Logs the parent's prefix and OuterXml rather than the unknown child, and
                        // whitespace-free text or comment nodes also reach this branch.
                        obviro.mm.avt.Diagnostics.Logging.Logger.Instance.LogEx(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, LOGTAG, "Unknown element found: " + strKeyPrefix,
                            configNode.OuterXml, Logger.Instance.MainLogControlId);
                    }
                }
            }

            /// <summary>
            /// Refreshes the Data read from the configuration file. 
            /// Attempts to re-read the data from the new configuration file.
            /// </summary>
            public void RefreshConfig(string strConfigFilePath)
            {
                if (this.m_strConfigFilePath != strConfigFilePath)
                {
                    this.m_ConfigElementMap.Clear();
                }
                this.m_strConfigFilePath = strConfigFilePath;
                this.RefreshConfig();
            }

            /// <summary>
            /// Saves the configuration into the file
            /// </summary>
            public void SaveConfiguration()
            {
                this.SaveConfiguration(this.m_strConfigFilePath);
            }

            /// <summary>
            /// Saves the configuration into specified path
            /// </summary>
            /// <param name="strConfigFilePath">Path of the  Configuration File</param>
            public void SaveConfiguration(string strConfigFilePath)
            {
                System.Xml.XmlDocument newConfigDoc = new System.Xml.XmlDocument();
                newConfigDoc.XmlResolver = null;
                try
                {
                    // Loads from the current path, not from strConfigFilePath, so saving to
                    // another path still starts from the current file's contents and then merges
                    // the map over them.
                    newConfigDoc.Load(this.m_strConfigFilePath);
                }
                catch (Exception ex)
                {
                    obviro.mm.avt.Diagnostics.Logging.Logger.Instance.LogEx(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, LOGTAG, "Failed to load config file. Probably got corrupted. Recreating the file.",
                        ex.Message + "\r\n" + ex.StackTrace);

                    // A file that cannot be loaded is overwritten with an empty root and loaded
                    // again; this second Load is not guarded, so a failure here reaches the
                    // caller.
                    this.CreateEmptyConfigurationFile(this.m_strConfigFilePath);
                    newConfigDoc.Load(this.m_strConfigFilePath);
                }

                foreach (KeyValuePair<string,string> configElements in this.m_ConfigElementMap)
                {
                    // Splitting on '$' reverses the key building in ParseConfigSection and the
                    // indexer; a name that itself contains '$' ends up split into extra levels.
                    string[] keys = configElements.Key.Split( new char[]{'$'}, StringSplitOptions.RemoveEmptyEntries);
                    string strValue = configElements.Value;

                    // pass level zero. this will call all other recurssive stuff
                    this.UpdateXMLWithConfigData(0, newConfigDoc.DocumentElement, keys, strValue, newConfigDoc);
                }

                // Elements that exist in the file but not in the map are kept, because only
                // entries found in the map are updated or added.
                newConfigDoc.Save(strConfigFilePath); 

            }

            /// <summary>
            /// Passes the configuration data to the Configuration XML.
            /// The XMLDocument and the XMLNode are duplicated to perform the recurssion
            /// </summary>
            /// <param name="nNodeDepth">Node depth: Current node depth if the node traversal</param>
            /// <param name="configNode">XmlNode in the Configuartion</param>
            /// <param name="strKeys">Keys of the Configuration</param>
            /// <param name="strValue">Values of the Configuration</param>
            /// <param name="newConfigDoc">XML Document to update</param>
            /// <returns>true if the updating the configuration file was complete, false otherwise. 
            /// This is not an accurate indicator if the operation succeeded INSIDE the configuration file
            ///</returns>
            private bool UpdateXMLWithConfigData(int nNodeDepth, XmlNode configNode, string[] strKeys, string strValue, XmlDocument newConfigDoc)
            {
                bool bIsConnectionPluginConfig = false; // to detect ConnectionPluginConfig element in Xml
                bool bMoveLevel = false; // to go deeper in the XML node hierarchy
                bool bProcessLevel = (nNodeDepth == strKeys.Length -1); // to write the config

                // Keys come from the '$'-split of a map key with empty entries removed, so
                // "$Section$Element" arrives as ["Section","Element"]; depth 0 is the top section
                // and the last index is the element name.
                string strConfigName = strKeys[nNodeDepth];
                // Contains, not equality, so any key segment that includes the plugin section name
                // takes the plugin path, and its value is written as raw inner XML rather than as
                // a value attribute.
                if (strConfigName.Contains(CONNCT_PLUGIN_SECTION_ELEMENT_NAME))
                {
                    bIsConnectionPluginConfig = true;
                }

                // The name is spliced into the XPath unescaped, so a key segment holding an
                // apostrophe breaks the query and makes SelectSingleNode throw.
                XmlNode subNode = configNode.SelectSingleNode("./*[@name='" + strConfigName + "']");
                if (subNode != null)
                {
                    // sub-node with given name exists
                    if (bIsConnectionPluginConfig)
                    {
                        // The plugin branch sets or replaces the inner XML and does not recurse,
                        // and it returns false even though the write happened.
                        subNode.InnerXml = strValue;
                    }
                    else if (bProcessLevel)
                    {
                        // Assumes the matched node carries a value attribute; a ConfigSection
                        // found at the last key level has none, and this line then throws a
                        // NullReferenceException.
                        subNode.Attributes[CONFIG_ELEMENT_ATTRIBUTE_VALUE].Value = strValue;
                        return true;
                    }
                    else
                    {
                        // more levels need to be processed
                        bMoveLevel = this.UpdateXMLWithConfigData(nNodeDepth + 1, subNode, strKeys, strValue, newConfigDoc);
                    }
                }
                else
                {
                    // sub-node with given doesnot  exists
                    if (bIsConnectionPluginConfig)
                    {
                        // this becomes a CONFIG_SECTION_ELEMENT 
                        System.Xml.XmlElement newNode = newConfigDoc.CreateElement(CONFIG_SECTION_ELEMENT);
                        // The element is always named with the plugin section constant rather than
                        // strConfigName, so reading the file back files its content under that
                        // fixed map key.
                        newNode.SetAttribute(CONFIG_ELEMENT_ATTRIBUTE_NAME, CONNCT_PLUGIN_SECTION_ELEMENT_NAME );
                        configNode.AppendChild(newNode);
                        newNode.InnerXml = strValue;
                    }
                    else if(bProcessLevel)
                    {
                        System.Xml.XmlElement newNode = newConfigDoc.CreateElement(CONFIG_ELEMENT);
                        newNode.SetAttribute(CONFIG_ELEMENT_ATTRIBUTE_NAME, strConfigName);
                        newNode.SetAttribute(CONFIG_ELEMENT_ATTRIBUTE_VALUE, strValue);
                        configNode.AppendChild(newNode);
                        return true;
                    }
                    else
                    {
                        System.Xml.XmlElement newNode = newConfigDoc.CreateElement(CONFIG_SECTION_ELEMENT);
                        newNode.SetAttribute(CONFIG_ELEMENT_ATTRIBUTE_NAME, strConfigName);
                        configNode.AppendChild(newNode);
                        // Missing intermediate sections are created one level at a time, so a key
                        // with N segments can add up to N-1 nested ConfigSection elements before
                        // the ConfigElement.
                        bMoveLevel = this.UpdateXMLWithConfigData(nNodeDepth + 1, newNode, strKeys, strValue, newConfigDoc);
                    }                                        
                }

                return bMoveLevel;
            }

            /// <summary>
            /// Gets the boolean value from the set of keys
            /// </summary>
            /// <param name="keys">List of keys in the order of the xml file</param>
            /// <returns>Boolean Value</returns>
            public bool getBoolValue(params string[] keys)
            {
                string value = this[keys];
                // bool.Parse accepts "True"/"False" in any case and throws FormatException on
                // other text; setBoolValue writes "True" or "False".
                return bool.Parse(value);
            }

            /// <summary>
            /// Sets the boolean value from the set of keys
            /// </summary>
            /// <param name="value">Value to be set</param>
            /// <param name="keys">List of keys in the order of the xml file</param>
            public void setBoolValue(bool value, params string[] keys)
            {
                string sValue = value.ToString();
                this[keys] = sValue;
            }

                   /// <summary>
            /// Gets the Int value from the set of keys
            /// </summary>
            /// <param name="keys">List of keys in the order of the xml file</param>
            /// <returns>Int Value</returns>
            public int getIntValue(params string[] keys)
            {
                // indexed data
               string value = this[keys];
               // Throws FormatException for non-numeric text and OverflowException outside the
               // Int32 range; a missing key throws from the indexer first.
               return int.Parse(value);
            }

            /// <summary>
            /// Gets the Str value from the set of keys
            /// </summary>
            /// <param name="keys">List of keys in the order of the xml file</param>
            /// <returns>Str Value</returns>
            public string getStrValue(params string[] keys)
            {
                // indexed data
                return this[keys];
            }

            /// <summary>
            /// Sets the String value for a set of keys
            /// </summary>
            /// <param name="keys">List of keys in the order of the xml file</param>
            /// <param name="value">Value to be set</param>
            public void setStrValue(string value, params string[] keys)
            {
                // indexed data
                this[keys] = value;
                
            }

            /// <summary>
            /// Indexer to Get/Set the value of a setting pointed to by the set of keys
            /// </summary>
            /// <param name="keys">List of keys in the order of the xml file</param>
            /// <returns>Value of the setting</returns>
            public string this[params string[] keys]
            {
                get
                {
                    string strValue = null;
                    // Fewer than two keys is rejected because the map holds only section-qualified
                    // keys; a single name would never match.
                    if (keys.Length < 2)
                        throw new Exception("Incorrect number of arguments");

                    string strMapKey = "";
                    foreach (string key in keys)
                    {
                        // Builds the same "$a$b" form that ParseConfigSection produces, e.g.
                        // ("Audio","Rate") gives "$Audio$Rate".
                        strMapKey += "$" + key;
                    }

                    if (this.m_ConfigElementMap.TryGetValue(strMapKey, out strValue) == false)
                    {
                        throw new Exception("Unknown Configuration Element: " + strMapKey);
                    }
                    
                    return strValue;

                }
                set
                {
                    string strValue = value;

                    if (keys.Length < 2)
                        throw new Exception("Incorrect number of arguments");

                    string strMapKey = "";
                    foreach (string key in keys)
                    {
                        strMapKey += "$" + key;
                    }

                    // A set only changes the in-memory map; SaveConfiguration is needed to write
                    // it to the file.
                    if (this.m_ConfigElementMap.ContainsKey(strMapKey))
                        this.m_ConfigElementMap[strMapKey] = strValue;
                    else
                        this.m_ConfigElementMap.Add(strMapKey, strValue);
                }
            }

            public override string ToString()
            {
                System.Text.StringBuilder strBld = new StringBuilder();
                foreach (KeyValuePair<string, string> kv in this.m_ConfigElementMap)
                {
                    strBld.AppendFormat("({0} , {1})", kv.Key, kv.Value);
                    strBld.AppendLine();
                }
                return strBld.ToString();
            }

            /// <summary>
            /// Returns the Cached XML for the Connection Plugin Config
            /// Returns an empty ConfigSection element for the Connection Plugin Config if the CPC does not exists
            /// </summary>
            public string ConnectionPluginConfig
            {
                get
                {
                    System.Xml.XmlDocument configDoc = new System.Xml.XmlDocument();
                    System.Xml.XmlElement configElement = configDoc.CreateElement(CONFIG_SECTION_ELEMENT);
                    configElement.SetAttribute(CONFIG_ELEMENT_ATTRIBUTE_NAME, CONNCT_PLUGIN_SECTION_ELEMENT_NAME);
                    string xmlConfig = "";
                    // When no plugin section has been stored, this returns an empty ConfigSection
                    // element that carries only the name attribute.
                    if (this.m_ConfigElementMap.TryGetValue(CONNCT_PLUGIN_SECTION_ELEMENT_NAME, out xmlConfig))
                    {
                        configElement.InnerXml = xmlConfig;
                    }
                    return configElement.OuterXml;
                }
                set
                {
                    // validate the recieved xml
                    try
                    {
                        string strXMLConfig = value;
                        XmlDocument doc = new XmlDocument();
                        doc.XmlResolver = null;
                        doc.LoadXml(strXMLConfig);
                        string strConfigXPath = string.Format("//{0}[@{1}='{2}']", CONFIG_SECTION_ELEMENT, CONFIG_ELEMENT_ATTRIBUTE_NAME, 
                            CONNCT_PLUGIN_SECTION_ELEMENT_NAME);
                        // The "//" search finds the section at any depth in the given XML, and
                        // only the first match is used.
                        XmlNode cpcNode = doc.SelectSingleNode(strConfigXPath);
                        // XML that parses but has no matching section leaves the map unchanged and
                        // logs nothing; XML that does not parse is logged and also leaves it
                        // unchanged.
                        if (cpcNode != null)
                        {
                            // valid XML passed
                            string strConfigValue = cpcNode.InnerXml;
                            // update it in the map
                            if (this.m_ConfigElementMap.ContainsKey(CONNCT_PLUGIN_SECTION_ELEMENT_NAME))
                            {                               
                                this.m_ConfigElementMap[CONNCT_PLUGIN_SECTION_ELEMENT_NAME] = strConfigValue;
                            }
                            else
                            {
                                this.m_ConfigElementMap.Add(CONNCT_PLUGIN_SECTION_ELEMENT_NAME, strConfigValue);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        obviro.mm.avt.Diagnostics.Logging.Logger.Instance.LogEx(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, LOGTAG, "Failed to set connectioin plugin config",
                            ex.Message + "\r\n" + ex.StackTrace, Logger.Instance.MainLogControlId);
                    }
                }
            }
        }//end of class QACTConfigManager
    }//end of namespace ConfigManager

    namespace AreaDefinitionNS
    {
        /// <summary>
        /// Contains the Area Definition data and its related attribute. The class has all the methods required to process the 
        /// Area Definition XML as given in topology.xml
        /// </summary> 
        public class AreaDefinition : IAreaDefinition, IDisposable
        {
            private const string _TAG = "AreaDefinition";

            private string m_strAreaType;    
            private string m_strAreaName;    
            private Enums.AREA m_areaType;

            // there is a
            // 1: 1 mapping from area to the list. that is why the List cannot be replaced
            // An AreaDefintion will only use the list it has. as such methods for exposing this replacement is not created
            List<ITopologyDefinition> m_TopologyDefList;

            public Enums.AREA AreaType
            {
                get
                {
                    return this.m_areaType;
                }
            }

            public string AreaName
            {
                get
                {
                    return this.m_strAreaName;
                }
            }

            public List<ITopologyDefinition> TopologyDefList
            {
                get
                {
                    return m_TopologyDefList;
                }
            }

            #region Constructors

            /// <summary>
            /// CTOR for empty construction
            /// </summary>
            /// <param name="strAreaType">type od the area</param>
            /// <param name="strAreaName">name of the area</param>
            /// <param name="areaType">AREA enum type</param>
            /// <param name="topologyDefList">List of the Topology types</param>
            public AreaDefinition(string strAreaType, string strAreaName, Enums.AREA areaType, List<ITopologyDefinition> topologyDefList)
            {
                m_strAreaType = strAreaType;
                m_strAreaName = strAreaName;
                m_areaType = areaType;
                m_TopologyDefList = topologyDefList;
            }

            /// <summary>
            /// CTOR for incremental XML construction construction
            /// </summary>
            /// <param name="xmlAreaDefNode">Xml Node of  the area</param>
            public AreaDefinition(XmlNode xmlAreaDefNode)
            {
                InitDefinition(xmlAreaDefNode);
            }

            /// <summary>
            /// Deep copies the area definition
            /// </summary>
            /// <returns>Deep cloned area</returns>
            public IAreaDefinition Clone()
            {
                List<ITopologyDefinition> newTopoDefList = new List<ITopologyDefinition>();
                
                foreach (ITopologyDefinition item in this.m_TopologyDefList)
                {
                    newTopoDefList.Add(item.Clone());
                }

                return (new AreaDefinition(this.m_strAreaType, this.m_strAreaName, this.m_areaType, newTopoDefList));
            }

            #endregion

            #region Public Definition Manipulation methods

            #region Constants
            /// <summary>
            /// Area names that have no enum member of their own are mapped to an existing AREA
            /// value before parsing.
            /// </summary>
            private static Dictionary<string,string> m_areaSynonyms = 
                new Dictionary<string,string>() {
                    {"AFE_TX_MAD_HIGH", "AFE_TX" },
                    {"AFE_RX_MAD", "AFE_RX" },
                    { "ADAPTIVE_ANC", "AFE_TX"}
            };
            #endregion


            /// <summary>
            /// Initialize the members from the Area XML node
            /// </summary>
            /// <param name="xmlAreaDefNode">Xml Area Definitions for a particular area type</param>       
            private void InitDefinition(XmlNode xmlAreaDefNode)
            {
                // initalize the area type and the name
                m_strAreaType = xmlAreaDefNode.Attributes["type"].Value;
                m_strAreaName = xmlAreaDefNode.Attributes["name"].Value;

                string sAreaTypeSynonym;
                try
                {
                    sAreaTypeSynonym = m_strAreaName;
                    if ( m_areaSynonyms.ContainsKey(m_strAreaName))
                    {
                        sAreaTypeSynonym = m_areaSynonyms[m_strAreaName];
                        obviro.mm.avt.Diagnostics.Logging.Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Information,
                            _TAG, "Using Synonym " + sAreaTypeSynonym + " for Area Type: " + m_strAreaName);
                    }
                    // Enum.Parse is case-sensitive here; an unknown name is logged, and m_areaType
                    // keeps its default value.
                    m_areaType = (Enums.AREA)System.Enum.Parse(typeof(Enums.AREA), sAreaTypeSynonym);
                }
                catch (ArgumentException )
                {
                    obviro.mm.avt.Diagnostics.Logging.Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Information,
                        _TAG, "Undefined Area Type: " + m_strAreaName + " found in XML Definitions");                    
                }
                
                m_TopologyDefList = new List<ITopologyDefinition>();                

                uint nTopologyID;
                bool bCustomTopology;

                 // initalize the topology list
                foreach (XmlNode topologydef in xmlAreaDefNode)
                {
                    // Every child node is treated as a topology with an ID attribute; a comment or
                    // element without ID throws here.
                    nTopologyID = ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(topologydef.Attributes["ID"].Value);
                    // there are two cases where Topologies are declared custom
                    // 1: Topology ID is non-Talvavan ID
                    // 2: Topology has a "NewAdded" attribute
                    bCustomTopology =  !Utilities.IsTalvavanID(nTopologyID) || (topologydef.Attributes["NewAdded"] != null);
                    
                    TopologyDefinition topDef = new TopologyDefinition(topologydef, bCustomTopology);
                    
                    // For these four area types the dynamic attribute is cleared on every topology
                    // as it is loaded.
                    if(m_areaType == Enums.AREA.AUDIO_COPP_RX ||
                        m_areaType == Enums.AREA.AUDIO_COPP_TX ||
                        m_areaType == Enums.AREA.AUDIO_POPP_RX ||
                        m_areaType == Enums.AREA.AUDIO_POPP_TX )
                    {
                        topDef.ClearDynamicAttribute();
                    }
                                                  
                    m_TopologyDefList.Add(topDef);
                }
            }

            /// <summary>
            /// Generate the Definition for the XML
            /// </summary>
            /// <returns>The Xml node representing the definition. The node can be re-inserted into the xml.
            /// The original definition is unaltered.
            /// </returns>
            public XmlNode GenerateDefintion()
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlElement areaNode = xmlDoc.CreateElement("AREA");
                areaNode.SetAttribute("type", m_strAreaType);
                areaNode.SetAttribute("name", m_strAreaName);

                XmlNode newTopoNode = GetAllTopologiesDefinitions();

                foreach (XmlNode topoNode in newTopoNode)
                {
                    // Nodes are imported because each one belongs to another XmlDocument and
                    // cannot be appended directly.
                    areaNode.AppendChild( xmlDoc.ImportNode(topoNode, true));
                }
                return areaNode;

            }

            /// <summary>
            /// Generates the Area Definition to be stored in GHandleApp DB AreaDefs table
            /// </summary>
            /// <returns></returns>
            public XmlNode GenerateOpenDSPInformation()
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlElement areaNode = xmlDoc.CreateElement("AREA");
                areaNode.SetAttribute("type", m_strAreaType);
                areaNode.SetAttribute("name", m_strAreaName);

                foreach (ITopologyDefinition topDef in TopologyDefList)
                {
                    // Only custom topologies are emitted, and each is tagged NewAdded="true" so
                    // that reading it back marks it custom again.
                    if (topDef.IsCustomTopology)
                    {
                        XmlDocument tempXMLDoc = new XmlDocument();
                        tempXMLDoc.LoadXml(topDef.GenerateXml());
                        tempXMLDoc.DocumentElement.SetAttribute("NewAdded", "true");
                        areaNode.AppendChild(xmlDoc.ImportNode(tempXMLDoc.DocumentElement, true));
                    }
                }
                return areaNode;
            }

            public XmlNode GenerateADSPInformation()
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlElement areaNode = xmlDoc.CreateElement("AREA");
                areaNode.SetAttribute("type", m_strAreaType);
                areaNode.SetAttribute("name", m_strAreaName);

                XmlDocument tempXMLDoc;
                foreach (ITopologyDefinition topDef in TopologyDefList)
                {
                    tempXMLDoc = new XmlDocument();
                    tempXMLDoc.LoadXml(topDef.GenerateXml());

                    if (topDef.IsCustomTopology)
                    {
                        tempXMLDoc.DocumentElement.SetAttribute("NewAdded", "true");
                    }
                    areaNode.AppendChild(xmlDoc.ImportNode(tempXMLDoc.DocumentElement, true));
                }
                return areaNode;
            }
            /// <summary>
            /// Append a set of topology nodes to the area definition
            /// </summary>
            /// <param name="xmlAreaDefNode">Xml Area Definitions for a particular area type</param>       
            public void AppendTopologies(XmlNode xmlAreaDefNode)
            {
                foreach (XmlNode topologydef in xmlAreaDefNode)
                {                    
                    this.AppendTopology(topologydef);                    
                }
            }


            /// <summary>
            /// Appends a topology to the current area Definition
            /// </summary>
            /// <param name="topologyXmlNode">XmlNode of the Topology to be appended</param>
            public void AppendTopology(XmlNode topologyXmlNode)
            {
                // Only the NewAdded attribute marks a custom topology here; unlike InitDefinition,
                // the ID is not checked.
                bool bCustomTopology = !(topologyXmlNode.Attributes["NewAdded"] == null);

                TopologyDefinition newTopoDef = new TopologyDefinition(topologyXmlNode, bCustomTopology);

                // search for the existance of this topology type
                ITopologyDefinition currTopDef = this.m_TopologyDefList.Find(
                    x => x.TopologyID ==  newTopoDef.TopologyID);

                // An XML topology whose ID already exists is ignored, whereas the
                // ITopologyDefinition overload replaces the existing one.
                if (currTopDef == null)
                {
                    // new topology type. Add directly
                    m_TopologyDefList.Add(newTopoDef);
                }
            }

            /// <summary>
            /// Clears all the custom topologies from the current Area Definition
            /// </summary>
            public void ClearAllTopologies()
            {
                // Remove the custom topologies from the Area Def
                m_TopologyDefList.RemoveAll(
                    delegate( ITopologyDefinition item)
                    {
                        // Only custom topologies are removed, despite the method name.
                        return item.IsCustomTopology;
                    }
                );
            }


            /// <summary>
            /// Remove the Topology with the specified Topology Def
            /// </summary>
            /// <param name="topDef">Topology to be removed</param>
            public void RemoveTopologies(ITopologyDefinition topDef)
            {
                m_TopologyDefList.Remove(topDef);
            }

            /// <summary>
            /// Appends a topology to the definitons
            /// </summary>
            /// <param name="topDef">Topology to be added</param>
            public void AppendTopology(ITopologyDefinition topDef)
            {
                // A clone is stored so that the caller's object and the list never share one
                // instance; an entry with the same ID is replaced, and the new one goes to the
                // end.
                ITopologyDefinition newTopDef = topDef.Clone();
                ITopologyDefinition currTopDef = this.m_TopologyDefList.FirstOrDefault(
                    x => x.TopologyID == newTopDef.TopologyID);

                if (currTopDef != null)
                    m_TopologyDefList.Remove(currTopDef);

                m_TopologyDefList.Add(newTopDef);
            }
            
            #endregion

            public XmlNode GetAllTopologiesDefinitions()
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlNode newTopologyNode = xmlDoc.CreateElement("TOPOLOGY_LIST");

                 // Add a copy of topologies to the definitions
                foreach (ITopologyDefinition topDef in TopologyDefList)
                {
                    XmlDocument tempXMLDoc = new XmlDocument();
                    tempXMLDoc.LoadXml(topDef.GenerateXml());
                    if (topDef.IsCustomTopology)
                    {
                        tempXMLDoc.DocumentElement.SetAttribute("NewAdded", "true");
                    }
                    newTopologyNode.AppendChild(xmlDoc.ImportNode(tempXMLDoc.DocumentElement, true));
                }
                return newTopologyNode;
            }


            #region Disposable Interface Implementation

            /// <summary>
            /// IDisposable Interface the class
            /// </summary>
            public void Dispose()
            {
                // dispose all topologies
                if (this.m_TopologyDefList != null)
                {
                    foreach (ITopologyDefinition topDef in m_TopologyDefList)
                    {
                        // The topologies are disposed as well as removed, so clones taken earlier
                        // must not share objects with this list.
                        topDef.Dispose();
                    }
                    this.m_TopologyDefList.Clear();
                }
            }
            #endregion


            public bool UpdateModuleName(Enums.DSP_TYPE dspType, uint mID, string moduleName)
            {
                uint currentModuleID;
                foreach (ITopologyDefinition topologyDef in TopologyDefList)
                {
                    foreach (IModuleDescription moduleDescription in topologyDef.ModuleList)
                    {
                        currentModuleID = moduleDescription.ModuleId;
                        // Only the first matching module in each topology is renamed, though every
                        // topology is searched; dspType is not used, and the result is always
                        // true.
                        if (currentModuleID == mID)
                        {
                            moduleDescription.ModuleName = moduleName;
                            break;
                        }
                    }
                }
                return true;
            }
        }
    }//End of namespace AreaDefinitionNS
}//End of namespace obviro.mm.avt.UtilityLib
