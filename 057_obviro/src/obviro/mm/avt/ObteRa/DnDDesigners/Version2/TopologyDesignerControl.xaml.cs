/*
 * A WPF user control that lists topology definitions. It builds its view model from the given
 * controller and uses it as the DataContext. The view model's add, edit and module-info requests
 * are forwarded as this control's own events or handled here. Column header clicks sort the list,
 * with an adorner showing the sort direction. Area and search filters hide items by setting each
 * item view model's Visibility. Dispose undoes the constructor's event subscriptions and then
 * disposes the view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.ComponentModel;
using System.Windows.Media.Effects;

using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.AreaDefinitionNS;

using AREA = obviro.mm.avt.UtilityLib.Enums.AREA;
using obviro.mm.avt.GenericControls.Adorners;
using obviro.mm.avt.GenericControls.Editors;
using System.Windows.Controls.Primitives;

namespace obviro.mm.avt.ObteRa.DnDDesigners.Version2
{
    /// <summary>
    /// Interaction logic for TopologyDesignerControl.xaml
    /// </summary>
    public partial class TopologyDesignerControl : UserControl, IDisposable
    {
        /// <summary>
        /// Lowercased text from the search box; null or empty turns the text filter off.
        /// </summary>
        private string _searchText;

        /// <summary>
        /// Holds the enum's default until a filter radio button is checked; AREA.UNKNOWN turns the
        /// area filter off.
        /// </summary>
        private AREA _selectedFilterAreaType;
        
        /// <summary>
        /// Direction of the current sort; it is flipped when the same header is clicked again.
        /// </summary>
        private bool _isSortedAscending;
        /// <summary>
        /// The header and adorner of the current sort are kept together so the next click can
        /// remove the old adorner from that header's adorner layer.
        /// </summary>
        private GridViewColumnHeader _currentGridViewColumnHeader;
        private SortVisualAdorner _currentListViewAdorner;
        
        /// <summary>
        /// Created in the constructor and used both as the DataContext and as the target of every
        /// public method here.
        /// </summary>
        private TopologyDesignerControlViewModel _topologyDesignerCtrlViewModel;

        //raised when add topology button is clicked.
        public event EventHandler OnAddTopologyRequested;

        //raised when edit topology button is clicked
        public event EventHandler<TopologyModifiedEventArgs> OnEditTopologyRequested;

        //raised when edit unused topology button is clicked
        public event EventHandler<TopologyModifiedEventArgs> OnEditUnusedTopologyRequested;

        /// <summary>
        /// The topologyDesignerController is only passed on to the view model; this control never
        /// stores it.
        /// </summary>
        public TopologyDesignerControl(ITopologyDesignerController topologyDesignerController)
        {
            InitializeComponent();

            this._isSortedAscending = false;

            this._topologyDesignerCtrlViewModel = new TopologyDesignerControlViewModel(topologyDesignerController);
            // These subscriptions let view model requests surface as this control's events;
            // Dispose removes each of them.
            this._topologyDesignerCtrlViewModel.OnAddTopologyRequested += TopologyDesignerCtrlViewModel_OnAddTopologyRequested;
            this._topologyDesignerCtrlViewModel.OnEditTopologyRequested += TopologyDesignerCtrlViewModel_OnEditTopologyRequested;
            this._topologyDesignerCtrlViewModel.OnEditUnusedTopologyRequested += TopologyDesignerCtrlViewModel_OnEditUnusedTopologyRequested;
            _topologyDesignerCtrlViewModel.OnShowModuleInfoRequested += new EventHandler(TopologyDesignerCtrlViewModel_OnShowModuleInfoRequested);
            
            // Set last, so XAML bindings resolve against a view model whose handlers are already
            // attached.
            this.DataContext = this._topologyDesignerCtrlViewModel;
        }

        /// <summary>
        /// Dispose the topology designer control.
        /// </summary>
        public void Dispose()
        {
            // Unsubscribing with a new delegate still works because delegates are equal when their
            // target and method match. This removes the view model's references to this control
            // before the view model is disposed.
            _topologyDesignerCtrlViewModel.OnShowModuleInfoRequested -= new EventHandler(TopologyDesignerCtrlViewModel_OnShowModuleInfoRequested);
            this._topologyDesignerCtrlViewModel.OnEditUnusedTopologyRequested -= TopologyDesignerCtrlViewModel_OnEditUnusedTopologyRequested;
            this._topologyDesignerCtrlViewModel.OnAddTopologyRequested -= TopologyDesignerCtrlViewModel_OnAddTopologyRequested;
            this._topologyDesignerCtrlViewModel.OnEditTopologyRequested -= TopologyDesignerCtrlViewModel_OnEditTopologyRequested;
            
            this._topologyDesignerCtrlViewModel.Dispose();
        }

        #region Public Methods
        /// <summary>
        /// Adds the create topology.
        /// </summary>
        /// <param name="topologyDefinition">The topology definition.</param>
        public void AddTopologyToDefinitions(ITopologyDefinition topologyDefinition)
        {
            // The new definition is added and then selected by its TopologyID, so it becomes the
            // current item; topologyDefinition must not be null because its ID is read.
            this._topologyDesignerCtrlViewModel.AddTopologyToDefinitions(topologyDefinition);
            this._topologyDesignerCtrlViewModel.SelectTopology(topologyDefinition.TopologyID);
        }

        /// <summary>
        /// Replaces the edited topology.
        /// </summary>
        /// <param name="oldTopologyDefinition">The old topology definition.</param>
        /// <param name="newTopologyDefinition">The new topology definition.</param>
        public void ReplaceTopologyDefinition(ITopologyDefinition oldTopologyDefinition, ITopologyDefinition newTopologyDefinition)
        {
            // Selection moves to the new definition's ID, which may differ from the old one's.
            this._topologyDesignerCtrlViewModel.ReplaceTopologyDefinition(oldTopologyDefinition, newTopologyDefinition);
            this._topologyDesignerCtrlViewModel.SelectTopology(newTopologyDefinition.TopologyID);
        }

        public void EditTopologyDefinition(ITopologyDefinition topologyDefinition, AREA areaType)
        {
            // Forwards the definition together with the area type it is edited under.
            this._topologyDesignerCtrlViewModel.EditTopology(topologyDefinition, areaType);
        }
        #endregion Public Methods

        #region Events
        /// <summary>
        /// Re-raises the view model's request with this control as sender. The null check skips
        /// raising when nobody has subscribed.
        /// </summary>
        private void TopologyDesignerCtrlViewModel_OnAddTopologyRequested(object sender, EventArgs e)
        {
            if (OnAddTopologyRequested != null)
            {
                OnAddTopologyRequested(this, e);
            }
        }

        /// <summary>
        /// Same pattern as the add request; the TopologyModifiedEventArgs is passed through
        /// unchanged.
        /// </summary>
        private void TopologyDesignerCtrlViewModel_OnEditTopologyRequested(object sender, TopologyModifiedEventArgs e)
        {
            if (OnEditTopologyRequested != null)
            {
                OnEditTopologyRequested(this, e);
            }
        }

        private void TopologyDesignerCtrlViewModel_OnEditUnusedTopologyRequested(object sender, TopologyModifiedEventArgs e)
        {
            if (OnEditUnusedTopologyRequested != null)
            {
                OnEditUnusedTopologyRequested(this, e);
            }
        }

        /// <summary>
        /// Reuses the toolbar handler with null arguments, so a module-info request toggles the
        /// info panel rather than always opening it.
        /// </summary>
        private void TopologyDesignerCtrlViewModel_OnShowModuleInfoRequested(object sender, EventArgs e)
        {
            this.OpenInfoToolbarItem_Click(null, null);
        }

        #endregion Events

        #region Event Handlers
        /// <summary>
        /// Senders that are not a GridViewColumnHeader are ignored. The string passed on is the
        /// sort property name and must match a property on the list items.
        /// </summary>
        private void TopologyNameColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader currentClickedColumn = sender as GridViewColumnHeader;
            if (currentClickedColumn == null)
            {
                return;
            }

            UpdateListViewAdorners(currentClickedColumn, "TopologyName");
        }

        private void TopologyIdColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader currentClickedColumn = sender as GridViewColumnHeader;
            if (currentClickedColumn == null)
            {
                return;
            }

            UpdateListViewAdorners(currentClickedColumn, "TopologyIdStr");
        }

        private void TopologyDirectionColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader currentClickedColumn = sender as GridViewColumnHeader;
            if (currentClickedColumn == null)
            {
                return;
            }

            UpdateListViewAdorners(currentClickedColumn, "TopologyDirection");
        }

        //Sorts the list view based on the clicked column.
        private void UpdateListViewAdorners(GridViewColumnHeader currentClickedColumn, string propertyName)
        {
            // The previous adorner and sort are removed first, so only one column is sorted and
            // marked at a time.
            if (this._currentGridViewColumnHeader != null && this._currentListViewAdorner != null)
            {
                //remove the adorner of the listview
                AdornerLayer.GetAdornerLayer(this._currentGridViewColumnHeader).Remove(this._currentListViewAdorner);
                this.TopologiesListView.Items.SortDescriptions.Clear();
            }

            ListSortDirection sortType;
            // Clicking the same header flips the direction, while a different header starts
            // ascending. For example, Name gives ascending, Name again gives descending, then ID
            // gives ascending.
            if (this._currentGridViewColumnHeader == currentClickedColumn)
            {
                if (this._isSortedAscending == true)
                {
                    sortType = ListSortDirection.Descending;
                    this._isSortedAscending = false;
                }
                else
                {
                    sortType = ListSortDirection.Ascending;
                    this._isSortedAscending = true;
                }
            }
            else
            {
                sortType = ListSortDirection.Ascending;
                this._isSortedAscending = true;
            }

            this._currentGridViewColumnHeader = currentClickedColumn;
            // A new adorner is created for each click and placed on the clicked header to show the
            // chosen direction.
            this._currentListViewAdorner = new SortVisualAdorner(this._currentGridViewColumnHeader, sortType);
            AdornerLayer.GetAdornerLayer(this._currentGridViewColumnHeader).Add(this._currentListViewAdorner);

            // Sorting is applied through the ListView's item collection view, so the underlying
            // list's order is not changed.
            this.TopologiesListView.Items.SortDescriptions.Add(new SortDescription(propertyName, sortType));
        }

        private void AreaFilterButton_Click(object sender, RoutedEventArgs e)
        {
            // Opens the popup that holds the area filter radio buttons.
            this.TestPopup.IsOpen = true;
        }

        /// <summary>
        /// Handles the Checked event of the FilterAreaRadioButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        /// <returns>void</returns>
        private void FilterAreaRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // The popup closes on selection. If the sender's DataContext is not an
            // AreaInfoViewModel, the previous area type is kept, but the list is still refiltered.
            this.TestPopup.IsOpen = false;

            AreaInfoViewModel rbForAreaInfoViewModel = (sender as FrameworkElement).DataContext as AreaInfoViewModel;
            if (rbForAreaInfoViewModel != null)
            {
                _selectedFilterAreaType = rbForAreaInfoViewModel.AreaType;
            }

            this.FilterTheTopologies();
        }

        void SearchTextBox_Search(object sender, RoutedEventArgs e)
        {
            TextBox qTextBox = sender as TextBox;
            if (qTextBox == null)
            {
                return;
            }

            // Lowercased here so the comparison in FilterTheTopologies, which also lowercases
            // names and IDs, ignores case.
            _searchText = qTextBox.Text.ToLower();

            //update filter topology view after search
            FilterTheTopologies();
        }

        /// <summary>
        /// Filters the topologies
        /// </summary>
        private void FilterTheTopologies()
        {
            // Guards against refiltering when the view model is missing.
            if(_topologyDesignerCtrlViewModel == null)
            {
                return;
            }

            //by default make the topologies visible; if it doesnt satisfy the criteria then make it collapse
            foreach (TopologyInfoViewModel topologyInfoVM in this._topologyDesignerCtrlViewModel.TopologyInfoViewModelsList)
            {
                // Every item starts visible, and the filters below only ever collapse items. An
                // item therefore stays visible only if it passes both the area filter and the text
                // filter.
                topologyInfoVM.Visibility = Visibility.Visible;
            }

            //filter all out topologies
            if (_selectedFilterAreaType != AREA.UNKNOWN)
            {
                //filter for areatype
                IAreaDefinition tempAreaDef = _topologyDesignerCtrlViewModel.FilterAreaInfoViewModels.FirstOrDefault(item => item.AreaType == _selectedFilterAreaType).AreaDefinition;
                // With an area chosen, a topology is hidden unless its ID appears in that area's
                // TopologyDefList. AREA.UNKNOWN means no area filter.
                foreach (TopologyInfoViewModel topologyInfoViewModel in _topologyDesignerCtrlViewModel.TopologyInfoViewModelsList)
                {
                    // Matching is by TopologyID against the selected area's definition list.
                    if (tempAreaDef.TopologyDefList.Find(item => item.TopologyID == topologyInfoViewModel.TopologyId) == null)
                    {
                        topologyInfoViewModel.Visibility = Visibility.Collapsed;
                    }
                }
            }

            //filter for search text
            if (!string.IsNullOrEmpty(_searchText))
            {
                foreach (TopologyInfoViewModel topologyInfoViewModel in _topologyDesignerCtrlViewModel.TopologyInfoViewModelsList)
                {
                    // A substring match on either the name or the ID string is enough. For
                    // example, the search "12" keeps a topology whose ID string is "112" and any
                    // topology whose name contains "12".
                    if (!(topologyInfoViewModel.TopologyName.ToLower().Contains(_searchText) || topologyInfoViewModel.TopologyIdStr.ToLower().Contains(_searchText)))
                    {
                        topologyInfoViewModel.Visibility = Visibility.Collapsed;
                    }
                }
            }

            //if the selected topology in not visible in the list, then select null
            if(_topologyDesignerCtrlViewModel.SelectedTopologyInfoViewModel != null && _topologyDesignerCtrlViewModel.SelectedTopologyInfoViewModel.Visibility != Visibility.Visible)
            {
                // Clearing the selection keeps a collapsed item from staying selected behind the
                // filter.
                _topologyDesignerCtrlViewModel.SelectedTopologyInfoViewModel = null;
            }
        }

        private void AreaRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Unlike the filter radio buttons, this one does not filter the list; it only tells
            // the view model which area is selected, and only when both the AreaInfoViewModel and
            // the view model are present.
            AreaInfoViewModel rbForAreaInfoViewModel = (sender as FrameworkElement).DataContext as AreaInfoViewModel;
            if (rbForAreaInfoViewModel != null && _topologyDesignerCtrlViewModel !=null)
            {
                _topologyDesignerCtrlViewModel.OnAreaSelectionChanged(rbForAreaInfoViewModel);
            }
        }

        private void OpenInfoToolbarItem_Click(object sender, RoutedEventArgs e)
        {
            // An Auto-width panel column means the panel is showing. Each branch swaps the Auto
            // and zero widths, so either the info panel or the info button column is visible,
            // never both.
            if (this.InfoPanelColumn.Width.IsAuto)
            {
                this.InfoPanelColumn.Width = new GridLength(0);
                this.InfoButtonColumn.Width = new GridLength(1, GridUnitType.Auto);
            }
            else
            {
                this.InfoPanelColumn.Width = new GridLength(1, GridUnitType.Auto);
                this.InfoButtonColumn.Width = new GridLength(0);
            }
        }

        private void InfoPanel_CloseEvent(object sender, RoutedEventArgs e)
        {
            // The panel's close event uses the same toggle as the toolbar button, so closing while
            // the panel is already hidden would show it.
            if (this.InfoPanelColumn.Width.IsAuto)
            {
                this.InfoPanelColumn.Width = new GridLength(0);
                this.InfoButtonColumn.Width = new GridLength(1, GridUnitType.Auto);
            }
            else
            {
                this.InfoPanelColumn.Width = new GridLength(1, GridUnitType.Auto);
                this.InfoButtonColumn.Width = new GridLength(0);
            }
        }

        /// <summary>
        /// This runs on Loaded because the control is in a visual tree by then, so Window.GetWindow
        /// can find the hosting window. It returns null when the control is not hosted in a window,
        /// and that value is passed on as is.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //Get the window containing this control
            Window thisWindow = Window.GetWindow(this);

            //Set it as active window
            if (this._topologyDesignerCtrlViewModel != null)
            {
                this._topologyDesignerCtrlViewModel.SetWindowHandle(thisWindow);
            }
        }

        #endregion Event Handlers
    }
}
