using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;
using obviro.mm.avt.CodecPlugin.Dirana3.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.ViewModels
{
    /// <summary>
    /// Selection is held in a dependency property so the view can bind to it. Being a
    /// DependencyObject, this instance belongs to the thread that created it, so GetValue and
    /// SetValue must be called on that thread.
    /// </summary>
    public class ModuleListViewModel : DependencyObject, INotifyPropertyChanged
    {
        // Private Members

        /// <summary>
        /// This is a reference to the in memory Module data base
        /// </summary>
        ModuleDataBase m_moduleDataBase;

        /// <summary>
        /// This is a pointer to the object which needs to know when the selection changes
        /// </summary>
        IModuleModifier m_selectionDependentObject;

        /// <summary>
        /// This is the actual bindable ObservableCollection of Module Definitions to be displayed as a
        /// List
        /// We are using ReadOnlyObservableCollection as we do not want to let Editor VM to directly  
        /// set / change the collection. The one making the change should be always responsible for
        /// saving the collection to Database to retain the integrity of the data
        /// </summary>
        ReadOnlyObservableCollection<ModuleDefinition> m_availableModuleDefinitions;


        // Public Properties
        public ReadOnlyObservableCollection<ModuleDefinition> ModuleDefinitionsList
        {
            get
            {
                return m_availableModuleDefinitions;
            }
            set
            {
                m_availableModuleDefinitions = value;
                RaisePropertyChanged("ModuleDefinitionsList");
            }
        }

        public ModuleDefinition SelectedModuleDefinition
        {
            get { return (ModuleDefinition)GetValue(SelectedModuleDefinitionProperty); }
            set { SetValue(SelectedModuleDefinitionProperty, value);}
        }

        // Utilize the Dependency object here to bind the Selected Item 
        // to the view so that expander header can also be bound to the same
        // and gets updated when the Itemsource changes
        public static readonly DependencyProperty SelectedModuleDefinitionProperty =
            DependencyProperty.Register(
                "SelectedModuleDefinition",
                typeof(ModuleDefinition),
                typeof(ModuleListViewModel),
                new PropertyMetadata(
                    new PropertyChangedCallback(OnSelectedModuleChangedPropertyChanged)
                )
            );


        /// <summary>
        /// WPF calls this static callback only when the stored value actually changes. Assigning
        /// the definition that is already selected notifies nobody.
        /// </summary>
        private static void OnSelectedModuleChangedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ModuleListViewModel vm = d as ModuleListViewModel;
            if (vm != null)
            {
                ModuleDefinition oldValue = e.OldValue as ModuleDefinition;
                ModuleDefinition newValue = e.NewValue as ModuleDefinition;
                vm.SelectedModuleChanged(oldValue, newValue);
            }
        }

        /// <summary>
        /// oldModuleDefinition is not used. Only the new selection is passed on, and it can be null
        /// after the last item is deleted.
        /// </summary>
        private void SelectedModuleChanged(ModuleDefinition oldModuleDefinition, ModuleDefinition newModuleDefinition)
        {
            // Invoke the dependent Object event handler so that it could do whatever
            // should be done on the change in value of the selected module definition
            m_selectionDependentObject.SelectedModuleChanged(newModuleDefinition);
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
        /// Constructor of the Module List View Model class. This is used to create a new Module list
        /// view model object. This takes the Module DataBase as well as the dependent object.
        /// The dependent object here is used to guide as to who should be notified when a selection in
        /// this list is changed
        /// </summary>
        /// <param name="moduleDataBase">Module DataBase Reference</param>
        /// <param name="dependentObject">Reference of the object to notify on selection changes</param>
        internal ModuleListViewModel(ModuleDataBase moduleDataBase, IModuleModifier dependentObject)
        {
            m_moduleDataBase = moduleDataBase;
            
            // DeleteSelectedModuleDefinition reads Count and element 0 of this same collection
            // after deleting through the database. Changes are never made through this read-only
            // view.
            this.ModuleDefinitionsList = m_moduleDataBase.GetModuleList();
            // Must be assigned before the selection is set below. Setting the selection runs the
            // change callback, which calls this object.
            m_selectionDependentObject = dependentObject;
            
            // Requires the database to hold at least one module definition, because element 0 is
            // read without a count check. It becomes the initial selection and is pushed to the
            // dependent object.
            this.SelectedModuleDefinition = ModuleDefinitionsList[0];
        }

        /// <summary>
        /// Function to be called when the selected item needs to be deleted
        /// Encompasses the selected item removal logic
        /// </summary>
        /// <returns></returns>
        public bool DeleteSelectedModuleDefinition()
        {
            // The current selection, possibly null, goes to the database, which decides success.
            // On failure the selection is left as it was.
            if (m_moduleDataBase.DeleteModuleDefinition(this.SelectedModuleDefinition))
            {
                // Select an item from the list once the current selection is deleted
                if (ModuleDefinitionsList.Count > 0)
                {
                    // Falls back to the first remaining entry. The dependent object is told
                    // through the property callback.
                    this.SelectedModuleDefinition = ModuleDefinitionsList[0];
                }
                else
                {
                    // Null is a valid selection here and is forwarded to the dependent object.
                    this.SelectedModuleDefinition = null;
                }
                return (true);
            }
            else
            {
                return (false);
            }
        }
    }
}
