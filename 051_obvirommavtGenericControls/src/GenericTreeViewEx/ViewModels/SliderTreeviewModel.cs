/*
 * Binds a config element to a slider and a text value, keeping a string and a double in step.
 * Writes arrive through ValueStr, which calls SetConfigElementValue with the string, or through
 * SliderValue, which calls SetSliderValue with the double. After a successful write, each path
 * refreshes the other field from the element, and both properties raise change events.
 * RefreshViewFromPayload loads both fields from the element through the backing fields, so it
 * records no modification. The numeric range is parsed once from the element's minimum and maximum
 * strings during InitializeViewModel.
 */
using System.Windows.Controls;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.Utility;


namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels
{
    class SliderTreeViewModel : ConfigElementTreeViewModel
    {
        private string _valueStr;

        /// <summary>
        /// Parsed once during initialization and not refreshed, unlike MinimumValueStr and
        /// MaximumValueStr, which ask the element on every read.
        /// </summary>
        private double _minimumValue;

        private double _maximumValue;

        public string ValueStr
        {
            get { return _valueStr; }
            // _valueStr keeps the string as typed even if the write fails, in which case
            // _sliderValue keeps its previous value.
            set
            {
                if (_valueStr != value)
                {
                    _valueStr = value;
                    SetConfigElementValue(_valueStr);
                    RaisePropertyChanged("ValueStr");
                    RaisePropertyChanged("SliderValue");//update the slider value
                }
            }
        }

        public string MinimumValueStr
        {
            get { return _configElement.GetMinValue(); }
        }

        public string MaximumValueStr
        {
            get { return _configElement.GetMaxValue(); }
        }

        public double MinimumValue
        {
            get { return _minimumValue; }
        }

        public double MaximumValue
        {
            get { return _maximumValue; }
        }

        private double _sliderValue;
        public double SliderValue
        {
            get
            {
                return _sliderValue;
            }
            // _sliderValue keeps the raw slider position, while a successful write replaces
            // _valueStr with the element's own text, so the text box follows the slider.
            set
            {
                if (_sliderValue != value)
                {
                    _sliderValue = value;
                    SetSliderValue(_sliderValue);
                    RaisePropertyChanged("SliderValue");
                    RaisePropertyChanged("ValueStr");
                }
            }
        }

        public SliderTreeViewModel(IConfigElement configElement, BaseTreeViewModel parentNode)
            : base(configElement, parentNode)
        {
            InitializeViewModel();
        }

        protected override void InitializeViewModel()
        {
            base.InitializeViewModel();

            //Initialize value binding members
            _valueStr = string.Empty;
            _configElement.GetValueInDoubleFormat(_configElement.GetMinValue(), out _minimumValue);
            _configElement.GetValueInDoubleFormat(_configElement.GetMaxValue(), out _maximumValue);
        }

        /// <summary>
        /// If the element's value does not parse as a double, _sliderValue keeps its old value and
        /// no SliderValue event is raised.
        /// </summary>
        public override void RefreshViewFromPayload()
        {
            base.RefreshViewFromPayload();
            _valueStr = _configElement.GetValue();
            RaisePropertyChanged("ValueStr");
            double value;
            if (_configElement.GetValueInDoubleFormat(_valueStr, out value))
            {
                _sliderValue = value;
                RaisePropertyChanged("SliderValue");
            }
        }

        /// <summary>
        /// Goes through ValueStr, so passing the current string writes nothing.
        /// </summary>
        public override void SetValue(string valueStr)
        {
            ValueStr = valueStr;
        }

        /// <summary>
        /// On failure the status becomes UNMODIFIED and invalid data is flagged, with _sliderValue
        /// untouched. On success _sliderValue is re-read from the stored value, the node is marked
        /// MODIFIED and the error is cleared.
        /// </summary>
        private void SetConfigElementValue(string valueStr)
        {
            bool result = _configElement.SetValue(valueStr);
            if (!result || !_configElement.IsValidValue())
            {//set value function returned falied 
                ModifiedStatus = MODIFIED_STATUS.UNMODIFIED;
                HasInvalidData = true;
                ErrorMessage = GetErrorMessage();
                RaiseInvalidDataAddedRemovedEvent(true);
            }
            else
            {//set value function returned sucessfully
                _configElement.GetValueInDoubleFormat(_configElement.GetValue(), out _sliderValue);
                ModifiedStatus = MODIFIED_STATUS.MODIFIED;
                HasInvalidData = false;
                ErrorMessage = null;
                RaiseInvalidDataAddedRemovedEvent(false);
                RaiseDataModifiedEvent();
            }
        }

        /// <summary>
        /// Same status handling as the string path, but this uses the element's double overload of
        /// SetValue and, on success, refreshes _valueStr from the element.
        /// </summary>
        private void SetSliderValue(double sliderValue)
        {
            bool result = _configElement.SetValue(sliderValue);
            if (!result || !_configElement.IsValidValue())
            {//set value function returned falied 
                ModifiedStatus = MODIFIED_STATUS.UNMODIFIED;
                HasInvalidData = true;
                ErrorMessage = GetErrorMessage();
                RaiseInvalidDataAddedRemovedEvent(true);
            }
            else
            {//set value function returned sucessfully
                _valueStr = _configElement.GetValue();
                ModifiedStatus = MODIFIED_STATUS.MODIFIED;
                HasInvalidData = false;
                ErrorMessage = null;
                RaiseInvalidDataAddedRemovedEvent(false);
                RaiseDataModifiedEvent();
            }
        }
    }
}
