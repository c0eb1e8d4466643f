/*
 * Wraps one topology definition as a bindable topology row and relays its module events upward;
 * the constructor builds one module row per entry of the definition's module list. Selection,
 * expansion, visibility, colour and context menu are plain properties that raise PropertyChanged
 * on every set, without an equality check. Each module added, either at construction or through
 * AddDeletedModuleInfo, is hooked up in AddModule, so a param double click on any module reaches
 * this topology's OnParamDoubleClicked with the module id and param id unchanged. The right click
 * command raises OnModuleRightClicked with this row, so the listener knows which topology was
 * clicked.
 */
namespace obviro.mm.avt.DiffMergeWizard.ViewModels.NavigationPageViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using obviro.mm.avt.DataUpdateWizard.ViewModels.NavigationPageViewModels;
    using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
    using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;

    /// <summary>
    /// View model of one topology row in the topology configuration page: the topology with one
    /// ModuleInfoViewModel per module of its module list.
    /// </summary>
    internal class TopologyInfoViewModel : INotifyPropertyChanged
    {
        private readonly ITopologyDefinition _topologyDefinition;
        private readonly ObservableCollection<ModuleInfoViewModel> _modulesList;
        private readonly ICommand _moduleRightClickCommand;
        private bool? _isSelected;
        private bool _isExpanded;
        private bool _isVisible = true;
        private Brush _foregroundBrush;
        private ContextMenu _contextMenu;

        public TopologyInfoViewModel(ITopologyDefinition topologyDefinition)
        {
            _topologyDefinition = topologyDefinition;
            // Starts unchecked (false) rather than null, although the nullable type also allows an
            // indeterminate state.
            _isSelected = false;
            _modulesList = new ObservableCollection<ModuleInfoViewModel>();
            // A definition whose module list is null yields an empty ModulesList instead of an
            // exception; the definition itself must not be null, because it is dereferenced here.
            if (topologyDefinition.ModuleList != null)
            {
                foreach (var module in topologyDefinition.ModuleList)
                {
                    // Goes through AddModule rather than adding to the collection directly, so
                    // these modules also forward their param double clicks.
                    AddModule(new ModuleInfoViewModel(module.ModuleName, module.ModuleId));
                }
            }
            // The command parameter is ignored; the handler only reports this topology.
            _moduleRightClickCommand = new RelayCommand(OnModuleRightClick);
        }

        public ITopologyDefinition TopologyDefinition
        {
            get { return _topologyDefinition; }
        }

        public uint TopologyId
        {
            get { return _topologyDefinition.TopologyID; }
        }

        public string TopologyName
        {
            get { return _topologyDefinition.TopologyName; }
        }

        public ObservableCollection<ModuleInfoViewModel> ModulesList
        {
            get { return _modulesList; }
        }

        public bool? IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }

        /// <summary>
        /// False while a search hides the row.
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }

        public Brush ForegroundBrush
        {
            get { return _foregroundBrush; }
            set
            {
                _foregroundBrush = value;
                RaisePropertyChanged("ForegroundBrush");
            }
        }

        public ContextMenu ContextMenu
        {
            get { return _contextMenu; }
            set
            {
                _contextMenu = value;
                RaisePropertyChanged("ContextMenu");
            }
        }

        public ICommand ModuleRightClickCommand
        {
            get { return _moduleRightClickCommand; }
        }

        public event Action<TopologyInfoViewModel> OnModuleRightClicked;

        /// <summary>
        /// Raised with the module id and param id of a param double clicked under this topology.
        /// </summary>
        public event Action<uint, uint> OnParamDoubleClicked;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Adds a module that the topology no longer holds, in the given colour, unless a module
        /// with that id is listed already. True when a row was added.
        /// </summary>
        public bool AddDeletedModuleInfo(string moduleName, uint moduleId, Brush colorBrush)
        {
            // Modules are matched by id only, so a listed module with the same id blocks the add
            // even if its name differs, and the method returns false. Two calls with one id
            // therefore add a single row.
            if (_modulesList.Any(item => item.ModuleId == moduleId))
            {
                return false;
            }
            ModuleInfoViewModel moduleInfo = new ModuleInfoViewModel(moduleName, moduleId);
            // Only deleted-module rows get a brush here; rows built in the constructor keep
            // whatever brush ModuleInfoViewModel starts with.
            moduleInfo.ForegroundBrush = colorBrush;
            AddModule(moduleInfo);
            return true;
        }

        private void AddModule(ModuleInfoViewModel moduleInfo)
        {
            // The handler is attached before the row is added, and nothing in this class detaches
            // it.
            moduleInfo.OnParamDoubleClicked += moduleInfo_OnParamDoubleClicked;
            _modulesList.Add(moduleInfo);
        }

        private void moduleInfo_OnParamDoubleClicked(uint moduleId, uint paramId)
        {
            // When no listener is attached, the double click is dropped.
            if (OnParamDoubleClicked != null)
            {
                OnParamDoubleClicked(moduleId, paramId);
            }
        }

        private void OnModuleRightClick(object obj)
        {
            if (OnModuleRightClicked != null)
            {
                OnModuleRightClicked(this);
            }
        }

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
