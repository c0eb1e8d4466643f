/*
 * Answers topology queries and forwards module, topology and definition edits, all for the shared
 * m_XMLPredefContextMap. The query methods fetch a TopologyDefinition through
 * GetTopologyDefinition and filter its module list by module ID and vocoder module type. Most
 * other methods hand their arguments straight to m_XMLPredefContextMap and turn its QSM_RESULT
 * into a QSM_RESULT or a QSMResult. GetDSPModuleDesignerInfo picks designer XML from the file's
 * version numbers. Dispose releases the name database, the context map and the plugin manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using ResourcesLibrary;
using obviro.mm.avt.FeaturePluginHost;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS
{
    internal partial class DefinitionsManager : IADSPDefinitionManager, ISWPDefinitions, IVocoderLibDef, INameDB, IDisposable, IWDSPDefinitionManager, IWHSDefinitionsManager
    {
        /// <summary>
        /// Returns the module IDs of one topology, split by type: with isGaindependentTable set it
        /// keeps only SW modules, otherwise it keeps every module whose type is not SW. The list is
        /// always non-null: it is empty when the topology lookup fails, and that failure code is
        /// returned to the caller.
        /// </summary>
        internal QSM_RESULT GetModuleList(AREA area, uint topoID, bool isGaindependentTable, out List<uint> moduleList)
        {
            // Created before the lookup so that every early return still hands the caller an empty
            // list rather than null.
            moduleList = new List<uint>();
            TopologyDefinition topologyDef = null;

            QSMResult result = GetTopologyDefinition(area, topoID, out topologyDef);
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                return result.Code;
            }

            // A successful lookup that yields no definition leaves the list empty and still
            // returns SUCCESS.
            if (topologyDef != null)
            {
                if (isGaindependentTable)
                {
                    moduleList.AddRange(from item in topologyDef.ModuleList
                                        where item.VocoderModuleType == VOCODER_MODULE_TYPE.SW
                                        select item.ModuleId);
                }
                else
                {
                    // This is the exact complement of the SW filter above, so SW_DYNAMIC and
                    // POST_PROC modules land here, unlike the instance overload below, which sends
                    // SW_DYNAMIC to both sides.
                    moduleList.AddRange(from item in topologyDef.ModuleList
                                        where !(item.VocoderModuleType == VOCODER_MODULE_TYPE.SW)
                                        select item.ModuleId);
                }
            }

            return result.Code;
        }

        /// <summary>
        /// Collects the instance ID of every topology entry whose module ID equals mID, whatever
        /// its type. A module placed several times gives one entry per placement, e.g. module 0x10
        /// at instances 1 and 2 gives [1, 2]. The list is empty, never null, when the lookup fails.
        /// </summary>
        internal QSM_RESULT GetInstanceList(AREA area, uint topoID, uint mID, out List<uint> instanceList)
        {
            instanceList = new List<uint>();

            TopologyDefinition topologyDef = null;

            QSMResult result = GetTopologyDefinition(area, topoID, out topologyDef);
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                return result.Code;
            }

            if (topologyDef != null)
            {
                instanceList.AddRange(from item in topologyDef.ModuleList
                                      where item.ModuleId == mID
                                      select (uint)item.InstanceId.Value);
            }
            return result.Code;
        }

        /// <summary>
        /// Like the overload above, but filtered by type: the gain-dependent side takes SW and
        /// SW_DYNAMIC, and the other side takes POST_PROC and SW_DYNAMIC. SW_DYNAMIC instances
        /// therefore appear in both lists, and any other type appears in neither. Example: SW at
        /// instance 1, SW_DYNAMIC at 2 and POST_PROC at 3 give [1, 2] when true and [2, 3] when
        /// false.
        /// </summary>
        internal QSM_RESULT GetInstanceList(AREA area, uint topoID, uint mID, bool isGaindependentTable, out List<uint> instanceList)
        {
            instanceList = new List<uint>();

            TopologyDefinition topologyDef = null;

            QSMResult result = GetTopologyDefinition(area, topoID, out topologyDef);
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                return result.Code;
            }

            if (topologyDef != null)
            {
                if (isGaindependentTable)
                {
                    instanceList.AddRange(from item in topologyDef.ModuleList
                                          where
                                              (item.ModuleId == mID && (item.VocoderModuleType == VOCODER_MODULE_TYPE.SW || item.VocoderModuleType == VOCODER_MODULE_TYPE.SW_DYNAMIC))
                                          select (uint)item.InstanceId.Value);
                }
                else
                {
                    instanceList.AddRange(from item in topologyDef.ModuleList
                                          where
                                              (item.ModuleId == mID &&
                                               (item.VocoderModuleType == VOCODER_MODULE_TYPE.POST_PROC || item.VocoderModuleType == VOCODER_MODULE_TYPE.SW_DYNAMIC))
                                          select (uint)item.InstanceId.Value);
                }
            }
            return result.Code;
        }

        /// <summary>
        /// Finds the INDEX entry under the "INDEX_LIST" definition that matches the table index
        /// kind, and returns the IDs it lists. Returns null when that definition lookup fails or
        /// the kind has no mapped name. Otherwise it returns a list, which may be empty.
        /// </summary>
        private List<uint> GetSupportedIndicesList(TABLE_INDEX_INFO index)
        {
            List<uint> supportedIndicesList = new List<uint>();
            XmlNode indexListNode = null;

            QSM_RESULT result = GetAnyDefinition("INDEX_LIST", out indexListNode);

            if (result == QSM_RESULT.SUCCESS)
            {
                string indexStr = "";
                switch (index.TableIndex)
                {
                    case TABLE_INDEX.SAMPLERATE:
                        indexStr = "Samplerate";
                        break;
                    case TABLE_INDEX.APPTYPE:
                        indexStr = "ApplicationType";
                        break;
                    case TABLE_INDEX.NETWORK:
                        indexStr = "Network";
                        break;
                    case TABLE_INDEX.VOICE_SAMPLERATE_TX:
                    // The TX and RX voice sample rates share one list, so both return the same
                    // IDs.
                    case TABLE_INDEX.VOICE_SAMPLERATE_RX:
                        indexStr = "VocSamplerate";
                        break;
                    // Any other kind leaves indexStr empty, which skips the lookup and makes the
                    // method return null.
                    default:
                        break;
                }

                if (!indexStr.Equals(""))
                {
                    // Looks up the child list named for this index, e.g. "Samplerate", and adds
                    // one ID per element child, parsed from its "ID" attribute.
                    XmlNode singleIndexListNode = indexListNode.SelectSingleNode(ConverterUtils.GetXmlPath("INDEX", "name", indexStr));
                    foreach (XmlNode indexNode in singleIndexListNode)
                    {
                        // Whitespace and comment nodes among the children are skipped, so only
                        // element children are read for an "ID" attribute.
                        if (indexNode.NodeType != XmlNodeType.Element)
                            continue;
                        supportedIndicesList.Add(ConverterUtils.ConvertIDStrToUInt32(indexNode.Attributes["ID"].Value));
                    }
                    return supportedIndicesList;
                }
            }

            return null;
        }

        /// <summary>
        /// The name database, the context map and the plugin manager are disposed, while the
        /// vocoder library map is only emptied. Each is null-checked, so Dispose also works on an
        /// instance whose members were never created.
        /// </summary>
        public void Dispose()
        {
            if (m_NameDB != null)
            {
                m_NameDB.Dispose();
            }
            if (m_XMLPredefContextMap != null)
            {
                m_XMLPredefContextMap.Dispose();
            }
            if (m_VocoderLibMap != null)
            {
                m_VocoderLibMap.Clear();
            }
            if (PluginManager != null)
            {
                PluginManager.Dispose();
            }
        }

        /// <summary>
        /// Passes the request to the context map. Without a map it returns ERROR_DATA_NOT_FOUND and
        /// leaves sourceMIDList as the caller passed it.
        /// </summary>
        internal QSM_RESULT GetSimilarModules(uint sourceMID, ref List<uint> sourceMIDList)
        {
            if (m_XMLPredefContextMap != null)
            {
                return m_XMLPredefContextMap.GetSimilarModules(sourceMID, ref sourceMIDList);
            }
            return QSM_RESULT.ERROR_DATA_NOT_FOUND;
        }

        /// <summary>
        /// Forwards to the fuller overload with null as its third argument.
        /// </summary>
        internal QSM_RESULT GenerateCombinationsToAdd(IACDBFileManager acdbFileManger, DeviceProperties deviceInfo, GlobalPropertyInfo glblProperties, TableDefinition tableDefinition, out Dictionary<PrimaryIndices, List<SecondaryIndices>> newIndices)
        {
            return GenerateCombinationsToAdd(acdbFileManger, deviceInfo, null, glblProperties, tableDefinition, out newIndices);
        }

        /// <summary>
        /// Only ERROR_DATA_NOT_FOUND from the map becomes an error result. Every other code is
        /// logged as success, and volumeModuleType holds whatever the map left in it.
        /// </summary>
        internal QSMResult GetVolumeModuleType(uint MID, uint TableID, ref global::obviro.mm.avt.FeaturePluginHost.VOLUME_MODULE_TYPE volumeModuleType)
        {
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;
            result = m_XMLPredefContextMap.GetVolumeModuleType(MID, TableID, ref volumeModuleType);
            QSMResult qsmResult = new QSMResult();
            if (result == QSM_RESULT.ERROR_DATA_NOT_FOUND)
            {
                qsmResult.LogError(result);
                return qsmResult;
            }
            qsmResult.LogSuccess();
            return qsmResult;
        }

        /// <summary>
        /// Any failure from the map is reported as ERROR_DATA_NOT_FOUND, with the module ID
        /// formatted by ConvertIDUInt32ToStr in the message. The map's own code is dropped.
        /// </summary>
        internal QSMResult GetADSPModuleDefinition(uint moduleId, out string moduleDefXmlStr)
        {
            QSMResult ret = new QSMResult();
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;
            moduleDefXmlStr = null;
            result = m_XMLPredefContextMap.GetADSPModuleDefinition(moduleId, out moduleDefXmlStr);
            if (result == QSM_RESULT.SUCCESS)
            {
                ret.LogSuccess();
                return ret;
            }
            else
            {
                ret.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "Unable to find definition for AlgorithmBlock ID: " + ConverterUtils.ConvertIDUInt32ToStr(moduleId));
                return ret;
            }
        }

        #region IADSPDefinitionManager Members


        /// <summary>
        /// Works like GetADSPModuleDefinition but for interface definitions: any non-success
        /// becomes ERROR_DATA_NOT_FOUND, with the interface ID in the message.
        /// </summary>
        public QSMResult GetInterfaceDefinition(uint interfaceId, out string interfaceDefXmlStr)
        {
            QSMResult ret = new QSMResult();
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;
            interfaceDefXmlStr = null;
            result = m_XMLPredefContextMap.GetInterfaceDefinition(interfaceId, out interfaceDefXmlStr);
            if (result == QSM_RESULT.SUCCESS)
            {
                ret.LogSuccess();
                return ret;
            }
            else
            {
                ret.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "Unable to find definition for Interface ID: " + ConverterUtils.ConvertIDUInt32ToStr(interfaceId));
                return ret;
            }
        }

        /// <summary>
        /// The version stays null unless the map sets it, and any failure is reported as
        /// ERROR_DATA_NOT_FOUND.
        /// </summary>
        internal QSMResult GetModuleVersion(uint blockID, out uint? moduleVersion)
        {
            QSMResult ret = new QSMResult();
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;
            moduleVersion = null;
            result = m_XMLPredefContextMap.GetModuleVersion(blockID, out moduleVersion);
            if (result == QSM_RESULT.SUCCESS)
            {
                ret.LogSuccess();
                return ret;
            }
            else
            {
                ret.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "Unable to find module version for module ID: " + ConverterUtils.ConvertIDUInt32ToStr(blockID));
                return ret;
            }
        }

        /// <summary>
        /// The result starts at SUCCESS and takes the map's code only when that code differs, so
        /// the net effect is to return the map's code unchanged. The QSM_RESULT wrappers below
        /// follow the same pattern.
        /// </summary>
        internal QSM_RESULT RemoveUnsupportedModules(DSP_TYPE dspType, List<uint> unsuptedMIDList)
        {
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            QSM_RESULT tempResult = m_XMLPredefContextMap.RemoveUnsupportedModules(dspType, unsuptedMIDList);

            if (tempResult != QSM_RESULT.SUCCESS)
            {
                result = tempResult;
            }

            return result;
        }

        /// <summary>
        /// Unlike the definition getters above, this QSMResult wrapper and those after it keep the
        /// map's own failure code in LogError rather than replacing it.
        /// </summary>
        internal QSMResult RemoveModuleFromAreaAndTopologyList(DSP_TYPE type, uint mid)
        {
            QSMResult result = new QSMResult();
            QSM_RESULT result1 = m_XMLPredefContextMap.RemoveModuleFromAreaAndTopologyList(type, mid);

            if (result1 != QSM_RESULT.SUCCESS)
            {
                result.LogError(result1);
                return result;
            }

            result.LogSuccess();
            return result;
        }

        /// <summary>
        /// Passes a single instance-ID change for one module within one topology to the map and
        /// reports the map's code.
        /// </summary>
        internal QSMResult ModifyModuleInstanceIdsForATopology(uint topologyId, uint moduleId, uint oldInstanceId, uint newInstanceId)
        {
            QSMResult qsmResult = new QSMResult();

            QSM_RESULT result = m_XMLPredefContextMap.ModifyModuleInstanceIdsForATopology(topologyId, moduleId, oldInstanceId, newInstanceId);

            if (result != QSM_RESULT.SUCCESS)
            {
                qsmResult.LogError(result);
                return qsmResult;
            }

            qsmResult.LogSuccess();
            return qsmResult;
        }

        /// <summary>
        /// Swaps the module toDeleteMid for toAddMid in the area and topology lists.
        /// isInstanceSupported goes to the map unchanged.
        /// </summary>
        internal QSMResult ReplaceModuleFromAreaAndTopologyList(bool isInstanceSupported, uint toDeleteMid, IModuleDefinition toAddMid)
        {
            QSMResult result = new QSMResult();
            QSM_RESULT result1 = m_XMLPredefContextMap.ReplaceModuleFromAreaAndTopologyList(isInstanceSupported, toDeleteMid, toAddMid);

            if (result1 != QSM_RESULT.SUCCESS)
            {
                result.LogError(result1);
                return result;
            }

            result.LogSuccess();
            return result;
        }

        /// <summary>
        /// A null instanceId is passed to the map as is, and the map decides how to place the
        /// module.
        /// </summary>
        internal QSMResult AddModuleToAreaAndTopologyList(uint topologyId, IModuleDefinition toAddModDef, ushort? instanceId)
        {
            QSMResult result = new QSMResult();
            QSM_RESULT result1 = m_XMLPredefContextMap.AddModuleToAreaAndTopologyList(topologyId, toAddModDef, instanceId);

            if (result1 != QSM_RESULT.SUCCESS)
            {
                result.LogError(result1);
                return result;
            }

            result.LogSuccess();
            return result;
        }

        internal QSMResult ReplaceTopIdInAreaTopologyList(uint existingTopId, uint newTopId)
        {
            QSMResult result = new QSMResult();
            QSM_RESULT result1 = m_XMLPredefContextMap.ReplaceTopIdInAreaTopologyList(existingTopId, newTopId);

            if (result1 != QSM_RESULT.SUCCESS)
            {
                result.LogError(result1);
                return result;
            }

            result.LogSuccess();
            return result;
        }

        /// <summary>
        /// Renames the topology with ID TopId, and wraps any failure code from the map in the
        /// result.
        /// </summary>
        internal QSMResult ReplaceTopNameInAreaTopologyList(uint TopId, string newTopName)
        {
            var result = new QSMResult();
            var output = m_XMLPredefContextMap.ReplaceTopNameInAreaTopologyList(TopId, newTopName);

            if (output != QSM_RESULT.SUCCESS)
            {
                result.LogError(output);
                return result;
            }

            result.LogSuccess();
            return result;
        }

        /// <summary>
        /// Hands both topology IDs, the new module definition and the existing module ID to the map
        /// in one call.
        /// </summary>
        internal QSMResult AppendNewTopologyInAreaTopoList(uint existingTopId, uint newTopId, IModuleDefinition newModuleDef, uint existingModId)
        {
            QSMResult result = new QSMResult();
            QSM_RESULT result1 = m_XMLPredefContextMap.AppendNewTopologyInAreaTopoList(existingTopId, newTopId, newModuleDef, existingModId);

            if (result1 != QSM_RESULT.SUCCESS)
            {
                result.LogError(result1);
                return result;
            }

            result.LogSuccess();
            return result;
        }

        internal QSM_RESULT ReplaceModule(DSP_TYPE dspType, uint oldMID, XmlNode newModXmlDef)
        {
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            QSM_RESULT tempResult = m_XMLPredefContextMap.ReplaceModule(dspType, oldMID, newModXmlDef);

            if (tempResult != QSM_RESULT.SUCCESS)
            {
                result = tempResult;
            }

            return result;
        }

        internal QSM_RESULT AddModule(DSP_TYPE dspType, XmlNode newModXmlDef)
        {
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            QSM_RESULT tempResult = m_XMLPredefContextMap.AddModule(dspType, newModXmlDef);

            if (tempResult != QSM_RESULT.SUCCESS)
            {
                result = tempResult;
            }

            return result;
        }

        internal QSM_RESULT AddModule(DSP_TYPE dspType, IModuleDefinition newModDef)
        {
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            QSM_RESULT tempResult = m_XMLPredefContextMap.AddModule(dspType, newModDef);

            if (tempResult != QSM_RESULT.SUCCESS)
            {
                result = tempResult;
            }

            return result;
        }

        /// <summary>
        /// The map receives the whole topology-ID-to-version dictionary, and its code comes back
        /// unchanged.
        /// </summary>
        internal QSM_RESULT UpdateTopologyVersion(Dictionary<uint, uint> topID_version_map)
        {
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            QSM_RESULT tempResult = m_XMLPredefContextMap.UpdateTopologyVersion(topID_version_map);

            if (tempResult != QSM_RESULT.SUCCESS)
            {
                result = tempResult;
            }
            return result;
        }

        internal QSM_RESULT AddNewTopology(XmlNode newModXmlDef, AREA areaType)
        {
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            QSM_RESULT tempResult = m_XMLPredefContextMap.AddNewTopology(newModXmlDef, areaType);

            if (tempResult != QSM_RESULT.SUCCESS)
            {
                result = tempResult;
            }

            return result;
        }

        /// <summary>
        /// Takes the same ID-to-version dictionary as UpdateTopologyVersion and returns the map's
        /// code.
        /// </summary>
        internal QSM_RESULT RemoveTopology(Dictionary<uint, uint> topID_version_map)
        {
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            QSM_RESULT tempResult = m_XMLPredefContextMap.RemoveTopology(topID_version_map);

            if (tempResult != QSM_RESULT.SUCCESS)
            {
                result = tempResult;
            }
            return result;
        }

        internal QSM_RESULT RemoveABViewIDInTopologies()
        {
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            QSM_RESULT tempResult = m_XMLPredefContextMap.RemoveABViewIDInTopologies();

            if (tempResult != QSM_RESULT.SUCCESS)
            {
                result = tempResult;
            }
            return result;
        }

        internal QSM_RESULT AddAreaDefinition(XmlNode newAreaXmlDef)
        {
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            QSM_RESULT tempResult = m_XMLPredefContextMap.AddAreaDefinition(newAreaXmlDef);

            if (tempResult != QSM_RESULT.SUCCESS)
            {
                result = tempResult;
            }

            return result;
        }

        /// <summary>
        /// Parameter definitions are stored through the map's interface-definition calls. The
        /// remove and replace methods below map the same way.
        /// </summary>
        internal QSM_RESULT AddParameterDefinition(DSP_TYPE dspType, XmlNode newParamXmlDef)
        {
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            QSM_RESULT tempResult = m_XMLPredefContextMap.AddInterfaceDefinitions(dspType, newParamXmlDef);

            if (tempResult != QSM_RESULT.SUCCESS)
            {
                result = tempResult;
            }

            return result;
        }

        internal QSM_RESULT RemoveParameterDefinition(DSP_TYPE dspType, uint interfaceID)
        {
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            QSM_RESULT tempResult = m_XMLPredefContextMap.RemoveInterfaceDefinitions(dspType, interfaceID);

            if (tempResult != QSM_RESULT.SUCCESS)
            {
                result = tempResult;
            }

            return result;
        }

        internal QSM_RESULT ReplaceParameterDefinition(DSP_TYPE dspType, XmlNode newParamXmlDef)
        {
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            QSM_RESULT tempResult = m_XMLPredefContextMap.ReplaceInterfaceDefinitions(dspType, newParamXmlDef);

            if (tempResult != QSM_RESULT.SUCCESS)
            {
                result = tempResult;
            }

            return result;
        }

        /// <summary>
        /// For AMDB files, looks up the version and info nodes by the file's major and minor
        /// numbers. If both are missing, it tries version 1.0 instead. For other files, it matches
        /// the version node in the map's XmlPredefVersionsInfo by major, minor and revision, then
        /// fetches the info node. Success is logged only when both nodes are found. Any other
        /// outcome returns the result without LogSuccess or LogError.
        /// </summary>
        internal QSMResult GetDSPModuleDesignerInfo(IACDBFileInfo acdbFileInfo, out XmlNode dspDesignerVersionInfoNode, out XmlNode dspDesignerInfoNode)
        {
            QSMResult result = new QSMResult();
            dspDesignerInfoNode = null;
            dspDesignerVersionInfoNode = null;
            try
            {
                if (acdbFileInfo.FileType == FILE_CATEGORY.AMDB)
                {
                    dspDesignerInfoNode = null;
                    uint ver = acdbFileInfo.VersionInfo.Major;
                    uint rev = acdbFileInfo.VersionInfo.Minor;

                    // The minor value is passed first and the major second, here and in every
                    // lookup below.
                    dspDesignerVersionInfoNode = XmlResourcesUtility.GetAMDBDefinitionVersionInfo(rev.ToString(), ver.ToString());
                    dspDesignerInfoNode = XmlResourcesUtility.GetAMDBDefinitionInfo(rev.ToString(), ver.ToString());

                    // The 1.0 fallback runs only when both nodes are missing. If just one was
                    // found, no fallback is tried, and the final check leaves success unlogged.
                    if (dspDesignerInfoNode == null && dspDesignerVersionInfoNode == null)
                    {
                        ver = 1;
                        rev = 0;

                        dspDesignerVersionInfoNode = XmlResourcesUtility.GetAMDBDefinitionVersionInfo(rev.ToString(), ver.ToString());
                        dspDesignerInfoNode = XmlResourcesUtility.GetAMDBDefinitionInfo(rev.ToString(), ver.ToString());
                    }
                }
                else
                {
                    // Without a context map both nodes stay null, so no success is logged.
                    if (m_XMLPredefContextMap != null)
                    {
                        dspDesignerVersionInfoNode =
                            XmlResourcesUtility.GetAMDBDefinitionVersionInfo(m_XMLPredefContextMap.XmlPredefVersionsInfo,
                            acdbFileInfo.VersionInfo.Major.ToString(),
                            acdbFileInfo.VersionInfo.Minor.ToString(),
                            acdbFileInfo.VersionInfo.Revision.ToString());

                        if (dspDesignerVersionInfoNode != null)
                        {
                            // The info lookup uses the major and minor attributes of the matched
                            // version node, not the raw file numbers.
                            string rev = dspDesignerVersionInfoNode.Attributes["minor"].Value;
                            string ver = dspDesignerVersionInfoNode.Attributes["major"].Value;
                            dspDesignerInfoNode = XmlResourcesUtility.GetAMDBDefinitionInfo(rev, ver);
                        }
                    }
                }

                if (dspDesignerInfoNode != null && dspDesignerVersionInfoNode != null)
                {
                    result.LogSuccess();
                }
            }
            catch
            {
                // Only the info node is cleared. The version node keeps any value it received
                // before the exception.
                dspDesignerInfoNode = null;
                result.LogError(QSM_RESULT.ERROR_XML_DEFINITIONS_NOT_FOUND);
            }
            return result;
        }

        /// <summary>
        /// updateTopDef is passed to the map unchanged, and the map's code is returned.
        /// </summary>
        internal QSM_RESULT UpdateModuleVersion(DSP_TYPE dspType, uint oldMID, XmlNode newModXmlDef, bool updateTopDef)
        {
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            QSM_RESULT tempResult = m_XMLPredefContextMap.UpdateModuleVersion(dspType, oldMID, newModXmlDef, updateTopDef);

            if (tempResult != QSM_RESULT.SUCCESS)
            {
                result = tempResult;
            }
            return result;
        }

        internal QSM_RESULT UpdateModuleName(DSP_TYPE dspType, uint mID, string moduleName)
        {
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            QSM_RESULT tempResult = m_XMLPredefContextMap.UpdateModuleName(dspType, mID, moduleName);
            if (tempResult != QSM_RESULT.SUCCESS)
            {
                result = tempResult;
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Direct pass-through with no result translation.
        /// </summary>
        internal QSM_RESULT GetAllAbViewDefinitions(out XmlNode abViewList)
        {
            return m_XMLPredefContextMap.GetAllAbViewDefinitions(out abViewList);
        }

        /// <summary>
        /// SW modules are looked up through the map's call for newly added ADSP modules, which
        /// takes no DSP type. Every other DSP type goes through the XDsp lookup with dspType. Any
        /// failure leaves pIDList null and returns ERROR_DATA_NOT_FOUND.
        /// </summary>
        internal QSMResult GetPIDListForACustomModule(CALIBRATION_MODE mode, DSP_TYPE dspType, uint mID, out IList<uint> pIDList)
        {
            QSMResult ret = new QSMResult();

            pIDList = null;

            if (dspType == DSP_TYPE.SW)
            {
                List<uint> tmpPIDs;
                QSM_RESULT result = m_XMLPredefContextMap.GetPIDListForANewAddedADSPModule(mode, mID, out tmpPIDs);
                if (result == QSM_RESULT.SUCCESS)
                {
                    pIDList = tmpPIDs;
                    ret.LogSuccess();
                    return ret;
                }
            }
            else
            {
                List<uint> tmpPIDs;
                QSM_RESULT result = m_XMLPredefContextMap.GetPIDListForAXDspModule(mode, dspType, mID, out tmpPIDs);
                if (result == QSM_RESULT.SUCCESS)
                {
                    pIDList = tmpPIDs;
                    ret.LogSuccess();
                    return ret;
                }
            }

            // The module ID is printed as eight hex digits, e.g. 0x1A appears as "0x0000001A".
            ret.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "Unable to find PID list for the new module: 0x" + mID.ToString("X8") + " !");
            return ret;
        }

        /// <summary>
        /// Builds a map from channel ID to name out of the children of "CHANNEL_TYPE_LIST". The
        /// first child that lacks either attribute stops the loop with an error, and the dictionary
        /// keeps the entries added before it.
        /// </summary>
        internal QSMResult GetChannelMappings(out Dictionary<uint, string> channelMappings)
        {
            channelMappings = new Dictionary<uint, string>();
            XmlNode mappingListNode = m_XMLPredefContextMap.GetAnyXMLDefinition("CHANNEL_TYPE_LIST");

            foreach (XmlNode item in mappingListNode.ChildNodes)
            {
                if ((item.Attributes["ID"] != null) && (item.Attributes["name"] != null))
                {
                    string id = item.Attributes["ID"].Value;
                    string type = item.Attributes["name"].Value;

                    // The ID text is converted with ConvertIDStrToUInt32. A repeated ID makes
                    // Dictionary.Add throw ArgumentException.
                    channelMappings.Add(ConverterUtils.ConvertIDStrToUInt32(id), type);
                }
                else
                {
                    return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_XML_DEFINITIONS_NOT_FOUND, "Failed to get Channel mappings");
                }
            }

            // Success is returned with the INFO result type and the SUCCESS code.
            return new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS, "Got Channel mappings");
        }

    }
}
