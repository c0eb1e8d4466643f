/*
 * Upgrades ACDB files from 10.0.5 to 10.0.6. For every file, it runs the 9.0.5→9.0.6 Fluence
 * v6-to-v7 update once for each ID in a fixed list, then stamps the file with the new version.
 * After all files, the helper's summary is appended. On platforms whose SWP name contains the
 * tested substring, five TX voice modules also get new workspace versions.
 */
using System.Collections.Generic;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    internal class Convert_10_0_5_to_10_0_6 : ACDBConverter
    {
        public Convert_10_0_5_to_10_0_6()
        {
            FromVersion.Major = 10;
            FromVersion.Minor = 0;
            FromVersion.Revision = 5;
            FromVersion.CplInfo = 0;

            ToVersion.Major = 10;
            ToVersion.Minor = 0;
            ToVersion.Revision = 6;
            ToVersion.CplInfo = 0;

            GenerateSummary();
        }

        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool retVal = true;

            List<IACDBFileManager> fileManagers = null;
            sessionManager.GetACDBFileManagers(out fileManagers);
            string input_swp = "";
            AcdbVersionInfo newVersion = null;
            IACDBVersionInfo oldSWVersion = null;

            if (fileManagers.Count > 0)
            {
                oldSWVersion = fileManagers[0].FileInfo.VersionInfo;
                input_swp = oldSWVersion.SWPName;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            // Each ID is passed as the last argument of updateFluence_v6_to_v7, once per file.
            List<uint> voice_ModuleList = new List<uint>() { 1, 5, 23, 24 };

            newVersion = new AcdbVersionInfo(oldSWVersion.SWPName,
                ToVersion.Major, ToVersion.Minor, ToVersion.Revision, oldSWVersion.CodecName,
                oldSWVersion.CplInfo);

            foreach (IACDBFileManager fileManager in fileManagers)
            {
                
                foreach (uint tId in voice_ModuleList)
                {
                    // retVal is overwritten on each call, so only a false result matters. The
                    // first one returns at once, leaving that file and all later ones at the old
                    // version and skipping the summary and module updates; files handled earlier
                    // keep the new version.
                    retVal = Convert_9_0_5_to_9_0_6.updateFluence_v6_to_v7(sessionManager, fileManager, tId);
                    if (!retVal)
                    {
                        return false;
                    }
                }

                fileManager.SetSoftwareVersionInfo(newVersion);
            }

            // Appended once after the loop, not per file.
            ConversionSummary += Convert_9_0_5_to_9_0_6.conversionSummary();

            // Contains, not Equals, so any SWP name with this substring qualifies.
            if (input_swp.Contains("MSM8998"))
            {
                // MTP: Update Version of below modules 
                XmlDocument doc = new XmlDocument();
                doc.LoadXml("<BLOCK_LIST><Block name=\"TX_VOICE_FV5ECNS_SM\" ID=\"0x00010F09\" version=\"8\" type=\"TX\" /><Block name=\"TX_VOICE_FV5ECNS_DM\" ID=\"0x00010F0A\" version=\"9\" type=\"TX\" /><Block name=\"TX_VOICE_FLUENCE_PROV2\" ID=\"0x00010F17\" version=\"6\" type=\"TX\" /><Block name=\"TX_VOICE_DM_FV5_BROADSIDE\" ID=\"0x00010F18\" version=\"5\" type=\"TX\" /><Block name=\"TX_VOICE_SMECNS_V2\" ID=\"0x00010F1F\" version=\"3\" type=\"TX\" /></BLOCK_LIST>");

                var status = new QSMResult();
                // ChildNodes yields all five Block elements in document order. Each is passed with
                // true as the last argument, where the other steps pass false.
                foreach (XmlNode block in doc.FirstChild.ChildNodes)
                {
                    status = sessionManager.UpdateModuleVersion
                        (DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(block.Attributes["ID"].Value), block, true);
                }

                // status holds only the last block's result, so the success line depends on
                // TX_VOICE_SMECNS_V2 alone; a failure adds nothing and keeps retVal true.
                if (status.Code == QSM_RESULT.SUCCESS)
                {
                    string log_message = "-->\\b Updated Fluence/Fluence Pro and SMECNS Modules \\b0 \\par ";
                    ConversionSummary += log_message;
                    ConversionSummary += "\\par ";
                }
            }

            return retVal;
        }
    }
}
