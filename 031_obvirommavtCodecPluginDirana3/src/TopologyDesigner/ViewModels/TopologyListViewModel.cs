/*
 * Shows the topology definitions held by a TopologyDataBase and tracks which one is selected,
 * passing each selection change on to an ITopologyModifier. The list is fetched once in the
 * constructor. Selection is a dependency property whose change callback routes through
 * SelectedTopologyChanged, which hands only the new value to the modifier. Deletion asks the
 * database to remove the selected definition and, on success, moves the selection to the first
 * remaining entry, or to null when none remain.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;
using obviro.mm.avt.CodecPlugin.Dirana3.Models;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.ViewModels
{
    public class TopologyListViewModel : DependencyObject, INotifyPropertyChanged
    {
        public ReadOnlyObservableCollection<TopologyDefinition> TopologyDefinitionsList
        {
            get
            {
                return m_availableTopologyDefinitions;
            }
            set
            {
                m_availableTopologyDefinitions = value;
                // Raising the notification lets bindings pick up a replaced collection instance,
                // not just changes inside it.
                this.RaisePropertyChanged("TopologyDefinitionsList");
            }
        }

        public TopologyDefinition SelectedTopologyDefinition
        {
            get { return (TopologyDefinition)GetValue(SelectedTopologyDefinitionProperty); }
            set { SetValue(SelectedTopologyDefinitionProperty, value); }
        }

        /// <summary>
        /// WPF calls the callback only when the stored value actually changes, so assigning the
        /// already-selected definition again does not notify the modifier.
        /// </summary>
        public static readonly DependencyProperty SelectedTopologyDefinitionProperty =
          DependencyProperty.Register(
          "SelectedTopologyDefinition",
          typeof(TopologyDefinition),
          typeof(TopologyListViewModel),
          new PropertyMetadata(new PropertyChangedCallback(TopologyListViewModel.OnSelectedTopologyChangedPropertyChanged)));

        private static void OnSelectedTopologyChangedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static, so it casts the owner back to this type before it can reach
            // the instance method.
            TopologyListViewModel viewModel = d as TopologyListViewModel;
            if (viewModel != null)
            {
                TopologyDefinition oldPid = e.OldValue as TopologyDefinition;
                TopologyDefinition newPid = e.NewValue as TopologyDefinition;
                viewModel.SelectedTopologyChanged(oldPid, newPid);
            }
        }

        private void SelectedTopologyChanged(TopologyDefinition oldTopologyDefinition, TopologyDefinition newTopologyDefinition)
        {
            // The previous definition is dropped, and the modifier can receive null, for example
            // after the last definition is deleted.
            m_selectionDependentObject.SelectedTopologyChanged(newTopologyDefinition);
        }
        TopologyDataBase m_topologyDataBase;

        ITopologyModifier m_selectionDependentObject;

        ReadOnlyObservableCollection<TopologyDefinition> m_availableTopologyDefinitions;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        internal TopologyListViewModel(TopologyDataBase topologyDataBase, ITopologyModifier dependentObject)
        {
            m_topologyDataBase = topologyDataBase;
            TopologyDefinitionsList = m_topologyDataBase.GetTopologyList();
            // The setter must come before the selection below, because selecting fires the
            // callback that calls m_selectionDependentObject.
            m_selectionDependentObject = dependentObject;
            // With an empty list the selection stays null and the modifier is never called during
            // construction.
            if (TopologyDefinitionsList.Count > 0)
            {
                SelectedTopologyDefinition = TopologyDefinitionsList[0];
            }
        }

        public bool DeleteSelectedTopologyDefinition()
        {
            // When the database refuses, the current selection is kept and false is returned.
            if (!m_topologyDataBase.DeleteTopologyDefinition(SelectedTopologyDefinition))
            {
                return false;
            }
            // For example, if two of three definitions remain after deletion, index 0 becomes
            // selected.
            if (TopologyDefinitionsList.Count > 0)
            {
                SelectedTopologyDefinition = TopologyDefinitionsList[0];
            }
            else
            {
                SelectedTopologyDefinition = null;
            }
            return true;
        }
    }   
}
