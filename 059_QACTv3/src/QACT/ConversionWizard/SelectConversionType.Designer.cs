namespace QACT.ConversionWizard
{
    partial class SelectConversionType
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_radioButtonACDBConversion = new System.Windows.Forms.RadioButton();
            this.m_radioButtonPLConversion = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_radioButtonACDBConversion
            // 
            this.m_radioButtonACDBConversion.AutoSize = true;
            this.m_radioButtonACDBConversion.Checked = true;
            this.m_radioButtonACDBConversion.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.m_radioButtonACDBConversion.Location = new System.Drawing.Point(310, 176);
            this.m_radioButtonACDBConversion.Name = "m_radioButtonACDBConversion";
            this.m_radioButtonACDBConversion.Size = new System.Drawing.Size(110, 17);
            this.m_radioButtonACDBConversion.TabIndex = 0;
            this.m_radioButtonACDBConversion.TabStop = true;
            this.m_radioButtonACDBConversion.Text = "ACDB Conversion";
            this.m_radioButtonACDBConversion.UseVisualStyleBackColor = true;
            this.m_radioButtonACDBConversion.CheckedChanged += new System.EventHandler(this.m_radioButtonCheckChanged);
            // 
            // m_radioButtonPLConversion
            // 
            this.m_radioButtonPLConversion.AutoSize = true;
            this.m_radioButtonPLConversion.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.m_radioButtonPLConversion.Location = new System.Drawing.Point(310, 219);
            this.m_radioButtonPLConversion.Name = "m_radioButtonPLConversion";
            this.m_radioButtonPLConversion.Size = new System.Drawing.Size(106, 17);
            this.m_radioButtonPLConversion.TabIndex = 1;
            this.m_radioButtonPLConversion.Text = "SWP Conversion";
            this.m_radioButtonPLConversion.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label1.Location = new System.Drawing.Point(139, 131);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(178, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Please select the type of conversion";
            // 
            // SelectConversionType
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_radioButtonPLConversion);
            this.Controls.Add(this.m_radioButtonACDBConversion);
            this.Name = "SelectConversionType";
            this.Size = new System.Drawing.Size(730, 412);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.RadioButton m_radioButtonACDBConversion;
        private System.Windows.Forms.RadioButton m_radioButtonPLConversion;
        private System.Windows.Forms.Label label1;
    }
}
