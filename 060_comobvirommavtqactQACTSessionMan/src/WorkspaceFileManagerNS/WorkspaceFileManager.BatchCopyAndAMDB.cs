/*
 * Handles work that spans every opened ACDB file in the session: tearing the session down,
 * deleting or renaming a device ID, gathering batch copy target indices, exporting cal data, and
 * reading or writing the AMDB file. All of it runs over m_ACDBFileManagerMap, which maps a uint
 * key to one file manager, and uses m_DefinitionsManager for table definitions, index layout and
 * similar module lists. The batch copy searches report through
 * BatchCopyIndicesGenerationProgressEvent in the order started, in progress per primary entry,
 * then complete or cancelled. Every AMDB getter and setter goes through GetAMDBFileManager, which
 * finds the AMDB entry in the map or, when asked, creates one next to the workspace file. Dispose
 * sets the map to null, so the methods that enumerate it must be called before Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using ResourcesLibrary;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using System.Xml;
using System.IO;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ImageFileManagerNS;
namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS
{
    /// <summary>
    /// This class manages the session's workspace file. It provides APIs to open an existing workspace file, as well
    /// as methods to access the session's ACDB files and their contents. It also implements an iterator to iterate over the table definitions
    /// provided by the opened workspace along with the iterator to iterate over the ACDB indices for a given table.
    /// </summary>
    partial class WorkspaceFileManager : IWorkspaceFileManager, IDisposable
    {
        #region Destructor and Dispose

        /// <summary>
        /// Releases the workspace and disposes the ACDB file managers
        /// </summary>
        public void Dispose()
        {
            ///
            /// Release the workspace
            /// 
            m_IsWorkspaceRequired = false;

            ///
            /// Dispose the ACDB file managers
            /// 
            if (m_ACDBFileManagerMap != null)
            {

                // Each manager in the map is disposed before the map is cleared. Indexing by
                // pair.Key returns the same object as pair.Value, and nothing is added to or
                // removed from the map during the loop, so the enumeration stays valid.
                foreach (KeyValuePair<uint, IACDBFileManager> pair in m_ACDBFileManagerMap)
                {
                    m_ACDBFileManagerMap[pair.Key].Dispose();
                }

                m_ACDBFileManagerMap.Clear();
                // Once the map is null, a second Dispose skips this block. Methods in this class
                // that enumerate the map without a null check, such as DeleteAllDeviceProperties
                // and both batch copy searches, would throw a NullReferenceException if called
                // after this point.
                m_ACDBFileManagerMap = null;
            }
            // The definitions manager and the ADSP info node are only dropped by reference here
            // and are not disposed.
            m_DefinitionsManager = null;
            m_ADSPInfoNode = null;

            // The image file manager is disposed, but unlike the map its field is not set to null.
            if (_acdbImageFileManager != null)
                _acdbImageFileManager.Dispose();
        }
        #endregion
        #region Delete DeviceID

        /// <summary>
        /// To delete all the cal data for the given device id in all ACDB files
        /// </summary>
        /// <param name="devId">Device ID to be removed</param>
        /// <returns></returns>
        public QSM_RESULT DeleteAllDeviceProperties(uint devId)
        {
            // Works in two passes over the map: the first pass only checks whether any file knows
            // the device, and the second removes the device from every file that reports it.
            QSMResult result = new QSMResult();
            DeviceProperties devProp = null;
            IACDBFileManager iFileManager = null;
            /// Iterate through all the ACDB file managers and cal the device info
            /// API to verify if the file contains cal data for the given device
            ///
            foreach (IACDBFileManager fileManager in m_ACDBFileManagerMap.Values)
            {
                try
                {
                    // GetDeviceInfo fills devProp through ref, and a non-null value means this
                    // file holds the device. devProp is shared across iterations, so the first
                    // file that reports the device ends the search and is kept in iFileManager.
                    fileManager.GetDeviceInfo(devId, ref devProp);
                    if (devProp != null)
                    {
                        // We have a match!, no need to continue from here....
                        String msg = String.Format("Returning Device info for Device ID: 0x{0:X8}", devId);
                        result.LogSuccess(msg);
                        iFileManager = fileManager;
                        break;
                    }
                }
                catch (Exception e)
                {
                    // An exception from one file is logged with that file's path, and the search
                    // moves on to the next file, so a single unreadable file does not stop the
                    // lookup.
                    String msg = String.Format("Exception while querying  device info for Device ID: 0x{0:X8} from file: {1}\r\n \t{2}", devId, fileManager.FileInfo.FilePath, e.Message);
                    result.LogError(QSM_RESULT.ERROR_UNKNOWN, msg);
                }

            }
            // Reaching this message with devProp still null means that no file reported the
            // device. An error code logged during the search also leads here, even when a later
            // file matched.
            if (result.Code != QSM_RESULT.SUCCESS || devProp == null)
            {
                String msg = String.Format("Could not find device info for Device ID: 0x{0:X8}", devId);
                result.LogError(QSM_RESULT.ERROR_UNKNOWN, msg);
            }
            // Removal runs on every file that reports the device.
            if (iFileManager == null)
            {
                // When no file reports the device, the method returns the code logged above and
                // removes nothing.
                return result.Code;
            }
            // removeRes starts at SUCCESS and takes the code of every failing removal, so it ends
            // as the code of the last file that failed. One failing file does not stop removal
            // from the files after it.
            QSM_RESULT removeRes = QSM_RESULT.SUCCESS;
            foreach (IACDBFileManager fileManager in m_ACDBFileManagerMap.Values)
            {
                // fileDevProp is reset on each iteration, so a match found in an earlier file
                // cannot make a later file look as if it holds the device.
                DeviceProperties fileDevProp = null;
                try
                {
                    fileManager.GetDeviceInfo(devId, ref fileDevProp);
                }
                catch (Exception)
                {
                    // A file that throws while it is queried in this pass is skipped without
                    // logging and without touching removeRes.
                    continue;
                }
                if (fileDevProp == null)
                {
                    continue;
                }
                QSM_RESULT tmpRes = fileManager.RemoveAllDeviceProperties(devId);
                if (tmpRes != QSM_RESULT.SUCCESS)
                {
                    removeRes = tmpRes;
                }
            }
            // The returned code comes from the removal pass alone and replaces any code set during
            // the search. Example: two files hold the device, the first removal returns SUCCESS
            // and the second returns an error code, so that error code is returned.
            result.Code = removeRes;
            return result.Code;
        }
        #endregion
        #region BatchCopy Related APIs
        //------------------- Batch copy start-------------

        /// <summary>
        /// Get possible batch copy matches for a given table using the table data.
        /// </summary>
        /// <param name="sourceID"></param>
        /// <param name="sourceTableID"></param>
        /// <param name="possibleTargetIndices"></param>
        /// <returns></returns>
        public QSMResult GetPossibleTargetIndicesFromTableData(uint sourceID, uint sourceTableID, Boolean includeSimilarModules, ref List<BatchCopyIndices> possibleTargetIndices)
        {
            // Collects, from every opened file, the rows of one table whose module index, or param
            // index if the table has no module index, equals sourceID or, when asked, one of its
            // similar modules. Each hit is wrapped as a BatchCopyIndices and appended to
            // possibleTargetIndices.
            BatchCopyProgressEventArgs progressArgs = null;
            QSMResult result = new QSMResult();
            QSM_RESULT status = QSM_RESULT.ERROR_UNKNOWN;

            // A list supplied by the caller is appended to and never cleared, so entries from
            // earlier calls stay in it.
            if (possibleTargetIndices == null)
            {
                possibleTargetIndices = new List<BatchCopyIndices>();
            }

            ///
            /// Query the Table Definition from the Definitions Manager
            /// 
            TableDefinition tmpTableDef = null;
            // Without the table definition the index layout is unknown, so a failed lookup returns
            // before any file is read or any progress is raised.
            status = m_DefinitionsManager.GetTableDefinition(sourceTableID, out tmpTableDef);


            if (status != QSM_RESULT.SUCCESS)
            {
                String msg = String.Format("Could not find talbe definition for Table : 0x{0:X} ", sourceTableID);
                result.LogError(QSM_RESULT.ERROR_TABLE_DEFINITION_NOT_FOUND, msg);
                return result;
            }

            Boolean isPrimary = false;
            int index = 0;
            // GetIndexSequence reports whether the module index sits in the primary or the
            // secondary key, and its position within that key. isPrimary and index then steer all
            // matching below.
            status = tmpTableDef.GetIndexSequence(TABLE_INDEX.MODULE, out isPrimary, out index);

            if (status == QSM_RESULT.ERROR_DATA_NOT_FOUND) // if Module is missing then Param is accepatble
            {
                status = tmpTableDef.GetIndexSequence(TABLE_INDEX.PARAM, out isPrimary, out index);
                if (status == QSM_RESULT.ERROR_DATA_NOT_FOUND)
                {
                    String msg = String.Format("Unable to understand Index value: 0x{0:X8} for Table : {1} [0x{2:X}] ", sourceID, tmpTableDef.TableName, tmpTableDef.TableID);
                    QSMResult.LogError(msg, QSM_RESULT.ERROR_INDICES_NOT_FOUND);
                }
            }

            #region Get the largest possible indices count
            // This counting pass reads each file's primary index list for the table once, only to
            // size the progress bar. The main loop reads the same lists again, so ProgressMax
            // equals the total number of primary entries across all files.
            int maxIndicesCount = 0;
            List<PrimaryIndices> primaryIndicesList1;
            foreach (KeyValuePair<uint, IACDBFileManager> pair in m_ACDBFileManagerMap)
            {
                pair.Value.GetPrimeIndicesList(sourceTableID, out primaryIndicesList1);
                maxIndicesCount += primaryIndicesList1.Count;
            }
            #endregion Get the largest possible indices count

            #region Setup the progress event arguments
            //setup progress event args.
            if (BatchCopyIndicesGenerationProgressEvent != null)
            {
                // progressArgs is created only when the event has a subscriber, and the same
                // instance is reused for every notification. A handler stops the scan by setting
                // CancelProgress on it.
                progressArgs = new BatchCopyProgressEventArgs();
                progressArgs.ProgressMin = 0;
                progressArgs.ProgressMax = maxIndicesCount;
                progressArgs.ProgressCurrent = 0;
                progressArgs.ProgressText = "Preparing batchcopy indices...";
                progressArgs.status = BatchCopyProgressEventArgs.PROGRESS_STATUS.PROGRESS_STAT_STARTED;
                BatchCopyIndicesGenerationProgressEvent(progressArgs);
            }
            #endregion Setup the progress event arguments

            #region Iterate through all the opened ACDB files and fetch indices for the given table
            List<PrimaryIndices> primaryIndicesList;
            List<SecondaryIndices> secondaryIndicesList;
            BatchCopyIndices batchCopyIndicesInstance;
            // similarModules stays empty when includeSimilarModules is false. The similar module
            // branches also test that flag, so they cannot fire in that case.
            List<uint> similarModules = new List<uint>();
            if (includeSimilarModules)
                status = m_DefinitionsManager.GetSimilarModules(sourceID, ref similarModules);
            foreach (KeyValuePair<uint, IACDBFileManager> pair in m_ACDBFileManagerMap)
            {
                pair.Value.GetPrimeIndicesList(sourceTableID, out primaryIndicesList);
                foreach(PrimaryIndices tmpPrimaryIndices in primaryIndicesList)
                {
                    secondaryIndicesList = null;
                    // A null secondary list skips matching for this primary entry, but the entry
                    // still counts toward progress below.
                    pair.Value.GetSecondaryIndicesList(sourceTableID, tmpPrimaryIndices, out secondaryIndicesList);

                    if (secondaryIndicesList != null)
                    {
                        batchCopyIndicesInstance = null;
                        // When the module index is in the primary key, one comparison decides the
                        // whole primary entry. Otherwise each secondary entry is tested on its
                        // own.
                        if (isPrimary) // Do the indices match?
                        {
                            // Example: index is 0 and a primary entry holds {0x1000, 0x2}. With
                            // sourceID 0x1000 the entry is added together with all its secondary
                            // lists as a direct match.
                            if (tmpPrimaryIndices.IdxValueList[index] == sourceID)
                            {
                                batchCopyIndicesInstance = new BatchCopyIndices(sourceTableID, tmpPrimaryIndices, secondaryIndicesList);
                                possibleTargetIndices.Add(batchCopyIndicesInstance);
                            }
                            else if (includeSimilarModules && similarModules.Contains(tmpPrimaryIndices.IdxValueList[index])) //check for similar modules
                            {
                                // Similar module hits are added through
                                // AddSecondaryIndicesForSimilarModule, which keeps them in
                                // SimilarModSecIndices, apart from the direct matches.
                                batchCopyIndicesInstance = new BatchCopyIndices(sourceTableID, tmpPrimaryIndices); // since sec indexes vary, we will add set by set
                                foreach (SecondaryIndices secIndex in secondaryIndicesList)
                                {
                                    batchCopyIndicesInstance.AddSecondaryIndicesForSimilarModule(secIndex);
                                }

                                possibleTargetIndices.Add(batchCopyIndicesInstance);
                            }
                        }
                        else
                        {
                            // The instance is built before matching and added only if at least one
                            // secondary entry matched directly or as a similar module, so a
                            // primary entry without any match leaves no empty item in the list.
                            batchCopyIndicesInstance = new BatchCopyIndices(sourceTableID, tmpPrimaryIndices);
                            foreach (SecondaryIndices tmpSecondaryIndices in secondaryIndicesList)
                            {
                                // Add the secondary indices to the batchcopy indices
                                if (tmpSecondaryIndices.IdxValueList[index] == sourceID)
                                {
                                    batchCopyIndicesInstance.AddSecondaryIndices(tmpSecondaryIndices);
                                }
                                else if (includeSimilarModules && similarModules.Contains(tmpSecondaryIndices.IdxValueList[index]))//check for similar modules
                                {
                                    batchCopyIndicesInstance.AddSecondaryIndicesForSimilarModule(tmpSecondaryIndices);
                                }
                            }

                            if (batchCopyIndicesInstance.secondaryIndices.Count > 0 || batchCopyIndicesInstance.SimilarModSecIndices.Count > 0)
                            {
                                possibleTargetIndices.Add(batchCopyIndicesInstance);
                            }
                        }
                    }
                    // increment the progress
                    if (BatchCopyIndicesGenerationProgressEvent != null)
                    {
                        // Progress advances by one for each primary entry, whether or not it
                        // matched, in step with the count taken above.
                        progressArgs.ProgressCurrent += 1;
                        progressArgs.status = BatchCopyProgressEventArgs.PROGRESS_STATUS.PROGRESS_STAT_IN_PROGRESS;
                        BatchCopyIndicesGenerationProgressEvent(progressArgs);
                        // If our Operation is Cancelled, break..
                        if (progressArgs.CancelProgress)
                        {
                            // This break leaves only the loop over primary entries; the check
                            // below then leaves the loop over files.
                            break;
                        }
                    }
                }
                // If our Operation is Cancelled, break..
                if (progressArgs != null && progressArgs.CancelProgress)
                {
                    break;
                }
                // LogSuccess runs once for each file that was scanned to its end. A cancel skips
                // it for the file that was being scanned.
                result.LogSuccess();
            }
            // Finish the progress by notifying the complete or cancelled notification..
            if (BatchCopyIndicesGenerationProgressEvent != null)
            {
                // The last notification carries either CANCELLED or COMPLETE. In both cases the
                // matches gathered so far remain in the list and are returned to the caller.
                if (progressArgs.CancelProgress)
                {
                    progressArgs.ProgressText = "Cancelled preparing batchcopy indices.";
                    progressArgs.status = BatchCopyProgressEventArgs.PROGRESS_STATUS.PROGRESS_STAT_CANCELLED;
                }
                else
                {
                    progressArgs.ProgressText = "Completed preparing batchcopy indices.";
                    progressArgs.status = BatchCopyProgressEventArgs.PROGRESS_STATUS.PROGRESS_STAT_COMPLETE;
                }
                BatchCopyIndicesGenerationProgressEvent(progressArgs);
            }
            #endregion
            return result;
        }


        /// <summary>
        /// Get all possible batchcopy talbe indices pairs
        /// </summary>
        /// <param name="sourceID"></param>
        /// <param name="includeSimilarModules"></param>
        /// <param name="tmpPossibleTargetIndices"></param>
        /// <returns></returns>
        public QSMResult GetPossibleTargetIndicesFromTableData(uint sourceID, Boolean includeSimilarModules, ref List<BatchCopyIndices> tmpPossibleTargetIndices)
        {
            // Applies the same matching as the single-table overload to every table from the
            // definitions manager that is not hidden, and appends every hit into
            // tmpPossibleTargetIndices.
            BatchCopyProgressEventArgs progressArgs = null;
            QSMResult result = new QSMResult();
            QSM_RESULT status = QSM_RESULT.ERROR_UNKNOWN;
            if (tmpPossibleTargetIndices == null)
            {
                tmpPossibleTargetIndices = new List<BatchCopyIndices>();
            }

            List<TableDefinition> tableDefList;
            m_DefinitionsManager.GetAllTableDefinitions(out tableDefList);
            #region Get the largest possible indices count

            // Here the counting pass runs only when the event has a subscriber, because the count
            // is used for nothing but ProgressMax. It covers every non-hidden table in every file.
            if (BatchCopyIndicesGenerationProgressEvent != null)
            {
                int maxIndicesCount = 0;
                foreach (TableDefinition tmpTableDef in tableDefList)
                {
                    if (tmpTableDef.IsHidden == false)
                    {
                        uint tmpTableDefID = tmpTableDef.TableID;
                        List<PrimaryIndices> primaryIndicesList;
                        foreach (KeyValuePair<uint, IACDBFileManager> pair in m_ACDBFileManagerMap)
                        {
                            pair.Value.GetPrimeIndicesList(tmpTableDefID, out primaryIndicesList);
                            maxIndicesCount += primaryIndicesList.Count;
                        }
                    }
                }
                #endregion Get the largest possible indices count

                #region Setup the progress event arguments
                //setup progress event args.

                progressArgs = new BatchCopyProgressEventArgs();
                progressArgs.ProgressMin = 0;
                progressArgs.ProgressMax = maxIndicesCount;
                progressArgs.ProgressCurrent = 0;
                progressArgs.ProgressText = "Preparing batchcopy indices...";
                progressArgs.status = BatchCopyProgressEventArgs.PROGRESS_STATUS.PROGRESS_STAT_STARTED;
                BatchCopyIndicesGenerationProgressEvent(progressArgs);
                #endregion Setup the progress event arguments
            }
            #region Iterate through all the opened ACDB files and fetch indices for each table
            foreach (TableDefinition tmpTableDef in tableDefList)
            {
                if (tmpTableDef.IsHidden == false)
                {
                    uint tmpTableDefID = tmpTableDef.TableID;
                    ///
                    /// Query the Table Definition from the Definitions Manager
                    /// 
                    TableDefinition tmpTableDef1 = null;
                    // Each table's definition is looked up again by its ID. A failed lookup
                    // returns at once, and the matches already appended for earlier tables stay in
                    // the list.
                    status = m_DefinitionsManager.GetTableDefinition(tmpTableDefID, out tmpTableDef1);

                    if (status != QSM_RESULT.SUCCESS)
                    {
                        String msg = String.Format("Could not find talbe definition for Table : 0x{0:X} ", tmpTableDefID);
                        result.LogError(QSM_RESULT.ERROR_TABLE_DEFINITION_NOT_FOUND, msg);
                        return result;
                    }

                    Boolean isPrimary = false;
                    int index = 0;
                    // As in the single-table overload, the module index is tried first and the
                    // param index is the fallback; isPrimary and index are worked out again for
                    // each table.
                    status = tmpTableDef1.GetIndexSequence(TABLE_INDEX.MODULE, out isPrimary, out index);

                    if (status == QSM_RESULT.ERROR_DATA_NOT_FOUND) // if Module is missing then Param is accepatble
                    {
                        status = tmpTableDef1.GetIndexSequence(TABLE_INDEX.PARAM, out isPrimary, out index);
                        if (status == QSM_RESULT.ERROR_DATA_NOT_FOUND)
                        {
                            String msg = String.Format("Skipping table: Unable to understand Index value: 0x{0:X8} for Table : {1} [0x{2:X}] ", sourceID, tmpTableDef1.TableName, tmpTableDef1.TableID);
                            QSMResult.LogError(msg, QSM_RESULT.ERROR_INDICES_NOT_FOUND);
                        }
                    }

                    // Tables with neither a module nor a param index are skipped. Their primary
                    // entries were still counted in ProgressMax above, but they never advance
                    // ProgressCurrent.
                    if (status != QSM_RESULT.ERROR_DATA_NOT_FOUND)
                    {
                        foreach (KeyValuePair<uint, IACDBFileManager> pair in m_ACDBFileManagerMap)
                        {
                            // The similar module list is fetched again for each file. That call
                            // also overwrites status, but the decision to skip the table has
                            // already been made above.
                            List<uint> similarModuleList = new List<uint>();
                            if (includeSimilarModules)
                                status = m_DefinitionsManager.GetSimilarModules(sourceID, ref similarModuleList);
                            List<PrimaryIndices> primaryIndicesList;
                            pair.Value.GetPrimeIndicesList(tmpTableDefID, out primaryIndicesList);
                            foreach (PrimaryIndices tmpPrimaryIndices in primaryIndicesList)
                            {
                                List<SecondaryIndices> secondaryIndicesList = null;
                                pair.Value.GetSecondaryIndicesList(tmpTableDefID, tmpPrimaryIndices, out secondaryIndicesList);

                                if (secondaryIndicesList != null)
                                {
                                    BatchCopyIndices batchCopyIndicesInstance = null;
                                    // When the module index is in the primary key, one comparison
                                    // decides the whole primary entry. Otherwise each secondary
                                    // entry is tested on its own, as in the single-table overload.
                                    if (isPrimary) // Do the indices match?
                                    {
                                        if (tmpPrimaryIndices.IdxValueList[index] == sourceID)
                                        {
                                            batchCopyIndicesInstance = new BatchCopyIndices(tmpTableDefID, tmpPrimaryIndices, secondaryIndicesList);
                                            tmpPossibleTargetIndices.Add(batchCopyIndicesInstance);
                                        }
                                        else if (includeSimilarModules && similarModuleList.Contains(tmpPrimaryIndices.IdxValueList[index])) //check for similar modules
                                        {
                                            batchCopyIndicesInstance = new BatchCopyIndices(tmpTableDefID, tmpPrimaryIndices); // since sec indexes vary, we will add set by set
                                            foreach (SecondaryIndices secIndex in secondaryIndicesList)
                                            {
                                                batchCopyIndicesInstance.AddSecondaryIndicesForSimilarModule(secIndex);
                                            }

                                            tmpPossibleTargetIndices.Add(batchCopyIndicesInstance);
                                        }
                                    }
                                    else
                                    { 
                                        // The instance is added only if at least one secondary
                                        // entry matched, either directly or as a similar module.
                                        batchCopyIndicesInstance = new BatchCopyIndices(tmpTableDefID, tmpPrimaryIndices);
                                        foreach (SecondaryIndices tmpSecondaryIndices in secondaryIndicesList)
                                        {
                                            // Add the secondary indices to the batchcopy indices
                                            if (tmpSecondaryIndices.IdxValueList[index] == sourceID)
                                            {
                                                batchCopyIndicesInstance.AddSecondaryIndices(tmpSecondaryIndices);
                                            }
                                             else if (includeSimilarModules && similarModuleList.Contains(tmpSecondaryIndices.IdxValueList[index]))//check for similar modules
                                            {
                                                batchCopyIndicesInstance.AddSecondaryIndicesForSimilarModule(tmpSecondaryIndices);
                                            }
                                        }

                                        if (batchCopyIndicesInstance.secondaryIndices.Count > 0 || batchCopyIndicesInstance.SimilarModSecIndices.Count > 0)
                                        {
                                            tmpPossibleTargetIndices.Add(batchCopyIndicesInstance);
                                        }
                                    }
                                }
                                // increment the progress
                                if (BatchCopyIndicesGenerationProgressEvent != null)
                                {
                                    // Progress advances once for each primary entry of each table
                                    // in each file, matched or not.
                                    progressArgs.ProgressCurrent += 1;
                                    progressArgs.status = BatchCopyProgressEventArgs.PROGRESS_STATUS.PROGRESS_STAT_IN_PROGRESS;
                                    BatchCopyIndicesGenerationProgressEvent(progressArgs);
                                    // If our Operation is Cancelled, break..
                                    if (progressArgs.CancelProgress)
                                    {
                                        break;
                                    }
                                }
                            }
                            // If our Operation is Cancelled, break..
                            if (progressArgs != null && progressArgs.CancelProgress)
                            {
                                // This break leaves the loop over files for the current table
                                // only; the loop over tables is not broken here.
                                break;
                            }
                            result.LogSuccess();
                        }
                    }
                }
            }
            // Finish the progress by notifying the complete or cancelled notification..
            if (BatchCopyIndicesGenerationProgressEvent != null)
            {
                // The final notification reports either CANCELLED or COMPLETE, depending on
                // whether a handler set CancelProgress.
                if (progressArgs.CancelProgress)
                {
                    progressArgs.ProgressText = "Cancelled preparing batchcopy indices.";
                    progressArgs.status = BatchCopyProgressEventArgs.PROGRESS_STATUS.PROGRESS_STAT_CANCELLED;
                }
                else
                {
                    progressArgs.ProgressText = "Completed preparing batchcopy indices.";
                    progressArgs.status = BatchCopyProgressEventArgs.PROGRESS_STATUS.PROGRESS_STAT_COMPLETE;
                }
                BatchCopyIndicesGenerationProgressEvent(progressArgs);
            }
            return result;

            #endregion
        }

        #endregion BatchCopy Related APIs

        /// <summary>
        /// This API is used to edit the DeviceID in all the ACDB files opened in Session.
        /// <param name="oldDeviceID">Device ID that needs to be replaced</param>
        /// <param name="newDeviceID">New Device ID</param>
        /// </summary>
        /// <returns></returns>
        public QSMResult EditDeviceIDInAllFiles(uint oldDeviceID, uint newDeviceID)
        {
            // Renames a device in three stages. First, cal data rows keyed by the old ID are moved
            // to new keys, file by file. Next, each file renames the device itself through
            // EditDeviceID. Last, the device name lookup is rebuilt by
            // RefreshDevicePropertiesNameDB.
            QSMResult result = new QSMResult();
            bool status = false;
            String msg = "";

            DeviceProperties oldDeviceProp=null;
            // GetDeviceInfo here is this class's own lookup across the files. If the old ID is
            // unknown, the call ends here and returns that result.
            result = GetDeviceInfo(oldDeviceID,out oldDeviceProp);
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                return result;
            }

            // The direction of the device decides which slot of a device pair key takes the new
            // ID.
            DIRECTION devDir = oldDeviceProp.GetDirection();
           
            /// Iterate through all the ACDB file managers and move the cal data to the new device ID
            ///
            status = false;
            
            foreach (KeyValuePair<uint, IACDBFileManager> pair in m_ACDBFileManagerMap)
            {
                IACDBFileManager fileManager = pair.Value;
                // AMDB files are left out of the cal data move, but they still get EditDeviceID in
                // the second loop below.
                if (fileManager.FileInfo.FileType != FILE_CATEGORY.AMDB)
                {
                    /// if device based table query the data
                    ///
                    TableDefinitions tableDefCol;
                    this.m_DefinitionsManager.GetTableDefinitions(out tableDefCol);

                    foreach (TableDefinition tableDefinition in tableDefCol)
                    {
                        // Only device based and device pair based tables have the device ID inside
                        // their primary key, so only these tables need their rows moved.
                        if (tableDefinition.Type == TABLE_TYPE.DEVICE_BASED || tableDefinition.Type == TABLE_TYPE.DEVICE_PAIR_BASED)
                        {
                            List<PrimaryIndices> primaryIndices;
                            fileManager.GetPrimeIndicesList(tableDefinition.TableID, out primaryIndices);

                            if (primaryIndices != null)
                            {
                                // The match looks for the old ID in any slot of the primary key.
                                List<PrimaryIndices> matchingIndices = primaryIndices.FindAll(x => x.IdxValueList.Contains(oldDeviceID));

                                PrimaryIndices newPrimaryIdx = null;
                                if (matchingIndices != null)
                                {
                                    foreach (PrimaryIndices primaryIdx in matchingIndices)
                                    {
                                        uint[] idxArray;
                                        // Example for a device based table: the primary key {old}
                                        // becomes {new}.
                                        if (tableDefinition.Type == TABLE_TYPE.DEVICE_BASED)
                                        {
                                            idxArray = new uint[1];
                                            idxArray[0] = newDeviceID;
                                        }
                                        else if (tableDefinition.Type == TABLE_TYPE.DEVICE_PAIR_BASED)
                                        {
                                            idxArray = new uint[2];
                                            // The code puts an RX device in slot 0 and a device of
                                            // any other direction in slot 1. Example: RX 0x10
                                            // renamed 0x11 turns {0x10, 0x20} into {0x11, 0x20},
                                            // and a non-RX 0x20 renamed 0x21 turns {0x10, 0x20}
                                            // into {0x10, 0x21}.
                                            if (devDir == DIRECTION.RX)
                                            {
                                                idxArray[0] = newDeviceID;
                                                idxArray[1] = primaryIdx.IdxValueList[1];
                                            }
                                            else
                                            {
                                                idxArray[0] = primaryIdx.IdxValueList[0];
                                                idxArray[1] = newDeviceID;
                                            }
                                        }
                                        else
                                        {
                                            continue;
                                        }

                                        newPrimaryIdx=new PrimaryIndices(idxArray);

                                        List<SecondaryIndices> secondaryIndices;
                                        fileManager.GetSecondaryIndicesList(tableDefinition.TableID, primaryIdx, out secondaryIndices);

                                        foreach (SecondaryIndices secondaryIdx in secondaryIndices)
                                        {
                                            Indices oldIndex;
                                            // The old full key is rebuilt from the primary and
                                            // secondary parts, because GetCalData and
                                            // RemoveCalData take a merged Indices while SetCalData
                                            // takes the new primary and the secondary separately.
                                            tableDefinition.MergePrimaryAndSecondaryToIndices(primaryIdx, secondaryIdx, out oldIndex);

                                            byte[] b;
                                            fileManager.GetCalData(tableDefinition.TableID, oldIndex, out b);
                                            // The new row is written before the old one is
                                            // removed, so a failed write leaves the old row in
                                            // place. Either failure returns at once: rows already
                                            // moved stay under the new ID, the rest stay under the
                                            // old ID, and EditDeviceID is not run on any file.
                                            QSM_RESULT setStatus = fileManager.SetCalData(tableDefinition.TableID, newPrimaryIdx, secondaryIdx, b, true);
                                            if (setStatus != QSM_RESULT.SUCCESS)
                                            {
                                                msg = String.Format("Cannot append cal data for Edit Device ID 0x{0:X}", oldDeviceID);
                                                result.LogError(setStatus, msg);
                                                return result;
                                            }
                                            QSM_RESULT removalStatus = fileManager.RemoveCalData(tableDefinition.TableID, oldIndex);
                                            if (removalStatus != QSM_RESULT.SUCCESS)
                                            {
                                                msg = String.Format("Cannot remove cal data for Edit Device ID 0x{0:X}",oldDeviceID);
                                                result.LogError(removalStatus, msg);
                                                return result;
                                            }
                                        }
                                        //If table is MVM tables copy the vocoder info
                                        if (tableDefinition.TableID == 23u ||
                                            tableDefinition.TableID == 24u ||
                                            tableDefinition.TableID == 46u ||
                                            tableDefinition.TableID == 47u)
                                        {
                                            Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> listOfVocoderModules = new Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION>();
                                            // For the four table IDs listed above, the vocoder
                                            // module map stored for the old primary key is read
                                            // and stored again under the new primary key. A failed
                                            // read returns at once with its error code.
                                            QSM_RESULT qStatus=fileManager.GetVocoderModuleMap(primaryIdx, ref listOfVocoderModules);
                                            if (qStatus != QSM_RESULT.SUCCESS)
                                            {
                                                msg = String.Format("Cannot change vocoder module mapping for Edit Device ID 0x{0:X}", oldDeviceID);
                                                result.LogError(qStatus, msg);
                                                return result;
                                            }
                                            else
                                            {
                                                fileManager.SetVocoderModuleMap(newPrimaryIdx, listOfVocoderModules);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            
            // status becomes true if at least one file accepts EditDeviceID. A file that fails is
            // not reported on its own.
            foreach (KeyValuePair<uint, IACDBFileManager> pair in m_ACDBFileManagerMap)
            {
                QSM_RESULT acdbStatus = pair.Value.EditDeviceID(oldDeviceID, newDeviceID);

                if (acdbStatus==QSM_RESULT.SUCCESS)
                {
                    status = true;
                }
            }

            if (status==false)
            {
                msg = String.Format("No devices are updated with new Device ID:0x{0:X}. Old Device ID 0x{1:X} ", newDeviceID, oldDeviceID);
                result.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, msg);
            }
            // result is replaced by the result of the rebuild, and a failed rebuild is returned
            // straight away.
            result = RefreshDevicePropertiesNameDB();
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                return result;
            }
            // The closing message tells whether any file accepted the new ID, and LogSuccess
            // records it on the result returned from the rebuild.
            if(status==false)
                msg=String.Format("No caltables are found to updated with new Device ID:0x{0:X}. Old Device ID 0x{1:X}", newDeviceID, oldDeviceID);
            else
                msg = String.Format("Caltables are updated with new Device ID:0x{0:X}. Old Device ID 0x{1:X}", newDeviceID, oldDeviceID);

            result.LogSuccess(msg);

            return result;
          
        }

        #region GETTERS SETTERS

        /// ///////<summary>
        /// Export all the AUD and VOL index calibration data to XML.
        /// </summary>
        /// <param name="calDataFileList"></param>
        /// <returns></returns>
        public QSMResult ExportCalData(out List<ExportFileData> calDataFileList)
        {
            /// Allocate a new list for our xml data
            ///
            QSMResult result = new QSMResult();
            // The out list is created fresh on every call. It holds one ExportFileData for each
            // non-AMDB file that exported successfully.
            calDataFileList = new List<ExportFileData>();
            foreach (KeyValuePair<uint, IACDBFileManager> pair in m_ACDBFileManagerMap)
            {
                // AMDB files are never exported; each one only adds an info log entry.
                if (pair.Value.FileInfo.FileType == FILE_CATEGORY.AMDB)
                {
                    QSMResult.LogInfo("Skiped exporting data from AMDB file...");
                    continue;
                }
                ExportFileData fileData;
                QSM_RESULT tmpRes = pair.Value.ExportCalData(out fileData);
                if (tmpRes != QSM_RESULT.SUCCESS)
                {
                    // A failed file is logged and skipped. The overall result stays an error,
                    // as the LogSuccess below does not replace it, and the list holds only the
                    // files that exported.
                    result.LogError(tmpRes, "Error while exporting data to XML from ACDB file: "+ pair.Value.FileInfo.FilePath);
                }
                else 
                {
                    calDataFileList.Add(fileData);
                }
            }
            result.LogSuccess();
            return result;
        }

        /// ///////<summary>
        /// Retrieve the built-in AMDB file contents from the workspace session
        /// </summary>
        ///  <param name="chunkdata">Reference to a chunkdata byte array</param>
        /// <returns></returns>
        public QSMResult GetQCAMDBData(ref byte[] chunkdata)
        {
            IACDBFileManager amdbFileMgr=null;
            // With false, a session without an AMDB file gets ERROR_AMDB_FILE_NOT_FOUND, and
            // chunkdata is left as it was passed in.
            QSMResult result = GetAMDBFileManager(ref amdbFileMgr, false);

            if (result.Code == QSM_RESULT.SUCCESS)
            {
                QSM_RESULT tmpRes = amdbFileMgr.GetQCAMDBData(ref chunkdata);
                if(tmpRes == QSM_RESULT.SUCCESS)
                {
                    result.LogSuccess();
                }
                else
                {
                    result.LogError(tmpRes, "Failed to get BuiltIn AMDB Data");
                }
            }
            return result;
        }

        /// ///////<summary>
        /// Get the custom AMDB data from the session
        /// </summary>
        ///  <param name="chunkdata">Reference to a chunkdata byte array</param>
        /// <returns></returns>
        public QSMResult GetCustomAMDBData(ref byte[] chunkdata)
        {
            IACDBFileManager amdbFileMgr=null;
            // With false, no AMDB file is created, so without one this returns
            // ERROR_AMDB_FILE_NOT_FOUND and chunkdata is left unchanged.
            QSMResult result = GetAMDBFileManager(ref amdbFileMgr, false);

            if (result.Code == QSM_RESULT.SUCCESS)
            {
                QSM_RESULT tmpRes = amdbFileMgr.GetCustomAMDBData(ref chunkdata);
                if(tmpRes == QSM_RESULT.SUCCESS)
                {
                    result.LogSuccess();
                }
                else
                {
                    result.LogError(tmpRes, "Failed to get Custom AMDB Data");
                }
            }
            return result;
        }

        /// <summary>
        /// Get the custom AMDB data from the given AMDB file. 
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="chunkdata"></param>
        /// <returns></returns>
        public QSMResult GetCustomAMDBData(string filePath, ref byte[] chunkdata)
        {
            QSMResult result = null;
            // Opens the given path as its own AMDB instance, which is not added to the session
            // map. result starts as null and is assigned by CreateAMDBInstance through ref, so it
            // must come back set for the check below.
            IACDBFileManager amdbFileMgr = ACDBFileManager.CreateAMDBInstance(filePath, m_DefinitionsManager, ref result);

            if (result.Code == QSM_RESULT.SUCCESS)
            {
                QSM_RESULT status = amdbFileMgr.GetCustomAMDBData(ref chunkdata);
                if(status == QSM_RESULT.SUCCESS)
                {
                    result.LogSuccess();
                }
                else
                {
                    result.LogError(status, "Failed to get Custom AMDB Data");
                }
            }
            return result;
        }

        /// ///////<summary>
        /// Set the built-in AMDB file contents
        /// </summary>
        ///  <param name="chunkdata">Array of chunkdata</param>
        /// <returns></returns>
        public QSMResult SetQCAMDBData(byte[] chunkdata)
        {
            IACDBFileManager amdbFileMgr=null;
            // With true, a session that has no AMDB file gets one created next to the workspace
            // file before the data is written.
            QSMResult result = GetAMDBFileManager(ref amdbFileMgr, true);
            
            if (result.Code == QSM_RESULT.SUCCESS)
            {
                QSM_RESULT tmpRes = amdbFileMgr.SetQCAMDBData(chunkdata);
                // ShouldSaveFile is set whether or not SetQCAMDBData succeeded, so the file is
                // marked for saving either way.
                amdbFileMgr.ShouldSaveFile = true;
                if(tmpRes == QSM_RESULT.SUCCESS)
                {
                    result.LogSuccess();
                }
                else
                {
                    result.LogError(tmpRes, "Failed to set BuiltIn AMDB Data");
                }
            }
            return result;
        }

        /// ///////<summary>
        /// Set the custom AMDB file in the workspace session
        /// </summary>
        ///  <param name="chunkdata">Array of chunkdata</param>
        /// <returns></returns>
        public QSMResult SetCustomAMDBData(byte[] chunkdata)
        {
            IACDBFileManager amdbFileMgr=null;
            QSMResult result = GetAMDBFileManager(ref amdbFileMgr, true);

            if (result.Code == QSM_RESULT.SUCCESS)
            {
                QSM_RESULT tmpRes = amdbFileMgr.SetCustomAMDBData(chunkdata);
                // As in SetQCAMDBData, the file is marked for saving even when SetCustomAMDBData
                // fails.
                amdbFileMgr.ShouldSaveFile = true;
                if(tmpRes == QSM_RESULT.SUCCESS)
                {
                    result.LogSuccess();
                }
                else
                {
                    result.LogError(tmpRes, "Failed to set Custom AMDB Data");
                }
            }
            return result;
        }

        /// <summary>
        /// This API checks if any AMDB file exists in the current session and returns
        /// ERROR_AMDB_FILE_NOT_FOUND if not found, unless it is asked to create one.
        /// On success it returns the file manager instance.
        /// </summary>
        /// <param name="amdbFileMgr">the valid AMDB file reference</param>
        /// <param name="createIfNotExists">Flag to check if the DB has to be created or not</param>
        /// <returns>QSMResult</returns>
        private QSMResult GetAMDBFileManager(ref IACDBFileManager amdbFileMgr, Boolean createIfNotExists)
        {
            /// Iterate through all the ACDB file managers and look for the AMDB file
            ///
            QSMResult result = new QSMResult();
            IACDBFileManager tmpAcdbFileMgr = null;
            
            // The first AMDB manager in map enumeration order is returned. Every non-AMDB manager
            // seen on the way is stored in tmpAcdbFileMgr, so after the loop it holds the last
            // non-AMDB manager enumerated.
            foreach (KeyValuePair<uint, IACDBFileManager> pair in m_ACDBFileManagerMap)
            {
                if (pair.Value.FileInfo.FileType == FILE_CATEGORY.AMDB)
                {
                    amdbFileMgr = pair.Value;
                    result.LogSuccess();
                    return result;
                }
                else
                {
                    #region temp code for version
                    tmpAcdbFileMgr = pair.Value;
                    #endregion

                    continue;
                }
            }
            if (createIfNotExists == false)
            {
                result.LogError(QSM_RESULT.ERROR_AMDB_FILE_NOT_FOUND);
                return result;
            }
            #region temp code for version
            XmlNode devDes;
            XmlNode moduleDes;
            // The file info of that last non-AMDB manager is passed to GetDSPModuleDesignerInfo to
            // fetch the designer nodes. devDes later supplies the version of the new AMDB file.
            m_DefinitionsManager.GetDSPModuleDesignerInfo(tmpAcdbFileMgr.FileInfo, out devDes, out moduleDes);
            #endregion
            // Creating the instance also adds it to the map, so later calls find it in the loop
            // above instead of creating it again.
            result = CreateAMDBFileInstance(ref amdbFileMgr);
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                return result;
            }

            if (devDes != null)
            {
                // The "minor" and "major" attribute strings are converted with
                // ConvertIDStrToUInt32, and the new AMDB file gets version (major, minor, 0) under
                // the name "AMDB". When devDes is null, no version is set.
                uint minorVer = ConverterUtils.ConvertIDStrToUInt32(devDes.Attributes["minor"].Value);
                uint majorVer =ConverterUtils.ConvertIDStrToUInt32(devDes.Attributes["major"].Value);
                AcdbVersionInfo amdbVersion = new AcdbVersionInfo("AMDB", majorVer, minorVer, 0);
                amdbFileMgr.SetSoftwareVersionInfo(amdbVersion);
            }
            return result;
        }

        /// <summary>
        /// This methods creates the AMDB instance outside the workspace.
        /// </summary>
        /// <param name="amdbFileMgr">AMDB file reference</param>
        /// <returns></returns>
        public QSMResult CreateAMDBFileInstance(ref IACDBFileManager amdbFileMgr)
        {

            QSMResult result = new QSMResult();
            // An opened workspace file is required, because the path of the new AMDB file is taken
            // from m_FilePath.
            if (m_IsWorkspaceFile == false)
            {
                result.LogError(QSM_RESULT.ERROR_INVALID_SESSION_STATE, "No workspace file is opened to create an AMDB file");
                return result;
            }

            /// When a new builtin database is to be created, we create it at the same
            /// location as the user's workspace. We assume the file name of adsp_avs_config.acdb as a standard
            /// built-in database file name. This should not cause any problem as the daughter workspaces to follow make
            /// sure the builtin file(s) match before completely opening it.
            String dirName = Path.GetDirectoryName(m_FilePath);
            // The new file always uses this fixed name in the workspace file's directory.
            String fullFilePath = Path.Combine(dirName, "adsp_avs_config.acdb");
            amdbFileMgr = ACDBFileManager.CreateAMDBInstance(fullFilePath, m_DefinitionsManager, ref result);
            

            if (result.Code == QSM_RESULT.SUCCESS)
            {
               // The key search starts at the map's Count and steps up until it finds a free key.
               // Example: keys {0, 1, 3} give Count 3, key 3 is taken, so key 4 is used. With only
               // Count keys in use, a free key turns up within Count + 1 tries.
               uint newMapKey= (uint)m_ACDBFileManagerMap.Count;
               while (true)
               {
                   if (!m_ACDBFileManagerMap.ContainsKey(newMapKey))
                   {
                       // We have a free key, no need to continue from here....
                       m_ACDBFileManagerMap.Add(newMapKey, amdbFileMgr);
                       result.LogSuccess("Created AMDB File Manager Instance");
                       break;
                   }
                   else
                   {
                       newMapKey++;
                   }
               }
                
            }
            return result;
        }

        #endregion Getter Setter functions

    }
}
