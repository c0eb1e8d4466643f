namespace QACT_v3.DeviceDesigners
{
    partial class WarningForm_DeviceLimit
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.OK_btn = new System.Windows.Forms.Button();
            this.m_dontShowCheckBox = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_dataTextBox = new System.Windows.Forms.RichTextBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // OK_btn
            // 
            this.OK_btn.Location = new System.Drawing.Point(269, 111);
            this.OK_btn.Name = "OK_btn";
            this.OK_btn.Size = new System.Drawing.Size(75, 23);
            this.OK_btn.TabIndex = 0;
            this.OK_btn.Text = "OK";
            this.OK_btn.UseVisualStyleBackColor = true;
            this.OK_btn.Click += new System.EventHandler(this.OK_btn_Click);
            // 
            // m_dontShowCheckBox
            // 
            this.m_dontShowCheckBox.AutoSize = true;
            this.m_dontShowCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_dontShowCheckBox.Location = new System.Drawing.Point(50, 113);
            this.m_dontShowCheckBox.Name = "m_dontShowCheckBox";
            this.m_dontShowCheckBox.Size = new System.Drawing.Size(187, 17);
            this.m_dontShowCheckBox.TabIndex = 1;
            this.m_dontShowCheckBox.Text = "Don\'t show me this warning again.";
            this.m_dontShowCheckBox.UseVisualStyleBackColor = true;
            this.m_dontShowCheckBox.CheckedChanged += new System.EventHandler(this.m_dontShowCheckBox_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.m_dataTextBox);
            this.panel1.Location = new System.Drawing.Point(50, 13);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(493, 85);
            this.panel1.TabIndex = 3;
            // 
            // m_dataTextBox
            // 
            this.m_dataTextBox.BackColor = System.Drawing.Color.WhiteSmoke;
            this.m_dataTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_dataTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_dataTextBox.Location = new System.Drawing.Point(3, 3);
            this.m_dataTextBox.Name = "m_dataTextBox";
            this.m_dataTextBox.Size = new System.Drawing.Size(487, 76);
            this.m_dataTextBox.TabIndex = 0;
            this.m_dataTextBox.Text = "";
            // 
            // WarningForm_DeviceLimit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(592, 146);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.m_dontShowCheckBox);
            this.Controls.Add(this.OK_btn);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WarningForm_DeviceLimit";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Warning!";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button OK_btn;
        private System.Windows.Forms.CheckBox m_dontShowCheckBox;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RichTextBox m_dataTextBox;
    }
}
