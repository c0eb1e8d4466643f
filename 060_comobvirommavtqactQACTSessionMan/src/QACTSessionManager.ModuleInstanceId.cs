/*
 * Changes a module's instance ID throughout one topology, and rewrites stored topology definitions
 * and sequence properties when a topology definition changes. For an instance-ID change,
 * ModifyInstanceIdForModuleInTopology maps the topology to the areas that hold it. It then moves
 * matching calibration entries from the old instance key to the new one, table by table, patches
 * the module list inside one global property, and finally asks the definitions manager to update
 * its own records. For a topology change, UpdateTopologyDataAndDefinition works area by area: it
 * diffs the stored definition against the new one, issues deletes, applies the data and
 * module-type updates, and then updates that area's topology sequence. The three property
 * constants key global property blobs that are parsed, edited in memory and written back whole.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    using UtilityLib = global::obviro.mm.avt.UtilityLib;
    using Diagnostics = global::obviro.mm.avt.Diagnostics;

    internal partial class QACTSessionManager : IACDBDataValidator,
        IModuleDiscoveryDataProcessor, IQACTSessionManager, IACDBDataProcessor, 
           IAMDBDataProcessor, IBatchcopyDataProcessor, ICodecDataProcessor, 
           IConversionWizardDataProcessor, IDefinitionsProvider, IDeviceDesignerDataProcessor, 
           IDisposable, IWHSDeviceDesignerDataProcessor, IDiffMergeDataProcessor, 
           IMetaInfoDataProcessor, IOpenDSPDataProcessor, ISystemDefaultDataProcessor, 
           IWHSDataProcessor
    {
        /// <summary>
        /// Property IDs for three global property blobs holding topology sequences. They are parsed
        /// as plain module lists, lists with instance IDs, and lists with instance and processor
        /// IDs, matching the three rebuild passes in UpdateTopologySequence.
        /// </summary>
        const uint _AVCS_TOPO_SEQ_PROPERTY = 78247;
        const uint _AVCS_TOPO_SEQ_WITH_INSTANCE_PROPERTY = 78462;
        const uint _AVCS_TOPO_SEQ_WITH_PROC_ID_PROPERTY = 78508;

        #region OpenDSP

        #region Module Discovery

        #region Private Methods

        /// <summary>
        /// Processes each area that holds the topology in turn and returns at the first failing
        /// step, so areas handled in earlier iterations keep their changes. If no area holds the
        /// topology, the QSMResult is returned exactly as constructed.
        /// </summary>
        private QSMResult UpdateTopologyDataAndDefinition(UtilityLib.TopologyDefinitionNS.ITopologyDefinition newDefinition)
        {
            QSMResult result = new QSMResult();

            IList<UtilityLib.TopologyDefinitionNS.ITopologyDefinition> existingTopologies;
            GetAllTopologyDefinitions(out existingTopologies);

            ACDBFileManagerNS.AreaDefinitions areaDefinitions;
            GetAllAreaDefinitions(out areaDefinitions);

            List<UtilityLib.Enums.AREA> associatedAreaTypes = new List<UtilityLib.Enums.AREA>();
            
            // Collects the type of every area whose topology list has an entry with the new
            // definition's ID. Areas without such an entry are never touched.
            foreach (UtilityLib.AreaDefinitionNS.AreaDefinition areaDef in areaDefinitions)
            {
                UtilityLib.TopologyDefinitionNS.ITopologyDefinition t = areaDef.TopologyDefList.Find(x => x.TopologyID == newDefinition.TopologyID);

                if (t != null)
                {
                    associatedAreaTypes.Add(areaDef.AreaType);                    
                }
            }

            foreach (UtilityLib.Enums.AREA area in associatedAreaTypes)
            {
                Dictionary<UtilityLib.ModuleDefinitionNS.IModuleDescription, UtilityLib.ModuleDefinitionNS.DIFF_TYPE> diffResult = 
                    new Dictionary<UtilityLib.ModuleDefinitionNS.IModuleDescription, UtilityLib.ModuleDefinitionNS.DIFF_TYPE>();

                Dictionary<UtilityLib.ModuleDefinitionNS.IModuleDescription, UtilityLib.ModuleDefinitionNS.DIFF_TYPE> diffResultModule =
                    new Dictionary<UtilityLib.ModuleDefinitionNS.IModuleDescription, UtilityLib.ModuleDefinitionNS.DIFF_TYPE>();

                // Only the first area definition of this type is used, so a second definition
                // sharing the type is never diffed.
                UtilityLib.AreaDefinitionNS.IAreaDefinition areaDefinition = areaDefinitions.FirstOrDefault(x => x.AreaType == area);

                // newDefinition may already have been replaced through an earlier iteration's out
                // argument, so this lookup and every later step in this area use the rewritten
                // definition.
                UtilityLib.TopologyDefinitionNS.ITopologyDefinition oldDefinition = areaDefinition.TopologyDefList.Find(x => x.TopologyID == newDefinition.TopologyID);
                UtilityLib.ModuleDefinitionNS.DIFF_CODE newTopologyDifference = UtilityLib.ModuleDefinitionNS.DIFF_CODE.SAME;
                UtilityLib.ModuleDefinitionNS.DIFF_CODE moduleTypeDifference = UtilityLib.ModuleDefinitionNS.DIFF_CODE.SAME;

                if (oldDefinition != null)
                {
                    // The two diffs feed the two separate update steps below. A SAME code means
                    // its step is skipped, and the filled dictionary tells that step which module
                    // descriptions changed.
                    newTopologyDifference = oldDefinition.CompareTo(newDefinition, out diffResult);
                    moduleTypeDifference = oldDefinition.CompareModuleType(newDefinition, out diffResultModule);
                }
                else
                {
                    // Reached when the first definition of this area type lacks the topology. The
                    // whole call stops here, and areas handled in earlier iterations are not
                    // rolled back.
                    result.LogError(QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND, "Topology not found!");
                    return result;
                }

                //Remove old topology first
                result = UpdateAreaDefinition(area, UtilityLib.Enums.ACTION_TYPE.DELETE, newDefinition);
                // Both deletes are keyed by newDefinition, whose TopologyID equals the stored
                // entry's. Their results are replaced by whichever later step runs next.
                result = UpdateTopologyDefinition(UtilityLib.Enums.ACTION_TYPE.DELETE, newDefinition);

                if (newTopologyDifference != UtilityLib.ModuleDefinitionNS.DIFF_CODE.SAME)
                {
                    // Each update may hand back a rewritten definition through the out argument.
                    // The module-type step then works on that result, so the two steps run in this
                    // order, and it is skipped when the data step ran and failed.
                    result = UpdateTopologyData(this, area, diffResult, oldDefinition, newDefinition, out newDefinition);
                }
                // For example, if the data differs and UpdateTopologyData fails, this step is
                // skipped. If the data is SAME and only the module type differs, this step runs on
                // the unchanged newDefinition.
                if (moduleTypeDifference != UtilityLib.ModuleDefinitionNS.DIFF_CODE.SAME && (newTopologyDifference == UtilityLib.ModuleDefinitionNS.DIFF_CODE.SAME || result.Code == QSM_RESULT.SUCCESS))
                {
                    result = UpdateTopologyModuleType(this, area, diffResultModule, oldDefinition, newDefinition, out newDefinition);
                }

                // On failure, deletes are issued again keyed by oldDefinition, their own results
                // are ignored, and the method returns before the sequence update for this area.
                if (result.Code != QSM_RESULT.SUCCESS)
                {            
                    UpdateAreaDefinition(area, UtilityLib.Enums.ACTION_TYPE.DELETE, oldDefinition);
                    UpdateTopologyDefinition(UtilityLib.Enums.ACTION_TYPE.DELETE, oldDefinition);

                    Diagnostics.Logging.Logger.Instance.Log(Diagnostics.Logging.LogMsgTypes.Error, _OPENDSP_LOG, "Error updating topology " + oldDefinition.TopologyName + " in area: " + area.ToString() + " Error: " + result.Code);
                    return result;
                }

                //Lastly update the Areas Section
                result = UpdateAreaInTopologySequence(area, UtilityLib.Enums.ACTION_TYPE.UPDATE, newDefinition);
                // A sequence failure stops the loop, and later areas are left as they were.
                if (result.Code != QSM_RESULT.SUCCESS)
                {
                    Diagnostics.Logging.Logger.Instance.Log(Diagnostics.Logging.LogMsgTypes.Error, _OPENDSP_LOG, "Error updating topology sequence: " + newDefinition.TopologyName);
                    return result;
                }
            }

            // Holds the result of the last area's sequence update.
            return result;
        }

        /// <summary>
        /// Builds a map from area type to every topology definition in that area whose ID equals
        /// topId. Areas with no match get no key, so an unknown ID yields an empty map. For
        /// example, topId 7 present in two areas gives two keys, each with a one-element list.
        /// </summary>
        private void GetTopologyAreaMap(uint topId, out Dictionary<UtilityLib.Enums.AREA, List<UtilityLib.TopologyDefinitionNS.TopologyDefinition>> topologyMap)
        {
            topologyMap = new Dictionary<UtilityLib.Enums.AREA, List<UtilityLib.TopologyDefinitionNS.TopologyDefinition>>();
            ACDBFileManagerNS.AreaDefinitions areaDefinitions;
            m_definitionsManager.GetAreaDefinitions(out areaDefinitions);

            foreach (UtilityLib.AreaDefinitionNS.AreaDefinition areaDef in areaDefinitions.AreaDefs)
            {
                foreach (UtilityLib.TopologyDefinitionNS.TopologyDefinition topDef in areaDef.TopologyDefList)
                {
                    if (topDef.TopologyID == topId)
                    {
                        // Area definitions that share a type merge into one list instead of
                        // overwriting each other.
                        if (!topologyMap.ContainsKey(areaDef.AreaType))
                        {
                            topologyMap.Add(areaDef.AreaType, new List<UtilityLib.TopologyDefinitionNS.TopologyDefinition>());
                        }

                        topologyMap[areaDef.AreaType].Add(topDef);
                    }
                }
            }
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// The steps run in a fixed order. Calibration data comes first, and if it fails nothing
        /// else changes. The sequence property comes next and reports no outcome. The definitions
        /// manager comes last, and its result is returned. A topology found in no area gives an
        /// empty map, so the calibration step succeeds without changing anything.
        /// </summary>
        public QSMResult ModifyInstanceIdForModuleInTopology(uint topologyId, uint moduleId, uint oldInstanceId, uint newInstanceId)
        {
            QSMResult result = new QSMResult();

            Dictionary<UtilityLib.Enums.AREA, List<UtilityLib.TopologyDefinitionNS.TopologyDefinition>> topologyMap;
            GetTopologyAreaMap(topologyId, out topologyMap);

            result = ModifyInstanceIdCalDataForModule(topologyMap, moduleId, oldInstanceId, newInstanceId);
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                Diagnostics.Logging.Logger.Instance.Log(Diagnostics.Logging.LogMsgTypes.Error, _MDTAG, "Error replacing instance data from primary indices!");
                return result;
            }

            ModifyModuleInstanceInfoFromAvcsProperty(topologyId, moduleId, oldInstanceId, newInstanceId);

            //Now do OPEN DSP Manager changes
            result = m_definitionsManager.ModifyModuleInstanceIdsForATopology(topologyId, moduleId, oldInstanceId, newInstanceId);

            return result;
        }

        /// <summary>
        /// Reads the processor-ID sequence property through the global file manager and rewrites
        /// the module entries in the given topology that match both moduleId and oldInstanceId. It
        /// then writes the parsed object back. A missing property means no write; otherwise the
        /// property is written back even when nothing matched.
        /// </summary>
        private void ModifyModuleInstanceInfoFromAvcsProperty(uint topologyId, uint moduleId, uint oldInstanceId, uint newInstanceId)
        {
            ACDBFileManagerNS.IACDBFileManager globalCalFileManager;
            m_qwspFileManager.GetGlobalACDBFileManager(out globalCalFileManager);

            byte[] data;
            globalCalFileManager.GetGlobalPropertyData(_AVCS_TOPO_SEQ_WITH_PROC_ID_PROPERTY, out data);

            if (data != null)
            {
                QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.AVCSTopoSeqWithProcIDInfo avcsTopoSeqInfo = new QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.AVCSTopoSeqWithProcIDInfo(data);

                foreach (QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.AVCSTopoDefStructureWithProcID topology in avcsTopoSeqInfo.TopList)
                {
                    if (topology.TopID == topologyId)
                    {
                        foreach (QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.AVCSModuleProcIDInfo module in topology.ModInfoList)
                        {
                            if (module.ModID == moduleId && module.InstanceID == oldInstanceId)
                            {
                                // The instance ID is cast to ushort, so only its low 16 bits reach
                                // the property; for example, 70000 is stored as 4464.
                                module.Replace(moduleId, (ushort)newInstanceId);
                            }
                        }
                    }
                }
                globalCalFileManager.SetGlobalPropertyData(_AVCS_TOPO_SEQ_WITH_PROC_ID_PROPERTY, avcsTopoSeqInfo);
            }
        }

        #endregion Public Methods

        /// <summary>
        /// Walks each area in the map and asks GetTablesToQuery for that area's table IDs. For each
        /// table, it builds primary indices filtered by area, topology IDs and module, then moves
        /// the matching entries. The first failing table ends the call with that result, and tables
        /// already handled stay changed. An empty map returns success.
        /// </summary>
        private QSMResult ModifyInstanceIdCalDataForModule(Dictionary<UtilityLib.Enums.AREA, List<UtilityLib.TopologyDefinitionNS.TopologyDefinition>> topologyMap, uint moduleId, uint oldInstanceId, uint newInstanceId)
        {
            QSMResult result = new QSMResult();
            foreach (UtilityLib.Enums.AREA area in topologyMap.Keys)
            {
                List<uint> tablesToQuery = GetTablesToQuery(area);
                // Gets one ID per matching definition. With the map from GetTopologyAreaMap every
                // ID equals the requested topology ID, so repeats occur when an area holds several
                // matching definitions.
                List<uint> topologyIdsList = new List<uint>();
                foreach (UtilityLib.TopologyDefinitionNS.TopologyDefinition topologyDef in topologyMap[area])
                {
                    topologyIdsList.Add(topologyDef.TopologyID);
                }

                foreach (uint tableId in tablesToQuery)
                {
                    Dictionary<ACDBFileManagerNS.IACDBFileManager, List<ACDBFileManagerNS.PrimaryIndices>> primaryIndicesMap;
                    // The indices come back grouped by calibration file manager, and this grouping
                    // drives the per-file loop in the move step.
                    result = ConstructPrimaryIndices(tableId, area, topologyIdsList, moduleId, out primaryIndicesMap);
                    if (result.Code != QSM_RESULT.SUCCESS)
                    {
                        Diagnostics.Logging.Logger.Instance.Log(Diagnostics.Logging.LogMsgTypes.Error, _MDTAG, "Error initializing primary indices!");
                        return result;
                    }
                    result = ModifyInstanceCalDataFromPrimaryIdx(tableId, primaryIndicesMap, moduleId, oldInstanceId, newInstanceId);
                    if (result.Code != QSM_RESULT.SUCCESS)
                    {
                        Diagnostics.Logging.Logger.Instance.Log(Diagnostics.Logging.LogMsgTypes.Error, _MDTAG, "Error deleting data from primary indices!");
                        return result;
                    }
                }
            }
            result.LogSuccess();
            return result;
        }

        /// <summary>
        /// Moves each calibration entry keyed by moduleId and oldInstanceId to the same keys with
        /// newInstanceId, across every file manager in the map. Secondary indices are fetched per
        /// primary index and merged with it, so the module and instance keys can be checked on the
        /// combined set.
        /// </summary>
        private QSMResult ModifyInstanceCalDataFromPrimaryIdx(uint tableID, Dictionary<ACDBFileManagerNS.IACDBFileManager, List<ACDBFileManagerNS.PrimaryIndices>> primaryIndicesMap,
                                                                uint moduleId, uint oldInstanceId, uint newInstanceId)
        {
            QSMResult result = new QSMResult();

            ACDBFileManagerNS.TableDefinition tableDef;
            // The table definition is what merges a primary and a secondary index into one Indices
            // set.
            GetTableDefinition(tableID, out tableDef);

            foreach (ACDBFileManagerNS.IACDBFileManager calFileManager in primaryIndicesMap.Keys)
            {
                List<ACDBFileManagerNS.PrimaryIndices> primaryIdicesList = primaryIndicesMap[calFileManager];

                foreach (ACDBFileManagerNS.PrimaryIndices primaryIndex in primaryIdicesList)
                {
                    //Get Secondary indices list                            
                    List<ACDBFileManagerNS.SecondaryIndices> secondaryIndicesList;
                    calFileManager.GetSecondaryIndicesList(tableID, primaryIndex, out secondaryIndicesList);

                    foreach (ACDBFileManagerNS.SecondaryIndices secondaryIndex in secondaryIndicesList)
                    {
                        ACDBFileManagerNS.Indices mergedIndices;
                        tableDef.MergePrimaryAndSecondaryToIndices(primaryIndex, secondaryIndex, out mergedIndices);

                        // Entries in tables with no MODULE or no INSTANCE index never match and
                        // are left alone. For example, with moduleId 5, oldInstanceId 0 and
                        // newInstanceId 1, an entry with MODULE 5 and INSTANCE 0 is read, stored
                        // under the same indices but with INSTANCE 1, and then the INSTANCE 0
                        // entry is removed.
                        if(mergedIndices.IndicesList.ContainsKey(ACDBFileManagerNS.TABLE_INDEX.MODULE) &&
                            mergedIndices.IndicesList.ContainsKey(ACDBFileManagerNS.TABLE_INDEX.INSTANCE) &&
                           mergedIndices.IndicesList[ACDBFileManagerNS.TABLE_INDEX.MODULE] == moduleId &&
                            mergedIndices.IndicesList[ACDBFileManagerNS.TABLE_INDEX.INSTANCE] == oldInstanceId)
                        {
                            byte[] data;
                            // The data is read first so the same bytes are stored under the new
                            // indices.
                            QSM_RESULT getCalDataResult = calFileManager.GetCalData(tableID, primaryIndex, secondaryIndex, out data);
                            if (getCalDataResult != QSM_RESULT.SUCCESS)
                            {
                                result.LogError(getCalDataResult, "Error getting cal data!");
                                return result;
                            }

                            // Only the INSTANCE index changes; every other merged key carries over
                            // to the new entry.
                            ACDBFileManagerNS.Indices newSectionIndices = new ACDBFileManagerNS.Indices(mergedIndices.IndicesList);
                            newSectionIndices.IndicesList[ACDBFileManagerNS.TABLE_INDEX.INSTANCE] = newInstanceId;

                            // Writing before removing means a failed write leaves the old entry in
                            // place, while a failed remove leaves both entries. Moves completed
                            // earlier in this call are not undone on either failure.
                            QSM_RESULT setCalDataResult = calFileManager.SetCalData(tableID, newSectionIndices, data, true);
                            if (setCalDataResult != QSM_RESULT.SUCCESS)
                            {
                                result.LogError(setCalDataResult, "Error setting cal data!");
                                return result;
                            }

                            QSM_RESULT removeCalDataResult = calFileManager.RemoveCalData(tableID, primaryIndex, secondaryIndex);
                            if (removeCalDataResult != QSM_RESULT.SUCCESS)
                            {
                                result.LogError(removeCalDataResult, "Error deleting old cal data!");
                                return result;
                            }
                        }
                    }
                } //foreach (ACDBFileManagerNS.PrimaryIndices primaryIndex in primaryIdicesList)
            }

            result.LogSuccess();
            return result;
        }
        #endregion Module Discovery

        #region Runtime Parameter Config

        #region Private Methods

        /// <summary>
        /// Sets m_qwspFileManager's modified flag only when the definitions manager reports
        /// success, so a failed update does not mark pending changes.
        /// </summary>
        private QSMResult UpdateAreaDefinition(UtilityLib.Enums.AREA area, UtilityLib.Enums.ACTION_TYPE actionType, UtilityLib.TopologyDefinitionNS.ITopologyDefinition topologyDef)
        {
            QSMResult result = m_definitionsManager.UpdateAreaDefinition(area, actionType, topologyDef);
            if (result.Code == QSM_RESULT.SUCCESS)
            {
                m_qwspFileManager.SetModifiedFlag(true);
            }
            return result;
        }

        /// <summary>
        /// Rebuilds the named topology's module list in each of the three sequence properties from
        /// topDef.ModuleSequenceList, keeping the topology's ID and Topo_config. A property that is
        /// absent, or that does not contain the topology, is not written.
        /// </summary>
        private QSMResult UpdateTopologySequence(UtilityLib.TopologyDefinitionNS.ITopologyDefinition topDef)
        {
            QSMResult result = new QSMResult();
            byte[] payload = null;
            GetGlobalPropertyData(_AVCS_TOPO_SEQ_PROPERTY, out payload);
            if (payload != null)
            {
                QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.AVCSTopologySeqInfo avcsTopoInfo = new QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.AVCSTopologySeqInfo(payload);
                QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.AVCSTopoDefStruct existingTop = avcsTopoInfo.TopList.FirstOrDefault(x => x.TopID == topDef.TopologyID);
                if (existingTop != null)
                {
                    // A fresh entry is built instead of editing existingTop, so modules missing
                    // from ModuleSequenceList are dropped and the list follows its order.
                    QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.AVCSTopoDefStruct newTop = new QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.AVCSTopoDefStruct(existingTop.TopID, existingTop.Topo_config);
                    foreach (UtilityLib.TopologyDefinitionNS.ModuleSequenceInfo moduleDef in topDef.ModuleSequenceList)
                    {
                        QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.AVCSModuleInfo newModuleInfo = new QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.AVCSModuleInfo(moduleDef.ModuleId);
                        newTop.ADD(newModuleInfo);
                    }

                    // The old entry is removed by ID and the rebuilt one added, then the whole
                    // property is regenerated as a payload and written.
                    avcsTopoInfo.RemoveTopologyById(existingTop.TopID);
                    avcsTopoInfo.ADD(newTop);

                    SetGlobalPropertyData(_AVCS_TOPO_SEQ_PROPERTY, avcsTopoInfo.GeneratePayload());
                }
            }

            payload = null;
            GetGlobalPropertyData(_AVCS_TOPO_SEQ_WITH_INSTANCE_PROPERTY, out payload);
            if (payload != null)
            {
                QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.AVCSTopoSeqWithInstanceInfo avcsTopoInfo = new QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.AVCSTopoSeqWithInstanceInfo(payload);
                QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.AVCSTopoDefStructureWithInstance existingTop =
                    avcsTopoInfo.TopList.FirstOrDefault(x => x.TopID == topDef.TopologyID);
                if (existingTop != null)
                {
                    QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.AVCSTopoDefStructureWithInstance newTop =
                        new QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.AVCSTopoDefStructureWithInstance(existingTop.TopID, existingTop.Topo_config);
                    foreach (UtilityLib.TopologyDefinitionNS.ModuleSequenceInfo moduleDef in topDef.ModuleSequenceList)
                    {
                        // Every entry in ModuleSequenceList must carry an InstanceId value here,
                        // and the processor-ID pass below also needs a ProcId value.
                        QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.AVCSModuleInstanceInfo newModuleInfo = 
                            new QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.AVCSModuleInstanceInfo(moduleDef.ModuleId, moduleDef.InstanceId.Value);
                        newTop.ADD(newModuleInfo);
                    }
                    avcsTopoInfo.RemoveTopologyById(existingTop.TopID);
                    avcsTopoInfo.ADD(newTop);

                    SetGlobalPropertyData(_AVCS_TOPO_SEQ_WITH_INSTANCE_PROPERTY, avcsTopoInfo.GeneratePayload());
                }
            }

            payload = null;
            GetGlobalPropertyData(_AVCS_TOPO_SEQ_WITH_PROC_ID_PROPERTY, out payload);
            if (payload != null)
            {
                QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.AVCSTopoSeqWithProcIDInfo avcsTopoInfo = new QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.AVCSTopoSeqWithProcIDInfo(payload);
                QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.AVCSTopoDefStructureWithProcID existingTop =
                    avcsTopoInfo.TopList.FirstOrDefault(x => x.TopID == topDef.TopologyID);
                if (existingTop != null)
                {
                    QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.AVCSTopoDefStructureWithProcID newTop =
                        new QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.AVCSTopoDefStructureWithProcID(existingTop.TopID, existingTop.Topo_config);
                    foreach (UtilityLib.TopologyDefinitionNS.ModuleSequenceInfo moduleDef in topDef.ModuleSequenceList)
                    {
                        QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.AVCSModuleProcIDInfo newModuleInfo =
                            new QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.AVCSModuleProcIDInfo(moduleDef.ModuleId, moduleDef.InstanceId.Value, moduleDef.ProcId.Value);
                        newTop.ADD(newModuleInfo);
                    }
                    avcsTopoInfo.RemoveTopologyById(existingTop.TopID);
                    avcsTopoInfo.ADD(newTop);

                    SetGlobalPropertyData(_AVCS_TOPO_SEQ_WITH_PROC_ID_PROPERTY, avcsTopoInfo.GeneratePayload());
                }
            }

            // Success is reported even when none of the three properties was found.
            result.LogSuccess();
            return result;
        }
        #endregion Private Methods
        #endregion Runtime Parameter Config
        #endregion OpenDSP
    }
}
