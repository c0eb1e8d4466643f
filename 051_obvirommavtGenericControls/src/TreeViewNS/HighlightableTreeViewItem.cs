using System;
using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.GenericControls.TreeViewNS
{
    /// <summary>
    /// Represents a single item, that supports hilitghting when moused over, in a <see cref="HighlightableTreeView"/>
    /// </summary>
    class HighlightableTreeViewItem : TreeViewItem
    {
        /// <summary>
        /// Identifies the IsMouseHovered dependency property.
        /// </summary>
        public static readonly DependencyProperty IsMouseHoveredProperty =
        DependencyProperty.Register("IsMouseHovered",
        typeof(Boolean), typeof(HighlightableTreeViewItem));

        /// <summary>
        /// Gets or sets a value that indicates whether the mouse is hovering over this TreeViewItem.
        /// </summary>
        public bool IsMouseHovered
        {
            // The default is false, since the property was registered without metadata.
            get { return (bool)this.GetValue(IsMouseHoveredProperty); }
            set { this.SetValue(IsMouseHoveredProperty, value); }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            // Children are created as this type, so every nested level carries IsMouseHovered and
            // can be highlighted.
            return new HighlightableTreeViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(Object item)
        {
            // Items already of this type are shown directly rather than wrapped in another
            // container.
            return item is HighlightableTreeViewItem;
        }
    }
}
