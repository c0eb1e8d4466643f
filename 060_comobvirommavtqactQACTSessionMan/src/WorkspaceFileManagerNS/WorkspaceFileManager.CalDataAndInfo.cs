/*
 * Routes calibration-data, codec, device and global-property requests from a workspace to the ACDB
 * file managers held in m_ACDBFileManagerMap. Each manager's QSM_RESULT code is wrapped in a
 * QSMResult with a formatted success or error message. Some reads and writes go to one chosen
 * manager: the first with global access, the first with codec access, or the first whose file type
 * and device category match. Others try each manager in turn until one reports SUCCESS. Listing
 * methods merge every manager's list with Union, device deletion walks the table definitions from
 * m_DefinitionsManager, and global property changes flow through GetGlobalInfo, SetDeltaGlobalInfo
 * and UpdateDataForVolumeLevels in that order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using System.Linq;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS
{
    internal partial class WorkspaceFileManager : IWorkspaceFileManager, IDisposable
    {

        #region QACT_1_2 Members

        /// <summary>
        /// Returns the Caldata for the Global default file.
        /// </summary>
        /// <param name="tbleID"></param>
        /// <param name="tblIndices"></param>
        /// <param name="payload"></param>
        /// <returns></returns>
        public QSMResult GetCalDataGlobalFile(uint tbleID, Indices tblIndices, out byte[] payload)
        {
            payload = null;
            QSMResult result = new QSMResult();

            QSM_RESULT qsmCode = QSM_RESULT.ERROR_UNKNOWN;

            // Only the first manager in enumeration order with HasGlobalDataAccess answers; with
            // none, qsmCode stays ERROR_UNKNOWN, payload stays null and the error branch runs.
            foreach (var item in m_ACDBFileManagerMap.Values)
            {
                if (item.HasGlobalDataAccess == true)
                {
                    // The break makes that manager's answer final, so a failure there is not
                    // retried against any other manager.
                    qsmCode = item.GetCalData(tbleID, tblIndices, out payload);
                    break;
                }
            }

            if (qsmCode == QSM_RESULT.SUCCESS)
            {

                // The table ID is printed as eight hex digits, so table ID 3 appears as
                // 0x00000003, followed by the Indices' own string form.
                string message = string.Format("Returning caldata for Table ID: 0x{0:X8} , {1}",
                                               tbleID, tblIndices.ToString());
                result.LogSuccess(message);
            }
            else
            {
                string errorMessage = string.Format("Could not query caldata for Table ID: 0x{0:X8} , {1}",
                                                     tbleID, tblIndices.ToString());
                result.LogError(qsmCode, errorMessage);
            }

            return result;
        }

        /// <summary>
        /// Tries every manager in enumeration order and stops at the first SUCCESS, so when several
        /// files hold the same table and indices the first one wins. On failure the logged code is
        /// the one returned by the last manager tried, and with an empty map it stays
        /// ERROR_UNKNOWN.
        /// </summary>
        public QSMResult GetCalData(uint tbleID, Indices tblIndices, out byte[] payload)
        {
            payload = null;
            QSMResult result = new QSMResult();

            QSM_RESULT qsmCode = QSM_RESULT.ERROR_UNKNOWN;

            foreach (var item in m_ACDBFileManagerMap.Values)
            {
                // payload is overwritten on each attempt, so after a fully failed pass it holds
                // whatever the last manager put there.
                qsmCode = item.GetCalData(tbleID, tblIndices, out payload);
                if (qsmCode == QSM_RESULT.SUCCESS)
                    break;
            }

            if (qsmCode == QSM_RESULT.SUCCESS)
            {

                string message = string.Format("Returning caldata for Table ID: 0x{0:X8} , {1}",
                                               tbleID, tblIndices.ToString());
                result.LogSuccess(message);
            }
            else
            {
                string errorMessage = string.Format("Could not query caldata for Table ID: 0x{0:X8} , {1}",
                                                     tbleID, tblIndices.ToString());
                result.LogError(qsmCode, errorMessage);
            }

            return result;
        }

        /// <summary>
        /// Same first-success search as GetCalData, but the result is a map of byte arrays keyed by
        /// uint. The initial empty dictionary is only what the caller sees when the map has no
        /// managers; otherwise each call replaces payloadMap with its own out value.
        /// </summary>
        public QSMResult GetModuleCalData(uint tbleID, Indices tblIndices, out Dictionary<uint, byte[]> payloadMap)
        {
            payloadMap = new Dictionary<uint, byte[]>();
            QSMResult result = new QSMResult();

            QSM_RESULT qsmCode = QSM_RESULT.ERROR_UNKNOWN;

            foreach (var item in m_ACDBFileManagerMap.Values)
            {
                qsmCode = item.GetModuleCalData(tbleID, tblIndices, out payloadMap);
                if (qsmCode == QSM_RESULT.SUCCESS)
                    break;
            }

            if (qsmCode == QSM_RESULT.SUCCESS)
            {
                string message = string.Format("Returning caldata for Table ID: 0x{0:X8} , {1}",
                                               tbleID, tblIndices.ToString());
                result.LogSuccess(message);
            }
            else
            {
                string errorMessage = string.Format("Could not query caldata for Table ID: 0x{0:X8} , {1}",
                                                     tbleID, tblIndices.ToString());
                result.LogError(qsmCode, errorMessage);
            }

            return result;
        }

        /// <summary>
        /// Picks the manager whose FileInfo matches both the FileType and the DeviceCategory of
        /// fileInfo, and asks it for the GUID at dataOffset. Only the first match is consulted;
        /// with no match payloadGuid stays Guid.Empty and ERROR_UNKNOWN is logged.
        /// </summary>
        public QSMResult GetCalDataGuid(QSMFileTypeInfo fileInfo, uint dataOffset, out Guid payloadGuid)
        {
            payloadGuid = Guid.Empty;
            QSMResult result = new QSMResult();

            QSM_RESULT qsmCode = QSM_RESULT.ERROR_UNKNOWN;

            foreach (var item in m_ACDBFileManagerMap.Values)
            {
                if (item.FileInfo.FileType == fileInfo.FileType && item.FileInfo.DeviceCategory == fileInfo.DeviceCategory)
                {
                    qsmCode = item.GetCalDataGuid(dataOffset, out payloadGuid);
                    break;
                }
            }

            if (qsmCode == QSM_RESULT.SUCCESS)
            {
                result.LogSuccess();
            }
            else
            {
                // A dataOffset of 0x20 would appear as 0x00000020 in this message.
                string errorMessage = string.Format("Could not query caldata for offset: 0x{0:X8}",
                                                     dataOffset);
                result.LogError(qsmCode, errorMessage);
            }

            return result;
        }

        /// <summary>
        /// With CreateIfNotExists true, the target manager is chosen from the table's file category
        /// and the indices, so a new entry lands in one determined file. Otherwise the write goes
        /// to the first manager that accepts it.
        /// </summary>
        public QSMResult SetCalData(uint tbleID, Indices tblIndices, byte[] payload, Boolean CreateIfNotExists=false)
        {
            QSMResult result = new QSMResult();

            QSM_RESULT qsmCode = QSM_RESULT.ERROR_UNKNOWN;

            // Every branch inside this block returns, so the loop below only ever runs with
            // CreateIfNotExists false.
            if (CreateIfNotExists == true)
            {
                // UNKNOWN means no file category could be derived for this table ID, so no manager
                // can be chosen and the call stops with ERROR_TABLE_DEFINITION_NOT_FOUND before
                // any file is touched.
                FILE_CATEGORY fileCategory = GetFileCategoryBasedOnTableId(tbleID);
                if (fileCategory == FILE_CATEGORY.UNKNOWN)
                {
                    result.LogError(QSM_RESULT.ERROR_TABLE_DEFINITION_NOT_FOUND, "Unknown File Category for Table Id = "+tbleID);
                    return result;
                }
                // A null manager means nothing matched the category, table and indices; the else
                // branch below reports ERROR_UNKNOWN for that case.
                IACDBFileManager acdbFilemanager = GetACDBFileManagerBasedOnIndiceInfo(fileCategory, tbleID,  tblIndices);

                if (acdbFilemanager != null)
                {
                    qsmCode = acdbFilemanager.SetCalData(tbleID, tblIndices, payload, CreateIfNotExists);
                    if (qsmCode == QSM_RESULT.SUCCESS)
                    {
                        result.LogSuccess();
                        return result;
                    }
                    else
                    {
                        result.LogError(qsmCode, string.Format("Could not Set caldata for Table ID: 0x{0:X8} , {1}",
                                        tbleID, tblIndices.ToString()));
                        return result;
                    }
                }
                else
                {
                    result.LogError(QSM_RESULT.ERROR_UNKNOWN, string.Format("Unable to find Suitable ACDBFileManagerfor Table ID: 0x{0:X8} , {1}",
                                        tbleID, tblIndices.ToString()));
                    return result;
                }
            }


            // Each manager is offered the write until one returns SUCCESS, so at most one file is
            // changed. If no file accepts it, every manager fails and the last code is reported.
            foreach (var item in m_ACDBFileManagerMap.Values)
            {
                qsmCode = item.SetCalData(tbleID, tblIndices, payload, CreateIfNotExists);
                if (qsmCode == QSM_RESULT.SUCCESS)
                    break;
            }

            if (qsmCode == QSM_RESULT.SUCCESS)
            {

                string message = string.Format("Set caldata for Table ID: 0x{0:X8} , {1}",
                                               tbleID, tblIndices.ToString());
                result.LogSuccess(message);
            }
            else
            {
                string errorMessage = string.Format("Could not Set caldata for Table ID: 0x{0:X8} , {1}",
                                                     tbleID, tblIndices.ToString());
                result.LogError(qsmCode, errorMessage);
            }

            return result;
        }

        /// <summary>
        /// Sets the Caldata for the Global default file.
        /// </summary>
        /// <param name="tbleID"></param>
        /// <param name="tblIndices"></param>
        /// <param name="payload"></param>
        /// <returns></returns>
        public QSMResult SetCalDataGlobalFile(uint tbleID, Indices tblIndices, byte[] payload, Boolean CreateIfNotExists=false)
        {
            // As in GetCalDataGlobalFile, only the first manager with global data access receives
            // the write and its result is final; with no such manager ERROR_UNKNOWN is logged.
            // CreateIfNotExists is passed straight through to that manager.
            QSMResult result = new QSMResult();

            QSM_RESULT qsmCode = QSM_RESULT.ERROR_UNKNOWN;

            foreach (var item in m_ACDBFileManagerMap.Values)
            {
                if (item.HasGlobalDataAccess == true)
                {
                    qsmCode = item.SetCalData(tbleID, tblIndices, payload, CreateIfNotExists);
                    break;
                }
            }

            if (qsmCode == QSM_RESULT.SUCCESS)
            {

                string message = string.Format("Set caldata for Table ID: 0x{0:X8} , {1}",
                                               tbleID, tblIndices.ToString());
                result.LogSuccess(message);
            }
            else
            {
                string errorMessage = string.Format("Could not Set caldata for Table ID: 0x{0:X8} , {1}",
                                                     tbleID, tblIndices.ToString());
                result.LogError(qsmCode, errorMessage);
            }

            return result;
        }

        /// <summary>
        /// Removes the entry from the first manager that reports SUCCESS and stops there, so if the
        /// same table and indices exist in several files the copies in later managers remain.
        /// </summary>
        public QSMResult RemoveCalData(uint tbleID, Indices tblIndices)
        {
            QSMResult result = new QSMResult();

            QSM_RESULT qsmCode = QSM_RESULT.ERROR_UNKNOWN;
            
            foreach (var item in m_ACDBFileManagerMap.Values)
            {
                qsmCode = item.RemoveCalData(tbleID, tblIndices);
                if (qsmCode == QSM_RESULT.SUCCESS)
                    break;
            }

            if (qsmCode == QSM_RESULT.SUCCESS)
            {

                string message = string.Format("Remove caldata for Table ID: 0x{0:X8} , {1}",
                                               tbleID, tblIndices.ToString());
                result.LogSuccess(message);
            }
            else
            {
                string errorMessage = string.Format("Could not Remove caldata for Table ID: 0x{0:X8} , {1}",
                                                     tbleID, tblIndices.ToString());
                result.LogError(qsmCode, errorMessage);
            }

            return result;
        }

        /// <summary>
        /// Merges the codec lists from all managers with Union, which drops duplicates under
        /// CodecProperties' default equality and keeps first-seen order. isGlobalInfoFound is set
        /// once any manager returns a non-null list; if none does, ERROR_INDICES_NOT_FOUND is
        /// logged after the loop.
        /// </summary>
        public QSMResult GetAllCodecInfo(out List<CodecProperties> codecInfoList)
        {
            QSMResult result = new QSMResult();

            codecInfoList = new List<CodecProperties>();
            bool isGlobalInfoFound = false;

            ReadOnlyCollection<CodecProperties> codecList = null;

            foreach (IACDBFileManager fileMgr in m_ACDBFileManagerMap.Values)
            {
                try
                {
                    fileMgr.GetAllCodecInfo(out codecList);
                    if (codecList != null)
                    {
                        isGlobalInfoFound = true;
                        // Union followed by ToList builds a new list on each pass; for example,
                        // lists {A, B} and then {B, C} give {A, B, C}.
                        codecInfoList = codecInfoList.Union(codecList).ToList();
                    }
                    // LogSuccess runs once for each manager that did not throw.
                    result.LogSuccess();
                }
                catch (Exception e)
                {
                    // An exception stops the whole loop, and codecs merged from earlier managers
                    // stay in codecInfoList.
                    result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Could not query device list from file: " + fileMgr.FileInfo.FilePath,
                        e.Message,
                        e.StackTrace);
                    break;
                }
            }

            if (!isGlobalInfoFound)
            {
                result.LogError(QSM_RESULT.ERROR_INDICES_NOT_FOUND);
            }

            return result;
        }

        /// <summary>
        /// Only the first manager with HasCodecDataAccess is consulted. On SUCCESS the method
        /// returns at once; otherwise it logs an error and stops without trying other managers. If
        /// no manager has codec access, the untouched QSMResult is returned and codecProperties
        /// stays null.
        /// </summary>
        public QSMResult GetCodecInfo(uint codecId, out CodecProperties codecProperties)
        {
            QSMResult result = new QSMResult();

            codecProperties = null;

            foreach (IACDBFileManager fileMgr in m_ACDBFileManagerMap.Values)
            {
                try
                {
                    if (fileMgr.HasCodecDataAccess == true)
                    {
                        if (fileMgr.GetCodecInfo(codecId, out codecProperties) == QSM_RESULT.SUCCESS)
                        {
                            result.LogSuccess("CodecProperties Retrieved Successfully");

                            return result;
                        }
                        else
                        {
                            result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Unable to Find to CodecProperties with CodecId");
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Could not query Codec list from file: " + fileMgr.FileInfo.FilePath,
                        e.Message,
                        e.StackTrace);
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Adds the codec only through the first manager with codec data access, using the same
        /// first-match pattern as GetCodecInfo, with no fallback to other managers.
        /// </summary>
        public QSMResult AddCodecInfo(CodecProperties codecInfo)
        {
            QSMResult result = new QSMResult();
            foreach (IACDBFileManager fileMgr in m_ACDBFileManagerMap.Values)
            {
                try
                {
                    if (fileMgr.HasCodecDataAccess == true)
                    {
                        if (fileMgr.AddCodecProperties(codecInfo) == QSM_RESULT.SUCCESS)
                        {
                            result.LogSuccess("Added CodecProperties Successfully");

                            return result;
                        }
                        else
                        {
                            result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Unable to add to CodecProperties List");
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Could not query device list from file: " + fileMgr.FileInfo.FilePath,
                        e.Message,
                        e.StackTrace);
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Removes, from every manager, each device-based or device-pair-based calibration entry
        /// whose primary indices contain deviceId. Result codes are assigned to result.Code
        /// directly rather than logged with a message.
        /// </summary>
        public QSMResult DeleteDeviceInfo(uint deviceId)
        {
            QSMResult result = new QSMResult();
            List<TableDefinition> tableDefinitionList = null;

            // The table definitions decide which tables are keyed by devices; if they cannot be
            // read, that failure code is returned before any file is touched.
            result.Code = m_DefinitionsManager.GetAllTableDefinitions(out tableDefinitionList);
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                return result;
            }

            foreach (IACDBFileManager fileMgr in m_ACDBFileManagerMap.Values)
            {
                foreach (TableDefinition tableDef in tableDefinitionList)
                {
                    if (tableDef.Type == TABLE_TYPE.DEVICE_BASED || tableDef.Type == TABLE_TYPE.DEVICE_PAIR_BASED)
                    {
                        List<PrimaryIndices> primIdxList;

                        // The primary indices are fetched per manager, since each file holds its
                        // own set of entries for the table.
                        fileMgr.GetPrimeIndicesList(tableDef.TableID, out primIdxList);

                        foreach (PrimaryIndices primIdx in primIdxList)
                        {
                            // A match at any position counts, so an entry with index values {5, 9}
                            // is removed for deviceId 9 as well as for deviceId 5.
                            for (int i = 0; i < primIdx.IdxValueList.Length; i++)
                            {
                                if (primIdx.IdxValueList[i] == deviceId)
                                {
                                    result.Code = fileMgr.RemoveCalData(tableDef.TableID, primIdx);

                                    // The first failed removal returns immediately, and entries
                                    // already removed from earlier files or tables stay removed.
                                    if (result.Code != QSM_RESULT.SUCCESS)
                                    {
                                        return result;
                                    }
                                    // The break leaves the index scan after one removal, so an
                                    // entry such as {9, 9} is removed only once.
                                    break;
                                }
                            }

                        }
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Performs the same removal as DeleteDeviceInfo, limited to the table whose TableID equals
        /// tblID. If no definition has that ID, or the table is neither device-based nor
        /// device-pair-based, nothing is removed and the SUCCESS code from GetAllTableDefinitions
        /// is returned.
        /// </summary>
        public QSMResult DeleteADeviceCalDataFromOneTable(uint deviceId, uint tblID)
        {
            QSMResult result = new QSMResult();
            List<TableDefinition> tableDefinitionList = null;

            result.Code = m_DefinitionsManager.GetAllTableDefinitions(out tableDefinitionList);

            if (result.Code != QSM_RESULT.SUCCESS)
            {
                return result;
            }

            // Find returns null when no definition matches, which skips the whole loop.
            TableDefinition tableDef = tableDefinitionList.Find(x => x.TableID == tblID);
             
            if (tableDef != null) { 

            foreach (IACDBFileManager fileMgr in m_ACDBFileManagerMap.Values)
            {
                    if (tableDef.Type == TABLE_TYPE.DEVICE_BASED || tableDef.Type == TABLE_TYPE.DEVICE_PAIR_BASED)
                    {
                        List<PrimaryIndices> primIdxList;

                        fileMgr.GetPrimeIndicesList(tableDef.TableID, out primIdxList);

                        foreach (PrimaryIndices primIdx in primIdxList)
                        {
                            for (int i = 0; i < primIdx.IdxValueList.Length; i++)
                            {
                                if (primIdx.IdxValueList[i] == deviceId)
                                {
                                    result.Code = fileMgr.RemoveCalData(tableDef.TableID, primIdx);

                                    if (result.Code != QSM_RESULT.SUCCESS)
                                    {
                                        return result;
                                    }
                                    break;
                                }
                            }

                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Deletes the codec only through the first manager with codec data access; a failure there
        /// is logged and no other manager is tried.
        /// </summary>
        public QSMResult DeleteCodecInfo(uint codecId)
        {
            QSMResult result = new QSMResult();
            foreach (IACDBFileManager fileMgr in m_ACDBFileManagerMap.Values)
            {
                try
                {
                    if (fileMgr.HasCodecDataAccess == true)
                    {
                        if (fileMgr.DeleteCodecProperties(codecId) == QSM_RESULT.SUCCESS)
                        {
                            result.LogSuccess("Deleted CodecProperties Successfully");

                            return result;
                        }
                        else
                        {
                            result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Unable to Delete CodecProperties from List");
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Could not query device list from file: " + fileMgr.FileInfo.FilePath,
                        e.Message,
                        e.StackTrace);
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Merges device lists from all managers with Union, as GetAllCodecInfo does for codecs.
        /// Unlike that method, no error is logged when every manager returns null, and with an
        /// empty map the returned QSMResult is untouched.
        /// </summary>
        public QSMResult GetAllDeviceInfo(out List<DeviceProperties> devInfoList)
        {
            QSMResult result = new QSMResult();

            devInfoList = new List<DeviceProperties>();

            List<DeviceProperties> deviceList = null;

            foreach (IACDBFileManager fileMgr in m_ACDBFileManagerMap.Values)
            {
                try
                {
                    fileMgr.GetAllDeviceInfo(out deviceList);

                    if (deviceList != null)
                    {
                        devInfoList = devInfoList.Union(deviceList).ToList();
                    }
                    result.LogSuccess();
                }
                catch (Exception e)
                {
                    result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Could not query device list from file: " + fileMgr.FileInfo.FilePath,
                        e.Message,
                        e.StackTrace);
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the device list of the first manager whose FileType and DeviceCategory match
        /// fileInfo. With no match, devInfoList stays an empty list and the QSMResult is returned
        /// untouched.
        /// </summary>
        public QSMResult GetAllDeviceInfo(QSMFileTypeInfo fileInfo, out List<DeviceProperties> devInfoList)
        {
            QSMResult result = new QSMResult();

            devInfoList = new List<DeviceProperties>();

            foreach (IACDBFileManager fileMgr in m_ACDBFileManagerMap.Values)
            {
                if (fileMgr.FileInfo.FileType == fileInfo.FileType && fileMgr.FileInfo.DeviceCategory == fileInfo.DeviceCategory)
                {
                    try
                    {
                        // The manager's list replaces devInfoList outright instead of being merged
                        // with it.
                        fileMgr.GetAllDeviceInfo(out devInfoList);

                        result.LogSuccess();
                        break;
                    }
                    catch (Exception e)
                    {
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Could not query device list from file: " + fileMgr.FileInfo.FilePath,
                            e.Message,
                            e.StackTrace);
                        break;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Walks the managers with global data access until one yields non-null properties, so a
        /// global manager that returns null lets the next one be tried. isGlobalInfoFound only
        /// records that a global manager was reached. If all such managers return null, nothing is
        /// logged and globalProperties stays null.
        /// </summary>
        public QSMResult GetGlobalInfo(out GlobalPropertyInfo globalProperties)
        {
            QSMResult result = new QSMResult();

            globalProperties = null;

            bool isGlobalInfoFound = false;


            foreach (IACDBFileManager fileMgr in m_ACDBFileManagerMap.Values)
            {
                try
                {
                    if (fileMgr.HasGlobalDataAccess == true)
                    {
                        isGlobalInfoFound = true;
                        fileMgr.GetAllGlobalProperties(out globalProperties);
                        if (globalProperties != null)
                        {
                            result.LogSuccess();
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Exception while querying GloblaProperties from file: " + fileMgr.FileInfo.FilePath,
                        e.Message,
                        e.StackTrace);
                    break;
                }
            }

            if (!isGlobalInfoFound)
            {
                // Added when the loop ends without reaching any manager with global data access.
                result.LogWarning(QSM_RESULT.WARNING_NO_GLOBAL_FILE_OPENED, "Global Table not found in the session");
            }

            return result;
        }


        /// <summary>
        /// Reads the current global properties and, for each property ID in them, compares the
        /// current and new values through SetDeltaGlobalInfo. The returned result is the one from
        /// GetGlobalInfo. When that result is not SUCCESS, or no properties were returned, no
        /// property is compared.
        /// </summary>
        public QSMResult SetGlobalInfo(GlobalPropertyInfo newGlobalInfo)
        {
            QSMResult result = new QSMResult();

            GlobalPropertyInfo currentGlobalInfo = null;

            result = GetGlobalInfo(out currentGlobalInfo);

            if (result.Code == QSM_RESULT.SUCCESS && currentGlobalInfo != null)
            {
                foreach (var propertyId in currentGlobalInfo.PropertiesMap.Keys)
                {
                SetDeltaGlobalInfo(propertyId, currentGlobalInfo, newGlobalInfo);
                }
            }


            return result;
        }

        /// <summary>
        /// Only property ID 70570 is acted on; every other ID falls through to default and returns
        /// an untouched result.
        /// </summary>
        private QSMResult SetDeltaGlobalInfo(uint pID, GlobalPropertyInfo oldGlobalInfo, GlobalPropertyInfo newGlobalInfo)
        {
            QSMResult res = new QSMResult();
            uint oldVolLevel, newVolLevel;

            switch (pID)
            {
                case 70570:
                    {
                        // Runs only when the volume level differs. For example, old 10 and new 10
                        // do nothing, while old 10 and new 8 call UpdateDataForVolumeLevels with
                        // those two values.
                        if (oldGlobalInfo.GetAudioVolumeLevels().VolumeLevel != newGlobalInfo.GetAudioVolumeLevels().VolumeLevel)
                        {
                            oldVolLevel = oldGlobalInfo.GetAudioVolumeLevels().VolumeLevel;
                            newVolLevel = newGlobalInfo.GetAudioVolumeLevels().VolumeLevel;
                            res = UpdateDataForVolumeLevels(pID, oldVolLevel, newVolLevel);
                        }
                        break;
                    }
                default:
                    break;
            }

            return res;
        }

        /// <summary>
        /// Acts only for property ID 70570, and only when the volume level has gone down, as in old
        /// 10 to new 8. An increase, or any other ID, returns an untouched result.
        /// </summary>
        private QSMResult UpdateDataForVolumeLevels(uint pID, uint oldVolLevel, uint newVolLevel)
        {
            QSMResult res = new QSMResult();
            switch (pID)
            {
                case 70570:
                    {
                        if (oldVolLevel > newVolLevel)
                        {
                            uint tblID = 3;
                            // res is passed by ref so these lookups on table 3 can record their
                            // outcome in the result that is returned.
                            List<PrimaryIndices> primIdxList = GetPrimaryIndicesList(tblID, ref res);
                            foreach (PrimaryIndices primIdx in primIdxList)
                            {
                                GetSecondaryIndicesList(tblID, primIdx, ref res);
                            }
                        }
                        break;
                    }

                default:
                    break;
            }
            return res;
        }

        /// <summary>
        /// Returns the first global-access manager's result directly, with globalPropertyData
        /// filled in by that manager. The code after the loop runs whenever no manager call
        /// returned, so globalPropertyData is null on those paths.
        /// </summary>
        public QSMResult GetGlobalPropertyData(uint propertyId, out byte[] globalPropertyData)
        {
            QSMResult result = new QSMResult();

            bool isGlobalInfoFound = false;

            foreach (IACDBFileManager fileMgr in m_ACDBFileManagerMap.Values)
            {
                try
                {
                    if (fileMgr.HasGlobalDataAccess == true)
                    {
                        isGlobalInfoFound = true;
                        return fileMgr.GetGlobalPropertyData(propertyId, out globalPropertyData);
                    }
                }
                catch (Exception e)
                {
                    result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Exception while querying GloblaProperties from file: " + fileMgr.FileInfo.FilePath,
                        e.Message,
                        e.StackTrace);
                    break;
                }
            }

            if (!isGlobalInfoFound)
            {
                result.LogWarning(QSM_RESULT.WARNING_NO_GLOBAL_FILE_OPENED, "Global Table not found in the session");
            }
            globalPropertyData = null;
            return result;
        }

        /// <summary>
        /// Turns the raw bytes into a PropertyData with PropertyFactory, hands it to the first
        /// manager with global data access, and returns that manager's result directly.
        /// </summary>
        public QSMResult SetGlobalPropertyData(uint propertyId, byte[] globalPropertyData)
        {
            QSMResult result = new QSMResult();

            bool isGlobalInfoFound = false;


            foreach (IACDBFileManager fileMgr in m_ACDBFileManagerMap.Values)
            {
                try
                {
                    if (fileMgr.HasGlobalDataAccess == true)
                    {
                        isGlobalInfoFound = true;
                        PropertyData globalPropertyInfo = PropertyFactory.GetPropertyData(propertyId, globalPropertyData);
                        // A null PropertyData means the factory could not build a property from
                        // this ID and byte array, so the error is logged and no manager is
                        // written. isGlobalInfoFound is already true here, so the missing-global
                        // warning is not added.
                        if (globalPropertyInfo == null)
                        {
                            result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Unable to get property data for  ID: " + propertyId);
                            break;
                        }

                        return fileMgr.SetGlobalPropertyData(propertyId, globalPropertyInfo);
                    }
                }
                catch (Exception e)
                {
                    // An exception from either the factory or the manager stops the search, and no
                    // further global manager is tried.
                    result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Exception while Setting GloblaProperties from file: " + fileMgr.FileInfo.FilePath,
                        e.Message,
                        e.StackTrace);
                    break;
                }
            }

            if (!isGlobalInfoFound)
            {
                result.LogWarning(QSM_RESULT.WARNING_NO_GLOBAL_FILE_OPENED, "Global Table not found in the session");
            }

            return result;
        }

        #endregion
    }
}
