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
            // The page adds nothing beyond NavigationWizardPage; its markup is an empty grid.
            InitializeComponent();
        }
        #endregion
    }
}
