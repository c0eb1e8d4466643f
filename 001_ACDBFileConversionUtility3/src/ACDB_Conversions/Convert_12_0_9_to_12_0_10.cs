/*
 * Upgrades ACDB files from 12.0.9 to 12.0.10. The new version is built from the first file's
 * version info and stamped on every file. One TDMDATAFORMAT entry is then appended to the session
 * manager's existing AFETDMDATAFORMAT_LIST, and the list is written back. If that list is absent,
 * the method returns false after the version stamping.
 */
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    /// <summary>
    /// This class contains update for the following changes:
    /// 
    /// AddLINEAR_PCM_DATA_PACKED_16BIT TDM data format 
    /// </summary>
    class Convert_12_0_9_to_12_0_10 : ACDBConverter
    {
        #region Ctor
        /// <summary>
        /// Source range 12.0.9, target 12.0.10, both with CplInfo 0; GenerateSummary runs after
        /// both are set.
        /// </summary>
        public Convert_12_0_9_to_12_0_10()
        {
            this.FromVersion.Major = 12;
            this.FromVersion.Minor = 0;
            this.FromVersion.Revision = 9;
            this.FromVersion.CplInfo = 0;

            this.ToVersion.Major = 12;
            this.ToVersion.Minor = 0;
            this.ToVersion.Revision = 10;
            this.ToVersion.CplInfo = 0;

            GenerateSummary();
        }
        #endregion

        #region ACDBConverter Members
        /// <summary>
        /// Implements abstract method in base class
        /// </summary>
        /// <param name="sessionManager"></param>
        /// <returns></returns>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool res = true;
            List<IACDBFileManager> acdbFileManagers = null;

            sessionManager.GetACDBFileManagers(out acdbFileManagers);
            AcdbVersionInfo newVersion = null;
            IACDBVersionInfo curver = null;

            // An empty file list adds a message to the summary and fails before anything changes.
            if (acdbFileManagers.Count > 0)
            {
                curver = acdbFileManagers[0].FileInfo.VersionInfo;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            string changes = "";

            //  AddLINEAR_PCM_DATA_PACKED_16BIT TDM data format.

            ConversionSummary += changes;

            // SWP name, codec name and CplInfo come from the first file; only the major, minor and
            // revision numbers come from ToVersion.
            newVersion = new AcdbVersionInfo(curver.SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, curver.CodecName, curver.CplInfo);

            // Putting the call before "&& res" keeps short-circuiting from skipping later files
            // after a failure.
            foreach (IACDBFileManager fileMan in acdbFileManagers)
            {
                // A failure on any file is kept in res.
                res = fileMan.SetSoftwareVersionInfo(newVersion) && res;
            }

            //Update the definitions in sessionManager
            string dataFormatListKey = "AFETDMDATAFORMAT_LIST";
            XmlNode dataFormatListDefinitionsXml;
            sessionManager.GetDefinitionsNodeListXml(dataFormatListKey, out dataFormatListDefinitionsXml);
            // The element comes from the list's own OwnerDocument and goes after the existing
            // entries, using the name and ID strings exactly as written.
            if (dataFormatListDefinitionsXml != null)
            {
                XmlDocument xDoc = dataFormatListDefinitionsXml.OwnerDocument;
                XmlElement dataFormat = xDoc.CreateElement("TDMDATAFORMAT");
                dataFormat.SetAttribute("name", "LINEAR_PCM_DATA_PACKED_16BIT ");
                dataFormat.SetAttribute("ID", "0x00000006");
                dataFormatListDefinitionsXml.AppendChild(dataFormat);
            }
            else
            {
                // The files already carry 12.0.10 when this returns false.
                res = false;
                return res;
            }

            //Update the definitions in sessionManager
            QSMResult result;
            // A failed write-back makes the conversion report false.
            result = sessionManager.SetDefinitionsNodeListXml(dataFormatListKey, dataFormatListDefinitionsXml);
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                res = false;
            }
            return res;
        }
        #endregion
    }
}
