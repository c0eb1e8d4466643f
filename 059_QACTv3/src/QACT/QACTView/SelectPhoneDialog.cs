/*
 * A modal list of phone descriptions. OK, Enter or a double-click on an entry closes it with OK,
 * and the caller then reads GetSelectedPhoneIndex.
 */
using System.Windows.Forms;

namespace QACT.QACTView
{
    /// <summary>
    /// Asks which of several connected phones to reconnect to.
    /// </summary>
    internal class SelectPhoneDialog : Form
    {
        private ListBox m_phonesListBox;
        private Button m_okButton;
        private Button m_cancelButton;

        /// <summary>
        /// Lists the first numPhones entries of phonesInfo, the first one selected.
        /// </summary>
        public SelectPhoneDialog(int numPhones, string[] phonesInfo)
        {
            Text = "Select Phone";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new System.Drawing.Size(360, 220);

            m_phonesListBox = new ListBox();
            m_phonesListBox.SetBounds(10, 10, 340, 160);
            // A double-click on empty space leaves SelectedIndex at -1 and does nothing. Setting
            // DialogResult closes the modal form.
            m_phonesListBox.DoubleClick += (s, e) => { if (m_phonesListBox.SelectedIndex >= 0) { DialogResult = DialogResult.OK; } };

            m_okButton = new Button();
            m_okButton.Text = "OK";
            m_okButton.DialogResult = DialogResult.OK;
            m_okButton.SetBounds(194, 182, 75, 25);

            m_cancelButton = new Button();
            m_cancelButton.Text = "Cancel";
            m_cancelButton.DialogResult = DialogResult.Cancel;
            m_cancelButton.SetBounds(275, 182, 75, 25);

            Controls.Add(m_phonesListBox);
            Controls.Add(m_okButton);
            Controls.Add(m_cancelButton);
            AcceptButton = m_okButton;
            CancelButton = m_cancelButton;

            if (phonesInfo != null)
            {
                // Lists at most the smaller of numPhones and the array length. For example,
                // numPhones 3 with two strings lists 2 entries; a numPhones of 0 or below lists
                // none.
                for (int i = 0; i < numPhones && i < phonesInfo.Length; i++)
                {
                    m_phonesListBox.Items.Add(phonesInfo[i]);
                }
            }
            if (m_phonesListBox.Items.Count > 0)
            {
                // Preselecting the first entry lets OK return index 0 without a click.
                m_phonesListBox.SelectedIndex = 0;
            }
            // With no entries, OK is disabled and the index would be -1.
            m_okButton.Enabled = m_phonesListBox.Items.Count > 0;
        }

        /// <summary>
        /// Index of the chosen phone in the list the dialog was given.
        /// </summary>
        public int GetSelectedPhoneIndex()
        {
            // Entries are added in order from index 0, so this index matches phonesInfo. It is -1
            // when nothing is selected.
            return m_phonesListBox.SelectedIndex;
        }
    }
}
