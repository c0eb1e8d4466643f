/*
 * Describes a table by its name, numeric ID, gain-dependence flag and the ordered list of index
 * kinds that address its entries. It can be built from a name and ID alone or parsed from an XML
 * element. When parsed, the element's attributes set the scalar values, and its child elements
 * give the index list through the shared name-to-index map.
 */
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.Enums;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;

namespace obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions
{
    public class TableDefinition
    {

        #region Properties
        /// <summary>
        /// Kept when the XML has no name attribute; the name-and-ID constructor overwrites it.
        /// </summary>
        private string m_TableName = "TABLE_UNKNOWN";

        public string TableName
        {
            get { return this.m_TableName; }
        }

        private uint m_TableID;

        public uint TableID
        {
            get { return this.m_TableID; }
        }

        /// <summary>
        /// False unless the XML's gainDepTable attribute is exactly "yes", so values such as "Yes"
        /// or "true" leave it false.
        /// </summary>
        private bool m_isGainDependantTable;

        public bool IsGainDependantTable
        {
            get { return this.m_isGainDependantTable; }
        }

        private List<TABLE_INDEX> m_tableIndicesList;

        /// <summary>
        /// Read-only wrapper over the same list, so indices added during parsing show through it.
        /// </summary>
        private ReadOnlyCollection<TABLE_INDEX> m_tableIndicesListReadOnly;

        public ReadOnlyCollection<TABLE_INDEX> TableIndicesList
        {
            get { return m_tableIndicesListReadOnly; }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Leaves the index list and its read-only view null and the gain flag false.
        /// </summary>
        public TableDefinition(string tableName, uint tableID)
        {
            m_TableName = tableName;
            m_TableID = tableID;
        }

        public TableDefinition(XmlNode tableDefXmlNode)
        {
            m_tableIndicesList = new List<TABLE_INDEX>();
            m_tableIndicesListReadOnly = new ReadOnlyCollection<TABLE_INDEX>(m_tableIndicesList);

            foreach (XmlAttribute attr in tableDefXmlNode.Attributes)
            {
                switch (attr.Name)
                {
                    case "name":
                        m_TableName = attr.Value;
                        break;
                    case "ID":
                        // Parsed by ConverterUtils; the ID stays 0 when the attribute is absent.
                        m_TableID = ConverterUtils.ConvertStringToUI32(attr.Value);
                        break;
                    case "gainDepTable":
                        m_isGainDependantTable = (attr.Value == "yes");
                        break;
                    default:
                        //don't care
                        break;
                }
            }

            // Adds one index per child element, in document order; comments and text nodes are
            // skipped. An unrecognised or missing "def" adds UNKNOWN instead of being skipped, so
            // each position still lines up with its child element.
            foreach (XmlNode childNode in tableDefXmlNode.ChildNodes)
            {
                if (childNode.Attributes == null)
                    continue;
                if (childNode.Attributes["def"] != null && IndiceNamesToTableIndicesMap.ContainsKey(childNode.Attributes["def"].Value))
                {
                    m_tableIndicesList.Add(IndiceNamesToTableIndicesMap[childNode.Attributes["def"].Value]);
                }
                else
                {
                    m_tableIndicesList.Add(TABLE_INDEX.UNKNOWN);
                }
            }
        }

        #endregion Constructor
        /// <summary>
        /// Index names are matched case-sensitively against each child's def attribute; "Block"
        /// maps to MODULE and "GainRange" to CDSP_GAIN_STEP. The field is public, static and
        /// writable, so any change to it affects every later parse.
        /// </summary>
        public static Dictionary<string, TABLE_INDEX> IndiceNamesToTableIndicesMap = new Dictionary<string, TABLE_INDEX>()
        {
            {"Device", TABLE_INDEX.DEVICE},
            {"Samplerate",TABLE_INDEX.SAMPLERATE},
            {"GainType", TABLE_INDEX.CDSP_GAIN_TYPE},
            {"GainRange", TABLE_INDEX.CDSP_GAIN_STEP},
            {"Block", TABLE_INDEX.MODULE},
            {"Param", TABLE_INDEX.PARAM},
        };
    }
}
