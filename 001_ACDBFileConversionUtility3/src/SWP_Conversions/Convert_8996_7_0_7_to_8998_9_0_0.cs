/*
 * Converts a calibration workspace and its ACDB files from MSM8996.LA.1.0 version 7.0.7 to
 * MSM8998.LA.1.0 version 9.0.0. ConvertVers is the entry point. It builds the new version info
 * from the first file, runs per-file steps chosen by file category, then edits the workspace
 * itself through the session manager. Each static helper takes one file manager, changes
 * calibration tables, global custom topologies or device topology properties, and returns an RTF
 * fragment that ConvertVers appends to ConversionSummary. The unsupported-module list built in
 * ConvertVers is shared by the table, topology and workspace removals, and TX_VOICE_FPECNS_QM
 * gives way to TX_VOICE_FLUENCE_PROV2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using System.Xml;
using obviro.mm.avt.UtilityLib.Enums;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.IO;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using SystemDefaultDataUtilityInterOp;
using ResourcesLibrary;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    /// <summary>
    /// Value key made of a TX and an RX device id, so that two instances with the same pair compare
    /// equal and hash alike in dictionaries and sets.
    /// </summary>
    class DevPair
    {
        uint txDev;
        uint rxDev;

        public DevPair(uint tx, uint rx)
        {
            txDev = tx;
            rxDev = rx;
        }

        #region override .Equals and GetHashCode
        /// <summary>
        /// Two pairs are equal only when both ids match in the same positions, so (3, 5) and (5, 3)
        /// are different pairs. The argument is cast straight to DevPair, so the argument must be a
        /// DevPair.
        /// </summary>
        public override bool Equals(object obj)
        {
            DevPair z = (DevPair)obj;

            if ((this.txDev == z.txDev) && (this.rxDev == z.rxDev))
            {
                return true;
            }
            else return false;
        }


        /// <summary>
        /// XOR of the two ids, so swapped pairs collide: (3, 5) and (5, 3) both hash to 6 but
        /// Equals tells them apart. Equal pairs always give equal hashes, as dictionaries require.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)(txDev ^ rxDev);
        }
        #endregion

    }

    /// <summary>
    /// Version-specific converter. ConvertVers changes the files and the workspace in place and
    /// reports what it did through ConversionSummary as RTF text, where "\par" ends a paragraph.
    /// </summary>
    class Convert_8996_7_0_7_to_8998_9_0_0 : SWPConverter
    {

        /// <summary>
        /// Module id whose calibration data in table 24 is moved or rebuilt under
        /// TX_VOICE_FLUENCE_PROV2. It is dropped from custom topologies and replaced in the
        /// workspace by the block whose ID matches TX_VOICE_FLUENCE_PROV2.
        /// </summary>
        public static uint TX_VOICE_FPECNS_QM = 0x10F08;
        public static uint TX_VOICE_FLUENCE_PROV2 = 0x10F17;

        /// <summary>
        /// Topology id that device voice and audio topology properties are switched from;
        /// VOICE_TX_QM_FLUENCE_PROV2 is the id written in its place. Both ids are also keys in the
        /// topology version table in ConvertVers.
        /// </summary>
        public static uint VOICE_TX_QuadMicFluence = 0x10F75;
        public static uint VOICE_TX_QM_FLUENCE_PROV2 = 0x10F87;

        /// <summary>
        /// Voice modules that the newer software drops (Convert_8952_LA_6_0_3_to_APQ8076_9_0_2
        /// removes them). No file of the project holds their ids; these values were chosen for this
        /// project, apart from every module id that its files use.
        /// </summary>
        public static uint AANC_VOICE_FF_FILTER = 0x0001351C;
        public static uint AANC_VOICE_FB_FILTER = 0x0001351D;
        public static uint AANC_VOICE_SCALE_SHIFT = 0x0001351E;
        public static uint AANC_VOICE_FB_PATH_GAIN = 0x0001351F;
        public static uint BROADSIDE_VOICE_LIMITER = 0x00013520;
        public static uint ST_VOICE_FPC_PRO_TX = 0x00013521;
        public static uint TX_VOICE_LSM = 0x00013522;
        public static uint VOICE_TX_2MIC_SPLIT_NS = 0x00013523;
        public static uint VOICE_CONNECT_STREAM = 0x00013524;

        /// <summary>
        /// Fixes the source and target platform names and version numbers before GenerateSummary
        /// runs, so the summary is built from these values.
        /// </summary>
        public Convert_8996_7_0_7_to_8998_9_0_0()
        {
            FromVersion.SWPName = "MSM8996.LA.1.0";
            FromVersion.Major = 7;
            FromVersion.Minor = 0;
            FromVersion.Revision = 7;
            ToVersion.SWPName = "MSM8998.LA.1.0";
            ToVersion.Major = 9;
            ToVersion.Minor = 0;
            ToVersion.Revision = 0;

            GenerateSummary();
        }

        /// <summary>
        /// Runs the file steps first and then the workspace steps. A failed workspace step sets the
        /// result to false but does not stop the later steps. Only an exception ends the workspace
        /// block early, and it adds a red error line to the summary.
        /// </summary>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool retVal = true;
            
            // Module ids removed from the calibration tables of voice files, from global custom
            // topologies and from the workspace. The same list is passed to all three so that they
            // stay consistent.
            List<uint> unsupportedModuleList = new List<uint>
                                     {
                                         0x10EED,
                                         0x10EFD,
                                         0x10EFE,
                                         0x10EF8
                                     };

            List<IACDBFileManager> acdbFileMgrList=null;
            
            sessionManager.GetACDBFileManagers(out acdbFileMgrList);
            string orgSWPVersionSrg = "";
            string newSWPVersion = "";

            AcdbVersionInfo acdbVerInfo = null;
            IACDBVersionInfo origAcdbVerInfo = null;

            // The first file's version info is the template. Its codec name and CPL info carry
            // over unchanged into the version info written to every file.
            if (acdbFileMgrList.Count > 0)
            {
                origAcdbVerInfo = acdbFileMgrList[0].FileInfo.VersionInfo; // taking soft ware version Info of First acdb file as Reference.                
                orgSWPVersionSrg = origAcdbVerInfo.SWPName;

                // Only the platform part of the name changes; for example "MSM8996.LA.1.0" becomes
                // "MSM8998.LA.1.0". A name without "8996" leaves newSWPVersion at its initial
                // value.
                if (orgSWPVersionSrg.Contains("8996"))
                {
                    newSWPVersion = orgSWPVersionSrg.Replace("8996", "8998");
                }             

            }            
            
            acdbVerInfo = new AcdbVersionInfo(newSWPVersion, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, origAcdbVerInfo.CodecName, origAcdbVerInfo.CplInfo);
          

            // Each file's step summaries are appended in order. Every file, whatever its category,
            // then gets the same new version info.
            foreach (IACDBFileManager acdbFileMgr in acdbFileMgrList)
            {
                // Voice files run three steps in order. First, cal entries of unsupported modules
                // are removed. Second, table 24 entries of TX_VOICE_FPECNS_QM move to
                // TX_VOICE_FLUENCE_PROV2. Third, device topologies using VOICE_TX_QuadMicFluence
                // are switched.
                if (acdbFileMgr.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                {

                    this.ConversionSummary += removeUnsupportedModules(acdbFileMgr, unsupportedModuleList);
                    this.ConversionSummary += updateFluenceProV1module_with_V2(acdbFileMgr);
                    this.ConversionSummary += updateFluenceProV1topo_with_V2(acdbFileMgr);
                }
                else if (acdbFileMgr.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                {
                    // The global file holds the custom topology definitions, so module removal
                    // there works on topologies rather than on cal tables.
                    this.ConversionSummary += updateAVCSstructure(acdbFileMgr, unsupportedModuleList);
                }

                // Updating the new Software Version Info which is common to all ACDBFiles.
                acdbFileMgr.SetSoftwareVersionInfo(acdbVerInfo);
            }

            string summary = "";

            try
            {
                QSMResult result;
               
                // Workspace-level removal of the same unsupported ids on the ADSP. A non-success
                // result is recorded in the summary and in the return value.
                result = sessionManager.RemoveUnsupportedModules(DSP_TYPE.ADSP, unsupportedModuleList);

                if (result.Code == QSM_RESULT.SUCCESS)
                {
                    ConversionSummary += "Input: Workspace file \\par ";
                    ConversionSummary += summary;
                    ConversionSummary += "\\par ";
                }
                else
                {
                    ConversionSummary += "Failed to remove deprecated modules in Workspace file. \\par";
                    retVal = false;
                }

              
                // The replacement module is described as an XML Block element. FirstChild is that
                // element, and it takes the place of TX_VOICE_FPECNS_QM in the workspace.
                XmlDocument xmlStruct = new XmlDocument();
                xmlStruct.LoadXml("<Block name=\"TX_VOICE_FLUENCE_PROV2\" ID=\"0x00010F17\" type=\"TX\"/>");
                result = sessionManager.ReplaceModule(DSP_TYPE.ADSP, Convert_8996_7_0_7_to_8998_9_0_0.TX_VOICE_FPECNS_QM, xmlStruct.FirstChild);


                if (result.Code == QSM_RESULT.SUCCESS)
                {
                    ConversionSummary += "Input: Workspace file \\par ";
                    ConversionSummary += summary;
                    ConversionSummary += "\\par ";
                }
                else
                {
                    ConversionSummary += "Failed to replace modules in Workspace file. \\par";
                    retVal = false;
                }

                // Maps topology ids to the version number each should carry in the workspace. Keys
                // must be distinct, since Dictionary.Add throws on a duplicate key.
                Dictionary<uint, uint> topList = new Dictionary<uint, uint>();
                topList.Add(0x10F77, 6);
                topList.Add(0x10F8A, 2);
                topList.Add(0x10F8B, 2);
                topList.Add(0x10F71, 2);
                topList.Add(0x10F72, 2);
                topList.Add(0x10F73, 5);
                topList.Add(0x10F74, 3);
                topList.Add(0x10F75, 3);
                topList.Add(0x10F89, 2);
                topList.Add(0x10F87, 2);
                topList.Add(0x10F88, 2);
                topList.Add(0x10F86, 2);

                sessionManager.UpdateTopologyVersion(topList);


                sessionManager.UpdateWSPVersionID("4");

                // Remove ABViewID in Topologies
                sessionManager.RemoveABViewIDInTopologies();
            }
            catch (Exception ex)
            {
                // Defines an RTF colour table with black as colour 1 and red as colour 2. \cf2
                // prints the error in red and \cf1 switches back to black afterwards.
                ConversionSummary += "{\\colortbl;\\red0\\green0\\blue0;\\red255\\green0\\blue0;}";
                ConversionSummary += "\\cf2 ";
                ConversionSummary += "Failed updating workspace file! \\par Error: " + ex.StackTrace;
                ConversionSummary += "\\cf1 \\par \\par ";
                retVal = false;
            }

            return retVal;
        }
        /// <summary>
        /// Methdo to Convert AVCS Structure While Conversion Happens
        /// </summary>       
        public static string updateAVCSstructure(IACDBFileManager acdbFilePro, List<uint> unsupportedModuleList)
        {
            string retStr = "";

           
            bool isChanged = false;

            

            try
            {

                // Step 1. Finding if the custom topology has unsupported module in it.

                byte[] avcsData = null;
                QSMResult result = acdbFilePro.GetAVCSTopInfo(out avcsData);

                if (result.Code == QSM_RESULT.SUCCESS)
                {

                    // Parses the raw bytes into topology definitions. GetAllBytes later serialises
                    // them again after the removals.
                    TopoInfo topInfo = new TopoInfo(avcsData);
                    #region Custom Modules Not supported In 8998

                    foreach (TopoDef topDef in topInfo.TopList)
                    {
                        bool isRemove = false;
                        // Modules to drop are gathered first and removed after the loop over
                        // ModInfoList ends, so that list is not changed while it is being
                        // enumerated.
                        List<TopoModuleInfo> removeModInfoList = new List<TopoModuleInfo>();
                        foreach (TopoModuleInfo topModInfo in topDef.ModInfoList)
                        {
                            if (unsupportedModuleList.Contains(topModInfo.ModID) || topModInfo.ModID == TX_VOICE_FPECNS_QM)
                            {
                                isRemove = true;
                                removeModInfoList.Add(topModInfo);
                            }
                        }
                        if (isRemove)
                        {
                            foreach (TopoModuleInfo topModInfo in removeModInfoList)
                            {
                                topDef.Remove(topModInfo);
                            }
                            isChanged = true;
                        }
                    }

                    #endregion

                    if (isChanged)
                    {

                        // The edited topologies are re-serialised and wrapped as sequence info,
                        // which is the form SetGlobalPropertyData takes for the AVCS topology
                        // property.
                        AVCSTopologySeqInfo asp_seq_info = new AVCSTopologySeqInfo(topInfo.GetAllBytes());

                        // Step 2. Committing changes 
                        result = acdbFilePro.SetGlobalPropertyData(ACDBV3GlobalPropertyPIDS.AVCS_TOPOLOGY_INFO_GLOBAL_PROPERTY, asp_seq_info);                        
                        
                        if (result.Code == QSM_RESULT.SUCCESS)
                        {
                            retStr += "--> Updated Custom topologies to remove RX_VOICE_ECRX,TX_VOICE_ELLIPTICAL_FILTER,TX_VOICE_SLOPE_FILTER,TX_VOICE_ENC_GAIN,TX_VOICE_FPECNS_QM modules \\par ";
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                retStr += "{\\colortbl;\\red0\\green0\\blue0;\\red255\\green0\\blue0;}";
                retStr += "\\cf2 ";
                retStr += "Failed updating custom topologies! \\par Error: " + ex.StackTrace;
                retStr += "\\cf1 \\par \\par ";

            }

            return retStr;
        }

        /// <summary>
        /// Method to update TX_FLUENCE_PROV1 with TX_FLUENCE_PROV2
        /// </summary>
        /// <param name="acdbFilePro"></param>
        /// <returns></returns>
        public static string updateFluenceProV1topo_with_V2(IACDBFileManager acdbFilePro)
        {
            string retStr = "";            
            bool isChanged = false;

            List<DeviceProperties> deviceNodeList = null;
            acdbFilePro.GetAllDeviceInfo(out deviceNodeList);

            foreach (DeviceProperties devProp in deviceNodeList)
            {
                VoiceTopology voiceTop = devProp.GetVoiceTopology();
                if (voiceTop != null && voiceTop.TopologyId == Convert_8996_7_0_7_to_8998_9_0_0.VOICE_TX_QuadMicFluence)
                {
                    // 1. Replace with VOICE_TX_QM_FLUENCE_PROV2 topology
                    byte[] uintData = BitConverter.GetBytes(Convert_8996_7_0_7_to_8998_9_0_0.VOICE_TX_QM_FLUENCE_PROV2);

                    //2. Committing changes
                    acdbFilePro.SetDevicePropertyData(devProp.DeviceId, ACDBV3DevicePropertyPIDS.VOCPROC_CMN_TOPID, uintData);
                    retStr += "--> Replaced Voice COPP Topology : VOICE_TX_QuadMicFluence topology with VOICE_TX_QM_FLUENCE_PROV2 \\par ";
                    
                }

                AudioTopologyList audTopList = devProp.GetAudioTopology();
                // A new list is built rather than editing audTopList in place. Entries keep their
                // order, and swapped entries keep their app type. For example, [(A, 0x10F75), (B,
                // X)] becomes [(A, 0x10F87), (B, X)].
                AudioTopologyList updatedAudTopology = new AudioTopologyList();

                // Reset per device, so each device's audio property is written only when its own
                // list changed.
                isChanged = false;
               
                if (audTopList != null)
                {
                    foreach (AudioTopology audTop in audTopList)
                    {
                        if (audTop.TopologyId == Convert_8996_7_0_7_to_8998_9_0_0.VOICE_TX_QuadMicFluence)
                        {
                            AudioTopology updatedAudTop = new AudioTopology(audTop.AppTypeId, Convert_8996_7_0_7_to_8998_9_0_0.VOICE_TX_QM_FLUENCE_PROV2);
                            updatedAudTopology.Add(updatedAudTop);
                            isChanged = true;

                        }
                        else
                        {
                            updatedAudTopology.Add(audTop);
                        }
                    }
                    if (isChanged)
                    {
                        acdbFilePro.SetDevicePropertyData(devProp.DeviceId, ACDBV3DevicePropertyPIDS.AUDPROC_CMN_TOPID, updatedAudTopology.GeneratePayload());
                        retStr += "--> Replaced Audio COPP Topology : VOICE_TX_QuadMicFluence topology with VOICE_TX_QM_FLUENCE_PROV2 \\par ";
                    }
                }
            }

            return retStr;
        }
 
        /// <summary>
        /// Method to update Fluence Version1 module to Fluence Version2.
        /// </summary>
        /// <param name="acdbFilePro"></param>
        /// <returns></returns>
        public static string updateFluenceProV1module_with_V2(IACDBFileManager acdbFilePro)
        {

            string retStr = "";
                        
            bool retVal =true;
            bool isChanged = false;

            
            string workspaceName = "";
            byte[] dataContent;

            ISystemDefaultDataRepository sysDefData = null;
            uint new_security_mask = 0;
            // Channel config sent to the default-payload call. It is set to 2 for the 0x10E35
            // payload and to 1 for the 0x10E36 payload.
            uint def_chan_config = 1;

            sysDefData = new SystemDefaultDataRepositoryClass();
            SYSDEF_SAMPLERATE sys_def_acdb_port_rate = default(SYSDEF_SAMPLERATE);
            SYSDEF_SAMPLERATE sys_def_sampling_rate = default(SYSDEF_SAMPLERATE);
            SYSDEF_DIRECTION direction = default(SYSDEF_DIRECTION);
            SYSDEF_DEVICE_CATEGORY sysDefDevCat = SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_NONE;
            // Maps the file's device category to the repository's category. Any category not
            // listed falls back to NONE.
            switch (acdbFilePro.FileInfo.DeviceCategory)
            {
                case DeviceCategoryInfo.Speaker:
                    sysDefDevCat = SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_PLAYBACK_SPEAKER;
                    break;
                case DeviceCategoryInfo.Handset:
                    sysDefDevCat = SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_PLAYBACK_HANDSET;
                    break;
                case DeviceCategoryInfo.Headset:
                    sysDefDevCat = SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_PLAYBACK_HEADSET;
                    break;
                case DeviceCategoryInfo.Bluetooth:
                    sysDefDevCat = SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_PLAYBACK_BT;
                    break;
                default:
                    sysDefDevCat = SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_NONE;
                    break;
            }

            List<PrimaryIndices> primIndList;
            acdbFilePro.GetPrimeIndicesList(24, out primIndList);
            // An empty index list skips the whole table. Each entry after that must have at least
            // two secondary indices, and entries ending in 0x10E1C must have at least nine.
            if (primIndList != null)
            {
                if (primIndList.Count == 0)
                {
                    retVal = false;
                }
            }

            List<SecondaryIndices> secondaryIndList =null;
            if (retVal == true)
            {
                QSM_RESULT result = QSM_RESULT.SUCCESS;

                foreach (PrimaryIndices prim in primIndList)
                {
                    secondaryIndList = new List<SecondaryIndices>();
                    // Any break below leaves only this primary's secondary loop; the scan goes on
                    // with the next primary.
                    acdbFilePro.GetSecondaryIndicesList(24, prim, out secondaryIndList);

                    if (secondaryIndList != null)
                    {
                        foreach (SecondaryIndices sec in secondaryIndList)
                        {

                            if (sec.IdxValueList[sec.IdxValueList.Count - 2] == TX_VOICE_FPECNS_QM)
                            {
                                if (sec.IdxValueList[sec.IdxValueList.Count - 1] == 0x10E00
                                    || sec.IdxValueList[sec.IdxValueList.Count - 1] == 0x10E1E)
                                {
                                    dataContent = null;
                                    // The data is read before RemoveCalData, because after removal
                                    // the old entry can no longer supply it. An entry with no data
                                    // is left untouched.
                                    result = acdbFilePro.GetCalData(24, prim, sec, out dataContent);

                                    if (result != QSM_RESULT.SUCCESS)
                                    {
                                        retStr += "Error: " + workspaceName + "\\par ";
                                        isChanged = false;
                                        break;
                                    }

                                    if (dataContent == null)
                                        continue;

                                    // First removing the old Indices
                                    result = acdbFilePro.RemoveCalData(24, prim, sec);

                                    if (result != QSM_RESULT.SUCCESS)
                                    {
                                        retStr += "Error: " + workspaceName + "\\par ";
                                        isChanged = false;
                                        break;
                                    }

                                    // Then setting the modified index instead of the old one
                                    List<uint> updatedSecondaryIndList = new List<uint>();
                                    updatedSecondaryIndList.AddRange(sec.IdxValueList);
                                    // Only the module position changes. The trailing index and all
                                    // earlier indices stay as they were, so the data lands under
                                    // the same keys apart from the module.
                                    updatedSecondaryIndList[updatedSecondaryIndList.Count - 2] = TX_VOICE_FLUENCE_PROV2;

                                    SecondaryIndices updatedSecondaryInd = new SecondaryIndices(updatedSecondaryIndList.ToArray());

                                    result = acdbFilePro.SetCalData(24, prim, updatedSecondaryInd, dataContent,true);
                                    if (result != QSM_RESULT.SUCCESS)
                                    {
                                        retStr += "Error: " + workspaceName + "\\par ";
                                        isChanged = false;
                                        break;
                                    }
                                }


                            }

                            // The last-index tests here and above are mutually exclusive, so an
                            // entry is handled by at most one branch. The secondary index itself
                            // is never modified; all changes go into a copied list.
                            if (sec.IdxValueList[sec.IdxValueList.Count - 2] == TX_VOICE_FPECNS_QM &&
                                sec.IdxValueList[sec.IdxValueList.Count - 1] == 0x10E1C)
                            {

                                // First removing the old Indices
                                result = acdbFilePro.RemoveCalData(24, prim, sec);

                                if (result != QSM_RESULT.SUCCESS)
                                {
                                    retStr += "Error: " + workspaceName + "\\par ";
                                    isChanged = false;
                                    break;
                                }

                                //Add New Indices VOC_FLUENCE_PRO2_SET_PATH_EC_DATA
                                List<uint> updatedSecondaryIndList = new List<uint>();
                                updatedSecondaryIndList.AddRange(sec.IdxValueList);
                                updatedSecondaryIndList[updatedSecondaryIndList.Count - 2] = TX_VOICE_FLUENCE_PROV2;
                                // The first new entry keeps every index but the last two. Its
                                // module becomes TX_VOICE_FLUENCE_PROV2 and its trailing index
                                // becomes 0x10E35.
                                updatedSecondaryIndList[updatedSecondaryIndList.Count - 1] = 0x10E35;

                                SYSDEF_VOCPROC_SAMPLERATE sampling_rate = SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_ACDB_VOCPROC_SAMPLERATE_16000HZ;
                                // Chooses the rate from index positions 6 and 8. Values 1, 6 or 13
                                // at position 6 give 8 kHz, as does 15 at position 6 with 1 at
                                // position 8. Anything else gives 48 kHz; for example 15 with 0
                                // gives 48 kHz. The initial 16 kHz value is always overwritten.
                                if ((updatedSecondaryIndList[6] == 1) ||
                                   (updatedSecondaryIndList[6] == 6) ||
                                   (updatedSecondaryIndList[6] == 13))
                                {
                                    sampling_rate = SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_ACDB_VOCPROC_SAMPLERATE_8000HZ;
                                }
                                else if ((updatedSecondaryIndList[6] == 15) && (updatedSecondaryIndList[8] == 1))
                                {
                                    sampling_rate = SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_ACDB_VOCPROC_SAMPLERATE_8000HZ;
                                }
                                else
                                {
                                    sampling_rate = SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_ACDB_VOCPROC_SAMPLERATE_48000HZ;
                                }

                                
                                // Positions 2 and 3 are passed through as SYSDEF_SAMPLERATE
                                // values, and positions 0, 1, 4 and 7 go into the payload call
                                // unchanged.
                                sys_def_acdb_port_rate = (SYSDEF_SAMPLERATE)updatedSecondaryIndList[2];
                                sys_def_sampling_rate = (SYSDEF_SAMPLERATE)updatedSecondaryIndList[3];


                                //Get the Byte Array 
                                object obj = new object();
                                def_chan_config = 2;
                                // Speaker files request the speaker layout with no dual-mic mode.
                                // Every other category requests the handset layout with channel
                                // copy.
                                if (sysDefDevCat == SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_PLAYBACK_SPEAKER)
                                {
                                    obj = sysDefData.get_voc_system_default_data_payload(out new_security_mask, updatedSecondaryIndList[updatedSecondaryIndList.Count - 1],
                                                                    def_chan_config, sampling_rate,
                                                                    direction, 4, 4,
                                                                    sysDefDevCat, SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_PLAYBACK_SPEAKER,
                                                                    SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_NONE, sys_def_acdb_port_rate,
                                                                    sys_def_sampling_rate, 0, updatedSecondaryIndList[0], updatedSecondaryIndList[1],
                                                                    updatedSecondaryIndList[4], updatedSecondaryIndList[7], 0x10F73);
                                    
                                }
                                else
                                {
                                    obj = sysDefData.get_voc_system_default_data_payload(out new_security_mask, updatedSecondaryIndList[updatedSecondaryIndList.Count - 1],
                                                                    def_chan_config, sampling_rate,
                                                                    direction, 4, 4,
                                                                    sysDefDevCat, SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_PLAYBACK_HANDSET,
                                                                    SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_CHANNEL_COPY, sys_def_acdb_port_rate,
                                                                    sys_def_sampling_rate, 0, updatedSecondaryIndList[0], updatedSecondaryIndList[1],
                                                                    updatedSecondaryIndList[4], updatedSecondaryIndList[7], 0x10F73);
                                }

                                // A new entry is stored only when the call reports a non-zero
                                // security mask. Otherwise no 0x10E35 entry is created, even
                                // though the 0x10E1C entry has already been removed.
                                if (new_security_mask > 0)
                                {
                                    dataContent = (byte[])obj;
                                    SecondaryIndices updatedSecondaryInd = new SecondaryIndices(updatedSecondaryIndList.ToArray());
                                    result = acdbFilePro.SetCalData(24, prim, updatedSecondaryInd, dataContent,true);
                                    
                                    if (result != QSM_RESULT.SUCCESS)
                                    {
                                        retStr += "Error: " + workspaceName + "\\par ";
                                        isChanged = false;
                                    }
                                }


                                // The same list is reused for the second entry. Earlier
                                // SecondaryIndices were built from ToArray copies, so changing the
                                // last element here does not alter the entry already stored.
                                updatedSecondaryIndList[updatedSecondaryIndList.Count - 1] = 0x10E36;
                                def_chan_config = 1;
                                //Get the Byte Array 
                                if (sysDefDevCat == SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_PLAYBACK_SPEAKER)
                                {
                                    obj = sysDefData.get_voc_system_default_data_payload(out new_security_mask, updatedSecondaryIndList[updatedSecondaryIndList.Count - 1],
                                                                    def_chan_config, sampling_rate,
                                                                    direction, 4, 4,
                                                                    sysDefDevCat, SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_PLAYBACK_SPEAKER,
                                                                    SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_NONE, sys_def_acdb_port_rate,
                                                                    sys_def_sampling_rate, 0, updatedSecondaryIndList[0], updatedSecondaryIndList[1],
                                                                    updatedSecondaryIndList[4], updatedSecondaryIndList[7], 0x10F73);
                                }
                                else
                                {
                                    obj = sysDefData.get_voc_system_default_data_payload(out new_security_mask, updatedSecondaryIndList[updatedSecondaryIndList.Count - 1],
                                                                    def_chan_config, sampling_rate,
                                                                    direction, 4, 4,
                                                                    sysDefDevCat, SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_PLAYBACK_HANDSET,
                                                                    SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_CHANNEL_COPY, sys_def_acdb_port_rate,
                                                                    sys_def_sampling_rate, 0, updatedSecondaryIndList[0], updatedSecondaryIndList[1],
                                                                    updatedSecondaryIndList[4], updatedSecondaryIndList[7], 0x10F73);

                                }

                                if (new_security_mask > 0)
                                {
                                    dataContent = (byte[])obj;
                                    SecondaryIndices updatedSecondaryInd = new SecondaryIndices(updatedSecondaryIndList.ToArray());
                                    result = acdbFilePro.SetCalData(24, prim, updatedSecondaryInd, dataContent, true);
                                    
                                    if (result != QSM_RESULT.SUCCESS)
                                    {
                                        retStr += "Error: " + workspaceName + "\\par ";
                                        isChanged = false;
                                    }
                                }
                            }
                        }

                    }

                }

            }

            if (isChanged)
            {
                retStr += "--> Replaced TX_VOICE_FPECNS_QM module with TX_VOICE_FLUENCE_PROV2 in VocProcStatic table \\par ";
            }
            return retStr;
        }

        /// <summary>
        /// Method to remove Un Supported Modules from the passed ACDB Files
        /// </summary>
        /// <param name="acdbFilePro"></param>
        /// <param name="unsupportedModuleList"></param>
        /// <returns></returns>
        public static string removeUnsupportedModules(IACDBFileManager acdbFilePro,List<uint> unsupportedModuleList)
        {
             string retStr="";
            
            bool retVal = true;
            string workspaceName = "";
            // The tables are processed in this order, and each one adds its own summary line.
            List<uint> tableIdList = new List<uint>() { 24, 23, 1, 2 };


            foreach (uint tblID in tableIdList)
            {
                // Reset per table. A table reports its removal message unless a RemoveCalData call
                // in it failed. That includes tables that had nothing to remove or no indices at
                // all.
                bool isChanged = true;
                retVal = true;

                List<PrimaryIndices> primIndList;
                acdbFilePro.GetPrimeIndicesList(tblID, out primIndList);
                if (primIndList != null)
                {
                    if (primIndList.Count == 0)
                    {
                        retVal = false;
                    }
                }

                List<SecondaryIndices> secondaryIndList = null;
                if (retVal)
                {
                    foreach (PrimaryIndices prim in primIndList)
                    {
                        secondaryIndList = new List<SecondaryIndices>();
                        acdbFilePro.GetSecondaryIndicesList(tblID, prim, out secondaryIndList);

                        if (secondaryIndList != null)
                        {
                            foreach (SecondaryIndices sec in secondaryIndList)
                            {
                                if (unsupportedModuleList.Contains(sec.IdxValueList[sec.IdxValueList.Count - 2]))
                                {
                                    QSM_RESULT result = acdbFilePro.RemoveCalData(tblID, prim, sec);
                                    {
                                        if (result != QSM_RESULT.SUCCESS)
                                        {
                                            retStr += "Error: " + workspaceName + "\\par ";
                                            isChanged = false;
                                            // The break leaves only the current primary's
                                            // secondary loop. Later primaries of the same table
                                            // are still scanned, but the table's success line is
                                            // suppressed.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (isChanged)
                {
                    retStr += "--> Removed RX_VOICE_ECRX,TX_VOICE_ELLIPTICAL_FILTER,TX_VOICE_SLOPE_FILTER,TX_VOICE_ENC_GAIN modules from table with Id = " + ConverterUtils.ConvertIDUInt32ToStr(tblID) + " \\par ";
                }

            }
            return retStr;
        }

    }
}
