/**
@file QACTSessionManager.cs
@brief Implementation of the QACTSessionManager component, which implements IQACTSessionManager
interface.

DESCRIPTION
Session manager component provides API to access and create workspace, device, config files.
*/

using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.SystemDefaultDataManagerNS;
using ResourcesLibrary;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    /// <summary>
    /// Implements the IQACTSessionManager interface. Provides methods for ACDB file and Workspace
    /// file management.
    /// </summary>
    internal partial class QACTSessionManager : IQACTSessionManager
    {
        #region IQACTSessionManager_Implementation

        /// <summary>
        /// Helper method to delete device properties from device table and other tables
        /// </summary>
        /// <param name="devID"> This parameter specifies the device ID for which to be deleted</param>
        /// <returns>QSMResult</returns>
        public QSMResult DeleteDevice(uint devID)
        {
            // This initial value is always replaced by the GetDeviceInfo result below, so it never
            // reaches the caller.
            QSMResult retVal = new QSMResult();

            DeviceProperties myDeviceProp = null;
            // The device's own properties are read first, both to fail early when the ID is not
            // known and to learn its direction, which decides which pairing lists are cleaned
            // below.
            retVal = GetDeviceInfo(devID, out myDeviceProp);
            if (QSM_RESULT.SUCCESS != retVal.Code)
            {
                return retVal;
            }

            List<DeviceProperties> allDevices = null;
            // Every device is fetched so that references to devID can be stripped from the pairing
            // properties of all other devices before the device itself is deleted.
            retVal = GetAllDeviceInfo(out allDevices);
            if (QSM_RESULT.SUCCESS != retVal.Code)
            {
                return retVal;
            }

            PairedRxDevicesList currentDevicesList;
            PairedRxDevicesList currentTxDevicesList;

            // For a TX device, only the DEVPAIR list of each device is scanned. For an RX device,
            // three other pairing properties are scanned instead. A device of any other direction
            // skips pairing cleanup and goes straight to deletion.
            if (myDeviceProp.GetDirection() == DIRECTION.TX)
            {
                // Remove this device from paired devices list of rx
                foreach (DeviceProperties dev in allDevices)
                {
                    // The "as" cast yields null when the device has no DEVPAIR property or holds
                    // it as another type, and such devices are skipped.
                    currentDevicesList = dev.GetPropertyData(ACDBV3DevicePropertyPIDS.DEVPAIR) as PairedRxDevicesList;
                    if (currentDevicesList != null && currentDevicesList.RxDeviceList.Contains(devID))
                    {
                        currentDevicesList.RxDeviceList.Remove(devID);
                        // The edited list is written back explicitly so that the removal is stored
                        // in the device's property data rather than only in the local object.
                        dev.SetPropertyData(ACDBV3DevicePropertyPIDS.DEVPAIR, currentDevicesList);
                    }
                }
            }
            else if (myDeviceProp.GetDirection() == DIRECTION.RX)
            {
                // For each device, the same remove-and-write-back step is repeated for the ANC,
                // AANC and speaker-protection feedback pairings. A device listing devID in several
                // of them has it removed from each one.
                foreach (DeviceProperties dev in allDevices)
                {
                    currentTxDevicesList = dev.GetPropertyData(ACDBV3DevicePropertyPIDS.ANCDEVPAIR) as PairedRxDevicesList;
                    if (currentTxDevicesList != null && currentTxDevicesList.RxDeviceList.Contains(devID))
                    {
                        currentTxDevicesList.RxDeviceList.Remove(devID);
                        dev.SetPropertyData(ACDBV3DevicePropertyPIDS.ANCDEVPAIR, currentTxDevicesList);
                    }

                    currentTxDevicesList = dev.GetPropertyData(ACDBV3DevicePropertyPIDS.AANC_DEVICEPAIR) as PairedRxDevicesList;
                    if (currentTxDevicesList != null && currentTxDevicesList.RxDeviceList.Contains(devID))
                    {
                        currentTxDevicesList.RxDeviceList.Remove(devID);
                        dev.SetPropertyData(ACDBV3DevicePropertyPIDS.AANC_DEVICEPAIR, currentTxDevicesList);
                    }

                    currentTxDevicesList = dev.GetPropertyData(ACDBV3DevicePropertyPIDS.SPKR_PROT_FB_DEVICEPAIR) as PairedRxDevicesList;
                    if (currentTxDevicesList != null && currentTxDevicesList.RxDeviceList.Contains(devID))
                    {
                        currentTxDevicesList.RxDeviceList.Remove(devID);
                        dev.SetPropertyData(ACDBV3DevicePropertyPIDS.SPKR_PROT_FB_DEVICEPAIR, currentTxDevicesList);
                    }
                }
            }

            //Delete Complete Device Information
            retVal = m_qwspFileManager.DeleteDeviceInfo(devID);
            // Pairing cleanup above has already been applied and is not undone if this deletion
            // fails. The remaining properties are removed only when the device record was deleted,
            // and that result's code then replaces the return code.
            if (QSM_RESULT.SUCCESS == retVal.Code)
            {
                retVal.Code = m_qwspFileManager.DeleteAllDeviceProperties(devID);
            }

            // The property name database is refreshed whether or not the deletion succeeded, so it
            // matches whatever state the file manager ended in.
            m_qwspFileManager.RefreshDevicePropertiesNameDB();

            return retVal;
        }

        /// <summary>
        /// This method is used to return All Global Properties from ACDB files
        /// It can reconstruct GlobalPropertyInfo from ACDB files
        /// </summary>
        /// <param name="globalPropertyInfo"> return value; Global Properties as GlobalPropertyInfo</param>
        /// <returns>QSMResult</returns>
        public QSMResult GetAllGlbalProperties(out GlobalPropertyInfo globalPropertyInfo)
        {
            // The workspace file manager supplies the global properties, and its result code
            // decides which log line is written. The out value is passed through unchanged.
            QSMResult retVal = m_qwspFileManager.GetGlobalInfo(out globalPropertyInfo);

            if (QSM_RESULT.SUCCESS == retVal.Code)
            {
                retVal.LogSuccess("Returning All Global properties successfully");
            }
            else
            {
                retVal.LogError(retVal.Code, "Failed to return Global properties");
            }

            return retVal;
        }

        /// <summary>
        /// This method is to set Global Properties into ACDB files
        /// new Global Property is defined as GlobalPropertyInfo
        /// </summary>
        /// <param name="newGlobalPropertyInfo"> This parameter specifies the new global device property</param>
        /// <returns>QSMResult</returns>
        public QSMResult SetGlobalProperty(GlobalPropertyInfo newGlobalPropertyInfo)
        {
            // Passing a null mapping means new app types get the generic topology ID rather than
            // one copied from a reference app type.
            return SetGlobalProperty(newGlobalPropertyInfo, null);
        }

        /// <summary>
        /// This method is to set Global Properties into ACDB files
        /// new Global Property is defined as GlobalPropertyInfo. This method provides an additional parameter for mapping
        /// existing AppTypeInfo to new AppTypes
        /// </summary>
        /// <param name="newGlobalPropertyInfo"> This parameter specifies the new global device property</param>
        /// <param name="referenceAppTypeMapping"> This parameter specifies the application type mapping. Using this
        /// mapping if an underlying logic needs any particular parameters for some particular apptypes
        /// can be fetched for an existing apptype </param>
        /// <returns>QSMResult</returns>
        public QSMResult SetGlobalProperty(GlobalPropertyInfo newGlobalPropertyInfo,
                                            Dictionary<AppTypeInfo, AppTypeInfo> referenceAppTypeMapping)
        {
            // Replaced immediately by the read below; it only gives retVal a definite value.
            QSMResult retVal = new QSMResult();

            GlobalPropertyInfo oldGlobalPropertyInfo = null;

            // The current global properties are loaded and serve as the object that each handled
            // PID is written into. Later helpers also read old values from it, so writes must come
            // after those reads.
            retVal = GetAllGlbalProperties(out oldGlobalPropertyInfo);

            if (QSM_RESULT.SUCCESS != retVal.Code)
            {
                return retVal;
            }

            // The system default data manager is created on demand before any PID is processed,
            // since the table updates below fill in data for new index combinations.
            if (m_systemDefaultDataManager == null)
            {
                this.InitSystemDefaultData();
            }

            // Only PIDs present in the new info's parsed map are visited, and PIDs not matched by
            // a case are silently ignored. Any failure returns at once, leaving earlier PIDs
            // already applied and skipping the name database refresh at the end.
            foreach (uint pid in newGlobalPropertyInfo.ParsedPropertiesMap.Keys)
            {
                switch (pid)
                {
                    // For audio volume steps, UpdateDataForVolumeLevels must succeed before the
                    // new levels replace the old ones. A false return from SetPropertyData becomes
                    // FAILED_SET_DEVDESIGNER_INFO.
                    case ACDBV3GlobalPropertyPIDS.AUD_VOL_STEPS:
                        {
                            VolumeLevels newVolLevels = newGlobalPropertyInfo.GetAudioVolumeLevels();
                            VolumeLevels oldVolLevels = oldGlobalPropertyInfo.GetAudioVolumeLevels();

                            // Verifying the user input
                            retVal = this.UpdateDataForVolumeLevels(pid, newVolLevels, oldVolLevels);
                            if (QSM_RESULT.SUCCESS != retVal.Code)
                            {
                                return retVal;
                            }
                            bool result = oldGlobalPropertyInfo.SetPropertyData(pid, newVolLevels);
                            if (false == result)
                            {
                                retVal.Code = QSM_RESULT.FAILED_SET_DEVDESIGNER_INFO;
                                return retVal;
                            }
                        }
                        break;
                    // Voice volume steps follow the same validate-then-store sequence as audio
                    // volume steps, using the voice level getters.
                    case ACDBV3GlobalPropertyPIDS.VOC_VOL_STEPS:
                        {
                            VolumeLevels newVolLevels = newGlobalPropertyInfo.GetVoiceVolumeLevels();
                            VolumeLevels oldVolLevels = oldGlobalPropertyInfo.GetVoiceVolumeLevels();

                            // Verifying the user input
                            retVal = this.UpdateDataForVolumeLevels(pid, newVolLevels, oldVolLevels);
                            if (QSM_RESULT.SUCCESS != retVal.Code)
                            {
                                return retVal;
                            }
                            bool result = oldGlobalPropertyInfo.SetPropertyData(pid, newVolLevels);
                            if (false == result)
                            {
                                retVal.Code = QSM_RESULT.FAILED_SET_DEVDESIGNER_INFO;
                                return retVal;
                            }
                        }
                        break;
                    // The VFSID global config is copied over without validation. The explicit cast
                    // requires the stored data to be a VfsidGlobalConfigDataList.
                    case ACDBV3GlobalPropertyPIDS.VFSID_GLB_CONFIG:
                        {
                            VfsidGlobalConfigDataList vfsidDataList = null;
                            vfsidDataList = (VfsidGlobalConfigDataList)newGlobalPropertyInfo.GetPropertyData(pid);
                            bool result = oldGlobalPropertyInfo.SetPropertyData(pid, vfsidDataList);
                            if (false == result)
                            {
                                retVal.Code = QSM_RESULT.FAILED_SET_DEVDESIGNER_INFO;
                                return retVal;
                            }
                        }
                        break;
                    // App type changes are applied in a fixed order: diff the lists, update the
                    // calibration tables, store the new list, then adjust every device's audio
                    // topology list.
                    case ACDBV3GlobalPropertyPIDS.APPTYPE_INFO:
                        {
                            AppTypeInfoList newAppTypes = newGlobalPropertyInfo.GetAppTypeList();
                            AppTypeInfoList oldAppTypes = oldGlobalPropertyInfo.GetAppTypeList();

                            // This copy starts with all old app types. After the loop below it
                            // holds only the types that are absent from the new list, which are
                            // the removed ones.
                            List<AppTypeInfo> oldAppTypesList = new List<AppTypeInfo>();

                            foreach (AppTypeInfo appType in oldAppTypes.AppTypeList)
                            {
                                oldAppTypesList.Add(appType);
                            }

                            List<AppTypeInfo> newAppTypesList = new List<AppTypeInfo>();
                            AppTypeInfo masterAppType = oldAppTypesList[0];

                            // Generate new app types list and update..
                            foreach (AppTypeInfo appType in newAppTypes.AppTypeList)
                            {
                                // Types are matched by ID. Removal from oldAppTypesList uses the
                                // new list's instance, so it depends on AppTypeInfo equality
                                // treating it as the old entry. Example: old {1,2} and new {2,3}
                                // leave newAppTypesList {3} and oldAppTypesList {1}.
                                AppTypeInfo temp = oldAppTypes.AppTypeList.Find(x => x.ID == appType.ID);

                                if (null == temp)
                                {
                                    newAppTypesList.Add(appType);
                                }
                                else
                                {
                                    oldAppTypesList.Remove(appType);
                                }
                            }

                            List<uint> tables = null;
                            // The definitions decide which tables depend on this PID. If that
                            // lookup fails, the code is mapped to FAILED_SET_DEVDESIGNER_INFO
                            // instead of being returned as is.
                            retVal.Code = this.GetListOfTablesToBeUpdated(pid, out tables);
                            if (QSM_RESULT.SUCCESS == retVal.Code)
                            {
                                foreach (uint table in tables)
                                {
                                    // Table ID 3 is excluded from this per-table update. Every
                                    // other table is processed in turn, and the first failure
                                    // aborts the whole call.
                                    if (table != 3u)
                                    {
                                        retVal.Code = this.UpdateOneTableAudioCoppCaliberationDataForAppType(oldAppTypes, newAppTypes,
                                                                                        referenceAppTypeMapping, table);
                                        if (QSM_RESULT.SUCCESS != retVal.Code)
                                        {
                                            return retVal;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                retVal.Code = QSM_RESULT.FAILED_SET_DEVDESIGNER_INFO;
                                return retVal;
                            }


                            // update ACDB
                            bool result = oldGlobalPropertyInfo.SetPropertyData(pid, newAppTypes);
                            if (false == result)
                            {
                                retVal.Code = QSM_RESULT.FAILED_SET_DEVDESIGNER_INFO;
                                return retVal;
                            }

                            // if we are done handling app-type changes, update audio topo list AFTER instantiating
                            // all generic properties with audio topo list
                            List<DeviceProperties> deviceProperties = new List<DeviceProperties>();

                            // Each ACDB file manager in the workspace map is visited, and a
                            // manager that yields a null device list is skipped.
                            foreach (var managerPair in m_qwspFileManager.ACDBFileManagerMap)
                            {
                                managerPair.Value.GetAllDeviceInfo(out deviceProperties);
                                if (null != deviceProperties)
                                {
                                    foreach (DeviceProperties dev in deviceProperties)
                                    {
                                        AudioTopologyList tempTopologyList = dev.GetAudioTopology();
                                        // Changes go into a copy of the device's topology list,
                                        // while the original stays available for looking up a
                                        // reference app type's topology below.
                                        AudioTopologyList audioTopoList = new AudioTopologyList(tempTopologyList);

                                        foreach (AppTypeInfo appType in newAppTypesList)
                                        {
                                            // An app type applies unless it is Rx on a TX device
                                            // or Tx on an RX device. Example: an Rx type on a TX
                                            // device gives false, (false or false) and is skipped.
                                            // An Rx type on an RX device passes both clauses and
                                            // is added.
                                            if (appType.Direction == APPTYPEDIRECTION.Both ||
                                                (appType.Direction != APPTYPEDIRECTION.Rx || dev.GetDirection() != DIRECTION.TX) &&
                                                (appType.Direction != APPTYPEDIRECTION.Tx || dev.GetDirection() != DIRECTION.RX))
                                            {
                                                // Generic topology id
                                                uint genericTopology = ConverterUtils.ConvertIDStrToUInt32("0x00010312");

                                                // The generic topology ID parsed above is the
                                                // default. When the mapping names a reference app
                                                // type for this new type, that reference type's
                                                // topology on this same device is used instead.
                                                if (referenceAppTypeMapping != null &&
                                                referenceAppTypeMapping.ContainsKey(appType))
                                                {
                                                    genericTopology = tempTopologyList.GetAudioTopology(
                                                    referenceAppTypeMapping[appType].ID).TopologyId;
                                                }

                                                AudioTopology appTypeTopology = new AudioTopology(
                                                appType.ID, genericTopology);

                                                // One entry is added per applicable new app type, so
                                                // a device gains as many topologies as there are
                                                // matching new types.
                                                audioTopoList.AudioTopologies.Add(appTypeTopology);
                                            }
                                        }

                                        // Removed app types use the same direction filter, so only
                                        // entries that could have been added for this device are
                                        // looked up and dropped.
                                        foreach (AppTypeInfo appType in oldAppTypesList)
                                        {
                                            if (appType.Direction == APPTYPEDIRECTION.Both ||
                                                (appType.Direction != APPTYPEDIRECTION.Rx || dev.GetDirection() != DIRECTION.TX) &&
                                                (appType.Direction != APPTYPEDIRECTION.Tx || dev.GetDirection() != DIRECTION.RX))
                                            {
                                                AudioTopology topoToBeRemoved = audioTopoList.GetAudioTopology(appType.ID);
                                                audioTopoList.AudioTopologies.Remove(topoToBeRemoved);
                                            }
                                        }

                                        // The edited copy replaces the device's common topology
                                        // property. This happens per device inside each manager's
                                        // loop.
                                        dev.SetPropertyData(ACDBV3DevicePropertyPIDS.AUDPROC_CMN_TOPID, audioTopoList);
                                    }
                                }
                            }

                            break;

                        }
                    // The table updates run before the new stream topology list is stored, because
                    // the helper reads the old list from oldGlobalPropertyInfo to compute the
                    // differences.
                    case ACDBV3GlobalPropertyPIDS.AUDPROC_STRM_TOPID:
                        {
                            AudioTopologyList newTopologyList = newGlobalPropertyInfo.GetAudioPoppTopologyList();

                            List<uint> tables = null;
                            retVal.Code = this.GetListOfTablesToBeUpdated(pid, out tables);
                            if (QSM_RESULT.SUCCESS == retVal.Code)
                            {
                                foreach (uint table in tables)
                                {
                                    // Each table listed for this PID is reconciled against the new
                                    // topology list, and the first failing table stops the whole
                                    // call.
                                    retVal.Code = this.UpdateOneTableAudioPoppCaliberationDataForAppType(oldGlobalPropertyInfo,
                                        newTopologyList, referenceAppTypeMapping, table);
                                    if (QSM_RESULT.SUCCESS != retVal.Code)
                                    {
                                        return retVal;
                                    }
                                }
                            }
                            else
                            {
                                retVal.Code = QSM_RESULT.FAILED_SET_DEVDESIGNER_INFO;
                                return retVal;
                            }

                            // update ACDB
                            bool result = oldGlobalPropertyInfo.SetPropertyData(pid, newTopologyList);
                            if (false == result)
                            {
                                retVal.Code = QSM_RESULT.FAILED_SET_DEVDESIGNER_INFO;
                                return retVal;
                            }
                        }
                        break;

                    // The LSM app type list is stored as given, with no table updates.
                    case ACDBV3GlobalPropertyPIDS.LSMAPPTYPE_GLOBAL_PROPERTY:
                        {
                            LsmAppTypeInfoList newLsmAppTypeInfoList = newGlobalPropertyInfo.GetLsmAppTypeList();

                            // update ACDB
                            bool result = oldGlobalPropertyInfo.SetPropertyData(pid, newLsmAppTypeInfoList);
                            if (false == result)
                            {
                                retVal.Code = QSM_RESULT.FAILED_SET_DEVDESIGNER_INFO;
                                return retVal;
                            }
                        }
                        break;

                    // This PID and the next two are copied as raw bytes wrapped in
                    // GenericPropertyData. Unlike the other cases, their SetPropertyData result is
                    // not checked.
                    case ACDBV3GlobalPropertyPIDS.TDM_SLOT_SYNC_CONFIG_GLOBAL_PROPERTY:
                        {
                            // Nothing to validate
                            byte[] pidData = newGlobalPropertyInfo.GetPropertyForPID(pid);
                            GenericPropertyData genericDataObject =
                                new GenericPropertyData(pidData);
                            oldGlobalPropertyInfo.SetPropertyData(pid, genericDataObject);
                        }
                        break;

                    case ACDBV3GlobalPropertyPIDS.GROUP_DEVICE_CONFIG_LIST_GLOBAL_PROPERTY:
                        {
                            // Nothing to validate
                            byte[] pidData = newGlobalPropertyInfo.GetPropertyForPID(pid);
                            GenericPropertyData genericDataObject =
                                new GenericPropertyData(pidData);
                            oldGlobalPropertyInfo.SetPropertyData(pid, genericDataObject);
                        }
                        break;

                    case ACDBV3GlobalPropertyPIDS.GROUP_TDM_GLB_PID:
                        {
                            // Nothing to validate
                            byte[] pidData = newGlobalPropertyInfo.GetPropertyForPID(pid);
                            GenericPropertyData genericDataObject =
                                new GenericPropertyData(pidData);
                            oldGlobalPropertyInfo.SetPropertyData(pid, genericDataObject);
                        }
                        break;

                    // Custom CVD combinations are stored as given, and a rejected write fails the
                    // call.
                    case ACDBV3GlobalPropertyPIDS.CUSTOM_CVD_COMBINATIONS_GLOBAL_PROPERTY:
                        {
                            CustomCVDCombinationsList cvdCombinationsList = newGlobalPropertyInfo.GetCustomCVDConfigData();

                            bool result = oldGlobalPropertyInfo.SetPropertyData(pid, cvdCombinationsList);
                            if (false == result)
                            {
                                retVal.Code = QSM_RESULT.FAILED_SET_DEVDESIGNER_INFO;
                                return retVal;
                            }
                        }
                        break;
                }
            }

            // Reached only when every handled PID succeeded, so the name database is refreshed
            // once after all changes.
            m_qwspFileManager.RefreshGlobalPropertiesNameDB();

            return retVal;
        }

        /// <summary>
        /// Reconciles one stream calibration table with a new stream topology list. Entries for
        /// topologies that the change-finder reports as removed are deleted. Reported updated
        /// topologies get default data for all their index combinations. For app types present in
        /// both lists, only the primary index combinations that differ are removed or added.
        /// </summary>
        private QSM_RESULT UpdateOneTableAudioPoppCaliberationDataForAppType(GlobalPropertyInfo globalPropertyInfo, 
            AudioTopologyList newTopologyList,
            Dictionary<AppTypeInfo, AppTypeInfo> referenceAppTypeMapping, uint tableID)
        {
            // The old list is taken from globalPropertyInfo, so the caller must invoke this before
            // storing the new list there.
            AudioTopologyList oldTopologyList = globalPropertyInfo.GetAudioPoppTopologyList();

            TableDefinition tableDefinition = null;
            QSM_RESULT retVal = m_definitionsManager.GetTableDefinition(tableID, out tableDefinition);
            if (QSM_RESULT.SUCCESS != retVal)
            {
                return retVal;
            }

            bool hasContainer = false;
            int apptypeIdx = 0;
            // apptypeIdx is the position of the app type value within the index list, and it is
            // used below to match entries to an app type.
            retVal = tableDefinition.GetIndexSequence(TABLE_INDEX.APPTYPE, out hasContainer, out apptypeIdx);
            if (retVal != QSM_RESULT.SUCCESS)
            {
                return retVal;
            }

            List<AudioTopology> newTopologies = new List<AudioTopology>();
            Dictionary<PrimaryIndices, List<SecondaryIndices>> indicesToPopulate = null;
            Dictionary<PrimaryIndices, List<SecondaryIndices>> indicesToRemove = null;
            Dictionary<PrimaryIndices, List<SecondaryIndices>> combinationsFound = null;

            IACDBFileManager globalManager = null;
            // All reads and writes in this method go through the global ACDB file manager.
            m_qwspFileManager.GetGlobalACDBFileManager(out globalManager);
            Indices dataIndex = null;

            TableDefinition tabledef = null;

            retVal = m_definitionsManager.GetTableDefinition(tableID, out tabledef);
            if (retVal != QSM_RESULT.SUCCESS)
            {
                return retVal;
            }

            // Generate Indices to Populate
            List<AudioTopology> updatedTopologies = null;
            List<AudioTopology> removedTopologies = null;
            // The topology lists are compared new against old. The two outputs drive the removal
            // loop and the full population loop below.
            retVal = this.FindChanges(newTopologyList.AudioTopologies, oldTopologyList.AudioTopologies,
                out updatedTopologies, out removedTopologies);
            if (retVal != QSM_RESULT.SUCCESS)
            {
                return retVal;
            }

            // For each removed topology, the primary index list is fetched again. Every primary
            // whose app type position equals that topology's app type has its calibration data
            // removed.
            foreach (AudioTopology removedTopology in removedTopologies)
            {
                List<PrimaryIndices> identifiersList;
                globalManager.GetPrimeIndicesList(tableID, out identifiersList);

                foreach (PrimaryIndices identifiers in identifiersList)
                {
                    if (identifiers.IdxValueList[apptypeIdx] == removedTopology.AppTypeId)
                    {
                        globalManager.RemoveCalData(tableID, identifiers);
                    }
                }
            }

            // Need to update the streaming/cal tables because of apptype changes
            GlobalPropertyInfo globalProperty = null;
            // These global properties are passed to GetDefaultDataAndSetDataV2 for every index
            // written below.
            globalManager.GetAllGlobalProperties(out globalProperty);
            AppTypeInfoList appTypeList = globalProperty.GetAppTypeList();

            foreach (AudioTopology audioTopology in updatedTopologies)
            {
                // The combination generator maps each primary index to its secondary indices for
                // this topology. Each primary/secondary pair is merged into a full index and given
                // default data. For example, a primary P with secondaries [S1, S2] produces two
                // writes.
                retVal = GenerateCombinationsToStreamTable(globalPropertyInfo, audioTopology, tableDefinition,
                    out indicesToPopulate, null);
                if (retVal != QSM_RESULT.SUCCESS)
                {
                    return retVal;
                }

                foreach (var primaryIdentifier in indicesToPopulate.Keys)
                {
                    foreach (var secondaryIdentifier in indicesToPopulate[primaryIdentifier])
                    {
                        retVal = tabledef.MergePrimaryAndSecondaryToIndices(primaryIdentifier,
                            secondaryIdentifier, out dataIndex);
                        if (retVal != QSM_RESULT.SUCCESS)
                        {
                            return retVal;
                        }

                        QSMResult result =
                            GetDefaultDataAndSetDataV2(globalManager, null, null, globalProperty, tableID, dataIndex);

                        if (result.Code != QSM_RESULT.SUCCESS)
                        {
                            return result.Code;
                        }
                    }
                }
            }

            // Only topologies whose app type already existed are handled here. Their old and new
            // combinations are both generated so that just the difference is applied.
            foreach (AudioTopology updatedTopology in newTopologyList.AudioTopologies)
            {
                AudioTopology oldTopology = oldTopologyList.AudioTopologies.Find(x => (x.AppTypeId == updatedTopology.AppTypeId));
                if (null != oldTopology)
                {
                    newTopologies.Add(updatedTopology);

                    retVal = GenerateCombinationsToStreamTable(globalPropertyInfo, oldTopology, tableDefinition, 
                        out indicesToRemove, null);
                    if (retVal != QSM_RESULT.SUCCESS)
                    {
                        return retVal;
                    }

                    retVal = GenerateCombinationsToStreamTable(globalPropertyInfo, updatedTopology, 
                        tableDefinition, out combinationsFound, null);
                    if (retVal != QSM_RESULT.SUCCESS)
                    {
                        return retVal;
                    }

                    List<PrimaryIndices> newIndicesToAdd = null;
                    List<PrimaryIndices> removedIndices = null;
                    // This overload compares the primary keys of the new and old combination maps,
                    // in the same new-then-old order as the topology comparison above.
                    retVal = this.FindChanges(combinationsFound, indicesToRemove, out newIndicesToAdd,
                        out removedIndices);
                    if (retVal != QSM_RESULT.SUCCESS)
                    {
                        return retVal;
                    }

                    // Removing entries first
                    foreach (var primaryIdentifier in removedIndices)
                    {
                        // Removed primaries are looked up in the old combinations, because their
                        // secondary lists exist only there.
                        foreach (var secondaryIdentifier in indicesToRemove[primaryIdentifier])
                        {
                            retVal =
                                globalManager.RemoveCalData(tableID,
                                    primaryIdentifier, secondaryIdentifier);
                            if (retVal != QSM_RESULT.SUCCESS)
                            {
                                return retVal;
                            }
                        }
                    }

                    foreach (var primaryIdentifier in newIndicesToAdd)
                    {
                        // Added primaries take their secondary lists from the new combinations,
                        // and each resulting full index receives default data just as in the
                        // earlier populate loop.
                        foreach (var secondaryIdentifier in combinationsFound[primaryIdentifier])
                        {
                            retVal = tabledef.MergePrimaryAndSecondaryToIndices(primaryIdentifier,
                                secondaryIdentifier, out dataIndex);
                            if (retVal != QSM_RESULT.SUCCESS)
                            {
                                return retVal;
                            }

                            QSMResult result =
                                GetDefaultDataAndSetDataV2(globalManager, null, null, globalProperty, tableID, dataIndex);

                            if (result.Code != QSM_RESULT.SUCCESS)
                            {
                                return result.Code;
                            }
                        }
                    }
                }
            }

            // When there are no topologies to process, this is the successful code left by the
            // earlier checks.
            return retVal;
        }

        /// <summary>
        /// Removes every calibration entry for one app type from one table across all ACDB file
        /// managers in the workspace. An entry matches when its secondary index holds appType.ID at
        /// the app type position, and the first failed removal is returned.
        /// </summary>
        private QSM_RESULT DeleteAudioCoppCalibrationDataForApType(uint tableID,
        AppTypeInfo appType)
        {
            QSM_RESULT retVal = QSM_RESULT.SUCCESS;
            TableDefinition tableDef = null;
            retVal = m_definitionsManager.GetTableDefinition(tableID, out tableDef);
            if (retVal != QSM_RESULT.SUCCESS)
            {
                return retVal;
            }

            bool hasContainer = false;
            int apptypeIdx = 0;
            // Here the app type position indexes the secondary index list, unlike the primary-list
            // match in the stream update method.
            retVal = tableDef.GetIndexSequence(TABLE_INDEX.APPTYPE, out hasContainer, out apptypeIdx);
            if (retVal != QSM_RESULT.SUCCESS)
            {
                return retVal;
            }

            foreach (var manager in m_qwspFileManager.ACDBFileManagerMap)
            {
                List<PrimaryIndices> identifiersList;
                // Each manager's own primary index list is used, so only entries that this manager
                // holds are visited.
                manager.Value.GetPrimeIndicesList(tableID, out identifiersList);

                foreach (PrimaryIndices primeID in identifiersList)
                {
                    List<SecondaryIndices> secondaryIdentifiers = null;
                    manager.Value.GetSecondaryIndicesList(tableID, primeID, out secondaryIdentifiers);

                    foreach (SecondaryIndices secondaryID in secondaryIdentifiers)
                    {
                        if (secondaryID.IdxValueList[apptypeIdx] == appType.ID)
                        {
                            retVal = manager.Value.RemoveCalData(tableID, primeID, secondaryID);
                            if (retVal != QSM_RESULT.SUCCESS)
                            {
                                return retVal;
                            }
                        }
                    }
                }
            }

            // Returns SUCCESS when no entry matched or every matching removal succeeded.
            return retVal;
        }

        #endregion IQACTSessionManager_Implementation
    }
}
