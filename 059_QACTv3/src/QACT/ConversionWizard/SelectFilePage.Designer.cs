namespace QACT.ConversionWizard
{
    partial class SelectFilePage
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
            this.m_labelSelect = new System.Windows.Forms.Label();
            this.m_textBoxFileName = new System.Windows.Forms.TextBox();
            this.m_buttonBrowse = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_labelSelect
            // 
            this.m_labelSelect.AutoSize = true;
            this.m_labelSelect.Location = new System.Drawing.Point(116, 72);
            this.m_labelSelect.Name = "m_labelSelect";
            this.m_labelSelect.Size = new System.Drawing.Size(35, 13);
            this.m_labelSelect.TabIndex = 0;
            this.m_labelSelect.Text = "TEXT";
            // 
            // m_textBoxFileName
            // 
            this.m_textBoxFileName.Location = new System.Drawing.Point(119, 107);
            this.m_textBoxFileName.Name = "m_textBoxFileName";
            this.m_textBoxFileName.Size = new System.Drawing.Size(376, 20);
            this.m_textBoxFileName.TabIndex = 1;
            // 
            // m_buttonBrowse
            // 
            this.m_buttonBrowse.Location = new System.Drawing.Point(529, 105);
            this.m_buttonBrowse.Name = "m_buttonBrowse";
            this.m_buttonBrowse.Size = new System.Drawing.Size(75, 23);
            this.m_buttonBrowse.TabIndex = 2;
            this.m_buttonBrowse.Text = "Browse";
            this.m_buttonBrowse.UseVisualStyleBackColor = true;
            this.m_buttonBrowse.Click += new System.EventHandler(this.m_buttonBrowse_Click);
            // 
            // SelectFilePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_buttonBrowse);
            this.Controls.Add(this.m_textBoxFileName);
            this.Controls.Add(this.m_labelSelect);
            this.Name = "SelectFilePage";
            this.Size = new System.Drawing.Size(730, 412);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label m_labelSelect;
        private System.Windows.Forms.TextBox m_textBoxFileName;
        private System.Windows.Forms.Button m_buttonBrowse;
    }
}
