/*
 * Converts a session from the MSM8X09.1.0 codec to WCD9340.1.0 in a fixed order. It creates a
 * Codec file or resets profiles, adds the WCD9340 tables, WDSP workspace definitions and WDSP
 * device and global properties, then restamps every ACDB file's version. Static helpers on
 * Convert_WCD9335_1_0_to_WCD9340_1_0 and ConversionUtils do the work. Each step appends to
 * ConversionSummary, and any failure returns false at once with earlier steps left applied.
 */
using System.Collections.Generic;
using System.IO;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;

namespace ACDBFileConversionUtility3.Codec_Conversions
{
    /// <summary>
    /// CodecConverter.GetPossibleConversions finds this class by reflection and instantiates it
    /// through its parameterless constructor.
    /// </summary>
    class Convert_MSM8X09_1_0_to_WCD9340_1_0 : CodecConverter
    {
        /// <summary>
        /// Sets the codec names on the base's default version objects, then writes the header that
        /// Convert flushes right after construction.
        /// </summary>
        public Convert_MSM8X09_1_0_to_WCD9340_1_0()
        {
            FromVersion.CodecName = "MSM8X09.1.0";
            ToVersion.CodecName = "WCD9340.1.0";
            GenerateSummary();
        }
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            List<IACDBFileManager> acdbFileManagers = null;
            sessionManager.GetACDBFileManagers(out acdbFileManagers);
            IACDBFileManager vdspAcdbFilePro = null;
            // Find VdsP Codec ACDB file
            foreach (IACDBFileManager acdbFilePro in acdbFileManagers)
            {
                // The first file in the CODEC category is used. When there is none, the first step
                // creates a Codec file instead of resetting profiles.
                if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.CODEC)
                {
                    vdspAcdbFilePro = acdbFilePro;
                    break;
                }
            }

            // First - Create a Codec acdb file, or reset all the existing profiles
            string summary = "";
            if (vdspAcdbFilePro == null)
            {
                if (Convert_WCD9335_1_0_to_WCD9340_1_0.CreateACodecAcdbFile(sessionManager, ToVersion, ref summary))
                {
                    ConversionSummary += "Created a new Codec acdb file. \\par ";
                    ConversionSummary += summary;
                    ConversionSummary += "\\par ";
                }
                else
                {
                    ConversionSummary += "Failed to create a new Codec acdb file. \\par ";
                    ConversionSummary += summary;
                    ConversionSummary += "\\par ";
                    return false;
                }
            }
            else
            {
                string resetSummary = "";
                bool tmpStatus = ConversionUtils.ResetCodecProfiles(sessionManager, ref resetSummary);
                ConversionSummary += resetSummary;
                if (tmpStatus == false)
                {
                    return false;
                }
            }
            // Second - Add all the block structures for WCD9340
            if (Convert_WCD9335_1_0_to_WCD9340_1_0.AddNewWCD9340Tables(sessionManager, ToVersion, ref summary))
            {
                ConversionSummary += "Added all new WDSP tables in Codec acdb file. \\par ";
                ConversionSummary += summary;
                ConversionSummary += "\\par ";
            }
            else
            {
                ConversionSummary += "Failed to add new WDSP tables in Codec acdb file. \\par ";
                ConversionSummary += summary;
                ConversionSummary += "\\par ";
                return false;
            }

            // Third - Add the WDSP definitions in Workspace
            string wdspDefinitionsSummary = "";
            bool retval = Convert_WCD9335_1_0_to_WCD9340_1_0.AddWDSPDefinitionsInQWSPFile(sessionManager, ref wdspDefinitionsSummary);
            ConversionSummary += wdspDefinitionsSummary;
            if (retval == false)
            {
                return false;
            }

            // Fourth - Add all the WDSP device properties
            string devPropSummary = "";
            retval = Convert_WCD9335_1_0_to_WCD9340_1_0.AddWDSPDeviceProperties(sessionManager, ref devPropSummary);
            ConversionSummary += devPropSummary;
            if (retval == false)
            {
                return false;
            }

            string glbPropSummary = "";
            retval = Convert_WCD9335_1_0_to_WCD9340_1_0.AddWDSPGlobalProperties(sessionManager, ref glbPropSummary);
            ConversionSummary += glbPropSummary;
            if (retval == false)
            {
                return false;
            }

            // Update the AcdbVersionInfo for all acdb files
            IACDBVersionInfo tmpVer = null;
            // The new version copies the SWP name, numbers and CplInfo from the first file manager
            // and swaps in only ToVersion's codec name, so every file ends with the first file's
            // version numbers.
            if (acdbFileManagers.Count > 0)
            {
                tmpVer = acdbFileManagers[0].FileInfo.VersionInfo;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }
            AcdbVersionInfo newVer = new AcdbVersionInfo(tmpVer.SWPName,
                                            tmpVer.Major, tmpVer.Minor, tmpVer.Revision,
                                            ToVersion.CodecName, tmpVer.CplInfo);
            // The file list is fetched again after the earlier steps so the version stamp covers
            // the session's current files.
            sessionManager.GetACDBFileManagers(out acdbFileManagers);
            foreach (IACDBFileManager acdbFilePro in acdbFileManagers)
            {
                acdbFilePro.SetSoftwareVersionInfo(newVer);
            }

            // The workspace version ID is set only after every earlier step has succeeded.
            sessionManager.UpdateWSPVersionID("5");
            return true;
        }
    }
}
