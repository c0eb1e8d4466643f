namespace MonitoringGraphicControl
{
    partial class MonitoringGraphicControl
    {
        private System.ComponentModel.IContainer components = null;
        private GraphControl.GraphControl m_graphControl;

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
            this.m_graphControl = new GraphControl.GraphControl();
            this.SuspendLayout();
            // 
            // m_graphControl
            // 
            this.m_graphControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_graphControl.GraphBackColor = System.Drawing.Color.Empty;
            this.m_graphControl.GraphicParamButtonVisibillity = true;
            this.m_graphControl.GridView = true;
            this.m_graphControl.Location = new System.Drawing.Point(0, 0);
            this.m_graphControl.LogView = false;
            this.m_graphControl.LogViewButtonVisibility = true;
            this.m_graphControl.Name = "m_graphControl";
            this.m_graphControl.NoOfXTicks = 10;
            this.m_graphControl.NoOfYTicks = 10;
            this.m_graphControl.SetYRange = false;
            this.m_graphControl.ShowAxisLables = true;
            this.m_graphControl.ShowLegends = true;
            this.m_graphControl.ShowPlotPoints = false;
            this.m_graphControl.Size = new System.Drawing.Size(765, 310);
            this.m_graphControl.TabIndex = 0;
            this.m_graphControl.XAxisLable = "";
            this.m_graphControl.XMarginSize = 20;
            this.m_graphControl.XMax = 100D;
            this.m_graphControl.XMin = 0D;
            this.m_graphControl.YAxisLable = "";
            this.m_graphControl.YMarginSize = 20;
            this.m_graphControl.YMax = 1D;
            this.m_graphControl.YMin = -1D;
            // 
            // MonitoringGraphicControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_graphControl);
            this.Name = "MonitoringGraphicControl";
            this.Size = new System.Drawing.Size(765, 310);
            this.ResumeLayout(false);
        }
    }
}
