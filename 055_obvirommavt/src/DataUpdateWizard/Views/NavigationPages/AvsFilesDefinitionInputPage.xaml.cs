/*
 * Code-behind for a wizard navigation page. It only loads its XAML, so all behaviour lives in
 * bindings.
 */
namespace obviro.mm.avt.DataUpdateWizard.Views.NavigationPages
{
    using System.Windows;
    using System.Windows.Controls;
    using obviro.mm.avt.UtilityLib.DefaultDataNS;
    using obviro.mm.avt.GenericControls.Wizard;
    
    internal partial class AVSFilesDefinitionsInputPage : NavigationWizardPage
    {
        #region Constructors ...
        public AVSFilesDefinitionsInputPage()
        {
            // The page binds to an AVSFilesDefinitionsInputPageViewModel set as its DataContext.
            InitializeComponent();
        }
        #endregion
    }
}
