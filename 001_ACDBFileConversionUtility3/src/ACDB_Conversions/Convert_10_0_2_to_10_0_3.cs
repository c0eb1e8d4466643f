/*
 * Converts ACDB files from 10.0.2 to 10.0.3. It runs the ANC rebuild from
 * Convert_10_0_0_to_10_0_1.UpdateANCData on files of the Speaker device category. It then stamps
 * every file with 10.0.3, using the first file's platform name, codec name and CplInfo. A failed
 * ANC update makes the method return false but does not stop the remaining files from being
 * processed or stamped.
 */
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using obviro.mm.avt.UtilityLib.Enums;
using ResourcesLibrary;
using System.IO;
using SystemDefaultDataUtilityInterOp;
using System.Xml.Serialization;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    class Convert_10_0_2_to_10_0_3 : ACDBConverter
    {
        public Convert_10_0_2_to_10_0_3()
        {
            FromVersion.Major = 10;
            FromVersion.Minor = 0;
            FromVersion.Revision = 2;
            FromVersion.CplInfo = 0;

            ToVersion.Major = 10;
            ToVersion.Minor = 0;
            ToVersion.Revision = 3;
            ToVersion.CplInfo = 0;

            GenerateSummary();
        }

        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool success = true;
            List<IACDBFileManager> iFileProcessorList = null;
            sessionManager.GetACDBFileManagers(out iFileProcessorList);
            AcdbVersionInfo versionInfo = null;
            IACDBVersionInfo origVerInfo = null;

            // With no files, a message is added to the summary and the method returns false at
            // once.
            if (iFileProcessorList.Count > 0)
            {
                origVerInfo = iFileProcessorList[0].FileInfo.VersionInfo;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. " + ConverterUtils.BREAKLINE;
                return false;
            }

            // Major, minor and revision are 10, 0 and 3 from ToVersion; the platform name, codec
            // name and CplInfo come from the first file.
            versionInfo = new AcdbVersionInfo(origVerInfo.SWPName, this.ToVersion.Major, this.ToVersion.Minor, this.ToVersion.Revision, origVerInfo.CodecName, origVerInfo.CplInfo);
            foreach (IACDBFileManager acdbFilePro in iFileProcessorList)
            {
                string summary = "";
                // Only Speaker-category files are rebuilt here.
                if (acdbFilePro.FileInfo.DeviceCategory == DeviceCategoryInfo.Speaker)
                {
				    QSMResult updateResult = Convert_10_0_0_to_10_0_1.UpdateANCData(acdbFilePro, sessionManager, ref summary);

                    if (updateResult.Code != QSM_RESULT.SUCCESS)
                    {
                        ConversionSummary += "Unable to update ANC structure.";
                        success = false;
                    }
                    else
                    {
                        ConversionSummary += "Updated ANC structure successfully.";
                    }
                    // The file's detail text follows its status message in the summary.
                    ConversionSummary += summary;
                }
                // Stamped even when the ANC update failed.
                acdbFilePro.SetSoftwareVersionInfo(versionInfo);                
            }
            return success;
        }
    }
}
