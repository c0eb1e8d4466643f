/*
 * Upgrades a loaded ACDB session from version 9.0.15 to 9.0.16. The constructor fixes the source
 * and target versions before GenerateSummary runs. ConvertVers then stamps every file manager with
 * the new version, keeping the first file's SWP name, codec name and CplInfo, and asks the session
 * manager to remove four listed ADSP modules. It returns false when no file is loaded or when the
 * removal does not report success.
 */
using System.Collections.Generic;

using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    class Convert_9_0_15_to_9_0_16 : ACDBConverter
    {
        public Convert_9_0_15_to_9_0_16()
        {
            this.FromVersion.Major = 9;
            this.FromVersion.Minor = 0;
            this.FromVersion.Revision = 15;
            this.ToVersion.Major = 9;
            this.ToVersion.Minor = 0;
            this.ToVersion.Revision = 16;
            // Called after both versions are set, so any summary built from them sees the final
            // values.
            this.GenerateSummary();
        }
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool statusSuccess = true;
            List<IACDBFileManager> fileManagers = null;
            sessionManager.GetACDBFileManagers(out fileManagers);
            AcdbVersionInfo newVersionData = null;
            com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.IACDBVersionInfo oldVersionData = null;
            if (fileManagers.Count > 0)
            {
                oldVersionData = fileManagers[0].FileInfo.VersionInfo;
                string SWPName = oldVersionData.SWPName;
            }
            else
            {
                this.ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }
            // Only the version numbers change. The name, codec and CplInfo come from the first
            // file and are applied to all files, so every file ends up with the first file's
            // values.
            newVersionData = new AcdbVersionInfo(oldVersionData.SWPName, this.ToVersion.Major, this.ToVersion.Minor, this.ToVersion.Revision, oldVersionData.CodecName, oldVersionData.CplInfo);
            foreach (IACDBFileManager acdbFileMgr in fileManagers)
            {
                acdbFileMgr.SetSoftwareVersionInfo(newVersionData);
            }

            List<uint> modifiedModuleIDLst = new List<uint>() { 0x10EED, 0x10EFD, 0x10EFE, 0x10EF8 };

            // A non-success result only clears the flag. The version stamp above is already
            // applied and is not undone.
            QSMResult result = sessionManager.RemoveUnsupportedModules(DSP_TYPE.ADSP, modifiedModuleIDLst);
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                statusSuccess = false;
            }

            return(statusSuccess);
        }
    }
}
