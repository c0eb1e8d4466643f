using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace QACT_v3.OpenDspDesigners
{
    /// <summary>
    /// Asks for the name and ID of a new parameter of the parameter designer. OK validates them
    /// against the parameters of the current list (INTERFACE nodes) and sets AllDataValid.
    /// </summary>
    public partial class AddParamDialog : Form
    {
        private XmlNode m_curParamXmlList; //INTERFACE nodes the new ID is checked against
        private bool m_allDataValid = false;
        private string m_paramName = "";
        private string m_paramID = "";

        public AddParamDialog(XmlNode curParamXmlList)
        {
            m_curParamXmlList = curParamXmlList;
            InitializeComponent();
        }

        /// <summary>
        /// Set only when OK passes validation. It stays false after Cancel.
        /// </summary>
        public bool AllDataValid
        {
            get { return m_allDataValid; }
        }

        /// <summary>
        /// Hands back the validated name and the ID in the "0x" plus 8 hex digits form.
        /// </summary>
        public void GetNewAddedParamInfo(ref string paramName, ref string paramID)
        {
            paramName = m_paramName;
            paramID = m_paramID;
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            //Valid parameter name
            string paramName = paramNameTextBox.Text;
            if (paramName == "")
            {
                MessageBox.Show("The parameter name cannot be empty.", "Invalid Parameter Name!!!");
                paramNameTextBox.Focus();
                return;
            }
            if (paramName.Length > 50)
            {
                MessageBox.Show("The parameter name is too long. The length should be less than 50.", "Invalid Parameter Name!!!");
                paramNameTextBox.Focus();
                return;
            }
            Regex r = new Regex("[^\\x30-\\x39\\x41-\\x5A\\x61-\\x7A\\x5F]");
            if (r.IsMatch(paramName))
            {
                MessageBox.Show("Some characters in the parameter name are invalid.\r\nParameter name should only contain characters in [0-9], [A-Z], [a-z] and '_'.", "Invalid Parameter Name!!!");
                paramNameTextBox.Focus();
                return;
            }

            //Valid parameter ID
            string paramID = paramIDTextBox.Text;
            if (paramID.Contains(" "))
            {
                MessageBox.Show("Parameter ID cannot contain a ' ' character.", "Invalid Parameter ID!!!");
                paramIDTextBox.Focus();
                return;
            }
            UInt32 id;
            bool parsed;
            if (paramID.StartsWith("0x") || paramID.StartsWith("0X"))
            {
                parsed = UInt32.TryParse(paramID.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out id);
            }
            else
            {
                parsed = UInt32.TryParse(paramID, NumberStyles.None, CultureInfo.InvariantCulture, out id);
            }
            if (!parsed)
            {
                MessageBox.Show("Parameter ID must be a valid 4-byte hex number starting with '0x'.", "Invalid Parameter ID!!!");
                paramIDTextBox.Focus();
                return;
            }
            paramID = ConverterUtils.ConvertIDUInt32ToStr(id);
            paramIDTextBox.Text = paramID;

            //Check if there is a parameter with the same ID
            if (m_curParamXmlList != null && m_curParamXmlList.SelectSingleNode("INTERFACE[@I_id='" + paramID + "']") != null)
            {
                MessageBox.Show("This parameter ID has been already defined. Please use another one.", "Invalid Parameter ID!!!");
                paramIDTextBox.Focus();
                return;
            }

            m_paramName = paramName;
            m_paramID = paramID;
            m_allDataValid = true;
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
