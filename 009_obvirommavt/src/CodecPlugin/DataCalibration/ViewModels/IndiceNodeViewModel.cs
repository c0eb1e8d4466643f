/*
 * Models one node of a tree of index values with a three-state check box: true, false, or null
 * when its children disagree. Setting IsSelected pushes the new value down to every descendant. It
 * then asks the parent to recompute its own state from its children, and that recomputation
 * continues upward, so the tree stays consistent. Children are attached through
 * AddIndiceNodeViewModel and exposed read-only for binding. A node can also carry a CodecPPData
 * record whose payload bytes UpdatePayload overwrites in place.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;

using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions;
using obviro.mm.avt.CodecPlugin.DataCalibration.ViewModels;

namespace obviro.mm.avt.CodecPlugin.DataCalibration.ViewModels
{
    public class IndiceNodeViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Returns the combined "index:node" name built in the constructor, so two nodes with the
        /// same index and node names share an id.
        /// </summary>
        public string AutomationId
        {
            get { return m_nodeName; }
        }

        #region NodeName
        private string m_nodeName;
        public string NodeName
        {
            get { return m_nodeName; }
            set
            {
                m_nodeName = value;
                RaisePropertyChanged("NodeName");
            }
        }
        #endregion

        #region Cal data node specific
        private CodecPPData m_codecPPData;
        public CodecPPData CodecPPDataInstance
        {
            get
            {
                return m_codecPPData;
            }
        }
        #endregion

        #region Selection
        /// <summary>
        /// Starts unchecked. Null stands for a mixed state among the children.
        /// </summary>
        private bool? m_isSelected = false;
        public bool? IsSelected
        {
            get { return m_isSelected; }
            set
            {
                SetIsSelected(value, updateChildren: true, updateParent: true);
            }
        }
        /// <summary>
        /// The two flags keep each recursion one-way. Children are called with updateParent false,
        /// so they do not each call back up. VerifyCheckState calls with updateChildren false, so a
        /// recomputed parent state never overwrites the children it was derived from.
        /// </summary>
        private void SetIsSelected(bool? value, bool updateChildren, bool updateParent)
        {
            // Returning on an unchanged value ends the upward chain early and avoids a redundant
            // change notification.
            if (value == m_isSelected)
            {
                return;
            }
            m_isSelected = value;

            // Update all child nodes if IsSelected.HasValue(on first selection)
            if (updateChildren && m_isSelected.HasValue)
            {
                // A null state is never pushed down, because a mixed parent has no single value to
                // hand to its children.
                foreach (var childNode in ChildNodesList)
                {
                    childNode.SetIsSelected(m_isSelected, updateChildren: true, updateParent: false);
                }
            }

            // The parent is told only after the children are updated, so its recount sees their
            // new values.
            if (updateParent)
            {
                if (m_parentNode != null)
                {
                    m_parentNode.VerifyCheckState();
                }
            }

            RaisePropertyChanged("IsSelected");

        }
        /// <summary>
        /// Derives the state from the direct children. All true gives true, all false gives false,
        /// and any mismatch such as true then false gives null and stops the scan. With no children
        /// the loop does not run and the state stays null.
        /// </summary>
        private void VerifyCheckState()
        {
            bool? state = null; // IsSelectedproperty is a Nullable of boolean
            for (int i = 0; i < m_childNodesList.Count; ++i)
            {
                bool? childNodeState = m_childNodesList[i].IsSelected;
                if (i == 0)
                {
                    state = childNodeState;
                }
                else
                {
                    if (state != childNodeState)
                    {
                        state = null;
                        break;
                    }
                }
            }
            // Passing updateParent true continues the walk upward until a node's state is
            // unchanged or the root is reached.
            SetIsSelected(state, updateChildren: false, updateParent: true);
        }
        #endregion

        #region Indice Node stuff
        private uint m_indiceValue;
        public uint IndiceValue
        {
            get { return m_indiceValue; }
        }

        #endregion

        #region Child Nodes list handling
        // Listen to all notifications. hence exposed as ObservableCollection
        private ObservableCollection<IndiceNodeViewModel> m_childNodesList;

        // To Bind in XAML
        private ReadOnlyObservableCollection<IndiceNodeViewModel> m_readOnlyChildNodesList;
        public ReadOnlyObservableCollection<IndiceNodeViewModel> ChildNodesList
        {
            get { return m_readOnlyChildNodesList; }
        }
        #endregion

        #region ParentNode stuff
        private IndiceNodeViewModel m_parentNode;
        public IndiceNodeViewModel ParentNode
        {
            get { return m_parentNode; }
        }
        #endregion

        public IndiceNodeViewModel(string indexName, string nodeName, uint indiceValue, IndiceNodeViewModel parentNode)
        {
            // Joins the index name and node name with a colon, for example "Gain" and "Step2" give
            // "Gain:Step2". The parent link is set here, but adding this node to the parent's
            // children is left to AddIndiceNodeViewModel on the parent.
            m_nodeName = indexName + ":" + nodeName;
            m_indiceValue = indiceValue;
            m_parentNode = parentNode;

            m_childNodesList = new ObservableCollection<IndiceNodeViewModel>();
            // The read-only wrapper views the same collection, so additions to m_childNodesList
            // appear in ChildNodesList together with their change events.
            m_readOnlyChildNodesList = new ReadOnlyObservableCollection<IndiceNodeViewModel>(m_childNodesList);
        }

        public void AddIndiceNodeViewModel(IndiceNodeViewModel inpIndiceNodeViewModel)
        {
            // Duplicates are not checked, so two children can share an IndiceValue. In that case
            // GetIndiceNodeViewModel returns the first one added.
            m_childNodesList.Add(inpIndiceNodeViewModel);
        }

        public IndiceNodeViewModel GetIndiceNodeViewModel(uint indiceValue)
        {
            // Searches only the direct children and returns null when none matches.
            return m_childNodesList.FirstOrDefault(indiceNodeViewModel => (indiceNodeViewModel.IndiceValue == indiceValue));
        }

        public void SetCodecPPData(CodecPPData codecPPData)
        {
            m_codecPPData = codecPPData;
        }

        /// <summary>
        /// Copies the bytes into the existing PayLoad array instead of replacing it, so anything
        /// holding that array sees the new values. It returns false and changes nothing when no
        /// CodecPPData is set or the lengths differ. For example, a 12-byte payload offered for a
        /// 16-byte PayLoad is refused.
        /// </summary>
        public bool UpdatePayload(byte[] payload)
        {
            if (m_codecPPData != null)
            {
                if (m_codecPPData.PayLoad.Length == payload.Length)
                {
                    Array.Copy(payload, m_codecPPData.PayLoad, payload.Length);
                    return true;
                }
                else
                {
                    // Payload lengths did not match
                    return false;
                }
            }
            // m_codecPPData may be null for non-leaf nodes
            return false;
        }
    }

}
