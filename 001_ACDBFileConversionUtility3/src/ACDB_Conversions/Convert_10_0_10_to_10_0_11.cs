/*
 * One step of the conversion chain, from 10.0.10 to 10.0.11, both with CplInfo 0. ConvertVers
 * writes the new version onto every file manager, taking the SWP name, codec name and CplInfo from
 * the first file. It then calls Add_RAS_FIR_DefinitionsToQWSPFile to add the modules listed in
 * that method's inline XML and appends the method's message to the summary.
 */
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.Xml;
using obviro.mm.avt.UtilityLib.Enums;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    class Convert_10_0_10_to_10_0_11 : ACDBConverter
    {
        public Convert_10_0_10_to_10_0_11()
        {
            FromVersion.Major = 10;
            FromVersion.Minor = 0;
            FromVersion.Revision = 10;
            // Because CplInfo is 0 rather than null, GetPossibleConversions picks this step only
            // for a workspace whose CplInfo is null or 0.
            FromVersion.CplInfo = 0;

            ToVersion.Major = 10;
            ToVersion.Minor = 0;
            ToVersion.Revision = 11;
            ToVersion.CplInfo = 0;
            GenerateSummary();
        }
        public override bool ConvertVers(com.obviro.mm.avt.qact.QACTSessionManagerNS.IQACTSessionManager sessionManager)
        {
            bool ret = true;
            List<IACDBFileManager> acdbFiles = null;
            sessionManager.GetACDBFileManagers(out acdbFiles);
            AcdbVersionInfo updatedAcdbInfo = null;
            IACDBVersionInfo acdbInfo = null;

            // With no file managers there is no version to copy, so the step fails with a message.
            if (acdbFiles.Count > 0)
            {
                acdbInfo = acdbFiles[0].FileInfo.VersionInfo;
                string swp = acdbInfo.SWPName;
            }
            else
            {
                ConversionSummary += @"No input acdb file is found. " + @" \par ";
                return false;
            }

            // Only the numbers change; every file gets the first file's names and CplInfo.
            updatedAcdbInfo = new AcdbVersionInfo(
                acdbInfo.SWPName,
                ToVersion.Major,
                ToVersion.Minor,
                ToVersion.Revision,
                acdbInfo.CodecName,
                acdbInfo.CplInfo);

            foreach (IACDBFileManager acdbFM in acdbFiles)
            {
                acdbFM.SetSoftwareVersionInfo(updatedAcdbInfo);
            }

            string msg = "";
            ret = Add_RAS_FIR_DefinitionsToQWSPFile(sessionManager, ref msg);

            ConversionSummary += msg;
            ConversionSummary += @"\par ";

            if (!ret)
            {
                return ret;
            }

            return ret;
        }
       /// <summary>
       /// Adds each Block node as an ADSP module and returns false at the first failed AddModule.
       /// </summary>
       public static bool Add_RAS_FIR_DefinitionsToQWSPFile(IQACTSessionManager sessionManager, ref string msg)
        {
            // The list below has two nodes, so the first AddModule always overwrites this starting
            // value before the check after the loop.
            QSMResult result = new QSMResult();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml("<BLOCK_LIST>" +
                    "<Block name=\"AUDIO_FIR_TUNING_FILTER\" ID=\"0x00010921\" version=\"0\" type=\"RX\" />" +
                    "<Block name=\"AUDIO_CFCM\" ID=\"0x00010933\" version=\"0\" type=\"RX\" />" +
                    "</BLOCK_LIST>");

            // Modules are added in document order. The code does not undo modules already added
            // when a later one fails, and in that case msg is left unchanged.
            foreach (XmlNode node in xmlDoc.FirstChild.ChildNodes)
            {
                result = sessionManager.AddModule(DSP_TYPE.ADSP, node);
                if (result.Code != QSM_RESULT.SUCCESS)
                {
                    break;
                }
            }
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                return false;
            }
            else
            {
                msg = @"-->" + @"\b" + @" Added MC FIR and CFCM Modules " + @"\b0" + @" \par ";
            }
            return true;
        }
    }
}
