using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace QACT_v3.OpenDspDesigners
{
    /// <summary>
    /// Module sequence designer: shows the topology sequence XML for editing (attach or detach of
    /// modules) and, on OK, hands back the edited sequence as XML.
    /// </summary>
    public class AudioSequenceDesigner1 : Form
    {
        private readonly TextBox m_sequenceTextBox;
        private XmlNode m_sequenceXml;

        /// <summary>
        /// topologySequence is the current sequence; only its text is edited, so Cancel leaves it as
        /// it was. isProcIdSupported is taken as the caller passes it; the text editor does not use it.
        /// </summary>
        public AudioSequenceDesigner1(XmlNode topologySequence, bool isProcIdSupported)
        {
            m_sequenceXml = topologySequence;

            Text = "Sequence Designer";
            Size = new Size(800, 600);
            StartPosition = FormStartPosition.CenterParent;

            m_sequenceTextBox = new TextBox();
            m_sequenceTextBox.Multiline = true;
            m_sequenceTextBox.ScrollBars = ScrollBars.Both;
            m_sequenceTextBox.WordWrap = false;
            m_sequenceTextBox.Font = new Font(FontFamily.GenericMonospace, 9f);
            m_sequenceTextBox.Dock = DockStyle.Fill;
            m_sequenceTextBox.Text = FormatXml(topologySequence);

            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.Click += new EventHandler(okButton_Click);
            Button cancelButton = new Button();
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;

            FlowLayoutPanel buttonPanel = new FlowLayoutPanel();
            buttonPanel.FlowDirection = FlowDirection.RightToLeft;
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.Height = 36;
            buttonPanel.Controls.Add(cancelButton);
            buttonPanel.Controls.Add(okButton);

            Controls.Add(m_sequenceTextBox);
            Controls.Add(buttonPanel);
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>
        /// The sequence as edited, read after ShowDialog returned OK.
        /// </summary>
        public XmlNode AVCSSeqTopXmlInfo
        {
            get { return m_sequenceXml; }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.LoadXml(m_sequenceTextBox.Text);
            }
            catch (XmlException ex)
            {
                MessageBox.Show("The sequence is not valid XML: " + ex.Message, "Sequence Designer",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            m_sequenceXml = doc.DocumentElement;
            DialogResult = DialogResult.OK;
            Close();
        }

        private static string FormatXml(XmlNode node)
        {
            if (node == null)
                return string.Empty;
            using (StringWriter sw = new StringWriter())
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.OmitXmlDeclaration = true;
                settings.ConformanceLevel = ConformanceLevel.Fragment;
                using (XmlWriter writer = XmlWriter.Create(sw, settings))
                {
                    node.WriteTo(writer);
                }
                return sw.ToString();
            }
        }
    }
}
