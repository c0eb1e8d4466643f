/*
 * Edits a whole config element through a dropdown whose options come from the first RANGE_LIST
 * among the element's child XML nodes. Initialization maps each value string to its name, keeps
 * the first entry for a repeated value, and records the element's validity. RefreshViewFromPayload
 * selects the entry that IsCurrentValueEqualTo matches. Choosing a name, from the view or through
 * SetValue, runs OnSelectedDisplayTextChanged, which writes the matching value into the config
 * element, validates it, and updates the modified and invalid flags, the error message and the
 * data-modified event. Unlike the bit-field dropdown, edits go straight into the element rather
 * than through a bit-value-changed event.
 */
#region IMPORTS
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.Utility;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
#endregion IMPORTS

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels
{
    internal class ComboBoxTreeViewModel : ConfigElementTreeViewModel
    {
        #region PRIVATE_FIELDS
        ILogger _logger;
        private Dictionary<string, string> _valuesToDisplayTextMap;
        private List<string> _displayTextsList;
        private string _selectedValueText;
        private string _selectedDisplayText;
        #endregion PRIVATE_FIELDS

        #region PROPERTIES
        public List<string> DisplayTextsList
        {
            get { return _displayTextsList; }
        }

        public string SelectedValueText
        {
            get { return _selectedValueText; }

            private set
            {
                _selectedValueText = value;
                RaisePropertyChanged("SelectedValueText");
            }
        }

        public string SelectedDisplayText
        {
            get { return _selectedDisplayText; }

            set
            {
                if (_selectedDisplayText != value)
                {
                    _selectedDisplayText = value;
                    OnSelectedDisplayTextChanged(_selectedDisplayText);
                    RaisePropertyChanged("SelectedDisplayText");
                }
            }
        }
        #endregion PROPERTIES

        #region CONSTRUCTORS
        public ComboBoxTreeViewModel(IConfigElement configElement, BaseTreeViewModel parentNode)
            : base(configElement, parentNode)
        {
            _logger = Logger.Instance;
            InitializeViewModel();
        }
        #endregion CONSTRUCTORS

        #region METHODS
        protected override void InitializeViewModel()
        {
            base.InitializeViewModel();

            // Empty string rather than null, so the first real choice passes the setter's change
            // check.
            _selectedDisplayText = string.Empty;

            // Validity is taken from the element before any refresh, so the node can start out
            // flagged invalid.
            _hasInvalidData = !_configElement.IsValidValue();
            _valuesToDisplayTextMap = new Dictionary<string, string>();
            _displayTextsList = new List<string>();

            if (_configElement.Children != null)
            {
                // Only the first RANGE_LIST child is read; later ones are ignored.
                XElement rangeListXElem = _configElement.Children.FirstOrDefault(item => item.Name == "RANGE_LIST");
                if (rangeListXElem != null)
                {
                    string displayText;
                    string valueText;
                    foreach (XElement valueElement in rangeListXElem.Elements())
                    {
                        displayText = string.Empty;
                        valueText = string.Empty;
                        if (valueElement.Attribute("name") != null)
                        {
                            displayText = valueElement.Attribute("name").Value;
                        }

                        if (valueElement.Attribute("value") != null)
                        {
                            valueText = valueElement.Attribute("value").Value;
                        }

                        // A repeated value keeps its first name and skips the later one. For
                        // example, (1, "On") then (1, "Enabled") leaves the map as 1 to On and the
                        // list holding only On.
                        if (_valuesToDisplayTextMap.ContainsKey(valueText))
                        {
                            _logger.Log(LogMsgTypes.Warning, GetType().Name, "Same Value Exists for 2 different Display Texts = " + _valuesToDisplayTextMap[valueText] + "," + displayText);
                            continue;
                        }

                        _valuesToDisplayTextMap.Add(valueText, displayText);
                        _displayTextsList.Add(displayText);
                    }
                }
            }
        }

        /// <summary>
        /// If no key matches, the previous selection fields are left as they were rather than
        /// cleared.
        /// </summary>
        public override void RefreshViewFromPayload()
        {
            base.RefreshViewFromPayload();
            foreach (string valueStr in _valuesToDisplayTextMap.Keys)
            {
                if (_configElement.IsCurrentValueEqualTo(valueStr))
                {
                    _selectedDisplayText = _valuesToDisplayTextMap[valueStr];
                    _selectedValueText = valueStr;
                    RaisePropertyChanged("SelectedValueText");
                    RaisePropertyChanged("SelectedDisplayText");
                    break;
                }
            }
        }

        /// <summary>
        /// The loop has no break, so when several keys compare equal the last one's name ends up
        /// selected; each assignment that changes the text writes to the element. With no match,
        /// setting null skips the handler, so the element keeps its value and only the error state
        /// is set.
        /// </summary>
        public override void SetValue(string valueStr)
        {
            bool foundMatch = false;
            foreach (string valueStrKey in _valuesToDisplayTextMap.Keys)
            {
                if (_configElement.AreValuesEqual(valueStr, valueStrKey))
                {
                    SelectedDisplayText = _valuesToDisplayTextMap[valueStrKey];
                    foundMatch = true;
                }
            }
            if (!foundMatch)
            {
                SelectedDisplayText = null;
                HasInvalidData = true;
                RaiseInvalidDataAddedRemovedEvent(true);
                ErrorMessage = "Unable to find Element whose Value = " + valueStr;
            }
        }
        #endregion METHODS

        #region EVENT_HANDLERS
        /// <summary>
        /// Reverse lookup by name; the first key whose name matches is used.
        /// </summary>
        private void OnSelectedDisplayTextChanged(string displayText)
        {
            if (displayText == null)
            {
                return;
            }

            string valueStr = null;
            foreach (string valueStrKey in _valuesToDisplayTextMap.Keys)
            {
                if (_valuesToDisplayTextMap[valueStrKey].Equals(displayText))
                {
                    valueStr = valueStrKey;
                    break;
                }
            }

            bool success = false;
            if (valueStr != null)
            {
                success = _configElement.SetValue(valueStr);
            }

            // Failure covers three cases: no key for the name (success stays false), SetValue
            // rejecting the string, or the element judging its new value invalid. In the last case
            // the element already holds that value.
            if ((!success) || (!_configElement.IsValidValue()))
            {
                ModifiedStatus = MODIFIED_STATUS.UNMODIFIED;
                HasInvalidData = true;
                ErrorMessage = GetErrorMessage();
                RaiseInvalidDataAddedRemovedEvent(true);
            }
            else
            {
                // Read back from the element, so SelectedValueText shows the element's own form of
                // the value, not necessarily the map key.
                SelectedValueText = _configElement.GetValue();
                ModifiedStatus = MODIFIED_STATUS.MODIFIED;
                HasInvalidData = false;
                ErrorMessage = null;
                RaiseInvalidDataAddedRemovedEvent(false);
                RaiseDataModifiedEvent();
            }
        }
        #endregion EVENT_HANDLERS
    }
}
