/*
 * Upgrades ACDB files from 10.0.12 to 10.0.13, with extra work only for the SWP_SDM660_LA
 * platform. Every file gets the new version, built from the first file's SWP, codec and CPL info.
 * On that platform, audio-voice files also receive a disabled custom-CVD-combinations global
 * property, and the workspace registers the CUSTOM_BWE_CONFIG module at version 0.
 */
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using ResourcesLibrary;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    internal class Convert_10_0_12_to_10_0_13 : ACDBConverter
    {
        /// <summary>
        /// Compared with string.Equals, an exact ordinal match, so an SWP name that only contains
        /// this text does not qualify.
        /// </summary>
        private const string SWP_SDM660_LA = "SDM660.LA.1.0";
        public Convert_10_0_12_to_10_0_13()
        {
            FromVersion.Major = 10;
            FromVersion.Minor = 0;
            FromVersion.Revision = 12;
            FromVersion.CplInfo = 0;

            ToVersion.Major = 10;
            ToVersion.Minor = 0;
            ToVersion.Revision = 13;
            ToVersion.CplInfo = 0;

            GenerateSummary();
        }

        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            var retVal = true;

            List<IACDBFileManager> fileManagers = null;
            sessionManager.GetACDBFileManagers(out fileManagers);

            string input_swp = "";
            AcdbVersionInfo newVersion = null;
            IACDBVersionInfo oldSWVersion = null;

            // An empty list is reported and returns false before any file is touched.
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

            newVersion = new AcdbVersionInfo(oldSWVersion.SWPName,
                    ToVersion.Major, ToVersion.Minor, ToVersion.Revision, oldSWVersion.CodecName,
                    oldSWVersion.CplInfo);

            foreach (IACDBFileManager fileManager in fileManagers)
            {
                // input_swp comes from the first file only, so the platform test gives the same
                // answer for every file in the loop.
                if (input_swp.Equals(SWP_SDM660_LA)
                    && fileManager.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                {
                    CustomCVDCombinationsList custData = new CustomCVDCombinationsList(0);
                    // The property is added with IsEnabled false, so it exists in the file without
                    // being turned on.
                    custData.IsEnabled = false;

                    fileManager.AddGlobalProperty(ACDBV3GlobalPropertyPIDS.CUSTOM_CVD_COMBINATIONS_GLOBAL_PROPERTY, custData);
                }

                fileManager.SetSoftwareVersionInfo(newVersion);
            }
            
            // Module registration happens once, after all files are stamped, and only for the same
            // platform.
            if (input_swp.Equals(SWP_SDM660_LA))
            {
                var doc = new XmlDocument();
                doc.LoadXml("<BLOCK_LIST><Block name=\"CUSTOM_BWE_CONFIG\" ID=\"0x00013259\" version=\"0\" type=\"BOTH\" /></BLOCK_LIST>");

                // Pre-set so status is defined before the loop; with a single Block, it ends up
                // holding that one UpdateModuleVersion result.
                var status = new QSMResult();
                foreach (XmlNode block in doc.FirstChild)
                {
                    status = sessionManager.UpdateModuleVersion
                        (DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(block.Attributes["ID"].Value), block, false);
                }


                // A failed registration adds nothing to the summary and leaves retVal true.
                if (status.Code == QSM_RESULT.SUCCESS)
                {
                    var log_message = "--> Added CUSTOM_BWE config module. \\par ";
                    ConversionSummary += "Input: Workspace file \\par ";
                    ConversionSummary += log_message;
                    ConversionSummary += "\\par ";
                }
            }

            // Returns true whenever at least one file was found.
            return (retVal);
        }
    }
}
