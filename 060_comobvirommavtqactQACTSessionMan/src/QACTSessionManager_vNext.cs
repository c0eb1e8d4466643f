/*
 * Answers name, index and definition queries by forwarding them to the shared m_definitionsManager
 * and m_qwspFileManager fields and reshaping their answers. Parameter and module name lookups try
 * several definition sources in a fixed order and end with a hex placeholder name if none of them
 * knows the ID. Conversions between raw ID arrays and primary/secondary index sets go through a
 * chunk mapping profile picked by table ID. For six table IDs that profile also needs an ACDB file
 * version, a vocoder library and a module type map, which are fetched first. Most public methods
 * wrap a QSM_RESULT code into a QSMResult with a logged message, while a few pass the code back as
 * is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using obviro.mm.avt.UtilityLib;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using System.Resources;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using ResourcesLibrary;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    partial class QACTSessionManager : 
        IACDBDataValidator,
        IModuleDiscoveryDataProcessor, 
        IQACTSessionManager,
        IACDBDataProcessor,
        IAMDBDataProcessor,
        IBatchcopyDataProcessor,
        ICodecDataProcessor,
        IConversionWizardDataProcessor,
        IDefinitionsProvider,
        IDeviceDesignerDataProcessor,
        IDisposable,
        IWHSDeviceDesignerDataProcessor,
        IDiffMergeDataProcessor,
        IMetaInfoDataProcessor,
        IOpenDSPDataProcessor,
        ISystemDefaultDataProcessor,
        IWHSDataProcessor
    {
        /// <summary>
        /// Tries the plugin manager, then the definitions manager, then the WHS module definitions,
        /// then the WDSP block list, stopping at the first that knows paramID. A hit in either
        /// module list returns SUCCESS at once. If nothing matches, indexName still gets a
        /// placeholder label, but the failing code from the last source is returned, so callers can
        /// show the label and still see the lookup failed.
        /// </summary>
        private QSM_RESULT GetParamName(UInt32 paramID, out string indexName)
        {
            QSMResult retVal;
            IList<IModuleDefinition> moduleDefIntfList;
            

            retVal = m_definitionsManager.PluginManager.GetParamName(paramID, out indexName);
            if (retVal.Code != QSM_RESULT.SUCCESS)
            {
                retVal = m_definitionsManager.GetParamName(paramID, out indexName);
            }

            if (retVal.Code != QSM_RESULT.SUCCESS)
            {
                // Finds the first module whose parameter list holds paramID. If two modules define
                // the same ID, the one earlier in the list gives the name.
                if (m_definitionsManager.GetAllWHSModuleDefinitions(out moduleDefIntfList).Code == QSM_RESULT.SUCCESS)
                {
                    IModuleDefinition moduleDefIntf = moduleDefIntfList.FirstOrDefault(item => item.ParamDefinitions.FirstOrDefault<IParamDefinition>(paramObject => paramObject.ParamId == paramID) != null);
                    if (moduleDefIntf != null)
                    {
                        indexName = moduleDefIntf.ParamDefinitions.FirstOrDefault(item => item.ParamId == paramID).ParamName;
                        return QSM_RESULT.SUCCESS;
                    }
                }

                if (m_definitionsManager.GetWDSPBlockList(out moduleDefIntfList).Code == QSM_RESULT.SUCCESS)
                {
                    IModuleDefinition moduleDefIntf = moduleDefIntfList.FirstOrDefault(item => item.ParamDefinitions.FirstOrDefault<IParamDefinition>(paramObject => paramObject.ParamId == paramID) != null);
                    if (moduleDefIntf != null)
                    {
                        indexName = moduleDefIntf.ParamDefinitions.FirstOrDefault(item => item.ParamId == paramID).ParamName;
                        return QSM_RESULT.SUCCESS;
                    }
                }
            }

            // Reached only when every source failed, for example paramID 0x1234 gives
            // "PID_0x00001234". X8 pads to eight hex digits.
            if (retVal.Code != QSM_RESULT.SUCCESS)
            {
                indexName = String.Format("PID_0x{0:X8}", paramID);
            }
            return retVal.Code;
        }

        /// <summary>
        /// Resolves a module ID to a display name by trying sources in turn until one succeeds.
        /// After the definition and plugin lookups come algorithm block names, then WDSP and WHS
        /// module display names. If all of them fail, the result is the "MID_0x" placeholder
        /// together with the last error code.
        /// </summary>
        private QSM_RESULT GetModuleName(UInt32 MID, out string indexName)
        {
            QSMResult retVal = new QSMResult();
            indexName = "";

            // TALVAVAN definitions are checked before all other sources, so a name from them takes
            // precedence over plugin or algorithm block names.
            retVal = GetModuleNameFromDefinition(DSP_TYPE.TALVAVAN, MID, out indexName);
            if (retVal.Code == QSM_RESULT.SUCCESS)
            {
                return retVal.Code;
            }

            retVal = m_definitionsManager.PluginManager.GetModuleName(MID, out indexName);
            if (retVal.Code != QSM_RESULT.SUCCESS)
            {
                // Each later step runs only while retVal still holds a failure, so the first
                // source to succeed wins and the rest are skipped.
                retVal = m_definitionsManager.GetAlgorithmBlockName(MID, out indexName);
            }

            if (retVal.Code != QSM_RESULT.SUCCESS)
            {
                IModuleDefinition moduleDefIntf;
                retVal = m_definitionsManager.GetWDSPModuleDefinition(MID, out moduleDefIntf, false);
                if (retVal.Code == QSM_RESULT.SUCCESS)
                {
                    indexName = moduleDefIntf.ModuleDisplayName;
                }
            }

            if (retVal.Code != QSM_RESULT.SUCCESS)
            {
                IModuleDefinition moduleDefIntf;
                retVal = m_definitionsManager.GetWHSModuleDefinition(MID, out moduleDefIntf, false);
                if (retVal.Code == QSM_RESULT.SUCCESS)
                {
                    indexName = moduleDefIntf.ModuleDisplayName;
                }
            }

            // For example MID 0xABC with no match becomes "MID_0x00000ABC", and the code of the
            // last WHS lookup is returned.
            if (retVal.Code != QSM_RESULT.SUCCESS)
            {
                indexName = String.Format("MID_0x{0:X8}", MID);
            }
            return retVal.Code;
        }

        /// <summary>
        /// The definitions manager fills the map whatever the outcome. Only the logged message and
        /// the code differ between success and failure.
        /// </summary>
        public QSMResult GetIndexNameList(TABLE_INDEX indexType,
                out Dictionary<UInt32, string> indexValueNameMap)
        {
            QSMResult retVal = new QSMResult();
            QSM_RESULT ret = m_definitionsManager.GetIndexNameList(indexType, out indexValueNameMap);
            if (ret != QSM_RESULT.SUCCESS)
            {
                retVal.LogError(ret, "Could not return name for index type: " + indexType.ToString());
            }
            else
            {
                retVal.LogSuccess();
            }
            return retVal;
        }

        /// <summary>
        /// Turns a raw ID array into primary indices for one table. The table definition is looked
        /// up first because the chunk mapping profile is picked by its TableID. A null result from
        /// the profile is reported as ERROR_INDEX_ID_NOT_FOUND.
        /// </summary>
        public QSMResult GetPrimaryIndicesFromRawIds(UInt32 tblId, UInt32[] ids, out PrimaryIndices idx)
        {
            QSMResult retVal = new QSMResult();
            idx = null;
            TableDefinition tableDef;

            QSM_RESULT ret = m_definitionsManager.GetTableDefinition(tblId, out tableDef);
            if (ret != QSM_RESULT.SUCCESS)
            {
                retVal.LogError(ret, "Unable to find table definition for tblID: " + tblId);
                return retVal;
            }

            ACDBTableChunkMappingDef chunkMap = ACDBChunkTableMappingDefUtility.GetTableChunkMappingProfile(tableDef.TableID);
            idx = chunkMap.GetPrimaryIndicesFromRawIds(tableDef, ids);

            if (idx == null)
            {
                retVal.LogError(QSM_RESULT.ERROR_INDEX_ID_NOT_FOUND, "Error parsing GetPrimaryIndicesFromRawIds()");
            }
            else
            {
                retVal.LogSuccess();
            }

            return retVal;
        }

        /// <summary>
        /// Secondary indices depend on the primary ones already found for the same raw IDs. For the
        /// six listed tables they also depend on vocoder data that must be loaded before the
        /// mapping call.
        /// </summary>
        public QSMResult GetSecondaryIndicesFromRawIds(UInt32 tblID, UInt32[] rawIds, PrimaryIndices primaryIdx,
                        out SecondaryIndices secIdx)
        {
            QSMResult retVal = new QSMResult();
            secIdx = null;
            TableDefinition tblDef;
            QSM_RESULT ret = m_definitionsManager.GetTableDefinition(tblID, out tblDef);
            if (ret != QSM_RESULT.SUCCESS)
            {
                retVal.LogError(ret, "Unable to find table definition for tblID: " + tblID);
                return retVal;
            }
            ACDBTableChunkMappingDef chunkMap = ACDBChunkTableMappingDefUtility.GetTableChunkMappingProfile(tblDef.TableID);

            if (tblID == 24u ||
                    tblID == 23u ||
                    tblID == 25u ||
                    tblID == 47u ||
                    tblID == 46u ||
                    tblID == 45u)
            {
                //For Vocoder Tables, we need to populate VocoderLib and VocoderModulseTypeMap before getting Index Values

                //Get ACDB File Info
                IACDBVersionInfo acdbFileInfoObj;
                // Tables 25 and 45 take their version info from the global file. The other four
                // key it by the device ID in rawIds[0], so rawIds must hold at least one element
                // for them.
                if (tblID == 25u ||
                    tblID == 45u)
                {
                    retVal = m_qwspFileManager.GetACDBFileVersionForGlobalFile(out acdbFileInfoObj);
                }
                else
                {
                    retVal = m_qwspFileManager.GetACDBFileVersionForDeviceID(rawIds[0], out acdbFileInfoObj);
                }

                if (retVal.Code != QSM_RESULT.SUCCESS)
                {
                    return retVal;
                }

                VocoderLib vocoderLib;
                // The vocoder library is chosen by the ACDB file version just fetched, so that
                // lookup must succeed before this call.
                ret = m_definitionsManager.GetVocoderLib(acdbFileInfoObj, out vocoderLib);
                if (ret != QSM_RESULT.SUCCESS)
                {
                    retVal.LogError(ret, "Unable to get vocoder library for tblID: " + tblID);
                    return retVal;
                }

                Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> vocModTypeToTblIdMap;
                // Builds the vocoder module type map from primaryIdx. This is why the primary
                // indices must be resolved before asking for secondary ones.
                m_qwspFileManager.GetVocoderModuleTypeForPrimaryIndices(primaryIdx,
                    out vocModTypeToTblIdMap);
                DynamicVocoderLib dynamicLib = DynamicVocoderLib.GetInstance();
                chunkMap.GetVocoderSecondaryIndicesFromRawIds(tblDef, vocoderLib, dynamicLib, vocModTypeToTblIdMap, rawIds, ref secIdx);
            }
            else
            {
                // secIdx is also returned as set by this call, and retVal reports whether it was
                // built.
                chunkMap.GetSecondaryIndicesFromRawIds(tblDef, rawIds, ref secIdx);
                if (secIdx == null)
                {
                    retVal.LogError(QSM_RESULT.ERROR_INDEX_ID_NOT_FOUND, "Error parsing GetSecondaryIndicesFromRawIds()");
                }
                else
                {
                    retVal.LogSuccess();
                }
            }
            return retVal;
        }

        /// <summary>
        /// Reads one index value out of the primary or secondary set. The table definition tells
        /// which set holds the index type and at which position.
        /// </summary>
        public QSMResult GetIndexValue(UInt32 tblID, PrimaryIndices primaryIds, SecondaryIndices secIds,
                        TABLE_INDEX idx, out UInt32 idVal)
        {
            idVal = 0;
            QSMResult retVal = new QSMResult();
            
            TableDefinition tblDef;
            QSM_RESULT ret = m_definitionsManager.GetTableDefinition(tblID, out tblDef);
            if (ret != QSM_RESULT.SUCCESS)
            {
                retVal.LogError(ret, "Ubale to find table defitions for tblID: " + tblID);
                return retVal;
            }

            bool isPrimary;
            int idIdx;

            // gets the index type and the value of the index.
            ret = tblDef.GetIndexSequence(idx, out isPrimary, out idIdx);
            if (ret != QSM_RESULT.SUCCESS)
            {
                retVal.LogError(ret, "Error getting index sequence for type: " + idx.ToString());
                return retVal;
            }
            // The chosen set must be non-null and long enough for idIdx. Neither is checked here.
            if (isPrimary)
            {
                idVal = primaryIds.IdxValueList[idIdx];
            }
            else
            {
                idVal = secIds.IdxValueList[idIdx];
            }

            retVal.LogSuccess();
            return retVal;
        }

        /// <summary>
        /// Reverse of the raw-ID-to-index methods. The combined Indices are split by the table
        /// definition into primary and secondary sets, and both are returned along with the raw ID
        /// arrays. The result is a list because one index set can map to several raw ID arrays.
        /// </summary>
        public QSMResult GetRawIdsFromIndices(UInt32 tblID, Indices allIndices,
                out PrimaryIndices primaryIdx, out SecondaryIndices secIdx, out List<UInt32[]> RawIdsList)
        {
            QSMResult retVal = new QSMResult();
            primaryIdx = null;
            secIdx = null;
            RawIdsList = null;
            
            TableDefinition tblDef;
            QSM_RESULT ret = m_definitionsManager.GetTableDefinition(tblID, out tblDef);
            if (ret != QSM_RESULT.SUCCESS)
            {
                retVal.LogError(ret, "Unable to find table definition for tblID: " + tblID);
                return retVal;
            }
            ACDBTableChunkMappingDef chunkMap = ACDBChunkTableMappingDefUtility.GetTableChunkMappingProfile(tblDef.TableID); 
            ret = tblDef.SplitIndicesToPrimaryAndSecondary(allIndices, out primaryIdx, out secIdx);

            if (ret != QSM_RESULT.SUCCESS)
            {
                retVal.LogError(ret, "Unable to split indices to Primary/Secondary Indices");
                return retVal;
            }

            if (tblID == 24u ||
                    tblID == 23u ||
                    tblID == 25u ||
                    tblID == 47u ||
                    tblID == 46u ||
                    tblID == 45u)
            {
                //Get ACDB File Info
                IACDBVersionInfo acdbFileInfoObj;

                // Same version-source split as for secondary indices, except the device ID comes
                // from the DEVICE_TX entry of allIndices instead of a raw ID. For the four
                // non-global tables that entry must therefore be present.
                if (tblID == 25u ||
                    tblID == 45u)
                {
                    retVal = m_qwspFileManager.GetACDBFileVersionForGlobalFile(out acdbFileInfoObj);
                }
                else
                {
                    retVal = m_qwspFileManager.GetACDBFileVersionForDeviceID(allIndices.IndicesList[TABLE_INDEX.DEVICE_TX], out acdbFileInfoObj);
                }
                
                if (retVal.Code != QSM_RESULT.SUCCESS)
                {
                    return retVal;
                }

                VocoderLib vocoderLib;
                ret = m_definitionsManager.GetVocoderLib(acdbFileInfoObj, out vocoderLib);
                if (ret != QSM_RESULT.SUCCESS)
                {
                    retVal.LogError(ret, "Unable to get vocoder library for tblID: " + tblID);
                    return retVal;
                }

                DynamicVocoderLib dynamicLib = DynamicVocoderLib.GetInstance();
                Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> vocModTypeToTblIdMap;
                // The module type map is built from the primary set produced by the split above.
                // The split must therefore run before this branch.
                m_qwspFileManager.GetVocoderModuleTypeForPrimaryIndices(primaryIdx, out vocModTypeToTblIdMap);
 
                RawIdsList = chunkMap.GetVocoderRawIdsFromIndices(tblDef, vocoderLib,
                                            dynamicLib, primaryIdx, secIdx, vocModTypeToTblIdMap);
            }
            else
            {
                //For non voc tables, just call the below method
                RawIdsList = chunkMap.GetRawIdsFromIndices(tblDef, primaryIdx, secIdx);
            }

            retVal.LogSuccess();
            return retVal;
        }

        /// <summary>
        /// Unlike GetTableDefinition, this calls the definitions manager's GetOneTableDefinition
        /// and wraps its code. A failure is logged as a table definition parse error.
        /// </summary>
        public QSMResult GetOneTableDefinition(UInt32 TableID, out TableDefinition TableDef)
        {
            QSMResult retVal = new QSMResult();
            QSM_RESULT ret = m_definitionsManager.GetOneTableDefinition(TableID, out TableDef);
            if (ret == QSM_RESULT.SUCCESS)
            {
                retVal.LogSuccess();
            }
            else
            {
                retVal.LogError(ret, "Error parsing table definitions.");
            }
            return retVal;
        }

        /// <summary>
        /// DeviceID is used only in the log message. The lookup itself uses area and topologyID, so
        /// the result matches the overload without a device.
        /// </summary>
        public QSMResult GetTopologyDefinition(UInt32 DeviceID, AREA area, UInt32 topologyID, out string xmlTopologyDef)
        {
            xmlTopologyDef = null;
            QSMResult retVal = m_definitionsManager.GetTopologyDefinition(area, topologyID, out xmlTopologyDef);

            if (retVal.Code == QSM_RESULT.SUCCESS)
            {
                string msg = string.Format("Returning Topology Definition for Topology ID: {0} Area: {1} Device ID: {2}",
                        ConverterUtils.ConvertIDUInt32ToStr(topologyID), area.ToString(), ConverterUtils.ConvertIDUInt32ToStr(DeviceID));
                retVal.LogSuccess(msg);
            }
            else
            {
                string msg = string.Format("Failed to return topology definition for topology ID: {0} Area: {1} Device ID: {2}",
                        ConverterUtils.ConvertIDUInt32ToStr(topologyID), area.ToString(), ConverterUtils.ConvertIDUInt32ToStr(DeviceID));
                // Any failure code from the definitions manager is replaced with
                // ERROR_TOPOLOGY_NOT_FOUND. Callers cannot tell a missing topology from other
                // errors.
                retVal.LogError(QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND, msg);
            }

            return retVal;
        }

        public QSMResult GetTopologyDefinition(AREA area, UInt32 topologyID, out string xmlTopologyDef)
        {
            xmlTopologyDef = null;
            QSMResult retVal = m_definitionsManager.GetTopologyDefinition(area, topologyID, out xmlTopologyDef);

            if (retVal.Code == QSM_RESULT.SUCCESS)
            {
                string msg = string.Format("Returning Topology Definition for Topology ID: {0} Area: {1}",
                        ConverterUtils.ConvertIDUInt32ToStr(topologyID), area.ToString());
                retVal.LogSuccess(msg);
            }
            else
            {
                string msg = string.Format("Failed to return topology definition for topology ID: {0} Area: {1}",
                        ConverterUtils.ConvertIDUInt32ToStr(topologyID), area.ToString());
                retVal.LogError(QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND, msg);
            }
            return retVal;
        }

        /// <summary>
        /// Same lookup as the string overload, but it returns the parsed TopologyDefinition through
        /// its interface. The out value is set only on success.
        /// </summary>
        public QSMResult GetTopologyDefinition(AREA area, UInt32 topologyID, out ITopologyDefinition topologyDefIntf)
        {
            topologyDefIntf = null;

            QSMResult retVal;
            TopologyDefinition topologyDef = null;

            retVal = m_definitionsManager.GetTopologyDefinition(area, topologyID, out topologyDef);

            if (retVal.Code == QSM_RESULT.SUCCESS)
            {
                topologyDefIntf = topologyDef;

                string msg = string.Format("Returning Topology Definition for Topology ID: {0} Area: {1}",
                                        ConverterUtils.ConvertIDUInt32ToStr(topologyID), area.ToString());
                retVal.LogSuccess(msg);
            }
            else
            {
                string msg = string.Format("Failed to return topology definition for topology ID: {0} Area: {1}",
                        ConverterUtils.ConvertIDUInt32ToStr(topologyID), area.ToString());
                retVal.LogError(QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND, msg);
            }
            return retVal;
        }

        /// <summary>
        /// Converts the ProcID XML list into an ID-to-name map using each child's "ID" and "name"
        /// attributes. The ID string is converted by ConverterUtils.
        /// </summary>
        public QSMResult GetProcIDDefinitions(out Dictionary<UInt32, string> procIdToTypeMap)
        {
            XmlNode procIDListNode;
            QSMResult retVal = m_definitionsManager.GetProcIDDefinitions(out procIDListNode);
            if (retVal.Code == QSM_RESULT.SUCCESS)
            {
                procIdToTypeMap = new Dictionary<UInt32, String>();
                foreach (XmlNode node in procIDListNode.ChildNodes)
                {
                    // If an ID appears twice, the first entry's name is kept and later ones are
                    // skipped, so Add never throws on duplicates.
                    if (!procIdToTypeMap.ContainsKey(ConverterUtils.ConvertIDStrToUInt32(node.Attributes["ID"].Value)))
                    {
                        procIdToTypeMap.Add(ConverterUtils.ConvertIDStrToUInt32(node.Attributes["ID"].Value), node.Attributes["name"].Value);
                    }
                }
            }
            else
            {
                // On failure the map is null rather than empty. The error is logged again under
                // the same code.
                procIdToTypeMap = null;
                retVal.LogError(retVal.Code, "Failed to get ProcID definitions");
            }
            return retVal;
        }

        public QSMResult GetUnavailableToolList(out XmlNode unavalibleToolsListNode)
        {
            QSMResult retVal = new QSMResult();
            unavalibleToolsListNode = null;
            // The node is fetched by this exact key string from the definitions manager. Renaming
            // either side breaks the lookup.
            QSM_RESULT ret = m_definitionsManager.GetAnyDefinition("UNAVAILIBLE_TOOLS_LIST", out unavalibleToolsListNode);
            if (ret == QSM_RESULT.SUCCESS)
            {
                retVal.LogSuccess();
            }
            else
            {
                retVal.LogError(ret, "Failed to query Unavailable tools list");
            }
            return retVal;
        }

        public QSMResult GetTopologyDefinitionRtc(UInt32 topologyID, out string xmlTopologyDef)
        {
            xmlTopologyDef = null;
            QSMResult retVal = m_definitionsManager.GetTopologyDefinitionRtc(topologyID, out xmlTopologyDef);
            if (retVal.Code == QSM_RESULT.SUCCESS)
            {
                string msg = string.Format("FReturning Topology Definition for Topology ID: {0} ",
                        ConverterUtils.ConvertIDUInt32ToStr(topologyID));
                retVal.LogSuccess(msg);
            }
            else
            {
                string msg = string.Format("Failed to return topology definition for topology ID: {0} ",
                        ConverterUtils.ConvertIDUInt32ToStr(topologyID));
                retVal.LogError(QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND, msg);
            }

            return retVal;
        }

        /// <summary>
        /// The file manager both builds the map and records its outcome in retVal through the ref
        /// parameter. The returned result is whatever it logged.
        /// </summary>
        public QSMResult GetPidVersions(QSMFileTypeInfo fileInfo, out Dictionary<UInt32, UInt32> pidVersList)
        {
            QSMResult retVal = new QSMResult();

            pidVersList = m_qwspFileManager.GetPidVersions(fileInfo, ref retVal);

            return retVal;
        }

        public QSM_RESULT GetDefinitionsVersions(out XmlNode defVersionsNode)
        {
            return m_definitionsManager.GetDefinitionsVersions(out defVersionsNode);
        }

        /// <summary>
        /// Looks up all devices once and then names only the requested IDs. IDs that are unknown
        /// are skipped, and so are IDs repeated in deviceIDList. The map can therefore be smaller
        /// than the input list. On failure the map stays null.
        /// </summary>
        public QSMResult GetDeviceName(List<UInt32> deviceIDList, out Dictionary<UInt32, string> deviceIDNameMap)
        {
            deviceIDNameMap = null;
            List<DeviceProperties> devicePropList;

            QSMResult retVal = m_qwspFileManager.GetAllDeviceInfo( out devicePropList);
            if (retVal.Code == QSM_RESULT.SUCCESS)
            {
                deviceIDNameMap = new Dictionary<uint, string>();
                foreach (uint deviceID in deviceIDList)
                {
                    DeviceProperties devObj = devicePropList.Find(p => p.DeviceId == deviceID);
                    if (devObj != null && !deviceIDNameMap.ContainsKey(devObj.DeviceId))
                    {
                        deviceIDNameMap.Add(devObj.DeviceId, devObj.GetDeviceName());
                    }
                }
            }
            return retVal;
        }

        public QSM_RESULT GetAllTopologiesDefinitions(out XmlNode topologyListNode)
        {
            return m_definitionsManager.GetAllTopologiesDefinitions(out topologyListNode);
        }

        /// <summary>
        /// Returns Clone() of each definition rather than the objects held by the definitions
        /// manager. On failure the list is null.
        /// </summary>
        public QSM_RESULT GetAllTopologyDefinitions(out IList<ITopologyDefinition> topologyList)
        {
            topologyList = null;
            IList<ITopologyDefinition> topologyDefs;
            QSM_RESULT qsmResult = m_definitionsManager.GetAllTopologyDefinitions(out topologyDefs);
            if(qsmResult == QSM_RESULT.SUCCESS)
            {
                List<ITopologyDefinition> topologyListLocal = new List<ITopologyDefinition>();
                foreach (var topologyDef in topologyDefs)
                {
                    topologyListLocal.Add(topologyDef.Clone());
                }
                topologyList = topologyListLocal;
            }
            return qsmResult;
        }

        public QSM_RESULT GetAllTopologyUIInfo(out Dictionary<uint, ITopologyUIInfo> topologyUIInfoMap)
        {
            topologyUIInfoMap = null;
            QSM_RESULT qsmResult = QSM_RESULT.ERROR_UNKNOWN;
            return qsmResult;
        }

        /// <summary>
        /// Returns a clone of the area definitions with the listed area types taken out. Only
        /// UPLOADED_MODEL is listed now, and an area type that is not present is ignored.
        /// </summary>
        public QSM_RESULT GetAllAreaDefinitions(out AreaDefinitions areaDefinitions)
        {
            areaDefinitions = null;
            AreaDefinitions retAreaDef;
            QSM_RESULT qsmResult = m_definitionsManager.GetAreaDefinitions(out retAreaDef);
            if (qsmResult == QSM_RESULT.SUCCESS)
            {
                // Removal is done on the clone so the entries in the definitions manager are not
                // changed by this call.
                AreaDefinitions areaDefClone = retAreaDef.Clone();

                List<AREA> areasToRemove = new List<AREA>() { AREA.UPLOADED_MODEL };

                foreach (AREA area in areasToRemove)
                {
                    var item = areaDefClone.AreaDefs.Find(x => x.AreaType == area);
                    if (item != null)
                    {
                        areaDefClone.AreaDefs.Remove(item);
                    }
                }
                areaDefinitions = areaDefClone;
            }
            return qsmResult;
        }
    }
}
