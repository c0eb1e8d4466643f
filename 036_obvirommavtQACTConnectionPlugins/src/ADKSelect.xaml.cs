/*
 * Modal picker listing ADKRegistryInfo entries; after ShowDialog returns true, callers read the
 * choice from listView.SelectedItem, which may still be null.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin
{
    public partial class ADKSelect : Window
    {
        public ADKSelect(List<ADKRegistryInfo> displayItems)
        {
            InitializeComponent();
            listView.ItemsSource = displayItems;
        }


        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns this value, so pressing OK with nothing selected still yields
            // true.
            DialogResult = true;
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }

}
