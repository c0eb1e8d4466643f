using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;
using obviro.mm.avt.CodecPlugin.Dirana3.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.ViewModels
{
    /// <summary>
    /// Selection is held in a dependency property so the view can bind to it. Being a
    /// DependencyObject, this instance belongs to the thread that created it, so GetValue and
    /// SetValue must be called on that thread.
    /// </summary>
    public class PIDListViewModel : DependencyObject, INotifyPropertyChanged
    {
        // Private Members

        /// <summary>
        /// This is a reference to the in memory PID data base
        /// </summary>
        PIDDataBase m_pIdDataBase;

        /// <summary>
        /// This is a pointer to the object which needs to know when the selection changes
        /// </summary>
        IPIDModifier m_selectionDependentObject;

        /// <summary>
        /// This is the actual bindable ObservableCollection of PID Definitions to be displayed as a
        /// List
        /// We are using ReadOnlyObservableCollection as we do not want to let Editor VM to directly  
        /// set / change the collection. The one making the change should be always responsible for
        /// saving the collection to Database to retain the integrity of the data
        /// </summary>
        ReadOnlyObservableCollection<PIDDefinition> m_availablePIDDefinitions;


        // Public Properties
        public ReadOnlyObservableCollection<PIDDefinition> PIDDefinitionsList
        {
            get
            {
                return m_availablePIDDefinitions;
            }
            set
            {
                m_availablePIDDefinitions = value;
                RaisePropertyChanged("PIDDefinitionsList");
            }
        }

        public PIDDefinition SelectedPIDDefinition
        {
            get { return (PIDDefinition)GetValue(SelectedPIDDefinitionProperty); }
            set { SetValue(SelectedPIDDefinitionProperty, value); }
        }

        // Utilize the Dependency object here to bind the Selected Item 
        // to the view so that expander header can also be bound to the same
        // and gets updated when the Itemsource changes
        public static readonly DependencyProperty SelectedPIDDefinitionProperty =
            DependencyProperty.Register(
                "SelectedPIDDefinition",
                typeof(PIDDefinition),
                typeof(PIDListViewModel),
                new PropertyMetadata(
                    new PropertyChangedCallback(OnSelectedPIDChangedPropertyChanged)
                )
            );


        /// <summary>
        /// WPF calls this static callback only when the stored value actually changes. Reassigning
        /// the current definition notifies nobody.
        /// </summary>
        private static void OnSelectedPIDChangedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PIDListViewModel vm = d as PIDListViewModel;
            if (vm != null)
            {
                PIDDefinition oldValue = e.OldValue as PIDDefinition;
                PIDDefinition newValue = e.NewValue as PIDDefinition;
                vm.SelectedPIDChanged(oldValue, newValue);
            }
        }

        /// <summary>
        /// oldPIDDefinition is not used. The new selection, possibly null, goes to the dependent
        /// object, which in the designer forwards it to the current page.
        /// </summary>
        private void SelectedPIDChanged(PIDDefinition oldPIDDefinition, PIDDefinition newPIDDefinition)
        {
            // Invoke the dependent Object event handler so that it could do whatever
            // should be done on the change in value of the selected PID definition
            m_selectionDependentObject.SelectedPIDChanged(newPIDDefinition);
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
        /// Constructor of the PID List View Model class. This is used to create a new PID list
        /// view model object. This takes the PID DataBase as well as the dependent object.
        /// The dependent object here is used to guide as to who should be notified when a selection in
        /// this list is changed
        /// </summary>
        /// <param name="pIdDataBase">PID DataBase Reference</param>
        /// <param name="dependentObject">Reference of the object to notify on selection changes</param>
        internal PIDListViewModel(PIDDataBase pIdDataBase, IPIDModifier dependentObject)
        {
            m_pIdDataBase = pIdDataBase;
            
            // DeleteSelectedPIDDefinition reads Count and element 0 of this same collection after
            // deleting through the database.
            this.PIDDefinitionsList = m_pIdDataBase.GetPIDList();
            // Must be assigned before the selection is set below, because setting it runs the
            // change callback, which calls this object.
            m_selectionDependentObject = dependentObject;
            
            // Requires the database to hold at least one PID definition, because element 0 is read
            // without a count check.
            this.SelectedPIDDefinition = PIDDefinitionsList[0];
         }

        /// <summary>
        /// Function to be called when the selected item needs to be deleted
        /// Encompasses the selected item removal logic
        /// </summary>
        /// <returns></returns>
        public bool DeleteSelectedPIDDefinition()
        {
            // The database decides success. On failure the selection and the list are left as they
            // were.
            if (m_pIdDataBase.DeletePIDDefinition(this.SelectedPIDDefinition))
            {
                // Select an item from the list once the current selection is deleted
                if (PIDDefinitionsList.Count > 0)
                {
                    // Falls back to the first remaining entry, and the dependent object is told
                    // through the property callback.
                    this.SelectedPIDDefinition = PIDDefinitionsList[0];
                }
                else
                {
                    // Null is forwarded to the dependent object as the new selection.
                    this.SelectedPIDDefinition = null;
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
