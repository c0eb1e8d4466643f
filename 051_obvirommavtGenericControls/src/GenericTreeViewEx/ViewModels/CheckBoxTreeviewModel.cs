/*
 * Maps a config element onto a three-state checkbox by comparing the element's current value with
 * a checked string and an unchecked string. Those strings default to "0x01" and "0x00", and
 * InitializeViewModel replaces them with the values of the "enabled" and "disabled" entries under
 * the element's RANGE_LIST child. RefreshViewFromPayload reads the element into the checkbox
 * without writing back. IsChecked and SetValue write through SetConfigElementValue, which stores
 * the matching string and updates the modified and invalid-data status and events.
 * InitializeViewModel must run before either direction, because both depend on the two value
 * strings.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.Utility;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels
{
    class CheckBoxTreeViewModel : ConfigElementTreeViewModel
    {
        private string _uncheckedValueStr;

        private string _checkedValueStr;

        /// <summary>
        /// Null is the indeterminate state, meaning the element's value matches neither the checked
        /// nor the unchecked string.
        /// </summary>
        private bool? _isChecked;

        private string _valueStr;
        
        /// <summary>
        /// Setting the value the property already holds does nothing, so it causes no write to the
        /// element and no event.
        /// </summary>
        public bool? IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    // The element is written before the change notification, so bound views see
                    // the status set by SetConfigElementValue.
                    SetConfigElementValue(_isChecked);
                    RaisePropertyChanged("IsChecked");
                }
            }
        }

        /// <summary>
        /// Refreshed from the element after a successful write and on RefreshViewFromPayload, so it
        /// shows the element's own text rather than the string that was written.
        /// </summary>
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

        public CheckBoxTreeViewModel(IConfigElement configElement, BaseTreeViewModel parentNode)
            : base(configElement, parentNode)
        {
            InitializeViewModel();
        }

        protected override void InitializeViewModel()
        {
            base.InitializeViewModel();
            //Initialize value binding members
            _valueStr = string.Empty;
            _isChecked = null;

            _uncheckedValueStr = "0x00";
            _checkedValueStr = "0x01";
            // Only the first RANGE_LIST child is searched, and in it the first entries named
            // "enabled" and "disabled". A missing entry keeps its default value.
            if (_configElement.Children != null)
            {
                XElement rangeListNode = _configElement.Children.FirstOrDefault(item => item.Name == XName.Get("RANGE_LIST"));
                if(rangeListNode != null)
                {
                    XElement enabledNode = rangeListNode.Elements().FirstOrDefault(item => item.Attribute(XName.Get("name")).Value == "enabled");
                    if (enabledNode != null)
                    {
                        _checkedValueStr = enabledNode.Attribute(XName.Get("value")).Value;
                    }

                    XElement disabledNode = rangeListNode.Elements().FirstOrDefault(item => item.Attribute(XName.Get("name")).Value == "disabled");
                    if (disabledNode != null)
                    {
                        _uncheckedValueStr = disabledNode.Attribute(XName.Get("value")).Value;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the backing field instead of IsChecked, so a refresh neither writes back to the
        /// element nor marks it modified. The change event is therefore raised by hand. The checked
        /// string is tested first, so if both strings match the current value the box shows
        /// checked.
        /// </summary>
        public override void RefreshViewFromPayload()
        {
            base.RefreshViewFromPayload();
            ValueStr = _configElement.GetValue();

            if(_configElement.IsCurrentValueEqualTo(_checkedValueStr))
            {
                _isChecked = true;
            }
            else if(_configElement.IsCurrentValueEqualTo(_uncheckedValueStr))
            {
                _isChecked = false;
            }
            else
            {
                _isChecked = null;
            }
            RaisePropertyChanged("IsChecked");
        }

        /// <summary>
        /// Compares with the element's AreValuesEqual rather than string equality, then assigns
        /// through IsChecked so the result is written to the element. A string that matches neither
        /// value gives null, which writes an empty string.
        /// </summary>
        public override void SetValue(string valueStr)
        {
            if (_configElement.AreValuesEqual(_checkedValueStr, valueStr))
            {
                IsChecked = true;
            }
            else if (_configElement.AreValuesEqual(_uncheckedValueStr, valueStr))
            {
                IsChecked = false;
            }
            else
            {
                IsChecked = null;
            }
        }

        /// <summary>
        /// True writes the checked string, false writes the unchecked string, and null writes
        /// string.Empty.
        /// </summary>
        private void SetConfigElementValue(bool? isChecked)
        {
            string valueStr = string.Empty;
            if(isChecked == true)
            {
                valueStr = _checkedValueStr;
            }
            else if(isChecked == false)
            {
                valueStr = _uncheckedValueStr;
            }
            
            //else leave the valueStr as string.empty so that the UI can reflect the indeterminate state of the checkbox

            bool result = _configElement.SetValue(valueStr);
            // A rejected write or an invalid stored value resets the status to UNMODIFIED and
            // raises the invalid-data event with true. Success marks the node MODIFIED, clears the
            // error and raises the event with false plus a data-modified event.
            if (!result || !_configElement.IsValidValue())
            {//set value function returned falied 
                ModifiedStatus = MODIFIED_STATUS.UNMODIFIED;
                HasInvalidData = true;
                ErrorMessage = GetErrorMessage();
                RaiseInvalidDataAddedRemovedEvent(true);
            }
            else
            {//set value function returned sucessfully
                ValueStr = _configElement.GetValue();
                ModifiedStatus = MODIFIED_STATUS.MODIFIED;
                HasInvalidData = false;
                ErrorMessage = null;
                RaiseInvalidDataAddedRemovedEvent(false);
                RaiseDataModifiedEvent();
            }
        }
    }
}
