/*
 * Re-labels ACDB files from one software version to another without touching their data.
 * ConvertVers builds a single version record from ToVersion, using a fixed codec name rather than
 * the input's, and sets it on every file manager. It returns true in every case, including when
 * there are no files.
 */
using System.Collections.Generic;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    class Convert_MDM9x75_to_SDX55 : SWPConverter
    {
        public Convert_MDM9x75_to_SDX55()
        {
            this.FromVersion.SWPName = "MDM9x75.TN.1.0";
            this.FromVersion.Major = 11;
            this.FromVersion.Minor = 0;
            this.FromVersion.Revision = 0;

            this.ToVersion.SWPName = "SDX55.TN.1.0";
            this.ToVersion.Major = 11;
            this.ToVersion.Minor = 0;
            this.ToVersion.Revision = 0;
            this.ToVersion.CplInfo = 0;
            this.ToVersion.CodecName = "WCD9340.1.0";
            GenerateSummary();
        }

        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool Success = true;

            List<IACDBFileManager> fileManagers = null;
            sessionManager.GetACDBFileManagers(out fileManagers);

            // Unlike converters that copy the codec from the input file, this one takes it from
            // the ToVersion.CodecName value set in the constructor.
            AcdbVersionInfo outputVersionInfo = new AcdbVersionInfo(ToVersion.SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, ToVersion.CodecName, ToVersion.CplInfo);
            foreach (IACDBFileManager fileManager in fileManagers)
            {
                fileManager.SetSoftwareVersionInfo(outputVersionInfo);
            }

            return Success;
        }

    }
}
