namespace GraphControl
{
    partial class RangeDlg
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button m_btnCacel;
        private System.Windows.Forms.Button m_btnOK;
        private System.Windows.Forms.TextBox txtMax;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtMin;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox autoUpdataCheckBox;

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
            this.txtMax = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtMin = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.autoUpdataCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // m_btnCacel
            // 
            this.m_btnCacel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCacel.Location = new System.Drawing.Point(108, 111);
            this.m_btnCacel.Name = "m_btnCacel";
            this.m_btnCacel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCacel.TabIndex = 11;
            this.m_btnCacel.Text = "Cancel";
            this.m_btnCacel.UseVisualStyleBackColor = true;
            this.m_btnCacel.Click += new System.EventHandler(this.m_btnCacel_Click);
            // 
            // m_btnOK
            // 
            this.m_btnOK.Location = new System.Drawing.Point(22, 111);
            this.m_btnOK.Name = "m_btnOK";
            this.m_btnOK.Size = new System.Drawing.Size(75, 23);
            this.m_btnOK.TabIndex = 10;
            this.m_btnOK.Text = "Ok";
            this.m_btnOK.UseVisualStyleBackColor = true;
            this.m_btnOK.Click += new System.EventHandler(this.m_btnOK_Click);
            // 
            // txtMax
            // 
            this.txtMax.Location = new System.Drawing.Point(83, 52);
            this.txtMax.Name = "txtMax";
            this.txtMax.Size = new System.Drawing.Size(100, 20);
            this.txtMax.TabIndex = 9;
            this.txtMax.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_KeyPress);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(19, 55);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(57, 13);
            this.label2.TabIndex = 8;
            this.label2.Text = "Max Value";
            // 
            // txtMin
            // 
            this.txtMin.Location = new System.Drawing.Point(83, 15);
            this.txtMin.Name = "txtMin";
            this.txtMin.Size = new System.Drawing.Size(100, 20);
            this.txtMin.TabIndex = 7;
            this.txtMin.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_KeyPress);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(19, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(54, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Min Value";
            // 
            // autoUpdataCheckBox
            // 
            this.autoUpdataCheckBox.AutoSize = true;
            this.autoUpdataCheckBox.Location = new System.Drawing.Point(22, 84);
            this.autoUpdataCheckBox.Name = "autoUpdataCheckBox";
            this.autoUpdataCheckBox.Size = new System.Drawing.Size(83, 17);
            this.autoUpdataCheckBox.TabIndex = 12;
            this.autoUpdataCheckBox.Text = "Auto Range";
            this.autoUpdataCheckBox.UseVisualStyleBackColor = true;
            this.autoUpdataCheckBox.Visible = false;
            this.autoUpdataCheckBox.CheckedChanged += new System.EventHandler(this.autoUpdataCheckBox_CheckedChanged);
            // 
            // RangeDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(157)))), ((int)(((byte)(185)))), ((int)(((byte)(235)))));
            this.CancelButton = this.m_btnCacel;
            this.ClientSize = new System.Drawing.Size(206, 146);
            this.Controls.Add(this.autoUpdataCheckBox);
            this.Controls.Add(this.m_btnCacel);
            this.Controls.Add(this.m_btnOK);
            this.Controls.Add(this.txtMax);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtMin);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "RangeDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "RangeDlg";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
