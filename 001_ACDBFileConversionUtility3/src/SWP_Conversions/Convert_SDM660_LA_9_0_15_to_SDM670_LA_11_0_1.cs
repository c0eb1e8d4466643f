/*
 * Converts the loaded ACDB files from SDM660 9.0.15 to SDM670 11.0.1 and hands most of the work to
 * two other converters. ConvertVers first deprecates AVS data once for the whole session. It then
 * replaces and removes AVS entries and sets the new version on each file, changes the QWSP
 * components, and finally adds module discovery support. Progress text is appended to
 * ConversionSummary as RTF fragments along the way.
 */
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    class Convert_SDM660_LA_9_0_15_to_SDM670_LA_11_0_1 : SWPConverter
    {
        private bool m_useNewDictionaries;
        /// <summary>
        /// Supplies the AVS deprecation, replacement and removal steps and the QWSP component
        /// changes; it is built with false as its constructor argument.
        /// </summary>
        private Convert_MSM8998_LA_10_0_15_to_SDM845_LA_11_0_0 msm8998ToNapali;
        private ACDB_Conversions.Convert_11_0_0_to_11_0_1 moduleDiscoveryConversion;

        private enum CHANNEL
        {
            UNKNOWN = 0,
            SINGLE  = 1,
            DUAL    = 2,
            QUAD    = 4
        }

        public Convert_SDM660_LA_9_0_15_to_SDM670_LA_11_0_1()
        {
            FromVersion.SWPName     = "SDM660.LA.1.0";
            FromVersion.Major       = 9;
            FromVersion.Minor       = 0;
            FromVersion.Revision    = 15;
            FromVersion.CplInfo     = 0;

            ToVersion.SWPName       = "SDM670.LA.1.0";
            ToVersion.Major         = 11;
            ToVersion.Minor         = 0;
            ToVersion.Revision      = 1;
            ToVersion.CplInfo       = 0;

            msm8998ToNapali = new Convert_MSM8998_LA_10_0_15_to_SDM845_LA_11_0_0(false);
            moduleDiscoveryConversion = new ACDB_Conversions.Convert_11_0_0_to_11_0_1();

            // Only the SWPName values are copied to the helper; its numeric version fields are
            // left as they were.
            moduleDiscoveryConversion.FromVersion.SWPName = this.FromVersion.SWPName;
            moduleDiscoveryConversion.ToVersion.SWPName   = this.ToVersion.SWPName;

            GenerateSummary();
        }

        public Convert_SDM660_LA_9_0_15_to_SDM670_LA_11_0_1(bool useNewDictionaries)
        {
            m_useNewDictionaries = useNewDictionaries;
        }

        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool bStat = true;
            string summary = "";

            //Convert AVS and call into SDM670
            List<IACDBFileManager> acdbFileProList = null;
            sessionManager.GetACDBFileManagers(out acdbFileProList);
            AcdbVersionInfo newVer = null;
            IACDBVersionInfo swVerInfo = null;

            // The first file's version info supplies the codec name for the version record that
            // every file receives. With no files, the method returns false before any conversion
            // step runs.
            if (acdbFileProList.Count > 0)
            {
                //Just getting from the first ACDB Manager object
                swVerInfo = acdbFileProList[0].FileInfo.VersionInfo;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            summary = "";
            // Deprecation runs once for the session, before the per-file loop, and its text is
            // appended to the summary right away.
            msm8998ToNapali.PerformAVSDeprecation(sessionManager, ref summary);
            ConversionSummary += summary;

            #region Convert AVS and Call into SDM670

            try
            {
                newVer = new AcdbVersionInfo(ToVersion.SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, swVerInfo.CodecName, ToVersion.CplInfo);

                foreach (IACDBFileManager acdbFilePro in acdbFileProList)
                {
                    // For each file, AVS replacement runs before removal, and the new version is
                    // set only after both.
                    msm8998ToNapali.PerformAVSReplacement(sessionManager, acdbFilePro, ref summary);
                    msm8998ToNapali.PerformAVSRemoval(sessionManager, acdbFilePro, ref summary);
                    acdbFilePro.SetSoftwareVersionInfo(newVer);
                }

                summary = "";
                ConversionSummary += "=================================== \\par ";
                ConversionSummary += " Changes made to ACDB and QWSP \\par ";
                ConversionSummary += "=================================== \\par ";
                summary += msm8998ToNapali.ModifyComponentsInQWSP(sessionManager);
                ConversionSummary += summary;
            }
            catch (Exception ex)
            {
                // A failure anywhere in the region is rethrown as a plain Exception whose message
                // joins the original message and stack trace. The original exception type is lost,
                // and the module discovery step does not run.
                throw new Exception(ex.Message + "\n" + ex.StackTrace);
            }
            #endregion

            //module discovery updates
            summary = moduleDiscoveryConversion.AddModuleDiscoverySupport(sessionManager);
            ConversionSummary += summary;
            
            // bStat is never cleared, so the result is true whenever at least one file exists and
            // nothing throws.
            return bStat;
        }
    }
}
