/*
 * Builds the comparison page of a diff/merge wizard. InitializeViewModel asks the controller host
 * for device and usecase differences and for module differences. It sorts them into four
 * observable lists per kind, keyed by DIFF_TYPE, colors each entry, and shows a group only when it
 * has entries. Selection changes on device view models are watched, so that selecting a device
 * also selects and locks the added or modified modules its usecases use. Before committing,
 * ValidateModuleOverwrite should run to fill the overwrite list. SetDeviceSelectionToSession and
 * SetModuleSelectionToController then send the selections, replacement pairs and that list back to
 * the controller, and Reset closes the controller so the next initialization starts afresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using obviro.mm.avt.GenericControls.Wizard;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using obviro.mm.avt.DataUpdateWizard.ViewModels.NavigationPageViewModels;

namespace obviro.mm.avt.DiffMergeWizard.ViewModels.NavigationPageViewModels
{
    internal class UsecaseConfigPageViewModel : BaseNavigationWizardPageViewModel
    {
        #region Class Members

        /// <summary>
        /// Caption for the error boxes shown when the controller's Initialize or
        /// GetUsecaseDifferences does not return SUCCESS.
        /// </summary>
        private const string LOG_DMW_STR = "DMW";

        /// <summary>
        /// Set right after the first call to the controller's Initialize, whether or not that call
        /// succeeded, and cleared only by Reset.
        /// </summary>
        private bool m_isInitialized;
        /// <summary>
        /// Controller host that performs the comparison and applies the chosen changes; every list
        /// on this page is filled from its results.
        /// </summary>
        private IDMW_ControllerHost _dmwController;
        private DependencyObject _wizardControl;

        /// <summary>
        /// Holds exactly the four DIFF_TYPE keys added in the constructor; InitializeViewModel
        /// walks its keys and IsModuleStillRequired walks its values.
        /// </summary>
        private Dictionary<DIFF_TYPE, ObservableCollection<DeviceInfoViewModel>> _diffTypeToDeviceListMap;
        /// <summary>
        /// Per device id, the usecase graphs with their diff type, as returned by
        /// GetUsecaseDifferences; SetDeviceSelectionToSession indexes it by each selected device
        /// id, so it must contain every listed device.
        /// </summary>
        private Dictionary<uint, Dictionary<IUseCaseGraphData, DIFF_TYPE>> _diffUsecaseDataMap;
        
        private ObservableCollection<DeviceInfoViewModel> _addedDevicesList;
        private Visibility _addedDeviceVisibility;

        private ObservableCollection<DeviceInfoViewModel> _deletedDevicesList;
        private Visibility _deletedDeviceVisibility;

        private ObservableCollection<DeviceInfoViewModel> _modifiedDevicesList;
        private Visibility _modifiedDeviceVisibility;

        private ObservableCollection<DeviceInfoViewModel> _unmodifiedDevicesList;
        private Visibility _unmodifiedDeviceVisibility;

        /// <summary>
        /// Per module id, the parameter descriptions with their diff type; used to color parameters
        /// of modified modules and passed unchanged to SetModuleList.
        /// </summary>
        private Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> _diffModuleParamMap;
        /// <summary>
        /// Old module definition mapped to its replacement. Keys are shown as locked removed
        /// modules and values as locked added ones, and IsModuleStillRequired treats any value's id
        /// as always needed.
        /// </summary>
        private Dictionary<IModuleDefinition, IModuleDefinition> _replaceModuleMap;
        /// <summary>
        /// Ids of selected modified modules whose parameters conflict with the target definitions;
        /// rebuilt on each ValidateModuleOverwrite call and sent to SetModuleList.
        /// </summary>
        private List<uint> _overWriteModuleList;

        /// <summary>
        /// Same four-way layout as the device map, for the module lists.
        /// </summary>
        private Dictionary<DIFF_TYPE, ObservableCollection<ModuleInfoViewModel>> _diffTypeToModulesListMap;

        private ObservableCollection<ModuleInfoViewModel> _addedModulesList;
        private Visibility _addedModulesVisibility;

        private ObservableCollection<ModuleInfoViewModel> _deletedModulesList;
        private Visibility _deletedModulesVisibility;

        private ObservableCollection<ModuleInfoViewModel> _modifiedModulesList;
        private Visibility _modifiedModulesVisibility;

        private ObservableCollection<ModuleInfoViewModel> _unmodifiedModulesList;
        private Visibility _unmodifiedModulesVisibility;

        #endregion

        #region Properties

        #region Device Info

        /// <summary>
        /// Bound list of NEW devices; it is only ever filled through _diffTypeToDeviceListMap, so
        /// the instance stays the same across re-initialization.
        /// </summary>
        public ObservableCollection<DeviceInfoViewModel> AddedDevicesList
        {
            get { return _addedDevicesList; }
        }
        /// <summary>
        /// Set by InitializeViewModel to Visible when the added device list has entries and to
        /// Collapsed otherwise; the other visibility properties follow the same rule for their
        /// lists.
        /// </summary>
        public Visibility AddedDeviceVisibility
        {
            get { return _addedDeviceVisibility; }
            private set 
            { 
                _addedDeviceVisibility = value;
                RaisePropertyChanged("AddedUsecaseVisibility");
            }
        }

        public ObservableCollection<DeviceInfoViewModel> DeletedDevicesList
        {
            get { return _deletedDevicesList; }
        }
        public Visibility DeletedDeviceVisibility
        {
            get { return _deletedDeviceVisibility; }
            private set 
            { 
                _deletedDeviceVisibility = value;
                RaisePropertyChanged("DeletedUsecaseVisibility");
            }
        }

        public ObservableCollection<DeviceInfoViewModel> ModifiedDevicesList
        {
            get { return _modifiedDevicesList; }
        }
        public Visibility ModifiedDeviceVisibility
        {
            get { return _modifiedDeviceVisibility; }
            private set 
            { 
                _modifiedDeviceVisibility = value;
                RaisePropertyChanged("ModifiedUsecaseVisibility");
            }
        }

        public ObservableCollection<DeviceInfoViewModel> UnmodifiedDevicesList
        {
            get { return _unmodifiedDevicesList; }
        }
        public Visibility UnmodifiedDeviceVisibility
        {
            get { return _unmodifiedDeviceVisibility; }
            private set 
            { 
                _unmodifiedDeviceVisibility = value;
                RaisePropertyChanged("UnmodifiedUsecaseVisibility");
            }
        }

        #endregion

        #region Module Info

        /// <summary>
        /// Bound list of NEW modules; besides the controller's results, it also receives the
        /// replacement modules built from _replaceModuleMap.
        /// </summary>
        public ObservableCollection<ModuleInfoViewModel> AddedModulesList
        {
            get { return _addedModulesList; }
        }
        public Visibility AddedModulesVisibility
        {
            get { return _addedModulesVisibility; }
            private set
            {
                _addedModulesVisibility = value;
                RaisePropertyChanged("AddedModulesVisibility");
            }
        }

        /// <summary>
        /// Bound list of NOT_FOUND modules; every replaced module is added here preselected and
        /// disabled.
        /// </summary>
        public ObservableCollection<ModuleInfoViewModel> DeletedModulesList
        {
            get { return _deletedModulesList; }
        }
        public Visibility DeletedModulesVisibility
        {
            get { return _deletedModulesVisibility; }
            private set
            {
                _deletedModulesVisibility = value;
                RaisePropertyChanged("DeletedModulesVisibility");
            }
        }

        public ObservableCollection<ModuleInfoViewModel> ModifiedModulesList
        {
            get { return _modifiedModulesList; }
        }
        public Visibility ModifiedModulesVisibility
        {
            get { return _modifiedModulesVisibility; }
            private set
            {
                _modifiedModulesVisibility = value;
                RaisePropertyChanged("ModifiedModulesVisibility");
            }
        }

        public ObservableCollection<ModuleInfoViewModel> UnmodifiedModulesList
        {
            get { return _unmodifiedModulesList; }
        }
        public Visibility UnmodifiedModulesVisibility
        {
            get { return _unmodifiedModulesVisibility; }
            private set
            {
                _unmodifiedModulesVisibility = value;
                RaisePropertyChanged("UnmodifiedModulesVisibility");
            }
        }

        /// <summary>
        /// True from the first InitializeViewModel call until Reset, even if the controller's
        /// Initialize failed.
        /// </summary>
        public bool IsInitialized 
        {
            get { return m_isInitialized; }
        }
        #endregion

        #endregion

        #region Constructor
        /// <summary>
        /// Stores the host and creates all eight lists and both maps once; later calls only clear
        /// and refill them, so any view bound to the lists keeps valid references.
        /// </summary>
        public UsecaseConfigPageViewModel(DependencyObject wizardControl, IDMW_ControllerHost dmwController)
        {
            m_isInitialized = false;
            _wizardControl = wizardControl;
            _dmwController = dmwController;

            // The Next button is enabled from the start; no method in this class changes it.
            IsNextButtonEnabled = true;

            // device list view
            _diffTypeToDeviceListMap = new Dictionary<DIFF_TYPE, ObservableCollection<DeviceInfoViewModel>>();//ADD DEL MODIFY UNMODIFY
            // Each public list is also registered in the map under its diff type, so filling
            // through the map updates the bound collections directly. NEW is "added",
            // NOT_FOUND "deleted", DIFFERENT "modified" and SAME "unmodified".
            _addedDevicesList = new ObservableCollection<DeviceInfoViewModel>();
            _diffTypeToDeviceListMap.Add(DIFF_TYPE.NEW, _addedDevicesList);
            _deletedDevicesList = new ObservableCollection<DeviceInfoViewModel>();
            _diffTypeToDeviceListMap.Add(DIFF_TYPE.NOT_FOUND, _deletedDevicesList);
            _modifiedDevicesList = new ObservableCollection<DeviceInfoViewModel>();
            _diffTypeToDeviceListMap.Add(DIFF_TYPE.DIFFERENT, _modifiedDevicesList);
            _unmodifiedDevicesList = new ObservableCollection<DeviceInfoViewModel>();
            _diffTypeToDeviceListMap.Add(DIFF_TYPE.SAME, _unmodifiedDevicesList);

            // Module lists use the same pairing of diff type to list as the device lists above.
            _diffTypeToModulesListMap = new Dictionary<DIFF_TYPE, ObservableCollection<ModuleInfoViewModel>>();
            _addedModulesList = new ObservableCollection<ModuleInfoViewModel>();
            _diffTypeToModulesListMap.Add(DIFF_TYPE.NEW, _addedModulesList);
            _deletedModulesList = new ObservableCollection<ModuleInfoViewModel>();
            _diffTypeToModulesListMap.Add(DIFF_TYPE.NOT_FOUND, _deletedModulesList);
            _modifiedModulesList = new ObservableCollection<ModuleInfoViewModel>();
            _diffTypeToModulesListMap.Add(DIFF_TYPE.DIFFERENT, _modifiedModulesList);
            _unmodifiedModulesList = new ObservableCollection<ModuleInfoViewModel>();
            _diffTypeToModulesListMap.Add(DIFF_TYPE.SAME, _unmodifiedModulesList);

            // Stays empty until ValidateModuleOverwrite runs, so calling
            // SetModuleSelectionToController first sends an empty overwrite list.
            _overWriteModuleList = new List<uint>();
        }

        /// <summary>
        /// Builds a context menu with a single item that is tagged with the clicked view model,
        /// assigns it to that view model's ContextMenu and opens it at once.
        /// </summary>
        void moduleInfoViewModel_OnModuleRightClicked(DeviceInfoViewModel module)
        {
            //  Add the context menu with the view topologies menuitem
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            System.Windows.Controls.MenuItem showTopologiesMenuItem = new System.Windows.Controls.MenuItem();
            showTopologiesMenuItem.Header = "Show topologies supporting module";
            showTopologiesMenuItem.Tag = module;
            showTopologiesMenuItem.Click += new RoutedEventHandler(showTopologiesMenuItem_Click);
            contextMenu.Items.Add(showTopologiesMenuItem);
            module.ContextMenu = contextMenu;
            module.ContextMenu.IsOpen = true;
        }

        void showTopologiesMenuItem_Click(object sender, RoutedEventArgs e)
        {
        }

        void moduleInfoViewModel_OnParamDoubleClicked(uint moduleId, uint paramId)
        {
        }

        /// <summary>
        /// Shared color scheme for devices, modules and parameters: modified red, added blue,
        /// removed gray, and same or any other value black.
        /// </summary>
        private static SolidColorBrush GetBrushBasedOnDiffType(DIFF_TYPE diffType)
        {
            switch (diffType)
            {
                case DIFF_TYPE.DIFFERENT:
                    return Brushes.Red;
                case DIFF_TYPE.NEW:
                    return Brushes.Blue;
                case DIFF_TYPE.NOT_FOUND:
                    return Brushes.Gray;
                case DIFF_TYPE.SAME:
                default:
                    return Brushes.Black;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Filters all four module lists. A module stays visible if any parameter's name or 8-digit
        /// hex id contains the text, or else if the module's own name or hex id does; otherwise it
        /// is hidden. The stored values are lowered but the argument is not, so the caller must
        /// pass lowercase text.
        /// </summary>
        internal void FilterModuleData(string searchTextValLowerCase)
        {
            List<ObservableCollection<ModuleInfoViewModel>> moduleList = new List<ObservableCollection<ModuleInfoViewModel>>();
            moduleList.Add(AddedModulesList);
            moduleList.Add(DeletedModulesList);
            moduleList.Add(ModifiedModulesList);
            moduleList.Add(UnmodifiedModulesList);
            bool isParamMatched = false;

            foreach (ObservableCollection<ModuleInfoViewModel> moduleGroup in moduleList)
            {
                foreach (ModuleInfoViewModel moduleInfo in moduleGroup)
                {
                    // Every module is collapsed first; only a parameter match with non-empty text
                    // expands it again.
                    moduleInfo.IsExpanded = false;
                    isParamMatched = false;
                    // The loop keeps scanning after a match; that only sets the same flag again,
                    // so the result is unchanged.
                    foreach (ParamInfoViewModel param in moduleInfo.ParamsList)
                    {
                        if (param.ParamName.ToLower().Contains(searchTextValLowerCase) ||
                            param.ParamId.ToString("X8").ToLower().Contains(searchTextValLowerCase))
                        {
                            isParamMatched = true;
                        }
                    }

                    if (isParamMatched)
                    {
                        // String.Contains with empty text is always true, so an empty search shows
                        // every module but expands none.
                        if (searchTextValLowerCase != string.Empty)
                        {
                            moduleInfo.IsExpanded = true;
                        }
                        moduleInfo.IsVisible = true;
                        continue;
                    }

                    // Reached only when no parameter matched. The "X8" format pads ids, so 0x1234
                    // is searched as "00001234" and the text "1234" matches.
                    if (moduleInfo.ModuleName.ToLower().Contains(searchTextValLowerCase) ||
                        moduleInfo.ModuleId.ToString("X8").ToLower().Contains(searchTextValLowerCase))
                    {
                        moduleInfo.IsVisible = true;
                        continue;
                    }

                    moduleInfo.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Filters only the modified device list, leaving the other device lists as they are. Each
        /// device decides its own match through its FilterData. With empty text a non-matching
        /// device still stays visible, while with non-empty text it is hidden.
        /// </summary>
        internal void FilterData(string searchTextValLowerCase)
        {
            foreach (DeviceInfoViewModel device in ModifiedDevicesList)
            {
                device.IsExpanded = false;
                if (device.FilterData(searchTextValLowerCase))
                {
                    device.IsVisible = true;
                }
                else if (searchTextValLowerCase != string.Empty)
                {
                    device.IsVisible = false;
                }
                else
                {
                    device.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// For each selected modified module that also exists in the controller's ADSP target
        /// definitions, it compares each parameter present in both by element type. The first
        /// mismatch records the module id, adds one bullet "Name [0xID]" and stops checking that
        /// module. Modules or parameters missing from the target are skipped. If nothing conflicts,
        /// required stays false and the document stays empty.
        /// </summary>
        internal void ValidateModuleOverwrite(out bool required, out FlowDocument validationText, out string headerText, out string questionText)
        {
            required = false;
            headerText = "";
            questionText = "";
            validationText = new FlowDocument();
            // Cleared first so the list reflects only this call's selection;
            // SetModuleSelectionToController sends whatever this method leaves behind.
            _overWriteModuleList.Clear();

            // This query is lazy and runs inside the foreach below, so it sees IsSelected as it is
            // at that moment.
            IEnumerable<IModuleDefinition> selModuleList = _diffTypeToModulesListMap[DIFF_TYPE.DIFFERENT].Where(item => item.IsSelected == true).Select(item => item.ModuleDefinition);
            IList<IModuleDefinition> refModuleList;
            _dmwController.GetTargetModuleDefinitions(DSP_TYPE.ADSP, out refModuleList);
            // When the target list is null, an error box is shown and the outputs keep the
            // defaults set above, with required false and an empty document.
            if (refModuleList == null)
            {
                MessageBox.Show("Error getting modules from session!",
                    "Data Update Wizard", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // A single List block is shared by all conflicts and added to the document on the
            // first one, detected by its still-null Parent. The document therefore holds one list,
            // or none when nothing conflicts.
            List list = new List();
            foreach (IModuleDefinition modDef in selModuleList)
            {
                var refModDef = refModuleList.FirstOrDefault(x => x.ModuleId == modDef.ModuleId);
                if (refModDef != null)
                {
                    foreach (IParamDefinition paramDef in modDef.ParamDefinitions)
                    {
                        var refParamDef = refModDef.ParamDefinitions.FirstOrDefault(x => x.ParamId == paramDef.ParamId);
                        if (refParamDef != null)
                        {
                            // Anything other than DIFF_CODE.SAME counts as a conflict, so one
                            // differing parameter is enough to flag the whole module.
                            var check = refParamDef.CompareElementTypes(paramDef);
                            if (check != DIFF_CODE.SAME)
                            {
                                required = true;
                                headerText = "Following module definitions have conflicting definitions compared to ACDB file definitions.";
                                questionText = "Would you like to overwrite the calibration data with default data using the AVS file definition?";
                                _overWriteModuleList.Add(modDef.ModuleId);
                                Paragraph para = new Paragraph();
                                // For example, a module named Mod1 with id 0x1A becomes "Mod1
                                // [0x0000001A]".
                                para.Inlines.Add(new Run(string.Format("{0} [0x{1:X8}]", modDef.ModuleName, modDef.ModuleId)));
                                list.ListItems.Add(new ListItem(para));
                                if (list.Parent == null)
                                {
                                    validationText.Blocks.Add(list);
                                }
                                // Leaves only the parameter loop, so each module is listed and
                                // recorded at most once per call.
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends one bulleted list with an entry "Name [0xID]" for each topology id in the map,
        /// in the dictionary's enumeration order; an empty map still appends an empty list.
        /// </summary>
        private void PrintTopologiesInReadableFormat(Dictionary<uint, string> topNameMap, ref FlowDocument validationText)
        {
            List list = new List();
            foreach (uint topId in topNameMap.Keys)
            {
                Paragraph para = new Paragraph();
                para.Inlines.Add(new Run(string.Format("{0} [0x{1:X8}]", topNameMap[topId], topId)));
                list.ListItems.Add(new ListItem(para));
            }
            validationText.Blocks.Add(list);
        }

        /// <summary>
        /// Loads the device part and then the module part. A failure in the device part only shows
        /// an error and still goes on to the modules. A failure in GetModuleList shows an error and
        /// returns before any module list is cleared, so those lists keep their earlier contents.
        /// </summary>
        internal void InitializeViewModel(string referenceFile, string targetFile)
        {
            Dictionary<DIFF_TYPE, IList<IDeviceData>> diffDeviceList;
            Dictionary<uint, Dictionary<IUseCaseGraphData, DIFF_TYPE>> diffUsecaseData;
            Dictionary<IDeviceData, Dictionary<IUseCaseGraphData, IUseCaseGraphData>> usecaseMap;

            DMW_Result dmwResult = new DMW_Result();
            if (m_isInitialized == false)
            {
                dmwResult = _dmwController.Initialize(referenceFile, targetFile);
                m_isInitialized = true;

                // Only SUCCESS is treated as success in this file; any other code shows its
                // description as an error. The flag is already set, so a failed Initialize is not
                // retried until Reset.
                if (dmwResult.Code != DMW_Result.ERROR_CODE.SUCCESS)
                {
                    MessageBox.Show(dmwResult.Description, LOG_DMW_STR, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            
            // Runs on every call, not only the first, so the device lists are refreshed each time.
            dmwResult = _dmwController.GetUsecaseDifferences(out diffDeviceList, out diffUsecaseData, out usecaseMap);

            if (dmwResult.Code != DMW_Result.ERROR_CODE.SUCCESS)
            {
                MessageBox.Show(dmwResult.Description, LOG_DMW_STR, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                // Stored only on success; SetDeviceSelectionToSession later looks up each selected
                // device id in this map.
                _diffUsecaseDataMap = diffUsecaseData;
                foreach (DIFF_TYPE diffType in _diffTypeToDeviceListMap.Keys)
                {
                    // Each list is cleared even when the new result has no entry for its type, so
                    // devices from an earlier call do not remain.
                    _diffTypeToDeviceListMap[diffType].Clear();
                    if (diffDeviceList.ContainsKey(diffType) == false || diffDeviceList[diffType] == null)
                    {
                        continue;
                    }

                    var brush = GetBrushBasedOnDiffType(diffType);

                    foreach (var device in diffDeviceList[diffType])
                    {
                        // Both lookups use the indexer, which throws KeyNotFoundException, so
                        // every listed device must have an entry in diffUsecaseData and in
                        // usecaseMap.
                        var usecaseList = diffUsecaseData[device.DeviceId];
                        var diffHalPolicyList = usecaseMap[device];
                        DeviceInfoViewModel deviceViewModel = new DeviceInfoViewModel(device.DeviceName, device.DeviceId, usecaseList, diffHalPolicyList);
                        deviceViewModel.ForegroundBrush = brush;
                        _diffTypeToDeviceListMap[diffType].Add(deviceViewModel);
                        // Links this device's selection to module selection through
                        // deviceViewModel_PropertyChanged.
                        deviceViewModel.PropertyChanged += new PropertyChangedEventHandler(deviceViewModel_PropertyChanged);
                    }
                }

                // Visibility is set after all four lists are filled, so each group's visibility
                // matches its final count.
                foreach (DIFF_TYPE diffType in _diffTypeToDeviceListMap.Keys)
                {
                    Visibility isVisible = _diffTypeToDeviceListMap[diffType].Count > 0 ? Visibility.Visible : Visibility.Collapsed;
                    switch (diffType)
                    {
                        case DIFF_TYPE.NEW:
                            AddedDeviceVisibility = isVisible;
                            break;
                        case DIFF_TYPE.NOT_FOUND: 
                            DeletedDeviceVisibility = isVisible;
                            break;
                        case DIFF_TYPE.DIFFERENT:
                            ModifiedDeviceVisibility = isVisible;
                            break;
                        case DIFF_TYPE.SAME:
                            UnmodifiedDeviceVisibility = isVisible;
                            break;
                    }
                }
            }

            {
                Dictionary<DIFF_TYPE, IList<IModuleDefinition>> diffModuleList;
                Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> diffModuleParam;
                Dictionary<IModuleDefinition, IModuleDefinition> replaceModuleMap;
                IList<uint> deprecatedModuleIdList;
                IList<uint> nonDeprecatedParamUpdateModuleList;
                
                // Only ADSP modules are requested here; the same DSP type is used in
                // ValidateModuleOverwrite and SetModuleSelectionToController.
                dmwResult = _dmwController.GetModuleList(DSP_TYPE.ADSP, out diffModuleList, out diffModuleParam, out replaceModuleMap, out deprecatedModuleIdList, out nonDeprecatedParamUpdateModuleList);

                if (dmwResult.Code != DMW_Result.ERROR_CODE.SUCCESS)
                {
                    MessageBox.Show(dmwResult.Description, "Diff Merge Wizard", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // Stored before the lists are built; SetModuleSelectionToController later sends
                // both maps to the controller.
                _diffModuleParamMap = diffModuleParam;
                _replaceModuleMap = replaceModuleMap;
                foreach (DIFF_TYPE diffType in _diffTypeToModulesListMap.Keys)
                {
                    _diffTypeToModulesListMap[diffType].Clear();
                    if (diffModuleList.ContainsKey(diffType) == false || diffModuleList[diffType] == null)
                    {
                        continue;
                    }

                    foreach (var module in diffModuleList[diffType])
                    {
                        ModuleInfoViewModel moduleInfoViewModel = new ModuleInfoViewModel(module);
                        var brush = GetBrushBasedOnDiffType(diffType);
                        moduleInfoViewModel.ForegroundBrush = brush;
                        
                        // Added, removed and same modules draw every parameter in the module's own
                        // color; modified modules color each parameter by its own diff type.
                        if (diffType != DIFF_TYPE.DIFFERENT)
                        {
                            foreach (ParamInfoViewModel p in moduleInfoViewModel.ParamsList)
                            {
                                p.ForegroundBrush = brush;
                            }
                        }
                        else
                        {
                            // A modified module without an entry in diffModuleParam keeps whatever
                            // parameter colors ModuleInfoViewModel gives them.
                            if (diffModuleParam.ContainsKey(moduleInfoViewModel.ModuleId))
                            {
                                var paramDiffs = diffModuleParam[moduleInfoViewModel.ModuleId];
                                foreach (ParamInfoViewModel paramInfoViewModel in moduleInfoViewModel.ParamsList)
                                {
                                    // Parameters are matched by ParamId; a parameter with no diff
                                    // entry is drawn black, as SAME.
                                    var paramDef = paramDiffs.Keys.FirstOrDefault(item => item.ParamId == paramInfoViewModel.ParamId);
                                    if (paramDef != null)
                                    {
                                        paramInfoViewModel.ForegroundBrush =
                                            GetBrushBasedOnDiffType(paramDiffs[paramDef]);
                                    }
                                    else
                                    {
                                        paramInfoViewModel.ForegroundBrush = 
                                            GetBrushBasedOnDiffType(DIFF_TYPE.SAME);
                                    }
                                }

                                var deletedBrush = GetBrushBasedOnDiffType(DIFF_TYPE.NOT_FOUND);
                                // Each NOT_FOUND parameter in the diff is appended as a gray row
                                // through AddDeletedParamInfo, so removed parameters still show
                                // under their module.
                                foreach (var item in diffModuleParam[moduleInfoViewModel.ModuleId].Keys)
                                {
                                    if (diffModuleParam[moduleInfoViewModel.ModuleId][item] == DIFF_TYPE.NOT_FOUND)
                                    {
                                        moduleInfoViewModel.AddDeletedParamInfo(item.ParamName, item.ParamId, deletedBrush);
                                    }
                                }
                            }
                        }

                        moduleInfoViewModel.OnParamDoubleClicked += new Action<uint, uint>(moduleInfoViewModel_OnParamDoubleClicked);
                        if (moduleInfoViewModel != null)
                        {
                            _diffTypeToModulesListMap[diffType].Add(moduleInfoViewModel);
                            // Modules whose id is in the deprecated list get a note, whatever
                            // their diff type.
                            if (deprecatedModuleIdList.Contains(moduleInfoViewModel.ModuleId))
                            {
                                moduleInfoViewModel.AdditionalInfo = "This Module Will be deprecated in Future";
                            }
                        }
                    }
                }

                // Each replaced module is added to the removed list preselected and disabled, so
                // SetModuleSelectionToController always sends it as DELETE. Its replacement is
                // likewise locked and selected in the added list, so it is always sent as ADD.
                foreach (IModuleDefinition module in replaceModuleMap.Keys)
                {
                    ModuleInfoViewModel deletedModuleInfoViewModel = new ModuleInfoViewModel(module);
                    deletedModuleInfoViewModel.ForegroundBrush = GetBrushBasedOnDiffType(DIFF_TYPE.NOT_FOUND);

                    foreach (var p in deletedModuleInfoViewModel.ParamsList)
                    {
                        p.ForegroundBrush = GetBrushBasedOnDiffType(DIFF_TYPE.NOT_FOUND);
                    }
                    deletedModuleInfoViewModel.IsSelected = true;
                    deletedModuleInfoViewModel.IsEnabled = false;
                    // The note text has the form "This module is being replaced by Name(id)", with
                    // the id string produced by ConverterUtils.ConvertIDUInt32ToStr.
                    deletedModuleInfoViewModel.AdditionalInfo = "This module is being replaced by " + replaceModuleMap[module].ModuleName + "(" +
                                                                ConverterUtils.ConvertIDUInt32ToStr(replaceModuleMap[module].ModuleId) + ")";
                    _diffTypeToModulesListMap[DIFF_TYPE.NOT_FOUND].Add(deletedModuleInfoViewModel);

                    ModuleInfoViewModel addedModuleInfoViewModel = new ModuleInfoViewModel(replaceModuleMap[module]);
                    ModuleInfoViewModel foundModule = _diffTypeToModulesListMap[DIFF_TYPE.NEW].FirstOrDefault(x => x.ModuleId == addedModuleInfoViewModel.ModuleId);
                    // Several old modules can map to one replacement, or the replacement may
                    // already be in the added list. The existing entry is then preselected and
                    // locked, and gets the extra name appended, for example
                    // "...in place of A(id),\r\nB(id)", instead of appearing twice.
                    if (foundModule != null)
                    {
                        // The prefix test decides whether to start a new note or append to an
                        // existing one; any other note already on the entry, such as the
                        // deprecation note, is overwritten.
                        if (foundModule.AdditionalInfo != null && foundModule.AdditionalInfo.StartsWith("This module is being added in place of "))
                        {
                            foundModule.AdditionalInfo += ",\r\n" + module.ModuleName + "(" +
                                                                ConverterUtils.ConvertIDUInt32ToStr(module.ModuleId) + ")";
                        }
                        else
                        {
                            foundModule.AdditionalInfo = "This module is being added in place of " + module.ModuleName + "(" +
                                                                ConverterUtils.ConvertIDUInt32ToStr(module.ModuleId) + ")";
                        }
                        foundModule.IsSelected = true;
                        foundModule.IsEnabled = false;
                    }
                    else
                    {
                        // A replacement that was not listed yet is styled entirely as added, with
                        // blue parameters, before it joins the NEW list.
                        addedModuleInfoViewModel.ForegroundBrush = GetBrushBasedOnDiffType(DIFF_TYPE.NEW);
                        foreach (var p in addedModuleInfoViewModel.ParamsList)
                        {
                            p.ForegroundBrush = GetBrushBasedOnDiffType(DIFF_TYPE.NEW);
                        }
                        addedModuleInfoViewModel.IsSelected = true;
                        addedModuleInfoViewModel.IsEnabled = false;
                        addedModuleInfoViewModel.AdditionalInfo = "This module is being added in place of " + module.ModuleName + "(" +
                                                                ConverterUtils.ConvertIDUInt32ToStr(module.ModuleId) + ")";
                        _diffTypeToModulesListMap[DIFF_TYPE.NEW].Add(addedModuleInfoViewModel);
                    }
                }

                // Runs after the replacement loop, so a list that only holds replacement entries
                // is still shown.
                foreach (DIFF_TYPE diffType in _diffTypeToModulesListMap.Keys)
                {
                    Visibility isVisible = _diffTypeToModulesListMap[diffType].Count > 0 ? Visibility.Visible : Visibility.Collapsed;
                    switch (diffType)
                    {
                        case DIFF_TYPE.NEW:
                            AddedModulesVisibility = isVisible;
                            break;
                        case DIFF_TYPE.NOT_FOUND:
                            DeletedModulesVisibility = isVisible;
                            break;
                        case DIFF_TYPE.DIFFERENT:
                            ModifiedModulesVisibility = isVisible;
                            break;
                        case DIFF_TYPE.SAME:
                            UnmodifiedModulesVisibility = isVisible;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Closes the controller and clears the flag, so the next InitializeViewModel calls
        /// Initialize again; the lists and maps are kept until that call refills them.
        /// </summary>
        internal void Reset()
        {
            _dmwController.Close();
            m_isInitialized = false;
        }

        /// <summary>
        /// Selecting a device forces every added or modified module used by its usecases to be
        /// selected and locks it. Deselecting unlocks it and clears its selection, unless another
        /// selected device or a replacement still needs it. Removed and unmodified modules are
        /// never touched.
        /// </summary>
        void deviceViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to any property other than IsSelected are ignored.
            if (e.PropertyName == "IsSelected")
            {
                if (sender is DeviceInfoViewModel)
                {
                    var updatedDevice = (DeviceInfoViewModel)sender;
                    foreach (var usecase in updatedDevice.UsecaseDefinitionList)
                    {
                        foreach (var key  in usecase.SubgraphData)
	                    {
                            foreach (var module in key.ModuleList)
                            {
                                // Only a deselection is checked. For example, if devices D1 and D2
                                // both use module 0x10 and both are selected, deselecting D1 finds
                                // D2 still selected, so 0x10 stays selected and locked.
                                if (updatedDevice.IsSelected != true && IsModuleStillRequired(module.ModuleId, updatedDevice))
                                {
                                    continue;
                                }
                                // The module is looked up by id in both the added and the modified
                                // lists, and the first match in each is updated.
                                var addedModule = AddedModulesList.FirstOrDefault(x => x.ModuleId == module.ModuleId);
                                if (addedModule != null)
                                {
                                    addedModule.IsSelected = updatedDevice.IsSelected;
                                    if (updatedDevice.IsSelected == true)
                                    {
                                        addedModule.IsEnabled = false;
                                    }
                                    else
                                    {
                                        addedModule.IsEnabled = true;
                                    }
                                }

                                var modifiedModule = ModifiedModulesList.FirstOrDefault(x => x.ModuleId == module.ModuleId);
                                if (modifiedModule != null)
                                {
                                    modifiedModule.IsSelected = updatedDevice.IsSelected;
                                    if (updatedDevice.IsSelected == true)
                                    {
                                        modifiedModule.IsEnabled = false;
                                    }
                                    else
                                    {
                                        modifiedModule.IsEnabled = true;
                                    }
                                }
                            }
                        }
                    }
                    return;
                }

                // The usecase branch applies the usecase's own selection in the same way, but with
                // no still-required check, so deselecting a usecase unlocks and clears its
                // modules.
                if (sender is UsecaseInfoViewModel)
                {
                    var updatedUsecase = (UsecaseInfoViewModel)sender;
                    foreach (var subgraph in updatedUsecase.SubgraphData)
                    {
                        foreach (var module in subgraph.ModuleList)
                        {
                            var addedModule = AddedModulesList.FirstOrDefault(x => x.ModuleId == module.ModuleId);
                            if (addedModule != null)
                            {
                                addedModule.IsSelected = updatedUsecase.IsSelected;
                                if (updatedUsecase.IsSelected == true)
                                {
                                    addedModule.IsEnabled = false;
                                }
                                else
                                {
                                    addedModule.IsEnabled = true;
                                }
                            }

                            var modifiedModule = ModifiedModulesList.FirstOrDefault(x => x.ModuleId == module.ModuleId);
                            if (modifiedModule != null)
                            {
                                modifiedModule.IsSelected = updatedUsecase.IsSelected;
                                if (updatedUsecase.IsSelected == true)
                                {
                                    modifiedModule.IsEnabled = false;
                                }
                                else
                                {
                                    modifiedModule.IsEnabled = true;
                                }
                            }
                        }
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Returns true when moduleId is the target of any replacement, or when another selected
        /// device in any of the four device lists has a usecase subgraph that uses it; the device
        /// being deselected is skipped.
        /// </summary>
        private bool IsModuleStillRequired(uint moduleId, DeviceInfoViewModel deselectedDevice)
        {
            if (_replaceModuleMap != null && _replaceModuleMap.Values.Any(x => x.ModuleId == moduleId))
            {
                return true;
            }
            foreach (var deviceList in _diffTypeToDeviceListMap.Values)
            {
                foreach (var device in deviceList)
                {
                    // Devices whose IsSelected is false or null do not count, and neither does the
                    // device being deselected.
                    if (device == deselectedDevice || device.IsSelected != true)
                    {
                        continue;
                    }
                    foreach (var usecase in device.UsecaseDefinitionList)
                    {
                        foreach (var subgraph in usecase.SubgraphData)
                        {
                            foreach (var m in subgraph.ModuleList)
                            {
                                if (m.ModuleId == moduleId)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            // Reached when no replacement and no other selected device uses the module, including
            // when the replacement map is still null.
            return false;
        }

        // set the selected usecases/devices on the session to update
        internal DMW_Result SetDeviceSelectionToSession(out Dictionary<ACTION_TYPE, Dictionary<DeviceInfoViewModel, bool>> summaryResult)
        {
            // Only UPDATE entries are produced, one per selected modified device, with true for
            // success and false for failure.
            summaryResult = new Dictionary<ACTION_TYPE, Dictionary<DeviceInfoViewModel, bool>>();
            summaryResult.Add(ACTION_TYPE.UPDATE, new Dictionary<DeviceInfoViewModel, bool>());

            var deviceDatabySelection = new Dictionary<ACTION_TYPE, IList<DeviceInfoViewModel>>();//ADD DEL MODIFY UNMODIFY
            deviceDatabySelection.Add(ACTION_TYPE.UPDATE, new List<DeviceInfoViewModel>(_diffTypeToDeviceListMap[DIFF_TYPE.DIFFERENT].Where
                (X => X.IsSelected == true)));
            DMW_Result dmwResult = new DMW_Result();

            //UPDATED LIST
            var updatedDevices = _diffTypeToDeviceListMap[DIFF_TYPE.DIFFERENT];
            foreach (var deviceItem in updatedDevices)
            {
                if (deviceItem.IsSelected == true)
                {
                    // Each selected device is sent on its own, as a new DeviceData built from its
                    // id and name together with its usecase map from InitializeViewModel. A
                    // failure is recorded and the loop goes on.
                    dmwResult = _dmwController.SetDeviceUsecaseData(new DeviceData(deviceItem.DeviceId, deviceItem.DeviceName),
                                                      _diffUsecaseDataMap[deviceItem.DeviceId]);
                    if (dmwResult.Code == DMW_Result.ERROR_CODE.SUCCESS)
                    {
                        summaryResult[ACTION_TYPE.UPDATE].Add(deviceItem, true);
                    }
                    else
                    {
                        summaryResult[ACTION_TYPE.UPDATE].Add(deviceItem, false);
                    }
                }
            }

            // Returns only the last call's result, so earlier failures show up only in
            // summaryResult; with no selected device, the fresh DMW_Result is returned.
            return dmwResult;
        }

        /// <summary>
        /// Sends the selected added modules as ADD, the selected removed ones as DELETE and the
        /// selected modified ones as UPDATE. It also sends the replacement pairs by id, the
        /// overwrite list and the parameter diff map, and the controller fills summaryResult.
        /// </summary>
        public DMW_Result SetModuleSelectionToController(out Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> summaryResult)
        {
            Dictionary<ACTION_TYPE, IList<IModuleDefinition>> moduleDataBySelection = new Dictionary<ACTION_TYPE, IList<IModuleDefinition>>();
            moduleDataBySelection.Add(ACTION_TYPE.ADD, new List<IModuleDefinition>
                (_diffTypeToModulesListMap[DIFF_TYPE.NEW].Where(item => item.IsSelected == true).
                Select(item => item.ModuleDefinition)));

            moduleDataBySelection.Add(ACTION_TYPE.DELETE, new List<IModuleDefinition>
                (_diffTypeToModulesListMap[DIFF_TYPE.NOT_FOUND].Where(item => item.IsSelected == true).
                Select(item => item.ModuleDefinition)));

            moduleDataBySelection.Add(ACTION_TYPE.UPDATE, new List<IModuleDefinition>
                (_diffTypeToModulesListMap[DIFF_TYPE.DIFFERENT].Where(item => item.IsSelected == true).
                Select(item => item.ModuleDefinition)));
            summaryResult = null;
            Dictionary<uint, uint> replaceModuleMap = null;
            // The replacement map is turned into id pairs, for example old 0x10 replaced by 0x20
            // gives the entry {0x10: 0x20}. When InitializeViewModel never stored a map, null is
            // passed.
            if (_replaceModuleMap != null)
            {
                replaceModuleMap = new Dictionary<uint, uint>();
                foreach (IModuleDefinition key in _replaceModuleMap.Keys)
                {
                    replaceModuleMap.Add(key.ModuleId, _replaceModuleMap[key].ModuleId);
                }
            }
            // The overwrite list is the one left by the last ValidateModuleOverwrite call, so
            // validation must run after the final selection change and before this call.
            var dmwResult =
                      _dmwController.SetModuleList(DSP_TYPE.ADSP, moduleDataBySelection, replaceModuleMap, _overWriteModuleList, _diffModuleParamMap, out summaryResult);

            return dmwResult;
        }

        #endregion
    }
}
