/*
 * Shows two parameter definitions side by side as fully expanded trees and marks how their nodes
 * differ. InitializeView builds each tree and then hands both root view models to CompareUtility,
 * which fills one map per side from a node to its match result. Those maps drive both the node
 * colouring and the expand/collapse mirroring. Expanding or collapsing a matched node on one side
 * applies the same state to its partner, and vertical scrolling in either scroll viewer is copied
 * to the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.Utility;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx
{
    /// <summary>
    /// Interaction logic for ComparableGenericTreeView.xaml
    /// </summary>
    public partial class ComparableGenericTreeView : UserControl, IDisposable
    {
        /// <summary>
        /// Blocks scroll synchronisation while InitializeView builds and colours the trees; it is
        /// cleared at the end of that method.
        /// </summary>
        private bool _ignoreScrollChangedEvents;
        private GenericTreeView _leftGenericTreeView;
        private BaseTreeViewModel _leftGenericTreeViewModel;
        /// <summary>
        /// Filled by CompareUtility for the left tree: each key is a left node, and its value holds
        /// the modification kind and the matched right node, which may be null.
        /// </summary>
        private Dictionary<BaseTreeViewModel, MatchingTreeViewModel> _leftTreeViewMatchingMap;
        private GenericTreeView _rightGenericTreeView;
        private BaseTreeViewModel _rightGenericTreeViewModel;
        /// <summary>
        /// Same as the left map, but keyed by right-tree nodes and pointing back to left nodes.
        /// </summary>
        private Dictionary<BaseTreeViewModel, MatchingTreeViewModel> _rightTreeViewMatchingMap;

        public ComparableGenericTreeView(IParamDefinition leftParamDefinition, IParamDefinition rightParamDefinition)
        {
            InitializeComponent();
            InitializeView(leftParamDefinition, rightParamDefinition);
        }

        private void InitializeView(IParamDefinition leftParamDefinition, IParamDefinition rightParamDefinition)
        {
            _ignoreScrollChangedEvents = true;
            _leftGenericTreeView = new GenericTreeView(leftParamDefinition);
            _leftGenericTreeView.RefreshView();
            _leftGenericTreeView.OnExpandedCollapsed += _leftGenericTreeView_OnExpandedCollapsed;
            _leftGenericTreeViewModel = _leftGenericTreeView.GetRootNodeTreeViewModel();
            // Both trees start fully open; later expand/collapse changes are mirrored through the
            // handlers.
            _leftGenericTreeViewModel.ExpandAllNodes();
            leftContentControl.Content = _leftGenericTreeView;

            _rightGenericTreeView = new GenericTreeView(rightParamDefinition);
            _rightGenericTreeView.RefreshView();
            _rightGenericTreeView.OnExpandedCollapsed += _rightGenericTreeView_OnExpandedCollapsed;
            _rightGenericTreeViewModel = _rightGenericTreeView.GetRootNodeTreeViewModel();
            _rightGenericTreeViewModel.ExpandAllNodes();
            rightContentControl.Content = _rightGenericTreeView;

            // Needs both roots set first; the maps it fills are read by the colouring loops below
            // and by both expand/collapse handlers.
            CompareUtility.CompareTreeViewModels(_leftGenericTreeViewModel, out _leftTreeViewMatchingMap,
                                                 _rightGenericTreeViewModel, out _rightTreeViewMatchingMap);

            // Left colouring: a matching node stays black when its payload equals its partner's
            // element by element, for example {1,2,3} against {1,2,3}, and turns red for {1,2,3}
            // against {1,2,4}. A matching node with no payload keeps its current brush. Replaced
            // nodes are red and insertions are blue; any other modification kind leaves the brush
            // unchanged.
            foreach (BaseTreeViewModel baseTreeViewModel in _leftTreeViewMatchingMap.Keys)
            {
                if (_leftTreeViewMatchingMap[baseTreeViewModel].Modification == DIFF_MODIFICATION.MATCHING)
                {
                    if (baseTreeViewModel.GetPayload() != null)
                    {
                        if (
                            (baseTreeViewModel.GetPayload()).SequenceEqual(
                                _leftTreeViewMatchingMap[baseTreeViewModel].MatchedTreeViewModel.GetPayload()))
                        {
                            baseTreeViewModel.ForegroundBrush = Brushes.Black;
                        }
                        else
                        {
                            baseTreeViewModel.ForegroundBrush = Brushes.Red;
                        }
                    }
                }
                else if (_leftTreeViewMatchingMap[baseTreeViewModel].Modification == DIFF_MODIFICATION.REPLACED)
                {
                    baseTreeViewModel.ForegroundBrush = Brushes.Red;
                }
                else if (_leftTreeViewMatchingMap[baseTreeViewModel].Modification == DIFF_MODIFICATION.INSERTION)
                {
                    baseTreeViewModel.ForegroundBrush = Brushes.Blue;
                }
            }
            // Right colouring follows the same rules, except that insertions are shown in gray
            // instead of blue.
            foreach (BaseTreeViewModel baseTreeViewModel in _rightTreeViewMatchingMap.Keys)
            {
                if (_rightTreeViewMatchingMap[baseTreeViewModel].Modification == DIFF_MODIFICATION.MATCHING)
                {
                    if (baseTreeViewModel.GetPayload() != null)
                    {
                        if (
                            (baseTreeViewModel.GetPayload()).SequenceEqual(
                                _rightTreeViewMatchingMap[baseTreeViewModel].MatchedTreeViewModel.GetPayload()))
                        {
                            baseTreeViewModel.ForegroundBrush = Brushes.Black;
                        }
                        else
                        {
                            baseTreeViewModel.ForegroundBrush = Brushes.Red;
                        }
                    }
                }
                else if (_rightTreeViewMatchingMap[baseTreeViewModel].Modification == DIFF_MODIFICATION.REPLACED)
                {
                    baseTreeViewModel.ForegroundBrush = Brushes.Red;
                }
                else if (_rightTreeViewMatchingMap[baseTreeViewModel].Modification == DIFF_MODIFICATION.INSERTION)
                {
                    baseTreeViewModel.ForegroundBrush = Brushes.Gray;
                }
            }
            _ignoreScrollChangedEvents = false;
        }

        /// <summary>
        /// Mirrors an expand or collapse on the right tree onto the matched left node; nodes
        /// missing from the map or without a partner are ignored.
        /// </summary>
        private void _rightGenericTreeView_OnExpandedCollapsed(BaseTreeViewModel baseTreeViewModel, bool isExpanded)
        {
            if (_rightTreeViewMatchingMap.ContainsKey(baseTreeViewModel))
            {
                if (_rightTreeViewMatchingMap[baseTreeViewModel].MatchedTreeViewModel != null)
                {
                    _rightTreeViewMatchingMap[baseTreeViewModel].MatchedTreeViewModel.IsExpanded = isExpanded;
                }
            }
        }

        /// <summary>
        /// Left-to-right counterpart of the handler above.
        /// </summary>
        private void _leftGenericTreeView_OnExpandedCollapsed(BaseTreeViewModel baseTreeViewModel, bool isExpanded)
        {
            if (_leftTreeViewMatchingMap.ContainsKey(baseTreeViewModel))
            {
                if (_leftTreeViewMatchingMap[baseTreeViewModel].MatchedTreeViewModel != null)
                {
                    _leftTreeViewMatchingMap[baseTreeViewModel].MatchedTreeViewModel.IsExpanded = isExpanded;
                }
            }
        }

        private void leftScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewerSynchronize(leftScrollViewer, rightScrollViewer, e);
        }

        private void rightScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewerSynchronize(rightScrollViewer, leftScrollViewer, e);
        }

        /// <summary>
        /// Only the vertical offset is copied; the horizontal offset is not synchronised.
        /// </summary>
        private void ScrollViewerSynchronize(ScrollViewer sourceScrollViewer,
                                             ScrollViewer targetScrollViewer, ScrollChangedEventArgs e)
        {
            if (targetScrollViewer != null && !_ignoreScrollChangedEvents)
            {
                // Scrolling the target raises its own ScrollChanged, which comes back here with
                // the roles swapped. The original viewer is already at that offset, so this check
                // ends the exchange after one round instead of looping.
                if (targetScrollViewer.VerticalOffset != e.VerticalOffset)
                {
                    targetScrollViewer.ScrollToVerticalOffset(e.VerticalOffset);
                }
            }
            // Marks the routed event handled so it does not bubble further up the element tree,
            // even when nothing was copied.
            e.Handled = true;
        }

        /// <summary>
        /// Each host's content is cleared, and the handler is unsubscribed before the tree is
        /// disposed, so the disposed tree no longer calls back into this control.
        /// </summary>
        public void Dispose()
        {
            leftContentControl.Content = null;
            _leftGenericTreeView.OnExpandedCollapsed -= _leftGenericTreeView_OnExpandedCollapsed;
            _leftGenericTreeView.Dispose();

            rightContentControl.Content = null;
            _rightGenericTreeView.OnExpandedCollapsed -= _rightGenericTreeView_OnExpandedCollapsed;
            _rightGenericTreeView.Dispose();
        }
    }
}
