/*
 * Window that shows a summary FlowDocument supplied by its caller.
 */
namespace obviro.mm.avt.DataUpdateWizard.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;

    /// <summary>
    /// Interaction logic for SummaryWindow.xaml
    /// </summary>
    public partial class SummaryWindow : Window
    {
        #region Constructors ...

        public SummaryWindow()
        {
            InitializeComponent();
        }

        #endregion

        #region public Methods ...

        /// <summary>
        /// Replaces the whole document that the rich text box displays.
        /// </summary>
        public void SetSummary(FlowDocument text)
        {
            resultsSummaryRichTextBox.Document = text;
        }

        #endregion
    }
}
