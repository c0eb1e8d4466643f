/*
 * Edits one bit field as free text. Typed values are checked against a clone of the config
 * element, given this field's min and max when the XML has both, so each edit is validated without
 * being written to the shared element. Valid edits mark the node modified and raise the
 * bit-value-changed event. RefreshViewFromPayload instead shows the masked value of the real
 * element and reports the real element's validity. SetValue masks its input and then follows the
 * same path as typing.
 */
#region IMPORTS
using System.Xml.Linq;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.Utility;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
#endregion IMPORTS

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels
{
    internal class TextBoxBitFieldTreeViewModel : BitFieldTreeViewModel
    {
        #region PRIVATE_FIELDS
        /// <summary>
        /// Private copy used only to validate typed values and supply the min/max for error text;
        /// it takes each attempted value.
        /// </summary>
        private IConfigElement _keyConfigElement;
        private string _errorMessage;
        private string _valueStr;
        #endregion PRIVATE_FIELDS

        #region PROPERTIES
        public override string CurrentValueStr
        {
            get { return _valueStr; }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            protected set
            {
                _errorMessage = value;
                RaisePropertyChanged("ErrorMessage");
            }
        }

        public string ValueStr
        {
            get { return _valueStr; }

            set
            {
                if (_valueStr != value)
                {
                    _valueStr = value;
                    OnValueTextChanged(_valueStr);
                    RaisePropertyChanged("ValueStr");
                }
            }
        }
        #endregion PROPERTIES

        #region CONSTRUCTORS
        public TextBoxBitFieldTreeViewModel(BaseTreeViewModel parentNode, XElement bitFieldXElement, IConfigElement configElement)
            : base(parentNode, configElement)
        {
            InitializeViewModel(bitFieldXElement);
        }
        #endregion CONSTRUCTORS

        #region METHODS
        protected override void InitializeViewModel(XElement bitFieldXElement)
        {
            // The clone is taken before base initialization; range limits are applied only when
            // both min and max are present, otherwise the clone keeps the range it copied.
            _keyConfigElement = (IConfigElement)_configElement.Clone();

            XAttribute minAttrib = bitFieldXElement.Attribute("min");
            XAttribute maxAttrib = bitFieldXElement.Attribute("max");

            if ((minAttrib != null) && (maxAttrib != null))
            {
                _keyConfigElement.SetMinMaxValue(minAttrib.Value, maxAttrib.Value);
            }
            base.InitializeViewModel(bitFieldXElement);
            _valueStr = string.Empty;
        }

        public override void RefreshViewFromPayload()
        {
            // The field is set directly so the refresh does not run validation on the clone or
            // mark the node modified.
            _valueStr = GetBitFieldValueString(_configElement.ElementType, _configElement.GetValue(), _bitMask);
            RaisePropertyChanged("ValueStr");

            // Refresh checks the whole real element, while typing checks only the clone.
            if (!_configElement.IsValidValue())
            {
                HasInvalidData = true;
                RaiseInvalidDataAddedRemovedEvent(true);
                ErrorMessage = GetErrorMessage();
            }
            else
            {
                HasInvalidData = false;
                RaiseInvalidDataAddedRemovedEvent(false);
                ErrorMessage = null;
            }


            if (ModifiedStatus == MODIFIED_STATUS.MODIFIED)
            {
                ModifiedStatus = MODIFIED_STATUS.UNMODIFIED;
            }
        }

        public override void SetValue(string valueStr)
        {
            // The input is masked first, so only the field's bits reach validation.
            ValueStr = GetBitFieldValueString(_configElement.ElementType, valueStr, _bitMask);
        }

        private string GetErrorMessage()
        {
            // Bounds come from the clone, so they are the bit field's own range when the XML gave
            // one.
            return "Valid Min = " + _keyConfigElement.GetMinValue() + " and Max = " + _keyConfigElement.GetMaxValue();
        }
        #endregion METHODS

        #region EVENT_HANDLERS
        private void OnValueTextChanged(string valueStr)
        {
            // A rejected value stays in ValueStr; the node is flagged invalid, its modified mark
            // is cleared, and no bit-value change is raised.
            bool success = _keyConfigElement.SetValue(valueStr);

            if ((!success) || (!_keyConfigElement.IsValidValue()))
            {
                ModifiedStatus = MODIFIED_STATUS.UNMODIFIED;
                HasInvalidData = true;
                ErrorMessage = GetErrorMessage();
                RaiseInvalidDataAddedRemovedEvent(true);
            }
            else
            {
                ModifiedStatus = MODIFIED_STATUS.MODIFIED;
                HasInvalidData = false;
                ErrorMessage = null;
                RaiseInvalidDataAddedRemovedEvent(false);
                
                RaiseBitValueChanged();
            }
        }
        #endregion EVENT_HANDLERS
    }
}
