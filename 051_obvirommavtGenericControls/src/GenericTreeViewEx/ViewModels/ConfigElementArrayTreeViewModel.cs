/*
 * Presents an array-type config element as a tree node whose children are view models built, one
 * per element, by the view model factory. Construction copies the array's description into the
 * tooltip and builds the children. If the array is a dynamic array, it also subscribes to the
 * array's length-change event, so children are appended or trimmed from the end as the array grows
 * or shrinks. The payload comes from the array element itself, and name-value pairs are gathered
 * from the children in order. Dispose lets the base class release the children and then detaches
 * the length handler.
 */
using System;
using System.Collections.Generic;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels.CofigElementViewModels;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.InstanceDataMerger;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels
{
    internal class ConfigElementArrayTreeViewModel : ContainerTreeViewModel
    {
        private ILogger _logger;
        /// <summary>
        /// Stores the config element representing an array any type
        /// </summary>
        private IConfigElementArray _configElementArray;

        /// <summary>
        /// Falls back to Name when DisplayName is null or empty, e.g. a DisplayName of "" and a
        /// Name of "Gains" shows "Gains".
        /// </summary>
        public override string DisplayText
        {
            get
            {
                if (!String.IsNullOrEmpty(_configElementArray.DisplayName))
                {
                    return _configElementArray.DisplayName;
                }
                else
                {
                    return _configElementArray.Name;
                }
            }
        }

        public override string AutomationIdStr
        {
            get { return _configElementArray.Name; }
        }

        /// <summary>
        /// The array element fills the buffer through its out parameter, and it is returned
        /// unchanged.
        /// </summary>
        public override byte[] GetPayload()
        {
            byte[] data;
            _configElementArray.GeneratePayload(out data);
            return data;
        }

        #region Constructor

        /// <summary>
        /// InitializeViewModel runs last because it reads both _configElementArray and the logger.
        /// </summary>
        public ConfigElementArrayTreeViewModel(IConfigElementArray configElementArray, BaseTreeViewModel parentNode)
            : base(parentNode)
        {
            _logger = Logger.Instance;
            _configElementArray = configElementArray;
            InitializeViewModel();
        }

        #endregion

        #region Protected Methods

        protected override void InitializeViewModel()
        {
            base.InitializeViewModel();
            _toolTipString = _configElementArray.Description;
            _isToolTipEnabled = !String.IsNullOrEmpty(_toolTipString);

            // Children are collected first and handed to AddChildNodes in one batch, so the parent
            // path and the visibility and invalid-data rollup are computed once.
            List<BaseTreeViewModel> baseTreeViewModelsList = new List<BaseTreeViewModel>();
            BaseTreeViewModel childNode;
            bool isCreateSimpleTreeView;
            foreach (IConfigElement configElement in _configElementArray.ConfigElementsList)
            {
                childNode = null;
                // When the factory's out flag is set, the element is skipped without logging.
                // Otherwise a null result is logged as an error and skipped.
                childNode = ConfigElementsViewModelsFactory.GetConfigElementsViewModel(configElement, this, out isCreateSimpleTreeView);
                if (!isCreateSimpleTreeView)
                {
                    if (childNode != null)
                    {
                        baseTreeViewModelsList.Add(childNode);
                    }
                    else
                    {
                        _logger.Log(LogMsgTypes.Error, "GenericTreeViewEx", "Unable to Create a ViewModel for ConfigElement for Name = " + configElement.Name);
                    }
                }
            }
            AddChildNodes(baseTreeViewModelsList);

            /* If the config element array implements a dynamic array then lets attach a handler to the 
               event indicating change in length of the array */
            if (_configElementArray is IDynamicArray)
            {
                IDynamicArray dynamicArray = _configElementArray as IDynamicArray;
                // Only dynamic arrays are subscribed. Dispose removes the same handler, which
                // matches because delegate equality compares target and method.
                dynamicArray.OnDynamicArrayLengthChanged += new OnDynamicArrayLengthChangedDelegate(dynamicArray_OnDynamicArrayLengthChanged);
            }
        }

        /// <summary>
        /// Keeps the child count in step with the array length. Work is done only while the count
        /// equals previousLength, so if any element produced no child the counts differ and the
        /// event is ignored. Example: previous 3 and present 5 builds nodes for indices 3 and 4.
        /// Previous 5 and present 2 removes the last 3 children.
        /// </summary>
        void dynamicArray_OnDynamicArrayLengthChanged(IDynamicArray dynamicArray, int previousLength, int presentLength)
        {
            if (previousLength == presentLength)
            {
                return;
            }

            // If the size of the children node is equal to the previousLength then its in sync else something wrong has happened
            if (_childNodes.Count == previousLength)
            {
                // Adjust for any additions/deletions required in the child nodes list
                if (previousLength < presentLength)
                {
                    // In this case we need to add new child nodes
                    List<BaseTreeViewModel> baseTreeViewModelsList = new List<BaseTreeViewModel>();
                    // New elements are read from ConfigElementsList by index, so the list must
                    // already hold presentLength elements when the event fires.
                    for (int i = previousLength; i < presentLength; i++)
                    {
                        bool isCreateSimpleTreeView;
                        // Create the new ViewModel
                        BaseTreeViewModel baseTreeViewModel = ConfigElementsViewModelsFactory.GetConfigElementsViewModel(_configElementArray.ConfigElementsList[i], this, out isCreateSimpleTreeView);
                        if (!isCreateSimpleTreeView)
                        {
                            if (baseTreeViewModel != null)
                            {
                                // Each new node is loaded from the payload before it joins the
                                // tree, so it appears with current values.
                                baseTreeViewModel.RefreshViewFromPayload();
                                ConfigElementTreeViewModel configElementBaseTreeViewModel = baseTreeViewModel as ConfigElementTreeViewModel;
                                if (configElementBaseTreeViewModel != null)
                                {
                                    // Only element-level nodes get an index label, e.g. "3" for
                                    // the fourth element.
                                    configElementBaseTreeViewModel.IndexStr = i.ToString();
                                }
                                baseTreeViewModelsList.Add(baseTreeViewModel);
                            }
                        }
                    }
                    AddChildNodes(baseTreeViewModelsList);
                }
                else
                {
                    // In this case we need to remove  child nodes
                    RemoveChildNodesFromLast(previousLength - presentLength);
                }
            }
        }

        #endregion Protected Methods

        #region Overriden Abstract Methods

        /// <summary>
        /// The base Dispose clears and disposes the children first. The length handler is removed
        /// afterwards so later resizes no longer reach this node.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (_configElementArray is IDynamicArray)
            {
                IDynamicArray dynamicArray = _configElementArray as IDynamicArray;
                dynamicArray.OnDynamicArrayLengthChanged -= new OnDynamicArrayLengthChangedDelegate(dynamicArray_OnDynamicArrayLengthChanged);
            }
        }

        /// <summary>
        /// Reports the node type "Array" and tells callers not to treat it as a container, even
        /// though it derives from ContainerTreeViewModel.
        /// </summary>
        internal override bool GetCopyPasteInfo(out string nodeType, out bool isContainerViewModel)
        {
            nodeType = "Array";
            isContainerViewModel = false;
            return true;
        }

        /// <summary>
        /// Adds no entry for the array itself. Each child appends its own pairs with the same
        /// prefix and flag.
        /// </summary>
        internal override void AddNameValuePairsToList(IList<NameValuePair> nameValuePairsList, bool onlyBasic, string prefix)
        {
            foreach (BaseTreeViewModel childNode in ChildNodes)
            {
                childNode.AddNameValuePairsToList(nameValuePairsList, onlyBasic, prefix);
            }
        }

        #endregion Overridden Abstract Methods
    }
}
