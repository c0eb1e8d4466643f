/*
 * Shows the areas from the area database and lets the user pick one, see the topologies it lists,
 * and choose which topologies of the same direction belong to it. Each of the three selection
 * dependency properties has a static change callback that forwards to an instance method. Choosing
 * an area rebuilds the area's topology list and the checkbox list of all matching topologies, then
 * selects the first topology. Every topology selection is passed on to a details browser that the
 * constructor creates. EditAreaCommand reads AreaEditingInProgress: true starts editing, and false
 * writes the checked IDs back into the area's TopologyList.
 */
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
#region

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;
using obviro.mm.avt.CodecPlugin.Dirana3.Models;

#endregion

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.ViewModels
{
    public class DataBaseDesignerViewModel : DependencyObject, INotifyPropertyChanged
    {
        #region MEMBER VARIABLES

        /// <summary>
        /// Caption for every message box this view model shows.
        /// </summary>
        private const string MESSAGEBOX_CAPTION = "DataBase Designer";

        /// <summary>
        /// Source of the area list read once during initialization.
        /// </summary>
        private AreaDataBase m_AreaDataBaseInstance;
        /// <summary>
        /// Supplies both the full topology list for the checkbox view and the lookup of an area's
        /// topology IDs.
        /// </summary>
        private TopologyDataBase m_TopologyDataBaseInstance;
        private ModuleDataBase m_ModuleDataBaseInstance;
        private PIDDataBase m_PIDDataBaseInstance;

        private ReadOnlyObservableCollection<AreaDefinition> m_AvailableAreas;
        /// <summary>
        /// Checkbox list of all topologies whose direction matches the selected area, pre-checked
        /// from the area's TopologyList; null while no area is selected.
        /// </summary>
        private ObservableCollection<SelectableTopologyDefinition> m_CompleteTopologyDefinitions;
        /// <summary>
        /// Topologies resolved from the selected area's ID list; null while no area is selected.
        /// </summary>
        private ObservableCollection<TopologyDefinition> m_SelectedAreaTopologyDefinitions;
        private ICommand m_editAreaCommand;

        /// <summary>
        /// Receives every topology selection from either list, through the ITopologyModifier
        /// interface.
        /// </summary>
        private ITopologyModifier m_TopologyDetailsBrowserViewModelInstance;
        /// <summary>
        /// The command runs after this flag has been set, so true means editing has just been
        /// switched on and false means it has just been switched off.
        /// </summary>
        private bool m_AreaEditingInProgress;

        #endregion

        #region DEPENDENCY PROPERTIES

        // Selected Area DataBase
        public AreaDefinition SelectedAreaDefinition
        {
            get { return (AreaDefinition) GetValue(SelectedAreaDefinitionProperty); }
            set { SetValue(SelectedAreaDefinitionProperty, value); }
        }

        /// <summary>
        /// WPF calls the change callback only when the stored value actually differs, so assigning
        /// the same area again does not rebuild anything.
        /// </summary>
        public static readonly DependencyProperty SelectedAreaDefinitionProperty =
            DependencyProperty.Register("SelectedAreaDefinition",
                typeof (AreaDefinition),
                typeof (DataBaseDesignerViewModel),
                new PropertyMetadata(OnSelectedAreaChangedPropertyChanged));


        /// <summary>
        /// Casts the sender back to this view model and hands the old and new values to the
        /// instance handler. Other senders are ignored.
        /// </summary>
        private static void OnSelectedAreaChangedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DataBaseDesignerViewModel dataBaseDesignerViewModel = d as DataBaseDesignerViewModel;
            if (dataBaseDesignerViewModel != null)
            {
                AreaDefinition oldAreaDefinition = e.OldValue as AreaDefinition;
                AreaDefinition newAreaDefinition = e.NewValue as AreaDefinition;
                dataBaseDesignerViewModel.SelectedAreaChanged(oldAreaDefinition, newAreaDefinition);
            }

        }

        // Selected Selectable Topology DataBase
        public SelectableTopologyDefinition SelectedSelectableTopologyDefinition
        {
            get { return (SelectableTopologyDefinition) GetValue(SelectedSelectableTopologyDefinitionProperty); }
            set { SetValue(SelectedSelectableTopologyDefinitionProperty, value); }
        }

        /// <summary>
        /// Selection within the checkbox list; a change forwards the wrapped topology to the
        /// details browser.
        /// </summary>
        public static readonly DependencyProperty SelectedSelectableTopologyDefinitionProperty =
            DependencyProperty.Register("SelectedSelectableTopologyDefinition",
                typeof (SelectableTopologyDefinition),
                typeof (DataBaseDesignerViewModel),
                new PropertyMetadata(OnSelectedSelectableTopologyChangedPropertyChanged));

        private static void OnSelectedSelectableTopologyChangedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DataBaseDesignerViewModel dataBaseDesignerViewModel = d as DataBaseDesignerViewModel;
            if (dataBaseDesignerViewModel != null)
            {
                SelectableTopologyDefinition oldSelectableTopology = e.OldValue as SelectableTopologyDefinition;
                SelectableTopologyDefinition newSelectableTopology = e.NewValue as SelectableTopologyDefinition;
                dataBaseDesignerViewModel.SelectedSelectableTopologyChanged(oldSelectableTopology, newSelectableTopology);
            }
        }


        // Selected Topology DataBase
        public TopologyDefinition SelectedTopologyDefinition
        {
            get { return (TopologyDefinition) GetValue(SelectedTopologyDefinitionProperty); }
            set { SetValue(SelectedTopologyDefinitionProperty, value); }
        }

        /// <summary>
        /// Selection within the area's own topology list; SelectedAreaChanged also sets it to the
        /// first topology of a newly chosen area.
        /// </summary>
        public static readonly DependencyProperty SelectedTopologyDefinitionProperty =
            DependencyProperty.Register("SelectedTopologyDefinition",
                typeof (TopologyDefinition),
                typeof (DataBaseDesignerViewModel),
                new PropertyMetadata(OnSelectedTopologyChangedPropertyChanged));

        private static void OnSelectedTopologyChangedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DataBaseDesignerViewModel dataBaseDesignerViewModel = d as DataBaseDesignerViewModel;
            if (dataBaseDesignerViewModel != null)
            {
                TopologyDefinition oldTopology = e.OldValue as TopologyDefinition;
                TopologyDefinition newTopology = e.NewValue as TopologyDefinition;
                dataBaseDesignerViewModel.SelectedTopologyChanged(oldTopology, newTopology);
            }
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Plain properties notify through INotifyPropertyChanged, while the dependency properties
        /// above notify bindings by themselves.
        /// </summary>
        public ReadOnlyObservableCollection<AreaDefinition> AvailableAreas
        {
            get { return m_AvailableAreas; }
            set
            {
                m_AvailableAreas = value;
                RaisePropertyChanged("AvailableAreas");
            }
        }

        public ObservableCollection<SelectableTopologyDefinition> CompleteTopologyDefinitions
        {
            get { return m_CompleteTopologyDefinitions; }
            set
            {
                m_CompleteTopologyDefinitions = value;
                RaisePropertyChanged("CompleteTopologyDefinitions");
            }
        }

        public ObservableCollection<TopologyDefinition> SelectedAreaTopologyDefinitions
        {
            get { return m_SelectedAreaTopologyDefinitions; }
            set
            {
                m_SelectedAreaTopologyDefinitions = value;
                RaisePropertyChanged("SelectedAreaTopologyDefinitions");
            }
        }

        /// <summary>
        /// Set once in the constructor; it raises no change notification, so a later replacement
        /// would not reach existing bindings.
        /// </summary>
        public ICommand EditAreaCommand
        {
            get { return m_editAreaCommand; }
            set { m_editAreaCommand = value; }
        }

        /// <summary>
        /// Read-only, so the browser instance created in the constructor stays the same one for the
        /// life of this view model.
        /// </summary>
        public ITopologyModifier TopologyDetailsBrowserViewModelInstance
        {
            get { return m_TopologyDetailsBrowserViewModelInstance; }
        }

        public bool AreaEditingInProgress
        {
            get { return m_AreaEditingInProgress; }
            set
            {
                m_AreaEditingInProgress = value;
                RaisePropertyChanged("AreaEditingInProgress");
            }
        }

        #endregion

        #region INOTIFYPROPERTYCHANGED_IMPLEMENTATION
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// The databases must be stored and the details browser created before InitializeViewModel
        /// runs, because initialization reads the area database and selecting an area pushes a
        /// topology into the browser.
        /// </summary>
        internal DataBaseDesignerViewModel(AreaDataBase areaDataBase, TopologyDataBase topologyDataBase, ModuleDataBase moduleDataBase, PIDDataBase pIdDataBase)
        {
            m_AreaDataBaseInstance = areaDataBase;
            
            m_TopologyDataBaseInstance = topologyDataBase;
            m_ModuleDataBaseInstance = moduleDataBase;
            m_PIDDataBaseInstance = pIdDataBase;

            m_editAreaCommand = new RelayCommand(EditAreaChanged);

            // Must exist before InitializeViewModel: selecting the first area sets
            // SelectedTopologyDefinition, whose callback calls into this instance. Without it,
            // that call would throw a null reference.
            m_TopologyDetailsBrowserViewModelInstance = new TopologyDetailsBrowserViewModel(moduleDataBase, pIdDataBase,null,null,Visibility.Collapsed);
            InitializeViewModel();
        }

        #endregion

        #region METHODS

        /// <summary>
        /// During construction SelectedAreaDefinition is still null, so the first area is selected.
        /// With an empty area list nothing is selected and both topology collections stay null.
        /// </summary>
        private void InitializeViewModel()
        {
            AvailableAreas = m_AreaDataBaseInstance.GetAreaList();
            if (AvailableAreas.Count > 0)
            {
                AreaDefinition currentSelectedAreaDefinition = SelectedAreaDefinition;

                // Clearing first makes the following assignment a real change even when the same
                // area is kept, so the change callback runs and the dependent lists are rebuilt.
                SelectedAreaDefinition = null;
                if (currentSelectedAreaDefinition == null)
                    SelectedAreaDefinition = AvailableAreas[0];
                else
                    SelectedAreaDefinition = currentSelectedAreaDefinition;
            }
            // SelectedAreaChanged may already have passed this topology to the browser through the
            // SelectedTopologyDefinition callback, so the browser can receive it a second time
            // here.
            if (SelectedAreaDefinition != null && SelectedTopologyDefinition != null)
                m_TopologyDetailsBrowserViewModelInstance.SelectedTopologyChanged(SelectedTopologyDefinition);
        }

        /// <summary>
        /// The command parameter is not used; the direction of the toggle comes only from
        /// AreaEditingInProgress.
        /// </summary>
        private void EditAreaChanged(object obj)
        {
            if (AreaEditingInProgress)
            {
                EditAreaToggleButton_Checked();
            }
            else
            {
                EditAreaToggleButton_Unchecked();
            }
        }

        /// <summary>
        /// With no area selected, resetting the flag puts the toggle back to off. Otherwise the
        /// checkbox list is rebuilt from the area's current IDs, so unsaved checks from an earlier
        /// edit are dropped.
        /// </summary>
        private void EditAreaToggleButton_Checked()
        {
            if (SelectedAreaDefinition == null)
            {
                MessageBox.Show("Please select the Area to which you want to Add Topologies", MESSAGEBOX_CAPTION);
                AreaEditingInProgress = false;
                return;
            }

            CompleteTopologyDefinitions =
                SelectableTopologyDefinition.GetSelectableTopologyDefinitions(
                m_TopologyDataBaseInstance.GetTopologyList(),
                SelectedAreaDefinition.TopologyList,
                SelectedAreaDefinition.AreaDirection);
        }

        /// <summary>
        /// Nothing is written when no area is selected. Otherwise the checked IDs replace the
        /// area's list, and the displayed area topologies are resolved again from the new IDs.
        /// </summary>
        private void EditAreaToggleButton_Unchecked()
        {
            if (SelectedAreaDefinition != null)
            {
                List<uint> uintResultList =
                    SelectableTopologyDefinition.GetSelectedTopologyIds(
                    CompleteTopologyDefinitions);

                // Clears and refills the area's existing list object rather than replacing it, so
                // anything else holding that list sees the new IDs. For example, if topologies 3
                // and 7 are checked in that order, TopologyList becomes [3, 7].
                SelectedAreaDefinition.TopologyList.Clear();
                foreach (uint item in uintResultList)
                {
                    SelectedAreaDefinition.TopologyList.Add(item);
                }

                SelectedAreaTopologyDefinitions = m_TopologyDataBaseInstance.GetTopologyByID(SelectedAreaDefinition.TopologyList);
            }
        }

        /// <summary>
        /// Reads the property, not the parameters. If the new area has no topologies,
        /// SelectedTopologyDefinition keeps its previous value. Setting the first topology fires
        /// its callback, which updates the details browser.
        /// </summary>
        private void SelectedAreaChanged(AreaDefinition oldAreaDefinition, AreaDefinition newAreaDefinition)
        {
            if (SelectedAreaDefinition != null)
            {
                SelectedAreaTopologyDefinitions = m_TopologyDataBaseInstance.GetTopologyByID(SelectedAreaDefinition.TopologyList);
                if (SelectedAreaTopologyDefinitions.Count > 0)
                {
                    SelectedTopologyDefinition = SelectedAreaTopologyDefinitions[0];
                }
                CompleteTopologyDefinitions = SelectableTopologyDefinition.GetSelectableTopologyDefinitions(
                    m_TopologyDataBaseInstance.GetTopologyList(),
                    SelectedAreaDefinition.TopologyList,
                    SelectedAreaDefinition.AreaDirection);
            }
            else
            {
                // Clearing both lists makes the views empty when the selection is removed.
                SelectedAreaTopologyDefinitions = null;
                CompleteTopologyDefinitions = null;
            }
        }

        /// <summary>
        /// A cleared checkbox-list selection is ignored, so the details browser keeps showing its
        /// last topology.
        /// </summary>
        private void SelectedSelectableTopologyChanged(SelectableTopologyDefinition oldSelectableTopologyDefinition, SelectableTopologyDefinition newSelectableTopologyDefinition)
        {
            if (SelectedSelectableTopologyDefinition != null)
                m_TopologyDetailsBrowserViewModelInstance.SelectedTopologyChanged(SelectedSelectableTopologyDefinition.TopologyDefinitionInstance);
        }

        /// <summary>
        /// Unlike the checkbox-list handler, this forwards a null selection to the browser as well.
        /// </summary>
        private void SelectedTopologyChanged(TopologyDefinition oldTopologyDefinition, TopologyDefinition newTopologyDefinition)
        {
            m_TopologyDetailsBrowserViewModelInstance.SelectedTopologyChanged(SelectedTopologyDefinition);
        }

        #endregion
    }
}
