using System.Linq.Expressions;
using System.ComponentModel;


namespace obviro.mm.avt.FluenceCustomControls.Views.AFCoeff
{
    public class CheckBoxViewModel : INotifyPropertyChanged
    {
        #region declaration
        bool _isChecked;
        string _checkBoxText;
        #endregion

        #region Properties
        /// <summary>
        /// Bound to checkbox status.
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                // Raised on every set, even when the value is unchanged, so bound views refresh
                // each time.
                RaisePropertyChanged("IsChecked");
            }
        }
        /// <summary>
        /// Bound to Text of the checkbox.
        /// </summary>
        public string CheckBoxText
        {
            get { return _checkBoxText; }
            set
            {
                // Unlike IsChecked, this raises no PropertyChanged, so a view already bound keeps
                // showing the old text.
                _checkBoxText = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Constructor.
        /// </summary>
        public CheckBoxViewModel(bool check, string text)
        {
            // Fields are written directly, so construction raises no PropertyChanged event.
            _isChecked = check;
            _checkBoxText = text;
        }
        /// <summary>
        /// Raises the Property changed event. that informs the GUI to update the property.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, and raising it is skipped.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Triggers when a property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

    }
}
