using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Diagnostics;
using System.IO.MemoryMappedFiles;
using System.Threading;
using System.Windows.Input;
using obviro.mm.avt.UtilityLib.Parsers;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.GenericControls.GraphView
{
    /// <summary>
    /// Supplies its own children through GetVisualChild and VisualChildrenCount, so what WPF
    /// renders is exactly the content of m_visualCollection, in the order visuals were added.
    /// </summary>
    internal sealed class GraphCtrlCanvas : Canvas
    {
        /// <summary>
        /// Each line-graph index in time mode stands for one 20 ms frame; for example 48,000
        /// samples at 16 kHz last 3 s, giving 150 frames and a maximum index of 149.
        /// </summary>
        private const int FRAME_LENGTH_IN_MSEC = 20;
        /// <summary>
        /// An empty string means no PCM data is loaded; the coordinate calculation, the point
        /// reduction and GetGridAxis_X/Y all test for it.
        /// </summary>
        private string m_sampleListFileName = "";
        // This (m_xyCurAxisDataFileName) is used to store co-ordinates and points in X/Y axis of the current range.
        // maintaining this file to avoid memory print;
        // File size = 2 64bit entries for each co-oordinate * number of data samples in current range
        // Hence the size of the file may be bigger than the file for the signal (audio) samples.
        private string m_xyCurAxisDataFileName;
        /// <summary>
        /// Number of (x, y) double pairs written by the last xyAxisCalcWorker_DoWork; DrawSignal
        /// reads back exactly this many pairs.
        /// </summary>
        private int m_xyAxisDataPointCount;
        /// <summary>
        /// Kept equal to the length of the raw-sample, pixel-data and color lists: AddLineGraphData
        /// raises it, RemoveLineGraphData lowers it, and ClearAllGraphs and ClearData set it to
        /// zero.
        /// </summary>
        private int m_lineGraphSignalCount;

        /// <summary>
        /// Created with this canvas as parent; later additions are drawn above earlier ones, so the
        /// grid added first stays underneath the signal and graphs.
        /// </summary>
        private VisualCollection m_visualCollection;

        /// <summary>
        /// Source tag passed to Logger calls in this class.
        /// </summary>
        const string _TAG = "GraphCtrlCanvas";

        // List of List which contains list of lines.
        // line means two co-ordintes (x1, y1), (x2, y2)
        private bool m_pointsReduced;
        /// <summary>
        /// Raw points per graph; the single-list AddLineGraphData uses the element index 0, 1, 2...
        /// as X, the two-list overload uses the caller's X or its log10.
        /// </summary>
        private List<List<KeyValuePair<double, double>>> m_lineGraphXYaxisSamples;
        // List of List contains list of co-ordinates of line graph (x, y).
        // Each line want to draw we need to give coordinates via new List and add to this list.
        private List<List<KeyValuePair<double, double>>> m_lineGraphXYaxisData;

        // list of color index for supported colors.
        private List<Color> m_lineGraphColorIndexList;

        /// <summary>
        /// Chooses which range fields GetRange and GetXaxisData read and how X labels are computed;
        /// NONE until one of the Set methods runs.
        /// </summary>
        private LINE_GRAPH_TYPE m_lineGraphType;
        /// <summary>
        /// Samples per second for PCM, used to turn sample indices into seconds in GetXaxisData;
        /// SetXRange sets it to 1.
        /// </summary>
        private uint m_samplingRate;
        /// <summary>
        /// Created once and re-rendered by each DrawGridLines, so it keeps its position at the
        /// bottom of the visual collection.
        /// </summary>
        private DrawingVisual m_gridLinesVisual;
        /// <summary>
        /// Bitmap image of the PCM waveform; DrawSignal replaces it with a new visual on every
        /// draw.
        /// </summary>
        private DrawingVisual m_signalVisual;
        /// <summary>
        /// "Processing..." banner shown while PCM coordinates are recalculated; DrawSignal removes
        /// it when m_ReloadTextRendered is set.
        /// </summary>
        private DrawingVisual m_text;
        /// <summary>
        /// Centered message from SetCanvasText; removed when a PCM signal is drawn, when an X range
        /// or sampling rate is set, or by ClearCanvasText.
        /// </summary>
        private DrawingVisual m_canvasText;
        /// <summary>
        /// Caption drawn at the top-left by SetGraphText and removed by ClearAllGraphs.
        /// </summary>
        private DrawingVisual m_graphText;
        /// <summary>
        /// Full PCM range from SetPcmData, restored by Reset_X.
        /// </summary>
        private int m_orgPcmXMinSample;
        private int m_orgPcmXMaxSample;
        /// <summary>
        /// Visible PCM range as sample indices, with the maximum exclusive: the coordinate loop
        /// reads samples from min up to max - 1.
        /// </summary>
        private int m_curPcmXMinSample;
        private int m_curPcmXMaxSample;

        /// <summary>
        /// Full line-graph index range recorded by SetPcmData, SetXRange or SetSamplingRate,
        /// restored by Reset_X.
        /// </summary>
        private int m_orgLineGraphXMinSample;
        private int m_orgLineGraphXMaxSample;
        /// <summary>
        /// Visible line-graph index range, both ends inclusive; CalcLineGraphXYaxis pulls the
        /// maximum down to the last valid index of the graph it draws.
        /// </summary>
        private int m_curLineGraphXMinSample;
        private int m_curLineGraphXMaxSample;
        /// <summary>
        /// Pixel X positions of the last zoom selection; AddLineGraphData maps them to indices so a
        /// new graph opens in the current zoom, and both at zero means no zoom is stored.
        /// </summary>
        private double m_XZoomStartPoint;
        private double m_XZoomEndPoint;
        /// <summary>
        /// Visible PCM range in sample indices, for callers that label or scroll the view.
        /// </summary>
        public int CurPcmXMinSample
        {
            get { return m_curPcmXMinSample; }
        }
        public int CurPcmXMaxSample
        {
            get { return m_curPcmXMaxSample; }
        }
        /// <summary>
        /// Exposed as double although the range is held as int indices.
        /// </summary>
        public double CurLineGraphXMinSample
        {
            get { return m_curLineGraphXMinSample; }
        }
        public double CurLineGraphXMaxSample
        {
            get { return m_curLineGraphXMaxSample; }
        }
        /// <summary>
        /// Normalized PCM samples lie within -1 to 1, so this span leaves a 0.1 margin above and
        /// below full-scale peaks.
        /// </summary>
        const double YMIN = -1.1;
        const double YMAX = 1.1;
        /// <summary>
        /// Current Y span in plotted units: m_curYMaxAmp maps to pixel row 0 and m_curYMinAmp to
        /// ActualHeight. For line graphs, both being 0 marks the span as unset, which
        /// SetCurYaxisLimits treats as "take the next graph's range".
        /// </summary>
        private double m_curYMinAmp;
        public double CurYMinAmp
        {
            get { return m_curYMinAmp; }
        }
        private double m_curYMaxAmp;
        public double CurYMaxAmp
        {
            get { return m_curYMaxAmp; }
        }

        // Drawn visual entities need to be kept in list in order to remove entities
        private List<DrawingVisual> m_lineGraphsVisual;
        /// <summary>
        /// Maps caller key to position in the parallel per-graph lists; Dictionary.Add is used, so
        /// a key can be added only once until it is removed.
        /// </summary>
        private Dictionary<string, int> m_lineGraphPlotIndexMap;

        /// <summary>
        /// Lets DrawPcmSignal queue at most one DrawSignal per calculation pass; reset to false
        /// before each pass.
        /// </summary>
        private bool m_drawPerformed = false;
        /// <summary>
        /// Set only around UpdateWholeLayout by the zoom and resize methods, so UpdateAllLineGraphs
        /// keeps the chosen Y limits instead of refitting them to the data.
        /// </summary>
        private bool m_zoomInProgress = false;
        /// <summary>
        /// True from SetPcmData until the next point reduction, which copies m_pointsToPlot into
        /// m_orgPointsToPlot for Reset_X.
        /// </summary>
        private bool m_isInitializing;
        /// <summary>
        /// True until SetPcmData runs. While true, Y limits fit the line-graph data and zooming
        /// moves only the line-graph range; once false, the PCM ±1.1 scale is kept and zoom moves
        /// PCM and line-graph ranges together.
        /// </summary>
        private bool m_onlyLineGraphsPlotted = true;

        // Zoom lines - Vertical lines indicates multiple zoom ranges.
        private List<Visual> m_verticalLines;
        /// <summary>
        /// Colored overlays from DrawVerticalRectangle2, removed from the canvas by
        /// RemoveVerticalRectangles.
        /// </summary>
        private List<Visual> m_verticalRectanges;
        /// <summary>
        /// The single translucent selection rectangle; DrawVerticalRectangle replaces it and
        /// RemoveAllZoomLines removes it.
        /// </summary>
        private Visual m_rectVisual;
        /// <summary>
        /// Set by Reset_X so the next AddLineGraphData uses the full width, 0 to ActualWidth, as
        /// its zoom window.
        /// </summary>
        bool m_IsXReset;


        /* set default to LINEAR as we don't know when user sets custom data */
        PLOT_SCALE_TYPE m_lineGraphPlotScaleType = PLOT_SCALE_TYPE.Y_LINEAR;
        /// <summary>
        /// Picks linear, 10·log10 or 20·log10 in ConvertToLineGraphPlotType; the setter only stores
        /// the value, so RefreshLineGraphs is needed to redraw with it.
        /// </summary>
        public PLOT_SCALE_TYPE LineGraphPlotScaleType
        {
            get { return m_lineGraphPlotScaleType; }
            set { m_lineGraphPlotScaleType = value; }
        }

        QFACTOR m_qFactor;
        /// <summary>
        /// Fixed-point format of incoming line-graph values; ConvertToLineGraphPlotType scales by
        /// 2^-n, so a Q15 value of 16384 becomes 0.5.
        /// </summary>
        public QFACTOR QFactor
        {
            get { return m_qFactor; }
            set { m_qFactor = value; }
        }

        /// <summary>
        /// Whether the "Processing..." banner (m_text) is currently in the collection.
        /// </summary>
        bool m_ReloadTextRendered = false;
        /// <summary>
        /// Whether the canvas message (m_canvasText) is currently in the collection.
        /// </summary>
        bool m_RecordingTextRendered = false;

        /// <summary>
        /// One bit per point of the current PCM range; after reduction, DrawSignal connects only
        /// the points whose bit is set. Sized to the sample count in SetPcmData and to the range
        /// width in zoomIn_X.
        /// </summary>
        private BitArray m_pointsToPlot;
        /// <summary>
        /// Copy of the mask from the first reduction after SetPcmData, put back by Reset_X.
        /// </summary>
        private BitArray m_orgPointsToPlot;
        /// <summary>
        /// Passing this to VisualCollection makes added visuals children of the canvas.
        /// Path.GetTempFileName creates an empty file on disk that holds the pixel coordinates, and
        /// SizeChanged is hooked so every resize redraws.
        /// </summary>
        public GraphCtrlCanvas()
            : base()
        {
            m_visualCollection = new VisualCollection(this);
            SizeChanged += GraphCtrlElement_SizeChanged;
            m_lineGraphXYaxisSamples = new List<List<KeyValuePair<double, double>>>();
            m_lineGraphType = LINE_GRAPH_TYPE.NONE;
            m_xyCurAxisDataFileName = Path.GetTempFileName();
            m_lineGraphXYaxisData = new List<List<KeyValuePair<double, double>>>();
            m_lineGraphColorIndexList = new List<Color>();
            m_lineGraphsVisual = new List<DrawingVisual>();
            m_lineGraphPlotIndexMap = new Dictionary<string, int>();
            m_pointsReduced = false;
            m_verticalLines = new List<Visual>();
            m_verticalRectanges = new List<Visual>();
        }
        /// <summary>
        /// Runs on the finalizer thread and deletes both the coordinate file and the PCM file named
        /// by m_sampleListFileName; File.Exists returns false for an empty path, so an unset name
        /// is skipped.
        /// </summary>
        ~GraphCtrlCanvas()
        {
            List<string> fileList = new List<string>() { m_sampleListFileName, m_xyCurAxisDataFileName };
            foreach (string file in fileList)
            {
                if (File.Exists(file))
                    File.Delete(file);
            }
        }

        /// <summary>
        /// Deletes the PCM sample file on disk, then empties the raw, pixel and color lists and the
        /// stored zoom window so the next AddLineGraphData uses the full width. Visuals, the index
        /// map and the line-graph visual list are left alone; ClearAllGraphs clears those.
        /// </summary>
        private void ClearData()
        {
            /* clean up temporary files created */
            if (File.Exists(m_sampleListFileName))
                File.Delete(m_sampleListFileName);


            m_sampleListFileName = "";

            m_xyAxisDataPointCount = 0;
            if (m_lineGraphXYaxisSamples != null)
                m_lineGraphXYaxisSamples.Clear();

            m_lineGraphSignalCount = 0;
            if (m_lineGraphXYaxisData != null)
                m_lineGraphXYaxisData.Clear();

            if (m_lineGraphColorIndexList != null)
                m_lineGraphColorIndexList.Clear();

            m_XZoomStartPoint = 0;
            m_XZoomEndPoint = 0;

        }

        /// <summary>
        /// Removes the signal bitmap, the caption and every line-graph visual, and empties all
        /// per-graph lists and the index map together so their indices stay aligned. The grid, the
        /// zoom markers and the canvas message stay.
        /// </summary>
        private void ClearAllGraphs()
        {
            if (m_signalVisual != null)
            {
                if (m_visualCollection.Contains(m_signalVisual))
                    m_visualCollection.Remove(m_signalVisual);
                m_signalVisual = null;
            }

            if (m_graphText != null)
            {
                if (m_visualCollection.Contains(m_graphText))
                    m_visualCollection.Remove(m_graphText);
                m_graphText = null;
            }

            foreach (DrawingVisual visual in m_lineGraphsVisual)
                m_visualCollection.Remove(visual);
            m_lineGraphsVisual.Clear();

            m_lineGraphXYaxisSamples.Clear();
            m_lineGraphXYaxisData.Clear();
            m_lineGraphPlotIndexMap.Clear();
            m_lineGraphColorIndexList.Clear();

            // PCM goes back to the ±1.1 scale; other types get 0/0, the unset marker that lets
            // SetCurYaxisLimits adopt the next graph's range.
            if (m_lineGraphType == LINE_GRAPH_TYPE.PCM)
            {
                m_curYMinAmp = YMIN;
                m_curYMaxAmp = YMAX;
            }
            else
            {
                m_curYMinAmp = 0;
                m_curYMaxAmp = 0;
            }

            m_lineGraphSignalCount = 0;
        }

        /// <summary>
        /// Text is centered using the size at call time and is not re-centered on resize; on a 400
        /// by 300 canvas with 80 by 16 text the yellow box starts at (160, 142).
        /// </summary>
        DrawingVisual GetTextVisual(string str)
        {
            DrawingVisual v = new DrawingVisual();
            using (DrawingContext dc = v.RenderOpen())
            {
                FormattedText text = new FormattedText(str, CultureInfo.GetCultureInfo("en-us"),
                    FlowDirection.LeftToRight, new Typeface("Verdana"), 12, Brushes.Red);
                text.SetForegroundBrush(new SolidColorBrush(Colors.Red));

                double dx = (ActualWidth - text.Width) / 2;
                double dy = (ActualHeight - text.Height) / 2;

                dc.DrawRectangle(new SolidColorBrush(Colors.Yellow), null, new Rect(new Point(dx, dy), new Point(dx + text.Width, dy + text.Height)));
                dc.DrawText(text, new Point(dx, dy));
            }

            return v;
        }
        /// <summary>
        /// Subscribers run after the redraw, so axis data they read through GetGridAxis_X/Y already
        /// reflects the new size.
        /// </summary>
        void GraphCtrlElement_SizeChanged(object sender, SizeChangedEventArgs e)
        {


            UpdateWholeLayout();

            if (m_sizeChangedHandlers != null)
                m_sizeChangedHandlers();


        }

        /// <summary>
        /// Does nothing while either dimension is zero. UpdateLayout runs after the grid so
        /// ActualWidth and ActualHeight are current before coordinates are computed; the PCM step
        /// returns early when no sample file is set, and each line graph then adds a new visual
        /// above the grid.
        /// </summary>
        private void UpdateWholeLayout()
        {
            if (ActualWidth > 0 && ActualHeight > 0)
            {
                BeginInit();
                DrawGridLines();
                EndInit();

                UpdateLayout();

                // We need to calculate again the X and Y points. This step involves some heavy operations

                CalculateXYDataAndDrawSignal();
                UpdateAllLineGraphs();
            }
        }
        /// <summary>
        /// Old line-graph visuals are removed before redrawing, and graphs are redrawn in list
        /// order, so m_lineGraphsVisual[i] again belongs to graph i.
        /// </summary>
        private void UpdateAllLineGraphs()
        {
            // Do the line graph stuff
            foreach (DrawingVisual visual in m_lineGraphsVisual)
                m_visualCollection.Remove(visual);
            m_lineGraphsVisual.Clear();

            // Refitting is skipped during zoom, which keeps the caller's limits, and whenever PCM
            // is loaded, which keeps the ±1.1 scale.
            if (m_onlyLineGraphsPlotted && (m_zoomInProgress == false))
            {
                // re-calculate the cur y axis scale
                foreach (List<KeyValuePair<double, double>> list in m_lineGraphXYaxisSamples)
                {
                    SetCurYaxisLimits(list);
                }
            }
            // Widening starts from the current limits, so with several graphs the span only grows;
            // RefreshLineGraphs and RemoveLineGraphData reset it to 0/0 first.
            for (int i = 0; i < m_lineGraphSignalCount; ++i)
            {
                CalculateXYDataAndDrawLineGraph(i, m_lineGraphColorIndexList[i]);
            }
        }
        /// <summary>
        /// Width of the visible X range in the units of the active type: a sample count for PCM,
        /// where the maximum is exclusive, or an index difference for line graphs; 0 for NONE.
        /// </summary>
        public int GetRange()
        {
            switch (m_lineGraphType)
            {
                case LINE_GRAPH_TYPE.X_LINEAR_SCALED:
                case LINE_GRAPH_TYPE.X_LINE_TIME:
                case LINE_GRAPH_TYPE.X_LOGARITHMIC_SCALED:
                    return m_curLineGraphXMaxSample - m_curLineGraphXMinSample;
                case LINE_GRAPH_TYPE.PCM:
                    return m_curPcmXMaxSample - m_curPcmXMinSample;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Two synchronous dispatcher steps. The first shows the banner, removes any canvas message
        /// and forces a layout pass. The second computes coordinates, reduces points when needed
        /// and queues the draw.
        /// </summary>
        private void CalculateXYDataAndDrawSignal()
        {
            Action act1 = () =>
            {
                BeginInit();
                // Clear out the old signal
                DrawingVisual text1 = GetTextVisual("Processing...");
                // A new banner is added only when the previous one is no longer in the collection,
                // so repeated recalculations do not stack banners.
                if (!m_visualCollection.Contains(m_text))
                {
                    m_visualCollection.Add(text1);
                    m_text = text1;
                    m_ReloadTextRendered = true;
                }
                if (m_visualCollection.Contains(m_canvasText))
                {
                    m_visualCollection.Remove(m_canvasText);
                    m_RecordingTextRendered = false;
                }

                EndInit();

                UpdateLayout();
            };
            this.Dispatcher.Invoke(act1);

            // Re-arms DrawPcmSignal so this pass queues exactly one DrawSignal.
            m_drawPerformed = false;
            // Put the calculation stuff in a separate dispatcher operation.
            // The same operation cannot process the rendering job.
            Action act2 = () =>
            {
                // Reduction runs only on the first pass after SetPcmData or zoomIn_X. Later
                // passes, such as those after a resize or Y zoom, recompute the coordinates and
                // reuse the existing mask, since reduction works on indices rather than pixel
                // values.
                if (m_pointsReduced == false)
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
            // Loaded is below Render priority, so pending render work, including the banner, is
            // processed before this calculation runs.
            Dispatcher.Invoke(act2, DispatcherPriority.Loaded, null);
        }
        /// <summary>
        /// Both wrappers use worker event signatures but are called directly with null arguments,
        /// which they do not read.
        /// </summary>
        void reduceNumPoints_DoWork(object sender, DoWorkEventArgs e)
        {
            ReduceNumPointsToPlot();
        }
        void CalcWorker_RunWorkerCompleted(object sender, DoWorkEventArgs e)
        {
            DrawPcmSignal();
        }


        /// <summary>
        /// BeginInvoke queues DrawSignal and returns without waiting, so the draw happens on a
        /// later dispatcher turn; the flag is set at once so further calls in the same pass do not
        /// queue another.
        /// </summary>
        private void DrawPcmSignal()
        {
            if (m_drawPerformed == false)
            {
                BeginInit();
                Action act = () =>
                {
                    DrawSignal();
                };
                // Default Normal priority is above Loaded, so the queued draw follows the current
                // calculation operation.
                this.Dispatcher.BeginInvoke(act);

                EndInit();
                m_drawPerformed = true;
            }
        }
        /// <summary>
        /// Reads samples of the current range from the PCM file as 16-bit values and writes each as
        /// two doubles, pixel x then pixel y, 16 bytes per point, the layout the reduction and
        /// DrawSignal read back. Example: on a 600 by 300 canvas showing samples 0 to 1200 with Y
        /// ±1.1, sample 16384 at index 300 normalizes to 0.500015, giving y pixel (1.1 − 0.500015)
        /// × 300 / 2.2 ≈ 81.8 and x pixel 300 × 600 / 1200 = 150.
        /// </summary>
        void xyAxisCalcWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (m_sampleListFileName == "")
                return;

            m_xyAxisDataPointCount = 0;
            // FileMode.Create truncates the file, so coordinates from an earlier, wider range do
            // not remain after the new ones.
            using (BinaryWriter bwXYaxis = new BinaryWriter(File.Open(m_xyCurAxisDataFileName, FileMode.Create)))
            {
                using (BinaryReader brSampleList = new BinaryReader(File.Open(m_sampleListFileName, FileMode.Open)))
                {
                    int fileOffsetSamples = m_curPcmXMinSample;
                    // Each sample is 2 bytes, so sample index n starts at byte 2n.
                    long fileOffsetBytes = fileOffsetSamples * 2; // 16 bit
                    brSampleList.BaseStream.Seek(fileOffsetBytes, SeekOrigin.Begin);

                    // Fill in the graph with channel data
                    for (int x = m_curPcmXMinSample; x < m_curPcmXMaxSample; ++x)
                    {
                        short sampleValue = brSampleList.ReadInt16();
                        double y = sampleValue / 32767.0;                                       // normalized
                        // Higher amplitudes give smaller row numbers because screen Y grows
                        // downward.
                        double yPixelPoint = (m_curYMaxAmp - y) * this.ActualHeight / (m_curYMaxAmp - m_curYMinAmp); // Xonversion to pixels! 
                        double xPixelPoint = (x - m_curPcmXMinSample) * this.ActualWidth / (m_curPcmXMaxSample - m_curPcmXMinSample);

                        // This block can be moved to "ReducePoints" Method as well
                        if(m_pointsReduced == false)
                       {
                           // On unreduced passes, points whose normalized magnitude exceeds 0.9
                           // get their bit set in regionValidator, indexed from the start of the
                           // current range.
                           if ((y > 0.9) || (y < -0.9))
                            regionValidator[m_xyAxisDataPointCount] = true;
                         }

                        bwXYaxis.Write(xPixelPoint);
                        bwXYaxis.Write(yPixelPoint);
                        m_xyAxisDataPointCount++;
                    }
                }
            }
        }
        /// <summary>
        /// One bit per point of the current range, sized with m_pointsToPlot in SetPcmData and
        /// zoomIn_X.
        /// </summary>
        BitArray regionValidator;
        /// <summary>
        /// Always marks the first and last point, then lets the bucket scan mark each bucket's
        /// extremes. With zero points endPoint is -1 and the BitArray indexer throws
        /// ArgumentOutOfRangeException; the catch sets m_pointsReduced and returns, so such a pass
        /// is treated as reduced.
        /// </summary>
        void ReduceNumPointsToPlot()
        {
            if (m_sampleListFileName == "")
                return;

            double tol = 0.1;
            int startPoint = 0;
            int endPoint = m_xyAxisDataPointCount - 1;

            // avoiding the nasty index out of range exception
            try
            {
                // Endpoints are marked up front because the bucket scan stops before lastPoint.
                m_pointsToPlot[startPoint] = true;
                m_pointsToPlot[endPoint] = true;
            }
            catch (Exception)
            {

                m_pointsReduced = true;
                return;
            }
            // Instead of passing 2 MMF sources, start and end
            // point are passed to the Interpolation algorithm.
            using (MemoryMappedFile mFile = MemoryMappedFile.CreateFromFile(m_xyCurAxisDataFileName, FileMode.Open))
            {
                InterpolationAlogrithmWrapper(mFile, 0, endPoint, tol);
            }

            // Only the first reduction after SetPcmData is kept for Reset_X.
            if (m_isInitializing)
            {
                m_orgPointsToPlot = new BitArray(m_pointsToPlot.Length);
                for (int i = 0; i < m_pointsToPlot.Length; i++)
                {
                    m_orgPointsToPlot[i] = m_pointsToPlot[i];
                }
                m_isInitializing = false;
            }

            m_pointsReduced = true;
        }
        // This method creates a view accessor; actual intepolation algorithm uses this view.
        // This makes points easy to access and fast(er)
        void InterpolationAlogrithmWrapper(MemoryMappedFile mFile, int firstPoint, int lastPoint, double tol)
        {

            // Since this is a XY axis plot, each entity is a collection of double.
            // Hence multiply the point indices by 2*8 (=16)
            long offset = firstPoint * 2 * 8;
            // The view spans points firstPoint through lastPoint inclusive, for example points 0
            // to 999 give 16,000 bytes. InterpolationAlogrithm reads at index × 16 from the view's
            // start, which lines up with absolute point indices because the only caller passes
            // firstPoint 0.
            long count = (lastPoint - firstPoint + 1) * 2 * 8;
            using (MemoryMappedViewAccessor viewAccessor = mFile.CreateViewAccessor(offset, count, MemoryMappedFileAccess.Read))
            {
                InterpolationAlogrithm(viewAccessor, firstPoint, lastPoint, tol);
            }
        }

        /// <summary>
        /// Splits the points into buckets about half a pixel column wide and marks the indices of
        /// the smallest and largest pixel Y in each. Since both extremes are kept, inverting Y into
        /// pixel rows does not change which samples survive.
        /// </summary>
        void InterpolationAlogrithm(MemoryMappedViewAccessor viewAccessor, int firstPoint, int lastPoint, double tol)
        {

            if (lastPoint < firstPoint)
                return;

            // Before the first layout the canvas can still have zero size; forcing UpdateLayout
            // gives the bucket width a real divisor, and Math.Max keeps it at least 1 if the width
            // stays zero.
            if (ActualWidth == 0 || ActualHeight == 0)
            {
                Logger.Instance.Log(LogMsgTypes.Information, _TAG, "[START] Updating Layout:\nActual Height: " +
                    ActualHeight + " Actual Width: " + ActualWidth);

                // When Zoom In is eminent cause this issue
                UpdateLayout();
                Logger.Instance.Log(LogMsgTypes.Information, _TAG, "[END] Updating Layout:\nActual Height: " +
                    ActualHeight + " Actual Width: " + ActualWidth);
            }
            // There are 2 points in each entity list.
            int filterPointsNum = (lastPoint - firstPoint) / Math.Max((int)this.ActualWidth, 1) / 2;

            // Fewer than two points per pixel column gives 0; buckets of one point mean every
            // point is kept.
            if (filterPointsNum == 0)
                filterPointsNum = 1;

            // Example: 120,000 points on a 600-pixel-wide canvas give 119,999 / 600 / 2 = 99
            // points per bucket in integer division, about 1,212 buckets and up to two marked
            // points each, roughly four per pixel column.
            int currentValueIndex = firstPoint;
            while (currentValueIndex < lastPoint)
            {
                double maxValue = double.MinValue;
                double minValue = double.MaxValue;
                int maxValueIndex = 0;
                int minValueIndex = 0;



                // The last bucket can be shorter; it stops before lastPoint, which the caller
                // already marked.
                for (int j = 0; j < filterPointsNum; j++)
                {
                    // hack
                    if (currentValueIndex + j == lastPoint)
                        break;

                    PointVal value;
                    // Reads the 16-byte pair at (index × 16) and compares its Y.
                    viewAccessor.Read<PointVal>((currentValueIndex + j) * 2 * 8, out value);
                    if (value.Y > maxValue)
                    {
                        maxValue = value.Y;
                        maxValueIndex = currentValueIndex + j;
                    }
                    if (value.Y < minValue)
                    {
                        minValue = value.Y;
                        minValueIndex = currentValueIndex + j;
                    }
                }
                // When a bucket's minimum and maximum are the same point, one bit is set twice.
                m_pointsToPlot[minValueIndex] = true;
                m_pointsToPlot[maxValueIndex] = true;
                currentValueIndex = currentValueIndex + filterPointsNum;
            }
        }


        /// <summary>
        /// Connects points in file order with 1-pixel blue lines. After reduction, points with a
        /// clear bit are skipped, so the line jumps from one kept point to the next. The drawing is
        /// rasterized once into a 96-DPI bitmap sized to the canvas and wrapped in a new visual, so
        /// the canvas holds one image instead of many line segments.
        /// </summary>
        private void DrawSignal()
        {
            if (ActualWidth > 0 && ActualHeight > 0)
            {
                if (m_xyAxisDataPointCount > 0)
                {
                    DrawingVisual v = new DrawingVisual();


                    int numLines = 0;
                    bool pointsReduced = false;
                    if (m_pointsReduced)
                    {
                        pointsReduced = true;
                    }
                    using (DrawingContext dx = v.RenderOpen())
                    {
                        using (FileStream myStream = new FileStream(m_xyCurAxisDataFileName, FileMode.Open, FileAccess.Read))
                        {
                            using (BinaryReader bwXYaxis = new BinaryReader(myStream))
                            {
                                // Point 0 is read unconditionally and starts the line whatever its
                                // bit.
                                double x = bwXYaxis.ReadDouble();
                                double y = bwXYaxis.ReadDouble();
                                Point p1 = new Point(x, y);

                                for (int index = 1; index < m_xyAxisDataPointCount; ++index)
                                {
                                    x = bwXYaxis.ReadDouble();
                                    y = bwXYaxis.ReadDouble();
                                    // The mask index is the position within the current range, the
                                    // same order in which the points were written.
                                    if (pointsReduced == false || m_pointsToPlot[index])
                                    {
                                        Point p2 = new Point(x, y);
                                        dx.DrawLine(new Pen(Brushes.Blue, 1), p1, p2);
                                        p1 = p2;
                                        numLines++;
                                    }
                                }
                            }
                        }

                    }

                    // The int casts drop fractional size, so a 600.6-pixel width makes a 600-pixel
                    // bitmap; DrawImage then stretches it to the exact canvas rectangle.
                    RenderTargetBitmap bitmapSource = new RenderTargetBitmap(
                                (int)ActualWidth,
                                (int)ActualHeight,
                                96,
                                96,
                                PixelFormats.Pbgra32);
                        bitmapSource.Render(v);

                        DrawingVisual dvisual = new DrawingVisual();
                        using (DrawingContext dc = dvisual.RenderOpen())
                        {
                            Rect r = new Rect(0, 0, ActualWidth, ActualHeight);
                            dc.DrawImage(bitmapSource, r);
                        }

                        // Removing before adding keeps a single signal visual, and the new one is
                        // placed above the existing visuals.
                        if (m_visualCollection.Contains(m_signalVisual))
                            m_visualCollection.Remove(m_signalVisual);

                        m_visualCollection.Add(dvisual);
                        m_signalVisual = dvisual;
                        
                        // Once a waveform is shown, the canvas message is taken away.
                        if (m_RecordingTextRendered)
                        {
                            m_visualCollection.Remove(m_canvasText);
                            m_RecordingTextRendered = false;
                        }
                }


                // The banner is removed even when there were no points to draw.
                if (m_ReloadTextRendered)
                {
                    m_visualCollection.Remove(m_text);
                    m_ReloadTextRendered = false;
                }

            }
            else
            {
                // Logs the size values as warnings and leaves the existing visuals as they are.
                if(ActualHeight <= 0)
                    Logger.Instance.Log(LogMsgTypes.Warning, this.GetType().Name, 
                        "ActualHeight of Canvas = " + ActualHeight);
                if(ActualWidth <= 0)
                    Logger.Instance.Log(LogMsgTypes.Warning, this.GetType().Name,
                    "ActualWidth of Canvas =" + ActualWidth);
                else
                Logger.Instance.Log(LogMsgTypes.Warning, this.GetType().Name,
                    "None of them are zero. Don't know why it came here");
            }
        }


        /// <summary>
        /// Draws five dashed gray lines each way at sixths of the canvas, with the edges excluded;
        /// a height of 300 puts horizontal lines at 50, 100, 150, 200 and 250. RenderOpen replaces
        /// the old content, so repeated calls do not stack lines, and the visual is added to the
        /// collection only when first created.
        /// </summary>
        private void DrawGridLines()
        {
            bool drawVisual = false;

            if (m_gridLinesVisual == null)
            {
                m_gridLinesVisual = new DrawingVisual();
                drawVisual = true;
            }
            else
                m_gridLinesVisual.Children.Clear();

            using (DrawingContext dc = m_gridLinesVisual.RenderOpen())
            {
                // GetXaxisData and GetYaxisData use the same six divisions, so their labels line
                // up with these lines and the two edges.
                for (int n = 6, i = 1; i < n; ++i)
                {
                    DashStyle dashStyle = new DashStyle(new List<double>() { 8, 8 }, 0);

                    Pen p1 = new Pen(Brushes.Gray, 0.5);
                    p1.DashStyle = dashStyle;
                    Pen p2 = new Pen(Brushes.Gray, 0.5);
                    p2.DashStyle = dashStyle;

                    dc.DrawLine(p1, new Point(0, i * this.ActualHeight / n), new Point(this.ActualWidth, i * this.ActualHeight / n));
                    dc.DrawLine(p2, new Point(i * this.ActualWidth / n, 0), new Point(i * this.ActualWidth / n, this.ActualHeight));
                }
            }
            // On later calls the visual is already in the collection, so it keeps its place
            // beneath the other visuals.
            if(drawVisual)
                m_visualCollection.Add(m_gridLinesVisual);
        }



        /// <summary>
        /// Adds a new visual without removing the old one, so callers redrawing an existing graph
        /// remove its visual first, as UpdateAllLineGraphs does.
        /// </summary>
        private void CalculateXYDataAndDrawLineGraph(int index, Color clr)
        {
            m_lineGraphXYaxisData[index].Clear();
            CalcLineGraphXYaxis(index);
            DrawLineGraph(index, clr);
        }
        /// <summary>
        /// Maps raw points from the current minimum to the current maximum index into pixels: x
        /// runs linearly from the first to the last point's X across the width, y between the Y
        /// limits. Example: keys 0 to 99, range 10 to 59 and width 500 put point 35 at x = 25 × 500
        /// / 49 ≈ 255.1; with limits 0 to 10 and height 200, value 2.5 lands at y = 150.
        /// </summary>
        private void CalcLineGraphXYaxis(int index)
        {
            if (m_lineGraphXYaxisSamples == null)
                return;
            if (m_lineGraphXYaxisSamples.Count < index)
                return;
            // The clamp writes the shared range field, so a shorter graph also narrows the range
            // used for graphs drawn after it.
            if (m_lineGraphXYaxisSamples[index].Count <= m_curLineGraphXMaxSample)
                m_curLineGraphXMaxSample = m_lineGraphXYaxisSamples[index].Count - 1;

            double x = 0;
            double y = 0;
            double yaxisValue = 0;
            KeyValuePair<double, double> pointStruc = m_lineGraphXYaxisSamples[index][m_curLineGraphXMinSample];


            // log10 of 0 is negative infinity, so under logarithmic X the start moves past a
            // leading X of 0; this too changes the shared minimum.
            if (double.IsInfinity(pointStruc.Key) && m_lineGraphType == LINE_GRAPH_TYPE.X_LOGARITHMIC_SCALED)
            {
                m_curLineGraphXMinSample++;
                pointStruc = m_lineGraphXYaxisSamples[index][m_curLineGraphXMinSample];
            }
            KeyValuePair<double, double> pstart = m_lineGraphXYaxisSamples[index][m_curLineGraphXMinSample];
            KeyValuePair<double, double> pend = m_lineGraphXYaxisSamples[index][m_curLineGraphXMaxSample];

            int stopIndex = m_curLineGraphXMaxSample;
            // The first point is handled separately, and the loop starts at the next index and
            // runs through stopIndex inclusive.
            yaxisValue = ConvertToLineGraphPlotType(pointStruc.Value);
            x = (pointStruc.Key - pstart.Key) * this.ActualWidth / (pend.Key - pstart.Key);
            y = (m_curYMaxAmp - yaxisValue) * this.ActualHeight / (m_curYMaxAmp - m_curYMinAmp);
            m_lineGraphXYaxisData[index].Add(new KeyValuePair<double, double>(x, y));

            if (m_lineGraphXYaxisSamples[index].Count < m_curLineGraphXMaxSample)
                stopIndex = m_lineGraphXYaxisSamples[index].Count;

            for (int i = m_curLineGraphXMinSample + 1; i <= stopIndex; i++)
            {
                pointStruc = m_lineGraphXYaxisSamples[index][i];

                yaxisValue = ConvertToLineGraphPlotType(pointStruc.Value);

                x = (pointStruc.Key - pstart.Key) * this.ActualWidth / (pend.Key - pstart.Key);
                y = (m_curYMaxAmp - yaxisValue) * this.ActualHeight / (m_curYMaxAmp - m_curYMinAmp);
                m_lineGraphXYaxisData[index].Add(new KeyValuePair<double, double>(x, y));
            }
        }
        /// <summary>
        /// First scales fixed-point input by 2^-n when both QFactor and scale type are set, then
        /// applies the Y scale. Linear returns the value; the dB types use its magnitude and map 0
        /// to −100 because log10 of 0 is undefined. Example: Q15 with 20·log10 turns 3277 into
        /// about 0.1 and then about −20 dB.
        /// </summary>
        private double ConvertToLineGraphPlotType(double y)
        {
            double retVal = 0;
            if (m_qFactor != QFACTOR.NONE && m_lineGraphPlotScaleType != PLOT_SCALE_TYPE.NONE)
            {
                switch (m_qFactor)
                {
                    case QFACTOR.Q8:
                        y *= (double)Math.Pow(2, -8);
                        break;
                    case QFACTOR.Q13:
                        y *= (double)Math.Pow(2, -13);
                        break;
                    case QFACTOR.Q15:
                        y *= (double)Math.Pow(2, -15);
                        break;
                    case QFACTOR.Q24:
                        y *= (double)Math.Pow(2, -24);
                        break;
                    case QFACTOR.Q30:
                        y *= (double)Math.Pow(2, -30);
                        break;
                    case QFACTOR.Q31:
                        y *= (double)Math.Pow(2, -31);
                        break;
                    default:
                        y = (1.0) * y;
                        break;

                }

            }
            switch (m_lineGraphPlotScaleType)
            {
                case PLOT_SCALE_TYPE.Y_LINEAR:
                    retVal = y;
                    break;
                case PLOT_SCALE_TYPE.Y_MUL_10LOG10:
                    if (y == 0)
                        retVal = -100;
                    else
                        retVal = 10 * Math.Log10(Math.Abs(y));
                    break;
                case PLOT_SCALE_TYPE.Y_MUL_20LOG10:
                    if (y == 0)
                        retVal = -100;
                    else
                        retVal = 20 * Math.Log10(Math.Abs(y));
                    break;
                default:
                    retVal = y;
                    break;
            }

            return retVal;

        }
        /// <summary>
        /// Returns double.MinValue for an empty list; values are raw and are converted by the
        /// caller.
        /// </summary>
        private double GetMaxValue_Y(List<KeyValuePair<double, double>> list)
        {
            double maxValue = double.MinValue;
            foreach (KeyValuePair<double, double> p in list)
            {
                if (p.Value > maxValue)
                    maxValue = p.Value;
            }
            return maxValue;
        }
        /// <summary>
        /// Returns double.MaxValue for an empty list; values are raw and are converted by the
        /// caller.
        /// </summary>
        private double GetMinValue_Y(List<KeyValuePair<double, double>> list)
        {
            double minValue = double.MaxValue;
            foreach (KeyValuePair<double, double> p in list)
            {
                if (p.Value < minValue)
                    minValue = p.Value;
            }
            return minValue;
        }
        /// <summary>
        /// Returns true when the limits changed and every graph must be redrawn. If the new graph
        /// fits inside the current limits nothing changes unless the span is zero-width; a lone
        /// graph replaces the limits; limits still at 0/0 are replaced; otherwise each limit is
        /// widened. Example: limits −1 to 1 and a second graph spanning −3 to 0.5 give −3 to 1.
        /// </summary>
        private bool SetCurYaxisLimits(List<KeyValuePair<double, double>> list)
        {

            double maxValue = GetMaxValue_Y(list);
            double minValue = GetMinValue_Y(list);
            double maxYaxisValue = ConvertToLineGraphPlotType(maxValue);
            double minYaxisValue = ConvertToLineGraphPlotType(minValue);
            // range is completly inside already set scale values:
            if (m_curYMaxAmp >= maxYaxisValue &&
                m_curYMinAmp <= minYaxisValue)
            {
                // A zero-width span would divide by zero in the pixel formula; padding by 10 turns
                // a flat 0/0 into −10 to 10.
                if (m_curYMaxAmp == m_curYMinAmp)
                {
                    m_curYMaxAmp += 10.0;
                    m_curYMinAmp -= 10.0;
                    return true;
                }
                return false;
            }
            else if (m_lineGraphSignalCount == 1)
            {
                // range is more extensive: re-calculate
                m_curYMaxAmp = maxYaxisValue;
                m_curYMinAmp = minYaxisValue;
                // A constant graph, for example all values 5, would give equal limits; the padding
                // makes them −5 to 15.
                if (m_curYMaxAmp == m_curYMinAmp)
                {
                    m_curYMaxAmp += 10.0;
                    m_curYMinAmp -= 10.0;
                }
            }
            else if (m_curYMaxAmp == 0 && m_curYMinAmp == 0)
            {
                m_curYMaxAmp = maxYaxisValue;
                m_curYMinAmp = minYaxisValue;
            }
            else
            {
                // Modify the graph if needed.
                if (m_curYMaxAmp < maxYaxisValue)
                    m_curYMaxAmp = maxYaxisValue;
                if (m_curYMinAmp > minYaxisValue)
                    m_curYMinAmp = minYaxisValue;
            }
            return true;

        }


        /// <summary>
        /// Draws the graph's pixel points as a 0.8-pixel polyline in the given color and rasterizes
        /// it like DrawSignal; the pixel list needs at least one point because element 0 is read
        /// first.
        /// </summary>
        private void DrawLineGraph(int index, Color clr)
        {

            DrawingVisual v = new DrawingVisual();
            using (DrawingContext dx = v.RenderOpen())
            {
                double x = 0;
                double y = 0;
                x = m_lineGraphXYaxisData[index][0].Key;
                y = m_lineGraphXYaxisData[index][0].Value;

                for (int i = 1; i < m_lineGraphXYaxisData[index].Count; i++)
                {
                    double x1 = m_lineGraphXYaxisData[index][i].Key;
                    double y1 = m_lineGraphXYaxisData[index][i].Value;

                    Brush lCrl = new SolidColorBrush(clr);
                    dx.DrawLine(new Pen(lCrl, 0.8), new Point(x, y), new Point(x1, y1));
                    x = x1;
                    y = y1;
                }
            }

            // Signal visual is taking huge amount of memory when 
            // this file is used! Need to render it before hand, but it's risky. Hence Using (Breaking the convention)
            RenderTargetBitmap bitmapSource = null;
            // At zero size no bitmap is made, yet an empty visual is still added, so
            // m_lineGraphsVisual keeps one entry per graph in index order.
            if ((int)ActualWidth > 0 && (int)ActualHeight > 0)
            {
                bitmapSource = new RenderTargetBitmap(
                (int)ActualWidth,
                        (int)ActualHeight,
                        96,
                        96,
                        PixelFormats.Pbgra32);
                bitmapSource.Render(v);
            }

            DrawingVisual dvisual = new DrawingVisual();
            using (DrawingContext dc = dvisual.RenderOpen())
            {
                Rect r = new Rect(0, 0, ActualWidth, ActualHeight);
                if (bitmapSource != null)
                    dc.DrawImage(bitmapSource, r);
            }

            // Adding to both lists keeps the rendered child and the per-graph entry that
            // RemoveLineGraphData removes by index.
            m_visualCollection.Add(dvisual);
            m_lineGraphsVisual.Add(dvisual);


        }
        /// <summary>
        /// Only indices below the collection count are valid; others throw, as the visual tree
        /// expects.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            if (index < 0 || index >= this.m_visualCollection.Count)
            {
                throw new ArgumentOutOfRangeException();
            }

            return this.m_visualCollection[index];
        }

        protected override int VisualChildrenCount
        {
            get { return m_visualCollection.Count; }
        }


        /// <summary>
        /// Runs on the dispatcher thread and waits, so it can be called from other threads; the new
        /// caption replaces any previous one at (3, 3).
        /// </summary>
        public void SetGraphText(string str)
        {
            Action act = () =>
            {

                DrawingVisual text = new DrawingVisual();
                using (DrawingContext dc = text.RenderOpen())
                {
                    FormattedText txt = new FormattedText(str, CultureInfo.GetCultureInfo("en-us"),
                        FlowDirection.LeftToRight, new Typeface("Verdana"), 12, Brushes.Red);
                    // The foreground brush is overridden to black for the whole text.
                    txt.SetForegroundBrush(new SolidColorBrush(Colors.Black));
                    double dx = 3;
                    double dy = 3;
                    dc.DrawText(txt, new Point(dx, dy));
                }

                if (m_graphText != null)
                {
                    if (m_visualCollection.Contains(m_graphText))
                        m_visualCollection.Remove(m_graphText);
                }
                m_visualCollection.Add(text);
                m_graphText = text;
            };
            this.Dispatcher.Invoke(act);
        }


        /// <summary>
        /// Switches to PCM mode with the full range 0 to SampleCount and Y ±1.1, and sizes both bit
        /// arrays to the sample count. Existing graphs are cleared on the UI thread, the first
        /// reduction is flagged for keeping, and the signal is computed and drawn before the grid
        /// is redrawn.
        /// </summary>
        public void SetPcmData(PcmFileInfo channelDataFileInfo, uint samplingRate)
        {
            // m_lineGraphXYaxisSamples is not used in PCM
            m_lineGraphType = LINE_GRAPH_TYPE.PCM;
            m_sampleListFileName = channelDataFileInfo.FileName;
            m_samplingRate = samplingRate;
            regionValidator = new BitArray(channelDataFileInfo.SampleCount);
            m_pointsToPlot = new BitArray(channelDataFileInfo.SampleCount);

            m_curPcmXMinSample = 0;
            m_curPcmXMaxSample = channelDataFileInfo.SampleCount;

            m_curYMinAmp = YMIN;
            m_curYMaxAmp = YMAX;


            m_orgPcmXMinSample = m_curPcmXMinSample;
            m_orgPcmXMaxSample = m_curPcmXMaxSample;

            // line graph when plotted in PCM Window
            // Redraw in XY-Axis
            m_curLineGraphXMinSample = 0;
            // Sets the line-graph range to the number of 20 ms frames so overlaid frame-based
            // graphs line up with the waveform: 160,000 samples at 16 kHz are 10 s, or 500 frames,
            // giving a maximum index of 499.
            m_curLineGraphXMaxSample = (int)(channelDataFileInfo.SampleCount / (double)m_samplingRate * 1000 / FRAME_LENGTH_IN_MSEC) - 1;
            m_orgLineGraphXMinSample = m_curLineGraphXMinSample;
            m_orgLineGraphXMaxSample = m_curLineGraphXMaxSample;

            Action act = () =>
            {
                ClearAllGraphs();
            };
            this.Dispatcher.Invoke(act);

            m_pointsReduced = false;
            // The first point reduction after loading is kept to restore the full view on reset
            m_isInitializing = true;
            LayoutUpdated += new EventHandler(GraphCtrlCanvas_LayoutUpdated);

            UpdateLayout();
            // With no samples nothing is computed and the bit arrays stay empty.
            if (channelDataFileInfo.SampleCount > 0)
                CalculateXYDataAndDrawSignal();
            Action act1 = () =>
            {
                DrawGridLines();
            };
            this.Dispatcher.Invoke(act1);

            // From here on, Y limits are not refit to line-graph data and X zoom moves the PCM
            // range as well.
            m_onlyLineGraphsPlotted = false;
            
        }

        void GraphCtrlCanvas_LayoutUpdated(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Switches to a line-graph type with the given inclusive index range as both current and
        /// reset range. Clearing the file name, without deleting the file, makes the PCM
        /// calculation and drawing steps return early. Graphs are cleared, the grid redrawn and the
        /// canvas message removed, each through a synchronous dispatcher call.
        /// </summary>
        public void SetXRange(int minSample, int maxSample, LINE_GRAPH_TYPE type)
        {

            m_lineGraphType = type;
            // Sampling rate 1 means the PCM label conversion does no scaling.
            m_sampleListFileName = "";
            m_samplingRate = 1;

            m_curLineGraphXMinSample = minSample;
            m_curLineGraphXMaxSample = maxSample;
            m_orgLineGraphXMinSample = m_curLineGraphXMinSample;
            m_orgLineGraphXMaxSample = m_curLineGraphXMaxSample;
            Action act = () =>
            {
                ClearAllGraphs();
            };
            this.Dispatcher.Invoke(act);

            Action act2 = () =>
            {
                DrawGridLines();
            };
            this.Dispatcher.Invoke(act2);

            Action act1 = () =>
            {
                // remove old texts if any
                if (m_visualCollection.Contains(m_canvasText))
                {
                    m_visualCollection.Remove(m_canvasText);
                    m_RecordingTextRendered = false;
                }
            };
            this.Dispatcher.Invoke(act1);

        }

        /// <summary>
        /// Switches to time mode, where each index is one 20 ms frame and GetXaxisData labels
        /// indices in seconds.
        /// </summary>
        public void SetSamplingRate(uint samplingRate, int samplesPerChannel)
        {
            /* Adjust m_lineGraphXXX data to write sample to line graph appropriately */
            m_lineGraphType = LINE_GRAPH_TYPE.X_LINE_TIME;
            m_sampleListFileName = "";
            m_samplingRate = samplingRate;
            m_curLineGraphXMinSample = 0;
            // Same frame count as in SetPcmData: 96,000 samples per channel at 48 kHz are 2 s, or
            // 100 frames, giving indices 0 to 99.
            m_curLineGraphXMaxSample = (int)(samplesPerChannel / (double)m_samplingRate * 1000 / FRAME_LENGTH_IN_MSEC) - 1;
            m_orgLineGraphXMinSample = m_curLineGraphXMinSample;
            m_orgLineGraphXMaxSample = m_curLineGraphXMaxSample;

            Action act = () =>
            {
                ClearAllGraphs();
            };
            this.Dispatcher.Invoke(act);

            Action act1 = () =>
            {
                DrawGridLines();
            };
            this.Dispatcher.Invoke(act1);

            Action act2 = () =>
            {
                // remove old texts if any
                if (m_visualCollection.Contains(m_canvasText))
                {
                    m_visualCollection.Remove(m_canvasText);
                    m_RecordingTextRendered = false;
                }
            };
            this.Dispatcher.Invoke(act2);

        }

        /// <summary>
        /// ClearData deletes the PCM file and the stored zoom window, ClearAllGraphs removes the
        /// drawn graphs, and then the canvas message goes; the grid and zoom markers remain.
        /// </summary>
        public void ClearAllLines()
        {
            ClearData();
            ClearAllGraphs();


            if (m_canvasText != null)
            {
                if (m_visualCollection.Contains(m_canvasText))
                {
                    m_visualCollection.Remove(m_canvasText);
                    m_RecordingTextRendered = false;
                }
            }

            UpdateLayout();
        }

        /// <summary>
        /// Stores the values with X = 0, 1, 2..., picks the visible index range from the stored
        /// zoom window, registers key and color, and then either redraws every graph when the Y
        /// limits changed or draws only the new one. Empty or null input is ignored.
        /// </summary>
        public void AddLineGraphData(string key, List<double> lineGraphData, Color clr)
        {
            if (lineGraphData != null)
            {
                if (lineGraphData.Count > 0)
                {

                    List<double> yaxis = lineGraphData;
                    double x = 0;
                    List<KeyValuePair<double, double>> pointList = new List<KeyValuePair<double, double>>();
                    foreach (double _y in yaxis)
                    {
                        double y = (double)_y;
                        pointList.Add(new KeyValuePair<double, double>(x, y));
                        x += 1;
                    }
                    m_lineGraphXYaxisSamples.Add(pointList);
                    m_lineGraphSignalCount++;

                    int nearestStartIndex = 0;
                    int nearestEndIndex = 0;
                    // Both zero means no zoom is stored, or ClearData reset it; after Reset_X the
                    // window is also taken as the full width.
                    if (m_IsXReset || (m_XZoomStartPoint == 0 && m_XZoomEndPoint == 0))
                    {
                        m_XZoomStartPoint = 0;
                        m_XZoomEndPoint = ActualWidth;
                        m_IsXReset = false;
                    }

                    // While no graph has been drawn this scales graph 0's raw X across the width;
                    // otherwise it searches graph 0's drawn pixel positions.
                    GetNearestCurXSample(m_XZoomStartPoint, out nearestStartIndex);
                    GetNearestCurXSample(m_XZoomEndPoint, out nearestEndIndex);

                    // The range is shared, so all graphs are drawn over these indices.
                    m_curLineGraphXMinSample = nearestStartIndex;
                    m_curLineGraphXMaxSample = nearestEndIndex;

                    m_lineGraphXYaxisData.Add(new List<KeyValuePair<double, double>>());
                    // The new graph's index is the last position, the count minus one.
                    m_lineGraphPlotIndexMap.Add(key, m_lineGraphSignalCount - 1);
                    m_lineGraphColorIndexList.Add(clr);

                    // re-calculate amplitude limits:
                    bool redrawn = false;
                    // Limits are refit only when no PCM is loaded, so over a waveform the ±1.1
                    // scale is kept.
                    if (m_onlyLineGraphsPlotted)
                        redrawn = SetCurYaxisLimits(pointList);

                    // Changed limits make existing visuals stale, so all are redrawn; otherwise
                    // only the new graph needs drawing.
                    if (redrawn)
                        UpdateAllLineGraphs();
                    else
                        CalculateXYDataAndDrawLineGraph(m_lineGraphSignalCount - 1, clr);
                }
            }
        }
        /// <summary>
        /// Unlike the single-list overload this leaves the visible index range unchanged. Under
        /// logarithmic X each X is stored as log10, so 1000 becomes 3.0 and 0 becomes negative
        /// infinity, which CalcLineGraphXYaxis and GetXaxisData step over.
        /// </summary>
        public void AddLineGraphData(string key, List<double> xlineGraphData, List<double> ylineGraphData, Color clr)
        {
            if (xlineGraphData == null || ylineGraphData == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Invalid data to plot!");
                return;
            }
            // Lists of different lengths are logged and dropped whole rather than truncated.
            if (xlineGraphData.Count != ylineGraphData.Count)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Invalid data to plot. X and Y axis data do not match!");
                return;
            }
            if (ylineGraphData.Count > 0)
            {

                 List<KeyValuePair<double, double>> pointList = new List<KeyValuePair<double, double>>();
                 for (int i = 0; i < ylineGraphData.Count; i++)
                 {
                     // algorithm from mathworks: 
                     // http://www.mathworks.in/help/signal/ref/sptool_logarithmic.html
                     if (m_lineGraphType == LINE_GRAPH_TYPE.X_LOGARITHMIC_SCALED)
                     {
                         // The type is read at add time, so it has to be set, for example by
                         // SetXRange, before the data arrives.
                         pointList.Add(new KeyValuePair<double, double>(Math.Log10(xlineGraphData[i]), ylineGraphData[i]));
                     }
                     else
                         pointList.Add(new KeyValuePair<double, double>(xlineGraphData[i], ylineGraphData[i]));
                 }
                 m_lineGraphXYaxisSamples.Add(pointList);
                 m_lineGraphSignalCount++;
                 m_lineGraphXYaxisData.Add(new List<KeyValuePair<double, double>>());
                 m_lineGraphPlotIndexMap.Add(key, m_lineGraphSignalCount - 1);
                 m_lineGraphColorIndexList.Add(clr);

                 // re-calculate amplitude limits:
                 bool redrawn = false;
                 // As in the other overload, limits are refit only when no PCM is loaded.
                 if (m_onlyLineGraphsPlotted)
                     redrawn = SetCurYaxisLimits(pointList);

                 if (redrawn)
                     UpdateAllLineGraphs();
                 else
                     CalculateXYDataAndDrawLineGraph(m_lineGraphSignalCount - 1, clr);
            }
        }
        /// <summary>
        /// Setting the limits to 0/0 marks them unset, so UpdateAllLineGraphs refits them from all
        /// graphs; use after changing QFactor or the scale type. With PCM loaded the current limits
        /// are kept.
        /// </summary>
        public void RefreshLineGraphs()
        {
            /* force recalculate the Y axis */
            if (m_onlyLineGraphsPlotted)
            {
                m_curYMinAmp = 0;
                m_curYMaxAmp = 0;
            }

            UpdateAllLineGraphs();
        }

        /// <summary>
        /// Removes the graph's entry from each parallel list and its visual, then rebuilds the map
        /// so indices above the removed one move down: keys at 0, 1 and 2, after removing 1, become
        /// 0 and 1. An unknown key removes nothing and the map is rebuilt unchanged.
        /// </summary>
        public void RemoveLineGraphData(string keyToRemove)
        {
            // Remove from map first
            int indexToDel = -1;
            foreach (string key in m_lineGraphPlotIndexMap.Keys)
            {
                if (key == keyToRemove)
                {
                    indexToDel = m_lineGraphPlotIndexMap[key];
                    // The loop breaks right after Remove, so the modified dictionary's enumerator
                    // is not advanced again, which would throw.
                    m_lineGraphPlotIndexMap.Remove(key);
                    break;
                }
            }
            // All other indices greater than this should be decreased.
            // we need to repair map indices after we delete this one.

            // Remove from graph list
            if (indexToDel >= 0)
            {
                // All four lists and the visual list shrink together to stay index-aligned.
                m_lineGraphXYaxisSamples.RemoveAt(indexToDel);
                m_lineGraphSignalCount--;
                m_lineGraphXYaxisData.RemoveAt(indexToDel);
                m_lineGraphColorIndexList.RemoveAt(indexToDel);
                // Remove visuals now:
                DrawingVisual vis = m_lineGraphsVisual[indexToDel];
                m_visualCollection.Remove(vis);
                m_lineGraphsVisual.RemoveAt(indexToDel);

            }
            // Repair indexMap
            Dictionary<string, int> newIndexMap = new Dictionary<string, int>();
            int currIndexVal;
            foreach (string key in m_lineGraphPlotIndexMap.Keys)
            {
                currIndexVal = m_lineGraphPlotIndexMap[key];
                // This index is to be adjusted and it's greater than deleted index
                // Decrease the value by 1
                if (indexToDel >= 0 && indexToDel < currIndexVal)
                    currIndexVal--;

                // Building a new dictionary avoids changing values while enumerating the old one.
                newIndexMap.Add(key, currIndexVal);
            }
            m_lineGraphPlotIndexMap = newIndexMap;

            // re-calculate amplitude limits:
            if (m_onlyLineGraphsPlotted)
            {
                // reset the values and re-compute
                m_curYMaxAmp = 0;
                m_curYMinAmp = 0;

                UpdateAllLineGraphs();
            }

        }




        /// <summary>
        /// Returns seven labels keyed by pixel X at 0, W/6 through W, or null at zero width. PCM
        /// turns sample indices into seconds: range 0 to 96,000 at 48 kHz on a 600-pixel canvas
        /// gives x 300 → 48,000 → 1.0 s. Time mode turns frame indices into seconds; the linear and
        /// logarithmic types show graph 0's stored X at that index. The NONE type gives 0 for every
        /// label.
        /// </summary>
        public Dictionary<double, double> GetXaxisData()
        {
            if (ActualWidth > 0)
            {
                Dictionary<double, double> xmap = new Dictionary<double, double>();

                int number = 6;
                for (int i = 0; i <= number; ++i)
                {
                    double x = i * this.ActualWidth / number;
                    double strvalue = 0;
                    double calvalue = 0;
                    if (m_lineGraphType == LINE_GRAPH_TYPE.PCM)
                    {
                        // Index arithmetic is integer, so labels are truncated; a range of 1000
                        // gives 166 at the first division.
                        strvalue = m_curPcmXMinSample + i * (m_curPcmXMaxSample - m_curPcmXMinSample) / number;
                        calvalue = strvalue / m_samplingRate;
                    }
                    else if (m_lineGraphType == LINE_GRAPH_TYPE.X_LINE_TIME)
                    {
                        // The +1 counts the inclusive end: frames 0 to 499 give 250 at the middle
                        // division, which is 5.0 s.
                        strvalue = m_curLineGraphXMinSample + i * (m_curLineGraphXMaxSample - m_curLineGraphXMinSample + 1) / number;
                        calvalue = strvalue * FRAME_LENGTH_IN_MSEC / 1000;
                    }
                    else if (m_lineGraphType == LINE_GRAPH_TYPE.X_LINEAR_SCALED)
                    { /* Uses m_lineGraphXYaxisSamples */ /* This type is used for: FFT Plot, Sound In/Sound Out Plot - Level Meter */
                        // Reads graph 0 only, so the label shows the caller's X of that graph,
                        // such as a frequency.
                        strvalue = m_curLineGraphXMinSample + i * (m_curLineGraphXMaxSample - m_curLineGraphXMinSample) / number;
                        KeyValuePair<double, double> _pointPair = m_lineGraphXYaxisSamples[0][(int)strvalue];
                        calvalue = _pointPair.Key;
                    }
                    else if (m_lineGraphType == LINE_GRAPH_TYPE.X_LOGARITHMIC_SCALED)
                    { /* This Uses m_lineGraphXYaxisSamples */ /* this type is used for: FFT Plot with logorithmic scale on x axis */
                        strvalue = m_curLineGraphXMinSample + i * (m_curLineGraphXMaxSample - m_curLineGraphXMinSample) / number;
                        // The value is log10 of the caller's X; a negative-infinity label is
                        // skipped, so the map can hold fewer than seven entries.
                        calvalue = m_lineGraphXYaxisSamples[0][(int)strvalue].Key;
                        // this is special case where there is not much of a calculation involved. There is no log10 0
                        // Don't draw this mark.
                        if (double.IsInfinity(calvalue))
                            continue;
                    }

                    xmap.Add(x, calvalue);
                }
                return xmap;
            }

            else
                return null;

        }

        /// <summary>
        /// Finds the point nearest to pixel xVal. With no pixel data yet it scales graph 0's raw X
        /// keys across the width; otherwise it compares against graph 0's drawn pixel X values. An
        /// exact match stops the search, and empty input gives 0.
        /// </summary>
        void GetNearestCurXSample(double xVal, out int nearestIndex)
        {
            int index = 0;
            nearestIndex = -1;
            List<KeyValuePair<double, double>> aList = null;
            int presentSamples = 0;
            double xValue;
            // No pixel data yet means no graph has been drawn, the case met by the first
            // AddLineGraphData.
            if (m_lineGraphXYaxisData.Count == 0)
            {
                if (m_lineGraphXYaxisSamples.Count == 0)
                {
                    nearestIndex = 0;
                    return;
                }
                else
                {
                    aList = m_lineGraphXYaxisSamples[0];
                    presentSamples = m_lineGraphXYaxisSamples[0].Count;
                }
            }
            else
            {
                // Drawn pixel lists start at the current minimum index, which is added back at the
                // end.
                aList = m_lineGraphXYaxisData[0];
            }
            double minDiff = double.MaxValue;
            double diff = 0;

            foreach (KeyValuePair<double, double> pair in aList)
            {

                if (m_lineGraphXYaxisData.Count == 0)
                {
                    // this is normal scenario. Before Rendering we need all samples
                    KeyValuePair<double, double> start = m_lineGraphXYaxisSamples[0][0];
                    KeyValuePair<double, double> end = m_lineGraphXYaxisSamples[0][presentSamples - 1];
                    if (xVal == end.Key)
                    {
                        nearestIndex = (int)end.Key;
                        break;
                    }
                    xValue = (pair.Key - start.Key) * this.ActualWidth / (end.Key - start.Key);
                    diff = Math.Abs(xValue - xVal);
                }
                else
                {
                    // opposite suceanrio. After Rendering we can have only displayed samples
                    diff = Math.Abs(pair.Key - xVal);
                }

                // A zero distance cannot be beaten, so the search stops.
                if (diff == 0)
                {
                    nearestIndex = index;
                    break;
                }

                if (diff < minDiff)
                {
                    minDiff = diff;
                    nearestIndex = index;
                }




                index++;
            }
            if (nearestIndex == -1)
            {
                nearestIndex = 0;
                return;
            }

            // Turns the position in the searched list into a line-graph index by adding the
            // current minimum.
            nearestIndex = m_curLineGraphXMinSample + nearestIndex;
        }


        /// <summary>
        /// Compares xVal against graph 0's raw X keys, not pixels, and returns the nearest position
        /// relative to the visible minimum. Example: keys 0 to 99, minimum 10 and xVal 35.4 give
        /// 35, returned as 25. Returns 0 when nothing has been drawn or the nearest is index 0.
        /// </summary>
        public void GetNearestXSample(double xVal, out int nearestIndex)
        {
            int index = 0;
            nearestIndex = index;

            if (m_lineGraphXYaxisData.Count == 0)
                return;

            List<KeyValuePair<double, double>> aList = m_lineGraphXYaxisSamples[0];

            double minDiff = Double.MaxValue;
            foreach (KeyValuePair<double, double> pair in aList)
            {

                double diff = Math.Abs(pair.Key - xVal);
                if (diff == 0)
                {
                    nearestIndex = index;
                    break;
                }

                if (diff < minDiff)
                {
                    minDiff = diff;
                    nearestIndex = index;
                }

                index++;
            }
            if (nearestIndex == 0)
            {
                nearestIndex = 0;
                return;
            }

            // Subtracts the minimum so the result indexes the drawn pixel list.
            nearestIndex = nearestIndex - m_curLineGraphXMinSample;
        }

        /// <summary>
        /// Null when neither a PCM file nor any line graph is present; GetXaxisData also returns
        /// null at zero width.
        /// </summary>
        public Dictionary<double, double> GetGridAxis_X()
        {
            if (m_sampleListFileName != "")
            {
                return GetXaxisData();
            }

            if (m_lineGraphXYaxisSamples.Count == 0)
                return null;
            return GetXaxisData();
        }

        /// <summary>
        /// Shrinks the half-span to 80% around the midpoint, so −1.1 to 1.1 becomes −0.88 to 0.88,
        /// and redraws with m_zoomInProgress set so the limits are not refit.
        /// </summary>
        public bool zoomIn_Y()
        {
            double maxVal = m_curYMaxAmp;
            // 3 below slides the max and min to zoom in
            double minVal = m_curYMinAmp;
            double midVal = (maxVal + minVal) / 2;
            double maxDisp = Math.Abs(maxVal - midVal);
            maxVal = midVal + (maxDisp * 80 / 100);
            minVal = midVal - (maxDisp * 80 / 100);

            // Refuses when the magnitudes of the new limits add up to less than 0.1, returning
            // false with the limits unchanged; for example −0.05 to 0.05 stops here.
            if (Math.Abs(maxVal) + Math.Abs(minVal) < 0.1)
            {
                return false;
            }

            m_curYMaxAmp = maxVal;
            m_curYMinAmp = minVal;
            m_zoomInProgress = true;

            UpdateWholeLayout();
            m_zoomInProgress = false;
            return true;
        }



        /// <summary>
        /// Widens the half-span to 120% around the midpoint with no upper bound: −1 to 1 becomes
        /// −1.2 to 1.2.
        /// </summary>
        public bool zoomOut_Y()
        {
            double maxVal = m_curYMaxAmp;
            double minVal = m_curYMinAmp;
            double midVal = (maxVal + minVal) / 2;
            double maxDisp = Math.Abs(maxVal - midVal);
            maxVal = midVal + (maxDisp * 120 / 100);
            minVal = midVal - (maxDisp * 120 / 100);

            m_curYMaxAmp = maxVal;
            m_curYMinAmp = minVal;
            m_zoomInProgress = true;
            UpdateWholeLayout();
            m_zoomInProgress = false;
            return true;

        }

        /// <summary>
        /// Sets the limits directly; the zoom flag keeps UpdateAllLineGraphs from refitting them.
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
        /// With a real selection, the pixel range maps proportionally to PCM samples and to the
        /// nearest drawn line-graph indices, and the out parameters are set to 0. A click (start
        /// equal to end, or a negative value) zooms around the clicked point and returns the canvas
        /// middle as both new points. Either way the masks are resized and reduction is re-armed
        /// before the redraw.
        /// </summary>
        public void zoomIn_X(double startPoint, double endPoint, ref double newStartPoint, ref double newEndPoint)
        {
            m_XZoomStartPoint = startPoint;
            m_XZoomEndPoint = endPoint;

            // An empty selection or one pinned to the right edge shows a message box and leaves
            // the ranges unchanged.
            if (startPoint == 0 && endPoint == 0)
            {
                MessageBox.Show("Please enter valid range to zoom.", "Error!");
                return;
            }
            else if ((startPoint == ActualWidth && endPoint == ActualWidth))
            {
                MessageBox.Show("Please enter valid range to zoom.", "Error!");
                return;
            }
            // Example for a click: range 0 to 1000 at width 500, click at 400 → index 800, right
            // of the middle 500, so the minimum moves to 800 − 200 = 600 and 800 becomes the
            // centre of 600 to 1000.
            if (startPoint == endPoint || startPoint < 0 || endPoint < 0)
            {
                int pcmMiddleXCoord = m_curPcmXMinSample + (int)Math.Round(((m_curPcmXMaxSample - m_curPcmXMinSample) * (startPoint / this.ActualWidth)));
                int pcmMiddlePoint = m_curPcmXMinSample + (int)Math.Round(((m_curPcmXMaxSample - m_curPcmXMinSample) / 2.0));
                int lineGraphXCoord = m_curLineGraphXMinSample + (int)Math.Round((m_curLineGraphXMaxSample - m_curLineGraphXMinSample) * (startPoint / this.ActualWidth));
                int lineGraphMiddlePoint = m_curLineGraphXMinSample + (int)Math.Round(((m_curLineGraphXMaxSample - m_curLineGraphXMinSample) / 2.0));

                // With PCM loaded, PCM and line-graph ranges move together; otherwise only the
                // line-graph range changes.
                if (m_onlyLineGraphsPlotted == false)
                {
                    // Right of the middle, the minimum moves and the maximum stays; left of it,
                    // the maximum moves and the minimum stays.
                    if (pcmMiddleXCoord > pcmMiddlePoint)
                    {
                        m_curPcmXMinSample = pcmMiddleXCoord - (m_curPcmXMaxSample - pcmMiddleXCoord);
                        m_curLineGraphXMinSample = lineGraphXCoord - (m_curLineGraphXMaxSample - lineGraphXCoord);
                    }
                    else if (pcmMiddleXCoord < pcmMiddlePoint)
                    {
                        m_curPcmXMaxSample = pcmMiddleXCoord + (pcmMiddleXCoord - m_curPcmXMinSample);
                        m_curLineGraphXMaxSample = lineGraphXCoord + (lineGraphXCoord - m_curLineGraphXMinSample);
                    }
                    else
                    {
                        // Exactly at the middle, the range shrinks to 80% of the distance to the
                        // maximum on each side; for range 0 to 1000 that is 500 ± 400, giving 100
                        // to 900.
                        int samplesPerPixel = System.Math.Abs(m_curPcmXMaxSample - pcmMiddleXCoord);
                        m_curPcmXMinSample = pcmMiddleXCoord - (samplesPerPixel * 80) / 100;
                        m_curPcmXMaxSample = pcmMiddleXCoord + (samplesPerPixel * 80) / 100;

                        int samplesPerPixel1 = System.Math.Abs(m_curLineGraphXMaxSample - lineGraphXCoord);
                        m_curLineGraphXMinSample = lineGraphXCoord - (samplesPerPixel1 * 80) / 100;
                        m_curLineGraphXMaxSample = lineGraphXCoord + (samplesPerPixel1 * 80) / 100;
                    }
                }
                else
                {
                    if (lineGraphXCoord > lineGraphMiddlePoint)
                    {
                        m_curLineGraphXMinSample = lineGraphXCoord - (m_curLineGraphXMaxSample - lineGraphXCoord);

                    }
                    else if (lineGraphXCoord < lineGraphMiddlePoint)
                    {
                        m_curLineGraphXMaxSample = lineGraphXCoord + (lineGraphXCoord - m_curLineGraphXMinSample);
                    }
                    else
                    {
                        int samplesPerPixel1 = System.Math.Abs(m_curLineGraphXMaxSample - lineGraphXCoord);
                        m_curLineGraphXMinSample = lineGraphXCoord - (samplesPerPixel1 * 80) / 100;
                        m_curLineGraphXMaxSample = lineGraphXCoord + (samplesPerPixel1 * 80) / 100;
                    }

                }
                // Returns the canvas middle as both points, the clicked spot's new position.
                newStartPoint = this.ActualWidth / 2;
                newEndPoint = newStartPoint;
            }
            else
            {
                int currPcmXMin = m_curPcmXMinSample;
                int currPcmXMax = m_curPcmXMaxSample;
                // Example: range 0 to 1000, width 500, selection 100 to 300 → samples 200 to 600.
                m_curPcmXMinSample = currPcmXMin + (int)Math.Round((currPcmXMax - currPcmXMin) * (startPoint / this.ActualWidth));
                m_curPcmXMaxSample = currPcmXMin + (int)Math.Round((currPcmXMax - currPcmXMin) * (endPoint / this.ActualWidth));


                int nearestStartIndex = 0;
                int nearestEndIndex = 0;

                // Line-graph indices come from the nearest drawn points, so they match what was
                // visible at those pixels.
                GetNearestCurXSample(startPoint, out nearestStartIndex);
                GetNearestCurXSample(endPoint, out nearestEndIndex);

                m_curLineGraphXMinSample = nearestStartIndex;
                m_curLineGraphXMaxSample = nearestEndIndex;

                newStartPoint = 0;
                newEndPoint = 0;
            }

            // New masks match the new range width and start clear; with m_pointsReduced false the
            // next pass computes and reduces again.
            regionValidator = new BitArray(m_curPcmXMaxSample - m_curPcmXMinSample);
            m_pointsToPlot = new BitArray(m_curPcmXMaxSample - m_curPcmXMinSample);
            m_pointsReduced = false;
            m_zoomInProgress = true;
            UpdateWholeLayout();
            m_zoomInProgress = false;

        }

        /// <summary>
        /// Restores the original ranges and the mask saved by the first reduction, redraws, then
        /// marks the zoom window as full width so the next added graph uses the whole range.
        /// </summary>
        public void Reset_X()
        {
            m_curPcmXMinSample = m_orgPcmXMinSample;
            m_curPcmXMaxSample = m_orgPcmXMaxSample;
            m_curLineGraphXMinSample = m_orgLineGraphXMinSample;
            m_curLineGraphXMaxSample = m_orgLineGraphXMaxSample;
            // The mask is copied bit by bit so later zooms do not change the saved original; since
            // m_pointsReduced is already set, the full view is redrawn from this mask without a
            // new reduction.
            if (m_orgPointsToPlot != null)
            {
                m_pointsToPlot = new BitArray(m_orgPointsToPlot.Length);
                for (int i = 0; i < m_orgPointsToPlot.Length; i++)
                {
                    m_pointsToPlot[i] = m_orgPointsToPlot[i];
                }
            }

            m_zoomInProgress = true;
            UpdateWholeLayout();
            m_zoomInProgress = false;
            // Change for Zoom out fix
            m_IsXReset = true;
            // After the redraw the stored window covers the whole width.
            m_XZoomStartPoint = 0;
            m_XZoomEndPoint = ActualWidth;

        }

        /// <summary>
        /// Returns seven labels from the top (maximum) to the bottom (minimum), or null at zero
        /// height. Example: height 300 and limits −1.1 to 1.1 give 1.1 at y 0, about 0.733 at y 50,
        /// 0 at y 150 and −1.1 at y 300.
        /// </summary>
        Dictionary<double, double> GetYaxisData()
        {
            if (ActualHeight > 0)
            {
                Dictionary<double, double> ymap = new Dictionary<double, double>();
                int number = 6;
                for (int i = 0; i <= number; ++i)
                {
                    double y = i * this.ActualHeight / number;
                    // Inverse of the pixel mapping used when drawing, so labels match plotted
                    // heights.
                    double val = m_curYMaxAmp - (m_curYMaxAmp - m_curYMinAmp) * y / this.ActualHeight;
                    ymap.Add(y, val);
                }
                return ymap;
            }
            else
                return null;

        }
        /// <summary>
        /// Same null rules as GetGridAxis_X; GetYaxisData also returns null at zero height.
        /// </summary>
        public Dictionary<double, double> GetGridAxis_Y()
        {
            // for sample list
            if (m_sampleListFileName != "")
            {
                return GetYaxisData();
            }

            // For line graph
            if (m_lineGraphXYaxisSamples.Count == 0)
                return null;
            return GetYaxisData();


        }
        /// <summary>
        /// Draws a 2-pixel black line at pixel p over the current height, above what is already
        /// drawn, and tracks it for RemoveAllZoomLines; it is not redrawn on resize.
        /// </summary>
        public void DrawVerticalLine(double p)
        {
            DrawingVisual v = new DrawingVisual();
            using (DrawingContext dx = v.RenderOpen())
            {
                Brush lCrl = new SolidColorBrush(Colors.Black);
                dx.DrawLine(new Pen(lCrl, 2), new Point(p, 0), new Point(p, this.ActualHeight));

                m_visualCollection.Add(v);

                m_verticalLines.Add(v);
            }

        }
        /// <summary>
        /// Removes the tracked lines and the single selection rectangle; overlays from
        /// DrawVerticalRectangle2 are left for RemoveVerticalRectangles.
        /// </summary>
        public void RemoveAllZoomLines()
        {
            foreach (Visual vline in m_verticalLines)
            {
                if (m_visualCollection.Contains(vline))
                    m_visualCollection.Remove(vline);
            }
            if (m_visualCollection.Contains(m_rectVisual))
            {
                m_visualCollection.Remove(m_rectVisual);
                m_rectVisual = null;
            }
            m_verticalLines.Clear();
        }
        /// <summary>
        /// The Contains checks make repeated calls harmless.
        /// </summary>
        public void RemoveVerticalRectangles()
        {
            foreach (Visual vline in m_verticalRectanges)
            {
                if (m_visualCollection.Contains(vline))
                    m_visualCollection.Remove(vline);
            }
        }
        /// <summary>
        /// Adds a 40%-opacity band in the given color from startX to endX over the full height;
        /// several bands can coexist, and Rect accepts the two X values in either order.
        /// </summary>
        public void DrawVerticalRectangle2(double startX, double endX, Color clr)
        {
            DrawingVisual v = new DrawingVisual();
            using (DrawingContext dx = v.RenderOpen())
            {
                double opac = 0.4;
                Brush lCrl = new SolidColorBrush(clr);
                lCrl.Opacity = opac;
                Rect r = new Rect(new Point(startX, 0), new Point(endX, this.ActualHeight));
                dx.DrawRectangle(lCrl, null, r);

                m_visualCollection.Add(v);

                m_verticalRectanges.Add(v);
            }
        }
        /// <summary>
        /// Draws a 20%-opacity black selection band; only one exists at a time.
        /// </summary>
        public void DrawVerticalRectangle(double startX, double endX)
        {

            DrawingVisual v = new DrawingVisual();
            using (DrawingContext dx = v.RenderOpen())
            {
                double opac = 0.2;
                Brush lCrl = new SolidColorBrush(Colors.Black);
                lCrl.Opacity = opac;
                Rect r = new Rect(new Point(startX, 0), new Point(endX, this.ActualHeight));
                dx.DrawRectangle(lCrl, null, r);
                // The previous rectangle is removed before the new one is added, so dragging a
                // selection does not leave copies behind.
                if (m_visualCollection.Contains(m_rectVisual))
                    m_visualCollection.Remove(m_rectVisual);
                m_visualCollection.Add(v);
                m_rectVisual = v;
            }
        }

        /// <summary>
        /// Clears all data and graphs, which also deletes the PCM file through ClearData, and shows
        /// the message centered on the canvas.
        /// </summary>
        public void SetCanvasText(string strVal)
        {
            BeginInit();
            ClearData();
            ClearAllGraphs();
            if (m_visualCollection.Contains(m_canvasText))
            {
                m_visualCollection.Remove(m_canvasText);
                m_RecordingTextRendered = false;
            }
            DrawingVisual v = GetTextVisual(strVal);
            // After the removal above this check is false, so the new message is added every time.
            if (!m_visualCollection.Contains(m_canvasText))
            {
                m_visualCollection.Add(v);
                m_canvasText = v;
                m_RecordingTextRendered = true;
            }
            EndInit();

            UpdateLayout();
        }

        /// <summary>
        /// Removes the message if present and leaves graphs untouched.
        /// </summary>
        public void ClearCanvasText()
        {
            if (m_canvasText != null)
            {
                if (m_visualCollection.Contains(m_canvasText))
                {
                    m_visualCollection.Remove(m_canvasText);
                    m_RecordingTextRendered = false;
                }
            }

        }
        /// <summary>
        /// Add and remove are lock-free: each reads the current delegate, builds the combined or
        /// reduced one and swaps it in only if the field is unchanged, retrying otherwise, so
        /// concurrent subscriptions are not lost.
        /// </summary>
        public event OnSizeChangedDelegate OnSizeChanged
        {
            add
            {
                OnSizeChangedDelegate tmpAdd = m_sizeChangedHandlers;
                OnSizeChangedDelegate tmpOrg;
                do
                {
                    tmpOrg = tmpAdd;
                    OnSizeChangedDelegate tmpAdd2 = tmpOrg + value;
                    tmpAdd = System.Threading.Interlocked.CompareExchange(ref m_sizeChangedHandlers, tmpAdd2, tmpOrg);
                }
                while (tmpAdd != tmpOrg);
            }
            remove
            {
                OnSizeChangedDelegate tmpRem = m_sizeChangedHandlers;
                OnSizeChangedDelegate tmpOrg;
                do
                {
                    tmpOrg = tmpRem;
                    OnSizeChangedDelegate tmpRem2 = tmpOrg - value;
                    tmpRem = System.Threading.Interlocked.CompareExchange(ref m_sizeChangedHandlers, tmpRem2, tmpOrg);
                }
                while (tmpRem != tmpOrg);
            }
        }
        /// <summary>
        /// Null while there are no subscribers, which the SizeChanged handler checks before
        /// invoking.
        /// </summary>
        OnSizeChangedDelegate m_sizeChangedHandlers;
    }
}
