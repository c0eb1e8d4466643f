/*
 * Upgrades a set of ACDB calibration files and their workspace from format 9.0.0 to 9.0.1 and
 * builds a rich-text summary of what changed. The constructor records the two version triples.
 * ConvertVers first edits the workspace through the session manager: it removes modules, adds
 * module definitions, adds a topology, sets a topology version and removes another topology. It
 * then runs three per-file passes on each AUDIOVOICE file and finally stamps every file with one
 * new software version object. Each step appends RTF text ending in "\par" to ConversionSummary,
 * and the static helpers return their text for ConvertVers to append.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.Diagnostics;
using ResourcesLibrary;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    /// <summary>
    /// Converter for one step, 9.0.0 to 9.0.1. ConvertVers is the entry point. The three public
    /// static helpers each handle one kind of per-file edit and report through their returned
    /// string, never through an exception.
    /// </summary>
    class Convert_9_0_0_to_9_0_1 : ACDBConverter
    {

        /// <summary>
        /// Fills in both version triples before GenerateSummary runs, so anything that call reads
        /// from FromVersion or ToVersion already holds 9.0.0 and 9.0.1.
        /// </summary>
        public Convert_9_0_0_to_9_0_1()
        {
            // Source format is 9.0.0. Only its revision differs from the target.
            FromVersion.Major = 9;
            FromVersion.Minor = 0;
            FromVersion.Revision = 0;

            // Target format 9.0.1. These three fields are passed later to the AcdbVersionInfo that
            // is written into every file.
            ToVersion.Major = 9;
            ToVersion.Minor = 0;
            ToVersion.Revision = 1;
            // Runs last in the constructor, after both triples are set.
            GenerateSummary();
        }

        /// <summary>
        /// Returns false at once when the session holds no ACDB file, before anything is edited.
        /// Otherwise it returns false only if a workspace step reports failure or throws. The
        /// per-file passes and the version stamping never change the return value; their problems
        /// appear only as text in ConversionSummary.
        /// </summary>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            // Stays true unless a workspace step fails. A failed step clears it but does not stop
            // the later steps.
            bool retValue = true;
            // One list is shared by the workspace removal and the per-file removal. The extra ID
            // added inside the try block therefore reaches both, so each sees five IDs.
            List<uint> unsupportedModuleList = new List<uint>() { 0x00010C39, 0x00010C27, 0x000108D6, 0x00010721 };
            // Filled through the out parameter below. It holds every file manager in the session,
            // in the order the session manager returns them.
            List<IACDBFileManager> acdb = null;
            // The first manager in this list is the template for the new software version. Every
            // manager in it is updated at the end.
            sessionManager.GetACDBFileManagers(out acdb);

            // Update ACDB software version
            string oldSWPName = "", newSWPName = "";
            // Built once after the workspace edits and shared by every file in the final loop.
            AcdbVersionInfo newSoftwareVersion = null;
            // Read from the first file only. The codec name and the other version details of the
            // new version come from this object.
            IACDBVersionInfo oldSoftwareVersion = null;

            // An empty list ends the conversion with a message and a false result. No workspace or
            // file change is made.
            if (acdb.Count > 0)
            {
               // Only acdb[0] is read. Other files keep their own version info until the final
               // loop overwrites it with the shared new one.
               oldSoftwareVersion = acdb[0].FileInfo.VersionInfo;
               // This name is the input to the rename below.
               oldSWPName = oldSoftwareVersion.SWPName;

                // String.Replace changes every occurrence. For example, "ABC_8996_X" becomes
                // "ABC_8998_X". A name without that substring is carried over unchanged.
                if (oldSWPName.Contains(@"8996"))
                {
                    newSWPName = oldSWPName.Replace(@"8996", @"8998");
                }
                else
                    newSWPName = oldSWPName;
            }
            else
            {
                // Summary text uses RTF, so "\par" ends a paragraph when the summary is shown.
                this.ConversionSummary += @"No input acdb file is found. \par ";
                // Returns before the try block, so no workspace step runs.
                return false;
            }

            // update workspaces
            try
            {
                // Reused for each success message below. Each use overwrites the last.
                string displayMessage = "";
                // Overwritten by every session-manager call below. Each success check looks only
                // at the call just before it.
                QSMResult result = new QSMResult();

                // Added to the shared list before both uses. The per-file RemoveUnsupportedModules
                // pass also deletes calibration entries keyed by this ID.
                unsupportedModuleList.Add(0x00010F08);
                // Removes the five listed module IDs from the ADSP side of the workspace.
                result = sessionManager.RemoveUnsupportedModules(obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.ADSP, unsupportedModuleList);
                // Only the Code field decides success. The result's log text is not copied into
                // the summary here.
                if (result.Code == QSM_RESULT.SUCCESS)
                {
                    // Each success block writes three fragments: a source label, the message and a
                    // closing "\par".
                    displayMessage = "Removed support for TX_VOICE_FPECNS_QM.";
                    // Labels the line as coming from the workspace file, not from an ACDB file.
                    this.ConversionSummary += @"Input: Workspace file \par ";
                    this.ConversionSummary += displayMessage;
                    this.ConversionSummary += @"\par ";

                }
                else
                {
                    // Records the failure and clears retValue, but execution goes on to the module
                    // additions below.
                    this.ConversionSummary += @"Failed to remove TX_VOICE_FPECNS_QM. \par";
                    // The only effect of this failure is the false return value. Later steps still
                    // run.
                    retValue = false;
                }

                /* Adds the new modules AUDIO_EANS_V2 and RX_VOICE_FNS_V2 to the Q6 DSP
                 */
                XmlDocument doc = new XmlDocument();
                // Inline XML describing two blocks under a BLOCK_LIST root. Each Block element
                // carries name, ID and type attributes, and the second also has
                // dynamicModule="true". The elements are passed as nodes, not as text.
                doc.LoadXml("<BLOCK_LIST>"
                             + "<Block name=\"AUDIO_EANS_V2\" ID=\"0x0001091F\" type=\"BOTH\"/>"
                             + "<Block name=\"RX_VOICE_FNS_V2\" ID=\"0x00010F24\" type=\"RX\" dynamicModule=\"true\"/>"
                             + "</BLOCK_LIST>");

                // Hands the child elements of the BLOCK_LIST root to AddModuleDefinition one at a
                // time. result is replaced on each pass, so the check after the loop sees the
                // outcome of the last call made.
                foreach (XmlNode n in doc.FirstChild)
                {
                    doc.RemoveAll();
                    // Each definition is registered on the ADSP side, the same DSP the removal
                    // above targeted.
                    result = sessionManager.AddModuleDefinition(obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.ADSP, n);
                }

                // Judges the whole addition step by the final result value. An earlier failed
                // definition followed by a successful one still counts as success here.
                if (result.Code == QSM_RESULT.SUCCESS)
                {
                    // One message covers both block names, because only one result is checked.
                    displayMessage = "Added support for AUDIO_EANS_V2 and RX_VOICE_FNS_V2.";
                    this.ConversionSummary += @"Input: Workspace file \par ";
                    this.ConversionSummary += displayMessage;
                    this.ConversionSummary += @"\par ";
                }
                else
                {
                    // As with the removal step, a failure clears retValue and execution goes on.
                    this.ConversionSummary += @"Failed to add modules in Workspace file. \par";
                    retValue = false;
                }

                // Use add topology for BlockStatus list update in Workspace file
                doc.RemoveAll();
                // Topology element with name, ID 0x00010F8B and type RX, followed by its blocks in
                // order. The same ID is the key in topologyVersionIdList below and is the target
                // ID that UpdateVoiceCOPPTopologyToV3 writes into matching devices. Both of those
                // therefore depend on this topology being added first.
                doc.LoadXml(@"<TOPOLOGY name=""VOICE_RX_Default_V3"" ID=""0x00010F8B"" type=""RX""><Block name =""RX_GAIN"" ID=""0x00010F20""/>"
                                 + @"<Block name =""RX_VOICE_FNS_V2"" ID=""0x00010F24"" dynamicModule=""true""/>"
                                 + @"<Block name =""RX_VOICE_WV_V2"" ID=""0x00010F1A""/>"
                                 + @"<Block name =""RX_VOICE_WV"" ID=""0x00010EE2""/>"
                                 + @"<Block name =""RX_VOICE_AIG"" ID=""0x00010EFF"" gain_dependant=""Yes"" inBasicView=""true""/>"
                                 + @"<Block name =""RX_VOICE_DRC"" ID=""0x00010EF2"" gain_dependant=""Yes"" inBasicView=""true""/>"
                                 + @"<Block name =""RX_VOICE_FIR"" ID=""0x00010EEA"" gain_dependant=""Yes""/>"
                                 + @"<Block name =""RX_VOICE_IIR"" ID=""0x00010EE8"" gain_dependant=""Yes"" inBasicView=""true""/>"
                                 + @"<Block name =""RX_VOICE_VOL"" ID=""0x00010EF5"" gain_dependant=""Yes"" inBasicView=""true""/>"
                                 + @"<Block name =""RX_VOICE_AVC_RVE"" ID=""0x00010EE4""/>"
                                 + @"<Block name =""RX_VOICE_DEC_GAIN"" ID=""0x00010EFA"" inBasicView=""true""/>"
                                 + @"<Block name =""RX_VOICE_PBE"" ID=""0x00010EE5""/>"
                                 + @"<Block name =""RX_VOICE_HPF"" ID=""0x00010F12"" />"
                                 + @"<Block name =""RX_VOICE_MBDRC_V2"" ID=""0x00010F23"" dynamicModule = ""true""/>"
                                 + @"<Block name =""RX_VOICE_SPKR_GAIN"" ID=""0x00010EF9"" inBasicView=""true""/>"
                                 + @"</TOPOLOGY>");

                // doc.FirstChild is the TOPOLOGY element, because the string above has no XML
                // declaration. It is registered under the VOICE_COPP_RX area.
                result = sessionManager.AddNewTopology(doc.FirstChild, obviro.mm.avt.UtilityLib.Enums.AREA.VOICE_COPP_RX);

                // Success and failure here are reported and scored the same way as in the steps
                // above.
                if (result.Code == QSM_RESULT.SUCCESS)
                {
                    displayMessage = "Added support for VOICE_RX_Default_V3.";
                    this.ConversionSummary += @"Input: Workspace file \par ";
                    this.ConversionSummary += displayMessage;
                    this.ConversionSummary += @"\par ";
                }
                else
                {
                    // The failure message names the topology, so a reader of the summary can tell
                    // which workspace step failed.
                    this.ConversionSummary += @"Failed to add  support for VOICE_RX_Default_V3 topology. \par";
                    retValue = false;
                }

                // Maps a topology ID to a version number. The same dictionary is reused for the
                // removal call, after being cleared.
                Dictionary<uint, uint> topologyVersionIdList = new Dictionary<uint, uint>();
                // Sets version 2 for the topology just added. The key matches the ID attribute in
                // the XML above.
                topologyVersionIdList.Add(0x00010F8B, 2);
                // The returned result is not read, so this step never affects retValue or the
                // summary.
                sessionManager.UpdateTopologyVersion(topologyVersionIdList);
                // Cleared so the removal call below receives only the one entry added after it.
                topologyVersionIdList.Clear();

                // Keyed like the version update: topology ID 0x00010F75 with version 2.
                topologyVersionIdList.Add(0x00010F75, 2);
                // RemoveTopology takes the same ID-to-version dictionary form as
                // UpdateTopologyVersion.
                result = sessionManager.RemoveTopology(topologyVersionIdList);
                // Success here adds the last workspace message before the per-file passes begin.
                if (result.Code == QSM_RESULT.SUCCESS)
                {
                    displayMessage = "Removed support for VOICE_TX_QuadMicFluence.";
                    this.ConversionSummary += @"Input: Workspace file \par ";
                    this.ConversionSummary += displayMessage;
                    this.ConversionSummary += @"\par ";
                }
                else
                {
                    // A failure leaves retValue false. The per-file passes and the version
                    // stamping still run afterward.
                    this.ConversionSummary += @"Failed to remove VOICE_TX_QuadMicFluence topology. \par";
                    retValue = false;
                }
            }
            catch (Exception ex)
            {
                // Defines an RTF colour table whose entry 1 is black (0,0,0) and entry 2 is red
                // (255,0,0). The \cf switches below refer to these entries.
                this.ConversionSummary += @"{\colortbl;\red0\green0\blue0;\red255\green0\blue0;}";
                // Switches to colour entry 2, red, for the error text that follows.
                this.ConversionSummary += @"\cf2 ";
                // Writes the exception's stack trace, not its Message, after the fixed error text.
                this.ConversionSummary += "Failed updating workspace file! \\par Error: " + ex.StackTrace;
                // Returns to colour entry 1, black, and adds two paragraph breaks to set the error
                // apart.
                this.ConversionSummary += @"\cf1 \par \par ";
                // An exception at any workspace step skips the steps after it, but the per-file
                // passes below still run.
                retValue = false;
            }

            //Create one ACDB Software Version Info to set to ACDB files
            newSoftwareVersion = new AcdbVersionInfo(newSWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, oldSoftwareVersion.CodecName, oldSoftwareVersion.CplInfo);

            // update ACDB file
            foreach (IACDBFileManager iFileManagerLoop in acdb)
            {
                // Chooses the work for each file by its category. Files of any other category get
                // no content edits but still receive the new version in the next loop.
                switch (iFileManagerLoop.FileInfo.FileType)
                {
                    // The three passes run in this order, and each appends its own returned text
                    // to the summary. The topology update uses the session manager, the module
                    // removal works on the file alone, and the Fluence pass rebuilds calibration
                    // blobs.
                    case FILE_CATEGORY.AUDIOVOICE:
                        // Retargets device voice topologies to the ID added to the workspace
                        // above.
                        this.ConversionSummary += UpdateVoiceCOPPTopologyToV3(iFileManagerLoop, sessionManager);
                        // Reuses the list that now holds five IDs.
                        this.ConversionSummary += RemoveUnsupportedModules(iFileManagerLoop, unsupportedModuleList);
                        // Rebuilds calibration entries in tables 24, 5 and 1 for the four
                        // interface IDs handled by GetVerionNumberByInterfaceId.
                        this.ConversionSummary += FluenceV6SpeechReconstructionUpdates(iFileManagerLoop, sessionManager);
                        break;
                    default:
                        break;
                }
            }

            // A separate loop, so the version is written only after every file's content edits are
            // done. It covers all managers, whatever their category.
            foreach (IACDBFileManager iFileManagerLoop in acdb)
            {
                // Every file receives the same AcdbVersionInfo instance.
                iFileManagerLoop.SetSoftwareVersionInfo(newSoftwareVersion);
            }

            // Reflects only the workspace steps, as set in the try block or its catch.
            return retValue;
        }

        /***********************************************************************************
        * Function:     RemoveUnsupportedModules
        *
        * Description:  Remove the calibration data for the unsupported modules
        *               from ACDB file
          ************************************************************************************/
        public static string RemoveUnsupportedModules(IACDBFileManager acdbFilePro,
            List<uint> unsupportedModuleList)
        {
            // Walks tables 31 and 4. For each primary index in a table, it lists the secondary
            // indices and deletes the calibration entry of every secondary index whose
            // second-to-last value is one of the given module IDs. It returns summary text: error
            // lines for failed removals and, when the last removal attempted succeeded, one fixed
            // success line.
            string logMessage = "";
            // Gates each table's walk. It is reset at the top of every table so an empty earlier
            // table does not skip a later one.
            bool retValue = true;
            // Holds the outcome of the most recent removal attempt across all tables. It starts
            // false, so a file with no matching entry produces no success line.
            bool opSuccess = false;
            string outStr = "";

            // Both tables are searched with the same module-ID rule, 31 first and then 4.
            List<uint> apCorrIDForRemove = new List<uint>() { 31, 4 };
            foreach (uint apCorrIDLoop in apCorrIDForRemove)
            {
                List<PrimaryIndices> primaryIndicesList;

                // Without this reset, one empty table would leave retValue false and skip every
                // table after it.
                retValue = true;
                acdbFilePro.GetPrimeIndicesList(apCorrIDLoop, out primaryIndicesList);
                // A non-null, empty primary list means the table has nothing to scan, so it is
                // skipped.
                if ((primaryIndicesList != null) && primaryIndicesList.Count == 0) { retValue = false; }

                List<SecondaryIndices> secondaryIndicesList = null;
                if (retValue == true)
                {
                    foreach (PrimaryIndices primaryIndicesLoop in primaryIndicesList)
                    {
                        // The new list is handed over to GetSecondaryIndicesList as an out
                        // argument, which sets it again.
                        secondaryIndicesList = new List<SecondaryIndices>();
                        acdbFilePro.GetSecondaryIndicesList(apCorrIDLoop, primaryIndicesLoop, out secondaryIndicesList);
                        if (secondaryIndicesList != null)
                        {
                            foreach (SecondaryIndices secondaryIndicesLoop in secondaryIndicesList)
                            {
                                // The module ID sits second from the end of the index values. For
                                // example, values [a, b, 0x00010F08, x] have Count 4, so element 2
                                // is compared against the list and matches.
                                if (unsupportedModuleList.Contains(secondaryIndicesLoop.IdxValueList[(secondaryIndicesLoop.IdxValueList.Count - 2)]))
                                {
                                    // Removes the whole calibration entry addressed by table,
                                    // primary index and secondary index.
                                    QSM_RESULT result1 = acdbFilePro.RemoveCalData(apCorrIDLoop, primaryIndicesLoop, secondaryIndicesLoop);

                                    if (result1 != QSM_RESULT.SUCCESS)
                                    {
                                        // Adds an error line for this entry. The success line at
                                        // the end depends only on later removals.
                                        outStr = outStr + "Error: " + logMessage + @"\par ";
                                        opSuccess = false;
                                        // Leaves only the secondary loop for this primary index.
                                        // The next primary index and table 4 are still scanned.
                                        break;
                                    }
                                    else
                                        opSuccess = true;
                                }
                            }
                        }
                    }
                }
            }
            // Because opSuccess is overwritten by each attempt, the success line appears whenever
            // the last removal succeeded, even after earlier errors, and is omitted when the last
            // one failed.
            if (opSuccess)
            {
                outStr += @"--> Removed AUDIO_SPA,AUDIO_EQUALIZER, AUDIO_MONO2STEREO_UPMIX, AUDIO_DOWNMIX modules from Audproc table \par ";
            }
            // Empty when no entry matched any module ID.
            return outStr;
        }

        /***********************************************************************************
        * Function:     UpdateVoiceCOPPTopologyToV3
        *
        * Description:  Update Voice COPP topology of ACDB files from V2 to V3
          ************************************************************************************/
        public static string UpdateVoiceCOPPTopologyToV3(IACDBFileManager acdbFilePro, IQACTSessionManager sessionManager)
        {
            // Finds every device in the file whose voice topology is one of two older IDs. It
            // points each one at the ID added to the workspace by ConvertVers, and pushes the
            // change through the session manager in two calls. It returns summary text with one
            // line per retargeted device, plus failure text.
            var outPut = "";
            try
            {
                List<DeviceProperties> devicePropertiesList = null;
                // The device list comes from this file, but the edits are sent through the session
                // manager, not through acdbFilePro.
                acdbFilePro.GetAllDeviceInfo(out devicePropertiesList);
                // Both this ID and the next one are rewritten to the same new ID.
                uint oldVoiceCoppTopologyIdV2AV = 0x00010F77;
                uint oldVoiceCoppTopologyIdV2 = 0x00010F8A;
                // The same ID as the TOPOLOGY element that ConvertVers adds to the workspace and
                // sets to version 2.
                uint newVoiceCoppTopologyIdV3 = 0x00010F8B;
                foreach (DeviceProperties deviceLoop in devicePropertiesList)
                {
                    // Devices without a voice topology return null here and are passed over.
                    VoiceTopology voiceTopologyData = deviceLoop.GetVoiceTopology();
                    if (voiceTopologyData != null)
                    {
                        // Any other topology ID leaves the device untouched.
                        if ((voiceTopologyData.TopologyId == oldVoiceCoppTopologyIdV2AV) || (voiceTopologyData.TopologyId == oldVoiceCoppTopologyIdV2))
                        {
                            uint deviceId = deviceLoop.DeviceId;
                            // The edits go into the object returned by Clone. deviceLoop itself is
                            // only read.
                            DeviceProperties deviceLoopModified = deviceLoop.Clone();
                            // Replaces the common vocproc topology property with a new
                            // VoiceTopology that carries only the V3 ID.
                            deviceLoopModified.SetPropertyData(ACDBV3DevicePropertyPIDS.VOCPROC_CMN_TOPID, new VoiceTopology(newVoiceCoppTopologyIdV3));
                            // Marks the property as edited, alongside the new value set on the
                            // line above.
                            deviceLoopModified.AddEditedProperty(ACDBV3DevicePropertyPIDS.VOCPROC_CMN_TOPID);
                            // Two calls with the same device ID and object: this one for the
                            // topology edit, then SetDeviceInfo. A failure in either adds text,
                            // but the other call still runs.
                            QSMResult result = sessionManager.EditDeviceTopology(deviceId, deviceLoopModified);
                            if (result.Code != QSM_RESULT.SUCCESS)
                            {
                                // Appends the session manager's own log message to the fixed text.
                                outPut = outPut + "Failed to update topology. " + result.LogMessage;
                            }
                            // result is reused, so the earlier failure text has already been
                            // written before this call replaces it.
                            result = sessionManager.SetDeviceInfo(deviceId, deviceLoopModified);
                            if (result.Code != QSM_RESULT.SUCCESS)
                            {
                                outPut = outPut + "Failed to update topology. " + result.LogMessage;
                            }
                            // Added for every matched device, including one whose calls above
                            // failed.
                            outPut +=
                                @"--> Updated Voice COPP Topology with VOICE_RX_Default_V3" +
                                @" \par ";
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // An exception stops the walk at the current device. Devices already sent to the
                // session manager keep their edits, and the message and stack trace are appended.
                outPut = outPut + "Failed to update topology. " + ex.Message + " --- " + ex.StackTrace;
            }

            return outPut;
        }

        /**********************************************************************************************
         * Functionality:   Addition of Speech Reconstruction input,config module to AP and COPP chain
         * Param:           acdbFilePro - Reference to ACDB file being currently updated
                            sessionManager - Reference to Session Manager object
         * ********************************************************************************************/
        public static string FluenceV6SpeechReconstructionUpdates(IACDBFileManager acdbFilePro, IQACTSessionManager sessionManager)
        {
            // Runs three similar sections over tables 24, 5 and 1. In each one, every entry whose
            // last index value is one of four interface IDs gets a system-default payload built
            // from values read out of its index list. The bytes of the stored blob from offset 4
            // onward are copied over that payload, and the result is written back to the same
            // entry. It returns the summary text, and a failed write ends the whole method early.
            string retStr = "";
            SystemDefaultDataUtilityInterOp.ISystemDefaultDataRepository sysDefDataUtility = null;
            // A new default-data source is created on each call. Sections 1 and 2 use its voice
            // payload method and section 3 its audio payload method.
            sysDefDataUtility = new SystemDefaultDataUtilityInterOp.SystemDefaultDataRepositoryClass();
            // coppStreamSR and coppInstanceId, set at the next line, are filled from index values
            // in sections 1 and 2 only.
            SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE coppStreamSR = SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_NONE;
            SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE coppInstanceId = SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_NONE;
            // Set only in section 2, and not reset per entry. Section 1 runs first and so always
            // passes NONE. In section 2, an entry whose two rate fields are both zero inherits the
            // direction of the previous matching entry.
            SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION playBackDir = SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_NONE;
            SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY deviceCategory = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_NONE;
            // The file's category picks the device category sent to every payload call. It also
            // decides whether the handset or the non-handset branch is taken below.
            switch (acdbFilePro.FileInfo.DeviceCategory)
            {
                case DeviceCategoryInfo.Handset:
                    deviceCategory = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET;
                    break;
                case DeviceCategoryInfo.Speaker:
                    deviceCategory = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_SPEAKER;
                    break;
                case DeviceCategoryInfo.Headset:
                    deviceCategory = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HEADSET;
                    break;
                default:
                    // Any category other than the three listed maps to NONE and so follows the
                    // non-handset branches.
                    deviceCategory = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_NONE;
                    break;
            }

            /****************************************************************
            *   AP FV5/ FV5lite, FPECNS chain update
            ***********************************************************/
            bool opSuccess = true;
            // Reused by all three sections, each filling it from a different table.
            List<PrimaryIndices> primaryIndicesList;

            // Section 1 reads table 24.
            acdbFilePro.GetPrimeIndicesList(24, out primaryIndicesList);
            // A non-empty or null list leaves opSuccess true. Only a non-null, empty list skips
            // this section.
            if ((primaryIndicesList != null) && primaryIndicesList.Count == 0) { opSuccess = false; }
            List<SecondaryIndices> secondaryIndicesList = null;
            // Written through the out parameter of each payload call. A value above zero means a
            // payload was produced, and only then is the entry rewritten.
            uint voiceCfgSize = 0;
            // Shared by sections 1 and 2. Section 3 uses SAMPLE_RATE instead.
            SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE sampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOCPROC_SAMPLERATE_NONE;

            // Operation success variable during ACDB update
            if (opSuccess)
            {
                // Holds the result of the most recent read or write in this section.
                QSM_RESULT retVal = new QSM_RESULT();
                retVal = QSM_RESULT.SUCCESS;
                foreach (PrimaryIndices primaryIndicesLoop in primaryIndicesList)
                {
                    // GetSecondaryIndicesList sets this list again through its out argument.
                    secondaryIndicesList = new List<SecondaryIndices>();
                    acdbFilePro.GetSecondaryIndicesList(24, primaryIndicesLoop, out secondaryIndicesList);
                    if (secondaryIndicesList != null)
                    {
                        foreach (SecondaryIndices secondaryIndicesLoop in secondaryIndicesList)
                        {

                            // Only entries whose last index value is one of these four IDs are
                            // rebuilt. They are the same four IDs that
                            // GetVerionNumberByInterfaceId maps to a non-zero version, so every
                            // call below passes 6, 6, 2 or 1.
                            if (secondaryIndicesLoop.IdxValueList[secondaryIndicesLoop.IdxValueList.Count - 1] == 0x00010E1C
                                || secondaryIndicesLoop.IdxValueList[secondaryIndicesLoop.IdxValueList.Count - 1] == 0x00010E26
                                || secondaryIndicesLoop.IdxValueList[secondaryIndicesLoop.IdxValueList.Count - 1] == 0x00010E35
                                || secondaryIndicesLoop.IdxValueList[secondaryIndicesLoop.IdxValueList.Count - 1] == 0x00010E61
                                
                                )
                            {
                                // A copy of the index values, read by position below. Section 1
                                // reads positions 0 to 4, 6, 7 and the last two, so an entry needs
                                // at least eight values.
                                List<uint> AP_FPECNS_V6_List = new List<uint>();
                                AP_FPECNS_V6_List.AddRange(secondaryIndicesLoop.IdxValueList);
                                // Every branch of the following if/else overwrites this, so
                                // section 1 entries end up as 8 kHz or 16 kHz. For example,
                                // position 6 equal to 6 gives 8 kHz. Position 6 equal to 15 gives
                                // 8 kHz when position 8 is 1 and 16 kHz otherwise. Position 6
                                // equal to 2 gives 16 kHz.
                                sampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOCPROC_SAMPLERATE_48KHZ;
                                if (AP_FPECNS_V6_List[6] == 1
                                    || AP_FPECNS_V6_List[6] == 6
                                    ||  AP_FPECNS_V6_List[6] == 13
                                    )
                                {
                                    sampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOCPROC_SAMPLERATE_8KHZ;

                                }
                                else if (AP_FPECNS_V6_List[6] == 15
                                    && AP_FPECNS_V6_List[8] == 1
                                    )
                                {
                                    sampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOCPROC_SAMPLERATE_8KHZ;
                                }
                                else
                                {
                                    sampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOCPROC_SAMPLERATE_16KHZ;
                                }

                                // Positions 2 and 3 are cast straight to the sample-rate enum. No
                                // check limits them to the enum's named values.
                                coppStreamSR = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)AP_FPECNS_V6_List[2];
                                coppInstanceId = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)AP_FPECNS_V6_List[3];
                                object payload = new object();
                                // The second-to-last index value picks the channel counts and the
                                // mic mode. 0x00010F09 gives 1 and 1, 0x00010F0A gives 2 and 2,
                                // 0x00010F17 gives 4 and 4, and any other value gives 2 and 2. The
                                // device category then picks EPOINTS or BROADSIDE for the first
                                // two and ENDFIRE or DELTA for the rest.
                                if (AP_FPECNS_V6_List[AP_FPECNS_V6_List.Count - 2] == 0x00010F09)
                                {
                                    if (deviceCategory == SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET)
                                    {
                                        // Common arguments in every section 1 call: the interface
                                        // ID (last value) and its version, the sample rate, the
                                        // direction (NONE here), positions 2 and 3 as stream rate
                                        // and instance, 0, positions 0, 1, 4 and 7, and the
                                        // constant 0x00010F73.
                                        payload = sysDefDataUtility.get_voc_system_default_data_payload(out voiceCfgSize,
                                            AP_FPECNS_V6_List[AP_FPECNS_V6_List.Count - 1],
                                            GetVerionNumberByInterfaceId(AP_FPECNS_V6_List[AP_FPECNS_V6_List.Count - 1]),
                                        sampleRate,
                                        playBackDir,
                                        1,
                                        1,
                                        deviceCategory,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_EPOINTS,
                                        coppStreamSR,
                                        coppInstanceId,
                                            0,
                                        AP_FPECNS_V6_List[0],
                                        AP_FPECNS_V6_List[1],
                                        AP_FPECNS_V6_List[4],
                                        AP_FPECNS_V6_List[7],
                                        0x00010F73);
                                    }
                                    else
                                    {
                                        // Non-handset branch. The second category argument is
                                        // HEADSET, even when the file's own category is SPEAKER or
                                        // NONE.
                                        payload = sysDefDataUtility.get_voc_system_default_data_payload(out voiceCfgSize,
                                            AP_FPECNS_V6_List[AP_FPECNS_V6_List.Count - 1],
                                            GetVerionNumberByInterfaceId(AP_FPECNS_V6_List[AP_FPECNS_V6_List.Count - 1]),
                                        sampleRate,
                                        playBackDir,
                                        1,
                                        1,
                                        deviceCategory,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HEADSET,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_BROADSIDE,
                                        coppStreamSR,
                                        coppInstanceId,
                                            0,
                                        AP_FPECNS_V6_List[0],
                                        AP_FPECNS_V6_List[1],
                                        AP_FPECNS_V6_List[4],
                                        AP_FPECNS_V6_List[7],
                                        0x00010F73);
                                    }

                                }
                                else if (AP_FPECNS_V6_List[AP_FPECNS_V6_List.Count - 2] == 0x00010F0A)
                                {
                                    if (deviceCategory == SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET)
                                    {
                                        // Handset case for 0x00010F0A: counts of 2, the EPOINTS
                                        // mode and HANDSET.
                                        payload = sysDefDataUtility.get_voc_system_default_data_payload(out voiceCfgSize,
                                            AP_FPECNS_V6_List[AP_FPECNS_V6_List.Count - 1],
                                            GetVerionNumberByInterfaceId(AP_FPECNS_V6_List[AP_FPECNS_V6_List.Count - 1]),
                                        sampleRate,
                                        playBackDir,
                                        2,
                                        2,
                                        deviceCategory,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_EPOINTS,
                                        coppStreamSR,
                                        coppInstanceId,
                                            0,
                                        AP_FPECNS_V6_List[0],
                                        AP_FPECNS_V6_List[1],
                                        AP_FPECNS_V6_List[4],
                                        AP_FPECNS_V6_List[7],
                                        0x00010F73);
                                    }
                                    else
                                    {
                                        // Non-handset case for 0x00010F0A: counts of 2, the
                                        // BROADSIDE mode and HEADSET.
                                        payload = sysDefDataUtility.get_voc_system_default_data_payload(out voiceCfgSize,
                                            AP_FPECNS_V6_List[AP_FPECNS_V6_List.Count - 1],
                                            GetVerionNumberByInterfaceId(AP_FPECNS_V6_List[AP_FPECNS_V6_List.Count - 1]),
                                        sampleRate,
                                        playBackDir,
                                        2,
                                        2,
                                        deviceCategory,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HEADSET,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_BROADSIDE,
                                        coppStreamSR,
                                        coppInstanceId,
                                            0,
                                        AP_FPECNS_V6_List[0],
                                        AP_FPECNS_V6_List[1],
                                        AP_FPECNS_V6_List[4],
                                        AP_FPECNS_V6_List[7],
                                        0x00010F73);
                                    }
                                }
                                else if (AP_FPECNS_V6_List[AP_FPECNS_V6_List.Count - 2] == 0x00010F17)
                                {
                                    if (deviceCategory == SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET)
                                    {
                                        // Handset case for 0x00010F17: counts of 4 and the ENDFIRE
                                        // mode.
                                        payload = sysDefDataUtility.get_voc_system_default_data_payload(out voiceCfgSize,
                                            AP_FPECNS_V6_List[AP_FPECNS_V6_List.Count - 1],
                                            GetVerionNumberByInterfaceId(AP_FPECNS_V6_List[AP_FPECNS_V6_List.Count - 1]),
                                        sampleRate,
                                        playBackDir,
                                        4,
                                        4,
                                        deviceCategory,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_ENDFIRE,
                                        coppStreamSR,
                                        coppInstanceId,
                                            0,
                                        AP_FPECNS_V6_List[0],
                                        AP_FPECNS_V6_List[1],
                                        AP_FPECNS_V6_List[4],
                                        AP_FPECNS_V6_List[7],
                                        0x00010F73);
                                    }
                                    else
                                    {
                                        // Non-handset case for 0x00010F17: counts of 4 and the
                                        // DELTA mode.
                                        payload = sysDefDataUtility.get_voc_system_default_data_payload(out voiceCfgSize,
                                            AP_FPECNS_V6_List[AP_FPECNS_V6_List.Count - 1],
                                            GetVerionNumberByInterfaceId(AP_FPECNS_V6_List[AP_FPECNS_V6_List.Count - 1]),
                                        sampleRate,
                                        playBackDir,
                                        4,
                                        4,
                                        deviceCategory,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HEADSET,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_DELTA,
                                        coppStreamSR,
                                        coppInstanceId,
                                            0,
                                        AP_FPECNS_V6_List[0],
                                        AP_FPECNS_V6_List[1],
                                        AP_FPECNS_V6_List[4],
                                        AP_FPECNS_V6_List[7],
                                        0x00010F73);
                                    }
                                }
                                else
                                {
                                    if (deviceCategory == SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET)
                                    {
                                        // Fallback for any other second-to-last value: counts of
                                        // 2, with ENDFIRE for handset files.
                                        payload = sysDefDataUtility.get_voc_system_default_data_payload(out voiceCfgSize,
                                            AP_FPECNS_V6_List[AP_FPECNS_V6_List.Count - 1],
                                                GetVerionNumberByInterfaceId(AP_FPECNS_V6_List[AP_FPECNS_V6_List.Count - 1]),
                                        sampleRate,
                                        playBackDir,
                                        2,
                                        2,
                                        deviceCategory,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_ENDFIRE,
                                        coppStreamSR,
                                        coppInstanceId,
                                            0,
                                        AP_FPECNS_V6_List[0],
                                        AP_FPECNS_V6_List[1],
                                        AP_FPECNS_V6_List[4],
                                        AP_FPECNS_V6_List[7],
                                        0x00010F73);
                                    }
                                    else
                                    {
                                        // Fallback non-handset case: counts of 2 and the DELTA
                                        // mode.
                                        payload = sysDefDataUtility.get_voc_system_default_data_payload(out voiceCfgSize,
                                            AP_FPECNS_V6_List[AP_FPECNS_V6_List.Count - 1],
                                                GetVerionNumberByInterfaceId(AP_FPECNS_V6_List[AP_FPECNS_V6_List.Count - 1]),
                                        sampleRate,
                                        playBackDir,
                                        2,
                                        2,
                                        deviceCategory,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HEADSET,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_DELTA,
                                        coppStreamSR,
                                        coppInstanceId,
                                            0,
                                        AP_FPECNS_V6_List[0],
                                        AP_FPECNS_V6_List[1],
                                        AP_FPECNS_V6_List[4],
                                        AP_FPECNS_V6_List[7],
                                        0x00010F73);
                                    }
                                }

                                // A zero size means no default payload was produced, and the entry
                                // keeps its stored data.
                                if (voiceCfgSize > 0)
                                {
                                    // The payload is taken as a byte array. It is the buffer that
                                    // is overlaid and written back.
                                    byte[] sysCalData = (byte[])payload;
                                    string errorMessage = null;
                                    byte[] acdbCalData = null;
                                    // Reads the entry's current blob by the same table and index
                                    // pair that will be written.
                                    retVal = acdbFilePro.GetCalData(24, primaryIndicesLoop, secondaryIndicesLoop, out acdbCalData);
                                    // Only bytes from offset 4 of the stored blob are copied over
                                    // the system-default payload, so the first four bytes always
                                    // come from the defaults. The copy takes acdbCalData.Length -
                                    // 4 bytes, which assumes the stored blob is at least 4 bytes
                                    // and no longer than the default payload. A failed read or a
                                    // blob outside that range is reported and the entry is left
                                    // untouched.
                                    if (retVal != QSM_RESULT.SUCCESS || acdbCalData == null || acdbCalData.Length < 4 || acdbCalData.Length > sysCalData.Length)
                                    {
                                        retStr = retStr + @"Failed to read calibration data. \par ";
                                        // Skips only this entry. The next secondary index is still
                                        // processed.
                                        continue;
                                    }
                                    // For example, a stored 20-byte blob and a 32-byte default
                                    // payload give a copy of 16 bytes into positions 4 to 19.
                                    // Positions 0 to 3 and 20 to 31 keep the default values.
                                    System.Array.Copy(acdbCalData, 4, sysCalData, 4, acdbCalData.Length - 4);
                                    
                                    if (errorMessage == null)
                                    {
                                        // Writes the merged buffer back to the same entry. The
                                        // false flag is passed as is.
                                        retVal = acdbFilePro.SetCalData(24, primaryIndicesLoop, secondaryIndicesLoop, sysCalData, false);
                                        if (retVal != QSM_RESULT.SUCCESS || errorMessage != null)
                                        {
                                            retStr = retStr + "Unknown error " + errorMessage;
                                            // A failed write returns at once. The rest of this
                                            // section, sections 2 and 3, and the four closing
                                            // support lines are all skipped.
                                            return retStr;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            /****************************************************************
             *    Q6 FNS chain update
             ***********************************************************/

            bool opSucessSP2 = true;

            // Section 2 reads table 5 with the same empty-list rule as section 1.
            acdbFilePro.GetPrimeIndicesList(5, out primaryIndicesList);
            if ((primaryIndicesList != null) && primaryIndicesList.Count == 0) { opSucessSP2 = false; }
            // Cleared before the loop, which replaces it for each primary index.
            secondaryIndicesList = null;

            if (opSucessSP2)
            {
                // Unlike sections 1 and 3, this section's loop is wrapped in its own try block.
                try
                {
                    QSM_RESULT retVal = new QSM_RESULT();


                    retVal = QSM_RESULT.SUCCESS;

                    foreach (PrimaryIndices primaryIndicesLoop in primaryIndicesList)
                    {
                        secondaryIndicesList = new List<SecondaryIndices>();
                        acdbFilePro.GetSecondaryIndicesList(5, primaryIndicesLoop, out secondaryIndicesList);
                        if (secondaryIndicesList != null)
                        {
                            foreach (SecondaryIndices secondaryIndicesLoop in secondaryIndicesList)
                            {
                                // Same four-ID filter as section 1.
                                if (secondaryIndicesLoop.IdxValueList[secondaryIndicesLoop.IdxValueList.Count - 1] == 0x00010E1C
                                    || secondaryIndicesLoop.IdxValueList[secondaryIndicesLoop.IdxValueList.Count - 1] == 0x00010E26
                                    || secondaryIndicesLoop.IdxValueList[secondaryIndicesLoop.IdxValueList.Count - 1] == 0x00010E35
                                    || secondaryIndicesLoop.IdxValueList[secondaryIndicesLoop.IdxValueList.Count - 1] == 0x00010E61
                                    
                                    )
                                {
                                    // Section 2 reads positions 0 to 6 and the last two, so its
                                    // entries need at least seven values.
                                    List<uint> Rx_FPECNS_QM_CFG_V6_V4_List = new List<uint>();
                                    Rx_FPECNS_QM_CFG_V6_V4_List.AddRange(secondaryIndicesLoop.IdxValueList);
                                    // Here the 48 kHz default can remain. It does so when the
                                    // chosen rate field is neither 8000 nor 16000, for example
                                    // 48000, or when both fields are zero.
                                    sampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOCPROC_SAMPLERATE_48KHZ;

                                    // A non-zero position 4 sets direction BOTH and takes the rate
                                    // from it. Otherwise a non-zero position 5 sets PLAYBACK and
                                    // takes the rate from that. For example, [4]=0 and [5]=16000
                                    // give PLAYBACK at 16 kHz.
                                    if (Rx_FPECNS_QM_CFG_V6_V4_List[4] != 0)
                                    {
                                        playBackDir = SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_BOTH;
                                        if (8000 == Rx_FPECNS_QM_CFG_V6_V4_List[4])
                                        {
                                            sampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOCPROC_SAMPLERATE_8KHZ;
                                        }
                                        else if (16000 == Rx_FPECNS_QM_CFG_V6_V4_List[4])
                                        {
                                            sampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOCPROC_SAMPLERATE_16KHZ;
                                        }
                                    }
                                    else if (Rx_FPECNS_QM_CFG_V6_V4_List[5] != 0)
                                    {
                                        playBackDir = SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_PLAYBACK;
                                        if (8000 == Rx_FPECNS_QM_CFG_V6_V4_List[5])
                                        {
                                            sampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOCPROC_SAMPLERATE_8KHZ;
                                        }
                                        else if (16000 == Rx_FPECNS_QM_CFG_V6_V4_List[5])
                                        {
                                            sampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOCPROC_SAMPLERATE_16KHZ;
                                        }
                                    }

                                    // Positions 1 and 2 here, one lower than in section 1.
                                    // Position 1 also goes into the payload call further on.
                                    coppStreamSR = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)Rx_FPECNS_QM_CFG_V6_V4_List[1];
                                    coppInstanceId = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)Rx_FPECNS_QM_CFG_V6_V4_List[2];
                                    object payload = new object();
                                    // The same channel-count and mic-mode choice as section 1. The
                                    // trailing index arguments here are positions 0, 1, 3 and 6.
                                    if (Rx_FPECNS_QM_CFG_V6_V4_List[Rx_FPECNS_QM_CFG_V6_V4_List.Count - 2] == 0x00010F09)
                                    {
                                        if (deviceCategory == SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET)
                                        {
                                            // Handset case for 0x00010F09. Like every call in this
                                            // section, it passes the direction chosen above
                                            // instead of NONE.
                                            payload = sysDefDataUtility.get_voc_system_default_data_payload(out voiceCfgSize,
                                                Rx_FPECNS_QM_CFG_V6_V4_List[Rx_FPECNS_QM_CFG_V6_V4_List.Count - 1],
                                                GetVerionNumberByInterfaceId(Rx_FPECNS_QM_CFG_V6_V4_List[Rx_FPECNS_QM_CFG_V6_V4_List.Count - 1]),
                                            sampleRate,
                                            playBackDir,
                                            1,
                                            1,
                                            deviceCategory,
                                            SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET,
                                            SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_EPOINTS,
                                            coppStreamSR,
                                            coppInstanceId,
                                             0,
                                            Rx_FPECNS_QM_CFG_V6_V4_List[0],
                                            Rx_FPECNS_QM_CFG_V6_V4_List[1],
                                            Rx_FPECNS_QM_CFG_V6_V4_List[3],
                                            Rx_FPECNS_QM_CFG_V6_V4_List[6],
                                            0x00010F73);
                                        }
                                        else
                                        {
                                            // Non-handset case for 0x00010F09: counts of 1, the
                                            // BROADSIDE mode and HEADSET.
                                            payload = sysDefDataUtility.get_voc_system_default_data_payload(out voiceCfgSize,
                                                Rx_FPECNS_QM_CFG_V6_V4_List[Rx_FPECNS_QM_CFG_V6_V4_List.Count - 1],
                                                GetVerionNumberByInterfaceId(Rx_FPECNS_QM_CFG_V6_V4_List[Rx_FPECNS_QM_CFG_V6_V4_List.Count - 1]),
                                            sampleRate,
                                            playBackDir,
                                            1,
                                            1,
                                            deviceCategory,
                                            SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HEADSET,
                                            SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_BROADSIDE,
                                            coppStreamSR,
                                            coppInstanceId,
                                             0,
                                            Rx_FPECNS_QM_CFG_V6_V4_List[0],
                                            Rx_FPECNS_QM_CFG_V6_V4_List[1],
                                            Rx_FPECNS_QM_CFG_V6_V4_List[3],
                                            Rx_FPECNS_QM_CFG_V6_V4_List[6],
                                            0x00010F73);
                                        }

                                    }
                                    else if (Rx_FPECNS_QM_CFG_V6_V4_List[Rx_FPECNS_QM_CFG_V6_V4_List.Count - 2] == 0x00010F0A)
                                    {
                                        if (deviceCategory == SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET)
                                        {
                                            // Handset case for 0x00010F0A: counts of 2 and the
                                            // EPOINTS mode.
                                            payload = sysDefDataUtility.get_voc_system_default_data_payload(out voiceCfgSize,
                                                Rx_FPECNS_QM_CFG_V6_V4_List[Rx_FPECNS_QM_CFG_V6_V4_List.Count - 1],
                                                GetVerionNumberByInterfaceId(Rx_FPECNS_QM_CFG_V6_V4_List[Rx_FPECNS_QM_CFG_V6_V4_List.Count - 1]),
                                            sampleRate,
                                            playBackDir,
                                            2,
                                            2,
                                            deviceCategory,
                                            SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET,
                                            SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_EPOINTS,
                                            coppStreamSR,
                                            coppInstanceId,
                                             0,
                                            Rx_FPECNS_QM_CFG_V6_V4_List[0],
                                            Rx_FPECNS_QM_CFG_V6_V4_List[1],
                                            Rx_FPECNS_QM_CFG_V6_V4_List[3],
                                            Rx_FPECNS_QM_CFG_V6_V4_List[6],
                                            0x00010F73);
                                        }
                                        else
                                        {
                                            // Non-handset case for 0x00010F0A: counts of 2 and the
                                            // BROADSIDE mode.
                                            payload = sysDefDataUtility.get_voc_system_default_data_payload(out voiceCfgSize,
                                                Rx_FPECNS_QM_CFG_V6_V4_List[Rx_FPECNS_QM_CFG_V6_V4_List.Count - 1],
                                                GetVerionNumberByInterfaceId(Rx_FPECNS_QM_CFG_V6_V4_List[Rx_FPECNS_QM_CFG_V6_V4_List.Count - 1]),
                                            sampleRate,
                                            playBackDir,
                                            2,
                                            2,
                                            deviceCategory,
                                            SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HEADSET,
                                            SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_BROADSIDE,
                                            coppStreamSR,
                                            coppInstanceId,
                                             0,
                                            Rx_FPECNS_QM_CFG_V6_V4_List[0],
                                            Rx_FPECNS_QM_CFG_V6_V4_List[1],
                                            Rx_FPECNS_QM_CFG_V6_V4_List[3],
                                            Rx_FPECNS_QM_CFG_V6_V4_List[6],
                                            0x00010F73);
                                        }
                                    }
                                    else if (Rx_FPECNS_QM_CFG_V6_V4_List[Rx_FPECNS_QM_CFG_V6_V4_List.Count - 2] == 0x00010F17)
                                    {
                                        if (deviceCategory == SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET)
                                        {
                                            // Handset case for 0x00010F17: counts of 4 and the
                                            // ENDFIRE mode.
                                            payload = sysDefDataUtility.get_voc_system_default_data_payload(out voiceCfgSize,
                                                Rx_FPECNS_QM_CFG_V6_V4_List[Rx_FPECNS_QM_CFG_V6_V4_List.Count - 1],
                                                GetVerionNumberByInterfaceId(Rx_FPECNS_QM_CFG_V6_V4_List[Rx_FPECNS_QM_CFG_V6_V4_List.Count - 1]),
                                            sampleRate,
                                            playBackDir,
                                            4,
                                            4,
                                            deviceCategory,
                                            SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET,
                                            SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_ENDFIRE,
                                            coppStreamSR,
                                            coppInstanceId,
                                             0,
                                            Rx_FPECNS_QM_CFG_V6_V4_List[0],
                                            Rx_FPECNS_QM_CFG_V6_V4_List[1],
                                            Rx_FPECNS_QM_CFG_V6_V4_List[3],
                                            Rx_FPECNS_QM_CFG_V6_V4_List[6],
                                            0x00010F73);
                                        }
                                        else
                                        {
                                            // Non-handset case for 0x00010F17: counts of 4 and the
                                            // DELTA mode.
                                            payload = sysDefDataUtility.get_voc_system_default_data_payload(out voiceCfgSize,
                                                Rx_FPECNS_QM_CFG_V6_V4_List[Rx_FPECNS_QM_CFG_V6_V4_List.Count - 1],
                                                GetVerionNumberByInterfaceId(Rx_FPECNS_QM_CFG_V6_V4_List[Rx_FPECNS_QM_CFG_V6_V4_List.Count - 1]),
                                            sampleRate,
                                            playBackDir,
                                            4,
                                            4,
                                            deviceCategory,
                                            SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HEADSET,
                                            SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_DELTA,
                                            coppStreamSR,
                                            coppInstanceId,
                                             0,
                                            Rx_FPECNS_QM_CFG_V6_V4_List[0],
                                            Rx_FPECNS_QM_CFG_V6_V4_List[1],
                                            Rx_FPECNS_QM_CFG_V6_V4_List[3],
                                            Rx_FPECNS_QM_CFG_V6_V4_List[6],
                                            0x00010F73);
                                        }
                                    }
                                    else
                                    {
                                        if (deviceCategory == SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET)
                                        {
                                            // Fallback handset case: counts of 2 and the ENDFIRE
                                            // mode.
                                            payload = sysDefDataUtility.get_voc_system_default_data_payload(out voiceCfgSize,
                                                Rx_FPECNS_QM_CFG_V6_V4_List[Rx_FPECNS_QM_CFG_V6_V4_List.Count - 1],
                                                GetVerionNumberByInterfaceId(Rx_FPECNS_QM_CFG_V6_V4_List[Rx_FPECNS_QM_CFG_V6_V4_List.Count - 1]),
                                            sampleRate,
                                            playBackDir,
                                            2,
                                            2,
                                            deviceCategory,
                                            SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET,
                                            SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_ENDFIRE,
                                             coppStreamSR,
                                            coppInstanceId,
                                             0,
                                            Rx_FPECNS_QM_CFG_V6_V4_List[0],
                                            Rx_FPECNS_QM_CFG_V6_V4_List[1],
                                            Rx_FPECNS_QM_CFG_V6_V4_List[3],
                                            Rx_FPECNS_QM_CFG_V6_V4_List[6],
                                            0x00010F73);
                                        }
                                        else
                                        {
                                            // Fallback non-handset case: counts of 2 and the DELTA
                                            // mode.
                                            payload = sysDefDataUtility.get_voc_system_default_data_payload(out voiceCfgSize,
                                                Rx_FPECNS_QM_CFG_V6_V4_List[Rx_FPECNS_QM_CFG_V6_V4_List.Count - 1],
                                                GetVerionNumberByInterfaceId(Rx_FPECNS_QM_CFG_V6_V4_List[Rx_FPECNS_QM_CFG_V6_V4_List.Count - 1]),
                                            sampleRate,
                                            playBackDir,
                                            2,
                                            2,
                                            deviceCategory,
                                            SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HEADSET,
                                            SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_DELTA,
                                             coppStreamSR,
                                            coppInstanceId,
                                             0,
                                            Rx_FPECNS_QM_CFG_V6_V4_List[0],
                                            Rx_FPECNS_QM_CFG_V6_V4_List[1],
                                            Rx_FPECNS_QM_CFG_V6_V4_List[3],
                                            Rx_FPECNS_QM_CFG_V6_V4_List[6],
                                            0x00010F73);
                                        }

                                    }
                                    // Same gate as section 1: no payload means no rewrite.
                                    if (voiceCfgSize > 0)
                                    {
                                        byte[] sysCalData = (byte[])payload;
                                        string errorMessage = null;
                                        byte[] acdbCalData = null;
                                        // Reads from table 5 by the same index pair that the write
                                        // below targets.
                                        retVal = acdbFilePro.GetCalData(5, primaryIndicesLoop, secondaryIndicesLoop, out acdbCalData);
                                        // Overlays the stored bytes from offset 4 onward, as in
                                        // section 1.
                                        System.Array.Copy(acdbCalData, 4, sysCalData, 4, acdbCalData.Length - 4);
                                        if (errorMessage == null)
                                        {
                                            // Writes the merged buffer back into table 5.
                                            retVal = acdbFilePro.SetCalData(5, primaryIndicesLoop, secondaryIndicesLoop, sysCalData, false);
                                            if (retVal != QSM_RESULT.SUCCESS || errorMessage != null)
                                            {
                                                retStr = retStr + "Unknown error " + errorMessage;
                                                // A failed write ends the whole method here, so
                                                // section 3 and the closing lines are skipped.
                                                return retStr;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Any exception in this section, including one from Array.Copy, ends section 2
                    // with an "Unknown error" line. Section 3 still runs.
                    string strError = ex.Message;
                    retStr = retStr + "Unknown error " + strError;
                }

            }
            
            /***********************************************************************
             *  Audproc sample Rate update
             * ********************************************************************/

            uint[] calData = new uint[8];
            // Not reset per entry. An entry whose position 1 is not 8000, 16000 or 48000 reuses
            // the previous entry's rate, or NONE for the first.
            SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE SAMPLE_RATE = SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_NONE;

            // Section 3 gate, with the same empty-list rule as the other two sections.
            bool opSuccessSP3 = true;

            // Section 3 reads table 1, the Audproc table.
            acdbFilePro.GetPrimeIndicesList(1, out primaryIndicesList);
            if ((primaryIndicesList != null) && primaryIndicesList.Count == 0) { opSuccessSP3 = false; }
            secondaryIndicesList = null;

            if (opSuccessSP3)
            {
                QSM_RESULT retVal = new QSM_RESULT();

                // Holds the result of the latest read or write in this section.
                retVal = QSM_RESULT.SUCCESS;
                foreach (PrimaryIndices primaryIndicesLoop in primaryIndicesList)
                {

                    secondaryIndicesList = new List<SecondaryIndices>();
                    acdbFilePro.GetSecondaryIndicesList(1, primaryIndicesLoop, out secondaryIndicesList);
                    if (secondaryIndicesList != null)
                    {
                        foreach (SecondaryIndices secondaryIndicesLoop in secondaryIndicesList)
                        {
                            // Same four-ID filter again.
                            if (secondaryIndicesLoop.IdxValueList[secondaryIndicesLoop.IdxValueList.Count - 1] == 0x00010E1C
                                || secondaryIndicesLoop.IdxValueList[secondaryIndicesLoop.IdxValueList.Count - 1] == 0x00010E26
                                || secondaryIndicesLoop.IdxValueList[secondaryIndicesLoop.IdxValueList.Count - 1] == 0x00010E35
                                || secondaryIndicesLoop.IdxValueList[secondaryIndicesLoop.IdxValueList.Count - 1] == 0x00010E61
                                )
                            {
                                // Section 3 reads only positions 0 and 1 and the last two.
                                List<uint> ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List = new List<uint>();
                                ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List.AddRange(secondaryIndicesLoop.IdxValueList);
                                // The rate comes straight from position 1, in hertz. For example,
                                // 48000 selects the 48000 value.
                                if (8000 == ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[1])
                                {
                                    SAMPLE_RATE = SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_8000;
                                }
                                else if (16000 == ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[1])
                                {
                                    SAMPLE_RATE = SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_16000;
                                }
                                else if (48000 == ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[1])
                                {
                                    SAMPLE_RATE = SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_48000;
                                }
                                object payload = new object();
                                // Same second-to-last branching as before, but the audio payload
                                // call takes one channel count (1, 2, 4 or 2). It always passes
                                // PLAYBACK and the POPP app type, along with position 0, the
                                // second-to-last value itself and 0x00010F73.
                                if (ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List.Count - 2] == 0x00010F09)
                                {
                                    if (deviceCategory == SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET)
                                    {
                                        // calData is passed by ref to each call, so the same
                                        // eight-element array is shared across all entries.
                                        payload = sysDefDataUtility.get_aud_system_default_data_payload(out voiceCfgSize,
                                            ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List.Count - 1],
                                                GetVerionNumberByInterfaceId(ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List.Count - 1]),
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_PLAYBACK,
                                        1,
                                        deviceCategory,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_EPOINTS,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE.SYSDEF_AUDPROC_APPTYPE_POPP,
                                        SAMPLE_RATE,
                                        0,
                                        ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[0],
                                        ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List.Count - 2],
                                            0x00010F73,
                                        ref calData);
                                    }
                                    else
                                    {
                                        // Non-handset case for 0x00010F09: BROADSIDE mode.
                                        payload = sysDefDataUtility.get_aud_system_default_data_payload(out voiceCfgSize,
                                            ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List.Count - 1],
                                                GetVerionNumberByInterfaceId(ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List.Count - 1]),
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_PLAYBACK,
                                        1,
                                        deviceCategory,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_BROADSIDE,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE.SYSDEF_AUDPROC_APPTYPE_POPP,
                                        SAMPLE_RATE,
                                        0,
                                        ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[0],
                                        ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List.Count - 2],
                                            0x00010F73,
                                        ref calData);
                                    }

                                }
                                else if (ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List.Count - 2] == 0x00010F0A)
                                {
                                    if (deviceCategory == SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET)
                                    {
                                        // Handset case for 0x00010F0A: count 2 and the EPOINTS
                                        // mode.
                                        payload = sysDefDataUtility.get_aud_system_default_data_payload(out voiceCfgSize,
                                            ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List.Count - 1],
                                                GetVerionNumberByInterfaceId(ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List.Count - 1]),
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_PLAYBACK,
                                        2,
                                        deviceCategory,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_EPOINTS,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE.SYSDEF_AUDPROC_APPTYPE_POPP,
                                        SAMPLE_RATE,
                                        0,
                                        ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[0],
                                        ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List.Count - 2],
                                            0x00010F73,
                                        ref calData);
                                    }
                                    else
                                    {
                                        // Non-handset case for 0x00010F0A: count 2 and the
                                        // BROADSIDE mode.
                                        payload = sysDefDataUtility.get_aud_system_default_data_payload(out voiceCfgSize,
                                            ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List.Count - 1],
                                                GetVerionNumberByInterfaceId(ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List.Count - 1]),
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_PLAYBACK,
                                        2,
                                        deviceCategory,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_BROADSIDE,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE.SYSDEF_AUDPROC_APPTYPE_POPP,
                                        SAMPLE_RATE,
                                        0,
                                        ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[0],
                                        ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List.Count - 2],
                                            0x00010F73,
                                        ref calData);
                                    }
                                }
                                else if (ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List.Count - 2] == 0x00010F17)
                                {
                                    if (deviceCategory == SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET)
                                    {
                                        // Handset case for 0x00010F17: count 4 and the ENDFIRE
                                        // mode.
                                        payload = sysDefDataUtility.get_aud_system_default_data_payload(out voiceCfgSize,
                                            ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List.Count - 1],
                                                GetVerionNumberByInterfaceId(ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List.Count - 1]),
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_PLAYBACK,
                                        4,
                                        deviceCategory,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_ENDFIRE,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE.SYSDEF_AUDPROC_APPTYPE_POPP,
                                        SAMPLE_RATE,
                                        0,
                                        ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[0],
                                        ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List.Count - 2],
                                            0x00010F73,
                                        ref calData);
                                    }
                                    else
                                    {
                                        // Non-handset case for 0x00010F17: count 4 and the DELTA
                                        // mode.
                                        payload = sysDefDataUtility.get_aud_system_default_data_payload(out voiceCfgSize,
                                            ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List.Count - 1],
                                                GetVerionNumberByInterfaceId(ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List.Count - 1]),
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_PLAYBACK,
                                        4,
                                        deviceCategory,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_DELTA,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE.SYSDEF_AUDPROC_APPTYPE_POPP,
                                        SAMPLE_RATE,
                                        0,
                                        ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[0],
                                        ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List.Count - 2],
                                            0x00010F73,
                                        ref calData);
                                    }
                                }
                                else
                                {
                                    if (deviceCategory == SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET)
                                    {
                                        // Fallback handset case: count 2 and the ENDFIRE mode.
                                        payload = sysDefDataUtility.get_aud_system_default_data_payload(out voiceCfgSize,
                                            ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List.Count - 1],
                                                GetVerionNumberByInterfaceId(ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List.Count - 1]),
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_PLAYBACK,
                                        2,
                                        deviceCategory,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_ENDFIRE,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE.SYSDEF_AUDPROC_APPTYPE_POPP,
                                        SAMPLE_RATE,
                                        0,
                                        ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[0],
                                        ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List.Count - 2],
                                            0x00010F73,
                                        ref calData);
                                    }
                                    else
                                    {
                                        // Fallback non-handset case: count 2 and the DELTA mode.
                                        payload = sysDefDataUtility.get_aud_system_default_data_payload(out voiceCfgSize,
                                            ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List.Count - 1],
                                                GetVerionNumberByInterfaceId(ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List.Count - 1]),
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_PLAYBACK,
                                        2,
                                        deviceCategory,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_DELTA,
                                        SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE.SYSDEF_AUDPROC_APPTYPE_POPP,
                                        SAMPLE_RATE,
                                        0,
                                        ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[0],
                                        ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List[ADIE_AVP_PP_FPECNS_QM_CFG_V6_V4_List.Count - 2],
                                            0x00010F73,
                                        ref calData);
                                    }
                                }
                                // voiceCfgSize is also the size out-parameter of the audio payload
                                // call.
                                if (voiceCfgSize > 0)
                                {
                                    byte[] sysCalData = (byte[])payload;
                                    string errorMessage = null;
                                    byte[] acdbCalData = null;
                                    // Reads the stored Audproc blob that will be overlaid.
                                    retVal = acdbFilePro.GetCalData(1, primaryIndicesLoop, secondaryIndicesLoop, out acdbCalData);
                                    // Same overlay for the Audproc table. A failed read, or a
                                    // stored blob longer than the default payload or shorter than
                                    // 4 bytes, is reported and the entry is left untouched.
                                    if (retVal != QSM_RESULT.SUCCESS || acdbCalData == null || acdbCalData.Length < 4 || acdbCalData.Length > sysCalData.Length)
                                    {
                                        retStr = retStr + @"Failed to read calibration data. \par ";
                                        // Moves on to the next secondary index of the same primary
                                        // index.
                                        continue;
                                    }
                                    // Keeps the first four default bytes and copies the stored
                                    // bytes after them.
                                    System.Array.Copy(acdbCalData, 4, sysCalData, 4, acdbCalData.Length - 4);
                                    if (errorMessage == null)
                                    {
                                        // Writes the rebuilt blob back into table 1.
                                        retVal = acdbFilePro.SetCalData(1, primaryIndicesLoop, secondaryIndicesLoop, sysCalData, false);
                                        if (retVal != QSM_RESULT.SUCCESS || errorMessage != null)
                                        {
                                            retStr = retStr + "Unknown error " + errorMessage;
                                            // Ends the method before the closing support lines are
                                            // added.
                                            return retStr;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // These four lines are added whenever the method gets this far, whether or not any
            // entry matched or was rewritten.
            retStr += @"--> Added support for VOICE_PARAM_FPECNS  version 6  \par ";
            retStr += @"--> Added support for VOICE_PARAM_FV5ECNS  version 6  \par ";
            retStr += @"--> Added support for VOICE_PARAM_FLUENCE_EC  version 2  \par ";
            retStr += @"--> Added support for VOICE_PARAM_SMECNS_V2_EC  version 1  \par ";

            // The returned text includes any error lines from the three sections, followed by the
            // four support lines.
            return retStr;
        }

        /***********************************************************************
         *  Util method to get the Version number for a payload given its interface ID
         * ********************************************************************/
        static uint GetVerionNumberByInterfaceId(uint interfaceId)
        {
            // Maps each of four interface IDs to the version number sent with its payload request:
            // 0x00010E1C and 0x00010E26 give 6, 0x00010E35 gives 2 and 0x00010E61 gives 1. Any
            // other ID gives 0. For example, 0x00010E35 returns 2.
            uint ver = interfaceId;

            switch (ver)
            {
                case 0x00010E1C:
                    return 6;
                case 0x00010E26:
                    return 6;
                case 0x00010E35:
                    return 2;
                case 0x00010E61:
                    return 1;
                default:
                    // Not reached from the three sections above, because they filter entries to
                    // the four listed IDs first.
                    return 0;
            }
        }

    }
}
