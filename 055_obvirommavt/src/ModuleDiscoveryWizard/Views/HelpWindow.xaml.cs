/*
 * Help window whose code-behind only loads its XAML content.
 */
namespace obviro.mm.avt.ModuleDiscoveryWizard.Views
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for HelpWindow.xaml
    /// </summary>
    public partial class HelpWindow : Window
    {
        #region Constructors ...
        public HelpWindow()
        {
            InitializeComponent();
        }
        #endregion
    }
}
