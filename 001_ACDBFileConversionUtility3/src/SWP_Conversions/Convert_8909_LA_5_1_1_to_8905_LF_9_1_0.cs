/*
 * Converts a workspace and its ACDB files from the MSM8909.LA 5.1.1 version record to the
 * MSM8905.LF 9.1.0 record. It runs a fixed sequence of update steps, most of them static methods
 * of other conversion classes. A first pass over the global files builds a
 * device-to-voice-topology map that a later step uses. Global and audio-voice files then get
 * separate per-file passes, and workspace module definitions are changed through small inline XML
 * block lists. At the end, old voice tables are removed, new table combinations are added, and
 * every file is stamped with the new version. Progress text accumulates in ConversionSummary, and
 * a bool reports overall success.
 */
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using QACTSessionManagerNS = com.obviro.mm.avt.qact.QACTSessionManagerNS;
using ACDBFileManagerNS = com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using ResourcesLibrary;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    /// <summary>
    /// Converter that wires the shared conversion steps into one 8909 LA to 8905 LF upgrade; its
    /// only logic is the fixed order of calls inside ConvertVers.
    /// </summary>
    class Convert_8909_LA_5_1_1_to_8905_LF_9_1_0 : SWPConverter
    {
        /// <summary>
        /// Module id used three times: to query the workspace's DS1AP version, to find the
        /// topologies that contain the module, and again after the per-file pass. It is the same id
        /// written in the AUDIO_DS1AP block XML.
        /// </summary>
        private const uint DS1AP_MODULE = 0x00010775;
        /// <summary>
        /// Used only for the version query that decides whether the AUDIO_TX_AIG block update runs;
        /// its value matches the ID attribute in that block's XML.
        /// </summary>
        uint audio_air_moduel_id = 0x00010716;
        /// <summary>
        /// Fills in the source and target version records before GenerateSummary is called; CplInfo
        /// is set only on the target record.
        /// </summary>
        public Convert_8909_LA_5_1_1_to_8905_LF_9_1_0()
        {
            FromVersion.SWPName = "MSM8909.LA.1.0";
            FromVersion.Major = 5;
            FromVersion.Minor = 1;
            FromVersion.Revision = 1;

            ToVersion.SWPName = "MSM8905.LF.1.3";
            ToVersion.Major = 9;
            ToVersion.Minor = 1;
            ToVersion.Revision = 0;
            ToVersion.CplInfo = 0;

            GenerateSummary();
        }

        /// <summary>
        /// Returns false at once when the session has no file managers. Otherwise retVal starts
        /// true and is cleared only by these failures: any Fluence v6-to-v7 topology update, the
        /// DS1AP version update, the DTMF module definition, and removal of old voice tables. Every
        /// other step only adds text to the summary, so its failure leaves the result true.
        /// </summary>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool retVal = true;
            List<ACDBFileManagerNS.IACDBFileManager> lstACDBFileManager = null;
            sessionManager.GetACDBFileManagers(out lstACDBFileManager);
            // Starts empty. The same instance is passed to both the static-table and dynamic-table
            // combination steps for every global file, so whatever one call records is visible to
            // the calls after it.
            Dictionary<uint, bool> associatedTopologyClients = new Dictionary<uint, bool>();
            // Maps each device id to its voice topology id and is read later by updateRVEVersion.
            Dictionary<uint, uint> devicePairTopologyMap = new Dictionary<uint, uint>();

            List<DeviceProperties> listDeviceProperty = null;
            foreach (ACDBFileManagerNS.IACDBFileManager lstACDBFileManager1 in lstACDBFileManager)
            {
                if (lstACDBFileManager1.FileInfo.FileType == ACDBFileManagerNS.FILE_CATEGORY.GLOBAL)
                {
                    lstACDBFileManager1.GetAllDeviceInfo(out listDeviceProperty);
                    foreach (DeviceProperties dev_info in listDeviceProperty)
                    {
                        VoiceTopology vtp = dev_info.GetVoiceTopology();
                        if (vtp != null)
                            devicePairTopologyMap.Add(dev_info.DeviceId, vtp.TopologyId);
                    }
                }
            }

            ACDBFileManagerNS.IACDBVersionInfo CaptureFileInfo = null;
            if (lstACDBFileManager.Count > 0)
            {
                // The codec name for the new version record comes only from the first file
                // manager, whatever its file type.
                CaptureFileInfo = lstACDBFileManager[0].FileInfo.VersionInfo;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            // Built once and shared. It is applied to every file only at the very end, after all
            // data changes.
            ACDBFileManagerNS.AcdbVersionInfo new_acdbVersion = new ACDBFileManagerNS.AcdbVersionInfo(ToVersion.SWPName, ToVersion.Major,
                ToVersion.Minor,
                ToVersion.Revision,
                CaptureFileInfo.CodecName,
                ToVersion.CplInfo);
            // One allow-list of module ids serves three steps: removing unsupported modules from
            // global files, restructuring AVCS data in audio-voice files, and pruning the
            // workspace's ADSP module definitions.
            List<uint> allowedmods = new List<uint>() {
        0x10EED,
        0x10EFD,
        0x10EFE,
        0x10EF8,
        0x10C39,
        0x10C27,
        0x108D6,
        0x10721,
        0x10F08};


            // Quad-mic data correction runs as a separate pass over all global files, so it
            // finishes before any other global update begins.
            foreach (ACDBFileManagerNS.IACDBFileManager acdbfilemanager in lstACDBFileManager)
            {
                if (acdbfilemanager.FileInfo.FileType == ACDBFileManagerNS.FILE_CATEGORY.GLOBAL)
                {
                    Convert_8909_LA_5_1_1_to_8909_LA_9_1_0.correctDataForQuadMicDevice(acdbfilemanager);
                }
            }

            foreach (ACDBFileManagerNS.IACDBFileManager acdbfilemanager in lstACDBFileManager)
            {
                if (acdbfilemanager.FileInfo.FileType == ACDBFileManagerNS.FILE_CATEGORY.GLOBAL)
                {
                    this.ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.AddClockVotingData(acdbfilemanager);
                    this.ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.updateRVEVersion(acdbfilemanager, devicePairTopologyMap);
                    this.ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.CorrectAVSyncDelayData(acdbfilemanager);
                    // This step receives only the session manager, so it runs again once for each
                    // global file.
                    this.ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.AddsupportforAUDIO_EANS_V2(sessionManager);
                    // The same resampler step is called with 1 here and with 4 for audio-voice
                    // files; the number is passed through unchanged.
                    this.ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.removeResamplerEnableParam(acdbfilemanager, 1);

                    this.ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.removeUnsupportedModules(acdbfilemanager, allowedmods);
                    this.ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.updateFluenceProV1module_with_V2(acdbfilemanager);
                    this.ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.updateFluenceProV1topo_with_V2(acdbfilemanager);

                    this.ConversionSummary += ACDB_Conversions.Convert_9_0_0_to_9_0_1.FluenceV6SpeechReconstructionUpdates(acdbfilemanager, sessionManager);

                    this.ConversionSummary += ACDB_Conversions.Convert_9_0_1_to_9_0_2.MuteDetectionUpdates(acdbfilemanager);

                    this.ConversionSummary += ACDB_Conversions.Convert_9_0_2_to_9_0_3.UpdateBASSBoost(sessionManager, acdbfilemanager);
                    this.ConversionSummary += ACDB_Conversions.Convert_9_0_4_to_9_0_5.AudioSphereInterfaceUpdates(acdbfilemanager);
                    List<uint> Topologieslist = new List<uint>() { 1, 5, 23, 24 };


                    // Runs the Fluence v6-to-v7 update for each listed topology. The
                    // non-short-circuit &= means every topology is still tried after a failure,
                    // and any single false makes the whole conversion report false.
                    foreach (uint TopologyID in Topologieslist)
                    {
                        if (acdbfilemanager.FileInfo.FileType == ACDBFileManagerNS.FILE_CATEGORY.GLOBAL)
                        {
                            retVal &= ACDB_Conversions.Convert_9_0_5_to_9_0_6.updateFluence_v6_to_v7(sessionManager, acdbfilemanager, TopologyID);
                        }
                    }
                    uint? DS1AP_MODULE_VERSION = null;
                    // The returned status is ignored. The version is compared with 0 below, and a
                    // null uint? never equals 0, so DS1AP_Updates runs only when a version was
                    // returned and it is exactly 0.
                    sessionManager.GetModuleVersion(DS1AP_MODULE, out DS1AP_MODULE_VERSION);
                    // This happens before the DS1AP block is set to version 2 further down, so the
                    // check here sees the workspace's version as it was before that change.
                    List<uint> topologyList = ACDB_Conversions.Convert_9_0_6_to_9_0_7.GetTopologyListContainingModule(sessionManager, DS1AP_MODULE);

                    if (DS1AP_MODULE_VERSION == 0)
                    {
                        ConversionSummary += ACDB_Conversions.Convert_9_0_6_to_9_0_7.DS1AP_Updates(acdbfilemanager, topologyList);
                    }
                   

                    this.ConversionSummary += ACDB_Conversions.Convert_9_0_10_to_9_0_11.CorrectMadVersion(acdbfilemanager);
                }
                else if (acdbfilemanager.FileInfo.FileType == ACDBFileManagerNS.FILE_CATEGORY.AUDIOVOICE)
                {
                    // Audio-voice files get the AVCS restructure with the same allow-list, then
                    // resampler and time-warp cleanup. Their workspace time-warp update runs once
                    // for each audio-voice file.
                    this.ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.updateAVCSstructure(acdbfilemanager, allowedmods);

                    this.ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.removeResamplerEnableParam(acdbfilemanager, 4);

                    this.ConversionSummary += ACDB_Conversions.Convert_9_0_1_to_9_0_2.removeTimewrapModule(acdbfilemanager);
                    this.ConversionSummary += ACDB_Conversions.Convert_9_0_2_to_9_0_3.UpdateWorkspaceforTimeWarpModule(sessionManager, acdbfilemanager);


                    XmlNode Areadef = null;
                    sessionManager.GetAllAreaDefinitions(out Areadef);
                    // The area-definition node belongs to the session's own document. It is
                    // deep-copied with ImportNode into a new XmlDocument and appended as that
                    // document's root, so UpdateAVCSCustomInfo gets a standalone document.
                    XmlDocument doc1 = new XmlDocument();
                    XmlNode importNode = doc1.ImportNode(Areadef, true);
                    doc1.AppendChild(importNode);
                    this.ConversionSummary += ACDB_Conversions.Convert_9_0_4_to_9_0_5.UpdateAVCSCustomInfo(doc1, acdbfilemanager);

                    // After the custom info update, an empty, disabled custom CVD combinations
                    // list is added as a global property of each audio-voice file.
                    CustomCVDCombinationsList AVCSCustomInfo = new CustomCVDCombinationsList(0);
                    AVCSCustomInfo.IsEnabled = false;
                    acdbfilemanager.AddGlobalProperty(
                        ACDBV3GlobalPropertyPIDS.CUSTOM_CVD_COMBINATIONS_GLOBAL_PROPERTY, AVCSCustomInfo);

                }
            }


           
            // Keys are topology ids and values are the numbers UpdateTopologyVersion receives for
            // them. The keys are literal and distinct, so Add cannot throw here.
            Dictionary<uint, uint> topologyclientinforemovalmap = new Dictionary<uint, uint>();
            topologyclientinforemovalmap.Add(0x10F77, 6);
            topologyclientinforemovalmap.Add(0x10F8A, 2);
            topologyclientinforemovalmap.Add(0x10F8B, 2);
            topologyclientinforemovalmap.Add(0x10F71, 2);
            topologyclientinforemovalmap.Add(0x10F72, 2);
            topologyclientinforemovalmap.Add(0x10F73, 5);
            topologyclientinforemovalmap.Add(0x10F74, 3);
            topologyclientinforemovalmap.Add(0x10F75, 3);
            topologyclientinforemovalmap.Add(0x10F89, 2);
            topologyclientinforemovalmap.Add(0x10F87, 2);
            topologyclientinforemovalmap.Add(0x10F88, 2);
            topologyclientinforemovalmap.Add(0x10F86, 2);


            sessionManager.UpdateTopologyVersion(topologyclientinforemovalmap);

            string retmsg = "";

            // retmsg is passed by reference to the MEC step and then straight to the LEC step
            // without being cleared, and the summary is appended after each call.
            ACDB_Conversions.Convert_9_0_2_to_9_0_3.AddsupportforMEC_Module(sessionManager, ref retmsg);
            ConversionSummary += retmsg;
            ACDB_Conversions.Convert_9_0_3_to_9_0_4.AddsupportforLEC_Module(sessionManager, ref retmsg);
            ConversionSummary += retmsg;


            QSMResult qsmRes = new QSMResult();
            XmlDocument xmlTempContents = new XmlDocument();
            xmlTempContents.LoadXml(
                "<BLOCK_LIST>" +
                "<Block name=\"AUDIOSPHERE\" ID=\"0x00010916\" version=\"1\" type=\"RX\" />" +
                "</BLOCK_LIST>");

            // Enumerating an XmlNode yields its child nodes, so this loop visits each Block under
            // BLOCK_LIST. ConvertIDStrToUInt32 turns the ID attribute text into the module id
            // passed alongside the node.
            foreach (XmlNode currNode in xmlTempContents.FirstChild)
            {
                qsmRes = sessionManager.UpdateModuleVersion(
                        obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.ADSP,
                    ConverterUtils.ConvertIDStrToUInt32(currNode.Attributes["ID"].Value), currNode, false);
            }
            // The summary text in this method uses RTF-style control words: \par for paragraph
            // breaks, and \b and \b0 to turn bold on and off.
            if (qsmRes.Code == QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                retmsg = "--> Updated AudioSphere module version. \\par ";
                ConversionSummary += "Input: Workspace file \\par ";
                ConversionSummary += retmsg;
                ConversionSummary += "\\par ";
            }

            QSMResult qsmRes1 = new QSMResult();
            XmlDocument xmlTempContents1 = new XmlDocument();
            xmlTempContents1.LoadXml(
                "<BLOCK_LIST>" +
                "<Block name=\"TX_VOICE_FV5ECNS_SM\" ID=\"0x00010F09\" version=\"8\" type=\"TX\" />" +
                "<Block name=\"TX_VOICE_FV5ECNS_DM\" ID=\"0x00010F0A\" version=\"9\" type=\"TX\" />" +
                "<Block name=\"TX_VOICE_FLUENCE_PROV2\" ID=\"0x00010F17\" version=\"6\" type=\"TX\" />" +
                "<Block name=\"TX_VOICE_DM_FV5_BROADSIDE\" ID=\"0x00010F18\" version=\"5\" type=\"TX\" />" +
                "<Block name=\"TX_VOICE_SMECNS_V2\" ID=\"0x00010F1F\" version=\"3\" type=\"TX\" />" +
                "</BLOCK_LIST>");

            // qsmRes1 is overwritten on each pass, so with five blocks the success check below
            // reflects only the last block, TX_VOICE_SMECNS_V2.
            foreach (XmlNode currNode in xmlTempContents1.FirstChild.ChildNodes)
            {
#pragma warning disable
                // This call goes through the IConversionWizardDataProcessor interface. The cast
                // throws if the session manager does not implement that interface, and the last
                // argument is true here, where the other version updates pass false.
                qsmRes1 = ((IConversionWizardDataProcessor)sessionManager).UpdateModuleVersion(
                        obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.ADSP,
                    ConverterUtils.ConvertIDStrToUInt32(currNode.Attributes["ID"].Value), currNode, true);
#pragma warning restore
            }
            
            if (qsmRes1.Code == QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                retmsg = "-->\\b Updated Fluence/Fluence Pro and SMECNS Modules \\b0 \\par ";
                ConversionSummary += retmsg;
                ConversionSummary += "\\par ";
            }

            uint? DS1AP_MODULE_VERSIONN = null;
            QSMResult qsmres = sessionManager.GetModuleVersion(DS1AP_MODULE, out DS1AP_MODULE_VERSIONN);
            // If the DS1AP version cannot be read, the version update is skipped and only a
            // message is added; retVal stays unchanged in that case.
            if (qsmres.Code != QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                this.ConversionSummary += "--> Unable to get version for DS1AP module!";
            }
            else{    
            XmlDocument xmlTempContents2 = new XmlDocument();
            xmlTempContents2.LoadXml(
                "<BLOCK_LIST>" +
                "<Block name=\"AUDIO_DS1AP\" ID=\"0x00010775\" version=\"2\" type=\"RX\" />" +
                "</BLOCK_LIST>");

            foreach (XmlNode currNode in xmlTempContents2.FirstChild)
            {
                qsmres = sessionManager.UpdateModuleVersion(
                        obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.ADSP,
                    ConverterUtils.ConvertIDStrToUInt32(currNode.Attributes["ID"].Value), currNode, false);
            }
            // A failed DS1AP update, unlike the other version updates, clears retVal.
            if (qsmres.Code == QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                retmsg = "--> Updated DS1AP module version. \\par ";
                ConversionSummary += "Input: Workspace file \\par ";
                ConversionSummary += retmsg;
                ConversionSummary += "\\par ";
            }
            else
            {
                this.ConversionSummary += "--> Unable to update version for DS1AP module!";
                retVal = false;
            }

                }

            // From here on, retmsg is cleared before each ref call, so each step's message starts
            // empty and is appended once.
            retmsg = "";
            ACDB_Conversions.Convert_9_0_7_to_9_0_8.AddsupportforVRShoebox_Module(sessionManager, ref retmsg);
            ConversionSummary += retmsg;
            retmsg = "";
            ACDB_Conversions.Convert_9_0_8_to_9_0_9.AddSupportForAudioVolumeMultiChannel_Module(sessionManager, ref retmsg);
            ConversionSummary += retmsg;
            retmsg = "";
            ACDB_Conversions.Convert_10_0_10_to_10_0_11.Add_RAS_FIR_DefinitionsToQWSPFile(sessionManager, ref retmsg);
            ConversionSummary += retmsg;
            ConversionSummary += "\\par ";

            XmlDocument xmlTempContentsBwe = new XmlDocument();
            xmlTempContentsBwe.LoadXml(
                "<BLOCK_LIST>" +
                "<Block name=\"CUSTOM_BWE_CONFIG\" ID=\"0x00013259\" version=\"0\" type=\"BOTH\" />" +
                "</BLOCK_LIST>");
            QSMResult qsmResBwe = new QSMResult();
            foreach (XmlNode currNode in xmlTempContentsBwe.FirstChild)
            {
                qsmResBwe = sessionManager.UpdateModuleVersion(
                        obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.ADSP,
                    ConverterUtils.ConvertIDStrToUInt32(currNode.Attributes["ID"].Value), currNode, false);
            }
            // A failure to add the BWE block writes nothing to the summary and does not affect
            // retVal.
            if (qsmResBwe.Code == QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                retmsg = "--> Added CUSTOM_BWE config module. \\par ";
                ConversionSummary += "Input: Workspace file \\par ";
                ConversionSummary += retmsg;
                ConversionSummary += "\\par ";
            }

            QSMResult qsmRes3 = new QSMResult();
            XmlDocument xmlTempContents3 = new XmlDocument();
            xmlTempContents3.LoadXml(
                "<BLOCK_LIST>" +
                "<Block name=\"AUDPROC_MODULE_ID_DTMF_DETECTION\" ID=\"0x00010940\" version=\"0\" type=\"BOTH\" />" +
                "</BLOCK_LIST>");
            foreach (XmlNode currNode in xmlTempContents3.FirstChild)
            {
                // This step adds a new module definition rather than updating a version, and its
                // failure sets the result to false.
                xmlTempContents3.RemoveAll();
                qsmRes3 = sessionManager.AddModuleDefinition(
                        obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.ADSP, currNode);
            }
            // On success this appends the "Input: Workspace file" header and the DTMF message, in
            // the same layout as the other workspace steps.
            if (qsmRes3.Code == QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                retmsg = "--> Added Audio DTMF module. \\par ";
                ConversionSummary += "Input: Workspace file \\par ";
                ConversionSummary += retmsg;
                ConversionSummary += "\\par ";
            }
            else
            {
                ConversionSummary += "Failed to add DTMF module in Workspace file. \\par";
                retVal = false;
            }

            QSMResult qsmRes4 = new QSMResult();
            XmlDocument xmlTempContents4 = new XmlDocument();

            uint? audio_air_version;
            audio_air_version = null;

            // The AUDIO_TX_AIG block is updated only when the query succeeds and returns a
            // version. The update's own result is discarded, so this step never adds to the
            // summary or changes retVal.
            QSMResult qsmRes4_get = sessionManager.GetModuleVersion(audio_air_moduel_id, out audio_air_version);
            if (qsmRes4_get.Code == QACTSessionManagerNS.QSM_RESULT.SUCCESS && audio_air_version != null)
            {


            xmlTempContents4.LoadXml(
                "<BLOCK_LIST>" +
                "<Block name=\"AUDIO_TX_AIG\" ID=\"0x00010716\" version=\"0\" type=\"BOTH\" />" +
                "</BLOCK_LIST>");
            foreach (XmlNode currNode in xmlTempContents4.FirstChild)
            {
                (sessionManager).UpdateModuleVersion(
                        obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.ADSP,
                    ConverterUtils.ConvertIDStrToUInt32(currNode.Attributes["ID"].Value), currNode, false);
            }
            }


            // Prunes the workspace's ADSP module definitions using the same allow-list as the
            // per-file steps. A failure adds a message but leaves retVal unchanged.
            QSMResult qsmres2 = sessionManager.RemoveUnsupportedModules(obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.ADSP, allowedmods);
            if (qsmres2.Code == QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                ConversionSummary += "Input: Workspace file \\par ";
                ConversionSummary += retmsg;
                ConversionSummary += "\\par ";
            }
            else
            {
                ConversionSummary += "Failed to remove deprecated modules in Workspace file. \\par";
            }

            // Sets the workspace version id string after all module definition changes are done.
            sessionManager.UpdateWSPVersionID("4");


            // The voice COPP topology update runs on every file, whatever its type, before the old
            // voice tables are removed.
            foreach (ACDBFileManagerNS.IACDBFileManager acdbfilemanager in lstACDBFileManager)
            {
                ConversionSummary += ACDB_Conversions.Convert_9_0_0_to_9_0_1.UpdateVoiceCOPPTopologyToV3(acdbfilemanager, sessionManager);
            }
            foreach (ACDBFileManagerNS.IACDBFileManager acdbfilemanager in lstACDBFileManager)
            {
                if (acdbfilemanager.FileInfo.FileType == ACDBFileManagerNS.FILE_CATEGORY.GLOBAL)
                {
                    // Global files remove old voice table data for topologies 5, 6 and 18, while
                    // audio-voice files use only 7. Either removal failing clears retVal.
                    List<uint> topologiesToDeleteDataFromGlobalTables = new List<uint>() { 5, 6, 18 };
                    bool removed = ACDB_Conversions.Convert_9_0_1_to_9_0_2.RemoveOldVoiceTables(acdbfilemanager, sessionManager, topologiesToDeleteDataFromGlobalTables);
                    if (removed)
                    {
                        this.ConversionSummary += "--> Deleted data for old voice tables \\par";
                    }
                    else
                    {
                        this.ConversionSummary += "-->Failed to delete data for old voice tables \\par";
                        retVal = false;
                    }
                }
                else if (acdbfilemanager.FileInfo.FileType == ACDBFileManagerNS.FILE_CATEGORY.AUDIOVOICE)
                {
                    List<uint> topologiesToDeleteDataFromVoiceTables = new List<uint>() { 7 };
                    bool removed = ACDB_Conversions.Convert_9_0_1_to_9_0_2.RemoveOldVoiceTables(acdbfilemanager, sessionManager, topologiesToDeleteDataFromVoiceTables);
                    if (removed)
                    {
                        this.ConversionSummary += "--> Deleted data for old voice tables \\par";
                    }
                    else
                    {
                        this.ConversionSummary += "-->Failed to delete data for old voice tables \\par";
                        retVal = false;
                    }
                }
                // This line is appended for every file in the list, including files of other types
                // and files whose table removal just failed.
                this.ConversionSummary += "\r\n--> Updated SWP info successfully.";
            }
            
             

            foreach (ACDBFileManagerNS.IACDBFileManager acdbfilemanager in lstACDBFileManager)
            {
                if (acdbfilemanager.FileInfo.FileType == ACDBFileManagerNS.FILE_CATEGORY.GLOBAL)
                {
                    // The static and dynamic combination steps run in this order and share
                    // associatedTopologyClients. EVS data is migrated to the dynamic table after
                    // both have run.
                    ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.addStaticTableNewCominations(sessionManager, acdbfilemanager, associatedTopologyClients);
                    ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.addDynamicTableNewCominations(sessionManager, acdbfilemanager, associatedTopologyClients);

                    ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.MigrateEVSDataToDynamicTable(acdbfilemanager);
                }
                else if (acdbfilemanager.FileInfo.FileType == ACDBFileManagerNS.FILE_CATEGORY.AUDIOVOICE)
                {
                    // Audio-voice files get only the voice stream table combinations.
                    ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.addVocStreamTableNewCominations(acdbfilemanager);
                }
            }


            foreach (ACDBFileManagerNS.IACDBFileManager acdbfilemanager in lstACDBFileManager)
            {
                // Stamping the new version record is the last change made to each file, so it
                // happens only after every data conversion above has run.
                acdbfilemanager.SetSoftwareVersionInfo(new_acdbVersion);
            }
            

            // Reaching here means no early exit. The result is false if any of the retVal-clearing
            // steps failed, and true otherwise.
            return retVal;
        }
    }
}
