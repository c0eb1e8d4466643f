/*
 * Sends volume-step calibration data from a source ACDB payload map to the connected phone in
 * batches no larger than the ACPH buffer, and reports progress through m_batchCopyOnlineProgress.
 * It also passes file-push, recording and playback requests straight through to
 * m_TargetCommunicator. AFERTCPresetData holds one module ID, parameter ID and payload.
 * WorkspaceFileProcessor loads a workspace file that may be plain, compressed, or encrypted and
 * compressed XML into one reused XmlDocument. It then reads the version and the ACDB file paths,
 * converting relative paths against the workspace location, and builds default workspace nodes for
 * a known version.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using QACT_v3;
using System.Xml;

namespace obviro.mm.avt.QACT.Model
{
    public partial class OnlineModel : QACTModel, IOnlineModel
    {
        /// <summary>
        /// BatchSet all the settings in source ACDB file to the target ACDB file on phone.
        /// 1. Change the data type to be sent to phone
        /// 2. Skip those settings that doesn't exist on the source ACDB file
        /// 3. Support secondary indices
        /// 4. Only send up to the maximum ACPH buffer size each time. This includes 4 bytes of DCI command header, 6 bytes of table index and so on.
        /// 5. Change the data type of payload to be byte[]
        /// </summary>
        /// <param name="bcHeader">Batch copy header</param>
        /// <param name="srcBCPayload">Source batch copy block data</param>
        /// <param name="targetIndices">The real indices for those in srcBCPayload. The opposite of what srcBCPayload contains,
        /// because CheckBatchCopy doesn't include all those secondary indices.</param>
        /// <returns></returns>
        private QACTRESULT BatchSetVolumeModule(QACT_v3.BatchCopy.BatchCopyHeader bcHeader, BatchCopySourcePayload srcBCPayload, List<BatchCopyIndices> targetIndices)
        {
            // Failures are recorded on this result. Only a lost connection ends the method early.
            // An empty source map returns it at once, before any progress event is raised.
            QACTRESULT result = new QACTRESULT();
            if (0 == srcBCPayload.SourcePID_VolumeStep_PayLoadMap.Count)
            {
                return result;
            }
            // The progress maximum assumes every module has as many entries as the first one. For
            // example, 3 modules whose first holds 5 entries give ProgressMax 15.
            int nModuleTotalPids = (srcBCPayload.SourcePID_VolumeStep_PayLoadMap.First().Value).Count;
            
            BatchCopyProgressEventArgs batchCopyProgress;
            #region Report progress
            if (m_batchCopyOnlineProgress != null)
            {
                batchCopyProgress = new BatchCopyProgressEventArgs();
                batchCopyProgress.ProgressMax = srcBCPayload.SourcePID_VolumeStep_PayLoadMap.Count * nModuleTotalPids;
                batchCopyProgress.ProgressMin = 0;
                batchCopyProgress.ProgressCurrent = 0;
                batchCopyProgress.status = BatchCopyProgressEventArgs.PROGRESS_STATUS.PROGRESS_STAT_STARTED;
                batchCopyProgress.ProgressText = "Performing batchcopy to phone ACDB...";
                m_batchCopyOnlineProgress(batchCopyProgress);
            }
            #endregion

            //Sort the target indices so that the real indices get updated from the same TableID
            targetIndices.Sort(delegate(BatchCopyIndices x, BatchCopyIndices y) { return x.TableID.CompareTo(y.TableID); });

            // Because targetIndices was sorted by TableID just above, all entries of one table sit
            // next to each other. The table definition and the cached rows then change only at
            // table boundaries.
            uint MAXBUFSIZE = m_ACPHMaxBufferSize;
            int moduleIdx = 0;
            foreach (KeyValuePair<uint, Dictionary<uint, byte[]>> moduleData in srcBCPayload.SourcePID_VolumeStep_PayLoadMap)
            {
                moduleIdx++;
                uint srcModuleID = moduleData.Key;
                int pidNum = 0;
                foreach (KeyValuePair<uint, byte[]> pidData in moduleData.Value)
                {
                    pidNum++;

                    uint srcPID = pidData.Key;
                    byte[] payload = pidData.Value;
                    uint pidDataSize = 4 + (uint)payload.Length; //PID + Payload size
                    // The constructor copies the list but not its entries. A secondary index
                    // removed further down is therefore gone for every later PID as well.
                    List<BatchCopyIndices> bcIndicesList = new List<BatchCopyIndices>(targetIndices); //A list of secondary indices clone from targetIndices

                    TableDefinition tableDef = null;
                    uint bytesPerRow = 0;
                    // Each batch carries the 4-byte PID, the payload and 4 bytes for the table ID.
                    // For example, MAXBUFSIZE 4096 with a 100-byte payload leaves 4096 - 104 - 4 =
                    // 3988 bytes for row indices.
                    uint restBufSizeAvail = MAXBUFSIZE - pidDataSize - 4; //Reserve 4 bytes for tableID change

                    List<uint[]> cachedIndices = new List<uint[]>();
                    // Rows are only cached together with the table they belong to. A table change
                    // is detected by comparing this value with the next entry's TableID.
                    uint cachedTableID = 0; //Table the cached rows belong to

                    bool bVolStepIdFound = false;
                    int volTableIdx = -1;
					// This keeps its value for every following entry of the same table, because it
					// is only recomputed when the table definition is reloaded.
					TABLE_INDEX volTableIdxValue = TABLE_INDEX.UNKNOWN;
					
                    // switch table ID
                    for (int i = bcIndicesList.Count - 1; i >= 0; i--)
                    {
                        // The list is walked from the end, so tables are visited in descending
                        // TableID order.
                        BatchCopyIndices bcIndices = bcIndicesList[i];
                        if ((tableDef == null) || (tableDef.TableID != bcIndices.TableID))
                        {
                            // The definition is fetched only when the TableID changes, so each run
                            // of same-table entries triggers one lookup.
                            m_qactSessionManager.GetOneTableDefinition(bcIndices.TableID, out tableDef);
							
							//Get the AUD/VOC_VOL_STEP index location to use later
                            int rawIndCount;
                            tableDef.GetNumberOfRawIndices(out rawIndCount); //How many indices value that a table has
                            // Each raw index is a 32-bit value. For example, a table with 6 raw
                            // indices costs 24 bytes per row in the batch.
                            bytesPerRow = (uint)(rawIndCount * 4);
							// AUD_VOL_STEP is tried first and VOC_VOL_STEP only if it is not
							// found. Any result other than ERROR_DATA_NOT_FOUND counts as found.
							QSM_RESULT volumeIndexSeqRes = tableDef.GetIndexSequence(TABLE_INDEX.AUD_VOL_STEP, out bVolStepIdFound, out volTableIdx);
							if (volumeIndexSeqRes == QSM_RESULT.ERROR_DATA_NOT_FOUND)
							{
								volumeIndexSeqRes = tableDef.GetIndexSequence(TABLE_INDEX.VOC_VOL_STEP, out bVolStepIdFound, out volTableIdx);
								if (volumeIndexSeqRes == QSM_RESULT.ERROR_DATA_NOT_FOUND)
								{
									Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, "Failed to get AUD_VOL_STEP/VOC_VOL_STEP index position in table: " + tableDef.TableName);
									// Skips this table's entries when neither volume step index
									// can be found in it. tableDef keeps this table and
									// volTableIdxValue is UNKNOWN, so the next entry with the same
									// TableID is also skipped without another lookup.
									volTableIdxValue = TABLE_INDEX.UNKNOWN;
									// Rows cached for an earlier table are not sent here. They
									// stay cached with their cachedTableID and go out at the next
									// table change or after the loop.
									continue;
								}
								volTableIdxValue = TABLE_INDEX.VOC_VOL_STEP;
							}
							else
							{
								volTableIdxValue = TABLE_INDEX.AUD_VOL_STEP;
							}

                            //If this is the first time the tableID is changed or the tableID is different than the last time, send out the cached ACDB data first
                            //otherwise chage the table ID and keep cached ACDB data
                            if ((cachedTableID != bcIndices.TableID) && (cachedIndices.Count > 0)) //First time no cache
                            {
                                //DCI commands and responses indices are all unsigned 32-bit Little Endian
                                CPResult cpResult = m_TargetCommunicator.BatchSetOnline(cachedTableID, payload, cachedIndices.ToArray());
                                // Cached rows of the previous table are sent before rows of the
                                // new table are added, so one command never mixes tables. A
                                // missing connection aborts the whole copy. A general failure
                                // marks the result but the loop goes on. Any other code is taken
                                // as success.
                                if (cpResult.Code == CPResult.CP_RESULT.TC_NO_CONNECTION)
                                {
                                    result.SetResult(RESULT.FAILURE, "No phone connected");
                                    return result;
                                }
                                else if (cpResult.Code == CPResult.CP_RESULT.TC_GENERAL_FAILURE)
                                {
                                    Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, "Error while performing batchcopy. Please refer to logfile for more details", Logger.Instance.MainLogControlId);
                                    result.SetResult(RESULT.FAILURE, "Failure in BatchSet command.");
                                }

                                // After a send the byte budget returns to its full value for the
                                // current payload.
                                restBufSizeAvail = MAXBUFSIZE - pidDataSize - 4;
                                cachedIndices.Clear();
                            }
                        }
                        // Entries of tables without a usable volume step index are skipped.
                        if (volTableIdxValue == TABLE_INDEX.UNKNOWN)
                        {
                            continue;
                        }

                        //Now the table ID is correct, go through its' secondary indices
                        for (int j = bcIndices.secondaryIndices.Count  - 1; j >= 0; j--)
                        {
                            // Walking j downwards lets RemoveAt(j) below drop the current item
                            // without shifting any item still to be visited.
                            SecondaryIndices secondaryIndices = bcIndices.secondaryIndices[j];                            

                            Indices totalIndices;
                            // The full index set is needed to read the MODULE and volume step
                            // values that are matched against the source entry.
                            tableDef.MergePrimaryAndSecondaryToIndices(bcIndices.PrimiaryIdx, secondaryIndices, out totalIndices);

                            uint totalModuleID = totalIndices.IndicesList[TABLE_INDEX.MODULE];
                            uint totalPidCreatedForVolumeControl = totalIndices.IndicesList[volTableIdxValue];
                            // A row is taken only when its module equals the source module and its
                            // volume step index equals the inner map key. Other secondary indices
                            // stay for later PIDs.
                            if ((totalModuleID == srcModuleID) && (totalPidCreatedForVolumeControl==srcPID) )
                            {
                                #region Found the correct secondary indices
                                PrimaryIndices primiaryIdxDummy;
                                SecondaryIndices secondaryIdxDummy;
                                List<uint[]> rawIds;
                                // The matched index set can expand to several raw rows, and each
                                // one is sent as its own row index array.
                                m_qactSessionManager.GetRawIdsFromIndices(tableDef.TableID, totalIndices, out primiaryIdxDummy, out secondaryIdxDummy, out rawIds);
                                int idNum = rawIds.Count;
                                // All rows of one match go into the same batch. For example, with
                                // 40 bytes left and 2 rows of 24 bytes, 48 > 40, so the cache is
                                // sent first and the 2 rows start a fresh batch (3988 - 48 = 3940
                                // left).
                                if (restBufSizeAvail < bytesPerRow * idNum)
                                {
                                    //DCI commands and responses indices are all unsigned 32-bit Little Endian
                                    CPResult cpResult = m_TargetCommunicator.BatchSetOnline(tableDef.TableID, payload, cachedIndices.ToArray());
                                    if (cpResult.Code == CPResult.CP_RESULT.TC_NO_CONNECTION)
                                    {
                                        result.SetResult(RESULT.FAILURE, "No phone connected");
                                        return result;
                                    }
                                    else if (cpResult.Code == CPResult.CP_RESULT.TC_GENERAL_FAILURE)
                                    {
                                        Logger.Instance.LogEx(LogMsgTypes.Error, ModelLogTag,
                                            "Error while performing batchcopy. Please refer to logfile for more details",
                                            Logger.Instance.MainLogControlId);
                                        result.SetResult(RESULT.FAILURE, "Failure in BatchSet command.");
                                    }

                                    restBufSizeAvail = MAXBUFSIZE - pidDataSize - 4;
                                    cachedIndices.Clear();
                                }

                                // This records which table the cache holds, for the table-change
                                // send and the final send.
                                cachedTableID = tableDef.TableID;
                                foreach (uint[] ids in rawIds)
                                {
                                    cachedIndices.Add(ids);
                                    restBufSizeAvail -= bytesPerRow;
                                }

                                // Dropping the matched secondary index stops it being merged and
                                // compared again by later PIDs.
                                bcIndicesList[i].secondaryIndices.RemoveAt(j);
                                #endregion

                                //Remove the cache for those already been found
                                RemoveFromHeapCache(tableDef.TableID, bcIndices.PrimiaryIdx, rawIds);

                            } //if ((totalModuleID == srcModuleID) && (totalPidCreatedForVolumeControl == srcPID))
                        }
                    }

                    //The rest
                    if (cachedIndices.Count > 0)
                    {
                        // Rows still cached after every table was visited are sent here, with the
                        // same error handling as the sends above.
                        CPResult cpResult = m_TargetCommunicator.BatchSetOnline(cachedTableID, payload, cachedIndices.ToArray());
                        if (cpResult.Code == CPResult.CP_RESULT.TC_NO_CONNECTION)
                        {
                            result.SetResult(RESULT.FAILURE, "No phone connected");
                            return result;
                        }
                        else if (cpResult.Code == CPResult.CP_RESULT.TC_GENERAL_FAILURE)
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, "Error while performing batchcopy. Please refer to logfile for more details", Logger.Instance.MainLogControlId);
                            result.SetResult(RESULT.FAILURE, "Failure in BatchSet command.");
                        }

                        restBufSizeAvail = MAXBUFSIZE - pidDataSize - 4;
                        cachedIndices.Clear();
                    }
                    #region Report progress
                    if (m_batchCopyOnlineProgress != null)
                    {
                        batchCopyProgress = new BatchCopyProgressEventArgs();
                        // The reported position is the entry number within the module multiplied
                        // by the module number.
                        batchCopyProgress.ProgressCurrent = pidNum * moduleIdx;
                        batchCopyProgress.status = BatchCopyProgressEventArgs.PROGRESS_STATUS.PROGRESS_STAT_IN_PROGRESS;
                        m_batchCopyOnlineProgress(batchCopyProgress);
                    }
                    #endregion

                }
            }

            #region Report progress
            // The completion event is raised even when a general failure was recorded along the
            // way.
            if (m_batchCopyOnlineProgress != null)
            {
                batchCopyProgress = new BatchCopyProgressEventArgs();
                batchCopyProgress.ProgressText = "Completed batchcopy to phone ACDB.";
                batchCopyProgress.status = BatchCopyProgressEventArgs.PROGRESS_STATUS.PROGRESS_STAT_COMPLETE;
                m_batchCopyOnlineProgress(batchCopyProgress);
            }
            #endregion
            return result;
        }
        
        /// <summary>
        /// This method and the recording and playback methods below return m_TargetCommunicator's
        /// CPResult unchanged.
        /// </summary>
        public CPResult PushFileToTarget(byte[] fileDataToWrite, string phoneFilePath)
        {
            return m_TargetCommunicator.PushFileToTarget(fileDataToWrite, phoneFilePath);
        }

        public CPResult StartRecording(uint txdeviceID, uint write, uint bitwidth, int duration, uint channel, uint samplerate, string filepath)
        {
            return m_TargetCommunicator.StartRecording(txdeviceID, write, bitwidth, duration, channel, samplerate, filepath);
        }

        public CPResult StopRecording()
        {
            return m_TargetCommunicator.StopRecording();
        }

        public CPResult StartPlayback(uint rxdeviceID, uint bitwidth, int duration, uint channel, uint samplerate, string Playfilepath, uint PlaybackMode)
        {
            return m_TargetCommunicator.StartPlayback(rxdeviceID, bitwidth, duration, channel, samplerate, Playfilepath, PlaybackMode);
        }

        public CPResult StartPlayRecording(uint rxdeviceID, uint txdeviceID, uint write, uint bitwidth, int duration, uint channel, uint samplerate, string Playfilepath, string Recfilepath, uint PlaybackMode)
        {
            return m_TargetCommunicator.StartPlayRecording(rxdeviceID, txdeviceID, write, bitwidth, duration, channel, samplerate, Playfilepath, Recfilepath, PlaybackMode);
        }
    }

    /// <summary>
    /// RTC preset - has almost the same format as AFE ct
    /// </summary>
    internal class AFERTCPresetData
    {
        /// <summary>
        /// The module and parameter IDs are fixed by the constructor. Only the payload can be
        /// replaced afterwards.
        /// </summary>
        uint m_mid;
        uint m_pid;
        byte[] m_payload;

        /// <summary>
        /// Module ID
        /// </summary>
        public uint MID
        {
            get { return m_mid; }
        }
        /// <summary>
        /// Param ID
        /// </summary>
        public uint PID
        {
            get { return m_pid; }
        }
        
        /// <summary>
        /// Payload
        /// </summary>
        public byte[] Payload
        {
            get { return m_payload; }
            set { m_payload = value; }
        }

        public AFERTCPresetData(uint mid, uint pid, byte[] payload)
        {
            m_mid = mid;
            m_pid = pid;
            m_payload = payload;
        }
    }

    /// <summary>
    /// The parse and default-generation methods share one XmlDocument, so each successful parse
    /// replaces what an earlier call loaded.
    /// </summary>
    class WorkspaceFileProcessor
    {
        #region Fields
        //logging
        private const string ModelLogTag = "QACTModel";        
        /// <summary>
        /// This is passed to DecryptFile when a workspace is neither plain nor just compressed XML.
        /// </summary>
        private const string WSP_PASSWORD = "<WSP_PASSWORD>";
        /// <summary>
        /// The document created in the constructor is reused by every call.
        /// </summary>
        private XmlDocument m_xmlWorkspaceDoc;
        #endregion

        #region Constructor
        public WorkspaceFileProcessor()
        {
            m_xmlWorkspaceDoc = new XmlDocument();
        }
        #endregion
		#region Common
        /// <summary>
        /// Parse a workspace file
        /// Do deserialization.
        /// Check the _Workspace_Data_ - check the version settings
        /// </summary>
        /// <param name="filePath"></param>
        [System.ComponentModel.Description("Parse a workspace file")]
        [System.ComponentModel.Category("Workspace file processor")]
        public XmlNode ParseWorkSpaceFile(string filePath, ref List<string> acdbFilePathList, ref QACTRESULT result)
        {
            // Each failure path fills this message, logs it and copies it into result before
            // returning null.
            string errMsg="";
            try
            {
                // A caller may pass a null result, and gets a fresh one back through the ref
                // parameter.
                if (result == null)
                {
                    result = new QACTRESULT();
                }
                //First check to see whether this file it zip file or not?
                StreamReader steamReader = new StreamReader(filePath);
                bool bCompressed = false;
                // The whole file is read as text first, so a plain XML workspace loads without
                // further decoding.
                string fileContent = steamReader.ReadToEnd();
                steamReader.Close();

                //First try to load to see whether the content is worksapce file
                try
                {
                    m_xmlWorkspaceDoc.LoadXml(fileContent);
                    Logger.Instance.Log(LogMsgTypes.Information, ModelLogTag, "Loaded workspace from plain XML file " + filePath);
                }
                catch (Exception)
                {
                    // A parse failure is not treated as an error here. It only selects the
                    // compressed-file attempt.
                    bCompressed = true;
                    Logger.Instance.Log(LogMsgTypes.Information, ModelLogTag, "Failed to load XML. Checking if the file is compressed");
                }
                
                //Maybe Zipped
                if (bCompressed)
                {
                    bool bEncrypted = false;
                    try
                    {
                        // The file is read again with Encoding.Default rather than the
                        // StreamReader's default, and that text is handed to Unzip.
                        string zippedContent = System.IO.File.ReadAllText(filePath, Encoding.Default);
                        string actualContent = obviro.mm.avt.UtilityLib.Utilities.Unzip(zippedContent);
                        m_xmlWorkspaceDoc.LoadXml(actualContent);
                        Logger.Instance.Log(LogMsgTypes.Information, ModelLogTag, "Loaded XML from compressed file " + filePath);
                    }
                    catch (Exception)
                    {
                        // Failing to unzip or parse moves on to the last attempt, decryption
                        // followed by unzipping.
                        bEncrypted = true;
                        Logger.Instance.Log(LogMsgTypes.Information, ModelLogTag, "Failed to load XML. Checking if the file is encrypted");
                    }
                    

                    //Maybe Encrypted as well
                    if (bEncrypted)
                    {
                        try
                        {
                            bool bSucceed = false;
                            // GetTempFileName creates an empty file on disk, which DecryptFile
                            // then writes the plain content into.
                            string tempFile = System.IO.Path.GetTempFileName();
                            // If DecryptFile returns false, nothing further is loaded and parsing
                            // continues with the document's current content.
                            bSucceed = obviro.mm.avt.UtilityLib.Utilities.DecryptFile(filePath, tempFile, WSP_PASSWORD);
                            if (bSucceed)
                            {
                                string decryptedContent = System.IO.File.ReadAllText(tempFile, Encoding.Default);
                                string unzippedContent = obviro.mm.avt.UtilityLib.Utilities.Unzip(decryptedContent);
                                m_xmlWorkspaceDoc.LoadXml(unzippedContent);

                                // The temporary file is deleted only after the decrypted content
                                // has been loaded.
                                System.IO.File.Delete(tempFile);
                                Logger.Instance.Log(LogMsgTypes.Information, ModelLogTag, "Loaded XML from encrypted compressed file " + filePath);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A decryption failure is only logged. The checks that follow decide
                            // the result from whatever the document now holds.
                            Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, "Failed loading XML from " + filePath + ". Exception - " + ex.Message);
                        }
                    }
                }

                //Get Workspace version
                XmlNode workSpaceNode = m_xmlWorkspaceDoc.SelectSingleNode("WorkSpace_Data");
                // The version is only checked when the WorkSpace_Data root exists.
                if (workSpaceNode != null)
                {
                    string wspVersKey = "WSVersID";
                    string wspVersion = workSpaceNode.Attributes[wspVersKey].Value;
                    uint wspHighestVerNum;
                    //check for older format ("MSM7630_wsp_v5")
                    if (wspVersion.Contains("_"))
                    {
                        // In the underscore form only the text after the first underscore must
                        // parse. For example, "Badger_3" yields 3, while "MSM7630_wsp_v5" yields
                        // "wsp_v5", which fails.
                        if (!uint.TryParse(wspVersion.Substring(wspVersion.IndexOf('_') + 1), out wspHighestVerNum))
                        {
                            errMsg = string.Format("The loaded workspace file: '{0}' does not contain correct version info. Cannot open this file.", filePath);
                            Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, errMsg);
                            result.SetResult(RESULT.FAILURE, ERROR_CODE.FILE_FORMAT_NOT_SUPPORT, errMsg);
                            return null;
                        }
                    }
                    else if (!uint.TryParse(wspVersion, out wspHighestVerNum))
                    {
                        // The check only requires that the version text parse as an unsigned
                        // integer.
                        errMsg = string.Format("The loaded workspace file: '{0}' does not contain correct version info. Cannot open this file.", filePath);
                        Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, errMsg);
                        result.SetResult(RESULT.FAILURE, ERROR_CODE.FILE_FORMAT_NOT_SUPPORT, errMsg);
                        return null;
                    }                    
                }

                //Get the ACDB file paths
                XmlNode acdbFilePathsNode = workSpaceNode.SelectSingleNode("ACDBFile_Paths");

                // Without an ACDBFile_Paths node the file is rejected as FILE_FORMAT_NOT_CORRECT
                // rather than FILE_FORMAT_NOT_SUPPORT.
                if (acdbFilePathsNode == null)
                {
                    //This might be a older workspace file. We can only support opening latest workspace file, all older version were purely experimental.
                    errMsg = string.Format("Cannot find ACDB file paths info in this workspace file: '{0}'. Cannot open this file.", filePath);
                    Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, errMsg);
                    result.SetResult(RESULT.FAILURE, ERROR_CODE.FILE_FORMAT_NOT_CORRECT, errMsg);
                    return null;
                }

                if (null == acdbFilePathList)
                {
                    acdbFilePathList = new List<string>();
                }
                // The list is cleared, so entries the caller passed in are replaced by those of
                // this workspace.
                acdbFilePathList.Clear();
                foreach (XmlNode node in acdbFilePathsNode)
                {
                    string relativePath = node.Attributes["path"].Value;
                    // Every child's path attribute is resolved against the workspace file's own
                    // location, in document order.
                    string absoltPath = ParseRelativePathToAbsltPath(filePath, relativePath);
                    acdbFilePathList.Add(absoltPath);
                }

                //Get OpenDsp
                XmlNode openDSPNode = workSpaceNode.SelectSingleNode("OpenDSP");
                // SelectSingleNode returns null when there is no OpenDSP node, so a null return is
                // not by itself a failure.
                return openDSPNode;
            }
            catch (Exception ex)
            {
                // Any exception thrown above, such as one from a node lacking a path attribute,
                // ends here and is reported as an unknown failure.
                errMsg = "Failed to parse loaded workspace file for unknown reason.";
                Logger.Instance.LogEx(LogMsgTypes.Error, ModelLogTag, errMsg, ex.Message + "\r\n" + ex.StackTrace);
                result.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, errMsg);
                return null;
            }
        }
        #endregion
		#region Related with Workspace file
        private string ParseRelativePathToAbsltPath(string wspFilePath, string relativePath)
        {
            // Splitting on backslashes with RemoveEmptyEntries drops the leading double backslash
            // of a UNC path, which is restored at the end.
            string[] wspPaths = wspFilePath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            string[] relaPaths = relativePath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);

            //If the path is a absolute path, just return it
            if (relaPaths[0].Contains(":"))
            {
                // A first segment containing a colon, such as a drive letter, marks the path as
                // already absolute. A relativePath with no segments makes relaPaths[0] throw
                // IndexOutOfRangeException.
                return relativePath;
            }

            //calculate the '..' in relativePath
            int appearTwoDotNum = 0;
            // Every "." or ".." segment anywhere in the path is counted, and the same number of
            // leading segments is later skipped.
            for (int j = 0; j < relaPaths.Length; j++)
            {
                if (relaPaths[j] == ".." || relaPaths[j] == ".")
                {
                    appearTwoDotNum++;
                }
            }

            //create the new relativePath with '..' and '.' 
            string newPath = "";
            for (int j = 0; j < wspPaths.Length; j++)
            {
                // The extra -1 drops the workspace file name. For example, "C:\ws\proj\a.qwsp"
                // with one ".." keeps "C:" and "ws" only.
                if (j >= wspPaths.Length - appearTwoDotNum - 1)
                {
                    break;
                }
                newPath += wspPaths[j] + "\\";
            }

            // Continuing that example, "..\acdb\x.acdb" appends "acdb\x.acdb\", giving
            // "C:\ws\acdb\x.acdb\" before the trailing backslash is removed.
            for (int j = appearTwoDotNum; j < relaPaths.Length; j++)
            {
                newPath += relaPaths[j] + "\\";
            }
            if (newPath.EndsWith("\\"))
                newPath = newPath.Remove(newPath.LastIndexOf("\\"));
            // UNC workspace paths get their leading double backslash back, so the result also
            // points to a network share.
            if (wspFilePath.StartsWith("\\\\"))
                newPath = @"\\" + newPath;
            return newPath;
        }
        private string ParseAbsltPathToRelativePath(string wspFilePath, string absPath)
        {
            // Both paths are split the same way as in the reverse conversion, so the two methods
            // undo each other for paths on a common root.
            string[] wspPaths = wspFilePath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            string[] absoluPaths = absPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);

            int sameLocationCount = 0;
            // This counts leading segments shared by both paths, indexing absoluPaths with the
            // workspace path's positions.
            for (int i = 0; i < wspPaths.Length; i++)
            {
                if (wspPaths[i] != absoluPaths[i])
                    break;
                sameLocationCount++;
            }

            string newPath = "";
            // One ".." is added per workspace folder below the shared part, not counting the file
            // name. For example, "C:\ws\proj\a.qwsp" and "C:\ws\acdb\x.acdb" share 2 segments,
            // giving 4 - 1 - 2 = 1.
            for (int i = 0; i < wspPaths.Length - 1 - sameLocationCount; i++)
            {
                newPath += "..\\";
            }
            // The unshared tail of the absolute path follows, so that example ends as
            // "..\acdb\x.acdb".
            for (int i = sameLocationCount; i < absoluPaths.Length; i++)
            {
                newPath += absoluPaths[i] + "\\";
            }
            if (newPath.EndsWith("\\"))
                newPath = newPath.Remove(newPath.LastIndexOf("\\"));
            return newPath;
        }
        private void GenerateDefaultWspFileBasedOnVersion(string wspVersion, List<string> acdbFileNames, XmlElement rootNode)
        {
            // Only "Badger_3" adds nodes. Any other version leaves rootNode unchanged.
            switch (wspVersion)
            {
                case "Badger_3":// order of node generation is important here!
                    {
                        // Elements are created by m_xmlWorkspaceDoc, so rootNode must belong to
                        // that document, because XmlNode.AppendChild rejects nodes from another
                        // document.
                        XmlElement acdbFilePathsNode = m_xmlWorkspaceDoc.CreateElement("ACDBFile_Paths");
                        rootNode.AppendChild(acdbFilePathsNode);

                        XmlElement guiDataNode = m_xmlWorkspaceDoc.CreateElement("GUI_Data");
                        // ACDBFile_Paths is appended before GUI_Data, which fixes their order
                        // under the root.
                        rootNode.AppendChild(guiDataNode);                        

                        //file node
                        foreach (string acdbFileName in acdbFileNames)
                        {
                            // One ACDBFile element is added per name, in list order, each carrying
                            // the name as its attribute value.
                            XmlElement fileNode = m_xmlWorkspaceDoc.CreateElement("ACDBFile");
                            fileNode.SetAttribute("ACDBFile_Paths", acdbFileName);
                            acdbFilePathsNode.AppendChild(fileNode);
                        }
                        break;
                    }
                default: break;
            }
        }
		#endregion
    }
}
