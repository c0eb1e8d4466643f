/*
 * Upgrades a loaded calibration workspace from version 9.0.2 to 9.0.3, as one step of the
 * ACDBConverter chain. ConvertVers gets the session's file managers and reads the platform name
 * from the first file. It applies workspace-level module changes (MSM8998 block versions, then the
 * MEC module) and then visits every file, running the per-file data helpers by file type and
 * platform. Each helper walks primary and secondary index lists, matches entries by their last two
 * IDs and rewrites calibration payloads, mostly with system default data. Each helper returns text
 * in RTF style with \par breaks, and ConversionSummary collects that text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.Reflection;
using System.Xml;
using SystemDefaultDataUtilityInterOp;
using obviro.mm.avt.UtilityLib.Enums;
using ResourcesLibrary;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    /// <summary>
    /// Class that holds MAJOR.MINOR.IMAGE_VERSION conversion logic
    /// </summary>
    class Convert_9_0_2_to_9_0_3 : ACDBConverter
    {

        //Constructor where the FROM_VERSION and TO_VERSION are initialized
        public Convert_9_0_2_to_9_0_3()
        {
            //Pass FROM_VERSION and TO_VERSION
            FromVersion.Major = 9;
            // FromVersion and ToVersion are both set here, before GenerateSummary runs.
            FromVersion.Minor = 0;
            FromVersion.Revision = 2;
            ToVersion.Major = 9;
            ToVersion.Minor = 0;
            ToVersion.Revision = 3;

            GenerateSummary();
        }

        /// <summary>
        /// Function to convert ACDB Software Version: M.m.p -> M.m.(p+1).
        /// Sets the ACDB software version number that is displayed on the UI.
        /// </summary>
        /// <param name="sessionManager"> the session manager</param>

        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            // The returned value comes only from AddsupportforMEC_Module; the other helpers report
            // through ConversionSummary.
            bool result = true;
            List<IACDBFileManager> acdbFileManagers = null;
            // The file manager list fills the out parameter, and every later step uses it.
            sessionManager.GetACDBFileManagers(out acdbFileManagers);
            String ACDBFilesName = "";
            IACDBVersionInfo AcdbFileVerInfo = null;
            AcdbVersionInfo NewAcdbFileVerInfo = null;
            // With no files, AcdbFileVerInfo stays null and ACDBFilesName stays empty, so the
            // MSM8998 branch is skipped.
            if (acdbFileManagers.Count > 0)
            {
                // Only the first file's version info feeds the platform check and the new version
                // record built later.
                AcdbFileVerInfo = acdbFileManagers[0].FileInfo.VersionInfo;
                ACDBFilesName = AcdbFileVerInfo.SWPName;
            }
            // The platform check is a substring test on the SWP name; for example, a name
            // containing "MSM8998" anywhere will match.
            if (ACDBFilesName.Contains("MSM8998"))
            {
                QSMResult retResult = new QSMResult();
                XmlDocument moduleDoc = new XmlDocument();
                // Each Block element gives a name, a hex ID string, a target version, a direction
                // type and, in one case, a dynamicModule flag; the whole element is passed to the
                // session manager.
                string xml = "<BLOCK_LIST><Block name=\"TX_VOICE_FV5ECNS_SM\" ID=\"0x00010F09\" version=\"6\" type=\"TX\" /><Block name=\"TX_VOICE_FV5ECNS_DM\" ID=\"0x00010F0A\" version=\"7\" type=\"TX\" /><Block name=\"TX_VOICE_FLUENCE_PROV2\" ID=\"0x00010F17\" version=\"3\" type=\"TX\" /><Block name=\"TX_VOICE_DM_FV5_BROADSIDE\" ID=\"0x00010F18\" version=\"3\" type=\"TX\" /><Block name=\"TX_VOICE_SMECNS_V2\" ID=\"0x00010F1F\" version=\"1\" type=\"TX\" /><Block name=\"AUDIO_EANS_V2\" ID=\"0x0001091F\" version=\"0\" type=\"BOTH\"/><Block name=\"RX_VOICE_FNS_V2\" ID=\"0x00010F24\" version=\"0\" type=\"RX\" dynamicModule=\"true\"/></BLOCK_LIST>";
               
                moduleDoc.LoadXml(xml);

                // FirstChild is the BLOCK_LIST root, so the loop visits each Block element in
                // document order.
                foreach (XmlNode moduleObj in moduleDoc.FirstChild)
                {
                    
                    // The ID attribute is turned into a uint by ConverterUtils before the call;
                    // the final false argument differs from the true used for the bass boost
                    // block.
                    retResult = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(moduleObj.Attributes["ID"].Value), moduleObj,false);
                    
                } 
                // retResult is overwritten on each pass, so only the outcome of the last block
                // decides whether the summary line is added.
                if (retResult.Code == QSM_RESULT.SUCCESS)
                {
                    string result1 = "--> Corrected FV6 block version definitions \\par ";
                    ConversionSummary += ("Input: Workspace file \\par ");
                    ConversionSummary += (result1);
                    ConversionSummary += ("\\par ");
                }              
            }

           
            {   
                // The MEC helper appends to this local string through ref, and the text is then
                // added to the shared summary.
                string ConvertSummaryLocal = "";

                // The MEC module is added on every platform, not only MSM8998.
                result = AddsupportforMEC_Module(sessionManager, ref ConvertSummaryLocal);
                ConversionSummary += ConvertSummaryLocal;
                // Built once before the loop, from the first file's SWP name, codec name and
                // CplInfo together with ToVersion (9.0.3), and then given to every file.
                NewAcdbFileVerInfo = new AcdbVersionInfo(ACDBFilesName, ToVersion.Major, ToVersion.Minor,
                                                    ToVersion.Revision, AcdbFileVerInfo.CodecName, AcdbFileVerInfo.CplInfo);
                // Every file gets the new version info, even when its type is neither GLOBAL nor
                // AUDIOVOICE.
                foreach (IACDBFileManager file in acdbFileManagers)
                {

                    // Only GLOBAL and AUDIOVOICE files get data changes; their own SWP name
                    // replaces the first file's name for the platform test.
                    if ((file.FileInfo.FileType == FILE_CATEGORY.GLOBAL) || (file.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE))
                    {
                        AcdbFileVerInfo = file.FileInfo.VersionInfo;
                        ACDBFilesName = AcdbFileVerInfo.SWPName;


                        /***************************** Changes for 8076***********************************/

                        if (ACDBFilesName.Contains("APQ8076"))
                        {
                            // On APQ8076, bass boost data is updated for both file types, and the
                            // time warp topology change is made only from the GLOBAL file.
                            ConversionSummary += UpdateBASSBoost(sessionManager, file);
                            if (file.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                            {
                                ConversionSummary += UpdateWorkspaceforTimeWarpModule(sessionManager, file);
                            }
                        }
                    
                        // AVC RVE and FNS V2 updates run for AUDIOVOICE files on every platform.
                        if (file.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                        {
                            //UpdateAVCRVEData
                            ConversionSummary +=(UpdateAVC_RVEData(sessionManager, file));
                            
                            // The argument order here is file manager first, then session manager,
                            // which is the reverse of the other helpers.
                            ConversionSummary += UpdateFNS_V2Data(file,sessionManager);
                    
                            
                        }
                    }
                    //Update Revision Number by Passing ACDBVersion to runtime file
                    file.SetSoftwareVersionInfo(NewAcdbFileVerInfo);
                }
                // The return sits inside the braced block, so every path out of ConvertVers
                // returns the MEC result.
                return result;
            }

        }

        /// <summary>
        /// Changes the workspace topology version through the session manager and returns a summary
        /// line only on success; the file argument is not read.
        /// </summary>
        public static string UpdateWorkspaceforTimeWarpModule(IQACTSessionManager sessionManager, IACDBFileManager acdbFilePro)
        {
           
            QSMResult result = new QSMResult();
            XmlDocument ModuleDoc = new XmlDocument();
            string WaveInputSummaryString = "";

            // The map holds one pair, key 3 to value 4, and is handed to UpdateTopologyVersion
            // unchanged.
            Dictionary<uint, uint> multipleModulesAudioMap = new Dictionary<uint, uint>();
            multipleModulesAudioMap.Add(3, 4);
            // The returned result decides only whether the summary line is added, and failure adds
            // no text.
            result = sessionManager.UpdateTopologyVersion(multipleModulesAudioMap);
            if( result.Code == QSM_RESULT.SUCCESS)
            {
                WaveInputSummaryString += "--> removed TimeWarp module definitions from voice stream voc\\par ";
            }

            return WaveInputSummaryString;

        }
            // Update AVC RVE block data
        public static string UpdateAVC_RVEData(IQACTSessionManager sessionManager, IACDBFileManager acdbFilePro)
        {
            // Rewrites AVC RVE calibration blobs in the file and returns a summary line, or an
            // error line when a write fails.
            string WaveInputSummaryString = "";
            bool ModuleExists = true;
            bool success = false;

            ISystemDefaultDataRepository defaultDataRepo = null;
            uint dataLength = 0;

            // A new system default data repository is created on each call, and its payload
            // lookups supply the template blob.
            defaultDataRepo = new SystemDefaultDataRepositoryClass();

            // The file indices 24 and 1 are visited in that order.
            List<uint> AcdbFileIndicesList = new List<uint>();
            AcdbFileIndicesList.Add(24);
            AcdbFileIndicesList.Add(1);

            // This list is shared by both indices, so entries from index 24 are still present
            // while index 1 is processed.
            List<PrimaryIndices> PrimeIdxList = new List<PrimaryIndices>();

            foreach (uint isolatedIndex in AcdbFileIndicesList)
            {
                ModuleExists = true;
                // If the primary index lookup throws, or returns null so that AddRange throws
                // ArgumentNullException, the catch marks the index as having no module and it is
                // skipped.
                try
                {
                    List<PrimaryIndices> tempPrimeIdxList;
                    acdbFilePro.GetPrimeIndicesList(isolatedIndex, out tempPrimeIdxList);
                    PrimeIdxList.AddRange(tempPrimeIdxList);
                    // Since the list accumulates, it is empty only when no index seen so far has
                    // returned any entries.
                    if (PrimeIdxList != null && PrimeIdxList.Count == 0)
                    {
                        ModuleExists = false;
                    }
                }
                catch 
                {
                    ModuleExists = false;
                }
                if (ModuleExists)
                {
                    QSM_RESULT res = QSM_RESULT.SUCCESS;
                    foreach (PrimaryIndices Primeidx in PrimeIdxList)
                    {
                        List<SecondaryIndices> SecondIdxList = new List<SecondaryIndices>();
                        // The secondary list is fetched for the current isolated index with each
                        // primary entry, including entries collected under the earlier index.
                        acdbFilePro.GetSecondaryIndicesList(isolatedIndex, Primeidx, out SecondIdxList);

                        if (SecondIdxList != null)
                        {
                            foreach (SecondaryIndices currentBlock in SecondIdxList)
                            {
                                // An entry matches when its second-to-last ID is 0x00010EE4 and
                                // its last ID is 0x00010E41; the list must hold at least two IDs,
                                // and the lookup below also reads position 2.
                                if (currentBlock.IdxValueList[currentBlock.IdxValueList.Count - 2] == 0x00010EE4
                                        && currentBlock.IdxValueList[currentBlock.IdxValueList.Count - 1] == 0x00010E41)
                                {
                                    string paramContent = "";
                                    byte[] paramData;

                                    //Get the CalBlob data of AvcRVEData
                                    acdbFilePro.GetCalData(isolatedIndex, Primeidx, currentBlock, out paramData);

                                    // The default payload is requested for 48 kHz TX, with the
                                    // first two primary IDs, the third secondary ID and 0x00010EE4
                                    // as keys, so it serves as a full-size template blob.
                                    object systemDefObjData = defaultDataRepo.get_voc_system_default_data_payload(out dataLength, 0x00010E41, 1, SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_VALUE_48_KHZ, SYSDEF_DIRECTION.SYSDEF_DIRECTION_TX, 0, 1, SYSDEF_DEVICE_CATEGORY._SYSDEF_DEVICE_CATEGORY_NONE, SYSDEF_DEVICE_CATEGORY._SYSDEF_DEVICE_CATEGORY_NONE, SYSDEF_DUAL_MIC_DEVICE_MODE._SYSDEF_DUAL_MIC_DEVICE_MODE_NA, SYSDEF_SAMPLERATE._SYSDEF_SAMPLERATE_NA, SYSDEF_SAMPLERATE._SYSDEF_SAMPLERATE_NA, 0, Primeidx.IdxValueList[0], Primeidx.IdxValueList[1], currentBlock.IdxValueList[2], 0x00010EE4, 0);

                                    byte[] avcRVECalData = (byte[])systemDefObjData;

                                    int[] tempCopy = new int[1];
                                    // The first four bytes of the stored blob are read as an int;
                                    // a non-zero value leaves this entry untouched.
                                    Buffer.BlockCopy(paramData, 0, tempCopy, 0, sizeof(int));

                                    if (tempCopy[0] == 0)
                                    {
                                        // The stored data from byte 4 onward is laid over the
                                        // template, which keeps the template's first four bytes;
                                        // for example, with a 12-byte stored blob, bytes 4 to 11
                                        // are copied to the same offsets, and the template must be
                                        // at least as long as the stored blob.
                                        Array.Copy(paramData, 4, avcRVECalData, 4, paramData.Length - 4);  // copying param payload after 4 bytes
                                        res = acdbFilePro.SetCalData(isolatedIndex, Primeidx, currentBlock, avcRVECalData, false);

                                        // On a failed write, break leaves only the secondary loop;
                                        // the remaining primary entries and indices are still
                                        // processed, so a later good write can set success again.
                                        if (res != QSM_RESULT.SUCCESS)
                                        {
                                            WaveInputSummaryString += ("Error: " + paramContent + "\\par ");
                                            success = false;
                                            break;
                                        }
                                    
                                        success = true;
                                    
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // A single line that names the file's device category reports all successful writes.
            if (success)
            {
                WaveInputSummaryString += ("--> Updated AVC RVE module data for " + acdbFilePro.FileInfo.DeviceCategory + " devices "+ "\\par");
            }

            return WaveInputSummaryString;
        }

        // Update License Data - Audio- AUDIO_BASS_BOOST Module
        // BASSBoost ID 0x108a1
        // 67746 (0x0001 08A2) BASS Boost (Global)
        // 67748 (0x0001 08A4) BASS Boost
        public static string UpdateBASSBoost(IQACTSessionManager sessionManager, IACDBFileManager acdbFilePro)
        {
            // Writes legacy bass boost default data into each matching entry of the file, then
            // updates the block version in the workspace.
            string WaveInputSummaryString = "";
            bool ModuleExists = true;
            bool success = false;

            ISystemDefaultDataRepository defaultDataRepo = null;
            uint dataLength = 0;

            defaultDataRepo = new SystemDefaultDataRepositoryClass();
            List<uint> AcdbFileIndicesList = new List<uint>();
            // The file indices 4 and 1 are visited in that order, and they share one accumulating
            // primary list, as in the AVC RVE helper.
            AcdbFileIndicesList.Add(4);
            AcdbFileIndicesList.Add(1);
   
            // Each matching entry gets two writes, one per algorithm ID in this list.
            List<uint> Algorithms = new List<uint>() { 0x000108A2, 0x000108A4 }; //IndiceValues Algorithm List
            List<PrimaryIndices> PrimeIdxList = new List<PrimaryIndices>();

            foreach (uint isolatedIndex in AcdbFileIndicesList)
            {
                ModuleExists = true;
                try
                {
                    List<PrimaryIndices> tempPrimeIdxList = new List<PrimaryIndices>();
                    acdbFilePro.GetPrimeIndicesList(isolatedIndex, out tempPrimeIdxList);
                    // A null result from the lookup makes AddRange throw; the catch below then
                    // treats the index as empty.
                    PrimeIdxList.AddRange(tempPrimeIdxList);
                    if (PrimeIdxList != null && PrimeIdxList.Count == 0)
                    {
                        ModuleExists = false;
                    }
                }
                catch
                {
                    ModuleExists = false;
                }
                if (ModuleExists)
                {
                    QSM_RESULT result = QSM_RESULT.SUCCESS;
                    foreach (PrimaryIndices Primeidx in PrimeIdxList)
                    {
                        List<SecondaryIndices> SecondIdxList = new List<SecondaryIndices>();
                        acdbFilePro.GetSecondaryIndicesList(isolatedIndex, Primeidx, out SecondIdxList);

                        if (SecondIdxList != null)
                        {

                            foreach (SecondaryIndices currentBlock in SecondIdxList)
                            {
                                

                                    // Only the second-to-last ID is tested here, so the last ID of
                                    // the matched entry can be anything.
                                    if (currentBlock.IdxValueList[currentBlock.IdxValueList.Count - 2] == 0x000108A1)
                                    {

                                        //Update BASS_BOOST Module
                                        foreach (uint Algorithm in Algorithms)
                                        {
                                            object sysObjData = new object();

                                            // A dataLength of zero means no default payload exists
                                            // for this algorithm, and that algorithm is skipped
                                            // without an error.
                                            sysObjData = defaultDataRepo.get_legacy_system_default_data_payload(out dataLength, Algorithm, 0);

                                            if (dataLength > 0)
                                            {
                                                //If Data is returned from defaultDataRepo, update the Runtime CalBlobIDs to ACDB modules
                                                byte[] sysDefData = (byte[])sysObjData;
                                                string paramContent = null;

                                                // The index list is copied before its last ID is
                                                // replaced, so currentBlock is not changed; for
                                                // example, [a, b, 0x000108A1, x] gives [a, b,
                                                // 0x000108A1, 0x000108A2] and then [a, b,
                                                // 0x000108A1, 0x000108A4].
                                                List<uint> tmpFilter = new List<uint>(currentBlock.IdxValueList);
                                                tmpFilter[tmpFilter.Count - 1] = Algorithm;
                                                SecondaryIndices tmpIndex = new SecondaryIndices(tmpFilter.ToArray());

                                                // Unlike the other helpers, this write passes true
                                                // as its last argument.
                                                result = acdbFilePro.SetCalData(isolatedIndex, Primeidx, tmpIndex, sysDefData, true);

                                                // The first failed write returns at once with the
                                                // error text, skipping the rest of the entries and
                                                // the workspace update below.
                                                if (result != QSM_RESULT.SUCCESS)
                                                {
                                                    WaveInputSummaryString += ("Unknown error " + paramContent);
                                                    return WaveInputSummaryString;
                                                }
                                                success = true;
                                            }

                                        }//End of Update BASS_BOOST Module
                                    }
                                    
                            }
                        }
                    }
                }
            }
            // The block version is updated only if at least one write succeeded.
            if (success)
            {
                //Update BASS_BOOST Module
                string result = "--> updated AUDIO_BASS_BOOST module ";

                QSMResult retResult = new QSMResult();
                XmlDocument moduleDoc = new XmlDocument();

                // Holds one Block element carrying the same ID that the match above tests.
                string moduleXml = "<BLOCK_LIST><Block name=\"AUDIO_BASS_BOOST\" ID=\"0x000108A1\" version=\"0\" type=\"RX\"/></BLOCK_LIST>";
                moduleDoc.LoadXml(moduleXml);

                foreach (XmlNode moduleObj in moduleDoc.FirstChild)
                {
                    moduleDoc.RemoveAll();
                    // The ID is passed as a literal here rather than being parsed from the XML
                    // attribute.
                    retResult = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, 0x000108A1, moduleObj, true);
                    
                }
                // The summary line is added only when the version update succeeded.
                if (retResult.Code == QSM_RESULT.SUCCESS)
                {
                    WaveInputSummaryString += result + "\\par ";
                }
                
            }//End of Update BASS_BOOST Module
            return WaveInputSummaryString;

        }

        //Add MEC module support to the workspace
        public static bool AddsupportforMEC_Module(IQACTSessionManager sessionManager, ref string ConSummary)
        {
            string message;
            

            //Step 1 Add modules 

            QSMResult retResult = new QSMResult();
            XmlDocument moduleDoc = new XmlDocument();


           // A single BOTH-type block definition is loaded, so the loop makes one AddModule call.
           string xml = "<BLOCK_LIST><Block name=\"AUDPROC_MODULE_ID_MEC\" ID=\"0x00010931\" version=\"0\" type=\"BOTH\"/></BLOCK_LIST>";
            
            moduleDoc.LoadXml(xml);



            foreach (XmlNode moduleObj in moduleDoc.FirstChild)
            {
                moduleDoc.RemoveAll();
                // The Block element is passed whole to AddModule, and its attributes describe the
                // module.
                retResult = sessionManager.AddModule(DSP_TYPE.ADSP, moduleObj);
            }
            // Success adds an input header and a message to the caller's summary through ref.
            if (retResult.Code == QSM_RESULT.SUCCESS)
            {
                message = "Added support for MEC module";
                ConSummary += ("Input: Workspace file \\par ");
                ConSummary += (message);
                ConSummary += ("\\par ");
            }
            else
            {
                
             // On failure, the failure text is still appended, and the false result goes back to
             // ConvertVers.
             ConSummary += ("Failed to add modules in Workspace file. \\par");
             return false;
            }
            return true;
        }
       
        /// <summary>
        /// Rewrites FNS V2 calibration data in two passes, isolated index 24 and then 23, using
        /// default payloads keyed by the entry's IDs and the file's device category.
        /// </summary>
        public static string UpdateFNS_V2Data(IACDBFileManager acdbFilePro,IQACTSessionManager sessionManager)
        {
            string WaveInputSummaryString = "";
            bool success = false;

            ISystemDefaultDataRepository defaultDataRepo = null;
            uint dataLength = 0;

            defaultDataRepo = new SystemDefaultDataRepositoryClass();

            SYSDEF_SAMPLERATE inSampleRate = SYSDEF_SAMPLERATE._SYSDEF_SAMPLERATE_NA;
            SYSDEF_SAMPLERATE outSampleRate = SYSDEF_SAMPLERATE._SYSDEF_SAMPLERATE_NA;
            SYSDEF_DIRECTION systemDirection = SYSDEF_DIRECTION.SYSDEF_DIRECTION_NA;
            SYSDEF_DEVICE_CATEGORY sysDevCategory = SYSDEF_DEVICE_CATEGORY._SYSDEF_DEVICE_CATEGORY_NONE;

            // The file's device category is mapped to a category value for the repository, and any
            // other value maps to NONE.
            switch (acdbFilePro.FileInfo.DeviceCategory)
            {
                case DeviceCategoryInfo.General:
                    sysDevCategory = SYSDEF_DEVICE_CATEGORY._SYSDEF_DEVICE_CATEGORY_SMARTSPEAKER;
                    break;
                case DeviceCategoryInfo.Handset:
                    sysDevCategory = SYSDEF_DEVICE_CATEGORY._SYSDEF_DEVICE_CATEGORY_APE;
                    break;
                case DeviceCategoryInfo.Headset:
                    sysDevCategory = SYSDEF_DEVICE_CATEGORY._SYSDEF_DEVICE_CATEGORY_BLUETOOTH;
                    break;
                case DeviceCategoryInfo.Speaker:
                    sysDevCategory = SYSDEF_DEVICE_CATEGORY._SYSDEF_DEVICE_CATEGORY_CQD;
                    break;
                default:
                    sysDevCategory = SYSDEF_DEVICE_CATEGORY._SYSDEF_DEVICE_CATEGORY_NONE;
                    break;
            }

            bool ModuleExists = true;
            
            //Step 2.2 Update Data

            uint isolatedIndex = 24;

            List<PrimaryIndices> tempPrimeIdxList;

            // Unlike the two helpers above, this lookup has no try block, so an exception here
            // goes to the caller.
            acdbFilePro.GetPrimeIndicesList(isolatedIndex, out tempPrimeIdxList);

            // A null list fails this test, so ModuleExists stays true; only an empty list skips
            // the pass.
            if (tempPrimeIdxList != null && tempPrimeIdxList.Count == 0)
            {
                ModuleExists = false;
            }
            List<SecondaryIndices> SecondIdxList = null;

            if (ModuleExists)
            {
                QSM_RESULT Result = QSM_RESULT.SUCCESS;
                foreach (PrimaryIndices Primeidx in tempPrimeIdxList)
                {
                    SecondIdxList = new List<SecondaryIndices>();
                    acdbFilePro.GetSecondaryIndicesList(isolatedIndex, Primeidx, out SecondIdxList);

                    if (SecondIdxList != null)
                    {
                        foreach (SecondaryIndices currentBlock in SecondIdxList)
                        {
                            // An entry matches when its last two IDs are 0x00010F24 and
                            // 0x00010E80; the reads below also need at least eight IDs.
                            if ((currentBlock.IdxValueList[currentBlock.IdxValueList.Count - 2] == 0x00010F24)
                                && (currentBlock.IdxValueList[currentBlock.IdxValueList.Count - 1] == 0x00010E80)
                                )
                            {
                                //Initializing Acdb indices 
                                List<uint> AcdbIndices = new List<uint>();

                                //put all indices to AcdbIndices
                                AcdbIndices.AddRange(currentBlock.IdxValueList);

                                //get Sample Rate and convert it into SYSDEF_VOCPROC_SAMPLERATE

                                SYSDEF_VOCPROC_SAMPLERATE sampleRate = SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_VALUE_48_KHZ;
                                // The rate is chosen from ID 4 and, when ID 4 is 15, from ID 6;
                                // for example, ID 4 = 6 gives 8 kHz, ID 4 = 15 with ID 6 = 1 gives
                                // 8 kHz, and ID 4 = 15 with ID 6 = 2 gives 32 kHz.
                                if (AcdbIndices[4] == 1 || AcdbIndices[4] == 6 || AcdbIndices[4] == 13)
                                {
                                    sampleRate = SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_VALUE_8_KHZ;
                                }
                                else if (AcdbIndices[4] == 15 && AcdbIndices[6] == 1)
                                {
                                    sampleRate = SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_VALUE_8_KHZ;
                                }
                                else
                                {
                                    sampleRate = SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_VALUE_32_KHZ;
                                }

                                // IDs 0 and 1 are cast straight into the repository's sample rate
                                // enum; they are also passed again as raw keys in the lookup.
                                inSampleRate = (SYSDEF_SAMPLERATE)AcdbIndices[0];
                                outSampleRate = (SYSDEF_SAMPLERATE)AcdbIndices[1];

                                byte[] paramData;
                                Result = acdbFilePro.GetCalData(isolatedIndex, Primeidx, currentBlock, out paramData);

                                uint[] tempCopy = new uint[1];
                                // The first four bytes of the stored blob, read as a uint, are
                                // passed to the lookup as its second argument.
                                Buffer.BlockCopy(paramData, 0, tempCopy, 0, sizeof(uint));

                                //Get System Data 
                                object systemDefObjData = defaultDataRepo.get_voc_system_default_data_payload(out dataLength, AcdbIndices[AcdbIndices.Count - 1], tempCopy[0], sampleRate, systemDirection, 1, 1, SYSDEF_DEVICE_CATEGORY._SYSDEF_DEVICE_CATEGORY_APE, sysDevCategory, SYSDEF_DUAL_MIC_DEVICE_MODE._SYSDEF_DUAL_MIC_DEVICE_MODE_ENDFIRE, inSampleRate, outSampleRate, 0, AcdbIndices[0], AcdbIndices[1], AcdbIndices[4], AcdbIndices[7], 69491);

                                // If no default payload exists, the entry keeps its current data
                                // and no error is reported.
                                if (dataLength > 0)
                                {
                                    //If Data is returned from defaultDataRepo, update the Runtime CalBlobIDs to ACDB modules
                                    byte[] sysDefData = (byte[])systemDefObjData;

                                    Result = acdbFilePro.SetCalData(isolatedIndex, Primeidx, currentBlock, sysDefData, false);

                                    // A failed write returns at once, so the dynamic-table pass
                                    // below does not run.
                                    if (Result != QSM_RESULT.SUCCESS)
                                    {
                                        WaveInputSummaryString += ("Unknown error " );
                                    
                                        return WaveInputSummaryString;
                                   
                                    }
                                    success = true;
                                   
                                }
                               
                            }
                        }
                    }
                }
            }
            // The static-table summary line depends only on the writes in this first pass.
            if (success)
            {
                WaveInputSummaryString += ("--> Updated data for VOICE_FNS_V2 in VocProcstatic table " + "\\par");
            }

            // success is reset so that the second summary line reports only writes from the
            // dynamic-table pass.
            success = false;

            //Step 2.3 Update Data

            uint isolatedIndex3 = 23;

            bool ModuleExist3 = true;

            List<PrimaryIndices> tempPrimeIdxList3 = new List<PrimaryIndices>();
            // The second pass repeats the first pass's match, rate choice and lookup on isolated
            // index 23.
            acdbFilePro.GetPrimeIndicesList(isolatedIndex3, out tempPrimeIdxList3);


            if (tempPrimeIdxList3 != null && tempPrimeIdxList3.Count == 0)
            {
                ModuleExist3 = false;
            }
            List<SecondaryIndices> SecondIdxList3 = null;

            if (ModuleExist3)
            {
                QSM_RESULT Result = QSM_RESULT.SUCCESS;
                foreach (PrimaryIndices Primeidx in tempPrimeIdxList3)
                {
                    SecondIdxList3 = new List<SecondaryIndices>();
                    acdbFilePro.GetSecondaryIndicesList(isolatedIndex3, Primeidx, out SecondIdxList3);

                    if (SecondIdxList3 != null)
                    {
                        foreach (SecondaryIndices currentBlock in SecondIdxList3)
                        {
                            // The match uses the same two IDs as the first pass, so the same kind
                            // of entries are rewritten in this table.
                            if ((currentBlock.IdxValueList[currentBlock.IdxValueList.Count - 2] == 0x00010F24)
                               && (currentBlock.IdxValueList[currentBlock.IdxValueList.Count - 1] == 0x00010E80)
                               )
                            {
                                //Initializing Acdb indices 
                                List<uint> AcdbIndices = new List<uint>();

                                //put all indices to AcdbIndices
                                AcdbIndices.AddRange(currentBlock.IdxValueList);

                                //get Sample Rate and convert it into SYSDEF_VOCPROC_SAMPLERATE

                                SYSDEF_VOCPROC_SAMPLERATE sampleRate = SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_VALUE_48_KHZ;
                                // The same rate mapping as the first pass applies; for example, ID
                                // 4 = 13 gives 8 kHz.
                                if (AcdbIndices[4] == 1 || AcdbIndices[4] == 6 || AcdbIndices[4] == 13)
                                {
                                    sampleRate = SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_VALUE_8_KHZ;
                                }
                                else if (AcdbIndices[4] == 15 && AcdbIndices[6] == 1)
                                {
                                    sampleRate = SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_VALUE_8_KHZ;
                                }
                                else
                                {
                                    sampleRate = SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_VALUE_32_KHZ;
                                }

                                inSampleRate = (SYSDEF_SAMPLERATE)AcdbIndices[0];
                                outSampleRate = (SYSDEF_SAMPLERATE)AcdbIndices[1];

                                byte[] paramData;
                                Result = acdbFilePro.GetCalData(isolatedIndex3, Primeidx, currentBlock, out paramData);

                                uint[] tempCopy = new uint[1];
                                // As in the first pass, the leading uint of the stored blob is a
                                // key for the default lookup.
                                Buffer.BlockCopy(paramData, 0, tempCopy, 0, sizeof(uint));

                                //Get System Data   
                                object systemDefObjData = defaultDataRepo.get_voc_system_default_data_payload(out dataLength, AcdbIndices[AcdbIndices.Count - 1], tempCopy[0], sampleRate, systemDirection, 1, 1, SYSDEF_DEVICE_CATEGORY._SYSDEF_DEVICE_CATEGORY_APE, sysDevCategory, SYSDEF_DUAL_MIC_DEVICE_MODE._SYSDEF_DUAL_MIC_DEVICE_MODE_ENDFIRE, inSampleRate, outSampleRate, 0, AcdbIndices[0], AcdbIndices[1], AcdbIndices[4], AcdbIndices[7], 69491);

                                if (dataLength > 0)
                                {
                                    //If Data is returned from defaultDataRepo, update the Runtime CalBlobIDs to ACDB modules
                                    byte[] sysDefData = (byte[])systemDefObjData;

                                    // The write passes false as its last argument, the same as the
                                    // static-table pass.
                                    Result = acdbFilePro.SetCalData(isolatedIndex3, Primeidx, currentBlock, sysDefData, false);

                                    if (Result != QSM_RESULT.SUCCESS)
                                    {
                                        WaveInputSummaryString += ("Unknown error ");
                                    
                                        return WaveInputSummaryString;
                                  
                                    }
                                    success = true;
                                
                                }
                               
                            }
                        }
                    }
                }
            }
            // This line is added only when at least one dynamic-table write succeeded.
            if (success)
            {
                WaveInputSummaryString += ("--> Updated data for VOICE_FNS_V2 in VocProcDynamic table " + "\\par");
            }

            // The returned text can hold up to two success lines, or the success lines gathered so
            // far followed by an error.
            return WaveInputSummaryString;
        }
    }
}
