/*
 * The page's code-behind passes text from the two search boxes to the UsecaseConfigPageViewModel
 * in DataContext, and gives that view model the reference and target file pair. Initialize stores
 * the pair, and each time the page is entered the OnEnter handler passes the stored pair to
 * InitializeViewModel, so Initialize has to run before the page is entered. Every handler does
 * nothing when DataContext is not a UsecaseConfigPageViewModel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using obviro.mm.avt.DiffMergeWizard.ViewModels.NavigationPageViewModels;
using obviro.mm.avt.ModuleDiscoveryWizard.Views.NavigationPages;

namespace obviro.mm.avt.DiffMergeWizard.Views.NavigationPages
{
    /// <summary>
    /// Configuration page of a DSP1 (WDSP) comparison: the devices with their use cases and the
    /// modules that differ between the two files, through the UsecaseConfigPageViewModel.
    /// </summary>
    public partial class WDSPConfigPage : GenericControls.Wizard.NavigationWizardPage
    {
        private string m_referenceAcdbFile;
        private string m_targetAcdbFile;

        public WDSPConfigPage()
        {
            InitializeComponent();

            // Both fields start equal, so the swap test in Initialize cannot pass on the first
            // call.
            m_referenceAcdbFile = "";
            m_targetAcdbFile = "";
            // Search requests from the module comparison control go to the handler below, which
            // filters module data.
            m_moduleCompareUserCtl.OnSearchTextRequested += new SearchText(m_moduleCompareUserCtl_OnSearchTextRequested);
        }

        private void m_moduleCompareUserCtl_OnSearchTextRequested(string value)
        {
            var m_dataContext = this.DataContext as UsecaseConfigPageViewModel;
            if (m_dataContext == null)
                return;

            m_dataContext.FilterModuleData(value);
        }

        private void m_devicesSearchTxtBox_Search(object sender, RoutedEventArgs e)
        {
            var m_dataContext = this.DataContext as UsecaseConfigPageViewModel;
            var textBox = sender as TextBox;
            if (m_dataContext == null || textBox == null)
                return;

            // The device search text is lowercased before filtering, while the module search text
            // is passed on unchanged.
            m_dataContext.FilterData(textBox.Text.ToLower());
        }

        /// <summary>
        /// Stores the pair for the next time the page is entered; a swapped pair resets the
        /// choices made for the previous order.
        /// </summary>
        internal void Initialize(string referenceFile, string targetFile)
        {
            var m_dataContext = this.DataContext as UsecaseConfigPageViewModel;
            if (m_dataContext != null && m_dataContext.IsInitialized)
            {
                // A reset happens only for an exact swap of two different files. For example,
                // stored (A, B) and a new call with (B, A) resets the view model. A pair (A, A)
                // never resets, because the first test fails.
                if (m_referenceAcdbFile != m_targetAcdbFile && m_referenceAcdbFile == targetFile
                    && m_targetAcdbFile == referenceFile)
                {
                    Reset();
                }
            }

            // The pair is stored after the check, because the check compares the old pair with the
            // new one.
            m_referenceAcdbFile = referenceFile;
            m_targetAcdbFile = targetFile;
        }

        private void NavigationWizardPage_OnEnter(object sender, EventArgs e)
        {
            var m_dataContext = this.DataContext as UsecaseConfigPageViewModel;
            if (m_dataContext != null)
            {
                // This runs on every entry, with whatever pair Initialize stored last.
                m_dataContext.InitializeViewModel(m_referenceAcdbFile, m_targetAcdbFile);
            }
        }

        internal void Reset()
        {
            var m_dataContext = this.DataContext as UsecaseConfigPageViewModel;
            if (m_dataContext != null)
            {
                m_dataContext.Reset();
            }
        }
    }
}
