/*
 * Prepares the properties window for one or more selected config tree items. For a single item, it
 * copies the name, policy, read-only, hidden and Q-format values directly, lists readable
 * display-type names, and creates the editor for the current display type. Choosing another
 * display type later maps the readable name back to a DISPLAY_TYPE and replaces that editor. For
 * several items, it joins their display texts and turns each flag into true or false when all
 * items agree, or null when they differ. It also blanks a Q-format that differs, hides the
 * display-type choice, and offers a min/max editor only when every element type matches.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

#endregion

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ConfigurableViews.ViewModels
{
    internal class ConfigElementPropertiesWindowViewModel : INotifyPropertyChanged
    {
        #region Creation 

        public ConfigElementPropertiesWindowViewModel(IList<ConfigElementTreeViewModel> configElementTreeViewModelsList)
        {
            InitializeViewModel(configElementTreeViewModelsList);
        }

        private void InitializeViewModel(
            IList<ConfigElementTreeViewModel> configElementTreeViewModelsList)
        {
            // An empty selection returns at once, leaving every field at its initial value and the
            // item list null.
            if (configElementTreeViewModelsList.Count == 0)
            {
                return;
            }

            // The selection is copied into a new list held by this view model.
            _currentConfigElementTreeViewModelsList =
                new List<ConfigElementTreeViewModel>(configElementTreeViewModelsList);
            if (_currentConfigElementTreeViewModelsList.Count == 1)
            {
                IConfigurableElement currentConfigurableElement =
                    _currentConfigElementTreeViewModelsList.First().ConfigurableElement;
                _configElementsName = currentConfigurableElement.Name;
                _areAllParametersBasic = (currentConfigurableElement.Policy == ELEMENT_POLICY.BASIC);
                _areAllParametersReadOnly = (currentConfigurableElement.IsReadOnly);
                _qFormat = currentConfigurableElement.QFormatValue.ToString();
                _areAllParametersHidden = (currentConfigurableElement.IsHidden);

                _displayTypeComboBoxVisibility = System.Windows.Visibility.Visible;
                _displayTypeReadableNamesList = new ObservableCollection<string>();
                string readableText;
                // A type missing from DisplayTypeToReadableTextMap is shown by its enum name;
                // OnSelectedDisplayTypeReadableNameChanged relies on this to map either form back.
                foreach (var displayTypeItem in currentConfigurableElement.ValidDisplayTypes)
                {
                    readableText = string.Empty;
                    if (Constants.DisplayTypeToReadableTextMap.TryGetValue(displayTypeItem, out readableText))
                    {
                        _displayTypeReadableNamesList.Add(readableText);
                    }
                    else
                    {
                        _displayTypeReadableNamesList.Add(displayTypeItem.ToString());
                    }

                    // Written straight to the field, not through the property, so the editor is
                    // not rebuilt during construction.
                    if (currentConfigurableElement.DisplayType == displayTypeItem)
                    {
                        _selectedDisplayTypeReadableName = _displayTypeReadableNamesList.LastOrDefault();
                    }
                }

                // May be null when the current display type has no advanced editor.
                _advancedPropertiesViewModel = GetConfigElementPropertiesViewModel(currentConfigurableElement.DisplayType,
                    currentConfigurableElement);
            }
            else //If the selection contains multiple config elements
            {
                StringBuilder configurableElementNamesBuilder = new StringBuilder();
                // Every text except the last is followed by "; ". For example, A, B and C become
                // "A; B; C".
                for (int i = 0; i < _currentConfigElementTreeViewModelsList.Count - 1; i++)
                {
                    configurableElementNamesBuilder.Append(_currentConfigElementTreeViewModelsList[i].DisplayText);
                    configurableElementNamesBuilder.Append("; ");
                }
                configurableElementNamesBuilder.Append(_currentConfigElementTreeViewModelsList.Last().DisplayText);
                _configElementsName = configurableElementNamesBuilder.ToString();

                // Example: policies BASIC and ADVANCED set both flags, giving null (mixed). All
                // BASIC gives true and all ADVANCED gives false. If no element is BASIC or
                // ADVANCED, both flags are false and the result is also null.
                bool isAnyElementBasic =
                    (_currentConfigElementTreeViewModelsList.FirstOrDefault(
                        item => (item.ConfigurableElement.Policy == ELEMENT_POLICY.BASIC)) != null);
                bool isAnyElementAdvanced =
                    (_currentConfigElementTreeViewModelsList.FirstOrDefault(
                        item => (item.ConfigurableElement.Policy == ELEMENT_POLICY.ADVANCED)) != null);
                //If both the flags are equal then we need to set the checkbox to null mode
                if (isAnyElementBasic == isAnyElementAdvanced)
                {
                    _areAllParametersBasic = null;
                }
                else
                {
                    _areAllParametersBasic = (!isAnyElementAdvanced && isAnyElementBasic);
                }

                // With at least two items, each is either hidden or not, so null here means the
                // items are mixed.
                bool isAnyElementHidden =
                    (_currentConfigElementTreeViewModelsList.FirstOrDefault(
                        item => (item.ConfigurableElement.IsHidden)) != null);
                bool isAnyElementUnHidden =
                    (_currentConfigElementTreeViewModelsList.FirstOrDefault(
                        item => (!item.ConfigurableElement.IsHidden)) != null);
                //If both the flags are equal then we need to set the checkbox to null mode
                if (isAnyElementHidden == isAnyElementUnHidden)
                {
                    _areAllParametersHidden = null;
                }
                else
                {
                    _areAllParametersHidden = (!isAnyElementUnHidden && isAnyElementHidden);
                }

                bool isAnyElementReadOnly =
                    (_currentConfigElementTreeViewModelsList.FirstOrDefault(
                        item => (item.ConfigurableElement.IsReadOnly)) != null);
                bool isAnyElementWriteable =
                    (_currentConfigElementTreeViewModelsList.FirstOrDefault(
                        item => (!item.ConfigurableElement.IsReadOnly)) != null);
                //If both the flags are equal then we need to set the checkbox to null mode
                if (isAnyElementReadOnly == isAnyElementWriteable)
                {
                    _areAllParametersReadOnly = null;
                }
                else
                {
                    _areAllParametersReadOnly = (!isAnyElementWriteable && isAnyElementReadOnly);
                }

                // Every item is compared with the first. For example, "Q15", "Q15", "Q31" leave
                // QFormat empty, while three "Q15" keep "Q15".
                string firstElementQFormat = _currentConfigElementTreeViewModelsList.First().ConfigurableElement.QFormatValue;
                _qFormat = firstElementQFormat.ToString();
                var nonMatchingItem =
                    (_currentConfigElementTreeViewModelsList.FirstOrDefault(
                        item => item.ConfigurableElement.QFormatValue != firstElementQFormat));
                if (nonMatchingItem != null)
                {
                    _qFormat = string.Empty;
                }

                // The display type cannot be changed for a multiple selection, so the combo is
                // hidden and has no list.
                _displayTypeComboBoxVisibility = System.Windows.Visibility.Collapsed;
                _displayTypeReadableNamesList = null;

                var firstSelectedItem = _currentConfigElementTreeViewModelsList.FirstOrDefault();
                if (firstSelectedItem != null)
                {
                    // If any element type differs from the first, no advanced editor is set and
                    // the field stays null.
                    ELEMENT_TYPE firstElementType =
                        firstSelectedItem.ConfigurableElement.ElementType;
                    bool isThereAnyMisMatch = false;
                    foreach (var eachSelectedItem in _currentConfigElementTreeViewModelsList)
                    {
                        var currentConfigurableElement = eachSelectedItem.ConfigurableElement;
                        if (currentConfigurableElement.ElementType != firstElementType)
                        {
                            isThereAnyMisMatch = true;
                            break;
                        }
                    }

                    if (!isThereAnyMisMatch)
                    {
                        // Created without bounds, so it starts at its own defaults instead of any
                        // element's min/max.
                        _advancedPropertiesViewModel = new MinMaxConfigPropertiesViewModel();
                    }
                }
            }
        }

        #endregion

        #region Private Members

        private IList<ConfigElementTreeViewModel> _currentConfigElementTreeViewModelsList;
        private string _configElementsName;
        /// <summary>
        /// Tri-state flags: null means the selected elements disagree, or that nothing has been
        /// loaded yet.
        /// </summary>
        private bool? _areAllParametersBasic = null;
        private bool? _areAllParametersReadOnly = null;
        /// <summary>
        /// Empty when a multiple selection has differing Q-formats.
        /// </summary>
        private string _qFormat = null;
        private bool? _areAllParametersHidden = null;
        private System.Windows.Visibility _displayTypeComboBoxVisibility;
        private ObservableCollection<string> _displayTypeReadableNamesList;
        private string _selectedDisplayTypeReadableName;
        /// <summary>
        /// The editor for the current display type. It is null when the type has none or the
        /// selection does not qualify.
        /// </summary>
        private IConfigElementPropertiesViewModel _advancedPropertiesViewModel;

        #endregion

        #region Public Members

        public IList<ConfigElementTreeViewModel> CurrentConfigElementTreeViewModelsList
        {
            get { return _currentConfigElementTreeViewModelsList; }
        }

        public string ConfigElementsName
        {
            get { return _configElementsName; }
        }

        public bool? AreAllParametersBasic
        {
            get { return _areAllParametersBasic; }
            set
            {
                _areAllParametersBasic = value;
                RaisePropertyChanged("AreAllParametersBasic");
            }
        }

        public bool? AreAllParametersReadOnly
        {
            get { return _areAllParametersReadOnly; }
            set
            {
                _areAllParametersReadOnly = value;
                RaisePropertyChanged("AreAllParametersReadOnly");
            }
        }

        public string QFormat
        {
            get { return _qFormat; }
            set
            {
                _qFormat = value;
                RaisePropertyChanged("QFormat");
            }
        }

        public bool? AreAllParametersHidden
        {
            get { return _areAllParametersHidden; }
            set
            {
                _areAllParametersHidden = value;
                RaisePropertyChanged("AreAllParametersHidden");
            }
        }

        public System.Windows.Visibility DisplayTypeComboBoxVisibility
        {
            get { return _displayTypeComboBoxVisibility; }
        }

        public ObservableCollection<string> DisplayTypeReadableNamesList
        {
            get { return _displayTypeReadableNamesList; }
        }

        public string SelectedDisplayTypeReadableName
        {
            get { return _selectedDisplayTypeReadableName; }
            set
            {
                _selectedDisplayTypeReadableName = value;
                // Runs before the change notification, so a new editor is already in place when
                // listeners react.
                OnSelectedDisplayTypeReadableNameChanged(_selectedDisplayTypeReadableName);
                RaisePropertyChanged("SelectedDisplayTypeReadableName");
            }
        }

        private void OnSelectedDisplayTypeReadableNameChanged(string newDisplayTypeReadableName)
        {
            DISPLAY_TYPE newDisplayType;
            // Reverse lookup: a readable text found among the map's values gives its key (the
            // first match). Any other text is taken to be an enum name and parsed.
            if (Constants.DisplayTypeToReadableTextMap.ContainsValue(newDisplayTypeReadableName))
            {
                newDisplayType =
                    Constants.DisplayTypeToReadableTextMap.FirstOrDefault(item => item.Value == newDisplayTypeReadableName).Key;
            }
            else
            {
                newDisplayType = (DISPLAY_TYPE) Enum.Parse(typeof (DISPLAY_TYPE), newDisplayTypeReadableName);
            }
            // The editor is rebuilt from the first selected element. Unsaved edits in the previous
            // editor are dropped with it.
            AdvancedPropertiesViewModel = GetConfigElementPropertiesViewModel(newDisplayType,
                _currentConfigElementTreeViewModelsList.FirstOrDefault().ConfigurableElement);
        }

        public IConfigElementPropertiesViewModel AdvancedPropertiesViewModel
        {
            get { return _advancedPropertiesViewModel; }
            private set
            {
                _advancedPropertiesViewModel = value;
                RaisePropertyChanged("AdvancedPropertiesViewModel");
            }
        }

        #endregion

        #region Static Helper Methods

        /// <summary>
        /// Maps a display type to its editor: drop-down, check box, or min/max limits for the
        /// slider, text box and file types. Any other type returns null, meaning
        /// no advanced editor.
        /// </summary>
        private static IConfigElementPropertiesViewModel GetConfigElementPropertiesViewModel(DISPLAY_TYPE displayType,
            IConfigurableElement configurableElement)
        {
            // Stays null for any display type not handled below.
            IConfigElementPropertiesViewModel configElementPropertyViewModel = null;
            if (displayType == DISPLAY_TYPE.DROPDOWN)
            {
                configElementPropertyViewModel = new ComboBoxConfigPropertiesViewModel(configurableElement);
            }
            else if (displayType == DISPLAY_TYPE.CHECKBOX)
            {
                configElementPropertyViewModel = new CheckBoxConfigPropertiesViewModel(configurableElement);
            }
            else if (displayType == DISPLAY_TYPE.SLIDER ||
                     displayType == DISPLAY_TYPE.TEXTBOX ||
                     displayType == DISPLAY_TYPE.FILE
                )
            {
                // Bounds are read from the element once, when the editor is created.
                configElementPropertyViewModel = new MinMaxConfigPropertiesViewModel()
                {
                    MinValueStr = configurableElement.GetMinValue(),
                    MaxValueStr = configurableElement.GetMaxValue()
                };
            }
            return configElementPropertyViewModel;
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
