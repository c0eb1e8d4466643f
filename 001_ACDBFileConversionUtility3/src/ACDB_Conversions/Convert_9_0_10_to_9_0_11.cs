/*
 * Upgrades the session's ACDB files from 9.0.10 to 9.0.11. It works on the workspace modules and
 * topologies and on the calibration data of each file, and the steps that run depend on the
 * platform name in the first file's version info and on the module versions read at the start.
 * ConvertVers reads the DS1AP, AudioSphere and voice wakeup V3 module versions once, before any
 * change. It then sends XML block and topology fragments to the session manager, updates the data
 * of each audio/voice file and stamps every file with the target version. Only after that does it
 * raise the DS1AP and AudioSphere module versions. Progress text is appended to ConversionSummary
 * using RTF control words such as \par and \b.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.Enums;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using ACDBFileConversionUtility3.ACDB_Conversions;
using ResourcesLibrary;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    /// <summary>
    /// Converter for one version step; the constructor sets the source and target versions before
    /// calling the base class's GenerateSummary.
    /// </summary>
    class Convert_9_0_10_to_9_0_11 : ACDBConverter
    {
        const uint DS1AP_MODULE = 0x00010775;
        const int AUDIOSPHERE_MODULE_ID = 0x00010916; //67862 decimal
        /// <summary>
        /// Module and parameter ID pair that CorrectMadVersion matches against the last two index
        /// values of each AUDPROC secondary index.
        /// </summary>
        const uint VOICE_WAKEUP_V3_MODULE_ID = 0x00012C1C;
        const uint VOICE_WAKEUP_V3_ENABLE_PARAM_ID = 0x00012C1A;
        /// <summary>
        /// These platform names are compared with Equals, so only an exact, case-sensitive match
        /// selects the platform-specific steps.
        /// </summary>
        const string SWP_APQ8009_LE = "APQ8009.LE.1.0.1";
        const string SWP_SDM660_LA = "SDM660.LA.1.0";
        const string SWP_APQ8017_LE = "APQ8017.LE.1.0";
        const uint VERSION_0 = 0;

        public Convert_9_0_10_to_9_0_11()
        {
            FromVersion.Major = 9;
            FromVersion.Minor = 0;
            FromVersion.Revision = 10;
            ToVersion.Major = 9;
            ToVersion.Minor = 0;
            ToVersion.Revision = 11;
            GenerateSummary();
        }

        /// <summary>
        /// Returns false when there are no input files, when the DS1AP version can't be read, or
        /// when the DS1AP version update fails. Other failed steps are either only left out of the
        /// summary or ignored, and still return true.
        /// </summary>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool retVal = true;
            List<IACDBFileManager> acdbFileMgrs = null;

            sessionManager.GetACDBFileManagers(out acdbFileMgrs);
            string inputSWPName = "";
            IACDBVersionInfo inVersion = null;

            // The first file manager alone supplies the platform name, and later the codec name
            // and CPL info, used for every file.
            if (acdbFileMgrs.Count > 0)
            {
                inVersion = acdbFileMgrs[0].FileInfo.VersionInfo;
                inputSWPName = inVersion.SWPName;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }
            AcdbVersionInfo versionInfo = null;
            uint? DS1AP_Ver;

            // The DS1AP version is required: if it can't be read, the method returns before
            // anything is changed.
            QSMResult result = sessionManager.GetModuleVersion(DS1AP_MODULE, out DS1AP_Ver);

            if (result.Code != QSM_RESULT.SUCCESS)
            {
               ConversionSummary += "--> Unable to get version for DS1AP module!";
                return false;
            }

            uint? AS_Ver;
            AS_Ver = null;
            // Unlike DS1AP, a failed AudioSphere lookup is not fatal.
            result = sessionManager.GetModuleVersion(AUDIOSPHERE_MODULE_ID, out AS_Ver);

            if (result.Code != QSM_RESULT.SUCCESS)
            {
                ConversionSummary += "--> Unable to get version for AudioSphere module!";
                // Forcing 0 here makes the later AS_Ver.Value == 0 checks true, so the AudioSphere
                // data updates and the version bump both run.
                AS_Ver = 0;
            }

            // One XmlDocument is reused. Each LoadXml replaces its content, so doc.FirstChild is
            // always the root of the most recently loaded fragment.
            XmlDocument doc = new XmlDocument();

            uint? wakeupV3_ver;
            wakeupV3_ver = null;
            result = sessionManager.GetModuleVersion(VOICE_WAKEUP_V3_MODULE_ID, out wakeupV3_ver);

            string Summary;

            // Runs only when the lookup reports ERROR_DATA_NOT_FOUND, not when it fails with some
            // other code, and when the platform name contains neither listed string. For example,
            // "SDM660.LA.1.0" with the module not found gets the topology and block, while
            // "MSM8998.LA.1.0" does not.
            if ((result.Code == QSM_RESULT.ERROR_DATA_NOT_FOUND) && !(inputSWPName.Contains("MSM8916.WP.1.0") | (inputSWPName.Contains("MSM8998.LA.1.0"))))
            {
                doc.LoadXml("<TOPOLOGY name=\"LSM_TOPOLOGY_VOICE_WAKEUP_V3\" ID=\"0x00012C1D\" type=\"TX\" version=\"1\"><Block name=\"LSM_VOICE_WAKEUP_V3\" ID=\"0x00012C1C\" /></TOPOLOGY>" );
                // The wakeup V3 topology is added to the LSM area before the block's version is
                // set.
                sessionManager.AddNewTopology(doc.FirstChild, AREA.LSM);

                doc.LoadXml("<BLOCK_LIST><Block name=\"LSM_VOICE_WAKEUP_V3\" ID=\"0x00012C1C\" version=\"0\" type=\"TX\" /></BLOCK_LIST>");

                // Enumerating the BLOCK_LIST root visits its child Block elements. Here there is
                // one, so result holds that single call's status.
                foreach (XmlNode blockInfo in doc.FirstChild)
                {
                    result = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(blockInfo.Attributes["ID"].Value), blockInfo, false);
                }

                // A failed update is neither reported nor fatal; it only leaves out the summary
                // lines.
                if (result.Code == QSM_RESULT.SUCCESS)
                {
                    Summary = "--> Added wakeupV3 module. \\par ";
                    ConversionSummary += "Input: Workspace file \\par ";
                    ConversionSummary += Summary;
                    ConversionSummary += "\\par ";
                }
            }

            if ((inputSWPName.Equals(SWP_APQ8009_LE)) || ((inputSWPName.Equals(SWP_APQ8017_LE))))
            {
                // Initialized so that opstatus has a value even if the loop doesn't run. With the
                // one Block element, it is overwritten.
                QSMResult opstatus = new QSMResult();

                doc.LoadXml("<BLOCK_LIST><Block name=\"AUDIO_POPLESS_EQUALIZER\" ID=\"0x000108BA\" version=\"0\" type=\"RX\" /></BLOCK_LIST>");

                foreach (XmlNode blockInfo in doc.FirstChild)
                {
                    opstatus = sessionManager.AddModuleDefinition(DSP_TYPE.ADSP, blockInfo);
                }

                if (opstatus.Code == QSM_RESULT.SUCCESS)
                {
                    Summary = "--> Added support for AUDIO_POPLESS_EQUALIZER \\par ";
                    ConversionSummary += "Input: Workspace file \\par ";
                    ConversionSummary += Summary;
                    ConversionSummary += "\\par ";
                }
            }

            // For this platform, the AFE_SW_DUTY_CYCLE module is added first, and then a TX
            // topology that lists it together with AFE_SOUND_CLASSIFICATION.
            if ((inputSWPName.Equals(SWP_SDM660_LA)))
            {
                doc.LoadXml("<BLOCK_LIST><Block name=\"AFE_SW_DUTY_CYCLE\" ID=\"0x00010258\" version=\"0\" type=\"TX\" /></BLOCK_LIST>");

                // This loop goes through ChildNodes explicitly and writes a summary entry for each
                // block that is added successfully.
                foreach (XmlNode blockInfo in doc.FirstChild.ChildNodes)
                {
                    result = sessionManager.AddModule(DSP_TYPE.ADSP, blockInfo);
                    if (result.Code == QSM_RESULT.SUCCESS)
                    {
                        Summary = "-->\\b Added AFE_SW_DUTY_CYCLE block. \\b0 \\par ";
                        ConversionSummary += "Input: Workspace file \\par ";
                        ConversionSummary += Summary;
                        ConversionSummary += "\\par ";
                    }
                }
                
                doc.LoadXml("<TOPOLOGY name=\"AFE_TX_MAD_HIGH_POWER_SW_DUTY_TOPOLOGY\" ID=\"0x00013093\" " +
                    "type=\"TX\" version=\"1\"><Block name=\"AFE_SOUND_CLASSIFICATION\" ID=\"0x0001022D\" " +
                    "/><Block name=\"AFE_SW_DUTY_CYCLE\" ID=\"0x00010258\" /></TOPOLOGY>");

                QSMResult status = sessionManager.AddNewTopology(doc.FirstChild, AREA.AFE_TX);

                if (status.Code == QSM_RESULT.SUCCESS)
                {
                    Summary = "--> Added support for AFE_TX_MAD_HIGH_POWER_SW_DUTY_TOPOLOGY \\par ";
                    ConversionSummary += "Input: Workspace file \\par ";
                    ConversionSummary += Summary;
                    ConversionSummary += "\\par ";
                }
            }

            #region Code to initialize the version of the ACDB output.
            // One versionInfo instance, which keeps the first file's platform, codec and CPL info
            // with the target version numbers, is passed to every file manager.
            versionInfo = new AcdbVersionInfo(inVersion.SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, inVersion.CodecName, inVersion.CplInfo);
            #endregion

            List<uint> moduleTopoList;

            // The topology list is computed once, through the 9.0.6→9.0.7 converter's helper, and
            // shared by every file.
            moduleTopoList = Convert_9_0_6_to_9_0_7.GetTopologyListContainingModule(sessionManager, DS1AP_MODULE);

            foreach (IACDBFileManager acdbMgr in acdbFileMgrs)
            {
                // Only audio/voice files get data updates; every file still gets the new version
                // info below.
                if (acdbMgr.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                {
                    #region DS1 code
                    // Uses the DS1AP version read at the start, so all files see the same value
                    // even though the module version is raised after this loop.
                    if (DS1AP_Ver.Value == 0)
                    {
                        ConversionSummary += Convert_9_0_6_to_9_0_7.DS1AP_Updates(acdbMgr, moduleTopoList);
                    }
                    #endregion

                    #region AS code
                    if (AS_Ver.Value == 0)
                    {
                        ConversionSummary += Convert_9_0_4_to_9_0_5.AudioSphereInterfaceUpdates(acdbMgr);
                    }
                    #endregion
                    // Runs on every audio/voice file whatever the module versions are.
                    ConversionSummary += CorrectMadVersion(acdbMgr);
                }

                acdbMgr.SetSoftwareVersionInfo(versionInfo);
            }

            // The workspace DS1AP block goes to version 2 only after all file data has been
            // updated by DS1AP_Updates.
            if (DS1AP_Ver.Value == 0)
            {
                doc.LoadXml("<BLOCK_LIST><Block name=\"AUDIO_DS1AP\" ID=\"0x00010775\" version=\"2\" type=\"RX\" /></BLOCK_LIST>");

                foreach (XmlNode blockInfo in doc.FirstChild)
                {
                    result = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(blockInfo.Attributes["ID"].Value), blockInfo, false);
                }

                if (result.Code == QSM_RESULT.SUCCESS)
                {
                    Summary = "--> Updated DS1AP module version. \\par ";
                    ConversionSummary += "Input: Workspace file \\par ";
                    ConversionSummary += Summary;
                    ConversionSummary += "\\par ";
                }
                else
                {
                    // This is the only failure after the start that turns the return value to
                    // false.
                    ConversionSummary += "--> Unable to update version for DS1AP module!";
                    retVal = false;
                }
            }

            // AudioSphere goes to version 1 in the same way, but a failure here only leaves out
            // the summary lines.
            if (AS_Ver.Value == 0)
            {
                doc.LoadXml("<BLOCK_LIST><Block name=\"AUDIOSPHERE\" ID=\"0x00010916\" version=\"1\" type=\"RX\" /></BLOCK_LIST>");

                foreach (XmlNode blockInfo in doc.FirstChild)
                {
                    result = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(blockInfo.Attributes["ID"].Value), blockInfo, false);
                }

                if (result.Code == QSM_RESULT.SUCCESS)
                {
                    Summary = "--> Updated AudioSphere module version. \\par ";
                    ConversionSummary += "Input: Workspace file \\par ";
                    ConversionSummary += Summary;
                    ConversionSummary += "\\par ";
                }
            }

            return retVal;
        }

        /// <summary>
        /// Scans the AUDPROC table of one file for entries keyed by the voice wakeup V3 module and
        /// enable parameter. Each match is overwritten with the legacy system default payload for
        /// that parameter, and the method returns the summary text for the caller to append.
        /// </summary>
        static public string CorrectMadVersion(IACDBFileManager acdbFilePro)
        {
            string retVal = "";
            bool bIsBlockFound = false;

            bool isProcTbl = true;

            List<PrimaryIndices> PrimaryIndicesList;
            acdbFilePro.GetPrimeIndicesList(ACDBCalTableIds.AUDPROC_TBL_ID, out PrimaryIndicesList);
            // A null or empty list is treated as a table without data and is not enumerated in
            // the loop below.
            if (PrimaryIndicesList == null || PrimaryIndicesList.Count == 0)
            {
                isProcTbl = false;
            }

            List<SecondaryIndices> secIdxList = null;
            QSM_RESULT opStatus;

            if (isProcTbl)
            {
                opStatus = QSM_RESULT.SUCCESS;
                foreach (PrimaryIndices primIdx in PrimaryIndicesList)
                {
                    // The new list is replaced by the out argument of the next call.
                    secIdxList = new List<SecondaryIndices>();
                    acdbFilePro.GetSecondaryIndicesList(ACDBCalTableIds.AUDPROC_TBL_ID, primIdx, out secIdxList);

                    if (secIdxList != null)
                    {
                        foreach (SecondaryIndices secIdx in secIdxList)
                        {
                            // The index value list must have at least two entries here. Matching
                            // uses only its last two values, module ID then parameter ID.
                            if (secIdx.IdxValueList[secIdx.IdxValueList.Count - 2] == VOICE_WAKEUP_V3_MODULE_ID &&
                                secIdx.IdxValueList[secIdx.IdxValueList.Count - 1] == VOICE_WAKEUP_V3_ENABLE_PARAM_ID)
                            {
                                
                                // A new default-data repository object is created for each
                                // matching entry.
                                SystemDefaultDataUtilityInterOp.ISystemDefaultDataRepository defaultDataInterface = null;
                                defaultDataInterface = new SystemDefaultDataUtilityInterOp.SystemDefaultDataRepositoryClass();

                                uint[] modIDCalibID = new uint[2] { VOICE_WAKEUP_V3_MODULE_ID, VOICE_WAKEUP_V3_ENABLE_PARAM_ID };
                                object payload;
                                Byte[] byteData;
                                uint payloadSize = 0;
                                payload = defaultDataInterface.get_legacy_system_default_data_payload(out payloadSize, VOICE_WAKEUP_V3_ENABLE_PARAM_ID, 0);

                                // A zero-size payload leaves the entry unchanged and does not
                                // count it as corrected.
                                if (payloadSize > 0)
                                {
                                    // The payload object is cast directly to a byte array.
                                    byteData = (Byte[])payload;

                                    opStatus = acdbFilePro.SetCalData(ACDBCalTableIds.AUDPROC_TBL_ID, primIdx,
                                    secIdx, byteData, false);

                                    // The first non-success status ends the whole scan at once.
                                    // Entries written before it stay written, and only the error
                                    // text is returned.
                                    if (opStatus != 0)
                                    {
                                        retVal = string.Concat(retVal, "Error: ", opStatus, "\\par ");
                                        return retVal;
                                    }

                                    bIsBlockFound = true;
                                }
                            }
                        }
                    }
                }
            }
            // The correction line is added only when at least one entry was rewritten.
            if (bIsBlockFound)
            {
                retVal += "--> Corrected the version voice wakeupV3 module. \\par ";
            }

        return retVal;

        }
        
    }
}
