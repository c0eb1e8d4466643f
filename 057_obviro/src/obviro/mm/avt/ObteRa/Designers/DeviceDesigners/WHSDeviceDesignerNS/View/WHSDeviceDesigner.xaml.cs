/*
 * Code-behind for a device list view that creates WHSDeviceDesignerViewModel and uses it as the
 * data context. It shows warning and yes/no boxes that the view model can call back into. It sorts
 * the list when the name or id column header is clicked, and filters rows by search text. Sorting
 * state lives in three fields: the last clicked header, its arrow adorner and the current
 * direction. UpdateListViewAdorners reads and replaces all three on each click. Filtering leaves
 * the list's items in place and only sets each row view model's Visibility.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;

using obviro.mm.avt.GenericControls.Adorners;

using obviro.mm.avt.ObteRa.Designers.DeviceDesigners.WHSDeviceDesignerNS.ViewModel;

using System.ComponentModel;

namespace obviro.mm.avt.ObteRa.Designers.DeviceDesigners.WHSDeviceDesignerNS.View
{
    /// <summary>
    /// Interaction logic for WHSDeviceDesigner.xaml
    /// </summary>
    internal partial class WHSDeviceDesigner : UserControl
    {
        // This will be set to true if the list is currently sorted ascending
        private bool _isSortedAscending;

        /// <summary>
        /// The header sorted last; null until the first header click, and compared with the newly
        /// clicked header to decide whether to flip direction.
        /// </summary>
        private GridViewColumnHeader _currentGridViewColumnHeader;

        /// <summary>
        /// Arrow adorner drawn on that header, kept so it can be removed from the adorner layer
        /// before a new one is added.
        /// </summary>
        private SortVisualAdorner _currentListViewAdorner;

        /// <summary>
        /// Kept as a field so the search handler can walk the row view models.
        /// </summary>
        private WHSDeviceDesignerViewModel _deviceDesignerViewModel;

        public WHSDeviceDesigner(bool areDevicesEditable, IWHSDeviceDesignerHost deviceDesignerHost, IDictionary<IACDBFileInfo, WHSDeviceDesignerData> acdbFileToDeviceDesignerDataMap)
        {
            InitializeComponent();

            _isSortedAscending = false;

            _deviceDesignerViewModel = new WHSDeviceDesignerViewModel(this, areDevicesEditable, deviceDesignerHost, acdbFileToDeviceDesignerDataMap);
            DataContext = _deviceDesignerViewModel;
        }

        public void ShowWarningMessage(string warningMessage)
        {
            MessageBox.Show(Window.GetWindow(this), warningMessage, "WHS Device Designer", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Returns the user's choice so the caller can branch on Yes or No.
        /// </summary>
        public MessageBoxResult ShowYesNoWarningMessage(string warningMessage)
        {
            return MessageBox.Show(Window.GetWindow(this), warningMessage, "WHS Device Designer", MessageBoxButton.YesNo, MessageBoxImage.Warning);
        }

        private void DeviceNameColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader currentClickedColumn = sender as GridViewColumnHeader;

            if (currentClickedColumn == null)
            {
                return;
            }

            // The property name becomes the key of a SortDescription, so it must match a property
            // on the row items.
            UpdateListViewAdorners(currentClickedColumn, "DeviceName");
        }

        private void DeviceIdColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader currentClickedColumn = sender as GridViewColumnHeader;

            if (currentClickedColumn == null)
            {
                return;
            }

            // Sorts on the string form of the id, so ordering is textual; for example, "10" comes
            // before "9".
            UpdateListViewAdorners(currentClickedColumn, "DeviceIdStr");
        }

        private void UpdateListViewAdorners(GridViewColumnHeader currentClickedColumn, string propertyName)
        {
            // Skipped on the first click, when nothing has been sorted yet. Afterwards the old
            // arrow and sort key are always cleared, even for the same column, so only one arrow
            // and one key apply.
            if (_currentGridViewColumnHeader != null && _currentListViewAdorner != null)
            {
                // Remove the adorner from the old column so it doesn't display anymore
                AdornerLayer.GetAdornerLayer(_currentGridViewColumnHeader).Remove(_currentListViewAdorner);
                DevicesListView.Items.SortDescriptions.Clear();
            }

            // If the new column is the same as the old column just flip the sort
            // direction, otherwise start fresh with Ascending
            ListSortDirection direction;
            // Example: clicking Name, then Name, then Id gives Ascending, Descending, then
            // Ascending, because switching columns resets the direction.
            if (_currentGridViewColumnHeader == currentClickedColumn)
            {
                if (_isSortedAscending)
                {
                    direction = ListSortDirection.Descending;
                    _isSortedAscending = false;
                }
                else
                {
                    direction = ListSortDirection.Ascending;
                    _isSortedAscending = true;
                }
            }
            else
            {
                direction = System.ComponentModel.ListSortDirection.Ascending;
                _isSortedAscending = true;
            }

            _currentGridViewColumnHeader = currentClickedColumn;

            // Add the new adorner
            _currentListViewAdorner = new SortVisualAdorner(_currentGridViewColumnHeader, direction);
            AdornerLayer.GetAdornerLayer(_currentGridViewColumnHeader).Add(_currentListViewAdorner);

            // Set up sorting
            DevicesListView.Items.SortDescriptions.Add(
                new System.ComponentModel.SortDescription(propertyName, direction));
        }

        private void SearchTextBox_Search(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            if (textBox == null)
            {
                return;
            }

            // Lower-casing both the search text and each field makes the match case-insensitive;
            // for example, "mic" matches a device named "Mic_1".
            string searchText = textBox.Text.ToLower();

            // An empty box makes every row visible again.
            if (string.IsNullOrEmpty(searchText))
            {
                foreach (DevicePropertiesViewModel devicePropertiesViewModel in _deviceDesignerViewModel.DevicePropertiesViewModelsList)
                {
                    devicePropertiesViewModel.Visibility = Visibility.Visible;
                }
            }
            else
            {
                foreach (DevicePropertiesViewModel devicePropertiesViewModel in _deviceDesignerViewModel.DevicePropertiesViewModelsList)
                {
                    // A row stays visible if either its name or its id string contains the text
                    // anywhere.
                    if (devicePropertiesViewModel.DeviceName.ToLower().Contains(searchText) ||
                        devicePropertiesViewModel.DeviceIdStr.ToLower().Contains(searchText))
                    {
                        devicePropertiesViewModel.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        devicePropertiesViewModel.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }
    }
}
