/*
 * Moves ACDB files from MSM8998.LA.1.0 to SDM660.LA.1.0 while keeping version 10.0.11. No data or
 * workspace content changes; ConvertVers only stamps every file with new version info.
 */
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using obviro.mm.avt.UtilityLib.Enums;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;


namespace ACDBFileConversionUtility3.SWP_Conversions
{
    class Convert_MSM8998_LA_10_0_11_to_SDM660_LA_10_0_11 : SWPConverter
    {
        /// <summary>
        /// CplInfo is set to 0 on both sides, and the target value is the one written into every
        /// file.
        /// </summary>
        public Convert_MSM8998_LA_10_0_11_to_SDM660_LA_10_0_11()
        {
            FromVersion.SWPName = "MSM8998.LA.1.0";
            FromVersion.Major = 10;
            FromVersion.Minor = 0;
            FromVersion.Revision = 11;
            FromVersion.CplInfo = 0;
            
            ToVersion.SWPName = "SDM660.LA.1.0";
            ToVersion.Major = 10;
            ToVersion.Minor = 0;
            ToVersion.Revision = 11;
            ToVersion.CplInfo = 0;

            GenerateSummary();
        }

        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool retVal = true;
            List<IACDBFileManager> inputAcdbFiles = null;
            sessionManager.GetACDBFileManagers(out inputAcdbFiles);
            AcdbVersionInfo softwareVersionInfo = null;
            IACDBVersionInfo fileVersionInfo = null;
            // With no input files, it writes a message and returns false before building any
            // version info.
            if (inputAcdbFiles.Count > 0)
                fileVersionInfo = inputAcdbFiles[0].FileInfo.VersionInfo;
            else
            {
                this.ConversionSummary += "No input acdb file is found. \\par ";
                return false;

            }
            // The codec name comes from the first file, while the SWP name, the numbers and
            // CplInfo come from ToVersion, so every file ends up with CplInfo 0.
            softwareVersionInfo = new AcdbVersionInfo(ToVersion.SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, fileVersionInfo.CodecName, ToVersion.CplInfo);

            foreach (IACDBFileManager inputAcdbFile in inputAcdbFiles)
            {
                // The same version object is applied to each file.
                inputAcdbFile.SetSoftwareVersionInfo(softwareVersionInfo);
            }
            
            return retVal;
        }

    }
    
}
