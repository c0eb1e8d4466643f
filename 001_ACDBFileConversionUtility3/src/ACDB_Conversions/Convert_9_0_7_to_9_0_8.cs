/*
 * Upgrades loaded files from 9.0.7 to 9.0.8. When the first file's platform name contains MSM8998,
 * it first adds a Shoebox reverb module block to the workspace. If that fails, no file is
 * restamped and false is returned. Otherwise every file gets version info built from the first
 * file's codec and CPL data with the 9.0.8 numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using QACTSessionManagerNS = com.obviro.mm.avt.qact.QACTSessionManagerNS;
using ACDBFileManagerNS = com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;


namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    class Convert_9_0_7_to_9_0_8 : ACDBConverter
    {
        public Convert_9_0_7_to_9_0_8()
        {
            this.FromVersion.Major = 9;
            this.FromVersion.Minor = 0;
            this.FromVersion.Revision = 7;

            this.ToVersion.Major = 9;
            this.ToVersion.Minor = 0;
            this.ToVersion.Revision = 8;

            GenerateSummary();
        }
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool retStatus = true;
            List<ACDBFileManagerNS.IACDBFileManager> aCDBFilesObj = null;

            sessionManager.GetACDBFileManagers(out aCDBFilesObj);

            string codecType = "";
            ACDBFileManagerNS.IACDBVersionInfo acVInfo = null;

            if (aCDBFilesObj.Count > 0)
            {
                acVInfo = aCDBFilesObj[0].FileInfo.VersionInfo;

                codecType = acVInfo.SWPName;
            }

            // Contains is a substring test, so any platform name that includes MSM8998 qualifies.
            if (codecType.Contains("MSM8998"))
            {
                string sConSummary = "";

                if (AddsupportforVRShoebox_Module(sessionManager, ref sConSummary))
                {
                    ConversionSummary += sConSummary;
                }
                else
                {
                    // On failure the module's summary text is not copied into ConversionSummary,
                    // and the restamp below is skipped.
                    retStatus = false;
                }
            }
     
            if(retStatus && acVInfo != null)
            {
                // acVInfo is null when no files are loaded; there is then nothing to stamp.
                ACDBFileManagerNS.IACDBVersionInfo ToVersionInfo = new ACDBFileManagerNS.AcdbVersionInfo(
                    codecType,
                    ToVersion.Major,
                    ToVersion.Minor,
                    ToVersion.Revision,
                    acVInfo.CodecName,
                    acVInfo.CplInfo);

                foreach (ACDBFileManagerNS.IACDBFileManager dataIt in aCDBFilesObj)
                {
                    dataIt.SetSoftwareVersionInfo(ToVersionInfo);
                }
            }

            return retStatus;
        }
        /// <summary>
        /// Adds the single Block described in the XML to the ADSP module definitions through
        /// AddModule, and reports the outcome in ConSummary. Returns true only when the last
        /// AddModule result is SUCCESS.
        /// </summary>
        public static bool AddsupportforVRShoebox_Module(QACTSessionManagerNS.IQACTSessionManager sessionManager, ref string ConSummary)
        {
            string tmpSummary;
            QACTSessionManagerNS.QSMResult retStatus = new QACTSessionManagerNS.QSMResult();
            XmlDocument newModuleShoebox = new XmlDocument();
            newModuleShoebox.LoadXml("<BLOCK_LIST><Block name=\"AUDPROC_MODULE_ID_SHOEBOX\" ID=\"0x00010938\" version=\"0\" type=\"BOTH\"/></BLOCK_LIST>");
               
            foreach (XmlNode block in newModuleShoebox.FirstChild)
            {
                newModuleShoebox.RemoveAll();

                retStatus = sessionManager.AddModule(obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.ADSP, block);//add Shobox module info to area vector file
            }
            // The check uses the result of the last AddModule call made in the loop.
            if(retStatus.Code == QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                tmpSummary = "Added support for Shoebox reverb module";
                ConSummary += "Input: Workspace file \\par ";
                ConSummary += tmpSummary;
                ConSummary += "\\par ";
            }
            else
            {
                // The caller copies ConSummary only on success, so this text does not reach
                // ConversionSummary.
                ConSummary += "Failed to add Shoebox modules in Workspace file. \\par";
                return false;
            }

            return true;
        }
      }

    }
