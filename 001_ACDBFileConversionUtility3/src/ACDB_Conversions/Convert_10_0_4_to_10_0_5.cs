/*
 * Converts a workspace's ACDB files from version 10.0.4 to 10.0.5. The constructor fixes both
 * version numbers. ConvertVers then takes the SWP name, codec name and CplInfo from the first file
 * and uses them for every file. When the SWP name contains "MSM8998", the AudioSphere block's
 * module version is updated through the session manager. After that, each AUDIOVOICE file gets the
 * AudioSphere calibration changes borrowed from Convert_9_0_4_to_9_0_5, and every file is stamped
 * with the 10.0.5 version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using obviro.mm.avt.UtilityLib.Enums;

using ACDBFileConversionUtility3.SWP_Conversions;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    class Convert_10_0_4_to_10_0_5 : ACDBConverter
    {
        public Convert_10_0_4_to_10_0_5()
        {
            FromVersion.Major = 10;
            FromVersion.Minor = 0;
            FromVersion.Revision = 4;
            FromVersion.CplInfo = 0;
            
            ToVersion.Major = 10;
            ToVersion.Minor = 0;
            ToVersion.Revision = 5;
            ToVersion.CplInfo = 0;
            
            // Runs only after both FromVersion and ToVersion hold their values.
            GenerateSummary();
        }

        /// <summary>
        /// Reuses the AudioSphere steps from the 9.0.4 to 9.0.5 converter; returns false when there are no ACDB files.
        /// </summary>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool okay = true;
            List<IACDBFileManager> acdbFiles = null;
            sessionManager.GetACDBFileManagers(out acdbFiles);

            string workingSWP = "";

            IACDBVersionInfo workingFileInfo = null;
            if (acdbFiles.Count > 0)
            {
                workingFileInfo = acdbFiles[0].FileInfo.VersionInfo;
                workingSWP = workingFileInfo.SWPName;
            }
            else
            {
                // With no files there is nothing to stamp. This early return also keeps
                // workingFileInfo non-null for its use when toVer is built.
                return false;
            }

            if (workingSWP.Contains("MSM8998"))
            {
                QSMResult result = new QSMResult();

                XmlDocument doc = new XmlDocument();
                doc.LoadXml("<BLOCK_LIST><Block name=\"AUDIOSPHERE\" ID=\"0x00010916\" version=\"1\" type=\"RX\" /></BLOCK_LIST>");

                // doc.FirstChild is the BLOCK_LIST element, so this visits its single Block child,
                // and result keeps the outcome of that one update.
                foreach (XmlNode blockNode in doc.FirstChild)
                {
                    result = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(blockNode.Attributes["ID"].Value), blockNode, false);
                }

                // Building Conversion Summary
                if (result.Code == 0)
                {
                    string modUpdateStr = @"--> Updated AudioSphere module version. \par ";
                    ConversionSummary += @"Input: Workspace file \par ";
                    ConversionSummary += modUpdateStr;
                    ConversionSummary += @"\par ";
                }
            }

            AcdbVersionInfo toVer = new AcdbVersionInfo(workingSWP, ToVersion.Major, ToVersion.Minor, ToVersion.Revision,
                                        workingFileInfo.CodecName, workingFileInfo.CplInfo);

            foreach (IACDBFileManager acdbFilePro in acdbFiles)
            {
                if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                {
                    // Appends that method's summary text, which is empty when the file has no
                    // device-absent calibration table or nothing changed.
                    ConversionSummary += Convert_9_0_4_to_9_0_5.AudioSphereInterfaceUpdates(acdbFilePro);
                }
                
                //Update ACDB version
                acdbFilePro.SetSoftwareVersionInfo(toVer);
            }
            // okay is never set to false, so any run that reaches here reports success.
            return okay;
        }
    }
}
