/*
 * Shows one struct as a container with a child per member, each built by BaseTreeViewModelFactory.
 * The payload is generated by the struct itself. Name-value export hands children a dotted prefix
 * ending in the struct's name.
 */
using System.Collections.Generic;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.InstanceDataMerger;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels
{
    internal class StructTreeViewModel : ContainerTreeViewModel
    {
        private ILogger _logger;
        private IStruct _structInstance;

        public override string DisplayText
        {
            get
            {
                return _structInstance.Name;
            }
        }

        public override string AutomationIdStr
        {
            get
            {
                return _structInstance.Name;
            }
        }

        /// <summary>
        /// Hands back the bytes the struct writes into its out parameter.
        /// </summary>
        public override byte[] GetPayload()
        {
            byte[] payload;
            _structInstance.GeneratePayload(out payload);
            return payload;
        }

        /// <summary>
        /// The struct must be stored before InitializeViewModel, which reads its description and
        /// children.
        /// </summary>
        public StructTreeViewModel(IStruct structInstance, BaseTreeViewModel parentNode)
            : base(parentNode)
        {
            _logger = Logger.Instance;
            _structInstance = structInstance;

            InitializeViewModel();
        }

        #region Initialization
        /// <summary>
        /// Filtered members are skipped silently, and a null view model is only logged.
        /// </summary>
        protected override void InitializeViewModel()
        {
            base.InitializeViewModel();

            //Create View Models for Child Elements
            _toolTipString = _structInstance.Description;
            _isToolTipEnabled = !string.IsNullOrEmpty(_toolTipString);

            foreach (var element in _structInstance.ChildrenList)
            {
                {
                    BaseTreeViewModel viewModel = null;
                    bool isElementFiltered;

                    viewModel = BaseTreeViewModelFactory.GetBaseTreeViewModel(element, this, out isElementFiltered);
                    if (!isElementFiltered)
                    {
                        if (viewModel != null)
                        {
                            AddChildNode(viewModel);
                        }
                        else
                        {
                            // The element object itself is concatenated, so the logged name is
                            // whatever its ToString returns.
                            _logger.Log(LogMsgTypes.Error, "GenericTreeViewEx", "Unable to Create a ViewModel for BaseElement for Name = " + element);
                        }
                    }
                }
            }
        }
        #endregion

        internal override bool GetCopyPasteInfo(out string nodeType, out bool isContainerViewModel)
        {
            nodeType = "Parameters";
            isContainerViewModel = true;
            return true;
        }

        /// <summary>
        /// With no incoming prefix it falls back to GetInterfaceName(), then appends the struct
        /// name with a dot. For example, prefix "Eq" and struct "Band" give "Eq.Band". If both are
        /// empty the prefix is just "Band". Nested structs therefore build longer dotted paths.
        /// </summary>
        internal override void AddNameValuePairsToList(IList<NameValuePair> nameValuePairsList, bool onlyBasic, string prefix)
        {
            if (string.IsNullOrEmpty(prefix))
            {
                prefix = GetInterfaceName();
            }

            if (string.IsNullOrEmpty(prefix))
            {
                prefix = _structInstance.Name;
            }
            else
            {
                prefix = prefix + "." + _structInstance.Name;
            }

            foreach (var childNode in ChildNodes)
            {
                childNode.AddNameValuePairsToList(nameValuePairsList, onlyBasic, prefix);
            }
        }
    }
}
