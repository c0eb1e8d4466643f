/*
 * Builds a selectable tree of copy targets for a fine-grained batch copy and lets the user pick
 * values per index type. SetInputIndicesDef must run before UpdateViewModel, because GetNodeText
 * reads the three name maps it stores. UpdateViewModel rebuilds the tree: one root per table, then
 * a node per layer of the primary indices, then the secondary-index nodes under each primary leaf,
 * reusing existing children so shared prefixes merge. It also collects every node's index display
 * name into the index list. A chosen SelectedIndex gathers that index's distinct values with
 * tri-state selection, and UpdateTreeSelections writes a choice back into the tree.
 * GetSelectedTargetIndices then reads the selection out of the tree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections;
using System.Text;
using System.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace QACT_v3.Batchcopy.ViewModels
{
    class BatchCopyFineModeViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Shown in the index list in place of DEVICE_RX; the SelectedIndex setter maps it back so
        /// tree lookups still hit the DEVICE_RX nodes.
        /// </summary>
        private const string DevicePair = "DEVICE PAIR";
        private const string DeviceRx = "DEVICE_RX";
        /// <summary>
        /// Index names matched case-sensitively by ReArrangeIndexPositions before the list is
        /// upper-cased.
        /// </summary>
        private const string IndexTypeInstance = "INSTANCE";
        private const string IndexTypeTxSampleRate = "TxSampleRate";
        private const string IndexTypeRxSampleRate = "RxSampleRate";

        /// <summary>
        /// Value-to-name maps per index type, plus the PID and MID maps, set by SetInputIndicesDef
        /// and read only by GetNodeText.
        /// </summary>
        private Dictionary<TABLE_INDEX, Dictionary<uint, string>> m_indicesMap;
        private Dictionary<uint, string> m_PIDDefMap;
        private Dictionary<uint, string> m_MIDDefMap;

        /// <summary>
        /// Live list of table root nodes; the view binds to the read-only wrapper, so edits here
        /// show through it.
        /// </summary>
        ObservableCollection<IndiceNodeViewModel> m_indiceViewModelsList;
        IList<ITableDefinition> m_sourceTableDefinitionsList;

        /// <summary>
        /// Distinct display names of every index type that has a node in the tree; the set drops
        /// duplicates when many nodes share a type.
        /// </summary>
        private HashSet<string> _indicesList = new HashSet<string>();
        private ReadOnlyObservableCollection<IndiceNodeViewModel> m_readOnlyIndiceViewModelsList = null;
        public ReadOnlyObservableCollection<IndiceNodeViewModel> IndiceViewModelsList
        {
            get { return m_readOnlyIndiceViewModelsList; }
        }
        public ObservableCollection<string> IndicesList
        {
            // A new copy is built on each read, so changing the returned collection never touches
            // the set; the view sees updates by re-reading after the IndicesList change event.
            get { return new ObservableCollection<string>(_indicesList); }
        }

        string _selectedIndex;
        public string SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                // Re-selecting the same value does nothing, which also keeps DEVICE PAIR from
                // refreshing twice once it is stored as DEVICE_RX.
                if (value == _selectedIndex)
                    return;

                if (value == DevicePair)
                    _selectedIndex = DeviceRx;
                else
                    _selectedIndex = value;
                // Refreshes the value list for the new index, which raises the
                // IndexValuesSelections change event.
                UpdateSelectedIndexValues();

            }
        }

        List<IndicesSelectionViewModel> _indexValuesSelectionsItemSource;
        public List<IndicesSelectionViewModel> IndexValuesSelections
        {
            get { return _indexValuesSelectionsItemSource; }
            set
            {
                _indexValuesSelectionsItemSource = value;
                RaisePropertyChanged("IndexValuesSelections");
            }
        }



        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // No handler attached means nothing to notify.
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        public BatchCopyFineModeViewModel()
        {
            m_indiceViewModelsList = new ObservableCollection<IndiceNodeViewModel>();
            // Created once here and never replaced, so a binding to IndiceViewModelsList stays
            // valid across every rebuild.
            m_readOnlyIndiceViewModelsList = new ReadOnlyObservableCollection<IndiceNodeViewModel>(m_indiceViewModelsList);
            _indicesList = new HashSet<string>();
            IndexValuesSelections = new List<IndicesSelectionViewModel>();          
        }

        public void UpdateViewModel(IList<ITableDefinition> sourceTableDefList,
                                               IList<BatchCopyIndices> targetIndices, bool isVolumeModule, bool addSimilarModSecondaryIndices)
        {
            // Kept for later rebuilds; Reset then empties the tree, the index set and the value
            // list before anything new is added.
            m_sourceTableDefinitionsList = sourceTableDefList;

            Reset();
            
            string displayString;
            foreach (ITableDefinition sourceTableDef in m_sourceTableDefinitionsList)
            {
                // Secondary indices outside every layer; AddSecondaryIndices adds one node level
                // per entry below the layered nodes.
                TABLE_INDEX_INFO[] secondaryIndexSeqInfo = BatchCopyViewModel.GetSecondaryIndicesSeqInfoNotPartOfLayer(sourceTableDef);
                // The table root carries the table ID as its value, which GetSelectedTargetIndices
                // later passes to each child.
                IndiceNodeViewModel tableNodeViewModel = new IndiceNodeViewModel(0, "Table", sourceTableDef.TableName, sourceTableDef.TableID, null);

                int targetPrimaryIndicesCount = sourceTableDef.PrimaryIndicesType.Count;

                // Targets for this table only; when similar-module indices are not wanted, targets
                // with no secondary indices are skipped entirely.
                IEnumerable<BatchCopyIndices> targetIndicesOfMatchingTable = targetIndices.Where(x => x.TableID == sourceTableDef.TableID && (addSimilarModSecondaryIndices || x.secondaryIndices.Count != 0));
                foreach (BatchCopyIndices entry in targetIndicesOfMatchingTable)
                {
                    // Walk down from the table root, one level per layer, so entries that share
                    // layer values land on the same path.
                    IndiceNodeViewModel prevNode = tableNodeViewModel;
                    foreach (uint layerID in sourceTableDef.LayerSequence.Keys)
                    {
                        List<uint> layerIndicesList = sourceTableDef.LayerSequence[layerID];
                        StringBuilder displayStringBuilder = new StringBuilder();
                        List<uint> indiceValues = new List<uint>();
                        bool isPrefix = true;
                        bool hasError = false;
                        // Ends up as the type of the last index in the layer, and that type is
                        // given to the layer's node.
                        TABLE_INDEX nodeIndexType = 0;
                        foreach (uint layerIndex in layerIndicesList)
                        {
                            bool isSecondaryIndicesType;

                            sourceTableDef.GetIndexInfo(layerIndex, out isSecondaryIndicesType, out nodeIndexType);
                            // A layer is used only if GetIndexInfo reports the flag true for every
                            // index in it; one false drops the whole layer and the tree stays at
                            // the previous node.
                            if (isSecondaryIndicesType == false)
                            {
                                hasError = true;
                                break;
                            }

                            uint tmp;
                            // Reads this index's value from the target's primary index list; the
                            // true flag selects the primary-index reading.
                            sourceTableDef.GetIndexValue(nodeIndexType, entry.PrimiaryIdx.IdxValueList, true, out tmp);
                            indiceValues.Add(tmp);

                            // Indices in one layer form one node, joined with "&", e.g. two values
                            // named A and B give "A&B".
                            if (isPrefix == false)
                                displayStringBuilder.Append("&");
                            displayString = GetNodeText(nodeIndexType, tmp);
                            displayStringBuilder.Append(displayString);

                            isPrefix = false;
                        }

                        if (hasError == false)
                        {
                            // Children are matched by their full value array, so a second target
                            // with the same layer values reuses the node instead of adding a
                            // duplicate.
                            IndiceNodeViewModel existingChildView = prevNode.GetIndiceNodeViewModel(indiceValues.ToArray());
                            if (existingChildView == null)
                            {
                                existingChildView = new IndiceNodeViewModel(nodeIndexType, string.Empty, displayStringBuilder.ToString(), indiceValues.ToArray(), prevNode);
                                prevNode.AddIndiceNodeViewModel(existingChildView);
                                _indicesList.Add(existingChildView.IndexDisplayName);

                                // Only a node created for layer 0 receives the primary indices; an
                                // existing node keeps the ones it got first.
                                if (layerID == 0)
                                {
                                    // set the primary indices selection
                                    existingChildView.SetPrimaryIndices(entry.PrimiaryIdx);
                                }
                            }
                            prevNode = existingChildView;
                        }//if (hasError == false)                        
                    }

                    // The deepest layer node reached, or the table root if no layer qualified,
                    // becomes the parent for the secondary indices.
                    IndiceNodeViewModel primaryIndicesLeafNode = prevNode;
                    AddSecondaryIndices(entry.secondaryIndices, primaryIndicesLeafNode, sourceTableDef, secondaryIndexSeqInfo, isVolumeModule);

                    if (entry.SimilarModSecIndices != null)
                    {
                        // Similar-module secondary indices hang under the same primary leaf as the
                        // target's own ones.
                        if (addSimilarModSecondaryIndices)
                        {
                            AddSecondaryIndices(entry.SimilarModSecIndices, primaryIndicesLeafNode, sourceTableDef, secondaryIndexSeqInfo, isVolumeModule);
                        }
                    }
                } //foreach (BatchCopyIndices entry in targetIndicesOfMatchingTable)

                tableNodeViewModel.IsNodeExpanded = true;
                // Tables for which no target produced a node are left out of the tree.
                if (tableNodeViewModel.ChildNodesList.Count > 0)
                    m_indiceViewModelsList.Add(tableNodeViewModel);

            }//foreach (ITableDefinition sourceTableDef in m_sourceTableDefinitionsList)

            // DEVICE_RX is listed as DEVICE PAIR; the SelectedIndex setter converts it back.
            if (_indicesList.Any(x => x.Equals(DeviceRx, StringComparison.OrdinalIgnoreCase)))
            {
                _indicesList.Remove(DeviceRx);
                _indicesList.Add(DevicePair);
            }

            // Order and upper-casing must come before the pruning, which removes names whose nodes
            // yield no values.
            ReArrangeIndexPositions(_indicesList);

            RemoveIndicesIfNoChildrenPresent();

            RaisePropertyChanged("IndicesList");
        }

        private void RemoveIndicesIfNoChildrenPresent()
        {
            if (_indicesList == null || _indicesList.Count == 0)
                return;
            // Iterates a copy because names are removed from the set inside the loop.
            List<string> tempIndices = _indicesList.ToList();

            List<IndicesSelectionViewModel> allValues;
            foreach (string index in tempIndices)
            {
                if (index == DevicePair)
                {
                    // DEVICE PAIR has no nodes of its own, so its values are looked up under
                    // DEVICE_RX.
                    allValues = UpdateIndexValues(DeviceRx);
                }
                else
                {
                    allValues = UpdateIndexValues(index);
                }

                if (allValues == null || allValues.Count == 0)
                    _indicesList.Remove(index);
            }
        }

        private void ReArrangeIndexPositions(HashSet<string> indicesList)
        {
            // Example: INSTANCE, DEVICE PAIR, RxSampleRate, TxSampleRate first moves INSTANCE to
            // the end, then TxSampleRate goes right after DEVICE PAIR and RxSampleRate after it,
            // giving DEVICE PAIR, TxSampleRate, RxSampleRate, INSTANCE, then upper-cased.
            List<string> reArrangedList = indicesList.ToList();
            indicesList.Clear();
            if (reArrangedList.Contains(IndexTypeInstance))
            {
                reArrangedList.Remove(IndexTypeInstance);
                reArrangedList.Add(IndexTypeInstance);
            }

            int deviceIndicesPos = reArrangedList.FindIndex(x => x == DevicePair);
            // Without DEVICE PAIR the sample-rate entries stay where they are; only INSTANCE has
            // moved.
            if (deviceIndicesPos == -1)
            {
                indicesList.UnionWith(reArrangedList.Select(x => x.ToUpper()));
                return;
            }

            if (reArrangedList.Contains(IndexTypeTxSampleRate))
            {
                reArrangedList.Remove(IndexTypeTxSampleRate);
                // The pre-increment puts TxSampleRate one slot after DEVICE PAIR and advances the
                // position, so RxSampleRate follows it.
                reArrangedList.Insert(++deviceIndicesPos, IndexTypeTxSampleRate);
            }
            if (reArrangedList.Contains(IndexTypeRxSampleRate))
            {
                reArrangedList.Remove(IndexTypeRxSampleRate);
                // using this insert will shift the position
                reArrangedList.Insert(++deviceIndicesPos, IndexTypeRxSampleRate);
            }

            indicesList.UnionWith(reArrangedList.Select( x=> x.ToUpper()));

        }

        private void Reset()
        {
            m_indiceViewModelsList.Clear();
            _indicesList.Clear();
            // Cleared in place without a change event; the UpdateViewModel call that runs Reset
            // raises only IndicesList.
            IndexValuesSelections.Clear();

        }

        public void UpdateSelectedIndexValues()
        {
            if (string.IsNullOrEmpty(SelectedIndex))
            {
                // No index chosen: the value list is emptied and the view is told, since the list
                // object itself is not replaced.
                IndexValuesSelections.Clear();
                RaisePropertyChanged("IndexValuesSelections");
                return;
            }
            IndexValuesSelections = UpdateIndexValues(SelectedIndex);

        }

        private List<IndicesSelectionViewModel> UpdateIndexValues(string selectedIndex)
        {
            // One entry per distinct node text, so matching nodes in different branches with the
            // same text share one selection entry.
            HashSet<IndicesSelectionViewModel> tempIndicesNodes = new HashSet<IndicesSelectionViewModel>();
            IndicesSelectionViewModel viewModel;
            Queue<IndiceNodeViewModel> indexNodes;
            // Breadth-first search from each table root; a node whose index name matches is
            // collected and its children are not searched further.
            foreach (IndiceNodeViewModel node in m_indiceViewModelsList)
            {
                indexNodes = new Queue<IndiceNodeViewModel>();
                indexNodes.Enqueue(node); ;
                while (indexNodes.Any())
                {
                    IndiceNodeViewModel tempNode = indexNodes.Dequeue();
                    // Case-insensitive, so the upper-cased names in the index list still match the
                    // nodes' own names.
                    if (tempNode.IndexDisplayName.Equals(selectedIndex, StringComparison.OrdinalIgnoreCase))
                    {
                        viewModel = tempIndicesNodes.FirstOrDefault(x => x.Title.Equals(tempNode.Text, StringComparison.OrdinalIgnoreCase));
                        if (viewModel == null)
                        {
                            viewModel = new IndicesSelectionViewModel() { Title = tempNode.Text, SelectionState = true };
                            tempIndicesNodes.Add(viewModel);
                        }
                        // Folds each matching node's selection into the entry: all selected gives
                        // true, all unselected false, any mix or undetermined node null.
                        viewModel.SetSelectionSate(tempNode.IsSelected);
                    }
                    else  if (tempNode.ChildNodesList != null)
                    {
                        foreach (IndiceNodeViewModel child in tempNode.ChildNodesList)
                        {
                            indexNodes.Enqueue(child);
                        }
                    }
                }
            }
            return tempIndicesNodes.ToList();
        }

        public void UpdateTreeSelections(IndicesSelectionViewModel SelectedIndexValue, bool selectionState)
        {
            // Nothing to update until an index type is chosen.
            if (string.IsNullOrEmpty(SelectedIndex))
                return;
            Stack<IndiceNodeViewModel> indexNodes;
            IndiceNodeViewModel tempNode;
            // Depth-first walk per table; every node of the selected index type whose text equals
            // the entry title gets the new state, and matching nodes are not descended into.
            foreach (IndiceNodeViewModel node in m_indiceViewModelsList)
            {
                indexNodes = new Stack<IndiceNodeViewModel>();
                indexNodes.Push(node);
                while (indexNodes.Any())
                {
                    tempNode = indexNodes.Pop();
                    if (tempNode.IndexDisplayName.Equals(SelectedIndex, StringComparison.OrdinalIgnoreCase))
                    {
                        if (tempNode.Text.Equals(SelectedIndexValue.Title))
                            tempNode.IsSelected = selectionState;
                    }
                    else if (tempNode.ChildNodesList != null)
                    {
                        foreach (IndiceNodeViewModel child in tempNode.ChildNodesList)
                        {
                            indexNodes.Push(child);
                        }
                    }
                }
            }
        }
       
        private void AddSecondaryIndices(List<SecondaryIndices> secondaryIndicesList,IndiceNodeViewModel primaryIndicesLeafNode, ITableDefinition sourceTableDef, TABLE_INDEX_INFO[] secondaryIndexSeqInfo,bool isVolumeModule)
        {
            string displayString;
            // Each secondary entry starts again at the primary leaf, so entries sharing values
            // share nodes below it.
            foreach (SecondaryIndices entry in secondaryIndicesList)
            {
                IndiceNodeViewModel indiceNodeViewModel = primaryIndicesLeafNode;
                foreach (uint layerID in sourceTableDef.LayerSequence.Keys)
                {
                    List<uint> layerIndicesList = sourceTableDef.LayerSequence[layerID];
                    StringBuilder displayStringBuilder = new StringBuilder();
                    List<uint> indiceValues = new List<uint>();
                    bool hasError = false;
                    bool isPrefix = true;
                    TABLE_INDEX nodeIndexType = 0;
                    foreach (uint layerIndex in layerIndicesList)
                    {
                        bool isSecondaryIndicesType;
                        sourceTableDef.GetIndexInfo(layerIndex, out isSecondaryIndicesType, out nodeIndexType);
                        // Reverse of the primary walk: layers are kept only when GetIndexInfo
                        // reports the flag false for every index in them.
                        if (isSecondaryIndicesType == true)
                        {
                            hasError = true;
                            break;
                        }

                        // The entry's values are copied into a new array for GetIndexValue; the
                        // false flag selects the secondary-index reading.
                        uint[] idxVal = new uint[entry.IdxValueList.Count];
                        entry.IdxValueList.CopyTo(idxVal, 0);
                        uint tmp;
                        sourceTableDef.GetIndexValue(nodeIndexType, idxVal, false, out tmp);
                        indiceValues.Add(tmp);

                        if (isPrefix == false)
                            displayStringBuilder.Append("&");
                       
                        displayString = GetNodeText(nodeIndexType, tmp);
                        displayStringBuilder.Append(displayString);

                        isPrefix = false;
                    }

                    if (hasError == false)
                    {
                        IndiceNodeViewModel existingIndiceViewModel = indiceNodeViewModel.GetIndiceNodeViewModel(indiceValues.ToArray());
                        if (existingIndiceViewModel == null)
                        {
                            existingIndiceViewModel = new IndiceNodeViewModel(nodeIndexType, string.Empty, displayStringBuilder.ToString(), indiceValues.ToArray(), indiceNodeViewModel);
                            _indicesList.Add(existingIndiceViewModel.IndexDisplayName);
                            indiceNodeViewModel.AddIndiceNodeViewModel(existingIndiceViewModel);
                        }
                        indiceNodeViewModel = existingIndiceViewModel;
                    }
                }//foreach (uint layerID in sourceTableDef.LayerSequence.Keys)

                // the layer-wise indices are traversed, now we will traverse rest of the secondary Indices
                for (int j = 0; j < secondaryIndexSeqInfo.Length; ++j)
                {
                    // One tree level per index in order, each node matched by its single value.
                    TABLE_INDEX_INFO tableIndexInfo = secondaryIndexSeqInfo[j];
                    uint[] idxVal = new uint[entry.IdxValueList.Count];
                    entry.IdxValueList.CopyTo(idxVal, 0);
                    uint tmp;
                    sourceTableDef.GetIndexValue(tableIndexInfo.TableIndex, idxVal, false, out tmp);

                    IndiceNodeViewModel existingIndiceViewModel = indiceNodeViewModel.GetIndiceNodeViewModel(tmp);
                    if (existingIndiceViewModel == null)
                    {
                        displayString = GetNodeText(tableIndexInfo.TableIndex, tmp);
                       
                        // In a volume module a node gets the extra constructor flag when the index
                        // after it is an AFE voice RX or TX port; the length check keeps j+1 in
                        // range.
                        if (isVolumeModule && j < secondaryIndexSeqInfo.Length -1
                            && (secondaryIndexSeqInfo[j+1].TableIndex == TABLE_INDEX.AFE_VOICE_PORT_ID_RX || secondaryIndexSeqInfo[j+1].TableIndex == TABLE_INDEX.AFE_VOICE_PORT_ID_TX))
                        {
                            existingIndiceViewModel = new IndiceNodeViewModel(tableIndexInfo.TableIndex, BatchCopyUtility.GetPrefixText(tableIndexInfo.TableIndex), displayString, tmp, indiceNodeViewModel, true);
                        }
                        else
                            existingIndiceViewModel = new IndiceNodeViewModel(tableIndexInfo.TableIndex, BatchCopyUtility.GetPrefixText(tableIndexInfo.TableIndex), displayString, tmp, indiceNodeViewModel);
                        
                        _indicesList.Add(existingIndiceViewModel.IndexDisplayName);

                        indiceNodeViewModel.AddIndiceNodeViewModel(existingIndiceViewModel);
                    }

                    indiceNodeViewModel = existingIndiceViewModel;
                }

                // The deepest node reached for this entry holds the secondary indices it stands
                // for.
                indiceNodeViewModel.SetSecondaryIndices(entry);

            }//foreach (SecondaryIndices entry in secondaryIndicesList)
        }

        public void SetInputIndicesDef(Dictionary<TABLE_INDEX, Dictionary<uint, string>> indicesMap,
                                                    Dictionary<uint, string> PIDDefMap,
                                                    Dictionary<uint, string> MIDDefMap)
        {
            // Stored by reference; GetNodeText reads these maps on every node it names.
            m_indicesMap = indicesMap;
            m_PIDDefMap = PIDDefMap;
            m_MIDDefMap = MIDDefMap;
        }

        /// <summary>
        /// Collects the selection one first-layer subtree at a time; each child returns null when
        /// nothing under it is picked, and those results are skipped.
        /// </summary>
        public IList<BatchCopyIndices> GetSelectedTargetIndices(IList<uint> selectedPIDs)
        {
            List<BatchCopyIndices> retVal = new List<BatchCopyIndices>();
            BatchCopyIndices tmp;
            foreach (IndiceNodeViewModel tableNode in m_indiceViewModelsList)
            {
                foreach (IndiceNodeViewModel routingNode in tableNode.ChildNodesList)
                {
                    // The first value of a table root is the table ID it was built with.
                    tmp = routingNode.GetSelectedBatchCopyIndices(tableNode.GetIndiceValues()[0], selectedPIDs);
                    if (tmp != null)
                    {
                        retVal.Add(tmp);
                    }
                }
            }

            return retVal;
        }

        private string GetNodeText(TABLE_INDEX tableIndex, uint indiceValue)
        {
            // PID and MID names take priority for INSTANCE and MODULE, then the general map for
            // the type, then a fallback.
            if ((tableIndex == TABLE_INDEX.INSTANCE) && (m_PIDDefMap.ContainsKey(indiceValue) == true))
            {
                return m_PIDDefMap[indiceValue];
            }
            if ((tableIndex == TABLE_INDEX.MODULE) && (m_MIDDefMap.ContainsKey(indiceValue) == true))
            {
                return m_MIDDefMap[indiceValue];
            }
            if ((m_indicesMap.ContainsKey(tableIndex) == true) && (m_indicesMap[tableIndex].ContainsKey(indiceValue) == true))
            {
                return m_indicesMap[tableIndex][indiceValue];
            }

            // Fallback name from the enum name and the value as eight hex digits, e.g. MODULE with
            // 0x10 gives "MODULE_0x00000010".
            return tableIndex + "_0x" + indiceValue.ToString("X8");
        }

        public void ClearSelection()
        {
            // Only the table roots are set here; any effect on deeper nodes comes from
            // IndiceNodeViewModel.
            foreach (IndiceNodeViewModel tableNode in m_indiceViewModelsList)
            {
                tableNode.IsSelected = false;
            }
        }
    }


    /// <summary>
    /// One distinct value of the selected index type, with a tri-state selection combined over all
    /// tree nodes that carry that value.
    /// </summary>
    class IndicesSelectionViewModel : INotifyPropertyChanged
    {
        public string Title { get; set; }
        private bool? _selectionState;
        public bool? SelectionState
        {
            get
            {
                return _selectionState;
            }
            set
            {
                _selectionState = value;
                RaisePropertyChanged("SelectionState");
            }
        }
        /// <summary>
        /// False until the first node is folded in, so the first call copies the node's state and
        /// later calls only combine with it.
        /// </summary>
        bool isSelectionStateChanged = false;

        public IndicesSelectionViewModel()
        {
            // Default before any node is folded in; the setter raises the change event.
            SelectionState = true;
        }

        public void SetSelectionSate(bool? IsSelected)
        {
            if (isSelectionStateChanged == false)
            {
                if (IsSelected == null)
                {
                    SelectionState = null;
                }
                else if (IsSelected.Value == true)
                {
                    SelectionState = true;
                }
                else
                {
                    SelectionState = false;
                }

                isSelectionStateChanged = true;
            }
            else
            {
                // After the first node: an undetermined side or a disagreement gives null,
                // agreement keeps the state, and once null it stays null.
                if (IsSelected == null || SelectionState == null)
                    SelectionState = null;
                else if (SelectionState.Value == true && IsSelected.Value == false)
                    SelectionState = null;
                else if (SelectionState.Value == false && IsSelected.Value == true)
                    SelectionState = null;
            }

        }
        public override string ToString()
        {
            // Lets the view show the value's title when it renders the entry as text.
            return Title;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
