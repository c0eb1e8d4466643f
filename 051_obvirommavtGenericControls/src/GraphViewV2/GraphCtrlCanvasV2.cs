using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using obviro.mm.avt.UtilityLib.Parsers;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.Win32;
using System.Windows.Shapes;
using System.Globalization;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.GenericControls.GraphView;

namespace obviro.mm.avt.GenericControls.GraphViewV2
{
    /// <summary>
    /// Everything is drawn as DrawingVisuals held in m_visualCollection rather than in
    /// Canvas.Children; the GetVisualChild and VisualChildrenCount overrides are what let WPF
    /// render and hit-test them, and a visual added later draws on top of earlier ones.
    /// </summary>
    internal sealed class GraphCtrlCanvasV2 : System.Windows.Controls.Canvas
    {
        #region Internal Declarations

        /// <summary>
        /// Selects which axis the tick calculation and the grid-line lambda compute labels for.
        /// </summary>
        public enum AXIS
        {
            X_AXIS,
            Y_AXIS
        }
        #endregion


        #region Class Members
        /// <summary>
        /// In time mode a line-graph X position is a frame index, and index i sits at i × 20 ms, so
        /// index 150 is shown as 3 seconds on the axis and in the cursor text.
        /// </summary>
        const int FRAME_LENGTH_IN_MSEC = 20;
        /// <summary>
        /// Tag passed to Logger for this class's log messages.
        /// </summary>
        private const string _TAG = "GraphCtrlCanvas";
        /// <summary>
        /// Backing store for every visual on the canvas; it is created with this canvas as parent,
        /// and insertion order is drawing order.
        /// </summary>
        VisualCollection m_visualCollection;
        /// <summary>
        /// Becomes true once the current PCM window has been thinned; while true,
        /// CalculateXYDataAndDrawSignal skips thinning and DrawSignal connects only points flagged
        /// in m_pointsToPlot. SetPcmData, zoomIn_X and PanX set it back to false.
        /// </summary>
        bool m_pointsReduced;
        /// <summary>
        /// Default PCM Y view; samples are divided by Int16.MaxValue, so their amplitudes fall
        /// within about -1 to 1 and this range leaves room above and below.
        /// </summary>
        const double YMIN = -1.1, YMAX = 1.1;
        /// <summary>
        /// Raw samples of each line graph as (x, y) pairs in add order; ConvertXAxis may replace a
        /// graph's list with log10 or power-of-ten keys.
        /// </summary>
        List<List<KeyValuePair<double, double>>> m_lineGraphXYaxisSamples;
        /// <summary>
        /// Records, per graph, which X scale its stored keys currently use; ConvertXAxis compares
        /// this with m_lineGraphType to decide whether to rewrite the keys.
        /// </summary>
        List<LINE_GRAPH_TYPE> m_LineGraphTypePerXYAxisSamples;
        /// <summary>
        /// Samples per second for PCM; dividing a sample index by it gives seconds on the X axis.
        /// SetXRange sets it to 1 so indices are shown unchanged.
        /// </summary>
        uint m_samplingRate;
        /// <summary>
        /// Created once by DrawGridLines and redrawn in place afterwards, so it keeps its original
        /// position in the draw order.
        /// </summary>
        DrawingVisual m_gridLinesVisual;
        /// <summary>
        /// Bitmap visual of the current PCM trace; DrawSignal replaces it and ClearAllGraphs drops
        /// it.
        /// </summary>
        DrawingVisual m_signalVisual;
        /// <summary>
        /// The centred "Processing..." overlay shown while PCM coordinates are computed; DrawSignal
        /// removes it.
        /// </summary>
        DrawingVisual m_text;
        /// <summary>
        /// Centred message set by SetCanvasText; removed whenever new data is set or the signal is
        /// drawn.
        /// </summary>
        DrawingVisual m_canvasText;
        /// <summary>
        /// Label drawn at the top-left by SetGraphText.
        /// </summary>
        DrawingVisual m_graphText;
        /// <summary>
        /// One visual per line graph, in the same index order as the sample lists; an entry is null
        /// while its graph is hidden.
        /// </summary>
        List<DrawingVisual> m_lineGraphsVisual;
        /// <summary>
        /// Maps a caller key to a line-graph index; RemoveLineGraphData shifts the indices above a
        /// removed graph down by one.
        /// </summary>
        Dictionary<string, int> m_lineGraphPlotIndexMap;
        /// <summary>
        /// Visuals added by DrawVerticalLine; they stay on screen until RemoveAllZoomLines.
        /// </summary>
        List<Visual> m_verticalLines;
        /// <summary>
        /// Shaded rectangles from DrawVerticalRectangle2, each with its start and end pixel x.
        /// </summary>
        Dictionary<Visual, KeyValuePair<double, double>> m_VerticalRectangles;
        /// <summary>
        /// The single selection rectangle from DrawVerticalRectangle; a new one replaces it.
        /// </summary>
        Visual m_rectVisual;
        /// <summary>
        /// Track whether m_text and m_canvasText are currently in the visual collection, so removal
        /// happens once.
        /// </summary>
        bool m_ReloadTextRendered, m_RecordingTextRendered;
        /// <summary>
        /// m_pointsToPlot holds one bit per point of the current PCM window, set for points kept by
        /// thinning. m_orgPointsToPlot copies the first thinning after SetPcmData so that Reset_X
        /// can restore it.
        /// </summary>
        BitArray m_pointsToPlot, m_orgPointsToPlot;
        /// <summary>
        /// Current mode; it selects X-axis units, the label scheme, which window PanX moves, and
        /// the scale ConvertXAxis converts to.
        /// </summary>
        LINE_GRAPH_TYPE m_lineGraphType;
        /// <summary>
        /// Path of the caller's PCM sample file. An empty string means no PCM data and makes the
        /// PCM calculation steps return at once; while set, this canvas deletes the file in
        /// ClearData and the finalizer.
        /// </summary>
        string m_sampleListFileName = "";
        /// <summary>
        /// Temp file holding the visible PCM window as interleaved double x and y pixel values, 16
        /// bytes per point.
        /// </summary>
        string m_xyCurAxisDataFileName;
        /// <summary>
        /// Number of points written to the temp file, and number of line graphs added.
        /// </summary>
        int m_xyAxisDataPointCount, m_lineGraphSignalCount;
        /// <summary>
        /// Pixel coordinates of each line graph, rebuilt by CalcLineGraphXYaxis before every draw.
        /// </summary>
        List<List<KeyValuePair<double, double>>> m_lineGraphXYaxisData;
        /// <summary>
        /// Colour of each line graph, reused when UpdateAllLineGraphs redraws them all.
        /// </summary>
        List<Color> m_lineGraphColorIndexList;
        /// <summary>
        /// org values are the full PCM range from SetPcmData and cur values are the visible window;
        /// the max is exclusive when samples are read.
        /// </summary>
        int m_orgPcmXMinSample, m_orgPcmXMaxSample, m_curPcmXMinSample, m_curPcmXMaxSample;
        /// <summary>
        /// Line-graph index window, shared by all graphs; here the max is inclusive, and org values
        /// are what Reset_X and PanX bound against.
        /// </summary>
        int m_orgLineGraphXMinSample, m_orgLineGraphXMaxSample, m_curLineGraphXMinSample, m_curLineGraphXMaxSample;
        /// <summary>
        /// Visible Y range in display units; a value equal to the max maps to pixel 0 at the top of
        /// the canvas.
        /// </summary>
        double m_curYMinAmp, m_curYMaxAmp;


        /// <summary>
        /// Ensures DrawPcmSignal queues only one DrawSignal per CalculateXYDataAndDrawSignal run.
        /// </summary>
        bool m_drawPerformed;
        /// <summary>
        /// Set around zoom, reset and Y-resize redraws so that UpdateAllLineGraphs keeps the chosen
        /// Y limits instead of refitting them to the data.
        /// </summary>
        bool m_zoomInProgress;
        /// <summary>
        /// True from SetPcmData until the first thinning finishes, which is the one copied into
        /// m_orgPointsToPlot.
        /// </summary>
        bool m_isInitializing;
        /// <summary>
        /// One bit per point of the PCM window, set on an unthinned pass where the normalised
        /// amplitude is above 0.9 or below -0.9; it is re-created with the window on zoom and pan.
        /// </summary>
        BitArray regionValidator;
        PLOT_SCALE_TYPE m_YLineGraphPlotScaleType;
        PLOT_SCALE_TYPE m_XLineGraphPlotScaleType;
        /// <summary>
        /// When set, line-graph Y values are multiplied by 2^-QFactor before plotting, unless the Y
        /// scale is Y_DB_Q.
        /// </summary>
        uint? m_qFactor;
        public int CurPcmXMinSample
        {
            get
            {
                return m_curPcmXMinSample;
            }
        }

        public int CurPcmXMaxSample
        {
            get
            {
                return m_curPcmXMaxSample;
            }
        }

        /// <summary>
        /// Returns the integer line-graph index widened to double.
        /// </summary>
        public double CurLineGraphXMinSample
        {
            get
            {
                return m_curLineGraphXMinSample;
            }
        }

        /// <summary>
        /// Returns the integer line-graph index widened to double.
        /// </summary>
        public double CurLineGraphXMaxSample
        {
            get
            {
                return m_curLineGraphXMaxSample;
            }
        }

        /// <summary>
        /// Y limits are in display units, that is after Q scaling and dB conversion for line
        /// graphs.
        /// </summary>
        public double CurYMinAmp
        {
            get
            {
                return m_curYMinAmp;
            }
        }

        public double CurYMaxAmp
        {
            get
            {
                return m_curYMaxAmp;
            }
        }

        /// <summary>
        /// Read by ConvertToLineGraphPlotType, so a change takes effect on the next redraw, and Y
        /// limits already fitted keep their old units until they are refitted.
        /// </summary>
        public PLOT_SCALE_TYPE YLineGraphPlotScaleType
        {
            get
            {
                return m_YLineGraphPlotScaleType;
            }
            set
            {
                m_YLineGraphPlotScaleType = value;
            }
        }

        public PLOT_SCALE_TYPE XLineGraphPlotScaleType
        {
            get
            {
                return m_XLineGraphPlotScaleType;
            }
            set
            {
                m_XLineGraphPlotScaleType = value;
            }
        }

        /// <summary>
        /// Example: with QFactor 15, a stored value of 16384 is plotted as 16384 × 2^-15 = 0.5.
        /// </summary>
        public uint? QFactor
        {
            get
            {
                return m_qFactor;
            }
            set
            {
                m_qFactor = value;
            }
        }
        /// <summary>
        /// Raised after the whole layout has been redrawn for a new size.
        /// </summary>
        public event OnSizeChangedDelegate OnSizeChanged;
        bool m_ShouldConvertXAxis;
        public bool ShouldConvertXAxis
        {
            get
            {
                return m_ShouldConvertXAxis;
            }
            set
            {
                // Can only become true when the current line-graph window spans more than one
                // index; UpdateAllLineGraphs and AddLineGraphData reset it after drawing.
                m_ShouldConvertXAxis = value && !(m_curLineGraphXMinSample == m_curLineGraphXMaxSample);
            }
        }

        /// <summary>
        /// Setting this does not touch stored data; each graph's keys are converted lazily by
        /// ConvertXAxis when it is next mapped to pixels.
        /// </summary>
        public LINE_GRAPH_TYPE LineGraphType
        {
            get
            {
                return m_lineGraphType;
            }
            set
            {
                m_lineGraphType = value;
            }
        }

        #endregion


        #region Methods


        /// <summary>
        /// True until SetPcmData runs. While true, Y limits fit themselves to line-graph data, and
        /// a point zoom on X moves only the line-graph window.
        /// </summary>
        bool m_onlyLineGraphsPlotted = true;
        /// <summary>
        /// Visuals of hidden graphs keyed by graph index, kept so that SHOW can put them back.
        /// </summary>
        Dictionary<int, DrawingVisual> m_HiddenLineGraphVisuals;
        /// <summary>
        /// Pixel range of the last zoomIn_X call; AddLineGraphData turns it into a sample window
        /// for a newly added graph.
        /// </summary>
        double m_XZoomStartPoint;
        double m_XZoomEndPoint;
        /// <summary>
        /// Set by Reset_X so that the next added graph spans the full width again.
        /// </summary>
        bool m_IsXReset;

        public GraphCtrlCanvasV2()
        {
            // The collection gets this canvas as parent, which makes its visuals logical children
            // of the canvas.
            m_visualCollection = new VisualCollection(this);
            this.SizeChanged += new SizeChangedEventHandler(GraphCtrlElement_SizeChanged);
            m_lineGraphXYaxisSamples = new List<List<KeyValuePair<double, double>>>();
            m_LineGraphTypePerXYAxisSamples = new List<LINE_GRAPH_TYPE>();
            m_lineGraphType = LINE_GRAPH_TYPE.NONE;
            // GetTempFileName creates an empty file and returns its path; the PCM pass overwrites
            // it each time.
            m_xyCurAxisDataFileName = System.IO.Path.GetTempFileName();
            m_lineGraphXYaxisData = new List<List<KeyValuePair<double, double>>>();
            m_lineGraphColorIndexList = new List<Color>();
            m_lineGraphsVisual = new List<DrawingVisual>();
            m_HiddenLineGraphVisuals = new Dictionary<int, DrawingVisual>();
            m_lineGraphPlotIndexMap = new Dictionary<string, int>();
            m_pointsReduced = false;
            m_verticalLines = new List<Visual>();
            m_VerticalRectangles = new Dictionary<Visual, KeyValuePair<double, double>>();
            // New canvases start with linear Y and X scales and no graph type until data or a mode
            // is set.
            m_YLineGraphPlotScaleType = PLOT_SCALE_TYPE.Y_LINEAR;
            m_XLineGraphPlotScaleType = PLOT_SCALE_TYPE.X_LINEAR;
        }

        /// <summary>
        /// Finalizer deletes both the temp coordinate file and the caller's PCM sample file if they
        /// still exist; an empty path fails File.Exists, so it is skipped.
        /// </summary>
        ~GraphCtrlCanvasV2()
        {
            var filePaths = new List<String> { m_sampleListFileName, m_xyCurAxisDataFileName };
            foreach (var filePath in filePaths)
            {
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
        }

        /// <summary>
        /// Deletes the PCM sample file and forgets its path, which turns the PCM pipeline off, then
        /// empties the sample lists and zoom points. It leaves visuals and the key map to
        /// ClearAllGraphs, which callers run right after it.
        /// </summary>
        private void ClearData()
        {
            if (File.Exists(m_sampleListFileName))
            {
                File.Delete(m_sampleListFileName);
            }

            // The empty name is the "no PCM data" marker that the calculation steps and axis
            // queries check.
            m_sampleListFileName = "";
            m_xyAxisDataPointCount = 0;
            if (m_lineGraphXYaxisSamples != null)
            {
                m_lineGraphXYaxisSamples.Clear();
            }

            if (m_LineGraphTypePerXYAxisSamples != null)
            {
                m_LineGraphTypePerXYAxisSamples.Clear();
            }

            m_lineGraphSignalCount = 0;
            if (m_lineGraphXYaxisData != null)
            {
                m_lineGraphXYaxisData.Clear();
            }

            if (m_lineGraphColorIndexList != null)
            {
                m_lineGraphColorIndexList.Clear();
            }

            // Zeroed zoom points make the next AddLineGraphData use the full width.
            m_XZoomStartPoint = 0;
            m_XZoomEndPoint = 0;
        }

        /// <summary>
        /// Removes the signal, the graph label, all line-graph visuals and the shaded rectangles,
        /// and empties every line-graph list and the key map. Grid lines, zoom lines and the canvas
        /// message stay.
        /// </summary>
        private void ClearAllGraphs()
        {
            if ((null != m_signalVisual))
            {
                if (m_visualCollection.Contains(m_signalVisual))
                {
                    m_visualCollection.Remove(m_signalVisual);
                }

                m_signalVisual = null;
            }

            if ((null != m_graphText))
            {
                if (m_visualCollection.Contains(m_graphText))
                {
                    m_visualCollection.Remove(m_graphText);
                }

                m_graphText = null;
            }

            foreach (DrawingVisual visual in m_lineGraphsVisual)
            {
                m_visualCollection.Remove(visual);
            }

            m_lineGraphsVisual.Clear();
            m_HiddenLineGraphVisuals.Clear();
            RemoveVerticalRectangles();
            m_lineGraphXYaxisSamples.Clear();
            m_LineGraphTypePerXYAxisSamples.Clear();
            m_lineGraphXYaxisData.Clear();
            m_lineGraphPlotIndexMap.Clear();
            m_lineGraphColorIndexList.Clear();

            // PCM mode returns to the ±1.1 view; any other mode gets 0/0, which SetCurYaxisLimits
            // treats as "no limits yet" when several graphs are present.
            if (m_lineGraphType == LINE_GRAPH_TYPE.PCM)
            {
                m_curYMinAmp = YMIN;
                m_curYMaxAmp = YMAX;
            }
            else
            {
                m_curYMinAmp = 0.0;
                m_curYMaxAmp = 0.0;
            }

            m_lineGraphSignalCount = 0;

        }

        /// <summary>
        /// Builds a red Verdana text on a yellow box, centred using the canvas size at call time;
        /// the box does not move on later resizes.
        /// </summary>
        private DrawingVisual GetTextVisual(string str)
        {
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                FormattedText text = new FormattedText(str, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Verdana"), 12, Brushes.Red);
                text.SetForegroundBrush(new SolidColorBrush(Colors.Red));
                // Centring example: a 60-pixel-wide text on a 400-pixel canvas starts at x = 170.
                double xVal = (this.ActualWidth - text.Width) / 2;
                double yVal = (this.ActualHeight - text.Height) / 2;
                dc.DrawRectangle((new SolidColorBrush(Colors.Yellow)), null, new Rect(new Point(xVal, yVal), new Point((xVal + text.Width), (yVal + text.Height))));
                dc.DrawText(text, new Point(xVal, yVal));
            }

            return visual;
        }
        #endregion

        #region CavansEvents

        /// <summary>
        /// A resize invalidates every bitmap, since each was rendered at the old size, so the whole
        /// layout is redrawn before listeners are told.
        /// </summary>
        void GraphCtrlElement_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            UpdateWholeLayout();
            if (null != OnSizeChanged)
            {
                OnSizeChanged();
            }
        }
        /// <summary>
        /// Does nothing until the canvas has a real size, because every pixel mapping divides by or
        /// scales with ActualWidth and ActualHeight.
        /// </summary>
        private void UpdateWholeLayout()
        {
            if ((this.ActualWidth > 0) && (this.ActualHeight > 0))
            {
                this.BeginInit();
                DrawGridLines();
                this.EndInit();
                // Forces a layout pass so the size read by the signal mapping is current.
                this.UpdateLayout();
                CalculateXYDataAndDrawSignal();
                // Line graphs are redrawn last, and they redraw the grid again after any Y refit.
                UpdateAllLineGraphs();
            }
        }

        /// <summary>
        /// Throws away every line-graph visual and draws each graph again from its samples, in
        /// index order, so m_lineGraphsVisual ends up aligned with the other parallel lists.
        /// </summary>
        private void UpdateAllLineGraphs()
        {
            foreach (DrawingVisual visual in m_lineGraphsVisual)
            {
                m_visualCollection.Remove(visual);
            }

            m_lineGraphsVisual.Clear();
            // When only line graphs are shown and no zoom is running, each graph is passed through
            // SetCurYaxisLimits, so the limits widen until all graphs fit.
            if (m_onlyLineGraphsPlotted && !m_zoomInProgress)
            {
                foreach (List<KeyValuePair<double, double>> list in m_lineGraphXYaxisSamples)
                {
                    SetCurYaxisLimits(list);
                }
            }

            for (int ii = 0; ii < m_lineGraphSignalCount; ii++)
            {
                // Each call appends a new visual at position ii of the freshly cleared list, and a
                // hidden graph's new visual is moved straight back into the hidden store.
                CalculateXYDataAndDrawLineGraph(ii, m_lineGraphColorIndexList[ii]);
            }

            m_ShouldConvertXAxis = false;
            // The grid is redrawn because the Y limits may have changed above.
            DrawGridLines();
        }

        #endregion

        #region GraphCalculations

        /// <summary>
        /// Runs the PCM pipeline for the current window: it shows the processing overlay, writes
        /// pixel coordinates to the temp file, thins them on the first pass, then queues the actual
        /// drawing.
        /// </summary>
        private void CalculateXYDataAndDrawSignal()
        {
            Action act1 = () =>
            {
                this.BeginInit();
                DrawingVisual textVisual = GetTextVisual("Processing...");
                // Only one overlay is kept: if the previous one is still present, the new visual
                // is dropped.
                if (!(m_visualCollection.Contains(m_text)))
                {
                    m_visualCollection.Add(textVisual);
                    m_text = textVisual;
                    m_ReloadTextRendered = true;
                }

                if (m_visualCollection.Contains(m_canvasText))
                {
                    m_visualCollection.Remove(m_canvasText);
                    m_RecordingTextRendered = false;
                }

                this.EndInit();
                this.UpdateLayout();
            };

            // Invoke waits for the overlay to be in place before the calculation starts.
            this.Dispatcher.Invoke(act1);
            // Reset so that exactly one draw is queued for this run.
            m_drawPerformed = false;
            Action act2 = () =>
            {
                // First pass for a window: coordinates are written and amplitude flags are set,
                // then the points are thinned. Later passes, such as on resize or Y zoom, only
                // rewrite coordinates and reuse the existing point flags.
                if (!m_pointsReduced)
                {
                    xyAxisCalcWorker_DoWork(this, null);
                    reduceNumPoints_DoWork(this, null);
                    CalcWorker_RunWorkerCompleted(this, null);
                }
                else
                {
                    xyAxisCalcWorker_DoWork(this, null);
                    CalcWorker_RunWorkerCompleted(this, null);
                }
            };

            // Loaded priority is below render priority, so the calculation is queued behind
            // pending rendering, and Invoke waits for it to finish.
            this.Dispatcher.Invoke(act2, System.Windows.Threading.DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Named like a BackgroundWorker handler but called directly here with null arguments.
        /// </summary>
        void reduceNumPoints_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            ReduceNumPointsToPlot();
        }

        /// <summary>
        /// Called directly after the calculation; it only queues the draw.
        /// </summary>
        void CalcWorker_RunWorkerCompleted(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            DrawPcmSignal();
        }

        /// <summary>
        /// BeginInvoke returns at once and DrawSignal runs on a later dispatcher turn, after the
        /// temp file has been fully written and closed; the flag is set right away so that no
        /// second draw is queued.
        /// </summary>
        void DrawPcmSignal()
        {
            if (!m_drawPerformed)
            {
                this.BeginInit();
                Action drawsignal = () => { DrawSignal(); };
                Dispatcher.BeginInvoke(drawsignal);
                this.EndInit();
                m_drawPerformed = true;
            }
        }

        /// <summary>
        /// Reads samples in the current window from the 16-bit PCM file and writes each as an (x,
        /// y) pixel pair. Example: sample 16384 gives amplitude ≈ 0.5, and with limits ±1.1 and
        /// height 220, y = (1.1 − 0.5) × 220 / 2.2 = 60.
        /// </summary>
        void xyAxisCalcWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            if (m_sampleListFileName == "")
            {
                return;
            }

            m_xyAxisDataPointCount = 0;
            // FileMode.Create truncates the temp file, so it only ever holds the current window.
            using (var binaryWriter = new BinaryWriter(File.Open(m_xyCurAxisDataFileName, FileMode.Create)))
            {
                using (var binaryReader = new BinaryReader(File.Open(m_sampleListFileName, FileMode.Open)))
                {
                    // Each sample is two bytes, so a window starting at sample 1000 begins at byte
                    // 2000.
                    long seekPoint = m_curPcmXMinSample * sizeof(short);
                    binaryReader.BaseStream.Seek(seekPoint, SeekOrigin.Begin);
                    for (int ii = m_curPcmXMinSample; ii < m_curPcmXMaxSample; ii++)
                    {
                        short curSample = binaryReader.ReadInt16();
                        double curAmp = 1.0 * curSample / Int16.MaxValue;
                        double newY = ((m_curYMaxAmp - curAmp) * this.ActualHeight) / (m_curYMaxAmp - m_curYMinAmp);
                        // Example: window 0–1000 on a 500-pixel canvas puts sample 200 at x = 200
                        // × 500 / 1000 = 100.
                        double newX = (ii - m_curPcmXMinSample) * this.ActualWidth / (m_curPcmXMaxSample - m_curPcmXMinSample);
                        if (!m_pointsReduced)
                        {
                            if ((curAmp > 0.9) || (curAmp < -0.9))
                            {
                                // The flag index is the point's position within the window, not
                                // its absolute sample number.
                                regionValidator[m_xyAxisDataPointCount] = true;
                            }
                        }

                        binaryWriter.Write(newX);
                        binaryWriter.Write(newY);
                        m_xyAxisDataPointCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Thins the temp-file points to a minimum and a maximum per bucket, writing the result as
        /// bits in m_pointsToPlot; the endpoints are always kept.
        /// </summary>
        private void ReduceNumPointsToPlot()
        {
            if (m_sampleListFileName == "")
            {
                return;
            }

            double tolerance = 0.1;
            int firstPoint = 0;
            int lastPoint = m_xyAxisDataPointCount - 1;
            try
            {
                // With no points, lastPoint is −1 and the BitArray indexer throws, which is caught
                // below to mark the window as done without thinning.
                m_pointsToPlot[firstPoint] = true;
                m_pointsToPlot[lastPoint] = true;
            }
            catch (Exception)
            {
                m_pointsReduced = true;
                return;
            }

            // Memory-mapping lets the bucket scan read points at random offsets without streaming
            // the whole file.
            using (var mFile = MemoryMappedFile.CreateFromFile(m_xyCurAxisDataFileName, FileMode.Open))
            {
                InterpolationAlogrithmWrapper(mFile, firstPoint, lastPoint, tolerance);
            }

            // Only the first thinning after SetPcmData is copied; Reset_X brings it back for the
            // full view.
            if (m_isInitializing)
            {
                m_orgPointsToPlot = new BitArray(m_pointsToPlot.Length);
                for (int ii = 0; ii < m_pointsToPlot.Length; ii++)
                {
                    m_orgPointsToPlot[ii] = m_pointsToPlot[ii];
                }

                m_isInitializing = false;
            }

            m_pointsReduced = true;
        }

        /// <summary>
        /// Maps a read-only view covering points firstPoint to lastPoint, 16 bytes each, so 1000
        /// points give a 16000-byte view. Reads inside use offsets from point 0, which match the
        /// view because the only caller passes firstPoint 0.
        /// </summary>
        private void InterpolationAlogrithmWrapper(MemoryMappedFile mFile, int firstPoint, int lastPoint, double tol)
        {
            long startPos = firstPoint * 2 * sizeof(Double);
            long length = (lastPoint - firstPoint + 1) * 2 * sizeof(Double);
            using (var viewAccessor = mFile.CreateViewAccessor(startPos, length, MemoryMappedFileAccess.Read))
            {
                InterpolationAlogrithm(viewAccessor, firstPoint, lastPoint, tol);
            }
        }

        /// <summary>
        /// Splits the points into buckets sized so that there are about two buckets per pixel
        /// column, and flags the highest and lowest point of each. Example: 100000 points on 500
        /// pixels gives 99999 / 500 / 2 = 99 points per bucket, so about 1010 buckets and 2020 kept
        /// points.
        /// </summary>
        private void InterpolationAlogrithm(MemoryMappedViewAccessor viewAccessor, int firstPoint, int lastPoint, double tol)
        {
            if (lastPoint < firstPoint)
            {
                return;
            }

            // If layout has not run yet, it is forced here so that the bucket size uses the real
            // width; Math.Max below still guards against a zero width.
            if (this.ActualWidth == 0 || this.ActualHeight == 0)
            {
                Logger.Instance.Log(LogMsgTypes.Information, _TAG, "[START] Updating Layout:\nActual Height: " + this.ActualHeight + " Actual Width: " + this.ActualWidth);
                this.UpdateLayout();
                Logger.Instance.Log(LogMsgTypes.Information, _TAG, "[END] Updating Layout:\nActual Height: " + this.ActualHeight + " Actual Width: " + this.ActualWidth);
            }
            
            int divisions = (lastPoint - firstPoint)/ Math.Max((int)this.ActualWidth, 1) /2;
            // Fewer points than twice the width gives a bucket size of 0, which is raised to 1 so
            // every point is kept.
            if(divisions == 0)
            {
                // We need to get both max and min
                //So, in the worst case, max and min is computed for two equal numbers
                divisions = 1;
            }
            // The bucket scan stops before lastPoint, which ReduceNumPointsToPlot has already
            // flagged.
            for (int j = firstPoint; j < lastPoint; )
            {
                double maxY = double.MinValue;
                double minY = double.MaxValue;
                // A bucket always reads at least its first point, because j is below lastPoint, so
                // both indices are set to real points before being flagged.
                int maxYIndex = 0;
                int minYIndex = 0;
                for (int ii = 0; ii < divisions; ++ii)
                {
                    if (j + ii == lastPoint)
                    {
                        break;
                    }

                    PointVal p;
                    // Each point is two doubles, so point k starts at byte k × 16.
                    viewAccessor.Read<PointVal>((j + ii) * 2 * sizeof(Double), out p);
                    if (p.Y > maxY)
                    {
                        maxY = p.Y;
                        maxYIndex = j + ii;
                    }

                    if (p.Y < minY)
                    {
                        minY = p.Y;
                        minYIndex = j + ii;
                    }
                }

                m_pointsToPlot[minYIndex] = true;
                m_pointsToPlot[maxYIndex] = true;
                j = j + divisions;
            }
        }

        /// <summary>
        /// Draws the PCM trace from the temp file, connecting each kept point to the previous kept
        /// one with a blue 1-pixel line, then rasterises the result to a canvas-sized bitmap and
        /// swaps it in as the signal visual.
        /// </summary>
        private void DrawSignal()
        {
            if ((this.ActualWidth > 0) && (this.ActualHeight > 0))
            {
                if (m_xyAxisDataPointCount > 0)
                {
                    DrawingVisual visual = new DrawingVisual();
                    int pointsMarked = 0;
                    bool shouldReducePoints = false;
                    // Before the first thinning, every point is connected; afterwards only the
                    // flagged ones are.
                    if (m_pointsReduced)
                    {
                        shouldReducePoints = true;
                    }

                    using (DrawingContext dc = visual.RenderOpen())
                    {
                        using (FileStream stream = new FileStream(m_xyCurAxisDataFileName, FileMode.Open, FileAccess.Read))
                        {
                            using (BinaryReader binReader = new BinaryReader(stream))
                            {
                                // The first point always starts the line; the count check above
                                // ensures the file holds at least one pair.
                                Double X = binReader.ReadDouble();
                                Double Y = binReader.ReadDouble();
                                Point startPoint = new Point(X, Y);

                                for (int ii = 1; ii < m_xyAxisDataPointCount; ii++)
                                {
                                    X = binReader.ReadDouble();
                                    Y = binReader.ReadDouble();

                                    // Skipped points are bridged by a straight line between the
                                    // kept points around them.
                                    if (!shouldReducePoints || m_pointsToPlot[ii])
                                    {
                                        Point endPoint = new Point(X, Y);
                                        dc.DrawLine(new Pen(Brushes.Blue, 1.0), startPoint, endPoint);
                                        startPoint = endPoint;
                                        ++pointsMarked;
                                    }
                                }
                            }
                        }
                    }

                    {
                        // Rasterising leaves the visual tree with one image instead of one segment
                        // per point; the bitmap is fixed to the current size, which is why a
                        // resize redraws everything.
                        RenderTargetBitmap renderTarget = new RenderTargetBitmap((int)this.ActualWidth, (int)this.ActualHeight, 96.0, 96.0, PixelFormats.Pbgra32);
                        renderTarget.Render(visual);
                        {
                            // Create a DrawingVisual that contains a bitmap.
                            DrawingVisual dVisual = new DrawingVisual();
                            using (DrawingContext dContext = dVisual.RenderOpen())
                            {
                                Rect rect = new Rect(0, 0, this.ActualWidth, this.ActualHeight);
                                dContext.DrawImage(renderTarget, rect);
                            }

                            // The old trace is removed before the new one is added, so at most one
                            // signal visual exists.
                            if (m_visualCollection.Contains(m_signalVisual))
                            {
                                m_visualCollection.Remove(m_signalVisual);
                            }

                            m_visualCollection.Add(dVisual);
                            m_signalVisual = dVisual;
                            //Remove CanvasText
                            if (m_RecordingTextRendered)
                            {
                                m_visualCollection.Remove(m_canvasText);
                                m_RecordingTextRendered = false;
                            }
                        }
                    }
                }

                // The processing overlay goes away once drawing has finished, or once it is found
                // that there was nothing to draw.
                if (m_ReloadTextRendered)
                {
                    m_visualCollection.Remove(m_text);
                    m_ReloadTextRendered = false;
                }
            }
            else
            {
                // With no usable size, nothing is drawn and the zero dimension is logged instead.
                if (this.ActualHeight <= 0)
                {
                    Logger.Instance.Log(LogMsgTypes.Error, this.GetType().Name, "ActualHeight of Canvas = " + this.ActualHeight);
                }

                if (this.ActualWidth <= 0)
                {
                    Logger.Instance.Log(LogMsgTypes.Error, this.GetType().Name, "ActualWidth of Canvas =" + this.ActualWidth);
                }
                else
                {
                    Logger.Instance.Log(LogMsgTypes.Error, this.GetType().Name, "None of them are zero. Don't know why it came here");
                }
            }
        }

        /// <summary>
        /// Redraws the dashed grid for the current axis ranges, creating its visual on first use.
        /// In the two scaled-X modes it waits for line-graph data, since their X limits come from
        /// the first graph's samples.
        /// </summary>
        private void DrawGridLines()
        {
            if (m_lineGraphType == LINE_GRAPH_TYPE.X_LINEAR_SCALED ||
                m_lineGraphType == LINE_GRAPH_TYPE.X_LOGARITHMIC_SCALED)
            {
                if (m_lineGraphXYaxisSamples.Count <= 0)
                {
                    return;
                }

                if (m_lineGraphType == LINE_GRAPH_TYPE.PCM && m_curPcmXMaxSample <= 0)
                {
                    return;
                }
            }

            bool performAdd = false;
            // The first call adds the visual to the collection; later calls redraw its content in
            // place, so the grid keeps its early slot beneath visuals added afterwards.
            if (null == m_gridLinesVisual)
            {
                m_gridLinesVisual = new DrawingVisual();
                performAdd = true;
            }
            else
            {
                m_gridLinesVisual.Children.Clear();
            }

            ExtendedCalculateLinePlacement();
            if (performAdd)
            {
                m_visualCollection.Add(m_gridLinesVisual);
            }
        }

        /// <summary>
        /// Rebuilds one graph's pixel list and appends a fresh visual for it; the caller must
        /// already have removed its old visual, as UpdateAllLineGraphs does, or the index must be
        /// the newly added last one.
        /// </summary>
        void CalculateXYDataAndDrawLineGraph(int index, Color clr)
        {
            m_lineGraphXYaxisData[index].Clear();
            CalcLineGraphXYaxis(index);
            DrawLineGraph(index, clr);
        }

        /// <summary>
        /// Maps one graph's samples in the current index window to pixels. X is measured from the
        /// first visible sample's key across to the last one's, and Y uses the shared limits.
        /// Example: keys 0–99, window 10–50, width 400 put key 30 at (30 − 10) × 400 / 40 = 200.
        /// </summary>
        void CalcLineGraphXYaxis(int index)
        {
            if (null == m_lineGraphXYaxisSamples)
            {
                return;
            }

            if (m_lineGraphXYaxisSamples.Count < index)
            {
                return;
            }

            // The shared max index is clamped to this graph's last sample, so a shorter graph also
            // narrows the window for graphs mapped after it.
            if (m_lineGraphXYaxisSamples[index].Count <= m_curLineGraphXMaxSample)
            {
                m_curLineGraphXMaxSample = m_lineGraphXYaxisSamples[index].Count - 1;
            }

            double xPoint = 0.0;
            double yPoint = 0.0;
            double pointVal = 0.0;
            // Keys are converted to the current X scale before they are read, and this may move
            // the window minimum past a −∞ key.
            ConvertXAxis(index);
            KeyValuePair<double, double> firstPoint = m_lineGraphXYaxisSamples[index][m_curLineGraphXMinSample];
            KeyValuePair<double, double> orgFirstPoint = m_lineGraphXYaxisSamples[index][m_curLineGraphXMinSample];
            KeyValuePair<double, double> lastPoint = m_lineGraphXYaxisSamples[index][m_curLineGraphXMaxSample];
            int endSample = m_curLineGraphXMaxSample;
            pointVal = ConvertToLineGraphPlotType(firstPoint.Value);
            xPoint = (firstPoint.Key - orgFirstPoint.Key) * this.ActualWidth / (lastPoint.Key - orgFirstPoint.Key);
            // Example: limits 0 to 10 and height 200 put a value of 7.5 at y = (10 − 7.5) × 200 /
            // 10 = 50.
            yPoint = (m_curYMaxAmp - pointVal) * this.ActualHeight / (m_curYMaxAmp - m_curYMinAmp);
            m_lineGraphXYaxisData[index].Add(new KeyValuePair<double, double>(xPoint, yPoint));
            if (m_lineGraphXYaxisSamples[index].Count < m_curLineGraphXMaxSample)
            {
                endSample = m_lineGraphXYaxisSamples[index].Count;
            }

            // The loop is inclusive of the max index, so the last visible sample lands on the
            // right edge.
            for (int ii = m_curLineGraphXMinSample + 1; ii <= endSample; ii++)
            {
                firstPoint = m_lineGraphXYaxisSamples[index][ii];
                pointVal = ConvertToLineGraphPlotType(firstPoint.Value);
                xPoint = (firstPoint.Key - orgFirstPoint.Key) * this.ActualWidth / (lastPoint.Key - orgFirstPoint.Key);
                yPoint = (m_curYMaxAmp - pointVal) * this.ActualHeight / (m_curYMaxAmp - m_curYMinAmp);
                m_lineGraphXYaxisData[index].Add(new KeyValuePair<double, double>(xPoint, yPoint));
            }
        }

        /// <summary>
        /// Turns a stored Y value into display units: optional Q scaling first, then linear or
        /// 10·log10 or 20·log10 of the magnitude. Example: 0.01 becomes −40 under 20·log10 and −20
        /// under 10·log10.
        /// </summary>
        private double ConvertToLineGraphPlotType(double y)
        {
            double retVal = 0;
            // Y_DB_Q values skip the Q scaling and, through the default case, are plotted
            // unchanged.
            if (m_qFactor != null && m_YLineGraphPlotScaleType != PLOT_SCALE_TYPE.Y_DB_Q)
            {
                y = y * Math.Pow(2, -1L * m_qFactor.Value);
            }

            switch (m_YLineGraphPlotScaleType)
            {
                case PLOT_SCALE_TYPE.Y_LINEAR:
                    retVal = y;
                    break;
                case PLOT_SCALE_TYPE.Y_MUL_10LOG10:
                    {
                        // A zero would give −∞, so it is pinned to −100 instead.
                        if (y == 0)
                        {
                            retVal = -100;
                        }
                        else
                        {
                            // The absolute value lets negative inputs plot as their magnitude in
                            // dB.
                            retVal = 10 * Math.Log10(Math.Abs(y));
                        }
                    }

                    break;
                case PLOT_SCALE_TYPE.Y_MUL_20LOG10:
                    {
                        if (y == 0)
                        {
                            retVal = -100;
                        }
                        else
                        {
                            retVal = 20 * Math.Log10(Math.Abs(y));
                        }
                    }

                    break;
                default:
                    retVal = y;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Returns double.MinValue for an empty list.
        /// </summary>
        double GetMaxValue_Y(List<KeyValuePair<double, double>> list)
        {
            double maxVal = double.MinValue;
            foreach (var item in list)
            {
                if (item.Value > maxVal)
                {
                    maxVal = item.Value;
                }
            }

            return maxVal;
        }

        /// <summary>
        /// Returns double.MaxValue for an empty list.
        /// </summary>
        double GetMinValue_Y(List<KeyValuePair<double, double>> list)
        {
            double minVal = double.MaxValue;
            foreach (var item in list)
            {
                if (item.Value < minVal)
                {
                    minVal = item.Value;
                }
            }

            return minVal;
        }

        /// <summary>
        /// Widens or sets the Y limits so that one graph fits, in display units, and returns true
        /// when the limits changed so that every graph must be redrawn. Example: after
        /// ClearAllGraphs sets 0/0, a single graph spanning 1 to 3 sets the limits to 1..3.
        /// </summary>
        bool SetCurYaxisLimits(List<KeyValuePair<double, double>> list)
        {
            double maxVal = GetMaxValue_Y(list);
            double minVal = GetMinValue_Y(list);
            double newMaxVal = ConvertToLineGraphPlotType(maxVal);
            double newMinVal = ConvertToLineGraphPlotType(minVal);
            // Limits that already contain the graph are kept, unless they are a single value, in
            // which case they are widened by 10 each way.
            if ((m_curYMaxAmp >= newMaxVal) && (m_curYMinAmp <= newMinVal))
            {
                // Flat data, for example all fives, would make the Y mapping divide by zero, so
                // 5..5 becomes −5..15.
                if (m_curYMaxAmp == m_curYMinAmp)
                {
                    m_curYMaxAmp = m_curYMaxAmp + 10;
                    m_curYMinAmp = m_curYMinAmp - 10;
                    return true;
                }

                return false;
            }

            // With a single graph the limits fit it exactly, even if that shrinks them.
            if (m_lineGraphSignalCount == 1)
            {
                m_curYMaxAmp = newMaxVal;
                m_curYMinAmp = newMinVal;
                if (m_curYMaxAmp == m_curYMinAmp)
                {
                    m_curYMaxAmp = m_curYMaxAmp + 10;
                    m_curYMinAmp = m_curYMinAmp - 10;
                }
            }
            else
            {
                // With several graphs, 0/0 means "not set yet", so the first graph seeds the
                // limits and the others only widen them.
                if (m_curYMaxAmp == 0 && m_curYMinAmp == 0)
                {
                    m_curYMaxAmp = newMaxVal;
                    m_curYMinAmp = newMinVal;
                }
                else
                {
                    if (m_curYMaxAmp < newMaxVal)
                    {
                        m_curYMaxAmp = newMaxVal;
                    }

                    if (m_curYMinAmp > newMinVal)
                    {
                        m_curYMinAmp = newMinVal;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Draws one graph's pixel list as 0.8-pixel segments in its colour, rasterises it to a
        /// canvas-sized bitmap and appends the wrapping visual. The list must be non-empty, which
        /// CalcLineGraphXYaxis ensures by always adding the first point.
        /// </summary>
        void DrawLineGraph(int index, Color clr)
        {
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                var tempPoint = m_lineGraphXYaxisData[index][0];
                var prevPointX = tempPoint.Key;
                tempPoint = m_lineGraphXYaxisData[index][0];
                var prevPointY = tempPoint.Value;
                for (int ii = 1; ii < m_lineGraphXYaxisData[index].Count; ii++)
                {
                    var tempCurPoint = m_lineGraphXYaxisData[index][ii];
                    var curPointX = tempCurPoint.Key;
                    var curPointY = m_lineGraphXYaxisData[index][ii].Value;
                    Brush brush = new SolidColorBrush(clr);
                    dc.DrawLine(new Pen(brush, 0.8), new Point(prevPointX, prevPointY), new Point(curPointX, curPointY));
                    prevPointX = curPointX;
                    prevPointY = curPointY;
                }
            }

            {
                RenderTargetBitmap renderTarget = null;
                // With no size, the bitmap is skipped, but an empty visual is still added so that
                // m_lineGraphsVisual stays index-aligned with the sample lists.
                if ((int)this.ActualWidth > 0 && (int)this.ActualHeight > 0)
                {
                    renderTarget = new RenderTargetBitmap((int)this.ActualWidth, (int)this.ActualHeight, 96.0, 96.0, PixelFormats.Pbgra32);
                    renderTarget.Render(visual);
                }
                {
                    // Create a DrawingVisual that contains a bitmap.
                    DrawingVisual dVisual = new DrawingVisual();
                    using (DrawingContext dContext = dVisual.RenderOpen())
                    {
                        Rect rect = new Rect(0, 0, this.ActualWidth, this.ActualHeight);
                        if (renderTarget != null)
                        {
                            dContext.DrawImage(renderTarget, rect);
                        }
                    }

                    // Add the image to the original visual drawing
                    {
                        m_visualCollection.Add(dVisual);
                        m_lineGraphsVisual.Add(dVisual);
                        // If this graph is hidden, the new visual is moved straight into the
                        // hidden store.
                        UpdateHiddenLineGraphs(index, dVisual);
                    }
                }
            }
        }

        /// <summary>
        /// WPF calls this and VisualChildrenCount to render and hit-test the children, so both are
        /// backed by m_visualCollection.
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
        /// Replaces the top-left label with black Verdana text at (3, 3), on the dispatcher thread;
        /// Invoke waits until the swap is done.
        /// </summary>
        public void SetGraphText(string str)
        {
            Action act1 = () =>
            {
                DrawingVisual visual = new DrawingVisual();
                using (DrawingContext dc = visual.RenderOpen())
                {
                    FormattedText text = new FormattedText(str, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Verdana"), 12, Brushes.Red);
                    text.SetForegroundBrush(new SolidColorBrush(Colors.Black));
                    double xVal = 3, yVal = 3;
                    dc.DrawText(text, new Point(xVal, yVal));
                }

                if (m_graphText != null && m_visualCollection.Contains(m_graphText))
                {
                    m_visualCollection.Remove(m_graphText);
                }

                m_visualCollection.Add(visual);
                m_graphText = visual;
            };

            this.Dispatcher.Invoke(act1);
        }

        /// <summary>
        /// Function to initialize the data. This function should not create extra thread for itself, as,
        /// the caller expects this function to finish the data read
        /// </summary>
        /// <param name="channelDataFileInfo">Info about the file which has waveform info</param>
        /// <param name="samplingRate">sample rate (Samples/Sec)</param>
        public void SetPcmData(PcmFileInfo channelDataFileInfo, uint samplingRate)
        {
            // The mode is set before ClearAllGraphs so that the Y limits reset to the PCM view.
            // From here on, this canvas owns the named file and deletes it on clear or
            // finalisation.
            m_lineGraphType = LINE_GRAPH_TYPE.PCM;
            m_sampleListFileName = channelDataFileInfo.FileName;
            m_samplingRate = samplingRate;
            // Both bit arrays cover the whole file, because the first window is every sample.
            regionValidator = new BitArray(channelDataFileInfo.SampleCount);
            m_pointsToPlot = new BitArray(channelDataFileInfo.SampleCount);

            m_curPcmXMinSample = 0;
            // Max is exclusive, so a file of N samples shows samples 0 to N − 1.
            m_curPcmXMaxSample = channelDataFileInfo.SampleCount;
            m_curYMinAmp = YMIN;
            m_curYMaxAmp = YMAX;
            m_orgPcmXMinSample = m_curPcmXMinSample;
            m_orgPcmXMaxSample = m_curPcmXMaxSample;

            m_curLineGraphXMinSample = 0;
            // Frame count for time-mode axes: 48000 samples at 16000 Hz are 3 seconds, that is
            // 3000 ms / 20 = 150 frames, so the max index is 149.
            m_curLineGraphXMaxSample = (int)(channelDataFileInfo.SampleCount / (double)m_samplingRate * 1000 / FRAME_LENGTH_IN_MSEC) - 1;
            m_orgLineGraphXMinSample = m_curLineGraphXMinSample;
            m_orgLineGraphXMaxSample = m_curLineGraphXMaxSample;
            Action act1 = () =>
            {
                ClearAllGraphs();
            };

            this.Dispatcher.Invoke(act1);
            // A fresh first pass is requested, and its thinning result will be kept as the reset
            // copy.
            m_pointsReduced = false;
            m_isInitializing = true;
            this.UpdateLayout();

            {
                // An empty file draws no trace, but the grid below is still drawn.
                if (channelDataFileInfo.SampleCount > 0)
                {
                    CalculateXYDataAndDrawSignal();
                }
            }

            Action act2 = () => { DrawGridLines(); };
            this.Dispatcher.Invoke(act2);

            // From now on, Y limits no longer follow line-graph data and X zoom moves both
            // windows.
            m_onlyLineGraphsPlotted = false;
        }

        /// <summary>
        /// Width of the current X window in samples or indices for the mode, or 0 when no mode is
        /// set.
        /// </summary>
        public int GetRange()
        {
            switch (m_lineGraphType)
            {
                case LINE_GRAPH_TYPE.X_LINEAR_SCALED:
                case LINE_GRAPH_TYPE.X_LINE_TIME:
                case LINE_GRAPH_TYPE.X_LOGARITHMIC_SCALED:
                    return (m_curLineGraphXMaxSample - m_curLineGraphXMinSample);
                case LINE_GRAPH_TYPE.PCM:
                    return (m_curPcmXMaxSample - m_curPcmXMinSample);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Switches to a plain index range without PCM. The sample file name is dropped without
        /// deleting the file, the rate of 1 makes PCM time labels equal to indices, and both
        /// current and original windows are set so that Reset_X returns here.
        /// </summary>
        public void SetXRange(int minSample, int maxSample)
        {
            m_sampleListFileName = "";
            m_samplingRate = 1;
            m_curLineGraphXMinSample = minSample;
            m_curLineGraphXMaxSample = maxSample;
            m_orgLineGraphXMinSample = m_curLineGraphXMinSample;
            m_orgLineGraphXMaxSample = m_curLineGraphXMaxSample;
            Action act1 = () =>
            {
                ClearAllGraphs();
            };

            this.Dispatcher.Invoke(act1);
            Action act2 = () =>
            {
                if (m_visualCollection.Contains(m_canvasText))
                {
                    m_visualCollection.Remove(m_canvasText); m_RecordingTextRendered = false;
                }
            };

            this.Dispatcher.Invoke(act2);
        }

        /// <summary>
        /// Switches to time mode and sizes the frame window from the per-channel sample count in 20
        /// ms frames, then clears graphs, draws the grid and drops any message.
        /// </summary>
        public void SetSamplingRate(uint samplingRate, int samplesPerChannel)
        {
            m_lineGraphType = LINE_GRAPH_TYPE.X_LINE_TIME;
            m_sampleListFileName = "";
            m_samplingRate = samplingRate;
            m_curLineGraphXMinSample = 0;
            m_curLineGraphXMaxSample = (int)(samplesPerChannel / (double)m_samplingRate * 1000 / FRAME_LENGTH_IN_MSEC) - 1;
            m_orgLineGraphXMinSample = m_curLineGraphXMinSample;
            m_orgLineGraphXMaxSample = m_curLineGraphXMaxSample;
            Action act1 = () =>
            {
                ClearAllGraphs();
            };

            this.Dispatcher.Invoke(act1);
            Action act2 = () =>
            { DrawGridLines(); };
            this.Dispatcher.Invoke(act2);
            Action act3 = () =>
            {
                if (m_visualCollection.Contains(m_canvasText))
                {
                    m_visualCollection.Remove(m_canvasText); m_RecordingTextRendered = false;
                }
            };

            this.Dispatcher.Invoke(act3);
        }

        /// <summary>
        /// Full clear: ClearData also deletes the PCM sample file.
        /// </summary>
        public void ClearAllLines()
        {
            ClearData();
            ClearAllGraphs();
            //Remove Text, if present
            if ((null != m_canvasText) && (m_visualCollection.Contains(m_canvasText)))
            {
                m_visualCollection.Remove(m_canvasText);
                m_RecordingTextRendered = false;
            }

            this.UpdateLayout();
        }

        /// <summary>
        /// Adds a graph whose X keys are 0, 1, 2 and so on, tagged with the current mode so that
        /// ConvertXAxis treats those indices as already in the current scale. Keys must be unique,
        /// because Dictionary.Add throws on a repeat after the sample lists have already grown.
        /// </summary>
        public void AddLineGraphData(string key, List<double> lineGraphData, Color clr)
        {
            if (null != lineGraphData)
            {
                if (lineGraphData.Count > 0)
                {
                    double index = 0.0;
                    List<KeyValuePair<double, double>> kvpList = new List<KeyValuePair<double, double>>();
                    foreach (double point in lineGraphData)
                    {
                        double curVal = (double)point;
                        kvpList.Add(new KeyValuePair<double, double>(index, curVal));
                        index = index + 1.0;
                    }

                    m_lineGraphXYaxisSamples.Add(kvpList);
                    m_LineGraphTypePerXYAxisSamples.Add(m_lineGraphType);
                    m_lineGraphSignalCount++;
                    int minSample = 0;
                    int maxSample = 0;
                    // After Reset_X, or when no zoom has been made yet, the new graph spans the
                    // full width.
                    if (m_IsXReset || ((m_XZoomStartPoint == 0) && (m_XZoomEndPoint == 0)))
                    {
                        m_XZoomStartPoint = 0;
                        m_XZoomEndPoint = this.ActualWidth;
                        m_IsXReset = false;
                    }

                    // Pixel positions are turned into sample indices using the first graph, so
                    // every graph shares one window.
                    GetNearestCurXSample(m_XZoomStartPoint, out minSample);
                    GetNearestCurXSample(m_XZoomEndPoint, out maxSample);
                    m_curLineGraphXMinSample = minSample;
                    m_curLineGraphXMaxSample = maxSample;
                    m_lineGraphXYaxisData.Add(new List<KeyValuePair<double, double>>());
                    m_lineGraphPlotIndexMap.Add(key, m_lineGraphSignalCount - 1);
                    m_lineGraphColorIndexList.Add(clr);
                    bool shouldUpdateLayout = false;
                    // Only in line-graph-only mode do the Y limits follow the data; with PCM
                    // loaded, they stay at the PCM view.
                    if (m_onlyLineGraphsPlotted)
                    {
                        shouldUpdateLayout = SetCurYaxisLimits(kvpList);
                    }

                    // Changed limits move every existing graph, so all are redrawn; otherwise only
                    // the new graph is drawn.
                    if (shouldUpdateLayout)
                    {
                        UpdateAllLineGraphs();
                    }
                    else
                    {
                        CalculateXYDataAndDrawLineGraph((m_lineGraphSignalCount - 1), clr);
                        m_ShouldConvertXAxis = false;
                    }

                    Action act1 = () =>
                    { DrawGridLines(); };
                    this.Dispatcher.Invoke(act1);
                }
            }
        }

        /// <summary>
        /// Adds a graph with explicit X values, stored as linearly scaled, so a logarithmic mode
        /// takes log10 of them when they are mapped. The current index window is left as it is.
        /// </summary>
        public void AddLineGraphData(string key, List<double> xlineGraphData, List<double> ylineGraphData, Color clr)
        {
            if (null == xlineGraphData || null == ylineGraphData)
            {
                Logger.Instance.Log(LogMsgTypes.Warning, _TAG, "Invalid data to plot!");
                return;
            }

            if (xlineGraphData.Count != ylineGraphData.Count)
            {
                Logger.Instance.Log(LogMsgTypes.Warning, _TAG, "Invalid data to plot. X and Y axis data do not match!");
                return;
            }

            // Empty lists add nothing, but the grid is still redrawn below.
            if (ylineGraphData.Count > 0)
            {
                List<KeyValuePair<double, double>> kvpList = new List<KeyValuePair<double, double>>();
                for (int ii = 0; ii < ylineGraphData.Count; ii++)
                {
                    kvpList.Add(new KeyValuePair<double, double>(xlineGraphData[ii], ylineGraphData[ii]));
                }

                m_lineGraphXYaxisSamples.Add(kvpList);
                m_LineGraphTypePerXYAxisSamples.Add(LINE_GRAPH_TYPE.X_LINEAR_SCALED);
                m_lineGraphSignalCount++;
                m_lineGraphXYaxisData.Add(new List<KeyValuePair<double, double>>());
                m_lineGraphPlotIndexMap.Add(key, m_lineGraphSignalCount - 1);
                m_lineGraphColorIndexList.Add(clr);
                bool shouldUpdateLayout = false;
                if (m_onlyLineGraphsPlotted)
                {
                    shouldUpdateLayout = SetCurYaxisLimits(kvpList);
                }

                if (shouldUpdateLayout)
                {
                    UpdateAllLineGraphs();
                }
                else
                {
                    CalculateXYDataAndDrawLineGraph((m_lineGraphSignalCount - 1), clr);
                    m_ShouldConvertXAxis = false;
                }
            }

            Action act1 = () =>
            { DrawGridLines(); };
            this.Dispatcher.Invoke(act1);
        }

        /// <summary>
        /// Zeroing the limits in line-graph-only mode makes the redraw refit them to all graphs.
        /// Example: graphs spanning 0..5 and −2..3 end with limits −2..5.
        /// </summary>
        public void RefreshLineGraphs()
        {
            if (m_onlyLineGraphsPlotted)
            {
                m_curYMinAmp = 0;
                m_curYMaxAmp = 0;
            }

            UpdateAllLineGraphs();
        }

        /// <summary>
        /// Removes a graph from every parallel list and from the collection, then shifts the
        /// hidden-visual keys and map indices above it down by one. Example: removing index 1 of
        /// three graphs moves the graph at index 2 to index 1.
        /// </summary>
        public void RemoveLineGraphData(string keyToRemove)
        {
            int index = -1;
            foreach (string key in m_lineGraphPlotIndexMap.Keys)
            {
                if (key == keyToRemove)
                {
                    index = m_lineGraphPlotIndexMap[key];
                    m_lineGraphPlotIndexMap.Remove(key);
                    // Breaking right after Remove stops the enumerator from advancing over a
                    // changed dictionary, which would throw.
                    break;
                }
            }

            if (index >= 0)
            {
                m_lineGraphXYaxisSamples.RemoveAt(index);
                m_LineGraphTypePerXYAxisSamples.RemoveAt(index);
                m_lineGraphSignalCount--;
                m_lineGraphXYaxisData.RemoveAt(index);
                m_lineGraphColorIndexList.RemoveAt(index);
                DrawingVisual visual = m_lineGraphsVisual[index];
                m_visualCollection.Remove(visual);
                m_lineGraphsVisual.RemoveAt(index);
                Dictionary<int, DrawingVisual> newHidden = new Dictionary<int, DrawingVisual>();
                foreach (KeyValuePair<int, DrawingVisual> entry in m_HiddenLineGraphVisuals)
                {
                    if (entry.Key != index)
                    {
                        // Hidden entries above the removed index move down so that they still
                        // match their graph's new position.
                        newHidden.Add(index < entry.Key ? entry.Key - 1 : entry.Key, entry.Value);
                    }
                }

                m_HiddenLineGraphVisuals = newHidden;
            }

            Dictionary<string, int> newMap = new Dictionary<string, int>();
            foreach (string key in m_lineGraphPlotIndexMap.Keys)
            {
                int mapVal = m_lineGraphPlotIndexMap[key];
                // With no match, index stays −1 and the map is copied unchanged.
                if (index >= 0 && index < mapVal)
                {
                    mapVal--;
                }

                newMap.Add(key, mapVal);
            }

            m_lineGraphPlotIndexMap = newMap;
            // In line-graph-only mode the limits are refit without the removed graph.
            if (m_onlyLineGraphsPlotted)
            {
                m_curYMaxAmp = 0;
                m_curYMinAmp = 0;
                UpdateAllLineGraphs();
            }
        }

        /// <summary>
        /// Returns tick pixel positions mapped to axis values for the X axis, or null before the
        /// canvas has a width.
        /// </summary>
        public Dictionary<double, double> GetXaxisData()
        {
            if (this.ActualWidth > 0)
            {
                Dictionary<double, double> axisData;
                ExtendedCalculateTickPlacement(out axisData, AXIS.X_AXIS);
                return axisData;
            }

            return null;
        }

        /// <summary>
        /// Turns a pixel x into a line-graph index. Without pixel lists it compares against graph
        /// 0's keys spread over the full width; otherwise it uses graph 0's pixel list for the
        /// current window and adds the window minimum. Example: pixels 0, 10, 20 and so on, minimum
        /// 40, x = 23 give index 2 + 40 = 42.
        /// </summary>
        private void GetNearestCurXSample(double xVal, out int nearestIndex)
        {
            int nearestInd = 0;
            nearestIndex = -1;
            List<KeyValuePair<double, double>> sampleXYList = null;
            int sampleXYDataCount = 0;
            if (m_lineGraphXYaxisData.Count == 0)
            {
                // If no data avaliable in this sample.
                if (m_lineGraphXYaxisSamples.Count == 0)
                {
                    // With no graphs at all, index 0 is returned.
                    nearestIndex = 0;
                    return;
                }

                sampleXYList = m_lineGraphXYaxisSamples[0];
                sampleXYDataCount = m_lineGraphXYaxisSamples[0].Count;
            }
            else
            {
                sampleXYList = m_lineGraphXYaxisData[0];
            }

            double tempVal = double.MaxValue;
            double deltaVal = 0;
            double newCurXVal;
            foreach (var sampleXY in sampleXYList)
            {
                if (m_lineGraphXYaxisData.Count == 0)
                {
                    KeyValuePair<double, double> firstX = m_lineGraphXYaxisSamples[0][0];
                    KeyValuePair<double, double> lastX = m_lineGraphXYaxisSamples[0][sampleXYDataCount - 1];
                    if (xVal == lastX.Key)
                    {
                        nearestIndex = (int)(lastX.Key);
                        break;
                    }

                    // The same X mapping that CalcLineGraphXYaxis uses for the full key range.
                    newCurXVal = (sampleXY.Key - firstX.Key) * this.ActualWidth / (lastX.Key - firstX.Key);
                    deltaVal = Math.Abs(newCurXVal - xVal);
                }
                else
                {
                    deltaVal = Math.Abs((sampleXY.Key - xVal));
                }

                // An exact hit ends the search; otherwise the first of equally near samples wins,
                // because the comparison is strict.
                if (deltaVal == 0)
                {
                    nearestIndex = nearestInd;
                    break;
                }

                if (deltaVal < tempVal)
                {
                    tempVal = deltaVal;
                    nearestIndex = nearestInd;
                }

                nearestInd++;
            }

            if (nearestIndex == -1)
            {
                nearestIndex = 0;
                return;
            }

            nearestIndex = m_curLineGraphXMinSample + nearestIndex;
        }

        /// <summary>
        /// Finds graph 0's sample whose stored key is nearest to a data-space x and returns its
        /// position relative to the window minimum. Example: keys 0–99, x = 30.4, minimum 10 give
        /// 20. It returns 0 when there are no pixel lists or when the nearest sample is the first.
        /// </summary>
        public void GetNearestXSample(double xVal, out int nearestIndex)
        {
            int nearestInd = 0;
            nearestIndex = nearestInd;
            if (m_lineGraphXYaxisData.Count == 0)
            {
                return;
            }

            // Keys are compared in whatever scale they are stored in, which is log10 after a
            // logarithmic conversion.
            List<KeyValuePair<double, double>> kvpList = m_lineGraphXYaxisSamples[0];
            double tempVal = double.MaxValue;

            foreach (KeyValuePair<double, double> kvp in kvpList)
            {
                double deltaVal = Math.Abs((kvp.Key - xVal));
                if (deltaVal == 0)
                {
                    nearestIndex = nearestInd;
                    break;
                }

                if (deltaVal < tempVal)
                {
                    tempVal = deltaVal;
                    nearestIndex = nearestInd;
                }

                nearestInd++;
            }

            if (nearestIndex == 0)
            {
                nearestIndex = 0;
                return;
            }

            nearestIndex = nearestIndex - m_curLineGraphXMinSample;
        }

        /// <summary>
        /// Gives null when there is neither PCM nor line-graph data, so that callers draw no
        /// labels.
        /// </summary>
        public Dictionary<double, double> GetGridAxis_X()
        {
            if (m_sampleListFileName != "")
            {
                return GetXaxisData();
            }

            if (m_lineGraphXYaxisSamples.Count == 0)
            {
                return null;
            }

            return GetXaxisData();
        }

        /// <summary>
        /// Shrinks the Y half-range to 80% around its middle: ±1.1 becomes ±0.88. It refuses when
        /// the new limits sit within 0.1 of zero in total, for example ±0.06 would give ±0.048.
        /// </summary>
        public bool zoomIn_Y()
        {
            double midAmp = (m_curYMaxAmp + m_curYMinAmp) / 2;
            double diffAplitude = Math.Abs(m_curYMaxAmp - midAmp);
            double newMaxAmp = midAmp + (diffAplitude * 80 / 100);
            double newMinAmp = midAmp - (diffAplitude * 80 / 100);
            if ((Math.Abs(newMaxAmp) + Math.Abs(newMinAmp)) < 0.1)
            {
                return false;
            }

            m_curYMaxAmp = newMaxAmp;
            m_curYMinAmp = newMinAmp;
            // The flag keeps UpdateAllLineGraphs from refitting the limits just chosen.
            m_zoomInProgress = true;
            UpdateWholeLayout();
            m_zoomInProgress = false;
            return true;
        }

        /// <summary>
        /// Grows the Y half-range to 120% around its middle, so ±1.1 becomes ±1.32; there is no
        /// limit and the result is always true.
        /// </summary>
        public bool zoomOut_Y()
        {
            double midAmp = (m_curYMaxAmp + m_curYMinAmp) / 2;
            double diffAplitude = Math.Abs(m_curYMaxAmp - midAmp);
            m_curYMaxAmp = midAmp + (diffAplitude * 120 / 100);
            m_curYMinAmp = midAmp - (diffAplitude * 120 / 100);
            m_zoomInProgress = true;
            UpdateWholeLayout();
            m_zoomInProgress = false;
            return true;
        }

        /// <summary>
        /// Sets the Y limits directly and redraws without refitting.
        /// </summary>
        public void Resize_Y(double minVal, double maxVal)
        {
            m_curYMinAmp = minVal;
            m_curYMaxAmp = maxVal;
            m_zoomInProgress = true;
            UpdateWholeLayout();
            m_zoomInProgress = false;
        }

        /// <summary>
        /// Zooms X either around a clicked point or to a dragged pixel range, and returns where the
        /// caller should place the markers afterwards. The raw points are saved for
        /// AddLineGraphData before validation.
        /// </summary>
        public void zoomIn_X(double startPoint, double endPoint, ref double newStartPoint, ref double newEndPoint)
        {
            m_XZoomStartPoint = startPoint;
            m_XZoomEndPoint = endPoint;
            // A range collapsed onto either edge is rejected with a message box, and nothing is
            // redrawn.
            if (((startPoint == 0) && (endPoint == 0)) || ((startPoint == this.ActualWidth) && (endPoint == this.ActualWidth)))
            {
                MessageBox.Show("Please enter valid range to zoom.", "Error!");
                return;
            }

            // Point zoom: the clicked position becomes the window centre by moving the edge on the
            // far side, and a click exactly at the middle shrinks the window to 80% around it.
            // Example: PCM window 0–1000 on 500 pixels, click at 400 gives sample 800, so the
            // minimum becomes 800 − 200 = 600.
            if ((startPoint == endPoint) || (startPoint < 0) || (endPoint < 0))
            {
                int newCurSample = m_curPcmXMinSample + (int)Math.Round(((m_curPcmXMaxSample - m_curPcmXMinSample) * (startPoint / this.ActualWidth)));
                int oldCursample = m_curPcmXMinSample + (int)Math.Round((m_curPcmXMaxSample - m_curPcmXMinSample) / 2.0);
                int newLineCurSample = m_curLineGraphXMinSample + (int)Math.Round(((m_curLineGraphXMaxSample - m_curLineGraphXMinSample) * (startPoint / this.ActualWidth)));
                int oldLineCursample = m_curLineGraphXMinSample + (int)Math.Round((m_curLineGraphXMaxSample - m_curLineGraphXMinSample) / 2.0);
                // In line-graph-only mode only the line-graph window moves; with PCM loaded, both
                // windows move in step.
                if (m_onlyLineGraphsPlotted)
                {
                    if (newLineCurSample > oldLineCursample)
                    {
                        m_curLineGraphXMinSample = newLineCurSample - (m_curLineGraphXMaxSample - newLineCurSample);
                    }
                    else if (newLineCurSample < oldLineCursample)
                    {
                        m_curLineGraphXMaxSample = newLineCurSample + (newLineCurSample - m_curLineGraphXMinSample);
                    }
                    else
                    {
                        int deltaSample = Math.Abs(m_curLineGraphXMaxSample - newLineCurSample);
                        m_curLineGraphXMinSample = newLineCurSample - ((deltaSample * 80) / 100);
                        m_curLineGraphXMaxSample = newLineCurSample + ((deltaSample * 80) / 100);
                    }
                }
                else
                {
                    if (newCurSample > oldCursample)
                    {
                        m_curPcmXMinSample = newCurSample - (m_curPcmXMaxSample - newCurSample);
                        m_curLineGraphXMinSample = newLineCurSample - (m_curLineGraphXMaxSample - newLineCurSample);
                    }
                    else if (newCurSample < oldCursample)
                    {
                        m_curPcmXMaxSample = newCurSample + (newCurSample - m_curPcmXMinSample);
                        m_curLineGraphXMaxSample = newLineCurSample + (newLineCurSample - m_curLineGraphXMinSample);
                    }
                    else
                    {
                        int deltaSample = Math.Abs(m_curPcmXMaxSample - newCurSample);
                        m_curPcmXMinSample = newCurSample - ((deltaSample * 80) / 100);
                        m_curPcmXMaxSample = newCurSample + ((deltaSample * 80) / 100);
                        int deltaLineSample = Math.Abs(m_curLineGraphXMaxSample - newLineCurSample);
                        m_curLineGraphXMinSample = newLineCurSample - ((deltaLineSample * 80) / 100);
                        m_curLineGraphXMaxSample = newLineCurSample + ((deltaLineSample * 80) / 100);
                    }
                }

                // After a point zoom the clicked sample sits at mid-width, so both returned
                // markers go there.
                newStartPoint = this.ActualWidth / 2;
                newEndPoint = newStartPoint;
            }
            else
            {
                int oldStartPcmSample = m_curPcmXMinSample;
                int oldEndPcmSample = m_curPcmXMaxSample;
                // Range zoom: the PCM window is scaled proportionally. Example: window 0–1000,
                // width 500, drag 100–300 gives 200–600.
                m_curPcmXMinSample = oldStartPcmSample + (int)Math.Round(((oldEndPcmSample - oldStartPcmSample) * (startPoint / this.ActualWidth)));
                m_curPcmXMaxSample = oldStartPcmSample + (int)Math.Round(((oldEndPcmSample - oldStartPcmSample) * (endPoint / this.ActualWidth)));

                int curLineGraphMinSample = 0;
                int curLineGraphMaxSample = 0;
                // The line-graph window uses the nearest plotted samples rather than a straight
                // proportion.
                GetNearestCurXSample(startPoint, out curLineGraphMinSample);
                GetNearestCurXSample(endPoint, out curLineGraphMaxSample);
                m_curLineGraphXMinSample = curLineGraphMinSample;
                m_curLineGraphXMaxSample = curLineGraphMaxSample;
                newStartPoint = 0;
                newEndPoint = 0;
            }

            // The bit arrays are indexed from the window start, so they are re-created at the new
            // PCM window size, and clearing m_pointsReduced makes the redraw thin again.
            regionValidator = new BitArray(m_curPcmXMaxSample - m_curPcmXMinSample);
            m_pointsToPlot = new BitArray(m_curPcmXMaxSample - m_curPcmXMinSample);

            m_pointsReduced = false;
            m_zoomInProgress = true;
            UpdateWholeLayout();
            m_zoomInProgress = false;
        }

        /// <summary>
        /// Restores the original windows and the saved thinning flags, then redraws.
        /// m_pointsReduced is left as it is, so when it is already true the restored flags are
        /// reused without thinning again.
        /// </summary>
        public void Reset_X()
        {
            m_curPcmXMinSample = m_orgPcmXMinSample;
            m_curPcmXMaxSample = m_orgPcmXMaxSample;
            m_curLineGraphXMinSample = m_orgLineGraphXMinSample;
            // In logarithmic mode a key of 0 became log10(0) = −∞, which cannot be mapped, so the
            // minimum steps past it.
            if (m_lineGraphType == LINE_GRAPH_TYPE.X_LOGARITHMIC_SCALED)
            {
                for (int ii = 0; ii < m_lineGraphSignalCount; ii++)
                {
                    if (double.IsInfinity(m_lineGraphXYaxisSamples[ii][m_curLineGraphXMinSample].Key))
                    {
                        m_curLineGraphXMinSample++;
                    }
                }
            }

            m_curLineGraphXMaxSample = m_orgLineGraphXMaxSample;
            if (m_orgPointsToPlot != null)
            {
                m_pointsToPlot = new BitArray(m_orgPointsToPlot.Length);
                for (int ii = 0; ii < m_orgPointsToPlot.Length; ii++)
                {
                    m_pointsToPlot[ii] = m_orgPointsToPlot[ii];
                }
            }

            m_zoomInProgress = true;
            UpdateWholeLayout();
            m_zoomInProgress = false;
            // The flags are set after the redraw so that the next added graph spans the full
            // width.
            m_IsXReset = true;
            m_XZoomStartPoint = 0;
            m_XZoomEndPoint = this.ActualWidth;
        }

        /// <summary>
        /// Y-axis counterpart of GetXaxisData: tick pixel positions mapped to values, or null
        /// before the canvas has a height.
        /// </summary>
        private Dictionary<double, double> GetYaxisData()
        {
            if (this.ActualHeight > 0)
            {
                Dictionary<double, double> axisData = new Dictionary<double, double>();
                ExtendedCalculateTickPlacement(out axisData, AXIS.Y_AXIS);
                return axisData;
            }

            return null;
        }

        /// <summary>
        /// Gives null when there is neither PCM nor line-graph data.
        /// </summary>
        public Dictionary<double, double> GetGridAxis_Y()
        {
            if (m_sampleListFileName != "")
            {
                return GetYaxisData();
            }

            if (m_lineGraphXYaxisSamples.Count == 0)
            {
                return null;
            }

            return GetYaxisData();
        }

        /// <summary>
        /// Adds a 2-pixel black line over the full height at pixel x, on top of everything drawn
        /// before.
        /// </summary>
        public void DrawVerticalLine(double p)
        {
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                Brush brush = new SolidColorBrush(System.Windows.Media.Colors.Black);
                dc.DrawLine(new Pen(brush, 2), new Point(p, 0), new Point(p, this.ActualHeight));
                m_visualCollection.Add(visual);
                m_verticalLines.Add(visual);
            }
        }

        /// <summary>
        /// Clears the zoom lines and the selection rectangle, but not the shaded rectangles.
        /// </summary>
        public void RemoveAllZoomLines()
        {
            foreach (Visual visual in m_verticalLines)
            {
                if (m_visualCollection.Contains(visual))
                {
                    m_visualCollection.Remove(visual);
                }
            }

            if (m_visualCollection.Contains(m_rectVisual))
            {
                m_visualCollection.Remove(m_rectVisual);
                m_rectVisual = null;
            }

            m_verticalLines.Clear();
        }

        /// <summary>
        /// Removes every shaded rectangle added by DrawVerticalRectangle2.
        /// </summary>
        public void RemoveVerticalRectangles()
        {
            foreach (Visual visual in m_VerticalRectangles.Keys)
            {
                if (m_visualCollection.Contains(visual))
                {
                    m_visualCollection.Remove(visual);
                }
            }

            m_VerticalRectangles.Clear();
        }

        /// <summary>
        /// Adds a shaded band at 40% opacity in the given colour; any number can exist, and each is
        /// recorded with its pixel range.
        /// </summary>
        public void DrawVerticalRectangle2(double startX, double endX, Color clr)
        {
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                double opaqueVal = 0.4;
                Brush brush = new SolidColorBrush(clr);
                brush.Opacity = opaqueVal;
                Rect rect = new System.Windows.Rect(new System.Windows.Point(startX, 0),
                            new System.Windows.Point(endX, this.ActualHeight));
                dc.DrawRectangle(brush, null, rect);
                m_visualCollection.Add(visual);
                m_VerticalRectangles.Add(visual, new KeyValuePair<double, double>(startX, endX));
            }
        }

        /// <summary>
        /// Draws the one black selection band at 20% opacity, replacing the previous one.
        /// </summary>
        public void DrawVerticalRectangle(double startX, double endX)
        {
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                double opaqueVal = 0.2;
                Brush brush = new SolidColorBrush(System.Windows.Media.Colors.Black);
                brush.Opacity = opaqueVal;
                Rect rect = new System.Windows.Rect(new System.Windows.Point(startX, 0),
                            new System.Windows.Point(endX, this.ActualHeight));
                dc.DrawRectangle(brush, null, rect);
                if (m_visualCollection.Contains(m_rectVisual))
                {
                    m_visualCollection.Remove(m_rectVisual);
                }

                m_visualCollection.Add(visual);
                m_rectVisual = visual;
            }
        }

        /// <summary>
        /// Clears all data, which deletes the PCM sample file, and all graphs, then shows a centred
        /// message that stays until data is set or the signal is drawn.
        /// </summary>
        public void SetCanvasText(string strVal)
        {
            this.BeginInit();
            ClearData();
            ClearAllGraphs();
            #region canvasText
            //Remove qCanvasText, if present
            if (m_visualCollection.Contains(m_canvasText))
            {
                m_visualCollection.Remove(m_canvasText);
                m_RecordingTextRendered = false;
            }

            DrawingVisual visual = GetTextVisual(strVal);
            if (!(m_visualCollection.Contains(m_canvasText)))
            {
                m_visualCollection.Add(visual);
                m_canvasText = visual;
                m_RecordingTextRendered = true;
            }
            #endregion
            this.EndInit();
            this.UpdateLayout();
        }

        /// <summary>
        /// Removes the centred message, if any, and leaves the data untouched.
        /// </summary>
        public void ClearCanvasText()
        {
            //Remove qCanvasText, if present
            if ((null != m_canvasText) && (m_visualCollection.Contains(m_canvasText)))
            {
                m_visualCollection.Remove(m_canvasText);
                m_RecordingTextRendered = false;
            }
        }

        /// <summary>
        /// Rewrites one graph's stored keys into the current X scale once, recording the new scale
        /// so that later calls return early. Example: keys 0, 1, 10, 100 become −∞, 0, 1, 2 in
        /// logarithmic mode.
        /// </summary>
        void ConvertXAxis(int index)
        {
            if (m_LineGraphTypePerXYAxisSamples[index] == m_lineGraphType)
            {
                return;
            }

            switch (m_lineGraphType)
            {
                // The linear case treats the stored keys as log10 values and raises 10 to them,
                // then resets the window minimum to 0.
                case LINE_GRAPH_TYPE.X_LINEAR_SCALED:
                    m_curLineGraphXMinSample = 0;
                    m_LineGraphTypePerXYAxisSamples[index] = LINE_GRAPH_TYPE.X_LINEAR_SCALED;
                    List<KeyValuePair<double, double>> tempXLinearKVPList = new List<KeyValuePair<double, double>>();
                    foreach (KeyValuePair<double, double> kvpPair in m_lineGraphXYaxisSamples[index])
                    {
                        tempXLinearKVPList.Add(new KeyValuePair<double, double>(Math.Pow(10, kvpPair.Key), kvpPair.Value));
                    }

                    m_lineGraphXYaxisSamples[index] = tempXLinearKVPList;
                    break;
                case LINE_GRAPH_TYPE.X_LOGARITHMIC_SCALED:
                    m_LineGraphTypePerXYAxisSamples[index] = LINE_GRAPH_TYPE.X_LOGARITHMIC_SCALED;
                    List<KeyValuePair<double, double>> tempXLogKVPList = new List<KeyValuePair<double, double>>();
                    foreach (KeyValuePair<double, double> kvpPair in m_lineGraphXYaxisSamples[index])
                    {
                        tempXLogKVPList.Add(new KeyValuePair<double, double>(Math.Log10(kvpPair.Key), kvpPair.Value));
                    }

                    m_lineGraphXYaxisSamples[index] = tempXLogKVPList;
                    // A leading key of 0 turns into −∞, so the shared window minimum steps past
                    // it.
                    if (double.IsInfinity(m_lineGraphXYaxisSamples[index][m_curLineGraphXMinSample].Key))
                    {
                        m_curLineGraphXMinSample++;
                    }

                    break;
                // Time mode keeps keys as they are and does not update the recorded scale.
                case LINE_GRAPH_TYPE.X_LINE_TIME:
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Shows or hides a graph by key; unknown keys are ignored, and repeating the same request
        /// changes nothing.
        /// </summary>
        public void ModifyLineGraphVisibility(string key, LineGraphProperties.LINE_VISIBILITY visibility)
        {
            int index = -1;
            foreach (string str in m_lineGraphPlotIndexMap.Keys)
            {
                if (str == key)
                {
                    index = m_lineGraphPlotIndexMap[str];
                    break;
                }
            }

            if (index >= 0)
            {
                switch (visibility)
                {
                    case LineGraphProperties.LINE_VISIBILITY.SHOW:
                        {
                            if (m_HiddenLineGraphVisuals.Keys.Contains(index))
                            {
                                // A shown graph is re-added at the end of the collection, so it
                                // now draws above the other graphs.
                                m_visualCollection.Add(m_HiddenLineGraphVisuals[index]);
                                m_lineGraphsVisual[index] = m_HiddenLineGraphVisuals[index];
                                m_HiddenLineGraphVisuals.Remove(index);
                            }
                        }

                        break;
                    case LineGraphProperties.LINE_VISIBILITY.HIDE:
                        {
                            if (!m_HiddenLineGraphVisuals.Keys.Contains(index))
                            {
                                DrawingVisual removedVisual = m_lineGraphsVisual[index];
                                m_HiddenLineGraphVisuals.Add(index, removedVisual);
                                m_visualCollection.Remove(removedVisual);
                                // The null slot keeps the list index-aligned while the visual
                                // lives in the hidden store.
                                m_lineGraphsVisual[index] = null;
                            }
                        }

                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Keeps hiding in effect across redraws: a freshly drawn visual for a hidden graph
        /// replaces the stored one and is taken straight back out of the collection.
        /// </summary>
        void UpdateHiddenLineGraphs(int index, DrawingVisual visual)
        {
            if (m_HiddenLineGraphVisuals.ContainsKey(index))
            {
                m_HiddenLineGraphVisuals[index] = visual;
                m_visualCollection.Remove(visual);
                m_lineGraphsVisual[index] = null;
            }
        }
        /// <summary>
        /// Shifts the X window of the current mode by delta samples or indices. A move that would
        /// go below 0 or past the original max is ignored. Example: original 0–1000, current
        /// 200–400, delta 700 would end at 1100, so nothing changes.
        /// </summary>
        public void PanX(int delta)
        {
            switch (m_lineGraphType)
            {
                case LINE_GRAPH_TYPE.PCM:
                    if (((m_curPcmXMinSample + delta) < 0) || ((m_curPcmXMaxSample + delta) > m_orgPcmXMaxSample))
                    {
                        return;
                    }

                    m_curPcmXMinSample += delta;
                    m_curPcmXMaxSample += delta;
                    break;
                case LINE_GRAPH_TYPE.X_LINEAR_SCALED:
                case LINE_GRAPH_TYPE.X_LINE_TIME:
                case LINE_GRAPH_TYPE.X_LOGARITHMIC_SCALED:
                    if (((m_curLineGraphXMinSample + delta) < 0) || ((m_curLineGraphXMaxSample + delta) > m_orgLineGraphXMaxSample))
                    {
                        return;
                    }

                    m_curLineGraphXMinSample += delta;
                    m_curLineGraphXMaxSample += delta;
                    break;
                default:
                    return;
            }

            // The bit arrays are re-created at the PCM window size and the window is thinned
            // again, as after a zoom.
            regionValidator = new BitArray(m_curPcmXMaxSample - m_curPcmXMinSample);
            m_pointsToPlot = new BitArray(m_curPcmXMaxSample - m_curPcmXMinSample);

            m_pointsReduced = false;
            UpdateWholeLayout();
        }

        /// <summary>
        /// Shifts both Y limits; a positive delta raises the visible values, so the traces move
        /// down on screen.
        /// </summary>
        public void PanY(double delta)
        {
            m_curYMinAmp += delta;
            m_curYMaxAmp += delta;
            UpdateWholeLayout();
        }

        /// <summary>
        /// Set only by the tick calculation from the label step: a step of 0.05 gives 2 digits and
        /// a step of 5 gives 0.
        /// </summary>
        private uint m_XNumberOfFractionalDigits;
        public uint X_NumberOfFractionalDigits
        {
            get { return m_XNumberOfFractionalDigits; }
            private set { m_XNumberOfFractionalDigits = value; }
        }
        private uint m_YNumberOfFractionalDigits;

        public uint Y_NumberOfFractionalDigits
        {
            get { return m_YNumberOfFractionalDigits; }
            private set { m_YNumberOfFractionalDigits = value; }
        }

        /// <summary>
        /// Exact comparison; equal limits would make the tick mapping divide by zero. Callers here
        /// leave logging off.
        /// </summary>
        private bool AreMinMaxEqual(double min, double max, bool logError = false)
        {
            if (logError)
            {
                Logger.Instance.Log(LogMsgTypes.Information, _TAG, "Min and Max values cannot be equal");
            }

            return (min == max);
        }
        /// <summary>
        /// Position of x within min..max as a fraction: 2.5 in 2..3 gives 0.5.
        /// </summary>
        private double NormalizedNumber(double x, double min, double max)
        {
            return (x - min) / (max - min);
        }

        /// <summary>
        /// Linear map between ranges: 0.5 from 0..2 onto 0..400 gives 100, and a reversed target
        /// range flips direction, as the Y cursor mapping does.
        /// </summary>
        public static double linmap(double value, double minFrom, double maxFrom, double minTo, double maxTo)
        {
            double intervalFrom = maxFrom - minFrom;
            double intervalTo = maxTo - minTo;
            return (minTo + ((value - minFrom)) / intervalFrom * intervalTo);
        }

        /// <summary>
        /// Converts a mouse position to axis values for the current mode and formats them with up
        /// to four decimals plus the caller's units. Example: PCM window 16000–32000 at 16000 Hz, x
        /// = 250 of 500 gives 1.5 seconds.
        /// </summary>
        public string GetCursorInfo(Point mousePosition, string xUnits, string yUnits)
        {
            const int NUMBER_OF_DECIMAL_PLACE = 4;
            // Four '#' characters give the format "0.####", so 1.5 prints as "1.5" and 2 as "2".
            String format = new String('#', Math.Max(NUMBER_OF_DECIMAL_PLACE, 0));
            string formatString = "0." + format;
            double xMinSample = 0.0;
            double xMaxSample = 0.0;
            double yMinAmp = 0.0;
            double yMaxAmp = 0.0;
            double xMouseAxisVal = 0.0;
            double yMouseAxisVal = 0.0;
            yMinAmp = m_curYMinAmp;
            yMaxAmp = m_curYMaxAmp;
            switch (m_lineGraphType)
            {
                case LINE_GRAPH_TYPE.PCM:
                    xMinSample = m_curPcmXMinSample / (double)m_samplingRate;
                    xMaxSample = m_curPcmXMaxSample / (double)m_samplingRate;
                    xMouseAxisVal = linmap(mousePosition.X, 0, ActualWidth, xMinSample, xMaxSample);
                    break;
                case LINE_GRAPH_TYPE.X_LINE_TIME:
                    xMinSample = m_curLineGraphXMinSample * FRAME_LENGTH_IN_MSEC / 1000.0;
                    xMaxSample = m_curLineGraphXMaxSample * FRAME_LENGTH_IN_MSEC / 1000.0;
                    xMouseAxisVal = linmap(mousePosition.X, 0, ActualWidth, xMinSample, xMaxSample);
                    break;
                case LINE_GRAPH_TYPE.X_LINEAR_SCALED:
                    if (m_lineGraphXYaxisSamples.Count > 0)
                    {
                        KeyValuePair<double, double> tempMinVal = m_lineGraphXYaxisSamples[0][m_curLineGraphXMinSample];
                        xMinSample = tempMinVal.Key;
                        KeyValuePair<double, double> tempMaxVal = m_lineGraphXYaxisSamples[0][m_curLineGraphXMaxSample];
                        xMaxSample = tempMaxVal.Key;
                        xMouseAxisVal = linmap(mousePosition.X, 0, ActualWidth, xMinSample, xMaxSample);
                    }

                    break;
                case LINE_GRAPH_TYPE.X_LOGARITHMIC_SCALED:
                    if (m_lineGraphXYaxisSamples.Count > 0)
                    {
                        KeyValuePair<double, double> tempMinVal = m_lineGraphXYaxisSamples[0][m_curLineGraphXMinSample];
                        xMinSample = tempMinVal.Key;
                        KeyValuePair<double, double> tempMaxVal = m_lineGraphXYaxisSamples[0][m_curLineGraphXMaxSample];
                        xMaxSample = tempMaxVal.Key;
                        // In logarithmic mode the mouse moves linearly through log10 space: limits
                        // 1..3 at mid-width give 10^2 = 100.
                        xMouseAxisVal = Math.Pow(10, linmap(mousePosition.X, 0, ActualWidth, xMinSample, xMaxSample));
                    }

                    break;
                default:
                    break;
            }

            // The target range is reversed, because pixel 0 is the top, where the max value is.
            yMouseAxisVal = linmap(mousePosition.Y, 0, ActualHeight, yMaxAmp, yMinAmp);

            string xCursorInfo = Math.Round((xMouseAxisVal), NUMBER_OF_DECIMAL_PLACE, MidpointRounding.AwayFromZero).ToString(formatString);
            string yCursorInfo = Math.Round((yMouseAxisVal), NUMBER_OF_DECIMAL_PLACE, MidpointRounding.AwayFromZero).ToString(formatString);

            return "Cursor: " + xCursorInfo + " " + xUnits + ", " + yCursorInfo + " " + yUnits;
        }

        /// <summary>
        /// Builds a dictionary from tick pixel to axis value for one axis. It computes the axis
        /// range in display units, asks GraphLabelAlgorithms.extended for label schemes in a fixed
        /// order until one fits, then walks the ticks and keeps those that lie on the canvas.
        /// </summary>
        private void ExtendedCalculateTickPlacement(out Dictionary<double, double> axisData, AXIS axis)
        {
            double graphMin = 0d; // Start Value On Axis
            double graphMax = 0d; // End Value On Axis
            double tickSpacing = 0d; // Tick Value on Axis
            double xMinSample = 0.0;
            double xMaxSample = 0.0;
            double yMinAmp = 0.0;
            double yMaxAmp = 0.0;
            axisData = new Dictionary<double, double>();
            GraphLabelAlgorithms extended = new GraphLabelAlgorithms();
            GraphLabelAlgorithms.GraphLabelScheme glScheme = new GraphLabelAlgorithms.GraphLabelScheme();
            glScheme.labelMin = 0.0;
            glScheme.labelMax = 0.0;
            glScheme.labelStep = 0.0;
            switch (axis)
            {
                case AXIS.X_AXIS:
                    switch (m_lineGraphType)
                    {
                        case LINE_GRAPH_TYPE.PCM:
                            xMinSample = m_curPcmXMinSample / (double)m_samplingRate;
                            xMaxSample = m_curPcmXMaxSample / (double)m_samplingRate;
                            break;
                        case LINE_GRAPH_TYPE.X_LINE_TIME:
                            xMinSample = m_curLineGraphXMinSample * FRAME_LENGTH_IN_MSEC / 1000.0;
                            xMaxSample = m_curLineGraphXMaxSample * FRAME_LENGTH_IN_MSEC / 1000.0;
                            break;
                        case LINE_GRAPH_TYPE.X_LINEAR_SCALED:
                        case LINE_GRAPH_TYPE.X_LOGARITHMIC_SCALED:
                            KeyValuePair<double, double> tempMinVal = m_lineGraphXYaxisSamples[0][m_curLineGraphXMinSample];
                            xMinSample = tempMinVal.Key;
                            xMaxSample = m_lineGraphXYaxisSamples[0][m_curLineGraphXMaxSample].Key;
                            break;
                        default:
                            break;
                    }

                    // Equal limits give no ticks, and the dictionary stays empty.
                    if (AreMinMaxEqual(xMinSample, xMaxSample))
                    {
                        return;
                    }

                    List<List<double>> Q;
                    {
                        Q = new List<List<double>>();
                        if (m_lineGraphType == LINE_GRAPH_TYPE.PCM)
                        {
                            var lstXPCM1 = new List<double> { 1, 2, 5, 10 };
                            var lstXPCM2 = new List<double> { 5, 1, 2 };
                            var lstXPCM3 = new List<double> { 2, 1.5, 1 };
                            Q.Add(lstXPCM1);
                            Q.Add(lstXPCM2);
                            Q.Add(lstXPCM3);
                            // Candidate step lists are tried in order, and the first scheme whose
                            // labelMax exceeds one step is kept; if none qualifies, the last one
                            // tried is used.
                            foreach (var o in Q)
                            {
                                glScheme = extended.extended(xMinSample, xMaxSample, 8, true, o, new List<double> { 0.5, 0.09, 0.5, 0.5 }, GraphLabelAlgorithms.NUMBER_FORMAT.DECIMAL);
                                if (glScheme.labelMax / glScheme.labelStep > 1)
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            var lstXTime1 = new List<double> { 1, 1.5, 5, 2, 2.5, 4, 3, 1.5, 7, 6, 8, 9 };
                            var lstXTime2 = new List<double> { 1, 1.5, 5, 2, 2.5, 4, 3 };
                            var lstXTime3 = new List<double> { 1, 2, 5, 10 };
                            Q.Add(lstXTime1);
                            Q.Add(lstXTime2);
                            Q.Add(lstXTime3);
                            foreach (var o in Q)
                            {
                                glScheme = extended.extended(xMinSample, xMaxSample, 8, true, o, new List<double> { 0.5, 0.09, 0.5, 0.5 }, GraphLabelAlgorithms.NUMBER_FORMAT.DECIMAL);
                                if (glScheme.labelMax / glScheme.labelStep > 1)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    // Digits needed for the step: 0.05 gives −floor(log10 0.05) = −floor(−1.30) =
                    // 2, and steps of 1 or more give 0.
                    X_NumberOfFractionalDigits = (uint)(Math.Max(-Math.Floor(Math.Log10(glScheme.labelStep)), 0));
                    break;
                case AXIS.Y_AXIS:
                    yMinAmp = m_curYMinAmp;
                    yMaxAmp = m_curYMaxAmp;
                    if (AreMinMaxEqual(yMinAmp, yMaxAmp))
                    {
                        return;
                    }

                    {
                        // Tries label targets of 8, 6, 4 and 2, stopping at the first scheme that
                        // spans more than one step; when none does, the last attempt's scheme is
                        // kept.
                        var n = 8;
                        while (n!=0)
                        {
                            var lstY = new List<double> { 1, 2, 5, 10, 1.5 };
                            glScheme = extended.extended(yMinAmp, yMaxAmp, n, true, lstY, null, GraphLabelAlgorithms.NUMBER_FORMAT.DECIMAL);
                            if ((glScheme.labelMax - glScheme.labelMin) / glScheme.labelStep > 1)
                            {
                                break;
                            }

                            n = n - 2;
                            if (n == 2)
                            {
                                glScheme = extended.extended(yMinAmp, yMaxAmp, 8, true, lstY, null, GraphLabelAlgorithms.NUMBER_FORMAT.DECIMAL);
                            }
                        }
                    }
                    Y_NumberOfFractionalDigits = (uint)(Math.Max(-Math.Floor(Math.Log10(glScheme.labelStep)), 0));
                    break;
            }

            graphMin = glScheme.labelMin;
            graphMax = glScheme.labelMax;
            tickSpacing = glScheme.labelStep;
            // Walks ticks from labelMin to labelMax; the half-step margin keeps the last tick when
            // accumulated additions land slightly above or below it. Example: 0 to 2 in steps of
            // 0.5 gives five ticks.
            for (double ii = graphMin; ii < (graphMax + 0.5 * tickSpacing); ii = ii + tickSpacing)
            {
                double xval = 0;
                double yval = 0;
                switch (axis)
                {
                    case AXIS.X_AXIS:
                        xval = linmap(ii, xMinSample, xMaxSample, 0, this.ActualWidth);
                        switch (m_lineGraphType)
                        {
                            case LINE_GRAPH_TYPE.X_LOGARITHMIC_SCALED:
                                int maxRegions = 10;
                                // For each tick's decade, adds positions at log10 of 2 through 10
                                // above the decade floor: in decade 1, jj = 1 gives 1.301, which
                                // is 20 on a linear scale.
                                double curVal = Math.Floor(ii);
                                for (int jj = 1; jj < maxRegions; jj++)
                                {
                                    curVal = curVal + Math.Abs(Math.Log10(jj) - Math.Log10((jj + 1)));
                                    xval = NormalizedNumber(curVal, xMinSample, xMaxSample) * (this.ActualWidth);
                                    {
                                        if ((xval > 0) && (xval < this.ActualWidth))
                                        {
                                            if (!(axisData.ContainsKey(xval)))
                                            {
                                                // Only multipliers 2, 3, 4, 6, 8 and 10 are
                                                // labelled, which keeps the labels apart on the
                                                // compressed upper end of a decade.
                                                if (jj < 3 || jj % 2 == 1)
                                                {
                                                    axisData.Add(xval, curVal);
                                                }
                                            }
                                        }
                                    }
                                }

                                if (!(axisData.ContainsKey(0)))
                                {
                                    // The left edge always gets a 0 entry.
                                    axisData.Add(0, 0);
                                }

                                break;
                            case LINE_GRAPH_TYPE.X_LINEAR_SCALED:
                            case LINE_GRAPH_TYPE.PCM:
                                yval = ii;
                                if ((xval >= 0) && (xval <= this.ActualWidth))
                                {
                                    axisData.Add(xval, yval);
                                }

                                break;
                            case LINE_GRAPH_TYPE.X_LINE_TIME:
                                yval = ii;
                                if ((xval >= 0) && (xval <= this.ActualWidth))
                                {
                                    axisData.Add(xval, yval);
                                }

                                break;
                            default:
                                break;
                        }

                        break;
                    case AXIS.Y_AXIS:
                        // The key is the pixel offset from the top, and the value is what the
                        // canvas shows there. The offset equals the tick's distance from yMin, so
                        // with ±1.1 the tick 0.5 lands at 1.6/2.2 of the height, where −0.5 is
                        // shown.
                        xval = linmap(ii, yMinAmp, yMaxAmp, 0, this.ActualHeight);
                        yval = m_curYMaxAmp - ((m_curYMaxAmp - m_curYMinAmp) * xval / this.ActualHeight);
                        if ((xval >= 0) && (xval <= this.ActualHeight))
                        {
                            axisData.Add(xval, yval);
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Redraws the grid visual with dashed grey vertical lines at X ticks and horizontal lines
        /// at Y ticks, using the same label-scheme choice as the tick calculation. The lambda
        /// writes its results into the captured locals that the loops below read.
        /// </summary>
        private void ExtendedCalculateLinePlacement()
        {
            GraphLabelAlgorithms.GraphLabelScheme glScheme = new GraphLabelAlgorithms.GraphLabelScheme();
            double graphMin = 0d; // Start Value On Axis
            double graphMax = 0d; // End Value On Axis
            double tickSpacing = 0d; // Tick Value on Axis
            double xMinSample = 0.0;
            double xMaxSample = 0.0;
            double yMinAmp = 0.0;
            double yMaxAmp = 0.0;
            GraphLabelAlgorithms extended = new GraphLabelAlgorithms();
            glScheme.labelMin = 0.0;
            glScheme.labelMax = 0.0;
            glScheme.labelStep = 0.0;
            Action<AXIS> calcInfo = (AXIS axis) =>
            {
                switch (axis)
                {
                    case AXIS.X_AXIS:
                        {
                            switch (m_lineGraphType)
                            {
                                case LINE_GRAPH_TYPE.PCM:
                                    // With an unset window the lambda returns early, leaving the
                                    // shared locals at zero, so the X loop draws nothing.
                                    if (m_curPcmXMinSample == 0 && m_curPcmXMaxSample == 0)
                                    {
                                        return;
                                    }

                                    xMinSample = m_curPcmXMinSample / (double)m_samplingRate;
                                    xMaxSample = m_curPcmXMaxSample / (double)m_samplingRate;
                                    break;
                                case LINE_GRAPH_TYPE.X_LINE_TIME:
                                    if (m_curLineGraphXMinSample == 0 && m_curLineGraphXMaxSample == 0)
                                    {
                                        return;
                                    }

                                    xMinSample = m_curLineGraphXMinSample * FRAME_LENGTH_IN_MSEC / 1000.0;
                                    xMaxSample = m_curLineGraphXMaxSample * FRAME_LENGTH_IN_MSEC / 1000.0;
                                    break;
                                case LINE_GRAPH_TYPE.X_LINEAR_SCALED:
                                case LINE_GRAPH_TYPE.X_LOGARITHMIC_SCALED:
                                    if (m_curLineGraphXMinSample == 0 && m_curLineGraphXMaxSample == 0)
                                    {
                                        return;
                                    }

                                    xMinSample = m_lineGraphXYaxisSamples[0][m_curLineGraphXMinSample].Key;
                                    xMaxSample = m_lineGraphXYaxisSamples[0][m_curLineGraphXMaxSample].Key;
                                    break;
                                default:
                                    break;
                            }

                            if (AreMinMaxEqual(xMinSample, xMaxSample))
                            {
                                return;
                            }

                            List<List<double>> Q;
                            {
                                Q = new List<List<double>>();
                                if (m_lineGraphType == LINE_GRAPH_TYPE.PCM)
                                {
                                    var lstXPCM1 = new List<double> { 1, 2, 5, 10 };
                                    var lstXPCM2 = new List<double> { 5, 1, 2 };
                                    var lstXPCM3 = new List<double> { 2, 1.5, 1 };
                                    Q.Add(lstXPCM1);
                                    Q.Add(lstXPCM2);
                                    Q.Add(lstXPCM3);
                                    foreach (var o in Q)
                                    {
                                        glScheme = extended.extended(xMinSample, xMaxSample, 8, true, o, new List<double> { 0.5, 0.09, 0.5, 0.5 }, GraphLabelAlgorithms.NUMBER_FORMAT.DECIMAL);
                                        if (glScheme.labelMax / glScheme.labelStep > 1)
                                        {
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    var lstXTime1 = new List<double> { 1, 1.5, 5, 2, 2.5, 4, 3, 1.5, 7, 6, 8, 9 };
                                    var lstXTime2 = new List<double> { 1, 1.5, 5, 2, 2.5, 4, 3 };
                                    var lstXTime3 = new List<double> { 1, 2, 5, 10 };
                                    Q.Add(lstXTime1);
                                    Q.Add(lstXTime2);
                                    Q.Add(lstXTime3);
                                    foreach (var o in Q)
                                    {
                                        glScheme = extended.extended(xMinSample, xMaxSample, 8, true, o, new List<double> { 0.5, 0.09, 0.5, 0.5 }, GraphLabelAlgorithms.NUMBER_FORMAT.DECIMAL);
                                        if (glScheme.labelMax / glScheme.labelStep > 1)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case AXIS.Y_AXIS:
                        {
                            yMinAmp = m_curYMinAmp;
                            yMaxAmp = m_curYMaxAmp;
                            if (AreMinMaxEqual(yMinAmp, yMaxAmp))
                            {
                                return;
                            }

                            var n = 8;
                            while (n!=0)
                            {
                                var lstY = new List<double> { 1, 2, 5, 10, 1.5 };
                                glScheme = extended.extended(yMinAmp, yMaxAmp, n, true, lstY, null, GraphLabelAlgorithms.NUMBER_FORMAT.DECIMAL);
                                if ((glScheme.labelMax - glScheme.labelMin) / glScheme.labelStep > 1)
                                {
                                    break;
                                }

                                n = n - 2;
                                if (n == 2)
                                {
                                    glScheme = extended.extended(yMinAmp, yMaxAmp, 8, true, lstY, null, GraphLabelAlgorithms.NUMBER_FORMAT.DECIMAL);
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }

                graphMin = glScheme.labelMin;
                graphMax = glScheme.labelMax;
                tickSpacing = glScheme.labelStep;
            };

            List<double> finalXVals = new List<double>();
            // Dash lengths count in pen thicknesses, so with the 0.4 pens each dash and gap is 3.2
            // pixels.
            DoubleCollection collection = new DoubleCollection(new List<double> { 8, 8 });
            DashStyle style = new DashStyle(collection, 0);
            System.Windows.Media.Pen pen3 = new System.Windows.Media.Pen(Brushes.Gray, 0.4);
            pen3.DashStyle = style;
            System.Windows.Media.Pen pen2 = new Pen(Brushes.Gray, 0.4);
            pen2.DashStyle = style;
            // RenderOpen on the existing visual replaces its old content when the context is
            // closed, which is how DrawGridLines reuses one visual.
            DrawingContext dc = m_gridLinesVisual.RenderOpen();
            try
            {
                calcInfo(AXIS.X_AXIS);
                for (double ii = graphMin; ii < (graphMax + 0.5 * tickSpacing); ii = ii + tickSpacing)
                {
                    int maxRegions = 10;
                    double xval = 0;
                    xval = linmap(ii, xMinSample, xMaxSample, 0, this.ActualWidth);
                    // In logarithmic mode the sub-decade positions are drawn instead of the ticks
                    // themselves.
                    if (m_lineGraphType == LINE_GRAPH_TYPE.X_LOGARITHMIC_SCALED)
                    {
                        double curVal = Math.Floor(ii);
                        for (int jj = 1; jj < maxRegions; jj++)
                        {
                            curVal = curVal + Math.Abs(Math.Log10(jj) - Math.Log10((jj + 1)));
                            xval = NormalizedNumber(curVal, xMinSample, xMaxSample) * (this.ActualWidth);
                            {
                                if ((xval > 0) && (xval < this.ActualWidth))
                                {
                                    // Ticks that share a decade floor, such as 1.0 and 1.5,
                                    // produce the same sub-decade positions, so each x is drawn
                                    // once.
                                    if (!(finalXVals.Contains(xval)))
                                    {
                                        dc.DrawLine(pen2, new System.Windows.Point(xval, 0), new System.Windows.Point(xval, this.ActualHeight));
                                        finalXVals.Add(xval);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Lines exactly on the edges are skipped, so the canvas border is not
                        // doubled.
                        if ((xval > 0) && (xval < this.ActualWidth))
                        {
                            dc.DrawLine(pen2, new System.Windows.Point(xval, 0), new System.Windows.Point(xval, this.ActualHeight));
                        }
                    }
                }

                // Y labels are computed after the X lines are drawn, since both axes share the
                // same locals.
                calcInfo(AXIS.Y_AXIS);
                for (double ii = graphMin; ii < (graphMax + 0.5 * tickSpacing); ii = ii + tickSpacing)
                {
                    double yval = 0;
                    yval = linmap(ii, yMinAmp, yMaxAmp, 0, this.ActualHeight);
                    if ((yval > 0) && (yval < this.ActualHeight))
                    {
                        dc.DrawLine(pen3, new System.Windows.Point(0, yval), new System.Windows.Point(this.ActualWidth, yval));
                    }
                }
            }
            finally
            {
                // Disposing the context in finally commits whatever was drawn, even if a
                // calculation throws.
                if (null != dc)
                {
                    ((IDisposable)dc).Dispose();
                }
            }
        }

        #endregion
    }
}
