/*
 * Modal confirmation dialog whose two message lines, title and confirm-button caption are set by
 * the caller; ShowDialog returns true only when the confirm button is clicked.
 */
using System.Windows;
using System.Windows.Controls;

namespace QACT_v3.OpenDspDesigner.ModuleManager.Views
{
    /// <summary>
    /// Interaction logic for ClearListMessageBox.xaml
    /// </summary>
    public partial class ClearListMessageBox : Window
    {
        #region Constructor
        public ClearListMessageBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the XAML controls exist before their content
        /// is assigned.
        /// </summary>
        public ClearListMessageBox(string msg1, string msg2, string windowTitle, string ButtonText) : this()
        {

            Msg_lb.Content = msg1;
            Msg_lb1.Content = msg2;
           Title = windowTitle;
           this.Clear_All_bt.Content = ButtonText;
         }



        #endregion // Constructor

        private void ClearAllModules_click ( object sender, RoutedEventArgs e )
        {
            // Setting DialogResult on a window opened with ShowDialog also closes it.
            this.DialogResult = true;
        }

        private void Canel_Click(object sender, RoutedEventArgs e)
        {
            // Closing without setting DialogResult makes ShowDialog return false.
            this.Close();
        }


    }
}
