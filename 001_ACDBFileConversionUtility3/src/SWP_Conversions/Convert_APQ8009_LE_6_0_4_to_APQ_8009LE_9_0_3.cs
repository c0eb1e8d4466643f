/*
 * Converts an ACDB data set from APQ8009.LE.1.0 version 6.0.4 to APQ8009.LE.1.0.1 version 9.0.3 by
 * calling static steps defined in other converter classes. ConvertVers first records the voice
 * topology of each device across all AUDIOVOICE files. It then walks every file: AUDIOVOICE files
 * get calibration table, module and topology updates, GLOBAL files get structure, resampler,
 * timewarp, old table and VBAT updates, and each file is stamped with the target version.
 * Afterwards it edits the workspace: it removes the collected module IDs, adds two RX voice
 * topologies, adds and re-versions module definitions, sets the workspace version and adds MEC
 * support. Every step appends RTF text to ConversionSummary, and only the workspace steps can make
 * the returned flag false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using obviro.mm.avt.UtilityLib.Enums;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.Xml;
using SystemDefaultDataUtilityInterOp;
using QACTSessionManagerNS = com.obviro.mm.avt.qact.QACTSessionManagerNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    /// <summary>
    /// Keeps no instance state of its own beyond the inherited version fields and
    /// ConversionSummary; all per-run data lives in locals of ConvertVers.
    /// </summary>
    class Convert_APQ8009_LE_6_0_4_to_APQ_8009LE_9_0_3 : SWPConverter
    {
        /// <summary>
        /// Module IDs exposed as public constants. 0x00010F08 also appears in the removal list
        /// built in ConvertVers, and 0x00010F17 matches the TX_VOICE_FLUENCE_PROV2 block whose
        /// version is corrected in the workspace.
        /// </summary>
        public static uint TX_VOICE_FPECNS_QM = 0x00010F08;
        public static uint TX_VOICE_FLUENCE_PROV2 = 0x00010F17;
        public static uint VOICE_TX_QuadMicFluence = 0x00010F75;
        public static uint VOICE_TX_QM_FLUENCE_PROV2 = 0x00010F87;
        /// <summary>
        /// Sets the source and target SWP names and major.minor.revision numbers (6.0.4 to 9.0.3)
        /// before GenerateSummary is called, so they are already in place when it runs.
        /// </summary>
        public Convert_APQ8009_LE_6_0_4_to_APQ_8009LE_9_0_3()
        {
            FromVersion.SWPName = "APQ8009.LE.1.0";
            FromVersion.Major = 6;
            FromVersion.Minor = 0;
            FromVersion.Revision = 4;
            ToVersion.SWPName = "APQ8009.LE.1.0.1";
            ToVersion.Major = 9;
            ToVersion.Minor = 0;
            ToVersion.Revision = 3;
            GenerateSummary();
        }


        /// <summary>
        /// Returns true unless a workspace step reports failure or throws. The per-file steps only
        /// add text to the summary, and an exception raised before the workspace try block leaves
        /// the method instead of returning false.
        /// </summary>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool retVal = true;
            // Module IDs to strip. The same list object is passed to removeUnsupportedModules,
            // updateAVCSstructure and the workspace removal, and it grows while files are
            // processed, so what each call sees depends on file order.
            List<uint> moduleList = new List<uint> { 0x00010EF8, 0x00010F08, 0x00010EED, 0x00010EFD, 0x00010EFE };
            List<IACDBFileManager> inputAcdbFiles = null;
            sessionManager.GetACDBFileManagers(out inputAcdbFiles);
            // Starts empty and is shared by the static and dynamic table steps of every AUDIOVOICE
            // file, so any entries one call adds are visible to later calls and later files.
            Dictionary<uint,bool> topologyVolumeMapping = new Dictionary<uint,bool>();
            // Maps device ID to voice topology ID. It is filled from all AUDIOVOICE files before
            // any of them is changed, so updateRVEVersion sees the original topology of every
            // device, not only the devices of its own file.
            Dictionary<uint, uint> deviceVoiceTopologyMap = new Dictionary<uint, uint>();
            List<com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.DeviceProperties> allDevices = null;
            foreach (IACDBFileManager inputAcdbFile in inputAcdbFiles)
            {
                if (inputAcdbFile.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                {
                    // The same allDevices variable is overwritten for each AUDIOVOICE file.
                    inputAcdbFile.GetAllDeviceInfo(out allDevices);
                    foreach (var dd in allDevices)
                    {
                        var voiceTopo = dd.GetVoiceTopology();
                        // Devices without a voice topology are left out. Dictionary.Add throws on
                        // a repeated device ID, and this code runs outside any try block.
                        if (voiceTopo != null)
                            deviceVoiceTopologyMap.Add(dd.DeviceId, voiceTopo.TopologyId);
                    }
                }
            }
            #region Update Acdb Version Info
            // One version object is built once and applied to every file at the end of its loop
            // pass.
            AcdbVersionInfo softwareVersionInfo = null;
            {
                IACDBVersionInfo fileVersionInfo = null;
                if (inputAcdbFiles.Count > 0)
                    fileVersionInfo = inputAcdbFiles[0].FileInfo.VersionInfo;
                // Codec name and CplInfo come from the first file only. The SWP name and numbers
                // come from ToVersion, giving APQ8009.LE.1.0.1 9.0.3.
                softwareVersionInfo = new AcdbVersionInfo(ToVersion.SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, fileVersionInfo.CodecName, fileVersionInfo.CplInfo);

                // Files are handled in list order. Files that are neither AUDIOVOICE nor GLOBAL
                // get only the version stamp.
                foreach (IACDBFileManager inputAcdbFile in inputAcdbFiles)
                {
                    if (inputAcdbFile.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                    {
                        // These steps run in a fixed order on the same file, and each appends its
                        // own summary text. Later steps work on the data the earlier ones left.
                        this.ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.addStaticTableNewCominations(sessionManager, inputAcdbFile, topologyVolumeMapping);
                        this.ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.addDynamicTableNewCominations(sessionManager, inputAcdbFile, topologyVolumeMapping);
                        this.ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.updateRVEVersion(inputAcdbFile, deviceVoiceTopologyMap);
                        this.ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.CorrectAVSyncDelayData(inputAcdbFile);
                        this.ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.MigrateEVSDataToDynamicTable(inputAcdbFile);
                        // The second argument differs by file type: 1 for AUDIOVOICE files here,
                        // and 4 for GLOBAL files below.
                        this.ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.removeResamplerEnableParam(inputAcdbFile, 1);
                        this.ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.AddClockVotingData(inputAcdbFile);
                        // Uses moduleList as it stands at this point. For the first AUDIOVOICE
                        // file it holds only the five initial IDs.
                        this.ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.removeUnsupportedModules(inputAcdbFile, moduleList);
                        this.ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.updateFluenceProV1module_with_V2(inputAcdbFile);
                        this.ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.updateFluenceProV1topo_with_V2(inputAcdbFile);
                        this.ConversionSummary += ACDBFileConversionUtility3.ACDB_Conversions.Convert_9_0_0_to_9_0_1.FluenceV6SpeechReconstructionUpdates(inputAcdbFile,sessionManager);
                        // Appended once per AUDIOVOICE file, so with two such files the ID is
                        // listed twice. From here on it reaches the next removal call, any GLOBAL
                        // file processed later, and the workspace removal.
                        moduleList.Add(0x000108BA);
                        this.ConversionSummary += ACDBFileConversionUtility3.ACDB_Conversions.Convert_9_0_0_to_9_0_1.RemoveUnsupportedModules(inputAcdbFile, moduleList);
                        this.ConversionSummary += ACDBFileConversionUtility3.ACDB_Conversions.Convert_9_0_1_to_9_0_2.removeTimewrapModule(inputAcdbFile);
                        this.ConversionSummary += ACDBFileConversionUtility3.ACDB_Conversions.Convert_9_0_1_to_9_0_2.MuteDetectionUpdates(inputAcdbFile);
                        // Internal IDs of the voice tables whose data is removed from AUDIOVOICE
                        // files; GLOBAL files use 7 instead.
                        List<uint> internalIdListToDelete = new List<uint> { 5, 6, 18 };
                        this.ConversionSummary += ACDBFileConversionUtility3.ACDB_Conversions.Convert_9_0_1_to_9_0_2.RemoveOldVoiceTables(inputAcdbFile, sessionManager, internalIdListToDelete);
                        this.ConversionSummary += ACDBFileConversionUtility3.ACDB_Conversions.Convert_9_0_2_to_9_0_3.UpdateBASSBoost(sessionManager, inputAcdbFile);
                    }
                    else if (inputAcdbFile.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                    {
                        // None of the GLOBAL steps changes retVal. Only the old voice table
                        // removal reports its outcome, and it does so as summary text.
                        this.ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.updateAVCSstructure(inputAcdbFile, moduleList);
                        this.ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.removeResamplerEnableParam(inputAcdbFile, 4);
                        this.ConversionSummary += ACDBFileConversionUtility3.ACDB_Conversions.Convert_9_0_1_to_9_0_2.removeTimewrapModule(inputAcdbFile);
                        this.ConversionSummary += ACDBFileConversionUtility3.ACDB_Conversions.Convert_9_0_2_to_9_0_3.UpdateWorkspaceforTimeWarpModule(sessionManager, inputAcdbFile);
                        List<uint> internalIdListToDelete = new List<uint> { 7 };
                        bool status=ACDBFileConversionUtility3.ACDB_Conversions.Convert_9_0_1_to_9_0_2.RemoveOldVoiceTables(inputAcdbFile, sessionManager, internalIdListToDelete);
                        // The VBAT text lands in the summary before the deletion message, because
                        // the status line is written after this call.
                        this.ConversionSummary += VBATTdataUpdates(inputAcdbFile);
                        if (status)
                            this.ConversionSummary += "--> Deleted data for old voice tables \\par";
                        else
                            this.ConversionSummary += "-->Failed to delete data for old voice tables \\par";
                    }
                    // Every file is stamped with the target version after its type-specific steps
                    // have run.
                    inputAcdbFile.SetSoftwareVersionInfo(softwareVersionInfo);
                }
                #endregion Update Acdb Version Info
                #region Update_Workspace
                {
                    // An exception from any workspace step is caught below, recorded in the
                    // summary and sets retVal to false. The steps after the failing one are
                    // skipped.
                    try 
                    {
                        // Still empty at the first success branch, so that branch writes only the
                        // header and the paragraph mark.
                        string varvalue = "";
                        // Removes every ID in moduleList from the ADSP workspace. By now the list
                        // includes 0x000108BA if any AUDIOVOICE file was processed.
                        QSMResult result = sessionManager.RemoveUnsupportedModules(DSP_TYPE.ADSP, moduleList);
                        if (result.Code == QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                        {
                            ConversionSummary += @"Input: Workspace file \par ";
                            ConversionSummary += varvalue;
                            ConversionSummary += @"\par ";
                        }
                        else
                        {
                            ConversionSummary += @"Failed to remove deprecated modules in Workspace file. \par";
                            retVal = false;
                        }

                        XmlDocument varNode = new XmlDocument();
                        // Defines VOICE_RX_Default_V2 with sixteen blocks placed by VerSeq 1 to
                        // 16. The TOPOLOGY element, which is the document's first child, is added
                        // under AREA.VOICE_COPP_RX.
                        varNode.LoadXml("<TOPOLOGY name=\"VOICE_RX_Default_V2\" ID=\"0x00010F8A\" type=\"RX\"><Block name=\"RX_GAIN\" ID=\"0x00010F20\" HorSeq=\"1\" VerSeq=\"1\" /><Block name=\"RX_VOICE_FNS\" ID=\"0x00010EEB\" dynamicModule=\"true\" HorSeq=\"1\" VerSeq=\"2\" /><Block name=\"RX_VOICE_WV_V2\" ID=\"0x00010F1A\" HorSeq=\"1\" VerSeq=\"3\" /><Block name=\"RX_VOICE_WV\" ID=\"0x00010EE2\" HorSeq=\"1\" VerSeq=\"4\" /><Block name=\"RX_VOICE_AIG\" ID=\"0x00010EFF\" gain_dependant=\"Yes\" inBasicView=\"true\" HorSeq=\"1\" VerSeq=\"5\" /><Block name=\"RX_VOICE_DRC\" ID=\"0x00010EF2\" gain_dependant=\"Yes\" inBasicView=\"true\" HorSeq=\"1\" VerSeq=\"6\" /><Block name=\"RX_VOICE_FIR\" ID=\"0x00010EEA\" gain_dependant=\"Yes\" HorSeq=\"1\" VerSeq=\"7\" /><Block name=\"RX_VOICE_IIR\" ID=\"0x00010EE8\" gain_dependant=\"Yes\" inBasicView=\"true\" HorSeq=\"1\" VerSeq=\"8\" /><Block name=\"RX_VOICE_VOL\" ID=\"0x00010EF5\" gain_dependant=\"Yes\" inBasicView=\"true\" HorSeq=\"1\" VerSeq=\"9\" /><Block name=\"RX_VOICE_AVC_RVE\" ID=\"0x00010EE4\" HorSeq=\"1\" VerSeq=\"10\" /><Block name=\"RX_VOICE_ECRX\" ID=\"0x00010EED\" HorSeq=\"1\" VerSeq=\"11\" /><Block name=\"RX_VOICE_DEC_GAIN\" ID=\"0x00010EFA\" inBasicView=\"true\" HorSeq=\"1\" VerSeq=\"12\" /><Block name=\"RX_VOICE_PBE\" ID=\"0x00010EE5\" HorSeq=\"1\" VerSeq=\"13\" /><Block name=\"RX_VOICE_HPF\" ID=\"0x00010F12\" HorSeq=\"1\" VerSeq=\"14\" /><Block name=\"RX_VOICE_MBDRC_V2\" ID=\"0x00010F23\" dynamicModule=\"true\" HorSeq=\"1\" VerSeq=\"15\" /><Block name=\"RX_VOICE_SPKR_GAIN\" ID=\"0x00010EF9\" inBasicView=\"true\" HorSeq=\"1\" VerSeq=\"16\" /></TOPOLOGY>");
                        result = sessionManager.AddNewTopology(varNode.FirstChild, AREA.VOICE_COPP_RX);
                        if (result.Code == QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                        {
                            varvalue = "Added support for VOICE_RX_Default_V2.";
                            ConversionSummary += @"Input: Workspace file \par ";
                            ConversionSummary += varvalue;
                            ConversionSummary += @"\par ";
                        }
                        else
                        {
                            ConversionSummary += @"Failed to add  support for VOICE_RX_Default_V2 topology. \par";
                            retVal = false;
                        }
                        varNode.RemoveAll();
                        // VOICE_RX_Default_V3 differs from V2 in three ways: RX_VOICE_FNS_V2
                        // replaces RX_VOICE_FNS, RX_VOICE_ECRX is absent, and the blocks carry no
                        // HorSeq or VerSeq attributes. It has fifteen blocks.
                        varNode.LoadXml("<TOPOLOGY name=\"VOICE_RX_Default_V3\" ID=\"0x00010F8B\" type=\"RX\"><Block name =\"RX_GAIN\" ID=\"0x00010F20\"/><Block name =\"RX_VOICE_FNS_V2\" ID=\"0x00010F24\" dynamicModule=\"true\"/><Block name =\"RX_VOICE_WV_V2\" ID=\"0x00010F1A\"/><Block name =\"RX_VOICE_WV\" ID=\"0x00010EE2\"/><Block name =\"RX_VOICE_AIG\" ID=\"0x00010EFF\" gain_dependant=\"Yes\" inBasicView=\"true\"/><Block name =\"RX_VOICE_DRC\" ID=\"0x00010EF2\" gain_dependant=\"Yes\" inBasicView=\"true\"/><Block name =\"RX_VOICE_FIR\" ID=\"0x00010EEA\" gain_dependant=\"Yes\"/><Block name =\"RX_VOICE_IIR\" ID=\"0x00010EE8\" gain_dependant=\"Yes\" inBasicView=\"true\"/><Block name =\"RX_VOICE_VOL\" ID=\"0x00010EF5\" gain_dependant=\"Yes\" inBasicView=\"true\"/><Block name =\"RX_VOICE_AVC_RVE\" ID=\"0x00010EE4\"/><Block name =\"RX_VOICE_DEC_GAIN\" ID=\"0x00010EFA\" inBasicView=\"true\"/><Block name =\"RX_VOICE_PBE\" ID=\"0x00010EE5\"/><Block name =\"RX_VOICE_HPF\" ID=\"0x00010F12\" /><Block name =\"RX_VOICE_MBDRC_V2\" ID=\"0x00010F23\" dynamicModule = \"true\"/><Block name =\"RX_VOICE_SPKR_GAIN\" ID=\"0x00010EF9\" inBasicView=\"true\"/></TOPOLOGY>");
                        result = sessionManager.AddNewTopology(varNode.FirstChild, AREA.VOICE_COPP_RX);
                        if (result.Code == QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                        {
                            varvalue = "Added support for VOICE_RX_Default_V3.";
                            ConversionSummary += @"Input: Workspace file \par ";
                            ConversionSummary += varvalue;
                            ConversionSummary += @"\par ";
                        }
                        else
                        {
                            ConversionSummary += @"Failed to add  support for VOICE_RX_Default_V3 topology. \par";
                            retVal = false;
                        }

                        varNode.RemoveAll();

                        varNode = new XmlDocument();
                        // Module definitions to add to the ADSP workspace, one AddModuleDefinition
                        // call per Block element.
                        varNode.LoadXml("<BLOCK_LIST><Block name=\"AUDIO_EANS_V2\" ID=\"0x0001091F\" version=\"0\" type=\"BOTH\"/><Block name=\"RX_VOICE_FNS_V2\" ID=\"0x00010F24\" type=\"RX\" version=\"0\" dynamicModule=\"true\"/><Block name=\"RX_VOICE_MBDRC_V2\" ID=\"0x00010F23\" version=\"0\" type=\"RX\" /><Block name=\"AUDIO_COMPRESSED_LATENCY\" ID=\"0x0001076E\" version=\"0\" type=\"RX\" /><Block name=\"AUDIO_DELAY\" ID=\"0x00010772\" version=\"0\" type=\"RX\" /><Block name=\"AUDIO_DTS_HPX_POSTMIX\" ID=\"0x0001077B\" version=\"0\" type=\"RX\" /><Block name=\"AUDIO_DTS_HPX_PREMIX\" ID=\"0x0001077C\" version=\"0\" type=\"RX\" /><Block name=\"AUDIO_MFC\" ID=\"0x00010912\" version=\"0\" type=\"BOTH\" /><Block name=\"TX_VOICE_SMECNS_V2\" ID=\"0x00010F1F\" version=\"1\" type=\"TX\" /><Block name=\"RX_VOICE_DTMF_DETECTION\" ID=\"0x00010EEC\" version=\"0\" type=\"RX\" /><Block name=\"VSS_MODULE_CLOCK_CONTROL\" ID=\"0x0001319C\" version=\"0\" type=\"BOTH\" /><Block name=\"RX_GAIN\" ID=\"0x00010F20\" version=\"0\" type=\"RX\" /><Block name=\"RX_VOICE_MBDRC_V2\" ID=\"0x00010F23\" version=\"0\" type=\"RX\" /><Block name=\"VBAT_MONITOR\" ID=\"0x000131D1\" version=\"0\" type=\"BOTH\" /></BLOCK_LIST>");
                        foreach (System.Xml.XmlNode varblockNode in varNode.FirstChild)
                        {
                            varNode.RemoveAll();
                            // result is overwritten on each pass, so the check after the loop
                            // reflects the outcome for the final block in the list.
                            result = sessionManager.AddModuleDefinition(DSP_TYPE.ADSP, varblockNode);
                        }
                        if (result.Code == QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                        {
                            varvalue = "Added support for AUDIO_COMPRESSED_LATENCY/MUTE, AUDIO_DELAY, DTS POSTMIX/PREMIX, AUDIO_MFC, AUDIOSPHERE, AUDIO_EANS_V2, TX_VOICE_SMECNS_V2, VOICE_MODULE_TX_DTMF_DETECTION, VOICE_MODULE_TX_AVCRVE, VSS_MODULE_CLOCK_CONTROL, RX_GAIN, RX_VOICE_MBDRC_V2, RX_VOICE_FNS_V2 and VBAT.";
                            ConversionSummary += @"Input: Workspace file \par ";
                            ConversionSummary += varvalue;
                            ConversionSummary += @"\par ";
                        }
                        else
                        {
                            ConversionSummary += @"Failed to add modules in Workspace file. \par";
                            retVal = false;
                        }
                        varNode.RemoveAll();
                        // Blocks whose stored version is rewritten. The ID attribute string of
                        // each block is converted to a uint by ConverterUtils and passed along
                        // with the node.
                        varNode.LoadXml("<BLOCK_LIST><Block name=\"TX_VOICE_FV5ECNS_SM\" ID=\"0x00010F09\" version=\"6\" type=\"TX\" /><Block name=\"TX_VOICE_FV5ECNS_DM\" ID=\"0x00010F0A\" version=\"7\" type=\"TX\" /><Block name=\"TX_VOICE_FLUENCE_PROV2\" ID=\"0x00010F17\" version=\"3\" type=\"TX\" /><Block name=\"TX_VOICE_DM_FV5_BROADSIDE\" ID=\"0x00010F18\" version=\"3\" type=\"TX\" /><Block name=\"TX_VOICE_SMECNS_V2\" ID=\"0x00010F1F\" version=\"1\" type=\"TX\" /><Block name=\"AUDIO_EANS_V2\" ID=\"0x0001091F\" version=\"0\" type=\"BOTH\"/><Block name=\"RX_VOICE_FNS_V2\" ID=\"0x00010F24\" version=\"0\" type=\"RX\" dynamicModule=\"true\"/></BLOCK_LIST>");
                        foreach (XmlNode varNodeval in varNode.FirstChild)
                        {
                            result = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(varNodeval.Attributes["ID"].Value), varNodeval, false);
                        }

                        // As with the loop above, only the last update's result is tested. A
                        // failure here adds no text and leaves retVal unchanged.
                        if (result.Code == QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                        {
                            varvalue = "--> Corrected FV6 block version definitions \\par ";
                            ConversionSummary += @"Input: Workspace file \par ";
                            ConversionSummary += varvalue;
                            ConversionSummary += @"\par ";
                        }

                        // Sets the workspace version string to "4" and removes AB view IDs from
                        // the topologies. Their return values are not read, so neither call can
                        // make retVal false.
                        sessionManager.UpdateWSPVersionID("4");
                        sessionManager.RemoveABViewIDInTopologies();
                        string ConversionSummary1 = "";
                        // The MEC step's result is combined with retVal, so failures recorded
                        // above are kept. Its summary goes
                        // through a local string because a property cannot be passed by ref.
                        retVal &= ACDBFileConversionUtility3.ACDB_Conversions.Convert_9_0_2_to_9_0_3.AddsupportforMEC_Module(sessionManager, ref ConversionSummary1);
                        this.ConversionSummary += ConversionSummary1;
                    }
                    catch (Exception e)
                    {
                        // The RTF colour table defines colour 1 as black and colour 2 as red. \cf2
                        // writes the error in red and \cf1 switches back. The stack trace, not the
                        // exception message, is recorded.
                        ConversionSummary += @"{\colortbl;\red0\green0\blue0;\red255\green0\blue0;}";
                        ConversionSummary += @"\cf2 ";
                        ConversionSummary += "Failed updating workspace file! \\par Error: " + e.StackTrace;
                        ConversionSummary += @"\cf1 \par \par ";
                        retVal = false;
                    }

                }
                #endregion Update_Workspace
            }
            return retVal;
        }
        /// <summary>
        /// Writes legacy system default payloads for two parameter IDs of module 0x000131D1 into
        /// table 0x0000000c of the given file. This module ID matches the VBAT_MONITOR block added
        /// to the workspace. The first primary and secondary index entries of the table serve only
        /// as slots that are overwritten with the new IDs. Returns RTF text and stops at the first
        /// failed write.
        /// </summary>
        public static String VBATTdataUpdates(IACDBFileManager acdbFilePro)
        {
            String status = "";
            List<uint> moduleIdSearchList = new List<uint>();
            moduleIdSearchList.AddRange(new List<uint> { 0x000131D1 });
            List<uint> paramIdListForOldVBATTFile = new List<uint> { 0x000131D2, 0x000131D3 };
            ISystemDefaultDataRepository sysDefDb = null;
            // A new repository object is created on each call. The payloads come from it, not from
            // the ACDB file.
            sysDefDb = new SystemDefaultDataRepositoryClass();
            string error = "";
            List<PrimaryIndices> primaryIndicesList;
            acdbFilePro.GetPrimeIndicesList(0x0000000c, out primaryIndicesList);
            // If the table has no primary or no secondary index entries, nothing is written, but
            // the VBAT success line is still returned.
            if (primaryIndicesList != null && primaryIndicesList.Count > 0)
            {
                List<SecondaryIndices> scndryIndexList = null;
                scndryIndexList = new List<SecondaryIndices>();
                acdbFilePro.GetSecondaryIndicesList(0x0000000c, primaryIndicesList[0], out scndryIndexList);
                if (scndryIndexList != null && scndryIndexList.Count > 0)
                {
                    // Replaces only the local list entry, so the file's index data is touched only
                    // through SetCalData below.
                    primaryIndicesList[0] = new PrimaryIndices(moduleIdSearchList.ToArray());
                    foreach (uint paramId in paramIdListForOldVBATTFile)
                    {
                        uint dataLength = 0;
                        Object rawdata = new Object();
                        rawdata = sysDefDb.get_legacy_system_default_data_payload(out dataLength, paramId, 0);
                        // A zero dataLength skips that parameter without writing anything.
                        if (dataLength > 0)
                        {
                            byte[] data = (byte[])rawdata;
                            // Each parameter reuses the same secondary slot, so each write targets
                            // module 0x000131D1 with one parameter ID: first 0x000131D2, then
                            // 0x000131D3.
                            scndryIndexList[0] = new SecondaryIndices(new uint[] { paramId });
                            if (acdbFilePro.SetCalData(0x0000000c, primaryIndicesList[0], scndryIndexList[0], data, true) != QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                            {
                                status += "Error: " + error + @"\par ";
                                // Returning here skips the remaining parameter and the success
                                // line.
                                return status;
                            }
                        }
                    }
                }

            }
            // Reached whenever no write failed, including when nothing was written.
            status = status + "--> Added support for VBAT" + @"\par ";
            return status;
        }

    }
}
