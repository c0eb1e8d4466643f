/*
 * Upgrades the ACDB calibration files and the session's workspace from package version 8.0.4 to
 * 9.0.15 by calling, in order, the migration helpers of step converters from earlier package
 * versions. ConvertVers gets the files from the session manager and builds one new version record
 * from the first file's codec name. It then walks the files: audio-voice files get the voice,
 * Fluence, DS1AP and MAD updates, and global files get the time-warp, AVC and custom CVD changes.
 * Each file is then stamped with the new version. After the loop the workspace is edited once:
 * topology versions, module removal, module versions, and new module and topology definitions.
 * Steps report through ConversionSummary text, and some failures clear the returned Result.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using ACDBFileConversionUtility3.ACDB_Conversions;
using obviro.mm.avt.UtilityLib.Enums;
using System.Xml;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using ResourcesLibrary;

#endregion

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    /// <summary>
    /// Converter for one fixed version pair. The constructor sets both ends of the pair, and
    /// ConvertVers applies every change between them to the session's files and workspace.
    /// </summary>
    class Convert_MSM8953_8_0_4_to_MSM8953_9_0_15 : SWPConverter
    {
        #region constants

        /// <summary>
        /// Module ID shared by the per-file DS1AP step, which reads its version, and the workspace
        /// step that sets its version to 2.
        /// </summary>
        const uint DS1AP_MODULE = 0x00010775;

        /// <summary>
        /// Module ID whose version is read near the end of ConvertVers. The workspace update for it
        /// runs only if that read succeeds and returns a value.
        /// </summary>
        uint audio_air_moduel_id = 0x00010716;
        #endregion

        #region Constructor

        public Convert_MSM8953_8_0_4_to_MSM8953_9_0_15()
        {
            // Source and target share the same SWPName and CplInfo; only Major, Minor and Revision
            // differ, moving from 8.0.4 to 9.0.15.
            FromVersion.SWPName = "MSM8953.LA.1.0";
            FromVersion.Major = 8;
            FromVersion.Minor = 0;
            FromVersion.Revision = 4;
            FromVersion.CplInfo = 0;

            ToVersion.SWPName = "MSM8953.LA.1.0";
            ToVersion.Major = 9;
            ToVersion.Minor = 0;
            ToVersion.Revision = 15;
            ToVersion.CplInfo = 0;

            // GenerateSummary runs after both FromVersion and ToVersion are filled in.
            GenerateSummary();
        }
        #endregion
        #region Public API

        /// <summary>
        /// Performs the conversions on the database files.
        /// </summary>
        /// <param name="sessionManager">Session Manager</param>
        /// <returns>Success or Failure</returns>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            // Steps further down clear this flag when they fail, so it stays true only if every
            // step that reports a result succeeded.
            bool Result = true;

            List<IACDBFileManager> CalibrationFiles;
            // The out list holds every calibration file in the session. All later per-file loops
            // walk this same list, in this order.
            sessionManager.GetACDBFileManagers(out CalibrationFiles);

            // Created here and not read again within this method.
            Dictionary<uint, bool> SwChanmapCreated = new Dictionary<uint, bool>();

            Dictionary<uint, uint> devicewise_topoloogyID = new Dictionary<uint, uint>();
            List<DeviceProperties> deviceList = null;

            // Builds a map from device ID to voice topology ID, looking only at devices in
            // audio-voice files. Dictionary.Add throws if a device ID with a topology shows up
            // twice across those files.
            foreach (IACDBFileManager calFile in CalibrationFiles)
            {
                if (calFile.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                {
                    //Acdb files
                    calFile.GetAllDeviceInfo(out deviceList);

                    // Get the device properties
                    foreach (DeviceProperties device in deviceList)
                    {
                        VoiceTopology voiceTopology = device.GetVoiceTopology();

                        // Devices that have no voice topology are left out of the map.
                        if (voiceTopology != null)
                        {
                            devicewise_topoloogyID.Add(device.DeviceId, voiceTopology.TopologyId);
                        }
                    }
                }
            }

            // Get the version info from the first cal file.
            AcdbVersionInfo newAcdbVersionInfo = null;
            {
                IACDBVersionInfo acdbVersionInfo = null;
                // With no files there is nothing to stamp, so the method stops here and returns
                // false. The device scan above has already run, but over an empty list.
                if (CalibrationFiles.Count > 0)
                {
                    acdbVersionInfo = CalibrationFiles[0].FileInfo.VersionInfo;
                }
                else
                {
                    // Summary strings carry RTF \par paragraph markers.
                    ConversionSummary += "No input acdb file is found. \\par ";
                    return false;
                }
                //Incrementing the version
                List<uint> RequiredModules_8976 = new List<uint>()
                    {
                        0x00010EED,
                        0x00010EFD,
                        0x00010EFE,
                        0x00010EF8,
                        0x00010C39,
                        0x00010C27,
                        0x000108D6,
                        0x00010721,
                        0x00010F08
                    };

                // One record is built for all files. It takes the target SWPName, version numbers
                // and CplInfo, plus the codec name read from the first file only.
                newAcdbVersionInfo = new AcdbVersionInfo(ToVersion.SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, acdbVersionInfo.CodecName, ToVersion.CplInfo);
                foreach (IACDBFileManager calFile in CalibrationFiles)
                {
                    if (calFile.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                    {

                        #region Conversion 9_0_0

                        //EVS 
                        ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.MigrateEVSDataToDynamicTable(calFile);

                        //AVSync
                        ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.CorrectAVSyncDelayData(calFile);

                        //AudioEANsv2
                        ConversionSummary += Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.AddsupportforAUDIO_EANS_V2(sessionManager);

                        //module unwanted Voice 
                        ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.removeUnsupportedModules(calFile, RequiredModules_8976);

                        //update the fluence pro v1 module with v2
                        ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.updateFluenceProV1module_with_V2(calFile);

                        //update the fluence pro v1 topo with v2
                        ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.updateFluenceProV1topo_with_V2(calFile);

                        #endregion

                        #region Conversion 9_0_1

                        // Voice-stream topology IDs whose old voice tables are removed from
                        // audio-voice files. Global files use their own list further down.
                        List<uint> Vocstrm_topologyIDs = new List<uint>()
                                {                                                    
	                                5, //VPM_TX_DM_FLUENCE_CNE_VOC_STREAM_TOPOLOGY
		                            6, //VPM_TX_DM_FLUENCE_FFNS_VOC_STREAM_TOPOLOGY
		                            18, //VPM_TX_DM_FLUENCE_CNE_EXT_FFNS_VOC_STREAM_TOPOLOGY
	                            };


                        // A failure of this step clears Result, and the summary text records
                        // whether this step failed.
                        bool removedOldTables = Convert_9_0_1_to_9_0_2.RemoveOldVoiceTables(calFile, sessionManager, Vocstrm_topologyIDs);
                        Result &= removedOldTables;
                        if (removedOldTables)
                        {
                            ConversionSummary += "--> Deleted data for old voice tables \\par";
                        }
                        else
                        {
                            ConversionSummary += "-->Failed to delete data for old voice tables \\par";
                        }

                        #endregion

                        #region Conversion 9_0_2

                        // Get BASSBoost(0x00010754) definitions and update Handler ID in the workspace file.
                        ConversionSummary += Convert_9_0_2_to_9_0_3.UpdateBASSBoost(sessionManager, calFile);

                        #endregion

                        #region Conversion 9_0_4

                        //AudioSphere,AVC,SWB
                        ConversionSummary += Convert_9_0_4_to_9_0_5.AudioSphereInterfaceUpdates(calFile);

                        #endregion

                        #region Conversion 9_0_5

                        // The Fluence update runs once for each listed version. A failure of
                        // any call clears Result.
                        List<uint> fluence_versions = new List<uint> { 1, 5, 23, 24 };
                        // Example: an audio-voice file gets four calls, for versions 1, 5, 23 and
                        // 24, in that order.
                        foreach (uint versions in fluence_versions)
                        {
                            if (calFile.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                            {
                                //UpdateFluence
                                Result &= ACDB_Conversions.Convert_9_0_5_to_9_0_6.updateFluence_v6_to_v7(sessionManager, calFile, versions);
                            }
                        }

                        UInt32? tmpver;

                        // The returned status is not checked here. Only tmpver decides whether
                        // DS1AP_Updates runs below, and a null tmpver skips it.
                        sessionManager.GetModuleVersion(DS1AP_MODULE, out tmpver);

                        // The topologies holding the DS1AP module are looked up for each
                        // audio-voice file, even when tmpver makes the next block skip them.
                        List<UInt32> TopologyList = Convert_9_0_6_to_9_0_7.GetTopologyListContainingModule(sessionManager, DS1AP_MODULE);

                        // The DS1AP updates run only when the module reports version 0.
                        if (tmpver.HasValue && tmpver.Value == 0)
                        {
                            ConversionSummary += Convert_9_0_6_to_9_0_7.DS1AP_Updates(calFile, TopologyList);
                        }

                        #endregion

                        #region Conversion_9_0_10
                        // Last per-file step for audio-voice files. The software version stamp
                        // follows after the type branches.
                        ConversionSummary += Convert_9_0_10_to_9_0_11.CorrectMadVersion(calFile);
                        #endregion
                    }
                    else if (calFile.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                    {

                        #region Conversion 9_0_0

                        // Time-warp module data is removed from the global file before the old
                        // voice tables are deleted and the time-warp workspace update runs.
                        ConversionSummary += Convert_9_0_1_to_9_0_2.removeTimewrapModule(calFile);

                        // Global files delete the tables for voice-stream topology 7 only.
                        List<uint> Vocstrm_topologyIDs = new List<uint>()
                                {                                                    
	                                7,
                                };


                        bool removedOldTables = Convert_9_0_1_to_9_0_2.RemoveOldVoiceTables(calFile, sessionManager, Vocstrm_topologyIDs);
                        // Same handling as in the audio-voice branch: a failure clears Result, and
                        // the outcome is written to the summary.
                        Result &= removedOldTables;
                        if (removedOldTables)
                        {
                            ConversionSummary += "--> Deleted data for old voice tables \\par";
                        }
                        else
                        {
                            ConversionSummary += "-->Failed to delete data for old voice tables \\par";
                        }

                        ConversionSummary += Convert_9_0_2_to_9_0_3.UpdateWorkspaceforTimeWarpModule(sessionManager, calFile);

                        #endregion

                        #region Conversion 9_0_4
                        //AVC and SWB
                        XmlNode tempNode;
                        // The area definitions are returned as a node.
                        sessionManager.GetAllAreaDefinitions(out tempNode);

                        XmlDocument temp = new XmlDocument();
                        // ImportNode with deep = true copies the whole subtree into a new
                        // XmlDocument. The helper below gets a document rooted at that copy, and
                        // the node returned by the session manager is not changed.
                        XmlNode node = temp.ImportNode(tempNode, true);
                        temp.AppendChild(node);


                        ConversionSummary += Convert_9_0_4_to_9_0_5.UpdateAVCSCustomInfo(temp, calFile);

                        #endregion


                        #region Conversion 9_0_9

                        //Add CVD and Next files for 9k changes of package
                        CustomCVDCombinationsList custom_list = new CustomCVDCombinationsList(0);
                        custom_list.IsEnabled = false;
                        calFile.AddGlobalProperty(ACDBV3GlobalPropertyPIDS.CUSTOM_CVD_COMBINATIONS_GLOBAL_PROPERTY, custom_list);
                        #endregion
                    }

                    // Every file in the list gets the new version record here, including files
                    // that are neither AUDIOVOICE nor GLOBAL.
                    calFile.SetSoftwareVersionInfo(newAcdbVersionInfo);

                    ConversionSummary += "\r\n--> Updated SWP info successfully.";
                }

                // Update topology and module definitions in the workspace.
                {
                    // Maps topology ID to the version written into the workspace. For example,
                    // 0x10F77 is set to version 6 and 0x10F73 to version 5.
                    Dictionary<uint, uint> TopologyListNew_9 = new Dictionary<uint, uint>();

                    TopologyListNew_9.Add(0x10F77, 6);
                    TopologyListNew_9.Add(0x10F8A, 2);
                    TopologyListNew_9.Add(0x10F8B, 2);
                    TopologyListNew_9.Add(0x10F71, 2);
                    TopologyListNew_9.Add(0x10F72, 2);
                    TopologyListNew_9.Add(0x10F73, 5);
                    TopologyListNew_9.Add(0x10F74, 3);
                    TopologyListNew_9.Add(0x10F75, 3);
                    TopologyListNew_9.Add(0x10F89, 2);
                    TopologyListNew_9.Add(0x10F87, 2);
                    TopologyListNew_9.Add(0x10F88, 2);
                    TopologyListNew_9.Add(0x10F86, 2);

                    // Runs once, after the file loop. Its result is not checked.
                    sessionManager.UpdateTopologyVersion(TopologyListNew_9);

                    // Shared text buffer. The helpers taking ref ctemp write into it, and each
                    // time its contents are appended to ConversionSummary.
                    string ctemp = "";

                    // Remove unsurpported modules from workspace file
                    QSMResult result = sessionManager.RemoveUnsupportedModules(DSP_TYPE.ADSP, RequiredModules_8976);

                    // On success ctemp is still empty at this point, so the summary gets only the
                    // header and a paragraph mark. On failure Result is cleared.
                    if (result.Code == QSM_RESULT.SUCCESS)
                    {
                        ConversionSummary += "Input: Workspace file \\par ";
                        ConversionSummary += ctemp;
                        ConversionSummary += "\\par ";

                    }
                    else
                    {
                        ConversionSummary += "Failed to remove deprecated modules in Workspace file. \\par";
                        Result = false;
                    }

                    //Add support for MEC_Module
                    Convert_9_0_2_to_9_0_3.AddsupportforMEC_Module(sessionManager, ref ctemp);
                    // ctemp is not cleared before the linear EC helper below, so what that helper
                    // leaves in ctemp is appended next.
                    ConversionSummary += ctemp;

                    //Add support for Linear EC module
                    Convert_9_0_3_to_9_0_4.AddsupportforLEC_Module(sessionManager, ref ctemp);
                    ConversionSummary += ctemp;

                    //Update AudioSphere module version
                    QSMResult result1 = new QSMResult();
                    {
                        XmlDocument TempParamListDoc = new XmlDocument();
                        TempParamListDoc.LoadXml("<BLOCK_LIST><Block name=\"AUDIOSPHERE\" ID=\"0x00010916\" version=\"1\" type=\"RX\" /></BLOCK_LIST>");
                        // Enumerating an XmlNode walks its child nodes, so this visits each Block
                        // under BLOCK_LIST; here there is one. The last call's result decides the
                        // message. A failure adds no text and leaves Result unchanged.
                        foreach (XmlNode nd in TempParamListDoc.FirstChild)
                        {
                            result1 = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(nd.Attributes["ID"].Value), nd, false);
                        }

                        if (result1.Code == QSM_RESULT.SUCCESS)
                        {
                            ctemp = "--> Updated AudioSphere module version. \\par ";

                            ConversionSummary += "Input: Workspace file \\par ";
                            ConversionSummary += ctemp;
                            ConversionSummary += "\\par ";

                        }
                    }

                    //Update Fluence/FluencePro/SMECNS module version
                    QSMResult resultFluencePro = new QSMResult();
                    {
                        XmlDocument TempParamListDoc = new XmlDocument();
                        TempParamListDoc.LoadXml("<BLOCK_LIST><Block name=\"TX_VOICE_FV5ECNS_SM\" ID=\"0x00010F09\" version=\"8\" type=\"TX\" /><Block name=\"TX_VOICE_FV5ECNS_DM\" ID=\"0x00010F0A\" version=\"9\" type=\"TX\" /><Block name=\"TX_VOICE_FLUENCE_PROV2\" ID=\"0x00010F17\" version=\"6\" type=\"TX\" /><Block name=\"TX_VOICE_DM_FV5_BROADSIDE\" ID=\"0x00010F18\" version=\"5\" type=\"TX\" /><Block name=\"TX_VOICE_SMECNS_V2\" ID=\"0x00010F1F\" version=\"3\" type=\"TX\" /></BLOCK_LIST>");
                        // Each of the five Block entries is updated on its own. Every successful
                        // update appends the same summary line, so five successes give five
                        // copies, and failures add nothing to the summary or Result.
                        foreach (XmlNode nd in TempParamListDoc.FirstChild.ChildNodes)
                        {
                            resultFluencePro = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(nd.Attributes["ID"].Value), nd, false);

                            if (resultFluencePro.Code == QSM_RESULT.SUCCESS)
                            {
                                ctemp = "-->\\b Updated Fluence/Fluence Pro and SMECNS Modules \\b0 \\par ";

                                ConversionSummary += ctemp;
                                ConversionSummary += "\\par ";

                            }
                            else
                            {
                                ctemp = "Unable to update module version. \\par";
                            }
                        }
                    }

                    //Add DS1AP
                    uint? dss1;
                    // Only the status code is used here, and dss1 is not read. If the lookup
                    // fails, the version update below is skipped and Result stays unchanged.
                    QSMResult ver_res = sessionManager.GetModuleVersion(DS1AP_MODULE, out dss1);

                    if (ver_res.Code != QSM_RESULT.SUCCESS)
                    {
                        ConversionSummary += "--> Unable to get version for DS1AP module!";
                    }
                    else
                    {
                        XmlDocument TempParamListDoc = new XmlDocument();
                        TempParamListDoc.LoadXml("<BLOCK_LIST><Block name=\"AUDIO_DS1AP\" ID=\"0x00010775\" version=\"2\" type=\"RX\" /></BLOCK_LIST>");
                        foreach (XmlNode nd in TempParamListDoc.FirstChild)
                        {
                            // The single Block sets this module's version to 2 in the ADSP
                            // workspace. A failure of this update clears Result.
                            ver_res = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(nd.Attributes["ID"].Value), nd, false);
                        }

                        if (ver_res.Code == QSM_RESULT.SUCCESS)
                        {
                            ctemp = "--> Updated DS1AP module version. \\par ";

                            ConversionSummary += "Input: Workspace file \\par ";
                            ConversionSummary += ctemp;
                            ConversionSummary += "\\par ";
                        }
                        else
                        {
                            ConversionSummary += "--> Unable to update version for DS1AP module!";
                            Result = false;
                        }
                    }


                    // ctemp is cleared before each ref helper below, so each one's text is
                    // appended only once.
                    ctemp = "";

                    //Add support for VoiceRx ShoeBox 
                    Convert_9_0_7_to_9_0_8.AddsupportforVRShoebox_Module(sessionManager, ref ctemp);
                    ConversionSummary += ctemp;

                    ctemp = "";

                    //Add support for AudioVolumeMultiChannel
                    Convert_9_0_8_to_9_0_9.AddSupportForAudioVolumeMultiChannel_Module(sessionManager, ref ctemp);
                    ConversionSummary += ctemp;

                    ctemp = "";

                    //Add user input defintions for Coeff and right shift fields used in ras fir modules 
                    Convert_10_0_10_to_10_0_11.Add_RAS_FIR_DefinitionsToQWSPFile(sessionManager, ref ctemp);
                    ConversionSummary += ctemp;
                    // Paragraph mark that closes the text appended by the three ref helpers above.
                    ConversionSummary += "\\par ";

                    //Add CUSTOM_BWE Module    
                    {
                        XmlDocument TempParamListDoc = new XmlDocument();
                        TempParamListDoc.LoadXml("<BLOCK_LIST><Block name=\"CUSTOM_BWE_CONFIG\" ID=\"0x00013259\" version=\"0\" type=\"BOTH\" /></BLOCK_LIST>");
                        {
                            QSMResult tempResult = new QSMResult();
                            foreach (XmlNode nd in TempParamListDoc.FirstChild)
                            {
                                // CUSTOM_BWE_CONFIG is handled through UpdateModuleVersion with
                                // version 0. A failure adds no summary text and leaves Result
                                // unchanged.
                                tempResult = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(nd.Attributes["ID"].Value), nd, false);
                            }

                            if (tempResult.Code == QSM_RESULT.SUCCESS)
                            {
                                ctemp = "--> Added CUSTOM_BWE config module. \\par ";

                                ConversionSummary += "Input: Workspace file \\par ";
                                ConversionSummary += ctemp;
                                ConversionSummary += "\\par ";

                            }
                        }
                    }

                    // Add new 'Audio_DTMF_Detection' module
                    {

                        XmlDocument TempParamListDoc = new XmlDocument();
                        TempParamListDoc.LoadXml("<BLOCK_LIST><Block name=\"AUDPROC_MODULE_ID_DTMF_DETECTION\" ID=\"0x00010940\" version=\"0\" type=\"BOTH\" /></BLOCK_LIST>");

                        {
                            QSMResult tempResult = new QSMResult();
                            // The DTMF detection module is added as a new definition, not a
                            // version update. Unlike the CUSTOM_BWE step, a failure here clears
                            // Result.
                            foreach (XmlNode nd in TempParamListDoc.FirstChild)
                            {
                                TempParamListDoc.RemoveAll();

                                tempResult = sessionManager.AddModuleDefinition(DSP_TYPE.ADSP, nd);
                            }

                            if (tempResult.Code == QSM_RESULT.SUCCESS)
                            {
                                ctemp = "--> Added Audio DTMF module. \\par ";

                                ConversionSummary += "Input: Workspace file \\par ";
                                ConversionSummary += ctemp;
                                ConversionSummary += "\\par ";
                            }
                            else
                            {
                                ConversionSummary += "Failed to add DTMF module in Workspace file. \\par";
                                Result = false;
                            }
                        }
                      }

                    uint? tmpAIGver;

                    QSMResult TempResult = sessionManager.GetModuleVersion(audio_air_moduel_id, out tmpAIGver);

                    // Proceeds only when the version lookup succeeds and returns a value. The
                    // update's own result is not recorded in the summary or Result.
                    if (TempResult.Code == QSM_RESULT.SUCCESS && tmpAIGver.HasValue)
                    {
                        XmlDocument aigParamListDoc = new XmlDocument();
                        aigParamListDoc.LoadXml("<BLOCK_LIST><Block name=\"AUDIO_TX_AIG\" ID=\"0x00010716\" version=\"0\" type=\"BOTH\" /></BLOCK_LIST>");
                        {
                            foreach (XmlNode nd in aigParamListDoc.FirstChild)
                            {
                                sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(nd.Attributes["ID"].Value), nd, false);
                            }
                            
                        }
                    }


                    // Sets the workspace version ID to the string "4". It runs after all module
                    // changes above and before the topology removals below.
                    sessionManager.UpdateWSPVersionID("4");

                    #region Removal of deprecated IDs
                    {
                        //9.0.15
                        //remove ABID and use IND.
                        sessionManager.RemoveABViewIDInTopologies();

                        QSMResult res1 = new QSMResult();


                            // Topology 0x10F71, which was set to version 2 in the version map
                            // above, is removed here. This runs before AddNewTopology below, which
                            // adds a definition with the same ID and version to the VOICE_COPP_TX
                            // area. The removal's result is not checked.
                            Dictionary<uint, uint> TopologyListDeleted_9 = new Dictionary<uint, uint>();

                            TopologyListDeleted_9.Add(0x10F71, 2);
                          

                            res1 = sessionManager.RemoveTopology(TopologyListDeleted_9);
                        }
                    #endregion
                        #region Fluence/Fluence Pro changes

                        
                        {
                            XmlDocument TempParamListDoc = new XmlDocument();
                            // The new VOICE_TX_SingleMicEcns definition lists its blocks in order.
                            // Some are marked as dynamic modules, some as in the basic view, and
                            // some have neither attribute.
                            TempParamListDoc.LoadXml("<TOPOLOGY name=\"VOICE_TX_SingleMicEcns\" ID=\"0x00010F71\" type=\"TX\" version=\"2\"><Block name =\"TX_VOICE_IIR\" ID=\"0x00010EE7\" dynamicModule=\"true\" /><Block name =\"TX_VOICE_FIR\" ID=\"0x00010EE9\" dynamicModule=\"true\" /><Block name =\"TX_VOICE_AIG\" ID=\"0x00010F00\" /><Block name =\"TX_VOICE_DRC\" ID=\"0x00010EF3\" dynamicModule=\"true\" inBasicView=\"true\" /><Block name =\"TX_VOICE_VOL\" ID=\"0x00010EF4\" inBasicView=\"true\" /><Block name =\"TX_VOICE_SMECNS\" ID=\"0x00010EE0\"  inBasicView=\"true\" /><Block name =\"TX_VOICE_IIR_MIC1\" ID=\"0x00010EF0\" inBasicView=\"true\" /><Block name =\"TX_VOICE_MIC_GAIN\" ID=\"0x00010EF7\" inBasicView=\"true\" /><Block name =\"TX_VOICE_HPF\" ID=\"0x00010F11\" /></TOPOLOGY>");
                            QSMResult res1 = sessionManager.AddNewTopology(TempParamListDoc.FirstChild, AREA.VOICE_COPP_TX);

                            QSMResult res2 = sessionManager.AddNewTopology(TempParamListDoc.FirstChild, AREA.VOICE_COPP_TX);
                            // The success message needs both AddNewTopology calls to succeed. A
                            // failure adds a summary line but leaves Result unchanged.
                            if (res1.Code == QSM_RESULT.SUCCESS && res2.Code == QSM_RESULT.SUCCESS)
                            {
                                ctemp = "Updated VOICE_TX_SingleMicEcns definitions successfully. \\par";

                                ConversionSummary += "Input: Workspace file \\par ";
                                ConversionSummary += ctemp;
                                ConversionSummary += "\\par ";
                            }
                            else
                            {
                                ConversionSummary += "Failed to update VOICE_TX_SingleMicEcns topology definitions. \\par";
                            }
                        }
                        // Result is false if any step that clears it failed: old voice table
                        // removal, a Fluence update, workspace module removal, the DS1AP version
                        // update or adding the DTMF module.
                        return Result;
                        #endregion
                }
            }
        }

        #endregion
    }
}
