using System;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows;
using System.Collections;

namespace QACT.QACTView
{
    /// <summary>
    /// Answers whether a tree item is the last child of its parent, so a template can draw the
    /// final connector line differently.
    /// </summary>
    internal class TreeViewLineConverter : IValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            TreeViewItem item = (TreeViewItem)value;
            ItemsControl ic = ItemsControl.ItemsControlFromItemContainer(item);
            // Index of the container within its parent compared to the last position; with one
            // child, index 0 equals Count - 1 and the result is true.
            return (ic.ItemContainerGenerator.IndexFromContainer(item) == ic.Items.Count - 1);
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way converter; the value going back is never used.
            return false;
        }
        #endregion
    }
    /// <summary>
    /// This converter returns the sorted items of a collection
    /// regarding to an property name.
    /// </summary>
    public class AscendingSorter : IValueConverter
    {
        #region IValueConverter Members
        /// <summary>
        /// This function returns a collection view in with the 
        /// collection got sorted ascending by a property name.
        /// </summary>
        public object Convert(object value, Type targetType, 
            object p, System.Globalization.CultureInfo culture)
        {
            // Anything that is not an IList yields null, so the bound target receives no items.
            if (value is IList)
            {
                IList collection = value as IList;
                ListCollectionView lcv = 
                    new ListCollectionView(collection);
                //Add the property name and specify the sortorder
                //to sort the items of the collection.
                System.ComponentModel.SortDescription sd
                    = new System.ComponentModel.SortDescription(p.ToString(), 
                        System.ComponentModel.ListSortDirection.Ascending);
                // The parameter must be the name of a property on the items; a null parameter
                // throws on ToString.
                lcv.SortDescriptions.Add(sd);
                // A new view is built on every conversion, so the source list itself stays
                // unsorted.
                return lcv;
            }
            else
                return null;
        }

        /// <summary>
        /// No needed here. Just returns null.
        /// </summary>
        public object ConvertBack(object value,
            Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
        #endregion
    }
}
