using System.Windows.Forms;

namespace QACT_v3.ADIEViews
{
    /// <summary>
    /// Asks which codec definition to show when no codec plugin supports the codecs found on the
    /// target exactly. The caller fills adieSelectionListBox and reads the selected index after
    /// OK.
    /// </summary>
    internal class ADIESelection : Form
    {
        internal ListBox adieSelectionListBox;
        private Button m_okButton;
        private Button m_cancelButton;

        public ADIESelection()
        {
            Text = "Select Codec";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new System.Drawing.Size(320, 220);

            adieSelectionListBox = new ListBox();
            adieSelectionListBox.SetBounds(10, 10, 300, 160);
            adieSelectionListBox.DoubleClick += (s, e) => { if (adieSelectionListBox.SelectedIndex >= 0) { DialogResult = DialogResult.OK; } };

            m_okButton = new Button();
            m_okButton.Text = "OK";
            m_okButton.DialogResult = DialogResult.OK;
            m_okButton.SetBounds(154, 182, 75, 25);

            m_cancelButton = new Button();
            m_cancelButton.Text = "Cancel";
            m_cancelButton.DialogResult = DialogResult.Cancel;
            m_cancelButton.SetBounds(235, 182, 75, 25);

            Controls.Add(adieSelectionListBox);
            Controls.Add(m_okButton);
            Controls.Add(m_cancelButton);
            AcceptButton = m_okButton;
            CancelButton = m_cancelButton;
        }
    }
}
