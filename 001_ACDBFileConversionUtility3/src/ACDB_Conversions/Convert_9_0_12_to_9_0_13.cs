/*
 * Upgrades the session's ACDB files from 9.0.12 to 9.0.13. Every file is first stamped with the
 * target version, built from the first file's platform, codec and CPL info. When the platform name
 * contains SWP_8998_LA, a DTMF detection module definition is then added to the workspace. A
 * failure to add that definition makes the method return false and puts an error line in the
 * summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.Enums;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using ACDBFileConversionUtility3.ACDB_Conversions;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    class Convert_9_0_12_to_9_0_13 : ACDBConverter
    {
        const uint DTMF_MODULE = 0x00010940;
        const uint VERSION_0 = 0;
        /// <summary>
        /// Matched with Contains, not Equals, so any platform name that includes it, such as
        /// "MSM8998.LA.1.0", selects the DTMF step.
        /// </summary>
        const string SWP_8998_LA = "MSM8998";

        public Convert_9_0_12_to_9_0_13()
        {
            FromVersion.Major = 9;
            FromVersion.Minor = 0;
            FromVersion.Revision = 12;
            ToVersion.Major = 9;
            ToVersion.Minor = 0;
            ToVersion.Revision = 13;
            GenerateSummary();
        }

        /// <summary>
        /// Returns false when there are no input files or when adding the DTMF definition fails;
        /// otherwise it returns true.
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
                // Every file gets the new version before any workspace change is attempted, so the
                // version stays set even if the DTMF step fails.
                acdbMgr.SetSoftwareVersionInfo(versionInfo);
            }

            if (inputSWPName.Contains(SWP_8998_LA))
            {
                XmlDocument doc = new XmlDocument();

                doc.LoadXml("<BLOCK_LIST><Block name=\"AUDPROC_MODULE_ID_DTMF_DETECTION\" ID=\"0x00010940\" version=\"0\" type=\"BOTH\" /></BLOCK_LIST>");
                // Initialized so that the status check has a value even if the loop doesn't run.
                QSMResult opStatus = new QSMResult();

                foreach (XmlNode blockInfo in doc.FirstChild)
                {
                    doc.RemoveAll();
                    opStatus = sessionManager.AddModuleDefinition(DSP_TYPE.ADSP, blockInfo);
                }

                // The status of the last AddModuleDefinition call decides both the summary text
                // and the return value.
                if (opStatus.Code == QSM_RESULT.SUCCESS)
                {
                    string Summary = "--> Added Audio DTMF module. \\par ";
                    ConversionSummary += "Input: Workspace file \\par ";
                    ConversionSummary += Summary;
                    ConversionSummary += "\\par ";
                }
                else
                {
                    ConversionSummary += "Failed to add DTMF module in Workspace file. \\par";
                    retVal = false;
                }
            }

            return retVal;
        }

    }
}
