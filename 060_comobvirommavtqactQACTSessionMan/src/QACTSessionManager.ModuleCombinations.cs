using System;
using System.Collections.Generic;
using System.Linq;

using obviro.mm.avt.UtilityLib.AreaDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;

using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS;




using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib;

using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition;
using System.Reflection;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using ResourcesLibrary;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    partial class QACTSessionManager :IACDBDataValidator, IModuleDiscoveryDataProcessor,
        IQACTSessionManager, IACDBDataProcessor, IAMDBDataProcessor, IBatchcopyDataProcessor, ICodecDataProcessor,
        IConversionWizardDataProcessor, IDefinitionsProvider, IDeviceDesignerDataProcessor,IDisposable,
        IWHSDeviceDesignerDataProcessor, IDiffMergeDataProcessor, IMetaInfoDataProcessor, IOpenDSPDataProcessor,
        ISystemDefaultDataProcessor, IWHSDataProcessor
    {
        #region Functions

        #region Module Discovery
        /// <summary>
        /// This function adds a new module to tables that may contain the module based on
        /// area type and primary indices combination for that table. Such combinations are already present for other modules.
        /// So, a new combination is created by replacing the corresponding module in an existing combination.
        /// So, the properties of the new module(e.g.channel) are set as the properties of the new replaced module's properties.
        /// </summary>
        /// <param name="tableID"> ID of the table to be added the module to.</param>
        /// <param name="area"> Area to be applied the changes to.The module will be added to tables that belong to the
        /// specified area.</param>
        /// <param name="curTopologyDef"> Topology that defines the specified area.</param>
        /// <param name="otherTopDef"> Topology defined by the other qwsp document(say, WB9250 topology indicates that 
        /// the working QWSP is WB9250 based solution).So,the other topology def in that QWSP is the top def in the WB9250
        /// model file).</param>
        /// <param name="primaryIndicesMap"> Map containing lists of valid primary indices. They are to be matched with secondary
        /// indices to be added.</param>
        /// <param name="module"> The module to be added to tables.</param>
        /// <returns> Result of the function call.</returns>
        private QSMResult AddNewCombinationForAModule(UInt32 tableID,
                                                      AREA area,
                                                      ITopologyDefinition curTopologyDef,
                                                      ITopologyDefinition otherTopDef,
                                                      Dictionary<IACDBFileManager, List<PrimaryIndices>> primaryIndicesMap,
                                                      IModuleDescription module)
        {
            QSMResult result = new QSMResult();

            TableDefinition tableDef;
            // The definition is fetched once per call and reused for every file and primary index
            // below, so each merge into table indices uses the same index layout.
            m_definitionsManager.GetTableDefinition(tableID, out tableDef);

            GlobalPropertyInfo globalPropInfo;
            m_qwspFileManager.GetGlobalInfo(out globalPropInfo);

            // Every file and every primary index in the map is visited; an empty map adds nothing
            // and still reports success.
            foreach (IACDBFileManager file in primaryIndicesMap.Keys)
            {
                foreach (PrimaryIndices primaryIndices in primaryIndicesMap[file])
                {
                    switch (area)
                    {
                        case AREA.AREA_STREAM_PP_TX:
                        case AREA.AREA_STREAM_PP_RX:
                            // The module is looked up in the other topology, not the current one,
                            // because its vocoder type comes from the incoming definition. If the
                            // id is missing there, the lookup returns null and the next line
                            // dereferences it.
                            IModuleDescription Description = otherTopDef.ModuleList.FirstOrDefault(x => x.ModuleId == module.ModuleId);

                            // For tables 2 and 41 only modules of the voice RX path type get new
                            // entries; any other vocoder type skips this primary index and moves
                            // on.
                            if (Description.VocoderModuleType != VOCODER_MODULE_TYPE.VOICE_RX_PATH &&
                                (tableID == 2 || tableID == 41))
                                continue;

                            List<uint> perIids = new List<uint>();
                            List<SecondaryIndices> secondaryIndicesList = new List<SecondaryIndices>();
                            List<uint> trueTxMultiChan = new List<uint>();
                            perIids.Add(module.ModuleId);

                            DeviceProperties device;
                            // The first primary index value is read as the device id; stream and
                            // postprocessing areas each have one device here.
                            GetDeviceInfo(primaryIndices.IdxValueList[0], out device);

                            m_definitionsManager.GenerateSecondaryIndicesToAdd(file, device, default(DeviceProperties), globalPropInfo, tableDef,
                                ref secondaryIndicesList, perIids, default(Dictionary<VOCODER_MODULE_TYPE, List<UInt32>>),
                                default(Dictionary<VOCODER_MODULE_TYPE, List<UInt32>>), DIRECTION.BOTH);

                            // The application types of the device that belong to the current
                            // topology are gathered so that only secondary combinations whose app
                            // type uses this topology receive default data.
                            AudioTopologyList appTypes = device.GetAudioTopology();
                            foreach (AudioTopology appType in appTypes.AudioTopologies)
                            {
                                if (appType.TopologyId == curTopologyDef.TopologyID)
                                {
                                    trueTxMultiChan.Add(appType.AppTypeId);
                                }
                            }

                            foreach (SecondaryIndices sIndicesToAdd in secondaryIndicesList)
                            {
                                Indices tableIndices;
                                tableDef.MergePrimaryAndSecondaryToIndices(primaryIndices, sIndicesToAdd, out tableIndices);
                                // Generated combinations whose app type is mapped to some other
                                // topology are dropped; writing them would put the new module
                                // under a topology that does not contain it.
                                if (trueTxMultiChan.Contains(tableIndices.IndicesList[TABLE_INDEX.APPTYPE]))
                                {
                                    GetDefaultDataFromDefinitionsManagerAndSetData(file, device, default(DeviceProperties), globalPropInfo,
                                    tableID, tableIndices);
                                }
                            }
                            break;

                        case AREA.AUDIO_COPP_TX:
                        case AREA.AUDIO_COPP_RX:
                            IModuleDescription coppDescription = otherTopDef.ModuleList.FirstOrDefault(x => x.ModuleId == module.ModuleId);

                            // All three vocoder types are seeded with empty lists so the indexer
                            // on the next line never throws for a missing key; only the list for
                            // this module's type receives its id.
                            Dictionary<VOCODER_MODULE_TYPE, List<uint>> newItems = new Dictionary<VOCODER_MODULE_TYPE, List<uint>>();
                            newItems.Add(VOCODER_MODULE_TYPE.VOCODER, new List<uint>());
                            newItems.Add(VOCODER_MODULE_TYPE.VOICE, new List<uint>());
                            newItems.Add(VOCODER_MODULE_TYPE.VOICE_RX_PATH, new List<uint>());

                            newItems[coppDescription.VocoderModuleType].Add(coppDescription.ModuleId);

                            List<SecondaryIndices> voiceSecondaryIndicesList = new List<SecondaryIndices>();
                            List<uint> voiceIids = new List<uint>();

                            DeviceProperties vtx, vrx;
                            // In these areas the primary indices hold a TX device at position 0
                            // and an RX device at position 1, and both are passed on.
                            GetDeviceInfo(primaryIndices.IdxValueList[0], out vtx);
                            GetDeviceInfo(primaryIndices.IdxValueList[1], out vrx);

                            DIRECTION direction;

                            // AREA_COPP is the TX side: the module map goes into the TX argument
                            // slot. The RX area passes it in the RX slot instead, so the two
                            // branches differ in argument position as well as direction.
                            if (area == AREA.AUDIO_COPP_TX)
                            {
                                direction = DIRECTION.TX;
                                m_definitionsManager.GenerateSecondaryIndicesToAdd(file, vtx, vrx, globalPropInfo, tableDef,
                                    ref voiceSecondaryIndicesList, default(List<uint>), newItems,
                                    default(Dictionary<VOCODER_MODULE_TYPE, List<UInt32>>), DIRECTION.TX);
                            }
                            else
                            {
                                direction = DIRECTION.RX;
                                m_definitionsManager.GenerateSecondaryIndicesToAdd(file, vtx, vrx, globalPropInfo, tableDef,
                                   ref voiceSecondaryIndicesList, default(List<uint>), default(Dictionary<VOCODER_MODULE_TYPE, List<UInt32>>),
                                   newItems, DIRECTION.RX);
                            }

                            foreach (SecondaryIndices sIndicesToAdd in voiceSecondaryIndicesList)
                            {
                                Indices tableIndices;
                                tableDef.MergePrimaryAndSecondaryToIndices(primaryIndices, sIndicesToAdd, out tableIndices);
                                GetDefaultDataFromDefinitionsManagerAndSetData(file, vtx, vrx, globalPropInfo,
                                tableID, tableIndices);
                            }

                            //Set vocoder map
                            Dictionary<UInt32, VOCODER_MODULE_TYPE_DIRECTION> coppVocoderMapInFile;
                            // The vocoder module map stored for this device pair is read back so
                            // the new module can be added to it. A failure here stops the whole
                            // call and leaves any entries already written for earlier files and
                            // indices in place.
                            QSM_RESULT getResult = getVocoderMapping(vtx, vrx, out coppVocoderMapInFile);
                            
                            if (getResult != QSM_RESULT.SUCCESS)
                            {
                                result.LogError(getResult);
                                return result;
                            }

                            VOCODER_MODULE_TYPE_DIRECTION vocoderDirectionType = new VOCODER_MODULE_TYPE_DIRECTION();

                            vocoderDirectionType.Direction = direction;
                            vocoderDirectionType.VocoderModuleType = coppDescription.VocoderModuleType;

                            // An existing entry for the module id is kept as it is; the direction
                            // and type built above are written only when the id is new, so the add
                            // never throws on a duplicate key.
                            if (!coppVocoderMapInFile.ContainsKey(coppDescription.ModuleId))
                            {
                                coppVocoderMapInFile.Add(coppDescription.ModuleId, vocoderDirectionType);
                            }
                            // The map is written back for every primary index, even when nothing
                            // was added, so each device pair ends up with its own map.
                            file.SetVocoderModuleMap(primaryIndices, coppVocoderMapInFile);
                            break;

                        case AREA.AFE_TX:
                        case AREA.AFE_RX:
                            IModuleDescription afeDescription = otherTopDef.ModuleList.FirstOrDefault(x => x.ModuleId == module.ModuleId);

                            List<uint> ptIids = new List<uint>();
                            List<SecondaryIndices> ptSecondaryIndicesList = new List<SecondaryIndices>();
                            List<uint> trueTxAFE = new List<uint>();
                            ptIids.Add(module.ModuleId);

                            DeviceProperties deviceAFE;
                            // AFE areas use only the device at position 0; no app type filter
                            // applies here, so every generated combination receives default data.
                            GetDeviceInfo(primaryIndices.IdxValueList[0], out deviceAFE);

                            m_definitionsManager.GenerateSecondaryIndicesToAdd(file, deviceAFE, default(DeviceProperties), globalPropInfo, tableDef,
                                ref ptSecondaryIndicesList, ptIids, default(Dictionary<VOCODER_MODULE_TYPE, List<UInt32>>),
                                default(Dictionary<VOCODER_MODULE_TYPE, List<UInt32>>), DIRECTION.BOTH);

                            foreach (SecondaryIndices sIndicesToAdd in ptSecondaryIndicesList)
                            {
                                Indices tableIndices;
                                tableDef.MergePrimaryAndSecondaryToIndices(primaryIndices, sIndicesToAdd, out tableIndices);
                                GetDefaultDataFromDefinitionsManagerAndSetData(file, deviceAFE, default(DeviceProperties), globalPropInfo,
                                tableID, tableIndices);
                            }
                            break;

                        case AREA.AREA_VOICEPROC:
                            IModuleDescription lsmDescription = otherTopDef.ModuleList.FirstOrDefault(x => x.ModuleId == module.ModuleId);

                            List<uint> lsm_Iids = new List<uint>();
                            List<SecondaryIndices> lsm_SecondaryIndicesList = new List<SecondaryIndices>();
                            List<uint> trueTxMultiChanForLSM = new List<uint>();
                            lsm_Iids.Add(module.ModuleId);

                            DeviceProperties lsmDevice;
                            GetDeviceInfo(primaryIndices.IdxValueList[0], out lsmDevice);

                            m_definitionsManager.GenerateSecondaryIndicesToAdd(file, lsmDevice, default(DeviceProperties), globalPropInfo, tableDef,
                                ref lsm_SecondaryIndicesList, lsm_Iids, default(Dictionary<VOCODER_MODULE_TYPE, List<UInt32>>),
                                default(Dictionary<VOCODER_MODULE_TYPE, List<UInt32>>), DIRECTION.BOTH);

                            // The voice processing area takes app types from the LSM topology list
                            // of the device rather than the audio topology list, and filters on
                            // the LSM app type index to match.
                            AudioTopologyList lsmAppTypes = lsmDevice.GetLSMTopology_V2();
                            foreach (AudioTopology lsmAppType in lsmAppTypes.AudioTopologies)
                            {
                                if (lsmAppType.TopologyId == curTopologyDef.TopologyID)
                                {
                                    trueTxMultiChanForLSM.Add(lsmAppType.AppTypeId);
                                }
                            }

                            foreach (SecondaryIndices sIndicesToAdd in lsm_SecondaryIndicesList)
                            {
                                Indices tableIndices;
                                tableDef.MergePrimaryAndSecondaryToIndices(primaryIndices, sIndicesToAdd, out tableIndices);
                                // Only combinations whose LSM app type belongs to the current
                                // topology get default data.
                                if (trueTxMultiChanForLSM.Contains(tableIndices.IndicesList[TABLE_INDEX.LSM_APPTYPE]))
                                {
                                    GetDefaultDataFromDefinitionsManagerAndSetData(file, lsmDevice, default(DeviceProperties), globalPropInfo,
                                    tableID, tableIndices);
                                }
                            }
                            break;

                        case AREA.AUDIO_POPP_TX:
                        case AREA.AUDIO_POPP_RX:
                            IModuleDescription pluginModule = otherTopDef.ModuleList.FirstOrDefault(x => x.ModuleId == module.ModuleId);

                            List<uint> pluginIids = new List<uint>();
                            List<SecondaryIndices> pluginSecondaryIndicesList = new List<SecondaryIndices>();
                            pluginIids.Add(module.ModuleId);

                            // Postprocessing app types come from global property info rather than
                            // from a device, so no device is read from the primary indices.
                            AudioTopologyList pp_AppTypes = globalPropInfo.GetAudioPoppTopologyList();
                            foreach (AudioTopology pp_AppType in pp_AppTypes.AudioTopologies)
                            {
                                if (pp_AppType.TopologyId == curTopologyDef.TopologyID)
                                {
                                    Dictionary<PrimaryIndices, List<SecondaryIndices>> streamSecondaryIndicesMap;
                                    // Stream table combinations are generated for each app type
                                    // that uses the current topology; the primary indices in the
                                    // returned map serve only to group them.
                                    GenerateCombinationsToStreamTable(globalPropInfo, pp_AppType, tableDef,
                                        out streamSecondaryIndicesMap, pluginIids);

                                    foreach (PrimaryIndices indices in streamSecondaryIndicesMap.Keys)
                                    {
                                        pluginSecondaryIndicesList = streamSecondaryIndicesMap[indices];

                                        foreach (SecondaryIndices sIndicesToAdd in pluginSecondaryIndicesList)
                                        {
                                            Indices tableIndices;
                                            // Each stream secondary combination is merged with the
                                            // outer primary indices from the file map, not with
                                            // the map key, so all data lands under the primary
                                            // index being visited.
                                            tableDef.MergePrimaryAndSecondaryToIndices(primaryIndices, sIndicesToAdd, out tableIndices);
                                            GetDefaultDataFromDefinitionsManagerAndSetData(file, default(DeviceProperties), default(DeviceProperties),
                                                globalPropInfo,
                                            tableID, tableIndices);
                                        }
                                    }
                                }
                            }
                            break;

                        default:
                            // An unrecognised area stops processing at once with an error, before
                            // any file or index after it is touched.
                            Logger.Instance.Log(LogMsgTypes.Error, _MDTAG, "Unknown area!");
                            result.LogError(QSM_RESULT.ERROR_UNKNOWN_AREA);
                            return result;
                    }
                }
            }

            result.LogSuccess();
            return result;
        }

        /// <summary>
        /// This function deletes the combinations in the specified table that contains the specified module.
        /// It has to be called before deleting a module so as to serve the dependency issues.
        /// For example, we replace an existing voice ALGO with another new ALGO after diff analysis.
        /// Then, cal keys with the old ALGO have to be deleted before actually removing the module definition from the definitions
        /// data structure.
        /// </summary>
        /// <param name="tableID"> ID of the table to be deleted from.</param>
        /// <param name="primaryIndicesMap"> Map containing lists of valid primary indices that are present in files.
        /// </param>
        /// <param name="module"> The Module to be deleted.</param>
        /// <returns> Result of the function call.</returns>
        private QSMResult DeleteCombinationsForAModule(UInt32 tableID,
                                                       Dictionary<IACDBFileManager, List<PrimaryIndices>> primaryIndicesMap,
                                                       IModuleDescription module)
        {
            // This must run before the module definition is removed, because the match below needs
            // the module and instance ids of the old module.
            QSMResult result = new QSMResult();

            TableDefinition tableDef;
            m_definitionsManager.GetTableDefinition(tableID, out tableDef);

            foreach (IACDBFileManager file in primaryIndicesMap.Keys)
            {
                foreach (PrimaryIndices primaryIndices in primaryIndicesMap[file])
                {
                    List<SecondaryIndices> availableIndices;
                    // Secondary indices are read from the file itself, so only entries that really
                    // exist are considered.
                    file.GetSecondaryIndicesList(tableID, primaryIndices, out availableIndices);
                    foreach (SecondaryIndices secondaryIndices in availableIndices)
                    {
                        Indices tableIndices;
                        tableDef.MergePrimaryAndSecondaryToIndices(primaryIndices, secondaryIndices, out tableIndices);
                        // An entry is removed only when both module id and instance id match;
                        // other instances of the same module keep their data.
                        if (tableIndices.IndicesList[TABLE_INDEX.MODULE] == module.ModuleId &&
                                tableIndices.IndicesList[TABLE_INDEX.INSTANCE] == module.InstanceId)
                        {
                            // Entries are removed one by one while the list read from the file is
                            // being walked. The first failure returns at once, so entries removed
                            // before it stay removed.
                            QSM_RESULT res = file.RemoveCalData(tableID, tableIndices);
                            if (res != QSM_RESULT.SUCCESS)
                            {
                                result.LogError(res, "Error deleting cal data!");
                                return result;
                            }
                        }
                    }
                }
            }

            result.LogSuccess();
            return result;
        }

        /// <summary>
        /// This function performs the necessary actions to replace one topology with another.
        /// This is triggered by module discovery component when there are module diffs.
        /// </summary>
        /// <param name="otherSessionManager"> SessionManager of the other QWSP file.</param>
        /// <param name="area"> Area currently being altered.</param>
        /// <param name="moduleDiffList"> List of diffs per module.Module diffs are analysed on a per topology basis.</param>
        /// <param name="curTopologyDef"> Topology definition of current topology being altered.</param>
        /// <param name="otherTopologyDef"> Topology definition of other QWSP that needs to be imported.</param>
        /// <param name="newTopologyDef"> The new topology after import to be replaced with curTopologyDef.</param>
        /// <returns> Result of the function call.</returns>
        private QSMResult UpdateTopologyModuleType(IQACTSessionManager otherSessionManager,
                                                   AREA area,
                                                   Dictionary<IModuleDescription, DIFF_TYPE> moduleDiffList,
                                                   ITopologyDefinition curTopologyDef,
                                                   ITopologyDefinition otherTopologyDef,
                                                   out ITopologyDefinition newTopologyDef)
        {
            newTopologyDef = null;

            QSMResult result = new QSMResult();

            AreaDefinitions otherModelAreaDefinitions;
            otherSessionManager.GetAllAreaDefinitions(out otherModelAreaDefinitions);

            // The area and the topology with the same id are looked up in the other workspace. If
            // either is missing, the next dereference or the later use in adding combinations
            // fails on null.
            IAreaDefinition otherModelArea = otherModelAreaDefinitions.FirstOrDefault(x => x.AreaType == area);

            ITopologyDefinition otherAreaTopologyDef = otherModelArea.TopologyDefList.FirstOrDefault(x => x.TopologyID == curTopologyDef.TopologyID);

            List<UInt32> tablesToQuery = GetTablesToQuery(area);

            foreach (uint tableID in tablesToQuery)
            {
                Dictionary<IACDBFileManager, List<PrimaryIndices>> primaryIndicesMap = new Dictionary<IACDBFileManager, List<PrimaryIndices>>();

                List<UInt32> topologyList = new List<UInt32> { curTopologyDef.TopologyID };

                TableDefinition tableDef;
                m_definitionsManager.GetTableDefinition(tableID, out tableDef);

                // Primary indices are built for this table from the current topology only. A
                // failure here stops the call and is returned to the caller.
                result = ConstructPrimaryIndices(tableID, area, topologyList, 0, out primaryIndicesMap);
                if (result.Code != QSM_RESULT.SUCCESS)
                {
                    return result;
                }

                foreach (IModuleDescription module in moduleDiffList.Keys)
                {
                    DIFF_TYPE diffType = moduleDiffList[module];

                    // Only REPLACE diffs are handled; other diff types leave the table unchanged.
                    if (diffType == DIFF_TYPE.REPLACE)
                    {
                        // Old entries are deleted before new ones are added, so the defaults
                        // written for the new module cannot be removed by the delete. A failed
                        // delete stops the call and is returned; the add's result is not checked,
                        // as it reports the areas it writes no defaults for as unknown.
                        result = DeleteCombinationsForAModule(tableID, primaryIndicesMap, module);
                        if (result.Code != QSM_RESULT.SUCCESS)
                        {
                            return result;
                        }
                        AddNewCombinationForAModule(tableID, area, curTopologyDef, otherAreaTopologyDef, primaryIndicesMap, module);
                    }
                }
            }

            // The other topology is handed back as the replacement after all tables are processed
            // without error.
            newTopologyDef = otherTopologyDef;

            result.LogSuccess();
            return result;
        }

        /// <summary>
        /// This function completely deletes all data in a topology
        /// </summary>
        /// <param name="topology"> Topology to be deleted</param>
        /// <returns> Result of the function call.</returns>
        internal QSMResult DeleteTopology(ITopologyDefinition topology)
        {
            QSMResult result = new QSMResult();

            AreaDefinitions areaDefinitions;
            m_definitionsManager.GetAreaDefinitions(out areaDefinitions);

            bool flag;

            //Delete cal data
            foreach (AreaDefinition area in areaDefinitions.AreaDefs)
            {
                // VOCPROC and VOCPROC_TX areas are always skipped here, so their calibration data
                // is not removed by this method.
                if (area.AreaType != AREA.AREA_VOCPROC && area.AreaType != AREA.AREA_VOCPROC_TX)
                {
                    flag = false;
                    foreach (ITopologyDefinition topo in area.TopologyDefList)
                    {
                        if (topo.TopologyID == topology.TopologyID)
                        {
                            flag = true;
                            break;
                        }
                    }

                    // When the topology is not listed for the stream TX postprocessing area, the
                    // COPP topology list is checked as well before deciding to delete.
                    if (!flag && area.AreaType == AREA.AREA_STREAM_PP_TX)
                    {
                        //The pp tx area uses copp_tx topologies list, however, it should 
                        //be checked for deletion with copp topology
                        IAreaDefinition copp = areaDefinitions.AreaDefs.FirstOrDefault(x => x.AreaType == AREA.AUDIO_COPP_TX);
                        if (copp != null)
                        {
                            foreach (ITopologyDefinition topo in copp.TopologyDefList)
                            {
                                if (topo.TopologyID == topology.TopologyID)
                                {
                                    flag = true; break;
                                }
                            }
                        }
                    }

                    if (flag)
                    {
                        // The first failure returns at once. Calibration data already deleted in
                        // earlier areas stays deleted, and the global records below are left
                        // unchanged.
                        result = DeleteCalibrationData(area.AreaType, topology);
                        if (result.Code != QSM_RESULT.SUCCESS)
                        {
                            return result;
                        }
                    }
                }
            }

            //Delete  global property info
            byte[] buffer = null;

            // Each global property record is read, stripped of the topology and written back. A
            // record that returns no buffer is left alone, so a missing record is not an error.
            GetGlobalPropertyData(_AVCS_TOPO_SEQ_PROPERTY, out buffer);
            if (buffer != null)
            {
                AVCSTopologySeqInfo avcsSeqInfo = new AVCSTopologySeqInfo(buffer);
                if (avcsSeqInfo != null)
                {
                    avcsSeqInfo.RemoveTopologyById(topology.TopologyID);
                    // The rebuilt payload replaces the stored record, even when the topology id
                    // was not present in it.
                    SetGlobalPropertyData(_AVCS_TOPO_SEQ_PROPERTY, avcsSeqInfo.GeneratePayload());
                }
            }

            buffer = null;
            GetGlobalPropertyData(ACDBV3GlobalPropertyPIDS.CUSTOMIZED_TOPOLOGY_META_DATA_GLOBAL_PROPERTY, out buffer);
            if (buffer != null)
            {
                CustomizedTopologyMetaDataStruct meteInfo = new CustomizedTopologyMetaDataStruct(buffer);
                if (meteInfo != null)
                {
                    meteInfo.RemoveTopologyById(topology.TopologyID);
                    SetGlobalPropertyData(ACDBV3GlobalPropertyPIDS.CUSTOMIZED_TOPOLOGY_META_DATA_GLOBAL_PROPERTY, meteInfo.GeneratePayload());
                }
            }

            buffer = null;
            GetGlobalPropertyData(_AVCS_TOPO_SEQ_WITH_INSTANCE_PROPERTY, out buffer);
            if (buffer != null)
            {
                AVCSTopoSeqWithInstanceInfo avcsSeqInfoEx = new AVCSTopoSeqWithInstanceInfo(buffer);
                if (avcsSeqInfoEx != null)
                {
                    avcsSeqInfoEx.RemoveTopologyById(topology.TopologyID);
                    SetGlobalPropertyData(_AVCS_TOPO_SEQ_WITH_INSTANCE_PROPERTY, avcsSeqInfoEx.GeneratePayload());
                }
            }

            buffer = null;
            GetGlobalPropertyData(_AVCS_TOPO_SEQ_WITH_PROC_ID_PROPERTY, out buffer);
            if (buffer != null)
            {
                AVCSTopoSeqWithProcIDInfo avcsSeqInfoExProcId = new AVCSTopoSeqWithProcIDInfo(buffer);
                if (avcsSeqInfoExProcId != null)
                {
                    avcsSeqInfoExProcId.RemoveTopologyById(topology.TopologyID);
                    SetGlobalPropertyData(_AVCS_TOPO_SEQ_WITH_PROC_ID_PROPERTY, avcsSeqInfoExProcId.GeneratePayload());
                }
            }

            result.LogSuccess();
            return result;
        }
        #endregion

        #endregion
    }
}
