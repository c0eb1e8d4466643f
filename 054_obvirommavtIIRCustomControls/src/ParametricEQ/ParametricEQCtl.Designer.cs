namespace obviro.mm.avt.IIRCustomControls.ParametricEQ
{
    partial class ParametricEQCtl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private TextDataCtl TextCtl;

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
            this.TextCtl = new obviro.mm.avt.IIRCustomControls.ParametricEQ.TextDataCtl();
            this.SuspendLayout();
            // 
            // TextCtl
            // 
            this.TextCtl.AutoSize = true;
            this.TextCtl.Bands = 0;
            this.TextCtl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TextCtl.Location = new System.Drawing.Point(0, 0);
            this.TextCtl.Margin = new System.Windows.Forms.Padding(2);
            this.TextCtl.MinX = 40;
            this.TextCtl.Name = "TextCtl";
            this.TextCtl.Size = new System.Drawing.Size(1061, 398);
            this.TextCtl.TabIndex = 1;
            // 
            // ParametricEQCtl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TextCtl);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "ParametricEQCtl";
            this.Size = new System.Drawing.Size(1061, 398);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
