/*
 * Shows one parameter definition as a container node with a child per element, built through
 * BaseTreeViewModelFactory and forced read-only when the definition is read-only.
 * UpdatePayloadToView parses incoming bytes into the definition. It then grows or shrinks the
 * child list to match the new element count and refreshes the view only when parsing succeeded,
 * while GetPayload serializes the definition back. Deprecation visibility and message are fixed
 * once in the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.InstanceDataMerger;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels
{
    internal class InterfaceTreeViewModel : ContainerTreeViewModel
    {
        private ILogger _logger;
        private IParamDefinition _paramDefinition;
        private string _interfaceName;
        private bool _isReadOnlyInterface;
        /// <summary>
        /// Starts Collapsed and is changed only in the constructor; it has no change notification.
        /// </summary>
        private System.Windows.Visibility m_DeprecationNotification = System.Windows.Visibility.Collapsed;

        public System.Windows.Visibility DeprecationNotification
        {
            get { return m_DeprecationNotification; }
        }
        /// <summary>
        /// Stays empty unless the definition's Deprecated flag has a value.
        /// </summary>
        private string m_messageText = "";
        public string MessageText
        {
            get { return m_messageText; }
            set { m_messageText = value; }
        }

        #region Properties
        public override string DisplayText
        {
            get
            {
                return _paramDefinition.ParamName;
            }
        }

        public override string AutomationIdStr
        {
            get
            {
                return _interfaceName;
            }
        }

        public uint InterfaceId
        {
            get
            {
                return _paramDefinition.ParamId;
            }
        }

        public string InterfaceName
        {
            get
            {
                return _interfaceName;
            }
        }

        public bool IsReadOnlyInterface
        {
            get
            {
                return _isReadOnlyInterface;
            }
        }
        #endregion

        /// <summary>
        /// The definition must be stored before InitializeViewModel, which reads it to build the
        /// children.
        /// </summary>
        public InterfaceTreeViewModel(IParamDefinition paramDefinition, BaseTreeViewModel parentNode)
            : base(parentNode)
        {
            _paramDefinition = paramDefinition;
            _logger = Logger.Instance;
            InitializeViewModel();
            // Any non-null Deprecated value sets the message text, but only true makes the
            // notification visible.
            if (paramDefinition.Deprecated != null)
            {
                m_DeprecationNotification = (paramDefinition.Deprecated == true) ? Visibility.Visible : Visibility.Collapsed;
                m_messageText = "This parameter will be deprecated soon";
            }
        }

        #region Initialization
        /// <summary>
        /// Name and read-only flag are cached here, and the read-only flag is applied to every
        /// child created below.
        /// </summary>
        protected override void InitializeViewModel()
        {
            base.InitializeViewModel();
            _interfaceName = _paramDefinition.ParamName;
            _isReadOnlyInterface = _paramDefinition.IsReadOnly;
            _toolTipString = _paramDefinition.ParamDescription;
            _isToolTipEnabled = !string.IsNullOrEmpty(_toolTipString);

            //Create View Models for Child Elements
            List<BaseTreeViewModel> childNodesList = new List<BaseTreeViewModel>();
            foreach (var element in _paramDefinition.ElementsList)
            {
                BaseTreeViewModel viewModel;
                bool isElementFiltered;
                viewModel = BaseTreeViewModelFactory.GetBaseTreeViewModel(element, this, out isElementFiltered);
                if (!isElementFiltered)
                {
                    if (viewModel != null)
                    {
                        if (_isReadOnlyInterface)
                        {
                            viewModel.SetReadOnly(true);
                        }
                        childNodesList.Add(viewModel);
                    }
                    else
                    {
                        _logger.Log(LogMsgTypes.Error, "GenericTreeViewEx", "Unable to Create a ViewModel for BaseElement in Interface with Id = " + _paramDefinition.ParamId);
                    }
                }
            }

            AddChildNodes(childNodesList);
        }
        #endregion

        /// <summary>
        /// The element count is read before and after parsing, because parsing can change how many
        /// elements the definition has. Children are resized even when parsing fails, but the view
        /// is refreshed only on success. For example, growing from 3 to 5 elements adds
        /// TextBoxTreeViewModel nodes for elements 3 and 4.
        /// </summary>
        public bool UpdatePayloadToView(byte[] payload, out string errorMsg)
        {
            var prevCount = _paramDefinition.ElementsList.Count;

            var retVal = _paramDefinition.ParsePayload(payload, out errorMsg);

            var newCount = _paramDefinition.ElementsList.Count;

            if (newCount != prevCount)
            {
                if (newCount > prevCount)
                {
                    for (int index = 0; index < newCount - prevCount; ++index)
                    {
                        // New elements get a TextBoxTreeViewModel directly rather than going
                        // through the factory.
                        var newChildNode = new TextBoxTreeViewModel(_paramDefinition.ElementsList[prevCount + index] as IConfigElement, this);
                        if (_isReadOnlyInterface)
                        {
                            newChildNode.SetReadOnly(true);
                        }
                        AddChildNode(newChildNode);
                    }
                }
                else
                {
                    for (int index = 0; index < prevCount - newCount; ++index)
                    {
                        // Shrinking removes the current last child once per removed element.
                        RemoveChildNode(ChildNodes.LastOrDefault());
                    }
                }
            }

            if (retVal == true)
            {
                base.RefreshViewFromPayload();
                return true;
            }

            return false;
        }

        /// <summary>
        /// A read-only interface ignores this call, so it cannot be made editable from outside.
        /// </summary>
        public override void SetReadOnly(bool isReadOnly)
        {
            if (_isReadOnlyInterface == false)
            {
                base.SetReadOnly(isReadOnly);
            }
        }

        /// <summary>
        /// Returns null when the definition cannot generate a payload.
        /// </summary>
        public override byte[] GetPayload()
        {
            byte[] payload;
            if (_paramDefinition.GeneratePayload(out payload))
            {
                return payload;
            }
            return null;
        }

        /// <summary>
        /// Reports a "Parameters" container.
        /// </summary>
        internal override bool GetCopyPasteInfo(out string nodeType, out bool isContainerViewModel)
        {
            nodeType = "Parameters";
            isContainerViewModel = true;
            return true;
        }

        /// <summary>
        /// Children receive InterfaceName as their prefix in place of the caller's prefix.
        /// </summary>
        internal override void AddNameValuePairsToList(IList<NameValuePair> nameValuePairsList, bool onlyBasic, string prefix)
        {
            foreach (var childNode in ChildNodes)
            {
                childNode.AddNameValuePairsToList(nameValuePairsList, onlyBasic, InterfaceName);
            }
        }
    }
}
