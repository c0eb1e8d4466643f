/*
 * Converts a session from WCD9326.1.0 to WCD9335.1.0 by changing only version information.
 * ConvertVers builds one version record from ToVersion plus the CplInfo of the first loaded file,
 * writes it to every file manager, and sets the workspace version ID to "4".
 */
using System.Collections.Generic;
using System.IO;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;

namespace ACDBFileConversionUtility3.Codec_Conversions
{
    class Convert_WCD9326_1_0_to_WCD9335_1_0: CodecConverter
    {
        #region Constructors
        /// <summary>
        /// Both tuples have 9.0.6 as their numbers, so the conversion changes only the SWP name
        /// (APQ8009.LA.1.0.1 to APQ8017.LE.1.0) and the codec name.
        /// </summary>
        public Convert_WCD9326_1_0_to_WCD9335_1_0()
        {
            FromVersion.CodecName = "WCD9326.1.0";
            ToVersion.CodecName = "WCD9335.1.0";

            FromVersion.SWPName = "APQ8009.LA.1.0.1";
            FromVersion.Major = 9;
            FromVersion.Minor = 0;
            FromVersion.Revision = 6;
            FromVersion.CodecName = "WCD9326.1.0";
            ToVersion.SWPName = "APQ8017.LE.1.0";
            ToVersion.Major = 9;
            ToVersion.Minor = 0;
            ToVersion.Revision = 6;
            ToVersion.CodecName = "WCD9335.1.0";
            GenerateSummary();
        }

        #endregion

        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            List<IACDBFileManager> aCDBFileManagers = null;
            sessionManager.GetACDBFileManagers(out aCDBFileManagers);
            foreach (IACDBFileManager aCDBFileManager in aCDBFileManagers)
            {
                if (aCDBFileManager.FileInfo.FileType == FILE_CATEGORY.CODEC)
                {
                    break;
                }
            }

            IACDBVersionInfo currentCodecVersionInfo = null;
            // An empty session has no CplInfo to reuse, so the method returns false after
            // recording why in the summary.
            if (aCDBFileManagers.Count > 0)
            {
                currentCodecVersionInfo = aCDBFileManagers[0].FileInfo.VersionInfo;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            // Everything except CplInfo comes from ToVersion, e.g. the result reads APQ8017.LE.1.0
            // 9.0.6 WCD9335.1.0 with the input file's CplInfo.
            AcdbVersionInfo ToSoftwareVersionInfo =
                new AcdbVersionInfo(
                ToVersion.SWPName,
                ToVersion.Major,
                ToVersion.Minor,
                ToVersion.Revision,
                ToVersion.CodecName,
                currentCodecVersionInfo.CplInfo);

            // The list is fetched again so the stamp reaches the managers the session holds at
            // this point.
            aCDBFileManagers = null;
            sessionManager.GetACDBFileManagers(out aCDBFileManagers);
            foreach (IACDBFileManager currAcdb in aCDBFileManagers)
            {
                currAcdb.SetSoftwareVersionInfo(ToSoftwareVersionInfo);
            }
            // This converter sets the workspace version ID to "4"; the other converters in this
            // group set "5".
            sessionManager.UpdateWSPVersionID("4");

            return true;
        }
    }
}
