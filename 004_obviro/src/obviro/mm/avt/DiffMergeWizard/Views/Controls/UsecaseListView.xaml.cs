using obviro.mm.avt.DiffMergeWizard.ViewModels.NavigationPageViewModels;
using obviro.mm.avt.GenericControls.Adorners;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace obviro.mm.avt.DiffMergeWizard.Views.Controls
{
    /// <summary>
    /// Interaction logic for UsecaseListView.xaml
    /// </summary>
    internal partial class UsecaseListView : UserControl
    {
        /// <summary>
        /// null means no column has been sorted yet and no sort arrow is on any header. Otherwise
        /// it holds the direction of the last click.
        /// </summary>
        private bool? _isSortedAscending = null;
        private SortVisualAdorner _listViewSortAdorner;
        private GridViewColumnHeader _currentGridViewColumnHeader;

        /// <summary>
        /// dependence property for the group box header
        /// </summary>
        public static readonly DependencyProperty GroupBoxHeaderProperty =
    DependencyProperty.Register("GroupBoxHeader", typeof(string), typeof(UsecaseListView));

        /// <summary>
        /// Gets and sets the value for the group box header
        /// </summary>
        public string GroupBoxHeader
        {
            get { return (string)GetValue(GroupBoxHeaderProperty); }
            set { SetValue(GroupBoxHeaderProperty, value); }
        }

        /// <summary>
        /// dependence property to decide whether to show check box or not
        /// </summary>
        public static readonly DependencyProperty ShowCheckBoxsProperty =
    DependencyProperty.Register("ShowCheckBoxs", typeof(bool), typeof(UsecaseListView), new UIPropertyMetadata(true));

        /// <summary>
        /// Gets and sets whether the check boxes are shown
        /// </summary>
        public bool ShowCheckBoxs
        {
            get { return (bool)GetValue(ShowCheckBoxsProperty); }
            set { SetValue(ShowCheckBoxsProperty, value); }
        }

        public static DependencyProperty DeviceInfoViewModelsProperty =
            DependencyProperty.Register("DeviceInfoViewModels", typeof(System.Collections.ObjectModel.ObservableCollection<DeviceInfoViewModel>), typeof(UsecaseListView));

        public System.Collections.ObjectModel.ObservableCollection<DeviceInfoViewModel> DeviceInfoViewModels
        {
            set
            {
                SetValue(DeviceInfoViewModelsProperty, value);
            }
            get
            {
                return (System.Collections.ObjectModel.ObservableCollection<DeviceInfoViewModel>)GetValue(DeviceInfoViewModelsProperty);
            }
        }

        /// <summary>
        /// Create a new instance of the UsecaseListView class
        /// </summary>
        public UsecaseListView()
        {
            InitializeComponent();

            (Content as FrameworkElement).DataContext = this; 
        }

        /// <summary>
        /// The event handler for the click event of the expand all button
        /// </summary>
        /// <param name="sender">button element</param> 
        /// <param name="e">arguments for click event</param>
        private void ExpandAllButton_Click(object sender, RoutedEventArgs e)
        {
            // DeviceInfoViewModels must be set before the button is clicked.
            foreach (DeviceInfoViewModel deviceInfoViewModel in DeviceInfoViewModels)
            {
                // The device flag is set first, then the device's own children are expanded.
                deviceInfoViewModel.IsExpanded = true;
                deviceInfoViewModel.ExpandAll();
            }
        }

        /// <summary>
        /// The event handler for the click event of the collapse all button
        /// </summary>
        /// <param name="sender">button element</param>  
        /// <param name="e">arguments for click event</param>
        private void CollapseAllButton_Click(object sender, RoutedEventArgs e)
        {
            foreach (DeviceInfoViewModel deviceInfoViewModel in DeviceInfoViewModels)
            {
                deviceInfoViewModel.IsExpanded = false;
                deviceInfoViewModel.CollapseAll();
            }
        }

        /// <summary>
        /// The event handler for the click event of a column header
        /// </summary>
        /// <param name="sender">header element</param>  
        /// <param name="e">arguments for click event</param> 
        private void ColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader clickedHeader = sender as GridViewColumnHeader;

            // Before a new arrow is drawn, the previous one is removed from the header it was
            // placed on. Without this, arrows would pile up on headers.
            if (_isSortedAscending != null)
            {
                AdornerLayer.GetAdornerLayer(_currentGridViewColumnHeader).Remove(_listViewSortAdorner);
            }

            // The direction toggles no matter which column is clicked. The first click gives
            // ascending. A click on another column after ascending gives descending.
            ListSortDirection newDir =
                _isSortedAscending == null || !(bool)_isSortedAscending ?
                ListSortDirection.Ascending : ListSortDirection.Descending;

            _isSortedAscending = newDir == ListSortDirection.Ascending;

            // This handler only places the arrow adorner on the header.
            _listViewSortAdorner = new SortVisualAdorner(clickedHeader, newDir);

            AdornerLayer.GetAdornerLayer(clickedHeader).Add(_listViewSortAdorner);
            // This header is remembered so that the next click can remove its arrow.
            _currentGridViewColumnHeader = clickedHeader;
        }

        /// <summary>
        /// The event handler for the change event of the selectAll checkbox
        /// </summary>
        /// <param name="sender">checkbox</param>  
        /// <param name="e">arguments for click event</param> 
        private void SelectAllCheckBox_Changed(object sender, RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;

            if (checkbox == null)
                return;

            // An indeterminate (null) state counts as unchecked.
            bool isChecked = checkbox.IsChecked == true;

            // Only the top-level device entries are set here.
            foreach (DeviceInfoViewModel deviceInfoViewModel in DeviceInfoViewModels)
                deviceInfoViewModel.IsSelected = isChecked;

        }

        /// <summary>
        /// The event handler for the change event of a row checkbox
        /// </summary>
        /// <param name="sender">Checkbox</param> 
        /// <param name="e">arguments for click event</param> 
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;
            if (checkbox != null)
            {
                System.Console.WriteLine(checkbox.IsChecked == true);
            }
        }
    }
}
