namespace QACT.ConversionWizard
{
    partial class Summary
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
            this.m_richTextBoxSummary = new System.Windows.Forms.RichTextBox();
            this.m_summaryLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_richTextBoxSummary
            // 
            this.m_richTextBoxSummary.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_richTextBoxSummary.BackColor = System.Drawing.Color.White;
            this.m_richTextBoxSummary.Location = new System.Drawing.Point(66, 64);
            this.m_richTextBoxSummary.Name = "m_richTextBoxSummary";
            this.m_richTextBoxSummary.ReadOnly = true;
            this.m_richTextBoxSummary.Size = new System.Drawing.Size(583, 266);
            this.m_richTextBoxSummary.TabIndex = 0;
            this.m_richTextBoxSummary.Text = "";
            // 
            // m_summaryLabel
            // 
            this.m_summaryLabel.AutoSize = true;
            this.m_summaryLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_summaryLabel.Location = new System.Drawing.Point(306, 37);
            this.m_summaryLabel.Name = "m_summaryLabel";
            this.m_summaryLabel.Size = new System.Drawing.Size(57, 13);
            this.m_summaryLabel.TabIndex = 1;
            this.m_summaryLabel.Text = "Summary";
            // 
            // Summary
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_summaryLabel);
            this.Controls.Add(this.m_richTextBoxSummary);
            this.Name = "Summary";
            this.Size = new System.Drawing.Size(730, 412);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.RichTextBox m_richTextBoxSummary;
        private System.Windows.Forms.Label m_summaryLabel;
    }
}
