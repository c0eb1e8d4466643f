/*
 * Holds one editable drop-down entry, made of a display name and its value text. Each setter
 * raises PropertyChanged so that bound views refresh, and the combo-box editor creates, lists,
 * compares and serializes these pairs.
 */
using System.ComponentModel;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ConfigurableViews.ViewModels
{
    internal class NameValuePair : INotifyPropertyChanged
    {
        #region Creation & Variables

        public NameValuePair(string displayName, string displayValue)
        {
            _displayName = displayName;
            _displayValue = displayValue;
        }

        /// <summary>
        /// Starts both name and value as empty strings rather than null.
        /// </summary>
        public NameValuePair()
            : this(string.Empty, string.Empty)
        {
        }

        private string _displayName;
        private string _displayValue;

        #endregion

        #region Public Members

        public string DisplayName
        {
            get 
            { 
                return _displayName; 
            }
            set
            {
                // The field is set before notifying, so handlers read the new name.
                _displayName = value;
                RaisePropertyChanged("DisplayName");
            }
        }

        public string DisplayValue
        {
            get 
            {
                return _displayValue; 
            }
            set
            {
                // The field is set before notifying, so handlers read the new value.
                _displayValue = value;
                RaisePropertyChanged("DisplayValue");
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
