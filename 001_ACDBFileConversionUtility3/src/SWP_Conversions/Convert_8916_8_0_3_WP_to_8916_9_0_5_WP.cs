/*
 * Upgrades an open workspace and its ACDB files from MSM8916.WP.1.0 8.0.3 to 9.0.5 by calling
 * conversion helpers from several other converter classes in a fixed order. The constructor
 * records both versions. ConvertVers gets the file managers from the session manager, edits each
 * file by its category, edits the workspace through the session manager, and stamps every file
 * with new version info. Progress and errors build up as RTF text in ConversionSummary, and ret
 * records whether any checked step failed. A failed step, or an exception inside the two workspace
 * try blocks, sets ret false but lets later steps run; any other exception ends the conversion
 * early.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    /// <summary>
    /// FromVersion, ToVersion and ConversionSummary are not declared here and come from
    /// SWPConverter.
    /// </summary>
    class Convert_8916_8_0_3_WP_to_8916_9_0_5_WP : SWPConverter
    {  
        #region Constructors

        public Convert_8916_8_0_3_WP_to_8916_9_0_5_WP()
        {
            // Both sides use the same SWP name, so only Major.Minor.Revision moves, from 8.0.3 to
            // 9.0.5. CplInfo is set only on the target.
            this.FromVersion.SWPName = "MSM8916.WP.1.0";
            this.FromVersion.Major = 8;
            this.FromVersion.Minor = 0;
            this.FromVersion.Revision = 3;

            this.ToVersion.SWPName = "MSM8916.WP.1.0";
            this.ToVersion.Major = 9;
            this.ToVersion.Minor = 0;
            this.ToVersion.Revision = 5;
            this.ToVersion.CplInfo = 0;

            // Called last, after both version records are filled in.
            GenerateSummary();
        }

        #endregion Constructors

        #region Public Static Members

        /// <summary>
        /// In the first workspace stage this module is replaced by the TX_VOICE_FLUENCE_PROV2
        /// block. In the 9.0.1 stage it is appended to the removal list, and that list also goes to
        /// the per-file removal for audio-voice files.
        /// </summary>
        public static uint TX_VOICE_FPECNS_QM = 69384;   //0x00010f88
        /// <summary>
        /// 69399 is 0x00010F17, the same ID that the replacement block XML gives
        /// TX_VOICE_FLUENCE_PROV2.
        /// </summary>
        public static uint TX_VOICE_FLUENCE_PROV2 = 69399;
        /// <summary>
        /// Equals the topology key removed in the 9.0.1 stage, whose summary note names
        /// VOICE_TX_QuadMicFluence.
        /// </summary>
        public static uint VOICE_TX_QuadMicFluence = 69493;
        /// <summary>
        /// Also appears as a key set to version 2 in the first topology version map.
        /// </summary>
        public static uint VOICE_TX_QM_FLUENCE_PROV2 = 69511;
      
        #endregion Public Static Members

        #region Public Members


        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            // Starts true and is only ever lowered. Callers get false if any checked step failed,
            // even though the remaining steps still ran.
            bool ret = true;
            
            try
            {

                QSMResult processorResult = new QSMResult();

                // The first stage passes this one list to three places: the audio-voice file
                // removal, the global AVCS structure update and the workspace module removal.
                List<UInt32> moduleToRemoveLsit = new List<UInt32>() { 0x00010F65, 0x00010F77, 0x00010F76, 0x00010F68 };

                //Update ACDBs GCF
                List<IACDBFileManager> avcFile = null;
                sessionManager.GetACDBFileManagers(out avcFile);
                AcdbVersionInfo newVer = null;
                IACDBVersionInfo oldVer = null;

                // Codec name and CplInfo come from the first file only and are reused in every
                // file's new version info. With an empty list oldVer stays null, so building
                // newVer throws and the outer catch returns false before anything is changed.
                if (avcFile.Count > 0)
                {
                    oldVer = avcFile[0].FileInfo.VersionInfo;
                }

                newVer = new AcdbVersionInfo(this.ToVersion.SWPName, this.ToVersion.Major, this.ToVersion.Minor, this.ToVersion.Revision, oldVer.CodecName, oldVer.CplInfo);

                foreach (IACDBFileManager tempFile in avcFile)
                {
                    // Audio-voice files first drop the listed modules and then get the Fluence Pro
                    // V1 module and topology updates. Global files get the AVCS structure update
                    // with the same list. Each helper's returned text is appended to the summary.
                    if (tempFile.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                    {
                        this.ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.removeUnsupportedModules(tempFile, moduleToRemoveLsit);
                        this.ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.updateFluenceProV1module_with_V2(tempFile);
                        this.ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.updateFluenceProV1topo_with_V2(tempFile);
                    }
                    else if (tempFile.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                    {
                        this.ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.updateAVCSstructure(tempFile, moduleToRemoveLsit);
                    }
                    // Every file, whatever its category, is stamped with newVer here. The later
                    // AMDB and voice-table loop stamps them again.
                    tempFile.SetSoftwareVersionInfo(newVer);
                }

                //Update workspace file
                try
                {
                    // Stays empty during the removal step, so a successful removal adds only the
                    // workspace header and a blank paragraph.
                    string noteToAppend = "";

                    //Remove unused modules     
                    processorResult = new QSMResult();
                    processorResult = sessionManager.RemoveUnsupportedModules(DSP_TYPE.ADSP, moduleToRemoveLsit);
                    if (processorResult.Code == QSM_RESULT.SUCCESS)
                    {
                        // \par in these literals is the RTF paragraph mark, so each note renders
                        // on its own line of the summary.
                        this.ConversionSummary += "Input: Workspace file \\par ";
                        this.ConversionSummary += noteToAppend + "\\par ";
                    }
                    else
                    {
                        this.ConversionSummary += "Failed to remove deprecated modules in Workspace file. \\par";
                        ret = false;
                    }

                    //Update version definitions of available modules
                    XmlDocument curDoc = new XmlDocument();
                    // Each Block gives a module ID as a hex string, which ConverterUtils converts
                    // for the call, and the version number that UpdateModuleVersion applies.
                    curDoc.LoadXml("<BLOCK_LIST>" +
                    "<Block name=\"TX_VOICE_FV5ECNS_SM\" ID=\"0x00010F09\" version=\"7\" type=\"TX\" />" +
                    "<Block name=\"TX_VOICE_FV5ECNS_DM\" ID=\"0x00010F0A\" version=\"8\" type=\"TX\" />" +
                    "<Block name=\"TX_VOICE_FLUENCE_PROV2\" ID=\"0x00010F17\" version=\"4\" type=\"TX\" />" + //AVS 9.0 package
                    "<Block name=\"TX_VOICE_DM_FV5_BROADSIDE\" ID=\"0x00010F18\" version=\"4\" type=\"TX\" />" +
                    "<Block name=\"TX_VOICE_SMECNS_V2\" ID=\"0x00010F1F\" version=\"2\" type=\"TX\" />" +
                    "</BLOCK_LIST>");

                    // Iterating FirstChild walks the five Block elements under BLOCK_LIST.
                    // processorResult is overwritten on every call, so only the last block's
                    // result reaches the check below. A failure here writes nothing and leaves ret
                    // unchanged.
                    foreach (XmlNode module in curDoc.FirstChild)
                    {
                        processorResult = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(module.Attributes["ID"].Value), module, false);
                    }

                    if (processorResult.Code == QSM_RESULT.SUCCESS)
                    {
                        // The note stays in noteToAppend. The replacement step below therefore
                        // repeats it on success, or writes an empty line if this step did not
                        // succeed.
                        noteToAppend = "--> Corrected FV6 block version definitions \\par ";
                        this.ConversionSummary += "Input: Workspace file \\par ";
                        this.ConversionSummary += noteToAppend + "\\par ";
                    }

                           
                    //replace TX_VOICE_FPECNS_QM by TX_VOICE_FLUENCE_PROV2
                    curDoc = new XmlDocument();
                    // FirstChild of this document is the Block element itself, so
                    // TX_VOICE_FPECNS_QM is swapped for the block with ID 0x00010F17.
                    curDoc.LoadXml("<Block name=\"TX_VOICE_FLUENCE_PROV2\" ID=\"0x00010F17\" type=\"TX\"/>");
                    processorResult = sessionManager.ReplaceModule(DSP_TYPE.ADSP, TX_VOICE_FPECNS_QM, curDoc.FirstChild);

                    if (processorResult.Code == QSM_RESULT.SUCCESS)
                    {
                        this.ConversionSummary += "Input: Workspace file \\par ";
                        this.ConversionSummary += noteToAppend + "\\par ";
                    }
                    else
                    {
                        this.ConversionSummary += "Failed to replace modules in Workspace file. \\par";
                        ret = false;
                    }    
                  
                    //Update topology version
                    Dictionary<uint, uint> topologyMap = new Dictionary<uint, uint>();
                    // Keys are topology IDs and values their target versions; for example, 69495
                    // goes to version 6. Dictionary.Add throws on a repeated key, which would jump
                    // to the catch below, and each ID here appears once.
                    topologyMap.Add(69495, 6);
                    topologyMap.Add(69514, 2);
                    topologyMap.Add(69515, 2);
                    topologyMap.Add(69489, 2);
                    topologyMap.Add(69490, 2);
                    topologyMap.Add(69491, 5);
                    topologyMap.Add(69492, 3);
                    topologyMap.Add(69493, 3);
                    topologyMap.Add(69513, 2);
                    topologyMap.Add(69511, 2);
                    topologyMap.Add(69512, 2);
                    topologyMap.Add(69510, 2);

                    // The results of these three calls are not checked, so they never lower ret;
                    // only an exception does.
                    sessionManager.UpdateTopologyVersion(topologyMap);
                    sessionManager.UpdateWSPVersionID("4");
                    sessionManager.RemoveABViewIDInTopologies();
                }
                catch (Exception ex)
                {
                    // The RTF color table declares auto as index 0, black as 1 and red as 2. \cf2
                    // therefore prints the failure and stack trace in red, and \cf1 switches back
                    // to black.
                    this.ConversionSummary += @"{\colortbl;\red0\green0\blue0;\red255\green0\blue0;}";
                    this.ConversionSummary += @"\cf2 ";
                    this.ConversionSummary += "Failed updating workspace file! \\par " +
                        "Error: " + ex.StackTrace;
                    this.ConversionSummary += @"\cf1 \par \par ";
                    // Catching here instead of returning lets the 9.0.1 stage below still run on
                    // the workspace.
                    ret = false;
                }


                /*  PART 2 : CONVERTING 900 to 901  */

                processorResult = new QSMResult();
                // A new list replaces the first stage's list. With TX_VOICE_FPECNS_QM appended it
                // holds five IDs, and it is reused after the try block for the per-file removal in
                // audio-voice files.
                moduleToRemoveLsit = new List<uint>() { 0x00010F39, 0x00010F29, 0x00010EC7, 0x00010E67 };
                       
                try
                {
                    string noteToAppend = "";
                    //Remove modules not supported in 901 version
                    processorResult = new QSMResult();
                    moduleToRemoveLsit.Add(TX_VOICE_FPECNS_QM);
                    processorResult = sessionManager.RemoveUnsupportedModules(DSP_TYPE.ADSP, moduleToRemoveLsit);
                    if (processorResult.Code == QSM_RESULT.SUCCESS)
                    {
                        noteToAppend = "Removed support for TX_VOICE_FPECNS_QM.";
                        this.ConversionSummary += "Input: Workspace file \\par ";
                        this.ConversionSummary += noteToAppend + "\\par ";
                    }
                    else
                    {
                        this.ConversionSummary += "Failed to remove TX_VOICE_FPECNS_QM. \\par";
                        ret = false;
                    }

                    //Add support modules listed in 901 version
                    XmlDocument curDoc = new XmlDocument();
                    curDoc.LoadXml("<BLOCK_LIST>" +
                          "<Block name=\"AUDIO_EANS_V2\" ID=\"0x0001091F\" type=\"BOTH\"/>" +
                          "<Block name=\"RX_VOICE_FNS_V2\" ID=\"0x00010F24\" type=\"RX\"/>" +
                          "</BLOCK_LIST>");

                    foreach (XmlNode module in curDoc.FirstChild)
                    {
                        curDoc.RemoveAll();
                        processorResult = sessionManager.AddModuleDefinition(DSP_TYPE.ADSP, module);
                        if (processorResult.Code != QSM_RESULT.SUCCESS)
                        {
                            // break keeps the failing result in processorResult for the check
                            // below; without it, a later success would hide the failure.
                            break;
                        }
                    }

                    // The first module that AddModuleDefinition fails to add decides failure.
                    if (processorResult.Code == QSM_RESULT.SUCCESS)
                    {
                        noteToAppend = "Added support for AUDIO_EANS_V2 and RX_VOICE_FNS_V2.";
                        this.ConversionSummary += "Input: Workspace file \\par ";
                        this.ConversionSummary += noteToAppend + "\\par ";
                    }
                    else
                    {
                        this.ConversionSummary += "Failed to add modules in Workspace file. \\par";
                        ret = false;
                    }

                    //Add support topologies listed in 901 version
                    curDoc.RemoveAll();
                    // The topology lists RX_VOICE_FNS_V2, whose definition the step above adds,
                    // and it is added under the voice COPP RX area.
                    curDoc.LoadXml("<TOPOLOGY name=\"VOICE_RX_Default_V3\" ID=\"0x00010F8B\" type=\"RX\"><Block name =\"RX_GAIN\" ID=\"0x00010F20\"/><Block name =\"RX_VOICE_FNS_V2\" ID=\"0x00010F24\"/><Block name =\"RX_VOICE_WV_V2\" ID=\"0x00010F1A\"/><Block name =\"RX_VOICE_WV\" ID=\"0x00010EE2\"/><Block name =\"RX_VOICE_AIG\" ID=\"0x00010EFF\" gain_dependant=\"Yes\" inBasicView=\"true\"/><Block name =\"RX_VOICE_DRC\" ID=\"0x00010EF2\" gain_dependant=\"Yes\" inBasicView=\"true\"/><Block name =\"RX_VOICE_FIR\" ID=\"0x00010EEA\" gain_dependant=\"Yes\"/><Block name =\"RX_VOICE_IIR\" ID=\"0x00010EE8\" gain_dependant=\"Yes\" inBasicView=\"true\"/><Block name =\"RX_VOICE_VOL\" ID=\"0x00010EF5\" gain_dependant=\"Yes\" inBasicView=\"true\"/><Block name =\"RX_VOICE_AVC_RVE\" ID=\"0x00010EE4\"/><Block name =\"RX_VOICE_DEC_GAIN\" ID=\"0x00010EFA\" inBasicView=\"true\"/><Block name =\"RX_VOICE_PBE\" ID=\"0x00010EE5\"/><Block name =\"RX_VOICE_HPF\" ID=\"0x00010F12\" /><Block name =\"RX_VOICE_MBDRC_V2\" ID=\"0x00010F23\"/><Block name =\"RX_VOICE_SPKR_GAIN\" ID=\"0x00010EF9\" inBasicView=\"true\"/></TOPOLOGY>");
                    processorResult = sessionManager.AddNewTopology(curDoc.FirstChild, AREA.VOICE_COPP_RX);
                    if (processorResult.Code == QSM_RESULT.SUCCESS)
                    {
                        noteToAppend = "Added support for VOICE_RX_Default_V3.";
                        this.ConversionSummary += "Input: Workspace file \\par ";
                        this.ConversionSummary += noteToAppend + "\\par ";
                    }
                    else
                    {
                        this.ConversionSummary += "Failed to add  support for VOICE_RX_Default_V3 topology. \\par";
                        ret = false;
                    }

                    //Update modules version definitions of available topology
                    Dictionary<uint, uint> topologyMap = new Dictionary<uint, uint>();
                    // 69515 is set to version 2 again, as in the first stage, and this call's
                    // result is not checked.
                    topologyMap.Add(69515, 2);

                    sessionManager.UpdateTopologyVersion(topologyMap);

                    //Removed unsupported topologies in Q9.0.1 version
                    topologyMap.Clear();
                    // The map is reused as the argument to RemoveTopology. 69493 is
                    // VOICE_TX_QuadMicFluence, the topology named in the success note.
                    topologyMap.Add(69493, 2);

                    processorResult = sessionManager.RemoveTopology(topologyMap);
                    if (processorResult.Code == QSM_RESULT.SUCCESS)
                    {
                        noteToAppend = "Removed support for VOICE_TX_QuadMicFluence.";
                        this.ConversionSummary += "Input: Workspace file \\par ";
                        this.ConversionSummary += noteToAppend + "\\par ";
                    }
                    else
                    {
                        this.ConversionSummary += "Failed to remove VOICE_TX_QuadMicFluence topology. \\par";
                        ret = false;
                    }
                }
                catch (Exception ex)
                {
                    // Same red RTF error block as the first stage. Execution continues with the
                    // per-file updates below.
                    this.ConversionSummary += @"{\colortbl;\red0\green0\blue0;\red255\green0\blue0;}";
                    this.ConversionSummary += @"\cf2 ";
                    this.ConversionSummary += "Failed updating workspace file! \\par " +
                        "Error: " + ex.StackTrace;
                    this.ConversionSummary += @"\cf1 \par \par ";
                    ret = false;
                }
                //Update ACDBs GCF
                foreach (IACDBFileManager tempFile in avcFile)
                {
                    if (tempFile.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                    {
                        // Runs outside the try block, so it happens even if the workspace stage
                        // threw. It receives the list built for the 9.0.1 stage, and the speech
                        // reconstruction update also gets the session manager.
                        this.ConversionSummary += ACDBFileConversionUtility3.ACDB_Conversions.Convert_9_0_0_to_9_0_1.RemoveUnsupportedModules(tempFile, moduleToRemoveLsit);
                        this.ConversionSummary += ACDBFileConversionUtility3.ACDB_Conversions.Convert_9_0_0_to_9_0_1.FluenceV6SpeechReconstructionUpdates(tempFile, sessionManager);
                    }
                }

                /*  AMDB REMOVAL & VOICE TABLES REMOVAL FOR PART 3 OF SWP FROM 900 */

                foreach (IACDBFileManager tempFile in avcFile)
                {
                    // Defaults to the 9.0.5 info computed earlier; only AMDB files get a different
                    // one.
                    AcdbVersionInfo fileVer = newVer;
                    if (tempFile.FileInfo.FileType == FILE_CATEGORY.AMDB)
                    {
                        //*****Update AMDB Version*********
                        fileVer = new AcdbVersionInfo("AMDB", 0, 1, this.ToVersion.Revision, oldVer.CodecName, oldVer.CplInfo);
                        // fileVer is now "AMDB" 0.1 plus the target revision, i.e. 0.1.5, with the
                        // first file's codec and CplInfo. This call works through the session
                        // manager, so it runs once for each AMDB file in the list.
                        this.ConversionSummary += ACDBFileConversionUtility3.ACDB_Conversions.Convert_9_0_1_to_9_0_2.RemoveAMDBmodules(sessionManager);
                    }
                    if (tempFile.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                    {
                        // Audio-voice files lose tables 5, 6 and 18 and global files lose table 7.
                        // The same IDs are removed from the session after this loop.
                        List<uint> tablesIIDToRemove = new List<uint> { 5, 6, 18 };

                        this.ConversionSummary += ACDBFileConversionUtility3.ACDB_Conversions.Convert_9_0_1_to_9_0_2.RemoveOldVoiceTables(tempFile, sessionManager, tablesIIDToRemove);
                        this.ConversionSummary += ACDBFileConversionUtility3.ACDB_Conversions.Convert_9_0_3_to_9_0_4.MuteDetectionUpdates(tempFile);
                    }
                    if (tempFile.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                    {
                        this.ConversionSummary += ACDBFileConversionUtility3.ACDB_Conversions.Convert_9_0_1_to_9_0_2.removeTimewrapModule(tempFile);
                        List<uint> tablesIIDToRemove = new List<uint> { 7 };
                        // Here the helper's bool result selects the summary note instead of being
                        // appended directly.
                        bool removelConversionstatus=ACDBFileConversionUtility3.ACDB_Conversions.Convert_9_0_1_to_9_0_2.RemoveOldVoiceTables(tempFile, sessionManager, tablesIIDToRemove);
                        if(removelConversionstatus)
                            this.ConversionSummary +="--> Deleted data for old voice tables \\par";
                        else
                            this.ConversionSummary +="-->Failed to delete data for old voice tables \\par";
                    }

                    // This second stamp overrides the one from the first loop.
                    tempFile.SetSoftwareVersionInfo(fileVer);
                }

                ///*******Removing old voice tables from AVS 900*******////
                sessionManager.RemoveTable(FILE_CATEGORY.AUDIOVOICE, 5);
                // These session table removals run after every file's data for the same table IDs
                // has been deleted in the loop above. Their results are not checked.
                sessionManager.RemoveTable(FILE_CATEGORY.AUDIOVOICE, 6);
                sessionManager.RemoveTable(FILE_CATEGORY.AUDIOVOICE, 18);
                sessionManager.RemoveTable(FILE_CATEGORY.GLOBAL, 7);

                /*  PART 3 : CONVERTING 901 WS/ACDB WITH CURRENT TOPOLOTGY TO 902 WITH UIDP2 TOPOLOGY  */  

                //Add new modules for support of  4.2.0 generic tables in 902
                string noteToAppend3 = "";

                //Add support modules listed in 902 version
                ret &= ACDBFileConversionUtility3.ACDB_Conversions.Convert_9_0_2_to_9_0_3.AddsupportforMEC_Module(sessionManager, ref noteToAppend3);
                // The ret &= line above evaluates the call even when ret is already false, because
                // & on bool does not short-circuit, and a false result clears ret. The note the
                // call returns through ref is then appended.
                this.ConversionSummary += noteToAppend3;

                //Add new modules for support of  4.2.0 interface lec tables in 904
                noteToAppend3 = "";
                // noteToAppend3 is cleared before this call so the summary cannot receive the MEC
                // note a second time.
                ret &= ACDBFileConversionUtility3.ACDB_Conversions.Convert_9_0_3_to_9_0_4.AddsupportforLEC_Module(sessionManager, ref noteToAppend3);
                this.ConversionSummary += noteToAppend3;

                //Update 902 Modules "AudioSphere"
                XmlDocument curDoc1 = new XmlDocument();

                // Sets AUDIOSPHERE to version 1. As with the earlier version update, a failure
                // adds no note and leaves ret unchanged. This code sits outside the inner try
                // blocks, so an exception here ends the conversion through the outer catch.
                curDoc1.LoadXml("<BLOCK_LIST>" +
                    "<Block name=\"AUDIOSPHERE\" ID=\"0x00010916\" version=\"1\" type=\"RX\" />" +
                    "</BLOCK_LIST>");

                foreach (XmlNode module in curDoc1.FirstChild)
                {
                    processorResult = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(module.Attributes["ID"].Value), module, false);
                }

                if (processorResult.Code == QSM_RESULT.SUCCESS)
                {
                    string noteToAppend2 = "--> Updated AudioSphere module version. \\par ";
                    this.ConversionSummary += "Input: Workspace file \\par ";
                    this.ConversionSummary += noteToAppend2 + "\\par ";
                }
                foreach (IACDBFileManager tempFile in avcFile)
                {
                    if (tempFile.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                    {
                        // Audio-voice files get the AudioSphere interface updates, and the
                        // returned text goes to the summary.
                        this.ConversionSummary += ACDBFileConversionUtility3.ACDB_Conversions.Convert_9_0_4_to_9_0_5.AudioSphereInterfaceUpdates(tempFile);
                    }
                    if (tempFile.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                    {
                        XmlNode areaNode;
                        sessionManager.GetAllAreaDefinitions(out areaNode);
                        XmlDocument areaDoc = new XmlDocument();
                        // ImportNode with deep set to true copies the area definitions into the
                        // new document, because XmlNode.AppendChild rejects a node owned by
                        // another document. UpdateAVCSCustomInfo then gets a standalone document
                        // whose root is that copy.
                        XmlNode areaNode2 = areaDoc.ImportNode(areaNode, true);
                        areaDoc.AppendChild(areaNode2);
                        this.ConversionSummary += ACDBFileConversionUtility3.ACDB_Conversions.Convert_9_0_4_to_9_0_5.UpdateAVCSCustomInfo(areaDoc, tempFile);
                    }

                }

                return ret;
            }
            catch (System.Exception e)
            {
                // This path adds no RTF coloring and undoes nothing, so files and workspace keep
                // whatever changes were made before the exception.
                this.ConversionSummary += e.StackTrace;
                return false;
            }
        }

        #endregion Public Members        
    }
}
