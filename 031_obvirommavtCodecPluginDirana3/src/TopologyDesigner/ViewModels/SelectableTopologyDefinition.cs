/*
 * Wraps a topology with a checked flag for use in a checkbox list. The static factory keeps only
 * the topologies whose direction matches an area's direction, starts them unchecked, and then
 * checks those whose ID appears in a given list. GetSelectedTopologyIds reads the checked IDs back
 * out. The private constructor means instances come only from the factory.
 */
#region

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;

#endregion

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.ViewModels
{
    public class SelectableTopologyDefinition : INotifyPropertyChanged
    {
        #region MEMBER VARIABLES

        private bool m_isSelected;
        private TopologyDefinition m_topologyDefinition;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Raises change notification so that a checkbox bound to it updates when UpdateSelection
        /// sets it.
        /// </summary>
        public bool IsSelected
        {
            get { return m_isSelected; }
            set
            {
                m_isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Read-only: the wrapped topology is fixed at construction.
        /// </summary>
        public TopologyDefinition TopologyDefinitionInstance
        {
            get { return m_topologyDefinition; }
        }

        #endregion

        #region INOTIFYPROPERTYCHANGED_IMPLEMENTATION

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region CONSTRUCTOR

        private SelectableTopologyDefinition(TopologyDefinition topologyDefinition, bool isSelected)
        {
            m_topologyDefinition = topologyDefinition;
            m_isSelected = isSelected;
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Filters first and then marks, so IDs of topologies in the other direction are silently
        /// ignored.
        /// </summary>
        public static ObservableCollection<SelectableTopologyDefinition> GetSelectableTopologyDefinitions(
            ReadOnlyObservableCollection<TopologyDefinition> topologyDefinitions,
            List<uint> selectedTopologyIds,
            AreaDefinition.AREA_DIRECTION areaDirection)
        {
            ObservableCollection<SelectableTopologyDefinition> resultSelectableTopologyDefinitions =
                GetSelectableTopologyDefinitions(topologyDefinitions, areaDirection);

            UpdateSelection(resultSelectableTopologyDefinitions, selectedTopologyIds);

            return resultSelectableTopologyDefinitions;
        }

        /// <summary>
        /// An RX area keeps only RX topologies and a TX area only TX ones; any other direction
        /// value on either side matches nothing. Input order is kept, and every item starts
        /// unchecked.
        /// </summary>
        public static ObservableCollection<SelectableTopologyDefinition> GetSelectableTopologyDefinitions(
            ReadOnlyObservableCollection<TopologyDefinition> topologyDefinitions,
            AreaDefinition.AREA_DIRECTION areaDirection)
        {
            ObservableCollection<SelectableTopologyDefinition> resultSelectableTopologyDefinitions = new ObservableCollection<SelectableTopologyDefinition>();
            SelectableTopologyDefinition selectableTopologyDefinition;

            foreach (TopologyDefinition topologyDefinitionItem in topologyDefinitions)
            {
                if ((areaDirection == AreaDefinition.AREA_DIRECTION.RX &&
                     topologyDefinitionItem.TopologyDirection == TopologyDefinition.TOPOLOGY_DIRECTION.RX) ||
                    (areaDirection == AreaDefinition.AREA_DIRECTION.TX &&
                     topologyDefinitionItem.TopologyDirection == TopologyDefinition.TOPOLOGY_DIRECTION.TX))
                {
                    selectableTopologyDefinition = new SelectableTopologyDefinition(topologyDefinitionItem, false);
                    resultSelectableTopologyDefinitions.Add(selectableTopologyDefinition);
                }
            }

            return resultSelectableTopologyDefinitions;
        }

        /// <summary>
        /// A null ID list leaves every item as it is, and IDs with no matching item are ignored.
        /// Items are only ever set to true, never cleared.
        /// </summary>
        public static void UpdateSelection(ObservableCollection<SelectableTopologyDefinition> selectableTopologyDefinitions, List<uint> selectedTopologyIds)
        {
            if (selectedTopologyIds != null)
            {
                foreach (SelectableTopologyDefinition selectableTopologyDefinitionItem in selectableTopologyDefinitions)
                {
                    if (selectedTopologyIds.Contains(selectableTopologyDefinitionItem.TopologyDefinitionInstance.TopologyID))
                    {
                        selectableTopologyDefinitionItem.IsSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the IDs in collection order; for example, items 1 (checked), 2 and 4 (checked)
        /// give [1, 4]. An empty collection gives an empty list.
        /// </summary>
        public static List<uint> GetSelectedTopologyIds(ObservableCollection<SelectableTopologyDefinition> selectableTopologyDefinitions)
        {
            List<uint> getSelectedTopologyIds = new List<uint>();

            foreach (SelectableTopologyDefinition selectableTopologyDefinitionItem in selectableTopologyDefinitions)
            {
                if (selectableTopologyDefinitionItem.IsSelected)
                {
                    getSelectedTopologyIds.Add(selectableTopologyDefinitionItem.TopologyDefinitionInstance.TopologyID);
                }
            }

            return getSelectedTopologyIds;
        }

        #endregion
    }
}
