/*
 * Migrates ACDB files from 12.0.4 to 12.0.5. Every file is stamped with the new version, built
 * from the first file's SWP name, codec name and CplInfo. Then processor ID 4 is registered as
 * CDSP with the session manager. It returns false only when there are no ACDB files.
 */
using System.Collections.Generic;

using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    class Convert_12_0_4_to_12_0_5 : ACDBConverter
    {
        /// <summary>
        /// Sets the 12.0.4 → 12.0.5 version pair before the base GenerateSummary call.
        /// </summary>
        public Convert_12_0_4_to_12_0_5()
        {
            FromVersion.Major = 12;
            FromVersion.Minor = 0;
            FromVersion.Revision = 4;
            FromVersion.CplInfo = 0;

            ToVersion.Major = 12;
            ToVersion.Minor = 0;
            ToVersion.Revision = 5;
            ToVersion.CplInfo = 0;

            GenerateSummary();
        }

        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool ReturnValue = true;

            List<IACDBFileManager> ACDBFiles = null;

            sessionManager.GetACDBFileManagers(out ACDBFiles);

            AcdbVersionInfo NewSWPVersion = null;

            IACDBVersionInfo OldSWPVersion = null;
            if (ACDBFiles.Count > 0)
            {
                OldSWPVersion = ACDBFiles[0].FileInfo.VersionInfo;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }


            string retVal = "";

            ConversionSummary += retVal;

            NewSWPVersion = new AcdbVersionInfo(OldSWPVersion.SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, OldSWPVersion.CodecName, OldSWPVersion.CplInfo);

            // Every file is stamped before processor ID 4 is registered. That ID is the one
            // GetDSPType in Convert_12_0_5_to_12_0_6 maps to DSP_TYPE.CDSP.
            foreach (IACDBFileManager currFile in ACDBFiles)
            {
                currFile.SetSoftwareVersionInfo(NewSWPVersion);
            }
             
            // add new proc id which is added in ACDBDefinitions.xml
            sessionManager.AddNewProcID(4, "CDSP");

            return ReturnValue;
        }
    }
}
