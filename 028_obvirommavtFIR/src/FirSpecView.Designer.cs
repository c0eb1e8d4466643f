namespace obviro.mm.avt.FIR
{
    partial class FirSpecView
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
            if (disposing && m_txtNoOfPaths != null)
            {
                m_txtNoOfPaths.LostFocus -= new System.EventHandler(m_txtNoOfPaths_LostFocus);
                m_txtNoOfPaths.KeyDown -= new System.Windows.Forms.KeyEventHandler(m_txtNoOfPaths_KeyDown);
            }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FirSpecView));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.m_LoadRespToolItem = new System.Windows.Forms.ToolStripButton();
            this.m_toolStripLoadMask = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.m_txtNoOfPaths = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.m_sampleRateComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripLabel3 = new System.Windows.Forms.ToolStripLabel();
            this.m_preMaskComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.m_toolStripMaskEditor = new System.Windows.Forms.ToolStripButton();
            this.tsbExportCoefficients = new System.Windows.Forms.ToolStripButton();
            this.tsbImportCoefficients = new System.Windows.Forms.ToolStripButton();
            this.m_toolStripExpSimResp = new System.Windows.Forms.ToolStripButton();
            this.m_toolStripExpEQPts = new System.Windows.Forms.ToolStripButton();
            this.m_toolStripImpEQPts = new System.Windows.Forms.ToolStripButton();
            this.m_FirDesignEqSplitContainer = new System.Windows.Forms.SplitContainer();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.m_graphCtl = new GraphControl.GraphControl();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_lstFirCoeffs = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.m_equalizerCtl = new GraphControl.EQGraphControl();
            this.panel2 = new System.Windows.Forms.Panel();
            this.enableCheckBox = new System.Windows.Forms.CheckBox();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_FirDesignEqSplitContainer)).BeginInit();
            this.m_FirDesignEqSplitContainer.Panel1.SuspendLayout();
            this.m_FirDesignEqSplitContainer.Panel2.SuspendLayout();
            this.m_FirDesignEqSplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_LoadRespToolItem,
            this.m_toolStripLoadMask,
            this.toolStripSeparator1,
            this.toolStripLabel1,
            this.m_txtNoOfPaths,
            this.toolStripLabel2,
            this.m_sampleRateComboBox,
            this.toolStripLabel3,
            this.m_preMaskComboBox,
            this.m_toolStripMaskEditor,
            this.tsbExportCoefficients,
            this.tsbImportCoefficients,
            this.m_toolStripExpSimResp,
            this.m_toolStripExpEQPts,
            this.m_toolStripImpEQPts});
            this.toolStrip1.Location = new System.Drawing.Point(0, 30);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1360, 25);
            this.toolStrip1.TabIndex = 1;
            // 
            // m_LoadRespToolItem
            // 
            this.m_LoadRespToolItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.m_LoadRespToolItem.Image = ((System.Drawing.Image)(resources.GetObject("m_LoadRespToolItem.Image")));
            this.m_LoadRespToolItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_LoadRespToolItem.Name = "m_LoadRespToolItem";
            this.m_LoadRespToolItem.Size = new System.Drawing.Size(122, 22);
            this.m_LoadRespToolItem.Text = "Load Initial Response";
            this.m_LoadRespToolItem.Click += new System.EventHandler(this.m_LoadRespToolItem_Click);
            // 
            // m_toolStripLoadMask
            // 
            this.m_toolStripLoadMask.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.m_toolStripLoadMask.Image = ((System.Drawing.Image)(resources.GetObject("m_toolStripLoadMask.Image")));
            this.m_toolStripLoadMask.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_toolStripLoadMask.Name = "m_toolStripLoadMask";
            this.m_toolStripLoadMask.Size = new System.Drawing.Size(68, 22);
            this.m_toolStripLoadMask.Text = "Load Mask";
            this.m_toolStripLoadMask.Click += new System.EventHandler(this.m_toolStripLoadMask_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            this.toolStripSeparator1.Visible = false;
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(71, 22);
            this.toolStripLabel1.Text = "No of Taps :";
            // 
            // m_txtNoOfPaths
            // 
            this.m_txtNoOfPaths.Name = "m_txtNoOfPaths";
            this.m_txtNoOfPaths.Size = new System.Drawing.Size(50, 25);
            this.m_txtNoOfPaths.TextBoxTextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_txtNoOfPaths.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_txtNoOfPaths_KeyDown);
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Size = new System.Drawing.Size(72, 22);
            this.toolStripLabel2.Text = "Sample Rate";
            // 
            // m_sampleRateComboBox
            // 
            this.m_sampleRateComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_sampleRateComboBox.Name = "m_sampleRateComboBox";
            this.m_sampleRateComboBox.Size = new System.Drawing.Size(121, 25);
            // 
            // toolStripLabel3
            // 
            this.toolStripLabel3.Name = "toolStripLabel3";
            this.toolStripLabel3.Size = new System.Drawing.Size(78, 22);
            this.toolStripLabel3.Text = "Preset Masks:";
            // 
            // m_preMaskComboBox
            // 
            this.m_preMaskComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_preMaskComboBox.DropDownWidth = 300;
            this.m_preMaskComboBox.Items.AddRange(new object[] {
            "None",
            "Send_UMTS_Handset_Headset_Narrowband",
            "Reiceve_UMTS_Handset_Headset_Narrowband",
            "Send_UMTS_Speaker_Narrowband",
            "Reiceve_UMTS_Speaker_Narrowband",
            "Send_UMTS_Handset_Headset_Wideband",
            "Reiceve_UMTS_Handset_Headset_Wideband",
            "Send_UMTS_Speaker_Wideband",
            "Reiceve_UMTS_Speaker_Wideband",
            "Send_CDMA",
            "Reiceve_CDMA"});
            this.m_preMaskComboBox.Name = "m_preMaskComboBox";
            this.m_preMaskComboBox.Size = new System.Drawing.Size(121, 25);
            // 
            // m_toolStripMaskEditor
            // 
            this.m_toolStripMaskEditor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.m_toolStripMaskEditor.Image = ((System.Drawing.Image)(resources.GetObject("m_toolStripMaskEditor.Image")));
            this.m_toolStripMaskEditor.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_toolStripMaskEditor.Name = "m_toolStripMaskEditor";
            this.m_toolStripMaskEditor.Size = new System.Drawing.Size(73, 22);
            this.m_toolStripMaskEditor.Text = "Mask Editor";
            this.m_toolStripMaskEditor.Click += new System.EventHandler(this.m_toolStripMaskEditor_Click);
            // 
            // tsbExportCoefficients
            // 
            this.tsbExportCoefficients.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbExportCoefficients.Image = ((System.Drawing.Image)(resources.GetObject("tsbExportCoefficients.Image")));
            this.tsbExportCoefficients.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbExportCoefficients.Name = "tsbExportCoefficients";
            this.tsbExportCoefficients.Size = new System.Drawing.Size(110, 22);
            this.tsbExportCoefficients.Text = "Export Coefficients";
            this.tsbExportCoefficients.Click += new System.EventHandler(this.tsbExportCoefficients_Click);
            // 
            // tsbImportCoefficients
            // 
            this.tsbImportCoefficients.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbImportCoefficients.Image = ((System.Drawing.Image)(resources.GetObject("tsbImportCoefficients.Image")));
            this.tsbImportCoefficients.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbImportCoefficients.Name = "tsbImportCoefficients";
            this.tsbImportCoefficients.Size = new System.Drawing.Size(113, 22);
            this.tsbImportCoefficients.Text = "Import Coefficients";
            this.tsbImportCoefficients.Click += new System.EventHandler(this.tsbImportCoefficients_Click);
            // 
            // m_toolStripExpSimResp
            // 
            this.m_toolStripExpSimResp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.m_toolStripExpSimResp.Image = ((System.Drawing.Image)(resources.GetObject("m_toolStripExpSimResp.Image")));
            this.m_toolStripExpSimResp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_toolStripExpSimResp.Name = "m_toolStripExpSimResp";
            this.m_toolStripExpSimResp.Size = new System.Drawing.Size(153, 22);
            this.m_toolStripExpSimResp.Text = "Export Simulated Response";
            this.m_toolStripExpSimResp.Click += new System.EventHandler(this.m_toolStripExpSimResp_Click);
            // 
            // m_toolStripExpEQPts
            // 
            this.m_toolStripExpEQPts.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.m_toolStripExpEQPts.Image = ((System.Drawing.Image)(resources.GetObject("m_toolStripExpEQPts.Image")));
            this.m_toolStripExpEQPts.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_toolStripExpEQPts.Name = "m_toolStripExpEQPts";
            this.m_toolStripExpEQPts.Size = new System.Drawing.Size(98, 22);
            this.m_toolStripExpEQPts.Text = "Export EQ Points";
            this.m_toolStripExpEQPts.Click += new System.EventHandler(this.m_toolStripExpEQPts_Click);
            // 
            // m_toolStripImpEQPts
            // 
            this.m_toolStripImpEQPts.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.m_toolStripImpEQPts.Image = ((System.Drawing.Image)(resources.GetObject("m_toolStripImpEQPts.Image")));
            this.m_toolStripImpEQPts.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_toolStripImpEQPts.Name = "m_toolStripImpEQPts";
            this.m_toolStripImpEQPts.Size = new System.Drawing.Size(101, 22);
            this.m_toolStripImpEQPts.Text = "Import EQ Points";
            this.m_toolStripImpEQPts.Click += new System.EventHandler(this.m_toolStripImpEQPts_Click);
            // 
            // m_FirDesignEqSplitContainer
            // 
            this.m_FirDesignEqSplitContainer.Location = new System.Drawing.Point(0, 55);
            this.m_FirDesignEqSplitContainer.Name = "m_FirDesignEqSplitContainer";
            this.m_FirDesignEqSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // m_FirDesignEqSplitContainer.Panel1
            // 
            this.m_FirDesignEqSplitContainer.Panel1.AutoScroll = true;
            this.m_FirDesignEqSplitContainer.Panel1.Controls.Add(this.splitContainer1);
            // 
            // m_FirDesignEqSplitContainer.Panel2
            // 
            this.m_FirDesignEqSplitContainer.Panel2.AutoScroll = true;
            this.m_FirDesignEqSplitContainer.Panel2.Controls.Add(this.m_equalizerCtl);
            this.m_FirDesignEqSplitContainer.Size = new System.Drawing.Size(1078, 534);
            this.m_FirDesignEqSplitContainer.SplitterDistance = 258;
            this.m_FirDesignEqSplitContainer.TabIndex = 2;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.m_graphCtl);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.groupBox1);
            this.splitContainer1.Size = new System.Drawing.Size(1078, 258);
            this.splitContainer1.SplitterDistance = 738;
            this.splitContainer1.TabIndex = 1;
            // 
            // m_graphCtl
            // 
            this.m_graphCtl.Dock = System.Windows.Forms.DockStyle.Fill;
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
            this.m_graphCtl.Size = new System.Drawing.Size(738, 258);
            this.m_graphCtl.TabIndex = 0;
            this.m_graphCtl.XAxisLable = "Hz";
            this.m_graphCtl.XMarginSize = 40;
            this.m_graphCtl.XMax = 10000D;
            this.m_graphCtl.XMin = 20D;
            this.m_graphCtl.YAxisLable = "dB";
            this.m_graphCtl.YMarginSize = 20;
            this.m_graphCtl.YMax = 12D;
            this.m_graphCtl.YMin = -21D;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.panel1);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(336, 258);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Fir Coefficients";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.m_lstFirCoeffs);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 16);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(330, 239);
            this.panel1.TabIndex = 0;
            // 
            // m_lstFirCoeffs
            // 
            this.m_lstFirCoeffs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.m_lstFirCoeffs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lstFirCoeffs.FullRowSelect = true;
            this.m_lstFirCoeffs.GridLines = true;
            this.m_lstFirCoeffs.Location = new System.Drawing.Point(0, 0);
            this.m_lstFirCoeffs.Name = "m_lstFirCoeffs";
            this.m_lstFirCoeffs.Size = new System.Drawing.Size(330, 239);
            this.m_lstFirCoeffs.TabIndex = 1;
            this.m_lstFirCoeffs.UseCompatibleStateImageBehavior = false;
            this.m_lstFirCoeffs.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Index";
            this.columnHeader1.Width = 65;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Value";
            this.columnHeader2.Width = 127;
            // 
            // m_equalizerCtl
            // 
            this.m_equalizerCtl.BackColor = System.Drawing.Color.WhiteSmoke;
            this.m_equalizerCtl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_equalizerCtl.FreqencyPoints = 8;
            this.m_equalizerCtl.GraphBackColor = System.Drawing.Color.White;
            this.m_equalizerCtl.GraphText = "";
            this.m_equalizerCtl.GridView = true;
            this.m_equalizerCtl.Location = new System.Drawing.Point(0, 0);
            this.m_equalizerCtl.LogView = true;
            this.m_equalizerCtl.Name = "m_equalizerCtl";
            this.m_equalizerCtl.NoOfXTicks = 10;
            this.m_equalizerCtl.NoOfYTicks = 11;
            this.m_equalizerCtl.SamplingRate = 8000;
            this.m_equalizerCtl.Size = new System.Drawing.Size(1078, 272);
            this.m_equalizerCtl.TabIndex = 0;
            this.m_equalizerCtl.XMax = 4000D;
            this.m_equalizerCtl.XMin = 20D;
            this.m_equalizerCtl.YMax = 12D;
            this.m_equalizerCtl.YMin = -21D;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.enableCheckBox);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1360, 30);
            this.panel2.TabIndex = 3;
            // 
            // enableCheckBox
            // 
            this.enableCheckBox.Location = new System.Drawing.Point(10, 2);
            this.enableCheckBox.Name = "enableCheckBox";
            this.enableCheckBox.Size = new System.Drawing.Size(80, 25);
            this.enableCheckBox.TabIndex = 0;
            this.enableCheckBox.Text = "Enable";
            this.enableCheckBox.UseVisualStyleBackColor = true;
            this.enableCheckBox.CheckedChanged += new System.EventHandler(this.enableCheckBox_CheckedChanged);
            // 
            // FirSpecView
            // 
            this.AutoScroll = true;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.m_FirDesignEqSplitContainer);
            this.Controls.Add(this.toolStrip1);
            this.Name = "FirSpecView";
            this.Size = new System.Drawing.Size(1061, 542);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.FirSpecView_HelpRequested);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.m_FirDesignEqSplitContainer.Panel1.ResumeLayout(false);
            this.m_FirDesignEqSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_FirDesignEqSplitContainer)).EndInit();
            this.m_FirDesignEqSplitContainer.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton m_LoadRespToolItem;
        private System.Windows.Forms.ToolStripButton m_toolStripLoadMask;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripButton m_toolStripMaskEditor;
        private System.Windows.Forms.ToolStripButton tsbExportCoefficients;
        private System.Windows.Forms.ToolStripButton m_toolStripExpSimResp;
        private System.Windows.Forms.ToolStripButton m_toolStripExpEQPts;
        private System.Windows.Forms.ToolStripLabel toolStripLabel2;
        private System.Windows.Forms.ToolStripComboBox m_sampleRateComboBox;
        private System.Windows.Forms.ToolStripTextBox m_txtNoOfPaths;
        private System.Windows.Forms.ToolStripLabel toolStripLabel3;
        private System.Windows.Forms.ToolStripComboBox m_preMaskComboBox;
        private System.Windows.Forms.ToolStripButton m_toolStripImpEQPts;
        private System.Windows.Forms.ToolStripButton tsbImportCoefficients;
        private System.Windows.Forms.SplitContainer m_FirDesignEqSplitContainer;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ListView m_lstFirCoeffs;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private GraphControl.GraphControl m_graphCtl;
        private GraphControl.EQGraphControl m_equalizerCtl;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.CheckBox enableCheckBox;
    }
}
