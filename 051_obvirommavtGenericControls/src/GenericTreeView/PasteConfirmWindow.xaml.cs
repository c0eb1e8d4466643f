/*
 * Shows a pair-to-pair mapping in a data grid so the user can confirm it, drop single entries, and
 * then accept or cancel. The constructor copies the incoming dictionary, so removals change only
 * this window's copy. It also builds one row object per key for the grid. Callers read
 * MappedParamList after the dialog closes to get the entries left.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace obviro.mm.avt.GenericControls.GenericTreeView
{
    /// <summary>
    /// Interaction logic for PasteConfirmWindow.xaml
    /// </summary>
    public partial class PasteConfirmWindow : Window
    {
        public Dictionary<NameValuePair, NameValuePair> MappedParamList
        {
            get
            {
                return m_fuzzyItems;
            }
        }

        private Dictionary<NameValuePair, NameValuePair> m_fuzzyItems;
        private List<MappedItem> m_mappedItemsList;

        public PasteConfirmWindow(Dictionary<NameValuePair, NameValuePair> fuzzyItems)
        {
            this.InitializeComponent();
            // Copying here keeps the caller's dictionary unchanged when rows are removed.
            m_fuzzyItems = new Dictionary<NameValuePair, NameValuePair>(fuzzyItems);
            m_mappedItemsList = new List<MappedItem>();

            MappedItem item = null;

            foreach (NameValuePair nvp in m_fuzzyItems.Keys)
            {
                item = new MappedItem();
                // The value pair fills the "Mapped" columns, and the key pair fills the "ACDB"
                // columns.
                item.MappedParamName = m_fuzzyItems[nvp].Name;
                item.MappedParamValue = m_fuzzyItems[nvp].Value;

                item.ACDBParamName = nvp.Name;
                item.ACDBParamValue = nvp.Value;
                // Keeping the key lets Button_Click remove exactly this entry later.
                item.NVP = nvp;

                m_mappedItemsList.Add(item);
            }

            m_dataGrid.ItemsSource = m_mappedItemsList;
        }

        /// <summary>
        /// Starts at the clicked button and walks up the visual tree to the DataGridRow that holds
        /// it. It then removes that row's key from the dictionary. If no row is found, nothing
        /// changes.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Visual v = sender as Visual;
            while (v != null)
            {
                if (v is DataGridRow)
                {
                    DataGridRow row = (DataGridRow)v;
                    MappedItem item = (MappedItem)row.Item;

                    if (item.NVP != null)
                    {
                        m_fuzzyItems.Remove(item.NVP);
                    }
                    break;
                }

                v = VisualTreeHelper.GetParent(v) as Visual;
            }
            return;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog and returns true to the
            // caller.
            this.DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
