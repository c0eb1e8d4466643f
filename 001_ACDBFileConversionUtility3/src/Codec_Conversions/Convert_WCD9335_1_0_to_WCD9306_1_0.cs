/*
 * Converts a session from WCD9335.1.0 to WCD9306.1.0 by changing only version information.
 * ConvertVers takes the CplInfo of the first loaded file, combines it with the ToVersion fields
 * into one record, writes that record to every file manager, and sets the workspace version ID to
 * "5".
 */
using System.Collections.Generic;
using System.IO;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;

namespace ACDBFileConversionUtility3.Codec_Conversions
{
    class Convert_WCD9335_1_0_to_WCD9306_1_0: CodecConverter
    {
        #region Constructors
        /// <summary>
        /// Moves from SWP MSM8952.LA.1.0 6.0.3 to APQ8076.LA.1.0 9.0.2, so the SWP name, major and
        /// revision and the codec name all change.
        /// </summary>
        public Convert_WCD9335_1_0_to_WCD9306_1_0()
        {
            FromVersion.SWPName = "MSM8952.LA.1.0";
            FromVersion.Major = 6;
            FromVersion.Minor = 0;
            FromVersion.Revision = 3;
            FromVersion.CodecName = "WCD9335.1.0";
            ToVersion.SWPName = "APQ8076.LA.1.0";
            ToVersion.Major = 9;
            ToVersion.Minor = 0;
            ToVersion.Revision = 2;
            ToVersion.CodecName = "WCD9306.1.0";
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
            // With no loaded files there is no CplInfo to carry over, so the method returns false
            // and notes it in the summary.
            if (aCDBFileManagers.Count > 0)
            {
                currentCodecVersionInfo = aCDBFileManagers[0].FileInfo.VersionInfo;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            // CplInfo is the only field taken from the input; the other five come from ToVersion.
            AcdbVersionInfo ToSoftwareVersionInfo =
                new AcdbVersionInfo(
                ToVersion.SWPName,
                ToVersion.Major,
                ToVersion.Minor,
                ToVersion.Revision,
                ToVersion.CodecName,
                currentCodecVersionInfo.CplInfo);

            // The list is fetched again before stamping, so every manager the session holds now
            // gets the new record.
            aCDBFileManagers = null;
            sessionManager.GetACDBFileManagers(out aCDBFileManagers);
            foreach (IACDBFileManager currAcdb in aCDBFileManagers)
            {
                currAcdb.SetSoftwareVersionInfo(ToSoftwareVersionInfo);
            }
            // Set only after every file has been stamped.
            sessionManager.UpdateWSPVersionID("5");

            return true;
        }
    }
}
