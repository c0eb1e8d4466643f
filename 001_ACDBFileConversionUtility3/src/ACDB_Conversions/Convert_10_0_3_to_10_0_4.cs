/*
 * Converts ACDB files from 10.0.3 to 10.0.4. When the first file's platform name contains
 * "MSM8998", it rewrites the ADSP version definitions of five blocks. It then adds LEC support
 * through Convert_9_0_3_to_9_0_4 and runs that class's mute detection update on each audio-voice
 * file. Every file is stamped with 10.0.4, and the return value comes only from the LEC step.
 */
using System.Collections.Generic;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using obviro.mm.avt.UtilityLib.Enums;
using System;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    class Convert_10_0_3_to_10_0_4 : ACDBConverter
    {
        public Convert_10_0_3_to_10_0_4()
        {
            FromVersion.Major = 10;
            FromVersion.Minor = 0;
            FromVersion.Revision = 3;
            FromVersion.CplInfo = 0;

            ToVersion.Major = 10;
            ToVersion.Minor = 0;
            ToVersion.Revision = 4;
            ToVersion.CplInfo = 0;

            GenerateSummary();
        }

        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool success = true;
            List<IACDBFileManager> iFileProcessorList = null;
            sessionManager.GetACDBFileManagers(out iFileProcessorList);
            string swpName = "";
            AcdbVersionInfo versionInfo = null;
            IACDBVersionInfo origVerInfo = null;

            // With no files, a message is added to the summary and the method returns false before
            // any change.
            if (iFileProcessorList.Count > 0)
            {
                origVerInfo = iFileProcessorList[0].FileInfo.VersionInfo;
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
                // These are the first five block IDs from the 10.0.1 to 10.0.2 list, each with a
                // version one higher; for example, 0x00010F09 goes from 6 to 7.
                doc.LoadXml("<BLOCK_LIST><Block name=\"TX_VOICE_FV5ECNS_SM\" ID=\"0x00010F09\" version=\"7\" type=\"TX\" /><Block name=\"TX_VOICE_FV5ECNS_DM\" ID=\"0x00010F0A\" version=\"8\" type=\"TX\" /><Block name=\"TX_VOICE_FLUENCE_PROV2\" ID=\"0x00010F17\" version=\"4\" type=\"TX\" /><Block name=\"TX_VOICE_DM_FV5_BROADSIDE\" ID=\"0x00010F18\" version=\"4\" type=\"TX\" /><Block name=\"TX_VOICE_SMECNS_V2\" ID=\"0x00010F1F\" version=\"2\" type=\"TX\" /></BLOCK_LIST>");
                foreach(XmlNode item in doc.FirstChild)
                {
                    // Each Block node is sent together with its hex ID converted to a uint.
                    processResult = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(item.Attributes["ID"].Value), item, false);
                }
                if(processResult.Code == QSM_RESULT.SUCCESS)
                {
                    string info = "--> " + "Corrected FV6 block version definitions " + ConverterUtils.BREAKLINE;

                    ConversionSummary += "Input: Workspace file " + ConverterUtils.BREAKLINE;
                    ConversionSummary += (info + ConverterUtils.BREAKLINE);
                }
            }

            string loopSummary = "";

            // success is assigned only here, so the mute detection updates below do not affect the
            // return value.
            success = Convert_9_0_3_to_9_0_4.AddsupportforLEC_Module(sessionManager, ref loopSummary);
            ConversionSummary += loopSummary;

            // The record reuses the first file's platform name, codec name and CplInfo with
            // version 10.0.4.
            versionInfo = new AcdbVersionInfo(swpName, this.ToVersion.Major, this.ToVersion.Minor, this.ToVersion.Revision, origVerInfo.CodecName, origVerInfo.CplInfo);
            foreach (IACDBFileManager acdbFilePro in iFileProcessorList)
            {
                if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE && acdbFilePro.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                {
                    // The helper's returned text is appended to the summary.
                    ConversionSummary += Convert_9_0_3_to_9_0_4.MuteDetectionUpdates(acdbFilePro);
                }
                // Every file gets the 10.0.4 stamp, whether or not it is an audio-voice file.
                acdbFilePro.SetSoftwareVersionInfo(versionInfo);
            }
            return success;
        }
    }
}
