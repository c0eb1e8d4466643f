/*
 * Relabels every loaded ACDB file from SDM845 11.0.1 to SDM670 11.0.1 without touching any
 * calibration data. ConvertVers builds one new version record and sets it on each file. The major,
 * minor and revision numbers stay the same and only the platform name changes, with the codec name
 * taken from the first file.
 */
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using System.IO;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    class SDM845_LA_11_0_1_to_SDM670_LA_11_0_1 : SWPConverter
    {
        public SDM845_LA_11_0_1_to_SDM670_LA_11_0_1()
        {
            FromVersion.SWPName     = "SDM845.LA.1.0";
            FromVersion.Major       = 11;
            FromVersion.Minor       = 0;
            FromVersion.Revision    = 1;
            FromVersion.CplInfo     = 0;

            ToVersion.SWPName       = "SDM670.LA.1.0";
            ToVersion.Major         = 11;
            ToVersion.Minor         = 0;
            ToVersion.Revision      = 1;
            ToVersion.CplInfo       = 0;

            GenerateSummary();
        }

        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool bStat = true;

            List<IACDBFileManager> acdbFileProList = null;
            sessionManager.GetACDBFileManagers(out acdbFileProList);
            AcdbVersionInfo newVer = null;
            IACDBVersionInfo swVerInfo = null;

            if (acdbFileProList.Count > 0)
            {
                swVerInfo = acdbFileProList[0].FileInfo.VersionInfo;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            newVer = new AcdbVersionInfo(ToVersion.SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, swVerInfo.CodecName, ToVersion.CplInfo);
            // The call is the left operand of &&, so it still runs on every file after an earlier
            // failure; with bStat first, short-circuiting would skip the remaining files.
            foreach (IACDBFileManager acdbFilePro in acdbFileProList)
            {
                // A failure on any file is kept in bStat.
                bStat = acdbFilePro.SetSoftwareVersionInfo(newVer) && bStat;
            }

            return bStat;
        }
    }
}
