/*
 * Window that turns close requests into hiding, so one instance can be shown again and again.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.CodecPlugin.PathDesigner.Views
{
    /// <summary>
    /// Interaction logic for BatchCopyWindow.xaml
    /// </summary>
    public partial class BatchCopyWindow : Window
    {
        public BatchCopyWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Without the cancel, the window would close and could not be shown again.
        /// </summary>
        private void batchCopyWindow_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            this.Visibility = Visibility.Hidden;
        }
    }
}
