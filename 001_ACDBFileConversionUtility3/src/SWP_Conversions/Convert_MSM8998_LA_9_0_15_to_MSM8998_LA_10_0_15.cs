/*
 * Moves every loaded ACDB file from MSM8998.LA.1.0 9.0.15 to 10.0.15. ConvertVers returns false
 * with a summary note when no file is loaded. It then adds one device property through the static
 * helper and stops if that fails. Only after that does it stamp each file with the target version,
 * keeping the first file's codec name.
 */
using System;
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    class Convert_MSM8998_LA_9_0_15_to_MSM8998_LA_10_0_15 : SWPConverter
    {
        public Convert_MSM8998_LA_9_0_15_to_MSM8998_LA_10_0_15()
        {
            base.FromVersion.SWPName = "MSM8998.LA.1.0";
            base.FromVersion.Major = 9;
            base.FromVersion.Minor = 0;
            base.FromVersion.Revision = 15;

            base.ToVersion.SWPName = "MSM8998.LA.1.0";
            base.ToVersion.Major = 10;
            base.ToVersion.Minor = 0;
            base.ToVersion.Revision = 15;
            base.ToVersion.CplInfo = 0;

            GenerateSummary();
        }

        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            // ret_status is never changed afterwards; each failure path returns false directly
            // instead.
            bool ret_status = true;

            List<IACDBFileManager> acdbFileManagers = null;
            sessionManager.GetACDBFileManagers(out acdbFileManagers);

            AcdbVersionInfo toVersionInfo = null;
            IACDBVersionInfo iniVersionInfo = null;

            if (acdbFileManagers.Count > 0)
            {
                // The first manager's version info supplies only the codec name used for every
                // file.
                iniVersionInfo = acdbFileManagers[0].FileInfo.VersionInfo;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            //Global File Handling. We need to add new device configuration property.
            string msg = "";
            // The property is added once for the whole session. A failure returns before any file
            // is stamped, leaving the session's log message as the summary text.
            bool result = AddSupportWDSPDevicePropterty(sessionManager, ref msg);
            ConversionSummary += msg;
            if (!result) return false;

            // A file with codec name X ends up as MSM8998.LA.1.0 10.0.15 with codec X and CplInfo
            // 0.
            toVersionInfo = new AcdbVersionInfo(
                base.ToVersion.SWPName,
                base.ToVersion.Major,
                base.ToVersion.Minor,
                base.ToVersion.Revision,
                iniVersionInfo.CodecName,
                base.ToVersion.CplInfo);

            foreach (IACDBFileManager fileMgr in acdbFileManagers)
            {
                fileMgr.SetSoftwareVersionInfo(toVersionInfo);
            }

            return ret_status;
        }

        /// <summary>
        /// Writes property id 78398 with a four-byte zero value, since BitConverter.GetBytes of a
        /// uint gives four bytes. On failure msg becomes the log message; on success msg keeps the
        /// caller's text.
        /// </summary>
        public static bool AddSupportWDSPDevicePropterty(IQACTSessionManager sessionManager, ref string msg)
        {
            uint WDSPMode = 0;

            QSMResult res = sessionManager.AddANewDevicePropertyADSP(78398u, BitConverter.GetBytes(WDSPMode));

            if (res.Code != QSM_RESULT.SUCCESS)
            {
                msg = res.LogMessage;
                return false;
            }

            return true;
        }
    }
}
