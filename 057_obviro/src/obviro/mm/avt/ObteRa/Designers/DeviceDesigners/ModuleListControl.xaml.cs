/*
 * Binds one ModuleListViewModel to this control and filters its items as the user searches.
 * Filtering hides items by setting each ModuleViewModel's Visibility and never removes them from
 * the collection, so the parent control's add and remove still see every entry. Until
 * InitializeData runs, a search does nothing.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using obviro.mm.avt.ObteRa.Designers.DeviceDesigners.GlobalTableConfiguration.ViewModels;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.GenericControls.Editors;

namespace obviro.mm.avt.ObteRa.Designers.DeviceDesigners
{
    /// <summary>
    /// Interaction logic for ModuleListControl.xaml
    /// </summary>
    public partial class ModuleListControl : UserControl
    {
        private ModuleListViewModel _viewModel;

        public ModuleListControl()
        {
            InitializeComponent();
        }

        internal void InitializeData(ModuleListViewModel viewModel)
        {
            // DataContext feeds the XAML bindings, and the field copy is what the search handler
            // reads.
            DataContext = viewModel;
            _viewModel = viewModel;
        }


        #region Private methods

        /// <summary>
        /// Search event on the search text box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchTextBox_Search(object sender, RoutedEventArgs e)
        {

            TextBox textbox = sender as TextBox;

            if (textbox == null)
            {
                return;
            }

            // Lower-casing both the search text and the module name makes the name match
            // case-insensitive.
            string searchText = textbox.Text.ToLower();

            if (_viewModel == null)
                return;

            // Empty text makes every item visible again, and each search pass sets every item, so
            // no earlier result lingers.
            if (!string.IsNullOrEmpty(searchText))
            {
                foreach (ModuleViewModel moduleViewModel in _viewModel.ModuleViewModelsList)
                {
                    // A substring of the name or of the id text is tried first; otherwise the text
                    // is parsed as an id and compared exactly.
                    if (moduleViewModel.ModuleName.ToLower().Contains(searchText) || moduleViewModel.ModuleIdStr.Contains(searchText))
                    {
                        moduleViewModel.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // Any conversion failure, such as text that is not a valid id, counts as
                        // no match and collapses the item.
                        try
                        {
                            uint searchId = ConverterUtils.ConvertIDStrToUInt32(searchText);
                            if (searchId == moduleViewModel.ModuleId)
                            {
                                moduleViewModel.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                moduleViewModel.Visibility = Visibility.Collapsed;
                            }
                        }
                        catch (Exception)
                        {
                            moduleViewModel.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
            else
            {
                foreach (ModuleViewModel moduleViewModel in _viewModel.ModuleViewModelsList)
                {
                    moduleViewModel.Visibility = Visibility.Visible;
                }
            }
        }
        #endregion
    }
}
