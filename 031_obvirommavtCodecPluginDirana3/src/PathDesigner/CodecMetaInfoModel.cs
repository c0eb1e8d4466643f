/*
 * Loads the DIRANA3 meta-information XML from an embedded resource and turns it into three lists
 * held in the base class fields: gateway types, configurations and connection types. Initialize
 * runs from the constructor and fills them in a fixed order. Connections look up configurations by
 * id, so they must see the full configuration list. Each configuration is found by its element
 * name, taken from a fixed list and searched for anywhere in the document.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows;

namespace obviro.mm.avt.CodecPlugin.Dirana3.PathDesigner
{
    /// <summary>
    /// Holds the parsed lists as public fields; subclasses fill them by overriding Initialize.
    /// </summary>
    public class CodecMetaInfo
    {
        /// <summary>
        /// Filled from every cdc_gateway_type node; an entry can be null where a node lacks a name
        /// or value attribute.
        /// </summary>
        public List<CodecParameter> m_gateway_types; //gateway types

        //List of all configurations & connections for user to choose from
        public List<DIRANA3Configuration> m_codecConfigurations;
        /// <summary>
        /// Each connection refers into m_codecConfigurations, so the two lists are built together.
        /// </summary>
        public List<DIRANA3Connection> m_connection_types;       

        protected CodecMetaInfo( )
        {
        }

        /// <summary>
        /// Empty here, and the base constructor does not call it, so a subclass must call it
        /// itself.
        /// </summary>
        protected virtual void Initialize(XmlNode cdcNode)
        {           
        }
    }

    //Provides Codec specific #Defines Information
    public class CodecDIRANA3MetaInfo : CodecMetaInfo
    {
        /// <summary>
        /// Kept after construction; the parsed nodes belong to this document.
        /// </summary>
        private XmlDocument m_xmlDoc;

        //Constructor
        public CodecDIRANA3MetaInfo()
        {
            m_xmlDoc = new XmlDocument();
            // LoadXml throws if the resource text is not well-formed XML.
            m_xmlDoc.LoadXml(Properties.Resources.dirana3_meta_info.ToString());
            // Passes the document's first child as the root. The XPath queries start with //, so
            // they search the whole document whichever node is passed.
            Initialize(m_xmlDoc.FirstChild);
        }

        //Parse & Create Configurations, Connections & List of Gateway types
        protected override void Initialize(XmlNode cdcNode)
        {
            // The lists are replaced, not cleared, so calling Initialize again drops any earlier
            // results.
            m_gateway_types = new List<CodecParameter>();
            m_connection_types = new List<DIRANA3Connection>();
            m_codecConfigurations = new List<DIRANA3Configuration>();

            //Generate List for Gateway Types
            ParseCodecParameters(cdcNode.SelectNodes("//cdc_gateway_type"), m_gateway_types);

            //Generate Configurations
            string[] ConfigIds = {                                        
                  "cdc_input_type_e"                    
                , "cdc_channel_mode_e"                  
                , "cdc_analog_input_mode_e"            
                , "cdc_host_i2s_mode_e"                
                , "cdc_i2sformat_type_e"               
                , "cdc_output_type_e"                  
                , "cdc_host_i2s_pad_mode_e"            
                , "cdc_linedriver_dc_shift_mode_e"     
                , "cdc_spdif_input_mode_e"             
                , "cdc_spdif_freq_range_e"             
                , "cdc_tdm_input_sync_mode_e"          
                , "cdc_tdm_bitwidth_e"                 
                , "cdc_tdm_input_type_e"               
                , "cdc_tdm_output_type_e"              
                , "cdc_tdm_output_num_channels_e"      
                , "cdc_tdm_pad_mode_e"                 
                , "cdc_spdif_output_mode_e"            
                , "cdc_tdm_slot_mono_selection_type_e" 
                , "cdc_tdm_slot_stereo_selection_type_e"};

            // Must run before ParseCodecConnections, which matches connection elements against
            // these configurations by id.
            ParseCodecConfigurations(cdcNode, ConfigIds, m_codecConfigurations);

            //Generate Connections
            ParseCodecConnections(cdcNode.SelectNodes("//connection_type"), m_codecConfigurations, m_connection_types);
        }

        //Parse & Create List of Gateway types
        void ParseCodecParameters(XmlNodeList nodeList, List<CodecParameter> codecParametersList)
        {
            // When no nodes match, nothing is added.
            if (nodeList != null)
            {
                CodecParameter codecParamObj;

                foreach (XmlNode node in nodeList)
                {
                    codecParamObj = CodecParameter.GetInstance(node);
                    // Null results from GetInstance are added as well.
                    codecParametersList.Add(codecParamObj);
                }
            }
        }

        //Parse & Create List of Codec Configurations
        void ParseCodecConfigurations(XmlNode rootNode, string[] configIds, List<DIRANA3Configuration> configurationsList)
        {
            for (int i = 0; i < configIds.Length; i++)
            {
                // Takes the first node with that tag anywhere in the document. The configurations
                // follow the order of ConfigIds; for example, index 0 comes from cdc_input_type_e.
                XmlNode configNode = rootNode.SelectSingleNode("//" + configIds[i]);

                DIRANA3Configuration codecConfigObj = DIRANA3Configuration.Parse(configNode);
                configurationsList.Add(codecConfigObj);
            }
        }

        //Parse & Create List of Codec Connections
        void ParseCodecConnections(XmlNodeList nodeList, List<DIRANA3Configuration> configurationsList, List<DIRANA3Connection> connectionsList)
        {
            if (nodeList != null)
            {
                DIRANA3Connection codecConnObj;

                foreach (XmlNode node in nodeList)
                {
                    // Each connection receives the full configuration list, so its elements can be
                    // linked by id.
                    codecConnObj = DIRANA3Connection.Parse(node, configurationsList);
                    connectionsList.Add(codecConnObj);
                }
            }
        }
    }

    //To Create List of all Configuration Elements
    public struct ConfigElementStruture
    {
        public string Id { get; set;}
        /// <summary>
        /// Read from the size attribute, in decimal or 0x hex.
        /// </summary>
        public uint Size { get; set;}
        /// <summary>
        /// Null when no configuration's id matched Id during DIRANA3Connection.Parse.
        /// </summary>
        public DIRANA3Configuration configuration { get; set;}
    }
}
