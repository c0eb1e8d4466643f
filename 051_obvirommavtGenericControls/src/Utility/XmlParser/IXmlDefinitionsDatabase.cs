using System.Xml;

namespace obviro.mm.avt.GenericControls.Utility.XmlParser
{
    /// <summary>
    /// Source of the XML type definitions that Utils reads: base data types, enums, constants and
    /// structures. Each feature or codec plugin hands in its own database.
    /// </summary>
    public interface IXmlDefinitionsDatabase
    {
        /// <summary>
        /// Node whose BASE_DATA_TYPE children define the base types.
        /// </summary>
        XmlNode GetBaseTypeDefinitionsInXml();

        /// <summary>
        /// Node whose ENUM children define the enums.
        /// </summary>
        XmlNode GetEnumTypeDefinitionsInXml();

        /// <summary>
        /// Node whose children define the constants.
        /// </summary>
        XmlNode GetConstantDefinitionsInXml();

        /// <summary>
        /// Node whose children define the structures.
        /// </summary>
        XmlNode GetStructDefinitionsInXml();
    }
}
