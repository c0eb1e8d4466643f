/*
 * Builds the wizard page that shows how topologies and modules differ between a reference file and
 * a target file, and turns the user's selections into add, delete and update requests.
 * InitializeViewModel asks the controller for topology and module differences and wraps each
 * definition in a view model colored by its diff type. It fills four bound collections for each
 * kind, and the dictionaries keyed by DIFF_TYPE point at those same collection instances. Replaced
 * modules get a locked delete row plus a locked add row for their replacement, and selecting a
 * modified topology selects and locks its modules through a property-change handler.
 * ValidateModuleOverwrite records which selected modified modules conflict with the target's
 * definitions, and the two Set methods send the selected rows, the stored diff maps and that
 * overwrite list back to the controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.GenericControls.Wizard;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using System.Collections.ObjectModel;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using System.Windows.Media;
using obviro.mm.avt.DataUpdateWizard.ViewModels.NavigationPageViewModels;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.GenericControls.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows;
using obviro.mm.avt.UtilityLib.Enums;
using ConverterUtility = obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.DiffMergeWizard.ViewModels.NavigationPageViewModels
{
    /// <summary>
    /// Each DIFF_TYPE maps to one pair of lists: NEW to the Added lists, NOT_FOUND to Deleted,
    /// DIFFERENT to Modified and SAME to Unmodified; the same pairing picks the brush and the
    /// visibility property for that category.
    /// </summary>
    internal class TopologyConfigPageViewModel : BaseNavigationWizardPageViewModel
    {
        #region Constants
        /// <summary>
        /// Used as the caption of the error boxes shown while the controller is initialized and
        /// topology differences are read.
        /// </summary>
        private const string LOG_DMW_STR = "DMW";
        #endregion

        #region Members
        /// <summary>
        /// Set once the controller has been initialized with a pair of files; InitializeViewModel
        /// skips Initialize while it is true, and Reset clears it.
        /// </summary>
        private bool m_isInitialized;
        /// <summary>
        /// Controller that loads the two files, computes the differences and applies the chosen
        /// actions; every data call of this page goes through it.
        /// </summary>
        private IDMW_ControllerHost _dmwController;
        /// <summary>
        /// Used only to find the owning window for the dialogs opened from parameter double-clicks.
        /// </summary>
        private DependencyObject _wizardControl;
        /// <summary>
        /// Lookup from diff type to the bound topology collection, filled in the constructor with
        /// the same instances the properties return, so clearing or adding through the map updates
        /// what the view shows. Putting a different collection here would detach it from the
        /// bindings.
        /// </summary>
        private Dictionary<DIFF_TYPE, ObservableCollection<TopologyInfoViewModel>> _diffTypeToTopoListMap;
        /// <summary>
        /// Per-topology map from module description to diff type, kept from the last successful
        /// GetTopologyDifferences call and handed back unchanged in SetTopologySelectionToSession;
        /// it stays null until that call succeeds.
        /// </summary>
        private Dictionary<uint, Dictionary<IModuleDescription, DIFF_TYPE>> _diffTopoModuleMap;
        
        private ObservableCollection<TopologyInfoViewModel> _addedTopoList;
        /// <summary>
        /// Backing value for the Visible or Collapsed state of a section; InitializeViewModel sets
        /// it to Collapsed when the matching list ends up empty.
        /// </summary>
        private Visibility _addedTopoVisibility;
        private ObservableCollection<TopologyInfoViewModel> _deletedTopoList;
        private Visibility _deletedTopoVisibility;
        private ObservableCollection<TopologyInfoViewModel> _modifiedTopoList;
        private Visibility _modifiedTopoVisibility;
        private ObservableCollection<TopologyInfoViewModel> _unmodifiedTopoList;
        private Visibility _unmodifiedTopoVisibility;

        /// <summary>
        /// Per-module map from parameter description to diff type, kept from the last successful
        /// GetModuleList call and passed back to SetModuleList.
        /// </summary>
        private Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> _diffModuleParamMap;
        /// <summary>
        /// Maps each old module definition to the definition that replaces it; InitializeViewModel
        /// builds locked delete and add rows from it, and SetModuleSelectionToController sends it
        /// as a map of module ids.
        /// </summary>
        private Dictionary<IModuleDefinition, IModuleDefinition> _replaceModuleMap;
        /// <summary>
        /// Ids of selected modified modules whose parameter types conflict with the target's
        /// definitions; ValidateModuleOverwrite rebuilds it and SetModuleSelectionToController
        /// sends it, so the list sent is the one from the most recent validation.
        /// </summary>
        private List<uint> _overWriteModuleList;

        //intentionally keeping the naming convention to distinguish them from earlier ones
        private Dictionary<DIFF_TYPE, ObservableCollection<ModuleInfoViewModel>> _diffTypeToModulesListMap;

        /// <summary>
        /// Module collections, bound the same way as the topology collections and reached through
        /// _diffTypeToModulesListMap.
        /// </summary>
        private ObservableCollection<ModuleInfoViewModel> _addedModulesList;
        private Visibility _addedModulesVisibility;
        private ObservableCollection<ModuleInfoViewModel> _deletedModulesList;
        private Visibility _deletedModulesVisibility;
        private ObservableCollection<ModuleInfoViewModel> _modifiedModulesList;
        private Visibility _modifiedModulesVisibility;
        private ObservableCollection<ModuleInfoViewModel> _unmodifiedModulesList;
        private Visibility _unmodifiedModulesVisibility;
        #endregion

        #region UI Binding elements
        /// <summary>
        /// True after the first InitializeViewModel call, whether or not the controller reported
        /// success, until Reset.
        /// </summary>
        public bool IsInitialized
        {
            get { return m_isInitialized; }
        }
        
        /// <summary>
        /// Exposed without a setter so the view keeps binding to the collection created in the
        /// constructor; contents change in place.
        /// </summary>
        public ObservableCollection<TopologyInfoViewModel> AddedTopoList
        {
            get { return _addedTopoList; }
        }

        /// <summary>
        /// The private setters raise PropertyChanged with the property name so the view shows or
        /// hides the section; the string must match the property name exactly.
        /// </summary>
        public Visibility AddedTopoVisibility
        {
            get { return _addedTopoVisibility; }
            private set
            {
                _addedTopoVisibility = value;
                RaisePropertyChanged("AddedTopoVisibility");
            }
        }

        public ObservableCollection<TopologyInfoViewModel> DeletedTopoList
        {
            get { return _deletedTopoList; }
        }

        public Visibility DeletedTopoVisibility
        {
            get { return _deletedTopoVisibility; }
            private set
            {
                _deletedTopoVisibility = value;
                RaisePropertyChanged("DeletedTopoVisibility");
            }
        }

        public ObservableCollection<TopologyInfoViewModel> ModifiedTopoList
        {
            get { return _modifiedTopoList; }
        }

        public Visibility ModifiedTopoVisibility
        {
            get { return _modifiedTopoVisibility; }
            private set
            {
                _modifiedTopoVisibility = value;
                RaisePropertyChanged("ModifiedTopoVisibility");
            }
        }

        public ObservableCollection<TopologyInfoViewModel> UnmodifiedTopoList
        {
            get { return _unmodifiedTopoList; }
        }

        public Visibility UnmodifiedTopoVisibility
        {
            get { return _unmodifiedTopoVisibility; }
            private set
            {
                _unmodifiedTopoVisibility = value;
                RaisePropertyChanged("UnmodifiedTopoVisibility");
            }
        }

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
        #endregion

        #region Constructors

        /// <summary>
        /// Creates the eight collections once and registers each in its diff-type map. The maps
        /// must hold exactly these four keys, because InitializeViewModel, the selection methods
        /// and the filters index them directly by DIFF_TYPE.
        /// </summary>
        public TopologyConfigPageViewModel(DependencyObject wizardControl, IDMW_ControllerHost dmwController)
        {
            m_isInitialized = false;

            _wizardControl = wizardControl;
            _dmwController = dmwController;
            
            // The Next button starts enabled; nothing in this class disables it.
            base.IsNextButtonEnabled = true;

            _diffTypeToTopoListMap = new Dictionary<DIFF_TYPE, ObservableCollection<TopologyInfoViewModel>>();
            
            _addedTopoList = new ObservableCollection<TopologyInfoViewModel>();
            _diffTypeToTopoListMap.Add(DIFF_TYPE.NEW, _addedTopoList);
            
            _deletedTopoList = new ObservableCollection<TopologyInfoViewModel>();
            _diffTypeToTopoListMap.Add(DIFF_TYPE.NOT_FOUND, _deletedTopoList);
            
            _modifiedTopoList = new ObservableCollection<TopologyInfoViewModel>();
            _diffTypeToTopoListMap.Add(DIFF_TYPE.DIFFERENT, _modifiedTopoList);
            
            _unmodifiedTopoList = new ObservableCollection<TopologyInfoViewModel>();
            _diffTypeToTopoListMap.Add(DIFF_TYPE.SAME, _unmodifiedTopoList);

            _diffTypeToModulesListMap = new Dictionary<DIFF_TYPE, ObservableCollection<ModuleInfoViewModel>>();
            _addedModulesList = new ObservableCollection<ModuleInfoViewModel>();
            _diffTypeToModulesListMap.Add(DIFF_TYPE.NEW, _addedModulesList);

            _deletedModulesList = new ObservableCollection<ModuleInfoViewModel>();
            _diffTypeToModulesListMap.Add(DIFF_TYPE.NOT_FOUND, _deletedModulesList);

            _modifiedModulesList = new ObservableCollection<ModuleInfoViewModel>();
            _diffTypeToModulesListMap.Add(DIFF_TYPE.DIFFERENT, _modifiedModulesList);

            _unmodifiedModulesList = new ObservableCollection<ModuleInfoViewModel>();
            _diffTypeToModulesListMap.Add(DIFF_TYPE.SAME, _unmodifiedModulesList);

            // Starts empty so SetModuleSelectionToController can send it even when
            // ValidateModuleOverwrite has not run.
            _overWriteModuleList = new List<uint>();
        }

        #endregion

        #region methods
        /// <summary>
        /// Rebuilds every topology and module list from the controller. The controller is
        /// initialized only on the first call after construction or Reset, so later calls with
        /// other file names reuse the files already loaded. Each list is cleared and refilled, and
        /// the new view models get fresh event subscriptions.
        /// </summary>
        public void InitializeViewModel(string referenceFile, string targetFile)
        {
            Dictionary<DIFF_TYPE, IList<ITopologyDefinition>> diffTypeTotopoListMap;
            Dictionary<uint, Dictionary<IModuleDescription, DIFF_TYPE>> topoIdToModuleDiffTypeMap;
            // Stays a newly constructed result when the controller was already initialized, so the
            // check below then tests that default value.
            DMW_Result result = new DMW_Result();

            if (!m_isInitialized)
            {
                // The flag is set even when Initialize fails, so a failed initialization is not
                // retried until Reset.
                result = _dmwController.Initialize(referenceFile, targetFile);
                m_isInitialized = true;
            }

            // A failure is only reported; execution continues to the difference queries below.
            if (result.Code != DMW_Result.ERROR_CODE.SUCCESS)
            {
                MessageBox.Show(result.Description, LOG_DMW_STR, MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // Yields, for each diff type, the topologies in that category, plus a per-topology map
            // from module description to module diff type that is used to paint the modules of
            // modified topologies.
            result = _dmwController.GetTopologyDifferences(out diffTypeTotopoListMap, out topoIdToModuleDiffTypeMap);
            if (result.Code != DMW_Result.ERROR_CODE.SUCCESS)
            {
                MessageBox.Show(result.Description, LOG_DMW_STR, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                //set the map
                _diffTopoModuleMap = topoIdToModuleDiffTypeMap;
                // Iterates the page's own four keys, so a diff type the controller returns outside
                // these keys is not shown.
                foreach (DIFF_TYPE diffType in _diffTypeToTopoListMap.Keys)
                {
                    // Cleared before the null check so a category that is now empty does not keep
                    // rows from an earlier call.
                    _diffTypeToTopoListMap[diffType].Clear();

                    //if there are any topologies that needs to be collected.
                    //e.g if there are no added topologies, the respective diff result list may be null.
                    if (diffTypeTotopoListMap.ContainsKey(diffType) && diffTypeTotopoListMap[diffType] != null)
                    {
                        foreach (ITopologyDefinition topo in diffTypeTotopoListMap[diffType])
                        {
                            TopologyInfoViewModel topologyInfoVM = new TopologyInfoViewModel(topo);

                            // The brush comes from the category, so a new topology and all its
                            // modules are drawn blue unless the modified branch below repaints the
                            // modules one by one.
                            Brush foreGroundBrush = GetBrushBasedOnDiffType(diffType);

                            topologyInfoVM.ForegroundBrush = foreGroundBrush;
                            //update module foreground appropriately
                            if (diffType != DIFF_TYPE.DIFFERENT)
                            {
                                foreach (ModuleInfoViewModel module in topologyInfoVM.ModulesList)
                                {
                                    //set the same brush of topo to module list
                                    module.ForegroundBrush = foreGroundBrush;
                                }
                            }
                            else //modified topo
                            {
                                //iterate through modules and paint them accordingly
                                if (topoIdToModuleDiffTypeMap.ContainsKey(topologyInfoVM.TopologyId))
                                {
                                    // Modules are matched to the map's descriptions by ModuleId
                                    // with a linear search, so each module costs one pass over the
                                    // map's keys.
                                    Dictionary<IModuleDescription, DIFF_TYPE> modDescToDiffMap = topoIdToModuleDiffTypeMap[topologyInfoVM.TopologyId];
                                    if (modDescToDiffMap != null)
                                    {
                                        foreach (ModuleInfoViewModel module in topologyInfoVM.ModulesList)
                                        {
                                            IModuleDescription modDesc = modDescToDiffMap.Keys.FirstOrDefault(item => item.ModuleId == module.ModuleId);
                                            //update foregroung based on diff type
                                            if (modDesc != null)
                                            {
                                                module.ForegroundBrush = GetBrushBasedOnDiffType(modDescToDiffMap[modDesc]);
                                            }
                                            else//something goes wrong
                                            {
                                                // A module with no description in the map is drawn
                                                // black, the same as an unchanged module.
                                                module.ForegroundBrush = GetBrushBasedOnDiffType(DIFF_TYPE.SAME);
                                            }
                                        }
                                    }

                                    // Modules marked NOT_FOUND are taken from the map rather than
                                    // from the topology's module list and are appended to the
                                    // topology as extra gray rows.
                                    Brush delBrush = GetBrushBasedOnDiffType(DIFF_TYPE.NOT_FOUND);
                                    if (modDescToDiffMap != null)
                                    foreach (IModuleDescription modDesc in topoIdToModuleDiffTypeMap[topologyInfoVM.TopologyId].Keys)
                                    {
                                        //add the deleted modules to parent list.
                                        if (topoIdToModuleDiffTypeMap[topologyInfoVM.TopologyId][modDesc] == DIFF_TYPE.NOT_FOUND)
                                        {
                                            topologyInfoVM.AddDeletedModuleInfo(modDesc.ModuleName, modDesc.ModuleId, delBrush);
                                        }
                                    }
                                }
                            }

                            // Handlers are attached to every topology of every category; the
                            // selection handler itself ignores topologies that are not in the
                            // modified list.
                            topologyInfoVM.OnModuleRightClicked += new Action<TopologyInfoViewModel>(moduleInfoViewModel_OnModuleRightClicked);
                            topologyInfoVM.OnParamDoubleClicked += new Action<uint, uint>(moduleInfoViewModel_OnParamDoubleClicked);
                            topologyInfoVM.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(topologyInfoViewModel_PropertyChanged);
                            if (topologyInfoVM != null)
                            {
                                _diffTypeToTopoListMap[diffType].Add(topologyInfoVM);
                            }
                        }
                    }
                }

                foreach (DIFF_TYPE diffType in _diffTypeToTopoListMap.Keys)
                {
                    // A section is shown only when its list has at least one row; for example an
                    // empty deleted list collapses the Deleted section.
                    Visibility visibility = _diffTypeToTopoListMap[diffType].Count > 0 ? Visibility.Visible : Visibility.Collapsed;

                    switch (diffType)
                    {
                        case DIFF_TYPE.NEW:
                            this.AddedTopoVisibility = visibility;
                            break;
                        case DIFF_TYPE.NOT_FOUND:
                            this.DeletedTopoVisibility = visibility;
                            break;
                        case DIFF_TYPE.DIFFERENT:
                            this.ModifiedTopoVisibility = visibility;
                            break;
                        case DIFF_TYPE.SAME:
                            this.UnmodifiedTopoVisibility = visibility;
                            break;
                    }
                }
            }

            //get modules data
            Dictionary<DIFF_TYPE, IList<IModuleDefinition>> diffTypeToModDefMap;
            Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> modIdToParamsMap; 
            Dictionary<IModuleDefinition, IModuleDefinition> replaceModuleMap;

            IList<uint> deprecatedModIdList;
            IList<uint> newModIdList;
            // Module differences are requested only for DSP_TYPE.ADSP. Besides the per-category
            // definitions, the call returns the per-module parameter diffs, the replacement pairs
            // and the deprecated module ids.
            result = _dmwController.GetModuleList(DSP_TYPE.ADSP, out diffTypeToModDefMap,
                out modIdToParamsMap, out replaceModuleMap, out deprecatedModIdList, out newModIdList);

            // Unlike the earlier failures, this one ends the call, leaving the module lists, their
            // visibilities and the stored parameter and replacement maps as the previous call left
            // them.
            if (result.Code != DMW_Result.ERROR_CODE.SUCCESS)
            {
                MessageBox.Show(result.Description, "Diff Merge Wizard", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            _diffModuleParamMap = modIdToParamsMap;
            _replaceModuleMap = replaceModuleMap;

            // Same pattern as the topology pass one level down: modules take their category's
            // brush, and for modified modules each parameter is painted from the per-module
            // parameter map.
            foreach (DIFF_TYPE diffType in _diffTypeToModulesListMap.Keys)
            {
                ObservableCollection<ModuleInfoViewModel> modListPerDiffType = _diffTypeToModulesListMap[diffType];
                modListPerDiffType.Clear();
                if( diffTypeToModDefMap.ContainsKey(diffType) && diffTypeToModDefMap[diffType] != null )
                {
                    foreach (IModuleDefinition modDef in diffTypeToModDefMap[diffType])
                    {
                        ModuleInfoViewModel modInfoVM = new ModuleInfoViewModel(modDef);
                        Brush foreGroundBrush = GetBrushBasedOnDiffType(diffType);

                        modInfoVM.ForegroundBrush = foreGroundBrush;

                        //update param foreground appropriately
                        if (diffType != DIFF_TYPE.DIFFERENT)
                        {
                            foreach (ParamInfoViewModel paramInfo in modInfoVM.ParamsList)
                            {
                                //set the same brush of module to param list
                                paramInfo.ForegroundBrush = foreGroundBrush;
                            }
                        }
                        else //modified module
                        {
                            //iterate through params and paint them accordingly
                            if (modIdToParamsMap.ContainsKey(modInfoVM.ModuleId))
                            {
                                Dictionary<IParamDescription, DIFF_TYPE> paramDescToDiffMap = modIdToParamsMap[modInfoVM.ModuleId];
                                if (paramDescToDiffMap != null)
                                {
                                    foreach( ParamInfoViewModel paramInfo in modInfoVM.ParamsList)
                                    {
                                        // Parameters are matched by ParamId; one missing from the
                                        // map is drawn black like an unchanged parameter.
                                        IParamDescription paramDef = paramDescToDiffMap.Keys.FirstOrDefault(item => item.ParamId == paramInfo.ParamId);
                                        if (paramDef != null)
                                        {
                                            paramInfo.ForegroundBrush = GetBrushBasedOnDiffType(paramDescToDiffMap[paramDef]);
                                        }
                                        else//something goes wrong
                                        {
                                            paramInfo.ForegroundBrush = GetBrushBasedOnDiffType(DIFF_TYPE.SAME);
                                        }
                                    }
                                }

                                // Parameters marked NOT_FOUND are taken from the map and appended
                                // to the module as extra gray rows.
                                SolidColorBrush delBrush = GetBrushBasedOnDiffType(DIFF_TYPE.NOT_FOUND);
                                if (paramDescToDiffMap != null)
                                foreach (IParamDescription paramDef in modIdToParamsMap[modInfoVM.ModuleId].Keys)
                                {
                                    //add the deleted params to parent list.
                                    if (modIdToParamsMap[modInfoVM.ModuleId][paramDef] == DIFF_TYPE.NOT_FOUND)
                                    {
                                        modInfoVM.AddDeletedParamInfo(paramDef.ParamName, paramDef.ParamId, delBrush);
                                    }
                                }
                            }

                        }
                        // Only the parameter double-click is wired for modules; the selection
                        // cascade starts from topologies.
                        modInfoVM.OnParamDoubleClicked += new Action<uint, uint>(moduleInfoViewModel_OnParamDoubleClicked);
                        // A module whose id appears in the deprecated list then gets a fixed note
                        // in AdditionalInfo.
                        modListPerDiffType.Add(modInfoVM);

                        //add additional info for deprecated modules
                        if (deprecatedModIdList.Contains(modInfoVM.ModuleId) && modInfoVM != null)
                            modInfoVM.AdditionalInfo = "This Module Will be deprecated in Future";
                    }
                }
            }

            //special delete case with replace- if a moddef is in replace list, create an entry in delete list for it
            foreach (IModuleDefinition modDef in replaceModuleMap.Keys)
            {
                // Each old module gets a gray delete row that is preselected and disabled, so the
                // user cannot leave it out of the DELETE action; its note names the replacement
                // with the id converted by ConvertIDUInt32ToStr.
                ModuleInfoViewModel delModInfoVM = new ModuleInfoViewModel(modDef);
                delModInfoVM.ForegroundBrush = GetBrushBasedOnDiffType(DIFF_TYPE.NOT_FOUND);
                foreach (ParamInfoViewModel paramInfo in delModInfoVM.ParamsList)
                {
                    paramInfo.ForegroundBrush = GetBrushBasedOnDiffType(DIFF_TYPE.NOT_FOUND);
                }
                delModInfoVM.IsSelected = true;
                delModInfoVM.IsEnabled = false;
                delModInfoVM.AdditionalInfo = "This module is being replaced by " + replaceModuleMap[modDef].ModuleName 
                    + "(" + ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(replaceModuleMap[modDef].ModuleId) + ")";
                // Added after the category pass, so replacement rows follow the controller's own
                // deleted modules in the Deleted list.
                _diffTypeToModulesListMap[DIFF_TYPE.NOT_FOUND].Add(delModInfoVM);

                //create an entry in added list for upgraded version of the module
                ModuleInfoViewModel addedModuleInfoViewModel = new ModuleInfoViewModel(replaceModuleMap[modDef]);
                //check if the added module name is already there
                ModuleInfoViewModel foundModDef = _diffTypeToModulesListMap[DIFF_TYPE.NEW].
                    FirstOrDefault(x => x.ModuleId == addedModuleInfoViewModel.ModuleId);

                // When several old modules map to the same replacement, or the replacement is
                // already listed as added, no duplicate row is created. The old module's name and
                // id are appended to the existing entry's info on a new line, for example "...in
                // place of A(<id>),\r\nB(<id>)". An entry that came from the normal added list
                // is preselected and locked like a new replacement entry.
                if(foundModDef != null)
                {
                    // Earlier AdditionalInfo that does not start with the prefix, such as a
                    // deprecation note, is overwritten rather than kept.
                    foundModDef.AdditionalInfo = (foundModDef.AdditionalInfo != null && foundModDef.AdditionalInfo.StartsWith("This module is being added in place of ") ? foundModDef.AdditionalInfo + ",\r\n" : "This module is being added in place of ")
                        + modDef.ModuleName + "(" + ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(modDef.ModuleId) + ")";
                    foundModDef.IsSelected = true;
                    foundModDef.IsEnabled = false;
                }
                else
                {
                    // A new replacement row is blue with blue parameters and locked as selected,
                    // so it becomes part of the ADD action that SetModuleSelectionToController
                    // builds from selected rows.
                    addedModuleInfoViewModel.ForegroundBrush = GetBrushBasedOnDiffType(DIFF_TYPE.NEW);
                    foreach (ParamInfoViewModel paramInfo in addedModuleInfoViewModel.ParamsList)
                    {
                        paramInfo.ForegroundBrush = GetBrushBasedOnDiffType(DIFF_TYPE.NEW);
                    }
                    addedModuleInfoViewModel.IsSelected = true;
                    addedModuleInfoViewModel.IsEnabled = false;
                    addedModuleInfoViewModel.AdditionalInfo = "This module is being added in place of " + modDef.ModuleName
                        + "(" + ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(modDef.ModuleId) + ")";
                    _diffTypeToModulesListMap[DIFF_TYPE.NEW].Add(addedModuleInfoViewModel);
                }
            }

            // Runs after the replacement rows are added, so a Deleted or Added section that holds
            // only replacement rows is still shown.
            foreach (DIFF_TYPE diffType in _diffTypeToModulesListMap.Keys)
            {
                Visibility visibility = _diffTypeToModulesListMap[diffType].Count > 0 ? Visibility.Visible : Visibility.Collapsed;

                switch (diffType)
                {
                    case DIFF_TYPE.NEW:
                        this.AddedModulesVisibility = visibility;
                        break;
                    case DIFF_TYPE.NOT_FOUND:
                        this.DeletedModulesVisibility = visibility;
                        break;
                    case DIFF_TYPE.DIFFERENT:
                        this.ModifiedModulesVisibility = visibility;
                        break;
                    case DIFF_TYPE.SAME:
                        this.UnmodifiedModulesVisibility = visibility;
                        break;
                }
            }
        }

        /// <summary>
        /// Closes the controller and clears the flag so the next InitializeViewModel call
        /// initializes it again; the lists keep their rows until that call refills them.
        /// </summary>
        internal void Reset()
        {
            _dmwController.Close();
            m_isInitialized = false;
        }

        /// <summary>
        /// resets the selection of dependent module based on change in selection of selected topology
        /// if the module is present in the corresponding selection pane, set its selection
        /// </summary>
        private void topologyInfoViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only IsSelected changes matter, and only for topologies found by id in the modified
            // list; added, deleted and unmodified topologies return early.
            if (e.PropertyName == "IsSelected" && sender is TopologyInfoViewModel)
            {
                TopologyInfoViewModel topology = (TopologyInfoViewModel)sender;
                TopologyInfoViewModel foundTopoInfo = _modifiedTopoList.FirstOrDefault(x => x.TopologyId == topology.TopologyId);
                
                if (foundTopoInfo == null)
                {
                    return;
                }

                // Selecting a modified topology forces each of its modules that appears in the
                // added (other than replacement entries) or modified module lists to be selected
                // and locked. Deselecting the
                // topology also deselects those modules and unlocks them, even if the user had
                // selected them separately before, unless another selected modified topology
                // still uses them.
                foreach (ModuleInfoViewModel module in topology.ModulesList)
                {
                    if (topology.IsSelected != true && _modifiedTopoList.Any(x => x.TopologyId != topology.TopologyId && x.IsSelected == true && x.ModulesList.Any(m => m.ModuleId == module.ModuleId)))
                    {
                        continue;
                    }
                    // Replacement rows, recognized as added modules whose id is a value of
                    // _replaceModuleMap, are left alone so the locked selection set in
                    // InitializeViewModel survives.
                    ModuleInfoViewModel foundAddedModule = AddedModulesList.FirstOrDefault(x => x.ModuleId == module.ModuleId);
                    if (foundAddedModule != null && (_replaceModuleMap == null || !_replaceModuleMap.Values.Any(x => x.ModuleId == foundAddedModule.ModuleId)))
                    {
                        foundAddedModule.IsSelected = topology.IsSelected;
                        if( topology.IsSelected == true )
                            foundAddedModule.IsEnabled = false;
                        else
                        {
                            foundAddedModule.IsEnabled = true;
                        }
                    }

                    // The same rule applies to the modified module list, with no exception for
                    // replacements.
                    ModuleInfoViewModel foundModifiedModule = ModifiedModulesList.FirstOrDefault(x => x.ModuleId == module.ModuleId);
                    if (foundModifiedModule != null)
                    {
                        foundModifiedModule.IsSelected = topology.IsSelected;
                        if (topology.IsSelected == true)
                            foundModifiedModule.IsEnabled = false;
                        else
                        {
                            foundModifiedModule.IsEnabled = true;
                        }
                    }
                }
            }
        }
        #region Event Handlers

        /// <summary>
        /// Builds a one-item context menu, attaches it to the right-clicked topology's view model
        /// with that view model in the item's Tag, and opens it at once; a new menu is created on
        /// every right-click.
        /// </summary>
        private void moduleInfoViewModel_OnModuleRightClicked(TopologyInfoViewModel module)
        {
            ContextMenu cm = new ContextMenu();
            MenuItem mi = new MenuItem();
            mi.Header = "Show topologies supporting module";
            mi.Tag = module;
            mi.Click += new RoutedEventHandler(showTopologiesMenuItem_Click);
            cm.Items.Add(mi);
            module.ContextMenu = cm;
            module.ContextMenu.IsOpen = true;
        }

        private void showTopologiesMenuItem_Click(object sender, RoutedEventArgs e)
        { }
        #endregion
      
        /// <summary>
        /// Sends the selected added, deleted and modified modules as ADD, DELETE and UPDATE lists;
        /// the unmodified list is never sent. The replacement pairs go as a map of ids, together
        /// with the overwrite ids from the last ValidateModuleOverwrite call and the stored
        /// parameter diff map.
        /// </summary>
        public DMW_Result SetModuleSelectionToController(out Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> summaryResult)
        {
            //add is easy, take the module definition of selected module
            Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionToModDefListMap = new Dictionary<ACTION_TYPE, IList<IModuleDefinition>>();

            actionToModDefListMap.Add(ACTION_TYPE.ADD, new List<IModuleDefinition>(
                                            _diffTypeToModulesListMap[DIFF_TYPE.NEW].Where(item => item.IsSelected == true).Select(item => item.ModuleDefinition)));

            actionToModDefListMap.Add(ACTION_TYPE.DELETE, new List<IModuleDefinition>(
                                            _diffTypeToModulesListMap[DIFF_TYPE.NOT_FOUND].Where(item => item.IsSelected == true).Select(item => item.ModuleDefinition)));

            actionToModDefListMap.Add(ACTION_TYPE.UPDATE, new List<IModuleDefinition>(
                                            _diffTypeToModulesListMap[DIFF_TYPE.DIFFERENT].Where(item => item.IsSelected == true).Select(item => item.ModuleDefinition)));

            summaryResult = null;
            // Stays null when no successful GetModuleList call has stored a replacement map, so
            // the controller then receives null rather than an empty map.
            Dictionary<uint, uint> replaceModuleMapStr = null;
            if (_replaceModuleMap != null)
            {
                replaceModuleMapStr = new Dictionary<uint, uint>();
                foreach (IModuleDefinition modDef in _replaceModuleMap.Keys)
                {
                    // For example, an old module with id 0x1000 replaced by one with id 0x2000
                    // becomes the entry with key 0x1000 and value 0x2000.
                    replaceModuleMapStr.Add(modDef.ModuleId, _replaceModuleMap[modDef].ModuleId);
                }
            }

            DMW_Result result = _dmwController.SetModuleList(DSP_TYPE.ADSP, actionToModDefListMap, replaceModuleMapStr, _overWriteModuleList, _diffModuleParamMap, out summaryResult);

            return result;
        }

        /// <summary>
        /// Same selection-to-action mapping for topologies: selected NEW, NOT_FOUND and DIFFERENT
        /// rows become ADD, DELETE and UPDATE. The stored module diff map from
        /// GetTopologyDifferences goes with them, and it is null if that call never succeeded.
        /// </summary>
        public DMW_Result SetTopologySelectionToSession(out Dictionary<ACTION_TYPE, Dictionary<ITopologyDefinition, bool>> summaryResult)
        {
            //add is easy, take the topology definition of selected topology
            Dictionary<ACTION_TYPE, IList<ITopologyDefinition>> actionToTopoListMap = new Dictionary<ACTION_TYPE, IList<ITopologyDefinition>>();

            actionToTopoListMap.Add(ACTION_TYPE.ADD, new List<ITopologyDefinition>(
                                            _diffTypeToTopoListMap[DIFF_TYPE.NEW].Where(item => item.IsSelected == true).Select(item => item.TopologyDefinition)));

            actionToTopoListMap.Add(ACTION_TYPE.DELETE, new List<ITopologyDefinition>(
                                            _diffTypeToTopoListMap[DIFF_TYPE.NOT_FOUND].Where(item => item.IsSelected == true).Select(item => item.TopologyDefinition)));

            actionToTopoListMap.Add(ACTION_TYPE.UPDATE, new List<ITopologyDefinition>(
                                            _diffTypeToTopoListMap[DIFF_TYPE.DIFFERENT].Where(item => item.IsSelected == true).Select(item => item.TopologyDefinition)));

            summaryResult = null;
            DMW_Result result = _dmwController.SetTopologyList(actionToTopoListMap, _diffTopoModuleMap, out summaryResult);

            return result;
        }

        /// <summary>
        /// Opens a modal compare window for one parameter of one module, titled with the
        /// parameter's name when a module list holds it. Both module rows and topology rows raise
        /// this with a module id and a parameter id.
        /// </summary>
        void moduleInfoViewModel_OnParamDoubleClicked(uint moduleId, uint paramId)
        {
            ModuleInfoViewModel moduleInfoVM = null;
            DesignerWindow modParamController;
            Control paramCompCntrl;

            //find an approriate param name shown to user
            string windowName = "PID_" + ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(paramId);
            //iterate and match on user presses
            foreach (DIFF_TYPE diffType in this._diffTypeToModulesListMap.Keys)
            {
                // The search stops at the first module with this id that also lists the parameter.
                // A module found without it lets the loop try the next category, and if nothing
                // matches the title stays as PID_ followed by the converted id.
                ObservableCollection<ModuleInfoViewModel> modListPerDiffType = _diffTypeToModulesListMap[diffType];
                moduleInfoVM = modListPerDiffType.FirstOrDefault(item => item.ModuleId == moduleId);
                if (moduleInfoVM != null)
                {
                    ObservableCollection<ParamInfoViewModel> paramInfoList = moduleInfoVM.ParamsList;
                    ParamInfoViewModel paramInfo = paramInfoList.FirstOrDefault(item => item.ParamId == paramId);
                    if (paramInfo != null)
                    {
                        windowName = paramInfo.ParamName;
                        break;
                    }
                }
            }

            // The compare control comes from the controller; on failure the error box is owned by
            // the wizard's window and no compare window opens.
            DMW_Result result = _dmwController.GetParamDataCompareControl(DSP_TYPE.ADSP, moduleId, paramId, out paramCompCntrl);

            if (result.Code != DMW_Result.ERROR_CODE.SUCCESS)
            {
                MessageBox.Show(System.Windows.Window.GetWindow(_wizardControl), 
                    "Unable to create a Compare View due to error = " + result.Description, "Module Update Wizard", MessageBoxButton.OK, MessageBoxImage.Error);

                return;
            }

            // The window is 900 by 600, owned by and centered on the wizard's window, and
            // ShowDialog blocks this handler until the window closes.
            modParamController = new DesignerWindow(windowName, null, 900, 600);
            modParamController.AddUserControl(paramCompCntrl);
            modParamController.Owner = System.Windows.Window.GetWindow(_wizardControl);
            modParamController.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            modParamController.ShowDialog();
        }

        /// <summary>
        /// Returns the shared brushes from Brushes: red for DIFFERENT, blue for NEW, gray for
        /// NOT_FOUND, and black for SAME and for any other value.
        /// </summary>
        private static SolidColorBrush GetBrushBasedOnDiffType(DIFF_TYPE diffType)
        {
            //sets color based on diff type
            switch (diffType)
            { 
                case DIFF_TYPE.DIFFERENT:
                    return Brushes.Red;
                case DIFF_TYPE.NEW:
                    return Brushes.Blue;
                case DIFF_TYPE.NOT_FOUND:
                    return Brushes.Gray;
                case DIFF_TYPE.SAME:
                    return Brushes.Black;
            }
            return Brushes.Black;
        }

        /// <summary>
        /// Shows or hides each module row by a search text that the caller must already have
        /// lowercased, since only the row values are converted. A module is visible and expanded
        /// when any parameter name or eight-digit hex parameter id contains the text; otherwise it
        /// is visible only if its own name or hex id matches. For example, text 10ee matches
        /// parameter id 0x000010EE through its form 000010ee.
        /// </summary>
        internal void FilterModuleData(string searchTextValLowerCase)
        {
            //set up the list
            List<ObservableCollection<ModuleInfoViewModel>> moduleInfoList = new List<ObservableCollection<ModuleInfoViewModel>>();
            moduleInfoList.Add(this.AddedModulesList);
            moduleInfoList.Add(this.DeletedModulesList);
            moduleInfoList.Add(this.ModifiedModulesList);
            moduleInfoList.Add(UnmodifiedModulesList);

            foreach (ObservableCollection<ModuleInfoViewModel> moduleInfoViewList in moduleInfoList)
            {
                foreach (ModuleInfoViewModel modInfo in moduleInfoViewList)
                {
                    // Every row is collapsed first, so only modules that match through a parameter
                    // end up expanded.
                    modInfo.IsExpanded = false;
                    bool found = false;
                    //now search for the param name in each module
                    foreach (ParamInfoViewModel paramInfo in modInfo.ParamsList)
                    {
                        if (paramInfo.ParamName.ToLower().Contains(searchTextValLowerCase) ||
                            paramInfo.ParamId.ToString("X8").ToLower().Contains(searchTextValLowerCase))
                        {
                            found = true;
                        }
                    }

                    if (found)
                    {
                        //also take care of end case when the string is not there
                        if (searchTextValLowerCase != "")
                        {
                            // With an empty search text every Contains check succeeds, so every
                            // module becomes visible and this guard keeps them all collapsed.
                            modInfo.IsExpanded = true;
                        }
                        modInfo.IsVisible = true;
                    }
                    else
                    {
                        // Ids are matched in their zero-padded form, so text 00 matches any id
                        // whose eight digits contain two adjacent zeros.
                        if (modInfo.ModuleName.ToLower().Contains(searchTextValLowerCase) || 
                            modInfo.ModuleId.ToString("X8").ToLower().Contains(searchTextValLowerCase))
                        {
                            modInfo.IsVisible = true;
                        }
                        else
                        {
                            modInfo.IsVisible = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same filter one level up: a topology is expanded and shown when any of its modules
        /// matches by name or hex id, otherwise it is shown only if its own name or hex id matches.
        /// The module rows inside a topology are not hidden.
        /// </summary>
        internal void FilterTopologyData(string searchTextValLowerCase)
        {
            //set up the list
            List<ObservableCollection<TopologyInfoViewModel>> topoInfoList = new List<ObservableCollection<TopologyInfoViewModel>>();
            topoInfoList.Add(this.AddedTopoList);
            topoInfoList.Add(this.DeletedTopoList);
            topoInfoList.Add(this.ModifiedTopoList);
            topoInfoList.Add(UnmodifiedTopoList);

            foreach (ObservableCollection<TopologyInfoViewModel> topoInfoViewList in topoInfoList)
            {
                foreach (TopologyInfoViewModel topoInfo in topoInfoViewList)
                {
                    topoInfo.IsExpanded = false;
                    bool found = false;
                    //now search for the module name in each topology
                    foreach (ModuleInfoViewModel modInfo in topoInfo.ModulesList)
                    {
                        if (modInfo.ModuleName.ToLower().Contains(searchTextValLowerCase) ||
                            modInfo.ModuleId.ToString("X8").ToLower().Contains(searchTextValLowerCase) )
                        {
                            found = true;
                        }
                    }

                    if (found)
                    {
                        //also take care of end case when the string is not there
                        if (searchTextValLowerCase != "")
                        {
                            topoInfo.IsExpanded = true;
                        }
                        topoInfo.IsVisible = true;
                    }
                    else
                    {
                        if (topoInfo.TopologyName.ToLower().Contains(searchTextValLowerCase) || 
                            topoInfo.TopologyId.ToString("X8").ToLower().Contains(searchTextValLowerCase) )
                        {
                            topoInfo.IsVisible = true;
                        }
                        else
                        {
                            topoInfo.IsVisible = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// validates selected lists and informs user about which modules are overwritten
        /// </summary>
        internal void ValidateModuleOverwrite(out bool required, out FlowDocument validationText,
            out string headerText, out string questionText)
        {
            // Outputs start empty, so a caller sees required as false and an empty document when
            // nothing conflicts or the target definitions cannot be read.
            required = false;
            headerText = "";
            questionText = "";
            validationText = new FlowDocument();

            // Cleared on every call, so the overwrite list reflects only the current selection.
            _overWriteModuleList.Clear();
            //get modified modules
            IEnumerable<IModuleDefinition> modifiedModPerDiffTypeList = _diffTypeToModulesListMap[DIFF_TYPE.DIFFERENT].
                Where(item => item.IsSelected == true).Select(item => item.ModuleDefinition);

            //get internal modules from session
            IList<IModuleDefinition> acdbModDefList;
            // Definitions on the target side, matched below first by ModuleId and then by ParamId.
            _dmwController.GetTargetModuleDefinitions(DSP_TYPE.ADSP, out acdbModDefList);

            if (acdbModDefList == null)
            {
                MessageBox.Show("Error getting modules from session!", "Data Update Wizard", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }


            // List here is the System.Windows.Documents list block. It is added to the document
            // only on the first conflict, checked through its Parent, so the document stays empty
            // when there are no conflicts.
            List docList = new List();
            foreach (IModuleDefinition modDef in modifiedModPerDiffTypeList)
            {
                IModuleDefinition internalModDef = acdbModDefList.FirstOrDefault(x => x.ModuleId == modDef.ModuleId);
                if (internalModDef != null)
                {
                    foreach (IParamDefinition paramDef in modDef.ParamDefinitions)
                    {
                        IParamDefinition acdbParamDef = internalModDef.ParamDefinitions.FirstOrDefault(x => x.ParamId == paramDef.ParamId);
                        if (acdbParamDef != null)
                        {
                            // The first parameter whose element types differ ends the scan of that
                            // module, so each conflicting module adds one id and one line, such as
                            // Gain [0x000010EE], however many of its parameters conflict.
                            DIFF_CODE result = acdbParamDef.CompareElementTypes(paramDef);

                            if (result != DIFF_CODE.SAME)
                            {
                                required = true;
                                headerText = "Following module definitions have conflicting definitions compared to ACDB file definitions.";
                                questionText = "Would you like to overwrite the calibration data with default data using the AVS file definition?";
                                _overWriteModuleList.Add(modDef.ModuleId);
                                //add it to document
                                Paragraph para = new Paragraph();
                                para.Inlines.Add(new Run(string.Format("{0} [0x{1:X8}]", modDef.ModuleName, modDef.ModuleId)));
                                docList.ListItems.Add(new ListItem(para));
                                if (docList.Parent == null)
                                {
                                    validationText.Blocks.Add(docList);
                                }

                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes one list item for each entry, formatted as the name followed by the id as eight
        /// hex digits in brackets, and appends the list to the document even when the map is empty.
        /// </summary>
        private void PrintTopologiesInReadableFormat(Dictionary<uint, string> topNameMap, ref FlowDocument validationText)
        {
            List docList = new List();
            foreach (uint topoId in topNameMap.Keys)
            {
                Paragraph para = new Paragraph();
                para.Inlines.Add(new Run(string.Format("{0} [0x{1:X8}]", topNameMap[topoId], topoId)));
                docList.ListItems.Add(new ListItem(para));
            }
            validationText.Blocks.Add(docList);
        }

        #endregion
    }
}
