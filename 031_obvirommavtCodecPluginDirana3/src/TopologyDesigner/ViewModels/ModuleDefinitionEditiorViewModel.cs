/*
 * Backs a dialog that edits one module definition: its name, ID, direction and which PIDs it
 * contains. Before showing the dialog, the owner calls UpdateBindings to load a definition and
 * choose add or edit mode; the same instance is reused for every load. UpdateBindings turns the
 * PID database into a list of SelectablePIDDefinition checkboxes and pre-ticks the PIDs the module
 * already holds. OK builds a fresh ModuleDefinition from the bound fields and the ticked PIDs and
 * hands it to the add or update callback. Cancel hands null to the same callback so the owner can
 * close the editor without saving.
 */
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Input;
using obviro.mm.avt.CodecPlugin.Dirana3.Models;
using System.Windows;
using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;
using System.Collections.ObjectModel;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.ViewModels
{
    public class ModuleDefinitionEditiorViewModel : DependencyObject, INotifyPropertyChanged,IModuleModifier
    {
        PIDDataBase m_pIdDataBase;
        ModuleDefinitionAdded m_OnModuleAdded;
        ModuleDefinitionUpdated m_OnModuleUpdated;

        String moduleName;
        uint id;
        ModuleDefinition.MODULE_DIRECTION m_SelectedModuleDirection;
        String m_EditorTitle;


        /// <summary>
        /// One entry per PID in the database, each with a selected flag; rebuilt on every
        /// UpdateBindings call.
        /// </summary>
        ObservableCollection<SelectablePIDDefinition> m_CompletePIDDefinitions;

        /////////////////////////////////////////////////////
        /////    INTERFACE PROPERTY    /////
        ///////////////////////////////////
        public String ModuleName
        {
            set
            {
                moduleName=value;
                RaisePropertyChanged("ModuleName");
            }
            get { return moduleName; }
        }
        public uint Id
        {
            set
            {
                id = value;
                RaisePropertyChanged("Id");
            }
            get { return id; }
        }
        public ModuleDefinition.MODULE_DIRECTION SelectedModuleDirection
        {
            set
            {
                m_SelectedModuleDirection = value;
                RaisePropertyChanged("SelectedModuleDirection");
            }
            get { return m_SelectedModuleDirection; }
        }
        public String EditorTitle
        {
            set
            {
                m_EditorTitle = value;
                RaisePropertyChanged("EditorTitle");
            }
            get { return m_EditorTitle; }
        }

        public ObservableCollection<SelectablePIDDefinition> CompletePIDDefinitions
        {
            set
            {
                m_CompletePIDDefinitions = value;
                RaisePropertyChanged("CompletePIDDefinitions");
            }
            get { return m_CompletePIDDefinitions; }
        }


        /// <summary>
        /// Chooses the callback used by UpdateModule and CancelUpdateModule: true routes to the
        /// update callback, false to the add callback.
        /// </summary>
        public bool m_IsActionEditing;
        public bool IsActionEditing
        {
            set
            {
                m_IsActionEditing = value;
                RaisePropertyChanged("IsActionEditing");
            }
            get { return m_IsActionEditing; }
        }

        /////////////////////////////////////////////////
        /////                COMMANDS                 /////
        /////////////////////////////////////////////////
        ICommand m_okCommand;
        public ICommand OkCommand
        {
            set { m_okCommand = value; }
            get { return m_okCommand; }
        }
        ICommand m_cancelCommand;
        public ICommand CancelCommand
        {
            set { m_cancelCommand = value; }
            get { return m_cancelCommand; }
        }
        ///////////////////////////////////////////////
        ///            Interface Methods              ///
        ////////////////////////////////////////////////
        public event PropertyChangedEventHandler  PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }



        /// <summary>
        /// Stores the callbacks and creates the OK and Cancel commands. The bound fields stay empty
        /// until UpdateBindings is called.
        /// </summary>
        internal ModuleDefinitionEditiorViewModel(PIDDataBase pIdDataBase, ModuleDefinitionAdded onModuleAdded,  ModuleDefinitionUpdated onModuleUpdated)
        {
            m_pIdDataBase = pIdDataBase;
            m_OnModuleAdded = onModuleAdded;
            m_OnModuleUpdated = onModuleUpdated;

            m_okCommand = new RelayCommand(UpdateModule);
            m_cancelCommand = new RelayCommand(CancelUpdateModule);
        }

        /// <summary>
        /// Copies the definition's name, ID, direction and PID list into the bound properties
        /// without keeping the definition itself. Edits in the dialog therefore do not touch the
        /// passed object; OK builds a new one instead.
        /// </summary>
        internal void UpdateBindings(PIDDataBase pIdDataBase, ModuleDefinitionAdded onModuleAdded, ModuleDefinitionUpdated onModuleUpdated, ModuleDefinition selectedModuleDefinition,bool isActionEditing)
        {
            m_pIdDataBase = pIdDataBase;
            m_OnModuleAdded = onModuleAdded;
            m_OnModuleUpdated = onModuleUpdated;

            IsActionEditing = isActionEditing;
            // The title depends only on the mode, so a definition opened with isActionEditing
            // false shows "Add Module".
            if(isActionEditing)
            {
                EditorTitle = "Edit Module";
            }
            else
            {
                EditorTitle = "Add Module";
            }
            ModuleName = selectedModuleDefinition.ModuleName;
            Id= selectedModuleDefinition.ModuleID;
            SelectedModuleDirection = selectedModuleDefinition.ModuleDirection;

            // Assigning a new collection raises CompletePIDDefinitions, so the view rebinds to the
            // fresh checkbox list and drops the ticks from the previously loaded module.
            CompletePIDDefinitions = SelectablePIDDefinition.GetSelectablePIDDefinitions(m_pIdDataBase.GetPIDList(),selectedModuleDefinition.PIDList);
        }



        /// <summary>
        /// Builds the result from the bound properties, not from the definition passed to
        /// UpdateBindings. PID order follows the database order of CompletePIDDefinitions, not the
        /// order in the original module. The callback's bool result is not read, so the fields here
        /// stay as they are whatever the owner returns.
        /// </summary>
        private void  UpdateModule(System.Object obj)
        {
            ModuleDefinition moduleDefinition = new ModuleDefinition(Id,ModuleName,SelectedModuleDirection);
            List<uint> selectedPIDList = SelectablePIDDefinition.GetSelectedPIDIds(CompletePIDDefinitions);
            // Empties the PID list before adding, so the result holds exactly the ticked PIDs.
            moduleDefinition.ClearPIDsList();
            foreach (uint pidId in selectedPIDList)
            {
                moduleDefinition.AddPID(pidId);
            }
            if (!IsActionEditing)
            {
                if (m_OnModuleAdded != null)
                {
                    m_OnModuleAdded(moduleDefinition);
                }
            }
            else
            {

                if (m_OnModuleUpdated != null)
                {
                    m_OnModuleUpdated(moduleDefinition);
                }
            }
        }

        /// <summary>
        /// A null definition is the cancel signal; the owner's callbacks treat null as closing the
        /// editor without saving.
        /// </summary>
        private void CancelUpdateModule(System.Object obj)
        {
            if (!IsActionEditing)
            {
                if (m_OnModuleAdded != null)
                {
                    m_OnModuleAdded(null);
                }
            }
            else
            {

                if (m_OnModuleUpdated != null)
                {
                    m_OnModuleUpdated(null);
                }
            }
        }

        /// <summary>
        /// Empty, so selection changes in the module list do not alter the fields while this editor
        /// is the current page.
        /// </summary>
        public void SelectedModuleChanged(ModuleDefinition moduleDefinition)
        {
        }
    }

    /// <summary>
    /// Pairs a PID definition with a selection flag for a checkbox list. The constructor is
    /// private, so instances come only from the static GetSelectablePIDDefinitions methods.
    /// </summary>
    public class SelectablePIDDefinition: INotifyPropertyChanged
    {
        bool m_isSelected;
        PIDDefinition m_pIdDefinition;

        ///////////////////////////////////
        /////    INTERFACE PROPERTY    /////
        /////////////////////////////////
        public bool IsSelected
        {
            set
            {
                m_isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
            get { return m_isSelected; }
        }
        public PIDDefinition PIDDefinitionInstance
        {
            get { return m_pIdDefinition; }
        }
        
        /////////////////////////////////////////////////////
        /////    Constructor    /////
        ///////////////////////////////////
        private SelectablePIDDefinition(PIDDefinition pIdDefinition, bool isSelected)
        {
            m_pIdDefinition = pIdDefinition;
            m_isSelected = isSelected;
        }

         ////////////////////////////////////////////////
        /////            Interface Methods    /////
        ////////////////////////////////////////////
        public event PropertyChangedEventHandler  PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        ////////////////////////////////////////////////
        /////            Static Methods    /////
        ////////////////////////////////////////////
        public static ObservableCollection<SelectablePIDDefinition> GetSelectablePIDDefinitions(ReadOnlyObservableCollection<PIDDefinition> pIdDefinitions, ReadOnlyCollection<uint> selectedPIDIds)
        {
            // Builds every entry unselected, then ticks the module's PIDs.
            ObservableCollection<SelectablePIDDefinition> selectablePIDDefinitions = GetSelectablePIDDefinitions(pIdDefinitions);
            UpdateSelection(selectablePIDDefinitions, selectedPIDIds);
            return selectablePIDDefinitions;
        }

        public static ObservableCollection<SelectablePIDDefinition> GetSelectablePIDDefinitions(ReadOnlyObservableCollection<PIDDefinition> pIdDefinitions)
        {
            ObservableCollection<SelectablePIDDefinition> selectablePIDDefinitions = new ObservableCollection<SelectablePIDDefinition>();
            foreach (PIDDefinition pIdDefinition in pIdDefinitions)
            {
                SelectablePIDDefinition selectablePIDDefinition = new SelectablePIDDefinition(pIdDefinition,false);
                selectablePIDDefinitions.Add(selectablePIDDefinition);
            }
            return selectablePIDDefinitions;
        }

        /// <summary>
        /// Ticks each entry whose PIDID appears in selectedPIDIds and never clears a tick. A null
        /// list leaves everything as it is, and IDs with no matching entry are ignored. Each lookup
        /// scans the ID list, so cost grows with entries times IDs.
        /// </summary>
        public static void UpdateSelection(ObservableCollection<SelectablePIDDefinition> selectablePIDDefinitions, ReadOnlyCollection<uint> selectedPIDIds)
        {
            if (selectedPIDIds != null)
            {
                foreach (SelectablePIDDefinition selectablePIDDefinition in selectablePIDDefinitions)
                {
                    if (selectedPIDIds.Contains(selectablePIDDefinition.PIDDefinitionInstance.PIDID))
                    {
                        selectablePIDDefinition.IsSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns IDs in collection order. For example, database PIDs 1, 2, 3 and a module holding
        /// 3 and 1 tick the first and third entries, and this returns [1, 3].
        /// </summary>
        public static List<uint> GetSelectedPIDIds(ObservableCollection<SelectablePIDDefinition> selectablePIDDefinitions)
        {
            List<uint> selectedPIDIds = new List<uint>();
            foreach (SelectablePIDDefinition selectablePIDDefinition in selectablePIDDefinitions)
            {
                if (selectablePIDDefinition.IsSelected)
                {
                    selectedPIDIds.Add(selectablePIDDefinition.PIDDefinitionInstance.PIDID);
                }
            }
            return selectedPIDIds;
        }
    }
}
