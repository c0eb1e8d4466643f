/*
 * One step of the conversion chain, from 10.0.15 to 10.0.16, both with CplInfo 0. ConvertVers
 * writes the new version onto every file manager, keeping the first file's names and CplInfo. It
 * then asks the session manager to remove the four listed ADSP module IDs and fails if that call
 * does not succeed.
 */
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.Enums;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    class Convert_10_0_15_to_10_0_16 : ACDBConverter
    {
        public Convert_10_0_15_to_10_0_16()
        {
            FromVersion.Major = 10;
            FromVersion.Minor = 0;
            FromVersion.Revision = 15;
            FromVersion.CplInfo = 0;

            ToVersion.Major = 10;
            ToVersion.Minor = 0;
            ToVersion.Revision = 16;
            ToVersion.CplInfo = 0;
            GenerateSummary();
        }
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool ret = true;
            List<IACDBFileManager> acdbFiles = null;
            sessionManager.GetACDBFileManagers(out acdbFiles);
            AcdbVersionInfo updatedAcdbInfo = null;
            IACDBVersionInfo acdbInfo = null;

            if (acdbFiles.Count > 0)
            {
                acdbInfo = acdbFiles[0].FileInfo.VersionInfo;
                string swp = acdbInfo.SWPName;
            }
            else
            {
                // An empty session fails the step with a message; on its other paths this step
                // adds no summary text of its own.
                ConversionSummary += @"No input acdb file is found. " + @" \par ";
                return false;
            }

            updatedAcdbInfo = new AcdbVersionInfo(
                acdbInfo.SWPName,
                ToVersion.Major,
                ToVersion.Minor,
                ToVersion.Revision,
                acdbInfo.CodecName,
                acdbInfo.CplInfo);

            foreach (IACDBFileManager acdbFM in acdbFiles)
            {
                acdbFM.SetSoftwareVersionInfo(updatedAcdbInfo);
            }

            List<uint> moduleList = new List<uint>(new uint[]{
                        0x00010EED,
                        0x00010EFD,
                        0x00010EFE,
                        0x00010EF8});

            // A failure here only sets ret to false; the version stamp applied above stays on the
            // files.
            QSMResult result = sessionManager.RemoveUnsupportedModules(DSP_TYPE.ADSP, moduleList);
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                ret = false;
            }

            return ret;
        }
    }
}
