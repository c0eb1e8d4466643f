/*
 * Upgrades the loaded calibration files from revision 9.0.6 to 9.0.7 through the session manager.
 * ConvertVers first reads the DS1AP module version from the workspace. If the module is absent, it
 * only restamps each file's version info. Otherwise, for audio-voice files at module version 0, it
 * writes system default payloads for the PIDs in ds1apPIDs under PBE_A_ID, keyed by device, sample
 * rate and the app types of topologies holding the module. For the MSM8998.WP platform it also
 * rewrites ANC entries whose stored length differs from the default. Summary text accumulates in
 * ConversionSummary, and the workspace module entry is bumped last when the version was 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using QACTSessionManagerNS = com.obviro.mm.avt.qact.QACTSessionManagerNS;
using ACDBFileManagerNS = com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using QSM_Interfaces = com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    /// <summary>
    /// One conversion step: the constructor fixes its from and to versions, and ConvertVers does
    /// the work on the whole session.
    /// </summary>
    class Convert_9_0_6_to_9_0_7 : ACDBConverter
    {
        /// <summary>
        /// Module ID used three ways: to query and update the workspace module version, to find
        /// COPP RX topologies holding the module, and as the module index in every secondary key
        /// DS1AP_Updates writes. Its hex form matches the ID attribute in the workspace block XML
        /// below.
        /// </summary>
        const uint DS1AP_MODULE = 0x00010775;
        const uint VERSION_0 = 0;
        /// <summary>
        /// Compared for exact equality with the first file's SWPName to decide whether ANC data is
        /// repaired; any other name skips that step.
        /// </summary>
        const string SWP_MSM8998_WP = "MSM8998.WP.1.0";
        /// <summary>
        /// The 54 parameter IDs written for the module. Each PID that yields a non-empty default
        /// payload gets one SetCalData call per key, in list order, so an early failure leaves
        /// later PIDs unwritten. The list is public and static, so it is shared by all instances.
        /// </summary>
        public static List<uint> ds1apPIDs = new List<uint>()
        {
            0x00010904,
            0x00010727,
            0x00010728,
            0x00010729,
            0x00010730,
            0x00010731,
            0x0001072A,
            0x00010736,
            0x00010738,
            0x00010739,
            0x0001073A,
            0x0001073C,
            0x0001073D,
            0x0001073E,
            0x0001073F,
            0x00010740,
            0x00010741,
            0x00010743,
            0x0001076A,
            0x00010744,
            0x00010745,
            0x00010746,
            0x00010748,
            0x00010749,
            0x0001074A,
            0x0001074B,
            0x0001074D,
            0x0001074E,
            0x0001074F,
            0x00010750,
            0x00010751,
            0x00010752,
            0x00010753,
            0x00010754,
            0x00010756,
            0x00010757,
            0x00010759,
            0x0001075A,
            0x0001075B,
            0x0001075C,
            0x0001075D,
            0x0001075F,
            0x00010760,
            0x00010761,
            0x00010762,
            0x00010763,
            0x00010764,
            0x00010765,
            0x00010767,
            0x00010768,
            0x00010769,
            0x00010732,
            0x00010733,
            0x00010734,
        };
        public Convert_9_0_6_to_9_0_7()
        {
            this.FromVersion.Major = 9;
            this.FromVersion.Minor = 0;
            this.FromVersion.Revision = 6;

            this.ToVersion.Major = 9;
            this.ToVersion.Minor = 0;
            this.ToVersion.Revision = 7;

            // Runs only once FromVersion and ToVersion hold their final values.
            GenerateSummary();
        }
        /// <summary>
        /// Returns false only if the module version cannot be read or the workspace update fails.
        /// Errors from DS1AP_Updates and UpdateCorruptedANCData only add summary text and leave the
        /// result unchanged.
        /// </summary>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool retStatus = true;

            List<ACDBFileManagerNS.IACDBFileManager> aCDBFilesObj = null;

            sessionManager.GetACDBFileManagers(out aCDBFilesObj);

            string codecType = "";
            ACDBFileManagerNS.IACDBVersionInfo acVInfo = null;

            // Version info comes from the first file only and is reused for every file, including
            // the SWPName test inside the loop.
            if (aCDBFilesObj.Count > 0)
            {
                acVInfo = aCDBFilesObj[0].FileInfo.VersionInfo;

                codecType = acVInfo.SWPName;
            }

            QSMResult dataRes = new QSMResult();

            XmlDocument newModule = new XmlDocument();

            uint? version;

            // Both the result code and the version value matter: a failed read aborts before any
            // file is touched, while a successful read with a null version means the module is not
            // present.
            dataRes = sessionManager.GetModuleVersion(DS1AP_MODULE, out version);
            if(dataRes.Code != QSM_RESULT.SUCCESS)
            {
                ConversionSummary += "--> Unable to get version for DS1AP module!";
                return false;
            }
            // One version object, built from the first file's codec and CPL info plus the 9.0.7
            // numbers, is shared by all files.
            ACDBFileManagerNS.IACDBVersionInfo ToVersionInfo = new ACDBFileManagerNS.AcdbVersionInfo(
                    codecType,
                    ToVersion.Major,
                    ToVersion.Minor,
                    ToVersion.Revision,
                    acVInfo.CodecName,
                    acVInfo.CplInfo);

            // Without the module there is nothing to migrate, so files are only restamped and the
            // workspace is left as it is.
            if(version == null)
            {
                ConversionSummary += "--> DS1AP module does not exist! Empty conversion provided.";
                foreach(ACDBFileManagerNS.IACDBFileManager dataIt in aCDBFilesObj)
                {
                    dataIt.SetSoftwareVersionInfo(ToVersionInfo);
                }

                return true;
            }

            // Computed once from the workspace area definitions and reused for every file in the
            // loop.
            List<uint> DS1APTopologyList = GetTopologyListContainingModule(sessionManager, DS1AP_MODULE);
            foreach (ACDBFileManagerNS.IACDBFileManager fileIt in aCDBFilesObj)
            {
                // DS1AP data goes only into audio-voice files, and only when the workspace
                // reported version 0.
                if(fileIt.FileInfo.FileType == ACDBFileManagerNS.FILE_CATEGORY.AUDIOVOICE)
                {
                    if(version.Value == 0)
                    {
                        ConversionSummary += DS1AP_Updates(fileIt, DS1APTopologyList);
                    }
                }

                // The ANC repair depends on the platform name, not the file type, so it runs for
                // every file; only its summary text is kept.
                if (acVInfo.SWPName == SWP_MSM8998_WP)
                {
                    string sConSummary = "";

                    UpdateCorruptedANCData(fileIt, sessionManager, ref sConSummary);

                    ConversionSummary += sConSummary;
                }

                // Each file is restamped even when its data steps appended an error to the
                // summary.
                fileIt.SetSoftwareVersionInfo(ToVersionInfo);
            }

            // The workspace change happens after all files are processed, so the file writes above
            // always see the version read at the start.
            if (version.Value == 0)
            {
                //Add to Workspace file
                newModule.LoadXml("<BLOCK_LIST><Block name=\"AUDIO_DS1AP\" ID=\"0x00010775\" version=\"2\" type=\"RX\" /></BLOCK_LIST>");

                foreach (XmlNode block in newModule.FirstChild)
                {
                    // The list holds a single Block, so dataRes after the loop is the result of
                    // that one update; ConvertIDStrToUInt32 turns the "0x00010775" attribute back
                    // into the module ID.
                    dataRes = sessionManager.UpdateModuleVersion(obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(block.Attributes["ID"].Value), block, false);
                }

                // A failed workspace update is told in the summary and fails the step.
                if (dataRes.Code == QSM_RESULT.SUCCESS)
                {
                    string tData = "";
                    // Each "\\par " in the source is a literal backslash-par, an RTF-style
                    // paragraph break, so the summary is built as RTF text.
                    tData = "--> Updated DS1AP module version. \\par ";
                    ConversionSummary += "Input: Workspace file \\par ";
                    ConversionSummary += tData;
                    ConversionSummary += "\\par ";
                }
                else
                {
                    ConversionSummary += "--> Unable to update version for DS1AP module!";
                    retStatus = false;
                }
            }
            return retStatus;
        }

        public static List<uint> GetTopologyListContainingModule(IQACTSessionManager sessionManager, uint mid)
        {
            List<uint> topologyList = new List<uint>();

            XmlNode areaInfo;
            sessionManager.GetAllAreaDefinitions(out areaInfo);
            if(areaInfo == null)
            {
                return topologyList;
            }

            // The XPath is relative to areaInfo, so the AREA element must be a direct child of the
            // returned node.
            XmlNode copRxAreaDef = areaInfo.SelectSingleNode("AREA[@name='AUDIO_COPP_RX']");

            if(copRxAreaDef == null)
            {
                return topologyList;
            }

            XmlNode node;
            foreach (XmlNode block in copRxAreaDef.ChildNodes)
            {
                node = null;
                node = block.SelectSingleNode("Block[@ID='0x" + mid.ToString("X8") + "']");

                if (node != null)
                {
                    // Matching children with the same ID add duplicates; callers only use
                    // Contains, so duplicates change nothing.
                    topologyList.Add(ConverterUtils.ConvertIDStrToUInt32(block.Attributes["ID"].Value));
                }
            }

            return topologyList;
        }

        /// <summary>
        /// For each device key in PBE_A_ID, collects the app type IDs of the device's audio
        /// topologies that appear in topologyList. Then, for every supported sample rate and app
        /// type, it asks the system default repository for each PID's payload and stores it. The
        /// returned summary stays empty on success; the first failed SetCalData returns at once and
        /// leaves earlier writes in place.
        /// </summary>
        public static string DS1AP_Updates(ACDBFileManagerNS.IACDBFileManager acdbFilePro, List<uint> topologyList)
        {
            string summary = "";

            bool chkPrIdx = true;
            List<ACDBFileManagerNS.PrimaryIndices> PrIndicesList;

            acdbFilePro.GetPrimeIndicesList(
                ACDBFileManagerNS.ACDB_DATA_OBJECT.PBE_A_ID,
                out PrIndicesList);

            // An empty list means there are no device keys, so nothing is written and an empty
            // summary is returned.
            if (PrIndicesList != null && PrIndicesList.Count == 0)
            {
                chkPrIdx = false;
            }

            if (chkPrIdx)
            {
                QACTSessionManagerNS.QSM_RESULT retStatus = QACTSessionManagerNS.QSM_RESULT.SUCCESS;
                foreach (ACDBFileManagerNS.PrimaryIndices pIdxObj in PrIndicesList)
                {
                    QSM_Interfaces.ACDBDataProcessor.DeviceProperties devPropertiesInfo = null;

                    // The first value of the primary key is used as the device ID for both the
                    // device lookup and the payload request.
                    uint devId = pIdxObj.IdxValueList[0];

                    acdbFilePro.GetDeviceInfo(devId, ref devPropertiesInfo);
                    
                    var appTypeList = new List<uint>();
                    if (devPropertiesInfo != null)
                    {
                        var devTopoProps = devPropertiesInfo.GetAudioTopology();
                        
                        if(devTopoProps != null)
                        {
                            foreach (var topo in devTopoProps)
                            {
                                if(topologyList.Contains(topo.TopologyId))
                                {
                                    appTypeList.Add(topo.AppTypeId);
                                }
                            }
                        }
                    }

                    if (appTypeList.Count == 0)
                    {
                        continue; //No topology containing our module
                    }

                    // Writes happen per rate, app type and PID. For example, 2 rates, 1 app type
                    // and 54 PIDs with defaults give 108 SetCalData calls for one device.
                    List<uint> sampleRateList = devPropertiesInfo.GetSupportedSampleRates();
                    foreach (uint sampleRate in sampleRateList)
                    {
                        foreach(uint appId in appTypeList)
                        {

                            // The length is PID_INDEX + 1, so PID_INDEX must be the highest index
                            // key; that last slot stays zero here and is set per PID below.
                            uint[] extSecindices = new uint[(int)ACDBFileManagerNS.ACDB_Index_key.PID_INDEX + 1];


                            extSecindices[(uint)ACDBFileManagerNS.ACDB_Index_key.SAMPLING_RATE_INDEX] = sampleRate;
                            extSecindices[(uint)ACDBFileManagerNS.ACDB_Index_key.APPTYPE_TOPOLOGY_INDEX] = appId;
                            extSecindices[(uint)ACDBFileManagerNS.ACDB_Index_key.MODULE_INDEX] = DS1AP_MODULE;
                            SystemDefaultDataUtilityInterOp.ISystemDefaultDataRepository sysDefDataObj = null;

                            // A new repository object is created for each pair of sample rate and
                            // app type.
                            sysDefDataObj = new SystemDefaultDataUtilityInterOp.SystemDefaultDataRepositoryClass();

                            string msg = "";
                            uint[] ppInfoArr = new uint[(uint)ACDBFileManagerNS.ACDB_PpInfo_key.PPINFO_MAX];

                            foreach (uint pid in ds1apPIDs)
                            {
                                // The request arguments are fixed apart from pid and devId, so the
                                // sample rate and app type of the loops affect only the key, not
                                // the request.
                                uint sysDataLen = 0;
                                uint cat = 0;
                                uint direction = 1;
                                uint dualMic = 2;
                                uint topo = 69936;
                                uint sr = 0;

                                object sysDataObj = new object();

                                sysDataObj = sysDefDataObj.get_aud_system_default_data_payload(
                                            out sysDataLen,
                                            pid,
                                            0,
                                            (SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION)direction,
                                            dualMic,
                                            (SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY)cat,
                                            (SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE)3,
                                            (SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE)topo,
                                            (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)sr,
                                            0,
                                            devId,
                                            DS1AP_MODULE,
                                            0,
                                            ref ppInfoArr);

                                // A zero length means no default exists for this PID, so the key
                                // is skipped; the object is cast to a byte array only when data
                                // came back.
                                if (sysDataLen > 0)
                                {
                                    byte[] sysParamData = (byte[])sysDataObj;
                                    // Copying into a new list lets the last slot, the PID index,
                                    // be set without changing extSecindices, which is shared by
                                    // all PIDs in this pass.
                                    List<uint> extSecindicesList = new List<uint>(extSecindices);
                                    extSecindicesList[extSecindicesList.Count - 1] = pid;
                                    ACDBFileManagerNS.SecondaryIndices SecondaryIndicesInstance = new ACDBFileManagerNS.SecondaryIndices(extSecindicesList.ToArray());

                                    retStatus = acdbFilePro.SetCalData(ACDBFileManagerNS.ACDB_DATA_OBJECT.PBE_A_ID, pIdxObj, SecondaryIndicesInstance, sysParamData, true);
                                    if (retStatus != QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                                    {
                                        summary += "Error: " + msg + "\\par ";
                                        return summary;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return summary;
        }

        /// <summary>
        /// Scans every CVD_A_ID entry whose last secondary index is the ANC PID, compares the
        /// stored payload length with the legacy system default length, and overwrites the entry
        /// with the default when they differ. Entries of matching length are kept, since byte
        /// contents are not compared. Returns on the first failed read or write with the summary
        /// already noting it.
        /// </summary>
        public static QSMResult UpdateCorruptedANCData(ACDBFileManagerNS.IACDBFileManager acdbFilePro, IQACTSessionManager sessionManager, ref string summary)
        {
            QSMResult retVal = new QSMResult();
            bool chkPrIdx = true;

            SystemDefaultDataUtilityInterOp.ISystemDefaultDataRepository sysDefDataObj = null;

            uint sysDataLen = 0;

            bool bAncModeUpdated = false;

            sysDefDataObj = new SystemDefaultDataUtilityInterOp.SystemDefaultDataRepositoryClass();

            List<ACDBFileManagerNS.PrimaryIndices> PrIndicesList;

            acdbFilePro.GetPrimeIndicesList(
                ACDBFileManagerNS.ACDB_DATA_OBJECT.CVD_A_ID,
                out PrIndicesList);

            if (PrIndicesList != null && PrIndicesList.Count == 0)
            {
                chkPrIdx = false;
            }

            if (chkPrIdx)
            {
                List<ACDBFileManagerNS.SecondaryIndices> SecondaryIndicesList = null;
                foreach (ACDBFileManagerNS.PrimaryIndices pIdxObj in PrIndicesList)
                {
                    SecondaryIndicesList = new List<ACDBFileManagerNS.SecondaryIndices>();

                    acdbFilePro.GetSecondaryIndicesList(
                        ACDBFileManagerNS.ACDB_DATA_OBJECT.CVD_A_ID,
                        pIdxObj,
                        out SecondaryIndicesList);

                    // Entries are checked key by key; a null secondary list skips that primary
                    // key.
                    if (SecondaryIndicesList != null)
                    {
                        
                        foreach (ACDBFileManagerNS.SecondaryIndices sIndices in SecondaryIndicesList)
                        {
                            if (sIndices.IdxValueList[sIndices.IdxValueList.Count - 1] == 0x1312C) //Check for ANC PID
                            {
                                byte[] curCalData;
                                // A failed read returns at once with the summary noting an unknown
                                // error, so later entries are not examined.
                                if (acdbFilePro.GetCalData(ACDBFileManagerNS.ACDB_DATA_OBJECT.CVD_A_ID, pIdxObj, sIndices, out curCalData) == QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                                {
                                    object sysDataObj = new object();

                                    // The default payload takes no index arguments, so every ANC
                                    // entry is compared against the same length.
                                    sysDataObj = sysDefDataObj.get_legacy_system_default_data_payload(
                                                out sysDataLen,
                                                0x1312C, // ANC
                                                0);
                                    if (sysDataLen > 0)
                                    {
                                        // For example, a stored 40-byte entry against a 48-byte
                                        // default is replaced, while a 48-byte entry is left as it
                                        // is.
                                        if (curCalData.Length != sysDataLen)
                                        {
                                            byte[] sysParamData = (byte[])sysDataObj;
                                            retVal.Code = acdbFilePro.SetCalData(ACDBFileManagerNS.ACDB_DATA_OBJECT.CVD_A_ID, pIdxObj, sIndices, sysParamData, true);
                                            if (retVal.Code != QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                                            {
                                                summary += "Unable to update data for ANC_CONFIG";
                                                return retVal;
                                            }
                                            else
                                            {
                                                bAncModeUpdated = true;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    summary += "Unknown error ";

                                    return retVal;
                                }
                            }
                        }
                    }
                }
            }

            // The success note is added only if at least one entry was actually replaced.
            if (bAncModeUpdated)
            {
                summary += "Updated ANC data successfully.";
                
            }
            // The break is added whenever the summary is non-empty, including any text the caller
            // passed in.
            if(summary != "")
            {
                summary += "\\par ";
            }
            return retVal;
        }
    }
}
