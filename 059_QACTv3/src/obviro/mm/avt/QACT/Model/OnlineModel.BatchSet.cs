/*
 * Initializes the codec plugin host and performs batch copy into both the local session and the
 * connected target for the online model. BatchSet picks one of two write paths. BatchSetLegacy
 * writes one index at a time through SetData; it is used for ACPH 1.0 or earlier, when a copy-data
 * delegate is given, or when any table has exactly one secondary index. Otherwise the base class
 * updates the session first. Volume modules then go to BatchSetVolumeModule, and other payloads
 * are packed per PID into size-limited BatchSetOnline packets. Both paths share the session
 * manager, the target communicator, the heap cache and the m_batchCopyOnlineProgress callback,
 * which receives the start, progress and completion events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Concurrent;
using System.Xml;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.FeaturePluginHost;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using QACT_v3.BatchCopy;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using ResourcesLibrary;
using MSMConnectionPlugin = obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;

namespace obviro.mm.avt.QACT.Model
{
    public partial class OnlineModel : QACTModel, IOnlineModel
    {

        #region Codec Plugin Interface's Abstract Methods
        protected override bool InitializeCodecPlugin(ref QACTRESULT reslt)
        {

            List<IACDBFileInfo> listACDBInfo;
            // The list holds every ACDB file the session manager knows about; the loop below only
            // looks at the FileType of each entry.
            m_qactSessionManager.GetACDBFilesInfo(out listACDBInfo);
            if (listACDBInfo.Count > 0)
            {
                // find non-codec files.
                bool foundNCFile = false;
                foreach (IACDBFileInfo acdbFileInfo in listACDBInfo)
                {
                    // Only the first non-codec file matters: its codec name decides the host, and
                    // any later files are never examined.
                    if (acdbFileInfo.FileType != FILE_CATEGORY.CODEC)
                    {
                        foundNCFile = true;
                        string codecName = acdbFileInfo.VersionInfo.CodecName;
                        // The host's own success flag is returned directly, and any error detail
                        // is written into reslt.
                        return m_codecPluginHost.InitCodecPluginHost(codecName, m_TargetCommunicator, ref reslt);
                    }
                }
                if (foundNCFile)
                {
                    return false;    // non codec file doesn't have an associated codec.
                }
                else
                {
                    // Reached when every listed file is a codec file. No host initialization is
                    // attempted and true is returned.
                    return true;     // we have codec file only. hence use default codec.
                }
            }
            // With an empty file list there is nothing to choose a codec from, so initialization
            // reports false.
            return false;
        }
        #endregion
        #region other viratual methods

        // Handles versions of the heap that is 1.0 or earlier.
        private QACTRESULT BatchSetLegacy(CopyModuleDataDelegate fpCopyModuleData, BatchCopyHeader bcHeader, BatchCopySourcePayload srcBCPayload, List<BatchCopyIndices> targetIndices)
        {
            // Walks targetIndices entry by entry. For each entry it loads the table definition,
            // resolves the devices it needs, then writes every secondary index with its own
            // SetData call. A missing table definition or a missing PID payload ends the whole
            // batch, and writes already made are not undone.
            QACTRESULT result = new QACTRESULT();

            // In RTC/RTM mode DSP calibration is paused before each entry's writes and resumed on
            // every return path, including the early failure returns.
            CALMODE mode = (bcHeader.IsRTC) ? CALMODE.CM_RTCRTM : CALMODE.CM_ONLINE;

            List<DeviceProperties> devices = null;
            // The device list is only used to look up devices by ID for CAL and VOICE tables.
            GetAllDeviceInfo(out devices);

            // Reset progress queue.
            BatchCopyProgressEventArgs eventargs = new BatchCopyProgressEventArgs();
            if (m_batchCopyOnlineProgress != null)
            {
                // Progress advances by one per BatchCopyIndices entry, so with three entries
                // ProgressMax is 3 and each finished entry adds 1.
                eventargs.ProgressMax = targetIndices.Count;
                eventargs.ProgressMin = 0;
                eventargs.ProgressCurrent = 0;
                eventargs.ProgressText = "Performing batchcopy to local session and phone ACDB...";

                eventargs.status = BatchCopyProgressEventArgs.PROGRESS_STATUS.PROGRESS_STAT_STARTED;
                m_batchCopyOnlineProgress(eventargs);
            }

            // tableObj and lastTableID advance together. SetData, GetData and the heap cache use
            // lastTableID, while the volume branch uses tableObj.TableID; both hold the same ID
            // once a definition has loaded.
            TableDefinition tableObj = null;
            // Keep track of TABLEID to avoid unncessary TableDefinition checks because targetIndices are already ordered.
            uint lastTableID = 0;

            // Set index to AUD_VOL_STEP.
            bool isFlatIndex = false;
            // pos is the position of the volume-step value inside a secondary index's
            // IdxValueList. It is set per entry for volume modules and read at the volume-step
            // lookup below.
            Int32 pos = -1;

            foreach (var tableIndices in targetIndices)
            {
                #region preprocess table definition
                // The definition is fetched again only when the table ID changes, so consecutive
                // entries for one table reuse the same object.
                if (tableObj == null || tableObj.TableID != tableIndices.TableID)
                {
                    QSMResult qr = m_qactSessionManager.GetOneTableDefinition(tableIndices.TableID, out tableObj);
                    if (qr.Code == QSM_RESULT.SUCCESS)
                    {
                        lastTableID = tableIndices.TableID;
                    }
                    else
                    {
                        // A failed definition lookup stops the whole batch rather than skipping
                        // the entry.
                        result.SetResult(RESULT.FAILURE, "Unexpected failure!!");
                        if (mode == CALMODE.CM_RTCRTM)
                        {
                            m_TargetCommunicator.ResumeDSPCalibration();
                        }
                        return result;
                    }
                }

                if (srcBCPayload.IsVolumeModule)
                {
                    // AUD_VOL_STEP is tried first, and VOC_VOL_STEP is tried only when the first
                    // lookup reports data not found.
                    QSM_RESULT qr = tableObj.GetIndexSequence(TABLE_INDEX.AUD_VOL_STEP, out isFlatIndex, out pos);
                    if(qr == QSM_RESULT.ERROR_DATA_NOT_FOUND)
                    {
                        // try and get VOC_VOL_STEP
                        qr = tableObj.GetIndexSequence(TABLE_INDEX.VOC_VOL_STEP, out isFlatIndex, out pos);
                        if (qr == QSM_RESULT.ERROR_DATA_NOT_FOUND)
                        {
                            // cannot find index of volume step.
                            Diagnostics.Logging.Logger.Instance.Log(Diagnostics.Logging.LogMsgTypes.Error, OnlineModel.ModelLogTag, "Failed to get AUD_VOL_STEP/VOC_VOL_STEP index position in table: " + tableObj.TableName);
                            // Skipping here also skips the progress update, so ProgressCurrent can
                            // end below ProgressMax.
                            continue;
                        }
                    }
                }


                // Get Collection ID and Rx/Tx DeviceId from table definition using switches depending on Sub-system type.
                // Copy of device object since predicate expects variables to not be modified.
                DeviceProperties curDevice = null;
                DeviceProperties rxDevice = null;
                DeviceProperties txDevice = null;
                // Lists to check if device has corresponding block id.
                List<uint> rxBlockIds = null;
                List<uint> txBlockIds = null;
                // For CAL tables, the device ID is the primary index value at the CAL_PERSIST
                // position. For example, if calPos is 1, the second primary value is the device
                // ID.
                if (tableObj.SubSystem == SUBSYSTEM_CATEGORY.SUBSYSTEM_CATEGORY_CAL)
                {
                    bool calIsFlatIndex;
                    Int32 calPos;
                    tableObj.GetIndexSequence(TABLE_INDEX.TABLE_INDEX_CAL_PERSIST, out calIsFlatIndex, out calPos);
                    uint curDeviceID = tableIndices.PrimiaryIdx.IdxValueList[calPos];
                    curDevice = devices.Find(p => p.DeviceId == curDeviceID);
                }
                else if (tableObj.SubSystem == SUBSYSTEM_CATEGORY.VOICE)
                {
                    bool devIsFlatIndex;
                    Int32 devPos;
                    // For VOICE tables, both an Rx and a Tx device are resolved. Each one's voice
                    // topology XML is parsed into a list of block IDs, which later decides which
                    // device a module belongs to.
                    tableObj.GetIndexSequence(TABLE_INDEX.DEVICE_RX, out devIsFlatIndex, out devPos);
                    uint rxDeviceId = tableIndices.PrimiaryIdx.IdxValueList[devPos];
                    rxDevice = devices.Find(p => p.DeviceId == rxDeviceId);
                    uint tid = rxDevice.GetVoiceTopology().TopologyId;
                    string resultedXML;
                    m_qactSessionManager.GetTopologyDefinition(AREA.VOICE_TOP, tid, out resultedXML);
                    rxBlockIds = new List<UInt32>();
                    XmlDocument xmlDoc = new XmlDocument();
                    // With no resolver, LoadXml does not fetch external DTDs or entities named in
                    // the topology XML.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(resultedXML);
                    // SelectNodes("Block") matches only Block elements directly under the root,
                    // and blocks without an ID attribute are left out.
                    foreach (XmlNode blockNode in xmlDoc.DocumentElement.SelectNodes("Block"))
                    {
                        if (blockNode.Attributes["ID"] != null)
                        {
                            rxBlockIds.Add(ConverterUtils.ConvertIDStrToUInt32(blockNode.Attributes["ID"].Value));
                        }
                    }

                    

                    tableObj.GetIndexSequence(TABLE_INDEX.DEVICE_TX, out devIsFlatIndex, out devPos);
                    uint txDeviceId = tableIndices.PrimiaryIdx.IdxValueList[devPos];
                    txDevice = devices.Find(p => p.DeviceId == txDeviceId);
                    uint tid2 = txDevice.GetVoiceTopology().TopologyId;
                    string resultedXML2;
                    m_qactSessionManager.GetTopologyDefinition(AREA.VOICE_TOP, tid2, out resultedXML2);
                    txBlockIds = new List<UInt32>();
                    // The same XmlDocument is reused, and LoadXml replaces the Rx topology with
                    // the Tx one.
                    xmlDoc.LoadXml(resultedXML2);
                    foreach (XmlNode blockNode in xmlDoc.DocumentElement.SelectNodes("Block"))
                    {
                        if (blockNode.Attributes["ID"] != null)
                        {
                            txBlockIds.Add(ConverterUtils.ConvertIDStrToUInt32(blockNode.Attributes["ID"].Value));
                        }
                    }
                }

                #endregion
                if (mode == CALMODE.CM_RTCRTM)
                {
                    // Pause is called once per processed entry, while resume runs once at the end
                    // or on an early return.
                    m_TargetCommunicator.PauseDSPCalibration();
                }

                // This holds the first non-empty error from the special-case handler within this
                // entry. Because eventargs is shared, an error set on it stays there for later
                // progress events.
                string BlockIDErrString = "";
                foreach (SecondaryIndices secIdx in tableIndices.secondaryIndices)
                {
                    #region preprocess index values
                    Indices indices;
                    // The merged Indices are keyed by TABLE_INDEX, so the PARAM and MODULE values
                    // can be read by key.
                    tableObj.MergePrimaryAndSecondaryToIndices(tableIndices.PrimiaryIdx, secIdx, out indices);
                    // Send all IdxValues (Primary & Secondary in Row-inMajor order) to ACDB, including Tables.
                    // Sequence of IdxValues follows sequence in table def XML and is stored in same order.
                    uint PID = indices.IndicesList[TABLE_INDEX.PARAM];

                    if (!srcBCPayload.IsVolumeModule)
                    {
                        // Makes sure data exists for particular PID.
                        byte[] data = null;
                        // Every PID met in the target indices must have a source payload; one
                        // missing PID fails the whole batch.
                        if (!srcBCPayload.SourcePID_PayLoadMap.TryGetValue(PID, out data))
                        {
                            result.SetResult(RESULT.FAILURE, "Could not find source payload for PID: " + ConverterUtils.ConvertIDUInt32ToStr(PID));
                            // exit, we did not copy properly
                            if (mode == CALMODE.CM_RTCRTM)
                            {
                                m_TargetCommunicator.ResumeDSPCalibration();
                            }
                            return result;
                        }

                        uint? tempModuleVer;
                        ResourcesLibrary.DIRECTION tempDir;
                        m_qactSessionManager.GetModuleVersion(indices.IndicesList[TABLE_INDEX.MODULE], out tempModuleVer);
                        m_qactSessionManager.GetADSPModuleDirection(indices.IndicesList[TABLE_INDEX.MODULE], out tempDir);
                        // When a delegate is supplied, the current target data is read first so
                        // the plugin manager can combine it with the source payload before the
                        // write.
                        if (fpCopyModuleData != null)
                        {
                            #region handle special features associated with copy
                            // get dev props
                            DeviceProperties t_DevProp = null;
                            // find local branch
                            if (tableObj.SubSystem == SUBSYSTEM_CATEGORY.SUBSYSTEM_CATEGORY_CAL)
                            {
                                t_DevProp = curDevice;
                            }
                            else if (tableObj.SubSystem == SUBSYSTEM_CATEGORY.VOICE)
                            {
                                // A module found in neither the Rx nor the Tx block list leaves
                                // t_DevProp null, and that null is passed on in the header.
                                if (rxBlockIds.Contains(indices.IndicesList[TABLE_INDEX.MODULE]))
                                {
                                    t_DevProp = rxDevice;
                                }
                                else if (txBlockIds.Contains(indices.IndicesList[TABLE_INDEX.MODULE]))
                                {
                                    t_DevProp = txDevice;
                                }
                            }
                            // Get data. Check heap cache first for payload else call QSM::GetData.
                            byte[] modData = null;
                            bool foundInCache = false;
                            
                            

                            // check existance of data in heap cache first.
                            if (m_heapData.ContainsKey(lastTableID))
                            {
                                PrimaryIndices pidx;
                                SecondaryIndices sidx;
                                List<uint[]> rawIndicesList;
                                m_qactSessionManager.GetRawIdsFromIndices(lastTableID, indices, out pidx, out sidx, out rawIndicesList);
                                IndexIds idxs = new IndexIds(rawIndicesList[0]);
                                if (m_heapData[lastTableID].ContainsKey(pidx) && m_heapData[lastTableID][pidx].ContainsKey(idxs))
                                {
                                    modData = m_heapData[lastTableID][pidx][idxs];
                                    foundInCache = true;
                                }
                                
                            }

                            // if data has been obtained from ACPH, skip this and go on to after the if statement.
                            if (!foundInCache)
                            {
                                // A cache miss reads the data through the base model, and that
                                // call's result decides below whether the special-case write
                                // happens.
                                result = base.GetData(lastTableID, indices, out modData, false);
                            }
                            
                            // If the read fails or yields no data, nothing is written for this
                            // index and the loop moves on.
                            if (result.Result == RESULT.SUCCESS && modData != null)
                            {
                                // The destination device and indices are written into the shared
                                // header before each handler call, so the handler always sees the
                                // current index.
                                bcHeader.dstDevProperties = t_DevProp;

                                bcHeader.dstIndices = indices.IndicesList;
                                string errorString = "";
                                // The handler gets the source payload and may rewrite modData in
                                // place. It returns true only when modData should replace the
                                // source payload in the write.
                                bool modDataUpdated = m_pluginBatchCopyManager.HandleBatchCopySpecialCase(fpCopyModuleData, bcHeader, data, ref modData, ref errorString);
                                
                                if (modDataUpdated == true)
                                {
                                    result = SetData(lastTableID, indices, modData, false);
                                }
                                else
                                {
                                    result = SetData(lastTableID, indices, data, false);
                                }

                                // Only the first error string within an entry is kept for the
                                // progress event.
                                if (BlockIDErrString == "" && errorString != "")
                                {
                                    BlockIDErrString = errorString;
                                }
                            }

                            #endregion
                        }
                        else
                        {
                            // In this branch result is reassigned on every index, so the value
                            // returned reflects the last call made.
                            result = SetData(lastTableID, indices, data, false);
                        }
                    }
                    else
                    {

                        // volume step
                        uint ivsVal = secIdx.IdxValueList[pos];
                        // A volume step that has no source payload is skipped silently. A failed
                        // SetData call is kept in the result.
                        if (srcBCPayload.SourcePID_VolumeStep_PayLoadMap.ContainsKey(PID) && srcBCPayload.SourcePID_VolumeStep_PayLoadMap[PID].ContainsKey(ivsVal))
                        {
                            QACTRESULT volResult = SetData(tableObj.TableID, indices, srcBCPayload.SourcePID_VolumeStep_PayLoadMap[PID][ivsVal], true);
                            if (volResult.Result != RESULT.SUCCESS)
                            {
                                result = volResult;
                            }
                        }
                    }
                    #endregion
                }

                // Send progress event update.
                if (m_batchCopyOnlineProgress != null)
                {
                    // The shared eventargs keeps its ProgressMax, so each event reports a running
                    // count against the total set at the start.
                    eventargs.ProgressCurrent += 1;
                    eventargs.status = BatchCopyProgressEventArgs.PROGRESS_STATUS.PROGRESS_STAT_IN_PROGRESS;
                    if (BlockIDErrString != "")
                    {
                        eventargs.error = BlockIDErrString;
                    }
                    m_batchCopyOnlineProgress(eventargs);
                }

            }

            if (m_batchCopyOnlineProgress != null)
            {
                // The completion event reuses the same eventargs, so its ProgressCurrent and any
                // error string carry over.
                eventargs.ProgressText = "Completed batchcopy to local session and phone ACDB.";
                eventargs.status = BatchCopyProgressEventArgs.PROGRESS_STATUS.PROGRESS_STAT_COMPLETE;
                m_batchCopyOnlineProgress(eventargs);
            }

            if (mode == CALMODE.CM_RTCRTM)
            {
                m_TargetCommunicator.ResumeDSPCalibration();
            }

            return result;
        }


        /// <summary>
        /// Writes the batch to the local session and the target, choosing the legacy per-index path
        /// or the packed online path. In the packed path, a lost connection stops immediately with
        /// failure. A failed command is logged and marked as failure but the copy continues.
        /// </summary>
        public override QACTRESULT BatchSet(CopyModuleDataDelegate fpCopyModuleData, BatchCopyHeader bcHeader, BatchCopySourcePayload srcBCPayload, List<BatchCopyIndices> targetIndices)
        {
            QACTRESULT result = new QACTRESULT();

            bool isFPPRESENT = false;
            if (fpCopyModuleData != null)
            {
                isFPPRESENT = true;
            }

            // Only major version 1 with minor 0 or lower counts as legacy; for example, 1.0 goes
            // legacy while 1.1 and 2.0 do not, unless a delegate is present.
            if ((m_ACPHVer.Major == 1 && m_ACPHVer.Minor <= 0) || isFPPRESENT == true)
            {
                // check if any of the PIDs will return more than one payload (Devices that allow one to one mappings i.e Tx,Rx, Wit) & ACPH version
                return BatchSetLegacy(fpCopyModuleData, bcHeader, srcBCPayload, targetIndices);
            }

            // This counts secondary indices per table across all entries. For example, two entries
            // for table 5 with 2 and 3 secondaries give 5, and one entry for table 7 with 1
            // secondary gives 1.
            Dictionary<uint, int> tableID_NumIndices = new Dictionary<uint, int>();

            foreach (BatchCopyIndices entry in targetIndices)
            {
                if (!tableID_NumIndices.ContainsKey(entry.TableID))
                {
                    tableID_NumIndices.Add(entry.TableID, 0);
                }
                tableID_NumIndices[entry.TableID] += entry.secondaryIndices.Count;
            }

            bool overrideToLegacy = false;
            foreach (KeyValuePair<uint, int> entry in tableID_NumIndices)
            {
                // A single table with a total of exactly one secondary index sends the whole batch
                // down the legacy path.
                if (entry.Value == 1)
                {
                    overrideToLegacy = true;
                    break;
                }
            }

            if (overrideToLegacy)
            {
                return BatchSetLegacy(fpCopyModuleData, bcHeader, srcBCPayload, targetIndices);
            }

            Diagnostics.Logging.Logger.Instance.Log(Diagnostics.Logging.LogMsgTypes.Information, ModelLogTag, "Performing batchcopy to to local session...", Diagnostics.Logging.Logger.Instance.MainLogControlId);

            // The base call updates the local session. Its result is returned unless a later
            // packet failure overwrites it, and the volume path discards it entirely.
            result = base.BatchSet(fpCopyModuleData, bcHeader, srcBCPayload, targetIndices);

            Diagnostics.Logging.Logger.Instance.Log(Diagnostics.Logging.LogMsgTypes.Information, ModelLogTag, "Performing batchcopy to phone ACDB... ", Diagnostics.Logging.Logger.Instance.MainLogControlId);

            // Handles volume module case where all indices needs to be sent to ACDB in one packet (if there is enough space).
            if (srcBCPayload.IsVolumeModule)
            {
                return BatchSetVolumeModule(bcHeader, srcBCPayload, targetIndices);
            }

            if (m_batchCopyOnlineProgress != null)
            {
                // Reset progress queue.
                BatchCopyProgressEventArgs eventargs = new BatchCopyProgressEventArgs();
                // The total is entries times PIDs. With 4 entries and 3 PIDs, ProgressMax is 12
                // and the final update of the last PID reports 12.
                eventargs.ProgressMax = targetIndices.Count * srcBCPayload.SourcePID_PayLoadMap.Count;
                eventargs.ProgressMin = 0;
                eventargs.ProgressCurrent = 0;
                eventargs.status = BatchCopyProgressEventArgs.PROGRESS_STATUS.PROGRESS_STAT_STARTED;
                eventargs.ProgressText = "Performing batchcopy to phone ACDB...";
                m_batchCopyOnlineProgress(eventargs);
            }

            /* SORT THE INPUT TARGET_INDICIES INTO THEIR RESPECTIVE TABLES */
            // (Sorting the list makes batch set a lot more efficient.)
            targetIndices.Sort((BatchCopyIndices x, BatchCopyIndices y) => x.TableID.CompareTo(y.TableID));

            // Number of payloads sent..
            int packetCount = 0;

            // Since max packet size is less than 100kB, will not cross int limits.
            uint curUsage = m_ACPHMaxBufferSize;
            // Loop through there IDX within a PID to make batch sets as large and efficient as possible.
            foreach (KeyValuePair<uint, byte[]> pidPayload in srcBCPayload.SourcePID_PayLoadMap)
            {
                // Assign current PID and payload data.
                uint curPID = pidPayload.Key;
                // Each PID's payload is sent once per packet, together with the raw index arrays
                // that receive it.
                byte[] data = pidPayload.Value;
                // Add header.
                uint nodeSize = (uint)(4 + data.Length);

                // Increment packet count.
                packetCount++;

                // Only the list is copied: the entries' secondaryIndices lists are the same
                // objects as in targetIndices. Removals below therefore persist into later PID
                // passes and into the caller's list.
                List<BatchCopyIndices> newTargetIndices = new List<BatchCopyIndices>(targetIndices);
                // Internally keep track of table we are on to remove indices actually processed.
                TableDefinition curTableObj = null;

                // Keep track of size per index.            
                uint sizePerIndex = 0;
                // Take into account Header Info.
                curUsage = m_ACPHMaxBufferSize - nodeSize - 4;


                // Since a table can have multiple internal arrays of indices to provide same PID, use a vector to store.
                List<uint[]> rawIndicesList = new List<uint[]>();

                // loop backwards due to how routine works.
                for (Int32 idx = newTargetIndices.Count - 1; idx >= 0; idx--)
                {
                    BatchCopyIndices curIndices = newTargetIndices[idx];
                    // Set TableDefinition for volatile paths if table index is different.
                    if (curTableObj == null || curTableObj.TableID != curIndices.TableID)
                    {
                        // BatchSetOnline takes one table ID per call, so pending indices for the
                        // previous table are flushed before switching tables.
                        if (rawIndicesList.Count > 0)
                        {
                            // Batch together this 'packet' and get ready for the next packet.
                            CPResult CPResult = m_TargetCommunicator.BatchSetOnline(curTableObj.TableID, data, rawIndicesList.ToArray());
                            // A lost connection aborts the batch at once, whereas a command
                            // failure is logged and recorded but the copy continues.
                            if (CPResult.Code == ConnectionManager.CPResult.CP_RESULT.TC_NO_CONNECTION)
                            { //Connection lost.
                                result.SetResult(RESULT.FAILURE, "No phone connected");
                                return result;
                            }
                            else if (CPResult.Code == ConnectionManager.CPResult.CP_RESULT.TC_CMD_FAILURE)
                            {
                                Diagnostics.Logging.Logger.Instance.Log(Diagnostics.Logging.LogMsgTypes.Error, OnlineModel.ModelLogTag, "Error while performing batchcopy. Please refer to logfile for more details", Diagnostics.Logging.Logger.Instance.MainLogControlId);
                                result.SetResult(RESULT.FAILURE, "Failure in BatchSet command.");
                            }

                            // Reset curUsage.
                            curUsage = m_ACPHMaxBufferSize - nodeSize - 4;
                            rawIndicesList.Clear();
                        }
                        QSMResult qr = m_qactSessionManager.GetOneTableDefinition(curIndices.TableID, out curTableObj);
                        int numRawIndices;
                        curTableObj.GetNumberOfRawIndices(out numRawIndices);
                        // Each raw index array costs four bytes per raw index. With 3 raw indices
                        // that is 12 bytes, so about 332 arrays fit in 3988 bytes.
                        sizePerIndex = (uint)(numRawIndices * sizeof(uint));
                    }

                    // Walking backwards lets RemoveAt drop the current secondary index without
                    // shifting the ones not yet visited.
                    for (Int32 secCount = curIndices.secondaryIndices.Count - 1; secCount >= 0; secCount--)
                    {
                        // Skip secondary Indices that do not have specified PID
                        SecondaryIndices secIdx = curIndices.secondaryIndices[secCount];
                        // Merge Primary and Secondary Indices into one Vector of Volatiles for SetData.
                        Indices indices;
                        curTableObj.MergePrimaryAndSecondaryToIndices(curIndices.PrimiaryIdx, secIdx, out indices);
                        // Check if volatile is correct PID.
                        uint volatilePID = indices.IndicesList[TABLE_INDEX.PARAM];
                        // Secondaries for other PIDs are left in place and handled during their
                        // own PID's pass.
                        if (volatilePID != curPID)
                        {
                            continue;
                        }

                        {
                            // Get indices
                            PrimaryIndices tmpPI;
                            SecondaryIndices tmpSI;
                            List<uint[]> volatileRawIndices;
                            // One merged index can expand into several raw index arrays, and each
                            // costs sizePerIndex bytes in the packet.
                            m_qactSessionManager.GetRawIdsFromIndices(curTableObj.TableID, indices, out tmpPI, out tmpSI, out volatileRawIndices);

                            // Determine size add-on per the volatile index.
                            int numAdditionals = volatileRawIndices.Count;

                            // Check if payload is going to exceed max packet size.
                            // If so, send current 'batch set' and start a new batch set 'packet'.
                            if (curUsage < (sizePerIndex * numAdditionals))
                            {
                                // Batch together this 'packet' and get ready for the next packet.
                                CPResult CPResult = m_TargetCommunicator.BatchSetOnline(curTableObj.TableID, data, rawIndicesList.ToArray());
                                if (CPResult.Code == ConnectionManager.CPResult.CP_RESULT.TC_NO_CONNECTION)
                                { //Connection lost.
                                    result.SetResult(RESULT.FAILURE, "No phone connected");
                                    return result;
                                }
                                else if (CPResult.Code == ConnectionManager.CPResult.CP_RESULT.TC_CMD_FAILURE)
                                {
                                    Diagnostics.Logging.Logger.Instance.Log(Diagnostics.Logging.LogMsgTypes.Error, OnlineModel.ModelLogTag, "Error while performing batchcopy. Please refer to logfile for more details", Diagnostics.Logging.Logger.Instance.MainLogControlId);
                                    result.SetResult(RESULT.FAILURE, "Failure in BatchSet command.");
                                }
                                // Reset curUsage.
                                curUsage = m_ACPHMaxBufferSize - nodeSize - 4;
                                rawIndicesList.Clear();
                            }

                            // Update the usage and add indices to the current packet.
                            foreach (uint[] iter in volatileRawIndices)
                            {
                                rawIndicesList.Add(iter);
                                curUsage -= sizePerIndex;
                            }

                            // Remove these secondary indices volatiles.
                            curIndices.secondaryIndices.RemoveAt(secCount);
                            RemoveFromHeapCache(curTableObj.TableID, curIndices.PrimiaryIdx, volatileRawIndices);
                        }
                    }

                    // Send progress event update.
                    if (m_batchCopyOnlineProgress != null)
                    {
                        BatchCopyProgressEventArgs eventargs = new BatchCopyProgressEventArgs();
                        // Within one PID pass this is the pass number times the entries visited.
                        // With 4 entries, the first PID reports 1 to 4, the second 2, 4, 6, 8 and
                        // the third 3, 6, 9, 12.
                        eventargs.ProgressCurrent = packetCount * (newTargetIndices.Count - idx);
                        eventargs.status = BatchCopyProgressEventArgs.PROGRESS_STATUS.PROGRESS_STAT_IN_PROGRESS;
                        m_batchCopyOnlineProgress(eventargs);
                    }
                }

                // Whatever is left after the last entry is flushed here, so a packet never spans
                // two PIDs, as each carries only one payload.
                if (rawIndicesList.Count > 0)
                {
                    // Batch together this 'packet' and get ready for the next packet.
                    CPResult CPResult = m_TargetCommunicator.BatchSetOnline(curTableObj.TableID, data, rawIndicesList.ToArray());
                    if (CPResult.Code == ConnectionManager.CPResult.CP_RESULT.TC_NO_CONNECTION)
                    { //Connection lost.
                        result.SetResult(RESULT.FAILURE, "No phone connected");
                        return result;
                    }
                    else if (CPResult.Code == ConnectionManager.CPResult.CP_RESULT.TC_CMD_FAILURE)
                    {
                        Diagnostics.Logging.Logger.Instance.Log(Diagnostics.Logging.LogMsgTypes.Error, OnlineModel.ModelLogTag, "Error while performing batchcopy. Please refer to logfile for more details", Diagnostics.Logging.Logger.Instance.MainLogControlId);
                        result.SetResult(RESULT.FAILURE, "Failure in BatchSet command.");
                    }

                    // Reset curUsage.
                    curUsage = m_ACPHMaxBufferSize - nodeSize - 4;
                    rawIndicesList.Clear();
                }
            } // End: Iterate blocks.

            // Send progress event update.
            if (m_batchCopyOnlineProgress != null)
            {
                // This completion event is a fresh object, so it carries no progress counts or
                // error from the earlier events.
                BatchCopyProgressEventArgs eventargs = new BatchCopyProgressEventArgs();
                eventargs.ProgressText = "Completed batchcopy to phone ACDB.";
                eventargs.status = BatchCopyProgressEventArgs.PROGRESS_STATUS.PROGRESS_STAT_COMPLETE;
                m_batchCopyOnlineProgress(eventargs);
            }

            return result;
        }

        protected override void m_qactSessionManager_BatchCopyProgressEvent(BatchCopyProgressEventArgs eventArgs)
        {
            // Session manager progress events are passed to the same listener unchanged, and are
            // dropped when no listener is set.
            if (m_batchCopyOnlineProgress != null)
            {
                m_batchCopyOnlineProgress(eventArgs);
            }
        }
        #endregion
    }
}
