/*
 * Builds a list of selectable modules from the global-category entries of a file-to-designer-data
 * map, and sends the selected module ids back to the host when the save command runs. The
 * constructor stores the designer, the editability flag and the host, creates the empty list and
 * the command, and then fills the list, so the list is populated before any save can run. Saving
 * reads the current selection from that same list and reports a failure through the designer's
 * warning message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using System.Windows.Input;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using obviro.mm.avt.ObteRa.Designers.DeviceDesigners.WHSDeviceDesignerNS.View;

namespace obviro.mm.avt.ObteRa.Designers.DeviceDesigners.WHSDeviceDesignerNS.ViewModel
{
    class WHSContentDesignerViewModel
    {
        /// <summary>
        /// Set once in the constructor and exposed read-only through IsModuleAssociationEditable.
        /// </summary>
        private bool _areDevicesEditable;
        private IWHSDeviceDesignerHost _deviceDesignerHost;
        private WHSContentDesigner _contentDesigner;

        private ICommand _saveChangesCommand;
        public ICommand SaveChangesCommand
        {
            get
            {
                return _saveChangesCommand;
            }
        }

        #region properties about the view
        public bool IsModuleAssociationEditable
        {
            get
            {
                return _areDevicesEditable;
            }
        }
        #endregion


        #region properties about the control types

        private ObservableCollection<ModuleInfoViewModel> _moduleInfoViewModelsList;
        public ObservableCollection<ModuleInfoViewModel> ModuleInfoViewModelsList
        {
            get
            {
                return _moduleInfoViewModelsList;
            }
        }
        #endregion

        #region constructor
        public WHSContentDesignerViewModel(WHSContentDesigner whsContentDesigner, bool areDevicesEditable, IWHSDeviceDesignerHost deviceDesignerHost, IDictionary<IACDBFileInfo, WHSDeviceDesignerData> acdbFileToDeviceDesignerDataMap)
        {
            _contentDesigner = whsContentDesigner;
            _areDevicesEditable = areDevicesEditable;
            _deviceDesignerHost = deviceDesignerHost;

            // The list must exist before InitializeViewModel runs, because that method only adds
            // to it.
            _moduleInfoViewModelsList = new ObservableCollection<ModuleInfoViewModel>();
            _saveChangesCommand = new RelayCommand(new Action<object>(SaveChangesExecutor));
            InitializeViewModel(acdbFileToDeviceDesignerDataMap);
        }

        void SaveChangesExecutor(object obj)
        {
            // Ids are taken in list order, which is the insertion order from InitializeViewModel;
            // for example, if modules 3 and 7 are checked, the host receives [3, 7].
            IList<uint> selectedModuleIdList = new List<uint>(_moduleInfoViewModelsList.Where(item => item.IsSelected == true).Select(item => item.ModuleNameIdViewModel.Id));
            string errorString;
            // Only a false result is handled: the host's error text is shown as a warning, and
            // success produces no message.
            if (!_deviceDesignerHost.SetModulesPresentInGlobalTable(selectedModuleIdList, out errorString))
            {
                _contentDesigner.ShowWarningMessage("Unable to Update Module Configuration in Global Table due to the error = "+errorString);
            }
        }

        private void InitializeViewModel(IDictionary<IACDBFileInfo, WHSDeviceDesignerData> acdbFileToDeviceDesignerDataMap)
        {
            foreach (IACDBFileInfo acdbFileInfo in acdbFileToDeviceDesignerDataMap.Keys)
            {
                // Files of any other category are skipped; if several files are global, their
                // modules are all appended and duplicates are not removed.
                if (acdbFileInfo.FileType == FILE_CATEGORY.GLOBAL)
                {
                    IList<uint> modulesPresentInGlobalTable = acdbFileToDeviceDesignerDataMap[acdbFileInfo].ModulesPresentInGlobalTable;
                    foreach (var availableModule in acdbFileToDeviceDesignerDataMap[acdbFileInfo].AvailableModulesList)
                    {
                        // The module type is passed as its lower-cased string form.
                        ModuleInfoViewModel moduleInfoViewModel = new ModuleInfoViewModel(availableModule.ModuleName, availableModule.ModuleId,availableModule.ModuleType.ToString().ToLower());
                        moduleInfoViewModel.IsVisible = true;

                        // Selection is set only for modules already in the global table; other
                        // modules keep ModuleInfoViewModel's default selection state.
                        if (modulesPresentInGlobalTable.Contains(availableModule.ModuleId))
                        {
                            moduleInfoViewModel.IsSelected = true;
                        }
                        _moduleInfoViewModelsList.Add(moduleInfoViewModel);
                    }

                }
            }
        }
        #endregion
    }
}
