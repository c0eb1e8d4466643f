using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace QACT_v3.MetaInfoDesigner
{
    /// <summary>
    /// Asks for the key of a new meta info entry and its payload: either a number of zero bytes
    /// (bytesToAdd) or the content of a binary file (InfoFromBinary). OK validates the key against
    /// the keys already present.
    /// </summary>
    public partial class AddMetaInfoForm : Form
    {
        private List<string> m_keysPresent;

        /// <summary> The validated key, "0x" plus 8 hex digits like the keys of the designer </summary>
        public string addedKey;

        /// <summary> Number of bytes to add when the payload is entered by hand </summary>
        public string bytesToAdd;

        /// <summary> Content of the chosen binary file; null when the payload is entered by hand </summary>
        public byte[] InfoFromBinary;

        public AddMetaInfoForm(List<string> keysPresent)
        {
            m_keysPresent = keysPresent;
            InitializeComponent();
            UpdatePayloadControls();
        }

        private void UpdatePayloadControls()
        {
            bytesTextBox.Enabled = bytesRadioButton.Checked;
            fileTextBox.Enabled = binaryRadioButton.Checked;
            browseButton.Enabled = binaryRadioButton.Checked;
        }

        private void PayloadRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            UpdatePayloadControls();
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog fileDialog = new OpenFileDialog())
            {
                fileDialog.Filter = "Binary files (*.bin)|*.bin|All files (*.*)|*.*";
                if (fileDialog.ShowDialog() == DialogResult.OK)
                {
                    fileTextBox.Text = fileDialog.FileName;
                }
            }
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            //Valid key
            UInt32 key;
            try
            {
                key = ConverterUtils.ConvertIDStrToUInt32(keyTextBox.Text.Trim());
            }
            catch (Exception)
            {
                MessageBox.Show("The key must be a valid 4-byte number, in hex starting with '0x' or in decimal.", "Invalid Key!!!");
                keyTextBox.Focus();
                return;
            }
            string keyStr = ConverterUtils.ConvertIDUInt32ToStr(key);
            if (m_keysPresent != null && m_keysPresent.Exists(item => string.Equals(item, keyStr, StringComparison.OrdinalIgnoreCase)))
            {
                MessageBox.Show("This key has been already defined. Please use another one.", "Invalid Key!!!");
                keyTextBox.Focus();
                return;
            }

            //Valid payload
            byte[] infoFromBinary = null;
            if (bytesRadioButton.Checked)
            {
                int length;
                try
                {
                    length = ConverterUtils.ConvertStringToI32(bytesTextBox.Text);
                }
                catch (Exception)
                {
                    length = 0;
                }
                if (length <= 0)
                {
                    MessageBox.Show("The number of bytes must be a positive number.", "Invalid Number of Bytes!!!");
                    bytesTextBox.Focus();
                    return;
                }
            }
            else
            {
                try
                {
                    infoFromBinary = File.ReadAllBytes(fileTextBox.Text);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Unable to read the binary file.\r\n" + ex.Message, "Invalid Binary File!!!");
                    fileTextBox.Focus();
                    return;
                }
                if (infoFromBinary.Length == 0)
                {
                    MessageBox.Show("The binary file is empty.", "Invalid Binary File!!!");
                    fileTextBox.Focus();
                    return;
                }
            }

            addedKey = keyStr;
            bytesToAdd = bytesTextBox.Text;
            InfoFromBinary = infoFromBinary;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
