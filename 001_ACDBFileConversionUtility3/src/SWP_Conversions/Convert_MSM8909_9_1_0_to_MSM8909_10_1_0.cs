/*
 * Moves every loaded ACDB file's version record from one MSM8909.LA.3.0 version to another.
 * ConvertVers gets all file managers from the session and returns false with a summary note if
 * there are none. It then adds one device property through AddSupportWDSPDevicePropterty, and
 * stops if that fails. Only after that does it stamp each file with the target version, keeping
 * the codec name of the first file. The constructor sets both version records before
 * GenerateSummary is called.
 */
using System;
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    class Convert_MSM8909_9_1_0_to_MSM8909_10_1_0 : SWPConverter
    {
        public Convert_MSM8909_9_1_0_to_MSM8909_10_1_0()
        {
            base.FromVersion.SWPName = "MSM8909.LA.3.0";
            base.FromVersion.Major = 9;
            base.FromVersion.Minor = 1;
            base.FromVersion.Revision = 1;
            base.FromVersion.CplInfo = 0;

            base.ToVersion.SWPName = "MSM8909.LA.3.0";
            base.ToVersion.Major = 10;
            base.ToVersion.Minor = 1;
            base.ToVersion.Revision = 0;
            base.ToVersion.CplInfo = 0;

            GenerateSummary();
        }

        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            // ret_status is never changed afterwards; every failure path returns false directly
            // instead.
            bool ret_status = true;

            List<IACDBFileManager> acdbFileManagers = null;
            sessionManager.GetACDBFileManagers(out acdbFileManagers);

            AcdbVersionInfo toVersionInfo = null;
            IACDBVersionInfo iniVersionInfo = null;

            // The first manager's version info is used only to supply the codec name for every
            // file; an empty list leaves all files untouched.
            if (acdbFileManagers.Count > 0)
            {
                iniVersionInfo = acdbFileManagers[0].FileInfo.VersionInfo;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            //Global File Handling. We need to add new device configuration property.
            string msg = "";
            // The property is added once for the whole session, not per file. A failure returns
            // before any version is stamped, and the session's log message becomes the summary
            // text.
            bool result = AddSupportWDSPDevicePropterty(sessionManager, ref msg);
            ConversionSummary += msg;
            if (!result) return false;

            // Only CodecName comes from the input; for example a file with codec name X ends up as
            // MSM8909.LA.3.0 10.1.0 with codec X and CplInfo 0.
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
        /// uint gives four bytes. On failure msg is overwritten with the log message. On success
        /// msg is left as the caller passed it.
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
