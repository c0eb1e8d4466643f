/*
 * Draws one gain curve per band onto a WPF canvas, over a dashed grid with axis labels and a blue
 * diagonal; each curve is built from the band's thresholds, ratios and makeup gain.
 * UpdateMBDRCData turns each band's config into an MBDRCGraphPoint and calls UpdateWholeLayout.
 * That method redraws the grid at once and queues DrawGraphs on the dispatcher, and size changes
 * take the same path. Every drawing lives in one VisualCollection that the canvas exposes as its
 * visual children. Each point keeps a reference to its own DrawingVisual so the next redraw can
 * remove it, and the grid pass also fills the axis label dictionaries that callers read back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using static obviro.mm.avt.MBDRCFeaturePlugin.SubBandDRCConfigUIParam;
using System.Collections.Generic;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.GenericControls;
using obviro.mm.avt.MBDRCFeaturePlugin;


namespace obviro.mm.avt.FP_MBDRC.CalibrationView.Controls
{
    internal sealed class MBDRCGraphControlCanvas : Canvas
    {
        /// <summary>
        /// Both axes span from -90 to their Max field. The Max fields are never assigned here, so
        /// they stay 0 and the plotted range is -90..0 on each axis.
        /// </summary>
        private float m_fltXMin = -90;
        private float m_fltXMax;
        private float m_fltYMin = -90;
        private float m_fltYMax;

        /// <summary>
        /// Grid divisions per axis. With the -90..0 range each step is 9 units, so labels run -90,
        /// -81, ... 0.
        /// </summary>
        private int m_intNoOfXSteps = 10;
        private int m_intNoOfYSteps = 10;

        private const string _TAG = "GraphCtrlCanvas";

        //Data
        private VisualCollection m_visualCollection;
        private DrawingVisual m_gridLinesVisual;
        private DrawingVisual m_gridDiagonalLineVisual;
        /// <summary>
        /// Index of the band drawn with the thicker pen. The -1 set by the constructor matches no
        /// band until UpdateMBDRCData sets it.
        /// </summary>
        private int m_intCurrentBand;
        /// <summary>
        /// One entry per band in config order. The list index doubles as the palette index and as
        /// the band number compared with m_intCurrentBand.
        /// </summary>
        private List<MBDRCGraphPoint> m_lstGraphPoints;
        public delegate void OnSizeChangedDelegate();
        public event OnSizeChangedDelegate OnSizeChanged;
        /// <summary>
        /// Keyed by the pixel position of each grid line (X for vertical lines, Y for horizontal),
        /// with the formatted axis value as the entry; rebuilt on every grid redraw.
        /// </summary>
        Dictionary<double, string> m_xAxisData;
        Dictionary<double, string> m_yAxisData;

        public MBDRCGraphControlCanvas()
        {
            m_intCurrentBand = -1;
            // The grid and diagonal visuals go in first, at indices 0 and 1, so band curves added
            // later render on top of them.
            m_visualCollection = new VisualCollection(this);
            m_gridLinesVisual = new DrawingVisual();
            m_visualCollection.Add(m_gridLinesVisual);
            m_gridDiagonalLineVisual = new DrawingVisual();
            m_visualCollection.Add(m_gridDiagonalLineVisual);
            m_xAxisData = new Dictionary<double, string>();
            m_yAxisData = new Dictionary<double, string>();
            this.SizeChanged += new SizeChangedEventHandler(GraphCtrlElement_SizeChanged);
            m_lstGraphPoints = new List<MBDRCGraphPoint>();
        }
        
        ~MBDRCGraphControlCanvas()
        {
        }

        /// <summary>
        /// Replaces all band curves. Old visuals leave the collection before the list is cleared,
        /// because after Clear their references are gone and the drawings would stay on screen.
        /// selectedBand only picks the pen width, so a value outside the band range draws every
        /// band thin.
        /// </summary>
        public void UpdateMBDRCData(PerChannelSubBandDRCConfig configData, int selectedBand)
        {
            m_intCurrentBand = selectedBand;

            //Clear Old Drawings
            for (int iLoop = 0; iLoop < m_lstGraphPoints.Count; iLoop++ )
            {
                if (m_visualCollection.Contains(m_lstGraphPoints[iLoop].Visual))
                {
                    m_visualCollection.Remove(m_lstGraphPoints[iLoop].Visual);
                }
            }
            m_lstGraphPoints.Clear();
            
            // Convert MBDRC paramter to MBDRCGraph Points
            foreach (PerBandDRCConfigParam drcConfig in configData.DRCConfigData)
            {
                // Parameters are narrowed to float. The eight-argument constructor stores them as
                // given, without the range checks of MBDRCGraphPoint's setters.
                float dblGain = (float)drcConfig.Drc_makeup_gain;
                float dblDnCompThreshhold = (float)drcConfig.Down_compr_threshold;
                float dblDnCompRatio = (float)drcConfig.Down_compr_slope;
                float dblUpCompThreshhold = (float)drcConfig.Up_compr_threshold;
                float dblUpCompRatio = (float)drcConfig.Up_compr_slope;
                float dblExpThreshhold = (float)drcConfig.Down_expdr_threshold;
                float dblExpRatio = (float)drcConfig.Down_expdr_slope;
                float dblExpMinGain = (float)drcConfig.Down_expdr_min_gain_db;

                m_lstGraphPoints.Add(new MBDRCGraphPoint(dblGain, dblDnCompThreshhold, dblDnCompRatio, dblUpCompThreshhold, dblUpCompRatio, dblExpThreshhold, dblExpRatio, dblExpMinGain));
            }   

            //Draw the values
            UpdateWholeLayout();
            return;
        }

        /// <summary>
        /// Removes the grid visual from the collection and nulls the field. DrawGridLines
        /// dereferences that field, so it must not run after this.
        /// </summary>
        private void ClearAllGraphs()
        {
            if (m_gridLinesVisual != null)
            {
                if (m_visualCollection.Contains(m_gridLinesVisual))
                {
                    m_visualCollection.Remove(m_gridLinesVisual);
                }
                m_gridLinesVisual = null;
            }
            return;
        }

        public void Refresh()
        {
            UpdateWholeLayout();
        }

        /// <summary>
        /// Redraws first so DrawGridLines has refilled the axis dictionaries before OnSizeChanged
        /// listeners read them through GetXaxisData or GetYaxisData.
        /// </summary>
        private void GraphCtrlElement_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateWholeLayout();
            if (this.OnSizeChanged != null)
            {
                this.OnSizeChanged();
            }
            return;
        }

        private void UpdateWholeLayout()
        {
            // Nothing is drawn while the canvas has no size, such as before first layout. The
            // SizeChanged handler repeats the call once it has one.
            if (ActualWidth > 0 && ActualHeight > 0)
            {
                //Draw Grid Lines
                this.BeginInit();
                DrawGridLines();
                this.EndInit();

                //Draw Lines & Graphs
                this.BeginInit();
                // Curves are drawn later through the dispatcher, so the EndInit below runs before
                // DrawGraphs does. The grid, drawn synchronously above, is already current by
                // then.
                Action myDrawingAction = delegate() { DrawGraphs(); };
                this.Dispatcher.BeginInvoke(myDrawingAction);
                this.EndInit();
            }
            return;
        }

        /// <summary>
        /// Maps data coordinates to pixels, with Y flipped so larger values sit higher. With width
        /// 400, height 300 and range -90..0: x = -45 gives (-45+90)*400/90 = 200, and y = -45 gives
        /// (0+45)*300/90 = 150.
        /// </summary>
        private Point GetTransformedPoint(double x, double y)
        {
            double dblXTransformedPt = (x - m_fltXMin) * this.ActualWidth / (m_fltXMax - m_fltXMin);
            double dblYTransformedPt = (m_fltYMax - y) * this.ActualHeight / (m_fltYMax - m_fltYMin);
            Point transformedPoint = new Point(dblXTransformedPt, dblYTransformedPt);
            return transformedPoint;
        }

        /// <summary>
        /// Builds one band's curve as a new DrawingVisual, replacing the one stored on graphPt. All
        /// coordinates are in data units and pass through GetTransformedPoint. Pen width is 2 for
        /// the selected band and 1 otherwise, and the colour comes from the band index.
        /// </summary>
        private void DrawGraph(int idx, MBDRCGraphPoint graphPt)
        {
            // Remove Old Visual
            if (m_visualCollection.Contains(graphPt.Visual))
            {
                m_visualCollection.Remove(graphPt.Visual);
            }
            Brush brshClr = new SolidColorBrush(PaletteGenerator.GetPalette(idx));
            Pen linePen;
            if (m_intCurrentBand == idx)
            {
                linePen = new Pen(brshClr, 2.0);
            }
            else // Not Selected Style
            {
                linePen = new Pen(brshClr, 1.0);
            }

            //To Add new visual
            DrawingVisual drwVsl = new DrawingVisual();
            using (DrawingContext dc = drwVsl.RenderOpen())
            {
                float dblLeftEnd, dblRightEnd;
                dblLeftEnd = dblRightEnd = 0;

                // Compressors , Draw two lines that joins Compression Threshold(X-Axis) with maximum compression 
                dblLeftEnd = (float)(graphPt.UpCompThreshhold);
                dblRightEnd = (float)(graphPt.MakeupGain + graphPt.UpCompThreshhold);
                Point leftEnd = GetTransformedPoint(dblLeftEnd, dblRightEnd);
                dblLeftEnd = (float)(graphPt.ExpThreshhold);
                dblRightEnd = (float)(graphPt.MakeupGain + graphPt.UpCompThreshhold - ((graphPt.UpCompThreshhold - graphPt.ExpThreshhold) / graphPt.UpCompRatio));
                Point rightEnd = GetTransformedPoint(dblLeftEnd, dblRightEnd);

                dc.DrawLine(linePen, leftEnd, rightEnd);
                // Expander
                float dblExpTopX, dblExpTopY;
                float dblExpMidX = 0;
                float dblExpMidY = 0;
                float dblExpBottomX = -96;
                float dblExpBottomY = m_fltYMin;
                // With ExpRatio 1 this distance is 0 and the else branch would divide by it. That
                // case instead draws a slope-1 line from the segment end to x = -96.
                float dblExpExpThresholdDistance = 1 - (1 / graphPt.ExpRatio);
                float dblExpCompThresholdDistance = 1 - (1 / graphPt.UpCompRatio);
                if (dblExpExpThresholdDistance == 0)
                {
                    dblExpMidX = -96;
                    dblExpMidY = dblRightEnd - (dblLeftEnd - dblExpMidX);
                }
                else
                {
                    // Continuing the example above with ExpRatio 0.5 and ExpMinGain -10: exp
                    // distance is -1 and comp distance 0.5. So midX = -60 - (-10 - 20*0.5)/-1 =
                    // -80 and midY = -50 - 20/0.5 = -90.
                    dblExpMidX = (float)((graphPt.ExpThreshhold - ((graphPt.ExpMinGain - ((graphPt.UpCompThreshhold - graphPt.ExpThreshhold) * dblExpCompThresholdDistance)) / dblExpExpThresholdDistance)));
                    dblExpMidY = (float)((dblRightEnd) - ((dblLeftEnd - dblExpMidX) / graphPt.ExpRatio));
                }
              
                Point expMid = GetTransformedPoint(dblExpMidX, dblExpMidY);
                dc.DrawLine(linePen, expMid, rightEnd);
                // From the mid point a slope-1 line continues down to the bottom edge y =
                // m_fltYMin. In the example midY is already -90, so this point coincides with
                // expMid at (-80,-90).
                dblExpTopX = (float)(dblExpMidX - (dblExpMidY - dblExpBottomY));
                dblExpTopY = dblExpBottomY;
                Point expTop = GetTransformedPoint(dblExpTopX, dblExpTopY);
                dc.DrawLine(linePen, expTop, expMid);

                // Up Compressor                      
                dblLeftEnd = (float)(graphPt.UpCompThreshhold);
                dblRightEnd = (float)(graphPt.UpCompThreshhold) + (float)(graphPt.MakeupGain);
                leftEnd = GetTransformedPoint(dblLeftEnd, dblRightEnd);
                
                // Down Compressor
                dblLeftEnd = (float)(graphPt.DnCompThreshhold);
                dblRightEnd = (float)(graphPt.DnCompThreshhold) + (float)(graphPt.MakeupGain);
                rightEnd = GetTransformedPoint(dblLeftEnd, dblRightEnd);
                dc.DrawLine(linePen, leftEnd, rightEnd);

                dblLeftEnd = (float)(graphPt.DnCompThreshhold);
                // At x = DnCompThreshhold the ratio term is zero, so this start point equals the
                // previous segment's end.
                dblRightEnd = (float)(graphPt.MakeupGain + graphPt.DnCompThreshhold + ((dblLeftEnd - graphPt.DnCompThreshhold) / graphPt.DnCompRatio));
                leftEnd = GetTransformedPoint(dblLeftEnd, dblRightEnd);

                // The last segment runs to the right edge with slope 1/DnCompRatio. Down threshold
                // -20, ratio 4 and gain 0 give y = -20 + 20/4 = -15 at x = 0.
                dblLeftEnd = m_fltXMax;
                dblRightEnd = (float)(graphPt.MakeupGain + graphPt.DnCompThreshhold + ((dblLeftEnd - graphPt.DnCompThreshhold) / graphPt.DnCompRatio));
                rightEnd = GetTransformedPoint(dblLeftEnd, dblRightEnd);
                dc.DrawLine(linePen, leftEnd, rightEnd);
            }
            m_visualCollection.Add(drwVsl);
            // Stored so the next DrawGraph or UpdateMBDRCData call can remove this visual.
            graphPt.Visual = drwVsl;
        }

        private void DrawGraphs()
        {
            // Size is checked again because this runs later from the dispatcher, and the canvas
            // may have lost its size in the meantime.
            if (m_lstGraphPoints != null && ActualWidth > 0 && ActualHeight > 0)
            {
                for (int iLoop = 0; iLoop < m_lstGraphPoints.Count; iLoop++)
                {
                    DrawGraph(iLoop, m_lstGraphPoints[iLoop]);
                }
            }
            else
            {
                if (ActualHeight <= 0)
                {
                    Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, this.GetType().Name, "ActualHeight of Canvas = " + ActualHeight);
                }
                if (ActualWidth <= 0)
                {
                    Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, this.GetType().Name, "ActualWidth of Canvas =" + ActualWidth);
                }
                else
                {
                    // This else belongs to the width check, so the message is also written when
                    // only the height was non-positive or when m_lstGraphPoints was null.
                    Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, this.GetType().Name, "None of them are zero. Don't know why it came here");
                }
            }
            
        }

        private void DrawGridLines()
        {
            // Callers hold these same dictionary instances through GetXaxisData and GetYaxisData,
            // so clearing and refilling here changes what they see.
            m_xAxisData.Clear();
            m_yAxisData.Clear();

            m_gridLinesVisual.Children.Clear();
            using (DrawingContext dc = m_gridLinesVisual.RenderOpen())
            {
                // Dash pattern of 8 on and 8 off, measured in multiples of pen thickness.
                const int dashLength = 8;
                DoubleCollection doubles = new DoubleCollection() { dashLength, dashLength };
                DashStyle dashStyle = new DashStyle(doubles, 0);
                Pen pen = new Pen(Brushes.Orange, 0.5) { DashStyle = dashStyle };

                // Draw Vertical lines
                int intXStepWidth = (int)(this.ActualWidth / m_intNoOfXSteps);
                for (int iLoop = 0; iLoop <= m_intNoOfXSteps; iLoop++)
                {
                    Point startPt = new Point((iLoop) * intXStepWidth, 0);
                    Point endPt = new Point((iLoop) * intXStepWidth, this.ActualHeight);
                    dc.DrawLine(pen, startPt, endPt);

                    // xAis Text
                    double lblStep = (m_fltXMin + ((m_fltXMax - m_fltXMin) / m_intNoOfXSteps) * iLoop);
                    string xAxisString = string.Format("{0:0.##}", lblStep);
                    m_xAxisData[startPt.X] = xAxisString;
                }
                // Draw Horizontal lines
                int intYStepHeight = (int)(this.ActualHeight / m_intNoOfYSteps);
                for (int iLoop = 0; iLoop <= m_intNoOfYSteps; iLoop++)
                {
                    // Rows count up from the bottom, so label i, starting from m_fltYMin, sits on
                    // the i-th line above the bottom edge.
                    Point startPt = new Point(0, (ActualHeight) - (iLoop) * intYStepHeight);
                    Point endPt = new Point(this.ActualWidth, (ActualHeight) - (iLoop) * intYStepHeight);

                    dc.DrawLine(pen, startPt, endPt);

                    // yAxis Text
                    double lblStep = (m_fltYMin + ((m_fltYMax - m_fltYMin) / m_intNoOfYSteps) * iLoop);
                    string yAxisString = string.Format("{0:0.##}", lblStep);
                    m_yAxisData[startPt.Y] = yAxisString;
                }
            }

            m_gridDiagonalLineVisual.Children.Clear();
            using (DrawingContext dc = m_gridDiagonalLineVisual.RenderOpen())
            {
                Pen pen = new Pen(Brushes.Blue, 1.0);
                // Runs bottom-left to top-right. Both axes span the same range, so this is the
                // line where output equals input.
                dc.DrawLine(pen, new Point(0,this.ActualHeight), new Point(this.ActualWidth,0));
            }
        }

        /// <summary>
        /// These two overrides make WPF render and hit-test only the entries of m_visualCollection:
        /// grid first, then the band curves.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            if (index < 0 || index >= m_visualCollection.Count)
            {
                throw new ArgumentOutOfRangeException();
            }
            return m_visualCollection[index];
        }

        protected override int VisualChildrenCount
        {
            get { return m_visualCollection.Count; }
        }
        /// <summary>
        /// Returns the live dictionary, not a copy. It stays empty until the first grid redraw at a
        /// non-zero size.
        /// </summary>
        public Dictionary<double, string> GetXaxisData()
        {
            return m_xAxisData;
        }
        public Dictionary<double, string> GetYaxisData()
        {
            return m_yAxisData;
        }

    }

    /// <summary>
    /// Holds one band's curve parameters plus the DrawingVisual last drawn for it.
    /// </summary>
    public class MBDRCGraphPoint
    {
        /// <summary>
        /// Ranges for the property setters. Thresholds span -96..0, makeup gain -24..24,
        /// compression ratios 1..100 and ExpRatio 0.0078..1.
        /// </summary>
        private const float m_dblMinThresh = (float)-96.0;
        private const float m_dblMaxThresh = (float)0.0;
        private const float m_dblMinGain = (float)-24.0;
        private const float m_dblMaxGain = (float)24.0;
        private const float m_dblMinRatio = (float)1.0;
        private const float m_dblMaxRatio = (float)100.0;
        private const float m_dblMinExpThresh = (float)-96.0;
        private const float m_dblMaxExpThresh = (float)0.0;
        private const float m_dblMinExpRatio = (float)0.0078;
        private const float m_dblMaxExpRatio = (float)1.0;
        private const float m_dblMinExpMinGain = (float)-96.0;
        private const float m_dblMaxExpMinGain = (float)0.0;

        private float m_dblGain;
        private float m_dblDnCompThreshhold;
        private float m_dblDnCompRatio;
        private float m_dblUpCompThreshhold;
        private float m_dblUpCompRatio;
        private float m_dblExpThreshhold;
        private float m_dblExpRatio;
        private float m_dblExpMinGain;

        public float MakeupGain
        {
            get { return m_dblGain; }
            set
            {
                // An out-of-range value is dropped silently: the setter returns, the old value
                // stays, and no exception is thrown. The setters below follow the same rule.
                if (value < m_dblMinGain || value > m_dblMaxGain)
                {
                    return;
                }
                m_dblGain = value;
            }
        }

        public float DnCompThreshhold
        {
            get { return m_dblDnCompThreshhold; }
            set
            {

                if (value < m_dblMinThresh || value > m_dblMaxThresh)
                {
                    return;
                }
                m_dblDnCompThreshhold = value;
            }
        }

        public float DnCompRatio
        {
            get { return m_dblDnCompRatio; }
            set
            {

                if (value < m_dblMinRatio || value > m_dblMaxRatio)
                {
                    return;
                }
                m_dblDnCompRatio = value;
            }
        }

        public float UpCompThreshhold
        {
            get { return m_dblUpCompThreshhold; }
            set
            {
                if (value < m_dblMinThresh || value > m_dblMaxThresh)
                {
                    return;
                }
                m_dblUpCompThreshhold = value;
            }
        }
        public float UpCompRatio
        {
            get { return m_dblUpCompRatio; }
            set
            {
                if (value < m_dblMinRatio || value > m_dblMaxRatio)
                {
                    return;
                }
                m_dblUpCompRatio = value;
            }
        }
        public float ExpThreshhold
        {
            get { return m_dblExpThreshhold; }
            set
            {
                if (value < m_dblMinThresh || value > m_dblMaxThresh)
                {
                    return;
                }
                m_dblExpThreshhold = value;
            }
        }
        public float ExpRatio
        {
            get { return m_dblExpRatio; }
            set
            {
                if (value < m_dblMinExpRatio || value > m_dblMaxExpRatio)
                {
                    return;
                }
                m_dblExpRatio = value;
            }
        }
        public float ExpMinGain
        {
            get { return m_dblExpMinGain; }
            set
            {
                // ExpMinGain is checked against the threshold constants, giving the range -96..0.
                if (value < m_dblMinThresh || value > m_dblMaxThresh)
                {
                    return;
                }
                m_dblExpMinGain = value;
            }
        }

        private DrawingVisual m_visual;
        public DrawingVisual Visual { get { return m_visual; } set { m_visual = value; } }

        /// <summary>
        /// Ratios 1, thresholds 0 and gain 0. The expander fields keep the float default 0.
        /// </summary>
        public MBDRCGraphPoint()
        {
            m_dblDnCompRatio = 1.0f;
            m_dblDnCompThreshhold = 0.0f;

            m_dblUpCompRatio = 1.0f;
            m_dblUpCompThreshhold = 0.0f;

            m_dblGain = 0.0f;
        }

        /// <summary>
        /// Writes the fields directly, so values outside the setter ranges are kept as given.
        /// </summary>
        public MBDRCGraphPoint(float dblGain, float dblDnCompThreshhold, float dblDnCompRatio, float dblUpCompThreshhold, float dblUpCompRatio, float dblExpThreshhold, float dblExpRatio, float dblExpMinGain)
        {
            m_dblDnCompRatio = dblDnCompRatio;
            m_dblDnCompThreshhold = dblDnCompThreshhold;

            m_dblUpCompRatio = dblUpCompRatio;
            m_dblUpCompThreshhold = dblUpCompThreshhold;

            m_dblGain = dblGain;

            m_dblExpRatio = dblExpRatio;
            m_dblExpThreshhold = dblExpThreshhold;
            m_dblExpMinGain = dblExpMinGain;
        }
    } // End of Class MBDRCGraphPoint
}
