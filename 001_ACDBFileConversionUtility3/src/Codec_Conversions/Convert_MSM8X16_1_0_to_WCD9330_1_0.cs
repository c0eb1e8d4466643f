/*
 * Converts a session from the MSM8X16 codec setup to WCD9330.1.0 by rewriting only version
 * information, with no table or profile changes. ConvertVers builds one version record from
 * ToVersion plus the CplInfo of the first loaded file, applies it to every file manager, and sets
 * the workspace version ID to "5".
 */
using System.Collections.Generic;
using System.IO;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;

namespace ACDBFileConversionUtility3.Codec_Conversions
{
    class Convert_MSM8X16_1_0_to_WCD9330_1_0: CodecConverter
    {
        #region Constructors
        /// <summary>
        /// Sets full from/to version tuples: from SWP MSM8916.WP.1.0 8.0.3 to the same SWP at 9.0.2
        /// with codec WCD9330.1.0.
        /// </summary>
        public Convert_MSM8X16_1_0_to_WCD9330_1_0()
        {
            FromVersion.SWPName = "MSM8916.WP.1.0";
            FromVersion.Major = 8;
            FromVersion.Minor = 0;
            FromVersion.Revision = 3;
            FromVersion.CodecName = "MSM8X52.1.0";
            ToVersion.SWPName = "MSM8916.WP.1.0";
            ToVersion.Major = 9;
            ToVersion.Minor = 0;
            ToVersion.Revision = 2;
            ToVersion.CodecName = "WCD9330.1.0";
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
            // With no loaded files there is no CplInfo to carry over, so the method stops with
            // false and a summary message.
            if (aCDBFileManagers.Count > 0)
            {
                currentCodecVersionInfo = aCDBFileManagers[0].FileInfo.VersionInfo;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }
            
            // Only CplInfo comes from the input file; the SWP name, major, minor, revision and
            // codec name all come from ToVersion.
            AcdbVersionInfo ToSoftwareVersionInfo = 
                new AcdbVersionInfo(
                ToVersion.SWPName,
                ToVersion.Major,
                ToVersion.Minor,
                ToVersion.Revision,
                ToVersion.CodecName,
                currentCodecVersionInfo.CplInfo);

            // The list is fetched again before stamping, so the update goes to the managers the
            // session holds at this point.
            aCDBFileManagers = null;
            sessionManager.GetACDBFileManagers(out aCDBFileManagers);
            foreach (IACDBFileManager currAcdb in aCDBFileManagers)
            {
                currAcdb.SetSoftwareVersionInfo(ToSoftwareVersionInfo);
            }
            // Set after every file is stamped.
            sessionManager.UpdateWSPVersionID("5");

            return true;
        }
    }
}
