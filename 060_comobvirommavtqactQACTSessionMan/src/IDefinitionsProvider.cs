using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using ResourcesLibrary;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.DeviceDesignerDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.OpenDSPDataProcessor;


namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    /// <summary>
    /// Definitions lookups exposed by the session manager: tables, indices, topologies, areas,
    /// modules, interfaces and versions. Most methods report status through QSMResult or QSM_RESULT
    /// and hand data back through out parameters, so callers should check the result before reading
    /// an out value.
    /// </summary>
    public interface IDefinitionsProvider
    {

        /// <summary>
        /// This function is used to get a list of CalibrationDatabaseNS.acdb_table's
        /// </summary>
        /// <param name="lstTableDefs">The out list of tables defined in the definitions files</param>
        /// <returns>False if failed</returns>
        QSMResult GetTableDefinitions(out List<TableDefinition> lstTableDefs);

        /// <summary>
        /// This function is used to provide index name for a given index value and type 
        /// </summary>
        /// <param name="indexType">Type of index</param>
        /// <param name="IndexValue">Index value for go which index name needs to be found out</param>
        /// <param name="indexName">Index name found for the provided index type and value</param>
        /// <param name="isLongName">Indicates that the requested index name should be a long name or not</param>
        /// <returns>False if failed</returns>
        QSMResult GetIndexName(ACDBFileManagerNS.TABLE_INDEX indexType, uint IndexValue, out string indexName, bool isLongName = false);
        
        
        
        /// <summary>
        /// This function is used to get the module's name from a module id
        /// </summary>
        /// <param name="tblID">This is the id of the table which contains the module</param>
        /// <param name="idx">This is the id which is the module's id in the table defined by tblID</param>
        /// <param name="modName">The name of the module for the given ids</param>
        /// <returns>False if failed</returns>
		QSMResult GetModuleName(uint tblID, Indices idx, out string modName);

        /// <summary>
        /// This function is used to get the index values and names from a TABLE_INDEX.
        /// </summary>
        /// <param name="indexType">The index type for which the values are required</param>
        /// <param name="indexValueNameMap">The map of index values and names</param>
        /// <returns>False if failed</returns>
		QSMResult GetIndexNameList(ACDBFileManagerNS.TABLE_INDEX indexType, out Dictionary<uint, string> indexValueNameMap);

        /// <summary>
        /// This function extracts the primary IDs from a raw id
        /// </summary>
        /// <param name="tblId">Table ID for which primary ids need to be extracted</param>
        /// <param name="ids">raw ids from which all the indices are to be taken</param>
        /// <param name="idx">extracted primary ids is the output to the function</param>
        /// <returns></returns>
        QSMResult GetPrimaryIndicesFromRawIds(uint tblId, uint[] ids, out ACDBFileManagerNS.PrimaryIndices idx);

        /// <summary>
        /// This generate the raw id given a table and indices - primary and secondary ones
        /// </summary>
        /// <param name="tblID">This is the id of the table which contains the module</param>
        /// <param name="allIndices">This contains primary and the secondary indices</param>
        /// <param name="primaryIdx">This is the derived primary indices</param>
        /// <param name="secIdx">This is the derived secondary indices</param>
        /// <param name="RawIdsList">This is the generated Raw Id</param>
        /// <returns></returns>
        QSMResult GetRawIdsFromIndices(uint tblID, Indices allIndices, out PrimaryIndices primaryIdx, out SecondaryIndices secIdx, out List<uint[]> RawIdsList);

        /// <summary>
        /// This function is used to get the table definitions
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="pidVersList"></param>
        /// <returns></returns>
        QSMResult GetPidVersions(QSMFileTypeInfo fileInfo, out Dictionary<uint, uint> pidVersList);

        /// <summary>
        /// This function is used to get the topology definitions
        /// </summary>
        /// <param name="DeviceID"></param>
        /// <param name="area"></param>
        /// <param name="topologyID"></param>
        /// <param name="xmlTopologyDef"></param>
        /// <returns></returns>
        QSMResult GetTopologyDefinition(uint DeviceID, AREA area, uint topologyID, out string xmlTopologyDef);

        /// <summary>
        /// Topology lookups by id. The RTC variant takes no area or device, the AREA overloads
        /// narrow the search to one area, and the last overload returns a parsed
        /// ITopologyDefinition instead of raw XML text.
        /// </summary>
        QSMResult GetTopologyDefinitionRtc(uint topologyID, out string xmlTopologyDef);
        /// <summary>
        /// Same lookup as the device-scoped overload above, but without a device id, so the area
        /// and topology id alone select the definition.
        /// </summary>
        QSMResult GetTopologyDefinition(AREA area, uint topologyID, out string xmlTopologyDef);
        /// <summary>
        /// Returns the topology as an ITopologyDefinition object so callers need not parse the XML
        /// string returned by the other overloads.
        /// </summary>
        QSMResult GetTopologyDefinition(AREA area, uint topologyID, out ITopologyDefinition topologyDef);

        /// <summary>
        /// This function is used to get the device's name from a device id
        /// </summary>
        /// <param name="deviceIDList">This is the list of ids whose name we need</param>
        /// <param name="deviceIDNameMap"></param>
        /// <returns></returns>
        QSMResult GetDeviceName(List<uint> deviceIDList, out Dictionary<uint, string> deviceIDNameMap);

        /// <summary>
        /// This function is used to get definitions files
        /// </summary>
        /// <param name="topologyListNode"></param>
        /// <returns></returns>
        QSM_RESULT GetAllTopologiesDefinitions(out XmlNode topologyListNode);

        /// <summary>
        /// This function is used to get Topology Definitions
        /// </summary>
        /// <param name="topologyList"></param>
        /// <returns></returns>
        QSM_RESULT GetAllTopologyDefinitions(out IList<ITopologyDefinition> topologyList);

        /// <summary>
        /// This function is used to get the List of Topologies Info
        /// </summary>
        /// <param name="topologyUIInfoMap"></param>
        /// <returns></returns>
        QSM_RESULT GetAllTopologyUIInfo(out Dictionary<uint, ITopologyUIInfo> topologyUIInfoMap);

        /// <summary>
        /// This function gets the list of AreaDefinition(all the aredefinition files list nodes under top list node areadefinitions)
        /// </summary>
        /// <param name="areaListNode">all areadefinition file list node</param>
        /// <returns></returns>
        QSM_RESULT GetAllAreaDefinitions(out XmlNode areaListNode);

        /// <summary>
        /// This function is used to get the Area Definitions
        /// </summary>
        /// <param name="areaDefinitions"></param>
        /// <returns></returns>
        QSM_RESULT GetAllAreaDefinitions(out AreaDefinitions areaDefinitions);

        /// <summary>
        /// This function is used to verify whether the device property with given topoVersion and platFormBit is supported by DefinitionsProvider or not.
        /// </summary>
        /// <param name="areaType"> area of design. Ex: AREA.AUDIO</param>
        /// <param name="topologyId"> topology id</param>
        /// <param name="isInUse"> boolian output values</param>
        /// <returns></returns>
        QSM_RESULT IsTopologyInUse(AREA areaType, uint topologyId, out bool isInUse);

        /// <summary>
        /// This function gets the list of all block definitions(object list) for audio area
        /// </summary>
        /// <param name="blockListNode">out parameter ,BlockDefinition file's list node for audio area</param>
        /// <returns></returns>
        QSM_RESULT GetAllBlockDefinitions(out XmlNode blockListNode);

        /// <summary>
        /// This function gets the list of all block definitions(object list) for voice and audio area
        /// </summary>
        /// <param name="blockListNode">list of all BlockDefinition file list node for voice and audio area</param>
        /// <returns></returns>
        QSM_RESULT GetAllBlockDefinitionsComplete(out XmlNode blockListNode);

        /// <summary>
        /// This function to get the list of all inteface definitions
        /// </summary>
        /// <param name="interfaceListNode">List of all interface definitions</param>
        /// <returns></returns>
        QSM_RESULT GetAllInterfaceDefinitions(out XmlNode interfaceListNode);

        /// <summary>
        /// This function returns the list of all ADSPModule and interface definitions list nodes
        /// </summary>
        /// <param name="moduleListNode">out parameter, the list of all ADSPModule definitions list node</param>
        /// <param name="interfaceListNode">out parameter, the list of all InterfaceDefinition list node</param>
        /// <returns></returns>
        QSM_RESULT GetAllADSPModuleParameterDefinitions(out XmlNode moduleListNode, out XmlNode interfaceListNode);

        /// <summary>
        /// This function is used to get the list of all definitions versions and area versions
        /// </summary>
        /// <param name="defVersionsNode"></param>
        /// <returns></returns>
        QSM_RESULT GetDefinitionsVersions(out XmlNode defVersionsNode);

        /// <summary>
        /// This funtion is to get the VolumeModuleType
        /// </summary>
        /// <param name="MID"></param>
        /// <param name="TableID"></param>
        /// <param name="volumeModuleType"></param>
        /// <returns></returns>
        QSMResult GetVolumeModuleType(uint MID, uint TableID, out global::obviro.mm.avt.FeaturePluginHost.VOLUME_MODULE_TYPE volumeModuleType);
        /// <summary>
        /// Looks up a warning of the given WarningType and returns its text through warningStr.
        /// Callers should rely on the QSMResult, not on the string, to learn whether such a warning
        /// exists.
        /// </summary>
        QSMResult IsWarningMessagePresent(WarningType warningType, out string warningStr);

        /// <summary>
        /// This function is to get the ModuleVersion
        /// </summary>
        /// <param name="MID"></param>
        /// <param name="moduleVersion"></param>
        /// <returns></returns>
        QSMResult GetModuleVersion(uint MID, out uint? moduleVersion);

        /// <summary>
        /// This function is to get the param list for the module withoug topology info
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="MID"></param>
        /// <param name="dir"></param>
        /// <param name="PIDList"></param>
        /// <returns></returns>
        QSMResult GetParamListForModule(global::obviro.mm.avt.FeaturePluginHost.CALIBRATION_MODE mode, uint MID, out DIRECTION dir, out IList<uint> PIDList);

        /// <summary>
        /// This function is to get the param list for the module
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="MID"></param>
        /// <param name="instanceId"></param>
        /// <param name="topologyId"></param>
        /// <param name="dir"></param>
        /// <param name="PIDList"></param>
        /// <returns></returns>
        QSMResult GetParamListForModule(global::obviro.mm.avt.FeaturePluginHost.CALIBRATION_MODE mode, uint MID, uint instanceId, uint topologyId, out DIRECTION dir, out IList<uint> PIDList);

        /// <summary>
        /// This function is to get all supported channel typess, along with their index as key.
        /// </summary>
        /// <param name="channelMappings"></param>
        /// <returns></returns>
        QSMResult GetSupportedChanneltypes(out Dictionary<uint, string> channelMappings);

        /// <summary>
        /// This function is to get the Table Definition 
        /// </summary>
        /// <param name="tableId"></param>
        /// <param name="tableDefinition"></param>
        /// <returns></returns>
        QSMResult GetTableDefinition(uint tableId, out TableDefinition tableDefinition);

        /// <summary>
        /// This function is used to get the module definition for the given moduleId
        /// </summary>
        /// <param name="moduleId">moduleId param return definition</param>
        /// <param name="moduleDefXmlStr">xml</param>
        /// <returns>QSMResult</returns>
        QSMResult GetADSPModuleDefinition(uint moduleId, out string moduleDefXmlStr);

        /// <summary>
        /// To get dsp module definition for the given dsp type.
        /// </summary>
        /// <param name="dspType">Type of dsp module</param>
        /// <param name="moduleId">id by which the definition will be searched for</param>
        /// <param name="wDspModuleDefinition">Out param contains module definition</param>
        /// <returns></returns>
        QSMResult GetModuleDefinition(DSP_TYPE dspType, uint moduleId, out IModuleDefinition wDspModuleDefinition);

        /// <summary>
        /// This function is to get the module definition 
        /// </summary>
        /// <param name="topologyId"></param>
        /// <param name="moduleId"></param>
        /// <param name="instanceId"></param>
        /// <param name="moduleDefinition"></param>
        /// <returns></returns>
        QSMResult GetModuleDefinition(uint topologyId, uint moduleId, uint instanceId, out IModuleDefinition moduleDefinition);

        /// <summary>
        /// This function is used to get the interface definition of the given interface id
        /// </summary>
        /// <param name="interfaceId"></param>
        /// <param name="interfaceDefXmlStr"></param>
        /// <returns></returns>
        QSMResult GetInterfaceDefinition(uint interfaceId, out string interfaceDefXmlStr);

        /// <summary>
        /// This function is to get the Topology Designer Version based on the version contained
        /// </summary>
        /// <param name="topologyDesignerVersion"></param>
        /// <returns></returns>
        QSMResult GetTopologyDesignerVersion(out uint topologyDesignerVersion);

        /// <summary>
        /// This function is used to get the ParamList for WDSP Module
        /// </summary>
        /// <param name="blockID"></param>
        /// <param name="PIDList"></param>
        /// <returns></returns>
        QSMResult GetParamListForWDSPModule(uint blockID, out IList<uint> PIDList);

        /// <summary>
        /// This function is used to get the Table Definition for a perticular table
        /// </summary>
        /// <param name="TableID"></param>
        /// <param name="TableDef"></param>
        /// <returns></returns>
        QSMResult GetOneTableDefinition(uint TableID, out TableDefinition TableDef);

        /// <summary>
        /// This function is to get the AudioProcessing module definition
        /// </summary>
        /// <param name="MID"></param>
        /// <param name="dir"></param>
        /// <returns></returns>
        QSMResult GetADSPModuleDirection(uint MID, out DIRECTION dir);

        /// <summary>
        /// This function is to get the value for given primary and secondary indices from ACDB
        /// </summary>
        /// <param name="tblID"></param>
        /// <param name="primaryIds"></param>
        /// <param name="secIds"></param>
        /// <param name="idx"></param>
        /// <param name="idVal"></param>
        /// <returns></returns>
        QSMResult GetIndexValue(uint tblID, PrimaryIndices primaryIds, SecondaryIndices secIds, ACDBFileManagerNS.TABLE_INDEX idx, out uint idVal);

        /// <summary>
        /// The function is used to get the secondary ids from raw ids
        /// </summary>
        /// <param name="tblID"></param>
        /// <param name="rawIds"></param>
        /// <param name="primaryIdx"></param>
        /// <param name="secIdx"></param>
        /// <returns></returns>
        QSMResult GetSecondaryIndicesFromRawIds(uint tblID, uint[] rawIds, ACDBFileManagerNS.PrimaryIndices primaryIdx, out ACDBFileManagerNS.SecondaryIndices secIdx);
        
        /// <summary>
        /// This function is to get the  module definitions
        /// </summary>
        /// <param name="dspType">dsp module type</param>
        /// <param name="moduleList"></param>
        /// <returns></returns>
        QSMResult GetDefinitionsFromSession(DSP_TYPE dspType, out IList<IModuleDefinition> moduleList);

        /// <summary>
        /// This function is to get proc id definitions
        /// </summary>
        /// <param name="procIdToTypeMap"></param>
        /// <returns></returns>
        QSMResult GetProcIDDefinitions(out Dictionary<uint, string> procIdToTypeMap);

        /// <summary>
        /// This function is to get unavailable tool list
        /// </summary>
        /// <param name="unavalibleToolsListNode"></param>
        /// <returns></returns>
        QSMResult GetUnavailableToolList(out XmlNode unavalibleToolsListNode);

        /// <summary>
        /// This function is to modify the codec supported features. if it is disabled by licensing file, this function removes unsupported features.
        /// </summary>
        /// <param name="codecXmlNode"></param>
        /// <returns></returns>
        QSMResult ReplaceCodecSupportedFeatures(XmlNode codecXmlNode);

        /// <summary>
        /// This function is to get global table modules
        /// </summary>
        /// <returns></returns>
        QSMResult GetGlobalTblModules(out List<IModuleDefinition> glblTblModulesList);

        /// <summary>
        /// This function is to set global table modules
        /// </summary>
        /// <returns></returns>
        QSMResult SetGlobalTblModules(List<IModuleDefinition> glblTblModulesList);

        /// <summary>
        /// This function is to verify whether the global property with topoVersion and platFormBit is supported or not.
        /// </summary>
        /// <param name="isGlobalTblConfigSupported"> based on the input topoversion and platformBits </param>
        /// <returns></returns>
        QSMResult IsGlobalTableConfigSupported(out bool isGlobalTblConfigSupported);

        /// <summary>
        /// Common function is to get ProcID for the provided Topology,ModuleId and InstanceID from topology
        /// </summary>
        /// <param name="topologyId">Topology ID that contains Module</param>
        /// <param name="moduleId">Module ID </param>
        /// <param name="instanceId"> Instance ID</param>
        /// <param name="procId"></param>
        /// <returns></returns>
        QSMResult GetProcIDFromTopologyModuleInstanceIDs(uint topologyId, uint moduleId, uint instanceId, out ushort? procId);

        /// <summary>
        /// /// This function returns the Topology ID for the given table ID and indices
        /// </summary>
        /// <param name="tableId">table ID</param>
        /// <param name="indices">indices for perticular table</param>
        /// <param name="topologyId">topology Id</param>
        /// <param name="devInfo">device dev info(optional)</param>
        /// <returns></returns>
        QSMResult GetTopologyIDfromTableandIndices(uint tableId, Indices indices, out uint? topologyId, DeviceProperties devInfo = null);

        /// <summary>
        /// This function is to get the table definitions xml
        /// </summary>
        /// <param name="tblDefinitionsXml"></param>
        /// <returns></returns>
        QSMResult GetTableDefinitionsXml(out XmlNode tblDefinitionsXml);

        /// <summary>
        /// This function is to set the table definitions xml
        /// </summary>
        /// <param name="tblDefinitionsXml"></param>
        /// <returns></returns>
        QSMResult SetTableDefinitionsXml(XmlNode tblDefinitionsXml);

        /// <summary>
        /// This function is to update the Topology Designer Version
        /// </summary>
        /// <param name="topDesgnVer"></param>
        /// <returns></returns>
        QSMResult UpdateTopologyDesignerVersion(int topDesgnVer);

        /// <summary>
        /// This function is to check whether the given dsp type is supported
        /// </summary>
        /// <param name="dspType"></param>
        /// <param name="isSupported"></param>
        /// <returns></returns>
        QSMResult IsDSPTypeSupported(DSP_TYPE dspType, out bool isSupported);

        /// <summary>
        /// This function is to set the default data of the params of a module
        /// </summary>
        /// <param name="dspType"></param>
        /// <param name="moduleId"></param>
        /// <param name="paramDefaultData"></param>
        /// <returns></returns>
        QSMResult SetModuleDefaultData(DSP_TYPE dspType, uint moduleId, Dictionary<uint, byte[]> paramDefaultData);

        /// <summary>
        /// This function is to get the definitions node list xml for the given node list name
        /// </summary>
        /// <param name="defNodeListName"></param>
        /// <param name="definitionsNodeLisXml"></param>
        /// <returns></returns>
        QSMResult GetDefinitionsNodeListXml(string defNodeListName, out XmlNode definitionsNodeLisXml);

        /// <summary>
        /// This function is to set the definitions node list xml for the given node list name
        /// </summary>
        /// <param name="defNodeListName"></param>
        /// <param name="definitionsNodeLisXml"></param>
        /// <returns></returns>
        QSMResult SetDefinitionsNodeListXml(string defNodeListName, XmlNode definitionsNodeLisXml);

        /// <summary>
        /// This function is to append a new definition node xml
        /// </summary>
        /// <param name="definitionsNodeLisXml"></param>
        /// <returns></returns>
        QSMResult AppendNewDefinitionNodeXml(XmlNode definitionsNodeLisXml);

    }
}
