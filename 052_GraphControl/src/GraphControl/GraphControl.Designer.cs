namespace GraphControl
{
    partial class GraphControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolStrip m_toolStrip;
        private System.Windows.Forms.ToolStripButton m_toolStripLogView;
        private System.Windows.Forms.ToolStripDropDownButton m_toolStripGraphicParam;
        private System.Windows.Forms.ToolStripMenuItem m_gridMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_plotPointsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_backColorMenuItem;
        private System.Windows.Forms.ToolStripButton m_toolStripYRange;
        private System.Windows.Forms.ToolStripButton m_toolStripYTicks;
        public System.Windows.Forms.ToolStripButton m_toolStripXRange;
        public System.Windows.Forms.ToolStripButton m_legentToolButton;
        protected System.Windows.Forms.PictureBox m_graphPanel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_toolStrip = new System.Windows.Forms.ToolStrip();
            this.m_toolStripLogView = new System.Windows.Forms.ToolStripButton();
            this.m_toolStripGraphicParam = new System.Windows.Forms.ToolStripDropDownButton();
            this.m_gridMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_plotPointsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_backColorMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_toolStripYRange = new System.Windows.Forms.ToolStripButton();
            this.m_toolStripYTicks = new System.Windows.Forms.ToolStripButton();
            this.m_toolStripXRange = new System.Windows.Forms.ToolStripButton();
            this.m_legentToolButton = new System.Windows.Forms.ToolStripButton();
            this.m_graphPanel = new System.Windows.Forms.PictureBox();
            this.m_toolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_graphPanel)).BeginInit();
            this.SuspendLayout();
            // 
            // m_toolStrip
            // 
            this.m_toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_toolStripLogView,
            this.m_toolStripGraphicParam,
            this.m_toolStripYRange,
            this.m_toolStripYTicks,
            this.m_toolStripXRange,
            this.m_legentToolButton});
            this.m_toolStrip.Location = new System.Drawing.Point(0, 0);
            this.m_toolStrip.Name = "m_toolStrip";
            this.m_toolStrip.Size = new System.Drawing.Size(400, 25);
            this.m_toolStrip.TabIndex = 0;
            // 
            // m_toolStripLogView
            // 
            this.m_toolStripLogView.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.m_toolStripLogView.Name = "m_toolStripLogView";
            this.m_toolStripLogView.Text = "Log View";
            this.m_toolStripLogView.Click += new System.EventHandler(this.m_toolStripLogView_Click);
            // 
            // m_toolStripGraphicParam
            // 
            this.m_toolStripGraphicParam.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.m_toolStripGraphicParam.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_gridMenuItem,
            this.m_plotPointsMenuItem,
            this.m_backColorMenuItem});
            this.m_toolStripGraphicParam.Name = "m_toolStripGraphicParam";
            this.m_toolStripGraphicParam.Text = "Graphic";
            // 
            // m_gridMenuItem
            // 
            this.m_gridMenuItem.Name = "m_gridMenuItem";
            this.m_gridMenuItem.Text = "Grid";
            this.m_gridMenuItem.Click += new System.EventHandler(this.m_gridMenuItem_Click);
            // 
            // m_plotPointsMenuItem
            // 
            this.m_plotPointsMenuItem.Name = "m_plotPointsMenuItem";
            this.m_plotPointsMenuItem.Text = "Plot Points";
            this.m_plotPointsMenuItem.Click += new System.EventHandler(this.m_plotPointsMenuItem_Click);
            // 
            // m_backColorMenuItem
            // 
            this.m_backColorMenuItem.Name = "m_backColorMenuItem";
            this.m_backColorMenuItem.Text = "Back Color...";
            this.m_backColorMenuItem.Click += new System.EventHandler(this.m_backColorMenuItem_Click);
            // 
            // m_toolStripYRange
            // 
            this.m_toolStripYRange.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.m_toolStripYRange.Name = "m_toolStripYRange";
            this.m_toolStripYRange.Text = "Y Range";
            this.m_toolStripYRange.Click += new System.EventHandler(this.m_toolStripYRange_Click);
            // 
            // m_toolStripYTicks
            // 
            this.m_toolStripYTicks.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.m_toolStripYTicks.Name = "m_toolStripYTicks";
            this.m_toolStripYTicks.Text = "Y Ticks";
            this.m_toolStripYTicks.Click += new System.EventHandler(this.m_toolStripYTicks_Click);
            // 
            // m_toolStripXRange
            // 
            this.m_toolStripXRange.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.m_toolStripXRange.Name = "m_toolStripXRange";
            this.m_toolStripXRange.Text = "X Range";
            this.m_toolStripXRange.Click += new System.EventHandler(this.m_toolStripXRange_Click);
            // 
            // m_legentToolButton
            // 
            this.m_legentToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.m_legentToolButton.Name = "m_legentToolButton";
            this.m_legentToolButton.Text = "Legend";
            this.m_legentToolButton.Click += new System.EventHandler(this.m_legentToolButton_Click);
            // 
            // m_graphPanel
            // 
            this.m_graphPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_graphPanel.Location = new System.Drawing.Point(0, 25);
            this.m_graphPanel.Name = "m_graphPanel";
            this.m_graphPanel.Size = new System.Drawing.Size(400, 275);
            this.m_graphPanel.TabIndex = 1;
            this.m_graphPanel.TabStop = false;
            this.m_graphPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.m_graphPanel_Paint);
            this.m_graphPanel.Resize += new System.EventHandler(this.m_graphPanel_Resize);
            // 
            // GraphControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_graphPanel);
            this.Controls.Add(this.m_toolStrip);
            this.Name = "GraphControl";
            this.Size = new System.Drawing.Size(400, 300);
            this.m_toolStrip.ResumeLayout(false);
            this.m_toolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_graphPanel)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
