using System;
using System.Linq;

using System.Collections.Generic;
using System.Windows;

using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.GenericControls.GenericTreeViewEx;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.Utility;

using obviro.mm.avt.GenericControls.GenericTreeViewEx.InstanceDataMerger;


namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels
{
     abstract class ConfigElementTreeViewModel : BaseTreeViewModel
    {
        #region Variables
        protected IConfigElement _configElement;

        /// <summary>
        /// Name of the configurable element. Backs the Name property.
        /// </summary>
        private string _configElementName;

        /// <summary>
        /// Display Name of the configurable element. Backs the DisplayName property.
        /// </summary>
        private string _configElementDisplayName;

        /// <summary>
        /// Error Message of the configurable element.
        /// </summary>
        private string _errorMessage;

        /// <summary>
        /// Policy of this configurable element.  Backs the ElementPolicy property.
        /// </summary>
        private ELEMENT_POLICY _elementPolicy;

        /// <summary>
        /// Backs the readOnly property.
        /// </summary>
        private bool _isReadOnly;

        /// <summary>
        /// Backs the FontWeight property.
        /// </summary>
        private FontWeight _fontWeight;


        /// <summary>
        /// Custom index string.
        /// </summary>
        private string _indexStr;
        #endregion Variables

        public abstract void SetValue(string valueStr);

        #region Properties
        /// <summary>
        /// Displayable text.
        /// </summary>
        public override string DisplayText
        {
            get
            {
                if (!string.IsNullOrEmpty(_configElementDisplayName))
                {
                    return _configElementDisplayName;
                }
                return _configElementName;
            }
        }

        /// <summary>
        /// Name of this parameter. Value is for internal use only.
        /// </summary>
        public override string AutomationIdStr
        {
            get { return _configElementName; }
        }

        public string ConfigElementName
        {
            get { return _configElementName; }
        }

        /// <summary>
        /// Error Message of the configurable element.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            protected set
            {
                _errorMessage = value;
                RaisePropertyChanged("ErrorMessage");
            }
        }

        /// <summary>
        /// Policy of this configurable element.
        /// </summary>
        public ELEMENT_POLICY ElementPolicy
        {
            get
            {
                return _elementPolicy;
            }
        }

        /// <summary>
        /// Is this configurable element modifiable.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                _isReadOnly = value;
                RaisePropertyChanged("IsReadOnly");
            }
        }

        /// <summary>
        /// FontWeight for this View.
        /// </summary>
        public FontWeight FontWeight
        {
            get
            {
                return _fontWeight;
            }
            set
            {
                _fontWeight = value;
                RaisePropertyChanged("FontWeight");
            }
        }

        public string IndexStr
        {
            get
            {
                return _indexStr;
            }
            set
            {
                _indexStr = value;
                RaisePropertyChanged("IndexStr");
            }
        }
        #endregion Properties
        #region Constructors
        protected ConfigElementTreeViewModel(IConfigElement configElement, BaseTreeViewModel parentNode)
            : base(parentNode)
        {
            _configElement = configElement;
        }

        #endregion Constructors

        /// <summary>
        /// Initialize the View Model
        /// </summary>
        protected override void InitializeViewModel()
        {
            base.InitializeViewModel();
            // The match ignores case, so any name containing "reserved" (for example "RESERVED_2")
            // is hidden. This also writes IsHidden back onto the shared model element, not just
            // onto the view.
            if (_configElement.Name.ToLower().Contains("reserved"))
            {
                _configElement.IsHidden = true;
            }

            _configElementName = _configElement.Name;
            _configElementDisplayName = _configElement.DisplayName;
            _elementPolicy = _configElement.Policy;
            _isReadOnly = _configElement.IsReadOnly;
            _toolTipString = _configElement.Description;
            _isToolTipEnabled = !string.IsNullOrEmpty(_toolTipString);

            // The backing fields are set directly here, so no change notifications are raised
            // during initialisation.
            if (Constants.ElementPolicyToFontWeightMap.ContainsKey(_elementPolicy))
            {
                _fontWeight = Constants.ElementPolicyToFontWeightMap[_elementPolicy];
            }
            else
            {
                _fontWeight = FontWeights.Regular;
            }

            // Subscribing here means Dispose must run to detach these handlers. Otherwise the
            // model element keeps a reference to this view model.
            _hasInvalidData = !_configElement.IsValidValue();

            _groupName = _configElement.Group;
            _subGroupName = _configElement.SubGroup;

            _configElement.OnLinkedByElementChanged += ConfigElement_OnLinkedByElementChanged;
            _configElement.OnLinkedToElementChanged += ConfigElement_OnLinkedToElementChanged;
        }

        /// <summary>
        /// Refreshes the View from the Payloda by re-configuring the view based on latest payload 
        /// This is called on Load File or On Download with Update from Device option
        /// </summary>
        public override void RefreshViewFromPayload()
        {
            // Re-checks the value and raises the invalid-data event on every call, even when the
            // state has not changed. Listeners should therefore treat the event as a current
            // state, not as a transition.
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

            // A reload replaces any pending edit, so MODIFIED is cleared. SAVED is left as it is.
            if (ModifiedStatus == MODIFIED_STATUS.MODIFIED)
            {
                ModifiedStatus = MODIFIED_STATUS.UNMODIFIED;
            }
        }

        /// <summary>
        /// Sets the view Model to be Read-only. Only the user interface elements are disabled
        /// </summary>
        /// <param name="isReadOnly">bool to indicate if to be set to read only</param>
        public override void SetReadOnly(bool isReadOnly)
        {
            // Clearing read-only restores the element's own flag rather than forcing editable, so
            // elements that are read-only by definition stay locked.
            if (isReadOnly)
            {
                IsReadOnly = true;
            }
            else
            {
                IsReadOnly = _configElement.IsReadOnly;
            }
        }

        /// <summary>
        /// Called by the FilterHelper class whenever a change is made to the filters
        /// </summary>
        /// <param name="filterConfiguration"></param>
        internal override void UpdateVisibilityBasedOnFilterParams(FilterConfiguration filterConfiguration, string parentNodePath)
        {
            Visibility currentVisibility;

            if (this._configElement.IsHidden == false)
            {
                // Only the displayed text and parent path are lowered, so the search only matches
                // if SearchText is already lower case. Empty search text matches everything.
                if ((string.IsNullOrEmpty(filterConfiguration.SearchText) || this.DisplayText.ToLower().Contains(filterConfiguration.SearchText) || parentNodePath.ToLower().Contains(filterConfiguration.SearchText)))
                {
                    // Relies on the numeric order of ELEMENT_POLICY: an element is shown only if
                    // its policy value is at or below the filter's maximum.
                    if ((int)this.ElementPolicy <= (int)filterConfiguration.MaxElementPolicy)
                    {
                        currentVisibility = Visibility.Visible;
                    }
                    else
                    {
                        currentVisibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    currentVisibility = Visibility.Collapsed;
                }
            }
            else
            {
                currentVisibility = Visibility.Collapsed;
            }

            // Assigns only on change to avoid redundant visibility notifications across large
            // trees.
            if (currentVisibility != this.Visibility)
            {
                this.Visibility = currentVisibility;
            }
        }

        /// <summary>
        /// Gets the current Payload from the View Model This is called when Create File or Download Configuration is called.
        /// </summary>
        /// <returns>array of byte containing the payload</returns>
        public override byte[] GetPayload()
        {
            byte[] configWholePayload;
            _configElement.GeneratePayload(out configWholePayload);
            return configWholePayload;
        }

        public override void Dispose()
        {
            //Unregister the event
            _configElement.OnLinkedByElementChanged -= ConfigElement_OnLinkedByElementChanged;
            _configElement.OnLinkedToElementChanged -= ConfigElement_OnLinkedToElementChanged;
        }

        /// <summary>
        /// Gives error message in ViewModel format.
        /// </summary>
        protected virtual string GetErrorMessage()
        {
            // For example, with limits 0 and 255 this gives "Valid Min = 0 and Max = 255".
            return "Valid Min = " + _configElement.GetMinValue() + " and Max = " + _configElement.GetMaxValue();
        }

        /// <summary>
        /// OnLinked By Element Changed event handler
        /// </summary>
        protected virtual void ConfigElement_OnLinkedByElementChanged()
        {
            RefreshViewFromPayload();
        }

        /// <summary>
        /// OnLinked To Element Changed event handler
        /// </summary>
        protected virtual void ConfigElement_OnLinkedToElementChanged()
        {
            RefreshViewFromPayload();
        }

        /// <summary>
        /// Indicates if the element is Linked to other Element(s). If Linked, then the value cannot
        /// be set explicitly through UI. There will only be link By node
        /// </summary>
        /// <returns>bool indicating if the element is linked to other element</returns>
        internal bool IsLinkToNode()
        {
            // Null and an empty list both count as not linked.
            if (_configElement.LinkedToElementsDynamicArr == null)
            {
                return false;
            }

            return _configElement.LinkedToElementsDynamicArr.Count > 0;
        }

        internal override bool GetCopyPasteInfo(out string nodeType, out bool isContainerViewModel)
        {
            nodeType = "Parameter";
            isContainerViewModel = false;
            return true;
        }

        internal override void AddNameValuePairsToList(IList<NameValuePair> nameValuePairsList, bool onlyBasic, string prefix)
        {
            // A caller-supplied prefix is used as given. Otherwise the interface name is used, and
            // if that is also empty the bare element name is used. For example, prefix "Radio"
            // gives the key "Radio.Gain".
            if (string.IsNullOrEmpty(prefix))
            {
                prefix = this.GetInterfaceName();
            }

            if (string.IsNullOrEmpty(prefix))
            {
                prefix = _configElement.Name;
            }
            else
            {
                prefix = prefix + "." + _configElement.Name;
            }

            // When onlyBasic is set, only BASIC parameters are listed. Otherwise every parameter
            // is listed.
            if ((onlyBasic && (_configElement.Policy == ELEMENT_POLICY.BASIC)) || !onlyBasic)
            {
                nameValuePairsList.Add(new NameValuePair(prefix, _configElement.GetValue(), this));
            }
        }
    }
}
