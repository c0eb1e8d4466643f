/*
 * View model behind the module list. It holds the ModuleLoadingMetaInfoViewModel rows, the
 * selection and the add and delete commands. It also acts as the IWDSPModuleDataBase those rows
 * call back into when edited. Each change goes to IWDSPModuleManagerController first, and the list
 * changes only when the controller reports success; failures are shown in message boxes.
 * InitializeViewModel must run after construction to load rows from the controller. Records are
 * keyed by module type and module id, so a loading-type change is done as a delete followed by an
 * add.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

using obviro.mm.avt.Diagnostics.Logging;

using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.ObteRa.WDSP_ModuleManager
{
    internal class WDSPModuleManagerViewModel : INotifyPropertyChanged, IWDSPModuleDataBase
    {
        #region Variables

        /// <summary> Log TAG used for this class </summary>
        private const string LOG_TAG = "WDSP Module Manager";

        /// <summary> Module Manager Controller </summary>
        private IWDSPModuleManagerController _moduleManagerController;
        /// <summary> Owner Window of the Module Info Adder </summary>
        private Window _ownerWindow;

        /// <summary>
        /// Null means nothing is selected, which disables the delete command through
        /// IsAnyModuleSeleted.
        /// </summary>
        private ModuleLoadingMetaInfoViewModel _selectedModuleLoadingMetaInfo;
        /// <summary>
        /// Replaced as a whole in InitializeViewModel; otherwise rows are only added or removed
        /// after the controller call succeeds.
        /// </summary>
        private ObservableCollection<ModuleLoadingMetaInfoViewModel> _moduleLoadingMetaInfoViewModelsList;

        private ICommand _addCommand;
        private ICommand _deleteCommand;

        #endregion


        #region Properties

        public ModuleLoadingMetaInfoViewModel SelectedModuleLoadingMetaInfo
        {
            get
            {
                return _selectedModuleLoadingMetaInfo;
            }
            set
            {
                _selectedModuleLoadingMetaInfo = value;
                RaisePropertyChanged("SelectedModuleLoadingMetaInfo");
            }
        }

        public ObservableCollection<ModuleLoadingMetaInfoViewModel> ModuleLoadingMetaInfoViewModelsList
        {
            get
            {
                return _moduleLoadingMetaInfoViewModelsList;
            }
        }

        public ICommand AddCommand
        {
            get
            {
                return _addCommand;
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                return _deleteCommand;
            }
        }

        #endregion


        #region Events

        /// <summary> Implementation for the PropertyChangedEvent </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion


        #region Constructor

        /// <summary>
        /// Creates a new instance of WDSPModuleManagerViewModel
        /// </summary>
        public WDSPModuleManagerViewModel(Window ownerWindow, IWDSPModuleManagerController moduleManagerController)
        {
            _ownerWindow = ownerWindow;
            _moduleManagerController = moduleManagerController;
            // Empty until InitializeViewModel loads the entries, and stays empty if that fails.
            _moduleLoadingMetaInfoViewModelsList = new ObservableCollection<ModuleLoadingMetaInfoViewModel>();

            _addCommand = new RelayCommand(AddModuleInfo);
            // Delete can run only while a row is selected.
            _deleteCommand = new RelayCommand(DeleteModuleInfo, IsAnyModuleSeleted);
        }

        /// <summary>
        /// Replacing the collection raises a change notification, so a view bound before this runs
        /// picks up the new list. On controller failure the list is left as it was.
        /// </summary>
        public void InitializeViewModel()
        {
            IList<IWDSPDynamicModuleInfo> wdspDynamicModuleInfosList;
            string errorMessage;

            if (!_moduleManagerController.GetAllDynamicModuleInfo(out wdspDynamicModuleInfosList, out errorMessage))
            {
                MessageBox.Show(errorMessage, "Unable to Get All Module Information",
                                MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            _moduleLoadingMetaInfoViewModelsList = new ObservableCollection<ModuleLoadingMetaInfoViewModel>();
            RaisePropertyChanged("ModuleLoadingMetaInfoViewModelsList");

            foreach (IWDSPDynamicModuleInfo wdspDynamicModuleInfo in wdspDynamicModuleInfosList)
            {
                // Indexing the map throws KeyNotFoundException if a record lacks either key.
                MODULE_LOADING_TYPE moduleLoadingType = (MODULE_LOADING_TYPE)wdspDynamicModuleInfo.TableIndexToIdValueMap[TABLE_INDEX.MODULE_TYPE];
                uint moduleId = wdspDynamicModuleInfo.TableIndexToIdValueMap[TABLE_INDEX.MODULE];
                // Each row gets this object as its database, so edits made in the list come back
                // to ModifyModuleLoadingType and ModifyPayload.
                ModuleLoadingMetaInfoViewModel moduleLoadingMetaInfoViewModel = ModuleLoadingMetaInfoViewModel.ParseFromRawPayload(this,
                                                                                                moduleLoadingType, moduleId, wdspDynamicModuleInfo.Payload);
                _moduleLoadingMetaInfoViewModelsList.Add(moduleLoadingMetaInfoViewModel);
            }


            // Selects the first loaded row, or clears the selection when the controller returned
            // nothing, which keeps Delete disabled.
            if (_moduleLoadingMetaInfoViewModelsList.Count > 0)
            {
                SelectedModuleLoadingMetaInfo = _moduleLoadingMetaInfoViewModelsList[0];
            }
            else
            {
                SelectedModuleLoadingMetaInfo = null;
            }
        }

        #endregion


        #region Methods

        /// <summary> Invoked when the AddCommand is executed. load the WDSPModuleInfoAdder Window </summary>
        private void AddModuleInfo(object obj)
        {
            // A fresh dialog is created for each add, so it opens with its own defaults every
            // time.
            WDSPModuleInfoAdder moduleInfoAdder = new WDSPModuleInfoAdder();
            moduleInfoAdder.Owner = _ownerWindow;
            moduleInfoAdder.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // The handler is attached only while the modal dialog is open, because ShowDialog
            // blocks until the window closes.
            moduleInfoAdder.OnModuleInfoAdded += new EventHandler<ModuleInfoAddedEventArgs>(moduleInfoAdder_OnModuleInfoAdded);

            moduleInfoAdder.ShowDialog();

            // Removal with a new delegate instance still works, because delegates compare equal by
            // target and method.
            moduleInfoAdder.OnModuleInfoAdded -= new EventHandler<ModuleInfoAddedEventArgs>(moduleInfoAdder_OnModuleInfoAdded);
        }

        /// <summary> Event Handler for the OnModuleInfoAdded Event of WDSPModuleInfoAdder </summary>
        private void moduleInfoAdder_OnModuleInfoAdded(object sender, ModuleInfoAddedEventArgs e)
        {
            // Duplicates are detected by module id alone, whatever the loading type. Returning
            // with IsAdded false makes the dialog show ErrorMessage and stay open.
            if (_moduleLoadingMetaInfoViewModelsList.FirstOrDefault(item => item.ModuleId == e.ModuleId) != null)
            {
                e.ErrorMessage = "Module Loading Meta Info already present for module Id = " + ConverterUtils.ConvertIDUInt32ToStr(e.ModuleId);
                e.IsAdded = false;
                return;
            }

            Dictionary<TABLE_INDEX, uint> tableIndexToIdValueMap = new Dictionary<TABLE_INDEX, uint>()
            {
                { TABLE_INDEX.MODULE_TYPE, (uint)e.ModuleLoadingType },
                { TABLE_INDEX.MODULE, e.ModuleId}
            };

            // Built with the same static method a row uses, so the stored payload matches what the
            // row would later produce.
            byte[] rawPayload = ModuleLoadingMetaInfoViewModel.GetRawPayload(e.LoadingMetaInfo, e.LibraryFilePath);
            IWDSPDynamicModuleInfo wdspDynamicModuleInfo = new WDSPDynamicModuleInfo(tableIndexToIdValueMap, rawPayload);

            string errorMessage;
            // The row is added only after the controller accepts the record, keeping the list in
            // step with the controller.
            if (_moduleManagerController.AddDynamicModuleInfo(wdspDynamicModuleInfo, out errorMessage))
            {
                ModuleLoadingMetaInfoViewModel newModuleLoadingMetaInfoViewModel = new ModuleLoadingMetaInfoViewModel(this, e.ModuleId, e.ModuleLoadingType, e.LoadingMetaInfo, e.LibraryFilePath);
                _moduleLoadingMetaInfoViewModelsList.Add(newModuleLoadingMetaInfoViewModel);

                // Selecting the new row also enables the delete command.
                SelectedModuleLoadingMetaInfo = newModuleLoadingMetaInfoViewModel;

                e.IsAdded = true;
            }
            else
            {
                e.IsAdded = false;
                e.ErrorMessage = errorMessage;
            }
        }

        /// <summary> Invoked when the DeleteCommand is executed. Deletes the selected Module Info </summary>
        private void DeleteModuleInfo(object obj)
        {
            if (SelectedModuleLoadingMetaInfo != null)
            {
                // The record is rebuilt from the row's stored values so the controller can
                // identify which entry to remove.
                IWDSPDynamicModuleInfo dynamicModuleInfo = SelectedModuleLoadingMetaInfo.GetWDSPDynamicModuleInfo();

                string errorMessage;
                bool result = _moduleManagerController.DeleteDynamicModuleInfo(dynamicModuleInfo, out errorMessage);
                if (result)
                {
                    // Removed before the selection is cleared, because Remove reads the current
                    // selection.
                    _moduleLoadingMetaInfoViewModelsList.Remove(SelectedModuleLoadingMetaInfo);

                    SelectedModuleLoadingMetaInfo = null;

                    // Selection moves to the first remaining row, or stays null when the list is
                    // now empty.
                    if (_moduleLoadingMetaInfoViewModelsList.Count > 0)
                    {
                        SelectedModuleLoadingMetaInfo = _moduleLoadingMetaInfoViewModelsList[0];
                    }
                }
                else
                {
                    MessageBox.Show("Unable to delete the WDSP Module Meta Information due to the reason = " + errorMessage, LOG_TAG,
                                    MessageBoxButton.OK, MessageBoxImage.Error);
                }

            }
        }

        /// <summary> Determines whether the DeleteCommand can be executed or not </summary>
        private bool IsAnyModuleSeleted(object obj)
        {
            return (SelectedModuleLoadingMetaInfo != null);
        }

        #endregion


        #region IWDSPModuleManagerViewModelImpl

        /// <summary> Module Loading Type of the corresponding module is changed </summary>
        public bool ModifyModuleLoadingType(ModuleLoadingMetaInfoViewModel moduleInfoViewModel, MODULE_LOADING_TYPE newLoadingType)
        {
            // The row's stored type still holds the old value here, since the row assigns it only
            // after this returns true. An unchanged type returns true without any controller call.
            if (moduleInfoViewModel.ModuleLoadingType != newLoadingType)
            {
                string errorMessage;
                // The old record, built with the old type, is deleted first because type and id
                // together are the record's key.
                bool isSuccess = _moduleManagerController.DeleteDynamicModuleInfo(moduleInfoViewModel.GetWDSPDynamicModuleInfo(), out errorMessage);
                if (!isSuccess)
                {
                    MessageBox.Show("Unable to Delete the WDSP Module Meta Information due to the reason = " + errorMessage,
                                    LOG_TAG, MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }

                Dictionary<TABLE_INDEX, uint> tableIndexToIdValueMap = new Dictionary<TABLE_INDEX, uint>()
                {
                    { TABLE_INDEX.MODULE_TYPE, (uint)newLoadingType },
                    { TABLE_INDEX.MODULE, moduleInfoViewModel.ModuleId}
                };

                // The payload does not depend on the loading type, so the row's current payload is
                // reused under the new key.
                byte[] rawPayload = moduleInfoViewModel.GetRawPayload();
                IWDSPDynamicModuleInfo wdspDynamicModuleInfo = new WDSPDynamicModuleInfo(tableIndexToIdValueMap, rawPayload);

                isSuccess = _moduleManagerController.AddDynamicModuleInfo(wdspDynamicModuleInfo, out errorMessage);
                if (!isSuccess)
                {
                    MessageBox.Show("Unable to Add the WDSP Module Meta Information due to the reason = " + errorMessage,
                                    LOG_TAG, MessageBoxButton.OK, MessageBoxImage.Error);

                    // The delete already succeeded, so the row has no record left in the
                    // controller and is dropped from the list.
                    _moduleLoadingMetaInfoViewModelsList.Remove(moduleInfoViewModel);

                    if (_moduleLoadingMetaInfoViewModelsList.Count > 0)
                    {
                        SelectedModuleLoadingMetaInfo = _moduleLoadingMetaInfoViewModelsList[0];
                    }

                    return false;
                }

                // True lets the row store the new type and notify its view.
                return true;
            }

            return true;
        }

        /// <summary> One of the inernal members of the payload of the module has been changed, 
        /// even the library path is some other payload too </summary>
        public void ModifyPayload(ModuleLoadingMetaInfoViewModel moduleInfoViewModel)
        {
            string errorMessage;
            // The row already holds the new value, so the rebuilt record carries it under
            // unchanged keys. On failure only a message is shown and the row keeps the new value.
            bool isSuccess = _moduleManagerController.SetDynamicModuleInfo(moduleInfoViewModel.GetWDSPDynamicModuleInfo(), out errorMessage);
            if (!isSuccess)
            {
                MessageBox.Show("Unable to set the Data Modified due to the Error = " + errorMessage,
                                LOG_TAG, MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }
        #endregion
    }
}
