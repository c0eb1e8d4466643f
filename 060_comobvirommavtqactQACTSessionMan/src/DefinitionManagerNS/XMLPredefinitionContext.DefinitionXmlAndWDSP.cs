/*
 * Answers lookups over loaded topology definitions, edits the shared XML definitions node, reads
 * and writes two volume index entries, and keeps WDSP use cases, subgraph types, block definitions
 * and interface definitions in memory. Module lookups search the TX topology first and fall back
 * to the RX topology. Definition Get methods hand out clones of child nodes of m_DefinitionsNode,
 * while Set methods swap nodes into that tree in place. WDSP interfaces are keyed by I_id and
 * blocks by ModuleId, and block parsing receives whatever interface map exists at that moment, so
 * importing interfaces first decides what blocks can resolve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using ResourcesLibrary;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;

using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

using System.Xml.Linq;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS
{
    internal partial class XMLPredefinitionContext : IDisposable
    {
        #region public methods
        /// <summary>
        /// Reports TX when the module sits in the TX topology's sequence list, otherwise RX when it
        /// sits in the RX one. A module present in both is always reported as TX because the TX
        /// search returns first.
        /// </summary>
        internal QSMResult GetModuleDirectionFromTopology(uint txTopologyId, uint rxTopologyId, uint moduleId, uint? instanceId, out DIRECTION moduleDirection)
        {
            QSMResult qsmResult = new QSMResult();
            moduleDirection = DIRECTION.UNKNOWN;

            // Find returns the first topology whose ID matches, or null; a missing TX topology
            // ends the search at once, even if the RX topology exists.
            ITopologyDefinition topologyDefinition = m_topologyDefinitionList.Find(x => x.TopologyID== txTopologyId);

            if (topologyDefinition != null)
            {
                
                ModuleSequenceInfo seqInfo = null;
                // With a null instanceId any instance counts: for example, if module 5 appears
                // with instances 0 and 1, the first one in sequence order decides the direction.
                if (instanceId != null)
                {
                    seqInfo = topologyDefinition.ModuleSequenceList.FirstOrDefault(x => (x.ModuleId == moduleId) && (x.InstanceId == instanceId));
                }
                else
                {
                    seqInfo = topologyDefinition.ModuleSequenceList.FirstOrDefault(x => x.ModuleId == moduleId);
                }

                // Finding the module here returns immediately, and the RX topology is never looked
                // up.
                if (seqInfo != null)//found in TX topology 
                {
                    moduleDirection = DIRECTION.TX;
                    qsmResult.LogSuccess();
                    return qsmResult;
                }

                //search in ther other topology
                topologyDefinition = m_topologyDefinitionList.Find(x => x.TopologyID == rxTopologyId);
                // This branch is reached only when the TX topology exists but does not hold the
                // module; a missing RX topology is then reported as a topology error rather than
                // as data not found.
                if (topologyDefinition != null)
                {
                    if (instanceId != null)
                    {
                        seqInfo = topologyDefinition.ModuleSequenceList.FirstOrDefault(x => (x.ModuleId == moduleId) && (x.InstanceId == instanceId));
                    }
                    else
                    {
                        seqInfo = topologyDefinition.ModuleSequenceList.FirstOrDefault(x => x.ModuleId == moduleId);
                    }
                    if (seqInfo != null)
                    {
                        moduleDirection = DIRECTION.RX;
                        qsmResult.LogSuccess();
                        return qsmResult;
                    }

                    // Direction is reset to UNKNOWN on every failure path, so callers can rely on
                    // it whenever the result is an error.
                    moduleDirection = DIRECTION.UNKNOWN;
                    qsmResult.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "SeqInfo could not be found, so proc ID cannot be determined");
                    return qsmResult;

                }
                moduleDirection = DIRECTION.UNKNOWN;
                qsmResult.LogError(QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND, "Topology not found with the given RX topology ID");
                
            }
            else
            {
                moduleDirection = DIRECTION.UNKNOWN;
                qsmResult.LogError(QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND, "Topology not found with the given TX topology ID");
            }
            return qsmResult;
            
        }

        /// <summary>
        /// Resolves the proc ID of an exact module and instance pair, trying the TX topology before
        /// the RX topology, and sets procID to null on every error path.
        /// </summary>
        internal QSMResult GetProcIDFromTopologyModuleInstanceIDs(uint txTopologyId, uint rxTopologyId, uint moduleId, uint instanceId, out ushort? procID)
        {
            QSMResult qsmResult = new QSMResult();

            
            ITopologyDefinition topologyDefinition = m_topologyDefinitionList.Find(x => x.TopologyID== txTopologyId);

            if (topologyDefinition != null)
            {
                ModuleSequenceInfo seqInfo = topologyDefinition.ModuleSequenceList.
                    FirstOrDefault(x => (x.ModuleId == moduleId) && (x.InstanceId == (ushort)instanceId));
                // A TX match whose ProcId is null does not end the search; control falls through
                // to the RX topology, so a proc ID set only there is still found.
                if (seqInfo != null)//found in TX topology 
                {
                    if (seqInfo.ProcId != null)
                    {
                        procID = seqInfo.ProcId;
                        qsmResult.LogSuccess();
                        return qsmResult;
                    }
                }
                //search in ther other topology
                topologyDefinition = m_topologyDefinitionList.Find(x => x.TopologyID == rxTopologyId);
                if (topologyDefinition != null)
                {
                    seqInfo = topologyDefinition.ModuleSequenceList.
                    FirstOrDefault(x => (x.ModuleId == moduleId) && (x.InstanceId == (ushort)instanceId));
                    if (seqInfo != null)
                    {
                        if (seqInfo.ProcId != null)
                        {
                            procID = seqInfo.ProcId;
                            qsmResult.LogSuccess();
                            return qsmResult;
                        }
                        
                    }
                    // Reached when the RX topology holds no match, or holds one with a null
                    // ProcId; both cases share this data-not-found result.
                    procID = null;
                    qsmResult.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "SeqInfo could not be found, so proc ID cannot be determined");
                    return qsmResult;

                }
                procID = null;
                qsmResult.LogError(QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND, "Topology not found with the given RX topology ID");
                
            }
            else
            {
                procID = null;
                qsmResult.LogError(QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND, "Topology not found with the given TX topology ID");
            }
            return qsmResult;
        }

        /// <summary>
        /// Returns a clone of the TABLE_LIST child, so the caller can edit it without touching the
        /// live definitions tree until SetTableDefinitionsXml is called. When m_DefinitionsNode is
        /// null, the out node stays null and neither success nor error is logged.
        /// </summary>
        internal QSMResult GetTableDefinitionsXml(out XmlNode tblDefinitionsXml)
        {
            QSMResult qsmResult = new QSMResult();
            tblDefinitionsXml = null;
            if (m_DefinitionsNode != null)
            {
                XmlNode tableDefinitionsNode = m_DefinitionsNode.SelectSingleNode("TABLE_LIST");
                if (tableDefinitionsNode != null)
                {
                    // Clone is deep for elements and keeps the same owner document, which is what
                    // lets the edited copy later go back in through ReplaceChild.
                    tblDefinitionsXml = tableDefinitionsNode.Clone();
                    qsmResult.LogSuccess();
                }
                else
                {
                    qsmResult.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "Table List data not found");
                }
                
            }
            return qsmResult;
        }

        /// <summary>
        /// Requires m_DefinitionsNode to be set. The replacement must belong to the same
        /// XmlDocument, as the clone from GetTableDefinitionsXml does; a node from another document
        /// makes ReplaceChild throw.
        /// </summary>
        internal QSMResult SetTableDefinitionsXml(XmlNode tblDefinitionsXml)
        {

            QSMResult qsmResult = new QSMResult();

            XmlNode tableDefinitionsNode = m_DefinitionsNode.SelectSingleNode("TABLE_LIST");
            if (tableDefinitionsNode != null)
            {
                // The old TABLE_LIST node is detached and the new one takes its position, so
                // sibling order in the definitions node is kept.
                m_DefinitionsNode.ReplaceChild(tblDefinitionsXml, tableDefinitionsNode);
                qsmResult.LogSuccess();
            }
            else
            {
                qsmResult.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "Table List data not found");
            }


            return qsmResult;
        }


        /// <summary>
        /// A general form of GetTableDefinitionsXml: defNodeListName is an XPath relative to
        /// m_DefinitionsNode, and the first matching node is cloned.
        /// </summary>
        internal QSMResult GetDefinitionsNodeListXml(string defNodeListName, out XmlNode definitionsNodeLisXml)
        {
            QSMResult qsmResult = new QSMResult();
            definitionsNodeLisXml = null;
            if (m_DefinitionsNode != null)
            {
                XmlNode tableDefinitionsNode = m_DefinitionsNode.SelectSingleNode(defNodeListName);
                if (tableDefinitionsNode != null)
                {
                    definitionsNodeLisXml = tableDefinitionsNode.Clone();
                    qsmResult.LogSuccess();
                }
                else
                {
                    qsmResult.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, defNodeListName + " List data not found");
                }

            }
            return qsmResult;
        }

        /// <summary>
        /// Same in-place swap as SetTableDefinitionsXml for any named list. A null
        /// m_DefinitionsNode is not guarded here, and the replacement node must come from the same
        /// document.
        /// </summary>
        internal QSMResult SetDefinitionsNodeListXml(string defNodeListName, XmlNode definitionsNodeLisXml)
        {

            QSMResult qsmResult = new QSMResult();

            XmlNode tableDefinitionsNode = m_DefinitionsNode.SelectSingleNode(defNodeListName);
            if (tableDefinitionsNode != null)
            {
                m_DefinitionsNode.ReplaceChild(definitionsNodeLisXml, tableDefinitionsNode);
                qsmResult.LogSuccess();
            }
            else
            {
                qsmResult.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, defNodeListName + " List data not found");
            }


            return qsmResult;
        }

        /// <summary>
        /// Turns any exception from the area update into ERROR_UNKNOWN after logging its message
        /// and stack trace, so callers receive a status code instead of an exception.
        /// </summary>
        internal QSM_RESULT SetAreaDefinitionXml(XmlNode areaXmlNode)
        {
            QSM_RESULT setResult = QSM_RESULT.SUCCESS;
            try
            {
                AreaDefinitions.SetAreaDefinitionXml(areaXmlNode);
            }
            catch (Exception ex)
            {
                setResult = QSM_RESULT.ERROR_UNKNOWN;
                QSMResult.LogException("Failed to update area in definition:\r\n"
                                        + ex.Message, ex.StackTrace, setResult);
            }
            return setResult;
        }

        /// <summary>
        /// Uses the same exception-to-status pattern as SetAreaDefinitionXml for removing an area
        /// by name.
        /// </summary>
        internal QSM_RESULT RemoveAreaDefinition(string areaName)
        {
            QSM_RESULT setResult = QSM_RESULT.SUCCESS;
            try
            {
                AreaDefinitions.RemoveAreaDefinition(areaName);
            }
            catch (Exception ex)
            {
                setResult = QSM_RESULT.ERROR_UNKNOWN;
                QSMResult.LogException("Failed to remove area in definition:\r\n"
                                        + ex.Message, ex.StackTrace, setResult);
            }
            return setResult;
        }

        //sets the ASCEEDING and INTERVAL tag values of the volume meta data indices
        internal QSM_RESULT SetVolumeMetaData(bool isAudioAscending, double audioInterval, 
            bool isVoiceAscending, double voiceInterval)
        {
            // Always returns SUCCESS. A missing INDEX node or a missing ascending or interval
            // attribute throws instead of returning an error code.
            QSM_RESULT result = QSM_RESULT.SUCCESS;

            XmlNode indexListNode = XmlIndicesListNode;

            // Each index is found by its exact paramID attribute value inside the indices list;
            // the two lookups differ only in that value.
            XmlNode audioIndexNode = indexListNode.SelectSingleNode("INDEX[@paramID =  \"0x00011187\"]");
            XmlNode voiceIndexNode = indexListNode.SelectSingleNode("INDEX[@paramID =  \"0x00011188\"]");

            if (isAudioAscending)
            {
                audioIndexNode.Attributes["ascending"].Value = "true";
            }
            else
            {
                audioIndexNode.Attributes["ascending"].Value = "false";
            }
            // double.ToString uses the current culture, so the stored interval text follows the
            // machine's number format.
            audioIndexNode.Attributes["interval"].Value = audioInterval.ToString();

            if (isVoiceAscending)
            {
                voiceIndexNode.Attributes["ascending"].Value = "true";
            }
            else
            {
                voiceIndexNode.Attributes["ascending"].Value = "false";
            }
            voiceIndexNode.Attributes["interval"].Value = voiceInterval.ToString();
            
            return result;
        }

        //gets the ASCEEDING and INTERVAL tag values of the volume meta data indices
        internal QSM_RESULT GetVolumeMetaData(out bool isAudioAscending, out double audioInterval,
            out bool isVoiceAscending, out double voiceInterval)
        {
            // The -3 intervals and false flags are only initial values; on a normal return both
            // intervals are replaced by the parsed attribute text.
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            isAudioAscending = false;
            isVoiceAscending = false;
            audioInterval = -3;
            voiceInterval = -3;

            XmlNode indexListNode = XmlIndicesListNode;

            XmlNode audioIndexNode = indexListNode.SelectSingleNode("INDEX[@paramID =  \"0x00011187\"]");
            XmlNode voiceIndexNode = indexListNode.SelectSingleNode("INDEX[@paramID =  \"0x00011188\"]");

            // The comparison is case-insensitive: "True" or "TRUE" gives true, and any other text,
            // such as "1" or "yes", gives false.
            if (audioIndexNode.Attributes["ascending"].Value.ToLower().Equals("true"))
            {
                isAudioAscending = true;
            }
            string audioIntervalStr = audioIndexNode.Attributes["interval"].Value;
            // The interval text is parsed by ConverterUtils, so its accepted formats are whatever
            // that converter accepts.
            audioInterval = ConverterUtils.ConvertStrValToDouble(audioIntervalStr);

            if (voiceIndexNode.Attributes["ascending"].Value.ToLower().Equals("true"))
            {
                isVoiceAscending = true;
            }
            string voiceIntervalStr = voiceIndexNode.Attributes["interval"].Value;
            voiceInterval = ConverterUtils.ConvertStrValToDouble(voiceIntervalStr);

            return result;
        }

        /// <summary>
        /// Adds a new definition list as the last child of m_DefinitionsNode. Fails with
        /// data-not-found when either the definitions node or the input node is null.
        /// </summary>
        internal QSMResult AppendNewDefinitionNodeXml(XmlNode definitionsNodeLisXml)
        {
            QSMResult qsmResult = new QSMResult();
            if ((m_DefinitionsNode != null) && (definitionsNodeLisXml != null))
            {
                
                // ImportNode makes a deep copy owned by the definitions document, so the input can
                // come from any XmlDocument and is itself left unchanged.
                m_DefinitionsNode.AppendChild(m_DefinitionsNode.OwnerDocument.
                    ImportNode(definitionsNodeLisXml, true));
                qsmResult.LogSuccess();
            }
            else
            {
                qsmResult.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "new definition node/definition data not found");
            }
            return qsmResult;
        }

       

        /// <summary>
        /// Exposes the live list, not a copy; it is null until InitWdspUsecases runs, and refreshes
        /// clear and refill this same instance.
        /// </summary>
        public List<WDSP_UseCaseDef> WdspUsecases
        {
            get { return this.m_wdspUseCases; }
        }

        public List<WDSP_SubGraphTypeDef> WdspSubGraphTypes
        {
            get { return this.m_wdspSubGraphTypes; }
        }

        /// <summary>
        /// Both lists are recreated on every call, even when a section is missing, so a call always
        /// leaves empty lists rather than earlier entries. Use cases are filled before subgraph
        /// types, but neither depends on the other.
        /// </summary>
        internal void InitWdspUsecases(XmlNode WDSPInfoNode)
        {
            this.m_wdspUseCases = new List<WDSP_UseCaseDef>();

            //first create wdsp use cases
            XmlNode usecaseList = WDSPInfoNode.SelectSingleNode("USECASE_LIST");
            if (usecaseList != null)
            {
                ParseWDSPUseCaseData(usecaseList);
            }

            // Recreated independently of the use case list, so a missing USECASE_LIST still leaves
            // an empty subgraph list ready to fill.
            this.m_wdspSubGraphTypes = new List<WDSP_SubGraphTypeDef>();
            //second initialize subgraph types
            XmlNode subgraphTypeList = WDSPInfoNode.SelectSingleNode("SUBGRAPHTYPE_LIST");
            if (subgraphTypeList != null)
            {
                ParseWDSPSubGraphTypeData(subgraphTypeList);
            }
        }

        /// <summary>
        /// Replaces all use cases with the dictionary contents, in the dictionary's enumeration
        /// order. Expects InitWdspUsecases to have created the list already.
        /// </summary>
        internal void RefreshUsecaseDefinitions(Dictionary<uint, string> wdspUsecase_ID_Name)
        {
            // Clearing instead of reallocating keeps any reference obtained from WdspUsecases
            // valid and showing the new entries.
            m_wdspUseCases.Clear();
            foreach (uint id in wdspUsecase_ID_Name.Keys)
            {
                WDSP_UseCaseDef definition = new WDSP_UseCaseDef(id, wdspUsecase_ID_Name[id]);
                m_wdspUseCases.Add(definition);
            }

        }

        /// <summary>
        /// Mirrors RefreshUsecaseDefinitions for subgraph types, and likewise needs the list
        /// created by InitWdspUsecases.
        /// </summary>
        internal void RefreshSubgraphDefinitions(Dictionary<uint,string> wdspSgt_ID_Name)
        {
            m_wdspSubGraphTypes.Clear();
            foreach (uint id in wdspSgt_ID_Name.Keys)
            {
                WDSP_SubGraphTypeDef definition = new WDSP_SubGraphTypeDef(id,wdspSgt_ID_Name[id]);
                m_wdspSubGraphTypes.Add(definition);
            }
        }

        /// <summary>
        /// Appends one use case per child node with no duplicate check, so a repeated ID yields two
        /// entries.
        /// </summary>
        private void ParseWDSPUseCaseData(XmlNode useCaseXmlNode)
        {
            foreach (XmlNode useCaseNode in useCaseXmlNode)
            {
                // Each child must carry both ID and name attributes; the ID text is converted by
                // ConverterUtils.ConvertIDStrToUInt32.
                uint id = ConverterUtils.ConvertIDStrToUInt32(useCaseNode.Attributes["ID"].Value);
                string name = useCaseNode.Attributes["name"].Value;

                WDSP_UseCaseDef wdspUsecaseDef = new WDSP_UseCaseDef(id, name);
                this.m_wdspUseCases.Add(wdspUsecaseDef);
            }
        }

        /// <summary>
        /// Appends one subgraph type per child node, with the same attribute requirements and no
        /// duplicate check as the use case parser.
        /// </summary>
        private void ParseWDSPSubGraphTypeData(XmlNode sgtXmlNode)
        {
            foreach (XmlNode subGraphTypeNode in sgtXmlNode)
            {
                uint id = ConverterUtils.ConvertIDStrToUInt32(subGraphTypeNode.Attributes["ID"].Value);
                string name = subGraphTypeNode.Attributes["name"].Value;

                WDSP_SubGraphTypeDef subgraphTypeDef = new WDSP_SubGraphTypeDef(id, name);
                this.m_wdspSubGraphTypes.Add(subgraphTypeDef);
            }
        }

        /// <summary>
        /// A null list returns before the map is created. Otherwise the map is created once and
        /// kept, so repeated imports accumulate blocks across calls.
        /// </summary>
        internal void ImportWDSPBlockDefinitions(XmlNode BlockListNode)
        {
            if (BlockListNode == null)
            {
                return;
            }

            // Lazy creation lets this method and GetWdspAlgorithmBlockName run in either order
            // without a null map.
            if (m_WDSPMIDBlockDefMap == null)
            {
                m_WDSPMIDBlockDefMap = new Dictionary<uint, IModuleDefinition>();
            }

            foreach (XmlNode blockNode in BlockListNode)
            {
                // Each XmlNode is re-read through OuterXml into an XElement because the definition
                // classes are built from LINQ to XML.
                XElement xmlContext = XElement.Parse(blockNode.OuterXml);
                //initialialize def and add it to definition map
               DSPModuleDefinition  blockDef = new DSPModuleDefinition(xmlContext, m_WDSPInterfaceDefinitions, false); 
                // The first definition seen for a ModuleId wins; later blocks with the same ID are
                // parsed but dropped.
                if (!m_WDSPMIDBlockDefMap.ContainsKey(blockDef.ModuleId))
                {
                    m_WDSPMIDBlockDefMap.Add(blockDef.ModuleId, blockDef);
                }
            }
        }

        /// <summary>
        /// Builds the interface map keyed by I_id. It is created once and kept, so interfaces from
        /// several lists accumulate.
        /// </summary>
        internal void ImportWDSPInterfaceDefinitions(XmlNode interfaceListNode)
        {
            if (interfaceListNode == null)
            {
                return;
            }

            if (m_WDSPInterfaceDefinitions == null)
            {
                m_WDSPInterfaceDefinitions = new Dictionary<uint, IParamDefinition>();
            }

            foreach (XmlNode interfaceNode in interfaceListNode)
            {
                //only positive interface IDs are valid
                if (interfaceNode.Attributes["I_id"] != null)
                {
                    uint I_id = ConverterUtils.ConvertIDStrToUInt32(interfaceNode.Attributes["I_id"].Value);
                    // The first interface with a given I_id is kept; later duplicates are skipped
                    // before any parsing.
                    if (!m_WDSPInterfaceDefinitions.ContainsKey(I_id))
                    {
                        IParamDefinition iParamDef = null;
                        XElement xmlContext = XElement.Parse(interfaceNode.OuterXml);
                        // Whatever GetInterfaceObject puts in the out parameter is stored, so the
                        // map holds the parsed interface object for this I_id.
                        DSPParamDefinition.GetInterfaceObject(xmlContext, out iParamDef);
                        m_WDSPInterfaceDefinitions.Add(I_id, iParamDef);

                    }
                }
            }
        }


        /// <summary>
        /// Serializes the stored interface definition to a string. An ID that is absent, or a map
        /// that was never created, both log and return ERROR_DATA_NOT_FOUND with a null string.
        /// </summary>
        internal QSM_RESULT GetWdspPIDDefinition(uint PID, out string strPIDDef)
        {
            strPIDDef = null;
            if (m_WDSPInterfaceDefinitions != null)
            {
                if (m_WDSPInterfaceDefinitions.ContainsKey(PID))
                {
                    // The cast assumes every stored interface is a DSPParamDefinition; any other
                    // IParamDefinition type would throw InvalidCastException here.
                    DSPParamDefinition paramdef =  (DSPParamDefinition)(m_WDSPInterfaceDefinitions[PID]);
                    XElement tempXmlContext = null;
                    paramdef.GenerateXml(out tempXmlContext);
                    // XElement.ToString gives indented XML text without a declaration.
                    strPIDDef = tempXmlContext.ToString();
                    return QSM_RESULT.SUCCESS;
                }
            }

            QSMResult.LogError("Could not find definition in WDSP PIDs for PID: " + PID, QSM_RESULT.ERROR_DATA_NOT_FOUND);
            return QSM_RESULT.ERROR_DATA_NOT_FOUND;            
        }

        /// <summary>
        /// Always yields a usable name: the stored module name on a hit, otherwise a placeholder
        /// built from the ID together with an error code.
        /// </summary>
        internal QSM_RESULT GetWdspAlgorithmBlockName(uint MID, out string moduleName)
        {
            if (m_WDSPMIDBlockDefMap == null)
            {
                m_WDSPMIDBlockDefMap = new Dictionary<uint, IModuleDefinition>();
            }
            if (m_WDSPMIDBlockDefMap.ContainsKey(MID))
            {
                moduleName = m_WDSPMIDBlockDefMap[MID].ModuleName;
                return QSM_RESULT.SUCCESS;
            }

            // The ID is written as eight uppercase hex digits, e.g. MID 0x1A2B gives
            // "MID_0x00001A2B".
            moduleName = string.Format("MID_0x{0:X8}", MID);
            return QSM_RESULT.ERROR_DATA_NOT_FOUND;
        }
        
        /// <summary>
        /// Regenerates XML for every stored block, moves the interfaces shared with the core out of
        /// each block, and lists those shared interfaces once in a separate INTERFACE_LIST. Both
        /// output nodes belong to one new XmlDocument.
        /// </summary>
        internal QSM_RESULT GetWDSPBlockInfoForQWSP(out XmlNode blockListNode, out XmlNode interfaceListNode)
        {
            blockListNode = null;
            interfaceListNode = null;
            // With no blocks, both out nodes stay null and nothing is generated.
            if (m_WDSPMIDBlockDefMap == null || m_WDSPMIDBlockDefMap.Count==0)
            {
                return QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }

            //create new XmlNode
            XmlDocument BlockListXmlDoc = new XmlDocument();
            XDocument tempXmlDoc = new XDocument();
            XElement tempBlockList = new XElement("BLOCK_LIST");

            //interface list will just contain common interface definitions of the core/wdsp used in the block
            interfaceListNode = BlockListXmlDoc.CreateElement("INTERFACE_LIST");
            
            tempXmlDoc.Add(tempBlockList);
            //list of interface ids that needs to be removed
            Dictionary<uint, IParamDefinition> commonInterfaceIdList = null;
            // Fills the map of interface definitions common to WDSP and the core; its keys decide
            // what is removed from blocks, and its values become the shared interface list.
            GetCommonInterfaceDefinitions(DSP_TYPE.WDSP, out commonInterfaceIdList);
            foreach (DSPModuleDefinition modDef in m_WDSPMIDBlockDefMap.Values)
            {
                //add blocks into the block list xml node

                // First convert the MODULE DEF INTO XML CONTEXT
                XElement moduleDefContext = null;
                modDef.GenerateXml(out moduleDefContext);

                //now search only for common interfaces ID in this block
                XElement interfaceNodeContext = moduleDefContext.Element("INTERFACE_LIST");
                if (interfaceNodeContext != null)
                {
                    //get all definitions into a list
                    List<XElement> inteFacecurrentBlockInst = new List<XElement>();
                    // Example: a block whose INTERFACE_LIST holds I_id A, which is common, and B,
                    // which is not, keeps B inline, while A is dropped here and emitted once in
                    // the shared list.
                    foreach (XElement interfaceNodeInst in interfaceNodeContext.Elements())
                    {
                        if (interfaceNodeInst.Attribute("I_id") != null)
                        {
                            string I_id_str = interfaceNodeInst.Attribute("I_id").Value;
                            uint i_id = ConverterUtils.ConvertIDStrToUInt32(I_id_str);
                            // only need to add interface id if I_id is common.. common interfaces are added after this loop
                            if (commonInterfaceIdList.ContainsKey(i_id))
                            {
                                inteFacecurrentBlockInst.Add(interfaceNodeInst);
                            }
                        }
                    }
                    //ensure that this is done after 'interfaceNodeContext.Elements is complete
                    foreach (XElement interfacetobeRemoved in inteFacecurrentBlockInst)
                    {
                        // Elements() is enumerated lazily, so removing nodes during that loop
                        // could skip siblings; collecting them first and removing afterwards
                        // visits every interface.
                        interfacetobeRemoved.Remove();
                    }

                }
                // Each block keeps only its block-specific interfaces once the common ones are
                // removed.
                tempBlockList.Add(moduleDefContext);
            }

            //Now add all interfaces common to wdsp and core into WDSP interface definition
            BlockListXmlDoc.Load(tempBlockList.CreateReader());
            // The block list is returned as the live root of BlockListXmlDoc, not as a detached
            // copy.
            blockListNode = BlockListXmlDoc.FirstChild;

            XmlDocument tempInterfaceListXmlDoc = new XmlDocument();
            foreach (DSPParamDefinition interfaceDef in commonInterfaceIdList.Values)
            {
                XElement interfaceXmlContext = null;
                interfaceDef.GenerateXml(out interfaceXmlContext);
                tempInterfaceListXmlDoc.Load(interfaceXmlContext.CreateReader());
                // Load replaces the temporary document's contents on every pass, so FirstChild is
                // always the current interface, deep-imported into the shared output document.
                interfaceListNode.AppendChild(BlockListXmlDoc.ImportNode(tempInterfaceListXmlDoc.FirstChild, true));
            }
            
            // SUCCESS is returned even if no block had common interfaces; INTERFACE_LIST then
            // holds only the entries from the common map.
            return QSM_RESULT.SUCCESS;
        }
                

        #endregion
    }
}
