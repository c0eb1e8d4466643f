/*
 * Edits a single config element through two linked text fields: the raw value, and the value
 * converted by the element's formula, shown with the element's unit string. Setting either
 * property writes through to the element. On success it recomputes the other field from the
 * element and marks the node modified and valid. On failure it marks the data invalid, stores an
 * error message and leaves the other field as it was. RefreshViewFromPayload reloads both fields,
 * and a change in a linked element recomputes only the converted value.
 */
using System;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels.CofigElementViewModels;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.Utility;
using System.Windows;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels
{
    internal class FormulaTextBoxTreeViewModel : ConfigElementTreeViewModel
    {
        string _valueStr;
        private string _convertedValueStr;
        private string _unitLabel;

        /// <summary>
        /// The field is stored and written to the element, which may refresh _convertedValueStr.
        /// Both properties are then announced so the view shows the recomputed partner. Re-entering
        /// identical text is ignored and is not validated again.
        /// </summary>
        public string ValueStr
        {
            get
            {
                return _valueStr;
            }
            set
            {
                if (_valueStr != value)
                {
                    _valueStr = value;
                    SetConfigElementValue(_valueStr);
                    RaisePropertyChanged("ValueStr");
                    RaisePropertyChanged("ConvertedValueStr");
                }
            }
        }

        public string ConvertedValueStr
        {
            get
            {
                return _convertedValueStr;
            }
            set
            {
                if (_convertedValueStr != value)
                {
                    _convertedValueStr = value;
                    SetConvertedConfigElementValue(_convertedValueStr);
                    RaisePropertyChanged("ConvertedValueStr");
                    RaisePropertyChanged("ValueStr");
                }
            }
        }

        public string UnitLabel
        {
            get
            {
                return _unitLabel;
            }
            set
            {
                if (_unitLabel != value)
                {
                    _unitLabel = value;
                    RaisePropertyChanged("UnitLabel");
                }
            }
        }

        /// <summary>
        /// Builds a fixed-point format from the element's precision, e.g. a precision of 3 gives
        /// "F3", which shows 2.5 as "2.500".
        /// </summary>
        public String PrecisionFormat
        {
            get
            {
                return String.Format("F{0:D}", _configElement.UIValPrecision);
            }        
        }

        #region Constructor

        public FormulaTextBoxTreeViewModel(IConfigElement configElement, BaseTreeViewModel parentNode)
            : base(configElement, parentNode)
        {
            InitializeViewModel();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Both text fields start empty and are filled by RefreshViewFromPayload or by input. The
        /// unit label is read once here.
        /// </summary>
        protected override void InitializeViewModel()
        {
            base.InitializeViewModel();

            _valueStr = String.Empty;
            _convertedValueStr = String.Empty;
            _unitLabel = _configElement.GetUnitString();
        }

        /// <summary>
        /// Recomputes the converted value with default formatting rather than PrecisionFormat. It
        /// then marks the node valid and modified and raises both events.
        /// </summary>
        protected override void ConfigElement_OnLinkedByElementChanged()
        {
            _convertedValueStr = _configElement.GetForumlaConvertedValue().ToString();

            // Update modified status
            HasInvalidData = false;
            ErrorMessage = null;
            ModifiedStatus = MODIFIED_STATUS.MODIFIED;
            RaiseInvalidDataAddedRemovedEvent(false);
            RaiseDataModifiedEvent();

            RaisePropertyChanged("ConvertedValueStr");
        }


        #endregion Protected Methods

        #region Overriden Abstract Methods

        /// <summary>
        /// Assigns the fields rather than the properties, so reloading neither writes back to the
        /// element nor changes the modified status.
        /// </summary>
        public override void RefreshViewFromPayload()
        {
            base.RefreshViewFromPayload();
            _valueStr = _configElement.GetValue();
            RaisePropertyChanged("ValueStr");

            _convertedValueStr = _configElement.GetForumlaConvertedValue().ToString(PrecisionFormat);
            RaisePropertyChanged("ConvertedValueStr");
        }

        /// <summary>
        /// Routes through the property so an external value is validated and marked modified
        /// exactly as typed input would be.
        /// </summary>
        public override void SetValue(string valueStr)
        {
            ValueStr = valueStr;
        }

        #endregion Overriden Abstract Methods

        /// <summary>
        /// Fails when the element rejects the text or holds an invalid value afterwards. In that
        /// case the status resets to UNMODIFIED and no data-modified event is raised. On success
        /// only the converted field is refreshed, and its change notice comes from the ValueStr
        /// setter.
        /// </summary>
        private void SetConfigElementValue(string valueStr)
        {
            bool isValueSet = _configElement.SetValue(valueStr);

            if (!isValueSet || !_configElement.IsValidValue())
            {
                ModifiedStatus = MODIFIED_STATUS.UNMODIFIED;
                HasInvalidData = true;
                ErrorMessage = GetErrorMessage();
                RaiseInvalidDataAddedRemovedEvent(true);
                return;
            }
            
            _convertedValueStr =  _configElement.GetForumlaConvertedValue().ToString(PrecisionFormat);

            HasInvalidData = false;
            ErrorMessage = null;
            ModifiedStatus = MODIFIED_STATUS.MODIFIED;
            RaiseInvalidDataAddedRemovedEvent(false);
            RaiseDataModifiedEvent();
        }

        /// <summary>
        /// Mirrors SetConfigElementValue in the other direction. The element converts the formula
        /// value back, and on success the raw field is reloaded from GetValue.
        /// </summary>
        private void SetConvertedConfigElementValue(string convertedValuestr)
        {
            bool isValueSet = _configElement.SetFormulaConvertedValue(convertedValuestr);

            if (!isValueSet || !_configElement.IsValidValue())
            {
                ModifiedStatus = MODIFIED_STATUS.UNMODIFIED;
                HasInvalidData = true;
                ErrorMessage = GetErrorMessage();
                RaiseInvalidDataAddedRemovedEvent(true);
                return;
            }

            _valueStr = _configElement.GetValue();
            ModifiedStatus = MODIFIED_STATUS.MODIFIED;
            HasInvalidData = false;
            ErrorMessage = null;
            RaiseInvalidDataAddedRemovedEvent(false);
            RaiseDataModifiedEvent();
        }
    }
}
