/*
 * Keeps a session's topology, area, module and interface definitions in memory and answers queries
 * on them. Predefined topologies come from m_areaDefinitions and custom ones live in
 * m_topologyDefinitionList; the import and update methods fill or replace that list, and the query
 * methods merge both sources into TOPOLOGY_LIST XML. Module lookups read m_ADSPMIDBlockDefMap and
 * m_ADSPMIDBlockObjectMap, and interface lookups read m_CustomADSPInterfaceDefinitions and
 * m_PIDVersionMap_ADSP before asking the plugin manager. Methods that enumerate
 * m_topologyDefinitionList need it to be set first, normally by ImportOpenDSPTopolgyDefinitions or
 * ImportOneCustomTopologyDefinition. Dispose clears the maps it lists.
 */
namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS
{
    using global::obviro.mm.avt.FeaturePluginHost;
    using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
    using com.obviro.mm.avt.qact.QACTSessionManagerNS.PluginManager;
    using global::obviro.mm.avt.UtilityLib;
    using global::obviro.mm.avt.UtilityLib.AreaDefinitionNS;
    using global::obviro.mm.avt.UtilityLib.ConverterUtility;
    using global::obviro.mm.avt.UtilityLib.Enums;
    using global::obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
    using global::obviro.mm.avt.UtilityLib.ParamDefinitionNS;
    using global::obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;

    internal partial class XMLPredefinitionContext : IDisposable
    {
        #region Internal Functions

        /// <summary>
        /// Builds a new TOPOLOGY_LIST in two passes: predefined topologies without a NewAdded
        /// attribute, then custom topologies from m_topologyDefinitionList that are not in the
        /// GLOBAL area. Before each append, an XPath lookup on ID skips any topology already added,
        /// so the first occurrence wins. If m_areaDefinitions is null the list comes back empty,
        /// and the result is always SUCCESS.
        /// </summary>
        internal QSM_RESULT GetAllTopologiesDefinitions(out XmlNode topologyListNode, bool ignoreQCTops)
        {
            XmlDocument doc = new XmlDocument();
            // The list element belongs to doc, so every node from another document must go through
            // ImportNode before AppendChild, or AppendChild throws.
            topologyListNode = doc.CreateElement("TOPOLOGY_LIST");

            if (m_areaDefinitions != null)
            {
                XmlNode topList = m_areaDefinitions.GetAllTopologiesDefinitions();
                if (topList != null)
                {
                    foreach (XmlNode child in topList.ChildNodes)
                    {
                        // Nodes marked NewAdded are left out here; custom topologies are added
                        // below from m_topologyDefinitionList instead.
                        if (child.Attributes["NewAdded"] == null)
                        {
                            // Each unmarked child must have an ID attribute; if it is missing,
                            // reading Value throws a NullReferenceException.
                            string xpath = ConverterUtils.GetXmlPath("TOPOLOGY", "ID", child.Attributes["ID"].Value);
                            if (topologyListNode.SelectSingleNode(xpath) == null)
                            {
                                topologyListNode.AppendChild(doc.ImportNode(child, true));
                            }
                        }
                    }
                }
      
                if (this.m_topologyDefinitionList != null) // custom topologies
                {
                    XmlDocument tempDoc = new XmlDocument();
                    // Custom entries whose ID is already a topology of the GLOBAL area are
                    // skipped, so the predefined definition takes precedence.
                    IAreaDefinition audioAreaDef = m_areaDefinitions.AreaDefs.Find(x => x.AreaType == AREA.GLOBAL);
                    ITopologyDefinition tdef = null;
                    foreach (ITopologyDefinition topologyXmlDef in m_topologyDefinitionList)
                    {
                        if (audioAreaDef != null)
                        {
                            tdef = audioAreaDef.TopologyDefList.Find(x => x.TopologyID == topologyXmlDef.TopologyID);
                            if (tdef != null)
                            {
                                continue;
                            }
                        }

                        // The ID is written as 0x plus eight uppercase hex digits, e.g. 4096
                        // becomes 0x00001000. A duplicate is found only if the ID attribute text
                        // of the predefined node has exactly the same form.
                        string xpath = ConverterUtils.GetXmlPath("TOPOLOGY", "ID", "0x" + topologyXmlDef.TopologyID.ToString("X8"));
                        if (topologyListNode.SelectSingleNode(xpath) == null)
                        {
                            // tempDoc is reused on each pass; LoadXml replaces its content, which
                            // is safe because the previous root was already imported into the
                            // list's own document.
                            tempDoc.LoadXml(topologyXmlDef.GenerateXml());
                            topologyListNode.AppendChild(topologyListNode.OwnerDocument.ImportNode(tempDoc.DocumentElement, true));
                        }
                    }
                }                
            }

            return QSM_RESULT.SUCCESS;
        }


        /// <summary>
        /// Prunes m_topologyDefinitionList in place: for each topology of the GLOBAL and
        /// AUDIO_CUSTOM areas, the first entry with the same ID is removed for good. The list
        /// object itself is then returned, not a copy, so the caller shares it with this context.
        /// m_areaDefinitions and m_topologyDefinitionList must both be non-null.
        /// </summary>
        internal QSM_RESULT GetAllTopologyDefinitions(out IList<ITopologyDefinition> topologyList)
        {
            List<AREA> audioAreas = new List<AREA>();
            audioAreas.Add(AREA.GLOBAL);
            audioAreas.Add(AREA.AUDIO_CUSTOM);
            
            foreach (AREA area in audioAreas)
            {
                IAreaDefinition areaDef = m_areaDefinitions.AreaDefs.Find(x => x.AreaType == area);
                if (areaDef != null)
                {
                    // The foreach casts each area entry to TopologyDefinition, so an
                    // ITopologyDefinition of any other type throws InvalidCastException.
                    foreach (TopologyDefinition topDef in areaDef.TopologyDefList)
                    {
                        ITopologyDefinition tdef = this.m_topologyDefinitionList.Find(x => x.TopologyID == topDef.TopologyID);
                        if (tdef != null)
                        {
                            this.m_topologyDefinitionList.Remove(tdef);
                        }
                    }
                }
            }

            topologyList = m_topologyDefinitionList;
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Swaps the custom set: drops every entry with IsCustomTopology set, then adds one custom
        /// definition for each node whose NewAdded value is exactly "true", matched
        /// case-sensitively. Non-custom entries are kept, and new IDs are not checked against them.
        /// </summary>
        internal QSM_RESULT UpdateOpenDSPTopologyDefinitions(List<XmlNode> topologyDefinitionsNodesList)
        {
            // Entries are collected first and removed in a second loop, because removing from a
            // List while a foreach runs over it throws InvalidOperationException.
            List<TopologyDefinition> customTopologyList = new List<TopologyDefinition>();

            foreach (TopologyDefinition td in m_topologyDefinitionList)
            {
                if (td.IsCustomTopology)
                {
                    customTopologyList.Add(td);
                }
            }

            foreach (TopologyDefinition ct in customTopologyList)
            {
                m_topologyDefinitionList.Remove(ct);
            }

            foreach (XmlNode topDef in topologyDefinitionsNodesList)
            {
                if (topDef.Attributes["NewAdded"] != null && topDef.Attributes["NewAdded"].Value == "true")
                {
                    m_topologyDefinitionList.Add(new TopologyDefinition(topDef, true));
                }
            }
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Removes every entry whose TopologyID is a key of the map; the mapped values are not
        /// read. The two-pass collect-then-remove pattern avoids changing the list during
        /// enumeration.
        /// </summary>
        public QSM_RESULT RemoveOpenDSPTopologyDefinition(Dictionary<uint, uint> topID_vers_map)
        {
            List<TopologyDefinition> toplogies = new List<TopologyDefinition>();
            foreach (TopologyDefinition top in m_topologyDefinitionList)
            {
                uint topId = (top as ITopologyDefinition).TopologyID;
                if (topID_vers_map.ContainsKey(topId))
                {
                    toplogies.Add(top);
                }
            }
            foreach (TopologyDefinition top in toplogies)
            {
                m_topologyDefinitionList.Remove(top);
            }
            return QSM_RESULT.SUCCESS;
        }

        internal QSM_RESULT GetAllAreaDefinitions(out XmlNode areaListNode)
        {
            // Returns whatever m_areaDefinitions produces; m_areaDefinitions must be non-null
            // here.
            areaListNode = m_areaDefinitions.GetAllAreaDefinitions();
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Matches each incoming area node to the first existing area with the same name attribute,
        /// clears its topologies and appends every child node. Incoming areas with no existing
        /// match are ignored, and a node without a name attribute throws.
        /// </summary>
        internal QSM_RESULT UpdateOpenDSPAreaDefinitions(List<XmlNode> areaDefinitionsNodesList)
        {
            foreach (XmlNode areaDefNode in areaDefinitionsNodesList)
            {
                string areaName = areaDefNode.Attributes["name"].Value;
                IAreaDefinition existingAreaDef = null;

                foreach (IAreaDefinition areaDef in m_areaDefinitions)
                {
                    if (areaDef.AreaName == areaName)
                    {
                        existingAreaDef = areaDef;
                        break;
                    }
                }

                if (existingAreaDef != null)
                {
                    existingAreaDef.ClearAllTopologies();
                    foreach (XmlNode topDef in areaDefNode.ChildNodes)
                    {
                        existingAreaDef.AppendTopology((topDef));
                    }
                }
            }
            return QSM_RESULT.SUCCESS;
        }

        internal XmlNode GetOpenDSPAreaDefintions()
        {
            return m_areaDefinitions.GetAllOpenDSPAreaInformation();
        }

        internal XmlNode GetAllOptimizedADSPAreaDefintions()
        {
            // Passes through the ADSP area information from m_areaDefinitions unchanged.
            XmlNode retNode = m_areaDefinitions.GetAllADSPAreaInformation();
            return retNode;
        }

        /// <summary>
        /// On the first call the list is built from every child, and an entry is marked custom when
        /// NewAdded equals "true" in any letter case. Later calls go through
        /// ImportOneCustomTopologyDefinition, which adds only IDs not yet present and marks them
        /// all custom. The null check on topologyListNode applies only to that second path.
        /// </summary>
        internal QSM_RESULT ImportOpenDSPTopolgyDefinitions(XmlNode topologyListNode)
        {
            if (m_topologyDefinitionList == null)
            {
                m_topologyDefinitionList = new List<ITopologyDefinition>();
                foreach (XmlNode topDef in topologyListNode.ChildNodes)
                {
                    bool isCustomTop = false;

                    if (topDef.Attributes["NewAdded"] != null)
                    {
                        string val = topDef.Attributes["NewAdded"].Value;
                        if (val.ToLower().Equals("true"))
                        {
                            isCustomTop = true;
                        }
                    }
                    m_topologyDefinitionList.Add(new TopologyDefinition(topDef, isCustomTop));
                }
            }
            else
            {
                if (topologyListNode == null)
                {
                    return QSM_RESULT.ERROR_INVALID_FILE_CONTENT;
                }
                foreach (XmlNode xmlTopoDef in topologyListNode.ChildNodes)
                {
                    this.ImportOneCustomTopologyDefinition(xmlTopoDef);
                }
            }
            return QSM_RESULT.SUCCESS;
        }

        internal QSM_RESULT ImportDefinitions(XmlNode definitionsNode)
        {
            // XmlNode.Clone makes a deep copy, so later edits to the caller's node do not change
            // m_DefinitionsNode.
            m_DefinitionsNode = definitionsNode.Clone();

            // Runs after m_DefinitionsNode is stored and writes m_IsVoiceCustomTopologySupported
            // through the ref parameter.
            this.DetermineVoiceCustomTopologySupport(ref m_IsVoiceCustomTopologySupported);

            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Joins the XML text of every entry inside a TOPOLOGY_LIST root and parses it once. An
        /// empty list gives a root with no children. Unlike GetAllTopologiesDefinitions there is no
        /// duplicate or area filtering, and each entry must be a TopologyDefinition to pass the
        /// foreach cast.
        /// </summary>
        internal XmlNode GetOpenDSPTopologyDefinitions()
        {
            string xml = "<TOPOLOGY_LIST>";
            foreach (TopologyDefinition topDef in m_topologyDefinitionList)
            {
                xml += topDef.GenerateXml();
            }

            xml += "</TOPOLOGY_LIST>";

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);

            return doc.DocumentElement;
        }

        internal XmlNode GetADSPTopologyDefinitions()
        {
            XmlNode topologyListNode = null;
            // The result code is not checked; GetAllTopologiesDefinitions always returns SUCCESS
            // and always sets the out node.
            GetAllTopologiesDefinitions(out topologyListNode, false);
            return topologyListNode;
        }
        
        /// <summary>
        /// Drops the XML and table references, disposes m_areaDefinitions and clears the listed
        /// maps. Clear empties the dictionary instances themselves, so any other holder of the same
        /// instances sees them empty too.
        /// </summary>
        public void Dispose()
        {
            m_xmlPredefVersionsInfo = null;
            m_xmlGlobalProperties = null;
            m_xmlIndicesListNode = null;
            m_xmlDevicePropertiesNode = null;

            m_tableDefinitions = null;
            if (m_areaDefinitions != null)
            {
                m_areaDefinitions.Dispose();
            }

            if (m_PIDVersionMap_ADSP != null)
            {
                m_PIDVersionMap_ADSP.Clear();
            }

            if (m_ADSPMIDBlockDefMap != null)
            {
                m_ADSPMIDBlockDefMap.Clear();
            }


            if (m_ABViewIDDefinitionMap != null)
            {
                m_ABViewIDDefinitionMap.Clear();
            }

            if (m_CustomADSPInterfaceDefinitions != null)
            {
                m_CustomADSPInterfaceDefinitions.Clear();
            }

            if (m_rtcTopologyDefinitions != null)
            {
                m_rtcTopologyDefinitions.Clear();
            }
        }

        #endregion

        #region function for filtering service
 
        /// <summary>
        /// Appends to tmpSourceMIDList the modules the plugin manager reports as similar to
        /// sourceMID, keeping only those present locally at an accepted version. The list must be
        /// non-null and is not cleared first. Example: source 0x100 stored at version 2; the plugin
        /// returns {0x200:[1,2], 0x300:[3]}; the map holds 0x200 at v2 and 0x300 at v1; only 0x200
        /// is added.
        /// </summary>
        internal QSM_RESULT GetSimilarModules(uint sourceMID, ref List<uint> tmpSourceMIDList)
        {
            if (m_ADSPMIDBlockDefMap != null)
            {
                if (m_ADSPMIDBlockDefMap.ContainsKey(sourceMID) == true)
                {
                    // Check in DLL to which modules it can be interfaced
                    // And add this information in the output parameter

                    uint versionSource = m_ADSPMIDBlockDefMap[sourceMID].version;

                    QSMResult qsmResult;
                    Dictionary<uint, List<uint>> mIDInterfacesList;
                    // The definition-map branch returns SUCCESS even if this plugin call fails; in
                    // that case nothing is appended.
                    qsmResult = m_pluginManager.GetSimilarModules(sourceMID, versionSource, out mIDInterfacesList);

                    if (qsmResult.Code == QSM_RESULT.SUCCESS)
                    {
                        // reading the similar list to check if any of those similar interface 
                        // such that they are in list of predefinedmid and have the correct version.
                        foreach (uint similarModuleID in mIDInterfacesList.Keys)	//for each module in the similar list
                        {
                            if (m_ADSPMIDBlockDefMap.ContainsKey(similarModuleID))
                            {
                                uint similarModuleVersion = m_ADSPMIDBlockDefMap[similarModuleID].version;
                                // A similar module counts only if its locally stored version is
                                // among the versions the plugin lists for it.
                                if (mIDInterfacesList[similarModuleID].Contains(similarModuleVersion))
                                {
                                    tmpSourceMIDList.Add(similarModuleID);
                                }
                            }
                        }
                    }

                    return QSM_RESULT.SUCCESS;
                }
            }
            // Reached only when sourceMID is not in m_ADSPMIDBlockDefMap or that map is null. Here
            // the object map is used, and any failure returns ERROR_DATA_NOT_FOUND.
            if(m_ADSPMIDBlockObjectMap != null)
            {
                if (m_ADSPMIDBlockObjectMap.ContainsKey(sourceMID) == true)
                {
                    // Check in DLL to which modules it can be interfaced
                    // And add this information in the output parameter

                    uint versionSource = 0;

                    QSMResult qsmResult;
                    Dictionary<uint, List<uint>> mIDInterfacesList;
                    qsmResult = m_pluginManager.GetSimilarModules(sourceMID, versionSource, out mIDInterfacesList);

                    if (qsmResult.Code == QSM_RESULT.SUCCESS)
                    {
                        // reading the similar list to check if any of those similar interface 
                        // such that they are in list of predefinedmid and have the correct version.
                        foreach (uint similarModuleID in mIDInterfacesList.Keys)	//for each module in the similar list
                        {
                            // The object map has no version at this point, so version 0 is both
                            // requested from the plugin and required among each similar module's
                            // listed versions.
                            if (m_ADSPMIDBlockObjectMap.ContainsKey(similarModuleID) &&
                                mIDInterfacesList[similarModuleID].Contains(versionSource))
                            {
                                tmpSourceMIDList.Add(similarModuleID);
                            }
                        }
                        return QSM_RESULT.SUCCESS;
                    }

                    return QSM_RESULT.ERROR_DATA_NOT_FOUND;
                }

                return QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }
            return QSM_RESULT.ERROR_DATA_NOT_FOUND;
        }
        #endregion

        #region Volume Functions

        /// <summary>
        /// Classifies a module by a fixed set of module IDs: one ID maps to VMT_VOICE and four map
        /// to VMT_AUDIO. Any other ID gives VMT_NONE, and the result is always SUCCESS.
        /// </summary>
        internal QSM_RESULT GetVolumeModuleType(uint MID, uint TableID, ref VOLUME_MODULE_TYPE volumeModuleType)
        {
            if (MID == 0x10ef5)
            {
                volumeModuleType = VOLUME_MODULE_TYPE.VMT_VOICE;
            }
            else if ((MID == 0x111d2)
                 || ( MID == 0x111d3)
                 || ( MID ==0x13250)
                 || ( MID ==0x13333))
            {
                volumeModuleType = VOLUME_MODULE_TYPE.VMT_AUDIO;
            }
            else
            {
                volumeModuleType = VOLUME_MODULE_TYPE.VMT_NONE;
            }
            return QSM_RESULT.SUCCESS;
        }
        #endregion

        #region Open DSP Specific Functions

        /// <summary>
        /// Adds one topology node as a custom definition. If the list does not exist yet, it is
        /// created with this node and the ID is not checked. Otherwise a missing ID attribute
        /// returns ERROR_INVALID_FILE_CONTENT, and a node whose parsed ID already exists is
        /// silently skipped, keeping the earlier definition.
        /// </summary>
        internal QSM_RESULT ImportOneCustomTopologyDefinition(XmlNode xmlTopoDef)
        {
            if (m_topologyDefinitionList == null)
            {
                m_topologyDefinitionList = new List<ITopologyDefinition>();
                m_topologyDefinitionList.Add(new TopologyDefinition(xmlTopoDef, true));
            }
            else
            {
                if (xmlTopoDef.Attributes["ID"] == null)
                {
                    return QSM_RESULT.ERROR_INVALID_FILE_CONTENT;
                }

                uint topoID = ConverterUtils.ConvertStringToUI32(xmlTopoDef.Attributes["ID"].Value);
                ITopologyDefinition foundTopology = this.m_topologyDefinitionList.Find(x => x.TopologyID == topoID);

                // Ignore the PSPD/XPSPD/QCrtc definitions if predefined already exists
                // This needs to be updated if these are also programmable.
                if (foundTopology == null)
                {
                    this.m_topologyDefinitionList.Add(new TopologyDefinition(xmlTopoDef, true));
                }
            }
            return QSM_RESULT.SUCCESS;
        }

        #endregion

        #region Generic Block Related Functions

        /// <summary>
        /// An unknown blockID still sets dir to RX but returns ERROR_DATA_NOT_FOUND, so callers
        /// must check the code, not dir. m_ADSPMIDBlockDefMap must be non-null.
        /// </summary>
        internal QSM_RESULT GetADSPModuleDirection(uint blockID, out ResourcesLibrary.DIRECTION dir)
        {
            if (m_ADSPMIDBlockDefMap.ContainsKey(blockID))
            {
                dir = m_ADSPMIDBlockDefMap[blockID].direction;
                return QSM_RESULT.SUCCESS;
            }
            dir = ResourcesLibrary.DIRECTION.RX;
            return QSM_RESULT.ERROR_DATA_NOT_FOUND;
        }

        internal QSM_RESULT GetADSPModuleDefinition(uint moduleId, out string moduleDefXmlStr)
        {
            if (m_ADSPMIDBlockDefMap.ContainsKey(moduleId))
            {
                // Returns the stored XML string for the module; an unknown ID yields null together
                // with ERROR_DATA_NOT_FOUND.
                moduleDefXmlStr = m_ADSPMIDBlockDefMap[moduleId].BlockXmlDefinition;
                return QSM_RESULT.SUCCESS;
            }

            moduleDefXmlStr = null;
            return QSM_RESULT.ERROR_DATA_NOT_FOUND;
        }

        internal QSM_RESULT GetADSPModuleDefinition(uint moduleId, bool shouldClone, out IModuleDefinition wDspModuleDefinition)
        {
            if (m_ADSPMIDBlockObjectMap.ContainsKey(moduleId))
            {
                IModuleDefinition tmpModuleDefn = m_ADSPMIDBlockObjectMap[moduleId];
                // With shouldClone false the stored instance itself is returned, so a caller's
                // edits change what every later lookup sees; true returns the result of Clone
                // instead.
                if (shouldClone)
                {
                    wDspModuleDefinition = tmpModuleDefn.Clone();
                }
                else
                {
                    wDspModuleDefinition = tmpModuleDefn;
                }
                return QSM_RESULT.SUCCESS;
            }

            wDspModuleDefinition = null;
            return QSM_RESULT.ERROR_DATA_NOT_FOUND;
        }

        /// <summary>
        /// Writes default byte data into the stored module definition, not a copy, so holders of an
        /// uncloned instance see the change. Param IDs missing from the module, or whose definition
        /// is not a DSPParamDefinition, are skipped silently. SUCCESS is returned even if nothing
        /// was applied.
        /// </summary>
        internal QSM_RESULT SetModuleDefaultData(uint moduleId, Dictionary<uint, byte[]> moduleDefaultData)
        {
            if (m_ADSPMIDBlockObjectMap.ContainsKey(moduleId))
            {
                IModuleDefinition tmpModuleDefn = m_ADSPMIDBlockObjectMap[moduleId];
                foreach (uint paramID in moduleDefaultData.Keys)
                {
                    IParamDefinition paramDef = tmpModuleDefn.ParamDefinitions.FirstOrDefault(X => X.ParamId == paramID);
                    if (paramDef != null)
                    {
                        if (paramDef is DSPParamDefinition)
                        {
                            DSPParamDefinition dspParamDef = paramDef as DSPParamDefinition;
                            dspParamDef.SetDefaultData(moduleDefaultData[paramID]);
                        }
                    }

                }
                return QSM_RESULT.SUCCESS;
            }

            return QSM_RESULT.ERROR_DATA_NOT_FOUND;
        }

        /// <summary>
        /// Reads the modules of the first topology in the GLOBAL area and looks up each module's
        /// definition. Failed lookups are not checked, so they add null entries in ModuleList
        /// order. The output stays null, not empty, when there is no GLOBAL area or it has no
        /// topologies.
        /// </summary>
        internal QSM_RESULT GetGlobalTblModuleDefinitions(bool shouldClone, out List<IModuleDefinition> glblTblModulesList)
        {
            glblTblModulesList = null;
            IAreaDefinition commonArea = m_areaDefinitions.AreaDefs.Find(x => x.AreaType == AREA.GLOBAL);
            if (commonArea != null && commonArea.TopologyDefList != null && commonArea.TopologyDefList.Count > 0)
            {
                glblTblModulesList = new List<IModuleDefinition>();

                // Generally the only one Global config flow is supported , so assuming the first topology in
                // COMMON area has the global Tables Information.
                foreach (IModuleDescription modDesc in commonArea.TopologyDefList[0].ModuleList)
                {
                    IModuleDefinition wDspModDefn = null;
                    this.GetADSPModuleDefinition(modDesc.ModuleId, shouldClone, out wDspModDefn);
                    glblTblModulesList.Add(wDspModDefn);
                }
            }
            
            return QSM_RESULT.SUCCESS;
        }

        internal QSM_RESULT SetGlobalTblModuleDefinitions(List<IModuleDefinition> glblTblModulesList)
        {
            IAreaDefinition commonArea = m_areaDefinitions.AreaDefs.Find(x => x.AreaType == AREA.GLOBAL);
            if (commonArea != null && commonArea.TopologyDefList != null && commonArea.TopologyDefList.Count > 0)
            {
                // Generally the only one Global config flow is supported , so assuming the first topology in
                // COMMON area has the global Tables Information.
                // Clear All the global tables for Voice Area.
                for (int i = commonArea.TopologyDefList[0].ModuleList.Count - 1; i >= 0; --i)
                {
                    // The loop walks from the last index down, so removing a block does not shift
                    // entries that are still to be visited; ascending order would skip every other
                    // module.
                    commonArea.TopologyDefList[0].RemoveABlock(DSP_TYPE.ADSP, commonArea.TopologyDefList[0].ModuleList[i].ModuleId);
                }

                foreach (IModuleDefinition modDef in glblTblModulesList)
                {
                    // Each supplied definition is added under its own InstanceId. If there is no
                    // GLOBAL area or topology, nothing changes and SUCCESS is still returned.
                    commonArea.TopologyDefList[0].AddABlock(modDef, modDef.InstanceId);
                }   
            }

            return QSM_RESULT.SUCCESS;
        }


        internal QSM_RESULT IsGlobalTableConfigSupported(out bool isGlobalTblConfigSupported)
        {
            isGlobalTblConfigSupported = false;
            IAreaDefinition commonArea = m_areaDefinitions.AreaDefs.Find(x => x.AreaType == AREA.GLOBAL);
            // The flag is true exactly when a GLOBAL area exists, whether or not it holds any
            // topologies.
            if (commonArea != null)
                isGlobalTblConfigSupported = true;

            return QSM_RESULT.SUCCESS;
        }

        internal QSM_RESULT GetADSPModuleName(uint moduleId, out string moduleName)
        {
            if (m_ADSPMIDBlockObjectMap.ContainsKey(moduleId))
            {
                IModuleDefinition modDef = m_ADSPMIDBlockObjectMap[moduleId];
                moduleName = modDef.ModuleDisplayName;
                return QSM_RESULT.SUCCESS;
            }

            // Falls back to the hex ID as the name, e.g. 255 becomes 0x000000FF. The error code
            // still tells the caller the module was not found.
            moduleName = "0x" + moduleId.ToString("X8");
            return QSM_RESULT.ERROR_DATA_NOT_FOUND;
        }
        #endregion

        #region Interface info
        /// <summary>
        /// Custom interface definitions take precedence. Otherwise the version stored in
        /// m_PIDVersionMap_ADSP is used, or null if there is none, and the definition is requested
        /// from the plugin manager.
        /// </summary>
        internal QSM_RESULT GetInterfaceDefinition(uint interfaceId, out string interfaceDefXmlStr)
        {
            // Check for any custom interface
            if (m_CustomADSPInterfaceDefinitions.ContainsKey(interfaceId))
            {
                interfaceDefXmlStr = m_CustomADSPInterfaceDefinitions[interfaceId];
                return QSM_RESULT.SUCCESS;
            }

            // Get the proper parameters interface
            uint? paramVersion = null;
            if (m_PIDVersionMap_ADSP.ContainsKey(interfaceId))
            {
                paramVersion = m_PIDVersionMap_ADSP[interfaceId];
            }

            QSMResult qsmResult = m_pluginManager.GetParamDefinition(interfaceId, paramVersion, out interfaceDefXmlStr);

            if (qsmResult.Code == QSM_RESULT.SUCCESS)
            {
                return QSM_RESULT.SUCCESS;
            }
            else
            {
                interfaceDefXmlStr = null;
                // The failure is logged with ERROR_UNKNOWN, while the caller receives
                // ERROR_DATA_NOT_FOUND and a null string.
                QSMResult.LogError("Unable to find the PID Definition for Id = " + ConverterUtils.ConvertIDUInt32ToStr(interfaceId), QSM_RESULT.ERROR_UNKNOWN);
                return QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }
        }
        #endregion

        internal QSM_RESULT GetModuleVersion(uint blockID, out uint? moduleVersion)
        {
            if (m_ADSPMIDBlockDefMap.ContainsKey(blockID))
            {
                // The nullable out value lets callers treat null as not found even without
                // checking the returned code.
                moduleVersion = m_ADSPMIDBlockDefMap[blockID].version;
                return QSM_RESULT.SUCCESS;
            }

            moduleVersion = null;
            return QSM_RESULT.ERROR_DATA_NOT_FOUND;
        }

        /// <summary>
        /// For each module in m_ADSPMIDBlockDefMap, asks the supplied pluginMgr for that module's
        /// offline interface definitions at its stored version. Each interface is added once by
        /// I_id, the first occurrence wins, and modules whose request fails are skipped. Custom
        /// interface XML strings are then appended without a duplicate check. SUCCESS is always
        /// returned.
        /// </summary>
        internal QSM_RESULT GetAllInterfaceDefinitions(PluginManager pluginMgr, out XmlNode interfaceListNode)
        {
            QSMResult qsmResult = new QSMResult();

            XmlDocument doc = new XmlDocument();

            interfaceListNode = doc.CreateElement("INTERFACE_LIST");

            foreach (var item in m_ADSPMIDBlockDefMap.Values)
            {
                IList<XmlNode> temp = null;
                qsmResult = pluginMgr.GetPIDDefinitionsForAModule(CALIBRATION_MODE.CM_OFFLINE, item.ID, item.version, out temp);

                if (qsmResult.Code == QSM_RESULT.SUCCESS)
                {
                    foreach (XmlNode node in temp)
                    {
                        string str = node.Attributes["I_id"].Value;
                        // This XPath checks only children already appended, giving the first-wins
                        // rule across modules that share an interface.
                        if (interfaceListNode.SelectSingleNode("INTERFACE[@I_id='" + str + "']") == null)
                        {
                            interfaceListNode.AppendChild(doc.ImportNode(node, true));
                        }
                    }
                }
            }

            if (m_CustomADSPInterfaceDefinitions != null)
            {
                foreach (var item in m_CustomADSPInterfaceDefinitions.Values)
                {
                    XmlDocument tempDoc = new XmlDocument();
                    // Each custom definition is parsed in its own document and imported, since
                    // only nodes owned by doc can be appended to interfaceListNode.
                    tempDoc.LoadXml(item);
                    interfaceListNode.AppendChild(doc.ImportNode(tempDoc.DocumentElement, true));
                }
            }

            return QSM_RESULT.SUCCESS;
        }
    }
}
