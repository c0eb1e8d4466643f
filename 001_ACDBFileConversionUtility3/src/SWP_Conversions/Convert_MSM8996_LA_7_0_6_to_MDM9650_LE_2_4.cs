/*
 * Converts MSM8996.LA.1.0 7.0.6 data to MDM9650.LE.2.4 11.0.1. It first checks that the session
 * has at least one ACDB file. It then adds module discovery support through an MDM9x07 helper
 * converter and updates one topology's version in the session. Finally it stamps every file with
 * the target version, reusing the first file's codec name. The helper is created in the
 * constructor and given this converter's platform names.
 */
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    class Convert_MSM8996_LA_7_0_6_to_MDM9650_LE_2_4 : SWPConverter
    {
        Convert_MDM9x07_LE_5_0_1_to_MDM9607_LE_2_2 mdmModuleDiscoverySupport;
        public Convert_MSM8996_LA_7_0_6_to_MDM9650_LE_2_4()
        {
            base.FromVersion.SWPName = "MSM8996.LA.1.0";
            base.FromVersion.Major = 7;
            base.FromVersion.Minor = 0;
            base.FromVersion.Revision = 6;

            base.ToVersion.SWPName = "MDM9650.LE.2.4";
            base.ToVersion.Major = 11;
            base.ToVersion.Minor = 0;
            base.ToVersion.Revision = 1;
            base.ToVersion.CplInfo = 0;

            // Only the platform names are copied to the helper; its version numbers stay as that
            // class sets them.
            mdmModuleDiscoverySupport = new Convert_MDM9x07_LE_5_0_1_to_MDM9607_LE_2_2();
            mdmModuleDiscoverySupport.FromVersion.SWPName = base.FromVersion.SWPName;
            mdmModuleDiscoverySupport.ToVersion.SWPName = base.ToVersion.SWPName;

            GenerateSummary();
        }

        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool ret_status = true;
            string msg = "";

            List<IACDBFileManager> acdbFileManagers = null;
            sessionManager.GetACDBFileManagers(out acdbFileManagers);

            AcdbVersionInfo toVersionInfo = null;
            IACDBVersionInfo iniVersionInfo = null;

            // An empty list returns false before any session change is made.
            if (acdbFileManagers.Count > 0)
            {
                iniVersionInfo = acdbFileManagers[0].FileInfo.VersionInfo;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            // The returned text is held in msg and appended only after the topology update below.
            msg = mdmModuleDiscoverySupport.AddModuleDiscoverySupport(sessionManager);

            // Topology id 69495 is mapped to version 6. ret_status is never set false in this
            // method, so the empty-list case is the only false return.
            Dictionary<uint, uint> remappedTopologies = new Dictionary<uint, uint>();
            remappedTopologies.Add(69495u, 6u);
            sessionManager.UpdateTopologyVersion(remappedTopologies);

            ConversionSummary += msg;

            // For example, a file with codec name X becomes MDM9650.LE.2.4 11.0.1 with codec X and
            // CplInfo 0.
            toVersionInfo = new AcdbVersionInfo(
                base.ToVersion.SWPName,
                base.ToVersion.Major,
                base.ToVersion.Minor,
                base.ToVersion.Revision,
                iniVersionInfo.CodecName,
                base.ToVersion.CplInfo);

            foreach (IACDBFileManager fileMgr in acdbFileManagers)
            {
                fileMgr.SetSoftwareVersionInfo(toVersionInfo);
            }

            return ret_status;
        }
    }
}
