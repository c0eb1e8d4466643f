using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace obviro.mm.avt.FluenceCustomControls.Views
{
    /// <summary>
    /// Container tree view model.
    /// </summary>
    public class ContainerTreeViewModel : BaseTreeViewModel
    {
        #region "Constructors"
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="displayText">Display Text.</param>
        public ContainerTreeViewModel(String displayText)
            : base(displayText)
        {
        }
        #endregion

        #region "Public methods"
        /// <summary>
        /// Clear all selections.
        /// </summary>
        public override void ClearAllSelection()
        {
            // Clearing is delegated to the leaves; each unchecked leaf raises IsChecked changes,
            // which release its colour and plot count.
            foreach (BaseTreeViewModel item in this.Children)
            {
                item.ClearAllSelection();
            }
        }

        /// <summary>
        /// Add selected check box models.
        /// </summary>
        /// <param name="checkBoxTreeViewModelList">Checkbox tree view model list.</param>
        public override void AddSelectedCheckBoxTreeViewModels(ref List<CheckBoxTreeViewModelV2> checkBoxTreeViewModelList)
        {
            foreach (BaseTreeViewModel item in this.Children)
            {
                item.AddSelectedCheckBoxTreeViewModels(ref checkBoxTreeViewModelList);
            }
        }

        /// <summary>
        /// Update visibility based on the filter params.
        /// </summary>
        /// <param name="showOnlyBasic">True if basic flag should be considered.</param>
        /// <param name="searchText">Search text.</param>
        /// <param name="parentNodePath">Path of the parent node.</param>
        public override void UpdateVisibilityBasedOnFilterParams(bool showOnlyBasic, string searchText, string parentNodePath)
        {
            // Children are filtered first because this container's own visibility depends on
            // theirs.
            foreach (BaseTreeViewModel item in this.Children)
            {
                item.UpdateVisibilityBasedOnFilterParams(showOnlyBasic, searchText, parentNodePath);
            }

            // A container stays visible only while at least one child is visible, so empty groups
            // disappear from search results; a container with no children is always collapsed.
            BaseTreeViewModel child = this.Children.FirstOrDefault(item => (item.Visibility == Visibility.Visible));
            if (child != null)
            {
                this.Visibility = Visibility.Visible;
            }
            else
            {
                this.Visibility = Visibility.Collapsed;
            }
        }
        #endregion
    }
}
