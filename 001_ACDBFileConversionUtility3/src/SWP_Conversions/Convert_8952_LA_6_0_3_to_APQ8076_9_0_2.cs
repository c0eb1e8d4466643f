/*
 * Converts a calibration workspace and its ACDB files from the source software version to the
 * target one set in the constructor. ConvertVers first edits the workspace once through the
 * session manager, replacing and adding modules and topologies. It then walks every file: voice
 * files get new table keys copied from existing entries, parameter upgrades and removals, EVS
 * entries moved from static table 24 to dynamic table 23, and rebuilt AV sync delay properties;
 * global files get stream-table copies and removals; AMDB files get their own version info. Every
 * step's text is appended to ConversionSummary, the module-direction cache is shared by the
 * combination steps across all voice files, and old voice tables are dropped session-wide after
 * the loop.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.IO;
using System.Xml;
using ResourcesLibrary;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib;
using ACDBFileConversionUtility3.ACDB_Conversions;
using SystemDefaultDataUtilityInterOp;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    /// <summary>
    /// All helpers are public static and work only on the file manager or session manager passed
    /// in; ConvertVers sets their order, and the only instance state used is FromVersion, ToVersion
    /// and ConversionSummary inherited from SWPConverter.
    /// </summary>
    class Convert_8952_LA_6_0_3_to_APQ8076_9_0_2 : SWPConverter
    {
        /// <summary>
        /// Fills in the base class's FromVersion and ToVersion, each as platform name,
        /// major.minor.revision and codec name (6.0.3 to 9.0.2), and calls GenerateSummary once
        /// both are set.
        /// </summary>
        public Convert_8952_LA_6_0_3_to_APQ8076_9_0_2()
        {
            FromVersion.SWPName = "MSM8952.LA.1.0";
            FromVersion.Major = 6;
            FromVersion.Minor = 0;
            FromVersion.Revision = 3;
            FromVersion.CodecName = "WCD9335.1.0";

            // ConvertVers does not write this SWP name to the files; it derives the target name
            // from the first file's own SWP name instead.
            ToVersion.SWPName = "APQ8076.LA.1.0";
            ToVersion.Major = 9;
            ToVersion.Minor = 0;
            ToVersion.Revision = 2;
            ToVersion.CodecName = "WCD9306.1.0";


            GenerateSummary();
        }        

        /// <summary>
        /// Returns true whenever it finishes; the outcome of each step reaches the caller only as
        /// text in ConversionSummary, and an exception from a step that does not catch it leaves
        /// this method.
        /// </summary>
        public override bool ConvertVers(com.obviro.mm.avt.qact.QACTSessionManagerNS.IQACTSessionManager sessionManager)
        {
            bool ret = true;
            // Module ID to direction (true for RX), filled lazily by addStaticTableNewCominations
            // and addDynamicTableNewCominations; created once here, so each module's direction is
            // asked of the session manager at most once for the whole conversion.
            Dictionary<uint, bool> moduleTypeMapping = new Dictionary<uint, bool>();

            // Device ID to voice topology ID, collected from all voice files before any file is
            // changed and handed to updateRVEVersion.
            Dictionary<uint, uint> devTopoDictionary = new Dictionary<uint, uint>();

            List<IACDBFileManager> fileManagerList = null;
            sessionManager.GetACDBFileManagers(out fileManagerList);
            List<DeviceProperties> deviceProperties = null;
            foreach (IACDBFileManager acdbFilePro in fileManagerList)
            {
                // Only voice files contribute, and only devices that report a voice topology are
                // recorded.
                if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                {
                    acdbFilePro.GetAllDeviceInfo(out deviceProperties);
                    foreach (DeviceProperties deviceProperty in deviceProperties)
                    {
                        VoiceTopology voiceTopology = deviceProperty.GetVoiceTopology();
                        if (voiceTopology != null)
                        {
                            // Dictionary.Add throws if the same device ID appears in two voice
                            // files, which would stop the conversion before any file is changed.
                            devTopoDictionary.Add(deviceProperty.DeviceId, voiceTopology.TopologyId);
                        }
                    }
                }
            }


            // Module IDs taken from another converter's constants; the same list goes to
            // removeUnsupportedModules for voice files and to updateAVCSstructure for global
            // files.
            List<uint> unsupportedModules =
               new List<uint>{      Convert_8996_7_0_7_to_8998_9_0_0.AANC_VOICE_FF_FILTER,       
                                    Convert_8996_7_0_7_to_8998_9_0_0.AANC_VOICE_FB_FILTER,       
                                    Convert_8996_7_0_7_to_8998_9_0_0.AANC_VOICE_SCALE_SHIFT,     
                                    Convert_8996_7_0_7_to_8998_9_0_0.AANC_VOICE_FB_PATH_GAIN,    
                                    Convert_8996_7_0_7_to_8998_9_0_0.BROADSIDE_VOICE_LIMITER,    
                                    Convert_8996_7_0_7_to_8998_9_0_0.ST_VOICE_FPC_PRO_TX,        
                                    Convert_8996_7_0_7_to_8998_9_0_0.TX_VOICE_LSM,               
                                    Convert_8996_7_0_7_to_8998_9_0_0.VOICE_TX_2MIC_SPLIT_NS,     
                                    Convert_8996_7_0_7_to_8998_9_0_0.VOICE_CONNECT_STREAM};

            string rev = "";
            string rev_Text = "";
            AcdbVersionInfo acdbVersionInfo = null;
            IACDBVersionInfo versionInfo = null;
            // The target SWP name comes from the first file manager only: its SWP name has the
            // source platform prefix replaced by the target prefix, and the rest of the name is
            // kept. If that name lacks the source prefix, rev_Text keeps its initial value.
            if (fileManagerList.Count > 0)
            {
                // versionInfo is reused later for the codec name and CPL info of AMDB files.
                versionInfo = fileManagerList[0].FileInfo.VersionInfo;
                rev = versionInfo.SWPName;
                if (rev.Contains("MSM8952"))
                {
                    rev_Text = rev.Replace("MSM8952", "APQ8076");
                }
            }

            //swpname should change

            acdbVersionInfo = new AcdbVersionInfo(
               rev_Text,
               ToVersion.Major,
               ToVersion.Minor,
               ToVersion.Revision,
               ToVersion.CodecName,
               ToVersion.CplInfo);

            // Workspace-level changes run once, before any file is touched: module replacement and
            // topology versions first, then the new modules and the new RX topology. The text
            // these two calls return is not added to ConversionSummary.
            UpdateModuleVersion(sessionManager);

            AddsupportforAUDIO_EANS_V2(sessionManager);

            // Every file goes through this loop; voice and global files run their own steps in the
            // order written, and the version info is written only after those steps.
            foreach (IACDBFileManager acdbFilePro in fileManagerList)
            {
                AcdbVersionInfo fileVersionInfo = acdbVersionInfo;
                if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.AMDB)
                {
                    // AMDB files get their own version info that uses codec and CPL values from
                    // the first file's version info. It applies to this file only.
                    fileVersionInfo =
                        new AcdbVersionInfo(
                            "AMDB",
                            0,
                            1,
                            ToVersion.Revision,
                            versionInfo.CodecName,
                            versionInfo.CplInfo);
                    // RemoveAMDBmodules takes the session manager rather than this file, so it
                    // runs once for each AMDB file in the list.
                    ConversionSummary += Convert_9_0_1_to_9_0_2.RemoveAMDBmodules(sessionManager);
                }
                if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                {
                    // Voice-file steps. The static (24) and dynamic (23) combination steps copy
                    // payloads to new keys; MigrateEVSDataToDynamicTable later matches table-24
                    // keys with 70499, 4 and 21 to 23 at indices 2 to 4, the shape
                    // addStaticTableNewCominations writes, so entries added after it would stay in
                    // table 24.
                    ConversionSummary = ConversionSummary + AddClockVotingData(acdbFilePro);


                    ConversionSummary =
                    ConversionSummary + addStaticTableNewCominations(sessionManager, acdbFilePro, moduleTypeMapping);

                    ConversionSummary =
                        ConversionSummary + addDynamicTableNewCominations(sessionManager, acdbFilePro, moduleTypeMapping);

                    // updateRVEVersion rewrites RVE parameters in tables 5 and 24 before
                    // RemoveOldVoiceTables, at the end of this branch, handles table 5 data.
                    ConversionSummary = ConversionSummary + updateRVEVersion(acdbFilePro, devTopoDictionary);

                    // The same resampler parameter is removed from TABLE_DEVICE_INDEPENDENT for
                    // voice files and from TABLE_CALIBRATION_INDEPENDENT for global files.
                    ConversionSummary += removeResamplerEnableParam(acdbFilePro, (uint)TABLE_CATEGORY.TABLE_DEVICE_INDEPENDENT);

                    ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.removeUnsupportedModules(acdbFilePro, unsupportedModules);

                    ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.updateFluenceProV1module_with_V2(acdbFilePro);

                    ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.updateFluenceProV1topo_with_V2(acdbFilePro);

                    ConversionSummary += Convert_9_0_0_to_9_0_1.UpdateVoiceCOPPTopologyToV3(acdbFilePro, sessionManager);

                    ConversionSummary += Convert_9_0_0_to_9_0_1.FluenceV6SpeechReconstructionUpdates(acdbFilePro, sessionManager);

                    ConversionSummary = ConversionSummary + MigrateEVSDataToDynamicTable(acdbFilePro);

                    ConversionSummary = ConversionSummary + CorrectAVSyncDelayData(acdbFilePro);

                    ConversionSummary = ConversionSummary + Convert_9_0_1_to_9_0_2.MuteDetectionUpdates(acdbFilePro);

                    // RemoveOldVoiceTables works on this file's data for these table IDs; the same
                    // three IDs go to sessionManager.RemoveTable after the loop.
                    List<uint> voiceTablesList = new List<uint>
                   {
                       5,
                       6,
                       18
                   };
                    ConversionSummary = ConversionSummary + Convert_9_0_1_to_9_0_2.RemoveOldVoiceTables(acdbFilePro, sessionManager, voiceTablesList);
                }
                else if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                {
                    // Global-file steps: AVCS structure update with the shared unsupported module
                    // list, stream-table copies in table 25, resampler parameter removal, module
                    // removal and deletion of table 7 data.
                    ConversionSummary = ConversionSummary + Convert_8996_7_0_7_to_8998_9_0_0.updateAVCSstructure(acdbFilePro, unsupportedModules);

                    ConversionSummary =
                    ConversionSummary + addVocStreamTableNewCominations(acdbFilePro);

                    ConversionSummary =
                    ConversionSummary + removeResamplerEnableParam(acdbFilePro, (uint)TABLE_CATEGORY.TABLE_CALIBRATION_INDEPENDENT);

                    ConversionSummary += Convert_9_0_1_to_9_0_2.removeTimewrapModule(acdbFilePro);

                    List<uint> VCPMvoiceTablesList = new List<uint>
                   {                        
                       7
                   };
                    bool sucess = Convert_9_0_1_to_9_0_2.RemoveOldVoiceTables(acdbFilePro, sessionManager, VCPMvoiceTablesList);
                    if (sucess)
                    {
                        ConversionSummary += "--> Deleted data for old voice tables \\par";
                    }
                    else
                    {
                        ConversionSummary += "-->Failed to delete data for old voice tables \\par";

                    }


                }

                // Added once per file of every type, including files that are neither voice nor
                // global.
                ConversionSummary += "\r\n--> Updated SWP info successfully.";

                // Written last for each file; fileVersionInfo is the shared target version except
                // for AMDB files.
                acdbFilePro.SetSoftwareVersionInfo(fileVersionInfo);
            }

            // These tables are removed from every file of their kind, so they are removed once,
            // after the steps of all files have run on them.
            sessionManager.RemoveTable(FILE_CATEGORY.AUDIOVOICE, 5);
            sessionManager.RemoveTable(FILE_CATEGORY.AUDIOVOICE, 6);
            sessionManager.RemoveTable(FILE_CATEGORY.AUDIOVOICE, 18);
            sessionManager.RemoveTable(FILE_CATEGORY.GLOBAL, 7);

            return ret;

        }


        /// <summary>
        /// Moves EVS entries from static table 24 to dynamic table 23. A table-24 entry that passes
        /// the test below is removed and written to table 23 once for each dynamic module ID that
        /// getFsidList lists for its (primary 0, primary 1) pair, under a rewritten key. Returns
        /// false only when reading the property map or the table-24 primary indices throws, and
        /// then nothing is changed.
        /// </summary>
        public static bool MigrateEVSDataToDynamicTable(IACDBFileManager acdbFilePro)
        {
            bool ret = true;
            // Key positions: index 6 of the rewritten table-23 key receives UInt32.MaxValue, and
            // indices 2 to 4 of the table-24 key are compared in the test below.
            int MODULE_ID_IDX_IN_LIST = 6;
            int hwacc_pp_KEYINDEX = 2;
            int TX_DEV_ID_KEYINDEX = 3;
            int RX_DEV_ID_KEYINDEX = 4;

            List<PrimaryIndices> primaryIndices = new List<PrimaryIndices>();
            List<SecondaryIndices> subindices = null;
            bool getIndicesSucess = true;

            uint MVS_TOPO = 70499;
            uint A2DP_DEV_ID = 0x04;
            List<uint> EVS_modules = new List<uint> { 21, 22, 23 };

            // Per-call cache of device pair to dynamic module IDs already in table 23, so
            // getDynamicModulesList scans table 23 at most once per pair.
            Dictionary<DevPair, List<uint>> devPairFsIdMapping = new Dictionary<DevPair, List<uint>>();
            // Device pair to dynamic module IDs from the devices' property data; unlike the cache
            // above it is filled completely before the loop.
            Dictionary<DevPair, List<uint>> devPairFsIdsMapping = null;


            try
            {
                // Both reads share one try, so a throw from either sets getIndicesSucess false and
                // no table is read or written.
                devPairFsIdsMapping = getFsidList(acdbFilePro);
                acdbFilePro.GetPrimeIndicesList(24, out primaryIndices);

            }
            catch
            {
                getIndicesSucess = false;
            }
            if (getIndicesSucess)
            {
                foreach (PrimaryIndices primaryIndex in primaryIndices)
                {
                    subindices = new List<SecondaryIndices>();

                    // A null secondary list skips this primary index.
                    acdbFilePro.GetSecondaryIndicesList(24, primaryIndex, out subindices);

                    if (subindices != null)
                    {
                        foreach (SecondaryIndices secondaryIncdices in subindices)
                        {
                            List<uint> fssIdList = null;
                            byte[] payload = null;
                            // DevPair keys here are built as (primary index 0, primary index 1).
                            // getFsidList builds its keys in the same (tx device, rx device)
                            // order, so the lookup below matches.
                            DevPair p = new DevPair(primaryIndex.IdxValueList[0], primaryIndex.IdxValueList[1]);
                            if (devPairFsIdMapping.ContainsKey(p))
                            {
                                fssIdList = devPairFsIdMapping[p];
                            }
                            else
                            {
                                // The result is cached even when empty; an empty list makes the
                                // last condition false for every key of this pair.
                                fssIdList = getDynamicModulesList(acdbFilePro, primaryIndex.IdxValueList[0], primaryIndex.IdxValueList[1]);
                                devPairFsIdMapping.Add(p, fssIdList);
                            }
                            // The entry moves only if index 2 holds MVS_TOPO, index 3 holds
                            // A2DP_DEV_ID (4), index 4 is 21, 22 or 23, and the second-to-last
                            // value is one of the IDs getDynamicModulesList found for this pair.
                            if (secondaryIncdices.IdxValueList[hwacc_pp_KEYINDEX] == MVS_TOPO
                                && secondaryIncdices.IdxValueList[TX_DEV_ID_KEYINDEX] == A2DP_DEV_ID
                                && EVS_modules.Contains(secondaryIncdices.IdxValueList[RX_DEV_ID_KEYINDEX])
                                && fssIdList.Contains(secondaryIncdices.IdxValueList[secondaryIncdices.IdxValueList.Count - 2]))
                            {
                                // An entry whose payload comes back null stays in table 24.
                                acdbFilePro.GetCalData(24, primaryIndex, secondaryIncdices, out payload);
                                if (payload != null)
                                {
                                    // The table-24 entry is removed before any copy is written,
                                    // and every copy gets the same payload bytes.
                                    acdbFilePro.RemoveCalData(24, primaryIndex, secondaryIncdices);

                                    // This lookup uses getFsidList's map, not the cache: the cache
                                    // decides whether the entry moves, the property map decides
                                    // how many table-23 copies are made.
                                    List<uint> devDynamicData = devPairFsIdsMapping[new DevPair(primaryIndex.IdxValueList[0], primaryIndex.IdxValueList[1])];
                                    foreach (uint dynamicfssId in devDynamicData)
                                    {
                                        // Rewrites the key for table 23: index 0 becomes the
                                        // dynamic ID, index 1 is dropped so old indices 2 to 6
                                        // shift to 1 to 5, and UInt32.MaxValue is inserted at 6,
                                        // keeping the length. For example [p, q, 70499, 4, 22, 29,
                                        // 0, m, r] with dynamic ID f becomes [f, 70499, 4, 22, 29,
                                        // 0, MaxValue, m, r].
                                        List<uint> withoutDynamicpostlist = new List<uint>(secondaryIncdices.IdxValueList);
                                        withoutDynamicpostlist[hwacc_pp_KEYINDEX - 2] = dynamicfssId;
                                        withoutDynamicpostlist.RemoveAt(hwacc_pp_KEYINDEX - 1);
                                        withoutDynamicpostlist.Insert(MODULE_ID_IDX_IN_LIST, UInt32.MaxValue);// for commman module should not change
                                        SecondaryIndices secIdx = new SecondaryIndices(withoutDynamicpostlist.ToArray());
                                        // Written under the same primary index as the removed
                                        // table-24 entry.
                                        acdbFilePro.SetCalData(23, primaryIndex, secIdx, payload, true);

                                    }
                                }

                            }
                        }
                    }
                }
            }
            else
            {
                ret = false;
            }
            return ret;
        }
        /// <summary>
        /// Collects the second-to-last values of table-23 keys whose primary index is (txDevID,
        /// rxDevID) and whose index 6 holds UInt32.MaxValue, each value once and in the order first
        /// seen. The whole table is scanned for every call, and a throw while reading the primary
        /// indices gives an empty list.
        /// </summary>
        public static List<uint> getDynamicModulesList(IACDBFileManager acdbFilePro, uint txDevID, uint rxDevID)
        {
            List<uint> retlist = new List<uint>();
            bool getIndicesSucess = true;

            List<PrimaryIndices> primaryDIndices = new List<PrimaryIndices>();
            List<SecondaryIndices> subindices = null;

            int MODULE_ID_IDX_IN_LIST = 6;

            try
            {
                acdbFilePro.GetPrimeIndicesList(23, out primaryDIndices);

            }
            catch
            {
                getIndicesSucess = false;
            }


            if (getIndicesSucess)
            {
                foreach (PrimaryIndices primaryIndex in primaryDIndices)
                {
                    subindices = new List<SecondaryIndices>();

                    acdbFilePro.GetSecondaryIndicesList(23, primaryIndex, out subindices);

                    if (subindices != null)
                    {
                        foreach (SecondaryIndices secondaryIncdices in subindices)
                        {
                            if (primaryIndex.IdxValueList[0] == txDevID
                                && primaryIndex.IdxValueList[1] == rxDevID
                                && secondaryIncdices.IdxValueList[MODULE_ID_IDX_IN_LIST] == UInt32.MaxValue
                                && retlist.Contains(secondaryIncdices.IdxValueList[secondaryIncdices.IdxValueList.Count - 2]) == false)
                            {
                                retlist.Add(secondaryIncdices.IdxValueList[secondaryIncdices.IdxValueList.Count - 2]);
                            }

                        }
                    }
                }
            }
            return retlist;

        }

        /// <summary>
        /// Builds, for each device of the file that has the dynamic-module-IDs property, a map from
        /// (tx device, this device) to the module IDs listed for that tx device. The payload is
        /// read as 32-bit fields in machine byte order: a count of tx devices, then for each one
        /// its ID, a count of module IDs and that many IDs.
        /// </summary>
        public static Dictionary<DevPair, List<uint>> getFsidList(IACDBFileManager acdbFilePro)
        {
            // Size in bytes of one field; every count, device ID and module ID takes one field.
            int KEYLEN = 4; //Sizeof(int) = 4 bytes

            Dictionary<DevPair, List<uint>> retDict = new Dictionary<DevPair, List<uint>>();
            List<DeviceProperties> devProps = null;
            acdbFilePro.GetAllDeviceInfo(out devProps);
            byte[] payload = null;
            foreach (DeviceProperties dProp in devProps)
            {
                uint rx_devId = dProp.DeviceId;
              
                PropertyData propData = dProp.GetPropertyData((uint)ACDBFileManagerPropIDEnum.PROP_ID_FLUENCE_DYNAMIC_MODULE_IDS_LIST);
                if (propData != null)
                {
                    // For example a payload of the five fields 1, 7, 2, 40, 41 gives one tx device
                    // 7 with modules 40 and 41, so the map gains (7, this device) with [40, 41]
                    // and offset ends at 20.
                    payload = propData.GeneratePayload();

                    if (payload != null)
                    {
                        int offset = 0;

                        int[] numTxDevIds = new int[1];

                        // Buffer.BlockCopy copies raw bytes; a count that reaches past the end of
                        // the payload makes it throw ArgumentException.
                        System.Buffer.BlockCopy(payload, offset, numTxDevIds, 0, KEYLEN);
                        offset += KEYLEN;

                        for (int iter1 = 0; iter1 < numTxDevIds[0]; iter1++)
                        {

                            int[] tx_devId = new int[1];

                            System.Buffer.BlockCopy(payload, offset, tx_devId, 0, KEYLEN);
                            offset += KEYLEN;
                            int[] numDynamicModuleIds = new int[1];

                            System.Buffer.BlockCopy(payload, offset, numDynamicModuleIds, 0, KEYLEN);
                            offset += KEYLEN;

                            uint[] dynamicModuleIds = new uint[numDynamicModuleIds[0]];
                            System.Buffer.BlockCopy(payload, offset, dynamicModuleIds, 0, KEYLEN * numDynamicModuleIds[0]);
                            offset += KEYLEN * numDynamicModuleIds[0];

                            DevPair p = new DevPair((uint)tx_devId[0], rx_devId);
                            // Add throws if the same tx device appears twice in one device's
                            // payload, since the rx part of the key is the same.
                            retDict.Add(p, new List<uint>(dynamicModuleIds));

                        }


                    }
                }
            }
            return retDict;
        }








        /// <summary>
        /// Copies every table-25 entry whose key starts with 70499 or 70498 and has 15 at index 1
        /// to two new keys identical except for 18 and then 19 at index 1, with the same payload.
        /// It returns an empty string, and GetPrimeIndicesList is not wrapped in a try, so a throw
        /// there leaves the method.
        /// </summary>
        public static string addVocStreamTableNewCominations(IACDBFileManager acdbFilePro)
        {
            string summary = "";

            List<PrimaryIndices> primaryIndices;
            List<SecondaryIndices> subindices = null;
            acdbFilePro.GetPrimeIndicesList(25, out primaryIndices);

            foreach (PrimaryIndices primaryIndex in primaryIndices)
            {
                subindices = new List<SecondaryIndices>();

                acdbFilePro.GetSecondaryIndicesList(25, primaryIndex, out subindices);

                if (subindices != null)
                {
                    foreach (SecondaryIndices secondaryIncdices in subindices)
                    {
                        if (secondaryIncdices.IdxValueList[0] == 70499 || secondaryIncdices.IdxValueList[0] == 70498)
                        {
                            if (
                                secondaryIncdices.IdxValueList[1] == 15)
                            {
                                // The key values are copied into newKey, which both writes below
                                // use with index 1 set to 18 and then 19.
                                uint[] newKey = new uint[secondaryIncdices.IdxValueList.Count];
                                uint[] keyTemp = new uint[secondaryIncdices.IdxValueList.Count];

                                secondaryIncdices.IdxValueList.CopyTo(keyTemp, 0);

                                Array.Copy(keyTemp, newKey, newKey.Length);

                                byte[] payload = null;

                                // The payload is read once and written under both new keys.
                                acdbFilePro.GetCalData(25, primaryIndex, secondaryIncdices, out payload);

                                newKey[1] = 18;
                                SecondaryIndices newSecIdx = new SecondaryIndices(newKey);
                                acdbFilePro.SetCalData(25, primaryIndex, newSecIdx, payload, true);

                                newKey[1] = 19;
                                newSecIdx = new SecondaryIndices(newKey);
                                acdbFilePro.SetCalData(25, primaryIndex, newSecIdx, payload, true);
                            }
                        }
                    }
                }
            }

            return summary;
        }

        /// <summary>
        /// Removes from table tblID every entry whose key ends with AUDPROC_ID followed by
        /// AUDPROC_PARAM_ID_ENABLE_HIGH_THD_RESAMPLER. An empty or unreadable primary list ends
        /// with an empty summary. A failed removal adds an error line and stops only that primary
        /// index's keys; later primary indices still run, and the success line depends on the last
        /// removal attempted.
        /// </summary>
        public static string removeResamplerEnableParam(IACDBFileManager acdbFilePro, uint tblID)
        {
            string retSummary = "";

            bool getIndicesSucess = true;
            bool sucess = false;

            string errSummary = "";

            List<PrimaryIndices> primaryDIndices = new List<PrimaryIndices>();
            List<SecondaryIndices> subindices = null;
            try
            {
                acdbFilePro.GetPrimeIndicesList(tblID, out primaryDIndices);
                // Only a non-null list with zero entries clears the flag here; a throw clears it
                // in the catch.
                if (primaryDIndices != null && primaryDIndices.Count == 0)
                {
                    getIndicesSucess = false;
                }
            }
            catch
            {
                getIndicesSucess = false;

            }

            if (getIndicesSucess)
            {
                foreach (PrimaryIndices primaryIndex in primaryDIndices)
                {
                    subindices = new List<SecondaryIndices>();
                    acdbFilePro.GetSecondaryIndicesList(tblID, primaryIndex, out subindices);
                    if (subindices != null)
                    {

                        foreach (SecondaryIndices secondaryIncdices in subindices)
                        {

                            if (secondaryIncdices.IdxValueList[secondaryIncdices.IdxValueList.Count - 2] == (uint)AUDIO_ADSPMODULES.AUDPROC_ID &&
                                secondaryIncdices.IdxValueList[secondaryIncdices.IdxValueList.Count - 1] == (uint)AUDIO_ADSPMODULES.AUDPROC_PARAM_ID_ENABLE_HIGH_THD_RESAMPLER)
                            {
                                if (acdbFilePro.RemoveCalData(tblID, primaryIndex, secondaryIncdices) != QSM_RESULT.SUCCESS)
                                {
                                    retSummary = retSummary + "Error: " + errSummary + "\\par ";
                                    sucess = false;
                                    // break leaves only the key loop of this primary index.
                                    break;
                                }
                                else
                                {
                                    sucess = true;
                                }
                            }
                        }
                    }
                }
            }

            if (sucess == true)
            {
                retSummary += "--> Removed AUDPROC_PARAM_ID_ENABLE_HIGH_THD_RESAMPLER  param from Audproc/Audstream table \\par ";
            }
            return retSummary;
        }

        /// <summary>
        /// Upgrades VOICE_PARAM_AVC_RVE_V2 payloads in two passes: table 5 keys whose last value is
        /// the parameter ID, then table 24 keys ending with VOICEPROC_TOPOLOGY_COMMON_ID and the
        /// parameter ID. For each match a default payload is built by the system default data
        /// library from key values 0, 1 and 4, and everything after its first 4 bytes is
        /// overwritten with the old payload from offset 4.
        /// </summary>
        public static string updateRVEVersion(IACDBFileManager acdbFilePro, Dictionary<uint, uint> devTopoDictionary)
        {
            string retSummary = "";

            bool getIndicesSucess = true;

            string errSummary = "";

            List<PrimaryIndices> primaryDIndices = new List<PrimaryIndices>();
            List<SecondaryIndices> subindices = null;
            try
            {
                acdbFilePro.GetPrimeIndicesList(5, out primaryDIndices);
                if (primaryDIndices != null && primaryDIndices.Count == 0)
                {
                    getIndicesSucess = false;
                }
            }
            catch
            {
                getIndicesSucess = false;

            }
            bool sucess = true;
            if (getIndicesSucess)
            {
                // A new repository is created for each pass; payloadSize receives the size
                // reported by the library.
                ISystemDefaultDataRepository sysDefRepo = new SystemDefaultDataRepository();
                uint payloadSize = 0;
                foreach (PrimaryIndices primaryIndex in primaryDIndices)
                {
                    subindices = new List<SecondaryIndices>();
                    acdbFilePro.GetSecondaryIndicesList(5, primaryIndex, out subindices);
                    if (subindices != null)
                    {

                        foreach (SecondaryIndices secondaryIncdices in subindices)
                        {

                            if (secondaryIncdices.IdxValueList[secondaryIncdices.IdxValueList.Count - 1] ==
                                (uint)AUDIO_ADSPMODULES.VOICE_PARAM_AVC_RVE_V2)
                            {
                                errSummary = "";

                                byte[] payload = null;
                                acdbFilePro.GetCalData(5, primaryIndex, secondaryIncdices, out payload);
                                // Apart from key values 0, 1 and 4, every argument is fixed: TX
                                // direction, 16 kHz rates, invalid device categories and dual-mic
                                // mode, and the common voice topology ID.
                                object obj = sysDefRepo.get_voc_system_default_data_payload(out payloadSize, (uint)AUDIO_ADSPMODULES.VOICE_PARAM_AVC_RVE_V2,
                                (uint)ACDBStoragePayloadSchemaIDEnum.VOCODER_ENCODER_MODE_ACDB2_9_0,
                                (SYSDEF_VOCPROC_SAMPLERATE)VOCPROC_SAMPLERATE.VOCPROC_SAMPLERATE_16000, //temporarily adding 16kHZ because avc/rve is single sample rate.
                                SYSDEF_DIRECTION.TX, (uint)VocProcessorCalDataSampleRate.SR_16k, 1,
                                SYSDEF_DEVICE_CATEGORY.DEVICE_CATEGORY_INVALID, SYSDEF_DEVICE_CATEGORY.DEVICE_CATEGORY_INVALID, SYSDEF_DUAL_MIC_DEVICE_MODE.DUAL_MIC_DEVICE_INVALID,
                                SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_NONE, SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_NONE, 0, secondaryIncdices.IdxValueList[0], secondaryIncdices.IdxValueList[1],
                                secondaryIncdices.IdxValueList[4], (uint)AUDIO_ADSPMODULES.VOICEPROC_TOPOLOGY_COMMON_ID, 0);
                                byte[] newPayload = (byte[])obj;
                                // For example a 20-byte old payload and a 20-byte default give
                                // bytes 0 to 3 from the default and bytes 4 to 19 from the old
                                // payload. Array.Copy throws if the default is shorter than the
                                // old payload.
                                Array.Copy(payload, 4, newPayload, 4, payload.Length - 4);
                                if (acdbFilePro.SetCalData(5, primaryIndex, secondaryIncdices, newPayload, false) != QSM_RESULT.SUCCESS)
                                {
                                    retSummary = retSummary + "Error: " + errSummary + "\\par ";
                                    sucess = false;
                                    // break ends only this primary index's key loop; later primary
                                    // indices still run, but sucess stays false for this pass.
                                    break;
                                }
                            }

                        }
                    }
                }
                if (sucess == true)
                {
                    retSummary += "--> Upgraded VOICE_PARAM_AVC_RVE_V2 Param in vocproc table\\par ";
                }
            }
            retSummary = "";
            // The second pass repeats the steps on table 24 with its own index-list check, so a
            // missing or empty table 24 skips only this pass.
            getIndicesSucess = true;

            try
            {
                acdbFilePro.GetPrimeIndicesList(24, out primaryDIndices);
                if (primaryDIndices != null && primaryDIndices.Count == 0)
                {
                    getIndicesSucess = false;
                }
            }
            catch
            {
                getIndicesSucess = false;

            }
            sucess = true;
            if (getIndicesSucess)
            {
                ISystemDefaultDataRepository sysDefRepo = new SystemDefaultDataRepository();
                uint payloadSize = 0;
                foreach (PrimaryIndices primaryIndex in primaryDIndices)
                {
                    subindices = new List<SecondaryIndices>();
                    acdbFilePro.GetSecondaryIndicesList(24, primaryIndex, out subindices);
                    if (subindices != null)
                    {

                        foreach (SecondaryIndices secondaryIncdices in subindices)
                        {
                            if (secondaryIncdices.IdxValueList[secondaryIncdices.IdxValueList.Count - 2] == (uint)AUDIO_ADSPMODULES.VOICEPROC_TOPOLOGY_COMMON_ID &&
                                secondaryIncdices.IdxValueList[secondaryIncdices.IdxValueList.Count - 1] == (uint)AUDIO_ADSPMODULES.VOICE_PARAM_AVC_RVE_V2)
                            {
                                errSummary = "";
                                byte[] payload = null;
                                acdbFilePro.GetCalData(24, primaryIndex, secondaryIncdices, out payload);
                                object obj = sysDefRepo.get_voc_system_default_data_payload(out payloadSize, (uint)AUDIO_ADSPMODULES.VOICE_PARAM_AVC_RVE_V2,
                               (uint)ACDBStoragePayloadSchemaIDEnum.VOCODER_ENCODER_MODE_ACDB2_9_0,
                               (SYSDEF_VOCPROC_SAMPLERATE)VOCPROC_SAMPLERATE.VOCPROC_SAMPLERATE_16000, //temporarily adding 16kHZ because avc/rve is single sample rate.
                               SYSDEF_DIRECTION.TX, (uint)VocProcessorCalDataSampleRate.SR_16k, 1,
                               SYSDEF_DEVICE_CATEGORY.DEVICE_CATEGORY_INVALID, SYSDEF_DEVICE_CATEGORY.DEVICE_CATEGORY_INVALID, SYSDEF_DUAL_MIC_DEVICE_MODE.DUAL_MIC_DEVICE_INVALID,
                               SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_NONE, SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_NONE, 0, secondaryIncdices.IdxValueList[0], secondaryIncdices.IdxValueList[1],
                               secondaryIncdices.IdxValueList[4], (uint)AUDIO_ADSPMODULES.VOICEPROC_TOPOLOGY_COMMON_ID, 0);
                                byte[] newPayload = (byte[])obj;
                                Array.Copy(payload, 4, newPayload, 4, payload.Length - 4);
                                if (acdbFilePro.SetCalData(24, primaryIndex, secondaryIncdices, newPayload, false) != QSM_RESULT.SUCCESS)
                                {
                                    retSummary = retSummary + "Error: " + errSummary + "\\par ";
                                    sucess = false;
                                    break;
                                }
                            }

                        }
                    }
                }
                if (sucess == true)
                {
                    retSummary += "--> Upgraded VOICE_PARAM_AVC_RVE_V2 Param in VOCPROCSTATIC table\\par ";
                }
            }
            return retSummary;
        }

        /// <summary>
        /// Adds table-23 keys by copying existing entries. A source entry has 70495, 0, 2, 4, 0 at
        /// key indices 1 to 5. If index 6 holds UInt32.MaxValue, an RX module (second-to-last
        /// value) gets VSP200_Dynamic (8 rows) and any other gets VSP200_Dynamic_Copp (15 rows);
        /// any other index 6 gets VP200_Dynamic_EC_LEC_COPP (26 rows). The summary line is returned
        /// whether or not a source matched, and GetPrimeIndicesList is not in a try.
        /// </summary>
        public static string addDynamicTableNewCominations(IQACTSessionManager sessionManager, IACDBFileManager acdbFilePro, Dictionary<uint, bool> moduleTypeMapping)
        {
            string summary = "";

            List<PrimaryIndices> primaryIndices = new List<PrimaryIndices>();
            List<SecondaryIndices> subindices = null;

            // Each row holds the five values written into key indices 1 to 5 of one copy, so every
            // matching source gains one entry per row.
            uint[,] VSP200_Dynamic =
                new uint[,] {
              {70499, 4, 21, 27, 0},
              {70499, 4, 22, 29, 0},
              {70499, 4, 22, 30, 0},
              {70499, 4, 23, 32, 0},
              {70499, 4, 23, 33, 0},
              {70499, 4, 23, 34, 0},
              {70499, 2, 24, 36, 0},
              {70499, 1,  7, 38, 0},
            };
            uint[,] VSP200_Dynamic_Copp =
                new uint[,] {
              {70499, 4, 21, 27, 0},
              {70499, 4, 22, 29, 0},
              {70499, 4, 22, 30, 0},
              {70499, 4, 23, 32, 0},
              {70499, 4, 23, 33, 0},
              {70499, 4, 23, 34, 0},
              {70499, 2, 24, 36, 0},
              {70499, 2, 24, 37, 3},
              {70499, 1,  7, 14, 2},
              {70499, 1,  7, 14, 3},
              {70499, 1,  7, 14, 4},
              {70499, 1,  7,  9, 0},
              {70499, 1,  7, 10, 1},
              {70499, 1,  7, 10, 3},
              {70499, 1,  7, 10, 4},
            };
            uint[,] VP200_Dynamic_EC_LEC_COPP =
                new uint[,] {
              {70498, 3, 18,  0, 0},
              {70498, 3, 19,  0, 0},
              {70499, 3, 18,  0, 0},
              {70499, 3, 19,  0, 0},
              {70499, 4, 20,  0, 0},
              {70499, 4, 21, 26, 0},
              {70499, 4, 21, 27, 0},
              {70499, 4, 22, 28, 0},
              {70499, 4, 22, 29, 0},
              {70499, 4, 22, 30, 0},
              {70499, 4, 23, 31, 0},
              {70499, 4, 23, 32, 0},
              {70499, 4, 23, 33, 0},
              {70499, 4, 23, 34, 0},
              {70499, 2, 24, 35, 0},
              {70499, 2, 24, 36, 0},
              {70499, 2, 24, 37, 3},
              {70499, 1, 13,  0, 0},
              {70499, 1,  7,  8, 0},
              {70499, 1,  7, 14, 2},
              {70499, 1,  7, 14, 3},
              {70499, 1,  7, 14, 4},
              {70499, 1,  7,  9, 0},
              {70499, 1,  7, 10, 1},
              {70499, 1,  7, 10, 3},
              {70499, 1,  7, 10, 4},
            };

            acdbFilePro.GetPrimeIndicesList(23, out primaryIndices);


            foreach (PrimaryIndices primaryIndex in primaryIndices)
            {
                subindices = new List<SecondaryIndices>();

                acdbFilePro.GetSecondaryIndicesList(23, primaryIndex, out subindices);

                if (subindices != null)
                {
                    foreach (SecondaryIndices secondaryIncdices in subindices)
                    {
                        //check for only first module and do new combiinations
                        if (secondaryIncdices.IdxValueList[1] == 70495
                            && secondaryIncdices.IdxValueList[2] == 0
                            && secondaryIncdices.IdxValueList[3] == 2
                            && secondaryIncdices.IdxValueList[4] == 4
                            && secondaryIncdices.IdxValueList[5] == 0)
                        {//we need to get whther the module is rx/tx to add it in proper rx/tx previlidges.   
                            uint[,] retCombin = null;
                            bool txRx;
                            // The cache is keyed by module ID; on a miss the session manager is
                            // asked, RX is stored as true and any other direction as false, and
                            // later files and the static step reuse the stored value.
                            if (moduleTypeMapping.ContainsKey(secondaryIncdices.IdxValueList[secondaryIncdices.IdxValueList.Count - 2]))
                            {//check if dictionary has it
                                txRx = moduleTypeMapping[secondaryIncdices.IdxValueList[secondaryIncdices.IdxValueList.Count - 2]];
                            }
                            else
                            {//if not get it from all the modules list.
                                DIRECTION dir;
                                sessionManager.GetADSPModuleDirection(secondaryIncdices.IdxValueList[secondaryIncdices.IdxValueList.Count - 2], out dir);
                                if (dir == DIRECTION.RX)
                                {
                                    txRx = true;
                                }
                                else
                                {
                                    txRx = false;
                                }
                                moduleTypeMapping.Add(secondaryIncdices.IdxValueList[secondaryIncdices.IdxValueList.Count - 2], txRx);
                            }

                            // UInt32.MaxValue at index 6 is the same marker
                            // MigrateEVSDataToDynamicTable inserts and getDynamicModulesList
                            // checks.
                            if (secondaryIncdices.IdxValueList[6] == uint.MaxValue)
                            {
                                if (txRx)
                                {
                                    retCombin = VSP200_Dynamic;
                                }
                                else
                                { retCombin = VSP200_Dynamic_Copp; }
                            }
                            else
                            {
                                retCombin = VP200_Dynamic_EC_LEC_COPP;
                            }
                            // The copies are written under the same primary index as the source
                            // entry.
                            addNewCombinations(acdbFilePro, 23, primaryIndex, secondaryIncdices, retCombin);

                        }

                    }
                }
            }

            summary += "--> Added EVS support in VOCPROCDYNAMIC table.\\par ";
            return summary;


        }


        /// <summary>
        /// Writes one entry per row of combinations into tableID under primaryindices, each a copy
        /// of the source key with five consecutive values replaced from the row, starting at index
        /// 1 for table 23 and index 2 for any other table. Each entry gets the source payload, read
        /// again for every row. Returns true in every case.
        /// </summary>
        public static bool addNewCombinations(IACDBFileManager acdbFilePro
            , uint tableID
            , PrimaryIndices primaryindices
            , SecondaryIndices secondaryincdices
            , uint[,] combinations)
        {
            bool ret = true;
            int CMD_KEY_INDEX = 2;

            if (tableID == 23)
            {
                CMD_KEY_INDEX = 1;
            }



            // Length of a two-dimensional array counts all elements, so Length / 5 is the row
            // count for five-column rows: an 8 by 5 array has Length 40 and gives 8 rows.
            for (int comi = 0; comi < combinations.Length / 5; comi++)
            {
                int i = 0;

                uint[] newKey = new uint[secondaryincdices.IdxValueList.Count];
                uint[] keyTemp = new uint[secondaryincdices.IdxValueList.Count];

                secondaryincdices.IdxValueList.CopyTo(keyTemp, 0);

                Array.Copy(keyTemp, newKey, newKey.Length);

                // For table 24 the row {70499, 4, 21, 27, 0} lands at indices 2 to 6, for table 23
                // at 1 to 5; a key shorter than CMD_KEY_INDEX + 5 makes these writes throw.
                newKey[CMD_KEY_INDEX] = combinations[comi, i++];
                newKey[CMD_KEY_INDEX + 1] = combinations[comi, i++];
                newKey[CMD_KEY_INDEX + 2] = combinations[comi, i++];
                newKey[CMD_KEY_INDEX + 3] = combinations[comi, i++];
                newKey[CMD_KEY_INDEX + 4] = combinations[comi, i++];

                byte[] payload = null;
                acdbFilePro.GetCalData(tableID, primaryindices, secondaryincdices, out payload);
                SecondaryIndices newSecIdx = new SecondaryIndices(newKey);
                acdbFilePro.SetCalData(tableID, primaryindices, newSecIdx, payload, true);

            }


            return ret;
        }





        /// <summary>
        /// Adds clock-voting entries to the voice control table. In each primary index the first
        /// secondary key sets the reference: every key whose last two values equal the first key's
        /// is copied to a key ending in CLOCK_VOTING_iid then CLOCK_VOTING_MODULE_ID, holding the
        /// library's default payload. The first key matches itself, so each non-empty primary index
        /// gains at least one entry.
        /// </summary>
        public static string AddClockVotingData(IACDBFileManager acdbFilePro)
        {
            List<PrimaryIndices> primaryIndices = new List<PrimaryIndices>();
            List<SecondaryIndices> subindices = null;
            string summary = "";
            ISystemDefaultDataRepository SDARepo = null;
            uint modKey = 0;
            uint iid = 1;
            uint CLOCK_VOTING_MODULE_ID = 0x0001319D;
            uint CLOCK_VOTING_iid = 0x0001319C;
            object sys_def_gen = new object();

            SDARepo = new SystemDefaultDataRepository();
            // The default payload is fetched once, before any table is read, and the same bytes
            // are written under every new key; iid 1 is passed to the library while the keys use
            // CLOCK_VOTING_iid.
            sys_def_gen = SDARepo.get_legacy_system_default_data_payload(out modKey, CLOCK_VOTING_MODULE_ID, iid);

            uint txorRx = 0;
            uint LL = 0;
            try
            {
                // A throw is swallowed; the loop then runs over whatever primaryIndices holds, the
                // empty list created above if nothing was written.
                acdbFilePro.GetPrimeIndicesList((uint)TABLE_CATEGORY.TABLE_VOICE_CONTROL, out primaryIndices);
            }
            catch
            {

            }
            bool sucess = true;
            foreach (PrimaryIndices primaryIndex in primaryIndices)
            {
                subindices = new List<SecondaryIndices>();

                acdbFilePro.GetSecondaryIndicesList((uint)TABLE_CATEGORY.TABLE_VOICE_CONTROL, primaryIndex, out subindices);

                if (subindices != null)
                {
                    foreach (SecondaryIndices secondaryIndices in subindices)
                    {
                        // Reads subindices[0], not the current key, so LL and txorRx are the same
                        // for every key of this primary index.
                        int idKeyarrayLocation = subindices[0].IdxValueList.Count;
                        txorRx = subindices[0].IdxValueList[idKeyarrayLocation - 1];
                        LL = subindices[0].IdxValueList[idKeyarrayLocation - 2];


                        if (secondaryIndices.IdxValueList[secondaryIndices.IdxValueList.Count - 2] == LL
                            && secondaryIndices.IdxValueList[secondaryIndices.IdxValueList.Count - 1] == txorRx)

                        {
                            string errorSummary = "";
                            List<uint> newSecInd =
                                    new List<uint>(secondaryIndices.IdxValueList);

                            // For a key [a, b, LL, t] the new key is [a, b, 0x0001319C,
                            // 0x0001319D]: last value CLOCK_VOTING_MODULE_ID, second-to-last
                            // CLOCK_VOTING_iid.
                            newSecInd[newSecInd.Count - 1] = CLOCK_VOTING_MODULE_ID;
                            newSecInd[newSecInd.Count - 2] = CLOCK_VOTING_iid;

                            SecondaryIndices newSecIdx = new SecondaryIndices(newSecInd.ToArray());
                            byte[] data = (byte[])sys_def_gen;

                            if (acdbFilePro.SetCalData((uint)TABLE_CATEGORY.TABLE_VOICE_CONTROL, primaryIndex, newSecIdx, data, true) != QSM_RESULT.SUCCESS)
                            {

                                summary = summary + "Error: " + errorSummary + "\\par ";
                                sucess = false;
                                // break ends only this primary index's keys; sucess is never set
                                // back to true, so no later primary index adds the success line.
                                break;
                            }
                        }
                    }
                }
                // While no write has failed, the success line is appended once per primary index,
                // so three primary indices give it three times.
                if (sucess == true)
                {
                    summary = summary + "--> Added Voice Clock Voting support \\par \\par ";
                }

            }
            return summary;
        }


        /// <summary>
        /// Adds table-24 keys by copying existing entries. A source entry has 70498, 3, 16, 0, 0 at
        /// key indices 2 to 6; its module's direction (second-to-last value, cached in
        /// moduleTypeMapping) picks VSP200_Static for RX and VSP200_Static_Copp otherwise, and each
        /// of the 22 rows replaces indices 2 to 6 in one copy. The summary line is returned whether
        /// or not any source matched.
        /// </summary>
        public static string addStaticTableNewCominations(IQACTSessionManager sessionManager, IACDBFileManager acdbFilePro, Dictionary<uint, bool> moduleTypeMapping)
        {
            string summary = "";

            List<PrimaryIndices> primaryIndices = new List<PrimaryIndices>();
            List<SecondaryIndices> subindices = null;
            uint[,] VSP200_Static =
                new uint[,] {
              {70498, 3, 18,  0, 0},
              {70498, 3, 19,  0, 0},
              {70499, 3, 18,  0, 0},
              {70499, 3, 19,  0, 0},
              {70499, 4, 20,  0, 0},
              {70499, 4, 21,  0, 0},
              {70499, 4, 22,  0, 0},
              {70499, 4, 23,  0, 0},
              {70499, 4, 21, 26, 0},
              {70499, 4, 21, 27, 0},
              {70499, 4, 22, 28, 0},
              {70499, 4, 22, 29, 0},
              {70499, 4, 22, 30, 0},
              {70499, 4, 23, 31, 0},
              {70499, 4, 23, 32, 0},
              {70499, 4, 23, 33, 0},
              {70499, 4, 23, 34, 0},
              {70499, 2, 24,  0, 0},
              {70499, 2, 24, 35, 0},
              {70499, 1, 13,  0, 0},
              {70499, 1,  7,  0, 0},
              {70499, 1,  7,  8, 0},
        };
            uint[,] VSP200_Static_Copp =
                new uint[,] {
              {70498, 3, 18,  0, 0},
              {70498, 3, 19,  0, 0},
              {70499, 3, 18,  0, 0},
              {70499, 3, 19,  0, 0},
              {70499, 4, 20,  0, 0},
              {70499, 4, 21,  0, 0},
              {70499, 4, 22,  0, 0},
              {70499, 4, 23,  0, 0},
              {70499, 4, 21, 26, 0},
              {70499, 4, 21, 27, 0},
              {70499, 4, 22, 28, 0},
              {70499, 4, 22, 29, 0},
              {70499, 4, 22, 30, 0},
              {70499, 4, 23, 31, 0},
              {70499, 4, 23, 32, 0},
              {70499, 4, 23, 33, 0},
              {70499, 4, 23, 34, 0},
              {70499, 2, 24,  0, 0},
              {70499, 2, 24, 35, 0},
              {70499, 1, 13,  0, 0},
              {70499, 1,  7,  0, 0},
              {70499, 1,  7,  8, 0},
            };
            acdbFilePro.GetPrimeIndicesList(24, out primaryIndices);
            foreach (PrimaryIndices primaryIndex in primaryIndices)
            {
                subindices = new List<SecondaryIndices>();

                acdbFilePro.GetSecondaryIndicesList(24, primaryIndex, out subindices);

                if (subindices != null)
                {
                    foreach (SecondaryIndices secondaryIncdices in subindices)
                    {
                        uint[,] retCombin = null;
                        if (secondaryIncdices.IdxValueList[2] == 70498
                            && secondaryIncdices.IdxValueList[3] == 3
                            && secondaryIncdices.IdxValueList[4] == 16
                            && secondaryIncdices.IdxValueList[5] == 0
                            && secondaryIncdices.IdxValueList[6] == 0)
                        {
                            bool txRx;
                            if (moduleTypeMapping.ContainsKey(secondaryIncdices.IdxValueList[secondaryIncdices.IdxValueList.Count - 2]))
                            {
                                txRx = moduleTypeMapping[secondaryIncdices.IdxValueList[secondaryIncdices.IdxValueList.Count - 2]];
                            }
                            else
                            {
                                DIRECTION dir;
                                sessionManager.GetADSPModuleDirection(secondaryIncdices.IdxValueList[secondaryIncdices.IdxValueList.Count - 2], out dir);
                                if (dir == DIRECTION.RX)
                                {
                                    txRx = true;
                                }
                                else
                                {
                                    txRx = false;
                                }

                                moduleTypeMapping.Add(secondaryIncdices.IdxValueList[secondaryIncdices.IdxValueList.Count - 2], txRx);
                            }
                            if (txRx)
                            {
                                retCombin = VSP200_Static;
                            }
                            else
                            {
                                retCombin = VSP200_Static_Copp;
                            }
                            addNewCombinations(acdbFilePro, 24, primaryIndex, secondaryIncdices, retCombin);


                        }

                    }
                }
            }
            summary = summary + "--> Added EVS support in VOCPROCSTATIC table.\\par ";

            return summary;


        }


        /// <summary>
        /// Workspace edits made once per conversion: the TX_VOICE_FPECNS_QM module is replaced in
        /// the ADSP list by a TX_VOICE_FLUENCE_PROV2 block, topology versions are set from a
        /// topology-ID-to-value map, the workspace version ID is set to "4" and AB view IDs are
        /// removed from topologies. Only the replacement result shapes the returned text.
        /// </summary>
        public static string UpdateModuleVersion(IQACTSessionManager sessionManager)
        {

            String rStr = "";

            XmlDocument moduleListDoc = new XmlDocument();
            // "0x{0, 8:X8}" pads to eight upper-case hex digits, so 0x00010F17 is written as
            // ID="0x00010F17".
            moduleListDoc.LoadXml("<Block name=\"TX_VOICE_FLUENCE_PROV2\" ID=\"" + String.Format("0x{0, 8:X8}", TX_VOICE_FLUENCE_PROV2) + "\" type=\"TX\"/>");

            QSMResult result = new QSMResult();
            // FirstChild of a document loaded from one element is that Block element.
            result = sessionManager.ReplaceModule(DSP_TYPE.ADSP, TX_VOICE_FPECNS_QM, moduleListDoc.FirstChild);


            if (result.Code == QSM_RESULT.SUCCESS)
            {
                rStr += "Input: Workspace file \\par ";
                rStr += "\\par ";
            }
            else
            {
                rStr += "Failed to replace modules in Workspace file. \\par";

            }
            // Keys are topology IDs; 0x00010F75 and 0x00010F87 equal VOICE_TX_QuadMicFluence and
            // VOICE_TX_QM_FLUENCE_PROV2, and VOICE_RX_Default_V3 is given 2 again by
            // AddsupportforAUDIO_EANS_V2. Add throws on a repeated key, so each ID may appear only
            // once.
            Dictionary<uint, uint> topoLatencyLookup = new Dictionary<uint, uint>();

            topoLatencyLookup.Add(0x00010F77, 6);
            topoLatencyLookup.Add(0x00010F8A, 2);
            topoLatencyLookup.Add(VOICE_RX_Default_V3, 2);
            topoLatencyLookup.Add(0x00010F71, 2);
            topoLatencyLookup.Add(0x00010F72, 2);
            topoLatencyLookup.Add(0x00010F73, 5);
            topoLatencyLookup.Add(0x00010F74, 3);
            topoLatencyLookup.Add(0x00010F75, 3);
            topoLatencyLookup.Add(0x00010F89, 2);
            topoLatencyLookup.Add(0x00010F87, 2);
            topoLatencyLookup.Add(0x00010F88, 2);
            topoLatencyLookup.Add(0x00010F86, 2);

            sessionManager.UpdateTopologyVersion(topoLatencyLookup);
            // These two calls run whether or not the module replacement succeeded.
            sessionManager.UpdateWSPVersionID("4");

            sessionManager.RemoveABViewIDInTopologies();

            return rStr;

        }

        /// <summary>
        /// Adds five ADSP modules from one BLOCK_LIST document, then the VOICE_RX_Default_V3
        /// topology built from fifteen Block elements, sets that topology's value to 2 and removes
        /// topology 0x00010F75. Each of the three steps adds either a success or a failure line to
        /// the returned text.
        /// </summary>
        public static string AddsupportforAUDIO_EANS_V2(IQACTSessionManager sessionManager)
        {
            String rStr = "";
            string dispStr;
            QSMResult result = new QSMResult();

            XmlDocument dummyDoc = new XmlDocument();

            // Types are BOTH or RX except RX_VOICE_MBDRC_V2, which has no type attribute;
            // RX_VOICE_FNS_V2 and RX_VOICE_MBDRC_V2 carry dynamicModule="true".
            dummyDoc.LoadXml("<BLOCK_LIST><Block name=\"AUDIO_EANS_V2\" ID=\"" + String.Format("0x{0, 8:X8}", AUDIO_EANS_V2) + "\" type=\"BOTH\"/>"
                                            + "<Block name=\"RX_VOICE_FNS_V2\" ID=\"" + String.Format("0x{0, 8:X8}", RX_VOICE_FNS_V2) + "\" type=\"RX\" dynamicModule=\"true\"/>"
                                            + "<Block name=\"RX_GAIN\" ID=\"" + String.Format("0x{0, 8:X8}", RX_GAIN) + "\" version=\"0\" type=\"RX\" />"
                                            + "<Block name=\"RX_VOICE_MBDRC_V2\" ID=\"" + String.Format("0x{0, 8:X8}", RX_VOICE_MBDRC_V2) + "\" dynamicModule = \"true\"/>"
                                            + "<Block name=\"VSS_MODULE_CLOCK_CONTROL\" ID=\"" + String.Format("0x{0, 8:X8}", VSS_MODULE_CLOCK_CONTROL) + "\" version=\"0\" type=\"BOTH\" />"
                                        + "</BLOCK_LIST>");

            // Removing everything from the document while iterating over its child nodes can cut
            // the loop short, so this is left as it is. Every AddModule result counts; the summary
            // reports a failure if any module was not added.
            bool allAdded = true;
            foreach (XmlNode item in dummyDoc.FirstChild)
            {
                dummyDoc.RemoveAll();
                result = sessionManager.AddModule(DSP_TYPE.ADSP, item);
                allAdded &= result.Code == QSM_RESULT.SUCCESS;
            }

            if (allAdded)
            {
                dispStr = "Added support for AUDIO_EANS_V2 and RX_VOICE_FNS_V2.";

                rStr += "Input: Workspace file \\par ";
                rStr += dispStr;
                rStr += "\\par ";
            }
            else
            {
                rStr += "Failed to add modules in Workspace file. \\par";
            }

            // LoadXml replaces the document with the single TOPOLOGY element, whose fifteen Block
            // children list the topology's modules in order.
            dummyDoc.RemoveAll();
            dummyDoc.LoadXml("<TOPOLOGY name=\"VOICE_RX_Default_V3\" ID=\"" + String.Format("0x{0, 8:X8}", VOICE_RX_Default_V3) + "\" type=\"RX\">"
                            + "<Block name =\"RX_GAIN\" ID=\"" + String.Format("0x{0, 8:X8}", RX_GAIN) + "\"/>"
                            + "<Block name =\"RX_VOICE_FNS_V2\" ID=\"" + String.Format("0x{0, 8:X8}", RX_VOICE_FNS_V2) + "\" dynamicModule=\"true\"/>"
                            + "<Block name =\"RX_VOICE_WV_V2\" ID=\"" + String.Format("0x{0, 8:X8}", RX_VOICE_WV_V2) + "\"/>"
                            + "<Block name =\"RX_VOICE_WV\" ID=\"" + String.Format("0x{0, 8:X8}", RX_VOICE_WV) + "\"/>"
                            + "<Block name =\"RX_VOICE_AIG\" ID=\"" + String.Format("0x{0, 8:X8}", RX_VOICE_AIG) + "\" gain_dependant=\"Yes\" inBasicView=\"true\"/>"
                            + "<Block name =\"RX_VOICE_DRC\" ID=\"" + String.Format("0x{0, 8:X8}", RX_VOICE_DRC) + "\" gain_dependant=\"Yes\" inBasicView=\"true\"/>"
                            + "<Block name =\"RX_VOICE_FIR\" ID=\"" + String.Format("0x{0, 8:X8}", RX_VOICE_FIR) + "\" gain_dependant=\"Yes\"/>"
                            + "<Block name =\"RX_VOICE_IIR\" ID=\"" + String.Format("0x{0, 8:X8}", RX_VOICE_IIR) + "\" gain_dependant=\"Yes\" inBasicView=\"true\"/>"
                            + "<Block name =\"RX_VOICE_VOL\" ID=\"" + String.Format("0x{0, 8:X8}", RX_VOICE_VOL) + "\" gain_dependant=\"Yes\" inBasicView=\"true\"/>"
                            + "<Block name =\"RX_VOICE_AVC_RVE\" ID=\"" + String.Format("0x{0, 8:X8}", RX_VOICE_AVC_RVE) + "\"/>"                            
                            + "<Block name =\"RX_VOICE_DEC_GAIN\" ID=\"" + String.Format("0x{0, 8:X8}", RX_VOICE_DEC_GAIN) + "\" inBasicView=\"true\"/>"
                            + "<Block name =\"RX_VOICE_PBE\" ID=\"" + String.Format("0x{0, 8:X8}", RX_VOICE_PBE) + "\"/>"
                            + "<Block name =\"RX_VOICE_HPF\" ID=\"" + String.Format("0x{0, 8:X8}", RX_VOICE_HPF) + "\" />"
                            + "<Block name =\"RX_VOICE_MBDRC_V2\" ID=\"" + String.Format("0x{0, 8:X8}", RX_VOICE_MBDRC_V2) + "\" dynamicModule = \"true\"/>"
                            + "<Block name =\"RX_VOICE_SPKR_GAIN\" ID=\"" + String.Format("0x{0, 8:X8}", RX_VOICE_SPKR_GAIN) + "\" inBasicView=\"true\"/>"
                            + "</TOPOLOGY>");
            result = sessionManager.AddNewTopology(dummyDoc.FirstChild, AREA.AFE_TX);



            if (result.Code == QSM_RESULT.SUCCESS)
            {
                dispStr = "Added support for VOICE_RX_Default_V3.";

                rStr += "Input: Workspace file \\par ";
                rStr += dispStr;
                rStr += "\\par ";
            }
            else
            {
                rStr += "Failed to add  support for VOICE_RX_Default_V3 topology. \\par";
            }


            // One dictionary serves twice: first as the version map for VOICE_RX_Default_V3, then
            // cleared and given 0x00010F75, which equals VOICE_TX_QuadMicFluence, for
            // RemoveTopology.
            Dictionary<uint, uint> topoLatencyLookup = new Dictionary<uint, uint>();

            topoLatencyLookup.Add(VOICE_RX_Default_V3, 2);
            sessionManager.UpdateTopologyVersion(topoLatencyLookup);
            topoLatencyLookup.Clear();
            topoLatencyLookup.Add(0x00010F75, 2);
            result = sessionManager.RemoveTopology(topoLatencyLookup);
            if (result.Code == QSM_RESULT.SUCCESS)
            {
                dispStr = "Removed support for VOICE_TX_QuadMicFluence.";
                rStr += "Input: Workspace file \\par ";
                rStr += dispStr;
                rStr += "\\par ";
            }
            else
            {
                rStr += "Failed to remove VOICE_TX_QuadMicFluence topology. \\par";
            }
            return rStr;
        }

        /// <summary>
        /// Rebuilds the AV sync delay property (ID 77549) of each device so it holds one (rate,
        /// delay) pair per supported sample rate. Corrected devices get the rebuilt list written
        /// back and are named in a first section; others are named in a second section once
        /// errSummary holds text, and errSummary is a single string shared by every device of the
        /// loop.
        /// </summary>
        public static string CorrectAVSyncDelayData(IACDBFileManager acdbFilePro)
        {
            string errSummary = "";
            string failedSummary = "";
            string correctedSummary = "";
            List<DeviceProperties> devProps = null;
            acdbFilePro.GetAllDeviceInfo(out devProps);
            foreach (DeviceProperties dProp in devProps)
            {
                uint devId = dProp.DeviceId;
                // The device's supported rates set both the count in the rebuilt payload and which
                // existing pairs are kept.
                List<uint> supportedSampleRates = dProp.GetSupportedSampleRates();
                byte[] avSyncPayload = null;
                byte[] correctedPayload = null;
                PropertyData propData = dProp.GetPropertyData(77549);
                // The payload is a 32-bit count followed by that many (rate, delay) pairs of
                // 32-bit values in machine byte order; count 2 with (48000, 10) and (16000, 5) is
                // 20 bytes.
                avSyncPayload = propData.GeneratePayload();
                // The call is given a copy, so supportedSampleRates still holds all of the
                // device's supported rates afterwards.
                bool corrected = GetCorrectedAVSyncData(acdbFilePro, dProp, devId, avSyncPayload, new List<uint>(supportedSampleRates), out correctedPayload, ref errSummary);
                if (corrected)
                {
                    AVSyncDelayList delayList = new AVSyncDelayList();
                    // Only the pairs written are read: a missing rate gets none without codec info.
                    for (int iter = 0; iter < (correctedPayload.Length - 4) / 8; iter++)
                    {
                        // Each (rate, delay) pair of correctedPayload follows its 4-byte count.
                        int offset = 4 + iter * 8;
                        AVSyncDelay delay = new AVSyncDelay(BitConverter.ToUInt32(correctedPayload, offset), BitConverter.ToUInt32(correctedPayload, offset + 4));
                        delayList.Add(delay);
                    }
                    // The property is replaced only when the helper returned true; otherwise the
                    // device keeps its data.
                    dProp.SetPropertyData(77549, delayList);
                    // The summary uses RTF control words: \cf1 and \cf3 select colour table
                    // entries and \par ends a paragraph; the heading is added before the first
                    // corrected device only.
                    if (correctedSummary == "")
                    {
                        correctedSummary += "\\cf1 ";
                        correctedSummary += "--> Corrected AV sync delay data for following the devices: \\par ";
                    }
                    correctedSummary += "\\cf1 ";
                    correctedSummary = correctedSummary + dProp.GetDeviceName() + "\\par ";
                }
                else if (errSummary != "")
                {
                    if (failedSummary == "")
                    {
                        failedSummary += "\\cf3 ";
                        failedSummary += "--> Not able to correct AV sync delay data for following the devices: \\par ";
                        failedSummary += "\\cf1 ";
                    }
                    failedSummary += "\\cf3 ";
                    failedSummary = failedSummary + dProp.GetDeviceName() + "\\par ";
                    failedSummary += "\\cf1 ";
                }
            }
            // The two sections are joined by a paragraph break even when either is empty.
            return correctedSummary + "\\par " + failedSummary;
        }

        /// <summary>
        /// Builds a new AV sync payload from the current one and the supported rates. Pairs whose
        /// rate is still in samplerateList are kept in order, each rate once; others are dropped.
        /// Rates left without a pair get a default from the system default data library. Returns
        /// true when a pair was dropped or a default was added, false when neither happened or a
        /// default could not be obtained.
        /// </summary>
        public static bool GetCorrectedAVSyncData(IACDBFileManager acdbFilePro, DeviceProperties devprop, uint devID, byte[] payload, List<uint> samplerateList, out byte[] newPayload, ref string summary)
        {
            bool ret = false;
            // Preallocated so the out value is set on every path; the early false return leaves it
            // zero-filled at 4 + 8 times the supported-rate count, and the normal path replaces it
            // with the built bytes.
            newPayload = new byte[4 + 8 * samplerateList.Count];
            List<byte> payloadBytes = new List<byte>();
            int offset = 0;
            // The count is the number of supported rates passed in, taken before any rate leaves
            // the list; for three supported rates it is 3.
            payloadBytes.AddRange(BitConverter.GetBytes((uint)samplerateList.Count));
            int numEntries = BitConverter.ToInt32(payload, offset);
            offset += 4;
            for (int iter = 0; iter < numEntries; iter++)
            {
                uint sampleRate = BitConverter.ToUInt32(payload, offset);
                offset += 4;
                uint delay = BitConverter.ToUInt32(payload, offset);
                offset += 4;
                // For supported rates [8000, 16000, 48000] and pairs (16000, 5), (44100, 7), the
                // first pair is kept and 16000 leaves the list, the second is dropped and sets
                // ret; 8000 and 48000 then need defaults. A repeated rate is dropped the second
                // time, since it has already left the list.
                if (samplerateList.Contains(sampleRate))
                {
                    payloadBytes.AddRange(BitConverter.GetBytes(sampleRate));
                    // Matched rates are removed from the list passed in, so after this loop
                    // samplerateList holds only the rates that had no entry.
                    samplerateList.Remove(sampleRate);
                    payloadBytes.AddRange(BitConverter.GetBytes(delay));
                }
                else
                {
                    ret = true;
                }
            }

            if (samplerateList.Count > 0)
            {
                // directionMask is the numeric value of the device's DIRECTION, turned into the
                // library's enum by GetDirectionMaskEnumForSysdefLibrary.
                DIRECTION direction = devprop.GetDirection();
                uint directionMask = (uint)direction;
                ISystemDefaultDataRepository sysDefRepo = new SystemDefaultDataRepository();
                string codecName = "";
                ReadOnlyCollection<CodecProperties> codecProps = null;
                acdbFilePro.GetAllCodecInfo(out codecProps);
                if (codecProps != null && codecProps.Count > 0)
                {
                    // Only the first codec the file reports is used for every default.
                    codecName = codecProps[0].GetCodecName();
                    foreach (uint sampleRate in samplerateList)
                    {
                        // The rate is appended before the library is asked, so when dataSize is 0
                        // the method returns false and the partly built bytes are discarded.
                        payloadBytes.AddRange(BitConverter.GetBytes(sampleRate));
                        object sysDefData = new object();
                        uint dataSize = 0;
                        uint[] reserved = new uint[8];
                        // Direction, device category, sample rate and codec type come through the
                        // mapping helpers below; the category depends on the file, not on the
                        // device, and the remaining arguments are fixed.
                        sysDefData = sysDefRepo.get_codec_system_default_data(out dataSize, 77549, 0,
                            GetDirectionMaskEnumForSysdefLibrary(directionMask), 0, GetDevType(acdbFilePro),
                            SYSDEF_DUAL_MIC_DEVICE_MODE.DUAL_MIC_DEVICE_INVALID, SYSDEF_APPTYPE.APPTYPE_INVALID,
                            GetSampleRateEnumForSysdefLibrary(sampleRate), 0, GetCodecTypeEnumForSysdefLibrary(codecName), 0, 0, ref reserved);
                        if (dataSize > 0)
                        {
                            byte[] defaultData = (byte[])sysDefData;
                            payloadBytes.AddRange(defaultData);
                        }
                        else
                        {
                            summary = summary + "AVSync data is not valid and not able to correct it. \r\n";
                            return false;
                        }
                        ret = true;
                    }
                }
            }
            newPayload = payloadBytes.ToArray();
            return ret;
        }

        /// <summary>
        /// Maps the file's device category to the library's category; General maps to
        /// DEVICE_CATEGORY_USB and any unlisted category to DEVICE_CATEGORY_INVALID.
        /// </summary>
        public static SYSDEF_DEVICE_CATEGORY GetDevType(IACDBFileManager acdbFilePro)
        {
            SYSDEF_DEVICE_CATEGORY devType;
            switch (acdbFilePro.FileInfo.DeviceCategory)
            {
                case DeviceCategoryInfo.Bluetooth:
                    devType = SYSDEF_DEVICE_CATEGORY.DEVICE_CATEGORY_BT;
                    break;
                case DeviceCategoryInfo.Handset:
                    devType = SYSDEF_DEVICE_CATEGORY.DEVICE_CATEGORY_HANDSET;
                    break;
                case DeviceCategoryInfo.Headset:
                    devType = SYSDEF_DEVICE_CATEGORY.DEVICE_CATEGORY_HEADSET;
                    break;
                case DeviceCategoryInfo.Speaker:
                    devType = SYSDEF_DEVICE_CATEGORY.DEVICE_CATEGORY_SPEAKER;
                    break;
                case DeviceCategoryInfo.General:
                    devType = SYSDEF_DEVICE_CATEGORY.DEVICE_CATEGORY_USB;
                    break;
                default:
                    devType = SYSDEF_DEVICE_CATEGORY.DEVICE_CATEGORY_INVALID;
                    break;
            }
            return devType;
        }

        /// <summary>
        /// Maps the numeric value of a DIRECTION cast to uint: 1 gives TX, 2 gives DIRECTION_RX,
        /// and any other value, such as 0 or 3, gives DIRECTION_INVALID.
        /// </summary>
        public static SYSDEF_DIRECTION GetDirectionMaskEnumForSysdefLibrary(uint mask)
        {
            SYSDEF_DIRECTION direction = SYSDEF_DIRECTION.DIRECTION_INVALID;
            if (mask == 1)
            {
                direction = SYSDEF_DIRECTION.TX;
            }
            else if (mask == 2)
            {
                direction = SYSDEF_DIRECTION.DIRECTION_RX;
            }
            else
            {
                direction = SYSDEF_DIRECTION.DIRECTION_INVALID;
            }
            return direction;
        }

        /// <summary>
        /// Matches by substring in the order listed and returns the first hit, so a name holding
        /// two of these strings gets the earlier one. string.Contains compares ordinally and is
        /// case-sensitive; one entry matches without the ".1.0" suffix the others require, and an
        /// unmatched name gives CODEC_TYPE_INVALID.
        /// </summary>
        public static SYSDEF_CODEC_TYPE GetCodecTypeEnumForSysdefLibrary(string codec_type)
        {
            SYSDEF_CODEC_TYPE codecType = SYSDEF_CODEC_TYPE.CODEC_TYPE_INVALID;
            if (codec_type.Contains("WCD9302.1.0"))
            {
                codecType = SYSDEF_CODEC_TYPE.CODEC_TYPE_WCD9302;
            }
            else if (codec_type.Contains("WCD9306.1.0"))
            {
                codecType = SYSDEF_CODEC_TYPE.CODEC_TYPE_WCD9306;
            }
            else if (codec_type.Contains("MSM8X10.1.0"))
            {
                codecType = SYSDEF_CODEC_TYPE.CODEC_TYPE_MSM8X10;
            }
            else if (codec_type.Contains("WCD9320"))
            {
                codecType = SYSDEF_CODEC_TYPE.CODEC_TYPE_WCD9320;
            }
            else if (codec_type.Contains("MSM8x16.1.0"))
            {
                codecType = SYSDEF_CODEC_TYPE.CODEC_TYPE_MSM8X16;
            }
            else if (codec_type.Contains("WCD9330.1.0"))
            {
                codecType = SYSDEF_CODEC_TYPE.CODEC_TYPE_WCD9330;
            }
            else if (codec_type.Contains("WCD9335.1.0"))
            {
                codecType = SYSDEF_CODEC_TYPE.CODEC_TYPE_WCD9335;
            }
            else if (codec_type.Contains("WCD9326.1.0"))
            {
                codecType = SYSDEF_CODEC_TYPE.CODEC_TYPE_WCD9326;
            }
            return codecType;
        }

        /// <summary>
        /// Exact-value mapping of ten sample rates in Hz; any other value, such as 22050, gives
        /// SYSDEF_SAMPLERATE_NONE.
        /// </summary>
        public static SYSDEF_SAMPLERATE GetSampleRateEnumForSysdefLibrary(uint sr)
        {
            SYSDEF_SAMPLERATE sampleRate = SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_NONE;
            if (8000 == sr)
            {
                sampleRate = SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_8000;
            }
            else if (16000 == sr)
            {
                sampleRate = SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_16000;
            }
            else if (48000 == sr)
            {
                sampleRate = SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_48000;
            }
            else if (11025 == sr)
            {
                sampleRate = SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_11025;
            }
            else if (12000 == sr)
            {
                sampleRate = SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_12000;
            }
            else if (24000 == sr)
            {
                sampleRate = SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_24000;
            }
            else if (32000 == sr)
            {
                sampleRate = SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_32000;
            }
            else if (44100 == sr)
            {
                sampleRate = SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_44100;
            }
            else if (96000 == sr)
            {
                sampleRate = SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_96000;
            }
            else if (192000 == sr)
            {
                sampleRate = SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_192000;
            }
            return sampleRate;
        }

        /// <summary>
        /// Module replaced in the workspace by UpdateModuleVersion; public static fields like this
        /// one can be read and assigned from outside the class, while the const fields are private
        /// to it.
        /// </summary>
        public static uint TX_VOICE_FPECNS_QM = 0x00010F08;
        /// <summary>
        /// AUDIO_EANS_V2 and the RX constants below supply the ID attributes of the Block elements
        /// built in AddsupportforAUDIO_EANS_V2.
        /// </summary>
        const uint AUDIO_EANS_V2 = 0x0001091F;
        /// <summary>
        /// ID written into the replacement Block element by UpdateModuleVersion.
        /// </summary>
        public static uint TX_VOICE_FLUENCE_PROV2 = 0x00010F17;
        const uint RX_GAIN = 0x00010F20;
        const uint RX_VOICE_FNS_V2 = 0x00010F24;
        const uint RX_VOICE_WV_V2 = 0x00010F1A;
        const uint RX_VOICE_WV = 0x00010EE2;
        const uint RX_VOICE_AIG = 0x00010EFF;
        const uint RX_VOICE_DRC = 0x00010EF2;
        const uint RX_VOICE_FIR = 0x00010EEA;
        const uint RX_VOICE_IIR = 0x00010EE8;
        const uint RX_VOICE_VOL = 0x00010EF5;
        const uint RX_VOICE_AVC_RVE = 0x00010EE4;
        const uint RX_VOICE_DEC_GAIN = 0x00010EFA;
        const uint RX_VOICE_PBE = 0x00010EE5;
        const uint RX_VOICE_HPF = 0x00010F12;
        const uint RX_VOICE_MBDRC_V2 = 0x00010F23;
        const uint RX_VOICE_SPKR_GAIN = 0x00010EF9;

        /// <summary>
        /// Same value as the 0x00010F87 key given 2 in UpdateModuleVersion's topology map.
        /// </summary>
        public static uint VOICE_TX_QM_FLUENCE_PROV2 = 0x00010F87;

        /// <summary>
        /// Same value as the key given 3 in UpdateModuleVersion and passed to RemoveTopology in
        /// AddsupportforAUDIO_EANS_V2.
        /// </summary>
        public static uint VOICE_TX_QuadMicFluence = 0x00010F75;

        /// <summary>
        /// ID of the topology added by AddsupportforAUDIO_EANS_V2; it is a key in both topology
        /// version maps.
        /// </summary>
        const uint VOICE_RX_Default_V3 = 0x00010F8B;

        /// <summary>
        /// Same value as CLOCK_VOTING_iid in AddClockVotingData, so the module added to the
        /// workspace and the second-to-last key value of the clock-voting entries agree.
        /// </summary>
        const uint VSS_MODULE_CLOCK_CONTROL = 0x0001319C;

    }
}
