using System.Collections.ObjectModel;
using System.Linq;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions;
using obviro.mm.avt.GenericControls.PanelView.ViewModels;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.CodecPlugin.CodecPlugins.WHS9410.DataCalibration.ViewModels
{
    /// <summary>
    /// This class holds the View Model information for table nodes in the navigation panel on the left side
    /// </summary>
    public class TableViewModel : BaseNavigationNodeViewModel
    {
        /// <summary>
        /// Children are kept in a private list and exposed only through the read-only wrapper
        /// passed to Initialize, so all changes go through the Add methods.
        /// </summary>
        private ObservableCollection<INavigationNodeViewModel> m_childViewModelInternalList;
        public TableViewModel(string tableName, uint tableId, BaseNavigationNodeViewModel parentNode)
            : base(tableName, tableId, null, parentNode)
        {
            m_childViewModelInternalList = new ObservableCollection<INavigationNodeViewModel>();
            Initialize(new ReadOnlyObservableCollection<INavigationNodeViewModel>(m_childViewModelInternalList));
        }

        /// <summary>
        /// Matches on the single ID; for device pair children use ContainsDevicePairViewModel,
        /// which compares both index values.
        /// </summary>
        public bool ContainsChildViewModel(uint childId)
        {
            return (m_childViewModelInternalList.FirstOrDefault(item => item.ID == childId) != null);
        }

        /// <summary>
        /// Returns null both when no child has the id and when the matching child is not a
        /// DeviceViewModel.
        /// </summary>
        public DeviceViewModel GetChildViewModel(uint childId)
        {
            return (m_childViewModelInternalList.FirstOrDefault(item => item.ID == childId) as DeviceViewModel);
        }

        /// <summary>
        /// No duplicate check is done; callers test ContainsChildViewModel first. Always returns
        /// true.
        /// </summary>
        public bool AddChildViewModel(INavigationNodeViewModel inpChildViewModel)
        {
            m_childViewModelInternalList.Add(inpChildViewModel);
            return true;
        }

        public bool ContainsDevicePairViewModel(uint txDeviceId, uint rxDeviceId)
        {
            // Indexes positions 0 and 1 of every child's IDs, so the list must contain only nodes
            // with at least two index values or this throws.
            return (m_childViewModelInternalList.FirstOrDefault(item => ((item.IDs.IdxValueList[0] == txDeviceId) &&
                                                                        (item.IDs.IdxValueList[1] == rxDeviceId)))
                    != null);
        }

        public DevicePairViewModel GetDevicePairViewModel(uint txDeviceId, uint rxDeviceId)
        {
            return (m_childViewModelInternalList.FirstOrDefault(item => ((item.IDs.IdxValueList[0] == txDeviceId) &&
                                                                        (item.IDs.IdxValueList[1] == rxDeviceId)))
                    as DevicePairViewModel);
        }

        /// <summary>
        /// No duplicate check is done; callers test ContainsDevicePairViewModel first. Always
        /// returns true.
        /// </summary>
        public bool AddDevicePairViewModel(DevicePairViewModel inpDevicePairViewModel)
        {
            m_childViewModelInternalList.Add(inpDevicePairViewModel);
            return true;
        }
    }

    /// <summary>
    /// This class holds the View Model information for the tx rx pair node in the navigation panel on the left side
    /// </summary>
    public class DevicePairViewModel : BaseNavigationNodeViewModel
    {
        // All the Module Definitions that are available in all the Table Id's goes in here
        private ObservableCollection<INavigationNodeViewModel> m_ModuleDefinitionsInternalList;

        /// <summary>
        /// The automation id equals the display text, so two pairs with the same names get the same
        /// id.
        /// </summary>
        public string AutomationID { get { return DisplayText; } }

        public DevicePairViewModel(string txDeviceName, string rxDeviceName, uint txDeviceId, uint rxDeviceId, BaseNavigationNodeViewModel parentNode)
            : base(txDeviceName + '&' + rxDeviceName, new IndicesList(new uint[] { txDeviceId, rxDeviceId }), null, parentNode)
        {
            m_ModuleDefinitionsInternalList = new ObservableCollection<INavigationNodeViewModel>();
            Initialize(new ReadOnlyObservableCollection<INavigationNodeViewModel>(m_ModuleDefinitionsInternalList));
        }

        // Check if m_ModuleDefinitionsInternalList contains the given module module id
        public bool ContainsModuleViewModel(uint moduleId)
        {
            // Module nodes use the module id as their ID, so this tests for a module already
            // added.
            return m_ModuleDefinitionsInternalList.FirstOrDefault(item => item.ID == moduleId) != null;
        }

        public void AddModuleDefinition(ModuleViewModel moduleViewModel)
        {
            // No duplicate check is done; callers test ContainsModuleViewModel first.
            m_ModuleDefinitionsInternalList.Add(moduleViewModel);
        }

        private void ClearModulesList()
        {
            m_ModuleDefinitionsInternalList.Clear();
        }
    }

    /// <summary>
    /// This class holds the View Model information for the device node in the navigation panel on the left side
    /// </summary>
    public class DeviceViewModel : BaseNavigationNodeViewModel
    {
        // All the Module Definitions that are available in all the Table Id's goes in here
        private ObservableCollection<INavigationNodeViewModel> m_ModuleDefinitionsInternalList;

        /// <summary>
        /// The automation id equals the display text, so devices with the same name share an id.
        /// </summary>
        public string AutomationID { get { return DisplayText; } }

        public DeviceViewModel(string deviceName, uint deviceId, BaseNavigationNodeViewModel parentNode)
            : base(deviceName, deviceId, null, parentNode)
        {
            m_ModuleDefinitionsInternalList = new ObservableCollection<INavigationNodeViewModel>();
            Initialize(new ReadOnlyObservableCollection<INavigationNodeViewModel>(m_ModuleDefinitionsInternalList));
        }

        // Check if m_ModuleDefinitionsInternalList contains the given module module id
        public bool ContainsModuleViewModel(uint moduleId)
        {
            // Module nodes use the module id as their ID, so this tests for a module already
            // added.
            return m_ModuleDefinitionsInternalList.FirstOrDefault(item => item.ID == moduleId) != null;
        }

        public void AddModuleDefinition(ModuleViewModel moduleViewModel)
        {
            m_ModuleDefinitionsInternalList.Add(moduleViewModel);
        }

        private void ClearModulesList()
        {
            m_ModuleDefinitionsInternalList.Clear();
        }
    }

    /// <summary>
    /// This class holds the View Model information for a module definition in the navigation panel
    /// </summary>
    public class ModuleViewModel : BaseNavigationNodeViewModel
    {
        // Holds the Id of the table that contains this module
        private uint _tableId;
        // Holds the Module definition for this viewmodel
        private IModuleDefinition _moduleDefinition;
        // Holds the Indices for a table that contains this module
        private Indices _indices;

        public string AutomationID { get { return DisplayText; } }

        public uint TableId { get { return _tableId; } }

        public IModuleDefinition ModuleDefinition { get { return _moduleDefinition; } }

        public Indices Indices { get { return _indices; } }

        public ModuleViewModel(uint tableId, IModuleDefinition moduleDefintion, Indices indices, BaseNavigationNodeViewModel parentNode)
            : base(moduleDefintion.ModuleName, moduleDefintion.ModuleId, null, parentNode)
        {
            _tableId = tableId;
            _moduleDefinition = moduleDefintion;
            // Indices come from the one table row this node was built from and are handed on
            // unchanged when the node is selected.
            _indices = indices;
        }
    }
}
