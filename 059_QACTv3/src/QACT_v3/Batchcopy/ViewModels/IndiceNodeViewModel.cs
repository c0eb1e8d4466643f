/*
 * Models one node in a checkable tree of index values for a table, with a three-state check:
 * checking or unchecking a node pushes that state down to all its descendants, and each parent
 * recomputes its state from its children, becoming null when they differ. A node holds either a
 * single value or a copied array of values. Some nodes also hold primary or secondary indices.
 * Leaf selections are collected as PID lists, and a node that holds primary indices combines the
 * selected leaves' secondary indices with the selected PIDs into a BatchCopyIndices. Children of
 * index types are kept sorted by Text when they are added, and UpdateSelection walks the tree one
 * depth level at a time to check matching leaves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;

namespace QACT_v3.Batchcopy.ViewModels
{
    class IndiceNodeViewModel : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Implementation

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Set only through SetPrimaryIndices; while it is null, GetSelectedBatchCopyIndices
        /// returns null for this node.
        /// </summary>
        private PrimaryIndices m_primaryIndices;
        private SecondaryIndices m_secondaryIndices;

        public bool IsNodeExpanded
        {
            get
            {
                return m_isNodeExpanded;
            }
            set
            {
                m_isNodeExpanded = value;
                RaisePropertyChanged("IsNodeExpanded");
            }
        }
        bool m_isNodeExpanded;

        public string Text
        {
            get
            {
                return m_text;
            }
            set
            {
                m_text = value;
                RaisePropertyChanged("Text");
            }
        }
        string m_text;

        /// <summary>
        /// Set only by the array constructor; when it is null, GetIndiceValues falls back to the
        /// one value in m_indiceValue.
        /// </summary>
        uint[] m_indiceValuesList;

        public Nullable<bool> IsSelected
        {
            get
            {
                return m_isSelected;
            }
            set
            {
                SetIsSelected(value, true, true);
            }
        }
        /// <summary>
        /// Starts at false rather than null, so a new node counts as unchecked.
        /// </summary>
        Nullable<bool> m_isSelected = false;
        /// <summary>
        /// Returning early on an unchanged value ends the recursion. Children are updated with
        /// updateParent false, so they do not each re-check this node, and VerifyCheckState calls
        /// back with updateChildren false, so the parent never pushes its derived state down again.
        /// A null (mixed) state is never pushed to children. Example: the parent's children A and B
        /// are both false and A is set true; the parent then sees true and false, becomes null, and
        /// checks its own parent in turn.
        /// </summary>
        private void SetIsSelected(Nullable<bool> value, bool updateChildren, bool updateParent)
        {
            if (value == m_isSelected)
                return;

            m_isSelected = value;

            if (updateChildren && m_isSelected.HasValue)
            {
                foreach (IndiceNodeViewModel child in m_childNodesList)
                {
                    child.SetIsSelected(m_isSelected, true, false);
                }
            }

            if (updateParent && m_parentNode != null)
            {
                m_parentNode.VerifyCheckState();
            }

            RaisePropertyChanged("IsSelected");
        }
        /// <summary>
        /// Works out the children's common state: it is the first child's value if every child
        /// matches it, and null at the first difference. Nullable comparison treats two nulls as
        /// equal, and with no children the result stays null.
        /// </summary>
        void VerifyCheckState()
        {
            Nullable<bool> state=null;           
            for (int i = 0; i < m_childNodesList.Count; ++i)
            {
                Nullable<bool> current = m_childNodesList[i].IsSelected;
                if (i == 0)
                {
                    state = current;                    
                }
                else
                {
                    if (state != current)
                    {
                        state = null;
                        break;
                    }
                }
            }
            SetIsSelected(state, false, true);
        }

        TABLE_INDEX m_indexType;
        public string IndexDisplayName { get; set; }
        uint m_indiceValue;
        ObservableCollection<IndiceNodeViewModel> m_childNodesList = null;
        ReadOnlyObservableCollection<IndiceNodeViewModel> m_readOnlyChildNodesList = null;
        public ReadOnlyObservableCollection<IndiceNodeViewModel> ChildNodesList
        {
            get
            {
                return m_readOnlyChildNodesList;
            }
        }
        IndiceNodeViewModel m_parentNode;
        public IndiceNodeViewModel ParentNode
        {
            get
            {
                return m_parentNode;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// When hideChildNodes is true, ChildNodesList stays null, so a bound view shows no
        /// children, but children can still be added and still take part in selection and PID
        /// collection. This overload always builds Text as indexName + ":" + nodeText, even when
        /// indexName is empty.
        /// </summary>
        public IndiceNodeViewModel(TABLE_INDEX indexType, string indexName, string nodeText, uint indiceValue, IndiceNodeViewModel parentNode, bool hideChildNodes)
        {
            m_text = indexName + ":" + nodeText;
            IndexDisplayName = string.IsNullOrEmpty(indexName) ? indexType.ToString() : indexName;
            
            m_indexType = indexType;
            m_indiceValue = indiceValue;
            m_parentNode = parentNode;
            m_childNodesList = new ObservableCollection<IndiceNodeViewModel>();
            if (!hideChildNodes)
            {
                m_readOnlyChildNodesList = new ReadOnlyObservableCollection<IndiceNodeViewModel>(m_childNodesList);
            }
        }

        /// <summary>
        /// Text gets the "indexName:" prefix only when indexName is not exactly string.Empty;
        /// IndexDisplayName falls back to the enum name when indexName is null or empty.
        /// </summary>
        public IndiceNodeViewModel(TABLE_INDEX indexType, string indexName, string nodeText, uint indiceValue, IndiceNodeViewModel parentNode)
        {
            if (indexName != string.Empty)
            {
                m_text = indexName + ":" + nodeText;
            }
            else
            {
                m_text = nodeText;
            }
            
            IndexDisplayName = string.IsNullOrEmpty(indexName) ? indexType.ToString() : indexName;

            m_indexType = indexType;
            m_indiceValue = indiceValue;
            m_parentNode = parentNode;
            m_childNodesList = new ObservableCollection<IndiceNodeViewModel>();
            m_readOnlyChildNodesList = new ReadOnlyObservableCollection<IndiceNodeViewModel>(m_childNodesList);
        }

        public IndiceNodeViewModel(TABLE_INDEX indexType, string indexName, string nodeText, uint[] indiceValuesList, IndiceNodeViewModel parentNode)
        {
            if (indexName != string.Empty)
            {
                m_text = indexName + ":" + nodeText;
            }
            else
            {
                m_text = nodeText;
            }
            
            IndexDisplayName = string.IsNullOrEmpty(indexName) ? indexType.ToString() : indexName;
            m_indexType = indexType;

            // Copies the caller's array, so later changes to that array do not change this node's
            // values.
            m_indiceValuesList = new uint[indiceValuesList.Length];
            Array.Copy(indiceValuesList, m_indiceValuesList, indiceValuesList.Length);

            m_parentNode = parentNode;
            m_childNodesList = new ObservableCollection<IndiceNodeViewModel>();
            m_readOnlyChildNodesList = new ReadOnlyObservableCollection<IndiceNodeViewModel>(m_childNodesList);
        }

        #endregion

        #region helpers

        /// <summary>
        /// For the index types listed, the new node goes in front of the first child whose Text
        /// sorts after it, so children added only through this method stay ordered by Text and
        /// equal texts keep their insertion order. The comparison is a culture-aware string
        /// comparison, not a numeric one. For example, "P:10" sorts before "P:2". Nodes of any
        /// other type are appended to the end.
        /// </summary>
        public void AddIndiceNodeViewModel(IndiceNodeViewModel inpIndiceNodeViewModel)
        {
            if (inpIndiceNodeViewModel.m_indexType == TABLE_INDEX.SECONDARY_INDEX_1 ||
                inpIndiceNodeViewModel.m_indexType == TABLE_INDEX.PRIMARY_INDEX  ||
                inpIndiceNodeViewModel.m_indexType == TABLE_INDEX.SECONDARY_INDEX_2 ||
                inpIndiceNodeViewModel.m_indexType == TABLE_INDEX.SECONDARY_INDEX_3 ||
                inpIndiceNodeViewModel.m_indexType == TABLE_INDEX.SECONDARY_INDEX_4 ||
                inpIndiceNodeViewModel.m_indexType == TABLE_INDEX.SECONDARY_INDEX_5 ||
                inpIndiceNodeViewModel.m_indexType == TABLE_INDEX.PRIMARY_INDEX_CONCATENATION ||
                inpIndiceNodeViewModel.m_indexType == TABLE_INDEX.SECONDARY_INDEX_CONCATENATION
                )
            {
                for (int i=0 ; i < m_childNodesList.Count ; ++i)
                {
                    if (inpIndiceNodeViewModel.Text.CompareTo(m_childNodesList[i].Text) < 0)
                    {
                        m_childNodesList.Insert(i, inpIndiceNodeViewModel);
                        return;
                    }
                }

                m_childNodesList.Add(inpIndiceNodeViewModel);
            }
            else
            {
                m_childNodesList.Add(inpIndiceNodeViewModel);
            }
        }

        /// <summary>
        /// Linear search that returns the first child whose single value matches, or null if there
        /// is none; it does not look at m_indiceValuesList.
        /// </summary>
        public IndiceNodeViewModel GetIndiceNodeViewModel(uint indiceValue)
        {
            foreach (IndiceNodeViewModel childNode in m_childNodesList)
            {
                if (childNode.m_indiceValue == indiceValue)
                    return childNode;
            }

            return null;
        }

        /// <summary>
        /// Compares through GetIndiceValues, element by element and in order, so a single-value
        /// child matches a one-element array.
        /// </summary>
        public IndiceNodeViewModel GetIndiceNodeViewModel(uint[] indiceValues)
        {
            foreach (IndiceNodeViewModel childNode in m_childNodesList)
            {
                if (childNode.GetIndiceValues().SequenceEqual(indiceValues))
                    return childNode;
            }

            return null;
        }

        public void SetPrimaryIndices(PrimaryIndices primaryIndices)
        {
            m_primaryIndices = primaryIndices;
        }

        public void SetSecondaryIndices(SecondaryIndices secondaryIndices)
        {
            m_secondaryIndices = secondaryIndices;
        }

        /// <summary>
        /// Returns the stored array itself, not a copy, so changes the caller makes to it change
        /// this node.
        /// </summary>
        public uint[] GetIndiceValues()
        {
            if (m_indiceValuesList != null)
            {
                return m_indiceValuesList;
            }
            else
            {
                return new uint[] { m_indiceValue };
            }
        }

        /// <summary>
        /// Only leaves add values, and only when IsSelected is exactly true; the state of an inner
        /// node is ignored and only its descendants are read.
        /// </summary>
        public IList<uint> GetSelectedPIDs()
        {
            List<uint> selectedPIDs = new List<uint>();

            if (m_childNodesList.Count == 0)
            {
                if (this.IsSelected == true)
                {
                    return new List<uint>(GetIndiceValues());
                }
            }
            else
            {
                foreach (IndiceNodeViewModel child in m_childNodesList)
                {
                    selectedPIDs.AddRange(child.GetSelectedPIDs());
                }
            }

            return selectedPIDs;
        }

        public BatchCopyIndices GetSelectedBatchCopyIndices(uint tableId, IList<uint> selectedPIDs)
        {
            // A null (mixed) state passes this check, so a partly selected subtree still produces
            // a BatchCopyIndices, whose secondary list may be empty.
            if (m_primaryIndices == null || this.IsSelected == false)
            {
                return null;
            }
            else
            {
                List<SecondaryIndices> selectedSecondaryIndices;
                GetSelectedSecondaryIndices(out selectedSecondaryIndices, selectedPIDs);

                return new BatchCopyIndices(tableId, m_primaryIndices, selectedSecondaryIndices);
            }
        }

        /// <summary>
        /// Output is null only when this node is false; a true or mixed node always gets a list. A
        /// leaf that holds secondary indices emits one entry for each selected PID, copying its
        /// value list and replacing the last element with that PID. Example: IdxValueList {5,7,0}
        /// with PIDs {10,11} gives {5,7,10} and {5,7,11}. A leaf with no secondary indices gives an
        /// empty list. If IdxValueList is empty, the index -1 write throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void GetSelectedSecondaryIndices(out List<SecondaryIndices> selectedSecondaryIndices, IList<uint> selectedPIDs)
        {
            if (this.IsSelected == false)
            {
                selectedSecondaryIndices = null;
            }
            else
            {
                if (m_childNodesList.Count == 0 && m_secondaryIndices != null)
                {
                    selectedSecondaryIndices = new List<SecondaryIndices>();

                    foreach (uint selectedPID in selectedPIDs)
                    {
                        uint[] idxValues = new uint[m_secondaryIndices.IdxValueList.Count];
                        m_secondaryIndices.IdxValueList.CopyTo(idxValues, 0);

                        idxValues[idxValues.Count() - 1] = selectedPID;

                        SecondaryIndices newSecondaryIndices = new SecondaryIndices(idxValues);

                        selectedSecondaryIndices.Add(newSecondaryIndices);
                    }
                }
                else
                {
                    selectedSecondaryIndices = new List<SecondaryIndices>();

                    foreach (IndiceNodeViewModel child in m_childNodesList)
                    {
                        List<SecondaryIndices> subSelectedSecondaryIndices;
                        child.GetSelectedSecondaryIndices(out subSelectedSecondaryIndices, selectedPIDs);

                        if (subSelectedSecondaryIndices != null)
                        {
                            selectedSecondaryIndices.AddRange(subSelectedSecondaryIndices); 
                        }
                    }
                }
            }
        }

        /// <summary>
        /// selectedIndiceEntriesArr holds one entry list for each tree depth, and level picks the
        /// list that belongs to this node. When TableCoarseModeViewModel.HasMatchingEntry reports
        /// no match, the whole subtree is skipped. Matching leaves are set to true through the
        /// IsSelected setter, so their ancestors are updated too. Nothing is ever unchecked here,
        /// and the array must be long enough for the deepest level that is reached, or it throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void UpdateSelection(int level, IList<IndiceEntryViewModel>[] selectedIndiceEntriesArr)
        {
            if (!TableCoarseModeViewModel.HasMatchingEntry(GetIndiceValues(), selectedIndiceEntriesArr[level]))
            {
                return;
            }

            if (m_childNodesList.Count == 0)
            {
                this.IsSelected = true;
            }
            else
            {
                foreach (IndiceNodeViewModel childNode in m_childNodesList)
                {
                    childNode.UpdateSelection(level + 1, selectedIndiceEntriesArr);
                }
            }
        }

        /// <summary>
        /// Uses the same ordered comparison as GetIndiceNodeViewModel(uint[]) and returns the first
        /// match, or null.
        /// </summary>
        public IndiceNodeViewModel GetMatchingChildNode(uint[] indiceValues)
        {
            foreach (IndiceNodeViewModel node in m_childNodesList)
            {
                if (node.GetIndiceValues().SequenceEqual(indiceValues))
                {
                    return node;
                }
            }

            return null;
        }

        #endregion
    }
}
