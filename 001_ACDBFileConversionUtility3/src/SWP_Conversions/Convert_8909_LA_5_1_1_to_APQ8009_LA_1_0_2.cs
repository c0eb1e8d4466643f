/*
 * Converts a set of ACDB files plus the session workspace from one software version to a newer
 * one, mostly by calling update steps that live in other converter classes. Work runs in passes
 * over the same file manager list. The first pass records device voice topologies. The second
 * edits global and audio-voice files. Workspace module and version updates follow, then old voice
 * tables are removed and new ones added per file type. The target version info is stamped on every
 * file last. All progress text is appended to ConversionSummary as it goes.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using ResourcesLibrary;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    /// <summary>
    /// Converts MSM8909.LA.1.0 5.1.1 files and their workspace to APQ8009.LA.1.0.2 9.0.15, reusing
    /// update steps from other converters. ConvertVers returns false at once when there are no
    /// files; otherwise it returns false when any step that reports a result failed.
    /// </summary>
    class Convert_8909_LA_5_1_1_to_APQ8009_LA_1_0_2 : SWPConverter
    {
        /// <summary>
        /// Used as the module ID for the version lookups at both points of this converter and for
        /// topology lookup; it matches the ID in the AUDIO_DS1AP XML block further down.
        /// </summary>
        private const UInt32 DS1AP_MODULE = 0x00010775;
        /// <summary>
        /// Matches the ID inside the AUDIO_TX_AIG XML block, so the version lookup and the update
        /// refer to the same module.
        /// </summary>
        private uint audio_air_moduel_id = 0x00010716;
        /// <summary>
        /// Fills both version records and then calls GenerateSummary, so the summary is generated
        /// from the versions set here.
        /// </summary>
        public Convert_8909_LA_5_1_1_to_APQ8009_LA_1_0_2()
        {
            this.FromVersion.SWPName = "MSM8909.LA.1.0";
            this.FromVersion.Major = 5;
            this.FromVersion.Minor = 1;
            this.FromVersion.Revision = 1;

            this.ToVersion.SWPName = "APQ8009.LA.1.0.2";
            this.ToVersion.Major = 9;
            this.ToVersion.Minor = 0;
            this.ToVersion.Revision = 15;
            this.ToVersion.CplInfo = 0;
            GenerateSummary();
        }

        /// <summary>
        /// Success starts true and is cleared only by the Fluence v6-to-v7 passes, a failed DS1AP
        /// version update, a failed DTMF add, or a failed old voice table removal. Every other step
        /// only adds text to ConversionSummary, and its outcome does not affect the return value.
        /// </summary>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool Success = true;
            List<IACDBFileManager> fileManagers = null;
            sessionManager.GetACDBFileManagers(out fileManagers);
            // Created empty and shared by the static and dynamic table steps near the end.
            Dictionary<uint, bool> addedCVDModules = new Dictionary<uint, bool>();
            Dictionary<uint, uint> cvdDeviceIdTopologyList = new Dictionary<uint, uint>();
            List<DeviceProperties> allDevices = null;
            VoiceTopology vTopology;

            // Runs before any file is edited, so updateRVEVersion later receives the
            // device-to-topology map as it was in the input.
            foreach (IACDBFileManager fileManager in fileManagers)
            {
                if (fileManager.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                {
                    fileManager.GetAllDeviceInfo(out allDevices);
                    foreach (DeviceProperties device in allDevices)
                    {
                        vTopology = device.GetVoiceTopology();
                        if (!object.ReferenceEquals(vTopology, null))
                        {
                            // Dictionary.Add throws if a device ID appears twice, for example when
                            // two global files hold the same device. Devices with no voice
                            // topology are skipped.
                            cvdDeviceIdTopologyList.Add(device.DeviceId, vTopology.TopologyId);
                        }
                    }
                }
            }
        
            AcdbVersionInfo outputVersionInfo = null;
            IACDBVersionInfo inputVersionInfo = null;
            // The empty check comes after the topology pass. With zero files that pass does
            // nothing, and this branch then returns false before anything is changed.
            if (fileManagers.Count > 0)
            {
                // Only the first file's version info is read. Its codec name is carried into the
                // output version for every file.
                inputVersionInfo = fileManagers[0].FileInfo.VersionInfo;
            }
            else
            {
                this.ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }
            // The same list drives three removals: module data in global files, the AVCS structure
            // in audio-voice files, and module definitions in the workspace.
            List<uint> unsupportedModules = new List<uint> { 0x00010EED, 0x00010EFD, 0x00010EFE, 0x00010EF8, 0x00010C39, 0x00010C27, 0x000108D6, 0x00010721, 0x00010F08 };
            outputVersionInfo = new AcdbVersionInfo(ToVersion.SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, inputVersionInfo.CodecName, ToVersion.CplInfo);

            foreach (IACDBFileManager fileManager in fileManagers)
            {
                if (fileManager.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                {
                    this.ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.AddClockVotingData(fileManager);
                    this.ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.updateRVEVersion(fileManager, cvdDeviceIdTopologyList);
                    this.ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.CorrectAVSyncDelayData(fileManager);
                    this.ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.AddsupportforAUDIO_EANS_V2(sessionManager);
                    this.ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.removeResamplerEnableParam(fileManager, 1);
                    this.ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.removeUnsupportedModules(fileManager, unsupportedModules);
                    this.ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.updateFluenceProV1module_with_V2(fileManager);
                    this.ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.updateFluenceProV1topo_with_V2(fileManager);
                    this.ConversionSummary += ACDB_Conversions.Convert_9_0_0_to_9_0_1.FluenceV6SpeechReconstructionUpdates(fileManager, sessionManager);
                    this.ConversionSummary += ACDB_Conversions.Convert_9_0_1_to_9_0_2.MuteDetectionUpdates(fileManager);
                    this.ConversionSummary += ACDB_Conversions.Convert_9_0_2_to_9_0_3.UpdateBASSBoost(sessionManager, fileManager);
                    this.ConversionSummary += ACDB_Conversions.Convert_9_0_4_to_9_0_5.AudioSphereInterfaceUpdates(fileManager);
                    List<uint> cvds = new List<uint> { 1, 5, 23, 24 };
                    // updateFluence_v6_to_v7 runs once for each value in the list, and each result
                    // is ANDed into Success.
                    foreach (uint Value in cvds)
                    {
                        // Always true inside this branch. A failed pass clears Success; a later
                        // pass never sets it back to true.
                        if (fileManager.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                        {
                            Success &= ACDB_Conversions.Convert_9_0_5_to_9_0_6.updateFluence_v6_to_v7(sessionManager, fileManager, Value);
                        }
                    }

                    uint? moduleVersion;
                    sessionManager.GetModuleVersion(DS1AP_MODULE, out moduleVersion);
                    List<uint> topologyList = ACDB_Conversions.Convert_9_0_6_to_9_0_7.GetTopologyListContainingModule(sessionManager, DS1AP_MODULE);
                    // A null moduleVersion compares unequal to 0, so DS1AP_Updates runs only when
                    // the lookup actually reported version 0.
                    if (moduleVersion == 0)
                    {
                        this.ConversionSummary += ACDB_Conversions.Convert_9_0_6_to_9_0_7.DS1AP_Updates(fileManager, topologyList);
                    }
                    this.ConversionSummary += ACDB_Conversions.Convert_9_0_10_to_9_0_11.CorrectMadVersion(fileManager);
                }
                else if (fileManager.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                {
                    this.ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.updateAVCSstructure(fileManager, unsupportedModules);
                    this.ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.removeResamplerEnableParam(fileManager, 4);
                    this.ConversionSummary += ACDB_Conversions.Convert_9_0_1_to_9_0_2.removeTimewrapModule(fileManager);  
                    this.ConversionSummary += ACDB_Conversions.Convert_9_0_2_to_9_0_3.UpdateWorkspaceforTimeWarpModule(sessionManager, fileManager);

                    // UpdateAVCSCustomInfo gets a standalone copy of the area definitions.
                    // ImportNode with deep=true is needed because AppendChild throws when given a
                    // node that belongs to another XmlDocument.
                    XmlNode AreaDef;
                    sessionManager.GetAllAreaDefinitions(out AreaDef);
                    XmlDocument tempDoc = new XmlDocument();
                    XmlNode node2 = tempDoc.ImportNode(AreaDef, true);
                    tempDoc.AppendChild(node2);
                    this.ConversionSummary += ACDB_Conversions.Convert_9_0_4_to_9_0_5.UpdateAVCSCustomInfo(tempDoc, fileManager);
                    // Each audio-voice file gets a custom CVD combinations property with zero
                    // entries and IsEnabled set to false.
                    CustomCVDCombinationsList disableCVDCombinationsList = new CustomCVDCombinationsList(0);
                    disableCVDCombinationsList.IsEnabled = false;
                    fileManager.AddGlobalProperty(ACDBV3GlobalPropertyPIDS.CUSTOM_CVD_COMBINATIONS_GLOBAL_PROPERTY, disableCVDCombinationsList);
                }
            }
            //Update Voice table Topo Version
            Dictionary<uint, uint> voiceTables = new Dictionary<uint, uint>();
            // Each key is paired with the version number UpdateTopologyVersion receives for it.
            // For example, 0x00010F77 goes to 6 and 0x00010F73 goes to 5.
            voiceTables.Add(0x00010F77, 6);
            voiceTables.Add(0x00010F8A, 2);
            voiceTables.Add(0x00010F8B, 2);
            voiceTables.Add(0x00010F71, 2);
            voiceTables.Add(0x00010F72, 2);
            voiceTables.Add(0x00010F73, 5);
            voiceTables.Add(0x00010F74, 3);
            voiceTables.Add(0x00010F75, 3);
            voiceTables.Add(0x00010F89, 2);
            voiceTables.Add(0x00010F87, 2);
            voiceTables.Add(0x00010F88, 2);
            voiceTables.Add(0x00010F86, 2);

            sessionManager.UpdateTopologyVersion(voiceTables);

            string summary = "";

            // summary is not reset between these two calls, so AddsupportforLEC_Module receives
            // whatever text AddsupportforMEC_Module left in it.
            ACDB_Conversions.Convert_9_0_2_to_9_0_3.AddsupportforMEC_Module(sessionManager, ref summary);
            ConversionSummary += summary;
            ACDB_Conversions.Convert_9_0_3_to_9_0_4.AddsupportforLEC_Module(sessionManager, ref summary);
            ConversionSummary += summary;

            //Updating the AudioSphere module version
            QSMResult result = new QSMResult();
            XmlDocument audioSphereModule = new XmlDocument();
            audioSphereModule.LoadXml("<BLOCK_LIST><Block name=\"AUDIOSPHERE\" ID=\"0x00010916\" version=\"1\" type=\"RX\" /></BLOCK_LIST>");
            // Iterating the BLOCK_LIST node walks its child Block elements. The ID attribute
            // string is parsed to a uint and passed along with the whole node.
            foreach (XmlNode module in audioSphereModule.FirstChild)
            {
                result = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, (System.Convert.ToUInt32(ConverterUtils.ConvertIDStrToUInt32(module.Attributes["ID"].Value))), module, false);
            }

            // Only the last UpdateModuleVersion result is kept. With a single Block, that is the
            // AudioSphere update.
            if (result.Code == QSM_RESULT.SUCCESS)
            {
                //Factory version updation success
                summary = "--> Updated AudioSphere module version. \\par ";
                this.ConversionSummary += "Input: Workspace file \\par ";

                this.ConversionSummary += summary;
                this.ConversionSummary += "\\par ";
            }

            //Updating the Fluence/Fluence Pro module's version
            result = new QSMResult();
            XmlDocument module_ = new XmlDocument();
            module_.LoadXml("<BLOCK_LIST><Block name=\"TX_VOICE_FV5ECNS_SM\" ID=\"0x00010F09\" version=\"8\" type=\"TX\" /><Block name=\"TX_VOICE_FV5ECNS_DM\" ID=\"0x00010F0A\" version=\"9\" type=\"TX\" /><Block name=\"TX_VOICE_FLUENCE_PROV2\" ID=\"0x00010F17\" version=\"6\" type=\"TX\" /><Block name=\"TX_VOICE_DM_FV5_BROADSIDE\" ID=\"0x00010F18\" version=\"5\" type=\"TX\" /><Block name=\"TX_VOICE_SMECNS_V2\" ID=\"0x00010F1F\" version=\"3\" type=\"TX\" /></BLOCK_LIST>");
            // Five Fluence/SMECNS blocks are updated in turn, but result is overwritten each time.
            // The summary line below therefore depends only on the TX_VOICE_SMECNS_V2 update.
            foreach (XmlNode module in module_.FirstChild.ChildNodes)
            {
                result = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, (System.Convert.ToUInt32(ConverterUtils.ConvertIDStrToUInt32(module.Attributes["ID"].Value))), module, true);
            }

            if (result.Code == QSM_RESULT.SUCCESS)
            {
                //Factory version updation success
                summary = "-->\\b Updated Fluence/Fluence Pro and SMECNS Modules \\b0 \\par ";

                this.ConversionSummary += summary;
                this.ConversionSummary += "\\par ";
            }

            uint? audio_ds1ap_id;
            // Only the result code gates the DS1AP update. The returned version value itself is
            // not inspected here.
            QSMResult code = sessionManager.GetModuleVersion(DS1AP_MODULE, out audio_ds1ap_id);
            if (code.Code != QSM_RESULT.SUCCESS)
            {
                this.ConversionSummary += "--> Unable to get version for DS1AP module!";
            }
            else
            {

                XmlDocument module__ = new XmlDocument();
                module__.LoadXml("<BLOCK_LIST><Block name=\"AUDIO_DS1AP\" ID=\"0x00010775\" version=\"2\" type=\"RX\" /></BLOCK_LIST>");
                foreach (XmlNode module in module__.FirstChild)
                {
                    code = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, (System.Convert.ToUInt32(ConverterUtils.ConvertIDStrToUInt32(module.Attributes["ID"].Value))), module, false);
                }

                if (code.Code == QSM_RESULT.SUCCESS)
                {
                    //Factory version updation success
                    summary = "--> Updated DS1AP module version. \\par ";
                    this.ConversionSummary += "Input: Workspace file \\par ";
                    
                    this.ConversionSummary += summary;
                    this.ConversionSummary += "\\par ";
                }
                else
                {
                    this.ConversionSummary += "--> Unable to update version for DS1AP module!";
                    // Unlike the AudioSphere and Fluence updates, a failed DS1AP version update
                    // clears Success.
                    Success = false;
                }
            }
            //Adding VR_SHOEBOX module to AUDIO DSP
            summary = "";
            ACDB_Conversions.Convert_9_0_7_to_9_0_8.AddsupportforVRShoebox_Module(sessionManager, ref summary);
            this.ConversionSummary += summary;

            //Adding AUDIO VOLUME MULITCHANNEL module to AUDIO DSP
            summary = "";
            ACDB_Conversions.Convert_9_0_8_to_9_0_9.AddSupportForAudioVolumeMultiChannel_Module(sessionManager, ref summary);
            this.ConversionSummary += summary;

            //Adding RAS & FIR definitions to qwsp file
            summary = "";
            ACDBFileConversionUtility3.ACDB_Conversions.Convert_10_0_10_to_10_0_11.Add_RAS_FIR_DefinitionsToQWSPFile(sessionManager, ref summary);
            this.ConversionSummary += summary;

            this.ConversionSummary += "\\par ";

            //Adding BWE config
            XmlDocument bwe_module_ = new XmlDocument();
            bwe_module_.LoadXml("<BLOCK_LIST><Block name=\"CUSTOM_BWE_CONFIG\" ID=\"0x00013259\" version=\"0\" type=\"BOTH\" /></BLOCK_LIST>");

            result = new QSMResult();

            // The BWE block result only decides whether a summary line is written. A failure adds
            // no text and leaves Success unchanged.
            foreach (XmlNode module in bwe_module_.FirstChild)
            {
                result = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, (System.Convert.ToUInt32(ConverterUtils.ConvertIDStrToUInt32(module.Attributes["ID"].Value))), module, false);
            }

            if (result.Code == QSM_RESULT.SUCCESS)
            {
                //Factory version updation success
                summary = "--> Added CUSTOM_BWE config module. \\par ";
                this.ConversionSummary += "Input: Workspace file \\par ";

                this.ConversionSummary += summary;
                this.ConversionSummary += "\\par ";
            }

            //Adding DTMF module in AUDIO DSP
            XmlDocument dtmf_module_ = new XmlDocument();
            dtmf_module_.LoadXml("<BLOCK_LIST><Block name=\"AUDPROC_MODULE_ID_DTMF_DETECTION\" ID=\"0x00010940\" version=\"0\" type=\"BOTH\" /></BLOCK_LIST>");

            QSMResult resultTempo = new QSMResult();

            foreach (XmlNode module in dtmf_module_.FirstChild)
            {
                dtmf_module_.RemoveAll();
                resultTempo = sessionManager.AddModuleDefinition(DSP_TYPE.ADSP, module);
            }

            // A failed DTMF add sets Success to false.
            if (resultTempo.Code == QSM_RESULT.SUCCESS)
            {
                //Factory version updation success
                summary = "--> Added Audio DTMF module. \\par ";
                this.ConversionSummary += "Input: Workspace file \\par ";

                this.ConversionSummary += summary;
                this.ConversionSummary += "\\par ";
            }
            else
            {
                this.ConversionSummary += "Failed to add DTMF module in Workspace file. \\par";
                Success = false;
            }

            uint? audio_air_fv;
            QSMResult audio_air_result = sessionManager.GetModuleVersion(audio_air_moduel_id, out audio_air_fv);
            // The AUDIO_TX_AIG version is rewritten only when the lookup succeeds and returns a
            // value. Its result__ is not read, so this step neither adds summary text nor changes
            // Success.
            if (audio_air_result.Code == QSM_RESULT.SUCCESS)
            {
                if (audio_air_fv.HasValue == true)
                {
                    XmlDocument module____ = new XmlDocument();
                    QSMResult result__ = new QSMResult();
                    module____.LoadXml("<BLOCK_LIST><Block name=\"AUDIO_TX_AIG\" ID=\"0x00010716\" version=\"0\" type=\"BOTH\" /></BLOCK_LIST>");
                    foreach (XmlNode module in module____.FirstChild)
                    {
                        result__ = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, (System.Convert.ToUInt32(ConverterUtils.ConvertIDStrToUInt32(module.Attributes["ID"].Value))), module, false);
                    }
                }
            }

            //Removing deprecated modules from workspace
            QSMResult removeResult = sessionManager.RemoveUnsupportedModules(DSP_TYPE.ADSP, unsupportedModules);
            // On success the text appended is whatever summary last held. A failure writes a
            // message but leaves Success unchanged.
            if (removeResult.Code == QSM_RESULT.SUCCESS)
            {
                this.ConversionSummary += "Input: Workspace file \\par ";
                this.ConversionSummary += summary;
                this.ConversionSummary += "\\par ";
            }
            else
            {
                this.ConversionSummary += "Failed to remove deprecated modules in Workspace file. \\par";
            }

            //Update the workspace file version ID to 4
            sessionManager.UpdateWSPVersionID("4");
            // UpdateVoiceCOPPTopologyToV3 is called for every file manager whatever its file type.
            foreach (IACDBFileManager fileManager in fileManagers)
            {
                this.ConversionSummary += ACDB_Conversions.Convert_9_0_0_to_9_0_1.UpdateVoiceCOPPTopologyToV3(fileManager, sessionManager);
            }

            //Removing old voice tables from acdb file
            foreach (IACDBFileManager fileManager in fileManagers)
            {
                if (fileManager.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                {
                    // Global files lose tables 5, 6 and 18, and audio-voice files lose table 7.
                    // Both removals run after the workspace version ID is set to 4.
                    List<uint> TableIDs = new List<uint> { 5, 6, 18 };
                    // A failed removal for any global or bus table file clears Success; it never
                    // sets it back to true.
                    bool removed = ACDB_Conversions.Convert_9_0_1_to_9_0_2.RemoveOldVoiceTables(fileManager, sessionManager, TableIDs);
                    Success &= removed;

                    if (removed == true)
                    {
                        this.ConversionSummary += "--> Deleted data for old voice tables \\par";
                    }
                    else
                    {
                        this.ConversionSummary += "-->Failed to delete data for old voice tables \\par";
                    }
                }
                else if (fileManager.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                {
                    List<uint> TableIDs = new List<uint> { 7 };
                    bool removed = ACDB_Conversions.Convert_9_0_1_to_9_0_2.RemoveOldVoiceTables(fileManager, sessionManager, TableIDs);
                    Success &= removed;

                    if (removed == true)
                    {
                        this.ConversionSummary += "--> Deleted data for old voice tables \\par";
                    }
                    else
                    {
                        this.ConversionSummary += "-->Failed to delete data for old voice tables \\par";
                    }
                }
                // This line sits outside the type branches, so it is appended once per file
                // manager, including files that are neither global nor audio-voice.
                this.ConversionSummary += "\r\n--> Updated SWP info successfully.";
            }

            //Add new voice tables

            string summary_ = "";

            foreach (IACDBFileManager fileManager in fileManagers)
            {
                if (fileManager.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                {
                    // Both calls receive the same addedCVDModules dictionary instance, so anything
                    // the static table step records in it is visible to the dynamic table step.
                    summary_ += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.addStaticTableNewCominations(sessionManager, fileManager, addedCVDModules);
                    summary_ += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.addDynamicTableNewCominations(sessionManager, fileManager, addedCVDModules);
                    summary_ += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.MigrateEVSDataToDynamicTable(fileManager);
                    
                }
                else if (fileManager.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                {
                    summary_ += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.addVocStreamTableNewCominations(fileManager);
                }
            }
            // Text from the new-table steps is gathered in summary_ and added to ConversionSummary
            // in one append.
            ConversionSummary += summary_;
            foreach (IACDBFileManager fileManager in fileManagers)
            {
                // The version info is stamped only after all data and workspace changes have run.
                // It is applied to every file manager, including files whose steps failed.
                fileManager.SetSoftwareVersionInfo(outputVersionInfo);
            }

            return Success;
        }
    }
}
