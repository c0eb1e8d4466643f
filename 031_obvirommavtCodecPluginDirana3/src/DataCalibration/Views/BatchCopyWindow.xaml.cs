/*
 * A window that hides instead of closing, so the same instance can be shown again.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using obviro.mm.avt.CodecPlugin.Dirana3.DataCalibration.ViewModels;

namespace obviro.mm.avt.CodecPlugin.Dirana3.DataCalibration.Views
{
    /// <summary>
    /// Interaction logic for BatchCopyWindow.xaml
    /// </summary>
    public partial class BatchCopyWindow : System.Windows.Window 
    {
        public BatchCopyWindow()
        {
            InitializeComponent();
        }

        private void batchCopyWindow_Closing(object sender, CancelEventArgs e)
        {
            // Cancelling the close keeps the window object usable. In WPF, a window that has
            // actually closed cannot be shown again.
            e.Cancel = true;
            this.Visibility = Visibility.Hidden;
        }
    }
}
