/*
 * Converts the in-memory ACDB files from 10.0.7 to 10.0.8, based on the state of the DS1AP module.
 * ConvertVers asks the session manager for that module's version. A failed query returns false
 * with nothing changed, and a missing module only stamps the new version. When the module is at
 * version 0, audio-voice files get the DS1AP updates from the 9.0.6-to-9.0.7 converter, using the
 * topologies that contain the module. Every file then gets the new version, and the module is
 * raised to version 2 in the workspace.
 */
using Enums = obviro.mm.avt.UtilityLib.Enums;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.Collections.Generic;
using System.Xml;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    class Convert_10_0_7_to_10_0_8 : ACDBConverter
    {
        #region Constants
        /// <summary>
        /// This module ID is looked up in the workspace, and the same value appears as the ID
        /// attribute in the block XML below.
        /// </summary>
        private const uint DS1AP_MODULE = 0x00010775;
        private const uint VERSION_0 = 0x0;
        #endregion
        public Convert_10_0_7_to_10_0_8()
        {
            //Update version information for the ACDB File Conversion.
            this.FromVersion.Major = 10;
            this.FromVersion.Minor = 0;
            this.FromVersion.Revision = 7;
            this.FromVersion.CplInfo = 0;

            this.ToVersion.Major = 10;
            this.ToVersion.Minor = 0;
            this.ToVersion.Revision = 8;
            this.ToVersion.CplInfo = 0;
            //Generate Summary.
            this.GenerateSummary();
        }
        //Performs version conversions.
        public override bool ConvertVers(com.obviro.mm.avt.qact.QACTSessionManagerNS.IQACTSessionManager sessionManager)
        {
            bool rVal = true;
            //Retrieve the SWPName, CodecName and CPL Major 
            List<IACDBFileManager> theFileManagers = null;
            sessionManager.GetACDBFileManagers(out theFileManagers);
            string strSWPName = "";
            AcdbVersionInfo theTargetVersion = null;
            IACDBVersionInfo theCurrentVersion = null;
            if (theFileManagers.Count > 0)
            {
                theCurrentVersion = theFileManagers[0].FileInfo.VersionInfo;
                // Only the first file's SWPName, CodecName and CplInfo go into the target version
                // that all files share.
                strSWPName = theCurrentVersion.SWPName;
            }
            //Get DS1AP module version.
            QSMResult result = new QSMResult();
            XmlDocument xmlData = new XmlDocument();
            uint? ds1apModuleVersion;
            result = sessionManager.GetModuleVersion(DS1AP_MODULE, out ds1apModuleVersion);
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                this.ConversionSummary += "--> Unable to get version for DS1AP module!";
                return false;
            }
            theTargetVersion = new AcdbVersionInfo(strSWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, theCurrentVersion.CodecName, theCurrentVersion.CplInfo);
            // A null version together with a SUCCESS code means the module is absent. The files
            // still move to 10.0.8, and true is returned.
            if (!ds1apModuleVersion.HasValue)
            {
                this.ConversionSummary += "--> DS1AP module does not exist! Empty conversion provided.";
                //Update in-memory ACDB Files.
                foreach (IACDBFileManager fileManager in theFileManagers)
                {
                    fileManager.SetSoftwareVersionInfo(theTargetVersion);
                }
                return true;
            }
            // The topology list is built once and reused for every audio-voice file.
            List<uint> topologyList = Convert_9_0_6_to_9_0_7.GetTopologyListContainingModule(sessionManager, DS1AP_MODULE);
            foreach (IACDBFileManager fileManager in theFileManagers)
            {
                // DS1AP updates apply only to audio-voice files and only while the module is still
                // at version 0. Other files just get the new version.
                if (fileManager.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE && ds1apModuleVersion.Value == 0x00000000)
                {
                    ConversionSummary += Convert_9_0_6_to_9_0_7.DS1AP_Updates(fileManager, topologyList);
                }
                //Update version.
                fileManager.SetSoftwareVersionInfo(theTargetVersion);
            }
            //Update the new version for module.
            if (ds1apModuleVersion.Value == 0x00000000)
            {
                // This single block entry sets AUDIO_DS1AP to version 2, and its ID string is
                // converted to a uint for the call below.
                xmlData.LoadXml("<BLOCK_LIST><Block name=\"AUDIO_DS1AP\" ID=\"0x00010775\" version=\"2\" type=\"RX\" /></BLOCK_LIST>");
                // The result of the last node decides the summary. Failure here is told in the
                // summary and returns false.
                foreach (XmlNode node in xmlData.FirstChild)
                {
                    result = sessionManager.UpdateModuleVersion(Enums.DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(node.Attributes["ID"].Value), node, false);
                }
                if (result.Code == QSM_RESULT.SUCCESS)
                {
                    string summaryMessage = "--> Updated DS1AP module version. \\par ";
                    ConversionSummary += "Input: Workspace file \\par ";
                    ConversionSummary += summaryMessage;
                    ConversionSummary += "\\par ";
                }
                else
                {
                    // The files already carry 10.0.8 at this point, so returning false here does
                    // not roll their version back.
                    this.ConversionSummary += "--> Unable to update version for DS1AP module!";
                    rVal = false;
                }
            }
            return rVal;
        }
    }
}
