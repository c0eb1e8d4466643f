/*
 * A user control that lists TopologyInfoViewModel items in TopologyListViewControl and binds its
 * own dependency properties through a DataContext that points at itself. Clicking a column header
 * sorts the list by the property path in that header's Tag and draws a SortVisualAdorner on the
 * header. The sort state lives in _isSortedAscending together with the last header and its
 * adorner. Buttons expand or collapse all top-level items, a checkbox selects or clears all of
 * them, and mouse-wheel events are passed up to the parent element.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using obviro.mm.avt.DiffMergeWizard.ViewModels.NavigationPageViewModels;
using System.Collections.ObjectModel;
using obviro.mm.avt.GenericControls.Adorners;
using System.Windows.Documents;
using System.Windows.Input;

namespace obviro.mm.avt.DiffMergeWizard.Views.Controls
{
    /// <summary>
    /// Interaction logic for TopologiesListView.xaml
    /// </summary>
    internal partial class TopologiesListView : UserControl
    {
        public static readonly DependencyProperty GroupBoxHeaderProperty = DependencyProperty.Register("GroupBoxHeader", typeof(string), typeof(TopologiesListView));

        public string GroupBoxHeader
        {
            get { return (string)GetValue(GroupBoxHeaderProperty); }
            set { SetValue(GroupBoxHeaderProperty, value); }
        }

        /// <summary>
        /// Defaults to true, so checkboxes are shown unless the host sets false.
        /// </summary>
        public static readonly DependencyProperty ShowCheckBoxsProperty = DependencyProperty.Register("ShowCheckBoxs", typeof(bool), typeof(TopologiesListView), new UIPropertyMetadata(true));
        public bool ShowCheckBoxs
        {
            get { return (bool)GetValue(ShowCheckBoxsProperty); }
            set { SetValue(ShowCheckBoxsProperty, value); }
        }

        public static DependencyProperty TopologyInfoViewModelsProperty =
            DependencyProperty.Register("TopologyInfoViewModels", typeof(ObservableCollection<TopologyInfoViewModel>), typeof(TopologiesListView));

        public ObservableCollection<TopologyInfoViewModel> TopologyInfoViewModels
        {
            get { return (ObservableCollection<TopologyInfoViewModel>)GetValue(TopologyInfoViewModelsProperty); }
            set { SetValue(TopologyInfoViewModelsProperty, value); }
        }

        /// <summary>
        /// Remembered so the next header click can remove the adorner from the header that owns it.
        /// </summary>
        private SortVisualAdorner _listViewSortAdorner;
        private GridViewColumnHeader _currentGridViewColumnHeader;

        /// <summary>
        /// null means nothing has been sorted yet; true and false give the direction of the current
        /// sort.
        /// </summary>
        private bool? _isSortedAscending = null;

        public TopologiesListView()
        {
            InitializeComponent();
            // Set the default DataContext
            (this.Content as FrameworkElement).DataContext = this;
        }

        private void ExpandAllButton_Click(object sender, RoutedEventArgs e)
        {
            // Only the top-level topology items change state. Nested nodes keep their own
            // IsExpanded.
            foreach (TopologyInfoViewModel topologyVM in this.TopologyInfoViewModels)
            {
                topologyVM.IsExpanded = true;
            }
        }

        private void CollapseAllButton_Click(object sender, RoutedEventArgs e)
        {
            foreach (TopologyInfoViewModel topologyVM in this.TopologyInfoViewModels)
            {
                topologyVM.IsExpanded = false;
            }
        }

        private void ColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader columnHeader = sender as GridViewColumnHeader;

            // Removing the old adorner
            if (_isSortedAscending.HasValue)
            {
                // Taking the adorner off the previous header and clearing the old sort keeps one
                // sort key and one arrow at a time.
                AdornerLayer.GetAdornerLayer(_currentGridViewColumnHeader).Remove(_listViewSortAdorner);
                this.TopologyListViewControl.Items.SortDescriptions.Clear();
            }

            // Determining the sorting direction
            ListSortDirection newDir;
            // The direction toggles on each click no matter which column is clicked. The first
            // click sorts ascending, a second click sorts descending even on another column, and a
            // third sorts ascending again.
            if (_isSortedAscending != null && _isSortedAscending.Value == true)
            {
                newDir = ListSortDirection.Descending;
                _isSortedAscending = false;
            }
            else
            {
                newDir = ListSortDirection.Ascending;
                _isSortedAscending = true;
            }

            // Drawing the adorner
            _listViewSortAdorner = new SortVisualAdorner(columnHeader, newDir);
            AdornerLayer.GetAdornerLayer(columnHeader).Add(_listViewSortAdorner);
            _currentGridViewColumnHeader = columnHeader;

            // Actual sort code
            this.TopologyListViewControl.Items.SortDescriptions.Add(new SortDescription(columnHeader.Tag.ToString(), newDir));
        }


        private void SelectAllCheckBox_Changed(object sender, RoutedEventArgs e)
        {
            CheckBox rb = sender as CheckBox;

            if (null == rb)
            {
                return;
            }

            // IsChecked is a nullable bool, so an indeterminate checkbox (null) clears the
            // selection just as unchecked does.
            bool value = rb.IsChecked == true ? true : false;

            foreach (TopologyInfoViewModel topologyVM in this.TopologyInfoViewModels)
            {
                topologyVM.IsSelected = value;
            }
        }

        private void ModulesListViewControl_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The preview event is marked handled so this list does not consume the scroll. A
            // fresh MouseWheel event with the same device, timestamp and delta is raised on the
            // parent element, so an enclosing scroll container can scroll instead.
            if (!e.Handled)
            {
                e.Handled = true;
                var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                eventArg.RoutedEvent = MouseWheelEvent;
                eventArg.Source = sender;
                var parent = ((Control)sender).Parent as UIElement;
                parent.RaiseEvent(eventArg);
            }
        }
    }
}
