/*
 * Copies the map of fuzzy matches, shows one grid row per pair, and removes a pair from the copy
 * when the button in its row is clicked. Each key is the ACDB-side pair and its value is the pair
 * it was matched to. The caller's dictionary is left unchanged, and after OK it reads the kept
 * pairs from MappedParamList.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.InstanceDataMerger
{
    /// <summary>
    /// Lists the fuzzy matches of a paste so the user can drop the wrong ones before they are
    /// applied. MappedParamList holds the matches left when the dialog closes with OK.
    /// </summary>
    internal partial class PasteConfirmWindow : Window
    {
        private Dictionary<NameValuePair, NameValuePair> m_fuzzyItems;
        private List<MappedItem> m_mappedItemsList;

        public Dictionary<NameValuePair, NameValuePair> MappedParamList
        {
            get { return m_fuzzyItems; }
        }

        public PasteConfirmWindow(Dictionary<NameValuePair, NameValuePair> fuzzyItems)
        {
            this.InitializeComponent();
            // Working on a copy means that dropping rows and then pressing Cancel leaves the
            // caller's map as it was.
            m_fuzzyItems = new Dictionary<NameValuePair, NameValuePair>(fuzzyItems);
            m_mappedItemsList = new List<MappedItem>();

            // The key is kept in NVP so that a row can find its dictionary entry again when its
            // button is clicked.
            foreach (NameValuePair nvp in m_fuzzyItems.Keys)
            {
                MappedItem item = new MappedItem();
                item.MappedParamName = m_fuzzyItems[nvp].Name;
                item.MappedParamValue = m_fuzzyItems[nvp].Value;
                item.ACDBParamName = nvp.Name;
                item.ACDBParamValue = nvp.Value;
                item.NVP = nvp;
                m_mappedItemsList.Add(item);
            }

            m_dataGrid.ItemsSource = m_mappedItemsList;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The button sits inside a cell, so the method walks up the visual tree to the
            // DataGridRow that holds it, whose Item is the MappedItem. If no row is found, the
            // walk ends at the root and nothing is removed.
            Visual v = sender as Visual;
            while (v != null)
            {
                if (v is DataGridRow)
                {
                    MappedItem item = (MappedItem)((DataGridRow)v).Item;
                    if (item.NVP != null)
                    {
                        // Removing a key that is already gone returns false, so a second click on
                        // the same row does nothing.
                        m_fuzzyItems.Remove(item.NVP);
                    }
                    break;
                }
                v = VisualTreeHelper.GetParent(v) as Visual;
            }
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
