/*
 * Shows a progress form that starts the given BackgroundWorker with the BatchcopyHelper once the
 * form is shown, and reflects the worker's reports in a progress bar and a read-only text box.
 * Each report carries BatchCopyProgressEventArgs. Its status selects range setup, a value update,
 * completion text or cancellation. The dialog writes its aborting flag back into those args so the
 * worker can see a Cancel request. On completion the outcome is stored in IsSuccess and
 * ErrorString and the form is always closed. Control updates are marshalled to the UI thread
 * through Invoke when needed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using obviro.mm.avt.QACT.Controller;
using QACT_v3.BatchCopy;

namespace QACT_v3.QACTView
{
    public class WaitDialog : Form, IProgressDialog
    {

        /// <summary>
        /// Set only by the Cancel button and exposed through IsAborting, which progress reports
        /// copy into CancelProgress.
        /// </summary>
        bool m_IsAborting;
        /// <summary>
        /// Set by the Cancel button, the Abort button or a CANCELLED progress report.
        /// </summary>
        bool m_IsAborted;

        private BackgroundWorker m_bgWorker=null;
        BatchcopyHelper m_bchlpr;

        private IContainer components = null;
        private ProgressBar pbProgress;
        private RichTextBox rtbMessage;
        private Button btCancel;
        private Button btAbort;

        /// <summary>
        /// Starts true, and only the completion handler clears it.
        /// </summary>
        bool m_IsSuccess = true;
        string m_ErrorString = "";
        public bool IsSuccess
        {
            get { return m_IsSuccess; }
        }
        public string ErrorString
        {
            get { return m_ErrorString; }
        }

        public BackgroundWorker BackgroundWorker
        {
            get
            {
                return m_bgWorker;
            }
        }

        public bool IsAborted
        {
            get
            {
                return m_IsAborted;
            }
        }

        /// <summary>
        /// The worker must be non-null and is not started here. The progress handler is attached
        /// only if the worker reports progress, and Cancel is enabled only if it supports
        /// cancellation.
        /// </summary>
        public WaitDialog(BatchcopyHelper bchlpr, BackgroundWorker backGroundWorker)
        {
            InitializeComponent();

            m_IsAborting = false;
            m_IsAborted = false;

            m_bgWorker = backGroundWorker;
            m_bchlpr = bchlpr;

            if (m_bgWorker.WorkerReportsProgress)
            {
                m_bgWorker.ProgressChanged += new ProgressChangedEventHandler(m_bgWorker_ProgressChanged);
            }
            m_bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_bgWorker_RunWorkerCompleted);


            btCancel.Enabled = m_bgWorker.WorkerSupportsCancellation;
        }

        /// <summary>
        /// Error and Cancelled are checked before Result because reading Result throws when either
        /// is set. A successful QACTRESULT, or a result of any other type, leaves IsSuccess true.
        /// </summary>
        void m_bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                m_IsSuccess = false;
                m_ErrorString = e.Error.Message;
            }
            else if (e.Cancelled)
            {
                m_IsSuccess = false;
            }
            else if (e.Result is QACTRESULT)
            {
                QACTRESULT res = e.Result as QACTRESULT;
                if (res != null && res.Result == RESULT.FAILURE)
                {
                    // Shows the failure message and swaps Cancel for Abort, which share one
                    // position, before EndProgress closes the form.
                    this.SetText(res.Message);
                    btCancel.Visible = false;
                    btAbort.Visible = true;
                    m_IsSuccess = false;
                    m_ErrorString = res.Message;
                }
            }
            EndProgress();
        }

        /// <summary>
        /// The report's status decides the update. STARTED and IN_PROGRESS also hand the current
        /// aborting flag back to the worker through CancelProgress.
        /// </summary>
        private void m_bgWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            BackgroundWorker bgworker = sender as BackgroundWorker;
            BatchCopyProgressEventArgs evdata = e.UserState as BatchCopyProgressEventArgs;
            switch (evdata.status) {

                    case BatchCopyProgressEventArgs.PROGRESS_STATUS.PROGRESS_STAT_STARTED:
                    BeginProgress(evdata.ProgressMin, evdata.ProgressMax);
                    evdata.CancelProgress = IsAborting;
                    SetLabelText(evdata.ProgressText);
                    break;
                    case BatchCopyProgressEventArgs.PROGRESS_STATUS.PROGRESS_STAT_IN_PROGRESS:
                        // Values outside the bar's range are dropped so the Value setter cannot
                        // throw. For range 0..10, a report of 11 returns early and also skips the
                        // Refresh.
                        if (evdata.ProgressCurrent < pbProgress.Minimum
                                || evdata.ProgressCurrent > pbProgress.Maximum)
                            return;
                        SetProgress(evdata.ProgressCurrent);
                        evdata.CancelProgress = IsAborting;
                    break;
                    case BatchCopyProgressEventArgs.PROGRESS_STATUS.PROGRESS_STAT_COMPLETE:
                    SetLabelText(evdata.ProgressText);
                    break;
                case BatchCopyProgressEventArgs.PROGRESS_STATUS.PROGRESS_STAT_CANCELLED:
                    // A worker-reported cancel also requests cancellation and marks the dialog
                    // aborted.
                    bgworker.CancelAsync();
                    m_IsAborted = true;
                    SetLabelText(evdata.ProgressText);
                        break;             
            }

            this.Refresh();
        }

        /// <summary>
        /// The worker is not stopped here. The flag reaches it only through CancelProgress on its
        /// next STARTED or IN_PROGRESS report.
        /// </summary>
        private void btCancel_Click(object sender, EventArgs e)
        {
            m_IsAborting = true;
            m_IsAborted = true;
            SetLabelText("Cancelling the operation, Please wait...");
            btCancel.Enabled = false; // Retain disabled till thread gets cancelled


        }


        private void RefreshProgressLabel()
        {
            if (pbProgress.IsDisposed)
                return;

            // Percent is measured from Minimum. With range 0..200 and value 50, the result is (50
            // - 0) / 200 * 100 = 25.
            int percentValue = (int)((pbProgress.Value - pbProgress.Minimum) / (double)(pbProgress.Maximum - pbProgress.Minimum) * 100);
            string labelText = string.Format("{0} / {1}", pbProgress.Value, pbProgress.Maximum);
            // Draws straight onto the bar's surface, so every value change calls this again to
            // redraw the text.
            using (Graphics gr = pbProgress.CreateGraphics())
            {
                gr.DrawString(percentValue.ToString() + "%", SystemFonts.DefaultFont, Brushes.Black,
                    new PointF(pbProgress.Width / 2 - (gr.MeasureString(labelText + "%",
                    SystemFonts.DefaultFont).Width / 2.0F),
                    pbProgress.Height / 2 - (gr.MeasureString(labelText + "%",
                    SystemFonts.DefaultFont).Height / 2.0F)));
            }

        }

        delegate void delegatePBValueIncrement(int value);
        /// <summary>
        /// Adds to the current value rather than replacing it, then redraws the label.
        /// </summary>
        private void PBValueIncrement(int value)
        {
            if (pbProgress.IsDisposed)
                return;

            // Invoke re-enters this same method on the UI thread, where InvokeRequired is false
            // and the update runs.
            if (pbProgress.InvokeRequired)
            {
                pbProgress.Invoke(new delegatePBValueIncrement(PBValueIncrement),
                    new object[] { value });
                return;
            }
            pbProgress.Value += value;
            RefreshProgressLabel();
        }

        delegate void delegatePBValueSet(int value);
        private void PBValueSet(int value)
        {
            if (pbProgress.IsDisposed)
                return;

            if (pbProgress.InvokeRequired)
            {
                pbProgress.Invoke(new delegatePBValueSet(PBValueSet), new object[] { value });
                return;
            }

            pbProgress.Value = value;
            RefreshProgressLabel();
        }


        delegate void delegatePBValueSetRange(int Min, int Max);
        /// <summary>
        /// Resets Value to Min and switches from the designer's Marquee style to Continuous so real
        /// values are shown.
        /// </summary>
        private void PBValueSetRange(int Min, int Max)
        {
            if (pbProgress.IsDisposed)
                return;

            if (pbProgress.InvokeRequired)
            {
                pbProgress.Invoke(new delegatePBValueSetRange(PBValueSetRange), new object[] { Min, Max });
                return;
            }

            pbProgress.Minimum = Min;
            pbProgress.Maximum = Max;
            pbProgress.Value = Min;
            pbProgress.Step = 1;
            pbProgress.Style = ProgressBarStyle.Continuous;
            pbProgress.Visible = true;
            RefreshProgressLabel();
        }

        delegate void delegatePBSetStyle(ProgressBarStyle pbStyle);
        /// <summary>
        /// Changes only the style and visibility, not the range or value.
        /// </summary>
        void  PBSetStyle(ProgressBarStyle pbStyle)
        {
            if (pbProgress.IsDisposed)
                return;

            if (pbProgress.InvokeRequired)
            {
                pbProgress.Invoke(new delegatePBSetStyle(PBSetStyle), new object[] { pbStyle });
                return;
            }
            pbProgress.Style = pbStyle;
            pbProgress.Visible = true;
        }

        delegate void delegateSetLabelText(string strText);
        /// <summary>
        /// Replaces the whole message rather than appending, and forces an immediate repaint.
        /// </summary>
        private void SetLabelText(string strText)
        {
            if (rtbMessage.IsDisposed)
                return;

            if (rtbMessage.InvokeRequired) {
                rtbMessage.Invoke(new delegateSetLabelText(SetLabelText), new object[] { strText });
                return;
            }
            rtbMessage.Text = strText;
            rtbMessage.Refresh();
        }


        delegate void delegateEnableCancel(bool isAllowedToCancel);
        /// <summary>
        /// The marshalled call goes through EnableCancel, which calls back into this method on the
        /// UI thread.
        /// </summary>
        private void EnableCancelButton(bool isAllowedToCancel)
        {
            if (btCancel.InvokeRequired) {
                btCancel.Invoke(new delegateEnableCancel(EnableCancel), new object[] { isAllowedToCancel });
                return;
            }
            btCancel.Enabled = isAllowedToCancel;
        }

      

        
        #region IProgressDialog Members


        /// <summary>
        /// Delegates to PBValueSetRange, so the bar restarts at the new minimum.
        /// </summary>
        public void BeginProgress(int minimum, int maximum)
        {
            PBValueSetRange(minimum, maximum);
        }

        public void SetText(string text)
        {
            SetLabelText(text);
        }

        public void SetProgress(int val)
        {
            PBValueSet(val);
        }

        public void EnableCancel(bool isAllowedToCancel)
        {
            EnableCancelButton(isAllowedToCancel);
        }

        /// <summary>
        /// Read by the progress handler on each STARTED or IN_PROGRESS report.
        /// </summary>
        public bool IsAborting
        {
            get
            {
                return m_IsAborting;
            }
        }

        #endregion

        /// <summary>
        /// Called by the completion handler for every outcome.
        /// </summary>
        public void EndProgress()
        {
            Close();
        }

        /// <summary>
        /// The worker starts only after the form is visible, so progress and completion handlers
        /// never run before the dialog exists.
        /// </summary>
        private void WaitDialog_Shown(object sender, EventArgs e)
        {
            m_bgWorker.RunWorkerAsync(m_bchlpr);
        }

        /// <summary>
        /// Marks the dialog aborted and closes it without touching the worker.
        /// </summary>
        private void btAbort_Click(object sender, EventArgs e)
        {
            m_IsAborted = true;
            Close();
        }

        /// <summary>
        /// Disposes the designer container when disposing managed resources, then lets the base
        /// form release its own.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Cancel starts disabled and Abort hidden, both at the same spot. The control box is
        /// removed, so the buttons and completion are the only ways the form closes. The bar starts
        /// in Marquee style until a range arrives.
        /// </summary>
        private void InitializeComponent()
        {
            this.pbProgress = new ProgressBar();
            this.rtbMessage = new RichTextBox();
            this.btCancel = new Button();
            this.btAbort = new Button();
            this.SuspendLayout();
            // 
            // pbProgress
            // 
            this.pbProgress.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.pbProgress.Location = new Point(2, 74);
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.Size = new Size(413, 23);
            this.pbProgress.Style = ProgressBarStyle.Marquee;
            this.pbProgress.TabIndex = 0;
            // 
            // rtbMessage
            // 
            this.rtbMessage.BorderStyle = BorderStyle.None;
            this.rtbMessage.Dock = DockStyle.Top;
            this.rtbMessage.Location = new Point(0, 0);
            this.rtbMessage.Name = "rtbMessage";
            this.rtbMessage.ReadOnly = true;
            this.rtbMessage.Size = new Size(526, 71);
            this.rtbMessage.TabIndex = 1;
            this.rtbMessage.Text = "";
            // 
            // btCancel
            // 
            this.btCancel.Enabled = false;
            this.btCancel.Location = new Point(425, 74);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new Size(93, 23);
            this.btCancel.TabIndex = 2;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new EventHandler(this.btCancel_Click);
            // 
            // btAbort
            // 
            this.btAbort.Location = new Point(425, 74);
            this.btAbort.Name = "btAbort";
            this.btAbort.Size = new Size(93, 23);
            this.btAbort.TabIndex = 3;
            this.btAbort.Text = "Abort!!";
            this.btAbort.UseVisualStyleBackColor = true;
            this.btAbort.Visible = false;
            this.btAbort.Click += new EventHandler(this.btAbort_Click);
            // 
            // WaitDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(526, 100);
            this.ControlBox = false;
            this.Controls.Add(this.btAbort);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.rtbMessage);
            this.Controls.Add(this.pbProgress);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "WaitDialog";
            this.Opacity = 0.9;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Please wait...";
            this.Shown += new EventHandler(this.WaitDialog_Shown);
            this.ResumeLayout(false);
        }

    }
}
