/*
 * Coordinates the module designer screen: a module list, a page area showing either a details
 * browser or the definition editor, and add, delete, edit and clone commands. CurrentPageViewModel
 * starts as the details browser. Add, edit and clone load the shared editor through UpdateBindings
 * and switch the page to it, setting ModuleBeingEdited to true. The editor reports back through
 * OnModuleDefinitionAdded or OnModuleDefinitionUpdated, which write to the module database, clear
 * ModuleBeingEdited, switch back to the browser on success and reselect the stored module.
 * Selection changes are forwarded to whichever page is current.
 */
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using System;
using System.ComponentModel;
using obviro.mm.avt.CodecPlugin.Dirana3.Models;
using System.Windows.Input;
using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;
using System.Windows;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.ViewModels
{
    public class ModuleDesignerViewModel : DependencyObject, INotifyPropertyChanged,IModuleModifier
    {
        const string MESSAGEBOX_CAPTION = "Module Designer";
        ModuleDataBase m_ModuleDataBaseInstance;
        PIDDataBase m_PIDDataBaseInstance;
      
        ModuleListViewModel m_moduleListViewModel;
        ModuleDetailsBrowserViewModel m_moduleDetailsBrowserViewModel;
        ModuleDefinitionEditiorViewModel m_moduleDefinitionEditorViewModel;

        /// <summary>
        /// Set to true when an add, edit or clone command opens the editor. Cleared when either
        /// callback runs, including after a failed save.
        /// </summary>
        bool m_moduleBeingEdited = false;
        /// <summary>
        /// Holds either m_moduleDetailsBrowserViewModel or m_moduleDefinitionEditorViewModel.
        /// Commands set it through the property so PropertyChanged lets the view swap pages.
        /// </summary>
        IModuleModifier m_CurrentPageViewModel;

        ///////////////////////////////////
        /////    INTERFACE PROPERTY    /////
        /////////////////////////////////
        public ModuleListViewModel ModuleListViewModel
        {
            get { return m_moduleListViewModel; }
            set
            {
                m_moduleListViewModel = value;
                RaisePropertyChanged("ModuleListViewModel");
            }
        }
        public bool ModuleBeingEdited
        {
            set
            {
                m_moduleBeingEdited = value;
                RaisePropertyChanged("ModuleBeingEdited");
            }
            get { return m_moduleBeingEdited; }
        }
        public IModuleModifier CurrentPageViewModel
        {
            set
            {
                m_CurrentPageViewModel = value;
                RaisePropertyChanged("CurrentPageViewModel");
            }
            get { return m_CurrentPageViewModel; }
        }
        /////////////////////////////////////////////////
        /////                COMMANDS                 /////
        /////////////////////////////////////////////////
        ICommand m_addCommand;
        public ICommand AddCommand
        {
            set { m_addCommand = value; }
            get { return m_addCommand; }
        }
        ICommand m_deleteCommand;
        public ICommand DeleteCommand
        {
            set { m_deleteCommand = value; }
            get { return m_deleteCommand; }
        }
        ICommand m_editCommand;
        public ICommand EditCommand
        {
            set { m_editCommand = value; }
            get { return m_editCommand; }
        }
        ICommand m_cloneCommand;
        public ICommand CloneCommand
        {
            set { m_cloneCommand = value; }
            get { return m_cloneCommand; }
        }

        ///////////////////////////////////////////////
        ///            Interface Methods              ///
        ////////////////////////////////////////////////
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// The editor receives delegates to the two callbacks here, and again on each
        /// UpdateBindings call from the commands.
        /// </summary>
        internal ModuleDesignerViewModel(ModuleDataBase moduleDataBase, PIDDataBase pIdDataBase)
        {
            m_ModuleDataBaseInstance = moduleDataBase;
            m_PIDDataBaseInstance = pIdDataBase;

            m_addCommand = new RelayCommand(AddModule);
            m_deleteCommand = new RelayCommand(DeleteModule);
            m_editCommand = new RelayCommand(EditModule);
            m_cloneCommand = new RelayCommand(CloneModule);
           

            m_moduleDefinitionEditorViewModel = new ModuleDefinitionEditiorViewModel(pIdDataBase, OnModuleDefinitionAdded, OnModuleDefinitionUpdated);
            m_moduleDetailsBrowserViewModel = new ModuleDetailsBrowserViewModel(pIdDataBase);
            // Set through the field before the list view model is created, so a page already
            // exists for SelectedModuleChanged once the list is handed this designer.
            m_CurrentPageViewModel = m_moduleDetailsBrowserViewModel;
            m_moduleListViewModel = new ModuleListViewModel(moduleDataBase, this);
            
            
        }


        ////////////////////////////////////////////////////
        ///       Commands                                    ///
        ///////////////////////////////////////////////////
        void AddModule(System.Object obj)
        {
            ModuleBeingEdited = true;

            // A new module starts with an ID the database reports as unused, the name "New Module"
            // and RX direction, and opens in add mode.
            ModuleDefinition moduleDefinition = new ModuleDefinition(m_ModuleDataBaseInstance.GetUnusedModuleId(), "New Module", ModuleDefinition.MODULE_DIRECTION.RX);
            m_moduleDefinitionEditorViewModel.UpdateBindings(m_PIDDataBaseInstance, new ModuleDefinitionAdded(OnModuleDefinitionAdded),new ModuleDefinitionUpdated(OnModuleDefinitionUpdated), moduleDefinition, false);
            CurrentPageViewModel = m_moduleDefinitionEditorViewModel;
       }

        /// <summary>
        /// Delegates deletion to the list view model and shows a message only when it returns
        /// false.
        /// </summary>
        void DeleteModule(System.Object obj)
	    {     
            if (!m_moduleListViewModel.DeleteSelectedModuleDefinition())
            {
                MessageBox.Show("Unable to Delete the Module Definition",MESSAGEBOX_CAPTION);
            }
	    }

        void EditModule(System.Object obj)
        {

            ModuleBeingEdited = true;

            ModuleDefinition moduleDefinition = m_moduleListViewModel.SelectedModuleDefinition;
            // Opens in edit mode, so OK goes to OnModuleDefinitionUpdated.
            m_moduleDefinitionEditorViewModel.UpdateBindings(m_PIDDataBaseInstance, new ModuleDefinitionAdded(OnModuleDefinitionAdded),new ModuleDefinitionUpdated(OnModuleDefinitionUpdated), moduleDefinition, true);
            CurrentPageViewModel = m_moduleDefinitionEditorViewModel;
            
        }

        /// <summary>
        /// Loads the selected definition in add mode, so OK goes through OnModuleDefinitionAdded.
        /// The new definition carries the source's name, direction and PIDs and the same ModuleID
        /// unless the user changes it.
        /// </summary>
        void CloneModule(System.Object obj)
        {
            ModuleBeingEdited = true;
            ModuleDefinition moduleDefinition = m_moduleListViewModel.SelectedModuleDefinition;
            m_moduleDefinitionEditorViewModel.UpdateBindings(m_PIDDataBaseInstance, new ModuleDefinitionAdded(OnModuleDefinitionAdded),  new ModuleDefinitionUpdated(OnModuleDefinitionUpdated), moduleDefinition, false);
            CurrentPageViewModel = m_moduleDefinitionEditorViewModel;
            
        }
        /// <summary>
        /// While the editor is the current page, its SelectedModuleChanged does nothing, so list
        /// selection changes reach only the browser.
        /// </summary>
        public void SelectedModuleChanged(ModuleDefinition moduleDefinition)
        {
            if (m_CurrentPageViewModel != null)
            {
                CurrentPageViewModel.SelectedModuleChanged(moduleDefinition);
            }
        }
        /// <summary>
        /// Returns true for a cancel (null) or a successful add, and false when the database
        /// rejects the definition. ModuleBeingEdited is cleared first in every case. On failure the
        /// page is not switched, so the entered values remain in the editor.
        /// </summary>
        bool OnModuleDefinitionAdded(ModuleDefinition moduleDefinition)
        {
            ModuleBeingEdited = false;
            if (moduleDefinition != null)
            {
                //Allow adding module without PIDs. As per senario, we may need an empty module as a place holder..
                if (m_ModuleDataBaseInstance.AddModuleDefinition(moduleDefinition))
                {
                    CurrentPageViewModel = m_moduleDetailsBrowserViewModel;
                    // Selects the instance the database stores under that ID rather than the
                    // object the editor built.
                    m_moduleListViewModel.SelectedModuleDefinition = m_ModuleDataBaseInstance.GetModuleByID(moduleDefinition.ModuleID);
                    return true;
                }
                else
                {
                    MessageBox.Show("Unable to Add the Module Definition", MESSAGEBOX_CAPTION);
                    return false;
                }
            }
            else
            {
                CurrentPageViewModel = m_moduleDetailsBrowserViewModel;
            }
            return true;
        }
        bool OnModuleDefinitionUpdated(ModuleDefinition moduleDefinition)
        {
            ModuleBeingEdited = false;
            if (moduleDefinition != null)
            {
                //Allow adding module without PIDs. As per senario, we may need an empty module as a place holder..
                if (m_ModuleDataBaseInstance.UpdateModuleDefinition(moduleDefinition))
                {
                    CurrentPageViewModel = m_moduleDetailsBrowserViewModel;
                    m_moduleListViewModel.SelectedModuleDefinition = m_ModuleDataBaseInstance.GetModuleByID(moduleDefinition.ModuleID);
                    // Refreshes the browser explicitly with the stored definition so its PID list
                    // shows the updated PIDs.
                    CurrentPageViewModel.SelectedModuleChanged(m_moduleListViewModel.SelectedModuleDefinition);
                    return true;
                }
                else
                {
                    MessageBox.Show("Unable to Update the Module Definition", MESSAGEBOX_CAPTION);
                    return false;
                }
            }
            else
            {
                CurrentPageViewModel = m_moduleDetailsBrowserViewModel;
            }
            return true;
        }
    }
}
