/*
 * Shows one bit field as a dropdown of named values taken from the bit field's RANGE_LIST.
 * Initialization builds a value-to-name map and a name list in XML order. RefreshViewFromPayload
 * masks the element's value, finds the first map key that AreValuesEqual accepts and writes the
 * selection fields directly, so nothing is marked edited. Choosing a name, either from the view or
 * through SetValue, runs OnSelectedDisplayTextChanged, which looks up the value for that name,
 * stores it, marks the node modified and raises the bit-value-changed event. Without a RANGE_LIST
 * the map and list stay null.
 */
#region IMPORTS
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.Utility;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
#endregion IMPORTS

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels
{
    internal class ComboBoxBitFieldTreeViewModel : BitFieldTreeViewModel
    {
        #region PRIVATE_FIELDS
        /// <summary>
        /// Keys are value strings exactly as written in the XML; lookups iterate and use
        /// AreValuesEqual instead of indexing by key.
        /// </summary>
        private Dictionary<string, string> _valuesToDisplayTextMap;
        /// <summary>
        /// Feeds the dropdown items in RANGE_LIST order, including duplicates of a name.
        /// </summary>
        private List<string> _displayTextsList;
        private string _selectedValueText;
        private string _selectedDisplayText;
        #endregion PRIVATE_FIELDS

        #region PROPERTIES
        /// <summary>
        /// Null after a refresh whose masked payload matched no entry.
        /// </summary>
        public override string CurrentValueStr
        {
            get { return _selectedValueText; }
        }

        public List<string> DisplayTextsList
        {
            get { return _displayTextsList; }
        }

        public string SelectedValueText
        {
            get { return _selectedValueText; }

            // Raises no notification; the view is told only about SelectedDisplayText.
            private set
            {
                _selectedValueText = value;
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
                    // The handler runs before the notification, so SelectedValueText is already
                    // updated when listeners react.
                    OnSelectedDisplayTextChanged(_selectedDisplayText);
                    RaisePropertyChanged("SelectedDisplayText");
                }
            }
        }
        #endregion PROPERTIES

        #region CONSTRUCTORS
        public ComboBoxBitFieldTreeViewModel(BaseTreeViewModel parentNode, XElement bitFieldXElement, IConfigElement configElement)
            : base(parentNode, configElement)
        {
            InitializeViewModel(bitFieldXElement);
        }
        #endregion CONSTRUCTORS

        #region METHODS
        protected override void InitializeViewModel(XElement bitFieldXElement)
        {
            base.InitializeViewModel(bitFieldXElement);

            XAttribute descAttrib = bitFieldXElement.Attribute("description");
            if (descAttrib != null)
            {
                _toolTipString = descAttrib.Value;
                _isToolTipEnabled = !string.IsNullOrEmpty(_toolTipString);
            }

            var rangeListXElem = bitFieldXElement.Elements("RANGE_LIST").FirstOrDefault();
            if (rangeListXElem != null)
            {
                _valuesToDisplayTextMap = new Dictionary<string, string>();
                _displayTextsList = new List<string>();

                string displayText;
                string valueText;
                // Missing name or value attributes become empty strings. Dictionary.Add throws
                // ArgumentException on a repeated value, including two entries that both lack a
                // value.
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

                    _valuesToDisplayTextMap.Add(valueText, displayText);
                    _displayTextsList.Add(displayText);
                }
            }
        }

        public override void RefreshViewFromPayload()
        {
            // Only the bits under _bitMask take part in matching.
            string valueStr = GetBitFieldValueString(_configElement.ElementType, _configElement.GetValue(), _bitMask);

            if (_valuesToDisplayTextMap != null)
            {
                // Cleared first, so a payload that matches nothing leaves both null and the
                // dropdown shows no selection.
                _selectedDisplayText = null;
                _selectedValueText = null;
                foreach (string valueStrKey in _valuesToDisplayTextMap.Keys)
                {
                    if (_configElement.AreValuesEqual(valueStrKey, valueStr))
                    {
                        _selectedDisplayText = _valuesToDisplayTextMap[valueStrKey];
                        // Stores the masked payload string rather than the map key, which may be
                        // written differently but compare equal.
                        _selectedValueText = valueStr;
                        break;
                    }
                }
                RaisePropertyChanged("SelectedDisplayText");
            }

            if (!_configElement.IsValidValue())
            {
                HasInvalidData = true;
                RaiseInvalidDataAddedRemovedEvent(true);
            }
            else
            {
                HasInvalidData = false;
                RaiseInvalidDataAddedRemovedEvent(false);
            }


            // A refresh takes the payload as the new baseline and clears any modified mark.
            if (ModifiedStatus == MODIFIED_STATUS.MODIFIED)
            {
                ModifiedStatus = MODIFIED_STATUS.UNMODIFIED;
            }
        }

        /// <summary>
        /// If the matched name is already selected, the setter does nothing and the node is not
        /// marked modified. If nothing matches, setting null makes the handler return at once, so
        /// only the invalid flag changes.
        /// </summary>
        public override void SetValue(string valueStr1)
        {
            string valueStr = GetBitFieldValueString(_configElement.ElementType, valueStr1, _bitMask);
            bool foundMatch = false;
            if (_valuesToDisplayTextMap != null)
            {
                foreach (string valueStrKey in _valuesToDisplayTextMap.Keys)
                {
                    if (_configElement.AreValuesEqual(valueStrKey, valueStr))
                    {
                        SelectedDisplayText = _valuesToDisplayTextMap[valueStrKey];
                        foundMatch = true;
                        break;
                    }
                }
            }

            if (!foundMatch)
            {
                SelectedDisplayText = null;
                HasInvalidData = true;
                RaiseInvalidDataAddedRemovedEvent(true);
            }
            else
            {
                HasInvalidData = false;
                RaiseInvalidDataAddedRemovedEvent(false);
            }
        }
        #endregion METHODS

        #region EVENT_HANDLERS
        /// <summary>
        /// Reverse lookup by name: if two values share a name, the first key in the dictionary's
        /// enumeration wins. Null means no selection and changes nothing.
        /// </summary>
        private void OnSelectedDisplayTextChanged(string selectedDisplayText)
        {
            if (selectedDisplayText == null)
            {
                return;
            }

            foreach (string valueText in _valuesToDisplayTextMap.Keys)
            {
                if (_valuesToDisplayTextMap[valueText].Equals(selectedDisplayText))
                {
                    SelectedValueText = valueText;
                    ModifiedStatus = MODIFIED_STATUS.MODIFIED;
                    
                    RaiseBitValueChanged();
                    break;
                }
            }
        }
        #endregion EVENT_HANDLERS
    }
}
