/*
 * Converts calibration databases from version 9.0.5 to 9.0.6, and acts only when the software
 * package name contains MSM8998 or APQ8009. ConvertVers reads the package name from the first
 * loaded file. For every global file it runs updateFluence_v6_to_v7 over four tables. That chain
 * rewrites stored payloads for five parameter ids from repository defaults, with the old bytes
 * laid over them, and adds LSP, FLEC and FSTV entries beside existing module entries. Afterwards
 * module versions are raised in the session manager, every file is stamped with the new version,
 * and an RTF-style summary is appended.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using QACTSessionManagerNS = com.obviro.mm.avt.qact.QACTSessionManagerNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    /// <summary>
    /// Converter for one version step. FromVersion, ToVersion, ConversionSummary and
    /// GenerateSummary are not declared in this non-partial class, so they come from the
    /// ACDBConverter base. Every payload helper is static and takes the session manager, one file
    /// manager and one table id. The helpers share no fields, so the only state that passes from
    /// one call to the next is what each call writes into the file.
    /// </summary>
    class Convert_9_0_5_to_9_0_6 : ACDBConverter
    {
        // Ids of the four tables whose Fluence payloads are regenerated. No file of the project
        // holds them; they were chosen for this project, after the table ids in ConversionConstants.
        private const uint Audio = 0x00000046;
        private const uint Voice = 0x00000047;
        private const uint LSM = 0x00000048;
        private const uint ULP = 0x00000049;


        /// <summary>
        /// Module ids. The add_ methods compare them with the value before last in a secondary
        /// index list. LSP and FSTV entries are derived only from MID_FLUENCE_PROV2 entries, and
        /// FLEC entries from any of these five. The same five ids appear in the module version list
        /// at the end of ConvertVers.
        /// </summary>
        const int MID_FLUENCE_PROV2 = 0x00010F17;
        const int MID_DM_FV5_BROADSIDE = 0x00010F18;
        const int MID_FV5ECNS_DM = 0x00010F0A;
        const int MID_FV5ECNS_SM = 0x00010F09;

        const int MID_SMECNS_V2 = 0x00010F1F;
        /// <summary>
        /// Parameter ids. The update_ methods compare them with the last value of a secondary index
        /// list, and the add_ methods write them into that position. versionUpdate maps each one to
        /// the version sent to the repository.
        /// </summary>
        const int PID_FV5ECNS = 0x00010E26;

        const int PID_FPECNS = 0x00010E1C;

        const int PID_FLUENCE_EC = 0x00010E35;

        const int PID_SMECNS_V2_EC = 0x00010E61;
        const int PID_FLUENCE_NS_SPK = 0x00010E36;

        const int PID_FLUENCE_LSP = 0x00010EAA;
        const int PID_FLUENCE_FLEC = 0x00010EAB;
        const int PID_FSTV = 0x00010EA9;
        const int PID_MUT_DET = 0x00010E82;
        /// <summary>
        /// Channel counts reach the repository as their numeric value through a UInt32 cast. SINGLE
        /// arrives as 1, DUAL as 2 and QUAD as 4. UNKNOWN arrives as 0 whenever a device category
        /// falls through to a case that sets no channel.
        /// </summary>
        enum CHANNEL
        {
            UNKNOWN = 0,
            SINGLE = 1,
            DUAL = 2,
            QUAD = 4,
        }
        /// <summary>
        /// Both the source 9.0.5 and the target 9.0.6 are filled in before the base GenerateSummary
        /// call. ConvertVers copies these same ToVersion numbers into the version info it stamps on
        /// each file.
        /// </summary>
        public Convert_9_0_5_to_9_0_6()
        {
            FromVersion.Major = 9;
            FromVersion.Minor = 0;
            FromVersion.Revision = 5;
            ToVersion.Major = 9;
            ToVersion.Minor = 0;
            ToVersion.Revision = 6;

            GenerateSummary();
        }

        /// <summary>
        /// Returns false when no file is loaded, or when any payload step fails for a global file.
        /// A failure returns at once, so that file and any later ones keep their old version info,
        /// and the module version block at the end never runs. Package names containing neither
        /// MSM8998 nor APQ8009 skip both blocks and return true with nothing changed and nothing
        /// summarised.
        /// </summary>
        public override bool ConvertVers(QACTSessionManagerNS.IQACTSessionManager sessionManager)
        {
            bool ret = true;
            List<QACTSessionManagerNS.ACDBFileManagerNS.IACDBFileManager> acdbFiles = null;
            // The list arrives through an out argument. Its first entry supplies the package name,
            // codec name and CPL info used for every file.
            sessionManager.GetACDBFileManagers(out acdbFiles);

            // version and avi stay null unless a file exists. Both are read only inside the
            // package test, which the empty case never reaches because it returns first.
            String SWPName = "";
            QACTSessionManagerNS.ACDBFileManagerNS.AcdbVersionInfo version = null;
            QACTSessionManagerNS.ACDBFileManagerNS.IACDBVersionInfo avi = null;


            if (acdbFiles.Count > 0)
            {
                // Only the first file's version info is read, so all files end up carrying its
                // codec name and CPL info, whatever each held before.
                avi = acdbFiles[0].FileInfo.VersionInfo;
                SWPName = avi.SWPName;

                // Only the exact name APQ8009.LE.1.0 is renamed, because Equals is used and not a
                // prefix test. The new version info written to every file then carries
                // APQ8009.LE.1.0.1, and the APQ8009 tests below still match.
                if (SWPName.Equals("APQ8009.LE.1.0"))
                    SWPName = "APQ8009.LE.1.0.1";
            }
            else
            {
                // Summary text uses RTF control words, where \par ends a paragraph. With no input
                // file, this note is the only change: no table, module or version is touched.
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }


            // Both tests use Contains, so the family name may sit anywhere in the package string.
            // For example, APQ8009.LE.1.0.1 matches the APQ8009 test.
            if (SWPName.Contains("MSM8998") || SWPName.Contains("APQ8009"))
            {
                // For each file the four tables are visited in this order. Each table runs the
                // full chain of eight payload steps before the next table starts.
                List<uint> tableList = new List<uint> { Audio, Voice, LSM, ULP };
                // One version object is shared by all files. It holds the renamed package name,
                // the 9.0.6 numbers from ToVersion, and the codec and CPL info of the first file.
                version = new QACTSessionManagerNS.ACDBFileManagerNS.AcdbVersionInfo(SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, avi.CodecName, avi.CplInfo);

                // Files are handled one at a time: first the four tables, then the APQ8009 extras,
                // then the version stamp. A failure in the tables of one file therefore leaves
                // every later file unconverted and unstamped.
                foreach (QACTSessionManagerNS.ACDBFileManagerNS.IACDBFileManager acdbFilePro in acdbFiles)
                {
                    foreach (uint tableID in tableList)
                    {
                        // Payload changes apply only to files in the GLOBAL category. Other files
                        // still pass through this loop and receive the new version info further
                        // down.
                        if (acdbFilePro.FileInfo.FileType == QACTSessionManagerNS.ACDBFileManagerNS.FILE_CATEGORY.GLOBAL)
                        {
                            ret = updateFluence_v6_to_v7(sessionManager, acdbFilePro, tableID);
                        }

                        // For a non-global file ret keeps its previous value, which is true at
                        // this point, so the check trips only after a failed chain. Returning here
                        // skips SetSoftwareVersionInfo for the current file and for every file
                        // after it.
                        if (ret == false)
                        {
                            return false;
                        }
                    }
                    // For APQ8009 packages each global file also gets the AUDIOSPHERE block passed
                    // to UpdateModuleVersion, followed by the static AudioSphereInterfaceUpdates
                    // of the 9.0.4-to-9.0.5 converter, whose returned text is appended to the
                    // summary. Both steps run once per global file, so several global files repeat
                    // the module update.
                    if (SWPName.Contains("APQ8009") && acdbFilePro.FileInfo.FileType == QACTSessionManagerNS.ACDBFileManagerNS.FILE_CATEGORY.GLOBAL)
                    {
                        QACTSessionManagerNS.QSMResult res = new QACTSessionManagerNS.QSMResult();
                        XmlDocument Audiosphere = new XmlDocument();
                        // A one-block list. Its ID attribute is parsed to a number by
                        // ConverterUtils.ConvertIDStrToUInt32, and the whole Block node is passed
                        // along with that number.
                        Audiosphere.LoadXml("<BLOCK_LIST><Block name=\"AUDIOSPHERE\" ID=\"0x00010916\" version=\"1\" type=\"RX\" /></BLOCK_LIST>");
                        // The document has no XML declaration, so FirstChild is the BLOCK_LIST
                        // element. Enumerating that element yields its child nodes, which here is
                        // the single Block.
                        foreach (XmlNode Modules in Audiosphere.FirstChild)
                        {
                             // The last argument is false here, while the Fluence module list
                             // below passes true. The result of this call is not kept.
                             sessionManager.UpdateModuleVersion(obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(Modules.Attributes["ID"].Value), Modules, false);
                        }
                        ConversionSummary += Convert_9_0_4_to_9_0_5.AudioSphereInterfaceUpdates(acdbFilePro);
                    }
                    // Runs for every file, global or not, once that file's tables have been
                    // handled. For a global file the stamp is applied only after all four tables
                    // returned true.
                    acdbFilePro.SetSoftwareVersionInfo(version);
                }
                // The fixed PID table is appended once per conversion, after all files, and does
                // not depend on whether any entry was found.
                ConversionSummary += conversionSummary();
            }

            // Repeats the package test. This block runs only after every file has been stamped,
            // because any failure above has already returned.
            if ((SWPName.Contains("MSM8998") || SWPName.Contains("APQ8009")))
            {
                QACTSessionManagerNS.QSMResult res = new QACTSessionManagerNS.QSMResult();
                XmlDocument Fluencev2moduleList = new XmlDocument();
                // Each Block gives a module name, a hex ID and a version. The five IDs equal
                // MID_FV5ECNS_SM, MID_FV5ECNS_DM, MID_FLUENCE_PROV2, MID_DM_FV5_BROADSIDE and
                // MID_SMECNS_V2, the same modules add_FLUENCE_FLEC_Payload filters on.
                Fluencev2moduleList.LoadXml("<BLOCK_LIST><Block name=\"TX_VOICE_FV5ECNS_SM\" ID=\"0x00010F09\" version=\"8\" type=\"TX\" /><Block name=\"TX_VOICE_FV5ECNS_DM\" ID=\"0x00010F0A\" version=\"9\" type=\"TX\" /><Block name=\"TX_VOICE_FLUENCE_PROV2\" ID=\"0x00010F17\" version=\"6\" type=\"TX\" /><Block name=\"TX_VOICE_DM_FV5_BROADSIDE\" ID=\"0x00010F18\" version=\"5\" type=\"TX\" /><Block name=\"TX_VOICE_SMECNS_V2\" ID=\"0x00010F1F\" version=\"3\" type=\"TX\" /></BLOCK_LIST>");
                // Walks the Block elements under BLOCK_LIST through ChildNodes. The AUDIOSPHERE
                // loop reaches the same kind of children by enumerating the element itself.
                foreach (XmlNode updateModule in Fluencev2moduleList.FirstChild.ChildNodes)
                {
                    // res is overwritten on each pass. After the loop it holds the result for the
                    // last block, TX_VOICE_SMECNS_V2, and that result alone decides whether the
                    // summary line below is added. This block never changes the value returned.
                    res = sessionManager.UpdateModuleVersion(obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(updateModule.Attributes["ID"].Value), updateModule, true);
                }
                if (res.Code == QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                {
                    // \b and \b0 switch bold on and off. An extra \par follows, which leaves an
                    // empty paragraph after the line.
                    string updatedModules = "-->\\b Updated Fluence/Fluence Pro and SMECNS Modules \\b0 \\par ";
                    ConversionSummary += updatedModules;
                    ConversionSummary += "\\par ";
                }
            }
            // ret is true here. Every false from the payload chain has already returned, and the
            // other paths never set it to false.
            return ret;
        }
        /// <summary>
        /// Builds a fixed table of parameter names and version steps, independent of the files,
        /// writes it to the console and returns it for ConvertVers to append. The heading is set in
        /// bold, and each row starts with \par.
        /// </summary>
        public static string conversionSummary()
        {

            string strSummary = "";

            strSummary += "\\b The following Fluence and SMECNs PIDs have been updated/added:\\b0 \\par";

            // {0,-20} left-aligns and pads each field to 20 characters. For example, "v6 --> v7"
            // has 9 characters and gets 11 trailing spaces, so the parameter name lines up under
            // the Parameter heading.
            strSummary += "\\par " + string.Format("{0,-20} {1,-20}", "Version", "Parameter");
            // The version steps in these rows agree with versionUpdate for the parameters it
            // names: 7 for FV5ECNS and FPECNS, 3 for FLUENCE_EC, 2 for SMECNS_V2 and the NS_SPK
            // parameter, and 0 for LSP and FLEC.
            strSummary += "\\par " + string.Format("{0,-20} {1,-20}", "v6 --> v7", "FV5ECNS");
            strSummary += "\\par " + string.Format("{0,-20} {1,-20}", "v6 --> v7", "FPECNS");
            strSummary += "\\par " + string.Format("{0,-20} {1,-20}", "v2 --> v3", "FLUENCE_EC");
            strSummary += "\\par " + string.Format("{0,-20} {1,-20}", "v1 --> v2", "SMECNS_V2");
            strSummary += "\\par " + string.Format("{0,-20} {1,-20}", "v1 --> v2", "FLUENCE_NS_SKP");
            strSummary += "\\par " + string.Format("{0,-20} {1,-20}", "v1 --> v2", "NS_SPK_STATE");
            strSummary += "\\par " + string.Format("{0,-20} {1,-20}", "v0 ", "FLUENCE_FLEC");
            strSummary += "\\par " + string.Format("{0,-20} {1,-20}", "v0 ", "FLUENCE_FLEC_STATE");
            strSummary += "\\par " + string.Format("{0,-20} {1,-20}", "v0 ", "LSP");
            strSummary += "\\par " + string.Format("{0,-20} {1,-20}", "N/A ", "FSTV");
            // The table is printed to the console on every call, in addition to being returned.
            System.Console.Write(strSummary);
            return strSummary;
        }

        /// <summary>
        /// Runs eight steps for one file and one table in a fixed order. The first five rewrite
        /// existing parameter payloads, then LSP, FLEC and FSTV entries are added. The first step
        /// that returns false stops the chain and passes false back to ConvertVers. Writes already
        /// made by earlier steps, or by the failing step before it failed, stay in the file. Every
        /// step returns true when a table has no primary keys.
        /// </summary>
        public static bool updateFluence_v6_to_v7(QACTSessionManagerNS.IQACTSessionManager sessionManager, QACTSessionManagerNS.ACDBFileManagerNS.IACDBFileManager acdbFilePro, uint tableID)
        {
            bool ret = false;
            ret = update_FV5ECNS_Payload(sessionManager, acdbFilePro, tableID);
            if (ret == false)
            {
                return false;
            }
            ret = update_FPECNS_Payload(sessionManager, acdbFilePro, tableID);
            if (ret == false)
            {
                return false;
            }
            ret = update_FLUENCE_EC_Payload(sessionManager, acdbFilePro, tableID);
            if (ret == false)
            {
                return false;
            }
            ret = update_SMECNS_V2_EC_Payload(sessionManager, acdbFilePro, tableID);
            if (ret == false)
            {
                return false;
            }
            ret = update_FLUENCE_NS_SPK_Payload(sessionManager, acdbFilePro, tableID);
            if (ret == false)
            {
                return false;
            }
            // The add steps come after the five rewrites. Their keys are derived from the index
            // lists of existing entries, which the rewrites leave unchanged because they write
            // under the same keys.
            ret = add_FLUENCE_LSP_Payload(sessionManager, acdbFilePro, tableID);
            if (ret == false)
            {
                return false;
            }
            ret = add_FLUENCE_FLEC_Payload(sessionManager, acdbFilePro, tableID);
            if (ret == false)
            {
                return false;
            }
            ret = add_FSTV_Payload(sessionManager, acdbFilePro, tableID);
            if (ret == false)
            {
                return false;
            }
            // Reached only when all eight steps returned true, so ret is true here.
            return ret;
        }

        /// <summary>
        /// Maps a parameter id to the version sent to the repository. FLUENCE_EC gives 3,
        /// FLUENCE_NS_SPK and SMECNS_V2_EC give 2, and FPECNS and FV5ECNS give 7. Any other id
        /// falls to the default and gives 0, which includes FLUENCE_LSP, FLUENCE_FLEC and FSTV.
        /// </summary>
        public static void versionUpdate(int pid, out uint version)
        {
            switch (pid)
            {
                case PID_FLUENCE_EC:
                    {
                        version = 3;
                        break;
                    }
                case PID_FLUENCE_NS_SPK:
                case PID_SMECNS_V2_EC:
                    {
                        version = 2;
                        break;
                    }
                case PID_FPECNS:
                case PID_FV5ECNS:
                    {
                        version = 7;
                        break;
                    }
                default:
                    {
                        version = 0;
                        break;
                    }
            }
        }


        /// <summary>
        /// Replaces each FV5ECNS payload in one table with a version 7 repository default, keeping
        /// the stored bytes over the default from offset 4 onward. The device category picks the
        /// transmit device and sets both channel counts to SINGLE for Handset, DUALMIC_HANDSET and
        /// Headset. Returns false on the first failed write, and true otherwise, including when the
        /// table has no primary keys.
        /// </summary>
        public static bool update_FV5ECNS_Payload(QACTSessionManagerNS.IQACTSessionManager sessionManager, QACTSessionManagerNS.ACDBFileManagerNS.IACDBFileManager acdbFilePro, uint tableID)
        {
            SystemDefaultDataUtilityInterOp.ISystemDefaultDataRepository sddRepo = null;
            UInt32 payloadSize = 0;

            // A new repository instance is made on every call. It is used only through the two
            // default-payload getters further down.
            sddRepo = new SystemDefaultDataUtilityInterOp.SystemDefaultDataRepositoryClass();

            SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE sysRxSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_BEGIN;
            SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE sysTxSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_BEGIN;
            // direction is never reassigned, so every request in this method asks for
            // SYSDEF_DIRECTION_BEGIN.
            SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION direction = SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_BEGIN;
            CHANNEL rxChannel = CHANNEL.UNKNOWN;
            CHANNEL txChannel = CHANNEL.UNKNOWN;
            SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY rxDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_BEGIN;
            SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY txDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_BEGIN;
            switch (acdbFilePro.FileInfo.DeviceCategory)
            {
                case ResourcesLibrary.DeviceCategoryInfo.Handset:
                    {
                        txDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET;
                        rxChannel = CHANNEL.SINGLE;
                        txChannel = CHANNEL.SINGLE;
                        break;
                    }
                case ResourcesLibrary.DeviceCategoryInfo.DUALMIC_HANDSET:
                    {
                        txDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET_DUAL_MIC;
                        rxChannel = CHANNEL.SINGLE;
                        txChannel = CHANNEL.SINGLE;
                        break;
                    }
                case ResourcesLibrary.DeviceCategoryInfo.Headset:
                    {
                        txDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HEADSET;
                        rxChannel = CHANNEL.SINGLE;
                        txChannel = CHANNEL.SINGLE;
                        break;
                    }
                // Any other category, DUALMIC_HEADSET included, keeps both channels at UNKNOWN, so
                // 0 reaches the repository. rxDevice is never assigned in this method and stays at
                // BEGIN for all files.
                default:
                    {
                        txDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_BEGIN;
                        break;
                    }
            }

            bool infoAvail = true;
            List<QACTSessionManagerNS.ACDBFileManagerNS.PrimaryIndices> primaryKeys;
            // An empty key list marks the table as having nothing to convert. The method then
            // returns true without calling the repository.
            acdbFilePro.GetPrimeIndicesList(tableID, out primaryKeys);
            if (primaryKeys != null && primaryKeys.Count == 0)
            {
                infoAvail = false;
            }

            List<QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices> secondaryKeys = null;
            if (infoAvail)
            {
                QACTSessionManagerNS.QSM_RESULT res = QACTSessionManagerNS.QSM_RESULT.SUCCESS;

                foreach (QACTSessionManagerNS.ACDBFileManagerNS.PrimaryIndices primaryKey in primaryKeys)
                {
                    // This list is replaced by the out argument of the next call. The null test
                    // below covers the case where that call hands back null, and the primary key
                    // is then skipped.
                    secondaryKeys = new List<QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices>();
                    acdbFilePro.GetSecondaryIndicesList(tableID, primaryKey, out secondaryKeys);
                    if (secondaryKeys != null)
                    {
                        foreach (QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices secondaryKey in secondaryKeys)
                        {
                            // The last value of each index list is the parameter id. Only FV5ECNS
                            // entries are rewritten, and all other entries pass by untouched.
                            if (secondaryKey.IdxValueList[secondaryKey.IdxValueList.Count - 1] == PID_FV5ECNS)
                            {
                                List<UInt32> secondaryValue = new List<UInt32>();
                                secondaryValue.AddRange(secondaryKey.IdxValueList);

                                SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE vpSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_48_KHZ;
                                SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE sampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_BEGIN;
                                uint network = 0;
                                uint mode = 0;
                                // The network and mode positions differ per table. ULP keeps
                                // network at index 4, with mode left at 0. LSM keeps network at 5
                                // and mode at 6. Audio and Voice read neither, so network stays 0
                                // for them, and Audio instead takes its sample rate from index 0.
                                switch (tableID)
                                {
                                    case Audio:
                                        {
                                            sampleRate = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)secondaryValue[0];
                                            break;
                                        }
                                    case ULP:
                                        {
                                            network = secondaryValue[4];
                                            break;
                                        }
                                    case LSM:
                                        {
                                            network = secondaryValue[5];
                                            mode = secondaryValue[6];
                                            break;
                                        }
                                }
                                // The processing rate is 8 kHz for the NB1, WB1 and CDMA networks,
                                // and for WB2 only when mode equals MODE_ID_VOICE_NB. Every other
                                // pair gives 48 kHz. For example, an LSM entry whose index 5 is
                                // NETWORK_ID_VOICE_WB2 and whose index 6 is MODE_ID_VOICE_NB
                                // yields SYSDEF_VOC_SR_8_KHZ.
                                switch (network)
                                {
                                    case VoiceNetwork.NETWORK_ID_VOICE_NB1:
                                    case VoiceNetwork.NETWORK_ID_VOICE_WB1:
                                    case VoiceNetwork.NETWORK_ID_VOICE_CDMA:
                                        {
                                            vpSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_8_KHZ;
                                            break;
                                        }
                                    default:
                                        {
                                            if (network == VoiceNetwork.NETWORK_ID_VOICE_WB2 && mode == VoiceMode.MODE_ID_VOICE_NB)
                                            {
                                                vpSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_8_KHZ;
                                            }
                                            else
                                            {
                                                vpSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_48_KHZ;
                                            }
                                            break;
                                        }
                                }
                                // Indices 0 and 1 are read as the receive and transmit sample
                                // rates for every table. The same index 1 is also cast to an app
                                // type just below. Enum casts in C# accept any number without
                                // checking it.
                                sysRxSampleRate = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)secondaryValue[0];
                                sysTxSampleRate = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)secondaryValue[1];

                                UInt32 activationId = 0;
                                UInt32 modeId = 0;

                                SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE appType = (SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE)secondaryValue[1];

                                // Mode and activation ids sit at different positions per table.
                                // Audio takes activation from 2, Voice takes mode from 2 and
                                // activation from 5, ULP takes 2 and 7, and LSM takes 1 and 8. For
                                // example, a Voice list beginning {a, b, 3, c, d, 9} gives modeId
                                // 3 and activationId 9. For Audio, modeId stays 0.
                                switch (tableID)
                                {
                                    case Audio:
                                        {
                                            appType = (SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE)secondaryValue[1];
                                            activationId = secondaryValue[2];
                                            break;
                                        }
                                    case Voice:
                                        {
                                            modeId = secondaryValue[2];
                                            activationId = secondaryValue[5];
                                            break;
                                        }
                                    case ULP:
                                        {
                                            modeId = secondaryValue[2];
                                            activationId = secondaryValue[7];
                                            break;
                                        }
                                    case LSM:
                                        {
                                            modeId = secondaryValue[1];
                                            activationId = secondaryValue[8];
                                            break;
                                        }
                                }
                                UInt32 paramVersion = 0;
                                // FV5ECNS maps to version 7.
                                versionUpdate(PID_FV5ECNS, out paramVersion);

                                // def starts as a plain object and becomes a byte array only
                                // through one of the two getters. If neither runs, payloadSize
                                // stays 0 and the write below is skipped.
                                object def = new object();
                                switch (tableID)
                                {
                                    case Audio:
                                        {
                                            UInt32[] depValue = new UInt32[1];
                                            // The Audio request sends the receive channel count,
                                            // the transmit device, the broadside dual-mic mode,
                                            // the app type, the sample rate and the activation id.
                                            // The unnamed numeric arguments are zeros, and a
                                            // one-element dependency array is passed by reference.
                                            def = sddRepo.get_aud_system_default_data_payload(out payloadSize, PID_FV5ECNS, paramVersion, direction, (UInt32)rxChannel, txDevice, SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_BROADSIDE, appType, sampleRate, 0, 0, activationId, 0, ref depValue);
                                            break;
                                        }
                                    case Voice:
                                    case LSM:
                                    case ULP:
                                        {
                                            // The voice-side request, shared by Voice, LSM and
                                            // ULP, sends both channel counts, both devices, the
                                            // derived processing rate, the two sample rates from
                                            // the key, and the mode and activation ids, in
                                            // broadside mode.
                                            def = sddRepo.get_voc_system_default_data_payload(out payloadSize, PID_FV5ECNS, paramVersion, vpSampleRate, direction, (UInt32)rxChannel, (UInt32)txChannel, txDevice, rxDevice, SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_BROADSIDE, sysRxSampleRate, sysTxSampleRate, 0, 0, 0, modeId, activationId, 0);
                                            break;
                                        }
                                }
                                // A size of 0 means the repository gave no default for this
                                // context. The stored payload is then left exactly as it was.
                                if (payloadSize > 0)
                                {
                                    byte[] header;
                                    // The stored payload is read only so it can be copied over the
                                    // default. This result code is replaced by the SetCalData
                                    // result before anyone checks it, so a failed read does not
                                    // stop the loop.
                                    res = acdbFilePro.GetCalData(tableID, primaryKey, secondaryKey, out header);
                                    byte[] pData = (byte[])def;
                                    // The first 4 bytes of the default are always kept. For
                                    // example, a 24-byte stored payload and a 32-byte default copy
                                    // 20 bytes into offsets 4 to 23, and offsets 24 to 31 keep
                                    // their default values. A 40-byte stored payload over a
                                    // 32-byte default copies 28 bytes, and the stored bytes past
                                    // offset 31 are dropped.
                                    if (header != null && pData != null)
                                    {
                                        if (header.Length <= pData.Length)
                                        {
                                            Array.Copy(header, 4, pData, 4, header.Length - 4);
                                        }
                                        else
                                        {
                                            Array.Copy(header, 4, pData, 4, pData.Length - 4);
                                        }
                                    }
                                    // The merged payload is written under the same primary and
                                    // secondary keys, with false as the last argument. A
                                    // non-success result ends the method with false, and entries
                                    // already rewritten stay in the file.
                                    res = acdbFilePro.SetCalData(tableID, primaryKey, secondaryKey, pData, false);
                                    if (res != QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Makes the same pass as the FV5ECNS update, for FPECNS entries at version 7, but with its
        /// own device table. DUALMIC_HANDSET sets the receive count to DUAL, Headset to SINGLE, and
        /// DUALMIC_HEADSET to QUAD with the quad-mic headset device. txChannel stays UNKNOWN for
        /// every category. Handset is not among the cases, so it gets the BEGIN device and 0
        /// channels.
        /// </summary>
        public static bool update_FPECNS_Payload(QACTSessionManagerNS.IQACTSessionManager sessionManager, QACTSessionManagerNS.ACDBFileManagerNS.IACDBFileManager acdbFilePro, uint tableID)
        {
            SystemDefaultDataUtilityInterOp.ISystemDefaultDataRepository sddRepo = null;
            UInt32 payloadSize = 0;

            sddRepo = new SystemDefaultDataUtilityInterOp.SystemDefaultDataRepositoryClass();

            SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE sysRxSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_BEGIN;
            SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE sysTxSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_BEGIN;
            SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION direction = SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_BEGIN;
            CHANNEL rxChannel = CHANNEL.UNKNOWN;
            CHANNEL txChannel = CHANNEL.UNKNOWN;
            SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY rxDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_BEGIN;
            SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY txDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_BEGIN;
            switch (acdbFilePro.FileInfo.DeviceCategory)
            {
                case ResourcesLibrary.DeviceCategoryInfo.DUALMIC_HANDSET:
                    {
                        txDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET_DUAL_MIC;
                        // rxChannel is what the Audio request sends as its channel count, so a
                        // DUALMIC_HANDSET file asks for 2 there. The voice request sends this
                        // value together with a txChannel of 0.
                        rxChannel = CHANNEL.DUAL;
                        break;
                    }
                case ResourcesLibrary.DeviceCategoryInfo.Headset:
                    {
                        txDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HEADSET;
                        rxChannel = CHANNEL.SINGLE;
                        break;
                    }
                case ResourcesLibrary.DeviceCategoryInfo.DUALMIC_HEADSET:
                    {
                        txDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HEADSET_QUAD_MIC;
                        rxChannel = CHANNEL.QUAD;
                        break;
                    }
                default:
                    {
                        txDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_BEGIN;
                        break;
                    }
            }

            bool infoAvail = true;
            List<QACTSessionManagerNS.ACDBFileManagerNS.PrimaryIndices> primaryKeys;
            // A table with no primary keys returns true straight away, as in every other pass of
            // the chain.
            acdbFilePro.GetPrimeIndicesList(tableID, out primaryKeys);
            if (primaryKeys != null && primaryKeys.Count == 0)
            {
                infoAvail = false;
            }

            List<QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices> secondaryKeys = null;
            if (infoAvail)
            {
                QACTSessionManagerNS.QSM_RESULT res = QACTSessionManagerNS.QSM_RESULT.SUCCESS;

                foreach (QACTSessionManagerNS.ACDBFileManagerNS.PrimaryIndices primaryKey in primaryKeys)
                {
                    secondaryKeys = new List<QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices>();
                    acdbFilePro.GetSecondaryIndicesList(tableID, primaryKey, out secondaryKeys);
                    if (secondaryKeys != null)
                    {
                        foreach (QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices secondaryKey in secondaryKeys)
                        {
                            // Selects FPECNS entries by the last index value, in the same way the
                            // FV5ECNS pass selects its own.
                            if (secondaryKey.IdxValueList[secondaryKey.IdxValueList.Count - 1] == PID_FPECNS)
                            {
                                List<UInt32> secondaryValue = new List<UInt32>();
                                secondaryValue.AddRange(secondaryKey.IdxValueList);

                                SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE vpSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_48_KHZ;
                                // The WB starting rate is read only by the Audio request, and the
                                // Audio case overwrites it from index 0. For the four tables it is
                                // therefore either replaced or not used.
                                SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE sampleRate = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)Media.WB;
                                uint network = 0;
                                uint mode = 0;
                                switch (tableID)
                                {
                                    case Audio:
                                        {
                                            sampleRate = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)secondaryValue[0];
                                            break;
                                        }
                                    case ULP:
                                        {
                                            network = secondaryValue[4];
                                            break;
                                        }
                                    case LSM:
                                        {
                                            network = secondaryValue[5];
                                            mode = secondaryValue[6];
                                            break;
                                        }
                                }
                                // Uses the same rate choice as the FV5ECNS pass: NB1, WB1 or CDMA,
                                // or WB2 with NB mode, give 8 kHz, and anything else gives 48 kHz.
                                switch (network)
                                {
                                    case VoiceNetwork.NETWORK_ID_VOICE_NB1:
                                    case VoiceNetwork.NETWORK_ID_VOICE_WB1:
                                    case VoiceNetwork.NETWORK_ID_VOICE_CDMA:
                                        {
                                            vpSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_8_KHZ;
                                            break;
                                        }
                                    default:
                                        {
                                            if (network == VoiceNetwork.NETWORK_ID_VOICE_WB2 && mode == VoiceMode.MODE_ID_VOICE_NB)
                                            {
                                                vpSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_8_KHZ;
                                            }
                                            else
                                            {
                                                vpSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_48_KHZ;
                                            }
                                            break;
                                        }
                                }
                                sysRxSampleRate = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)secondaryValue[0];
                                sysTxSampleRate = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)secondaryValue[1];

                                UInt32 activationId = 0;
                                UInt32 modeId = 0;

                                SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE appType = (SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE)secondaryValue[1];

                                // Uses the same index positions per table as the FV5ECNS pass.
                                // This method relies on the same key layout in each of the four
                                // tables.
                                switch (tableID)
                                {
                                    case Audio:
                                        {
                                            appType = (SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE)secondaryValue[1];
                                            activationId = secondaryValue[2];
                                            break;
                                        }
                                    case Voice:
                                        {
                                            modeId = secondaryValue[2];
                                            activationId = secondaryValue[5];
                                            break;
                                        }
                                    case ULP:
                                        {
                                            modeId = secondaryValue[2];
                                            activationId = secondaryValue[7];
                                            break;
                                        }
                                    case LSM:
                                        {
                                            modeId = secondaryValue[1];
                                            activationId = secondaryValue[8];
                                            break;
                                        }
                                }
                                UInt32 paramVersion = 0;
                                // FPECNS maps to version 7, the same as FV5ECNS.
                                versionUpdate(PID_FPECNS, out paramVersion);

                                object def = new object();
                                switch (tableID)
                                {
                                    case Audio:
                                        {
                                            UInt32[] depValue = new UInt32[1];
                                            // Sends the channel count chosen by device category,
                                            // for example 4 for a DUALMIC_HEADSET file, together
                                            // with the broadside mode and the transmit device.
                                            def = sddRepo.get_aud_system_default_data_payload(out payloadSize, PID_FPECNS, paramVersion, direction, (UInt32)rxChannel, txDevice, SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_BROADSIDE, appType, sampleRate, 0, 0, activationId, 0, ref depValue);
                                            break;
                                        }
                                    case Voice:
                                    case LSM:
                                    case ULP:
                                        {
                                            def = sddRepo.get_voc_system_default_data_payload(out payloadSize, PID_FPECNS, paramVersion, vpSampleRate, direction, (UInt32)rxChannel, (UInt32)txChannel, txDevice, rxDevice, SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_BROADSIDE, sysRxSampleRate, sysTxSampleRate, 0, 0, 0, modeId, activationId, 0);
                                            break;
                                        }
                                }
                                if (payloadSize > 0)
                                {
                                    byte[] header;
                                    res = acdbFilePro.GetCalData(tableID, primaryKey, secondaryKey, out header);
                                    byte[] pData = (byte[])def;
                                    // As in the FV5ECNS update, the stored data from offset 4 is
                                    // laid over the default only as far as the shorter of the two
                                    // reaches; with no stored data the default is written as is.
                                    if (header != null)
                                    {
                                        Array.Copy(header, 4, pData, 4, Math.Min(header.Length, pData.Length) - 4);
                                    }
                                    // Unlike the FV5ECNS write, this one passes true as the last
                                    // SetCalData argument. A failed write still ends the method
                                    // with false.
                                    res = acdbFilePro.SetCalData(tableID, primaryKey, secondaryKey, pData, true);
                                    if (res != QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// Rewrites FLUENCE_EC entries with version 3 defaults. No device category is read: both
        /// channel counts are fixed at SINGLE and both devices stay at BEGIN for every file. The
        /// Audio request uses endfire mode, while the voice request uses broadside. Audio entries
        /// also keep sampleRate at BEGIN, because index 0 is not read for this parameter.
        /// </summary>
        public static bool update_FLUENCE_EC_Payload(QACTSessionManagerNS.IQACTSessionManager sessionManager, QACTSessionManagerNS.ACDBFileManagerNS.IACDBFileManager acdbFilePro, uint tableID)
        {
            SystemDefaultDataUtilityInterOp.ISystemDefaultDataRepository sddRepo = null;
            UInt32 payloadSize = 0;

            sddRepo = new SystemDefaultDataUtilityInterOp.SystemDefaultDataRepositoryClass();

            SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE sysRxSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_BEGIN;
            SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE sysTxSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_BEGIN;
            SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION direction = SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_BEGIN;
            // Both counts start as SINGLE and are never changed, so every request in this pass
            // sends 1 for each.
            CHANNEL rxChannel = CHANNEL.SINGLE;
            CHANNEL txChannel = CHANNEL.SINGLE;
            SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY rxDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_BEGIN;
            SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY txDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_BEGIN;

            bool infoAvail = true;
            List<QACTSessionManagerNS.ACDBFileManagerNS.PrimaryIndices> primaryKeys;
            acdbFilePro.GetPrimeIndicesList(tableID, out primaryKeys);
            if (primaryKeys != null && primaryKeys.Count == 0)
            {
                infoAvail = false;
            }

            List<QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices> secondaryKeys = null;
            if (infoAvail)
            {
                QACTSessionManagerNS.QSM_RESULT res = QACTSessionManagerNS.QSM_RESULT.SUCCESS;

                foreach (QACTSessionManagerNS.ACDBFileManagerNS.PrimaryIndices primaryKey in primaryKeys)
                {
                    secondaryKeys = new List<QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices>();
                    acdbFilePro.GetSecondaryIndicesList(tableID, primaryKey, out secondaryKeys);
                    if (secondaryKeys != null)
                    {
                        foreach (QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices secondaryKey in secondaryKeys)
                        {
                            // Only FLUENCE_EC entries qualify, matched on the last index value.
                            if (secondaryKey.IdxValueList[secondaryKey.IdxValueList.Count - 1] == PID_FLUENCE_EC)
                            {
                                List<UInt32> secondaryValue = new List<UInt32>();
                                secondaryValue.AddRange(secondaryKey.IdxValueList);

                                SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE vpSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_48_KHZ;
                                SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE sampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_BEGIN;
                                uint network = 0;
                                uint mode = 0;
                                // Audio and Voice are listed but do nothing. network stays 0 for
                                // them and sampleRate stays at BEGIN.
                                switch (tableID)
                                {
                                    case ULP:
                                        {
                                            network = secondaryValue[4];
                                            break;
                                        }
                                    case LSM:
                                        {
                                            network = secondaryValue[5];
                                            mode = secondaryValue[6];
                                            break;
                                        }
                                    case Audio:
                                    case Voice:
                                        {
                                            break;
                                        }
                                }
                                switch (network)
                                {
                                    case VoiceNetwork.NETWORK_ID_VOICE_NB1:
                                    case VoiceNetwork.NETWORK_ID_VOICE_WB1:
                                    case VoiceNetwork.NETWORK_ID_VOICE_CDMA:
                                        {
                                            vpSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_8_KHZ;
                                            break;
                                        }
                                    default:
                                        {
                                            if (network == VoiceNetwork.NETWORK_ID_VOICE_WB2 && mode == VoiceMode.MODE_ID_VOICE_NB)
                                            {
                                                vpSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_8_KHZ;
                                            }
                                            else
                                            {
                                                vpSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_48_KHZ;
                                            }
                                            break;
                                        }
                                }
                                sysRxSampleRate = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)secondaryValue[0];
                                sysTxSampleRate = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)secondaryValue[1];

                                UInt32 activationId = 0;
                                UInt32 modeId = 0;

                                SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE appType = (SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE)secondaryValue[1];

                                // Mode and activation ids are read from the same per-table
                                // positions as the other passes.
                                switch (tableID)
                                {
                                    case Audio:
                                        {
                                            appType = (SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE)secondaryValue[1];
                                            activationId = secondaryValue[2];
                                            break;
                                        }
                                    case Voice:
                                        {
                                            modeId = secondaryValue[2];
                                            activationId = secondaryValue[5];
                                            break;
                                        }
                                    case ULP:
                                        {
                                            modeId = secondaryValue[2];
                                            activationId = secondaryValue[7];
                                            break;
                                        }
                                    case LSM:
                                        {
                                            modeId = secondaryValue[1];
                                            activationId = secondaryValue[8];
                                            break;
                                        }
                                }
                                UInt32 paramVersion = 0;
                                // FLUENCE_EC maps to version 3.
                                versionUpdate(PID_FLUENCE_EC, out paramVersion);

                                object def = new object();
                                switch (tableID)
                                {
                                    case Audio:
                                        {
                                            UInt32[] depValue = new UInt32[1];
                                            // Sends channel count 1, the receive device (BEGIN)
                                            // and the BEGIN sample rate, whatever index 0 of the
                                            // entry holds.
                                            def = sddRepo.get_aud_system_default_data_payload(out payloadSize, PID_FLUENCE_EC, paramVersion, direction, (UInt32)rxChannel, rxDevice, SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_ENDFIRE, appType, sampleRate, 0, 0, activationId, 0, ref depValue);
                                            break;
                                        }
                                    case Voice:
                                    case LSM:
                                    case ULP:
                                        {
                                            // The voice request passes broadside mode, while the
                                            // Audio request above passes endfire.
                                            def = sddRepo.get_voc_system_default_data_payload(out payloadSize, PID_FLUENCE_EC, paramVersion, vpSampleRate, direction, (UInt32)rxChannel, (UInt32)txChannel, txDevice, rxDevice, SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_BROADSIDE, sysRxSampleRate, sysTxSampleRate, 0, 0, 0, modeId, activationId, 0);
                                            break;
                                        }
                                }
                                if (payloadSize > 0)
                                {
                                    byte[] header;
                                    res = acdbFilePro.GetCalData(tableID, primaryKey, secondaryKey, out header);
                                    byte[] pData = (byte[])def;
                                    // The stored bytes from offset 4 are laid over the default as
                                    // in the FPECNS pass. The write then passes false as its last
                                    // argument.
                                    if (header != null)
                                    {
                                        Array.Copy(header, 4, pData, 4, Math.Min(header.Length, pData.Length) - 4);
                                    }
                                    res = acdbFilePro.SetCalData(tableID, primaryKey, secondaryKey, pData, false);
                                    if (res != QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Rewrites SMECNS_V2_EC entries with version 2 defaults. The transmit device is chosen for
        /// Handset, Headset or DUALMIC_HANDSET. Channel counts are never set, so both reach the
        /// repository as 0. Both the Audio and the voice requests use endfire mode.
        /// </summary>
        public static bool update_SMECNS_V2_EC_Payload(QACTSessionManagerNS.IQACTSessionManager sessionManager, QACTSessionManagerNS.ACDBFileManagerNS.IACDBFileManager acdbFilePro, uint tableID)
        {
            SystemDefaultDataUtilityInterOp.ISystemDefaultDataRepository sddRepo = null;
            UInt32 payloadSize = 0;

            sddRepo = new SystemDefaultDataUtilityInterOp.SystemDefaultDataRepositoryClass();

            SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE sysRxSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_BEGIN;
            SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE sysTxSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_BEGIN;
            SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION direction = SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_BEGIN;
            CHANNEL rxChannel = CHANNEL.UNKNOWN;
            CHANNEL txChannel = CHANNEL.UNKNOWN;
            SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY rxDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_BEGIN;
            SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY txDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_BEGIN;
            // Only txDevice depends on the category. For example, a DUALMIC_HANDSET file asks for
            // the dual-mic handset device, and any unlisted category asks for BEGIN.
            switch (acdbFilePro.FileInfo.DeviceCategory)
            {
                case ResourcesLibrary.DeviceCategoryInfo.Handset:
                    {
                        txDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET;
                        break;
                    }
                case ResourcesLibrary.DeviceCategoryInfo.Headset:
                    {
                        txDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HEADSET;
                        break;
                    }
                case ResourcesLibrary.DeviceCategoryInfo.DUALMIC_HANDSET:
                    {
                        txDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET_DUAL_MIC;
                        break;
                    }
                default:
                    {
                        txDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_BEGIN;
                        break;
                    }
            }

            bool infoAvail = true;
            List<QACTSessionManagerNS.ACDBFileManagerNS.PrimaryIndices> primaryKeys;
            acdbFilePro.GetPrimeIndicesList(tableID, out primaryKeys);
            if (primaryKeys != null && primaryKeys.Count == 0)
            {
                infoAvail = false;
            }

            List<QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices> secondaryKeys = null;
            if (infoAvail)
            {
                QACTSessionManagerNS.QSM_RESULT res = QACTSessionManagerNS.QSM_RESULT.SUCCESS;

                foreach (QACTSessionManagerNS.ACDBFileManagerNS.PrimaryIndices primaryKey in primaryKeys)
                {
                    secondaryKeys = new List<QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices>();
                    acdbFilePro.GetSecondaryIndicesList(tableID, primaryKey, out secondaryKeys);
                    if (secondaryKeys != null)
                    {
                        foreach (QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices secondaryKey in secondaryKeys)
                        {
                            // Only SMECNS_V2_EC entries qualify, matched on the last index value.
                            if (secondaryKey.IdxValueList[secondaryKey.IdxValueList.Count - 1] == PID_SMECNS_V2_EC)
                            {
                                List<UInt32> secondaryValue = new List<UInt32>();
                                secondaryValue.AddRange(secondaryKey.IdxValueList);

                                SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE vpSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_48_KHZ;
                                SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE sampleRate = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)Media.WB;
                                uint network = 0;
                                uint mode = 0;
                                switch (tableID)
                                {
                                    case Audio:
                                        {
                                            sampleRate = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)secondaryValue[0];
                                            break;
                                        }
                                    case ULP:
                                        {
                                            network = secondaryValue[4];
                                            break;
                                        }
                                    case LSM:
                                        {
                                            network = secondaryValue[5];
                                            mode = secondaryValue[6];
                                            break;
                                        }
                                }
                                // Uses the same 8 kHz or 48 kHz choice as the other passes, driven
                                // by network and mode from the ULP and LSM positions.
                                switch (network)
                                {
                                    case VoiceNetwork.NETWORK_ID_VOICE_NB1:
                                    case VoiceNetwork.NETWORK_ID_VOICE_WB1:
                                    case VoiceNetwork.NETWORK_ID_VOICE_CDMA:
                                        {
                                            vpSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_8_KHZ;
                                            break;
                                        }
                                    default:
                                        {
                                            if (network == VoiceNetwork.NETWORK_ID_VOICE_WB2 && mode == VoiceMode.MODE_ID_VOICE_NB)
                                            {
                                                vpSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_8_KHZ;
                                            }
                                            else
                                            {
                                                vpSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_48_KHZ;
                                            }
                                            break;
                                        }
                                }
                                sysRxSampleRate = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)secondaryValue[0];
                                sysTxSampleRate = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)secondaryValue[1];

                                UInt32 activationId = 0;
                                UInt32 modeId = 0;

                                SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE appType = (SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE)secondaryValue[1];

                                switch (tableID)
                                {
                                    case Audio:
                                        {
                                            appType = (SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE)secondaryValue[1];
                                            activationId = secondaryValue[2];
                                            break;
                                        }
                                    case Voice:
                                        {
                                            modeId = secondaryValue[2];
                                            activationId = secondaryValue[5];
                                            break;
                                        }
                                    case ULP:
                                        {
                                            modeId = secondaryValue[2];
                                            activationId = secondaryValue[7];
                                            break;
                                        }
                                    case LSM:
                                        {
                                            modeId = secondaryValue[1];
                                            activationId = secondaryValue[8];
                                            break;
                                        }
                                }
                                UInt32 paramVersion = 0;
                                // SMECNS_V2_EC maps to version 2.
                                versionUpdate(PID_SMECNS_V2_EC, out paramVersion);

                                object def = new object();
                                switch (tableID)
                                {
                                    case Audio:
                                        {
                                            UInt32[] depValue = new UInt32[1];
                                            // Sends channel count 0 with the transmit device
                                            // chosen above and endfire mode.
                                            def = sddRepo.get_aud_system_default_data_payload(out payloadSize, PID_SMECNS_V2_EC, paramVersion, direction, (UInt32)rxChannel, txDevice, SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_ENDFIRE, appType, sampleRate, 0, 0, activationId, 0, ref depValue);
                                            break;
                                        }
                                    case Voice:
                                    case LSM:
                                    case ULP:
                                        {
                                            def = sddRepo.get_voc_system_default_data_payload(out payloadSize, PID_SMECNS_V2_EC, paramVersion, vpSampleRate, direction, (UInt32)rxChannel, (UInt32)txChannel, txDevice, rxDevice, SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_ENDFIRE, sysRxSampleRate, sysTxSampleRate, 0, 0, 0, modeId, activationId, 0);
                                            break;
                                        }
                                }
                                if (payloadSize > 0)
                                {
                                    byte[] header;
                                    res = acdbFilePro.GetCalData(tableID, primaryKey, secondaryKey, out header);
                                    byte[] pData = (byte[])def;
                                    // With a stored payload present, bytes from offset 4 up to the
                                    // end of the shorter array overwrite the default. The write
                                    // passes false as its last argument.
                                    if (header != null)
                                    {
                                        Array.Copy(header, 4, pData, 4, Math.Min(header.Length, pData.Length) - 4);
                                    }
                                    res = acdbFilePro.SetCalData(tableID, primaryKey, secondaryKey, pData, false);
                                    if (res != QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Rewrites FLUENCE_NS_SPK entries with version 2 defaults. No device category is read:
        /// channels stay UNKNOWN and devices stay BEGIN, so the only inputs that vary from entry to
        /// entry come from the key. Both requests use endfire mode.
        /// </summary>
        public static bool update_FLUENCE_NS_SPK_Payload(QACTSessionManagerNS.IQACTSessionManager sessionManager, QACTSessionManagerNS.ACDBFileManagerNS.IACDBFileManager acdbFilePro, uint tableID)
        {
            SystemDefaultDataUtilityInterOp.ISystemDefaultDataRepository sddRepo = null;
            UInt32 payloadSize = 0;

            sddRepo = new SystemDefaultDataUtilityInterOp.SystemDefaultDataRepositoryClass();

            SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE sysRxSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_BEGIN;
            SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE sysTxSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_BEGIN;
            SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION direction = SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_BEGIN;
            CHANNEL rxChannel = CHANNEL.UNKNOWN;
            CHANNEL txChannel = CHANNEL.UNKNOWN;
            SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY rxDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_BEGIN;
            SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY txDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_BEGIN;

            bool infoAvail = true;
            List<QACTSessionManagerNS.ACDBFileManagerNS.PrimaryIndices> primaryKeys;
            acdbFilePro.GetPrimeIndicesList(tableID, out primaryKeys);
            if (primaryKeys != null && primaryKeys.Count == 0)
            {
                infoAvail = false;
            }

            List<QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices> secondaryKeys = null;
            if (infoAvail)
            {
                QACTSessionManagerNS.QSM_RESULT res = QACTSessionManagerNS.QSM_RESULT.SUCCESS;

                foreach (QACTSessionManagerNS.ACDBFileManagerNS.PrimaryIndices primaryKey in primaryKeys)
                {
                    secondaryKeys = new List<QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices>();
                    acdbFilePro.GetSecondaryIndicesList(tableID, primaryKey, out secondaryKeys);
                    if (secondaryKeys != null)
                    {
                        foreach (QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices secondaryKey in secondaryKeys)
                        {
                            // Only FLUENCE_NS_SPK entries qualify, matched on the last index
                            // value.
                            if (secondaryKey.IdxValueList[secondaryKey.IdxValueList.Count - 1] == PID_FLUENCE_NS_SPK)
                            {
                                List<UInt32> secondaryValue = new List<UInt32>();
                                secondaryValue.AddRange(secondaryKey.IdxValueList);

                                SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE vpSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_48_KHZ;
                                SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE sampleRate = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)Media.WB;
                                uint network = 0;
                                uint mode = 0;
                                switch (tableID)
                                {
                                    case Audio:
                                        {
                                            sampleRate = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)secondaryValue[0];
                                            break;
                                        }
                                    case ULP:
                                        {
                                            network = secondaryValue[4];
                                            break;
                                        }
                                    case LSM:
                                        {
                                            network = secondaryValue[5];
                                            mode = secondaryValue[6];
                                            break;
                                        }
                                }
                                switch (network)
                                {
                                    case VoiceNetwork.NETWORK_ID_VOICE_NB1:
                                    case VoiceNetwork.NETWORK_ID_VOICE_WB1:
                                    case VoiceNetwork.NETWORK_ID_VOICE_CDMA:
                                        {
                                            vpSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_8_KHZ;
                                            break;
                                        }
                                    default:
                                        {
                                            if (network == VoiceNetwork.NETWORK_ID_VOICE_WB2 && mode == VoiceMode.MODE_ID_VOICE_NB)
                                            {
                                                vpSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_8_KHZ;
                                            }
                                            else
                                            {
                                                vpSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_48_KHZ;
                                            }
                                            break;
                                        }
                                }
                                sysRxSampleRate = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)secondaryValue[0];
                                sysTxSampleRate = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)secondaryValue[1];

                                UInt32 activationId = 0;
                                UInt32 modeId = 0;

                                SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE appType = (SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE)secondaryValue[1];

                                // Uses the same per-table positions for mode and activation ids as
                                // every other pass.
                                switch (tableID)
                                {
                                    case Audio:
                                        {
                                            appType = (SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE)secondaryValue[1];
                                            activationId = secondaryValue[2];
                                            break;
                                        }
                                    case Voice:
                                        {
                                            modeId = secondaryValue[2];
                                            activationId = secondaryValue[5];
                                            break;
                                        }
                                    case ULP:
                                        {
                                            modeId = secondaryValue[2];
                                            activationId = secondaryValue[7];
                                            break;
                                        }
                                    case LSM:
                                        {
                                            modeId = secondaryValue[1];
                                            activationId = secondaryValue[8];
                                            break;
                                        }
                                }
                                UInt32 paramVersion = 0;
                                // FLUENCE_NS_SPK maps to version 2.
                                versionUpdate(PID_FLUENCE_NS_SPK, out paramVersion);

                                object def = new object();
                                switch (tableID)
                                {
                                    case Audio:
                                        {
                                            UInt32[] depValue = new UInt32[1];
                                            // This Audio request sends txChannel as the channel
                                            // count, where the other passes send rxChannel. Both
                                            // are UNKNOWN here, so 0 is sent either way, together
                                            // with the BEGIN receive device.
                                            def = sddRepo.get_aud_system_default_data_payload(out payloadSize, PID_FLUENCE_NS_SPK, paramVersion, direction, (UInt32)txChannel, rxDevice, SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_ENDFIRE, appType, sampleRate, 0, 0, activationId, 0, ref depValue);
                                            break;
                                        }
                                    case Voice:
                                    case LSM:
                                    case ULP:
                                        {
                                            def = sddRepo.get_voc_system_default_data_payload(out payloadSize, PID_FLUENCE_NS_SPK, paramVersion, vpSampleRate, direction, (UInt32)rxChannel, (UInt32)txChannel, txDevice, rxDevice, SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_ENDFIRE, sysRxSampleRate, sysTxSampleRate, 0, 0, 0, modeId, activationId, 0);
                                            break;
                                        }
                                }
                                if (payloadSize > 0)
                                {
                                    byte[] header;
                                    res = acdbFilePro.GetCalData(tableID, primaryKey, secondaryKey, out header);
                                    byte[] pData = (byte[])def;
                                    // Laid over the default from offset 4 as in the other
                                    // rewrites. A failed write returns false through
                                    // updateFluence_v6_to_v7.
                                    if (header != null)
                                    {
                                        Array.Copy(header, 4, pData, 4, Math.Min(header.Length, pData.Length) - 4);
                                    }
                                    res = acdbFilePro.SetCalData(tableID, primaryKey, secondaryKey, pData, false);
                                    if (res != QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// Adds a FLUENCE_LSP entry with a version 0 default beside each entry whose module id is
        /// MID_FLUENCE_PROV2. The module id is the value before last in the index list. Only
        /// dual-mic handset and dual-mic headset files get a device and QUAD (4) channel counts.
        /// Nothing is read from stored data, so the new payload is the repository default as is.
        /// </summary>
        public static bool add_FLUENCE_LSP_Payload(QACTSessionManagerNS.IQACTSessionManager sessionManager, QACTSessionManagerNS.ACDBFileManagerNS.IACDBFileManager acdbFilePro, uint tableID)
        {
            SystemDefaultDataUtilityInterOp.ISystemDefaultDataRepository sddRepo = null;
            UInt32 payloadSize = 0;

            sddRepo = new SystemDefaultDataUtilityInterOp.SystemDefaultDataRepositoryClass();

            SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE sysRxSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_BEGIN;
            SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE sysTxSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_BEGIN;
            CHANNEL rxChannel = CHANNEL.UNKNOWN;
            CHANNEL txChannel = CHANNEL.UNKNOWN;
            SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY rxDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_BEGIN;
            SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY txDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_BEGIN;
            // There is no default case. Other categories keep the BEGIN devices and the 0 channel
            // counts set above.
            switch (acdbFilePro.FileInfo.DeviceCategory)
            {
                case ResourcesLibrary.DeviceCategoryInfo.DUALMIC_HANDSET:
                    {
                        txDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET_DUAL_MIC;
                        rxDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET_DUAL_MIC;
                        txChannel = CHANNEL.QUAD;
                        rxChannel = CHANNEL.QUAD;
                        break;
                    }
                case ResourcesLibrary.DeviceCategoryInfo.DUALMIC_HEADSET:
                    {
                        txDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HEADSET_QUAD_MIC;
                        rxDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HEADSET_QUAD_MIC;
                        txChannel = CHANNEL.QUAD;
                        rxChannel = CHANNEL.QUAD;
                        break;
                    }
            }

            bool infoAvail = true;
            List<QACTSessionManagerNS.ACDBFileManagerNS.PrimaryIndices> primaryKeys;
            acdbFilePro.GetPrimeIndicesList(tableID, out primaryKeys);
            if (primaryKeys != null && primaryKeys.Count == 0)
            {
                infoAvail = false;
            }

            List<QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices> secondaryKeys = null;
            if (infoAvail)
            {
                QACTSessionManagerNS.QSM_RESULT res = QACTSessionManagerNS.QSM_RESULT.SUCCESS;

                foreach (QACTSessionManagerNS.ACDBFileManagerNS.PrimaryIndices primaryKey in primaryKeys)
                {
                    secondaryKeys = new List<QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices>();
                    acdbFilePro.GetSecondaryIndicesList(tableID, primaryKey, out secondaryKeys);
                    if (secondaryKeys != null)
                    {
                        foreach (QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices secondaryKey in secondaryKeys)
                        {
                            // Any parameter entry of that module qualifies. Entries that differ
                            // only in their last value produce the same derived key, which is then
                            // written once per such entry.
                            if (secondaryKey.IdxValueList[secondaryKey.IdxValueList.Count - 2] != MID_FLUENCE_PROV2)
                            {
                                continue;
                            }
                            List<UInt32> secondaryValue = new List<UInt32>();
                            secondaryValue.AddRange(secondaryKey.IdxValueList);

                            // Starts at the enum default and is always set by the network switch
                            // below, because both of its branches assign it.
                            SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE vpSampleRate = default(SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE);
                            SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE sampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_BEGIN;
                            uint network = 0;
                            uint mode = 0;
                            switch (tableID)
                            {
                                case Audio:
                                    {
                                        sampleRate = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)secondaryValue[0];
                                        break;
                                    }
                                case ULP:
                                    {
                                        network = secondaryValue[4];
                                        break;
                                    }
                                case LSM:
                                    {
                                        network = secondaryValue[5];
                                        mode = secondaryValue[6];
                                        break;
                                    }
                            }
                            switch (network)
                            {
                                case VoiceNetwork.NETWORK_ID_VOICE_NB1:
                                case VoiceNetwork.NETWORK_ID_VOICE_WB1:
                                case VoiceNetwork.NETWORK_ID_VOICE_CDMA:
                                    {
                                        vpSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_8_KHZ;
                                        break;
                                    }
                                default:
                                    {
                                        if (network == VoiceNetwork.NETWORK_ID_VOICE_WB2 && mode == VoiceMode.MODE_ID_VOICE_NB)
                                        {
                                            vpSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_8_KHZ;
                                        }
                                        else
                                        {
                                            vpSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_48_KHZ;
                                        }
                                        break;
                                    }
                            }
                            sysRxSampleRate = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)secondaryValue[0];
                            sysTxSampleRate = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)secondaryValue[1];

                            UInt32 activationId = 0;
                            UInt32 modeId = 0;

                            SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE appType = (SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE)secondaryValue[1];

                            switch (tableID)
                            {
                                case Audio:
                                    {
                                        appType = (SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE)secondaryValue[1];
                                        activationId = secondaryValue[2];
                                        break;
                                    }
                                case Voice:
                                    {
                                        modeId = secondaryValue[2];
                                        activationId = secondaryValue[5];
                                        break;
                                    }
                                case ULP:
                                    {
                                        modeId = secondaryValue[2];
                                        activationId = secondaryValue[7];
                                        break;
                                    }
                                case LSM:
                                    {
                                        modeId = secondaryValue[1];
                                        activationId = secondaryValue[8];
                                        break;
                                    }
                            }
                            UInt32 paramVersion = 0;
                            // FLUENCE_LSP is not named in versionUpdate, so the default case gives
                            // version 0.
                            versionUpdate(PID_FLUENCE_LSP, out paramVersion);

                            object def = new object();
                            switch (tableID)
                            {
                                case Audio:
                                    {
                                        UInt32[] depValue = new UInt32[1];
                                        // Direction is passed as the BEGIN literal here. With
                                        // rxChannel and rxDevice from the device table, a
                                        // DUALMIC_HEADSET file asks for 4 channels on the quad-mic
                                        // headset device.
                                        def = sddRepo.get_aud_system_default_data_payload(out payloadSize, PID_FLUENCE_LSP, paramVersion, SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_BEGIN, (UInt32)rxChannel, rxDevice, SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_ENDFIRE, appType, sampleRate, 0, 0, activationId, 0, ref depValue);
                                        break;
                                    }
                                case Voice:
                                case LSM:
                                case ULP:
                                    {
                                        def = sddRepo.get_voc_system_default_data_payload(out payloadSize, PID_FLUENCE_LSP, paramVersion, vpSampleRate, SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_BEGIN, (UInt32)rxChannel, (UInt32)txChannel, txDevice, rxDevice, SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_ENDFIRE, sysRxSampleRate, sysTxSampleRate, 0, 0, 0, modeId, activationId, 0);
                                        break;
                                    }
                            }
                            // A size of 0 skips the entry, so no LSP entry is created where the
                            // repository gives no default.
                            if (payloadSize > 0)
                            {
                                byte[] pData = (byte[])def;

                                // The new key copies the source entry's index list and replaces
                                // its last value with the LSP id, under the same primary key. For
                                // example, a list ending {MID_FLUENCE_PROV2, PID_FPECNS} becomes
                                // one ending {MID_FLUENCE_PROV2, PID_FLUENCE_LSP}.
                                List<UInt32> tempTXIndices = new List<UInt32>(secondaryKey.IdxValueList);
                                tempTXIndices[tempTXIndices.Count - 1] = PID_FLUENCE_LSP;
                                secondaryValue = new List<uint>(tempTXIndices);

                                QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices ss = new QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices(secondaryValue.ToArray());

                                // Writes the default under the derived key with true as the last
                                // argument. Any failed write stops this method and, through
                                // updateFluence_v6_to_v7, the whole conversion.
                                res = acdbFilePro.SetCalData(tableID, primaryKey, ss, pData, true);
                                if (res != QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                                {
                                    return false;
                                }

                            }

                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Adds a FLUENCE_FLEC entry with a version 0 default beside each entry whose module id is
        /// one of the five MID_ constants. Handset, DUALMIC_HANDSET and Headset files set both
        /// channel counts to SINGLE. Handset and DUALMIC_HANDSET also set matching receive and
        /// transmit devices, while Headset sets only the transmit device.
        /// </summary>
        public static bool add_FLUENCE_FLEC_Payload(QACTSessionManagerNS.IQACTSessionManager sessionManager, QACTSessionManagerNS.ACDBFileManagerNS.IACDBFileManager acdbFilePro, uint tableID)
        {
            SystemDefaultDataUtilityInterOp.ISystemDefaultDataRepository sddRepo = null;
            UInt32 payloadSize = 0;

            sddRepo = new SystemDefaultDataUtilityInterOp.SystemDefaultDataRepositoryClass();

            SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE sysRxSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_BEGIN;
            SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE sysTxSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_BEGIN;
            CHANNEL rxChannel = CHANNEL.UNKNOWN;
            CHANNEL txChannel = CHANNEL.UNKNOWN;
            SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY rxDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_BEGIN;
            SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY txDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_BEGIN;
            switch (acdbFilePro.FileInfo.DeviceCategory)
            {
                case ResourcesLibrary.DeviceCategoryInfo.Handset:
                    {
                        txDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET;
                        rxDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET;
                        txChannel = CHANNEL.SINGLE;
                        rxChannel = CHANNEL.SINGLE;
                        break;
                    }
                case ResourcesLibrary.DeviceCategoryInfo.DUALMIC_HANDSET:
                    {
                        txDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET_DUAL_MIC;
                        rxDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HANDSET_DUAL_MIC;
                        txChannel = CHANNEL.SINGLE;
                        rxChannel = CHANNEL.SINGLE;
                        break;
                    }
                case ResourcesLibrary.DeviceCategoryInfo.Headset:
                    {
                        txDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HEADSET;
                        txChannel = CHANNEL.SINGLE;
                        rxChannel = CHANNEL.SINGLE;
                        break;
                    }
                // Unlisted categories send 0 channels and BEGIN devices.
                default:
                    {
                        txDevice = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_BEGIN;
                        break;
                    }
            }

            bool infoAvail = true;
            List<QACTSessionManagerNS.ACDBFileManagerNS.PrimaryIndices> primaryKeys;
            acdbFilePro.GetPrimeIndicesList(tableID, out primaryKeys);
            if (primaryKeys != null && primaryKeys.Count == 0)
            {
                infoAvail = false;
            }

            List<QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices> secondaryKeys = null;
            if (infoAvail)
            {
                QACTSessionManagerNS.QSM_RESULT res = QACTSessionManagerNS.QSM_RESULT.SUCCESS;

                foreach (QACTSessionManagerNS.ACDBFileManagerNS.PrimaryIndices primaryKey in primaryKeys)
                {
                    secondaryKeys = new List<QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices>();
                    acdbFilePro.GetSecondaryIndicesList(tableID, primaryKey, out secondaryKeys);
                    if (secondaryKeys != null)
                    {
                        foreach (QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices secondaryKey in secondaryKeys)
                        {
                            // Reads the module id once and keeps only the five listed modules.
                            // These are the same five modules whose versions are raised at the end
                            // of ConvertVers.
                            uint moduleID = secondaryKey.IdxValueList[secondaryKey.IdxValueList.Count - 2];
                            if (moduleID != MID_FLUENCE_PROV2 && moduleID != MID_DM_FV5_BROADSIDE && moduleID != MID_FV5ECNS_DM && moduleID != MID_FV5ECNS_SM && moduleID != MID_SMECNS_V2)
                            {
                                continue;
                            }
                            List<UInt32> secondaryValue = new List<UInt32>();
                            secondaryValue.AddRange(secondaryKey.IdxValueList);

                            SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE vpSampleRate = default(SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE);
                            SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE sampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_BEGIN;
                            uint network = 0;
                            uint mode = 0;
                            switch (tableID)
                            {
                                case Audio:
                                    {
                                        sampleRate = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)secondaryValue[0];
                                        break;
                                    }
                                case ULP:
                                    {
                                        network = secondaryValue[4];
                                        break;
                                    }
                                case LSM:
                                    {
                                        network = secondaryValue[5];
                                        mode = secondaryValue[6];
                                        break;
                                    }
                            }
                            // Uses the same rate choice as every other pass: 8 kHz for NB1, WB1
                            // and CDMA, or WB2 with NB mode, and 48 kHz otherwise.
                            switch (network)
                            {
                                case VoiceNetwork.NETWORK_ID_VOICE_NB1:
                                case VoiceNetwork.NETWORK_ID_VOICE_WB1:
                                case VoiceNetwork.NETWORK_ID_VOICE_CDMA:
                                    {
                                        vpSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_8_KHZ;
                                        break;
                                    }
                                default:
                                    {
                                        if (network == VoiceNetwork.NETWORK_ID_VOICE_WB2 && mode == VoiceMode.MODE_ID_VOICE_NB)
                                        {
                                            vpSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_8_KHZ;
                                        }
                                        else
                                        {
                                            vpSampleRate = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOC_SR_48_KHZ;
                                        }
                                        break;
                                    }
                            }
                            sysRxSampleRate = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)secondaryValue[0];
                            sysTxSampleRate = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)secondaryValue[1];

                            UInt32 activationId = 0;
                            UInt32 modeId = 0;

                            SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE appType = (SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE)secondaryValue[1];

                            switch (tableID)
                            {
                                case Audio:
                                    {
                                        appType = (SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE)secondaryValue[1];
                                        activationId = secondaryValue[2];
                                        break;
                                    }
                                case Voice:
                                    {
                                        modeId = secondaryValue[2];
                                        activationId = secondaryValue[5];
                                        break;
                                    }
                                case ULP:
                                    {
                                        modeId = secondaryValue[2];
                                        activationId = secondaryValue[7];
                                        break;
                                    }
                                case LSM:
                                    {
                                        modeId = secondaryValue[1];
                                        activationId = secondaryValue[8];
                                        break;
                                    }
                            }
                            UInt32 paramVersion = 0;
                            // FLUENCE_FLEC is not named in versionUpdate, so it gets version 0
                            // through the default case.
                            versionUpdate(PID_FLUENCE_FLEC, out paramVersion);

                            object def = new object();
                            switch (tableID)
                            {
                                case Audio:
                                    {
                                        UInt32[] depValue = new UInt32[1];
                                        // The Audio request sends rxChannel with txDevice. For a
                                        // Headset file that is 1 channel on the headset device.
                                        def = sddRepo.get_aud_system_default_data_payload(out payloadSize, PID_FLUENCE_FLEC, paramVersion, SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_BEGIN, (UInt32)rxChannel, txDevice, SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_ENDFIRE, appType, sampleRate, 0, 0, activationId, 0, ref depValue);
                                        break;
                                    }
                                case Voice:
                                case LSM:
                                case ULP:
                                    {
                                        def = sddRepo.get_voc_system_default_data_payload(out payloadSize, PID_FLUENCE_FLEC, paramVersion, vpSampleRate, SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_BEGIN, (UInt32)rxChannel, (UInt32)txChannel, txDevice, rxDevice, SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_ENDFIRE, sysRxSampleRate, sysTxSampleRate, 0, 0, 0, modeId, activationId, 0);
                                        break;
                                    }
                            }
                            if (payloadSize > 0)
                            {
                                byte[] pData = (byte[])def;

                                // Derives the key in the same way as the LSP pass, with the FLEC
                                // id in the last position and the primary key unchanged.
                                List<UInt32> tempTXIndices = new List<UInt32>(secondaryKey.IdxValueList);
                                tempTXIndices[tempTXIndices.Count - 1] = PID_FLUENCE_FLEC;
                                secondaryValue = new List<uint>(tempTXIndices);

                                QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices ss = new QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices(secondaryValue.ToArray());

                                // true is passed as the last argument, as in the other add passes.
                                // A failure ends the method with false.
                                res = acdbFilePro.SetCalData(tableID, primaryKey, ss, pData, true);

                                if (res != QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Adds an FSTV entry beside each entry under MID_FLUENCE_PROV2. The default is requested
        /// with no context: version 0, BEGIN direction, devices, mode, app type and sample rates,
        /// and zero channels, ids and numeric arguments. Every qualifying entry therefore gets a
        /// payload from an identical request, stored under its own derived key. No device category
        /// is read.
        /// </summary>
        public static bool add_FSTV_Payload(QACTSessionManagerNS.IQACTSessionManager sessionManager, QACTSessionManagerNS.ACDBFileManagerNS.IACDBFileManager acdbFilePro, uint tableID)
        {
            SystemDefaultDataUtilityInterOp.ISystemDefaultDataRepository sddRepo = null;
            UInt32 payloadSize = 0;

            sddRepo = new SystemDefaultDataUtilityInterOp.SystemDefaultDataRepositoryClass();

            bool infoAvail = true;
            List<QACTSessionManagerNS.ACDBFileManagerNS.PrimaryIndices> primaryKeys;
            acdbFilePro.GetPrimeIndicesList(tableID, out primaryKeys);
            if (primaryKeys != null && primaryKeys.Count == 0)
            {
                infoAvail = false;
            }

            List<QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices> secondaryKeys = null;
            if (infoAvail)
            {
                QACTSessionManagerNS.QSM_RESULT res = QACTSessionManagerNS.QSM_RESULT.SUCCESS;

                foreach (QACTSessionManagerNS.ACDBFileManagerNS.PrimaryIndices primaryKey in primaryKeys)
                {
                    secondaryKeys = new List<QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices>();
                    acdbFilePro.GetSecondaryIndicesList(tableID, primaryKey, out secondaryKeys);
                    if (secondaryKeys != null)
                    {
                        foreach (QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices secondaryKey in secondaryKeys)
                        {
                            // Uses the same module filter as the LSP pass, on the value before
                            // last.
                            if (secondaryKey.IdxValueList[secondaryKey.IdxValueList.Count - 2] != MID_FLUENCE_PROV2)
                            {
                                continue;
                            }
                            List<UInt32> secondaryValue = new List<UInt32>();
                            secondaryValue.AddRange(secondaryKey.IdxValueList);


                            UInt32 paramVersion = 0;
                            // FSTV is not named in versionUpdate, so it gets version 0.
                            versionUpdate(PID_FSTV, out paramVersion);

                            object def = new object();
                            switch (tableID)
                            {
                                case Audio:
                                    {
                                        UInt32[] depValue = new UInt32[1];
                                        // The Audio request takes nothing from the entry. Channel
                                        // count, activation id and all numeric arguments are 0.
                                        def = sddRepo.get_aud_system_default_data_payload(out payloadSize, PID_FSTV, paramVersion, SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_BEGIN, 0, SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_BEGIN, SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_BEGIN, SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE.SYSDEF_APPTYPE_BEGIN, SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_BEGIN, 0, 0, 0, 0, ref depValue);
                                        break;
                                    }
                                case Voice:
                                case LSM:
                                case ULP:
                                    {
                                        // Voice, LSM and ULP requests pass the enum default
                                        // processing rate and BEGIN or 0 everywhere else, so the
                                        // payload depends only on the PID and the version.
                                        def = sddRepo.get_voc_system_default_data_payload(out payloadSize, PID_FSTV, paramVersion, default(SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE), SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_BEGIN, 0, 0, SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_BEGIN, SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_BEGIN, SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_BEGIN, SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_BEGIN, SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_BEGIN, 0, 0, 0, 0, 0, 0);

                                        break;
                                    }
                            }
                            if (payloadSize > 0)
                            {
                                byte[] pData = (byte[])def;
                                List<UInt32> tempTXIndices = new List<UInt32>(secondaryKey.IdxValueList);
                                // The derived key keeps the primary key and every index value
                                // except the last, which becomes the FSTV id.
                                tempTXIndices[tempTXIndices.Count - 1] = PID_FSTV;
                                secondaryValue = new List<uint>(tempTXIndices);

                                QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices ss = new QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices(secondaryValue.ToArray());

                                res = acdbFilePro.SetCalData(tableID, primaryKey, ss, pData, true);

                                // Any failed write returns false. Otherwise the method returns
                                // true after every primary key has been walked.
                                if (res != QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                                {
                                    return false;
                                }

                            }

                        }
                    }
                }
            }
            return true;
        }
    }
}
