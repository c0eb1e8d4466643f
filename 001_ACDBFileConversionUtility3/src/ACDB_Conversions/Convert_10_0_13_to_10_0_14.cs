/*
 * Upgrades ACDB files from 10.0.13 to 10.0.14. It stamps every file with the new version, then
 * sets the AUDIO_TX_AIG module's workspace version to 0 when the session already reports a version
 * for that module.
 */
using System.Collections.Generic;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    internal class Convert_10_0_13_to_10_0_14 : ACDBConverter
    {
        /// <summary>
        /// Instance field rather than const; it has to match the ID inside the Block XML below.
        /// </summary>
        uint audio_air_moduel_id = 0x010716;
        public Convert_10_0_13_to_10_0_14()
        {
            FromVersion.Major = 10;
            FromVersion.Minor = 0;
            FromVersion.Revision = 13;
            FromVersion.CplInfo = 0;

            ToVersion.Major = 10;
            ToVersion.Minor = 0;
            ToVersion.Revision = 14;
            ToVersion.CplInfo = 0;

            GenerateSummary();
        }

        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            var retVal = true;

            List<IACDBFileManager> fileManagers = null;
            sessionManager.GetACDBFileManagers(out fileManagers);

            AcdbVersionInfo newVersion = null;
            IACDBVersionInfo oldSWVersion = null;

            if (fileManagers.Count > 0)
            {
                oldSWVersion = fileManagers[0].FileInfo.VersionInfo;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            // Version fields come from the first file; only major, minor and revision are taken
            // from ToVersion.
            newVersion = new AcdbVersionInfo(oldSWVersion.SWPName,
                    ToVersion.Major, ToVersion.Minor, ToVersion.Revision, oldSWVersion.CodecName,
                    oldSWVersion.CplInfo);

            foreach (IACDBFileManager fileManager in fileManagers)
            {
                fileManager.SetSoftwareVersionInfo(newVersion);
            }

            //Add AIG module in ACDB 10_0_14 AIG module's version added to "0"
            uint? moduleVeriosn = null;
            var status = sessionManager.GetModuleVersion(audio_air_moduel_id, out moduleVeriosn);
            
            // Both conditions are needed: a failed lookup or a null version skips the update
            // entirely.
            if (status.Code == QSM_RESULT.SUCCESS &&  null != moduleVeriosn)
            {
                var tDoc = new XmlDocument();
                tDoc.LoadXml("<BLOCK_LIST><Block name=\"AUDIO_TX_AIG\" ID=\"0x00010716\" version=\"0\" type=\"BOTH\" /></BLOCK_LIST>");
                foreach (XmlNode block in tDoc.FirstChild)
                {
                    // The result is not read, so this update never affects the return value.
                    sessionManager.UpdateModuleVersion
                        (DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(block.Attributes["ID"].Value), block, false);
                }
            }

            // Always true here once any file exists.
            return (retVal);
        }
    }
}
