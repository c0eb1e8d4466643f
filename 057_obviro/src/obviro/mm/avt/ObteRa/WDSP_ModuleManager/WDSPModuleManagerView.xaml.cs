/*
 * Code-behind for a window that builds its view model from the supplied controller, makes it the
 * data context, and initializes it once the window has loaded. Clicking the module id column
 * header flips the list's sort direction on ModuleId and shows a matching arrow adorner on that
 * header.
 */
using System.ComponentModel;
using System.Windows;

using obviro.mm.avt.GenericControls.Adorners;

namespace obviro.mm.avt.ObteRa.WDSP_ModuleManager
{
    public partial class WDSPModuleManagerView
    {
        private SortVisualAdorner listViewSortAdorner;
        private WDSPModuleManagerViewModel _viewModel;
        /// <summary>
        /// Null until the first header click; after that, true or false records the current sort
        /// direction.
        /// </summary>
        private bool? _isSortedAscending = null;

        public WDSPModuleManagerView(IWDSPModuleManagerController moduleManagerController)
        {
            InitializeComponent();
            _viewModel = new WDSPModuleManagerViewModel(this, moduleManagerController);
            this.DataContext = _viewModel;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            _viewModel.InitializeViewModel();
        }

        private void ModuleIdColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            //Remove current active sorting applied for the ListView
            if (_isSortedAscending.HasValue)
            {
                // The previous adorner and sort are removed first, so only one indicator and one
                // sort description remain.
                System.Windows.Documents.AdornerLayer.GetAdornerLayer(this.ModuleIdGridViewColumnHeader).Remove(listViewSortAdorner);
                ModulesListView.Items.SortDescriptions.Clear();
            }

            ListSortDirection direction;
            // The first click, and each click after a descending sort, picks ascending, so clicks
            // alternate ascending, descending, ascending.
            if (!_isSortedAscending.HasValue || _isSortedAscending == false)
            {
                direction = ListSortDirection.Ascending;
                _isSortedAscending = true;
            }
            else
            {
                direction = ListSortDirection.Descending;
                _isSortedAscending = false;
            }

            listViewSortAdorner = new SortVisualAdorner(ModuleIdGridViewColumnHeader, direction);
            System.Windows.Documents.AdornerLayer.GetAdornerLayer(this.ModuleIdGridViewColumnHeader).Add(listViewSortAdorner);
            ModulesListView.Items.SortDescriptions.Add(new SortDescription("ModuleId", direction));
        }
    }
}
