/*
 * Binds one device, by id and name, to a list of module entries for display, raising
 * PropertyChanged when selection or visibility changes. The constructor copies each given module
 * entry into a fresh ModuleInfoViewModel that is visible and unselected, so selecting modules here
 * does not touch the caller's objects. ClearAllModulesSelection unselects every copied module.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace obviro.mm.avt.ObteRa.Designers.DeviceDesigners.WHSDeviceDesignerNS.ViewModel
{
    class DevicePairInfoViewModel : INotifyPropertyChanged
    {

        #region Public Properties

        public uint DeviceId
        {
            get
            {
                return _deviceId;
            }
        }

        public string DeviceName
        {
            get
            {
                return _deviceName;
            }
        }

        public ObservableCollection<ModuleInfoViewModel> ModuleInfoViewModelsList
        {
            get
            {
                return _moduleInfoViewModelsList;
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;

            }
            set
            {
                // No equality check, so assigning the same value still notifies listeners.
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            // Only code in the same assembly can change visibility; each set raises IsVisible even
            // when the value is unchanged.
            internal set
            {
                _isVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }

        #endregion

        #region Data Members

        private uint _deviceId;
        private string _deviceName;
        private ObservableCollection<ModuleInfoViewModel> _moduleInfoViewModelsList;

        private bool _isSelected;
        private bool _isVisible;

        #endregion

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public DevicePairInfoViewModel(uint deviceId, string deviceName, ObservableCollection<ModuleInfoViewModel> moduleInfoViewModelsList)
        {
            _deviceId = deviceId;
            _deviceName = deviceName;

            // A new collection with new entries: each copy keeps name, id and direction but starts
            // unselected and visible, whatever state the source entry had; a null list argument
            // makes the foreach throw.
            _moduleInfoViewModelsList = new ObservableCollection<ModuleInfoViewModel>();
            foreach (ModuleInfoViewModel modInfoVM in moduleInfoViewModelsList)
            {
                ModuleInfoViewModel newModInfoVm = new ModuleInfoViewModel(modInfoVM.ModuleNameIdViewModel.Name, modInfoVM.ModuleNameIdViewModel.Id, modInfoVM.Direction);
                newModInfoVm.IsVisible = true;
                _moduleInfoViewModelsList.Add(newModInfoVm);
            }
        }

        /// <summary>
        /// Each module raises its own IsSelected change; the device's IsSelected is left as it was.
        /// </summary>
        public void ClearAllModulesSelection()
        {
            foreach (ModuleInfoViewModel modInfoVM in _moduleInfoViewModelsList)
            {
                modInfoVM.IsSelected = false;
            }
        }
    }
}
