/*
 * Converts a set of calibration database files and their workspace from one software version to
 * the next, using hard-coded ID tables. ConvertVers drives the whole run: it first deprecates
 * topologies, modules and parameters in the session once. Then, for each file, it replaces
 * topologies and moves old-module calibration data to successor modules, deletes data of removed
 * modules and stamps the target version. Last, it rewrites the workspace's module and topology
 * definitions. The Perform* methods fill the dictionary fields that later helpers read, so the
 * workspace step depends on PerformAVSReplacement and PerformAVSRemoval having run first. Progress
 * text is built with RTF \par and \b control words and collected in ConversionSummary.
 */
using System;
using System.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;

using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.Collections.Generic;
using ResourcesLibrary;
using System.Xml;
using SystemDefaultDataUtilityInterOp;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    /// <summary>
    /// Holds the state for one conversion run: the From/To versions and dictionaries keyed by
    /// numeric IDs. Depending on the dictionary, an ID maps to a display name for the summary, to a
    /// replacement ID, or to a replacement XML definition. Each dictionary is written by one
    /// Perform* method and read by one or more helpers, so a helper must not be called before its
    /// Perform* method has filled the dictionary it enumerates.
    /// </summary>
    class Convert_MSM8998_WP_10_0_15_to_SDM845_WP_11_0_0 : SWPConverter
    {
        /// <summary>
        /// After the parameterless constructor this flag is false, and each Perform* method
        /// rebuilds its dictionaries from the literal entries inside it. When true, those methods
        /// leave the dictionary fields untouched, so the fields must already be assigned before
        /// ConvertVers runs; the helpers enumerate them without a null check.
        /// </summary>
        bool m_useNewDictionaries;

        #region Topology Deprecation Dictionaries
        /// <summary>
        /// Topology ID to display name; every key is passed to DeprecateTopology and the name only
        /// feeds the summary text.
        /// </summary>
        private Dictionary<uint, string> m_TIDDict;

        #endregion

        #region Module Deprecation Dictionaries
        /// <summary>
        /// Module ID to display name for DeprecateModule. Keys here are decimal, so 69355 is the
        /// same module that other methods write in hex as 0x00010EEB.
        /// </summary>
        private Dictionary<uint, string> m_MIDDict;
        #endregion


        #region Parameter Deprecation Dictionaries
        /// <summary>
        /// Parameter ID to display name for DeprecateParameter; the keys mix decimal and hex
        /// literals.
        /// </summary>
        private Dictionary<uint, string> m_PIDDict;
        /// <summary>
        /// Parameter ID to the list of parameter versions to deprecate. The map is created once
        /// with the object and filled by indexer assignment, so repeated PerformAVSDeprecation
        /// calls overwrite entries instead of throwing on duplicate keys.
        /// </summary>
        private Dictionary<uint, List<uint>> m_PIDVersionDeprecationMap = new Dictionary<uint, List<uint>>();
        #endregion

        #region Replacement and Removal Dictionaries
        /// <summary>
        /// Old topology ID to new topology ID, read by ReplaceTopology. No value is also a key, so
        /// one replacement never feeds another and the outcome does not depend on enumeration
        /// order.
        /// </summary>
        private Dictionary<uint, uint> m_TIDDictReplace;
        /// <summary>
        /// The key pairs the old module ID with its display name, and the value is the OuterXml of
        /// the successor Block definition taken from the session. Tuple keys compare by value, so
        /// adding the same ID and name twice throws ArgumentException.
        /// </summary>
        private Dictionary<Tuple<uint, string>, string> m_MIDDictReplace;
        /// <summary>
        /// Topologies removed from the workspace by RemoveTopologiesFromQWSP; the names only feed
        /// the summary.
        /// </summary>
        private Dictionary<uint, string> m_TIDDictRemove;
        /// <summary>
        /// Modules whose calibration entries RemoveModulesFromTables deletes from each file and
        /// whose definitions RemoveModulesFromQWSP removes from the workspace;
        /// ModifyComponentsInQWSP takes some keys out between those two uses.
        /// </summary>
        private Dictionary<uint, string> m_MIDDictRemove;
        #endregion


        #region 3e Generation of acdb files

        /// <summary>
        /// Sets the source and target version fields, which ConvertVers uses to build the version
        /// info stamped on every file, and calls GenerateSummary after they are assigned.
        /// m_useNewDictionaries keeps its default false here, so the literal dictionaries are used.
        /// </summary>
        public Convert_MSM8998_WP_10_0_15_to_SDM845_WP_11_0_0()
        {
            #region From version
            //MSM8998 arf ww17
            FromVersion.SWPName = "MSM8998.WP.1.0";
            FromVersion.Major = 10;
            FromVersion.Minor = 0;
            FromVersion.Revision = 15;
            //MSM8998 arf ww17 cpl info
            FromVersion.CplInfo = 0;

            #endregion

            #region To version
            // The target name, Major, Minor, Revision and CplInfo go into the version written to
            // each file; the codec name comes from the first input file instead.
            ToVersion.SWPName = "SDM845.WP.1.0";
            ToVersion.Major = 11;
            ToVersion.Minor = 0;
            ToVersion.Revision = 0;
            ToVersion.CplInfo = 0;
            #endregion

            GenerateSummary();
        }
        /// <summary>
        /// Only stores the flag; with true, the Perform* methods keep whatever the dictionary
        /// fields already hold.
        /// </summary>
        public Convert_MSM8998_WP_10_0_15_to_SDM845_WP_11_0_0(bool useNewDictionaries)
        {
            m_useNewDictionaries = useNewDictionaries;
        }

        /// <summary>
        /// Runs the full conversion over every file the session manager holds and returns true
        /// unless no file is present. Deprecation runs once for the whole session before the
        /// per-file loop. Inside the loop, replacement comes before removal for each file. The
        /// workspace changes run after all files because they read m_MIDDictReplace,
        /// m_MIDDictRemove and m_TIDDictRemove, which the loop fills. Exceptions from the
        /// replacement and workspace steps are rethrown as a plain Exception.
        /// </summary>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool retVal = true;
            string opMessage = "";
            List<IACDBFileManager> acdbFiles = null;
            // acdbFiles is dereferenced right after this call, so the session manager must return
            // a list, possibly empty, not null.
            sessionManager.GetACDBFileManagers(out acdbFiles);
            AcdbVersionInfo targetversioninfo = null;
            IACDBVersionInfo temp = null;

            // The first file supplies the codec name for the target version; an empty list stops
            // the conversion with a summary note and a false result.
            if (acdbFiles.Count > 0)
            {
                temp = acdbFiles[0].FileInfo.VersionInfo;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            // Deprecations
            PerformAVSDeprecation(sessionManager, ref opMessage);
            ConversionSummary += opMessage;

            // Replacements, new additions
            try
            {
                // Built once and applied to every file, so all files get the first file's
                // CodecName together with the fixed target version fields.
                targetversioninfo = new AcdbVersionInfo(ToVersion.SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, temp.CodecName, ToVersion.CplInfo);
                foreach (IACDBFileManager acdb in acdbFiles)
                {
                    // When m_useNewDictionaries is false, both calls rebuild their dictionaries on
                    // every pass, so their Add calls always start from empty dictionaries and
                    // never meet a duplicate key.
                    PerformAVSReplacement(sessionManager, acdb, ref opMessage);
                    PerformAVSRemoval(sessionManager, acdb, ref opMessage);

                    // The version is stamped only after that file's topology and calibration data
                    // have been changed.
                    acdb.SetSoftwareVersionInfo(targetversioninfo);
                }

                // Clearing opMessage means only the workspace report below is appended to
                // ConversionSummary; the per-file text gathered by the two calls in the loop is
                // not added to it.
                opMessage = "";
                ConversionSummary += "=================================== \\par ";
                ConversionSummary += " Changes made to ACDB and QWSP \\par ";
                ConversionSummary += "=================================== \\par ";

                // Runs once after the loop, when the replacement and removal dictionaries hold the
                // entries from the last file's pass.
                opMessage += ModifyComponentsInQWSP(sessionManager);
                ConversionSummary += opMessage;
            }
            catch (Exception e)
            {
                // Wrapping into a new Exception keeps the original message and stack trace as text
                // but drops the original exception type and any inner exception.
                throw new Exception(e.Message + "\n" + e.StackTrace);
            }
            return retVal;
        }

        /// <summary>
        /// Fills the three deprecation dictionaries unless m_useNewDictionaries is set, then asks
        /// the session to deprecate every topology, module and parameter in them for the ADSP. One
        /// report per kind is appended to msg, each followed by \par, in the order topologies,
        /// modules, parameters.
        /// </summary>
        public void PerformAVSDeprecation(IQACTSessionManager sessionManager, ref string msg)
        {
            if (!m_useNewDictionaries)
            {
                #region Topology Deprecation Dictionaries
                // Each dictionary is created anew, so calling this method again does not hit
                // ArgumentException on the Add calls below.
                m_TIDDict = new Dictionary<uint, string>();
                m_TIDDict.Add(69495, "VPM_RX_DEFAULT");
                m_TIDDict.Add(69514, "VPM_RX_DEFAULT_v2");
                m_TIDDict.Add(67359, "AUDPROC_POPP_TOPOLOGY_ID_DTS_AUDIO");
                m_TIDDict.Add(67341, "ADM_CMD_COPP_OPEN_TOPOLOGY_ID_SPEAKER_MONO_AUDIO_COPP_MBDRCV2");
                m_TIDDict.Add(67342, "ADM_CMD_COPP_OPEN_TOPOLOGY_ID_SPEAKER_STEREO_AUDIO_COPP_MBDRCV2");
                m_TIDDict.Add(67343, "ADM_CMD_COPP_OPEN_TOPOLOGY_ID_SPEAKER_STEREO_IIR_AUDIO_COPP_MBDRCV2");
                m_TIDDict.Add(68580, "ASM_STREAM_POSTPROC_TOPO_ID_DEFAULT");
                m_TIDDict.Add(68995, "ASM_STREAM_POSTPROC_TOPO_ID_PEAKMETER");
                m_TIDDict.Add(69003, "ASM_STREAM_POSTPROC_TOPO_ID_MCH_PEAK_VOL");
                m_TIDDict.Add(67349, "AUDPROC_COPP_TOPOLOGY_ID_MCHAN_IIR_AUDIO");
                m_TIDDict.Add(67435, "AUDPROC_TOPOLOGY_ID_COMPRESSED_DEFAULT");
                m_TIDDict.Add(66323, "AUDIO_RX_MONO_COPP");
                m_TIDDict.Add(66324, "AUDIO_RX_STEREO_COPP");
                m_TIDDict.Add(67332, "SPEAKER_STEREO_IIR_AUDIO_COPP");
                m_TIDDict.Add(66331, "SPEAKER_MCH_PEAK_VOL");
                m_TIDDict.Add(66325, "AUDIO_TX_MONO_COPP");
                m_TIDDict.Add(66326, "AUDIO_TX_STEREO_COPP");
                m_TIDDict.Add(66389, "DEFAULT_MIC_AUDIO_COPP_MBDRCV3");
                m_TIDDict.Add(66388, "DEFAULT_AUDIO_COPP_MBDRCV3");
                m_TIDDict.Add(66327, "PEAKMETER_AUDIO_COPP");
                m_TIDDict.Add(68579, "DEFAULT_AUDIO_COPP");
                m_TIDDict.Add(67742, "AUDIO_PLUS_HEADPHONE");
                m_TIDDict.Add(67743, "AUDIO_PLUS_SPEAKER");
                m_TIDDict.Add(67744, "AUDIO_PLUS");
                #endregion

                #region Module Deprecation Dictionaries
                m_MIDDict = new Dictionary<uint, string>();
                m_MIDDict.Add(69355, "RX_VOICE_FNS");
                m_MIDDict.Add(69350, "RX_VOICE_MBDRC");
                m_MIDDict.Add(69408, "VOCIE_RX_GAIN");
                m_MIDDict.Add(69346, "WV1");
                m_MIDDict.Add(68669, "AUDIO_TX_HPF_IIR");
                m_MIDDict.Add(68673, "AUDIO_TX_IIR");
                m_MIDDict.Add(67333, "AUDIO_IIR_LEFT");
                m_MIDDict.Add(67334, "AUDIO_IIR_RIGHT");
                m_MIDDict.Add(68610, "AUDIO_IIR");
                m_MIDDict.Add(68614, "AUDIO_MBDRC");
                m_MIDDict.Add(67339, "AUDIO_MBDRC2");
                m_MIDDict.Add(68663, "AUDIO_RX_CODEC_GAIN");

                // DTS Module and PID deprecations
                m_MIDDict.Add(67355, "AUDPROC_MODULE_ID_DTS_DIALNORM");
                m_MIDDict.Add(67357, "AUDPROC_MODULE_ID_DTS_DRC");

                m_MIDDict.Add(66096, "AFE_HW_MAD");
                m_MIDDict.Add(76813, "LSM_VOICE_WAKEUP_V2");
                m_MIDDict.Add(66093, "AFE_SOUND_CLASSIFICATION");

                #endregion

                #region Parameter Deprecation Dictionaries
                m_PIDDict = new Dictionary<uint, string>();

                //Generic Voice params
                m_PIDDict.Add(0x00010E04, "VOICE_WV_PARAM");
                m_PIDDict.Add(0x00010E0B, "VOICE_FNS_PARAM");
                m_PIDDict.Add(0x00010E08, "VOICE_MBDRC_CONFIG_PARAM");

                //TX_AUDIO_HPF_IIR_TX params
                m_PIDDict.Add(68670, "AUDIO_TX_HPF_IIR_ENABLE");
                m_PIDDict.Add(68671, "AUDIO_TX_HPF_IIR_PREGAIN");
                m_PIDDict.Add(68672, "AUDIO_TX_HPF_IIR_CONFIG_PARAM");

                //TX_AUDIO_IIR_TX params
                m_PIDDict.Add(68674, "AUDIO_TX_IIR_ENABLE");
                m_PIDDict.Add(68675, "AUDIO_TX_IIR_PREGAIN");
                m_PIDDict.Add(68676, "AUDIO_TX_IIR_CONFIG_PARAM");

                //TX_AUDIO_IIR params
                m_PIDDict.Add(68611, "AUDIO_IIR_ENABLE");
                m_PIDDict.Add(68612, "AUDIO_IIR_PREGAIN");
                m_PIDDict.Add(68613, "AUDIO_IIR_CONFIG_PARAM");

                //RX_AUDIO_MBDRC params
                m_PIDDict.Add(68615, "AUDIO_MBDRC_ENABLE");
                m_PIDDict.Add(68616, "AUDIO_MBDRC_CONFIG_PARAM");
                m_PIDDict.Add(67340, "AUDIO_MBDRC_CONFIG_PARAM2");

                // DTS PIDs
                m_PIDDict.Add(67356, "AUDPROC_PARAM_ID_DTS_DIALNORM_ENABLE");
                m_PIDDict.Add(67358, "AUDPROC_PARAM_ID_DTS_DRC_RATIO");

                //AUDIO_RX_CODEC_GAIN params
                m_PIDDict.Add(68664, "AUDIO_RX_CODEC_GAIN");

                //Voice multiband drc cross over filter frequency
                m_PIDDict.Add(0x00010E67, "VOICE_MBDRC_FILTER_XOVER_FREQ");

                //Voice param fns v3 crossover filter frequency
                m_PIDDict.Add(0x00010E80, "VOICE_PARAM_FNS_V3");

                //Voice PBE params
                m_PIDDict.Add(0x00010E07, "VOICE_PBE_PARAM");

                m_PIDDict.Add(0x00010E17, "VOICE_AIG_PARAM");

                m_PIDDict.Add(0x00010216, "AFE_PARAM_ID_AANC_CFG1");
                m_PIDDict.Add(0x00010217, "AFE_PARAM_ID_AANC_CFG2");

                // Only these two parameters carry specific versions; DeprecateParameters passes
                // the map for them and null for every other key. Indexer assignment is used
                // because this map field outlives each call.
                m_PIDVersionDeprecationMap[0x00010216] = new List<uint>() { 1 };
                m_PIDVersionDeprecationMap[0x00010217] = new List<uint>() { 1, 2, 3 };
                #endregion
            }

            // All three deprecation calls target DSP_TYPE.ADSP only.
            msg += DeprecateTopologies(sessionManager, DSP_TYPE.ADSP);
            msg += "\\par ";

            msg += DeprecateModules(sessionManager, DSP_TYPE.ADSP);
            msg += "\\par ";

            msg += DeprecateParameters(sessionManager, DSP_TYPE.ADSP);
            msg += "\\par ";
        }

        /// <summary>
        /// Builds the topology and module replacement dictionaries, then changes one file: it
        /// replaces device topologies, rewrites calibration data of old modules for their
        /// successors and updates AVC RVE parameters. The module dictionary comes from the
        /// session's complete block definitions. Each successor Block found is stored as XML under
        /// the old module it stands in for, so a successor missing from the session leaves its old
        /// module without a replacement entry.
        /// </summary>
        public void PerformAVSReplacement(IQACTSessionManager sessionManager, IACDBFileManager acdbFilePro, ref string msg)
        {
            XmlNode xnode;
            sessionManager.GetAllBlockDefinitionsComplete(out xnode);
            // SelectNodes("Block") returns only the direct Block children of the returned node;
            // nested Block elements are not visited.
            XmlNodeList bnodes = xnode.SelectNodes("Block");
            if (!m_useNewDictionaries)
            {
                #region Topology Replacement Dictionary
                m_TIDDictReplace = new Dictionary<uint, uint>();
                // Old topology 69489 becomes 69513 (0x00010F89). Both 69495 and 69514 become
                // 69515, which is 0x00010F8B, the topology ID that
                // UpdateVoiceRxDefaultV3_WithWV_V1 later removes and re-adds from its own XML.
                m_TIDDictReplace.Add(69489, 69513);
                m_TIDDictReplace.Add(69495, 69515);
                m_TIDDictReplace.Add(69514, 69515);
                #endregion

                #region Module Replacement Dictionary
                string definition = "";
                uint moduleID = 0;
                // Tracks successor IDs already stored, since the same Block ID can occur more than
                // once in the list and a second Add with the same tuple key would throw
                // ArgumentException.
                List<uint> addedModuleDefinitions = new List<uint>();
                m_MIDDictReplace = new Dictionary<Tuple<uint, string>, string>();
                foreach (XmlNode n in bnodes)
                {
                    // Every Block needs an ID attribute; Attributes["ID"] is null when it is
                    // absent, and reading Value then throws a NullReferenceException.
                    moduleID = ConverterUtils.ConvertIDStrToUInt32(n.Attributes["ID"].Value);
                    // OuterXml keeps the element itself with its attributes and children, which
                    // ReplaceModulesInQWSP later parses again with LoadXml.
                    definition = n.OuterXml;
                    // Each case maps a successor found in the session to the old module it
                    // replaces. For example, a Block with ID 0x00010F24 is stored under
                    // (0x00010EEB, "RX_VOICE_FNS"), the same ID pair that
                    // ReplaceCalData_FNS_with_FNS_V2 uses for calibration data.
                    switch (moduleID)
                    {
                        case 0x00010F17:
                            if (!addedModuleDefinitions.Contains(0x00010F17))
                            {
                                m_MIDDictReplace.Add(new Tuple<uint, string>(0x00010F08, "TX_VOICE_FPECNS_QM"), definition);
                                addedModuleDefinitions.Add(0x00010F17);
                            }
                            break;
                        case 0x00010F24:
                            if (!addedModuleDefinitions.Contains(0x00010F24))
                            {
                                m_MIDDictReplace.Add(new Tuple<uint, string>(0x00010EEB, "RX_VOICE_FNS"), definition);
                                addedModuleDefinitions.Add(0x00010F24);
                            }
                            break;
                        case 0x00010F23:
                            if (!addedModuleDefinitions.Contains(0x00010F23))
                            {
                                m_MIDDictReplace.Add(new Tuple<uint, string>(0x00010EE6, "RX_VOICE_MBDRC"), definition);
                                addedModuleDefinitions.Add(0x00010F23);
                            }
                            break;
                        case 0x00010F1F:
                            if (!addedModuleDefinitions.Contains(0x00010F1F))
                            {
                                m_MIDDictReplace.Add(new Tuple<uint, string>(0x00010EE0, "TX_VOICE_SMECNS"), definition);
                                addedModuleDefinitions.Add(0x00010F1F);
                            }
                            break;
                        // Blocks with any other ID add nothing to the replacement dictionary.
                        default:
                            break;
                    }
                }
                #endregion
            }

            // Topology replacement edits device properties through the session; the two later
            // calls change this file's calibration tables.
            msg += ReplaceTopology(acdbFilePro, sessionManager);
            msg += "\\par ";

            msg += ReplaceModuleCalData(acdbFilePro, sessionManager);
            msg += "\\par ";

            msg += ReplaceParameters(acdbFilePro);
            msg += "\\par ";
        }

        /// <summary>
        /// Fills the topology and module removal dictionaries, then deletes every entry in this
        /// file's calibration tables whose module is a removal key. The report is appended to msg,
        /// and msg is also returned. m_TIDDictRemove is only filled here; RemoveTopologiesFromQWSP
        /// reads it later.
        /// </summary>
        public string PerformAVSRemoval(IQACTSessionManager sessionManager, IACDBFileManager acdbFilePro, ref string msg)
        {
            if (!m_useNewDictionaries)
            {
                #region Topology Removal Dictionary
                m_TIDDictRemove = new Dictionary<uint, string>();
                // These are the same topology IDs that ReplaceTopology has already moved to new
                // IDs on the devices before removal runs for the file.
                m_TIDDictRemove.Add(69495, "VOICE_RX_Default");
                m_TIDDictRemove.Add(69514, "VOICE_RX_Default_V2");
                m_TIDDictRemove.Add(69489, "VOICE_TX_SingleMicEcns");
                #endregion

                #region Module Removal Dictionaries
                m_MIDDictRemove = new Dictionary<uint, string>();
                // 69384 is 0x00010F08 and 69344 is 0x00010EE0, old module IDs also keyed in
                // m_MIDDictReplace. 0x00010EEB and 0x00010EE6 are replacement keys too. For a
                // file, their data was copied to successor modules in PerformAVSReplacement before
                // this removal runs.
                m_MIDDictRemove.Add(69384, "TX_VOICE_FPECNS_QM");
                m_MIDDictRemove.Add(0x00010775, "AUDIO_DS1AP");
                m_MIDDictRemove.Add(69344, "VOICE_MODULE_SMECNS");
                m_MIDDictRemove.Add(0x00010EEB, "RX_VOICE_FNS");
                m_MIDDictRemove.Add(0x00010EE6, "RX_VOICE_MBDRC");
                #endregion
            }
            msg += RemoveModulesFromTables(acdbFilePro);
            msg += "\\par ";
            
            return msg;
        }

        /// <summary>
        /// Calls DeprecateTopology for every key of m_TIDDict and builds a report. Every name goes
        /// into the success list before its result is checked. A non-SUCCESS code also puts the
        /// name in the failure list, which is appended only when at least one call failed. For
        /// example, with two keys where the second fails, the text is the header, both names, \par,
        /// then the failure header and the second name.
        /// </summary>
        string DeprecateTopologies(IQACTSessionManager sessionManager, DSP_TYPE dspType)
        {
            string success = "The following topologies have been deprecated: \\par ";
            string failure = "The following topologies were not found in the workspacefile, but will be deprecated soon: \\par ";

            QSMResult res = null;
            bool operationSucceded = true;

            // m_TIDDict must be assigned; enumerating a null dictionary throws.
            foreach (uint key in m_TIDDict.Keys)
            {
                res = sessionManager.DeprecateTopology(dspType, key);
                success = success + "-->" + m_TIDDict[key];
                success += "\\par ";

                if (res.Code != QSM_RESULT.SUCCESS)
                {
                    failure = failure + "-->" + m_TIDDict[key];
                    failure += "\\par ";
                    operationSucceded = false;
                }

            }

            if (operationSucceded == true)
            {
                return success;
            }
            else
            {
                return success + "\\par " + failure;
            }

        }
        /// <summary>
        /// Follows the same reporting scheme as DeprecateTopologies, over m_MIDDict and
        /// DeprecateModule. Any code other than SUCCESS is reported with the "not found" wording,
        /// whatever its cause.
        /// </summary>
        string DeprecateModules(IQACTSessionManager sessionManager, DSP_TYPE dspType)
        {
            string success = "The following modules have been deprecated: \\par ";
            string failure = "The following modules were not found in the workspacefile, but will be deprecated soon: \\par ";

            QSMResult res = null;
            bool operationSucceded = true;

            foreach (uint key in m_MIDDict.Keys)
            {
                res = sessionManager.DeprecateModule(dspType, key);
                success = success + "-->" + m_MIDDict[key];
                success += "\\par ";

                if (res.Code != QSM_RESULT.SUCCESS)
                {
                    failure = failure + "-->" + m_MIDDict[key];
                    failure += "\\par ";
                    operationSucceded = false;
                }
            }

            if (operationSucceded == true)
            {
                return success;
            }
            else
            {
                return success + "\\par " + failure;
            }
        }
        /// <summary>
        /// Follows the same reporting scheme as the other two deprecation methods, over m_PIDDict
        /// and DeprecateParameter.
        /// </summary>
        string DeprecateParameters(IQACTSessionManager sessionManager, DSP_TYPE dspType)
        {
            string success = "The following parameters have been deprecated: \\par ";
            string failure = "The following parameters were not found in the workspacefile, but will be deprecated soon: \\par ";

            QSMResult res = null;
            bool operationSucceded = true;

            foreach (uint key in m_PIDDict.Keys)
            {
                // For a key with a version entry, the whole m_PIDVersionDeprecationMap is passed,
                // not just that key's list; other keys get null. With the literal entries, only
                // 0x00010216 and 0x00010217 take the first branch.
                if (m_PIDVersionDeprecationMap.ContainsKey(key))
                    res = sessionManager.DeprecateParameter(dspType, key, m_PIDVersionDeprecationMap);
                else
                    res = sessionManager.DeprecateParameter(dspType, key, null);

                success = success + "-->" + m_PIDDict[key];
                success += "\\par ";

                if (res.Code != QSM_RESULT.SUCCESS)
                {
                    failure = failure + "-->" + m_PIDDict[key];
                    failure += "\\par ";
                    operationSucceded = false;
                }
            }

            if (operationSucceded == true)
            {
                return success;
            }
            else
            {
                return success + "\\par " + failure;
            }
        }

        /// <summary>
        /// For each old-to-new pair in m_TIDDictReplace, scans every device of the file and writes
        /// changes through EditDeviceTopology. It swaps the old topology ID for the new one in the
        /// voice topology and in each matching entry of the audio topology list. The returned text
        /// reports success if at least one edit succeeded. An exception, such as missing device
        /// info, stops all remaining pairs and is reported by its message.
        /// </summary>
        public string ReplaceTopology(IACDBFileManager acdbFilePro, IQACTSessionManager sessionManager)
        {
            string msg = "";
            string opMsg = "";
            QSMResult res = null;
            bool executedSuccessfully = false;

            try
            {
                foreach (KeyValuePair<uint, uint> topology in m_TIDDictReplace)
                {


                    List<DeviceProperties> ppsDevProperties = null;
                    // Device info is fetched again for every pair, not once before the loop.
                    acdbFilePro.GetAllDeviceInfo(out ppsDevProperties);
                    if (ppsDevProperties == null)
                        throw new Exception("No device info for this device: " + acdbFilePro.FileInfo.DeviceCategory);


                    uint targetTID = topology.Value;
                    uint currentTID = topology.Key;
                    foreach (DeviceProperties dp in ppsDevProperties)
                    {
                        VoiceTopology voiceTopo = dp.GetVoiceTopology();
                        AudioTopologyList audTopo = dp.GetAudioTopology();
                        if (voiceTopo != null && voiceTopo.TopologyId == currentTID)
                        {
                            // A voice topology is a single ID, so it is replaced whole under the
                            // VOCPROC common topology property.
                            res = EditDeviceTopology(sessionManager, dp, ACDBV3DevicePropertyPIDS.VOCPROC_CMN_TOPID, new VoiceTopology(targetTID));
                            if (res.Code == QSM_RESULT.SUCCESS)
                            {
                                executedSuccessfully = true;
                            }
                            else
                            {
                                // X8 formats an ID as eight hex digits; for example, 69513 appears
                                // as 00010F89.
                                opMsg += "Failed to update topology: " + currentTID.ToString("X8") + " to " + targetTID.ToString("X8") + res.LogMessage;
                            }

                        }
                        if (audTopo != null && audTopo.Count() > 0)
                        {
                            bool replacedTopologies = false;
                            // The list is rebuilt in its original order. Matching entries become a
                            // new AudioTopology with the same AppTypeId and the target ID, and
                            // other entries are added as the same objects. For example, (app A,
                            // 69495) and (app B, 123) become (app A, 69515) and (app B, 123).
                            AudioTopologyList newTopo = new AudioTopologyList();
                            foreach (AudioTopology at in audTopo)
                            {
                                if (at.TopologyId == currentTID)
                                {
                                    newTopo.Add(new AudioTopology(at.AppTypeId, targetTID));
                                    replacedTopologies = true;
                                }
                                else
                                {
                                    newTopo.Add(at);
                                }
                            }
                            // The device is written only when at least one audio entry changed, so
                            // devices without the old ID cause no session calls for their audio
                            // list.
                            if (replacedTopologies == true)
                            {
                                res = EditDeviceTopology(sessionManager, dp, ACDBV3DevicePropertyPIDS.AUDPROC_CMN_TOPID, newTopo);
                                if (res.Code == QSM_RESULT.SUCCESS)
                                {
                                    executedSuccessfully = true;
                                }
                                else
                                {
                                    opMsg += "Failed to update topology. " + res.LogMessage;
                                }
                                replacedTopologies = false;
                            }
                        }

                    }
                }
            }

            catch (Exception ex)
            {
                msg += "Failed to replace topologies. " + ex.Message;
            }
            // executedSuccessfully is set by any successful edit and never reset, so one success
            // anywhere yields the success text even if other edits failed.
            if (executedSuccessfully == true)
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
        /// Applies one property change to the clone of the device properties and marks that
        /// property as edited. It submits the clone first with EditDeviceTopology, then with
        /// SetDeviceInfo, skipping SetDeviceInfo when the first call fails. It returns the result
        /// of the first failing call, or that of SetDeviceInfo when both succeed.
        /// </summary>
        private QSMResult EditDeviceTopology(IQACTSessionManager sessionManager, DeviceProperties currentDevProperty
          , uint propertyId, PropertyData propertyData)
        {
            uint deviceID = currentDevProperty.DeviceId;
            DeviceProperties newDeviceProperty = currentDevProperty.Clone();
            newDeviceProperty.SetPropertyData(propertyId, propertyData);
            newDeviceProperty.AddEditedProperty(propertyId);
            QSMResult res = sessionManager.EditDeviceTopology(deviceID, newDeviceProperty);
            if (res.Code != QSM_RESULT.SUCCESS)
            {
                return res;
            }
            res = sessionManager.SetDeviceInfo(deviceID, newDeviceProperty);
            if (res.Code != QSM_RESULT.SUCCESS)
            {
                return res;
            }
            return res;
        }
        /// <summary>
        /// Sends each entry of m_MIDDictReplace to the session's ReplaceModule as the old module ID
        /// plus the parsed successor Block element. Each entry is reported as "old name -- replaced
        /// by --&gt; new name", using the Block's name attribute. Returns empty text when the
        /// dictionary is empty, for example when the session held none of the successor blocks.
        /// </summary>
        public string ReplaceModulesInQWSP(IQACTSessionManager sessionManager, DSP_TYPE dspType)
        {
            string success = "\\b The following modules have been replaced: \\b0 \\par ";
            string failure = "Failed to replace the following modules: \\par ";


            QSMResult res = null;
            bool operationSucceded = true;
            // One XmlDocument is reused for all entries. Each LoadXml call replaces its whole
            // content, and FirstChild is the Block element because OuterXml has no declaration
            // before it.
            XmlDocument xmlDoc = new XmlDocument();
            if (m_MIDDictReplace.Count == 0)
            {
                return "";
            }
            foreach (Tuple<uint, string> key in m_MIDDictReplace.Keys)
            {
                xmlDoc.LoadXml(m_MIDDictReplace[key]);
                // key.Item1 is the old module ID, while the Block element carries the successor's
                // ID and definition.
                res = sessionManager.ReplaceModule(dspType, key.Item1, xmlDoc.FirstChild);
                // The successor Block needs a name attribute; Attributes["name"] is null
                // otherwise, and reading Value throws.
                success = success + key.Item2 + " -- replaced by -->" + xmlDoc.FirstChild.Attributes["name"].Value;
                success += "\\par ";

                if (res.Code != QSM_RESULT.SUCCESS)
                {
                    failure += key.Item2;
                    failure += "\\par ";
                    operationSucceded = false;
                }
            }

            if (operationSucceded == true)
            {
                return success;
            }
            else
            {
                return success + "\\par " + failure;
            }
        }
        /// <summary>
        /// Runs the per-module calibration rewrites for one file in a fixed order and concatenates
        /// their reports. Each helper reports only its own successes or errors, so modules absent
        /// from the file add no text.
        /// </summary>
        private string ReplaceModuleCalData(IACDBFileManager acdbFilePro, IQACTSessionManager sessionManager)
        {
            string msg = "";
            msg += ReplaceCalData_FNS_with_FNS_V2(acdbFilePro);
            msg += ReplaceCalData_MBDRC_with_MBDRC_V2(acdbFilePro);
            msg += ResetBBWE_Config(sessionManager, acdbFilePro);
            msg += ReplaceCalData_SMECNS_with_SMECNS_V2(sessionManager, acdbFilePro);
            return msg;
        }

        /// <summary>
        /// Only AVC RVE parameter data is updated in this step.
        /// </summary>
        private string ReplaceParameters(IACDBFileManager acdbFilePro)
        {
            string msg = "";
            msg += UpdateAVC_RVEData(acdbFilePro);
            return msg;
        }

        /// <summary>
        /// Applies the workspace-level changes after all files are converted, in this order: module
        /// replacements, module removals, topology removals, and finally the rebuilt
        /// VOICE_RX_Default_V3 topology. The removal dictionary is trimmed between the first two
        /// steps, so modules that were just replaced are not also removed.
        /// </summary>
        public string ModifyComponentsInQWSP(IQACTSessionManager sessionManager)
        {
            string msg = "";
            msg += ReplaceModulesInQWSP(sessionManager, DSP_TYPE.ADSP);
            msg += " \\par ";
            // 69355 is 0x00010EEB and 69350 is 0x00010EE6, keys added in PerformAVSRemoval and
            // also replaced via m_MIDDictReplace, so they leave the list here. 69346 (0x00010EE2)
            // is not a key, and Dictionary.Remove then just returns false. Every file's
            // calibration tables were already cleaned with the full list before this point.
            m_MIDDictRemove.Remove(69355);
            m_MIDDictRemove.Remove(69350);
            m_MIDDictRemove.Remove(69346);
            msg += RemoveModulesFromQWSP(sessionManager, DSP_TYPE.ADSP);
            msg += " \\par ";
            msg += RemoveTopologiesFromQWSP(sessionManager);
            msg += " \\par ";

            // Runs after RemoveTopologiesFromQWSP; its outcome does not appear in msg.
            UpdateVoiceRxDefaultV3_WithWV_V1(sessionManager);
            return msg;

        }

        /// <summary>
        /// Removes every topology in m_TIDDictRemove with one RemoveTopology call, mapping each ID
        /// to 0. Returns the bold header plus the names, or empty text when the session reports a
        /// failure.
        /// </summary>
        public string RemoveTopologiesFromQWSP(IQACTSessionManager sessionManager)
        {
            QSMResult res = null;

            string removeModuleSuccessMsg = "\\b Removed the following topologies: \\b0 ";
            removeModuleSuccessMsg += " \\par";
            string removedmidsInQwsp = "";
            Dictionary<uint, uint> topgIDPIDMap = new Dictionary<uint, uint>();
            // Add would throw on a duplicate key, but the keys come from another dictionary and
            // are therefore distinct.
            foreach (uint topgid in m_TIDDictRemove.Keys)
            {
                topgIDPIDMap.Add(topgid, 0);
                removedmidsInQwsp = removedmidsInQwsp + "-->" + m_TIDDictRemove[topgid];
                removedmidsInQwsp += " \\par";
            }
            // One call covers all topologies, so a failure leaves the report empty for all of
            // them.
            res = sessionManager.RemoveTopology(topgIDPIDMap);
            if (res.Code != QSM_RESULT.SUCCESS)
            {
                return "";
            }

            removeModuleSuccessMsg += removedmidsInQwsp;
            return removeModuleSuccessMsg;
        }

        /// <summary>
        /// Removes every module ID still in m_MIDDictRemove from the workspace in a single call. On
        /// failure only a short failure line is returned; on success the names are listed in the
        /// dictionary's enumeration order.
        /// </summary>
        private string RemoveModulesFromQWSP(IQACTSessionManager sessionManager, DSP_TYPE dspType)
        {
            QSMResult res = null;
            string removeModuleSuccessMsg = "\\b Removed \\b0 the following modules: \\par ";
            string removeModuleFailureMsg = "Failed to remove modules \\par ";
            // ToList takes the keys that remain after ModifyComponentsInQWSP removed some of them.
            res = sessionManager.RemoveUnsupportedModules(dspType, m_MIDDictRemove.Keys.ToList());
            if (res.Code != QSM_RESULT.SUCCESS)
            {
                return removeModuleFailureMsg;
            }

            foreach (string s in m_MIDDictRemove.Values)
            {
                removeModuleSuccessMsg = removeModuleSuccessMsg + "-->" + s + "\\par ";
            }
            return removeModuleSuccessMsg;
        }

        /// <summary>
        /// Walks the listed calibration tables of one file and deletes each entry whose module ID
        /// is a key of m_MIDDictRemove. A module's name is recorded when the module is first met,
        /// before its removal is attempted. The list of removed modules is written only when the
        /// last removal attempted succeeded; each failure adds its own error line.
        /// </summary>
        public string RemoveModulesFromTables(IACDBFileManager acdbFilePro)
        {
            QSM_RESULT rslt = QSM_RESULT.ERROR_UNKNOWN;
            string operationSummaryMsg = "";
            bool executedSuccessfully = false;
            bool modulesAddedInTable = false;
            string opMsg = "";
            List<string> removedModuleInfo = new List<string>();

            foreach (uint tableID in new List<uint>() { 0x01, 0x04, 0x01, 0x03, 0x05, 0x18, 0x17, 0x07, 0x19 })
            {
                List<PrimaryIndices> pIndxs = null;
                acdbFilePro.GetPrimeIndicesList(tableID, out pIndxs);
                // GetPrimeIndicesList may leave pIndxs null; both null and empty mean the table
                // has nothing to scan.
                modulesAddedInTable = (pIndxs != null && pIndxs.Count > 0);
                if (modulesAddedInTable)
                {
                    foreach (PrimaryIndices primeIndxs in pIndxs)
                    {
                        List<SecondaryIndices> sndIndxs = new List<SecondaryIndices>();
                        acdbFilePro.GetSecondaryIndicesList(tableID, primeIndxs, out sndIndxs);
                        if (sndIndxs != null)
                        {
                            foreach (SecondaryIndices sndIndx in sndIndxs)
                            {
                                // Index lists end with the module ID and then the parameter ID, so
                                // Count - 2 picks the module; a list shorter than two values
                                // throws here.
                                uint moduleID = sndIndx.IdxValueList[sndIndx.IdxValueList.Count - 2];
                                if (m_MIDDictRemove.ContainsKey(moduleID))
                                {
                                    // A module's name is listed once even when many of its entries
                                    // are removed.
                                    if (!removedModuleInfo.Contains(m_MIDDictRemove[moduleID]))
                                    {
                                        removedModuleInfo.Add(m_MIDDictRemove[moduleID]);
                                    }
                                    rslt = acdbFilePro.RemoveCalData(tableID, primeIndxs, sndIndx);
                                    if (rslt != QSM_RESULT.SUCCESS)
                                    {
                                        opMsg = "Failed to remove module: " + m_MIDDictRemove[moduleID];
                                        operationSummaryMsg = operationSummaryMsg + "Error: " + opMsg + "\\par ";
                                        executedSuccessfully = false;
                                        // break leaves only the loop over this primary index's
                                        // entries. Later primary indices and tables are still
                                        // scanned, and a later successful removal sets the flag
                                        // back to true.
                                        break;
                                    }
                                    executedSuccessfully = true;
                                }
                            }
                        }
                    }
                }
            }
            if (executedSuccessfully)
            {
                operationSummaryMsg = operationSummaryMsg + "\\b Removed the following modules data from calibration tables: \\b0 \\par ";
                foreach (string msg in removedModuleInfo)
                {
                    operationSummaryMsg = operationSummaryMsg + "-->" + msg + "\\par ";
                }
                operationSummaryMsg += "\\par ";
            }
            return operationSummaryMsg;
        }

        /// <summary>
        /// Creates FNS V2 calibration entries next to each FNS V1 entry in the checked tables of
        /// one file. For the stream tables 0x17 and 0x18 it also moves the vocoder module map entry
        /// from V1 to V2. The enable parameter gets the fixed modulesModified bytes. The V1
        /// parameters 0x00010E0B and 0x00010E43 are both replaced by the system default payload for
        /// PID 0x00010E80. The V1 entries stay in place here; PerformAVSRemoval deletes them later.
        /// </summary>
        public string ReplaceCalData_FNS_with_FNS_V2(IACDBFileManager acdbFilePro)
        {
            QSM_RESULT rslt = QSM_RESULT.ERROR_UNKNOWN;
            SystemDefaultDataUtilityInterOp.ISystemDefaultDataRepository repos = new SystemDefaultDataUtilityInterOp.SystemDefaultDataRepositoryClass();
            uint errcode;
            string operationSummaryMsg = "";
            bool modulesAddedInTable = false;
            bool executedSuccessfully = false;
            string opMsg = "";
            string modulesModified = "00000000";

            List<uint> tableIDsToCheck = new List<uint>() { 0x01, 0x03, 0x05, 0x18, 0x17, 0x07, 0x19 };
            uint RX_VOICE_FNS_MID = 0x00010EEB;
            uint RX_VOICE_FNS_V2_MID = 0x00010F24;

            uint RX_VOICE_FNS_V2_PID = 0x00010E80;

            foreach (uint tableID in tableIDsToCheck)
            {
                List<PrimaryIndices> pIndxs = null;
                acdbFilePro.GetPrimeIndicesList(tableID, out pIndxs);
                modulesAddedInTable = (pIndxs != null && pIndxs.Count > 0);
                if (modulesAddedInTable)
                {
                    foreach (PrimaryIndices primeIndxs in pIndxs)
                    {
                        List<SecondaryIndices> sndIndxs = new List<SecondaryIndices>();
                        acdbFilePro.GetSecondaryIndicesList(tableID, primeIndxs, out sndIndxs);
                        if (sndIndxs != null)
                        {
                            // Contains matches the module ID at any position in the index list;
                            // the new index is then built by overwriting the last two positions.
                            List<SecondaryIndices> deprecatedModuleIndices = sndIndxs.FindAll(sndIndx => (sndIndx.IdxValueList.ToList().Contains(RX_VOICE_FNS_MID)));
                            foreach (SecondaryIndices deprecatedModuleIndex in deprecatedModuleIndices)
                            {
                                // The copy keeps every leading index value, so the new entry
                                // belongs to the same instance as the old one and differs only in
                                // module and parameter ID.
                                List<uint> idxValues = new List<uint>(deprecatedModuleIndex.IdxValueList);
                                // Replace module id with new module id
                                idxValues[idxValues.Count - 2] = RX_VOICE_FNS_V2_MID;

                                // Replace PID with appropriate PID
                                SecondaryIndices newObjIndex = null;
                                switch (deprecatedModuleIndex.IdxValueList[deprecatedModuleIndex.IdxValueList.Count - 1])
                                {
                                    case 0x00010E00: // MODULE ENABLE PID
                                        idxValues[idxValues.Count - 1] = 0x00010E00;
                                        newObjIndex = new SecondaryIndices(idxValues.ToArray());

                                        byte[] calEnable = ConverterUtils.ConvertHexStringToBytes(modulesModified);
                                        rslt = acdbFilePro.SetCalData(tableID, primeIndxs, newObjIndex, calEnable, true);
                                        break;
                                    case 0x00010E0B: // VOICE_FNS_PARAM
                                    case 0x00010E43:
                                        // Both V1 parameter IDs map to the same V2 index, so when
                                        // an instance has both, the second SetCalData writes that
                                        // index again with the same default payload.
                                        object calDataObj = repos.get_voc_system_default_data_payload(out errcode, RX_VOICE_FNS_V2_PID, 0, (SYSDEF_VOCPROC_SAMPLERATE)48000, 0, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0, RX_VOICE_FNS_V2_MID, 0);
                                        // The repository result is used only when errcode is
                                        // non-zero, which this code treats as success; a zero
                                        // errcode makes the step a failure.
                                        if (errcode > 0)
                                        {
                                            idxValues[idxValues.Count - 1] = RX_VOICE_FNS_V2_PID;
                                            newObjIndex = new SecondaryIndices(idxValues.ToArray());
                                            byte[] data = (byte[])calDataObj;
                                            rslt = acdbFilePro.SetCalData(tableID, primeIndxs, newObjIndex, data, true);
                                        }
                                        else
                                        {
                                            rslt = QSM_RESULT.ERROR_UNKNOWN;
                                        }
                                        break;
                                    default:
                                        // Any other V1 parameter counts as a failure and ends the
                                        // loop over this primary index's entries.
                                        rslt = QSM_RESULT.ERROR_UNKNOWN;
                                        break;
                                }
                                if (rslt != QSM_RESULT.SUCCESS)
                                {
                                    opMsg = "Failed to replace module data FNS V1";
                                    operationSummaryMsg = operationSummaryMsg + "Error: " + opMsg + "\\par ";
                                    executedSuccessfully = false;
                                    break;
                                }
                                executedSuccessfully = true;
                            }
                            // The vocoder map is updated for every primary index of tables 0x17
                            // and 0x18, even where no FNS entry was found. UpdateVocoderModuleMap
                            // then leaves the map contents unchanged but still writes the map
                            // back.
                            if (tableID == 0x18 || tableID == 0x17)
                            {
                                // Update vocoder map too in VOICE_CALIBRATION table
                                UpdateVocoderModuleMap(acdbFilePro, primeIndxs, RX_VOICE_FNS_MID, RX_VOICE_FNS_V2_MID, VOCODER_MAP_OPERATIONS.REPLACE);
                            }
                        }
                    }
                }
            }
            if (executedSuccessfully)
            {
                operationSummaryMsg += "--> \\b Replaced \\b0 module data for FNS V1 with FNS V2";
                operationSummaryMsg += "\\par ";
            }
            return operationSummaryMsg;
        }

        /// <summary>
        /// Creates MBDRC V2 entries for each MBDRC V1 entry in the checked tables. The enable value
        /// is copied, the V1 config (0x00010E08) is rebuilt into the V2 HAGC peak layout, and each
        /// instance also gets one crossover entry holding the data2 payload. Instances are told
        /// apart by the index list without its last two values, and the seen instances are cleared
        /// per primary index. Stream tables 0x17 and 0x18 also move the vocoder map entry to the V2
        /// module.
        /// </summary>
        public string ReplaceCalData_MBDRC_with_MBDRC_V2(IACDBFileManager acdbFilePro)
        {
            string data = "010000000100F4010001B87E6200620000000100010090002C010010280A9AFF736BEF00F84553023449A720000000FD280A0000E8ED7700E8ED77003449A81B33F3000094BB9B04E8ED77003449000000000000";
            string data2 = "00000000000000000000000000000000";
            QSM_RESULT rslt = QSM_RESULT.ERROR_UNKNOWN;

            List<List<uint>> subInstanceInfo = new List<List<uint>>();
            string operationSummaryMsg = "";
            bool modulesAddedInTable = false;
            bool executedSuccessfully = false;
            string opMsg = "";
            List<string> deprecatedModuleInfo = new List<string>();

            List<uint> tableIDsToCheck = new List<uint>() { 0x01, 0x03, 0x05, 0x18, 0x17, 0x07, 0x19 };
            uint RX_VOICE_MBDRC_MID = 0x00010EE6;
            uint RX_VOICE_MBDRC_V2_MID = 0x00010F23;

            uint MBDRC_V2_HAGC_PEAK = 0x00010E66;
            uint MBDRC_V2_XOVER = 0x00010E67;

            foreach (uint tableID in tableIDsToCheck)
            {
                List<PrimaryIndices> pIndxs = null;
                acdbFilePro.GetPrimeIndicesList(tableID, out pIndxs);
                modulesAddedInTable = (pIndxs != null && pIndxs.Count > 0);
                if (modulesAddedInTable)
                {
                    foreach (PrimaryIndices primeIndxs in pIndxs)
                    {
                        List<SecondaryIndices> sndIndxs = new List<SecondaryIndices>();
                        acdbFilePro.GetSecondaryIndicesList(tableID, primeIndxs, out sndIndxs);
                        if (sndIndxs != null)
                        {
                            List<SecondaryIndices> deprecatedModuleIndices = sndIndxs.FindAll(sndIndx => (sndIndx.IdxValueList.ToList().Contains(RX_VOICE_MBDRC_MID)));
                            foreach (SecondaryIndices deprecatedModuleIndex in deprecatedModuleIndices)
                            {

                                if (deprecatedModuleIndex != null)
                                {
                                    byte[] deprecatedModuleData = null;
                                    // The V1 data is read for every entry but used only in the
                                    // config case below.
                                    acdbFilePro.GetCalData(tableID, primeIndxs, deprecatedModuleIndex, out deprecatedModuleData);

                                    List<uint> destIndexValues = new List<uint>(deprecatedModuleIndex.IdxValueList);

                                    // Replace module id with new module id
                                    destIndexValues[destIndexValues.Count - 2] = RX_VOICE_MBDRC_V2_MID;

                                    // Replace PID with appropriate PID
                                    SecondaryIndices newObjIndex = null;
                                    switch (deprecatedModuleIndex.IdxValueList[deprecatedModuleIndex.IdxValueList.Count - 1])
                                    {
                                        case 0x00010E00: // MBDRC_V2 Enable PID
                                            destIndexValues[destIndexValues.Count - 1] = 0x00010E00;
                                            newObjIndex = new SecondaryIndices(destIndexValues.ToArray());

                                            // Read the enable block of the deprecated module and set it to the new module
                                            byte[] deprecatedModuleDataEnable = null;

                                            // The enable case reads the same entry again into its
                                            // own array, so the value written is what GetCalData
                                            // returns for the V1 enable entry.
                                            acdbFilePro.GetCalData(tableID, primeIndxs, deprecatedModuleIndex, out deprecatedModuleDataEnable);
                                            rslt = acdbFilePro.SetCalData(tableID, primeIndxs, newObjIndex, deprecatedModuleDataEnable, true);
                                            break;
                                        case 0x00010E08:
                                            // Replace with MBDRC V2 config param, which is similar to MBDRC V1
                                            destIndexValues[destIndexValues.Count - 1] = MBDRC_V2_HAGC_PEAK;
                                            newObjIndex = new SecondaryIndices(destIndexValues.ToArray());

                                            // When the V1 entry returned no data, the fixed data
                                            // string is written unchanged instead of a rebuilt
                                            // payload.
                                            byte[] defaultV1Data = ConverterUtils.ConvertHexStringToBytes(data);
                                            if (deprecatedModuleData != null)
                                            {
                                                // We need to indicate that we are using V2 (V1 is not explicitly indicated in the struct)
                                                // So we add the version, and add the remaining data to reconstruct the payload.
                                                // Refer to definition of vc_dlmbdrc_hagc_params_v2
                                                List<byte> build_v2 = new List<byte>() { 1, 0, 0, 0 };
                                                // The first 0xC bytes of the V1 payload are copied
                                                // unchanged after the four-byte version prefix.
                                                int srcIndx = 0xc;
                                                build_v2.AddRange(deprecatedModuleData.ToList().GetRange(0,srcIndx));
                                                // channels, if any - each channel struct is 0x20 bytes long
                                                // channel_structure  data [0x01 * channels]
                                                // Refer to definition of vc_hagc_vol_params
                                                ushort channels = BitConverter.ToUInt16((deprecatedModuleData.ToList().GetRange(0, 2).ToArray()), 0);
                                                // For channels = 2: channelStructLength = 3 * 0x20 +
                                                // 1 = 97, cfgStructLength = 194, xOverDataLn = 128
                                                // and hpfDataLn = 4. The V2 payload is then 4 + 12 +
                                                // 128 + 2 + 194 + 4 = 344 bytes, read from V1
                                                // offsets 0-12, 12-140, 140-334 and 334-338. For
                                                // channels = 1, the length field is 0 and no config
                                                // block is copied, giving 4 + 12 + 64 + 2 + 2 = 84
                                                // bytes.
                                                int channelStructLength = channels > 1 ? ((channels + 1) * 0x20) + (channels - 1) : 0;
                                                int cfgStructLength = channelStructLength * 2;

                                                int xOverDataLn = 0x40 * channels;
                                                int hpfDataLn = 0x2 * channels;
                                                // GetRange throws ArgumentException when the V1
                                                // payload is shorter than the offsets computed from
                                                // its own channel count.
                                                build_v2.AddRange(deprecatedModuleData.ToList().GetRange(srcIndx, xOverDataLn));
                                                srcIndx += xOverDataLn;

                                                // The length field is always written as two bytes,
                                                // even when zero, so it sits between the crossover
                                                // data and the optional config block.
                                                byte[] hpfCfgData = BitConverter.GetBytes((ushort)channelStructLength);
                                                build_v2.AddRange(hpfCfgData);

                                                if (channelStructLength > 0)
                                                {
                                                    build_v2.AddRange(deprecatedModuleData.ToList().GetRange(srcIndx, cfgStructLength));
                                                    srcIndx += cfgStructLength;
                                                }
                                                build_v2.AddRange(deprecatedModuleData.ToList().GetRange(srcIndx, hpfDataLn));
                                                defaultV1Data = build_v2.ToArray();
                                            }



                                            rslt = acdbFilePro.SetCalData(tableID, primeIndxs, newObjIndex, defaultV1Data, true);
                                            break;
                                        default:
                                            rslt = QSM_RESULT.ERROR_UNKNOWN;
                                            break;
                                    }

                                    // Dropping the module and parameter IDs leaves the instance
                                    // key. For example, [a, b, c, 0x00010EE6, 0x00010E00] and [a,
                                    // b, c, 0x00010EE6, 0x00010E08] share the key [a, b, c], so
                                    // the crossover entry is written only for the first of them.
                                    List<uint> lookupInfo = new List<uint>(deprecatedModuleIndex.IdxValueList);
                                    lookupInfo.RemoveRange(lookupInfo.Count - 2, 2);

                                    bool found = false;
                                    foreach (List<uint> info in subInstanceInfo)
                                    {
                                        if (lookupInfo.SequenceEqual(info))
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                    if (!found)
                                    {
                                        subInstanceInfo.Add(lookupInfo);

                                        // Now set the calibration data of the V1 module 69350 to the V2 module 69411.
                                        // The instance of the enable param of the V1 module will remain in the acdb builds.
                                        destIndexValues[destIndexValues.Count - 1] = MBDRC_V2_XOVER;

                                        // Create new Secondary index
                                        newObjIndex = new SecondaryIndices(destIndexValues.ToArray());

                                        // Now sub-in the data for the V1 module with the V2 module
                                        byte[] v2Data = ConverterUtils.ConvertHexStringToBytes(data2);

                                        // When this write runs, its result replaces the one from
                                        // the switch above, so the check below reports the
                                        // crossover write.
                                        rslt = acdbFilePro.SetCalData(tableID, primeIndxs, newObjIndex, v2Data, true);
                                    }

                                    if (rslt != QSM_RESULT.SUCCESS)
                                    {
                                        opMsg = "Failed to replace module data for MBDRC V1";
                                        operationSummaryMsg = operationSummaryMsg + "Error: " + opMsg + "\\par ";
                                        executedSuccessfully = false;
                                        break;
                                    }
                                    executedSuccessfully = true;
                                }

                            }
                            // Instance keys are remembered only within one primary index; the same
                            // key under another primary index gets its own crossover entry.
                            subInstanceInfo.Clear();
                            if (tableID == 0x18 || tableID == 0x17)
                            {
                                UpdateVocoderModuleMap(acdbFilePro, primeIndxs, RX_VOICE_MBDRC_MID, RX_VOICE_MBDRC_V2_MID, VOCODER_MAP_OPERATIONS.REPLACE);
                            }
                        }
                    }
                }
            }
            if (executedSuccessfully)
            {
                operationSummaryMsg += "--> \\b Replaced \\b0 module data for MBDRC with MBDRC V2";
                operationSummaryMsg += "\\par ";
            }
            return operationSummaryMsg;
        }

        /// <summary>
        /// Creates WideVoice V2 entries from WideVoice V1 entries in the checked tables, skipping
        /// any V1 instance that already has a V2 entry in the file. The enable value is copied. The
        /// V1 parameter 0x00010E04 becomes a V2 playback gain entry (0x00010E42) filled with the
        /// fixed data string. Stream tables 0x17 and 0x18 also move the vocoder map entry from V1
        /// to V2.
        /// </summary>
        public string ReplaceCalData_WV1_with_WV2(IACDBFileManager acdbFilePro)
        {
            string data = "00000000E8030000384A0000409C000040060000AC0D0000000000000040E8394E2D4E2D4E2D004000404E2DCC0C25036400CD0C28004701F84D200000200000";
            QSM_RESULT rslt = QSM_RESULT.SUCCESS;

            string operationSummaryMsg = "";
            bool modulesAddedInTable = false;
            bool executedSuccessfully = false;
            string opMsg = "";
            List<string> deprecatedModuleInfo = new List<string>();

            List<uint> tableIDsToCheck = new List<uint>() { 0x01, 0x03, 0x05, 0x18, 0x17, 0x07, 0x19 };
            uint RX_VOICE_WV_MID = 0x00010EE2;
            uint RX_VOICE_WV_V2_MID = 0x00010F1A;

            uint RX_VOICE_PLAYBACK_GAIN_PID = 0x00010E42;

            foreach (uint tableID in tableIDsToCheck)
            {
                List<PrimaryIndices> pIndxs = null;
                acdbFilePro.GetPrimeIndicesList(tableID, out pIndxs);
                modulesAddedInTable = (pIndxs != null && pIndxs.Count > 0);
                if (modulesAddedInTable)
                {
                    foreach (PrimaryIndices primeIndxs in pIndxs)
                    {
                        List<SecondaryIndices> sndIndxs = new List<SecondaryIndices>();
                        acdbFilePro.GetSecondaryIndicesList(tableID, primeIndxs, out sndIndxs);
                        if (sndIndxs != null)
                        {
                            List<SecondaryIndices> deprecatedModuleIndices = sndIndxs.FindAll(sndIndx => (sndIndx.IdxValueList.ToList().Contains(RX_VOICE_WV_MID)));
                            // FindAll returns a new list built before the loop, so V2 entries
                            // written during the loop are not in it.
                            List<SecondaryIndices> existingV2ModuleIndices = sndIndxs.FindAll(sndIndx => (sndIndx.IdxValueList.ToList().Contains(RX_VOICE_WV_V2_MID)));
                            foreach (SecondaryIndices deprecatedModuleIndex in deprecatedModuleIndices)
                            {
                                /* Annoying instance check */
                                bool isAnInstanceAlreadyMappedOnFile = false;
                                foreach (SecondaryIndices existingV2ModuleIndex in existingV2ModuleIndices)
                                {
                                    // Instance keys are compared without the last two values. For
                                    // example, V1 [a, b, 0x00010EE2, 0x00010E00] and V2 [a, b,
                                    // 0x00010F1A, 0x00010E42] both reduce to [a, b], so that V1
                                    // entry is skipped.
                                    List<uint> existingInstIndx = new List<uint>(existingV2ModuleIndex.IdxValueList);
                                    existingInstIndx.RemoveRange(existingInstIndx.Count - 2, 2);

                                    List<uint> ioIndxs = new List<uint>(deprecatedModuleIndex.IdxValueList);
                                    ioIndxs.RemoveRange(ioIndxs.Count - 2, 2);
                                    if (ioIndxs.SequenceEqual(existingInstIndx))
                                    {
                                        isAnInstanceAlreadyMappedOnFile = true;
                                        break;
                                    }
                                }
                                if (isAnInstanceAlreadyMappedOnFile)
                                {
                                    continue;
                                }
                                List<uint> destIndexValues = new List<uint>(deprecatedModuleIndex.IdxValueList);
                                // Replace module id with new module id
                                destIndexValues[destIndexValues.Count - 2] = RX_VOICE_WV_V2_MID;

                                // Replace PID with V1 PID 
                                SecondaryIndices newObjIndex = null;
                                switch (deprecatedModuleIndex.IdxValueList[deprecatedModuleIndex.IdxValueList.Count - 1])
                                {
                                    case 0x00010E00: // MODULE ENABLE PID
                                        destIndexValues[destIndexValues.Count - 1] = 0x00010E00;
                                        newObjIndex = new SecondaryIndices(destIndexValues.ToArray());

                                        // Read the enable block of the deprecated module and set it to the new module
                                        byte[] deprecatedModuleData = null;

                                        acdbFilePro.GetCalData(tableID, primeIndxs, deprecatedModuleIndex, out deprecatedModuleData);

                                        rslt = acdbFilePro.SetCalData(tableID, primeIndxs, newObjIndex, deprecatedModuleData, true);
                                        break;

                                    case 0x00010E04:
                                        {
                                            destIndexValues[destIndexValues.Count - 1] = RX_VOICE_PLAYBACK_GAIN_PID;
                                            newObjIndex = new SecondaryIndices(destIndexValues.ToArray());

                                            // Assign Default WV1 Playback Gain //
                                            byte[] defaultWV1Data = ConverterUtils.ConvertHexStringToBytes(data);

                                            rslt = acdbFilePro.SetCalData(tableID, primeIndxs, newObjIndex, defaultWV1Data, true);
                                            break;
                                        }
                                    default:
                                        // Any other V1 parameter counts as a failure and ends this
                                        // primary index's loop.
                                        rslt = QSM_RESULT.ERROR_UNKNOWN;
                                        break;
                                }

                                if (rslt != QSM_RESULT.SUCCESS)
                                {
                                    opMsg = "Failed to replace module data for RX_VOICE_WV";
                                    operationSummaryMsg = operationSummaryMsg + "Error: " + opMsg + "\\par ";
                                    executedSuccessfully = false;
                                    break;
                                }
                                executedSuccessfully = true;
                            }
                            if (tableID == 0x18 || tableID == 0x17)
                            {
                                UpdateVocoderModuleMap(acdbFilePro, primeIndxs, RX_VOICE_WV_MID, RX_VOICE_WV_V2_MID, VOCODER_MAP_OPERATIONS.REPLACE);
                            }
                        }
                    }
                }
            }
            if (executedSuccessfully)
            {
                operationSummaryMsg += "--> \\b Replaced \\b0 module data for WideVoice V1 with WideVoice V2 ";
                operationSummaryMsg += "\\par ";
            }
            return operationSummaryMsg;
        }

        /// <summary>
        /// Works on tables 0x0D, 0x17 and 0x18 of one file. In the stream tables, it first looks
        /// for entries whose sample-rate index value is 2 and removes the matching entry with that
        /// value set to 3. Then, in every checked table, entries containing 0x000130A5 with
        /// parameter 0x000130A6 are overwritten with the fixed data string. Any other parameter of
        /// that module counts as a failure.
        /// </summary>
        public string ResetBBWE_Config(IQACTSessionManager sessionManager, IACDBFileManager acdbFilePro)
        {
            string data = "00000000A403000003000000501301005C1301005E130100813001005C130100C00F0100833001005C130100853001002500000060130100C60F0100863001008C30010002000000803E000060130100D40F0100863001008C30010002000000803E000060130100C80F010086300100A730010002000000803E000060130100C90F010086300100A730010002000000803E000060130100C80F010086300100A730010002000000803E000061130100C60F0100863001008C30010002000000803E000061130100D40F0100863001008C30010002000000803E00005F130100C20F010086300100A730010002000000803E00005F130100C10F010086300100A730010002000000803E00005F130100C50F010086300100A730010002000000803E00005F130100C40F010086300100A730010002000000803E00005F130100C50F010086300100A730010002000000803E00005F130100D70F010086300100A730010002000000803E000063130100C60F0100863001008C30010002000000803E000063130100D40F0100863001008C30010002000000803E000063130100C80F010086300100A730010002000000803E000063130100C90F010086300100A730010002000000803E000063130100C80F010086300100A730010002000000803E000063130100CB0F010086300100A730010002000000803E000063130100CD0F010086300100A730010002000000803E000063130100CE0F010086300100A730010002000000803E000063130100D00F010086300100A730010002000000803E000063130100C40F010086300100A730010002000000803E000063130100C50F010086300100A730010002000000803E000063130100D70F010086300100A730010002000000803E000062130100C60F0100863001008C30010002000000803E000062130100D40F0100863001008C30010002000000803E000062130100C80F010086300100A730010002000000803E000062130100C90F010086300100A730010002000000803E000062130100C80F010086300100A730010002000000803E000062130100CB0F010086300100A730010002000000803E000062130100CD0F010086300100A730010002000000803E000062130100CE0F010086300100A730010002000000803E000062130100D00F010086300100A730010002000000803E000062130100C40F010086300100A730010002000000803E000062130100C50F010086300100A730010002000000803E000062130100D70F010086300100A730010002000000803E0000";

            TableDefinition dspDef;

            int samplerateIndx = -1;
            bool found = false;

            QSM_RESULT rslt = QSM_RESULT.SUCCESS;

            string operationSummaryMsg = "";
            bool modulesAddedInTable = false;
            bool executedSuccessfully = false;
            string opMsg = "";
            List<string> deprecatedModuleInfo = new List<string>();

            // 0x017 and 0x018 are simply 0x17 and 0x18. Table 0x0D is handled only by the reset
            // step below, not by the sample-rate removal.
            List<uint> tableIDsToCheck = new List<uint>() { 0x0D, 0x017, 0x018 };
            foreach (uint tableID in tableIDsToCheck)
            {
                List<PrimaryIndices> pIndxs = null;
                acdbFilePro.GetPrimeIndicesList(tableID, out pIndxs);
                modulesAddedInTable = (pIndxs != null && pIndxs.Count > 0);
                if (modulesAddedInTable)
                {
                    foreach (PrimaryIndices primeIndxs in pIndxs)
                    {
                        List<SecondaryIndices> sndIndxs = new List<SecondaryIndices>();
                        acdbFilePro.GetSecondaryIndicesList(tableID, primeIndxs, out sndIndxs);
                        if (sndIndxs != null)
                        {
                            if (tableID == 0x17 || tableID == 0x18)
                            {
                                foreach (SecondaryIndices sndIndx in sndIndxs)
                                {
                                    // The table definition gives the position of the sample-rate
                                    // value inside the index list; it is fetched for every entry
                                    // but depends only on tableID.
                                    sessionManager.GetTableDefinition(tableID, out dspDef);
                                    dspDef.GetIndexSequence(TABLE_INDEX.SAMPLERATE, out found, out samplerateIndx);
                                    uint[] destIndexValues = new uint[sndIndx.IdxValueList.Count];
                                    sndIndx.IdxValueList.CopyTo(destIndexValues, 0);
                                    // For example, an entry with 2 at samplerateIndx yields a
                                    // candidate index that is identical except for 3 at that
                                    // position. The candidate is removed only if some entry of
                                    // this primary index matches it in every value but the last
                                    // two.
                                    if (destIndexValues[samplerateIndx] == 2)
                                    {
                                        destIndexValues[samplerateIndx] = 3;
                                        foreach (SecondaryIndices inSndIndx in sndIndxs)
                                        {
                                            List<uint> sndInstanceIndx = new List<uint>(inSndIndx.IdxValueList);
                                            sndInstanceIndx.RemoveRange(sndInstanceIndx.Count - 2, 2);
                                            List<uint> instanceIndx = new List<uint>(destIndexValues);
                                            instanceIndx.RemoveRange(instanceIndx.Count - 2, 2);
                                            if (sndInstanceIndx.SequenceEqual(instanceIndx))
                                            {
                                                SecondaryIndices newObjIndex = new SecondaryIndices(destIndexValues);

                                                // The index removed is the candidate built above,
                                                // not inSndIndx, and the result is ignored; the call
                                                // repeats once for each entry sharing the instance
                                                // key.
                                                acdbFilePro.RemoveCalData(tableID, primeIndxs, newObjIndex);
                                                // Does not matter as target may not have the module
                                            }
                                        }
                                    }
                                }
                            }

                            List<SecondaryIndices> filteredIndices = sndIndxs.FindAll(sndIndx => (sndIndx.IdxValueList.ToList().Contains(0x000130A5)));
                            foreach (SecondaryIndices modSndIndx in filteredIndices)
                            {
                                uint PID = modSndIndx.IdxValueList[modSndIndx.IdxValueList.Count - 1];
                                if (PID == 0x000130A6)
                                {
                                    byte[] bbweData = ConverterUtils.ConvertHexStringToBytes(data);
                                    // Unlike the other SetCalData calls in this class, this one
                                    // passes false as the last argument.
                                    rslt = acdbFilePro.SetCalData(tableID, primeIndxs, modSndIndx, bbweData, false);
                                }
                                else
                                {
                                    rslt = QSM_RESULT.ERROR_UNKNOWN;
                                }
                                if (rslt != QSM_RESULT.SUCCESS)
                                {
                                    opMsg = "Failed to reset module data for BBWE";
                                    operationSummaryMsg = operationSummaryMsg + "Error: " + opMsg + "\\par ";
                                    executedSuccessfully = false;
                                    break;
                                }
                                executedSuccessfully = true;
                            }
                        }
                    }
                }
            }

            if (executedSuccessfully)
            {
                operationSummaryMsg += "--> \\b Reset \\b0 module data for BBWE" + "\\par ";
            }
            return operationSummaryMsg;
        }

        /// <summary>
        /// For tables 0x01 and 0x18, converts each AVC RVE entry with parameter 0x00010E06 into an
        /// entry with parameter 69185 under the same module and instance. The new payload is the
        /// repository default for the V2 parameter, with the old payload copied over it from byte 4
        /// on. The old entry is removed before the new one is written.
        /// </summary>
        public string UpdateAVC_RVEData(IACDBFileManager acdbFilePro)
        {
            QSM_RESULT rslt = QSM_RESULT.SUCCESS;
            string operationSummaryMsg = "";
            bool modulesAddedInTable = false;
            bool executedSuccessfully = false;
            string opMsg = "";
            uint errcode = 0;

            List<uint> tablesToCheck = new List<uint>() { 0x01, 0x18 };
            uint RX_VOICE_AVC_RVE_MID = 0x00010EE4;

            SystemDefaultDataUtilityInterOp.ISystemDefaultDataRepository repos = new SystemDefaultDataUtilityInterOp.SystemDefaultDataRepositoryClass();

            uint RX_AVC_RVE_V2_PID = 0x00010E41;
            uint RX_AVC_RVE_PID = 0x00010E06;


            foreach (uint tableID in tablesToCheck)
            {
                List<PrimaryIndices> pIndxs = null;
                acdbFilePro.GetPrimeIndicesList(tableID, out pIndxs);
                modulesAddedInTable = (pIndxs != null && pIndxs.Count > 0);
                if (modulesAddedInTable)
                {
                    foreach (PrimaryIndices primeIndxs in pIndxs)
                    {
                        List<SecondaryIndices> sndIndxs = new List<SecondaryIndices>();
                        acdbFilePro.GetSecondaryIndicesList(tableID, primeIndxs, out sndIndxs);
                        if (sndIndxs != null)
                        {
                            List<SecondaryIndices> filteredIndices = sndIndxs.FindAll(sndIndx => (sndIndx.IdxValueList.ToList().Contains(RX_VOICE_AVC_RVE_MID)));
                            foreach (SecondaryIndices avcrveIndx in filteredIndices)
                            {
                                // Entries of the same module with other parameters are left
                                // untouched.
                                if (avcrveIndx.IdxValueList[avcrveIndx.IdxValueList.Count - 1] != RX_AVC_RVE_PID) continue;
                                byte[] avcrveData = null;
                                acdbFilePro.GetCalData(tableID, primeIndxs, avcrveIndx, out avcrveData);
                                object obj = repos.get_voc_system_default_data_payload(out errcode, RX_AVC_RVE_V2_PID, 1, SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOCPROC_SAMPLERATE_32KHZ, SYSDEF_DIRECTION.SYSDEF_DIRECTION_RX, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0, RX_VOICE_AVC_RVE_MID, 0);
                                byte[] defaultData = obj as byte[];
                                // A zero errcode, missing old data or a default that is not a byte
                                // array skips only this entry; the loop goes on with the next one.
                                if (errcode == 0 || avcrveData == null || defaultData == null)
                                {
                                    operationSummaryMsg = operationSummaryMsg + "Error: Failed to get VOICE_PARAM_AVC_RVE calibration data" + "\\par ";
                                    executedSuccessfully = false;
                                    continue;
                                }
                                // Ignore enable bytes and assign only parameter bytes
                                Array.Copy(avcrveData, 0, defaultData, 4, avcrveData.Length);
                                List<uint> destIndexValues = new List<uint>(avcrveIndx.IdxValueList);
                                // 69185 is 0x00010E41, the same value as RX_AVC_RVE_V2_PID above.
                                destIndexValues[destIndexValues.Count - 1] = 69185; // Populate default static pid value
                                SecondaryIndices newObjIndex = new SecondaryIndices(destIndexValues.ToArray());

                                // Removal comes first; when it fails, the loop breaks before the
                                // write, so the file keeps the old entry for that instance.
                                rslt = acdbFilePro.RemoveCalData(tableID, primeIndxs, avcrveIndx);
                                if (rslt != QSM_RESULT.SUCCESS)
                                {
                                    var opMsg1 = "Failed to replace VOICE_PARAM_AVC_RVE calibration data with VOICE_PARAM_AVC_RVE_V2 calibration data";
                                    operationSummaryMsg = operationSummaryMsg + "Error: " + opMsg1 + "\\par ";
                                    executedSuccessfully = false;
                                    break;
                                }
                                rslt = acdbFilePro.SetCalData(tableID, primeIndxs, newObjIndex, defaultData, true);
                                if (rslt != QSM_RESULT.SUCCESS)
                                {
                                    var opMsg1 = "Failed to set VOICE_PARAM_AVC_RVE calibration data to ACDB";
                                    operationSummaryMsg = operationSummaryMsg + "Error: " + opMsg1 + "\\par ";
                                    executedSuccessfully = false;
                                    break;
                                }
                                executedSuccessfully = true;
                            }
                        }
                    }
                }
            }

            if (executedSuccessfully)
            {
                operationSummaryMsg += "--> Updated AVC RVE module data \\par";
            }
            return operationSummaryMsg;
        }

        /// <summary>
        /// Creates SMECNS V2 entries for each distinct SMECNS V1 instance in tables 0x01, 0x05,
        /// 0x17 and 0x18 of one file. It writes six V2 parameters taken from the system default
        /// repository. The file's device category picks the device type passed to the repository,
        /// and a sample rate is chosen from index values of the stream tables. Stream tables also
        /// move the vocoder map entry from V1 to V2.
        /// </summary>
        public string ReplaceCalData_SMECNS_with_SMECNS_V2(IQACTSessionManager sessionManager, IACDBFileManager acdbFilePro)
        {
            QSM_RESULT rslt = QSM_RESULT.ERROR_UNKNOWN;
            SystemDefaultDataUtilityInterOp.ISystemDefaultDataRepository repos = null;
            repos = new SystemDefaultDataUtilityInterOp.SystemDefaultDataRepositoryClass();

            uint errcode = 0;
            // numMics and numSpkrs keep CHANNEL.UNKNOWN and are passed to the repository as 0.
            CHANNEL numMics = CHANNEL.UNKNOWN;
            CHANNEL numSpkrs = CHANNEL.UNKNOWN;
            SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY devType = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_UNKNOWN;
            // Only handset and speaker files map to a specific category; every other category is
            // passed as unknown.
            switch (acdbFilePro.FileInfo.DeviceCategory)
            {
                case DeviceCategoryInfo.Handset:
                    devType = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET;
                    break;
                case DeviceCategoryInfo.Speaker:
                    devType = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_SPEAKERPHONE;
                    break;
                default:
                    devType = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_UNKNOWN;
                    break;
            }

            string operationSummaryMsg = "";
            bool modulesAddedInTable = false;
            bool executedSuccessfully = false;
            string opMsg = "";

            List<SecondaryIndices> subInstanceInfo = new List<SecondaryIndices>();
            // Tables 0x03, 0x07 and 0x19, which the FNS and MBDRC rewrites check, are not scanned
            // here.
            List<uint> tableIDsToCheck = new List<uint>() { 0x01, 0x05, 0x18, 0x17 };
            uint TX_VOICE_SMECNS_MID = 0x00010EE0;
            uint TX_VOICE_SMECNS_V2_MID = 0x00010F1F;

            foreach (uint tableID in tableIDsToCheck)
            {
                List<PrimaryIndices> pIndxs = null;
                acdbFilePro.GetPrimeIndicesList(tableID, out pIndxs);
                modulesAddedInTable = (pIndxs != null && pIndxs.Count > 0);
                if (modulesAddedInTable)
                {
                    foreach (PrimaryIndices primeIndxs in pIndxs)
                    {
                        List<SecondaryIndices> sndIndxs = new List<SecondaryIndices>();
                        acdbFilePro.GetSecondaryIndicesList(tableID, primeIndxs, out sndIndxs);
                        if (sndIndxs != null)
                        {
                            List<SecondaryIndices> deprecatedModuleIndices = sndIndxs.FindAll(sndIndx => (sndIndx.IdxValueList.ToList().Contains(TX_VOICE_SMECNS_MID)));
                            foreach (SecondaryIndices deprecatedModuleIndex in deprecatedModuleIndices)
                            {
                                bool isAnInstanceAlreadyMappedOnFile = false;
                                // The first V1 entry is recorded directly. Later ones are compared
                                // by instance key, the index list without its last two values, and
                                // skipped when that instance was already seen, because all six V2
                                // parameters are written per instance rather than per V1
                                // parameter.
                                if (subInstanceInfo.Count == 0)
                                    subInstanceInfo.Add(deprecatedModuleIndex);
                                else
                                {
                                    foreach (SecondaryIndices existingV2ModuleIndex in subInstanceInfo)
                                    {
                                        List<uint> idx = new List<uint>(deprecatedModuleIndex.IdxValueList);
                                        idx.RemoveRange(idx.Count - 2, 2);

                                        List<uint> existingInstIndx = new List<uint>(existingV2ModuleIndex.IdxValueList);
                                        existingInstIndx.RemoveRange(existingInstIndx.Count - 2, 2);
                                        if (idx.SequenceEqual(existingInstIndx))
                                        {
                                            isAnInstanceAlreadyMappedOnFile = true;
                                            break;
                                        }
                                    }
                                    if (isAnInstanceAlreadyMappedOnFile)
                                    {
                                        continue;
                                    }
                                    else
                                        subInstanceInfo.Add(deprecatedModuleIndex);
                                }

                                // 0x00010E00 is written last. SMECNS_V2_PID_VERSIONS gives version
                                // 2 for 0x00010E61 and 0 for the others.
                                List<uint> PIDs = new List<uint>() { 0x00010EAB, 0x00010E82, 0x00010E62, 0x00010E61, 0x00010E63, 0x00010E00 };
                                List<uint> destIndexValues = new List<uint>(deprecatedModuleIndex.IdxValueList);
                                SYSDEF_VOCPROC_SAMPLERATE vocSampleRate = SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOCPROC_SAMPLERATE_16KHZ;
                                SYSDEF_SAMPLERATE audSampleRate = SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_UNKNOWN;
                                uint srate = 0; uint srate2 = 0; //index values of "samplerate", "num mics" and "device type" in all tables
                                switch (tableID)
                                {
                                    case 0x1: //subgraph
                                        // The index value is cast straight to the enum, so the
                                        // repository receives whatever number that position holds.
                                        audSampleRate = (SYSDEF_SAMPLERATE)destIndexValues[0];
                                        break;
                                    case 0x018: //streamrx-devicertx
                                        srate = destIndexValues[4];
                                        break;
                                    case 0x017://streamrx-devicetx
                                        srate = destIndexValues[5]; srate2 = destIndexValues[6];
                                        break;
                                    case 0x05://devicepair
                                        break;

                                    default:
                                        break;
                                }

                                // Table 0x18 with 6 at position 4 gives 16 kHz. Table 0x17 gives
                                // 16 kHz with 15 and 1 at positions 5 and 6, but 48 kHz with 15
                                // and 2. Tables 0x01 and 0x05 leave srate at 0 and get 48 kHz,
                                // though table 0x01 passes audSampleRate instead.
                                if (srate == 1 || srate == 6 || srate == 13)
                                {
                                    vocSampleRate = SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOCPROC_SAMPLERATE_16KHZ;
                                }
                                else if (srate == 15 && srate2 == 1)
                                {
                                    vocSampleRate = SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOCPROC_SAMPLERATE_16KHZ;
                                }
                                else
                                {
                                    vocSampleRate = SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOCPROC_SAMPLERATE_48KHZ;
                                }

                                object calDataObj = null;
                                uint[] calDataArray = new uint[0];


                                // A failure for one PID breaks out of this PID loop, so the
                                // remaining PIDs for that instance are not written; the next V1
                                // instance is still processed.
                                foreach (uint pid in PIDs)
                                {
                                    // Table 0x01 uses the audio repository call with
                                    // audSampleRate; the other three tables use the vocoder call
                                    // with vocSampleRate.
                                    switch (tableID)
                                    {
                                        case 0x01: //subgraph
                                            calDataObj = repos.get_aud_system_default_data_payload(out errcode, pid, SMECNS_V2_PID_VERSIONS(pid),
                                                                                                    SYSDEF_DIRECTION.SYSDEF_DIRECTION_TX,
                                                                                                    (uint)numMics,
                                                                                                    devType,
                                                                                                    SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_MODE_UNKNOWN,
                                                                                                    SYSDEF_APPTYPE.SYSDEF_APPTYPE_SV_TX,
                                                                                                    audSampleRate,
                                                                                                    0, 0,
                                                                                                    TX_VOICE_SMECNS_V2_MID, //modid and prm id value
                                                                                                    0, ref calDataArray);
                                            break;
                                        case 0x18: //streamrx-devicertx
                                        case 0x017://streamrx-devicetx
                                        case 0x05://devicepair
                                            calDataObj = repos.get_voc_system_default_data_payload(out errcode, pid, SMECNS_V2_PID_VERSIONS(pid),
                                                                                                    vocSampleRate,
                                                                                                    SYSDEF_DIRECTION.SYSDEF_DIRECTION_TX,
                                                                                                    (uint)numMics, (uint)numSpkrs, devType,
                                                                                                    SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_UNKNOWN,
                                                                                                    SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_MODE_UNKNOWN,
                                                                                                    SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_UNKNOWN,
                                                                                                    SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_UNKNOWN,
                                                                                                    0, 0, 0, 0, TX_VOICE_SMECNS_V2_MID, //modid and prm id value
                                                                                                    0);
                                            break;
                                        default:
                                            break;
                                    }

                                    // As elsewhere in this class, a non-zero errcode is taken as a
                                    // valid payload.
                                    if (errcode > 0)
                                    {

                                        List<uint> destIndexValues1 = new List<uint>(deprecatedModuleIndex.IdxValueList);
                                        // Replace module id with new module id
                                        destIndexValues1[destIndexValues1.Count - 2] = TX_VOICE_SMECNS_V2_MID;

                                        // Replace PID with appropriate PID
                                        destIndexValues1[destIndexValues1.Count - 1] = pid;
                                        SecondaryIndices newObjIndex = new SecondaryIndices(destIndexValues1.ToArray());
                                        byte[] calData;

                                        calData = (byte[])calDataObj;
                                        rslt = acdbFilePro.SetCalData(tableID, primeIndxs, newObjIndex, calData, true);
                                    }
                                    else
                                    {
                                        rslt = QSM_RESULT.ERROR_UNKNOWN;
                                    }

                                    if (rslt != QSM_RESULT.SUCCESS)
                                    {
                                        opMsg = "Failed to get/set data for TableID:MID:PID" + tableID + ":" + TX_VOICE_SMECNS_V2_MID.ToString("X8") + ":" + pid.ToString("X8");
                                        operationSummaryMsg = operationSummaryMsg + "Error: " + opMsg + "\\par ";
                                        executedSuccessfully = false;
                                        break;
                                    }
                                    executedSuccessfully = true;
                                }
                            }
                            // Instance keys are kept per primary index only.
                            subInstanceInfo.Clear();
                            if (tableID == 0x18 || tableID == 0x17)
                            {
                                UpdateVocoderModuleMap(acdbFilePro, primeIndxs, TX_VOICE_SMECNS_MID, TX_VOICE_SMECNS_V2_MID, VOCODER_MAP_OPERATIONS.REPLACE);
                            }
                        }
                    }
                }
            }
            if (executedSuccessfully)
            {
                operationSummaryMsg += "--> \\b Replaced \\b0 module data for SMECNS V1 with SMECNS V2";
                operationSummaryMsg += "\\par ";
            }
            return operationSummaryMsg;
        }

        /// <summary>
        /// Returns the parameter version passed to the repository: 2 for 0x00010E61 and 0 for every
        /// other PID.
        /// </summary>
        private uint SMECNS_V2_PID_VERSIONS(uint pid)
        {
            uint returnval = 0;
            switch (pid)
            {
                case 0x00010E61: returnval = 2; break;
            }
            return returnval;
        }
        /// <summary>
        /// Reads the vocoder module map of one primary index, applies one operation and writes the
        /// map back. It returns the write's result, or ERROR_UNKNOWN when there is no map. REPLACE
        /// moves moduleID1's direction entry to moduleID12; if moduleID12 already has an entry,
        /// that entry is kept and moduleID1's is dropped. For example, {0x00010EEB: X} becomes
        /// {0x00010F24: X}. The map is written back even when nothing changed, and the callers in
        /// this class ignore the result.
        /// </summary>
        public QSM_RESULT UpdateVocoderModuleMap(IACDBFileManager acdbFilePro, PrimaryIndices primeIndxs, uint moduleID1, uint moduleID12 = 0, VOCODER_MAP_OPERATIONS vcOp = VOCODER_MAP_OPERATIONS.REPLACE)
        {
            QSM_RESULT rslt = QSM_RESULT.ERROR_UNKNOWN;
            Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> vrMap = null;
            acdbFilePro.GetVocoderModuleMap(primeIndxs, ref vrMap);
            if (vrMap != null)
            {
                VOCODER_MODULE_TYPE_DIRECTION ioMode;
                switch (vcOp)
                {
                    case VOCODER_MAP_OPERATIONS.ADD:
                        if (!vrMap.ContainsKey(moduleID1) && vrMap.ContainsKey(moduleID12))
                        {
                            // ADD copies the entry of moduleID12, so nothing is added when
                            // moduleID12 is not in the map.
                            ioMode = vrMap[moduleID12]; // old module data
                            vrMap.Add(moduleID1, ioMode); // add new module data
                        }
                        break;
                    case VOCODER_MAP_OPERATIONS.REPLACE:
                        if (vrMap.ContainsKey(moduleID1))
                        {
                            ioMode = vrMap[moduleID1]; // old module data
                            if (!vrMap.ContainsKey(moduleID12))
                            {
                                vrMap.Add(moduleID12, ioMode); // add new module data
                            }
                            vrMap.Remove(moduleID1); // Remove old module data
                        }
                        break;
                    case VOCODER_MAP_OPERATIONS.REMOVE:
                        // Dictionary.Remove on a missing key returns false, so REMOVE leaves the
                        // map unchanged for an absent module.
                        vrMap.Remove(moduleID1); // Remove module data
                        break;
                    default:
                        break;
                }
                rslt = acdbFilePro.SetVocoderModuleMap(primeIndxs, vrMap);
            }
            return rslt;
        }

        /// <summary>
        /// Works in the reverse direction of ReplaceCalData_WV1_with_WV2. For each WideVoice V2
        /// entry in tables 0x05, 0x17 and 0x18, it writes a V1 entry for the same instance. The
        /// enable value is copied, and the V1 parameter 0x00010E04 is filled with the repository's
        /// legacy default. Stream tables then get a vocoder map entry for V1 copied from the V2
        /// entry, without removing V2.
        /// </summary>
        public string AddCalData_WV1(IACDBFileManager acdbFilePro)
        {
            SystemDefaultDataUtilityInterOp.ISystemDefaultDataRepository repos = new SystemDefaultDataUtilityInterOp.SystemDefaultDataRepositoryClass();
            uint errcode = 0;
            QSM_RESULT rslt = QSM_RESULT.SUCCESS;

            string operationSummaryMsg = "";
            bool modulesAddedInTable = false;
            bool executedSuccessfully = false;
            string opMsg = "";
            List<string> addedModuleInfo = new List<string>();

            List<uint> tableIDsToCheck = new List<uint>() { 0x05, 0x18, 0x17 };

            uint RX_VOICE_WV_MID = 0x00010EE2;
            uint RX_VOICE_WV_V2_MID = 0x00010F1A;

            uint RX_VOICE_WV_PARAM_PID = 0x00010E04;

            foreach (uint tableID in tableIDsToCheck)
            {
                List<PrimaryIndices> pIndxs = null;
                acdbFilePro.GetPrimeIndicesList(tableID, out pIndxs);
                modulesAddedInTable = (pIndxs != null && pIndxs.Count > 0);
                if (modulesAddedInTable)
                {
                    foreach (PrimaryIndices primeIndxs in pIndxs)
                    {
                        List<SecondaryIndices> sndIndxs = new List<SecondaryIndices>();
                        acdbFilePro.GetSecondaryIndicesList(tableID, primeIndxs, out sndIndxs);
                        if (sndIndxs != null)
                        {
                            List<SecondaryIndices> filteredIndices = sndIndxs.FindAll(sndIndx => (sndIndx.IdxValueList.ToList().Contains(RX_VOICE_WV_V2_MID)));

                            foreach (SecondaryIndices sndIndx in filteredIndices)
                            {
                                List<uint> destIndexValues = new List<uint>(sndIndx.IdxValueList);
                                // Replace module id with new module id

                                destIndexValues[destIndexValues.Count - 2] = RX_VOICE_WV_MID;

                                // Replace PID with appropriate PID
                                SecondaryIndices newObjIndex = null;
                                switch (sndIndx.IdxValueList[sndIndx.IdxValueList.Count - 1])
                                {
                                    case 0x00010E00: // MODULE ENABLE PID
                                        destIndexValues[destIndexValues.Count - 1] = 0x00010E00;
                                        newObjIndex = new SecondaryIndices(destIndexValues.ToArray());

                                        // Read the enable block of the deprecated module and set it to the new module
                                        byte[] deprecatedModuleData = null;

                                        acdbFilePro.GetCalData(tableID, primeIndxs, sndIndx, out deprecatedModuleData);
                                        rslt = acdbFilePro.SetCalData(tableID, primeIndxs, newObjIndex, deprecatedModuleData, true);
                                        break;
                                    case 0x00010E42: // WV V2 PARAM PID
                                        destIndexValues[destIndexValues.Count - 1] = RX_VOICE_WV_PARAM_PID;
                                        newObjIndex = new SecondaryIndices(destIndexValues.ToArray());
                                        // A non-zero errcode is taken as a valid payload; zero
                                        // counts as a failure.
                                        object calDataObj = repos.get_legacy_system_default_data_payload(out errcode, RX_VOICE_WV_PARAM_PID, 0);
                                        if (errcode > 0)
                                        {
                                            byte[] defaultData = (byte[])calDataObj;
                                            rslt = acdbFilePro.SetCalData(tableID, primeIndxs, newObjIndex, defaultData, true);
                                        }
                                        else
                                        {
                                            rslt = QSM_RESULT.ERROR_UNKNOWN;
                                        }
                                        break;
                                    default:
                                        rslt = QSM_RESULT.ERROR_UNKNOWN;
                                        break;
                                }

                                if (rslt != QSM_RESULT.SUCCESS)
                                {
                                    opMsg = "Failed to add module data for RX_VOICE_WV";
                                    operationSummaryMsg = operationSummaryMsg + "Error: " + opMsg + "\\par ";
                                    executedSuccessfully = false;
                                    break;
                                }
                                executedSuccessfully = true;

                            }
                            if (tableID == 0x18 || tableID == 0x17)
                            {
                                UpdateVocoderModuleMap(acdbFilePro, primeIndxs, RX_VOICE_WV_MID, RX_VOICE_WV_V2_MID, VOCODER_MAP_OPERATIONS.ADD);
                            }
                        }
                    }
                }
            }
            if (executedSuccessfully)
            {
                operationSummaryMsg += "--> \\b Added \\b0 module data for WideVoice V1";
                operationSummaryMsg += "\\par ";
            }
            return operationSummaryMsg;
        }

        /// <summary>
        /// Removes topology 0x00010F8B from the workspace and adds it again from the fixed XML
        /// under the voice RX area. It then deprecates two modules that the XML lists with
        /// deprecated="true". The results of all four session calls are ignored. 0x00010F8B is
        /// 69515, the ID that ReplaceTopology assigns in place of 69495 and 69514.
        /// </summary>
        public void UpdateVoiceRxDefaultV3_WithWV_V1(IQACTSessionManager sessionManager)
        {
            Dictionary<uint, uint> topgIDPIDMap = new Dictionary<uint, uint>();
            topgIDPIDMap.Add(0x00010F8B, 0);
            sessionManager.RemoveTopology(topgIDPIDMap);
            string xmlString = "<TOPOLOGY name=\"VOICE_RX_Default_V3\" ID=\"0x00010F8B\" type=\"RX\" version=\"2\"><Block name=\"RX GAIN\" ID=\"0x00010F20\" deprecated=\"true\" /><Block name=\"RX VOICE FNS V2\" ID=\"0x00010F24\" dynamicModule=\"true\" /><Block name=\"RX VOICE WV V2\" ID=\"0x00010F1A\" /><Block name=\"RX VOICE WV\" ID=\"0x00010EE2\" deprecated=\"true\" /><Block name=\"RX VOICE AIG\" ID=\"0x00010EFF\" gain_dependant=\"Yes\" inBasicView=\"true\" /><Block name=\"RX VOICE DRC\" ID=\"0x00010EF2\" gain_dependant=\"Yes\" inBasicView=\"true\" /><Block name=\"RX VOICE FIR\" ID=\"0x00010EEA\" gain_dependant=\"Yes\" /><Block name=\"RX VOICE IIR\" ID=\"0x00010EE8\" gain_dependant=\"Yes\" inBasicView=\"true\" /><Block name=\"RX VOICE VOL\" ID=\"0x00010EF5\" gain_dependant=\"Yes\" inBasicView=\"true\" /><Block name=\"RX VOICE AVC RVE\" ID=\"0x00010EE4\" /><Block name=\"RX VOICE DEC GAIN\" ID=\"0x00010EFA\" inBasicView=\"true\" /><Block name=\"RX VOICE PBE\" ID=\"0x00010EE5\" /><Block name=\"RX VOICE HPF\" ID=\"0x00010F12\" /><Block name=\"RX VOICE MBDRC_V2\" ID=\"0x00010F23\" dynamicModule=\"true\" /><Block name=\"RX VOICE SPKR GAIN\" ID=\"0x00010EF9\" inBasicView=\"true\" /></TOPOLOGY> ";
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlString);
            // FirstChild is the TOPOLOGY element because the string has no XML declaration; the
            // trailing space after the root is whitespace that LoadXml accepts.
            XmlNode node = doc.FirstChild;
            sessionManager.AddNewTopology(node, AREA.VOICE_COPP_RX);
            sessionManager.DeprecateModule(DSP_TYPE.ADSP, 0x00010EE2);
            sessionManager.DeprecateModule(DSP_TYPE.ADSP, 0x00010F20);
        }
        #endregion

        #region Private Enums
        /// <summary>
        /// Channel counts, cast to uint for the repository calls; only UNKNOWN is used in this
        /// class.
        /// </summary>
        enum CHANNEL
        {
            UNKNOWN = 0,
            SINGLE = 1,
            DUAL = 2,
            QUAD = 4
        }
        /// <summary>
        /// Selects the operation in UpdateVocoderModuleMap: ADD is used by AddCalData_WV1, and
        /// REPLACE by the four replacement methods.
        /// </summary>
        public enum VOCODER_MAP_OPERATIONS
        {
            ADD,
            REPLACE,
            REMOVE
        }
        #endregion
    }
}
