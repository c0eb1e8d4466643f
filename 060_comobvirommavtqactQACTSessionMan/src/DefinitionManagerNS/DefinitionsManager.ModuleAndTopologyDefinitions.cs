/*
 * Maintains the module, area and topology definitions held in the XML predefinition context
 * (m_XMLPredefContextMap), which every method here reads or changes. Custom topologies listed in
 * the global ACDB properties are first rebuilt as AREA/TOPOLOGY XML and imported into that
 * context. After that import, topology block sequences are rewritten from the AVCS topology data,
 * so the rewrite walks the context as it stands after the imports. The remaining methods either
 * pick a core-specific lookup by DSP_TYPE or forward to the context, wrapping its QSM_RESULT codes
 * in QSMResult objects for callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using ResourcesLibrary;

using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;


using obviro.mm.avt.UtilityLib.AreaDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib;


using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;

using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;


using obviro.mm.avt.FeaturePluginHost;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS
{
    /// <summary>
    /// Definition Manager using XML for definitions
    /// </summary>
    internal partial class DefinitionsManager : IADSPDefinitionManager, ISWPDefinitions, IVocoderLibDef, INameDB, IDisposable, IWDSPDefinitionManager, IWHSDefinitionsManager
    {
        #region Private methods

        /// <summary>
        /// Returns an ERROR_GLOBAL_PROPERTY_NOT_FOUND result at once when there is no customized
        /// topology metadata, so the block sequence rewrite below is skipped in that case.
        /// Otherwise each listed topology is imported through the helper. A failure is logged and
        /// the loop moves on to the next topology. After the imports, if the global properties
        /// contain an ACDB_GBL_PROPID_AVS_TOPO_INFO node, the block order of every matching
        /// topology is replaced with the order found in the AVCS topology info.
        /// </summary>
        internal QSMResult ImportCustomTopologiesFromGlobapProperties(GlobalPropertyInfo gpi)
        {
            QSMResult result = new QSMResult();
            // Holds the code of the most recent import only; the success check after the loop
            // reads it together with the accumulated result type.
            QSM_RESULT qsmresult = QSM_RESULT.ERROR_UNKNOWN;
            CustomizedTopologyMetaDataStruct topInfo = gpi.GetCustomizedTopMetaDataInfo();
            if (null == topInfo)
            {
                result.LogError(QSM_RESULT.ERROR_GLOBAL_PROPERTY_NOT_FOUND, "No customized topology info found");
                return result;
            }
            else
            {
                string xmlTopologyDef;
                foreach (TopologyMetaInfo tmInfo in topInfo.TopList)
                {
                    // Reset before each import; the helper fills it with the TOPOLOGY element
                    // text, which this method does not use further.
                    xmlTopologyDef = "";
                    qsmresult = this.ImportCustomTopologiesIntoAPredefinitionContext(tmInfo, this.m_XMLPredefContextMap, ref xmlTopologyDef);
                    if (qsmresult != QSM_RESULT.SUCCESS)
                    {
                        result.LogError(qsmresult, "Error while importing custom topologies from global acdb file");
                        // Continuing lets the remaining topologies still be imported when one
                        // fails; every failure adds its own error entry to result.
                        continue;
                    }
                }
                // Success is logged only when the last import succeeded and no earlier import
                // logged an error.
                if (qsmresult == QSM_RESULT.SUCCESS && result.Type != QSMResult.QSM_RESULT_TYPE.ERROR)
                {
                    // The message is set only when the metadata counts at least one topology;
                    // otherwise a bare success is logged.
                    if (topInfo.NumOfTops > 0)
                    {
                        result.LogSuccess("Imported custom topologies from global acdb file");
                    }
                    else
                    {
                        result.LogSuccess();
                    }
                }
            }

            // The sequence rewrite is gated on the presence of this child element in the context's
            // global properties node, not on the result of the import above.
            XmlNode gblPropNode = this.m_XMLPredefContextMap.XmlGlobalProperties;
            if (gblPropNode.SelectSingleNode("ACDB_GBL_PROPID_AVS_TOPO_INFO") != null)
            {
                // Two layouts of AVCS topology info exist: one where each block carries an
                // instance ID and a processor ID, and one with module IDs only.
                if (gpi.ProcIDSupported())
                {
                    AVCSTopoSeqWithProcIDInfo avcsTopInfo = gpi.GetAVCSTopInfoWithProcID();
                    if (avcsTopInfo != null)
                    {
                        // First pass: topologies nested under each area definition.
                        AreaDefinitions areaDefinitionList = this.m_XMLPredefContextMap.AreaDefinitions;
                        foreach (AreaDefinition area in areaDefinitionList)
                        {
                            foreach (TopologyDefinition topology in area.TopologyDefList)
                            {
                                // Matching is by TopologyID; topologies with no entry in the AVCS
                                // info keep their current block sequence.
                                AVCSTopoDefStructureWithProcID avcsTopDefStruct = avcsTopInfo.GetTopologyById(topology.TopologyID);
                                if (avcsTopDefStruct != null)
                                {
                                    List<ModuleSequenceInfo> msi = new List<ModuleSequenceInfo>();
                                    foreach (var block in avcsTopDefStruct.ModInfoList)
                                    {
                                        // Each block becomes one ModuleSequenceInfo, in the same
                                        // order as ModInfoList, keeping module ID, instance ID and
                                        // processor ID together.
                                        msi.Add(new ModuleSequenceInfo(block.ModID, block.InstanceID, block.ProcID));
                                    }
                                    topology.UpdateBlockListSequence(msi);
                                }
                            }
                        }


                        // Second pass: the context-level topology list gets the same mapping, so
                        // both the area copies and the flat list end up with the same block order.
                        foreach (TopologyDefinition topology in this.m_XMLPredefContextMap.TopologyDefinitionList)
                        {
                            AVCSTopoDefStructureWithProcID avcsTopDefStruct = avcsTopInfo.GetTopologyById(topology.TopologyID);
                            if (avcsTopDefStruct != null)
                            {
                                List<ModuleSequenceInfo> msi = new List<ModuleSequenceInfo>();
                                foreach (var block in avcsTopDefStruct.ModInfoList)
                                {
                                    msi.Add(new ModuleSequenceInfo(block.ModID, block.InstanceID, block.ProcID));
                                }
                                topology.UpdateBlockListSequence(msi);
                            }
                        }
                    }
                }
                else
                {
                    // Layout without processor IDs: only module IDs are available for the
                    // sequence.
                    AVCSTopologySeqInfo avsTopInfo = gpi.GetAVCSTopInfo();
                    if (avsTopInfo != null)
                    {
                        AreaDefinitions areaDefinitionList = this.m_XMLPredefContextMap.AreaDefinitions;
                        foreach (AreaDefinition area in areaDefinitionList)
                        {
                            foreach (TopologyDefinition topology in area.TopologyDefList)
                            {
                                AVCSTopoDefStruct avsTopDefStruct = avsTopInfo.GetTopologyById(topology.TopologyID);
                                if (avsTopDefStruct != null)
                                {
                                    // Keeps only ModID from each block, preserving the order of
                                    // ModInfoList.
                                    List<uint> msi = avsTopDefStruct.ModInfoList.Select(block => block.ModID).ToList();
                                    List<ModuleSequenceInfo> moduleSequenceList = new List<ModuleSequenceInfo>();
                                    foreach (uint module in msi)
                                    {
                                        // Instance ID and processor ID are passed as null because
                                        // this layout does not carry them.
                                        moduleSequenceList.Add(new ModuleSequenceInfo(module, null, null));
                                    }
                                    topology.UpdateBlockListSequence(moduleSequenceList);
                                }
                            }
                        }

                        // Same rewrite for the context-level topology list, using the
                        // module-ID-only layout.
                        foreach (TopologyDefinition topology in this.m_XMLPredefContextMap.TopologyDefinitionList)
                        {
                            AVCSTopoDefStruct avsTopDefStruct = avsTopInfo.GetTopologyById(topology.TopologyID);
                            if (avsTopDefStruct != null)
                            {
                                List<uint> msi = avsTopDefStruct.ModInfoList.Select(block => block.ModID).ToList();
                                List<ModuleSequenceInfo> moduleSequenceList = new List<ModuleSequenceInfo>();
                                foreach (uint module in msi)
                                {
                                    moduleSequenceList.Add(new ModuleSequenceInfo(module, null, null));
                                }
                                topology.UpdateBlockListSequence(moduleSequenceList);
                            }
                        }
                    }
                }
            }

            // The returned result reflects only the import step; the sequence rewrite adds no log
            // entries.
            return result;
        }

        
        /// <summary>
        /// Builds an AREA element that wraps one TOPOLOGY element, with one Block child per named
        /// module. It then imports the AREA into the area definitions and the TOPOLOGY as a custom
        /// topology definition of the given context. Returns ERROR_AREA_NOT_FOUND when the area
        /// name is unknown and ERROR_UNKNOWN when the direction is neither 0 nor 1.
        /// </summary>
        private QSM_RESULT ImportCustomTopologiesIntoAPredefinitionContext(TopologyMetaInfo tmInfo, XMLPredefinitionContext cntxt, ref string xmlTopologyDef)
        {
            // Area lookup is an exact match on AreaName, and the first match wins.
            IAreaDefinition targetArea = cntxt.AreaDefinitions.Cast<IAreaDefinition>().ToList().Find(x => x.AreaName == tmInfo.AreaName);
            if (null == targetArea)
            {
                string error = string.Format("Unsupported Area: {0} forund while importing custom topologies from global acdb file.", tmInfo.AreaName);
                QSMResult.LogError(error, QSM_RESULT.ERROR_UNKNOWN);
                return QSM_RESULT.ERROR_AREA_NOT_FOUND;
            }
            // Type 0 gives "TX" and any other value gives "RX". Values other than 0 and 1 are
            // rejected just below, before the string is used.
            string topdirectionStr = tmInfo.Type == 0 ? "TX" : "RX";

            string error1;
            if (tmInfo.Type != 0 && tmInfo.Type != 1)
            {
                error1 = string.Format("Unsupported Topology Direction: {0} forund while importing custom topologies from global acdb file.", tmInfo.Type);
                QSMResult.LogError(error1, QSM_RESULT.ERROR_UNKNOWN);
                return QSM_RESULT.ERROR_UNKNOWN;
            }

            XElement xeArea = new XElement("AREA", new XAttribute("name", tmInfo.AreaName), new XAttribute("type", topdirectionStr));
            // The topology ID is written as text through ConvertIDUInt32ToStr. NewAdded is set to
            // "true" on every topology imported this way, and the direction goes on both the AREA
            // and the TOPOLOGY elements.
            XElement xeTopology = new XElement("TOPOLOGY", new XAttribute("name", tmInfo.TopName), new XAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(tmInfo.TopID)), new XAttribute("type", topdirectionStr), new XAttribute("NewAdded", "true"));

            XElement xeAlgorithmBlock;

            string moduleName;
            string moduleError;
            // A module whose ID has no name in the context is left out of the topology without any
            // log entry.
            foreach (ModuleInfoInTopMeta modInfo in tmInfo.ModInfoList)
            {
                // only modules with a known name are added to the xml
                if (cntxt.GetAlgorithmBlockName(modInfo.ModID, out moduleName) == QSM_RESULT.SUCCESS)
                {
                    // The block keeps the name resolved from the context and its ID in the same
                    // text form as the topology ID.
                    xeAlgorithmBlock = new XElement("Block", new XAttribute("name", moduleName), new XAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(modInfo.ModID)));
                    switch (modInfo.ModuleType)
                    {
                        case 1: //gain dependent; put in the xml file
                            xeAlgorithmBlock.SetAttributeValue("gain_dependant", "Yes");
                            break;
                        case 2: //dynamic module; put in the xml file
                            xeAlgorithmBlock.SetAttributeValue("dynamicModule", "true");
                            break;
                        case 0: //constant module instiated in every topology; do not put in the xml file
                            break;
                        // An unknown module type is logged, but the block is still added, with no
                        // type attribute, as for type 0.
                        default:
                            moduleError = string.Format("Unknonw Module Type{0} forund for Module: {1} [0x{2:X8}]while importing custom topologies from global acdb file.", modInfo.ModuleType, moduleName, modInfo.ModID);
                            QSMResult.LogError(moduleError, QSM_RESULT.ERROR_UNKNOWN);
                            break;
                    }
                    xeTopology.Add(xeAlgorithmBlock);
                }
            }

            // The TOPOLOGY element must be attached before the AREA is imported, so the area
            // definition receives the topology with its blocks.
            xeArea.Add(xeTopology);
            cntxt.AreaDefinitions.ImportOneAreaDefinition(xeArea);

            // Only the TOPOLOGY element's text is handed back, not the surrounding AREA.
            xmlTopologyDef = xeTopology.ToString();
            // The LINQ element is loaded into an XmlDocument because the context's custom topology
            // import takes an XmlNode. The reader is disposed when the using block exits.
            using (XmlReader reader = xeTopology.CreateReader())
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(reader);
                cntxt.ImportOneCustomTopologyDefinition(doc.DocumentElement);
                return QSM_RESULT.SUCCESS;
            }
        }
        #endregion

        #region    Definition manager API

        #region IADSPDefinitionManager, IWDSPDefinitionManager, IWHSDefinitionManager methods

        /// <summary>
        /// Get available pid list from module and data view definition
        /// </summary>
        /// <param name="ID">ID for a module, effect, device etc</param>
        /// <param name="pIDList">output list of available pid list</param>
        /// <returns>QSM result</returns>
        internal QSMResult GetParamList(DSP_TYPE dspType, uint ID, out List<uint> pIDList, ABDefinitionInputType idType = ABDefinitionInputType.MODULE, bool isRTC = false)
        {
            // Picks the module definition source by core: ADSP, WDSP and WHS each have their own
            // lookup. OpenDSP, RV and VV use the xDSP lookup only for workspace files at version
            // V8_OPENDSP_UX or later, and fall back to the ADSP lookup for older ones. Any other
            // DSP type leaves moduleDefinition null and goes on to the version-based lookup.
            pIDList = new List<uint>();
            QSMResult qsmResult = new QSMResult();

            IModuleDefinition moduleDefinition = null;
            if (dspType == DSP_TYPE.ADSP)
            {
                GetADSPModuleDefinition(ID, out moduleDefinition);
            }
            else if (dspType == DSP_TYPE.WDSP)
            {
                GetWDSPModuleDefinition(ID, out moduleDefinition);
            }
            else if (dspType == DSP_TYPE.WHS)
            {
                GetWHSModuleDefinition(ID, out moduleDefinition);
            }
            else if (dspType == DSP_TYPE.OpenDSP || dspType == DSP_TYPE.RV || dspType == DSP_TYPE.VV)
            {
                // Comparison is on the numeric workspace file version, so every version from
                // V8_OPENDSP_UX upward takes the xDSP path.
                if (WorkspaceFileVers >= (ushort)SESS_FILE_VERS_TYPE.WS_FILE_VERS_V8_OPENDSP_UX)
                    GetxDSPModuleDefinition(dspType, ID, out moduleDefinition);
                else
                    GetADSPModuleDefinition(ID, out moduleDefinition);
            }

            if (moduleDefinition != null)
            {
                foreach (IParamDefinition paramDef in moduleDefinition.ParamDefinitions)
                {
                    // Only parameters the tool may read (READ_WRITE or READ_ONLY) are listed;
                    // parameters with any other policy are skipped.
                    if (paramDef.ToolPolicy == TOOL_POLICY.READ_WRITE ||
                        paramDef.ToolPolicy == TOOL_POLICY.READ_ONLY)
                        pIDList.Add(paramDef.ParamId);
                }
                // Success is reported even when no parameter passes the policy filter, in which
                // case pIDList is empty.
                qsmResult.Code = QSM_RESULT.SUCCESS;
                return qsmResult;
            }
            uint? version = null;
            // Used when no module definition was found: the module version selects the plugin or
            // XML definition, and a failed version lookup is returned as is.
            qsmResult = GetModuleVersion(ID, out version);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                return qsmResult;
            }
            // A module with no version has no data view, so an INFO code is returned with an empty
            // list.
            if (!version.HasValue)
            {
                qsmResult.Code = QSM_RESULT.INFO_NO_DATAVIEW_FOR_A_MODULE;
                return qsmResult;
            }
            IList<uint> paramIdList = null;
            // Query the plugin manager first
            this.PluginManager.GetModuleDefinition(CALIBRATION_MODE.CM_RTCRTM, ID, version.Value, out paramIdList);
            // A non-null list means the plugin manager knows the module; it is copied into a new
            // List for the out parameter.
            if (paramIdList != null)
            {
                pIDList = new List<uint>(paramIdList);
            }
            else
            {
                // If not supported by the plugin manager, find them in XML
                QSM_RESULT result = m_XMLPredefContextMap.GetPIDListForANewAddedADSPModule(CALIBRATION_MODE.CM_RTCRTM, ID, out pIDList);
                // The XML lookup overwrites pIDList. Only its SUCCESS and
                // INFO_NO_DATAVIEW_FOR_A_MODULE codes are copied; any other code leaves qsmResult
                // as it was returned by GetModuleVersion.
                if (result == QSM_RESULT.INFO_NO_DATAVIEW_FOR_A_MODULE)
                    qsmResult.Code = QSM_RESULT.INFO_NO_DATAVIEW_FOR_A_MODULE;
                else if (result == QSM_RESULT.SUCCESS)
                    qsmResult.Code = QSM_RESULT.SUCCESS;
            }
            return qsmResult;
        }

        /// <summary>
        /// Retrive module direction for ADSP core
        /// </summary>
        /// <param name="ID">The module ID</param>
        /// <param name="dir">The module direction</param>        
        /// <returns>The QSM result</returns>
        public QSMResult GetADSPModuleDirection(uint ID, out DIRECTION dir)
        {
            // The result code is set only when the context lookup succeeds; otherwise the
            // default-constructed result is returned. dir is preset to UNKNOWN and then set by the
            // context.
            QSMResult qsmResult = new QSMResult();
            dir = DIRECTION.UNKNOWN;
            QSM_RESULT result = m_XMLPredefContextMap.GetADSPModuleDirection(ID, out dir);
            if (result == QSM_RESULT.SUCCESS)
                qsmResult.Code = QSM_RESULT.SUCCESS;
            return qsmResult;
        }

        /// <summary>  
        /// Retrive all module definitions 
        /// </summary>                        
        /// <returns>The QSM result</returns>
        public QSMResult GetAllModuleDefinitionsFromSession(DSP_TYPE dspType, out IList<IModuleDefinition> moduleList)
        {
            // Dispatches by core. Each of WDSP, ADSP and WHS is served only when its support flag
            // is set; otherwise an ERROR result with ERROR_DATA_NOT_FOUND is returned and
            // moduleList stays null. An unlisted DSP type returns the default result with a null
            // list.
            QSMResult qsmResult = new QSMResult();
            moduleList = null;

            if (dspType == DSP_TYPE.WDSP)
            {
                if (m_supportWDSP)
                    qsmResult = GetWDSPBlockList(out moduleList);
                else
                {
                    qsmResult = new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_DATA_NOT_FOUND, "ACDB does not support WDSP!");
                }
            }
            else if (dspType == DSP_TYPE.ADSP)
            {
                if (m_supportADSP)
                    qsmResult = GetADSPBlockList(out moduleList);
                else
                {
                    qsmResult = new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_DATA_NOT_FOUND, "ACDB does not support ADSP!");
                }
            }
            else if (dspType == DSP_TYPE.WHS)
            {
                if (m_supportWHS)
                    qsmResult = GetAllWHSModuleDefinitions(out moduleList);
                else
                {
                    qsmResult = new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_DATA_NOT_FOUND, "ACDB does not support WHS!");
                }
            }
            else if (dspType == DSP_TYPE.OpenDSP || dspType == DSP_TYPE.RV || dspType == DSP_TYPE.VV)
            {
                // Same workspace version rule as in GetParamList: older workspaces read the ADSP
                // block list for OpenDSP, RV and VV.
                if (WorkspaceFileVers >= (ushort)SESS_FILE_VERS_TYPE.WS_FILE_VERS_V8_OPENDSP_UX)
                    qsmResult = GetAllxDSPModuleDefinitions(dspType, out moduleList);
                else
                    qsmResult = GetADSPBlockList(out moduleList);
            }
            return qsmResult;
        }

        /// <summary>
        /// Update the module definition of the given core.
        /// </summary>
        /// <param name="actionType">see <c>ACTION_TYPE</c></param>
        /// <param name="moduleInfo">A <c>IModuleDefinition</c> object containing information about a block</param>
        /// <returns></returns>
        public QSMResult UpdateModuleDefinition(DSP_TYPE dspType, ACTION_TYPE actionType, IModuleDefinition moduleInfo)
        {
            // Forwards to the core-specific update. For a DSP type outside the listed ones,
            // nothing is updated and the default-constructed result is returned.
            QSMResult qsmResult = new QSMResult();

            if (dspType == DSP_TYPE.WDSP)
            {
                qsmResult = UpdateWDSPModuleDefinition(actionType, moduleInfo);
            }
            else if (dspType == DSP_TYPE.ADSP)
            {
                qsmResult = UpdateADSPModuleDefinition(actionType, moduleInfo);
            }
            else if (dspType == DSP_TYPE.WHS)
            {
                qsmResult = UpdateWHSModuleDefinition(actionType, moduleInfo);
            }
            else if (dspType == DSP_TYPE.OpenDSP || dspType == DSP_TYPE.RV || dspType == DSP_TYPE.VV)
            {
                qsmResult = UpdatexDSPModuleDefinition(dspType, actionType, moduleInfo);
            }

            return qsmResult;
        }


        /// <summary>
        /// Update ADSP topology definition list
        /// </summary>
        /// <param name="actionType">ADSP topology update action; see <c>ACTION_TYPE</c></param>
        /// <param name="topologyDef">ADSP topology definiton; see <c>TopologyDefinition</c></param>
        /// <returns>Qsm result</returns>
        public QSMResult UpdateTopologyDefinition(ACTION_TYPE actionType, ITopologyDefinition topologyDef)
        {
            // The result starts as INFO/SUCCESS with its message already built. On failure only
            // Code is replaced, so the type and message stay. topologyDef must not be null,
            // because its TopologyID is read to build the message.
            QSMResult result = new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS, "Successfully updated topology info for topology ID: " + topologyDef.TopologyID);
            QSM_RESULT qsmresult = m_XMLPredefContextMap.UpdateTopologyDefinition(actionType, topologyDef);
            if (qsmresult != QSM_RESULT.SUCCESS)
            {
                result.Code = qsmresult;
                return result;
            }
            return result;
        }

        /// <summary>
        /// Update ADSP topology definition list
        /// </summary>
        /// <param name="area">area of topology</param>
        /// <param name="actionType">ADSP topology update action; see <c>ACTION_TYPE</c></param>
        /// <param name="topologyDef">ADSP topology definiton; see <c>TopologyDefinition</c></param>
        /// <returns>Qsm result</returns>
        internal QSMResult UpdateAreaDefinition(AREA area, ACTION_TYPE actionType, ITopologyDefinition topologyDef)
        {
            // Same pattern as UpdateTopologyDefinition, except the context update is scoped to the
            // given area.
            QSMResult result = new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS, "Successfully updated topology info for topology ID: " + topologyDef.TopologyID);
            QSM_RESULT qsmresult = m_XMLPredefContextMap.UpdateAreaDefinition(area, actionType, topologyDef);
            if (qsmresult != QSM_RESULT.SUCCESS)
            {
                result.Code = qsmresult;
                return result;
            }
            return result;
        }
        #endregion

        #region Methods for GLOBAL


        /// <summary>
        /// Get PID vs Version from definitions
        /// </summary>
        /// <param name="pidsVersions">List of PID vs. Versions</param>
        internal void GetPIDsVersions(out Dictionary<uint, uint> pidsVersions)
        {
            // Callers get an empty dictionary when the context is null; otherwise the context
            // supplies the dictionary.
            pidsVersions = new Dictionary<uint, uint>();
            if (m_XMLPredefContextMap != null)
            {
                m_XMLPredefContextMap.GetAllPIDVersion(out pidsVersions);
            }
        }

        /// <summary>
        /// Get the list of pid versions per ACDB file
        /// </summary>
        /// <param name="pidsVersions">Dictionary containing version list keyed to ACDB file name</param>
        internal void GetPIDsVersions(out Dictionary<IACDBVersionInfo, Dictionary<uint, uint>> pidsVersions)
        {
            // This dictionary is keyed through DictionaryKeyComparer and receives a single entry:
            // the context's ACDB version info mapped to its PID/version table. Unlike the other
            // overload, this one reads the context without a null check.
            pidsVersions = new Dictionary<IACDBVersionInfo, Dictionary<uint, uint>>(new AcdbVersionInfo.DictionaryKeyComparer());
            Dictionary<uint, uint> tempDict;
            m_XMLPredefContextMap.GetAllPIDVersion(out tempDict);
            pidsVersions[m_XMLPredefContextMap.ACDBVerInfo] = tempDict;
        }

        /// <summary>
        /// Get pid definiton payload; this payload will be used with module stream command
        /// </summary>        
        /// <param name="PID">parameter ID</param>
        /// <param name="PIDVer">PID version</param>
        /// <param name="payload">Output payload</param>
        /// <returns>QSM result</returns>
        internal QSMResult GetPIDDefinitionDefaultPayload(
            uint PID, uint PIDVer,
            out byte[] payload)
        {
            payload = null;
            QSMResult qsmResult = new QSMResult();

            // The default payload is looked up by both PID and PID version. A non-success code
            // from the context becomes ERROR_DATA_NOT_FOUND with a logged message.
            QSM_RESULT result = m_XMLPredefContextMap.GetDefaultDataForNewAddedPID(PID, PIDVer, out payload);
            if (result == QSM_RESULT.SUCCESS)
            {
                qsmResult.Code = QSM_RESULT.SUCCESS;
                return qsmResult;
            }
            qsmResult.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "found no payload for pid: " + PID + " version: " + PIDVer);
            return qsmResult;
        }

        internal QSMResult GetCodecPIDDefinitionDefaultPayload(uint mid, uint PID,out byte[] payload)
        {
            payload = null;

            QSMResult qsmResult = new QSMResult();
            // Codec defaults are keyed by module ID and PID, without a PID version.
            QSM_RESULT result = m_XMLPredefContextMap.GetCodecDefaultDataForNewAddedPID(mid,PID, out payload);
            if (result == QSM_RESULT.SUCCESS)
            {
                qsmResult.Code = QSM_RESULT.SUCCESS;
                return qsmResult;
            }
            qsmResult.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "found no payload for pid: " + PID);
            return qsmResult;
        }

        /// <summary>
        /// Get algorithm block's name based on the algorithm block's ID.
        /// </summary>
        /// <param name="MID">The algorithm block's ID.</param>
        /// <param name="moduleName">The algorithm block's name.</param>
        /// <returns></returns>
        internal QSMResult GetAlgorithmBlockName(uint MID, out string moduleName)
        {
            QSMResult qsmResult = new QSMResult();
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;

            // On a successful lookup the name comes from the context and success is logged.
            result = m_XMLPredefContextMap.GetAlgorithmBlockName(MID, out moduleName);
            if (result == QSM_RESULT.SUCCESS)
            {
                qsmResult.LogSuccess();
                return qsmResult;
            }
            // On a miss the caller still gets a printable name: "MID_0x" plus the ID as eight
            // uppercase hex digits. For example, 0x10BEF gives "MID_0x00010BEF". The result is
            // still marked as an error.
            moduleName = string.Format("MID_0x{0:X8}", MID);
            qsmResult.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "Unable to find direction for AlgorithmBlock ID: " + ConverterUtils.ConvertIDUInt32ToStr(MID));

            return qsmResult;
        }

        /// <summary>
        /// Get parameter's name based on the parameter's ID.
        /// </summary>
        /// <param name="PID">The parameter's ID.</param>
        /// <param name="paramName">The parameter's name.</param>
        /// <returns></returns>
        internal QSMResult GetParamName(uint PID, out string paramName)
        {
            QSMResult qsmResult = new QSMResult();
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;

            // The name is taken from the OpenDSP PID table of the context.
            result = m_XMLPredefContextMap.GetOpenDSPPIDName(PID, out paramName);
            if (result == QSM_RESULT.SUCCESS)
            {
                qsmResult.LogSuccess();
                return qsmResult;
            }
            // Fallback name on a miss: "PID_0x" plus eight uppercase hex digits. For example, PID
            // 0x1F gives "PID_0x0000001F". The result is an error.
            paramName = string.Format("PID_0x{0:X8}", PID);
            qsmResult.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "Unable to find direction for AlgorithmBlock ID: " + ConverterUtils.ConvertIDUInt32ToStr(PID));

            return qsmResult;
        }

        /// <summary>
        /// Get all algorithm blocks directions.
        /// </summary>
        /// <param name="mid_directions">The output algorithm blocks' directions.</param>
        /// <returns></returns>
        internal QSMResult GetAllAlgorithmBlockDirections(out Dictionary<uint,DIRECTION> mid_directions)
        {
            mid_directions = new Dictionary<uint, DIRECTION>();
            QSMResult qsmResult = new QSMResult();
            // The context fills the dictionary passed by ref, and success is logged whatever it
            // adds, so an empty dictionary is still a success.
            m_XMLPredefContextMap.GetAllAlgorithmBlockDirections(ref mid_directions);            
            qsmResult.LogSuccess();
            return qsmResult;

        }

        /// <summary>  
        /// Retrive topology definition xml content
        /// </summary>
        /// <param name="area">area in which the topology is present</param>
        /// <param name="topologyID">topology ID</param>
        /// <param name="topologyDef">Topology definiton xml content</param>
        /// <returns>QSM result</returns>
        internal QSMResult GetTopologyDefinition(AREA area, uint topologyID, out TopologyDefinition topologyDef)
        {
            // Presetting the out value satisfies the compiler; the context call assigns it again.
            topologyDef = null;
            return m_XMLPredefContextMap.GetTopologyDefinition(area, topologyID, out topologyDef);
        }

        /// <summary>
        /// Retrive topology definition xml content
        /// </summary>
        /// <param name="area">area in which the topology is present</param>
        /// <param name="topologyID">topology ID</param>
        /// <param name="xmlTopologyDef">Topology definiton xml content</param>
        /// <returns>QSM result</returns>
        internal QSMResult GetTopologyDefinition(AREA area, uint topologyID, out string xmlTopologyDef)
        {
            // Returns the topology XML text for the area and ID; the result comes straight from
            // the context.
            xmlTopologyDef = null;
            return m_XMLPredefContextMap.GetTopologyDefinition(area, topologyID, out xmlTopologyDef);
        }

        internal QSMResult GetProcIDDefinitions(out XmlNode xmlTopologyDef)
        {
            // Forwards to the context, which supplies the processor ID definitions node.
            xmlTopologyDef = null;
            return m_XMLPredefContextMap.GetProcIDDefinitions(out xmlTopologyDef);
        }

        /// <summary>  
        /// Retrive rotuer topology definiton for rtc DSPs.
        /// </summary>
        /// <param name="topologyID">FWK_RTC_FLUENCE_RX_TOPOLOGY/FWK_RTC_FLUENCE_TX_TOPOLOGY</param>
        /// <param name="xmlTopologyDef">Topology definiton xml content</param>
        /// <returns>QSM result</returns>
        internal QSMResult GetTopologyDefinitionRtc(uint topologyID, out string xmlTopologyDef)
        {
            // Router topology lookup for RTC DSPs is keyed by topology ID alone, with no area.
            xmlTopologyDef = null;
            return m_XMLPredefContextMap.GetTopologyDefinitionRtc(topologyID, out xmlTopologyDef);
        }

        /// <summary>
        /// Gets the list of areas and their definitions
        /// </summary>
        /// <param name="areaListNode">list of areas and their definitions</param>
        /// <returns>QSM result</returns>
        internal QSM_RESULT GetAllAreaDefinitions(out XmlNode areaListNode)
        {
            // Returns the context's area list node and its QSM_RESULT code without wrapping them.
            return m_XMLPredefContextMap.GetAllAreaDefinitions(out areaListNode);
        }

        /// <summary>
        /// Update open DSP area definition list
        /// </summary>
        /// <param name="areaDefinitionsNodesList">List of xml nodes containing area definitions,
        /// e.g. areaNode1, areaNode2, ... (all these are retrived from new open dsp acdb data)</param>
        /// <returns>QSM result</returns>
        internal QSM_RESULT UpdateOpenDSPAreaDefinitions(List<XmlNode> areaDefinitionsNodesList)
        {
            QSM_RESULT qsmResult = QSM_RESULT.SUCCESS;
            // Any non-success code from the context is passed through unchanged, so the wrapper
            // returns exactly the context's code.
            QSM_RESULT result = m_XMLPredefContextMap.UpdateOpenDSPAreaDefinitions(areaDefinitionsNodesList);
            if (result != QSM_RESULT.SUCCESS)
            {
                qsmResult = result;
            }
            return qsmResult;
        }

        /// <summary>
        /// Gets the list of all topology definitions from the topology xml file opened
        /// </summary>
        /// <param name="topologyListNode">List of all topology definitions</param>
        /// <returns>QSM result</returns>
        internal QSM_RESULT GetAllTopologiesDefinitions(out XmlNode topologyListNode)
        {
            // Forwards with the extra argument set to true; the node holds every topology
            // definition known to the context.
            return m_XMLPredefContextMap.GetAllTopologiesDefinitions(out topologyListNode, true);
        }

        /// <summary>
        /// Get all topology definitions
        /// </summary>
        /// <param name="topologyList">List of topology definitions</param>
        /// <returns>QSM result</returns>
        internal QSM_RESULT GetAllTopologyDefinitions(out IList<ITopologyDefinition> topologyList)
        {
            // Returns typed topology definitions rather than an XML node.
            return m_XMLPredefContextMap.GetAllTopologyDefinitions(out topologyList);
        }

        /// <summary>
        /// Update open DSP topology definition list
        /// </summary>
        /// <param name="topologyDefinitionsNodesList">List of xml nodes containing topology definitions,
        /// e.g. topologyNode1, topologyNode2, ... (all these are retrived from new open dsp acdb data)</param>
        /// <returns>QSM result</returns>
        internal QSM_RESULT UpdateOpenDSPTopologyDefinitions(List<XmlNode> topologyDefinitionsNodesList)
        {
            QSM_RESULT qsmResult = QSM_RESULT.SUCCESS;
            // Passes the context's code through, as UpdateOpenDSPAreaDefinitions does for areas.
            QSM_RESULT result = m_XMLPredefContextMap.UpdateOpenDSPTopologyDefinitions(topologyDefinitionsNodesList);
            if (result != QSM_RESULT.SUCCESS)
            {
                qsmResult = result;
            }
            return qsmResult;
        }


        #endregion

        internal QSM_RESULT GetAllBlockDefinitions(out XmlNode blockListNode)
        {
            // Direct pass-through to the context's block list node.
            return m_XMLPredefContextMap.GetAllBlockDefinitions(out blockListNode);
        }

        internal QSM_RESULT GetAllBlockDefinitionsComplete(out XmlNode blockListNode)
        {
            // Pass-through to the context's complete variant of the block definitions node.
            return m_XMLPredefContextMap.GetAllBlockDefinitionsComplete(out blockListNode);
        }

        #endregion
    }
}
