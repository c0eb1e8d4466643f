using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;
using obviro.mm.avt.CodecPlugin.Dirana3.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.ViewModels
{
    /// <summary>
    /// Coordinates the PID list with two pages, the details browser and the definition editor. List
    /// selection changes arrive here and go to whichever page is current. So while the editor is
    /// shown, picking a list entry loads that entry into the editor.
    /// </summary>
    public class PIDDesignerViewModel : DependencyObject, INotifyPropertyChanged, IPIDModifier
    {
        /// <summary>
        /// Caption used for every message box this view model shows.
        /// </summary>
        private const string MESSAGEBOX_CAPTION = "PID Designer";

        // Private Members

        /// <summary>
        /// This is the currently selected PID Definition.
        /// </summary>
        PIDDefinition m_selectedPIDDefinition;

        /// <summary>
        /// This is the In MEmory PIDDataBase.
        /// </summary>
        PIDDataBase m_PIDDataBaseInstance;

        StructElementDatabase m_StructElementDataBaseInstance;

        /// <summary>
        /// Instance of the PID List View Model
        /// </summary>
        private PIDListViewModel m_pIdListViewModel;

        /// <summary>
        /// This is the Instance of the PID Details Browser View Model
        /// </summary>
        private PIDDetailsBrowserViewModel m_pIdDetailsBrowserViewModel;

        /// <summary>
        /// This is the Instance of the PID Defintion Editor View Model
        /// </summary>
        private PIDDefinitionEditorViewModel m_pIdDefinitionEditorViewModel;

        /// <summary>
        /// This is the Instance of the Current Page View Model. There are two 
        /// possible views: PIDDetailsBrowser, PIDDefinitionEditor
        /// </summary>
        private IPIDModifier m_CurrentPageViewModel;

        /// <summary>
        /// This is the Instance of the Command which will be executed when the 
        /// Add PID Button will be pressed
        /// </summary>
        private ICommand m_addCommand;

        /// <summary>
        /// This is the Instance of the Command which will be executed when the
        /// Delete PID button will be pressed
        /// </summary>
        private ICommand m_deleteCommand;




        // Bound Properties
        public PIDListViewModel PIDListViewModel
        {
            get 
            {
                return (m_pIdListViewModel);
            }
            set
            {
                m_pIdListViewModel = value;
                RaisePropertyChanged("PIDListViewModel");
            }
        }

        public IPIDModifier CurrentPageViewModel
        {
            get
            {
                return (m_CurrentPageViewModel);
            }
            set
            {
                m_CurrentPageViewModel = value;
                RaisePropertyChanged("CurrentPageViewModel");
            }
        }

        public ICommand AddCommand
        {
            get { return m_addCommand; }
            set
            {
                m_addCommand = value;
            }
        }

        public ICommand DeleteCommand
        {
            get { return m_deleteCommand; }
            set
            {
                m_deleteCommand = value;
            }
        }

        // Property changed notification stuff. This will have to be separatly written
        // as currently we do not support that in the CP Framework
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        // Constructor
        internal PIDDesignerViewModel(PIDDataBase pIdDataBase, StructElementDatabase structElementDataBase)
        {
            m_PIDDataBaseInstance = pIdDataBase;
            m_StructElementDataBaseInstance = structElementDataBase;

            m_addCommand = new RelayCommand(AddPID);
            m_deleteCommand = new RelayCommand(DeletePID);

            // The editor reports back through OnPIDDefinitionAdded, where null means discard.
            m_pIdDefinitionEditorViewModel = new PIDDefinitionEditorViewModel(OnPIDDefinitionAdded);
            m_pIdDetailsBrowserViewModel = new PIDDetailsBrowserViewModel(structElementDataBase);
            
            // Must be set before the list view model is created. Its constructor selects the first
            // PID, which calls SelectedPIDChanged here and needs a page to dispatch to. The field
            // is used rather than the property, so no change notification is raised during
            // construction.
            m_CurrentPageViewModel = m_pIdDetailsBrowserViewModel;

            // Created last because it calls back into this object from its constructor.
            // m_pIdListViewModel is still null during that call, and SelectedPIDChanged does not
            // use it.
            m_pIdListViewModel = new PIDListViewModel(pIdDataBase, this);
        }

        /// <summary>
        /// This is the Command execution function for the Add PID command
        /// </summary>
        /// <param name="obj">Just to be compliant to the delegation. No use as such</param>
        private void AddPID(object obj)
        {
            // Derive a new PID ID
            uint unusedPIDId = m_PIDDataBaseInstance.GetUnusedPIDId();

            // Create a new dummy PID Defintiion
            PIDDefinition dummyPIDDEfinition = new PIDDefinition(unusedPIDId, "New PID");
            // The dummy is only handed to the editor. It reaches the database only if the editor's
            // add command runs. It is loaded before the page switch so the editor view shows its
            // values when it appears.
            m_pIdDefinitionEditorViewModel.SelectedPIDChanged(dummyPIDDEfinition);

            // Change the current page view model to PID Definition Editior. The UI will automatically
            // come up with the new PID Defintion Editor View based on the View Templates
            CurrentPageViewModel = m_pIdDefinitionEditorViewModel;
        }

        /// <summary>
        /// This is the command execution function of the Delete PID Command
        /// </summary>
        /// <param name="obj">Just to be compliant to the delegation. No use as such</param>
        private void DeletePID(object obj)
        {
            // The list view model does the delete and picks the next selection. On failure the
            // selection stays and only a message is shown.
            if (!m_pIdListViewModel.DeleteSelectedPIDDefinition())
            {
                MessageBox.Show("Unable to Delete the PID Definition",
                    MESSAGEBOX_CAPTION);
            }
        }

        /// <summary>
        /// The list view model calls this on every selection change, including null after the last
        /// PID is deleted.
        /// </summary>
        public void SelectedPIDChanged(PIDDefinition pIdDefinition)
        {
            if (m_CurrentPageViewModel != null)
            {
                // Dispatch the SelectedpIDChanged event to the respective Page View Model
                // so that it can do whatever it wants on the new PID selected
                CurrentPageViewModel.SelectedPIDChanged(pIdDefinition);
            }

            // This is the selected PID in the action
            m_selectedPIDDefinition = pIdDefinition;
        }

        /// <summary>
        /// This is the handler function for the PIDDefinitionEditor View Model 
        /// which will be called any time a new PID will have to be added to the 
        /// database
        /// </summary>
        /// <param name="pIdDefinition">The PID DEfinition to be added to the data base
        /// if it is null the current selection will not be changed as this means 
        /// that someone canceled the PID add / edit process</param>
        private void OnPIDDefinitionAdded(PIDDefinition pIdDefinition)
        {
            // Null is the editor's discard signal. Nothing is written to the database and the list
            // selection is unchanged.
            if (pIdDefinition != null)
            {
                // The database decides whether the definition is accepted. On rejection the editor
                // stays current with its values kept.
                if (m_PIDDataBaseInstance.AddPIDDefinition(pIdDefinition))
                {
                    // The page is switched back before selecting, so the selection change below is
                    // dispatched to the browser rather than to the editor. The list then selects
                    // the entry the database returns for the new PIDID.
                    CurrentPageViewModel = m_pIdDetailsBrowserViewModel;

                    // On addition set the selected index on the newly added pid
                    m_pIdListViewModel.SelectedPIDDefinition = m_PIDDataBaseInstance.GetPIDByID(pIdDefinition.PIDID);
                }
                else
                {
                    MessageBox.Show("Unable to Add the PID Definition",
                    MESSAGEBOX_CAPTION);
                }

            }
            else
            {
                // This means one canceled this pid add operation. So changing the context
                // to the pid details browser with the previously selected pid highlighted
                CurrentPageViewModel = m_pIdDetailsBrowserViewModel;
                m_pIdDetailsBrowserViewModel.SelectedPIDChanged(m_selectedPIDDefinition);
            }
        }
    }
}
