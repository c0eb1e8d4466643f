/*
 * Swaps, overwrites, updates and appends a module's calibration data in the session's calibration
 * files, for every topology that holds the module. Each public or private entry point walks the
 * topologies grouped by area and then each table that GetTablesToQuery lists for that area. For
 * each table it builds primary indices per file manager, filtered by topology IDs and module id. A
 * per-table worker then removes, rewrites or adds rows. A replace also rewrites the module id in
 * the two global AVCS topology properties and in the definitions manager. Every step stops at the
 * first failure and returns that result, and writes already made stay in place.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using obviro.mm.avt.Diagnostics.Logging;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.CodecDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.DeviceDesignerDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.OpenDSPDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS;
using ResourcesLibrary;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;


namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    // Implements all the interfaces of private data processors.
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

        #region OverWrite Module

        /// <summary>
        /// Deletes every row of the deleted module in one table and writes default rows for the
        /// added module in their place. It also moves the module's vocoder direction entry for
        /// voice COPP areas. Rows are found by merging each primary index with each of its
        /// secondary indices. newInstanceId, when given, replaces the INSTANCE index of every new
        /// row.
        /// </summary>
        private QSMResult ReplaceCalDataFromPrimaryIdx(uint tableID,
            AREA area,
            Dictionary<IACDBFileManager, List<PrimaryIndices>> primaryIndicesMap,
            IModuleDefinition tobeDeletedModule,
            IModuleDefinition tobeAddedModule, 
            uint? newInstanceId)
        {
            QSMResult result = new QSMResult();

            TableDefinition tdef;
            GetTableDefinition(tableID, out tdef);

            List<PrimaryIndices> piList;


            // Each file manager is processed with only its own primary index list, and all reads
            // and writes go through that same manager.
            foreach (IACDBFileManager iafm in primaryIndicesMap.Keys)
            {
                piList = primaryIndicesMap[iafm];

                //Get CalFileData for each primary idx and construct SecondaryIdx
                foreach (PrimaryIndices curPI in piList)
                {
                    //Get AFE Properties if required
                    DeviceProperties afeProps = null;

                    // Device properties are looked up with the first value of the primary index,
                    // and only for device or device-pair tables. For other table types afeProps
                    // stays null and is passed as null to the default-data lookup.
                    if ((tdef.Type == TABLE_TYPE.DEVICE_BASED) ||
                        (tdef.Type == TABLE_TYPE.DEVICE_PAIR_BASED))
                    {
                        iafm.GetDeviceInfo(curPI.IdxValueList[0], ref afeProps);
                    }
                    //Get SecIdxList
                    List<SecondaryIndices> siList;
                    iafm.GetSecondaryIndicesList(tableID, curPI, out siList);

                    // paramId is reset for each primary index, so the first matching row under
                    // that primary index fixes which param group triggers the writes.
                    uint? paramId = null;
                    //For each SecIdx that contains Module id, replace the cal data.
                    foreach (SecondaryIndices curSI in siList)
                    {
                        Indices indices;

                        tdef.MergePrimaryAndSecondaryToIndices(
                            curPI,
                            curSI,
                            out indices);

                        // Only rows whose merged MODULE index equals the deleted module are
                        // touched. Tables whose indices have no MODULE entry are passed over
                        // entirely.
                        if (indices.IndicesList.ContainsKey(TABLE_INDEX.MODULE) &&
                            (indices.IndicesList[TABLE_INDEX.MODULE] == tobeDeletedModule.ModuleId))
                        {
                            if (!paramId.HasValue)
                            {
                                paramId = indices.IndicesList[TABLE_INDEX.PARAM];
                            }
                            // New rows are written only for rows of the first-seen param. For
                            // example, if the deleted module has rows for P1 and P2 at sample
                            // rates 8000 and 16000 (P1 seen first), the two P1 rows each write a
                            // full set of added-module rows, and the P2 rows are only removed.
                            if (paramId.HasValue &&
                                (indices.IndicesList[TABLE_INDEX.PARAM] == paramId.Value))
                            {
                                //Replace stuff..
                                foreach (IParamDefinition param in tobeAddedModule.ParamDefinitions)
                                {
                                    // Only params the tool may write get a row. Params with any
                                    // other tool policy are left out of the new module's data.
                                    if (param.ToolPolicy == TOOL_POLICY.READ_WRITE ||
                                        param.ToolPolicy == TOOL_POLICY.WRITE_ONLY)
                                    {
                                        byte[] defaultData = null;

                                        // A copy is edited so the merged indices of the current
                                        // row stay intact. The old row is still removed below
                                        // through curPI and curSI.
                                        Dictionary<TABLE_INDEX, uint> indicesMap = new Dictionary<TABLE_INDEX, uint>(indices.IndicesList);

                                        indicesMap[TABLE_INDEX.MODULE] = tobeAddedModule.ModuleId;
                                        indicesMap[TABLE_INDEX.PARAM] = param.ParamId;

                                        // The instance is changed only when the table indexes by
                                        // INSTANCE. A null newInstanceId keeps whatever instance
                                        // value the old row had.
                                        if (newInstanceId.HasValue && indicesMap.ContainsKey(TABLE_INDEX.INSTANCE))
                                        {
                                            indicesMap[TABLE_INDEX.INSTANCE] = newInstanceId.Value;
                                        }

                                        Indices newIndices = new Indices(indicesMap);

                                        // get default values for added module. 
                                        GetDefaultDataForModule(tobeAddedModule, afeProps, tableID, 
                                            newIndices, out defaultData);

                                        QSM_RESULT qsmr = iafm.SetCalData(tableID,
                                            newIndices,
                                            defaultData,
                                            true);


                                        // On the first failed write the method returns. Rows
                                        // already written or removed earlier in this call are not
                                        // rolled back.
                                        if (qsmr != QSM_RESULT.SUCCESS)
                                        {
                                            result.LogError(qsmr, "Error setting cal data!");
                                            return result;
                                        }

                                    }
                                }

                            }

                            // Removal runs for every row of the deleted module, whatever its
                            // param. For rows of the first param it runs after their replacement
                            // rows are written.
                            QSM_RESULT curResult = iafm.RemoveCalData(tableID,
                                curPI,
                                curSI);
                            if (curResult != QSM_RESULT.SUCCESS)
                            {
                                result.LogError(curResult,
                                    "Error deleting cal data!");
                                return result;
                            }
                        }

                    }

                    //For HAC, check if module was sending blocks to Tx..
                    if (((area == AREA.VOICE_COPP_RX) || 
                        (area == AREA.VOICE_COPP_TX)))
                    {
                        // The vocoder map is read per primary index. The deleted module's
                        // direction is carried over to the added module.
                        Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> mtdMap = new Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION>();
                        iafm.GetVocoderModuleMap(curPI, ref mtdMap);

                        if (mtdMap.ContainsKey(tobeDeletedModule.ModuleId))
                        {
                            VOCODER_MODULE_TYPE_DIRECTION dir = mtdMap[tobeDeletedModule.ModuleId];

                            mtdMap.Remove(tobeDeletedModule.ModuleId);
                            // If the added module already has an entry, its existing direction is
                            // kept and the deleted module's entry is simply dropped.
                            if (!mtdMap.ContainsKey(tobeAddedModule.ModuleId))
                            {
                                mtdMap.Add(tobeAddedModule.ModuleId, dir);
                            }

                            // The map is written back only when it held the deleted module, so
                            // untouched primary indices are not rewritten.
                            iafm.SetVocoderModuleMap(curPI, mtdMap);
                        }
                    }
                }


            }

            // Success is logged only after every file manager and every primary index has been
            // processed.
            result.LogSuccess();

            return result;
        }

        /// <summary>
        /// Builds the default-data dependencies, which here hold only a sample rate. Device tables
        /// read it from the sample-rate indices, and device-pair tables derive it from the voice
        /// bandwidth index. For example, a device-pair table with VOICE_BANDWIDTH 2 gives 16000.
        /// Any other table type leaves the rate at 0.
        /// </summary>
        private void GetDefaultDependencies(TableDefinition tdef,
            AREA area,
            IACDBFileManager afm,
            Indices indices,
            out DefaultDataDependencies defaultDependencies)
        {
            DependenciesList dependencyList = new DependenciesList();

            uint samplingRate = 0;

            if (tdef.Type == TABLE_TYPE.DEVICE_BASED)
            {
                //Get SamplingRate; 
                samplingRate = GetSamplingRateFromIndices(indices);
            }


            if (tdef.Type == TABLE_TYPE.DEVICE_PAIR_BASED)
            {

                //Get VoiceSamplingRate
                samplingRate = GetVocSampleRateFromIndices(indices);
            }


            // Enum.ToObject does not check that the number is a defined SAMPLERATE member, so 0 or
            // an unlisted rate is converted as is.
            dependencyList.SampleRate = ((SAMPLERATE)Enum.ToObject(typeof(SAMPLERATE), samplingRate));

            defaultDependencies = new DefaultDataDependencies(dependencyList);
        }

        /// <summary>
        /// Maps the VOICE_BANDWIDTH index value to a sample rate through a fixed table. For
        /// example, 18 gives 32000 and 19 gives 48000. A missing index or a value not in the table
        /// gives 0.
        /// </summary>
        internal static uint GetVocSampleRateFromIndices(Indices indices)
        {
            uint voiceBandWidth = 0;
            if (indices.IndicesList.ContainsKey(TABLE_INDEX.VOICE_BANDWIDTH))
            {
                voiceBandWidth = indices.IndicesList[TABLE_INDEX.VOICE_BANDWIDTH];
            }

            //Get Voice related SampleRate from voiceBandWidth Table
            uint samplingRate = 0;
            switch (voiceBandWidth)
            {
                case 1:
                case 5:
                case 6:
                case 11:
                case 13:
                case 14:
                case 15:
                case 17:
                case 20:
                    samplingRate = 8000;
                    break;

                case 2:
                case 7:
                case 16:
                case 21:
                case 24:
                    samplingRate = 16000;
                    break;

                case 18:
                case 22:
                    samplingRate = 32000;
                    break;

                case 19:
                case 23:
                    samplingRate = 48000;
                    break;

                default:
                    break;
            }

            return samplingRate;

        }

        /// <summary>
        /// Returns the first sample-rate index present, in the order SAMPLERATE, SAMPLERATE_RX,
        /// SAMPLERATE_TX, AFE_SAMPLERATE_RX, AFE_SAMPLERATE_TX. For example, indices with both
        /// SAMPLERATE_RX and AFE_SAMPLERATE_TX give the RX value. If none is present it returns 0.
        /// </summary>
        internal static uint GetSamplingRateFromIndices(Indices indices)
        {
            uint samplingRate = 0;

            if (indices.IndicesList.ContainsKey(TABLE_INDEX.SAMPLERATE))
            {
                samplingRate = indices.IndicesList[TABLE_INDEX.SAMPLERATE];
            }
            else if (indices.IndicesList.ContainsKey(TABLE_INDEX.SAMPLERATE_RX))
            {
                samplingRate = indices.IndicesList[TABLE_INDEX.SAMPLERATE_RX];
            }
            else if (indices.IndicesList.ContainsKey(TABLE_INDEX.SAMPLERATE_TX))
            {
                samplingRate = indices.IndicesList[TABLE_INDEX.SAMPLERATE_TX];
            }
            else if (indices.IndicesList.ContainsKey(TABLE_INDEX.AFE_SAMPLERATE_RX))
            {
                samplingRate = indices.IndicesList[TABLE_INDEX.AFE_SAMPLERATE_RX];
            }
            else if (indices.IndicesList.ContainsKey(TABLE_INDEX.AFE_SAMPLERATE_TX))
            {
                samplingRate = indices.IndicesList[TABLE_INDEX.AFE_SAMPLERATE_TX];
            }

            return samplingRate;

        }

        #endregion

        #region OverWriteModule




        /// <summary>
        /// Overwrites the module's rows in every table of every area. All topologies of one area
        /// are handled together through a single list of topology IDs. The per-table work is done
        /// by OverWriteCalDataFromPrimaryIdx.
        /// </summary>
        private QSMResult OverWriteCalDataForModule(
            Dictionary<AREA, List<TopologyDefinition>> topologyMap,
            IModuleDefinition tobeUpdatedModule)
        {
            QSMResult result = new QSMResult();
            foreach (AREA area in topologyMap.Keys)
            {
                List<uint> tablesInArea = GetTablesToQuery(area);

                // The same topology ID list is reused for every table of the area.
                List<uint> topologyIDsToDelete = new List<uint>();
                foreach (TopologyDefinition topology in topologyMap[area])
                {
                    topologyIDsToDelete.Add(topology.TopologyID);
                }

                foreach (uint table in tablesInArea)
                {
                    //Construct primary indices
                    Dictionary<IACDBFileManager, List<PrimaryIndices>> primaryIndex_acdbfileManager_map;
                    // The primary indices are limited to the listed topologies and to the module
                    // id. They are returned grouped by the file manager that owns them.
                    result = ConstructPrimaryIndices(table,
                        area,
                        topologyIDsToDelete,
                        tobeUpdatedModule.ModuleId,
                        out primaryIndex_acdbfileManager_map);

                    // The method stops at the first table that fails. Tables already handled in
                    // this or earlier areas keep their changes.
                    if (result.Code != QSM_RESULT.SUCCESS)
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, _MDTAG,
                            "Error initializing primary indices!");
                        return result;

                    }

                    result = OverWriteCalDataFromPrimaryIdx(table,
                        area, primaryIndex_acdbfileManager_map, tobeUpdatedModule);

                    if (result.Code != QSM_RESULT.SUCCESS)
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, _MDTAG,
                            "Error updating data from primary indices!");
                        return result;

                    }
                }

            }

            // An empty topologyMap reaches this point without touching any data and reports
            // success.
            result.LogSuccess();
            return result;
        }


        #endregion


        #region UpdateModule


        /// <summary>
        /// Applies a parameter diff between curModule and tobeUpdatedModule to the module's rows.
        /// The rows are found per area and table as for an overwrite. The diff is regrouped once by
        /// change type and shared by every table.
        /// </summary>
        private QSMResult UpdateCalDataForModule(
            Dictionary<AREA, List<TopologyDefinition>> topologyMap,
            IModuleDefinition tobeUpdatedModule,
            IModuleDefinition curModule,
            Dictionary<IParamDescription, DIFF_TYPE> diffModuleParam)
        {
            QSMResult result = new QSMResult();


            Dictionary<DIFF_TYPE, List<IParamDescription>> diffType_paramMap = 
                new Dictionary<DIFF_TYPE,List<IParamDescription>>();


            // Inverts the param-to-change-type map. For example, if A and C map to one type and B
            // to another, the result holds two lists, [A, C] and [B], keyed by those types.
            foreach (IParamDescription param in diffModuleParam.Keys)
            {
                if(!diffType_paramMap.ContainsKey(diffModuleParam[param]))
                {
                    diffType_paramMap.Add(diffModuleParam[param],new List<IParamDescription>());
                }

                diffType_paramMap[diffModuleParam[param]].Add(param);
                
            }


            foreach (AREA area in topologyMap.Keys)
            {
                List<uint> tablesInArea = GetTablesToQuery(area);

                List<uint> topologyIDsToUpdate = new List<uint>();
                foreach (TopologyDefinition topology in topologyMap[area])
                {
                    topologyIDsToUpdate.Add(topology.TopologyID);
                }

                foreach (uint table in tablesInArea)
                {
                    //Construct primary indices
                    Dictionary<IACDBFileManager, List<PrimaryIndices>> primaryIndex_acdbfileManager_map;
                    result = ConstructPrimaryIndices(table,
                        area,
                        topologyIDsToUpdate,
                        tobeUpdatedModule.ModuleId,
                        out primaryIndex_acdbfileManager_map);

                    if (result.Code != QSM_RESULT.SUCCESS)
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, _MDTAG,
                            "Error initializing primary indices!");
                        return result;

                    }

                    // Both module definitions and the grouped diff go to the per-table worker,
                    // which reads the old rows through curModule's layout.
                    result = UpdateCalDataFromPrimaryIdx(table,
                        area, primaryIndex_acdbfileManager_map, tobeUpdatedModule, curModule,
                        diffType_paramMap);

                    if (result.Code != QSM_RESULT.SUCCESS)
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, _MDTAG,
                            "Error updating data from primary indices!");
                        return result;

                    }
                }

            }

            result.LogSuccess();
            return result;



        }
        #endregion

        #region ReplaceModule

        /// <summary>
        /// Replaces tobeDeletedModule with tobeAddedModule topology by topology. An instance id is
        /// chosen for each topology, and every table's rows are swapped. Then the AVCS global
        /// properties and the definitions manager are updated. An early return leaves both of these
        /// unchanged.
        /// </summary>
        public QSMResult ReplaceCalDataForModule(Dictionary<AREA, List<TopologyDefinition>> topologyMap,
            IModuleDefinition tobeDeletedModule,
            IModuleDefinition tobeAddedModule)
        {
            ushort curMaxInstanceId = 0;
            QSMResult result = new QSMResult();

         // check if instanceIds are to be supported
            bool isInstanceIdSupported;
            // Instance support is queried once and applies to every topology.
            IsInstanceIdsSupported(out isInstanceIdSupported);

            foreach (AREA area in topologyMap.Keys)
            {
                List<uint> tablesInArea = GetTablesToQuery(area);

                foreach (TopologyDefinition topology in topologyMap[area])
                {
                    uint? newInstanceId = null;
                    bool containsMultipleInstances = false;

                    // The check is made for the added module: whether this topology already holds
                    // it, and its highest instance id there.
                    containsMultipleInstances = topology.IsModuleExists(tobeAddedModule, out curMaxInstanceId);

                    if (containsMultipleInstances)
                    {
                        // The new instance follows the highest existing one, for example 2 gives
                        // 3. ushort plus 1u is computed as uint, so 65535 gives 65536 and does not
                        // wrap.
                        newInstanceId = curMaxInstanceId + 1u;
                    }
                    else if (isInstanceIdSupported)
                    {
                        // When instances are supported and the added module is not yet in the
                        // topology, its rows get instance 0. Without support the id stays null and
                        // rows keep their old instance.
                        newInstanceId = 0;
                    }

                    // A topology that already holds the added module cannot take a second copy
                    // when instance ids are not supported, so the replace stops here.
                    if (containsMultipleInstances && !isInstanceIdSupported)
                    {
                        result.LogError(QSM_RESULT.ERROR_MDW_MULTIPLE_MODULE_INSTANCES_FOUND, "Topology " + topology.TopologyName + " contains multiple instances for the module!");
                        return (result);
                    }


                    foreach (uint table in tablesInArea)
                    {
                        // A one-entry list is built per topology so that each topology's rows get
                        // that topology's own instance id.
                        List<uint> topologyIDsToDelete = new List<uint>();
                        topologyIDsToDelete.Add(topology.TopologyID);

                        //Construct primary indices
                        Dictionary<IACDBFileManager, List<PrimaryIndices>> primaryIndex_acdbfileManager_map;
                        result = ConstructPrimaryIndices(table,
                            area,
                            topologyIDsToDelete,
                            tobeDeletedModule.ModuleId,
                            out primaryIndex_acdbfileManager_map);

                        if (result.Code != QSM_RESULT.SUCCESS)
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, _MDTAG,
                                "Error initializing primary indices!");
                            return result;

                        }

                        result = ReplaceCalDataFromPrimaryIdx(table,
                            area, primaryIndex_acdbfileManager_map, tobeDeletedModule, tobeAddedModule, newInstanceId);

                        if (result.Code != QSM_RESULT.SUCCESS)
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, _MDTAG,
                                "Error deleting data from primary indices!");
                            return result;

                        }
                    }
                }

            }

            // This runs only after every table of every topology has succeeded.
            ReplaceModuleFromAvcsProperty(tobeDeletedModule, tobeAddedModule);

            // The returned result is the one from the definitions manager call.
            result = m_definitionsManager.ReplaceModuleFromAreaAndTopologyList(isInstanceIdSupported,
                tobeDeletedModule.ModuleId,
                tobeAddedModule);
            result.LogSuccess();
            return result;
        }
        /// <summary>
        /// Returns true only when the list holds both the added and the deleted module.
        /// maxInstanceId is the highest InstanceID among the added module's entries, and it is set
        /// even when the method returns false. For example, [(added,0), (added,2), (deleted,0)]
        /// gives true with 2. A list without the added module gives false with 0.
        /// </summary>
        public bool AreModuleExists(ReadOnlyCollection<AVCSModuleProcIDInfo> modList, 
            IModuleDefinition tobeAddedModule, 
            IModuleDefinition tobeDeletedModule,
            out ushort maxInstanceId)
        {
            bool moduleOneExists = false;
            bool moduleTwoExists = false;
            maxInstanceId = 0;
            List<ushort> instanceList = new List<ushort>();
            foreach (AVCSModuleProcIDInfo mod in modList)
            {
                if (mod.ModID == tobeAddedModule.ModuleId)
                {
                    moduleOneExists = true;
                    instanceList.Add(mod.InstanceID);
                }
                if(mod.ModID == tobeDeletedModule.ModuleId)
                {
                    moduleTwoExists = true;
                }
            }
            if (instanceList.Count 
                > 0)
            {
                maxInstanceId = instanceList.Max();
            }
            if (moduleOneExists)
            {
                return moduleTwoExists;
            }
            return false;
        }



        /// <summary>
        /// Rewrites the module id in the two AVCS topology-sequence global properties of the global
        /// file manager. Each property is parsed, edited in its parsed object and written back
        /// whole. A property that returns null data is skipped.
        /// </summary>
        private void ReplaceModuleFromAvcsProperty(IModuleDefinition tobeDeletedModule, IModuleDefinition tobeAddedModule)
        {
            byte[] data;
            IACDBFileManager afm;
            m_qwspFileManager.GetGlobalACDBFileManager(out afm);
            //replacing for Avcstopologyseqinfo
            afm.GetGlobalPropertyData(_AVCS_TOPO_SEQ_PROPERTY, out data);
            AVCSTopologySeqInfo avcsTopologyInfo;
            if (data != null)
            {
                avcsTopologyInfo = new AVCSTopologySeqInfo(data);
                foreach (AVCSTopoDefStruct topoStruct in avcsTopologyInfo.TopList)
                {
                    foreach (AVCSModuleInfo eachMod in topoStruct.ModInfoList)
                    {
                        if (eachMod.ModID == tobeDeletedModule.ModuleId)
                        {
                            // Every entry of the deleted module in every topology is replaced.
                            // This structure carries no instance id.
                            eachMod.Replace(tobeAddedModule.ModuleId);
                        }
                    }

                }
                afm.SetGlobalPropertyData(_AVCS_TOPO_SEQ_PROPERTY, avcsTopologyInfo);
            }

            //replacing for AVCSTopoSeqWithProcIDInfo
            afm.GetGlobalPropertyData(_AVCS_TOPO_SEQ_WITH_PROC_ID_PROPERTY, out data);
           
            if (data != null)
            {
                AVCSTopoSeqWithProcIDInfo avcsTopologyProcIdInfo = new AVCSTopoSeqWithProcIDInfo(data);
                foreach (AVCSTopoDefStructureWithProcID topoStruct in avcsTopologyProcIdInfo.TopList)
                {
                    ushort maxInstanceId;
                    // The instance id is chosen per topology. It is the added module's highest
                    // instance plus one only when both modules are listed, and 0 otherwise.
                    bool moduleExists = AreModuleExists(topoStruct.ModInfoList, 
                        tobeAddedModule, tobeDeletedModule, out maxInstanceId);
                    ushort instanceId = 0;
                    if (moduleExists)
                    {
                        // The ushort cast wraps, so a highest instance of 65535 gives 0.
                        instanceId = (ushort)(maxInstanceId + 1);
                    }
                    
                    foreach (AVCSModuleProcIDInfo eachModInfo in topoStruct.ModInfoList)
                    {
                        if (eachModInfo.ModID == tobeDeletedModule.ModuleId)
                        {
                            eachModInfo.Replace(tobeAddedModule.ModuleId, instanceId);
                            // Only the first entry of the deleted module in each topology is
                            // replaced. Any later entries keep the old id.
                            break;
                        }
                    }

                }
                afm.SetGlobalPropertyData(_AVCS_TOPO_SEQ_WITH_PROC_ID_PROPERTY, avcsTopologyProcIdInfo);                    
                
            }

        }
        #endregion


        #region AppendModule



        /// <summary>
        /// Adds the module definition for ADSP, then fills calibration entries for the module in
        /// every table of the listed topologies. A failed add of the definition returns at once.
        /// </summary>
        public QSMResult AppendCalDataForModule(Dictionary<AREA, List<TopologyDefinition>> topologyMap,
            IModuleDefinition toBeAppendedModule)
        {
            // The first result is replaced by the definition update's result.
            QSMResult result = new QSMResult();

            //Add the module def to Definitions.
            result = UpdateModuleDefinition(DSP_TYPE.ADSP,
                ACTION_TYPE.ADD,
                toBeAppendedModule);
            // If the definition cannot be added, no calibration data is touched.
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                return result;
            }

            foreach (AREA area in topologyMap.Keys)
            {
                List<uint> tablesInArea = GetTablesToQuery(area);

                List<uint> topologyIDsToAppend = new List<uint>();
                foreach (TopologyDefinition topology in topologyMap[area])
                {
                    topologyIDsToAppend.Add(topology.TopologyID);
                }

                foreach (uint table in tablesInArea)
                {
                    //Construct primary indices
                    Dictionary<IACDBFileManager, List<PrimaryIndices>> primaryIndex_acdbfileManager_map;
                    result = ConstructPrimaryIndices(table,
                        area,
                        topologyIDsToAppend,
                        toBeAppendedModule.ModuleId,
                        out primaryIndex_acdbfileManager_map);

                    if (result.Code != QSM_RESULT.SUCCESS)
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, _MDTAG,
                            "Error initializing primary indices!");
                        return result;

                    }

                    // The per-table worker adds rows for the appended module under the primary
                    // indices built for it.
                    result = AppendCalDataFromPrimaryIdx(table,
                        area, primaryIndex_acdbfileManager_map, toBeAppendedModule);

                    if (result.Code != QSM_RESULT.SUCCESS)
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, _MDTAG,
                            "Error updating data from primary indices!");
                        return result;

                    }
                }

            }

            result.LogSuccess();
            return result;
        }

        #endregion




        /// <summary>
        /// Overwrites the module's calibration data in every topology of the given DSP type that
        /// holds the module's id. On success updatedModuleDef is set to the same newModuleDef
        /// object. On a null module or any failure it stays null.
        /// </summary>
        private QSMResult OverWriteModule(DSP_TYPE type, 
            IModuleDefinition newModuleDef, out IModuleDefinition updatedModuleDef)
        {
            updatedModuleDef = null;
            QSMResult result = new QSMResult();

            if (newModuleDef == null)
            {
                result.LogError(QSM_RESULT.ERROR_INVALID_PAYLOAD, "Module cannot be null");
                return result;
            }




            Dictionary<AREA, List<TopologyDefinition>> topologyMap;
            // The topologies are grouped by area, which is the shape OverWriteCalDataForModule
            // walks.
            GetTopologiesContainingModule(type,
                newModuleDef.ModuleId,
                out topologyMap);



            //update for all topologies containing the module.
            result = OverWriteCalDataForModule(
                topologyMap,
                newModuleDef);

            // A failed overwrite still returns its result, but the caller receives no updated
            // definition.
            if (result.Code == QSM_RESULT.SUCCESS)
            {
                updatedModuleDef = newModuleDef;
            }

            return result;
        }

    }
}
