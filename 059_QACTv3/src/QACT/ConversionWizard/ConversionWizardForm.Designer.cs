namespace QACT.ConversionWizard
{
    partial class ConversionWizardForm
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_panelBottom = new System.Windows.Forms.Panel();
            this.m_buttonShowConversions = new System.Windows.Forms.Button();
            this.m_buttonCancel = new System.Windows.Forms.Button();
            this.m_buttonNext = new System.Windows.Forms.Button();
            this.m_buttonBack = new System.Windows.Forms.Button();
            this.m_panelMain = new System.Windows.Forms.Panel();
            this.m_splitContainer = new System.Windows.Forms.SplitContainer();
            this.m_panelBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_splitContainer)).BeginInit();
            this.m_splitContainer.Panel1.SuspendLayout();
            this.m_splitContainer.Panel2.SuspendLayout();
            this.m_splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_panelBottom
            // 
            this.m_panelBottom.BackColor = System.Drawing.SystemColors.Control;
            this.m_panelBottom.Controls.Add(this.m_buttonShowConversions);
            this.m_panelBottom.Controls.Add(this.m_buttonCancel);
            this.m_panelBottom.Controls.Add(this.m_buttonNext);
            this.m_panelBottom.Controls.Add(this.m_buttonBack);
            this.m_panelBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_panelBottom.Location = new System.Drawing.Point(0, 0);
            this.m_panelBottom.Name = "m_panelBottom";
            this.m_panelBottom.Size = new System.Drawing.Size(730, 52);
            this.m_panelBottom.TabIndex = 0;
            // 
            // m_buttonShowConversions
            // 
            this.m_buttonShowConversions.Location = new System.Drawing.Point(38, 11);
            this.m_buttonShowConversions.Name = "m_buttonShowConversions";
            this.m_buttonShowConversions.Size = new System.Drawing.Size(165, 23);
            this.m_buttonShowConversions.TabIndex = 3;
            this.m_buttonShowConversions.Text = "Show Supported Conversions";
            this.m_buttonShowConversions.UseVisualStyleBackColor = true;
            this.m_buttonShowConversions.Visible = false;
            this.m_buttonShowConversions.Click += new System.EventHandler(this.m_buttonShowConversions_Click);
            // 
            // m_buttonCancel
            // 
            this.m_buttonCancel.Location = new System.Drawing.Point(643, 12);
            this.m_buttonCancel.Name = "m_buttonCancel";
            this.m_buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.m_buttonCancel.TabIndex = 2;
            this.m_buttonCancel.Text = "Cancel";
            this.m_buttonCancel.UseVisualStyleBackColor = true;
            this.m_buttonCancel.Click += new System.EventHandler(this.m_buttonCancel_Click);
            // 
            // m_buttonNext
            // 
            this.m_buttonNext.Location = new System.Drawing.Point(535, 12);
            this.m_buttonNext.Name = "m_buttonNext";
            this.m_buttonNext.Size = new System.Drawing.Size(75, 23);
            this.m_buttonNext.TabIndex = 1;
            this.m_buttonNext.Text = "Next >>";
            this.m_buttonNext.UseVisualStyleBackColor = true;
            this.m_buttonNext.Click += new System.EventHandler(this.m_buttonNext_Click);
            // 
            // m_buttonBack
            // 
            this.m_buttonBack.Enabled = false;
            this.m_buttonBack.Location = new System.Drawing.Point(454, 12);
            this.m_buttonBack.Name = "m_buttonBack";
            this.m_buttonBack.Size = new System.Drawing.Size(75, 23);
            this.m_buttonBack.TabIndex = 0;
            this.m_buttonBack.Text = "<< Back";
            this.m_buttonBack.UseVisualStyleBackColor = true;
            this.m_buttonBack.Click += new System.EventHandler(this.m_buttonBack_Click);
            // 
            // m_panelMain
            // 
            this.m_panelMain.BackColor = System.Drawing.SystemColors.Control;
            this.m_panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_panelMain.Location = new System.Drawing.Point(0, 0);
            this.m_panelMain.Name = "m_panelMain";
            this.m_panelMain.Size = new System.Drawing.Size(730, 412);
            this.m_panelMain.TabIndex = 1;
            // 
            // m_splitContainer
            // 
            this.m_splitContainer.BackColor = System.Drawing.Color.Gray;
            this.m_splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_splitContainer.IsSplitterFixed = true;
            this.m_splitContainer.Location = new System.Drawing.Point(0, 0);
            this.m_splitContainer.Name = "m_splitContainer";
            this.m_splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // m_splitContainer.Panel1
            // 
            this.m_splitContainer.Panel1.Controls.Add(this.m_panelMain);
            // 
            // m_splitContainer.Panel2
            // 
            this.m_splitContainer.Panel2.Controls.Add(this.m_panelBottom);
            this.m_splitContainer.Size = new System.Drawing.Size(730, 465);
            this.m_splitContainer.SplitterDistance = 412;
            this.m_splitContainer.SplitterWidth = 1;
            this.m_splitContainer.TabIndex = 2;
            // 
            // ConversionWizardForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(730, 465);
            this.Controls.Add(this.m_splitContainer);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConversionWizardForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ACDB Conversion Wizard";
            this.Load += new System.EventHandler(this.ConversionWizardForm_Load);
            this.m_panelBottom.ResumeLayout(false);
            this.m_splitContainer.Panel1.ResumeLayout(false);
            this.m_splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_splitContainer)).EndInit();
            this.m_splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel m_panelBottom;
        private System.Windows.Forms.Panel m_panelMain;
        private System.Windows.Forms.Button m_buttonCancel;
        private System.Windows.Forms.Button m_buttonNext;
        private System.Windows.Forms.Button m_buttonBack;
        private System.Windows.Forms.SplitContainer m_splitContainer;
        private System.Windows.Forms.Button m_buttonShowConversions;
    }
}
