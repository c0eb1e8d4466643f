/*
 * Gathers elements that share a group name across many parameter definitions into one group node.
 * Initialize walks every definition's elements, asks each for descendants in the group, and
 * creates child view models for them. Elements that carry a subgroup go under a nested
 * ParamGroupTreeViewModel created on first use and reused after that. The group has no payload of
 * its own.
 */
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.InstanceDataMerger;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels
{
    internal class ParamGroupTreeViewModel : ContainerTreeViewModel
    {
        public override string DisplayText
        {
            get
            {
                return _groupName;
            }
        }

        public override string AutomationIdStr
        {
            get
            {
                return _groupName;
            }
        }


        /// <summary>
        /// Only records the name; Initialize must be called before the node has any children.
        /// </summary>
        public ParamGroupTreeViewModel(string groupName, BaseTreeViewModel parentNode) :
            base(parentNode)
        {
            _groupName = groupName;
        }

        /// <summary>
        /// Returns true when at least one matching element passed the filter, and refreshes values
        /// from the payload only in that case.
        /// </summary>
        internal bool Initialize(IList<IParamDefinition> paramDefinitions_withPayloadParsed)
        {
            var hasValidParam = false;
            base.InitializeViewModel();

            // The tooltip string is not assigned here, so this depends on whatever value it
            // already holds.
            _isToolTipEnabled = !string.IsNullOrEmpty(_toolTipString);

            //Generate the Child Nodes
            foreach (var paramDefinition in paramDefinitions_withPayloadParsed)
            {
                foreach (var element in paramDefinition.ElementsList)
                {
                    //Retrieve all the BaseElements that have matching Group Name
                    List<IBaseElement> matchingBaseElements = new List<IBaseElement>();
                    // Collects candidates; the check just below keeps only elements whose Group
                    // equals this group's name exactly.
                    element.AddMatchingGroupElements(_groupName, ref matchingBaseElements);

                    //Create a ViewModel for Child Node and add to the list
                    foreach (var matchingBaseElement in matchingBaseElements)
                    {
                        if (matchingBaseElement.Group != null && matchingBaseElement.Group == _groupName)
                        {
                            bool isElementFiltered;
                            var viewModel = BaseTreeViewModelFactory.GetBaseTreeViewModel(matchingBaseElement, this, out isElementFiltered);
                            if (!isElementFiltered)
                            {
                                if (viewModel != null)
                                {
                                    if (matchingBaseElement.SubGroup != null && matchingBaseElement.SubGroup != string.Empty)
                                    {
                                        // Subgroup nodes are found by GroupName among existing
                                        // children, so elements with the same subgroup share one
                                        // node. For example, X and Y both in subgroup "Filters"
                                        // end up under a single "Filters" node. The cast below
                                        // relies on the matching child being a group node.
                                        var subGroupTreeViewModel = _childNodes.FirstOrDefault(item => item.GroupName == matchingBaseElement.SubGroup);
                                        if (subGroupTreeViewModel == null)
                                        {
                                            var subGroupNode = new ParamGroupTreeViewModel(matchingBaseElement.SubGroup, this);
                                            subGroupNode.InitializeViewModel();
                                            // The subgroup's tooltip flag follows this group's
                                            // tooltip string, not its own.
                                            subGroupNode._isToolTipEnabled = !string.IsNullOrEmpty(_toolTipString);
                                            subGroupNode.AddChildNode(viewModel);
                                            AddChildNode(subGroupNode);
                                        }
                                        else
                                        {
                                            ((ParamGroupTreeViewModel)subGroupTreeViewModel).AddChildNode(viewModel);
                                        }
                                    }
                                    else
                                    {
                                        AddChildNode(viewModel);
                                    }
                                }
                                // Counts as a match whenever the element was not filtered, even if
                                // the factory returned null.
                                hasValidParam = true;
                            }
                        }
                    }
                }
            }

            if (hasValidParam)
            {
                RefreshViewFromPayload();
            }
            return hasValidParam;
        }

        /// <summary>
        /// A group node has no payload of its own.
        /// </summary>
        public override byte[] GetPayload()
        {
            return null;
        }

        /// <summary>
        /// Reports a "Parameters" container but returns false, unlike the other nodes here.
        /// </summary>
        internal override bool GetCopyPasteInfo(out string nodeType, out bool isContainerViewModel)
        {
            nodeType = "Parameters";
            isContainerViewModel = true;
            return false;
        }

        /// <summary>
        /// Children receive the group name as their prefix in place of the caller's prefix.
        /// </summary>
        internal override void AddNameValuePairsToList(IList<NameValuePair> nameValuePairsList, bool onlyBasic, string prefix)
        {
            foreach (var childNode in ChildNodes)
            {
                childNode.AddNameValuePairsToList(nameValuePairsList, onlyBasic, _groupName);
            }
        }
    }
}
