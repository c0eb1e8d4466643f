using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;

using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.SystemDefaultDataManagerNS;


using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    internal partial class QACTSessionManager :
        IACDBDataValidator,
        IModuleDiscoveryDataProcessor,
        IQACTSessionManager,
        IACDBDataProcessor,
        IAMDBDataProcessor,
        IBatchcopyDataProcessor,
        ICodecDataProcessor,
        IConversionWizardDataProcessor,
        IDefinitionsProvider,
        IDeviceDesignerDataProcessor,
        IDisposable,
        IWHSDeviceDesignerDataProcessor,
        IDiffMergeDataProcessor,
        IMetaInfoDataProcessor,
        IOpenDSPDataProcessor,
        ISystemDefaultDataProcessor,
        IWHSDataProcessor
    {
        #region IBatchcopyDataProcessor member implementaions

        public QSMResult GetPossibleTargetIndices(uint sourceID, bool includeSimilarModules, out List<BatchCopyIndices> possibleTargetIndices)
        {
            // The handler is attached only for the duration of the search so that progress from
            // the file manager is forwarded to this session's listeners. It is detached afterwards
            // so that repeated calls do not stack handlers.
            m_qwspFileManager.BatchCopyIndicesGenerationProgressEvent += new QSMDelegateBatchCopyIndicesGenerationProgress(m_qwspFileManager_BatchCopyIndicesGenerationProgressEvent);

            QSMResult result = new QSMResult();
            possibleTargetIndices = new List<BatchCopyIndices>();

            // The possible targets are filled into a new list, so the caller never receives null.
            result = GetPossibleTargetIndicesFromTableData(sourceID, includeSimilarModules, ref possibleTargetIndices);

            m_qwspFileManager.BatchCopyIndicesGenerationProgressEvent -= new QSMDelegateBatchCopyIndicesGenerationProgress(m_qwspFileManager_BatchCopyIndicesGenerationProgressEvent);

            return result;
        }

        public QSMResult BatchSet(BatchCopySourcePayload srcPayload, List<Dictionary<TABLE_INDEX, uint>> sourceIndicesList, uint sourceTopologyId, List<BatchCopyIndices> targetIndices)
        {
            QSMResult result = new QSMResult();

            bool procIDSupported = false;
            result = ProcIDSupported(out procIDSupported);

            IModuleDefinition sourceModuleDefinition = null;
            Dictionary<uint, List<IModuleDefinition>> dspMidList = null;

            // Per-processor preparation runs only when processor IDs are supported. In that case
            // an empty source index list is rejected before any target is touched.
            if (procIDSupported == true)
            {
                //find out the dsp specific under what all session defs the source pid resides
                //before we batch copy, check into session defs
                if(sourceIndicesList == null || sourceIndicesList.Count < 1)
                {
                   return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_INDICES_NOT_FOUND, "Unable to find the List of Source Indices");
                }

                //initialize the dsp_type as ADSP
                DSP_TYPE sourcedspType = DSP_TYPE.ADSP;
                ushort? procIDtype;

                //get the processor specific to the source Module ID and Instance ID
                //This is used in compressed sysdef case, it handles the same MID and IID accross  all processors 
                if (sourceTopologyId != 0 && sourceIndicesList[0].ContainsKey(TABLE_INDEX.INSTANCE) && sourceIndicesList[0].ContainsKey(TABLE_INDEX.MODULE))
                {
                    // Get the processor type based on the input given 
                    result = GetProcIDFromTopologyModuleInstanceIDs(sourceTopologyId, sourceIndicesList[0][TABLE_INDEX.MODULE], sourceIndicesList[0][TABLE_INDEX.INSTANCE], out procIDtype);

                    // Based on the procesor type get the correct module ID
                    if (result.Code == QSM_RESULT.SUCCESS)
                    {
                        if (procIDtype != null)
                        {
                            //convert the processor type to DSP type
                            sourcedspType = (DSP_TYPE)procIDtype.Value;
                        }
                    }
                }

                // The source module definition is taken from the first source index set only. If
                // the lookup finds nothing, the definition stays null and SetDataAfterParsing
                // falls back to a plain set.
                GetModuleDefinition(sourcedspType, sourceIndicesList[0][TABLE_INDEX.MODULE], out sourceModuleDefinition);



                dspMidList = new Dictionary<uint, List<IModuleDefinition>>();


                //get the list of all dsp specific definitions
                Dictionary<uint, string> dspTypeList1;
                // Failing to list the processor definitions aborts the whole batch before anything
                // is written.
                result = GetProcIDDefinitions(out dspTypeList1);
                if (result.Code != QSM_RESULT.SUCCESS)
                {
                    return result;
                }



                // This builds a map from module ID to its definitions across every available
                // processor. A module ID whose list has more than one entry marks a target that
                // needs per-processor parsing below.
                foreach (uint key in dspTypeList1.Keys)
                {
                    DSP_TYPE dspEnum = (DSP_TYPE)key;
                    bool dspAvailable;
                    // Processor types that fail the support check, or that are reported as
                    // unavailable, add nothing to the map.
                    if (IsDSPTypeSupported(dspEnum, out dspAvailable).Code == QSM_RESULT.SUCCESS)
                    {
                        //if not supported, we can skip checking
                        if (dspAvailable)
                        {
                            IList<IModuleDefinition> moduleDefinitionList;
                            if (GetDefinitionsFromSession(dspEnum, out moduleDefinitionList).Code == QSM_RESULT.SUCCESS)
                            {
                                foreach (IModuleDefinition modDefinition in moduleDefinitionList)
                                {
                                    if (!dspMidList.ContainsKey(modDefinition.ModuleId))
                                    {
                                        dspMidList.Add(modDefinition.ModuleId, new List<IModuleDefinition>());
                                    }

                                    //its a catch all code, if the same module is added in two processors, the one which would be used in sys def in wrap function would be added, had to put the condition otherwise the same module gets added and then it becomes ambigious. wrap would take care of getting the right one for wrap based case of sys def, so if it is compatible with already added module, then skip adding it, otherwise name would be appended with instance ID. in wrap cyase name has to remain same.
                                    IModuleDefinition dspMod = dspMidList[modDefinition.ModuleId].Find(item => (item.InstanceId == modDefinition.InstanceId));
                                    // Only the first definition for each module and instance pair
                                    // is kept. A later processor that declares the same pair is
                                    // ignored, so each list holds at most one entry per instance.
                                    if (dspMod == null)
                                    {
                                        dspMidList[modDefinition.ModuleId].Add(modDefinition);
                                    }

                                }
                            }
                        }
                    }

                }

            }//DSP supported


            // A single event-args object is reused for the start, each target and the completion,
            // and ProgressCurrent advances once per target. For example, five targets give
            // ProgressMax 5 and end at ProgressCurrent 5.
            BatchCopyProgressEventArgs bcpeArg = new BatchCopyProgressEventArgs();

            if (m_batchCopyProgress != null)
            {
                bcpeArg.ProgressMin = 0;
                bcpeArg.ProgressMax = targetIndices.Count;
                bcpeArg.status = BatchCopyProgressEventArgs.PROGRESS_STATUS.PROGRESS_STAT_STARTED;
                bcpeArg.ProgressText = "Performing batchcopy to local session...";
                m_batchCopyProgress.Invoke(bcpeArg);
            }

            // Sorting by table ID groups the targets so that the table definition and index
            // positions are fetched once per run of equal IDs instead of once per target.
            targetIndices.Sort(
                delegate(BatchCopyIndices a, BatchCopyIndices b)
                {
                    return a.TableID.CompareTo(b.TableID);
                }
            );

            uint currentTableID = 0;

            foreach (BatchCopyIndices tgtIndices in targetIndices)
            {
                QSM_RESULT tableSwitchResult = QSM_RESULT.ERROR_UNKNOWN;

                TableDefinition srcTableDefinition = null;

                int mIdIndex = -1;
                bool midIndexExists = false;

                int iidIndex = -1;
                bool iidIndexExists = false;
                bool iidIndexPresent = false;

                int pidIndex = -1;
                bool pidIndexExists = false;

                int volumeIndex = -1;
                bool volumeIndexExists = false;

                // Index positions are resolved only when the table ID changes from the previous
                // value. Note that the locals above are reset on every iteration.
                if (currentTableID != tgtIndices.TableID)
                {
                    //Get table definition for target table ID
                    tableSwitchResult = m_definitionsManager.GetTableDefinition(tgtIndices.TableID, out srcTableDefinition);
                    // A table that cannot be resolved is logged and its targets are skipped. The
                    // remaining targets are still processed, and the error is kept in result.
                    if (tableSwitchResult != QSM_RESULT.SUCCESS)
                    {
                        result.LogError(tableSwitchResult, String.Format("Failed to get table definition for table ID: 0x{0:X}", tgtIndices.TableID));
                        continue;
                    }

                    //Get indices sequence associated with the table
                    //Get MID index position
                    tableSwitchResult = srcTableDefinition.GetIndexSequence(TABLE_INDEX.MODULE, out midIndexExists, out mIdIndex);
                    // Module and parameter index positions are mandatory. A table without either
                    // one is skipped entirely.
                    if (tableSwitchResult == QSM_RESULT.ERROR_DATA_NOT_FOUND) //Mandatory index - must be present
                    {
                        result.LogError(tableSwitchResult, String.Format("Failed to get MID index position in table: {0} [0x{1:X}]", srcTableDefinition.TableName, tgtIndices.TableID));
                        continue;
                    }

                    //Get Instance ID index position
                    tableSwitchResult = srcTableDefinition.GetIndexSequence(TABLE_INDEX.INSTANCE, out iidIndexExists, out iidIndex);
                    if (tableSwitchResult == QSM_RESULT.SUCCESS)
                    {
                        iidIndexPresent = true;
                    }

                    //Get PID index position
                    tableSwitchResult = srcTableDefinition.GetIndexSequence(TABLE_INDEX.PARAM, out pidIndexExists, out pidIndex);
                    if (tableSwitchResult == QSM_RESULT.ERROR_DATA_NOT_FOUND) //Mandatory index - must be present
                    {
                        result.LogError(tableSwitchResult, String.Format("Failed to get PID index position in table: {0} [0x{1:X}]", srcTableDefinition.TableName, tgtIndices.TableID));
                        continue;
                    }

                    //Set index for volume step if applicable
                    if (srcPayload.IsVolumeModule)
                    {
                        //Get VolumeStep index position
                        tableSwitchResult = srcTableDefinition.GetIndexSequence(TABLE_INDEX.AUD_VOL_STEP, out volumeIndexExists, out volumeIndex);
                        // Volume modules are keyed by the audio volume step first, then by the
                        // voice volume step. The table is skipped only if both are absent.
                        if (tableSwitchResult == QSM_RESULT.ERROR_DATA_NOT_FOUND)
                        {
                            tableSwitchResult = srcTableDefinition.GetIndexSequence(TABLE_INDEX.VOC_VOL_STEP, out volumeIndexExists, out volumeIndex);
                            if (tableSwitchResult == QSM_RESULT.ERROR_DATA_NOT_FOUND) //Mandatory index - must be present
                            {
                                result.LogError(tableSwitchResult, String.Format("Failed to get AUD_VOL_STEP/VOC_VOL_STEP index position in table: {0} [0x{1:X}]", srcTableDefinition.TableName, tgtIndices.TableID));
                                continue;
                            }
                        }
                    }
                }//Set table indices

                // uint.MaxValue is the "not found" value. It does not match any payload map key
                // unless the index is later filled from the primary or secondary indices.
                uint midToUse = uint.MaxValue;
                uint pidToUse = uint.MaxValue;
                uint vStepToUse = uint.MaxValue;


                // A flag of true means the index is part of the primary key and is fixed for the
                // whole target. A flag of false means the value is read from each secondary index
                // set in the loop below.
                if (midIndexExists)
                {
                    midToUse = tgtIndices.PrimiaryIdx.IdxValueList[mIdIndex];
                }

                if (iidIndexPresent)
                {
                    if (iidIndexExists)
                    {
                        uint primaryIidToUse = tgtIndices.PrimiaryIdx.IdxValueList[iidIndex];
                    }
                }

                if (pidIndexExists)
                {
                    pidToUse = tgtIndices.PrimiaryIdx.IdxValueList[pidIndex];
                }

                if (srcPayload.IsVolumeModule)
                {
                    if (volumeIndexExists)
                    {
                        vStepToUse = tgtIndices.PrimiaryIdx.IdxValueList[volumeIndex];
                    }
                }

                // Each secondary index set is a separate table entry, and each one is written with
                // the source payload selected by its own parameter ID and volume step.
                foreach (SecondaryIndices sIdx in tgtIndices.secondaryIndices)
                {
                    if (!midIndexExists)
                    {
                        midToUse = sIdx.IdxValueList[mIdIndex];
                    }

                    if (iidIndexPresent && !iidIndexExists)
                    {
                        uint iidToUse = sIdx.IdxValueList[iidIndex];
                    }

                    if (!pidIndexExists)
                    {
                        pidToUse = sIdx.IdxValueList[pidIndex];
                    }

                    if (srcPayload.IsVolumeModule)
                    {
                        if (!volumeIndexExists)
                        {
                            vStepToUse = sIdx.IdxValueList[volumeIndex];
                        }

                        //Before we set the param data, check source Parameters list to see 
                        //if the PID exists in the DAT file
                        //Note: This check is done to avoid setting/defaulting/compressing the parameter
                        //if they are not readable
                        if (srcPayload.SourcePID_VolumeStep_PayLoadMap.ContainsKey(pidToUse) 
                              && srcPayload.SourcePID_VolumeStep_PayLoadMap[pidToUse].ContainsKey(vStepToUse)) 
                        {
                            // The plain SetData is used when processor IDs are not supported, when
                            // the table has no instance index, or when exactly one definition is
                            // known for this module ID. Any other case, including a module ID
                            // missing from dspMidList, goes through the per-processor parsing
                            // path.
                            if (procIDSupported == false || iidIndexPresent == false || (dspMidList.ContainsKey(midToUse) && dspMidList[midToUse].Count == 1))
                            {
                                // result is overwritten on each set, so an earlier logged error
                                // can be replaced by a later success.
                                result = SetData(srcTableDefinition.TableID, tgtIndices.PrimiaryIdx, sIdx, srcPayload.SourcePID_VolumeStep_PayLoadMap[pidToUse][vStepToUse]);
                            }
                            else
                            {
                            //this is new method to fix TCS based sys dev wrap since it has multiple entries, we need to do this parsing , instead of a simple batch copy. batch copy does not handle multiple procID case since InstID can change per processor.

                                Indices destIndexList;
                                srcTableDefinition.MergePrimaryAndSecondaryToIndices(tgtIndices.PrimiaryIdx, sIdx, out destIndexList);


                                result = SetDataAfterParsing(sourceModuleDefinition, srcTableDefinition, midToUse, destIndexList, srcPayload.SourcePID_VolumeStep_PayLoadMap[pidToUse][vStepToUse]);
                            }
                        }
                        else
                        {
                            string message = String.Format("Unexpected failure in Batchcopy. Could not find data for PID: 0x{0:X8} and Volume Step: {1}", pidToUse, vStepToUse);
                            result.LogError(QSM_RESULT.ERROR_UNKNOWN, message);
                        }
                    }
                    else
                    {
                        //Before we set the param data, check source Parameters list to see 
                        //if the PID exists in the DAT file
                        //Note: This check is done to avoid setting/defaulting/compressing the parameter
                        //if they are not readable
                        if (srcPayload.SourcePID_PayLoadMap.ContainsKey(pidToUse))
                        {
                            // This uses the same routing rule as the volume branch: use a direct
                            // set unless the module may resolve to several processors.
                            if (procIDSupported == false || iidIndexPresent == false || (dspMidList.ContainsKey(midToUse) && dspMidList[midToUse].Count == 1))
                            {
                                result = SetData(srcTableDefinition.TableID, tgtIndices.PrimiaryIdx, sIdx, srcPayload.SourcePID_PayLoadMap[pidToUse]);
                            }
                            else
                            {
                            //this is new method to fix TCS based sys dev wrap since it has multiple entries, we need to do this parsing , instead of a simple batch copy. batch copy does not handle multiple procID case since InstID can change per processor.

                                Indices destIndexList;
                                srcTableDefinition.MergePrimaryAndSecondaryToIndices(tgtIndices.PrimiaryIdx, sIdx, out destIndexList);

                                result = SetDataAfterParsing(sourceModuleDefinition, srcTableDefinition, midToUse, destIndexList, srcPayload.SourcePID_PayLoadMap[pidToUse]);

                            }
                        }
                        else
                        {
                            string message = String.Format("Unexpected failure in Batchcopy. Could not find data for PID: 0x{0:X8}", pidToUse);
                            result.LogError(QSM_RESULT.ERROR_UNKNOWN, message);
                        }
                    }
                }


                if (m_batchCopyProgress != null)
                {
                    bcpeArg.ProgressCurrent++;
                    bcpeArg.status = BatchCopyProgressEventArgs.PROGRESS_STATUS.PROGRESS_STAT_IN_PROGRESS;
                    m_batchCopyProgress.Invoke(bcpeArg);
                }
            }

            if (m_batchCopyProgress != null)
            {
                bcpeArg.ProgressText = "Completed batchcopy to local session.";
                bcpeArg.status = BatchCopyProgressEventArgs.PROGRESS_STATUS.PROGRESS_STAT_COMPLETE;
                m_batchCopyProgress.Invoke(bcpeArg);
            }
            return result;
        }
        #endregion

        private QSMResult SetDataAfterParsing(IModuleDefinition sourceModuleDefinition, ITableDefinition dstTableDefinition, uint dstModuleId, Indices destinationIndices, byte[] sourcePaylaod)
        {
            QSMResult result = new QSMResult();

            // The version-preserving path needs the source module definition and both the instance
            // and module indices. If any of them is missing, the payload is set as is.
            if (sourceModuleDefinition == null || !destinationIndices.IndicesList.ContainsKey(TABLE_INDEX.INSTANCE) || !destinationIndices.IndicesList.ContainsKey(TABLE_INDEX.MODULE))
            {
                return SetData(dstTableDefinition.TableID, destinationIndices, sourcePaylaod, false);
            }

            // This assumes the destination indices always carry a PARAM entry, because the
            // dictionary indexer throws if the key is absent.
            uint paramIndexToLookFor = destinationIndices.IndicesList[TABLE_INDEX.PARAM];

            // The parameter is matched by its numeric ID because the names can differ between the
            // source and the target definitions.
            IParamDefinition sourceParamDef = sourceModuleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamId == paramIndexToLookFor);// name does not match, so matching by value of ParamID

            // Without a full version layout (value, start and length), there is no field to
            // preserve. In that case the source payload is written unchanged.
            if (sourceParamDef == null ||
               sourceParamDef.Version == null ||
               sourceParamDef.VersionByteLength == null ||
               sourceParamDef.VersionByteStart == null
               )
            {
                return SetData(dstTableDefinition.TableID, destinationIndices, sourcePaylaod, false); ;
            }

            //get the destination paraemter,
            byte[] dstParamWithHeader;
            // The existing destination payload is read first so that its version bytes survive the
            // copy. If the read fails, nothing is written.
            result = GetData(dstTableDefinition.TableID, destinationIndices, out dstParamWithHeader);
            if (result.Code != QSM_RESULT.SUCCESS)
            {
                return result;
            }

            int versionByteStart = (int)sourceParamDef.VersionByteStart.Value;
            int versionByteLen = (int)sourceParamDef.VersionByteLength.Value;
            //Copy header
            Buffer.BlockCopy(sourcePaylaod, 0, dstParamWithHeader, 0, versionByteStart);

            // The tail copy is limited by the shorter of the two buffers. For example, with a
            // version field at bytes 4 to 7, a 40-byte destination and a 36-byte source, 28 bytes
            // are copied from offset 8 and the destination keeps its length.
            int remainingBytesToCopy = Math.Min(dstParamWithHeader.Length - (versionByteStart + versionByteLen), sourcePaylaod.Length - (versionByteStart + versionByteLen));

            //copy the remaining,will handle the parameter, and also for case of Version name length mismatch , later this should be further improved, as in merge effort.
            Buffer.BlockCopy(sourcePaylaod, (versionByteStart + versionByteLen), dstParamWithHeader, versionByteStart + versionByteLen, remainingBytesToCopy);

            result.LogSuccess();
            //actual set parameter
            result = SetData(dstTableDefinition.TableID, destinationIndices, dstParamWithHeader, false);
            return result;
        }

        #region (0.1.2.) Protected member functions

        /// <summary>
        /// (0.1.2.1.) Get possible target indices 
        /// For a given source table identified by sourceID, this function generates all feasible 
        /// (and non-default) target indices for that particular source.
        /// (0.1.2.1.1) The caller of this function can optionally generate a list of target indices from 
        /// other instances of that particular ACDB file that are declared as "similar". For Eg., an
        /// ADIE_CODEC_PATH_CONFIG in 8660.v1 is similar to HW_CODEC_PATH in 8660.v2, and source
        /// indices from 8660.v1's ADIE_CODEC_PATH_CONFIG can be paired with target indices of 
        /// 8660.v2's HW_CODEC_PATH. The knowledge of which modules are "similar" comes from module discovery
        /// </summary>
        /// <param name="sourceID">Source table ID</param>
        /// <param name="includeSimilarModules">Boolean value specifying whether similar modules need to be considered</param>
        /// <returns>List of target indices</returns>
        private QSMResult GetPossibleTargetIndicesFromTableData(uint sourceID, uint sourceTableID, bool includeSimilarModules, ref List<BatchCopyIndices> possibleTargetIndices)
        {
            QSMResult result = new QSMResult();

            // The four listed table IDs use the search that ignores the table ID. Every other
            // table passes it through.
            switch (sourceTableID)
            {
                //Static. Trust static config file for batch copy over all other modules
                case 0x17://SendRecv   //for WCNSS & WBC - currently no batch copy across devices
                case 0x2E:
                case 0x2F:
                case 0x18:
                    result = m_qwspFileManager.GetPossibleTargetIndicesFromTableData(sourceID, includeSimilarModules, ref possibleTargetIndices);
                    break;

                //Default
                default:
                    result = m_qwspFileManager.GetPossibleTargetIndicesFromTableData(sourceID, sourceTableID, includeSimilarModules, ref possibleTargetIndices);
                    break;
            }

            return result;
        }

        private QSMResult GetPossibleTargetIndicesFromTableData(uint sourceID, bool includeSimilarModules, ref List<BatchCopyIndices> possibleTargetIndices)
        {
            QSMResult searchResult = m_qwspFileManager.GetPossibleTargetIndicesFromTableData(sourceID, includeSimilarModules, ref possibleTargetIndices);
            return searchResult;
        }

        #endregion

        /// <summary>
        /// This forwards index-generation progress only when a listener is attached.
        /// </summary>
        private void m_qwspFileManager_BatchCopyIndicesGenerationProgressEvent(BatchCopyProgressEventArgs eventArgs)
        {
            if (m_batchCopyIndicesGenerationProgress != null)
                m_batchCopyIndicesGenerationProgress.Invoke(eventArgs);
        }

        /// <summary>
        /// Gets current table definition based on the source codec type
        /// </summary>
        private TableDefinition CurrentTableDefinition
        {
            get
            {
                // The definition is resolved once and then cached. If the codec name cannot be
                // read, nothing is cached and the next access tries again.
                if (m_currentTableDefinition == null)
                {
                    string sourceCodecName;
                    uint tableID = uint.MaxValue;

                    //Get the name of the current codec
                    if (this.GetCodecName(out sourceCodecName).Code == QSM_RESULT.SUCCESS)
                    {
                        // Any codec that is not in family A is treated as family B.
                        if (FamilyACodecsList.Contains(sourceCodecName))
                        {
                            tableID = ADIE_PROFILE_TABLE_ID_FAMILY_A;
                        }
                        else
                        {
                            tableID = ADIE_PROFILE_TABLE_ID_FAMILY_B;
                        }

                        m_definitionsManager.GetTableDefinition(tableID, out m_currentTableDefinition);
                    }
                }

                return m_currentTableDefinition;
            }
        }

        #region ICodecDataProcessor Members

        public QSMResult GetCodecName(out string codecName)
        {
            QSMResult result = new QSMResult();
            codecName = String.Empty;

            //We will go through all the files, the first one that is  a codec encountered 
            //is returned as source
            List<IACDBFileInfo> filesInforMation;
            if (this.m_qwspFileManager.GetACDBFilesInfo(out filesInforMation).Code == QSM_RESULT.SUCCESS)
            {
                // Files are scanned in order, and the first non-empty codec name wins. If no file
                // has one, the result is an error and the name stays empty.
                for (int i = 0; i < filesInforMation.Count; i++)
                {
                    if (filesInforMation[i].VersionInfo.CodecName != null && filesInforMation[i].VersionInfo.CodecName != String.Empty)
                    {
                        codecName = filesInforMation[i].VersionInfo.CodecName;

                        result.LogSuccess();
                        return result;
                    }
                }

                result.LogError(QSM_RESULT.ERROR_UNKNOWN);
                return result;
            }

            result.LogError(QSM_RESULT.ERROR_UNKNOWN);
            return result;
        }

        public QSMResult GetWdspDevicesList(out List<uint> devicesList)
        {
            QSMResult result = new QSMResult();
            devicesList = new List<uint>();

            List<WDSPDeviceProperties> wdspDevicesList;

            // The result of the device query is not checked. Success is always reported when the
            // loop completes.
            m_qwspFileManager.GetAllWdspDeviceInfo(out wdspDevicesList);
            foreach (WDSPDeviceProperties wdspDev in wdspDevicesList)
            {
                devicesList.Add(wdspDev.DeviceId);
            }

            result.LogSuccess();
            return result;
        }

        public QSMResult GetCodecIndexName(TABLE_INDEX indexType, uint IndexValue, out string indexName)
        {
            QSMResult result = new QSMResult();

            QSM_RESULT retCode = m_definitionsManager.GetCodecIndexName(indexType, IndexValue, out indexName);
            if (retCode == QSM_RESULT.SUCCESS)
            {
                result.LogSuccess();
            }
            else
            {
                result.LogError(retCode, "Error getting codec index name!");
            }

            return result;
        }

        public QSMResult GetSupportedWDSPModulesList(out List<WDSPBlockInfo> modulesList)
        {
            QSMResult result = new QSMResult();

            result = m_definitionsManager.GetWDSPBlockList(out modulesList);

            return result;
        }

        public QSMResult GetCodecGlobalProperty(uint prptyId, out PropertyData prptyData)
        {
            return m_qwspFileManager.GetCodecGlobalProperty(prptyId, out prptyData);
        }

        public QSMResult SetCodecGlobalProperty(uint prptyId, PropertyData prptyData)
        {
            return m_qwspFileManager.SetCodecGlobalProperty(prptyId, prptyData);
        }

        public QSMResult GetCodecDeviceProperty(uint devId, uint prptyId, out PropertyData prptyData)
        {
            return m_qwspFileManager.GetCodecDeviceProperty(devId, prptyId, out prptyData);
        }

        public QSMResult AddCodecDeviceProperty(uint devId, uint prptyId, PropertyData prptyData)
        {
            return m_qwspFileManager.AddCodecDeviceProperty(devId, prptyId, prptyData);
        }

        public QSMResult SetCodecDeviceProperty(uint devId, uint prptyId, PropertyData prptyData)
        {
            return m_qwspFileManager.SetCodecDeviceProperty(devId, prptyId, prptyData);
        }

        #endregion
    
        #region ISystemDefaultDataProcessor Members

        public QSMResult GetCodecSystemDefaultData(AcdbTableDefaultDataInfo defltDataInfo, out byte[] payload)
        {
            // Both PARAM and MODULE must be present in the indices, because the dictionary indexer
            // throws on a missing key.
            uint paramId = defltDataInfo.IndicesInfo.IndicesList[TABLE_INDEX.PARAM];
            uint moduleId = defltDataInfo.IndicesInfo.IndicesList[TABLE_INDEX.MODULE];

            return this.m_definitionsManager.GetCodecPIDDefinitionDefaultPayload(moduleId, paramId, out payload);
        }
    
        #endregion

        #region WHSDataProcessor Members

        public QSMResult GetAllWdspConfiguratorData(out Dictionary<uint, string> wdspDev_ID_name, out Dictionary<uint, byte[]> wdspDev_ID_ucSgtInfo,
                                                    out Dictionary<uint, string> wdspUsecase_ID_Name, out Dictionary<uint, string> wdspSgt_ID_Name)
        {
            // The out dictionaries stay null if the device query fails. They are only allocated
            // after success.
            wdspDev_ID_ucSgtInfo = null;
            wdspDev_ID_name = null;
            wdspUsecase_ID_Name = null;
            wdspSgt_ID_Name = null;

            List<WDSPDeviceProperties> wdspDevices;
            QSMResult result = m_qwspFileManager.GetAllWdspDeviceInfo(out wdspDevices);
            if (result.Code != QSM_RESULT.SUCCESS)
                return result;

            //prepare device ID-Name mapping
            wdspDev_ID_name = new Dictionary<uint, string>();
            wdspDev_ID_ucSgtInfo = new Dictionary<uint, byte[]>();

            foreach (WDSPDeviceProperties device in wdspDevices)
            {
                uint deviceID = device.DeviceId;
                string deviceName = device.GetDeviceName();
                UseCaseSgtInfo ucSgtInfo = device.GetDeviceUseCaseSGTInfo();
                // Dictionary.Add throws on a duplicate key, so device, use-case and subgraph-type
                // IDs must each be unique.
                wdspDev_ID_name.Add(deviceID, deviceName);
                wdspDev_ID_ucSgtInfo.Add(deviceID, ucSgtInfo.GeneratePayload());
            }

            //prepare Usecase ID-Name mapping
            wdspUsecase_ID_Name = new Dictionary<uint, string>();
            foreach (WDSP_UseCaseDef ucDef in m_definitionsManager.WdspUsecases)
            {
                wdspUsecase_ID_Name.Add(ucDef.ID, ucDef.Name);
            }

            //prepare SGT ID-Name mapping
            wdspSgt_ID_Name = new Dictionary<uint, string>();
            foreach (WDSP_SubGraphTypeDef sgtDef in m_definitionsManager.WdspSubGraphTypes)
            {
                wdspSgt_ID_Name.Add(sgtDef.ID, sgtDef.Name);
            }

            return result;
        }

        #endregion
    }
}
