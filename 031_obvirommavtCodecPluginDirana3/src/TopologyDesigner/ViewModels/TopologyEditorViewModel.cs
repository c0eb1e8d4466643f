/*
 * Backs the add/edit topology dialog and its module checklist. UpdateBindings loads a topology's
 * name, ID and direction. It also builds a checklist of the modules whose direction suits the
 * topology, with the topology's current modules already ticked. OK builds a fresh
 * TopologyDefinition from the form and the ticked modules and passes it to the added or updated
 * callback, chosen by IsActionEditing; Cancel passes null to the same callback.
 * SelectableModuleDefinition pairs each ModuleDefinition with a ticked flag and supplies static
 * helpers for filtering by direction, pre-ticking and collecting IDs.
 */
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;
using obviro.mm.avt.CodecPlugin.Dirana3.Models;
using System.ComponentModel;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.ViewModels
{
    public class TopologyDefinitionEditiorViewModel : DependencyObject, INotifyPropertyChanged, ITopologyModifier
    {
        private ModuleDataBase m_moduleDataBase;
        private PIDDataBase m_pIdDataBase;
        /// <summary>
        /// OK and Cancel use only one of these two callbacks per session, chosen by
        /// IsActionEditing.
        /// </summary>
        private TopologyDefinitionAdded m_OnTopologyAdded;
        private TopologyDefinitionUpdated m_OnTopologyUpdated;
        private string topologyName;
        private uint id;
        /// <summary>
        /// Dependency property whose change callback rebuilds the checklist for the new direction.
        /// </summary>
        public static readonly DependencyProperty SelectedTopologyDirectionProperty =
            DependencyProperty.Register("SelectedTopologyDirection", typeof(TopologyDefinition.TOPOLOGY_DIRECTION), typeof(TopologyDefinitionEditiorViewModel), new PropertyMetadata(OnSelectedTopologyDefinitionChangedPropertyChanged));
        private string m_EditorTitle;
        /// <summary>
        /// The checklist shown to the user; OK turns its IsSelected flags into the new module list.
        /// </summary>
        private ObservableCollection<SelectableModuleDefinition> completeModulesList;
        /// <summary>
        /// Dependency property whose change callback loads the PIDs of the highlighted checklist
        /// row.
        /// </summary>
        public static readonly DependencyProperty SelectedSelectableModuleDefinitionProperty =
            DependencyProperty.Register("SelectedSelectableModuleDefinition", typeof(SelectableModuleDefinition), typeof(TopologyDefinitionEditiorViewModel), new PropertyMetadata(OnSelectedSelectableModuleChangedPropertyChanged));
        private ObservableCollection<PIDDefinition> m_SelectedModulePIDDefinitions;
        public bool m_IsActionEditing = false;
        private ICommand m_okCommand;
        private ICommand m_cancelCommand;

        public string TopologyName
        {
            get
            {
                return topologyName;
            }
            set
            {
                topologyName = value;
                RaisePropertyChanged("TopologyName");
            }
        }

        public uint Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
                RaisePropertyChanged("Id");
            }
        }

        public TopologyDefinition.TOPOLOGY_DIRECTION SelectedTopologyDirection
        {
            get { return (TopologyDefinition.TOPOLOGY_DIRECTION)GetValue(SelectedTopologyDirectionProperty); }
            set { SetValue(SelectedTopologyDirectionProperty, value); }
        }

        /// <summary>
        /// Static WPF callback, raised only when the stored direction actually changes; it unboxes
        /// the enum values and forwards them to the view model.
        /// </summary>
        private static void OnSelectedTopologyDefinitionChangedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var m_TopologyDefinitionViewModel = d as TopologyDefinitionEditiorViewModel;
            if (m_TopologyDefinitionViewModel != null)
            {
                var oldTopologyDefinition = (TopologyDefinition.TOPOLOGY_DIRECTION)e.OldValue;
                var newTopologyDefinition = (TopologyDefinition.TOPOLOGY_DIRECTION)e.NewValue;

                m_TopologyDefinitionViewModel.SelectedTopologyDirectionChanged(oldTopologyDefinition, oldTopologyDefinition);
            }
        }

        public string EditorTitle
        {
            get
            {
                return m_EditorTitle;
            }
            set
            {
                m_EditorTitle = value;
                RaisePropertyChanged("EditorTitle");
            }
        }

        public ObservableCollection<SelectableModuleDefinition> CompleteModulesList
        {
            get
            {
                return completeModulesList;
            }
            set
            {
                completeModulesList = value;
                RaisePropertyChanged("CompleteModulesList");
            }
        }

        public SelectableModuleDefinition SelectedSelectableModuleDefinition
        {
            get { return (SelectableModuleDefinition)GetValue(SelectedSelectableModuleDefinitionProperty); }
            set { SetValue(SelectedSelectableModuleDefinitionProperty, value); }
        }

        /// <summary>
        /// Static WPF callback that forwards a change of highlighted checklist row to the owning
        /// view model.
        /// </summary>
        private static void OnSelectedSelectableModuleChangedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var topologyDefinitionEditiorViewModel = d as TopologyDefinitionEditiorViewModel;

            if (topologyDefinitionEditiorViewModel != null)
            {
                var oldSelectableModuleDefinition = e.OldValue as SelectableModuleDefinition;
                var newSelectableModuleDefinition = e.NewValue as SelectableModuleDefinition;

                topologyDefinitionEditiorViewModel.SelectedSelectableModuleChanged(oldSelectableModuleDefinition, newSelectableModuleDefinition);
            }
        }

        public ObservableCollection<PIDDefinition> SelectedModulePIDDefinitions
        {
            get
            {
                return m_SelectedModulePIDDefinitions;
            }
            set
            {
                m_SelectedModulePIDDefinitions = value;
                RaisePropertyChanged("SelectedModulePIDDefinitions");
            }
        }

        /// <summary>
        /// True for Edit and false for Add; it sets the title and decides which callback OK and
        /// Cancel use.
        /// </summary>
        public bool IsActionEditing
        {
            get
            {
                return m_IsActionEditing;
            }
            set
            {
                m_IsActionEditing = value;
                RaisePropertyChanged("IsActionEditing");
            }
        }

        public ICommand OkCommand
        {
            get
            {
                return m_okCommand;
            }
            set
            {
                m_okCommand = value;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return m_cancelCommand;
            }
            set
            {
                m_cancelCommand = value;
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        /// <summary>
        /// Stores the data sources and callbacks and creates the commands. The form itself is
        /// filled later by UpdateBindings, which takes the same sources and callbacks again.
        /// </summary>
        internal TopologyDefinitionEditiorViewModel(ModuleDataBase moduleDataBase, PIDDataBase pIdDataBase, TopologyDefinitionAdded onTopologyAdded, TopologyDefinitionUpdated onTopologyUpdated)
        {

            m_moduleDataBase = moduleDataBase;
            m_pIdDataBase = pIdDataBase;
            m_OnTopologyAdded = onTopologyAdded;
            m_OnTopologyUpdated = onTopologyUpdated;
            m_okCommand = new RelayCommand(UpdateTopology);
            m_cancelCommand = new RelayCommand(CancelUpdateTopology);
        }

        /// <summary>
        /// Fills the form for one add or edit session and can be called again on the same instance.
        /// selectedTopologyDefinition must not be null, because its fields are read directly.
        /// </summary>
        internal void UpdateBindings(ModuleDataBase moduleDataBase, PIDDataBase pIdDataBase, TopologyDefinitionAdded onTopologyAdded, TopologyDefinitionUpdated onTopologyUpdated, TopologyDefinition selectedTopologyDefinition, bool isActionEditing)
        {
            m_moduleDataBase = moduleDataBase;
            m_pIdDataBase = pIdDataBase;
            m_OnTopologyAdded = onTopologyAdded;
            m_OnTopologyUpdated = onTopologyUpdated;
            this.IsActionEditing = isActionEditing;
            if (isActionEditing)
            {
                EditorTitle = "Edit Topology";
            }
            else
            {
                EditorTitle = "Add Topology";
            }

            this.TopologyName = selectedTopologyDefinition.TopologyName;
            this.Id = selectedTopologyDefinition.TopologyID;
            // Setting the direction can fire SelectedTopologyDirectionChanged, which rebuilds the
            // checklist with nothing ticked. The next line then replaces it with a list pre-ticked
            // from the topology, so these two lines must stay in this order.
            this.SelectedTopologyDirection = selectedTopologyDefinition.TopologyDirection;
            this.CompleteModulesList = SelectableModuleDefinition.GetSelectableModuleDefinitions(m_moduleDataBase.GetModuleList(), selectedTopologyDefinition.ModuleList, SelectedTopologyDirection);
        }

        /// <summary>
        /// Builds a new TopologyDefinition instead of editing the old one, carrying over the form's
        /// ID, name and direction. Module order follows the checklist, not the topology's earlier
        /// order: if it held [9, 5] and the checklist lists 5, 7, 9 with 5 and 9 ticked, the result
        /// is [5, 9].
        /// </summary>
        private void UpdateTopology(object obj)
        {
            TopologyDefinition topologyDefinition = new TopologyDefinition(Id, TopologyName, SelectedTopologyDirection);
            List<uint> selectedModuleIds = SelectableModuleDefinition.GetSelectedModuleIds(CompleteModulesList);
            topologyDefinition.ClearModuleList();
            foreach (var moduleId in selectedModuleIds)
            {
                topologyDefinition.AddModule(moduleId);
            }

            // Add mode reports through the added callback and edit mode through the updated one;
            // if that callback is missing, the result is dropped.
            if (!this.IsActionEditing)
            {
                if (m_OnTopologyAdded != null)
                {
                    m_OnTopologyAdded(topologyDefinition);
                }
            }
            else
            {
                if (m_OnTopologyUpdated != null)
                {
                    m_OnTopologyUpdated(topologyDefinition);
                }
            }
        }

        /// <summary>
        /// Signals cancellation with null through the same callback that OK would use.
        /// </summary>
        private void CancelUpdateTopology(object obj)
        {
            if (!this.IsActionEditing)
            {
                if (m_OnTopologyAdded != null)
                {
                    m_OnTopologyAdded(null);
                }
            }
            else
            {
                if (m_OnTopologyUpdated != null)
                {
                    m_OnTopologyUpdated(null);
                }
            }
        }

        /// <summary>
        /// Throws NotSupportedException on every call; this editor receives its topology through
        /// UpdateBindings.
        /// </summary>
        public void SelectedTopologyChanged(TopologyDefinition topologyDefinition)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// In either mode, rebuilds the checklist for the current direction with every row
        /// unticked, so any ticks made before a direction change are lost. Nothing happens until a
        /// module database is set.
        /// </summary>
        private void SelectedTopologyDirectionChanged(TopologyDefinition.TOPOLOGY_DIRECTION oldTopologyDirection, TopologyDefinition.TOPOLOGY_DIRECTION newTopologyDirection)
        {
            if (m_moduleDataBase != null)
            {
                if (this.IsActionEditing == false)
                {
                    this.CompleteModulesList = SelectableModuleDefinition.GetSelectableModuleDefinitions(m_moduleDataBase.GetModuleList(), SelectedTopologyDirection);
                }
                else
                {
                    this.CompleteModulesList = SelectableModuleDefinition.GetSelectableModuleDefinitions(m_moduleDataBase.GetModuleList(), SelectedTopologyDirection);
                }
            }
        }

        /// <summary>
        /// Reads the property, which already holds the new row when WPF calls back. It loads the
        /// wrapped module's PIDs, or clears them when no row is highlighted.
        /// </summary>
        private void SelectedSelectableModuleChanged(SelectableModuleDefinition oldSelectableModuleDefinition, SelectableModuleDefinition newSelectableModuleDefinition)
        {
            if (SelectedSelectableModuleDefinition != null)
            {
                this.SelectedModulePIDDefinitions = m_pIdDataBase.GetPIDByID(SelectedSelectableModuleDefinition.ModuleDefinitionInstance.PIDList);
            }
            else
            {
                this.SelectedModulePIDDefinitions = null;
            }
        }
    }

    /// <summary>
    /// A checklist row: one ModuleDefinition plus whether the user has ticked it.
    /// </summary>
    public class SelectableModuleDefinition : INotifyPropertyChanged
    {
        private bool m_isSelected;

        private ModuleDefinition m_moduleDefinition;

        /// <summary>
        /// Raises change notification so a bound checkbox shows changes made from code, such as
        /// those made by UpdateSelection.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return m_isSelected;
            }
            set
            {
                m_isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Read-only, so the wrapped module stays the one given at construction.
        /// </summary>
        public ModuleDefinition ModuleDefinitionInstance
        {
            get
            {
                return m_moduleDefinition;
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        /// <summary>
        /// Private, so rows are created only inside this class, here by the direction filter.
        /// </summary>
        private SelectableModuleDefinition(ModuleDefinition moduleDefinition, bool isSelected)
        {
            this.m_moduleDefinition = moduleDefinition;
            this.m_isSelected = isSelected;
        }

        /// <summary>
        /// Builds the direction-filtered checklist, then ticks the rows whose module ID appears in
        /// selectedModuleIds.
        /// </summary>
        public static ObservableCollection<SelectableModuleDefinition> GetSelectableModuleDefinitions(ReadOnlyObservableCollection<ModuleDefinition> moduleDefinitions, ReadOnlyCollection<uint> selectedModuleIds, TopologyDefinition.TOPOLOGY_DIRECTION topologyDirection)
        {
            var selectedModuleDefinition = GetSelectableModuleDefinitions(moduleDefinitions, topologyDirection);

            // Update selection based on selectedModuleIds
            UpdateSelection(selectedModuleDefinition, selectedModuleIds);

            return selectedModuleDefinition;
            
        }
        /// <summary>
        /// Keeps the modules that suit the topology direction, all unticked, in the order given by
        /// moduleDefinitions.
        /// </summary>
        public static ObservableCollection<SelectableModuleDefinition> GetSelectableModuleDefinitions(ReadOnlyObservableCollection<ModuleDefinition> moduleDefinitions, TopologyDefinition.TOPOLOGY_DIRECTION topologyDirection)
        {
            var selectedModuleDefinition = new ObservableCollection<SelectableModuleDefinition>();
            SelectableModuleDefinition selectableModuleDefinition;
            foreach (var moduleDefinition in moduleDefinitions)
            {
                // An RX topology accepts any module not marked TX, and a TX topology accepts any
                // module not marked RX. So a TX module is dropped from an RX topology while an RX
                // module stays. A topology direction other than RX or TX matches no module and
                // gives an empty list.
                if ((topologyDirection == TopologyDefinition.TOPOLOGY_DIRECTION.RX &&
                    moduleDefinition.ModuleDirection != ModuleDefinition.MODULE_DIRECTION.TX) ||
                    (topologyDirection == TopologyDefinition.TOPOLOGY_DIRECTION.TX &&
                    moduleDefinition.ModuleDirection != ModuleDefinition.MODULE_DIRECTION.RX))
                {
                    selectableModuleDefinition = new SelectableModuleDefinition(moduleDefinition, false);

                    selectedModuleDefinition.Add(selectableModuleDefinition);
                }
            }

            return selectedModuleDefinition;
        }

        /// <summary>
        /// Only ever sets IsSelected to true and never clears it; a null ID list leaves every row
        /// as it was. IDs with no matching row are ignored.
        /// </summary>
        public static void UpdateSelection(ObservableCollection<SelectableModuleDefinition> selectableModuleDefinitions, ReadOnlyCollection<uint> selectedModuleIds)
        {
            if (selectedModuleIds != null)
            {
                foreach (var selectableModuleDefinition in selectableModuleDefinitions)
                {
                    if (selectedModuleIds.Contains(selectableModuleDefinition.ModuleDefinitionInstance.ModuleID))
                    {
                        selectableModuleDefinition.IsSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Collects the IDs of ticked rows in checklist order, returning an empty list if none are
        /// ticked.
        /// </summary>
        public static List<uint> GetSelectedModuleIds(ObservableCollection<SelectableModuleDefinition> selectableModuleDefinitions)
        {
            List<uint> selectedModuleIDs = new List<uint>();
            foreach (var selectableModuleDefinition in selectableModuleDefinitions)
            {
                if (selectableModuleDefinition.IsSelected)
                {
                    selectedModuleIDs.Add(selectableModuleDefinition.ModuleDefinitionInstance.ModuleID);
                }
            }

            return selectedModuleIDs;
        }
    }
}
