/*
 * Converts ACDB files from 10.0.1 to 10.0.2. When the first file's platform name contains
 * "MSM8998", it first rewrites the ADSP version definitions of a fixed block list through the
 * session manager. It then adds MEC support across the session and runs the AVC/RVE and FNS_V2
 * updates on audio-voice files, using helpers from Convert_9_0_2_to_9_0_3. Finally it stamps every
 * file with 10.0.2. The return value comes only from the MEC step.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    class Convert_10_0_1_to_10_0_2 : ACDBConverter
    {
        public Convert_10_0_1_to_10_0_2()
        {
            FromVersion.Major = 10;
            FromVersion.Minor = 0;
            FromVersion.Revision = 1;
            FromVersion.CplInfo = 0;

            ToVersion.Major = 10;
            ToVersion.Minor = 0;
            ToVersion.Revision = 2;
            ToVersion.CplInfo = 0;

            GenerateSummary();
        }

        /// <summary>
        /// Function to convert ACDB files of version 10.0.1 to 10.0.2
        /// </summary>
        /// <param name="sessionManager">ACDB Session Manager</param>
        /// <returns>True if the conversion succeeds; false otherwise</returns>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool success = true;

            List<IACDBFileManager> iFileProcessorList = null;
            sessionManager.GetACDBFileManagers(out iFileProcessorList);
            AcdbVersionInfo versionInfo = null;
            IACDBVersionInfo origVerInfo = null;
            string swpName = "";
            // With no files, the method returns false before any update or version stamp.
            if (iFileProcessorList.Count > 0)
            {
                origVerInfo = iFileProcessorList[0].FileInfo.VersionInfo;
                // The first file's platform name drives both the platform check below and the new
                // version record.
                swpName = origVerInfo.SWPName;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. " + ConverterUtils.BREAKLINE;
                return false;
            }

            if (swpName.Contains("MSM8998"))
            {
                QSMResult processResult = new QSMResult();
                XmlDocument doc = new XmlDocument();
                // Each Block element carries a name, a hex ID, a version and a type; the string is
                // parsed into a document before use.
                doc.LoadXml("<BLOCK_LIST><Block name=\"TX_VOICE_FV5ECNS_SM\" ID=\"0x00010F09\" version=\"6\" type=\"TX\" /><Block name=\"TX_VOICE_FV5ECNS_DM\" ID=\"0x00010F0A\" version=\"7\" type=\"TX\" /><Block name=\"TX_VOICE_FLUENCE_PROV2\" ID=\"0x00010F17\" version=\"3\" type=\"TX\" /><Block name=\"TX_VOICE_DM_FV5_BROADSIDE\" ID=\"0x00010F18\" version=\"3\" type=\"TX\" /><Block name=\"TX_VOICE_SMECNS_V2\" ID=\"0x00010F1F\" version=\"1\" type=\"TX\" /><Block name=\"AUDIO_EANS_V2\" ID=\"0x0001091F\" version=\"0\" type=\"BOTH\"/><Block name=\"RX_VOICE_FNS_V2\" ID=\"0x00010F24\" version=\"0\" type=\"RX\" dynamicModule=\"true\"/></BLOCK_LIST>");
                // The string has no XML declaration, so FirstChild is the BLOCK_LIST root, and
                // iterating over it yields each Block element.
                foreach (XmlNode item in doc.FirstChild)
                {
                    // The hex ID attribute is turned into a uint for the call, and the whole Block
                    // node is passed along with it.
                    processResult = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(item.Attributes["ID"].Value), item, false);
                }
                if (processResult.Code == QSM_RESULT.SUCCESS)
                {
                    string info = "--> " + "Corrected FV6 block version definitions " + ConverterUtils.BREAKLINE;

                    ConversionSummary += "Input: Workspace file " + ConverterUtils.BREAKLINE;
                    ConversionSummary += (info + ConverterUtils.BREAKLINE);
                }
            }

            string loopSummary = "";

            // success is assigned only here, so the per-file updates below never change the return
            // value.
            success = Convert_9_0_2_to_9_0_3.AddsupportforMEC_Module(sessionManager, ref loopSummary);
            ConversionSummary += loopSummary;

            versionInfo = new AcdbVersionInfo(swpName, this.ToVersion.Major, this.ToVersion.Minor, this.ToVersion.Revision, origVerInfo.CodecName, origVerInfo.CplInfo);
            foreach (IACDBFileManager acdbFilePro in iFileProcessorList)
            {
                // Only audio-voice files get the AVC/RVE and FNS_V2 updates; the text each helper
                // returns is appended to the summary.
                if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                {
                    ConversionSummary += Convert_9_0_2_to_9_0_3.UpdateAVC_RVEData(sessionManager, acdbFilePro);
                    ConversionSummary += Convert_9_0_2_to_9_0_3.UpdateFNS_V2Data(acdbFilePro, sessionManager);
                }
                // Every file gets the 10.0.2 stamp, whatever its type.
                acdbFilePro.SetSoftwareVersionInfo(versionInfo);
            }
            return success;
        }
    }
}
