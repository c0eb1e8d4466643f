/*
 * Base for tree nodes that own child nodes, keeping this node's visibility, invalid-data flag and
 * modified status in step with its children. Children arrive through AddChildNodes or
 * AddChildNode, which subscribe to each child's data-modified, invalid-data and visibility events.
 * These methods also apply the stored filter to the child along with a dotted path of ancestor
 * display texts. Child events then bubble up: a parent becomes visible or invalid as soon as one
 * child does, and becomes collapsed or valid only when no child remains so. The removal methods
 * detach the data-modified and invalid-data handlers and re-evaluate both flags, and Dispose
 * detaches all children before disposing them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.Utility;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels.CofigElementViewModels;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels
{
    /// <summary>
    /// This class represents the base ViewModel for all the config elements which can contain child nodes.
    /// </summary>
    internal abstract class ContainerTreeViewModel : BaseTreeViewModel
    {
        /// <summary>
        /// Holds the filter last pushed down by the parent. It starts at the BASIC policy with
        /// empty search text and is applied to every child added later.
        /// </summary>
        protected FilterConfiguration _filterConfiguration;

        #region Constructor

        protected ContainerTreeViewModel(BaseTreeViewModel parentNode)
            : base(parentNode)
        {
            _filterConfiguration = new FilterConfiguration
            {
                MaxElementPolicy = ELEMENT_POLICY.BASIC,
                SearchText = String.Empty
            };
        }

        #endregion Constructor

        /// <summary>
        /// Adds a batch of children, then rolls up their state once. Each child receives the same
        /// path, built root first: for ancestors "Root" and "Motor" and this node "Gains" the path
        /// is "Root.Motor.Gains".
        /// </summary>
        protected void AddChildNodes(IList<BaseTreeViewModel> baseTreeViewModelsList)
        {
            var baseModelList = new List<string>();
            // Walks ParentNode links up to the root, inserting at the front so the list ends up
            // ordered from the root down.
            for (BaseTreeViewModel baseModel = ParentNode; baseModel != null; baseModel = baseModel.ParentNode)
                baseModelList.Insert(0, baseModel.DisplayText);
            StringBuilder parentNodePathBuilder = new StringBuilder();
            baseModelList.ForEach((item) => { parentNodePathBuilder.Append(item + "."); });
            parentNodePathBuilder.Append(DisplayText);
            foreach (BaseTreeViewModel baseTreeViewNode in baseTreeViewModelsList)
            {
                _childNodes.Add(baseTreeViewNode);
                baseTreeViewNode.OnDataModified += new DataModifiedDelegate(childNode_OnDataModified);
                baseTreeViewNode.OnInvalidDataAddedRemoved += new InvalidDataDelegate(childNode_OnInvalidDataAddedRemoved);
                baseTreeViewNode.OnVisibilityChanged += new VisibilityChangedDelegate(childNode_OnVisibilityChanged);
                baseTreeViewNode.UpdateVisibilityBasedOnFilterParams(_filterConfiguration, parentNodePathBuilder.ToString());
            }

            // Only a transition to visible is raised here. A node that is already visible is not
            // re-checked.
            if (Visibility != Visibility.Visible)
            {
                BaseTreeViewModel visibleChildNode = _childNodes.FirstOrDefault(item => (item.Visibility == Visibility.Visible));
                if (visibleChildNode != null)
                {
                    Visibility = Visibility.Visible;
                    RaiseVisibilityChangedEvent(Visibility.Visible);
                }
            }
            // The invalid flag can only be set here, never cleared, since adding children cannot
            // remove existing invalid data.
            if (!HasInvalidData)
            {
                BaseTreeViewModel notOKChildNode = _childNodes.FirstOrDefault(item => item.HasInvalidData);
                if (notOKChildNode != null)
                {
                    HasInvalidData = true;
                    RaiseInvalidDataAddedRemovedEvent(true);
                }
            }
        }

        /// <summary>
        /// Single-child form of AddChildNodes with the same subscriptions, filtering and rollup.
        /// The ancestor path is rebuilt on every call.
        /// </summary>
        protected void AddChildNode(BaseTreeViewModel baseTreeViewNode)
        {
            _childNodes.Add(baseTreeViewNode);
            baseTreeViewNode.OnDataModified += new DataModifiedDelegate(childNode_OnDataModified);
            baseTreeViewNode.OnInvalidDataAddedRemoved += new InvalidDataDelegate(childNode_OnInvalidDataAddedRemoved);
            baseTreeViewNode.OnVisibilityChanged += new VisibilityChangedDelegate(childNode_OnVisibilityChanged);

            var baseModelList = new List<string>();
            for (BaseTreeViewModel baseModel = ParentNode; baseModel != null; baseModel = baseModel.ParentNode)
                baseModelList.Insert(0, baseModel.DisplayText);
            StringBuilder parentNodePathBuilder = new StringBuilder();
            baseModelList.ForEach((item) => { parentNodePathBuilder.Append(item + "."); });
            parentNodePathBuilder.Append(DisplayText);
            baseTreeViewNode.UpdateVisibilityBasedOnFilterParams(_filterConfiguration, parentNodePathBuilder.ToString());

            if (Visibility != Visibility.Visible)
            {
                BaseTreeViewModel visibleChildNode = _childNodes.FirstOrDefault(item => (item.Visibility == Visibility.Visible));
                if (visibleChildNode != null)
                {
                    Visibility = Visibility.Visible;
                    RaiseVisibilityChangedEvent(Visibility.Visible);
                }
            }
            if (!HasInvalidData)
            {
                BaseTreeViewModel notOKChildNode = _childNodes.FirstOrDefault(item => item.HasInvalidData);
                if (notOKChildNode != null)
                {
                    HasInvalidData = true;
                    RaiseInvalidDataAddedRemovedEvent(true);
                }
            }
        }

        /// <summary>
        /// A child turning visible makes a collapsed parent visible at once. Any other differing
        /// visibility triggers a scan, and the parent collapses only when no child is visible. If
        /// the child's new visibility equals the parent's, nothing happens.
        /// </summary>
        protected virtual void childNode_OnVisibilityChanged(Visibility visibility)
        {
            /* If I am not visible and the visibility of my child node becomes visible then change my visibility 
             * and notify my parent 
             */
            if (Visibility != visibility)
            {
                if (visibility == Visibility.Visible && Visibility == Visibility.Collapsed)
                {
                    Visibility = Visibility.Visible;
                    RaiseVisibilityChangedEvent(Visibility.Visible);
                }
                else
                {
                    BaseTreeViewModel visibleChildNode = _childNodes.FirstOrDefault(item => (item.Visibility == Visibility.Visible));
                    // this means no node is visible , hence need to change the visibility of 
                    // my ownself and notify my parent
                    if (visibleChildNode == null)
                    {
                        Visibility = Visibility.Collapsed;
                        RaiseVisibilityChangedEvent(Visibility.Collapsed);
                    }
                }
            }
        }

        /// <summary>
        /// Marks this node MODIFIED once and forwards the event. Later notifications while already
        /// MODIFIED are absorbed, so ancestors hear of it only once.
        /// </summary>
        protected virtual void childNode_OnDataModified()
        {
            if (ModifiedStatus != MODIFIED_STATUS.MODIFIED)
            {
                ModifiedStatus = MODIFIED_STATUS.MODIFIED;
                RaiseDataModifiedEvent();
            }
        }

        /// <summary>
        /// Handles the childs invalid data status to call parents invalid data changed event
        /// </summary>
        /// <param name="isInvalidDataPresent">If a invalid data is present or not</param>
        protected virtual void childNode_OnInvalidDataAddedRemoved(bool isInvalidDataPresent)
        {
            // A child reporting invalid data sets the flag directly. A child reporting valid data
            // clears it only after confirming that no other child is still invalid.
            if (isInvalidDataPresent != HasInvalidData)
            {
                if (isInvalidDataPresent)
                {
                    HasInvalidData = true;
                    RaiseInvalidDataAddedRemovedEvent(true);
                }
                else
                {
                    BaseTreeViewModel notOKChildNode = _childNodes.FirstOrDefault(item => item.HasInvalidData);
                    if (notOKChildNode == null)
                    {
                        HasInvalidData = false;
                        RaiseInvalidDataAddedRemovedEvent(false);
                    }
                }
            }
        }

        /// <summary>
        /// Unsubscribes using a copy of the list, then clears it. With no children left, a visible
        /// node collapses and an invalid node becomes valid, each change raising its event.
        /// </summary>
        protected void ClearAllChildNodes()
        {
            var baseTreeViewNodeList = new List<BaseTreeViewModel>(_childNodes);
            baseTreeViewNodeList.ForEach((item) =>
                                        {
                                            item.OnDataModified -= new DataModifiedDelegate(childNode_OnDataModified);
                                            item.OnInvalidDataAddedRemoved -= new InvalidDataDelegate(childNode_OnInvalidDataAddedRemoved);
                                        });
            _childNodes.Clear();

            if (Visibility == Visibility.Visible)
            {
                // The list is empty at this point, so this lookup always returns null.
                BaseTreeViewModel visibleChildNode = _childNodes.FirstOrDefault(item => (item.Visibility == Visibility.Visible));
                if (visibleChildNode == null)
                {
                    Visibility = Visibility.Collapsed;
                    RaiseVisibilityChangedEvent(Visibility.Collapsed);
                }
            }

            if (HasInvalidData)
            {
                BaseTreeViewModel notOKChildNode = _childNodes.FirstOrDefault(item => item.HasInvalidData);
                if (notOKChildNode == null)
                {
                    HasInvalidData = false;
                    RaiseInvalidDataAddedRemovedEvent(false);
                }
            }
        }

        /// <summary>
        /// Detaches the two handlers and removes the child. A visible parent then collapses if no
        /// visible child remains, and an invalid parent clears its flag if no invalid child
        /// remains.
        /// </summary>
        protected void RemoveChildNode(BaseTreeViewModel baseTreeViewNode)
        {
            baseTreeViewNode.OnDataModified -= new DataModifiedDelegate(childNode_OnDataModified);
            baseTreeViewNode.OnInvalidDataAddedRemoved -= new InvalidDataDelegate(childNode_OnInvalidDataAddedRemoved);
            _childNodes.Remove(baseTreeViewNode);

            if (Visibility == Visibility.Visible)
            {
                BaseTreeViewModel visibleChildNode = _childNodes.FirstOrDefault(item => (item.Visibility == Visibility.Visible));
                if (visibleChildNode == null)
                {
                    Visibility = Visibility.Collapsed;
                    RaiseVisibilityChangedEvent(Visibility.Collapsed);
                }
            }

            if (HasInvalidData)
            {
                BaseTreeViewModel notOKChildNode = _childNodes.FirstOrDefault(item => item.HasInvalidData);
                if (notOKChildNode == null)
                {
                    HasInvalidData = false;
                    RaiseInvalidDataAddedRemovedEvent(false);
                }
            }
        }

        /// <summary>
        /// Removes children from the end one at a time. Last() throws InvalidOperationException on
        /// an empty list, so the count must not exceed the number of children. Example: 5 children
        /// and a count of 3 leaves the first 2. The rollup runs once after the loop.
        /// </summary>
        protected void RemoveChildNodesFromLast(int numberOfNodesToBeRemoved)
        {
            for (int i = 0; i < numberOfNodesToBeRemoved; i++)
            {
                BaseTreeViewModel baseTreeViewNode = _childNodes.Last();
                baseTreeViewNode.OnDataModified -= new DataModifiedDelegate(childNode_OnDataModified);
                baseTreeViewNode.OnInvalidDataAddedRemoved -= new InvalidDataDelegate(childNode_OnInvalidDataAddedRemoved);
                _childNodes.RemoveAt(_childNodes.Count - 1);
            }

            if (Visibility == Visibility.Visible)
            {
                BaseTreeViewModel visibleChildNode = _childNodes.FirstOrDefault(item => (item.Visibility == Visibility.Visible));
                if (visibleChildNode == null)
                {
                    Visibility = Visibility.Collapsed;
                    RaiseVisibilityChangedEvent(Visibility.Collapsed);
                }
            }

            if (HasInvalidData)
            {
                BaseTreeViewModel notOKChildNode = _childNodes.FirstOrDefault(item => item.HasInvalidData);
                if (notOKChildNode == null)
                {
                    HasInvalidData = false;
                    RaiseInvalidDataAddedRemovedEvent(false);
                }
            }
        }

        /// <summary>
        /// Applies the filter to this node through the base, then copies both settings for children
        /// added later. It then sets visibility purely from the current children, overriding what
        /// the base set, and raises no event.
        /// </summary>
        internal override void UpdateVisibilityBasedOnFilterParams(FilterConfiguration filterConfiguration, string parentNodePath)
        {
            base.UpdateVisibilityBasedOnFilterParams(filterConfiguration, parentNodePath);
            _filterConfiguration.MaxElementPolicy = filterConfiguration.MaxElementPolicy;
            _filterConfiguration.SearchText = filterConfiguration.SearchText;

            BaseTreeViewModel visibleChildNode = _childNodes.FirstOrDefault(item => (item.Visibility == Visibility.Visible));
            if (visibleChildNode != null)
            {
                Visibility = Visibility.Visible;
            }
            else
            {
                Visibility = Visibility.Collapsed;
            }
        }

        public override void RefreshViewFromPayload()
        {
            foreach (BaseTreeViewModel baseTreeViewNode in _childNodes)
            {
                baseTreeViewNode.RefreshViewFromPayload();
            }

            // Precedence is MODIFIED, then SAVED, then UNMODIFIED: one modified child makes the
            // container modified, otherwise one saved child makes it saved. The field is read only
            // after every child has refreshed.
            BaseTreeViewModel modifiedChildNode = _childNodes.FirstOrDefault(item => (item._modifiedStatus == MODIFIED_STATUS.MODIFIED));
            if (modifiedChildNode != null)
            {
                ModifiedStatus = MODIFIED_STATUS.MODIFIED;
            }
            else
            {
                modifiedChildNode = _childNodes.FirstOrDefault(item => (item._modifiedStatus == MODIFIED_STATUS.SAVED));
                if (modifiedChildNode != null)
                {
                    ModifiedStatus = MODIFIED_STATUS.SAVED;
                }
                else
                {
                    ModifiedStatus = MODIFIED_STATUS.UNMODIFIED;
                }
            }
        }

        /// <summary>
        /// Copies the children before ClearAllChildNodes empties the list, so they can still be
        /// disposed after their handlers are detached.
        /// </summary>
        public override void Dispose()
        {
            var baseTreeViewNodeList = new List<BaseTreeViewModel>(_childNodes);
            ClearAllChildNodes();

            baseTreeViewNodeList.ForEach((item) => { item.Dispose(); });
        }
    }
}
