/*
 * Converts a loaded set of ACDB files from the MSM8998.LA.1.0 10.0.11 layout to SDM660.LA.1.0
 * 9.0.10 by reusing removal helpers from the 10.0.7-to-9.0.7 converter. The constructor fills in
 * the source and target version records before GenerateSummary runs. ConvertVers appends each
 * helper's text to ConversionSummary and stops with false if there are no files or either WDSP
 * removal fails. It then sets the WSP version ID and strips low-power listen. Finally it walks the
 * files: codec files lose ANC data and may be dropped, and every other file is stamped with the
 * target version.
 */
using System;
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.IO;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    class Convert_MSM8998_LA_10_0_11_to_SDM660_LA_9_0_10 : SWPConverter
    {
        public Convert_MSM8998_LA_10_0_11_to_SDM660_LA_9_0_10()
        {
            FromVersion.SWPName = "MSM8998.LA.1.0";
            FromVersion.Major = 10;
            FromVersion.Minor = 0;
            FromVersion.Revision = 11;
            FromVersion.CplInfo = 0;

            ToVersion.SWPName = "SDM660.LA.1.0";
            ToVersion.Major = 9;
            ToVersion.Minor = 0;
            ToVersion.Revision = 10;
            ToVersion.CplInfo = 0;
            ToVersion.CodecName = "SDM660.1.0";

            GenerateSummary();
        }

        public override Boolean ConvertVers(IQACTSessionManager sessionManager)
        {
            Boolean success = true;
            List<IACDBFileManager> fileManagerList = null;

            sessionManager.GetACDBFileManagers(out fileManagerList);
            AcdbVersionInfo fileInfo = null;

            // With no file managers there is nothing to convert, so a message is added to the
            // summary and conversion ends unsuccessfully.
            if (fileManagerList.Count > 0)
            {  
                IACDBVersionInfo versionInfo = fileManagerList[0].FileInfo.VersionInfo;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }          
            string buffer = "";
            bool removeWDSPDevProperty = Convert_MSM8998_LA_10_0_7_to_SDM660_LA_9_0_7.
                RemoveWDSPDevicePropterty(sessionManager, ref buffer);

            // The helper's text is appended before its result is checked, so messages from a
            // failed step still reach the summary.
            ConversionSummary += buffer;

            if (false == removeWDSPDevProperty)
            {
                return false;
            }

            string removeWDSPFWBuffer = "";
            bool removeWDSPDefsFromQWSP = Convert_MSM8998_LA_10_0_7_to_SDM660_LA_9_0_7.
                RemoveWDSPDefinitionsFromQWSPFile(sessionManager, ref removeWDSPFWBuffer);

            ConversionSummary += removeWDSPFWBuffer;

            if (false == removeWDSPDefsFromQWSP)
            {
                return false;
            }

            sessionManager.UpdateWSPVersionID("4");

            fileInfo = new AcdbVersionInfo(ToVersion.SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, ToVersion.CodecName, ToVersion.CplInfo);

            string buf = "";
            // This step's text is added only when the helper returns true, and a false result does
            // not stop the conversion.
            if (Convert_MSM8998_LA_10_0_7_to_SDM660_LA_9_0_7.RemoveLowPowerListenFeature(sessionManager, ref buf))
            {
                ConversionSummary += buf;
            }

            foreach (IACDBFileManager iter in fileManagerList)
            {
                if (iter.FileInfo.FileType == FILE_CATEGORY.CODEC)
                {
                    string ancConfigBuffer = "";
                    Convert_MSM8998_LA_10_0_7_to_SDM660_LA_9_0_7.RemoveANCFeature(iter, sessionManager, ref ancConfigBuffer);
                    ConversionSummary += ancConfigBuffer;

                    string ancScentBuffer = "";
                    Convert_MSM8998_LA_10_0_7_to_SDM660_LA_9_0_7.RemoveAdaptiveANCFeature(iter, sessionManager, ref ancScentBuffer);
                    ConversionSummary += ancScentBuffer;
                }               

                // ANC data is removed first, while the file is still in the session. A codec file
                // whose path is missing on disk is neither removed nor re-versioned.
                if (iter.FileInfo.FileType == FILE_CATEGORY.CODEC)
                {
                    if (System.IO.File.Exists(iter.FileInfo.FilePath))
                    {
                        sessionManager.RemoveACDBFileInfo(iter);
                    }
                }
                else
                {
                    iter.SetSoftwareVersionInfo(fileInfo);
                }
            }

            // Every failure path returns early, so reaching here always reports success.
            return success;
        }        
    }
}
