/*
 * Dialog window whose OK button closes it with a true result; Cancel closes it without setting
 * DialogResult.
 */
using System.Windows;

namespace WDSP_Configurator.Views
{
    /// <summary>
    /// Interaction logic for WDSP_ConfiguratorWindow.xaml
    /// </summary>
    public partial class WDSP_ConfiguratorWindow : Window
    {
        public WDSP_ConfiguratorWindow()
        {
            InitializeComponent();
        }

        private void OK_Button_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns true only on this path.
            this.DialogResult = true;
        }
        private void Cancel_Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
