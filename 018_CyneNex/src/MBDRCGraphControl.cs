/*
 * Plots per-band input-versus-output level curves on a grid whose axes both run from -96 to 0.
 * Band settings live in eight float arrays and, as copies, in a list of MBDRCGraphPoint objects.
 * The property setters and SetMBDRCData write both, but painting reads only the graph points. Each
 * band is drawn as red line segments for expansion, upward compression, constant gain and downward
 * compression, and the selected band is drawn last in white. Resize recomputes the pixel
 * rectangle, and Transform maps data coordinates into it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;

namespace CyneNex
{
    public class MBDRCGraphControl : UserControl
    {
        #region Private Vairables Declarations
		/// <summary>
		/// Margins in pixels. The graph is inset by one margin at the top and left, and its size is
		/// the client size minus three margins, which leaves room on the right and bottom for tick
		/// labels and axis titles.
		/// </summary>
		int m_intXmarg = 20;
		int m_intYmarg = 20;

		/// <summary>
		/// The Max fields are never assigned, so they stay at 0 and the plotted range is -96 to 0
		/// on both axes.
		/// </summary>
		float m_fltXMin = -96.0f;
		float m_fltXMax;
		float m_fltYMin = -96.0f;
		float m_fltYMax;
        
        
        /// <summary>
        /// m_graphRect is the pixel area and m_DataRect the data area. Transform flips Y, so the
        /// data rectangle's Top (-96) maps to the pixel Bottom.
        /// </summary>
        RectangleF	m_graphRect;
		RectangleF	m_DataRect;
        
        /// <summary>
        /// m_intMaxBands sizes the arrays and the graph-point list, while m_intNoOfBands limits how
        /// many bands DrawGraphs draws.
        /// </summary>
        int m_intMaxBands = 5;
        int m_intNoOfBands = 5;
        int m_intCurrentBand = 0;

        int m_intNoOfXSteps = 10;
        int m_intNoOfYSteps = 10;

        /// <summary>
        /// The arrays are indexed by band. Getters hand out these arrays themselves, and setters
        /// write into them in place.
        /// </summary>
        float[] m_lstGain; 
        float[] m_lstDnComThresh;
        float[] m_lstDnCompRatio;
        float[] m_lstUpComThresh;
        float[] m_lstUpCompRatio;
        float[] m_lstExpThresh;
        float[] m_lstExpRatio;
        float[] m_lstExpMinGain;
        
        /// <summary>
        /// Holds one point per band and is the only data the paint code reads.
        /// </summary>
        List<MBDRCGraphPoint> m_lstGraphPoints = null;

        private System.ComponentModel.IContainer components = null;
        #endregion
		
        #region Constructor
        public MBDRCGraphControl() 
		{
            InitializeComponent();

            // All eight arrays get five entries, and makeup gain keeps the default of 0.
            m_lstDnComThresh = new float[m_intMaxBands];
            m_lstDnCompRatio = new float[m_intMaxBands];
            m_lstGain = new float[m_intMaxBands];
            m_lstExpThresh = new float[m_intMaxBands];
            m_lstExpRatio = new float[m_intMaxBands];
            m_lstUpComThresh = new float[m_intMaxBands];
            m_lstUpCompRatio = new float[m_intMaxBands];
            m_lstExpMinGain = new float[m_intMaxBands];

            for (int dwBand = 0; dwBand < m_intMaxBands; dwBand++)
            {
                m_lstDnCompRatio[dwBand] = 4;
                m_lstUpCompRatio[dwBand] = 4;
                m_lstExpMinGain[dwBand] = -20;
                m_lstExpRatio[dwBand] = 0.5f;
            }
            // Thresholds are set explicitly for indexes 0 to 4, so this needs m_intMaxBands to be
            // at least 5.
            m_lstDnComThresh[0] = -45; m_lstDnComThresh[1]  =-10; 
            m_lstDnComThresh[2] = -20; m_lstDnComThresh[3] = -30;
            m_lstDnComThresh[4] = -30;
            m_lstUpComThresh[0] = -45; m_lstUpComThresh[1] = -10; 
            m_lstUpComThresh[2] = -20; m_lstUpComThresh[3] = -30; 
            m_lstUpComThresh[4] = -30;
            m_lstExpThresh[0] = -45; m_lstExpThresh[1] = -10; 
            m_lstExpThresh[2] = -20; m_lstExpThresh[3] = -30; 
            m_lstExpThresh[4] = -30;

            // Double buffering avoids flicker, and ResizeRedraw repaints the whole control on
            // every size change.
            this.SetStyle(
               ControlStyles.AllPaintingInWmPaint |
               ControlStyles.OptimizedDoubleBuffer |
               ControlStyles.ResizeRedraw |
               ControlStyles.UserPaint,
               true);

            // Left and Top are fixed here at one margin each; ReInitializeGraphRect then rounds
            // the width and height.
            m_graphRect = new RectangleF(this.ClientRectangle.Left + m_intXmarg, 
                this.ClientRectangle.Top + m_intYmarg,
                this.ClientRectangle.Width - 3 * m_intXmarg,
                this.ClientRectangle.Height - 3 * m_intYmarg);

            ReInitializeGraphRect();

            // With the Max fields at 0 this is (-96, -96, 96, 96), a square, so equal input and
            // output fall on the diagonal.
            m_DataRect = new RectangleF(m_fltXMin, m_fltYMin, m_fltXMax - m_fltXMin, m_fltYMax - m_fltYMin);
            
            // The graph points take copies of the float values as they stand now. Later changes
            // reach the drawing only through the setters or SetMBDRCData.
            m_lstGraphPoints = new List<MBDRCGraphPoint>();
            for (int dwBand = 0; dwBand < m_intMaxBands; dwBand++)
            {
                m_lstGraphPoints.Add(new MBDRCGraphPoint(m_lstGain[dwBand], m_lstDnComThresh[dwBand], m_lstDnCompRatio[dwBand],
                    m_lstUpComThresh[dwBand], m_lstUpCompRatio[dwBand], m_lstExpThresh[dwBand], m_lstExpRatio[dwBand], 
                    m_lstExpMinGain[dwBand]));
            }

            CurrentBand = 0;
        }
        #endregion
		
        #region Set MBDRC Data
        /// <summary>
        /// Replaces the array fields with the struct's arrays and copies the first Bands entries
        /// into the graph points, then Refresh repaints at once. Values are taken as given, without
        /// the ranges the property setters enforce. Bands must not exceed the five graph points,
        /// and each array must hold at least Bands entries, or indexing throws.
        /// </summary>
        public void SetMBDRCData(MBDRCUIStruct MBDRCStruct)
        {
            m_intNoOfBands = MBDRCStruct.Bands;
            m_lstDnComThresh = MBDRCStruct.DWCompThreshhold;
            m_lstDnCompRatio = MBDRCStruct.DWCompRatio;
            m_lstUpComThresh = MBDRCStruct.UpCompThreshhold;
            m_lstUpCompRatio = MBDRCStruct.UpCompRatio;
            m_lstGain = MBDRCStruct.MakeupGain;
            
			m_lstExpThresh = MBDRCStruct.ExpThreshhold;
			m_lstExpRatio = MBDRCStruct.ExpRatio;
			m_lstExpMinGain = MBDRCStruct.ExpMinGain;

            // Graph points at or past Bands keep their earlier values but are not drawn, because
            // DrawGraphs stops at Bands.
            for (int dwLoop = 0; dwLoop < m_intNoOfBands; dwLoop++)
            {
                m_lstGraphPoints[dwLoop].MakeupGain = m_lstGain[dwLoop];
                m_lstGraphPoints[dwLoop].DnCompThreshhold = m_lstDnComThresh[dwLoop];
                m_lstGraphPoints[dwLoop].DnCompRatio = m_lstDnCompRatio[dwLoop];
                m_lstGraphPoints[dwLoop].UpCompThreshhold = m_lstUpComThresh[dwLoop];
                m_lstGraphPoints[dwLoop].UpCompRatio = m_lstUpCompRatio[dwLoop];
				m_lstGraphPoints[dwLoop].ExpThreshhold = m_lstExpThresh[dwLoop];
				m_lstGraphPoints[dwLoop].ExpRatio = m_lstExpRatio[dwLoop];
				m_lstGraphPoints[dwLoop].ExpMinGain = m_lstExpMinGain[dwLoop];
            }

            this.Refresh();
        }
        #endregion
		
        #region Public Member Properties

        public int CurrentBand
        {
            get 
            { 
                return m_intCurrentBand; 
            }
            set
            {
                // Values outside 0 to 4, or equal to the current band, are ignored. A value of
                // Bands or more is stored, but then no band is highlighted.
                if (value >= 0 && value <= 4 && m_intCurrentBand != value)
                {
                    m_intCurrentBand = value;
                    this.Refresh();
                }
            }
        }

        public int Bands
        {
            get { return m_intNoOfBands; }
            set
            {
                // Only 1 to 5 is accepted; anything else is silently ignored.
                if (value >= 1 && value <= 5)
                {
                    m_intNoOfBands = value;
                    this.Invalidate();
                }
            }
        }
        
		/// <summary>
		/// All eight array setters follow one pattern. For example, {3, 30, -5} gives len 3: index
		/// 0 becomes 3, index 1 keeps its old value because 30 is outside ±24, index 2 becomes -5,
		/// and indexes 3 and 4 are untouched.
		/// </summary>
		public float[] Gain
		{
			get { return m_lstGain; }
			set
			{
				// An array longer than five is rejected whole, and a null value throws at
				// GetLength.
				if (value.GetLength(0) > 5)
					return;
				
				int len;

                // len is the smaller of the two lengths, so a short array updates only the leading
                // bands.
                len = ((value.GetLength(0) > m_lstGain.GetLength(0)) ? 
                    m_lstGain.GetLength(0) : value.GetLength(0));
				
                if (len == 0)
                    return;

                for (int i = 0; i < len; i++)
                {
                    // Each out-of-range element is skipped on its own and does not stop the loop.
                    if (value[i] >= -24.0f && value[i] <= 24.0f)
                    {
                        m_lstGain[i] = value[i];
                        m_lstGraphPoints[i].MakeupGain = value[i];
                    }
                }
				this.Invalidate();
			}
		}
		/// <summary>
		/// Thresholds are accepted from -96 to 0, matching the plotted range.
		/// </summary>
		public float[] DnCompThreshhold
		{	
			get { return m_lstDnComThresh; }
			set
			{
				int len;;

				if (value.GetLength(0) > 5)
					return;
				
                len = ((value.GetLength(0) > m_lstDnComThresh.GetLength(0)) ?
					m_lstDnComThresh.GetLength(0) : 
					value.GetLength(0));

				if (len == 0)
					return;

				for (int i = 0; i < len; i++)
                {
					if (value[i] >= -96.0f && value[i] <= 0.0f)
                    {
						m_lstDnComThresh[i] = value[i];
						m_lstGraphPoints[i].DnCompThreshhold = value[i];
                    }
                }
				this.Invalidate();
			}
		}
		/// <summary>
		/// Ratios from 1 to 100 are accepted, which keeps the divisions by ratio in DrawGraphs away
		/// from zero.
		/// </summary>
		public float[] DnCompRatio
		{	
			get { return m_lstDnCompRatio; }
			set
			{
				int len;;

				if(value.GetLength(0) > 5)
					return;
				
                len = ((value.GetLength(0) > m_lstDnCompRatio.GetLength(0)) ? 
                    m_lstDnCompRatio.GetLength(0) : 
                    value.GetLength(0));
				
                if (len == 0)
					return;

				for (int i = 0; i < len; i++)
                {
                    if (value[i] >= 1.0f && value[i] <= 100f)
                    {
                        m_lstDnCompRatio[i] = value[i];
                        m_lstGraphPoints[i].DnCompRatio = value[i];
                    }
                }
				this.Invalidate();
			}
		}
		/// <summary>
		/// Same -96 to 0 rule as the downward threshold.
		/// </summary>
		public float[] UpCompThreshhold
		{
			get { return m_lstUpComThresh; }
			set
			{
				int len;;

				if(value.GetLength(0) > 5)
					return;

                len = ((value.GetLength(0) > m_lstUpComThresh.GetLength(0)) ? 
                    m_lstUpComThresh.GetLength(0) : 
                    value.GetLength(0));
				if (len == 0)
					return;

                for (int i = 0; i < len; i++)
                {
                    if (value[i] >= -96.0f && value[i] <= 0.0f)
                    {
                        m_lstUpComThresh[i] = value[i];
                        m_lstGraphPoints[i].UpCompThreshhold = value[i];
                    }
                }
				this.Invalidate();
			}
		}
		/// <summary>
		/// Same 1 to 100 rule as the downward ratio.
		/// </summary>
		public float[] UpCompRatio
		{
			get { return m_lstUpCompRatio; }
			set
			{
				int len;;

				if(value.GetLength(0) > 5)
					return;
				
                len = ((value.GetLength(0) > m_lstUpCompRatio.GetLength(0)) ? 
                    m_lstUpCompRatio.GetLength(0) : 
                    value.GetLength(0));
                if (len == 0)
					return;

                for (int i = 0; i < len; i++)
                {
                    if (value[i] >= 1.0f && value[i] <= 100f)
                    {
                        m_lstUpCompRatio[i] = value[i];
                        m_lstGraphPoints[i].UpCompRatio = value[i];
                    }
                }
				this.Invalidate();
			}
		}
		/// <summary>
		/// Same -96 to 0 rule as the other thresholds.
		/// </summary>
		public float[] ExpThreshhold
		{
			get { return m_lstExpThresh; }
			set
			{
				int len;;

				if(value.GetLength(0) > 5)
					return;
				
                len = ((value.GetLength(0) > m_lstExpThresh.GetLength(0)) ? 
                    m_lstExpThresh.GetLength(0) : 
                    value.GetLength(0));
                if (len == 0)
					return;

                for (int i = 0; i < len; i++)
                {
                    if (value[i] >= -96.0f && value[i] <= 0.0f)
                    {
                        m_lstExpThresh[i] = value[i];
                        m_lstGraphPoints[i].ExpThreshhold = value[i];
                    }
                }
				this.Invalidate();
			}
		}
		public float[] ExpRatio
		{
			get { return m_lstExpRatio; }
			set
			{
				int len;;

				if(value.GetLength(0) > 5)
					return;

                len = ((value.GetLength(0) > m_lstExpRatio.GetLength(0)) ? 
                    m_lstExpRatio.GetLength(0) : 
                    value.GetLength(0));
                if (len == 0)
					return;

                for (int i = 0; i < len; i++)
                {
                    // The value is compared as a double against 0.0078 to 1. A ratio of exactly 1
                    // makes fExpSlope zero and takes the special branch in DrawGraphs.
                    if (value[i] >= 0.0078d && value[i] <= 1.0f)
                    {
                        m_lstExpRatio[i] = value[i];
                        m_lstGraphPoints[i].ExpRatio = value[i];
                    }
                }
				this.Invalidate();
			}
		}
		/// <summary>
		/// Same -96 to 0 rule; this value sets how far the expansion segment falls below the makeup
		/// gain.
		/// </summary>
		public float[] ExpMinGain
		{
			get { return m_lstExpMinGain; }
			set
			{
				int len;;

				if(value.GetLength(0) > 5)
					return;
				
                len = ((value.GetLength(0) > m_lstExpMinGain.GetLength(0)) ? 
                    m_lstExpMinGain.GetLength(0) : 
                    value.GetLength(0));
				if (len == 0)
					return;

                for (int i = 0; i < len; i++)
                {
                    if (value[i] >= -96.0f && value[i] <= 0.0f)
                    {
                        m_lstExpMinGain[i] = value[i];
                        m_lstGraphPoints[i].ExpMinGain = value[i];
                    }
                }
				this.Invalidate();
			}
		}

        #endregion
		
        #region Drawing Grid Functions
        /// <summary>
        /// Paints in layers: black background, grid and labels, curves, then the border, so the
        /// border covers curve ends at the edge.
        /// </summary>
        private void MBDRCGraphControl_Paint(object sender, PaintEventArgs e)
		{
			// DrawBorder needs an integer Rectangle, so the float rectangle is truncated here.
			Rectangle rc = new Rectangle((int)m_graphRect.Left, (int)m_graphRect.Top, (int)m_graphRect.Width, (int)m_graphRect.Height);

			e.Graphics.FillRectangle(Brushes.Black,m_graphRect);
						
			DrawGrid(e.Graphics);
			
            DrawGraphs(e.Graphics);
			
			ControlPaint.DrawBorder(e.Graphics, rc, SystemColors.Control, ButtonBorderStyle.Inset);
		}
		
        private void DrawGrid(Graphics g)
		{
            Brush brush = new SolidBrush(Color.FromArgb(100, 255, 128, 64));
            Pen SliderPen = new Pen(brush, 0.1f);
            SliderPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
            
			// ReInitializeGraphRect makes the width a multiple of ten, so this step is exact and i
			// = 10 lands on the right edge.
			int xdist = (int)(m_graphRect.Width / m_intNoOfXSteps);
            for (int i = 0; i <= m_intNoOfXSteps; i++)
            {
                PointF p1 = new PointF(m_graphRect.Left + i * xdist, m_graphRect.Bottom);
                PointF p2 = new PointF(m_graphRect.Left + i * xdist, m_graphRect.Top);

                // No vertical line is drawn at the right edge, but its label still is.
                if (i != m_intNoOfXSteps)
                    g.DrawLine(SliderPen, p1, p2);

                // Labels step by 9.6, giving -96, -86.4 and so on up to 0; the "0.##" format drops
                // trailing zeros.
                double dbVal = m_fltXMin + (m_fltXMax - m_fltXMin) / m_intNoOfXSteps * i;
                string ls_str = string.Format("{0:0.##}", dbVal);
                SizeF xmarksize = g.MeasureString(ls_str, this.Font);
                // Each label is centred horizontally under its grid line, 5 pixels below the
                // graph.
                g.DrawString(ls_str, new Font("Arial", 8), Brushes.Black, new PointF(m_graphRect.Left + i * xdist - (int)(xmarksize.Width / 2), m_graphRect.Bottom + 5));
            }
			
			int ydist = (int)(m_graphRect.Height / m_intNoOfYSteps);
            for (int i = 0; i <= m_intNoOfYSteps; i++)
            {
                PointF p1 = new PointF(m_graphRect.Left, m_graphRect.Bottom - i * ydist);
				PointF p2 = new PointF(m_graphRect.Right, m_graphRect.Bottom - i * ydist);
				
				// The bottom line (i = 0) is skipped; every other horizontal line is drawn.
				if (i != 0)
					g.DrawLine(SliderPen, p1, p2);
                
				double dbVal = m_fltYMin + (m_fltYMax - m_fltYMin) / m_intNoOfYSteps * i;
                string ls_str = string.Format("{0:0.##}", dbVal);
                SizeF ymarksize = g.MeasureString(ls_str, this.Font);
				
				// Y labels sit just right of the graph, vertically centred on their line.
				g.DrawString(ls_str, new Font("Arial", 8), Brushes.Black, 
				    new PointF(m_graphRect.Right, m_graphRect.Bottom - i * ydist - (int)(ymarksize.Height / 2)));
            }

			// "-60" is only measured, to offset the axis titles past the tick labels.
			string str = "-60";
            SizeF xstringsize = g.MeasureString(str, this.Font);
            // The "Input" title is centred in the strip below the X labels, reaching the client
            // bottom.
            Rectangle inputrect = new Rectangle((int)m_graphRect.Left, (int)(m_graphRect.Bottom + xstringsize.Height), (int)m_graphRect.Width, (int)(this.ClientRectangle.Bottom - m_graphRect.Bottom));
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;
			Font font = new Font(this.Font.Name,10,FontStyle.Bold);
			g.DrawString("Input", font, Brushes.DarkBlue, inputrect, format);
			
			// The "Output" title area starts right of the label width and is drawn with vertical
			// text.
			Rectangle outputrect = new Rectangle((int)(m_graphRect.Right + xstringsize.Width), (int)m_graphRect.Top, (int)(this.ClientRectangle.Right - m_graphRect.Right - xstringsize.Width), (int)m_graphRect.Height);
			format.FormatFlags = StringFormatFlags.DirectionVertical;
			g.DrawString("Output", font, Brushes.DarkBlue, outputrect, format);
		}
		#endregion

        #region Drawing Graphs
        private void DrawGraphs(Graphics g)
		{
            // Clipping to the graph rectangle cuts off segments that run past the data range; the
            // earlier clip is restored at the end.
            Region old_region = g.Clip;
            g.Clip = new Region(m_graphRect);
            // Diagonal from bottom-left to top-right: the unity line where output equals input.
            g.DrawLine(Pens.Blue, new Point((int)m_graphRect.Left, (int)m_graphRect.Bottom), new Point((int)m_graphRect.Right, (int)m_graphRect.Top));
			int nBandNum = 0;

			foreach(MBDRCGraphPoint m_MBDRCCfgHandle in m_lstGraphPoints)
			{

				// Bands past Bands are not drawn.
				if(nBandNum == Bands)
					break;
				// The selected band is skipped here and drawn after the loop, so red curves never
				// cover it.
				if(CurrentBand == nBandNum)
                {
                    nBandNum++;
                    continue;
                }

				//upward compression graph portion
				float fX  = 0.0f, fY = 0.0f;
				// Upward compression runs from (UpThresh, UpThresh + Gain) down to ExpThresh with
				// slope 1/UpRatio. With Gain 0, UpThresh -20, ExpThresh -40 and ratio 4, it goes
				// from (-20, -20) to (-40, -25).
				fX = (float)m_MBDRCCfgHandle.UpCompThreshhold;
				fY = (float)(m_MBDRCCfgHandle.MakeupGain + m_MBDRCCfgHandle.UpCompThreshhold);
				
				PointF Temp1 = Transform(m_DataRect, m_graphRect, new PointF(fX, fY));
				fX = (float)m_MBDRCCfgHandle.ExpThreshhold;
				fY = (float)(m_MBDRCCfgHandle.MakeupGain + m_MBDRCCfgHandle.UpCompThreshhold - (m_MBDRCCfgHandle.UpCompThreshhold - m_MBDRCCfgHandle.ExpThreshhold)/ m_MBDRCCfgHandle.UpCompRatio);

				PointF endPoint = Transform(m_DataRect, m_graphRect, new PointF(fX, fY));
                // Any exception from DrawLine is discarded, so the remaining segments are still
                // drawn.
                try
                {
                    if (CurrentBand == nBandNum)
                        g.DrawLine(Pens.White, Temp1, endPoint);
                    else
                        g.DrawLine(Pens.Red, Temp1, endPoint);
                }
                catch (System.Exception e) { }
				
                //downward Expansion Graph
                float fExpX = 0, fExpY = 0;
                float fExpSlope = 1 - (1 / m_MBDRCCfgHandle.ExpRatio);
                float fUpSlope = 1 - (1 / m_MBDRCCfgHandle.UpCompRatio);
				// ExpRatio 1 gives a zero slope, which would divide by zero below. Instead a
				// slope-1 line is run from the compression end to input -96.
				if(fExpSlope == 0)
				{
					fExpX = -96.0f;
					fExpY = fY - (fX-fExpX);
				}
				else
				{
					// The expansion end is placed where output minus input equals MakeupGain +
					// ExpMinGain. With band 0 defaults (gain 0, thresholds -45, ratios 4 and 0.5,
					// min gain -20), fExpX = -45 - (-20)/(-1) = -65 and fExpY = -45 - 20/0.5 =
					// -85.
					fExpX = (float)(m_MBDRCCfgHandle.ExpThreshhold - (m_MBDRCCfgHandle.ExpMinGain- (m_MBDRCCfgHandle.UpCompThreshhold - m_MBDRCCfgHandle.ExpThreshhold)*fUpSlope)/fExpSlope);
					fExpY = fY - (fX-fExpX)/ m_MBDRCCfgHandle.ExpRatio;
				}
				PointF ltExpEnd = Transform(m_DataRect, m_graphRect, new PointF(fExpX, fExpY));
                try
                {
                    if (CurrentBand == nBandNum)
                        g.DrawLine(Pens.White, ltExpEnd, endPoint);
                    else
                        g.DrawLine(Pens.Red, ltExpEnd, endPoint);
                }
                catch (System.Exception e) { }

                double fLineTemp = 0.0f;
                float fYTemp = m_fltYMin;
                // From the expansion end, a slope-1 line runs to the bottom edge at -96, keeping
                // that gain. In the example above, x = -65 - (-85 + 96) = -76.
                fLineTemp = (float)(fExpX-(fExpY-fYTemp));
				PointF ltExpStart = Transform(m_DataRect, m_graphRect, new PointF((float)fLineTemp, fYTemp));
                try
                {
                    if (CurrentBand == nBandNum)
                        g.DrawLine(Pens.White, ltExpStart, ltExpEnd);
                    else
                        g.DrawLine(Pens.Red, ltExpStart, ltExpEnd);
                }
                catch (System.Exception e) { }

				// Between the two thresholds the curve has slope 1, lifted by the makeup gain.
				fX = (float)m_MBDRCCfgHandle.UpCompThreshhold;
				fY = (float)m_MBDRCCfgHandle.UpCompThreshhold + (float)m_MBDRCCfgHandle.MakeupGain;

				PointF dnUpPointBegin = Transform(m_DataRect, m_graphRect, new PointF(fX, fY));

				fX = (float)m_MBDRCCfgHandle.DnCompThreshhold;
				fY = (float)m_MBDRCCfgHandle.DnCompThreshhold + (float)m_MBDRCCfgHandle.MakeupGain;
				PointF fEndPoint = Transform(m_DataRect, m_graphRect, new PointF(fX, fY));
				try
				{
					if (CurrentBand == nBandNum)
						g.DrawLine(Pens.White, dnUpPointBegin, fEndPoint);
					else
						g.DrawLine(Pens.Red, dnUpPointBegin, fEndPoint);
				}
				catch (System.Exception e) { }
                
	            fX = (float)m_MBDRCCfgHandle.DnCompThreshhold;
				// Since fX equals DnCompThreshhold, this point coincides with fEndPoint.
				fY = (float)(m_MBDRCCfgHandle.MakeupGain + m_MBDRCCfgHandle.DnCompThreshhold + (fX - m_MBDRCCfgHandle.DnCompThreshhold)/ m_MBDRCCfgHandle.DnCompRatio);
				PointF Begin_Point3 = Transform(m_DataRect, m_graphRect, new PointF(fX, fY));
				fX = m_fltXMax;
				// Downward compression runs to input 0 with slope 1/DnCompRatio. For band 1
				// defaults (threshold -10, ratio 4, gain 0) it ends at (0, -7.5).
				fY = (float)(m_MBDRCCfgHandle.MakeupGain + m_MBDRCCfgHandle.DnCompThreshhold + (fX - m_MBDRCCfgHandle.DnCompThreshhold)/ m_MBDRCCfgHandle.DnCompRatio);
				PointF End_Point3 = Transform(m_DataRect, m_graphRect, new PointF(fX, fY));
                try
                {
                    if (CurrentBand == nBandNum)
                        g.DrawLine(Pens.White, Begin_Point3, End_Point3);
                    else
                        g.DrawLine(Pens.Red, Begin_Point3, End_Point3);
                }
                catch (System.Exception e) { }
				nBandNum++;
			}
			
            // Repeats the same geometry for the selected band with a white pen.
            if (CurrentBand >= 0 && CurrentBand < Bands)
            {
                float fX  = 0.0f, fY = 0.0f;
				fX = (float)m_lstGraphPoints[CurrentBand].UpCompThreshhold;
				fY = (float)(m_lstGraphPoints[CurrentBand].MakeupGain + m_lstGraphPoints[CurrentBand].UpCompThreshhold);
				
				PointF Temp1 = Transform(m_DataRect, m_graphRect, new PointF(fX, fY));
				fX = (float)m_lstGraphPoints[CurrentBand].ExpThreshhold;
				fY = (float)(m_lstGraphPoints[CurrentBand].MakeupGain + m_lstGraphPoints[CurrentBand].UpCompThreshhold - 
					(m_lstGraphPoints[CurrentBand].UpCompThreshhold - m_lstGraphPoints[CurrentBand].ExpThreshhold)/ 
					m_lstGraphPoints[CurrentBand].UpCompRatio);
				
				PointF endPoint = Transform(m_DataRect, m_graphRect, new PointF(fX, fY));
                try
                {
                     g.DrawLine(Pens.White, Temp1, endPoint);
                }
                catch (System.Exception e) { }
				
                //downward Expansion Graph
                float fExpX = 0, fExpY = 0;
                float fExpSlope = 1-(1/m_lstGraphPoints[CurrentBand].ExpRatio);
                float fUpSlope = 1-(1/m_lstGraphPoints[CurrentBand].UpCompRatio);
				if(fExpSlope == 0)
				{
					fExpX = -96.0f;
					fExpY = fY - (fX-fExpX);
				}
				else
				{
					fExpX = (float)(m_lstGraphPoints[CurrentBand].ExpThreshhold - (m_lstGraphPoints[CurrentBand].ExpMinGain- (m_lstGraphPoints[CurrentBand].UpCompThreshhold - m_lstGraphPoints[CurrentBand].ExpThreshhold)*fUpSlope)/fExpSlope);
					fExpY = fY - (fX-fExpX)/ m_lstGraphPoints[CurrentBand].ExpRatio;
				}
				PointF ltExpEnd = Transform(m_DataRect, m_graphRect, new PointF(fExpX, fExpY));
                try
                {
                    g.DrawLine(Pens.White, ltExpEnd, endPoint);
                }
                catch (System.Exception e) { }

                double fLineTemp = 0.0f;
                float fYTemp = m_fltYMin;
                fLineTemp = (float)(fExpX-(fExpY-fYTemp));
				PointF ltExpStart = Transform(m_DataRect, m_graphRect, new PointF((float)fLineTemp, fYTemp));
                try
                {
                    g.DrawLine(Pens.White, ltExpStart, ltExpEnd);
                }
                catch (System.Exception e) { }

				fX = (float)m_lstGraphPoints[CurrentBand].DnCompThreshhold;
				fY = (float)m_lstGraphPoints[CurrentBand].DnCompThreshhold + (float)m_lstGraphPoints[CurrentBand].MakeupGain;
				PointF fDownBeginPoint = Transform(m_DataRect, m_graphRect, new PointF(fX, fY));
				try
				{
					// Temp1 is the same point as dnUpPointBegin in the loop, so the segment is
					// identical.
					g.DrawLine(Pens.White, Temp1, fDownBeginPoint);
				}
				catch (System.Exception e) { }
                
	            fX = m_fltXMax;
				fY = (float)(m_lstGraphPoints[CurrentBand].MakeupGain + m_lstGraphPoints[CurrentBand].DnCompThreshhold + (fX - m_lstGraphPoints[CurrentBand].DnCompThreshhold)/ m_lstGraphPoints[CurrentBand].DnCompRatio);
				PointF fDownEndPoint = Transform(m_DataRect, m_graphRect, new PointF(fX, fY));
                try
                {
                    g.DrawLine(Pens.White, fDownBeginPoint, fDownEndPoint);
                }
                catch (System.Exception e) { }
            }
            g.Clip = old_region;
		}
		#endregion
		
        #region Graph Transform fo C# to convert from graph software points and GDI Points
        /// <summary>
        /// Maps linearly and flips Y. With a graph at (20, 20, 340, 340), data (-48, -48) becomes
        /// pixel (190, 190) and (0, 0) becomes (360, 20).
        /// </summary>
        public PointF Transform(RectangleF from, RectangleF to, PointF pt_src)
        {
            PointF pt_dst = new PointF();
            pt_dst.X = (pt_src.X - from.Left) / from.Width * to.Width + to.Left;
            pt_dst.Y = to.Bottom - (pt_src.Y - from.Top) / from.Height * to.Height;
            return pt_dst;
        }

        #endregion
		
        #region ReInitialize GraphRect
        /// <summary>
        /// Only width and height change, and both are rounded down to multiples of the step counts.
        /// For example, a client width of 405 gives 345, then 340. Left and Top keep their margins.
        /// </summary>
        public void ReInitializeGraphRect()
		{
            m_graphRect.Width = this.ClientRectangle.Width - 3 * m_intXmarg;
            m_graphRect.Height = this.ClientRectangle.Height - 3 * m_intYmarg;

            m_graphRect.Width = m_graphRect.Width - m_graphRect.Width % m_intNoOfXSteps;
            m_graphRect.Height = m_graphRect.Height - m_graphRect.Height % m_intNoOfYSteps;
		}
        #endregion

        /// <summary>
        /// Keeps the grid aligned to the new size before the repaint.
        /// </summary>
        private void MBDRCGraphControl_Resize(object sender, EventArgs e)
        {
            ReInitializeGraphRect();
            this.Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires up the Paint and Resize handlers; without them nothing is drawn and the rectangle
        /// never follows the size.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Name = "MBDRCGraphControl";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.MBDRCGraphControl_Paint);
            this.Resize += new System.EventHandler(this.MBDRCGraphControl_Resize);
            this.ResumeLayout(false);
        }
        
	}
}
