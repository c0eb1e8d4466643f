/*
 * Loads the embedded TableDefinitions XML once per instance and hands out nodes of it by fixed
 * XPath. Each getter returns a node from that same document, or null when the path has no match.
 */
using obviro.mm.avt.CodecPlugin.Dirana3.Properties;

using System.Xml;

namespace obviro.mm.avt.CodecPlugin.Dirana3
{
    internal class CodecTablesDefinitionsDatabase
    {
        XmlDocument staticDefinitionsXml;

        public CodecTablesDefinitionsDatabase()
        {
            this.staticDefinitionsXml = new XmlDocument();
            this.staticDefinitionsXml.LoadXml(Resources.TableDefinitions);
        }

        public XmlNode GetTableDefinitionsListNodeInXml()
        {
            XmlNode node = this.staticDefinitionsXml.SelectSingleNode("DEFINITIONS/TABLE_LIST");
            return node;
        }

        public XmlNode GetIndiceDefinitionsListNodeInXml()
        {
            XmlNode node = this.staticDefinitionsXml.SelectSingleNode("DEFINITIONS/INDEX_LIST");
            return node;
        }

        public XmlNode GetGainTypesListNodeInXml()
        {
            // This INDEX element is a child of the INDEX_LIST node returned above, not a separate
            // list.
            XmlNode node = this.staticDefinitionsXml.SelectSingleNode("DEFINITIONS/INDEX_LIST/INDEX[@name='GainType']");
            return node;
        }
    }
}
