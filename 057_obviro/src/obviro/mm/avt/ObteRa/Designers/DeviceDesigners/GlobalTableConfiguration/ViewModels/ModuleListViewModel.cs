/*
 * Wraps a list of module definitions as an observable collection of per-module view models and
 * tracks which one is selected, so a list control can bind to both. The constructor copies each
 * definition's id and name into a new ModuleViewModel, and a null list gives an empty collection.
 * Setting the selection raises a PropertyChanged notification.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace obviro.mm.avt.ObteRa.Designers.DeviceDesigners.GlobalTableConfiguration.ViewModels
{
    internal class ModuleListViewModel
    {
        /// <summary>
        /// Assigned only in the constructor, so callers change the contents through
        /// ModuleViewModelsList but never swap the collection instance.
        /// </summary>
        private ObservableCollection<ModuleViewModel> _moduleViewModelsList;

        private ModuleViewModel _selectedModuleViewModel;

        public ObservableCollection<ModuleViewModel> ModuleViewModelsList
        {
            get { return _moduleViewModelsList; }
        }

        public ModuleViewModel SelectedModuleViewModel
        {
            // Notifies on every set, even when the same item is assigned again.
            set { _selectedModuleViewModel = value; RaisePropertyChanged("SelectedModuleViewModel"); }
            get { return _selectedModuleViewModel; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Each ModuleViewModel keeps only the id and name, not the definition, so code that needs
        /// the definitions back has to match on ModuleId.
        /// </summary>
        public ModuleListViewModel(List<IModuleDefinition> moduleList)
        {
            _moduleViewModelsList = new ObservableCollection<ModuleViewModel>();

            // A null list does not throw; it leaves the collection empty.
            if (moduleList != null)
            {
                foreach (IModuleDefinition iModule in moduleList)
                {
                    _moduleViewModelsList.Add(new ModuleViewModel(iModule.ModuleId, iModule.ModuleName));
                }
            }
        }
    }
}
