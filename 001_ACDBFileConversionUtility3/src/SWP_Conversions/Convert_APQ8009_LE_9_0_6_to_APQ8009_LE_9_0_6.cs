/*
 * Moves APQ8009.LE.1.0.1 9.0.6 data to APQ8017.LE.1.0 at the same 9.0.6 version by adding an
 * LSM_MODULE_ACD module definition and an LSM topology holding it to the workspace. ConvertVers
 * only runs AddsupportforaACD_ModuleandTopo and copies the text that step builds into
 * ConversionSummary; the ACDB files are read but not modified here.
 */
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using obviro.mm.avt.UtilityLib.Enums;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.Xml;
using QACTSessionManagerNS = com.obviro.mm.avt.qact.QACTSessionManagerNS;



namespace ACDBFileConversionUtility3.SWP_Conversions
{
    class Convert_APQ8009_LE_9_0_6_to_APQ8009_LE_9_0_6 : SWPConverter
    {
        /// <summary>
        /// Only the SWP name changes; the major, minor and revision numbers stay 9.0.6 on both
        /// sides.
        /// </summary>
        public Convert_APQ8009_LE_9_0_6_to_APQ8009_LE_9_0_6()
        {
            FromVersion.SWPName = "APQ8009.LE.1.0.1";
            FromVersion.Major = 9;
            FromVersion.Minor = 0;
            FromVersion.Revision = 6;
            ToVersion.SWPName = "APQ8017.LE.1.0";
            ToVersion.Major = 9;
            ToVersion.Minor = 0;
            ToVersion.Revision = 6;
            GenerateSummary();
        }

        /// <summary>
        /// Returns false only when the module or topology step fails. An empty file list does not
        /// stop the workspace update.
        /// </summary>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool retVal = true;
            List<IACDBFileManager> inputAcdbFiles = null;
            sessionManager.GetACDBFileManagers(out inputAcdbFiles);
            IACDBVersionInfo fileVersionInfo = null;

            if (inputAcdbFiles.Count > 0)
            {
                fileVersionInfo = inputAcdbFiles[0].FileInfo.VersionInfo;
                string installedSWP = fileVersionInfo.SWPName;
            }

            string ConversionSummary1 = "";
            // The summary text is appended on success and on failure. The return value
            // reports whether the step succeeded.
            if (!AddsupportforaACD_ModuleandTopo(sessionManager, ref ConversionSummary1))
                retVal = false;
            // The step's text is copied into the summary on both success and failure.
            this.ConversionSummary += ConversionSummary1;
            return retVal;
            
        }

        /// <summary>
        /// Adds the module first, then the topology, and returns false at the first failure, so the
        /// topology is never added when the module step fails. Text is appended to the caller's
        /// ConSummary, which keeps its earlier content.
        /// </summary>
        public static bool AddsupportforaACD_ModuleandTopo(IQACTSessionManager sessionManager, ref string ConSummary)
        {
            
            string varvalue;
            QSMResult result = new QSMResult();
            XmlDocument varNode = new XmlDocument();

            varNode.LoadXml("<BLOCK_LIST><Block name=\"LSM_MODULE_ACD\" ID=\"0x00012C1E\" version=\"0\" type=\"BOTH\"/></BLOCK_LIST>");
            // Each Block element becomes one AddModule call on the ADSP workspace. With the single
            // block here, result is that call's outcome.
            foreach (System.Xml.XmlNode varblockNode in varNode.FirstChild)
            {
                varNode.RemoveAll();
                result = sessionManager.AddModule(DSP_TYPE.ADSP, varblockNode);
            }
            if (result.Code == QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                varvalue = "Added support for Shoebox reverb module";
                ConSummary = ConSummary + @"Input: Workspace file \par ";
                ConSummary = ConSummary + varvalue;
                ConSummary = ConSummary + @"\par ";
            }
            else
            {
                ConSummary = ConSummary + @"Failed to add Shoebox modules in Workspace file. \par";
                return false;
            }
            varNode.RemoveAll();
            // The topology lists the single LSM_MODULE_ACD block and is added under AREA.LSM.
            varNode.LoadXml("<TOPOLOGY name=\"LSM_TX_TOPOLOGY_ID_ACD\" ID=\"0x00012C1F\" type=\"RX\"><Block name=\"LSM_MODULE_ACD\" ID=\"0x00012C1E\" inBasicView=\"true\" /></TOPOLOGY>");
            result = sessionManager.AddNewTopology(varNode.FirstChild, AREA.LSM);
            if (result.Code == QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                varvalue = "Added support for ACD.";
                ConSummary = ConSummary + @"Input: Workspace file \par ";
                ConSummary = ConSummary + varvalue;
                ConSummary = ConSummary + @"\par ";
            }
            else
            {
                ConSummary = ConSummary + @"Failed to add  support for ACD topology. \par";
                return false;
            }
            return true;
        }

    }

}
