/*
 * Converts the loaded acdb files from SWP version 9.0.12 to 10.0.12. The constructor records the
 * source and target versions. ConvertVers then reads the current version from the first file
 * manager and runs the shared WDSP device-property helper over the session. Only if that helper
 * succeeds does it stamp every file with the new version numbers.
 */
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using System.Collections.Generic;
using System.Windows;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using ACDBFileConversionUtility3.ACDB_Conversions;
using System.Windows.Controls;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    class Convert_MSM8998_WP_9_0_12_to_MSM8998_WP_10_0_12 : SWPConverter
    {
        public Convert_MSM8998_WP_9_0_12_to_MSM8998_WP_10_0_12() : base()
        {
            FromVersion.SWPName = "MSM8998.WP.1.0";
            FromVersion.Major = 9;
            FromVersion.Minor = 0;
            FromVersion.Revision = 12;
            ToVersion.SWPName = "MSM8998.WP.1.0";
            ToVersion.Major = 10;
            ToVersion.Minor = 0;
            ToVersion.Revision = 12;
            ToVersion.CplInfo = 0;
            ToVersion.CodecName = "WCD9340.1.0";
            GenerateSummary();
        }
        /*
         * - Added new "Device Properties" structure in .acdb file to support SiP-16 subsystem. See updated 80-NV032-8 for details.
         * - Added SWP version 10.0 to support SWP association.
         */
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool bRet = true;

            List<IACDBFileManager> acdbFileManagers;
            sessionManager.GetACDBFileManagers(out acdbFileManagers);

            AcdbVersionInfo toVersion = null;
            IACDBVersionInfo currentVersion = null;

            // proceed only if necessary conditions are confirmed.
            if (acdbFileManagers.Count > 0)
            {
                // Only the first file's version is read. Its SWP name and codec name are reused
                // for every file stamped below.
                currentVersion = acdbFileManagers[0].FileInfo.VersionInfo;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            // (1) Update all acdb file(s) to support WDSP entries in device properties. 
            string summary = "";
            // The helper writes its own report into summary. A false result returns before any
            // file is stamped, so no file receives version 10.0.12.
            bRet = Convert_9_0_2_to_10_0_0.AddSupportWDSPDevicePropterty(sessionManager, ref summary);
            ConversionSummary += summary;
            if(bRet == false)
            {
                return false;
            }
            // Example: a first file at MSM8998.WP.1.0 9.0.12 with codec C becomes 10.0.12 with
            // codec C and CplInfo 0. ToVersion.SWPName and ToVersion.CodecName are not used here.
            toVersion = new AcdbVersionInfo(currentVersion.SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, currentVersion.CodecName, ToVersion.CplInfo);
            foreach (IACDBFileManager mngr in acdbFileManagers)
            {
                // Every file gets the same version object, whatever its file type.
                mngr.SetSoftwareVersionInfo(toVersion);
            }
            return bRet;
        }
    }    
}
