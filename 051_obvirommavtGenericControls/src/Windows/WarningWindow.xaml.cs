/*
 * Shows a warning message in a rich text box inside a dialog that OK closes.
 */
#region Using Directives

using System.Windows;
using System.Windows.Controls;

#endregion // Using Directives

namespace obviro.mm.avt.GenericControls.Windows
{
    #region WarningWindow

    /// <summary>
    /// Interaction logic for WarningWindow.xaml
    /// </summary>
    public partial class WarningWindow : System.Windows.Window
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public WarningWindow(string warningMessage)
        {
            InitializeComponent();
            // A wide fixed page width keeps lines of up to 1000 units from wrapping.
            warningTextBox.Document.PageWidth = 1000;
            warningTextBox.AppendText(warningMessage);
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
           // When the window was opened with ShowDialog, this closes it and makes ShowDialog
           // return true.
           this.DialogResult = true;
        }
    }

    #endregion // WarningWindow
}
