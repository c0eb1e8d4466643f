/*
 * Code-behind for the add-entry window. Window_Closing cancels the close and only hides the
 * window, so the single instance that the profile designer view model owns can be shown again with
 * ShowDialog.
 */
using obviro.mm.avt.CodecFeaturePlugin.CalibrationView.ViewModels;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using obviro.mm.avt.CodecPlugin.PathDesigner.ViewModels;


namespace obviro.mm.avt.CodecFeaturePlugin.CalibrationView.Views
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

        void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Visibility = Visibility.Hidden;
        }

    }
}
