namespace obviro.mm.avt.HPF_IIR_FeaturePlugin.CalibrationView
{
    partial class HPFIIRView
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
            this.panel2 = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.voiceSRCombobox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.freqComboBox = new System.Windows.Forms.ComboBox();
            this.enableCheckBox = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_graphCtl = new GraphControl.GraphControl();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.voiceSRCombobox);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.freqComboBox);
            this.panel2.Controls.Add(this.enableCheckBox);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(965, 89);
            this.panel2.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(511, 51);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(302, 13);
            this.label3.TabIndex = 8;
            this.label3.Text = "(Samplerate undetectable. Please select a correct samplerate.)";
            this.label3.Visible = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(310, 51);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(113, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Voice_Samplerate:";
            // 
            // voiceSRCombobox
            // 
            this.voiceSRCombobox.FormattingEnabled = true;
            this.voiceSRCombobox.Location = new System.Drawing.Point(424, 48);
            this.voiceSRCombobox.Name = "voiceSRCombobox";
            this.voiceSRCombobox.Size = new System.Drawing.Size(81, 21);
            this.voiceSRCombobox.TabIndex = 6;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(42, 51);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(82, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "Cut-off Freq: ";
            // 
            // freqComboBox
            // 
            this.freqComboBox.FormattingEnabled = true;
            this.freqComboBox.Location = new System.Drawing.Point(121, 48);
            this.freqComboBox.Name = "freqComboBox";
            this.freqComboBox.Size = new System.Drawing.Size(121, 21);
            this.freqComboBox.TabIndex = 4;
            // 
            // enableCheckBox
            // 
            this.enableCheckBox.AutoSize = true;
            this.enableCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.enableCheckBox.Location = new System.Drawing.Point(40, 19);
            this.enableCheckBox.Name = "enableCheckBox";
            this.enableCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.enableCheckBox.Size = new System.Drawing.Size(65, 17);
            this.enableCheckBox.TabIndex = 3;
            this.enableCheckBox.Text = "Enable";
            this.enableCheckBox.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.AutoSize = true;
            this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panel1.Controls.Add(this.m_graphCtl);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 89);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(965, 456);
            this.panel1.TabIndex = 0;
            // 
            // m_graphCtl
            // 
            this.m_graphCtl.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_graphCtl.GraphBackColor = System.Drawing.Color.White;
            this.m_graphCtl.GraphicParamButtonVisibillity = false;
            this.m_graphCtl.GridView = true;
            this.m_graphCtl.Location = new System.Drawing.Point(0, 0);
            this.m_graphCtl.LogView = true;
            this.m_graphCtl.LogViewButtonVisibility = true;
            this.m_graphCtl.Name = "m_graphCtl";
            this.m_graphCtl.NoOfXTicks = 10;
            this.m_graphCtl.NoOfYTicks = 11;
            this.m_graphCtl.SetYRange = false;
            this.m_graphCtl.SetYTickPrecision = 1;
            this.m_graphCtl.ShowAxisLables = true;
            this.m_graphCtl.ShowLegends = true;
            this.m_graphCtl.ShowPlotPoints = false;
            this.m_graphCtl.Size = new System.Drawing.Size(965, 421);
            this.m_graphCtl.TabIndex = 1;
            this.m_graphCtl.XAxisLable = "Hz";
            this.m_graphCtl.XMarginSize = 40;
            this.m_graphCtl.XMax = 10000D;
            this.m_graphCtl.XMin = 20D;
            this.m_graphCtl.YAxisLable = "dB";
            this.m_graphCtl.YMarginSize = 20;
            this.m_graphCtl.YMax = 15D;
            this.m_graphCtl.YMin = -40D;
            // 
            // HPFIIRView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.Name = "HPFIIRView";
            this.Size = new System.Drawing.Size(965, 545);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.HPFIIRView_HelpRequested);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox freqComboBox;
        private System.Windows.Forms.CheckBox enableCheckBox;
        private System.Windows.Forms.Panel panel1;
        private GraphControl.GraphControl m_graphCtl;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox voiceSRCombobox;
        private System.Windows.Forms.Label label3;
    }
}
