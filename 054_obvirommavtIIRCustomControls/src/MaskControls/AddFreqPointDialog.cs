/*
 * Modal form that returns one validated integer frequency and limit. OK runs ValidateData and
 * closes with DialogResult.OK only when both boxes parse; otherwise it shows a message, selects
 * the faulty box and stays open. Cancel closes and leaves the stored values unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace obviro.mm.avt.IIRCustomControls.MaskControls
{
    /// <summary>
    /// Asks for one mask point: a frequency from 0 to the frequency cap and a limit in dB. Both
    /// start from the values passed in, so a rejected point can be corrected.
    /// </summary>
    public class AddFreqPointDialog : Form
    {
        private int m_intFrequency;
        private int m_intLimit;
        /// <summary>
        /// This is an inclusive upper bound for the frequency.
        /// </summary>
        private int m_intMaxFrequency;

        private Label m_lblFrequency;
        private TextBox m_txtFrequency;
        private Label m_lblLimit;
        private TextBox m_txtLimit;
        private Button m_btnOK;
        private Button m_btnCancel;

        public int Frequency
        {
            get { return m_intFrequency; }
        }

        public int Limit
        {
            get { return m_intLimit; }
        }

        public AddFreqPointDialog(int frequency, int limit, int maxFrequency)
        {
            m_intFrequency = frequency;
            m_intLimit = limit;
            m_intMaxFrequency = maxFrequency;
            InitializeComponent();
            m_txtFrequency.Text = frequency.ToString();
            m_txtLimit.Text = limit.ToString();
        }

        /// <summary>
        /// Both boxes are parsed before either value is stored, so a failure keeps the old point.
        /// </summary>
        private bool ValidateData()
        {
            int freq;
            int limit;
            // For example, with a cap of 24000, "24001", "-5" and "abc" are all rejected, while
            // "0" and "24000" are accepted.
            if (!int.TryParse(m_txtFrequency.Text, out freq) || freq < 0 || freq > m_intMaxFrequency)
            {
                MessageBox.Show(this, string.Format("Please provide a frequency from 0 to {0}", m_intMaxFrequency), "Add Point");
                m_txtFrequency.Focus();
                m_txtFrequency.SelectAll();
                return false;
            }
            // The limit may be any int, negative ones included.
            if (!int.TryParse(m_txtLimit.Text, out limit))
            {
                MessageBox.Show(this, "Please provide a valid integer limit", "Add Point");
                m_txtLimit.Focus();
                m_txtLimit.SelectAll();
                return false;
            }
            m_intFrequency = freq;
            m_intLimit = limit;
            return true;
        }

        private void m_btnOK_Click(object sender, EventArgs e)
        {
            if (!ValidateData())
                return;
            // The DialogResult is set before Close so that ShowDialog returns OK to the caller.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Because OK is the AcceptButton, Enter runs the same validation as a click, and Escape
        /// triggers Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_lblFrequency = new Label();
            this.m_txtFrequency = new TextBox();
            this.m_lblLimit = new Label();
            this.m_txtLimit = new TextBox();
            this.m_btnOK = new Button();
            this.m_btnCancel = new Button();
            this.SuspendLayout();

            this.m_lblFrequency.AutoSize = true;
            this.m_lblFrequency.Location = new Point(12, 15);
            this.m_lblFrequency.Text = "Frequency (Hz)";
            this.m_txtFrequency.Location = new Point(100, 12);
            this.m_txtFrequency.Size = new Size(100, 20);
            this.m_txtFrequency.TabIndex = 0;

            this.m_lblLimit.AutoSize = true;
            this.m_lblLimit.Location = new Point(12, 45);
            this.m_lblLimit.Text = "Limit (dB)";
            this.m_txtLimit.Location = new Point(100, 42);
            this.m_txtLimit.Size = new Size(100, 20);
            this.m_txtLimit.TabIndex = 1;

            this.m_btnOK.Location = new Point(44, 76);
            this.m_btnOK.Size = new Size(75, 23);
            this.m_btnOK.TabIndex = 2;
            this.m_btnOK.Text = "Ok";
            this.m_btnOK.Click += new EventHandler(this.m_btnOK_Click);

            this.m_btnCancel.DialogResult = DialogResult.Cancel;
            this.m_btnCancel.Location = new Point(125, 76);
            this.m_btnCancel.Size = new Size(75, 23);
            this.m_btnCancel.TabIndex = 3;
            this.m_btnCancel.Text = "Cancel";
            this.m_btnCancel.Click += new EventHandler(this.m_btnCancel_Click);

            this.AcceptButton = this.m_btnOK;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new Size(214, 111);
            this.Controls.AddRange(new Control[] { m_lblFrequency, m_txtFrequency, m_lblLimit, m_txtLimit, m_btnOK, m_btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddFreqPointDialog";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Add Point";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
