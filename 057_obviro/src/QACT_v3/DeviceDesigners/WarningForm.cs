/*
 * Shows a confirmation dialog whose red short text and two button captions come from the
 * constructor, centred on screen; the accept button returns OK and the designer-wired cancel
 * button returns Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QACT_v3.DeviceDesigners
{
    public partial class WarningForm : Form
    {
        string description = "";
        public WarningForm(string ShortDesc, string LongDesc, string AcceptButtonText, string CancelButtonText)
        {
            InitializeComponent();

            lb_ShortText.Text = ShortDesc;
            lb_ShortText.ForeColor = Color.Red;

            description = LongDesc;

            bt_AcceptButton.Text = AcceptButtonText;
            bt_CancelButton.Text = CancelButtonText;

            this.StartPosition = FormStartPosition.CenterScreen;
            this.Refresh();
        }

        private void bt_AcceptButton_Click(object sender, EventArgs e)
        {
            // Setting DialogResult before Close is what makes ShowDialog return OK to the caller.
            this.DialogResult = DialogResult.OK;
            Close();
        }

    }
}
