/*
 * One node of a tri-state check tree of index values. A node holds a label, its index value, an
 * optional entry used by leaf nodes, and its children. Checking a node pushes the value down to
 * every descendant, then recomputes each ancestor: an ancestor becomes true or false when all its
 * children agree and null when they differ. Leaf nodes can overwrite their entry's payload in
 * place.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions;

namespace obviro.mm.avt.CodecPlugin.Dirana3.DataCalibration.ViewModels
{
    public class IndiceNodeViewModel: INotifyPropertyChanged
    {
        private string m_nodeName;
        /// <summary>
        /// Null means the children are mixed; nodes start unchecked.
        /// </summary>
        private bool? m_isSelected = false;
        private CodecPPData m_codecPPData; // Designed for leaf node
        private uint m_indiceValue;
        private ObservableCollection<IndiceNodeViewModel> m_childNodesList;
        private ReadOnlyObservableCollection<IndiceNodeViewModel> m_readOnlyChildNodesList;

        private IndiceNodeViewModel m_parentNode;

        // Implementing INotifiyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                var eventArgs = new PropertyChangedEventArgs(propertyName);
                propertyChanged(this, eventArgs);
            }
        }

        public string AutomationId
        {
            get { return m_nodeName; }
        }
        public string NodeName
        {
            get { return m_nodeName; }
            set
            {
                m_nodeName = value;
                RaisePropertyChanged("NodeName");
            }
        }

        public CodecPPData CodecPPDataInstance
        {
            get { return m_codecPPData; }
        }

        public bool? IsSelected
        {
            get { return m_isSelected; }
            set
            {
                SetIsSelected(value, true, true);
            }
        }

        /// <summary>
        /// Returning on an unchanged value ends the recursion. Children are updated with
        /// updateParent false, so the parent is recomputed once by the node that started the change
        /// rather than once per child. A null value is not pushed down, so a mixed state reported
        /// by the children leaves them as they are.
        /// </summary>
        private void SetIsSelected(bool? value, bool updateChildren, bool updateParent)
        {
            if (value == m_isSelected)
            {
                return;
            }

            m_isSelected = value;

            if (updateChildren && m_isSelected.HasValue)
            {
                foreach (var childNode in ChildNodesList)
                {
                    childNode.SetIsSelected(m_isSelected, true, false);
                }
            }
            if (updateParent && m_parentNode != null)
            {
                m_parentNode.VerifyCheckState();
            }
            RaisePropertyChanged("IsSelected");
        }

        /// <summary>
        /// Children true, true, false give null; all true gives true. A node with no children gets
        /// null, because the loop never sets a value.
        /// </summary>
        private void VerifyCheckState()
        {
            bool? state = null;
            for (int i = 0; i < m_childNodesList.Count; i++)
            {
                bool? current = m_childNodesList[i].IsSelected;
                if (i == 0)
                {
                    state = current;
                }
                else if (state != current)
                {
                    state = null;
                    break;
                }
            }
            SetIsSelected(state, false, true);
        }

        public uint IndiceValue
        {
            get { return m_indiceValue; }
        }

        public ReadOnlyObservableCollection<IndiceNodeViewModel> ChildNodesList
        {
            get { return m_readOnlyChildNodesList; }
        }
        public IndiceNodeViewModel ParentNode
        {
            get { return m_parentNode; }
        }

        public IndiceNodeViewModel(string indexName, string nodeName, uint indiceValue, IndiceNodeViewModel parentNode)
        {
            // The stored name joins index name and node name with a colon, and AutomationId
            // returns that same text.
            this.m_nodeName = (indexName + ":" + nodeName);
            this.m_indiceValue = indiceValue;
            this.m_parentNode = parentNode;

            this.m_childNodesList = new ObservableCollection<IndiceNodeViewModel>();
            this.m_readOnlyChildNodesList = new ReadOnlyObservableCollection<IndiceNodeViewModel>(m_childNodesList);
        }

        public void AddIndiceNodeViewModel(IndiceNodeViewModel inpIndiceNodeViewModel)
        {
            m_childNodesList.Add(inpIndiceNodeViewModel);
        }

        /// <summary>
        /// Returns the first child with the given value, or null when none has it.
        /// </summary>
        public IndiceNodeViewModel GetIndiceNodeViewModel(uint indiceValue)
        {
            return m_childNodesList.FirstOrDefault(indiceNodeViewModel => indiceNodeViewModel.IndiceValue == indiceValue);
        }

        public void SetCodecPPData(CodecPPData codecPPData)
        {
            this.m_codecPPData = codecPPData;
        }

        /// <summary>
        /// Copies into the entry's existing array only when the lengths match, so every holder of
        /// that array sees the new bytes. Returns false when there is no entry or the lengths
        /// differ, leaving the old payload unchanged.
        /// </summary>
        public bool UpdatePayload(byte[] payload)
        {
            if (m_codecPPData != null)
            {
                if (m_codecPPData.PayLoad.Length == payload.Length)
                {
                    Array.Copy(payload, this.m_codecPPData.PayLoad, payload.Length);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }


    }
}
