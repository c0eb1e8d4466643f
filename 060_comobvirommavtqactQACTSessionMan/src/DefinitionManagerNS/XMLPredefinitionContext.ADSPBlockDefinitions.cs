/*
 * Builds and maintains in-memory maps of algorithm block definitions, custom parameter views,
 * parameter objects and per-PID versions from device-designer and predefinition XML, and exposes
 * selected XML sections to callers. Every XML lookup tries m_DefinitionsNode first and then
 * m_xmlPredefVersionsInfo, where a section is resolved by loading a resource template by name and
 * version through XmlResourcesUtility. InitializeBlockDefinitions fills m_ADSPMIDBlockDefMap from
 * BLOCK_LIST, and InitializePIDVersionMap and the direction getters read that map afterwards.
 * GetADSPBlockInfo serves m_ADSPMIDBlockObjectMap, filled by ImportADSPBlockDefinitionsToObjects,
 * and otherwise builds module objects from the block definitions. The two Update methods drop
 * user-added entries and re-import nodes from a supplied list.
 */
using System;
using System.Diagnostics;
using System.Xml;
using System.Collections.Generic;

using System.Linq;
using System.Collections;
using System.Xml.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.FeaturePluginHost;
using SystemDefaultDataUtilityInterOp;
using DIRECTION = ResourcesLibrary.DIRECTION;
using XmlResourcesUtility = ResourcesLibrary.XmlResourcesUtility;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS
{
    internal partial class XMLPredefinitionContext : IDisposable
    {
        /// <summary>
        /// Replaces all five maps with new empty dictionaries, so anything stored earlier,
        /// including blocks merged by ImportADSPBlockDefinitions or objects from
        /// ImportADSPBlockDefinitionsToObjects, is discarded. When BLOCK_LIST cannot be found,
        /// every map stays empty.
        /// </summary>
        private void InitializeBlockDefinitions()
        {
            this.m_ADSPMIDBlockDefMap = new Dictionary<uint, AlgorithmBlockDefinition>();
            this.m_ADSPMIDBlockObjectMap = new Dictionary<uint, IModuleDefinition>();
            this.m_WDSPMIDBlockDefMap = new Dictionary<uint, IModuleDefinition>();
            _WHSModuleIdToModuleDefMap = new Dictionary<uint, IModuleDefinition>();
            this.m_ABViewIDDefinitionMap = new Dictionary<uint, string>();

            // GetAnyXMLDefinition searches m_DefinitionsNode first and the predefinition info
            // second, so these nodes may come from either source. AB_VIEW_LIST may be null; views
            // are then skipped but blocks are still imported.
            XmlNode BlockListNode = GetAnyXMLDefinition("BLOCK_LIST");
            XmlNode ABViewListNode = GetAnyXMLDefinition("AB_VIEW_LIST");

            if (BlockListNode == null)
            {
                return;
            }
            foreach (XmlNode moduleNode in BlockListNode)
            {

                // Enumerating an XmlNode yields all of its child nodes, so each child of
                // BLOCK_LIST is handed to CreateInstance in document order.
                AlgorithmBlockDefinition newModuleDef = AlgorithmBlockDefinition.CreateInstance(m_pluginManager, moduleNode);
                // Custom views are recorded only for blocks where IsTalvavanID is false or the
                // block is marked as an OpenDSP module. Every block still goes into the definition
                // map below.
                if (!Utilities.IsTalvavanID(newModuleDef.ID) || newModuleDef.isOpenDSPModule)
                {
                    // The first view recorded for a block ID is kept; later blocks with the same
                    // ID do not replace it.
                    if (!m_ABViewIDDefinitionMap.ContainsKey(newModuleDef.ID) && null != ABViewListNode)
                    {
                        // check if custom param view is defined for this block, if so import it
                        string dataViewHex = null;
                        // When the block has no dataView_ID attribute, dataViewHex stays null and
                        // is passed to GetXmlPath unchanged.
                        if (null != moduleNode.Attributes["dataView_ID"])
                        {
                            dataViewHex = moduleNode.Attributes["dataView_ID"].Value;
                        }
                        // The whole AB_VIEW element is stored as its OuterXml string, keyed by the
                        // block ID rather than by the view ID.
                        XmlNode dataViewNode = ABViewListNode.SelectSingleNode(ConverterUtils.GetXmlPath("AB_VIEW", "dataView_ID", dataViewHex));
                        if (null != dataViewNode)
                        {
                            // custom view found, import the view
                            m_ABViewIDDefinitionMap.Add(newModuleDef.ID, dataViewNode.OuterXml);
                        }
                    }
                }

                // import the block definition to the block map
                if (!m_ADSPMIDBlockDefMap.ContainsKey(newModuleDef.ID))
                {

                    m_ADSPMIDBlockDefMap.Add(newModuleDef.ID, newModuleDef);
                }
                else
                {
                    // Only the first BLOCK_LIST entry for an ID is stored; each later duplicate is
                    // logged with its ID formatted by ConvertIDUInt32ToStr and then dropped.
                    QSMResult.LogInfo("Duplicate block definition found for BlockID:" + ConverterUtils.ConvertIDUInt32ToStr(newModuleDef.ID));
                }

            }
        }


        /// <summary>
        /// Asks the plugin manager for the offline PID versions of each block, using the block's ID
        /// and version, and merges them into one PID-to-version map. The block enumerated first
        /// decides a PID's version; later blocks cannot override it. Example: block A reports {P1:
        /// 2} and block B reports {P1: 3, P2: null}; the map ends as {P1: 2}, because P2 has no
        /// value. m_ADSPPidObjectMap is only created when null, so its existing entries are kept.
        /// If the block map is null, the version map is left empty.
        /// </summary>
        internal void InitializePIDVersionMap()
        {
            this.m_PIDVersionMap_ADSP = new Dictionary<uint, uint>();
            if (this.m_ADSPPidObjectMap == null)
            {
                this.m_ADSPPidObjectMap = new Dictionary<uint, IParamDefinition>();
            }
            if (null == this.m_ADSPMIDBlockDefMap) return;
            foreach (AlgorithmBlockDefinition ADSPDevDesIIDXML1 in this.m_ADSPMIDBlockDefMap.Values)
            {
                uint mid = ADSPDevDesIIDXML1.ID;
                uint version = ADSPDevDesIIDXML1.version;
                IDictionary<uint, uint?> pidVersionMap = null;
                // A failed query or a null result skips that block without logging.
                QSMResult qsmResult = m_pluginManager.GetPIDVersionsForAModule(CALIBRATION_MODE.CM_OFFLINE, mid, version, out pidVersionMap);
                if (QSM_RESULT.SUCCESS == qsmResult.Code && null != pidVersionMap)
                {
                    foreach (uint PID in pidVersionMap.Keys)
                    {
                        // This starting value is always overwritten by TryGetValue on the next
                        // line.
                        uint? PIDVersion = new uint?(0);
                        if (pidVersionMap.TryGetValue(PID, out PIDVersion))
                        {
                            if (PIDVersion != null && PIDVersion.HasValue && !this.m_PIDVersionMap_ADSP.ContainsKey(PID))
                            {
                                this.m_PIDVersionMap_ADSP.Add(PID, (uint)PIDVersion);
                            }
                        }
                    }
                }
            }

        }

        #region
        /// <summary>
        /// Returns m_DefinitionsNode whenever it is set, so callers get the device-designer
        /// definitions under this name and the predefinition info only as a fallback.
        /// </summary>
        public System.Xml.XmlNode XmlPredefVersionsInfo
        {
            get
            {
                if (null != m_DefinitionsNode)
                {
                    return m_DefinitionsNode;
                }
                return m_xmlPredefVersionsInfo;
            }
        }

        /// <summary>
        /// A DEVICE_PROPERTIES child directly under m_DefinitionsNode is returned live. Otherwise
        /// the node is built once and cached in m_xmlDevicePropertiesNode. That build loads the
        /// template for the version named on the predefinition DEVICE_PROPERTIES node and appends
        /// that node's children to it. m_xmlPredefVersionsInfo must be non-null on this path. When
        /// the version attribute is missing, the cache stays null and the lookup is repeated on
        /// every call.
        /// </summary>
        public System.Xml.XmlNode XmlDevicePropertiesNode
        {
            get
            {
                if (null != m_DefinitionsNode)
                {
                    XmlNode DevicePropertiesNode = m_DefinitionsNode.SelectSingleNode("DEVICE_PROPERTIES");
                    if (null != DevicePropertiesNode)
                    {
                        return DevicePropertiesNode;
                    }
                }

                if (null == m_xmlDevicePropertiesNode)
                {
                    XmlNode devicePropertiesNodeRef = m_xmlPredefVersionsInfo.SelectSingleNode("//DEVICE_PROPERTIES");

                    if (null != devicePropertiesNodeRef && null != devicePropertiesNodeRef.Attributes["version"])
                    {
                        String version = devicePropertiesNodeRef.Attributes["version"].Value;
                        m_xmlDevicePropertiesNode = XmlResourcesUtility.GetDefinitionInfo("DEVICE_PROPERTIES", version);

                        // Apply the device codec properties to the Device_Codec_Properties Node.
                        foreach (XmlNode childNode in devicePropertiesNodeRef)
                        {
                            // AppendChild rejects a node that belongs to another document, so each
                            // child is cloned and deep-imported into the template's owner document
                            // first. Because the result is cached, the children are appended only
                            // once.
                            m_xmlDevicePropertiesNode.AppendChild(m_xmlDevicePropertiesNode.OwnerDocument.ImportNode(childNode.Clone(), true));
                        }
                    }
                }

                return m_xmlDevicePropertiesNode;
            }
        }

        public System.Xml.XmlNode XmlWDSPDevicePropertiesNode
        {
            get
            {
                return m_xmlWDSPDevicePropertiesNode;
            }
        }

        /// <summary>
        /// Same lookup and caching pattern as XmlDevicePropertiesNode. Here the versioned
        /// INDEX_LIST template is returned as loaded, without merging the reference node's
        /// children.
        /// </summary>
        public System.Xml.XmlNode XmlIndicesListNode
        {
            get
            {
                if (null != m_DefinitionsNode)
                {
                    XmlNode indicesListNode = m_DefinitionsNode.SelectSingleNode("INDEX_LIST");
                    if (null != indicesListNode)
                    {
                        return indicesListNode;
                    }
                }

                if (null == m_xmlIndicesListNode)
                {
                    XmlNode indicesListNodeRef = m_xmlPredefVersionsInfo.SelectSingleNode("//INDEX_LIST");

                    if (null != indicesListNodeRef && null != indicesListNodeRef.Attributes["version"])
                    {
                        String version = indicesListNodeRef.Attributes["version"].Value;
                        m_xmlIndicesListNode = XmlResourcesUtility.GetDefinitionInfo("INDEX_LIST", version);
                    }
                }

                return m_xmlIndicesListNode;
            }
        }

        /// <summary>
        /// Serves the Clone() of each object in m_ADSPMIDBlockObjectMap when that map has entries,
        /// and otherwise builds the list from the block definition XML. On an exception the result
        /// stays ERROR_UNKNOWN and the list keeps whatever was added before the failure.
        /// </summary>
        public QSM_RESULT GetADSPBlockInfo(out IList<IModuleDefinition> blockInfoList)
        {
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;
            blockInfoList = new List<IModuleDefinition>();
            try
            {
                if (null != m_ADSPMIDBlockObjectMap && m_ADSPMIDBlockObjectMap.Count > 0)
                {
                    foreach (uint moduleId in m_ADSPMIDBlockObjectMap.Keys)
                    {
                        blockInfoList.Add(m_ADSPMIDBlockObjectMap[moduleId].Clone());
                    }
                    result = QSM_RESULT.SUCCESS;
                }
                else
                {
                    // This path is taken when the object map is null or empty, for example before
                    // ImportADSPBlockDefinitionsToObjects has run.
                    result = GetADSPBlockInfoFromXml(out blockInfoList);
                }
            }
            catch (Exception ex)
            {
                QSMResult.LogError("Unkown error for GetADSPBlockInfo :\r\n" + ex.Message + "\r\n" + ex.StackTrace, QSM_RESULT.ERROR_UNKNOWN);
            }
            return result;
        }

        /// <summary>
        /// Builds one DSPModuleDefinition per block from its XML, adding DATA_VIEW and RT_VIEW
        /// children from the offline and real-time PID lists the plugin manager reports. Each PID's
        /// interface definition is filled with default payload data where needed. paramDefinitions
        /// is created once, before the block loop, so entries added for earlier blocks are still in
        /// it when later blocks' module definitions are built.
        /// </summary>
        private QSM_RESULT GetADSPBlockInfoFromXml(out IList<IModuleDefinition> blockInfoList)
        {
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;
            blockInfoList = new List<IModuleDefinition>();
            try
            {
                Dictionary<uint, IParamDefinition> paramDefinitions = new Dictionary<uint, IParamDefinition>();
                foreach (uint moduleId in m_ADSPMIDBlockDefMap.Keys)
                {
                    AlgorithmBlockDefinition blockDef = m_ADSPMIDBlockDefMap[moduleId];
                    XElement blockElement = XElement.Parse(blockDef.BlockXmlDefinition);
                    IList<uint> pidList = null;
                    // The stored PidList is used directly only when it is non-null and empty. A
                    // null or non-empty PidList leads to querying the plugin manager. For example,
                    // a PidList of three PIDs still triggers both queries. An empty list then adds
                    // no parameters but still yields a module definition.
                    if (null != blockDef.PidList && blockDef.PidList.Count == 0)
                    {
                        pidList = blockDef.PidList;
                    }
                    else
                    {
                        IList<uint> calPidList = null;
                        // The returned result code is not checked; only a null list decides
                        // whether a DATA_VIEW is added. Each PID becomes an INTERFACE element
                        // whose I_id is the PID formatted by ConvertIDUInt32ToStr.
                        m_pluginManager.GetModuleDefinition(CALIBRATION_MODE.CM_OFFLINE, blockDef.ID, blockDef.version, out calPidList);
                        if (null != calPidList)
                        {
                            XElement dataViewElement = new XElement("DATA_VIEW");
                            foreach (uint pid in calPidList)
                            {
                                XElement interfaceElement = new XElement("INTERFACE");
                                interfaceElement.SetAttributeValue("I_id", ConverterUtils.ConvertIDUInt32ToStr(pid));
                                dataViewElement.Add(interfaceElement);
                            }
                            blockElement.Add(dataViewElement);
                            pidList = calPidList;
                        }

                        IList<uint> rtPidList = null;
                        // Real-time PIDs go into RT_VIEW and are merged into pidList without
                        // duplicates. Example: offline {A, B} and real-time {B, C} give DATA_VIEW
                        // A, B, RT_VIEW B, C and pidList A, B, C. When offline PIDs were found,
                        // pidList is the very list object returned by the offline query, so the
                        // added PIDs go into that list.
                        m_pluginManager.GetModuleDefinition(CALIBRATION_MODE.CM_RTCRTM, blockDef.ID, blockDef.version, out rtPidList);
                        if (null != rtPidList)
                        {
                            XElement rtViewElement = new XElement("RT_VIEW");
                            if (null == pidList)
                            {
                                pidList = new List<uint>();
                            }
                            foreach (uint pid in rtPidList)
                            {
                                if (!pidList.Contains(pid))
                                {
                                    pidList.Add(pid);
                                }
                                XElement interfaceElement = new XElement("INTERFACE");
                                interfaceElement.SetAttributeValue("I_id", ConverterUtils.ConvertIDUInt32ToStr(pid));
                                rtViewElement.Add(interfaceElement);
                            }
                            blockElement.Add(rtViewElement);
                        }
                    }

                    // If both queries returned null, pidList stays null and the block contributes
                    // no module to the result.
                    if (null != pidList)
                    {
                        ISystemDefaultDataRepository defaultDataRepository = new SystemDefaultDataRepositoryClass();
                        foreach (uint pid in pidList)
                        {
                            string interfaceXml = "";
                            // A PID with no interface definition throws. The catch below then ends
                            // the whole method with ERROR_UNKNOWN, and blockInfoList keeps only
                            // the modules built for earlier blocks.
                            QSM_RESULT interfaceResult = GetInterfaceDefinition(pid, out interfaceXml);
                            if (QSM_RESULT.SUCCESS == interfaceResult)
                            {
                                IParamDefinition paramDefinition = null;
                                XElement interfaceElement = XElement.Parse(interfaceXml);
                                // Default payload is fetched only when the interface XML has no
                                // hexStr yet. A missing version attribute means version 0, and a
                                // non-numeric version makes uint.Parse throw, which ends the
                                // method like a missing definition.
                                if (null == interfaceElement.Attribute("hexStr"))
                                {
                                    uint paramVersion = 0;
                                    if (null != interfaceElement.Attribute("version"))
                                    {
                                        string versionStr = interfaceElement.Attribute("version").Value;
                                        paramVersion = uint.Parse(versionStr);
                                    }
                                    uint payloadSize = 0;
                                    object payload = defaultDataRepository.get_legacy_system_default_data_payload(out payloadSize, pid, paramVersion);
                                    if (null != payload && payloadSize > 0)
                                    {
                                        // The payload must be a byte array for this cast. An empty
                                        // or null payload leaves the interface without hexStr.
                                        string hexStr = ConverterUtils.ConvertBytesToHexString((byte[])payload);
                                        interfaceElement.SetAttributeValue("hexStr", hexStr);
                                    }
                                }
                                DSPParamDefinition.GetInterfaceObject(interfaceElement, out paramDefinition);
                                // The first definition stored for a PID is kept, including one
                                // added while processing an earlier block.
                                if (null != paramDefinition && !paramDefinitions.ContainsKey(pid))
                                {
                                    paramDefinitions.Add(pid, paramDefinition);
                                }
                            }
                            else
                            {
                                throw new Exception("Cannot get definition for PID: 0x" + pid.ToString("X8"));
                            }
                        }
                        DSPModuleDefinition moduleDefinition = new DSPModuleDefinition(blockElement, paramDefinitions, false);
                        blockInfoList.Add(moduleDefinition);
                    }
                }
                result = QSM_RESULT.SUCCESS;
            }
            catch (Exception ex)
            {
                QSMResult.LogError("Unkown error for GetADSPBlockInfo :\r\n" + ex.Message + "\r\n" + ex.StackTrace, QSM_RESULT.ERROR_UNKNOWN);
            }
            return result;
        }


        /// <summary>
        /// Gets the supported codec features node
        /// </summary>
        public System.Xml.XmlNode GetSupportedCodecFeatures()
        {
            // With m_DefinitionsNode set, only a direct child is looked at, and it is returned
            // live, so changes to it alter the definitions. The predefinition fallback searches
            // the whole document and returns a deep clone. That fallback needs
            // m_xmlPredefVersionsInfo to be non-null.
            String strCodecFeaturesNode = "SUPPORTED_CODEC_FEATURES";
            XmlNode codecDevicePropertiesNodeRef = null;

            if (null != m_DefinitionsNode)
            {
                codecDevicePropertiesNodeRef = m_DefinitionsNode.SelectSingleNode(strCodecFeaturesNode);
            }
            else
            {
                XmlNode codecFeaturesNodeRef = m_xmlPredefVersionsInfo.SelectSingleNode("//" + strCodecFeaturesNode);
                if (null != codecFeaturesNodeRef)
                {
                    codecDevicePropertiesNodeRef = codecFeaturesNodeRef.Clone();
                }
            }
            return codecDevicePropertiesNodeRef;
        }

        /// <summary>
        /// Replaces the direct SUPPORTED_CODEC_FEATURES child of m_DefinitionsNode with a deep
        /// import of codecXmlNode. A null codecXmlNode leaves the existing node untouched but still
        /// reports success. Without a definitions node, nothing changes and ERROR_DATA_NOT_FOUND is
        /// logged.
        /// </summary>
        public QSMResult ReplaceCodecSupportedFeatures(XmlNode codecXmlNode)
        {
            QSMResult result = new QSMResult();

            String strCodecFeaturesNode = "SUPPORTED_CODEC_FEATURES";
            XmlNode codecDevicePropertiesNodeRef = null;

            if (null != m_DefinitionsNode)
            {
                // remove any existing Codec_Supported_Features_List
                codecDevicePropertiesNodeRef = m_DefinitionsNode.SelectSingleNode(strCodecFeaturesNode);
                if (null != codecXmlNode)
                {
                    if (null != codecDevicePropertiesNodeRef)
                    {
                        m_DefinitionsNode.RemoveChild(codecDevicePropertiesNodeRef);
                    }

                    // replace the clean new codecXmlNode
                    m_DefinitionsNode.AppendChild(m_DefinitionsNode.OwnerDocument.ImportNode(codecXmlNode, true));
                }
                result.LogSuccess();
            }
            else
            {
                result.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "Definitions node is null");
            }
            return result;
        }

        /// <summary>
        /// With a definitions node, the leading // makes the search cover its whole owner document.
        /// A match is returned as a clone, and no match returns null without trying the
        /// predefinition info. Otherwise the children of the predefinition DEVICE_PROPERTIES are
        /// copied into a new DEVICE_CODEC_PROPERTIES_LIST element. That element is owned by a fresh
        /// document but not attached to it.
        /// </summary>
        public System.Xml.XmlNode GetDeviceCodecPropertiesList()
        {
            XmlNode deviceCodecPropertiesNodeRef = null;
            if (null != m_DefinitionsNode)
            {
                deviceCodecPropertiesNodeRef = m_DefinitionsNode.SelectSingleNode("//DEVICE_DESIGNER_DEFINITION_LIST/DEVICE_CODEC_PROPERTIES_LIST");
                if (null != deviceCodecPropertiesNodeRef)
                {
                    return deviceCodecPropertiesNodeRef.Clone();
                }
            }
            else
            {
                XmlNode codecPropertiesListNodeRef = m_xmlPredefVersionsInfo.SelectSingleNode("//DEVICE_PROPERTIES");
                if (null != codecPropertiesListNodeRef)
                {
                    XmlDocument tempXmlDocument = new XmlDocument();
                    deviceCodecPropertiesNodeRef = tempXmlDocument.CreateElement("DEVICE_CODEC_PROPERTIES_LIST");

                    // InnerXml carries only the children, so attributes of DEVICE_PROPERTIES
                    // itself, such as its version, are not copied onto the new element.
                    deviceCodecPropertiesNodeRef.InnerXml = codecPropertiesListNodeRef.InnerXml;
                }
            }
            return deviceCodecPropertiesNodeRef;
        }



        /// <summary>
        /// Method to get any definition form the device designer
        /// </summary>
        public System.Xml.XmlNode GetAnyXMLDefinition(string strDefinitionName)
        {
            // Lookup order: a direct child of m_DefinitionsNode, then the name under
            // DEVICE_DESIGNER_DEFINITION_LIST anywhere in that document, then the predefinition
            // info. Nodes found in the definitions are returned live. A predefinition node is used
            // only if it has a version attribute, and null is returned otherwise. VOCODER_LIST
            // returns a clone of the predefinition node itself. Every other name loads the
            // resource template for that name and version.
            XmlNode deviceDesignerDefNodeRef = null;

            if (null != m_DefinitionsNode)
            {
                deviceDesignerDefNodeRef = m_DefinitionsNode.SelectSingleNode(strDefinitionName);
                if (null == deviceDesignerDefNodeRef)
                {
                    deviceDesignerDefNodeRef = m_DefinitionsNode.SelectSingleNode("//DEVICE_DESIGNER_DEFINITION_LIST/" + strDefinitionName);
                }
                if (null != deviceDesignerDefNodeRef)
                {
                    return deviceDesignerDefNodeRef;
                }
            }

            if (null != m_xmlPredefVersionsInfo)
            {
                XmlNode predefInfoNodeRef = m_xmlPredefVersionsInfo.SelectSingleNode("//" + strDefinitionName);

                // If query == TABLE_LIST, filter the tables based on the configured codec name
                if (strDefinitionName.Equals("TABLE_LIST") && null != predefInfoNodeRef && predefInfoNodeRef.HasChildNodes)
                {
                    // TABLE_LIST is narrowed to the CODEC entry GetXmlPath selects for the
                    // configured codec name, and the version is then read from that entry. For
                    // example, a selected CODEC carrying version="2" leads to
                    // GetDefinitionInfo("TABLE_LIST", "2"). No matching entry gives null.
                    string strCodecXPath = ConverterUtils.GetXmlPath("CODEC", "name", m_ACDBVerInfo.CodecName);
                    predefInfoNodeRef = predefInfoNodeRef.SelectSingleNode(strCodecXPath);
                }
                if (null != predefInfoNodeRef && predefInfoNodeRef.Attributes["version"] != null)
                {
                    // if query == VOCODER_LIST, just return the VOCODER_LIST from the active codec definition
                    if (strDefinitionName == "VOCODER_LIST")
                    {
                        deviceDesignerDefNodeRef = predefInfoNodeRef.Clone();
                    }
                    else
                    {
                        // Find the dependent element
                        String version = predefInfoNodeRef.Attributes["version"].Value;

                        deviceDesignerDefNodeRef = XmlResourcesUtility.GetDefinitionInfo(strDefinitionName, version);
                    }
                }

            }
            return deviceDesignerDefNodeRef;
        }

        /// <summary>
        /// Hands out the stored dictionary itself, so changes the caller makes to pidVersMap alter
        /// the map InitializePIDVersionMap built. The result is always SUCCESS.
        /// </summary>
        internal QSM_RESULT GetAllPIDVersion(out Dictionary<uint,uint> pidVersMap)
        {
            pidVersMap = this.m_PIDVersionMap_ADSP;
            return QSM_RESULT.SUCCESS;

        }

        /// <summary>
        /// An unknown MID leaves moduleDirection unchanged and returns ERROR_DATA_NOT_FOUND.
        /// m_ADSPMIDBlockDefMap must already exist, because ContainsKey is called on it directly.
        /// </summary>
        internal QSM_RESULT GetAlgorithmBlockDirection(uint MID, ref DIRECTION moduleDirection)
        {
            if (m_ADSPMIDBlockDefMap.ContainsKey(MID))
            {
                moduleDirection = this.m_ADSPMIDBlockDefMap[MID].direction;
                return QSM_RESULT.SUCCESS;
            }
            else
            {
                return QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }
        }

        /// <summary>
        /// Writes through the indexer, so keys already in the caller's dictionary are overwritten
        /// and other keys are kept. The caller must pass a non-null dictionary; the ref parameter
        /// itself is never reassigned.
        /// </summary>
        internal void GetAllAlgorithmBlockDirections(ref Dictionary<uint, DIRECTION> allModuleDirections)
        {
            foreach (KeyValuePair<uint, AlgorithmBlockDefinition> entry in this.m_ADSPMIDBlockDefMap)
            {
                allModuleDirections[entry.Key] = entry.Value.direction;
            }

        }

        /// <summary>
        /// Method to Import Block Information required by SSM
        /// </summary>
        internal void ImportADSPBlockDefinitions(XmlNode BlockListNode, XmlNode ABViewListNode)
        {

            // Unlike InitializeBlockDefinitions, this merges into the existing maps, creating them
            // only when null. The first definition per ID is kept, and m_ABViewIDDefinitionMap is
            // created here but not written to.
            if (null == BlockListNode) return;
            if (null == this.m_ADSPMIDBlockDefMap)
            {
                this.m_ADSPMIDBlockDefMap = new Dictionary<uint, AlgorithmBlockDefinition>();
            }
            if (null == this.m_ABViewIDDefinitionMap)
            {
                this.m_ABViewIDDefinitionMap = new Dictionary<uint, string>();
            }

            // loop through the block list from DeviceDesigner
            foreach (XmlNode moduleNode in BlockListNode)
            {

                AlgorithmBlockDefinition blockDef = AlgorithmBlockDefinition.CreateInstance(m_pluginManager, moduleNode);
                // import the block reference to the block map
                if (!m_ADSPMIDBlockDefMap.ContainsKey(blockDef.ID))
                {

                    m_ADSPMIDBlockDefMap.Add(blockDef.ID, blockDef);

                }

                // check if custom param view is defined for this block, if so import it

                if (null != moduleNode.Attributes["dataView_ID"])
                {
                    String dataViewHex = moduleNode.Attributes["dataView_ID"].Value;

                    // find the AB_View with the data view hex String
                    if (null != ABViewListNode)
                    {
                        XmlNode dataViewNode = ABViewListNode.SelectSingleNode(ConverterUtils.GetXmlPath("AB_VIEW", "dataView_ID", dataViewHex));
                        if (null != dataViewNode)
                        {
                            // custom view found, import the view
                            XmlNode dataViewNodeToImport = dataViewNode.SelectSingleNode("DATA_VIEW");

                            if (null != dataViewNodeToImport)
                            {
                                blockDef.UpdateModuleXmlDefinition(dataViewNodeToImport);
                            }
                        }
                    }
                }
            }
        }

        internal void ImportADSPBlockDefinitionsToObjects(XmlNode blockListNode, XmlNode interfaceListNode)
        {
            // Both arguments must be non-null. The interface list is parsed once and shared by all
            // blocks as the fallback source of parameter definitions.
            XElement interfaceListElement = XElement.Parse(interfaceListNode.OuterXml);
            if (null == this.m_ADSPMIDBlockObjectMap)
            {
                this.m_ADSPMIDBlockObjectMap = new Dictionary<uint, IModuleDefinition>();
            }
            if (null == this.m_ADSPPidObjectMap)
            {
                this.m_ADSPPidObjectMap = new Dictionary<uint, IParamDefinition>();
            }

            // loop through the block list from DeviceDesigner
            foreach (XmlNode blockNode in blockListNode.ChildNodes)
            {
                // A new dictionary per block is shared by the DATA_VIEW and RT_VIEW passes. A PID
                // listed in both views is therefore defined once, from the DATA_VIEW pass, and
                // keeps that pass's hide setting.
                Dictionary<uint, IParamDefinition> paramDefinitions = new Dictionary<uint, IParamDefinition>();
                XElement blockElement = XElement.Parse(blockNode.OuterXml);
                List<XElement> structElementList = new List<XElement>();
                // Elements under the block's STRUCT_LIST are passed to each parameter built for
                // this block, and an absent STRUCT_LIST gives an empty list.
                XElement structListElement = blockElement.Element("STRUCT_LIST");
                if (null != structListElement)
                {
                    foreach (XElement element in structListElement.Elements())
                    {
                        structElementList.Add(element);
                    }
                }

                XElement viewElement = blockElement.Element("DATA_VIEW");
                this.GenerateParamDefinitions(viewElement, blockElement, interfaceListElement, structElementList, ref paramDefinitions);

                XElement rtViewElement = blockElement.Element("RT_VIEW");
                this.GenerateParamDefinitions(rtViewElement, blockElement, interfaceListElement, structElementList, ref paramDefinitions);



                DSPModuleDefinition moduleDefintion = new DSPModuleDefinition(blockElement, paramDefinitions, true);
                // The first module object per ID is kept, but its PIDs below are still merged into
                // m_ADSPPidObjectMap.
                if (!this.m_ADSPMIDBlockObjectMap.ContainsKey(moduleDefintion.ModuleId))
                {
                    this.m_ADSPMIDBlockObjectMap.Add(moduleDefintion.ModuleId, moduleDefintion);
                }

                //populate pid defintions
                foreach (uint paramId in paramDefinitions.Keys)
                {
                    // m_ADSPPidObjectMap is shared by all blocks, so a PID used by several blocks
                    // keeps the definition from the first block processed.
                    if (this.m_ADSPPidObjectMap.Keys.Contains(paramId) != true)
                    {
                        this.m_ADSPPidObjectMap.Add(paramId, paramDefinitions[paramId]);
                    }
                }
            }


            return;
        }



        /// <summary>
        /// Scans the module objects in dictionary enumeration order and returns the first parameter
        /// whose ParamId matches, or null when no module has it.
        /// </summary>
        private IParamDefinition GetParamDefinitions(uint iid)
        {
            foreach (IModuleDefinition module in this.m_ADSPMIDBlockObjectMap.Values)
            {
                IList<IParamDefinition> plist = module.ParamDefinitions;
                IParamDefinition gotElement = plist.FirstOrDefault(X => X.ParamId == iid);
                if (gotElement != null)
                {
                    return gotElement;

                }
            }

            return null;
        }

        /// <summary>
        /// For each INTERFACE in the view, the PID's definition is taken from the block's own
        /// INTERFACE_LIST first and from the shared interface list second. Matching is done on the
        /// exact I_id attribute string, not on the converted number. PIDs found in neither list, or
        /// already in paramDefinitions, are skipped without error. Every child of viewNode and
        /// every element searched must carry an I_id attribute, because it is dereferenced without
        /// a check. The method always returns SUCCESS.
        /// </summary>
        private QSM_RESULT GenerateParamDefinitions(XElement viewNode, XElement moduleNode, XElement interfaceList, List<XElement> structList, ref Dictionary<uint, IParamDefinition> paramDefinitions)
        {
            if (null != viewNode)
            {
                foreach (XElement interfaceNode in viewNode.Elements())
                {
                    String strHex = interfaceNode.Attribute("I_id").Value;
                    uint pid = ConverterUtils.ConvertIDStrToUInt32(strHex);
                    if (!paramDefinitions.ContainsKey(pid))
                    {
                        IParamDefinition paramDefinition = null;
                        XElement param = null;
                        // check if the param def is there in module interface list
                        XElement moduleInterfaceListElement = moduleNode.Element("INTERFACE_LIST");
                        if (null != moduleInterfaceListElement)
                        {
                            foreach (XElement paramElement in moduleInterfaceListElement.Elements())
                            {
                                if (paramElement.Attribute("I_id").Value.Equals(strHex))
                                {
                                    param = paramElement;
                                    break;
                                }
                            }
                        }

                        if (null == param)
                        {
                            foreach (XElement paramElement in interfaceList.Elements())
                            {
                                if (paramElement.Attribute("I_id").Value.Equals(strHex))
                                {
                                    param = paramElement;
                                    break;
                                }
                            }
                        }

                        if (null != param)
                        {
                            DSPParamDefinition.GetInterfaceObject(param, structList, out paramDefinition);

                            paramDefinitions.Add(pid, paramDefinition);

                            // A hide="true" flag on the view's INTERFACE marks the parameter
                            // hidden. Any other value, or no attribute, leaves IsHidden as
                            // GetInterfaceObject set it.
                            if (null != interfaceNode.Attribute("hide") && interfaceNode.Attribute("hide").Value.Equals("true"))
                            {
                                paramDefinition.IsHidden = true;
                            }
                        }
                    }
                }
            }
            return QSM_RESULT.SUCCESS;
        }


        #endregion

        /// <summary>
        /// Refreshes user-added blocks. It drops every block definition except those where
        /// IsTalvavanID holds and the block is not an OpenDSP module, then re-imports nodes marked
        /// NewAdded.
        /// </summary>
        internal QSM_RESULT UpdateOpenDSPBlockDefinitions(System.Collections.Generic.List<System.Xml.XmlNode> xmlNodesList)
        {
            // update m_ADSPMIDBlockDefMap
            #region Update m_ADSPMIDBlockDefMap
            List<uint> uuidList = new List<uint>(m_ADSPMIDBlockDefMap.Keys);
            // The keys are copied first because removing entries from a Dictionary while
            // enumerating it throws.
            foreach (uint moduleId in uuidList)
            {
                AlgorithmBlockDefinition moduleDef = m_ADSPMIDBlockDefMap[moduleId];

                if (Utilities.IsTalvavanID(moduleDef.ID) && !moduleDef.isOpenDSPModule)
                {
                    continue;
                }
                m_ADSPMIDBlockDefMap.Remove(moduleId);
            }
            #endregion Update m_ADSPMIDBlockDefMap

            #region Update m_ABViewIDDefinitionMap

            // One XmlDocument is reused; each LoadXml replaces its content with one stored view. A
            // view whose root has NewAdded exactly "true" is removed, and the check is
            // case-sensitive.
            XmlDocument doc = new XmlDocument();
            List<uint> viewKeys = new List<uint>(m_ABViewIDDefinitionMap.Keys);
            foreach (uint viewId in viewKeys)
            {
                doc.LoadXml(m_ABViewIDDefinitionMap[viewId]);
                if (null != doc.DocumentElement.Attributes["NewAdded"] && doc.DocumentElement.Attributes["NewAdded"].Value.Equals("true"))
                {
                    m_ABViewIDDefinitionMap.Remove(viewId);
                }
            }

            foreach (XmlNode node in xmlNodesList)
            {
                // Only the presence of NewAdded matters here, so a node with NewAdded="false" is
                // still imported.
                if (null == node.Attributes["NewAdded"])
                {
                    continue;
                }
                if (node.Name == "Block")
                {
                    AlgorithmBlockDefinition blockDef = AlgorithmBlockDefinition.CreateInstance(m_pluginManager, node);
                    // import the block reference to the block map
                    if (!m_ADSPMIDBlockDefMap.ContainsKey(blockDef.ID))
                    {

                        m_ADSPMIDBlockDefMap.Add(blockDef.ID, blockDef);

                    }

                    // The view below is keyed by this converted ID attribute, which every Block
                    // node must carry.
                    uint moduleId = ConverterUtils.ConvertIDStrToUInt32(node.Attributes["ID"].Value);

                    // check if custom param view is defined for this block, if so import it
                    if (null != node.Attributes["dataView_ID"])
                    {
                        String dataViewHex = node.Attributes["dataView_ID"].Value;

                        // find the AB_View with the data view hex String
                        XmlNode dataViewNode = null;

                        // The matching AB_VIEW is searched in the same node list, so it must be
                        // passed in alongside the block. Every AB_VIEW node met before the match
                        // must carry dataView_ID, since the attribute is read without a check.
                        foreach (XmlNode childNode in xmlNodesList)
                        {
                            if (childNode.Name == "AB_VIEW" && childNode.Attributes["dataView_ID"].Value == dataViewHex)
                            {
                                dataViewNode = childNode;
                                break;
                            }
                        }

                        if (null != dataViewNode && !m_ABViewIDDefinitionMap.ContainsKey(moduleId))
                        {
                            // custom view found, import the view
                            m_ABViewIDDefinitionMap.Add(moduleId, dataViewNode.OuterXml);
                        }
                    }
                }
                else if (node.Name == "AB_VIEW" && null != node.Attributes["dataView_ID"])
                {
                    // A standalone AB_VIEW is also stored, keyed by its own view ID. Example:
                    // block 5 with view 9 in the list stores the view XML under key 5 and under
                    // key 9 when neither key exists yet.
                    uint dataViewId = ConverterUtils.ConvertIDStrToUInt32(node.Attributes["dataView_ID"].Value);
                    if (!m_ABViewIDDefinitionMap.ContainsKey(dataViewId))
                    {
                        m_ABViewIDDefinitionMap.Add(dataViewId, node.OuterXml);
                    }
                }
            }

            #endregion Update m_ABViewIDDefinitionMap
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Method to Import Block Information required by SSM
        /// </summary>
        internal QSM_RESULT UpdateOpenDSPBlockDefinitionsInObject(List<System.Xml.XmlNode> moduleList)
        {
            // Drops every module object whose ID fails IsTalvavanID. Unlike
            // UpdateOpenDSPBlockDefinitions, no OpenDSP check is made. The IDs are collected first
            // and removed in a second loop, because a Dictionary cannot be changed while it is
            // enumerated.
            List<IModuleDefinition> moduleDefinitions = new List<IModuleDefinition>();
            foreach (IModuleDefinition moduleDef in m_ADSPMIDBlockObjectMap.Values)
            {
                if (Utilities.IsTalvavanID(moduleDef.ModuleId))
                {
                    continue;
                }

                moduleDefinitions.Add(moduleDef);
            }

            foreach (IModuleDefinition module in moduleDefinitions)
            {
                m_ADSPMIDBlockObjectMap.Remove(module.ModuleId);
            }

            foreach (XmlNode node in moduleList)
            {
                // Takes nodes marked NewAdded, or nodes where IsTalvavanID is false. Every node
                // needs an ID attribute for this check.
                if (null != node.Attributes["NewAdded"] || (!Utilities.IsTalvavanID(node.Attributes["ID"].Value)))
                {
                    // Only Block nodes create objects, and an ID already in the map is not
                    // replaced. Each new module receives the whole shared m_ADSPPidObjectMap
                    // instead of a per-block dictionary, and false as its third argument.
                    if (node.Name == "Block")
                    {
                        uint moduleId = ConverterUtils.ConvertIDStrToUInt32(node.Attributes["ID"].Value);
                        if (!m_ADSPMIDBlockObjectMap.ContainsKey(moduleId))
                        {
                            // import the block reference to the block map
                            XElement blockNode = XElement.Parse(node.OuterXml);
                            DSPModuleDefinition moduleDefintion = new DSPModuleDefinition(blockNode, m_ADSPPidObjectMap, false);
                            m_ADSPMIDBlockObjectMap.Add(moduleDefintion.ModuleId, moduleDefintion);
                        }
                    }
                }
            }
            return QSM_RESULT.SUCCESS;
        }
    }
}
