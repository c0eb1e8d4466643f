/*
 * Code-behind for a WPF user control that commits a text box's bound text when Return is released
 * and imports data from a file the user picks. The import handler needs the DataContext to be a
 * ConfigElementArrayTextBoxTreeViewModel. It passes the chosen path to that view model and shows
 * any errors the view model reports in a message box owned by the hosting window.
 */
namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.Views
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using Microsoft.Win32;
    using obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels;

    /// <summary>
    /// Interaction logic for ConfigElementArrayView.xaml
    /// </summary>
    public partial class ConfigElementArrayView : UserControl
    {
        public ConfigElementArrayView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Wired to key-up so Return writes Text to its binding source immediately, instead of
        /// waiting for the binding's own update trigger; other keys, senders that aren't TextBoxes,
        /// and unbound text are ignored.
        /// </summary>
        private void TextBox_UpdateBindingSourceUponEnterKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBox textBox = sender as TextBox;
                if (textBox != null)
                {
                    DependencyProperty textProperty = TextBox.TextProperty;
                    BindingExpression binding = BindingOperations.GetBindingExpression(textBox, textProperty);
                    if (binding != null)
                    {
                        binding.UpdateSource();
                    }
                }
            }
        }

        private void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);

            ConfigElementArrayTextBoxTreeViewModel viewModel = this.DataContext as ConfigElementArrayTextBoxTreeViewModel;

            if (viewModel == null)
            {
                MessageBox.Show(window, "DataContext for Config Element Array View is different from what is expected. Please contact tools.support to resolve the same", "Unable to Import Data", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Text file (*.txt)|*.txt|CSV file (*.csv)|*.csv|Bin file (*.bin)|*.bin";
            openFileDialog.Multiselect = false;

            // ShowDialog returns a nullable bool, so cancel (false) and null both stop here.
            if (openFileDialog.ShowDialog(window) != true)
            {
                return;
            }

            string errors;
            // The view model returns false and fills errors when import fails; success shows
            // nothing further.
            if (viewModel.ImportCalibrationDataFromFile(openFileDialog.FileName, out errors) == false)
            {
                MessageBox.Show(window, "Unable to Import Data due to the Following Errors = " + errors, "Unable to Import Data", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }         
        }
    }
}
