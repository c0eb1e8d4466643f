/*
 * Edits the entry list of a drop-down config element and writes it back as XML. The constructor
 * loads the element's min/max strings and reads the sub-elements of its first child into an
 * observable list of name/value pairs. Add, Done and Discard run a small add mode: Add clears the
 * input fields, Done validates and appends the new entry, and Discard leaves the mode. Delete
 * removes the selected entry but never the last one. GetChildElementsList later checks every value
 * against the current min/max and returns one RANGE_LIST element with a RANGE child per entry.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

#endregion

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ConfigurableViews.ViewModels
{
    /// <summary>
    /// Implements IConfigElementPropertiesViewModel so the properties window can show it as its
    /// advanced editor when the display type is DROPDOWN.
    /// </summary>
    internal class ComboBoxConfigPropertiesViewModel : INotifyPropertyChanged, IConfigElementPropertiesViewModel
    {
        #region Creation1

        /// <summary>
        /// The element being edited. It supplies the initial range and entries, validates values,
        /// compares values for duplicates, and receives every min/max change.
        /// </summary>
        private IConfigurableElement _configElement;

        public ComboBoxConfigPropertiesViewModel(IConfigurableElement displayElement)
        {
            _configElement = displayElement;
            _nameValuePairsList = new ObservableCollection<NameValuePair>();
            // Add and Delete get can-execute predicates that depend on the add mode. Done and
            // Discard are created without one.
            _addCommand = new RelayCommand(ExecuteAddCommand, CanExecuteAddCommand);
            _deleteCommand = new RelayCommand(ExecuteDeleteCommand,
                CanExecuteDeleteCommand);
            _doneCommand = new RelayCommand(ExcuteDoneCommand);
            _discardCommand = new RelayCommand(ExecuteDiscardCommand);
            // Must run after the list is created, because loading adds the existing entries to it.
            InitializeViewModel();
        }

        private void InitializeViewModel()
        {
            _minValueStr = _configElement.GetMinValue();
            _maxValueStr = _configElement.GetMaxValue();
            if (_configElement.Children != null)
            {
                // Only the first child is read. Each of its sub-elements must carry both a "name"
                // and a "value" attribute, because Attribute returns null for a missing one and
                // reading Value would then throw.
                XElement displayElement = _configElement.Children.FirstOrDefault();
                if (displayElement != null)
                {
                    foreach (XElement element in displayElement.Elements())
                    {
                        _nameValuePairsList.Add(new NameValuePair(element.Attribute("name").Value,
                            element.Attribute("value").Value));
                    }
                }
            }
        }

        /// <summary>
        ///     Pass the XML elements List to Config element for further processing 
        /// </summary>
        public bool GetChildElementsList(out IList<XElement> childrensList, out string errorMsg)
        {
            // An empty list is rejected with a message, so a drop-down cannot be saved without
            // entries.
            if (_nameValuePairsList.Count <= 0)
            {
                childrensList = null;
                errorMsg = "No Name Value Pairs exist for ComboBox Entries. Please add Atleast One Entry";
                return false;
            }

            // Example: the entries ("Low","0") and ("High","1") produce RANGE_LIST containing
            // RANGE name="Low" value="0" and RANGE name="High" value="1", in list order.
            XElement rangeListElement = new XElement("RANGE_LIST");
            foreach (NameValuePair item in _nameValuePairsList)
            {
                // This three-argument check tests the value against the current min/max strings.
                // The first entry that fails stops the loop, and the method then returns no XML at
                // all.
                var isValid = _configElement.IsValidValue(_minValueStr, _maxValueStr, item.DisplayValue);
                if (isValid)
                {
                    var rangeElement = new XElement("RANGE");
                    rangeElement.Add(new XAttribute("name", item.DisplayName));
                    rangeElement.Add(new XAttribute("value", item.DisplayValue));
                    rangeListElement.Add(rangeElement);
                }
                else
                {
                    errorMsg = "Invalid Value = " + item.DisplayValue + " exists for Entry = " + item.DisplayName;
                    childrensList = null;
                    return false;
                }
            }
            // On success the list always holds exactly this one RANGE_LIST element.
            childrensList = new List<XElement>(new XElement[] {rangeListElement});
            errorMsg = string.Empty;
            return true;
        }

        #endregion

        #region Private Variables

        /// <summary>
        /// Empty until InitializeViewModel overwrites them with the element's stored bounds.
        /// </summary>
        private string _minValueStr = string.Empty;
        private string _maxValueStr = string.Empty;

        private string _newDisplayName;
        private string _newDisplayValue;
        /// <summary>
        /// True from Add until a successful Done or a Discard. While it is true, both Add and
        /// Delete are disabled.
        /// </summary>
        private bool _isValueAddingInProgress;

        private ICommand _doneCommand;
        private ICommand _discardCommand;
        private ICommand _addCommand;
        private ICommand _deleteCommand;
        private NameValuePair _selectedNameValuePair;

        private ObservableCollection<NameValuePair> _nameValuePairsList;

        #endregion

        #region Public Members

        public string MinValueStr
        {
            get { return _minValueStr; }
            set
            {
                _minValueStr = value;
                // Both bounds are passed on every change, so the element always gets this new
                // value paired with the other bound's current value.
                _configElement.SetMinMaxValue(_minValueStr, _maxValueStr);
                RaisePropertyChanged("MinValueStr");
            }
        }

        public string MaxValueStr
        {
            get { return _maxValueStr; }
            set
            {
                _maxValueStr = value;
                _configElement.SetMinMaxValue(_minValueStr, _maxValueStr);
                RaisePropertyChanged("MaxValueStr");
            }
        }

        public string NewDisplayName
        {
            get { return _newDisplayName; }
            set
            {
                _newDisplayName = value;
                RaisePropertyChanged("NewDisplayName");
            }
        }

        public string NewDisplayValue
        {
            get { return _newDisplayValue; }
            set
            {
                _newDisplayValue = value;
                RaisePropertyChanged("NewDisplayValue");
            }
        }

        public bool IsValueAddingInProgress
        {
            get { return _isValueAddingInProgress; }
            private set
            {
                _isValueAddingInProgress = value;
                RaisePropertyChanged("IsValueAddingInProgress");
            }
        }

        public ICommand DoneCommand
        {
            get { return _doneCommand; }
        }

        public ICommand DiscardCommand
        {
            get { return _discardCommand; }
        }

        public ICommand AddCommand
        {
            get { return _addCommand; }
        }

        public ICommand DeleteCommand
        {
            get { return _deleteCommand; }
        }

        public NameValuePair SelectedNameValuePair
        {
            get { return _selectedNameValuePair; }
            set
            {
                _selectedNameValuePair = value;
                RaisePropertyChanged("SelectedNameValuePair");
            }
        }

        public ObservableCollection<NameValuePair> NameValuePairsList
        {
            get { return _nameValuePairsList; }
        }

        #endregion

        #region Command Implementation

        private bool CanExecuteAddCommand(object obj)
        {
            // Prevents starting a second add while one is still open.
            return !_isValueAddingInProgress;
        }

        private void ExecuteAddCommand(object obj)
        {
            // Enters add mode and clears the name and value fields left over from any earlier
            // attempt.
            IsValueAddingInProgress = true;
            NewDisplayName = string.Empty;
            NewDisplayValue = string.Empty;
        }

        private bool CanExecuteDeleteCommand(object obj)
        {
            // Needs a selected entry, and no add may be in progress.
            return (_selectedNameValuePair != null) && !_isValueAddingInProgress;
        }

        private void ExecuteDeleteCommand(object obj)
        {
            // With one entry left, deleting is refused and a message is shown instead. This keeps
            // the list non-empty, as GetChildElementsList requires.
            if (_nameValuePairsList.Count > 1)
            {
                _nameValuePairsList.Remove(_selectedNameValuePair);
            }
            else
            {
                MessageBox.Show("Atleast one display name should present",
                    "Configurable Generic View",
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        private void ExcuteDoneCommand(object obj)
        {
            // The checks run in order: the value against the element (the single-argument
            // overload), then the name must be non-empty, then the value must not duplicate an
            // existing one. Only the first failure is reported.
            if (!_configElement.IsValidValue(_newDisplayValue))
            {
                MessageBox.Show("Invalid Value for the Config Element", "Configurable Generic View",
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else if (string.IsNullOrEmpty(_newDisplayName))
            {
                MessageBox.Show("Invalid Name for the new Value", "Configurable Generic View",
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else
            {
                // Duplicates are found with the element's AreValuesEqual rather than plain string
                // comparison, so the element decides when two value texts count as the same.
                NameValuePair existingValuePair =
                    _nameValuePairsList.FirstOrDefault(
                        item => _configElement.AreValuesEqual(item.DisplayValue, _newDisplayValue));
                if (existingValuePair != null)
                {
                    MessageBox.Show(
                        "Entered Value = " + _newDisplayValue + " matches with the Value of " + existingValuePair.DisplayName,
                        "Configurable Generic View", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                else
                {
                    _nameValuePairsList.Add(new NameValuePair(_newDisplayName, _newDisplayValue));
                    // The new entry becomes the selection. Add mode ends only here, so a rejected
                    // entry keeps the typed fields for correction.
                    SelectedNameValuePair = _nameValuePairsList.Last();
                    IsValueAddingInProgress = false;
                }
            }
        }

        private void ExecuteDiscardCommand(object obj)
        {
            // Only leaves add mode. The typed name and value stay in their fields until the next
            // Add clears them.
            IsValueAddingInProgress = false;
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // Raised only when a handler is attached.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
