namespace obviro.mm.avt.DataUpdateWizard.ViewModels.NavigationPageViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ComponentModel;
    using System.Collections.ObjectModel;
    using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
    using System.Windows.Input;
    using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
    using System.Windows.Media;
    using System.Windows.Controls;
    using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

    /// <summary>
    /// This class is a View Model class for representing the Module Information related to a single Module.
    /// </summary>
    public class ModuleInfoViewModel : INotifyPropertyChanged
    {
        private IModuleDefinition _moduleDefinition;
        private string _moduleName;
        private uint _moduleId;
        /// <summary>
        /// Nullable, so a selection state of null can be stored and raised alongside true and
        /// false.
        /// </summary>
        private bool? _isSelected;
        /// <summary>
        /// Starts null. Neither constructor assigns it, so the caller supplies the module colour.
        /// </summary>
        private Brush _foregroundBrush;
        private bool _isEnabled;
        private bool _isVisible;
        private string _additionalInfo;
        private bool _isExpanded;
        private ICommand _moduleRightClickCommand;
        private ContextMenu _contextMenu;
        private ObservableCollection<ParamInfoViewModel> _paramsList;

        /// <summary>
        /// Gets an IModuleDefinition instance that represents a Module Definition
        /// </summary>
        public IModuleDefinition ModuleDefinition
        {
            get
            {
                return _moduleDefinition;
            }
        }

        /// <summary>
        /// Gets the name of the module.
        /// </summary>
        public string ModuleName
        {
            get
            {
                return _moduleName;
            }
        }

        /// <summary>
        /// Gets the Module ID of the module.
        /// </summary>
        public uint ModuleId
        {
            get
            {
                return _moduleId;
            }
        }

        /// <summary>
        /// Gets / Sets whether the module is selected or not.
        /// </summary>
        public bool? IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Gets / Sets the foreground brush for showing the module name, depending upon whether it is delta module or integrated module
        /// </summary>
        public Brush ForegroundBrush
        {
            get
            {
                return _foregroundBrush;
            }
            set
            {
                _foregroundBrush = value;
                RaisePropertyChanged("ForegroundBrush");
            }
        }

        /// <summary>
        /// Gets / Sets whether the module is enabled or not.
        /// If the module is not enabled, one cannot modify its Parameters
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Gets / Sets whether the module should be visible to the user or not.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// Gets / Sets the additional information related to the module to be presented to the user.
        /// </summary>
        public string AdditionalInfo
        {
            get
            {
                return _additionalInfo;
            }
            set
            {
                _additionalInfo = value;
                RaisePropertyChanged("AdditionalInfo");
            }
        }

        /// <summary>
        /// Gets / Sets whether the module in the UI Tree must be expanded or collapsed at the time of UI rendering
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                _isExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }




        #region ContextMenu


        /// <summary>
        /// Gets a command to be invoked, when a module in UI Tree is right clicked.
        /// </summary>
        public ICommand ModuleRightClickCommand
        {
            get
            {
                return _moduleRightClickCommand;
            }
        }

        /// <summary>
        /// This event is fired, when a Module is right clicked 
        /// </summary>
        public event Action<ModuleInfoViewModel> OnModuleRightClicked;

        /// <summary>
        /// Gets / Sets the ContextMenu associated with Module Row in the UI Tree, whenever it is right clicked.
        /// </summary>
        public ContextMenu ContextMenu
        {
            get
            {
                return _contextMenu;
            }
            set
            {
                _contextMenu = value;
                RaisePropertyChanged("ContextMenu");
            }
        }

        #endregion



        #region ModuleParams


        /// <summary>
        /// Gets the collection of Parameters belonging to this particular module.
        /// </summary>
        public ObservableCollection<ParamInfoViewModel> ParamsList
        {
            get
            {
                return _paramsList;
            }
        }


        /// <summary>
        /// This event is fired when a param is doubleclicked in the UI
        /// This actually sends the module id and param id to DUW Controller and thereby signalling it to open the 
        /// ParamDataCompareWindow
        /// </summary>
        public event Action<uint ,uint> OnParamDoubleClicked;


        #endregion



        #region PropertyChanged


        /// <summary>
        /// This event notifies the listeners that a certain property has changed.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Function is used to raise the PropertyChanged event 
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // The event is null when nothing is subscribed, so raising it without this check would
            // throw.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }


        #endregion



        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="moduleName">Name of the Module.</param>
        /// <param name="moduleId">ModuleId of the Module.</param>
        public ModuleInfoViewModel(string moduleName, uint moduleId)
        {
            // Modules built with this constructor have a null ModuleDefinition and an empty
            // ParamsList until params are added through AddDeletedParamInfo.
            _moduleName = moduleName;
            _moduleId = moduleId;

            // Defaults for a new row: visible, enabled, collapsed, unselected, with empty rather
            // than null additional info.
            _isSelected = false;
            _isVisible = true;
            _isExpanded = false;
            _isEnabled = true;
            _additionalInfo = string.Empty;

            // Created here so that both constructors and AddDeletedParamInfo can rely on a
            // non-null list.
            _paramsList = new ObservableCollection<ParamInfoViewModel>();

            // The command ignores its parameter and only raises OnModuleRightClicked with this
            // instance.
            _moduleRightClickCommand = new RelayCommand(OnModuleRightClick);
        }



        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="moduleDefinition">IModuleDefinition instance that represents the Module definition.</param>
        public ModuleInfoViewModel(IModuleDefinition moduleDefinition)
            :
            this(moduleDefinition.ModuleName, moduleDefinition.ModuleId)
        {
            // The chained constructor runs first, so name, id, defaults and the empty ParamsList
            // already exist before the params are added below. A null moduleDefinition throws
            // while the chained arguments are being read.
            this._moduleDefinition = moduleDefinition;


            //Create a collection of module params info view models

            if (moduleDefinition.ParamDefinitions != null)
            {
                // A null ParamDefinitions leaves ParamsList empty. Params added here keep a null
                // ForegroundBrush, unlike those added through AddDeletedParamInfo.
                foreach (IParamDefinition paramDefinition in moduleDefinition.ParamDefinitions)
                {
                    ParamInfoViewModel paramInfoViewModel = new ParamInfoViewModel(paramDefinition.ParamName, paramDefinition.ParamId);
                    // Each param raises only its own id. The module handler adds the module id, so
                    // every param must be wired here to reach OnParamDoubleClicked.
                    paramInfoViewModel.OnParamDoubleClicked += new Action<uint>(paramInfoViewModel_OnParamDoubleClicked);

                    _paramsList.Add(paramInfoViewModel);
                }
            }


        }




        /// <summary>
        /// The command parameter is not used; listeners identify the module from the instance
        /// passed.
        /// </summary>
        private void OnModuleRightClick(object obj)
        {
            if (OnModuleRightClicked != null)
            {
                OnModuleRightClicked(this);
            }
        }







        /// <summary>
        /// Checks, if a param with given param id is present in the Params List or not.
        /// If not, adds it to the params list with desired port colour.
        /// This is used to add deleted Params to the Params List
        /// </summary>
        /// <param name="paramName">Name of the param to be added.</param>
        /// <param name="paramId">Param Id of the param to be added.</param>
        /// <param name="colorBrush">Color Brush of the param to be added.</param>
        public bool AddDeletedParamInfo(string paramName, uint paramId, SolidColorBrush colorBrush)
        {
            // Matching is by ParamId only. A param with the same id but a different name counts as
            // already present.
            ParamInfoViewModel paramInfo = _paramsList.FirstOrDefault(item => item.ParamId == paramId);
            if (paramInfo == null)
            {
                // Only params that are missing are created and coloured. An existing entry keeps
                // its current brush.
                paramInfo = new ParamInfoViewModel(paramName, paramId);
                paramInfo.ForegroundBrush = colorBrush;
                // Wired the same way as params from the definition, so a deleted param can also be
                // double clicked.
                paramInfo.OnParamDoubleClicked += new Action<uint>(paramInfoViewModel_OnParamDoubleClicked);

                _paramsList.Add(paramInfo);
                // True means a row was appended, false means the id was already listed and nothing
                // changed.
                return true;
            }
            return false;
        }



        /// <summary>
        /// This function releases the double click event on param. It sends the module ID and param ID to DUW Controller and thereby
        /// Signals it to open the ParamDataCompare window
        /// </summary>
        /// <param name="paramId"></param>
        private void paramInfoViewModel_OnParamDoubleClicked(uint paramId)
        {
            // The pair is raised in the order module id, then param id.
            if (OnParamDoubleClicked != null)
            {
                OnParamDoubleClicked(_moduleId , paramId);
            }
        }
    }
}
