/*
 * Modal dialog for picking a tick count. The caller passes an allowed range and the current count,
 * and the user types digits. Enter in the box or the Ok button runs ValidateData, which accepts
 * the text only if it parses as an unsigned number inside the range. On success NO_OF_TICKS holds
 * the value and the form closes with DialogResult.OK; Cancel or Escape closes it with
 * DialogResult.Cancel.
 */
using System;
using System.Windows.Forms;

namespace GraphControl
{
    public partial class NoOfTicksDlg : Form
    {
        int m_intVal;
        int m_intMinRangeVal;
        int m_intMaxRangeVal;

        /// <summary>
        /// Stays 0 until ValidateData succeeds, so read it only after the dialog has returned
        /// DialogResult.OK.
        /// </summary>
        public int NO_OF_TICKS
        {
            get
            {
                return m_intVal;
            }
        }

        public NoOfTicksDlg(int intMinRangeVal, int intMaxRangeVal, int curTick)
        {
            m_intMinRangeVal = intMinRangeVal;
            m_intMaxRangeVal = intMaxRangeVal;
            // InitializeComponent creates txtNoOfTicks, so it must run before the current count is
            // written into the box.
            this.InitializeComponent();
            this.txtNoOfTicks.Text = curTick.ToString();
        }

        private void txtNoOfTicks_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox tb = (TextBox)sender;

            // Only backspace (8), Enter (13) and digits get through; every other key is swallowed
            // by setting Handled, so a minus sign cannot be typed.
            if (e.KeyChar == 8 || e.KeyChar == 13 || (e.KeyChar >= '0' && e.KeyChar <= '9'))
            {
                if (e.KeyChar == 13)
                {
                    if (tb.Text == "")
                    {
                        MessageBox.Show("Please provide a valid positive integer value", "No Of Ticks");
                        return;
                    }
                    else
                    {
                        try
                        {
                            // Text made only of digits still fails here when it is too large for
                            // int, e.g. "99999999999".
                            int.Parse(tb.Text);
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Please provide a valid positive integer value", "No Of Ticks");
                            tb.SelectAll();
                            return;
                        }
                        // The range check is left to ValidateData, which runs through the Ok
                        // handler.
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
            uint uTmp = 0;
            try
            {
                uTmp = uint.Parse(this.txtNoOfTicks.Text);
            }
            catch (Exception)
            {
                MessageBox.Show(this, "Please provide a valid positive integer value", "No Of Ticks");
                this.txtNoOfTicks.Focus();
                this.txtNoOfTicks.SelectAll();
                return false;
            }

            // The uint and int operands are both widened to long, so a negative minimum still
            // compares correctly. For example, with range 2..50 the text "1" shows "Value from 2
            // to 50 only" in the red label instead of a message box.
            if ((uTmp < m_intMinRangeVal) || (uTmp > m_intMaxRangeVal))
            {
                lblError.Text = string.Format("Value from {0} to {1} only", m_intMinRangeVal, m_intMaxRangeVal);
                lblError.Visible = true;
                this.txtNoOfTicks.Focus();
                this.txtNoOfTicks.SelectAll();
                return false;
            }

            // The cast cannot overflow, because uTmp has just been checked to be no larger than an
            // int maximum.
            m_intVal = (int)uTmp;
            return true;
        }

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
    }
}
