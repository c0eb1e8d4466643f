/*
 * Shows a simple information window; its only action is the OK button, which closes it.
 */
using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.GenericControls.GenericTreeView
{
    /// <summary>
    /// Interaction logic for InformationDailog.xaml
    /// </summary>
    public partial class InformationDailog : Window
    {
        public InformationDailog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closes the window without setting DialogResult.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
