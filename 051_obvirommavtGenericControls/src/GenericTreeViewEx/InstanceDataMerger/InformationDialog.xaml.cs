/*
 * A WPF window built from its XAML markup that closes itself when its OK click handler runs.
 */
using System.Windows;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.InstanceDataMerger
{
    /// <summary>
    /// Interaction logic for InformationDialog.xaml
    /// </summary>
    public partial class InformationDialog : Window
    {
        public InformationDialog()
        {
            // Loads the XAML-defined content and wires up its event handlers.
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
