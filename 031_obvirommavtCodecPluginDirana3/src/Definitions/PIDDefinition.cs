/*
 * Describes one parameter, written as an INTERFACE node, through an ID, name, maximum size,
 * default hex string and an ordered list of configuration elements, and converts it to and from
 * XML. Parse reads the node's attributes and turns each CONFIG_ELEMENT, CONFIG_ELEMENT_ARRAY and
 * CONFIG_ELEMENT_SEQUENCE child into an element. While doing so it records which plain element
 * carries each sequence's length. Generate writes the same structure back and uses that record to
 * add LINK_TO children to length elements and SEQUENCE_LENGTH children to sequences. Only Parse
 * fills the record, so a definition built through a constructor produces no such links.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Generic;
using System.Xml;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.CodecPlugin.Dirana3.Definitions
{
    /// <summary>
    /// Represents parameter 
    /// </summary>
    public class PIDDefinition : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Implementation

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Only the PIDName setter raises it; all other values change without notification.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        private uint m_PIDID;
        private string m_PIDName = "";
        /// <summary>
        /// Both constructors set this to true, and Parse then replaces it with its isCustom
        /// argument.
        /// </summary>
        private bool m_isCustomPIDDefinition;
        private uint m_maxSize;
        private string m_defaultValueString;
        /// <summary>
        /// Maps a sequence's name to the name of the plain config element that holds its length.
        /// For example, a LINK_TO named "Samples" inside the element "Count" stores Samples -&gt;
        /// Count.
        /// </summary>
        private Dictionary<string, string> m_sequenceElementsLength;
        private ObservableCollection<ConfigElement> m_configElementsList;
        /// <summary>
        /// A read-only view over m_configElementsList that ConfigElementsList hands out, so callers
        /// see additions but can only add through AddConfigElement or Parse.
        /// </summary>
        private ReadOnlyObservableCollection<ConfigElement> m_readOnlyConfigElementsList;

        /// <summary>
        /// Unique parameter name
        /// </summary>
        public string PIDName
        {
            get
            {
                return m_PIDName;
            }
            set
            {
                m_PIDName = value;
                RaisePropertyChanged("PIDName");
            }
        }
        /// <summary>
        /// Unique parameter ID
        /// </summary>
        public uint PIDID
        {
            get
            {
                return m_PIDID;
            }
        }

        public bool IsCustomPIDDefinition
        {
            get
            {
                return m_isCustomPIDDefinition;
            }
        }

        public uint MaxSize
        {
            get
            {
                return m_maxSize;
            }
        }

        public string DefaultValueString
        {
            get
            {
                return m_defaultValueString;
            }
        }

        /// <summary>
        /// List of config/array elements
        /// </summary>
        public ReadOnlyObservableCollection<ConfigElement> ConfigElementsList
        {
            get
            {
                return m_readOnlyConfigElementsList;
            }
        }

        public PIDDefinition(uint pIdID, string pIdName)
        {
            m_PIDID = pIdID;
            m_PIDName = pIdName;

            m_isCustomPIDDefinition = true;
            m_configElementsList = new ObservableCollection<ConfigElement>();
            m_readOnlyConfigElementsList = new ReadOnlyObservableCollection<ConfigElement>(m_configElementsList);
            m_sequenceElementsLength = new Dictionary<string, string>();

            // With no size or default string given, both start empty, and only AddConfigElement
            // builds up the default string.
            m_maxSize = 0;
            m_defaultValueString = string.Empty;
        }

        public PIDDefinition(uint pIdID, string pIdName, uint maxSize, string defaultValueString)
        {
            m_PIDID = pIdID;
            m_PIDName = pIdName;

            m_isCustomPIDDefinition = true;
            m_configElementsList = new ObservableCollection<ConfigElement>();
            m_readOnlyConfigElementsList = new ReadOnlyObservableCollection<ConfigElement>(m_configElementsList);
            m_sequenceElementsLength = new Dictionary<string, string>();

            m_maxSize = maxSize;
            m_defaultValueString = defaultValueString;
        }

        /// <summary>
        /// Adds Configuration Element to the List
        /// </summary>
        /// <param name="configElement"></param>
        public void AddConfigElement(ConfigElement configElement)
        {
            // Besides storing the element, this appends the hex of its default bytes to the
            // default value string. The string is therefore the concatenation of the elements'
            // defaults in the order they were added; MaxSize is not adjusted.
            m_configElementsList.Add(configElement);
            m_defaultValueString += ConverterUtils.ConvertBytesToHexString(configElement.GenerateDefaultDataBytes());
        }

        /// <summary>
        /// Generate XML Node for ParameterConfiguration
        /// </summary>
        /// <returns></returns>
        public XmlNode Generate()
        {
            // The returned element belongs to this new XmlDocument, so callers have to import it
            // before appending it to another document.
            XmlDocument document = new XmlDocument();
            XmlElement PIDDefinitionElement = document.CreateElement("INTERFACE");
            PIDDefinitionElement.SetAttribute("I_id", "0x" + m_PIDID.ToString("X8"));
            PIDDefinitionElement.SetAttribute("name", m_PIDName);
            PIDDefinitionElement.SetAttribute("maxSize", m_maxSize.ToString());
            PIDDefinitionElement.SetAttribute("NewAdded", "true");
            // The stored default string is written as it is; Generate does not recompute it from
            // the elements.
            PIDDefinitionElement.SetAttribute("hexStr", m_defaultValueString);

            XmlNode node;
            XmlElement linkToElement, sequenceLengthElement;
            ConfigElement tempConfigElement;

            foreach (ConfigElement configElement in ConfigElementsList)
            {
                // ImportNode deep-copies the element's node into this document so it can be
                // appended here; the copy's name decides which branch below applies.
                node = document.ImportNode(configElement.Generate(), true);

                if(node.Name.Equals("CONFIG_ELEMENT"))
                {
                    // One length element can serve several sequences and gets one LINK_TO for each
                    // sequence that maps to it; times and defaultvalue are always written as fixed
                    // values.
                    foreach(string key in m_sequenceElementsLength.Keys)
                    {
                        if(m_sequenceElementsLength[key].Equals(configElement.ElementName))
                        {
                            //Add LINK_TO Node to Sequence
                            linkToElement = document.CreateElement("LINK_TO");
                            linkToElement.SetAttribute("name", key);
                            linkToElement.SetAttribute("type", "CONFIG_ELEMENT_SEQUENCE");
                            linkToElement.SetAttribute("times", "1");
                            linkToElement.SetAttribute("defaultvalue", "0");

                            node.AppendChild(linkToElement);
                        }
                    }
                }
                else if(node.Name.Equals("CONFIG_ELEMENT_SEQUENCE") && m_sequenceElementsLength.ContainsKey(configElement.ElementName))
                {
                    //Add SEQUENCE_LENGTH Node to Sequence
                    sequenceLengthElement = document.CreateElement("SEQUENCE_LENGTH");
                    // Only a sequence with a linked length element gets one. A length element
                    // named "Count" gives "CountLen".
                    sequenceLengthElement.SetAttribute("name", m_sequenceElementsLength[configElement.ElementName] + "Len");

                    tempConfigElement = null;

                    // Finds the first element in the list whose name equals the recorded length
                    // element name. Its type, minimum and maximum become the SEQUENCE_LENGTH
                    // attributes, and enable is always written as false.
                    for (int lenLoop = 0; lenLoop < ConfigElementsList.Count; lenLoop++)
                    {
                        if(ConfigElementsList[lenLoop].ElementName.Equals(m_sequenceElementsLength[configElement.ElementName]))
                        {
                            tempConfigElement = ConfigElementsList[lenLoop];
                            break;
                        }
                    }

                    sequenceLengthElement.SetAttribute("type", tempConfigElement.ElementType);
                    sequenceLengthElement.SetAttribute("min", tempConfigElement.MinimumValue.ToString());
                    sequenceLengthElement.SetAttribute("max", tempConfigElement.MaximumValue.ToString());
                    sequenceLengthElement.SetAttribute("enable", "false");

                    node.AppendChild(sequenceLengthElement);

                }

                PIDDefinitionElement.AppendChild(node);
            }

            return PIDDefinitionElement;
        }

        /// <summary>
        /// Parse Parameter ModuleDefinition XML Node and return Instance
        /// </summary>
        /// <param name="paramDefinitionInXml"></param>
        /// <returns></returns>
        public static PIDDefinition Parse(XmlNode paramDefinitionInXml, bool isCustom)
        {
            // Each read assumes the attribute exists; a missing attribute gives a null from
            // Attributes and a NullReferenceException on .Value before any element is parsed.
            string pIDName = paramDefinitionInXml.Attributes["name"].Value;

            UInt32 pIdId = ConverterUtils.ConvertStringToUI32(paramDefinitionInXml.Attributes["I_id"].Value);

            UInt32 maxSize = ConverterUtils.ConvertStringToUI32(paramDefinitionInXml.Attributes["maxSize"].Value);

            // The hexStr value is kept as it is. The elements parsed below go straight into the
            // list rather than through AddConfigElement, so their defaults are not appended a
            // second time.
            string defaultHexString = paramDefinitionInXml.Attributes["hexStr"].Value;

             PIDDefinition pIDDefinition = new PIDDefinition(pIdId,pIDName, maxSize, defaultHexString);

             // Set after construction because the constructor always marks the definition as
             // custom.
             pIDDefinition.m_isCustomPIDDefinition = isCustom;


            ConfigElement configElementObj = null;
            //for loop to popolate the configelement
            foreach (XmlNode currentConfigElementXmlNode in paramDefinitionInXml.ChildNodes)
            {
                // Reset for every child so that a child with another name, such as a comment or
                // text node, is skipped instead of adding the previous element again.
                configElementObj = null;
                //first get the configelement of the parameter definition
                if (currentConfigElementXmlNode.Name.Equals("CONFIG_ELEMENT"))
                {
                    configElementObj = ConfigElement.Parse(currentConfigElementXmlNode);
                    if (currentConfigElementXmlNode.HasChildNodes)
                    {
                        foreach (XmlNode currentChildXmlNode in currentConfigElementXmlNode.ChildNodes)
                        {
                            if (currentChildXmlNode.Name == "LINK_TO")
                            {
                                // Records sequence name -> this element's name; Dictionary.Add
                                // throws if two LINK_TO children name the same sequence.
                                pIDDefinition.m_sequenceElementsLength.Add(currentChildXmlNode.Attributes["name"].Value, configElementObj.ElementName);
                            }
                        }

                    }

                }
                //get the config array element if there is one for this parameter definition
                else if (currentConfigElementXmlNode.Name.Equals("CONFIG_ELEMENT_ARRAY"))
                {
                    configElementObj = ArrayElement.Parse(currentConfigElementXmlNode);
                }
                else if (currentConfigElementXmlNode.Name.Equals("CONFIG_ELEMENT_SEQUENCE"))
                {
                    // Uses the links recorded so far, so a link is found only when its
                    // CONFIG_ELEMENT comes earlier among the children; otherwise the sequence is
                    // parsed with an empty length name.
                    if (pIDDefinition.m_sequenceElementsLength.ContainsKey(currentConfigElementXmlNode.Attributes["name"].Value))
                    {
                        configElementObj = SequenceElement.Parse(currentConfigElementXmlNode, pIDDefinition.m_sequenceElementsLength[currentConfigElementXmlNode.Attributes["name"].Value]);
                    }
                    else
                    {
                        configElementObj = SequenceElement.Parse(currentConfigElementXmlNode, string.Empty);
                    }
                }

                if (configElementObj != null)
                {
                    pIDDefinition.m_configElementsList.Add(configElementObj);
                }
            }

            return pIDDefinition;
        }
       
    }
}
