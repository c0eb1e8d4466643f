/*
 * Converts a session's ACDB files from the MSM8998 platform to SDM660 at the same 10.0.7 version
 * by writing a new software version record into every loaded file. The new record takes platform
 * name and version numbers from ToVersion and the codec name from the first loaded file. When the
 * session holds no ACDB files, ConvertVers adds a note to the summary, changes nothing and returns
 * false.
 */
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.Collections.Generic;
using System.IO;
using ResourcesLibrary;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib;
using SystemDefaultDataUtilityInterOp;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    class Convert_MSM8998_LA_10_0_7_to_SDM660_LA_10_0_7 : SWPConverter
    {
        public Convert_MSM8998_LA_10_0_7_to_SDM660_LA_10_0_7()
        {
            this.FromVersion.SWPName = "MSM8998.LA.1.0";
            this.FromVersion.Major = 10;
            this.FromVersion.Minor = 0;
            this.FromVersion.Revision = 7;
            this.FromVersion.CplInfo = 0;

            this.ToVersion.SWPName = "SDM660.LA.1.0";
            this.ToVersion.Major = 10;
            this.ToVersion.Minor = 0;
            this.ToVersion.Revision = 7;
            this.ToVersion.CplInfo = 0;
            this.GenerateSummary();
        }
       

        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool retVal = true;

             List<IACDBFileManager> acdbFiles = null;
             sessionManager.GetACDBFileManagers(out acdbFiles);
             AcdbVersionInfo verInfo = null;
             IACDBVersionInfo prevVerInfo = null;
             // Only the first file's version info is read, and its codec name is written to every
             // file, including files that had a different codec.
             if (acdbFiles.Count > 0)
             {
                 prevVerInfo = acdbFiles[0].FileInfo.VersionInfo;
             }
             else
             {
                 this.ConversionSummary = this.ConversionSummary + "No input acdb file is found. " + ConverterUtils.BREAKLINE;
                 return false;
             }

            // Source and target share 10.0.7, so in effect only the platform name changes in each
            // file's version record.
            verInfo = new AcdbVersionInfo(this.ToVersion.SWPName, this.ToVersion.Major, this.ToVersion.Minor, this.ToVersion.Revision, prevVerInfo.CodecName, this.ToVersion.CplInfo);
          
            foreach (IACDBFileManager file in acdbFiles)
            {
                file.SetSoftwareVersionInfo(verInfo);
            }

          
            return retVal;
        }
    }
}
