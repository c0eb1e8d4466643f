/*
 * Upgrades a session's calibration files and workspace from the MSM8996 WP 7.0.7 layout to MSM8998
 * WP 9.0.0. ConvertVers takes every file manager from the session and builds the target version
 * info from the first file. Audio/voice files get three edits in a fixed order: drop rows for
 * unsupported modules, move TX_VOICE_FPECNS_QM rows to TX_VOICE_FLUENCE_PROV2, then retarget
 * device topology IDs. Global files get their custom-topology blob rewritten instead, and every
 * file is then stamped with the new version. Workspace-wide edits follow through the session
 * manager, and each step appends RTF text to ConversionSummary.
 */
using System;
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using System.Xml;
using SystemDefaultDataUtilityInterOp;
using ResourcesLibrary;
using obviro.mm.avt.UtilityLib.Enums;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    /// <summary>
    /// Each public static helper takes a file manager and returns RTF summary text rather than
    /// throwing, and ConvertVers concatenates that text.
    /// </summary>
    class Convert_8996_WP_7_0_7_to_8998_WP_9_0_0 : SWPConverter
    {
        /// <summary>
        /// Old module ID that is swapped for TX_VOICE_FLUENCE_PROV2 in custom topologies, in table
        /// 24 calibration rows and in the workspace through ReplaceModule.
        /// </summary>
        public static uint TX_VOICE_FPECNS_QM = 0x10F08;
        public static uint TX_VOICE_FLUENCE_PROV2 = 0x10F17;

        /// <summary>
        /// Old device topology ID that updateFluenceProV1topo_with_V2 replaces with
        /// VOICE_TX_QM_FLUENCE_PROV2. Both IDs also appear in the topology version map in
        /// ConvertVers, 0x10F75 with version 3 and 0x10F87 with version 2.
        /// </summary>
        public static uint VOICE_TX_QuadMicFluence = 0x10F75;   /* VOICE_TX_QUADMIC_FLUENCE */
        public static uint VOICE_TX_QM_FLUENCE_PROV2 = 0x10F87;
        /// <summary>
        /// FromVersion and ToVersion are both filled in before GenerateSummary runs.
        /// </summary>
        public Convert_8996_WP_7_0_7_to_8998_WP_9_0_0()
        {
            FromVersion.SWPName = "MSM8996.WP.1.0";
            FromVersion.Major = 7;
            FromVersion.Minor = 0;
            FromVersion.Revision = 7;

            ToVersion.SWPName = "MSM8998.WP.1.0";
            ToVersion.Major = 9;
            ToVersion.Minor = 0;
            ToVersion.Revision = 0;
            GenerateSummary();
        }
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool IsSuccess = true;
            // One list feeds three steps: calibration row removal, custom topology editing and
            // workspace module removal. Editing it changes all three together.
            List<UInt32> _unsupportedModuleIDList = new List<uint>() { 0x10EED, 0x10EFD, 0x10EFE, 0x10EF8 };
            List<IACDBFileManager> lstAcdbFileProviders = null;
            sessionManager.GetACDBFileManagers(out lstAcdbFileProviders);

            string codec_name = "";
            string strtmp = "";
            IACDBVersionInfo pAcdbVersionInfo = null;
            // Only the first file's version info is used as the template. Its SWP name has "8996"
            // replaced by "8998", so "MSM8996.WP.1.0" becomes "MSM8998.WP.1.0". A name without
            // "8996" leaves strtmp as "".
            if (lstAcdbFileProviders.Count > 0)
            {
                pAcdbVersionInfo = lstAcdbFileProviders[0].FileInfo.VersionInfo;
                codec_name = pAcdbVersionInfo.SWPName;
                if (codec_name.Contains("8996"))
                {
                    strtmp = codec_name.Replace("8996", "8998");
                }
            }
            // The target version keeps the source codec name and CPL info and takes major, minor
            // and revision (9.0.0) from ToVersion.
            IACDBVersionInfo pAcdbVersionInfoToBe = new AcdbVersionInfo(strtmp, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, pAcdbVersionInfo.CodecName, pAcdbVersionInfo.CplInfo);
            foreach (IACDBFileManager acdbFilePro in lstAcdbFileProviders)
            {
                // Removal runs first, then the FPECNS_QM calibration swap, then the device
                // topology swap. The removal list does not contain TX_VOICE_FPECNS_QM, so the
                // first step leaves those rows for the second.
                if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                {
                    ConversionSummary += removeUnsupportedModules(acdbFilePro, _unsupportedModuleIDList);
                    ConversionSummary += updateFluenceProV1module_with_V2(acdbFilePro);
                    ConversionSummary += updateFluenceProV1topo_with_V2(acdbFilePro);
                }
                else if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                {
                    ConversionSummary += updateAVCSstructure(acdbFilePro, _unsupportedModuleIDList);
                }
                // Runs for every file, including file types that neither branch above edits.
                acdbFilePro.SetSoftwareVersionInfo(pAcdbVersionInfoToBe);
            }// end of foreach

            string strMsg = "";
            QSMResult qsmResult;
            // Remove Unsupported Modules From Topologies
            try
            {
                strMsg = "";
                // All workspace steps share one try block. A failure code from
                // RemoveUnsupportedModules or ReplaceModule clears IsSuccess and moves on to the
                // next step. An exception skips every later step and goes to the catch block.
                qsmResult = sessionManager.RemoveUnsupportedModules(DSP_TYPE.ADSP, _unsupportedModuleIDList);
                if (qsmResult.Code == QSM_RESULT.SUCCESS)
                {
                    ConversionSummary += "Input: Workspace file \\par ";
                    ConversionSummary += strMsg;
                    ConversionSummary += "\\par ";
                }
                else
                {
                    ConversionSummary += "Failed to remove deprecated modules in Workspace file. \\par";
                    IsSuccess = false;
                }

                XmlDocument xmlDoc = new XmlDocument();
                // The XML has no declaration, so FirstChild is the Block element itself. Its ID,
                // 0x00010F17, equals TX_VOICE_FLUENCE_PROV2.
                xmlDoc.LoadXml("<Block name=\"TX_VOICE_FLUENCE_PROV2\" ID=\"0x00010F17\" type=\"TX\"/>");
                qsmResult = sessionManager.ReplaceModule(DSP_TYPE.ADSP, TX_VOICE_FPECNS_QM, xmlDoc.FirstChild);
                if (qsmResult.Code == QSM_RESULT.SUCCESS)
                {
                    ConversionSummary += "Input: Workspace file \\par ";
                    ConversionSummary += strMsg;
                    ConversionSummary += "\\par ";
                }
                else
                {
                    ConversionSummary += "Failed to replace modules in Workspace file. \\par";
                    IsSuccess = false;
                }

                // Maps a topology ID to the version number handed to UpdateTopologyVersion.
                // Dictionary.Add throws on a repeated key, which would land in the catch block and
                // skip the remaining workspace steps.
                Dictionary<UInt32, UInt32> _topologyVersionsMap = new Dictionary<uint, uint>();
                _topologyVersionsMap.Add(0x10F77, 6);
                _topologyVersionsMap.Add(0x10F8A, 2);
                _topologyVersionsMap.Add(0x10F8B, 2);
                _topologyVersionsMap.Add(0x10F71, 2);
                _topologyVersionsMap.Add(0x10F72, 2);
                _topologyVersionsMap.Add(0x10F73, 5);
                _topologyVersionsMap.Add(0x10F74, 3);
                _topologyVersionsMap.Add(0x10F75, 3);
                _topologyVersionsMap.Add(0x10F89, 2);
                _topologyVersionsMap.Add(0x10F87, 2);
                _topologyVersionsMap.Add(0x10F88, 2);
                _topologyVersionsMap.Add(0x10F86, 2);

                //Update Topologies
                sessionManager.UpdateTopologyVersion(_topologyVersionsMap);
                // The return values of these three calls are not checked, so they cannot clear
                // IsSuccess.
                sessionManager.UpdateWSPVersionID("4");
                sessionManager.RemoveABViewIDInTopologies();

            }
            catch (Exception ex)
            {
                // Standard RTF: the color table defines entry 1 as black and entry 2 as red. \cf2
                // switches the error text to red and \cf1 switches back, while \par ends each
                // line. The stack trace is logged, not ex.Message.
                ConversionSummary += "{\\colortbl;\\red0\\green0\\blue0;\\red255\\green0\\blue0;}";
                ConversionSummary += @"\cf2 ";
                ConversionSummary += ("Failed updating workspace file! \\par Error: " + ex.StackTrace);
                ConversionSummary += @"\cf1 \par \par ";
                IsSuccess = false;
            }

            // Only the workspace steps decide the result. Failures inside the per-file helpers
            // show up only as summary text.
            return IsSuccess;
        }

        /// <summary>
        /// Removes Deprecated modules / calibration / datasets from AVCS structure 
        /// </summary>
        /// <param name="acdbFilePro"></param>
        /// <param name="unsupportedModuleList"></param>
        /// <returns></returns>
        public static string updateAVCSstructure(IACDBFileManager acdbFilePro, List<UInt32> unsupportedModuleList)
        {
            string strRetbox = "";

            bool IsChanged = false;
            //Custom topologies
            try
            {
                byte[] retData = null;
                // Reads the whole custom-topology blob. A non-success code skips all editing and
                // returns "".
                QSMResult QSMret = acdbFilePro.GetGlobalPropertyData(ACDBV3GlobalPropertyPIDS.AVCS_TOPOLOGY_INFO_GLOBAL_PROPERTY, out retData);

                if (QSMret.Code == QSM_RESULT.SUCCESS)
                {
                    // Convert to an edit friendly data format
                    TopoInfo topInfo = new TopoInfo(retData);

                    foreach (TopoDef topDef in topInfo.TopList)
                    {
                        bool isChangedTopology = false;
                        // Matches are collected first and removed after the scan, so ModInfoList
                        // is not changed while the foreach enumerates it.
                        List<TopoModuleInfo> lstTopModuleToRemove = new List<TopoModuleInfo>();
                        foreach (TopoModuleInfo topoModInfo in topDef.ModInfoList)
                        {
                            // TX_VOICE_FPECNS_QM is matched here even though it is not in
                            // unsupportedModuleList. The loop below treats it differently from the
                            // other matches.
                            if (unsupportedModuleList.Contains(topoModInfo.ModID) || topoModInfo.ModID == TX_VOICE_FPECNS_QM)
                            {
                                isChangedTopology = true;
                                lstTopModuleToRemove.Add(topoModInfo);
                            }
                        }
                        if (isChangedTopology)
                        {
                            foreach (TopoModuleInfo topoModInfo in lstTopModuleToRemove)
                            {
                                // Both branches remove the module, and only an FPECNS_QM entry
                                // also gets a TX_VOICE_FLUENCE_PROV2 entry added through ADD. For
                                // example, a topology holding A, 0x10EED and FPECNS_QM ends with A
                                // plus FLUENCE_PROV2.
                                if (topoModInfo.ModID != TX_VOICE_FPECNS_QM)
                                {
                                    topDef.Remove(topoModInfo);
                                }
                                else
                                {
                                    topDef.Remove(topoModInfo);
                                    TopoModuleInfo tmpTopoModInfoProV2 = new TopoModuleInfo(TX_VOICE_FLUENCE_PROV2);
                                    topDef.ADD(tmpTopoModInfoProV2);

                                }
                            }
                            // Set once for the whole blob when any topology changed, so the
                            // property is written back at most once.
                            IsChanged = true;
                        }
                    }

                    if (IsChanged)
                    {
                        // The entire re-serialized topology list is written back. A failed write
                        // adds no text to the summary.
                        AVCSTopologySeqInfo topoInfoData = new AVCSTopologySeqInfo(topInfo.GetAllBytes()); 
                        QSMret = acdbFilePro.SetGlobalPropertyData(ACDBV3GlobalPropertyPIDS.AVCS_TOPOLOGY_INFO_GLOBAL_PROPERTY, topoInfoData); 
                        if (QSMret.Code == QSM_RESULT.SUCCESS)
                        {
                            strRetbox += "--> Updated Custom topologies to remove RX_VOICE_ECRX,TX_VOICE_ELLIPTICAL_FILTER,TX_VOICE_SLOPE_FILTER,TX_VOICE_ENC_GAIN,TX_VOICE_FPECNS_QM modules \\par ";
                        }
                    }


                }
            }
            catch (Exception ex)
            {

                // An exception keeps any text gathered so far and appends a red error with the
                // stack trace, using the same RTF color scheme as ConvertVers.
                strRetbox += "{\\colortbl;\\red0\\green0\\blue0;\\red255\\green0\\blue0;}";
                strRetbox += @"\cf2 ";
                strRetbox += ("Failed updating custom topologies! \\par Error: " + ex.StackTrace);
                strRetbox += @"\cf1 \par \par ";
            }
            return strRetbox;
        }

        public static string updateFluenceProV1topo_with_V2(IACDBFileManager acdbFilePro)
        {
            string strRetbox = "";

            List<DeviceProperties> devProps = null;
            // Every device in the file is checked, and its voice and audio topologies are handled
            // independently.
            acdbFilePro.GetAllDeviceInfo(out devProps);
            foreach (DeviceProperties curDeviceProp in devProps)
            {
                VoiceTopology voiceCoppData;
                voiceCoppData = curDeviceProp.GetVoiceTopology();

                if  (voiceCoppData != null && voiceCoppData.TopologyId == VOICE_TX_QuadMicFluence)
                {
                    // The new voice topology ID is written as the 4-byte BitConverter encoding of
                    // the uint. The result of SetDevicePropertyData is ignored, and the message is
                    // appended regardless.
                    byte[] voiceCoppPayload = BitConverter.GetBytes(VOICE_TX_QM_FLUENCE_PROV2);
                    acdbFilePro.SetDevicePropertyData(curDeviceProp.DeviceId, ACDBV3DevicePropertyPIDS.VOCPROC_CMN_TOPID, voiceCoppPayload);
                    strRetbox += "--> Replaced Voice COPP Topology : VOICE_TX_QuadMicFluence topology with VOICE_TX_QM_FLUENCE_PROV2 \\par ";

                }

                AudioTopologyList audCoppTopList = curDeviceProp.GetAudioTopology();
                // The audio list is rebuilt rather than edited in place. Each entry is copied, and
                // a QuadMic entry is replaced by a new one with the same AppTypeId and the PROV2
                // ID. For example, (app X, QuadMic) and (app Y, T) become (X, QM_FLUENCE_PROV2)
                // and (Y, T).
                AudioTopologyList tmpList = new AudioTopologyList();
                bool isupdated = false;

                if (audCoppTopList != null)
                {
                    foreach (AudioTopology curTopology in audCoppTopList)
                    {
                        if (curTopology.TopologyId == VOICE_TX_QuadMicFluence)
                        {
                            AudioTopology tmpTopology = new AudioTopology(curTopology.AppTypeId, VOICE_TX_QM_FLUENCE_PROV2);
                            tmpList.Add(tmpTopology);
                            isupdated = true;
                        }
                        else
                            tmpList.Add(curTopology);

                    }

                    // The property is written back only when at least one entry was replaced, so
                    // devices without QuadMic audio topologies are left untouched.
                    if (isupdated)
                    {
                        acdbFilePro.SetDevicePropertyData(curDeviceProp.DeviceId, ACDBV3DevicePropertyPIDS.AUDPROC_CMN_TOPID, tmpList.GeneratePayload());
                        strRetbox += "--> Replaced Audio COPP Topology : VOICE_TX_QuadMicFluence topology with VOICE_TX_QM_FLUENCE_PROV2 \\par ";

                    }
                }
            }
            return strRetbox;
        }


        /// <summary>
        /// Replaces TX_VOICE_FPECNS_QM module with TX_VOICE_FLUENCE_PROV2 within VocProcStatic calibration table
        /// </summary>
        /// <param name="acdbFilePro"></param>
        /// <returns></returns>
        public static string updateFluenceProV1module_with_V2(IACDBFileManager acdbFilePro)
        {
            string LogMsgToBox = "";

            // check if input VocProcStatic table is Empty
            bool IsSuccess = true;
            bool IsChanged = false;
            string strMesg = "";
            byte[] subtableData;

            // Source of the generated default payloads for the new rows added in the 0x10E1C
            // branch below.
            SystemDefaultDataRepositoryClass repo = new SystemDefaultDataRepositoryClass();

            uint codeDataSize1 = 0;
            uint wordSize1 = 1;

            // Both rates are overwritten from each matching index before use. direction stays
            // INVALID for every call to the repository.
            SYSDEF_SAMPLERATE sampleRate = SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_NB;
            SYSDEF_SAMPLERATE sampleRateTX = SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_NB;
            SYSDEF_DIRECTION direction = SYSDEF_DIRECTION.SYSDEF_DIRECTION_INVALID;
            SYSDEF_DEVICE_CATEGORY deviceCategory = SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_INVALID;
            // Translates the file's device category. HANDSET picks the handset/no-dual-mic call
            // variant below, and every other category, including INVALID, picks the
            // headset/endfire variant.
            switch (acdbFilePro.FileInfo.DeviceCategory)
            {
                case DeviceCategoryInfo.Handset:
                    deviceCategory = SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET;
                    break;
                case DeviceCategoryInfo.Speaker:
                    deviceCategory = SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_SPEAKER_PHONE;
                    break;
                case DeviceCategoryInfo.Headset:
                    deviceCategory = SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HEADSET;
                    break;
                case DeviceCategoryInfo.General:
                    deviceCategory = SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_GENERIC;
                    break;
                default:
                    deviceCategory = SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_INVALID;
                    break;
            }

            List<PrimaryIndices> priIndexList;
            // The table is addressed by ID 24, the same one removeUnsupportedModules walks. An
            // empty primary list skips all work and returns "".
            acdbFilePro.GetPrimeIndicesList(24, out priIndexList);
            if (priIndexList != null)
            {
                if (priIndexList.Count == 0)
                {
                    IsSuccess = false;
                }
            }
            List<SecondaryIndices> secIndexList = null;

            if (IsSuccess)
            {
                foreach (PrimaryIndices priIndex in priIndexList)
                {
                    secIndexList = new List<SecondaryIndices>();
                    // The out parameter replaces the list created on the line above.
                    acdbFilePro.GetSecondaryIndicesList(24, priIndex, out secIndexList);
                    if (secIndexList != null)
                    {
                        foreach (SecondaryIndices secIndex in secIndexList)
                        {
                            QSM_RESULT qsmResult = QSM_RESULT.SUCCESS;
                            // Each index must hold at least two values. The second-to-last is
                            // compared with the module ID and the last with fixed IDs. Last values
                            // 0x10E00 and 0x10E1E take this branch, and their existing bytes are
                            // moved under the new module ID.
                            if (secIndex.IdxValueList[secIndex.IdxValueList.Count - 2] == TX_VOICE_FPECNS_QM &&
                                (secIndex.IdxValueList[secIndex.IdxValueList.Count - 1] == 0x10E00
                                || secIndex.IdxValueList[secIndex.IdxValueList.Count - 1] == 0x10E1E)
                                )
                            {
                                subtableData = null;
                                // The data is read before RemoveCalData so it can be stored again.
                                // A null result leaves the row in place, untouched.
                                qsmResult = acdbFilePro.GetCalData(24, priIndex, secIndex, out subtableData);
                                if (qsmResult != QSM_RESULT.SUCCESS)
                                {
                                    LogMsgToBox += "Error: " + strMesg + "\\par ";
                                    IsSuccess = false;
                                    // break leaves only the current primary index's loop, and the
                                    // next primary index is still processed.
                                    break;
                                }
                                if (subtableData == null)
                                {
                                    continue;
                                }
                                qsmResult = acdbFilePro.RemoveCalData(24, priIndex, secIndex);
                                if (qsmResult != QSM_RESULT.SUCCESS)
                                {
                                    LogMsgToBox += "Error: " + strMesg + "\\par ";
                                    IsSuccess = false;
                                    break;
                                }
                                List<UInt32> newOwIdx = new List<UInt32>();
                                newOwIdx.AddRange(secIndex.IdxValueList);
                                // Only the module position changes. For example, [..., FPECNS_QM,
                                // 0x10E1E] becomes [..., FLUENCE_PROV2, 0x10E1E] with the same
                                // bytes.
                                newOwIdx[newOwIdx.Count - 2] = TX_VOICE_FLUENCE_PROV2;


                                SecondaryIndices newSecIndex = new SecondaryIndices(newOwIdx.ToArray());
                                qsmResult = acdbFilePro.SetCalData(24, priIndex, newSecIndex, subtableData, true);
                                if (qsmResult != QSM_RESULT.SUCCESS)
                                {
                                    LogMsgToBox += "Error: " + strMesg + "\\par ";
                                    IsSuccess = false;
                                    break;
                                }
                                continue;
                            }
                            else if (secIndex.IdxValueList[secIndex.IdxValueList.Count - 2] == TX_VOICE_FPECNS_QM &&
                                (secIndex.IdxValueList[secIndex.IdxValueList.Count - 1] == 0x10E1C
                                )
                                )
                            {
                                qsmResult = acdbFilePro.RemoveCalData(24, priIndex, secIndex);
                                if (qsmResult != QSM_RESULT.SUCCESS)
                                {
                                    LogMsgToBox += "Error: " + strMesg + "\\par ";
                                    IsSuccess = false;
                                    break;
                                }
                                List<UInt32> newOwIdxEQ = new List<UInt32>();
                                newOwIdxEQ.AddRange(secIndex.IdxValueList);
                                newOwIdxEQ[newOwIdxEQ.Count - 2] = TX_VOICE_FLUENCE_PROV2;
                                newOwIdxEQ[newOwIdxEQ.Count - 1] = 0x10E35;

                                /*
                                 * Modified to search 16k/48k rows based on Sample Rate RX, 
                                 * 16k/8k : 16k/16k EQ 48k: 16k/48k
                                 * fPowerX: 8k/48k EQ 48k: 8k/48k 
                                 */
                                SYSDEF_VOCPROC_SAMPLERATE sampleRateProc = SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOCPROC_SAMPLERATE_16KHZ;
                                // This test needs at least nine index values. Position 6 equal to
                                // 1, 6 or 13 selects 16 kHz. Position 6 equal to 15 with position
                                // 8 equal to 1 also selects 16 kHz. Anything else selects 48 kHz,
                                // so [6]=15 with [8]=2 gives 48 kHz.
                                if (newOwIdxEQ[6] == 1 ||
                                    newOwIdxEQ[6] == 6 ||
                                    newOwIdxEQ[6] == 13
                                    )
                                {
                                    sampleRateProc = SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOCPROC_SAMPLERATE_16KHZ;
                                }
                                else if (newOwIdxEQ[6] == 15 &&
                                    newOwIdxEQ[8] == 1
                                    )
                                {
                                    sampleRateProc = SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOCPROC_SAMPLERATE_16KHZ;
                                }
                                else
                                {
                                    sampleRateProc = SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOCPROC_SAMPLERATE_48KHZ;
                                }

                                // Positions 2 and 3 are cast straight to the rate enum, and
                                // positions 0, 1, 4 and 7 are passed to the repository unchanged.
                                sampleRate = (SYSDEF_SAMPLERATE)newOwIdxEQ[2];
                                sampleRateTX = (SYSDEF_SAMPLERATE)newOwIdxEQ[3];

                                System.Object system_default_data = new System.Object();
                                wordSize1 = 2;  //Value 2 means retrieveSize is greater than 0 but isAdditional returned will be false

                                if (deviceCategory == SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET)
                                {
                                    system_default_data = repo.get_voc_system_default_data_payload(out codeDataSize1
                                                            , newOwIdxEQ[newOwIdxEQ.Count - 1], wordSize1, sampleRateProc
                                                            , direction, 4
                                                            , 4, deviceCategory
                                                            , SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET
                                                            , SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_NONE
                                                            , sampleRate, sampleRateTX, 0
                                                            , newOwIdxEQ[0], newOwIdxEQ[1], newOwIdxEQ[4], newOwIdxEQ[7], 0x10F73);
                                }
                                else
                                {
                                    system_default_data = repo.get_voc_system_default_data_payload(out codeDataSize1
                                                            , newOwIdxEQ[newOwIdxEQ.Count - 1], wordSize1, sampleRateProc
                                                            , direction, 4
                                                            , 4, deviceCategory
                                                            , SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HEADSET
                                                            , SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_ENDFIRE
                                                            , sampleRate, sampleRateTX, 0
                                                            , newOwIdxEQ[0], newOwIdxEQ[1], newOwIdxEQ[4], newOwIdxEQ[7], 0x10F73);
                                }

                                // The row is written only when the repository reports a non-zero
                                // size through codeDataSize1. Unlike the earlier failures, a
                                // failed write here does not break the loop, and the second row is
                                // still attempted.
                                if (codeDataSize1 > 0)
                                {
                                    subtableData = ((byte[])system_default_data);
                                    SecondaryIndices newSecIndexEQ = new SecondaryIndices(newOwIdxEQ.ToArray());
                                    qsmResult = acdbFilePro.SetCalData(24, priIndex, newSecIndexEQ, subtableData, true);
                                    if (qsmResult != QSM_RESULT.SUCCESS)
                                    {
                                        LogMsgToBox += "Error: " + strMesg + "\\par ";
                                        IsSuccess = false;
                                    }
                                }
                                // The second row reuses the same index list with only the last
                                // value changed, and goes back to word size 1. The sample-rate
                                // choice is kept.
                                newOwIdxEQ[newOwIdxEQ.Count - 1] = 0x10E36;
                                wordSize1 = 1;
                                if (deviceCategory == SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET)
                                {
                                    system_default_data = repo.get_voc_system_default_data_payload(out codeDataSize1
                                                            , newOwIdxEQ[newOwIdxEQ.Count - 1], wordSize1, sampleRateProc
                                                            , direction, 4
                                                            , 4, deviceCategory
                                                            , SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET
                                                            , SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_NONE
                                                            , sampleRate, sampleRateTX, 0
                                                            , newOwIdxEQ[0], newOwIdxEQ[1], newOwIdxEQ[4], newOwIdxEQ[7], 0x10F73);
                                }
                                else
                                {
                                    system_default_data = repo.get_voc_system_default_data_payload(out codeDataSize1
                                                            , newOwIdxEQ[newOwIdxEQ.Count - 1], wordSize1, sampleRateProc
                                                            , direction, 4
                                                            , 4, deviceCategory
                                                            , SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HEADSET
                                                            , SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_ENDFIRE
                                                            , sampleRate, sampleRateTX, 0
                                                            , newOwIdxEQ[0], newOwIdxEQ[1], newOwIdxEQ[4], newOwIdxEQ[7], 0x10F73);
                                }


                                if (codeDataSize1 > 0)
                                {
                                    subtableData = ((byte[])system_default_data);
                                    SecondaryIndices newSecIndexEQ = new SecondaryIndices(newOwIdxEQ.ToArray());
                                    qsmResult = acdbFilePro.SetCalData(24, priIndex, newSecIndexEQ, subtableData, true);
                                    if (qsmResult != QSM_RESULT.SUCCESS)
                                    {
                                        LogMsgToBox += "Error: " + strMesg + "\\par ";
                                        IsSuccess = false;
                                    }
                                }


                            }
                        }
                    }
                }
            }// end of if IsSuccess

            if (IsChanged)
            {
                // Properly Updated
                LogMsgToBox += "--> Replaced TX_VOICE_FPECNS_QM module with TX_VOICE_FLUENCE_PROV2 in VocProcStatic table \\par ";
            }

            // Holds only the error lines and any success line appended above.
            return LogMsgToBox;
        }


        /// <summary>
        /// Remove given modules from VocProcStatic calibration table
        /// </summary>
        /// <param name="acdbFilePro"></param>
        /// <param name="unsupportedModuleList"></param>
        /// <returns></returns>
        public static string removeUnsupportedModules(IACDBFileManager acdbFilePro, List<UInt32> unsupportedModuleList)
        {
            string strRetBox = "";

            bool IsSuccess = true;
            // check if input VocProcStatic table is Empty
            List<PrimaryIndices> priIndexList;
            // Walks the same table 24 as updateFluenceProV1module_with_V2. An empty primary list
            // means nothing is removed and "" is returned.
            acdbFilePro.GetPrimeIndicesList(24, out priIndexList);
            if (priIndexList != null)
            {
                if (priIndexList.Count == 0)
                {
                    IsSuccess = false;
                }
            }
            List<SecondaryIndices> secIndexList = null;
            bool IsChanged = false;
            string strMesg = "";
            if (IsSuccess)
            {
                foreach (PrimaryIndices priIndex in priIndexList)
                {
                    secIndexList = new List<SecondaryIndices>();
                    acdbFilePro.GetSecondaryIndicesList(24, priIndex, out secIndexList);
                    if (secIndexList != null)
                    {
                        foreach (SecondaryIndices secIndex in secIndexList)
                        {
                            // A row is removed when its second-to-last index value is in the list,
                            // whatever its other values are. For example, [..., 0x10EED, x] is
                            // removed.
                            if (unsupportedModuleList.Contains(secIndex.IdxValueList[secIndex.IdxValueList.Count - 2]))
                            {
                                QSM_RESULT qsmResult = acdbFilePro.RemoveCalData(24, priIndex, secIndex);
                                if (qsmResult != QSM_RESULT.SUCCESS)
                                {
                                    strRetBox = strRetBox + "Error: " + strMesg + "\\par ";
                                    // A failure resets IsChanged and stops this primary index's
                                    // loop. A later primary index can set it true again, so the
                                    // success line reflects the most recent outcome.
                                    IsChanged = false;
                                    break;
                                }
                                IsChanged = true;
                            }
                        }
                    }
                }
            }// end of if IsSuccess

            // The success text names the modules in fixed wording, whatever unsupportedModuleList
            // actually held.
            if (IsChanged)
            {
                // Properly Updated
                strRetBox += "--> Removed RX_VOICE_ECRX,TX_VOICE_ELLIPTICAL_FILTER,TX_VOICE_SLOPE_FILTER,TX_VOICE_ENC_GAIN modules from VocProcStatic table \\par ";
            }

            return strRetBox;
        }


    }
}
