/*
 * Converts a loaded set of calibration database files and their workspace from one audio software
 * version to the next. ConvertVers first marks listed topologies, modules and parameters as
 * deprecated once for the session. It then runs, for each file in turn, topology and module
 * replacement, calibration-data migration, table cleanup and the version stamp. It ends with
 * workspace-level module replacement, module and topology removal, and a rebuilt voice RX
 * topology. The ID dictionaries held in fields are filled by the Perform* methods and read by the
 * later steps, so those steps must run in that order. Each step returns RTF-style report text,
 * using \par breaks and \b/\b0 bold, which is appended to ConversionSummary.
 */
using System;
using System.Xml;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.Collections.Generic;
using System.Linq;
using ResourcesLibrary;
using SystemDefaultDataUtilityInterOp;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    /// <summary>
    /// Holds the ID tables for one conversion between a fixed source and target software version,
    /// and the steps that apply them through the session manager and the per-file managers.
    /// </summary>
    class Convert_MSM8998_LA_10_0_15_to_SDM845_LA_11_0_0 : SWPConverter
    {
        /// <summary>
        /// When true, the Perform* methods skip filling the ID dictionaries below, and nothing in
        /// this class fills them instead, so they must already be set before ConvertVers runs.
        /// </summary>
        private bool m_useNewDictionaries;
        /// <summary>
        /// Topology IDs to deprecate, mapped to the display names written into the report. Filled
        /// in PerformAVSDeprecation.
        /// </summary>
        private Dictionary<uint, string> m_TIDDict;
        /// <summary>
        /// Module IDs to deprecate, mapped to their report names. Read by DeprecateModules.
        /// </summary>
        private Dictionary<uint, string> m_MIDDict;
        /// <summary>
        /// Parameter IDs to deprecate, mapped to their report names. IDs that also appear in
        /// m_PIDVersionDeprecationMap are deprecated only for the listed versions.
        /// </summary>
        private Dictionary<uint, string> m_PIDDict;
        /// <summary>
        /// Old topology ID mapped to its replacement ID. ReplaceTopology applies it to both voice
        /// and audio device topologies. Several old IDs may map to the same new ID.
        /// </summary>
        private Dictionary<uint, uint> m_TIDDictReplace;
        /// <summary>
        /// Keyed by (old module ID, old module name); the value is the full XML of the replacement
        /// block definition found in the workspace. It stays empty when none of the replacement
        /// blocks exist, and ReplaceModulesInQWSP then returns an empty string.
        /// </summary>
        private Dictionary<Tuple<uint, string>, string> m_MIDDictReplace;
        /// <summary>
        /// Topology IDs removed from the workspace by RemoveTopologiesFromQWSP; the values are only
        /// report names.
        /// </summary>
        private Dictionary<uint, string> m_TIDDictRemove;
        /// <summary>
        /// Module IDs whose calibration entries are deleted from the tables and whose definitions
        /// are removed from the workspace. ModifyComponentsInQWSP takes some keys out after their
        /// modules have been replaced.
        /// </summary>
        private Dictionary<uint, string> m_MIDDictRemove;
        /// <summary>
        /// Parameter ID mapped to the parameter versions to deprecate. It is created here rather
        /// than in PerformAVSDeprecation, so it exists even when m_useNewDictionaries is true. Its
        /// entries are overwritten by indexer, not added, so refilling it on a second run does not
        /// throw.
        /// </summary>
        private Dictionary<uint, List<uint>> m_PIDVersionDeprecationMap = new Dictionary<uint, List<uint>>();

        /// <summary>
        /// Sets up the fixed source and target versions used by ConvertVers. The target's name,
        /// major, minor, revision and CplInfo are copied into every file's version stamp.
        /// </summary>
        public Convert_MSM8998_LA_10_0_15_to_SDM845_LA_11_0_0()
        {
            FromVersion.SWPName = "MSM8998.LA.1.0"; FromVersion.Major = 10; FromVersion.Minor = 0; FromVersion.Revision = 15; FromVersion.CplInfo = 0;
            ToVersion.SWPName = "SDM845.LA.1.0"; ToVersion.Major = 11; ToVersion.Minor = 0; ToVersion.Revision = 0; ToVersion.CplInfo = 0;
            // Called after both versions are set, since the summary it builds is given by the base
            // class.
            GenerateSummary();
        }

        /// <summary>
        /// Only records the dictionary flag. FromVersion, ToVersion and the summary are not set by
        /// this overload.
        /// </summary>
        public Convert_MSM8998_LA_10_0_15_to_SDM845_LA_11_0_0(bool useNewDictionaries)
        {
            m_useNewDictionaries = useNewDictionaries;
        }

        /// <summary>
        /// Runs the full conversion. It deprecates once for the whole session, then for every file
        /// runs replacement, removal and the version stamp, and finally changes the workspace. It
        /// returns false only when no file is loaded. Any exception thrown inside the try block
        /// comes out as a plain System.Exception carrying the original message and stack trace.
        /// </summary>
        public override bool ConvertVers(com.obviro.mm.avt.qact.QACTSessionManagerNS.IQACTSessionManager sessionManager)
        {
            bool result = true;
            string report = "";

            List<IACDBFileManager> currentFiles = null;
            sessionManager.GetACDBFileManagers(out currentFiles);
            AcdbVersionInfo firstVersion = null;
            IACDBVersionInfo fileVersionTmp = null;
            // The first file's version info supplies the codec name for the new version stamp, so
            // at least one file is required. An empty list adds a note to the summary and stops
            // before any change is made.
            if (currentFiles.Count > 0)
            {
                fileVersionTmp = currentFiles[0].FileInfo.VersionInfo;
            }
            else
            {
                this.ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            // Deprecation acts on the session's definitions rather than on one file, so it runs
            // once before the per-file loop. report is passed by ref and keeps growing in the loop
            // below.
            PerformAVSDeprecation(sessionManager, ref report);
            this.ConversionSummary += report;

            try
            {
                // One version object is built and applied to every file, so all files receive the
                // first file's codec name.
                firstVersion = new AcdbVersionInfo(ToVersion.SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, fileVersionTmp.CodecName, ToVersion.CplInfo);
                foreach (IACDBFileManager currentFile in currentFiles)
                {
                    // Replacement must run before removal. Replacement copies data from the old
                    // module entries into new ones, and PerformAVSRemoval then deletes the old
                    // module entries such as 0x00010EEB and 0x00010EE6.
                    PerformAVSReplacement(sessionManager, currentFile, ref report);
                    PerformAVSRemoval(sessionManager, currentFile, ref report);
                    /*Set ACDB version to SDM845.LA.1.0*/
                    currentFile.SetSoftwareVersionInfo(firstVersion);
                }
                // Clearing report here means the text gathered by the per-file steps is not added
                // to ConversionSummary. Only the workspace changes appear after the banner.
                report = "";
                this.ConversionSummary += "=================================== \\par ";
                this.ConversionSummary += " Changes made to ACDB and QWSP \\par ";
                this.ConversionSummary += "=================================== \\par ";
                report += ModifyComponentsInQWSP(sessionManager);
                this.ConversionSummary += report;
            }
            catch (System.Exception ex)
            {
                // Wrapping replaces the original exception type with System.Exception. Callers can
                // only tell failures apart by the message text.
                throw new System.Exception(ex.Message + "\n" + ex.StackTrace);
            }
            return result;
        }

        /*This method is used to retrieve all topologies, modules and parameters that should be deprecated in SDM845.LA.1.0*/
        public void PerformAVSDeprecation(com.obviro.mm.avt.qact.QACTSessionManagerNS.IQACTSessionManager sessionManager, ref string msg)
        {
            // When the flag is false, the three deprecation dictionaries are rebuilt from scratch
            // on every call. Because Add throws on a duplicate key, each list below must keep its
            // IDs unique.
            if (!m_useNewDictionaries)
            {
                m_TIDDict = new Dictionary<uint, string>();
                m_TIDDict.Add(0x00010F77, "VPM_RX_DEFAULT");
                m_TIDDict.Add(0x00010F8A, "VPM_RX_DEFAULT_v2");
                m_TIDDict.Add(0x0001071F, "AUDPROC_POPP_TOPOLOGY_ID_DTS_AUDIO");
                m_TIDDict.Add(0x0001070D, "ADM_CMD_COPP_OPEN_TOPOLOGY_ID_SPEAKER_MONO_AUDIO_COPP_MBDRCV2");
                m_TIDDict.Add(0x0001070E, "ADM_CMD_COPP_OPEN_TOPOLOGY_ID_SPEAKER_STEREO_AUDIO_COPP_MBDRCV2");
                m_TIDDict.Add(0x0001070F, "ADM_CMD_COPP_OPEN_TOPOLOGY_ID_SPEAKER_STEREO_IIR_AUDIO_COPP_MBDRCV2");
                m_TIDDict.Add(0x00010BE4, "ASM_STREAM_POSTPROC_TOPO_ID_DEFAULT");
                m_TIDDict.Add(0x00010D83, "ASM_STREAM_POSTPROC_TOPO_ID_PEAKMETER");
                m_TIDDict.Add(0x00010D8B, "ASM_STREAM_POSTPROC_TOPO_ID_MCH_PEAK_VOL");
                m_TIDDict.Add(0x00010715, "AUDPROC_COPP_TOPOLOGY_ID_MCHAN_IIR_AUDIO");
                m_TIDDict.Add(0x0001076B, "AUDPROC_TOPOLOGY_ID_COMPRESSED_DEFAULT");

                m_TIDDict.Add(0x00010313, "AUDIO_RX_MONO_COPP");
                m_TIDDict.Add(0x00010314, "AUDIO_RX_STEREO_COPP");
                m_TIDDict.Add(0x00010704, "SPEAKER_STEREO_IIR_AUDIO_COPP");
                m_TIDDict.Add(0x0001031B, "SPEAKER_MCH_PEAK_VOL");
                m_TIDDict.Add(0x00010315, "AUDIO_TX_MONO_COPP");
                m_TIDDict.Add(0x00010316, "AUDIO_TX_STEREO_COPP");
                m_TIDDict.Add(0x00010355, "DEFAULT_MIC_AUDIO_COPP_MBDRCV3");
                m_TIDDict.Add(0x00010354, "DEFAULT_AUDIO_COPP_MBDRCV3");
                m_TIDDict.Add(0x00010317, "PEAKMETER_AUDIO_COPP");
                m_TIDDict.Add(0x00010BE3, "DEFAULT_AUDIO_COPP");

                m_TIDDict.Add(0x0001089E, "AUDIO_PLUS_HEADPHONE");
                m_TIDDict.Add(0x0001089F, "AUDIO_PLUS_SPEAKER");
                m_TIDDict.Add(0x000108A0, "AUDIO_PLUS");

                m_MIDDict = new Dictionary<uint, string>();
                m_MIDDict.Add(0x00010EEB, "RX_VOICE_FNS");
                m_MIDDict.Add(0x00010EE6, "RX_VOICE_MBDRC");
                m_MIDDict.Add(0x00010F20, "VOCIE_RX_GAIN");
                m_MIDDict.Add(0x00010EE2, "WV1");
                m_MIDDict.Add(0x00010C3D, "AUDIO_TX_HPF_IIR");
                m_MIDDict.Add(0x00010C41, "AUDIO_TX_IIR");
                m_MIDDict.Add(0x00010705, "AUDIO_IIR_LEFT");
                m_MIDDict.Add(0x00010706, "AUDIO_IIR_RIGHT");
                m_MIDDict.Add(0x00010C02, "AUDIO_IIR");
                m_MIDDict.Add(0x00010C06, "AUDIO_MBDRC");
                m_MIDDict.Add(0x0001070B, "AUDIO_MBDRC2");
                m_MIDDict.Add(0x00010C37, "AUDIO_RX_CODEC_GAIN");
                m_MIDDict.Add(0x0001071B, "AUDPROC_MODULE_ID_DTS_DIALNORM");
                m_MIDDict.Add(0x0001071D, "AUDPROC_MODULE_ID_DTS_DRC");
                m_MIDDict.Add(0x00010230, "AFE_HW_MAD");
                m_MIDDict.Add(0x00012C0D, "LSM_VOICE_WAKEUP_V2");
                m_MIDDict.Add(0x0001022D, "AFE_SOUND_CLASSIFICATION");

                m_PIDDict = new Dictionary<uint, string>();
                m_PIDDict.Add(0x00010E04, "VOICE_WV_PARAM");
                m_PIDDict.Add(0x00010E0B, "VOICE_FNS_PARAM");
                m_PIDDict.Add(0x00010E08, "VOICE_MBDRC_CONFIG_PARAM");

                m_PIDDict.Add(0x00010C3E, "AUDIO_TX_HPF_IIR_ENABLE");
                m_PIDDict.Add(0x00010C3F, "AUDIO_TX_HPF_IIR_PREGAIN");
                m_PIDDict.Add(0x00010C40, "AUDIO_TX_HPF_IIR_CONFIG_PARAM");
                m_PIDDict.Add(0x00010C42, "AUDIO_TX_IIR_ENABLE");
                m_PIDDict.Add(0x00010C43, "AUDIO_TX_IIR_PREGAIN");
                m_PIDDict.Add(0x00010C44, "AUDIO_TX_IIR_CONFIG_PARAM");
                m_PIDDict.Add(0x00010C03, "AUDIO_IIR_ENABLE");
                m_PIDDict.Add(0x00010C04, "AUDIO_IIR_PREGAIN");
                m_PIDDict.Add(0x00010C05, "AUDIO_IIR_CONFIG_PARAM");
                m_PIDDict.Add(0x00010C07, "AUDIO_MBDRC_ENABLE");
                m_PIDDict.Add(0x00010C08, "AUDIO_MBDRC_CONFIG_PARAM");
                m_PIDDict.Add(0x0001070C, "AUDIO_MBDRC_CONFIG_PARAM2");
                m_PIDDict.Add(0x0001071C, "AUDPROC_PARAM_ID_DTS_DIALNORM_ENABLE");
                m_PIDDict.Add(0x0001071E, "AUDPROC_PARAM_ID_DTS_DRC_RATIO");
                m_PIDDict.Add(0x00010C38, "AUDIO_RX_CODEC_GAIN");
                m_PIDDict.Add(0x00010E67, "VOICE_MBDRC_FILTER_XOVER_FREQ");
                m_PIDDict.Add(0x00010E80, "VOICE_PARAM_FNS_V3");

                m_PIDDict.Add(0x00010E07, "VOICE_PBE_PARAM");
                m_PIDDict.Add(0x00010E17, "VOICE_AIG_PARAM");

                m_PIDDict.Add(0x00010216, "AFE_PARAM_ID_AANC_CFG1");
                m_PIDDict.Add(0x00010217, "AFE_PARAM_ID_AANC_CFG2");

                // Limits the deprecation of these two parameters to the listed versions. For
                // 0x00010216 only version 1 is deprecated, and for 0x00010217 versions 1, 2 and 3.
                m_PIDVersionDeprecationMap[0x00010216] = new List<uint>() { 0x00000001 };
                m_PIDVersionDeprecationMap[0x00010217] = new List<uint>() { 0x00000001, 0x00000002, 0x00000003 };
            }

            // All deprecation in this class targets the ADSP definitions. The three steps below
            // append their reports in the order topologies, modules, parameters.
            DSP_TYPE dsp = DSP_TYPE.ADSP;

            /*Topologies*/
            msg += DeprecateTopologies(sessionManager, dsp);
            msg += "\\par ";
            /*Modules*/
            msg += DeprecateModules(sessionManager, dsp);
            msg += "\\par ";
            /*Parameters*/
            msg += DeprecateParameters(sessionManager, dsp);
            msg += "\\par ";
        }

        /*This method is used for replacing AVS for the next software version*/
        public void PerformAVSReplacement(com.obviro.mm.avt.qact.QACTSessionManagerNS.IQACTSessionManager sessionManager, IACDBFileManager acdbFilePro, ref string msg)
        {
            XmlNode blockList;
            sessionManager.GetAllBlockDefinitionsComplete(out blockList);
            // Every block definition in the workspace is scanned. The replacement map stores the
            // XML of the newer module that will stand in for each deprecated one.
            XmlNodeList blocks = blockList.SelectNodes("Block");
            // The replace maps are rebuilt on each call, and this method runs once per file. Since
            // the block list comes from the session, each file gets the same maps.
            if (!m_useNewDictionaries)
            {
                m_TIDDictReplace = new Dictionary<uint, uint>();
                m_TIDDictReplace.Add(0x00010F71, 0x00010F89);
                m_TIDDictReplace.Add(0x00010F77, 0x00010F8B);
                m_TIDDictReplace.Add(0x00010F8A, 0x00010F8B);
                string value = "";
                uint ID = 0;
                List<uint> SRCTiList = new List<uint>();
                // Kept as a field so that ModifyComponentsInQWSP can use it after the per-file
                // loop to swap the module definitions in the workspace.
                m_MIDDictReplace = new Dictionary<Tuple<uint, string>, string>();

                // Maps four new block IDs to the old modules they replace, for example block
                // 0x00010F24 to old module 0x00010EEB. Blocks with any other ID are ignored.
                foreach (XmlNode tmpNode in blocks)
                {
                    ID = ConverterUtils.ConvertIDStrToUInt32(tmpNode.Attributes["ID"].Value);
                    value = tmpNode.OuterXml;
                    switch (ID)
                    {
                        case 0x00010F17:
                            // SRCTiList keeps only the first block with a given ID. A second block
                            // with the same ID would otherwise call Add with a key that already
                            // exists and throw.
                            if (!SRCTiList.Contains(0x00010F17))
                            {
                                m_MIDDictReplace.Add(new Tuple<uint, string>(0x00010F08, "TX_VOICE_FPECNS_QM"), value);
                                SRCTiList.Add(0x00010F17);
                            }
                            break;
                        case 0x00010F24:
                            if (!SRCTiList.Contains(0x00010F24))
                            {
                                m_MIDDictReplace.Add(new Tuple<uint, string>(0x00010EEB, "RX_VOICE_FNS"), value);
                                SRCTiList.Add(0x00010F24);
                            }
                            break;
                        case 0x00010F23:
                            if (!SRCTiList.Contains(0x00010F23))
                            {
                                m_MIDDictReplace.Add(new Tuple<uint, string>(0x00010EE6, "RX_VOICE_MBDRC"), value);
                                SRCTiList.Add(0x00010F23);
                            }
                            break;
                        case 0x00010F1F:
                            if (!SRCTiList.Contains(0x00010F1F))
                            {
                                m_MIDDictReplace.Add(new Tuple<uint, string>(0x00010EE0, "TX_VOICE_SMECNS"), value);
                                SRCTiList.Add(0x00010F1F);
                            }
                            break;
                    }

                }
            }
            // Order per file: device topologies first, then module calibration data, then
            // parameter updates. Each result is followed by a \par break.
            msg += ReplaceTopology(acdbFilePro, sessionManager);
            msg += "\\par ";
            msg += ReplaceModuleCalData(acdbFilePro, sessionManager);
            msg += "\\par ";
            msg += ReplaceParameters(acdbFilePro);
            msg += "\\par ";
        }

        /*This method is used to remove the deprecated modules from the ACDB file*/
        public string PerformAVSRemoval(com.obviro.mm.avt.qact.QACTSessionManagerNS.IQACTSessionManager sessionManager, IACDBFileManager acdbFilePro, ref string msg)
        {
            // The removal maps are also rebuilt for each file. This restores 0x00010EEB and
            // 0x00010EE6, which ModifyComponentsInQWSP removes from m_MIDDictRemove at the end of
            // an earlier run.
            if (!m_useNewDictionaries)
            {

                m_TIDDictRemove = new Dictionary<uint, string>();
                m_TIDDictRemove.Add(0x00010F77, "VOICE_RX_Default");
                m_TIDDictRemove.Add(0x00010F8A, "VOICE_RX_Default_V2");
                m_TIDDictRemove.Add(0x00010F71, "VOICE_TX_SingleMicEcns");

                m_MIDDictRemove = new Dictionary<uint, string>();
                m_MIDDictRemove.Add(0x00010F08, "TX_VOICE_FPECNS_QM");
                m_MIDDictRemove.Add(0x00010775, "AUDIO_DS1AP");
                m_MIDDictRemove.Add(0x00010EE0, "VOICE_MODULE_SMECNS");
                m_MIDDictRemove.Add(0x00010EEB, "RX_VOICE_FNS");
                m_MIDDictRemove.Add(0x00010EE6, "RX_VOICE_MBDRC");
            }
            // Deletes every calibration entry whose module is a key of m_MIDDictRemove. msg is
            // both extended through ref and returned.
            msg += RemoveModulesFromTables(acdbFilePro);
            msg += "\\par ";
            return msg;
        }


        /*This method is used for deprecating Topologies*/
        private string DeprecateTopologies(com.obviro.mm.avt.qact.QACTSessionManagerNS.IQACTSessionManager sessionManager, DSP_TYPE dspType)
        {
            // Asks the session to deprecate each topology in m_TIDDict. Every ID is listed in the
            // first section whatever its result; IDs whose call did not return SUCCESS are listed
            // again in a second section. When all calls succeed, only the first section is
            // returned.
            string msg_good = "The following topologies have been deprecated: \\par ";
            string msg_bad = "The following topologies were not found in the workspacefile, but will be deprecated soon: \\par ";
            com.obviro.mm.avt.qact.QACTSessionManagerNS.QSMResult res = null;
            bool processOk = true;
            foreach (uint ID in m_TIDDict.Keys)
            {
                // The loop goes on after a failure, so a missing topology does not stop the rest
                // from being deprecated.
                res = sessionManager.DeprecateTopology(dspType, ID);
                msg_good += "-->" + m_TIDDict[ID];
                msg_good += "\\par ";
                if (res.Code != com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                {
                    msg_bad += "-->" + m_TIDDict[ID];
                    msg_bad += "\\par ";
                    processOk = false;
                }
            }
            // processOk becomes false after the first failure and stays false, which decides
            // whether the second section is added.
            if (processOk)
            {
                return msg_good;
            }
            return msg_good + "\\par " + msg_bad;
        }

        /*This method is used for deprecating Modules*/
        private string DeprecateModules(com.obviro.mm.avt.qact.QACTSessionManagerNS.IQACTSessionManager sessionManager, DSP_TYPE dspType)
        {
            string msg_good = "The following modules have been deprecated: \\par ";
            string msg_bad = "The following modules were not found in the workspacefile, but will be deprecated soon: \\par ";
            com.obviro.mm.avt.qact.QACTSessionManagerNS.QSMResult res = null;
            bool processOk = true;
            foreach (uint ID in m_MIDDict.Keys)
            {
                res = sessionManager.DeprecateModule(dspType, ID);
                msg_good += "-->" + m_MIDDict[ID];
                msg_good += "\\par ";
                if (res.Code != com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                {
                    msg_bad += "-->" + m_MIDDict[ID];
                    msg_bad += "\\par ";
                    processOk = false;
                }
            }
            if (processOk)
            {
                return msg_good;
            }
            return msg_good + "\\par " + msg_bad;
        }

        /*This method is used for deprecating Parameters*/
        private string DeprecateParameters(com.obviro.mm.avt.qact.QACTSessionManagerNS.IQACTSessionManager sessionManager, DSP_TYPE dspType)
        {
            string msg_good = "The following parameters have been deprecated: \\par ";
            string msg_bad = "The following parameters were not found in the workspacefile, but will be deprecated soon: \\par ";
            com.obviro.mm.avt.qact.QACTSessionManagerNS.QSMResult res = null;
            bool processOk = true;
            foreach (uint ID in m_PIDDict.Keys)
            {
                // The whole version map is passed, not only this ID's list. For example,
                // 0x00010216 passes the map holding both 0x00010216 and 0x00010217, and the
                // session gets the parameter ID alongside it.
                if (m_PIDVersionDeprecationMap.ContainsKey(ID))
                {
                    res = sessionManager.DeprecateParameter(dspType, ID, m_PIDVersionDeprecationMap);
                }
                else {
                    // null is passed for parameters without an entry in the version map, such as
                    // 0x00010E04.
                    res = sessionManager.DeprecateParameter(dspType, ID, null);
                }
                msg_good += "-->" + m_PIDDict[ID];
                msg_good += "\\par ";
                if (res.Code != com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                {
                    msg_bad += "-->" + m_PIDDict[ID];
                    msg_bad += "\\par ";
                    processOk = false;
                }

            }
            if (processOk)
            {
                return msg_good;
            }
            return msg_good + "\\par " + msg_bad;
        }

        /*This method is used for replacing topologies of the devices*/
        public string ReplaceTopology(com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.IACDBFileManager acdbFilePro, com.obviro.mm.avt.qact.QACTSessionManagerNS.IQACTSessionManager sessionManager)
        {
            string msg = "";
            string inter = "";
            com.obviro.mm.avt.qact.QACTSessionManagerNS.QSMResult res = null;
            bool flag = false;
            try
            {
                // Device info is fetched again for each pair. A device edited for an earlier pair
                // is then read in its stored state, if the manager returns current data.
                foreach (KeyValuePair<uint, uint> pair in m_TIDDictReplace)
                {
                    List<DeviceProperties> dev_info = null;
                    acdbFilePro.GetAllDeviceInfo(out dev_info);
                    // A null device list throws. The catch below turns that into report text, so
                    // one file without devices does not stop the conversion.
                    if (dev_info == null)
                    {
                        throw new System.Exception("No device info for this device: " + acdbFilePro.FileInfo.DeviceCategory);
                    }
                    uint toVal = pair.Value;
                    uint fromVal = pair.Key;
                    foreach (DeviceProperties props in dev_info)
                    {
                        //set new topology
                        VoiceTopology vtop = props.GetVoiceTopology();
                        AudioTopologyList atop = props.GetAudioTopology();
                        // A device with voice topology 0x00010F77 or 0x00010F8A gets 0x00010F8B,
                        // since both pairs map there. A device already on 0x00010F8B is left
                        // alone.
                        if (vtop != null && vtop.TopologyId == fromVal)
                        {
                            res = EditDeviceTopology(sessionManager, props, ACDBV3DevicePropertyPIDS.VOCPROC_CMN_TOPID, new VoiceTopology(toVal));
                            if (res.Code == com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                            {
                                flag = true;
                            }
                            else
                            {
                                inter = inter + "Failed to update topology: " + fromVal.ToString("X8") + " to " + toVal.ToString("X8") + res.LogMessage;
                            }
                        }
                        //Change Audio Topology
                        if (atop != null)
                        {
                            //Audio topology not empty
                            if (atop.Count() > 0)
                            {
                                // The audio topology list is copied entry by entry, so that only
                                // matching entries change and the rest keep their position and app
                                // type.
                                bool replaced = false;
                                AudioTopologyList new_atop = new AudioTopologyList();
                                foreach (AudioTopology topology in atop)
                                {
                                    if (topology.TopologyId == fromVal)
                                    {
                                        // The app type is kept and only the topology ID changes.
                                        // For example, an entry (app type A, 0x00010F71) becomes
                                        // (A, 0x00010F89).
                                        new_atop.Add(new AudioTopology(topology.AppTypeId, toVal));
                                        replaced = true;
                                    }
                                    else
                                    {
                                        new_atop.Add(topology);
                                    }
                                }
                                // The device is edited only when something was replaced, so
                                // unchanged devices cause no session calls.
                                if (replaced)
                                {
                                    res = EditDeviceTopology(sessionManager, props, ACDBV3DevicePropertyPIDS.AUDPROC_CMN_TOPID, new_atop);
                                    if (res.Code == com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                                    {
                                        flag = true;
                                    }
                                    else
                                    {
                                        inter = inter + "Failed to update topology. " + res.LogMessage;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // This text is followed by the flag-based text below. A thrown failure with no
                // prior success therefore reads "Failed to replace topologies." twice.
                msg = msg + "Failed to replace topologies. " + e.Message;
            }
            // flag is set by any single successful edit. One success among several failures still
            // reports success.
            if (flag)
            {
                msg += "Successfully replaced topologies";
            }
            else
            {
                msg += "Failed to replace topologies. ";
            }
            return msg;
        }
        /// <summary>
        /// Applies one property change to a device in two steps: EditDeviceTopology and then
        /// SetDeviceInfo. If the first call fails, the second is skipped and the first result is
        /// returned; otherwise the second call's result is returned. Both failure checks and the
        /// final return give back the same object.
        /// </summary>
        private com.obviro.mm.avt.qact.QACTSessionManagerNS.QSMResult EditDeviceTopology(com.obviro.mm.avt.qact.QACTSessionManagerNS.IQACTSessionManager sessionManager, DeviceProperties currentDevProperty, uint propertyId, PropertyData propertyData)
        {
            uint devId = currentDevProperty.DeviceId;
            // The change is made on a clone, so the caller's DeviceProperties keeps its old data
            // even when the session calls fail.
            DeviceProperties modifiedDevProp = currentDevProperty.Clone();
            modifiedDevProp.SetPropertyData(propertyId, propertyData);
            // The property ID is marked as edited next to its new data, so the change is
            // identified by property rather than by the whole device record.
            modifiedDevProp.AddEditedProperty(propertyId);
            com.obviro.mm.avt.qact.QACTSessionManagerNS.QSMResult res = sessionManager.EditDeviceTopology(devId, modifiedDevProp);
            if (res.Code != com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                return res;
            }
            res = sessionManager.SetDeviceInfo(devId, modifiedDevProp);
            if (res.Code != com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                return res;
            }
            return res;
        }

        /*This method is used to replace the deprecated MID in the QWSP by a new MID*/
        public string ReplaceModulesInQWSP(com.obviro.mm.avt.qact.QACTSessionManagerNS.IQACTSessionManager sessionManager, DSP_TYPE dspType)
        {
            string msg_good = "\\b The following modules have been replaced: \\b0 \\par ";
            string msg_bad = "Failed to replace the following modules: \\par ";
            com.obviro.mm.avt.qact.QACTSessionManagerNS.QSMResult replacestatus = null;
            bool processOk = true;

            // A single XmlDocument is reused for every entry. LoadXml replaces its content each
            // time, so xd.FirstChild is always the block for the current key.
            XmlDocument xd = new XmlDocument();
            // Returns an empty string when no replacement blocks were found, so the caller adds no
            // header for this step.
            if (m_MIDDictReplace.Count == 0)
            {
                return "";
            }
            foreach (Tuple<uint, string> tup in m_MIDDictReplace.Keys)
            {
                xd.LoadXml(m_MIDDictReplace[tup]);
                // tup.Item1 is the old module ID. The new block's XML node tells the session which
                // definition takes its place.
                replacestatus = sessionManager.ReplaceModule(dspType, tup.Item1, xd.FirstChild);
                // The new block's "name" attribute is read for every entry, even when
                // ReplaceModule fails. A block without that attribute would throw here.
                msg_good += tup.Item2 + " -- replaced by -->" + xd.FirstChild.Attributes["name"].Value;
                msg_good += "\\par ";
                if (replacestatus.Code != com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                {
                    msg_bad += tup.Item2;
                    msg_bad += "\\par ";
                    processOk = false;
                }

            }
            if (processOk)
            {
                return msg_good;
            }
            return msg_good + "\\par " + msg_bad;
        }

        /*This method is used to move the calibration data of deprecated modules to their new versions*/
        private string ReplaceModuleCalData(com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.IACDBFileManager acdbFilePro, com.obviro.mm.avt.qact.QACTSessionManagerNS.IQACTSessionManager sessionManager)
        {
            // Migrates the data of three modules: FNS, MBDRC and SMECNS. Each helper works alone
            // on the whole file and returns only its own report text.
            string msg = "";
            msg += ReplaceCalData_FNS_with_FNS_V2(acdbFilePro);
            msg += ReplaceCalData_MBDRC_with_MBDRC_V2(acdbFilePro);
            msg += ReplaceCalData_SMECNS_with_SMECNS_V2(sessionManager, acdbFilePro);
            return msg;
        }

        /*This method is used to update parameter values for an existing parameter*/
        private string ReplaceParameters(IACDBFileManager acdbFilePro)
        {
            // AVC_RVE is the only parameter updated at this stage. Its helper moves the old
            // parameter's data into the new parameter ID.
            string returval = "";

            /* Update AVC_RVE_V2 parameter for 8998 default feature values*/
            returval += UpdateAVC_RVEData(acdbFilePro);

            return returval;
        }

        /// <summary>
        /// Applies the workspace-level changes after all files are converted. It replaces module
        /// definitions, removes modules and topologies, and then rebuilds the voice RX topology.
        /// The last step adds nothing to the returned text.
        /// </summary>
        public string ModifyComponentsInQWSP(com.obviro.mm.avt.qact.QACTSessionManagerNS.IQACTSessionManager sessionManager)
        {
            string msg = "";
            // Module replacement runs before removal. The two removals below then keep the
            // replaced IDs out of RemoveUnsupportedModules.
            msg += ReplaceModulesInQWSP(sessionManager, DSP_TYPE.ADSP);
            msg += " \\par ";
            // 0x00010EEB and 0x00010EE6 were swapped for newer modules just above, so they are not
            // also removed. Dictionary.Remove leaves the map unchanged when the key is absent, as
            // with 0x00010EE2, which this class never adds to m_MIDDictRemove.
            m_MIDDictRemove.Remove(0x00010EEB);
            m_MIDDictRemove.Remove(0x00010EE6);
            m_MIDDictRemove.Remove(0x00010EE2);
            msg += RemoveModulesFromQWSP(sessionManager, DSP_TYPE.ADSP);
            msg += " \\par ";
            msg += RemoveTopologiesFromQWSP(sessionManager);
            msg += " \\par ";
            // Runs last, after topology removal, so the new topology definition is added to the
            // workspace in its final state.
            UpdateVoiceRxDefaultV3_WithWV_V1(sessionManager);
            return msg;
        }


        /*This removes topologies from the current workspace*/
        public string RemoveTopologiesFromQWSP(com.obviro.mm.avt.qact.QACTSessionManagerNS.IQACTSessionManager sessionManager)
        {
            com.obviro.mm.avt.qact.QACTSessionManagerNS.QSMResult removed = null;
            string msg_good = "\\b Removed the following topologies: \\b0 ";
            msg_good += " \\par";
            string msg = "";
            // Every removal ID goes into one map with the value 0, so the session removes them all
            // in a single call.
            Dictionary<uint, uint> removeSet = new Dictionary<uint, uint>();
            foreach (uint ID in m_TIDDictRemove.Keys)
            {
                removeSet.Add(ID, 0);
                msg += "-->" + m_TIDDictRemove[ID];
                msg += " \\par";
            }
            // One call covers all topologies. Any non-SUCCESS result drops the whole section,
            // including the names built above.
            removed = sessionManager.RemoveTopology(removeSet);

            if (removed.Code != com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                return "";
            }
            msg_good += msg;
            return msg_good;
        }



        /*This method is used to remove modules present in the current workspace.*/
        private string RemoveModulesFromQWSP(com.obviro.mm.avt.qact.QACTSessionManagerNS.IQACTSessionManager sessionManager, DSP_TYPE dspType)
        {
            com.obviro.mm.avt.qact.QACTSessionManagerNS.QSMResult removed = null;
            string msg_good = "\\b Removed \\b0 the following modules: \\par ";
            string msg_bad = "Failed to remove modules \\par ";
            // The current keys are passed as a snapshot list. ModifyComponentsInQWSP has already
            // taken the replaced modules out of that key set.
            removed = sessionManager.RemoveUnsupportedModules(dspType, this.m_MIDDictRemove.Keys.ToList());
            if (removed.Code != com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                return msg_bad;
            }
            // Lists every name still in the map, in dictionary order. On failure the function has
            // already returned the short failure text.
            foreach (string val in this.m_MIDDictRemove.Values)
            {
                msg_good = msg_good + "-->" + val + "\\par ";
            }

            return msg_good;
        }


        /// <summary>
        /// Deletes, in each listed table, every calibration entry whose module is a key of
        /// m_MIDDictRemove. The report lists each removed module name once. The module ID is read
        /// from the second-to-last value of each secondary index.
        /// </summary>
        public string RemoveModulesFromTables(com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.IACDBFileManager acdbFilePro)
        {
            com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT exeres = QSM_RESULT.SUCCESS;
            string msg_good = "";
            bool processOk = true;
            bool deleted = false;
            List<string> removedMID = new List<string>();
            // Table 1 appears twice, so it is scanned twice. The second pass only sees entries
            // left after the first.
            List<uint> sysTables = new List<uint>() { 1, 4, 1, 3, 5, 24, 23, 7, 25 };
            foreach (uint tableId in sysTables)
            {
                List<PrimaryIndices> primeIndxs;
                List<SecondaryIndices> secIndxs = null;
                acdbFilePro.GetPrimeIndicesList(tableId, out primeIndxs);
                // A table with no primary indices is skipped. processOk is reset for every table.
                processOk = (primeIndxs != null && primeIndxs.Count > 0);
                if (processOk)
                {
                    foreach (var pIndx in primeIndxs)
                    {
                        secIndxs = new List<SecondaryIndices>();
                        acdbFilePro.GetSecondaryIndicesList(tableId, pIndx, out secIndxs);
                        if (secIndxs != null)
                        {
                            foreach (var sndIndx in secIndxs)
                            {
                                // The secondary index layout puts the module ID second to last and
                                // the parameter ID last. An index such as [..., 0x00010EE0, P]
                                // therefore matches SMECNS.
                                uint currentMid =
                                    sndIndx.IdxValueList[sndIndx.IdxValueList.Count - 2];
                                if (m_MIDDictRemove.ContainsKey(currentMid))
                                {
                                    // The name is recorded once per module, even though each
                                    // module usually has several parameter entries.
                                    if (!removedMID.Contains(m_MIDDictRemove[currentMid]))
                                    {
                                        removedMID.Add(m_MIDDictRemove[currentMid]);
                                    }
                                    // The entry is removed from the file while the loop walks
                                    // secIndxs, which was fetched before any removal.
                                    exeres = acdbFilePro.RemoveCalData(tableId, pIndx, sndIndx);
                                    if (exeres != QSM_RESULT.SUCCESS)
                                    {
                                        string exeResStr = "Failed to remove module: " + m_MIDDictRemove[currentMid];
                                        msg_good = msg_good + "Error: " + exeResStr + "\\par ";
                                        deleted = false;
                                        // break only leaves the loop over this primary index's
                                        // entries. The remaining primary indices and tables are
                                        // still processed.
                                        break;
                                    }
                                    deleted = true;
                                }
                            }
                        }
                    }
                }
            }
            // deleted holds the result of the last removal attempt. The list is printed only if
            // that last attempt succeeded.
            if (deleted)
            {
                msg_good += "\\b Removed the following modules data from calibration tables: \\b0 \\par ";
                foreach (string str in removedMID)
                {
                    msg_good = msg_good + "-->" + str + "\\par ";
                }
                msg_good += "\\par ";
            }
            return msg_good;
        }


        /// <summary>
        /// Moves RX FNS V1 data to FNS V2 for each matching entry in each listed table. The enable
        /// parameter 0x00010E00 gets the fixed payload built below, while the FNS parameter IDs get
        /// default data for the V3 parameter. In tables 24 and 23, the vocoder module map of each
        /// primary index is also rewritten.
        /// </summary>
        public string ReplaceCalData_FNS_with_FNS_V2(com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.IACDBFileManager acdbFilePro)
        {
            QSM_RESULT exeres = QSM_RESULT.SUCCESS;
            // Supplies default payloads through get_voc_system_default_data_payload. The payload
            // size comes back through payLoadSize.
            ISystemDefaultDataRepository SystemDefDat = new SystemDefaultDataRepositoryClass();
            uint payLoadSize = 0;
            string msg_good = "";
            bool processOk = true;
            bool success = false;
            string exeResStr = "";
            // Used only for the 0x00010E00 parameter. It is converted to bytes at the point of
            // use.
            string emptyPayloadHex = "00000000";

            // The table order here (1, 3, 5, 24, 23, 7, 25) is the same in the MBDRC and WideVoice
            // helpers.
            List<uint> tableIds = new List<uint>() { 1, 3, 5, 24, 23, 7, 25 };

            uint RX_VOICE_FNS_MID = 0x00010EEB;
            uint RX_VOICE_FNS_V2_MID = 0x00010F24;
            uint RX_VOICE_FNS_V3_MID = 0x00010E80;
            foreach (uint tableId in tableIds)
            {
                List<PrimaryIndices> primeIndxs;
                List<SecondaryIndices> secIndxs = null;
                List<SecondaryIndices> sndIndxfind;
                acdbFilePro.GetPrimeIndicesList(tableId, out primeIndxs);
                processOk = (primeIndxs != null && primeIndxs.Count > 0);
                if (processOk)
                {
                    foreach (var pIndx in primeIndxs)
                    {
                        secIndxs = new List<SecondaryIndices>();
                        acdbFilePro.GetSecondaryIndicesList(tableId, pIndx, out secIndxs);
                        if (secIndxs != null)
                        {

                            // An entry is selected if the V1 module ID appears anywhere in its
                            // index values. The code below then assumes that ID sits second to
                            // last.
                            sndIndxfind = secIndxs.FindAll(sndIndx => sndIndx.IdxValueList.ToList().Contains(RX_VOICE_FNS_MID));
                            foreach (var indxs in sndIndxfind)
                            {
                                List<uint> tmpidVlist = new List<uint>(indxs.IdxValueList);
                                // The new index copies the old one and changes only the module
                                // position, so all the device and context values are kept.
                                tmpidVlist[tmpidVlist.Count - 2] = RX_VOICE_FNS_V2_MID;
                                SecondaryIndices tmpIndex = null;
                                // The old parameter ID decides what is written. Any parameter
                                // other than the three handled here sets an error and ends the
                                // loop for this primary index.
                                switch (indxs.IdxValueList[indxs.IdxValueList.Count - 1])
                                {
                                    case 0x00010E00:
                                        tmpidVlist[tmpidVlist.Count - 1] = 0x00010E00;
                                        tmpIndex = new SecondaryIndices(tmpidVlist.ToArray());
                                        byte[] emptyPayload = ConverterUtils.ConvertHexStringToBytes(emptyPayloadHex);
                                        exeres = acdbFilePro.SetCalData(tableId, pIndx, tmpIndex, emptyPayload, true);
                                        break;
                                    // Both old FNS parameter IDs are mapped to the single V3
                                    // parameter. An entry with 0x00010E0B and one with 0x00010E43
                                    // under the same context both write to the same new index.
                                    case 0x00010E0B:
                                    case 0x00010E43:
                                        // The default is requested for 48000 Hz and the RX
                                        // direction with the V2 module ID as context. None of the
                                        // old entry's own values feed into the new payload.
                                        object out_data_arr_out = SystemDefDat.get_voc_system_default_data_payload(out payLoadSize, RX_VOICE_FNS_V3_MID,
                                        0, (SYSDEF_VOCPROC_SAMPLERATE)48000, SYSDEF_DIRECTION.RX, 0, 1, SYSDEF_DEVICE_CATEGORY.UNKNOWN, SYSDEF_DEVICE_CATEGORY.UNKNOWN,
                                                                                SYSDEF_DUAL_MIC_DEVICE_MODE._NA, SYSDEF_SAMPLERATE._UNKNOWN, SYSDEF_SAMPLERATE._UNKNOWN, 0, 0, 0, 0, RX_VOICE_FNS_V2_MID, 0);
                                        // A zero payload size counts as failure and nothing is
                                        // written for that entry.
                                        if (payLoadSize > 0)
                                        {
                                            tmpidVlist[tmpidVlist.Count - 1] = RX_VOICE_FNS_V3_MID;
                                            tmpIndex = new SecondaryIndices(tmpidVlist.ToArray());
                                            byte[] out_data_arr = (byte[])out_data_arr_out;
                                            exeres = acdbFilePro.SetCalData(tableId, pIndx, tmpIndex, out_data_arr, true);
                                        }
                                        else
                                        {
                                            exeres = QSM_RESULT.ERROR_UNKNOWN;
                                        }
                                        break;
                                    default:
                                        exeres = QSM_RESULT.ERROR_UNKNOWN;
                                        break;
                                }
                                if (exeres != QSM_RESULT.SUCCESS)
                                {
                                    exeResStr = "Failed to replace module data FNS V1";
                                    msg_good = msg_good + "Error: " + exeResStr + "\\par ";
                                    success = false;
                                    // After a failure the rest of this primary index's entries are
                                    // skipped. The next primary index starts fresh, and success
                                    // can become true again there.
                                    break;
                                }
                                success = true;
                            }

                            // Vocoder tables 24 and 23 also carry a module map for each primary
                            // index. REPLACE swaps the V1 module for V2 in that map. It runs even
                            // when no entry matched, and then does nothing unless the map lists
                            // the V1 module.
                            if (tableId == 24 ||
                                tableId == 23)
                            {
                                UpdateVocoderModuleMap(acdbFilePro, pIndx,
                                    RX_VOICE_FNS_MID, RX_VOICE_FNS_V2_MID,
                                    VOCODER_MAP_OPERATIONS.REPLACE);
                            }
                        }
                    }
                }
            }
            // success holds the result of the last entry processed across all tables, so one
            // earlier error can still end in the success line.
            if (success)
            {
                msg_good += "--> \\b Replaced \\b0 module data for FNS V1 with FNS V2";
                msg_good += "\\par ";
            }

            return msg_good;
        }

        /*This method is used to replace the calibration data of module parameters deprecated by a new module paramter*/
        public string ReplaceCalData_MBDRC_with_MBDRC_V2(com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.IACDBFileManager acdbFilePro)
        {
            // Used as the V2 config payload only when the old entry's data comes back null.
            // Otherwise the payload is rebuilt from the old data below.
            string msg_payload_old = "010000000100F4010001B87E6200620000000100010090002C010010280A9AFF736BEF00F84553023449A720000000FD280A0000E8ED7700E8ED77003449A81B33F3000094BB9B04E8ED77003449000000000000";
            string msg_payload_old2 = "00000000000000000000000000000000";

            QSM_RESULT res = QSM_RESULT.SUCCESS;

            // Records the index prefixes (all values but module and parameter) that already have
            // the crossover parameter written. It is cleared for each primary index, so this
            // happens once per context.
            List<List<uint>> MBDRCV1IDvals = new List<List<uint>>();

            /* Setup the result string for display to the user */
            string msg_good = "";
            bool ok = true;
            bool success = false;
            string tmpStr = "";

            uint RX_VOICE_MBDRC_MID = 0x00010EE6;
            uint RX_VOICE_MBDRC_V2_MID = 0x00010F23;

            uint voice_mbdrc_config_pid_v2 = 0x00010E66;
            uint voice_mbdrc_filter_xover_freq_pid = 0x00010E67;

            List<uint> tableIds = new List<uint>() { 1, 3, 5, 24, 23, 7, 25 };

            foreach (uint tableId in tableIds)
            {
                List<PrimaryIndices> primeIndxs;
                List<SecondaryIndices> secIndxs = null;
                List<SecondaryIndices> sndIndxfind;
                acdbFilePro.GetPrimeIndicesList(tableId, out primeIndxs);
                ok = (primeIndxs != null && primeIndxs.Count > 0);
                if (ok)
                {
                    foreach (var pIndx in primeIndxs)
                    {
                        secIndxs = new List<SecondaryIndices>();
                        acdbFilePro.GetSecondaryIndicesList(tableId, pIndx, out secIndxs);
                        if (secIndxs != null)
                        {
                            sndIndxfind = secIndxs.FindAll(sndIndx => sndIndx.IdxValueList.ToList().Contains(RX_VOICE_MBDRC_MID));
                            foreach (var indxs in sndIndxfind)
                            {
                                if (indxs != null)
                                {
                                    byte[] out_data = null;
                                    // The old data is read before the parameter switch. The
                                    // 0x00010E08 case repacks it, and the enable case reads it
                                    // again on its own.
                                    acdbFilePro.GetCalData(tableId, pIndx, indxs, out out_data);
                                    List<uint> tmpidVlist = new List<uint>(indxs.IdxValueList);
                                    tmpidVlist[tmpidVlist.Count - 2] = RX_VOICE_MBDRC_V2_MID;
                                    SecondaryIndices tmpIndex = null;
                                    // Only the enable parameter 0x00010E00 and the V1 config
                                    // 0x00010E08 are handled. Any other V1 parameter sets an
                                    // error, which ends this primary index after the crossover
                                    // step.
                                    switch (indxs.IdxValueList[indxs.IdxValueList.Count - 1])
                                    {
                                        // The enable data is copied as is under the V2 module with
                                        // the same parameter ID.
                                        case 0x00010E00:
                                            tmpidVlist[tmpidVlist.Count - 1] = 0x00010E00;
                                            tmpIndex = new SecondaryIndices(tmpidVlist.ToArray());
                                            byte[] out_data_orig = null;
                                            acdbFilePro.GetCalData(tableId, pIndx, indxs, out out_data_orig);
                                            res = acdbFilePro.SetCalData(tableId, pIndx, tmpIndex, out_data_orig, true);
                                            break;
                                        // The V1 config maps to the V2 config parameter
                                        // 0x00010E66. Its payload is rebuilt from the V1 bytes
                                        // with a header, a size field and the sections sized from
                                        // the frame size.
                                        case 0x00010E08:
                                            tmpidVlist[tmpidVlist.Count - 1] = voice_mbdrc_config_pid_v2;
                                            tmpIndex = new SecondaryIndices(tmpidVlist.ToArray());
                                            byte[] MBDRCV2_ACDB_Def = ConverterUtils.ConvertHexStringToBytes(msg_payload_old);
                                            // With old data present, the new payload is a 4-byte
                                            // header {1,0,0,0}, then 12 bytes from offset 0, bank1
                                            // bytes, a 2-byte bank1mem count, bank0 bytes when
                                            // bank1mem > 0, and finally bank2 bytes. GetRange
                                            // throws if the old data is shorter than these sizes.
                                            if (out_data != null)
                                            {
                                                //Copy the first 12
                                                List<byte> newPackedData = new List<byte> { 1, 0, 0, 0 };
                                                int preLength = 12;
                                                newPackedData.AddRange(out_data.ToList().GetRange(0, preLength));
                                                // The frame size is the first two bytes of the old
                                                // data, read as a UInt16 in the platform's byte
                                                // order.
                                                ushort frameSize = BitConverter.ToUInt16(out_data.ToList().GetRange(0, 2).ToArray(), 0);
                                                // For a frame size of 5: bank1mem = (6*32)+4 = 196,
                                                // bank0 = 392, bank1 = 320, bank2 = 10. The V1 data
                                                // must then hold 12+320+392+10 = 734 bytes. For
                                                // frame sizes 0 and 1, bank1mem is 0 and no bank0
                                                // section is copied.
                                                int bank1mem = frameSize > 1 ? ((frameSize + 1) * 32) + (frameSize - 1) : 0;
                                                int bank0 = bank1mem * 2;
                                                int bank1 = 64 * frameSize;
                                                int bank2 = 2 * frameSize;
                                                // The first bank section starts right after the 12
                                                // leading bytes. preLength then moves forward to
                                                // track the read offset into the old data.
                                                newPackedData.AddRange(out_data.ToList().GetRange(preLength, bank1));
                                                preLength = preLength + bank1;
                                                // The size written into the new payload is bank1mem,
                                                // not bank0, even though bank0 bytes follow it. For
                                                // a frame size of 5 the field holds 196 while 392
                                                // bytes follow.
                                                var tmp_arrlist_sz = BitConverter.GetBytes((ushort)bank1mem);
                                                newPackedData.AddRange(tmp_arrlist_sz);
                                                if(bank1mem > 0) {
                                                    newPackedData.AddRange(out_data.ToList().GetRange(preLength, bank0));
                                                    preLength = preLength + bank0;
                                                }
                                                // The last bank2 bytes come from wherever preLength
                                                // ended. The old data's layout is assumed to be 12 +
                                                // bank1 + bank0 + bank2 bytes.
                                                newPackedData.AddRange(out_data.ToList().GetRange(preLength, bank2));
                                                MBDRCV2_ACDB_Def = newPackedData.ToArray();
                                            }
                                            res = acdbFilePro.SetCalData(tableId, pIndx, tmpIndex, MBDRCV2_ACDB_Def, true);
                                            break;
                                        default:
                                            res = QSM_RESULT.ERROR_UNKNOWN;
                                            break;
                                    }

                                    // Drops the module and parameter IDs, leaving the context
                                    // prefix that identifies one calibration case.
                                    List<uint> indxLst = indxs.IdxValueList.ToList();
                                    indxLst.RemoveRange(indxLst.Count - 2, 2); //Remove Module ID and Instance Id from the previous list
                                    bool skipStr = false;
                                    foreach (List<uint> listOfIds in MBDRCV1IDvals)
                                    {
                                        if (indxLst.SequenceEqual(listOfIds))
                                        {
                                            skipStr = true;
                                            break;
                                        }
                                    }
                                    // The crossover frequency is written for each new context
                                    // prefix. It is written right after that context's first
                                    // parameter, and the enable and config entries of the same
                                    // context share it.
                                    if (!skipStr)
                                    {
                                        MBDRCV1IDvals.Add(indxLst);
                                        //Set the pre-defined filter crossover frequency value
                                        tmpidVlist[tmpidVlist.Count - 1] = voice_mbdrc_filter_xover_freq_pid;
                                        tmpIndex = new SecondaryIndices(tmpidVlist.ToArray());
                                        // The fixed zero-filled payload is converted from hex. It
                                        // goes to the crossover parameter 0x00010E67 under the V2
                                        // module.
                                        byte[] arrlist = ConverterUtils.ConvertHexStringToBytes(msg_payload_old2);
                                        res = acdbFilePro.SetCalData(tableId, pIndx, tmpIndex, arrlist, true);
                                    }

                                    // res holds the crossover write's result when that write ran,
                                    // and the parameter write's result otherwise. A failed
                                    // parameter write is missed whenever a crossover write follows
                                    // it.
                                    if (res != QSM_RESULT.SUCCESS)
                                    {
                                        tmpStr = "Failed to replace module data for MBDRC V1";
                                        msg_good = msg_good + "Error: " + tmpStr + "\\par ";
                                        success = false;
                                        break;
                                    }
                                    success = true;
                                }
                            }
                            // Cleared after each primary index, so the same prefix under another
                            // primary index gets its own crossover entry.
                            MBDRCV1IDvals.Clear();

                            // Swaps the MBDRC V1 module for V2 in the vocoder module map. It runs
                            // for every primary index of tables 24 and 23.
                            if (tableId == 24 ||
                                tableId == 23)
                            {
                                UpdateVocoderModuleMap(acdbFilePro, pIndx,
                                    RX_VOICE_MBDRC_MID, RX_VOICE_MBDRC_V2_MID,
                                    VOCODER_MAP_OPERATIONS.REPLACE);
                            }
                        }
                    }
                }
            }
            if (success)
            {
                msg_good += "--> \\b Replaced \\b0 module data for MBDRC with MBDRC V2";
                msg_good += "\\par ";
            }

            return msg_good;
        }

        /*This method is used to replace the calibration data of module parameters deprecated by a new module paramter*/
        public string ReplaceCalData_WV1_with_WV2(com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.IACDBFileManager acdbFilePro)
        {
            // The V2 default payload for the new WV parameter 0x00010E42. None of the old V1
            // parameter data is carried over into it.
            string msg_payload_old = "00000000E8030000384A0000409C000040060000AC0D0000000000000040E8394E2D4E2D4E2D004000404E2DCC0C25036400CD0C28004701F84D200000200000";

            string msg_good = "";
            QSM_RESULT exeresWV = QSM_RESULT.SUCCESS;

            bool ok = true;
            bool success = false;
            string tt = "";
            List<uint> tableIds = new List<uint>() { 1, 3, 5, 24, 23, 7, 25 };

            uint RX_VOICE_WV_MID = 0x00010EE2;
            uint RX_VOICE_WV_V2_MID = 0x00010F1A;
            uint voice_wv_v2_pid = 0x00010E42;

            foreach (uint tableId in tableIds)
            {
                List<PrimaryIndices> primeIndxs;
                List<SecondaryIndices> secIndxs = null;
                List<SecondaryIndices> sndIndxfind;
                List<SecondaryIndices> sndIndxV2find;
                acdbFilePro.GetPrimeIndicesList(tableId, out primeIndxs);
                ok = (primeIndxs != null && primeIndxs.Count > 0);
                if (ok)
                {
                    foreach (var pIndx in primeIndxs)
                    {
                        secIndxs = new List<SecondaryIndices>();
                        acdbFilePro.GetSecondaryIndicesList(tableId, pIndx, out secIndxs);
                        if (secIndxs != null)
                        {
                            sndIndxfind = secIndxs.FindAll(sndIndx => sndIndx.IdxValueList.ToList().Contains(RX_VOICE_WV_MID));
                            // Existing V2 entries are collected once per primary index. Each V1
                            // entry is then checked against them by index prefix.
                            sndIndxV2find = secIndxs.FindAll(sndIndx => sndIndx.IdxValueList.ToList().Contains(RX_VOICE_WV_V2_MID));
                            foreach (var indxs in sndIndxfind)
                            {
                                bool skip = false;
                                // Both index lists have their last two values removed, so two
                                // entries match when every context value is equal, whatever their
                                // module and parameter.
                                foreach (var indxv2s in sndIndxV2find)
                                {
                                    List<uint> listindxs = new List<uint>(indxv2s.IdxValueList);
                                    listindxs.RemoveRange(listindxs.Count - 2, 2);
                                    List<uint> list_tmpidVlist = new List<uint>(indxs.IdxValueList);
                                    list_tmpidVlist.RemoveRange(list_tmpidVlist.Count - 2, 2);
                                    if (list_tmpidVlist.SequenceEqual(listindxs))
                                    {
                                        skip = true;
                                        break;
                                    }
                                }
                                // A match skips only the current entry; the other WV entries of
                                // this primary index are still converted.
                                if (skip)
                                    continue;
                                List<uint> tmpidVlist = new List<uint>(indxs.IdxValueList);
                                tmpidVlist[tmpidVlist.Count - 2] = RX_VOICE_WV_V2_MID;
                                SecondaryIndices tmpIndex = null;
                                // 0x00010E00 is copied under the same parameter ID, and 0x00010E04
                                // becomes 0x00010E42 with the fixed payload. Any other parameter
                                // counts as an error.
                                switch (indxs.IdxValueList[indxs.IdxValueList.Count - 1])
                                {
                                    case 0x00010E00:
                                        tmpidVlist[tmpidVlist.Count - 1] = 0x00010E00;
                                        tmpIndex = new SecondaryIndices(tmpidVlist.ToArray());
                                        byte[] out_data_orig_WV = null;
                                        acdbFilePro.GetCalData(tableId, pIndx, indxs, out out_data_orig_WV);
                                        exeresWV = acdbFilePro.SetCalData(tableId, pIndx, tmpIndex, out_data_orig_WV, true);
                                        break;
                                    case 0x00010E04:
                                        tmpidVlist[tmpidVlist.Count - 1] = voice_wv_v2_pid;
                                        tmpIndex = new SecondaryIndices(tmpidVlist.ToArray());
                                        byte[] arrlist_wv = ConverterUtils.ConvertHexStringToBytes(msg_payload_old);
                                        exeresWV = acdbFilePro.SetCalData(tableId, pIndx, tmpIndex, arrlist_wv, true);
                                        break;
                                    default:
                                        exeresWV = QSM_RESULT.ERROR_UNKNOWN;
                                        break;
                                }
                                // As in the other helpers, a failure ends only this primary index,
                                // and the final success comes from the last entry processed.
                                if (exeresWV != QSM_RESULT.SUCCESS)
                                {
                                    tt = "Failed to replace module data for RX_VOICE_WV";
                                    msg_good = msg_good + "Error: " + tt + "\\par ";
                                    success = false;
                                    break;
                                }
                                success = true;
                            }
                            // The map swap for tables 24 and 23 runs even when every V1 entry was
                            // skipped because V2 data existed. A V2 module already in the map
                            // keeps its own direction.
                            if (tableId == 24 ||
                                tableId == 23)
                            {
                                UpdateVocoderModuleMap(acdbFilePro, pIndx,
                                    RX_VOICE_WV_MID, RX_VOICE_WV_V2_MID,
                                    VOCODER_MAP_OPERATIONS.REPLACE);
                            }
                        }
                    }
                }
            }
            if (success)
            {
                msg_good += "--> \\b Replaced \\b0 module data for WideVoice V1 with WideVoice V2 ";
                msg_good += "\\par ";
            }
            return msg_good;
        }

        /// <summary>
        /// Two passes over tables 13, 23 and 24. In tables 23 and 24, data is removed at indices
        /// whose BWE field is set from 2 to 3. Then every entry of module 0x000130A5 with parameter
        /// 0x000130A6 is overwritten with the fixed payload below.
        /// </summary>
        public string ResetBBWE_Config(com.obviro.mm.avt.qact.QACTSessionManagerNS.IQACTSessionManager sessionManager, com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.IACDBFileManager acdbFilePro)
        {
            // The payload written to every matching 0x000130A6 entry. It is converted from hex at
            // the point of use.
            string BBWEEnableDataHex = "00000000A403000003000000501301005C1301005E130100813001005C130100C00F0100833001005C130100853001002500000060130100C60F0100863001008C30010002000000803E000060130100D40F0100863001008C30010002000000803E000060130100C80F010086300100A730010002000000803E000060130100C90F010086300100A730010002000000803E000060130100C80F010086300100A730010002000000803E000061130100C60F0100863001008C30010002000000803E000061130100D40F0100863001008C30010002000000803E00005F130100C20F010086300100A730010002000000803E00005F130100C10F010086300100A730010002000000803E00005F130100C50F010086300100A730010002000000803E00005F130100C40F010086300100A730010002000000803E00005F130100C50F010086300100A730010002000000803E00005F130100D70F010086300100A730010002000000803E000063130100C60F0100863001008C30010002000000803E000063130100D40F0100863001008C30010002000000803E000063130100C80F010086300100A730010002000000803E000063130100C90F010086300100A730010002000000803E000063130100C80F010086300100A730010002000000803E000063130100CB0F010086300100A730010002000000803E000063130100CD0F010086300100A730010002000000803E000063130100CE0F010086300100A730010002000000803E000063130100D00F010086300100A730010002000000803E000063130100C40F010086300100A730010002000000803E000063130100C50F010086300100A730010002000000803E000063130100D70F010086300100A730010002000000803E000062130100C60F0100863001008C30010002000000803E000062130100D40F0100863001008C30010002000000803E000062130100C80F010086300100A730010002000000803E000062130100C90F010086300100A730010002000000803E000062130100C80F010086300100A730010002000000803E000062130100CB0F010086300100A730010002000000803E000062130100CD0F010086300100A730010002000000803E000062130100CE0F010086300100A730010002000000803E000062130100D00F010086300100A730010002000000803E000062130100C40F010086300100A730010002000000803E000062130100C50F010086300100A730010002000000803E000062130100D70F010086300100A730010002000000803E0000";
            TableDefinition tableD;
            int fieldLoc = -1;
            bool IsIndexSeqFound = false;
            // An index whose BWE field holds 2 is mapped to the same index with 3 in that field.
            // The 3 is written into the copy, not into the original entry.
            uint ResultValue = 2;
            uint ResultValue_New = 3;
            QSM_RESULT exeresWV = QSM_RESULT.SUCCESS;
            string tt = "";
            string msg_good = "";
            bool ok = true;
            bool success = false;

            // Only tables 23 and 24 take part in the BWE field removal. Table 13 goes straight to
            // the payload reset.
            List<uint> tableIds = new List<uint>() { 13, 23, 24 };

            foreach (var tableId in tableIds)
            {

                List<PrimaryIndices> primeIndxs;
                List<SecondaryIndices> secIndxs = null;
                acdbFilePro.GetPrimeIndicesList(tableId, out primeIndxs);
                ok = (primeIndxs != null && primeIndxs.Count > 0);
                if (ok)
                {
                    foreach (var pIndx in primeIndxs)
                    {
                        secIndxs = new List<SecondaryIndices>();
                        acdbFilePro.GetSecondaryIndicesList(tableId, pIndx, out secIndxs);
                        if (secIndxs != null)
                        {
                            /*Look for the module parameters that are superceeded by newer parameter*/
                            if (tableId == 23 ||
                                tableId == 24)
                            {
                                foreach (var sndIndx in secIndxs)
                                {
                                    /* Initialize a deep copy of the secondary index*/
                                    uint[] SecodaryIndex = new uint[sndIndx.IdxValueList.Count];
                                    // Copied into a fresh array so that changing the BWE field
                                    // does not touch the index object from the list.
                                    sndIndx.IdxValueList.CopyTo(SecodaryIndex, 0);

                                    // The table definition and BWE field position are fetched for
                                    // every entry. The result does not depend on the entry, so it
                                    // is the same each time within one table.
                                    sessionManager.GetTableDefinition(tableId, out tableD);
                                    tableD.GetIndexSequence(TABLE_INDEX.BWE, out IsIndexSeqFound, out fieldLoc);

                                    // For an entry whose BWE field is 2, the matching index with 3
                                    // and the same module and parameter is the one targeted for
                                    // removal.
                                    if (SecodaryIndex[fieldLoc] == ResultValue)
                                    {
                                        SecodaryIndex[fieldLoc] = ResultValue_New;
                                        // For each existing entry whose prefix equals the modified
                                        // prefix, the data at the modified index is removed. The
                                        // modified index itself is what gets removed, so the same
                                        // call may repeat once per matching entry.
                                        foreach (var sndIndx_temp in secIndxs)
                                        {
                                            List<uint> list_indxs = new List<uint>(sndIndx_temp.IdxValueList);
                                            list_indxs.RemoveRange(list_indxs.Count - 2, 2);
                                            List<uint> list_SecodaryIndex = new List<uint>(SecodaryIndex);
                                            list_SecodaryIndex.RemoveRange(list_SecodaryIndex.Count - 2, 2);
                                            if (list_indxs.SequenceEqual(list_SecodaryIndex))
                                            {
                                                // The removal result is not checked. Removing an
                                                // index that does not exist has no effect on the
                                                // report.
                                                SecondaryIndices tmpIndx = new SecondaryIndices(SecodaryIndex);
                                                acdbFilePro.RemoveCalData(tableId, pIndx, tmpIndx);
                                            }
                                        }
                                    }
                                }
                            }
                            // This step runs for all three tables and every primary index. The
                            // module ID may appear anywhere in the index values.
                            List<SecondaryIndices> SecondaryIndex_aggHg = secIndxs.FindAll(sndIndx => sndIndx.IdxValueList.ToList().Contains(0x000130A5));
                            foreach (var indxs in SecondaryIndex_aggHg)
                            {
                                uint id = indxs.IdxValueList[indxs.IdxValueList.Count - 1];
                                switch (id)
                                {
                                    case 0x000130A6:
                                        byte[] BBWEEnableData = ConverterUtils.ConvertHexStringToBytes(BBWEEnableDataHex);
                                        // Unlike the other helpers, this write passes false as the
                                        // last argument and uses the existing index unchanged.
                                        exeresWV = acdbFilePro.SetCalData(tableId, pIndx, indxs, BBWEEnableData, false);
                                        break;
                                    // Any parameter of this module other than 0x000130A6 sets an
                                    // error and stops this primary index.
                                    default:
                                        exeresWV = QSM_RESULT.ERROR_UNKNOWN;
                                        break;
                                }
                                if (exeresWV != QSM_RESULT.SUCCESS)
                                {
                                    tt = "Failed to reset module data for BBWE";
                                    msg_good = msg_good + "Error: " + tt + "\\par ";
                                    success = false;
                                    break;
                                }
                                success = true;
                            }
                        }
                    }
                }
            }

            if (success)
            {
                msg_good += "--> \\b Reset \\b0 module data for BBWE";
                msg_good += "\\par ";
            }
            return msg_good;
        }

        /// <summary>
        /// Replaces each AVC_RVE V1 parameter (0x00010E06) in tables 1 and 24 with the V2 parameter
        /// (0x00010E41). The new data is the V2 system default with the old bytes written over it
        /// from offset 4. The old entry is removed before the new one is written.
        /// </summary>
        public string UpdateAVC_RVEData(com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.IACDBFileManager acdbFilePro)
        {
            QSM_RESULT res = QSM_RESULT.SUCCESS;
            string msg_good = "";
            bool ok = true;
            bool success = false;
            string tt = "";

            ISystemDefaultDataRepository SystemDefDat = new SystemDefaultDataRepositoryClass();
            uint payLoadSize = 0;

            uint RX_VOICE_AVC_RVE_MID = 0x00010EE4;
            uint voice_avc_rve_pid = 0x00010E06;
            uint voice_avc_rve_pid_v2 = 0x00010E41;

            // Only tables 1 and 24 are scanned. AVC_RVE entries in other tables keep the V1
            // parameter.
            List<uint> tableIds = new List<uint>() { 1, 24 };

            foreach (uint tableId in tableIds)
            {
                List<PrimaryIndices> primeIndxs;
                List<SecondaryIndices> secIndxs = null;
                List<SecondaryIndices> sndIndxfind;
                acdbFilePro.GetPrimeIndicesList(tableId, out primeIndxs);
                ok = (primeIndxs != null && primeIndxs.Count > 0);
                if (ok)
                {
                    foreach (var pIndx in primeIndxs)
                    {
                        secIndxs = new List<SecondaryIndices>();
                        acdbFilePro.GetSecondaryIndicesList(tableId, pIndx, out secIndxs);
                        if (secIndxs != null)
                        {
                            sndIndxfind = secIndxs.FindAll(sndIndx => sndIndx.IdxValueList.ToList().Contains(RX_VOICE_AVC_RVE_MID));
                            foreach (var indxs in sndIndxfind)
                            {
                                // Only the V1 parameter is converted. Other AVC_RVE parameters in
                                // the same context are left unchanged.
                                if (indxs.IdxValueList[indxs.IdxValueList.Count - 1] == voice_avc_rve_pid)
                                {
                                    /*Read existing ACDB File for legacy data.*/
                                    byte[] out_data;
                                    // The V1 bytes are read before the entry is removed. They are
                                    // the only copy the merge below uses.
                                    acdbFilePro.GetCalData(tableId, pIndx, indxs, out out_data);

                                    /*Read new Payload for AVC_RVE_V2 for 8998 target */
                                    object out_data_arr_out = SystemDefDat.get_voc_system_default_data_payload(out payLoadSize, voice_avc_rve_pid_v2,
                                    1, SYSDEF_VOCPROC_SAMPLERATE._44_1KHz, SYSDEF_DIRECTION.TX, 0, 1, SYSDEF_DEVICE_CATEGORY.UNKNOWN, SYSDEF_DEVICE_CATEGORY.UNKNOWN,
                                                                            SYSDEF_DUAL_MIC_DEVICE_MODE._NA, SYSDEF_SAMPLERATE._UNKNOWN, SYSDEF_SAMPLERATE._UNKNOWN, 0, 0, 0, 0, RX_VOICE_AVC_RVE_MID, 0);

                                    /*Merge the 2 payloads*/
                                    byte[] out_data_arr = (byte[])out_data_arr_out;
                                    // The merge requires both payloads. If either is missing, the
                                    // rest of this primary index is skipped and the V1 entry stays
                                    // in the file.
                                    if (payLoadSize == 0 || out_data == null || out_data_arr == null)
                                    {
                                        tt = "Failed to get VOICE_PARAM_AVC_RVE calibration data";
                                        msg_good = msg_good + "Error: " + tt + "\\par ";
                                        success = false;
                                        break;
                                    }
                                    // The old data overwrites the default from byte 4 onward, so
                                    // the first 4 bytes of the V2 default are kept. The V2 default
                                    // must be at least 4 bytes longer than the old data, or
                                    // Array.Copy throws ArgumentException.
                                    Array.Copy(out_data, 0, out_data_arr, 4, out_data.Length);

                                    /*Create new indexes*/
                                    List<uint> tmpidVlist = new List<uint>(indxs.IdxValueList);
                                    // Only the parameter position changes. The module stays
                                    // 0x00010EE4 and all context values are kept.
                                    tmpidVlist[tmpidVlist.Count - 1] = voice_avc_rve_pid_v2;

                                    SecondaryIndices tmpIndex = null;

                                    tmpIndex = new SecondaryIndices(tmpidVlist.ToArray());


                                    /*First remove existing AVC_RVE parameter*/
                                    res = acdbFilePro.RemoveCalData(tableId, pIndx, indxs);

                                    // If removal fails, nothing is written and the loop for this
                                    // primary index ends, so the V1 data stays in place.
                                    if (res != QSM_RESULT.SUCCESS)
                                    {
                                        tt = "Failed to replace VOICE_PARAM_AVC_RVE calibration data with VOICE_PARAM_AVC_RVE_V2 calibration data";
                                        msg_good = msg_good + "Error: " + tt + "\\par ";
                                        success = false;
                                        break;
                                    }

                                    /*set new AVC_RVE_V2 Data*/
                                    res = acdbFilePro.SetCalData(tableId, pIndx, tmpIndex, out_data_arr, true);

                                    // A failed write at this point leaves the context with neither
                                    // the V1 nor the V2 parameter, since the V1 entry was already
                                    // removed.
                                    if (res != QSM_RESULT.SUCCESS)
                                    {
                                        tt = "Failed to set VOICE_PARAM_AVC_RVE calibration data to ACDB";
                                        msg_good = msg_good + "Error: " + tt + "\\par ";
                                        success = false;
                                        break;
                                    }
                                    // success reflects only the last parameter converted, as in
                                    // the other helpers.
                                    success = true;
                                }
                            }
                        }
                    }
                }
            }

            if (success)
            {
                msg_good += "--> Updated AVC RVE module data \\par";
            }

            return msg_good;
        }

        /// <summary>
        /// Creates SMECNS V2 entries for each distinct context that has SMECNS V1 data in tables 1,
        /// 5, 24 and 23. Each of six V2 parameters is filled with a system default chosen by device
        /// category, table and voice sample rate. The V1 data itself is not read. The vocoder
        /// module map is updated for tables 24 and 23.
        /// </summary>
        public string ReplaceCalData_SMECNS_with_SMECNS_V2(com.obviro.mm.avt.qact.QACTSessionManagerNS.IQACTSessionManager sessionManager, com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.IACDBFileManager acdbFilePro)
        {
            uint TX_VOICE_SMECNS_MID = 0x00010EE0;
            uint TX_VOICE_SMECNS_MID_V2 = 0x00010F1F;
            QSM_RESULT res = QSM_RESULT.SUCCESS;
            ISystemDefaultDataRepository SystemDefDat = new SystemDefaultDataRepositoryClass();
            uint payLoadSize = 0;
            // Both channel values stay UNKNOWN, so 0 is passed as the channel count to every
            // default-data request below.
            Convert_MSM8998_LA_10_0_15_to_SDM845_LA_11_0_0.CHANNEL SecondaryTx_Ch = Convert_MSM8998_LA_10_0_15_to_SDM845_LA_11_0_0.CHANNEL.UNKNOWN, primaryTx_Ch = Convert_MSM8998_LA_10_0_15_to_SDM845_LA_11_0_0.CHANNEL.UNKNOWN;
            SYSDEF_DEVICE_CATEGORY DevCat = SYSDEF_DEVICE_CATEGORY.UNKNOWN;


            // The file's device category picks the category sent to the default-data repository.
            // Categories other than handset, headset and speaker map to UNKNOWN.
            switch (acdbFilePro.FileInfo.DeviceCategory)
            {
                case ResourcesLibrary.DeviceCategoryInfo.Handset:
                    {
                        DevCat = SYSDEF_DEVICE_CATEGORY.HANDSET;
                        break;
                    }
                case ResourcesLibrary.DeviceCategoryInfo.Headset:
                    {
                        DevCat = SYSDEF_DEVICE_CATEGORY.HEADSET;
                        break;
                    }
                case ResourcesLibrary.DeviceCategoryInfo.Speaker:
                    {
                        DevCat = SYSDEF_DEVICE_CATEGORY.SPEAKER;
                        break;
                    }
                default:
                    {
                        DevCat = SYSDEF_DEVICE_CATEGORY.UNKNOWN;
                        break;
                    }
            }
            string msg_good = "";
            bool ok = true;
            bool success = false;
            string tt = "";

            // Holds the V1 entries already handled, so each context gets one set of V2 data even
            // though V1 has several parameter entries per context. It is cleared for each primary
            // index.
            List<SecondaryIndices> uniqSecIndx = new List<SecondaryIndices>();


            // Only these four tables are converted. Tables 3, 7 and 25, which other helpers scan,
            // are not included here.
            List<uint> tableIds = new List<uint>() { 1, 5, 24, 23 };

            foreach (uint tableId in tableIds)
            {
                List<PrimaryIndices> primeIndxs;
                List<SecondaryIndices> secIndxs = null;
                List<SecondaryIndices> sndIndxfind;
                acdbFilePro.GetPrimeIndicesList(tableId, out primeIndxs);
                ok = (primeIndxs != null && primeIndxs.Count > 0);
                if (ok)
                {
                    foreach (var pIndx in primeIndxs)
                    {
                        secIndxs = new List<SecondaryIndices>();
                        acdbFilePro.GetSecondaryIndicesList(tableId, pIndx, out secIndxs);
                        if (secIndxs != null)
                        {

                            sndIndxfind = secIndxs.FindAll(sndIndx => sndIndx.IdxValueList.ToList().Contains(TX_VOICE_SMECNS_MID));
                            foreach (var indxs in sndIndxfind)
                            {
                                bool skip = false;
                                // The first entry is always kept. Later entries are compared on
                                // all index values except module and parameter.
                                if (uniqSecIndx.Count == 0)
                                {
                                    uniqSecIndx.Add(indxs);
                                }
                                else
                                {
                                    foreach (var uniqIndxs in uniqSecIndx)
                                    {
                                        List<uint> indxVlist_tmp = new List<uint>(indxs.IdxValueList);
                                        indxVlist_tmp.RemoveRange(indxVlist_tmp.Count - 2, 2);
                                        List<uint> uniqIndxs_tmp = new List<uint>(uniqIndxs.IdxValueList);
                                        uniqIndxs_tmp.RemoveRange(uniqIndxs_tmp.Count - 2, 2);
                                        // An entry such as [a, b, 0x00010EE0, P2] is skipped after
                                        // [a, b, 0x00010EE0, P1] has been processed, because both
                                        // share the prefix [a, b].
                                        if (indxVlist_tmp.SequenceEqual(uniqIndxs_tmp))
                                        {
                                            skip = true;
                                            break;
                                        }
                                    }
                                    if (skip)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        uniqSecIndx.Add(indxs);
                                    }
                                }
                                // The six parameters written under the V2 module. Each gets its
                                // own default payload, and 0x00010E61 is requested at version 2
                                // while the others use version 0.
                                List<uint> SMECNS_V2_PIDs = new List<uint>() { 0x00010EAB, 0x00010E82, 0x00010E62, 0x00010E61, 0x00010E63, 0x00010E00 };
                                List<uint> curSecIdx = new List<uint>(indxs.IdxValueList);
                                // Starts at 8 kHz. The mode check below always assigns a value, so
                                // this start value is never the one used.
                                SYSDEF_VOCPROC_SAMPLERATE voc_samplerate = SYSDEF_VOCPROC_SAMPLERATE._8KHz;
                                SYSDEF_SAMPLERATE rx_samplerate = 0;
                                uint mode = 0;
                                uint use_case = 0;

                                // Each table keeps the values needed here at different index
                                // positions. Table 1 takes the RX sample rate from index 0, table
                                // 24 takes the mode from index 4, and table 23 takes the mode from
                                // index 5 and the use case from index 6.
                                switch (tableId)
                                {
                                    case 1:
                                        rx_samplerate = (SYSDEF_SAMPLERATE)curSecIdx[0];
                                        break;
                                    case 24:
                                        mode = curSecIdx[4];
                                        break;
                                    case 23:
                                        mode = curSecIdx[5];
                                        use_case = curSecIdx[6];
                                        break;
                                    case 5:
                                        break;
                                }

                                //Figure out the voice processing sample rate from the mode and use case
                                if (mode == 1 || mode == 6 || mode == 13)
                                {
                                    // Modes 1, 6 and 13 select 8 kHz, as does mode 15 with use
                                    // case 1. Every other case selects 48 kHz. Examples: table 23
                                    // with mode 15 and use case 0 gives 48 kHz, and table 5, whose
                                    // mode stays 0, gives 48 kHz.
                                    voc_samplerate = SYSDEF_VOCPROC_SAMPLERATE._8KHz;
                                }
                                else if ((mode == 15) && (use_case == 1))
                                {
                                    voc_samplerate = SYSDEF_VOCPROC_SAMPLERATE._8KHz;
                                }
                                else
                                {
                                    voc_samplerate = SYSDEF_VOCPROC_SAMPLERATE._48KHz;
                                }

                                object out_data_arr_out = null;
                                // An empty array passed by ref to the audio default-data call. It
                                // is not read afterwards.
                                uint[] sysDefIds = new uint[0];
                                foreach (var id in SMECNS_V2_PIDs)
                                {
                                    // Table 1 uses the audio default data with the MCHAN_RX app
                                    // type and the sample rate from the index. The voice tables
                                    // use the voice default data with the sample rate chosen
                                    // above.
                                    switch (tableId)
                                    {
                                        case 1:
                                            out_data_arr_out = SystemDefDat.get_aud_system_default_data_payload(out payLoadSize, id, SMECNS_V2_PID_VERSIONS(id), SYSDEF_DIRECTION.RX, (uint)primaryTx_Ch,
                                                                                DevCat, SYSDEF_DUAL_MIC_DEVICE_MODE._NA,
                                                                                SYSDEF_APPTYPE.MCHAN_RX, rx_samplerate, 0, 0, TX_VOICE_SMECNS_MID_V2, 0, ref sysDefIds);
                                            break;
                                        case 5:
                                        case 23:
                                        case 24:
                                            out_data_arr_out = SystemDefDat.get_voc_system_default_data_payload(out payLoadSize, id, SMECNS_V2_PID_VERSIONS(id), voc_samplerate,
                                                                                SYSDEF_DIRECTION.RX, (uint)primaryTx_Ch, (uint)SecondaryTx_Ch, DevCat, SYSDEF_DEVICE_CATEGORY.UNKNOWN, SYSDEF_DUAL_MIC_DEVICE_MODE._NA, SYSDEF_SAMPLERATE._UNKNOWN, SYSDEF_SAMPLERATE._UNKNOWN, 0, 0, 0, 0, TX_VOICE_SMECNS_MID_V2, 0);
                                            break;
                                    }
                                    // payLoadSize comes from the call just made. A zero size means
                                    // no default was found, which counts as a failure for this
                                    // parameter.
                                    if (payLoadSize > 0)
                                    {
                                        // The new index takes the V1 entry's context with the V2
                                        // module and the requested parameter. The V1 parameter ID
                                        // is overwritten.
                                        List<uint> tmpidVlist = new List<uint>(indxs.IdxValueList);
                                        tmpidVlist[tmpidVlist.Count - 2] = TX_VOICE_SMECNS_MID_V2;
                                        tmpidVlist[tmpidVlist.Count - 1] = id;
                                        SecondaryIndices tmpIndex = new SecondaryIndices(tmpidVlist.ToArray());
                                        byte[] out_data_arr = (byte[])out_data_arr_out;
                                        res = acdbFilePro.SetCalData(tableId, pIndx, tmpIndex, out_data_arr, true);
                                    }
                                    else
                                    {
                                        res = QSM_RESULT.ERROR_UNKNOWN;
                                    }
                                    if (res != QSM_RESULT.SUCCESS)
                                    {
                                        tt = "Failed to get/set data for TableID:MID:PID" + tableId + ":" + TX_VOICE_SMECNS_MID_V2.ToString("X8") + ":" + id.ToString("X8");
                                        msg_good = msg_good + "Error: " + tt + "\\par ";
                                        success = false;
                                        // A failure stops the remaining parameters for this
                                        // context only. The loop then moves on to the next V1
                                        // entry.
                                        break;
                                    }
                                    success = true;
                                }
                            }
                            // Clearing at this point means duplicate detection only works within
                            // one primary index.
                            uniqSecIndx.Clear();

                            // Swaps SMECNS V1 for V2 in the vocoder module map of every primary
                            // index in tables 24 and 23.
                            if (tableId == 24 ||
                                tableId == 23)
                            {
                                UpdateVocoderModuleMap(acdbFilePro, pIndx,
                                    TX_VOICE_SMECNS_MID, TX_VOICE_SMECNS_MID_V2,
                                    VOCODER_MAP_OPERATIONS.REPLACE);
                            }
                        }
                    }
                }
            }
            if (success)
            {
                msg_good += "--> \\b Replaced \\b0 module data for SMECNS V1 with SMECNS V2";
                msg_good += "\\par ";
            }
            return msg_good;
        }

        /// <summary>
        /// Returns the parameter version to request from the default-data repository: 2 for
        /// 0x00010E61 and 0 for every other SMECNS V2 parameter.
        /// </summary>
        private uint SMECNS_V2_PID_VERSIONS(uint pid)
        {
            uint ver = 0;

            switch (pid)
            {
                case 0x00010E61:
                    ver = 2;
                    break;
                default:
                    ver = 0;
                    break;
            }
            return ver;
        }

        /// <summary>
        /// Reads the module-to-direction map of one primary index, applies one operation, and
        /// writes the whole map back. It returns ERROR_UNKNOWN without writing when the manager
        /// gives no map. Otherwise it returns the result of the write, which happens even when the
        /// operation changed nothing.
        /// </summary>
        public QSM_RESULT UpdateVocoderModuleMap(IACDBFileManager acdbFilePro, PrimaryIndices primeIndxs,
            uint moduleID1, uint moduleID12 = 0,
            VOCODER_MAP_OPERATIONS vcOp = VOCODER_MAP_OPERATIONS.REPLACE)
        {
            // Stays ERROR_UNKNOWN only when the map comes back null.
            QSM_RESULT res = QSM_RESULT.ERROR_UNKNOWN;
            Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> ModuleList = null;
            acdbFilePro.GetVocoderModuleMap(primeIndxs, ref ModuleList);
            if (ModuleList != null)
            {
                switch (vcOp)
                {
                    case VOCODER_MAP_OPERATIONS.ADD:
                        {
                            // ADD copies the direction of moduleID12. Nothing is added when
                            // moduleID12 is not in the map.
                            if (!ModuleList.ContainsKey(moduleID1) && ModuleList.ContainsKey(moduleID12))
                            {
                                // For example, if the map holds {0x00010F1A: D} and 0x00010EE2 is
                                // missing, it becomes {0x00010F1A: D, 0x00010EE2: D}.
                                VOCODER_MODULE_TYPE_DIRECTION modOp = ModuleList[moduleID12];
                                ModuleList.Add(moduleID1, modOp);
                            }
                            break;
                        }
                    case VOCODER_MAP_OPERATIONS.REPLACE:
                        {
                            // For example, {0x00010EE6: D} becomes {0x00010F23: D}. If the new
                            // module is already listed, it keeps its own direction and the old one
                            // is only removed.
                            if (ModuleList.ContainsKey(moduleID1))
                            {
                                VOCODER_MODULE_TYPE_DIRECTION modOp = ModuleList[moduleID1];
                                if (!ModuleList.ContainsKey(moduleID12))
                                {
                                    ModuleList.Add(moduleID12, modOp);
                                }
                                ModuleList.Remove(moduleID1);
                            }
                            break;
                        }
                    // Removing a module that is not in the map leaves the map unchanged. The write
                    // below still happens.
                    case VOCODER_MAP_OPERATIONS.REMOVE:
                        {
                            ModuleList.Remove(moduleID1);
                            break;
                        }
                }
                // The whole map is written back for this primary index, whatever the operation
                // changed.
                res = acdbFilePro.SetVocoderModuleMap(primeIndxs, ModuleList);
            }
            return res;
        }


        /// <summary>
        /// Creates WideVoice V1 entries from existing WideVoice V2 entries in tables 5, 24 and 23.
        /// This is the reverse of ReplaceCalData_WV1_with_WV2: enable data is copied, and the V2
        /// parameter gets the legacy default for the V1 parameter. The vocoder map gains V1 with
        /// V2's direction.
        /// </summary>
        public string AddCalData_WV1(com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.IACDBFileManager acdbFilePro)
        {
            ISystemDefaultDataRepository SystemDefDat = new SystemDefaultDataRepositoryClass();
            uint payLoadSize = 0;
            QSM_RESULT res = QSM_RESULT.SUCCESS;
            string msg_good = "";
            bool ok = true;
            bool success = false;
            string tt = "";

            List<uint> tableIds = new List<uint>() { 5, 24, 23 };

            foreach (uint tableId in tableIds)
            {
                List<PrimaryIndices> primeIndxs;
                List<SecondaryIndices> secIndxs = null;
                List<SecondaryIndices> sndIndxfind;
                acdbFilePro.GetPrimeIndicesList(tableId, out primeIndxs);
                ok = (primeIndxs != null && primeIndxs.Count > 0);
                if (ok)
                {
                    foreach (var pIndx in primeIndxs)
                    {
                        secIndxs = new List<SecondaryIndices>();
                        acdbFilePro.GetSecondaryIndicesList(tableId, pIndx, out secIndxs);
                        if (secIndxs != null)
                        {
                            // Selects entries that contain the WideVoice V2 module ID 0x00010F1A.
                            // New entries are written under the V1 module 0x00010EE2.
                            sndIndxfind = secIndxs.FindAll(sndIndx => sndIndx.IdxValueList.ToList().Contains(0x00010F1A));
                            foreach (var indxs in sndIndxfind)
                            {
                                List<uint> tmpidVlist = new List<uint>(indxs.IdxValueList);
                                tmpidVlist[tmpidVlist.Count - 2] = 0x00010EE2;
                                SecondaryIndices tmpIndex = null;
                                // 0x00010E00 copies the V2 enable data. 0x00010E42 maps back to
                                // the V1 parameter 0x00010E04. Any other V2 parameter ends this
                                // primary index with an error.
                                switch (indxs.IdxValueList[indxs.IdxValueList.Count - 1])
                                {
                                    case 0x00010E00:
                                        tmpidVlist[tmpidVlist.Count - 1] = 0x00010E00;
                                        tmpIndex = new SecondaryIndices(tmpidVlist.ToArray());
                                        byte[] out_data_orig = null;
                                        acdbFilePro.GetCalData(tableId, pIndx, indxs, out out_data_orig);
                                        res = acdbFilePro.SetCalData(tableId, pIndx, tmpIndex, out_data_orig, true);
                                        break;
                                    case 0x00010E42:
                                        tmpidVlist[tmpidVlist.Count - 1] = 0x00010E04;
                                        tmpIndex = new SecondaryIndices(tmpidVlist.ToArray());
                                        // The V1 parameter's data comes from the legacy default
                                        // repository, not from the V2 entry.
                                        object out_data_arr_out = SystemDefDat.get_legacy_system_default_data_payload(out payLoadSize, 0x00010E04, 0);
                                        if (payLoadSize > 0)
                                        {
                                            byte[] out_data_arr = (byte[])out_data_arr_out;
                                            res = acdbFilePro.SetCalData(tableId, pIndx, tmpIndex, out_data_arr, true);
                                        }
                                        else
                                        {
                                            res = QSM_RESULT.ERROR_UNKNOWN;
                                        }
                                        break;
                                    default:
                                        res = QSM_RESULT.ERROR_UNKNOWN;
                                        break;
                                }
                                if (res != QSM_RESULT.SUCCESS)
                                {
                                    tt = "Failed to add module data for RX_VOICE_WV";
                                    msg_good = msg_good + "Error: " + tt + "\\par ";
                                    success = false;
                                    break;
                                }
                                success = true;
                            }

                            if (tableId == 24 ||
                                tableId == 23)
                            {
                                // ADD puts 0x00010EE2 into the map with 0x00010F1A's direction,
                                // but only if V1 is missing and V2 is present.
                                UpdateVocoderModuleMap(acdbFilePro, pIndx,
                                    0x00010EE2, 0x00010F1A,
                                    VOCODER_MAP_OPERATIONS.ADD);
                            }
                        }
                    }
                }
            }
            if (success)
            {
                msg_good += "--> \\b Added \\b0 module data for WideVoice V1";
                msg_good += "\\par ";
            }
            return msg_good;
        }
        /*This is a new topology added to this audio software release*/
        public void UpdateVoiceRxDefaultV3_WithWV_V1(com.obviro.mm.avt.qact.QACTSessionManagerNS.IQACTSessionManager sessionManager)
        {
            // Rebuilds voice RX topology 0x00010F8B in the workspace from the XML below, then
            // deprecates the two modules that the XML marks as deprecated. None of the session
            // results are checked.
            Dictionary<uint, uint> toBeRemoved = new Dictionary<uint, uint>();
            toBeRemoved.Add(0x00010f8b, 0);
            sessionManager.RemoveTopology(toBeRemoved);

            // The topology lists its blocks in order. Deprecated blocks carry deprecated="true",
            // and the FNS V2 and MBDRC V2 blocks carry dynamicModule="true".
            string replacementTopology =
                "<TOPOLOGY name=\"VOICE_RX_Default_V3\" ID=\"0x00010F8B\" type=\"RX\" version=\"2\">" +
                "<Block name=\"RX GAIN\" ID=\"0x00010F20\" deprecated=\"true\" />" +
                "<Block name=\"RX VOICE FNS V2\" ID=\"0x00010F24\" dynamicModule=\"true\" />" +
                "<Block name=\"RX VOICE WV V2\" ID=\"0x00010F1A\" />" +
                "<Block name=\"RX VOICE WV\" ID=\"0x00010EE2\" deprecated=\"true\" />" +
                "<Block name=\"RX VOICE AIG\" ID=\"0x00010EFF\" gain_dependant=\"Yes\" inBasicView=\"true\" />" +
                "<Block name=\"RX VOICE DRC\" ID=\"0x00010EF2\" gain_dependant=\"Yes\" inBasicView=\"true\" />" +
                "<Block name=\"RX VOICE FIR\" ID=\"0x00010EEA\" gain_dependant=\"Yes\" />" +
                "<Block name=\"RX VOICE IIR\" ID=\"0x00010EE8\" gain_dependant=\"Yes\" inBasicView=\"true\" />" +
                "<Block name=\"RX VOICE VOL\" ID=\"0x00010EF5\" gain_dependant=\"Yes\" inBasicView=\"true\" />" +
                "<Block name=\"RX VOICE AVC RVE\" ID=\"0x00010EE4\" />" +
                "<Block name=\"RX VOICE DEC GAIN\" ID=\"0x00010EFA\" inBasicView=\"true\" />" +
                "<Block name=\"RX VOICE PBE\" ID=\"0x00010EE5\" />" +
                "<Block name=\"RX VOICE HPF\" ID=\"0x00010F12\" />" +
                "<Block name=\"RX VOICE MBDRC_V2\" ID=\"0x00010F23\" dynamicModule=\"true\" />" +
                "<Block name=\"RX VOICE SPKR GAIN\" ID=\"0x00010EF9\" inBasicView=\"true\" />" +
                "</TOPOLOGY> ";
            var xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(replacementTopology);
            // FirstChild is the TOPOLOGY element, since the string has no XML declaration or
            // leading nodes.
            XmlNode insertedTopoXmlNode = xmlDocument.FirstChild;


            // The definition is added to the voice COPP RX area under the same ID that was removed
            // above.
            sessionManager.AddNewTopology(insertedTopoXmlNode, AREA.VOICE_COPP_RX);

            // Deprecates WideVoice V1 and the RX gain module. This matches the deprecated
            // attributes on those blocks in the topology above.
            sessionManager.DeprecateModule(DSP_TYPE.ADSP, 0x00010EE2);
            sessionManager.DeprecateModule(DSP_TYPE.ADSP, 0x00010F20);
        }

        /// <summary>
        /// Channel counts sent to the default-data repository as plain numbers. Only UNKNOWN is
        /// used here, so 0 is passed.
        /// </summary>
        private enum CHANNEL
        {
            UNKNOWN = 0,
            SINGLE = 1,
            DUAL = 2,
            QUAD = 4,
        }

        /// <summary>
        /// Operations for UpdateVocoderModuleMap. ADD copies the second module's direction to the
        /// first, REPLACE moves the first module's direction to the second, and REMOVE drops the
        /// first module.
        /// </summary>
        public enum VOCODER_MAP_OPERATIONS
        {
            ADD = 0,
            REPLACE = 1,
            REMOVE = 2,
        }
    }
}
