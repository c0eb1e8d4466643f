/*
 * Adapts session-manager and codec-plugin-host calls to QACTRESULT values for module lists, DSP
 * and feature support queries, usecase definitions, ACDB delta files, topology lookup and volume
 * metadata. Most methods make one call to m_qactSessionManager or m_codecPluginHost and convert
 * its code into a QACTRESULT; some set that result only on failure. SetDeviceUsecaseData is the
 * main exception. It reads four WDSP property maps, edits usecase names, subgraph names and the
 * per-device usecase/subgraph payload according to a diff, writes all four back, and only then
 * forwards the diff to the codec plugin host. SetAcdbDeltaFileData pushes each delta entry to the
 * online model, when there is one, before handing the whole list to the session manager.
 */
using System;
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using obviro.mm.avt.UtilityLib.Enums;
using System.Xml;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.Collections;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.UtilityLib;
using ResourcesLibrary;
using obviro.mm.avt.CodecPlugin.Utility;
using System.Xml.Linq;
using obviro.mm.avt.CodecPlugin;
using QACTSessionManagerNS = com.obviro.mm.avt.qact.QACTSessionManagerNS;
using QSM_Interfaces = com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;

namespace obviro.mm.avt.QACT.Model
{
    /// <summary>
    /// This class can be used to create the model
    /// </summary>
    public abstract partial class QACTModel : QACT_v3.CodecPluginHost.ICodecPluginDataProcessor
    {
        /// <summary>
        /// Picks a backend by DSP type: the four listed types go to the session manager's module
        /// discovery processor, and every other type goes to the codec plugin host. resultSummary
        /// is assigned by whichever callee runs, and on failure the callee's own message becomes
        /// the result text.
        /// </summary>
        internal QACTRESULT SetModuleList(DSP_TYPE dspType, Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionTypeToModuleListMap, Dictionary<uint, uint> replaceModuleIdMap, List<uint> overWriteModuleList, Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> diffModuleParamMap, out Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> resultSummary)
        {
            QACTRESULT qactResultSet = new QACTRESULT();

            switch (dspType)
            {
                // These four case labels share one branch, so any DSP type added here is routed to
                // the session manager instead of the codec plugin.
                case obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.ADSP_AVT:
                case obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.WDSP:
                case obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.MDSP:
                case obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.ADSP:
                    QSMResult result = m_qactSessionManager.ModuleDiscoveryDataProcessorHandle.SetModuleList(actionTypeToModuleListMap, replaceModuleIdMap, overWriteModuleList, diffModuleParamMap, out resultSummary, dspType);
                    if(result.Code != com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                    {
                        qactResultSet.SetResult(RESULT.FAILURE, result.LogMessage);
                    }
                    else
                    {
                        qactResultSet.SetResult(RESULT.SUCCESS, "Modules SET successful");
                    }
                    break;
                default:
                    // The codec plugin path receives no overWriteModuleList, so that argument has
                    // no effect for these DSP types.
                    CPResult cpResult = m_codecPluginHost.SetModuleList(dspType, actionTypeToModuleListMap, replaceModuleIdMap, diffModuleParamMap, out resultSummary);
                    if (cpResult.Code != CPResult.ERROR_CODE.SUCCESS)
                    {
                        qactResultSet.SetResult(RESULT.FAILURE, cpResult.Description);
                    }
                    else
                    {
                        qactResultSet.SetResult(RESULT.SUCCESS, "Modules SET successful");
                    }
                    break;
            }

            return qactResultSet;
        }


        /// Check DSP Type Support
        internal QACTRESULT IsDSPTypeSupported(DSP_TYPE dspType, out bool isSupported)
        {
            QACTRESULT qactResultSet = new QACTRESULT();
            // The returned code only reports whether the query ran; callers must read isSupported
            // for the actual answer.
            QSMResult result = m_qactSessionManager.IsDSPTypeSupported(dspType, out isSupported);
            if (result.Code != QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                qactResultSet.SetResult(RESULT.FAILURE, result.LogMessage);
            }
            else
            {
                qactResultSet.SetResult(RESULT.SUCCESS, dspType.ToString() + " is supported!");
            }
            return qactResultSet;
        }

         /// <summary>
        /// This function return the list of channel typeIds supported
        /// </summary>
        /// <param name="channelMappings">Dictionary of Channel type Id and Channel type name</param>
        /// <returns>true if success , false if failure</returns>
        public bool GetSupportedChannelTypes(out Dictionary<uint, String> channelMappings)
        {
            // The session manager's log message is dropped, so a caller sees only true or false.
            QSMResult qsmResult = m_qactSessionManager.GetSupportedChanneltypes(out channelMappings);
            if (qsmResult.Code != QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Get Unavailable Tool List
        /// </summary>
        /// <param name="unavalibleToolsListNode">unavalible Tools List Node</param>
        public QACTRESULT GetUnavailableToolList(out XmlNode unavalibleToolsListNode)
        {
            QACTRESULT qactResult = new QACTRESULT();
            // Whatever the session manager assigned to the out node is passed through unchanged,
            // even on failure.
            QSMResult qsmResult = m_qactSessionManager.GetUnavailableToolList(out unavalibleToolsListNode);
            if (qsmResult.Code == QSM_RESULT.SUCCESS)
                qactResult.SetResult(RESULT.SUCCESS, "Successfully queried unavailable tools list");
            else
                qactResult.SetResult(RESULT.FAILURE, "Failed to query unavailable tools list");
            return qactResult;
        }

        internal QACTRESULT GetIsCustomCVDEnableData(out bool isCustomCVDEnabled)
        {
            QACTRESULT qactResultSet = new QACTRESULT();
            // The QSMResult from this call is not read, so the returned result stays as
            // constructed whatever happens; only the out flag carries information.
            m_qactSessionManager.GetIsCustomCVDEnableData(out isCustomCVDEnabled);
            return qactResultSet;
        }

        ///For Getting IsInstanceIdsSupported Value
        internal QACTRESULT GetIsInstanceIdsSupported(out bool isSupported)
        {
            QACTRESULT qactResultSet = new QACTRESULT();
            QSMResult getResult = m_qactSessionManager.IsInstanceIdsSupported(out isSupported);
            // Only a failure is recorded; on success the result is left as constructed.
            if (getResult.Code != QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                qactResultSet.SetResult(RESULT.FAILURE, getResult.LogMessage);
            return qactResultSet;
        }

        //Usecase Definitions
        internal QACTRESULT GetUsecaseDefinitions(out Dictionary<IDeviceData, Dictionary<uint, IUseCaseGraphData>> usecaseDefinitions)
        {
            QACTRESULT qactResultSet = new QACTRESULT();
            usecaseDefinitions = null;
            // On failure the out map is whatever the plugin host assigned, so callers should check
            // the result before using it.
            if (!m_codecPluginHost.GetAllUsecaseDefinitions(out usecaseDefinitions))
            {
                qactResultSet.SetResult(RESULT.FAILURE, "Not able to get usecase definitions");
            }
            return qactResultSet;
        }

        /// <summary>
        /// Applies a usecase diff for one device to the WDSP property tables, then to the codec
        /// plugin. If reading the tables fails, that failure is returned and nothing is written or
        /// forwarded. Diff values other than NEW, NOT_FOUND and DIFFERENT are ignored.
        /// </summary>
        internal QACTRESULT SetDeviceUsecaseData(IDMW_Controller referenceController, uint deviceId, Dictionary<IUseCaseGraphData, DIFF_TYPE> usecaseData, Dictionary<uint, IUseCaseGraphData> refUsecaseData, Dictionary<uint, IUseCaseGraphData> targetUsecaseData)
        {
            QACTRESULT result = new QACTRESULT();

            Dictionary<uint, string> wdsp_uc_name;
            Dictionary<uint, byte[]> wdsp_uc_data;
            Dictionary<uint, string> wdsp_sgt_name;
            Dictionary<uint, string> wdsp_hwep_name;

            // The out arguments are passed in hwep, data, name, sgt order, which differs from the
            // order of the local declarations above.
            result = GetWdspPropertiesInfo(out wdsp_hwep_name, out wdsp_uc_data, out wdsp_uc_name, out wdsp_sgt_name);

            if (result.Result == RESULT.SUCCESS)
            {
                foreach (IUseCaseGraphData ucKey in usecaseData.Keys)
                {
                    if (usecaseData[ucKey] == DIFF_TYPE.NEW)
                    {
                        // Names for NEW usecases are upserted: a name already stored under the
                        // same id is overwritten.
                        if (!wdsp_uc_name.ContainsKey(ucKey.UsecaseInfo.UsecaseId))
                        {
                            wdsp_uc_name.Add(ucKey.UsecaseInfo.UsecaseId, ucKey.UsecaseInfo.UsecaseName);
                        }
                        else
                        {
                            wdsp_uc_name[ucKey.UsecaseInfo.UsecaseId] = ucKey.UsecaseInfo.UsecaseName;
                        }

                        foreach (ISubGraphData sgtData in ucKey.SubGraphsList)
                        {
                            // Subgraph names are only added, never replaced, so an existing entry
                            // for an id keeps its earlier name.
                            if(!wdsp_sgt_name.ContainsKey(sgtData.SubGraphId))
                                wdsp_sgt_name.Add(sgtData.SubGraphId, sgtData.SubGraphName);
                        }

                        // The device payload is decoded, edited and re-encoded. Example: NEW
                        // usecase 5 with subgraphs 10 and 11, when the payload lacks 5, becomes
                        // Data[5] = {10: empty, 11: empty}. If 5 is already present, the payload
                        // is left byte-for-byte as it was. If the device has no payload entry,
                        // nothing is added for it.
                        if (wdsp_uc_data.ContainsKey(deviceId))
                        {
                            QSM_Interfaces.ACDBDataProcessor.UseCaseSgtInfo ucSgtInfo = new QSM_Interfaces.ACDBDataProcessor.UseCaseSgtInfo(wdsp_uc_data[deviceId]);
                            if (!ucSgtInfo.Data.ContainsKey(ucKey.UsecaseInfo.UsecaseId))
                            {
                                ucSgtInfo.Data.Add(ucKey.UsecaseInfo.UsecaseId, new Dictionary<UInt32, List<KeyValuePair<UInt32, UInt32>>>());
                                foreach (ISubGraphData sgtData in ucKey.SubGraphsList)
                                {
                                    ucSgtInfo.Data[ucKey.UsecaseInfo.UsecaseId].Add(sgtData.SubGraphId, new List<KeyValuePair<UInt32, UInt32>>());
                                }
                                wdsp_uc_data[deviceId] = ucSgtInfo.GeneratePayload();
                            }
                        }
                    }
                    else if (usecaseData[ucKey] == DIFF_TYPE.NOT_FOUND)
                    {
                        // A removed usecase loses its payload entry and its name only when the
                        // device already has a payload. Subgraph names are not touched here.
                        if (wdsp_uc_data.ContainsKey(deviceId))
                        {
                            QSM_Interfaces.ACDBDataProcessor.UseCaseSgtInfo ucSgtInfo = new QSM_Interfaces.ACDBDataProcessor.UseCaseSgtInfo(wdsp_uc_data[deviceId]);
                            if (ucSgtInfo.Data.ContainsKey(ucKey.UsecaseInfo.UsecaseId))
                            {
                                ucSgtInfo.Data.Remove(ucKey.UsecaseInfo.UsecaseId);
                                wdsp_uc_data[deviceId] = ucSgtInfo.GeneratePayload();
                            }
                            wdsp_uc_name.Remove(ucKey.UsecaseInfo.UsecaseId);
                        }
                    }
                    else if (usecaseData[ucKey] == DIFF_TYPE.DIFFERENT)
                    {
                        // Both graphs are looked up by usecase id and compared to get a
                        // per-subgraph diff, which is applied to the existing payload entry of
                        // this usecase.
                        IUseCaseGraphData ref_ucgd = null;
                        IUseCaseGraphData tar_ucgd = null;
                        if (refUsecaseData.ContainsKey(ucKey.UsecaseInfo.UsecaseId))
                            ref_ucgd = refUsecaseData[ucKey.UsecaseInfo.UsecaseId];
                        if (targetUsecaseData.ContainsKey(ucKey.UsecaseInfo.UsecaseId))
                            tar_ucgd = targetUsecaseData[ucKey.UsecaseInfo.UsecaseId];
                        Dictionary<ISubGraphData, DIFF_TYPE> sgtDataDiff = null;
                        // The connection diff is filled by CompareTo but not read in this method.
                        Dictionary<ISubGraphConnectionInfo, DIFF_TYPE> sgtConnDataDiff = null;
                        ref_ucgd.CompareTo(tar_ucgd, out sgtDataDiff, out sgtConnDataDiff);
                        // Only the payload changes in this branch; the usecase and subgraph name
                        // maps are left as they are, even for new subgraphs.
                        foreach (ISubGraphData key in sgtDataDiff.Keys)
                        {
                            if (sgtDataDiff[key] == DIFF_TYPE.NEW)
                            {
                                if (wdsp_uc_data.ContainsKey(deviceId))
                                {
                                    QSM_Interfaces.ACDBDataProcessor.UseCaseSgtInfo ucSgtInfo = new QSM_Interfaces.ACDBDataProcessor.UseCaseSgtInfo(wdsp_uc_data[deviceId]);
                                    // Indexing Data by usecase id requires that usecase to already
                                    // exist in the device payload, otherwise a
                                    // KeyNotFoundException is thrown. The payload is re-encoded
                                    // after each subgraph change.
                                    ucSgtInfo.Data[ucKey.UsecaseInfo.UsecaseId].Add(key.SubGraphId, new List<KeyValuePair<UInt32, UInt32>>());
                                    wdsp_uc_data[deviceId] = ucSgtInfo.GeneratePayload();
                                }
                            }
                            else if (sgtDataDiff[key] == DIFF_TYPE.NOT_FOUND)
                            {
                                if (wdsp_uc_data.ContainsKey(deviceId))
                                {
                                    QSM_Interfaces.ACDBDataProcessor.UseCaseSgtInfo ucSgtInfo = new QSM_Interfaces.ACDBDataProcessor.UseCaseSgtInfo(wdsp_uc_data[deviceId]);
                                    if (ucSgtInfo.Data[ucKey.UsecaseInfo.UsecaseId].ContainsKey(key.SubGraphId))
                                    {
                                        ucSgtInfo.Data[ucKey.UsecaseInfo.UsecaseId].Remove(key.SubGraphId);
                                    }
                                    // The payload is regenerated even when the subgraph was
                                    // absent, so the write happens whether or not anything was
                                    // removed.
                                    wdsp_uc_data[deviceId] = ucSgtInfo.GeneratePayload();
                                }
                            }
                        }
                    }
                }

                // All four maps are written back together, including those this method did not
                // change. The last argument is passed as null.
                result = SetWdspPropertiesInfo(wdsp_hwep_name, wdsp_uc_data, wdsp_uc_name, wdsp_sgt_name, null);

                if (result.Result == RESULT.SUCCESS)
                {
                    // This runs only after the WDSP tables were saved, so a plugin failure leaves
                    // the table edits in place. The result text then becomes the plugin failure
                    // message.
                    if (!m_codecPluginHost.SetDeviceUsecaseData(referenceController.CodecPluginHost, deviceId, usecaseData, refUsecaseData, targetUsecaseData))
                    {
                        result.SetResult(RESULT.FAILURE, "Not able to set usecase definitions");
                    }
                }
            }


            return result;
        }

        internal QACTRESULT IsSWPNameCodecConfigurable(out bool isSWPConfig, out bool isCodecConfig)
        {
            QACTRESULT qactResultSet = new QACTRESULT();
            // Both flags come straight from the session manager; only a failure is recorded.
            QSMResult result = m_qactSessionManager.IsSWPNameCodecConfigurable(out isSWPConfig, out isCodecConfig);
            if (result.Code != QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                qactResultSet.SetResult(RESULT.FAILURE, result.LogMessage);
            }
            return qactResultSet;
        }

        internal QACTRESULT GetAcdbDeltaFileData(string acdbDeltaFile, out List<FileData_1_0> fileData)
        {
            QACTRESULT qactResultSet = new QACTRESULT();
            QSMResult result = m_qactSessionManager.GetAcdbDeltaFileData(acdbDeltaFile, out fileData);
            // Maps three outcomes: full success, WARNING_SET_ACDB_DELTA_CAL_DATA as a partial
            // merge reported as WARNING, and anything else as FAILURE with the session manager's
            // log appended.
            if (result.Code == QSM_RESULT.SUCCESS)
            {
                qactResultSet.SetResult(RESULT.SUCCESS, "ACDB Delta File(s) Merged Sucessfully!");
            }
            else if (result.Code == QSM_RESULT.WARNING_SET_ACDB_DELTA_CAL_DATA)
            {
                qactResultSet.SetResult(RESULT.WARNING, "Some ACDB Delta File(s) are not Merged!");
            }
            else
            {
                qactResultSet.SetResult(RESULT.FAILURE, "Unable to save files! " + result.LogMessage);
            }
            return qactResultSet;
        }

        public QACTRESULT SetAcdbDeltaFileData(List<FileData_1_0> fileData)
        {
            QACTRESULT qactResultSet = new QACTRESULT();


            // With an online model, entries are applied one by one in list order. The first entry
            // that does not return SUCCESS is returned at once, the session manager is never
            // called, and entries already applied stay applied. Without an online model the list
            // goes straight to the session manager.
            if (OnlineModelHandle != null)
            {
                foreach (FileData_1_0 data in fileData)
                {
                    qactResultSet = OnlineModelHandle.SetDeltaFileData(data.TableId, data.Indices, data.PayLoad);
                    if (qactResultSet.Result != RESULT.SUCCESS) return qactResultSet;
                }
            }
            
            // This result overwrites the one left by the online loop, so the final status reflects
            // only the session manager call, using the same three-way mapping as
            // GetAcdbDeltaFileData.
            QSMResult result = m_qactSessionManager.SetAcdbDeltaFileData(fileData);
            if (result.Code == QSM_RESULT.SUCCESS)
            {
                qactResultSet.SetResult(RESULT.SUCCESS, "ACDB Delta File(s) Merged Sucessfully!");
            }
            else if (result.Code == QSM_RESULT.WARNING_SET_ACDB_DELTA_CAL_DATA)
            {
                qactResultSet.SetResult(RESULT.WARNING, "Some ACDB Delta File(s) are not Merged!");
            }
            else
            {
                qactResultSet.SetResult(RESULT.FAILURE, "Unable to save files! " + result.LogMessage);
            }
            return qactResultSet;
        }

        public QACTRESULT GetTopologyIDfromTableandIndices(uint tableId, QACTSessionManagerNS.ACDBFileManagerNS.Indices indices, out uint topologyId)
        {
            uint? TopologyId;
            QSMResult result = m_qactSessionManager.GetTopologyIDfromTableandIndices(tableId, indices, out TopologyId);
            QACTRESULT qactResultSet = new QACTRESULT();
            // Success needs both a SUCCESS code and a non-null id. In every other case topologyId
            // is 0, so callers must check the result rather than treat 0 as an id.
            if (result.Code == QACTSessionManagerNS.QSM_RESULT.SUCCESS && TopologyId != null)
            {
                topologyId = (uint)TopologyId;
                qactResultSet.SetResult(RESULT.SUCCESS, "Topology Id Found Successfully");
            }
            else
            {
                topologyId = 0;
                qactResultSet.SetResult(RESULT.FAILURE, "Unable to get Topology Id due to error = " + result.LogMessage);
            }
            return qactResultSet;
        }

        public QACTRESULT SetVolumeMetaData(bool isAudioAscending, double audioInterval, bool isVoiceAscending, double voiceInterval)
        {
            QACTRESULT qactResultSet = new QACTRESULT();
            // Each stream, audio and voice, has its own direction flag and interval. Only a
            // failure is recorded; success leaves the result as constructed.
            QSMResult result = m_qactSessionManager.SetVolumeMetaData(isAudioAscending, audioInterval, isVoiceAscending, voiceInterval);
            if (result.Code != QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                qactResultSet.SetResult(RESULT.FAILURE, result.LogMessage);
            return qactResultSet;
        }

        public QACTRESULT GetVolumeMetaData(out bool isAudioAscending, out double audioInterval, out bool isVoiceAscending, out double voiceInterval)
        {
            QACTRESULT qactResultSet = new QACTRESULT();
            // The out values are whatever the session manager assigned, including on failure, so
            // they are meaningful only when the result is not FAILURE.
            QSMResult result = m_qactSessionManager.GetVolumeMetaData(out isAudioAscending, out audioInterval,
                                                                      out isVoiceAscending, out voiceInterval);
            if (result.Code != QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                qactResultSet.SetResult(RESULT.FAILURE, result.LogMessage);
            return qactResultSet;
        }
    }
}
