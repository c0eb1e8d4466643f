/*
 * Upgrades a loaded ACDB set from 10.0.11 to 10.0.12 through the session manager. ConvertVers
 * reads the first file's version info, then queries the DS1AP and AudioSphere module versions; if
 * either lookup fails, it stops before anything changes. It may register the voice-wakeup V3
 * topology and module in the workspace. It then stamps every file with the new version and applies
 * DS1AP, AudioSphere and MAD-version data updates to global files. Last, it raises the DS1AP and
 * AudioSphere module versions in the workspace when they were 0. Progress is appended to
 * ConversionSummary as text with RTF-style control words.
 */
using System.Collections.Generic;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    internal class Convert_10_0_11_to_10_0_12 : ACDBConverter
    {
        /// <summary>
        /// Module ID shared with the 9.0.6→9.0.7 helpers: it selects the topologies passed to
        /// DS1AP_Updates, and its workspace version is raised to 2 below.
        /// </summary>
        private const uint DS1AP_MODULE = 0x010775;
        private const int AUDIOSPHERE_MODULE_ID = 0x010916;
        private const uint VOICE_WAKEUP_V3_MODULE_ID = 0x012C1C;
        private const uint VOICE_WAKEUP_V3_ENABLE_PARAM_ID = 0x012C1A;
        private const uint VERSION_0 = 0;

        /// <summary>
        /// Pins this step to exactly 10.0.11 → 10.0.12, with CPL info 0 on both sides;
        /// GenerateSummary is called only after both versions are filled in.
        /// </summary>
        public Convert_10_0_11_to_10_0_12()
        {
            FromVersion.Major = 10;
            FromVersion.Minor = 0;
            FromVersion.Revision = 11;
            FromVersion.CplInfo = 0;

            ToVersion.Major = 10;
            ToVersion.Minor = 0;
            ToVersion.Revision = 12;
            ToVersion.CplInfo = 0;

            GenerateSummary();
        }

        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            var retVal = true;

            List<IACDBFileManager> fileManagers = null;
            // Expects a non-null list from the session; an empty one is reported and ends the
            // conversion with false.
            sessionManager.GetACDBFileManagers(out fileManagers);

            string input_swp = "";

            AcdbVersionInfo newVersion = null;
            IACDBVersionInfo oldSWVersion = null;
            if (fileManagers.Count > 0)
            {
                // The first file stands for the whole set: its SWP name drives the platform check,
                // and its SWP, codec and CPL info are copied into the new version for every file.
                oldSWVersion = fileManagers[0].FileInfo.VersionInfo;
                input_swp = oldSWVersion.SWPName;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }
            
            uint? moduleVeriosn = 0;
            // The out value replaces the 0 initializer; a null result later fails the == 0 tests
            // and so skips every DS1AP update.
            var status = sessionManager.GetModuleVersion(DS1AP_MODULE, out moduleVeriosn);

            // A failed lookup returns before any file or workspace change, so a missing DS1AP
            // version blocks the whole step.
            if (status.Code != QSM_RESULT.SUCCESS)
            {
                ConversionSummary += "--> Unable to get version for DS1AP module!";
                return false;
            }

            uint? audiosphereModuleVersion = null;
            status = sessionManager.GetModuleVersion(AUDIOSPHERE_MODULE_ID, out audiosphereModuleVersion);

            if (status.Code != QSM_RESULT.SUCCESS)
            {
                ConversionSummary += "--> Unable to get version for AudioSphere module!";
                return false;
            }

            var doc = new XmlDocument();

            //1. Validate if Wakeup V3 modules is available in supported Module list by DSP
            // if VW V3 module is not supported, then add this module in Workspace file. This does not require to update ACDB data 
            uint? WakeUpv3ModVer;
            status = sessionManager.GetModuleVersion(VOICE_WAKEUP_V3_MODULE_ID, out WakeUpv3ModVer);
            // Only the not-found status triggers the addition; any other failure code, or a module
            // already present, leaves the workspace as is. Platforms whose SWP name contains the
            // tested substring are excluded even when the module is missing.
            if (QSM_RESULT.ERROR_DATA_NOT_FOUND == status.Code
                && !input_swp.Contains("MSM8998.LA.1.0"))
            {
                doc.LoadXml("<TOPOLOGY name=\"LSM_TOPOLOGY_VOICE_WAKEUP_V3\" ID=\"0x00012C1D\" type=\"TX\" version=\"1\"><Block name=\"LSM_VOICE_WAKEUP_V3\" ID=\"0x00012C1C\" /></TOPOLOGY>");
                // The topology result in _status is overwritten by the module-version call below,
                // so the summary message reflects only the module registration.
                var _status = sessionManager.AddNewTopology(doc.FirstChild, AREA.LSM);

                doc.LoadXml("<BLOCK_LIST><Block name=\"LSM_VOICE_WAKEUP_V3\" ID=\"0x00012C1C\" version=\"0\" type=\"TX\" /></BLOCK_LIST>");


                // Enumerating an XmlNode walks its child nodes, here the single Block under
                // BLOCK_LIST, so the loop runs once.
                foreach (XmlNode block in doc.FirstChild)
                {
                    _status = sessionManager.UpdateModuleVersion
                        (DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(block.Attributes["ID"].Value), block, false);
                }


                if (_status.Code == QSM_RESULT.SUCCESS)
                {
                    var log_message = "--> Added wakeupV3 module. \\par ";
                    ConversionSummary += "Input: Workspace file \\par ";
                    ConversionSummary += log_message;
                    ConversionSummary += "\\par ";
                }
            }
            //end: Validate if Wakeup V3 modules is available in supported Module list by DSP

            newVersion = new AcdbVersionInfo(oldSWVersion.SWPName,
                    ToVersion.Major, ToVersion.Minor, ToVersion.Revision, oldSWVersion.CodecName,
                    oldSWVersion.CplInfo);

            // 2. Update DS1AP and AudioSphere data when their module version is 0
            List<uint> mod_topologyList = Convert_9_0_6_to_9_0_7.GetTopologyListContainingModule(sessionManager, DS1AP_MODULE);
            // Data edits touch only GLOBAL files, but every file, whatever its category, gets the
            // new version.
            foreach (IACDBFileManager fileManager in fileManagers)
            {
                if (fileManager.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                {
                    // Compares the nullable version with 0: a value of 0 runs the update, and a
                    // null or nonzero value skips it. Example: DS1AP at 0 gets its data updated
                    // here and its workspace version raised to 2 below; at 2, both are skipped.
                    if (moduleVeriosn == 0)
                    {
                        ConversionSummary += Convert_9_0_6_to_9_0_7.DS1AP_Updates(fileManager, mod_topologyList);
                    }
                    if (audiosphereModuleVersion == 0)
                    {
                        ConversionSummary += Convert_9_0_4_to_9_0_5.AudioSphereInterfaceUpdates(fileManager);
                    }

                    //correct MAD version
                    ConversionSummary += Convert_9_0_10_to_9_0_11.CorrectMadVersion(fileManager);
                }
                fileManager.SetSoftwareVersionInfo(newVersion);
            }

            // Uses the version read before any change, so the workspace bump follows the same
            // decision as the file data update above.
            if (moduleVeriosn == 0)
            {
                doc.LoadXml("<BLOCK_LIST><Block name=\"AUDIO_DS1AP\" ID=\"0x00010775\" version=\"2\" type=\"RX\" /></BLOCK_LIST>");

                foreach (XmlNode block in doc.FirstChild)
                {
                    status = sessionManager.UpdateModuleVersion
                        (DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(block.Attributes["ID"].Value), block, false);
                }


                if (status.Code == QSM_RESULT.SUCCESS)
                {
                    var log_message = "--> Updated DS1AP module version. \\par ";
                    ConversionSummary += "Input: Workspace file \\par ";
                    ConversionSummary += log_message;
                    ConversionSummary += "\\par ";
                }
                else
                {
                    // A failed DS1AP bump makes the step return false but does not stop the
                    // AudioSphere bump that follows.
                    ConversionSummary += "--> Unable to update version for DS1AP module!";
                    retVal = false;
                }
            }
            // Raises AudioSphere to version 1; unlike the DS1AP case, a failure here adds no
            // message and leaves retVal unchanged.
            if (audiosphereModuleVersion == 0)
            {
                // AudioSphere module version updates
                doc.LoadXml("<BLOCK_LIST><Block name=\"AUDIOSPHERE\" ID=\"0x00010916\" version=\"1\" type=\"RX\" /></BLOCK_LIST>");

                foreach (XmlNode block in doc.FirstChild)
                {
                    status = sessionManager.UpdateModuleVersion
                        (DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(block.Attributes["ID"].Value), block, false);
                }


                if (status.Code == QSM_RESULT.SUCCESS)
                {
                    var log_message = "--> Updated AudioSphere module version. \\par ";
                    ConversionSummary += "Input: Workspace file \\par ";
                    ConversionSummary += log_message;
                    ConversionSummary += "\\par ";
                }
            }

            // True unless the DS1AP version bump failed; the early returns cover missing files and
            // failed version lookups.
            return (retVal);
        }
    }
}
