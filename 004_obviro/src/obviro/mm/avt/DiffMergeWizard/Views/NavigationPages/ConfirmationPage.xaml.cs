/*
 * A confirmation wizard page whose text areas are filled through write-only properties and whose
 * yes and no radio buttons are read back as a three-state answer.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using obviro.mm.avt.GenericControls.Wizard;

namespace obviro.mm.avt.DiffMergeWizard.Views.NavigationPages
{
    /// <summary>
    /// Interaction logic for ConfirmationPage.xaml
    /// </summary>
    public partial class ConfirmationPage : NavigationWizardPage
    {
        #region Internal Methods

        
        /// <summary>
        /// Returns null when neither button is checked. No is tested after yes, so it wins if both
        /// report checked.
        /// </summary>
        internal void ShouldProceedForUpdate(out bool? proceedForUpdate)
        {
            proceedForUpdate = null;

            if(true == yesButton.IsChecked && null != yesButton.IsChecked)
            {
                proceedForUpdate = true;
            }

            if(true == noButton.IsChecked && null != noButton.IsChecked)
            {
                proceedForUpdate = false;
            }
        }

        #endregion
        #region Constructor

        public ConfirmationPage()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Write-only: each assignment replaces the box's whole document.
        /// </summary>
        public FlowDocument ValidationText
        {
            set
            {
                resultsSummaryRichTextBox.Document = value;
            }
        }

        public string HeaderText
        {
            set
            {
                m_headerText.Text = value;
            }
        }

        public string QuestionText
        {
            set
            {
                m_questionText.Text = value;
            }
        }

        #endregion
    }
}
