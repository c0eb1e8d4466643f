/*
 * Shows two module lists, all available modules and the modules in the global table, and moves
 * entries between them. InitializeData must run first: it builds one ModuleListViewModel per list
 * and hands each to its ModuleListControl, and the button-state properties and handlers
 * dereference those view models. Add and remove move the same ModuleViewModel instance from one
 * observable collection to the other. GetGlobalTblModules turns the global list back into
 * definitions by looking up each id in the two stored input lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using obviro.mm.avt.ObteRa.Designers.DeviceDesigners.GlobalTableConfiguration.ViewModels;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace obviro.mm.avt.ObteRa.Designers.DeviceDesigners
{
    /// <summary>
    /// Interaction logic for GlobalTableConfigurationControl.xaml
    /// </summary>
    public partial class GlobalTableConfigurationControl : UserControl
    {
        /// <summary>
        /// Backs allModuleListCtrl, the source list for adding.
        /// </summary>
        private ModuleListViewModel viewModel;
        /// <summary>
        /// Backs glblModuleListCtrl, the global-table list.
        /// </summary>
        private ModuleListViewModel glbldataViewModel;
        /// <summary>
        /// The input lists are kept so GetGlobalTblModules can map view models back to their
        /// definitions.
        /// </summary>
        private List<IModuleDefinition> allModuleList;
        private List<IModuleDefinition> glblTblmoduleList;

        public GlobalTableConfigurationControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reading this property before InitializeData throws NullReferenceException, because
        /// viewModel is still null.
        /// </summary>
        public bool AddButtonEnabled
        {
            get
            {
                if (viewModel.SelectedModuleViewModel != null)
                    return true;

                return false;
            }
        }

        public bool RemoveButtonEnabled
        {
            get
            {
                if (glbldataViewModel.SelectedModuleViewModel != null)
                    return true;

                return false;
            }
        }

        #region Internal methods

        /// <summary>
        /// The all-modules list is shown as given, so entries that are also in the global table are
        /// not filtered out here.
        /// </summary>
        internal void InitializeData(List<IModuleDefinition> moduleList, List<IModuleDefinition> glblTblmoduleList)
        {
            allModuleList = moduleList;
            this.glblTblmoduleList = glblTblmoduleList;            

            viewModel = new ModuleListViewModel(allModuleList);            
            allModuleListCtrl.InitializeData(viewModel);

            glbldataViewModel = new ModuleListViewModel(this.glblTblmoduleList);
            glblModuleListCtrl.InitializeData(glbldataViewModel);

        }
        #endregion


        #region Private methods

        /// <summary>
        /// Add module from allModuleListCtrl to glblModuleListCtrl
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddModuleToGlobalTable(Object sender, RoutedEventArgs e)
        {
            ModuleViewModel extModuleViewModel = viewModel.SelectedModuleViewModel;
            if (extModuleViewModel != null)
            {                
                // The item is removed before it is added, so the same instance is never in both
                // collections at once.
                viewModel.ModuleViewModelsList.Remove(extModuleViewModel);
                glbldataViewModel.ModuleViewModelsList.Add(extModuleViewModel);
            }
        }

        /// <summary>
        /// Remove module from glblModuleListCtrl to allModuleListCtrl
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteModuelFromGlobalTable(Object sender, RoutedEventArgs e)
        {
            ModuleViewModel extModuleViewModel = glbldataViewModel.SelectedModuleViewModel;
            if (extModuleViewModel != null)
            {
                // This mirrors AddModuleToGlobalTable in the other direction.
                glbldataViewModel.ModuleViewModelsList.Remove(extModuleViewModel);
                viewModel.ModuleViewModelsList.Add(extModuleViewModel);
            }
        }

        /// <summary>
        /// The result follows the order of the global list. A module added from the all list
        /// resolves through allModuleList, while one that was only in the original global table
        /// falls through to glblTblmoduleList. Ids found in neither list are left out without any
        /// error.
        /// </summary>
        internal void GetGlobalTblModules(out List<IModuleDefinition> newGlblTblModulesList)
        {
            newGlblTblModulesList = new List<IModuleDefinition>();
            foreach (var currentModule in glbldataViewModel.ModuleViewModelsList)
            {
                // allModuleList may be null, because InitializeData accepts whatever list the
                // caller passes.
                var module = allModuleList != null ? allModuleList.Find(x => x.ModuleId == currentModule.ModuleId) : null;
                if(module == null)
                    module = glblTblmoduleList.Find(x => x.ModuleId == currentModule.ModuleId);

                if (module != null)
                    newGlblTblModulesList.Add(module);
            }
        }

        #endregion
    }
}
