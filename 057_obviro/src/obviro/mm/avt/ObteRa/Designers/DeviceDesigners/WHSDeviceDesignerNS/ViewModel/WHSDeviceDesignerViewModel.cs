/*
 * Backs the WHS device designer editor. It keeps a list of devices, an editor panel and the module
 * and pairing choices for the device being edited. Construction takes the WHDB entry of the file
 * map and builds device view models, direction and channel lists and pair candidates from it.
 * Selecting a device fills the editor. Add clears the editor and Edit unlocks it; both set
 * `_isDeviceBeingAdded`, which Save and the direction filter read later. Save checks the fields
 * and then sends the device to the host. After that it sends the module associations and finally
 * the Tx/Rx pair module data, and mirrors pair links onto the other devices in memory.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using obviro.mm.avt.ObteRa.Designers.DeviceDesigners.WHSDeviceDesignerNS.View;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace obviro.mm.avt.ObteRa.Designers.DeviceDesigners.WHSDeviceDesignerNS.ViewModel
{
    #region WHSDeviceDesignerViewModel

    /// <summary>
    /// Each public setter below stores its field and then raises PropertyChanged with the
    /// property's name as a literal string. Renaming a property therefore means changing that
    /// string too, or bindings stop updating.
    /// </summary>
    internal class WHSDeviceDesignerViewModel : INotifyPropertyChanged
    {
        #region Private Properties

        #region Private Constants

        /// <summary>
        /// Tag used only for the information entry written when a device is deleted.
        /// </summary>
        private const string WHS_DEVICE_DESIGNER_LOG_TAG = "WHS Device Designer";

        #endregion

        #region General Properties

        private readonly ILogger _logger;
        /// <summary>
        /// Fixed at construction. Add, Edit and Delete are enabled only when it is true; Save and
        /// Discard have no such check.
        /// </summary>
        private bool _areDevicesEditable;
        /// <summary>
        /// Session-side target for add, edit, delete and association calls. Each call returns
        /// success as a bool and gives its error text through an out string.
        /// </summary>
        private IWHSDeviceDesignerHost _deviceDesignerHost;
        /// <summary>
        /// Used only to show warnings and the yes/no prompt; validation failures in Save go through
        /// it.
        /// </summary>
        private WHSDeviceDesigner _designerControl;
        /// <summary>
        /// Set true by Add and false by Edit, and changed nowhere else. Save reads it to choose
        /// AddDevice or EditDevice and to run the duplicate-id check. The direction filter reads it
        /// to decide whether to hide the device's own pair entry.
        /// </summary>
        private bool _isDeviceBeingAdded;
        /// <summary>
        /// Data of the WHDB map entry. It supplies the XML lists, stored associations and available
        /// modules.
        /// </summary>
        private WHSDeviceDesignerData _deviceDesignerData;

        #endregion

        #region ID-Name Data

        /// <summary>
        /// Children of this node and of the channel node each need "name" and "ID" attributes. Both
        /// nodes are also handed to every DevicePropertiesViewModel that is built.
        /// </summary>
        private XmlNode _deviceDirectionsListNode;
        private XmlNode _deviceChannelsListNode;

        #endregion

        #region Devices List Section

        private DevicePropertiesViewModel _selectedDevicePropertiesViewModel;
        /// <summary>
        /// Not readonly because InitializeViewModel creates it. Without a WHDB entry in the map it
        /// stays null.
        /// </summary>
        private ObservableCollection<DevicePropertiesViewModel> _devicePropertiesViewModelsList;

        #endregion

        #region Devices List Actions

        private readonly ICommand _addCommand;
        private readonly ICommand _editCommand;
        private readonly ICommand _deleteCommand;
        /// <summary>
        /// True from Add or Edit until a successful Save or a Discard.
        /// </summary>
        private bool _isDeviceEditingInProgress;
        private bool _isDefinitionEditorVisible;

        #endregion

        #region Device Definition Editor View Section

        #region General Edit Section

        /// <summary>
        /// Chooses whether DeviceIdStr is shown through ConvertIDUInt32ToStr (true) or as a plain
        /// decimal number (false).
        /// </summary>
        private bool _isHexModeSelected;
        private bool _isDeviceIdEditable;
        private string _deviceName;
        private string _deviceIdStr;

        #endregion

        #region Device Direction/Channel Config

        /// <summary>
        /// Both lists are filled once from the XML nodes during initialization and are never
        /// rebuilt.
        /// </summary>
        private readonly ObservableCollection<NameIdViewModel> _deviceDirectionsList;
        private readonly ObservableCollection<NameIdViewModel> _deviceChannelTypesList;
        private NameIdViewModel _selectedDeviceDirection;
        private NameIdViewModel _selectedDeviceChannelConfig;

        #endregion

        #region Module Info for the Device

        /// <summary>
        /// Modules for the device's own association. The second list is built from the same module
        /// definitions, and that one collection instance is passed to every DevicePairInfoViewModel
        /// constructor.
        /// </summary>
        private readonly ObservableCollection<ModuleInfoViewModel> _moduleInfoViewModelsList;
        private readonly ObservableCollection<ModuleInfoViewModel> _devicePairModuleInfoViewModelsList;

        #endregion

        #region Device Pair Info

        /// <summary>
        /// One pair candidate per device, in device-list order. Save and Delete keep it in step
        /// with the device list.
        /// </summary>
        private ObservableCollection<DevicePairInfoViewModel> _devicePairInfoViewModelsList;
        private DevicePairInfoViewModel _selectedDevicePairInfoViewModel;

        #endregion


        #region Devices Definition Editor View Save/Discard Section

        private readonly ICommand _saveCommand;
        private readonly ICommand _discardCommand;

        #endregion

        #endregion

        #endregion

        #region Internal Properties

        #region Device List Section

        #region Properties

        /// <summary>
        /// The field is stored before the editor refresh, so helpers that read this property
        /// already see the new value.
        /// </summary>
        public DevicePropertiesViewModel SelectedDevicePropertiesViewModel
        {
            get { return _selectedDevicePropertiesViewModel; }
            set
            {
                _selectedDevicePropertiesViewModel = value;
                SelectedDevicePropertiesViewModelChanged();
                RaisePropertyChanged("SelectedDevicePropertiesViewModel");
            }
        }

        #region Helpers

        /// <summary>
        /// A non-null selection shows the editor and reloads every field from the device. A null
        /// selection, as after Delete, only hides the editor.
        /// </summary>
        private void SelectedDevicePropertiesViewModelChanged()
        {
            if (_selectedDevicePropertiesViewModel != null)
            {
                if (!IsDefinitionEditorVisible)
                {
                    IsDefinitionEditorVisible = true;
                }
                UpdateDeviceDefinitionsEditor(_selectedDevicePropertiesViewModel);
            }
            else
            {
                IsDefinitionEditorVisible = false;
            }
        }

        #endregion

        #endregion

        public ObservableCollection<DevicePropertiesViewModel> DevicePropertiesViewModelsList
        {
            get { return _devicePropertiesViewModelsList; }
        }

        #endregion

        #region Device List Actions

        public ICommand AddCommand
        {
            get { return _addCommand; }
        }

        public ICommand EditCommand
        {
            get { return _editCommand; }
        }

        public ICommand DeleteCommand
        {
            get { return _deleteCommand; }
        }

        public bool IsDeviceEditingInProgress
        {
            get { return _isDeviceEditingInProgress; }
            private set
            {
                _isDeviceEditingInProgress = value;
                RaisePropertyChanged("IsDeviceEditingInProgress");
            }
        }

        public bool IsDefinitionEditorVisible
        {
            get { return _isDefinitionEditorVisible; }
            private set
            {
                _isDefinitionEditorVisible = value;
                RaisePropertyChanged("IsDefinitionEditorVisible");
            }
        }

        #endregion

        #region Devices Definition Editor View Section

        #region General Edit Section

        /// <summary>
        /// Setting the mode reformats the current id text straight away, before the change is
        /// announced.
        /// </summary>
        public bool IsHexModeSelected
        {
            get { return _isHexModeSelected; }
            set
            {
                _isHexModeSelected = value;
                OnDeviceIdDisplayModeChanged();
                RaisePropertyChanged("IsHexModeSelected");
            }
        }

        #region Helpers

        /// <summary>
        /// Parses the current text to a uint and writes it back in hex form or in decimal. For
        /// example, text that parses to 16 becomes "16" when hex mode is off. If parsing or
        /// formatting throws, the exception is swallowed and the text stays as typed.
        /// </summary>
        private void OnDeviceIdDisplayModeChanged()
        {
            try
            {
                if (_isHexModeSelected)
                {
                    DeviceIdStr = ConverterUtils.ConvertIDUInt32ToStr(ConverterUtils.ConvertIDStrToUInt32(_deviceIdStr));
                }
                else
                {
                    DeviceIdStr = (ConverterUtils.ConvertIDStrToUInt32(_deviceIdStr)).ToString();
                }
            }
            catch
            {
            }
        }
        #endregion

        /// <summary>
        /// False when an existing device is loaded, so its id, which the host uses to find it on
        /// edit, stays fixed. Add sets it true.
        /// </summary>
        public bool IsDeviceIdEditable
        {
            get { return _isDeviceIdEditable; }
            set
            {
                _isDeviceIdEditable = value;
                RaisePropertyChanged("IsDeviceIdEditable");
            }
        }

        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                _deviceName = value;
                RaisePropertyChanged("DeviceName");
            }
        }

        public string DeviceIdStr
        {
            get { return _deviceIdStr; }
            set
            {
                _deviceIdStr = value;
                RaisePropertyChanged("DeviceIdStr");
            }
        }

        #endregion

        #region Device Direction/Channel Config

        public ObservableCollection<NameIdViewModel> DeviceDirectionsList
        {
            get { return _deviceDirectionsList; }
        }

        public ObservableCollection<NameIdViewModel> DeviceChannelTypesList
        {
            get { return _deviceChannelTypesList; }
        }

        /// <summary>
        /// Changing the direction immediately reruns the module and pair-candidate visibility
        /// filter.
        /// </summary>
        public NameIdViewModel SelectedDeviceDirection
        {
            get { return _selectedDeviceDirection; }
            set
            {
                _selectedDeviceDirection = value;
                OnSelectedDeviceDirectionChanged();
                RaisePropertyChanged("SelectedDeviceDirection");
            }
        }

        #region Helpers
        /// <summary>
        /// A null direction hides and deselects every module and every pair candidate. Otherwise,
        /// pair candidates are shown or hidden first, and then modules are filtered by the
        /// lowercased direction name. Module visibility changes only for the names "tx" and "rx";
        /// any other name leaves the modules as they were.
        /// </summary>
        private void OnSelectedDeviceDirectionChanged()
        {
            if (_selectedDeviceDirection == null)
            {
                foreach (ModuleInfoViewModel moduleInfoViewModel in _moduleInfoViewModelsList)
                {
                    moduleInfoViewModel.IsSelected = false;
                    moduleInfoViewModel.IsVisible = false;
                }
                SelectedDevicePairInfoViewModel = null;
                foreach (DevicePairInfoViewModel devicePairInfoViewModel in _devicePairInfoViewModelsList)
                {
                    devicePairInfoViewModel.IsSelected = false;
                    devicePairInfoViewModel.IsVisible = false;
                }
            }
            else
            {
                // The pair selection is cleared before candidates are hidden, so no hidden
                // candidate stays selected in the view.
                SelectedDevicePairInfoViewModel = null;
                foreach (DevicePairInfoViewModel devicePairInfoViewModel in _devicePairInfoViewModelsList)
                {
                    DevicePropertiesViewModel devicePropertiesViewModel =
                        _devicePropertiesViewModelsList.FirstOrDefault(item => item.DeviceId == devicePairInfoViewModel.DeviceId);

                    // A candidate is hidden and deselected if it has the same direction, since
                    // only opposite directions can pair. It is also hidden if it is the device
                    // itself during an edit. Shown candidates keep their current IsSelected value.
                    if (_selectedDeviceDirection.Id == devicePropertiesViewModel.DeviceDirection.Id ||
                        (!_isDeviceBeingAdded && _selectedDevicePropertiesViewModel.DeviceId == devicePairInfoViewModel.DeviceId))
                    {
                        devicePairInfoViewModel.IsVisible = false;
                        devicePairInfoViewModel.IsSelected = false;
                    }
                    else
                    {
                        devicePairInfoViewModel.IsVisible = true;
                    }
                }

                // Module directions are lowercased ModuleType names set at initialization. For
                // "tx", modules marked "tx", "both" or "unknown" stay visible. For example, an
                // "rx" module is hidden and also deselected, so Save cannot pick it up.
                if (_selectedDeviceDirection.Name.ToLower().Equals("tx"))
                {
                    foreach (ModuleInfoViewModel moduleInfoViewModel in _moduleInfoViewModelsList)
                    {
                        if (moduleInfoViewModel.Direction.Equals("tx") ||
                            moduleInfoViewModel.Direction.Equals("both") ||
                            moduleInfoViewModel.Direction.Equals("unknown"))
                        {
                            moduleInfoViewModel.IsVisible = true;
                        }
                        else
                        {
                            moduleInfoViewModel.IsVisible = false;
                            moduleInfoViewModel.IsSelected = false;
                        }

                    }
                }
                else if (_selectedDeviceDirection.Name.ToLower().Equals("rx"))
                {
                    // Mirror of the Tx branch: "rx", "both" and "unknown" modules stay visible,
                    // and the rest are hidden and deselected.
                    foreach (ModuleInfoViewModel moduleInfoViewModel in _moduleInfoViewModelsList)
                    {
                        if (moduleInfoViewModel.Direction.Equals("rx") ||
                            moduleInfoViewModel.Direction.Equals("both") ||
                            moduleInfoViewModel.Direction.Equals("unknown"))
                        {
                            moduleInfoViewModel.IsVisible = true;
                        }
                        else
                        {
                            moduleInfoViewModel.IsVisible = false;
                            moduleInfoViewModel.IsSelected = false;
                        }
                    }
                }
            }
        }
        #endregion


        /// <summary>
        /// Plain selection; Save rejects a null value.
        /// </summary>
        public NameIdViewModel SelectedDeviceChannelConfig
        {
            get { return _selectedDeviceChannelConfig; }
            set
            {
                _selectedDeviceChannelConfig = value;
                RaisePropertyChanged("SelectedDeviceChannelConfig");
            }
        }

        #endregion

        #region Module Info for the Device

        public ObservableCollection<ModuleInfoViewModel> ModuleInfoViewModelsList
        {
            get { return _moduleInfoViewModelsList; }
        }

        #endregion

        #region Device Pair Info

        public ObservableCollection<DevicePairInfoViewModel> DevicePairInfoViewModelsList
        {
            get { return _devicePairInfoViewModelsList; }
        }

        /// <summary>
        /// Reset to null whenever the direction changes or the editor reloads.
        /// </summary>
        public DevicePairInfoViewModel SelectedDevicePairInfoViewModel
        {
            get { return _selectedDevicePairInfoViewModel; }
            set
            {
                _selectedDevicePairInfoViewModel = value;
                RaisePropertyChanged("SelectedDevicePairInfoViewModel");
            }
        }

        #endregion


        #region Devices Editor View Save/Discard Section

        public ICommand SaveCommand
        {
            get { return _saveCommand; }
        }

        public ICommand DiscardCommand
        {
            get { return _discardCommand; }
        }

        #endregion

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// The collections must exist before InitializeViewModel runs, because it fills them. Add
        /// needs only edit rights, while Edit and Delete also need a selected device.
        /// </summary>
        internal WHSDeviceDesignerViewModel(WHSDeviceDesigner designerControl, bool areDeviceEditable, IWHSDeviceDesignerHost deviceDesignerHost, IDictionary<IACDBFileInfo, WHSDeviceDesignerData> acdbFileToDeviceDesignerDataMap)
        {
            _logger = Logger.Instance;
            this._designerControl = designerControl;
            this._areDevicesEditable = areDeviceEditable;
            this._deviceDesignerHost = deviceDesignerHost;

            _addCommand = new RelayCommand(AddCommandExecutor, CanEditDevices);
            _editCommand = new RelayCommand(EditCommandExecutor, EditDeleteCommandPredicate);
            _deleteCommand = new RelayCommand(DeleteCommandExecutor, EditDeleteCommandPredicate);
            _saveCommand = new RelayCommand(SaveCommandExecutor);
            _discardCommand = new RelayCommand(DiscardCommandExecutor);

            this._deviceDirectionsList = new ObservableCollection<NameIdViewModel>();
            this._deviceChannelTypesList = new ObservableCollection<NameIdViewModel>();
            this._moduleInfoViewModelsList = new ObservableCollection<ModuleInfoViewModel>();
            this._devicePairModuleInfoViewModelsList = new ObservableCollection<ModuleInfoViewModel>();

            this.InitializeViewModel(acdbFileToDeviceDesignerDataMap);
        }

        /// <summary>
        /// Shared by Edit and Delete: both need edit rights and a selected device.
        /// </summary>
        private bool EditDeleteCommandPredicate(object obj)
        {
            return _areDevicesEditable && SelectedDevicePropertiesViewModel != null;
        }

        #endregion

        #region Command Handlers

        private bool CanEditDevices(object obj)
        {
            return _areDevicesEditable;
        }

        /// <summary>
        /// The checks run in this order: name, id parse, duplicate id (add only), direction,
        /// channel, then confirmation when no module is chosen. Any failed check returns before the
        /// host is called. After the device is saved, association failures only warn and the
        /// remaining steps still run.
        /// </summary>
        private void SaveCommandExecutor(object obj)
        {
            string deviceName = DeviceName;
            if (string.IsNullOrEmpty(deviceName))
            {
                _designerControl.ShowWarningMessage("Name of the Device Cannot be Null or Empty");
                return;
            }
            uint deviceId;
            try
            {
                // Parsing reads the text as shown, whatever the hex mode. Any exception is
                // reported as an invalid id.
                deviceId = ConverterUtils.ConvertIDStrToUInt32(DeviceIdStr);
            }
            catch
            {
                _designerControl.ShowWarningMessage("Value Entered = " + DeviceIdStr + " is not a valid Value for Device Id");
                return;
            }
            // The duplicate check runs only when adding, because an existing device's id cannot be
            // changed in the editor.
            if (_isDeviceBeingAdded)
            {
                DevicePropertiesViewModel devicePropertiesViewModel = _devicePropertiesViewModelsList.FirstOrDefault(item => item.DeviceId.Equals(deviceId));
                if (devicePropertiesViewModel != null)
                {
                    _designerControl.ShowWarningMessage("Cannot Add Device as as Device with Same Id = " + devicePropertiesViewModel.DeviceIdStr + " already exists with Name = " + devicePropertiesViewModel.DeviceName);
                    return;
                }
            }

            if (SelectedDeviceDirection == null)
            {
                _designerControl.ShowWarningMessage("Please Select a valid Direction for the Device");
                return;
            }

            if (SelectedDeviceChannelConfig == null)
            {
                _designerControl.ShowWarningMessage("Please Select a Valid Channel Type for the Device");
                return;
            }

            // A new view model is always built from the editor fields, and the selected one is
            // never changed in place. Edit later swaps it into the list at the same position.
            DevicePropertiesViewModel newDevicePropertiesViewModel = new DevicePropertiesViewModel(deviceName, deviceId, _deviceDirectionsListNode, _deviceChannelsListNode);
            newDevicePropertiesViewModel.DeviceDirection = SelectedDeviceDirection;
            newDevicePropertiesViewModel.DeviceChannelConfig = SelectedDeviceChannelConfig;
            // Only ticked modules count. The direction filter has already unticked modules that
            // don't fit the direction.
            List<uint> associatedModulesList =
                new List<uint>(_moduleInfoViewModelsList.Where(item => item.IsSelected).Select(item => item.ModuleNameIdViewModel.Id));

            // With no module ticked, the user may still go on. Answering No aborts before anything
            // reaches the host.
            if (associatedModulesList.Count == 0)
            {
                MessageBoxResult result =
                    _designerControl.ShowYesNoWarningMessage("The Device Does not have any Module Associated. This Will Not Add any data associated Or Remove any Data Associated to the device. Are you Sure you want to Continue");
                if (result == MessageBoxResult.No)
                {
                    return;
                }
            }
            newDevicePropertiesViewModel.SetAssociatedModulesIdsList(associatedModulesList);

            //for the selected pair ids, get the list of selected modules and set the FULL list
            foreach (DevicePairInfoViewModel devicePairInfoViewModel in _devicePairInfoViewModelsList)
            {
                // Only ticked pair candidates are recorded, each with the module ids ticked inside
                // that candidate's own module list.
                uint pairedDeviceId = devicePairInfoViewModel.DeviceId;

                //if pair is selected
                if (devicePairInfoViewModel.IsSelected)
                {
                    List<uint> associatedModuleIds = new List<uint>(devicePairInfoViewModel.ModuleInfoViewModelsList.Where(item => item.IsSelected).Select(item => item.ModuleNameIdViewModel.Id));
                    //Add the association to selected Pair Device
                    newDevicePropertiesViewModel.AddPairedDeviceId(pairedDeviceId, associatedModuleIds);
                }
            }

            //Add or edit the device through the host, if success update the device list
            DeviceProperties deviceProperties = newDevicePropertiesViewModel.GetDevicePropertiesObject();

            // Checked before any host call, so a failure here leaves the session unchanged.
            if (deviceProperties == null)
            {
                _designerControl.ShowWarningMessage("Unable to Generate Device Properties Object to Add/Set to Session");
                return;
            }

            // Saved before the selection is replaced below. The edit cleanup needs the old
            // direction and old pairs.
            DevicePropertiesViewModel previousDevicePropertiesViewModel = _selectedDevicePropertiesViewModel;
            if (_isDeviceBeingAdded)
            {
                string message;
                // On success the device and a new pair candidate are appended. Editing is ended
                // before the new device is selected, and the selection reloads the editor from the
                // saved object.
                if (_deviceDesignerHost.AddDevice(deviceProperties, out message))
                {
                    _devicePropertiesViewModelsList.Add(newDevicePropertiesViewModel);
                    _devicePairInfoViewModelsList.Add(new DevicePairInfoViewModel(newDevicePropertiesViewModel.DeviceId, newDevicePropertiesViewModel.DeviceName, _devicePairModuleInfoViewModelsList));
                    IsDeviceEditingInProgress = false;
                    SelectedDevicePropertiesViewModel = newDevicePropertiesViewModel;
                }
                else
                {
                    _designerControl.ShowWarningMessage("Unable to Add Device to Session due to the following Error = " + message);
                    return;
                }
            }
            else
            {
                string message;
                if (_deviceDesignerHost.EditDevice(deviceProperties, out message))
                {
                    // The index comes from the selection, which Edit leaves unchanged, so the
                    // replacement keeps the device's place in the list.
                    int index = _devicePropertiesViewModelsList.IndexOf(_selectedDevicePropertiesViewModel);
                    _devicePropertiesViewModelsList.RemoveAt(index);
                    _devicePropertiesViewModelsList.Insert(index, newDevicePropertiesViewModel);
                    IsDeviceEditingInProgress = false;
                    SelectedDevicePropertiesViewModel = newDevicePropertiesViewModel;
                }
                else
                {
                    _designerControl.ShowWarningMessage("Unable to Add Device to Session due to the following Error = " + message);
                    return;
                }
            }

            string strMessage;
            // Sent only after the device exists in the session. A failure here warns but does not
            // stop the pair steps below.
            if (!_deviceDesignerHost.SetDeviceModuleAssocationInfo(deviceId, newDevicePropertiesViewModel.GetAssociatedModuleIdsList(), out strMessage))
            {
                _designerControl.ShowWarningMessage("Unable to Add Module Data to Session due to the following Error = " + strMessage);
            }

            //for all the pair-ids of this device, add the paired module data
            List<uint> pairedDeviceIdsList = newDevicePropertiesViewModel.GetPairedDeviceIdsList();
            // Taken from the new direction. Any name other than "tx" puts this device on the Rx
            // side of each pair key below.
            bool isTxDevice = newDevicePropertiesViewModel.DeviceDirection.Name.ToLower().Equals("tx");

            // The paired devices take this device's pairs only once it is saved.
            foreach (DevicePairInfoViewModel devicePairInfoViewModel in _devicePairInfoViewModelsList)
            {
                uint pairedDeviceId = devicePairInfoViewModel.DeviceId;
                // The candidate list also has an entry for this device, which is looked up like
                // any other.
                DevicePropertiesViewModel pairedDevicePropertiesViewModel = _devicePropertiesViewModelsList.FirstOrDefault(item => (item.DeviceId == pairedDeviceId));

                //if pair is selected
                if (pairedDeviceIdsList.Contains(pairedDeviceId))
                {
                    // The partner's module list for this link is replaced if the link exists, or
                    // added if it does not. Both sides then hold the same module ids.
                    IList<uint> associatedModuleIds = newDevicePropertiesViewModel.GetDevicePairAssociatedModuleIdsList(pairedDeviceId);
                    //add the association to the paired device
                    if (pairedDevicePropertiesViewModel != null)
                    {
                        if (!pairedDevicePropertiesViewModel.GetPairedDeviceIdsList().Contains(deviceId))
                        {
                            pairedDevicePropertiesViewModel.AddPairedDeviceId(deviceId, associatedModuleIds);
                        }
                        else
                        {
                            pairedDevicePropertiesViewModel.SetDevicePairAssociatedModuleIdsList(deviceId, associatedModuleIds);
                        }
                    }
                }
                else
                {
                    //if pair is not selected remove association from the paired device and the new device
                    if (pairedDevicePropertiesViewModel.GetPairedDeviceIdsList().Contains(deviceId))
                    {
                        pairedDevicePropertiesViewModel.RemoveDevicePairAssociation(deviceId);
                    }
                }
            }

            // Only an edit can leave stale pair data, so the old pairs are compared against the
            // new ones here.
            if (!_isDeviceBeingAdded)
            {
                //for the currenly saved pairs
                List<uint> oldPairDeviceIdsList = previousDevicePropertiesViewModel.GetPairedDeviceIdsList();
                //if the device direction is changed
                if (previousDevicePropertiesViewModel.DeviceDirection.Id != newDevicePropertiesViewModel.DeviceDirection.Id)
                {
                    //delete all the paired association module data for all the old pairs
                    foreach (uint pairedDeviceId in oldPairDeviceIdsList)
                    {
                        // isTxDevice reflects the new direction, so the old keys are rebuilt with
                        // the roles reversed. For example, a device that is now Tx was Rx before,
                        // so its old key had the partner as Tx. Every old pair is cleared by
                        // passing null.
                        uint txDeviceId;
                        uint rxDeviceId;
                        if (isTxDevice)
                        {
                            txDeviceId = pairedDeviceId;
                            rxDeviceId = deviceId;
                        }
                        else
                        {
                            txDeviceId = deviceId;
                            rxDeviceId = pairedDeviceId;
                        }
                        DevicePropertiesViewModel pairedDevicePropertiesViewModel = _devicePropertiesViewModelsList.FirstOrDefault(item => (item.DeviceId == pairedDeviceId));
                        // Re-sends the partner's in-memory properties so its pair list reaches the
                        // session. The result is not checked, and strMessage is overwritten by the
                        // next call.
                        _deviceDesignerHost.EditDevice(pairedDevicePropertiesViewModel.GetDevicePropertiesObject(), out strMessage);
                        if (!_deviceDesignerHost.SetDevicePairModuleAssocationInfo(txDeviceId, rxDeviceId, null, out strMessage))
                        {
                            _designerControl.ShowWarningMessage("Unable to Delete Device Pair Module Data to Session for Paired Device Id =" + ConverterUtils.ConvertIDUInt32ToStr(pairedDeviceId) + " due to the following Error = " + strMessage);
                        }
                    }
                }
                else
                {
                    //for all the old pairs that are removed reset the association data
                    foreach (uint pairedDeviceId in oldPairDeviceIdsList)
                    {
                        // Direction unchanged: only the pairs dropped in this save are cleared,
                        // using the current Tx/Rx order.
                        if (!pairedDeviceIdsList.Contains(pairedDeviceId))
                        {
                            uint txDeviceId;
                            uint rxDeviceId;
                            if (isTxDevice)
                            {
                                txDeviceId = deviceId;
                                rxDeviceId = pairedDeviceId;
                            }
                            else
                            {
                                txDeviceId = pairedDeviceId;
                                rxDeviceId = deviceId;
                                // The partner's properties are re-sent only in this Rx case,
                                // before its pair data is cleared.
                                DevicePropertiesViewModel pairedDevicePropertiesViewModel =
                                    _devicePropertiesViewModelsList.FirstOrDefault(item => (item.DeviceId == pairedDeviceId));
                                _deviceDesignerHost.EditDevice(pairedDevicePropertiesViewModel.GetDevicePropertiesObject(), out strMessage);
                            }
                            if (!_deviceDesignerHost.SetDevicePairModuleAssocationInfo(txDeviceId, rxDeviceId, null, out strMessage))
                            {
                                _designerControl.ShowWarningMessage("Unable to Delete Device Pair Module Data to Session for Paired Device Id =" + ConverterUtils.ConvertIDUInt32ToStr(pairedDeviceId) + " due to the following Error = " + strMessage);
                            }
                        }
                    }
                }
            }

            // Every current pair gets its module list stored under a (Tx, Rx) key. For example, Rx
            // device 5 paired with Tx device 3 is written as key (3, 5).
            foreach (uint pairedDeviceId in pairedDeviceIdsList)
            {
                uint txDeviceId;
                uint rxDeviceId;
                if (isTxDevice)
                {
                    txDeviceId = deviceId;
                    rxDeviceId = pairedDeviceId;
                }
                else
                {
                    txDeviceId = pairedDeviceId;
                    rxDeviceId = deviceId;
                    // When this device is Rx, the partner's properties are re-sent first, as in
                    // the cleanup branches.
                    DevicePropertiesViewModel pairedDevicePropertiesViewModel = _devicePropertiesViewModelsList.FirstOrDefault(item => (item.DeviceId == pairedDeviceId));
                    _deviceDesignerHost.EditDevice(pairedDevicePropertiesViewModel.GetDevicePropertiesObject(), out strMessage);
                }

                if (!_deviceDesignerHost.SetDevicePairModuleAssocationInfo(txDeviceId, rxDeviceId, newDevicePropertiesViewModel.GetDevicePairAssociatedModuleIdsList(pairedDeviceId), out strMessage))
                {
                    _designerControl.ShowWarningMessage("Unable to Add Device Pair Module Data to Session for Paired Device Id =" + ConverterUtils.ConvertIDUInt32ToStr(pairedDeviceId) + " due to the following Error = " + strMessage);
                }
            }
        }

        /// <summary>
        /// Throws away unsaved edits by reloading the editor from the selected device. With no
        /// selection, for example after Add from an empty selection, the editor is hidden instead.
        /// </summary>
        private void DiscardCommandExecutor(object obj)
        {
            IsDeviceEditingInProgress = false;
            if (SelectedDevicePropertiesViewModel != null)
            {
                UpdateDeviceDefinitionsEditor(SelectedDevicePropertiesViewModel);
            }
            else
            {
                IsDefinitionEditorVisible = false;
            }
        }

        /// <summary>
        /// The device-list selection is kept, so Discard returns to it. Hex mode is set before the
        /// "0x" text, so the reformat acts on the previous text.
        /// </summary>
        private void AddCommandExecutor(object obj)
        {
            if (!IsDefinitionEditorVisible)
            {
                IsDefinitionEditorVisible = true;
            }

            _isDeviceBeingAdded = true;
            IsDeviceEditingInProgress = true;

            DeviceName = "New Device";
            IsHexModeSelected = true;
            IsDeviceIdEditable = true;
            DeviceIdStr = "0x";
            // A null direction hides and deselects all modules and pair candidates until the user
            // picks a direction.
            SelectedDeviceDirection = null;
            SelectedDeviceChannelConfig = null;
            foreach (ModuleInfoViewModel moduleInfoViewModel in _moduleInfoViewModelsList)
            {
                moduleInfoViewModel.IsSelected = false;
            }
        }

        /// <summary>
        /// Only changes flags. The editor already shows the selected device, because selecting it
        /// filled the fields.
        /// </summary>
        private void EditCommandExecutor(object obj)
        {
            IsDeviceEditingInProgress = true;
            _isDeviceBeingAdded = false; ;
        }

        /// <summary>
        /// Steps: clear the device's module data (failure aborts), clear each pair's module data
        /// with an empty list (failures only warn), then delete the device in the host (failure
        /// aborts). After that, the partners are updated, the view models are removed, a log entry
        /// is written and the selection is cleared.
        /// </summary>
        private void DeleteCommandExecutor(object obj)
        {
            string strMessage;
            IList<uint> emptyList = new List<uint>();
            //set empty module list for the device
            if (!_deviceDesignerHost.SetDeviceModuleAssocationInfo(SelectedDevicePropertiesViewModel.DeviceId, emptyList,
                                                                   out strMessage))
            {
                _designerControl.ShowWarningMessage("Unable to Delete Module Data for the Device with Id = " +
                                                    SelectedDevicePropertiesViewModel.DeviceIdStr);
                return;
            }

            // Decides the key order for each pair, the same way Save does: this device is Tx only
            // when its direction name lowercases to "tx".
            bool isTxDevice = SelectedDevicePropertiesViewModel.DeviceDirection.Name.ToLower().Equals("tx");
            List<uint> associatedDeviceIdsList = SelectedDevicePropertiesViewModel.GetPairedDeviceIdsList();
            foreach (uint associatedDeviceId in associatedDeviceIdsList)
            {
                uint txDeviceId;
                uint rxDeviceId;
                if (isTxDevice)
                {
                    txDeviceId = SelectedDevicePropertiesViewModel.DeviceId;
                    rxDeviceId = associatedDeviceId;
                }
                else
                {
                    rxDeviceId = SelectedDevicePropertiesViewModel.DeviceId;
                    txDeviceId = associatedDeviceId;
                }
                if (!_deviceDesignerHost.SetDevicePairModuleAssocationInfo(txDeviceId, rxDeviceId, emptyList, out strMessage))
                {
                    _designerControl.ShowWarningMessage("Unable to Delete Device Pair Module Data to Session for Paired Device Id =" + ConverterUtils.ConvertIDUInt32ToStr(associatedDeviceId) + " due to the following Error = " + strMessage);
                }
            }


            //delete the device from session, then delete it from the device view model list
            if (!_deviceDesignerHost.DeleteDevice(SelectedDevicePropertiesViewModel.DeviceId, out strMessage))
            {
                _designerControl.ShowWarningMessage("Unable to Delete Properties from Session for Device Id = " +
                                                    ConverterUtils.ConvertIDUInt32ToStr(SelectedDevicePropertiesViewModel.DeviceId) +
                                                    " due to the following Error = " + strMessage);
                return;
            }
            // Runs only after the host delete succeeds. Each partner drops the link in memory and
            // is re-sent, and those results are not checked.
            foreach (uint associatedDeviceId in associatedDeviceIdsList)
            {
                DevicePropertiesViewModel pairedDevicePropertiesViewModel = _devicePropertiesViewModelsList.FirstOrDefault(item => item.DeviceId == associatedDeviceId);
                if (pairedDevicePropertiesViewModel != null)
                {
                    pairedDevicePropertiesViewModel.RemoveDevicePairAssociation(SelectedDevicePropertiesViewModel.DeviceId);
                    _deviceDesignerHost.EditDevice(pairedDevicePropertiesViewModel.GetDevicePropertiesObject(), out strMessage);
                }
            }
                // A missing pair candidate only triggers a warning; the deletion still finishes.
                DevicePairInfoViewModel devicePairInfoViewModelToBeDeleted = _devicePairInfoViewModelsList.FirstOrDefault(item => item.DeviceId == SelectedDevicePropertiesViewModel.DeviceId);
                if (devicePairInfoViewModelToBeDeleted != null)
                {
                    _devicePairInfoViewModelsList.Remove(devicePairInfoViewModelToBeDeleted);
                }
                else
                {
                    _designerControl.ShowWarningMessage("Unable to Delete DevicePairInfo from ViewModel for Device Id = " + ConverterUtils.ConvertIDUInt32ToStr(SelectedDevicePropertiesViewModel.DeviceId));
                }
                // Logged while the selection still points at the deleted device, since its name
                // and id are read from it.
                _logger.Log(LogMsgTypes.Information, WHS_DEVICE_DESIGNER_LOG_TAG, "Deleted Device with Name = " + SelectedDevicePropertiesViewModel.DeviceName + "  Id = " + SelectedDevicePropertiesViewModel.DeviceIdStr,
                        _logger.MainLogControlId);
                _devicePropertiesViewModelsList.Remove(SelectedDevicePropertiesViewModel);

                // Clearing the selection hides the editor through the setter, and the next line
                // hides it explicitly as well.
                SelectedDevicePropertiesViewModel = null;
                IsDefinitionEditorVisible = false;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Only entries whose file type is WHDB are used. The direction and channel XML
        /// lists come from that file's data, and each device gets its stored module list when the
        /// file has one.
        /// </summary>
        private void InitializeViewModel(IDictionary<IACDBFileInfo, WHSDeviceDesignerData> acdbFileToDeviceDesignerDataMap)
        {
            foreach (IACDBFileInfo acdbFileInfo in acdbFileToDeviceDesignerDataMap.Keys)
            {
                // Entries of any other file type are skipped entirely.
                if (acdbFileInfo.FileType == FILE_CATEGORY.WHDB)
                {
                    _deviceDesignerData = acdbFileToDeviceDesignerDataMap[acdbFileInfo];
                    _deviceDesignerData.GetAnyDefinition("DEV_DIRECTION_LIST", out _deviceDirectionsListNode);
                    _deviceDesignerData.GetAnyDefinition("CHANNEL_LIST", out _deviceChannelsListNode);
                    // Each stored device is wrapped, and it receives its module id list when the
                    // map has an entry for its id.
                    _devicePropertiesViewModelsList = new ObservableCollection<DevicePropertiesViewModel>();
                    foreach (DeviceProperties deviceProperties in _deviceDesignerData.DeviceProperties)
                    {
                        DevicePropertiesViewModel newDevicePropertiesViewModel = new DevicePropertiesViewModel(deviceProperties, _deviceDirectionsListNode, _deviceChannelsListNode);
                        if (_deviceDesignerData.DeviceIdToModulesAssociatedMap.ContainsKey(deviceProperties.DeviceId))
                        {
                            newDevicePropertiesViewModel.SetAssociatedModulesIdsList(_deviceDesignerData.DeviceIdToModulesAssociatedMap[deviceProperties.DeviceId]);
                        }
                        _devicePropertiesViewModelsList.Add(newDevicePropertiesViewModel);
                    }

                    // Each stored pair key is added to both its Tx and Rx devices with the same
                    // module list, so the link is symmetric in memory.
                    foreach (var kvp in _deviceDesignerData.DevicePairToModulesAssociatedMap)
                    {
                        DevicePropertiesViewModel txDevicePropertiesViewModel =
                            _devicePropertiesViewModelsList.FirstOrDefault(item => item.DeviceId == kvp.Key.TxDeviceId);

                        DevicePropertiesViewModel rxDevicePropertiesViewModel =
                            _devicePropertiesViewModelsList.FirstOrDefault(item => item.DeviceId == kvp.Key.RxDeviceId);

                        txDevicePropertiesViewModel.AddPairedDeviceId(kvp.Key.RxDeviceId, kvp.Value);

                        rxDevicePropertiesViewModel.AddPairedDeviceId(kvp.Key.TxDeviceId, kvp.Value);
                    }

                    // Fields are set directly during construction, so no change notifications fire
                    // yet.
                    _isDeviceEditingInProgress = false;
                    // Called inside the WHDB branch, after the device list exists, because the
                    // pair candidates are built from it.
                    InitializeDefinitionsEditorSources();
                }
            }
        }

        /// <summary>
        /// Fields are set directly, so no id reformat or notification runs. Each XML child's ID
        /// text is parsed with ConvertIDStrToUInt32. Every module definition goes into both module
        /// lists, with its lowercased ModuleType as the direction string.
        /// </summary>
        private void InitializeDefinitionsEditorSources()
        {
            _isHexModeSelected = true;
            _isDeviceIdEditable = false;

            foreach (XmlNode idNameNode in _deviceDirectionsListNode)
            {
                _deviceDirectionsList.Add(new NameIdViewModel(idNameNode.Attributes["name"].Value, ConverterUtils.ConvertIDStrToUInt32(idNameNode.Attributes["ID"].Value)));
            }

            foreach (XmlNode idNameNode in _deviceChannelsListNode)
            {
                _deviceChannelTypesList.Add(new NameIdViewModel(idNameNode.Attributes["name"].Value, ConverterUtils.ConvertIDStrToUInt32(idNameNode.Attributes["ID"].Value)));
            }

            foreach (IModuleDefinition moduleDefinition in _deviceDesignerData.AvailableModulesList)
            {
                _moduleInfoViewModelsList.Add(new ModuleInfoViewModel(moduleDefinition.ModuleName, moduleDefinition.ModuleId, moduleDefinition.ModuleType.ToString().ToLower()));
                _devicePairModuleInfoViewModelsList.Add(new ModuleInfoViewModel(moduleDefinition.ModuleName, moduleDefinition.ModuleId, moduleDefinition.ModuleType.ToString().ToLower()));
            }

            _devicePairInfoViewModelsList = new ObservableCollection<DevicePairInfoViewModel>();
            // One pair candidate per device, all built with the shared pair module collection.
            foreach (DevicePropertiesViewModel devicePropertiesViewModel in _devicePropertiesViewModelsList)
            {
                _devicePairInfoViewModelsList.Add(new DevicePairInfoViewModel(devicePropertiesViewModel.DeviceId, devicePropertiesViewModel.DeviceName,_devicePairModuleInfoViewModelsList));
            }
        }

        /// <summary>
        /// Name, id, direction and channel are read from the SelectedDevicePropertiesViewModel
        /// property, while modules and pairs come from the parameter; every caller passes the
        /// current selection. Setting the direction runs the visibility filter before the ticks
        /// below are applied.
        /// </summary>
        private void UpdateDeviceDefinitionsEditor(DevicePropertiesViewModel selectedDevicePropertiesViewModel)
        {
            DeviceName = SelectedDevicePropertiesViewModel.DeviceName;
            IsHexModeSelected = true;
            IsDeviceIdEditable = false;
            DeviceIdStr = SelectedDevicePropertiesViewModel.DeviceIdStr;

            // Matched by id, not by reference. If no entry matches, the direction becomes null and
            // everything is hidden.
            SelectedDeviceDirection =
                _deviceDirectionsList.FirstOrDefault(item => item.Id == SelectedDevicePropertiesViewModel.DeviceDirection.Id);
            SelectedDeviceChannelConfig =
                _deviceChannelTypesList.FirstOrDefault(item => item.Id == SelectedDevicePropertiesViewModel.DeviceChannelConfig.Id);

            List<uint> associatedModuleIdsList = selectedDevicePropertiesViewModel.GetAssociatedModuleIdsList();

            // Ticks follow the stored association list exactly, replacing whatever the direction
            // filter left.
            foreach (ModuleInfoViewModel moduleInfoViewModel in _moduleInfoViewModelsList)
            {
                if (associatedModuleIdsList.Contains(moduleInfoViewModel.ModuleNameIdViewModel.Id))
                {
                    moduleInfoViewModel.IsSelected = true;
                }
                else
                {
                    moduleInfoViewModel.IsSelected = false;
                }
            }

            SelectedDevicePairInfoViewModel = null;
            List<uint> pairedDeviceIdsList = selectedDevicePropertiesViewModel.GetPairedDeviceIdsList();
            // The device's own candidate and candidates with the same direction are hidden and
            // cleared. Candidates with the opposite direction are shown, and they are ticked only
            // if already paired, with their modules ticked from the stored pair list.
            foreach (DevicePairInfoViewModel devicePairInfoViewModel in _devicePairInfoViewModelsList)
            {
                if (devicePairInfoViewModel.DeviceId == selectedDevicePropertiesViewModel.DeviceId)
                {
                    devicePairInfoViewModel.IsSelected = false;
                    devicePairInfoViewModel.IsVisible = false;
                    devicePairInfoViewModel.ClearAllModulesSelection();
                }
                else
                {
                    DevicePropertiesViewModel devicePropertiesViewModel =
                        _devicePropertiesViewModelsList.FirstOrDefault(item => item.DeviceId == devicePairInfoViewModel.DeviceId);
                    if (devicePropertiesViewModel.DeviceDirection.Id == selectedDevicePropertiesViewModel.DeviceDirection.Id)
                    {
                        devicePairInfoViewModel.IsSelected = false;
                        devicePairInfoViewModel.IsVisible = false;
                        devicePairInfoViewModel.ClearAllModulesSelection();
                    }
                    else
                    {
                        devicePairInfoViewModel.IsVisible = true;
                        if (pairedDeviceIdsList.Contains(devicePairInfoViewModel.DeviceId))
                        {
                            devicePairInfoViewModel.IsSelected = true;
                            // Module ids stored for this one pair. Each module in the candidate's
                            // list is ticked exactly when its id is in this list.
                            var ids = selectedDevicePropertiesViewModel.GetDevicePairAssociatedModuleIdsList(devicePairInfoViewModel.DeviceId);
                            foreach (ModuleInfoViewModel moduleInfoViewModel in devicePairInfoViewModel.ModuleInfoViewModelsList)
                            {
                                if (ids.Contains(moduleInfoViewModel.ModuleNameIdViewModel.Id))
                                {
                                    moduleInfoViewModel.IsSelected = true;
                                }
                                else
                                {
                                    moduleInfoViewModel.IsSelected = false;
                                }
                            }
                        }
                        else
                        {
                            devicePairInfoViewModel.IsSelected = false;
                            devicePairInfoViewModel.ClearAllModulesSelection();
                        }
                    }
                }
            }
        }

        #endregion

        #region PropertyChanged Event Handler

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Checks for subscribers before raising the event; with none attached, nothing happens.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }

    #endregion
}
