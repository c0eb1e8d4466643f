/*
 * Coordinates the topology designer screen: a list view model holds the selected topology, and one
 * page view model at a time is exposed through CurrentPageViewModel for the view to show. Add,
 * edit and clone load a TopologyDefinition into the shared editor page and set
 * TopologyBeingEdited. The editor, sequence designer and gain mapping editor report back through
 * OnTopologyDefinitionAdded or OnTopologyDefinitionUpdated, which write to the topology database,
 * return to the details browser and reselect the stored definition. The details browser calls
 * ModifySequence and ModifyGainTypes to switch to the other two pages, and SelectedTopologyChanged
 * forwards a new selection to whichever page is current.
 */
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using System;
using System.ComponentModel;
using obviro.mm.avt.CodecPlugin.Dirana3.Models;
using System.Windows;
using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.ViewModels
{
    /// <summary>
    /// Delegate method whose implementer receives a new TopologyDefinition once the user adds
    /// a new topology definition through the Topology Designer UI.
    /// </summary>
    public delegate Boolean TopologyDefinitionAdded(TopologyDefinition topologyDefinition);

    /// <summary>
    /// Delegate method whose implementer receives a TopologyDefinition once the user updates
    /// a topology definition through the Topology Designer UI.
    /// </summary>
    public delegate Boolean TopologyDefinitionUpdated(TopologyDefinition topologyDefinition);

    /// <summary>
    /// Provides ViewModel functionality to TopologyDesignerView
    /// </summary>
    public class TopologyDesignerViewModel : DependencyObject, INotifyPropertyChanged,ITopologyModifier
    {
        #region Properties
        /// <summary>
        /// Every command and callback reads SelectedTopologyDefinition from this list view model,
        /// so it is the single source of the current selection.
        /// </summary>
        public TopologyListViewModel TopologyListViewModel
        {
            get { return m_topologyListViewModel; }
            set { m_topologyListViewModel = value; RaisePropertyChanged("TopologyListViewModel"); }
        }

        /// <summary>
        ///	Indicates whether the Current Topology is being edited (added, updated)
        /// </summary>
        public Boolean TopologyBeingEdited
        {
            // Set to true by add, edit and clone, and cleared only when an add or update callback
            // succeeds or receives null; a definition the database rejects leaves it true and the
            // editor stays shown.
            get { return m_topologyBeingEdited; }
            set { m_topologyBeingEdited = value; RaisePropertyChanged("TopologyBeingEdited"); }
        }
        #endregion

        #region Commands
        private System.Windows.Input.ICommand m_addCommand;
        public System.Windows.Input.ICommand AddCommand
        {
            get { return m_addCommand; }
            set { m_addCommand = value; }
        }

        private System.Windows.Input.ICommand m_deleteCommand;
        public System.Windows.Input.ICommand DeleteCommand
        {
            get { return m_deleteCommand; }
            set { m_deleteCommand = value; }
        }

        private System.Windows.Input.ICommand m_editCommand;
        public System.Windows.Input.ICommand EditCommand
        {
            get { return m_editCommand; }
            set { m_editCommand = value; }
        }
        private System.Windows.Input.ICommand m_cloneCommand;
        public System.Windows.Input.ICommand CloneCommand
        {
            get { return m_cloneCommand; }
            set { m_cloneCommand = value; }
        }
        #endregion

        #region Management of Pages
        /// <summary>
        /// Typed as ITopologyModifier so whichever page is shown can be sent
        /// SelectedTopologyChanged without knowing its concrete type.
        /// </summary>
        private ITopologyModifier m_CurrentPageViewModel;

        /// <summary>
        /// Gets/Sets the View Model of the page being displayed
        /// </summary>
        public ITopologyModifier CurrentPageViewModel
        {
            get { return m_CurrentPageViewModel; }
            set
            {
                m_CurrentPageViewModel = value;
                RaisePropertyChanged("CurrentPageViewModel");
            }
        }
        #endregion

        #region INotifyPropertyChanged Implementation
        // Declare the PropertyChanged event.
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(String propertyName)
        {
            // Raise the PropertyChanged event.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Constructor
        internal TopologyDesignerViewModel(AreaDataBase areaDataBase, TopologyDataBase topologyDataBase, ModuleDataBase moduleDataBase, PIDDataBase pIdDataBase)
        {
            m_AreaDataBaseInstance = areaDataBase;
            m_TopologyDataBaseInstance = topologyDataBase;
            m_ModuleDataBaseInstance = moduleDataBase;
            m_PIDDataBaseInstance = pIdDataBase;

            // Add and clone have no can-execute predicate, so they are always enabled; delete and
            // edit share CanDeleteOrEditTopology.
            m_addCommand = new RelayCommand(new Action<object>(AddTopology));
            m_deleteCommand = new RelayCommand(new Action<object>(DeleteTopology),
                                                new Predicate<object>(CanDeleteOrEditTopology));
            m_editCommand = new RelayCommand(new Action<object>(EditTopology),
                                                new Predicate<object>(CanDeleteOrEditTopology));
            m_cloneCommand = new RelayCommand(new Action<object>(CloneTopology));


            // The editor receives both save callbacks here, and AddTopology, EditTopology and
            // CloneTopology pass them again through UpdateBindings each time the editor is reused.
            m_topologyDefinitionEditorViewModel = new TopologyDefinitionEditiorViewModel(moduleDataBase, pIdDataBase, 
                new TopologyDefinitionAdded(OnTopologyDefinitionAdded),
                new TopologyDefinitionUpdated(OnTopologyDefinitionUpdated));

            // The details browser gets ModifySequence and ModifyGainTypes as its button callbacks,
            // and Visibility.Visible makes those buttons shown on this screen.
            m_topologyDetailsBrowserViewModel = new TopologyDetailsBrowserViewModel(moduleDataBase, pIdDataBase,
                new ModifySequenceRequested(ModifySequence), new ModifyGainTypesRequested(ModifyGainTypes),Visibility.Visible);

            // The sequence designer and gain mapping editor only get the update callback, so
            // saving from either page goes through OnTopologyDefinitionUpdated and returns to the
            // details browser.
            m_sequenceDesignerViewModel = new SequenceDesignerViewModel(moduleDataBase, pIdDataBase, new TopologyDefinitionUpdated(OnTopologyDefinitionUpdated));
            m_gainMappingEditorViewModel = new GainMappingEditorViewModel(moduleDataBase, pIdDataBase, new TopologyDefinitionUpdated(OnTopologyDefinitionUpdated));

            // The field is assigned directly, so no PropertyChanged is raised during construction;
            // the details browser is the first page shown.
            m_CurrentPageViewModel = m_topologyDetailsBrowserViewModel;

            // The list view model is built last and given this instance, so all page view models
            // and the current page already exist once it holds a reference to this designer.
            m_topologyListViewModel = new TopologyListViewModel(topologyDataBase, this);
        }
        #endregion

        #region Command Methods

        /// <summary>
        /// Caption shared by every message box this view model shows.
        /// </summary>
        private const string MESSAGEBOX_CAPTION = "Topology Designer";

        private Boolean CanDeleteOrEditTopology(object obj)
        {
            // Editing is gated by the same check as deleting: both are enabled only when the
            // topology database reports that the selected definition can be deleted.
            return m_TopologyDataBaseInstance.CanDeleteTopologyDefintion(m_topologyListViewModel.SelectedTopologyDefinition);
        }
        private void AddTopology(object obj)
        {
            TopologyBeingEdited = true;
            // A new definition takes an ID the database reports as unused, the name "New Topology"
            // and the RX direction; add and clone pass false as the last UpdateBindings argument,
            // while edit passes true.
            TopologyDefinition topologyDefinition = new TopologyDefinition(m_TopologyDataBaseInstance.GetUnusedTopologyId(), "New Topology", TopologyDefinition.TOPOLOGY_DIRECTION.RX);
            // Initially show the Topology Definition Editor view.
            m_topologyDefinitionEditorViewModel.UpdateBindings(m_ModuleDataBaseInstance, m_PIDDataBaseInstance, 
                new TopologyDefinitionAdded(OnTopologyDefinitionAdded), new TopologyDefinitionUpdated(OnTopologyDefinitionUpdated), topologyDefinition, false);
            // The bindings are updated before the page switch, so the editor already holds the new
            // definition when the view shows it.
            CurrentPageViewModel = m_topologyDefinitionEditorViewModel;
        }

        private void DeleteTopology(object obj)
        {
            // A false result from the list view model is reported to the user; the current page
            // and edit flag are left as they are.
            if (!m_topologyListViewModel.DeleteSelectedTopologyDefinition())
            {
                MessageBox.Show("Unable to Delete the Topology Definition", MESSAGEBOX_CAPTION);
            }
        }

        private void EditTopology(object obj)
        {
            TopologyBeingEdited = true;
            // The selected definition object itself is handed to the editor; this class makes no
            // copy of it.
            TopologyDefinition topologyDefinition = m_topologyListViewModel.SelectedTopologyDefinition;
            m_topologyDefinitionEditorViewModel.UpdateBindings(m_ModuleDataBaseInstance, m_PIDDataBaseInstance,
                new TopologyDefinitionAdded(OnTopologyDefinitionAdded), new TopologyDefinitionUpdated(OnTopologyDefinitionUpdated), topologyDefinition, true);
            CurrentPageViewModel = m_topologyDefinitionEditorViewModel;
        }

        private void CloneTopology(object obj)
        {
            TopologyBeingEdited = true;
            // Clone passes the same selected object as edit; in this class the only difference is
            // the false flag given to UpdateBindings.
            TopologyDefinition topologyDefinition = m_topologyListViewModel.SelectedTopologyDefinition;
            m_topologyDefinitionEditorViewModel.UpdateBindings(m_ModuleDataBaseInstance, m_PIDDataBaseInstance,
                new TopologyDefinitionAdded(OnTopologyDefinitionAdded), new TopologyDefinitionUpdated(OnTopologyDefinitionUpdated), topologyDefinition, false);
            CurrentPageViewModel = m_topologyDefinitionEditorViewModel;
        }

        private void ModifySequence()
        {
            TopologyDefinition topologyDefinition = m_topologyListViewModel.SelectedTopologyDefinition;
            // The sequence designer is loaded with the selection before it becomes the current
            // page.
            m_sequenceDesignerViewModel.SelectedTopologyChanged(topologyDefinition);
            CurrentPageViewModel = m_sequenceDesignerViewModel;
        }


        private void ModifyGainTypes()
        {
            TopologyDefinition topologyDefinition = m_topologyListViewModel.SelectedTopologyDefinition;
            m_gainMappingEditorViewModel.SelectedTopologyChanged(topologyDefinition);
            CurrentPageViewModel = m_gainMappingEditorViewModel;
        }

        public void SelectedTopologyChanged(TopologyDefinition topologyDefinition)
        {
            // A null current page simply ignores the selection change.
            if (m_CurrentPageViewModel != null)
            {
                CurrentPageViewModel.SelectedTopologyChanged(topologyDefinition);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// A null definition is treated as a cancel: the details browser is shown again, the edit
        /// flag is cleared and true is returned. A non-null definition that the database refuses
        /// shows a message and returns false, leaving the editor page and TopologyBeingEdited
        /// unchanged.
        /// </summary>
        private Boolean OnTopologyDefinitionAdded(TopologyDefinition topologyDefinition)
        {
            if (topologyDefinition != null)
            {
                if (m_TopologyDataBaseInstance.AddTopologyDefinition(topologyDefinition))
                {
                    CurrentPageViewModel = m_topologyDetailsBrowserViewModel;

                    // Select the Topology Definition that was added
                    m_topologyListViewModel.SelectedTopologyDefinition = m_TopologyDataBaseInstance.GetTopologyByID(topologyDefinition.TopologyID);
                    TopologyBeingEdited = false;
                    return true;
                }
                else
                {
                    MessageBox.Show("Unable to Add the Topology Definition", MESSAGEBOX_CAPTION);
                    return false;
                }
            }
            else
            {
                CurrentPageViewModel = m_topologyDetailsBrowserViewModel;
                TopologyBeingEdited = false;
                return true;
            }
        }

        /// <summary>
        /// Follows the same null, success and failure contract as OnTopologyDefinitionAdded, but
        /// stores through UpdateTopologyDefinition.
        /// </summary>
        private Boolean OnTopologyDefinitionUpdated(TopologyDefinition topologyDefinition)
        {
            if (topologyDefinition != null)
            {
                if (m_TopologyDataBaseInstance.UpdateTopologyDefinition(topologyDefinition))
                {
                    CurrentPageViewModel = m_topologyDetailsBrowserViewModel;

                    // Select the Topology Definition that was updated and update the Topology View
                    m_topologyListViewModel.SelectedTopologyDefinition = m_TopologyDataBaseInstance.GetTopologyByID(topologyDefinition.TopologyID);
                    // The details browser is told explicitly about the reselected definition, so
                    // its gain-dependent module and PID lists are rebuilt from the stored data
                    // after the update.
                    CurrentPageViewModel.SelectedTopologyChanged(m_topologyListViewModel.SelectedTopologyDefinition);
                    TopologyBeingEdited = false;
                    return true;
                }
                else
                {
                    MessageBox.Show("Unable to Update the Topology Definition", MESSAGEBOX_CAPTION);
                    return false;
                }
            }
            else
            {
                CurrentPageViewModel = m_topologyDetailsBrowserViewModel;
                TopologyBeingEdited = false;
                return true;
            }
        }

        #endregion

        #region Data Members
        private AreaDataBase m_AreaDataBaseInstance;
        private TopologyDataBase m_TopologyDataBaseInstance;
        private ModuleDataBase m_ModuleDataBaseInstance;
        private PIDDataBase m_PIDDataBaseInstance;

        /// <summary>
        /// Each page view model is created once in the constructor and reused; add, edit and clone
        /// rebind the same editor instance instead of creating a new one.
        /// </summary>
        private TopologyListViewModel m_topologyListViewModel;
        private TopologyDetailsBrowserViewModel m_topologyDetailsBrowserViewModel;
        private TopologyDefinitionEditiorViewModel m_topologyDefinitionEditorViewModel;
        private SequenceDesignerViewModel m_sequenceDesignerViewModel;
        private GainMappingEditorViewModel m_gainMappingEditorViewModel;

        private Boolean m_topologyBeingEdited;
        #endregion
    }
}
