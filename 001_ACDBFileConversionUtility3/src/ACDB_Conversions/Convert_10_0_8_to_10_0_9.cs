/*
 * Converts the in-memory ACDB files from 10.0.8 to 10.0.9. ConvertVers reads the first file's SWP
 * name. When that name contains a fixed substring, it reuses the VR_Shoebox helper from the
 * 9.0.7-to-9.0.8 converter. The new version is written to every file only if that step did not
 * fail.
 */
using System;
using System.IO;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using Enums = obviro.mm.avt.UtilityLib.Enums;
using System.Collections.Generic;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    class Convert_10_0_8_to_10_0_9 : ACDBConverter
    {
        public Convert_10_0_8_to_10_0_9()
        {
            //Update version information for the ACDB File Conversion.
            this.FromVersion.Major = 10;
            this.FromVersion.Minor = 0;
            this.FromVersion.Revision = 8;
            this.FromVersion.CplInfo = 0;

            this.ToVersion.Major = 10;
            this.ToVersion.Minor = 0;
            this.ToVersion.Revision = 9;
            this.ToVersion.CplInfo = 0;
            //Generate Summary.
            this.GenerateSummary();
        }

        //Performs version conversions.
        public override bool ConvertVers(com.obviro.mm.avt.qact.QACTSessionManagerNS.IQACTSessionManager sessionManager)
        {
            bool rVal = true;

            //Retrieve the SWPName, CodecName and CPL Major 
            List<IACDBFileManager> theFileManagers = null;
            sessionManager.GetACDBFileManagers(out theFileManagers);
            string strSWPName = "";
            IACDBVersionInfo theCurrentVersion = null;
            if (theFileManagers.Count > 0)
            {
                theCurrentVersion = (theFileManagers[0].FileInfo.VersionInfo);
                strSWPName = theCurrentVersion.SWPName;
            }

            //Add support for VR_Shoebox module.
            if (strSWPName.Contains("MSM8998"))
            {
                string msg = "";
                if (Convert_9_0_7_to_9_0_8.AddsupportforVRShoebox_Module(sessionManager, ref msg))
                {
                    ConversionSummary += msg;
                }
                else
                {
                    // On failure, the helper's msg is not added to the summary and the version
                    // update below is skipped, so the files stay at 10.0.8.
                    rVal = false;
                }
            }

            //Update version.
            if (rVal)
            {
                // SWPName, CodecName and CplInfo come from the first file, and Major, Minor and
                // Revision come from ToVersion.
                AcdbVersionInfo theTargetVersion = new AcdbVersionInfo(strSWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, theCurrentVersion.CodecName, theCurrentVersion.CplInfo);

                //Update in-memory ACDB Files.
                foreach (IACDBFileManager fileManager in theFileManagers)
                {
                    fileManager.SetSoftwareVersionInfo(theTargetVersion);
                }
           }
            return rVal;
        }
    }
}
