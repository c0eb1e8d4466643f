/*
 * Upgrades a set of calibration database files from version 9.0.3 to 9.0.4 through an
 * `IQACTSessionManager` and its per-file managers. `ConvertVers` drives the run in a fixed order.
 * It may first correct five module version definitions when the workspace's SWP name contains
 * "MSM8998". It then registers one new module, and for each global-category file it writes
 * generated default payloads for the parameter `VOICE_PARAM_MUTE_DET_ID`. Only after that does it
 * stamp every file with the target version. Each step appends to the `ConversionSummary` text,
 * using `\par` markers as line breaks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.Xml;
using SystemDefaultDataUtilityInterOp;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using ResourcesLibrary;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    /// <summary>
    /// Converter for exactly one version step. `FromVersion` and `ToVersion` are filled in by the
    /// constructor, and the conversion work lives in `ConvertVers` and the two static helpers it
    /// calls.
    /// </summary>
    class Convert_9_0_3_to_9_0_4 : ACDBConverter
    {
        /// <summary>
        /// Parameter ID for every payload generated in `MuteDetectionUpdates`. It is passed to each
        /// default-data call, and it also replaces the last element of each copied index list, so
        /// the new data is stored beside the matched entry under this parameter ID.
        /// </summary>
        const int VOICE_PARAM_MUTE_DET_ID = 0x00010E82;

        /// <summary>
        /// Fixes the source and target versions at 9.0.3 and 9.0.4, then calls `GenerateSummary`
        /// only after both are assigned.
        /// </summary>
        public Convert_9_0_3_to_9_0_4()
        {
            FromVersion.Major = 9;
            FromVersion.Minor = 0;
            FromVersion.Revision = 3;

            ToVersion.Major = 9;
            ToVersion.Minor = 0;
            ToVersion.Revision = 4;

            GenerateSummary();
        }

        /// <summary>
        /// Runs the whole conversion against the session. The return value comes only from the
        /// module addition step. The version-definition correction reports success only through the
        /// summary text, and mute detection reports only through its returned string.
        /// </summary>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool retVal = true;
            List<IACDBFileManager> mgrs;
            // The list of file managers is used twice: its first entry supplies the version info
            // that is carried forward, and every entry is later revisited to update and restamp
            // it.
            sessionManager.GetACDBFileManagers(out mgrs);

            // Both values start empty or null and are only filled from the first manager when the
            // list is non-empty. The empty string makes the "MSM8998" check below false in that
            // case.
            string oldSWPName = "";
            IACDBVersionInfo oldVersionInfo = null;
            if (mgrs.Count > 0)
            {
                oldVersionInfo = mgrs[0].FileInfo.VersionInfo;
                oldSWPName = oldVersionInfo.SWPName;
            }

            // The block version correction applies only when the SWP name read from the first file
            // manager contains "MSM8998"; other workspaces skip straight to adding the module.
            if (oldSWPName.Contains("MSM8998"))
            {
                QSMResult res = new QSMResult();

                XmlDocument blockUpdateList = new XmlDocument();
                // Five `Block` elements, each giving a name, a hex `ID` string, a target `version`
                // and a `type`. Each element is handed whole to `UpdateModuleVersion`, together
                // with its parsed ID.
                blockUpdateList.LoadXml("<BLOCK_LIST><Block name=\"TX_VOICE_FV5ECNS_SM\" ID=\"0x00010F09\" version=\"7\" type=\"TX\" /><Block name=\"TX_VOICE_FV5ECNS_DM\" ID=\"0x00010F0A\" version=\"8\" type=\"TX\" /><Block name=\"TX_VOICE_FLUENCE_PROV2\" ID=\"0x00010F17\" version=\"4\" type=\"TX\" /><Block name=\"TX_VOICE_DM_FV5_BROADSIDE\" ID=\"0x00010F18\" version=\"4\" type=\"TX\" /><Block name=\"TX_VOICE_SMECNS_V2\" ID=\"0x00010F1F\" version=\"2\" type=\"TX\" /></BLOCK_LIST>");

                // Iterates the children of the `BLOCK_LIST` root. `res` is overwritten on every
                // pass, so only the outcome of the last block's update is kept.
                foreach (XmlNode dataBlock in blockUpdateList.FirstChild)
                {
                    // The `ID` attribute is a hex string such as "0x00010F09", converted to a
                    // `uint` before the call. The boolean passed is `false` for every block.
                    res = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(dataBlock.Attributes["ID"].Value), dataBlock, false);
                }

                // Success is judged from the last `UpdateModuleVersion` result only. On a
                // non-success code nothing is written to the summary and the conversion continues.
                if (res.Code == QSM_RESULT.SUCCESS)
                {
                    string newTxt = "--> Corrected FV6 block version definitions \\par ";
                    ConversionSummary += "Input: Workspace file \\par ";
                    ConversionSummary += newTxt;
                    ConversionSummary += "\\par ";
                }
            }

            string modsAdded = "";
            // Overwrites the initial `true`, so the method's final return value reflects only
            // whether the module was added. The summary text from that step is collected in
            // `modsAdded` and appended right after.
            retVal = AddsupportforLEC_Module(sessionManager, ref modsAdded);
            ConversionSummary += modsAdded;

            // The new version info keeps the old SWP name, codec name and `CplInfo` from the first
            // file, and only takes the major, minor and revision numbers from `ToVersion`.
            AcdbVersionInfo avi = new AcdbVersionInfo(oldSWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, oldVersionInfo.CodecName, oldVersionInfo.CplInfo);

            // For each manager, mute detection runs before `SetSoftwareVersionInfo`, so its data
            // is written while the file still carries its old version info. Non-global files only
            // get their version info updated.
            foreach (IACDBFileManager mgr in mgrs)
            {
                if (mgr.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                {
                    // `MuteDetectionUpdates` returns either an empty string, a success line or an
                    // error line, and that text is appended to the summary directly.
                    ConversionSummary += MuteDetectionUpdates(mgr);
                }
                mgr.SetSoftwareVersionInfo(avi);
            }
            return retVal;
        }

        // Function to add support for LEC module in all ACDB files
        public static bool AddsupportforLEC_Module(IQACTSessionManager sessionManager, ref string ConSummary)
        {
            string newTxt;
            // Holds the result of the last `AddModule` call. With exactly one `Block` element in
            // the list below, that is the only call made.
            QSMResult res = new QSMResult();

            XmlDocument blockUpdateList = new XmlDocument();
            // One `Block` element with `ID` "0x00010926", version 0 and type "BOTH", passed as an
            // XML node to `AddModule`.
            blockUpdateList.LoadXml("<BLOCK_LIST><Block name=\"AUDPROC_MODULE_ID_LEC\" ID=\"0x00010926\" version=\"0\" type=\"BOTH\"/></BLOCK_LIST>");

            foreach (XmlNode dataBlock in blockUpdateList.FirstChild)
            {
                // Clears the document while the foreach over its root's children is running. The
                // node already taken is still passed to `AddModule` on the next line.
                blockUpdateList.RemoveAll();
                res = sessionManager.AddModule(DSP_TYPE.ADSP, dataBlock);
            }
            // On success, appends an input line and a result line to `ConSummary`, each ending in
            // a `\par` marker, and returns `true`.
            if (res.Code == QSM_RESULT.SUCCESS)
            {
                newTxt = "Added support for LEC module";
                ConSummary += "Input: Workspace file \\par ";
                ConSummary += newTxt;
                ConSummary += "\\par ";
            }
            else
            {
                // On failure, appends a single failure line to `ConSummary` and returns `false`,
                // which `ConvertVers` then returns as its own result.
                ConSummary += "Failed to add modules in Workspace file. \\par";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Walks three index tables of one file, numbered 24, 5 and 1 in the calls, in that order.
        /// Each table is scanned for entries whose second-to-last index value is one of five block
        /// IDs and whose last index value is 0x00010E00. For each match it asks the system default
        /// data repository for a payload built from that entry's index values and the file's device
        /// category. A non-empty payload is stored under a copy of the entry's indices, with the
        /// last value replaced by `VOICE_PARAM_MUTE_DET_ID`. The return value is an empty string
        /// when nothing was written, a success line otherwise, or an error line from the first
        /// failed write.
        /// </summary>
        public static string MuteDetectionUpdates(IACDBFileManager acdbFilePro)
        {
            // Accumulates the text returned to the caller; it stays empty unless a write succeeds
            // or fails.
            String strStatus = "";
            // Retrieve and save list of Tx path for Voice Processing IID.
            ISystemDefaultDataRepository iSysData = null;

            // `out_size` is reset by every default-data call. A value of 0 means no payload is
            // available for that entry, and nothing is written.
            uint out_size = 0x00;
            // Passed unchanged as the `nap_id` argument to every default-data call in all three
            // passes.
            uint nap_id = 1;
            iSysData = new SystemDefaultDataRepositoryClass();
            // These variables are declared once for the whole method and reused across entries and
            // passes, so a value set for one entry can carry into the next when a later entry does
            // not reassign it.
            SYSDEF_SAMPLERATE out_txRate = 0;
            SYSDEF_SAMPLERATE out_rxRate = 0;
            // `dir` stays 0 through the whole first pass. It is only assigned inside the second
            // pass, and the third pass passes an explicit direction instead.
            SYSDEF_DIRECTION dir = 0;

            SYSDEF_DEVICE_CATEGORY devCat = 0x00;
            // Set to `true` after any successful write, in any pass. It controls whether the
            // success line is appended at the end.
            bool saveChanges = false;

            // Maps the file's device category onto the repository's category enum. The
            // speaker-phone test used in every branch below depends only on this mapping.
            switch (acdbFilePro.FileInfo.DeviceCategory)
            {
                case DeviceCategoryInfo.Speaker:
                    devCat = SYSDEF_DEVICE_CATEGORY.SPEAKER_PHONE;
                    break;

                case DeviceCategoryInfo.Headset:
                    // The `Headset` case maps to the enum member spelled `HEANDSET`. That member
                    // is neither `SPEAKER_PHONE` nor `HANDSET`, so headset files take the
                    // non-speaker (`HANDSET`, `MODE_ENDFIRE`) calls below.
                    devCat = SYSDEF_DEVICE_CATEGORY.HEANDSET;
                    break;

                case DeviceCategoryInfo.Handset:
                    devCat = SYSDEF_DEVICE_CATEGORY.HANDSET;
                    break;

                case DeviceCategoryInfo.Bluetooth:
                    // Bluetooth files map to `AUTO_HFK`, and like every non-speaker category they
                    // take the `HANDSET`/`MODE_ENDFIRE` calls below.
                    devCat = SYSDEF_DEVICE_CATEGORY.AUTO_HFK;
                    break;


                // Any other device category maps to `ANY`.
                default:
                    devCat = SYSDEF_DEVICE_CATEGORY.ANY;
                    break;
            }

            bool vpTxPathFileExists = true;
            List<PrimaryIndices> txPrimeVPIndices;
            // First pass: reads the primary indices of table 24, whose secondary index lists are
            // then scanned for matching entries.
            acdbFilePro.GetPrimeIndicesList(24, out txPrimeVPIndices);

            // An empty list marks the table as absent and skips the first pass. The flag is only
            // cleared for a non-null empty list.
            if (txPrimeVPIndices != null && txPrimeVPIndices.Count == 0)
            {
                vpTxPathFileExists = false;
            }

            List<SecondaryIndices> tempSIVoiceProc = null;
            if (vpTxPathFileExists == true)
            {
                QSM_RESULT qsmres = QSM_RESULT.SUCCESS;
                // Reads the secondary indices for each primary index in turn. A null secondary
                // list skips that primary index, and an empty one simply yields no matches.
                foreach (PrimaryIndices pi in txPrimeVPIndices)
                {
                    tempSIVoiceProc = new List<SecondaryIndices>();
                    acdbFilePro.GetSecondaryIndicesList(24, pi, out tempSIVoiceProc);

                    if (tempSIVoiceProc != null)
                    {
                        foreach (SecondaryIndices si in tempSIVoiceProc)
                        {
                            //Voice-Processing: Update data with recommended default values
                            uint blockId = si.IdxValueList[si.IdxValueList.Count - 2];
                            // Only entries for these five block IDs are touched. They are the same
                            // IDs as in the version correction list in `ConvertVers`.
                            if (blockId == 0x00010F18 || blockId == 0x00010F17 || blockId == 0x00010F09 || blockId == 0x00010F0A || blockId == 0x00010F1F)
                            {
                                // Among entries of a matched block, only the one whose last index
                                // value is 0x00010E00 is used as the template. Its copy later gets
                                // that last value replaced.
                                if (si.IdxValueList[si.IdxValueList.Count - 1] == 0x00010E00)
                                {
                                    SYSDEF_VOCPROC_SAMPLERATE rateEnum = SYSDEF_VOCPROC_SAMPLERATE.VOCPROC_SR_48000;

                                    // The rate is chosen from index value 6. The values 1, 6 and
                                    // 13 give 8000, and 15 gives 8000 only when index value 8 is
                                    // 1. Every other value gives 16000. For example, an entry with
                                    // index 6 = 15 and index 8 = 2 gets `VOCPROC_SR_16000`.
                                    if (si.IdxValueList[6] == 1 || si.IdxValueList[6] == 6 || si.IdxValueList[6] == 13)
                                    {
                                        rateEnum = SYSDEF_VOCPROC_SAMPLERATE.VOCPROC_SR_8000;
                                    }
                                    else if ((si.IdxValueList[6] == 15) && (si.IdxValueList[8] == 1))
                                    {
                                        // This branch reads index value 8, so entries reaching it
                                        // must hold at least nine index values.
                                        rateEnum = SYSDEF_VOCPROC_SAMPLERATE.VOCPROC_SR_8000;
                                    }
                                    else
                                    {
                                        rateEnum = SYSDEF_VOCPROC_SAMPLERATE.VOCPROC_SR_16000;
                                    }

                                    // Index values 2 and 3 are cast straight to the repository's
                                    // sample-rate enum. They are passed through as the Tx and Rx
                                    // rates without any check.
                                    out_txRate = (SYSDEF_SAMPLERATE)si.IdxValueList[2];
                                    out_rxRate = (SYSDEF_SAMPLERATE)si.IdxValueList[3];
                                    // This placeholder is always replaced by one of the six calls
                                    // below before it is used.
                                    object my_blob = new object();

                                    // The block ID chooses the first two numeric arguments: 2 for
                                    // 0x00010F18 and 0x00010F0A, 1 for 0x00010F09 and 0x00010F1F,
                                    // and 4 for the only remaining ID, 0x00010F17. Within each
                                    // group, speaker-phone files use `SPEAKER_PHONE` with
                                    // `MODE_BROADSIDE`, and all other categories use `HANDSET`
                                    // with `MODE_ENDFIRE`.
                                    if (blockId == 0x00010F18 || blockId == 0x00010F0A)
                                    {
                                        if (devCat == SYSDEF_DEVICE_CATEGORY.SPEAKER_PHONE)
                                        {
                                            // Index values 0, 1, 4 and 7 of the matched entry are
                                            // passed through as-is, and the last argument is the
                                            // same constant 0x00010F73 in every call of all three
                                            // passes.
                                            my_blob = iSysData.get_voc_system_default_data_payload(out out_size, VOICE_PARAM_MUTE_DET_ID, nap_id,
                                            rateEnum,
                                            dir,
                                            2,
                                            2,
                                            devCat,
                                            SYSDEF_DEVICE_CATEGORY.SPEAKER_PHONE,
                                            SYSDEF_DUAL_MIC_DEVICE_MODE.MODE_BROADSIDE,
                                            out_txRate,
                                            out_rxRate,
                                            0x00,
                                            si.IdxValueList[0],
                                            si.IdxValueList[1],
                                            si.IdxValueList[4],
                                            si.IdxValueList[7],
                                            0x00010F73);
                                        }
                                        else
                                        {
                                            my_blob = iSysData.get_voc_system_default_data_payload(out out_size, VOICE_PARAM_MUTE_DET_ID, nap_id,
                                            rateEnum,
                                            dir,
                                            2,
                                            2,
                                            devCat,
                                            SYSDEF_DEVICE_CATEGORY.HANDSET,
                                            SYSDEF_DUAL_MIC_DEVICE_MODE.MODE_ENDFIRE,
                                            out_txRate,
                                            out_rxRate,
                                            0x00,
                                            si.IdxValueList[0],
                                            si.IdxValueList[1],
                                            si.IdxValueList[4],
                                            si.IdxValueList[7],
                                            0x00010F73);
                                        }
                                    }

                                    else if (blockId == 0x00010F09 || blockId == 0x00010F1F)
                                    {
                                        // Same call shape as the branch above, but with 1 in place
                                        // of 2 for the two numeric arguments.
                                        if (devCat == SYSDEF_DEVICE_CATEGORY.SPEAKER_PHONE)
                                        {
                                            my_blob = iSysData.get_voc_system_default_data_payload(out out_size, VOICE_PARAM_MUTE_DET_ID, nap_id,
                                            rateEnum,
                                            dir,
                                            1,
                                            1,
                                            devCat,
                                            SYSDEF_DEVICE_CATEGORY.SPEAKER_PHONE,
                                            SYSDEF_DUAL_MIC_DEVICE_MODE.MODE_BROADSIDE,
                                            out_txRate,
                                            out_rxRate,
                                            0x00,
                                            si.IdxValueList[0],
                                            si.IdxValueList[1],
                                            si.IdxValueList[4],
                                            si.IdxValueList[7],
                                            0x00010F73);
                                        }
                                        else
                                        {
                                            my_blob = iSysData.get_voc_system_default_data_payload(out out_size, VOICE_PARAM_MUTE_DET_ID, nap_id,
                                            rateEnum,
                                            dir,
                                            1,
                                            1,
                                            devCat,
                                            SYSDEF_DEVICE_CATEGORY.HANDSET,
                                            SYSDEF_DUAL_MIC_DEVICE_MODE.MODE_ENDFIRE,
                                            out_txRate,
                                            out_rxRate,
                                            0x00,
                                            si.IdxValueList[0],
                                            si.IdxValueList[1],
                                            si.IdxValueList[4],
                                            si.IdxValueList[7],
                                            0x00010F73);
                                        }
                                    }

                                    else
                                    {
                                        // Reached only by 0x00010F17, since the other four allowed
                                        // IDs are handled above. The numeric arguments become 4.
                                        if (devCat == SYSDEF_DEVICE_CATEGORY.SPEAKER_PHONE)
                                        {
                                            my_blob = iSysData.get_voc_system_default_data_payload(out out_size, VOICE_PARAM_MUTE_DET_ID, nap_id,
                                            rateEnum,
                                            dir,
                                            4,
                                            4,
                                            devCat,
                                            SYSDEF_DEVICE_CATEGORY.SPEAKER_PHONE,
                                            SYSDEF_DUAL_MIC_DEVICE_MODE.MODE_BROADSIDE,
                                            out_txRate,
                                            out_rxRate,
                                            0x00,
                                            si.IdxValueList[0],
                                            si.IdxValueList[1],
                                            si.IdxValueList[4],
                                            si.IdxValueList[7],
                                            0x00010F73);
                                        }
                                        else
                                        {
                                            my_blob = iSysData.get_voc_system_default_data_payload(out out_size, VOICE_PARAM_MUTE_DET_ID, nap_id,
                                            rateEnum,
                                            dir,
                                            4,
                                            4,
                                            devCat,
                                            SYSDEF_DEVICE_CATEGORY.HANDSET,
                                            SYSDEF_DUAL_MIC_DEVICE_MODE.MODE_ENDFIRE,
                                            out_txRate,
                                            out_rxRate,
                                            0x00,
                                            si.IdxValueList[0],
                                            si.IdxValueList[1],
                                            si.IdxValueList[4],
                                            si.IdxValueList[7],
                                            0x00010F73);
                                        }
                                    }

                                    // The returned object is only cast to `byte[]` when the
                                    // repository reported a non-zero size. A zero-size result
                                    // leaves the file unchanged for this entry.
                                    if (out_size > 0)
                                    {
                                        // Add block ID 
                                        byte[] my_bloby = (byte[])my_blob;
                                        string errMsg = null;
                                        List<uint> idxValues = new List<uint>(si.IdxValueList);
                                        // The copy keeps every index of the matched entry and
                                        // overwrites only the last one. For example, [...,
                                        // 0x00010F18, 0x00010E00] becomes [..., 0x00010F18,
                                        // 0x00010E82], which stores the payload beside the
                                        // template entry rather than over it.
                                        idxValues[idxValues.Count - 1] = VOICE_PARAM_MUTE_DET_ID;
                                        SecondaryIndices saveIdx = new SecondaryIndices(idxValues.ToArray());
                                        // Writes into the same table (24) and the same primary
                                        // index that the template came from, with the final
                                        // argument `true`.
                                        qsmres = acdbFilePro.SetCalData(24, pi, saveIdx, my_bloby, true);
                                        // The first failed write returns at once with an error
                                        // line. Writes already made stay in the file, the
                                        // remaining entries and passes are skipped, and the
                                        // success line is not added.
                                        if (qsmres != QSM_RESULT.SUCCESS)
                                            return strStatus += "Unknown error " + errMsg;
                                        saveChanges = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }


            // Retrieve and save list of Tx path for CVP IID
            bool cvpTxPathFileExists = true;
            List<PrimaryIndices> cvpTxPrimeVOCIndices;
            // Second pass: the same scan over table 5. Here the rate and direction come from
            // different index positions than in the first pass.
            acdbFilePro.GetPrimeIndicesList(5, out cvpTxPrimeVOCIndices);

            // Same rule as the first pass: only a non-null empty list skips this pass.
            if (cvpTxPrimeVOCIndices != null && cvpTxPrimeVOCIndices.Count == 0)
            {
                cvpTxPathFileExists = false;
            }
            List<SecondaryIndices> tempSICVPProc = null;

            if (cvpTxPathFileExists == true)
            {
                QSM_RESULT qsmres = QSM_RESULT.SUCCESS;
                foreach (PrimaryIndices pi in cvpTxPrimeVOCIndices)
                {
                    tempSICVPProc = new List<SecondaryIndices>();
                    acdbFilePro.GetSecondaryIndicesList(5, pi, out tempSICVPProc);

                    if (tempSICVPProc != null)
                    {
                        foreach (SecondaryIndices si in tempSICVPProc)
                        {
                            //Voice-Processing: Update data with recommended default values
                            uint blockId = si.IdxValueList[si.IdxValueList.Count - 2];
                            // Same five block IDs and the same 0x00010E00 template test as in the
                            // first pass.
                            if (blockId == 0x00010F18 || blockId == 0x00010F17 || blockId == 0x00010F09 || blockId == 0x00010F0A || blockId == 0x00010F1F)
                            {
                                if (si.IdxValueList[si.IdxValueList.Count - 1] == 0x00010E00)
                                {
                                    SYSDEF_VOCPROC_SAMPLERATE rateEnum = SYSDEF_VOCPROC_SAMPLERATE.VOCPROC_SR_48000;
                                    // A non-zero index value 5 selects the Tx direction, with 8000
                                    // or 16000 mapped to the matching rate. Any other non-zero
                                    // value keeps 48000. For example, index 5 = 32000 gives Tx
                                    // with `VOCPROC_SR_48000`.
                                    if (si.IdxValueList[5] != 0)
                                    {
                                        dir = SYSDEF_DIRECTION.VOICE_STREAM_TX;
                                        if (8000 == si.IdxValueList[5])
                                        {
                                            rateEnum = SYSDEF_VOCPROC_SAMPLERATE.VOCPROC_SR_8000;
                                        }
                                        else if (16000 == si.IdxValueList[5])
                                        {
                                            rateEnum = SYSDEF_VOCPROC_SAMPLERATE.VOCPROC_SR_16000;
                                        }
                                    }
                                    else if (si.IdxValueList[6] != 0)
                                    {
                                        // Index value 6 is consulted only when index 5 is zero,
                                        // and it selects the Rx direction under the same rate
                                        // mapping. When both values are zero, `dir` keeps whatever
                                        // an earlier entry set, or 0 if none did.
                                        dir = SYSDEF_DIRECTION.VOICE_STREAM_RX;
                                        if (8000 == si.IdxValueList[6])
                                        {
                                            rateEnum = SYSDEF_VOCPROC_SAMPLERATE.VOCPROC_SR_8000;
                                        }
                                        else if (16000 == si.IdxValueList[6])
                                        {
                                            rateEnum = SYSDEF_VOCPROC_SAMPLERATE.VOCPROC_SR_16000;
                                        }
                                    }
                                    // As in the first pass, index values 2 and 3 become the Tx and
                                    // Rx rates unchanged.
                                    out_txRate = (SYSDEF_SAMPLERATE)si.IdxValueList[2];
                                    out_rxRate = (SYSDEF_SAMPLERATE)si.IdxValueList[3];
                                    object my_blob = new object();

                                    // The block-ID grouping and the speaker/handset split match
                                    // the first pass. The only differences are the rate and
                                    // direction computed above.
                                    if (blockId == 0x00010F18 || blockId == 0x00010F0A)
                                    {
                                        if (devCat == SYSDEF_DEVICE_CATEGORY.SPEAKER_PHONE)
                                        {
                                            my_blob = iSysData.get_voc_system_default_data_payload(out out_size, VOICE_PARAM_MUTE_DET_ID, nap_id,
                                            rateEnum,
                                            dir,
                                            2,
                                            2,
                                            devCat,
                                            SYSDEF_DEVICE_CATEGORY.SPEAKER_PHONE,
                                            SYSDEF_DUAL_MIC_DEVICE_MODE.MODE_BROADSIDE,
                                            out_txRate,
                                            out_rxRate,
                                            0x00,
                                            si.IdxValueList[0],
                                            si.IdxValueList[1],
                                            si.IdxValueList[4],
                                            si.IdxValueList[7],
                                            0x00010F73);
                                        }
                                        else
                                        {
                                            my_blob = iSysData.get_voc_system_default_data_payload(out out_size, VOICE_PARAM_MUTE_DET_ID, nap_id,
                                            rateEnum,
                                            dir,
                                            2,
                                            2,
                                            devCat,
                                            SYSDEF_DEVICE_CATEGORY.HANDSET,
                                            SYSDEF_DUAL_MIC_DEVICE_MODE.MODE_ENDFIRE,
                                            out_txRate,
                                            out_rxRate,
                                            0x00,
                                            si.IdxValueList[0],
                                            si.IdxValueList[1],
                                            si.IdxValueList[4],
                                            si.IdxValueList[7],
                                            0x00010F73);
                                        }
                                    }

                                    else if (blockId == 0x00010F09 || blockId == 0x00010F1F)
                                    {
                                        if (devCat == SYSDEF_DEVICE_CATEGORY.SPEAKER_PHONE)
                                        {
                                            my_blob = iSysData.get_voc_system_default_data_payload(out out_size, VOICE_PARAM_MUTE_DET_ID, nap_id,
                                            rateEnum,
                                            dir,
                                            1,
                                            1,
                                            devCat,
                                            SYSDEF_DEVICE_CATEGORY.SPEAKER_PHONE,
                                            SYSDEF_DUAL_MIC_DEVICE_MODE.MODE_BROADSIDE,
                                            out_txRate,
                                            out_rxRate,
                                            0x00,
                                            si.IdxValueList[0],
                                            si.IdxValueList[1],
                                            si.IdxValueList[4],
                                            si.IdxValueList[7],
                                            0x00010F73);
                                        }
                                        else
                                        {
                                            my_blob = iSysData.get_voc_system_default_data_payload(out out_size, VOICE_PARAM_MUTE_DET_ID, nap_id,
                                            rateEnum,
                                            dir,
                                            1,
                                            1,
                                            devCat,
                                            SYSDEF_DEVICE_CATEGORY.HANDSET,
                                            SYSDEF_DUAL_MIC_DEVICE_MODE.MODE_ENDFIRE,
                                            out_txRate,
                                            out_rxRate,
                                            0x00,
                                            si.IdxValueList[0],
                                            si.IdxValueList[1],
                                            si.IdxValueList[4],
                                            si.IdxValueList[7],
                                            0x00010F73);
                                        }
                                    }

                                    else
                                    {
                                        if (devCat == SYSDEF_DEVICE_CATEGORY.SPEAKER_PHONE)
                                        {
                                            my_blob = iSysData.get_voc_system_default_data_payload(out out_size, VOICE_PARAM_MUTE_DET_ID, nap_id,
                                            rateEnum,
                                            dir,
                                            4,
                                            4,
                                            devCat,
                                            SYSDEF_DEVICE_CATEGORY.SPEAKER_PHONE,
                                            SYSDEF_DUAL_MIC_DEVICE_MODE.MODE_BROADSIDE,
                                            out_txRate,
                                            out_rxRate,
                                            0x00,
                                            si.IdxValueList[0],
                                            si.IdxValueList[1],
                                            si.IdxValueList[4],
                                            si.IdxValueList[7],
                                            0x00010F73);
                                        }
                                        else
                                        {
                                            my_blob = iSysData.get_voc_system_default_data_payload(out out_size, VOICE_PARAM_MUTE_DET_ID, nap_id,
                                            rateEnum,
                                            dir,
                                            4,
                                            4,
                                            devCat,
                                            SYSDEF_DEVICE_CATEGORY.HANDSET,
                                            SYSDEF_DUAL_MIC_DEVICE_MODE.MODE_ENDFIRE,
                                            out_txRate,
                                            out_rxRate,
                                            0x00,
                                            si.IdxValueList[0],
                                            si.IdxValueList[1],
                                            si.IdxValueList[4],
                                            si.IdxValueList[7],
                                            0x00010F73);
                                        }
                                    }

                                    // Same save rule as the first pass, writing into table 5 under
                                    // the primary index being scanned.
                                    if (out_size > 0)
                                    {
                                        // Add block ID 
                                        byte[] my_bloby = (byte[])my_blob;
                                        string errMsg = null;
                                        List<uint> idxValues = new List<uint>(si.IdxValueList);
                                        idxValues[idxValues.Count - 1] = VOICE_PARAM_MUTE_DET_ID;
                                        SecondaryIndices saveIdx = new SecondaryIndices(idxValues.ToArray());
                                        // Table 5 receives the payload, keyed by the template's
                                        // indices with the last value replaced by
                                        // `VOICE_PARAM_MUTE_DET_ID`.
                                        qsmres = acdbFilePro.SetCalData(5, pi, saveIdx, my_bloby, true);
                                        if (qsmres != QSM_RESULT.SUCCESS)
                                            return strStatus += "Unknown error " + errMsg;
                                        saveChanges = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }


            // Retrieve and save list of Rx path for Voice Processing IID.
            uint[] iid_list = new uint[8];
            // Clears the Rx rate left over from the earlier passes, since this pass sets it from
            // its own index position.
            out_rxRate = 0x00;
            bool voiceProcFileExists = true;
            List<PrimaryIndices> primeIndxListVP;
            // Third pass: table 1, whose payloads come from `get_aud_system_default_data_payload`
            // rather than the voc variant.
            acdbFilePro.GetPrimeIndicesList(1, out primeIndxListVP);

            // Same rule as before: only a non-null empty list skips this pass.
            if (primeIndxListVP != null && primeIndxListVP.Count == 0)
            {
                voiceProcFileExists = false;
            }

            List<SecondaryIndices> secondaryIdxListVP = null;
            if (voiceProcFileExists == true)
            {
                QSM_RESULT qsmres = QSM_RESULT.SUCCESS;
                foreach (PrimaryIndices pi in primeIndxListVP)
                {
                    secondaryIdxListVP = new List<SecondaryIndices>();
                    acdbFilePro.GetSecondaryIndicesList(1, pi, out secondaryIdxListVP);

                    if (secondaryIdxListVP != null)
                    {
                        foreach (SecondaryIndices si in secondaryIdxListVP)
                        {
                            uint blockId = si.IdxValueList[si.IdxValueList.Count - 2];
                            if (blockId == 0x00010F18 || blockId == 0x00010F17 || blockId == 0x00010F09 || blockId == 0x00010F0A || blockId == 0x00010F1F)
                            {
                                if (si.IdxValueList[si.IdxValueList.Count - 1] == 0x00010E00)
                                {
                                    // The Rx rate comes from index value 1: 8000, 16000 or 48000
                                    // map to the matching enum. Any other value leaves
                                    // `out_rxRate` as the previous matched entry set it, or 0 for
                                    // the first.
                                    if (8000 == si.IdxValueList[1])
                                    {
                                        out_rxRate = SYSDEF_SAMPLERATE.SAMPLERATE_8000;
                                    }
                                    else if (16000 == si.IdxValueList[1])
                                    {
                                        out_rxRate = SYSDEF_SAMPLERATE.SAMPLERATE_16000;
                                    }
                                    else if (48000 == si.IdxValueList[1])
                                    {
                                        out_rxRate = SYSDEF_SAMPLERATE.SAMPLERATE_48000;
                                    }

                                    object my_blob = new object();

                                    // The block ID again picks the numeric argument (2, 1 or 4)
                                    // and the speaker test picks broadside or endfire. This call
                                    // takes a single count, and it passes no target device
                                    // category other than `devCat`.
                                    if (blockId == 0x00010F18 || blockId == 0x00010F0A)
                                    {
                                        if (devCat == SYSDEF_DEVICE_CATEGORY.SPEAKER_PHONE)
                                        {
                                            // Unlike the voc calls, this one fixes the direction
                                            // to Rx and the app type to general playback. It
                                            // passes the matched block ID itself along with index
                                            // value 0, and it also receives `iid_list` by
                                            // reference.
                                            my_blob = iSysData.get_aud_system_default_data_payload(out out_size, VOICE_PARAM_MUTE_DET_ID, nap_id,
                                            SYSDEF_DIRECTION.VOICE_STREAM_RX,
                                            2,
                                            devCat,
                                            SYSDEF_DUAL_MIC_DEVICE_MODE.MODE_BROADSIDE,
                                            SYSDEF_APPTYPE.APPTYPE_GENERAL_PLAYBACK,
                                            out_rxRate,
                                            0x00,
                                            si.IdxValueList[0],
                                            blockId,
                                            0x00010F73,
                                            ref iid_list);
                                        }
                                        else
                                        {
                                            my_blob = iSysData.get_aud_system_default_data_payload(out out_size, VOICE_PARAM_MUTE_DET_ID, nap_id,
                                            SYSDEF_DIRECTION.VOICE_STREAM_RX,
                                            2,
                                            devCat,
                                            SYSDEF_DUAL_MIC_DEVICE_MODE.MODE_ENDFIRE,
                                            SYSDEF_APPTYPE.APPTYPE_GENERAL_PLAYBACK,
                                            out_rxRate,
                                            0x00,
                                            si.IdxValueList[0],
                                            blockId,
                                            0x00010F73,
                                            ref iid_list);
                                        }
                                    }

                                    else if (blockId == 0x00010F09 || blockId == 0x00010F1F)
                                    {
                                        if (devCat == SYSDEF_DEVICE_CATEGORY.SPEAKER_PHONE)
                                        {
                                            my_blob = iSysData.get_aud_system_default_data_payload(out out_size, VOICE_PARAM_MUTE_DET_ID, nap_id,
                                            SYSDEF_DIRECTION.VOICE_STREAM_RX,
                                            1,
                                            devCat,
                                            SYSDEF_DUAL_MIC_DEVICE_MODE.MODE_BROADSIDE,
                                            SYSDEF_APPTYPE.APPTYPE_GENERAL_PLAYBACK,
                                            out_rxRate,
                                            0x00,
                                            si.IdxValueList[0],
                                            blockId,
                                            0x00010F73,
                                            ref iid_list);
                                        }
                                        else
                                        {
                                            my_blob = iSysData.get_aud_system_default_data_payload(out out_size, VOICE_PARAM_MUTE_DET_ID, nap_id,
                                            SYSDEF_DIRECTION.VOICE_STREAM_RX,
                                            1,
                                            devCat,
                                            SYSDEF_DUAL_MIC_DEVICE_MODE.MODE_ENDFIRE,
                                            SYSDEF_APPTYPE.APPTYPE_GENERAL_PLAYBACK,
                                            out_rxRate,
                                            0x00,
                                            si.IdxValueList[0],
                                            blockId,
                                            0x00010F73,
                                            ref iid_list);
                                        }
                                    }

                                    else
                                    {
                                        if (devCat == SYSDEF_DEVICE_CATEGORY.SPEAKER_PHONE)
                                        {
                                            my_blob = iSysData.get_aud_system_default_data_payload(out out_size, VOICE_PARAM_MUTE_DET_ID, nap_id,
                                            SYSDEF_DIRECTION.VOICE_STREAM_RX,
                                            4,
                                            devCat,
                                            SYSDEF_DUAL_MIC_DEVICE_MODE.MODE_BROADSIDE,
                                            SYSDEF_APPTYPE.APPTYPE_GENERAL_PLAYBACK,
                                            out_rxRate,
                                            0x00,
                                            si.IdxValueList[0],
                                            blockId,
                                            0x00010F73,
                                            ref iid_list);
                                        }
                                        else
                                        {
                                            my_blob = iSysData.get_aud_system_default_data_payload(out out_size, VOICE_PARAM_MUTE_DET_ID, nap_id,
                                            SYSDEF_DIRECTION.VOICE_STREAM_RX,
                                            4,
                                            devCat,
                                            SYSDEF_DUAL_MIC_DEVICE_MODE.MODE_ENDFIRE,
                                            SYSDEF_APPTYPE.APPTYPE_GENERAL_PLAYBACK,
                                            out_rxRate,
                                            0x00,
                                            si.IdxValueList[0],
                                            blockId,
                                            0x00010F73,
                                            ref iid_list);
                                        }
                                    }

                                    // Same save rule once more: write only when a payload of
                                    // non-zero size came back.
                                    if (out_size > 0)
                                    {
                                        // Add block ID 
                                        byte[] my_bloby = (byte[])my_blob;
                                        string errMsg = null;
                                        List<uint> idxValues = new List<uint>(si.IdxValueList);
                                        idxValues[idxValues.Count - 1] = VOICE_PARAM_MUTE_DET_ID;
                                        SecondaryIndices saveIdx = new SecondaryIndices(idxValues.ToArray());
                                        // Stored into table 1 under the scanned primary index,
                                        // again beside the template entry.
                                        qsmres = acdbFilePro.SetCalData(1, pi, saveIdx, my_bloby, true);
                                        if (qsmres != QSM_RESULT.SUCCESS)
                                            return strStatus += "Unknown error " + errMsg;
                                        saveChanges = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The success line is added once, however many entries were written across the three
            // passes.
            if (saveChanges)
            {
                strStatus += "--> Added support for VOICE_PARAM_MUTE_DET version 0  \\par ";
            }


            // Returns an empty string when no entry matched or every payload was empty, so the
            // caller's summary is left unchanged.
            return strStatus;
        }

    }
}
