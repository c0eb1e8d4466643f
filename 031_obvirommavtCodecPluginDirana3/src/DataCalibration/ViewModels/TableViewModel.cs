/*
 * A table node in the navigation tree, with its devices as child nodes. Devices are kept in a
 * private list that the base class sees only as read-only. Device IDs are unique within one table.
 * A device with an ID that is already present is refused by AddDeviceViewModel;
 * UpdateDeviceViewModel instead merges it into the existing node.
 */
using System;
using System.Collections.ObjectModel;
using obviro.mm.avt.GenericControls.PanelView.ViewModels;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions;

namespace obviro.mm.avt.CodecPlugin.Dirana3.DataCalibration.ViewModels
{
    public class TableViewModel : BaseNavigationNodeViewModel
    {
        /// <summary>
        /// This is the writable list behind ChildNodes. Devices enter it only through
        /// AddDeviceViewModel.
        /// </summary>
        private ObservableCollection<INavigationNodeViewModel> m_deviceViewModelInternalList;
        #region Constructors

        public TableViewModel(string tableName, uint tableId, BaseNavigationNodeViewModel parentNode)
            : base(tableName, tableId, null, parentNode)
        {
            m_deviceViewModelInternalList = new ObservableCollection<INavigationNodeViewModel>();
            base.Initialize(new ReadOnlyObservableCollection<INavigationNodeViewModel>(m_deviceViewModelInternalList));
        }
        #endregion
        
        #region overridden 

        protected override void OnExpandCollapsed(object isExpanded)
        {
            Console.WriteLine("I came here");
        }
        #endregion

        #region Public APIs

        public DeviceViewModel GetDeviceViewModel(uint deviceId)
        {
            // This is a linear search by device ID. The first match is returned, and null is
            // returned when there is none.
            foreach (DeviceViewModel deviceViewModel in m_deviceViewModelInternalList)
            {
                if (deviceViewModel.ID == deviceId)
                {
                    return deviceViewModel;
                }
            }
            return null;
        }

        /// <summary>
        /// Updaste the DeviceViewModel for the particular TableViewModel.
        /// </summary>
        /// <param name="inpDeviceViewModel"></param>
        /// <returns></returns>
        public Boolean UpdateDeviceViewModel(DeviceViewModel inpDeviceViewModel)
        {
            //get the device viewmodel from the list.
            DeviceViewModel deviceViewModel = this.GetDeviceViewModel(inpDeviceViewModel.ID);
            // If the stored node is the same instance as the argument, there is nothing to merge.
            if (deviceViewModel == inpDeviceViewModel)
            {
                return true;
            }
            // The merge overwrites the display text and appends only modules whose IDs the stored
            // device lacks. Modules already on the stored device are kept as they are.
            deviceViewModel.DisplayText = inpDeviceViewModel.DisplayText;
            foreach(ModuleDefinitionViewModel moduleDef in inpDeviceViewModel.ChildNodes)
            {
                deviceViewModel.AddModuleDefinition(moduleDef);    // adds only if the module is not already available.
            }
            return true;
        }
        /// <summary>
        /// Append a device viewModel for the corresponding table.
        /// </summary>
        /// <param name="inpDeviceViewModel"></param>
        /// <returns></returns>
        public Boolean AddDeviceViewModel(DeviceViewModel inpDeviceViewModel)
        {
            //make sure the device is not already present.
            if (this.GetDeviceViewModel(inpDeviceViewModel.ID) != null)
            {
                return false;
            }
            // Unlike DeviceViewModel.AddModuleDefinition, this stores the argument instance itself
            // rather than a copy.
            m_deviceViewModelInternalList.Add(inpDeviceViewModel);
            return true;
        }
        #endregion

    }
}
