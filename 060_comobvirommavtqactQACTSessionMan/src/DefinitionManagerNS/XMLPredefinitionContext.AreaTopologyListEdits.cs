/*
 * Keeps a session's module, interface and topology definitions and applies edits to them. Each
 * module or topology edit is made twice, once in the topologies held inside each area of the area
 * list and once in the separate list m_topologyDefinitionList, so both stay in step.
 * ImportBlockAndInterfaceDefinitions fills the ADSP module object map, which
 * GetPIDListForANewAddedADSPModule and RemoveUnsupportedModules read later. Lookup methods return
 * PID lists filtered by tool policy for a calibration mode, or default payload bytes taken from
 * custom XML definitions or the algorithm database. Most edit methods catch exceptions, log them
 * through QSMResult.LogException and return ERROR_UNKNOWN; they do not undo changes already made.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Collections;

using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

using FPHost = obviro.mm.avt.FeaturePluginHost;

using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.AreaDefinitionNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib;
using System.Reflection;


namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS
{
    /// <summary>
    /// Content class for per-subsys XML predefinition
    /// </summary>
    internal partial class XMLPredefinitionContext : IDisposable
    {
        /// <summary>
        /// Cat a master BlockDefinition.xml & Interface Definition.xml files to QACT predefined 
        /// xml formats.
        /// </summary>
        /// <param name="blockListNode">BlockDefinition.xml file's blocklist node</param>
        /// <param name="interfaceListNode">Interface Definition.xml file's interfacelist node</param>
        internal QSM_RESULT ImportBlockAndInterfaceDefinitions(XmlNode blockListNode, XmlNode interfaceListNode)
        {
            Dictionary<uint, IParamDefinition> inftDefinitions = new Dictionary<uint, IParamDefinition>();
            
            foreach (XmlNode interfaceNode in interfaceListNode.ChildNodes)
            {
                IParamDefinition ifDef = null;
                // The XElement-based parsers take LINQ to XML input, so each DOM node is re-parsed
                // from its OuterXml.
                XElement node = XElement.Parse(interfaceNode.OuterXml);
                // An interface node that GetInterfaceObject rejects (returns false) is skipped
                // without any error.
                if (DSPParamDefinition.GetInterfaceObject(node, out ifDef))
                {
                    if (!inftDefinitions.ContainsKey(ifDef.ParamId))
                    {
                        inftDefinitions.Add(ifDef.ParamId, ifDef);
                    }
                }
            }

            // The map is created only when it is missing, so repeated imports add to the same map
            // instead of replacing it.
            if (m_ADSPMIDBlockObjectMap == null)
            {
                m_ADSPMIDBlockObjectMap = new Dictionary<uint, IModuleDefinition>();
            }

            foreach (XmlNode moduleNode in blockListNode.ChildNodes)
            {
                DSPModuleDefinition modDef = null;
                XElement node = XElement.Parse(moduleNode.OuterXml);
                modDef = new DSPModuleDefinition(node, inftDefinitions, false);
                // A module ID that is already present keeps its earlier definition, and the new
                // one is discarded.
                if (!m_ADSPMIDBlockObjectMap.ContainsKey(modDef.ModuleId))
                {
                    m_ADSPMIDBlockObjectMap.Add(modDef.ModuleId, modDef);
                }
            }

            // There is no try/catch here, so a parse exception reaches the caller and modules
            // added before the failure stay in the map.
            return QSM_RESULT.SUCCESS;
        }

        internal QSM_RESULT GetDefaultDataForNewAddedPID(uint pid, uint pidVers, out byte[] payload)
        {
            // Looks up the custom XML definition string stored for pid. Comparing each key with
            // pid is a linear form of a key lookup, and at most one key can match.
            foreach (uint id in m_CustomADSPInterfaceDefinitions.Keys)
            {
                if (id == pid)
                {
                    string definition = m_CustomADSPInterfaceDefinitions[id];
                    XmlDocument xDoc = new XmlDocument();
                    xDoc.LoadXml(definition);
                    // The definition is accepted when the root element's version attribute
                    // converts to pidVers, or when pidVers is 0, which accepts any version,
                    // including a missing attribute. For example, with pidVers 0 the stored hexStr
                    // is returned whatever version the XML carries.
                    if ((xDoc.FirstChild.Attributes["version"] != null &&
                         ConverterUtils.ConvertVersionHexStringToUI32(xDoc.FirstChild.Attributes["version"].Value) == pidVers) || pidVers == 0)
                    {
                        // The root element's hexStr attribute holds the default payload as a hex
                        // string, which is converted to bytes here.
                        string sPlObjHexStr = xDoc.FirstChild.Attributes["hexStr"].Value;
                        payload = ConverterUtils.ConvertHexStringToBytes(sPlObjHexStr);
                        return QSM_RESULT.SUCCESS;
                    }
                }
            }

            // Reached when pid has no custom definition, or when its version does not match a
            // nonzero pidVers.
            payload = null;
            return QSM_RESULT.ERROR_PID_DEFAULTDATA_NOT_FOUND;

        }

        /// <summary>
        /// Get default data from algorithm database
        /// </summary>
        /// <param name="mid">MID for the new module</param>
        /// <param name="pid">Interface id for a new PID</param>
        /// <param name="payload">default data for the new interface</param>
        /// <returns></returns>
        internal QSM_RESULT GetCodecDefaultDataForNewAddedPID(uint mid, uint pid, out byte[] payload)
        {
            // payload is set to null first, so every early return hands back null.
            payload = null;

            // No algorithm database
            if (m_WDSPInterfaceDefinitions == null)
            {
                return QSM_RESULT.ERROR_UNKNOWN;
            }

            // Try to find the new added mid in codec database
            KeyValuePair<uint, IModuleDefinition> find_mid = m_WDSPMIDBlockDefMap.FirstOrDefault(X => X.Key == mid);
            if (find_mid.Value != null)
            {
                IList<IParamDefinition> pidList = find_mid.Value.ParamDefinitions;
                // A parameter definition inside the module takes precedence over the generic
                // interface default used further down.
                IParamDefinition find_pid = pidList.FirstOrDefault(X => X.ParamId == pid);
                if (find_pid != null)
                {
                    payload = find_pid.BasicDefaultData;
                    return QSM_RESULT.SUCCESS;
                }
            }

            // find_mid or find_pid fails, just get default data for the interface
            foreach (uint id in m_WDSPInterfaceDefinitions.Keys)
            {
                if (id == pid)
                {
                    IParamDefinition inft = m_WDSPInterfaceDefinitions[id];
                    payload = inft.BasicDefaultData;
                    return QSM_RESULT.SUCCESS;
                }
            }

            // if couldn't find default data for it, return error code
            payload = null;
            // Neither a module-specific default nor an interface default exists for pid.
            return QSM_RESULT.ERROR_PID_DEFAULTDATA_NOT_FOUND;
        }


        /// <summary>
        /// Get PID list for an AX module recording
        /// </summary>
        /// <param name="mid">mid</param>
        /// <param name="pidList">list of pid</param>
        /// <returns></returns>
        internal QSM_RESULT GetPIDListForAXDspModule(FPHost.CALIBRATION_MODE mode, DSP_TYPE dspType, uint mid, out List<uint> pidList)
        {           
            // pidList stays null on the unknown-module path. On every other path it is a list,
            // possibly empty.
            pidList = null;
            // Both the DSP type and the module ID must be present in the nested map; otherwise
            // ERROR_UNKNOWN is returned.
            if (!_xDSPModuleIdToModuleDefMap.ContainsKey(dspType) || !_xDSPModuleIdToModuleDefMap[dspType].ContainsKey(mid))
            {
                return QSM_RESULT.ERROR_UNKNOWN;
            }
              
            IModuleDefinition moduleDef = _xDSPModuleIdToModuleDefMap[dspType][mid];
            pidList = new List<uint>();

            foreach (IParamDefinition interfaceDef in moduleDef.ParamDefinitions)
            {
                // In offline mode a parameter is listed when its policy is CALIBRATION_AND_RTC,
                // READ_ONLY, CALIBRATION or CALIBRATION_AND_RTC_READONLY. Any other mode lists
                // CALIBRATION_AND_RTC, RTC or CALIBRATION_AND_RTC_READONLY. So a READ_ONLY
                // parameter appears only offline, and an RTC-only parameter appears only outside
                // offline mode.
                if (mode == FPHost.CALIBRATION_MODE.CM_OFFLINE)
                {
                    if ((interfaceDef.ToolPolicy == TOOL_POLICY.CALIBRATION_AND_RTC ||
                        interfaceDef.ToolPolicy == TOOL_POLICY.READ_ONLY ||
                        interfaceDef.ToolPolicy == TOOL_POLICY.CALIBRATION ||
                        interfaceDef.ToolPolicy == TOOL_POLICY.CALIBRATION_AND_RTC_READONLY))
                    {
                        pidList.Add(interfaceDef.ParamId);
                    }
                }
                else
                {
                    if (interfaceDef.ToolPolicy == TOOL_POLICY.CALIBRATION_AND_RTC ||
                        interfaceDef.ToolPolicy == TOOL_POLICY.RTC ||
                        interfaceDef.ToolPolicy == TOOL_POLICY.CALIBRATION_AND_RTC_READONLY)
                    {
                        pidList.Add(interfaceDef.ParamId);
                    }
                }
            }



            // The caller still receives the empty, non-null list together with this informational
            // code.
            if (pidList.Count == 0)
            {
                return QSM_RESULT.INFO_NO_DATAVIEW_FOR_A_MODULE;                
            }

            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Get PID list for an new added module section
        /// </summary>
        /// <param name="mid">mid</param>
        /// <param name="pidList">list of pid</param>
        /// <returns></returns>
        internal QSM_RESULT GetPIDListForANewAddedADSPModule(FPHost.CALIBRATION_MODE mode, uint mid, out List<uint> pidList)
        {

            // if mid is not found, error code return
            AlgorithmBlockDefinition blkDef;
            IModuleDefinition module= null;

            // Two sources are tried in order: first the XML block definitions, then the parsed
            // module objects. If a mid appears in both, the XML DATA_VIEW wins, and mode and tool
            // policy are then not consulted.
            if (m_ADSPMIDBlockDefMap != null && m_ADSPMIDBlockDefMap.TryGetValue(mid, out blkDef))
            {
                XmlDocument mXmlDoc = new XmlDocument();
                mXmlDoc.LoadXml(blkDef.BlockXmlDefinition);

                
                // The PIDs are the I_id attributes of the DATA_VIEW children under the root
                // element, kept in document order and not filtered by mode.
                XmlNode node = mXmlDoc.FirstChild.SelectSingleNode("DATA_VIEW");
                if (node != null)
                {
                    pidList = new List<uint>();
                    foreach (XmlNode n in node)
                    {
                        pidList.Add(ConverterUtils.ConvertIDStrToUInt32(n.Attributes["I_id"].Value));
                    }
                }
                else
                {
                    // A block definition with no DATA_VIEW element returns a null list, unlike the
                    // empty list returned by the object path.
                    pidList = null;
                    return QSM_RESULT.INFO_NO_DATAVIEW_FOR_A_MODULE;
                }
            }
            else if (m_ADSPMIDBlockObjectMap != null && m_ADSPMIDBlockObjectMap.TryGetValue(mid, out module))
            {
                // The object path applies the same mode and tool-policy filter as
                // GetPIDListForAXDspModule.
                pidList = new List<uint>();
                foreach (IParamDefinition interfaceDef in module.ParamDefinitions)
                {
                    if (mode == FPHost.CALIBRATION_MODE.CM_OFFLINE)
                    {
                        if ((interfaceDef.ToolPolicy == TOOL_POLICY.CALIBRATION_AND_RTC ||
                            interfaceDef.ToolPolicy == TOOL_POLICY.READ_ONLY ||
                            interfaceDef.ToolPolicy == TOOL_POLICY.CALIBRATION ||
                            interfaceDef.ToolPolicy == TOOL_POLICY.CALIBRATION_AND_RTC_READONLY))
                        {
                            pidList.Add(interfaceDef.ParamId);
                        }
                    }
                    else
                    {
                        if (interfaceDef.ToolPolicy == TOOL_POLICY.CALIBRATION_AND_RTC ||
                            interfaceDef.ToolPolicy == TOOL_POLICY.RTC ||
                            interfaceDef.ToolPolicy == TOOL_POLICY.CALIBRATION_AND_RTC_READONLY)
                        {
                            pidList.Add(interfaceDef.ParamId);
                        }
                    }
                }

                // When no parameter passes the filter, the caller gets an empty, non-null list
                // together with the informational code.
                if (pidList.Count == 0)
                {
                    return QSM_RESULT.INFO_NO_DATAVIEW_FOR_A_MODULE;
                }
            }
            else
            {
                // The mid exists in neither the XML block map nor the object map.
                pidList = null;
                return QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }
            
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Remove a module from area list
        /// </summary>
        /// <param name="mid">mid</param>
        /// <returns></returns>
        internal QSM_RESULT RemoveModuleFromAreaAndTopologyList(DSP_TYPE type, uint mid)
        {
            QSM_RESULT retVal = QSM_RESULT.SUCCESS;

            /// Remove from area lists
            foreach (IAreaDefinition area in AreaDefinitions.AreaDefs)
            {
                foreach (ITopologyDefinition topology in area.TopologyDefList)
                {
                    // The matches are copied into a list before any removal, so ModuleList is not
                    // enumerated while it changes. RemoveABlock is called once per matching entry
                    // with the same mid; a topology holding two instances of the module gets two
                    // calls.
                    List<IModuleDescription> moduleFoundList = (from IModuleDescription module in topology.ModuleList
                                                                where module.ModuleId == mid
                                                                select module).ToList<IModuleDescription>();

                    foreach (IModuleDescription moduleFound in moduleFoundList)
                    {
                        topology.RemoveABlock(type, mid);
                    }                    
                }
            }

            /// Remove from topology list
            retVal = RemoveModuleFromTopologyList(type, mid);
            
            return retVal;
        }

        /// <summary>
        /// In area list and topology lists, all module instance id need to be in sync with mdf
        /// </summary>
        /// <param name="topologyId">topology id</param>
        /// <param name="moduleId">module id</param>
        /// <param name="oldInstanceId">old instance id</param>
        /// <param name="newInstanceId">new instance id</param>
        /// <returns></returns>
        internal QSM_RESULT ModifyModuleInstanceIdsForATopology(uint topologyId, uint moduleId, uint oldInstanceId, uint newInstanceId)
        {
            // retVal is never changed, so the method returns SUCCESS unless a call below throws.
            QSM_RESULT retVal = QSM_RESULT.SUCCESS;

            /// Modify from area lists
            foreach (IAreaDefinition area in AreaDefinitions.AreaDefs)
            {
                foreach (ITopologyDefinition topology in area.TopologyDefList)
                {
                    // There is no break, so every topology with this ID in every area is updated,
                    // and so is every match in the topology list.
                    if (topology.TopologyID == topologyId)
                    {
                        topology.ReplaceModuleInstance(moduleId, oldInstanceId, newInstanceId);
                    }
                }
            }

            /// Modify from topology list
            foreach (TopologyDefinition topology in m_topologyDefinitionList)
            {
                if (topology.TopologyID == topologyId)
                {
                    topology.ReplaceModuleInstance(moduleId, oldInstanceId, newInstanceId);
                }
            }

            return retVal;
        }

        /// <summary>
        /// toDeleteMid is a module ID, while toAddMid is a full module definition. The replacement
        /// is made in each topology that contains toDeleteMid.
        /// </summary>
        internal QSM_RESULT ReplaceModuleFromAreaAndTopologyList(bool isInstanceSupported, uint toDeleteMid, IModuleDefinition toAddMid)
        {
            QSM_RESULT retVal = QSM_RESULT.SUCCESS;

            /// Replace in area lists
            foreach (IAreaDefinition area in AreaDefinitions.AreaDefs)
            {
                foreach (ITopologyDefinition topology in area.TopologyDefList)
                {
                    // The scan only decides whether ReplaceABlock is called. It is called once per
                    // topology, however many instances of the module that topology holds.
                    bool bFound = false;
                    foreach (IModuleDescription module in topology.ModuleList)
                    {
                        if (module.ModuleId == toDeleteMid)
                        {
                            bFound = true;
                            break;
                        }
                    }

                    if (bFound)
                    {
                        topology.ReplaceABlock(isInstanceSupported, toDeleteMid, toAddMid);
                    }             
                }
            }

            /// Replace in topology list
            foreach (TopologyDefinition topology in m_topologyDefinitionList)
            {
                bool bFound = false;
                foreach (IModuleDescription module in topology.ModuleList)
                {
                    // Entries in this list's ModuleList are treated as BlockInfo. An entry of
                    // another type raises InvalidCastException, which this method does not catch.
                    BlockInfo bInfo = (BlockInfo)module;
                    if (bInfo.ModuleId == toDeleteMid)
                    {
                        bFound = true;
                        break;
                    }
                }

                if (bFound)
                {
                    topology.ReplaceABlock(isInstanceSupported, toDeleteMid, toAddMid);
                }
            }


            return retVal;
        }

        /// <summary>
        /// Add a module to area list
        /// </summary>
        /// <param name="topologyId">topolgoy id</param>
        /// <param name="toAddModDef">module defintion</param>
        /// <param name="instanceId">instance id for program database module, Null for algoDatabase Module</param>
        /// <returns></returns>
        internal QSM_RESULT AddModuleToAreaAndTopologyList(uint topologyId, IModuleDefinition toAddModDef, ushort? instanceId)
        {
            QSM_RESULT retVal = QSM_RESULT.SUCCESS;

            try
            {
                // Add to areaList
                foreach (IAreaDefinition area in AreaDefinitions.AreaDefs)
                {
                    // The VP3_TOP_LIST area is matched by AreaType here and is never given the new
                    // block.
                    if (area.AreaType == AREA.VP3_TOP_LIST)
                    {
                        // Vocproc list stored as a special area. Don't add into vocproc list.
                    }
                    else
                    {
                        foreach (ITopologyDefinition topology in area.TopologyDefList)
                        {
                            // The break stops at the first topology with this ID, so each area
                            // other than VP3_TOP_LIST gets the block in at most one topology.
                            if (topology.TopologyID == topologyId)
                            {
                                topology.AddABlock(toAddModDef, instanceId);
                                break;
                            }
                        }
                    }
                }

                // Add to topology list
                foreach (ITopologyDefinition topology in m_topologyDefinitionList)
                {
                    // Only the first topology with this ID in the topology list receives the
                    // block.
                    if (topology.TopologyID == topologyId)
                    {
                        topology.AddABlock(toAddModDef, instanceId);
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                retVal = QSM_RESULT.ERROR_UNKNOWN;
                QSMResult.LogException("Failed to add new module to area list:\r\n" + e.Message, e.StackTrace, retVal);
            }

            return retVal;
        }


        /// <summary>
        /// Updates the version of topologies in the area lists.
        /// </summary>
        /// <param name="topID_version_map">topology id to version map</param>
        /// <returns></returns>
        internal QSM_RESULT UpdateTopologyVersion(Dictionary<uint, uint> topID_version_map)
        {
            QSM_RESULT retVal = QSM_RESULT.SUCCESS;

            try
            {
                // Each topology ID in the map sets the version of the first matching topology in
                // each area. For example, the map {10: 3} sets Version to 3 on the first topology
                // 10 of every qualifying area. m_topologyDefinitionList is not updated by this
                // method.
                foreach (uint topId in topID_version_map.Keys)
                {
                    // Find target defs
                    uint version_updated = topID_version_map[topId];
                    
                    // Update areaList
                    foreach (IAreaDefinition area in m_areaDefinitions)
                    {
                        // Vocproc list stored as a special area. Don't update vocproc list.
                        if (!(area.AreaName == "VP3_TOP_LIST"))
                        {
                            // The foreach casts each entry to TopologyDefinition. An entry of
                            // another type throws, and the catch below logs it and returns
                            // ERROR_UNKNOWN.
                            foreach (TopologyDefinition topology in area.TopologyDefList)
                            {
                                if (topology.TopologyID == topId)
                                {
                                    topology.Version = version_updated;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                retVal = QSM_RESULT.ERROR_UNKNOWN;
                QSMResult.LogException("Failed to update topology version:\r\n" + e.Message, e.StackTrace, retVal);
            }

            return retVal;
        }

        /// <summary>
        /// Add new topolgoy to areaLists
        /// </summary>
        /// <param name="newModXmlDef">Topology Xml node</param>
        /// <param name="areaType">area to add the topology to</param>
        /// <returns></returns>
        internal QSM_RESULT AddNewTopology(XmlNode newModXmlDef, AREA areaType)
        {
            QSM_RESULT retVal = QSM_RESULT.SUCCESS;

            try
            {
                // Add to areaList
                foreach (IAreaDefinition area in m_areaDefinitions)
                {
                    // There is no break, so the topology node is appended to every area of the
                    // requested type, not only the first one.
                    if(area.AreaType == areaType)
                    {
                        area.AppendTopology(newModXmlDef);
                    }
                }
            }
            catch (Exception e)
            {
                retVal = QSM_RESULT.ERROR_UNKNOWN;
                QSMResult.LogException("Failed to add new topology\r\n" + e.Message, e.StackTrace, retVal);
            }

            return retVal;
        }

        /// <summary>
        /// removes new topopology if exists in topopology list
        /// </summary>
        /// <param name="topID_version_map">Topologies being removed</param>
        /// <returns></returns>
        internal QSM_RESULT RemoveTopology(Dictionary<uint, uint> topID_version_map)
        {
            QSM_RESULT retVal = QSM_RESULT.SUCCESS;

            try
            {
                
                // Remove from areaList
                foreach (IAreaDefinition area in m_areaDefinitions)
                {
                    // ToList takes a snapshot, so RemoveTopologies can change TopologyDefList
                    // while this loop runs. Only the map's keys are used here; the version values
                    // are ignored.
                    foreach (ITopologyDefinition topology in area.TopologyDefList.ToList())
                    {
                        //if topology is present in the map
                        if (topID_version_map.ContainsKey(topology.TopologyID))
                        {
                            area.RemoveTopologies(topology);
                        }
                    }
                }

                // The return code of the OpenDSP removal replaces retVal, so it becomes the
                // method's result when nothing throws.
                retVal = RemoveOpenDSPTopologyDefinition(topID_version_map);
            }
            catch (Exception e)
            {
                retVal = QSM_RESULT.ERROR_UNKNOWN;
                QSMResult.LogException("Failed to add new topology\r\n" + e.Message, e.StackTrace, retVal);
            }

            return retVal;
        }
        
        
        /// <summary>
        /// Replaced old top id with new top id
        /// </summary>
        /// <param name="existingTopId">Old top id</param>
        /// <param name="newTopId">New top id</param>
        /// <returns></returns>
        internal QSM_RESULT ReplaceTopIdInAreaTopologyList(uint existingTopId, uint newTopId)
        {
            QSM_RESULT retVal = QSM_RESULT.SUCCESS;
            // Every topology renamed by this method is marked as custom and not deprecated, in the
            // areas and in the topology list alike.
            Boolean isCustomTopology = true;
            try
            {
                // Update areaList
                foreach (IAreaDefinition area in AreaDefinitions.AreaDefs)
                {
                    foreach (ITopologyDefinition topology in area.TopologyDefList)
                    {
                        if (topology.TopologyID == existingTopId)
                        {
                            topology.TopologyID = newTopId;
                            topology.IsCustomTopology = isCustomTopology;
                            topology.IsDeprecated = false;
                        }
                    }
                }

                foreach (ITopologyDefinition topology in m_topologyDefinitionList)
                {
                    if (topology.TopologyID == existingTopId)
                    {
                        topology.TopologyID = newTopId;
                        topology.IsCustomTopology = isCustomTopology;
                        topology.IsDeprecated = false;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                retVal = QSM_RESULT.ERROR_UNKNOWN;
                QSMResult.LogException("Failed to add new module to area list:\r\n" + e.Message, e.StackTrace, retVal);
            }

            return retVal;
        }

        /// <summary>
        /// Replaces existing top name in area topology list
        /// </summary>
        /// <param name="TopId">Top id of topolgy to be updated</param>
        /// <param name="newTopName">New name</param>
        /// <returns></returns>
        internal QSM_RESULT ReplaceTopNameInAreaTopologyList(uint TopId, string newTopName)
        {
            QSM_RESULT retVal = QSM_RESULT.SUCCESS;
            try
            {
                // Update areaList
                foreach (IAreaDefinition area in AreaDefinitions.AreaDefs)
                {
                    foreach (ITopologyDefinition topology in area.TopologyDefList)
                    {
                        // Every matching topology in every area gets the new name; in the topology
                        // list only the first match does.
                        if (topology.TopologyID == TopId)
                        {
                            topology.TopologyName = newTopName;
                        }
                    }
                }

                foreach (TopologyDefinition topology in m_topologyDefinitionList)
                {
                    if (topology.TopologyID == TopId)
                    {
                        topology.TopologyName = newTopName;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                retVal = QSM_RESULT.ERROR_UNKNOWN;
                QSMResult.LogException("Failed to add new module to area list:\r\n" + e.Message, e.StackTrace, retVal);
            }

                return retVal;
        }

        /// <summary>
        /// Clones the topology existingTopId when it contains the module existingModId. In the
        /// clone that module is replaced by newModuleDef and the topology ID becomes newTopId,
        /// marked custom, and the clone is appended. The original topology is left unchanged.
        /// </summary>
        internal QSM_RESULT AppendNewTopologyInAreaTopoList(uint existingTopId, uint newTopId, IModuleDefinition newModuleDef, uint existingModId)
        {
            QSM_RESULT retVal = QSM_RESULT.SUCCESS;
            Boolean isCustomTopology = true;
            try
            {
                ITopologyDefinition dupTop;


                foreach (IAreaDefinition area in AreaDefinitions.AreaDefs)
                {

                    // Only VOICE_COPP_TX areas receive a clone; all other area types are left as
                    // they are.
                    if (area.AreaType == AREA.VOICE_COPP_TX)
                    {

                        // to prevent copying of unintended topology clone
                        foreach (TopologyDefinition topology in area.TopologyDefList)
                        {
                            // The module check keeps a topology that has the same ID but lacks
                            // existingModId from being cloned.
                            if (existingTopId == topology.TopologyID)
                            {
                                bool bFound = false;
                                foreach (IModuleDescription moduleDesc in topology.ModuleList)
                                {
                                    if (moduleDesc.ModuleId == existingModId)
                                    {
                                        bFound = true;
                                        break;
                                    }
                                }
                                if (bFound)
                                {
                                    // The clone is edited, not the topology being enumerated, so
                                    // the existing entry keeps its ID and modules.
                                    dupTop = topology.Clone();
                                    dupTop.ReplaceModuleAndTopologyID(newTopId, isCustomTopology, newModuleDef, existingModId);
                                    // The break ends the scan right after the append, so each
                                    // VOICE_COPP_TX area gains at most one clone.
                                    area.AppendTopology(dupTop);
                                    break;
                                }
                            }
                        }
                    }
                }

                foreach (TopologyDefinition topology in m_topologyDefinitionList)
                {
                    if (existingTopId == topology.TopologyID)
                    {
                        bool bFound = false;
                        foreach (IModuleDescription module in topology.ModuleList)
                        {
                            // Each entry is read as BlockInfo, as in
                            // ReplaceModuleFromAreaAndTopologyList. An entry of another type
                            // throws, and the catch below logs it.
                            BlockInfo bInfo = (BlockInfo)module;
                            if (bInfo.ModuleId == existingModId)
                            {
                                bFound = true;
                                break;
                            }
                        }

                        if (bFound)
                        {
                            dupTop = topology.Clone();
                            dupTop.ReplaceModuleAndTopologyID(newTopId, isCustomTopology, newModuleDef, existingModId);
                            // The break right after the Add ends the foreach over
                            // m_topologyDefinitionList, so enumeration does not continue over the
                            // grown collection, and at most one clone is added.
                            m_topologyDefinitionList.Add(dupTop);
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                retVal = QSM_RESULT.ERROR_UNKNOWN;
                QSMResult.LogException("Failed to add new module to area list:\r\n" + e.Message, e.StackTrace, retVal);
            }

            return retVal;
        }


        /// <summary>
        /// Remove a module from topology list
        /// </summary>
        /// <param name="mid">mid</param>
        /// <returns></returns>
        private QSM_RESULT RemoveModuleFromTopologyList(DSP_TYPE type, uint mid)
        {
            QSM_RESULT retVal = QSM_RESULT.SUCCESS;

            try
            {
                /// Remove from topology list
                foreach (TopologyDefinition topology in m_topologyDefinitionList)
                {
                    // The matches are copied into a list before RemoveABlock runs, so ModuleList
                    // is not changed while it is being enumerated. Each match leads to one
                    // RemoveABlock call with the same mid.
                    List<IModuleDescription> moduleFoundList = (from IModuleDescription module in topology.ModuleList
                                                                where module.ModuleId == mid
                                                                select module).ToList<IModuleDescription>();

                    foreach (IModuleDescription moduleFound in moduleFoundList)
                    {
                        topology.RemoveABlock(type, mid);
                    }  
                }
            }
            catch (Exception e)
            {
                retVal = QSM_RESULT.ERROR_UNKNOWN;
                QSMResult.LogException("Failed to remove unsupported modules:\r\n" + e.Message, e.StackTrace, retVal);
            }

            return retVal;
        }

        /// <summary>
        /// The removal scope depends on dspType. ADSP modules are dropped from both ADSP maps and
        /// from every topology, WDSP and WHS modules only from their definition maps, and any other
        /// DSP type changes nothing and returns SUCCESS.
        /// </summary>
        internal QSM_RESULT RemoveUnsupportedModules(DSP_TYPE dspType, List<uint> unsuptedMIDList)
        {
            QSM_RESULT retVal = QSM_RESULT.SUCCESS;

            try
            {
                /// start remove from picked definitions
                if (dspType == DSP_TYPE.ADSP)
                {
                    // For each ADSP mid, RemoveABlock is called on every topology in every area
                    // and in the topology list, whether or not that topology contains the module.
                    foreach (uint mid in unsuptedMIDList)
                    {
                        if (m_ADSPMIDBlockDefMap.ContainsKey(mid))
                        {
                            m_ADSPMIDBlockDefMap.Remove(mid);
                        }
                        if (m_ADSPMIDBlockObjectMap.ContainsKey(mid))
                        {
                            m_ADSPMIDBlockObjectMap.Remove(mid);
                        }

                        foreach (IAreaDefinition area in m_areaDefinitions)
                        {
                            foreach (ITopologyDefinition topology in area.TopologyDefList)
                            {
                                topology.RemoveABlock(dspType, mid);
                            }
                        }

                        foreach (TopologyDefinition programInfo in m_topologyDefinitionList)
                        {
                            programInfo.RemoveABlock(dspType, mid);
                        }
                    }

                    
                }
                else if (dspType == DSP_TYPE.WDSP)
                {
                    // For WDSP only the block definition map is pruned, and area and topology
                    // lists are not touched.
                    foreach (uint mid in unsuptedMIDList)
                    {
                        if (m_WDSPMIDBlockDefMap.ContainsKey(mid))
                        {
                            m_WDSPMIDBlockDefMap.Remove(mid);
                        }
                    }
                }
                else if (dspType == DSP_TYPE.WHS)
                {
                    // For WHS only the WHS module map is pruned.
                    foreach (uint mid in unsuptedMIDList)
                    {
                        if (_WHSModuleIdToModuleDefMap.ContainsKey(mid))
                        {
                            _WHSModuleIdToModuleDefMap.Remove(mid);
                        }
                    }
                }

                
            }
            catch (Exception e)
            {
                retVal = QSM_RESULT.ERROR_UNKNOWN;
                QSMResult.LogException("Failed to remove unsupported modules:\r\n" + e.Message, e.StackTrace, retVal);
            }

            return retVal;
        }
    }
}
