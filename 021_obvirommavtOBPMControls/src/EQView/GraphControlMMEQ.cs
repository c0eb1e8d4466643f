using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GraphControl;


namespace obviro.mm.avt.OBPM_Controls.EQView
{
    /// <summary>
    /// Draw Equalizer point given EQ point data
    /// </summary>
    public class GraphControlMMEQ : GraphControl.GraphControl
    {
        Font m_textFont = null;
        List<PlotPoint> m_lstEQPoints = null;
        public event FreqGainValueChangedEvent FreqGainValueChanged;
        /// <summary>
        /// Index into m_lstEQPoints of the point under the cursor, or -1 when the cursor is over
        /// none; the value raised to listeners is this plus one.
        /// </summary>
        int m_intCurSelectedEQPt = -1;
        /// <summary>
        /// Set once the left button moves while a point is selected; mouse-up reads it to decide
        /// whether a drag ended. Mouse-up clears it.
        /// </summary>
        bool m_bTracking = false;
        private IContainer components = null;

        /// <summary>
        /// Constructor of class GraphControlMMEQ.
        /// </summary>
        public GraphControlMMEQ()
            : base()
        {

            InitializeComponent();
            // The font is created once and reused on every paint, so each point label does not
            // allocate a new font.
            m_textFont = new Font("Arial", 7F, FontStyle.Bold);
            m_lstEQPoints = new List<PlotPoint>();
        }

        /// <summary>
        /// This function is used to Draw Equalizer point given on the graph panel.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">refers to PaintEventArgs</param>
        private void m_graphControl_DerClassPaint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            //Graph panel to draw the EQ points
            DrawEqPoints(g);
        }

        /// <summary>
        /// This function is used to Draw EQ points on the graph panel.
        /// </summary>
        /// <param name="g">Graphics</param>
        private void DrawEqPoints(Graphics g)
        {
            Font strFont = m_textFont;
            int index = 0;
            foreach (PlotPoint eqCtrlPt in m_lstEQPoints)
            {
                PointF pt;
                // In log view the X value is passed through LogPoint before it is mapped to the
                // screen, so the label sits where the curve is drawn.
                if (LogView == true)
                {
                    pt = new PointF(LogPoint((float)eqCtrlPt.X), (float)eqCtrlPt.Y);
                }
                else
                {
                    pt = new PointF((float)eqCtrlPt.X, (float)eqCtrlPt.Y);
                }

                PointF pt2 = Transform(m_DataRect, m_graphRect, pt);
                // Incremented before drawing so the labels run from 1, matching the one-based
                // index raised in FreqGainValueChanged.
                index++;
                // The box starts 2 pixels up and left of the point and is 12 pixels square, so the
                // number is drawn just below and to the right of it.
                RectangleF pointRect = new RectangleF(pt2.X - 2, pt2.Y - 2, 12, 12);
                g.DrawString(index.ToString(), strFont, Brushes.Black, pointRect);
            }
        }

        /// <summary>
        /// This function to pass EQ points to draw.
        /// </summary>
        /// <param name="eqPoint">refers to EQ point.</param>
        /// <returns>None</returns>
        public void DisplayEqPoint(List<PlotPoint> eqPoint)
        {
            // An empty list leaves the current points unchanged rather than clearing the graph.
            if (eqPoint.Count > 0)
            {
                if (!ReferenceEquals(m_lstEQPoints, eqPoint))
                {
                    m_lstEQPoints.Clear();
                }
                // The list is kept by reference, not copied, so later changes the caller makes to
                // it show up on the next paint.
                m_lstEQPoints = eqPoint;
            }
        }   
  
        /// <summary>
        /// This function is used to set the Equalizer points.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">refers to MouseEventArgs</param>
        private void m_graphPanel_MouseMove(object sender, MouseEventArgs e)
        {
            // Hit testing happens only while no button is held; this keeps the selection fixed for
            // the whole drag.
            if (e.Button == MouseButtons.None)
            {
                foreach (PlotPoint eqCtrlPt in m_lstEQPoints)
                {
                    PointF pt;
                    if (LogView == true)
                    {
                        pt = new PointF(LogPoint((float)eqCtrlPt.X), (float)eqCtrlPt.Y);
                    }
                    else
                    {
                        pt = new PointF((float)eqCtrlPt.X, (float)eqCtrlPt.Y);
                    }
                    PointF pt2 = Transform(m_DataRect, m_graphRect, pt);
                    // A 6 by 6 pixel hit box is centred on the point.
                    RectangleF rect = new RectangleF(pt2.X - 3, pt2.Y - 3, 6, 6);

                    if (rect.Contains(e.X, e.Y))
                    {
                        m_intCurSelectedEQPt = m_lstEQPoints.IndexOf(eqCtrlPt);
                        this.Cursor = Cursors.Hand;
                        break;
                    }
                    else
                    {
                        // A miss on any point clears the selection, so only a hit followed by
                        // break leaves it set.
                        m_intCurSelectedEQPt = -1;
                        if (this.Cursor == Cursors.Hand)
                        {
                            this.Cursor = Cursors.Arrow;
                        }
                    }
                }
            }
            else if (e.Button == MouseButtons.Left && m_intCurSelectedEQPt > -1)
            {
                m_bTracking = true;
            }
        }

        /// <summary>
        /// This function is used to handle mouse up event of a graph panel.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">refers to MouseEventArgs</param>
        private void m_graphPanel_MouseUp(object sender, MouseEventArgs e)
        {
            if (m_bTracking == true)
            {
                int logOffset = 10;
                if (m_intCurSelectedEQPt != -1)
                {

                    // The mapping is reversed here, from screen to data space, using the release
                    // position.
                    PointF pt = Transform(m_graphRect, m_DataRect, e.Location);

                    // x = Frequency,  y = Gain
                    ushort fc = LogView == true ? (ushort)Math.Round(Math.Pow(logOffset, pt.X)) : (ushort)pt.X; // eq freq is stored in log value , x is the exponential value of log freq(db), display value
                    // Gain is rounded to one decimal place, so -3.46 becomes -3.5.
                    float gain = (float)Math.Round(pt.Y, 1); // eq gain db 
                    int pointIndex = m_intCurSelectedEQPt + 1;

                    FreqGainValueChanged?.Invoke(pointIndex, fc, gain);
                }
                m_bTracking = false;
            }

        }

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

        private void InitializeComponent()
        {
            ((ISupportInitialize)(m_graphPanel)).BeginInit();
            this.SuspendLayout();
            // 
            // m_graphPanel
            // 
            m_graphPanel.Paint += new PaintEventHandler(m_graphControl_DerClassPaint);
            m_graphPanel.MouseMove += new MouseEventHandler(m_graphPanel_MouseMove);
            m_graphPanel.MouseUp += new MouseEventHandler(m_graphPanel_MouseUp);
            // 
            // GraphControlMMEQ
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "GraphControlMMEQ";
            ((ISupportInitialize)(m_graphPanel)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
