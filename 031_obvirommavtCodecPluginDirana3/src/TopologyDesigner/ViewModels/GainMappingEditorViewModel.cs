/*
 * Edits the gain type of each module in a topology and, for modules set to ADV_CONFIG, the gain
 * type of each of their PIDs. SelectedTopologyChanged is the entry point. Before switching, it
 * compares the edits with the gain types stored in the current topology and, if they differ, asks
 * whether to save them. It then builds module view models for the new topology, plus a two-level
 * copy of its module-to-PID gain dictionary that serves as the working copy. Selecting a module
 * builds its PID list, and the module and PID callbacks keep that list and the working copy in
 * step. The OK command writes the edits into the topology and reports it through the callback,
 * while Cancel reports null.
 */
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;
using obviro.mm.avt.CodecPlugin.Dirana3.Models;
using System.Windows.Input;


namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.ViewModels
{
    public class GainMappingEditorViewModel : DependencyObject, INotifyPropertyChanged, ITopologyModifier
    {
        private const string MESSAGEBOX_TITLE = "Gain Mapping Editor";
        #region MEMBER VARIABLES
        /// <summary>
        /// Topology being edited. Its dictionaries change only when a save is confirmed or OK is
        /// pressed.
        /// </summary>
        private TopologyDefinition m_SelectedTopologyDefinition;
        private ModuleDataBase m_moduleDataBase;
        private PIDDataBase m_pIdDataBase;

        /// <summary>
        /// Called with the edited topology on OK and with null on Cancel.
        /// </summary>
        private TopologyDefinitionUpdated m_OnTopologyUpdated;
        
        private ObservableCollection<GainDependentModuleViewModel> m_SelectedTopologyGainDependentModules;
        private ObservableCollection<GainDependentPIDViewModel> m_SelectedModuleGainDependentPIDs;

        /// <summary>
        /// Working copy, keyed by module ID and then PID ID, rebuilt on every topology switch so
        /// that edits leave the topology untouched until saved. Saving hands this same instance to
        /// the topology.
        /// </summary>
        private Dictionary<uint, Dictionary<uint, GAIN_TYPE>> ModulePIDGainTypesDictionary;

        private ICommand m_okCommand;
        private ICommand m_cancelCommand;
        #endregion

        #region PROPERTIES
        public ObservableCollection<GainDependentModuleViewModel> SelectedTopologyGainDependentModules
        {
            get { return m_SelectedTopologyGainDependentModules; }
            set
            {
                m_SelectedTopologyGainDependentModules = value;
                RaisePropertyChanged("SelectedTopologyGainDependentModules");
            }
        }
        
        public ObservableCollection<GainDependentPIDViewModel> SelectedModuleGainDependentPIDs
        {
            get { return m_SelectedModuleGainDependentPIDs; }
            set
            {
                m_SelectedModuleGainDependentPIDs = value;
                RaisePropertyChanged("SelectedModuleGainDependentPIDs");
            }
        }

        #endregion

        #region DEPENDENCY PROPERTIES
        public GainDependentModuleViewModel SelectedGainDependentModule
        {
            get { return (GainDependentModuleViewModel)GetValue(SelectedGainDependentModuleProperty); }
            set { SetValue(SelectedGainDependentModuleProperty, value); }
        }

        /// <summary>
        /// Changing the selected module rebuilds the PID list through the callback below.
        /// </summary>
        public static readonly DependencyProperty SelectedGainDependentModuleProperty =
            DependencyProperty.Register("SelectedGainDependentModule",
                                        typeof(GainDependentModuleViewModel),
                                        typeof(GainMappingEditorViewModel),
                                        new PropertyMetadata(OnSelectedGainDependentModuleChangedPropertyChanged));

        private static void OnSelectedGainDependentModuleChangedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GainMappingEditorViewModel gainMappingEditorViewModelInstance = d as GainMappingEditorViewModel;
            if (gainMappingEditorViewModelInstance != null)
            {
                GainDependentModuleViewModel oldGainDependentModule = e.OldValue as GainDependentModuleViewModel;
                GainDependentModuleViewModel newGainDependentModule = e.NewValue as GainDependentModuleViewModel;

                gainMappingEditorViewModelInstance.SelectedGainDependentModuleChanged(oldGainDependentModule, newGainDependentModule);
            }
        }

        /// <summary>
        /// The PID view models are built from the working dictionary, so they show unsaved PID
        /// edits. PIDGainTypeChanged is passed so that later PID edits update that dictionary.
        /// </summary>
        private void SelectedGainDependentModuleChanged(GainDependentModuleViewModel oldGainDependentModule, GainDependentModuleViewModel newGainDependentModule)
        {
            if (SelectedGainDependentModule != null)
            {
                SelectedModuleGainDependentPIDs =
                    GainDependentPIDViewModel.GetGainDependentPIDs(ModulePIDGainTypesDictionary,
                                                                   SelectedGainDependentModule, 
                                                                   m_pIdDataBase,
                                                                   new PIDGainTypeChanged(PIDGainTypeChanged));
            }
            else
            {
                SelectedModuleGainDependentPIDs = null;
            }
        }
        #endregion

        #region COMMANDS

        /// <summary>
        /// Both commands are assigned in the constructor.
        /// </summary>
        public ICommand OkCommand
        {
            get { return m_okCommand; }
            set { m_okCommand = value; }
        }

        public ICommand CancelCommand
        {
            get { return m_cancelCommand; }
            set { m_cancelCommand = value; }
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
        /// <summary>
        /// No topology is selected until SelectedTopologyChanged is first called, so OK before then
        /// reports null.
        /// </summary>
        internal GainMappingEditorViewModel(ModuleDataBase moduleDataBase, PIDDataBase pIdDataBase, TopologyDefinitionUpdated onTopologyUpdated)
        {
            m_moduleDataBase = moduleDataBase;
            m_pIdDataBase = pIdDataBase;
            m_OnTopologyUpdated = onTopologyUpdated;
            
            OkCommand = new RelayCommand(UpdateTopology);
            CancelCommand = new RelayCommand(CancelUpdateTopology);
        }
        #endregion

        #region ITopologyModifier Members

        /// <summary>
        /// The save check runs only when a topology was already selected; in that case the module
        /// list was built together with it and is not null. The new topology replaces the old one
        /// whether or not the user saves.
        /// </summary>
        public void SelectedTopologyChanged(TopologyDefinition topologyDefinition)
        {
            TopologyDefinition selectedTopologyDefinition = m_SelectedTopologyDefinition;
            MessageBoxResult result;

            if (selectedTopologyDefinition != null)
            {
                // Set when any difference is found; the loop does not stop early but always checks
                // every module.
                bool nullify = false;
                Dictionary<uint, GAIN_TYPE> moduleGainTypesDictionary = selectedTopologyDefinition.ModuleGainTypesDictionary;

                foreach (GainDependentModuleViewModel selectedTopologyGainDependentModule in SelectedTopologyGainDependentModules)
                {
                    // A module found in the stored dictionary counts as changed only if its type
                    // differs. Any other module counts as changed if it now has a normal type,
                    // and is checked per PID when it is now ADV_CONFIG.
                    if (moduleGainTypesDictionary.ContainsKey(selectedTopologyGainDependentModule.ModuleDefinitionInstance.ModuleID))
                    {
                        //If GAIN_TYPES are different
                        if (moduleGainTypesDictionary[selectedTopologyGainDependentModule.ModuleDefinitionInstance.ModuleID] !=
                            selectedTopologyGainDependentModule.GainType)
                        {
                            nullify = true;
                        }
                    }
                    else if (GAIN_TYPE.ADV_CONFIG == selectedTopologyGainDependentModule.GainType)
                    {
                        // An ADV_CONFIG module counts as changed unless both the stored topology
                        // and the working copy have a PID map for it with the same PIDs and the
                        // same types.
                        if (selectedTopologyDefinition.ModulePIDGainTypesDictionary.ContainsKey(selectedTopologyGainDependentModule.ModuleDefinitionInstance.ModuleID))
                        {
                            if (ModulePIDGainTypesDictionary.ContainsKey(selectedTopologyGainDependentModule.ModuleDefinitionInstance.ModuleID))
                            {
                                Dictionary<uint, GAIN_TYPE> selectedTopologyPidGainTypeDictionary = selectedTopologyDefinition.ModulePIDGainTypesDictionary[selectedTopologyGainDependentModule.ModuleDefinitionInstance.ModuleID];
                                Dictionary<uint, GAIN_TYPE> kpiDictionary = ModulePIDGainTypesDictionary[selectedTopologyGainDependentModule.ModuleDefinitionInstance.ModuleID];
                                //Alert if PID count is changing
                                if (selectedTopologyPidGainTypeDictionary.Keys.Count == kpiDictionary.Keys.Count)
                                {
                                    //Check if PIDs are same and GAIN_TYPES of PID's are same
                                    foreach (uint pidID in selectedTopologyPidGainTypeDictionary.Keys)
                                    {
                                        // A PID stored in the topology but missing from the
                                        // working copy is a change. Together with the equal count,
                                        // this means both maps must have exactly the same keys.
                                        // For example, stored {5:A, 9:B} and working {5:A, 9:C}
                                        // have equal counts but differ at PID 9, so the user is
                                        // asked.
                                        if (kpiDictionary.ContainsKey(pidID))
                                        {
                                            //Alert if GAIN_TYPES are changing
                                            if (kpiDictionary[pidID] != selectedTopologyPidGainTypeDictionary[pidID])
                                            {
                                                nullify = true;
                                            }
                                        }
                                        else
                                        {
                                            nullify = true;
                                        }
                                    }

                                }
                                else
                                {
                                    nullify = true;
                                }



                            }
                            else
                            {
                                nullify = true;
                            }
                        }
                        else
                        {
                            nullify = true;
                        }

                    }
                    else if (GAIN_TYPE.NONE != selectedTopologyGainDependentModule.GainType)
                    {
                        nullify = true;
                    }
                }
                if (nullify)
                {
                    result = MessageBox.Show("Gain Type of Modules/PIDs has been Changed." +
                         "Do you want to save it?", MESSAGEBOX_TITLE, MessageBoxButton.YesNo);
                    // On Yes the same write-back as UpdateTopology is done. On No the edits are
                    // lost, because the working state is rebuilt for the new topology below.
                    if (result == MessageBoxResult.Yes && m_SelectedTopologyDefinition!=null)
                    {
                        // Only types other than NONE and ADV_CONFIG are stored per module;
                        // ADV_CONFIG modules are kept only through the PID dictionary.
                        // Dictionary.Add throws if two module view models share a module ID.
                        m_SelectedTopologyDefinition.ModuleGainTypesDictionary.Clear();
                        foreach (GainDependentModuleViewModel selectedTopologyGainDependentModuleItem in SelectedTopologyGainDependentModules)
                        {
                            if (selectedTopologyGainDependentModuleItem.GainType != GAIN_TYPE.NONE &&
                          selectedTopologyGainDependentModuleItem.GainType != GAIN_TYPE.ADV_CONFIG)
                                m_SelectedTopologyDefinition.ModuleGainTypesDictionary.Add(selectedTopologyGainDependentModuleItem.ModuleDefinitionInstance.ModuleID, selectedTopologyGainDependentModuleItem.GainType);
                        }
                        m_SelectedTopologyDefinition.ModulePIDGainTypesDictionary = ModulePIDGainTypesDictionary;
                    }
                }

            }
            // Must happen before the PID copy below, which reads the new topology through this
            // field.
            m_SelectedTopologyDefinition = topologyDefinition;
            if (topologyDefinition != null)
            {
                SelectedTopologyGainDependentModules =
                    GainDependentModuleViewModel.GetGainDependentModules(topologyDefinition,
                                                                         m_moduleDataBase,
                                                                         new ModuleGainTypeChanged(ModuleGainTypeChanged));
                // Each inner dictionary is copied too, so editing PID gain types does not change
                // the topology's own maps before a save.
                ModulePIDGainTypesDictionary = new Dictionary<uint, Dictionary<uint, GAIN_TYPE>>();
                foreach (uint moduleIdItem in m_SelectedTopologyDefinition.ModulePIDGainTypesDictionary.Keys)
                {
                    ModulePIDGainTypesDictionary.Add(moduleIdItem, new Dictionary<uint, GAIN_TYPE>(m_SelectedTopologyDefinition.ModulePIDGainTypesDictionary[moduleIdItem]));

                }

                // Selecting the first module builds its PID list through the dependency property
                // callback. With no modules, the previous selection is left as it was.
                if (SelectedTopologyGainDependentModules.Count > 0)
                {
                    SelectedGainDependentModule = SelectedTopologyGainDependentModules[0];
                }
            }
            else
            {
                // The working PID dictionary is not reset here; it is rebuilt on the next non-null
                // topology.
                SelectedTopologyGainDependentModules = null;
            }
        }

        /// <summary>
        /// Does nothing without a callback. With no topology selected, the callback still runs and
        /// receives null.
        /// </summary>
        private void UpdateTopology(object obj)
        {
            if (m_OnTopologyUpdated != null)
            {
                if (m_SelectedTopologyDefinition != null)
                {
                    m_SelectedTopologyDefinition.ModuleGainTypesDictionary.Clear();
                    foreach (GainDependentModuleViewModel selectedTopologyGainDependentModuleItem in SelectedTopologyGainDependentModules)
                    {
                        if (selectedTopologyGainDependentModuleItem.GainType != GAIN_TYPE.NONE &&
                            selectedTopologyGainDependentModuleItem.GainType != GAIN_TYPE.ADV_CONFIG)
                            m_SelectedTopologyDefinition.ModuleGainTypesDictionary.Add(selectedTopologyGainDependentModuleItem.ModuleDefinitionInstance.ModuleID, selectedTopologyGainDependentModuleItem.GainType);
                    }
                    // The topology now holds the working dictionary itself, not a copy.
                    m_SelectedTopologyDefinition.ModulePIDGainTypesDictionary = ModulePIDGainTypesDictionary;
                }
                m_OnTopologyUpdated(m_SelectedTopologyDefinition);
            }
        }

        
        /// <summary>
        /// Leaves the topology unchanged and signals cancellation by passing null.
        /// </summary>
        private void CancelUpdateTopology(object obj)
        {
            if (m_OnTopologyUpdated != null)
            {
                m_OnTopologyUpdated(null);
            }
        }

        #endregion

        /// <summary>
        /// Setting null and then the same module forces the selection callback to run even if that
        /// module was already selected, so its PID list is rebuilt for the new gain type.
        /// </summary>
        private void ModuleGainTypeChanged(GainDependentModuleViewModel gainDependentModuleViewModel)
        {
            SelectedGainDependentModule = null;
            SelectedGainDependentModule = gainDependentModuleViewModel;
        }

        /// <summary>
        /// Acts only while the selected module is ADV_CONFIG. It replaces that module's entry with
        /// a fresh map of PIDs whose type is not NONE; for example, 5=A, 9=NONE and 12=B become
        /// {5:A, 12:B}. Removing first keeps the Add from throwing on an existing key.
        /// </summary>
        private void PIDGainTypeChanged(GainDependentPIDViewModel gainDependentPIDViewModel1)
        {
            if (m_SelectedTopologyDefinition != null && SelectedGainDependentModule != null && SelectedGainDependentModule.GainType == GAIN_TYPE.ADV_CONFIG)
            {
                if (ModulePIDGainTypesDictionary.ContainsKey(SelectedGainDependentModule.ModuleDefinitionInstance.ModuleID))
                    ModulePIDGainTypesDictionary.Remove(SelectedGainDependentModule.ModuleDefinitionInstance.ModuleID);
                Dictionary<uint, GAIN_TYPE> kpiGaintype = new Dictionary<uint, GAIN_TYPE>();
                foreach(GainDependentPIDViewModel item in SelectedModuleGainDependentPIDs)
                {
                    if(item.GainType!=GAIN_TYPE.NONE)
                        kpiGaintype.Add(item.PIDDefinitionInstance.PIDID, item.GainType);
                }
                ModulePIDGainTypesDictionary.Add(SelectedGainDependentModule.ModuleDefinitionInstance.ModuleID, kpiGaintype);

            }
        }
       

    }

}
