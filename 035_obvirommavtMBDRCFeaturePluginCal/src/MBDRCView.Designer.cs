namespace obviro.mm.avt.MBDRCFeaturePlugin.CalibrationView
{
    partial class MBDRCView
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
        /// Lays out the view. The MBDRC UI control is created before this is called.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // m_mbdrcuiCtl
            // 
            this.m_mbdrcuiCtl.BackColor = System.Drawing.SystemColors.Control;
            this.m_mbdrcuiCtl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_mbdrcuiCtl.ConfigureSamplingRate = true;
            this.m_mbdrcuiCtl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_mbdrcuiCtl.Location = new System.Drawing.Point(0, 0);
            this.m_mbdrcuiCtl.Name = "m_mbdrcuiCtl";
            this.m_mbdrcuiCtl.Size = new System.Drawing.Size(1289, 633);
            this.m_mbdrcuiCtl.TabIndex = 0;
            // 
            // MBDRCView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.m_mbdrcuiCtl);
            this.Name = "MBDRCView";
            this.Size = new System.Drawing.Size(1289, 633);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.MBDRCView_HelpRequested);
            this.ResumeLayout(false);

        }

        #endregion

        private CyneNex.MBDRCUICtl m_mbdrcuiCtl;
    }
}
