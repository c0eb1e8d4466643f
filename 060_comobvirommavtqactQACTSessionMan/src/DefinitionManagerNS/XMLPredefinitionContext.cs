/*
 * Holds the predefinition data for one ACDB version and serves it to the session manager. Most
 * lists are resolved lazily from a versions node: each property reads a section's "version"
 * attribute, fetches that section from ResourcesLibrary, and caches the built object in a private
 * field. A separately set definitions node, when present, takes precedence over those lookups for
 * global properties, vocoders and tables. The xDSP region keeps per-DSP-type maps of module and
 * interface definitions. They are filled from BLOCK_LIST XML and can later be queried, edited, and
 * written back as a BLOCK_LIST plus a shared INTERFACE_LIST, with duplicate interfaces factored
 * out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Reflection;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.PluginManager;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.AreaDefinitionNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

using obviro.mm.avt.UtilityLib.Enums;
using System.Xml.Linq;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using ResourcesLibrary;



namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS
{
    partial class XMLPredefinitionContext : IDisposable
    {
        #region xDSP
        Dictionary<DSP_TYPE, Dictionary<uint, IModuleDefinition>> _xDSPModuleIdToModuleDefMap; // Key - xDSP Module Id and Value - IModuleDefinition object

        Dictionary<DSP_TYPE, Dictionary<uint, IParamDefinition>> _xDSPInterfaceDefinitions;   // Key - xDSP Interface Id and Value - IParamDefinition object

        /// <summary>
        /// Adds one DSP type's module and interface definitions to the two xDSP maps, creating the
        /// outer maps and the per-type inner maps on first use, so later getters for that type find
        /// initialized entries. When BlockListNode is non-null, interfaceListNode must also be
        /// non-null, because its OuterXml is parsed unconditionally. Each child of BlockListNode is
        /// one module. The first module seen with a given ModuleId is kept and later duplicates are
        /// dropped, and the same first-wins rule applies to interface ids across all modules.
        /// </summary>
        internal void ImportxDSPBlockDefinitions(DSP_TYPE type, XmlNode BlockListNode, XmlNode interfaceListNode)
        {
            if (BlockListNode == null)
                return;

            if (_xDSPModuleIdToModuleDefMap == null)
            {
                _xDSPModuleIdToModuleDefMap = new Dictionary<DSP_TYPE, Dictionary<uint, IModuleDefinition>>();
            }
            if (_xDSPInterfaceDefinitions == null)
            {
                _xDSPInterfaceDefinitions = new Dictionary<DSP_TYPE, Dictionary<uint, IParamDefinition>>();
            }

            if (!_xDSPModuleIdToModuleDefMap.ContainsKey(type))
            {
                _xDSPModuleIdToModuleDefMap.Add(type, new Dictionary<uint, IModuleDefinition>());
            }
            if (!_xDSPInterfaceDefinitions.ContainsKey(type))
            {
                _xDSPInterfaceDefinitions.Add(type, new Dictionary<uint, IParamDefinition>());
            }

            // Parsed once outside the loop so every module's param generation resolves interface
            // references against the same shared interface list.
            XElement xDSPInterfaceElements = XElement.Parse(interfaceListNode.OuterXml);
            foreach (XmlNode blockNode in BlockListNode)
            {
                // A fresh map per module. Both GenerateParamDefinitions calls below write into it
                // by ref, so DATA_VIEW and RT_VIEW parameters end up in one dictionary handed to
                // the module.
                Dictionary<uint, IParamDefinition> moduleParamDefinitions = new Dictionary<uint, IParamDefinition>();
                XElement xDSPModuleDefinitionNodeFromXML = XElement.Parse(blockNode.OuterXml);
                List<XElement> structDefList = new List<XElement>();

                // STRUCT_LIST is optional; without it the struct list stays empty and both views
                // are generated with no struct definitions.
                XElement tempElement = xDSPModuleDefinitionNodeFromXML.Element("STRUCT_LIST");
                if (tempElement != null)
                    foreach (XElement element in tempElement.Elements())
                    {
                        structDefList.Add(element);
                    }

                // Either view element may be absent, in which case null is passed to
                // GenerateParamDefinitions.
                XElement dataViewNodeFromXML = xDSPModuleDefinitionNodeFromXML.Element("DATA_VIEW");
                XElement rtViewNodeFromXML = xDSPModuleDefinitionNodeFromXML.Element("RT_VIEW");

                GenerateParamDefinitions(dataViewNodeFromXML, xDSPModuleDefinitionNodeFromXML, xDSPInterfaceElements, structDefList, ref moduleParamDefinitions);
                GenerateParamDefinitions(rtViewNodeFromXML, xDSPModuleDefinitionNodeFromXML, xDSPInterfaceElements, structDefList, ref moduleParamDefinitions);

                DSPModuleDefinition defObject = new DSPModuleDefinition(xDSPModuleDefinitionNodeFromXML, moduleParamDefinitions, true);
                // Keeps the module already stored under this id for this type, including one from
                // an earlier import call.
                if (!_xDSPModuleIdToModuleDefMap[type].ContainsKey(defObject.ModuleId))
                {
                    _xDSPModuleIdToModuleDefMap[type].Add(defObject.ModuleId, defObject);
                }

                // Make sure no duplicate interfaces are added, so this doesn't bloat XML
                foreach (uint interfaceId in moduleParamDefinitions.Keys)
                {
                    if (!_xDSPInterfaceDefinitions[type].Keys.Contains(interfaceId))
                    {
                        _xDSPInterfaceDefinitions[type].Add(interfaceId, moduleParamDefinitions[interfaceId]);
                    }
                }
            }
        }

        /// <summary>
        /// Serializes every stored module of one DSP type into a BLOCK_LIST node, plus an
        /// INTERFACE_LIST node holding each interface that GetxDSPCommonInterfacesDefinitions
        /// treats as common. Those common interfaces are removed from each module's own
        /// INTERFACE_LIST, so each is written once at the top level rather than repeated per
        /// module. Returns ERROR_DATA_NOT_FOUND, with both outputs null, when the type was never
        /// imported.
        /// </summary>
        internal QSM_RESULT GetxDSPModuleInfoForQWSP(DSP_TYPE type, out XmlNode blockListNode, out XmlNode interfaceListNode)
        {
            blockListNode = null;
            interfaceListNode = null;
            if (_xDSPModuleIdToModuleDefMap == null || !_xDSPModuleIdToModuleDefMap.ContainsKey(type))
            {
                return QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }


            XmlDocument xmlDoc = new XmlDocument();
            XDocument resultXmlDoc = new XDocument();
            XElement xDSPBlockXmlElementNode = new XElement("BLOCK_LIST");
            // Created from xmlDoc before xmlDoc.Load replaces the document's content. The node
            // stays owned by xmlDoc, which is why the interfaces below are imported into xmlDoc
            // rather than into xmlDoc1.
            interfaceListNode = xmlDoc.CreateElement("INTERFACE_LIST");
            resultXmlDoc.Add(xDSPBlockXmlElementNode);
            Dictionary<uint, IParamDefinition> xDSPCommonInterfaceIdToParamDefMap = null;
            GetxDSPCommonInterfacesDefinitions(type, out xDSPCommonInterfaceIdToParamDefMap);

            foreach (IModuleDefinition moduleDefinition in _xDSPModuleIdToModuleDefMap[type].Values)
            {
                XElement moduleDefinitionNode_T = null;
                moduleDefinition.GenerateXml(out moduleDefinitionNode_T);
                XElement listInterfacesNode = moduleDefinitionNode_T.Element("INTERFACE_LIST");
                if (listInterfacesNode != null)
                {
                    // Matches are collected first and removed after the loop, because removing an
                    // XElement while enumerating its parent's Elements() would disturb the
                    // enumeration.
                    List<XElement> removeElements = new List<XElement>();
                    foreach (XElement xn in listInterfacesNode.Elements())
                    {
                        if (xn.Attribute("I_id") != null)
                        {
                            string idString = xn.Attribute("I_id").Value;
                            // The I_id text is converted to the same uint form used as keys in the
                            // common map. For example, a module entry whose id is common to all
                            // modules using it is dropped here and appears only in
                            // interfaceListNode.
                            uint interfaceId = ConverterUtils.ConvertIDStrToUInt32(idString);
                            if (xDSPCommonInterfaceIdToParamDefMap.ContainsKey(interfaceId))
                            {
                                removeElements.Add(xn);
                            }
                        }
                    }

                    foreach (XElement xn in removeElements)
                    { xn.Remove(); }
                }
                xDSPBlockXmlElementNode.Add(moduleDefinitionNode_T);
            }

            // Moves the LINQ-to-XML tree into the XmlDocument world that the out parameters use.
            // FirstChild is then the BLOCK_LIST element.
            xmlDoc.Load(xDSPBlockXmlElementNode.CreateReader());
            blockListNode = xmlDoc.FirstChild;

            XmlDocument xmlDoc1 = new XmlDocument();
            foreach (IParamDefinition paramDef in xDSPCommonInterfaceIdToParamDefMap.Values)
            {
                // Every common interface must be a DSPParamDefinition; any other implementation
                // would make this cast throw.
                DSPParamDefinition tempDef = (DSPParamDefinition)paramDef;
                XElement paramDefEle = null;
                tempDef.GenerateXml(out paramDefEle);
                // xmlDoc1 is reused and reloaded for each interface, discarding the previous one.
                // ImportNode with deep set to true copies the element into xmlDoc before the next
                // load, so earlier appended interfaces are unaffected.
                xmlDoc1.Load(paramDefEle.CreateReader());
                interfaceListNode.AppendChild(xmlDoc.ImportNode(xmlDoc1.FirstChild, true));
            }

            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Builds the set of interface ids that appear with identical definitions in every module
        /// of this type that uses them. The first occurrence of an id is added, and each later
        /// occurrence is compared with CompareTo. Any result other than SAME removes the id and
        /// blacklists it, so it cannot be re-added by a later module. Trace: modules A and B define
        /// id 5 identically, so it is kept; module C defines it differently, so it is removed;
        /// module D's matching copy is skipped. An id used by only one module is never compared, so
        /// it also counts as common.
        /// </summary>
        internal QSM_RESULT GetxDSPCommonInterfacesDefinitions(DSP_TYPE type, out Dictionary<uint, IParamDefinition> commonParams)
        {
            if ((_xDSPModuleIdToModuleDefMap == null) || (_xDSPModuleIdToModuleDefMap[type] == null))
            {
                commonParams = null;
                return QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }
            // A new dictionary each call; nothing is cached, so results reflect the maps as they
            // are at the time of the call.
            commonParams = new Dictionary<uint, IParamDefinition>();

            List<uint> commonParamIdKeysToBeRemoved = new List<uint>();

            //VERY IMP - For creating "COMMON INTERFACES XML", you should parase thru all MIDs & identify common PIDs with same version
            //inside XMLPredefinitionCOntext, compare function will compare the 2 Param Definistions based on different parameters & decides to 
            //return SUCCESS or FAILURE
            foreach (IModuleDefinition item in _xDSPModuleIdToModuleDefMap[type].Values)
            {
                foreach (IParamDefinition paramDef in item.ParamDefinitions)
                {
                    if (commonParams.ContainsKey(paramDef.ParamId))
                    {
                        IParamDefinition paramInCommonList = commonParams[paramDef.ParamId];
                        DIFF_CODE code = paramDef.CompareTo(paramInCommonList);
                        // Any diff code means do not add this to the list.
                        if (code != DIFF_CODE.SAME)
                        {
                            commonParams.Remove(paramDef.ParamId);
                            commonParamIdKeysToBeRemoved.Add(paramDef.ParamId);
                        }
                    }
                    else
                    {
                        if (!commonParamIdKeysToBeRemoved.Contains(paramDef.ParamId))
                        {
                            commonParams.Add(paramDef.ParamId, paramDef);
                        }
                    }
                }
            }
            return QSM_RESULT.SUCCESS;
        }


        /// <summary>
        /// Looks up one stored module by type and id. With shouldClone the caller receives the
        /// result of Clone() instead of the stored object. Without it the stored instance itself is
        /// returned, so changes made through it are changes to the cached definition. A missing
        /// type or id yields null with ERROR_DATA_NOT_FOUND.
        /// </summary>
        internal QSM_RESULT GetxDSPModuleDefinition(DSP_TYPE type, uint moduleId, bool shouldClone, out IModuleDefinition moduleDefinition)
        {
            if ((_xDSPModuleIdToModuleDefMap == null) || !_xDSPModuleIdToModuleDefMap.ContainsKey(type) || (_xDSPModuleIdToModuleDefMap[type] == null))
            {
                moduleDefinition = null;
                return QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }
            if (_xDSPModuleIdToModuleDefMap[type].ContainsKey(moduleId))
            {
                IModuleDefinition modDef = _xDSPModuleIdToModuleDefMap[type][moduleId];

                if (shouldClone)
                {
                    moduleDefinition = modDef.Clone();
                }
                else
                {
                    moduleDefinition = modDef;
                }
                return QSM_RESULT.SUCCESS;
            }
            moduleDefinition = null;
            return QSM_RESULT.ERROR_DATA_NOT_FOUND;
        }

        /// <summary>
        /// Returns the module's display name, or a fallback built from the id as "0x" plus eight
        /// uppercase hex digits. For example, id 16 gives "0x00000010". The fallback is set on both
        /// failure paths so callers always get a printable name alongside the error code.
        /// </summary>
        internal QSM_RESULT GetxDSPModuleName(DSP_TYPE type, uint moduleId, out string moduleName)
        {
            if ((_xDSPModuleIdToModuleDefMap == null) || !_xDSPModuleIdToModuleDefMap.ContainsKey(type) || (_xDSPModuleIdToModuleDefMap[type] == null))
            {
                moduleName = "0x" + moduleId.ToString("X8");
                return QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }

            if (_xDSPModuleIdToModuleDefMap[type].ContainsKey(moduleId))
            {
                IModuleDefinition modDef = _xDSPModuleIdToModuleDefMap[type][moduleId];
                moduleName = modDef.ModuleDisplayName;
                return QSM_RESULT.SUCCESS;
            }
            moduleName = "0x" + moduleId.ToString("X8");
            return QSM_RESULT.ERROR_DATA_NOT_FOUND;
        }

        /// <summary>
        /// Lists all stored modules of one type. The outer maps must already exist, meaning some
        /// import has run. If they do and the type is unknown, empty per-type maps are created, so
        /// the call returns SUCCESS with an empty list. Later UpdatexDSPModuleDefinition calls for
        /// that type then pass their checks.
        /// </summary>
        internal QSM_RESULT GetAllxDSPModuleDefinitions(DSP_TYPE type, out IList<IModuleDefinition> moduleDefinitionsList)
        {
            if ((_xDSPModuleIdToModuleDefMap == null) || (_xDSPInterfaceDefinitions == null))
            {
                moduleDefinitionsList = null;
                return QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }

            if (!_xDSPModuleIdToModuleDefMap.ContainsKey(type))
            {
                _xDSPModuleIdToModuleDefMap.Add(type, new Dictionary<uint, IModuleDefinition>());
            }
            if (!_xDSPInterfaceDefinitions.ContainsKey(type))
            {
                _xDSPInterfaceDefinitions.Add(type, new Dictionary<uint, IParamDefinition>());
            }


            if ((_xDSPModuleIdToModuleDefMap != null) && (_xDSPModuleIdToModuleDefMap[type] != null))
            {
                moduleDefinitionsList = new List<IModuleDefinition>();
                // The list holds the stored instances, not clones, in the dictionary's enumeration
                // order.
                foreach (uint moduleID in _xDSPModuleIdToModuleDefMap[type].Keys)
                {
                    moduleDefinitionsList.Add(_xDSPModuleIdToModuleDefMap[type][moduleID]);
                }
                return QSM_RESULT.SUCCESS;
            }
            moduleDefinitionsList = null;
            return QSM_RESULT.ERROR_DATA_NOT_FOUND;
        }

        /// <summary>
        /// Edits one type's maps in place. Both outer maps and both per-type entries must exist, as
        /// created by ImportxDSPBlockDefinitions or GetAllxDSPModuleDefinitions; otherwise nothing
        /// changes and ERROR_DATA_NOT_FOUND is returned. Action types other than DELETE, ADD and
        /// UPDATE change nothing and still return SUCCESS.
        /// </summary>
        internal QSM_RESULT UpdatexDSPModuleDefinition(DSP_TYPE type, ACTION_TYPE actionType, IModuleDefinition moduleDefinition)
        {
            if ((_xDSPModuleIdToModuleDefMap == null) || (_xDSPInterfaceDefinitions == null) || !_xDSPModuleIdToModuleDefMap.ContainsKey(type) || !_xDSPInterfaceDefinitions.ContainsKey(type) || (_xDSPModuleIdToModuleDefMap[type] == null) || (_xDSPInterfaceDefinitions[type] == null))
            {
                return QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }

            if (actionType == ACTION_TYPE.DELETE)
            {
                // Only the module entry is removed; interface definitions it contributed stay in
                // the interface map.
                _xDSPModuleIdToModuleDefMap[type].Remove(moduleDefinition.ModuleId);
            }
            else if (actionType == ACTION_TYPE.ADD || actionType == ACTION_TYPE.UPDATE)
            {
                // Remove-then-Add gives replace semantics for both ADD and UPDATE, since
                // Dictionary.Add would throw on an existing key.
                if (_xDSPModuleIdToModuleDefMap[type].ContainsKey(moduleDefinition.ModuleId))
                {
                    _xDSPModuleIdToModuleDefMap[type].Remove(moduleDefinition.ModuleId);
                }
                _xDSPModuleIdToModuleDefMap[type].Add(moduleDefinition.ModuleId, moduleDefinition);

                foreach (IParamDefinition interfaceDef in moduleDefinition.ParamDefinitions)
                {
                    if (!_xDSPInterfaceDefinitions[type].ContainsKey(interfaceDef.ParamId))
                    {
                        _xDSPInterfaceDefinitions[type].Add(interfaceDef.ParamId, interfaceDef);
                    }
                    else
                    {
                        // An existing interface id is overwritten only for UPDATE. On ADD the
                        // definition already stored wins, matching the first-wins rule used during
                        // import.
                        if (actionType == ACTION_TYPE.UPDATE)
                        {
                            _xDSPInterfaceDefinitions[type][interfaceDef.ParamId] = interfaceDef;
                        }
                    }
                }
            }

            return QSM_RESULT.SUCCESS;
        }

        #endregion

        // ACDB Version FileInfo
        internal com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.IACDBVersionInfo ACDBVerInfo
        {
            get { return m_ACDBVerInfo; }
        }
        IACDBVersionInfo m_ACDBVerInfo;
        // Area list
        internal XmlNode AreaListXML
        {
            get
            {
                return m_areaListXML;
            }
            set
            {
                // Setting the area list also rebuilds the cached AreaDefinitions from it, so the
                // AreaDefinitions getter returns the new set instead of a lazily built older one.
                m_areaListXML = value;
                m_areaDefinitions = new AreaDefinitions(m_areaListXML);
            }
        }
        XmlNode m_areaListXML;

        /// <summary>
        /// Versions node for this ACDB version. Only the three-argument constructor sets it, so the
        /// lazy lookups below that read it need that constructor.
        /// </summary>
        XmlNode m_xmlPredefVersionsInfo = null;
        // Global properties.
        public XmlNode XmlGlobalProperties
        {
            get
            {
                // A GLOBAL_PROPERTIES child of the definitions node is re-read on every access and
                // is not cached.
                if (m_DefinitionsNode != null)
                {
                    XmlNode gblPropNode1 = m_DefinitionsNode.SelectSingleNode("GLOBAL_PROPERTIES");
                    if (gblPropNode1 != null)
                    {
                        return gblPropNode1;
                    }
                }
                // Fallback: the GLOBAL_PROPERTIES entry of the versions node supplies a version,
                // and the actual section is fetched from resources for that version and cached. If
                // the entry or its version attribute is missing, null is returned and the lookup
                // is retried on the next access.
                if (m_xmlGlobalProperties == null)
                {
                    XmlNode gblPropNode = m_xmlPredefVersionsInfo.SelectSingleNode("//GLOBAL_PROPERTIES");
                    if (gblPropNode != null)
                    {
                        if (gblPropNode.Attributes["version"] != null)
                        {
                            string version = gblPropNode.Attributes["version"].Value;
                            XmlNode node = ResourcesLibrary.XmlResourcesUtility.GetDefinitionInfo("GLOBAL_PROPERTIES", version);
                            m_xmlGlobalProperties = node;
                        }
                    }
                }
                return m_xmlGlobalProperties;
            }
        }
        XmlNode m_xmlGlobalProperties;

        // Vocoder list node.
        public XmlNode XmlVocoderListNode
        {
            get
            {
                if (m_DefinitionsNode != null)
                {
                    XmlNode vocListNode1 = m_DefinitionsNode.SelectSingleNode("VOCODER_LIST");
                    if (vocListNode1 != null)
                    {
                        return vocListNode1;
                    }
                }
                if (m_xmlVocoderListNode == null)
                {
                    // Unlike global properties, the vocoder list is returned as found in the
                    // versions node, with no versioned resource lookup. The leading "//" searches
                    // the whole document.
                    m_xmlVocoderListNode = m_xmlPredefVersionsInfo.SelectSingleNode("//VOCODER_LIST");
                }
                return m_xmlVocoderListNode;
            }
        }
        XmlNode m_xmlVocoderListNode;

        // ADSP MID Block Def
        Dictionary<uint, AlgorithmBlockDefinition> m_ADSPMIDBlockDefMap;
        Dictionary<uint, AlgorithmBlockDefinition> MIDBlockDefMap
        {
            get
            {
                return m_ADSPMIDBlockDefMap;
            }
        }

        // Device Properties List
        XmlNode m_xmlIndicesListNode;
        XmlNode m_xmlDevicePropertiesNode;
        XmlNode m_xmlWDSPDevicePropertiesNode;

        // Genereated Topology List
        List<ITopologyDefinition> m_topologyDefinitionList;

        /// <summary>
        /// Optional node of ready-made definitions. When set, its GLOBAL_PROPERTIES, VOCODER_LIST
        /// and TABLE_LIST take precedence over version-based resource lookups.
        /// </summary>
        XmlNode m_DefinitionsNode;

        internal List<ITopologyDefinition> TopologyDefinitionList
        {
            get
            {
                return m_topologyDefinitionList;
            }
        }

        // Table Definitions
        TableDefinitions m_tableDefinitions;

        // RTC Topology Definitions
        List<TopologyDefinition> m_rtcTopologyDefinitions;

        AreaDefinitions m_areaDefinitions;

        internal AreaDefinitions AreaDefinitions
        {
            get
            {
                // Built once and cached. With no area list set, the versions node's AREA_LIST
                // version selects the resource section; a missing version produces an empty
                // AREA_LIST element instead.
                if (m_areaDefinitions == null)
                {
                    if (m_areaListXML == null && m_xmlPredefVersionsInfo != null)
                    {
                        XmlNode areaDefListNode = m_xmlPredefVersionsInfo.SelectSingleNode("//AREA_LIST");
                        if (areaDefListNode != null && areaDefListNode.Attributes["version"] != null)
                        {
                            string version = areaDefListNode.Attributes["version"].Value;
                            XmlNode node = ResourcesLibrary.XmlResourcesUtility.GetDefinitionInfo("AREA_LIST", version);
                            m_areaListXML = node;
                        }
                        else
                        {
                            XmlDocument doc = new XmlDocument();
                            m_areaListXML = doc.CreateElement("AREA_LIST");
                        }
                    }
                    // Reached with null when there is no versions node, or when the resource
                    // lookup returned nothing; the parameterless AreaDefinitions is used then.
                    if (m_areaListXML == null)
                    {
                        m_areaDefinitions = new AreaDefinitions();
                    }
                    else
                    {
                        m_areaDefinitions = new AreaDefinitions(m_areaListXML);
                    }
                }
                return m_areaDefinitions;
            }
        }

        internal List<TopologyDefinition> RtcTopologyDefinitions
        {
            get
            {
                if (m_rtcTopologyDefinitions == null)
                {
                    // The list is created before the lookup, so after the first access it is
                    // cached even when empty, and a missing section is not looked up again.
                    m_rtcTopologyDefinitions = new List<TopologyDefinition>();
                    XmlNode rtcTopoListNode5 = m_xmlPredefVersionsInfo.SelectSingleNode("//RTC_TOPOLOGY_LIST");
                    if (rtcTopoListNode5 != null && rtcTopoListNode5.Attributes["version"] != null)
                    {
                        string version = rtcTopoListNode5.Attributes["version"].Value;
                        XmlNode node = ResourcesLibrary.XmlResourcesUtility.GetDefinitionInfo("RTC_TOPOLOGY_LIST", version);
                        if (node == null)
                        {
                            return m_rtcTopologyDefinitions;
                        }
                        // Each child of the resource section becomes one TopologyDefinition, in
                        // document order.
                        foreach (XmlNode rtcTopo in node)
                        {
                            m_rtcTopologyDefinitions.Add(new TopologyDefinition(rtcTopo));
                        }
                    }
                }
                return m_rtcTopologyDefinitions;
            }
        }

        UniqueToplogyDefinitions m_UniqueTopDefinitions;
        internal UniqueToplogyDefinitions UniqueTopologyDefinitions
        {
            get
            {
                // Built only once a source node is found. Without a versions node, the static
                // topology sequence document's root is used instead. If neither yields a node, the
                // property returns null and the lookup repeats on each access.
                if (m_UniqueTopDefinitions == null)
                {
                    XmlNode UniqueTopListNode = null;
                    if (m_xmlPredefVersionsInfo != null)
                    {
                        XmlNode UniqueTopListNode1 = m_xmlPredefVersionsInfo.SelectSingleNode("//TOPOLOGY_INFO");
                        if (UniqueTopListNode1 != null && UniqueTopListNode1.Attributes["version"] != null)
                        {
                            string version = UniqueTopListNode1.Attributes["version"].Value;
                            UniqueTopListNode = ResourcesLibrary.XmlResourcesUtility.GetDefinitionInfo("TOPOLOGY_INFO", version);
                        }
                    }
                    else
                    {
                        XmlDocument doc = ResourcesLibrary.XmlResourcesUtility.GetStaticTopologySequenceDefinition();
                        if (doc != null)
                        {
                            UniqueTopListNode = doc.DocumentElement;
                        }
                    }
                    if (UniqueTopListNode != null)
                    {
                        m_UniqueTopDefinitions = new UniqueToplogyDefinitions();
                        // Every child node of the source is passed to Add, in document order.
                        foreach (XmlNode tNode in UniqueTopListNode)
                        {
                            m_UniqueTopDefinitions.Add(tNode);
                        }
                    }
                }
                return m_UniqueTopDefinitions;
            }
        }

        internal TableDefinitions TableDefinitions
        {
            get
            {
                // Cached after the first successful build. If no version can be determined, the
                // field stays null and the resolution is retried on the next access.
                if (m_tableDefinitions == null)
                {
                    if (m_DefinitionsNode != null)
                    {
                        // In XPath, "//" starts from the document root, so this finds the first
                        // TABLE_LIST anywhere in the definitions node's owner document, not only
                        // beneath that node.
                        XmlNode tableListNodeITemp = m_DefinitionsNode.SelectSingleNode("//TABLE_LIST");
                        m_tableDefinitions = new TableDefinitions(tableListNodeITemp);
                        return m_tableDefinitions;
                    }
                    XmlNode tableListNode = m_xmlPredefVersionsInfo.SelectSingleNode("//TABLE_LIST");
                    if (tableListNode != null)
                    {
                        string version = "";
                        if (tableListNode.Attributes["version"] != null)
                        {
                            version = tableListNode.Attributes["version"].Value;
                        }
                        else
                        {
                            // With no version on TABLE_LIST itself, the version comes from the
                            // CODEC child whose name attribute equals this context's codec name.
                            // For example, CODEC name="X" version="2" with CodecName "X" gives
                            // version "2". No match leaves the version empty and nothing is built.
                            XmlNode nodeCodecVersion = tableListNode.SelectSingleNode("CODEC[@name='" + m_ACDBVerInfo.CodecName + "']");
                            if (nodeCodecVersion != null)
                            {
                                if (nodeCodecVersion.Attributes["version"] != null)
                                {
                                    version = nodeCodecVersion.Attributes["version"].Value;
                                }
                            }
                        }
                        if (version != "")
                        {
                            XmlNode node = ResourcesLibrary.XmlResourcesUtility.GetDefinitionInfo("TABLE_LIST", version);
                            m_tableDefinitions = new TableDefinitions(node);
                        }
                    }


                }
                return m_tableDefinitions;
            }
        }

        /// <summary>
        /// Resolves table definitions for an arbitrary ACDB version without touching the cached
        /// m_tableDefinitions. If a definitions node is set, its TABLE_LIST is used regardless of
        /// verInfo. Otherwise the versions node for verInfo is fetched and resolved the same way as
        /// the TableDefinitions property. Null is returned when that versions node, its TABLE_LIST,
        /// or a version value is missing.
        /// </summary>
        internal TableDefinitions GetTableDefinitionsForAnyACDBVersion(AcdbVersionInfo verInfo)
        {
            TableDefinitions returnValue = null;
            XmlNode tableListNode = null;
            if (m_DefinitionsNode != null)
            {
                tableListNode = m_DefinitionsNode.SelectSingleNode("//TABLE_LIST");
                returnValue = new TableDefinitions(tableListNode);
            }
            else
            {
                XmlNode swpNode = XmlResourcesUtility.GetDefinitionVersionInfoV2(verInfo.SWPName, verInfo.Major, verInfo.Minor, verInfo.Revision, verInfo.CplInfo,verInfo.CodecName);
                if (swpNode == null)
                {
                    returnValue = null;
                }
                else
                {
                    tableListNode = swpNode.SelectSingleNode("//TABLE_LIST");
                    if (tableListNode != null)
                    {
                        string version = "";
                        if (tableListNode.Attributes["version"] != null)
                        {
                            version = tableListNode.Attributes["version"].Value;
                        }
                        else
                        {
                            // The CODEC match uses this context's own m_ACDBVerInfo codec name,
                            // the same lookup the TableDefinitions property performs.
                            XmlNode nodeCodecVersion = tableListNode.SelectSingleNode("CODEC[@name='" + m_ACDBVerInfo.CodecName + "']");
                            if (nodeCodecVersion != null)
                            {
                                if (nodeCodecVersion.Attributes["version"] != null)
                                {
                                    version = nodeCodecVersion.Attributes["version"].Value;
                                }
                            }
                        }
                        if (version != "")
                        {
                            XmlNode node = ResourcesLibrary.XmlResourcesUtility.GetDefinitionInfo("TABLE_LIST", version);
                            returnValue = new TableDefinitions(node);
                        }
                    }
                }
            }
            return returnValue;
        }

        // Plugin Manager for Config Info.
        PluginManager.PluginManager m_pluginManager;
        List<WDSP_UseCaseDef> m_wdspUseCases;
        List<WDSP_SubGraphTypeDef> m_wdspSubGraphTypes;

        // WDSP MID Block Def
        Dictionary<uint, IModuleDefinition> m_WDSPMIDBlockDefMap;
        Dictionary<uint, IParamDefinition> m_WDSPInterfaceDefinitions;

        // XML PIDVersion
        private Dictionary<uint, uint> m_PIDVersionMap_ADSP;

        // Mapping tables
        Dictionary<uint, IModuleDefinition> m_ADSPMIDBlockObjectMap;
        Dictionary<uint, IParamDefinition> m_ADSPPidObjectMap;
        Dictionary<uint, string> m_ABViewIDDefinitionMap;

        Dictionary<uint, string> m_CustomADSPInterfaceDefinitions;

        /// <summary>
        /// Filled by DetermineVoiceCustomTopologySupport in the three-argument constructor; with
        /// the two-argument constructor it keeps its default of false.
        /// </summary>
        bool m_IsVoiceCustomTopologySupported;

        #region WHS

        Dictionary<uint, IModuleDefinition> _WHSModuleIdToModuleDefMap; // Key - WHSModule Id and Value - IModuleDefinition object

        Dictionary<uint, IParamDefinition> _WHSInterfaceDefinitions;   // Key - WHS Interface Id and Value - IParamDefinition object

        #endregion
        /// <summary>
        /// Stores only the plugin manager and version info. No versions node is set and no
        /// initialization runs, so the lazy properties that read the versions node have nothing to
        /// resolve from.
        /// </summary>
        public XMLPredefinitionContext(PluginManager.PluginManager pluginMgr, IACDBVersionInfo ACDBVerInfo)
        {
            m_ACDBVerInfo = ACDBVerInfo;
            m_pluginManager = pluginMgr;
        }

        /// <summary>
        /// Stores the versions node first, because the block-definition and PID-version
        /// initializers and the topology-support check that follow run against this context's
        /// state.
        /// </summary>
        public XMLPredefinitionContext(PluginManager.PluginManager pluginMgr, IACDBVersionInfo ACDBVerInfo, XmlNode xmlPredefVersionsInfo)
        {
            m_ACDBVerInfo = ACDBVerInfo;
            m_xmlPredefVersionsInfo = xmlPredefVersionsInfo;
            m_pluginManager = pluginMgr;
            InitializeBlockDefinitions();
            InitializePIDVersionMap();
            this.DetermineVoiceCustomTopologySupport(ref m_IsVoiceCustomTopologySupported);
        }

        /// <summary>
        /// Sets the flag to true exactly when the GLOBAL_PROPERTIES definition has a direct
        /// ACDB_GBL_PROPID_AVS_TOPO_INFO child, and to false when that child is absent. If no
        /// GLOBAL_PROPERTIES definition is found, the flag is left unchanged, which in the
        /// constructor means its default false.
        /// </summary>
        private void DetermineVoiceCustomTopologySupport(ref bool IsVoiceCustomTopologySupported)
        {
            XmlNode gblPropNode = this.GetAnyXMLDefinition("GLOBAL_PROPERTIES");
            if (gblPropNode == null)
            {
                return;
            }
            XmlNode voiceTopoSupport = gblPropNode.SelectSingleNode("./ACDB_GBL_PROPID_AVS_TOPO_INFO");
            if (voiceTopoSupport == null)
            {
                IsVoiceCustomTopologySupported = false;
                return;
            }
            IsVoiceCustomTopologySupported = true;
        }
    }
}
