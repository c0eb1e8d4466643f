/*
 * Upgrades a set of loaded ACDB calibration files from version 9.0.1 to 9.0.2 through the QACT
 * session manager. ConvertVers is the entry point. It builds one software-version record from the
 * first file, then walks every file manager: it strips APPI and CAPI modules from AMDB data, and
 * in GLOBAL files it writes mute-detection defaults and deletes old voice-table and TimeWrap data.
 * Each file is then stamped with its new version record. The static helpers take the file manager
 * or session manager they act on and return a bool or a text fragment that ConvertVers adds to
 * ConversionSummary. After the per-file loop, whole tables are dropped at session level, so
 * per-file cal-data removal always comes before the tables themselves go.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    /// <summary>
    /// One step of a version chain through its ACDBConverter base: the constructor declares which
    /// version it accepts and produces, and ConvertVers does the work. ConversionSummary,
    /// FromVersion and ToVersion are inherited, since they are not declared here. The helpers below
    /// are static and keep no state of their own between calls.
    /// </summary>
    class Convert_9_0_1_to_9_0_2 : ACDBConverter
    {
        /// <summary>
        /// Parameter ID passed as the second argument to every system-default payload lookup in
        /// MuteDetectionUpdates, in the voice passes and the audio pass alike.
        /// </summary>
        private const int VOICE_PARAM_MUTE_DET_ID = 0x00010E82;
        /// <summary>
        /// Compared in removeTimewrapModule against the last secondary index value and against
        /// every primary index value; a hit on either marks the entry for removal.
        /// </summary>
        private const int VOICE_MODULE_TIMEWARP = 0x00010F0B;

        #region Constructors

        /// <summary>
        /// default constructor
        /// </summary>
        public Convert_9_0_1_to_9_0_2()
        {
            // FromVersion and ToVersion are filled in field by field before GenerateSummary is
            // called, so that call runs with 9.0.1 and 9.0.2 already in place; ConvertVers later
            // reads ToVersion's three parts to build the new version records.
            FromVersion.Major = 9;
            FromVersion.Minor = 0;
            FromVersion.Revision = 1;

            ToVersion.Major = 9;
            ToVersion.Minor = 0;
            ToVersion.Revision = 2;

            GenerateSummary();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// interface implementation for ConvertVersion
        /// </summary>
        /// <param name="sessionManager">reference to the QACT session manager</param>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            // Nothing below sets this to false, so the method returns true whatever the helpers
            // report; outcomes of the individual steps show up only as text in ConversionSummary.
            bool retval = true;
            List<IACDBFileManager> fileManagerList = null;
            // The list is filled through the out parameter; both the Count check below and the
            // per-file loop read it.
            sessionManager.GetACDBFileManagers(out fileManagerList);

            string cvdSwpName = "";
            string newSwpName = "";
            IACDBVersionInfo info = null;

            if (fileManagerList.Count > 0)
            {
                // The first file's version info supplies the platform name, codec name and CPL
                // info used for every record built below, so every file ends up carrying the first
                // file's codec name and CPL info.
                info = fileManagerList[0].FileInfo.VersionInfo;
                cvdSwpName = info.SWPName;

                // Only the platform number in the name changes: for example MSM8996.WP becomes
                // MSM8998.WP, and a name that does not contain 8996 is carried over unchanged.
                // Replace rewrites every occurrence, not just the first.
                if (cvdSwpName.Contains("8996"))
                {
                    newSwpName = cvdSwpName.Replace("8996", "8998");
                }
                else
                {
                    newSwpName = cvdSwpName;
                }
            }

            // This is built once, before the loop, and is shared by every file except AMDB files.
            AcdbVersionInfo SWP = new AcdbVersionInfo(newSwpName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision,
                        info.CodecName, info.CplInfo);

            // step 2.1 - remove AMDB APPI and CAPI support.
            foreach (IACDBFileManager acdbFilePro in fileManagerList)
            {
                // Each file starts with the shared record; only the AMDB branch below swaps in a
                // different one, so the SetSoftwareVersionInfo call at the end of the loop writes
                // one of exactly two records.
                AcdbVersionInfo fileVer = SWP;
                // APPI and CAPI removal from AMDB
                if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.AMDB)
                {
                    // An AMDB file gets an AMDB-specific version record instead of SWP. It applies
                    // to this file only.
                    fileVer = new AcdbVersionInfo("AMDB", 0, 1, ToVersion.Revision, info.CodecName, info.CplInfo);

                    // RemoveAMDBmodules works on the session's custom AMDB data rather than on
                    // acdbFilePro, so it runs once for each AMDB entry found in the list.
                    ConversionSummary += RemoveAMDBmodules(sessionManager);
                }

                // remove old voice tables

                // global ACDB file.
                if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                {
                    // Mute-detection defaults are written before the old tables 5, 6 and 18 are
                    // cleared below. MuteDetectionUpdates reads and writes table 5 itself, so this
                    // order lets it act on that table's entries before their data is removed.
                    ConversionSummary += MuteDetectionUpdates(acdbFilePro);

                    // Table IDs whose calibration data is removed from GLOBAL files in this step.
                    List<uint> olderVoiceTables = new List<uint>() { 5, 6, 18 };

                    // RemoveOldVoiceTables returns a bool, so this += appends its text form, True
                    // or False, to the summary rather than a descriptive message.
                    ConversionSummary += RemoveOldVoiceTables(acdbFilePro, sessionManager, olderVoiceTables);
                }

                // delta file
                if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                {
                    // removeTimewrapModule visits table 25 and then table 7, so the TimeWrap
                    // entries in table 7 are removed before the whole-table data removal for table
                    // 7 that follows.
                    ConversionSummary += removeTimewrapModule(acdbFilePro);

                    List<uint> olderVoiceTables = new List<uint>() { 7 };
                    // Here the bool result chooses between a success line and a failure line
                    // instead of being appended directly.
                    bool removeRes = RemoveOldVoiceTables(acdbFilePro, sessionManager, olderVoiceTables);

                    if (removeRes)
                    {
                        ConversionSummary += "--> Deleted data for old voice tables \\par";
                    }
                    else
                    {
                        ConversionSummary += "-->Failed to delete data for old voice tables \\par";
                    }
                }

                // set new SWP.
                acdbFilePro.SetSoftwareVersionInfo(fileVer);
            }

            // delete the tables which are either not there initially or which have become obsolete in this version
            sessionManager.RemoveTable(FILE_CATEGORY.GLOBAL, 5);
            // Together with the call above, these drop tables 5, 6, 18 and 7 at session level.
            // They run only after every file in the loop has had its data in those tables removed
            // and its version set.
            sessionManager.RemoveTable(FILE_CATEGORY.GLOBAL, 6);
            sessionManager.RemoveTable(FILE_CATEGORY.GLOBAL, 18);
            sessionManager.RemoveTable(FILE_CATEGORY.GLOBAL, 7);

            // This line is added whatever the helpers reported, because nothing in this method
            // checks their results before reaching it.
            ConversionSummary += "\r\n--> Updated SWP info successfully.";

            return retval;
        }

        /// <summary>
        /// removes the listed older voice tables from the given ACDB file.
        /// </summary>
        public static bool RemoveOldVoiceTables(IACDBFileManager acdbFilePro, IQACTSessionManager sessionManager, List<uint> olderVoiceTables)
        {
            // Starts true and turns false on the first RemoveCalData call that does not return
            // SUCCESS; it never turns back to true.
            bool retval = true;

            // For each table ID, every primary index is paired with each of its secondary indices
            // and the cal data at that pair is removed. Example: table 7 with two primaries
            // holding three and two secondaries makes five RemoveCalData calls when all succeed.
            foreach (uint tableID in olderVoiceTables)
            {
                List<PrimaryIndices> primeIndList = null;
                acdbFilePro.GetPrimeIndicesList(tableID, out primeIndList);

                foreach (PrimaryIndices prim in primeIndList)
                {
                    List<SecondaryIndices> secList = null;
                    acdbFilePro.GetSecondaryIndicesList(tableID, prim, out secList);

                    // A primary that yields no secondary list is skipped and does not count as a
                    // failure.
                    if (secList != null)
                    {
                        foreach (SecondaryIndices sec in secList)
                        {
                            QSM_RESULT resCode = acdbFilePro.RemoveCalData(tableID, prim, sec);
                            if (resCode != QSM_RESULT.SUCCESS)
                            {
                                retval = false;
                                // The break and the check below leave the current table, but the
                                // outer loop still moves on to the next table ID. Since retval
                                // stays false, each later table then has data removed only under
                                // its first primary that has a secondary list before the check
                                // breaks out again.
                                break;
                            }
                        }

                        if (!retval) break;
                    }
                }
            }

            // False if any removal failed in any table, true otherwise, including when a table has
            // no entries at all.
            return retval;
        }

        /// <summary>
        /// removes AMDB modules embedded for APPI/CAPI
        /// </summary>
        public static string RemoveAMDBmodules(IQACTSessionManager sessionMgr)
        {
            // Status line for ConversionSummary. It is overwritten by the outcome of
            // SetCustomAMDBData, so only that last outcome is returned.
            string retVal = "";

            QSMResult qsmResult = new QSMResult();
            byte[] customData = null;
            List<byte> mergedData = new List<byte>();

            // customData is filled by reference. A failed read sets a message but does not return,
            // so parsing and the write below still run.
            qsmResult = sessionMgr.GetCustomAMDBData(ref customData);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                retVal = "Failed to Get AMDB data";
            }

            // The raw AMDB bytes are split into module records so they can be filtered one by one.
            List<AMDBModule> modulesInAMDB = sessionMgr.ParseModuleInfoContent(customData);

            List<AMDBModule> moduleToKeep = new List<AMDBModule>();

            foreach (AMDBModule module in modulesInAMDB)
            {
                // A module is dropped only when its interface-type display name is exactly APPI or
                // exactly CAPI. String inequality here is case-sensitive, so any other name,
                // including a differently cased one, is kept.
                if ("APPI" != module.m_Interfacetype_DisplayName && "CAPI" != module.m_Interfacetype_DisplayName)
                {
                    moduleToKeep.Add(module);
                }
            }

            // Kept modules are serialized with GetBytes(false) and joined in their original order.
            // Example: modules A (APPI), B (other), C (CAPI) leave only B's bytes. If every module
            // is APPI or CAPI, an empty array is written back.
            foreach (AMDBModule module in moduleToKeep)
            {
                byte[] byteRep = module.GetBytes(false);
                mergedData.AddRange(byteRep);
            }

            // The filtered bytes replace the session's AMDB data as a whole, not module by module.
            qsmResult = sessionMgr.SetCustomAMDBData(mergedData.ToArray());
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                retVal = "Failed to Set AMDB data";
            }
            else
            {
                retVal = "Removed support for APPI/CAPI modules from AMDB file.";
            }

            return retVal;
        }

        /// <summary>
        /// gets the VOICE_PARAM_MUTE_DET default data from SDD and sets it in the voice and audio tables of the QACT data
        /// </summary>
        public static string MuteDetectionUpdates(IACDBFileManager acdbFilePro)
        {
            // Collects status text. It stays empty when no entry received a payload, holds the
            // summary line when at least one did, and holds the error text when a write fails.
            string retVal = "";

            SystemDefaultDataUtilityInterOp.ISystemDefaultDataRepository sdd = null;
            uint outPayloadSize = 0;
            // Size handed to every payload lookup in all three passes.
            uint paramSize = 1;    // this just has a single boolean for now.

            // One repository object serves all three table passes.
            sdd = new SystemDefaultDataUtilityInterOp.SystemDefaultDataRepositoryClass();

            // These four values are declared once and shared by all three passes, so a value set
            // for one entry carries into later entries unless it is set again.
            SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE thisAudioSR = SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SAMPLE_RATE_NONE;
            SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE thisVoiceSR = SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SAMPLE_RATE_NONE;
            SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION thisDirection = SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_NONE;
            SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY devCat = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_NONE;

            bool updatesAvail = false;

            // creating targetDevice category
            switch (acdbFilePro.FileInfo.DeviceCategory)
            {
                // Maps the file's device category to the system-default category: Headset to
                // SMBLUETOOTH, Handset to GENERALNEARMIC, Speaker to SPEAKERPHONE, anything else
                // to NONE. Only SMBLUETOOTH changes the later calls; every other category gets the
                // GENERALMIC and DUAL_MIC_SINGLE_RM form.
                case ResourcesLibrary.DeviceCategoryInfo.Headset:
                    {
                        devCat = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_SMBLUETOOTH;
                    }
                    break;
                case ResourcesLibrary.DeviceCategoryInfo.Handset:
                    {
                        devCat = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_GENERALNEARMIC;
                    }
                    break;
                case ResourcesLibrary.DeviceCategoryInfo.Speaker:
                    {
                        devCat = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_SPEAKERPHONE;
                    }
                    break;
                default:
                    {
                        devCat = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_NONE;
                    }
                    break;
            }

            bool cvpAvail = true;
            List<PrimaryIndices> cvpPrimIndList = null;
            // First pass, table 24. An empty primary list turns cvpAvail off and skips the whole
            // pass.
            acdbFilePro.GetPrimeIndicesList(24, out cvpPrimIndList);

            if (cvpPrimIndList != null)
            {
                if (cvpPrimIndList.Count == 0)
                    cvpAvail = false;
            }

            List<SecondaryIndices> cvpSecIndList = null;
            if (cvpAvail)
            {
                QSM_RESULT resCode = QSM_RESULT.SUCCESS;

                foreach (PrimaryIndices prim in cvpPrimIndList)
                {
                    // This empty list is replaced by the out parameter of the next call, so it
                    // never reaches the loop itself.
                    cvpSecIndList = new List<SecondaryIndices>();
                    acdbFilePro.GetSecondaryIndicesList(24, prim, out cvpSecIndList);

                    if (cvpSecIndList != null)
                    {
                        foreach (SecondaryIndices sec in cvpSecIndList)
                        {
                            // Only entries whose last index value is one of the five listed
                            // numbers are considered, and among those only entries whose
                            // second-to-last value matches the check just below.
                            if (69400 == sec.IdxValueList[sec.IdxValueList.Count - 1] ||
                                69399 == sec.IdxValueList[sec.IdxValueList.Count - 1] ||
                                69385 == sec.IdxValueList[sec.IdxValueList.Count - 1] ||
                                69386 == sec.IdxValueList[sec.IdxValueList.Count - 1] ||
                                69407 == sec.IdxValueList[sec.IdxValueList.Count - 1])
                            {
                                // check if voice module is there in the CVP table entry
                                if (0x00010E00 == sec.IdxValueList[sec.IdxValueList.Count - 2])
                                {
                                    // Starts at 0x00011138, then is chosen from index values 6 and
                                    // 8. A value of 1, 6 or 13 in [6] selects 0x00011137, and 15
                                    // in [6] with 1 in [8] also selects 0x00011137. Everything
                                    // else selects 0x00011139, for example [6]=15 with [8]=2.
                                    // Every branch assigns, so the starting value never survives
                                    // this pass.
                                    uint thisVocSR = 0x00011138;
                                    if (1 == sec.IdxValueList[6] || 6 == sec.IdxValueList[6] || 13 == sec.IdxValueList[6])
                                    {
                                        thisVocSR = 0x00011137;
                                    }
                                    else if ((15 == sec.IdxValueList[6]) && (1 == sec.IdxValueList[8]))
                                    {
                                        thisVocSR = 0x00011137;
                                    }
                                    else
                                    {
                                        thisVocSR = 0x00011139;
                                    }

                                    // Index values 2 and 3 are cast directly to the sample-rate
                                    // enum with no range check; a number outside the enum still
                                    // passes through unchanged.
                                    thisAudioSR = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)sec.IdxValueList[2];
                                    thisVoiceSR = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)sec.IdxValueList[3];

                                    // Placeholder that each branch below replaces with the
                                    // repository's result.
                                    object paramPayload = new object();
                                    // Picks the numeric argument pair passed after the direction
                                    // from the second-to-last index value: 69400 or 69386 pass 2
                                    // and 2, 69385 or 69407 pass 1 and 1, and anything else passes
                                    // 4 and 4.
                                    if ((69400 == sec.IdxValueList[sec.IdxValueList.Count - 2]) ||
                                        (69386 == sec.IdxValueList[sec.IdxValueList.Count - 2]))
                                    {
                                        // In each pair of branches, the Bluetooth category passes
                                        // SMBLUETOOTH with DUAL_MIC_DISABLED, and all other
                                        // categories pass GENERALMIC with DUAL_MIC_SINGLE_RM; the
                                        // remaining arguments are identical.
                                        if (devCat == SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_SMBLUETOOTH)
                                        {
                                            // thisDirection is still its initial NONE here,
                                            // because this pass runs before the table 5 pass that
                                            // assigns a direction. Index values 0, 1, 4 and 7 are
                                            // passed through, so each entry reaching this point
                                            // needs at least eight index values.
                                            paramPayload = sdd.get_voc_system_default_data_payload(out outPayloadSize, VOICE_PARAM_MUTE_DET_ID,
                                                               paramSize,
                                                               (SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE)thisVocSR, thisDirection,
                                                               2, 2,
                                                               devCat, SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_SMBLUETOOTH,
                                                              SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.DUAL_MIC_DISABLED,
                                                              thisAudioSR, thisVoiceSR,
                                                              0, sec.IdxValueList[0],
                                                              sec.IdxValueList[1], sec.IdxValueList[4], sec.IdxValueList[7],
                                                              0x00010F73);
                                        }
                                        else
                                        {
                                            paramPayload = sdd.get_voc_system_default_data_payload(out outPayloadSize, VOICE_PARAM_MUTE_DET_ID,
                                                               paramSize,
                                                               (SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE)thisVocSR, thisDirection,
                                                               2, 2,
                                                               devCat, SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_GENERALMIC,
                                                              SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.DUAL_MIC_SINGLE_RM,
                                                              thisAudioSR, thisVoiceSR  ,
                                                              0, sec.IdxValueList[0],
                                                              sec.IdxValueList[1], sec.IdxValueList[4], sec.IdxValueList[7],
                                                              0x00010F73);
                                        }
                                    }
                                    else if ((69385 == sec.IdxValueList[sec.IdxValueList.Count - 2]) ||
                                             (69407 == sec.IdxValueList[sec.IdxValueList.Count - 2]))
                                    {
                                        if (devCat == SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_SMBLUETOOTH)
                                        {
                                            paramPayload = sdd.get_voc_system_default_data_payload(out outPayloadSize, VOICE_PARAM_MUTE_DET_ID,
                                                               paramSize,
                                                               (SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE)thisVocSR, thisDirection,
                                                               1, 1,
                                                               devCat, SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_SMBLUETOOTH,
                                                              SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.DUAL_MIC_DISABLED,
                                                              thisAudioSR, thisVoiceSR,
                                                              0, sec.IdxValueList[0],
                                                              sec.IdxValueList[1], sec.IdxValueList[4], sec.IdxValueList[7],
                                                              0x00010F73);
                                        }
                                        else
                                        {
                                          paramPayload = sdd.get_voc_system_default_data_payload(out outPayloadSize, VOICE_PARAM_MUTE_DET_ID,
                                                             paramSize,
                                                             (SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE)thisVocSR, thisDirection,
                                                             1, 1,
                                                             devCat, SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_GENERALMIC,
                                                            SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.DUAL_MIC_SINGLE_RM,
                                                            thisAudioSR, thisVoiceSR  ,
                                                            0, sec.IdxValueList[0],
                                                            sec.IdxValueList[1], sec.IdxValueList[4], sec.IdxValueList[7],
                                                            0x00010F73);
                                        }
                                    }
                                    else
                                    {
                                        if (devCat == SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_SMBLUETOOTH)
                                        {
                                            paramPayload = sdd.get_voc_system_default_data_payload(out outPayloadSize, VOICE_PARAM_MUTE_DET_ID,
                                                               paramSize,
                                                               (SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE)thisVocSR, thisDirection,
                                                               4, 4,
                                                               devCat, SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_SMBLUETOOTH,
                                                              SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.DUAL_MIC_DISABLED,
                                                              thisAudioSR, thisVoiceSR,
                                                              0, sec.IdxValueList[0],
                                                              sec.IdxValueList[1], sec.IdxValueList[4], sec.IdxValueList[7],
                                                              0x00010F73);
                                        }
                                        else
                                        {
                                         paramPayload = sdd.get_voc_system_default_data_payload(out outPayloadSize, VOICE_PARAM_MUTE_DET_ID,
                                                            paramSize,
                                                            (SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE)thisVocSR, thisDirection,
                                                            4, 4,
                                                            devCat, SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_GENERALMIC,
                                                           SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.DUAL_MIC_SINGLE_RM,
                                                           thisAudioSR, thisVoiceSR,
                                                           0, sec.IdxValueList[0],
                                                           sec.IdxValueList[1], sec.IdxValueList[4], sec.IdxValueList[7],
                                                           0x00010F73);
                                        }
                                    }

                                    // A payload is written only when the repository reports a
                                    // non-zero size. With size zero the entry is left untouched
                                    // and updatesAvail is not set.
                                    if (outPayloadSize > 0)
                                    {
                                        // The returned object is cast to a byte array before it is
                                        // written.
                                        byte[] byteRep = (byte[])paramPayload;

                                        string errMsg = null;

                                        // Writes into table 24 at the same primary and secondary
                                        // pair that was just read.
                                        resCode = acdbFilePro.SetCalData(24, prim, sec, byteRep, true);

                                        if (resCode != QSM_RESULT.SUCCESS)
                                        {
                                            // A failed write returns at once with the error text.
                                            // The remaining entries and the table 5 and table 1
                                            // passes are skipped, and the mute-detection summary
                                            // line is not added.
                                            retVal += "Unknown error " + errMsg;
                                            return retVal;
                                        }
                                        updatesAvail = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // cvd tables follow..
            bool cvdAvail = true;
            List<PrimaryIndices> cvdPrimIndList = null;
            // Second pass, table 5. It uses the same entry filter as table 24, but direction and
            // rate come from index values 5 and 6.
            acdbFilePro.GetPrimeIndicesList(5, out cvdPrimIndList);

            if (cvdPrimIndList != null)
            {
                if (cvdPrimIndList.Count == 0)
                {
                    cvdAvail = false;
                }
            }

            List<SecondaryIndices> cvdSecIndList = null;
            // Runs only when table 5 has primaries. Each primary's secondary list is fetched fresh
            // and filtered exactly as in the table 24 pass.
            if (cvdAvail)
            {
                QSM_RESULT resCode = QSM_RESULT.SUCCESS;

                foreach (PrimaryIndices prim in cvdPrimIndList)
                {
                    cvdSecIndList = new List<SecondaryIndices>();
                    acdbFilePro.GetSecondaryIndicesList(5, prim, out cvdSecIndList);

                    if (cvdSecIndList != null)
                    {
                        foreach (SecondaryIndices sec in cvdSecIndList)
                        {
                            if (69400 == sec.IdxValueList[sec.IdxValueList.Count - 1] ||
                                    69399 == sec.IdxValueList[sec.IdxValueList.Count - 1] ||
                                    69385 == sec.IdxValueList[sec.IdxValueList.Count - 1] ||
                                    69386 == sec.IdxValueList[sec.IdxValueList.Count - 1] ||
                                    69407 == sec.IdxValueList[sec.IdxValueList.Count - 1])
                            {
                                // check if voice module is there in the CVD table entry
                                if (0x00010E00 == sec.IdxValueList[sec.IdxValueList.Count - 2])
                                {
                                    // keep in mind that only 8K and 16K mode is supported here
                                    uint thisVocSR = 0x00011138;
                                    // A non-zero index 5 makes the entry TX and decides the rate.
                                    // Example: [5]=16000 gives TX with 0x00011139; [5]=12000 gives
                                    // TX and leaves 0x00011138.
                                    if (0 != sec.IdxValueList[5])
                                    {
                                        thisDirection = SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_TX;
                                        if (8000 == sec.IdxValueList[5])
                                        {
                                            thisVocSR = 0x00011137;
                                        }
                                        else if (16000 == sec.IdxValueList[5])
                                        {
                                            thisVocSR = 0x00011139;
                                        }
                                    }
                                    else if (0 != sec.IdxValueList[6])
                                    {
                                        // Reached only when index 5 is zero; for example [6]=8000
                                        // gives RX with 0x00011137. When index 6 is also zero,
                                        // neither branch runs: the rate stays 0x00011138 and
                                        // thisDirection keeps the value from the last entry that
                                        // set one, or NONE if none has.
                                        thisDirection = SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_RX;
                                        if (8000 == sec.IdxValueList[6])
                                        {
                                            thisVocSR = 0x00011137;
                                        }
                                        else if (16000 == sec.IdxValueList[6])
                                        {
                                            thisVocSR = 0x00011139;
                                        }
                                    }

                                    // Same direct casts as in the table 24 pass, using the same
                                    // index positions.
                                    thisAudioSR = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)sec.IdxValueList[2];
                                    thisVoiceSR = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)sec.IdxValueList[3];

                                    object paramPayload = new object();

                                    // Same argument-pair choice and Bluetooth split as the table
                                    // 24 pass; only thisVocSR and thisDirection are derived
                                    // differently.
                                    if ((69400 == sec.IdxValueList[sec.IdxValueList.Count - 2]) ||
                                        (69386 == sec.IdxValueList[sec.IdxValueList.Count - 2]))
                                    {
                                        if (devCat == SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_SMBLUETOOTH)
                                        {
                                            paramPayload = sdd.get_voc_system_default_data_payload(out outPayloadSize, VOICE_PARAM_MUTE_DET_ID,
                                                               paramSize,
                                                               (SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE)thisVocSR, thisDirection,
                                                               2, 2,
                                                              devCat, SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_SMBLUETOOTH,
                                                              SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.DUAL_MIC_DISABLED,
                                                              thisAudioSR, thisVoiceSR,
                                                              0, sec.IdxValueList[0],
                                                              sec.IdxValueList[1], sec.IdxValueList[4], sec.IdxValueList[7],
                                                              0x00010F73);
                                        }
                                        else
                                        {
                                            paramPayload = sdd.get_voc_system_default_data_payload(out outPayloadSize, VOICE_PARAM_MUTE_DET_ID,
                                                                paramSize,
                                                                (SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE)thisVocSR, thisDirection,
                                                                2, 2,
                                                                devCat, SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_GENERALMIC,
                                                               SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.DUAL_MIC_SINGLE_RM,
                                                               thisAudioSR, thisVoiceSR  ,
                                                               0, sec.IdxValueList[0],
                                                               sec.IdxValueList[1], sec.IdxValueList[4], sec.IdxValueList[7],
                                                               0x00010F73);
                                        }
                                    }
                                    else if ((69385 == sec.IdxValueList[sec.IdxValueList.Count - 2]) ||
                                             (69407 == sec.IdxValueList[sec.IdxValueList.Count - 2]))
                                    {
                                        if (devCat == SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_SMBLUETOOTH)
                                        {
                                            paramPayload = sdd.get_voc_system_default_data_payload(out outPayloadSize, VOICE_PARAM_MUTE_DET_ID,
                                                               paramSize,
                                                               (SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE)thisVocSR, thisDirection,
                                                               1, 1,
                                                               devCat, SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_SMBLUETOOTH,
                                                              SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.DUAL_MIC_DISABLED,
                                                              thisAudioSR, thisVoiceSR,
                                                              0, sec.IdxValueList[0],
                                                              sec.IdxValueList[1], sec.IdxValueList[4], sec.IdxValueList[7],
                                                              0x00010F73);
                                        }
                                        else
                                        {
                                            paramPayload = sdd.get_voc_system_default_data_payload(out outPayloadSize, VOICE_PARAM_MUTE_DET_ID,
                                                               paramSize,
                                                               (SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE)thisVocSR, thisDirection,
                                                               1, 1,
                                                               devCat, SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_GENERALMIC,
                                                              SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.DUAL_MIC_SINGLE_RM,
                                                              thisAudioSR, thisVoiceSR  ,
                                                              0, sec.IdxValueList[0],
                                                              sec.IdxValueList[1], sec.IdxValueList[4], sec.IdxValueList[7],
                                                              0x00010F73);
                                        }
                                    }
                                    else
                                    {
                                        if (devCat == SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_SMBLUETOOTH)
                                        {
                                            paramPayload = sdd.get_voc_system_default_data_payload(out outPayloadSize, VOICE_PARAM_MUTE_DET_ID,
                                                               paramSize,
                                                               (SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE)thisVocSR, thisDirection,
                                                               4, 4,
                                                               devCat, SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_SMBLUETOOTH,
                                                              SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.DUAL_MIC_DISABLED,
                                                              thisAudioSR, thisVoiceSR,
                                                              0, sec.IdxValueList[0],
                                                              sec.IdxValueList[1], sec.IdxValueList[4], sec.IdxValueList[7],
                                                              0x00010F73);
                                        }
                                        else
                                        {

                                        paramPayload = sdd.get_voc_system_default_data_payload(out outPayloadSize, VOICE_PARAM_MUTE_DET_ID,
                                                            paramSize,
                                                            (SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE)thisVocSR, thisDirection,
                                                            4, 4,
                                                            devCat, SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_GENERALMIC,
                                                           SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.DUAL_MIC_SINGLE_RM,
                                                           thisAudioSR, thisVoiceSR,
                                                           0, sec.IdxValueList[0],
                                                           sec.IdxValueList[1], sec.IdxValueList[4], sec.IdxValueList[7],
                                                           0x00010F73);
                                        }
                                    }

                                    // As in the table 24 pass, a zero-size result leaves the entry
                                    // unchanged and does not count as an update.
                                    if (outPayloadSize > 0)
                                    {
                                        byte[] byteRep = (byte[])paramPayload;

                                        string errMsg = null;

                                        // Written back to table 5 at the pair that was read.
                                        resCode = acdbFilePro.SetCalData(5, prim, sec, byteRep, true);

                                        if (resCode != QSM_RESULT.SUCCESS)
                                        {
                                            retVal += "Unknown error " + errMsg;
                                            // Same early return as the table 24 pass; the table 1
                                            // pass is skipped.
                                            return retVal;
                                        }
                                        updatesAvail = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Passed by reference to every audio lookup below; nothing in this method reads it
            // afterwards.
            uint[] resPayload = new uint[8];
            // Declared outside the loops, so an entry whose index 1 is not 8000, 16000 or 48000
            // reuses the rate left by an earlier entry, or NONE if no entry has set one.
            SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE retSR = SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SAMPLE_RATE_NONE;

            bool admAvail = true;
            List<PrimaryIndices> admPrimIndList = null;
            // Third pass, table 1. It uses the audio form of the repository lookup instead of the
            // voice form.
            acdbFilePro.GetPrimeIndicesList(1, out admPrimIndList);

            if (admPrimIndList != null)
            {
                if (admPrimIndList.Count == 0)
                    admAvail = false;
            }

            List<SecondaryIndices> admSecIndList = null;
            if (admAvail)
            {
                QSM_RESULT resCode = QSM_RESULT.SUCCESS;

                foreach (PrimaryIndices prim in admPrimIndList)
                {
                    admSecIndList = new List<SecondaryIndices>();
                    acdbFilePro.GetSecondaryIndicesList(1, prim, out admSecIndList);

                    if (admSecIndList != null)
                    {
                        foreach (SecondaryIndices sec in admSecIndList)
                        {
                            if (69400 == sec.IdxValueList[sec.IdxValueList.Count - 1] ||
                                69399 == sec.IdxValueList[sec.IdxValueList.Count - 1] ||
                                69385 == sec.IdxValueList[sec.IdxValueList.Count - 1] ||
                                69386 == sec.IdxValueList[sec.IdxValueList.Count - 1] ||
                                69407 == sec.IdxValueList[sec.IdxValueList.Count - 1])
                            {
                                if (0x00010E00 == sec.IdxValueList[sec.IdxValueList.Count - 2])
                                {
                                    // Index 1 is compared as a rate in hertz and mapped to the
                                    // matching enum value; for example 48000 gives
                                    // SAMPLE_RATE_48000.
                                    if (8000 == sec.IdxValueList[1])
                                    {
                                        retSR = SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SAMPLE_RATE_8000;
                                    }
                                    else if (16000 == sec.IdxValueList[1])
                                    {
                                        retSR = SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SAMPLE_RATE_16000;
                                    }
                                    else if (48000 == sec.IdxValueList[1])
                                    {
                                        retSR = SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SAMPLE_RATE_48000;
                                    }

                                    object paramPayload = new object();

                                    // Same three-way choice on the second-to-last index value as
                                    // the voice passes, but a single number (2, 1 or 4) is passed
                                    // after the direction instead of a pair.
                                    if ((69400 == sec.IdxValueList[sec.IdxValueList.Count - 2]) ||
                                    (69386 == sec.IdxValueList[sec.IdxValueList.Count - 2]))
                                    {
                                        if (devCat == SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_SMBLUETOOTH)
                                        {
                                            // The audio lookup always passes RX as the direction
                                            // and a fixed application-type number cast to the
                                            // enum. From the entry it passes index 0 and the
                                            // second-to-last index value, not the wider index set
                                            // the voice form uses.
                                            paramPayload = sdd.get_aud_system_default_data_payload(out outPayloadSize, VOICE_PARAM_MUTE_DET_ID,
                                               paramSize,
                                               SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_RX, 2, devCat, SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.DUAL_MIC_DISABLED,
                                               (SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE)(0x00011130),
                                               retSR,
                                               0, sec.IdxValueList[0],
                                               sec.IdxValueList[sec.IdxValueList.Count - 2],
                                               0x00010F73,
                                               ref resPayload);
                                        }
                                        else {

                                        paramPayload = sdd.get_aud_system_default_data_payload(out outPayloadSize, VOICE_PARAM_MUTE_DET_ID,
                                           paramSize,
                                           SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_RX, 2, devCat, SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.DUAL_MIC_SINGLE_RM,
                                            (SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE)(0x00011130),
                                           retSR,
                                           0, sec.IdxValueList[0],
                                           sec.IdxValueList[sec.IdxValueList.Count - 2],
                                           0x00010F73,
                                           ref resPayload);
                                        }
                                    }
                                    else if ((69385 == sec.IdxValueList[sec.IdxValueList.Count - 2]) ||
                                             (69407 == sec.IdxValueList[sec.IdxValueList.Count - 2]))
                                    {
                                        if (devCat == SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_SMBLUETOOTH)
                                        {
                                            paramPayload = sdd.get_aud_system_default_data_payload(out outPayloadSize, VOICE_PARAM_MUTE_DET_ID,
                                               paramSize,
                                               SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_RX, 1, devCat, SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.DUAL_MIC_DISABLED,
                                               (SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE)(0x00011130),
                                               retSR,
                                               0, sec.IdxValueList[0],
                                               sec.IdxValueList[sec.IdxValueList.Count - 2],
                                               0x00010F73,
                                               ref resPayload);
                                        }
                                        else
                                        {
                                       paramPayload = sdd.get_aud_system_default_data_payload(out outPayloadSize, VOICE_PARAM_MUTE_DET_ID,
                                          paramSize,
                                          SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_RX, 1, devCat, SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.DUAL_MIC_SINGLE_RM,
                                           (SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE)(0x00011130),
                                          retSR,
                                          0, sec.IdxValueList[0],
                                          sec.IdxValueList[sec.IdxValueList.Count - 2],
                                          0x00010F73,
                                          ref resPayload);
                                        }
                                    }
                                    else
                                    {
                                        if (devCat == SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_SMBLUETOOTH)
                                        {
                                            paramPayload = sdd.get_aud_system_default_data_payload(out outPayloadSize, VOICE_PARAM_MUTE_DET_ID,
                                               paramSize,
                                               SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_RX, 4, devCat, SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.DUAL_MIC_DISABLED,
                                               (SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE)(0x00011130),
                                               retSR,
                                               0, sec.IdxValueList[0],
                                               sec.IdxValueList[sec.IdxValueList.Count - 2],
                                               0x00010F73,
                                               ref resPayload);
                                        }
                                        else
                                        {


                                        paramPayload = sdd.get_aud_system_default_data_payload(out outPayloadSize, VOICE_PARAM_MUTE_DET_ID,
                                           paramSize,
                                           SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_RX, 4, devCat, SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.DUAL_MIC_SINGLE_RM,
                                           (SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE)(0x00011130),
                                           retSR,
                                           0, sec.IdxValueList[0],
                                           sec.IdxValueList[sec.IdxValueList.Count - 2],
                                           0x00010F73,
                                           ref resPayload);
                                        }
                                    }

                                    // As in the voice passes, a zero-size result leaves the entry
                                    // unchanged.
                                    if (outPayloadSize > 0)
                                    {
                                        byte[] byteRep = (byte[])paramPayload;

                                        string errMsg = null;

                                        // Written back to table 1 at the pair that was read.
                                        resCode = acdbFilePro.SetCalData(1, prim, sec, byteRep, true);

                                        if (resCode != QSM_RESULT.SUCCESS)
                                        {
                                            retVal += "Unknown error " + errMsg;
                                            return retVal;
                                        }
                                        updatesAvail = true;
                                    }

                                }
                            }
                        }
                    }
                }
            }

            // The summary line appears only when at least one of the three passes wrote a payload.
            if (updatesAvail)
                retVal += "--> Added support for VOICE_PARAM_MUTE_DET version 0  \\par ";

            return retVal;
        }

        /// <summary>
        /// Removes entries involving VOICE_MODULE_TIMEWARP in two passes, first from table 25 and
        /// then from table 7. It adds one line per pass in which the last attempted removal
        /// succeeded, plus an error line for each failed removal.
        /// </summary>
        public static string removeTimewrapModule(IACDBFileManager acdbFilePro)
        {
            string retVal = "";
            // Reflects only the most recent removal attempted in the current pass: a failure
            // resets it to false, and a later success sets it true again.
            bool removed = false;
            string resVal = "";

            bool retres = true;
            List<PrimaryIndices> cvsPrimIndList = null;
            // An empty primary list for table 25 skips the first pass.
            acdbFilePro.GetPrimeIndicesList(25, out cvsPrimIndList);

            if (cvsPrimIndList != null)
            {
                if (cvsPrimIndList.Count == 0)
                {
                    retres = false;
                }
            }

            List<SecondaryIndices> cvsSecIndList = null;
            if (retres)
            {
                QSM_RESULT resCode = QSM_RESULT.SUCCESS;

                foreach (PrimaryIndices prim in cvsPrimIndList)
                {
                    // The primary's index values are copied into a list so Contains can test them;
                    // a match there marks every secondary under this primary for removal.
                    List<uint> idVals = prim.IdxValueList.ToList();

                    cvsSecIndList = new List<SecondaryIndices>();
                    acdbFilePro.GetSecondaryIndicesList(25, prim, out cvsSecIndList);

                    if (cvsSecIndList != null)
                    {
                        foreach (SecondaryIndices sec in cvsSecIndList)
                        {
                            // An entry is removed when its last secondary index value is the
                            // TimeWrap ID, or when its primary holds that ID anywhere. Example: a
                            // primary {X, TIMEWARP} loses all its secondaries; a primary without
                            // it loses only the secondaries ending in TIMEWARP.
                            if (VOICE_MODULE_TIMEWARP == sec.IdxValueList[sec.IdxValueList.Count - 1] || idVals.Contains(VOICE_MODULE_TIMEWARP))
                            {
                                resCode = acdbFilePro.RemoveCalData(25, prim, sec);

                                if (resCode != QSM_RESULT.SUCCESS)
                                {
                                    retVal = retVal + "Error: " + resVal + "\\par ";
                                    removed = false;
                                    // This break leaves only this primary's secondary loop; later
                                    // primaries are still examined and can set removed back to
                                    // true.
                                    break;
                                }
                                removed = true;
                            }
                        }
                    }
                }
            }

            if (removed)
            {
                retVal += "--> Removed TimeWrap module from VocStreamStatic table \\par ";
            }

            // Flags are reset and the table 25 primary list is fetched again, so the second pass
            // starts from the state left after the first pass's removals.
            retres = true;
            removed = false;
            acdbFilePro.GetPrimeIndicesList(25, out cvsPrimIndList);

            if (cvsPrimIndList != null)
            {
                if (cvsPrimIndList.Count == 0)
                {
                    retres = false;
                }
            }

            cvsSecIndList = null;
            if (retres)
            {
                QSM_RESULT resCode = QSM_RESULT.SUCCESS;

                foreach (PrimaryIndices prim in cvsPrimIndList)
                {
                    List<uint> idVals = prim.IdxValueList.ToList();

                    cvsSecIndList = new List<SecondaryIndices>();
                    // The second pass pairs each table 25 primary with table 7's secondary list
                    // for that primary and removes any matches from table 7.
                    acdbFilePro.GetSecondaryIndicesList(7, prim, out cvsSecIndList);

                    if (cvsSecIndList != null)
                    {
                        foreach (SecondaryIndices sec in cvsSecIndList)
                        {
                            if (VOICE_MODULE_TIMEWARP == sec.IdxValueList[sec.IdxValueList.Count - 1] || idVals.Contains(VOICE_MODULE_TIMEWARP))
                            {
                                resCode = acdbFilePro.RemoveCalData(7, prim, sec);

                                if (resCode != QSM_RESULT.SUCCESS)
                                {
                                    retVal = retVal + "Error: " + resVal + "\\par ";
                                    removed = false;
                                    // As in the first pass, only the secondary loop is left;
                                    // remaining primaries are still visited.
                                    break;
                                }
                                removed = true;
                            }
                        }
                    }
                }
            }

            if (removed)
            {
                // Each pass adds its own line, so the result can hold both lines, one of them, or
                // neither.
                retVal += "--> Removed TimeWrap module from VocStream table \\par ";
            }

            // An empty string means nothing was removed and no removal failed.
            return retVal;
        }

        #endregion  // methods

        #region Public Static_Members
        /// <summary>
        /// A fixed platform name of the same form that the 8996-to-8998 rename in ConvertVers
        /// produces from MSM8996.WP.
        /// </summary>
        public static string SWP_8998WP = "MSM8998.WP";
        #endregion // static members
    }
}
