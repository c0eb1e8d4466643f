/*
 * Copies calibration payloads into the current session in batches and forwards name, index,
 * topology and file queries to m_qactSessionManager, turning each QSMResult into a QACTRESULT
 * where the method returns one. BatchSet has two paths. With a copy delegate, it walks the target
 * indices itself: it loads table definitions, resolves devices, picks the source payload, runs the
 * plugin special-case hook and writes each module through GetData and SetData, raising
 * BatchCopyProgressEvent as it goes. Without a delegate, it passes the whole batch to the session
 * manager and relays that manager's progress through m_qactSessionManager_BatchCopyProgressEvent.
 * GetIndexName and both GetTopologyDefinition overloads add fallbacks: codec XML nodes for block
 * and module names, and the opposite RX/TX device list for topologies.
 */
using System;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;

using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.Enums;

using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;


using QACT_v3.CodecPluginHost;
using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.FeaturePluginHost;
using ResourcesLibrary;
using VOLUME_MODULE_TYPE = obviro.mm.avt.FeaturePluginHost.VOLUME_MODULE_TYPE;

namespace obviro.mm.avt.QACT.Model
{
    public abstract partial class QACTModel : ICodecPluginDataProcessor
    {
        #region Batchcopy Vol v3_2

        /// <summary>
        /// Incorporated OEM special case handling v3_9
        /// </summary>
        public virtual QACTRESULT BatchSet(CopyModuleDataDelegate fpCopyModuleData, QACT_v3.BatchCopy.BatchCopyHeader bcHeader, BatchCopySourcePayload srcBCPayload, List<BatchCopyIndices> targetIndices)
        {
            // retVal starts as a new QACTRESULT and changes only when a step fails. In the
            // delegate path, a later module failure overwrites an earlier one, so the last failure
            // is what gets reported.
            QACTRESULT retVal = new QACTRESULT();

            List<DeviceProperties> usecaseDevList = null;
            // The device list is loaded once and searched by DeviceId for every target entry. It
            // is used only for AFE and VOICE tables.
            GetAllDeviceInfo(out usecaseDevList);

            // A non-null delegate selects the local per-module loop below. A null delegate sends
            // the whole batch to the session manager in the else branch.
            if (null != fpCopyModuleData)
            {
                //Prepare info for live progress report
                BatchCopyProgressEventArgs bcPE = new BatchCopyProgressEventArgs();
                // One args object, bcPE, is reused for the start, per-entry and completion events,
                // so subscribers receive the same instance with its fields changed between raises.
                if (null != BatchCopyProgressEvent)
                {
                    bcPE.ProgressMin = 0;
                    // Progress counts BatchCopyIndices entries, not modules. For example, 3
                    // entries with 10 secondary indices each report progress from 0 to 3.
                    bcPE.ProgressMax = targetIndices.Count;
                    bcPE.ProgressCurrent = 0;
                    bcPE.ProgressText = "Performing batchcopy to local session...";
                    bcPE.status = BatchCopyProgressEventArgs.PROGRESS_STATUS.PROGRESS_STAT_STARTED;
                    BatchCopyProgressEvent(bcPE);
                }

                //Perform batchcopy
                TableDefinition curTable = null;
                // A value of 0 means no table is loaded yet. A definition is fetched only when
                // TableID differs from the previous entry's, so for table IDs 5, 5, 7, 5 there are
                // three fetches.
                uint curTableID = 0;
                foreach (BatchCopyIndices bcIndices in targetIndices)
                {
                    if (curTableID == 0 || curTableID != bcIndices.TableID)
                    {
                        QSMResult qsmRetVal = m_qactSessionManager.GetOneTableDefinition(bcIndices.TableID, out curTable);
                        if (qsmRetVal.Code == QSM_RESULT.SUCCESS)
                        {
                            curTableID = bcIndices.TableID;
                        }
                        else
                        {
                            // A failed table lookup ends the whole batch at once. Entries already
                            // written stay written, and no completion event is raised.
                            retVal.SetResult(RESULT.FAILURE, "Unexpected failure!" + qsmRetVal.LogMessage);
                            return retVal;
                        }

                    }

                    DeviceProperties usecaseDev = null;
                    DeviceProperties rxDev = null;
                    DeviceProperties txDev = null;
                    List<uint> rxBlockIDs = null;
                    List<uint> txBlockIDs = null;

                    // Devices are resolved only for AFE and VOICE tables. For any other subsystem,
                    // all device references stay null, and so does activeDevDef later on.
                    if (curTable.SubSystem == SUBSYSTEM_CATEGORY.AFE)
                    {
                        bool found;
                        int idx;
                        // GetIndexSequence gives the position of the DEVICE index among the
                        // primary index values, and that position selects the device ID from
                        // PrimiaryIdx.IdxValueList.
                        curTable.GetIndexSequence(TABLE_INDEX.DEVICE, out found, out idx);
                        uint curDeviceID = bcIndices.PrimiaryIdx.IdxValueList[idx];
                        usecaseDev = usecaseDevList.Find(delegate(DeviceProperties p) { return p.DeviceId == curDeviceID; });
                    }
                    else if (curTable.SubSystem == SUBSYSTEM_CATEGORY.VOICE)
                    {
                        //Special case handling for VOC for RTC. Need to form a block list for processing.
                        //Get one device id from indices.
                        //Check type of table
                        //The block ids will be formed only if present in the list
                        // Block that are RX related: VPTxPreCopp, VPTxPostCopp, VPTxMixer
                        // Block that are TX related: VPRxPostCopp, VPRxPreCopp

                        bool found;
                        int idx;
                        // The RX device ID is read in the same way. Its voice topology ID is then
                        // used to fetch the RX COPP topology as an XML string.
                        curTable.GetIndexSequence(TABLE_INDEX.DEVICE_RX, out found, out idx);
                        uint rxDeviceId = bcIndices.PrimiaryIdx.IdxValueList[idx];
                        rxDev = usecaseDevList.Find(delegate(DeviceProperties p) { return p.DeviceId == rxDeviceId; });
                        uint rxTopologyId = rxDev.GetVoiceTopology().TopologyId;
                        string areaTopologyDef = null;
                        m_qactSessionManager.GetTopologyDefinition(AREA.VOICE_COPP_RX, rxTopologyId, out areaTopologyDef);

                        // Each Block element under the root that has an ID attribute adds its
                        // converted ID to the list; blocks without an ID are skipped. These lists
                        // later decide whether a module belongs to the RX or the TX device.
                        rxBlockIDs = new List<uint>();
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(areaTopologyDef);
                        foreach (XmlNode instChildNode in doc.DocumentElement.SelectNodes("Block"))
                        {
                            if (instChildNode.Attributes["ID"] != null)
                            {
                                rxBlockIDs.Add(ConverterUtils.ConvertIDStrToUInt32(instChildNode.Attributes["ID"].Value));
                            }
                        }

                        // The TX side repeats the RX steps with DEVICE_TX and VOICE_COPP_TX,
                        // reusing the same XmlDocument.
                        curTable.GetIndexSequence(TABLE_INDEX.DEVICE_TX, out found, out idx);
                        uint txDeviceId = bcIndices.PrimiaryIdx.IdxValueList[idx];
                        txDev = usecaseDevList.Find(delegate(DeviceProperties p) { return p.DeviceId == txDeviceId; });
                        uint txTopologyId = txDev.GetVoiceTopology().TopologyId;
                        m_qactSessionManager.GetTopologyDefinition(AREA.VOICE_COPP_TX, txTopologyId, out areaTopologyDef);
                        txBlockIDs = new List<uint>();
                        doc.LoadXml(areaTopologyDef);
                        foreach (XmlNode instChildNode in doc.DocumentElement.SelectNodes("Block"))
                        {
                            if (instChildNode.Attributes["ID"] != null)
                            {
                                txBlockIDs.Add(ConverterUtils.ConvertIDStrToUInt32(instChildNode.Attributes["ID"].Value));
                            }
                        }
                    }

                    // Holds the first non-empty hook report for this entry. It is passed to
                    // subscribers as the progress error text.
                    string hookResultReprt = "";
                    foreach (SecondaryIndices secIdx in bcIndices.secondaryIndices)
                    {
                        Indices usecaseIdx;
                        // Each secondary index set is merged with the entry's primary indices to
                        // address one module in curTable.
                        curTable.MergePrimaryAndSecondaryToIndices(bcIndices.PrimiaryIdx, secIdx, out usecaseIdx);
                        // The MODULE index value is the key into the source payload maps.
                        uint mid = usecaseIdx.IndicesList[TABLE_INDEX.MODULE];
                        byte[] sourcePayload = null;
                        Dictionary<uint, byte[]> sourcePayloadVol = null;
                        // Payload lookup depends on the volume type from the header. For VMT_NONE the
                        // source map is keyed by module ID. For audio or voice volume, one payload
                        // is picked per device further down. A module with no source entry is
                        // skipped.
                        if (bcHeader.volModuleType == VOLUME_MODULE_TYPE.VMT_NONE)
                        {
                            if (false == srcBCPayload.SourcePID_PayLoadMap.TryGetValue(mid, out sourcePayload))
                            {
                                continue;
                            }
                        }
                        else if (bcHeader.volModuleType == VOLUME_MODULE_TYPE.VMT_AUDIO || bcHeader.volModuleType == VOLUME_MODULE_TYPE.VMT_VOICE)
                        {
                            if (false == srcBCPayload.SourcePID_VolumeStep_PayLoadMap.TryGetValue(mid, out sourcePayloadVol))
                            {
                                continue;
                            }
                        }

                        //Determine the active device definition to use.
                        DeviceProperties activeDevDef = null;
                        TABLE_INDEX topologyIndicesType = TABLE_INDEX.UNKNOWN;
                        if (curTable.SubSystem == SUBSYSTEM_CATEGORY.AFE)
                        {
                            topologyIndicesType = TABLE_INDEX.DEVICE;
                            activeDevDef = usecaseDev;
                        }
                        else if (curTable.SubSystem == SUBSYSTEM_CATEGORY.VOICE)
                        {
                            // VOICE tables also key volume payloads by the DEVICE index. The RX or
                            // TX device is chosen by which topology's block list contains this
                            // module's BLOCK_ID. If both lists contain it, RX wins; if neither
                            // does, activeDevDef stays null.
                            topologyIndicesType = TABLE_INDEX.DEVICE;

                            if (rxBlockIDs.Contains(usecaseIdx.IndicesList[TABLE_INDEX.BLOCK_ID]))
                            {
                                activeDevDef = rxDev;
                            }
                            else if (txBlockIDs.Contains(usecaseIdx.IndicesList[TABLE_INDEX.BLOCK_ID]))
                            {
                                activeDevDef = txDev;
                            }
                        }

                        //Get target PID data
                        byte[] targetPayload = null;
                        // The target is read first for two reasons: the special-case hook edits it
                        // in place, and a target that cannot be read is not written at all. A
                        // failed read or write is kept in retVal, so a later module's success does
                        // not hide it.
                        QACTRESULT modRetVal = GetData(curTableID, usecaseIdx, out targetPayload, false);
                        // If GetData succeeds but returns a null payload, nothing is written and
                        // no failure is recorded, because modRetVal still holds success.
                        if (modRetVal.Result == RESULT.SUCCESS && targetPayload != null)
                        {
                            if (bcHeader.volModuleType == VOLUME_MODULE_TYPE.VMT_AUDIO || bcHeader.volModuleType == VOLUME_MODULE_TYPE.VMT_VOICE)
                            {
                                // For volume modules, the payload is picked by the device index
                                // value from this module's map. For example, with a map {0x10: a,
                                // 0x20: b} and device index 0x20, b is used. A device with no
                                // entry skips the module without writing and leaves retVal
                                // unchanged.
                                uint idxIntValue = usecaseIdx.IndicesList[topologyIndicesType];
                                if (false == sourcePayloadVol.TryGetValue(idxIntValue, out sourcePayload))
                                {
                                    continue;
                                }
                            }
                            //Perform hook if necessary
                            bcHeader.dstDevProperties = activeDevDef;
                            bcHeader.dstIndices = usecaseIdx.IndicesList;
                            string reportMsg = "";
                            // The hook may edit targetPayload in place through ref and returns
                            // whether it did. When it did, the edited target is written; otherwise
                            // the source payload is written unchanged.
                            bool targetPayloadUpdated = m_pluginBatchCopyManager.HandleBatchCopySpecialCase(fpCopyModuleData, bcHeader, sourcePayload, ref targetPayload, ref reportMsg);
                            if (targetPayloadUpdated ? true : false)
                            {
                                modRetVal = SetData(curTableID, usecaseIdx, targetPayload, false);
                            }
                            else
                            {
                                modRetVal = SetData(curTableID, usecaseIdx, sourcePayload, false);
                            }
                            // Only the first non-empty report per entry is kept; later reports for
                            // the same entry are dropped.
                            if (hookResultReprt == "" && reportMsg != "")
                            {
                                hookResultReprt = reportMsg;
                            }
                        }
                        // This catches both a failed GetData and a failed SetData for the module.
                        if (modRetVal.Result != RESULT.SUCCESS)
                        {
                            retVal = modRetVal;
                        }
                    }
                    if (null != BatchCopyProgressEvent)
                    {
                        // Progress advances once per entry after all its modules are processed,
                        // whether they were written, skipped or failed.
                        bcPE.ProgressCurrent += 1;
                        bcPE.status = BatchCopyProgressEventArgs.PROGRESS_STATUS.PROGRESS_STAT_IN_PROGRESS;
                        if (hookResultReprt != "")
                        {
                            bcPE.error = hookResultReprt;
                        }
                        BatchCopyProgressEvent(bcPE);
                    }
                }
                if (null != BatchCopyProgressEvent)
                {
                    bcPE.ProgressText = "Completed batchcopy to local session.";
                    bcPE.status = BatchCopyProgressEventArgs.PROGRESS_STATUS.PROGRESS_STAT_COMPLETE;
                    BatchCopyProgressEvent(bcPE);
                }
            }
            else
            {
                // The handler is attached only for this call and removed straight after, so
                // progress from the session manager goes through BatchCopyProgressEvent only while this batch runs.
                // The removal uses a new delegate of the same method and target, which the event
                // recognises as equal to the one added.
                m_qactSessionManager.BatchCopyProgressEvent += new QSMDelegateBatchCopyProgress(m_qactSessionManager_BatchCopyProgressEvent);
                // The session manager receives the full source payload, the header's index
                // type-value map and the source topology ID, and applies every target index
                // itself. This model does not call HandleBatchCopySpecialCase on this path.
                QSMResult retVal2 = m_qactSessionManager.BatchSet(srcBCPayload, bcHeader.IndexTypeValueMapList, bcHeader.SourceTopologyId, targetIndices);
                m_qactSessionManager.BatchCopyProgressEvent -= new QSMDelegateBatchCopyProgress(m_qactSessionManager_BatchCopyProgressEvent);
                // Only a non-success code is translated; its log message becomes the failure text.
                if (retVal2.Code != QSM_RESULT.SUCCESS)
                {
                    retVal.SetResult(RESULT.FAILURE, retVal2.LogMessage);
                }
            }
            return retVal;
        }

        /// <summary>
        /// This method will fwd to V3
        /// </summary>
        protected virtual void m_qactSessionManager_BatchCopyProgressEvent(BatchCopyProgressEventArgs eventArgs)
        {
            // Passes the session manager's progress args unchanged to this model's subscribers.
            // Nothing is raised when no subscriber is attached.
            if (null != BatchCopyProgressEvent)
            {
                BatchCopyProgressEvent(eventArgs);
            }
        }

        #endregion Batchcopy Vol v3_2

        public QSMResult GetDeviceName(List<uint> deviceIDList, ref Dictionary<uint, string> devIDNameMap)
        {
            // The caller's map is set to null before the call, so it is replaced by whatever the
            // session manager returns. The QSMResult is returned without translation.
            devIDNameMap = null;
            QSMResult retVal = m_qactSessionManager.GetDeviceName(deviceIDList, out devIDNameMap);
            return retVal;
        }

        public QSMResult GetIndexNameList(TABLE_INDEX indexType, ref Dictionary<uint, string> idxValueNameMap)
        {
            // Same pattern as GetDeviceName, keyed by index values of the given index type.
            idxValueNameMap = null;
            QSMResult retVal = m_qactSessionManager.GetIndexNameList(indexType, out idxValueNameMap);
            return retVal;
        }

        public QACTRESULT GetIndexValue(uint tblID, PrimaryIndices primaryIds, SecondaryIndices secIds, TABLE_INDEX idx, out uint idVal)
        {
            QACTRESULT retVal = new QACTRESULT();
            // idVal is filled directly by the session manager. A failure only marks retVal and
            // passes its log message through.
            QSMResult result = m_qactSessionManager.GetIndexValue(tblID, primaryIds, secIds, idx, out idVal);
            if (QSM_RESULT.SUCCESS != result.Code)
            {
                retVal.SetResult(RESULT.FAILURE, result.LogMessage);
            }
            return retVal;
        }

        #region public QACTRESULT GetIndexName(TABLE_INDEX indexType, uint IndexValue, out string indexName, bool isLongName = false)
        public QACTRESULT GetIndexName(TABLE_INDEX indexType, uint IndexValue, out string indexName, bool isLongName = false)
        {
            QACTRESULT retVal = new QACTRESULT();
            // The session manager is asked first. Only on failure, and only for BLOCK_ID and
            // MODULE, are the codec XML nodes searched for a name.
            QSMResult result = m_qactSessionManager.GetIndexName(indexType, IndexValue, out indexName, isLongName);
            if (QSM_RESULT.SUCCESS != result.Code)
            {
                if (indexType == TABLE_INDEX.BLOCK_ID)
                {
                    if (null != m_codecBlockListXmlNode)
                    {
                        // Finds the Block element whose ID attribute equals IndexValue in string
                        // form. Its name attribute becomes the result, and result is replaced with
                        // a fresh success so the earlier failure is cleared.
                        string xPath = ConverterUtils.GetXmlPath("Block", "ID", ConverterUtils.ConvertIDUInt32ToStr(IndexValue));
                        XmlNode blockNode = m_codecBlockListXmlNode.SelectSingleNode(xPath);
                        if (null != blockNode)
                        {
                            indexName = blockNode.Attributes["name"].Value;
                            result = new QSMResult();
                            result.LogSuccess();
                        }
                    }
                }
                else if (indexType == TABLE_INDEX.MODULE)
                {
                    if (null != m_codecInterfaceListXmlNode)
                    {
                        // Module names come from the INTERFACE element whose I_id attribute
                        // matches the module ID string.
                        string xPath = string.Format("INTERFACE[@I_id='{0}']", ConverterUtils.ConvertIDUInt32ToStr(IndexValue));
                        XmlNode interfaceNode = m_codecInterfaceListXmlNode.SelectSingleNode(xPath);
                        if (null != interfaceNode)
                        {
                            indexName = interfaceNode.Attributes["name"].Value;
                            result = new QSMResult();
                            result.LogSuccess();
                        }
                    }
                }
            }
            // result is checked again because a fallback may have replaced it. A failure is
            // reported only when both the session manager and any fallback fail.
            if (QSM_RESULT.SUCCESS != result.Code)
            {
                retVal.SetResult(RESULT.FAILURE, result.LogMessage);
            }
            return retVal;
        }
        #endregion

            #region public QSMResult GetVolumeModuleType(uint MID, uint TableID, ref VOLUME_MODULE_TYPE volumeModuleType)
        public QSMResult GetVolumeModuleType(uint MID, uint TableID, ref VOLUME_MODULE_TYPE volumeModuleType)
        {
            // volumeModuleType defaults to VMT_NONE before the call, so the caller has a defined
            // value even if the session manager's out value is not meaningful on failure.
            volumeModuleType = VOLUME_MODULE_TYPE.VMT_NONE;
            // this method dosen't have codec specifc handeling. thus directrely called with
            // QACTSession manager.
            QSMResult retVal = m_qactSessionManager.GetVolumeModuleType(MID, TableID, out volumeModuleType);
            return retVal;
        }

        #endregion
        
        #region public QACTRESULT GetAlgorithmBlockDefinitionRTC(uint mID, out DIRECTION dir, out IList<uint> pidList)
        public QACTRESULT GetAlgorithmBlockDefinitionRTC(uint mID, out DIRECTION dir, out IList<uint> pidList)
        {
            QACTRESULT retVal = new QACTRESULT();
            // Returns the RTC/RTM parameter list and direction for a module, without instance or
            // topology context.
            QSMResult result = m_qactSessionManager.GetParamListForModule(CALIBRATION_MODE.CM_RTCRTM, mID, out dir, out pidList);
            if (QSM_RESULT.SUCCESS != result.Code)
            {
                retVal.SetResult(RESULT.FAILURE, result.LogMessage);
            }
            return retVal;
        }
        #endregion

        #region public QACTRESULT GetAlgorithmBlockDefinitionRTC(uint mID, uint instaceId, uint topologyId, out DIRECTION dir, out IList<uint> pidList)

        public QACTRESULT GetAlgorithmBlockDefinitionRTC(uint mID, uint instaceId, uint topologyId, out DIRECTION dir, out IList<uint> pidList)
        {
            QACTRESULT retVal = new QACTRESULT();
            // This overload also passes the instance and topology IDs, so the session manager can
            // resolve the parameter list for a specific module instance.
            QSMResult result = m_qactSessionManager.GetParamListForModule(CALIBRATION_MODE.CM_RTCRTM, mID, instaceId, topologyId, out dir, out pidList);
            if (QSM_RESULT.SUCCESS != result.Code)
            {
                retVal.SetResult(RESULT.FAILURE, result.LogMessage);
            }
            return retVal;
        }
        #endregion

        #region public virtual QACTRESULT SetData(uint tblID, Indices allIndices, byte[] payload, bool printLogs = true)
        /// <summary>
        /// This method is virtual, and BatchSet calls it for every module it writes, so an override
        /// changes how the per-module write is done.
        /// </summary>
        public virtual QACTRESULT SetData(uint tblID, Indices allIndices, byte[] payload, bool printLogs = true)
        {
            QACTRESULT retVal = new QACTRESULT();
            QSMResult result = m_qactSessionManager.SetData(tblID, allIndices, payload, false);
            if (QSM_RESULT.SUCCESS != result.Code)
            {
                // A failure carries the session manager's log message; success returns the
                // unchanged retVal.
                retVal.SetResult(RESULT.FAILURE, result.LogMessage);
                return retVal;
            }
            return retVal;
        }
        #endregion SetData

        #region GetIndexName

        #region public QACTRESULT GetIndexName(TABLE_INDEX indexType, uint IndexValue, out string indexName)
        public QACTRESULT GetIndexName(TABLE_INDEX indexType, uint IndexValue, out string indexName)
        {
            QACTRESULT retVal = new QACTRESULT();
            // This overload always asks for the short name and has no codec XML fallback, unlike
            // the overload that takes isLongName.
            QSMResult result = m_qactSessionManager.GetIndexName(indexType, IndexValue, out indexName, false);
            if (QSM_RESULT.SUCCESS != result.Code)
            {
                retVal.SetResult(RESULT.FAILURE, result.LogMessage);
            }
            return retVal;
        }
        #endregion

        #endregion GetIndexName

        public QACTRESULT GetModuleName(uint tblID, Indices idx, out string modName)
        {
            QACTRESULT retVal = new QACTRESULT();
            // modName is cleared before the call so the out parameter is always assigned.
            modName = null;
            QSMResult result = m_qactSessionManager.GetModuleName(tblID, idx, out modName);
            if (QSM_RESULT.SUCCESS != result.Code)
            {
                retVal.SetResult(RESULT.FAILURE, result.LogMessage);
            }
            return retVal;
        }

        /// <summary>
        /// Gives the acdb file information.
        /// </summary>
        /// <param name="acdbFileInfoList">The acdb file info list.</param>
        /// <returns>Result</returns>
        public QACTRESULT GetACDBFilesInfo(out List<IACDBFileInfo> acdbFileInfoList)
        {
            QACTRESULT retVal = new QACTRESULT();
            acdbFileInfoList = null;
            
            // The file info list comes straight from the session manager. A failure only marks
            // retVal.
            QSMResult queryRetVal = m_qactSessionManager.GetACDBFilesInfo(out acdbFileInfoList);
            if (queryRetVal.Code != QSM_RESULT.SUCCESS)
            {
                retVal.SetResult(RESULT.FAILURE, queryRetVal.LogMessage);
            }
            return retVal;
        }        
        /// <summary>
        /// Gets the codec name from the session manager.
        /// </summary>
        /// <param name="codecName"> codec name from QSM</param>
        /// <returns>Result</returns>
        public QACTRESULT GetCodecName(out String codecName)
        {
            QACTRESULT retVal = new QACTRESULT();
            codecName = null;
            // The codec name is cleared first and then set by the session manager's out parameter.
            QSMResult queryRetVal = m_qactSessionManager.GetCodecName(out codecName);
            if (queryRetVal.Code != QSM_RESULT.SUCCESS)
            {
                retVal.SetResult(RESULT.FAILURE, queryRetVal.LogMessage);
            }
            return retVal;
        }
        
        public QACTRESULT GetOpenedFilesList(out List<QSMFileTypeInfo> acdbFileInfoList)
        {
            QACTRESULT retVal = new QACTRESULT();
            // The session manager's out list goes straight to the caller. On failure, the message
            // is prefixed to identify the query.
            QSMResult queryRetVal = m_qactSessionManager.GetOpenedFilesList(out acdbFileInfoList);
            if (queryRetVal.Code != QSM_RESULT.SUCCESS)
            {
                retVal.SetResult(RESULT.FAILURE, "Error getting session files list: " + queryRetVal.LogMessage);
            }
            return retVal;
        }

        public QACTRESULT GetSessionFileList(out List<QSMFileTypeInfo> acdbFileInfoList)
        {
            QACTRESULT retVal = new QACTRESULT();
            // Same as GetOpenedFilesList, but for the session file list, with the same message
            // prefix.
            QSMResult queryRetVal = m_qactSessionManager.GetSessionFileList(out acdbFileInfoList);
            if (queryRetVal.Code != QSM_RESULT.SUCCESS)
            {
                retVal.SetResult(RESULT.FAILURE, "Error getting session files list: " + queryRetVal.LogMessage);
            }
            return retVal;
        }

        public QACTRESULT GetTopologyDefinition(uint DeviceID, AREA area, uint topologyID, out XmlNode xmlTopologyDef)
        {
            QACTRESULT retVal = new QACTRESULT();
            string strTopologyDef = "";
            // This is the device-specific lookup. On failure, only DEVICE_RX_LIST and
            // DEVICE_TX_LIST are retried with the opposite list; for example, a failed RX lookup
            // retries TX with the same device and topology IDs.
            QSMResult qsmRetVal = m_qactSessionManager.GetTopologyDefinition(DeviceID, area, topologyID, out strTopologyDef);
            if (qsmRetVal.Code == QSM_RESULT.SUCCESS)
            {
                XmlDocument docInst = new XmlDocument();
                // The topology string is parsed, and its root element is handed to the caller.
                docInst.LoadXml(strTopologyDef);
                xmlTopologyDef = docInst.DocumentElement;
            }
            else
            {
                if (area == AREA.DEVICE_RX_LIST || area == AREA.DEVICE_TX_LIST)
                {
                    AREA oppositeArea = AREA.DEVICE_TX_LIST;
                    if (area == AREA.DEVICE_TX_LIST)
                    {
                        oppositeArea = AREA.DEVICE_RX_LIST;
                    }
                    qsmRetVal = m_qactSessionManager.GetTopologyDefinition(DeviceID, oppositeArea, topologyID, out strTopologyDef);
                    if (qsmRetVal.Code == QSM_RESULT.SUCCESS)
                    {
                        XmlDocument docInst = new XmlDocument();
                        docInst.LoadXml(strTopologyDef);
                        xmlTopologyDef = docInst.DocumentElement;
                    }
                    else
                    {
                        retVal.SetResult(RESULT.FAILURE, "Error getting topology definition: " + qsmRetVal.LogMessage);
                        xmlTopologyDef = null;
                    }
                }
                else
                {
                    // Any area other than the two device lists fails with this fixed message,
                    // replacing the session manager's own message.
                    retVal.SetResult(RESULT.FAILURE, "Error: Invalid area provided.");
                    xmlTopologyDef = null;
                }
            }
            return retVal;
        }

        public QSMResult GetTopologyDefinition(AREA area, uint topologyID, out XmlNode xmlTopologyDef)
        {
            string strTopologyDef = "";
            // This overload has no device ID and returns the QSMResult directly instead of a
            // QACTRESULT.
            QSMResult qsmRetVal = m_qactSessionManager.GetTopologyDefinition(area, topologyID, out strTopologyDef);
            if (qsmRetVal.Code == QSM_RESULT.SUCCESS)
            {
                XmlDocument docInst = new XmlDocument();
                docInst.LoadXml(strTopologyDef);
                xmlTopologyDef = docInst.DocumentElement;
            }
            else
            {
                if (area == AREA.DEVICE_RX_LIST || area == AREA.DEVICE_TX_LIST)
                {
                    AREA oppositeArea = AREA.DEVICE_TX_LIST;
                    if (area == AREA.DEVICE_TX_LIST)
                    {
                        oppositeArea = AREA.DEVICE_RX_LIST;
                    }
                    QSMResult retVal = m_qactSessionManager.GetTopologyDefinition(oppositeArea, topologyID, out strTopologyDef);
                    if (retVal.Code == QSM_RESULT.SUCCESS)
                    {
                        XmlDocument docInst = new XmlDocument();
                        docInst.LoadXml(strTopologyDef);
                        xmlTopologyDef = docInst.DocumentElement;
                    }
                    else
                    {
                        xmlTopologyDef = null;
                    }
                    // The retry's result replaces the first one, so a successful fallback is
                    // reported as success. A failed retry reports the retry's message, with a null
                    // node.
                    qsmRetVal = retVal;
                }
                else
                {
                    // For areas other than the device lists, the original failure is returned with
                    // a null node.
                    xmlTopologyDef = null;
                }
            }
            return qsmRetVal;
        }
    }
}
