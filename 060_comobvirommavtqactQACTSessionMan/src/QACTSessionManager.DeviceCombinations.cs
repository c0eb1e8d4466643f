/*
 * Works out which calibration table index combinations a device, or a transmit/receive device
 * pair, adds, and provides the helpers around that work. GenerateCombinations is the central path.
 * It finds the AUDIOVOICE ACDB file manager whose category matches the device, reads all table
 * definitions and finds the device's partner devices. It then asks the definitions manager for
 * combinations table by table: per partner pair for device-pair tables, and for the device alone
 * otherwise. The FindChanges overloads split a new and an old collection into entries to add and
 * entries to delete. GetDefaultDataAndSetDataV2 sends default data setting to the definitions
 * manager or the system default path, according to DefaultDataSource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

using System.IO;
using System.Reflection;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using System.ComponentModel.Composition;
using ResourcesLibrary;

using com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS;
#pragma warning disable CS0108 // "hides inherited warning"
#pragma warning disable CS0169 // "has never been used"
#pragma warning disable CS0414 // "assigned but its value is never used"
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
#pragma warning disable CS0067 // "never used"

namespace com.obviro.mm.avt.qact
{
    namespace QACTSessionManagerNS
    {
        /// <summary>
        /// Audio Calibration Tool
        /// </summary>
        internal partial class QACTSessionManager : IACDBDataValidator, IModuleDiscoveryDataProcessor, IQACTSessionManager, IACDBDataProcessor, IAMDBDataProcessor,
            IBatchcopyDataProcessor, ICodecDataProcessor, IConversionWizardDataProcessor, IDefinitionsProvider, IDeviceDesignerDataProcessor, IDisposable,
            IWHSDeviceDesignerDataProcessor, IDiffMergeDataProcessor, IMetaInfoDataProcessor, IOpenDSPDataProcessor, ISystemDefaultDataProcessor, 
            IWHSDataProcessor
        {
            #region Offline mode
           

            /// <summary>
            /// Chooses the default data path from DefaultDataSource. Only the definitions manager
            /// path receives globalProperties. The system default path picks its single-device or
            /// pair overload by whether device2Info is null.
            /// </summary>
            private QSMResult GetDefaultDataAndSetDataV2(IACDBFileManager acdbFileManger, DeviceProperties device1Info,
                DeviceProperties device2Info, GlobalPropertyInfo globalProperties, uint tableID, Indices indexCombination)
            {
                QSMResult result = null;
                switch (DefaultDataSource)
                {
                    case DEFAULT_DATA_SOURCE.DEFINITIONS_MANAGER:
                        result = GetDefaultDataFromDefinitionsManagerAndSetData(acdbFileManger, device1Info, device2Info, globalProperties,tableID, indexCombination);
                        break;
                    case DEFAULT_DATA_SOURCE.SYSTEM_DEFAULT_DATA_MANAGER:
                        if (device2Info == null)
                        {
                            result = GetDefaultDataAndSetData(acdbFileManger, device1Info, tableID, indexCombination);
                        }
                        else
                        {
                            result = GetDefaultDataAndSetData(acdbFileManger, device1Info, device2Info, tableID, indexCombination);
                        }
                        break;
                    default:
                        // Any other DefaultDataSource value yields an ERROR_UNKNOWN result instead
                        // of throwing, so callers must check the returned result.
                        result = new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_UNKNOWN, "Wrong Default Data switch value");
                        break;
                }
                return result;
            }
            #endregion
            #region Find changes
            //Requested By: ACDB Data Manager
            //Intent: Find changes in audio active
            private QSM_RESULT FindChanges(List<SecondaryIndices> newlist, List<SecondaryIndices> oldlist, out List<SecondaryIndices> tobeAdded, out List<SecondaryIndices> tobeDeleted)
            {
                // Matching uses the list's default equality for SecondaryIndices. Example: new [A,
                // B] and old [B, C] give tobeAdded [A] and tobeDeleted [C].
                tobeAdded = new List<SecondaryIndices>();
                tobeDeleted = new List<SecondaryIndices>();
                foreach (SecondaryIndices sIdx in newlist)
                {
                    if (!oldlist.Contains(sIdx))
                    {
                        tobeAdded.Add(sIdx);
                    }
                    else
                    {
                        // Removing the match from the caller's oldlist is what leaves only
                        // unmatched entries behind, so this call changes the caller's list. If
                        // newlist holds B twice and oldlist holds it once, the first B removes it
                        // and the second B lands in tobeAdded.
                        oldlist.Remove(sIdx);
                    }
                }
                // tobeDeleted is the caller's oldlist object itself, not a copy, so later edits to
                // either are seen through both.
                tobeDeleted = oldlist;
                return QSM_RESULT.SUCCESS;
            }
            //Requested By: ACDB Data Manager
            //Intent: Find Changes in indices
            private QSM_RESULT FindChanges(Dictionary<PrimaryIndices, List<SecondaryIndices>> newlist,
                Dictionary<PrimaryIndices, List<SecondaryIndices>> oldlist, out List<PrimaryIndices> tobeAdded,
                out List<PrimaryIndices> tobeDeleted)
            {
                // Compares the two maps by key only and never compares the secondary index lists,
                // so a key present in both counts as unchanged even if its list differs.
                tobeAdded = new List<PrimaryIndices>();
                tobeDeleted = new List<PrimaryIndices>();
                foreach (PrimaryIndices PIdx in oldlist.Keys)
                {
                    // tobeDeleted starts as new PrimaryIndices built from each old key's
                    // IdxValueList. Removing a matched key below therefore depends on
                    // PrimaryIndices equality matching these copies to the new map's keys; an
                    // entry that does not match stays in tobeDeleted.
                    tobeDeleted.Add(new PrimaryIndices(PIdx.IdxValueList));
                }
                foreach (PrimaryIndices PIdx in newlist.Keys)
                {
                    if (!oldlist.ContainsKey(PIdx))
                    {
                        tobeAdded.Add(PIdx);
                    }
                    else
                    {
                        // Example: old keys {K1, K2} and new keys {K2, K3} give tobeAdded [K3] and
                        // tobeDeleted [K1].
                        tobeDeleted.Remove(PIdx);
                    }
                }
                return QSM_RESULT.SUCCESS;
            }

            /// <summary>
            /// Unlike the SecondaryIndices overload, tobeDeleted is a copy and oldlist is left
            /// unchanged, and Contains always checks the full original list. Example: new [X, X]
            /// and old [X] leave both output lists empty, because the second Remove finds nothing
            /// to take.
            /// </summary>
            private QSM_RESULT FindChanges(List<AppTypeInfo> newlist, List<AppTypeInfo> oldlist,
                out List<AppTypeInfo> tobeAdded, out List<AppTypeInfo> tobeDeleted)
            {
                tobeAdded = new List<AppTypeInfo>();
                tobeDeleted = new List<AppTypeInfo>(oldlist);
                foreach (AppTypeInfo appType in newlist)
                {
                    if (!oldlist.Contains(appType))
                    {
                        tobeAdded.Add(appType);
                    }
                    else
                    {
                        tobeDeleted.Remove(appType);
                    }
                }
                return QSM_RESULT.SUCCESS;
            }

            /// <summary>
            /// Same scheme as the AppTypeInfo overload: old [T1, T2] and new [T2, T3] give
            /// tobeAdded [T3] and tobeDeleted [T1], with oldlist left as it was.
            /// </summary>
            private QSM_RESULT FindChanges(List<AudioTopology> newlist, List<AudioTopology> oldlist, out List<AudioTopology> tobeAdded, out List<AudioTopology> tobeDeleted)
            {
                tobeAdded = new List<AudioTopology>();
                tobeDeleted = new List<AudioTopology>(oldlist);
                foreach (AudioTopology  topology  in newlist)
                {
                    if (!oldlist.Contains(topology))
                    {
                        tobeAdded.Add(topology);
                    }
                    else
                    {
                        tobeDeleted.Remove(topology);
                    }
                }
                return QSM_RESULT.SUCCESS;

            }

            #endregion     
         
            #region ACDB_FILEMANGER
            /// <summary>
            /// Returns the first AUDIOVOICE file manager, in the map's enumeration order, whose
            /// reported device category id equals the device's CategoryId. Managers whose
            /// GetDeviceCategoryId does not succeed are skipped. With no match, acdbFileManger
            /// stays null and ERROR_FILE_TYPE_NOT_FOUND is returned.
            /// </summary>
            internal QSM_RESULT GetACDBFileManger(DeviceProperties deviceInfo, out IACDBFileManager acdbFileManger)
            {
                acdbFileManger = null;
                foreach (var item in m_qwspFileManager.ACDBFileManagerMap)
                {
                    uint categoryId = 0;
                    var item1 = item.Value;
                    if (item1.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                    {
                        var result = item1.GetDeviceCategoryId(ref categoryId);
                        if (result == QSM_RESULT.SUCCESS && categoryId == deviceInfo.CategoryId)
                        {
                            acdbFileManger = item.Value;
                            return QSM_RESULT.SUCCESS;
                        }
                    }
                }
                return QSM_RESULT.ERROR_FILE_TYPE_NOT_FOUND;
            }
            #endregion      

            #region DEFINITION PROVIDER
            /// <summary>
            /// Linear search that returns the first definition with the given TableID. With no
            /// match, tbldef is null and ERROR_TABLE_DEFINITION_NOT_FOUND is returned.
            /// </summary>
            private QSM_RESULT getTableDefinition(uint tblID, List<TableDefinition> tblDefinitions, out TableDefinition tbldef)
            {
                tbldef = null;
                foreach (var tblD in tblDefinitions)
                {
                    if (tblD.TableID == tblID)
                    {
                        tbldef = tblD;
                        return QSM_RESULT.SUCCESS;
                    }
                }
                return QSM_RESULT.ERROR_TABLE_DEFINITION_NOT_FOUND;
            }

            /// <summary>
            /// Produces the index combinations the device contributes for every table definition,
            /// keyed by TableID. Each step returns at once on failure, leaving allCombinations
            /// holding only the tables finished so far.
            /// </summary>
            private QSMResult GenerateCombinations(DeviceProperties deviceInfo,
            out Dictionary<uint, Dictionary<PrimaryIndices, List<SecondaryIndices>>> allCombinations)
            {
                allCombinations = new Dictionary<uint, Dictionary<PrimaryIndices, List<SecondaryIndices>>>();
                QSMResult result = new QSMResult();
                uint devId = deviceInfo.DeviceId;
                IACDBFileManager acdbFileMgr = null;
                // The file manager lookup only decides whether to go on: a device with no matching
                // AUDIOVOICE file fails here before any table is touched.
                result.Code = GetACDBFileManger(deviceInfo, out acdbFileMgr);
                if (result.Code != QSM_RESULT.SUCCESS)
                {
                    return result;
                }
                List<TableDefinition> tableDefinitions = new List<TableDefinition>();
                result.Code = m_definitionsManager.GetAllTableDefinitions(out tableDefinitions);
                if (result.Code != QSM_RESULT.SUCCESS)
                {
                    return result;
                }
                List<DeviceProperties> devinfo = null;
                // GetAllDeviceInfo replaces the result object. Its device list is what
                // GetAllPairedTXDevices scans for non-TX devices.
                result = GetAllDeviceInfo(out devinfo);
                if (result.Code != QSM_RESULT.SUCCESS)
                {
                    return result;
                }
                DIRECTION dir = deviceInfo.GetDirection();
                List<uint> pairedtxdev = null;
                // For a TX device, its own paired id list is used. For any other direction, every
                // device that lists this one among its paired RX ids is collected, so pairedtxdev
                // holds the partner devices in both cases.
                if (dir == DIRECTION.TX)
                {
                    // GetPairedRxDeviceIds may hand back null here. The loop below checks for null
                    // and for a zero count, so such a device gets empty pair tables.
                    pairedtxdev = deviceInfo.GetPairedRxDeviceIds();
                }
                else
                {
                    result.Code = GetAllPairedTXDevices(devinfo, deviceInfo.DeviceId, out pairedtxdev);
                    if (result.Code != QSM_RESULT.SUCCESS)
                    {
                        return result;
                    }
                }
               
                // Every table gets an entry in allCombinations, even a device-pair table with no
                // partners, which gets an empty dictionary. A repeated TableID would make Add
                // throw.
                foreach (var item in tableDefinitions)
                {
                    Dictionary<PrimaryIndices, List<SecondaryIndices>> tableCombinations = new Dictionary<PrimaryIndices, List<SecondaryIndices>>();
                    // DEVICE_PAIR_BASED tables need one combination set per partner; all other
                    // tables are generated for the device alone.
                    if (item.Type == TABLE_TYPE.DEVICE_PAIR_BASED)
                    {
                        Dictionary<PrimaryIndices, List<SecondaryIndices>> pairCombinations = null;
                        if (pairedtxdev!=null && pairedtxdev.Count > 0)
                        {
                            foreach (var dev in pairedtxdev)
                            {
                                DeviceProperties rcvDev = null;
                                // Each partner id must resolve through GetDeviceInfo, and one
                                // unknown id aborts the whole generation.
                                result = GetDeviceInfo(dev, out rcvDev);
                                if (result.Code != QSM_RESULT.SUCCESS)
                                {
                                    return result;
                                }
                                // Argument order keeps the TX device first. A TX device pairs
                                // itself with each partner as the RX side, while any other device
                                // becomes the RX side of each partner TX.
                                if (dir == DIRECTION.TX)
                                {
                                    result = GenerateCombinationsToAddDevicePair(deviceInfo, rcvDev, item, out pairCombinations);
                                }
                                else
                                {
                                    result = GenerateCombinationsToAddDevicePair(rcvDev, deviceInfo, item, out pairCombinations);
                                }
                                if (result.Code != QSM_RESULT.SUCCESS)
                                {
                                    return result;
                                }
                                foreach (var deviceCombination in pairCombinations)
                                {
                                    // Combinations from all partners are merged into one table
                                    // map. Dictionary.Add throws ArgumentException if two partners
                                    // produce the same PrimaryIndices key.
                                    tableCombinations.Add(deviceCombination.Key, deviceCombination.Value);
                                }

                            }
                        }    
                    }
                    else
                    {
                        // The single-table overload returns SUCCESS with an empty map for tables
                        // that have no DEVICE index, so those tables still appear in
                        // allCombinations.
                        result = GenerateCombinationsToAddDevice(deviceInfo, item, out tableCombinations);
                        if (result.Code != QSM_RESULT.SUCCESS)
                        {
                            return result;
                        }
                    }
                    allCombinations.Add(item.TableID, tableCombinations);
                }
                // On success, the returned object comes from the last sub-call. With no table
                // definitions, it is the result left by the device-info and paired-device steps.
                return result;
            }

            /// <summary>
            /// Scans every device and collects the ids of those whose paired RX id list contains
            /// rxDevID; devices with a null list are skipped. Example: device 5 lists RX ids [7, 9]
            /// and device 6 lists [8], so rxDevID 7 yields [5]. Always returns SUCCESS, with an
            /// empty list when nothing pairs.
            /// </summary>
            private QSM_RESULT GetAllPairedTXDevices(List<DeviceProperties> allDevicesInfo, uint rxDevID, out List<uint> txDevList)
            {
                txDevList = new List<uint>();
                foreach (var devInfo in allDevicesInfo)
                {
                    
                    var lstpairedrxids = devInfo.GetPairedRxDeviceIds();
                    if (lstpairedrxids != null && lstpairedrxids.Contains(rxDevID))
                    {
                        txDevList.Add(devInfo.DeviceId);
                    }
                }
                return (QSM_RESULT.SUCCESS);
            }


            ///Request By:ACDB FILE Manager
            ///Intent: Generate possible combinations
            private QSMResult GenerateCombinationsToAddDevice(DeviceProperties deviceInfo,
                out Dictionary<uint, Dictionary<PrimaryIndices, List<SecondaryIndices>>> data)
            {
                uint devId = deviceInfo.DeviceId;
                // Builds combinations for every table indexed by DEVICE, keyed by TableID. Unlike
                // the single-table overload, a missing global file is an error here rather than a
                // reason to continue.
                data = new Dictionary<uint, Dictionary<PrimaryIndices, List<SecondaryIndices>>>();
                QSMResult result = new QSMResult();
                GlobalPropertyInfo globalProperties = null;
                result = m_qwspFileManager.GetGlobalInfo(out globalProperties);
                if (result.Code != QSM_RESULT.SUCCESS)
                {
                    return result;
                }
                IACDBFileManager acdbFileMgr = null;
                result.Code = GetACDBFileManger(deviceInfo, out acdbFileMgr);
                if (result.Code != QSM_RESULT.SUCCESS)
                {
                    return result;
                }
                if (acdbFileMgr != null)
                {
                    List<TableDefinition> tableDefinitions = new List<TableDefinition>();
                    QSM_RESULT defResult = m_definitionsManager.GetAllTableDefinitions(out tableDefinitions);
                    if (defResult == QSM_RESULT.SUCCESS)
                    {
                        bool isSequencePresent = false;
                        int index = 0;
                        foreach (var item in tableDefinitions)
                        {
                            isSequencePresent = false;
                            index = 0;
                            // GetIndexSequence sets index to -1 when the table has no DEVICE
                            // index. Such tables are skipped and get no entry in data.
                            item.GetIndexSequence(TABLE_INDEX.DEVICE, out isSequencePresent, out index);

                            if (index != -1)
                            {
                                Dictionary<PrimaryIndices, List<SecondaryIndices>> devIndices = new Dictionary<PrimaryIndices, List<SecondaryIndices>>(); ;
                                defResult = m_definitionsManager.GenerateCombinationsToAdd(acdbFileMgr,
                                    deviceInfo, globalProperties, item, out devIndices);
                                if (defResult != QSM_RESULT.SUCCESS)
                                {
                                    result.Code = defResult;
                                    return result;
                                }
                                data.Add(item.TableID, devIndices);
                            }
                        }
                    }
                    else
                    {
                        // A failure to read table definitions is reported through the result code,
                        // with data left empty.
                        result.Code = defResult;
                    }

                }
                return result;
            }

            /// <summary>
            /// Single-table form that GenerateCombinations uses for tables that are not device-pair
            /// based.
            /// </summary>
            private QSMResult GenerateCombinationsToAddDevice(DeviceProperties deviceInfo, TableDefinition tableDefinition,
                out Dictionary<PrimaryIndices, List<SecondaryIndices>> data)
            {
                uint devId = deviceInfo.DeviceId;
                data = new Dictionary<PrimaryIndices, List<SecondaryIndices>>();
                QSMResult result = new QSMResult();
                GlobalPropertyInfo globalProperties = null;
                result = m_qwspFileManager.GetGlobalInfo(out globalProperties);
                // With no global file opened, the method continues and passes on whatever
                // GetGlobalInfo produced. The INFO code set here is replaced by the file manager
                // lookup's code just below.
                if (result.Code == QSM_RESULT.WARNING_NO_GLOBAL_FILE_OPENED)
                {
                    result.Code = QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED;
                }
                else if (result.Code != QSM_RESULT.SUCCESS)
                {
                    return result;
                }

                IACDBFileManager acdbFileMgr = null;
                result.Code = GetACDBFileManger(deviceInfo, out acdbFileMgr);
                if (result.Code != QSM_RESULT.SUCCESS)
                {
                    return result;
                }
                if (acdbFileMgr != null)
                {
                    bool isSequencePresent = false;
                    int index = 0;
                    isSequencePresent = false;
                    index = 0;
                    tableDefinition.GetIndexSequence(TABLE_INDEX.DEVICE, out isSequencePresent, out index);

                    // A table without a DEVICE index needs no device combinations, so SUCCESS is
                    // returned with an empty data map.
                    if (index == -1)
                    {
                        result.Code = QSM_RESULT.SUCCESS;
                        return result;
                    }

                    // The definitions manager fills data for this device and table. Its code
                    // becomes the result, and data is whatever it hands out.
                    result.Code = m_definitionsManager.GenerateCombinationsToAdd(acdbFileMgr,
                        deviceInfo, globalProperties, tableDefinition, out data);
                    if (result.Code != QSM_RESULT.SUCCESS)
                    {
                        return result;
                    }
                }
                return result;
            }

            /// <summary>
            /// Request By:ACDB FILE Manager
            /// </summary>
            private QSMResult GenerateCombinationsToAddDevicePair(DeviceProperties txDeviceInfo, DeviceProperties rxDeviceInfo,
                out Dictionary<uint, Dictionary<PrimaryIndices, List<SecondaryIndices>>> data)
            {
                // Pair form over all tables. The file manager is picked as in GetACDBFileManger
                // but by the TX device's category, and a miss here reports ERROR_INVALID_FILE_TYPE
                // instead of ERROR_FILE_TYPE_NOT_FOUND.
                uint txDevId = txDeviceInfo.DeviceId;
                uint rxDevId = rxDeviceInfo.DeviceId;
                data = new Dictionary<uint, Dictionary<PrimaryIndices, List<SecondaryIndices>>>();
                QSMResult result = new QSMResult();
                IACDBFileManager acdbFileMgr = null;
                foreach (var obj in m_qwspFileManager.ACDBFileManagerMap.Values)
                {
                    uint categoryId = 0;
                    if (obj.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                    {
                        var result1 = obj.GetDeviceCategoryId(ref categoryId);
                        if (result1 == QSM_RESULT.SUCCESS && categoryId == txDeviceInfo.CategoryId)
                        {
                            acdbFileMgr = obj;
                            break;
                        }
                    }
                }
                if (acdbFileMgr == null)
                {
                    result.Code = QSM_RESULT.ERROR_INVALID_FILE_TYPE;
                    return result;
                }
                List<TableDefinition> tableDefinitions = new List<TableDefinition>();
                QSM_RESULT defResult = m_definitionsManager.GetAllTableDefinitions(out tableDefinitions);
                if (defResult != QSM_RESULT.SUCCESS)
                {
                    result.Code = defResult;
                    return result;
                }
                GlobalPropertyInfo globalProperties = null;
                // Global info is required here: any non-SUCCESS code, including the no-global-file
                // warning, ends the call.
                result = m_qwspFileManager.GetGlobalInfo(out globalProperties);
                if (result.Code != QSM_RESULT.SUCCESS)
                {
                    return result;
                }

                bool isSequencePresent = false;
                int index = 0;
                foreach (var item in tableDefinitions)
                {
                    isSequencePresent = false;
                    index = 0;
                    // A table qualifies only when it has both a DEVICE_TX and a DEVICE_RX index.
                    // The second lookup reuses index, so a table with a TX index but no RX index
                    // is skipped.
                    item.GetIndexSequence(TABLE_INDEX.DEVICE_TX, out isSequencePresent, out index);
                    if (index != -1)
                    {
                        item.GetIndexSequence(TABLE_INDEX.DEVICE_RX, out isSequencePresent, out index);

                        if (index != -1)
                        {

                            Dictionary<PrimaryIndices, List<SecondaryIndices>> devIndices = new Dictionary<PrimaryIndices, List<SecondaryIndices>>(); ;
                            defResult = m_definitionsManager.GenerateCombinationsToAdd(acdbFileMgr,
                                txDeviceInfo, rxDeviceInfo, globalProperties, item, out devIndices);
                            if (defResult != QSM_RESULT.SUCCESS)
                            {
                                result.Code = defResult;
                                return result;
                            }
                            data.Add(item.TableID, devIndices);
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// Request By:ACDB FILE Manager
            /// </summary>
            private QSMResult GenerateCombinationsToAddDevicePair(DeviceProperties txDeviceInfo, DeviceProperties rxDeviceInfo, TableDefinition tableDefinition,
                out Dictionary<PrimaryIndices, List<SecondaryIndices>> data)
            {
                // Single-table pair form that GenerateCombinations uses for DEVICE_PAIR_BASED
                // tables. It does not check the table's TX or RX indices and relies on the
                // caller's table type instead.
                uint txDevId = txDeviceInfo.DeviceId;
                uint rxDevId = rxDeviceInfo.DeviceId;
                data = new Dictionary<PrimaryIndices, List<SecondaryIndices>>();
                QSMResult result = new QSMResult();
                IACDBFileManager acdbFileMgr = null;
                foreach (var obj in m_qwspFileManager.ACDBFileManagerMap.Values)
                {
                    uint categoryId = 0;
                    if (obj.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                    {
                        var result1 = obj.GetDeviceCategoryId(ref categoryId);
                        if (result1 == QSM_RESULT.SUCCESS && categoryId == txDeviceInfo.CategoryId)
                        {
                            acdbFileMgr = obj;
                            break;
                        }
                    }
                }
                if (acdbFileMgr == null)
                {
                    result.Code = QSM_RESULT.ERROR_INVALID_FILE_TYPE;
                    return result;
                }

                GlobalPropertyInfo globalProperties = null;
                result = m_qwspFileManager.GetGlobalInfo(out globalProperties);
                // As in the single-device overload, a missing global file lets the call continue,
                // and its INFO code is overwritten by the definitions manager's code below.
                if (result.Code == QSM_RESULT.WARNING_NO_GLOBAL_FILE_OPENED)
                {
                    result.Code = QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED;
                }
                else if (result.Code != QSM_RESULT.SUCCESS)
                {
                    return result;
                }

                result.Code = m_definitionsManager.GenerateCombinationsToAdd(acdbFileMgr,
                    txDeviceInfo, rxDeviceInfo, globalProperties, tableDefinition, out data);
                // Both branches return the same result, so the definitions manager's code alone
                // decides success.
                if (result.Code != QSM_RESULT.SUCCESS)
                {
                    return result;
                }
                return result;
            }
            #endregion
        }
    }
}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
#pragma warning restore CS0108 // "hides inherited warning"
#pragma warning restore CS0169 // "has never been used"
#pragma warning restore CS0414 // "assigned but its value is never used"
#pragma warning restore CS0067 // "never used"
