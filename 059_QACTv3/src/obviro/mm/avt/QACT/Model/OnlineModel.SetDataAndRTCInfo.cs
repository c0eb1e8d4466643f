/*
 * Writes calibration table data to a connected target and keeps the session's copy and a cache of
 * target-side values (m_heapData) consistent with those writes. SetData resolves indices to raw ID
 * sets, writes each set to the target, then drops the matching cache entries before recording the
 * change in the session. On save, the cache is flushed into the session manager before the base
 * save runs. The rest manages real-time calibration: starting and stopping DSP calibration,
 * forwarding session-info events, checking RTM log-code support, converting RTC handles to XML,
 * and building module XML for POPP nodes from topology definitions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Text;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.QACT.Controller;
using ResourcesLibrary;
using System.Windows.Controls;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.Enums;

namespace obviro.mm.avt.QACT.Model
{
    public partial class OnlineModel : QACTModel, IOnlineModel
    {
        #region IQACTModel Members

        /// <summary>
        /// Resolves the indices to one raw ID array per instance and writes the same payload to the
        /// target for each array in turn. Only if every write succeeds does it clear the cached
        /// copies and record the data in the session through base.SetData. Otherwise the target
        /// error is translated into a QACT error code.
        /// </summary>
        public override QACTRESULT SetData(uint tblID, Indices allIndices, Byte[] payload, bool printLogs = true)
        {
            QACTRESULT qactResult = new QACTRESULT();
            StringBuilder strDesc = new StringBuilder();

            PrimaryIndices primaryIdx;
            SecondaryIndices secondaryIdx;
            List<uint[]> RawIDsList;
            // If index resolution fails, nothing is sent to the target and the session manager's
            // message is returned.
            QSMResult qsmResult = m_qactSessionManager.GetRawIdsFromIndices(tblID, allIndices, out primaryIdx, out secondaryIdx, out RawIDsList);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                qactResult.SetResult(RESULT.FAILURE, qsmResult.LogMessage);
                return qactResult;
            }

            // Starts as a failure so that an empty RawIDsList reports "No RawIDs found" instead of
            // reporting success.
            CPResult cpResult = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_GENERAL_FAILURE,
                    "No RawIDs found during 'SetData' operation");
            foreach (uint[] rawIDs in RawIDsList)
            {
                if (printLogs)
                {
                    strDesc.Append("Set data online for ");
                    foreach (uint rawID in rawIDs)
                    {
                        strDesc.Append("[" + rawID.ConvertIDUInt32ToStr() + "] ");
                    }
                    strDesc.AppendLine();
                }

                // A failure stops the loop, so later arrays are not written, and arrays already
                // written stay on the target; nothing here undoes them.
                cpResult = m_TargetCommunicator.SetACDBData(tblID, rawIDs, payload);
                if (cpResult.Code != CPResult.CP_RESULT.TC_SUCCESS)
                {
                    break;
                }
            }

            // cpResult holds the result of the last write attempted. For example, with three
            // arrays where the second fails, the loop breaks with that failure, and neither the
            // cache nor the session is touched.
            if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                // Cache entries are removed first because SetHeapCacheToACDB writes every cached
                // payload into the session on save, which would put the older cached value back
                // over the one just set.
                RemoveFromHeapCache(tblID, primaryIdx, RawIDsList);
                qactResult = base.SetData(tblID, allIndices, payload);
            }
            else
            {
                // The caller receives a QACT error code together with the target's own description
                // of the failure.
                ERROR_CODE translatedRes = TranslateErrorCodeCPResultToQACTResult(cpResult.Code);
                qactResult.SetResult(RESULT.FAILURE, translatedRes, cpResult.Description);
            }

            return qactResult;
        }

        #endregion

        /// <summary>
        /// Sends one raw index array straight to the target, with no index resolution, no cache
        /// removal and no session update; a failure returns the target's description.
        /// </summary>
        public QACTRESULT SetDeltaFileData(uint tblID, uint [] indices, Byte[] payload)
        {
            QACTRESULT qactResult = new QACTRESULT();
            CPResult cpResult = m_TargetCommunicator.SetACDBData(tblID, indices, payload);
            if (cpResult.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                qactResult.SetResult(RESULT.FAILURE, cpResult.Description);
                return qactResult;
            }

            return qactResult;
        }

        /// <summary>
        /// The cache is nested as table ID, then primary indices, then IndexIds, then payload. Only
        /// entries under the given primaryIdx are removed, each keyed by an IndexIds built from one
        /// raw ID array. A missing table, primary index or entry is skipped without error.
        /// </summary>
        private void RemoveFromHeapCache(uint tblID, PrimaryIndices primaryIdx, List<uint[]> RawIDsList)
        {
            if (m_heapData.ContainsKey(tblID))
            {
                Dictionary<PrimaryIndices, Dictionary<IndexIds, byte[]>> tblData = m_heapData[tblID];
                if (tblData.ContainsKey(primaryIdx))
                {
                    foreach (uint[] rawIDs in RawIDsList)
                    {
                        IndexIds tempIndexId = new IndexIds(rawIDs);
                        if (tblData[primaryIdx].ContainsKey(tempIndexId))
                        {
                            tblData[primaryIdx].Remove(tempIndexId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes every cached payload into the calibration database through the session manager,
        /// then empties the cache. Returns false, and keeps the cache, when an entry was not stored.
        /// </summary>
        private bool SetHeapCacheToACDB()
        {
            // A null cache means there is nothing to store, so the call counts as success.
            if (m_heapData == null)
            {
                return true;
            }
            bool allStored = true;

            Dictionary<PrimaryIndices, Dictionary<IndexIds, byte[]>> tableData;
            List<SecondaryIndices> lstSecondaryIndexes;

            foreach (uint tblID in m_heapData.Keys)
            {
                tableData = m_heapData[tblID];

                foreach (PrimaryIndices primIdx in tableData.Keys)
                {
                    m_qactSessionManager.GetSecondaryIndicesList(tblID, primIdx, out lstSecondaryIndexes);
                    
                    Dictionary<IndexIds, byte[]> instanceDataList = tableData[primIdx];
                    foreach (IndexIds currIndexIdObj in instanceDataList.Keys)
                    {
                        byte[] payload = instanceDataList[currIndexIdObj];
                        SecondaryIndices lstSecondaryIndices = null;
                        // The raw IDs are mapped back to secondary indices. An entry that maps to
                        // null is skipped without counting as a failure, so it is discarded with
                        // the rest when the cache is cleared.
                        m_qactSessionManager.GetSecondaryIndicesFromRawIds(tblID, currIndexIdObj.Ids, primIdx, out lstSecondaryIndices);
                        if (lstSecondaryIndices != null)
                        {
                            // Stores into the session through the session manager, not on the
                            // target; this is what makes cached values part of the saved file.
                            QSMResult res = m_qactSessionManager.SetData(tblID, primIdx, lstSecondaryIndices, payload);
                            if (res.Code != QSM_RESULT.SUCCESS)
                            {
                                Logger.Instance.LogEx(LogMsgTypes.Error, ModelLogTag, "Error setting heap data", primIdx.ToString() + " " + lstSecondaryIndices.ToString());
                                allStored = false;
                            }
                        }
                    }
                }
            }

            // The cache is cleared only when every entry was stored. Otherwise it is kept, so the
            // values that failed to store are not lost, and the save reports the failure.
            if (allStored)
            {
                m_heapData.Clear();
            }
            return allStored;
        }

        public override QACTRESULT IsSessionModified(out bool fileIsModified, out bool doesHeapDataExists)
        {
            // fileIsModified comes from the base class unchanged, but doesHeapDataExists is
            // recomputed here. It becomes true only when some primary-index bucket holds at least
            // one entry, so a cache with empty buckets counts as having no heap data.
            QACTRESULT qactResult = base.IsSessionModified(out fileIsModified, out doesHeapDataExists);

            doesHeapDataExists = false;

            foreach (uint tblID in m_heapData.Keys)
            {
                Dictionary<PrimaryIndices, Dictionary<IndexIds, byte[]>> tableData = m_heapData[tblID];

                foreach (PrimaryIndices primIdx in tableData.Keys)
                {
                    if (tableData[primIdx].Count > 0)
                    {
                        doesHeapDataExists = true;
                        // Leaves the inner loop on the first non-empty bucket; the check below
                        // then leaves the outer loop too.
                        break;
                    }
                }
                if (doesHeapDataExists)
                {
                    break;
                }
            }

            return qactResult;
        }

        public override QACTRESULT SaveFile()
        {
            // The cache is flushed before the base save so the cached values are included in what
            // is written. A cache failure is reported only when the base save succeeded, so a base
            // failure keeps its own code and message.
            bool heapStored = SetHeapCacheToACDB();
            QACTRESULT result = base.SaveFile();
            if (!heapStored && result.Result == RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_SAVE, "Failed to store the phone heap data in the session.");
            }
            return result;
        }

        public override QACTRESULT SaveFileAs(List<QSMFileTypeInfo> lstModifiedFiles, bool saveAsAligned, List<QSMFileTypeInfo> deletedFileList)
        {
            // Same order and error precedence as SaveFile, but a cache failure is reported with
            // FAILED_SAVE_AS.
            bool heapStored = SetHeapCacheToACDB();
            QACTRESULT result = base.SaveFileAs(lstModifiedFiles, saveAsAligned, deletedFileList);
            if (!heapStored && result.Result == RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_SAVE_AS, "Failed to store the phone heap data in the session.");
            }
            return result;
        }

        /// <summary>
        /// Backing delegate for BatchCopyOnlineProgressEvent; the explicit add and remove accessors
        /// combine handlers into this field and take them out again.
        /// </summary>
        private QSMDelegateBatchCopyProgress m_batchCopyOnlineProgress;

        public event QSMDelegateBatchCopyProgress BatchCopyOnlineProgressEvent
        {
            add { m_batchCopyOnlineProgress += value; }
            remove { m_batchCopyOnlineProgress -= value; }
        }

        /// <summary>
        /// Asks the target to verify RTM support only when Utils.LogCodesSupportStatus has no entry
        /// for the log code or records it as unsupported. A code already marked supported returns
        /// the default result without contacting the target. A rejected request removes the handler
        /// again. An invalid-command reply becomes a success with a warning, and any other error
        /// becomes a failure.
        /// </summary>
        public QACTRESULT InitRTMInfo()
        {
            QACTRESULT ret = new QACTRESULT();
            const short rtmLogCode = 0x184B;
            if (!Utils.LogCodesSupportStatus.ContainsKey(rtmLogCode) || !Utils.LogCodesSupportStatus[rtmLogCode])
            {
                // The handler is attached before the request so a verification result reported
                // during the call is not missed.
                m_TargetCommunicator.OnRTMSupportVerified += m_TargetCommunicator_OnRTMSupportVerified;
                CPResult cpRes = m_TargetCommunicator.VerifyRTMSupport(rtmLogCode);
                if (cpRes.Code != CPResult.CP_RESULT.TC_SUCCESS)
                {
                    m_TargetCommunicator.OnRTMSupportVerified -= m_TargetCommunicator_OnRTMSupportVerified;
                    if (cpRes.Code == CPResult.CP_RESULT.TC_INVALID_COMMAND)
                    {
                        ret.SetResult(RESULT.SUCCESS_WITH_WARNING, "RTM support not exists.");
                        Logger.Instance.LogEx(LogMsgTypes.Warning, ModelLogTag, "RTM support not exists.", cpRes.Description, Logger.Instance.MainLogControlId);
                    }
                    else
                    {
                        ret.SetResult(RESULT.FAILURE, "Failed to verify RTM support");
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Replaces any earlier entry for the log code, because Dictionary.Add throws on a
        /// duplicate key. It then detaches itself, so each InitRTMInfo request records exactly one
        /// result.
        /// </summary>
        void m_TargetCommunicator_OnRTMSupportVerified(object sender, CPRTMSupportVerifiedEventArg e)
        {
            if (Utils.LogCodesSupportStatus.ContainsKey(e.LogCode))
            {
                Utils.LogCodesSupportStatus.Remove(e.LogCode);
            }
            Utils.LogCodesSupportStatus.Add(e.LogCode, e.IsRTMSupported);
            m_TargetCommunicator.OnRTMSupportVerified -= m_TargetCommunicator_OnRTMSupportVerified;
        }

        /// <summary>
        /// Session-info forwarding is attached only after the target starts calibration. The
        /// returned result is then InitRTMInfo's, so a failed RTM check is reported as failure even
        /// though calibration has started.
        /// </summary>
        public QACTRESULT StartDspCalibration()
        {
            QACTRESULT ret = new QACTRESULT();

            // starting RTC
            CPResult cpRes = m_TargetCommunicator.StartDSPCalibration();
            if (cpRes.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                ret.SetResult(RESULT.FAILURE, "Error starting DSP calibration.");
            }
            else
            {
                m_TargetCommunicator.OnRTCSessionInfoChanged += m_TargetCommunicator_OnRTCSessionInfoChanged;
                ret = InitRTMInfo();
            }

            return ret;
        }

        /// <summary>
        /// The forwarding handler is detached only when the target reports a successful stop; a
        /// failed stop leaves it attached.
        /// </summary>
        public QACTRESULT StopDspCalibration()
        {
            QACTRESULT ret = new QACTRESULT();
            CPResult cpRes = m_TargetCommunicator.StopDSPCalibration();
            if (cpRes.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                ret.SetResult(RESULT.FAILURE, "Error stopping DSP calibration.");
            }
            else
            {
                m_TargetCommunicator.OnRTCSessionInfoChanged -= m_TargetCommunicator_OnRTCSessionInfoChanged;
            }
            return ret;
        }

        /// <summary>
        /// Re-raises the target's session-info event with this model as sender; the null check
        /// covers the case of no subscribers.
        /// </summary>
        void m_TargetCommunicator_OnRTCSessionInfoChanged(object sender, CPRTCSessionInfoEventArg e)
        {
            if (OnRTCSessionInfoChanged != null)
            {
                OnRTCSessionInfoChanged(this, e);
            }
        }

        /// <summary>
        /// Both out values are set to null first, then filled by the target call. A failure is
        /// reported as FAILED_TO_GET_RTC_VERS with the target's description.
        /// </summary>
        public QACTRESULT GetRTCInfo(out TCVersionInfo DSPRTCVersion, out RTCSessionHandlesBase rtHandles)
        {
            QACTRESULT ret = new QACTRESULT();
            DSPRTCVersion = null;
            rtHandles = null;
            CPResult cpRes = m_TargetCommunicator.GetRTHandlesAnyVersion(out DSPRTCVersion, out rtHandles);
            if (cpRes.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                ret.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_TO_GET_RTC_VERS, cpRes.Description);
            }
            return ret;
        }

        /// <summary>
        /// Fetches RTC handles from the target, serialises them to an XML string, and converts that
        /// string into rtcInfoXml. A null node forces a failure result, whatever the conversion
        /// itself returned.
        /// </summary>
        public QACTRESULT GetRTCInfo(ref XmlNode rtcInfoXml)
        {
            QACTRESULT res = new QACTRESULT();

            TCVersionInfo versionInfo = null;
            RTCSessionHandlesBase rtHandles = null;

            CPResult cpRes = m_TargetCommunicator.GetRTHandlesAnyVersion(out versionInfo, out rtHandles);
            if (cpRes.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                string tcRtcInfo = rtHandles.GetXMLFormat();
                res = GetRTCInfoFromTCXml(versionInfo, tcRtcInfo, ref rtcInfoXml);
                if (rtcInfoXml == null)
                {
                    res.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_TO_GET_RTCINFO, "Failed to query RTC information.");
                }
            }
            else
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_TO_GET_RTC_VERS, cpRes.Description);
            }
            return res;
        }

        /// <summary>
        /// Runs the same conversion on a version and XML string supplied by the caller, without
        /// contacting the target; a null node again forces failure.
        /// </summary>
        public QACTRESULT GetRTCInfo(TCVersionInfo versionInfo, string tcRtcInfo, ref XmlNode rtcInfoXml)
        {
            QACTRESULT res = new QACTRESULT();

            res = GetRTCInfoFromTCXml(versionInfo, tcRtcInfo, ref rtcInfoXml);
            if (rtcInfoXml == null)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_TO_GET_RTCINFO, "Failed to query RTC information.");
            }

            return res;
        }

        /// <summary>
        /// Hands the request to the codec plugin host, which supplies the register tuning control.
        /// </summary>
        public QACTRESULT GetAdieRtcUserControl(out Control control)
        {
            return m_codecPluginHost.GetRegisterTuningControl(out control);
        }

        /// <summary>
        /// Maps the area group to a list of areas and tries them in order, stopping at the first
        /// success. For example, AUDIO_POPP tries AUDIO_POPP_RX and then AUDIO_POPP_TX only if RX
        /// fails. With a DeviceID, the device-specific lookup is used for each area.
        /// </summary>
        private QSMResult GetTopologyDefinitionRTC(uint? DeviceID, AREA_GROUP areaGroup, uint topologyID, 
            out XmlNode xmlTopologyDef)
        {
            QSMResult res = null;
            xmlTopologyDef = null;
            List<AREA> lstAreas = null;
            switch (areaGroup)
            {
                case AREA_GROUP.AUDIO_POPP:
                    lstAreas = new List<AREA>() { AREA.AUDIO_POPP_RX, AREA.AUDIO_POPP_TX };
                    break;
                case AREA_GROUP.CAPI_STREAM:
                    lstAreas = new List<AREA>() { AREA.CAPI_V2_STREAM_RX, AREA.CAPI_V2_STREAM_TX };
                    break;
                case AREA_GROUP.VOICE_COPP:
                    lstAreas = new List<AREA>() { AREA.VOICE_COPP_RX, AREA.VOICE_COPP_TX };
                    break;
                case AREA_GROUP.VOICE_POPP:
                    lstAreas = new List<AREA>() { AREA.VOICE_POPP };
                    break;
                case AREA_GROUP.ADSP_VOCVOL:
                    lstAreas = new List<AREA>() { AREA.VOC_VOLUME_CONTROL, AREA.VOC_VOLUME_TIMING };
                    break;
                case AREA_GROUP.ADSP_VOICE_PROCESSING:
                    lstAreas = new List<AREA>() { AREA.VOCVOICE_VP3 };
                    break;
            }

            foreach (AREA area in lstAreas)
            {
                if (DeviceID == null)
                {
                    res = GetTopologyDefinition(area, topologyID, out xmlTopologyDef);
                }
                else
                {
                    QACTRESULT qactRes = GetTopologyDefinition(DeviceID.Value, area, topologyID, out xmlTopologyDef);
                    if (qactRes.Result == RESULT.SUCCESS)
                    {
                        res.LogSuccess();
                    }
                }
                // xmlTopologyDef and res keep the values from the last area tried, so when every
                // area fails the caller gets the last failure.
                if (res.Code == QSM_RESULT.SUCCESS)
                {
                    break;
                }
            }
            return res;
        }

        /// <summary>
        /// Finds a topology definition for the POPP node and appends one element per module that
        /// has interfaces. Each module element holds AB_VIEW, DATA_VIEW and Interface children.
        /// Afterwards the node's TopID is set to the topology found, and its name gets the topology
        /// name added.
        /// </summary>
        private void AppendPOPPModulesXmlForAudioOrVoice(bool isAudio, ref XmlNode poppXmlNode)
        {
            bool instanceIdsSupported = false;
            m_qactSessionManager.IsInstanceIdsSupported(out instanceIdsSupported);
            bool procIdSupported = false;
            m_qactSessionManager.ProcIDSupported(out procIdSupported);

            uint defAudioTopoId = 0x10BE4;
            uint defVoiceTopologyId = 3;

            // Only for audio does a non-empty TopID attribute on the node replace the default
            // topology ID; voice always uses its fixed default.
            if (isAudio && poppXmlNode.Attributes["TopID"] != null && poppXmlNode.Attributes["TopID"].Value != "")
            {
                defAudioTopoId = poppXmlNode.Attributes["TopID"].Value.ConvertStringToUI32();
            }

            uint defTopologyId = isAudio ? defAudioTopoId : defVoiceTopologyId;

            try
            {
                XmlNode topoNode = null;
                GetTopologyDefinitionRTC(null,
                        isAudio ? AREA_GROUP.VOICE_COPP : AREA_GROUP.VOICE_POPP,
                        defTopologyId, out topoNode);

                // Audio retries once with a second fixed topology ID; voice has no retry, so a
                // missing topology leaves the node unchanged.
                if (topoNode == null)
                {
                    if (isAudio)
                    {
                        defTopologyId = 0x10C68;
                        GetTopologyDefinitionRTC(null, AREA_GROUP.VOICE_COPP, defTopologyId, out topoNode);
                    }
                }

                if (topoNode != null)
                {
                    string TopologyName = topoNode.Attributes["name"].Value;
                    XmlDocument xmlDoc = poppXmlNode.OwnerDocument;
                    foreach (XmlNode modDef in topoNode)
                    {
                        XmlElement modElement = xmlDoc.CreateElement(modDef.Name);

                        modElement.SetAttribute("ID", modDef.Attributes["ID"].Value);
                        modElement.SetAttribute("name", modDef.Attributes["name"].Value);

                        uint M_id = modDef.Attributes["ID"].Value.ConvertIDStrToUInt32();
                        IList<uint> iIds = null;
                        DIRECTION moduleOrient = DIRECTION.UNKNOWN;

                        // The instance-specific lookup runs only when both instance IDs and proc
                        // IDs are supported and the module has an instance_id attribute; otherwise
                        // the lookup uses the module ID alone.
                        if (instanceIdsSupported && procIdSupported && modDef.Attributes["instance_id"] != null)
                        {
                            uint instId = modDef.Attributes["instance_id"].Value.ConvertIDStrToUInt32();
                            GetAlgorithmBlockDefinitionRTC(M_id, instId, defTopologyId, out moduleOrient, out iIds);
                        }
                        else
                        {
                            GetAlgorithmBlockDefinitionRTC(M_id, out moduleOrient, out iIds);
                        }

                        // A module whose lookup returns no interface list is left out entirely, so
                        // the node gets elements only for modules with a known definition.
                        if (iIds != null)
                        {
                            modElement.SetAttribute("type", moduleOrient.ToString());
                            // The module is marked for the basic view when it carries inBasicView
                            // itself or the whole topology carries NewAdded.
                            if (modDef.Attributes["inBasicView"] != null || topoNode.Attributes["NewAdded"] != null)
                            {
                                modElement.SetAttribute("inBasicView", "true");
                            }

                            if (modDef.Attributes["instance_id"] != null)
                            {
                                modElement.SetAttribute("instance_id", modDef.Attributes["instance_id"].Value);
                                modElement.SetAttribute("paraentTopologyId", defTopologyId.ConvertIDUInt32ToStr());
                            }

                            XmlElement abElement = xmlDoc.CreateElement("AB_VIEW");
                            XmlElement dataElement = xmlDoc.CreateElement("DATA_VIEW");
                            abElement.AppendChild(dataElement);
                            foreach (uint iId in iIds)
                            {
                                XmlElement iElement = xmlDoc.CreateElement("Interface");
                                iElement.SetAttribute("I_id", iId.ConvertIDUInt32ToStr());
                                dataElement.AppendChild(iElement);
                            }

                            // The AB_VIEW subtree, with one Interface entry per interface ID, is
                            // copied in deeply under the module before the module is added to the
                            // POPP node.
                            modElement.AppendChild(xmlDoc.ImportNode(abElement, true));
                            poppXmlNode.AppendChild(modElement);
                        }
                    }

                    (poppXmlNode as XmlElement).SetAttribute("TopID", topoNode.Attributes["ID"].Value);
                    // TopID is overwritten with the ID of the topology actually found, which may
                    // be the audio fallback. The name becomes the old name plus "_" plus the
                    // topology name; for example, "Rx" and "Speaker" give "Rx_Speaker", and a node
                    // without a name simply gets "Speaker".
                    string prefix = "";
                    if (poppXmlNode.Attributes["name"] != null)
                    {
                        prefix = poppXmlNode.Attributes["name"].Value + "_";
                    }

                    (poppXmlNode as XmlElement).SetAttribute("name", prefix + TopologyName);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with the topology ID and not rethrown. Module elements
                // appended before the exception stay on the node.
                Logger.Instance.LogEx(LogMsgTypes.Error, ModelLogTag, "Failed to get RTC topology for:" + defTopologyId, ex.Message + "\r\n" + ex.StackTrace);
            }
        }
    }
}
