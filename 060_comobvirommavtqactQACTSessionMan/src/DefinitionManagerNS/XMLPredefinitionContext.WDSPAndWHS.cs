/*
 * Keeps two in-memory catalogs of DSP module definitions keyed by module ID: a WDSP one in
 * m_WDSPMIDBlockDefMap with its parameter map m_WDSPInterfaceDefinitions, and a WHS one in
 * _WHSModuleIdToModuleDefMap with _WHSInterfaceDefinitions. WHS entries are built from block and
 * interface XML by ImportWHSBlockDefinitions and written back out by GetWHSModuleInfoForQWSP,
 * which moves parameters that are identical across modules into one shared interface list. Lookups
 * return either the stored instance or a clone. The update methods add or replace modules and
 * record their parameters, or remove modules. Designer version properties read and write
 * attributes of m_DefinitionsNode, and the nested AlgorithmBlockDefinition parses one Block or
 * MODULE node's attributes into fields.
 */
using System;
using System.Collections.Generic;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using ResourcesLibrary;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Linq;
using System.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.PluginManager;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS
{
    partial class XMLPredefinitionContext
    {
        /// <summary>
        /// Gets all WDSP Block details
        /// </summary>
        /// <returns>Status of Get of Block information</returns>
        public QSM_RESULT GetWDSPBlockInfo(out List<WDSPBlockInfo> blockInfoList)
        {
            // The list is created before the loop, so an empty m_WDSPMIDBlockDefMap yields an
            // empty list with SUCCESS; one WDSPBlockInfo is added per module ID, in dictionary
            // enumeration order.
            blockInfoList = new List<WDSPBlockInfo>();
            string moduleName = "", description;
            MODULE_TYPE_PIN_INFO MODULE_TYPE_PIN_INFO_MODULE;
            List<uint> paramIds;
            List<KeyValuePair<ushort, string>> inputPins, outputPins;
            int inputMaxPins = 0, outputMaxPins = 0, inputPinIdSize = 0, outputPinIdSize = 0;
            DIRECTION d;
            ushort metaData;
            uint pidFwk;


            foreach (var item in m_WDSPMIDBlockDefMap.Keys)
            {
                moduleName = "";
                moduleName = m_WDSPMIDBlockDefMap[item].ModuleName;
                description = m_WDSPMIDBlockDefMap[item].ModuleDescription;
                // Any pin type other than BALANCED, including an unset value, is reported as
                // UNBALANCED.
                MODULE_TYPE_PIN_INFO_MODULE = MODULE_TYPE_PIN_INFO.UNBALANCED;

                if (m_WDSPMIDBlockDefMap[item].ModuleInfo.PinInfo.PinType == PIN_TYPE.BALANCED)
                {
                    MODULE_TYPE_PIN_INFO_MODULE = MODULE_TYPE_PIN_INFO.BALANCED;
                }
                // Parameter IDs are copied in the order the module's ParamDefinitions enumerates
                // them; the definitions themselves are not passed on.
                paramIds = new List<uint>();
                foreach (IParamDefinition paramItem in m_WDSPMIDBlockDefMap[item].ParamDefinitions)
                {
                    paramIds.Add(paramItem.ParamId);
                }

                inputPins = new List<KeyValuePair<ushort, string>>();
                outputPins = new List<KeyValuePair<ushort, string>>();
                // Counts and lists are reset for every module, so a module with no InputPins or
                // OutputPins reports zero sizes and empty lists instead of the previous module's
                // values.
                inputMaxPins = 0;
                outputMaxPins = 0;
                inputPinIdSize = 0;
                outputPinIdSize = 0;

                // MaxPins and PinIdSize are cast to int, and the pin ID to name pairs are copied
                // only when Pins exists, so a pin group with sizes but no Pins gives its sizes
                // with an empty list.
                if (m_WDSPMIDBlockDefMap[item].ModuleInfo.PinInfo.InputPins != null)
                {
                    inputMaxPins = (int)m_WDSPMIDBlockDefMap[item].ModuleInfo.PinInfo.InputPins.MaxPins;
                    inputPinIdSize = (int)m_WDSPMIDBlockDefMap[item].ModuleInfo.PinInfo.InputPins.PinIdSize;
                    if (m_WDSPMIDBlockDefMap[item].ModuleInfo.PinInfo.InputPins.Pins != null)
                    {
                        foreach (ushort pinItem in m_WDSPMIDBlockDefMap[item].ModuleInfo.PinInfo.InputPins.Pins.Keys)
                        {
                            inputPins.Add(new KeyValuePair<ushort, string>(pinItem, m_WDSPMIDBlockDefMap[item].ModuleInfo.PinInfo.InputPins.Pins[pinItem]));
                        }
                    }
                }
                if (m_WDSPMIDBlockDefMap[item].ModuleInfo.PinInfo.OutputPins != null)
                {
                    outputMaxPins = (int)m_WDSPMIDBlockDefMap[item].ModuleInfo.PinInfo.OutputPins.MaxPins;
                    outputPinIdSize = (int)m_WDSPMIDBlockDefMap[item].ModuleInfo.PinInfo.OutputPins.PinIdSize;
                    if (m_WDSPMIDBlockDefMap[item].ModuleInfo.PinInfo.OutputPins.Pins != null)
                    {
                        foreach (ushort pinItem in m_WDSPMIDBlockDefMap[item].ModuleInfo.PinInfo.OutputPins.Pins.Keys)
                        {
                            outputPins.Add(new KeyValuePair<ushort, string>(pinItem, m_WDSPMIDBlockDefMap[item].ModuleInfo.PinInfo.OutputPins.Pins[pinItem]));
                        }
                    }
                }
                // Only RX and TX module types map to a direction; any other ModuleType leaves
                // DIRECTION.UNKNOWN.
                d = DIRECTION.UNKNOWN;
                if (m_WDSPMIDBlockDefMap[item].ModuleType == MODULE_TYPE.RX)
                    d = DIRECTION.RX;
                else if (m_WDSPMIDBlockDefMap[item].ModuleType == MODULE_TYPE.TX)
                    d = DIRECTION.TX;

                metaData = m_WDSPMIDBlockDefMap[item].ModuleInfo.MetaData;
                pidFwk = m_WDSPMIDBlockDefMap[item].ModuleInfo.PidFwk;
                // The dictionary key is passed as the block ID rather than a field read from the
                // definition.
                blockInfoList.Add(new WDSPBlockInfo(item, moduleName, description, d, MODULE_TYPE_PIN_INFO_MODULE, pidFwk, metaData, paramIds, inputMaxPins, inputPinIdSize, inputPins, outputMaxPins, outputPinIdSize, outputPins));

            }
            return QSM_RESULT.SUCCESS;
        }


        /// <summary>
        /// Returns the stored definition objects themselves, not copies, so changes made through
        /// the list's items show up in m_WDSPMIDBlockDefMap; an empty map gives an empty list with
        /// SUCCESS.
        /// </summary>
        public QSM_RESULT GetWDSPBlockInfo(out IList<IModuleDefinition> blockInfoList)
        {
            blockInfoList = new List<IModuleDefinition>();

            foreach (var item in m_WDSPMIDBlockDefMap.Keys)
            {
                blockInfoList.Add(m_WDSPMIDBlockDefMap[item]);
            }
            return QSM_RESULT.SUCCESS;
        }

        internal QSM_RESULT GetWDSPModuleDefinition(uint moduleId, bool shouldClone, out IModuleDefinition wDspModuleDefinition)
        {
            // With shouldClone false the caller receives and shares the instance held in the map;
            // with true it gets the result of Clone and the map entry is left untouched. A missing
            // ID gives null and ERROR_DATA_NOT_FOUND.
            if (m_WDSPMIDBlockDefMap.ContainsKey(moduleId))
            {
                IModuleDefinition DSPModuleDefinition = m_WDSPMIDBlockDefMap[moduleId];
                if (shouldClone)
                {
                    wDspModuleDefinition = DSPModuleDefinition.Clone();
                }
                else
                {
                    wDspModuleDefinition = DSPModuleDefinition;
                }
                return QSM_RESULT.SUCCESS;
            }
            else
            {
                wDspModuleDefinition = null;
                return QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }
        }

        internal QSM_RESULT GetWDSPModuleName(uint moduleId, out string moduleName)
        {
            if (m_WDSPMIDBlockDefMap.ContainsKey(moduleId))
            {
                IModuleDefinition DSPModuleDefinition = m_WDSPMIDBlockDefMap[moduleId];
                moduleName = DSPModuleDefinition.ModuleDisplayName;
                return QSM_RESULT.SUCCESS;
            }
            else
            {
                // Even on failure a displayable name is built from the ID as eight uppercase hex
                // digits, for example 26 gives "0x0000001A", while the result code still reports
                // ERROR_DATA_NOT_FOUND.
                moduleName = "0x" + moduleId.ToString("X8");
                return QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }
        }

        internal QSM_RESULT UpdatedWDSPModuleDefinition(ACTION_TYPE actionType, IModuleDefinition moduleInfo)
        {
            // Deleting removes only the module entry; its parameters stay in
            // m_WDSPInterfaceDefinitions. Removing an absent ID does nothing, and action types
            // other than DELETE, ADD and UPDATE change nothing; every path returns SUCCESS.
            if (actionType == ACTION_TYPE.DELETE)
            {
                m_WDSPMIDBlockDefMap.Remove(moduleInfo.ModuleId);
            }
            else if (actionType == ACTION_TYPE.ADD || actionType == ACTION_TYPE.UPDATE)
            {
                // Remove followed by Add replaces an existing module, so ADD and UPDATE behave the
                // same for the module map.
                if (m_WDSPMIDBlockDefMap.ContainsKey(moduleInfo.ModuleId))
                {
                    m_WDSPMIDBlockDefMap.Remove(moduleInfo.ModuleId);
                }
                m_WDSPMIDBlockDefMap.Add(moduleInfo.ModuleId, moduleInfo);

                foreach (var param in moduleInfo.ParamDefinitions)
                {
                    // The two actions differ only for parameter IDs already known: ADD keeps the
                    // existing definition, UPDATE overwrites it. For example, if P already exists,
                    // an ADD of a module carrying a changed P leaves the old P in place.
                    if (!m_WDSPInterfaceDefinitions.ContainsKey(param.ParamId))
                    {
                        m_WDSPInterfaceDefinitions.Add(param.ParamId, param);
                    }
                    else if (actionType == ACTION_TYPE.UPDATE)
                    {
                        m_WDSPInterfaceDefinitions[param.ParamId] = param;
                    }

                }
            }
            return QSM_RESULT.SUCCESS;
        }

        internal void GetInterfaceData(DSP_TYPE dSP_TYPE, out Dictionary<uint, byte[]> pidDataMap)
        {
            // Builds a map from every known WDSP parameter ID to the default payload its
            // definition supplies; with no definitions the map is empty.
            pidDataMap = new Dictionary<uint, byte[]>();

            foreach (var param in m_WDSPInterfaceDefinitions.Keys)
            {
                IParamDefinition paramDef = m_WDSPInterfaceDefinitions[param];
                byte[] defaultData = null;

                // GetDefaultPayload is called with null as its first argument, and whatever array
                // it leaves in defaultData, which starts as null, is stored under the ID.
                paramDef.GetDefaultPayload(null, out defaultData);
                pidDataMap.Add(param, defaultData);
            }


        }


        #region Public Properties
        public int DeviceDesignerVersion
        {
            get
            {
                // Returns -1 when the node or the DevDesignerVers attribute is absent; int.Parse
                // throws FormatException if the attribute text is not a decimal integer.
                if (m_DefinitionsNode != null && m_DefinitionsNode.Attributes["DevDesignerVers"] != null)
                    return int.Parse(m_DefinitionsNode.Attributes["DevDesignerVers"].Value);
                else
                    return -1;
            }
        }

        public int ParamaDesignerVersion
        {
            get
            {
                // Same scheme as DeviceDesignerVersion, using the ParamDesignerVers attribute.
                if (m_DefinitionsNode != null && m_DefinitionsNode.Attributes["ParamDesignerVers"] != null)
                    return int.Parse(m_DefinitionsNode.Attributes["ParamDesignerVers"].Value);
                else
                    return -1;
            }
        }

        public int TopologyDesignerVersion
        {
            get
            {
                // Unlike the other two versions, a missing node or attribute yields 0 rather than
                // -1.
                if (m_DefinitionsNode != null && m_DefinitionsNode.Attributes["TopologyDesignerVers"] != null)
                    return int.Parse(m_DefinitionsNode.Attributes["TopologyDesignerVers"].Value);
                else
                    return 0;

            }
            set
            {
                // The setter writes the value as decimal text and does nothing when
                // m_DefinitionsNode is null; SetAttribute creates the attribute or overwrites it.
                if (m_DefinitionsNode != null)
                    ((XmlElement)m_DefinitionsNode).SetAttribute("TopologyDesignerVers", value.ToString());
            }
        }
        #endregion
        #region WHS Wrapper APIs

        internal void ImportWHSBlockDefinitions(XmlNode BlockListNode, XmlNode interfaceListNode)
        {
            // A null BlockListNode returns before the maps are created; otherwise
            // interfaceListNode must be non-null, because its XML is parsed before any block is
            // read.
            if (BlockListNode == null)
                return;

            // The maps are created only on first import, so repeated imports accumulate into the
            // same dictionaries.
            if (_WHSModuleIdToModuleDefMap == null)
                _WHSModuleIdToModuleDefMap = new Dictionary<uint, IModuleDefinition>();

            if (_WHSInterfaceDefinitions == null)
                _WHSInterfaceDefinitions = new Dictionary<uint, IParamDefinition>();

            // The interface list is parsed once and shared by all blocks, while each block's own
            // XML is reparsed into a separate XElement.
            XElement interfaceListElement = XElement.Parse(interfaceListNode.OuterXml);

            foreach (XmlNode blockNode in BlockListNode)
            {
                Dictionary<uint, IParamDefinition> paramDefinitions = new Dictionary<uint, IParamDefinition>();
                XElement blockElement = XElement.Parse(blockNode.OuterXml);
                List<XElement> structList = new List<XElement>();

                // Children of an optional STRUCT_LIST are collected; when it is missing an empty
                // list is passed on.
                XElement structListElement = blockElement.Element("STRUCT_LIST");
                if (structListElement != null)
                {
                    foreach (XElement structElement in structListElement.Elements())
                    {
                        structList.Add(structElement);
                    }
                }

                XElement dataViewElement = blockElement.Element("DATA_VIEW");
                // paramDefinitions is filled from the block's DATA_VIEW element, the shared
                // interface list and the struct list, and must be complete before the module
                // definition is built from it.
                GenerateParamDefinitions(dataViewElement, blockElement, interfaceListElement, structList, ref paramDefinitions);

                DSPModuleDefinition moduleDefinition = new DSPModuleDefinition(blockElement, paramDefinitions, true);
                // The first import wins: a later block with an already known module ID is
                // discarded, not merged.
                if (!_WHSModuleIdToModuleDefMap.ContainsKey(moduleDefinition.ModuleId))
                {
                    _WHSModuleIdToModuleDefMap.Add(moduleDefinition.ModuleId, moduleDefinition);
                }

                foreach (uint paramId in paramDefinitions.Keys)
                {
                    // The same first-wins rule holds for parameter IDs across all blocks, so a
                    // later block carrying a different definition for a known ID does not change
                    // _WHSInterfaceDefinitions.
                    if (!_WHSInterfaceDefinitions.Keys.Contains(paramId))
                    {
                        _WHSInterfaceDefinitions.Add(paramId, paramDefinitions[paramId]);
                    }
                }
            }
        }

        internal QSM_RESULT GetWHSModuleInfoForQWSP(out XmlNode blockListNode, out XmlNode interfaceListNode)
        {
            blockListNode = null;
            interfaceListNode = null;

            // When nothing has been imported both outputs stay null; this check must come before
            // GetWHSCommonInterfacesDefinitions, which enumerates the map.
            if (_WHSModuleIdToModuleDefMap == null)
                return QSM_RESULT.ERROR_DATA_NOT_FOUND;

            XmlDocument xmlDoc = new XmlDocument();
            XDocument blockListDoc = new XDocument();
            XElement blockListElement = new XElement("BLOCK_LIST");
            // interfaceListNode is owned by xmlDoc, so every node appended to it later must first
            // be imported into xmlDoc.
            interfaceListNode = xmlDoc.CreateElement("INTERFACE_LIST");
            blockListDoc.Add(blockListElement);

            Dictionary<uint, IParamDefinition> commonParams;
            GetWHSCommonInterfacesDefinitions(out commonParams);

            foreach (IModuleDefinition moduleDefinition in _WHSModuleIdToModuleDefMap.Values)
            {
                XElement moduleElement = null;
                moduleDefinition.GenerateXml(out moduleElement);

                // Common interfaces are stripped from each module's own INTERFACE_LIST so each
                // appears once in the shared list instead of in every module.
                XElement moduleInterfaceList = moduleElement.Element("INTERFACE_LIST");
                if (moduleInterfaceList != null)
                {
                    List<XElement> commonInterfaces = new List<XElement>();
                    foreach (XElement interfaceElement in moduleInterfaceList.Elements())
                    {
                        // Interface elements without an I_id attribute always stay in the module.
                        if (interfaceElement.Attribute("I_id") != null)
                        {
                            string strParamId = interfaceElement.Attribute("I_id").Value;
                            uint paramId = ConverterUtils.ConvertIDStrToUInt32(strParamId);
                            if (commonParams.ContainsKey(paramId))
                            {
                                commonInterfaces.Add(interfaceElement);
                            }
                        }
                    }

                    // Matches are collected first and removed afterward, because removing elements
                    // while enumerating Elements() would disturb the iteration.
                    foreach (XElement commonInterface in commonInterfaces)
                    {
                        commonInterface.Remove();
                    }
                }
                blockListElement.Add(moduleElement);
            }

            // The finished LINQ tree is loaded into xmlDoc through a reader, replacing whatever
            // xmlDoc held, so its first child is the BLOCK_LIST element.
            xmlDoc.Load(blockListElement.CreateReader());
            blockListNode = xmlDoc.FirstChild;

            XmlDocument paramDoc = new XmlDocument();
            foreach (IParamDefinition paramDefinition in commonParams.Values)
            {
                // The cast requires every common parameter to be a DSPParamDefinition; any other
                // implementation throws InvalidCastException here.
                DSPParamDefinition dspParamDefinition = (DSPParamDefinition)paramDefinition;
                XElement paramElement = null;
                dspParamDefinition.GenerateXml(out paramElement);
                // paramDoc is reloaded for each parameter, replacing the previous one, and its
                // root is deep-copied into xmlDoc so it can join interfaceListNode.
                paramDoc.Load(paramElement.CreateReader());
                interfaceListNode.AppendChild(xmlDoc.ImportNode(paramDoc.FirstChild, true));
            }
            return QSM_RESULT.SUCCESS;
        }

        internal QSM_RESULT GetWHSCommonInterfacesDefinitions(out Dictionary<uint, IParamDefinition> commonParams)
        {
            // An ID is common when every module defining it has a definition comparing SAME to the
            // first one kept, so an ID used by a single module also counts. Example: modules A and
            // B carry P identically, so P stays; module C carries P differently, so P is removed
            // and recorded in differingParamIds, and a module D with P identical to A's cannot
            // bring it back. _WHSModuleIdToModuleDefMap must be non-null.
            commonParams = new Dictionary<uint, IParamDefinition>();
            List<uint> differingParamIds = new List<uint>();

            foreach (IModuleDefinition moduleDefinition in _WHSModuleIdToModuleDefMap.Values)
            {
                foreach (IParamDefinition paramDefinition in moduleDefinition.ParamDefinitions)
                {
                    if (commonParams.ContainsKey(paramDefinition.ParamId))
                    {
                        IParamDefinition existingDefinition = commonParams[paramDefinition.ParamId];
                        DIFF_CODE diffCode = paramDefinition.CompareTo(existingDefinition);
                        // The comparison is against the first definition kept for the ID, not
                        // against every earlier one.
                        if (diffCode != DIFF_CODE.SAME)
                        {
                            commonParams.Remove(paramDefinition.ParamId);
                            differingParamIds.Add(paramDefinition.ParamId);
                        }
                    }
                    else if (!differingParamIds.Contains(paramDefinition.ParamId))
                    {
                        commonParams.Add(paramDefinition.ParamId, paramDefinition);
                    }
                }
            }
            return QSM_RESULT.SUCCESS;
        }

        internal QSM_RESULT GetWHSModuleDefinition(uint moduleId, bool shouldClone, out IModuleDefinition moduleDefinition)
        {
            // Same contract as GetWDSPModuleDefinition on the WHS map: the shared instance or a
            // clone on success, null and ERROR_DATA_NOT_FOUND when the ID is absent.
            if (_WHSModuleIdToModuleDefMap.ContainsKey(moduleId))
            {
                IModuleDefinition whsModuleDefinition = _WHSModuleIdToModuleDefMap[moduleId];
                if (shouldClone)
                {
                    moduleDefinition = whsModuleDefinition.Clone();
                }
                else
                {
                    moduleDefinition = whsModuleDefinition;
                }
                return QSM_RESULT.SUCCESS;
            }
            else
            {
                moduleDefinition = null;
                return QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }
        }

        internal QSM_RESULT GetWHSModuleName(uint moduleId, out string moduleName)
        {
            if (_WHSModuleIdToModuleDefMap.ContainsKey(moduleId))
            {
                IModuleDefinition whsModuleDefinition = _WHSModuleIdToModuleDefMap[moduleId];
                moduleName = whsModuleDefinition.ModuleDisplayName;
                return QSM_RESULT.SUCCESS;
            }
            else
            {
                // Falls back to the eight-digit hex form of the ID, as GetWDSPModuleName does,
                // while returning ERROR_DATA_NOT_FOUND.
                moduleName = "0x" + moduleId.ToString("X8");
                return QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }
        }

        internal QSM_RESULT GetAllWHSModuleDefinitions(out IList<IModuleDefinition> moduleDefinitionsList)
        {
            // Distinguishes a map that was never created, reported as null with
            // ERROR_DATA_NOT_FOUND, from an empty map, which gives an empty list with SUCCESS; the
            // list holds the stored instances, not copies.
            if (_WHSModuleIdToModuleDefMap != null)
            {
                moduleDefinitionsList = new List<IModuleDefinition>();
                foreach (var item in _WHSModuleIdToModuleDefMap.Keys)
                {
                    moduleDefinitionsList.Add(_WHSModuleIdToModuleDefMap[item]);
                }
                return QSM_RESULT.SUCCESS;
            }
            else
            {
                moduleDefinitionsList = null;
                return QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }
        }

        internal QSM_RESULT UpdateWHSModuleDefinition(ACTION_TYPE actionType, IModuleDefinition moduleDefinition)
        {
            // Mirrors UpdatedWDSPModuleDefinition on the WHS maps: DELETE removes only the module,
            // ADD keeps known parameter definitions and UPDATE replaces them. Both WHS maps must
            // already exist, which ImportWHSBlockDefinitions ensures once called with a non-null
            // block list.
            if (actionType == ACTION_TYPE.DELETE)
            {
                _WHSModuleIdToModuleDefMap.Remove(moduleDefinition.ModuleId);
            }
            else if (actionType == ACTION_TYPE.ADD || actionType == ACTION_TYPE.UPDATE)
            {
                if (_WHSModuleIdToModuleDefMap.ContainsKey(moduleDefinition.ModuleId))
                {
                    _WHSModuleIdToModuleDefMap.Remove(moduleDefinition.ModuleId);
                }
                _WHSModuleIdToModuleDefMap.Add(moduleDefinition.ModuleId, moduleDefinition);

                foreach (var param in moduleDefinition.ParamDefinitions)
                {
                    if (!_WHSInterfaceDefinitions.ContainsKey(param.ParamId))
                    {
                        _WHSInterfaceDefinitions.Add(param.ParamId, param);
                    }
                    else if (actionType == ACTION_TYPE.UPDATE)
                    {
                        _WHSInterfaceDefinitions[param.ParamId] = param;
                    }
                }
            }
            return QSM_RESULT.SUCCESS;
        }

        #endregion

        #region WHS Specific Code

        #region WHS Block Definition class
        private partial class AlgorithmBlockDefinition
        {
            public string strName;
            public uint ID;
            public DIRECTION direction;
            public bool isPOPP;
            public bool isVolumeModule;
            public bool isInUse;
            public uint version;
            public bool isOpenDSPModule;
            public bool isHidden;
            /// <summary>
            /// Holds the raw XML of the block node; CreateInstance fills it, and
            /// UpdateModuleXmlDefinition and UpdateBlockXMLDefinition replace it.
            /// </summary>
            private string m_blockXmlDefinition;
            private List<uint> m_pidList;

            private ModulePinInfoDef m_pinInfoDef;
            /// <summary>
            /// Set only from a dataView_ID attribute; otherwise it stays 0.
            /// </summary>
            private uint dataViewID;
            private ushort metadata;
            private uint pid_fwk;
            public uint DataViewID
            {
                get { return dataViewID; }
            }
            public string BlockXmlDefinition
            {
                get { return m_blockXmlDefinition; }
            }

            public ushort Metadata
            {
                get
                {
                    return metadata;
                }
                set
                {
                    metadata = value;
                }
            }

            public uint Pid_fwk
            {
                get
                {
                    return pid_fwk;
                }
                set
                {
                    pid_fwk = value;
                }
            }

            public List<uint> PidList
            {
                get { return m_pidList; }
            }

            public ModulePinInfoDef PinInfoDef
            {
                get { return m_pinInfoDef; }
            }

            /// <summary>
            /// The constructor is private, so instances come only from CreateInstance, and these
            /// defaults remain for any attribute the node lacks.
            /// </summary>
            private AlgorithmBlockDefinition()
            {
                // Test value
                strName = "Unknown_Block";
                ID = 0xDEADFACE;
                version = 0;
                direction = DIRECTION.UNKNOWN;
                isPOPP = false;
                isVolumeModule = false;
                isInUse = true;
                isOpenDSPModule = false;
                isHidden = false;
                m_blockXmlDefinition = String.Empty;
                dataViewID = 0;
                pid_fwk = 0;
                metadata = 0;
            }

            public static AlgorithmBlockDefinition CreateInstance(PluginManager.PluginManager pluginManager, XmlNode BlockDefinitionNode)
            {
                AlgorithmBlockDefinition instance = new AlgorithmBlockDefinition();

                // The node's XML is stored before any parsing; only nodes named Block or MODULE
                // have their attributes read, and any other name returns an instance with defaults
                // and that XML.
                instance.m_blockXmlDefinition = BlockDefinitionNode.OuterXml;

                #region Parsing Block node attributes
                if (BlockDefinitionNode != null)
                {
                    if (BlockDefinitionNode.Name == "Block" || BlockDefinitionNode.Name == "MODULE")
                    {
                        // The ID attribute must be present, since its Value is read directly; the
                        // ID field itself is assigned when the loop reaches that attribute.
                        string strID = BlockDefinitionNode.Attributes["ID"].Value;
                        ConverterUtils.ConvertIDStrToUInt32(strID);



                        // Attributes are handled in document order, so the name and ID in the log
                        // message for an unrecognised attribute are those parsed so far, or the
                        // defaults if name or ID come later.
                        foreach (XmlAttribute attribute in BlockDefinitionNode.Attributes)
                        {

                            if (attribute.Name == "name")
                            {
                                instance.strName = attribute.Value;
                                continue;
                            }

                            if (attribute.Name == "version")
                            {
                                instance.version = ConverterUtils.ConvertIDStrToUInt32(attribute.Value);
                                continue;
                            }

                            if (attribute.Name == "ID")
                            {
                                instance.ID = ConverterUtils.ConvertIDStrToUInt32(attribute.Value);
                                continue;
                            }

                            if (attribute.Name == "isPOPP")
                            {
                                // bool.Parse accepts only "true" or "false", ignoring case; any
                                // other text throws FormatException and aborts CreateInstance, and
                                // the same holds for inUse, volumeModule and hide.
                                instance.isPOPP = bool.Parse(attribute.Value);
                                continue;
                            }

                            if (attribute.Name == "inUse")
                            {
                                instance.isInUse = bool.Parse(attribute.Value);
                                continue;
                            }

                            if (attribute.Name == "volumeModule")
                            {
                                instance.isVolumeModule = bool.Parse(attribute.Value);
                                continue;
                            }

                            if (attribute.Name == "type")
                            {
                                // Type values are matched case-insensitively; a value other than
                                // RX, TX or BOTH is neither logged nor applied, leaving the
                                // direction as it was.
                                if (attribute.Value.Equals("RX", StringComparison.OrdinalIgnoreCase))
                                {
                                    instance.direction = DIRECTION.RX;
                                    continue;
                                }

                                if (attribute.Value.Equals("TX", StringComparison.OrdinalIgnoreCase))
                                {
                                    instance.direction = DIRECTION.TX;
                                    continue;
                                }

                                if (attribute.Value.Equals("BOTH", StringComparison.OrdinalIgnoreCase))
                                {
                                    instance.direction = DIRECTION.BOTH;
                                    continue;
                                }
                                continue;
                            }

                            if (attribute.Name == "NewAdded")
                            {
                                // Only the presence of NewAdded matters; its value is not read.
                                instance.isOpenDSPModule = true;
                                continue;
                            }

                            if (attribute.Name == "hide")
                            {
                                instance.isHidden = bool.Parse(attribute.Value);
                                continue;
                            }

                            if (attribute.Name == "dataView_ID")
                            {
                                instance.dataViewID = ConverterUtils.ConvertIDStrToUInt32(attribute.Value);
                                continue; // No need to parse further
                            }

                            string dbgMsg = string.Format("Unhandled BlockDefinition attribute in Block :{0} [0x{1:X8}]. Attribute Name: {2} , Value: {3}", instance.strName, instance.ID, attribute.Name, attribute.Value);
                            QSMResult.LogInfo(dbgMsg);
                        }


                        // When no type attribute set a direction, the plugin manager is asked for
                        // one by ID and version; if that fails the direction stays UNKNOWN.
                        if (instance.direction == DIRECTION.UNKNOWN)
                        {
                            DIRECTION temp = DIRECTION.BOTH;
                            QSMResult result = pluginManager.GetModuleDirection(instance.ID, instance.version, out temp);
                            if (result.Code == QSM_RESULT.SUCCESS)
                            {
                                instance.direction = temp;
                            }
                        }
                    }

                }

                #endregion

                return instance;
            }

            public void UpdateModuleXmlDefinition(XmlNode dataViewNode)
            {
                #region UpdateModuleXmlDefinition

                // Rewrites the stored block XML: dataView_ID is dropped and the block's first
                // child is replaced by a deep copy of dataViewNode, or the copy is just appended
                // when the block has no children. The dataViewID field keeps its old value.
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(m_blockXmlDefinition);
                // The stored string is a single element's OuterXml, so the document's first child
                // is that element.
                XmlElement module = (XmlElement)doc.FirstChild;
                if (module.Attributes["dataView_ID"] != null)
                    module.RemoveAttribute("dataView_ID");

                if (module.HasChildNodes)
                    module.RemoveChild(module.FirstChild);

                // ImportNode is needed because dataViewNode belongs to another document and cannot
                // be appended directly.
                module.AppendChild(doc.ImportNode(dataViewNode, true));

                m_blockXmlDefinition = module.OuterXml;
                #endregion
            }

            public void UpdateBlockXMLDefinition(string blockXMLDef)
            {
                // Replaces the stored XML wholesale without parsing it, so fields such as ID and
                // strName are not updated to match.
                m_blockXmlDefinition = blockXMLDef;
            }
        }
        #endregion
        #endregion
    }
}
