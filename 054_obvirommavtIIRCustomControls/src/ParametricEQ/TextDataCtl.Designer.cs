using System.Drawing;
namespace obviro.mm.avt.IIRCustomControls.ParametricEQ
{
    partial class TextDataCtl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextDataCtl));
            this.m_freqTableLayout = new System.Windows.Forms.FlowLayoutPanel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.HideCoeffButton = new System.Windows.Forms.ToolStripButton();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_freqTableLayout
            // 
            this.m_freqTableLayout.Location = new System.Drawing.Point(21, 33);
            this.m_freqTableLayout.Margin = new System.Windows.Forms.Padding(2, 8, 2, 2);
            this.m_freqTableLayout.Name = "m_freqTableLayout";
            this.m_freqTableLayout.Size = new System.Drawing.Size(1097, 436);
            this.m_freqTableLayout.TabIndex = 0;
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.HideCoeffButton});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1102, 25);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // HideCoeffButton
            // 
            this.HideCoeffButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.HideCoeffButton.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton1.Image")));
            this.HideCoeffButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.HideCoeffButton.Name = "toolStripButton1";
            this.HideCoeffButton.Size = new System.Drawing.Size(39, 22);
            this.HideCoeffButton.Text = "Reset";
            this.HideCoeffButton.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // TextDataCtl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.m_freqTableLayout);
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Name = "TextDataCtl";
            this.Size = new System.Drawing.Size(1102, 521);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public class dataContainer
        {
            public System.Windows.Forms.TextBox m_lstFreTxtControls;
            public System.Windows.Forms.TextBox m_lstGainTxtControls;
            public System.Windows.Forms.ComboBox m_lstSampleRateCB;
            public System.Windows.Forms.NumericUpDown m_lstQPoint;
            public System.Windows.Forms.CheckBox m_lstEnable;

            public dataContainer()
            {
                m_lstFreTxtControls = new System.Windows.Forms.TextBox();
                m_lstSampleRateCB = new System.Windows.Forms.ComboBox();
                m_lstGainTxtControls = new System.Windows.Forms.TextBox();
                m_lstQPoint = new System.Windows.Forms.NumericUpDown();
                m_lstEnable = new System.Windows.Forms.CheckBox();
            }
        }

        private System.Windows.Forms.FlowLayoutPanel m_freqTableLayout;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton HideCoeffButton;
    }
}
