/*
 * Edits and deprecates the in-memory definition data for topologies, areas, modules and
 * parameters, and also reads process IDs from it. Topologies are held twice: once in the master
 * list m_topologyDefinitionList and once in the per-area lists in m_areaDefinitions.
 * UpdateTopologyDefinition touches both, while UpdateAreaDefinition and DeprecateTopology touch
 * only the area lists. Module and parameter changes work on the ADSP, WDSP and WHS module and
 * interface maps. Process IDs are read from the topology sequences and written as elements under
 * the PROCID_LIST node of m_DefinitionsNode. Outcomes come back as QSM_RESULT codes or as
 * QSMResult objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using System.Diagnostics;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.Reflection;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.AreaDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS
{
    internal partial class XMLPredefinitionContext : IDisposable
    {
        #region Deletion Functions

        /// <summary>
        /// Function which Update Topologies
        /// </summary>
        /// <param name="actionType">ACTION_TYPE: ADD/UPDATE/DELETE</param>
        /// <param name="topologyDef">Topology Definition</param>
        /// <returns>Result</returns>
        internal QSM_RESULT UpdateTopologyDefinition(ACTION_TYPE actionType, ITopologyDefinition topologyDef)
        {
            // Only DELETE is guarded by IsNoneTopology, so OVERWRITE and UPDATE can still replace
            // a protected topology. Any action other than DELETE, OVERWRITE or UPDATE changes
            // nothing and falls through to SUCCESS.
            if (actionType == ACTION_TYPE.DELETE)
            {
                //Check for audio none topology - do not allow deletion

                if(IsNoneTopology(topologyDef.TopologyID))
                    return QSM_RESULT.ERROR_DELETING_NONE_TOPOLOGY;

                //Remove Top from Area Definition
                foreach (IAreaDefinition areaDef in m_areaDefinitions)
                {
                    // MIID areas are skipped, so their topology lists keep the entry even after
                    // the topology leaves the master list.
                    if (areaDef.AreaType != AREA.MIID)
                    {
                        TopologyDefinition typedTopDef;
                        foreach (ITopologyDefinition topDef in areaDef.TopologyDefList)
                        {
                            typedTopDef = topDef as TopologyDefinition;
                            // The `as` cast is compared by TopologyID, so matching is by ID rather
                            // than by object reference.
                            if (typedTopDef.TopologyID == topologyDef.TopologyID)
                            {
                                areaDef.RemoveTopologies(typedTopDef);

                                // Only the first entry in each area with the matching ID is
                                // removed.
                                break;
                            }
                        }
                    }
                }

                //Remove Top from Topology Def
                ITopologyDefinition topDefToBeRemoved = m_topologyDefinitionList.Find(x => x.TopologyID == topologyDef.TopologyID);
                // The area removals above have already happened by this point and are not undone
                // if the master list lacks the ID.
                if (topDefToBeRemoved != null)
                {
                    m_topologyDefinitionList.Remove(topDefToBeRemoved);
                }
                else
                {
                    // A caller seeing this code may still find the topology gone from area lists,
                    // because those were edited first.
                    return QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND;
                }
            }
            else if (actionType == ACTION_TYPE.OVERWRITE)
            {
                //Remove Top from Topology Def
                ITopologyDefinition topDefToBeRemoved = m_topologyDefinitionList.Find(x => x.TopologyID == topologyDef.TopologyID);
                // Removing and then adding moves the topology to the end of the master list, so
                // list order is not kept. A missing ID is not an error here; the definition is
                // simply added.
                if (topDefToBeRemoved != null)
                {
                    m_topologyDefinitionList.Remove(topDefToBeRemoved);
                }

                // The caller's object itself is stored, so later changes to that object show up in
                // the master list.
                m_topologyDefinitionList.Add(topologyDef);
            }
            else if (actionType == ACTION_TYPE.UPDATE)
            {
                //Update Top in Area Definition
                foreach (IAreaDefinition areaDef in m_areaDefinitions)
                {
                    // As with DELETE, MIID areas are left untouched by an update.
                    if (areaDef.AreaType != AREA.MIID)
                    {
                        TopologyDefinition typedTopDef;
                        foreach (ITopologyDefinition topDef in areaDef.TopologyDefList)
                        {
                            typedTopDef = topDef as TopologyDefinition;
                            if (typedTopDef.TopologyID == topologyDef.TopologyID)
                            {
                                // The new definition is handed to the area only where an entry
                                // with the same ID already exists, so areas never gain a topology
                                // here that they did not already hold.
                                areaDef.AppendTopology(topologyDef);
                                break;
                            }
                        }
                    }
                }

                //Remove Top from Topology Def
                ITopologyDefinition topDefToBeRemoved = m_topologyDefinitionList.Find(x => x.TopologyID == topologyDef.TopologyID);
                // As in OVERWRITE, an ID not yet in the master list is added rather than reported
                // as missing.
                if (topDefToBeRemoved != null)
                {
                    m_topologyDefinitionList.Remove(topDefToBeRemoved);
                }

                //Add updated Topology
                m_topologyDefinitionList.Add(topologyDef);
            }

            // Reached for DELETE only when the master list had the ID, and for every OVERWRITE,
            // UPDATE or unrecognised action.
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// When trying to delete, the none topology can never be deleted. This checks for the non topologies
        /// </summary>
        /// <param name="top">The topology id to check</param>
        /// <returns>true if the topology is one of the nontopologies, false otherwise</returns>
        private bool IsNoneTopology(uint top)
        {
            // The fixed set of topology IDs that both delete paths refuse to remove.
            const uint kNONE_BASE = 0x00010312;
            const uint kNONE_ARRAY = 0x00010F70;
            const uint kNONE_SPKR_P = 0x00010F70;
            const uint kNONE_MIC = 0x000112FB;
            const uint kNONE_HDMI = 0x000112FC;
            const uint kNONE_BT = 0x00012E1B;

            const uint kSWI_TOPO = 0x00010C68;

            // Exact match only; no masking or range test is applied to the ID.
            if (top == kNONE_MIC ||
                top == kNONE_BASE ||
                top == kNONE_SPKR_P ||
                top == kNONE_ARRAY ||
                top == kNONE_HDMI ||
                top == kNONE_BT ||
                top == kSWI_TOPO)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Function which Update Areas according to AreaDefinition and action
        /// </summary>
        /// <param name="area">Enum - Audio/Voice/Voip/Record etc</param>
        /// <param name="actionType">ACTION_TYPE: ADD/UPDATE/DELETE</param>
        /// <param name="topologyDef">Topology Definition</param>
        /// <returns>Result</returns>
        internal QSM_RESULT UpdateAreaDefinition(AREA area, ACTION_TYPE actionType, ITopologyDefinition topologyDef)
        {
            // Only the first area of the requested type is edited, even if m_areaDefinitions holds
            // several of that type.
            IAreaDefinition areaDef = m_areaDefinitions.FirstOrDefault(x => x.AreaType == area);

            if (areaDef == null)
            {
                return QSM_RESULT.ERROR_AREA_NOT_FOUND;
            }

            // Unlike UpdateTopologyDefinition, this changes only the one area's list and never the
            // master topology list.
            if (actionType == ACTION_TYPE.DELETE)
            {
                if(IsNoneTopology(topologyDef.TopologyID))
                    return QSM_RESULT.ERROR_DELETING_NONE_TOPOLOGY;
                
                // Matching is by TopologyID, and only the first matching entry is removed.
                ITopologyDefinition topDefToBeRemoved = areaDef.TopologyDefList.Find(x => x.TopologyID == topologyDef.TopologyID);

                if (topDefToBeRemoved != null)
                {
                    areaDef.TopologyDefList.Remove(topDefToBeRemoved);
                }
                else
                {
                    return QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND;
                }
            }
            else if (actionType == ACTION_TYPE.OVERWRITE)
            {
                // OVERWRITE and UPDATE follow the same steps here: drop any entry with the same
                // ID, then append the caller's object at the end of the area's list.
                ITopologyDefinition topDefToBeRemoved = areaDef.TopologyDefList.Find(x => x.TopologyID == topologyDef.TopologyID);

                if (topDefToBeRemoved != null)
                {
                    areaDef.TopologyDefList.Remove(topDefToBeRemoved);
                }

                areaDef.TopologyDefList.Add(topologyDef);
            }
            else if (actionType == ACTION_TYPE.UPDATE)
            {
                ITopologyDefinition topDefToBeRemoved = areaDef.TopologyDefList.Find(x => x.TopologyID == topologyDef.TopologyID);

                if (topDefToBeRemoved != null)
                {
                    //Remove and add updated topology
                    areaDef.TopologyDefList.Remove(topDefToBeRemoved);
                }

                areaDef.TopologyDefList.Add(topologyDef);
            }

            // An unrecognised action leaves the area unchanged but still reports SUCCESS.
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// This function is to deprecate topologies
        /// </summary>
        /// <param name="dspType">DSP Type</param>
        /// <param name="topologyID">The topology ID to deprecate</param>
        /// <returns>Result indicating success or failure</returns>
        internal QSM_RESULT DeprecateTopology(DSP_TYPE dspType, uint topologyID)
        {
            // Set when any area holds the topology, so one hit anywhere is enough for SUCCESS.
            bool deprecatedSomething = false;
            ITopologyDefinition topDef = null;
            
            //look for the topologyID in all the areas
            foreach (IAreaDefinition areaDef in m_areaDefinitions)
            {
                List<ITopologyDefinition> tops = areaDef.TopologyDefList;
                // Every area is searched, MIID included, and the first match in each is flagged.
                // For example, a topology listed in two areas is marked in both and the call
                // returns SUCCESS. The master topology list is not searched.
                topDef = tops.Find(topDef => topDef.TopologyID == topologyID);
                if (topDef != null)
                {
                    //found the topology
                    topDef.IsDeprecated = true;
                    deprecatedSomething = true;
                }
            }

            // No area holding the ID gives ERROR_TOPOLOGY_NOT_FOUND, and nothing is changed.
            if (deprecatedSomething)
                return QSM_RESULT.SUCCESS;
            else
                return QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND;
        }

        /// <summary>
        /// Function which deprecates module blocks in DSP Framework
        /// </summary>
        /// <param name="dspType">DSP Type</param>
        /// <param name="moduleID">Module ID</param>
        /// <returns>Result</returns>
        internal QSM_RESULT DeprecateModule(DSP_TYPE dspType, uint moduleID)
        {
            AlgorithmBlockDefinition defnNode = null;

            // The object-map flag is set only for ADSP, and only when the module ID is a key in
            // that map.
            if (dspType == DSP_TYPE.ADSP && m_ADSPMIDBlockObjectMap.ContainsKey(moduleID))
            {
                //we should not assume that this module is at index moduleID
                m_ADSPMIDBlockObjectMap[moduleID].Deprecated = true;
            }
            // The block XML lookup uses the ADSP definition map whatever dspType is, and the
            // result is passed to UpdateModule with the caller's dspType.
            if (m_ADSPMIDBlockDefMap.TryGetValue(moduleID, out defnNode))
            {
                string blockDefinition = defnNode.BlockXmlDefinition;

                XmlDocument document = new XmlDocument();
                // LoadXml throws XmlException if the stored block definition is not well-formed
                // XML.
                document.LoadXml(blockDefinition);

                // The block XML must begin with its element, because FirstChild is cast to
                // XmlElement. A leading declaration or comment would make the cast throw.
                XmlElement el = (XmlElement)document.FirstChild;
                if (!el.HasAttribute("deprecated"))
                {
                    el.SetAttribute("deprecated", "true");
                }
                else
                {
                    el.SetAttribute("deprecated", "true");
                }
                // The block is re-registered from the edited element, so the deprecated="true"
                // attribute reaches the module definition through UpdateModule's own path.
                return UpdateModule(dspType, el);
            }

            // Returned when the ADSP definition map has no entry, even if the ADSP object map was
            // flagged above.
            return QSM_RESULT.ERROR_INDEX_ID_NOT_FOUND;
        }

        /// <summary>
        /// Common Function across WDSP and ADSP to deprecate the interface definitions
        /// </summary>
        /// <param name="dspType">DSP Type</param>
        /// <param name="interfaceID">Interface ID</param>
        /// <param name="pidVersionDeprecationMap">Map that contains the versions of the PIDs to be deprecated</param>
        /// <returns>Result</returns>
        internal QSM_RESULT DeprecateParameter(DSP_TYPE dspType, uint interfaceID, Dictionary<uint, List<uint>> pidVersionDeprecationMap = null)
        {
            IParamDefinition paramDef = null;
            // Version is nullable. A parameter with no version is deprecated regardless of the
            // map.
            uint? paramVersion = 0;
            bool deprecatedSomething = false;

            // When a map is given, it must contain interfaceID as a key, because the dictionary
            // indexer below throws KeyNotFoundException for a missing key. Example: with the map
            // {P: [1, 2]}, a module holding P at version 2 is marked and one holding P at version
            // 3 is skipped.
            if (dspType == DSP_TYPE.ADSP)
            {
                foreach (uint mid in m_ADSPMIDBlockObjectMap.Keys)
                {
                    if (m_ADSPMIDBlockObjectMap[mid].ParamDefinitions != null)
                    {
                        paramDef = m_ADSPMIDBlockObjectMap[mid].ParamDefinitions.FirstOrDefault(paramDef => paramDef.ParamId == interfaceID);
                        if(null != paramDef)
                        {
                            if (pidVersionDeprecationMap != null)
                            {
                                paramVersion = paramDef.Version;
                                if (paramVersion.HasValue)
                                {
                                    // Only the first parameter in each module with this ID is
                                    // looked at; later duplicates in the same module are not
                                    // checked.
                                    if (!pidVersionDeprecationMap[interfaceID].Contains(paramVersion.Value))
                                    {
                                        //this version is not listed for deprecation, so look in the other ADSP modules
                                        continue;
                                    }
                                }
                            }

                            // The parameter is marked when no map is given, it has no version or
                            // its version is in the list; the search goes on to mark it in every
                            // ADSP module that holds it.
                            deprecatedSomething = true;
                            paramDef.Deprecated = true;
                            int index = m_ADSPMIDBlockObjectMap[mid].ParamDefinitions.IndexOf(paramDef);
                            m_ADSPMIDBlockObjectMap[mid].ParamDefinitions[index] = paramDef;                            
                        }
                    }
                }
            }
            else if (dspType == DSP_TYPE.WDSP)
            {
                // For WDSP the interface table entry is marked before any version filtering, so
                // SUCCESS follows even when every module copy is skipped by version.
                if (m_WDSPInterfaceDefinitions.ContainsKey(interfaceID))
                {
                    paramDef = m_WDSPInterfaceDefinitions[interfaceID];

                    paramDef.Deprecated = true;
                    m_WDSPInterfaceDefinitions[interfaceID] = paramDef;
                    deprecatedSomething = true;
                }
                else
                {
                    // With no interface entry, the module copies are left untouched and the method
                    // returns at once.
                    return QSM_RESULT.ERROR_INTERFACE_DEF_NOT_FOUND;
                }

                // Every WDSP module is scanned, and the first parameter in each with this ID gets
                // the same version filter as the ADSP branch.
                foreach (uint mid in m_WDSPMIDBlockDefMap.Keys)
                {
                    IList<IParamDefinition> paramDefs = m_WDSPMIDBlockDefMap[mid].ParamDefinitions;
                    paramDef = paramDefs.FirstOrDefault(paramDef => paramDef.ParamId == interfaceID);
                    if(null != paramDef)
                    {
                        if (pidVersionDeprecationMap != null)
                        {
                            paramVersion = paramDef.Version;
                            if (paramVersion.HasValue)
                            {
                                if (!pidVersionDeprecationMap[interfaceID].Contains(paramVersion.Value))
                                {
                                    // The interface entry is already marked by now; this module's
                                    // copy is skipped and the other modules are looked at.
                                    continue;
                                }
                            }
                        }

                        paramDef.Deprecated = true;
                        int index = m_WDSPMIDBlockDefMap[mid].ParamDefinitions.IndexOf(paramDef);
                        m_WDSPMIDBlockDefMap[mid].ParamDefinitions[index] = paramDef;
                    }
                }
            }
            else if (dspType == DSP_TYPE.WHS)
            {
                // WHS follows the same pattern as WDSP: the interface entry is marked first, then
                // each module's copy is marked subject to the version map.
                if (_WHSInterfaceDefinitions.ContainsKey(interfaceID))
                {
                    paramDef = _WHSInterfaceDefinitions[interfaceID];

                    paramDef.Deprecated = true;
                    _WHSInterfaceDefinitions[interfaceID] = paramDef;
                    deprecatedSomething = true;
                }
                else
                {
                    return QSM_RESULT.ERROR_INTERFACE_DEF_NOT_FOUND;
                }

                // A module whose version is not in the list keeps its copy undeprecated, while the
                // interface entry stays deprecated.
                foreach (uint mid in _WHSModuleIdToModuleDefMap.Keys)
                {
                    IList<IParamDefinition> paramDefs = _WHSModuleIdToModuleDefMap[mid].ParamDefinitions;
                    paramDef = paramDefs.FirstOrDefault(paramDef => paramDef.ParamId == interfaceID);
                    if (null != paramDef)
                    {
                        if (pidVersionDeprecationMap != null)
                        {
                            paramVersion = paramDef.Version;
                            if (paramVersion.HasValue)
                            {
                                if (!pidVersionDeprecationMap[interfaceID].Contains(paramVersion.Value))
                                {
                                    continue;
                                }
                            }
                        }

                        paramDef.Deprecated = true;
                        int index = _WHSModuleIdToModuleDefMap[mid].ParamDefinitions.IndexOf(paramDef);
                        _WHSModuleIdToModuleDefMap[mid].ParamDefinitions[index] = paramDef;
                    }
                }
            }
            else
            {
                return QSM_RESULT.ERROR_UNKNOWN;
            }

            // Only the ADSP branch can reach this with nothing marked, when no module held the ID
            // or every match was filtered out by version.
            if (!deprecatedSomething)
            {
                return QSM_RESULT.ERROR_INTERFACE_DEF_NOT_FOUND;
            }

            return QSM_RESULT.SUCCESS;
        }

        #endregion

        #region Post Processing APIs

        internal QSM_RESULT AddInstanceIDtoAreaDefinitions()
        {
            QSM_RESULT eRetVal = QSM_RESULT.SUCCESS;
            // Any exception, for example from the cast to TopologyDefinition in the second loop,
            // stops the pass part-way. Topologies already processed keep their added IDs.
            try
            {
                //for all areadefs add default instance ids
                foreach (IAreaDefinition areaDef in m_areaDefinitions)
                {
                    // Area lists are handled first, then the master list.
                    foreach (ITopologyDefinition topDef in areaDef.TopologyDefList)
                    {
                        topDef.AddDefaultInstanceIds();
                    }
                }
                // The master list is null-checked but m_areaDefinitions is not, so a null area
                // list would throw and be logged as ERROR_UNKNOWN.
                if(m_topologyDefinitionList != null)
                {
                    foreach (TopologyDefinition topDef in m_topologyDefinitionList)
                    {
                        topDef.AddDefaultInstanceIds();
                    }
                }
            }
            catch (Exception e)
            {
                // The error is logged and returned as a code rather than rethrown to the caller.
                eRetVal = QSM_RESULT.ERROR_UNKNOWN;
                QSMResult.LogException("Failed to add 'instance_ID' in area definitions:\r\n" + e.Message, e.StackTrace, eRetVal);
            }
       

            return eRetVal;
        }

        #endregion

        internal QSM_RESULT GetInterfaceDefObject(DSP_TYPE dspType, uint pid, out IParamDefinition paramDef)
        {
            //if GetDefObject is too slow we can index it differently, but this is outside the runtime path
            paramDef = null;
            // paramDef ends as the first parameter with this ID in the first module reached while
            // enumerating the map's values, or null if none matches.
            if (dspType == DSP_TYPE.ADSP)
            {
                foreach (IModuleDefinition modDef in m_ADSPMIDBlockObjectMap.Values)
                {
                    IList<IParamDefinition> paramDefs = modDef.ParamDefinitions;
                    paramDef = paramDefs.FirstOrDefault(X => X.ParamId == pid);
                    if (null != paramDef)
                        break;
                }
            }
            else if (dspType == DSP_TYPE.WDSP)
            {
                foreach (IModuleDefinition modDef in m_WDSPMIDBlockDefMap.Values)
                {
                    IList<IParamDefinition> paramDefs = modDef.ParamDefinitions;
                    paramDef = paramDefs.FirstOrDefault(X => X.ParamId == pid);
                    if (null != paramDef)
                        break;
                }
            }
            else if (dspType == DSP_TYPE.WHS)
            {
                foreach (IModuleDefinition modDef in _WHSModuleIdToModuleDefMap.Values)
                {
                    IList<IParamDefinition> paramDefs = modDef.ParamDefinitions;
                    paramDef = paramDefs.FirstOrDefault(X => X.ParamId == pid);
                    if (null != paramDef)
                        break;
                }
            }
            // SUCCESS is returned even when nothing was found or dspType is not ADSP, WDSP or WHS,
            // so callers must test paramDef for null.
            return QSM_RESULT.SUCCESS;
        }

        internal QSMResult AddNewProcID(uint procID, string procName)
        {
            QSMResult result = new QSMResult();
            if (null != m_DefinitionsNode)
            {
                // If the definitions node or its PROCID_LIST child is missing, the QSMResult is
                // returned without LogSuccess being called.
                XmlNode procIDListNode = m_DefinitionsNode.SelectSingleNode("PROCID_LIST");
                if (null != procIDListNode)
                {
                    // The process name is used as an XML element name, so the lookup targets a
                    // direct child element of that name.
                    XmlNode newProcIdNode = procIDListNode.SelectSingleNode(procName);

                    if (null != newProcIdNode)
                    {
                        //if the ID value is same as the one provided, no need to  do anything
                        //this is not an exceptional case, so we logSuccess()
                        if (procID == ConverterUtils.ConvertStringToUI32((newProcIdNode.Attributes["ID"]).Value))
                        {
                            // An existing element with the same name and ID means nothing is
                            // added.
                            result.LogSuccess();
                            return result;
                        }
                    }
                    //if either the node does not exist or the ID value does not match,
                    //create and add a new one with the supplied ID value
                    XmlDocument doc = procIDListNode.OwnerDocument;
                    // CreateElement throws XmlException if procName is not a valid XML name.
                    XmlElement procIdEl = doc.CreateElement(procName);
                    procIdEl.SetAttribute("name", procName);
                    procIdEl.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(procID));
                    // An existing element with the same name but a different ID is not removed;
                    // the new element is appended after it. A later lookup by name then finds the
                    // older element first.
                    procIDListNode.AppendChild(procIdEl);

                    result.LogSuccess();
                }
            }
            // Reached with success logged when an element was added, or with the fresh result when
            // the XML nodes were absent.
            return result;
        }

        internal QSMResult GetProcIDFromTopologyModuleInstanceIDs(uint topologyID, uint moduleId, uint instanceId, out ushort? procID)
        {
            QSMResult result = new QSMResult();
            // Only the master topology list is searched; topologies present only in area lists are
            // not found.
            ITopologyDefinition topDef = m_topologyDefinitionList.Find(x => x.TopologyID == topologyID);
            if (null != topDef)
            {
                // The first sequence entry matching both the module ID and the instance ID is
                // used. A match whose ProcId is null counts as not found.
                ModuleSequenceInfo seqInfo = topDef.ModuleSequenceList.FirstOrDefault(x => x.ModuleId == moduleId && x.InstanceId == instanceId);
                if (null != seqInfo && null != seqInfo.ProcId)
                {
                    procID = seqInfo.ProcId;
                    result.LogSuccess();
                }
                else
                {
                    procID = null;
                    // procID is always assigned on every path, as the out parameter requires, and
                    // is null on each error.
                    result.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "SeqInfo could not be found, so proc ID cannot be determined");
                }
            }
            else
            {
                procID = null;
                result.LogError(QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND, "Topology not found with the given topology ID");
            }
            return result;
        }
    }
}
