/*
 * Bridges callers to the predefined-definition context map held in m_XMLPredefContextMap and to
 * the shared DynamicVocoderLib instance. Most members hand their arguments straight to the map and
 * return its status, sometimes wrapped in a fresh QSMResult or a SUCCESS default. The heavier
 * methods work out a module instance's direction or processor ID. They pick a topology from the
 * Tx/Rx DeviceProperties or the GlobalPropertyInfo according to the table ID, then ask the context
 * map. Index names come from the map for modules and parameters and from m_NameDB for every other
 * index type.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Resources;

using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;

using obviro.mm.avt.UtilityLib;
using ResourcesLibrary;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS
{
    internal partial class DefinitionsManager : 
        IADSPDefinitionManager, ISWPDefinitions, IVocoderLibDef, INameDB,
        IDisposable, IWDSPDefinitionManager, IWHSDefinitionsManager
    {
        /// <summary>
        /// Convert CVD to UI indices.
        /// </summary>
        /// <param name="newCombination">Custom combination of the new vocoder.</param>
        /// <param name="txUicombination">UI indices of the new vocoder.</param>
        /// <param name="rxUicombination">UI indices of the new vocoder.</param>
        /// <returns>Methods success status.</returns>
        internal QSMResult ConvertCustomCVDToUIIndices
            (
                CustomCVDCombination newCombination,
                out UsecaseCombination txUicombination,
                out UsecaseCombination rxUicombination
            )
        {
            // The result is returned exactly as constructed; only the two out combinations carry
            // the outcome of the conversion, since none of the DynamicVocoderLib lookups below
            // feed into it.
            QSMResult result = new QSMResult();
            // Both out parameters are assigned fresh objects before any lookup, so callers always
            // receive two non-null combinations.
            txUicombination = new UsecaseCombination();
            rxUicombination = new UsecaseCombination();

            // Tx and Rx get the same network, vocoder class and feature ID. Only the bandwidth and
            // vocoder operating IDs are derived per direction, from that direction's operating
            // mode and vocoder sample rate. When the Tx and Rx mode and rate are equal, the two
            // combinations come out field-for-field identical.
            txUicombination.NWID = newCombination.Network;
            // The vocoder class depends only on network and vocoder, so it is computed the same
            // way for both directions.
            txUicombination.VOC_CLASS_ID = DynamicVocoderLib.GetVocoderClass
                (newCombination.Network, newCombination.Vocoder);
            // The Tx bandwidth and operating ID use Tx_operating_mode and Tx_voc_sr; the Rx block
            // below uses the Rx_ counterparts.
            txUicombination.VoiceBandwidth_ID = DynamicVocoderLib.GetVoiceBandwidthID
                (newCombination.Vocoder, newCombination.Tx_operating_mode, newCombination.Tx_voc_sr);
            txUicombination.Vocoder_ID = DynamicVocoderLib.GetVocoderOpeartingID
                (newCombination.Vocoder, newCombination.Tx_operating_mode, newCombination.Tx_voc_sr);
            // The feature ID is copied unchanged into BWE_ID rather than looked up.
            txUicombination.BWE_ID = newCombination.FeatureID;

            rxUicombination.NWID = newCombination.Network;
            rxUicombination.VOC_CLASS_ID = DynamicVocoderLib.GetVocoderClass
                (newCombination.Network, newCombination.Vocoder);
            // Same lookup as the Tx side but with Rx_operating_mode and Rx_voc_sr, which is the
            // only source of difference between the two combinations.
            rxUicombination.VoiceBandwidth_ID = DynamicVocoderLib.GetVoiceBandwidthID
                (newCombination.Vocoder, newCombination.Rx_operating_mode, newCombination.Rx_voc_sr);
            rxUicombination.Vocoder_ID = DynamicVocoderLib.GetVocoderOpeartingID
                (newCombination.Vocoder, newCombination.Rx_operating_mode, newCombination.Rx_voc_sr);
            rxUicombination.BWE_ID = newCombination.FeatureID;

            return result;
        }

        /// <summary>
        /// Add the new combination to the vocoder library
        /// </summary>
        /// <param name="newCombination">Custom CVD combination to be added to the library.</param>
        /// <param name="txUicombination">UI indices of new vocoder.</param>
        /// <returns>Methods success status.</returns>
        internal QSMResult AddNewCombinationToDynamicLibrary
            (
                CustomCVDCombination newCombination,
                UsecaseCombination txUicombination
            )
        {
            QSMResult result = new QSMResult();

            // GetInstance hands back the one shared library object, so a combination added here is
            // seen by every other user of DynamicVocoderLib.GetInstance.
            DynamicVocoderLib dynaLib = DynamicVocoderLib.GetInstance();
            // Only the Tx UI combination is passed in alongside the custom combination; the
            // library's return code becomes the result code unchanged.
            result.Code = dynaLib.Add(newCombination, txUicombination);

            return result;
        }

        /// <summary>
        /// Remove the combination from the vocoder library.
        /// </summary>
        /// <param name="newCombination">Custom CVD combination to be removed from the library.</param>
        /// <returns>Methods success status.</returns>
        internal QSMResult RemoveCombinationFromDynamicLibrary(CustomCVDCombination newCombination)
        {
            QSMResult result = new QSMResult();

            // Removal uses the custom combination alone; no UI indices are needed to locate the
            // entry.
            DynamicVocoderLib dynaLib = DynamicVocoderLib.GetInstance();
            result.Code = dynaLib.Remove(newCombination);

            return result;
        }

        /// <summary>
        /// notify that the given topology will not typically be used by the applications.
        /// </summary>
        /// <param name="dspType"></param>
        /// <param name="topologyID"></param>
        internal QSM_RESULT DeprecateTopology(global::obviro.mm.avt.UtilityLib.Enums.DSP_TYPE dspType,
                                              uint topologyID)
        {
            // Starting at SUCCESS and overwriting with any non-success status means the method
            // returns the map's status exactly as given.
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            QSM_RESULT status = m_XMLPredefContextMap.DeprecateTopology(dspType, topologyID);
            if (status != QSM_RESULT.SUCCESS)
                result = status;
            return result;
        }

        /// <summary>
        /// notify that the given module will not typically be used by the applications.
        /// </summary>
        /// <param name="dspType"></param>
        /// <param name="moduleID"></param>
        internal QSM_RESULT DeprecateModule(global::obviro.mm.avt.UtilityLib.Enums.DSP_TYPE dspType,
                                            uint moduleID)
        {
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            // Same pass-through pattern as DeprecateTopology, keyed by module ID instead of
            // topology ID.
            QSM_RESULT status = m_XMLPredefContextMap.DeprecateModule(dspType, moduleID);
            if (status != QSM_RESULT.SUCCESS)
                result = status;
            return result;
        }

        /// <summary>
        /// notify the param id in the given module is not valid in the current SDK implementation.
        /// </summary>
        internal QSM_RESULT DeprecateParameter(global::obviro.mm.avt.UtilityLib.Enums.DSP_TYPE dspType,
                                               uint interfaceID,
                                               Dictionary<uint, List<uint>> pidVersionDeprecationMap = null)
        {
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            // pidVersionDeprecationMap defaults to null and is forwarded unchanged, so a null map
            // reaches the context map as is.
            QSM_RESULT status = m_XMLPredefContextMap.DeprecateParameter(dspType, interfaceID,
                                                                         pidVersionDeprecationMap);
            if (status != QSM_RESULT.SUCCESS)
                result = status;
            return result;
        }

        internal QSM_RESULT AddInstanceIDtoAreaDefinitions()
        {
            // The map call returns nothing here, so this method reports SUCCESS whatever the map
            // does.
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            m_XMLPredefContextMap.AddInstanceIDtoAreaDefinitions();
            return result;
        }

        internal QSMResult ReplaceCodecSupportedFeatures(XmlNode codecXmlNode)
        {
            QSMResult result = new QSMResult();
            // The QSMResult built on the previous line is replaced by the map's result, which is
            // returned as is.
            result = m_XMLPredefContextMap.ReplaceCodecSupportedFeatures(codecXmlNode);
            return result;
        }

        /// <summary>
        /// Add new Proceassor ID. 
        /// </summary>
        internal QSMResult AddNewProcID(UInt32 procID, string procName)
        {
            QSMResult result = new QSMResult();
            // The freshly built result is discarded; the map's result for the new processor ID and
            // name is what callers see.
            result = m_XMLPredefContextMap.AddNewProcID(procID, procName);
            return result;
        }

        internal QSMResult GetProcIDFromTopologyModuleInstanceIDs(uint topologyID, uint moduleId, uint instanceId, out Nullable<UInt16> procID)
        {
            QSMResult result = new QSMResult();
            // Single-topology lookup; the procID out value comes straight from the map, and the
            // multi-table methods below reuse this overload for tables 40 to 44.
            result = m_XMLPredefContextMap.GetProcIDFromTopologyModuleInstanceIDs(topologyID, moduleId, instanceId, out procID);
            return result;
        }

        /// <summary>
        /// Works out whether a module instance sits on the Tx or Rx path. Only tables 23, 24, 46
        /// and 47 are resolved from the device pair's voice topologies. Every other table gives
        /// DIRECTION.UNKNOWN with the result left at its default.
        /// </summary>
        public QSMResult GetModuleDirectionfromTableandIndices(uint tableId, Indices indices, 
            DeviceProperties devInfo1, DeviceProperties devInfo2, out DIRECTION moduleDirection)
        {
            // The result stays at its default unless an error is logged or the context-map lookup
            // replaces it.
            QSMResult result = new QSMResult();
            // MODULE is read without a presence check, so the indices must carry it for every
            // table, including ones that end in the default branch.
            uint moduleId = indices.IndicesList[TABLE_INDEX.MODULE];
            // INSTANCE is optional: when absent it stays null and is passed to the topology lookup
            // as null.
            uint? instanceId = null;

            if (indices.IndicesList.ContainsKey(TABLE_INDEX.INSTANCE))
            {
                instanceId = indices.IndicesList[TABLE_INDEX.INSTANCE];
            }

            VoiceTopology voiceTopologyTx;
            VoiceTopology voiceTopologyRx;
            switch (tableId)
            {
                case 23:
                case 24:
                case 46:
                case 47:
                    voiceTopologyTx = null;
            voiceTopologyRx = null;
            // devInfo1's direction decides the roles. If it is TX, devInfo1 supplies the Tx
            // topology and devInfo2 the Rx one; if it is RX, the roles swap. For any other
            // direction, neither topology is fetched and both stay null.
            DIRECTION direction = devInfo1.GetDirection(); // Get Device Direction
            // Both devices must supply a voice topology. A missing topology on either side returns
            // DIRECTION.UNKNOWN with an error before any lookup is made.
            if (direction == DIRECTION.TX)
            {
                voiceTopologyTx = devInfo1.GetVoiceTopology();
                if (voiceTopologyTx == null)
                {
                    moduleDirection = DIRECTION.UNKNOWN;
                    result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Topology Information is Empty");
                    return result;
                }
                voiceTopologyRx = devInfo2.GetVoiceTopology();
                if (voiceTopologyRx == null)
                {
                    moduleDirection = DIRECTION.UNKNOWN;
                    result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Topology Information is Empty");
                    return result;
                }
            }
            else if (direction == DIRECTION.RX)
            {
                voiceTopologyRx = devInfo1.GetVoiceTopology();
                if (voiceTopologyRx == null)
                {
                    moduleDirection = DIRECTION.UNKNOWN;
                    result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Topology Information is Empty");
                    return result;
                }
                voiceTopologyTx = devInfo2.GetVoiceTopology();
                if (voiceTopologyTx == null)
                {
                    moduleDirection = DIRECTION.UNKNOWN;
                    result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Topology Information is Empty");
                    return result;
                }
            }
            // Both topologies are non-null here only after a TX or RX branch completed. Any other
            // device direction falls to the else branch and returns the same "Topology Information
            // is Empty" error.
            if (voiceTopologyTx != null && voiceTopologyRx != null)
                result = m_XMLPredefContextMap.GetModuleDirectionFromTopology
                                        (voiceTopologyTx.TopologyId, voiceTopologyRx.TopologyId, moduleId, instanceId, out moduleDirection);
            else
            {
                // Covers a devInfo1 direction that is neither TX nor RX, since the early returns
                // above already handled missing topologies.
                moduleDirection = DIRECTION.UNKNOWN;
                result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Topology Information is Empty");
                return result;
            }
            break;

        default:
            // Tables outside 23, 24, 46 and 47 are not tied to a voice topology pair, so the
            // direction is UNKNOWN and the result keeps its default state.
            moduleDirection = DIRECTION.UNKNOWN;
            break;
    }

            return result;
}

        public QSMResult GetProcIdIDfromTableandIndices(uint tableId, Indices indices,
                                                        DeviceProperties txDevInfo, DeviceProperties rxDevInfo, GlobalPropertyInfo glblProperties,
                                                        out Nullable<UInt16> procId)
        {
            // Resolves the processor ID for a module instance by choosing a topology from the
            // device or global properties according to the table ID, then asking the context map.
            QSMResult result = new QSMResult();
            // Tables whose indices lack MODULE or INSTANCE are not tied to a module instance. The
            // processor ID defaults to the numeric value of DSP_TYPE.MDSP, cast to UInt16, with
            // success.
            if (!indices.IndicesList.ContainsKey(TABLE_INDEX.MODULE)
                   || !indices.IndicesList.ContainsKey(TABLE_INDEX.INSTANCE))
            {
                procId = (UInt16)global::obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.MDSP;
                result.LogSuccess();
                return result;
            }
            
            uint moduleId = indices.IndicesList[TABLE_INDEX.MODULE];
            uint instanceId = indices.IndicesList[TABLE_INDEX.INSTANCE];

            uint appType;
            AudioTopologyList audioTopologyList;
            AudioTopology audioTopology;
            VoiceTopology voiceTopology;
            uint lsmAppType;
            AudioTopologyList lsmTopologyList;
            AudioTopology lsmTopology;
            VoiceTopology voiceTopologyTx;
            VoiceTopology voiceTopologyRx;
            // 40/41 take txDevInfo's audio topology list keyed by APPTYPE. 42 takes txDevInfo's
            // AFE V2 topology. 43 takes the global POPP list keyed by APPTYPE. 44 takes
            // txDevInfo's LSM V2 list keyed by LSM_APPTYPE. 46/47 pair the Tx and Rx voice
            // topologies. Any other table ID falls back to MDSP.
            switch(tableId)
            {
                case 40:
                case 41:
                    // get Device topology (based on the app type)
                    appType = indices.IndicesList[TABLE_INDEX.APPTYPE];
                    // APPTYPE has already been read without a presence check, so indices for
                    // tables 40 and 41 must carry it. Each failing step sets procId to null and
                    // returns a specific error before the map is consulted.
                    if (txDevInfo == null)
                    {
                        procId = null;
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Device Information is Empty");
                        return result;
                    }
                    audioTopologyList = txDevInfo.GetAudioTopology();
                    if(audioTopologyList == null)
                    {
                        procId = null;
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Topology List Information is Empty");
                        return result;
                    }
                    // The list selects the topology for the given app type; a null return means
                    // the device has no topology for that app type.
                    audioTopology = audioTopologyList.GetAudioTopology(appType);
                    if (audioTopology == null)
                    {
                        procId = null;
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Topology Information is Empty");
                        return result;
                    }
                    result = m_XMLPredefContextMap.GetProcIDFromTopologyModuleInstanceIDs(audioTopology.TopologyId, moduleId, instanceId, out procId);
                    break;

                case 42:
                    // Table 42 needs no app type; the AFE V2 topology comes from the Tx device
                    // directly.
                    voiceTopology = txDevInfo.GetAfeTopologyV2();
                    if (voiceTopology == null)
                    {
                        procId = null;
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Topology Information is Empty");
                        return result;
                    }
                    result = m_XMLPredefContextMap.GetProcIDFromTopologyModuleInstanceIDs(voiceTopology.TopologyId, moduleId, instanceId, out procId);
                    break;

                case 43:
                    // get Device topology (based on the app type)
                    appType = indices.IndicesList[TABLE_INDEX.APPTYPE];
                    // Table 43 is the only case that reads from global properties instead of a
                    // device, so a null glblProperties is checked here rather than txDevInfo.
                    if (glblProperties == null)
                    {
                        procId = null;
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Global Properties Information is Empty");
                        return result;
                    }
                    audioTopologyList = glblProperties.GetAudioPoppTopologyList();
                    if (audioTopologyList == null)
                    {
                        procId = null;
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Topology List Information is Empty");
                        return result;
                    }
                    audioTopology = audioTopologyList.GetAudioTopology(appType);
                    if (audioTopology == null)
                    {
                        procId = null;
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Topology Information is Empty");
                        return result;
                    }
                    result = m_XMLPredefContextMap.GetProcIDFromTopologyModuleInstanceIDs(audioTopology.TopologyId, moduleId, instanceId, out procId);
                    break;

                case 44:
                    // get Device topology (based on the app type)
                    lsmAppType = indices.IndicesList[TABLE_INDEX.LSM_APPTYPE];
                    if (txDevInfo == null)
                    {
                        procId = null;
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Device Information is Empty");
                        return result;
                    }
                    // The LSM list is returned as an AudioTopologyList and searched the same way
                    // as the audio list, but keyed by LSM_APPTYPE rather than APPTYPE.
                    lsmTopologyList = txDevInfo.GetLSMTopology_V2();
                    if (lsmTopologyList == null)
                    {
                        procId = null;
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Topology List Information is Empty");
                        return result;
                    }
                    lsmTopology = lsmTopologyList.GetAudioTopology(lsmAppType);
                    if (lsmTopology == null)
                    {
                        procId = null;
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Topology Information is Empty");
                        return result;
                    }
                    result = m_XMLPredefContextMap.GetProcIDFromTopologyModuleInstanceIDs(lsmTopology.TopologyId, moduleId, instanceId, out procId);
                    break;

                case 46:
                case 47:
                    // Tables 46 and 47 need both devices: the Tx device's voice topology and the
                    // Rx device's voice topology.
                    voiceTopologyTx = txDevInfo.GetVoiceTopology();
                    if (voiceTopologyTx == null)
                    {
                        procId = null;
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Topology Information is Empty");
                        return result;
                    }
                    voiceTopologyRx = rxDevInfo.GetVoiceTopology();
                    if (voiceTopologyRx == null)
                    {
                        procId = null;
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Topology Information is Empty");
                        return result;
                    }
                    // Uses the two-topology overload so the map can search both the Tx and Rx
                    // topology IDs for the module instance.
                    result = m_XMLPredefContextMap.GetProcIDFromTopologyModuleInstanceIDs(voiceTopologyTx.TopologyId, voiceTopologyRx.TopologyId, moduleId, instanceId, out procId);
                    break;

                default:
                    // Table IDs not listed above default to the MDSP processor ID with success,
                    // the same as tables without module and instance indices.
                    procId = (UInt16)global::obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.MDSP;
                    result.LogSuccess();
                    break;
            }
            return result;
        }

        public QSMResult GetProcIdIDfromTableandSecondayIndices(TableDefinition tableDefinition,
                                                                SecondaryIndices secondaryIndices,
                                                                DeviceProperties txDevInfo, DeviceProperties rxDevInfo,
                                                                GlobalPropertyInfo glblProperties,
                                                                out Nullable<UInt16> procId)
        {
            // Same resolution as GetProcIdIDfromTableandIndices, but index values are read by
            // position. Each index's position comes from the table definition's index sequence and
            // is used to pick the entry in the secondary index value list.
            QSMResult result = new QSMResult();
            bool isNodeFound;
            int moduleIdIdx, instanceIdIdx;

            // isNodeFound is overwritten by each call and never read; only the returned position
            // matters, with -1 meaning the table has no such index.
            tableDefinition.GetIndexSequence(TABLE_INDEX.MODULE, out isNodeFound, out moduleIdIdx);
            tableDefinition.GetIndexSequence(TABLE_INDEX.INSTANCE, out isNodeFound, out instanceIdIdx);
            // A table without both a module and an instance index position gets the MDSP default,
            // mirroring the key check in the indices variant.
            if (moduleIdIdx == -1 || instanceIdIdx == -1)
            {
                procId = (UInt16)global::obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.MDSP;
                result.LogSuccess();
                return result;
            }
            // Example: if the definition lists MODULE at position 0 and INSTANCE at position 2,
            // moduleId is IdxValueList[0] and instanceId is IdxValueList[2].
            uint moduleId = secondaryIndices.IdxValueList[moduleIdIdx];
            uint instanceId = secondaryIndices.IdxValueList[instanceIdIdx];

            // The table ID comes from the definition itself, and the case mapping matches the
            // indices variant exactly.
            switch (tableDefinition.TableID)
            {
                case 40:
                case 41:
                    // get Device topology (based on the app type)
                    int appTypeIdx;
                    // The APPTYPE position is used directly without a -1 check, so definitions for
                    // tables 40 and 41 must list an APPTYPE index.
                    tableDefinition.GetIndexSequence(TABLE_INDEX.APPTYPE, out isNodeFound, out appTypeIdx);
                    uint appType = secondaryIndices.IdxValueList[appTypeIdx];

                    if (txDevInfo == null)
                    {
                        procId = null;
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Device Information is Empty");
                        return result;
                    }
                    AudioTopologyList audioTopologyList = txDevInfo.GetAudioTopology();
                    if (audioTopologyList == null)
                    {
                        procId = null;
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Topology List Information is Empty");
                        return result;
                    }
                    AudioTopology audioTopology = audioTopologyList.GetAudioTopology(appType);
                    if (audioTopology == null)
                    {
                        procId = null;
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Topology Information is Empty");
                        return result;
                    }
                    result = m_XMLPredefContextMap.GetProcIDFromTopologyModuleInstanceIDs(audioTopology.TopologyId, moduleId, instanceId, out procId);
                    break;

                case 42:
                    // As in the indices variant, table 42 takes the AFE V2 topology from the Tx
                    // device with no app type.
                    VoiceTopology voiceTopology = txDevInfo.GetAfeTopologyV2();
                    if (voiceTopology == null)
                    {
                        procId = null;
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Topology Information is Empty");
                        return result;
                    }
                    result = m_XMLPredefContextMap.GetProcIDFromTopologyModuleInstanceIDs(voiceTopology.TopologyId, moduleId, instanceId, out procId);
                    break;

                case 43:
                    // get Device topology (based on the app type)
                    int poppAppTypeIdx;
                    // Table 43 also reads its app type from the APPTYPE position, but searches the
                    // global POPP topology list rather than a device list.
                    tableDefinition.GetIndexSequence(TABLE_INDEX.APPTYPE, out isNodeFound, out poppAppTypeIdx);
                    uint poppAppType = secondaryIndices.IdxValueList[poppAppTypeIdx];

                    if (glblProperties == null)
                    {
                        procId = null;
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Global Properties Information is Empty");
                        return result;
                    }
                    AudioTopologyList poppAudioTopologyList = glblProperties.GetAudioPoppTopologyList();
                    if (poppAudioTopologyList == null)
                    {
                        procId = null;
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Topology List Information is Empty");
                        return result;
                    }
                    AudioTopology poppAudioTopology = poppAudioTopologyList.GetAudioTopology(poppAppType);
                    if (poppAudioTopology == null)
                    {
                        procId = null;
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Topology Information is Empty");
                        return result;
                    }
                    result = m_XMLPredefContextMap.GetProcIDFromTopologyModuleInstanceIDs(poppAudioTopology.TopologyId, moduleId, instanceId, out procId);
                    break;

                case 44:
                    // get Device topology (based on the app type)
                    int lsmAppTypeIdx;
                    // Table 44 uses the LSM_APPTYPE position, not APPTYPE, to pick from the Tx
                    // device's LSM V2 list.
                    tableDefinition.GetIndexSequence(TABLE_INDEX.LSM_APPTYPE, out isNodeFound, out lsmAppTypeIdx);
                    uint lsmAppType = secondaryIndices.IdxValueList[lsmAppTypeIdx];

                    if (txDevInfo == null)
                    {
                        procId = null;
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Device Information is Empty");
                        return result;
                    }
                    AudioTopologyList lsmTopologyList = txDevInfo.GetLSMTopology_V2();
                    if (lsmTopologyList == null)
                    {
                        procId = null;
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Topology List Information is Empty");
                        return result;
                    }
                    AudioTopology lsmTopology = lsmTopologyList.GetAudioTopology(lsmAppType);
                    if (lsmTopology == null)
                    {
                        procId = null;
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Topology Information is Empty");
                        return result;
                    }
                    result = m_XMLPredefContextMap.GetProcIDFromTopologyModuleInstanceIDs(lsmTopology.TopologyId, moduleId, instanceId, out procId);
                    break;

                case 46:
                case 47:
                    // Despite the local name, this is the Tx device's voice topology; it is paired
                    // with the Rx device's voice topology below.
                    VoiceTopology copVoiceTopology = txDevInfo.GetVoiceTopology();
                    if (copVoiceTopology == null)
                    {
                        procId = null;
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Topology Information is Empty");
                        return result;
                    }
                    VoiceTopology rxVoiceTopology = rxDevInfo.GetVoiceTopology();
                    if (rxVoiceTopology == null)
                    {
                        procId = null;
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Topology Information is Empty");
                        return result;
                    }
                    // The two-topology overload lets the map search both the Tx and Rx topology
                    // IDs for the module instance.
                    result = m_XMLPredefContextMap.GetProcIDFromTopologyModuleInstanceIDs(copVoiceTopology.TopologyId, rxVoiceTopology.TopologyId, moduleId, instanceId, out procId);
                    break;

                default:
                    // Table IDs outside the handled set resolve to the MDSP processor ID with
                    // success.
                    procId = (UInt16)global::obviro.mm.avt.UtilityLib.Enums.DSP_TYPE.MDSP;
                    result.LogSuccess();
                    break;
            }
            return result;
        }

#region area_definitions
        internal QSMResult GetTableDefinitionsXml(out XmlNode tblDefinitionsXml)
        {
            QSMResult result = new QSMResult();

            // The table-definitions node comes from the context map; the result built above is
            // replaced by the map's result.
            result = m_XMLPredefContextMap.GetTableDefinitionsXml(out tblDefinitionsXml);

            return result;
        }

        internal QSMResult SetTableDefinitionsXml(XmlNode tblDefinitionsXml)
        {
            QSMResult result = new QSMResult();

            result = m_XMLPredefContextMap.SetTableDefinitionsXml(tblDefinitionsXml);

            return result;
        }

        internal QSMResult GetTopologyDesignerVersion(out uint topologyDesignerVersion)
        {
            // The stored int is cast to uint in the default unchecked context, so a negative
            // stored value would wrap; for example, -1 becomes 4294967295.
            topologyDesignerVersion = (uint)(this.TopologyDesignerVers);
            // Always reports an INFO-type SUCCESS with an empty message; there is no failure path.
            return new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS, string.Empty);
        }

        internal QSMResult UpdateTopologyDesignerVersion(int topDesgnVer)
        {
            // Stores the value without validation and always reports SUCCESS.
            this.TopologyDesignerVers = topDesgnVer;
            return new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS, string.Empty);
        }

        internal QSMResult GetDefinitionsNodeListXml(string defNodeListName, out XmlNode definitionsNodeLisXml)
        {
            QSMResult result = new QSMResult();
            // defNodeListName selects which definitions node list the map returns; the map's
            // result is passed back as is.
            result = m_XMLPredefContextMap.GetDefinitionsNodeListXml(defNodeListName, out definitionsNodeLisXml);
            return result;
        }

        internal QSMResult SetDefinitionsNodeListXml(string defNodeListName, XmlNode definitionsNodeLisXml)
        {
            QSMResult result = new QSMResult();
            result = m_XMLPredefContextMap.SetDefinitionsNodeListXml(defNodeListName, definitionsNodeLisXml);
            return result;
        }

        internal QSM_RESULT SetAreaDefinitionXml(XmlNode areaXmlNode)
        {
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            // Returns the map's status unchanged, success or not.
            QSM_RESULT status = m_XMLPredefContextMap.SetAreaDefinitionXml(areaXmlNode);
            if (status != QSM_RESULT.SUCCESS)
                result = status;
            return result;
        }

        internal QSM_RESULT RemoveAreaDefinition(string areaName)
        {
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            // Removal is keyed by area name, and the map's status is returned unchanged.
            QSM_RESULT status = m_XMLPredefContextMap.RemoveAreaDefinition(areaName);
            if (status != QSM_RESULT.SUCCESS)
                result = status;
            return result;
        }

        internal QSM_RESULT SetVolumeMetaData
            (
                bool isAudioAscending,
                double audioInterval,
                bool isVoiceAscending,
                double voiceInterval
            )
        {
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            // The map call returns nothing, so SUCCESS is reported whatever values are stored.
            m_XMLPredefContextMap.SetVolumeMetaData(isAudioAscending, audioInterval, isVoiceAscending, voiceInterval);
            return result;
        }

        internal QSM_RESULT GetVolumeMetaData
            (
                out bool isAudioAscending,
                out double audioInterval,
                out bool isVoiceAscending,
                out double voiceInterval
            )
        {
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            // The out values come entirely from the map; the method itself always reports SUCCESS.
            m_XMLPredefContextMap.GetVolumeMetaData(out isAudioAscending, out audioInterval, out isVoiceAscending, out voiceInterval);
            return result;
        }

        internal QSMResult AppendNewDefinitionNodeXml(XmlNode definitionsNodeLisXml)
        {
            QSMResult result = new QSMResult();
            // The map's result replaces the one built above and is returned unchanged.
            result = m_XMLPredefContextMap.AppendNewDefinitionNodeXml(definitionsNodeLisXml);
            return result;
        }
#endregion area_definitions

        #region WDSP
        internal XmlNode WDSPDevPropertiesDef
        {
            get
            {
                // Returns the stored XmlNode reference itself, so edits made through it change
                // what later readers of this property see.
                return m_wdspDevPropertiesDef;
            }
        }

        internal XmlNode WDSPGlobalPropertiesDef
        {
            get
            {
                return m_wdspGlobalPropertiesDef;
            }
        }

        public List<WDSP_UseCaseDef> WdspUsecases
        {
            get
            {
                // Read from the context map on every access, so the list reflects whatever the map
                // currently holds.
                var map = m_XMLPredefContextMap;
                return map.WdspUsecases;
            }
        }

        public List<WDSP_SubGraphTypeDef> WdspSubGraphTypes
        {
            get
            {
                var map = m_XMLPredefContextMap;
                return map.WdspSubGraphTypes;
            }
        }

        internal void InitWdspUsecases(XmlNode WDSPInfoNode)
        {
            // Hands the WDSP info node to the context map; the WDSP lists exposed above are read
            // from that same map.
            m_XMLPredefContextMap.InitWdspUsecases(WDSPInfoNode);
        }

        #endregion WDSP

        // method to get the parameter object by parsing the parameter definitions xml
        internal QSMResult GetInterfaceDefObject(uint interfaceID, out IParamDefinition newParam)
        {
            // Fetches the interface's definition XML text, then builds a parameter definition
            // object from its root element. newParam stays null on every failure path.
            QSMResult result = new QSMResult();
            string pidDefinitionsXml = null;
            newParam = null;
            // A failed lookup returns the lookup's own result immediately, before any parsing.
            result = GetInterfaceDefinition(interfaceID, out pidDefinitionsXml);
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                return result;
            }

            // parse the xml to get the interface object
            XDocument doc = XDocument.Parse(pidDefinitionsXml);
            // XDocument.Parse throws on malformed text rather than returning an error code, so
            // only a well-formed definition reaches this point.
            XElement rootElement = doc.Root;
            // A false return maps to ERROR_XML_DEFINITIONS_NOT_FOUND even though the XML itself
            // was found and parsed.
            bool status = DSPParamDefinition.GetInterfaceObject(rootElement, out newParam);

            if(!status)
            {
                result.Code = QSM_RESULT.ERROR_XML_DEFINITIONS_NOT_FOUND;
            }
            else
            {
                result.Code = QSM_RESULT.SUCCESS;
            }

            return result;
        }

        /// <summary>
        /// Returns the name of the provided enumeration value for the 
        /// defined index ID.
        /// </summary>
        /// <param name="indexType">index ID</param>
        /// <param name="indexValue">enumeration value for a given index</param>
        /// <param name="indexName">name of the enumeration value for a given index</param>
        /// <returns>SUCCESS on success, respective error value otherwise.</returns>
        public QSM_RESULT GetCodecIndexName(TABLE_INDEX indexType, UInt32 indexValue, out string indexName)
        {
            // Stays ERROR_UNKNOWN unless one of the three lookups below replaces it.
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;

            // A readable fallback name is prepared first. For example, MODULE with value 0x1A
            // gives "MODULE_0x0000001A". It survives only where a branch does not overwrite
            // indexName.
            indexName = string.Format("{0}_0x{1:X8}", indexType.ToString(), indexValue);

            if (indexType == TABLE_INDEX.MODULE)
            {
                // Module names come from the WDSP algorithm block table; because indexName is an
                // out argument here, the map's value replaces the fallback.
                result = m_XMLPredefContextMap.GetWdspAlgorithmBlockName(indexValue, out indexName);
            }
            else if (indexType == TABLE_INDEX.PARAM)
            {
                UInt32 pid = indexValue;
                string algorithmBlockDefinitionXml;
                // Parameter names come from the "name" attribute on the root of the PID's
                // definition XML; the fallback name is kept if the definition or the attribute is
                // missing.
                result = m_XMLPredefContextMap.GetWdspPIDDefinition(pid, out algorithmBlockDefinitionXml);

                if (QSM_RESULT.SUCCESS == result)
                {
                    // XElement.Parse throws on malformed definition text instead of returning an
                    // error code.
                    XElement rootElement = XElement.Parse(algorithmBlockDefinitionXml);
                    if (null != rootElement.Attribute("name"))
                    {
                        indexName = rootElement.Attribute("name").Value;
                        result = QSM_RESULT.SUCCESS;
                    }
                    else
                    {
                        // The definition was found but has no name, so the method reports
                        // ERROR_UNKNOWN while indexName keeps the fallback format.
                        result = QSM_RESULT.ERROR_UNKNOWN;
                        QSMResult.LogError("Unable to retrieve 'name' from PID definitions", result);
                    }
                }
                else
                {
                    QSMResult.LogError("Unable to retrieve OpenDSP PID definitions", result);
                }
            }
            else
            {
                // All other index types go to m_NameDB; indexName is passed by ref, so the
                // prepared fallback goes in and may be replaced.
                result = m_NameDB.GetIndexName(indexType, indexValue, ref indexName);
            }

            return result;
        }
    }

}
