/*
 * One-way converter that reports whether a TreeViewItem is the last item container of its parent
 * items control.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace obviro.mm.avt.GraphEditorPlugin.View.Utility
{
    internal class TreeViewLineConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            TreeViewItem item = (TreeViewItem)value;
            ItemsControl ic = ItemsControl.ItemsControlFromItemContainer(item);
            // With three items, the container at index 2 equals Count - 1 and gives true. A
            // container the generator does not know gives -1 and therefore false.
            return ic.ItemContainerGenerator.IndexFromContainer(item) == ic.Items.Count - 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Always false; nothing is converted back.
            return false;
        }
        #endregion
    }
}
