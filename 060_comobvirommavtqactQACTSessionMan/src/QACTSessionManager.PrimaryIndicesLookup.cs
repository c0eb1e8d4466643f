/*
 * Works out where a module's default calibration data must be written for each area. Device-,
 * device-pair- and app-type-based lookups turn a list of topology IDs into primary indices,
 * grouped by the ACDB file manager that owns them. A table lookup gives each area's table IDs,
 * keeping only those that have a definition, and a module lookup collects, per area, the
 * topologies that contain a given module. AppendCalDataFromPrimaryIdx takes a table ID and the
 * same dictionary shape that the primary-index lookups produce, and writes defaults for qualifying
 * parameters through each file manager. Device data comes from the shared workspace file manager
 * and definitions from the definitions manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.Diagnostics.Logging;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS;
using obviro.mm.avt.UtilityLib.AreaDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    internal partial class QACTSessionManager: IQACTSessionManager
    {
        #region Module Discovery Wizard -

        #region Mapping devices to indices
        /// <summary>
        /// API to get Primary Indices (index list) for device-based tables - based on Area
        /// </summary>
        private QSMResult GetDeviceBasedPrimaryIndices(AREA area, List<uint> topologyListToSearch, out Dictionary<IACDBFileManager, List<PrimaryIndices>> primaryIndicesMap)
        {
            // The result stays unset until a branch fails or the method reaches the success call
            // at the end.
            QSMResult result = new QSMResult();
            // The map is created before anything else, so the out parameter is assigned even on
            // the early error return, where it comes back empty.
            primaryIndicesMap = new Dictionary<IACDBFileManager, List<PrimaryIndices>>();

            // The device list is gathered once and reused by every branch; the voice branch also
            // searches it for paired RX devices.
            this.GetAllDeviceInfo(out List<DeviceProperties> deviceInfoList);

            switch (area)
            {
                case AREA.AUDIO_COPP_RX:
                case AREA.AUDIO_COPP_TX:
                case AREA.LSM:
                    {
                        foreach (DeviceProperties deviceInfo in deviceInfoList)
                        {
                            // This flag is reset for each device, so a device is added at most
                            // once whatever number of its topologies match.
                            bool deviceToBeAppended = false;
                            AudioTopologyList topologyList = null;

                            // Audio COPP areas read the device's audio topology list, while LSM
                            // reads its LSM topology list; both have the same AudioTopologyList
                            // shape, so the match below is shared.
                            switch (area)
                            {
                                case AREA.AUDIO_COPP_RX:
                                case AREA.AUDIO_COPP_TX:
                                    topologyList = deviceInfo.GetAudioTopology();
                                    break;

                                case AREA.LSM:
                                    topologyList = deviceInfo.GetLSMTopology_V2();
                                    break;

                                default:
                                    Logger.Instance.Log(global::obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, _MDTAG, "Unknown area to handle: " + area);
                                    result.LogError(QSM_RESULT.ERROR_UNKNOWN);
                                    return result;
                            }

                            // A device with no topology list for this area contributes nothing.
                            if (topologyList != null)
                            {
                                // The first matching topology is enough. For example, a device
                                // with topologies A and B and a search list of [B] is added once,
                                // on B.
                                foreach (AudioTopology top in topologyList.AudioTopologies)
                                {
                                    List<uint> foundIdInList = topologyListToSearch.FindAll(x => x == top.TopologyId);
                                    if (foundIdInList != null && foundIdInList.Count > 0)
                                    {
                                        deviceToBeAppended = true;
                                        break;
                                    }
                                }

                                if (deviceToBeAppended)
                                {
                                    // A one-dimensional primary index holds just the device ID.
                                    uint[] primaryIndicesFor1d = { deviceInfo.DeviceId };
                                    IACDBFileManager relevantACDBMgr;

                                    // The file manager is chosen per device, so devices whose data
                                    // lives in different ACDB files end up under different keys.
                                    this.GetACDBFileManger(deviceInfo, out relevantACDBMgr);
                                    // A key's list is created the first time that file manager is
                                    // seen and then shared by later devices with the same manager.
                                    if (!primaryIndicesMap.ContainsKey(relevantACDBMgr))
                                    {
                                        primaryIndicesMap.Add(relevantACDBMgr, new List<PrimaryIndices>());
                                    }

                                    primaryIndicesMap[relevantACDBMgr].Add(new PrimaryIndices(primaryIndicesFor1d));
                                }
                            }
                        }

                        break;
                    }

                // Voice data is keyed by device pairs, so only TX devices drive the loop, and each
                // one yields (TX, RX) pairs.
                case AREA.VOICE_COPP_RX:
                case AREA.VOICE_COPP_TX:
                    {
                        foreach (DeviceProperties devId in deviceInfoList)
                        {
                            // RX devices are never visited directly; they are reached only as
                            // paired IDs of a TX device.
                            if (devId.GetDirection() == ResourcesLibrary.DIRECTION.TX)
                            {
                                //Found a tx device, find pair id for the Device
                                VoiceTopology voiceTop = devId.GetVoiceTopology();
                                // A TX device with no paired RX list yields no pairs, even if its
                                // own topology matches.
                                List<uint> pairedRxDevIds = devId.GetPairedRxDeviceIds();

                                if (pairedRxDevIds != null)
                                {
                                    // A missing TX voice topology leaves the match list null,
                                    // which counts as no TX match.
                                    List<uint> txTopFoundIdInList = voiceTop == null ? null : topologyListToSearch.FindAll(x => x == voiceTop.TopologyId);

                                    // When the TX topology matches, every paired RX ID yields a
                                    // pair without its own topology being checked.
                                    bool dataToBeAppended = false;
                                    if (txTopFoundIdInList != null && txTopFoundIdInList.Count > 0)
                                    {
                                        dataToBeAppended = true;
                                    }

                                    // If we don't need to append for Tx, assuming we need to append rx files, finding matching rx cal
                                    foreach (uint rxDevId in pairedRxDevIds)
                                    {
                                        // When the TX topology does not match, each RX id is
                                        // added only if its own topology matches.
                                        bool rxToBeAppended = dataToBeAppended;
                                        // Example: TX 10 is paired with RX 20 and 21, its topology
                                        // is not searched, and only RX 21's topology is. Then only
                                        // the pair {10, 21} is added.
                                        if (!rxToBeAppended)
                                        {
                                            // The RX device is looked up in the same device list;
                                            // an ID not found there gives a null topology and no
                                            // match.
                                            DeviceProperties rxInfoList = deviceInfoList.Find(x => x.DeviceId == rxDevId);
                                            VoiceTopology rxVoiceTop = rxInfoList == null ? null : rxInfoList.GetVoiceTopology();
                                            List<uint> rxTopFoundIdInList = rxVoiceTop == null ? null : topologyListToSearch.FindAll(x => x == rxVoiceTop.TopologyId);

                                            if (rxTopFoundIdInList != null && rxTopFoundIdInList.Count > 0)
                                            {
                                                rxToBeAppended = true;
                                            }
                                        }

                                        if (rxToBeAppended)
                                        {
                                            // The order is TX first, RX second;
                                            // AppendCalDataFromPrimaryIdx reads index 0 as the TX
                                            // device and index 1 as the RX device.
                                            uint[] primaryIndicesFor2d = { devId.DeviceId, rxDevId };
                                            IACDBFileManager relevantACDBMgr;

                                            // The file manager comes from the TX device, so each
                                            // pair is filed under the TX device's ACDB file.
                                            this.GetACDBFileManger(devId, out relevantACDBMgr);
                                            if (!primaryIndicesMap.ContainsKey(relevantACDBMgr))
                                            {
                                                primaryIndicesMap.Add(relevantACDBMgr, new List<PrimaryIndices>());
                                            }

                                            primaryIndicesMap[relevantACDBMgr].Add(new PrimaryIndices(primaryIndicesFor2d));
                                        }
                                    }
                                }
                            }
                        }

                        break;
                    }

                case AREA.AFE_RX:
                case AREA.AFE_TX:
                    {
                        foreach (DeviceProperties devId in deviceInfoList)
                        {
                            // The V2 AFE topology is preferred, and the older accessor is used
                            // only when V2 returns null.
                            VoiceTopology afeTopology = devId.GetAfeTopologyV2();
                            if (afeTopology == null)
                            {
                                afeTopology = devId.GetAfeTopology();
                            }

                            if (afeTopology == null)
                            {
                                // Devices with neither AFE topology are skipped instead of being
                                // matched against a null topology ID.
                                continue;
                            }

                            List<uint> afeTopFoundIdInList = topologyListToSearch.FindAll(x => x == afeTopology.TopologyId);

                            bool dataToBeAppended = false;
                            if (afeTopFoundIdInList != null && afeTopFoundIdInList.Count > 0)
                            {
                                dataToBeAppended = true;
                            }

                            if (dataToBeAppended)
                            {
                                uint[] primaryIndicesFor1d = { devId.DeviceId };
                                IACDBFileManager relevantACDBMgr;

                                this.GetACDBFileManger(devId, out relevantACDBMgr);
                                if (!primaryIndicesMap.ContainsKey(relevantACDBMgr))
                                {
                                    primaryIndicesMap.Add(relevantACDBMgr, new List<PrimaryIndices>());
                                }

                                primaryIndicesMap[relevantACDBMgr].Add(new PrimaryIndices(primaryIndicesFor1d));
                            }
                        }

                        break;
                    }

                default:
                    Logger.Instance.Log(global::obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, _MDTAG, "Unknown area to handle: " + area);
                    result.LogError(QSM_RESULT.ERROR_UNKNOWN);
                    return result;
            }

            // Success is reported even when no device matched; callers may receive an empty map.
            result.LogSuccess();
            return result;
        }

        /// <summary>
        /// API to get Primary Indices (index list) for app-type based tables - based on area
        /// </summary>
        private QSMResult GetAppTypeBasedPrimaryIndices(AREA area, List<uint> topologyListToSearch, out Dictionary<IACDBFileManager, List<PrimaryIndices>> primaryIndicesMap)
        {
            QSMResult result = new QSMResult();
            // As in the device case, the out map is assigned first so it exists on the error path.
            primaryIndicesMap = new Dictionary<IACDBFileManager, List<PrimaryIndices>>();

            switch (area)
            {
                case AREA.AUDIO_POPP_RX:
                case AREA.AUDIO_POPP_TX:
                    {
                        GlobalPropertyInfo globInfo = null;
                        // The POPP topology list is read from the workspace's global properties,
                        // not from any device.
                        result = this.m_qwspFileManager.GetGlobalInfo(out globInfo);

                        AudioTopologyList poppTopList = globInfo.GetAudioPoppTopologyList();

                        // There is no break here, so each matching POPP topology adds its own
                        // entry; two matching topologies with the same app type ID give two
                        // identical entries.
                        foreach (AudioTopology poppTop in poppTopList.AudioTopologies)
                        {
                            List<uint> topIdinList = topologyListToSearch.FindAll(x => x == poppTop.TopologyId);

                            bool dataToBeAppended = false;
                            if (topIdinList != null && topIdinList.Count > 0)
                            {
                                dataToBeAppended = true;
                            }

                            if (dataToBeAppended)
                            {
                                // A one-dimensional primary index keyed by the topology's app type
                                // ID.
                                uint[] appTypeId = { poppTop.AppTypeId };

                                IACDBFileManager relevantACDBMgr = null;
                                // Every app-type entry goes to the first manager of file type
                                // GLOBAL met while enumerating the map's values.
                                foreach (IACDBFileManager acdbMgr in this.m_qwspFileManager.ACDBFileManagerMap.Values)
                                {
                                    if (acdbMgr.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                                    {
                                        relevantACDBMgr = acdbMgr;
                                        break;
                                    }
                                }

                                // If no GLOBAL file manager exists, matching entries are dropped
                                // without an error, and the method still reports success.
                                if (relevantACDBMgr != null)
                                {
                                    if (!primaryIndicesMap.ContainsKey(relevantACDBMgr))
                                    {
                                        primaryIndicesMap.Add(relevantACDBMgr, new List<PrimaryIndices>());
                                    }

                                    primaryIndicesMap[relevantACDBMgr].Add(new PrimaryIndices(appTypeId));
                                }
                            }
                        }

                        break;
                    }

                default:
                    Logger.Instance.Log(global::obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, _MDTAG, "Unknown area to handle: " + area);
                    result.LogError(QSM_RESULT.ERROR_UNKNOWN);
                    return result;
            }

            result.LogSuccess();
            return result;
        }
        #endregion

        #region Mapping topologies to tables
        /// <summary>
        /// Helper API to get list of tables to query for area
        /// </summary>
        private List<uint> GetTablesToQuery(AREA area)
        {
            List<uint> tableToBeQueried = new List<uint>();

            // An area not listed here, for example any other AREA value, reaches the filtering
            // step with an empty list and returns it empty.
            switch (area)
            {
                case AREA.AUDIO_COPP_RX:
                case AREA.AUDIO_COPP_TX:
                    tableToBeQueried.Add(0x1);  // ACDB_TABLE_GAIN_DEP_CAL
                    tableToBeQueried.Add(0x2);  // ACDB_TABLE_DEVICE_CAL

                    tableToBeQueried.Add(0x28); // ACDB_TABLE_CVD_CAL
                    tableToBeQueried.Add(0x29); // ACDB_TABLE_VOCPROC_DYNAMIC_CAL
                    break;

                case AREA.AUDIO_POPP_RX:
                case AREA.AUDIO_POPP_TX:
                    tableToBeQueried.Add(0x4);  // ACDB_TABLE_POP_CAL
                    tableToBeQueried.Add(0x2B); // ACDB_TABLE_POPP_SWITCH_CAL
                    break;

                case AREA.VOICE_COPP_RX:
                case AREA.VOICE_COPP_TX:
                    tableToBeQueried.Add(0x18); // ACDB_TABLE_VOCPROC_COMMON_TX_CAL
                    tableToBeQueried.Add(0x17); // ACDB_TABLE_VOCPROC_COMMON_RX_CAL
                    tableToBeQueried.Add(0x2F); // ACDB_TABLE_VOCPROC_DYNAMIC_TX_CAL
                    tableToBeQueried.Add(0x2E); // ACDB_TABLE_VOCPROC_DYNAMIC_RX_CAL
                    break;

                case AREA.VP3_TOP_LIST:
                    tableToBeQueried.Add(0x19); // ACDB_TABLE_VOCPROC_STREAM_CAL
                    tableToBeQueried.Add(0x2D); // ACDB_TABLE_VOCPROC_DYNAMIC_CAL_VP3
                    break;

                case AREA.AFE_RX:
                case AREA.AFE_TX:
                    tableToBeQueried.Add(0x9);  // AFE
                    tableToBeQueried.Add(0x2A); // DYNAMIC_AFE_SP_REF
                    break;

                case AREA.LSM:
                    tableToBeQueried.Add(0xE);  // LSM
                    tableToBeQueried.Add(0x2C); // DYNAMIC_LSM_CAL
                    break;

                // The global area queries a single table.
                case AREA.GLOBAL:
                    tableToBeQueried.Add(0xC);
                    break;
            }

            // Delete table IDs if they are not defined.
            List<uint> tableIdsToRemove = new List<uint>();
            // Undefined IDs are collected first and removed in a second pass, because removing
            // from a List<T> while enumerating it with foreach throws InvalidOperationException.
            foreach (uint tableId in tableToBeQueried)
            {
                TableDefinition currentTableDef;
                // A table whose definition comes back null is treated as undefined and is dropped
                // from the result.
                this.GetTableDefinition(tableId, out currentTableDef);
                if (currentTableDef == null)
                {
                    tableIdsToRemove.Add(tableId);
                }
            }
            foreach (uint removeId in tableIdsToRemove)
            {
                // List.Remove drops only the first occurrence; no case adds the same ID twice, so
                // one removal per ID is enough.
                tableToBeQueried.Remove(removeId);
            }

            // The surviving IDs keep the order in which their case added them.
            return tableToBeQueried;
        }
        #endregion

        #region Module based API

        /// <summary>
        /// Given a module id and DSP type, Gets list of topologies containing it for each area
        /// </summary>
        private void GetTopologiesContainingModule(DSP_TYPE type, uint moduleId, out Dictionary<AREA, List<TopologyDefinition>> topologyMap)
        {
            // An area gains a key only when at least one of its topologies matches, so callers see
            // a missing key rather than an empty list.
            topologyMap = new Dictionary<AREA, List<TopologyDefinition>>();

            AreaDefinitions defs;
            this.m_definitionsManager.GetAreaDefinitions(out defs);

            foreach (AreaDefinition areaDef in defs.AreaDefs)
            {
                foreach (TopologyDefinition top in areaDef.TopologyDefList)
                {
                    // Every block of every topology in every area definition is scanned, so the
                    // same topology defined under two areas is reported once for each area.
                    foreach (BlockInfo block in top.ModuleList)
                    {
                        // The sequence entry is looked up by the target module ID together with
                        // this block's instance ID, so a found entry describes the target module
                        // at this instance.
                        ModuleSequenceInfo res = top.ModuleSequenceList.FirstOrDefault(x => x.ModuleId == moduleId && x.InstanceId == block.InstanceId);
                        if (res != null)
                        {
                            // With a sequence entry, the topology counts only if a processor ID is
                            // set, the block is the target module, and that processor ID equals
                            // the requested DSP type.
                            if (res.ProcId.HasValue)
                            {
                                if (block.ModuleId == moduleId)
                                {
                                    if (res.ProcId == (ushort)type)
                                    {
                                        if (!topologyMap.ContainsKey(areaDef.AreaType))
                                        {
                                            topologyMap.Add(areaDef.AreaType, new List<TopologyDefinition>());
                                        }

                                        topologyMap[areaDef.AreaType].Add(top);
                                        // The break stops scanning this topology's blocks, so a
                                        // topology is added at most once per area.
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // If the workspace doesn't define a sequence for this module
                            if (block.ModuleId == moduleId)
                            {
                                if (!topologyMap.ContainsKey(areaDef.AreaType))
                                {
                                    topologyMap.Add(areaDef.AreaType, new List<TopologyDefinition>());
                                }

                                topologyMap[areaDef.AreaType].Add(top);
                                break;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Append Data from primary indices
        /// <summary>
        /// API to append cal data from all primary indices to the ACDB manager
        /// </summary>
        private QSMResult AppendCalDataFromPrimaryIdx(uint tableID, AREA area, Dictionary<IACDBFileManager, List<PrimaryIndices>> primaryIndicesMap, IModuleDefinition tobeAppendedModule)
        {
            QSMResult result = new QSMResult();
            TableDefinition tableDef;
            // The table definition is first read inside the loop below, so the table ID must have
            // a definition whenever the map is non-empty.
            this.GetTableDefinition(tableID, out tableDef);

            GlobalPropertyInfo globInfo = null;
            // The result is replaced by the global-info call's result; it is later overwritten by
            // an error or by the final success.
            result = this.m_qwspFileManager.GetGlobalInfo(out globInfo);

            foreach (IACDBFileManager acdbFileMgr in primaryIndicesMap.Keys)
            {
                List<PrimaryIndices> primaryIndicesList = primaryIndicesMap[acdbFileMgr];
                foreach (PrimaryIndices pIdx in primaryIndicesList)
                {
                    // Get device specific data
                    DeviceProperties deviceInfo = null;
                    // Device details from the ACDB file manager feed the default-data lookup; for
                    // tables that are not device-based they stay null.
                    if (tableDef.Type == TABLE_TYPE.DEVICE_BASED || tableDef.Type == TABLE_TYPE.DEVICE_PAIR_BASED)
                    {
                        acdbFileMgr.GetDeviceInfo(pIdx.IdxValueList[0], ref deviceInfo); //dev1 id will be deviceId in case of 1d data
                    }

                    List<SecondaryIndices> secondaryIdxList = new List<SecondaryIndices>();
                    // Secondary indices are generated from the workspace's device data: one device
                    // for device-based tables, TX and RX for pair-based ones. For any other table
                    // type the list stays empty, and nothing is written for that primary index.
                    if (tableDef.Type == TABLE_TYPE.DEVICE_BASED)
                    {
                        this.m_qwspFileManager.GetDeviceInfo(pIdx.IdxValueList[0], out DeviceProperties dev);    //dev1 id will be deviceId in case of 1d data
                        this.m_definitionsManager.GenerateSecondaryIndicesToAdd(acdbFileMgr, dev, null, globInfo, tableDef, ref secondaryIdxList, null, null, null);
                    }
                    else if (tableDef.Type == TABLE_TYPE.DEVICE_PAIR_BASED)
                    {
                        //Get Device Info
                        this.m_qwspFileManager.GetDeviceInfo(pIdx.IdxValueList[0], out DeviceProperties dev1);  //dev1 id will be txDevId in case of 2d data
                        // Index 1 exists only for the two-element pairs built by the voice branch
                        // of the device lookup.
                        this.m_qwspFileManager.GetDeviceInfo(pIdx.IdxValueList[1], out DeviceProperties dev2);  //dev2 id will be rxDevId in case of 2d data
                        this.m_definitionsManager.GenerateSecondaryIndicesToAdd(acdbFileMgr, dev1, dev2, globInfo, tableDef, ref secondaryIdxList, null, null, null);
                    }

                    foreach (SecondaryIndices secIdx in secondaryIdxList)
                    {
                        Indices idx;
                        // The primary and secondary values are merged into one full index set,
                        // which addresses a single cal entry in the table.
                        tableDef.MergePrimaryAndSecondaryToIndices(pIdx, secIdx, out idx);

                        // Only entries whose module index equals the module being appended are
                        // written; entries for other modules in the same table are left as they
                        // are.
                        if (idx.IndicesList.ContainsKey(TABLE_INDEX.MODULE) &&
                            (idx.IndicesList[TABLE_INDEX.MODULE]) == tobeAppendedModule.ModuleId)
                        {
                            byte[] calData = null;

                            // The parameter definition is found by the merged PARAM index among
                            // the module's own parameter definitions.
                            IParamDefinition paramDef = tobeAppendedModule.ParamDefinitions.FirstOrDefault(x => x.ParamId == idx.IndicesList[TABLE_INDEX.PARAM]);
                            // Only parameters whose tool policy is set-to-defaults or
                            // read-only-defaults receive data; other parameters keep whatever is
                            // already stored.
                            if (paramDef.ToolPolicy == TOOL_POLICY.SET_TO_DEFAULTS || paramDef.ToolPolicy == TOOL_POLICY.READ_ONLY_DEFAULTS)
                            {
                                // Default data is built from the module, the device details
                                // gathered above, the table ID and the full indices.
                                this.GetDefaultDataForModule(tobeAppendedModule, deviceInfo, tableID, idx, out calData);

                                QSM_RESULT castResult = acdbFileMgr.SetCalData(tableID, idx, calData, true);

                                // The first failed write returns at once; writes already made stay
                                // in place, and the remaining entries and file managers are not
                                // processed.
                                if (castResult != QSM_RESULT.SUCCESS)
                                {
                                    result.LogError(castResult, "Error setting cal data!");
                                    return result;
                                }
                            }
                        }
                    }
                }
            }

            // Success is reported even when no entry qualified for writing.
            result.LogSuccess();
            return result;
        }
        #endregion

        #endregion
    }
}
