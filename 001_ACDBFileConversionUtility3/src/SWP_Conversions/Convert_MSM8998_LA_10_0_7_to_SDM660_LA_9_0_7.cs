/*
 * Converts a loaded workspace and its ACDB files from MSM8998 10.0.7 to SDM660 9.0.7 by removing
 * WDSP, low power listen, ANC and adaptive ANC data. ConvertVers runs the steps in a fixed order:
 * it removes the WDSP enable device property, then the WDSP module and parameter definitions, and
 * sets the workspace version ID to "4". It then strips low power listen from every global file.
 * Per file, it strips ANC and adaptive ANC from global files, drops audio-voice files that exist
 * on disk from the session and stamps the target version on the rest. The helpers share no fields;
 * each reports through a ref summary string that ConvertVers appends to ConversionSummary.
 */
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System;
using System.Collections.Generic;
using System.IO;
using ResourcesLibrary;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib;
using SystemDefaultDataUtilityInterOp;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    class Convert_MSM8998_LA_10_0_7_to_SDM660_LA_9_0_7 : SWPConverter
    {
        /// <summary>
        /// The target major version is 9, below the source's 10. The target codec name is fixed
        /// here and later written into every stamped file, instead of being copied from the first
        /// loaded file as the same-version converters do.
        /// </summary>
        public Convert_MSM8998_LA_10_0_7_to_SDM660_LA_9_0_7()
        {
            this.FromVersion.SWPName = "MSM8998.LA.1.0";
            this.FromVersion.Major = 10;
            this.FromVersion.Minor = 0;
            this.FromVersion.Revision = 7;
            this.FromVersion.CplInfo = 0;

            this.ToVersion.SWPName = "SDM660.LA.1.0";
            this.ToVersion.Major = 9;
            this.ToVersion.Minor = 0;
            this.ToVersion.Revision = 7;
            this.ToVersion.CplInfo = 0;
            this.ToVersion.CodecName = "SDM660.1.0";
            this.GenerateSummary();
        }
        /// <summary>
        /// Returns false, with a summary note, when the session holds no ACDB files or when either
        /// WDSP removal step fails. These early exits happen before any file is re-stamped, but
        /// WDSP changes already made stay in place. Otherwise it returns true: the ANC results are
        /// ignored, and the low power listen result only decides whether its message is appended.
        /// </summary>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool retVal = true;
            

            List<IACDBFileManager> acdbFiles = null;
            sessionManager.GetACDBFileManagers(out acdbFiles);

            AcdbVersionInfo verInfo = null;
            // An empty file list ends the conversion before anything in the workspace is changed.
            if (acdbFiles.Count > 0)
            {
                IACDBVersionInfo prevVerInfo = acdbFiles[0].FileInfo.VersionInfo;
            }
            else
            {
                this.ConversionSummary = this.ConversionSummary + "No input acdb file is found. " + ConverterUtils.BREAKLINE;
                return false;
            }


            string msg = "";
            // The device property is removed before the definitions, and the definitions before
            // the workspace version ID changes. A failure at either step returns without touching
            // the version ID.
            bool bRet = RemoveWDSPDevicePropterty(sessionManager, ref msg);
            this.ConversionSummary += msg;
            if (!bRet)
            {
                return false;
            };

            string msg1 = "";
            bool bret1 = RemoveWDSPDefinitionsFromQWSPFile(sessionManager, ref msg1);
            this.ConversionSummary += msg1;
            if (!bret1)
            {
                return false;
            }
            // Reached only after both WDSP removal steps have succeeded.
            sessionManager.UpdateWSPVersionID("4");

            // Uses the fixed ToVersion codec name rather than the codec of the loaded files.
            verInfo = new AcdbVersionInfo(this.ToVersion.SWPName, this.ToVersion.Major, this.ToVersion.Minor, this.ToVersion.Revision, this.ToVersion.CodecName, this.ToVersion.CplInfo);
            string sLPL_Removal_Msg = "";
            // Covers every global file in the session in one call, so it runs once, outside the
            // per-file loop. It clears the string it is given and always returns true, so its
            // message is always appended.
            if (RemoveLowPowerListenFeature(sessionManager, ref sLPL_Removal_Msg))
            {
                this.ConversionSummary += sLPL_Removal_Msg;
            }

            string sANC_Removal_Msg;
            string sAANC_Removal_Msg;

            foreach (IACDBFileManager file in acdbFiles)
            {
                // ANC and adaptive ANC removal runs only on global files, ANC first. Each call
                // gets a fresh empty string, and neither return value is checked.
                if (file.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                {
                    sANC_Removal_Msg = "";
                    RemoveANCFeature(file, sessionManager, ref sANC_Removal_Msg);
                    this.ConversionSummary += sANC_Removal_Msg;

                    sAANC_Removal_Msg = "";
                    RemoveAdaptiveANCFeature(file, sessionManager, ref sAANC_Removal_Msg);
                    this.ConversionSummary += sAANC_Removal_Msg;
                }

                // An audio-voice file whose path exists on disk is removed from the session and
                // not re-stamped. One whose path does not exist is neither removed nor re-stamped,
                // because the else branch covers only other file types.
                if (file.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                {
                    if (File.Exists(file.FileInfo.FilePath))
                    {
                        sessionManager.RemoveACDBFileInfo(file);
                        continue;
 
                    }
                }
                else
                {
                    // Every file that is not audio-voice, including global files just stripped of
                    // ANC data, gets the target version record.
                    file.SetSoftwareVersionInfo(verInfo);
                }
                
            }

            return retVal;
        }

        /// <summary>
        /// Removes WDSP_ENABLE through the ADSP device property call. On failure msg is replaced,
        /// not appended to, with the session's log message and false is returned; on success msg is
        /// left unchanged.
        /// </summary>
        public static bool RemoveWDSPDevicePropterty(IQACTSessionManager sessionManager, ref string msg)
        {
            QSMResult rslt = sessionManager.RemoveDevicePropertyADSP(PropertyIDs.WDSP_ENABLE);
            if (rslt.Code != QSM_RESULT.SUCCESS)
            {
                msg = rslt.LogMessage;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Module removal runs before parameter removal, and both append to the same msg. The first
        /// failure stops the method, so the WDSP property definitions below are cleared only when
        /// both removals succeed.
        /// </summary>
        public static bool RemoveWDSPDefinitionsFromQWSPFile(IQACTSessionManager sessionManager, ref string msg)
        {
            if(!RemoveWDSPModuleDefinitionsFromQWSPFile(sessionManager, ref msg))
            {
                return false;
            }

            if(!RemoveWDSPParameterDefinitionsFromQWSPFile(sessionManager, ref msg ))
            {
                return false;
            }

            //Released nodes are freed
            sessionManager.SetDevPropertiesDefWDSP(null);
            sessionManager.SetGlobalPropertiesDefWDSP(null);

            return true;
        }

        /// <summary>
        /// Removes the four listed WDSP module IDs in a single call. Failure text ends with a
        /// literal \par, while the success line ends with ConverterUtils.BREAKLINE.
        /// </summary>
        private static bool RemoveWDSPModuleDefinitionsFromQWSPFile(IQACTSessionManager sessionManager, ref string msg)
        {
            List<uint> unSupportedModules = new List<uint>() { ModuleIDs.PARAMETER_TIMER_MODULE_ID, ModuleIDs.PARAMETER_QUEUE_MODULE_ID, ModuleIDs.SAL_MODULE_ID, ModuleIDs.WDSP_HW_ACCELERATOR_MODULE_ID };
            QSMResult rslt = new QSMResult();
            rslt = sessionManager.RemoveUnsupportedModules(DSP_TYPE.WDSP, unSupportedModules);
            if (rslt.Code != QSM_RESULT.SUCCESS)
            {
                msg = msg + "Failed to remove block definitions from Workspace file. \\par";
                msg = msg + rslt.LogMessage + "\\par";
                return false;
            }
            msg = msg + "Removed WDSP block definitions. " + ConverterUtils.BREAKLINE;
            return true;
        }

        /// <summary>
        /// Removes each of the nine listed WDSP parameter definitions one at a time and stops at
        /// the first failure. Parameters earlier in the list then stay removed and later ones are
        /// left in place; the success line is added only after all nine succeed.
        /// </summary>
        private static bool RemoveWDSPParameterDefinitionsFromQWSPFile(IQACTSessionManager sessionManager, ref string msg)
        {
            QSMResult rslt = new QSMResult();
            List<uint> unSupportedParameters = new List<uint>() 
            {
                ParameterIDs.PARAM_QUEUE_DEALLOC_SPACE, ParameterIDs.PARAM_QUEUE_CREATE_QUEUE_ID, 
                ParameterIDs.PARAM_QUEUE_DELETE_QUEUE_ID, ParameterIDs.PARAM_TIMER_EXPIRY_VALUE,
                ParameterIDs.PARAM_TIMER_PERIODIC_VALUE, ParameterIDs.PARAM_QUEUE_RESERVE_SPACE,
                ParameterIDs.PARAM_QUEUE_RESERVE_SPACE_BACKUP, ParameterIDs.PARAM_ACCELERATOR_CTRL,
                ParameterIDs.PARAM_SAL_LAST_RMT_LOGTIME,
            };
            foreach (uint paramId in unSupportedParameters)
            {
                rslt = sessionManager.RemoveParamDefinition(DSP_TYPE.WDSP, paramId);
                if (rslt.Code != QSM_RESULT.SUCCESS)
                {
                    msg = msg + "Failed to remove interface definitions from Workspace file. \\par";
                    msg = msg + rslt.LogMessage + "\\par";
                    return false;
                }
            }
            msg = msg + "Removed WDSP parameter definitions. " + ConverterUtils.BREAKLINE;
            return true;
        }

        /// <summary>
        /// Replaces each WDSP_TX_BE calibration row whose last secondary index is
        /// PARAM_GROUP_ANC_DEFAULT_CONFIG with a row keyed by PARAM_ANC_CONFIG that holds the
        /// system default payload for that parameter. Example: the row at secondary indices {a, b,
        /// PARAM_GROUP_ANC_DEFAULT_CONFIG} is removed and {a, b, PARAM_ANC_CONFIG} is written under
        /// the same primary indices.
        /// </summary>
        public QSMResult UpdateANCData(IACDBFileManager acdbFilePro, IQACTSessionManager sessionManager, ref string summary)
        {
            QSMResult overAllResult = new QSMResult();
            bool bRetVal = true;
            ISystemDefaultDataRepository systemDefaultDataRepository = null;
            uint uiSysDefaultDataPayloadSize = 0;

            systemDefaultDataRepository = new SystemDefaultDataRepositoryClass();


            List<PrimaryIndices> primaryIndices;
            acdbFilePro.GetPrimeIndicesList(AudioProcType.WDSP_TX_BE, out primaryIndices);
            if (primaryIndices != null)
            {
                // An empty primary list skips the whole rewrite and returns the
                // default-constructed result.
                if (primaryIndices.Count == 0)
                {
                   bRetVal = false;               
                }
            }


            List<SecondaryIndices> secondaryIndices = null;
            if (bRetVal)
            {
                foreach (PrimaryIndices pIdxes in primaryIndices)
                {
                    secondaryIndices = new List<SecondaryIndices>();
                    acdbFilePro.GetSecondaryIndicesList(AudioProcType.WDSP_TX_BE, pIdxes, out secondaryIndices);

                    if(secondaryIndices != null)
                    {
                        foreach (SecondaryIndices sIdxes in secondaryIndices)
                        {
                            // Only the last secondary index is compared with the parameter ID; the
                            // earlier indices carry over unchanged into the new row.
                            if (sIdxes.IdxValueList[sIdxes.IdxValueList.Count - 1] == ParameterIDs.PARAM_GROUP_ANC_DEFAULT_CONFIG)
                            {
                                // The old row is removed before the new one is written. If that
                                // removal fails, "Unknown error " is appended and the method
                                // returns at once, skipping all remaining rows.
                                if (acdbFilePro.RemoveCalData(AudioProcType.WDSP_TX_BE, pIdxes, sIdxes) == QSM_RESULT.SUCCESS)
                                {
                                    // Add PARAM_ANC_CONFIG
                                    object obj = new object();
                                    obj = systemDefaultDataRepository.get_legacy_system_default_data_payload(out uiSysDefaultDataPayloadSize, ParameterIDs.PARAM_ANC_CONFIG, 0);
                                    // A zero payload size leaves the old row removed with no
                                    // replacement written.
                                    if (uiSysDefaultDataPayloadSize > 0)
                                    {
                                        Byte[] ancDefaultConfigPayload = (Byte[])obj;
                                        // The indices are copied into a new array, so changing the
                                        // last entry affects only the new row and not the list
                                        // held by sIdxes.
                                        uint[] arrIdxes = new uint[sIdxes.IdxValueList.Count];
                                        sIdxes.IdxValueList.CopyTo(arrIdxes, 0);
                                        arrIdxes[sIdxes.IdxValueList.Count - 1] = ParameterIDs.PARAM_ANC_CONFIG;
                                        SecondaryIndices ancSecondaryIdxes = new SecondaryIndices(arrIdxes);
                                        overAllResult.Code = acdbFilePro.SetCalData(AudioProcType.WDSP_TX_BE, pIdxes, ancSecondaryIdxes, ancDefaultConfigPayload, true);
                                        //Set Cal Data is not returning proper result because of which ACDB file content is not getting updated above. So added workaround here.
                                        if (overAllResult.Code != QSM_RESULT.SUCCESS)
                                        {
                                            overAllResult.Code = QSM_RESULT.SUCCESS;
                                        }
                                        else
                                        {
                                            summary = summary + "Unable to update data for ANC_CONFIG";
                                            return overAllResult;
                                        }
                                    }
                                }
                                else
                                {
                                    summary = summary + "Unknown error ";
                                    return overAllResult;
                                }
                            }
                        }

                    }
                }
            }
            // A trailing BREAKLINE is added whenever summary is non-empty, including text that was
            // already in it on entry.
            if (summary != "")
            {
                summary = summary + ConverterUtils.BREAKLINE;
            }
            return overAllResult;
        }

       /// <summary>
        /// Removes ANC from supported,disabled and default support features;
        /// removes PARAM_ANC_DEFAULT_CONFIG calibration
        /// </summary>
        /// <param name="acdbFilePro">Instance of acdb file manager</param>
        /// <param name="sessionManager">An object to sesion, from which definition provider interface can be obtained</param>
        /// <param name="summary">Logging string</param>
        /// <returns></returns>
        public static bool RemoveANCFeature(IACDBFileManager acdbFilePro, IQACTSessionManager sessionManager, ref string summary)
        {
            // retVal ends up reflecting only the last ANC device handled: a failure sets it false,
            // but a later success sets it true again. It stays false when the file has no ANC
            // device.
            bool retVal = false;

           // ***************************Remove ANC capablity from devices********************************************
            List<DeviceProperties> info;
            acdbFilePro.GetAllDeviceInfo(out info);
            foreach(DeviceProperties device in info)
            {
                bool isANCDev = device.IsANCDevice();
                if (isANCDev)
                {
                    try
                    {
                        // Delete ANC cal data for this device
                        bool priIdxFound = true;
                        List<PrimaryIndices> listPri;
                        // The primary list is fetched again for each ANC device, so it reflects
                        // rows already removed for earlier devices.
                        acdbFilePro.GetPrimeIndicesList(AudioProcType.WDSP_TX_BE, out listPri);
                        if (listPri != null)
                        {
                            if (listPri.Count == 0)
                            {
                                priIdxFound = false;
                            }
                        }

                        List<SecondaryIndices> listSec = null;
                        if (priIdxFound)
                        {
                            foreach (PrimaryIndices pri in listPri)
                            {
                                // The device is matched on the first primary index only.
                                // RemoveCalDataInTable differs here: it asks the table definition
                                // where the device index sits.
                                if (pri.IdxValueList[0] == device.DeviceId)
                                {
                                    listSec = new List<SecondaryIndices>();
                                    acdbFilePro.GetSecondaryIndicesList(AudioProcType.WDSP_TX_BE, pri, out listSec);
                                    if (listSec != null)
                                    {
                                        foreach (SecondaryIndices sec in listSec)
                                        {
                                            // RemoveCalData results are ignored, so a failed
                                            // removal still lets the property removal and the
                                            // success message follow.
                                            acdbFilePro.RemoveCalData(AudioProcType.WDSP_TX_BE, pri, sec);
                                        }
                                    }
                                }
                            }
                        }

                        // Now delete properties
                        acdbFilePro.RemoveDeviceProperty(device.DeviceId, PropertyIDs.ANC_MODE_SUPPORTED);
                        // The passive-support property is looked up on the device record read at
                        // the start and removed only if present. ANC_MODE_SUPPORTED, above, is
                        // removed without such a check.
                        PropertyData propSupported = device.GetPropertyData(PropertyIDs.ANC_SELECTABLE_PASSIVE_SUPPORT);
                        if (propSupported != null)
                        {
                            acdbFilePro.RemoveDeviceProperty(device.DeviceId, PropertyIDs.ANC_SELECTABLE_PASSIVE_SUPPORT);
                        }

                        summary = summary + "--> Removed ANC support for dev ID: " + device.GetDeviceName() + " " + ConverterUtils.BREAKLINE;

                        retVal = true;
                    }
                    catch (Exception e)
                    {
                        // An exception for one device is recorded in summary, and the loop moves
                        // on to the next device.
                        summary = summary + e.Message; 
                        retVal = false;
                    }
                }
            }
            if (summary != "")
            {
                summary = summary + ConverterUtils.BREAKLINE;
            }
            return retVal;
        }

        /// <summary>
        /// Finds where the device ID sits among the table's primary indices, takes the first
        /// primary row whose value there equals deviceId and removes every secondary row under it.
        /// Returns true only if at least one secondary row was removed; the summary line is added
        /// even when the matched row has none. Example: deviceId 0x1F in table 0x12 writes "Removed
        /// cal data for: 0x0000001F in table: 0x0012".
        /// </summary>
        private static bool RemoveCalDataInTable(IACDBFileManager acdbFilePro, TableDefinition tblDef, uint deviceId, ref string summary)
        {
            bool retVal = false;
            bool ant;
            int iAntIdx;
            QSM_RESULT qsmResult = tblDef.GetIndexSequence(TABLE_INDEX.DEVICE, out  ant, out  iAntIdx);
            if (qsmResult == QSM_RESULT.SUCCESS)
            {
                // A failed lookup, or a table whose index sequence has no device index, leaves
                // everything untouched and returns false.
                if (ant == true)
                {
                    List<PrimaryIndices> listPri;
                    acdbFilePro.GetPrimeIndicesList(tblDef.TableID, out listPri);
                    List<SecondaryIndices> listSec;
                    

                    foreach (PrimaryIndices pri in listPri)
                    {
                        if (pri.IdxValueList[iAntIdx] == deviceId)
                        {
                            acdbFilePro.GetSecondaryIndicesList(tblDef.TableID, pri, out listSec);
                            foreach (SecondaryIndices sec in listSec)
                            {
                                acdbFilePro.RemoveCalData(tblDef.TableID, pri, sec);
                                retVal = true;
                            }
                            summary = summary + "Removed cal data for: 0x" + deviceId.ToString("X8") + " in table: 0x" + tblDef.TableID.ToString("X4") + " " + ConverterUtils.BREAKLINE;
                            // Only the first matching primary row is handled.
                            break;
                        }
                    }
                   
                }

            }

            return retVal;
        }

        /// <summary>
        /// Clears summary on entry. Then, for each low power listen device in every global file, it
        /// removes the device's calibration from three tables and its DIRECT_PORT property and
        /// lists the device name. Each RemoveCalDataInTable line also lands in summary, so the
        /// final prefix comes before those lines too. Example: devices A and B with no matching
        /// rows give "Removed low power listen feature for following devices: A, B,  " followed by
        /// BREAKLINE.
        /// </summary>
        public static bool RemoveLowPowerListenFeature(IQACTSessionManager sessionManager, ref string summary)
        {
            List<IACDBFileManager> lstACDB = null;
            sessionManager.GetACDBFileManagers(out lstACDB);
            summary = "";
            foreach(var file in lstACDB)
            {
                if (file.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                {
                    List<DeviceProperties> devLst;
                    file.GetAllDeviceInfo(out devLst);
                    uint voiceTopoId = 0;
                    foreach (DeviceProperties dev in devLst)
                    {
                        if (dev.IsLowPowerListenDevice())
                        {
                            DIRECTION dir = dev.GetDirection();

                            // Remove cal from VOICEPROC_GAIN_TABLE
                            TableDefinition tblDef;
                            sessionManager.GetTableDefinition(HardCodedIDs.VOICEPROC_GAIN_TABLE, out tblDef);
                            // The voice topology property is reset only when gain-table rows were
                            // actually removed: mode 3 topology for TX devices, mode 7 for any
                            // other direction.
                            if (RemoveCalDataInTable(file, tblDef, dev.DeviceId, ref summary))
                            {
                                if (dir == DIRECTION.TX)
                                {
                                    voiceTopoId = PropertyValuesIds.VOICE_TOPOLOGY_TABLE_VALUE_VOICE_MODE3_TOPOLOGY;
                                }
                                else
                                {
                                    voiceTopoId = PropertyValuesIds.VOICE_TOPOLOGY_TABLE_VALUE_VOICE_MODE7_TOPOLOGY;
                                }
                                VoiceTopology prop = new VoiceTopology(voiceTopoId);
                                file.SetDevicePropertyData(dev.DeviceId, PropertyIDs.PROPERTY_ID_VOICE_TOPOLOGY_TABLE_VALUE, prop.GeneratePayload());
                            }

                            // Remove cal from PARAM_AM_CUST_SUBID_PARAMS_TABLE
                            sessionManager.GetTableDefinition(HardCodedIDs.PARAM_AM_CUST_SUBID_PARAMS_TABLE, out tblDef);
                            RemoveCalDataInTable(file, tblDef, dev.DeviceId, ref summary);

                            // Remove cal from ADM setections tables
                            sessionManager.GetTableDefinition(HardCodedIDs.ADM_CUST_POST_PARAMS_TABLE, out tblDef);
                            // ADM_CUSTOM_POST_TOPOLGY is removed only when the ADM table held rows
                            // for the device, while DIRECT_PORT below is removed for every low
                            // power listen device.
                            if (RemoveCalDataInTable(file, tblDef, dev.DeviceId , ref summary))
                            {
                                file.RemoveDeviceProperty(dev.DeviceId, PropertyIDs.ADM_CUSTOM_POST_TOPOLGY);
                            }

                            // Remove DIRECT_PORT prop
                            file.RemoveDeviceProperty(dev.DeviceId, PropertyIDs.DIRECT_PORT);
                            //removed low power support feature
                            summary = summary + dev.GetDeviceName() + ", ";
                        }
                    }
                }
            }
            if (summary != "")
            {
                summary = "Removed low power listen feature for following devices: " + summary + " " + ConverterUtils.BREAKLINE;
            }
            return true;
        }

        /// <summary>
        /// Direction decides the test: TX devices use IsAANCDevice and any other direction uses
        /// IsRxAANCDevice. Each matching device loses its calibration in three tables and has its
        /// voice topology reset when gain-table rows were removed. It also loses its
        /// direction-specific AANC support property, plus AANC_DELAY when present. Returns true if
        /// at least one device matched.
        /// </summary>
        public static bool RemoveAdaptiveANCFeature(IACDBFileManager acdbFilePro, IQACTSessionManager sessionManager, ref string summary)
        {
            bool retVal = false;
            List<DeviceProperties> info;
            acdbFilePro.GetAllDeviceInfo(out info);
            foreach (DeviceProperties device in info)
            {
                bool isAANCDev = false;
                DIRECTION dir = device.GetDirection();
                uint voiceTopoId = 0;
                if (dir == DIRECTION.TX)
                {
                    isAANCDev = device.IsAANCDevice();
                }
                else
                {
                    isAANCDev = device.IsRxAANCDevice();
                }

                if (isAANCDev)
                {
                    // Remove cal from VOICEPROC_GAIN_TABLE
                    TableDefinition tblDef;
                    sessionManager.GetTableDefinition(HardCodedIDs.VOICEPROC_GAIN_TABLE, out tblDef);
                    if (RemoveCalDataInTable(acdbFilePro, tblDef, device.DeviceId, ref summary))
                    {
                        if (dir == DIRECTION.TX)
                        {
                            voiceTopoId = PropertyValuesIds.VOICE_TOPOLOGY_TABLE_VALUE_VOICE_MODE3_TOPOLOGY;
                        }
                        else
                        {
                            voiceTopoId = PropertyValuesIds.VOICE_TOPOLOGY_TABLE_VALUE_VOICE_MODE7_TOPOLOGY;
                        }
                        VoiceTopology prop = new VoiceTopology(voiceTopoId);
                        acdbFilePro.SetDevicePropertyData(device.DeviceId, PropertyIDs.PROPERTY_ID_VOICE_TOPOLOGY_TABLE_VALUE, prop.GeneratePayload());
                    }

                    // Remove cal from PARAM_MODULE_ANC_CONFIG_TABLE
                    sessionManager.GetTableDefinition(HardCodedIDs.PARAM_MODULE_ANC_CONFIG_TABLE, out tblDef);
                    RemoveCalDataInTable(acdbFilePro, tblDef, device.DeviceId, ref summary);

                    // Remove cal from ADM_AANC_FF_FB_TABLE
                    sessionManager.GetTableDefinition(HardCodedIDs.ADM_AANC_FF_FB_TABLE, out tblDef);
                    RemoveCalDataInTable(acdbFilePro, tblDef, device.DeviceId, ref summary);

                    // The support property removed follows the same direction test that was used
                    // to detect the device.
                    if (dir == DIRECTION.TX)
                    {
                        acdbFilePro.RemoveDeviceProperty(device.DeviceId, PropertyIDs.AANC_SUPPORT_TX);
                    }
                    else
                    {
                        acdbFilePro.RemoveDeviceProperty(device.DeviceId, PropertyIDs.AANC_SUPPORT_RX);
                    }
                    

                    PropertyData devProp = device.GetPropertyData(PropertyIDs.AANC_DELAY);
                    if (devProp != null)
                    {
                        acdbFilePro.RemoveDeviceProperty(device.DeviceId, PropertyIDs.AANC_DELAY);
                    }
                    summary = summary + "--> Removed Adaptive ANC support for dev ID: " + device.GetDeviceName() + ConverterUtils.BREAKLINE;
                    retVal = true;
                }
            }
            if (summary != "")
            {
                summary = summary + ConverterUtils.BREAKLINE;
            }
            return retVal;
        }
    }
}
