/*
 * Builds one band's editor in code and tags each input child with the zero-based band index. Every
 * child's change event is re-raised as one of this control's DataChanged events, with the child as
 * sender. Setters clamp gain, pre-gain and Q into their spin box ranges, because NumericUpDown
 * throws on a Value outside Minimum..Maximum. Getters read the controls directly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace obviro.mm.avt.IIRCustomControls.ParametricEQ
{
    /// <summary>
    /// The sender is the edited child control, whose Tag holds the band index.
    /// </summary>
    public delegate void DataChanged(object sender, EventArgs e);

    /// <summary>
    /// One band row of the parametric equalizer: enable box, filter type, cutoff or centre
    /// frequency, gain, pre-gain and Q factor. Each child control carries the band index in its
    /// Tag and raises its own event, which TextDataCtl handles.
    /// </summary>
    public class TextUserCtl : UserControl
    {
        private CheckBox m_chkEnable;
        private ComboBox m_cmbType;
        private Label m_lblFrequency;
        private TextBox m_txtFrequency;
        private Label m_lblGain;
        private NumericUpDown m_nudGain;
        private Label m_lblPreGain;
        private NumericUpDown m_nudPreGain;
        private Label m_lblQFactor;
        private NumericUpDown m_nudQFactor;

        public event DataChanged FrequncyChanged;
        public event DataChanged GainChanged;
        public event DataChanged PreGainChanged;
        public event DataChanged TypeChanged;
        public event DataChanged QFactorChanged;
        public event DataChanged EnableChanged;

        /// <summary>
        /// The frequency is committed (and FrequncyChanged raised) on Enter or when the box loses
        /// focus, not on every keystroke.
        /// </summary>
        public TextUserCtl(int index, List<string> filterTypes, bool qccConfigure)
        {
            InitializeComponent(index);
            if (filterTypes != null)
            {
                foreach (string filterType in filterTypes)
                    m_cmbType.Items.Add(filterType);
            }
            // With no filter types, nothing is selected, and Type then reads -1.
            if (m_cmbType.Items.Count > 0)
                m_cmbType.SelectedIndex = 0;
            // The initial values are set before the handlers are attached, so construction raises
            // none of this control's events.
            m_nudQFactor.Value = qccConfigure ? 0.25M : 0M;

            // These controls raise their change events on programmatic changes too, so setting
            // Gain, Type or the enable state later re-raises the matching event.
            m_chkEnable.CheckedChanged += delegate(object sender, EventArgs e) { if (EnableChanged != null) EnableChanged(sender, e); };
            m_cmbType.SelectedIndexChanged += delegate(object sender, EventArgs e) { if (TypeChanged != null) TypeChanged(sender, e); };
            m_nudGain.ValueChanged += delegate(object sender, EventArgs e) { if (GainChanged != null) GainChanged(sender, e); };
            m_nudPreGain.ValueChanged += delegate(object sender, EventArgs e) { if (PreGainChanged != null) PreGainChanged(sender, e); };
            m_nudQFactor.ValueChanged += delegate(object sender, EventArgs e) { if (QFactorChanged != null) QFactorChanged(sender, e); };
            m_txtFrequency.Leave += delegate(object sender, EventArgs e) { RaiseFrequencyChanged(); };
            m_txtFrequency.KeyDown += delegate(object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Enter)
                    RaiseFrequencyChanged();
            };
            m_txtFrequency.KeyPress += delegate(object sender, KeyPressEventArgs e)
            {
                // Only digits and Backspace can be typed, so the box never takes a sign or a
                // decimal point from the keyboard.
                if (!char.IsDigit(e.KeyChar) && e.KeyChar != (char)Keys.Back)
                    e.Handled = true;
            };
        }

        #region Properties

        public long Frequency
        {
            get { return GetFreq(); }
            set { m_txtFrequency.Text = value.ToString(); }
        }

        public double Gain
        {
            get { return GetGain(); }
            // For example, setting 45 stores 30 and setting -31.7 stores -30.
            set { m_nudGain.Value = Clamp((decimal)value, m_nudGain); }
        }

        public int Pre_Gain
        {
            get { return GetPreGain(); }
            set { m_nudPreGain.Value = Clamp(value, m_nudPreGain); }
        }

        public float QFactor
        {
            get { return GetQFactor(); }
            set { m_nudQFactor.Value = Clamp((decimal)value, m_nudQFactor); }
        }

        /// <summary>
        /// Index into the filter type list; an index outside it is ignored.
        /// </summary>
        public int Type
        {
            get { return GetTypeIndex(); }
            set
            {
                // Assigning a valid index raises TypeChanged through SelectedIndexChanged when the
                // selection actually moves.
                if (value >= 0 && value < m_cmbType.Items.Count)
                    m_cmbType.SelectedIndex = value;
            }
        }

        public string FrequencyLabel
        {
            get { return m_lblFrequency.Text; }
            set { m_lblFrequency.Text = value; }
        }

        #endregion

        #region Methods

        public int GetFreq()
        {
            int freq;
            // Empty text, non-numeric text or a number beyond the int range all read as 0.
            return int.TryParse(m_txtFrequency.Text, out freq) ? freq : 0;
        }

        public double GetGain()
        {
            return (double)m_nudGain.Value;
        }

        public int GetPreGain()
        {
            return (int)m_nudPreGain.Value;
        }

        public float GetQFactor()
        {
            return (float)m_nudQFactor.Value;
        }

        public int GetTypeIndex()
        {
            // Returns -1 when no item is selected.
            return m_cmbType.SelectedIndex;
        }

        public bool isEnableChecked()
        {
            return m_chkEnable.Checked;
        }

        public void CheckStatus(bool enable)
        {
            m_chkEnable.Checked = enable;
        }

        /// <summary>
        /// Enables or greys out the band's values, leaving the enable box itself usable.
        /// </summary>
        public void EnabledItems(bool enable)
        {
            m_cmbType.Enabled = enable;
            m_txtFrequency.Enabled = enable;
            m_nudGain.Enabled = enable;
            m_nudPreGain.Enabled = enable;
            m_nudQFactor.Enabled = enable;
        }

        /// <summary>
        /// A hidden box still keeps its Checked state, which isEnableChecked keeps reporting.
        /// </summary>
        public void HideCheckBox()
        {
            m_chkEnable.Visible = false;
        }

        /// <summary>
        /// Neither this nor the Frequency setter raises FrequncyChanged, which fires only on Enter
        /// or Leave.
        /// </summary>
        public void SetFrequncyValue(uint value)
        {
            m_txtFrequency.Text = value.ToString();
        }

        /// <summary>
        /// The text box is the sender so the handler can read the band index from its Tag; pressing
        /// Enter and then leaving the box raises the event twice.
        /// </summary>
        private void RaiseFrequencyChanged()
        {
            if (FrequncyChanged != null)
                FrequncyChanged(m_txtFrequency, EventArgs.Empty);
        }

        private static decimal Clamp(decimal value, NumericUpDown box)
        {
            // For example, 42 clamps to 30 on the gain box and -3 clamps to 0 on the Q box.
            return Math.Max(box.Minimum, Math.Min(box.Maximum, value));
        }

        #endregion

        /// <summary>
        /// The check box shows the index plus one, so index 0 reads "Band 1", while each Tag holds
        /// the zero-based index; the labels get no Tag. Gain moves in 0.1 dB steps within ±30,
        /// pre-gain in whole steps within ±30, and Q in 0.01 steps within 0..20.
        /// </summary>
        private void InitializeComponent(int index)
        {
            m_chkEnable = new CheckBox();
            m_cmbType = new ComboBox();
            m_lblFrequency = new Label();
            m_txtFrequency = new TextBox();
            m_lblGain = new Label();
            m_nudGain = new NumericUpDown();
            m_lblPreGain = new Label();
            m_nudPreGain = new NumericUpDown();
            m_lblQFactor = new Label();
            m_nudQFactor = new NumericUpDown();
            this.SuspendLayout();

            m_chkEnable.Text = "Band " + (index + 1).ToString();
            m_chkEnable.Checked = true;
            m_chkEnable.Location = new Point(3, 3);
            m_chkEnable.Size = new Size(130, 20);
            m_chkEnable.Name = "m_chkEnable";

            m_cmbType.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cmbType.Location = new Point(3, 26);
            m_cmbType.Size = new Size(130, 21);
            m_cmbType.Name = "m_cmbType";

            m_lblFrequency.Text = "Cutoff Frequency";
            m_lblFrequency.Location = new Point(3, 52);
            m_lblFrequency.Size = new Size(130, 15);
            m_txtFrequency.Location = new Point(3, 68);
            m_txtFrequency.Size = new Size(130, 20);
            m_txtFrequency.Name = "m_txtFrequency";

            m_lblGain.Text = "Gain (dB)";
            m_lblGain.Location = new Point(3, 92);
            m_lblGain.Size = new Size(130, 15);
            m_nudGain.DecimalPlaces = 1;
            m_nudGain.Increment = 0.1M;
            m_nudGain.Minimum = -30M;
            m_nudGain.Maximum = 30M;
            m_nudGain.Location = new Point(3, 108);
            m_nudGain.Size = new Size(130, 20);
            m_nudGain.Name = "m_nudGain";

            m_lblPreGain.Text = "Pre Gain";
            m_lblPreGain.Location = new Point(3, 132);
            m_lblPreGain.Size = new Size(130, 15);
            m_nudPreGain.Minimum = -30M;
            m_nudPreGain.Maximum = 30M;
            m_nudPreGain.Location = new Point(3, 148);
            m_nudPreGain.Size = new Size(130, 20);
            m_nudPreGain.Name = "m_nudPreGain";

            m_lblQFactor.Text = "Q Factor";
            m_lblQFactor.Location = new Point(3, 172);
            m_lblQFactor.Size = new Size(130, 15);
            m_nudQFactor.DecimalPlaces = 2;
            m_nudQFactor.Increment = 0.01M;
            m_nudQFactor.Minimum = 0M;
            m_nudQFactor.Maximum = 20M;
            m_nudQFactor.Location = new Point(3, 188);
            m_nudQFactor.Size = new Size(130, 20);
            m_nudQFactor.Name = "m_nudQFactor";

            foreach (Control child in new Control[] { m_chkEnable, m_cmbType, m_txtFrequency, m_nudGain, m_nudPreGain, m_nudQFactor })
                child.Tag = index;

            this.Controls.AddRange(new Control[] { m_chkEnable, m_cmbType, m_lblFrequency, m_txtFrequency, m_lblGain, m_nudGain, m_lblPreGain, m_nudPreGain, m_lblQFactor, m_nudQFactor });
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Name = "TextUserCtl";
            this.Size = new Size(140, 214);
            this.ResumeLayout(false);
        }
    }
}
