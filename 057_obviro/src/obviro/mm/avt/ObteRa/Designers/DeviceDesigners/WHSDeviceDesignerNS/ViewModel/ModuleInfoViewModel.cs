/*
 * Holds one module's name/ID pair and direction text as read-only data, plus selection and
 * visibility flags that raise PropertyChanged for bindings. A new instance starts unselected and
 * hidden, so a caller must set IsVisible to show it, as DevicePairInfoViewModel does for its
 * copies.
 */
using System.ComponentModel;

namespace obviro.mm.avt.ObteRa.Designers.DeviceDesigners.WHSDeviceDesignerNS.ViewModel
{
    class ModuleInfoViewModel : INotifyPropertyChanged
    {

        #region Public Properties
        
        public NameIdViewModel ModuleNameIdViewModel
        {
            get
            {
                return _moduleNameIdViewModel;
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
                _isSelected = value;
                // No equality check, so re-assigning the same value still raises the event.
                RaisePropertyChanged("IsSelected");
            }
        }

        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            // Only code in the same assembly may change visibility; each set notifies even if the
            // value is unchanged.
            internal set
            {
                _isVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }

        public string Direction
        {
            get
            {
                return _direction;
            }
        }

        #endregion

        #region Data Members

        private NameIdViewModel _moduleNameIdViewModel;

        private bool _isSelected;
        private bool _isVisible;

        private string _direction;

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
        public ModuleInfoViewModel(string moduleName, uint moduleId, string direction)
        {
            // The id's string form is computed once inside NameIdViewModel from moduleId.
            _moduleNameIdViewModel = new NameIdViewModel(moduleName, moduleId);            
            _direction = direction;

            // Explicit starting state: hidden and unselected until a caller changes it.
            _isSelected = false;
            _isVisible = false;
        }
    }
}
