/*
 * Upgrades the session's ACDB files from 9.0.11 to 9.0.12. Every file is stamped with the target
 * version, built from the first file's platform, codec and CPL info. When the platform name is
 * exactly SDM660.LA.1.0, each audio/voice file also gets a disabled custom CVD combinations global
 * property, and then the workspace version of the CUSTOM_BWE_CONFIG block is updated. The method
 * returns false only when there are no input files; a failed block update just leaves out the
 * summary lines.
 */
using System;
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.Enums;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using ACDBFileConversionUtility3.ACDB_Conversions;
using ResourcesLibrary;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    class Convert_9_0_11_to_9_0_12 : ACDBConverter
    {
        const uint DS1AP_MODULE = 0x00010775;
        const int AUDIOSPHERE_MODULE_ID = 0x00010916; //67862 decimal
        const uint VOICE_WAKEUP_V3_MODULE_ID = 0x00012C1C;
        const uint VOICE_WAKEUP_V3_ENABLE_PARAM_ID = 0x00012C1A;
        const string SWP_SDM660_LA = "SDM660.LA.1.0";
        const uint VERSION_0 = 0;

        public Convert_9_0_11_to_9_0_12()
        {
            FromVersion.Major = 9;
            FromVersion.Minor = 0;
            FromVersion.Revision = 11;
            ToVersion.Major = 9;
            ToVersion.Minor = 0;
            ToVersion.Revision = 12;
            GenerateSummary();
        }

        /// <summary>
        /// The per-file loop runs before the workspace update, and neither step depends on the
        /// result of the other.
        /// </summary>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool retVal = true;
            List<IACDBFileManager> acdbFileMgrs = null;

            sessionManager.GetACDBFileManagers(out acdbFileMgrs);
            string inputSWPName = "";
            IACDBVersionInfo inVersion = null;

            if (acdbFileMgrs.Count > 0)
            {
                inVersion = acdbFileMgrs[0].FileInfo.VersionInfo;
                inputSWPName = inVersion.SWPName;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            AcdbVersionInfo versionInfo = null;

            #region Code to initialize the version of the ACDB output.
            versionInfo = new AcdbVersionInfo(inVersion.SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, inVersion.CodecName, inVersion.CplInfo);
            #endregion

            foreach (IACDBFileManager acdbMgr in acdbFileMgrs)
            {
                if ((inputSWPName.Equals(SWP_SDM660_LA)) && (acdbMgr.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE))
                {
                    // Built with 0 and then marked disabled before it is attached as a global
                    // property.
                    CustomCVDCombinationsList cvdCombinationList = new CustomCVDCombinationsList(0);
                    cvdCombinationList.IsEnabled = false;

                    // Added only to audio/voice files of this platform. Other file types get just
                    // the version info on the next line.
                    acdbMgr.AddGlobalProperty(ACDBV3GlobalPropertyPIDS.CUSTOM_CVD_COMBINATIONS_GLOBAL_PROPERTY, cvdCombinationList);
                }

                acdbMgr.SetSoftwareVersionInfo(versionInfo);
            }

            if ((inputSWPName.Equals(SWP_SDM660_LA)))
            {
                XmlDocument doc = new XmlDocument();

                doc.LoadXml("<BLOCK_LIST><Block name=\"CUSTOM_BWE_CONFIG\" ID=\"0x00013259\" version=\"0\" type=\"BOTH\" /></BLOCK_LIST>");
                // Initialized so that the status check has a value even if the fragment has no
                // Block element.
                QSMResult opStatus = new QSMResult();

                foreach (XmlNode blockInfo in doc.FirstChild)
                {
                    // The block ID is read from the fragment's ID attribute and converted to a
                    // uint before the version update.
                    opStatus = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(blockInfo.Attributes["ID"].Value), blockInfo, false);
                }

                // A failed update is not reported and does not change retVal.
                if (opStatus.Code == QSM_RESULT.SUCCESS)
                {
                    string Summary = "--> Added CUSTOM_BWE config module. \\par ";
                    ConversionSummary += "Input: Workspace file \\par ";
                    ConversionSummary += Summary;
                    ConversionSummary += "\\par ";
                }
            }

            return retVal;
        }

    }
}
