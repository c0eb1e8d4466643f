/*
 * Upgrades a loaded set of calibration files and the session's workspace from MSM8909.LA.1.0 5.1.1
 * to MSM8909.LA.3.0 9.1.0 by chaining step methods from other converter classes. ConvertVers first
 * maps each voice device to its voice topology and rewrites quad-mic speakerphone topologies
 * through correctDataForQuadMicDevice. It then runs per-file steps chosen by file category
 * (audio-voice or global). After that it updates workspace topology and module versions, adds or
 * removes module definitions and sets the workspace version ID. It finishes by removing old voice
 * tables, adding new table combinations and stamping every file header with the target version.
 * Each step's text is appended to ConversionSummary, and only some failures make the method return
 * false.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using System.Xml;
using ACDBFileConversionUtility3;
using ACDBFileConversionUtility3.ACDB_Conversions;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using ResourcesLibrary;
using QACTSessionManagerNS = com.obviro.mm.avt.qact.QACTSessionManagerNS;
#endregion

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    class Convert_8909_LA_5_1_1_to_8909_LA_9_1_0 : SWPConverter
    {
        #region Data Members
        /// <summary>
        /// Topology ID that correctDataForQuadMicDevice looks for in both the voice topology and
        /// the audio topology list of the quad-mic device. It is public static rather than const,
        /// so other code can read or assign it.
        /// </summary>
        public static uint VOICE_TX_QuadMicFluence = 0x00010F75;
        /// <summary>
        /// Replacement written in place of VOICE_TX_QuadMicFluence; the same value serves as both
        /// the new voice topology ID and the new audio topology ID.
        /// </summary>
        public static uint VOICE_TX_QM_FLUENCE_PROV2 = 0x00010F87;
        /// <summary>
        /// The workspace version of this module decides whether DS1AP_Updates runs for each voice
        /// file, and the workspace entry is later raised to version 2.
        /// </summary>
        private const uint DS1AP_MODULE = 0x00010775;
        /// <summary>
        /// Only the device with this ID has its topologies rewritten by
        /// correctDataForQuadMicDevice; every other device is left untouched.
        /// </summary>
        private const uint spkrPhoneQuadMicDevID = 0x13;

        /// <summary>
        /// Queried in the last workspace module step; the AUDIO_TX_AIG block with this same ID is
        /// updated only when the workspace reports a version for it.
        /// </summary>
        private uint audio_air_moduel_id = 0x00010716;
        #endregion

        #region Cnstr
        public Convert_8909_LA_5_1_1_to_8909_LA_9_1_0()
            : base()
        {
            // The source and target records are filled in here so ConvertVers can read them;
            // ToVersion, including CplInfo, also feeds the header version stamped on every file.
            FromVersion.SWPName = "MSM8909.LA.1.0";
            FromVersion.Major = 5;
            FromVersion.Minor = 1;
            FromVersion.Revision = 1;

            ToVersion.SWPName = "MSM8909.LA.3.0";
            ToVersion.Major = 9;
            ToVersion.Minor = 1;
            ToVersion.Revision = 0;
            ToVersion.CplInfo = 0;
            // Called only after both version records are complete.
            GenerateSummary();
        }
        #endregion

        #region ConvertVers Methodd
        /// <summary>
        /// Returns false at once when no files are loaded. Otherwise it is false when a Fluence
        /// v6-to-v7 update, the DTMF add, or a voice table removal for any file failed.
        /// </summary>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            // Stays true unless a Fluence v6-to-v7 call, the DS1AP version update, the DTMF
            // definition add or an old-voice-table removal fails; other step failures only show up
            // in the summary text.
            bool retVal = true;
            List<IACDBFileManager> acdbfilelist = null;
            sessionManager.GetACDBFileManagers(out acdbfilelist);
            // Starts empty and is shared by the static and dynamic table-combination calls for
            // every voice file, so entries recorded by one call are visible to the later calls.
            Dictionary<uint, bool> modifiedReverbTbl = new Dictionary<uint, bool>();

            // Maps device ID to voice topology ID. It is filled before the quad-mic correction
            // runs, so updateRVEVersion sees each device's topology as it was in the input.
            // Dictionary.Add throws if the same device ID appears in two voice files.
            Dictionary<uint, uint> rveDevices = new Dictionary<uint, uint>();
            List<DeviceProperties> deviceinfo = null;
            foreach (IACDBFileManager filemanager in acdbfilelist)
            {
                if (filemanager.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                {
                    filemanager.GetAllDeviceInfo(out deviceinfo);
                    foreach (DeviceProperties device in deviceinfo)
                    {
                        VoiceTopology volist = device.GetVoiceTopology();
                        // Devices without a voice topology are left out of the map.
                        if (volist != null)
                        {
                            rveDevices.Add(device.DeviceId, volist.TopologyId);
                        }
                    }
                }
            }
            IACDBVersionInfo ptrNewFileVersionInfo = null;
            // The first file's version info only supplies the codec name for the new header
            // version. An empty list ends the conversion here with false, before any file or
            // workspace change.
            if (acdbfilelist.Count > 0)
            {
                ptrNewFileVersionInfo = acdbfilelist[0].FileInfo.VersionInfo;
            }
            else
            {
                // \par is the RTF paragraph control word. The summary is built as RTF text, with
                // \b and \b0 toggling bold elsewhere.
                this.ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            // The same ID list is removed from voice data by removeUnsupportedModules, passed to
            // updateAVCSstructure for the global file and removed from the workspace by
            // RemoveUnsupportedModules.
            List<uint> moduleIDList = new List<uint>() { 69357, 69373, 69374, 69368, 68665, 68647, 67798, 67361, 69384 };
            // Built once and stamped on every file header at the very end.
            AcdbVersionInfo actualnewversion = new AcdbVersionInfo(ToVersion.SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, ptrNewFileVersionInfo.CodecName, ToVersion.CplInfo);

            // Runs as its own pass, so every voice file has its quad-mic topology rewritten before
            // any file enters the conversion steps below.
            foreach (IACDBFileManager filemanager in acdbfilelist)
            {
                if ((filemanager.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE))
                {
                    correctDataForQuadMicDevice(filemanager);
                }
            }
            // Voice files get data-level steps and the global file gets workspace-related steps;
            // any other category falls to default and is skipped.
            foreach (IACDBFileManager filemanager in acdbfilelist)
            {
                switch (filemanager.FileInfo.FileType)
                {
                    case FILE_CATEGORY.AUDIOVOICE:
                        {
                            #region Call Version Conversions here

                            //rel7.0.7
                            ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.AddClockVotingData(filemanager);
                            // Receives the device-to-topology map gathered before any file was
                            // changed.
                            ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.updateRVEVersion(filemanager, rveDevices);
                            ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.CorrectAVSyncDelayData(filemanager);
                            // Takes the session rather than the file, so it runs once for each
                            // voice file processed.
                            ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.AddsupportforAUDIO_EANS_V2(sessionManager);
                            // The second argument differs by category: voice files pass 1 here,
                            // and the global file passes 4 in the matching call below.
                            ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.removeResamplerEnableParam(filemanager, 1);

                            //rel7.0.8
            ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.removeUnsupportedModules(filemanager, moduleIDList);
            ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.updateFluenceProV1module_with_V2(filemanager);
            ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.updateFluenceProV1topo_with_V2(filemanager);

            //rel7.1.4
            ConversionSummary += Convert_9_0_0_to_9_0_1.FluenceV6SpeechReconstructionUpdates(filemanager, sessionManager);
            //REL7.1.5
            ConversionSummary += Convert_9_0_1_to_9_0_2.MuteDetectionUpdates(filemanager);
            //REL7.1.6 
            ConversionSummary += Convert_9_0_2_to_9_0_3.UpdateBASSBoost(sessionManager, filemanager);
            ConversionSummary += Convert_9_0_4_to_9_0_5.AudioSphereInterfaceUpdates(filemanager);
            // The Fluence v6-to-v7 update runs once for each of these IDs. A failed call sets
            // retVal to false.
            List<uint> launchTopolyList = new List<uint>() { 1, 5, 23, 24 };
            foreach (uint top in launchTopolyList)
            {
                if (filemanager.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                {
                    // &= on bool evaluates both sides, so every listed topology is still tried
                    // after an earlier call fails.
                    retVal &= Convert_9_0_5_to_9_0_6.updateFluence_v6_to_v7(sessionManager, filemanager, top);
                }
            }

            uint? DS1APVersion;
            // Read from the workspace inside the per-file loop. A missing version leaves
            // DS1APVersion null, which skips DS1AP_Updates.
            sessionManager.GetModuleVersion(DS1AP_MODULE,out DS1APVersion);
            List <uint >topoList =Convert_9_0_6_to_9_0_7.GetTopologyListContainingModule(sessionManager,DS1AP_MODULE);
            // DS1AP_Updates runs on the returned topologies only while the workspace reports
            // version 0; the workspace entry is raised to 2 only after every file has passed
            // through here.
            if (DS1APVersion.HasValue && DS1APVersion.Value == 0)
            {
                ConversionSummary += Convert_9_0_6_to_9_0_7.DS1AP_Updates(filemanager, topoList);
            }
            ConversionSummary += Convert_9_0_10_to_9_0_11.CorrectMadVersion(filemanager);
                            #endregion
                            break;
                        }
                    case FILE_CATEGORY.GLOBAL:
                        {
                            #region Call WSP Version conversions here
                            //rel7.0.7
                            ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.updateAVCSstructure(filemanager, moduleIDList);

                            ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.removeResamplerEnableParam(filemanager, 4);

                            //rel7.1.4
                            ConversionSummary += Convert_9_0_1_to_9_0_2.removeTimewrapModule(filemanager);
                           //REL7.1.5
                            ConversionSummary += Convert_9_0_2_to_9_0_3.UpdateWorkspaceforTimeWarpModule(sessionManager, filemanager);
                            
                            
                            //rel7.1.6
                            //Update AVCS Custom Param
                            System.Xml.XmlNode blockList;
                            // The returned node belongs to another document, so it is deep-copied
                            // with ImportNode into a fresh XmlDocument; XmlDocument does not
                            // accept appending a node owned by a different document.
                            sessionManager.GetAllAreaDefinitions(out blockList);
                            XmlDocument doc = new XmlDocument();
                            XmlNode areaList = doc.ImportNode(blockList, true);
                            doc.AppendChild(areaList);
                            ConversionSummary += Convert_9_0_4_to_9_0_5.UpdateAVCSCustomInfo(doc, filemanager);
                            // Each global file also gets a CUSTOM_CVD_COMBINATIONS global
                            // property, created with the constructor argument 0 and IsEnabled set
                            // to false.
                            CustomCVDCombinationsList propertydata = new CustomCVDCombinationsList(0);
                            propertydata.IsEnabled = false;
                            filemanager.AddGlobalProperty(ACDBV3GlobalPropertyPIDS.CUSTOM_CVD_COMBINATIONS_GLOBAL_PROPERTY, propertydata);
                            #endregion
                            break;
                        }
                    default:
                        break;
                }
            }

            //update topology supporting new module IDs
            Dictionary<uint, uint> topoVersionList = new Dictionary<uint, uint>();
            #region topology list
            // Each entry maps a topology ID to the version the workspace should record; for
            // example, topology 69495 becomes version 6. Dictionary.Add allows each ID only once.
            topoVersionList.Add(69495, 6);
            topoVersionList.Add(69514, 2);
            topoVersionList.Add(69515, 2);
            topoVersionList.Add(69489, 2);
            topoVersionList.Add(69490, 2);
            topoVersionList.Add(69491, 5);
            topoVersionList.Add(69492, 3);
            topoVersionList.Add(69493, 3);
            topoVersionList.Add(69513, 2);
            topoVersionList.Add(69511, 2);
            topoVersionList.Add(69512, 2);
            topoVersionList.Add(69510, 2);
            #endregion
            // Applied once to the workspace after all per-file steps, not once per file.
            sessionManager.UpdateTopologyVersion(topoVersionList);
            #region REL7.1.3
            // logmsg is passed by ref into each helper, and its contents are appended to the
            // summary afterwards.
            string logmsg = "";
            //Update MEC Data
            Convert_9_0_2_to_9_0_3.AddsupportforMEC_Module(sessionManager, ref logmsg);
            ConversionSummary += logmsg;
            #endregion

            #region REL7.1.4
            //Update LEC data
            Convert_9_0_3_to_9_0_4.AddsupportforLEC_Module(sessionManager, ref logmsg);
            ConversionSummary += logmsg;
#endregion

            #region REL7.1.6
            QACTSessionManagerNS.QSMResult qr = new QACTSessionManagerNS.QSMResult();
            XmlDocument doc1 = new XmlDocument();
            doc1.LoadXml("<BLOCK_LIST><Block name=\"AUDIOSPHERE\" ID=\"0x00010916\" version=\"1\" type=\"RX\" /></BLOCK_LIST>");
            // XmlNode enumerates its child nodes, so this loop visits each Block under BLOCK_LIST;
            // with one block, qr holds that single call's result.
            foreach (XmlNode node in doc1.FirstChild)
            {
                qr = sessionManager.UpdateModuleVersion(obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.ADSP,
                    ConverterUtils.ConvertIDStrToUInt32(node.Attributes["ID"].Value), node, false);
            }

            // A failure here only leaves out the message; retVal is unchanged.
            if (qr.Code == QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                logmsg = "--> Updated AudioSphere module version. \\par ";
                ConversionSummary += "Input: Workspace file \\par ";
                ConversionSummary += logmsg;
                ConversionSummary += "\\par ";
            }

            #endregion
            #region REL7.1.8

            QACTSessionManagerNS.QSMResult moduleUpdateResult = new QACTSessionManagerNS.QSMResult();
            XmlDocument moduleInfo = new XmlDocument();
            moduleInfo.LoadXml("<BLOCK_LIST><Block name=\"TX_VOICE_FV5ECNS_SM\" ID=\"0x00010F09\" version=\"8\" type=\"TX\" /><Block name=\"TX_VOICE_FV5ECNS_DM\" ID=\"0x00010F0A\" version=\"9\" type=\"TX\" /><Block name=\"TX_VOICE_FLUENCE_PROV2\" ID=\"0x00010F17\" version=\"6\" type=\"TX\" /><Block name=\"TX_VOICE_DM_FV5_BROADSIDE\" ID=\"0x00010F18\" version=\"5\" type=\"TX\" /><Block name=\"TX_VOICE_SMECNS_V2\" ID=\"0x00010F1F\" version=\"3\" type=\"TX\" /></BLOCK_LIST>");
            // The five Fluence and SMECNS blocks are updated in document order. moduleUpdateResult
            // keeps only the result of the last block, so the check below is based on that call.
            foreach (XmlNode node in moduleInfo.FirstChild.ChildNodes)
            {
                moduleUpdateResult = sessionManager.UpdateModuleVersion(obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.ADSP,
                    ConverterUtils.ConvertIDStrToUInt32(node.Attributes["ID"].Value), node, true);
            }

            if (moduleUpdateResult.Code == QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                logmsg = "-->\\b Updated Fluence/Fluence Pro and SMECNS Modules \\b0 \\par ";
                ConversionSummary += logmsg;
                ConversionSummary += "\\par ";
            }
                   
            #endregion

           #region REL7.1.9
            uint? DS1APModVersion; ;
            // Read again here, after the per-file DS1AP_Updates calls. If the query fails, the
            // version update is skipped and retVal is unchanged; only a failed update returns
            // false.
            QACTSessionManagerNS.QSMResult qr1 = sessionManager.GetModuleVersion(DS1AP_MODULE, out DS1APModVersion);
            if (qr1.Code != QSM_RESULT.SUCCESS)
            {
                this.ConversionSummary += "--> Unable to get version for DS1AP module!";
            }
            else
            {
                XmlDocument moduleInfo1 = new XmlDocument();
                moduleInfo1.LoadXml("<BLOCK_LIST><Block name=\"AUDIO_DS1AP\" ID=\"0x00010775\" version=\"2\" type=\"RX\" /></BLOCK_LIST>");
                foreach (XmlNode node in moduleInfo1.FirstChild)
                {
                    qr1 = sessionManager.UpdateModuleVersion(obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.ADSP,
                        ConverterUtils.ConvertIDStrToUInt32(node.Attributes["ID"].Value), node, false);
                }

                if (qr1.Code == QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                {
                    logmsg = "--> Updated DS1AP module version. \\par ";
                    ConversionSummary += "Input: Workspace file \\par ";
                    ConversionSummary += logmsg;
                    ConversionSummary += "\\par ";
                }
                else
                {
                    this.ConversionSummary += "--> Unable to update version for DS1AP module!";
                    retVal = false;
                }
            }



            // Cleared before each ref call, so every append carries only that call's message.
            logmsg = "";
            //Update VR ShoeBox Data
            Convert_9_0_7_to_9_0_8.AddsupportforVRShoebox_Module(sessionManager, ref logmsg);
            ConversionSummary += logmsg;
            
            logmsg = "";
            //Update MC Volume
            Convert_9_0_8_to_9_0_9.AddSupportForAudioVolumeMultiChannel_Module(sessionManager, ref logmsg);
            ConversionSummary += logmsg;
            
            logmsg = "";
            //Update RAS Coeff Data
            Convert_10_0_10_to_10_0_11.Add_RAS_FIR_DefinitionsToQWSPFile(sessionManager, ref logmsg);
            ConversionSummary += logmsg;
            ConversionSummary += "\\par ";

            #endregion

            #region REL7.1.15

            XmlDocument moduleInfo2 = new XmlDocument();
            moduleInfo2.LoadXml("<BLOCK_LIST><Block name=\"CUSTOM_BWE_CONFIG\" ID=\"0x00013259\" version=\"0\" type=\"BOTH\" /></BLOCK_LIST>");
            QACTSessionManagerNS.QSMResult qr2 = new QACTSessionManagerNS.QSMResult();
            foreach (XmlNode node in moduleInfo2.FirstChild)
            {
                qr2 = sessionManager.UpdateModuleVersion(obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.ADSP,
                    ConverterUtils.ConvertIDStrToUInt32(node.Attributes["ID"].Value), node, false);
            }

            // Same single-block pattern as the AudioSphere update: success adds a message, and
            // failure changes neither the summary nor retVal.
            if (qr2.Code == QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                logmsg = "--> Added CUSTOM_BWE config module. \\par ";
                ConversionSummary += "Input: Workspace file \\par ";
                ConversionSummary += logmsg;
                ConversionSummary += "\\par ";
            }
            #endregion

            #region REL7.1.17

            XmlDocument moduleInfo3 = new XmlDocument();
            moduleInfo3.LoadXml("<BLOCK_LIST><Block name=\"AUDPROC_MODULE_ID_DTMF_DETECTION\" ID=\"0x00010940\" version=\"0\" type=\"BOTH\" /></BLOCK_LIST>");
            QACTSessionManagerNS.QSMResult qr3 = new QACTSessionManagerNS.QSMResult();
            foreach (XmlNode node in moduleInfo3.FirstChild)
            {
                // Clearing the document while iterating still leaves this node usable. The
                // enumerator is over the BLOCK_LIST element, which is detached but keeps its
                // children, and node remains a valid element for AddModuleDefinition. Failing to
                // add DTMF sets retVal to false.
                moduleInfo3.RemoveAll();
                qr3 = sessionManager.AddModuleDefinition(obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.ADSP,
                    node);
            }

            if (qr3.Code == QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                logmsg = "--> Added Audio DTMF module. \\par ";
                ConversionSummary += "Input: Workspace file \\par ";
                ConversionSummary += logmsg;
                ConversionSummary += "\\par ";
            }
            else
            {
                this.ConversionSummary += "Failed to add DTMF module in Workspace file. \\par";
                retVal = false;
            }
            #endregion

            #region REL9.0.1

            uint? version;
            version = null;
            // version starts null, so the check below also rejects a success result that reports
            // no version.
            QACTSessionManagerNS.QSMResult result = sessionManager.GetModuleVersion(audio_air_moduel_id, out version);
            XmlDocument moduleInfo4;

            // The AUDIO_TX_AIG block is updated only when the workspace already reports a version
            // for this module; otherwise the workspace is left as it is.
            if (result.Code == QSM_RESULT.SUCCESS && (version != null))
            {

                moduleInfo4 = new XmlDocument();
                QSMResult qr4 = new QSMResult();
                moduleInfo4.LoadXml("<BLOCK_LIST><Block name=\"AUDIO_TX_AIG\" ID=\"0x00010716\" version=\"0\" type=\"BOTH\" /></BLOCK_LIST>");
                foreach (XmlNode node in moduleInfo4.FirstChild)
                {
                    qr4 = sessionManager.UpdateModuleVersion(obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.ADSP,
                        ConverterUtils.ConvertIDStrToUInt32(node.Attributes["ID"].Value), node, false);
                }
            }

#endregion

            // Removes from the workspace the same module IDs removed from the voice data earlier;
            // a failure is only logged.
            QSMResult qr5 = sessionManager.RemoveUnsupportedModules(obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.ADSP, moduleIDList);

            if (qr5.Code == QSM_RESULT.SUCCESS)
            {
                ConversionSummary += "Input: Workspace file \\par ";
                ConversionSummary += logmsg;
                ConversionSummary += "\\par ";
            }
            else
            {
                this.ConversionSummary += "Failed to remove deprecated modules in Workspace file. \\par";
            }




            //Update the WSP version to 4
            sessionManager.UpdateWSPVersionID("4");

            // Runs for every file regardless of category.
            foreach (IACDBFileManager filemanager in acdbfilelist)
            {
                ConversionSummary += ACDB_Conversions.Convert_9_0_0_to_9_0_1.UpdateVoiceCOPPTopologyToV3(filemanager, sessionManager);

            }
            foreach (IACDBFileManager filemanager in acdbfilelist)
            {
                if (filemanager.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                {

                    // Data files and the workspace file pass different table lists to
                    // RemoveOldVoiceTables. A failed call sets retVal to false.
                    List<uint> CtrlModule = new List<uint>() { 5, 6, 18 };


                    bool removed = ACDB_Conversions.Convert_9_0_1_to_9_0_2.RemoveOldVoiceTables(filemanager, sessionManager, CtrlModule);
                    // removed is computed before the &&, so RemoveOldVoiceTables runs for each
                    // file even after an earlier failure.
                    retVal = retVal && removed;
                    if (removed)
                    {
                        ConversionSummary += "--> Deleted data for old voice tables \\par";
                    }
                    else
                    {
                        ConversionSummary += "-->Failed to delete data for old voice tables \\par";
                    }
                }

                else if (filemanager.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                {
                    List<uint> CPModule = new List<uint>() { 7 };


                    bool removed = ACDB_Conversions.Convert_9_0_1_to_9_0_2.RemoveOldVoiceTables(filemanager, sessionManager, CPModule);
                    retVal = retVal && removed;
                    if (removed)
                    {
                        ConversionSummary += "--> Deleted data for old voice tables \\par";
                    }
                    else
                    {
                        ConversionSummary += "-->Failed to delete data for old voice tables \\par";
                    }
                }


                // Appended once per file for any category, whatever the table removal result.
                ConversionSummary += "\r\n--> Updated SWP info successfully.";
            }
            foreach (IACDBFileManager filemanager in acdbfilelist)
            {
                #region Add new table combinations here;
                // Voice files get new static and dynamic table combinations, with the static pass
                // first, and then have EVS data moved into the dynamic table. The global file only
                // gets new voice stream table combinations.
                if (filemanager.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                {
                    ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.addStaticTableNewCominations((sessionManager), filemanager, modifiedReverbTbl);
                    ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.addDynamicTableNewCominations((sessionManager), filemanager, modifiedReverbTbl);
                    ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.MigrateEVSDataToDynamicTable(filemanager);

                }
                else if (filemanager.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                {
                    ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.addVocStreamTableNewCominations(filemanager);
                }
                #endregion
            }

            //now set the conversion to complete in the file headers
            foreach (IACDBFileManager filemanager in acdbfilelist)
            {
                // Stamped last, after every conversion step, so a header shows the target version
                // only once the whole sequence has run without throwing.
                filemanager.SetSoftwareVersionInfo(actualnewversion);
            }
            return retVal;
        }
        #region newfunction
        /// <summary>
        /// All the calibration data associated with voice module VOICE_TX_QuadMicFluence (0x10F75)and voice topology VOICE_TX_QuadMicFluence(69493), will be translated to VOICE_TX_QM_FLUENCE_PROV2 (0x10F87) and VOICE_TX_QM_FLUENCE_PROV2(69511)
        /// respectively for device, Spkr Phone QuadMic Headset [0x13]
        /// </summary>
        /// <param name="acdbFilePro"></param>
        /// <returns></returns>
        public static string  correctDataForQuadMicDevice(IACDBFileManager acdbFilePro)
        {
            // Gains one line per replacement; an empty string means nothing was replaced.
            string returnval = "";
            // Decides whether the rebuilt audio topology list is written back to the device.
            bool isAudioTopologyUpdated = false;
            List<DeviceProperties> deviceinfo = null;
            acdbFilePro.GetAllDeviceInfo(out deviceinfo);
            foreach (DeviceProperties device in deviceinfo)
            {
                if (device.DeviceId == spkrPhoneQuadMicDevID)
                {
                    VoiceTopology topo = device.GetVoiceTopology();
                    if (topo != null && topo.TopologyId == VOICE_TX_QuadMicFluence)
                    {
                        // BitConverter.GetBytes gives the uint's 4 bytes in the machine's byte
                        // order, and these bytes become the new voice topology property.
                        byte[] payload = BitConverter.GetBytes(VOICE_TX_QM_FLUENCE_PROV2);
                        acdbFilePro.SetDevicePropertyData(device.DeviceId, ACDBV3DevicePropertyPIDS.VOCPROC_CMN_TOPID, payload);
                        returnval += "--> Replaced Voice COPP Topology : VOICE_TX_QuadMicFluence topology with VOICE_TX_QM_FLUENCE_PROV2 \\par ";
                    }
                    
                    // The list is rebuilt entry by entry in the same order. A matching entry
                    // becomes a new AudioTopology with the same app type and the replacement ID,
                    // and other entries are kept as they are; for example, [(A,
                    // VOICE_TX_QuadMicFluence), (B, X)] becomes [(A, VOICE_TX_QM_FLUENCE_PROV2),
                    // (B, X)].
                    AudioTopologyList list = device.GetAudioTopology();
                    AudioTopologyList newlist=new AudioTopologyList();
                    if (list != null)
                    {
                        foreach (AudioTopology aTopo in list)
                        {
                            if (aTopo.TopologyId == VOICE_TX_QuadMicFluence)
                            {
                                AudioTopology newtopology = new AudioTopology(aTopo.AppTypeId, VOICE_TX_QM_FLUENCE_PROV2);
                                newlist.Add(newtopology);
                                isAudioTopologyUpdated = true;
                            }
                            else
                            {
                                
                                newlist.Add(aTopo);
                            }
                        }
                        if(isAudioTopologyUpdated)
                        {
                            // Written back only once a replacement has happened; otherwise the
                            // device's audio topology property is left as it was.
                            acdbFilePro.SetDevicePropertyData(device.DeviceId, ACDBV3DevicePropertyPIDS.AUDPROC_CMN_TOPID,newlist.GeneratePayload());
                            returnval += "--> Replaced Audio COPP Topology : VOICE_TX_QuadMicFluence topology with VOICE_TX_QM_FLUENCE_PROV2 \\par ";
                        }
                    }
                }
            }
            return returnval;
        }

        #endregion
        #endregion // ConvertVers Method
    }
}
