/*
 * Pushes global-property changes into the calibration tables held by the workspace's ACDB file
 * managers. The volume-step update walks every file manager in
 * m_qwspFileManager.ACDBFileManagerMap. It removes rows above the new step count, or copies the
 * old top-step rows up to the new count. The app-type update rebuilds each device's topology list,
 * then removes or adds rows by comparing the index combinations before and after. The channel-type
 * update rewrites channel fields inside the binary payloads of specific parameters for one primary
 * key. Each one finds its index column through a table definition and fills new rows with
 * GetDefaultDataAndSetDataV2.
 */
using System;
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.SystemDefaultDataManagerNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    internal partial class QACTSessionManager : 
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
        /// Handles a change in the number of audio or voice volume steps. pID picks the table set
        /// and the volume index column, and the new count is stored in the system defaults and the
        /// default data context. Then each file manager and table is walked. When the count
        /// shrinks, rows whose volume index is at or above the new count are removed: going from 5
        /// to 3 removes indices 3 and 4. When it grows, each row at the old top index is copied to
        /// every new index with default data: going from 3 to 5 copies index 2 to 3 and 4. Equal
        /// counts change no rows.
        /// </summary>
        private QSMResult UpdateDataForVolumeLevels(uint pID, QSM_Interfaces.ACDBDataProcessor.VolumeLevels newVolumeLevel, QSM_Interfaces.ACDBDataProcessor.VolumeLevels oldVolumeLevel)
        {
            QSMResult res = new QSMResult();
            uint volumeLevel = newVolumeLevel.VolumeLevel;
            uint oldVolumeLevelN = 0;
            // UNKNOWN stays only when pID matches neither branch, and then tableIDs is empty, so
            // the loops below do nothing and the method reports SUCCESS.
            ACDBFileManagerNS.TABLE_INDEX volIndex = ACDBFileManagerNS.TABLE_INDEX.UNKNOWN;
            List<uint> tableIDs = new List<uint>();
            if (pID == ResourcesLibrary.ACDBV3GlobalPropertyPIDS.AUD_VOL_STEPS)
            {
                tableIDs.Add(3);
                tableIDs.Add(2);
                tableIDs.Add(41);
                volIndex = ACDBFileManagerNS.TABLE_INDEX.AUD_VOL_STEP;
                // The system default manager is updated before the context check, so it keeps the
                // new count even when the method then returns the initialization error.
                this.m_systemDefaultDataManager.SetTotalAudioVolumeLevels(volumeLevel);
                // GetDefaultDataContextObject is called only when the field is null; a null return
                // from it ends the method before the context is written.
                if ((this._defaultDataContext == null) && (this.GetDefaultDataContextObject() == null))
                {
                    res.LogError(QSM_RESULT.ERROR_UNABLE_TO_INITIALIZE_DEFAULT_DATA_LIBRARY);
                    return res;
                }
                this._defaultDataContext.AudioVolumeLevels = volumeLevel;
            }
            else if (pID == ResourcesLibrary.ACDBV3GlobalPropertyPIDS.VOC_VOL_STEPS)
            {
                tableIDs.Add(6);
                tableIDs.Add(0x12);
                tableIDs.Add(0x17);
                tableIDs.Add(0x2e);
                volIndex = ACDBFileManagerNS.TABLE_INDEX.VOC_VOL_STEP;
                // Same sequence as the audio branch, but with the voice table set, the voice index
                // column and the voice-level setters.
                this.m_systemDefaultDataManager.SetTotalVoiceVolumeLevels(volumeLevel);
                if ((this._defaultDataContext == null) && (this.GetDefaultDataContextObject() == null))
                {
                    res.LogError(QSM_RESULT.ERROR_UNABLE_TO_INITIALIZE_DEFAULT_DATA_LIBRARY);
                    return res;
                }
                this._defaultDataContext.VoiceVolumeLevels = volumeLevel;
            }
            // Read after the branch so that both the shrink and grow comparisons below use the
            // previous step count.
            oldVolumeLevelN = oldVolumeLevel.VolumeLevel;
            foreach (KeyValuePair<uint, ACDBFileManagerNS.IACDBFileManager> keyValuePair in this.m_qwspFileManager.ACDBFileManagerMap)
            {
                foreach (uint tableId in tableIDs)
                {
                    ACDBFileManagerNS.TableDefinition tabDef = null;
                    // Only the not-found code skips a table; the grow and shrink logic then runs
                    // on each table in the list for every file manager.
                    QSM_RESULT tableDefinition = this.m_definitionsManager.GetTableDefinition(tableId, out tabDef);
                    if (tableDefinition != QSM_RESULT.ERROR_TABLE_DEFINITION_NOT_FOUND)
                    {
                        bool success = false;
                        int idxLevel = 0;
                        // idxLevel is the position of the volume-step value inside a row's
                        // secondary indices; it is used to read and overwrite that value below.
                        QSM_RESULT indexSequence = tabDef.GetIndexSequence(volIndex, out success, out idxLevel);
                        if (indexSequence != QSM_RESULT.SUCCESS)
                        {
                            res.Code = indexSequence;
                            return res;
                        }
                        // Shrink case: volumeLevel - 1 is the highest step index that stays valid.
                        if (volumeLevel < oldVolumeLevelN)
                        {
                            List<ACDBFileManagerNS.PrimaryIndices> primeIndicesList;
                            keyValuePair.Value.GetPrimeIndicesList(tableId, out primeIndicesList);
                            if (primeIndicesList != null)
                            {
                                foreach (ACDBFileManagerNS.PrimaryIndices primaryIndices in primeIndicesList)
                                {
                                    List<ACDBFileManagerNS.SecondaryIndices> secondaryIndicesList = new List<ACDBFileManagerNS.SecondaryIndices>();
                                    keyValuePair.Value.GetSecondaryIndicesList(tableId, primaryIndices, out secondaryIndicesList);
                                    if (secondaryIndicesList != null)
                                    {
                                        foreach (ACDBFileManagerNS.SecondaryIndices secondaryIndices in secondaryIndicesList)
                                        {
                                            // For a new count of 0, volumeLevel - 1 wraps to
                                            // uint.MaxValue in unsigned arithmetic, so no row
                                            // matches this test.
                                            if (secondaryIndices.IdxValueList[idxLevel] > (volumeLevel - 1))
                                            {
                                                keyValuePair.Value.RemoveCalData(tableId, primaryIndices, secondaryIndices);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (oldVolumeLevelN < volumeLevel)
                        {
                            // Grow case: rows are added, not removed, so the device properties for
                            // each primary key are needed to generate default data.
                            List<ACDBFileManagerNS.PrimaryIndices> primeIndicesList;
                            keyValuePair.Value.GetPrimeIndicesList(tableId, out primeIndicesList);
                            if (primeIndicesList != null)
                            {
                                foreach (ACDBFileManagerNS.PrimaryIndices primaryIndices in primeIndicesList)
                                {
                                    // The first primary index value is taken as the device ID for
                                    // the lookup; a failed lookup ends the whole update with that
                                    // result.
                                    uint deviceId = primaryIndices.IdxValueList[0];
                                    QSM_Interfaces.ACDBDataProcessor.DeviceProperties deviceProperties = null;
                                    res = this.GetDeviceInfo(deviceId, out deviceProperties);
                                    if (res.Code != QSM_RESULT.SUCCESS)
                                    {
                                        return res;
                                    }
                                    QSM_Interfaces.ACDBDataProcessor.DeviceProperties pairedDeviceProperties = null;
                                    // Device-pair tables carry the second device ID in the next
                                    // primary index slot, and default data for them needs both
                                    // devices' properties.
                                    if (tabDef.Type == ACDBFileManagerNS.TABLE_TYPE.DEVICE_PAIR_BASED)
                                    {
                                        res = this.GetDeviceInfo(primaryIndices.IdxValueList[1], out pairedDeviceProperties);
                                        if (res.Code != QSM_RESULT.SUCCESS)
                                        {
                                            return res;
                                        }
                                    }
                                    List<ACDBFileManagerNS.SecondaryIndices> secondaryIndicesList = new List<ACDBFileManagerNS.SecondaryIndices>();
                                    keyValuePair.Value.GetSecondaryIndicesList(tableId, primaryIndices, out secondaryIndicesList);
                                    ACDBFileManagerNS.Indices indices = null;
                                    if (secondaryIndicesList != null)
                                    {
                                        foreach (ACDBFileManagerNS.SecondaryIndices secondaryIndices in secondaryIndicesList)
                                        {
                                            // Only rows at the old top step act as templates. Each
                                            // new step inherits that row's other index values,
                                            // such as its other secondary keys. With an old count
                                            // of 0 the subtraction wraps to uint.MaxValue and
                                            // nothing is copied.
                                            if (secondaryIndices.IdxValueList[idxLevel] == (oldVolumeLevelN - 1))
                                            {
                                                // Creates one row per new step, from the old count
                                                // up to the new count minus one. Going from 3 to 5
                                                // creates steps 3 and 4.
                                                for (uint level = oldVolumeLevelN; level < volumeLevel; level++)
                                                {
                                                    // Copies the template's index values into a new
                                                    // array so the template row's own index list is not
                                                    // changed when the step slot is overwritten.
                                                    uint[] idxValues = new uint[secondaryIndices.IdxValueList.Count];
                                                    for (int j = 0; j < idxValues.Length; j++)
                                                    {
                                                        idxValues[j] = secondaryIndices.IdxValueList[j];
                                                    }
                                                    idxValues[idxLevel] = level;
                                                    ACDBFileManagerNS.SecondaryIndices newSecondaryIndices = new ACDBFileManagerNS.SecondaryIndices(idxValues);
                                                    // Combines the device key and the new secondary key
                                                    // into the full index set that the default-data
                                                    // writer expects for this table.
                                                    tabDef.MergePrimaryAndSecondaryToIndices(primaryIndices, newSecondaryIndices, out indices);
                                                    if (tabDef.Type == ACDBFileManagerNS.TABLE_TYPE.DEVICE_PAIR_BASED)
                                                    {
                                                        // Pair-based tables pass the paired device's
                                                        // properties as well; other tables pass null in that
                                                        // slot.
                                                        res = this.GetDefaultDataAndSetDataV2(keyValuePair.Value, deviceProperties, pairedDeviceProperties, null, tabDef.TableID, indices);
                                                        if (res.Code != QSM_RESULT.SUCCESS)
                                                        {
                                                            return res;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        res = this.GetDefaultDataAndSetDataV2(keyValuePair.Value, deviceProperties, null, null, tabDef.TableID, indices);
                                                        if (res.Code != QSM_RESULT.SUCCESS)
                                                        {
                                                            return res;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Reached when no early error return fired, including when there was nothing to
            // change.
            res.Code = QSM_RESULT.SUCCESS;
            return res;
        }

        /// <summary>
        /// Brings one table's app-type rows in line with a changed app-type list. It returns the
        /// first failing code, or otherwise the code from the last step it ran. For each device
        /// row, old index combinations come from the device as it is. Rows of removed app types are
        /// then deleted from the table. Topologies for added app types go onto a copy of the
        /// device, and the combinations new to that copy are filled with default data.
        /// </summary>
        internal QSM_RESULT UpdateOneTableAudioCoppCaliberationDataForAppType(QSM_Interfaces.ACDBDataProcessor.AppTypeInfoList oldApptypeList, QSM_Interfaces.ACDBDataProcessor.AppTypeInfoList newApptypeList, Dictionary<QSM_Interfaces.ACDBDataProcessor.AppTypeInfo, QSM_Interfaces.ACDBDataProcessor.AppTypeInfo> referenceAppTypeMapping, uint tableID)
        {
            ACDBFileManagerNS.TableDefinition tabDef = null;
            // Any failure to find the definition or the APPTYPE index column returns before
            // anything is changed.
            QSM_RESULT tableDefinition = this.m_definitionsManager.GetTableDefinition(tableID, out tabDef);
            if (tableDefinition != QSM_RESULT.SUCCESS)
            {
                return tableDefinition;
            }
            bool success = false;
            int idxLevel = 0;
            tableDefinition = tabDef.GetIndexSequence(ACDBFileManagerNS.TABLE_INDEX.APPTYPE, out success, out idxLevel);
            if (tableDefinition != QSM_RESULT.SUCCESS)
            {
                return tableDefinition;
            }
            // Starts with every old app type marked as removed; those still present in the new
            // list are taken out below.
            List<QSM_Interfaces.ACDBDataProcessor.AppTypeInfo> removedAppTypes = new List<QSM_Interfaces.ACDBDataProcessor.AppTypeInfo>();
            foreach (QSM_Interfaces.ACDBDataProcessor.AppTypeInfo item in oldApptypeList.AppTypeList)
            {
                removedAppTypes.Add(item);
            }

            List<QSM_Interfaces.ACDBDataProcessor.AppTypeInfo> addedAppTypes = new List<QSM_Interfaces.ACDBDataProcessor.AppTypeInfo>();
            foreach (QSM_Interfaces.ACDBDataProcessor.AppTypeInfo appType in newApptypeList.AppTypeList)
            {
                // Matching is by ID. A new app type whose ID is absent from the old list counts as
                // added. Otherwise List.Remove drops it from removedAppTypes, which uses
                // AppTypeInfo's equality rather than the ID.
                if (oldApptypeList.AppTypeList.Find(x => x.ID == appType.ID) == null)
                {
                    addedAppTypes.Add(appType);
                }
                else
                {
                    removedAppTypes.Remove(appType);
                }
            }

            foreach (KeyValuePair<uint, ACDBFileManagerNS.IACDBFileManager> keyValuePair in this.m_qwspFileManager.ACDBFileManagerMap)
            {
                List<ACDBFileManagerNS.PrimaryIndices> primeIndicesList;
                keyValuePair.Value.GetPrimeIndicesList(tableID, out primeIndicesList);
                foreach (ACDBFileManagerNS.PrimaryIndices primaryIndices in primeIndicesList)
                {
                    QSM_Interfaces.ACDBDataProcessor.DeviceProperties deviceProperties = null;
                    // The first primary index value is treated as the device ID; a device the
                    // workspace cannot describe aborts the whole update with
                    // FAILED_SET_DEVDESIGNER_INFO.
                    this.m_qwspFileManager.GetDeviceInfo(primaryIndices.IdxValueList[0], out deviceProperties);
                    if (deviceProperties == null)
                    {
                        return QSM_RESULT.FAILED_SET_DEVDESIGNER_INFO;
                    }
                    // Builds a second DeviceProperties with the same ID, category and property
                    // entries. Only this copy receives the new topology list, so deviceProperties
                    // still describes the device before the change.
                    QSM_Interfaces.ACDBDataProcessor.DeviceProperties updatedDeviceProperties = new QSM_Interfaces.ACDBDataProcessor.DeviceProperties(primaryIndices.IdxValueList[0], deviceProperties.CategoryId);
                    foreach (uint propertyId in deviceProperties.PropertiesMap.Keys)
                    {
                        updatedDeviceProperties.AddPropertyData(propertyId, deviceProperties.GetPropertyData(propertyId));
                    }
                    ACDBFileManagerNS.IACDBFileManager acdbFileManager = null;
                    // Removals and default-data writes below go to the file manager resolved from
                    // the device, not to keyValuePair.Value whose primary keys are being walked.
                    tableDefinition = this.GetACDBFileManger(deviceProperties, out acdbFileManager);
                    if (tableDefinition != QSM_RESULT.SUCCESS)
                    {
                        return tableDefinition;
                    }
                    Dictionary<ACDBFileManagerNS.PrimaryIndices, List<ACDBFileManagerNS.SecondaryIndices>> oldCombinations = null;
                    Dictionary<ACDBFileManagerNS.PrimaryIndices, List<ACDBFileManagerNS.SecondaryIndices>> newCombinations = null;
                    // Combinations generated from the unchanged properties; they are the baseline
                    // that FindChanges compares against.
                    this.GenerateCombinationsToAddDevice(deviceProperties, tabDef, out oldCombinations);
                    QSM_Interfaces.ACDBDataProcessor.AudioTopologyList audioTopology = deviceProperties.GetAudioTopology();
                    // New topologies are added to audioTopologyList. audioTopology stays the
                    // source for looking up a reference app type's topology ID.
                    QSM_Interfaces.ACDBDataProcessor.AudioTopologyList audioTopologyList = new QSM_Interfaces.ACDBDataProcessor.AudioTopologyList(audioTopology);
                    foreach (QSM_Interfaces.ACDBDataProcessor.AppTypeInfo appTypeInfo in addedAppTypes)
                    {
                        // An app type is skipped only when it is Rx and the device direction is
                        // RX, or Tx and the device direction is TX. Both, and every other pairing,
                        // passes this test.
                        if (appTypeInfo.Direction == ResourcesLibrary.APPTYPEDIRECTION.Both || ((appTypeInfo.Direction != ResourcesLibrary.APPTYPEDIRECTION.Rx || updatedDeviceProperties.GetDirection() != ResourcesLibrary.DIRECTION.RX) && (appTypeInfo.Direction != ResourcesLibrary.APPTYPEDIRECTION.Tx || updatedDeviceProperties.GetDirection() != ResourcesLibrary.DIRECTION.TX)))
                        {
                            // New app types get the topology ID parsed from this fixed hex string
                            // unless a reference mapping supplies one.
                            uint topologyId = ConverterUtils.ConvertIDStrToUInt32("0x00010312");
                            if ((referenceAppTypeMapping != null) && referenceAppTypeMapping.ContainsKey(appTypeInfo))
                            {
                                // When the caller maps the new app type to a reference app type,
                                // the reference's topology ID on this device is reused.
                                topologyId = audioTopology.GetAudioTopology(referenceAppTypeMapping[appTypeInfo].ID).TopologyId;
                            }
                            QSM_Interfaces.ACDBDataProcessor.AudioTopology newAudioTopology = new QSM_Interfaces.ACDBDataProcessor.AudioTopology(appTypeInfo.ID, topologyId);
                            audioTopologyList.AudioTopologies.Add(newAudioTopology);
                        }
                    }
                    List<ACDBFileManagerNS.SecondaryIndices> secondaryIndices;
                    foreach (QSM_Interfaces.ACDBDataProcessor.AppTypeInfo appTypeInfo in removedAppTypes)
                    {
                        // Same direction test as for added app types, so a removed app type is
                        // dropped only from devices where it would have been added.
                        if (appTypeInfo.Direction == ResourcesLibrary.APPTYPEDIRECTION.Both || ((appTypeInfo.Direction != ResourcesLibrary.APPTYPEDIRECTION.Rx || updatedDeviceProperties.GetDirection() != ResourcesLibrary.DIRECTION.RX) && (appTypeInfo.Direction != ResourcesLibrary.APPTYPEDIRECTION.Tx || updatedDeviceProperties.GetDirection() != ResourcesLibrary.DIRECTION.TX)))
                        {
                            secondaryIndices = null;
                            acdbFileManager.GetSecondaryIndicesList(tableID, primaryIndices, out secondaryIndices);
                            foreach (ACDBFileManagerNS.SecondaryIndices secondaryIndices2 in secondaryIndices)
                            {
                                // Deletes every row of this device whose app-type index equals the
                                // removed ID; the first failed removal returns its code.
                                if (secondaryIndices2.IdxValueList[idxLevel] == appTypeInfo.ID)
                                {
                                    tableDefinition = acdbFileManager.RemoveCalData(tableID, primaryIndices, secondaryIndices2);
                                    if (tableDefinition != QSM_RESULT.SUCCESS)
                                    {
                                        return tableDefinition;
                                    }
                                }
                            }
                        }
                    }
                    // Storing the extended list on the copy makes the next combination pass
                    // include rows for the added app types.
                    updatedDeviceProperties.SetPropertyData(ResourcesLibrary.ACDBV3DevicePropertyPIDS.AUDPROC_CMN_TOPID, audioTopologyList);
                    this.GenerateCombinationsToAddDevice(updatedDeviceProperties, tabDef, out newCombinations);
                    List<ACDBFileManagerNS.SecondaryIndices> addedIndices;
                    List<ACDBFileManagerNS.SecondaryIndices> removedIndices;
                    // The diff runs only when this primary key yields combinations both before and
                    // after; otherwise no rows are added for it.
                    if (oldCombinations.ContainsKey(primaryIndices) && newCombinations.ContainsKey(primaryIndices))
                    {
                        // Only addedIndices is acted on here. Each new combination is merged with
                        // the device key and filled with default data, using the unchanged
                        // deviceProperties.
                        tableDefinition = this.FindChanges(newCombinations[primaryIndices], oldCombinations[primaryIndices], out addedIndices, out removedIndices);
                        foreach (ACDBFileManagerNS.SecondaryIndices secondaryIndices2 in addedIndices)
                        {
                            ACDBFileManagerNS.Indices indices = null;
                            tableDefinition = tabDef.MergePrimaryAndSecondaryToIndices(primaryIndices, secondaryIndices2, out indices);
                            if (tableDefinition != QSM_RESULT.SUCCESS)
                            {
                                return tableDefinition;
                            }
                            QSMResult setResult = this.GetDefaultDataAndSetDataV2(acdbFileManager, deviceProperties, null, null, tabDef.TableID, indices);
                            if (setResult.Code != QSM_RESULT.SUCCESS)
                            {
                                return setResult.Code;
                            }
                        }
                    }
                }
            }
            return tableDefinition;
        }

        /// <summary>
        /// Rewrites channel-type values inside stored payloads after a device's channel layout
        /// changes, for one primary key in one file manager. The table set depends on whether
        /// instance IDs are supported, and table 3 is always included. For every row of those
        /// tables under prmryIndices, the PARAM index picks a payload layout. Recognised parameters
        /// are read, patched from newChannelTypeInfo and written back. Other parameters are left as
        /// they are.
        /// </summary>
        private QSM_RESULT UpdateCalDataForChangingChannelType(ACDBFileManagerNS.IACDBFileManager acdbFileManger, ACDBFileManagerNS.PrimaryIndices prmryIndices, uint[] newChannelTypeInfo, uint[] oldChannelTypeInfo, uint newChannelConfig, uint oldChannelConfig)
        {
            QSMResult result = new QSMResult();
            List<uint> tableIds = new List<uint>();
            QSM_Interfaces.ACDBDataProcessor.GlobalPropertyInfo globalProperties = null;
            result = this.GetAllGlbalProperties(out globalProperties);
            if (globalProperties.IsInstanceIDsupported())
            {
                tableIds.Add(40);
                tableIds.Add(0x29);
            }
            else
            {
                tableIds.Add(1);
                tableIds.Add(2);
            }
            tableIds.Add(3);
            List<ACDBFileManagerNS.TableDefinition> tableList = new List<ACDBFileManagerNS.TableDefinition>();
            // All definitions are fetched once, and getTableDefinition then finds each wanted
            // table in that list; a missing definition ends the method with its code.
            result.Code = this.m_definitionsManager.GetAllTableDefinitions(out tableList);
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                return result.Code;
            }
            foreach (uint tableId in tableIds)
            {
                ACDBFileManagerNS.TableDefinition tableDefinition = null;
                result.Code = this.getTableDefinition(tableId, tableList, out tableDefinition);
                if (result.Code != QSM_RESULT.SUCCESS)
                {
                    return result.Code;
                }
                int idxLevel = -1;
                bool success = false;
                // idxLevel locates the parameter ID inside each secondary index.
                tableDefinition.GetIndexSequence(ACDBFileManagerNS.TABLE_INDEX.PARAM, out success, out idxLevel);
                List<ACDBFileManagerNS.SecondaryIndices> secondaryIndicesList;
                // A null row list means this key has no rows in the table, and the table is passed
                // over.
                acdbFileManger.GetSecondaryIndicesList(tableId, prmryIndices, out secondaryIndicesList);
                if (secondaryIndicesList != null)
                {
                    foreach (ACDBFileManagerNS.SecondaryIndices secondaryIndices in secondaryIndicesList)
                    {
                        ACDBFileManagerNS.Indices indices = null;
                        result.Code = tableDefinition.MergePrimaryAndSecondaryToIndices(prmryIndices, secondaryIndices, out indices);
                        if (result.Code != QSM_RESULT.SUCCESS)
                        {
                            QSMResult.LogError("Failed to merge primary and secondary index list for table " + tableId.ToString() + " for editing channel type.", QSM_RESULT.ERROR_UNKNOWN);
                            return result.Code;
                        }
                        uint paramId = secondaryIndices.IdxValueList[idxLevel];
                        // Layout for these two parameters: a 4-byte header, then 8-byte entries
                        // whose first byte is the channel type. A 20-byte buffer has entries at
                        // offsets 4 and 12, which get channel types 0 and 1. Convert.ToByte throws
                        // OverflowException for a type above 255. The buffer must not hold more
                        // entries than newChannelTypeInfo has values.
                        if ((paramId == 0x1031C) || (paramId == 0x1031D))
                        {
                            byte[] buffer;
                            int offset;
                            int stride;
                            int channelIndex;
                            result.Code = acdbFileManger.GetCalData(tableId, indices, out buffer);
                            if (result.Code != QSM_RESULT.SUCCESS)
                            {
                                QSMResult.LogError("Failed to get data for PID: " + paramId.ToString() + " for editing channel type.", QSM_RESULT.ERROR_UNKNOWN);
                                return result.Code;
                            }
                            BitConverter.ToInt32(buffer, 0);
                            offset = 4;
                            stride = 8;
                            channelIndex = 0;
                            while (offset < buffer.Length)
                            {
                                buffer[offset] = Convert.ToByte(newChannelTypeInfo[channelIndex]);
                                offset += stride;
                                channelIndex++;
                            }
                            // The patched buffer is written back to the same indices it was read
                            // from.
                            result.Code = acdbFileManger.SetCalData(tableId, indices, buffer, false);
                            if (result.Code != QSM_RESULT.SUCCESS)
                            {
                                QSMResult.LogError("Failed to set data for PID: " + paramId.ToString() + " for editing channel type.", QSM_RESULT.ERROR_UNKNOWN);
                                return result.Code;
                            }
                        }
                        else if (paramId == 0x1031E)
                        {
                            // Variable-size entries after a 4-byte header. Each entry's first byte
                            // is the channel type, a 16-bit count sits two bytes in, and the entry
                            // length depends on that count.
                            byte[] buffer2;
                            int offset;
                            int channelIndex;
                            int countOffset;
                            int count;
                            int padding;
                            int blockSize;
                            result.Code = acdbFileManger.GetCalData(tableId, indices, out buffer2);
                            if (result.Code != QSM_RESULT.SUCCESS)
                            {
                                QSMResult.LogError("Failed to get data for PID: " + paramId.ToString() + " for editing channel type.", QSM_RESULT.ERROR_UNKNOWN);
                                return result.Code;
                            }
                            BitConverter.ToInt32(buffer2, 0);
                            offset = 4;
                            channelIndex = 0;
                            while (offset < buffer2.Length)
                            {
                                countOffset = offset + 2;
                                count = BitConverter.ToInt16(buffer2, countOffset);
                                padding = 0;
                                if ((count % 2) != 0)
                                {
                                    padding = 2;
                                }
                                // An entry is 4 bytes plus 22 bytes per counted item, plus 2 bytes
                                // of padding when the count is odd. A count of 3 gives 4 + 66 + 2
                                // = 72 bytes, and a count of 2 gives 48.
                                blockSize = (4 + (count * 0x16)) + padding;
                                buffer2[offset] = Convert.ToByte(newChannelTypeInfo[channelIndex]);
                                offset += blockSize;
                                channelIndex++;
                            }
                            result.Code = acdbFileManger.SetCalData(tableId, indices, buffer2, false);
                            if (result.Code != QSM_RESULT.SUCCESS)
                            {
                                QSMResult.LogError("Failed to set data for PID: " + paramId.ToString() + " for editing channel type.", QSM_RESULT.ERROR_UNKNOWN);
                                return result.Code;
                            }
                        }
                        else if ((paramId == 0x10923) || (paramId == 0x10924))
                        {
                            byte[] buffer3;
                            int offset;
                            int entryCount;
                            uint channelMaskLow;
                            uint channelMaskHigh;
                            result.Code = acdbFileManger.GetCalData(tableId, indices, out buffer3);
                            if (result.Code != QSM_RESULT.SUCCESS)
                            {
                                QSMResult.LogError("Failed to get data for PID: " + paramId.ToString() + " for editing channel type.", QSM_RESULT.ERROR_UNKNOWN);
                                return result.Code;
                            }
                            // The entry count is read from bytes 4 to 7, and entries begin at
                            // offset 8.
                            offset = 4;
                            entryCount = BitConverter.ToInt32(buffer3, offset);
                            offset += 4;
                            channelMaskLow = 0;
                            channelMaskHigh = 0;
                            // Each nonzero channel type n sets bit n of a 64-bit mask split into
                            // two words. Types below 32 go to the low word and the rest go to the
                            // high word at n - 32. Types {1, 2, 33} give low = 6 and high = 2. C#
                            // uses only the low five bits of a uint shift count, so a type of 64
                            // or more wraps into the high word.
                            int maskBits = 0x20;
                            for (int i = 0; i < newChannelTypeInfo.Length; i++)
                            {
                                if (newChannelTypeInfo[i] != 0)
                                {
                                    if (newChannelTypeInfo[i] >= maskBits)
                                    {
                                        channelMaskHigh |= ((uint)1) << (((int)newChannelTypeInfo[i]) - maskBits);
                                    }
                                    else
                                    {
                                        channelMaskLow |= ((uint)1) << ((int)newChannelTypeInfo[i]);
                                    }
                                }
                            }
                            // Every entry is given the same pair of masks, low word first,
                            // overwriting its first 8 bytes.
                            for (int j = 0; j < entryCount; j++)
                            {
                                Array.Copy(BitConverter.GetBytes(channelMaskLow), 0, buffer3, offset, 4);
                                offset += 4;
                                Array.Copy(BitConverter.GetBytes(channelMaskHigh), 0, buffer3, offset, 4);
                                offset += 4;
                                // For this parameter the rest of each entry is 4 bytes, 2 bytes, a
                                // 16-bit count, 4 bytes, then count 4-byte values. A count of 3
                                // makes the part after the masks 24 bytes long.
                                if (0x10924 == paramId)
                                {
                                    offset += 4;
                                    offset += 2;
                                    ushort extraCount = BitConverter.ToUInt16(buffer3, offset);
                                    offset += 2;
                                    offset += 4;
                                    offset += extraCount * 4;
                                }
                                else if (0x10923 == paramId)
                                {
                                    // For the other parameter each entry has one more 4-byte field
                                    // after the masks, so entries are 12 bytes long.
                                    offset += 4;
                                }
                            }
                            result.Code = acdbFileManger.SetCalData(tableId, indices, buffer3, false);
                            if (result.Code != QSM_RESULT.SUCCESS)
                            {
                                QSMResult.LogError("Failed to set data for PID: " + paramId.ToString() + " for editing channel type.", QSM_RESULT.ERROR_UNKNOWN);
                                return result.Code;
                            }
                        }
                        else if (paramId == 0x13251)
                        {
                            byte[] buffer4;
                            result.Code = acdbFileManger.GetCalData(tableId, indices, out buffer4);
                            if (result.Code != QSM_RESULT.SUCCESS)
                            {
                                QSMResult.LogError("Failed to get data for PID: " + paramId.ToString() + " for editing channel type.", QSM_RESULT.ERROR_UNKNOWN);
                                return result.Code;
                            }
                            // Layout: a 4-byte header, then 8-byte entries. Each channel type is
                            // written as a full 32-bit value into the first half of its entry:
                            // with two channels, at offsets 4 and 12. The buffer must be at least
                            // 4 + 8 × the number of channel types long, or Array.Copy throws.
                            int startIndex = 4;
                            for (int k = 0; k < newChannelTypeInfo.Length; k++)
                            {
                                Array.Copy(BitConverter.GetBytes(newChannelTypeInfo[k]), 0, buffer4, startIndex, 4);
                                startIndex += 8;
                            }
                            result.Code = acdbFileManger.SetCalData(tableId, indices, buffer4, false);
                            if (result.Code != QSM_RESULT.SUCCESS)
                            {
                                QSMResult.LogError("Failed to set data for PID: " + paramId.ToString() + " for editing channel type.", QSM_RESULT.ERROR_UNKNOWN);
                                return result.Code;
                            }
                        }
                        else if (paramId == 0x13334)
                        {
                            // This parameter's payload is rebuilt at the new channel count rather
                            // than patched in place, so it can grow or shrink.
                            byte[] buffer5;
                            result.Code = acdbFileManger.GetCalData(tableId, indices, out buffer5);
                            if (result.Code != QSM_RESULT.SUCCESS)
                            {
                                QSMResult.LogError("Failed to get data for PID: " + paramId.ToString() + " for editing channel type.", QSM_RESULT.ERROR_UNKNOWN);
                                return result.Code;
                            }
                            // A 4-byte count header plus 8 bytes per channel: a new configuration
                            // of 2 channels gives a 20-byte buffer.
                            uint size = 4 + (8 * newChannelConfig);
                            byte[] dstArray = new byte[(long)size];
                            uint writeOffset = 0;
                            Array.Copy(BitConverter.GetBytes(newChannelConfig), dstArray, 4);
                            writeOffset += 4;
                            // When the channel count stays the same or grows, existing channels
                            // keep their second 4-byte field and added channels get zero there.
                            if (oldChannelConfig <= newChannelConfig)
                            {
                                uint channel;
                                for (channel = 0; channel < oldChannelConfig; channel++)
                                {
                                    Array.Copy(BitConverter.GetBytes(newChannelTypeInfo[channel]), 0L, dstArray, writeOffset, 4L);
                                    writeOffset += 4;
                                    // Offset of the second field of entry channel in the old
                                    // buffer: 4 header bytes, 8 bytes per earlier entry, then 4
                                    // more. Channel 1 reads from offset 16.
                                    uint sourceIndex = 4 + ((channel * 4) * 2) + 4;
                                    Array.Copy(buffer5, sourceIndex, dstArray, writeOffset, 4L);
                                    writeOffset += 4;
                                }
                                // Channels beyond the old count have no stored value, so their
                                // second field is written as zero.
                                for (channel = oldChannelConfig; channel < newChannelConfig; channel++)
                                {
                                    Array.Copy(BitConverter.GetBytes(newChannelTypeInfo[channel]), 0L, dstArray, writeOffset, 4L);
                                    writeOffset += 4;
                                    uint zeroValue = 0;
                                    Array.Copy(BitConverter.GetBytes(zeroValue), 0L, dstArray, writeOffset, 4L);
                                    writeOffset += 4;
                                }
                            }
                            else
                            {
                                // When the count shrinks, only the first newChannelConfig entries
                                // keep their stored second field and the rest are dropped.
                                // newChannelTypeInfo must hold at least newChannelConfig values in
                                // either branch.
                                for (uint channel = 0; channel < newChannelConfig; channel++)
                                {
                                    Array.Copy(BitConverter.GetBytes(newChannelTypeInfo[channel]), 0L, dstArray, writeOffset, 4L);
                                    writeOffset += 4;
                                    uint sourceIndex = 4 + ((channel * 4) * 2) + 4;
                                    Array.Copy(buffer5, sourceIndex, dstArray, writeOffset, 4L);
                                    writeOffset += 4;
                                }
                            }
                            // The rebuilt array replaces the stored payload.
                            result.Code = acdbFileManger.SetCalData(tableId, indices, dstArray, false);
                            if (result.Code != QSM_RESULT.SUCCESS)
                            {
                                QSMResult.LogError("Failed to set data for PID: " + paramId.ToString() + " for editing channel type.", QSM_RESULT.ERROR_UNKNOWN);
                                return result.Code;
                            }
                        }
                    }
                }
            }
            // Reports the code of the last step, or the global-property lookup's code when no
            // table had rows to rewrite.
            return result.Code;
        }
    }
}
