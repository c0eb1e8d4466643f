/*
 * Keeps a list of curves and a data range, and draws the curves on an inner panel scaled to that
 * panel's pixel area. UpdateRects recomputes the data rectangle and the pixel plot rectangle
 * whenever the range, margins, view or size change, and again on every paint. Transform then maps
 * each point from one rectangle to the other. A paint fills the background, then draws the grid
 * and tick labels, then the clipped curves, then the border and finally the legend. Tool-strip
 * handlers go through the public properties, so check marks, repaint and change events all follow
 * from one path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GraphControl
{
    /// <summary>
    /// Plots Graph curves in a data range (XMin..XMax, YMin..YMax), linear or base-10 log on X,
    /// with grid, tick labels, axis labels and a legend. The tool strip lets the user switch log
    /// view, grid, plot points and back colour, set the Y range, the Y ticks and the X range; each
    /// change is raised through the matching NotifyEvent.
    /// </summary>
    public partial class GraphControl : UserControl
    {
        /// <summary>
        /// Fixed pixel gaps above and to the right of the plot area; the left and bottom gaps are
        /// the adjustable XMarginSize and YMarginSize.
        /// </summary>
        private const int TOP_MARGIN = 10;
        private const int RIGHT_MARGIN = 15;

        /// <summary>
        /// Curves are drawn in list order, so a later curve paints over an earlier one.
        /// </summary>
        private List<Graph> m_lstGraphs = new List<Graph>();

        /// <summary>
        /// The range is held in raw data units even in log view; only UpdateRects and PlotX take
        /// log10 of the X values.
        /// </summary>
        private double m_xmin = 0;
        private double m_xmax = 100;
        private double m_ymin = -1;
        private double m_ymax = 1;
        /// <summary>
        /// Both tick counts are divisors in DrawGridAndLabels, which is why their setters refuse
        /// values below 1.
        /// </summary>
        private int m_noOfXTicks = 10;
        private int m_noOfYTicks = 10;
        private int m_xMarginSize = 40;
        private int m_yMarginSize = 20;
        private int m_yTickPrecision = 1;
        private bool m_blnLogView = false;
        private bool m_blnGridView = true;
        private bool m_blnShowAxisLables = true;
        private bool m_blnShowLegends = true;
        private bool m_blnShowPlotPoints = false;
        private bool m_blnSetYRange = false;
        private bool m_blnSupportAutoRange = false;
        private bool m_blnFlagAutoScale = false;
        private string m_strXAxisLable = "";
        private string m_strYAxisLable = "";
        private Color m_clrGraphBack = Color.White;

        /// <summary>
        /// Data range in plot space: X is log10 of the value in log view.
        /// </summary>
        protected RectangleF m_DataRect;
        /// <summary>
        /// Plot area in pixels of m_graphPanel.
        /// </summary>
        protected RectangleF m_graphRect;

        /// <summary>
        /// Each event is invoked with no arguments; handlers read the matching property to learn
        /// the new state.
        /// </summary>
        public event NotifyEvent LogViewChanged;
        public event NotifyEvent GridViewChanged;
        public event NotifyEvent GraphBackColorChanged;
        public event NotifyEvent YAxisRangeChanged;
        public event NotifyEvent YAxisTicksChanged;

        public GraphControl()
        {
            InitializeComponent();
            // Match the tool-strip check marks to the field defaults, then compute both rectangles
            // so they hold valid sizes before the first Resize or Paint.
            m_gridMenuItem.Checked = m_blnGridView;
            m_plotPointsMenuItem.Checked = m_blnShowPlotPoints;
            m_toolStripLogView.Checked = m_blnLogView;
            m_legentToolButton.Checked = m_blnShowLegends;
            UpdateRects();
        }

        #region Properties

        /// <summary>
        /// Unlike SetXAxisRange, these range setters accept any value; an empty or reversed range
        /// makes UpdateRects use a span of 1 instead.
        /// </summary>
        public double XMin
        {
            get { return m_xmin; }
            set { m_xmin = value; UpdateRects(); m_graphPanel.Invalidate(); }
        }

        public double XMax
        {
            get { return m_xmax; }
            set { m_xmax = value; UpdateRects(); m_graphPanel.Invalidate(); }
        }

        public double YMin
        {
            get { return m_ymin; }
            set { m_ymin = value; UpdateRects(); m_graphPanel.Invalidate(); }
        }

        public double YMax
        {
            get { return m_ymax; }
            set { m_ymax = value; UpdateRects(); m_graphPanel.Invalidate(); }
        }

        public int NoOfXTicks
        {
            get { return m_noOfXTicks; }
            // A value of 0 or below is dropped without notice, which keeps the divisor in
            // DrawGridAndLabels non-zero.
            set { if (value > 0) { m_noOfXTicks = value; m_graphPanel.Invalidate(); } }
        }

        public int NoOfYTicks
        {
            get { return m_noOfYTicks; }
            set { if (value > 0) { m_noOfYTicks = value; m_graphPanel.Invalidate(); } }
        }

        /// <summary>
        /// Left margin in pixels, where the Y tick labels are drawn.
        /// </summary>
        public int XMarginSize
        {
            get { return m_xMarginSize; }
            set { m_xMarginSize = value; UpdateRects(); m_graphPanel.Invalidate(); }
        }

        /// <summary>
        /// Bottom margin in pixels, where the X tick labels are drawn.
        /// </summary>
        public int YMarginSize
        {
            get { return m_yMarginSize; }
            set { m_yMarginSize = value; UpdateRects(); m_graphPanel.Invalidate(); }
        }

        /// <summary>
        /// Number of decimals in the Y tick labels.
        /// </summary>
        public int SetYTickPrecision
        {
            get { return m_yTickPrecision; }
            // Used as the digit count of the "F" format; for example, a precision of 2 renders 0.5
            // as "0.50".
            set { if (value >= 0) { m_yTickPrecision = value; m_graphPanel.Invalidate(); } }
        }

        public bool LogView
        {
            get { return m_blnLogView; }
            set
            {
                // The event fires only on an actual change, so setting the same value twice raises
                // it once.
                if (m_blnLogView != value)
                {
                    m_blnLogView = value;
                    m_toolStripLogView.Checked = value;
                    // Required because the X edges of m_DataRect switch between raw and log10
                    // values.
                    UpdateRects();
                    m_graphPanel.Invalidate();
                    if (LogViewChanged != null)
                        LogViewChanged();
                }
            }
        }

        public bool GridView
        {
            get { return m_blnGridView; }
            set
            {
                // The grid needs only a repaint; the rectangles do not depend on it.
                if (m_blnGridView != value)
                {
                    m_blnGridView = value;
                    m_gridMenuItem.Checked = value;
                    m_graphPanel.Invalidate();
                    if (GridViewChanged != null)
                        GridViewChanged();
                }
            }
        }

        public Color GraphBackColor
        {
            get { return m_clrGraphBack; }
            set
            {
                if (m_clrGraphBack != value)
                {
                    m_clrGraphBack = value;
                    m_graphPanel.Invalidate();
                    if (GraphBackColorChanged != null)
                        GraphBackColorChanged();
                }
            }
        }

        public bool ShowAxisLables
        {
            get { return m_blnShowAxisLables; }
            set { m_blnShowAxisLables = value; m_graphPanel.Invalidate(); }
        }

        /// <summary>
        /// These switches raise no event and only keep their tool-strip check mark in step.
        /// </summary>
        public bool ShowLegends
        {
            get { return m_blnShowLegends; }
            set { m_blnShowLegends = value; m_legentToolButton.Checked = value; m_graphPanel.Invalidate(); }
        }

        public bool ShowPlotPoints
        {
            get { return m_blnShowPlotPoints; }
            set { m_blnShowPlotPoints = value; m_plotPointsMenuItem.Checked = value; m_graphPanel.Invalidate(); }
        }

        public string XAxisLable
        {
            get { return m_strXAxisLable; }
            set { m_strXAxisLable = value; m_graphPanel.Invalidate(); }
        }

        public string YAxisLable
        {
            get { return m_strYAxisLable; }
            set { m_strYAxisLable = value; m_graphPanel.Invalidate(); }
        }

        /// <summary>
        /// True once the user has fixed the Y range through the Y range dialog; an automatic
        /// range is then left alone. False again when the user picks auto range there.
        /// </summary>
        public bool SetYRange
        {
            get { return m_blnSetYRange; }
            set { m_blnSetYRange = value; }
        }

        /// <summary>
        /// Offers the auto range choice in the Y range dialog.
        /// </summary>
        public bool SupportAutoRange
        {
            get { return m_blnSupportAutoRange; }
            set { m_blnSupportAutoRange = value; }
        }

        /// <summary>
        /// Kept for the owner's auto scaling: the Y range dialog clears it, so the owner can tell a
        /// range set by the user from one it set itself through SetYAxisRange.
        /// </summary>
        public bool FlagAutoScale
        {
            get { return m_blnFlagAutoScale; }
            set { m_blnFlagAutoScale = value; }
        }

        public bool ToolStripVisable
        {
            get { return m_toolStrip.Visible; }
            set { m_toolStrip.Visible = value; }
        }

        public bool LogViewButtonVisibility
        {
            get { return m_toolStripLogView.Visible; }
            set { m_toolStripLogView.Visible = value; }
        }

        public bool GraphicParamButtonVisibillity
        {
            get { return m_toolStripGraphicParam.Visible; }
            set { m_toolStripGraphicParam.Visible = value; }
        }

        public bool SetXRageButtonVisibillity
        {
            get { return m_toolStripXRange.Visible; }
            set { m_toolStripXRange.Visible = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Null is ignored, and so is a graph that Contains already finds in the list, so each
        /// curve is drawn once.
        /// </summary>
        public void AddGraph(Graph graph)
        {
            if (graph != null && !m_lstGraphs.Contains(graph))
            {
                m_lstGraphs.Add(graph);
                m_graphPanel.Invalidate();
            }
        }

        public void RemoveGraph(Graph graph)
        {
            // Repaints only when the graph was actually in the list.
            if (m_lstGraphs.Remove(graph))
                m_graphPanel.Invalidate();
        }

        public void ClearGraphs()
        {
            m_lstGraphs.Clear();
            m_graphPanel.Invalidate();
        }

        /// <summary>
        /// Sets the Y range and raises YAxisRangeChanged. A range whose minimum is not below its
        /// maximum is ignored.
        /// </summary>
        public void SetYAxisRange(double min, double max)
        {
            // For example, (5, 5) or (2, -1) leave the range unchanged and raise no event.
            if (min >= max)
                return;
            m_ymin = min;
            m_ymax = max;
            UpdateRects();
            m_graphPanel.Invalidate();
            if (YAxisRangeChanged != null)
                YAxisRangeChanged();
        }

        /// <summary>
        /// Applies the same rule as SetYAxisRange but raises no event.
        /// </summary>
        public void SetXAxisRange(double min, double max)
        {
            if (min >= max)
                return;
            m_xmin = min;
            m_xmax = max;
            UpdateRects();
            m_graphPanel.Invalidate();
        }

        /// <summary>
        /// Moves the left edge of the plot area to x pixels, leaving room for wide Y labels.
        /// </summary>
        public void RelocateGraphRect_X(int x)
        {
            // Goes through the property so that UpdateRects and the repaint run; for example, x =
            // 60 moves the left edge to 60 px and narrows the plot by 20 px compared with the
            // default of 40.
            XMarginSize = x;
        }

        /// <summary>
        /// Base-10 log used for the X axis in log view; values at or below 0 map to 0.
        /// </summary>
        protected float LogPoint(float value)
        {
            // A non-positive value lands where the value 1 would; an XMin of 0 in log view
            // therefore gives a left edge of 0, the position of 1.
            if (value <= 0)
                return 0;
            return (float)Math.Log10(value);
        }

        /// <summary>
        /// Linear map between two rectangles with Y flipped, since values grow upward and screen Y
        /// grows downward. Calling it with the rectangles swapped gives the inverse.
        /// </summary>
        protected PointF Transform(RectangleF from, RectangleF to, PointF pt_src)
        {
            // Example: with from = (0, -1, 100, 2) and the data point (50, 0), X becomes to.Left +
            // to.Width/2 and Y becomes to.Bottom - to.Height/2, the centre of the plot.
            PointF dst = new PointF
            {
                X = ((pt_src.X - from.Left) / from.Width) * to.Width + to.Left,
                Y = to.Bottom - (pt_src.Y - from.Top) / from.Height * to.Height
            };
            return dst;
        }

        /// <summary>
        /// X of a data point in plot space.
        /// </summary>
        protected float PlotX(double x)
        {
            // For example, x = 1000 becomes 3 in log view and stays 1000 in linear view.
            return m_blnLogView ? LogPoint((float)x) : (float)x;
        }

        private void UpdateRects()
        {
            // Example in log view: XMin 10 and XMax 10000 give a left edge of 1 and a width of 3.
            float xLeft = PlotX(m_xmin);
            float xRight = PlotX(m_xmax);
            float width = xRight - xLeft;
            float height = (float)(m_ymax - m_ymin);
            // A zero or negative span is replaced by 1, so Transform never divides by zero.
            m_DataRect = new RectangleF(xLeft, (float)m_ymin, width > 0 ? width : 1, height > 0 ? height : 1);

            Rectangle client = m_graphPanel.ClientRectangle;
            // The pixel area is the panel minus both margins on each axis, kept at least 1 px wide
            // and high.
            float w = client.Width - m_xMarginSize - RIGHT_MARGIN;
            float h = client.Height - m_yMarginSize - TOP_MARGIN;
            m_graphRect = new RectangleF(client.Left + m_xMarginSize, client.Top + TOP_MARGIN, w > 1 ? w : 1, h > 1 ? h : 1);
        }

        #endregion

        #region Drawing

        private void m_graphPanel_Resize(object sender, EventArgs e)
        {
            // Resize and Paint both recompute the rectangles, so a paint always uses the current
            // panel size.
            UpdateRects();
            m_graphPanel.Invalidate();
        }

        private void m_graphPanel_Paint(object sender, PaintEventArgs e)
        {
            UpdateRects();
            Graphics g = e.Graphics;
            // A colour set to Color.Empty falls back to white.
            using (SolidBrush backBrush = new SolidBrush(m_clrGraphBack.IsEmpty ? Color.White : m_clrGraphBack))
            {
                g.FillRectangle(backBrush, m_graphRect);
            }

            // The grid is drawn before the curves so the curves lie on top of it.
            DrawGridAndLabels(g);

            Region oldClip = g.Clip;
            // The clip keeps the curves out of the margins that hold the tick labels; the old clip
            // is restored for the border and legend.
            g.SetClip(m_graphRect);
            foreach (Graph graph in m_lstGraphs)
            {
                DrawGraph(g, graph);
            }
            g.Clip = oldClip;

            // The border is drawn after the curves and covers the edge ticks, which the grid
            // skips.
            g.DrawRectangle(Pens.Black, m_graphRect.X, m_graphRect.Y, m_graphRect.Width, m_graphRect.Height);

            if (m_blnShowLegends)
                DrawLegends(g);
        }

        private void DrawGraph(Graphics g, Graph graph)
        {
            List<PointF> screenPts = new List<PointF>(graph.m_pointsList.Count);
            foreach (PlotPoint pt in graph.m_pointsList)
            {
                // Log(0) is undefined, so such points are left out in log view.
                if (m_blnLogView && pt.X <= 0)
                    continue;
                screenPts.Add(Transform(m_DataRect, m_graphRect, new PointF(PlotX(pt.X), (float)pt.Y)));
            }

            using (Pen pen = new Pen(graph.GraphColor, 1.5f))
            {
                // DrawLines needs at least two points; a single point shows only as a marker when
                // plot points are on.
                if (screenPts.Count > 1)
                    g.DrawLines(pen, screenPts.ToArray());
                if (m_blnShowPlotPoints)
                {
                    foreach (PointF p in screenPts)
                        g.DrawRectangle(pen, p.X - 2, p.Y - 2, 4, 4);
                }
            }
        }

        private void DrawGridAndLabels(Graphics g)
        {
            Font font = this.Font;
            using (Pen gridPen = new Pen(Color.LightGray))
            {
                gridPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;

                for (int i = 0; i <= m_noOfXTicks; i++)
                {
                    // Ticks are evenly spaced in plot space; for example, in log view with a left
                    // edge of 1, a width of 3 and 10 ticks, tick 5 lies at 2.5.
                    float plotX = m_DataRect.Left + m_DataRect.Width * i / m_noOfXTicks;
                    float screenX = m_graphRect.Left + m_graphRect.Width * i / m_noOfXTicks;
                    // Only the interior ticks get grid lines, because the border already draws the
                    // edges.
                    if (m_blnGridView && i > 0 && i < m_noOfXTicks)
                        g.DrawLine(gridPen, screenX, m_graphRect.Top, screenX, m_graphRect.Bottom);
                    if (m_blnShowAxisLables)
                    {
                        // In log view, Math.Pow undoes the log, so the tick at 2.5 is labelled
                        // with 10^2.5.
                        double value = m_blnLogView ? Math.Pow(10, plotX) : plotX;
                        // Values of magnitude 10 or more are rounded to whole numbers and smaller
                        // ones to 2 decimals; for example, 316.23 becomes 316 and 0.456 becomes
                        // 0.46.
                        string text = Math.Round(value, Math.Abs(value) >= 10 ? 0 : 2).ToString();
                        SizeF size = g.MeasureString(text, font);
                        // Each label is centred under its tick, 2 px below the plot.
                        g.DrawString(text, font, Brushes.Black, screenX - size.Width / 2, m_graphRect.Bottom + 2);
                    }
                }

                for (int i = 0; i <= m_noOfYTicks; i++)
                {
                    // Y is never logarithmic; for example, the range -1..1 with 10 ticks gives -1,
                    // -0.8, … up to 1.
                    double value = m_ymin + (m_ymax - m_ymin) * i / m_noOfYTicks;
                    // Tick 0 sits at the bottom edge and the last tick at the top.
                    float screenY = m_graphRect.Bottom - m_graphRect.Height * i / m_noOfYTicks;
                    if (m_blnGridView && i > 0 && i < m_noOfYTicks)
                        g.DrawLine(gridPen, m_graphRect.Left, screenY, m_graphRect.Right, screenY);
                    if (m_blnShowAxisLables)
                    {
                        string text = value.ToString("F" + m_yTickPrecision.ToString());
                        SizeF size = g.MeasureString(text, font);
                        // Each label is right-aligned 2 px left of the plot and vertically centred
                        // on its tick.
                        g.DrawString(text, font, Brushes.Black, m_graphRect.Left - size.Width - 2, screenY - size.Height / 2);
                    }
                }
            }

            if (m_blnShowAxisLables)
            {
                if (!string.IsNullOrEmpty(m_strXAxisLable))
                {
                    SizeF size = g.MeasureString(m_strXAxisLable, font);
                    // The X axis label sits inside the plot, in the bottom-right corner above the
                    // tick labels.
                    g.DrawString(m_strXAxisLable, font, Brushes.Black, m_graphRect.Right - size.Width, m_graphRect.Bottom - size.Height - 2);
                }
                if (!string.IsNullOrEmpty(m_strYAxisLable))
                {
                    // The Y axis label sits inside the plot, at the top-left corner.
                    g.DrawString(m_strYAxisLable, font, Brushes.Black, m_graphRect.Left + 2, m_graphRect.Top + 2);
                }
            }
        }

        private void DrawLegends(Graphics g)
        {
            Font font = this.Font;
            // Legend rows stack downward from 4 px below the top of the plot, one row per named
            // graph.
            float y = m_graphRect.Top + 4;
            foreach (Graph graph in m_lstGraphs)
            {
                // A graph's ToString text is its legend name; an empty name gets no row and takes
                // no space.
                string name = graph.ToString();
                if (string.IsNullOrEmpty(name))
                    continue;
                SizeF size = g.MeasureString(name, font);
                // Each row is right-aligned: a 16 px sample line, a 4 px gap, then the name, which
                // ends 4 px from the right edge.
                float x = m_graphRect.Right - size.Width - 24;
                using (Pen pen = new Pen(graph.GraphColor, 2))
                {
                    g.DrawLine(pen, x, y + size.Height / 2, x + 16, y + size.Height / 2);
                }
                g.DrawString(name, font, Brushes.Black, x + 20, y);
                y += size.Height;
            }
        }

        #endregion

        #region Tool strip

        private void m_toolStripLogView_Click(object sender, EventArgs e)
        {
            // Each toggle goes through its property, so the check mark, the repaint and any change
            // event all follow.
            LogView = !LogView;
        }

        private void m_gridMenuItem_Click(object sender, EventArgs e)
        {
            GridView = !GridView;
        }

        private void m_plotPointsMenuItem_Click(object sender, EventArgs e)
        {
            ShowPlotPoints = !ShowPlotPoints;
        }

        private void m_legentToolButton_Click(object sender, EventArgs e)
        {
            ShowLegends = !ShowLegends;
        }

        private void m_backColorMenuItem_Click(object sender, EventArgs e)
        {
            using (ColorDialog dlg = new ColorDialog())
            {
                dlg.Color = m_clrGraphBack;
                // Cancelling the colour dialog leaves the colour unchanged.
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    GraphBackColor = dlg.Color;
            }
        }

        /// <summary>
        /// A range typed by the user sets SetYRange and clears FlagAutoScale before
        /// YAxisRangeChanged is raised; choosing auto range clears SetYRange.
        /// </summary>
        private void m_toolStripYRange_Click(object sender, EventArgs e)
        {
            using (RangeDlg dlg = new RangeDlg(m_ymin, m_ymax, m_blnSupportAutoRange, m_blnSetYRange))
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;
                // Choosing auto range leaves YMin and YMax as they are and raises no event.
                if (m_blnSupportAutoRange && dlg.AutoRange)
                {
                    m_blnSetYRange = false;
                    return;
                }
                m_blnSetYRange = true;
                m_blnFlagAutoScale = false;
                // A min not below the max is dropped by SetYAxisRange, even though SetYRange has
                // already been set.
                SetYAxisRange(dlg.MIN_VAL, dlg.MAX_VAL);
            }
        }

        private void m_toolStripYTicks_Click(object sender, EventArgs e)
        {
            using (NoOfTicksDlg dlg = new NoOfTicksDlg(1, 50, m_noOfYTicks))
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;
                // The NoOfYTicks setter ignores a value below 1.
                NoOfYTicks = dlg.NO_OF_TICKS;
                // Raised on every OK, even when the tick count is unchanged.
                if (YAxisTicksChanged != null)
                    YAxisTicksChanged();
            }
        }

        private void m_toolStripXRange_Click(object sender, EventArgs e)
        {
            using (RangeDlg dlg = new RangeDlg(m_xmin, m_xmax, false, true))
            {
                // A min not below the max is dropped by SetXAxisRange without notice.
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    SetXAxisRange(dlg.MIN_VAL, dlg.MAX_VAL);
            }
        }

        #endregion
    }
}
