/*
 * Lets the user reorder the modules of one topology and save that order back into it.
 * SelectedTopologyChanged turns a topology's module IDs into ModuleDefinition objects and selects
 * the first one. That selection fires the SelectedModuleDefinition dependency-property callback,
 * which loads the module's PID list. The move-up and move-down commands shift the selected module
 * within the shown collection, but the topology is not touched until OK rewrites its module list
 * in the shown order and hands it to the update callback. Cancel hands null to that callback
 * instead. Before switching to another topology, the shown order is compared with the saved one
 * and the user is offered a chance to save any difference.
 */
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;
using obviro.mm.avt.CodecPlugin.Dirana3.Models;
using System.ComponentModel;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.ViewModels
{
    public class SequenceDesignerViewModel : DependencyObject, INotifyPropertyChanged, ITopologyModifier
    {
        private const string MESSAGEBOX_TITLE = "Sequence Designer";
        private ModuleDataBase m_moduleDataBase;
        private PIDDataBase m_pIdDataBase;
        /// <summary>
        /// Callback supplied by the owner; it receives the reordered topology on OK and null on
        /// Cancel.
        /// </summary>
        private TopologyDefinitionUpdated m_OnTopologyUpdated;
        /// <summary>
        /// The topology being ordered; its ModuleList keeps the saved order, which is compared
        /// against the shown collection when another topology is chosen.
        /// </summary>
        private TopologyDefinition m_selectedTopologyDefinition;
        /// <summary>
        /// The shown module order, which the move commands edit in place; it is null while no
        /// topology is selected.
        /// </summary>
        private ObservableCollection<ModuleDefinition> m_SelectedTopologyModuleDefinitions;
        private ObservableCollection<PIDDefinition> m_SelectedModulePIDDefinitions;
        private int counterValue = 0;
        /// <summary>
        /// Registered as a dependency property so WPF calls OnSelectedModuleChangedPropertyChanged
        /// whenever the selected value actually changes, and that callback refreshes the PID list.
        /// </summary>
        public static readonly DependencyProperty SelectedModuleDefinitionProperty =
            DependencyProperty.Register("SelectedModuleDefinition", typeof(ModuleDefinition),
                                        typeof(SequenceDesignerViewModel), new PropertyMetadata(OnSelectedModuleChangedPropertyChanged));

        private ICommand m_moveUpCommand;
        private ICommand m_moveDownCommand;
        private ICommand m_okCommand;
        private ICommand m_cancelCommand;
        public TopologyDefinition SelectedTopologyDefinition
        {
            get
            {
                return m_selectedTopologyDefinition;
            }
            set
            {
                m_selectedTopologyDefinition = value;
                RaisePropertyChanged("SelectedTopologyDefinition");
            }
        }
        public ObservableCollection<ModuleDefinition> SelectedTopologyModuleDefinitions
        {
            get
            {
                return m_SelectedTopologyModuleDefinitions;
            }
            set
            {
                m_SelectedTopologyModuleDefinitions = value;
                RaisePropertyChanged("SelectedTopologyModuleDefinitions");
            }
        }

        public ObservableCollection<PIDDefinition> SelectedModulePIDDefinitions
        {
            get
            {
                return m_SelectedModulePIDDefinitions;
            }
            set
            {
                m_SelectedModulePIDDefinitions = value;
                RaisePropertyChanged("SelectedModulePIDDefinitions");
            }
        }

        public ModuleDefinition SelectedModuleDefinition
        {
            get { return (ModuleDefinition)GetValue(SelectedModuleDefinitionProperty); }
            set { SetValue(SelectedModuleDefinitionProperty, value); }
        }

        /// <summary>
        /// Static WPF callback that forwards the change to the view model owning the property and
        /// ignores any other DependencyObject.
        /// </summary>
        private static void OnSelectedModuleChangedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var sequenceDesignerViewModel = d as SequenceDesignerViewModel;

            if (sequenceDesignerViewModel != null)
            {
                var oldModuleDefinition = e.OldValue as ModuleDefinition;
                var newModuleDefinition = e.NewValue as ModuleDefinition;

                sequenceDesignerViewModel.SelectedModuleChanged(oldModuleDefinition, newModuleDefinition);
            }
        }

        public ICommand MoveUpCommand
        {
            get
            {
                return m_moveUpCommand;
            }
            set
            {
                m_moveUpCommand = value;
            }
        }

        public ICommand MoveDownCommand
        {
            get
            {
                return m_moveDownCommand;
            }
            set
            {
                m_moveDownCommand = value;
            }
        }

        public ICommand OkCommand
        {
            get
            {
                return m_okCommand;
            }
            set
            {
                m_okCommand = value;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return m_cancelCommand;
            }
            set
            {
                m_cancelCommand = value;
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        /// <summary>
        /// Wires up the commands; the two move commands get CanExecute checks, while OK and Cancel
        /// get none here.
        /// </summary>
        internal SequenceDesignerViewModel(ModuleDataBase moduleDataBase, PIDDataBase pIdDataBase, TopologyDefinitionUpdated onTopologyUpdated)
        {
            m_moduleDataBase = moduleDataBase;
            m_pIdDataBase = pIdDataBase;
            m_OnTopologyUpdated = onTopologyUpdated;
            MoveUpCommand = new RelayCommand(MoveModuleUP, CanMoveModuleUp);
            MoveDownCommand = new RelayCommand(MoveModuleDown, CanMoveModuleDown);
            OkCommand = new RelayCommand(UpdateTopology);
            CancelCommand = new RelayCommand(CancelUpdateTopology);
        }

        /// <summary>
        /// Swaps the selected module with the one before it by removing it and reinserting it one
        /// slot earlier. For [A, B, C] with C selected, index 2 gives [A, B] after removal and [A,
        /// C, B] after insertion at 1. A module already at index 0 stays where it is.
        /// </summary>
        private void MoveModuleUP(object obj)
        {
            if (this.SelectedModuleDefinition != null)
            {
                int currentModuleDefinitionIndex = SelectedTopologyModuleDefinitions.IndexOf(SelectedModuleDefinition);
                if (currentModuleDefinitionIndex > 0)
                {
                    ModuleDefinition selectedModuleDefinition = SelectedModuleDefinition;
                    SelectedTopologyModuleDefinitions.Remove(selectedModuleDefinition);
                    SelectedTopologyModuleDefinitions.Insert(currentModuleDefinitionIndex - 1, selectedModuleDefinition);
                    // Sets the selection again after the remove/insert pair, so the moved module
                    // stays selected even if a bound list control dropped the selection on Remove.
                    SelectedModuleDefinition = selectedModuleDefinition;
                }
            }

        }

        /// <summary>
        /// Disables Move Up for a null or empty list and when the first module is selected. With no
        /// selection in a non-empty list it returns true, and MoveModuleUP then does nothing
        /// because of its null check.
        /// </summary>
        private bool CanMoveModuleUp(object obj)
        {
            Console.WriteLine("Value = " + counterValue++);
            if (SelectedTopologyModuleDefinitions == null || SelectedTopologyModuleDefinitions.Count == 0)
            {
                return false;
            }
            if (this.SelectedModuleDefinition == SelectedTopologyModuleDefinitions.First())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Works like MoveModuleUP in the other direction. For [A, B, C] with A selected, index 0
        /// is below Count - 1 = 2, so A is removed to give [B, C] and reinserted at 1 to give [B,
        /// A, C].
        /// </summary>
        private void MoveModuleDown(object obj)
        {
            if (this.SelectedModuleDefinition != null)
            {
                int currentModuleDefinitionIndex = SelectedTopologyModuleDefinitions.IndexOf(SelectedModuleDefinition);
                if (currentModuleDefinitionIndex < (SelectedTopologyModuleDefinitions.Count - 1))
                {
                    ModuleDefinition selectedModuleDefinition = SelectedModuleDefinition;
                    SelectedTopologyModuleDefinitions.Remove(selectedModuleDefinition);
                    SelectedTopologyModuleDefinitions.Insert(currentModuleDefinitionIndex + 1, selectedModuleDefinition);
                    SelectedModuleDefinition = selectedModuleDefinition;
                }
            }
        }

        /// <summary>
        /// Same rules as CanMoveModuleUp, except the blocked case is the last module being
        /// selected.
        /// </summary>
        private bool CanMoveModuleDown(object obj)
        {
            if (SelectedTopologyModuleDefinitions == null || SelectedTopologyModuleDefinitions.Count == 0)
            {
                return false;
            }
            if (this.SelectedModuleDefinition == SelectedTopologyModuleDefinitions.Last())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Commits the shown order: the topology's module list is cleared and refilled with each
        /// module ID in display order, then that same topology object goes to the callback. Nothing
        /// happens unless there is both a callback and a selected topology.
        /// </summary>
        private void UpdateTopology(object obj)
        {
            if (m_OnTopologyUpdated != null && SelectedTopologyDefinition != null)
            {
                SelectedTopologyDefinition.ClearModuleList();

                foreach (var moduleDefinition in SelectedTopologyModuleDefinitions)
                {
                    SelectedTopologyDefinition.AddModule(moduleDefinition.ModuleID);
                }
                m_OnTopologyUpdated(SelectedTopologyDefinition);
            }
        }

        /// <summary>
        /// Signals cancellation by passing null instead of a topology.
        /// </summary>
        private void CancelUpdateTopology(object obj)
        {
            if (m_OnTopologyUpdated != null)
            {
                m_OnTopologyUpdated(null);
            }
        }

        /// <summary>
        /// Called when another topology is chosen. Before switching, the shown order is checked
        /// against the old topology's saved ModuleList.
        /// </summary>
        public void SelectedTopologyChanged(TopologyDefinition topologyDefinition)
        {
            TopologyDefinition oldTopologyDefinition = m_selectedTopologyDefinition;

            if (oldTopologyDefinition != null)
            {
                // With equal counts, IDs are compared position by position. Saved [5, 7, 9]
                // against shown [5, 9, 7] differs at index 1, which triggers the prompt.
                if (oldTopologyDefinition.ModuleList.Count == SelectedTopologyModuleDefinitions.Count)
                {
                    for (int i = 0; i < oldTopologyDefinition.ModuleList.Count; i++)
                    {
                        if (oldTopologyDefinition.ModuleList[i] != SelectedTopologyModuleDefinitions[i].ModuleID)
                        {
                            MessageBoxResult userAction = MessageBox.Show("Sequence of Modules has been Changed.Do you want to save it?", MESSAGEBOX_TITLE, MessageBoxButton.YesNo);
                            if (userAction == MessageBoxResult.Yes)
                            {
                                oldTopologyDefinition.ClearModuleList();
                                foreach (var moduleDefinition in SelectedTopologyModuleDefinitions)
                                {
                                    oldTopologyDefinition.AddModule(moduleDefinition.ModuleID);
                                }
                            }
                            // Stops at the first difference so the user is asked only once,
                            // whatever the answer.
                            break;
                        }
                    }
                }
                else
                {
                    // When the counts differ, the user is only warned; nothing is written back to
                    // the old topology.
                    MessageBox.Show("Some Modules have been Added/Deleted in Sequence Designer which is not Possible", MESSAGEBOX_TITLE);
                }
            }
            this.SelectedTopologyDefinition = topologyDefinition;
            if (topologyDefinition != null)
            {
                // Resolves the new topology's module IDs to definitions. Selecting the first one
                // fires the dependency-property callback that loads its PIDs.
                this.SelectedTopologyModuleDefinitions = m_moduleDataBase.GetModuleByID(topologyDefinition.ModuleList);
                if (this.SelectedTopologyModuleDefinitions.Count > 0)
                {
                    this.SelectedModuleDefinition = this.SelectedTopologyModuleDefinitions[0];
                }
            }
            else
            {
                this.SelectedTopologyModuleDefinitions = null;
            }
        }

        /// <summary>
        /// Reads the property rather than the arguments, because SelectedModuleDefinition already
        /// holds the new value when WPF calls back. A null selection clears the PID list.
        /// </summary>
        private void SelectedModuleChanged(ModuleDefinition oldModuleDefinition, ModuleDefinition newModuleDefinition)
        {
            if (SelectedModuleDefinition != null)
            {
                this.SelectedModulePIDDefinitions = m_pIdDataBase.GetPIDByID(SelectedModuleDefinition.PIDList);
            }
            else
            {
                this.SelectedModulePIDDefinitions = null;
            }
        }
    }
}
