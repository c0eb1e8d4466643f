/*
 * Builds the coarse-mode selection model for one source table: one group per layer in
 * LayerSequence, then one group per secondary index outside the layers, filled from targets whose
 * TableID matches. SetInputIndicesDef must run before UpdateViewModel, because entry texts come
 * from the maps it stores. Groups are addressed by position, and UpdateViewModel,
 * GetSelectedTargetIndices and GetSelectedIndiceEntriesArr walk layers and secondary indices in
 * the same order, so a value set's place in that walk names its group. GetSelectedTargetIndices
 * filters stored targets by the selection; GetSelectedIndices and UpdateSelection save and restore
 * it as strings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace QACT_v3.Batchcopy.ViewModels
{
    internal class TableCoarseModeViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Per index type, a value-to-name lookup used by GetNodeText after the PID and MID maps.
        /// </summary>
        private Dictionary<TABLE_INDEX, Dictionary<uint, string>>       m_indicesMap;
        private Dictionary<uint, string>                                m_PIDDefMap;
        private Dictionary<uint, string>                                m_MIDDefMap;
        /// <summary>
        /// Targets kept by the last UpdateViewModel call; GetSelectedTargetIndices filters these.
        /// </summary>
        private List<BatchCopyIndices>                                  m_targetIndices;
        private ITableDefinition                                        m_sourceTableDefinition;

        private ObservableCollection<IndiceGroupViewModel>              m_indiceGroupsList;
        private ReadOnlyObservableCollection<IndiceGroupViewModel>      m_readOnlyIndiceGroupsList;

        public ITableDefinition SourceTableDefiniton
        {
            get { return m_sourceTableDefinition; }
        }

        public ReadOnlyObservableCollection<IndiceGroupViewModel> IndiceGroupsList
        {
            get { return m_readOnlyIndiceGroupsList; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public TableCoarseModeViewModel()
        {
            m_targetIndices         = new List<BatchCopyIndices>();

            m_indiceGroupsList          = new ObservableCollection<IndiceGroupViewModel>();
            m_readOnlyIndiceGroupsList  = new ReadOnlyObservableCollection<IndiceGroupViewModel>(m_indiceGroupsList);
        }

        /// <summary>
        /// Must be called before UpdateViewModel builds entries, since GetNodeText reads these
        /// three maps.
        /// </summary>
        public void SetInputIndicesDef(Dictionary<TABLE_INDEX, Dictionary<uint, string>> indicesMap, Dictionary<uint, string> PIDDefMap, Dictionary<uint, string> MIDDefMap)
        {
            m_indicesMap   = indicesMap;
            m_PIDDefMap    = PIDDefMap;
            m_MIDDefMap    = MIDDefMap;
        }

        /// <summary>
        /// Rebuilds all groups and entries and returns true only when at least one target with the
        /// source TableID was kept. isVolumeModule may hide a capability group;
        /// addSimilarModSecondaryIndices decides whether each target's SimilarModSecIndices are
        /// merged into or removed from its secondaryIndices list.
        /// </summary>
        public bool UpdateViewModel(ITableDefinition sourceTableDef, IList<BatchCopyIndices> targetIndices, bool isVolumeModule ,bool addSimilarModSecondaryIndices)
        {
            m_sourceTableDefinition = sourceTableDef;
            this.m_indiceGroupsList.Clear();
            // Each layer's header joins the prefix texts of its indices with "&", so a two-index
            // layer reads "prefix1&prefix2".
            foreach (uint layerID in sourceTableDef.LayerSequence.Keys)
            {
                List<uint> seqList = sourceTableDef.LayerSequence[layerID];
                StringBuilder indicesSeqText = new StringBuilder();
                bool isFirst = true;
                foreach (uint seq in seqList)
                {
                    bool isIndexOptional;
                    TABLE_INDEX tableIndex;
                    sourceTableDef.GetIndexInfo(seq, out isIndexOptional, out tableIndex);
                    if (!isFirst)
                        indicesSeqText.Append("&");                  
                    indicesSeqText.Append(BatchCopyUtility.GetPrefixText(tableIndex));
                    isFirst = false;
                }
                // Layer 0 of a device-pair table whose PrimaryIndicesType holds exactly two items
                // gets the fixed header "DevicePair".
                if (layerID == 0 && sourceTableDef.Type == TABLE_TYPE.DEVICE_PAIR_BASED && sourceTableDef.PrimaryIndicesType.Count == 2)
                    this.m_indiceGroupsList.Add(new IndiceGroupViewModel("DevicePair", seqList.ToArray()));
                else
                    this.m_indiceGroupsList.Add(new IndiceGroupViewModel(indicesSeqText.ToString(), seqList.ToArray()));
            }

            // Each secondary index outside the layers gets its own single-sequence group after all
            // layer groups, in the order returned here.
            TABLE_INDEX_INFO[] secondaryIndexSeqInfo = BatchCopyViewModel.GetSecondaryIndicesSeqInfoNotPartOfLayer(m_sourceTableDefinition);
            for (int secondaryIndicesIdx = 0; secondaryIndicesIdx < secondaryIndexSeqInfo.Length; secondaryIndicesIdx++)
                this.m_indiceGroupsList.Add(new IndiceGroupViewModel(BatchCopyUtility.GetPrefixText(secondaryIndexSeqInfo[secondaryIndicesIdx].TableIndex), new uint[] { secondaryIndexSeqInfo[secondaryIndicesIdx].Sequence }));

            this.m_targetIndices.Clear();

            foreach (BatchCopyIndices bcIndex in targetIndices)
            {
                // Without similar-module merging, targets carrying no secondary indices are
                // dropped before any entry is built.
                if(!addSimilarModSecondaryIndices && (bcIndex.secondaryIndices.Count == 0))
                    continue;

                if (bcIndex.TableID == m_sourceTableDefinition.TableID)
                {
                    if (bcIndex.SimilarModSecIndices != null)
                    {
                        if (addSimilarModSecondaryIndices)
                        {
                            // AddRange edits bcIndex's own secondaryIndices list, so the merged
                            // sets stay on it and are seen later by GetSelectedTargetIndices.
                            bcIndex.secondaryIndices.AddRange(bcIndex.SimilarModSecIndices);
                        }
                    }
                    m_targetIndices.Add(bcIndex);

                    //update primary indices
                    int groupIdx = 0;
                    foreach (uint layerID in sourceTableDef.LayerSequence.Keys)
                    {
                        List<uint> seqList = m_sourceTableDefinition.LayerSequence[layerID];

                        StringBuilder indicesSeqText = new StringBuilder();
                        List<uint> indicesValuesList = new List<uint>();
                        bool isFirst = true;
                        bool containsInvalid = false;
                        TABLE_INDEX tableIndex = TABLE_INDEX.UNKNOWN;
                        foreach (uint seq in seqList)
                        {
                            bool isIndexOptional;
                            // Primary values come only from layers whose every index GetIndexInfo
                            // reports as optional; the first non-optional index skips the layer.
                            // After the loop tableIndex holds the layer's last index, which
                            // becomes the entry's IndexType.
                            sourceTableDef.GetIndexInfo(seq, out isIndexOptional, out tableIndex);
                            if (!isIndexOptional)
                            {
                                containsInvalid = true;
                                break;
                            }
                            uint indiceValue;
                            sourceTableDef.GetIndexValue(tableIndex, bcIndex.PrimiaryIdx.IdxValueList, isIndexOptional, out indiceValue);
                            indicesValuesList.Add(indiceValue);

                            if (!isFirst)
                                indicesSeqText.Append("&");
                            indicesSeqText.Append(GetNodeText(tableIndex, indiceValue));
                            isFirst = false;
                        }
                        if (!containsInvalid)
                        {
                            IndiceEntryViewModel ibvm = new IndiceEntryViewModel(tableIndex, indicesSeqText.ToString(), indicesValuesList.ToArray());
                            m_indiceGroupsList[groupIdx].AddIndiceEntryIfNotExists(ibvm);
                            groupIdx++;
                        }
                    }

                    // Secondary entries fill the groups after those used for primary values.
                    int startIndexForSecondaryIndices = groupIdx;

                    // List.Remove takes out the first equal item for each similar-module set
                    // found, again editing bcIndex's list itself.
                    if (!addSimilarModSecondaryIndices && bcIndex.SimilarModSecIndices != null)
                    {
                        foreach (SecondaryIndices secIndices in bcIndex.SimilarModSecIndices)
                        {
                            if (bcIndex.secondaryIndices.Contains(secIndices))
                            {
                                bcIndex.secondaryIndices.Remove(secIndices);
                            }
                        }
                    }
                    AddSecondaryIndices(bcIndex.secondaryIndices, startIndexForSecondaryIndices, sourceTableDef, secondaryIndexSeqInfo);
                }
            }
            // Last() needs a non-empty secondaryIndexSeqInfo here. The capability group is the
            // last group because secondary groups are appended last; it is hidden with all entries
            // selected, and since ClearSelection skips collapsed groups, they stay selected.
            if(isVolumeModule)
            {
               if (secondaryIndexSeqInfo.Last().TableIndex == TABLE_INDEX.SYS_PATH_11_CAPABILITY_INDEX 
                   || secondaryIndexSeqInfo.Last().TableIndex == TABLE_INDEX.SYS_PATH_10_CAPABILITY_INDEX)
               {
                    IndiceGroupViewModel capibilityGroup = m_indiceGroupsList.Last();
                    capibilityGroup.GroupVisibility = System.Windows.Visibility.Collapsed;
                    foreach (IndiceEntryViewModel ivm in capibilityGroup.IndiceEntriesList)               
                        ivm.IsSelected = true;
               }

            }
            if(this.m_targetIndices.Count > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// For each secondary set, fills the layer groups from startIndexForSecondaryIndices
        /// onward, then adds one entry to each secondary-only group, copying IdxValueList into an
        /// array for GetIndexValue each time.
        /// </summary>
        private void AddSecondaryIndices(List<SecondaryIndices> secondaryIndicesList, int startIndexForSecondaryIndices, ITableDefinition sourceTableDef, TABLE_INDEX_INFO[] secondaryIndexSeqInfo)
        {
            foreach (SecondaryIndices secIndices in secondaryIndicesList)
            {
                int groupIdx = startIndexForSecondaryIndices;
                foreach (uint layerID in sourceTableDef.LayerSequence.Keys)
                {
                    List<uint> seqList = m_sourceTableDefinition.LayerSequence[layerID];

                    StringBuilder indicesSeqText = new StringBuilder();
                    List<uint> indicesValuesList = new List<uint>();
                    bool isFirst = true;
                    bool containsInvalid = false;
                    TABLE_INDEX tableIndex = TABLE_INDEX.UNKNOWN;
                    foreach (uint seq in seqList)
                    {
                        bool isIndexOptional;
                        sourceTableDef.GetIndexInfo(seq, out isIndexOptional, out tableIndex);
                        // Opposite of the primary pass: a layer is used only if none of its
                        // indices is reported optional.
                        if (isIndexOptional)
                        {
                            containsInvalid = true;
                            break;
                        }

                        uint[] idValuesArr = new uint[secIndices.IdxValueList.Count];
                        secIndices.IdxValueList.CopyTo(idValuesArr, 0);
                        uint indiceValue;
                        sourceTableDef.GetIndexValue(tableIndex, idValuesArr, isIndexOptional, out indiceValue);
                        indicesValuesList.Add(indiceValue);

                        if (!isFirst)
                            indicesSeqText.Append("&");
                        indicesSeqText.Append(GetNodeText(tableIndex, indiceValue));
                        isFirst = false;
                    }
                    if (!containsInvalid)
                    {
                        IndiceEntryViewModel ibvm = new IndiceEntryViewModel(tableIndex, indicesSeqText.ToString(), indicesValuesList.ToArray());
                        m_indiceGroupsList[groupIdx].AddIndiceEntryIfNotExists(ibvm);
                        groupIdx++;
                    }
                }
                // groupIdx continues past the layer groups, lining up with the secondary groups
                // UpdateViewModel appended in the same order.
                for(int seqIdx = 0; seqIdx < secondaryIndexSeqInfo.Length; seqIdx++)
                {
                    TABLE_INDEX_INFO indexInfo = secondaryIndexSeqInfo[seqIdx];

                    uint[] idValuesArr = new uint[secIndices.IdxValueList.Count];
                    secIndices.IdxValueList.CopyTo(idValuesArr, 0);
                    uint indiceValue;
                    sourceTableDef.GetIndexValue(indexInfo.TableIndex, idValuesArr, false, out indiceValue);

                    IndiceEntryViewModel ibvm = new IndiceEntryViewModel(indexInfo.TableIndex, GetNodeText(indexInfo.TableIndex, indiceValue), indiceValue);
                    m_indiceGroupsList[groupIdx].AddIndiceEntryIfNotExists(ibvm);
                    groupIdx++;
                }
            }
        }

        /// <summary>
        /// Passes one selected-entry list per group, so each combination takes one selected entry
        /// from every group.
        /// </summary>
        public IEnumerable<IEnumerable<IndiceEntryViewModel>> GetAllIndiceCombinations()
        {
            return BatchCopyUtility.CartesianProduct(GetSelectedIndiceEntriesArr());
        }

        /// <summary>
        /// Returns new BatchCopyIndices copies holding only the secondary sets whose values all
        /// have a selected entry in the group at the matching position and whose last IdxValueList
        /// value is in selectedPIds. A target is dropped if its primary values fail or no secondary
        /// set survives.
        /// </summary>
        public IList<BatchCopyIndices> GetSelectedTargetIndices(IList<uint> selectedPIds)
        {
            List<BatchCopyIndices> selectedIndicesList = new List<BatchCopyIndices>();

            TABLE_INDEX_INFO[] secondaryIndexSeqInfo = BatchCopyViewModel.GetSecondaryIndicesSeqInfoNotPartOfLayer(m_sourceTableDefinition);

            IList<IndiceEntryViewModel>[] indiceEntriesArr = GetSelectedIndiceEntriesArr();

            foreach (BatchCopyIndices bcIndices in m_targetIndices)
            {
                BatchCopyIndices newIndices = new BatchCopyIndices(m_sourceTableDefinition.TableID, bcIndices.PrimiaryIdx);
                int secIdx = 0;
                // isMatch turns true when a value set has no selected entry in its group, which
                // rejects the target or the secondary set.
                bool isMatch = false;
                foreach (uint layerID in m_sourceTableDefinition.LayerSequence.Keys)
                {
                    List<uint> indicesValuesList = new List<uint>();
                    List<uint> seqList = m_sourceTableDefinition.LayerSequence[layerID];
                    bool containsInvalid = false;
                    foreach (uint seq in seqList)
                    {
                        bool isIndexOptional;
                        TABLE_INDEX tableIndex;
                        m_sourceTableDefinition.GetIndexInfo(seq, out isIndexOptional, out tableIndex);
                        if (!isIndexOptional)
                        {
                            containsInvalid = true;
                            break;
                        }
                        uint indiceValue;
                        m_sourceTableDefinition.GetIndexValue(tableIndex, bcIndices.PrimiaryIdx.IdxValueList, isIndexOptional, out indiceValue);
                        indicesValuesList.Add(indiceValue);
                    }
                    if (!containsInvalid)
                    {
                        if (!HasMatchingEntry(indicesValuesList.ToArray(), indiceEntriesArr[secIdx]))
                        {
                            isMatch = true;
                            break;
                        }
                        secIdx++;
                    }
                }
                if (!isMatch)
                {
                    // secondaryIdx marks the first group after the primary-value groups; each
                    // secondary set restarts its walk there.
                    int secondaryIdx = secIdx;
                    foreach (SecondaryIndices secIndices in bcIndices.secondaryIndices)
                    {
                        isMatch = false;
                        secIdx = secondaryIdx;
                        foreach (uint layerID in m_sourceTableDefinition.LayerSequence.Keys)
                        {
                            List<uint> indicesValuesList = new List<uint>();
                            List<uint> seqList = m_sourceTableDefinition.LayerSequence[layerID];
                            bool containsInvalid = false;
                            foreach (uint seq in seqList)
                            {
                                bool isIndexOptional;
                                TABLE_INDEX tableIndex;
                                m_sourceTableDefinition.GetIndexInfo(seq, out isIndexOptional, out tableIndex);
                                if (isIndexOptional)
                                {
                                    containsInvalid = true;
                                    break;
                                }
                                
                                uint[] idValuesArr = new uint[secIndices.IdxValueList.Count];
                                secIndices.IdxValueList.CopyTo(idValuesArr, 0);
                                uint indiceValue;
                                m_sourceTableDefinition.GetIndexValue(tableIndex, idValuesArr, false, out indiceValue);
                                indicesValuesList.Add(indiceValue);
                            }
                            if (!containsInvalid)
                            {
                                if (!HasMatchingEntry(indicesValuesList.ToArray(), indiceEntriesArr[secIdx]))
                                {
                                    isMatch = true;
                                    break;
                                }
                                secIdx++;
                            }
                        }
                        if (!isMatch)
                        {
                            // One single-value check per secondary-only group, mirroring the
                            // entries AddSecondaryIndices built.
                            for (int seqIdx = 0; seqIdx < secondaryIndexSeqInfo.Length; seqIdx++)
                            {
                                uint[] idValuesArr = new uint[secIndices.IdxValueList.Count];
                                secIndices.IdxValueList.CopyTo(idValuesArr, 0);
                                uint indiceValue;
                                m_sourceTableDefinition.GetIndexValue(secondaryIndexSeqInfo[seqIdx].TableIndex, idValuesArr, false, out indiceValue);
                                if (!HasMatchingEntry(new uint[] { indiceValue }, indiceEntriesArr[secIdx]))
                                {
                                    isMatch = true;
                                    break;
                                }
                                secIdx++;
                            }
                            if (!isMatch && selectedPIds.Contains(secIndices.IdxValueList.Last()))
                                newIndices.AddSecondaryIndices(secIndices);
                        }
                    }
                    if (newIndices.secondaryIndices.Count > 0)
                        selectedIndicesList.Add(newIndices);
                }
            }
            return selectedIndicesList;
        }

        /// <summary>
        /// Returns an array of IList<IndiceEntryViewModel>
        /// Each entry in the array represents the IndiceEntryViewModel list for selected indices in that group
        /// </summary>
        /// <returns></returns>
        public IList<IndiceEntryViewModel>[] GetSelectedIndiceEntriesArr()
        {
            IList<IndiceEntryViewModel>[] indicesGroupArr = new IList<IndiceEntryViewModel>[m_readOnlyIndiceGroupsList.Count];
            
            // Array positions match group positions, which GetSelectedTargetIndices relies on when
            // indexing by secIdx.
            for(int groupIdx = 0; groupIdx < m_readOnlyIndiceGroupsList.Count; groupIdx++)
            {
                indicesGroupArr[groupIdx] = m_readOnlyIndiceGroupsList[groupIdx].GetSelectedIndiceEntries();
            }

            return indicesGroupArr;
        }

        /// <summary>
        /// Only Visible groups are cleared, so a collapsed capability group keeps the selection set
        /// in UpdateViewModel.
        /// </summary>
        public void ClearSelection()
        {
            foreach (IndiceGroupViewModel igvm in this.m_indiceGroupsList)
            {
                if (igvm.GroupVisibility == System.Windows.Visibility.Visible)
                {
                    foreach (IndiceEntryViewModel ievm in igvm.IndiceEntriesList)
                    {
                        ievm.IsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Keys are index sequences in the string form GetSelectedIndices writes; values are entry
        /// texts to select. A key goes to the first group with an equal SequenceArray; keys
        /// matching no group and texts matching no entry are ignored.
        /// </summary>
        internal void UpdateSelection(Dictionary<string, List<string>> indexSeqToIdsValueListMap)
        {
            ClearSelection();
            foreach (string indiceSeqStr in indexSeqToIdsValueListMap.Keys)
            {
                uint[] indiceSeq = GetIndiceSeq(indiceSeqStr);
                foreach (IndiceGroupViewModel igvm in this.IndiceGroupsList)
                {
                    if (indiceSeq.SequenceEqual(igvm.SequenceArray))
                    {
                        foreach (string idValue in indexSeqToIdsValueListMap[indiceSeqStr])
                        {
                            foreach (IndiceEntryViewModel ievm in igvm.IndiceEntriesList)
                            {
                                if (ievm.Text == idValue)
                                    ievm.IsSelected = true;
                            }
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Selects the first entry of every non-empty group, collapsed ones included, without
        /// clearing other selections.
        /// </summary>
        internal void SelectFirstIndiceEntry()
        {
            foreach (IndiceGroupViewModel igvm in this.m_indiceGroupsList)
            {
                if (igvm.IndiceEntriesList.Count > 0)
                    igvm.IndiceEntriesList[0].IsSelected = true;
            }
        }

        //Dictionary<tablseqstr, Dictionary<indexidstr, idvaluestr>>
        internal Dictionary<string, Dictionary<string, string>> GetSelectedIndices()
        {
            Dictionary<string, Dictionary<string, string>> selectedIndicesMap = new Dictionary<string, Dictionary<string, string>>();
            foreach (IndiceGroupViewModel igvm in this.IndiceGroupsList)
            {
                Dictionary<string, string> idMap = new Dictionary<string, string>();
                foreach (IndiceEntryViewModel ievm in igvm.IndiceEntriesList)
                {
                    if (ievm.IsSelected)
                        idMap.Add(ievm.Text, GetIndiceSeqStr(ievm.GenerateIds()));
                }
                selectedIndicesMap.Add(GetIndiceSeqStr(igvm.SequenceArray), idMap);
            }
            return selectedIndicesMap;
        }

        /// <summary>
        /// Joins the ConvertIDUInt32ToStr form of each value with "&amp;"; GetIndiceSeq reverses
        /// this by splitting on "&amp;".
        /// </summary>
        private string GetIndiceSeqStr(uint[] indiceValues)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < indiceValues.Length; i++ )
            {
                if(i > 0)
                    sb.Append("&");
                sb.Append(obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(indiceValues[i]));
            }
            return sb.ToString();
        }



        /// <summary>
        /// Keeps element order so UpdateSelection can compare the result with SequenceArray through
        /// SequenceEqual.
        /// </summary>
        private static uint[] GetIndiceSeq(string indicesSeqStr)
        {
            string[] indiceIdStrArr = indicesSeqStr.Split(new char[] { '&' });

            uint[] indcieIds = new uint[indiceIdStrArr.Length];

            for (int i = 0; i < indiceIdStrArr.Length; i++)
            {
                indcieIds[i] = obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(indiceIdStrArr[i]);
            }

            return indcieIds;
        }

        /// <summary>
        /// Lookup order: PID map for path persistent values, MID map for module values, then the
        /// per-type map. Otherwise it returns the enum name plus the value as eight uppercase hex
        /// digits, e.g. 255 gives "&lt;index name&gt;_0x000000FF".
        /// </summary>
        private string GetNodeText(TABLE_INDEX tableIndex, uint indiceValue)
        {
            if (tableIndex == TABLE_INDEX.ACDB_ABSTRACT_PATH_PERSISTENT_INDEX && m_PIDDefMap.ContainsKey(indiceValue))
            {
                return m_PIDDefMap[indiceValue];
            }

            if (tableIndex == TABLE_INDEX.ACDB_ABSTRACT_MODULE_INDEX && m_MIDDefMap.ContainsKey(indiceValue))
            {
                return m_MIDDefMap[indiceValue];
            }

            if (m_indicesMap.ContainsKey(tableIndex) && m_indicesMap[tableIndex].ContainsKey(indiceValue))
            {
                return m_indicesMap[tableIndex][indiceValue];
            }

            return tableIndex + "_0x" + indiceValue.ToString("X8");
        }

        /// <summary>
        /// True when any entry's GenerateIds equals indiceValues element by element in order; an
        /// empty list gives false.
        /// </summary>
        public static bool HasMatchingEntry(uint[] indiceValues, IList<IndiceEntryViewModel> indiceEntriesList)
        {
            foreach (IndiceEntryViewModel ievm in indiceEntriesList)
            {
                if (ievm.GenerateIds().SequenceEqual(indiceValues))
                    return true;
            }
            return false;
        }
    }
}
