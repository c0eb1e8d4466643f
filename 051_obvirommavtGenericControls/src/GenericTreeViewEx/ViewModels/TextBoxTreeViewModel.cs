/*
 * Tree node view model that shows a config element's value as editable text next to its unit
 * label. Assigning ValueStr writes the text into the element, validates it, updates the modified
 * and error state, and raises the matching events. RefreshViewFromPayload reloads the text from
 * the element without writing it back. A change in a linked element recomputes the value and sends
 * it through the same ValueStr path.
 */
using System;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.Utility;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels
{
    internal class TextBoxTreeViewModel : ConfigElementTreeViewModel
    {
        #region Data Members
        private string _valueStr;
        private string _unitLabel;
        #endregion

        #region Properties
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
                    // The element is updated and validated before the change notification, so the
                    // error state is already set when the view reacts.
                    SetConfigElementValue(_valueStr);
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
        #endregion

        public TextBoxTreeViewModel(IConfigElement configElement, BaseTreeViewModel parentNode)
            : base(configElement, parentNode)
        {                     
            InitializeViewModel();            
        }

        protected override void InitializeViewModel()
        {
            base.InitializeViewModel();
            // The text stays empty until RefreshViewFromPayload loads the element's value.
            _valueStr = string.Empty;
            _unitLabel = _configElement.GetUnitString();
        }

        public override void SetValue(string valueStr)
        {
            this.ValueStr = valueStr;
        }

        public override void RefreshViewFromPayload()
        {
            base.RefreshViewFromPayload();
            // The field is set directly instead of through ValueStr, so a reload neither writes
            // back to the element nor changes the modified or invalid status.
            this._valueStr = _configElement.GetValue();

            RaisePropertyChanged("ValueStr");
        }

        protected override void ConfigElement_OnLinkedByElementChanged()
        {
            Double valueBasedOnDependent = 0;
            // If no value can be derived from the dependent, nothing changes.
            if (_configElement.GetValueBasedOnDependent(out valueBasedOnDependent))
            {                
                 bool res = _configElement.SetValue(valueBasedOnDependent);
                if (res)
                {                    
                    // Going through the setter reruns validation and the events; if the text is
                    // unchanged, the setter does nothing.
                    ValueStr = _configElement.GetValue();
                }
            }
           
        }

        private void SetConfigElementValue(string valueStr)
        {
            bool isValueConversionSuccessful = _configElement.SetValue(valueStr);
            // A failed conversion and an out-of-range value are both invalid: the node goes back
            // to unmodified and no data-modified event is raised.
            if (!isValueConversionSuccessful ||
                !_configElement.IsValidValue())
            {
                this.ModifiedStatus = MODIFIED_STATUS.UNMODIFIED;               

                this.HasInvalidData = true;
                this.ErrorMessage = GetErrorMessage();
                RaiseInvalidDataAddedRemovedEvent(true);
            }
            else
            {
                this.ModifiedStatus = MODIFIED_STATUS.MODIFIED;

                this.HasInvalidData = false;
                this.ErrorMessage = null;
                RaiseInvalidDataAddedRemovedEvent(false);
                RaiseDataModifiedEvent();                
            }
        }
    }

}
