/*
 * Shows a warning text in a rich text box, with an OK button that only closes the form and a
 * checkbox whose every change is forwarded with its new checked state to subscribers of
 * RaiseDontShowWarningMessage. Subscribers are kept in one delegate field that the custom event
 * accessors update without a lock.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QACT_v3.DeviceDesigners
{
    public partial class WarningForm_DeviceLimit : Form
    {
        /// <summary>
        /// Combined invocation list behind the event; it is null while nobody subscribes, which is
        /// why the checkbox handler tests it before calling.
        /// </summary>
        RaiseDontShowWarningMessageDelegate dontShowMsgDel;
        public WarningForm_DeviceLimit()
        {
            InitializeComponent();
        }

        public WarningForm_DeviceLimit(string text)
        {
            InitializeComponent();
            m_dataTextBox.Text = text;
        }

        private void OK_btn_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void m_dontShowCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (dontShowMsgDel != null)
            {
                dontShowMsgDel(m_dontShowCheckBox.Checked);
            }
        }

        public event RaiseDontShowWarningMessageDelegate RaiseDontShowWarningMessage
        {
            add
            {
                // Compare-and-swap loop: combine onto a snapshot and store only if the field still
                // holds that snapshot; if another thread changed it meanwhile, retry from the
                // newer value so no subscription is lost.
                RaiseDontShowWarningMessageDelegate t = dontShowMsgDel;
                RaiseDontShowWarningMessageDelegate temp;
                do
                {
                    temp = t;
                    RaiseDontShowWarningMessageDelegate value2 = (RaiseDontShowWarningMessageDelegate)Delegate.Combine(temp, value);
                    t = System.Threading.Interlocked.CompareExchange<RaiseDontShowWarningMessageDelegate>(ref dontShowMsgDel, value2, temp);
                } while ((object)t != (object)temp);
            }
            remove
            {
                // Same retry loop as add; Delegate.Remove yields null once the last handler is
                // gone.
                RaiseDontShowWarningMessageDelegate t = dontShowMsgDel;
                RaiseDontShowWarningMessageDelegate temp;
                do
                {
                    temp = t;
                    RaiseDontShowWarningMessageDelegate value2 = (RaiseDontShowWarningMessageDelegate)Delegate.Remove(temp, value);
                    t = System.Threading.Interlocked.CompareExchange<RaiseDontShowWarningMessageDelegate>(ref dontShowMsgDel, value2, temp);
                } while ((object)t != (object)temp);
            }
        }
    }
}
