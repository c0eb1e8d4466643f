/*
 * Upgrades the session's ACDB files from 9.0.13 to 9.0.14. Every file is stamped with the target
 * version, built from the first file's platform, codec and CPL info. If the workspace reports a
 * version for the module held in audio_air_moduel_id, an AUDIO_TX_AIG block at version 0 is then
 * sent to UpdateModuleVersion. The method returns false only when there are no input files.
 */
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.Enums;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using ACDBFileConversionUtility3.ACDB_Conversions;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    class Convert_9_0_13_to_9_0_14cs : ACDBConverter
    {
        /// <summary>
        /// The XML fragment below repeats this ID as a literal, so the two values have to be
        /// changed together.
        /// </summary>
        uint audio_air_moduel_id = 0x00010716;

        public Convert_9_0_13_to_9_0_14cs()
        {
            FromVersion.Major = 9;
            FromVersion.Minor = 0;
            FromVersion.Revision = 13;
            ToVersion.Major = 9;
            ToVersion.Minor = 0;
            ToVersion.Revision = 14;
            GenerateSummary();
        }

        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool retVal = true;
            List<IACDBFileManager> acdbFileMgrs = null;

            sessionManager.GetACDBFileManagers(out acdbFileMgrs);
            AcdbVersionInfo versionInfo = null;
            IACDBVersionInfo inVersion = null;

            if (acdbFileMgrs.Count > 0)
            {
                inVersion = acdbFileMgrs[0].FileInfo.VersionInfo;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            versionInfo = new AcdbVersionInfo(inVersion.SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, inVersion.CodecName, inVersion.CplInfo);

            foreach (IACDBFileManager acdbMgr in acdbFileMgrs)
            {
                acdbMgr.SetSoftwareVersionInfo(versionInfo);
            }

            uint? AUDIO_AIR_VER = null;

            QSMResult result = sessionManager.GetModuleVersion(audio_air_moduel_id, out AUDIO_AIR_VER);

            // Both a success code and a non-null version are required; if either is missing, the
            // workspace is left unchanged.
            if (result.Code == QSM_RESULT.SUCCESS && (AUDIO_AIR_VER.HasValue))
            {
                XmlDocument doc = new XmlDocument();
                QSMResult opStatus = new QSMResult();

                doc.LoadXml("<BLOCK_LIST><Block name=\"AUDIO_TX_AIG\" "
                   + "ID=\"0x00010716\" version=\"0\" type=\"BOTH\" /></BLOCK_LIST>");

                foreach (XmlNode blockInfo in doc.FirstChild)
                {
                    // The update's status is not checked, so a failure here doesn't change the
                    // result or the summary.
                    sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(
                            blockInfo.Attributes["ID"].Value), blockInfo, false);
                }
            }
            return retVal;
        }
    }
}
