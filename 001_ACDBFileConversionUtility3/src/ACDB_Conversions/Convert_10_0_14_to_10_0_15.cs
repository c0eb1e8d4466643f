/*
 * Upgrades ACDB files from 10.0.14 to 10.0.15. Every file gets the new version, and on the
 * SWP_SDM660_LA platform the DS1 module is stripped. Its data is removed from global files for
 * each listed topology ID through the 9.0.14→9.0.15 helper. The module itself is then dropped from
 * the workspace's ADSP module list.
 */
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.Enums;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    internal class Convert_10_0_14_to_10_0_15 : ACDBConverter
    {
        private const string SWP_SDM660_LA = "SDM660.LA.1.0";

        public Convert_10_0_14_to_10_0_15()
        {
            FromVersion.Major = 10;
            FromVersion.Minor = 0;
            FromVersion.Revision = 14;
            FromVersion.CplInfo = 0;

            ToVersion.Major = 10;
            ToVersion.Minor = 0;
            ToVersion.Revision = 15;
            ToVersion.CplInfo = 0;

            GenerateSummary();
        }

        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool retVal = true;

            List<IACDBFileManager> fileManagers = null;
            sessionManager.GetACDBFileManagers(out fileManagers);

            AcdbVersionInfo newVersion = null;
            IACDBVersionInfo oldSWVersion = null;
            string input_swp = "";

            // Empty input ends the step with false before any change.
            if (fileManagers.Count > 0)
            {
                oldSWVersion = fileManagers[0].FileInfo.VersionInfo;
                input_swp = oldSWVersion.SWPName;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            newVersion = new AcdbVersionInfo(oldSWVersion.SWPName,
                    ToVersion.Major, ToVersion.Minor, ToVersion.Revision, oldSWVersion.CodecName,
                    oldSWVersion.CplInfo);

            foreach (IACDBFileManager fileManager in fileManagers)
            {
                // The version is set before the removal, so a file is stamped even when its DS1
                // data is edited next.
                fileManager.SetSoftwareVersionInfo(newVersion);

                // Exact match on the first file's SWP name; other categories and platforms pass
                // through with only the version change.
                if (input_swp.Equals(SWP_SDM660_LA)
                    && (fileManager.FileInfo.FileType == FILE_CATEGORY.GLOBAL))
                {
                    //Remove Dolby DS1 data from ACDB
                    List<uint> topologies = new List<uint> { 1, 4 };
                    // Each removal returns summary text that is appended; the helper's outcome is
                    // not otherwise checked.
                    foreach (uint t in topologies)
                    {
                        ConversionSummary += Convert_9_0_14_to_9_0_15.removeDolbyDS1ModuleData(
                                                                                        fileManager, t);
                    }
                }
            }

            // Since, the DS1 module is removed from supported list of SDM660 Module, removing corresponding
            // moduel from Workspace file.
            if (input_swp.Equals(SWP_SDM660_LA))
            {
                //Remove Dolby DS1 module from Workspace file
                List<uint> dolbyModules = new List<uint>() { 0x010775 };
                // 0x010775 is the same ID as DS1AP_MODULE in the 10.0.11→10.0.12 step. Workspace
                // removal runs after all file data is edited.
                var status = sessionManager.RemoveUnsupportedModules(DSP_TYPE.ADSP, dolbyModules);

                if (status.Code == QSM_RESULT.SUCCESS)
                {
                    ConversionSummary += "Input: Removed DOLBY module from Workspace file \\par ";
                    ConversionSummary += "\\par ";
                }
                else
                {
                    // Only this failure makes the step return false; file edits already made stay
                    // in place.
                    ConversionSummary += "Failed to remove DOLBY modules in Workspace file. \\par";
                    retVal = false;
                }
            }

            return (retVal);
        }
    }
}
