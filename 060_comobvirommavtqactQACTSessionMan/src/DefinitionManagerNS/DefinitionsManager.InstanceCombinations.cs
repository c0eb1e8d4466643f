/*
 * Extends lists of secondary-index combinations by one trailing value each, so every combination
 * grows by one position per call. For module tables, AddInstanceToCombinations reads the app type
 * and module type out of each combination at the positions that GetIndexSequence reports. It then
 * resolves a topology from the device properties, asks GetInstanceList for that module's instance
 * IDs and emits one new combination per instance. AddLSMAppTypeToCombinations instead appends each
 * LSM topology's app type ID, forming the cross product with the existing combinations. Both
 * methods leave the old list untouched and build a fresh output list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Win32;
using System.Xml.XPath;

using obviro.mm.avt.UtilityLib.Enums;

using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;

using ResourcesLibrary;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS
{
    internal partial class DefinitionsManager : IADSPDefinitionManager, ISWPDefinitions, IVocoderLibDef, INameDB, IDisposable, IWDSPDefinitionManager, IWHSDefinitionsManager
    {
        /// <summary>
        /// Picks a branch by table ID, and each branch emits zero or more longer copies of every
        /// old combination. The output order follows the old list, then the instance list.
        /// ERROR_TOPOLOGY_NOT_FOUND from any lookup returns at once, leaving newSecondaryIndices
        /// with only the combinations already added. Other results from GetInstanceList do not stop
        /// the loop, and the last one received is what gets returned.
        /// </summary>
        private QSM_RESULT AddInstanceToCombinations(DeviceProperties txDevInfo, DeviceProperties rxDevInfo,
            TableDefinition tableDefinition, ref List<SecondaryIndices>oldIndices,
            out List<SecondaryIndices> newSecondaryIndices, DIRECTION directionMask)
        {
            // Assigned before the try so the out list exists on every return path, including the
            // early returns and the catch.
            newSecondaryIndices = new List<SecondaryIndices>();
            bool isAppTypeContinuous = false;
            // Position of the app type value inside each combination's IdxValueList, filled by
            // GetIndexSequence.
            int appTypeIdxInSeq = 0;
            QSM_RESULT qsmResult = QSM_RESULT.SUCCESS;
            try
            {
                // Audio and vocproc module tables take their topology from the TX device's audio
                // topology list, chosen per combination by that combination's app type.
                if (tableDefinition.TableID == (uint)ADSP_QACT_TABLE_ID.ADSP_QACT_TABLE_ID_AUDPROCMODULES_POPREMOVED ||
                    tableDefinition.TableID == (uint)ADSP_QACT_TABLE_ID.ADSP_QACT_TABLE_ID_VOCPROCMODULES_POPREMOVED)
                {
                    AudioTopologyList audTopoList = txDevInfo.GetAudioTopology();
                    // The LSM branches below read LSM_APPTYPE instead, so this position only
                    // applies to these two tables.
                    tableDefinition.GetIndexSequence(TABLE_INDEX.APPTYPE, out isAppTypeContinuous, out appTypeIdxInSeq);

                    int moduleTypeIdxInSeq = 0;
                    tableDefinition.GetIndexSequence(TABLE_INDEX.MODULE, out isAppTypeContinuous, out moduleTypeIdxInSeq);
                    bool isTypeRx = false;
                    // The vocproc table passes true and the audproc table passes false as the
                    // boolean argument of GetInstanceList.
                    if (tableDefinition.TableID == (uint)ADSP_QACT_TABLE_ID.ADSP_QACT_TABLE_ID_VOCPROCMODULES_POPREMOVED)
                    {
                        isTypeRx = true;
                    }
                    else if (tableDefinition.TableID == (uint)ADSP_QACT_TABLE_ID.ADSP_QACT_TABLE_ID_AUDPROCMODULES_POPREMOVED)
                    {
                        isTypeRx = false;
                    }
                    // When audTopoList is null, every combination is skipped and the method
                    // returns SUCCESS with an empty output list.
                    foreach (SecondaryIndices indices in oldIndices)
                    {
                        if (audTopoList != null)
                        {
                            uint appTypeId = indices.IdxValueList[appTypeIdxInSeq];

                            AudioTopology audTopology = audTopoList.GetAudioTopology(appTypeId);

                            uint moduleType = indices.IdxValueList[moduleTypeIdxInSeq];

                            List<uint> instanceList = null;

                            // Any direction other than RX, including TX, falls to the COPP_RX
                            // area.
                            if (txDevInfo.GetDirection() == DIRECTION.RX)
                            {
                                // incase of RX path read signal path of TX 
                                qsmResult = GetInstanceList(AREA.AUDIO_COPP_TX, audTopology.TopologyId, moduleType, isTypeRx, out instanceList);
                            }
                            else
                            {
                                qsmResult = GetInstanceList(AREA.AUDIO_COPP_RX, audTopology.TopologyId, moduleType, isTypeRx, out instanceList);
                            }

                            // Only this result aborts, and combinations produced for earlier
                            // entries stay in the output list.
                            if (qsmResult == QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND)
                                return qsmResult;

                            // Example: old combination [3, 7] with instances {1, 2} yields [3, 7,
                            // 1] and [3, 7, 2]. An empty instance list drops the combination
                            // entirely.
                            foreach (uint topoInst in instanceList)
                            {
                                // The new array is one longer than the source. The old values are
                                // copied into the first Count slots and the instance goes into the
                                // last slot, index Count.
                                uint[] newIdx = new uint[indices.IdxValueList.Count + 1];
                                uint[] array = new uint[indices.IdxValueList.Count];
                                indices.IdxValueList.CopyTo(array, 0);
                                Array.Copy(array, 0, newIdx, 0, indices.IdxValueList.Count);
                                newIdx[newIdx.Length - 1] = topoInst;
                                SecondaryIndices newIndices = new SecondaryIndices(newIdx);
                                newSecondaryIndices.Add(newIndices);
                            }
                        }
                    }
                }

                else if (tableDefinition.TableID == (uint)ADSP_QACT_TABLE_ID.ADSP_QACT_TABLE_ID_LSMPROCMODULES)
                {
                    // LSM tables locate the app type through LSM_APPTYPE rather than APPTYPE.
                    tableDefinition.GetIndexSequence(TABLE_INDEX.LSM_APPTYPE, out isAppTypeContinuous, out appTypeIdxInSeq);

                    AudioTopologyList topoList = null;

                    // A single LSM topology is wrapped in a one-entry list keyed by
                    // ACDB_LSM_TOPOLOGY_ID_INDEX as its app type. Without it, the LSM_TOPID_V2
                    // property is used, and the 'as' cast gives null if that property is of
                    // another type.
                    VoiceTopology voiceTopology = txDevInfo.GetLSMTopology();
                    if (voiceTopology != null)
                    {
                        topoList = new AudioTopologyList();
                        topoList.Add(new AudioTopology((uint)AUDIO_ACDB_PROFILES_INDICES.ACDB_LSM_TOPOLOGY_ID_INDEX, voiceTopology.TopologyId));
                    }
                    else
                    {
                        topoList = txDevInfo.GetPropertyData(ACDBV3DevicePropertyPIDS.LSM_TOPID_V2) as AudioTopologyList;
                    }

                    int moduleTypeIdxInSeq = 0;

                    foreach (SecondaryIndices indices in oldIndices)
                    {
                        if (topoList != null)
                        {
                            uint appTypeId = indices.IdxValueList[appTypeIdxInSeq];

                            AudioTopology audTopology = topoList.GetAudioTopology(appTypeId);

                            // The module position comes from the table definition, so this lookup
                            // yields the same value for every combination.
                            tableDefinition.GetIndexSequence(TABLE_INDEX.MODULE, out isAppTypeContinuous, out moduleTypeIdxInSeq);
                            uint moduleType = indices.IdxValueList[moduleTypeIdxInSeq];
                            List<uint> instanceList = null;

                            // LSM lookups use the GetInstanceList overload without the boolean
                            // flag.
                            qsmResult = GetInstanceList(AREA.LSM, audTopology.TopologyId, moduleType, out instanceList);

                            if (qsmResult == QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND)
                                return qsmResult;

                            foreach (uint topoInst in instanceList)
                            {

                                uint[] newIdx = new uint[indices.IdxValueList.Count + 1];
                                uint[] array = new uint[indices.IdxValueList.Count];
                                indices.IdxValueList.CopyTo(array, 0);
                                Array.Copy(array, 0, newIdx, 0, indices.IdxValueList.Count);
                                newIdx[newIdx.Length - 1] = topoInst;
                                SecondaryIndices newIndices = new SecondaryIndices(newIdx);
                                newSecondaryIndices.Add(newIndices);
                            }
                        }
                    }
                }
                else if (tableDefinition.TableID == (uint)ADSP_QACT_TABLE_ID.ADSP_QACT_TABLE_ID_LSM_POPREMOVED)
                {
                    // Handles the LSM pop-removed table with the same steps as the LSM module
                    // table above.
                    tableDefinition.GetIndexSequence(TABLE_INDEX.LSM_APPTYPE, out isAppTypeContinuous, out appTypeIdxInSeq);

                    AudioTopologyList topoList = null;

                    VoiceTopology voiceTopology = txDevInfo.GetLSMTopology();
                    if (voiceTopology != null)
                    {
                        topoList = new AudioTopologyList();
                        topoList.Add(new AudioTopology((uint)AUDIO_ACDB_PROFILES_INDICES.ACDB_LSM_TOPOLOGY_ID_INDEX, voiceTopology.TopologyId));
                    }
                    else
                    {
                        topoList = txDevInfo.GetPropertyData(ACDBV3DevicePropertyPIDS.LSM_TOPID_V2) as AudioTopologyList;
                    }

                    int moduleTypeIdxInSeq = 0;

                    foreach (SecondaryIndices indices in oldIndices)
                    {
                        if (topoList != null)
                        {
                            uint appTypeId = indices.IdxValueList[appTypeIdxInSeq];

                            AudioTopology audTopology = topoList.GetAudioTopology(appTypeId);

                            tableDefinition.GetIndexSequence(TABLE_INDEX.MODULE, out isAppTypeContinuous, out moduleTypeIdxInSeq);
                            uint moduleType = indices.IdxValueList[moduleTypeIdxInSeq];
                            List<uint> instanceList = null;

                            qsmResult = GetInstanceList(AREA.LSM, audTopology.TopologyId, moduleType, out instanceList);

                            if (qsmResult == QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND)
                                return qsmResult;

                            foreach (uint topoInst in instanceList)
                            {

                                uint[] newIdx = new uint[indices.IdxValueList.Count + 1];
                                uint[] array = new uint[indices.IdxValueList.Count];
                                indices.IdxValueList.CopyTo(array, 0);
                                Array.Copy(array, 0, newIdx, 0, indices.IdxValueList.Count);
                                newIdx[newIdx.Length - 1] = topoInst;
                                SecondaryIndices newIndices = new SecondaryIndices(newIdx);
                                newSecondaryIndices.Add(newIndices);
                            }
                        }
                    }
                }

                else if (tableDefinition.TableID == (uint)ADSP_QACT_TABLE_ID.ADSP_QACT_TABLE_ID_MATMODULES ||
                    tableDefinition.TableID == (uint)ADSP_QACT_TABLE_ID.ADSP_QACT_TABLE_ID_MATMODULES_POPREMOVED)
                {
                    // MAT tables use one AFE topology for every combination, falling back to the
                    // V2 property when the first is absent.
                    VoiceTopology topology = txDevInfo.GetAfeTopology();
                    if (topology == null)
                    {
                        topology = txDevInfo.GetAfeTopologyV2();
                    }
                    if (topology == null)
                    {
                        // Returning here leaves the output list empty, and the caller sees an
                        // informational code rather than an error.
                        return QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED;
                    }

                    AREA Area = AREA.UNKNOWN;

                    // TX devices read the MAT_TX area, and every other direction reads MAT_RX.
                    DIRECTION deviceDir = txDevInfo.GetDirection();
                    if (deviceDir == DIRECTION.TX)
                    {
                        Area = AREA.MAT_TX;
                    }
                    else
                    {
                        Area = AREA.MAT_RX;
                    }

                    int moduleTypeIdxInSeq = 0;

                    foreach (SecondaryIndices indices in oldIndices)
                    {
                        tableDefinition.GetIndexSequence(TABLE_INDEX.MODULE, out isAppTypeContinuous, out moduleTypeIdxInSeq);
                        uint moduleType = indices.IdxValueList[moduleTypeIdxInSeq];
                        List<uint> matInstanceList = null;
                        // No app type lookup is made here, because the same AFE topology ID serves
                        // every combination.
                        qsmResult = GetInstanceList(Area, topology.TopologyId, moduleType,
                                                                                           out matInstanceList);

                        if (qsmResult == QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND)
                            return qsmResult;

                        foreach (uint topoInst in matInstanceList)
                        {
                            uint[] newIdx = new uint[indices.IdxValueList.Count + 1];
                            uint[] array = new uint[indices.IdxValueList.Count];
                            indices.IdxValueList.CopyTo(array, 0);
                            Array.Copy(array, 0, newIdx, 0, indices.IdxValueList.Count);
                            newIdx[newIdx.Length - 1] = topoInst;
                            SecondaryIndices newIndices = new SecondaryIndices(newIdx);
                            newSecondaryIndices.Add(newIndices);
                        }

                    }
                }
                else if (tableDefinition.TableID == (uint)ADSP_QACT_TABLE_ID.ADSP_QACT_TABLE_ID_VPCMMODULES ||
                    tableDefinition.TableID == (uint)ADSP_QACT_TABLE_ID.ADSP_QACT_TABLE_ID_VOICEPROCMODULES_POPREMOVED)
                {
                    bool isGainDependentTable = false;
                    // The voiceproc pop-removed table passes true as the boolean argument of
                    // GetInstanceList, and the VPCM table passes false.
                    if (tableDefinition.TableID == (uint)ADSP_QACT_TABLE_ID.ADSP_QACT_TABLE_ID_VOICEPROCMODULES_POPREMOVED)
                    {
                        isGainDependentTable = true;
                    }
                    else if (tableDefinition.TableID == (uint)ADSP_QACT_TABLE_ID.ADSP_QACT_TABLE_ID_VPCMMODULES)
                    {
                        isGainDependentTable = false;
                    }

                    int SampleRateTxIdxInSeq = 0;
                    int SampleRateRxIdxInSeq = 0;

                    tableDefinition.GetIndexSequence(TABLE_INDEX.VOICE_SAMPLERATE_TX, out isAppTypeContinuous, out SampleRateTxIdxInSeq);
                    tableDefinition.GetIndexSequence(TABLE_INDEX.VOICE_SAMPLERATE_RX, out isAppTypeContinuous, out SampleRateRxIdxInSeq);

                    // Voice tables need topologies from both the TX and RX devices. If either is
                    // missing, the method fails before any combination is produced.
                    VoiceTopology voiceTopTx = txDevInfo.GetVoiceTopology();
                    if (voiceTopTx == null)
                    {
                        return QSM_RESULT.FAILED_SET_DEVDESIGNER_INFO;
                    }

                    VoiceTopology voiceTopRx = rxDevInfo.GetVoiceTopology();
                    if (voiceTopRx == null)
                    {
                        return QSM_RESULT.FAILED_SET_DEVDESIGNER_INFO;
                    }

                    int moduleTypeIdxInSeq = 0;

                    foreach (SecondaryIndices indices in oldIndices)
                    {
                        tableDefinition.GetIndexSequence(TABLE_INDEX.MODULE, out isAppTypeContinuous, out moduleTypeIdxInSeq);
                        uint moduleType = indices.IdxValueList[moduleTypeIdxInSeq];

                        List<uint> instanceListTx = null;
                        List<uint> instanceListRx = null;
                        tableDefinition.GetIndexSequence(TABLE_INDEX.MODULE, out isAppTypeContinuous, out moduleTypeIdxInSeq);

                        // Both instance lists are fetched for each combination whatever
                        // directionMask says, so a missing topology on either side aborts even
                        // when that side's instances would not be emitted.
                        qsmResult = GetInstanceList(AREA.VOICE_COPP_TX, voiceTopTx.TopologyId,
                                                                                    moduleType, isGainDependentTable, out instanceListTx);
                        if (qsmResult == QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND)
                            return qsmResult;

                        qsmResult = GetInstanceList(AREA.VOICE_COPP_RX, voiceTopRx.TopologyId,
                                                                                    moduleType, isGainDependentTable, out instanceListRx);
                        if (qsmResult == QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND)
                            return qsmResult;

                        // A mask of RX emits only RX instances and a mask of TX emits only TX
                        // instances. Any other mask emits both, TX first. Example: TX {1}, RX {1,
                        // 2} with both directions on [5] gives [5, 1], [5, 1], [5, 2], so
                        // duplicates can occur.
                        if (directionMask != DIRECTION.RX)
                        {
                            foreach (uint topoInst in instanceListTx)
                            {
                                uint[] newIdx = new uint[indices.IdxValueList.Count + 1];
                                uint[] array = new uint[indices.IdxValueList.Count];
                                indices.IdxValueList.CopyTo(array, 0);
                                Array.Copy(array, 0, newIdx, 0, indices.IdxValueList.Count);
                                newIdx[newIdx.Length - 1] = topoInst;
                                SecondaryIndices newIndices = new SecondaryIndices(newIdx);
                                newSecondaryIndices.Add(newIndices);
                            }
                        }

                        if (directionMask != DIRECTION.TX)
                        {
                            foreach (uint topoInst in instanceListRx)
                            {
                                uint[] newIdx = new uint[indices.IdxValueList.Count + 1];
                                uint[] array = new uint[indices.IdxValueList.Count];
                                indices.IdxValueList.CopyTo(array, 0);
                                Array.Copy(array, 0, newIdx, 0, indices.IdxValueList.Count);
                                newIdx[newIdx.Length - 1] = topoInst;
                                SecondaryIndices newIndices = new SecondaryIndices(newIdx);
                                newSecondaryIndices.Add(newIndices);
                            }
                        }
                    }
                }
                else
                {
                    // Tables without instance data still gain a position so that every table's
                    // combinations keep the same length, with 0 appended. Example: [5] becomes [5,
                    // 0], and the number of combinations is unchanged.
                    foreach (SecondaryIndices indices in oldIndices)
                    {
                        uint[] newIdx = new uint[indices.IdxValueList.Count + 1];
                        uint[] array = new uint[indices.IdxValueList.Count];
                        indices.IdxValueList.CopyTo(array, 0);
                        Array.Copy(array, 0, newIdx, 0, indices.IdxValueList.Count);
                        newIdx[newIdx.Length - 1] = 0;
                        SecondaryIndices newIndices = new SecondaryIndices(newIdx);
                        newSecondaryIndices.Add(newIndices);
                    }
                }
            }

            catch (Exception)
            {
                // Any exception from the branches becomes ERROR_UNKNOWN, for example an index
                // position beyond a combination's length. Entries already added to
                // newSecondaryIndices are kept.
                qsmResult = QSM_RESULT.ERROR_UNKNOWN;
            }

            return qsmResult;
        }

        /// <summary>
        /// Appends LSM app type IDs, taken from the single LSM topology or else the LSM_TOPID_V2
        /// property list. There is no try/catch here, and the direct cast below throws if the
        /// property holds another type.
        /// </summary>
        private QSM_RESULT AddLSMAppTypeToCombinations(IACDBFileManager acdbFileManger, DeviceProperties txDevInfo, DeviceProperties rxDevInfo,
            TableDefinition tableDefinition, ref List<SecondaryIndices> oldIndices,
            out List<SecondaryIndices> newSecondaryIndices)
        {
            newSecondaryIndices = new List<SecondaryIndices>();

            VoiceTopology voiceTopology = txDevInfo.GetLSMTopology();

            AudioTopologyList topoList = null;

            if (voiceTopology == null)
                topoList = (AudioTopologyList)(txDevInfo.GetPropertyData(ACDBV3DevicePropertyPIDS.LSM_TOPID_V2));
            else
            {
                topoList = new AudioTopologyList();
                topoList.Add(
                                new AudioTopology((uint)AUDIO_ACDB_PROFILES_INDICES.ACDB_LSM_TOPOLOGY_ID_INDEX, voiceTopology.TopologyId)
                            );
            }

            // Because && binds tighter than ||, this returns for a null list or a non-null empty
            // list, and the output stays empty in both cases.
            if (topoList != null && topoList.AudioTopologies.Count == 0 || topoList == null)
                return QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED;


            if (topoList != null)
            {
                // With no prior combinations, each topology starts its own one-element
                // combination. Example: app types 10 and 20 give [10] and [20].
                if (oldIndices.Count == 0)
                {
                    foreach (AudioTopology topology in topoList)
                    {
                        SecondaryIndices newIndices = new SecondaryIndices(new uint[] { topology.AppTypeId });
                        newSecondaryIndices.Add(newIndices);
                    }
                }
                else
                {
                    // Builds the cross product with old combinations in the outer loop. Example:
                    // old [1] and [2] with app types {10, 20} give [1, 10], [1, 20], [2, 10], [2,
                    // 20].
                    foreach (SecondaryIndices indices in oldIndices)
                    {
                        foreach (AudioTopology topology in topoList)
                        {
                            uint[] newIdx = new uint[indices.IdxValueList.Count + 1];
                            uint[] array = new uint[indices.IdxValueList.Count];
                            indices.IdxValueList.CopyTo(array, 0);
                            Array.Copy(array, 0, newIdx, 0, indices.IdxValueList.Count);
                            newIdx[newIdx.Length - 1] = topology.AppTypeId;
                            SecondaryIndices newIndices = new SecondaryIndices(newIdx);
                            newSecondaryIndices.Add(newIndices);
                        }
                    }
                }
            }
            return QSM_RESULT.SUCCESS;
        }
    }
}
