/*
 * Converts a set of ACDB calibration files and the open QWSP workspace from SD845.WP.1.0 10.0.15
 * to SDM845.WP.1.0 11.0.0. ConvertVers runs the whole job. It first deprecates the listed
 * topologies, modules and parameters once. Then, for each ACDB file, it repoints device
 * topologies, rewrites V1 module calibration records as V2 records, updates AVC RVE data, deletes
 * the listed module data and stamps the new version. Last, it edits the workspace. The ID
 * dictionaries are instance fields: the Perform methods fill them and the helpers they call read
 * them, and ModifyComponentsInQWSP reads the ones left by the per-file loop. Most helpers return
 * RTF-style text (\par paragraph marks, \b bold) that ends up in ConversionSummary.
 */
using System;
using System.Xml;
using System.Linq;
using System.Collections.Generic;
using obviro.mm.avt.UtilityLib.Enums;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using SystemDefaultDataUtilityInterOp;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using ResourcesLibrary;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    /// <summary>
    /// All ID tables live in instance fields rather than parameters, so each Perform method must
    /// run before the helpers that read the dictionaries it fills. ConvertVers calls them in that
    /// order.
    /// </summary>
    class Convert_SD845_WP_10_0_15_to_SDM845_WP_11_0_0 : SWPConverter
    {
        /// <summary>
        /// Selects what UpdateVocoderModuleMap does to one primary index's vocoder module map. ADD
        /// copies an existing entry under a new module ID. REPLACE moves an entry from an old
        /// module ID to a new one. REMOVE drops an entry.
        /// </summary>
        public enum VOCODER_MAP_OPERATIONS
        {
            ADD,
            REPLACE,
            REMOVE
        }

        /// <summary>
        /// Sets the source and target versions held by the base converter. ConvertVers stamps
        /// ToVersion, together with the first file's codec name, into every ACDB file.
        /// GenerateSummary is called only after both versions are filled in.
        /// </summary>
        public Convert_SD845_WP_10_0_15_to_SDM845_WP_11_0_0()
        {
            FromVersion.SWPName = "SD845.WP.1.0";
            FromVersion.Major = 10;
            FromVersion.Minor = 0;
            FromVersion.Revision = 15;
            FromVersion.CplInfo = 0;

            ToVersion.SWPName = "SDM845.WP.1.0";
            ToVersion.Major = 11;
            ToVersion.Minor = 0;
            ToVersion.Revision = 0;
            ToVersion.CplInfo = 0;

            GenerateSummary();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the versions are set before the flag. With
        /// true, the Perform methods skip building their dictionaries and use whatever the fields
        /// already hold. The helpers that iterate m_TIDDict, m_MIDDict, m_PIDDict,
        /// m_TIDDictReplace, m_MIDDictReplace, m_TIDDictRemove and m_MIDDictRemove then need those
        /// fields to be non-null.
        /// </summary>
        public Convert_SD845_WP_10_0_15_to_SDM845_WP_11_0_0(bool useNewDictionaries) : this()
        {
            m_useNewDictionaries = useNewDictionaries;
        }

        /// <summary>
        /// False by default. With false, every call to a Perform method rebuilds its dictionaries
        /// from the built-in ID lists, replacing the earlier instances.
        /// </summary>
        private bool m_useNewDictionaries;

        /// <summary>
        /// This Dictionary holds TID and and their corresponding variable names.  
        /// The fist item in the dictionary is the id of type int and second one is the name of the varialbe that is represented as String. 
        /// </summary>
        Dictionary<uint, String> m_TIDDict;

        /// <summary>
        /// This Dictionary holds MID and and their corresponding variable names.  
        /// The fist item in the dictionary is the id of type int and second one is the name of the varialbe that is represented as String. 
        /// </summary>
        Dictionary<uint, String> m_MIDDict;

        /// <summary>
        /// This Dictionary holds PID and and their corresponding variable names.  
        /// The fist item in the dictionary is the id of type int and second one is the name of the varialbe that is represented as String. 
        /// </summary>
        Dictionary<uint, String> m_PIDDict;

        /// <summary>
        /// This will hold the PIDs version with there corresponding versions that needs to be deprecated
        /// </summary>
        Dictionary<uint, List<uint>> m_PIDVersionDeprecationMap = new Dictionary<uint, List<uint>>();

        /// <summary>
        /// Holds the topology IDs that needs to be replaced as part of topology replacement
        /// </summary>
        Dictionary<uint, uint> m_TIDDictReplace;

        /// <summary>
        /// Holds the module IDs and the respective modules's XML as part of modules replacement
        /// </summary>
        Dictionary<Tuple<uint, string>, string> m_MIDDictReplace;

        /// <summary>
        /// Holds the topology IDs that needs to be removed as part of topology removal
        /// </summary>
        Dictionary<uint, String> m_TIDDictRemove;

        /// <summary>
        /// Holds the Module IDs that needs to be removed as part of module removal
        /// </summary>
        Dictionary<uint, String> m_MIDDictRemove;

        /// <summary>
        /// This method do the respective conversion from one deliverable to another 
        /// </summary>
        /// <returns> Will return true if the conversion is successfull, else will return false.</returns>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            // Stays true on every path that reaches the end. Failures of single items are only
            // reported as text in ConversionSummary, and the only false return is the empty-file
            // case.
            bool isSuccuss = true;
            string msg = "";

            List<IACDBFileManager> AcdbFilePros = null;
            // The file managers arrive through an out parameter, and the Count check below expects
            // the returned list itself to be non-null.
            sessionManager.GetACDBFileManagers(out AcdbFilePros);
            AcdbVersionInfo toAcdbVersionInfo = null;
            IACDBVersionInfo fromAcdbVersionInfo = null;

            // Only the first file's version info is read. Its codec name goes into the one target
            // version that is stamped on every file, so all files end up with SDM845.WP.1.0, 11,
            // 0, 0 and that same codec name.
            if (AcdbFilePros.Count > 0)
            {
                fromAcdbVersionInfo = AcdbFilePros[0].FileInfo.VersionInfo;
            }
            else
            {
                // With no input file, nothing is deprecated, edited or stamped, and only this line
                // is added to the summary.
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }
            // Runs once for the whole session, before any file is touched. It sits outside the try
            // block, so its exceptions reach the caller unwrapped, not through the rethrow below.
            PerformAVSDeprecation(sessionManager, ref msg);
            ConversionSummary += msg;

            try
            {
                // Built once and handed to every file manager in the loop.
                toAcdbVersionInfo = new AcdbVersionInfo(ToVersion.SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, fromAcdbVersionInfo.CodecName, ToVersion.CplInfo);
                
                // For each file, replacement comes before removal. The replacement helpers read V1
                // data with GetCalData and write V2 records, and only then does PerformAVSRemoval
                // delete the V1 module data listed in m_MIDDictRemove. Swapping the two would
                // leave no V1 data to convert.
                foreach (IACDBFileManager acdbFilePro in AcdbFilePros)
                {
                    PerformAVSReplacement(sessionManager, acdbFilePro, ref msg); //Replace Topologies & Modules
                    PerformAVSRemoval(sessionManager, acdbFilePro, ref msg);//Remove modules

                    // The version is stamped after the file's data edits, even when those edits
                    // reported failures in their messages.
                    acdbFilePro.SetSoftwareVersionInfo(toAcdbVersionInfo); //SET Version Info
                }
                
                // The QWSP section is built in a fresh message and appended to ConversionSummary
                // after the three header lines.
                msg = "";
                ConversionSummary += "=================================== \\par ";
                ConversionSummary += " Changes made to ACDB and QWSP \\par ";
                ConversionSummary += "=================================== \\par ";
                // Runs after the loop. It reads m_MIDDictReplace, m_MIDDictRemove and
                // m_TIDDictRemove as the last PerformAVSReplacement and PerformAVSRemoval calls
                // left them, and it changes the workspace once for all files.
                msg += ModifyComponentsInQWSP(sessionManager);
                ConversionSummary += msg;
            }
            catch (Exception e)
            {
                // Any exception from the loop or from the QWSP edits is rethrown as a plain
                // Exception whose message holds the original message and stack trace. The original
                // exception type and object are not attached.
                throw (new Exception(e.Message + "\n" + e.StackTrace));
            }

            return isSuccuss;
        }

        /// <summary>
        /// Based on the conversion type, this will deprecate the topologies, Modules and parameters from both QWSP and ACDB file.
        /// </summary>
        /// <param name="sessionManager"></param>
        /// <param name="msg"></param>
        public void PerformAVSDeprecation(IQACTSessionManager sessionManager, ref string msg)
        {
            // Rebuilds the three ID-to-name tables on every call. The keys are what the session
            // manager acts on; the names only appear as text in the summary lists.
            if (m_useNewDictionaries == false)
            {
                m_TIDDict = new Dictionary<uint, String>();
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

                m_MIDDict = new Dictionary<uint, String>();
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

                m_PIDDict = new Dictionary<uint, String>();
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

                // Only these parameters are deprecated with version lists: 0x00010216 for version
                // 1 only, and 0x00010217 for versions 1, 2 and 3. The indexer overwrites an
                // existing entry, so repeated calls keep one list per ID instead of throwing as
                // Add would.
                m_PIDVersionDeprecationMap[0x00010216] = new List<UInt32>() { 0x00000001 };
                m_PIDVersionDeprecationMap[0x00010217] = new List<UInt32>() { 0x00000001, 0x00000002, 0x00000003 };
            }

            // All deprecation targets the ADSP. The three helpers run in the order topologies,
            // modules, parameters, and each result is followed by a paragraph mark.
            DSP_TYPE dspType = DSP_TYPE.ADSP;
            msg += DeprecateTopologies(sessionManager, dspType);
            msg += "\\par ";
            msg += DeprecateModules(sessionManager, dspType);
            msg += "\\par ";
            msg += DeprecateParameters(sessionManager, dspType);
            msg += "\\par ";
        }

        /// <summary>
        /// Based on the conversion type, all the modules that need to be updated in the QWSP and ACDB file for all the tables will happen in this method.
        /// </summary>
        /// <param name="sessionManager"></param>
        /// <param name="acdbFilePro"></param>
        public void PerformAVSReplacement(IQACTSessionManager sessionManager, IACDBFileManager acdbFilePro, ref string msg)
        {
            XmlNode dataNode;
            // Gets every block definition known to the session. The outer XML of a matching Block
            // node becomes the replacement module definition that ReplaceModulesInQWSP later
            // loads.
            sessionManager.GetAllBlockDefinitionsComplete(out dataNode);
            XmlNodeList mChildNodes = dataNode.SelectNodes("Block");

            if (m_useNewDictionaries == false)
            {
                // Maps old topology IDs to new ones. Both 0x00010F77 and 0x00010F8A map to
                // 0x00010F8B, so devices on either end up on the same topology, and 0x00010F71
                // moves to 0x00010F89.
                m_TIDDictReplace = new Dictionary<uint, uint>();
                m_TIDDictReplace.Add(0x00010F71, 0x00010F89);
                m_TIDDictReplace.Add(0x00010F77, 0x00010F8B);
                m_TIDDictReplace.Add(0x00010F8A, 0x00010F8B);

                string moduleXML = "";
                uint moduleId = 0;
                // Guards the Add calls below. Dictionary.Add throws on a duplicate key, so if a
                // block ID occurs more than once in the definitions, only its first XML is
                // registered.
                List<uint> replacedModules = new List<uint>();
                m_MIDDictReplace = new Dictionary<Tuple<uint, string>, string>();
                foreach (XmlNode block in mChildNodes)
                {
                    // Each Block child must carry an ID attribute, which is parsed into a number
                    // here.
                    moduleId = ConverterUtils.ConvertIDStrToUInt32(block.Attributes["ID"].Value);
                    moduleXML = block.OuterXml;

                    // Keys are (old module ID, old name) and values are the new block's XML. For
                    // example, a Block with ID 0x00010F23 yields key (0x00010EE6, RX_VOICE_MBDRC)
                    // with that block's OuterXml. Blocks with any other ID are ignored.
                    switch (moduleId)
                    {
                        case 0x00010F17:
                            if (!replacedModules.Contains(0x00010F17))
                            {
                                m_MIDDictReplace.Add(new Tuple<uint, string>(0x00010F08, "TX_VOICE_FPECNS_QM"), moduleXML);
                                replacedModules.Add(0x00010F17);
                            }
                            break;
                        case 0x00010F24: //RX_VOICE_FNS_V2
                            if (!replacedModules.Contains(0x00010F24))
                            {
                                m_MIDDictReplace.Add(new Tuple<uint, string>(0x00010EEB, "RX_VOICE_FNS"), moduleXML);
                                replacedModules.Add(0x00010F24);
                            }
                            break;
                        case 0x00010F23: //RX_VOICE_MBDRC_V2
                            if (!replacedModules.Contains(0x00010F23))
                            {
                                m_MIDDictReplace.Add(new Tuple<uint, string>(0x00010EE6, "RX_VOICE_MBDRC"), moduleXML);
                                replacedModules.Add(0x00010F23);
                            }
                            break;
                        case 0x00010F1F: //TX_VOICE_SMECNS_V2
                            if (!replacedModules.Contains(0x00010F1F))
                            {
                                m_MIDDictReplace.Add(new Tuple<uint, string>(0x00010EE0, "TX_VOICE_SMECNS"), moduleXML);
                                replacedModules.Add(0x00010F1F);
                            }
                            break;
                    }
                }
            }
            // Three steps act on the one ACDB file passed in, in this order: topologies are
            // repointed, V1 module data is rewritten as V2, and then AVC RVE parameters are
            // updated.
            msg += ReplaceTopology(acdbFilePro, sessionManager);
            msg += "\\par ";
            msg += ReplaceModuleCalData(acdbFilePro, sessionManager);
            msg += "\\par ";
            msg += ReplaceParameters(acdbFilePro);
            msg += "\\par ";
        }

        /// <summary>
        /// Based on the conversion type, all the modules and topologies that need to be removed in the ACDB file will happen in this method.
        /// </summary>
        /// <param name="sessionManager"></param>
        /// <param name="acdbFilePro"></param>
        public string PerformAVSRemoval(IQACTSessionManager sessionManager, IACDBFileManager acdbFilePro, ref string msg)
        {
            // Two removal lists. Module IDs drive the calibration-data deletion below and the
            // later workspace removal. Topology IDs are only read later by
            // RemoveTopologiesFromQWSP.
            if (m_useNewDictionaries == false)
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

            // Only m_MIDDictRemove is used on the ACDB file here. At this point it still holds
            // RX_VOICE_FNS and RX_VOICE_MBDRC, so their V1 records are deleted after being
            // converted.
            msg += RemoveModulesFromTables(acdbFilePro);
            msg += "\\par ";

            // The text is both appended through the ref parameter and returned, so the caller gets
            // the same content either way.
            return msg;
        }

        #region " AVS Deprecation "   
        /// <summary>
        /// This method will deprecate the Topologies from the QWSP file.
        /// </summary>
        /// <param name="sessionManager"></param>
        /// <param name="dspType"></param>
        /// <returns></returns>
        private string DeprecateTopologies(IQACTSessionManager sessionManager, DSP_TYPE dspType)
        {
            String DeprecateTopologies = "The following topologies have been deprecated: \\par ";
            String notDeprecatedTopolgies = "The following topologies were not found in the workspacefile, but will be deprecated soon: \\par ";
            QSMResult result = null;
            bool status = true;

            // IDs are sent to the session manager one at a time. A failed call marks the status
            // but does not stop the loop.
            foreach (uint tid in m_TIDDict.Keys)
            {
                result = sessionManager.DeprecateTopology(dspType, tid);

                // Every name goes into the first list whatever the result. A failed ID therefore
                // shows up in both lists.
                DeprecateTopologies += "-->" + m_TIDDict[tid];
                DeprecateTopologies += "\\par ";

                if (result.Code != QSM_RESULT.SUCCESS)
                {
                    notDeprecatedTopolgies += "-->" + m_TIDDict[tid];
                    notDeprecatedTopolgies += "\\par ";

                    status = false;
                }
            }

            // For example, if 23 of the 24 topology IDs succeed, the text is the full list of 24
            // followed by a second list that names the one failure.
            if (status == true)
                return DeprecateTopologies;
            else
                return DeprecateTopologies + "\\par " + notDeprecatedTopolgies;
        }

        /// <summary>
        /// This method will deprecate the Modules from the QWSP file.
        /// </summary>
        /// <param name="sessionManager"></param>
        /// <param name="dspType"></param>
        /// <returns></returns>
        private string DeprecateModules(IQACTSessionManager sessionManager, DSP_TYPE dspType)
        {
            String DeprecateModules = "The following modules have been deprecated: \\par ";
            String notDeprecatedModules = "The following modules were not found in the workspacefile, but will be deprecated soon: \\par ";
            QSMResult result = null;
            bool status = true;

            // Same scheme as for topologies. Each module ID is deprecated on its own, and every
            // name is listed as deprecated before its result is checked.
            foreach (uint mid in m_MIDDict.Keys)
            {
                result = sessionManager.DeprecateModule(dspType, mid);
                DeprecateModules += "-->" + m_MIDDict[mid];
                DeprecateModules += "\\par ";

                if (result.Code != QSM_RESULT.SUCCESS)
                {
                    notDeprecatedModules += "-->" + m_MIDDict[mid];
                    notDeprecatedModules += "\\par ";
                    status = false;
                }
            }

            // Failed modules are added as a second list after the full one, separated by an extra
            // paragraph mark.
            if (status == true)
                return DeprecateModules;
            else
                return DeprecateModules + "\\par " + notDeprecatedModules;
        }

        /// <summary>
        /// This method will deprecate the Parameters from the QWSP file.
        /// </summary>
        /// <param name="sessionManager"></param>
        /// <param name="dspType"></param>
        /// <returns></returns>
        private String DeprecateParameters(IQACTSessionManager sessionManager, DSP_TYPE dspType)
        {
            String DeprecateParameters = "The following parameters have been deprecated: \\par ";
            String notDeprecatedParameters = "The following parameters were not found in the workspacefile, but will be deprecated soon: \\par ";
            QSMResult result = null;
            bool status = true;

            foreach (uint pid in m_PIDDict.Keys)
            {
                // Only IDs that have an entry in m_PIDVersionDeprecationMap use the versioned
                // overload, and that call receives the whole map, not just this ID's list. All
                // other IDs use the plain overload.
                if (m_PIDVersionDeprecationMap.ContainsKey(pid))
                {
                    result = sessionManager.DeprecateParameter(dspType, pid, m_PIDVersionDeprecationMap);
                }
                else
                {
                    result = sessionManager.DeprecateParameter(dspType, pid);
                }

                DeprecateParameters += "-->" + m_PIDDict[pid];
                DeprecateParameters += "\\par ";

                if (result.Code != QSM_RESULT.SUCCESS)
                {
                    notDeprecatedParameters += "-->" + m_PIDDict[pid];
                    notDeprecatedParameters += "\\par ";
                    status = false;
                }
            }

            // As with topologies and modules, the first list always names every parameter, and
            // failures are repeated in a second list.
            if (status == true)
                return DeprecateParameters;
            else
                return DeprecateParameters + "\\par " + notDeprecatedParameters;
        }
        #endregion
        #region " AVS Replacements "

        /// <summary>
        /// This method will replace the Topologies in the ACDB file.
        /// </summary>
        /// <param name="acdbFilePro"></param>
        /// <param name="sessionManager"></param>
        /// <returns></returns>
        public string ReplaceTopology(IACDBFileManager acdbFilePro, IQACTSessionManager sessionManager)
        {
            string msg = "";
            string internal_msg = "";
            QSMResult result = null;
            bool replaceStatus = false;


            try
            {
                // One pass per old-to-new pair. The device list is requested again for every pair,
                // not once per call.
                foreach (KeyValuePair<uint, uint> e in m_TIDDictReplace)
                {
                    List<DeviceProperties> deviceInfo = null;
                    acdbFilePro.GetAllDeviceInfo(out deviceInfo);
                    // A null device list throws. The catch below turns this into failure text, and
                    // the remaining pairs are skipped.
                    if (deviceInfo == null)
                    {
                        throw new Exception("No device info for this device: " + acdbFilePro.FileInfo.DeviceCategory);
                    }

                    uint newTID = e.Value;
                    uint oldTID = e.Key;
                    foreach (DeviceProperties dev in deviceInfo)
                    {
                        VoiceTopology vt = dev.GetVoiceTopology();
                        AudioTopologyList aTopList = dev.GetAudioTopology();

                        // The voice topology is a single ID and is replaced only when it equals
                        // the old ID. Its failure text includes both IDs as eight hex digits.
                        if (vt != null && vt.TopologyId == oldTID)
                        {
                            result = EditDeviceTopology(sessionManager, dev, ACDBV3DevicePropertyPIDS.VOCPROC_CMN_TOPID, new VoiceTopology(newTID));

                            if (result.Code == QSM_RESULT.SUCCESS)
                            {
                                replaceStatus = true;
                            }
                            else
                            {
                                internal_msg += "Failed to update topology: " + oldTID.ToString("X8") + " to " + newTID.ToString("X8") + result.LogMessage;
                            }
                        }
                        if (aTopList != null && aTopList.Count() > 0)
                        {
                            bool isChanged = false;
                            // A new list is built so each matching entry keeps its AppTypeId and
                            // gets the new topology. For example, entries (A, 0x00010F71) and (B,
                            // X) become (A, 0x00010F89) and (B, X).
                            AudioTopologyList aTopListNew = new AudioTopologyList();

                            foreach (AudioTopology aTop in aTopList)
                            {
                                if (aTop.TopologyId == oldTID)
                                {
                                    aTopListNew.Add(new AudioTopology(aTop.AppTypeId, newTID));
                                    isChanged = true;
                                }
                                else
                                {
                                    aTopListNew.Add(aTop);
                                }
                            }

                            // The device is written back only when at least one of its audio
                            // entries matched the old ID.
                            if (isChanged)
                            {
                                result = EditDeviceTopology(sessionManager, dev, ACDBV3DevicePropertyPIDS.AUDPROC_CMN_TOPID, aTopListNew);

                                if (result.Code == QSM_RESULT.SUCCESS)
                                {
                                    replaceStatus = true;
                                }
                                else
                                {
                                    internal_msg += "Failed to update topology. " + result.LogMessage;
                                }

                                isChanged = false;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                msg += "Failed to replace topologies. " + e.Message;
            }

            // replaceStatus turns true on the first successful edit and never turns back. One
            // success anywhere gives the success text even if other edits failed. When no device
            // used any old ID, the text is the failure line.
            if (replaceStatus == true)
            {
                msg += "Successfully replaced topologies";
            }
            else
                msg += "Failed to replace topologies. ";

            return msg;
        }

        /// <summary>
        /// Applies one property change through a clone. The clone gets the new data and is marked
        /// as edited for that property ID. Then the session manager's EditDeviceTopology and
        /// SetDeviceInfo are called in that order with the device's ID. The first failing result is
        /// returned, or SetDeviceInfo's result when both succeed. The caller's DeviceProperties
        /// object itself is passed to neither call.
        /// </summary>
        private QSMResult EditDeviceTopology(IQACTSessionManager sessionManager,
            DeviceProperties currentDevProperty, uint propertyId, PropertyData propertyData)
        {
            uint deviceID = currentDevProperty.DeviceId;
            DeviceProperties cloneDevProperty = currentDevProperty.Clone();
            cloneDevProperty.SetPropertyData(propertyId, propertyData);
            cloneDevProperty.AddEditedProperty(propertyId);

            QSMResult result = sessionManager.EditDeviceTopology(deviceID, cloneDevProperty);
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                return result;
            }

            result = sessionManager.SetDeviceInfo(deviceID, cloneDevProperty);
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                return result;
            }

            return result;
        }

        /// <summary>
        /// This method will replace the Modules in the QWSP file.
        /// </summary>
        /// <param name="sessionManager"></param>
        /// <param name="dspType"></param>
        /// <returns></returns>
        public string ReplaceModulesInQWSP(IQACTSessionManager sessionManager, DSP_TYPE dspType)
        {
            String replaceModules = "\\b The following modules have been replaced: \\b0 \\par ";
            String notReplaced = "Failed to replace the following modules: \\par ";
            QSMResult result = null;
            bool status = true;
            XmlDocument xmlDoc = new XmlDocument();

            // With nothing collected, an empty string is returned, with no heading.
            if (m_MIDDictReplace.Count == 0)
                return "";

            foreach (Tuple<uint, string> module in m_MIDDictReplace.Keys)
            {
                // One XmlDocument is reused. Each LoadXml replaces its content, so FirstChild is
                // the single Block element parsed from that entry's OuterXml.
                xmlDoc.LoadXml(m_MIDDictReplace[module]);
                // Item1 is the old module ID being replaced; the replacement definition is the
                // loaded Block node.
                result = sessionManager.ReplaceModule(dspType, module.Item1, xmlDoc.FirstChild);
                // The "replaced by" line is written before the result is checked, so a failed
                // module appears here and again in the failure list. The new block must have a
                // name attribute.
                replaceModules += module.Item2 + " -- replaced by -->" + xmlDoc.FirstChild.Attributes["name"].Value;
                replaceModules += "\\par ";

                if (result.Code != QSM_RESULT.SUCCESS)
                {
                    notReplaced += module.Item2;
                    notReplaced += "\\par ";
                    status = false;
                }
            }

            if (status == true)
                return replaceModules;
            else
                return replaceModules + "\\par " + notReplaced;
        }

        /// <summary>
        /// Runs four data conversions on one ACDB file in a fixed order and joins their messages.
        /// Each conversion scans its own set of tables and reports its own errors.
        /// </summary>
        private string ReplaceModuleCalData(IACDBFileManager acdbFilePro, IQACTSessionManager sessionManager)
        {
            string msg = "";
            // Replace FNSV1 with FNSV2
            msg += ReplaceCalData_FNS_with_FNS_V2(acdbFilePro);
            // Replace MBDRC with MBDRC V2
            msg += ReplaceCalData_MBDRC_with_MBDRC_V2(acdbFilePro);
            // Reset BBWE config for supported use cases
            msg += ResetBBWE_Config(sessionManager, acdbFilePro);
            // Replace SMECNS_V1 with SMECNS_V2
            msg += ReplaceCalData_SMECNS_with_SMECNS_V2(sessionManager, acdbFilePro);
            return msg;
        }

        private string ReplaceParameters(IACDBFileManager acdbFilePro)
        {
            // Only AVC RVE parameter data is handled by this step.
            string msg = "";
            // Update VOICE_PARAM_AVC_RVE with VOICE_PARAM_AVC_RVE_V2
            msg += UpdateAVC_RVEData(acdbFilePro);
            return msg;
        }

        /// <summary>
        /// Consolidated method for all the Operations that need to modify the workspacefile as part of conversion.
        /// </summary>
        /// <param name="sessionManager"></param>
        /// <returns></returns>
        public string ModifyComponentsInQWSP(IQACTSessionManager sessionManager)
        {
            string msg = "";
            // Module replacement runs first and uses the XML collected in m_MIDDictReplace.
            msg += ReplaceModulesInQWSP(sessionManager, DSP_TYPE.ADSP);
            msg += " \\par ";
            // These removals change the shared m_MIDDictRemove after RemoveModulesFromTables has
            // already used it. RX_VOICE_FNS and RX_VOICE_MBDRC therefore lose their ACDB data but
            // keep their workspace definitions. Removing a key that is not present does nothing.
            m_MIDDictRemove.Remove(0x00010EEB); //RX_VOICE_FNS
            m_MIDDictRemove.Remove(0x00010EE6); //RX_VOICE_MBDRC
            m_MIDDictRemove.Remove(0x00010EE2); //WV1
            msg += RemoveModulesFromQWSP(sessionManager, DSP_TYPE.ADSP);
            msg += " \\par ";
            // Topologies are removed before VOICE_RX_Default_V3 is rebuilt. The rebuild returns
            // nothing, so it adds no text to the summary.
            msg += RemoveTopologiesFromQWSP(sessionManager);
            msg += " \\par ";
            UpdateVoiceRxDefaultV3_WithWV_V1(sessionManager);
            return msg;
        }

        /// <summary>
        /// This method will remove the Topologies from the QWSP file.
        /// </summary>
        /// <param name="sessionManager"></param>
        /// <returns></returns>
        public string RemoveTopologiesFromQWSP(IQACTSessionManager sessionManager)
        {
            QSMResult result = null;
            String removedTopologies = "\\b Removed the following topologies: \\b0 ";
            removedTopologies += " \\par";
            string topologyName = "";
            // The session manager takes a dictionary keyed by topology ID, and every value here is
            // 0.
            Dictionary<uint, uint> tidDictRemove = new Dictionary<uint, uint>();

            foreach (UInt32 tid in m_TIDDictRemove.Keys)
            {
                tidDictRemove.Add(tid, 0);

                topologyName += "-->" + m_TIDDictRemove[tid];
                topologyName += " \\par";
            }
            // One call removes all listed topologies. On failure the method returns an empty
            // string, so the summary says nothing about topologies.
            result = sessionManager.RemoveTopology(tidDictRemove);
            if (result.Code != QSM_RESULT.SUCCESS)
                return "";

            removedTopologies += topologyName;
            return removedTopologies;
        }

        /// <summary>
        /// This method will remove the Modules from the QWSP file.
        /// </summary>
        /// <param name="sessionManager"></param>
        /// <param name="dspType"></param>
        /// <returns></returns>
        private string RemoveModulesFromQWSP(IQACTSessionManager sessionManager, DSP_TYPE dspType)
        {
            QSMResult result = null;
            String removedModules = "\\b Removed \\b0 the following modules: \\par ";
            String notReplaced = "Failed to remove modules \\par ";

            // All IDs still in m_MIDDictRemove go to the session manager in one call. On failure
            // only a fixed message is returned, without module names.
            result = sessionManager.RemoveUnsupportedModules(dspType, m_MIDDictRemove.Keys.ToList());
            if (result.Code != QSM_RESULT.SUCCESS)
                return notReplaced;

            // Names come from the dictionary's values, so the list shows what
            // ModifyComponentsInQWSP left in it.
            foreach (string module in m_MIDDictRemove.Values)
            {
                removedModules = removedModules + "-->" + module + "\\par ";
            }

            return removedModules;
        }

        /// <summary>
        /// This Method will remove the Modules from the ACDB file.
        /// </summary>
        /// <param name="acdbFilePro"></param>
        /// <returns></returns>
        public string RemoveModulesFromTables(IACDBFileManager acdbFilePro)
        {
            com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT result = com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.ERROR_UNKNOWN;
            string errMsg = "";
            bool modulesStatus = false;
            string tempErrMsg = "";
            List<string> RemovedModules = new List<string>();

            // Calibration tables scanned, in this order, for records of the modules in
            // m_MIDDictRemove.
            List<uint> allTableIds = new List<uint>() { 1, 4, 1, 3, 5, 24, 23, 7, 25 };

            foreach (uint tableID in allTableIds)
            {
                List<PrimaryIndices> primeIndices = null;
                acdbFilePro.GetPrimeIndicesList(tableID, out primeIndices);
                // A table whose primary index list is null or empty is skipped.
                bool isPrimeIndexExists = (primeIndices != null) && (primeIndices.Count > 0);
                if (isPrimeIndexExists)
                {
                    foreach (PrimaryIndices pIdx in primeIndices)
                    {
                        List<SecondaryIndices> secIndices = new List<SecondaryIndices>();
                        acdbFilePro.GetSecondaryIndicesList(tableID, pIdx, out secIndices);

                        if (secIndices != null)
                        {
                            foreach (SecondaryIndices sIdx in secIndices)
                            {
                                // Secondary index values end with the module ID and then the
                                // parameter ID, so the second-to-last value is the module ID. For
                                // example, [x, y, 0x00010EEB, 0x00010E0B] matches RX_VOICE_FNS.
                                uint attributeIndex = sIdx.IdxValueList[sIdx.IdxValueList.Count - 2];
                                if (m_MIDDictRemove.ContainsKey(attributeIndex))
                                {
                                    // The name is recorded before the removal is tried, and only
                                    // once however many records carry that module.
                                    if (!RemovedModules.Contains(m_MIDDictRemove[attributeIndex]))
                                    {
                                        RemovedModules.Add(m_MIDDictRemove[attributeIndex]);
                                    }
                                    // Each matching record is removed on its own. A failure logs
                                    // an error and stops the scan of this primary index, and the
                                    // scan goes on with the next primary index.
                                    result = acdbFilePro.RemoveCalData(tableID, pIdx, sIdx);

                                    if (result != com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                                    {
                                        tempErrMsg = "Failed to remove module: " + m_MIDDictRemove[attributeIndex];
                                        errMsg = errMsg + "Error: " + tempErrMsg + "\\par ";
                                        modulesStatus = false;
                                        break;
                                    }
                                    // modulesStatus follows the latest attempt, so a later success
                                    // sets it back to true after an earlier failure.
                                    modulesStatus = true;
                                }
                            }
                        }
                    }
                }
            }
            // The list of removed modules is added only when the last attempt succeeded. With no
            // matching records at all, the method returns an empty string.
            if (modulesStatus == true)
            {
                errMsg = errMsg + "\\b Removed the following modules data from calibration tables: \\b0 \\par ";

                foreach (string mName in RemovedModules)
                {
                    errMsg = errMsg + "-->" + mName + "\\par ";
                }
                errMsg += "\\par ";
            }
            return errMsg;
        }
        #endregion

        #region " AVS Limited to Conversion types "
        #region " Replace AVS Modules Calibration data "
        /// <summary>
        /// This method will Replace FNS V1 Module Data with FNS V2
        /// </summary>
        /// <param name="acdbFilePro"></param>
        /// <returns></returns>
        public string ReplaceCalData_FNS_with_FNS_V2(IACDBFileManager acdbFilePro)
        {
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;
            // Source of the default V2 payloads. Its calls report through the out status, and any
            // value above zero is treated as success.
            ISystemDefaultDataRepository objSysDefData = new SystemDefaultDataRepositoryClass();
            UInt32 status = 0;
            string errMsg = "";
            bool status_singleModule = false;
            string tempErrMsg = "";

            uint RX_VOICE_FNS_MID = 0x00010EEB;        //RX_VOICE_FNS_MID
            uint RX_VOICE_FNS_V2_MID = 0x00010F24;     //RX_VOICE_FNS_V2_MID
            uint VOICE_PARAM_FNS_V3_PID = 0x00010E80;  //VOICE_PARAM_FNS_V3

            // Tables scanned for FNS records. Only tables 24 and 23 also get a vocoder module map
            // update.
            List<uint> tableIds = new List<uint>() { 1, 3, 5, 24, 23, 7, 25 };

            foreach (uint tableID in tableIds)
            {
                SecondaryIndices secIdx = null;
                List<PrimaryIndices> primeIndices = null;
                acdbFilePro.GetPrimeIndicesList(tableID, out primeIndices);
                bool isPrimeIndexExists = (primeIndices != null) && (primeIndices.Count > 0);
                if (isPrimeIndexExists)
                {
                    foreach (PrimaryIndices pIdx in primeIndices)
                    {
                        List<SecondaryIndices> secIndices = new List<SecondaryIndices>();
                        acdbFilePro.GetSecondaryIndicesList(tableID, pIdx, out secIndices);

                        if (secIndices != null)
                        {
                            // Matches any index that holds the V1 module ID in any position, not
                            // only in the module slot.
                            var matchSecIndices = secIndices.FindAll(sndIndx => sndIndx.IdxValueList.ToList().Contains(RX_VOICE_FNS_MID));

                            foreach (SecondaryIndices sIdx in matchSecIndices)
                            {
                                List<uint> replaceIdxValues = new List<uint>(sIdx.IdxValueList);
                                // Copies the index and puts the V2 module ID in the module slot,
                                // keeping the leading use-case values. For example, [a, b,
                                // 0x00010EEB, p] becomes [a, b, 0x00010F24, p'], where the case
                                // below sets p'.
                                replaceIdxValues[replaceIdxValues.Count - 2] = RX_VOICE_FNS_V2_MID;

                                secIdx = null;
                                // The V1 parameter decides the V2 record. 0x00010E00 keeps its ID
                                // and gets a four-byte constant. 0x00010E0B and 0x00010E43 become
                                // VOICE_PARAM_FNS_V3 with a default payload. Any other parameter
                                // counts as a failure.
                                switch (sIdx.IdxValueList[sIdx.IdxValueList.Count - 1])
                                {
                                    case 0x00010E00:
                                        replaceIdxValues[replaceIdxValues.Count - 1] = 0x00010E00;
                                        secIdx = new SecondaryIndices(replaceIdxValues.ToArray());
                                        var moduleInfo = ConverterUtils.ConvertHexStringToBytes("00000000");
                                        result = acdbFilePro.SetCalData(tableID, pIdx, secIdx, moduleInfo, true);
                                        break;

                                    case 0x00010E0B: // VOICE_FNS_PARAM
                                    case 0x00010E43:
                                        // Requests the 48000 Hz TX default for one channel under
                                        // the V2 module ID; the remaining arguments are the
                                        // repository's "any" or zero values.
                                        byte[] payLoad = (byte[])objSysDefData.get_voc_system_default_data_payload(out status, VOICE_PARAM_FNS_V3_PID, 0, (SYSDEF_VOCPROC_SAMPLERATE)48000, SYSDEF_DIRECTION.SYSDEF_DIRECTION_TX, 0, 1, //used 1 for channels because, applying FNS on channle per channel basis.
                                                                   SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_ANY, //not used in FNSv2
                                                                   SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_ANY,  //not used in FNSv2
                                                                   SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_MODE_ANY, //not used in FNSv2
                                                                   SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_ANY, //not used in FNSv2
                                                                   SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_ANY, //not used in FNSv2
                                                                   0, //licensed status not used in FNSv2
                                                                   0, //app id is not used in FNSv2
                                                                   0, //voice index is not used in FNSv2
                                                                   0, //cal mode not used in FNSv2
                                                                   RX_VOICE_FNS_V2_MID, 0);
                                        // A zero status means no default was found, and it is
                                        // reported as a failure instead of writing an empty
                                        // record.
                                        if (status > 0)
                                        {
                                            replaceIdxValues[replaceIdxValues.Count - 1] = VOICE_PARAM_FNS_V3_PID;
                                            secIdx = new SecondaryIndices(replaceIdxValues.ToArray());
                                            result = acdbFilePro.SetCalData(tableID, pIdx, secIdx, payLoad, true);
                                        }
                                        else
                                        {
                                            result = QSM_RESULT.ERROR_UNKNOWN;
                                        }
                                        break;
                                    default:
                                        result = QSM_RESULT.ERROR_UNKNOWN;
                                        break;
                                }

                                // The first failure logs an error and leaves the rest of this
                                // primary index's records unconverted. The next primary index is
                                // still processed.
                                if (result != QSM_RESULT.SUCCESS)
                                {
                                    tempErrMsg = "Failed to replace module data FNS V1";
                                    errMsg = errMsg + "Error: " + tempErrMsg + "\\par ";
                                    status_singleModule = false;
                                    break;
                                }
                                status_singleModule = true;
                            }
                            // For tables 24 and 23, the vocoder map entry moves from the V1 to the
                            // V2 module after each primary index, even when no record matched or a
                            // write failed.
                            if (tableID == 24 || tableID == 23)
                            {
                                UpdateVocoderModuleMap(acdbFilePro, pIdx, RX_VOICE_FNS_MID, RX_VOICE_FNS_V2_MID, VOCODER_MAP_OPERATIONS.REPLACE);
                            }
                        }
                    }
                }
            }

            // The V1 records are left in place here; RemoveModulesFromTables deletes them later
            // through m_MIDDictRemove.
            if (status_singleModule == true)
            {
                errMsg = errMsg + "--> \\b Replaced \\b0 module data for " + "FNS V1" + " with FNS V2";
                errMsg += "\\par ";
            }
            return errMsg;
        }

        /// <summary>
        /// This method will Replace MBDRC V1 Module Data with MBDRC V2
        /// </summary>
        /// <param name="acdbFilePro"></param>
        /// <returns></returns>
        public string ReplaceCalData_MBDRC_with_MBDRC_V2(IACDBFileManager acdbFilePro)
        {
            // Fallback payload for CONFIG_PARAM_PID, written when the V1 config record returns no
            // data.
            var v1HexString = "010000000100F4010001B87E6200620000000100010090002C010010280A9AFF736BEF00F84553023449A720000000FD280A0000E8ED7700E8ED77003449A81B33F3000094BB9B04E8ED77003449000000000000";
            // Payload written for FILTER_XOVER_FREQ_PID, once per use case.
            var v2HexString = "00000000000000000000000000000000";
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;
            string errMsg = "";
            bool status_singleModule = false;
            string tempErrMsg = "";
            // Use-case keys (index values without the module and parameter slots) that already
            // have a crossover record under the current primary index.
            List<List<uint>> storedV2 = new List<List<uint>>();
            uint RX_VOICE_MBDRC_MID = 0x00010EE6;        //RX_VOICE_MBDRC_MID
            uint RX_VOICE_MBDRC_V2_MID = 0x00010F23;     //RX_VOICE_MBDRC_V2_MID
            uint CONFIG_PARAM_PID = 0x00010E66;
            uint FILTER_XOVER_FREQ_PID = 0x00010E67;     //VOICE_MBDRC_FILTER_XOVER_FREQ

            List<uint> tableIds = new List<uint>() { 1, 3, 5, 24, 23, 7, 25 };

            foreach (uint tableID in tableIds)
            {
                SecondaryIndices secIdx = null;
                List<PrimaryIndices> primeIndices = null;

                // Reset before each read. OutEQmoduleInfo holds the current V1 record's own data.
                byte[] InEQmoduleInfo = null, OutEQmoduleInfo = null;

                acdbFilePro.GetPrimeIndicesList(tableID, out primeIndices);
                bool isPrimeIndexExists = (primeIndices != null) && (primeIndices.Count > 0);
                if (isPrimeIndexExists)
                {
                    foreach (PrimaryIndices pIdx in primeIndices)
                    {
                        List<SecondaryIndices> secIndices = new List<SecondaryIndices>();
                        acdbFilePro.GetSecondaryIndicesList(tableID, pIdx, out secIndices);

                        if (secIndices != null)
                        {
                            var matchSecIndices = secIndices.FindAll(sndIndx => sndIndx.IdxValueList.ToList().Contains(RX_VOICE_MBDRC_MID));

                            foreach (SecondaryIndices sIdx in matchSecIndices)
                            {
                                if (sIdx != null)
                                {
                                    OutEQmoduleInfo = null;
                                    // The V1 record is read before anything is written. For the
                                    // config parameter these bytes are the source of the layout
                                    // conversion below.
                                    acdbFilePro.GetCalData(tableID, pIdx, sIdx, out OutEQmoduleInfo);
                                    List<uint> replaceIdxValues = new List<uint>(sIdx.IdxValueList);
                                    replaceIdxValues[replaceIdxValues.Count - 2] = RX_VOICE_MBDRC_V2_MID;

                                    secIdx = null;

                                    switch (sIdx.IdxValueList[sIdx.IdxValueList.Count - 1])
                                    {
                                        // The 0x00010E00 record keeps its parameter ID and is
                                        // copied byte for byte under the V2 module.
                                        case 0x00010E00:
                                            replaceIdxValues[replaceIdxValues.Count - 1] = 0x00010E00;
                                            secIdx = new SecondaryIndices(replaceIdxValues.ToArray());
                                            InEQmoduleInfo = null;
                                            acdbFilePro.GetCalData(tableID, pIdx, sIdx, out InEQmoduleInfo);
                                            result = acdbFilePro.SetCalData(tableID, pIdx, secIdx, InEQmoduleInfo, true);
                                            break;

                                        case 0x00010E08: // VOICE_MBDRC_CONFIG_PARAM
                                            // VOICE_MBDRC_CONFIG_PARAM becomes CONFIG_PARAM_PID.
                                            // When no V1 data was read, the fallback payload is
                                            // written as is.
                                            replaceIdxValues[replaceIdxValues.Count - 1] = CONFIG_PARAM_PID;
                                            secIdx = new SecondaryIndices(replaceIdxValues.ToArray());
                                            var bytes = ConverterUtils.ConvertHexStringToBytes(v1HexString);
                                            if (OutEQmoduleInfo != null)
                                            {
                                                List<byte> byteData = new List<byte>();
                                                int offSet = 12;
                                                // The V2 payload starts with the 32-bit
                                                // little-endian value 1 (bytes 01 00 00 00),
                                                // followed by the first 12 V1 bytes unchanged.
                                                byteData.Add(0x01);
                                                byteData.Add(0x00);
                                                byteData.Add(0x00);
                                                byteData.Add(0x00);
                                                byteData.AddRange(OutEQmoduleInfo.ToList().GetRange(0, offSet));

                                                // The band count n is the first two V1 bytes, read
                                                // as a UInt16 with BitConverter.
                                                ushort MBDRC_EQ_MAX_BANDS = BitConverter.ToUInt16(OutEQmoduleInfo.ToList().GetRange(0, 2).ToArray(), 0);
                                                // Sizes derived from n. bsize is (n+1)*32 + (n-1)
                                                // when n > 1, else 0. The array part is 2*bsize
                                                // bytes, the per-band head is 64*n bytes and the
                                                // padding is 2*n bytes. For n = 3: bsize 130, array
                                                // 260, head 192, pad 6.
                                                int bsize = (MBDRC_EQ_MAX_BANDS > 1) ? ((MBDRC_EQ_MAX_BANDS + 1) * 32 + (MBDRC_EQ_MAX_BANDS - 1)) : 0;
                                                int s32Array_size = bsize * 2;

                                                int fault_band_head_size = 64 * MBDRC_EQ_MAX_BANDS;
                                                int pad_size = 2 * MBDRC_EQ_MAX_BANDS;

                                                // Copies the per-band head. For n = 3 this is V1
                                                // bytes 12 to 203, which leaves offSet at 204.
                                                byteData.AddRange(OutEQmoduleInfo.ToList().GetRange(offSet, fault_band_head_size));
                                                offSet += fault_band_head_size;

                                                // offSet is not advanced here, so the two-byte bsize
                                                // is inserted into the V2 payload rather than copied
                                                // from V1.
                                                byte[] MBDRC_EQ_S32_DATA_SIZE = BitConverter.GetBytes((UInt16)bsize);
                                                byteData.AddRange(MBDRC_EQ_S32_DATA_SIZE);


                                                // For n = 3 the array copies V1 bytes 204 to 463.
                                                // With n of 0 or 1, nothing is copied and offSet
                                                // stays where it is.
                                                if (bsize > 0)
                                                {
                                                    byteData.AddRange(OutEQmoduleInfo.ToList().GetRange(offSet, s32Array_size));
                                                    offSet += s32Array_size;
                                                }

                                                // Padding ends the payload. For n = 3 the result is
                                                // 4+12+192+2+260+6 = 476 bytes; for n = 1 it is
                                                // 4+12+64+2+2 = 84 bytes. GetRange throws
                                                // ArgumentException if the V1 data is shorter than
                                                // these offsets require.
                                                byteData.AddRange(OutEQmoduleInfo.ToList().GetRange(offSet, pad_size));
                                                bytes = byteData.ToArray();
                                            }
                                            result = acdbFilePro.SetCalData(tableID, pIdx, secIdx, bytes, true);
                                            break;
                                        default:
                                            result = QSM_RESULT.ERROR_UNKNOWN;
                                            break;
                                    }

                                    // The key drops the module and parameter slots, so all records
                                    // of one use case share it. For example, [a, b, 0x00010EE6,
                                    // 0x00010E00] and [a, b, 0x00010EE6, 0x00010E08] both give [a,
                                    // b].
                                    var tempReplacedData = new List<uint>(sIdx.IdxValueList);
                                    tempReplacedData.RemoveRange(tempReplacedData.Count - 2, 2);

                                    var skipRecord = false;
                                    foreach (var item in storedV2)
                                    {
                                        if (tempReplacedData.SequenceEqual(item))
                                        {
                                            skipRecord = true;
                                            break;
                                        }
                                    }

                                    // The crossover record is written once per key. When it is
                                    // written, its result replaces the one from the switch, so the
                                    // check below then reflects the crossover write.
                                    if (!skipRecord)
                                    {
                                        storedV2.Add(tempReplacedData);
                                        replaceIdxValues[replaceIdxValues.Count - 1] = FILTER_XOVER_FREQ_PID;
                                        secIdx = new SecondaryIndices(replaceIdxValues.ToArray());
                                        var byteData = ConverterUtils.ConvertHexStringToBytes(v2HexString);
                                        result = acdbFilePro.SetCalData(tableID, pIdx, secIdx, byteData, true);
                                    }

                                    if (result != QSM_RESULT.SUCCESS)
                                    {
                                        tempErrMsg = "Failed to replace module data for MBDRC V1";
                                        errMsg = errMsg + "Error: " + tempErrMsg + "\\par ";
                                        status_singleModule = false;
                                        break;
                                    }
                                    status_singleModule = true;
                                }
                            }

                            // Keys count per primary index, so the same use case under another
                            // primary index gets its own crossover record.
                            storedV2.Clear();
                            if (tableID == 24 || tableID == 23)
                            {
                                UpdateVocoderModuleMap(acdbFilePro, pIdx, RX_VOICE_MBDRC_MID, RX_VOICE_MBDRC_V2_MID, VOCODER_MAP_OPERATIONS.REPLACE);
                            }
                        }
                    }
                }
            }

            if (status_singleModule == true)
            {
                errMsg = errMsg + "--> \\b Replaced \\b0 module data for " + "MBDRC" + " with MBDRC V2";
                errMsg += "\\par ";
            }
            return errMsg;
        }

        /// <summary>
        /// This method will Replace WV1 Module Data with WV2
        /// </summary>
        /// <param name="acdbFilePro"></param>
        /// <returns></returns>
        public string ReplaceCalData_WV1_with_WV2(IACDBFileManager acdbFilePro)
        {
            // Fixed payload written for WV_V2_PARAM_PID. No system default is requested for
            // WideVoice V2.
            var v2HexString = "00000000E8030000384A0000409C000040060000AC0D0000000000000040E8394E2D4E2D4E2D004000404E2DCC0C25036400CD0C28004701F84D200000200000";
            // Starts as SUCCESS, so a primary index whose matching records are all skipped adds no
            // error.
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            string errMsg = "";
            bool status_singleModule = false;
            string tempErrMsg = "";
            uint RX_VOICE_WV_MID = 0x00010EE2;        //RX_VOICE_WV_MID
            uint RX_VOICE_WV_V2_MID = 0x00010F1A;     //RX_VOICE_WV_V2_MID
            uint WV_V2_PARAM_PID = 0x00010E42;

            List<uint> tableIds = new List<uint>() { 1, 3, 5, 24, 23, 7, 25 };

            foreach (uint tableID in tableIds)
            {
                SecondaryIndices secIdx = null;
                List<PrimaryIndices> primeIndices = null;

                acdbFilePro.GetPrimeIndicesList(tableID, out primeIndices);
                bool isPrimeIndexExists = (primeIndices != null) && (primeIndices.Count > 0);
                if (isPrimeIndexExists)
                {
                    foreach (PrimaryIndices pIdx in primeIndices)
                    {
                        List<SecondaryIndices> secIndicesV1 = new List<SecondaryIndices>();
                        acdbFilePro.GetSecondaryIndicesList(tableID, pIdx, out secIndicesV1);

                        if (secIndicesV1 != null)
                        {
                            // Both lists come from the same index list: V1 records to convert, and
                            // V2 records that already exist.
                            var matchSecIndicesV1 = secIndicesV1.FindAll(sndIndx => sndIndx.IdxValueList.ToList().Contains(RX_VOICE_WV_MID));
                            var matchSecIndicesV2 = secIndicesV1.FindAll(sndIndx => sndIndx.IdxValueList.ToList().Contains(RX_VOICE_WV_V2_MID));

                            foreach (SecondaryIndices sIdx in matchSecIndicesV1)
                            {
                                var skipRecord = false;
                                // Compares use-case keys, meaning the index values without the
                                // module and parameter slots. A match means V2 data for that use
                                // case is already present.
                                foreach (SecondaryIndices item in matchSecIndicesV2)
                                {
                                    var tempReplacedDataV2 = new List<uint>(item.IdxValueList);
                                    tempReplacedDataV2.RemoveRange(tempReplacedDataV2.Count - 2, 2);
                                    var tempReplacedDataV1 = new List<uint>(sIdx.IdxValueList);
                                    tempReplacedDataV1.RemoveRange(tempReplacedDataV1.Count - 2, 2);
                                    if (tempReplacedDataV1.SequenceEqual(tempReplacedDataV2))
                                    {
                                        skipRecord = true;
                                        break;
                                    }
                                }

                                // A use case that already has WV V2 data skips only the current
                                // record; the other WV1 records in this index are still converted.
                                if (skipRecord)
                                {
                                    continue;
                                }

                                List<uint> replaceIdxValues = new List<uint>(sIdx.IdxValueList);
                                replaceIdxValues[replaceIdxValues.Count - 2] = RX_VOICE_WV_V2_MID;

                                secIdx = null;
                                // 0x00010E00 is copied unchanged under the V2 module.
                                // VOICE_WV_PARAM becomes WV_V2_PARAM_PID with the fixed payload.
                                // Any other parameter counts as a failure and stops this primary
                                // index.
                                switch (sIdx.IdxValueList[sIdx.IdxValueList.Count - 1])
                                {
                                    case 0x00010E00:
                                        replaceIdxValues[replaceIdxValues.Count - 1] = 0x00010E00;
                                        secIdx = new SecondaryIndices(replaceIdxValues.ToArray());
                                        byte[] moduleInfo = null;
                                        acdbFilePro.GetCalData(tableID, pIdx, sIdx, out moduleInfo);
                                        result = acdbFilePro.SetCalData(tableID, pIdx, secIdx, moduleInfo, true);
                                        break;

                                    case 0x00010E04: // VOICE_WV_PARAM
                                        replaceIdxValues[replaceIdxValues.Count - 1] = WV_V2_PARAM_PID;
                                        secIdx = new SecondaryIndices(replaceIdxValues.ToArray());
                                        var bytes = ConverterUtils.ConvertHexStringToBytes(v2HexString);
                                        result = acdbFilePro.SetCalData(tableID, pIdx, secIdx, bytes, true);
                                        break;
                                    default:
                                        result = QSM_RESULT.ERROR_UNKNOWN;
                                        break;
                                }

                                if (result != QSM_RESULT.SUCCESS)
                                {
                                    tempErrMsg = "Failed to replace module data for RX_VOICE_WV";
                                    errMsg = errMsg + "Error: " + tempErrMsg + "\\par ";
                                    status_singleModule = false;
                                    break;
                                }
                                status_singleModule = true;
                            }
                            // The vocoder map entry moves to the V2 ID even when every V1 record
                            // of this primary index was skipped.
                            if (tableID == 24 || tableID == 23)
                            {
                                UpdateVocoderModuleMap(acdbFilePro, pIdx, RX_VOICE_WV_MID, RX_VOICE_WV_V2_MID, VOCODER_MAP_OPERATIONS.REPLACE);
                            }
                        }
                    }
                }
            }

            if (status_singleModule == true)
            {
                errMsg = errMsg + "--> \\b Replaced \\b0 module data for " + "WideVoice V1" + " with WideVoice V2 ";
                errMsg += "\\par ";
            }
            return errMsg;
        }

        /// <summary>
        /// This method will Reset BBWE Config Data
        /// </summary>
        /// <param name="acdbFilePro"></param>
        /// <returns></returns>
        public string ResetBBWE_Config(IQACTSessionManager sessionManager, IACDBFileManager acdbFilePro)
        {
            // Fixed payload written to every matching 0x000130A6 record below. It is passed with
            // the last SetCalData argument set to false, unlike the other conversions in this
            // class.
            var bytesSupportedPIDs = "00000000A403000003000000501301005C1301005E130100813001005C130100C00F0100833001005C130100853001002500000060130100C60F0100863001008C30010002000000803E000060130100D40F0100863001008C30010002000000803E000060130100C80F010086300100A730010002000000803E000060130100C90F010086300100A730010002000000803E000060130100C80F010086300100A730010002000000803E000061130100C60F0100863001008C30010002000000803E000061130100D40F0100863001008C30010002000000803E00005F130100C20F010086300100A730010002000000803E00005F130100C10F010086300100A730010002000000803E00005F130100C50F010086300100A730010002000000803E00005F130100C40F010086300100A730010002000000803E00005F130100C50F010086300100A730010002000000803E00005F130100D70F010086300100A730010002000000803E000063130100C60F0100863001008C30010002000000803E000063130100D40F0100863001008C30010002000000803E000063130100C80F010086300100A730010002000000803E000063130100C90F010086300100A730010002000000803E000063130100C80F010086300100A730010002000000803E000063130100CB0F010086300100A730010002000000803E000063130100CD0F010086300100A730010002000000803E000063130100CE0F010086300100A730010002000000803E000063130100D00F010086300100A730010002000000803E000063130100C40F010086300100A730010002000000803E000063130100C50F010086300100A730010002000000803E000063130100D70F010086300100A730010002000000803E000062130100C60F0100863001008C30010002000000803E000062130100D40F0100863001008C30010002000000803E000062130100C80F010086300100A730010002000000803E000062130100C90F010086300100A730010002000000803E000062130100C80F010086300100A730010002000000803E000062130100CB0F010086300100A730010002000000803E000062130100CD0F010086300100A730010002000000803E000062130100CE0F010086300100A730010002000000803E000062130100D00F010086300100A730010002000000803E000062130100C40F010086300100A730010002000000803E000062130100C50F010086300100A730010002000000803E000062130100D70F010086300100A730010002000000803E0000";

            TableDefinition tableDefinition;
            // paramOffset and isPidBlock are filled from the table definition. Records whose value
            // at paramOffset equals paramIndex are looked at again with cntParamIdx in its place.
            int paramOffset = -1;
            bool isPidBlock = false;
            uint paramIndex = 2;
            uint cntParamIdx = 3;
            var status = QSM_RESULT.SUCCESS;

            var errMsg = "";
            bool status_singleModule = false;
            string tempErrMsg = "";

            // Table 13 only gets the payload reset. Tables 23 and 24 first go through the
            // parameter-slot clean-up.
            List<uint> tableIds = new List<uint>() { 13, 23, 24 };

            foreach (uint tableID in tableIds)
            {
                List<PrimaryIndices> primeIndices = null;

                acdbFilePro.GetPrimeIndicesList(tableID, out primeIndices);
                bool isPrimeIndexExists = (primeIndices != null) && (primeIndices.Count > 0);
                if (isPrimeIndexExists)
                {
                    foreach (PrimaryIndices pIdx in primeIndices)
                    {
                        List<SecondaryIndices> secIndices = new List<SecondaryIndices>();
                        acdbFilePro.GetSecondaryIndicesList(tableID, pIdx, out secIndices);

                        if (secIndices != null)
                        {
                            if (tableID == 23 || tableID == 24)
                            {
                                foreach (SecondaryIndices sIdx in secIndices)
                                {                                   
                                    var oldIndxs = new uint[sIdx.IdxValueList.Count];
                                    // Works on a copy, so the record's own index values are left
                                    // unchanged.
                                    sIdx.IdxValueList.CopyTo(oldIndxs, 0);

                                    // The table definition is fetched again for every record. It
                                    // gives the position of the parameter value within the index
                                    // list.
                                    sessionManager.GetTableDefinition(tableID, out tableDefinition);
                                    tableDefinition.GetIndexSequence(TABLE_INDEX.PARAM, out isPidBlock, out paramOffset);

                                    // For example, with paramOffset 1, records [x, 2, m, p] and
                                    // [x, 3, m, q] exist. The first is rewritten to [x, 3, m, p],
                                    // whose leading values [x, 3] match the second record, so [x,
                                    // 3, m, p] is removed.
                                    if (oldIndxs[paramOffset] == paramIndex)
                                    {
                                        oldIndxs[paramOffset] = cntParamIdx;
                                        foreach (SecondaryIndices item in secIndices)
                                        {
                                            var tempReplacedDataV2 = new List<uint>(item.IdxValueList);
                                            tempReplacedDataV2.RemoveRange(tempReplacedDataV2.Count - 2, 2);

                                            var tempReplacedDataV1 = new List<uint>(oldIndxs);
                                            tempReplacedDataV1.RemoveRange(tempReplacedDataV1.Count - 2, 2);

                                            if (tempReplacedDataV1.SequenceEqual(tempReplacedDataV2))
                                            {
                                                // Removal uses the rewritten index, not the matching
                                                // record's own index. It can run once per matching
                                                // record, and its result is not checked.
                                                var secIx = new SecondaryIndices(oldIndxs);
                                                acdbFilePro.RemoveCalData(tableID, pIdx, secIx);
                                            }
                                        }
                                    }
                                }
                            }
                            // Any record that contains 0x000130A5 is reset. Only those whose
                            // parameter is 0x000130A6 get the payload; others count as failures.
                            var matchSecIndices = secIndices.FindAll(sndIndx => sndIndx.IdxValueList.ToList().Contains(0x000130A5));
                            foreach (SecondaryIndices sIdx in matchSecIndices)
                            {
                                var attriIndex = sIdx.IdxValueList[sIdx.IdxValueList.Count - 1];
                                if (attriIndex == 0x000130A6)
                                {
                                    var bytes = ConverterUtils.ConvertHexStringToBytes(bytesSupportedPIDs);
                                    status = acdbFilePro.SetCalData(tableID, pIdx, sIdx, bytes, false);
                                }
                                else
                                {
                                    status = QSM_RESULT.ERROR_UNKNOWN;
                                }

                                // The first failure stops the reset for this primary index, and
                                // the next primary index continues.
                                if (status != QSM_RESULT.SUCCESS)
                                {
                                    tempErrMsg = "Failed to reset module data for BBWE";
                                    errMsg = errMsg + "Error: " + tempErrMsg + "\\par ";
                                    status_singleModule = false;
                                    break;
                                }
                                status_singleModule = true;

                            }
                        }
                    }
                }
            }

            if (status_singleModule == true)
            {
                errMsg = errMsg + "--> \\b Reset \\b0 module data for " + "BBWE";
                errMsg += "\\par ";
            }
            return errMsg;
        }

        /// <summary>
        /// This method will Replace AVC RVE Module Data 
        /// </summary>
        /// <param name="acdbFilePro"></param>
        /// <returns></returns>
        public string UpdateAVC_RVEData(IACDBFileManager acdbFilePro)
        {
            com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT result = com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS;
            string errMsg = "";
            bool modulesStatus = false;
            string tempErrMsg = "";
            UInt32 status = 0;
            ISystemDefaultDataRepository objSysDefData = new SystemDefaultDataRepositoryClass();

            uint RX_VOICE_AVC_RVE_MID = 0x00010EE4;        //RX_VOICE_AVC_RVE_MID

            // Only tables 1 and 24 are scanned. A record of RX_VOICE_AVC_RVE_MID with parameter
            // AVC_RVE is moved to AVC_RVE_V2 under the same module.
            var tableIDs = new List<uint>() { 1, 24 };
            uint paramActual = 0x00010E06; // AVC_RVE
            uint paramCopy = 0x00010E41; // AVC_RVE_V2
            foreach (uint tableID in tableIDs)
            {
                List<PrimaryIndices> primeIndices = null;
                acdbFilePro.GetPrimeIndicesList(tableID, out primeIndices);
                bool isPrimeIndexExists = (primeIndices != null) && (primeIndices.Count > 0);
                if (isPrimeIndexExists)
                {
                    foreach (PrimaryIndices pIdx in primeIndices)
                    {
                        List<SecondaryIndices> secIndices = new List<SecondaryIndices>();
                        acdbFilePro.GetSecondaryIndicesList(tableID, pIdx, out secIndices);

                        if (secIndices != null)
                        {
                            var matchSecIndices = secIndices.FindAll(sndIndx => sndIndx.IdxValueList.ToList().Contains(RX_VOICE_AVC_RVE_MID));

                            foreach (SecondaryIndices sIdx in matchSecIndices)
                            {
                                // Only the parameter slot is checked here; the module match comes
                                // from the FindAll above.
                                if ((sIdx.IdxValueList[sIdx.IdxValueList.Count - 1] == paramActual))
                                {
                                    byte[] moduleInfo;
                                    acdbFilePro.GetCalData(tableID, pIdx, sIdx, out moduleInfo);

                                    // The V2 default payload is requested for the RX direction
                                    // with version 1 and one channel, under the AVC RVE module ID.
                                    var payloadData = (byte[])objSysDefData.get_voc_system_default_data_payload(out status, paramCopy, 1, (SYSDEF_VOCPROC_SAMPLERATE)69944, SYSDEF_DIRECTION.SYSDEF_DIRECTION_RX, 0, 1,
                                                                   SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_ANY,
                                                                   SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_ANY,
                                                                   SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_MODE_ANY,
                                                                   SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_ANY,
                                                                   SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_ANY,
                                                                   0, 0, 0, 0,
                                                                   RX_VOICE_AVC_RVE_MID, 0);

                                    // A zero status or a null payload stops this primary index
                                    // with an error. At this point nothing has been removed or
                                    // written.
                                    if (status == 0 || payloadData == null)
                                    {
                                        tempErrMsg = "Failed to get default VOICE_PARAM_AVC_RVE_V2 calibration data";
                                        errMsg = errMsg + "Error: " + tempErrMsg + "\\par ";
                                        modulesStatus = false;
                                        break;
                                    }

                                    // The old bytes overwrite the default starting at byte 4, so
                                    // the first four bytes stay from the default. A 20-byte V1
                                    // record, for example, fills bytes 4 to 23. Array.Copy throws
                                    // if the payload is shorter than the V1 data plus four.
                                    System.Array.Copy(moduleInfo, 0, payloadData, 4, moduleInfo.Length);

                                    var replaceIdxValues = new List<uint>(sIdx.IdxValueList);
                                    replaceIdxValues[replaceIdxValues.Count - 1] = paramCopy;
                                    var secIdxTemp = new SecondaryIndices(replaceIdxValues.ToArray());

                                    // Removal comes before the write. A failed write is reported
                                    // as an error and the removed record is not put back.
                                    result = acdbFilePro.RemoveCalData(tableID, pIdx, sIdx);
                                    if (result != com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                                    {
                                        tempErrMsg = "Failed to replace VOICE_PARAM_AVC_RVE calibration data with VOICE_PARAM_AVC_RVE_V2 calibration data";
                                        errMsg = errMsg + "Error: " + tempErrMsg + "\\par ";
                                        modulesStatus = false;
                                        break;
                                    }

                                    result = acdbFilePro.SetCalData(tableID, pIdx, secIdxTemp, payloadData, true);
                                    if (result != com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                                    {
                                        tempErrMsg = "Failed to set VOICE_PARAM_AVC_RVE calibration data to ACDB";
                                        errMsg = errMsg + "Error: " + tempErrMsg + "\\par ";
                                        modulesStatus = false;
                                        break;
                                    }

                                    modulesStatus = true;
                                }
                            }
                        }
                    }
                }
            }
            // The update line is added only when the last attempt succeeded.
            if (modulesStatus == true)
                errMsg = errMsg + "--> Updated AVC RVE module data \\par";
            return errMsg;
        }

        /// <summary>
        /// This method will replace SMECNS_V1 with SMECNS_V2
        /// </summary>
        /// <param name="sessionManager"></param>
        /// <param name="acdbFilePro"></param>
        /// <returns></returns>
        public string ReplaceCalData_SMECNS_with_SMECNS_V2(IQACTSessionManager sessionManager, IACDBFileManager acdbFilePro)
        {
            uint TX_VOICE_SMECNS_MID     = 0x00010EE0;
            uint TX_VOICE_SMECNS_V2_MID  = 0x00010F1F;
            QSM_RESULT status            = QSM_RESULT.ERROR_UNKNOWN;
            UInt32 status_data           = 0;
            ISystemDefaultDataRepository objSysDefData = new SystemDefaultDataRepositoryClass();

            CHANNEL channel = CHANNEL.UNKNOWN;
            CHANNEL mic_channel = CHANNEL.UNKNOWN;
            SYSDEF_DEVICE_CATEGORY device_category = SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_ANY;
            // Maps the file's device category to the repository's category. Anything other than
            // handset, headset or speaker uses the "any" category.
            switch (acdbFilePro.FileInfo.DeviceCategory)
            {
                case DeviceCategoryInfo.Handset:
                    device_category = SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET;
                    break;
                case DeviceCategoryInfo.Headset:
                    device_category = SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HEADSET;
                    break;
                case DeviceCategoryInfo.Speaker:
                    device_category = SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_SPEAKER;
                    break;
                default:
                    device_category = SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_ANY;
                    break;
            }

            string errMsg = "";
            bool status_singleModule = false;
            string tempErrMsg = "";

            // Records already handled under the current primary index. A record whose use-case key
            // matches one here is skipped, so each use case is converted once. The list is cleared
            // after each primary index.
            List<SecondaryIndices> allIdxList = new List<SecondaryIndices>();

            // Tables scanned for SMECNS records. Table 1 gets defaults from the audio repository
            // call, and tables 5, 24 and 23 from the voice call.
            List<uint> tableIds = new List<uint>() { 1, 5, 24, 23 };


            foreach (uint tableID in tableIds)
            {
                SecondaryIndices SecIdx = null;
                List<PrimaryIndices> primeIndices = null;

                acdbFilePro.GetPrimeIndicesList(tableID, out primeIndices);
                bool isPrimeIndexExists = (primeIndices != null) && (primeIndices.Count > 0);
                if (isPrimeIndexExists)
                {
                    foreach (PrimaryIndices pIdx in primeIndices)
                    {
                        List<SecondaryIndices> secIndices = new List<SecondaryIndices>();
                        acdbFilePro.GetSecondaryIndicesList(tableID, pIdx, out secIndices);

                        if (secIndices != null)
                        {
                            var matchSecIndices = secIndices.FindAll(sndIndx => sndIndx.IdxValueList.ToList().Contains(TX_VOICE_SMECNS_MID));

                            foreach (SecondaryIndices sIdx in matchSecIndices)
                            {
                                var skipRecord = false;

                                // The first record is always taken. Later ones are compared with
                                // every stored record by their leading values.
                                if (allIdxList.Count == 0)
                                {
                                    allIdxList.Add(sIdx);
                                }
                                else
                                {
                                    foreach (SecondaryIndices item in allIdxList)
                                    {
                                        var tepIdxs1 = new List<uint>(item.IdxValueList);
                                        tepIdxs1.RemoveRange(tepIdxs1.Count - 2, 2);
                                        var tepIdxs2 = new List<uint>(sIdx.IdxValueList);
                                        tepIdxs2.RemoveRange(tepIdxs2.Count - 2, 2);
                                        if (tepIdxs1.SequenceEqual(tepIdxs2))
                                        {
                                            skipRecord = true;
                                            break;
                                        }
                                    }
                                    if (skipRecord)
                                    {
                                        continue;
                                    }
                                    allIdxList.Add(sIdx);
                                }

                                // The SMECNS V2 parameters written for one V1 use case, whatever
                                // V1 parameter the matched record carries. Versions come from
                                // SMECNS_V2_PID_VERSIONS.
                                var new_PIDS = new List<uint>() { 0x00010EAB,
                                                                  0x00010E82,
                                                                  0x00010E62,
                                                                  0x00010E61,
                                                                  0x00010E63,
                                                                  0x00010E00 };
                                List<uint> modifiedSecIdxValues = new List<uint>(sIdx.IdxValueList);
                                SYSDEF_VOCPROC_SAMPLERATE sample_rate = SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOCPROC_SAMPLERATE_8K;
                                SYSDEF_SAMPLERATE rx_sample_rate = SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_ANY;
                                uint MI = 0;
                                uint NI = 0;
                                // Reads values from fixed index positions per table. Table 1 takes
                                // its RX sample rate from the first value, table 24 takes MI from
                                // position 4, and table 23 takes MI from position 5 and NI from
                                // position 6.
                                switch (tableID)
                                {
                                    case 1:
                                        rx_sample_rate = (SYSDEF_SAMPLERATE)modifiedSecIdxValues[0];
                                        break;
                                    case 24:
                                        MI = modifiedSecIdxValues[4];
                                        break;
                                    case 23:
                                        MI = modifiedSecIdxValues[5];
                                        NI = modifiedSecIdxValues[6];
                                        break;

                                    default:
                                        break;
                                }

                                // MI of 1, 6 or 0xD gives 8K. MI of 0xF gives 8K when NI is 1 and
                                // 16K otherwise. Any other MI gives 16K, so tables 1 and 5, which
                                // leave MI at 0, get 16K, and so does table 23 with MI 0xF and NI
                                // 2.
                                if ((MI == 1) || (MI == 6) || (MI == 0xD))
                                {
                                    sample_rate = SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOCPROC_SAMPLERATE_8K;
                                }
                                else if (MI == 0xF)
                                {
                                    if (NI == 1)
                                    {
                                        sample_rate = SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOCPROC_SAMPLERATE_8K;
                                    }
                                    else
                                    {
                                        sample_rate = SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOCPROC_SAMPLERATE_16K;
                                    }
                                }
                                else
                                {
                                    sample_rate = SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOCPROC_SAMPLERATE_16K;
                                }

                                object infoData = null;
                                uint[] calData = new uint[0];

                                // One default payload per new parameter is fetched and written.
                                // The first failure skips the remaining parameters of this record,
                                // but the next record is still processed.
                                for (var u = 0; u < new_PIDS.Count; u++)
                                {
                                    byte[] parameterData;
                                    switch (tableID)
                                    {
                                        case 1:
                                            // Table 1 defaults come from the audio repository with
                                            // a fixed app type and the RX sample rate read above.
                                            // The channel is passed as 0 because channel stays
                                            // UNKNOWN.
                                            infoData = objSysDefData.get_aud_system_default_data_payload(out status_data, new_PIDS[u], SMECNS_V2_PID_VERSIONS(new_PIDS[u]), SYSDEF_DIRECTION.SYSDEF_DIRECTION_TX, (uint)channel, device_category,
                                                                                                          SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_MODE_ANY,
                                                                                                          (SYSDEF_APPTYPE)0x00011130, rx_sample_rate, 0, 0, TX_VOICE_SMECNS_V2_MID, 0, ref calData);
                                            break;
                                        case 5:
                                        case 24:
                                        case 23:
                                            // Voice tables use the sample rate chosen above, and
                                            // channel and mic channel are both passed as 0.
                                            infoData = objSysDefData.get_voc_system_default_data_payload(out status_data, new_PIDS[u], SMECNS_V2_PID_VERSIONS(new_PIDS[u]), sample_rate, SYSDEF_DIRECTION.SYSDEF_DIRECTION_TX, (uint)channel, (uint)mic_channel, device_category,
                                                                                                          SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_ANY,
                                                                                                          SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_MODE_ANY,
                                                                                                          SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_ANY, SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_ANY,
                                                                                                          0, 0, 0, 0, TX_VOICE_SMECNS_V2_MID, 0);
                                            break;
                                        default:
                                            break;
                                    }

                                    if (status_data > 0)
                                    {
                                        List<uint> tempIdx = new List<uint>(sIdx.IdxValueList);
                                        // The record is written under the V2 module with the new
                                        // parameter in the last slot. For example, [...,
                                        // 0x00010EE0, p] becomes [..., 0x00010F1F, 0x00010E82].
                                        tempIdx[tempIdx.Count - 2] = TX_VOICE_SMECNS_V2_MID;
                                        tempIdx[tempIdx.Count - 1] = new_PIDS[u];
                                        SecIdx = new SecondaryIndices(tempIdx.ToArray());
                                        parameterData = (byte[])infoData;
                                        status = acdbFilePro.SetCalData(tableID, pIdx, SecIdx, parameterData, true);
                                    }
                                    else
                                    {
                                        status = QSM_RESULT.ERROR_UNKNOWN;
                                    }

                                    if (status != QSM_RESULT.SUCCESS)
                                    {
                                        tempErrMsg = "Failed to get/set data for TableID:MID:PID" + tableID + ":" + TX_VOICE_SMECNS_V2_MID.ToString("X8") + ":" + new_PIDS[u].ToString("X8");
                                        errMsg += "Error: " + tempErrMsg + "\\par ";
                                        status_singleModule = false;
                                        break;
                                    }
                                    status_singleModule = true;
                                }
                            }

                            allIdxList.Clear();
                            // For tables 24 and 23, the vocoder map entry moves from the V1 to the
                            // V2 module after each primary index, whatever the write results were.
                            if (tableID == 24 || tableID == 23)
                            {
                                UpdateVocoderModuleMap(acdbFilePro, pIdx, TX_VOICE_SMECNS_MID, TX_VOICE_SMECNS_V2_MID, VOCODER_MAP_OPERATIONS.REPLACE);
                            }
                        }
                    }
                }
            }

            // The V1 records stay until RemoveModulesFromTables deletes them as
            // VOICE_MODULE_SMECNS through m_MIDDictRemove.
            if (status_singleModule == true)
            {
                errMsg = errMsg + "--> \\b Replaced \\b0 module data for " + "SMECNS V1" + " with SMECNS V2";
                errMsg += "\\par ";
            }

            return errMsg;
        }

        /// <summary>
        /// Version passed to the default-data repository for a SMECNS V2 parameter: 2 for
        /// 0x00010E61 and 0 for every other ID.
        /// </summary>
        private UInt32 SMECNS_V2_PID_VERSIONS(UInt32 pid)
        {
            UInt32 version = 0;
            switch (pid)
            {
                case 0x00010E61:
                    version = 2;
                    break;
            }
            return version;
        }

        /// <summary>
        /// Reads one primary index's vocoder module map, applies one operation and writes the map
        /// back. REPLACE example: {0x00010EE6: T} becomes {0x00010F23: T}. If 0x00010F23 is already
        /// present, it keeps its own entry and 0x00010EE6 is just dropped. The map is written even
        /// when nothing changed, and ERROR_UNKNOWN is returned when no map was read.
        /// </summary>
        public QSM_RESULT UpdateVocoderModuleMap(IACDBFileManager acdbFilePro, PrimaryIndices primeIndxs, uint moduleID1, UInt32 moduleID12 = 0, VOCODER_MAP_OPERATIONS vcOp = VOCODER_MAP_OPERATIONS.REPLACE)
        {
            QSM_RESULT status = QSM_RESULT.ERROR_UNKNOWN;
            Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> vocMap = null;

            // The map arrives through ref. A null map means nothing is changed or written.
            acdbFilePro.GetVocoderModuleMap(primeIndxs, ref vocMap);

            if (vocMap != null)
            {
                VOCODER_MODULE_TYPE_DIRECTION temp_vocType;
                switch (vcOp)
                {
                    case VOCODER_MAP_OPERATIONS.ADD:
                        if (!vocMap.ContainsKey(moduleID1) && vocMap.ContainsKey(moduleID12))
                        {
                            // ADD copies the map entry of moduleID12 under moduleID1. Nothing is
                            // added when moduleID12 is not in the map.
                            temp_vocType = vocMap[moduleID12];
                            vocMap.Add(moduleID1, temp_vocType);
                        }
                        break;
                    case VOCODER_MAP_OPERATIONS.REPLACE:
                        if (vocMap.ContainsKey(moduleID1))
                        {
                            temp_vocType = vocMap[moduleID1];
                            if (!vocMap.ContainsKey(moduleID12))
                            {
                                vocMap.Add(moduleID12, temp_vocType);
                            }
                            vocMap.Remove(moduleID1);
                        }
                        break;
                    case VOCODER_MAP_OPERATIONS.REMOVE:
                        // REMOVE ignores moduleID12, and removing an ID that is not present does
                        // nothing.
                        vocMap.Remove(moduleID1);
                        break;
                }
                // The write's result becomes the return value.
                status = acdbFilePro.SetVocoderModuleMap(primeIndxs, vocMap);
            }
            return status;
        }
        #endregion

        #region " Add Data for WV1 Module "
        /// <summary>
        /// This method will add required default data for WV1 in case of RxVoiceApp selection
        /// </summary>
        /// <param name="acdbFilePro"></param>
        /// <returns></returns>
        public string AddCalData_WV1(IACDBFileManager acdbFilePro)
        {
            ISystemDefaultDataRepository objSysDefData = new SystemDefaultDataRepositoryClass();
            UInt32 status = 0;
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            string errMsg = "";
            bool status_singleModule = false;
            string tempErrMsg = "";
            // Reverses the WideVoice step. For records of module 0x00010F1A in tables 5, 24 and
            // 23, it writes matching records under module 0x00010EE2.
            List<uint> tableIds = new List<uint>() { 5, 24, 23 };

            foreach (uint tableID in tableIds)
            {
                SecondaryIndices secIdx = null;
                List<PrimaryIndices> primeIndices = null;
                acdbFilePro.GetPrimeIndicesList(tableID, out primeIndices);
                bool isPrimeIndexExists = (primeIndices != null) && (primeIndices.Count > 0);
                if (isPrimeIndexExists)
                {
                    foreach (PrimaryIndices pIdx in primeIndices)
                    {
                        List<SecondaryIndices> secIndices = new List<SecondaryIndices>();
                        acdbFilePro.GetSecondaryIndicesList(tableID, pIdx, out secIndices);

                        if (secIndices != null)
                        {
                            // Matches any index holding 0x00010F1A in any position.
                            var matchSecIndices = secIndices.FindAll(sndIndx => sndIndx.IdxValueList.ToList().Contains(0x00010F1A));

                            foreach (SecondaryIndices sIdx in matchSecIndices)
                            {
                                List<uint> replaceIdxValues = new List<uint>(sIdx.IdxValueList);
                                replaceIdxValues[replaceIdxValues.Count - 2] = 0x00010EE2;

                                secIdx = null;
                                // 0x00010E00 is copied unchanged. 0x00010E42 becomes 0x00010E04
                                // with a legacy default payload. Any other parameter counts as a
                                // failure and stops this primary index.
                                switch (sIdx.IdxValueList[sIdx.IdxValueList.Count - 1])
                                {
                                    case 0x00010E00:
                                        replaceIdxValues[replaceIdxValues.Count - 1] = 0x00010E00;
                                        secIdx = new SecondaryIndices(replaceIdxValues.ToArray());
                                        byte[] moduleInfo = null;
                                        acdbFilePro.GetCalData(tableID, pIdx, sIdx, out moduleInfo);
                                        result = acdbFilePro.SetCalData(tableID, pIdx, secIdx, moduleInfo, true);
                                        break;

                                    case 0x00010E42: 
                                        replaceIdxValues[replaceIdxValues.Count - 1] = 0x00010E04;
                                        secIdx = new SecondaryIndices(replaceIdxValues.ToArray());
                                        // Legacy default for parameter 0x00010E04 at version 0. A
                                        // zero status counts as failure, and nothing is written.
                                        var payLoad = (byte[])objSysDefData.get_legacy_system_default_data_payload(out status, 0x00010E04, 0);
                                        if (status > 0)
                                        {
                                            result = acdbFilePro.SetCalData(tableID, pIdx, secIdx, payLoad, true);
                                        }
                                        else
                                        {
                                            result = QSM_RESULT.ERROR_UNKNOWN;
                                        }
                                        break;
                                    default:
                                        result = QSM_RESULT.ERROR_UNKNOWN;
                                        break;
                                }

                                if (result != QSM_RESULT.SUCCESS)
                                {
                                    tempErrMsg = "Failed to add module data for RX_VOICE_WV";
                                    errMsg = errMsg + "Error: " + tempErrMsg + "\\par ";
                                    status_singleModule = false;
                                    break;
                                }
                                status_singleModule = true;
                            }
                            if (tableID == 24 || tableID == 23)
                            {
                                // ADD keeps the 0x00010F1A entry, so afterwards both module IDs
                                // map to the same entry. Nothing changes if 0x00010EE2 is already
                                // in the map.
                                UpdateVocoderModuleMap(acdbFilePro, pIdx, 0x00010EE2, 0x00010F1A, VOCODER_MAP_OPERATIONS.ADD);
                            }
                        }
                    }
                }
            }

            if (status_singleModule == true)
            {
                errMsg = errMsg + "--> \\b Added \\b0 module data for WideVoice V1";
                errMsg += "\\par ";
            }
            return errMsg;
        }

        /// <summary>
        /// Rebuilds topology 0x00010F8B (VOICE_RX_Default_V3) in the workspace from the inline
        /// definition. It then deprecates 0x00010EE2 and 0x00010F20, the two blocks that the
        /// definition marks deprecated. None of the session manager results are checked.
        /// </summary>
        public void UpdateVoiceRxDefaultV3_WithWV_V1(IQACTSessionManager sessionManager)
        {
            Dictionary<uint, uint> tagIdRemove = new Dictionary<uint, uint>();
            tagIdRemove.Add(0x00010F8B, 0x00000000);
            // The existing topology is removed first, and the definition is then added again under
            // the VOICE_COPP_RX area.
            sessionManager.RemoveTopology(tagIdRemove);
            // The definition lists 15 blocks, including FNS V2, WV V2 and MBDRC_V2, the V2 modules
            // written into the ACDB data earlier in the conversion.
            var blockDefinitions = "<TOPOLOGY name=\"VOICE_RX_Default_V3\" ID=\"0x00010F8B\" type=\"RX\" version=\"2\"><Block name=\"RX GAIN\" ID=\"0x00010F20\" deprecated=\"true\" /><Block name=\"RX VOICE FNS V2\" ID=\"0x00010F24\" dynamicModule=\"true\" /><Block name=\"RX VOICE WV V2\" ID=\"0x00010F1A\" /><Block name=\"RX VOICE WV\" ID=\"0x00010EE2\" deprecated=\"true\" /><Block name=\"RX VOICE AIG\" ID=\"0x00010EFF\" gain_dependant=\"Yes\" inBasicView=\"true\" /><Block name=\"RX VOICE DRC\" ID=\"0x00010EF2\" gain_dependant=\"Yes\" inBasicView=\"true\" /><Block name=\"RX VOICE FIR\" ID=\"0x00010EEA\" gain_dependant=\"Yes\" /><Block name=\"RX VOICE IIR\" ID=\"0x00010EE8\" gain_dependant=\"Yes\" inBasicView=\"true\" /><Block name=\"RX VOICE VOL\" ID=\"0x00010EF5\" gain_dependant=\"Yes\" inBasicView=\"true\" /><Block name=\"RX VOICE AVC RVE\" ID=\"0x00010EE4\" /><Block name=\"RX VOICE DEC GAIN\" ID=\"0x00010EFA\" inBasicView=\"true\" /><Block name=\"RX VOICE PBE\" ID=\"0x00010EE5\" /><Block name=\"RX VOICE HPF\" ID=\"0x00010F12\" /><Block name=\"RX VOICE MBDRC_V2\" ID=\"0x00010F23\" dynamicModule=\"true\" /><Block name=\"RX VOICE SPKR GAIN\" ID=\"0x00010EF9\" inBasicView=\"true\" /></TOPOLOGY> ";

            var doc = new XmlDocument();
            doc.LoadXml(blockDefinitions);

            // FirstChild is the TOPOLOGY element, since the string has no XML declaration before
            // it.
            var startNode = doc.FirstChild;
            sessionManager.AddNewTopology(startNode, AREA.VOICE_COPP_RX);

            sessionManager.DeprecateModule(DSP_TYPE.ADSP, 0x00010EE2);
            sessionManager.DeprecateModule(DSP_TYPE.ADSP, 0x00010F20);
        }

        #endregion
        /// <summary>
        /// Channel counts passed to the default-data repository as plain numbers. Only UNKNOWN (0)
        /// is used in this class.
        /// </summary>
        private enum CHANNEL
        {
            UNKNOWN = 0,
            SINGLE = 1,
            DUAL = 2,
            QUAD = 4
        }
        #endregion
    }
}
