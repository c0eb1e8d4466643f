/*
 * Builds the calibration navigation tree. It reads the module definitions and the existing records
 * of three tables from the calibration host, then groups each table's records into table, device
 * or device-pair, and module nodes. The tables that end up non-empty are published through a
 * read-only collection handed to the base panel. RefreshViewModel runs once during construction
 * and can be called again to rebuild the tree. Selecting a module node raises
 * OnIndicesSelectionChanged with that node's indices, table id and module definition.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.GenericControls.PanelView.ViewModels;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.CodecPlugin.CodecPlugins.WHS9410.DataCalibration.ViewModels
{
    // View model for navigation panel
    public class NavigationPanelViewModel : BaseNavigationPanelViewModel
    {
        private ICPH_WHSCalibrationData _calibrationDataHost;

        // Collection of Active Table View Models
        private ObservableCollection<INavigationNodeViewModel> _tableNodeViewModels;
        /// <summary>
        /// Raised from SelectedNodeChanged only when a module node is selected and at least one
        /// handler is attached.
        /// </summary>
        public event OnIndicesSelectionChangedDelegate OnIndicesSelectionChanged;

        /// <summary>
        /// initializes the constructor
        /// </summary>
        /// <param name="calibrationDataHost"></param>
        public NavigationPanelViewModel(ICPH_WHSCalibrationData calibrationDataHost)
        {
            // The host is assigned before InitializeViewModel because that call's RefreshViewModel
            // queries the host straight away.
            _calibrationDataHost = calibrationDataHost;
            InitializeViewModel();
        }

        // Initialize this View Model
        private void InitializeViewModel()
        {
            _tableNodeViewModels = new ObservableCollection<INavigationNodeViewModel>();
            // The base receives a read-only wrapper over this same collection, so the later Clear
            // and Add calls on _tableNodeViewModels are what the panel shows; assigning a new
            // collection to the field would leave the base showing the old one.
            base.Initialize(new ReadOnlyObservableCollection<INavigationNodeViewModel>(_tableNodeViewModels));

            // Build the Navigation structure
            RefreshViewModel();
        }

        public void RefreshViewModel()
        {
            IList<IModuleDefinition> availableModuleList;
            // If the definition list cannot be read, the method returns before touching
            // _tableNodeViewModels, so the tree from the previous refresh stays as it was.
            if (!_calibrationDataHost.GetAllModuleDefinitionsList(out availableModuleList))
                return;

            // Convert the available module list to a dictionary to make frequent lookups
            var availableModulesMap = availableModuleList.ToDictionary(item => item.ModuleId, item => item);

            TableViewModel deviceProcTableViewModel = null;
            TableViewModel devicePairProcTableViewModel = null;
            TableViewModel globalTableViewModel = null;
            // One enumerator variable is reused for all three tables; each builder drains the
            // enumerator it receives with MoveNext, so each enumerator is consumed exactly once.
            IEnumerator<CodecPPData> codecPPDataEnumerator;

            if (_calibrationDataHost.GetAllExistingDataInTable(38u, out codecPPDataEnumerator))
            {
                deviceProcTableViewModel = GetDeviceProcTableViewModel(codecPPDataEnumerator, availableModulesMap);
            }
            if (_calibrationDataHost.GetAllExistingDataInTable(39u, out codecPPDataEnumerator))
            {
                devicePairProcTableViewModel = GetDevicePairProcTableViewModel(codecPPDataEnumerator, availableModulesMap);
            }
            if (_calibrationDataHost.GetAllExistingDataInTable(12u, out codecPPDataEnumerator))
            {
                globalTableViewModel = GetGlobalTableViewModel(codecPPDataEnumerator, availableModulesMap);
            }

            // Refresh the node structure
            _tableNodeViewModels.Clear();
            // Old nodes are cleared only after all three tables are built. A table is added only
            // if it gained at least one child, always in the order device, device pair, global.
            if (deviceProcTableViewModel != null && deviceProcTableViewModel.ChildNodes.Count > 0)
            {
                _tableNodeViewModels.Add(deviceProcTableViewModel);
            }
            if (devicePairProcTableViewModel != null && devicePairProcTableViewModel.ChildNodes.Count > 0)
            {
                _tableNodeViewModels.Add(devicePairProcTableViewModel);
            }
            if (globalTableViewModel != null && globalTableViewModel.ChildNodes.Count > 0)
            {
                _tableNodeViewModels.Add(globalTableViewModel);
            }
        }

        /// <summary>
        /// Groups records by device. The first record for a device creates its node together with
        /// that record's module; later records add a module only if the device lacks it. Example:
        /// records (device 5, module 7), (5, 7), (5, 9) give one device node with modules 7 and 9,
        /// and module 7 keeps the indices of the first record. Records without a DEVICE or MODULE
        /// index, or naming a module absent from the map, are skipped.
        /// </summary>
        private TableViewModel GetDeviceProcTableViewModel(IEnumerator<CodecPPData> codecPPDataEnumerator, Dictionary<uint, IModuleDefinition> moduleIdToDefinitionMap)
        {
            TableViewModel deviceProcTableViewModel = new TableViewModel("DevProc", 38u, null);

            while (codecPPDataEnumerator.MoveNext())
            {
                var item = codecPPDataEnumerator.Current;
                uint deviceId, moduleId;
                // Check if we have the Device and ModuleDefinition information in their Indices
                if (!item.Indices.IdxIDValMap.TryGetValue(TABLE_INDEX.DEVICE, out deviceId) ||
                    !item.Indices.IdxIDValMap.TryGetValue(TABLE_INDEX.MODULE, out moduleId))
                    continue;

                // if we don't know about this module definition, ignore
                if (!moduleIdToDefinitionMap.ContainsKey(moduleId))
                    continue;

                if (!deviceProcTableViewModel.ContainsChildViewModel(deviceId))
                {
                    string deviceName;
                    // When the host has no name for the id, a name is built from the "Device_"
                    // prefix and the converted id, so the node still has display text.
                    if (!_calibrationDataHost.GetIndexName(deviceId, TABLE_INDEX.DEVICE, out deviceName))
                        deviceName = "Device_" + ConverterUtils.ConvertIDUInt32ToStr(deviceId);

                    DeviceViewModel txDeviceViewModel = new DeviceViewModel(deviceName, deviceId, deviceProcTableViewModel);
                    var moduleDefViewModel = new ModuleViewModel(38u, moduleIdToDefinitionMap[moduleId], item.Indices, txDeviceViewModel);
                    txDeviceViewModel.AddModuleDefinition(moduleDefViewModel);
                    deviceProcTableViewModel.AddChildViewModel(txDeviceViewModel);
                }
                else
                {
                    // GetChildViewModel casts with "as"; the result is a DeviceViewModel because
                    // this table only ever receives DeviceViewModel children.
                    var txDeviceViewModel = deviceProcTableViewModel.GetChildViewModel(deviceId);
                    if (!txDeviceViewModel.ContainsModuleViewModel(moduleId))
                        txDeviceViewModel.AddModuleDefinition(
                            new ModuleViewModel(38u, moduleIdToDefinitionMap[moduleId], item.Indices, txDeviceViewModel));
                }
            }
            return deviceProcTableViewModel;
        }

        /// <summary>
        /// Uses the same grouping as the device table, but keyed by the (tx, rx) pair, and each
        /// record needs DEVICE_TX, DEVICE_RX and MODULE indices. ContainsDevicePairViewModel
        /// matches on a node's first and second index values, which DevicePairViewModel fills with
        /// tx then rx, so pairs (1, 2) and (2, 1) become separate nodes.
        /// </summary>
        private TableViewModel GetDevicePairProcTableViewModel(IEnumerator<CodecPPData> codecPPDataEnumerator, Dictionary<uint, IModuleDefinition> moduleIdToDefinitionMap)
        {
            TableViewModel devicePairProcTableViewModel = new TableViewModel("DevPairProc", 39u, null);

            while (codecPPDataEnumerator.MoveNext())
            {
                var item = codecPPDataEnumerator.Current;
                uint txDeviceId, rxDeviceId, moduleId;
                // Check if we have the TxDeviceId, RxDeviceId and Module information in their Indices
                if (!item.Indices.IdxIDValMap.TryGetValue(TABLE_INDEX.DEVICE_TX, out txDeviceId) ||
                    !item.Indices.IdxIDValMap.TryGetValue(TABLE_INDEX.DEVICE_RX, out rxDeviceId) ||
                    !item.Indices.IdxIDValMap.TryGetValue(TABLE_INDEX.MODULE, out moduleId))
                    continue;

                // if we don't know about this module definition, ignore
                if (!moduleIdToDefinitionMap.ContainsKey(moduleId))
                    continue;

                if (!devicePairProcTableViewModel.ContainsDevicePairViewModel(txDeviceId, rxDeviceId))
                {
                    string txDeviceName;
                    if (!_calibrationDataHost.GetIndexName(txDeviceId, TABLE_INDEX.DEVICE_TX, out txDeviceName))
                        txDeviceName = "Device_" + ConverterUtils.ConvertIDUInt32ToStr(txDeviceId);

                    string rxDeviceName;
                    if (!_calibrationDataHost.GetIndexName(rxDeviceId, TABLE_INDEX.DEVICE_RX, out rxDeviceName))
                        rxDeviceName = "Device_" + ConverterUtils.ConvertIDUInt32ToStr(rxDeviceId);

                    // The display text joins the two names with '&', and the node's indices hold
                    // the tx and rx ids in that order.
                    var devicePairViewModel = new DevicePairViewModel(txDeviceName, rxDeviceName, txDeviceId, rxDeviceId, devicePairProcTableViewModel);
                    var moduleDefViewModel = new ModuleViewModel(39u, moduleIdToDefinitionMap[moduleId], item.Indices, devicePairViewModel);
                    devicePairViewModel.AddModuleDefinition(moduleDefViewModel);
                    devicePairProcTableViewModel.AddDevicePairViewModel(devicePairViewModel);
                }
                else
                {
                    var devicePairViewModel = devicePairProcTableViewModel.GetDevicePairViewModel(txDeviceId, rxDeviceId);
                    if (!devicePairViewModel.ContainsModuleViewModel(moduleId))
                        devicePairViewModel.AddModuleDefinition(
                            new ModuleViewModel(39u, moduleIdToDefinitionMap[moduleId], item.Indices, devicePairViewModel));
                }
            }
            return devicePairProcTableViewModel;
        }

        /// <summary>
        /// Modules hang directly under the global table node, with no device level. A module id
        /// that is already present is skipped, so each module keeps the indices of the first record
        /// that named it.
        /// </summary>
        private TableViewModel GetGlobalTableViewModel(IEnumerator<CodecPPData> codecPPDataEnumerator, Dictionary<uint, IModuleDefinition> moduleIdToDefinitionMap)
        {
            TableViewModel globalTableViewModel = new TableViewModel("Global", 12u, null);

            while (codecPPDataEnumerator.MoveNext())
            {
                var item = codecPPDataEnumerator.Current;
                uint moduleId;
                // Check if we have Module information in the Indices
                if (!item.Indices.IdxIDValMap.TryGetValue(TABLE_INDEX.MODULE, out moduleId))
                    continue;

                // if we don't know about this module definition, ignore
                if (!moduleIdToDefinitionMap.ContainsKey(moduleId))
                    continue;

                // ContainsChildViewModel compares node IDs; here every child is a ModuleViewModel
                // whose ID is its module id.
                if (!globalTableViewModel.ContainsChildViewModel(moduleId))
                {
                    var moduleDefViewModel = new ModuleViewModel(12u, moduleIdToDefinitionMap[moduleId], item.Indices, globalTableViewModel);
                    globalTableViewModel.AddChildViewModel(moduleDefViewModel);
                }
            }

            return globalTableViewModel;
        }

        /// <summary>
        /// Only a node whose exact type is ModuleViewModel triggers the event. Table, device and
        /// device-pair nodes, and any subclass of ModuleViewModel, are ignored;
        /// previousSelectedNode is not used.
        /// </summary>
        public override void SelectedNodeChanged(INavigationNodeViewModel previousSelectedNode, INavigationNodeViewModel presentSelectedNode)
        {
            //detect the module view model
            if ((presentSelectedNode).GetType() == typeof(ModuleViewModel))
            {
                //raise event based on indices if someone has registered to it
                if (OnIndicesSelectionChanged != null)
                {
                    ModuleViewModel moduleViewModel = presentSelectedNode as ModuleViewModel;
                    // Subscribers receive the Indices captured from the record that created this
                    // module node, along with its table id and definition.
                    OnIndicesSelectionChanged(moduleViewModel.Indices, moduleViewModel.TableId, moduleViewModel.ModuleDefinition);
                }
            }
        }
    }
}
