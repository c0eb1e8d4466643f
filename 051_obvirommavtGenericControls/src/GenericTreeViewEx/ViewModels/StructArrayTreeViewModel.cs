/*
 * Shows a struct array as a container with one child per struct, each built by
 * BaseTreeViewModelFactory. When the array is an IDynamicArray, a length-changed handler appends
 * expanded, refreshed nodes for new structs or removes trailing nodes. Dispose detaches that
 * handler. GetPayload and name-value export pass through to the array and its children.
 */
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.InstanceDataMerger;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels
{
    internal class StructArrayTreeViewModel : ContainerTreeViewModel
    {
        private ILogger _logger;
        private IStructArray _structArrayInstance;

        public override string DisplayText
        {
            get
            {
                return _structArrayInstance.Name;
            }
        }

        public override string AutomationIdStr
        {
            get
            {
                return _structArrayInstance.Name;
            }
        }

        /// <summary>
        /// Hands back the bytes the struct array writes into its out parameter.
        /// </summary>
        public override byte[] GetPayload()
        {
            byte[] payload;
            _structArrayInstance.GeneratePayload(out payload);
            return payload;
        }

        /// <summary>
        /// The array must be stored before InitializeViewModel, which reads it to build children
        /// and subscribe.
        /// </summary>
        public StructArrayTreeViewModel(IStructArray structArrayInstance, BaseTreeViewModel parentNode)
            : base(parentNode)
        {
            _logger = Logger.Instance;
            _structArrayInstance = structArrayInstance;

            InitializeViewModel();
        }

        #region Initialization
        /// <summary>
        /// Children are added one at a time. Filtered structs are skipped silently, and a null view
        /// model is only logged.
        /// </summary>
        protected override void InitializeViewModel()
        {
            base.InitializeViewModel();

            //Create View Models for Child Elements
            _toolTipString = _structArrayInstance.Description;
            _isToolTipEnabled = !string.IsNullOrEmpty(_toolTipString);

            foreach (var structItem in _structArrayInstance.StructsList)
            {
                {
                    BaseTreeViewModel viewModel = null;
                    bool isElementFiltered;

                    viewModel = BaseTreeViewModelFactory.GetBaseTreeViewModel(structItem, this, out isElementFiltered);
                    if (!isElementFiltered)
                    {
                        if (viewModel != null)
                        {
                            AddChildNode(viewModel);
                        }
                        else
                        {
                            _logger.Log(LogMsgTypes.Error, "GenericTreeViewEx", "Unable to Create a ViewModel for ConfigElement for Name = " + structItem.Name);
                        }
                    }
                }
            }

            // Subscribes only for dynamic arrays; Dispose undoes this.
            if (_structArrayInstance is IDynamicArray)
            {
                var dynamicArray = _structArrayInstance as IDynamicArray;
                dynamicArray.OnDynamicArrayLengthChanged += dynamicArray_OnDynamicArrayLengthChanged;
            }
        }
        #endregion

        /// <summary>
        /// Keeps child nodes in step with the array length. Unlike the config-element array, this
        /// node keeps no caption to update.
        /// </summary>
        void dynamicArray_OnDynamicArrayLengthChanged(IDynamicArray dynamicArray, int previousLength, int presentLength)
        {
            if (previousLength == presentLength)
                return;

            // Acts only when there is one child per old struct; otherwise the children are left as
            // they are.
            if (_childNodes.Count != previousLength)
            {
                return;
            }

            if (previousLength < presentLength)
            {
                // Each new struct's node is expanded and filled from the payload before it is
                // added. For example, growing from 2 to 4 adds nodes for structs 2 and 3.
                for (var index = previousLength; index < presentLength; ++index)
                {
                    bool isNodeFiltered;
                    BaseTreeViewModel node = BaseTreeViewModelFactory.GetBaseTreeViewModel(_structArrayInstance.StructsList[index], this, out isNodeFiltered);
                    if (!isNodeFiltered && node != null)
                    {
                        node.ExpandAllNodes();
                        node.RefreshViewFromPayload();
                        AddChildNode(node);
                    }
                }
                return;
            }

            //Remove Extra items
            var nodesToBeRemoved = new List<BaseTreeViewModel>(_childNodes.Skip(_childNodes.Count - (previousLength - presentLength)));
            foreach (var node in nodesToBeRemoved)
            {
                RemoveChildNode(node);
            }
        }

        /// <summary>
        /// Detaching the handler stops the array from calling back into a disposed node.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (_structArrayInstance is IDynamicArray)
            {
                var dynamicArray = _structArrayInstance as IDynamicArray;
                dynamicArray.OnDynamicArrayLengthChanged -= dynamicArray_OnDynamicArrayLengthChanged;
            }
        }

        /// <summary>
        /// Reports a "Structure Array" container.
        /// </summary>
        internal override bool GetCopyPasteInfo(out string nodeType, out bool isContainerViewModel)
        {
            nodeType = "Structure Array";
            isContainerViewModel = true;
            return true;
        }

        /// <summary>
        /// Each child receives the caller's prefix unchanged.
        /// </summary>
        internal override void AddNameValuePairsToList(IList<NameValuePair> nameValuePairsList, bool onlyBasic, string prefix)
        {
            foreach (var childNode in ChildNodes)
            {
                childNode.AddNameValuePairsToList(nameValuePairsList, onlyBasic, prefix);
            }
        }
    }
}
