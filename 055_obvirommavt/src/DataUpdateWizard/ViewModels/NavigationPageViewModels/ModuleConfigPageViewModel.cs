/*
 * Builds the wizard page that shows module differences in four bound lists: added, deleted,
 * modified and unmodified. It also turns the user's ticks into add, delete and update actions for
 * the controller. The constructor creates the four collections once and keys them by DIFF_TYPE in
 * a shared map. InitializeViewModel clears and refills them from the controller's diff, then moves
 * replaced and stubbed modules into the deleted list and sets each list's visibility.
 * ValidateModuleDelete and ValidateModuleOverwrite build the confirmation text.
 * ValidateModuleOverwrite also fills the overwrite list that SetModuleSelectionToController later
 * sends to the controller, so it should run before that call.
 */
using obviro.mm.avt.DataUpdateWizard.Views;
using obviro.mm.avt.DataUpdateWizard.Views.Controls;
using obviro.mm.avt.GenericControls.Windows;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace obviro.mm.avt.DataUpdateWizard.ViewModels.NavigationPageViewModels
{
   
    /// <summary>
    /// Wizard page view model whose bound lists are the same collection instances held in
    /// _diffTypeToModulesListMap, so any change made through the map shows up in the view.
    /// </summary>
    internal class ModuleConfigPageViewModel : GenericControls.Wizard.BaseNavigationWizardPageViewModel
    {
        #region member functions
        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleConfigPageViewModel"/> class.
        /// </summary>
        /// <param name="wizardControl">The wizard control.</param>
        /// <param name="duwController">The duw controller.</param>
        public ModuleConfigPageViewModel(DependencyObject wizardControl, IMDW_ControllerHost duwController)
        {
            // Holds UNKOWN until InitializeViewModel receives the real type from the controller.
            _dspType = DSP_TYPE.UNKOWN;
            _wizardControl = wizardControl;
            _duwController = duwController;

            // The Next button is enabled from the start; nothing on this page disables it again.
            IsNextButtonEnabled = true;
            // The four collections are created once here and never replaced. InitializeViewModel
            // clears and refills them, so existing bindings to the list properties stay attached.
            _diffTypeToModulesListMap = new Dictionary<DIFF_TYPE, ObservableCollection<ModuleInfoViewModel>>();
            _addedModulesList = new ObservableCollection<ModuleInfoViewModel>();
            _diffTypeToModulesListMap.Add(DIFF_TYPE.NEW, _addedModulesList);
            _deletedModulesList = new ObservableCollection<ModuleInfoViewModel>();
            _diffTypeToModulesListMap.Add(DIFF_TYPE.NOT_FOUND, _deletedModulesList);
            _modifiedModulesList = new ObservableCollection<ModuleInfoViewModel>();
            _diffTypeToModulesListMap.Add(DIFF_TYPE.DIFFERENT, _modifiedModulesList);
            _unmodifiedModulesList = new ObservableCollection<ModuleInfoViewModel>();
            _diffTypeToModulesListMap.Add(DIFF_TYPE.SAME, _unmodifiedModulesList);
            // Filled only by ValidateModuleOverwrite and read by SetModuleSelectionToController.
            _overWriteModuleList = new List<uint>();
        }


        /// <summary>
        /// Initializes the view model.
        /// </summary>
        public void InitializeViewModel()
        {            
            Dictionary<DIFF_TYPE, IList<IModuleDefinition>> modulesList;
            Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> moduleParamDiffListMap;
            Dictionary<IModuleDefinition, IModuleDefinition> replaceModuleMap;

            // Also fills _dspType through the out parameter, so the type is known only after a
            // successful call.
            MDW_Result result = _duwController.GetModuleList(out _dspType, out modulesList, out moduleParamDiffListMap, out replaceModuleMap, out var moduleDeprecateList, out var moduleStubList);
            // On failure the method returns before touching any list or visibility, so the page
            // keeps whatever it showed before.
            if (result.Code != MDW_Result.ERROR_CODE.SUCCESS)
            {
                MessageBox.Show(result.Description, "Data Update Wizard", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // Kept for SetModuleSelectionToController, which passes the per-parameter diff and the
            // replacement pairs back to the controller.
            _diffModuleParamMap = moduleParamDiffListMap;
            _replaceModuleMap = replaceModuleMap;

            // Added/Deleted/Modified/Unmodified modules
            foreach (DIFF_TYPE modDiffType in _diffTypeToModulesListMap.Keys)
            {
                // Each list is cleared before refilling, so calling this method again does not
                // duplicate entries.
                _diffTypeToModulesListMap[modDiffType].Clear();
                // A diff type the controller omitted, or returned as null, just leaves its list
                // empty instead of throwing on the lookup.
                if (modulesList.ContainsKey(modDiffType) && modulesList[modDiffType] != null)
                {
                    foreach (IModuleDefinition modDef in modulesList[modDiffType])
                    {
                        ModuleInfoViewModel moduleInfoViewModel = new ModuleInfoViewModel(modDef);
                        Brush foregroundBrush = GetBrushBasedOnDiffType(modDiffType);
                        moduleInfoViewModel.ForegroundBrush = foregroundBrush;
                        // Modules that are added, deleted or the same colour all their parameters
                        // like the module. Only modified modules colour each parameter by its own
                        // diff type.
                        if (modDiffType != DIFF_TYPE.DIFFERENT)
                        {
                            foreach (ParamInfoViewModel param in moduleInfoViewModel.ParamsList)
                            {
                                param.ForegroundBrush = foregroundBrush;
                            }
                        }
                        else
                        {
                            if (moduleParamDiffListMap.ContainsKey(moduleInfoViewModel.ModuleId))
                            {
                                Dictionary<IParamDescription, DIFF_TYPE> paramDiffTypeMap = moduleParamDiffListMap[moduleInfoViewModel.ModuleId];
                                foreach (ParamInfoViewModel param in moduleInfoViewModel.ParamsList)
                                {
                                    // Matches by ParamId across the map's keys rather than by key
                                    // lookup. A parameter that is absent from the map is drawn as
                                    // SAME (black).
                                    IParamDescription paramDesc = paramDiffTypeMap.Keys.FirstOrDefault(item => item.ParamId == param.ParamId);
                                    if (paramDesc != null)
                                        param.ForegroundBrush = GetBrushBasedOnDiffType(paramDiffTypeMap[paramDesc]);
                                    else
                                        param.ForegroundBrush = GetBrushBasedOnDiffType(DIFF_TYPE.SAME);
                                }
                                // Parameters marked NOT_FOUND in the diff are appended as extra
                                // gray rows, so the modified module also shows what it loses.
                                SolidColorBrush deletedBrush =  GetBrushBasedOnDiffType(DIFF_TYPE.NOT_FOUND);
                                foreach (IParamDescription paramDesc in moduleParamDiffListMap[moduleInfoViewModel.ModuleId].Keys)
                                {
                                    if (moduleParamDiffListMap[moduleInfoViewModel.ModuleId][paramDesc] == DIFF_TYPE.NOT_FOUND)
                                    {
                                        moduleInfoViewModel.AddDeletedParamInfo(paramDesc.ParamName, paramDesc.ParamId, deletedBrush);
                                    }
                                }
                            }
                        }
                        // Right-click and double-click on any listed module route back to this
                        // page's handlers.
                        moduleInfoViewModel.OnModuleRightClicked += moduleInfoViewModel_OnModuleRightClicked;
                        moduleInfoViewModel.OnParamDoubleClicked += moduleInfoViewModel_OnParamDoubleClicked;
                        if (moduleInfoViewModel != null)
                        {
                            _diffTypeToModulesListMap[modDiffType].Add(moduleInfoViewModel);
                            //Adding some info in the introuctuction stage to saty that moduel might be deprecated
                            if (moduleDeprecateList.Contains(moduleInfoViewModel.ModuleId))
                            {
                                moduleInfoViewModel.AdditionalInfo = "This module will be deprecated in future";
                            }
                        }
                    }
                }
            }

            // Deleted Modules due to replacements
            foreach (IModuleDefinition delModDef in replaceModuleMap.Keys)
            {
                ModuleInfoViewModel moduleInfoViewModel = new ModuleInfoViewModel(delModDef);
                moduleInfoViewModel.ForegroundBrush = GetBrushBasedOnDiffType(DIFF_TYPE.NOT_FOUND);
                foreach (ParamInfoViewModel param in moduleInfoViewModel.ParamsList)
                {
                    param.ForegroundBrush = GetBrushBasedOnDiffType(DIFF_TYPE.NOT_FOUND);
                }
                // Selected and disabled, so the user cannot untick it, and the IsSelected filter
                // in SetModuleSelectionToController always sends it as a DELETE.
                moduleInfoViewModel.IsSelected = true;
                moduleInfoViewModel.IsEnabled = false;
                moduleInfoViewModel.AdditionalInfo = "This module is being replaced by " +
                                     replaceModuleMap[delModDef].ModuleName + "(" +
                                     replaceModuleMap[delModDef].ModuleId.ConvertIDUInt32ToStr() + ")";
                _diffTypeToModulesListMap[DIFF_TYPE.NOT_FOUND].Add(moduleInfoViewModel);

                // Updating Added Module list
                ModuleInfoViewModel addedModuleInfoViewModel = new ModuleInfoViewModel(replaceModuleMap[delModDef]);
                // Looks up the replacing module in the added list by ModuleId. A module that
                // replaces several others then keeps a single row.
                ModuleInfoViewModel alreadyAddedModuleInfoViewModel =
                    _diffTypeToModulesListMap[DIFF_TYPE.NEW].FirstOrDefault(x => x.ModuleId == addedModuleInfoViewModel.ModuleId);
                if (alreadyAddedModuleInfoViewModel != null)
                {
                    //The replacing module is already in the added module list so just update the additional Info
                    alreadyAddedModuleInfoViewModel.AdditionalInfo += ",\r\n" +
                                         delModDef.ModuleName + "(" + delModDef.ModuleId.ConvertIDUInt32ToStr() + ")";
                }
                else
                {
                    //Go ahead an add a new Moudle Info View Model in the AddModule List
                    addedModuleInfoViewModel.ForegroundBrush = GetBrushBasedOnDiffType(DIFF_TYPE.NEW);
                    foreach (ParamInfoViewModel param in addedModuleInfoViewModel.ParamsList)
                    {
                        param.ForegroundBrush = GetBrushBasedOnDiffType(DIFF_TYPE.NEW);
                    }
                    // Forced on and locked like the deleted counterpart, so the replacing module
                    // is always sent as an ADD.
                    addedModuleInfoViewModel.IsSelected = true;
                    addedModuleInfoViewModel.IsEnabled = false;
                    addedModuleInfoViewModel.AdditionalInfo = "This module is being added in place of " +
                                               delModDef.ModuleName + "(" + delModDef.ModuleId.ConvertIDUInt32ToStr() + ")";
                    _diffTypeToModulesListMap[DIFF_TYPE.NEW].Add(addedModuleInfoViewModel);
                }
            }

            //Stub definition in AVS is already present in modified list crossout all such files
            for (int i = _diffTypeToModulesListMap[DIFF_TYPE.DIFFERENT].Count - 1; i >= 0; i--)
            {
                ModuleInfoViewModel moduleInfoViewModel = _diffTypeToModulesListMap[DIFF_TYPE.DIFFERENT][i];
                if (moduleStubList.Contains(moduleInfoViewModel.ModuleId))
                {
                    // Only the module brush turns gray here. Its parameters keep the per-parameter
                    // colours set for the modified list.
                    moduleInfoViewModel.ForegroundBrush = GetBrushBasedOnDiffType(DIFF_TYPE.NOT_FOUND);
                    moduleInfoViewModel.IsSelected = true;
                    moduleInfoViewModel.IsEnabled = false;
                    moduleInfoViewModel.AdditionalInfo = "This module has been stubbed and will be removed";

                    // The same instance moves from the modified list to the deleted list, locked
                    // in the selected state, so it is sent as a DELETE and not an UPDATE.
                    _diffTypeToModulesListMap[DIFF_TYPE.NOT_FOUND].Add(moduleInfoViewModel);
                    _diffTypeToModulesListMap[DIFF_TYPE.DIFFERENT].Remove(moduleInfoViewModel);
                }
            }


            // Runs after the replacement and stub moves, so the counts include them. Example: if
            // every modified module was a stub, the modified section collapses and the deleted
            // section becomes visible.
            foreach (DIFF_TYPE modDiffType in _diffTypeToModulesListMap.Keys)
            {
                //Setting Visibility flags
                Visibility visibility = (_diffTypeToModulesListMap[modDiffType].Count > 0) ?
                    Visibility.Visible : Visibility.Collapsed;
                switch (modDiffType)
                {
                    case DIFF_TYPE.NEW:
                        AddedModulesVisibility = visibility;
                        break;
                    case DIFF_TYPE.NOT_FOUND:
                        DeletedModulesVisibility = visibility;
                        break;
                    case DIFF_TYPE.DIFFERENT:
                        ModifiedModulesVisibility = visibility;
                        break;
                    case DIFF_TYPE.SAME:
                        UnmodifiedModulesVisibility = visibility;
                        break;
                }
            }
        }

        /// <summary>
        /// Modules the info view model_ on module right clicked.
        /// </summary>
        /// <param name="module">The module.</param>
        void moduleInfoViewModel_OnModuleRightClicked(ModuleInfoViewModel module)
        {
            // Checks the controller's current DSP type rather than _dspType. For any other type a
            // right-click does nothing.
            if (_duwController.DspType == DSP_TYPE.ADSP)
            {
                // A fresh one-item menu is built on each click and opened at once; its Tag carries
                // the module to the click handler.
                ContextMenu contextMenu = new ContextMenu();
                MenuItem menuItem = new MenuItem();
                menuItem.Header = "Show topologies supporting module";
                menuItem.Tag = module;
                menuItem.Click += showTopologiesMenuItem_Click;
                contextMenu.Items.Add(menuItem);
                module.ContextMenu = contextMenu;
                module.ContextMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// Shows the topologies menu item_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void showTopologiesMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (sender is MenuItem)
            {
                MenuItem item = (MenuItem)sender;
                // The Tag was set to the module in moduleInfoViewModel_OnModuleRightClicked, so
                // this cast matches what that handler stored.
                ModuleInfoViewModel moduleInfoViewModel = (ModuleInfoViewModel)item.Tag;
                Dictionary<uint, string> topNameMap;
                _duwController.GetADSPTopologiesList(moduleInfoViewModel.ModuleId, out topNameMap);
                FlowDocument summaryDoc = new FlowDocument();
                // An empty map produces a single "not used in any topology" line instead of a
                // header and a list.
                if (topNameMap.Count > 0)
                {
                    Paragraph headerPara = new Paragraph();
                    headerPara.Inlines.Add(new Run(String.Format("{0} is used in:",
                        moduleInfoViewModel.ModuleName)));
                    summaryDoc.Blocks.Add(headerPara);
                    PrintTopologiesInReadableFormat(topNameMap, ref summaryDoc);
                }
                else
                {
                    Paragraph noRecordPara = new Paragraph();
                    noRecordPara.Inlines.Add(new Run(String.Format("{0} is not used in any topology!",
                        moduleInfoViewModel.ModuleName)));
                    summaryDoc.Blocks.Add(noRecordPara);
                }

                SummaryWindow summaryWindow = new SummaryWindow();
                summaryWindow.SetSummary(summaryDoc);
                // Owning the dialog by the wizard's window keeps it on top of the wizard while
                // ShowDialog blocks.
                summaryWindow.Owner = Window.GetWindow(_wizardControl);
                summaryWindow.ShowDialog();
            }
        }

        /// <summary>
        /// Sets the module selection to controller.
        /// </summary>
        /// <param name="summaryResult">The summary result.</param>
        /// <returns></returns>
        public MDW_Result SetModuleSelectionToController(out Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> summaryResult)
        {
            // Taking Tick marked list from datagrids
            Dictionary<ACTION_TYPE, IList<IModuleDefinition>> modDefs = new Dictionary<ACTION_TYPE, IList<IModuleDefinition>>();
            // Only ticked rows are sent. The unmodified list is never read, so SAME modules
            // produce no action.
            modDefs.Add(ACTION_TYPE.ADD, new List<IModuleDefinition>(
                _diffTypeToModulesListMap[DIFF_TYPE.NEW].Where(item => (item.IsSelected == true)).
                Select(item => item.ModuleDefinition)));
            modDefs.Add(ACTION_TYPE.DELETE, new List<IModuleDefinition>(
                _diffTypeToModulesListMap[DIFF_TYPE.NOT_FOUND].Where(item => (item.IsSelected == true)).
                Select(item => item.ModuleDefinition)));
            modDefs.Add(ACTION_TYPE.UPDATE, new List<IModuleDefinition>(
                _diffTypeToModulesListMap[DIFF_TYPE.DIFFERENT].Where(item => (item.IsSelected == true)).
                Select(item => item.ModuleDefinition)));

            summaryResult = null;

            Dictionary<uint, uint> replaceModuleMap = null;
            // _replaceModuleMap stays null until InitializeViewModel succeeds; the controller then
            // receives null instead of an empty map.
            if (_replaceModuleMap != null)
            {
                replaceModuleMap = new Dictionary<uint, uint>();
                foreach (var replaceModPair in _replaceModuleMap.Keys)
                {
                    // Reduces the definition pairs to old ID → new ID. Two replaced modules
                    // sharing an ID would make Add throw ArgumentException.
                    replaceModuleMap.Add(replaceModPair.ModuleId, _replaceModuleMap[replaceModPair].ModuleId);
                }
            }

            // Sends the overwrite IDs collected by the last ValidateModuleOverwrite call and the
            // per-parameter diff saved by InitializeViewModel.
            MDW_Result res = _duwController.SetModuleList(modDefs, replaceModuleMap, _overWriteModuleList, _diffModuleParamMap, out summaryResult);

            // Notifications are raised only when the controller returns a summary. Because of this
            // outer check, delete notifications also need an OnModuleDefinitionUpdated subscriber.
            if (OnModuleDefinitionUpdated != null && summaryResult != null)
            {
                foreach(ACTION_TYPE action in summaryResult.Keys)
                {
                    if (action == ACTION_TYPE.UPDATE)
                    {
                        if (OnModuleDefinitionUpdated != null)
                        {
                            foreach (IModuleDefinition modDef in summaryResult[action].Keys)
                            {
                                // Only entries the controller marked true raise an event. Each
                                // event carries the DSP type captured in InitializeViewModel.
                                if (summaryResult[action][modDef])
                                    this.OnModuleDefinitionUpdated(_dspType, modDef.ModuleId);
                            }
                        }
                    }
                    if (action == ACTION_TYPE.DELETE)
                    {
                        if (OnModuleDefinitionDeleted != null)
                        {
                            foreach (IModuleDefinition modDef in summaryResult[action].Keys)
                            {
                                if (summaryResult[action][modDef])
                                    this.OnModuleDefinitionDeleted(_dspType, modDef.ModuleId);
                            }
                        }
                    }
                }
            }

            // The controller's result is returned as is, whether or not any events were raised.
            return res;
        }

        /// <summary>
        /// Modules the info view model_ on param double clicked.
        /// </summary>
        /// <param name="moduleId">The module id.</param>
        /// <param name="paramId">The param id.</param>
        void moduleInfoViewModel_OnParamDoubleClicked(uint moduleId, uint paramId)
        {
            // Creating Compare View
            Control compareView;
            // The controller builds the comparison control. A failure is reported against the
            // wizard window and nothing else opens.
            MDW_Result res =
                _duwController.GetParamDataCompareControl(moduleId, paramId, out compareView);

            if (res.Code != MDW_Result.ERROR_CODE.SUCCESS)
            {
                MessageBox.Show(Window.GetWindow(_wizardControl), "Unable to create a Compare View due to error = " + res.Description, "Module Update Wizard", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }


            ModuleInfoViewModel moduleInfoViewModel = null;
            // Fallback title used when no listed module holds this parameter ID.
            string paramName = "PID_" + paramId.ConvertIDUInt32ToStr();
            // Searches the lists in map order. A list where the module is found but lacks the
            // parameter does not stop the search, so the next list is tried.
            foreach (var diffType in _diffTypeToModulesListMap.Keys)
            {
                var modules = _diffTypeToModulesListMap[diffType];
                moduleInfoViewModel = modules.FirstOrDefault(item => item.ModuleId == moduleId);
                if (moduleInfoViewModel != null)
                {
                    var paramsList = moduleInfoViewModel.ParamsList;
                    ParamInfoViewModel paramInfoViewModel = paramsList.FirstOrDefault(item => item.ParamId == paramId);
                    if (paramInfoViewModel != null)
                    {
                        paramName = paramInfoViewModel.ParamName;
                        break;
                    }
                }
            }

            DefaultDataDependenciesView ddView = new DefaultDataDependenciesView();

            // The view's AddDependencyColumns is passed in so the view model can shape the view's
            // columns.
            DefaultDataDependenciesViewModel ddController = new DefaultDataDependenciesViewModel(_duwController, paramId, moduleId, compareView, ddView.AddDependencyColumns);
            ddView.DataContext = ddController;
            DesignerWindow designerWindow = new DesignerWindow(paramName, null);

            // Update requests flow from the view to its view model and then to the designer
            // window's RefreshControl.
            ddView.OnControlUpdateRequested += ddController.OnControlUpdateRequested_UpdateGenericTreeView;
            ddController.OnControlUpdateRequested += designerWindow.RefreshControl;

            // Docked on top so the dependencies view sits above the comparison control in the
            // window.
            DockPanel.SetDock(ddView, Dock.Top);
            designerWindow.AddUserControl(ddView);
            designerWindow.AddUserControl(compareView);
            // The dependencies section is hidden when the view model reports none, leaving only
            // the comparison control.
            if (ddController.NoDependenciesExist)
            {
                ddView.Visibility = Visibility.Collapsed;
            }
            else
            {
                ddView.Visibility = Visibility.Visible;
            }
            designerWindow.Owner = Window.GetWindow(_wizardControl);
            designerWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            designerWindow.ShowDialog();
            // Runs after the modal window closes. The handlers are detached in the reverse of the
            // order they were attached, and the view is disposed.
            ddView.OnControlUpdateRequested -= ddController.OnControlUpdateRequested_UpdateGenericTreeView;
            ddController.OnControlUpdateRequested -= designerWindow.RefreshControl;

            ddView.Dispose();
        }


        /// <summary>
        /// Gets the brush based on diff type.
        /// </summary>
        /// <param name="diffType">Type of the diff.</param>
        /// <returns></returns>
        private static SolidColorBrush GetBrushBasedOnDiffType(DIFF_TYPE diffType)
        {
            // Colour scheme shared by modules and parameters: modified red, added blue, missing
            // gray, same black.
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
            // Any other DIFF_TYPE value falls back to black, the same as SAME.
            return Brushes.Black;
        }

        /// <summary>
        /// Expects text that is already lowercase. Only module visibility and expansion change;
        /// parameter rows are not hidden individually.
        /// </summary>
        internal void FilterData(string searchTextValLowerCase)
        {
            List<ObservableCollection<ModuleInfoViewModel>> allModulesList = new List<ObservableCollection<ModuleInfoViewModel>>();
            allModulesList.Add(AddedModulesList);
            allModulesList.Add(DeletedModulesList);
            allModulesList.Add(ModifiedModulesList);
            allModulesList.Add(UnmodifiedModulesList);

            foreach (var modulesList in allModulesList)
            {
                foreach (var module in modulesList)
                {
                    // Every module is collapsed first, so only modules matched through a parameter
                    // end up expanded.
                    module.IsExpanded = false;
                    bool isAtLeastOneParamVisibleIfExists = false;
                    foreach (var param in module.ParamsList)
                    {
                        // IDs are matched as 8-digit hex. Example: ParamId 0x1A2B becomes
                        // "00001A2B", then "00001a2b", which matches the search "1a2b".
                        if (param.ParamName.ToLower().Contains(searchTextValLowerCase) || param.ParamId.ToString("X8").ToLower().Contains(searchTextValLowerCase))
                        {
                            isAtLeastOneParamVisibleIfExists = true;
                        }
                    }

                    if (isAtLeastOneParamVisibleIfExists)
                    {
                        // An empty search matches every parameter through Contains(""). Such
                        // modules stay visible but collapsed instead of all expanding.
                        if (searchTextValLowerCase != "")
                        {
                            module.IsExpanded = true;
                        }
                        module.IsVisible = true;
                    }
                    else if (module.ModuleName.ToLower().Contains(searchTextValLowerCase) ||
                            module.ModuleId.ToString("X8").ToLower().Contains(searchTextValLowerCase))
                    {
                        module.IsVisible = true;
                    }
                    else
                    {
                        module.IsVisible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Validates the module delete.
        /// </summary>
        /// <param name="required">if set to <c>true</c> [required].</param>
        /// <param name="validationText">The validation text.</param>
        /// <param name="headerText">The header text.</param>
        /// <param name="questionText">The question text.</param>
        internal void ValidateModuleDelete(out bool required, out FlowDocument validationText, out string headerText, out string questionText)
        {
            // Outputs start empty with required false, so the non-ADSP path and the no-topology
            // path both report nothing to confirm.
            required = false;
            headerText = "";
            questionText = "";
            validationText = new FlowDocument();
            if (_duwController.DspType == DSP_TYPE.ADSP)
            {
                // Includes every ticked deleted module, including the locked replacement and stub
                // entries.
                List<IModuleDefinition> deletedModModDefs = new List<IModuleDefinition>(
                    _diffTypeToModulesListMap[DIFF_TYPE.NOT_FOUND].Where(item => (item.IsSelected == true)).
                    Select(item => item.ModuleDefinition));
                if (deletedModModDefs.Count > 0)
                {
                    foreach (IModuleDefinition modDef in deletedModModDefs)
                    {
                        Dictionary<uint, string> topNameMap;
                        _duwController.GetADSPTopologiesList(modDef.ModuleId, out topNameMap);
                        // Each module found in a topology adds its own header and topology list.
                        // required becomes true if any single module is used in one.
                        if (topNameMap.Count > 0)
                        {
                            required = true;
                            Paragraph headerPara = new Paragraph();
                            headerPara.Inlines.Add(new Run(String.Format("{0} used in:",
                                modDef.ModuleName)));
                            validationText.Blocks.Add(headerPara);

                            // The same header and question are set for every hit, so one
                            // confirmation covers all listed modules.
                            headerText = "Following modules are part of topologies listed below.";
                            questionText = "Would you like to update the topology definitions?";
                            PrintTopologiesInReadableFormat(topNameMap, ref validationText);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Validates the module overwrite.
        /// </summary>
        /// <param name="required">if set to <c>true</c> [required].</param>
        /// <param name="validationText">The validation text.</param>
        /// <param name="headerText">The header text.</param>
        /// <param name="questionText">The question text.</param>
        internal void ValidateModuleOverwrite(out bool required, out FlowDocument validationText, out string headerText, out string questionText)
        {
            required = false;
            headerText = "";
            questionText = "";
            validationText = new FlowDocument();

            // Cleared on every call, so only modules flagged by the latest validation are sent for
            // overwrite.
            _overWriteModuleList.Clear();

            var selectedModDefs = _diffTypeToModulesListMap[DIFF_TYPE.DIFFERENT].Where(item => (item.IsSelected == true)).
                                                              Select(item => item.ModuleDefinition);

            // The controller's session definitions are compared against the definitions of the
            // selected modified modules.
            IList<IModuleDefinition> modifiedModulesSessionList = _duwController.SessionModuleDefinitions;

            // With no session list the user gets an error. The method returns with required false
            // and an empty overwrite list.
            if (modifiedModulesSessionList == null)
            {
                MessageBox.Show("Error getting modules from session!", "Data Update Wizard", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // A System.Windows.Documents List that collects one entry per conflicting module.
            List docList = new List();


            foreach (IModuleDefinition modDef in selectedModDefs)
            {
                // Modules or parameters that exist on only one side are skipped. Only parameters
                // with the same ID on both sides are compared.
                IModuleDefinition modDefSessionList = modifiedModulesSessionList.FirstOrDefault(x => x.ModuleId == modDef.ModuleId);
                if (modDefSessionList != null)
                {
                    foreach (IParamDefinition paramDef in modDef.ParamDefinitions)
                    {
                        IParamDefinition paramDefSession = modDefSessionList.ParamDefinitions.FirstOrDefault(x => x.ParamId == paramDef.ParamId);
                        // The first differing parameter flags the module; the break below keeps
                        // each module listed and recorded only once.
                        if (paramDefSession != null && paramDefSession.CompareElementTypes(paramDef) != DIFF_CODE.SAME)
                        {
                            required = true;
                            headerText = "Following module definitions have conflicting definitions compared to ACDB file definitions.";
                            questionText = "Would you like to overwrite the calibration data with default data using the AVS file definition?";
                            _overWriteModuleList.Add(modDef.ModuleId);
                            Paragraph modulePara = new Paragraph();
                            // Formats as name plus 8-digit uppercase hex. Example: ID 16 gives
                            // "[0x00000010]".
                            modulePara.Inlines.Add(new Run(string.Format("{0} [0x{1:X8}]",
                                modDef.ModuleName, modDef.ModuleId)));
                            docList.ListItems.Add(new ListItem(modulePara));
                            break;
                        }
                    }
                }
            }

            // The list is attached only when it has entries, so with no conflicts the document
            // stays empty.
            if (docList.ListItems.Count > 0)
                validationText.Blocks.Add(docList);
        }


        /// <summary>
        /// Prints the topologies in readable format.
        /// </summary>
        /// <param name="topNameMap">The top name map.</param>
        /// <param name="validationText">The validation text.</param>
        private void PrintTopologiesInReadableFormat(Dictionary<uint, string> topNameMap, ref FlowDocument validationText)
        {
            // Appends one bullet per topology, "name [0xXXXXXXXX]", in the dictionary's
            // enumeration order.
            List list = new List();
            Paragraph listItemPara;

            foreach (uint topId in topNameMap.Keys)
            {
                listItemPara = new Paragraph();
                listItemPara.Inlines.Add(new Run(string.Format("{0} [0x{1:X8}]",
                    topNameMap[topId], topId)));
                list.ListItems.Add(new ListItem(listItemPara));
            }

            // Appended after whatever header the caller already added, so each header is followed
            // by its own list.
            validationText.Blocks.Add(list);
        }

        #endregion

        #region member variables

        /// <summary>
        /// Source of module diffs, topology lookups, compare controls and the final module update.
        /// </summary>
        private IMDW_ControllerHost _duwController;
        /// <summary>
        /// Used only to find the owning window for dialogs and message boxes.
        /// </summary>
        private DependencyObject _wizardControl;
        /// <summary>
        /// Set by InitializeViewModel and passed in the update and delete notifications.
        /// </summary>
        private DSP_TYPE _dspType;
        /// <summary>
        /// DIFF_TYPE → bound collection. The same four instances are exposed by the list properties
        /// below.
        /// </summary>
        private Dictionary<DIFF_TYPE, ObservableCollection<ModuleInfoViewModel>> _diffTypeToModulesListMap;
        /// <summary>
        /// Module ID → per-parameter diff types, taken from the controller and handed back
        /// unchanged in SetModuleSelectionToController.
        /// </summary>
        private Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> _diffModuleParamMap;
        /// <summary>
        /// Removed module → replacing module, kept from the last successful InitializeViewModel.
        /// </summary>
        private Dictionary<IModuleDefinition, IModuleDefinition> _replaceModuleMap;
        private List<uint> _overWriteModuleList;

        /// <summary>
        /// Backs AddedModulesList; the DIFF_TYPE.NEW entry in the map points at this same
        /// collection.
        /// </summary>
        private ObservableCollection<ModuleInfoViewModel> _addedModulesList;
        /// <summary>
        /// Gets the added modules list.
        /// </summary>
        /// <value>The added modules list.</value>
        public ObservableCollection<ModuleInfoViewModel> AddedModulesList
        {
            // The instance never changes, so no property change is raised; item changes reach the
            // view through ObservableCollection.
            get { return _addedModulesList; }
        }

        private Visibility _addedModulesVisibility;
        /// <summary>
        /// Gets the added modules Visibility.
        /// </summary>
        /// <value>The added modules Visibility.</value>
        public Visibility AddedModulesVisibility
        {
            get { return _addedModulesVisibility; }
            // Set only by InitializeViewModel; raising the change lets the view collapse or show
            // the section.
            private set
            {
                _addedModulesVisibility = value;
                RaisePropertyChanged("AddedModulesVisibility");
            }

        }

        /// <summary>
        /// Backs DeletedModulesList. It also receives replaced and stubbed modules, not only
        /// NOT_FOUND ones.
        /// </summary>
        private ObservableCollection<ModuleInfoViewModel> _deletedModulesList;
        /// <summary>
        /// Gets the deleted modules list.
        /// </summary>
        /// <value>The deleted modules list.</value>
        public ObservableCollection<ModuleInfoViewModel> DeletedModulesList
        {
            get { return _deletedModulesList; }
        }

        private Visibility _deletedModulesVisibility;
        /// <summary>
        /// Gets the Deleted modules Visibility.
        /// </summary>
        /// <value>The Deleted modules Visibility.</value>
        public Visibility DeletedModulesVisibility
        {
            get { return _deletedModulesVisibility; }
            // Visible when the deleted list is non-empty after the replacement and stub moves.
            private set
            {
                _deletedModulesVisibility = value;
                RaisePropertyChanged("DeletedModulesVisibility");
            }

        }

        /// <summary>
        /// Backs ModifiedModulesList. Stubbed modules are moved out of it during initialization.
        /// </summary>
        private ObservableCollection<ModuleInfoViewModel> _modifiedModulesList;
        /// <summary>
        /// Gets the modified modules list.
        /// </summary>
        /// <value>The modified modules list.</value>
        public ObservableCollection<ModuleInfoViewModel> ModifiedModulesList
        {
            get { return _modifiedModulesList; }
        }

        private Visibility _modifiedModulesVisibility;
        /// <summary>
        /// Gets the Mofified modules Visibility.
        /// </summary>
        /// <value>The Modified modules Visibility.</value>
        public Visibility ModifiedModulesVisibility
        {
            get { return _modifiedModulesVisibility; }
            // Collapsed when every modified module was moved out as a stub.
            private set
            {
                _modifiedModulesVisibility = value;
                RaisePropertyChanged("ModifiedModulesVisibility");
            }

        }

        /// <summary>
        /// Backs UnmodifiedModulesList. These rows are displayed but never sent as an action.
        /// </summary>
        private ObservableCollection<ModuleInfoViewModel> _unmodifiedModulesList;
        /// <summary>
        /// Gets the unmodified modules list.
        /// </summary>
        /// <value>The unmodified modules list.</value>
        public ObservableCollection<ModuleInfoViewModel> UnmodifiedModulesList
        {
            get { return _unmodifiedModulesList; }
        }

        private Visibility _unmodifiedModulesVisibility;
        /// <summary>
        /// Gets the Umomofified modules Visibility.
        /// </summary>
        /// <value>The Unmodified modules Visibility.</value>
        public Visibility UnmodifiedModulesVisibility
        {
            get { return _unmodifiedModulesVisibility; }
            // Raised like the other visibility setters so the section follows its list's count.
            private set
            {
                _unmodifiedModulesVisibility = value;
                RaisePropertyChanged("UnmodifiedModulesVisibility");
            }

        }

        #endregion

        #region Module Definition Updated Event notification
        /// <summary>
        /// Module Definition Updated Event
        /// </summary>
        public event OnModuleDefinitionUpdatedDelegate OnModuleDefinitionUpdated;

        /// <summary>
        /// Module Definition Deleted Event
        /// </summary>
        public event OnModuleDefinitionUpdatedDelegate OnModuleDefinitionDeleted;

        #endregion
    }
}
