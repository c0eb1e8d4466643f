/*
 * Converts the in-memory ACDB files from 10.0.9 to 10.0.10. ConvertVers first runs the AudioVolume
 * multi-channel helper from the 9.0.8-to-9.0.9 converter, whatever the SWP name. If that succeeds,
 * each file gets the new version. Before that, audio-voice files whose own SWP name equals
 * SWP_MSM8998_WP receive the voice wakeup correction from the 9.0.9-to-9.0.10 converter, and its
 * text is added to the summary.
 */
using System;
using System.IO;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using Enums = obviro.mm.avt.UtilityLib.Enums;
using System.Collections.Generic;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    class Convert_10_0_9_to_10_0_10 : ACDBConverter
    {
        /// <summary>
        /// This is compared with Equals, so only this exact full name, case included, selects a
        /// file for the correction.
        /// </summary>
        private const string SWP_MSM8998_WP = "MSM8998.WP.1.0";
        public Convert_10_0_9_to_10_0_10()
        {
            //Update version information for the ACDB File Conversion.
            this.FromVersion.Major = 10;
            this.FromVersion.Minor = 0;
            this.FromVersion.Revision = 9;
            this.FromVersion.CplInfo = 0;

            this.ToVersion.Major = 10;
            this.ToVersion.Minor = 0;
            this.ToVersion.Revision = 10;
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
                theCurrentVersion = theFileManagers[0].FileInfo.VersionInfo;
                strSWPName = theCurrentVersion.SWPName;
            }

            //Add support for AudioVolume multi-channel module.
            string msg1 = "";
            // On failure, msg1 is not added to the summary and no file's version changes.
            if (Convert_9_0_8_to_9_0_9.AddSupportForAudioVolumeMultiChannel_Module(sessionManager, ref msg1))
            {
                ConversionSummary += msg1;
            }
            else
            {
                rVal = false;
            }


            //Update version.
            if (rVal)
            {
                AcdbVersionInfo theTargetVersion = new AcdbVersionInfo(strSWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, theCurrentVersion.CodecName, theCurrentVersion.CplInfo);

                //Update in-memory ACDB Files.
                foreach (IACDBFileManager fileManager in theFileManagers)
                {
                    // The check uses each file's own SWPName, read before SetSoftwareVersionInfo
                    // runs for that file, rather than the first file's name stored in
                    // theTargetVersion.
                    if (fileManager.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE
                      && fileManager.FileInfo.VersionInfo.SWPName.Equals(SWP_MSM8998_WP))
                    {
                        ConversionSummary += Convert_9_0_9_to_9_0_10.correctVoiceWakeUp_v2Data(fileManager);
                    }

                    fileManager.SetSoftwareVersionInfo(theTargetVersion);
                }
            }
            return rVal;
        }
    }
}
