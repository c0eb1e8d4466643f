using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.Xml;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS
{
    /// <summary>
    /// Table, area and property definitions for one SWP.
    /// </summary>
    internal interface ISWPDefinitions
    {
        /// <summary>
        /// This will get the complete table definition available for this SWP.
        /// </summary>
        /// <param name="tableDefList">Table definition available<see cref="TableDefinitions"/></param>
        /// <returns>Whether the function call was success or not</returns>
        QSM_RESULT GetTableDefinitions(out TableDefinitions tableDefList);

        /// <summary>
        /// All tables that uses the given index type will return results
        /// </summary>
        /// <param name="areaDefList">This will contain the table definitions that are returned</param>
        /// <returns>Whether the function call was success or not</returns>
        QSM_RESULT GetAreaDefinitions(out AreaDefinitions areaDefList);

        /// <summary>
        /// This will return the Device Properties definitions present in this swp definition
        /// </summary>
        /// <param name="devicePropertiesNode">Device Properties definition available</param>
        /// <returns>Whether the function call was success or not</returns>
        QSM_RESULT GetDevicePropertiesDefinition(out XmlNode devicePropertiesNode);

        /// <summary>
        /// This will return the Global Properties definitions present in this swp definition
        /// </summary>
        /// <param name="globalPropertiesNode">Global Properties definition available</param>
        /// <returns>Whether the function call was success or not</returns>
        QSM_RESULT GetGlobalPropertiesDefinition(out XmlNode globalPropertiesNode);

        /// <summary>
        /// There may be some device type related definitions in some Audio and voice designer files.
        /// This will get the name of the definitions and the corresponding XmlNode
        /// </summary>
        /// <param name="strDefinitionName">The name of the definition such as the "DefaultView" </param>
        /// <param name="someDefinitionNode">The corresponding XmlNode containing the type related
        /// definition</param>
        /// <returns>Whether the function call was success or not</returns>
        QSM_RESULT GetAnyDefinition(string strDefinitionName, out XmlNode someDefinitionNode);

        /// <summary>
        /// Gives the versions of the definitions as an XML node.
        /// </summary>
        QSM_RESULT GetDefinitionsVersions(out XmlNode defVersionsNode);

        /// <summary>
        /// This will get the Interface definition from the current definition manager for the given interface id
        /// </summary>
        /// <param name="interfaceId">Interface Id specified as in the (Software) Interface Def file</param>
        /// <param name="interfaceDefXmlStr">The interface definition returned here</param>
        /// <returns></returns>
        QSMResult GetInterfaceDefinition(uint interfaceId, out string interfaceDefXmlStr);


    }
}
