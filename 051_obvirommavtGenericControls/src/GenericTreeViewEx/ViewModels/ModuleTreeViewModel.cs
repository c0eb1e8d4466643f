/*
 * Tree node for one module: it holds a cloned module definition and builds its children from the
 * definition's visible parameters. In FLAT mode it creates one interface node per parameter at
 * construction; other modes start empty and add parameter groups later through AddGroup. Payload
 * maps keyed by interface or parameter id come in through UpdatePayloadToView and
 * RefreshPayloadToView, which work on interface children, or through UpdatePayloadToGroupView,
 * which parses into the definition and then refreshes the group nodes. They go out through
 * GetPayloadFromView. After a successful inbound update, the module's modified status is rolled up
 * from its children: MODIFIED wins over SAVED, which wins over UNMODIFIED.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.Utility;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.InstanceDataMerger;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels
{
    internal class ModuleTreeViewModel : ContainerTreeViewModel
    {
        /// <summary>
        /// Set from Clone() on the definition passed in. Every parameter lookup, payload parse and
        /// payload generation in this class uses this instance.
        /// </summary>
        private IModuleDefinition _moduleDefinition;

        //UI Binding properties
        private string _moduleName;

        /// <summary>
        /// The two-argument constructor leaves this at the enum's default value. GetPayloadFromView
        /// returns false for any value other than FLAT or GROUP.
        /// </summary>
        private TREE_VIEW_TYPE _treeViewType;

        public IModuleDefinition ModuleDefinition
        {
            get { return _moduleDefinition; }
        }

        /// <summary>
        /// Returns the display name captured during initialization.
        /// </summary>
        public override string AutomationIdStr
        {
            get { return _moduleName; }
        }

        public override string DisplayText
        {
            get { return _moduleDefinition.ModuleDisplayName; }
        }

        public string ModuleName
        {
            get { return _moduleName; }
        }

        public ModuleTreeViewModel(IModuleDefinition moduleDefinition, BaseTreeViewModel parentNode)
            : base(parentNode)
        {
            _moduleDefinition = moduleDefinition.Clone();
            InitializeViewModel();
        }

        /// <summary>
        /// Only FLAT builds interface children here. Other types set just the name and tooltip, and
        /// leave children to AddGroup or the payload update methods.
        /// </summary>
        public ModuleTreeViewModel(IModuleDefinition moduleDefinition, BaseTreeViewModel parentNode, TREE_VIEW_TYPE treeViewType)
            : base(parentNode)
        {
            _moduleDefinition = moduleDefinition.Clone();
            _treeViewType = treeViewType;
            if (treeViewType == TREE_VIEW_TYPE.FLAT)
            {
                InitializeViewModel();
            }
            else
            {
                InitializeViewModel_empty();
            }
        }

        /// <summary>
        /// Hidden parameters get no node, so they never appear in the flat tree or in its payload
        /// output.
        /// </summary>
        protected override void InitializeViewModel()
        {
            base.InitializeViewModel();

            _moduleName = _moduleDefinition.ModuleDisplayName;
            _toolTipString = _moduleDefinition.ModuleDescription;
            _isToolTipEnabled = !string.IsNullOrEmpty(_toolTipString);
            foreach (IParamDefinition param in _moduleDefinition.ParamDefinitions)
            {
                if (!param.IsHidden)
                {
                    InterfaceTreeViewModel paramNode = new InterfaceTreeViewModel(param, this);
                    AddChildNode(paramNode);
                }
            }
        }

        protected void InitializeViewModel_empty()
        {
            base.InitializeViewModel();
            _moduleName = _moduleDefinition.ModuleDisplayName;
            _toolTipString = _moduleDefinition.ModuleDescription;
            _isToolTipEnabled = !string.IsNullOrEmpty(_toolTipString);
        }

        /// <summary>
        /// Makes the interface children mirror the map. Ids without a child get a new node if the
        /// definition has a visible parameter with that id; otherwise they are skipped. Children
        /// whose id is absent from the map, and children whose update failed, are then removed.
        /// Example: with children {1, 2} and map {2, 3}, where 3 is visible but its payload fails,
        /// node 1 is dropped, node 3 is added and then removed, and only node 2 remains.
        /// </summary>
        public bool UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap, out string errorMsg)
        {
            bool result = true;
            StringBuilder errorMsgSb = new StringBuilder();
            List<InterfaceTreeViewModel> invalidInterfaces = new List<InterfaceTreeViewModel>();
            foreach (uint interfaceId in interfaceIdToPayloadMap.Keys)
            {
                InterfaceTreeViewModel interfaceTreeViewModel = _childNodes.OfType<InterfaceTreeViewModel>().FirstOrDefault(item => item.InterfaceId == interfaceId);
                if (interfaceTreeViewModel == null)
                {
                    IParamDefinition paramDefinition = _moduleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamId == interfaceId);
                    if ((paramDefinition != null) && !paramDefinition.IsHidden)
                    {
                        interfaceTreeViewModel = new InterfaceTreeViewModel(paramDefinition, this);
                        AddChildNode(interfaceTreeViewModel);
                        string tempErrorMsg;
                        bool isValidInterface = interfaceTreeViewModel.UpdatePayloadToView(interfaceIdToPayloadMap[interfaceTreeViewModel.InterfaceId], out tempErrorMsg);
                        if (!isValidInterface)
                        {
                            invalidInterfaces.Add(interfaceTreeViewModel);
                        }
                    }
                }
                else
                {
                    string tempErrorMsg;
                    bool isValidInterface = interfaceTreeViewModel.UpdatePayloadToView(interfaceIdToPayloadMap[interfaceTreeViewModel.InterfaceId], out tempErrorMsg);
                    if (!isValidInterface)
                    {
                        invalidInterfaces.Add(interfaceTreeViewModel);
                    }
                }
            }
            //cleanup tree if needed 
            List<InterfaceTreeViewModel> interfaceChildNodesList = new List<InterfaceTreeViewModel>(_childNodes.OfType<InterfaceTreeViewModel>());
            foreach (InterfaceTreeViewModel interfaceTreeViewModel in interfaceChildNodesList)
            {
                if (!interfaceIdToPayloadMap.ContainsKey(interfaceTreeViewModel.InterfaceId))
                {
                    RemoveChildNode(interfaceTreeViewModel);
                }
            }
            //remove any discrepencies
            foreach (InterfaceTreeViewModel interfaceTreeViewModel in invalidInterfaces)
            {
                if (_childNodes.Contains(interfaceTreeViewModel))
                {
                    RemoveChildNode(interfaceTreeViewModel);
                }
            }
            //set modified status of the module tree node
            if (result)
            {
                BaseTreeViewModel modifiedItem = _childNodes.FirstOrDefault(item => item._modifiedStatus == MODIFIED_STATUS.MODIFIED);
                if (modifiedItem != null)
                {
                    ModifiedStatus = MODIFIED_STATUS.MODIFIED;
                }
                else
                {
                    modifiedItem = _childNodes.FirstOrDefault(item => item._modifiedStatus == MODIFIED_STATUS.SAVED);
                    if (modifiedItem != null)
                    {
                        ModifiedStatus = MODIFIED_STATUS.SAVED;
                    }
                    else
                    {
                        ModifiedStatus = MODIFIED_STATUS.UNMODIFIED;
                    }
                }
            }
            errorMsg = errorMsgSb.ToString();
            return result;
        }

        /// <summary>
        /// Like UpdatePayloadToView, but nodes are never removed: children missing from the map
        /// stay, and failed nodes are kept. Each child's result is ANDed into the return value, and
        /// its error messages are joined one per line. The status roll-up runs only if every update
        /// succeeded. For example, with one success and one failure the method returns false and
        /// the module's status is left unchanged.
        /// </summary>
        public bool RefreshPayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap, out string errorMsg)
        {
            bool result = true;
            StringBuilder errorMsgSb = new StringBuilder();
            foreach (uint interfaceId in interfaceIdToPayloadMap.Keys)
            {
                InterfaceTreeViewModel interfaceTreeViewModel = _childNodes.OfType<InterfaceTreeViewModel>().FirstOrDefault(item => item.InterfaceId == interfaceId);
                if (interfaceTreeViewModel == null)
                {//add new param definition
                    IParamDefinition paramDefinition = _moduleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamId == interfaceId);
                    if ((paramDefinition != null) && !paramDefinition.IsHidden)
                    {
                        interfaceTreeViewModel = new InterfaceTreeViewModel(paramDefinition, this);
                        AddChildNode(interfaceTreeViewModel);
                        string tempErrorMsg;
                        result &= interfaceTreeViewModel.UpdatePayloadToView(interfaceIdToPayloadMap[interfaceTreeViewModel.InterfaceId], out tempErrorMsg);
                        if (!string.IsNullOrEmpty(tempErrorMsg))
                        {
                            errorMsgSb.AppendLine(tempErrorMsg);
                        }
                    }
                }
                else
                {
                    string tempErrorMsg;
                    result &= interfaceTreeViewModel.UpdatePayloadToView(interfaceIdToPayloadMap[interfaceTreeViewModel.InterfaceId], out tempErrorMsg);
                    if (!string.IsNullOrEmpty(tempErrorMsg))
                    {
                        errorMsgSb.AppendLine(tempErrorMsg);
                    }
                }
            }
            if (result)
            {//update modified status of module tree item
                BaseTreeViewModel modifiedItem = _childNodes.FirstOrDefault(item => item._modifiedStatus == MODIFIED_STATUS.MODIFIED);
                if (modifiedItem != null)
                {
                    ModifiedStatus = MODIFIED_STATUS.MODIFIED;
                }
                else
                {
                    modifiedItem = _childNodes.FirstOrDefault(item => item._modifiedStatus == MODIFIED_STATUS.SAVED);
                    if (modifiedItem != null)
                    {
                        ModifiedStatus = MODIFIED_STATUS.SAVED;
                    }
                    else
                    {
                        ModifiedStatus = MODIFIED_STATUS.UNMODIFIED;
                    }
                }
            }
            errorMsg = errorMsgSb.ToString();
            return result;
        }
        
        /// <summary>
        /// FLAT reads payloads from interface children that are not read-only; a null payload sets
        /// the result to false, but the loop goes on and that id is left out. GROUP generates
        /// payloads from the cloned definition's visible, writable parameters, leaving out any
        /// parameter whose GeneratePayload returns false or yields null. Dictionary.Add throws if
        /// two entries share an id.
        /// </summary>
        public bool GetPayloadFromView(out Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            bool result = true;
            interfaceIdToPayloadMap = new Dictionary<uint, byte[]>();
            if (_treeViewType == TREE_VIEW_TYPE.FLAT)
            {
                foreach (BaseTreeViewModel child in _childNodes)
                {
                    if (child is InterfaceTreeViewModel)
                    {
                        InterfaceTreeViewModel treeViewModel = child as InterfaceTreeViewModel;
                        if (!treeViewModel.IsReadOnlyInterface)
                        {
                            byte[] interfacePayload = treeViewModel.GetPayload();
                            if (interfacePayload != null)
                            {
                                interfaceIdToPayloadMap.Add(treeViewModel.InterfaceId, interfacePayload);
                            }
                            else
                            {
                                result = false;
                            }
                        }
                    }
                }
            }
            else if (_treeViewType == TREE_VIEW_TYPE.GROUP)
            {
                foreach (IParamDefinition paramDefinition in _moduleDefinition.ParamDefinitions)
                {
                    if (!paramDefinition.IsReadOnly && !paramDefinition.IsHidden)
                    {
                        byte[] interfacePayload;
                        if (paramDefinition.GeneratePayload(out interfacePayload))
                        {
                            if (interfacePayload != null)
                            {
                                interfaceIdToPayloadMap.Add(paramDefinition.ParamId, interfacePayload);
                            }
                        }
                    }
                }
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// A module node has no payload of its own; per-interface payloads come from
        /// GetPayloadFromView.
        /// </summary>
        public override byte[] GetPayload()
        {
            return null;
        }

        /// <summary>
        /// The group node is given this module's cloned parameter list and is added only when its
        /// Initialize returns true.
        /// </summary>
        internal void AddGroup(string groupName)
        {
            ParamGroupTreeViewModel groupTreeViewModel = new ParamGroupTreeViewModel(groupName, this);
            if (groupTreeViewModel.Initialize(_moduleDefinition.ParamDefinitions))
            {
                AddChildNode(groupTreeViewModel);
            }
        }

        /// <summary>
        /// Matches by DisplayText, so every child with that text is removed. Matches are collected
        /// first so that ChildNodes is not changed while it is being enumerated.
        /// </summary>
        internal void RemoveGroup(string groupName)
        {
            List<BaseTreeViewModel> removalList = new List<BaseTreeViewModel>();
            foreach (BaseTreeViewModel item in ChildNodes)
            {
                if (item.DisplayText == groupName)
                {
                    removalList.Add(item);
                }
            }
            foreach (BaseTreeViewModel item in removalList)
            {
                RemoveChildNode(item);
            }
        }

        /// <summary>
        /// Parses each payload into the visible parameter with the same id, skipping unknown or
        /// hidden ids. A parse failure appends its message with no separator and sets the result to
        /// false, but parsing continues. Every group node is then refreshed from the definition,
        /// even after a failure, and the status roll-up runs only if all parses succeeded.
        /// </summary>
        internal bool UpdatePayloadToGroupView(Dictionary<uint, byte[]> interfaceIdToPayloadMap, out string errorMsg)
        {
            bool result = true;
            StringBuilder errorMsgSb = new StringBuilder();
            foreach (uint interfaceId in interfaceIdToPayloadMap.Keys)
            {
                IParamDefinition paramDefinition = _moduleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamId == interfaceId);
                if ((paramDefinition != null) && !paramDefinition.IsHidden)
                {
                    string tempErrorMsg = string.Empty;
                    if (!paramDefinition.ParsePayload(interfaceIdToPayloadMap[interfaceId], out tempErrorMsg))
                    {
                        errorMsgSb.Append(tempErrorMsg);
                        result = false;
                    }
                }
            }

            // The refresh runs over a snapshot of the group children, taken before the loop
            // starts.
            List<ParamGroupTreeViewModel> childNodeListSnapshot = new List<ParamGroupTreeViewModel>(_childNodes.OfType<ParamGroupTreeViewModel>());
            foreach (ParamGroupTreeViewModel paramGroupTreeViewModel in childNodeListSnapshot)
            {
                paramGroupTreeViewModel.RefreshViewFromPayload();
            }

            if (result)
            {//update modified status of module tree item
                BaseTreeViewModel modifiedItem = _childNodes.FirstOrDefault(item => item._modifiedStatus == MODIFIED_STATUS.MODIFIED);
                if (modifiedItem != null)
                {
                    ModifiedStatus = MODIFIED_STATUS.MODIFIED;
                }
                else
                {
                    modifiedItem = _childNodes.FirstOrDefault(item => item._modifiedStatus == MODIFIED_STATUS.SAVED);
                    if (modifiedItem != null)
                    {
                        ModifiedStatus = MODIFIED_STATUS.SAVED;
                    }
                    else
                    {
                        ModifiedStatus = MODIFIED_STATUS.UNMODIFIED;
                    }
                }
            }
            errorMsg = errorMsgSb.ToString();
            return result;
        }

        /// <summary>
        /// Pasted data identifies this node as the container type "Module".
        /// </summary>
        internal override bool GetCopyPasteInfo(out string nodeType, out bool isContainerViewModel)
        {
            nodeType = "Module";
            isContainerViewModel = true;
            return true;
        }

        /// <summary>
        /// Each child is passed the same prefix, so the module adds no naming level of its own to
        /// the pairs.
        /// </summary>
        internal override void AddNameValuePairsToList(IList<NameValuePair> nameValuePairsList, bool onlyBasic, string prefix)
        {
            foreach (BaseTreeViewModel child in ChildNodes)
            {
                child.AddNameValuePairsToList(nameValuePairsList, onlyBasic, prefix);
            }
        }
    }
}
