/*
 * Applies module additions, deletions, updates and replacements to the session's definitions, and
 * removes a deleted module's calibration data and its entries in the topology sequence properties.
 * SetModuleList is the entry point: it first runs the replace pairs, then walks every action list
 * in the map and sends each module to AddModule, DeleteModule, OverWriteModule or UpdateModule.
 * Each success is recorded through UpdateModuleDefinition, which also sets the workspace modified
 * flag. Deletion finds the topologies holding the module, builds primary indices per calibration
 * table, removes matching rows in each ACDB, strips the module from both topology sequence
 * properties, and finally drops it from the area and topology lists.
 */
namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
    using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
    using com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS;
    using global::obviro.mm.avt.UtilityLib;
    using global::obviro.mm.avt.UtilityLib.Enums;
    using global::obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
    using global::obviro.mm.avt.UtilityLib.ParamDefinitionNS;
    using global::obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using global::obviro.mm.avt.Diagnostics.Logging;
    using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;

    internal partial class QACTSessionManager : IACDBDataValidator, IModuleDiscoveryDataProcessor, QACTSessionManagerNS.IQACTSessionManager, QACTSessionManagerNS.IACDBDataProcessor, QACTSessionManagerNS.IAMDBDataProcessor, QACTSessionManagerNS.IBatchcopyDataProcessor, QACTSessionManagerNS.ICodecDataProcessor, QACTSessionManagerNS.IConversionWizardDataProcessor, QACTSessionManagerNS.IDefinitionsProvider, QACTSessionManagerNS.IDeviceDesignerDataProcessor, IDisposable, QACTSessionManagerNS.IWHSDeviceDesignerDataProcessor, QACTSessionManagerNS.IDiffMergeDataProcessor, QACTSessionManagerNS.IMetaInfoDataProcessor, QACTSessionManagerNS.IOpenDSPDataProcessor, QACTSessionManagerNS.ISystemDefaultDataProcessor, QACTSessionManagerNS.IWHSDataProcessor
    {
        #region Public Module Discovery functions

        /// <summary>
        /// Gets the ADSP topologies information.
        /// </summary>
        /// <param name="moduleId">The module id.</param>
        /// <param name="topNameMap">The top name map.</param>
        public QSMResult GetADSPTopologiesInfo(uint moduleId, out Dictionary<uint, String> topNameMap)
        {
            // The result is always marked successful at the end; no step here records an error.
            QSMResult result = new QSMResult();
            
            // A new map is created on every call, so the caller never gets null, even when no
            // topology holds the module.
            topNameMap = new Dictionary<uint, string>();

            Dictionary<AREA, List<TopologyDefinition>> topologyMap;
            // The module is looked up only among ADSP topologies, whatever other DSP types exist.
            GetTopologiesContainingModule(DSP_TYPE.ADSP, moduleId, out topologyMap);

            foreach (AREA area in topologyMap.Keys)
            {
                // Topologies from the CUST and PUB_COMMON areas are skipped, so only the remaining
                // areas feed the map.
                if (area != AREA.CUST && area != AREA.PUB_COMMON)
                {
                    List<TopologyDefinition> topolist = topologyMap[area];
                    foreach (TopologyDefinition top in topolist)
                    {
                        // A topology listed under more than one area keeps the name from the first
                        // area enumerated. For example, if topology 0x10 appears under two
                        // included areas, only one entry for 0x10 is added and no duplicate-key
                        // exception is thrown.
                        if (!topNameMap.ContainsKey(top.TopologyID))
                        {
                            topNameMap.Add(top.TopologyID, top.TopologyName);
                        }
                    }
                }
            }

            result.LogSuccess();
            return result;
        }

        /// <summary>
        /// Updates the module definition.
        /// </summary>
        /// <param name="dspType">Type of the DSP.</param>
        /// <param name="actionType">Type of the action.</param>
        /// <param name="moduleInfo">The module info.</param>
        public QSMResult UpdateModuleDefinition(DSP_TYPE dspType, ACTION_TYPE actionType, IModuleDefinition moduleInfo)
        {
            // The definitions manager does the actual add, delete or update; this wrapper only
            // tracks whether the workspace has changed.
            QSMResult result = m_definitionsManager.UpdateModuleDefinition(dspType, actionType, moduleInfo);
            if (result.Code == QSM_RESULT.SUCCESS)
            {
                // The workspace is marked modified only when the definition change succeeded, so a
                // failed change leaves the flag as it was.
                m_qwspFileManager.SetModifiedFlag(true);
            }
            return result;
        }

        /// <summary>
        /// Replacements run first and take their modules out of the DELETE and ADD lists before the
        /// main loop runs. resultSummary maps each action to per-module success flags. The lists
        /// are the caller's own IList instances, so those removals are visible to the caller
        /// afterwards.
        /// </summary>
        public QSMResult SetModuleList(Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionTypeToModuleListMap, Dictionary<UInt32, UInt32> replaceModuleIdMap, List<UInt32> overWriteModuleList, Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> diffModuleParamMap, out Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, Boolean>> resultSummary, DSP_TYPE dspType = DSP_TYPE.ADSP)
        {
            QSMResult result = new QSMResult();
            resultSummary = new Dictionary<ACTION_TYPE, System.Collections.Generic.Dictionary<IModuleDefinition, bool>>();

            IList<IModuleDefinition> deleteModuleList = null;
            // A missing DELETE or ADD key leaves the list null, and the replace step is then
            // skipped entirely.
            if (actionTypeToModuleListMap.ContainsKey(ACTION_TYPE.DELETE))
            {
                deleteModuleList = actionTypeToModuleListMap[ACTION_TYPE.DELETE];
            }

            IList<IModuleDefinition> addModuleList = null;
            if (actionTypeToModuleListMap.ContainsKey(ACTION_TYPE.ADD))
            {
                addModuleList = actionTypeToModuleListMap[ACTION_TYPE.ADD];
            }

            // Replacing needs the pair map plus both lists, because each pair matches a module in
            // the DELETE list with its replacement in the ADD list.
            if (replaceModuleIdMap != null && deleteModuleList != null && addModuleList != null)
            {
                // Records replacement IDs already handled, so one new module can stand in for
                // several old ones. With the map {5→9, 6→9}, the first pair adds definition 9; the
                // second pair deletes 6 but does not add 9 again.
                List<uint> addedModules = new List<uint>();
                foreach (uint toDeleteModuleId in replaceModuleIdMap.Keys)
                {
                    // FirstOrDefault yields null when no module with this ID is in the DELETE
                    // list, and that null is passed on to ReplaceModule.
                    IModuleDefinition toDeleteModule = deleteModuleList.FirstOrDefault(x => x.ModuleId == toDeleteModuleId);

                    IModuleDefinition toReplaceModule = addModuleList.FirstOrDefault(x => x.ModuleId == replaceModuleIdMap[toDeleteModuleId]);

                    QSMResult replaceResult = ReplaceModule(dspType, toDeleteModule, toReplaceModule);
                    if (replaceResult.Code == QSM_RESULT.SUCCESS )
                    {
                        // On a successful replace, the old definition is removed, and then the new
                        // one is added unless an earlier pair already added it. The result checked
                        // below is whichever of these calls ran last.
                        replaceResult = UpdateModuleDefinition(dspType,
                            ACTION_TYPE.DELETE,
                            toDeleteModule);

                        if (!addedModules.Contains(toReplaceModule.ModuleId))
                        {
                            replaceResult = UpdateModuleDefinition(dspType,
                                ACTION_TYPE.ADD,
                                toReplaceModule);
                        }
                    }

                    if (replaceResult.Code != QSM_RESULT.SUCCESS)
                    {
                        if (!resultSummary.ContainsKey(ACTION_TYPE.ADD))
                        {
                            resultSummary.Add(ACTION_TYPE.ADD, new System.Collections.Generic.Dictionary<IModuleDefinition, bool>());
                        }
                        // On failure the old module is recorded as false under ADD, not under
                        // DELETE.
                        resultSummary[ACTION_TYPE.ADD].Add(toDeleteModule, false);
                        result.LogError(replaceResult.Code, "Unable to replace module ID:" + toDeleteModule.ModuleName);
                    }
                    else
                    {
                        if (!resultSummary.ContainsKey(ACTION_TYPE.DELETE))
                        {
                            resultSummary.Add(ACTION_TYPE.DELETE, new System.Collections.Generic.Dictionary<IModuleDefinition, bool>());
                        }
                        resultSummary[ACTION_TYPE.DELETE].Add(toDeleteModule, true);

                        if (!resultSummary.ContainsKey(ACTION_TYPE.ADD))
                        {
                            resultSummary.Add(ACTION_TYPE.ADD, new System.Collections.Generic.Dictionary<IModuleDefinition, bool>());
                        }

                        // The new module enters the ADD summary only once, matching the single
                        // definition add above.
                        if (!addedModules.Contains(toReplaceModule.ModuleId))
                        {
                            resultSummary[ACTION_TYPE.ADD].Add(toReplaceModule, true);
                        }
                        
                    }

                    // The ID is recorded after both the success and the failure paths, so a later
                    // pair with the same target never adds it.
                    addedModules.Add(toReplaceModule.ModuleId);
                }

                // A second pass removes the paired modules from both lists. This keeps the main
                // loop from deleting or adding them a second time.
                foreach (uint toDeleteModuleId in replaceModuleIdMap.Keys)
                {
                    IModuleDefinition toDeleteModule = deleteModuleList.FirstOrDefault(x => x.ModuleId == toDeleteModuleId);

                    IModuleDefinition toReplaceModule = addModuleList.FirstOrDefault(x => x.ModuleId == replaceModuleIdMap[toDeleteModuleId]);

                    if (toDeleteModule != null)
                    {
                        deleteModuleList.Remove(toDeleteModule);
                    }

                    if (toReplaceModule != null)
                    {
                        addModuleList.Remove(toReplaceModule);
                    }
                }
            }
            
            // Every action key gets a summary dictionary, including actions whose lists are now
            // empty after the replace step.
            foreach (ACTION_TYPE actionType in actionTypeToModuleListMap.Keys)
            {
                if (!resultSummary.ContainsKey(actionType))
                {
                    resultSummary.Add(actionType, new System.Collections.Generic.Dictionary<IModuleDefinition, bool>());
                }

                IList<IModuleDefinition> moduleList = actionTypeToModuleListMap[actionType];
                foreach (IModuleDefinition toProcessModule in moduleList)
                {
                    QSMResult moduleResult = null;

                    IModuleDefinition moduleInfo = null;
                    switch(actionType)
                    {
                        case ACTION_TYPE.ADD:
                            // AddModule only returns success. The new definition is actually
                            // stored by the UpdateModuleDefinition call that follows.
                            moduleResult = AddModule(toProcessModule);
                            moduleInfo = toProcessModule;
                            break;

                        case ACTION_TYPE.DELETE:
                            moduleResult = DeleteModule(dspType, toProcessModule);
                            moduleInfo = toProcessModule;
                            break;

                        case ACTION_TYPE.UPDATE:
                            // A module listed in overWriteModuleList is overwritten outright. Any
                            // other module is updated using its entry from the per-module
                            // parameter diff map, if there is one.
                            bool overWrite = (overWriteModuleList != null && overWriteModuleList.Contains(toProcessModule.ModuleId));

                            if(overWrite)
                            {
                                moduleResult = OverWriteModule(dspType, toProcessModule, out moduleInfo);
                            }
                            else
                            {
                                // When the diff map has no entry for this module ID, UpdateModule
                                // receives null.
                                Dictionary<IParamDescription, DIFF_TYPE> diffParamMap = null;
                                if (diffModuleParamMap != null && diffModuleParamMap.ContainsKey(toProcessModule.ModuleId))
                                {
                                    diffParamMap = diffModuleParamMap[toProcessModule.ModuleId];
                                }

                                moduleResult = UpdateModule(dspType, toProcessModule, diffParamMap, out moduleInfo);    
                            }

                            break;
                    }

                    // The definition is updated only when the action succeeded and produced a
                    // module. For UPDATE, moduleInfo comes from OverWriteModule or UpdateModule
                    // rather than from the input.
                    if (moduleResult.Code == QSM_RESULT.SUCCESS &&
                        moduleInfo != null)
                    {
                        moduleResult = UpdateModuleDefinition(dspType, actionType, moduleInfo);
                    }

                    // The summary records false or true for each processed module, keyed by the
                    // input module object, and every failure is also logged into the combined
                    // result.
                    if (moduleResult.Code != QSM_RESULT.SUCCESS)
                    {
                        resultSummary[actionType].Add(toProcessModule, false);
                        result.LogError(moduleResult.Code, "Unable to update module ID:" + toProcessModule.ModuleName);
                    }
                    else
                    {
                        resultSummary[actionType].Add(toProcessModule, true);
                    }
                }
            }

            // The overall result is marked successful after the loop, whatever per-module errors
            // were logged; callers find per-module outcomes in resultSummary.
            result.LogSuccess();
            return result;
        }

        private QSMResult AddModule(IModuleDefinition tobeAddedModule)
        {
            // Nothing is added to the ACDB here; the result always reports success.
            QSMResult result = new QSMResult();

            result.LogSuccess();
            return result;
        }

        private QSMResult DeleteModule(DSP_TYPE type, IModuleDefinition tobeDeletedModule)
        {
            QSMResult result = new QSMResult();

            // A null module returns ERROR_INVALID_PAYLOAD without touching any data.
            if (tobeDeletedModule == null)
            {
                result.Code = QSM_RESULT.ERROR_INVALID_PAYLOAD;
                return result;
            }
 
            // Delete calibration data
            Dictionary<AREA, List<TopologyDefinition>> topologyMap;
            // The topology map is gathered here, before the module is removed from the area and
            // topology lists below, so it still reflects the module's current memberships.
            this.GetTopologiesContainingModule(type, tobeDeletedModule.ModuleId, out topologyMap);

            // Calibration removal stops at the first failing table, and the later property and
            // list cleanup does not run then.
            result = DeleteCalDataForModule(type, topologyMap, tobeDeletedModule);
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                return result;
            }

            // Delete the entry from AvcsGetTopologyGraphListForAGptr, 
            DeleteModuleFromAvcsProperty(type, tobeDeletedModule);

            result = m_definitionsManager.RemoveModuleFromAreaAndTopologyList(type, tobeDeletedModule.ModuleId);
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                return result;
            }

            result.LogSuccess();
            return result;
        }

        private void DeleteModuleFromAvcsProperty(DSP_TYPE type, IModuleDefinition tobeDeletedModule)
        {
            IACDBFileManager acdb;
            // Both topology sequence properties are read from and written back to the global ACDB
            // only.
            m_qwspFileManager.GetGlobalACDBFileManager(out acdb);

            byte[] payloadList;

            // The property comes back as a raw byte payload, which is parsed into topology
            // structures. A null payload means the property is absent, and the rewrite is skipped.
            acdb.GetGlobalPropertyData(_AVCS_TOPO_SEQ_PROPERTY, out payloadList);

            if(payloadList != null)
            {
                AVCSTopologySeqInfo originalSeqInfo = new AVCSTopologySeqInfo(payloadList);
                foreach (AVCSTopoDefStruct topologyStruct in originalSeqInfo.TopList)
                {
                    // Matching entries are gathered first and deleted after the inner loop,
                    // because removing items from ModInfoList while a foreach walks it would
                    // throw.
                    List<AVCSModuleInfo> toDeleteModuleInfoList = new List<AVCSModuleInfo>();
                    foreach (AVCSModuleInfo moduleInfo in topologyStruct.ModInfoList)
                    {
                        if (moduleInfo.ModID == tobeDeletedModule.ModuleId)
                        {
                            toDeleteModuleInfoList.Add(moduleInfo);
                        }
                    }

                    topologyStruct.DeleteModules(toDeleteModuleInfoList);
                }

                // The whole edited structure is written back, even when no topology contained the
                // module.
                acdb.SetGlobalPropertyData(_AVCS_TOPO_SEQ_PROPERTY, originalSeqInfo);
            }


            // The same removal is repeated for the variant of the property whose module entries
            // carry a processor ID.
            acdb.GetGlobalPropertyData(_AVCS_TOPO_SEQ_WITH_PROC_ID_PROPERTY, out payloadList);

            if (payloadList != null)
            {
                AVCSTopoSeqWithProcIDInfo originalSeqInfo = new AVCSTopoSeqWithProcIDInfo(payloadList);
                foreach (AVCSTopoDefStructureWithProcID topologyStruct in originalSeqInfo.TopList)
                {
                    List<AVCSModuleProcIDInfo> toDeleteModuleInfoList = new List<AVCSModuleProcIDInfo>();
                    foreach (AVCSModuleProcIDInfo moduleInfo in topologyStruct.ModInfoList)
                    {
                        if (moduleInfo.ModID == tobeDeletedModule.ModuleId)
                        {
                            toDeleteModuleInfoList.Add(moduleInfo);
                        }
                    }

                    topologyStruct.DeleteModules(toDeleteModuleInfoList);
                }

                acdb.SetGlobalPropertyData(_AVCS_TOPO_SEQ_WITH_PROC_ID_PROPERTY, originalSeqInfo);
            }
        }

        /// <summary>
        /// Works through every area in the topology map and every calibration table that area
        /// queries. For each table it builds primary indices and deletes the module's rows,
        /// returning the first failure it meets.
        /// </summary>
        private QSMResult DeleteCalDataForModule(DSP_TYPE type, Dictionary<AREA, System.Collections.Generic.List<TopologyDefinition>> topologyMap, IModuleDefinition tobeDeletedModule)
        {
            QSMResult result = new QSMResult();

            foreach (AREA area in topologyMap.Keys)
            {
                // The returned IDs are table IDs for the area, despite the variable name.
                List<uint> topologyList = GetTablesToQuery(area);

                // Collects the IDs of every topology in this area that holds the module, for
                // device and app-type based index building.
                List<uint> topologyIDList = new List<uint>();
                foreach (TopologyDefinition topolgy in topologyMap[area])
                {
                    topologyIDList.Add(topolgy.TopologyID);
                }

                foreach (uint tableID in topologyList)
                {
                    Dictionary<IACDBFileManager, List<PrimaryIndices>> primaryIndicesMap;
                    // A failure here returns at once, leaving tables that were already processed
                    // with their rows removed.
                    result = this.ConstructPrimaryIndices(tableID, area, topologyIDList, tobeDeletedModule.ModuleId, out primaryIndicesMap);
                    if (result.Code != QSM_RESULT.SUCCESS)
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, _MDTAG, "Error initializing primary indices!");
                        return result;
                    }

                    result = this.DeleteCalDataFromPrimaryIdx(tableID, primaryIndicesMap, tobeDeletedModule);
                    if (result.Code != QSM_RESULT.SUCCESS)
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, _MDTAG, "Error deleting data from primary indices!");
                        return result;
                    }
                }
            }

            result.LogSuccess();
            return result;
        }

        private QSMResult DeleteCalDataFromPrimaryIdx(uint tableID, Dictionary<IACDBFileManager, List<PrimaryIndices>> primaryIndicesMap, IModuleDefinition tobeDeletedModule)
        {
            QSMResult result = new QSMResult();

            TableDefinition tableDefinition;
            // The table definition is needed to merge primary and secondary indices into one full
            // index set, where the MODULE index can be read.
            this.GetTableDefinition(tableID, out tableDefinition);

            //Get secondary indices for each primary index
            foreach (IACDBFileManager acdb in primaryIndicesMap.Keys)
            {
                System.Collections.Generic.List<PrimaryIndices> primaryIndicesList = primaryIndicesMap[acdb];

                foreach (PrimaryIndices primaryIndex in primaryIndicesList)
                {
                    List<SecondaryIndices> secondaryIndicesList;

                    // Each primary index is expanded into all its secondary indices, giving one
                    // calibration row per pair.
                    acdb.GetSecondaryIndicesList(tableID, primaryIndex, out secondaryIndicesList);

                    foreach (SecondaryIndices secondaryIdx in secondaryIndicesList)
                    {
                        Indices indices;
                        tableDefinition.MergePrimaryAndSecondaryToIndices(primaryIndex, secondaryIdx, out indices);
                        // Only rows whose merged indices include a MODULE index equal to the
                        // deleted module's ID are removed. Rows from tables without a MODULE index
                        // are left untouched.
                        if (indices.IndicesList.ContainsKey(TABLE_INDEX.MODULE) &&
                            indices.IndicesList[TABLE_INDEX.MODULE] == tobeDeletedModule.ModuleId)
                        {
                            // The first RemoveCalData failure is logged and returned, so later
                            // rows stay in place.
                            QSM_RESULT resultCode = acdb.RemoveCalData(tableID, primaryIndex, secondaryIdx);
                            if (resultCode != QSM_RESULT.SUCCESS)
                            {
                                result.LogError(resultCode, "Error deleting cal data!");
                                return result;
                            }
                        }
                    }
                }
            }

            result.LogSuccess();
            return result;
        }

        private QSMResult ConstructPrimaryIndices(uint tableID, AREA area, System.Collections.Generic.List<uint> topologyList, uint moduleId,
            out System.Collections.Generic.Dictionary<IACDBFileManager, List<PrimaryIndices>> primaryIndicesMap)
        {
            QSMResult result = new QSMResult();
            primaryIndicesMap = new System.Collections.Generic.Dictionary<IACDBFileManager, System.Collections.Generic.List<PrimaryIndices>>();

            TableDefinition tableDefinition;
            m_definitionsManager.GetTableDefinition(tableID, out tableDefinition);
            // The kind of primary index depends on the table type. Device, device-pair and
            // app-type tables are keyed through the topology list, while module and global tables
            // are keyed by the module ID alone.
            switch (tableDefinition.Type)
            {
                case TABLE_TYPE.DEVICE_BASED:
                case TABLE_TYPE.DEVICE_PAIR_BASED:
                    result = this.GetDeviceBasedPrimaryIndices(area, topologyList, out primaryIndicesMap);
                    break;

                case TABLE_TYPE.APPTYPE_BASED:
                    result = this.GetAppTypeBasedPrimaryIndices(area, topologyList, out primaryIndicesMap);
                    break;

                case TABLE_TYPE.MODULE_BASED:
                case TABLE_TYPE.GLOBAL_BASED:
                    result = this.GetModuleBasedPrimaryIndices(area, moduleId, out primaryIndicesMap);
                    break;

                default:
                    // Unhandled table types log an error code into the result and leave the
                    // primary indices map empty.
                    Logger.Instance.Log(LogMsgTypes.Error, _MDTAG, "Error: Unhandled table type:" + tableDefinition.Type);
                    result.LogError(QSM_RESULT.ERROR_MDW_UNHANDLED_TABLE_TYPE);
                    break;
            }

            result.LogSuccess();
            return result;
        }

        /// <summary>
        /// Builds one primary index for module and global tables, consisting only of the module ID,
        /// in the global ACDB.
        /// </summary>
        private QSMResult GetModuleBasedPrimaryIndices(AREA area, uint moduleId, out System.Collections.Generic.Dictionary<IACDBFileManager, List<PrimaryIndices>> primaryIndicesMap)
        {
            primaryIndicesMap = new System.Collections.Generic.Dictionary<IACDBFileManager, System.Collections.Generic.List<PrimaryIndices>>();
            QSMResult result = new QSMResult();

            // Only the PUB_COMMON and CUST areas are handled; any other area logs ERROR_UNKNOWN
            // and returns with an empty map.
            switch (area)
            {
                case AREA.PUB_COMMON:
                case AREA.CUST:
                    {
                        IACDBFileManager acdb;

                        m_qwspFileManager.GetGlobalACDBFileManager(out acdb);

                        System.Collections.Generic.List<PrimaryIndices> indicesList = new System.Collections.Generic.List<PrimaryIndices>();
                        // The primary index is a one-element array; for module 0x1000, for
                        // example, the map gets a single entry pairing the global ACDB with
                        // PrimaryIndices([0x1000]).
                        uint[] primaryIndex = { moduleId };
                        indicesList.Add(new PrimaryIndices(primaryIndex));

                        primaryIndicesMap.Add(acdb, indicesList);
                        break;
                    }

                default:
                    Logger.Instance.Log(LogMsgTypes.Error, _MDTAG, "Unknown area to handle: " + area);
                    result.LogError(QSM_RESULT.ERROR_UNKNOWN);
                    return result;
            }

            result.LogSuccess();
            return result;
        }

        #endregion

    }
}
