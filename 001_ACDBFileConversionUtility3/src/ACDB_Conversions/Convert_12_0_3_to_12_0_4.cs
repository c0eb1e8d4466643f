/*
 * Migrates ACDB files from 12.0.3 to 12.0.4. Each file gets a chunk keyed by the ASCII text
 * SWPNAME2 added for its file type, plus a new version stamp. The workspace version ID is then set
 * to "7". It returns false only when there are no ACDB files.
 */
using System;
using System.Collections.Generic;

using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    class Convert_12_0_3_to_12_0_4 : ACDBConverter
    {
        public Convert_12_0_3_to_12_0_4()
        {
            FromVersion.Major = 12;
            FromVersion.Minor = 0;
            FromVersion.Revision = 3;
            FromVersion.CplInfo = 0;

            ToVersion.Major = 12;
            ToVersion.Minor = 0;
            ToVersion.Revision = 4;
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

            // This call uses the constructor overload that takes the first file's SWP name twice,
            // ahead of the version numbers.
            NewSWPVersion = new AcdbVersionInfo(OldSWPVersion.SWPName, OldSWPVersion.SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, OldSWPVersion.CodecName, OldSWPVersion.CplInfo);

            // The eight ASCII bytes of SWPNAME2 fill exactly one 64-bit value, read in machine
            // byte order.
            UInt64 SWPNAME2_KEY = BitConverter.ToUInt64(System.Text.Encoding.ASCII.GetBytes("SWPNAME2"), 0);

            // The chunk is added per file type before that file's version is updated, and every
            // file gets the same version object.
            foreach (var fileMan in ACDBFiles)
            {
                // retrofitting header tag for individual acdb files
                sessionManager.AddChunk(fileMan.FileInfo.FileType, SWPNAME2_KEY);

                fileMan.SetSoftwareVersionInfo(NewSWPVersion);
            }

            //Update the SWP Version Tag //WSP version - update as 7
            sessionManager.UpdateWSPVersionID("7");

            UpdateWorkspaceFile(sessionManager);

            return ReturnValue;
        }

        private void UpdateWorkspaceFile(IQACTSessionManager sessionManager)
        {
            string wspFileLocation = null;
            sessionManager.GetWorkspaceFilePath(out wspFileLocation);
        }
    }
}
