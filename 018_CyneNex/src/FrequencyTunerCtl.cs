/*
 * Draws an interactive band tuner: a log-frequency horizontal axis with a vertical gain axis,
 * vertical crossover lines between bands, and a trapezoid per band whose top edge sits at that
 * band's gain. Values live in two lists, crossover points and gain points, and every change flows
 * through the same chain: update the value, recompute the pixel hit regions from it via Transform,
 * then invalidate the picture box so its Paint handler redraws grid, crossovers and gain bands in
 * that order. Mouse hover picks a crossover or gain handle, left-drag moves it, and a click
 * elsewhere selects a band. Value changes are reported through FreqGainValuesChanged unless
 * SetMBDRCData is loading values in bulk.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CyneNex
{
    public partial class FrequencyTunerCtl : UserControl
    {
        /// <summary>
        /// Set only for the length of SetMBDRCData so the per-point change handlers do not raise
        /// FreqGainValuesChanged once for every value copied in.
        /// </summary>
        Boolean m_blnSetOperationInProgress = false;
        /// <summary>
        /// Pixel area of the plot inside the picture box, inset by the margins below; Left and Top
        /// are fixed in the constructor, while Width and Height are refreshed on resize.
        /// </summary>
        private RectangleF m_graphRect;
        /// <summary>
        /// Plot area in data units: X runs from log10(40) ≈ 1.60 to log10(24000) ≈ 4.38, and Y runs
        /// from -24 to 24. Its Top is the minimum gain, and Transform flips Y so that larger gains
        /// appear higher on screen.
        /// </summary>
        private RectangleF m_DataRect;
        /// <summary>
        /// Frequencies in Hz where vertical grid lines and their labels are drawn.
        /// </summary>
        float[] m_xDivArray;
        /// <summary>
        /// Gain levels where horizontal grid lines and their labels are drawn.
        /// </summary>
        float[] m_yDivArray;
        /// <summary>
        /// Pixel margin at the left and right of the plot; it also sets the half-width of crossover
        /// handles and their hit areas.
        /// </summary>
        int m_intXmarg = 5;
        /// <summary>
        /// Pixel margin at the top and bottom of the plot; it also sets the height of the crossover
        /// handle polygon.
        /// </summary>
        int m_intYmarg = 10;
        /// <summary>
        /// Lowest frequency shown, in Hz, and the left edge of the first band.
        /// </summary>
        float m_intXMin = 40;
        /// <summary>
        /// Highest frequency shown, in Hz; SampleRate replaces it with half the sample rate.
        /// </summary>
        float m_intXMax = 24000;        
        /// <summary>
        /// Gain axis range; SetGainValue rejects values outside it.
        /// </summary>
        float m_intYMin = -24;
        float m_intYMax = 24;
        /// <summary>
        /// Index of the highlighted band; it is drawn with a more opaque fill.
        /// </summary>
        private int m_intCurrentBand;
        private double m_logBase = 10;
        private bool m_blnLogScale = true;
        private List<FrequencyPoint> m_lstFreqBands;
        /// <summary>
        /// One gain point per band, so this list always holds one more entry than m_lstFreqBands.
        /// </summary>
        private List<GainPoint> m_lstGainPts;
        /// <summary>
        /// Numeric entry boxes, one per crossover, kept index-aligned with m_lstFreqBands; each
        /// box's Tag stores its index.
        /// </summary>
        private List<DataTextControl> m_lstTxtControls;
        /// <summary>
        /// Band count, kept between 1 and 5 by the Bands setter.
        /// </summary>
        private int m_intNoOfBands = 5;

        /// <summary>
        /// Raised with the current crossover and gain arrays whenever a point reports a change,
        /// except while SetMBDRCData runs.
        /// </summary>
        public event FreqGainValuesChangedEvent FreqGainValuesChanged;
        /// <summary>
        /// Raised only when the user's mouse action changes the band, not when CurrentBand is
        /// assigned in code.
        /// </summary>
        public event BandSelectionChangedEvent BandSelectionChanged;
        public int CurrentBand
        {
            get
            {
                return m_intCurrentBand;
            }

            set
            {
                // Accepts only 0 through 4, whatever the current band count is, and repaints only
                // when the value actually changes.
                if ((value >= 0 && value <= 4) && (m_intCurrentBand != value))
                {
                    m_intCurrentBand = value;

                    Refresh();
                }
            }
        }


        public int Bands
        {
            get
            {
                return m_intNoOfBands;
            }

            set
            {
                // Out-of-range counts are silently ignored. A valid count rebuilds crossovers,
                // gains and text boxes in that order, because the text boxes are created from the
                // crossover list.
                if (value >= 1 && value <= 5)
                {
                    m_intNoOfBands = value;

                    // With one band there are no crossover points, so MouseMove's crossover loop
                    // never runs and cannot reset this index; clearing it here stops a stale index
                    // from leaving a drag on a crossover that no longer exists.
                    if (m_intNoOfBands == 1)
                        m_intCurFreqPtIndex = -1;

                    InitializeFreqBandValues();
                    InitializeGainBandValues();
                    InitializeTextControls();
                    this.pictureBox1.Invalidate();
                }
            }
        }

        /// <summary>
        /// Write-only. Values of 8000 or lower are ignored, since the test against m_intXMin is
        /// always weaker than the 8000 check.
        /// </summary>
        public UInt32 SampleRate
        {
            set
            {
                if (value > m_intXMin && value >= 8000)
                {
                    // The top frequency becomes the Nyquist limit, using integer division: for
                    // example, 44100 gives 22050 and 48000 gives 24000.
                    m_intXMax = value / 2;
                    for (int i = 0; i < m_lstTxtControls.Count; i++)
                    {
                        m_lstTxtControls[i].DataMin = m_intXMin;
                        m_lstTxtControls[i].DataMax = m_intXMax;
                    }

                    // The data rectangle must be rebuilt here because its width depends on log10
                    // of the new maximum.
                    m_DataRect = new RectangleF(LogPoint(m_intXMin), m_intYMin, LogPoint(m_intXMax) - LogPoint(m_intXMin), m_intYMax - m_intYMin);

                    for (int i = 0; i < m_lstFreqBands.Count; i++)
                    {
                        // Crossovers above the new maximum are pulled down to it through
                        // SetFrequencyValue, which also keeps the lower crossovers in order.
                        if (m_lstFreqBands[i].FrequencyValue > m_intXMax)
                            SetFrequencyValue(i, (long)m_intXMax);
                    }
                    InitializeFreqencyBandRegions();
                    InitializeGainBandRegions();
                    this.pictureBox1.Invalidate();
                }
            }
        }

        #region CONSTRUCTOR

        public FrequencyTunerCtl()
        {

            InitializeComponent();

            // Double buffering with user painting stops flicker, and ResizeRedraw repaints the
            // control whenever it is resized.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.UserPaint, true);

            m_lstFreqBands = new List<FrequencyPoint>(m_intNoOfBands - 1);
            m_lstGainPts = new List<GainPoint>(m_intNoOfBands);
            m_lstTxtControls = new List<DataTextControl>(m_intNoOfBands - 1);
            m_xDivArray = new float[] { 32, 64, 128, 256, 512, 1000, 2000, 4000, 8000, 16000 };
            m_yDivArray = new float[] { -18, -12, -6, 0, 6, 12, 18 };

            // The graph area is inset from the picture box by m_intXmarg on the left and right and
            // by m_intYmarg on the top and bottom; the Resize handlers later update only its size.
            m_graphRect = new RectangleF(pictureBox1.ClientRectangle.Left + m_intXmarg, pictureBox1.ClientRectangle.Top + m_intYmarg, pictureBox1.ClientRectangle.Width - 2 * m_intXmarg, pictureBox1.ClientRectangle.Height - 2 * m_intYmarg);
            m_DataRect = new RectangleF(LogPoint(m_intXMin), m_intYMin, LogPoint(m_intXMax) - LogPoint(m_intXMin), m_intYMax - m_intYMin);

            // Crossovers must exist before the text boxes, which read their values; gain regions
            // depend on the crossovers as well.
            InitializeFreqBandValues();
            InitializeGainBandValues();
            InitializeTextControls();

            // Because the field already starts at 0, the setter's change check skips its refresh
            // here.
            CurrentBand = 0;

            // The resize handlers are hooked only after every list is filled, since they recompute
            // regions from those lists.
            this.m_freqTableLayout.Resize += new System.EventHandler(this.m_freqTableLayout_Resize);
            this.pictureBox1.Resize += new System.EventHandler(this.pictureBox1_Resize); 
        }

        #endregion

        #region DRAW

        /// <summary>
        /// Draws dotted grid lines at the fixed divisions, labelling frequencies along the top edge
        /// of the picture box and gains along its left edge.
        /// </summary>
        private void DrawGridLines(Graphics graphics)
        {
            Brush _brush = new SolidBrush(Color.FromArgb(100, 255, 128, 64));
            Pen _pen = new Pen(_brush, .1f);
            _pen.DashStyle = DashStyle.Dot;

            int dx;
            for (dx = 0; dx < m_xDivArray.Length; dx++)
            {
                PointF wSrc = Transform(m_DataRect, m_graphRect, new PointF(LogPoint(m_xDivArray[dx]), m_intYMin));
                PointF wDst = Transform(m_DataRect, m_graphRect, new PointF(LogPoint(m_xDivArray[dx]), m_intYMax));
                graphics.DrawLine(_pen, wSrc, wDst);

                string strXDivUnit;
                // Whole thousands are shortened with a "k" suffix: 1000 becomes "1k" and 16000
                // becomes "16k", while 512 stays "512".
                strXDivUnit = (m_xDivArray[dx]%1000) == 0 ? ((int)(m_xDivArray[dx] / 1000)).ToString() + "k" : m_xDivArray[dx].ToString();

                Font txtFont = new Font("Arial", 7,FontStyle.Bold);
                SizeF size = graphics.MeasureString(strXDivUnit, txtFont);

                PointF txtPoint = new PointF();
                // The label is centred horizontally on its grid line.
                txtPoint.X = wSrc.X - (size.Width / 2);
                txtPoint.Y = pictureBox1.ClientRectangle.Top;
                graphics.DrawString(strXDivUnit, txtFont, Brushes.WhiteSmoke, txtPoint);
                txtFont.Dispose();
            }

            for (dx = 0; dx < m_yDivArray.Length; dx++)
            {
                PointF wSrc = Transform(m_DataRect, m_graphRect, new PointF(LogPoint(m_intXMin), m_yDivArray[dx]));
                PointF wDst = Transform(m_DataRect, m_graphRect, new PointF(LogPoint(m_intXMax), m_yDivArray[dx]));
                graphics.DrawLine(_pen, wSrc, wDst);

                string strYDivUnit;
                strYDivUnit = m_yDivArray[dx].ToString();

                Font txtFont = new Font("Arial", 7, FontStyle.Bold);
                SizeF size = graphics.MeasureString(strYDivUnit, txtFont);

                PointF txtPoint = new PointF();
                txtPoint.X = pictureBox1.ClientRectangle.Left;
                // The label is centred vertically on its grid line.
                txtPoint.Y = wSrc.Y - size.Height / 2;
                graphics.DrawString(strYDivUnit, txtFont, Brushes.WhiteSmoke, txtPoint);
                txtFont.Dispose();
            }

            _brush.Dispose();
            _pen.Dispose();
        }

        /// <summary>
        /// Draws each crossover as a full-height white line, with a dark pointer polygon at its
        /// bottom end, which is the pixel position of the minimum gain.
        /// </summary>
        private void DrawFreqencyBands(Graphics g)
        {
            Brush brush = new SolidBrush(Color.White);
            Pen dash_pen = new Pen(brush);

            Brush _brush = new SolidBrush(SystemColors.ControlDarkDark);

            for (int i = 0; i < m_lstFreqBands.Count; i++)
            {
                PointF pt1 = Transform(m_DataRect, m_graphRect, new PointF(LogPoint(m_lstFreqBands[i].FrequencyValue), m_intYMin));
                PointF pt2 = Transform(m_DataRect, m_graphRect, new PointF(LogPoint(m_lstFreqBands[i].FrequencyValue), m_intYMax));

                g.DrawLine(dash_pen, pt1, pt2);

                g.FillPolygon(_brush, GetFreqPolygonPts(pt1));
            }
        }

        /// <summary>
        /// Fills one trapezoid per band. Its top edge spans the band's frequency range at the
        /// band's gain, and its sides slope down at 60 degrees to the bottom of the plot, so the
        /// shape widens toward the bottom.
        /// </summary>
        private void DrawGainBands(Graphics g)
        {           
            Brush fillbrush = new SolidBrush(Color.FromArgb(75, 100, 150, 255));
            Brush fillbrush1 = new SolidBrush(Color.FromArgb(150, 100, 150, 255));
            float angle = 60;
            float rad = (float)(angle * Math.PI / 180.0);
            // 6 / tan 60° ≈ 3.46, so the reference frequency is about 43.46 Hz. Its pixel distance
            // from the left edge, about 4 px at the default size, becomes the inset iDiffx of each
            // trapezoid's top corners.
            float xdiff = (float)Math.Abs(-6 / Math.Tan(rad));
            xdiff += m_intXMin;
            PointF pt = Transform(m_DataRect, m_graphRect, new PointF(LogPoint(xdiff), 0));

            float iDiffx = pt.X - m_graphRect.Left;
            PointF[] Points;

            for (int i = 0; i < m_lstGainPts.Count; i++)
            {
                long xval1 = (long)m_intXMin;
                long xval2 = (long)m_intXMax;
                if (m_lstFreqBands.Count > 0)
                {
                    // Band i spans from crossover i-1 to crossover i; the first band starts at
                    // m_intXMin, the last band ends at m_intXMax, and a single band covers the
                    // whole range.
                    if (i == 0)
                    {
                        xval1 = (long)m_intXMin;
                        xval2 = m_lstFreqBands[0].FrequencyValue;
                    }
                    else if (i == (m_lstGainPts.Count - 1))
                    {
                        xval1 = m_lstFreqBands[i - 1].FrequencyValue;
                        xval2 = (long)m_intXMax;
                    }
                    else
                    {
                        xval1 = m_lstFreqBands[i - 1].FrequencyValue;
                        xval2 = m_lstFreqBands[i].FrequencyValue;
                    }
                }
                PointF pt1 = Transform(m_DataRect, m_graphRect, new PointF(LogPoint(xval1), m_lstGainPts[i].GainValue));
                PointF pt2 = Transform(m_DataRect, m_graphRect, new PointF(LogPoint(xval2), m_lstGainPts[i].GainValue));

                float slope = (float)Math.Tan(rad);
                // Each line has the form y = m x + c through an inset top corner. The left side
                // uses slope -tan 60°, and the right side uses +tan 60°; because screen Y grows
                // downward, both sides flare outward.
                float c1 = (float)(pt1.Y - (-slope) * (pt1.X + iDiffx));
                float c2 = (float)(pt2.Y - (slope) * (pt2.X - iDiffx));
                float x3 = (float)(((m_graphRect.Bottom - c1) / -slope));
                float x4 = (float)(((m_graphRect.Bottom - c2) / slope));

                PointF pt3 = new PointF(x3, m_graphRect.Bottom);
                PointF pt4 = new PointF(x4, m_graphRect.Bottom);

                Points = new PointF[4];
                // The outer edges of the first and last bands are pinned to the plot borders
                // instead of sloping.
                Points[0] = new PointF(i == 0 ? m_graphRect.Left : pt1.X + iDiffx, pt1.Y);
                Points[1] = new PointF( i == (m_lstGainPts.Count - 1) ? m_graphRect.Right : pt2.X - iDiffx, pt2.Y);
                Points[2] = new PointF(i == (m_lstGainPts.Count - 1) ? m_graphRect.Right : pt4.X, pt4.Y);
                Points[3] = new PointF(i == 0 ? m_graphRect.Left : pt3.X, pt3.Y);

                if (i == m_intCurrentBand)
                    g.FillPolygon(fillbrush1, Points);
                else
                    g.FillPolygon(fillbrush, Points);

                Brush graybrush = new SolidBrush(Color.FromArgb(75,255, 128,64));
                // Highlights the gain handle's hit rectangle so the user can see where to grab.
                g.FillRectangle(graybrush, m_lstGainPts[i].GainRegion);
            }
        }

        #endregion

        #region EVENT_HANDLERS
        /// <summary>
        /// Repainting the user control also forces the picture box, where all drawing happens, to
        /// repaint.
        /// </summary>
        private void FrequencyTunerCtl_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                pictureBox1.Invalidate();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,"Error!!!");
            }
        }

        /// <summary>
        /// The bottom text-box strip auto-sizes, so changes in its height resize the plot area;
        /// coordinates and hit regions must be recomputed before the redraw.
        /// </summary>
        private void m_freqTableLayout_Resize(object sender, EventArgs e)
        {
            try
            {
                InitializeDrawingCoordinates();
                InitializeFreqencyBandRegions();
                InitializeGainBandRegions();

                Invalidate();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error!!!");
            }
        }

        private void pictureBox1_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // Paint order matters: the background comes first, then the grid, then the
                // crossovers, and the gain bands last, so their translucent fills lie on top.
                Brush _blackbrush = new SolidBrush(Color.FromArgb(0,0,0));
                e.Graphics.FillRectangle(_blackbrush, pictureBox1.ClientRectangle);

                // Draw the coordinate grid
                DrawGridLines(e.Graphics);

                //Draw Y Lines
                DrawFreqencyBands(e.Graphics);

                DrawGainBands(e.Graphics);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void pictureBox1_Resize(object sender, EventArgs e)
        {
            try
            {
                InitializeDrawingCoordinates();
                InitializeFreqencyBandRegions();
                InitializeGainBandRegions();
                pictureBox1.Invalidate();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error!!!");
            }
        }

        private int m_intCurFreqPtIndex;
        private int m_intCurGainPtIndex;
        /// <summary>
        /// With no button pressed, this records which handle is under the pointer, checking
        /// crossovers first and returning on the first hit. With the left button held, it drags the
        /// recorded handle.
        /// </summary>
        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.None)
                {
                    int i = 0;
                    foreach (FrequencyPoint fp in m_lstFreqBands)
                    {
                        if (fp.IsFreqBandSelected(e.Location))
                        {
                            this.Cursor = Cursors.VSplit;
                            m_intCurFreqPtIndex = i;
                            return;
                        }
                        else
                        {
                            // Each miss resets the index and cursor, so after the loop they
                            // reflect "none" unless a later point matched and returned.
                            m_intCurFreqPtIndex = -1;
                            this.Cursor = Cursors.Arrow;
                        }
                        i++;
                    }

                    i = 0;
                    foreach (GainPoint fp in m_lstGainPts)
                    {
                        if (fp.IsGainRegionSelected(e.Location))
                        {
                            this.Cursor = Cursors.HSplit;
                            m_intCurGainPtIndex = i;
                            return;
                        }
                        else
                        {
                            m_intCurGainPtIndex = -1;
                            this.Cursor = Cursors.Arrow;
                        }
                        i++;
                    }
                }
                else if (e.Button == MouseButtons.Left)
                {
                    if (m_intCurFreqPtIndex != -1)
                    {
                        // Inverse transform from pixels to data space. X comes back as log10(Hz),
                        // so 10^X recovers the frequency; for example, X = 3 gives 1000 Hz. This
                        // matches LogPoint only while the scale is base-10 logarithmic.
                        PointF p = Transform(m_graphRect, m_DataRect, new PointF(e.X, e.Y));
                        long val = (long)(Math.Round(Math.Pow(10, p.X)));
                        SetFrequencyValue(m_intCurFreqPtIndex, val);
                    }
                    else if (m_intCurGainPtIndex != -1)
                    {
                        PointF p1 = Transform(m_graphRect, m_DataRect, new PointF(e.X, e.Y));
                        float y = p1.Y;
                        // Out-of-range gains are ignored by SetGainValue, so dragging above or
                        // below the plot leaves the gain at its last in-range value.
                        SetGainValue(m_intCurGainPtIndex, y);
                        if (CurrentBand != m_intCurGainPtIndex)
                        {
                            // Dragging a band's gain also selects that band.
                            CurrentBand = m_intCurGainPtIndex;
                            if (BandSelectionChanged != null)
                                BandSelectionChanged(CurrentBand);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error!!!");
            }
        }

        /// <summary>
        /// Handles a click only when the pointer is over no handle, as recorded by the last hover
        /// in MouseMove. It finds the band whose frequency span contains the click and selects it
        /// if the click is at or below that band's gain level.
        /// </summary>
        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (m_intCurGainPtIndex == -1 && m_intCurFreqPtIndex == -1)
                {
                    PointF p = Transform(m_graphRect, m_DataRect, new PointF(e.X, e.Y));
                    long val = (long)(Math.Round(Math.Pow(10, p.X)));
                    for (int i = 0; i < Bands; i++)
                    {
                        if (i == 0)
                        {
                            // A single band has no crossovers, so band 0 matches wherever the
                            // click lands.
                            if ((Bands == 1) || (val >= m_intXMin && val <= m_lstFreqBands[0].FrequencyValue))
                            {
                                // In data units, a smaller Y means lower on screen, so this
                                // accepts clicks inside or under the band's trapezoid top.
                                if (CurrentBand != i && (p.Y <= m_lstGainPts[i].GainValue))
                                {
                                    CurrentBand = 0;
                                    if (BandSelectionChanged != null)
                                        BandSelectionChanged(CurrentBand);
                                }
                                // The search stops at the first band that contains the frequency,
                                // even when the click is above its gain and nothing gets selected.
                                break;
                            }
                        }
                        else if (i == (Bands - 1))
                        {
                            if (val >= m_lstFreqBands[i - 1].FrequencyValue && val <= m_intXMax)
                            {
                                if (CurrentBand != i && (p.Y <= m_lstGainPts[i].GainValue))
                                {
                                    CurrentBand = i;
                                    if (BandSelectionChanged != null)
                                        BandSelectionChanged(CurrentBand);
                                }
                                break;
                            }
                        }
                        else
                        {
                            if (val >= m_lstFreqBands[i - 1].FrequencyValue && val <= m_lstFreqBands[i].FrequencyValue)
                            {
                                if (CurrentBand != i && (p.Y <= m_lstGainPts[i].GainValue))
                                {
                                    CurrentBand = i;
                                    if (BandSelectionChanged != null)
                                        BandSelectionChanged(CurrentBand);
                                }
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,"Error!!!");
            }
        }
        #endregion

        #region PRIVATE_FUNCTIONS

        /// <summary>
        /// Moves one crossover while keeping the list in ascending order. Lower crossovers above
        /// the new value and higher crossovers below it are set equal to it. Example: [1000, 2000,
        /// 3000, 4000] with index 1 set to 3500 becomes [1000, 3500, 3500, 4000].
        /// </summary>
        void SetFrequencyValue(int index, long value)
        {
            // Values outside the visible frequency range are dropped instead of clamped.
            if (value < m_intXMin || value > m_intXMax)
                return;

            if (index >= 0 && index < m_lstFreqBands.Count)
            {
                // An unchanged value returns early, which skips the region rebuild and redraw
                // during small mouse moves.
                if (m_lstFreqBands[index].FrequencyValue == value)
                    return;
                m_lstFreqBands[index].FrequencyValue = value;
                m_lstTxtControls[index].Data = value;

                for (int i = 0; i < index; i++)
                {
                    if (value < m_lstFreqBands[i].FrequencyValue)
                    {
                        m_lstTxtControls[i].Data = value;
                        m_lstFreqBands[i].FrequencyValue = value;
                    }
                }
                // Starting at index itself does no harm, because the value there now equals value
                // and fails the greater-than test.
                for (int i = index; i < m_lstFreqBands.Count; i++)
                {
                    if (value > m_lstFreqBands[i].FrequencyValue)
                    {
                        m_lstTxtControls[i].Data = value;
                        m_lstFreqBands[i].FrequencyValue = value;
                    }
                }

                InitializeFreqencyBandRegions();
                InitializeGainBandRegions();
                this.pictureBox1.Invalidate();
            }
        }

        /// <summary>
        /// Sets one band's gain, ignoring both unchanged values and values outside m_intYMin to
        /// m_intYMax. Only the gain regions are rebuilt, since crossover positions do not depend on
        /// gain.
        /// </summary>
        void SetGainValue(int index, float value)
        {
            if (value == m_lstGainPts[index].GainValue)
                return;

            if (value < m_intYMin || value > m_intYMax)
                return;

            if (index >= 0 && index < m_lstGainPts.Count)
            {
                m_lstGainPts[index].GainValue = value;
                InitializeGainBandRegions();
                this.pictureBox1.Invalidate();
            }
        }

        /// <summary>
        /// Updates only the plot size from the picture box; the margin offsets set in the
        /// constructor stay in place.
        /// </summary>
        private void InitializeDrawingCoordinates()
        {
            try
            {
                m_graphRect.Width = pictureBox1.ClientRectangle.Width - 2 * m_intXmarg;
                m_graphRect.Height = pictureBox1.ClientRectangle.Height - 2 * m_intYmarg;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error!!!");
            }
        }

        /// <summary>
        /// Loads a complete configuration in this order: band count first, which rebuilds the
        /// lists; then sample rate, which sets the range; then values. The flag stops change
        /// notifications while values are copied.
        /// </summary>
        public void SetMBDRCData(MBDRCUIStruct MBDRCStruct)
        {
            m_blnSetOperationInProgress = true;

            if ((Bands != MBDRCStruct.Bands))
                Bands = MBDRCStruct.Bands;


            SampleRate = MBDRCStruct.SampleRate;

            if (m_lstFreqBands != null)
            {
                // Copies only as many crossovers as both the list and the source array hold.
                // Values are stored as given, without the range and ordering pass of
                // SetFrequencyValue.
                int cnt = (m_lstFreqBands.Count > MBDRCStruct.XOverFreqs.GetLength(0)) ? MBDRCStruct.XOverFreqs.GetLength(0) : m_lstFreqBands.Count;
                if (cnt > 0 && cnt < 5)
                {
                    for (int i = 0; i < cnt; i++)
                    {
                        m_lstFreqBands[i].FrequencyValue = MBDRCStruct.XOverFreqs[i];
                    }
                }
            }

            if (m_lstGainPts != null)
            {
                // The gain count is the smaller of the two lengths and must be between 1 and 5.
                int cnt = (m_lstGainPts.Count > MBDRCStruct.MakeupGain.GetLength(0)) ? MBDRCStruct.MakeupGain.GetLength(0) : m_lstGainPts.Count;
                if (cnt > 0 && cnt < 6)
                {
                    for (int i = 0; i < cnt; i++)
                    {
                        m_lstGainPts[i].GainValue = MBDRCStruct.MakeupGain[i];
                    }
                }
            }

            InitializeFreqencyBandRegions();
            InitializeGainBandRegions();
            // The text boxes were not touched by the direct assignments above, so they are brought
            // up to date here.
            UpdateTextControls();

            // Refresh repaints at once, before the flag is cleared.
            this.Refresh();

            m_blnSetOperationInProgress = false;
        }

        /// <summary>
        /// Assumes m_lstTxtControls has an entry for every crossover, which InitializeTextControls
        /// guarantees by building one box per crossover.
        /// </summary>
        private void UpdateTextControls()
        {
            for (int i = 0; i < m_lstFreqBands.Count; i++)
            {
                m_lstTxtControls[i].Data = m_lstFreqBands[i].FrequencyValue;
            }
        }

        /// <summary>
        /// Rebuilds the bottom strip as one column per crossover, so with one band it is left
        /// empty. Each box's Tag stores its crossover index, which FreqTextDataChanged reads back.
        /// </summary>
        private void InitializeTextControls()
        {
            m_freqTableLayout.SuspendLayout();
            m_freqTableLayout.Controls.Clear();
            // The column count restarts at 0 and grows by one per box, so the new box always goes
            // into the last column.
            m_freqTableLayout.ColumnCount = 0;
            m_freqTableLayout.BackColor = Color.FromArgb(0, 157, 185, 235);

            m_lstTxtControls.Clear();
            for (int i = 0; i < m_lstFreqBands.Count; i++)
            {
                m_freqTableLayout.ColumnCount += 1;
                m_freqTableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
                DataTextControl freqTextCtrl = new DataTextControl();
                freqTextCtrl.Tag = i;
                freqTextCtrl.Type = DataTextControl.DataType.NUMERIC;
                freqTextCtrl.DataMin = m_intXMin;
                freqTextCtrl.DataMax = m_intXMax;
                freqTextCtrl.Data = m_lstFreqBands[i].FrequencyValue;
                freqTextCtrl.DataLable = "X-Over "+(i+1).ToString();
                freqTextCtrl.DataUnit = "Hz";
                freqTextCtrl.TextDataChanged += new DataChanged(FreqTextDataChanged);
                m_freqTableLayout.Controls.Add(freqTextCtrl, m_freqTableLayout.ColumnCount - 1, 0);
                freqTextCtrl.Dock = DockStyle.Fill;
                freqTextCtrl.Refresh();
                m_lstTxtControls.Add(freqTextCtrl);
            }

            m_freqTableLayout.ResumeLayout();
            m_freqTableLayout.PerformLayout();
        }

        /// <summary>
        /// Returns null when there are no crossovers, which is the single-band case; each value is
        /// cast to UInt16.
        /// </summary>
        private UInt16[] GetFrequenciesArray()
        {
            if (m_lstFreqBands.Count == 0)
                return null;

            UInt16[] data = new UInt16[m_lstFreqBands.Count];
            for (int i = 0; i < m_lstFreqBands.Count; i++)
            {
                data[i] = (UInt16)m_lstFreqBands[i].FrequencyValue;
            }

            return data;
        }

        /// <summary>
        /// Returns one gain per band, or null if the list is empty.
        /// </summary>
        private Single[] GetGainsArray()
        {
            if (m_lstGainPts.Count == 0)
                return null;

            Single[] data = new Single[m_lstGainPts.Count];
            for (int i = 0; i < m_lstGainPts.Count; i++)
            {
                data[i] = m_lstGainPts[i].GainValue;
            }

            return data;
        }

        /// <summary>
        /// Routes typed frequencies through SetFrequencyValue, so the same range check and ordering
        /// rule apply as when dragging.
        /// </summary>
        private void FreqTextDataChanged(object sender, DataTextEventArgs e)
        {
            DataTextControl dataTextCtl = (DataTextControl)sender;
            int index = (int)dataTextCtl.Tag;
            SetFrequencyValue(index, (long)e.Value);
        }

        /// <summary>
        /// Each crossover's hit area is 4 * m_intXmarg pixels wide, centred on its line. It runs
        /// from the top of the plot down past the bottom by m_intYmarg, so the pointer polygon is
        /// included.
        /// </summary>
        private void InitializeFreqencyBandRegions()
        {
            try
            {
                for (int i = 0; i < m_lstFreqBands.Count; i++)
                {
                    PointF wSrc = Transform(m_DataRect, m_graphRect, new PointF(LogPoint(m_lstFreqBands[i].FrequencyValue), m_intYMax));
                    m_lstFreqBands[i].FrequencyRegion = new RectangleF(wSrc.X - 2 * m_intXmarg, wSrc.Y, 4 * m_intXmarg, m_graphRect.Height + m_intYmarg);
                }
                
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error!!!");
            }
        }

        /// <summary>
        /// Each gain hit area is a 20-pixel-tall band centred on the gain line and spans the band's
        /// frequency range, using the same span rule as DrawGainBands.
        /// </summary>
        private void InitializeGainBandRegions()
        {
            try
            {
                for (int i = 0; i < m_lstGainPts.Count; i++)
                {
                    long xval1 = (long)m_intXMin;
                    long xval2 = (long)m_intXMax;
                    if (m_lstFreqBands.Count > 0)
                    {
                        if (i == 0)
                        {
                            xval1 = (long)m_intXMin;
                            xval2 = m_lstFreqBands[0].FrequencyValue;
                        }
                        else if (i == (m_lstGainPts.Count - 1))
                        {
                            xval1 = m_lstFreqBands[i - 1].FrequencyValue;
                            xval2 = (long)m_intXMax;
                        }
                        else
                        {
                            xval1 = m_lstFreqBands[i - 1].FrequencyValue;
                            xval2 = m_lstFreqBands[i].FrequencyValue;
                        }
                    }
                    PointF pt1 = Transform(m_DataRect, m_graphRect, new PointF(LogPoint(xval1), m_lstGainPts[i].GainValue));
                    PointF pt2 = Transform(m_DataRect, m_graphRect, new PointF(LogPoint(xval2), m_lstGainPts[i].GainValue));
                    m_lstGainPts[i].GainRegion = new RectangleF(pt1.X, pt1.Y - 10, pt2.X - pt1.X, 20);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error!!!");
            }
        }

        /// <summary>
        /// Creates Bands - 1 crossovers spaced 1000 Hz apart starting at 1000 Hz; for 5 bands they
        /// are 1000, 2000, 3000 and 4000.
        /// </summary>
        private void InitializeFreqBandValues()
        {
            m_lstFreqBands.Clear();
            long freq = 1000;
            for (int i = 0; i < (m_intNoOfBands - 1); i++)
            {
                FrequencyPoint p = new FrequencyPoint(freq);
                m_lstFreqBands.Add(p);
                p.FrequencyValueChanged += new NotifyValueChange2(FrequencyValueModified);
                freq += 1000;
            }

            InitializeFreqencyBandRegions();            
        }

        /// <summary>
        /// Reports the complete current arrays, not just the changed value, to
        /// FreqGainValuesChanged.
        /// </summary>
        private void FrequencyValueModified()
        {
            if (m_blnSetOperationInProgress)
                return;

            if (FreqGainValuesChanged != null)
                FreqGainValuesChanged(GetFrequenciesArray(),GetGainsArray());
        }

        /// <summary>
        /// Creates one gain point per band, each starting at 0, which is the centre of the gain
        /// axis.
        /// </summary>
        private void InitializeGainBandValues()
        {
            m_lstGainPts.Clear();
            for (int i = 0; i < m_intNoOfBands; i++)
            {
                GainPoint p = new GainPoint(0);
                m_lstGainPts.Add(p);
                p.GainValueChanged += new NotifyValueChange2(GainValueModified);
            }

            InitializeGainBandRegions();
        }

        private void GainValueModified()
        {
            if (m_blnSetOperationInProgress)
                return;

            if (FreqGainValuesChanged != null)
                FreqGainValuesChanged(GetFrequenciesArray(), GetGainsArray());
        }

        /// <summary>
        /// Linear map between two rectangles with Y flipped. Example: with data X from 1.60 to 4.38
        /// and a plot 341 px wide starting at 5, 1000 Hz (X = 3) maps to (3 - 1.60) / 2.78 * 341 +
        /// 5 ≈ 177. Swapping the arguments gives the inverse.
        /// </summary>
        public PointF Transform(RectangleF from, RectangleF to, PointF pt_src)
        {
            PointF dst = new PointF
            {
                X = ((pt_src.X - from.Left) / from.Width) * to.Width + to.Left,
                Y = to.Bottom - (pt_src.Y - from.Top) / from.Height * to.Height
            };
            return dst;
        }

        /// <summary>
        /// Builds an upward-pointing pentagon with its tip at pt: shoulders 5 px below the tip at
        /// ±m_intXmarg, and a flat base m_intYmarg below the tip.
        /// </summary>
        public PointF[] GetFreqPolygonPts(PointF pt)
        {
            PointF[] Points;

            Points = new PointF[5];
            Points[0] = pt;
            Points[1] = new PointF(pt.X - m_intXmarg, pt.Y + 5);
            Points[2] = new PointF(pt.X - m_intXmarg, pt.Y + m_intYmarg);
            Points[3] = new PointF(pt.X + m_intXmarg, pt.Y + m_intYmarg);
            Points[4] = new PointF(pt.X + m_intXmarg, pt.Y + 5);

            return Points;
        }

        /// <summary>
        /// Maps a frequency to its horizontal data coordinate, log10 while log scale is on; for
        /// example, 40 gives about 1.60 and 24000 about 4.38.
        /// </summary>
        float LogPoint(float value)
        {
            if (m_blnLogScale)
                return (float)Math.Log((double)value, m_logBase);
            else
                return value;
        }
        #endregion
    }
}
