/*
 * Builds the secondary index rows for one calibration table by appending a module ID to the index
 * rows the caller already has, choosing the modules by table ID. Depending on the table, the
 * modules come from the class's GetModuleList lookup for a device topology, from device feature
 * properties, from attributes in the table's XML, from the file version and global settings, or
 * from fixed IDs. In most branches each old row is copied and extended once per module, and
 * several branches start one-element rows when there are no old rows; the VP and AANC branches
 * ignore the old rows and emit a single row. Results go out through newSecondaryIndices, and those
 * two branches may also replace the caller's oldIndices with an empty list. The return code
 * reports success, INFO_NO_DATA_NEED_TO_BE_ADDED when there is nothing to add, or an error when a
 * topology is missing.
 */
using System;
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using ResourcesLibrary;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS
{
    /// <summary>
    ///DefinitionsManager Describes the details of Management Definitions.
    /// 1. Front End Pre and Post Processor Modules
    /// 2. Back End Pre and Post Processor Modules
    /// 3. Device Properties
    /// </summary>
    internal partial class DefinitionsManager : IADSPDefinitionManager, ISWPDefinitions, IVocoderLibDef, INameDB, IDisposable, IWDSPDefinitionManager, IWHSDefinitionsManager
    {
        #region Internal Methods 

        /// <summary>
        /// Creates secondary indices for the given table and new device combination
        /// in regard to FE Pre-Post and BE Pre-Post table
        /// </summary>
        /// <param name="txDevInfo">Tx properties</param>
        /// <param name="rxDevInfo">Rx properties</param>
        /// <param name="tableDefinition">Table definition node</param>
        /// <param name="glblProperties">Global properties of the device combination</param>
        /// <param name="oldIndices">Old secondary indices</param>
        /// <param name="moduleList">List of available for the device</param>
        /// <returns>Return code</returns>
        private QSM_RESULT AddModuleToCombinations(
            IACDBFileManager acdbFileManger,
            DeviceProperties txDevInfo,
            DeviceProperties rxDevInfo,
            TableDefinition tableDefinition,
            GlobalPropertyInfo glblProperties,
            ref List<SecondaryIndices> oldIndices,
            out List<SecondaryIndices> newSecondaryIndices,
            DIRECTION directionToConsider,
            List<uint> moduleList = null)
        {
            // The flag is captured once, before any branch runs, because GetModuleList writes to
            // moduleList through its out parameter. A later null test would see the list fetched
            // for the previous old row, so the branches that loop over oldIndices re-fetch per row
            // only because of this flag. rxDevInfo, glblProperties, acdbFileManger and
            // directionToConsider are each read in only one branch; every other branch looks only
            // at txDevInfo.
            bool isModuleListEmpty = false;

            if (moduleList == null)
            {
                isModuleListEmpty = true;
            }

            // newSecondaryIndices is assigned first so every return path satisfies the out
            // contract. On an early return it may be empty, or it may already hold rows built for
            // earlier old rows.
            newSecondaryIndices = new List<SecondaryIndices>();
            // These two module IDs are read only in the voice-processing branch, where they are
            // dropped from Rx rows whose Rx sample rate is 8000.
            uint cvdEC2TID = 0x00010EE2;
            uint cvdEC3TID = 0x00010F1A;

            // Holds the latest GetModuleList result. Only ERROR_TOPOLOGY_NOT_FOUND is acted on,
            // and the method's final line returns SUCCESS rather than this value.
            QSM_RESULT ret = QSM_RESULT.SUCCESS;

            // DEV and SPKR_PROT tables, active and stream: each old row carries a key at the
            // app-type position, which is looked up in the Tx device's audio topology list to
            // choose the module list for that row.
            if ((tableDefinition.TableID == (uint)ACDBID.ADSP_PP_TOPO_DEV_ACTIVE_TABLE_ID) ||
                (tableDefinition.TableID == (uint)ACDBID.ADSP_PP_TOPO_DEV_STREAM_TABLE_ID) ||
                (tableDefinition.TableID == (uint)ACDBID.ADSP_PP_TOPO_SPKR_PROT_ACTIVE_TABLE_ID) ||
                (tableDefinition.TableID == (uint)ACDBID.ADSP_PP_TOPO_SPKR_PROT_STREAM_TABLE_ID))
            {
                bool br_AppTypeFound = false;
                int iAppTypeIndex = 0;
                // iAppTypeIndex receives the position within each index row that holds the
                // app-type value; it is used below as the topology lookup key.
                tableDefinition.GetIndexSequence(TABLE_INDEX.APPTYPE, out br_AppTypeFound, out iAppTypeIndex);
                bool bStreamTable = false;
                // Stream variants pass true as the third GetModuleList argument and active
                // variants pass false; the else-if only restates the initial false.
                if (tableDefinition.TableID == (uint)ACDBID.ADSP_PP_TOPO_DEV_STREAM_TABLE_ID ||
                    tableDefinition.TableID == (uint)ACDBID.ADSP_PP_TOPO_SPKR_PROT_STREAM_TABLE_ID)
                {
                    bStreamTable = true;
                }
                else if (tableDefinition.TableID == (uint)ACDBID.ADSP_PP_TOPO_DEV_ACTIVE_TABLE_ID ||
                    tableDefinition.TableID == (uint)ACDBID.ADSP_PP_TOPO_SPKR_PROT_ACTIVE_TABLE_ID)
                {
                    bStreamTable = false;
                }

                // If the Tx device has no audio topology list, the loop adds nothing and
                // moduleTotalList stays empty. The branch then returns
                // INFO_NO_DATA_NEED_TO_BE_ADDED, even when the caller supplied moduleList.
                AudioTopologyList txAudioTopologyList = txDevInfo.GetAudioTopology();

                List<uint> moduleTotalList = new List<uint>();
                foreach (SecondaryIndices item in oldIndices)
                {
                    if (txAudioTopologyList != null)
                    {
                        uint uiTopoID = item.IdxValueList[iAppTypeIndex];
                        AudioTopology audioTopo = txAudioTopologyList.GetAudioTopology(uiTopoID);

                        if (isModuleListEmpty)
                        {
                            // The area follows the Tx device's own direction: an RX device reads
                            // AUDIO_COPP_RX modules, and any other direction reads AUDIO_COPP_TX.
                            if (txDevInfo.GetDirection() == DIRECTION.RX)
                            {
                                ret = GetModuleList(
                                AREA.AUDIO_COPP_RX,
                                audioTopo.TopologyId,
                                bStreamTable,
                                out moduleList);
                            }
                            else
                            {
                                ret = GetModuleList(
                                AREA.AUDIO_COPP_TX,
                                audioTopo.TopologyId,
                                bStreamTable,
                                out moduleList);
                            }

                            // Only a missing topology aborts. It returns at once, leaving in
                            // newSecondaryIndices the rows already built for earlier old rows.
                            if (ret == QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND)
                            {
                                return ret;
                            }
                        }

                        // moduleTotalList gathers modules across all rows only so the check after
                        // the loop can tell whether anything was appended.
                        moduleTotalList.AddRange(moduleList);
                        // Each module yields one new row: a copy of the old row's values with the
                        // module ID appended last, so N old rows and M modules give N×M rows. For
                        // example, old rows [a, b] and [c, d] with modules [m1, m2] give [a, b,
                        // m1], [a, b, m2], [c, d, m1], [c, d, m2].
                        foreach (uint module in moduleList)
                        {
                            // The old values are copied out with CopyTo into newArray2 and then
                            // into the front of an array one slot longer. The last slot is left
                            // for the module ID, and the old row's list is not changed.
                            uint[] newIdxValueList = new uint[item.IdxValueList.Count + 1];

                            uint[] newArray2 = new uint[item.IdxValueList.Count];
                            item.IdxValueList.CopyTo(newArray2, 0);
                            Array.Copy(newArray2, 0, newIdxValueList, 0, item.IdxValueList.Count);

                            newIdxValueList[newIdxValueList.Length - 1] = module;
                            SecondaryIndices newItem = new SecondaryIndices(newIdxValueList);
                            newSecondaryIndices.Add(newItem);
                        }
                    }
                }
                // This single check covers an empty oldIndices list, a missing topology list and
                // topologies that have no modules.
                if ((moduleTotalList != null) && (moduleTotalList.Count == 0))
                {
                    return QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED;
                }
            }
            else if (tableDefinition.TableID == (uint)ACDBID.ADSP_PP_TOPO_INTERCHANNEL_TABLE_ID)
            {
                // Interchannel table: the module list is built here, replacing any list passed by
                // the caller. It always has two entries: TXAFEMonoChannel first, then one module
                // chosen below.
                uint TXAFEMonoChannel = 0x00010BFE;
                uint TXAFEStereoChannel = 0x000111D2;
                uint RXAFESurroundChannel = 0x00013250;
                uint RXAFEMonoChannel = 0x000111D3;

                uint downMixModuleID = 0x00013333;
                string downMixModuleName;
                IModuleDefinition downMixModule;

                moduleList = new List<uint>() { TXAFEMonoChannel };

                uint channelConfig = txDevInfo.GetChannelConfig();
                DIRECTION direction = txDevInfo.GetDirection();

                // The second module is chosen in this order of precedence. downMixModuleID is used
                // when its definition is found and channelConfig is at least 2; otherwise
                // RXAFESurroundChannel under the same test; otherwise RXAFEMonoChannel for an RX
                // device with exactly 2 channels; otherwise TXAFEStereoChannel. Each test tries
                // the name overload first and the definition overload only if that fails. For
                // example, a TX device with channelConfig 1 gets [TXAFEMonoChannel,
                // TXAFEStereoChannel].
                if ((m_XMLPredefContextMap.GetADSPModuleDefinition(downMixModuleID, out downMixModuleName) == QSM_RESULT.SUCCESS ||
                    m_XMLPredefContextMap.GetADSPModuleDefinition(downMixModuleID, false, out downMixModule) == QSM_RESULT.SUCCESS) &&
                    (channelConfig >= 2))
                {
                    moduleList.Add(downMixModuleID);
                }
                else if ((m_XMLPredefContextMap.GetADSPModuleDefinition(RXAFESurroundChannel, out downMixModuleName) == QSM_RESULT.SUCCESS ||
                         m_XMLPredefContextMap.GetADSPModuleDefinition(RXAFESurroundChannel, false, out downMixModule) == QSM_RESULT.SUCCESS) &&
                         (channelConfig >= 2))
                {
                    moduleList.Add(RXAFESurroundChannel);
                }
                else if (direction == DIRECTION.RX && channelConfig == 2)
                {
                    moduleList.Add(RXAFEMonoChannel);
                }
                else
                {
                    moduleList.Add(TXAFEStereoChannel);
                }


                // This branch has no empty check, so an empty oldIndices list produces no rows and
                // the method still returns SUCCESS.
                foreach (SecondaryIndices item in oldIndices)
                {
                    foreach (uint module in moduleList)
                    {
                        uint[] newIdxValueList = new uint[item.IdxValueList.Count + 1];

                        uint[] newArray2 = new uint[item.IdxValueList.Count];
                        item.IdxValueList.CopyTo(newArray2, 0);
                        Array.Copy(newArray2, 0, newIdxValueList, 0, item.IdxValueList.Count);

                        newIdxValueList[newIdxValueList.Length - 1] = module;
                        SecondaryIndices newItem = new SecondaryIndices(newIdxValueList);
                        newSecondaryIndices.Add(newItem);
                    }
                }
                
            }
            else if (((tableDefinition.TableID == (uint)ACDBID.ADSP_PP_TOPO_TX_AFE_TABLE_ID) ||
                     (tableDefinition.TableID == (uint)ACDBID.ADSP_PP_TOPO_AFE_PP_TABLE_ID))
                )
            {
                // AFE tables use the device's AFE topology, falling back to the V2 accessor. If
                // neither exists there is nothing to combine, and INFO_NO_DATA_NEED_TO_BE_ADDED is
                // returned.
                VoiceTopology afetopo = txDevInfo.GetAfeTopology();
                if (afetopo == null)
                {
                    afetopo = txDevInfo.GetAfeTopologyV2();
                }
                if (afetopo == null)
                {
                    return QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED;
                }

                // confDeviceArea is set from the device direction below: TX selects AFE_TX, and
                // every other direction selects AFE_RX.
                AREA confDeviceArea = default(AREA);

                if (txDevInfo.GetDirection() == DIRECTION.RX)
                {
                    FeatureSupport featureCal = (FeatureSupport)txDevInfo.GetPropertyData((int)DynamicPropertyId.CALIBRATION);
                }
                else
                {
                    FeatureSupport featureListen = (FeatureSupport)txDevInfo.GetPropertyData((int)DynamicPropertyId.LISTEN);
                }

                FeatureSupport featureRecord = (FeatureSupport)txDevInfo.GetPropertyData((int)DynamicPropertyId.RECORD);
                FeatureSupport featureMulticalCal = (FeatureSupport)txDevInfo.GetPropertyData((int)DynamicPropertyId.MULTICHANNEL_CALIBRATION_SUPPORT);

                DIRECTION direction = txDevInfo.GetDirection();

                if (direction == DIRECTION.TX)
                {
                    confDeviceArea = AREA.AFE_TX;
                }
                else
                {
                    confDeviceArea = AREA.AFE_RX;
                }

                // With no caller list, modules are fetched once from the AFE topology rather than
                // once per row, since that topology does not depend on the old rows.
                if (isModuleListEmpty)
                {
                    ret = GetModuleList(
                           confDeviceArea,
                           afetopo.TopologyId,
                           false,
                           out moduleList);

                    if (ret == QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND)
                    {
                        return ret;
                    }
                }

                // This point is reached with either the caller's list or the fetched one. An empty
                // list means no rows and INFO_NO_DATA_NEED_TO_BE_ADDED.
                if ((moduleList != null) && (moduleList.Count == 0))
                {
                    return QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED;
                }

                // With no old rows, each module becomes a one-element row, so this table's module
                // is the first index value; otherwise every old row is extended by every module.
                // For example, no old rows and modules [m1, m2] give [m1] and [m2].
                if (oldIndices.Count == 0)
                {
                    foreach (uint module in moduleList)
                    {
                        uint[] moduleArray = new uint[]
                        {
                            module
                        };
                        SecondaryIndices item = new SecondaryIndices(moduleArray);
                        newSecondaryIndices.Add(item);
                    }
                }
                else
                {
                    foreach (SecondaryIndices item in oldIndices)
                    {
                        foreach (uint module in moduleList)
                        {
                            uint[] newIdxValueList = new uint[item.IdxValueList.Count + 1];

                            uint[] newArray2 = new uint[item.IdxValueList.Count];
                            item.IdxValueList.CopyTo(newArray2, 0);
                            Array.Copy(newArray2, 0, newIdxValueList, 0, item.IdxValueList.Count);

                            newIdxValueList[newIdxValueList.Length - 1] = module;
                            SecondaryIndices newItem = new SecondaryIndices(newIdxValueList);
                            newSecondaryIndices.Add(newItem);
                        }
                    }
                }
            }
            else if (tableDefinition.TableID == (uint)ACDBID.ADSP_PP_TOPO_TX_VP_TABLE_ID)
            {
                // VP table: if the table has no XML definition, nothing is added and the method
                // returns SUCCESS with an empty list.
                if (tableDefinition.TableDefinitionXml != null)
                {
                    // The as cast yields null when the property is missing or of another type, and
                    // that counts the same as the feature not being supported.
                    FeatureSupport fsAnalyzer = txDevInfo.GetPropertyData((int)DynamicPropertyId.RECORD) as FeatureSupport;

                    if ((fsAnalyzer != null) && (fsAnalyzer.IsFeatureSupported == 1))
                    {
                        // The XPath starts with //, so the Lookup element is searched for anywhere
                        // in the table's XML document, and its Feature_id attribute gives the
                        // module ID. Old rows are not extended here; the result is exactly one
                        // one-element row.
                        System.Xml.XmlNode customVPNode = tableDefinition.TableDefinitionXml.SelectSingleNode("//Lookup[@mapsTo='SUPPORT_LISTEN']");
                        string moduleID = customVPNode.Attributes["Feature_id"].Value;

                        uint[] moduleArray = new uint[]
                        {
                            ConverterUtils.ConvertIDStrToUInt32(moduleID)
                        };

                        SecondaryIndices item = new SecondaryIndices(moduleArray);
                        newSecondaryIndices.Add(item);
                    }
                    else
                    {
                        // Through the ref parameter, the caller's oldIndices variable is pointed
                        // at a new empty list before returning. The previous list object itself is
                        // not cleared.
                        oldIndices = new List<SecondaryIndices>();
                        return QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED;
                    }


                }

            }
            else if (tableDefinition.TableID == (uint)ACDBID.ADSP_PP_TOPO_AANC_TABLE_ID)
            {
                if (tableDefinition.TableDefinitionXml != null)
                {
                    // AANC table: any one of the AANC_ADAPTIVE, AANC_FEEDBACK or AANC_FEEDFORWARD
                    // features flagged 1 is enough. Each property is cast with as, so a missing
                    // property simply counts as unsupported.
                    FeatureSupport fsAnalyzerCalib = txDevInfo.GetPropertyData((int)DynamicPropertyId.AANC_ADAPTIVE) as FeatureSupport;
                    FeatureSupport fsAncFeedBack = txDevInfo.GetPropertyData((int)DynamicPropertyId.AANC_FEEDBACK) as FeatureSupport;
                    FeatureSupport fsAncFeedForward = txDevInfo.GetPropertyData((int)DynamicPropertyId.AANC_FEEDFORWARD) as FeatureSupport;

                    if (((fsAnalyzerCalib != null) && (fsAnalyzerCalib.IsFeatureSupported == 1)) ||
                        ((fsAncFeedBack != null) && (fsAncFeedBack.IsFeatureSupported == 1)) ||
                        ((fsAncFeedForward != null) && (fsAncFeedForward.IsFeatureSupported == 1)))
                    {
                        // This XPath has no leading slash, so it selects an IndexType child of the
                        // table's own XML node with def='Device'. Its module_ID attribute becomes
                        // a single one-element row, regardless of the old rows.
                        string moduleID = tableDefinition.TableDefinitionXml.SelectSingleNode("IndexType[@def='Device']").Attributes["module_ID"].Value;

                        uint[] moduleArray = new uint[]
                        {
                                ConverterUtils.ConvertIDStrToUInt32(moduleID)
                         };
                        SecondaryIndices item = new SecondaryIndices(moduleArray);
                        newSecondaryIndices.Add(item);
                    }
                    else
                    {
                        // As in the VP branch, the caller's oldIndices is swapped for a new empty
                        // list through ref before INFO_NO_DATA_NEED_TO_BE_ADDED is returned.
                        oldIndices = new List<SecondaryIndices>();
                        return QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED;
                    }
                }
            }
            else if (((tableDefinition.TableID == (uint)ACDBID.ADSP_PP_TOPO_LSM_ACTIVE_TABLE_ID) ||
                      (tableDefinition.TableID == (uint)ACDBID.ADSP_PP_TOPO_LSM_STREAM_TABLE_ID))
                )
            {
                // LSM tables: the key position comes from LSM_APPTYPE instead of APPTYPE. Each old
                // row's value at that position selects a topology, whose LSM-area modules extend
                // that row.
                bool br_AppTypeFound = false;
                int iAppTypeIndex = 0;
                tableDefinition.GetIndexSequence(TABLE_INDEX.LSM_APPTYPE, out br_AppTypeFound, out iAppTypeIndex);

                AudioTopologyList audioTopoList = null;

                //Check if Voice Topologies are specified to override Voicetopology // also if no LSM topology is defined
                VoiceTopology ovl_VoiceTopology = txDevInfo.GetLSMTopology();
                // When the device has an LSM topology, it alone forms the lookup list and the
                // ADSP_PP_TOPOLOGY_MAP property is not read at all.
                if (null != ovl_VoiceTopology)
                {
                    audioTopoList = new AudioTopologyList();
                    //“1” for audio AREA.
                    audioTopoList.Add(new AudioTopology(1, ovl_VoiceTopology.TopologyId));
                }
                else
                {
                    audioTopoList = txDevInfo.GetPropertyData((int)DynamicPropertyId.ADSP_PP_TOPOLOGY_MAP) as AudioTopologyList;
                }

                List<uint> listModuleList = new List<uint>();
                foreach (SecondaryIndices item in oldIndices)
                {
                    // When the caller supplied moduleList, that same list extends every row and
                    // the looked-up topology is not used to fetch modules.
                    uint uiLSMTopoID = item.IdxValueList[iAppTypeIndex];

                    AudioTopology audioTopo = audioTopoList.GetAudioTopology(uiLSMTopoID);

                    if (isModuleListEmpty)
                    {
                        ret = GetModuleList(
                                AREA.LSM,
                                audioTopo.TopologyId,
                                false,
                                out moduleList);


                        if (ret == QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND)
                        {
                            return ret;
                        }
                    }

                    // listModuleList only records whether any module was appended, for the check
                    // after the loop. An empty oldIndices list therefore also ends in
                    // INFO_NO_DATA_NEED_TO_BE_ADDED.
                    listModuleList.AddRange(moduleList);
                    foreach (uint module in moduleList)
                    {
                        uint[] newIdxValueList = new uint[item.IdxValueList.Count + 1];

                        uint[] newArray2 = new uint[item.IdxValueList.Count];
                        item.IdxValueList.CopyTo(newArray2, 0);
                        Array.Copy(newArray2, 0, newIdxValueList, 0, item.IdxValueList.Count);

                        newIdxValueList[newIdxValueList.Length - 1] = module;
                        SecondaryIndices newItem = new SecondaryIndices(newIdxValueList);
                        newSecondaryIndices.Add(newItem);
                    }
                }

                if ((listModuleList != null) && (listModuleList.Count == 0))
                {
                    return QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED;
                }
            }
            else if (tableDefinition.TableID == (uint)ACDBID.ADSP_PP_TOPO_WNS_TABLE_ID)
            {
                // WNS table: the branch is gated on the AANC_FEEDFORWARD feature property, and
                // without it the branch returns INFO_NO_DATA_NEED_TO_BE_ADDED.
                FeatureSupport fsAnalyzer = txDevInfo.GetPropertyData((int)DynamicPropertyId.AANC_FEEDFORWARD) as FeatureSupport;

                if ((fsAnalyzer != null) && (fsAnalyzer.IsFeatureSupported == 1))
                {
                    if (isModuleListEmpty)
                    {
                        // The AFE_TX modules come from a fixed topology ID. The second fixed ID is
                        // tried only when the first is reported missing, and only the absence of
                        // both aborts the method.
                        ret = GetModuleList(
                            AREA.AFE_TX,
                            0x00012E61,
                            false,
                            out moduleList);

                        if (ret == QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND)
                        {
                            ret = GetModuleList(
                            AREA.AFE_TX,
                            0x0001025B,
                            false,
                            out moduleList);

                            if (ret == QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND)
                            {
                                return ret;
                            }
                        }
                    }

                    // From here the branch matches the AFE one: an empty list gives
                    // INFO_NO_DATA_NEED_TO_BE_ADDED, no old rows gives one-element rows, and
                    // otherwise every old row is extended by every module.
                    if ((moduleList != null) && (moduleList.Count == 0))
                    {
                        return QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED;
                    }

                    if (oldIndices.Count == 0)
                    {
                        foreach (uint module in moduleList)
                        {
                            uint[] moduleArray = new uint[]
                            {
                            module
                            };
                            SecondaryIndices item = new SecondaryIndices(moduleArray);
                            newSecondaryIndices.Add(item);
                        }
                    }
                    else
                    {
                        foreach (SecondaryIndices item in oldIndices)
                        {
                            foreach (uint module in moduleList)
                            {
                                uint[] newIdxValueList = new uint[item.IdxValueList.Count + 1];

                                uint[] newArray2 = new uint[item.IdxValueList.Count];
                                item.IdxValueList.CopyTo(newArray2, 0);
                                Array.Copy(newArray2, 0, newIdxValueList, 0, item.IdxValueList.Count);

                                newIdxValueList[newIdxValueList.Length - 1] = module;
                                SecondaryIndices newItem = new SecondaryIndices(newIdxValueList);
                                newSecondaryIndices.Add(newItem);
                            }
                        }
                    }

                }
                else
                {
                    return QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED;
                }
            }
            else if ((tableDefinition.TableID == (uint)ACDBID.ADSP_PP_TOPO_VSM_TABLE_ID) ||
                     (tableDefinition.TableID == (uint)ACDBID.ADSP_PP_TOPO_VPM_TABLE_ID)
                     )
            {
                // VSM and VPM tables: the caller's moduleList is replaced by the
                // VOICE_PROCESSING_MODS lists of all the Tx device's audio topologies,
                // concatenated and fetched once rather than per row.
                AudioTopologyList audioTopoList = txDevInfo.GetAudioTopology();

                moduleList = new List<uint>();
                foreach (AudioTopology item in audioTopoList)
                {
                    List<uint> confModuleList = null;

                    ret = GetModuleList(
                           AREA.VOICE_PROCESSING_MODS,
                           item.TopologyId,
                           false,
                           out confModuleList);

                    // AddRange keeps duplicates, so a module listed under two topologies is
                    // appended twice. For example, lists [m1, m2] and [m2] give [m1, m2, m2], and
                    // three new rows per old row.
                    moduleList.AddRange(confModuleList);
                }

                if ((moduleList != null) && (moduleList.Count == 0))
                {
                    return QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED;
                }

                if (oldIndices.Count == 0)
                {
                    foreach (uint module in moduleList)
                    {
                        uint[] moduleArray = new uint[]
                        {
                            module
                        };
                        SecondaryIndices item = new SecondaryIndices(moduleArray);
                        newSecondaryIndices.Add(item);
                    }
                }
                else
                {
                    foreach (SecondaryIndices item in oldIndices)
                    {
                        foreach (uint module in moduleList)
                        {
                            uint[] newIdxValueList = new uint[item.IdxValueList.Count + 1];

                            uint[] newArray2 = new uint[item.IdxValueList.Count];
                            item.IdxValueList.CopyTo(newArray2, 0);
                            Array.Copy(newArray2, 0, newIdxValueList, 0, item.IdxValueList.Count);

                            newIdxValueList[newIdxValueList.Length - 1] = module;
                            SecondaryIndices newItem = new SecondaryIndices(newIdxValueList);
                            newSecondaryIndices.Add(newItem);
                        }
                    }
                }
            }
            else if ((tableDefinition.TableID == (uint)ACDBID.ADSP_PP_TOPO_VOC_DEC_TABLE_ID) ||
                     (tableDefinition.TableID == (uint)ACDBID.ADSP_PP_TOPO_VOC_TABLE_ID) ||
                     (tableDefinition.TableID == (uint)ACDBID.ADSP_PP_TOPO_PIP_TABLE_ID))
            {
                // Voice, VOC_DEC and PIP tables: the base list is fixed per table ID, and only the
                // PIP table gains further modules from the version and settings checks below. This
                // branch therefore never reaches an empty list.
                uint BWEModuleID = 0x00010202;
                uint GENERICFENSE_ID = 0x0001270E;
                uint AANC_ID = 0x00012A07;
                uint PIPModuleID = 0x00011376;

                uint AANC_V2_ID = 0x000130A5;
                uint AANC_FIR_ID = 0x00013259;
                uint BWE_FIR_ID = 0x0001319C;

                string AANCModuleName = null;

                if (tableDefinition.TableID == (uint)ACDBID.ADSP_PP_TOPO_VOC_DEC_TABLE_ID)
                {
                    moduleList = new List<uint>() { BWEModuleID, GENERICFENSE_ID };
                }
                else if (tableDefinition.TableID == (uint)ACDBID.ADSP_PP_TOPO_VOC_TABLE_ID)
                {
                    moduleList = new List<uint>() { AANC_ID };
                }
                else if (tableDefinition.TableID == (uint)ACDBID.ADSP_PP_TOPO_PIP_TABLE_ID)
                {
                    moduleList = new List<uint>() { PIPModuleID };
                }

                // For PIP with a file major version of 5 or above, exactly one AANC variant is
                // appended. AANC_FIR_ID is used when the global custom CVD configuration exists
                // and is enabled; AANC_V2_ID is used otherwise, including when that configuration
                // is null.
                if ((acdbFileManger.FileInfo.VersionInfo.Major >= 5) &&
                    (tableDefinition.TableID == (uint)ACDBID.ADSP_PP_TOPO_PIP_TABLE_ID))
                {
                    CustomCVDCombinationsList listCustomCVDComb = glblProperties.GetCustomCVDConfigData();
                    if (listCustomCVDComb != null && listCustomCVDComb.IsEnabled == true)
                    {
                        moduleList.Add(AANC_FIR_ID);
                    }
                    else
                    {
                        moduleList.Add(AANC_V2_ID);
                    }
                }

                // The file version must be at least 7.0.3, compared by major, then minor, then
                // revision, so 7.5.1 and 8.0.0 both pass.
                IACDBVersionInfo fileVersion = acdbFileManger.FileInfo.VersionInfo;
                if (fileVersion.Compare(fileVersion, new AcdbVersionInfo(string.Empty, 7, 0, 3)) >= 0)
                {
                    // BWE_FIR_ID is appended for PIP only when the predefined context map holds a
                    // definition for it. For example, PIP at version 7.1.0 with custom CVD enabled
                    // and BWE_FIR_ID defined gives [PIPModuleID, AANC_FIR_ID, BWE_FIR_ID]. At
                    // version 6.2.0 with custom CVD disabled it gives [PIPModuleID, AANC_V2_ID].
                    if ((tableDefinition.TableID == (uint)ACDBID.ADSP_PP_TOPO_PIP_TABLE_ID) &&
                        ((m_XMLPredefContextMap.GetADSPModuleDefinition(BWE_FIR_ID, out AANCModuleName) == QSM_RESULT.SUCCESS)))
                    {
                        moduleList.Add(BWE_FIR_ID);
                    }
                }

                // Rows are expanded as in the AFE branch: with no old rows, each module starts its
                // own one-element row.
                if (oldIndices.Count == 0)
                {
                    foreach (uint module in moduleList)
                    {
                        uint[] moduleArray = new uint[]
                        {
                            module
                        };
                        SecondaryIndices item = new SecondaryIndices(moduleArray);
                        newSecondaryIndices.Add(item);
                    }
                }
                else
                {
                    foreach (SecondaryIndices item in oldIndices)
                    {
                        foreach (uint module in moduleList)
                        {
                            uint[] newIdxValueList = new uint[item.IdxValueList.Count + 1];

                            uint[] newArray2 = new uint[item.IdxValueList.Count];
                            item.IdxValueList.CopyTo(newArray2, 0);
                            Array.Copy(newArray2, 0, newIdxValueList, 0, item.IdxValueList.Count);

                            newIdxValueList[newIdxValueList.Length - 1] = module;
                            SecondaryIndices newItem = new SecondaryIndices(newIdxValueList);
                            newSecondaryIndices.Add(newItem);
                        }
                    }
                }
            }
            else if (tableDefinition.TableID == (uint)ACDBID.ADSP_PP_TOPO_VOC_TICK2_TABLE_ID)
            {
                    // The device's voice topology ID is passed to GetModuleList as the topology
                    // key. If the device has no voice topology, an error code is returned.
                    VoiceTopology vocTick2Topology = txDevInfo.GetVoiceTopology();
                    if (vocTick2Topology == null)
                    {
                        return QSM_RESULT.FAILED_SET_DEVDESIGNER_INFO;
                    }
                    uint vocTick2TopologyId = vocTick2Topology.TopologyId;

                    // Any caller-supplied list is discarded here. ret from this call is not
                    // compared with ERROR_TOPOLOGY_NOT_FOUND, so only an empty list stops the
                    // branch early.
                    moduleList = null;
                    ret = GetModuleList(AREA.VOICE_PROCESSING_MODS, vocTick2TopologyId, false, out moduleList);

                    if (moduleList != null && moduleList.Count == 0)
                    {
                        return QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED;
                    }

                    // Rows are built as in the AFE branch: one-element rows when there are no old
                    // rows, otherwise every old row times every module.
                    if (oldIndices.Count == 0)
                    {
                        foreach (uint module in moduleList)
                        {
                            uint[] moduleArray = new uint[]
                            {
                            module
                            };
                            SecondaryIndices item = new SecondaryIndices(moduleArray);
                            newSecondaryIndices.Add(item);
                        }
                    }
                    else
                    {
                        foreach (SecondaryIndices item in oldIndices)
                        {
                            foreach (uint module in moduleList)
                            {
                                uint[] newIdxValueList = new uint[item.IdxValueList.Count + 1];

                                uint[] newArray2 = new uint[item.IdxValueList.Count];
                                item.IdxValueList.CopyTo(newArray2, 0);
                                Array.Copy(newArray2, 0, newIdxValueList, 0, item.IdxValueList.Count);

                                newIdxValueList[newIdxValueList.Length - 1] = module;
                                SecondaryIndices newItem = new SecondaryIndices(newIdxValueList);
                                newSecondaryIndices.Add(newItem);
                            }
                        }
                    }
            }
            else if (tableDefinition.TableID == (uint)ACDBID.QSYNTH_VOC_TABLE_ID ||
                     (tableDefinition.TableID == (uint)ACDBID.ADSP_PP_TOPO_VOC_PROC_TABLE_ID) ||
                     (tableDefinition.TableID == (uint)ACDBID.ADSP_PP_TOPO_AVC_VOL_TABLE_ID))
            {
                    // Voice-processing tables: each old row carries a Tx and an Rx voice sample
                    // rate at the positions found here. Those rates decide whether the row is
                    // extended by Tx modules, Rx modules, both or neither.
                    bool br_txSampleRateFound = false;
                    int iTxSampleRateIndex = 0;
                    int iRxSampleRateIndex = 0;
                    tableDefinition.GetIndexSequence(TABLE_INDEX.VOICE_SAMPLERATE_TX, out br_txSampleRateFound, out iTxSampleRateIndex);
                    tableDefinition.GetIndexSequence(TABLE_INDEX.VOICE_SAMPLERATE_RX, out br_txSampleRateFound, out iRxSampleRateIndex);
                    bool bTXRX = false;

                    // bTXRX is passed as the third GetModuleList argument for both directions:
                    // true for VOC_PROC and AVC_VOL, false for QSYNTH_VOC.
                    if ((tableDefinition.TableID == (uint)ACDBID.ADSP_PP_TOPO_VOC_PROC_TABLE_ID) ||
                       (tableDefinition.TableID == (uint)ACDBID.ADSP_PP_TOPO_AVC_VOL_TABLE_ID))
                    {
                        bTXRX = true;
                    }
                    else if (tableDefinition.TableID == (uint)ACDBID.QSYNTH_VOC_TABLE_ID)
                    {
                        bTXRX = false;
                    }

                    // This branch needs both devices: the Tx topology from txDevInfo and the Rx
                    // topology from rxDevInfo. If either is missing, FAILED_SET_DEVDESIGNER_INFO
                    // is returned before any module lookup.
                    VoiceTopology vocTxTopology = txDevInfo.GetVoiceTopology();
                    if (vocTxTopology == null)
                    {
                        return QSM_RESULT.FAILED_SET_DEVDESIGNER_INFO;
                    }

                    VoiceTopology vocRxTopology = rxDevInfo.GetVoiceTopology();
                    if (vocRxTopology == null)
                    {
                        return QSM_RESULT.FAILED_SET_DEVDESIGNER_INFO;
                    }

                    List<uint> listTxModuleList = null;
                    List<uint> listRxModuleList = null;
                    // Tx modules come from VOICE_COPP_TX of the Tx device's topology, and Rx
                    // modules from VOICE_COPP_RX of the Rx device's topology. A missing topology
                    // for either aborts the method.
                    ret = GetModuleList(AREA.VOICE_COPP_TX, vocTxTopology.TopologyId, bTXRX, out listTxModuleList);

                    if (ret == QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND)
                    {
                        return ret;
                    }

                    ret = GetModuleList(AREA.VOICE_COPP_RX, vocRxTopology.TopologyId, bTXRX, out listRxModuleList);
                    if (ret == QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND)
                    {
                        return ret;
                    }

                    // The empty checks run in order. Both lists empty always ends the branch;
                    // otherwise only an empty list for the direction being considered does. So
                    // with direction TX an empty Rx list is tolerated, and with direction RX an
                    // empty Tx list is tolerated.
                    if (((listTxModuleList != null) && (listTxModuleList.Count == 0)) &&
                        ((listRxModuleList != null) && (listRxModuleList.Count == 0)))
                    {
                        return QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED;
                    }

                    if (((listTxModuleList != null) && (listTxModuleList.Count == 0)) && (DIRECTION.TX == directionToConsider))
                    {
                        return QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED;
                    }

                    if (((listRxModuleList != null) && (listRxModuleList.Count == 0)) && (DIRECTION.RX == directionToConsider))
                    {
                        return QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED;
                    }

                    // For each old row, Tx modules are appended when its Tx rate is non-zero and
                    // the direction is not RX. Rx modules are appended when its Rx rate is
                    // non-zero and the direction is not TX, so any other direction value takes
                    // both. For example, a row with Tx rate 0 and Rx rate 16000 under direction TX
                    // yields no rows at all.
                    foreach (SecondaryIndices item in oldIndices)
                    {
                        if ((item.IdxValueList[iTxSampleRateIndex] != 0) && (DIRECTION.RX != directionToConsider))
                        {
                            foreach (uint module in listTxModuleList)
                            {
                                uint[] newIdxValueList = new uint[item.IdxValueList.Count + 1];

                                uint[] newArray2 = new uint[item.IdxValueList.Count];
                                item.IdxValueList.CopyTo(newArray2, 0);
                                Array.Copy(newArray2, 0, newIdxValueList, 0, item.IdxValueList.Count);

                                newIdxValueList[newIdxValueList.Length - 1] = module;
                                SecondaryIndices newItem = new SecondaryIndices(newIdxValueList);
                                newSecondaryIndices.Add(newItem);
                            }
                        }

                        if ((item.IdxValueList[iRxSampleRateIndex] != 0) && (DIRECTION.TX != directionToConsider))
                        {
                            foreach (uint module in listRxModuleList)
                            {
                                // cvdEC2TID and cvdEC3TID are skipped only when this row's Rx rate
                                // is exactly 8000; every other Rx module, and these two at any
                                // other rate, is appended. For example, Rx list [cvdEC2TID, m]
                                // gives only the m row at 8000, but both rows at 16000.
                                if (((module != cvdEC2TID) && (module != cvdEC3TID)) || (item.IdxValueList[iRxSampleRateIndex] != 8000))
                                {
                                    uint[] newIdxValueList = new uint[item.IdxValueList.Count + 1];

                                    uint[] newArray2 = new uint[item.IdxValueList.Count];
                                    item.IdxValueList.CopyTo(newArray2, 0);
                                    Array.Copy(newArray2, 0, newIdxValueList, 0, item.IdxValueList.Count);

                                    newIdxValueList[newIdxValueList.Length - 1] = module;
                                    SecondaryIndices newItem = new SecondaryIndices(newIdxValueList);
                                    newSecondaryIndices.Add(newItem);
                                }
                            }
                        }
                    }
                }

            // Every branch that runs to completion, and any table ID not matched above, ends here
            // with SUCCESS. For an unmatched ID, newSecondaryIndices is empty and oldIndices is
            // untouched.
            return QSM_RESULT.SUCCESS;
        }
        #endregion Internal Methods 
    }
}
