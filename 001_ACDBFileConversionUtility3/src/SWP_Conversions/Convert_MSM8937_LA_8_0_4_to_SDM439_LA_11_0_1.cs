/*
 * Converts a session's calibration files and workspace from the source software version to the
 * target version set in the constructor. ConvertVers drives the run. For each GLOBAL file it
 * migrates and corrects data, mostly through static helpers of other converter classes. It then
 * edits the workspace's module, topology and version definitions, and at the end stamps every file
 * with the new version. MigrateEVSDataToDynamicTable moves rows between tables 24 and 23 using
 * getFsidList and getDynamicModulesList, while CorrectAVSyncDelayData rebuilds a device property
 * through GetCorrectedAVSyncData and the system-default library mappers. Progress text builds up
 * in ConversionSummary as RTF control words such as \par and \cf1, and several failures clear the
 * returned bool.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using ACDBFileConversionUtility3.ACDB_Conversions;
using System.Xml;
using obviro.mm.avt.UtilityLib.Enums;
using ResourcesLibrary;
using SystemDefaultDataUtilityInterOp;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    /// <summary>
    /// Pairs a fixed source and target version with ConvertVers. Every other method is static and
    /// takes the file manager or session as an argument, so other converters can call them without
    /// an instance.
    /// </summary>
    class Convert_MSM8937_LA_8_0_4_to_SDM439_LA_11_0_1 : SWPConverter
    {
        /// <summary>
        /// The value must stay equal to the ID in the AUDIO_TX_AIG block XML in ConvertVers. The
        /// version lookup uses this field, but the update parses the ID from the XML.
        /// </summary>
        uint audio_air_moduel_id = 0x10716;
        /// <summary>
        /// The value must stay equal to the ID in the AUDIO_DS1AP block XML in ConvertVers. The
        /// same ID drives the per-file version check, the topology lookup and the workspace version
        /// read.
        /// </summary>
        private const uint DS1AP_MODULE = 0x00010775;

        /// <summary>
        /// Used only near the end of ConvertVers, for AVS deprecation, per-file AVS replacement and
        /// removal, and the QWSP component changes.
        /// </summary>
        Convert_MSM8998_LA_10_0_15_to_SDM845_LA_11_0_0 msm8998ToNapali;

        /// <summary>
        /// Supplies the module discovery step, which runs after the AVS steps and before the files
        /// get their new version.
        /// </summary>
        Convert_11_0_0_to_11_0_1 moduleDiscoveryConversion;
        /// <summary>
        /// Fills FromVersion and ToVersion before GenerateSummary is called. It also builds the two
        /// helper converters that ConvertVers uses later.
        /// </summary>
        public Convert_MSM8937_LA_8_0_4_to_SDM439_LA_11_0_1()
        {
            FromVersion.SWPName = "MSM8937.LA.1.0";
            FromVersion.Major = 8;
            FromVersion.Minor = 0;
            FromVersion.Revision = 4;
            FromVersion.CplInfo = 0;

            ToVersion.SWPName = "SDM439.LA.1.0";
            ToVersion.Major = 11;
            ToVersion.Minor = 0;
            ToVersion.Revision = 1;
            ToVersion.CplInfo = 0;

            // The helper is built once per instance and reused for every file in the AVS loop of
            // ConvertVers.
            msm8998ToNapali = new Convert_MSM8998_LA_10_0_15_to_SDM845_LA_11_0_0(false);
            moduleDiscoveryConversion = new Convert_11_0_0_to_11_0_1();

            GenerateSummary();

        }

        /// <summary>
        /// Only UNKNOWN is used in this class, as the channel argument of the system-default lookup
        /// in GetCorrectedAVSyncData.
        /// </summary>
        private enum CHANNEL
        {
            UNKNOWN = 0,
            SINGLE = 1,  /**< Channel Type is MONO */
            DUAL = 2,    /**< Channel Type is DUAL MONO */
            QUAD = 4,    /**< Channel Type is QUAD MIC channel */
        };

        /// <summary>
        /// Returns false when the session has no file managers; in that case nothing is changed.
        /// Otherwise every step runs even after a failure. Failures from the old voice table
        /// removal, the fluence updates, module removal, DS1AP version update, DTMF module add and
        /// topology removal clear the result, while other failures only add summary text.
        /// </summary>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool bRet = true;

            List<IACDBFileManager> acdbFilePros;
            // The codec name of the first file manager is carried into the new version of every
            // file, so that file's version info stands for the whole session.
            sessionManager.GetACDBFileManagers(out acdbFilePros);

            AcdbVersionInfo newSoftwareVersion = null;
            IACDBVersionInfo currSWVersion = null;
            if (acdbFilePros.Count > 0)
            {
                currSWVersion = acdbFilePros[0].FileInfo.VersionInfo;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }
            // The same list removes data from each GLOBAL file and module definitions from the
            // workspace, which keeps both in step.
            List<uint> removedModules_8917_8937 = new List<uint> { 69357, 69373, 69374, 69368, 68665, 68647, 67798, 67361, 69384, 67275, 67287,
                                                                   67289, 67292, 67296, 67301, 67305, 67311, 67318, 67323, 67328, 66057, 66076, 66086, 69387 };
            // The version is built here but applied to the files only as the last step. An
            // exception escaping from any earlier step leaves every file at its old version.
            newSoftwareVersion = new AcdbVersionInfo(ToVersion.SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, currSWVersion.CodecName, ToVersion.CplInfo);

            foreach (IACDBFileManager acdbFilePro in acdbFilePros)
            {
                // Each GLOBAL file gets the full data migration. Files of other categories only
                // get the success line at the end of the loop body.
                if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                {
                    // MigrateEVSDataToDynamicTable returns a bool, so this concatenation appends
                    // its text form to the summary rather than a log message.
                    ConversionSummary += MigrateEVSDataToDynamicTable(acdbFilePro);

                    ConversionSummary += CorrectAVSyncDelayData(acdbFilePro);

                    ConversionSummary += AddsupportforAUDIO_EANS_V2(sessionManager);
                    ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.removeUnsupportedModules(acdbFilePro, removedModules_8917_8937);
                    ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.updateFluenceProV1module_with_V2(acdbFilePro);
                    ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.updateFluenceProV1topo_with_V2(acdbFilePro);
                    List<uint> topologyIds = new List<uint> { 5, 6, 18 }; // Tx- 5&6 , Rx - 18
                    // The removal result is ANDed into bRet, and the steps that follow still run
                    // when it fails.
                    bool removedOldTables = Convert_9_0_1_to_9_0_2.RemoveOldVoiceTables(acdbFilePro, sessionManager, topologyIds);
                    bRet &= removedOldTables;
                    if (removedOldTables)
                    {
                        ConversionSummary += "--> Deleted data for old voice tables \\par";
                    }
                    else
                    {
                        ConversionSummary += "-->Failed to delete data for old voice tables \\par";
                    }
                    ConversionSummary += Convert_9_0_2_to_9_0_3.UpdateBASSBoost(sessionManager, acdbFilePro);

                    ConversionSummary += Convert_9_0_4_to_9_0_5.AudioSphereInterfaceUpdates(acdbFilePro);
                    UInt32[] filterFsList = { 0x0001, 0x0005, 0x0017, 0x0018 };

                    // A failure for any sample rate ID clears bRet. The repeated GLOBAL check is
                    // always true inside this branch.
                    foreach (uint fsID in filterFsList)
                    {
                        if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                        {
                            bRet &= Convert_9_0_5_to_9_0_6.updateFluence_v6_to_v7(sessionManager, acdbFilePro, fsID);
                        }
                    }

                    // The version is read from the session, not from this file, so every GLOBAL
                    // file sees the same value.
                    UInt32? ModVersion_DS1AP;
                    sessionManager.GetModuleVersion(DS1AP_MODULE, out ModVersion_DS1AP);

                    // The topology list is computed even when the DS1AP update below is skipped.
                    List<uint> DS1AP_TP_Ids = Convert_9_0_6_to_9_0_7.GetTopologyListContainingModule(sessionManager, DS1AP_MODULE);
                    // A missing DS1AP version compares unequal to 0. The DS1AP data update runs
                    // only when the version is 0.
                    if (ModVersion_DS1AP == 0)
                    {
                        ConversionSummary += Convert_9_0_6_to_9_0_7.DS1AP_Updates(acdbFilePro, DS1AP_TP_Ids);
                    }
                    ConversionSummary += Convert_9_0_10_to_9_0_11.CorrectMadVersion(acdbFilePro);

                }
                else if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                {
                    ConversionSummary += Convert_9_0_1_to_9_0_2.removeTimewrapModule(acdbFilePro);
                    List<uint> topologyIds = new List<uint> { 0x07 }; // Tx- 7
                    bRet = Convert_9_0_1_to_9_0_2.RemoveOldVoiceTables(acdbFilePro, sessionManager, topologyIds);
                    if (bRet)
                    {
                        ConversionSummary += "--> Deleted data for old voice tables \\par";
                    }
                    else
                    {
                        ConversionSummary += "-->Failed to delete data for old voice tables \\par";
                    }

                    ConversionSummary += Convert_9_0_2_to_9_0_3.UpdateWorkspaceforTimeWarpModule(sessionManager, acdbFilePro);

                    XmlNode areaDefinitions;

                    sessionManager.GetAllAreaDefinitions(out areaDefinitions);
                    // Create Dynamic Area Definition document                                        
                    XmlDocument areaDefinition = new XmlDocument();
                    XmlNode areaDefNode = areaDefinition.ImportNode(areaDefinitions, true);
                    areaDefinition.AppendChild(areaDefNode);

                    ConversionSummary += Convert_9_0_4_to_9_0_5.UpdateAVCSCustomInfo(areaDefinition, acdbFilePro);

                    CustomCVDCombinationsList avcsCustomInfoForCvDtoCloseProp = new CustomCVDCombinationsList(0);
                    avcsCustomInfoForCvDtoCloseProp.IsEnabled = false;
                    acdbFilePro.AddGlobalProperty(78431, avcsCustomInfoForCvDtoCloseProp);


                }
                // Appended once per file manager, whatever its category.
                ConversionSummary += "\r\n--> Updated SWP info successfully.";
            }

            //Updating the topology version
            {
                // Maps topology ID to its new version, sent in one call. Dictionary.Add throws on
                // a repeated key, so each ID may appear only once here.
                Dictionary<uint, uint> topoToUpdate = new Dictionary<uint, uint>();
                topoToUpdate.Add(0x10F77, 0x6);
                topoToUpdate.Add(0x10F8A, 0x2);
                topoToUpdate.Add(0x10F8B, 0x2);
                topoToUpdate.Add(0x10F71, 0x2);
                topoToUpdate.Add(0x10F72, 0x2);
                topoToUpdate.Add(0x10F73, 0x5);
                topoToUpdate.Add(0x10F74, 0x3);
                topoToUpdate.Add(0x10F75, 0x3);
                topoToUpdate.Add(0x10F89, 0x2);
                topoToUpdate.Add(0x10F87, 0x2);
                topoToUpdate.Add(0x10F88, 0x2);
                topoToUpdate.Add(0x10F86, 0x2);
                sessionManager.UpdateTopologyVersion(topoToUpdate);
            }

            string s = "";
            //Remove unsupported modules.
            QSMResult qsmResult = sessionManager.RemoveUnsupportedModules(DSP_TYPE.ADSP,removedModules_8917_8937);
            if (qsmResult.Code == QSM_RESULT.SUCCESS)
            {
                ConversionSummary += "Input: Workspace file \\par ";
                ConversionSummary += s;
                ConversionSummary += "\\par ";
            }
            else
            {
                ConversionSummary += "Failed to remove deprecated modules in Workspace file. \\par";
                bRet = false;
            }
            // Both helpers write their log text into s by reference, and that text is appended
            // right after each call.
            Convert_9_0_2_to_9_0_3.AddsupportforMEC_Module(sessionManager, ref s);
            ConversionSummary += s;
            Convert_9_0_3_to_9_0_4.AddsupportforLEC_Module(sessionManager, ref s);
            ConversionSummary += s;



            qsmResult = new QSMResult();
            XmlDocument moduleDef_AUDIOSPHERE = new XmlDocument();
            moduleDef_AUDIOSPHERE.LoadXml("<BLOCK_LIST>" +
                    "<Block name=\"AUDIOSPHERE\" ID=\"0x00010916\" version=\"1\" type=\"RX\" />" +
                    "</BLOCK_LIST>");

            // Enumerating an XmlNode walks its child nodes, so this visits each Block under
            // BLOCK_LIST. qsmResult keeps only the last call's result.
            foreach (XmlNode n in moduleDef_AUDIOSPHERE.FirstChild)
            {
                qsmResult = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(n.Attributes["ID"].Value), n, false);
            }
            // A failure here adds no summary text and leaves bRet unchanged.
            if (qsmResult.Code == QSM_RESULT.SUCCESS)
            {
                s = "--> Updated AudioSphere module version. \\par ";
                ConversionSummary += "Input: Workspace file \\par ";
                ConversionSummary += s;
                ConversionSummary += "\\par ";
            }

            qsmResult = new QSMResult();
            XmlDocument moduleDef_SMECNS_V3 = new XmlDocument();
            moduleDef_SMECNS_V3.LoadXml("<BLOCK_LIST>" +
                    "<Block name=\"TX_VOICE_FV5ECNS_SM\" ID=\"0x00010F09\" version=\"8\" type=\"TX\" />" +
                    "<Block name=\"TX_VOICE_FV5ECNS_DM\" ID=\"0x00010F0A\" version=\"9\" type=\"TX\" />" +
                    "<Block name=\"TX_VOICE_FLUENCE_PROV2\" ID=\"0x00010F17\" version=\"6\" type=\"TX\" />" +
                    "<Block name=\"TX_VOICE_DM_FV5_BROADSIDE\" ID=\"0x00010F18\" version=\"5\" type=\"TX\" />" +
                    "<Block name=\"TX_VOICE_SMECNS_V2\" ID=\"0x00010F1F\" version=\"3\" type=\"TX\" />" +
                    "</BLOCK_LIST>");

            // Each of the five blocks is updated separately. Every success appends the same
            // summary line, so up to five copies can appear.
            foreach (XmlNode n in moduleDef_SMECNS_V3.FirstChild.ChildNodes)
            {
                qsmResult = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(n.Attributes["ID"].Value), n, false);

                // A failed update here neither clears bRet nor adds summary text.
                if (qsmResult.Code == QSM_RESULT.SUCCESS)
                {
                    s = "-->\\b Updated Fluence/Fluence Pro and SMECNS Modules \\b0 \\par ";
                    ConversionSummary += s;
                    ConversionSummary += "\\par ";
                }
                else
                {
                    s = "Unable to update module version. \\par";
                }
            }

            //Append DS1AP module
            qsmResult = new QSMResult();
            UInt32? ModVersion_DS1AP_WSP;
            // The DS1AP version is updated only if the workspace already reports a version for the
            // module. A failed lookup is logged but leaves bRet unchanged.
            qsmResult = sessionManager.GetModuleVersion(DS1AP_MODULE, out ModVersion_DS1AP_WSP);
            if (qsmResult.Code == QSM_RESULT.SUCCESS)
            {
                XmlDocument AUDIO_DS1AP = new XmlDocument();
                AUDIO_DS1AP.LoadXml("<BLOCK_LIST><Block name=\"AUDIO_DS1AP\" ID=\"0x00010775\" version=\"2\" type=\"RX\" /></BLOCK_LIST>");
                foreach (XmlNode n in AUDIO_DS1AP.FirstChild)
                {
                    qsmResult = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(n.Attributes["ID"].Value), n, false);
                }
                // Only a failed update, after a successful lookup, clears bRet.
                if (qsmResult.Code == QSM_RESULT.SUCCESS)
                {
                    s = "--> Updated DS1AP module version. \\par ";
                    ConversionSummary += "Input: Workspace file \\par ";
                    ConversionSummary += s;
                    ConversionSummary += "\\par ";
                }
                else
                {
                    ConversionSummary += "--> Unable to update version for DS1AP module!";
                    bRet = false;
                }
            }
            else
            {
                ConversionSummary += "--> Unable to get version for DS1AP module!";
            }

            s = "";
            Convert_9_0_7_to_9_0_8.AddsupportforVRShoebox_Module(sessionManager, ref s);
            ConversionSummary += s;
            s = "";
            Convert_9_0_8_to_9_0_9.AddSupportForAudioVolumeMultiChannel_Module(sessionManager, ref s);
            ConversionSummary += s;

            s = "";
            Convert_10_0_10_to_10_0_11.Add_RAS_FIR_DefinitionsToQWSPFile(sessionManager, ref s);
            ConversionSummary += s;

            ConversionSummary += "\\par ";

            //Append CUSTOM_BWE_CONFIG module
            {
                qsmResult = new QSMResult();
                XmlDocument CUSTOM_BWE_CONFIG_module = new XmlDocument();
                CUSTOM_BWE_CONFIG_module.LoadXml("<BLOCK_LIST>" +
                        "<Block name=\"CUSTOM_BWE_CONFIG\" ID=\"0x00013259\" version=\"0\" type=\"BOTH\" />" +
                        "</BLOCK_LIST>");

                // One block is updated. If the update fails, nothing is logged and bRet is kept.
                foreach (XmlNode n in CUSTOM_BWE_CONFIG_module.FirstChild)
                {
                    qsmResult = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(n.Attributes["ID"].Value), n, false);
                }
                if (qsmResult.Code == QSM_RESULT.SUCCESS)
                {
                    s = "--> Added CUSTOM_BWE config module. \\par ";
                    ConversionSummary += "Input: Workspace file \\par ";
                    ConversionSummary += s;
                    ConversionSummary += "\\par ";
                }

            }

            //Append TONE_DETECTION module
            qsmResult = new QSMResult();
            XmlDocument xmlDocModuleDef_TONE_DETECTION = new XmlDocument();
            xmlDocModuleDef_TONE_DETECTION.LoadXml("<BLOCK_LIST>" +
                    "<Block name=\"AUDPROC_MODULE_ID_DTMF_DETECTION\" ID=\"0x00010940\" version=\"0\" type=\"BOTH\" />" +
                    "</BLOCK_LIST>");

            // Adds the DTMF block as a new module definition rather than updating a version. A
            // failure clears bRet.
            foreach (XmlNode n in xmlDocModuleDef_TONE_DETECTION.FirstChild)
            {
                xmlDocModuleDef_TONE_DETECTION.RemoveAll();
                qsmResult = sessionManager.AddModuleDefinition(DSP_TYPE.ADSP, n);
            }
            if (qsmResult.Code == QSM_RESULT.SUCCESS)
            {
                s = "--> Added Audio DTMF module. \\par ";
                ConversionSummary += "Input: Workspace file \\par ";
                ConversionSummary += s;
                ConversionSummary += "\\par ";
            }
            else
            {
                ConversionSummary += "Failed to add DTMF module in Workspace file. \\par";
                bRet = false;
            }

            // Adding support for AIG module 0x10716.
            UInt32? ModVersion_AIG;
            ModVersion_AIG = null;
            // ModVersion_AIG starts as null so that the null check below also covers a lookup that
            // leaves it unset.
            qsmResult = sessionManager.GetModuleVersion(audio_air_moduel_id, out ModVersion_AIG);

            // Both a successful lookup and a non-null version are needed. The update result that
            // follows is neither logged nor checked.
            if (qsmResult.Code == QSM_RESULT.SUCCESS && ModVersion_AIG != null)
            {
                XmlDocument AIG_module = new XmlDocument();
                QSMResult qsmAIG_result = new QSMResult();

                AIG_module.LoadXml("<BLOCK_LIST>" +
                    "<Block name=\"AUDIO_TX_AIG\" ID=\"0x00010716\" version=\"0\" type=\"BOTH\" />" +
                    "</BLOCK_LIST>");
                foreach (XmlNode n in AIG_module.FirstChild)
                {
                    qsmAIG_result = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP,
                        ConverterUtils.ConvertIDStrToUInt32(n.Attributes["ID"].Value), n, false);
                }                
            }
            sessionManager.UpdateWSPVersionID("4");
            sessionManager.RemoveABViewIDInTopologies();


            QSMResult topoListAddOperationResult = new QSMResult();
            Dictionary<uint, uint> topoListToAdd = new Dictionary<uint, uint>();
            topoListToAdd.Add(0x10F71, 0x2);
            // Removes the existing 0x10F71 entry at version 2 before the new definition with the
            // same ID is added below. The removal result is not checked.
            sessionManager.RemoveTopology(topoListToAdd);


            //////////////////////////////////////////////////////////////////////////
            /// Start of VOICE_TX_SingleMicEcns
            XmlDocument xmlDocTopoList_SingleMicEcns = new XmlDocument();
            // FirstChild of this document is the TOPOLOGY element itself, and that element is
            // passed whole to AddNewTopology.
            xmlDocTopoList_SingleMicEcns.LoadXml("<TOPOLOGY name=\"VOICE_TX_SingleMicEcns\" ID=\"0x00010F71\" type=\"TX\" version=\"2\">" +
                "<Block name =\"TX_VOICE_IIR\" ID=\"0x00010EE7\" dynamicModule=\"true\" />" +
                "<Block name =\"TX_VOICE_FIR\" ID=\"0x00010EE9\" dynamicModule=\"true\" />" +
                "<Block name =\"TX_VOICE_AIG\" ID=\"0x00010F00\" />" +
                "<Block name =\"TX_VOICE_DRC\" ID=\"0x00010EF3\" dynamicModule=\"true\" inBasicView=\"true\" />" +
                "<Block name =\"TX_VOICE_VOL\" ID=\"0x00010EF4\" inBasicView=\"true\" />" +
                "<Block name =\"TX_VOICE_SMECNS\" ID=\"0x00010EE0\"  inBasicView=\"true\" />" +
                "<Block name =\"TX_VOICE_IIR_MIC1\" ID=\"0x00010EF0\" inBasicView=\"true\" />" +
                "<Block name =\"TX_VOICE_MIC_GAIN\" ID=\"0x00010EF7\" inBasicView=\"true\" />" +
                "<Block name =\"TX_VOICE_HPF\" ID=\"0x00010F11\" />" +
                "</TOPOLOGY>");

            QSMResult topoListAddOperation_SingleMicEcns = sessionManager.AddNewTopology(xmlDocTopoList_SingleMicEcns.FirstChild, AREA.VOICE_COPP_TX); // COMMON for non voip cases.
            QSMResult topoListAddOperation_SingleMicEcns_voip = sessionManager.AddNewTopology(xmlDocTopoList_SingleMicEcns.FirstChild, AREA.VOICE_COPP_TX);// VOIP for voip cases.            

            // The success line needs both add calls to succeed. A failure is logged but does not
            // clear bRet.
            if (topoListAddOperation_SingleMicEcns.Code == QSM_RESULT.SUCCESS && 
                topoListAddOperation_SingleMicEcns_voip.Code == QSM_RESULT.SUCCESS)
            {
                s = "Updated VOICE_TX_SingleMicEcns definitions successfully. \\par";
                ConversionSummary += "Input: Workspace file \\par ";
                ConversionSummary += s;
                ConversionSummary += "\\par ";
            }
            else
            {
                ConversionSummary += "Failed to update VOICE_TX_SingleMicEcns topology definitions. \\par";
            }
            /// End of VOICE_TX_SingleMicEcns
            //////////////////////////////////////////////////////////////////////////

            topoListToAdd.Clear();
            topoListToAdd.Add(0x106CA, 0x1);
            topoListToAdd.Add(0x12E17, 0x1);
            topoListToAdd.Add(0x12E16, 0x1);
            topoListToAdd.Add(0x112FA, 0x1);
            // The dictionary is reused after Clear, so only these four topologies, each at version
            // 1, are removed here.
            topoListAddOperationResult = sessionManager.RemoveTopology(topoListToAdd);

            // A failed removal clears bRet.
            if (topoListAddOperationResult.Code == QSM_RESULT.SUCCESS)
            {
                ConversionSummary += "Input: Workspace file \\par ";
                ConversionSummary += "Removed unsupported topologies successfully.";
                ConversionSummary += "\\par ";
            }
            else
            {
                ConversionSummary += "Failed to remove deprecated topologies in Workspace file. \\par";
                bRet = false;
            }

            s = "";
            // Deprecation runs once for the session, before the per-file AVS replacement and
            // removal.
            msm8998ToNapali.PerformAVSDeprecation(sessionManager, ref s);
            ConversionSummary += s;
            try {
                // Replacement runs before removal for each file, and both calls share s by
                // reference.
                foreach (IACDBFileManager acdbFilePro in acdbFilePros)
                {
                    msm8998ToNapali.PerformAVSReplacement(sessionManager, acdbFilePro, ref s);
                    msm8998ToNapali.PerformAVSRemoval(sessionManager, acdbFilePro, ref s);
                }
                s = "";
                ConversionSummary += "=================================== \\par ";
                ConversionSummary += " Changes made to ACDB and QWSP \\par ";
                ConversionSummary += "=================================== \\par ";
                s += msm8998ToNapali.ModifyComponentsInQWSP(sessionManager);
                ConversionSummary += s;
            }
            catch (Exception e)
            {
                // Any exception from the AVS steps is rethrown as a plain Exception whose message
                // carries the original message and stack trace. The original exception type is
                // lost, and the files keep their old version.
                throw new Exception(e.Message + "\n" + e.StackTrace);
            }
            // The discovery step returns its own log text, which replaces s.
            s = moduleDiscoveryConversion.AddModuleDiscoverySupport(sessionManager);
            ConversionSummary += s;

            // Every file manager gets the same new version, including files that are not GLOBAL.
            foreach (IACDBFileManager acdbFilePro in acdbFilePros)
            {
                acdbFilePro.SetSoftwareVersionInfo(newSoftwareVersion);
            }
            return bRet;
        }
        /// <summary>
        /// Moves qualifying rows of table 24 into table 23. Each row is written once for every
        /// sample-rate ID listed for its primary index pair. Returns false only when the fsid list
        /// or the table 24 primary indices cannot be read; per-row problems leave the row in place
        /// and do not change the result.
        /// </summary>
        public static bool MigrateEVSDataToDynamicTable(IACDBFileManager acdbFilePro)
        {
            bool status = true;
            List<PrimaryIndices> farSideList = new List<PrimaryIndices>();
            List<SecondaryIndices> secondaryIndices = null;
            bool canProceed = true;
            // These are column positions within a table 24 secondary index list. Index 2 is
            // compared with volume_step_size, index 3 with gsrc and index 4 with
            // usáblefilterFsList. A new table 23 row gets a UInt32.MaxValue column inserted at
            // dataSecondIndex.
            int oldCalDataNSecondaryIndex = 2;
            int oldCalDataVolumeIndex = 4;
            int oldGSRC = 3;
            int dataSecondIndex = 6;
            uint volume_step_size = 70499;
            uint gsrc = 4;
            List<uint> usáblefilterFsList = new List<uint> { 0x0015, 0x0016, 0x0017 };
            Dictionary<DevPair, List<uint>> dynamicModuleslist = new Dictionary<DevPair, List<uint>>();
            Dictionary<DevPair, List<uint>> fsidlist = null;
            // An exception from either read, including a duplicate key thrown inside getFsidList,
            // skips the whole migration and makes the method return false.
            try
            {
                fsidlist = getFsidList(acdbFilePro);
                acdbFilePro.GetPrimeIndicesList(24, out farSideList);
            }
            catch (Exception)
            {
                canProceed = false;
            }
            

            if (canProceed)
            {
                foreach (PrimaryIndices farSideSampaleRateIndices in farSideList)
                {
                    secondaryIndices = new List<SecondaryIndices>();
                    // Each primary index starts with a fresh list. A null result skips that
                    // primary index.
                    acdbFilePro.GetSecondaryIndicesList(24, farSideSampaleRateIndices, out secondaryIndices);
                    if (secondaryIndices != null)
                    {

                        foreach (SecondaryIndices vp13volStepIndices in secondaryIndices)
                        {
                            List<UInt32> applicableModules = null;
                            byte[] calData = null;
                            // dynamicModuleslist caches getDynamicModulesList per index pair, so
                            // table 23 is scanned once per pair and not once per row. Rows written
                            // to table 23 later in this pass do not change a cached list.
                            DevPair dp = new DevPair(farSideSampaleRateIndices.IdxValueList[0], farSideSampaleRateIndices.IdxValueList[1]);
                            if (dynamicModuleslist.ContainsKey(dp))
                            {
                                applicableModules = dynamicModuleslist[dp];
                            }
                            else
                            {
                                applicableModules = getDynamicModulesList(acdbFilePro, farSideSampaleRateIndices.IdxValueList[0], farSideSampaleRateIndices.IdxValueList[1]);
                                dynamicModuleslist.Add(dp, applicableModules);
                            }
                            // All four tests must hold. The last one checks that the
                            // second-to-last index value is a module that table 23 already holds
                            // with the MaxValue marker for this pair.
                            if (vp13volStepIndices.IdxValueList[oldCalDataNSecondaryIndex] == volume_step_size
                                && vp13volStepIndices.IdxValueList[oldGSRC] == gsrc
                                && usáblefilterFsList.Contains(vp13volStepIndices.IdxValueList[oldCalDataVolumeIndex])
                                && applicableModules.Contains(vp13volStepIndices.IdxValueList[vp13volStepIndices.IdxValueList.Count - 2]))
                            {
                                // If no cal data is returned, the row stays in table 24.
                                acdbFilePro.GetCalData(24, farSideSampaleRateIndices, vp13volStepIndices, out calData);

                                List<uint> fsidlistForCurrentTxnRx = null;
                                // The lookup uses the same two primary index values as the
                                // DevPair key. A row whose pair has no entry from getFsidList
                                // is left in table 24.
                                if (calData != null && fsidlist.TryGetValue(new DevPair(farSideSampaleRateIndices.IdxValueList[0], farSideSampaleRateIndices.IdxValueList[1]), out fsidlistForCurrentTxnRx))
                                {
                                    // The old row is removed before the new rows are written. If
                                    // the fsid list for the pair is empty, the data ends up in
                                    // neither table.
                                    acdbFilePro.RemoveCalData(24, farSideSampaleRateIndices, vp13volStepIndices);
                                    foreach (uint FSID in fsidlistForCurrentTxnRx)
                                    {
                                        // For example, an old index list [A, B, 70499, 4, 0x16, M,
                                        // X] becomes [F, B, 70499, 4, 0x16, M, X] after setting
                                        // index 0 to FSID F. Removing index 1 gives [F, 70499, 4,
                                        // 0x16, M, X], and inserting MaxValue at 6 gives [F,
                                        // 70499, 4, 0x16, M, X, MaxValue].
                                        List<uint> secondaryIndexList = new List<uint>(vp13volStepIndices.IdxValueList);
                                        secondaryIndexList[oldCalDataNSecondaryIndex - 2] = FSID;
                                        secondaryIndexList.RemoveAt(oldCalDataNSecondaryIndex - 1);
                                        // List.Insert throws if fewer than six entries remain
                                        // after the RemoveAt, so the old list needs at least seven
                                        // entries.
                                        secondaryIndexList.Insert(dataSecondIndex, UInt32.MaxValue);

                                        SecondaryIndices newVp13SecondaryIndices = new SecondaryIndices(secondaryIndexList.ToArray());
                                        // The same cal data bytes are written under every FSID.
                                        acdbFilePro.SetCalData(23, farSideSampaleRateIndices, newVp13SecondaryIndices, calData, true);
                                    }
                                }
                            }
                        }
                    }

                }
            }
            else
            {
                // Reached only when the reads in the try block failed.
                status = false;
            }
            return status;
        }
        /// <summary>
        /// Collects the distinct second-to-last index values of table 23 rows whose primary indices
        /// 0 and 1 equal txDevID and rxDevID and whose index 6 is UInt32.MaxValue. Returns an empty
        /// list when the primary indices cannot be read or nothing matches.
        /// </summary>
        public static List<uint> getDynamicModulesList(IACDBFileManager acdbFilePro, uint txDevID, uint rxDevID)
        {
            List<uint> applicableModules = new List<uint>();
            bool canProceed = true;
            List<PrimaryIndices> vp13FluenceList = new List<PrimaryIndices>();
            List<SecondaryIndices> secondaryIndices = null;

            int dataSecondIndex = 6;
            try
            {
                // An exception here is swallowed and yields an empty list, so
                // MigrateEVSDataToDynamicTable then moves no rows for this pair.
                acdbFilePro.GetPrimeIndicesList(23, out vp13FluenceList);
            }
            catch (Exception)
            {
                canProceed = false;
            }

            if (canProceed)
            {
                foreach (PrimaryIndices vp13FluenceIndices in vp13FluenceList)
                {
                    secondaryIndices = new List<SecondaryIndices>();
                    acdbFilePro.GetSecondaryIndicesList(23, vp13FluenceIndices, out secondaryIndices);
                    if (secondaryIndices != null)
                    {
                        foreach (SecondaryIndices vp13FluenceSI in secondaryIndices)
                        {
                            // Each value is added once, so the list holds no duplicates.
                            if (vp13FluenceIndices.IdxValueList[0] == txDevID
                                && vp13FluenceIndices.IdxValueList[1] == rxDevID
                                && vp13FluenceSI.IdxValueList[dataSecondIndex] == UInt32.MaxValue
                                && !applicableModules.Contains(vp13FluenceSI.IdxValueList[vp13FluenceSI.IdxValueList.Count - 2]))
                            {
                                applicableModules.Add(vp13FluenceSI.IdxValueList[vp13FluenceSI.IdxValueList.Count - 2]);
                            }
                        }
                    }
                }
            }
            return applicableModules;
        }


        /// <summary>
        /// Builds a map keyed by (device ID, sample rate) to the list of IDs that property 77517
        /// holds for that rate. Devices without the property, or with a null payload, add nothing.
        /// </summary>
        public static Dictionary<DevPair, List<uint>> getFsidList(IACDBFileManager acdbFilePro)
        {
            int uintLength = 4;
            Dictionary<DevPair, List<uint>> FSIDList = new Dictionary<DevPair, List<uint>>();

            List<DeviceProperties> allDeviceProperties = null;
            acdbFilePro.GetAllDeviceInfo(out allDeviceProperties);

            byte[] payloadGetSet = null;
            foreach (DeviceProperties deviceProperty in allDeviceProperties)
            {
                uint currentDevID = deviceProperty.DeviceId;
                // The payload layout is a 4-byte count N, then N records, each holding a 4-byte
                // rate, a 4-byte count M and M 4-byte values. For example, the values 2, 8000, 2,
                // a, b, 16000, 1, c give (dev, 8000) mapped to [a, b] and (dev, 16000) mapped to
                // [c].
                PropertyData tempPropData = deviceProperty.GetPropertyData(77517);

                if (tempPropData != null)
                {
                    payloadGetSet = tempPropData.GeneratePayload();
                    if (payloadGetSet != null)
                    {
                        int index = 0;
                        int[] num_sampleRates = new int[1];
                        // Buffer.BlockCopy copies raw bytes in the machine's byte order. index
                        // advances 4 bytes per field.
                        Buffer.BlockCopy(payloadGetSet, index, num_sampleRates, 0, uintLength);
                        index = index + uintLength;
                        for (int i = 0; i < num_sampleRates[0]; i++)
                        {
                            int[] sampleRate = new int[1];
                            Buffer.BlockCopy(payloadGetSet, index, sampleRate, 0, uintLength);
                            index = index + uintLength;
                            int[] num_sampleRatesData = new int[1];
                            Buffer.BlockCopy(payloadGetSet, index, num_sampleRatesData, 0, uintLength);
                            index = index + uintLength;
                            UInt32[] sprStatusData = new UInt32[num_sampleRatesData[0]];
                            // Copies exactly M values. A payload shorter than its counts imply
                            // makes BlockCopy throw.
                            Buffer.BlockCopy(payloadGetSet, index, sprStatusData, 0, uintLength * num_sampleRatesData[0]);
                            index = index + uintLength * num_sampleRatesData[0];
                            DevPair dPair_SPR = new DevPair(currentDevID, (UInt32)sampleRate[0]);
                            // Dictionary.Add throws if one device lists the same rate twice.
                            // MigrateEVSDataToDynamicTable catches that and skips the migration.
                            FSIDList.Add(dPair_SPR, new List<uint>(sprStatusData));
                        }
                    }
                }
            }
            return FSIDList;
        }

        /// <summary>
        /// Rewrites property 77549 of each device so that it holds one delay entry per supported
        /// sample rate. The returned text lists devices that were corrected and devices that could
        /// not be.
        /// </summary>
        public static string CorrectAVSyncDelayData(IACDBFileManager acdbFilePro)
        {
            string summary = "";
            string summary_for_incorrect_data = "";
            string summary_for_correct_data = "";
            Dictionary<DevPair, List<uint>> FSIDList = new Dictionary<DevPair, List<uint>>();

            List<DeviceProperties> allDeviceProperties = null;
            acdbFilePro.GetAllDeviceInfo(out allDeviceProperties);

            foreach (DeviceProperties deviceProperty in allDeviceProperties)
            {
                uint currentDevID = deviceProperty.DeviceId;
                byte[] payloadGetSet = null;
                PropertyData pop = deviceProperty.GetPropertyData(70582);
                payloadGetSet = pop != null ? pop.GeneratePayload() : null;
                if (payloadGetSet != null)
                {
                    uint sr_mismatch_default_sr = BitConverter.ToUInt32(payloadGetSet, 4);
                }
                // Passed below only as a copy. This matters because GetCorrectedAVSyncData removes
                // matched rates from the list it receives.
                List<UInt32> samplerateList = deviceProperty.GetSupportedSampleRates();

                byte[] newPayload = null;
                byte[] AVSyncPayload = new byte[4];

                PropertyData tempPropData = deviceProperty.GetPropertyData(77549);

                AVSyncPayload = tempPropData.GeneratePayload();
                // The call is given a copy, so samplerateList still holds all of the device's
                // supported rates afterwards.
                bool status = GetCorrectedAVSyncData(acdbFilePro, deviceProperty, currentDevID, AVSyncPayload, new List<UInt32>(samplerateList), out newPayload, ref summary);

                // status is true only if some old rate was dropped or some missing rate got
                // default data. Otherwise the property is left unchanged.
                if (status)
                {
                    AVSyncDelayList sampleRateAVSyncList = new AVSyncDelayList();
                    // Only the pairs written are read: a missing rate gets none without codec info.
                    for (int counter = 0; counter < (newPayload.Length - 4) / 8; counter++)
                    {
                        // Each (rate, delay) pair of newPayload follows its 4-byte count.
                        int payloadIndex = 4 + counter * 8;
                        AVSyncDelay temp = new AVSyncDelay(BitConverter.ToUInt32(newPayload, payloadIndex), BitConverter.ToUInt32(newPayload, payloadIndex + 4));
                        sampleRateAVSyncList.Add(temp);
                    }
                    deviceProperty.SetPropertyData(77549, sampleRateAVSyncList);
                    // The heading is added once, before the first corrected device name.
                    if (summary_for_correct_data == "")
                    {
                        summary_for_correct_data += "\\cf1 ";
                        summary_for_correct_data += "--> Corrected AV sync delay data for following the devices: \\par ";
                    }
                    summary_for_correct_data += "\\cf1 ";
                    summary_for_correct_data += deviceProperty.GetDeviceName() + "\\par ";
                }
                else if (summary != "")
                {
                    // summary is shared by reference across all devices. Once any device has
                    // failed, every later device whose status is false is listed here too.
                    if (summary_for_incorrect_data == "")
                    {
                        summary_for_incorrect_data += "\\cf3 ";
                        summary_for_incorrect_data += "--> Not able to correct AV sync delay data for following the devices: \\par ";
                        summary_for_incorrect_data += "\\cf1 ";
                    }
                    summary_for_incorrect_data += "\\cf3 ";
                    summary_for_incorrect_data += deviceProperty.GetDeviceName() + "\\par ";
                    summary_for_incorrect_data += "\\cf1 ";
                }
            }
            // The \par separator is always present, even when both lists are empty.
            return summary_for_correct_data + "\\par " + summary_for_incorrect_data;
        }
        /// <summary>
        /// Rebuilds the delay payload from the old one. The result is a 4-byte count equal to the
        /// number of supported rates, then (rate, delay) pairs. For example, with supported rates
        /// {8000, 16000} and an old payload holding 8000 with delay d1 and 44100 with delay d2, the
        /// output is count 2, then 8000 with d1, then 16000 with its system default value, and
        /// status is true.
        /// </summary>
        public static bool GetCorrectedAVSyncData(IACDBFileManager acdbFilePro, DeviceProperties devprop, uint devID, byte[] payload, List<uint> samplerateList, out byte[] newPayload, ref string summary)
        {
            bool status = false;
            // This buffer is replaced at the end. It is what the caller gets only when the method
            // returns early on invalid default data.
            newPayload = new byte[4 + 8 * samplerateList.Count];
            List<byte> convertedList = new List<byte>();

            int index = 0;
            // The count is taken before any rate is removed, so it equals the full number of
            // supported rates even when some rates never get an entry.
            convertedList.AddRange(BitConverter.GetBytes((uint)samplerateList.Count));
            // Reads the old payload's layout, a 4-byte count followed by 4-byte rate and 4-byte
            // delay pairs. A payload shorter than its count implies makes BitConverter throw.
            int num_of_srate = BitConverter.ToInt32(payload, index);
            index += 4;
            for (int counter = 0; counter < num_of_srate; counter++)
            {
                uint oldsamplerate = BitConverter.ToUInt32(payload, index);
                index += 4;
                uint AVSyncdelay = BitConverter.ToUInt32(payload, index);
                index += 4;
                // Old entries keep their delay only if the rate is still supported, and they keep
                // their original order.
                if (samplerateList.Contains(oldsamplerate))
                {
                    convertedList.AddRange(BitConverter.GetBytes(oldsamplerate));
                    // This removes the rate from the list passed in. After the loop,
                    // samplerateList holds only the rates that had no old entry.
                    samplerateList.Remove(oldsamplerate);
                    convertedList.AddRange(BitConverter.GetBytes(AVSyncdelay));
                }
                else
                {
                    // A dropped old rate counts as a correction even if nothing is added
                    // afterwards.
                    status = true;
                }
            }
            // Any supported rates left had no old entry and need default data.
            if (samplerateList.Count > 0)
            {

                byte[] sr_mismatch_only = null;
                PropertyData pop = devprop.GetPropertyData(70582);
                sr_mismatch_only = pop != null ? pop.GeneratePayload() : null;
                if (sr_mismatch_only != null)
                {
                    uint sr_mismatch_default_sr = BitConverter.ToUInt32(sr_mismatch_only, 4);
                }
                DIRECTION direc = devprop.GetDirection();
                uint devDir = (uint)direc;

                SystemDefaultDataRepositoryClass systemDefaultdataRepo = new SystemDefaultDataRepositoryClass();
                string codecType = "";
                ReadOnlyCollection<CodecProperties> codecPropList = null;
                // With no codec info, missing rates get no entries and status keeps its value from
                // the loop above.
                acdbFilePro.GetAllCodecInfo(out codecPropList);
                if (codecPropList != null && codecPropList.Count > 0)
                {
                    codecType = codecPropList[0].GetCodecName();

                    foreach (UInt32 new_sampleRate in samplerateList)
                    {                        
                        convertedList.AddRange(BitConverter.GetBytes(new_sampleRate));
                        object getsysdef = new object();
                        uint isvalid = 0;
                        uint[] data = new uint[8];
                        // The lookup uses only the property ID, direction, device category, sample
                        // rate and first codec. The channel, mode and app type arguments are
                        // fixed.
                        getsysdef = systemDefaultdataRepo.get_codec_system_default_data(out isvalid, 77549,
                            (uint)CHANNEL.UNKNOWN, GetDirectionMaskEnumForSysdefLibrary(devDir), 
                            0, GetDevType(acdbFilePro), SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_ENDFIRE_MONO_CAP, SYSDEF_APPTYPE.NONE, GetSampleRateEnumForSysdefLibrary(new_sampleRate), 0, GetCodecTypeEnumForSysdefLibrary(codecType), 0, 0, ref data);
                        // Default data counts only when isvalid is nonzero. The returned object is
                        // then treated as a byte array and appended as is.
                        if (isvalid > 0)
                        {
                            byte[] corrected_AVSyncDelay = (byte[])getsysdef;
                            convertedList.AddRange(corrected_AVSyncDelay);
                        }
                        else
                        {
                            // The first rate without valid default data ends the method with false
                            // and adds a line to the shared summary.
                            status = false;
                            summary += "AVSync data is not valid and not able to correct it. \r\n";
                            return status;
                        }
                        // Set after each rate with valid default data.
                        status = true;
                    }
                }
            }
            // Written only on the normal path. It holds the count, the kept old pairs and the
            // appended defaults.
            newPayload = convertedList.ToArray();
            return status;
        }

        /// <summary>
        /// Adds five modules, then the VOICE_RX_Default_V3 topology, sets topology 0x10F8B to
        /// version 2 and removes 0x10F75. It returns a log of each step. Failures are logged only,
        /// and every step runs even after an earlier failure.
        /// </summary>
        public static string AddsupportforAUDIO_EANS_V2(IQACTSessionManager sessionManager)
        {

            string updatelog = "";
            string s;
            QSMResult qsmResult = new QSMResult();
            XmlDocument moduleDefDoc = new XmlDocument();
            // Enumerating FirstChild visits each of the five Block elements under BLOCK_LIST.
            moduleDefDoc.LoadXml("<BLOCK_LIST><Block name=\"AUDIO_EANS_V2\" ID=\"0x0001091F\" type=\"BOTH\"/><Block name=\"RX_VOICE_FNS_V2\" ID=\"0x00010F24\" type=\"RX\" dynamicModule=\"true\"/><Block name=\"RX_GAIN\" ID=\"0x00010F20\" version=\"0\" type=\"RX\" /><Block name=\"RX_VOICE_MBDRC_V2\" ID=\"0x00010F23\" dynamicModule = \"true\"/><Block name=\"VSS_MODULE_CLOCK_CONTROL\" ID=\"0x0001319C\" version=\"0\" type=\"BOTH\" /></BLOCK_LIST>");
            // Every module is tried; the summary reports a failure if any of them was not added.
            bool allAdded = true;
            foreach (XmlNode n in moduleDefDoc.FirstChild)
            {
                moduleDefDoc.RemoveAll();
                qsmResult = sessionManager.AddModule(DSP_TYPE.ADSP, n);
                allAdded &= qsmResult.Code == QSM_RESULT.SUCCESS;
            }
            if (allAdded)
            {
                s = "Added support for AUDIO_EANS_V2 and RX_VOICE_FNS_V2.";
                updatelog += "Input: Workspace file \\par ";
                updatelog += s;
                updatelog += "\\par ";
            }
            else
            {
                updatelog += "Failed to add modules in Workspace file. \\par";
            }
            // Adding Voice_RX_Default_v3 Topology definition
            moduleDefDoc.RemoveAll();
            // The document is reloaded with a single TOPOLOGY root, so FirstChild below is that
            // element.
            moduleDefDoc.LoadXml("<TOPOLOGY name=\"VOICE_RX_Default_V3\" ID=\"0x00010F8B\" type=\"RX\"><Block name =\"RX_GAIN\" ID=\"0x00010F20\"/><Block name =\"RX_VOICE_FNS_V2\" ID=\"0x00010F24\" dynamicModule=\"true\"/><Block name =\"RX_VOICE_WV_V2\" ID=\"0x00010F1A\"/><Block name =\"RX_VOICE_WV\" ID=\"0x00010EE2\"/><Block name =\"RX_VOICE_AIG\" ID=\"0x00010EFF\" gain_dependant=\"Yes\" inBasicView=\"true\"/><Block name =\"RX_VOICE_DRC\" ID=\"0x00010EF2\" gain_dependant=\"Yes\" inBasicView=\"true\"/><Block name =\"RX_VOICE_FIR\" ID=\"0x00010EEA\" gain_dependant=\"Yes\"/><Block name =\"RX_VOICE_IIR\" ID=\"0x00010EE8\" gain_dependant=\"Yes\" inBasicView=\"true\"/><Block name =\"RX_VOICE_VOL\" ID=\"0x00010EF5\" gain_dependant=\"Yes\" inBasicView=\"true\"/><Block name =\"RX_VOICE_AVC_RVE\" ID=\"0x00010EE4\"/><Block name =\"RX_VOICE_DEC_GAIN\" ID=\"0x00010EFA\" inBasicView=\"true\"/><Block name =\"RX_VOICE_PBE\" ID=\"0x00010EE5\"/><Block name =\"RX_VOICE_HPF\" ID=\"0x00010F12\" /><Block name =\"RX_VOICE_MBDRC_V2\" ID=\"0x00010F23\" dynamicModule = \"true\"/><Block name =\"RX_VOICE_SPKR_GAIN\" ID=\"0x00010EF9\" inBasicView=\"true\"/></TOPOLOGY>");

            // The topology is added to the VOICE_COPP_RX area.
            qsmResult = sessionManager.AddNewTopology(moduleDefDoc.FirstChild, AREA.VOICE_COPP_RX);
            if (qsmResult.Code == QSM_RESULT.SUCCESS)
            {
                s = "Added support for VOICE_RX_Default_V3.";
                updatelog += "Input: Workspace file \\par ";
                updatelog += s;
                updatelog += "\\par ";
            }
            else
            {
                updatelog += "Failed to add  support for VOICE_RX_Default_V3 topology. \\par";
            }

            // Update TP version for VOICE_TX_EANS to support AUDIO_EANS_V2
            Dictionary<uint, uint> topoListToAdd = new Dictionary<uint, uint>();
            topoListToAdd.Add(0x10F8B, 0x2);

            // The result of the version update is not checked or logged.
            sessionManager.UpdateTopologyVersion(topoListToAdd);

            // Removing unsupported topologies for 8x37
            // 0x10F75->VOICE_TX_QuadMicFluence
            topoListToAdd.Clear();
            topoListToAdd.Add(0x10F75, 0x2);
            // The removal key pairs topology 0x10F75 with version 2.
            qsmResult = sessionManager.RemoveTopology(topoListToAdd);
            if (qsmResult.Code == QSM_RESULT.SUCCESS)
            {
                s = "Removed support for VOICE_TX_QuadMicFluence.";
                updatelog += "Input: Workspace file \\par ";
                updatelog += s;
                updatelog += "\\par ";
            }
            else
            {
                updatelog += "Failed to remove VOICE_TX_QuadMicFluence topology. \\par";
            }

            return updatelog;
        }
        /// <summary>
        /// Maps the file's device category to a system-default device category. Unlisted categories
        /// map to SYSDEF_DEFAULT_DEVICE.
        /// </summary>
        public static SYSDEF_DEVICE_CATEGORY GetDevType(IACDBFileManager acdbFilePro)
        {
            SYSDEF_DEVICE_CATEGORY sysDefMapper;
            switch (acdbFilePro.FileInfo.DeviceCategory)
            {
                case DeviceCategoryInfo.Handset:
                    sysDefMapper = SYSDEF_DEVICE_CATEGORY.SYSDEF_RX_HANDSET;
                    break;
                case DeviceCategoryInfo.Headset:
                    sysDefMapper = SYSDEF_DEVICE_CATEGORY.SYSDEF_RX_HEADSET;
                    break;
                case DeviceCategoryInfo.Speaker:
                    sysDefMapper = SYSDEF_DEVICE_CATEGORY.SYSDEF_RX_SPEAKER;
                    break;
                case DeviceCategoryInfo.General:
                    // The General category maps to a TX VOIP mic entry, not to an RX category like
                    // the three cases above.
                    sysDefMapper = SYSDEF_DEVICE_CATEGORY.SYSDEF_TX_MIC_VOIP;
                    break;
                default:
                    sysDefMapper = SYSDEF_DEVICE_CATEGORY.SYSDEF_DEFAULT_DEVICE;
                    break;
            }
            return sysDefMapper;
        }
        /// <summary>
        /// Only 1 maps to TX and only 2 maps to RX. Every other value, including 0 and 3, gives
        /// SYSDEF_NONE.
        /// </summary>
        public static SYSDEF_DIRECTION GetDirectionMaskEnumForSysdefLibrary(uint mask)
        {
            SYSDEF_DIRECTION direcMask = SYSDEF_DIRECTION.SYSDEF_NONE;
            if (mask == 1)
            {
                direcMask = SYSDEF_DIRECTION.SYSDEF_TX_ONLY;
            }
            else if (mask == 2)
            {
                direcMask = SYSDEF_DIRECTION.SYSDEF_RX_ONLY;
            }
            else
            {
                direcMask = SYSDEF_DIRECTION.SYSDEF_NONE;
            }
            return direcMask;

        }
        /// <summary>
        /// Maps a codec name to a system-default codec type. A name matching none of the tests
        /// yields SYSDEF_NULL_CODEC.
        /// </summary>
        public static SYSDEF_CODEC_TYPE GetCodecTypeEnumForSysdefLibrary(string codec_type)
        {
            SYSDEF_CODEC_TYPE sysDefCodecType = SYSDEF_CODEC_TYPE.SYSDEF_NULL_CODEC;
            // The tests run in order, as case-sensitive substring matches, and the first match
            // wins. The WCD9320 test has no version suffix, so it matches any name that contains
            // it.
            if (codec_type.Contains("WCD9302.1.0"))
            {
                sysDefCodecType = SYSDEF_CODEC_TYPE.SYSDEF_PMIC_WCD9302;
            }
            else if (codec_type.Contains("WCD9306.1.0"))
            {
                sysDefCodecType = SYSDEF_CODEC_TYPE.SYSDEF_PMIC_WCD9306;
            }
            else if (codec_type.Contains("MSM8X10.1.0"))
            {
                sysDefCodecType = SYSDEF_CODEC_TYPE.SYSDEF_LPASS_SNDP8X10;
            }
            else if (codec_type.Contains("WCD9320"))
            {
                sysDefCodecType = SYSDEF_CODEC_TYPE.SYSDEF_PMIC_WCD9320;
            }
            else if (codec_type.Contains("MSM8x16.1.0"))
            {
                sysDefCodecType = SYSDEF_CODEC_TYPE.SYSDEF_LPASS_SDP8X16;
            }
            else if (codec_type.Contains("WCD9330.1.0"))
            {
                sysDefCodecType = SYSDEF_CODEC_TYPE.SYSDEF_PMIC_WCD9330;
            }
            else if (codec_type.Contains("WCD9335.1.0"))
            {
                sysDefCodecType = SYSDEF_CODEC_TYPE.SYSDEF_PMIC_WCD9335;
            }
            else if (codec_type.Contains("WCD9326.1.0"))
            {
                sysDefCodecType = SYSDEF_CODEC_TYPE.SYSDEF_PMIC_WCD9326;

            }
            return sysDefCodecType;
        }
        /// <summary>
        /// Only exact rates in Hz are mapped. For example, 22050 or 0 falls through to
        /// SYSDEF_SR_NULL.
        /// </summary>
        public static SYSDEF_SAMPLERATE GetSampleRateEnumForSysdefLibrary(uint sr)
        {
            SYSDEF_SAMPLERATE enum_SR = SYSDEF_SAMPLERATE.SYSDEF_SR_NULL;
            if (8000 == sr)
            {
                enum_SR = SYSDEF_SAMPLERATE.SYSDEF_SR_8K;
            }
            else if (16000 == sr)
            {
                enum_SR = SYSDEF_SAMPLERATE.SYSDEF_SR_16K;
            }
            else if (48000 == sr)
            {
                enum_SR = SYSDEF_SAMPLERATE.SYSDEF_SR_48K;

            }
            else if (11025 == sr)
            {
                enum_SR = SYSDEF_SAMPLERATE.SYSDEF_SR_11025;
            }
            else if (12000 == sr)
            {
                enum_SR = SYSDEF_SAMPLERATE.SYSDEF_SR_12K;
            }
            else if (24000 == sr)
            {
                enum_SR = SYSDEF_SAMPLERATE.SYSDEF_SR_24K;
            }
            else if (32000 == sr)
            {
                enum_SR = SYSDEF_SAMPLERATE.SYSDEF_SR_32K;
            }
            else if (44100 == sr)
            {
                enum_SR = SYSDEF_SAMPLERATE.SYSDEF_SR_44_1K;
            }
            else if (96000 == sr)
            {
                enum_SR = SYSDEF_SAMPLERATE.SYSDEF_SR_96K;
            }
            else if (192000 == sr)
            {
                enum_SR = SYSDEF_SAMPLERATE.SYSDEF_SR_192K;
            }
            return enum_SR;
        }
    }

}
