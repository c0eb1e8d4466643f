/*
 * Turns nodes of the codec meta-information XML into objects. DIRANA3Configuration.Parse builds a
 * configuration from one node and its child parameter nodes. DIRANA3Connection.Parse builds a
 * connection whose configuration elements are linked by id to configurations that were already
 * parsed, so the configurations list must be complete before any connection is parsed.
 * CodecParameter reads a name and a numeric value from the attributes of one node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.ComponentModel;

namespace obviro.mm.avt.CodecPlugin.Dirana3.PathDesigner
{
    //Connection Type Class for USECASE, PCM OUT
    public class DIRANA3Connection
    {
        //Private Fields
        private string m_Name;
        /// <summary>
        /// Parsed from the value attribute, which may be decimal or 0x-prefixed hex.
        /// </summary>
        private uint m_Value;
        /// <summary>
        /// Name attribute of the first child node, or an empty string when the connection node has
        /// no children.
        /// </summary>
        private string m_ConfigurationName;
        /// <summary>
        /// Never null after Parse; it is empty when there is no configuration child.
        /// </summary>
        private List<ConfigElementStruture> m_ConfigElements;

        //Properties
        public string Name { get { return m_Name; } }
        public override string ToString() { return m_Name; } //For Display purpose
        public uint Value { get { return m_Value; } }
        public string ConfigurationName { get { return m_ConfigurationName; } }
        /// <summary>
        /// AsReadOnly wraps the internal list without copying it, so later changes to the list show
        /// through, but callers cannot add or remove entries through the wrapper.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<ConfigElementStruture> ConfigElements { get { return m_ConfigElements.AsReadOnly(); } }

        //Private Constructor
        DIRANA3Connection() { }

        //Static Construction Method - To Parse codec_meta_info.xml and generate DIRANA3 Configuration
        //Parse takes two inputs
        //1. XmlNode to original meta configuration node created while reading meta info file codec_meta_info.xml
        //2. Created Configurations
        public static DIRANA3Connection Parse(XmlNode connectionNode, List<DIRANA3Configuration> configurationsList)
        {
            DIRANA3Connection connObj = new DIRANA3Connection();

            //Set Fields directly from Meta information file           
            connObj.m_Name = connectionNode.Attributes["name"].Value;
            // Throws if the attribute is missing or is not a valid unsigned 32-bit number; for
            // example "0x1A" and "26" both give 26.
            connObj.m_Value = ConverterUtils.ConvertStringToUI32(connectionNode.Attributes["value"].Value);

            //contained configuration information
            if (connectionNode.FirstChild != null)
            {
                // Only the first child is read as the configuration; any further children of the
                // connection node are ignored.
                connObj.m_ConfigurationName = connectionNode.FirstChild.Attributes["name"].Value;
                connObj.m_ConfigElements = new List<ConfigElementStruture>();

                ConfigElementStruture codecConfigElement;
                // Each child of the configuration node becomes one element, in document order.
                foreach (XmlNode codecConfigElementNode in connectionNode.FirstChild.ChildNodes)
                {
                    codecConfigElement = new ConfigElementStruture() ;
                    codecConfigElement.Id = codecConfigElementNode.Attributes["name"].Value;
                    codecConfigElement.Size = ConverterUtils.ConvertStringToUI32(codecConfigElementNode.Attributes["size"].Value);

                    //Search configuration element in the all generated configurations list
                    foreach(DIRANA3Configuration config in configurationsList )
                    {
                        // m_Id holds the tag name of the configuration's node, so an element's
                        // name attribute must equal that tag. For example,
                        // name="cdc_tdm_bitwidth_e" matches the configuration parsed from the
                        // <cdc_tdm_bitwidth_e> node.
                        if (config.m_Id == codecConfigElement.Id)
                        {
                            // The first match wins; when no configuration matches, configuration
                            // stays null.
                            codecConfigElement.configuration = config;
                            break;
                        }
                    }

                    // ConfigElementStruture is a struct, so the list stores its own copy of the
                    // element built in this iteration.
                    connObj.m_ConfigElements.Add(codecConfigElement);
                }
            }
            else
            {
                // Sets the same postcondition as the other branch, so ConfigurationName and
                // ConfigElements can be used without null checks.
                connObj.m_ConfigurationName = string.Empty;
                connObj.m_ConfigElements = new List<ConfigElementStruture>();
            }

            return connObj;
        }
    }

    //Configuration Class for Codec 
    public class DIRANA3Configuration : INotifyPropertyChanged
    {
        private string m_Name;
        /// <summary>
        /// Public because DIRANA3Connection.Parse reads it directly when matching elements; it
        /// holds the XML tag name, not an attribute.
        /// </summary>
        public string m_Id;
        private List<CodecParameter> m_CodecElementsList;

        public string Name { get { return m_Name; } }
        /// <summary>
        /// Read-only wrapper over the live list, with no copy made.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<CodecParameter> CodecElementsList { get { return m_CodecElementsList.AsReadOnly(); } }

        //Private Constructor
        private DIRANA3Configuration(string Name, string Id)
        {
            m_Name = Name;
            m_Id = Id;
        }

        /// <summary>
        /// Copies the name and the id; the new object refers to the same parameter list as this
        /// one, so both share those parameters.
        /// </summary>
        public DIRANA3Configuration Clone()
        {
            DIRANA3Configuration config = new DIRANA3Configuration(m_Name, m_Id);
            config.m_CodecElementsList = this.m_CodecElementsList;

            return config;
        }

        //Static Constructor - To Parse codec_meta_info.xml and generate DIRANA3 Configuration
        //Parse takes one input.  XmlNode to codec_meta_info.xml configuration node created while reading meta info                
        public static DIRANA3Configuration Parse(XmlNode rootNode)
        {
            // The display name comes from the name attribute, while the id is the node's own tag
            // name.
            DIRANA3Configuration configObj = new DIRANA3Configuration(rootNode.Attributes["name"].Value, rootNode.Name);
            configObj.m_CodecElementsList = new List<CodecParameter>();

            CodecParameter prmObj;
            foreach (XmlNode node in rootNode.ChildNodes)
            {
                // GetInstance yields null for a child that has no name or value attribute, and
                // that null is still added, so the list can hold null entries.
                prmObj = CodecParameter.GetInstance(node);
                configObj.m_CodecElementsList.Add(prmObj);
            }

            return configObj;
        }

        #region Properties Changed Helper

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // Skips raising when nothing is subscribed, so no null delegate is invoked.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

    }

    //Parameter Class for gateway_types, configuration element types & connection element types
    public class CodecParameter
    {
        private string m_name;
        private uint m_value;

        public override string ToString() { return m_name; } //For Display purpose
        public string Name { get { return m_name; } }
        public uint Value { get { return m_value; } }

        //Private Constructor
        private CodecParameter() { }

        //Static Constructor
        public static CodecParameter GetInstance(XmlNode prmNode)
        {
            CodecParameter prmObj = new CodecParameter();
            try
            {
                // GetNamedItem returns null for a missing attribute, so the .Value access throws
                // and the catch turns that into a null result. A value that is not numeric or is
                // out of range ends the same way.
                prmObj.m_name = prmNode.Attributes.GetNamedItem("name").Value;
                prmObj.m_value = ConverterUtils.ConvertStringToUI32(prmNode.Attributes.GetNamedItem("value").Value);
            }
            catch (Exception)
            {
                // Callers get null instead of an exception and must expect null entries.
                return null;
            }

            return prmObj;
        }
    }
}
