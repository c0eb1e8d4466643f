/*
 * Converts an ACDB workspace and its calibration files from the MSM8909 LA 5.1.1 release to
 * MSM8909W LAW 2.5, whose version number is 9.0.2. The constructor records the source and target
 * versions. ConvertVers then makes several passes over the file managers it gets from the session
 * manager. It first collects each device's voice topology ID, then applies per-file fixes borrowed
 * from other converter classes, updates topology versions and removes modules across the
 * workspace. After that it deletes old voice tables, adds new table combinations and finally
 * stamps the new software version on every file. Most steps return text that is appended to the
 * shared ConversionSummary, and retVal records whether module and table removal succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.Enums;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using ACDBFileConversionUtility3.ACDB_Conversions;
using ACDBFileConversionUtility3.SWP_Conversions;
using System.Xml;
namespace ACDBFileConversionUtility3.SWP_Conversions
{
    /// <summary>
    /// Only the version data and ConvertVers are defined here; the rest of the conversion machinery
    /// comes from SWPConverter.
    /// </summary>
    class Convert_8909_5_1_1_LA_to_MSM8909W_LAW_2_5 : SWPConverter
    {
        public Convert_8909_5_1_1_LA_to_MSM8909W_LAW_2_5()
        {
             // Specify source version.
            FromVersion.SWPName = "MSM8909.LA.1.0";
            // Source release is 5.1.1, matching the class name; the codec name is the same for
            // source and target.
            FromVersion.Major = 5; FromVersion.Minor = 1; FromVersion.Revision = 1;
            FromVersion.CodecName = "MSM8X09.1.0";

            // Specify target version.
            ToVersion.SWPName = "MSM8909W.LAW.2.5";
            // Target release 9.0.2 with CplInfo 0; these fields feed the AcdbVersionInfo that
            // ConvertVers later writes into every file.
            ToVersion.Major = 9; ToVersion.Minor = 0; ToVersion.Revision = 2;
            ToVersion.CplInfo = 0;
            ToVersion.CodecName = "MSM8X09.1.0";

            // Auto generate summary
            GenerateSummary();
        }
        /// <summary>
        /// These IDs are not read in this class; 69384 also appears in the module removal list
        /// inside ConvertVers.
        /// </summary>
        public static uint TX_VOICE_FPECNS_QM = 69384;
        public static uint TX_VOICE_FLUENCE_PROV2 = 69399;
        public static uint VOICE_TX_QuadMicFluence = 69493;
        public static uint VOICE_TX_QM_FLUENCE_PROV2 = 69511;


        // Overriding the Conversion function from base class
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            // Starts true and is only ever lowered: a failed workspace module removal, a failed
            // voice table removal or any exception sets it to false.
            bool retVal = true;
            try
            {
                // Topology ID custom info map
                Dictionary<uint, bool> muteDetectionTopoUpdates = new Dictionary<uint, bool>();
                // Dictionary containing the device wise topology IDs.
                Dictionary<uint, uint> TopoIdsByKeyId = new Dictionary<uint, uint>();

                List<IACDBFileManager> acdbFiles = null;

                sessionManager.GetACDBFileManagers(out acdbFiles);

                List<DeviceProperties> deviceList = null;
                // Builds a map from device ID to voice topology ID for audio-voice files only,
                // because updateRVEVersion needs it later. Dictionary.Add throws on a repeated
                // device ID, which sends control to the catch block and aborts the whole
                // conversion.
                foreach (IACDBFileManager file in acdbFiles)
                {
                    if (file.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                    {
                        file.GetAllDeviceInfo(out deviceList);
                        foreach (DeviceProperties device in deviceList)
                        {
                            VoiceTopology voiceTopo = device.GetVoiceTopology();
                            if (voiceTopo != null)
                            {
                                TopoIdsByKeyId.Add(device.DeviceId, voiceTopo.TopologyId);
                            }
                        }
                    }
                }
                // The same list is used twice: per file by removeUnsupportedModules, and
                // workspace-wide for the ADSP by RemoveUnsupportedModules.
                List<uint> moduleIDsToRemove = new List<uint> { 69357, 69373, 69374, 69368, 68665, 68647, 67798, 67361, 69384 };

                string currSWP = "";
                string newSWP = "";
                AcdbVersionInfo newSWPVersionInfo = null;
                IACDBVersionInfo acdbVersionInfo = null;

                // Update SWP version
                // Check if currSWP contains MSM8909 and update new SWP data from SWPConverter object. 
                // Create new SWP info
                if (acdbFiles.Count > 0)
                {
                    // The SWP name is taken from the first file only and assumed to hold for all
                    // of them.
                    acdbVersionInfo = acdbFiles[0].FileInfo.VersionInfo;

                    currSWP = acdbVersionInfo.SWPName;

                    // If there are no files, or the current name lacks "MSM8909", newSWP stays
                    // empty and the version info written at the end carries an empty SWP name with
                    // the 9.0.2 numbers.
                    if (currSWP.Contains("MSM8909"))
                    {
                        newSWP = "MSM8909W.LAW.2.5";
                    }
                }
                // Built once and shared by every file in the final loop, so all files get
                // identical version info.
                newSWPVersionInfo = new AcdbVersionInfo(newSWP,
                                            ToVersion.Major,
                                            ToVersion.Minor,
                                            ToVersion.Revision,
                                            ToVersion.CodecName,
                                            ToVersion.CplInfo
                                            );

                // Correct data for the Quad Mic devices
                foreach (IACDBFileManager fileManager in acdbFiles)
                {
                    if (fileManager.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                    {
                        // Runs as its own pass, so every audio-voice file is corrected for
                        // quad-mic devices before any later step touches any file.
                        Convert_8909_LA_5_1_1_to_8909_LA_9_1_0.correctDataForQuadMicDevice(fileManager);
                    }
                }
                foreach (IACDBFileManager fileManager in acdbFiles)
                {
                    if (fileManager.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                    {
                        // Steps run in this fixed order for each audio-voice file, and each one's
                        // returned text is appended to the summary.
                        ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.AddClockVotingData(fileManager);
                        // Uses the device-to-topology map built in the first loop, so that loop
                        // must finish before this one starts.
                        ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.updateRVEVersion(fileManager, TopoIdsByKeyId);
                        ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.CorrectAVSyncDelayData(fileManager);
                        // Takes the session manager rather than the file, so it repeats once per
                        // audio-voice file.
                        ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.AddsupportforAUDIO_EANS_V2(sessionManager);
                        ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.removeResamplerEnableParam(fileManager, 1);

                        // Drops every module ID in moduleIDsToRemove from this file before the
                        // Fluence Pro V1 to V2 updates run.
                        ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.removeUnsupportedModules(fileManager, moduleIDsToRemove);
                        ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.updateFluenceProV1module_with_V2(fileManager);
                        ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.updateFluenceProV1topo_with_V2(fileManager);


                        //Update 9.0 to 9.0.1 conversion
                        ConversionSummary += Convert_9_0_0_to_9_0_1.FluenceV6SpeechReconstructionUpdates(fileManager, sessionManager);

                        // Update 9.0.1 to 9.0.2 conversion
                        ConversionSummary += Convert_9_0_1_to_9_0_2.MuteDetectionUpdates(fileManager);
                    }
                    else if (fileManager.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                    {
                        ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.updateAVCSstructure(fileManager, moduleIDsToRemove);
                        ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.removeResamplerEnableParam(fileManager, 4);

                        // Update removeTimeWarpModule from voice stream
                        ConversionSummary += Convert_9_0_1_to_9_0_2.removeTimewrapModule(fileManager);


                        // Update 9.0.4 to 9.0.5 conversion
                        XmlNode areaDefNode;
                        sessionManager.GetAllAreaDefinitions(out areaDefNode);
                        XmlDocument xmlDoc = new XmlDocument();
                        XmlNode importNode = xmlDoc.ImportNode(areaDefNode, true);
                        xmlDoc.AppendChild(importNode);

                        // Update the AVCS Custom Info
                        ConversionSummary += Convert_9_0_4_to_9_0_5.UpdateAVCSCustomInfo(xmlDoc, fileManager);
                        CustomCVDCombinationsList EnableAllCVDcombinations = new CustomCVDCombinationsList(0);
                        EnableAllCVDcombinations.IsEnabled = false;
                        fileManager.AddGlobalProperty(78431, EnableAllCVDcombinations);
                    }
                }
                // Each key/value pair is passed unchanged to UpdateTopologyVersion as one entry;
                // keys must be distinct, or Add throws and the catch block takes over.
                Dictionary<uint, uint> topoUpdateMap = new Dictionary<uint, uint>();
                topoUpdateMap.Add(0x00010F77, 6);
                topoUpdateMap.Add(0x00010F8A, 2);
                topoUpdateMap.Add(0x00010F8B, 2);
                topoUpdateMap.Add(0x00010F71, 2);
                topoUpdateMap.Add(0x00010F72, 2);
                topoUpdateMap.Add(0x00010F73, 5);
                topoUpdateMap.Add(0x00010F74, 3);
                topoUpdateMap.Add(0x00010F75, 3);
                topoUpdateMap.Add(0x00010F89, 2);
                topoUpdateMap.Add(0x00010F87, 2);
                topoUpdateMap.Add(0x00010F88, 2);
                topoUpdateMap.Add(0x00010F86, 2);

                // Applied once for the whole session rather than per file.
                sessionManager.UpdateTopologyVersion(topoUpdateMap);

                string fileName = "";
                // Workspace-level removal of the same module list on the ADSP, separate from the
                // per-file removal done earlier.
                QSMResult modulesRemovedRetVal = sessionManager.RemoveUnsupportedModules(DSP_TYPE.ADSP, moduleIDsToRemove);

                if (QSM_RESULT.SUCCESS == modulesRemovedRetVal.Code)
                {
                    ConversionSummary += @"Input: Workspace file \par ";
                    ConversionSummary += fileName;
                    ConversionSummary += @"\par ";
                }
                else
                {
                    // The failure is recorded but conversion continues, so later steps still run
                    // and files still get the new version info.
                    ConversionSummary += @"Failed to remove deprecated modules in Workspace file. \par";
                    retVal = false;
                }

                // update Workspace database version to version 4
                sessionManager.UpdateWSPVersionID("4");

                //Update QCT topology ID
                foreach (IACDBFileManager file in acdbFiles)
                {
                    // Runs for every file regardless of its type.
                    ConversionSummary += Convert_9_0_0_to_9_0_1.UpdateVoiceCOPPTopologyToV3(file, sessionManager);
                }

                List<uint> voiceTableIDs;
                // Converter 9.0.1 to 9.0.2 conversions
                foreach (IACDBFileManager file in acdbFiles)
                {
                    if (file.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                    {
                        // Tables 5, 6 and 18 are removed from each audio-voice file.
                        voiceTableIDs = new List<uint> { 5, 6, 18 };
                        // retVal stays false once any earlier step or voice-table removal has
                        // failed.
                        bool tablesRemoved = Convert_9_0_1_to_9_0_2.RemoveOldVoiceTables(file, sessionManager, voiceTableIDs);
                        // && short-circuits, but tablesRemoved is already computed, so removal
                        // always runs. For example, if retVal is already false and tablesRemoved
                        // is true, retVal stays false.
                        retVal = retVal && tablesRemoved;

                        if (tablesRemoved)
                        {
                            ConversionSummary += "--> Deleted data for old voice tables \\par";
                        }
                        else
                        {
                            ConversionSummary += "-->Failed to delete data for old voice tables \\par";
                        }
                    }
                    else if (file.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                    {
                        voiceTableIDs = new List<uint> { 7 };
                        bool tablesRemoved = Convert_9_0_1_to_9_0_2.RemoveOldVoiceTables(file, sessionManager, voiceTableIDs);
                        retVal = retVal && tablesRemoved;

                        if (tablesRemoved)
                        {
                            ConversionSummary += "--> Deleted data for old voice tables \\par";
                        }
                        else
                        {
                            ConversionSummary += "-->Failed to delete data for old voice tables \\par";
                        }
                    }

                    ConversionSummary += "\r\n--> Updated SWP info successfully.";
                }

                //Final wrap-up
                foreach (IACDBFileManager file in acdbFiles)
                {
                    if (file.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                    {
                        // muteDetectionTopoUpdates is created empty at the start of ConvertVers
                        // and the same instance is passed to both combination steps.
                        ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.addStaticTableNewCominations(sessionManager, file, muteDetectionTopoUpdates);
                        ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.addDynamicTableNewCominations(sessionManager, file, muteDetectionTopoUpdates);
                        // Runs after the static and dynamic combinations have been added to the
                        // same file.
                        ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.MigrateEVSDataToDynamicTable(file);
                    }
                    else if (file.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                    {
                        ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.addVocStreamTableNewCominations(file);
                    }
                }

                foreach (IACDBFileManager file in acdbFiles)
                {
                    // Done last, so an exception in any earlier step skips it and leaves the
                    // files' version info unchanged.
                    file.SetSoftwareVersionInfo(newSWPVersionInfo);
                }
            }
            catch (Exception e)
            {
                // This replaces the whole summary built so far with the exception message, and
                // the conversion is reported as failed.
                ConversionSummary = "-->Exception occured in conversion." + e.Message;
                retVal = false;
            }
            // true only if no exception was caught and both the workspace module removal and every
            // voice table removal succeeded.
            return retVal;
        }

    }



}
