/*
 * Compare view that turns its search box's search event into a lower-cased string and passes it to
 * OnSearchTextRequested listeners.
 */
namespace obviro.mm.avt.ModuleDiscoveryWizard.Views.NavigationPages
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using obviro.mm.avt.GenericControls.Editors;

    /// <summary>
    /// Interaction logic for ModuleCompare.xaml
    /// </summary>
    public partial class ModuleCompare : UserControl
    {
        #region Constructors ...
        public ModuleCompare()
        {
            this.InitializeComponent();
        }
        #endregion

        /// <summary>
        /// Raised with the search text after it has been lower-cased.
        /// </summary>
        public event SearchText OnSearchTextRequested;

        #region  Event Handlers ...
        private void SearchTextBox_Search(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
                return;
            // Lower-casing makes the search text case-insensitive, so "Core" and "CORE" are both
            // sent as "core".
            string searchText = textBox.Text.ToLower();
            if (OnSearchTextRequested != null) OnSearchTextRequested(searchText);
        }
        #endregion
    }
}
