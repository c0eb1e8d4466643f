/*
 * Shows a sortable, filterable list of topology definitions and passes the view model's add, edit
 * and module-info requests on to the host. The constructor builds the view model from the supplied
 * controller, subscribes to its request events and makes it the DataContext. Dispose removes those
 * subscriptions and disposes the view model, so it belongs at the end of the control's use. Column
 * header clicks go through UpdateListViewAdorners, which keeps a single sort key and a single
 * header arrow. The filter popup and the search box set the state that FilterTheTopologies applies
 * by switching each row view model's Visibility.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using obviro.mm.avt.GenericControls.Adorners;
using QC.WPF.Controls;
using obviro.mm.avt.UtilityLib.AreaDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using System.Windows.Controls.Primitives;

namespace obviro.mm.avt.ObteRa.DnDDesigners.Version1
{
    /// <summary>
    /// Interaction logic for TopologyDesignerControl.xaml
    /// </summary>
    public partial class TopologyDesignerControl : UserControl, IDisposable
    {
        #region private member fields
        /// <summary>
        /// Search text kept lower-cased so FilterTheTopologies can match it against lower-cased
        /// names and ID strings; null or empty turns the text filter off.
        /// </summary>
        private string _searchText;
        /// <summary>
        /// Area picked in the filter popup; written only by FilterAreaRadioButton_Checked and read
        /// only by FilterTheTopologies.
        /// </summary>
        private AREA _selectedFilterAreaType;
        /// <summary>
        /// Direction of the current sort; starts false, and any click on a header that is not the
        /// current one sorts ascending.
        /// </summary>
        private bool _isSortedAscending;
        /// <summary>
        /// The header that owns the current sort and the arrow adorner drawn on it;
        /// UpdateListViewAdorners sets both together so the old arrow can be removed from that
        /// header's adorner layer.
        /// </summary>
        private GridViewColumnHeader _currentGridViewColumnHeader;
        private SortVisualAdorner _currentListViewAdorner;
        private TopologyDesignerControlViewModel _topologyDesignerCtrlViewModel;

        #endregion private member fields

        #region public events

        /// <summary>
        /// Raised with this control as sender when the view model asks for a new topology; the view
        /// model's event args pass through unchanged.
        /// </summary>
        public event EventHandler OnAddTopologyRequested;

        public event EventHandler<TopologyModifiedEventArgs> OnEditTopologyRequested;

        public event EventHandler<TopologyModifiedEventArgs> OnEditUnusedTopologyRequested;

        #endregion public events

        #region public methods

        /// <summary>
        /// Constructor
        /// </summary>
        public TopologyDesignerControl(ITopologyDesignerController topologyDesignerController)
        {
            InitializeComponent();
            this._isSortedAscending = false;
            // The view model is created before the handlers are attached and the DataContext is
            // set, so both act on this single instance.
            this._topologyDesignerCtrlViewModel = new TopologyDesignerControlViewModel(topologyDesignerController);
            this._topologyDesignerCtrlViewModel.OnAddTopologyRequested += TopologyDesignerCtrlViewModel_OnAddTopologyRequested;
            this._topologyDesignerCtrlViewModel.OnEditTopologyRequested += TopologyDesignerCtrlViewModel_OnEditTopologyRequested;
            this._topologyDesignerCtrlViewModel.OnEditUnusedTopologyRequested += TopologyDesignerCtrlViewModel_OnEditUnusedTopologyRequested;
            this._topologyDesignerCtrlViewModel.OnShowModuleInfoRequested += TopologyDesignerCtrlViewModel_OnShowModuleInfoRequested;
            // XAML bindings resolve against the view model from here on.
            this.DataContext = _topologyDesignerCtrlViewModel;            
        }

        /// <summary>
        /// Detaches the four handlers attached in the constructor, so the view model no longer
        /// calls back into this control, and then disposes the view model.
        /// </summary>
        public void Dispose()
        {
            this._topologyDesignerCtrlViewModel.OnShowModuleInfoRequested -= TopologyDesignerCtrlViewModel_OnShowModuleInfoRequested;
            this._topologyDesignerCtrlViewModel.OnEditUnusedTopologyRequested -= TopologyDesignerCtrlViewModel_OnEditUnusedTopologyRequested;
            this._topologyDesignerCtrlViewModel.OnAddTopologyRequested -= TopologyDesignerCtrlViewModel_OnAddTopologyRequested;
            this._topologyDesignerCtrlViewModel.OnEditTopologyRequested -= TopologyDesignerCtrlViewModel_OnEditTopologyRequested;
            this._topologyDesignerCtrlViewModel.Dispose();
        }

        /// <summary>
        /// Adds the definition and then selects it by TopologyID; selecting comes after adding so
        /// the new row can be found.
        /// </summary>
        public void AddTopologyToDefinitions(ITopologyDefinition topologyDefinition)
        {
            this._topologyDesignerCtrlViewModel.AddTopologyToDefinitions(topologyDefinition);
            this._topologyDesignerCtrlViewModel.SelectTopology(topologyDefinition.TopologyID);
        }

        /// <summary>
        /// Swaps the old definition for the new one and selects the new one by its TopologyID.
        /// </summary>
        public void ReplaceTopologyDefinition(ITopologyDefinition oldTopologyDefinition, ITopologyDefinition newTopologyDefinition)
        {
            this._topologyDesignerCtrlViewModel.ReplaceTopologyDefinition(oldTopologyDefinition, newTopologyDefinition);
            this._topologyDesignerCtrlViewModel.SelectTopology(newTopologyDefinition.TopologyID);
        }

        public void EditTopologyDefinition(ITopologyDefinition topologyDefinition, AREA areaType)
        {
            _topologyDesignerCtrlViewModel.EditTopology(topologyDefinition, areaType);
        }

        #endregion public methods

        #region private methods
        /// <summary>
        /// Re-raises the view model's request with this control as sender; the null check skips the
        /// call when nobody has subscribed.
        /// </summary>
        private void TopologyDesignerCtrlViewModel_OnAddTopologyRequested(object sender, EventArgs e)
        {
            if (null != this.OnAddTopologyRequested)
            {
                this.OnAddTopologyRequested(this, e);
            }
        }

        private void TopologyDesignerCtrlViewModel_OnEditTopologyRequested(object sender, TopologyModifiedEventArgs e)
        {
            if (null != this.OnEditTopologyRequested)
            {
                this.OnEditTopologyRequested(this, e);
            }
        }

        private void TopologyDesignerCtrlViewModel_OnEditUnusedTopologyRequested(object sender, TopologyModifiedEventArgs e)
        {
            if (null != this.OnEditUnusedTopologyRequested)
            {
                this.OnEditUnusedTopologyRequested(this, e);
            }
        }

        /// <summary>
        /// Toggles the info panel exactly as the toolbar item does; null sender and args are passed
        /// because that handler reads neither.
        /// </summary>
        private void TopologyDesignerCtrlViewModel_OnShowModuleInfoRequested(object sender, EventArgs e)
        {
            this.OpenInfoToolbarItem_Click(null, null);
        }

        /// <summary>
        /// Each header handler maps its column to the bound property the sort uses; senders that
        /// are not column headers are ignored.
        /// </summary>
        private void TopologyNameColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader currentClickedColumn = sender as GridViewColumnHeader;

            if (null == currentClickedColumn)
            {
                return;
            }

            this.UpdateListViewAdorners(currentClickedColumn, "TopologyName");
            
        }

        private void TopologyIdColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader currentClickedColumn = sender as GridViewColumnHeader;

            if (null == currentClickedColumn)
            {
                return;
            }

            this.UpdateListViewAdorners(currentClickedColumn, "TopologyIdStr");
        }

        private void TopologyDirectionColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader currentClickedColumn = sender as GridViewColumnHeader;

            if (null == currentClickedColumn)
            {
                return;
            }

            this.UpdateListViewAdorners(currentClickedColumn, "TopologyDirection");
        }

        /// <summary>
        /// Replaces the previous sort and arrow with one for the clicked header. Clicking the same
        /// header flips the direction, and a different header starts ascending. Example: Name
        /// clicked first sorts ascending and sets the flag true; Name again gives descending and
        /// false; then ID gives ascending and true.
        /// </summary>
        private void UpdateListViewAdorners(GridViewColumnHeader currentClickedColumn, string propertyName)
        {
            if (null != this._currentGridViewColumnHeader &&
               null != this._currentListViewAdorner)
            {
                // The old arrow is taken from the old header's layer and the sort key is cleared,
                // so only one property sorts at a time.
                AdornerLayer.GetAdornerLayer(this._currentGridViewColumnHeader).Remove(this._currentListViewAdorner);
                this.TopologiesListView.Items.SortDescriptions.Clear();
            }

            ListSortDirection listSortDirection;

            if (this._currentGridViewColumnHeader == currentClickedColumn)
            {

                if (this._isSortedAscending)
                {
                    listSortDirection = ListSortDirection.Descending;
                    this._isSortedAscending = false;
                }
                else
                {
                    listSortDirection = ListSortDirection.Ascending;
                    this._isSortedAscending = true;
                }
            }
            else
            {
                listSortDirection = ListSortDirection.Ascending;
                this._isSortedAscending = true;
            }

            // The header is stored before the adorner is built so the adorner and the later
            // removal both use the same header.
            this._currentGridViewColumnHeader = currentClickedColumn;
            this._currentListViewAdorner = new SortVisualAdorner(this._currentGridViewColumnHeader, listSortDirection);
            AdornerLayer.GetAdornerLayer(this._currentGridViewColumnHeader).Add(this._currentListViewAdorner);
            // Sorting goes through the ListView's item collection by property name, so the
            // column's property name must match a property on the row items.
            this.TopologiesListView.Items.SortDescriptions.Add(new SortDescription(propertyName, listSortDirection));
        }

        private void AreaFilterButton_Click(object sender, RoutedEventArgs e)
        {
            // Opens the area filter popup; FilterAreaRadioButton_Checked closes it once an area is
            // picked.
            this.TestPopup.IsOpen = true;
        }

        /// <summary>
        /// Closes the popup and reads the area from the radio button's DataContext. If that is not
        /// an AreaInfoViewModel, the previous area stays in force, but the filter still runs again.
        /// </summary>
        private void FilterAreaRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            this.TestPopup.IsOpen = false;

            AreaInfoViewModel selectedAreaInfo = (sender as FrameworkElement).DataContext as AreaInfoViewModel;

            if (null != selectedAreaInfo)
            {
                this._selectedFilterAreaType = selectedAreaInfo.AreaType;
            }

            this.FilterTheTopologies();
        }

        /// <summary>
        /// to be called whenever AreaType or SearchText change.
        /// </summary>
        private void FilterTheTopologies()
        {
            if (null == this._topologyDesignerCtrlViewModel)
            {
                return;
            }
            // Every row is made visible first, so each run starts from the full list; the steps
            // below only collapse rows, and a row stays shown only if it passes both the area and
            // the text filter.
            foreach (TopologyInfoViewModel topologyInfo in this._topologyDesignerCtrlViewModel.TopologyInfoViewModelsList)
            {
                topologyInfo.Visibility = Visibility.Visible;
            }

            // AREA.UNKNOWN means no area filter. For any other area, a row is kept only when its
            // TopologyId appears in that area's TopologyDefList.
            if (this._selectedFilterAreaType != AREA.UNKNOWN)
            {
                // The first filter entry whose AreaType equals the chosen area supplies the area
                // definition used below.
                IAreaDefinition selectedArea = this._topologyDesignerCtrlViewModel.FilterAreaInfoViewModels.Where(item => item.AreaType == this._selectedFilterAreaType).FirstOrDefault().AreaDefinition;
                foreach (TopologyInfoViewModel topologyInfoViewModel in this._topologyDesignerCtrlViewModel.TopologyInfoViewModelsList)
                {
                    if (null == selectedArea.TopologyDefList.Find(item => item.TopologyID == topologyInfoViewModel.TopologyId))
                    {
                        topologyInfoViewModel.Visibility = Visibility.Collapsed;
                    }
                }
            }

            // A row stays visible if its lower-cased name or ID string contains the search text.
            // Example: the search "ab" keeps the name "TabLe", because "table" contains "ab".
            if (!String.IsNullOrEmpty(this._searchText))
            {
                foreach (TopologyInfoViewModel topologyInfoViewModel in this._topologyDesignerCtrlViewModel.TopologyInfoViewModelsList)
                {
                    if (!topologyInfoViewModel.TopologyName.ToLower().Contains(this._searchText) &&
                        !topologyInfoViewModel.TopologyIdStr.ToLower().Contains(this._searchText))
                    {
                        topologyInfoViewModel.Visibility = Visibility.Collapsed;
                    }
                }
            }

            // A selected row that the filter has just hidden is deselected, so no invisible row
            // stays selected.
            if (null != this._topologyDesignerCtrlViewModel.SelectedTopologyInfoViewModel &&
                Visibility.Visible != this._topologyDesignerCtrlViewModel.SelectedTopologyInfoViewModel.Visibility)
            {
                this._topologyDesignerCtrlViewModel.SelectedTopologyInfoViewModel = null;
            }

        }

        /// <summary>
        /// Stores the text lower-cased and filters again; an empty box clears the text filter.
        /// </summary>
        private void SearchTextBox_Search(object sender, RoutedEventArgs e)
        {
            TextBox searchTextBox = sender as TextBox;
            if (null == searchTextBox)
            {
                return;
            }

            this._searchText = searchTextBox.Text.ToLower();
            this.FilterTheTopologies();
        }

        /// <summary>
        /// This radio group passes the area selection to the view model and does not touch the
        /// filter state used by FilterTheTopologies.
        /// </summary>
        private void AreaRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            AreaInfoViewModel selectedAreaInfo = (sender as FrameworkElement).DataContext as AreaInfoViewModel;
            if ((null != selectedAreaInfo) &&
                (null != this._topologyDesignerCtrlViewModel))
            {
                this._topologyDesignerCtrlViewModel.OnAreaSelectionChanged(selectedAreaInfo);
            }

        }

        /// <summary>
        /// Swaps the widths of the two columns: if the info panel is open (Auto), it collapses to
        /// zero and the button column becomes Auto, and the reverse otherwise, so only one of the
        /// two shows at a time.
        /// </summary>
        private void OpenInfoToolbarItem_Click(object sender, RoutedEventArgs e)
        {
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
        /// The same swap, triggered when the info panel raises its close event.
        /// </summary>
        private void InfoPanel_CloseEvent(object sender, RoutedEventArgs e)
        {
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
        /// Window.GetWindow finds the host only once the control sits in a window tree, which is
        /// why this runs on Loaded; it returns null when the control is not hosted in a Window.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Window w = Window.GetWindow(this);
            if (null != _topologyDesignerCtrlViewModel)
            {
                _topologyDesignerCtrlViewModel.SetWindowHandle(w);
            }       
        }
        #endregion private methods
    }
}
