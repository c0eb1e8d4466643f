/*
 * Reads and writes delta calibration data for the workspace. GetAcdbDeltaFileData parses a delta
 * file only when its base name matches a loaded ACDB file. SetAcdbDeltaFileData turns each parsed
 * entry's raw ids into named indices (via GetIndicesList) and passes them with the payload to
 * SetCalData. The private Set...TBLs helpers write one payload into an ACDBDeltaFileManager,
 * expanding voice entries over every vocoder combination. They pick the write call by file format:
 * 1.0 gets a flat index list ending in module, instance and param, and any other version passes
 * module and param ids separately. m_DefinitionsManager and m_ACDBFileManagerMap are the shared
 * state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ResourcesLibrary;
using System.ComponentModel.Composition;

using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;


namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS
{
    internal partial class WorkspaceFileManager : IWorkspaceFileManager, IDisposable
    {
        /// <summary>
        /// Writes one voice-table payload into the delta manager for every CVD combination that the
        /// vocoder library derives from the network, vocoder and bandwidth indices. Only tables 24,
        /// 47, 23 and 46 are written; for any other table id, for a moduleId absent from the
        /// module-type map, or when GetCoppCvdIDs returns false, nothing is written.
        /// </summary>
        private void SetACDBDeltaDataForVoiceTBLs(IACDBVersionInfo acdbFileVersion, ACDBDeltaFileManager acdbDeltaManager, ParamTableInfo tableInfo, Indices indicesList, byte[] payLoad, uint moduleId, uint paramId, PrimaryIndices PrimaryIndicesData)
        {
            Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> vocoderModuleTypeForCurrPrimaryIndices;
            // Maps module ids to their vocoder direction for the current primary indices; the loop
            // below keys on moduleId to choose the direction passed to GetCoppCvdIDs.
            GetVocoderModuleTypeForPrimaryIndices(PrimaryIndicesData, out vocoderModuleTypeForCurrPrimaryIndices);

            VocoderLib vocoderLib;
            m_DefinitionsManager.GetVocoderLib(acdbFileVersion, out vocoderLib);

            // Positional lookup key for GetCoppCvdIDs: [0] network, [1] vocoder class, [2] voice
            // bandwidth, [3] vocoder, [4] BWE. A missing index stays 0, so with only NETWORK=3
            // present the key is {3,0,0,0,0}.
            uint[] NetId_VC_BW_BT = { 0, 0, 0, 0, 0 };
            if (indicesList.IndicesList.ContainsKey(TABLE_INDEX.NETWORK))
            {
                NetId_VC_BW_BT[0] = indicesList.IndicesList[TABLE_INDEX.NETWORK];
            }
            if (indicesList.IndicesList.ContainsKey(TABLE_INDEX.VOCODER_CLASS))
            {
                NetId_VC_BW_BT[1] = indicesList.IndicesList[TABLE_INDEX.VOCODER_CLASS];
            }
            if (indicesList.IndicesList.ContainsKey(TABLE_INDEX.VOICE_BANDWIDTH))
            {
                NetId_VC_BW_BT[2] = indicesList.IndicesList[TABLE_INDEX.VOICE_BANDWIDTH];
            }
            if (indicesList.IndicesList.ContainsKey(TABLE_INDEX.VOCODER))
            {
                NetId_VC_BW_BT[3] = indicesList.IndicesList[TABLE_INDEX.VOCODER];
            }
            if (indicesList.IndicesList.ContainsKey(TABLE_INDEX.BWE))
            {
                NetId_VC_BW_BT[4] = indicesList.IndicesList[TABLE_INDEX.BWE];
            }

            List<CVDCombination> combinationsList = null;
            // Dictionary keys are unique, so at most one entry matches moduleId and this loop acts
            // as a lookup of its direction.
            foreach (KeyValuePair<uint, VOCODER_MODULE_TYPE_DIRECTION> entry in vocoderModuleTypeForCurrPrimaryIndices)
            {
                if (entry.Key == moduleId)
                {
                    bool result = vocoderLib.GetCoppCvdIDs(tableInfo.TableID, NetId_VC_BW_BT, entry.Value, out combinationsList);

                    if (result)
                    {
                        // Tables 24 and 47 key each row on device pair and sample rates followed
                        // by the combination's own index list; tables 23 and 46 build the key
                        // field by field below.
                        if ((tableInfo.TableID == 24) ||
                            (tableInfo.TableID == 47))
                        {
                            foreach (CVDCombination combination in combinationsList)
                            {
                                // A fresh list per combination, so each combination produces its
                                // own complete key and its own write of the same payload.
                                List<uint> cvdIndices = new List<uint>();
                                cvdIndices.Add(indicesList.IndicesList[TABLE_INDEX.DEVICE_TX]);
                                cvdIndices.Add(indicesList.IndicesList[TABLE_INDEX.DEVICE_RX]);
                                cvdIndices.Add(indicesList.IndicesList[TABLE_INDEX.SAMPLERATE_TX]);
                                cvdIndices.Add(indicesList.IndicesList[TABLE_INDEX.SAMPLERATE_RX]);
                                cvdIndices.AddRange(combination.IndicesList);

                                // Only format 1.0 carries module, instance and param inside the
                                // key array; other versions pass moduleId and paramId as separate
                                // arguments instead.
                                if (acdbDeltaManager.m_FileMajor == 1 && acdbDeltaManager.m_FileMinor == 0)
                                {
                                    cvdIndices.Add(indicesList.IndicesList[TABLE_INDEX.MODULE]);
                                    cvdIndices.Add(indicesList.IndicesList[TABLE_INDEX.INSTANCE]);
                                    cvdIndices.Add(indicesList.IndicesList[TABLE_INDEX.PARAM]);

                                    acdbDeltaManager.SetAcdbDeltaData(tableInfo.TableID, cvdIndices.ToArray(), payLoad);
                                }
                                else
                                {
                                    acdbDeltaManager.SetAcdbDeltaDataWithModuleParam(tableInfo.TableID, cvdIndices.ToArray(), moduleId, paramId, payLoad);
                                }
                            }

                            // Stops scanning once the matching module has been written.
                            break;
                        }
                        else if (  (tableInfo.TableID == 23) ||
                                   (tableInfo.TableID == 46) )
                        {
                            foreach (CVDCombination combination in combinationsList)
                            {
                                // Key order for tables 23/46: device TX, device RX, VFSID,
                                // network, TX and RX vocoder sample rate, volume step, TX and RX
                                // vocoder mode, vocoder type, feature. The order must match the
                                // table layout because the delta manager takes the array
                                // positionally.
                                List<uint> cvdIndices = new List<uint>();
                                cvdIndices.Add(indicesList.IndicesList[TABLE_INDEX.DEVICE_TX]);
                                cvdIndices.Add(indicesList.IndicesList[TABLE_INDEX.DEVICE_RX]);
                                cvdIndices.Add(indicesList.IndicesList[TABLE_INDEX.VFSID]);
                                cvdIndices.Add(combination.NWID);
                                cvdIndices.Add(combination.TX_VOC_SR_ID);
                                cvdIndices.Add(combination.RX_VOC_SR_ID);
                                cvdIndices.Add(indicesList.IndicesList[TABLE_INDEX.VOC_VOL_STEP]);
                                cvdIndices.Add(combination.TX_VOCODER_MODE_ID);
                                cvdIndices.Add(combination.RX_VOCODER_MODE_ID);
                                cvdIndices.Add(combination.VOCODER_TYPE_ID);
                                cvdIndices.Add(combination.FEATURE_ID);

                                if (acdbDeltaManager.m_FileMajor == 1 && acdbDeltaManager.m_FileMinor == 0)
                                {
                                    cvdIndices.Add(indicesList.IndicesList[TABLE_INDEX.MODULE]);
                                    cvdIndices.Add(indicesList.IndicesList[TABLE_INDEX.INSTANCE]);
                                    cvdIndices.Add(indicesList.IndicesList[TABLE_INDEX.PARAM]);

                                    acdbDeltaManager.SetAcdbDeltaData(tableInfo.TableID, cvdIndices.ToArray(), payLoad);
                                }
                                else
                                {
                                    acdbDeltaManager.SetAcdbDeltaDataWithModuleParam(tableInfo.TableID, cvdIndices.ToArray(), moduleId, paramId, payLoad);
                                }
                            }

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes an audio-table payload using the table definition's own index ordering, with no
        /// vocoder expansion.
        /// </summary>
        private static void SetAcdbDeltaDataV2ForAudioTBLs(ACDBDeltaFileManager acdbDeltaManager, DeltaParamTableInfo tableInfo, TableDefinition tableDefinition, Indices indicesList, byte[] payLoad, uint moduleId, uint paramId)
        {
            uint[] Ids;
            // Ids comes back ordered by the table's sequence, which is the positional layout the
            // delta manager expects.
            tableDefinition.GetIndicesInTableSequenceOrder(indicesList.IndicesList, out Ids);

            // Format 1.0 takes the whole ordered id array as the key.
            if (acdbDeltaManager.m_FileMajor == 1 && acdbDeltaManager.m_FileMinor == 0)
            {
                acdbDeltaManager.SetAcdbDeltaData(tableInfo.TableID, Ids, payLoad);
            }
            else
            {
                // For other formats the last two ordered ids are dropped and moduleId/paramId are
                // passed separately. With Ids of length 5 the loop keeps indexes 0–2. With fewer
                // than two ids the bound is negative and the list stays empty.
                List<uint> propDataIndices = new List<uint>();
                for (int index = 0; index < Ids.Count() - 2; index++)
                {
                    propDataIndices.Add(Ids[index]);
                }

                acdbDeltaManager.SetAcdbDeltaDataWithModuleParam(tableInfo.TableID, propDataIndices.ToArray(), moduleId, paramId, payLoad);
            }
        }

        /// <summary>
        /// Writes a voice-stream payload only for the five module ids listed in supportedModuleMap.
        /// Any other moduleId writes nothing and reports nothing.
        /// </summary>
        private void SetAcdbDeltaDataV2ForVoiceStreamTBLs(IACDBVersionInfo acdbFileVersion, ACDBDeltaFileManager acdbDeltaManager, DeltaParamTableInfo tableInfo, Indices indicesList, byte[] payLoad, uint moduleId, uint paramId)
        {
            // Maps each supported module id to the direction string given to
            // getStreamTableIndices; the ids are used as they stand.
            Dictionary<uint, string> supportedModuleMap = new Dictionary<uint, string>()
            {
                { 69347, "RX" },
                { 69356, "RX" },
                { 69387, "RX" },
                { 69395, "TX" },
                { 69397, "TX" }
            };

            VocoderLib vocoderLib;
            m_DefinitionsManager.GetVocoderLib(acdbFileVersion, out vocoderLib);

            // Lookup key for stream indices: [0] network, [1] voice bandwidth, each 0 when absent
            // from the indices.
            uint[] NETWORK_ID_VOICE_BANDWIDTH = { 0, 0};
            if (indicesList.IndicesList.ContainsKey(TABLE_INDEX.NETWORK))
            {
                NETWORK_ID_VOICE_BANDWIDTH[0] = indicesList.IndicesList[TABLE_INDEX.NETWORK];
            }
            if (indicesList.IndicesList.ContainsKey(TABLE_INDEX.VOICE_BANDWIDTH))
            {
                NETWORK_ID_VOICE_BANDWIDTH[1] = indicesList.IndicesList[TABLE_INDEX.VOICE_BANDWIDTH];
            }

            foreach (KeyValuePair<uint, string> entry in supportedModuleMap)
            {
                if (entry.Key == moduleId)
                {
                    List<uint> streamIndices = new List<uint>();

                    uint[] tableIndices = vocoderLib.getStreamTableIndices(NETWORK_ID_VOICE_BANDWIDTH, entry.Value);

                    // Format 1.0 appends module, instance and param to the stream indices; other
                    // formats send the stream indices alone with moduleId and paramId as separate
                    // arguments.
                    if (acdbDeltaManager.m_FileMajor == 1 && acdbDeltaManager.m_FileMinor == 0)
                    {
                        streamIndices.AddRange(tableIndices);
                        streamIndices.Add(indicesList.IndicesList[TABLE_INDEX.MODULE]);
                        streamIndices.Add(indicesList.IndicesList[TABLE_INDEX.INSTANCE]);
                        streamIndices.Add(indicesList.IndicesList[TABLE_INDEX.PARAM]);

                        acdbDeltaManager.SetAcdbDeltaData(tableInfo.TableID, streamIndices.ToArray(), payLoad);
                    }
                    else
                    {
                        acdbDeltaManager.SetAcdbDeltaDataWithModuleParam(tableInfo.TableID, tableIndices, moduleId, paramId, payLoad);
                    }
                    // A moduleId matches at most one key, so the scan ends after the first write.
                    break;
                }
            }
        }

        /// <summary>
        /// Same expansion as SetACDBDeltaDataForVoiceTBLs, but typed for DeltaParamTableInfo.
        /// Combinations come from GetCoppCvdIDs, only tables 24/47 and 23/46 are written, and
        /// nothing is written when the module is absent or the lookup returns false.
        /// </summary>
        private void SetACDBDeltaDataV2ForVoiceTBLs(IACDBVersionInfo acdbFileVersion,ACDBDeltaFileManager acdbDeltaManager, DeltaParamTableInfo tableInfo, Indices indicesList, byte[] payLoad, uint moduleId, uint paramId, PrimaryIndices PrimaryIndicesData)
        {
            Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> vocoderModuleTypeForCurrPrimaryIndices;
            GetVocoderModuleTypeForPrimaryIndices(PrimaryIndicesData, out vocoderModuleTypeForCurrPrimaryIndices);

            VocoderLib vocoderLib;
            m_DefinitionsManager.GetVocoderLib(acdbFileVersion, out vocoderLib);

            // Same five-slot key as the other voice method: network, vocoder class, voice
            // bandwidth, vocoder, BWE, each defaulting to 0.
            uint[] NetId_VC_BW_BT = { 0, 0, 0, 0, 0 };
            if (indicesList.IndicesList.ContainsKey(TABLE_INDEX.NETWORK))
            {
                NetId_VC_BW_BT[0] = indicesList.IndicesList[TABLE_INDEX.NETWORK];
            }
            if (indicesList.IndicesList.ContainsKey(TABLE_INDEX.VOCODER_CLASS))
            {
                NetId_VC_BW_BT[1] = indicesList.IndicesList[TABLE_INDEX.VOCODER_CLASS];
            }
            if (indicesList.IndicesList.ContainsKey(TABLE_INDEX.VOICE_BANDWIDTH))
            {
                NetId_VC_BW_BT[2] = indicesList.IndicesList[TABLE_INDEX.VOICE_BANDWIDTH];
            }
            if (indicesList.IndicesList.ContainsKey(TABLE_INDEX.VOCODER))
            {
                NetId_VC_BW_BT[3] = indicesList.IndicesList[TABLE_INDEX.VOCODER];
            }
            if (indicesList.IndicesList.ContainsKey(TABLE_INDEX.BWE))
            {
                NetId_VC_BW_BT[4] = indicesList.IndicesList[TABLE_INDEX.BWE];
            }

            List<CVDCombination> combinationsList = null;
            foreach (KeyValuePair<uint, VOCODER_MODULE_TYPE_DIRECTION> entry in vocoderModuleTypeForCurrPrimaryIndices)
            {
                if (entry.Key == moduleId)
                {
                    bool result = vocoderLib.GetCoppCvdIDs(tableInfo.TableID, NetId_VC_BW_BT, entry.Value, out combinationsList);

                    if (result)
                    {
                        if ((tableInfo.TableID == 24) ||
                            (tableInfo.TableID == 47))
                        {
                            foreach (CVDCombination combination in combinationsList)
                            {
                                List<uint> cvdIndices = new List<uint>();
                                cvdIndices.Add(indicesList.IndicesList[TABLE_INDEX.DEVICE_TX]);
                                cvdIndices.Add(indicesList.IndicesList[TABLE_INDEX.DEVICE_RX]);
                                cvdIndices.Add(indicesList.IndicesList[TABLE_INDEX.SAMPLERATE_TX]);
                                cvdIndices.Add(indicesList.IndicesList[TABLE_INDEX.SAMPLERATE_RX]);
                                cvdIndices.AddRange(combination.IndicesList);

                                if (acdbDeltaManager.m_FileMajor == 1 && acdbDeltaManager.m_FileMinor == 0)
                                {
                                    cvdIndices.Add(indicesList.IndicesList[TABLE_INDEX.MODULE]);
                                    cvdIndices.Add(indicesList.IndicesList[TABLE_INDEX.INSTANCE]);
                                    cvdIndices.Add(indicesList.IndicesList[TABLE_INDEX.PARAM]);

                                    acdbDeltaManager.SetAcdbDeltaData(tableInfo.TableID, cvdIndices.ToArray(), payLoad);
                                }
                                else
                                {
                                    acdbDeltaManager.SetAcdbDeltaDataWithModuleParam(tableInfo.TableID, cvdIndices.ToArray(), moduleId, paramId, payLoad);
                                }

                            }

                            break;
                        }
                        else if ((tableInfo.TableID == 23) ||
                                   (tableInfo.TableID == 46) )
                        {
                            // Per-field key for tables 23/46, in the same order as the non-V2
                            // method; keep both in step if the layout changes.
                            foreach (CVDCombination combination in combinationsList)
                            {
                                List<uint> cvdIndices = new List<uint>();
                                cvdIndices.Add(indicesList.IndicesList[TABLE_INDEX.DEVICE_TX]);
                                cvdIndices.Add(indicesList.IndicesList[TABLE_INDEX.DEVICE_RX]);
                                cvdIndices.Add(indicesList.IndicesList[TABLE_INDEX.VFSID]);
                                cvdIndices.Add(combination.NWID);
                                cvdIndices.Add(combination.TX_VOC_SR_ID);
                                cvdIndices.Add(combination.RX_VOC_SR_ID);
                                cvdIndices.Add(indicesList.IndicesList[TABLE_INDEX.VOC_VOL_STEP]);
                                cvdIndices.Add(combination.TX_VOCODER_MODE_ID);
                                cvdIndices.Add(combination.RX_VOCODER_MODE_ID);
                                cvdIndices.Add(combination.VOCODER_TYPE_ID);
                                cvdIndices.Add(combination.FEATURE_ID);

                                if (acdbDeltaManager.m_FileMajor == 1 && acdbDeltaManager.m_FileMinor == 0)
                                {
                                    cvdIndices.Add(indicesList.IndicesList[TABLE_INDEX.MODULE]);
                                    cvdIndices.Add(indicesList.IndicesList[TABLE_INDEX.INSTANCE]);
                                    cvdIndices.Add(indicesList.IndicesList[TABLE_INDEX.PARAM]);

                                    acdbDeltaManager.SetAcdbDeltaData(tableInfo.TableID, cvdIndices.ToArray(), payLoad);
                                }
                                else
                                {
                                    acdbDeltaManager.SetAcdbDeltaDataWithModuleParam(tableInfo.TableID, cvdIndices.ToArray(), moduleId, paramId, payLoad);
                                }
                            }

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds named indices from a delta entry's flat raw id array. Vocoder tables (24, 23,
        /// 25, 47, 46, 45) go through the chunk mapping profile, and every other table maps ids by
        /// position from the table definition. Returns null for a vocoder table whose
        /// secondary-index lookup does not succeed.
        /// </summary>
        private Indices GetIndicesList(FileData_1_0 data, TableDefinition tableDefinition)
        {
            Indices indices = null;

            if (data.TableId == 24 ||
                data.TableId == 23 ||
                data.TableId == 25 ||
                data.TableId == 47 ||
                data.TableId == 46 ||
                data.TableId == 45
                )
            {
                // For vocoder tables the raw ids cannot be read positionally alone; the chunk
                // mapping profile splits them into primary and secondary parts.
                ACDBTableChunkMappingDef acdbTableChunkMappingDef = ACDBChunkTableMappingDefUtility.GetTableChunkMappingProfile(tableDefinition.TableID);

                PrimaryIndices PrimaryIndicesData = acdbTableChunkMappingDef.GetPrimaryIndicesFromRawIds(tableDefinition, data.Indices);
                SecondaryIndices secIndices;

                QSMResult secAcceptionResult = GetSecondaryIndicesFromRawIds(tableDefinition, data.Indices, PrimaryIndicesData, acdbTableChunkMappingDef, out secIndices);

                // Only a successful secondary lookup produces indices; otherwise indices stays
                // null and that null is what the caller receives.
                if (secAcceptionResult.Code == QSM_RESULT.SUCCESS)
                {
                    tableDefinition.MergePrimaryAndSecondaryToIndices(PrimaryIndicesData, secIndices, out indices);
                }
            }
            else
            {
                // Non-vocoder tables: each index type records its Sequence, its position in the
                // raw array.
                List<TABLE_INDEX_INFO> primaryIndicesList = tableDefinition.PrimaryIndicesType;
                List<TABLE_INDEX_INFO> secondaryIndicesList = tableDefinition.SecondaryIndicesType;

                Dictionary<TABLE_INDEX, uint> indicesDictionary = new Dictionary<TABLE_INDEX, uint>();

                foreach (TABLE_INDEX_INFO primaryIndex in primaryIndicesList)
                {
                    // Example: a primary DEVICE_TX at Sequence 0 with data.Indices {5, 7} maps
                    // DEVICE_TX to 5. Dictionary.Add throws if two index infos share a TableIndex,
                    // and the array read throws if a Sequence is past the end of data.Indices.
                    indicesDictionary.Add(primaryIndex.TableIndex, data.Indices[(int)primaryIndex.Sequence]);
                }

                foreach (TABLE_INDEX_INFO secondaryIndex in secondaryIndicesList)
                {
                    indicesDictionary.Add(secondaryIndex.TableIndex, data.Indices[(int)secondaryIndex.Sequence]);
                }

                indices = new Indices(indicesDictionary);
            }

            return indices;
        }


        #region Public Methods

        /// <summary>
        /// Used to get the acdbdeltafile data set from a any file location.
        /// </summary>
        /// <param name="acdbDeltaFile">the acdbDelta file path</param>
        /// <param name="fileData">the list containing the data from acdbdelta file.</param>
        /// <returns>the result if command is successfull or not</returns>
        public QSMResult GetAcdbDeltaFileData(string acdbDeltaFile, out List<FileData_1_0> fileData)
        {
            QSMResult result = new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS, "Parsed delta files successfully");
            fileData = null;

            // Comparison uses base names without the last extension, so "a.x" and "a.y" match. The
            // == comparison is ordinal and case-sensitive.
            string deltafilename = Path.GetFileNameWithoutExtension(acdbDeltaFile);

            // One delta manager is created per call; it is only used when a matching ACDB file is
            // found.
            ACDBDeltaFileManager manager = new ACDBDeltaFileManager();
            foreach (IACDBFileManager ACDBFileManager in m_ACDBFileManagerMap.Values)
            {
                string oldfilename = Path.GetFileNameWithoutExtension(ACDBFileManager.FileInfo.FilePath);
                if (oldfilename == deltafilename)
                {
                    // The matching file's path is only used for the name check; parsing reads
                    // acdbDeltaFile itself.
                    result = manager.ParseAcdbDeltaDataFile(acdbDeltaFile, out fileData);

                    break;
                }
            }

            // With no name match the result is still the initial success value while fileData
            // stays null, so callers must check fileData as well as the code.
            return result;
        }

        /// <summary>
        /// Used to send the acdbdeltafile data set to the ACDB to create an new CAL file.
        /// </summary>
        /// <param name="fileData">the list containing the data from acdbdelta file.</param>
        /// <returns>successful only if all the data has been set correctly.</returns>
        public QSMResult SetAcdbDeltaFileData(List<FileData_1_0> fileData)
        {
            // This default result is returned unchanged for an empty list. fileData must not be
            // null, or the foreach throws.
            QSMResult result = new QSMResult();

            foreach (FileData_1_0 data in fileData)
            {
                TableDefinition tableDefinition;
                // Entries whose table has no definition are skipped without affecting the result.
                if (m_DefinitionsManager.GetTableDefinition(data.TableId, out tableDefinition) == QSM_RESULT.SUCCESS)
                {
                    // For vocoder tables this may be null when the secondary lookup failed; it is
                    // passed on to SetCalData as is.
                    Indices indices = GetIndicesList(data, tableDefinition);

                    result = SetCalData(data.TableId, indices, data.PayLoad, false);
                    // Stops at the first failure. Entries already set earlier in the list are not
                    // undone here.
                    if (result.Code != QSM_RESULT.SUCCESS)
                    {
                        result.LogError(result.Code, "Failed to set acdbdelta data");

                        return result;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Resolves the ACDB version (global file for tables 25/45, otherwise the file for the
        /// device in rawIds[0]), then the vocoder library for that version. It then asks the chunk
        /// mapping to fill secIdx from the raw ids; secIdx stays null if that step leaves it unset.
        /// </summary>
        public QSMResult GetSecondaryIndicesFromRawIds(TableDefinition tableDefinition, uint[] rawIds, PrimaryIndices primaryIdx, ACDBTableChunkMappingDef tblChunkMap, out SecondaryIndices secIdx)
        {
            QSMResult result = new QSMResult();
            secIdx = null;

            IACDBVersionInfo version;
            // Tables 25 and 45 live in the global file, so no device id is needed; other tables
            // take their version from the device id in the first raw id.
            if (tableDefinition.TableID == 25 || tableDefinition.TableID == 45)
            {
                 result = GetACDBFileVersionForGlobalFile(
                    out version);
            }
            else
            {
                    result = GetACDBFileVersionForDeviceID(rawIds[0], out version);
            }
            // A version lookup failure is returned as is, before any vocoder work.
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                return result;
            }

            VocoderLib vocoderLib;
            QSM_RESULT qsmResult = m_DefinitionsManager.GetVocoderLib(version, out vocoderLib);
            if (qsmResult != QSM_RESULT.SUCCESS)
            {
                // The failure is recorded in result, which is returned with secIdx still null.
                result.LogError(qsmResult, "Unable to get vocoder library for tblID: " + tableDefinition.TableID);
                return result;
            }

            Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> vocoderModuleTypeForCurrPrimaryIndices = null;
            DynamicVocoderLib dynamicVocoderLib = DynamicVocoderLib.GetInstance();

            // Tables 25/45 pass a null module-type map, since no primary-index direction is
            // computed for them.
            if ((tableDefinition.TableID == 25) || (tableDefinition.TableID == 45) )
            {
                tblChunkMap.GetVocoderSecondaryIndicesFromRawIds(tableDefinition, vocoderLib, dynamicVocoderLib, vocoderModuleTypeForCurrPrimaryIndices, rawIds, ref secIdx);
            }
            else
            {
                // Receives result by ref, so it can change the code this method returns; its
                // return value, if any, is not used.
                GetSecondaryIndicesList(tableDefinition.TableID, primaryIdx, ref result);

                // Supplies the per-module directions that the chunk mapping uses to pick secondary
                // vocoder indices for the other tables.
                GetVocoderModuleTypeForPrimaryIndices(primaryIdx, out vocoderModuleTypeForCurrPrimaryIndices);

                tblChunkMap.GetVocoderSecondaryIndicesFromRawIds(tableDefinition, vocoderLib, dynamicVocoderLib, vocoderModuleTypeForCurrPrimaryIndices, rawIds, ref secIdx);
            }

            return result;
        }

        #endregion //Public Methods

        // Returns the file category the table may exist in.
        FILE_CATEGORY GetFileCategoryBasedOnTableId(uint tableId)
        {
            TableDefinition tableDefn;
            QSM_RESULT tableDefnResult = m_DefinitionsManager.GetTableDefinition(tableId, out tableDefn);

            if (tableDefnResult == QSM_RESULT.SUCCESS)
            {
                return tableDefn.Category; // Table Definition file has this data.
            }

            return FILE_CATEGORY.UNKNOWN;
        }

        // Returns the ACDB File Manager for the table indice information.
        IACDBFileManager GetACDBFileManagerBasedOnIndiceInfo(FILE_CATEGORY fileCategory, uint tableId, Indices indices)
        {
            if (fileCategory == FILE_CATEGORY.WHDB || fileCategory == FILE_CATEGORY.CODEC || fileCategory == FILE_CATEGORY.GLOBAL || fileCategory == FILE_CATEGORY.AMDB)
            {
                IEnumerable<IACDBFileManager> fileManagers = m_ACDBFileManagerMap.Values;
                return fileManagers.FirstOrDefault(item => item.FileInfo.FileType == fileCategory);
            }

            return null;
        }

        /// <summary>
        /// Reports both codec and SWP-name configuration as available only when the workspace
        /// version is 7 or higher. Version 6, for example, gives false for both. The result is
        /// always success.
        /// </summary>
        public QSMResult IsSWPNameCodecConfigurable(out bool isSWPConfig, out bool isCodecConfig)
        {
            QSMResult qsmResult = new QSMResult();
            isCodecConfig = false;
            isSWPConfig = false;

            if (m_workspaceVersion >= 7)
            {
                isCodecConfig = true;
                isSWPConfig = true;
            }

            qsmResult.LogSuccess();
            return qsmResult;
        }
    }

}
