/*
 * Dialog window that hides itself instead of closing, so the same instance can be shown again.
 */
using System.ComponentModel;
using System.Windows;
using obviro.mm.avt.GenericControls;

namespace obviro.mm.avt.CodecPlugin.PathDesigner.Views
{
    /// <summary>
    /// Interaction logic for AddProfileEntryDialog.xaml
    /// </summary>
    public partial class AddProfileEntryDialog : Window
    {
        public AddProfileEntryDialog()
        {
            InitializeComponent();            
        }

        /// <summary>
        /// Cancelling the close keeps the window usable, because WPF will not show a window again
        /// once it has been closed.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            this.Visibility = System.Windows.Visibility.Hidden; 
        }
    }
}
