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
    using Utility = System.Windows.DependencyObject;
    
    /// <summary>
    /// Shows the selected PID's config elements and hosts the adder. ConfigElementsBeingAdded is a
    /// bound flag that the add and save commands turn on and off.
    /// </summary>
    public class PIDDetailsBrowserViewModel : Utility, INotifyPropertyChanged, IPIDModifier
    {
        // Private Members
        StructElementDatabase m_StructElementDatabase;
        /// <summary>
        /// Set on every selection change. OnConfigElementAdded writes into it, and adds nothing
        /// while it is null.
        /// </summary>
        PIDDefinition m_selectedPIDDefinition;

        // ViewModel instance for handling the Config Elements
        private ConfigElementListViewModel m_configElementListViewModel;
        private ConfigElementAdderViewModel m_configElementAdderViewModel;

        /// <summary>
        /// Whether Config Elements are currently being added
        /// </summary>
        private bool m_ConfigElementsBeingAdded;

        /// <summary>
        /// This command will be executed when the user wants to add a new 
        /// Config Element to the PID Defintion.
        /// </summary>
        private ICommand m_addConfigElementCommand;

        /// <summary>
        /// This command will be executed when the user finishes adding Config Elements
        /// </summary>
        private ICommand m_saveConfigElementCommand;

        // Bound Properties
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

        public bool ConfigElementsBeingAdded
        {
            get
            {
                return m_ConfigElementsBeingAdded;
            }
            set
            {
                m_ConfigElementsBeingAdded = value;
                RaisePropertyChanged("ConfigElementsBeingAdded");
            }
        }

        public ICommand AddConfigElementCommand
        {
            get { return m_addConfigElementCommand; }
            set
            {
                m_addConfigElementCommand = value;
            }
        }

        public ICommand SaveConfigElementCommand
        {
            get { return m_saveConfigElementCommand; }
            set
            {
                m_saveConfigElementCommand = value;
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
        internal PIDDetailsBrowserViewModel(
            StructElementDatabase structElementDatabase)
        {
            m_StructElementDatabase = structElementDatabase;
            m_addConfigElementCommand = new RelayCommand(AddConfigElement);
            m_saveConfigElementCommand = new RelayCommand(SaveConfigElement);
            m_configElementListViewModel = new ConfigElementListViewModel();
            // The adder reports new elements through OnConfigElementAdded, which appends them to
            // m_selectedPIDDefinition.
            m_configElementAdderViewModel = new ConfigElementAdderViewModel(OnConfigElementAdded);

        }

        private void AddConfigElement(object obj)
        {
            // Only flips the bound flag. The elements themselves arrive through
            // OnConfigElementAdded.
            ConfigElementsBeingAdded = true;
        }

        private void SaveConfigElement(object obj)
        {
            ConfigElementsBeingAdded = false;
        }

        /// <summary>
        /// Accepts null, which the list sends after its last PID is deleted. In that case the
        /// config element list is set to null.
        /// </summary>
        public void SelectedPIDChanged(PIDDefinition pIdDefinition)
        {
            // Take a copy of the selected item. NOT to be changed
            // as this is the DB
            m_selectedPIDDefinition = pIdDefinition;

            // Set to the new Config Element Lsit
            if ( pIdDefinition != null )
            {
                this.m_configElementListViewModel.ConfigElementsList = pIdDefinition.ConfigElementsList;
            }
            else
            {
                this.m_configElementListViewModel.ConfigElementsList = null;
            }

            // Bind the names of the already available Config Elements to the
            // Config Element Adder View Model so that it is checked for multiplicity
            // Only when the pID Definition is not null
            if (m_configElementAdderViewModel != null)
            {
                // With no selection there are no names to record, so the adder's list is left as
                // it is.
                if (pIdDefinition != null)
                {
                    m_configElementAdderViewModel.ConfigElementsList.Clear();
                    foreach (ConfigElement configElement in pIdDefinition.ConfigElementsList)
                    {
                        // This is here only to make sure that no config elements derived from
                        // the base ConfigElement will be getting added to the accounting. Any 
                        // such derived class is already be mutliple
                        if (configElement.GetType() == typeof(ConfigElement))
                        {
                            // Only elements whose runtime type is exactly ConfigElement pass the
                            // check above. Instances of subclasses are never recorded by name.
                            m_configElementAdderViewModel.ConfigElementsList.Add(
                            configElement.ElementName);
                        }
                    }
                }
            }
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
    }
}
