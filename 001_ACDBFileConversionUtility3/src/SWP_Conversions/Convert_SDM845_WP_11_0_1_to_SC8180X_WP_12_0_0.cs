/*
 * Converts SDM845.WP.1.0 11.0.1 data to SC8180X.WP.1.0 12.0.0. It first runs the SDM670-to-SDM855
 * converter on the same session, then stamps every file with this converter's target version. The
 * codec name is reused from the first file.
 */
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    class Convert_SDM845_WP_11_0_1_to_SC8180X_WP_12_0_0 : SWPConverter
    {
        Convert_SDM670_LA_11_0_1_to_SDM855_LA_12_0_0 warlockToHana;

        public Convert_SDM845_WP_11_0_1_to_SC8180X_WP_12_0_0()
        {
            base.FromVersion.SWPName = "SDM845.WP.1.0";
            base.FromVersion.Major = 11;
            base.FromVersion.Minor = 0;
            base.FromVersion.Revision = 1;
            base.FromVersion.CplInfo = 0;

            base.ToVersion.SWPName = "SC8180X.WP.1.0";
            base.ToVersion.Major = 12;
            base.ToVersion.Minor = 0;
            base.ToVersion.Revision = 0;
            base.ToVersion.CplInfo = 0;

            warlockToHana = new Convert_SDM670_LA_11_0_1_to_SDM855_LA_12_0_0();

            GenerateSummary();
        }

        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool ret_status = true;

            // The inner converter's result becomes this method's result unless no file is found.
            // Its changes are made before the empty-list check below.
            ret_status = warlockToHana.ConvertVers(sessionManager);

            AcdbVersionInfo toVersionInfo = null;
            IACDBVersionInfo iniVersionInfo = null;

            List<IACDBFileManager> acdbFileManagers = null;
            sessionManager.GetACDBFileManagers(out acdbFileManagers);

            // The empty check comes after the inner conversion has already run on the session.
            if (acdbFileManagers.Count > 0)
            {
                iniVersionInfo = acdbFileManagers[0].FileInfo.VersionInfo;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                ret_status = false;
                return ret_status;
            }

            toVersionInfo = new AcdbVersionInfo(base.ToVersion.SWPName, base.ToVersion.Major, base.ToVersion.Minor, base.ToVersion.Revision, iniVersionInfo.CodecName, base.ToVersion.CplInfo);

            // This loop runs after the inner conversion, so its version info is the last one
            // applied to each file.
            foreach (IACDBFileManager fileMgr in acdbFileManagers)
            {
                fileMgr.SetSoftwareVersionInfo(toVersionInfo);
            }

            // Nothing is appended after this header in this method.
            ConversionSummary += "=================================== \\par ";
            ConversionSummary += " Changes made to ACDB and QWSP \\par ";
            ConversionSummary += "=================================== \\par ";

            return ret_status;
        }
    }
}
