using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.ViewModels
{
    using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;
    using obviro.mm.avt.CodecPlugin.Dirana3.Models;
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    
    /// <summary>
    /// Form state for adding or editing one PID definition. Name and ID edits stay in this view
    /// model's own fields until AddPID builds a new definition. Elements from the adder, by
    /// contrast, go straight onto the definition last passed to SelectedPIDChanged.
    /// </summary>
    public class PIDDefinitionEditorViewModel : INotifyPropertyChanged, IPIDModifier
    {
        System.Action<PIDDefinition> m_OnPIDDefinitionAdded;

        /// <summary>
        /// Target of elements added through the adder. Only SelectedPIDChanged sets it, so it stays
        /// null until that has been called.
        /// </summary>
        PIDDefinition m_selectedPIDDefinition;

        // Private Members
        private string m_pIdName;
        private uint m_PIDID;

        private ConfigElementListViewModel m_configElementListViewModel;
        private ConfigElementAdderViewModel m_configElementAdderViewModel;


        /// <summary>
        /// This is the Command which will be executed when add PID button will be pressed
        /// </summary>
        private ICommand m_addPIDCommand;

        private ICommand m_discardPIDCommand;




        // Bound Properties

        /// <summary>
        /// This is the PID Name. This is bound to the PIDName propert of the 
        /// PID Definition instance.
        /// </summary>
        public String PIDName
        {
            get
            {
                return (m_pIdName);
            }
            set
            {
                m_pIdName = value;
                RaisePropertyChanged("PIDName");
            }
        }

        /// <summary>
        /// This is the PID ID. This is bound to the PIDID of the PID Definition
        /// instance 
        /// </summary>
        public uint PIDID
        {
            get
            {
                return (m_PIDID);
            }
            set
            {
                m_PIDID = value;
                RaisePropertyChanged("PIDID");
            }
        }

        public ConfigElementListViewModel ConfigElementListVMInstance
        {
            get
            {
                return (m_configElementListViewModel);
            }
            set
            {
                m_configElementListViewModel = value;
                RaisePropertyChanged("ConfigElementListVMInstance");
            }
        }

        public ConfigElementAdderViewModel ConfigElementAdderVMInstance
        {
            get
            {
                return (m_configElementAdderViewModel);
            }
        }

        public ICommand AddPIDCommand {
            get { return m_addPIDCommand; }
        }

        public ICommand DiscardPIDCommand
        {
            get { return m_discardPIDCommand; }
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



        /// <summary>
        /// Constructor that takes in the handler to be called when a PID Definition is added
        /// </summary>
        /// <param name="OnPIDDefinitionAdded">Handler receiving the added PID Definition</param>
        internal PIDDefinitionEditorViewModel(Action<PIDDefinition> OnPIDDefinitionAdded)
        {
            m_configElementListViewModel = new ConfigElementListViewModel();
            // The adder reports each new element through OnConfigElementAdded. That method adds
            // nothing until SelectedPIDChanged has set m_selectedPIDDefinition.
            m_configElementAdderViewModel = new ConfigElementAdderViewModel(OnConfigElementAdded);

            m_addPIDCommand = new RelayCommand(AddPID);
            m_discardPIDCommand = new RelayCommand(DiscardPID);

            // The callback receives a new definition on save and null on discard. It must not be
            // null, since AddPID and DiscardPID call it without a check.
            m_OnPIDDefinitionAdded = OnPIDDefinitionAdded;

        }

        private void AddPID(object obj)
        {
            // The PID Definition Editor is used to add new PIDs as well as edit
            // existing PIDs. I have adopted a model where in there is no explicit
            // mode now. Any time we add a new pid  using this view model, the 
            // command callback, simply creates a new PID definition using the 
            // data in the UI and sends it back to the PID Designer view model
            // using the delegated function. This approach ensures that the 
            // Edit also follows the add pid flow. No need to manage explicit modes
            PIDDefinition newPIDdefinition = new PIDDefinition(PIDID, PIDName);

            // Elements are added in list order, one AddConfigElement call each, after the ID and
            // name are fixed in the constructor.
            foreach (ConfigElement configElement in m_configElementListViewModel.ConfigElementsList)
            {
                newPIDdefinition.AddConfigElement(configElement);
            }

            // Call the Event Handler
            m_OnPIDDefinitionAdded(newPIDdefinition);
        }

        private void DiscardPID(object obj)
        {
            // Provide a null Defintion so that no addition occurs. Only Context
            // gets changed back to the details browser with the orignal PID Definitoin
            // defintion selected from the list
            m_OnPIDDefinitionAdded(null);
        }



        /// <summary>
        /// Callback of the Add Config Element using the adder. This will be the 
        /// event handler of the delegate which will be passed to the Config element
        /// list view model
        /// </summary>
        /// <param name="configElement">Received Config Element</param>
        private void OnConfigElementAdded(ConfigElement configElement)
        {
            // Add the Config Element to the Selected PID Definition, when there is one
            if (m_selectedPIDDefinition != null)
            {
                m_selectedPIDDefinition.AddConfigElement(configElement);
            }
        }


        /// <summary>
        /// The designer calls this with a fresh definition on Add, and with the list selection
        /// while this page is current. A null definition clears the target and leaves the form as it
        /// is. Otherwise its name, ID and element list are loaded into the form, and it becomes the
        /// target for adder elements.
        /// </summary>
        public void SelectedPIDChanged(PIDDefinition pIdDefinition)
        {
            // This is the actual selected PID definition
            m_selectedPIDDefinition = pIdDefinition;
            if (pIdDefinition == null)
            {
                return;
            }

            // Bind the fields in the UI to the corresponding properties of the new
            // PID Definition
            PIDName = pIdDefinition.PIDName;
            PIDID = pIdDefinition.PIDID;

            // Set to the new Config Element Lsit
            this.m_configElementListViewModel.ConfigElementsList = pIdDefinition.ConfigElementsList;

        }
    }
}
