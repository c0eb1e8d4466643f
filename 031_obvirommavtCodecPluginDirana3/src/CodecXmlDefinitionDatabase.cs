/*
 * Keeps two XML documents: static definitions loaded from the embedded Definitions_IDs resource,
 * and a topology document under a CodecOpenDSP root that is either supplied or built from the
 * static codec block list. Getters with Static in their names read the first document and the
 * others read the second, each returning a node or node list found by a fixed XPath. The paired
 * getters let callers combine built-in and topology-specific entries of the same kind. The two Set
 * methods change the topology document in place by swapping one child list under its root.
 */
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.CodecPlugin.Dirana3.Properties;
using System.Xml;

namespace obviro.mm.avt.CodecPlugin.Dirana3
{
    /// <summary>
    /// Main class to get the definitions
    /// All classes use these apis to get all the codec definitions
    /// </summary>
    class CodecXmlDefinitionDatabase : IXmlDefinitionsDatabase
    {
        /// <summary>
        /// The per-topology document, the only one changed by the Set methods.
        /// </summary>
        XmlDocument definitionsXml;
        /// <summary>
        /// Loaded fresh from the resource for every instance.
        /// </summary>
        XmlDocument staticDefinitionsXml;

        public CodecXmlDefinitionDatabase(string xmlToplogyDefinition)
        {
            this.staticDefinitionsXml = new XmlDocument();
            this.staticDefinitionsXml.LoadXml(Resources.Definitions_IDs);

            this.definitionsXml = new XmlDocument();
            if (xmlToplogyDefinition == null)
            {
                // The new root is never attached to the document, so its XML text is reloaded
                // below to make it the document element. The resulting document holds only
                // CODEC_BLOCK_LIST, so the interface, block and AB view getters return empty lists
                // for it.
                XmlNode root = this.definitionsXml.CreateElement("CodecOpenDSP");
                root.AppendChild(this.definitionsXml.ImportNode(staticDefinitionsXml.SelectSingleNode("DEFINITIONS/DEFINITION_DB/CODEC_BLOCK_LIST").Clone(), true));
                this.definitionsXml.LoadXml(root.OuterXml.ToString());
            }
            else
            {
                // Getters only match if this XML has a CodecOpenDSP root; malformed text makes
                // LoadXml throw an XmlException.
                this.definitionsXml.LoadXml(xmlToplogyDefinition);
            }
        }

        /// <summary>
        /// Returns the whole INTERFACE_DB parent rather than one of its lists.
        /// </summary>
        public XmlNode GetStaticDefinitionsInXml()
        {
            return this.staticDefinitionsXml.SelectSingleNode("DEFINITIONS/INTERFACE_DB");
        }

        #region Codec Definitions
        public XmlNode GetStaticCodecBlocksListNodeInXml()
        {
            XmlNode node = this.staticDefinitionsXml.SelectSingleNode("DEFINITIONS/DEFINITION_DB/CODEC_BLOCK_LIST");
            return node;
        }

        public XmlNode GetCodecBlocksListNodeInXml()
        {
            XmlNode node = this.definitionsXml.SelectSingleNode("CodecOpenDSP/CODEC_BLOCK_LIST");
            return node;
        }
        #endregion Codec Definitions

        #region Codec Area Definitions
        public XmlNodeList GetStaticAreaListInXml(CodecBlocks codecBlockType)
        {
            // The enum value is spliced into the XPath as a quoted name, so this matches only when
            // the ID attribute holds that name, e.g. RX becomes [@ID='RX'].
            XmlNodeList nodes = this.staticDefinitionsXml.SelectNodes("DEFINITIONS/DEFINITION_DB/CODEC_BLOCK_LIST/CODEC_BLOCK[@ID='" + codecBlockType + "']/AREA_LIST/AREA");
            return nodes;
        }

        public XmlNodeList GetAreaListInXml(CodecBlocks codecBlockType)
        {
            // Same ID splice as the static query, run against the topology document.
            XmlNodeList nodes = this.definitionsXml.SelectNodes("CodecOpenDSP/CODEC_BLOCK_LIST/CODEC_BLOCK[@ID='" + codecBlockType + "']/AREA_LIST/AREA");
            return nodes;
        }
        #endregion Codec Area Definitions

        #region Codec Topology Definitions
        public XmlNodeList GetStaticTopologyListInXml(CodecBlocks codecBlockType)
        {
            XmlNodeList nodes = this.staticDefinitionsXml.SelectNodes("DEFINITIONS/DEFINITION_DB/CODEC_BLOCK_LIST/CODEC_BLOCK[@ID='" + codecBlockType + "']/TOPOLOGY_LIST/TOPOLOGY");
            return nodes;
        }

        public XmlNodeList GetTopologyListInXml(CodecBlocks codecBlockType)
        {
            XmlNodeList nodes = this.definitionsXml.SelectNodes("CodecOpenDSP/CODEC_BLOCK_LIST/CODEC_BLOCK[@ID='" + codecBlockType + "']/TOPOLOGY_LIST/TOPOLOGY");
            return nodes;
        }
        #endregion Codec Area Definitions

        /// <summary>
        /// Static and topology interfaces are read separately so PIDDataBase can receive both.
        /// </summary>
        public XmlNodeList GetStaticInterfacesListInXml()
        {
            XmlNodeList nodes = this.staticDefinitionsXml.SelectNodes("DEFINITIONS/INTERFACE_DB/INTERFACE_LIST/INTERFACE");
            return nodes;
        }

        public XmlNodeList GetInterfacesListInXml()
        {
            XmlNodeList nodes = this.definitionsXml.SelectNodes("CodecOpenDSP/INTERFACE_LIST/INTERFACE");
            return nodes;
        }

        /// <summary>
        /// Struct elements have no topology-side counterpart.
        /// </summary>
        public XmlNodeList GetStaticStructElementsListInXml()
        {
            XmlNodeList nodes = this.staticDefinitionsXml.SelectNodes("DEFINITIONS/INTERFACE_DB/STRUCT_LIST/STRUCT");
            return nodes;
        }

        #region Codec AB_VIEW Definitions
        public XmlNodeList GetABViewListInXml()
        {
            XmlNodeList nodes = this.definitionsXml.SelectNodes("CodecOpenDSP/AB_VIEW_LIST/AB_VIEW");
            return nodes;
        }

        public XmlNodeList GetBlocksListInXml()
        {
            XmlNodeList nodes = this.definitionsXml.SelectNodes("CodecOpenDSP/BLOCK_LIST/Block");
            return nodes;
        }

        public XmlNodeList GetStaticABViewListInXml()
        {
            // The AB_VIEW_LIST node must exist in the resource, because the result is used without
            // a check.
            XmlNode dataNode = this.staticDefinitionsXml.SelectSingleNode("DEFINITIONS/DEFINITION_DB/AB_VIEW_LIST");
            XmlNodeList nodes = dataNode.SelectNodes("AB_VIEW");
            return nodes;
        }

        public XmlNodeList GetStaticBlocksListInXml()
        {
            // The BLOCK_LIST node must likewise exist in the resource.
            XmlNode dataNode = this.staticDefinitionsXml.SelectSingleNode("DEFINITIONS/DEFINITION_DB/BLOCK_LIST");
            XmlNodeList nodes = dataNode.SelectNodes("Block");
            return nodes;
        }

        public bool SetTopologyListInXml(XmlNode topologyDefinitionsInXml)
        {
            // The list sits under the CodecOpenDSP root; a document without one gets the new list
            // added.
            XmlNode dataNode = this.definitionsXml.SelectSingleNode("CodecOpenDSP");
            XmlNode oldNode = dataNode.SelectSingleNode("TOPOLOGY_LIST");

            if (oldNode != null)
                dataNode.RemoveChild(oldNode);
            // ImportNode copies the given node deeply into this document, so the caller's node
            // stays where it was; the copy goes after the root's other children. The method
            // returns true in every case that does not throw.
            dataNode.AppendChild(this.definitionsXml.ImportNode(topologyDefinitionsInXml, true));

            return true;
        }

        /// <summary>
        /// Works like SetTopologyListInXml, but for AREA_LIST directly under the root.
        /// </summary>
        public bool SetAreaListInXml(XmlNode areaDefinitionsInXml)
        {
            XmlNode dataNode = this.definitionsXml.SelectSingleNode("CodecOpenDSP");
            XmlNode oldNode = dataNode.SelectSingleNode("AREA_LIST");

            if (oldNode != null)
                dataNode.RemoveChild(oldNode);
            dataNode.AppendChild(this.definitionsXml.ImportNode(areaDefinitionsInXml, true));

            return true;
        }
        #endregion Codec Definitions

        /// <summary>
        /// These four getters return INTERFACE_DB child lists from the static document only.
        /// </summary>
        public XmlNode GetBaseTypeDefinitionsInXml()
        {
            return this.staticDefinitionsXml.SelectSingleNode("DEFINITIONS/INTERFACE_DB/BASE_DATA_TYPE_LIST");
        }

        public XmlNode GetEnumTypeDefinitionsInXml()
        {
            return this.staticDefinitionsXml.SelectSingleNode("DEFINITIONS/INTERFACE_DB/ENUMS_LIST");
        }

        public XmlNode GetConstantDefinitionsInXml()
        {
            return this.staticDefinitionsXml.SelectSingleNode("DEFINITIONS/INTERFACE_DB/CONSTANT_LIST");
        }

        public XmlNode GetStructDefinitionsInXml()
        {
            return this.staticDefinitionsXml.SelectSingleNode("DEFINITIONS/INTERFACE_DB/STRUCT_LIST");
        }

        #region UI Parameters configurations list
        public XmlNodeList GetUIParamsConfigListInXml()
        {
            // Get list of all UI Properties placing control in UI
            XmlNodeList nodes = this.staticDefinitionsXml.SelectNodes("DEFINITIONS/DEFINITION_DB/UI_PARAM_CONFIG_LIST/UI_PARAM");
            // The UI parameter list comes only from the static document; it has no topology
            // counterpart.
            return nodes;
        }
        #endregion UI Parameters configurations list
    }
}
