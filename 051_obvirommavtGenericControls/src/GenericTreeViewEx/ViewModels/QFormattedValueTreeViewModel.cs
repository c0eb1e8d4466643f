/*
 * Edits a single config element through a plain value field and a Q-formatted value field, with a
 * unit label read from the element. Each setter writes to the element. When the value is accepted
 * and valid, the setter refreshes the other field and marks the node modified; otherwise it flags
 * invalid data with an error message. Q-formatted text computed from the element uses three
 * decimals. When a linked element changes, a value derived from the dependent is written to the
 * element and then pushed through ValueStr so the usual validation and events run.
 */
using System;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels.CofigElementViewModels;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.Utility;
using System.Windows;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels
{
    internal class QFormattedValueTreeViewModel : ConfigElementTreeViewModel
    {
        string _valueStr;
        private string _qFormattedValueStr;
        private string _unitLabel;

        /// <summary>
        /// The field is stored and written to the element, which may refresh the Q-formatted field.
        /// Both names are then announced. Identical text is ignored.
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
                    RaisePropertyChanged("QFormattedValueStr");
                }
            }
        }

        /// <summary>
        /// Text typed here is kept as entered; it is reformatted to three decimals only on the next
        /// refresh.
        /// </summary>
        public string QFormattedValueStr
        {
            get
            {
                return _qFormattedValueStr;
            }
            set
            {
                if (_qFormattedValueStr != value)
                {
                    _qFormattedValueStr = value;
                    SetQFormattedConfigElementValue(_qFormattedValueStr);
                    RaisePropertyChanged("QFormattedValueStr");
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

        #region Constructor

        public QFormattedValueTreeViewModel(IConfigElement configElement, BaseTreeViewModel parentNode)
            : base(configElement, parentNode)
        {
            InitializeViewModel();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Both text fields start empty until a refresh or input fills them. The unit label is read
        /// once here.
        /// </summary>
        protected override void InitializeViewModel()
        {
            base.InitializeViewModel();

            _valueStr = String.Empty;
            _qFormattedValueStr = String.Empty;
            _unitLabel = _configElement.GetUnitString();
        }

        #endregion Protected Methods

        #region Overriden Abstract Methods

        /// <summary>
        /// If GetQFormattedValue returns false, the previous Q-formatted text stays and no notice
        /// is raised for it. A value of 1.5 shows as "1.500".
        /// </summary>
        public override void RefreshViewFromPayload()
        {
            base.RefreshViewFromPayload();
            _valueStr = _configElement.GetValue();
            RaisePropertyChanged("ValueStr");

            Double qVal;
            if (_configElement.GetQFormattedValue(out qVal))
            {
                _qFormattedValueStr = string.Format("{0:F3}", qVal);
                RaisePropertyChanged("QFormattedValueStr");
            }
        }

        public override void SetValue(string valueStr)
        {
            ValueStr = valueStr;
        }

        /// <summary>
        /// If the element text after the write equals the current field, the ValueStr setter does
        /// nothing and no modified event follows. If either call fails, the node is left unchanged.
        /// </summary>
        protected override void ConfigElement_OnLinkedByElementChanged()
        {
            Double valueBasedOnDependent = 0;
            if (_configElement.GetValueBasedOnDependent(out valueBasedOnDependent))
            {
                bool isValueSet = _configElement.SetValue(valueBasedOnDependent);
                if (isValueSet)
                {
                    ValueStr = _configElement.GetValue();
                }
            }
        }

        #endregion Overriden Abstract Methods

        /// <summary>
        /// Failure resets the status to UNMODIFIED and raises only the invalid-data event. On
        /// success the Q-formatted field is refreshed only when the element can supply it, and it
        /// is still announced by the ValueStr setter.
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
            Double value;
            if (_configElement.GetQFormattedValue(out value))
            {
                _qFormattedValueStr = string.Format("{0:F3}", value);
            }
            ModifiedStatus = MODIFIED_STATUS.MODIFIED;
            HasInvalidData = false;
            ErrorMessage = null;
            RaiseInvalidDataAddedRemovedEvent(false);
            RaiseDataModifiedEvent();
        }

        /// <summary>
        /// On success the raw field is reloaded from the element, so it shows the element's own
        /// text rather than anything derived here.
        /// </summary>
        private void SetQFormattedConfigElementValue(string qFormattedValuestr)
        {
            bool isValueSet = _configElement.SetQFormattedValue(qFormattedValuestr);

            if (!isValueSet || !_configElement.IsValidValue())
            {
                ModifiedStatus = MODIFIED_STATUS.UNMODIFIED;
                HasInvalidData = true;
                ErrorMessage = GetErrorMessage();
                RaiseInvalidDataAddedRemovedEvent(true);
                return;
            }

            _valueStr = _configElement.GetValue().ToString();
            ModifiedStatus = MODIFIED_STATUS.MODIFIED;
            HasInvalidData = false;
            ErrorMessage = null;
            RaiseInvalidDataAddedRemovedEvent(false);
            RaiseDataModifiedEvent();
        }
    }
}
