/*
 * Shows the conversion summary text in a read-only rich text box on the wizard's summary page.
 */
using System;
using System.Windows.Forms;
using QACT_v3.ImageFileWizard;

namespace QACT.ConversionWizard
{
    public partial class Summary : WizardPage
    {
        public Summary()
        {
            InitializeComponent();
            m_pageType = PageType.SUMMARY;
        }


        public void UpdateSummary(bool isConversionSuccess, string summary, QACT.QACTView.QACT_VERSION acdbVersion)
        {
            // Text that already starts with an RTF header is loaded as RTF unchanged.
            if (summary.StartsWith("{\\rtf"))
            {
                m_richTextBoxSummary.Rtf = summary;
            }
            else
            {
                if (acdbVersion == QACT.QACTView.QACT_VERSION.QACT_V3)
                {
                    // For V3 the plain summary is wrapped in a minimal RTF header, e.g. "Done"
                    // becomes "{\rtf1\ansi Done}", so RTF control words in it are rendered; other
                    // versions show it as plain text.
                    string str = "{\\rtf1\\ansi ";
                    str += summary;
                    str += "}";
                    m_richTextBoxSummary.Rtf = str;
                }
                else
                {
                    m_richTextBoxSummary.Text = summary;
                }
            }
            
        }
    }
}
