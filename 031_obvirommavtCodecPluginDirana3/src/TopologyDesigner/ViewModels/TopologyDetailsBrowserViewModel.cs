using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;
using obviro.mm.avt.CodecPlugin.Dirana3.Models;
using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;
using System.Collections.ObjectModel;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.ViewModels
{
    /// <summary>
    /// Represents the Delegate Method whose implementer will modify the Sequenc of the currently selected Topology
    /// </summary>
    public delegate void ModifySequenceRequested();
    /// <summary>
    /// Represents the Delegate Method whose implementer will modify the GainType of the Modules and PIDs in the currently
    /// selected Topology
    /// </summary>
    public delegate void ModifyGainTypesRequested();
    /// <summary>
    /// This class represents a provides functionality for the TopologyDetailsBrowserView.
    /// </summary>
    public class TopologyDetailsBrowserViewModel : DependencyObject, INotifyPropertyChanged, ITopologyModifier
    {
        #region Properties
        /// <summary>
        /// Gets/Sets the GainDependentModules of the SelectedTopology
        /// </summary>
        public ObservableCollection<GainDependentModuleViewModel> SelectedTopologyGainDependentModules
        {
            get { return m_SelectedTopologyGainDependentModules; }
            set { m_SelectedTopologyGainDependentModules = value; RaisePropertyChanged("SelectedTopologyGainDependentModules"); }
        }
        /// <summary>
        /// Gets/Sets the GainDependentPIDs of the SelectedGainDependentModule
        /// </summary>
        public ObservableCollection<GainDependentPIDViewModel> SelectedModuleGainDependentPIDs
        {
            get { return m_SelectedModuleGainDependentPIDs; }
            set { m_SelectedModuleGainDependentPIDs = value; RaisePropertyChanged("SelectedModuleGainDependentPIDs"); }
        }

        /// <summary>
        /// Gets/Sets the Selected Gain Dependent Module. Whenever this changes the GainDependentPIDs are appropriately updated
        /// </summary>
        public GainDependentModuleViewModel SelectedGainDependentModule
        {
            get { return (GainDependentModuleViewModel)GetValue(SelectedGainDependentModuleProperty); }
            set { SetValue(SelectedGainDependentModuleProperty, value); }
        }


        /// <summary>
        /// Dependency property callbacks are static, so this routes to the instance. WPF calls it
        /// only when the value actually changes, so reassigning the same module does not rebuild
        /// the PID list.
        /// </summary>
        private static void OnSelectedGainDependentModuleChangedPropertyChanged(DependencyObject d,
                                    DependencyPropertyChangedEventArgs e)
        {
            TopologyDetailsBrowserViewModel viewModel = d as TopologyDetailsBrowserViewModel;
            if (viewModel != null)
            {
                GainDependentModuleViewModel oldModule = e.OldValue as GainDependentModuleViewModel;
                GainDependentModuleViewModel newModule = e.NewValue as GainDependentModuleViewModel;

                viewModel.SelectedGainDependentModuleChanged(oldModule, newModule);
            }
        }


        /// <summary>
        /// Both arguments are ignored because the property already holds the new module. PID gain
        /// types come from m_SelectedTopologyDefinition, which must be set before a module is
        /// selected.
        /// </summary>
        private void SelectedGainDependentModuleChanged(GainDependentModuleViewModel oldGainDependentModule,
                                                    GainDependentModuleViewModel newGainDependentModule)
        {
            if (SelectedGainDependentModule != null)
            {
                // The null callback means changes to these PID rows' GainType are reported to no
                // one.
                SelectedModuleGainDependentPIDs = GainDependentPIDViewModel.GetGainDependentPIDs(m_SelectedTopologyDefinition.ModulePIDGainTypesDictionary,
                    SelectedGainDependentModule, m_pIdDataBase,null);
            }
            else
            {
                SelectedModuleGainDependentPIDs = null;
            }
        }

        public static readonly DependencyProperty SelectedGainDependentModuleProperty =
                   DependencyProperty.Register("SelectedGainDependentModule", typeof(GainDependentModuleViewModel), typeof(TopologyDetailsBrowserViewModel),
                   new PropertyMetadata(new PropertyChangedCallback(OnSelectedGainDependentModuleChangedPropertyChanged)));


        /// <summary>
        /// Gets/Sets the command to initiate Modification of the Sequence of the Currently selected Topology
        /// </summary>
        public System.Windows.Input.ICommand ModifySequenceCommand
        {
            get { return m_modifySequenceCommand; }
            set { m_modifySequenceCommand = value; }
        }

        /// <summary>
        /// Gets/Sets the command to initiate Modification of the GainTypes of the PIDs/Modules of the Currently selected Topology
        /// </summary>
        public System.Windows.Input.ICommand ModifyGainTypesCommand
        {
            get { return m_modifyGainTypesCommand; }
            set { m_modifyGainTypesCommand = value; }
        }

        /// <summary>
        /// Gets whether the ModifySequence and ModifyGainType buttons are Visible or not.
        /// </summary>
        public Visibility AreButtonsVisible
        {
            get { return m_AreButtonsVisible; }
        }
        #endregion

        #region INotifyPropertyChanged Members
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
        /// <summary>
        /// The button visibility is fixed for the lifetime of the instance; AreButtonsVisible has
        /// no setter and raises no change notification. Both request delegates are invoked without
        /// a null check, so they must be non-null.
        /// </summary>
        internal TopologyDetailsBrowserViewModel(ModuleDataBase moduleDataBase,PIDDataBase pIdDataBase,
            ModifySequenceRequested modifySequenceRequested, ModifyGainTypesRequested modifyGainTypesRequested,
            Visibility areButtonsVisible)
        {
            m_moduleDataBase = moduleDataBase;
            m_pIdDataBase = pIdDataBase;

            OnModifySequenceRequested = modifySequenceRequested;
            OnModifyGainTypesRequested = modifyGainTypesRequested;

            m_modifySequenceCommand = new RelayCommand(new Action<object>(ModifySequence));
            m_modifyGainTypesCommand = new RelayCommand(new Action<object>(ModifyGainTypes));

            m_AreButtonsVisible = areButtonsVisible;
        }
        #endregion

        #region Methods
        /// <summary>
        /// The definition is stored before the module rows are rebuilt, because selecting the first
        /// module triggers the PID rebuild, which reads it. Each call creates new module rows, so
        /// selecting index 0 always counts as a change and refreshes the PID list.
        /// </summary>
        public void SelectedTopologyChanged(TopologyDefinition topologyDefinition)
        {
            // Update the Topology Definition
            m_SelectedTopologyDefinition = topologyDefinition;

            if (topologyDefinition != null)
            {
                // Update the Gain Dependent Modules of the Topology
                SelectedTopologyGainDependentModules = GainDependentModuleViewModel.GetGainDependentModules(topologyDefinition, m_moduleDataBase,null);

                // If there are Gain Dependent Modules then select the first one, which updates
                // the GainDependentPIDs
                if (SelectedTopologyGainDependentModules.Count > 0)
                {
                    SelectedGainDependentModule = SelectedTopologyGainDependentModules[0];
                }
            }
            else
            {
                SelectedTopologyGainDependentModules = null;
            }
        }

        /// <summary>
        /// Fires the OnModifySequenceRequested delegate. In the context of TopologyDesignerViewModel, 
        /// OnModifySequenceRequested will invoke the ModifySequence method
        /// </summary>
        private void ModifySequence(object obj)
        {
            OnModifySequenceRequested();
        }

        /// <summary>
        /// Fires the OnModifyGainTypesRequested delegate. In the context of TopologyDesignerViewModel, 
        /// OnModifyGainTypesRequested will invoke the ModifyGainTypes method
        /// </summary>
        private void ModifyGainTypes(object obj)
        {
            OnModifyGainTypesRequested();
        }
        #endregion

        #region Members
        private TopologyDefinition m_SelectedTopologyDefinition;
        private ModuleDataBase m_moduleDataBase;
        private PIDDataBase m_pIdDataBase;

        private ModifySequenceRequested OnModifySequenceRequested;
        private ModifyGainTypesRequested OnModifyGainTypesRequested;

        private ObservableCollection<GainDependentModuleViewModel> m_SelectedTopologyGainDependentModules;
        private ObservableCollection<GainDependentPIDViewModel> m_SelectedModuleGainDependentPIDs;
        #endregion

        #region Commands
        private System.Windows.Input.ICommand m_modifySequenceCommand;
        private System.Windows.Input.ICommand m_modifyGainTypesCommand;

        private System.Windows.Visibility m_AreButtonsVisible;
        #endregion

    }

    /// <summary>
    /// Represents the Data Context of a Gain Dependent Module in the TopologyDetailsBrowserView
    /// </summary>
    public class GainDependentModuleViewModel : INotifyPropertyChanged
    {
        #region Properties
        /// <summary>
        /// Gets/Sets the Gain Type of the Module
        /// </summary>
        public GAIN_TYPE GainType
        {
            get { return m_GainType; }
            set
            {
                // The value is stored before the callback runs, so the callback reads the new gain
                // type. The callback and the notification fire on every set, even when the value
                // is unchanged. A null callback is allowed.
                m_GainType = value;
                if (m_OnModuleGainTypeChanged != null)
                {
                    m_OnModuleGainTypeChanged(this);
                }
                RaisePropertyChanged("GainType");
            }
        }
        /// <summary>
        /// Gets the Module Definition Instance of the Module
        /// </summary>
        public ModuleDefinition ModuleDefinitionInstance
        {
            get { return m_ModuleDefintion; }
        }

        #endregion

        #region INotifyPropertyChanged Members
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
        /// <summary>
        /// Private Constructor as this class is created only through the GetGainDependentModules static method
        /// </summary>
        private GainDependentModuleViewModel(ModuleDefinition moduleDefinition,GAIN_TYPE gainType,ModuleGainTypeChanged moduleGainTypeChanged)
        {
            // Fields are assigned directly, so the initial gain type does not fire the change
            // callback.
            m_ModuleDefintion = moduleDefinition;
            m_GainType = gainType;
            m_OnModuleGainTypeChanged = moduleGainTypeChanged;
        }
        #endregion

        #region Method
        /// <summary>
        /// Factory method for creating GainDependentModules from TopologyDefinition
        /// </summary>
        /// <param name="topologyDefinition">The Topology definition for which to create Gain Dependent Modules</param>
        /// <param name="moduleDatabase">ModuleDatabase from which module information is pulled</param>
        /// <param name="moduleGainTypeChanged">delegate which is to be fired once Gain Type of a given module is changed</param>
        /// <returns>ObservableCollection&lt;GainDependentModuleViewModel&gt;</returns>
        public static ObservableCollection<GainDependentModuleViewModel> GetGainDependentModules(TopologyDefinition topologyDefinition,
                                                                                ModuleDataBase moduleDatabase,
                                                                                ModuleGainTypeChanged moduleGainTypeChanged)
        {
            // There is one row per entry of ModuleList, in that order, and a repeated module ID
            // gives a repeated row. All rows share the one moduleGainTypeChanged delegate, which
            // may be null.
            ObservableCollection<GainDependentModuleViewModel> gainDependentModules = new ObservableCollection<GainDependentModuleViewModel>();

            foreach (UInt32 module in topologyDefinition.ModuleList)
            {
                // Precedence is NONE by default, then the module-level entry, then ADV_CONFIG
                // whenever ModulePIDGainTypesDictionary has a key for the module, even with an
                // empty inner dictionary. Example: module 5 with entries in both dictionaries
                // shows ADV_CONFIG, and a module in neither shows NONE.
                GAIN_TYPE gainType = GAIN_TYPE.NONE;
                if (topologyDefinition.ModuleGainTypesDictionary.ContainsKey(module))
                {
                    gainType = topologyDefinition.ModuleGainTypesDictionary[module];
                }

                if (topologyDefinition.ModulePIDGainTypesDictionary.ContainsKey(module))
                {
                    gainType = GAIN_TYPE.ADV_CONFIG;
                }

                GainDependentModuleViewModel gainDependentModuleViewModel =
                        new GainDependentModuleViewModel(moduleDatabase.GetModuleByID(module), gainType, moduleGainTypeChanged);
                gainDependentModules.Add(gainDependentModuleViewModel);
            }
            return gainDependentModules;
        }


        #endregion

        #region Data Members
        private GAIN_TYPE m_GainType;
        private ModuleDefinition m_ModuleDefintion;
        private ModuleGainTypeChanged m_OnModuleGainTypeChanged;
        #endregion
    }

    /// <summary>
    /// Represents the Data Context of a Gain Dependent PID in the TopologyDetailsBrowserView
    /// </summary>
    public class GainDependentPIDViewModel : INotifyPropertyChanged
    {

        #region Properties
        /// <summary>
        /// Gets/Sets whether the GainType property of GainDependentPID is editable or not.
        /// </summary>
        public Boolean IsEditable
        {
            get { return m_IsEditable; }
            set { m_IsEditable = value; RaisePropertyChanged("IsEditable"); }
        }
        /// <summary>
        /// Gets/Sets the GainType of the PID
        /// </summary>
        public GAIN_TYPE GainType
        {
            get { return m_GainType; }
            set
            {
                // As for modules, the value is stored first so the callback sees it, and the
                // callback and notification run on every set.
                m_GainType = value;
                if (m_OnPIDGainTypeChanged != null)
                {
                    m_OnPIDGainTypeChanged(this);
                }
                RaisePropertyChanged("GainType");
            }
        }
        /// <summary>
        /// Gets the PID Definition instance of the PID.
        /// </summary>
        public PIDDefinition PIDDefinitionInstance
        {
            get { return m_PIDDefintion; }
        }
        #endregion

        #region INotifyPropertyChanged Members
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
        /// <summary>
        /// Private constructor as this class is created only through the GetGainDependentPIDs static method
        /// </summary>
        private GainDependentPIDViewModel(PIDDefinition pIdDefinition,GAIN_TYPE gainType,
                    Boolean isEditable, PIDGainTypeChanged pidGainTypeChanged)
        {
            // Assigned directly, so construction fires no change callback.
            m_PIDDefintion = pIdDefinition;
            m_GainType = gainType;
            m_IsEditable = isEditable;
            m_OnPIDGainTypeChanged = pidGainTypeChanged;
        }
        #endregion

        #region Method
        /// <summary>
        /// Rows follow the module definition's PIDList. Outside ADV_CONFIG every PID mirrors the
        /// module's gain type and is read-only. Under ADV_CONFIG each PID takes its own entry,
        /// defaults to NONE and is editable.
        /// </summary>
        public static ObservableCollection<GainDependentPIDViewModel> GetGainDependentPIDs(Dictionary<UInt32, Dictionary<UInt32, GAIN_TYPE>> ModulePIDGainTypesDictionary,
                                                                    GainDependentModuleViewModel gainDependentModuleViewModel,
                                                                    PIDDataBase pIdDatabase, PIDGainTypeChanged pidGainTypeChanged)
        {
            ObservableCollection<GainDependentPIDViewModel> gainDependentPIDs = new ObservableCollection<GainDependentPIDViewModel>();
            foreach (UInt32 pid in gainDependentModuleViewModel.ModuleDefinitionInstance.PIDList)
            {
                // The module's gain type is copied into each row when it is built. Changing the
                // module later does not update rows that already exist.
                if (gainDependentModuleViewModel.GainType != GAIN_TYPE.ADV_CONFIG)
                {
                    gainDependentPIDs.Add(new GainDependentPIDViewModel(pIdDatabase.GetPIDByID(pid), gainDependentModuleViewModel.GainType, false, pidGainTypeChanged));
                }
                else
                {
                    // Example: module 7 in ADV_CONFIG with PIDList {1, 2}, where
                    // ModulePIDGainTypesDictionary[7] holds only PID 1. PID 1 gets its stored type
                    // and PID 2 gets NONE, and both are editable. The outer key is the module
                    // definition's ModuleID.
                    GAIN_TYPE gainType = GAIN_TYPE.NONE;
                    if (ModulePIDGainTypesDictionary.ContainsKey(gainDependentModuleViewModel.ModuleDefinitionInstance.ModuleID) &&
                        ModulePIDGainTypesDictionary[gainDependentModuleViewModel.ModuleDefinitionInstance.ModuleID].ContainsKey(pid))
                    {
                        gainType = ModulePIDGainTypesDictionary[gainDependentModuleViewModel.ModuleDefinitionInstance.ModuleID][pid];
                    }

                    GainDependentPIDViewModel gainDependentPIDViewModel = new GainDependentPIDViewModel(pIdDatabase.GetPIDByID(pid), gainType, true, pidGainTypeChanged);
                    gainDependentPIDs.Add(gainDependentPIDViewModel);
                }
            }
            return gainDependentPIDs;
        }
        #endregion

        #region Members
        private Boolean m_IsEditable;
        private GAIN_TYPE m_GainType;
        private PIDDefinition m_PIDDefintion;
        private PIDGainTypeChanged m_OnPIDGainTypeChanged;
        #endregion
    }
}
