using obviro.mm.avt.DiffMergeWizard.ViewModels.NavigationPageViewModels;
using obviro.mm.avt.ModuleDiscoveryWizard.Views.NavigationPages;
using System;
using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.DiffMergeWizard.Views.NavigationPages
{
    /// <summary>
    /// Interaction logic for ADSPConfigPage.xaml
    /// </summary>
    public partial class ADSPConfigPage : GenericControls.Wizard.NavigationWizardPage
    {
        /// <summary>
        /// These hold the files from the last Initialize call, so a swap of reference and target
        /// can be detected.
        /// </summary>
        private string m_referenceAcdbFile;
        private string m_targetAcdbFile;

        /// <summary>
        /// Initialise a new instance of the ADSP Config Page class
        /// </summary>
        public ADSPConfigPage()
        {
            InitializeComponent();

            // Both start empty, so they are equal. The first Initialize therefore never resets.
            m_referenceAcdbFile = "";
            m_targetAcdbFile = "";
            m_moduleCompareUserCtl.OnSearchTextRequested += new SearchText(m_moduleCompareUserCtl_OnSearchTextRequested);
        }

        /// <summary>
        /// The event handler for search button of module compare
        /// </summary>
        /// <param name="value">search text</param>
        private void m_moduleCompareUserCtl_OnSearchTextRequested(string value)
        {
            // If the DataContext is not a TopologyConfigPageViewModel, the search is ignored.
            var m_dataContext = this.DataContext as TopologyConfigPageViewModel;
            if (m_dataContext == null)
                return;

            m_dataContext.FilterModuleData(value);
        }
        /// <summary>
        /// The event handler for search button
        /// </summary>
        /// <param name="sender">source</param>
        /// <param name="e">arguments for click event</param>
        private void m_topologiesSearchTxtBox_Search(object sender, RoutedEventArgs e)
        {
            var m_dataContext = this.DataContext as TopologyConfigPageViewModel;
            if (m_dataContext == null)
                return;

            var textBox = sender as TextBox;
            if (textBox == null)
                return;

            // Topology search text is lower-cased before filtering. Module search text is passed
            // through unchanged.
            var searchText = textBox.Text.ToLower();
            m_dataContext.FilterTopologyData(searchText);
        }

        /// <summary>
        /// Initilaize inputs
        /// </summary>
        /// <param name="referenceFile">reference file</param>
        /// <param name="targetFile">target file</param>
        internal void Initialize(string referenceFile, string targetFile)
        {
            var m_dataContext = this.DataContext as TopologyConfigPageViewModel;
            // A reset only matters once the view model has been initialized.
            if (m_dataContext!=null && m_dataContext.IsInitialized)
            {
                // Reset only when the files are swapped. For example, if the previous call had
                // reference A and target B, a new call with reference B and target A resets.
                // Calling again with A and B, or with a different pair, does not. The check that
                // the files differ stops a reset when both sides are the same file.
                if (m_referenceAcdbFile != m_targetAcdbFile && m_referenceAcdbFile == targetFile
                    && m_targetAcdbFile == referenceFile)
                {
                    Reset();
                }
            }

            // The files are always stored, and are used the next time the page is entered.
            m_referenceAcdbFile = referenceFile;
            m_targetAcdbFile = targetFile;
        }

        /// <summary>
        /// The event handler for the enter event of the wizard
        /// </summary>
        /// <param name="sender">wizard page</param>
        /// <param name="e">event arguments</param>
        private void NavigationWizardPage_OnEnter(object sender, EventArgs e)
        {
            var m_dataContext = this.DataContext as TopologyConfigPageViewModel;
            if (m_dataContext != null)
            {
                // The files used here come from the latest Initialize, so Initialize must run
                // before the page is entered.
                m_dataContext.InitializeViewModel(m_referenceAcdbFile, m_targetAcdbFile);
            }
        }

        /// <summary>
        /// Reset the page
        /// </summary>
        internal void Reset()
        {
            var m_dataContext = this.DataContext as TopologyConfigPageViewModel;
            if (m_dataContext != null)
            {
                m_dataContext.Reset();            
            }
        }
    }
}
