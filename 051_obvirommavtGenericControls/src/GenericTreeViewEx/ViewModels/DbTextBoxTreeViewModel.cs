/*
 * Edits one config element as two linked text fields: the plain value through SetValue and
 * GetValue, and a second form through SetDbValue and GetDbValue. Editing either property writes it
 * into the element. On success, the other backing field is refreshed from the element and both
 * properties are notified, so the two fields stay in step. RefreshViewFromPayload reads both forms
 * from the element without writing anything back. When a linked element changes, the value is
 * recomputed from its dependent and pushed through ValueStr.
 */
#region IMPORTS
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.Utility;
#endregion IMPORTS

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels
{
    internal class DbTextBoxTreeViewModel : ConfigElementTreeViewModel
    {
        #region PRIVATE_FIELDS
        private string _valueStr;
        private string _dbValueStr;
        #endregion PRIVATE_FIELDS

        #region PROPERTIES
        public string ValueStr
        {
            get { return _valueStr; }

            set
            {
                // Writes through before notifying, so listeners of DbValueStr see the _dbValueStr
                // that SetConfigElementValue just refreshed.
                if (_valueStr != value)
                {
                    _valueStr = value;
                    SetConfigElementValue(_valueStr);
                    RaisePropertyChanged("ValueStr");
                    RaisePropertyChanged("DbValueStr");
                }
            }
        }

        public string DbValueStr
        {
            get { return _dbValueStr; }

            set
            {
                if (_dbValueStr != value)
                {
                    _dbValueStr = value;
                    SetDbConfigElementValue(_dbValueStr);
                    RaisePropertyChanged("DbValueStr");
                    RaisePropertyChanged("ValueStr");
                }
            }
        }
        #endregion PROPERTIES

        #region CONSTRUCTORS
        public DbTextBoxTreeViewModel(IConfigElement configElement, BaseTreeViewModel parentNode)
            : base(configElement, parentNode)
        {
            InitializeViewModel();
        }
        #endregion CONSTRUCTORS

        #region METHODS
        protected override void InitializeViewModel()
        {
            base.InitializeViewModel();
            _valueStr = string.Empty;
            _dbValueStr = string.Empty;
        }

        public override void RefreshViewFromPayload()
        {
            base.RefreshViewFromPayload();

            // Backing fields are set directly so a refresh does not write back or mark the node
            // modified.
            _valueStr = _configElement.GetValue();
            RaisePropertyChanged("ValueStr");

            _dbValueStr = _configElement.GetDbValue().ToString();
            RaisePropertyChanged("DbValueStr");
        }

        public override void SetValue(string valueStr)
        {
            // Goes through the property, so the value is written to the element and validated; the
            // same text as now does nothing.
            ValueStr = valueStr;
        }

        /// <summary>
        /// If the dependent value cannot be computed or SetValue rejects it, the display is left
        /// unchanged. On success, assigning ValueStr writes the element's own string back through
        /// SetConfigElementValue and marks the node modified.
        /// </summary>
        protected override void ConfigElement_OnLinkedByElementChanged()
        {
            double value = 0.0;
            if (_configElement.GetValueBasedOnDependent(out value))
            {
                bool success = _configElement.SetValue(value);
                if (success)
                {
                    ValueStr = _configElement.GetValue();
                }
            }
        }

        private void SetConfigElementValue(string valueStr)
        {
            bool success = _configElement.SetValue(valueStr);

            // On failure the other field is not refreshed, so the two text boxes can disagree
            // until the next refresh.
            if ((!success) || (!_configElement.IsValidValue()))
            {
                ModifiedStatus = MODIFIED_STATUS.UNMODIFIED;
                HasInvalidData = true;
                ErrorMessage = GetErrorMessage();
                RaiseInvalidDataAddedRemovedEvent(true);
            }
            else
            {
                _dbValueStr = _configElement.GetDbValue().ToString();
                HasInvalidData = false;
                ErrorMessage = null;

                ModifiedStatus = MODIFIED_STATUS.MODIFIED;
                RaiseInvalidDataAddedRemovedEvent(false);
                RaiseDataModifiedEvent();
            }
        }

        private void SetDbConfigElementValue(string dbValuestr)
        {
            // Same flow as SetConfigElementValue, but the plain value is the one refreshed on
            // success.
            bool success = _configElement.SetDbValue(dbValuestr);
            if ((!success) || (!_configElement.IsValidValue()))
            {
                ModifiedStatus = MODIFIED_STATUS.UNMODIFIED;
                HasInvalidData = true;
                ErrorMessage = GetErrorMessage();
                RaiseInvalidDataAddedRemovedEvent(true);
            }
            else
            {
                _valueStr = _configElement.GetValue().ToString();
                ModifiedStatus = MODIFIED_STATUS.MODIFIED;
                HasInvalidData = false;
                ErrorMessage = null;
                RaiseInvalidDataAddedRemovedEvent(false);
                RaiseDataModifiedEvent();
            }
        }
        #endregion METHODS
    }
}
