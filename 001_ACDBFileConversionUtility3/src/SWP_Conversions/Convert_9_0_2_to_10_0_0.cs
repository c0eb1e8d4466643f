/*
 * Moves every calibration file in a session from version 9.0.2 to 10.0.0, keeping the
 * MSM8998.LA.1.0 name. ConvertVers first adds one ADSP device property through the session
 * manager. Only when that succeeds is every file stamped with the new version, built from the
 * first file's SWP and codec names.
 */
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using System;
using System.Collections.Generic;
using System.Text;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    class Convert_9_0_2_to_10_0_0 : SWPConverter
    {
        public Convert_9_0_2_to_10_0_0()
        {
            FromVersion.SWPName = "MSM8998.LA.1.0";
            FromVersion.Major = 9;
            FromVersion.Minor = 0;
            FromVersion.Revision = 2;

            ToVersion.SWPName = "MSM8998.LA.1.0";
            ToVersion.Major = 10;
            ToVersion.Minor = 0;
            ToVersion.Revision = 0;

            // CPL info is forced to 0 here, rather than copied from the source file as in the
            // 8996-to-8998 converter.
            ToVersion.CplInfo = 0x00;

            GenerateSummary();
        }

        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool IsSuccess = true;
            List<IACDBFileManager> lstAcdbFileProviders = null;
            sessionManager.GetACDBFileManagers(out lstAcdbFileProviders);

            IACDBVersionInfo pAcdbVersionInfo = null;
            if (lstAcdbFileProviders.Count > 0)
            {
                pAcdbVersionInfo = lstAcdbFileProviders[0].FileInfo.VersionInfo;
            }
            else
            {
                // An empty session returns false before any change is made.
                ConversionSummary += ("No input acdb file is found. \\par ");
                return false;
            }

            string msg = "";
            bool isSccAdsp = AddSupportWDSPDevicePropterty(sessionManager, ref msg);
            ConversionSummary += msg;

            // A failure stops before any version is stamped. msg then holds the session manager's
            // log message, which has already been added to the summary.
            if (!isSccAdsp) return false;

            IACDBVersionInfo pAcdbVersionInfoToBe = new AcdbVersionInfo(pAcdbVersionInfo.SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, pAcdbVersionInfo.CodecName, ToVersion.CplInfo);
            
            foreach (IACDBFileManager acdbFilePro in lstAcdbFileProviders)
            {
                acdbFilePro.SetSoftwareVersionInfo(pAcdbVersionInfoToBe);
            }

            return IsSuccess;
        }

        public static bool AddSupportWDSPDevicePropterty(IQACTSessionManager sessionManager, ref string msg)
        {
            UInt32 enable = 0;
            // The new property's value is the 4-byte BitConverter encoding of a uint 0.
            QSMResult result = sessionManager.AddANewDevicePropertyADSP(0x1323E, BitConverter.GetBytes(enable));
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                msg = result.LogMessage;
                return false;
            }
            return true;
        }
    }
}
