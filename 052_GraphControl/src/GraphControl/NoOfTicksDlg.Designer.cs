namespace GraphControl
{
    partial class NoOfTicksDlg
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button m_btnCacel;
        private System.Windows.Forms.Button m_btnOK;
        private System.Windows.Forms.TextBox txtNoOfTicks;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblError;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_btnCacel = new System.Windows.Forms.Button();
            this.m_btnOK = new System.Windows.Forms.Button();
            this.txtNoOfTicks = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lblError = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_btnCacel
            // 
            this.m_btnCacel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCacel.Location = new System.Drawing.Point(91, 50);
            this.m_btnCacel.Name = "m_btnCacel";
            this.m_btnCacel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCacel.TabIndex = 15;
            this.m_btnCacel.Text = "Cancel";
            this.m_btnCacel.UseVisualStyleBackColor = true;
            this.m_btnCacel.Click += new System.EventHandler(this.m_btnCacel_Click);
            // 
            // m_btnOK
            // 
            this.m_btnOK.Location = new System.Drawing.Point(12, 50);
            this.m_btnOK.Name = "m_btnOK";
            this.m_btnOK.Size = new System.Drawing.Size(75, 23);
            this.m_btnOK.TabIndex = 14;
            this.m_btnOK.Text = "Ok";
            this.m_btnOK.UseVisualStyleBackColor = true;
            this.m_btnOK.Click += new System.EventHandler(this.m_btnOK_Click);
            // 
            // txtNoOfTicks
            // 
            this.txtNoOfTicks.Location = new System.Drawing.Point(91, 10);
            this.txtNoOfTicks.Name = "txtNoOfTicks";
            this.txtNoOfTicks.Size = new System.Drawing.Size(75, 20);
            this.txtNoOfTicks.TabIndex = 13;
            this.txtNoOfTicks.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtNoOfTicks_KeyPress);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(67, 13);
            this.label1.TabIndex = 12;
            this.label1.Text = "No Of Ticks:";
            // 
            // lblError
            // 
            this.lblError.AutoSize = true;
            this.lblError.ForeColor = System.Drawing.Color.Red;
            this.lblError.Location = new System.Drawing.Point(25, 79);
            this.lblError.Name = "lblError";
            this.lblError.Size = new System.Drawing.Size(35, 13);
            this.lblError.TabIndex = 16;
            this.lblError.Text = "label2";
            this.lblError.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblError.Visible = false;
            // 
            // NoOfTicksDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(157)))), ((int)(((byte)(185)))), ((int)(((byte)(235)))));
            this.CancelButton = this.m_btnCacel;
            this.ClientSize = new System.Drawing.Size(178, 101);
            this.Controls.Add(this.lblError);
            this.Controls.Add(this.m_btnCacel);
            this.Controls.Add(this.m_btnOK);
            this.Controls.Add(this.txtNoOfTicks);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "NoOfTicksDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "NoOfTicksDlg";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
