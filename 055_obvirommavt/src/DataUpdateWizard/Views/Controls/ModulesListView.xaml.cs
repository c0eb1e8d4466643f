/*
 * Code-behind for a module list with a group box header, optional check boxes, expand/collapse-all
 * and select-all actions, sortable columns and mouse-wheel forwarding. Its bound content uses the
 * control itself as its DataContext, so the XAML binds to these dependency properties. The bulk
 * actions write IsExpanded or IsSelected on every item in ModuleInfoViewModels. Column sorting
 * keeps one shared sort state: one adorner, the header that carries it, and a tri-state direction
 * flag. A header click must remove the previous adorner and sort before it adds new ones.
 */
namespace obviro.mm.avt.DataUpdateWizard.Views.Controls
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.ComponentModel;
    using Expander = System.Windows.Controls.Expander;
    using obviro.mm.avt.GenericControls.Adorners;
    using obviro.mm.avt.DataUpdateWizard.ViewModels.NavigationPageViewModels;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Interaction logic for ModulesListView.xaml
    /// </summary>
    internal partial class ModulesListView : UserControl
    {
        #region Members Variables ...
        /// <summary>
        /// The sort arrow currently drawn. It is removed from _currentGridViewColumnHeader before a
        /// new one is added.
        /// </summary>
        private SortVisualAdorner _listViewSortAdorner;
        private GridViewColumnHeader _currentGridViewColumnHeader;
        /// <summary>
        /// Null means no sort has been applied yet. True means the last sort was ascending and
        /// false means descending.
        /// </summary>
        bool? _isSortedAscending = null;
        #endregion

        #region Public Dependency Properties ...
        public static readonly DependencyProperty GroupBoxHeaderProperty = DependencyProperty.Register("GroupBoxHeader", typeof(string), typeof(ModulesListView));
        public string GroupBoxHeader
        {
            get { return (string)GetValue(GroupBoxHeaderProperty); }
            set { SetValue(GroupBoxHeaderProperty, value);  }
        }

        /// <summary>
        /// Check boxes are shown by default.
        /// </summary>
        public static readonly DependencyProperty ShowCheckBoxsProperty = DependencyProperty.Register("ShowCheckBoxs", typeof(bool), typeof(ModulesListView), new UIPropertyMetadata(true));
        public bool ShowCheckBoxs
        {
            get { return (bool)GetValue(ShowCheckBoxsProperty); }
            set { SetValue(ShowCheckBoxsProperty, value); }
        }

        public static DependencyProperty ModuleInfoViewModelsProperty = DependencyProperty.Register(
                                                                            "ModuleInfoViewModels",
                                                                            typeof(ObservableCollection<ModuleInfoViewModel>),
                                                                            typeof(ModulesListView));
        public ObservableCollection<ModuleInfoViewModel> ModuleInfoViewModels
        {
            get { return (ObservableCollection<ModuleInfoViewModel>)GetValue(ModuleInfoViewModelsProperty); }
            set { SetValue(ModuleInfoViewModelsProperty, value); }
        }
        #endregion
        #region Constructors ...
        public ModulesListView()
        {
            // The root content gets this control as its DataContext, so the XAML bindings resolve
            // against the properties above.
            this.InitializeComponent();
            (Content as FrameworkElement).DataContext = this;
        }
        #endregion

        #region Event Handler ...
        private void ExpandAllButton_Click(object sender, RoutedEventArgs e)
        {
            foreach(ModuleInfoViewModel modInfoVM in ModuleInfoViewModels)
            {
                modInfoVM.IsExpanded = true;
            }
        }

        private void CollapseAllButton_Click(object sender, RoutedEventArgs e)
        {
            foreach (ModuleInfoViewModel modInfoVM in ModuleInfoViewModels)
            {
                modInfoVM.IsExpanded = false;
            }
        }

        private void ColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked = sender as GridViewColumnHeader;
            // Undoes the previous sort only if one exists, which keeps a single adorner and one
            // sort description in place.
            if (_isSortedAscending != null)
            {
                AdornerLayer.GetAdornerLayer(_currentGridViewColumnHeader).Remove(_listViewSortAdorner);
                ModulesListViewControl.Items.SortDescriptions.Clear();
            }
            ListSortDirection direction;

            // The direction toggles no matter which header is clicked: from null it goes to
            // ascending, from ascending to descending, and from descending back to ascending.
            // Clicking column A and then column B therefore sorts B descending.
            if ((_isSortedAscending == null) || (_isSortedAscending == false))
            {
                direction = ListSortDirection.Ascending;
                _isSortedAscending = true;
            }
            else
            {
                direction = ListSortDirection.Descending;
                _isSortedAscending = false;
            }

            //Sort Indicator
            _listViewSortAdorner = new SortVisualAdorner(headerClicked, direction);
            AdornerLayer.GetAdornerLayer(headerClicked).Add(_listViewSortAdorner);
            // Remembered so the next click can remove the adorner from this header.
            _currentGridViewColumnHeader = headerClicked;

            //Sorting
            ModulesListViewControl.Items.SortDescriptions.Add(new SortDescription(headerClicked.Tag.ToString(), direction));
        }

        private void SelectAllCheckBox_Changed(object sender, RoutedEventArgs e)
        {
            CheckBox selectAllChkBox = sender as CheckBox;
            if (selectAllChkBox == null)
                return;

            // Null (indeterminate) counts as unchecked, so it deselects every module.
            bool isChecked = (selectAllChkBox.IsChecked == true);
            foreach (ModuleInfoViewModel modInfoVM in ModuleInfoViewModels)
            {
                modInfoVM.IsSelected = isChecked;
            }
        }

        private void ModulesListViewControl_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Forward the event to the upper level ListView because it does
            // not get the event by default.
            if (!e.Handled)
            {
                // Marking the original event handled stops the inner list from using the wheel. A
                // copy is then raised as a MouseWheel event on the sender's parent.
                e.Handled = true;
                MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                eventArg.RoutedEvent = UIElement.MouseWheelEvent;
                eventArg.Source = sender;
                UIElement parent = ((Control)sender).Parent as UIElement;
                parent.RaiseEvent(eventArg);
            }
        }
        #endregion      
    }
}
