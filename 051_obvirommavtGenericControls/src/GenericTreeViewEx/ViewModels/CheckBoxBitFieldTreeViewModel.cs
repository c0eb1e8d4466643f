/*
 * Shows one bit field of a config element as a three-state check box. Two reference strings are
 * built at initialization: by default the masked zero and the mask itself, each replaceable by
 * RANGE_LIST entries named checked or unchecked. RefreshViewFromPayload masks the element's
 * current value, compares it to those strings and sets the state fields directly, so no edit is
 * recorded. IsChecked, set by the view or by SetValue, runs OnCheckBoxStatusChanged, which updates
 * ValueStr, the modified and invalid flags, and raises the bit-value-changed event. The
 * constructor runs InitializeViewModel first, since refresh and SetValue rely on the reference
 * strings.
 */
#region IMPORTS
using System.Linq;
using System.Xml.Linq;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.Utility;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
#endregion IMPORTS

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels
{
    internal class CheckBoxBitFieldTreeViewModel : BitFieldTreeViewModel
    {
        #region PRIVATE_FIELDS
        /// <summary>
        /// Value shown when unchecked; compared to the masked payload with AreValuesEqual, so
        /// equality is decided by the element, not by plain string comparison.
        /// </summary>
        private string _uncheckedValueStr;
        private string _checkedValueStr;
        /// <summary>
        /// Null means the masked value matched neither reference string, which the handler treats
        /// as invalid data.
        /// </summary>
        private bool? _isChecked;
        private string _valueStr;
        #endregion PRIVATE_FIELDS

        #region PROPERTIES
        /// <summary>
        /// Reports the same backing field as ValueStr.
        /// </summary>
        public override string CurrentValueStr
        {
            get { return _valueStr; }
        }

        public bool? IsChecked
        {
            get { return _isChecked; }

            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    // The handler runs before the notification, so IsChecked listeners already see
                    // the new ValueStr and status flags.
                    OnCheckBoxStatusChanged(_isChecked);
                    RaisePropertyChanged("IsChecked");
                }
            }
        }

        public string ValueStr
        {
            get { return _valueStr; }

            private set
            {
                if (_valueStr != value)
                {
                    _valueStr = value;
                    RaisePropertyChanged("ValueStr");
                }
            }
        }
        #endregion PROPERTIES

        #region CONSTRUCTORS
        public CheckBoxBitFieldTreeViewModel(BaseTreeViewModel parentNode, XElement bitFieldXElement, IConfigElement configElement)
            : base(parentNode, configElement)
        {
            InitializeViewModel(bitFieldXElement);
        }
        #endregion CONSTRUCTORS

        #region METHODS
        protected override void InitializeViewModel(XElement bitFieldXElement)
        {
            base.InitializeViewModel(bitFieldXElement);

            // The state starts indeterminate and empty until the first refresh reads the payload.
            _valueStr = string.Empty;
            _isChecked = null;
            // Unchecked defaults to the masked "0x0"; checked defaults to the mask masked by
            // itself, i.e. every bit of the field set.
            _uncheckedValueStr = GetBitFieldValueString(_configElement.ElementType, "0x0", _bitMask);
            _checkedValueStr = GetBitFieldValueString(_configElement.ElementType, _bitMask, _bitMask);

            XAttribute descAttrib = bitFieldXElement.Attribute("description");
            if (descAttrib != null)
            {
                _toolTipString = descAttrib.Value;
                _isToolTipEnabled = !string.IsNullOrEmpty(_toolTipString);
            }

            var rangeListXElem = bitFieldXElement.Elements("RANGE_LIST").FirstOrDefault();
            if (rangeListXElem != null)
            {
                string displayText;
                // Entries whose name is neither checked nor unchecked, or that lack a value
                // attribute, are skipped; if a name repeats, the later entry wins.
                foreach (XElement valueElement in rangeListXElem.Elements())
                {
                    if (valueElement.Attribute("name") != null)
                    {
                        // Lowercased, so "Checked" and "CHECKED" both match.
                        displayText = valueElement.Attribute("name").Value.ToLower();
                        if (displayText.Equals("checked") && (valueElement.Attribute("value") != null))
                        {
                            _checkedValueStr = valueElement.Attribute("value").Value;
                        }
                        else if (displayText.Equals("unchecked") && (valueElement.Attribute("value") != null))
                        {
                            _uncheckedValueStr = valueElement.Attribute("value").Value;
                        }
                    }
                }
            }
        }

        public override void RefreshViewFromPayload()
        {
            // Only the bits under _bitMask take part in the comparison.
            string valueStr = GetBitFieldValueString(_configElement.ElementType, _configElement.GetValue(), _bitMask);
            // Unchecked is tested first, so if both reference strings compare equal, a matching
            // payload shows as unchecked.
            if (_configElement.AreValuesEqual(valueStr, _uncheckedValueStr))
            {
                // Fields are written directly so the change handler does not run and a refresh is
                // not counted as an edit.
                _isChecked = false;
                _valueStr = _uncheckedValueStr;
            }
            else if (_configElement.AreValuesEqual(valueStr, _checkedValueStr))
            {
                _isChecked = true;
                _valueStr = _checkedValueStr;
            }
            else
            {
                _isChecked = null;
                _valueStr = valueStr;
            }
            
            // Both notifications are raised even when nothing changed, so the view always redraws
            // after a refresh.
            RaisePropertyChanged("ValueStr");
            RaisePropertyChanged("IsChecked");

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

            // A refresh takes the payload as the new baseline, clearing any earlier modified mark.
            if (ModifiedStatus == MODIFIED_STATUS.MODIFIED)
            {
                ModifiedStatus = MODIFIED_STATUS.UNMODIFIED;
            }
        }

        /// <summary>
        /// Goes through the IsChecked setter so the normal edit path runs; if the resolved state
        /// equals the current one, nothing happens.
        /// </summary>
        public override void SetValue(string valueStr)
        {
            string realValueStr = GetBitFieldValueString(_configElement.ElementType, valueStr, _bitMask);
            if (_configElement.AreValuesEqual(_checkedValueStr, realValueStr))
            {
                IsChecked = true;
            }
            else if (_configElement.AreValuesEqual(_uncheckedValueStr, realValueStr))
            {
                IsChecked = false;
            }
            else
            {
                IsChecked = null;
            }
        }
        #endregion METHODS

        #region EVENT_HANDLERS
        private void OnCheckBoxStatusChanged(bool? isCheckedStatus)
        {
            // Indeterminate leaves ValueStr at its previous text, marks the node invalid, and
            // raises no bit-value change.
            if (isCheckedStatus == null)
            {
                ModifiedStatus = MODIFIED_STATUS.UNMODIFIED;
                HasInvalidData = true;
                RaiseInvalidDataAddedRemovedEvent(true);
            }
            else
            {
                if (!((bool)isCheckedStatus))
                {
                    ValueStr = _uncheckedValueStr;
                }
                else
                {
                    ValueStr = _checkedValueStr;
                }
                ModifiedStatus = MODIFIED_STATUS.MODIFIED;
                HasInvalidData = false;
                RaiseInvalidDataAddedRemovedEvent(false);
                
                RaiseBitValueChanged();
            }
        }
        #endregion EVENT_HANDLERS
    }
}
