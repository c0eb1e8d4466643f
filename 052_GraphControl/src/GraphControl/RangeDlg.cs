/*
 * Modal dialog for choosing an axis range. The text boxes start with the caller's min and max.
 * Enter in the min box moves to the max box, and Enter in the max box or the Ok button runs
 * ValidateData. ValidateData stores both values only if each parses as a double and min is
 * strictly below max. When the caller allows auto range, the check box disables both boxes and
 * sets AutoRange through its CheckedChanged handler. The caller reads MIN_VAL, MAX_VAL and
 * AutoRange after the dialog closes.
 */
using System;
using System.Windows.Forms;

namespace GraphControl
{
    public partial class RangeDlg : Form
    {
        /// <summary>
        /// Seeded with the constructor arguments, so MIN_VAL and MAX_VAL return the original range
        /// when the dialog is cancelled or validation never succeeds.
        /// </summary>
        double m_dblMinVal;
        double m_dblMaxVal;
        /// <summary>
        /// Set by the check box handler; the constructor reaches it only indirectly, by changing
        /// Checked.
        /// </summary>
        bool m_autoRange;

        public double MIN_VAL
        {
            get
            {
                return m_dblMinVal;
            }
        }

        public double MAX_VAL
        {
            get
            {
                return m_dblMaxVal;
            }
        }

        public bool AutoRange
        {
            get
            {
                return m_autoRange;
            }
            set
            {
                m_autoRange = value;
            }
        }

        public RangeDlg(double min, double max, bool supportAutoRange, bool RangeHasBeenSet)
        {
            m_dblMinVal = min;
            m_dblMaxVal = max;

            this.InitializeComponent();
            this.txtMin.Text = min.ToString();
            this.txtMax.Text = max.ToString();

            // Setting Checked to true fires autoUpdataCheckBox_CheckedChanged, which disables the
            // boxes and sets m_autoRange. Setting it to false on a box that is already unchecked
            // fires nothing, so m_autoRange keeps its default false.
            if (supportAutoRange)
            {
                if (!RangeHasBeenSet)
                {
                    this.autoUpdataCheckBox.Checked = true;
                }
                else
                {
                    this.autoUpdataCheckBox.Checked = false;
                }
                this.autoUpdataCheckBox.Visible = true;
            }
            else
            {
                this.autoUpdataCheckBox.Visible = false;
            }
        }

        private void txt_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox tb = (TextBox)sender;

            // Allows '.', '-', backspace (8), Enter (13) and digits, and swallows every other key.
            // The filter does not check where characters go, so text such as "1-2" can be typed
            // and is caught only by double.Parse.
            if (e.KeyChar == '.' || e.KeyChar == '-' || e.KeyChar == 8 || e.KeyChar == 13 || (e.KeyChar >= '0' && e.KeyChar <= '9'))
            {
                if (e.KeyChar == 13)
                {
                    if (tb.Text == "")
                    {
                        MessageBox.Show("Please provide a valid integer value", "Set Range");
                        return;
                    }
                    else
                    {
                        try
                        {
                            // The parsed value is thrown away; this only checks the box before
                            // focus moves on or the dialog submits.
                            double.Parse(tb.Text);
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Please provide a valid double value", "Set Range");
                            return;
                        }
                        if (tb.Equals(this.txtMin))
                        {
                            this.txtMax.Focus();
                            this.txtMax.SelectAll();
                        }
                        // Enter in the max box submits the dialog, which runs the full
                        // ValidateData check on both boxes.
                        if (tb.Equals(this.txtMax))
                            m_btnOK_Click(m_btnOK, new System.EventArgs());
                    }
                }
            }
            else
            {
                e.Handled = true;
            }
        }

        private bool ValidateData()
        {
            double tmpMin = 0;
            double tmpMax = 0;
            try
            {
                tmpMin = double.Parse(this.txtMin.Text);
            }
            catch (Exception)
            {
                MessageBox.Show("Please provide a valid double value", "Set Range");
                this.txtMin.Focus();
                this.txtMin.SelectAll();
                return false;
            }

            try
            {
                tmpMax = double.Parse(this.txtMax.Text);
            }
            catch (Exception)
            {
                MessageBox.Show("Please provide a valid double value", "Set Range");
                this.txtMax.Focus();
                this.txtMax.SelectAll();
                return false;
            }

            // Equal bounds are rejected too, e.g. min 5 and max 5; on any ordering failure focus
            // goes to the max box.
            if (tmpMin >= tmpMax)
            {
                MessageBox.Show("The maximum value should be greater than the minimum value", "Set Range");
                this.txtMax.Focus();
                this.txtMax.SelectAll();
                return false;
            }

            // The fields change only after both parses and the ordering check pass, so a failed
            // attempt leaves the last accepted range intact.
            m_dblMinVal = tmpMin;
            m_dblMaxVal = tmpMax;
            return true;
        }

        /// <summary>
        /// ValidateData still parses the disabled boxes when auto range is checked, so OK closes
        /// the dialog only if their text forms a valid range.
        /// </summary>
        private void m_btnOK_Click(object sender, EventArgs e)
        {
            if (!ValidateData())
                return;

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void m_btnCacel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Keeps m_autoRange in step with the check box and locks the manual bounds while auto
        /// range is on.
        /// </summary>
        private void autoUpdataCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (this.autoUpdataCheckBox.Checked == true)
            {
                this.txtMin.Enabled = false;
                this.txtMax.Enabled = false;

                this.m_autoRange = true;

            }
            else
            {
                this.txtMin.Enabled = true;
                this.txtMax.Enabled = true;

                this.m_autoRange = false;
            }
        }
    }
}
