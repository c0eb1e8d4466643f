/*
 * Holds the conversion type chosen on this wizard page, ACDB or SWP, picked with two radio
 * buttons. The constructor sets the default, the checked-change handler keeps it in step with the
 * buttons, and ValidatePageInfo reads it.
 */
using System;
using System.Windows.Forms;
using ConversionWizardController;
using QACT_v3.ImageFileWizard;

namespace QACT.ConversionWizard
{
    public partial class SelectConversionType : WizardPage
    {
        private ConversionType_CW m_convType;

        public ConversionType_CW ConvType
        {
            get { return m_convType; }
            set { m_convType = value; }
        }

        public SelectConversionType()
        {
            InitializeComponent();
            m_pageType = PageType.SEL_CONVERSION_TYPE;
            // ACDB matches the button the designer checks at start; the handler runs only on a
            // change, so without this default the value would not match the screen.
            m_convType = ConversionType_CW.ACDB;
        }

        public override bool ValidatePageInfo(ref string error)
        {
            // Any set value other than NONE passes, so validation fails only when ConvType is
            // assigned NONE from outside.
            if (m_convType != ConversionType_CW.NONE)
            {
                return true;
            }
            else
            {
                error = "Please select conversion type.";
                return false;
            }
        }

        /// <summary>
        /// Only the ACDB button's CheckedChanged is wired, but checking SWP unchecks ACDB in the
        /// same container, so the event fires for both choices.
        /// </summary>
        private void m_radioButtonCheckChanged(object sender, EventArgs e)
        {
            if (sender is RadioButton)
            {
                RadioButton currentButton = (RadioButton)sender;
                // Reads the buttons' states rather than the sender, so either event source gives
                // the same result.
                if (m_radioButtonACDBConversion.Checked)
                {
                    m_convType = ConversionType_CW.ACDB;
                }
                else if (m_radioButtonPLConversion.Checked)
                {
                    m_convType = ConversionType_CW.SWP;
                }
            }
        }

    }
}
