using System.Xml;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.CodecPlugin
{
    /// <summary>
    /// Wraps one definitions document and returns its sections by fixed paths. Each getter returns
    /// null if its section is absent.
    /// </summary>
    public class XMLDefinitionDatabase : IXmlDefinitionsDatabase
    {
        private XmlDocument m_xmlDocument;

        #region Constructors

        public XMLDefinitionDatabase(string definitionsXmlString)
        {
            m_xmlDocument = new XmlDocument();
            // A null resolver stops LoadXml from fetching external DTDs or entities. Malformed XML
            // makes this constructor throw.
            m_xmlDocument.XmlResolver = null;
            m_xmlDocument.LoadXml(definitionsXmlString);
        }

        #endregion

        #region IXmlDefinitionsDatabase interface implementation

        /// <summary>
        /// This function gets the base type list stored in the definitions file
        /// </summary>
        /// <returns>The XML node storing the base type definitions list</returns>
        public virtual XmlNode GetBaseTypeDefinitionsInXml()
        {
            return m_xmlDocument.SelectSingleNode("DEFINITIONS/INTERFACE_DB/BASE_DATA_TYPE_LIST");
        }
        /// <summary>
        /// This function gets the enum list stored in the definitions file
        /// </summary>
        /// <returns>The XML node storing the enum definitions list</returns>
        public virtual XmlNode GetEnumTypeDefinitionsInXml()
        {
            return m_xmlDocument.SelectSingleNode("DEFINITIONS/INTERFACE_DB/ENUMS_LIST");
        }
        /// <summary>
        /// This function gets the constant list stored in the definitions file
        /// </summary>
        /// <returns>The XML node storing the constant definitions list</returns>
        public virtual XmlNode GetConstantDefinitionsInXml()
        {
            return m_xmlDocument.SelectSingleNode("DEFINITIONS/INTERFACE_DB/CONSTANT_LIST");
        }
        /// <summary>
        /// This function gets the struct type list stored in the definitions file
        /// </summary>
        /// <returns>The XML node storing the struct definitions list</returns>
        public virtual XmlNode GetStructDefinitionsInXml()
        {
            return m_xmlDocument.SelectSingleNode("DEFINITIONS/INTERFACE_DB/STRUCT_LIST");
        }

        ////////////////////////////////////////////////////////////////////////////////
        public virtual XmlNode GetADIEProfileInterfaceDefinition()
        {
            // Returns only the first INTERFACE under INTERFACE_LIST, so any other interfaces are
            // never returned.
            return m_xmlDocument.SelectSingleNode("DEFINITIONS/INTERFACE_DB/INTERFACE_LIST/INTERFACE");
        }
        public uint GetADIEProfileInterfaceId()
        {
            XmlNode interfNode = GetADIEProfileInterfaceDefinition();
            // Throws when the interface node or its I_id attribute is missing.
            return ConverterUtils.ConvertStringToUI32(interfNode.Attributes["I_id"].Value);
        }
        ////////////////////////////////////////////////////////////////////////////////

        #endregion
    }
}
