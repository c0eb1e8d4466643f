/*
 * Wizard page that asks a yes/no question. Its header, question and validation text are write-only
 * setters, and the user's choice is read back through ShouldProceedForUpdate.
 */
namespace obviro.mm.avt.DataUpdateWizard.Views.NavigationPages
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using obviro.mm.avt.GenericControls.Wizard;    

    public partial class ConfirmationPage : NavigationWizardPage
    {
        #region Constructors ...
        public ConfirmationPage()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Public Methods ... 
        /// <summary>
        /// Returns null if neither button is checked. If both are checked, the no button is checked
        /// last and gives false.
        /// </summary>
        internal void ShouldProceedForUpdate(out bool? proceedForUpdate)
        {
            proceedForUpdate = null;
            if (yesButton.IsChecked == true)
                proceedForUpdate = true;
            if (noButton.IsChecked == true)
                proceedForUpdate = false;
        }

        #endregion

        #region Public Properties ...
        public FlowDocument ValidationText
        {
            set { resultsSummaryRichTextBox.Document = value; }
        }
        
        public string HeaderText
        {
            set{ m_headerText.Text = value;}
        }
        
        public string QuestionText
        {
            set{m_questionText.Text = value;}
        }
        #endregion
    }
}
