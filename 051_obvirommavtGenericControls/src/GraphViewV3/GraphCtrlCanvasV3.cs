/*
 * Draws PCM waveforms and line graphs as WPF DrawingVisual children of a canvas, together with
 * dashed grid lines, shaded bands, marker lines and text overlays. PCM graphs are read from 16-bit
 * sample files and reduced to min/max point pairs before drawing. Line graphs are kept in parallel
 * per-series lists (samples, X type, pixel data, color, Q factor, visual), and a key-to-index map
 * points into them. The visible window is held as current sample ranges for PCM and line data plus
 * current Y limits. Zoom, pan, reset and resize change these values and then call
 * UpdateWholeLayout, which redraws the grid, each registered PCM graph and each line graph. Tick
 * and grid positions come from GraphLabelAlgorithms.extended, and the X axis is read as seconds,
 * 20 ms frames, linear values or log10 values depending on the current graph type.
 */
namespace obviro.mm.avt.GenericControls.GraphViewV3
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using System.Linq;
    using obviro.mm.avt.GenericControls.GraphView;
    using UtilityLib;
    using obviro.mm.avt.UtilityLib.Parsers;
    using obviro.mm.avt.GenericControls.GraphViewV2;

    /// <summary>
    /// Keeps its drawn children in m_visualCollection and exposes them through the GetVisualChild
    /// and VisualChildrenCount overrides below, so WPF renders them in collection order: a visual
    /// added later is painted over the ones before it. Hiding or showing a graph means removing it
    /// from, or re-adding it to, that collection.
    /// </summary>
    internal sealed class GraphCtrlCanvasV3 : Canvas
    {
        #region ENUMS

        /// <summary>
        /// Each line-graph sample in X_LINE_TIME mode is one frame of this length, so sample index
        /// 50 is read as 50 * 20 / 1000 = 1.0 second on the X axis and in the cursor text.
        /// </summary>
        private const int FRAME_LENGTH_IN_MSEC = 20;

        private const string _TAG = "GraphCtrlCanvas";

        public enum AXIS
        {
            X_AXIS,
            Y_AXIS
        };
        #endregion ENUMS

        #region CONSTATNTS
        /// <summary>
        /// PCM samples are divided by Int16.MaxValue, which puts them at about -1.00003 to 1.0;
        /// these limits leave a 0.1 margin above and below. They are the Y limits whenever a PCM
        /// graph is first set and whenever graphs are cleared in PCM mode.
        /// </summary>
        private const double YMIN = -1.1;
        private const double YMAX = 1.1;

        /// <summary>
        /// The canvas's own child list, created with this canvas as parent; every visual drawn here
        /// is added to it and removed from it to show or hide it.
        /// </summary>
        private VisualCollection m_visualCollection;
        /// <summary>
        /// Raw (X, Y) samples per line-graph series, indexed by series number. X is the sample
        /// index for the Y-only overload and the caller's X value for the other overload;
        /// ConvertXAxis can rewrite X to log10 or back.
        /// </summary>
        private List<List<KeyValuePair<double, double>>> m_lineGraphXYaxisSamples;
        /// <summary>
        /// Records, per series, which X form the stored samples are in, so ConvertXAxis converts a
        /// series only when the current graph type differs.
        /// </summary>
        private List<LINE_GRAPH_TYPE> m_LineGraphTypePerXYAxisSamples;
        /// <summary>
        /// Set while UpdateWholeLayout or AddPcmData is drawing; UpdateWholeLayout returns at once
        /// while it is set, so only one full redraw runs at a time.
        /// </summary>
        private bool _isLayoutUpdateInProgress;
        /// <summary>
        /// Sample count of the first PCM file added after a reset; AddPcmData only reads and draws
        /// a file while this is above zero.
        /// </summary>
        private int commmonPcmSampleCount;
        /// <summary>
        /// Number of min/max buckets produced by the most recent SaveScaledPointsInTempFile call;
        /// DrawSignal draws nothing while it is zero.
        /// </summary>
        private int pcmDataPointsCount;
        /// <summary>
        /// Sampling rate taken from the first PCM graph or from SetSamplingRate; PCM sample
        /// positions are divided by it to give seconds.
        /// </summary>
        private uint _rtmSamplingRate;

        /// <summary>
        /// One visual reused for all grid lines; created on the first DrawGridLines call and
        /// redrawn in place afterwards.
        /// </summary>
        private DrawingVisual m_gridLinesVisual;

        private DrawingVisual m_canvasText;
        private DrawingVisual m_graphText;

        /// <summary>
        /// Visual for each line-graph series, at the same index as the series; a slot holds null
        /// while its graph is hidden.
        /// </summary>
        List<DrawingVisual> m_lineGraphsVisual;
        /// <summary>
        /// Registered PCM graphs by key; UpdateWholeLayout redraws each entry, and ClearData and
        /// the finalizer delete the files they name.
        /// </summary>
        private readonly Dictionary<string, PcmGraphInfo> _pcmGraphFileMapper = new Dictionary<string, PcmGraphInfo>();
        /// <summary>
        /// Visuals of the PCM graphs currently drawn; the set stops a visual from being added to
        /// the collection twice, and UpdateWholeLayout removes them all before redrawing.
        /// </summary>
        private readonly HashSet<DrawingVisual> _pcmGraphsVisuals = new HashSet<DrawingVisual>();
        /// <summary>
        /// Keys hidden through HidePcmGraphData; UpdateHiddenPcmGraphs consults it so a graph
        /// redrawn during a layout update stays hidden.
        /// </summary>
        private readonly HashSet<string> _hiddenPcmGraphsKeys = new HashSet<string>();
        /// <summary>
        /// While true, the next AddPcmData call takes its sampling rate, sample count and ranges
        /// from that file; ClearData and SetPcmData set it back to true.
        /// </summary>
        private bool _setPcmForFirstTime = true;

        /// <summary>
        /// Maps a caller's key to the series index used by all the parallel line-graph lists;
        /// RemoveLineGraphData shifts the indices above a removed entry down by one.
        /// </summary>
        Dictionary<string, int> m_lineGraphPlotIndexMap;

        LINE_GRAPH_TYPE m_lineGraphType;

        int m_lineGraphSignalCount;

        /// <summary>
        /// Pixel coordinates per series, filled by CalcLineGraphXYaxis from the raw samples and the
        /// current window, and read by DrawLineGraph.
        /// </summary>
        List<List<KeyValuePair<double, double>>> m_lineGraphXYaxisData;

        /// <summary>
        /// Drawing color per series, at the same index as the samples.
        /// </summary>
        List<Color> m_lineGraphColorIndexList;

        /// <summary>
        /// Marker lines added by DrawVerticalLine; RemoveAllZoomLines takes them off the canvas.
        /// </summary>
        List<Visual> m_verticalLines;

        /// <summary>
        /// Colored bands from DrawVerticalRectangle2 with their start and end pixel positions;
        /// RemoveVerticalRectangles clears them.
        /// </summary>
        Dictionary<Visual, KeyValuePair<double, double>> m_VerticalRectangles;

        /// <summary>
        /// The single non-preview band from DrawVerticalRectangle; drawing another replaces it.
        /// </summary>
        Visual m_rectVisual;

        /// <summary>
        /// True while the centered text from SetCanvasText is on the canvas; DrawSignal removes
        /// that text once a PCM graph has been drawn.
        /// </summary>
        bool m_RecordingTextRendered = false;

        /// <summary>
        /// PCM sample window: the org pair is the full range set when data is loaded, the cur pair
        /// is the visible part that zoom and pan move.
        /// </summary>
        int m_orgPcmXMinSample, m_orgPcmXMaxSample;
        int m_curPcmXMinSample, m_curPcmXMaxSample;

        /// <summary>
        /// Line-graph window in sample indices, with the same org/cur split as the PCM window.
        /// </summary>
        int m_orgLineGraphXMinSample, m_orgLineGraphXMaxSample;
        int m_curLineGraphXMinSample, m_curLineGraphXMaxSample;

        /// <summary>
        /// Visible Y limits shared by PCM and line graphs. A 0..0 pair tells SetCurYaxisLimits that
        /// no limits have been fitted yet.
        /// </summary>
        double m_curYMinAmp, m_curYMaxAmp;
        /// <summary>
        /// Starts true and becomes false once a PCM graph is added; while true, Y limits are fitted
        /// to line-graph data and the zoom button zooms only the line-graph window.
        /// </summary>
        private bool m_onlyLineGraphsPlotted = true;

        /// <summary>
        /// Gate for DrawPcmSignal; CalculateXYDataAndDrawPcmSignal clears it just before each draw.
        /// </summary>
        bool m_drawPerformed = false;
        /// <summary>
        /// Set around UpdateWholeLayout by zoom and reset calls so UpdateAllLineGraphs keeps the
        /// chosen Y limits instead of refitting them to the data.
        /// </summary>
        bool m_zoomInProgress = false;

        PLOT_SCALE_TYPE m_YLineGraphPlotScaleType;
        PLOT_SCALE_TYPE m_XLineGraphPlotScaleType;

        /// <summary>
        /// Optional fixed-point Q format per series; when a value is present,
        /// ConvertToLineGraphPlotType scales Y by 2^-Q.
        /// </summary>
        List<uint?> m_qFactors;

        private bool m_ShouldConvertXAxis = false;
        /// <summary>
        /// Static, so these bounds are shared by every instance: a canvas in X_LINE_TIME mode with
        /// IsGraphUsedByRtmSpecView set uses the seconds range last computed by whichever instance
        /// drew a PCM axis.
        /// </summary>
        private static double _xAxisMaxForPcm;
        private static double _xAxisMinForPcm;
        /// <summary>
        /// Visuals of hidden line graphs keyed by series index, kept so SHOW can put back the same
        /// visual.
        /// </summary>
        private Dictionary<int, DrawingVisual> m_HiddenLineGraphVisuals;
        /// <summary>
        /// Size changes pass their full redraw to this executer, built with 200, instead of running
        /// it inside the event handler.
        /// </summary>
        private obviro.mm.avt.UtilityLib.DelayedUiActionExecuter _delayedExecuter = new DelayedUiActionExecuter(200);

        #endregion CONSTATNTS

        #region PROPERTIES

        /// <summary>
        /// When true, grid lines are not drawn by AddPcmData, AddLineGraphData, SetSamplingRate,
        /// UpdateWholeLayout or UpdateAllLineGraphs.
        /// </summary>
        public bool IsPreview { get; set; }

        public int CurPcmXMinSample
        {
            get { return m_curPcmXMinSample; }
        }

        public int CurPcmXMaxSample
        {
            get { return m_curPcmXMaxSample; }
        }

        /// <summary>
        /// Returns the int sample index widened to double.
        /// </summary>
        public double CurLineGraphXMinSample
        {
            get { return m_curLineGraphXMinSample; }
        }

        public double CurLineGraphXMaxSample
        {
            get { return m_curLineGraphXMaxSample; }
        }

        public double CurYMinAmp
        {
            get { return m_curYMinAmp; }
        }

        public double CurYMaxAmp
        {
            get { return m_curYMaxAmp; }
        }

        public PLOT_SCALE_TYPE YLineGraphPlotScaleType
        {
            get { return m_YLineGraphPlotScaleType; }
            set { m_YLineGraphPlotScaleType = value; }
        }

        public PLOT_SCALE_TYPE XLineGraphPlotScaleType
        {
            get { return m_XLineGraphPlotScaleType; }
            set { m_XLineGraphPlotScaleType = value; }
        }

        public List<uint?> QFactors
        {
            get { return m_qFactors; }
            private set { m_qFactors = value; }
        }

        /// <summary>
        /// Stores true only when the current line-graph window spans more than one index; setting
        /// true with equal min and max stores false.
        /// </summary>
        public bool ShouldConvertXAxis
        {
            get
            {
                return m_ShouldConvertXAxis;
            }
            set
            {
                m_ShouldConvertXAxis = value && (m_curLineGraphXMinSample != m_curLineGraphXMaxSample);
            }
        }
        public LINE_GRAPH_TYPE LineGraphType
        {
            get { return m_lineGraphType; }
            set { m_lineGraphType = value; }
        }

        /// <summary>
        /// When true, the X_LINE_TIME axis uses the seconds range last computed for a PCM axis (the
        /// static bounds above) instead of its own frame range.
        /// </summary>
        public bool IsGraphUsedByRtmSpecView
        {
            get;
            set;
        }
        #endregion PROPERTIES

        #region Public Helper Methods

        /// <summary>
        /// Get/Set the first point for zooming.
        /// the first point where the mouse was clicked and then dragging
        /// should start.
        /// </summary>
        private double m_XZoomStartPoint;

        /// <summary>
        /// Get/Set the stop point for zooming. i.e. the point at which
        /// the mouse button was released.
        /// </summary>
        private double m_XZoomEndPoint;

        /// <summary>
        /// Set by Reset_X; makes the next Y-only AddLineGraphData take the full width as its X
        /// window, after which it is cleared.
        /// </summary>
        private bool m_IsXReset = false;

        /// <summary>
        /// Keeps a count of digits reserved for fractions in X axis.
        /// </summary>
        private uint m_XNumberOfFractionalDigits;

        /// <summary>
        /// Keeps a count of digits reserved for fractions in Y axis.
        /// </summary>
        private uint m_YNumberOfFractionalDigits;

        /// <summary>
        /// Raised from the SizeChanged handler right away, while the matching redraw goes through
        /// the delayed executer.
        /// </summary>
        public event OnSizeChangedDelegate OnSizeChanged;

        /// <summary>
        /// Checks whether two floating numbers are equal and provides a logging facility.
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="logError"></param>
        private bool AreMinMaxEqual(double min, double max, bool logError = false)
        {
            // Logs only when asked; every call in this class uses the default, so nothing is
            // logged here.
            if (logError)
            {
                Diagnostics.Logging.Logger.Instance.Log(Diagnostics.Logging.LogMsgTypes.Warning, _TAG, "Min and Max values cannot be equal");
            }

            // Exact floating-point comparison; the tick and grid code uses it to stop before a
            // zero-width range would divide by zero.
            return min == max;
        }

        /// <summary>
        /// Gives a normalized value by dividing the numerator (i.e. x - min)
        /// by the denominator (ie max - min). Range is 0 to 1.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        private double NormalizedNumber(double x, double min, double max)
        {
            // Example: x = 5 with min 0 and max 10 gives 0.5. Equal min and max give a double
            // division by zero (Infinity or NaN), so the caller checks AreMinMaxEqual first.
            return (x - min) / (max - min);
        }

        /// <summary>
        /// Finds a value from the target scale, which corresponds to a particular
        /// value on the source scale.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="minFrom"></param>
        /// <param name="maxFrom"></param>
        /// <param name="minTo"></param>
        /// <param name="maxTo"></param>
        /// <returns></returns>
        public static double linmap(double value, double minFrom, double maxFrom, double minTo, double maxTo)
        {
            // Straight-line map from one range to another. Example: value 250 from 0..500 onto
            // 0..2 gives 0 + (250 / 500) * 2 = 1.0. It does not clamp, so values outside the
            // source range map outside the target range.
            double sourceRange = maxFrom - minFrom;
            double targetRange = maxTo - minTo;

            return minTo + ((value - minFrom) / sourceRange) * targetRange;
        }

        /// <summary>
        /// Turns a mouse position into axis values: X is mapped from 0..ActualWidth onto the
        /// visible X range in the units of the current graph type, and Y from 0..ActualHeight onto
        /// the Y limits.
        /// </summary>
        public String GetCursorInfo(Point mousePosition, String xUnits, String yUnits)
        {
            // The format "0.####" prints at most four fractional digits and drops trailing zeros,
            // so 1.25 prints as "1.25" and 2.0 as "2".
            int fractionalDigits = 4;
            String arg = new String('#', (fractionalDigits > 0 ? fractionalDigits : 0));
            String formatterString = "0." + arg;

            double startPixelValue = 0;
            double endPixelValue = 0;

            double yMinPixel = 0;
            double yMaxPixel = 0;

            double cursorVal_X = 0;
            double cursorVal_Y = 0;

            String x_cur, y_cur;

            yMinPixel = this.m_curYMinAmp;
            yMaxPixel = this.m_curYMaxAmp;

            // Types without a case here leave the X value at 0.
            switch (m_lineGraphType)
            {
                case LINE_GRAPH_TYPE.PCM:
                    // Example: a window of samples 0..96000 at 48000 Hz spans 0..2 s, so a mouse X
                    // of 250 on a 500-pixel canvas reads 1.0.
                    startPixelValue = m_curPcmXMinSample / (double)_rtmSamplingRate;
                    endPixelValue = m_curPcmXMaxSample / (double)_rtmSamplingRate;

                    cursorVal_X = linmap(mousePosition.X, 0, this.ActualWidth, startPixelValue, endPixelValue);
                    break;

                case LINE_GRAPH_TYPE.X_LINE_TIME:
                    startPixelValue = (m_curLineGraphXMinSample * FRAME_LENGTH_IN_MSEC) / 1000.0;
                    endPixelValue = (m_curLineGraphXMaxSample * FRAME_LENGTH_IN_MSEC) / 1000.0;

                    cursorVal_X = linmap(mousePosition.X, 0, this.ActualWidth, startPixelValue, endPixelValue);
                    break;

                case LINE_GRAPH_TYPE.X_LINEAR_SCALED:
                    // The X bounds are the stored X values of the first series at the current min
                    // and max indices.
                    if (m_lineGraphXYaxisSamples.Count > 0)
                    {
                        startPixelValue = m_lineGraphXYaxisSamples[0][m_curLineGraphXMinSample].Key;
                        endPixelValue = m_lineGraphXYaxisSamples[0][m_curLineGraphXMaxSample].Key;

                        cursorVal_X = linmap(mousePosition.X, 0, this.ActualWidth, startPixelValue, endPixelValue);
                    }
                    break;

                case LINE_GRAPH_TYPE.X_LOGARITHMIC_SCALED:
                    if (m_lineGraphXYaxisSamples.Count > 0)
                    {
                        startPixelValue = m_lineGraphXYaxisSamples[0][m_curLineGraphXMinSample].Key;
                        endPixelValue = m_lineGraphXYaxisSamples[0][m_curLineGraphXMaxSample].Key;

                        // Stored X values are log10 here, so the mouse position is interpolated in
                        // log space and raised to a power of ten. Example: bounds 1..3 (10 to
                        // 1000) on 400 pixels, mouse at 200 gives 10^2 = 100.
                        cursorVal_X = Math.Pow(10, linmap(mousePosition.X, 0, this.ActualWidth, startPixelValue, endPixelValue));
                    }

                    break;

            }

            // Screen Y grows downward, so the top edge maps to the maximum and the bottom edge to
            // the minimum: on a 200-pixel canvas with limits -1..1, Y = 50 reads 0.5.
            cursorVal_Y = linmap(mousePosition.Y, 0, this.ActualHeight, yMaxPixel, yMinPixel);

            /// Round and Trim the X and Y values to the Desired number of decimals. Typically 4
            x_cur = (Math.Round(cursorVal_X, fractionalDigits, MidpointRounding.AwayFromZero)).ToString(formatterString);
            y_cur = (Math.Round(cursorVal_Y, fractionalDigits, MidpointRounding.AwayFromZero)).ToString(formatterString);

            return "Cursor: " + x_cur + " " + xUnits + ", " + y_cur + " " + yUnits;
        }

        /// <summary>
        /// Calculate how many digits have to be used for showing the fractional
        /// part of the number.
        /// </summary>
        /// <param name="axis"></param>
        private void ExtendedCalculateTickPlacement(out Dictionary<double, double> axisData, AXIS axis)
        {
            double glMin = 0;
            double glMax = 0;
            double tickSpacing = 0;

            double xMinSample = 0;
            double xMaxSample = 0;
            double yMinAmp = 0;
            double yMaxAmp = 0;

            // A fresh dictionary is always returned through the out parameter; it maps a pixel
            // position to the value shown there and stays empty when the chosen range has zero
            // width.
            axisData = new Dictionary<double, double>();

            GraphLabelAlgorithms glAlgorithm = new GraphLabelAlgorithms();
            GraphLabelAlgorithms.GraphLabelScheme glScheme = new GraphLabelAlgorithms.GraphLabelScheme();

            // Finds the visible range for the requested axis in the current units, asks
            // GraphLabelAlgorithms for a label scheme, then walks the labels and turns each into a
            // pixel position.
            switch (axis)
            {
                case AXIS.X_AXIS:
                    switch (m_lineGraphType)
                    {
                        case LINE_GRAPH_TYPE.PCM:

                            // Sample positions become seconds. The result is also stored in the
                            // shared static bounds that X_LINE_TIME canvases in spectrum-view mode
                            // read.
                            xMinSample = m_curPcmXMinSample / (double)_rtmSamplingRate;
                            xMaxSample = m_curPcmXMaxSample / (double)_rtmSamplingRate;

                            _xAxisMaxForPcm = xMaxSample;
                            _xAxisMinForPcm = xMinSample;

                            break;

                        case LINE_GRAPH_TYPE.X_LINE_TIME:
                            // Frame indices become seconds through FRAME_LENGTH_IN_MSEC unless the
                            // canvas borrows the PCM range.
                            if (IsGraphUsedByRtmSpecView)
                            {
                                xMinSample = _xAxisMinForPcm;
                                xMaxSample = _xAxisMaxForPcm;
                            }
                            else
                            {
                                xMinSample = (m_curLineGraphXMinSample * FRAME_LENGTH_IN_MSEC) / 1000.0;
                                xMaxSample = (m_curLineGraphXMaxSample * FRAME_LENGTH_IN_MSEC) / 1000.0;
                            }
                            break;

                        case LINE_GRAPH_TYPE.X_LINEAR_SCALED:
                        case LINE_GRAPH_TYPE.X_LOGARITHMIC_SCALED:
                            KeyValuePair<double, double> pCurVal, val;
                            pCurVal = m_lineGraphXYaxisSamples[0][m_curLineGraphXMinSample];
                            // For both scaled types the range comes from the first series, so at
                            // least one series must exist when this runs.
                            xMinSample = pCurVal.Key; //m_xAxisMin will be '10^-6' to enable LOGARITHMIC SCALE
                            val = m_lineGraphXYaxisSamples[0][m_curLineGraphXMaxSample];
                            xMaxSample = val.Key;     //m_xAxisMax will be value of highest non-zero frequency
                            break;

                    }

                    // Leaves axisData empty and X_NumberOfFractionalDigits unchanged.
                    if (AreMinMaxEqual(xMinSample, xMaxSample))
                        return;

                    // Three candidate sets of nice step values are each passed to the extended
                    // algorithm with 8 labels wanted, and the scheme with the smallest label step
                    // is kept, which gives the densest labeling of the three.
                    List<List<double>> niceValues = new List<List<double>>();
                    niceValues.Add(new List<double>() { 1, 2, 5, 10 });
                    niceValues.Add(new List<double>() { 5, 1, 2 });
                    niceValues.Add(new List<double>() { 2, 1.5, 1 });

                    var selectedGlScheme = new GraphLabelAlgorithms.GraphLabelScheme();
                    var minDifference = double.MaxValue;
                    foreach (var niceValue in niceValues)
                    {
                        glScheme = glAlgorithm.extended(xMinSample, xMaxSample, 8, true,
                                                        niceValue,
                                                        new List<double>() { 0.50, .09, .50, .50 },
                                                        GraphLabelAlgorithms.NUMBER_FORMAT.DECIMAL);

                        // A scheme replaces the current choice only when its step is strictly
                        // smaller, so on a tie the earlier set wins.
                        if (glScheme.labelStep < minDifference)
                        {
                            minDifference = glScheme.labelStep;
                            selectedGlScheme = glScheme;
                        }


                    }

                    glScheme = selectedGlScheme;

                    // Digits after the decimal point needed to show the step. Example: step 0.05
                    // gives log10 = -1.30, floor -2, negated 2; step 5 or 20 gives 0 or less,
                    // clamped to 0.
                    X_NumberOfFractionalDigits = (uint)Math.Max(-Math.Floor(Math.Log10(glScheme.labelStep)), 0);

                    break;

                case AXIS.Y_AXIS:
                    yMinAmp = m_curYMinAmp;
                    yMaxAmp = m_curYMaxAmp;

                    if (AreMinMaxEqual(yMinAmp, yMaxAmp))
                        return;

                    // Asks for 8, 6, 4 and then 2 labels in turn and stops at the first scheme
                    // whose label range is more than one step wide.
                    int div = 8;
                    do
                    {
                        glScheme = glAlgorithm.extended(yMinAmp, yMaxAmp, div, true,
                            new List<double>() { 1, 2, 5, 10, 1.5 });

                        // A ratio of exactly 1 means just two labels, the minimum and the maximum;
                        // the loop goes on to another label count in that case.
                        if (((glScheme.labelMax - glScheme.labelMin) / glScheme.labelStep) > 1)
                        {
                            break;
                        }

                        div = div - 2;

                        if (div == 2)
                        {
                            glScheme = glAlgorithm.extended(yMinAmp, yMaxAmp, 8, true,
                            new List<double>() { 1, 2, 5, 10, 1.5 });
                        }
                    } while (div != 0); 

                    // Same digit count as for X, from the Y label step.
                    Y_NumberOfFractionalDigits = (uint)Math.Max(-Math.Floor(Math.Log10(glScheme.labelStep)), 0);

                    break;
            }

            glMin = glScheme.labelMin;
            glMax = glScheme.labelMax;
            tickSpacing = glScheme.labelStep;

            // The half-step slack lets floating-point error in the repeated additions still reach
            // glMax, so the last label is included.
            for (double i = glMin; i < glMax + 0.5 * tickSpacing; i += tickSpacing)
            {
                double pixel_x = 0, pixel_y = 0; double curVal = 0;
                switch (axis)
                {
                    case AXIS.X_AXIS:
                        // Position of the label across the canvas width; for PCM, X_LINEAR_SCALED
                        // and X_LINE_TIME this pixel is used as is.
                        pixel_x = linmap(i, xMinSample, xMaxSample, 0, this.ActualWidth);

                        switch (m_lineGraphType)
                        {
                            case LINE_GRAPH_TYPE.X_LOGARITHMIC_SCALED:
                                int freqTicks = 10;
                                // In log mode each label's whole decade is split into minor ticks
                                // instead of using the label itself.
                                double value = Math.Floor(i);
                                for (int j = 1; j < freqTicks; j++)
                                {
                                    // The added differences sum so that, after step j, value =
                                    // floor(i) + log10(j + 1): ticks fall at 2, 3 ... 10 times the
                                    // decade's power of ten. Example: decade 1 gives log10(20),
                                    // log10(30) ... 2.
                                    value += Math.Abs(Math.Log10(j) - Math.Log10(j + freqTicks - 9));

                                    pixel_x = NormalizedNumber(value, xMinSample, xMaxSample) * this.ActualWidth;

                                    // Ticks on or outside either edge are skipped.
                                    if (pixel_x <= 0 || pixel_x >= this.ActualWidth)
                                        continue;

                                    if (!axisData.ContainsKey(pixel_x))
                                    {
                                        // Keeps only j = 1, 2 and odd j, i.e. 2x, 3x, 4x, 6x, 8x
                                        // and 10x of the decade, so labels do not crowd near the
                                        // top of each decade.
                                        if (j < 3 || j % 2 != 0)
                                        {
                                            axisData.Add(pixel_x, value);
                                        }
                                    }
                                }

                                // Puts an entry for pixel 0 with value 0 in the result, unless one
                                // is already there.
                                if (!axisData.ContainsKey(0))
                                {
                                    axisData.Add(0, 0);
                                }

                                break;

                            case LINE_GRAPH_TYPE.X_LINEAR_SCALED:
                            case LINE_GRAPH_TYPE.PCM:
                                curVal = i;

                                //checking out of layoutbound lines
                                if (pixel_x < 0 || pixel_x > this.ActualWidth)
                                    continue;

                                // The key is the pixel and the value is the label's own value in
                                // axis units.
                                axisData.Add(pixel_x, curVal);
                                break;

                            case LINE_GRAPH_TYPE.X_LINE_TIME:
                                curVal = i;

                                //checking out of layoutbound lines
                                if (pixel_x < 0 || pixel_x > this.ActualWidth)
                                    continue;

                                axisData.Add(pixel_x, curVal);
                                break;
                        }

                        break;

                    case AXIS.Y_AXIS:
                        // Pixel grows upward with the value here, while curVal below reads that
                        // pixel as a top-down screen row. Example: limits -1..1, height 200, i =
                        // 0.5 gives pixel 150 and curVal 1 - 2 * 150 / 200 = -0.5.
                        pixel_y = linmap(i, yMinAmp, yMaxAmp, 0, this.ActualHeight);
                        // The stored value is the one found at that screen row, counting from the
                        // top where the maximum is drawn.
                        curVal = m_curYMaxAmp - (((m_curYMaxAmp - m_curYMinAmp) * pixel_y) / this.ActualHeight);

                        //checking out of layoutbound lines
                        if (pixel_y < 0 || pixel_y > this.ActualHeight)
                            continue;

                        axisData.Add(pixel_y, curVal);

                        break;


                }
            }


        }

        /// <summary>
        /// Calculates the most appropriate tick spacing for both axes and draws the grid lines.
        /// </summary>
        private void ExtendedCalculateLinePlacement()
        {
            double glMin = 0;
            double glMax = 0;
            double tickSpacing = 0;

            double xMinSample = 0;
            double xMaxSample = 0;
            double yMinAmp = 0;
            double yMaxAmp = 0;

            GraphLabelAlgorithms glAlgorithm = new GraphLabelAlgorithms();
            GraphLabelAlgorithms.GraphLabelScheme glScheme = new GraphLabelAlgorithms.GraphLabelScheme(); 

            // The lambda writes the captured locals glMin, glMax, tickSpacing and the axis bounds,
            // so each call must come just before the loop that reads them: X first for the
            // vertical lines, then Y for the horizontal lines.
            Action<AXIS> action = (axis) =>
            {
                switch (axis)
                {
                    case AXIS.X_AXIS:
                        switch (m_lineGraphType)
                        {
                            case LINE_GRAPH_TYPE.PCM:
                                // With both window ends at zero no data is loaded yet, so the
                                // lambda returns without changing the captured values.
                                if (m_curPcmXMinSample == 0 && m_curPcmXMaxSample == 0)
                                    return;

                                xMinSample = m_curPcmXMinSample / (double)_rtmSamplingRate;
                                xMaxSample = m_curPcmXMaxSample / (double)_rtmSamplingRate;

                                _xAxisMaxForPcm = xMaxSample;
                                _xAxisMinForPcm = xMinSample;

                                break;

                            case LINE_GRAPH_TYPE.X_LINE_TIME:
                                if (m_curLineGraphXMinSample == 0 && m_curLineGraphXMaxSample == 0)
                                    return;

                                if (IsGraphUsedByRtmSpecView)
                                {
                                    xMinSample = _xAxisMinForPcm;
                                    xMaxSample = _xAxisMaxForPcm;
                                }
                                else
                                {
                                    xMinSample = (m_curLineGraphXMinSample * FRAME_LENGTH_IN_MSEC) / 1000.0;
                                    xMaxSample = (m_curLineGraphXMaxSample * FRAME_LENGTH_IN_MSEC) / 1000.0;
                                }
                                break;

                            case LINE_GRAPH_TYPE.X_LINEAR_SCALED:
                            case LINE_GRAPH_TYPE.X_LOGARITHMIC_SCALED:
                                if (m_curLineGraphXMinSample == 0 && m_curLineGraphXMaxSample == 0)
                                    return;

                                // Both scaled types read the first series' stored X values, which
                                // are log10 values when the log type is active.
                                xMinSample = m_lineGraphXYaxisSamples[0][m_curLineGraphXMinSample].Key; //m_xAxisMin will be '10^-6' to enable LOGARITHMIC SCALE
                                xMaxSample = m_lineGraphXYaxisSamples[0][m_curLineGraphXMaxSample].Key;     //m_xAxisMax will be value of highest non-zero frequency

                                break;

                        }

                        if (AreMinMaxEqual(xMinSample, xMaxSample))
                            return;

                        // Same three nice-value sets and smallest-step choice as in
                        // ExtendedCalculateTickPlacement, so grid lines match the X labels.
                        List<List<double>> niceValues = new List<List<double>>();
                        niceValues.Add(new List<double>() { 1, 2, 5, 10 });
                        niceValues.Add(new List<double>() { 5, 1, 2 });
                        niceValues.Add(new List<double>() { 2, 1.5, 1 });

                        var selectedGlScheme = new GraphLabelAlgorithms.GraphLabelScheme();
                        var minDifference = double.MaxValue;

                        foreach (var niceValue in niceValues)
                        {
                            glScheme = glAlgorithm.extended(xMinSample, xMaxSample, 8, true,
                                                            niceValue,
                                                            new List<double>() { 0.50, .09, .50, .50 },
                                                            GraphLabelAlgorithms.NUMBER_FORMAT.DECIMAL);

                            if (glScheme.labelStep < minDifference)
                            {
                                minDifference = glScheme.labelStep;
                                selectedGlScheme = glScheme;
                            }
                        }

                        glScheme = selectedGlScheme;
                        break;

                    case AXIS.Y_AXIS:
                        yMinAmp = m_curYMinAmp;
                        yMaxAmp = m_curYMaxAmp;

                        if (AreMinMaxEqual(yMinAmp, yMaxAmp))
                            return;

                        // Same 8, 6, 4, 2 label-count search as the Y tick calculation, so
                        // horizontal grid lines match the Y labels.
                        int div = 8;
                        do
                        {
                            glScheme = glAlgorithm.extended(yMinAmp, yMaxAmp, div, true,
                                new List<double>() { 1, 2, 5, 10, 1.5 });

                            if (((glScheme.labelMax - glScheme.labelMin) / glScheme.labelStep) > 1)
                            {
                                break;
                            }

                            div = div - 2;
                            if (div == 2)
                            {
                                glScheme = glAlgorithm.extended(yMinAmp, yMaxAmp, 8, true,
                                new List<double>() { 1, 2, 5, 10, 1.5 });
                            }
                        } while (div != 0);

                        break;
                }

                glMin = glScheme.labelMin;
                glMax = glScheme.labelMax;
                tickSpacing = glScheme.labelStep;
            };


            // Draw the gridlines by calculating most appropriate tick spacing for both X and Y axis
            DashStyle ds = new DashStyle(new List<double>() { 8, 8 }, 0);
            // Both pens are 0.4-pixel gray lines with 8-on, 8-off dashes; the one named
            // ylineGridPen draws the vertical lines and xlineGridPen the horizontal ones.
            Pen xlineGridPen = new Pen(Brushes.Gray, 0.4);
            xlineGridPen.DashStyle = ds;

            Pen ylineGridPen = new Pen(Brushes.Gray, 0.4);
            ylineGridPen.DashStyle = ds;

            // Several labels can fall in the same decade (for example a 0.5 step gives two labels
            // per decade), which would produce the same minor-tick pixels again; this list stops
            // those lines from being drawn twice.
            List<double> alreadyDrawn = new List<double>();
            // Opening the render context replaces the visual's previous drawing, so earlier grid
            // lines disappear when this block closes.
            using (var drawingContext = m_gridLinesVisual.RenderOpen())
            {
                // Vertical lines come from the X scheme.
                action(AXIS.X_AXIS);
                for (double i = glMin; i < glMax + 0.5 * tickSpacing; i += tickSpacing)
                {
                    int freqTicks = 10;
                    double pixel_x = 0;
                    pixel_x = linmap(i, xMinSample, xMaxSample, 0, this.ActualWidth);

                    if (m_lineGraphType == LINE_GRAPH_TYPE.X_LOGARITHMIC_SCALED)
                    {
                        double value = Math.Floor(i);
                        for (int j = 1; j < freqTicks; j++)
                        {
                            value += Math.Abs(Math.Log10(j) - Math.Log10(j + freqTicks - 9));
                            // Unlike the X labels, the grid draws all nine minor lines per decade,
                            // including the 5x, 7x and 9x ones.
                            pixel_x = linmap(value, xMinSample, xMaxSample, 0, this.ActualWidth);

                            if (pixel_x <= 0 || pixel_x >= this.ActualWidth)
                                continue;

                            if (!alreadyDrawn.Contains(pixel_x))
                            {
                                drawingContext.DrawLine(ylineGridPen,
                                                new Point(pixel_x, 0),
                                                new Point(pixel_x, this.ActualHeight));

                                alreadyDrawn.Add(pixel_x);
                            }
                        }
                    }
                    else
                    {
                        // Lines on the left or right edge are left out.
                        if (pixel_x <= 0 || pixel_x >= this.ActualWidth)
                            continue;

                        drawingContext.DrawLine(ylineGridPen,
                                                        new Point(pixel_x, 0),
                                                        new Point(pixel_x, this.ActualHeight));
                    }

                }

                // Horizontal lines come from the Y scheme; pixels are counted from the top as in
                // the tick calculation, and lines on the top or bottom edge are left out.
                action(AXIS.Y_AXIS);
                for (double i = glMin; i < glMax + 0.5 * tickSpacing; i += tickSpacing)
                {
                    double pixel_y = 0;
                    pixel_y = linmap(i, yMinAmp, yMaxAmp, 0, this.ActualHeight);

                    //checking out of layoutbound lines
                    if (pixel_y <= 0 || pixel_y >= this.ActualHeight)
                        continue;

                    drawingContext.DrawLine(xlineGridPen,
                                            new Point(0, pixel_y),
                                            new Point(this.ActualWidth, pixel_y));
                }
            }
        }

        /// <summary>
        /// Returns the RectStruct of the selected region
        /// </summary>
        public RectStruct SelectedRegionRecStruct
        {
            // Holds the position and visual of the last preview band from DrawVerticalRectangle.
            get { return m_selectedRegionRectS; }
        }

        /// <summary>
        ///Checks if the selected region's vertical
        ///line's X value falls in between the rectangular limits that were drawn.
        /// </summary>
        /// <param name="currX"></param>
        /// <returns></returns>
        public bool IsXinSelectedRegion(double currX)
        {
            // With no preview band drawn, no position is inside a selection.
            if (m_selectedRegionVisual == null)
                return false;

            // Both edges count as inside; left and right are pixel positions.
            return (currX >= m_selectedRegionRectS.left && currX <= m_selectedRegionRectS.right);
        }

        /// <summary>
        /// Reset the values to their orginal values.
        /// </summary>
        public void ResetCurSamplesForZoom()
        {
            // Restores the full PCM and line-graph windows and recomputes the pixel data of each
            // series without drawing it; ZoomIn_X calls this first, so each zoom is measured
            // against the full range, not against the previous zoom.
            m_curPcmXMinSample = m_orgPcmXMinSample;
            m_curPcmXMaxSample = m_orgPcmXMaxSample;

            m_curLineGraphXMinSample = m_orgLineGraphXMinSample;
            // In log mode a stored X of -Infinity (from log10(0)) at the start cannot be placed,
            // so the minimum moves past it. The counter can go up once per series whose sample at
            // the current minimum is infinite.
            if (m_lineGraphType == LINE_GRAPH_TYPE.X_LOGARITHMIC_SCALED)
            {
                for (int i = 0; i < m_lineGraphSignalCount; i++)
                {
                    if (Double.IsInfinity(m_lineGraphXYaxisSamples[i][m_curLineGraphXMinSample].Key))
                    {
                        m_curLineGraphXMinSample++;
                    }
                }
            }
            m_curLineGraphXMaxSample = m_orgLineGraphXMaxSample;

            // Each series' pixel list is cleared before recomputing because CalcLineGraphXYaxis
            // only appends.
            for (int i = 0; i < m_lineGraphSignalCount; i++)
            {
                m_lineGraphXYaxisData[i].Clear();
                CalcLineGraphXYaxis(i);
            }
        }
        #endregion Public Helper Methods

        #region PUBLIC INTERFACES in HIERARCHY
        #region INTERFACES Responding to GraphCtrlElementV3
        /// <summary>
        /// Takes the preview band off the canvas and forgets it, so IsXinSelectedRegion returns
        /// false afterwards.
        /// </summary>
        public void RemovePreviewBar()
        {
            if (m_visualCollection.Contains(m_selectedRegionVisual))
            {
                m_visualCollection.Remove(m_selectedRegionVisual);
                m_selectedRegionVisual = null;
            }
        }

        /// <summary>
        /// Removes every marker line and the non-preview band, then forgets them.
        /// </summary>
        public void RemoveAllZoomLines()
        {
            foreach (Visual vLines in m_verticalLines)
            {
                if (m_visualCollection.Contains(vLines))
                {
                    m_visualCollection.Remove(vLines);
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
        /// Removes every colored band from DrawVerticalRectangle2 and clears their recorded
        /// positions.
        /// </summary>
        public void RemoveVerticalRectangles()
        {
            foreach (Visual rectVisualValue in m_VerticalRectangles.Keys)
            {
                if (m_visualCollection.Contains(rectVisualValue))
                {
                    m_visualCollection.Remove(rectVisualValue);
                }
            }
            m_VerticalRectangles.Clear();
        }

        /// <summary>
        /// Adds a full-height band between two pixel positions at 40% opacity in the given color;
        /// each call adds another band without removing earlier ones.
        /// </summary>
        public void DrawVerticalRectangle2(double startX, double endX, Color clr)
        {
            DrawingVisual vrectVisual = new DrawingVisual();
            using (DrawingContext dc = vrectVisual.RenderOpen())
            {
                double opacityValue = 0.4;

                Brush rectBrush = new SolidColorBrush(clr);
                rectBrush.Opacity = opacityValue;

                Rect rect = new Rect(new Point(startX, 0), new Point(endX, this.ActualHeight));
                dc.DrawRectangle(rectBrush, null, rect);

                m_visualCollection.Add(vrectVisual);
                m_VerticalRectangles.Add(vrectVisual, new KeyValuePair<double, double>(startX, endX));
            }
        }

        /// <summary>
        /// Draws a full-height black band at 20% opacity. A preview band replaces the previous
        /// preview band and becomes the selection tested by IsXinSelectedRegion; any other band
        /// replaces m_rectVisual.
        /// </summary>
        public void DrawVerticalRectangle(double startX, double endX, bool isPreview = false)
        {
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                double opacityValue = 0.2;

                Brush rectBrush = new SolidColorBrush(Colors.Black);
                rectBrush.Opacity = opacityValue;

                Rect rect = new Rect(new Point(startX, 0), new Point(endX, this.ActualHeight));
                dc.DrawRectangle(rectBrush, null, rect);

                // Top and bottom are stored as 0; only left and right describe the band.
                if (isPreview)
                {
                    RectStruct rStruct;
                    rStruct.c = Colors.Black;
                    rStruct.v = visual;
                    rStruct.left = startX;
                    rStruct.right = endX;

                    rStruct.top = rStruct.bottom = 0;

                    if (m_visualCollection.Contains(m_selectedRegionVisual))
                        m_visualCollection.Remove(m_selectedRegionVisual);

                    m_selectedRegionVisual = visual;
                    m_selectedRegionRectS = rStruct;
                    m_visualCollection.Add(visual);
                }
                else
                {
                    if (m_visualCollection.Contains(m_rectVisual))
                        m_visualCollection.Remove(m_rectVisual);

                    m_visualCollection.Add(visual);
                    m_rectVisual = visual;
                }
            }
        }

        /// <summary>
        /// Clears all data and graphs (ClearData also deletes the registered PCM files from disk)
        /// and then shows a message centered on the canvas.
        /// </summary>
        public void SetCanvasText(string strVal)
        {
            this.BeginInit();
            ClearData();
            ClearAllGraphs();
            if (m_visualCollection.Contains(this.m_canvasText))
            {
                m_visualCollection.Remove(this.m_canvasText);
                m_RecordingTextRendered = false;
            }

            DrawingVisual visual = this.GetTextVisual(strVal);

            // The old text was just removed above, so this check passes and the new visual becomes
            // m_canvasText.
            if (!m_visualCollection.Contains(this.m_canvasText))
            {
                m_visualCollection.Add(visual);
                this.m_canvasText = visual;
                this.m_RecordingTextRendered = true;
            }
            this.EndInit();

            this.UpdateLayout();
        }

        /// <summary>
        /// Removes the centered message, if it is on the canvas, and leaves the graphs as they are.
        /// </summary>
        public void ClearCanvasText()
        {
            if (m_canvasText != null)
            {
                if (m_visualCollection.Contains(this.m_canvasText))
                {
                    m_visualCollection.Remove(this.m_canvasText);
                    m_RecordingTextRendered = false;
                }
            }
        }
        #endregion INTERFACES Responding to GraphCtrlElementV3


        #region SetPCM
        /// <summary>
        /// Only used while opening a file. use AddPcmData to add graphs
        /// </summary>
        public void SetPcmData(PcmFileInfo channelDataFileInfo, uint samplingRate)
        {
            // Runs synchronously on the canvas's dispatcher, so old graphs are gone before the new
            // file is registered.
            Action action = () => ClearAllGraphs();
            this.Dispatcher.Invoke(action, null);
            _setPcmForFirstTime = true;
            // Every call uses this same key, and ClearAllGraphs has just emptied the mapper, so
            // Dictionary.Add does not find the key already present.
            const string key = "Single Graph";
            AddPcmData(key, channelDataFileInfo, samplingRate, System.Windows.Media.Colors.Blue);
            UpdateWholeLayout();
        }
        #endregion SetPCM


        #region AddPCM
        /// <summary>
        /// Add pcm data to compare on a single layout
        /// </summary>
        /// <param name="key">Key to identify the pcm data/graph</param>
        /// <param name="channelDataFileInfo">PcmFileInfo</param>
        /// <param name="samplingRate">SamplingRate</param>
        /// <returns>PcmGraphInfo</returns>
        public PcmGraphInfo AddPcmData(string key, PcmFileInfo channelDataFileInfo, uint samplingRate, Color color)
        {
            // Only the first PCM graph after a reset sets the sampling rate, the Y limits and both
            // windows; graphs added later share these and are drawn over the same range.
            if (_setPcmForFirstTime)
            {
                _rtmSamplingRate = samplingRate;
                m_lineGraphType = LINE_GRAPH_TYPE.PCM;

                m_curPcmXMinSample = 0;
                // The PCM window starts as the whole file, counted in 16-bit samples.
                m_curPcmXMaxSample = channelDataFileInfo.SampleCount;

                m_curYMinAmp = YMIN;
                m_curYMaxAmp = YMAX;

                m_orgPcmXMinSample = m_curPcmXMinSample;
                m_orgPcmXMaxSample = m_curPcmXMaxSample;

                m_curLineGraphXMinSample = 0;
                // Line-graph window in 20 ms frames covering the same time. Example: 96000 samples
                // at 48000 Hz = 2000 ms, 2000 / 20 = 100, minus 1 gives last index 99.
                m_curLineGraphXMaxSample = (int)((m_curPcmXMaxSample / (double)samplingRate) * 1000) / FRAME_LENGTH_IN_MSEC - 1;

                m_orgLineGraphXMinSample = m_curLineGraphXMinSample;       //sample_min = 0
                m_orgLineGraphXMaxSample = m_curLineGraphXMaxSample;

                commmonPcmSampleCount = channelDataFileInfo.SampleCount;
                _setPcmForFirstTime = false;
                UpdateWholeLayout();
            }
            // Blocks UpdateWholeLayout until this graph is drawn. Adding a key already in the
            // mapper throws from Dictionary.Add.
            this._isLayoutUpdateInProgress = true;
            var info = new PcmGraphInfo(LINE_GRAPH_TYPE.PCM, channelDataFileInfo.FileName, samplingRate, key, color);
            _pcmGraphFileMapper.Add(key, info);
            // A first file with no samples leaves the count at 0, and then neither it nor later
            // files are drawn here.
            if (commmonPcmSampleCount> 0)
            {
                CalculateXYDataAndDrawPcmSignal(info);
            }
            Action action = () =>
            {
                DrawGridLines();
            };

            // Grid drawing is marshalled to the dispatcher synchronously and skipped for preview
            // canvases.
            if (!IsPreview)
            {
                this.Dispatcher.Invoke(action, null);
            }

            // Once a PCM graph exists, Y limits are no longer fitted to line-graph data.
            m_onlyLineGraphsPlotted = false;
            this._isLayoutUpdateInProgress = false;
            this.UpdateLayout();
            return info;
        }
        #endregion AddPCM

        /// <summary>
        /// Returns the arithmetical 'Units' (like seconds) on the X-Axis for currently drawn
        /// portion of the complete data.
        /// </summary>
        /// <returns></returns>
        public int GetRange()
        {
            // The width of the visible window in samples for the current type, or 0 for other
            // types.
            switch (m_lineGraphType)
            {
                case LINE_GRAPH_TYPE.X_LINEAR_SCALED:
                case LINE_GRAPH_TYPE.X_LINE_TIME:
                case LINE_GRAPH_TYPE.X_LOGARITHMIC_SCALED:
                    return (m_curLineGraphXMaxSample - m_curLineGraphXMinSample);
                case LINE_GRAPH_TYPE.PCM:
                    return (m_curPcmXMaxSample - m_curPcmXMinSample);
            }

            return 0;
        }
        /// <summary>
        /// Switches the canvas to time-based line graphs: the window is set to the frame count for
        /// samplesPerChannel at this rate and saved as the original window. Example: 16000 samples
        /// at 16000 Hz = 1000 ms, 1000 / 20 - 1 = 49.
        /// </summary>
        public void SetSamplingRate(uint samplingRate, int samplesPerChannel, bool clearingGraphRequired = false)
        {
            m_lineGraphType = LINE_GRAPH_TYPE.X_LINE_TIME;
            _rtmSamplingRate = samplingRate;
            m_curLineGraphXMinSample = 0;
            m_curLineGraphXMaxSample = (int)((samplesPerChannel / (double)_rtmSamplingRate) * 1000) / FRAME_LENGTH_IN_MSEC - 1;

            m_orgLineGraphXMinSample = m_curLineGraphXMinSample;       //sample_min = 0
            m_orgLineGraphXMaxSample = m_curLineGraphXMaxSample;

            Action action = () =>
            {
                ClearAllGraphs();
            };

            // Clearing is optional, so existing graphs can stay when only the time base changes.
            if (clearingGraphRequired)
            {
                this.Dispatcher.Invoke(action, null);
            }


            action = () =>
            {
                DrawGridLines();
            };

            if (!IsPreview)
            {
                this.Dispatcher.Invoke(action, null);
            }

            // The centered message is always removed here, whatever the flags say.
            action = () =>
            {
                if (m_visualCollection.Contains(this.m_canvasText))
                {
                    m_visualCollection.Remove(this.m_canvasText);
                    m_RecordingTextRendered = false;
                }
            };
            this.Dispatcher.Invoke(action, null);
        }

        /// <summary>
        /// Unlike SetCanvasText, this leaves the canvas empty of messages; ClearData deletes the
        /// PCM files on disk before the mapper is emptied.
        /// </summary>
        public void ClearAllLines()
        {
            ClearData();
            ClearAllGraphs();
            _pcmGraphFileMapper.Clear();
            if (m_canvasText != null)
            {
                if (m_visualCollection.Contains(this.m_canvasText))
                {
                    m_visualCollection.Remove(this.m_canvasText);
                    m_RecordingTextRendered = false;
                }
            }
            this.UpdateLayout();
        }

        /// <summary>
        /// Adds a series of Y values whose X values are their indices 0, 1, 2 ...; empty or null
        /// data adds nothing and draws no grid.
        /// </summary>
        public void AddLineGraphData(string key, List<double> lineGraphData, Color clr, uint? qFactor)
        {
            if (lineGraphData != null && lineGraphData.Count > 0)
            {
                var ylineGraphData = lineGraphData;
                double xCounter = 0;

                List<KeyValuePair<double, double>> list = new List<KeyValuePair<double, double>>();
                foreach (double ylineGraphVariable in ylineGraphData)
                {
                    double yGraphVal = (ylineGraphVariable);
                    list.Add(new KeyValuePair<double, double>(xCounter, yGraphVal));
                    xCounter++;
                }
                m_lineGraphXYaxisSamples.Add(list);
                // Records the current graph type as the form of this series' X values, so
                // ConvertXAxis converts it if the type changes later.
                m_LineGraphTypePerXYAxisSamples.Add(m_lineGraphType);
                m_lineGraphSignalCount++;

                QFactors.Add(qFactor);

                int cur_min = 0, cur_max = 0;
                // After Reset_X, or when no zoom range is set (both points 0, as after ClearData),
                // the new series' window spans the full width.
                if (m_IsXReset || (m_XZoomStartPoint == 0 && m_XZoomEndPoint == 0))
                {
                    m_XZoomStartPoint = 0;
                    m_XZoomEndPoint = this.ActualWidth;
                    m_IsXReset = false;
                }
                // The stored zoom pixels are turned back into sample indices for the series just
                // added, so a new series appears in the same zoomed window.
                GetNearestCurXSample(m_XZoomStartPoint, out cur_min);
                GetNearestCurXSample(m_XZoomEndPoint, out cur_max);
                m_curLineGraphXMinSample = cur_min;
                m_curLineGraphXMaxSample = cur_max;

                m_lineGraphXYaxisData.Add(new List<KeyValuePair<double, double>>());

                // The key's index is the position the new series took in every parallel list;
                // Dictionary.Add throws if the key is already used.
                m_lineGraphPlotIndexMap.Add(key, m_lineGraphSignalCount - 1);

                m_lineGraphColorIndexList.Add(clr);

                // Y limits are refitted only while no PCM graph is present; true means the limits
                // changed and every line graph must be redrawn to the new scale.
                bool onlyLineGraphPlottedOriginalValue = false;
                if (m_onlyLineGraphsPlotted)
                {
                    onlyLineGraphPlottedOriginalValue = SetCurYaxisLimits(list, m_lineGraphSignalCount - 1);
                }

                // With unchanged limits only the new series is drawn; otherwise all line graphs
                // are redrawn.
                if (onlyLineGraphPlottedOriginalValue)
                {
                    UpdateAllLineGraphs();
                }
                else
                {
                    CalculateXYDataAndDrawLineGraph(m_lineGraphSignalCount - 1, clr);
                    ShouldConvertXAxis = false;
                }

                Action action = () =>
                {
                    DrawGridLines();
                };

                if (!IsPreview)
                {
                    this.Dispatcher.Invoke(action, null);
                }
            }
        }

        /// <summary>
        /// Adds a series with caller-given X values; the series is always recorded as
        /// X_LINEAR_SCALED, and the current X window is not changed here.
        /// </summary>
        public void AddLineGraphData(string key, List<double> xlineGraphData, List<double> ylineGraphData, Color clr, uint? qFactor)
        {
            if (xlineGraphData == null || ylineGraphData == null)
            {
                Diagnostics.Logging.Logger.Instance.Log(Diagnostics.Logging.LogMsgTypes.Information, _TAG, "Invalid data to plot!");
                return;
            }
            // Series of unequal length are refused, since each X value is paired with the Y value
            // at the same position.
            if (xlineGraphData.Count != ylineGraphData.Count)
            {
                Diagnostics.Logging.Logger.Instance.Log(Diagnostics.Logging.LogMsgTypes.Information, _TAG, "Invalid data to plot. X and Y axis data do not match!");
                return;
            }
            if (ylineGraphData.Count > 0)
            {
                var list = new List<KeyValuePair<double, double>>();
                for (int i = 0; i < ylineGraphData.Count; i++)
                {
                    list.Add(new KeyValuePair<double, double>(xlineGraphData[i], ylineGraphData[i]));
                }
                m_lineGraphXYaxisSamples.Add(list);
                // Recording X_LINEAR_SCALED means a canvas in log mode converts this series to
                // log10 X the first time it is drawn.
                m_LineGraphTypePerXYAxisSamples.Add(LINE_GRAPH_TYPE.X_LINEAR_SCALED);
                m_lineGraphSignalCount++;

                QFactors.Add(qFactor);

                m_lineGraphXYaxisData.Add(new List<KeyValuePair<double, double>>());

                m_lineGraphPlotIndexMap.Add(key, m_lineGraphSignalCount - 1);

                m_lineGraphColorIndexList.Add(clr);

                bool onlyLineGraphPlottedOriginalValue = false;
                if (m_onlyLineGraphsPlotted)
                {
                    onlyLineGraphPlottedOriginalValue = SetCurYaxisLimits(list, m_lineGraphSignalCount - 1);
                }

                if (onlyLineGraphPlottedOriginalValue)
                {
                    UpdateAllLineGraphs();
                }
                else
                {
                    CalculateXYDataAndDrawLineGraph(m_lineGraphSignalCount - 1, clr);
                    ShouldConvertXAxis = false;
                }
            }

            // The grid is redrawn even when the lists were empty and no series was added.
            Action action = () =>
            {
                DrawGridLines();
            };

            if (!IsPreview)
            {
                this.Dispatcher.Invoke(action, null);
            }
        }

        /// <summary>
        /// While only line graphs are shown, the Y limits are set to 0..0 so UpdateAllLineGraphs
        /// fits them again from all series.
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
        /// Removes a series by key from all parallel lists and its visual from the canvas, then
        /// renumbers the remaining keys. An unknown key changes no list, but the map is still
        /// rebuilt and the Y limits refitted.
        /// </summary>
        public void RemoveLineGraphData(string keyToRemove)
        {
            // Clear all existing Data
            int index = -1;
            foreach (String key in m_lineGraphPlotIndexMap.Keys)
            {
                if (key == keyToRemove)
                {
                    index = m_lineGraphPlotIndexMap[key];
                    m_lineGraphPlotIndexMap.Remove(key);
                    break;
                }
            }

            if (index >= 0)
            {
                // The same index is removed from every parallel list, which keeps them aligned.
                m_lineGraphXYaxisSamples.RemoveAt(index);
                m_LineGraphTypePerXYAxisSamples.RemoveAt(index);
                m_lineGraphSignalCount--;

                m_lineGraphXYaxisData.RemoveAt(index);
                m_lineGraphColorIndexList.RemoveAt(index);

                QFactors.RemoveAt(index);

                // Remove the visuals from the collections
                DrawingVisual visual = m_lineGraphsVisual[index];
                m_visualCollection.Remove(visual);
                m_lineGraphsVisual.RemoveAt(index);
                // The hidden-visuals dictionary is keyed by index too, so entries above the
                // removed one shift down. Example: with hidden indices 0 and 2, removing 1 leaves
                // 0 and 1.
                m_HiddenLineGraphVisuals.Remove(index);
                m_HiddenLineGraphVisuals = m_HiddenLineGraphVisuals.ToDictionary(p => p.Key > index ? p.Key - 1 : p.Key, p => p.Value);
            }


            // Update the indices in the dictionary
            {
                // Keys above the removed index move down by one. Example: A→0, B→1, C→2; removing
                // B gives A→0, C→1.
                Dictionary<String, int> lgpimlocal = new Dictionary<String, int>();

                foreach (String key in m_lineGraphPlotIndexMap.Keys)
                {
                    var value = m_lineGraphPlotIndexMap[key];

                    if (index >= 0 && index < value)
                    {
                        value--;
                    }

                    lgpimlocal.Add(key, value);
                }

                m_lineGraphPlotIndexMap = lgpimlocal;

                // Y limits are refitted from the remaining series only while no PCM graph is
                // present.
                if (m_onlyLineGraphsPlotted)
                {
                    m_curYMaxAmp = 0;
                    m_curYMinAmp = 0;

                    UpdateAllLineGraphs();
                }
            }
        }

        /// <summary>
        /// Hides the pcm graph identified by the key.
        /// </summary>
        /// <param name="key">Key of the pcm graph</param>
        public void HidePcmGraphData(string key)
        {
            PcmGraphInfo graphInfo;
            // Unknown keys are ignored; a known key is remembered as hidden so a later redraw
            // keeps the graph hidden.
            if (!_pcmGraphFileMapper.TryGetValue(key, out graphInfo) || graphInfo == null)
            {
                return;
            }

            Visual visual = graphInfo.Visual;
            _hiddenPcmGraphsKeys.Add(graphInfo.Key);
            m_visualCollection.Remove(visual);
        }

        /// <summary>
        /// Shows the pcm graph identified by the key.
        /// </summary>
        /// <param name="key">Key of the pcm graph</param>
        public void ShowPcmGraphData(string key)
        {
            PcmGraphInfo graphInfo;
            if (!_pcmGraphFileMapper.TryGetValue(key, out graphInfo) || graphInfo == null)
            {
                return;
            }

            Visual visual = graphInfo.Visual;
            // Showing re-adds the visual at the end of the collection, so it is painted over the
            // graphs drawn before it.
            _hiddenPcmGraphsKeys.Remove(graphInfo.Key);
            if (!m_visualCollection.Contains(visual))
            {
                m_visualCollection.Add(visual);
            }
        }

        /// <summary>
        /// Get a part of the axis tick values data.
        /// startPoint and endPoint are used in order to calculate the data
        /// for the given range (typically to zoom).
        /// </summary>
        /// <returns></returns>
        public Dictionary<double, double> GetXaxisData()
        {
            // No labels can be placed before the canvas has a width.
            if (ActualWidth <= 0)
            {
                return null;
            }

            Dictionary<double, double> xAxisData;
            ExtendedCalculateTickPlacement(out xAxisData, AXIS.X_AXIS);

            return xAxisData;
        }

        /// <summary>
        /// Finds the index of the sample of the last line graph whose pixel position is nearest to the given pixel.
        /// </summary>
        /// <param name="xVal">Pixel position on the X axis</param>
        /// <param name="nearestIndex">Index of the nearest sample</param>
        private void GetNearestCurXSample(double xVal, out int nearestIndex)
        {
            // Returns the sample index whose X position, scaled onto the canvas width, is nearest
            // to the pixel xVal; with no series it returns 0.
            int sampleIndex = 0;
            nearestIndex = -1;

            if (m_lineGraphXYaxisSamples.Count == 0)
            {
                nearestIndex = 0;
                return;
            }

            // Walks the most recently added series, but scales each X by the first and last X of
            // the first series.
            List<KeyValuePair<double, double>> lastSamples = m_lineGraphXYaxisSamples.LastOrDefault();
            int sampleCount = m_lineGraphXYaxisSamples[0].Count;

            double minDistance = double.MaxValue;
            foreach (KeyValuePair<double, double> sample in lastSamples)
            {
                KeyValuePair<double, double> firstSample = m_lineGraphXYaxisSamples[0][0];
                KeyValuePair<double, double> lastSample = m_lineGraphXYaxisSamples[0][sampleCount - 1];
                m_curLineGraphXMinSample = 0;
                m_curLineGraphXMaxSample = 0;

                if (xVal == lastSample.Key)
                {
                    nearestIndex = (int)lastSample.Key;
                    break;
                }

                // Example: first X 0, last X 100, width 500; a sample with X 50 lands at pixel
                // 250, so xVal 250 returns index 50 with distance 0.
                double pixel_x = ((sample.Key - firstSample.Key) * this.ActualWidth) / (lastSample.Key - firstSample.Key);
                double distance = Math.Abs(pixel_x - xVal);

                if (distance == 0)
                {
                    nearestIndex = sampleIndex;
                    break;
                }

                if (distance < minDistance)
                {
                    minDistance = distance;
                    nearestIndex = sampleIndex;
                }

                sampleIndex++;
            }

            // If no sample was examined, index 0 is returned.
            if (nearestIndex == -1)
            {
                nearestIndex = 0;
            }
        }

        /// <summary>
        /// Finds the index, relative to the current minimum sample, of the sample whose X value is nearest to the given value.
        /// </summary>
        /// <param name="xVal">Value on the X axis</param>
        /// <param name="nearestIndex">Index of the nearest sample</param>
        public void GetNearestXSample(double xVal, out int nearestIndex)
        {
            // Searches the raw X values of the first series, with no pixel scaling, and returns 0
            // when no series has been added.
            int sampleIndex = 0;
            nearestIndex = sampleIndex;

            if (m_lineGraphXYaxisData.Count == 0)
            {
                return;
            }

            List<KeyValuePair<double, double>> samples = m_lineGraphXYaxisSamples[0];
            double minDistance = double.MaxValue;
            foreach (KeyValuePair<double, double> sample in samples)
            {
                double distance = Math.Abs(sample.Key - xVal);

                if (distance == 0)
                {
                    nearestIndex = sampleIndex;
                    break;
                }

                if (distance < minDistance)
                {
                    minDistance = distance;
                    nearestIndex = sampleIndex;
                }

                sampleIndex++;
            }

            // The result is made relative to the window start. Example: X values 0, 1, 2 ..., xVal
            // 30.4, window minimum 10: nearest index 30 becomes 20. A nearest index of 0 is
            // returned unchanged.
            if (nearestIndex != 0)
            {
                nearestIndex = nearestIndex - m_curLineGraphXMinSample;
            }
        }

        /// <summary>
        /// Returns null when no PCM graph is registered and no line series exists, and otherwise
        /// the X tick dictionary (null while the width is zero).
        /// </summary>
        public Dictionary<double, double> GetGridAxis_X()
        {
            if (_pcmGraphFileMapper != null && _pcmGraphFileMapper.Count > 0)
            {
                return this.GetXaxisData();
            }
            else
            {
                if (m_lineGraphXYaxisSamples.Count == 0)
                {
                    return null;
                }
            }
            return this.GetXaxisData();
        }

        /// <summary>
        /// Narrows the Y limits to 80% of their half-range around the midpoint. Example: -1.1..1.1
        /// becomes -0.88..0.88.
        /// </summary>
        public bool zoomIn_Y()
        {
            // y = mid + 50% of new amplitude
            double mid = (m_curYMaxAmp + m_curYMinAmp) / 2;
            double amplitude = Math.Abs(m_curYMaxAmp - mid);
            double yVal1 = mid + ((amplitude * 80) / 100);
            double yVal2 = mid - ((amplitude * 80) / 100);

            // The zoom is refused, and false returned, once the new limits' absolute values sum
            // below 0.1; with limits centred on zero that is a total span under 0.1.
            if (Math.Abs(yVal1) + Math.Abs(yVal2) < 0.1)
            {
                return false;
            }

            m_curYMaxAmp = yVal1;
            m_curYMinAmp = yVal2;

            // The flag keeps UpdateAllLineGraphs from refitting the limits to the data during this
            // redraw.
            m_zoomInProgress = true;

            UpdateWholeLayout();

            m_zoomInProgress = false;

            return true;

        }

        /// <summary>
        /// Widens the Y limits to 120% of their half-range around the midpoint. Example: -1.1..1.1
        /// becomes -1.32..1.32. There is no upper bound, and it always returns true.
        /// </summary>
        public bool zoomOut_Y()
        {
            // y = mid + 50% of new amplitude
            double mid = (m_curYMaxAmp + m_curYMinAmp) / 2;
            double amplitude = Math.Abs(m_curYMaxAmp - mid);

            m_curYMaxAmp = mid + ((amplitude * 120) / 100);
            m_curYMinAmp = mid - ((amplitude * 120) / 100);

            // Update flag
            m_zoomInProgress = true;

            UpdateWholeLayout();

            // Update flag
            m_zoomInProgress = false;

            return true;
        }

        /// <summary>
        /// Sets the Y limits directly and redraws without refitting them to the data.
        /// </summary>
        public void Resize_Y(double minVal, double maxVal)
        {
            m_curYMinAmp = minVal;
            m_curYMaxAmp = maxVal;

            // Update flag
            m_zoomInProgress = true;

            UpdateWholeLayout();

            // Update flag
            m_zoomInProgress = false;
        }

        /// <summary>
        /// Zooms from the full range: the windows are reset first, so the pixel positions refer to
        /// the unzoomed graph.
        /// </summary>
        public void ZoomIn_X(double startPoint, double endPoint)
        {
            ResetCurSamplesForZoom();
            double newStartPoint = 0;
            double newEndPoint = 0;
            zoomIn_X(startPoint, endPoint, ref newStartPoint, ref newEndPoint);
        }


        // Zoom X function at PCM layer
        /// <summary>
        /// zoomin
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        public void zoomIn_X(double startPoint, double endPoint, ref double newStartPoint, ref double newEndPoint)
        {
            // The points are stored before the check below, so AddLineGraphData later reuses them
            // for new series even when this call is rejected.
            m_XZoomStartPoint = startPoint;
            m_XZoomEndPoint = endPoint;

            // A zero-width range at either edge shows an error box and changes no window.
            if ((startPoint == 0 && endPoint == 0) || (startPoint == this.ActualWidth && endPoint == this.ActualWidth))
            {
                System.Windows.MessageBox.Show("Please enter valid range to zoom.", "Error!");
                return;
            }

            // Check if zoom is to be done with 'zoom' button.
            if ((startPoint == endPoint) || (startPoint < 0) || (endPoint < 0))
            {
                // Zoom-button case: startPoint is the chosen position. The window is narrowed so
                // this position moves to the center. Example: PCM window 0..1000, width 500,
                // startPoint 400 gives position 800; 800 is right of the midpoint 500, so the
                // minimum becomes 800 - (1000 - 800) = 600, giving 600..1000.
                int pcm_s_max = m_curPcmXMinSample + (int)Math.Round((m_curPcmXMaxSample - m_curPcmXMinSample) * (startPoint / this.ActualWidth));
                int _pcm_s_mid = m_curPcmXMinSample + (int)Math.Round((m_curPcmXMaxSample - m_curPcmXMinSample) / 2.0);
                int line_s_max = m_curLineGraphXMinSample + (int)Math.Round((m_curLineGraphXMaxSample - m_curLineGraphXMinSample) * (startPoint / this.ActualWidth));
                int line_s_mid = m_curLineGraphXMinSample + (int)Math.Round((m_curLineGraphXMaxSample - m_curLineGraphXMinSample) / 2.0);

                if (m_onlyLineGraphsPlotted)
                {
                    if (line_s_max > line_s_mid)
                    {
                        m_curLineGraphXMinSample = line_s_max - (m_curLineGraphXMaxSample - line_s_max);
                    }
                    else if (line_s_max < line_s_mid)
                    {
                        // Left of the midpoint the maximum moves instead. Example: startPoint 100
                        // gives position 200 and window 0..400.
                        m_curLineGraphXMaxSample = line_s_max + (line_s_max - m_curLineGraphXMinSample);
                    }
                    else// (line_s_max == line_s_mid)
                    {
                        // At the exact midpoint both ends move 80% of the half-width toward it.
                        // Example: 0..1000 with position 500 gives diff 500 and window 100..900.
                        int diff = Math.Abs(m_curLineGraphXMaxSample - line_s_max);
                        m_curLineGraphXMinSample = line_s_max - (diff * 80) / 100;
                        m_curLineGraphXMaxSample = line_s_max + (diff * 80) / 100;
                    }
                }
                else
                {
                    // With PCM graphs present the PCM window and the line-graph window are
                    // narrowed together, using the same rule as above.
                    if (pcm_s_max > _pcm_s_mid)
                    {
                        m_curPcmXMinSample = pcm_s_max - (m_curPcmXMaxSample - pcm_s_max);
                        m_curLineGraphXMinSample = line_s_max - (m_curLineGraphXMaxSample - line_s_max);
                    }
                    else if (pcm_s_max < _pcm_s_mid)
                    {
                        m_curPcmXMaxSample = pcm_s_max + (pcm_s_max - m_curPcmXMinSample);
                        m_curLineGraphXMaxSample = line_s_max + (line_s_max - m_curLineGraphXMinSample);
                    }
                    else// (pcm_s_max == pcm_s_mid)
                    {
                        int pcmdiff = Math.Abs(m_curPcmXMaxSample - pcm_s_max);
                        m_curPcmXMinSample = pcm_s_max - (pcmdiff * 80) / 100;
                        m_curPcmXMaxSample = pcm_s_max + (pcmdiff * 80) / 100;

                        int linediff = Math.Abs(m_curLineGraphXMaxSample - line_s_max);

                        m_curLineGraphXMinSample = line_s_max - (linediff * 80) / 100;
                        m_curLineGraphXMaxSample = line_s_max + (linediff * 80) / 100;
                    }
                }
                // The chosen position is reported back as the canvas center, which is where it now
                // appears.
                newStartPoint = this.ActualWidth / 2.0;
                newEndPoint = newStartPoint;
            }
            else
            {
                int pcm_min = m_curPcmXMinSample;
                int pcm_max = m_curPcmXMaxSample;

                // Drag case: the pixel range is scaled onto the PCM window. Example: window
                // 0..1000, width 500, drag 100..300 gives 200..600.
                m_curPcmXMinSample = pcm_min + (int)Math.Round((pcm_max - pcm_min) * (startPoint / this.ActualWidth));
                m_curPcmXMaxSample = pcm_min + (int)Math.Round((pcm_max - pcm_min) * (endPoint / this.ActualWidth));

                int line_min = 0, line_max = 0;
                // The line-graph window is found by nearest sample to each pixel rather than by
                // proportion, so it follows the stored X values.
                GetNearestCurXSample(startPoint, out line_min);
                GetNearestCurXSample(endPoint, out line_max);

                m_curLineGraphXMinSample = line_min;
                m_curLineGraphXMaxSample = line_max;
                newStartPoint = 0;
                newEndPoint = 0;
            }

            // Update flag
            m_zoomInProgress = true;

            // The flag is set around the redraw so the Y limits chosen by the user are kept.
            UpdateWholeLayout();

            // Update flag
            m_zoomInProgress = false;

        }

        /// <summary>
        /// Restores both full windows, skipping a leading -Infinity X in log mode as
        /// ResetCurSamplesForZoom does, and redraws while keeping the current Y limits.
        /// </summary>
        public void Reset_X()
        {
            m_curPcmXMinSample = m_orgPcmXMinSample;
            m_curPcmXMaxSample = m_orgPcmXMaxSample;

            m_curLineGraphXMinSample = m_orgLineGraphXMinSample;
            if (m_lineGraphType == LINE_GRAPH_TYPE.X_LOGARITHMIC_SCALED)
            {
                for (int i = 0; i < m_lineGraphSignalCount; i++)
                {
                    if (Double.IsInfinity(m_lineGraphXYaxisSamples[i][m_curLineGraphXMinSample].Key))
                    {
                        m_curLineGraphXMinSample++;
                    }
                }
            }
            m_curLineGraphXMaxSample = m_orgLineGraphXMaxSample;

            // Update flag
            m_zoomInProgress = true;

            UpdateWholeLayout();

            // Update flag
            m_zoomInProgress = false;
            // The stored zoom range is set to the full width, and the next Y-only AddLineGraphData
            // uses the full window.
            m_IsXReset = true;
            // reset zooming startpoint and zooming endpoint values
            m_XZoomStartPoint = 0;
            m_XZoomEndPoint = this.ActualWidth;
        }

        /// <summary>
        /// Get a part of the axis tick values data.
        /// startPoint and endPoint are used in order to calculate the data
        /// for the given range (typically to zoom).
        /// </summary>
        /// <returns></returns>
        private Dictionary<double, double> GetYaxisData()
        {
            // No labels can be placed before the canvas has a height.
            if (this.ActualHeight <= 0)
            {
                return null;
            }

            Dictionary<double, double> yAxisData = new Dictionary<double, double>();
            ExtendedCalculateTickPlacement(out yAxisData, AXIS.Y_AXIS);

            return yAxisData;
        }

        /// <summary>
        /// Same null rules as GetGridAxis_X, for the Y tick dictionary.
        /// </summary>
        public Dictionary<double, double> GetGridAxis_Y()
        {

            if (_pcmGraphFileMapper != null && _pcmGraphFileMapper.Count > 0)
            {
                return this.GetYaxisData();
            }
            else
            {
                if (m_lineGraphXYaxisSamples.Count == 0)
                {
                    return null;
                }
            }
            return this.GetYaxisData();
        }

        /// <summary>
        /// Adds a 2-pixel black full-height line at pixel p; each call adds another line until
        /// RemoveAllZoomLines.
        /// </summary>
        public void DrawVerticalLine(Double p)
        {
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                Brush pointerLineBrush = new SolidColorBrush(Colors.Black);
                dc.DrawLine(new Pen(pointerLineBrush, 2),
                                new Point(p, 0),
                                new Point(p, this.ActualHeight));
                m_visualCollection.Add(visual);
                m_verticalLines.Add(visual);
            }
        }
        #endregion PUBLIC INTERFACES in HIERARCHY

        #region PRIVATE METHODS

        /// <summary>
        /// Files that no longer exist are skipped; each remaining file is deleted from disk.
        /// </summary>
        private static void DeleteFiles(IEnumerable<string> filesToDelete)
        {
            foreach (var fileName in filesToDelete)
            {
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
            }
        }
        /// <summary>
        /// Resets the data side: the registered PCM source files are deleted, the line-series data
        /// lists and Q factors are emptied, and the zoom range is set to 0..0 so the next series
        /// spans the full width.
        /// </summary>
        private void ClearData()
        {
            DeleteFiles(_pcmGraphFileMapper.Values.Select(x => x.PcmFileName));
            this.pcmDataPointsCount = 0;
            // The next AddPcmData will again set the sampling rate and windows from its file.
            _setPcmForFirstTime = true;
            if (this.m_lineGraphXYaxisSamples != null)
            {
                this.m_lineGraphXYaxisSamples.Clear();
            }
            if (this.m_LineGraphTypePerXYAxisSamples != null)
            {
                this.m_LineGraphTypePerXYAxisSamples.Clear();
            }
            this.m_lineGraphSignalCount = 0;
            if (this.m_lineGraphXYaxisData != null)
            {
                this.m_lineGraphXYaxisData.Clear();
            }
            if (this.m_lineGraphColorIndexList != null)
            {
                this.m_lineGraphColorIndexList.Clear();
            }

            QFactors.Clear();

            m_XZoomStartPoint = 0;
            m_XZoomEndPoint = 0;
        }

        /// <summary>
        /// Removes every drawn graph and its data: PCM graphs and their registry, the corner text,
        /// line-graph visuals (hidden ones included), colored bands, the parallel series lists and
        /// the key map.
        /// </summary>
        private void ClearAllGraphs()
        {
            this.RemovePcmGraphs();

            if (this.m_graphText != null)
            {
                if (this.m_visualCollection.Contains(this.m_graphText))
                {
                    this.m_visualCollection.Remove(this.m_graphText);
                }
                this.m_graphText = null;
            }

            foreach (var item in this.m_lineGraphsVisual)
            {
                this.m_visualCollection.Remove(item);
            }
            this.m_lineGraphsVisual.Clear();
            this.m_HiddenLineGraphVisuals.Clear();
            this.RemoveVerticalRectangles();

            this.m_lineGraphXYaxisSamples.Clear();
            this.m_LineGraphTypePerXYAxisSamples.Clear();

            this.m_lineGraphXYaxisData.Clear();

            this.m_lineGraphPlotIndexMap.Clear();

            this.m_lineGraphColorIndexList.Clear();

            // PCM mode gets its fixed ±1.1 limits back; other modes get 0..0 so the next line
            // series fits the limits to its data.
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

            this.m_lineGraphSignalCount = 0;
        }

        /// <summary>
        /// Builds a 12-point red Verdana message on a yellow box centered on the canvas, using the
        /// current size; the caller adds it to the collection.
        /// </summary>
        private DrawingVisual GetTextVisual(String str)
        {
            DrawingVisual visual = new DrawingVisual();

            FormattedText formatted_text = new FormattedText(
                str,
                CultureInfo.GetCultureInfo("en-us"),
                FlowDirection.LeftToRight,
                new Typeface("Verdana"),
                12,
                Brushes.Red);

            formatted_text.SetForegroundBrush(new SolidColorBrush(Colors.Red));

            using (DrawingContext dc = visual.RenderOpen())
            {
                // Centering uses the measured text size. Example: 400-wide canvas and 100-wide
                // text give x = 150.
                double cur_x = (this.ActualWidth - formatted_text.Width) / 2;
                double cur_y = (this.ActualHeight - formatted_text.Height) / 2;

                dc.DrawRectangle(
                                new SolidColorBrush(Colors.Yellow),
                                null,
                                new Rect(new Point(cur_x, cur_y), new Point(cur_x + formatted_text.Width, cur_y + formatted_text.Height)));

                dc.DrawText(formatted_text, new Point(cur_x, cur_y));
            }
            return visual;
        }

        /// <summary>
        /// Rendering at the new size is left to the delayed executer, while subscribers hear of the
        /// change at once.
        /// </summary>
        private void GraphCtrlElement_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            _delayedExecuter.Execute(() =>
            {
                UpdateWholeLayout();
            });

            if (OnSizeChanged != null)
            {
                OnSizeChanged();
            }
        }

        /// <summary>
        /// Only used when ActualWidth has been changed.
        /// </summary>
        public void UpdateWholeLayout()
        {
            // Returns at once while another redraw or an AddPcmData call is running.
            if ( _isLayoutUpdateInProgress || this.ActualWidth < 0.0 || this.ActualHeight < 0.0)
            {
                return;
            }

            // Grid first, then every PCM visual is removed and each registered PCM graph is read
            // and drawn again at the current size and window, then all line graphs are redrawn.
            this._isLayoutUpdateInProgress = true;
            this.BeginInit();
            if (!IsPreview)
            {
                DrawGridLines();
            }
            this.EndInit();
            UpdateLayout();
            foreach (var item in _pcmGraphsVisuals)
            {
                this.m_visualCollection.Remove(item);
            }
            _pcmGraphsVisuals.Clear();

            var keys = this._pcmGraphFileMapper.Keys;
            {
                // A "Rendering Graphs" message is on the canvas while the graphs are recomputed
                // and is removed when they are done.
                var visual = this.GetTextVisual("Rendering Graphs");
                this.m_visualCollection.Add(visual);
                foreach (var key in keys)
                {
                    CalculateXYDataAndDrawPcmSignal(_pcmGraphFileMapper[key]);
                }
                UpdateAllLineGraphs();
                this.m_visualCollection.Remove(visual);
                this._isLayoutUpdateInProgress = false;
            }
        }

        /// <summary>
        /// Removes all pcm graphs
        /// </summary>
        private void RemovePcmGraphs()
        {
            // Also clears the hidden-key set and the registry, so graphs added later start
            // visible.
            if (_pcmGraphsVisuals == null || _pcmGraphsVisuals.Count == 0)
            {
                this._hiddenPcmGraphsKeys.Clear();
                this._pcmGraphFileMapper.Clear();
                return;
            }

            foreach (var position in _pcmGraphsVisuals)
            {
                m_visualCollection.Remove(position);
            }
            _pcmGraphsVisuals.Clear();
            this._hiddenPcmGraphsKeys.Clear();
            this._pcmGraphsVisuals.Clear();
            this._pcmGraphFileMapper.Clear();
        }

        /// <summary>
        /// Removes all line-graph visuals, optionally refits Y, then redraws each series from its
        /// raw samples in index order so visuals line up with their series again.
        /// </summary>
        private void UpdateAllLineGraphs()
        {
            foreach (var position in this.m_lineGraphsVisual)
            {
                m_visualCollection.Remove(position);
            }
            this.m_lineGraphsVisual.Clear();

            // Y limits are widened to fit each series only while no PCM graph is present and no
            // zoom is being applied.
            if (m_onlyLineGraphsPlotted && !m_zoomInProgress)
            {
                for (int i = 0; i < m_lineGraphXYaxisSamples.Count; i++)
                {
                    SetCurYaxisLimits(m_lineGraphXYaxisSamples[i], i);
                }
            }

            for (int i = 0; i < m_lineGraphSignalCount; i++)
            {
                CalculateXYDataAndDrawLineGraph(i, m_lineGraphColorIndexList[i]);
            }

            // Going through the property stores false whatever the window.
            ShouldConvertXAxis = false;

            if (!IsPreview)
            {
                DrawGridLines();
            }
        }


        /// <summary>
        /// Draws Pcm signal
        /// </summary>
        /// <param name="graphInfo"></param>
        private void CalculateXYDataAndDrawPcmSignal(PcmGraphInfo graphInfo)
        {
            // Reads and reduces the file on the calling thread, then draws on the dispatcher at
            // Loaded priority and waits for the draw to finish.
            SaveScaledPointsInTempFile(graphInfo);

            Action action = () =>
            {
                m_drawPerformed = false;
                DrawPcmSignal(graphInfo);
            };
            // Clearing m_drawPerformed first lets DrawPcmSignal run once for this graph.
            this.Dispatcher.Invoke(action, DispatcherPriority.Loaded, null);

        }

        /// <summary>
        /// Calculates the points of the pcm signal to be drawn on screen.
        /// </summary>
        /// <param name="graphInfo"></param>
        private void SaveScaledPointsInTempFile(PcmGraphInfo graphInfo)
        {
            // A graph without a source file gets no points.
            if (string.IsNullOrEmpty(graphInfo.PcmFileName))
            {
                return;
            }
            this.pcmDataPointsCount = 0;
            // Deletes the graph's previous temp file before asking for a new temp file name.
            DeleteFiles(new[] { graphInfo.TempFileName });
            graphInfo.TempFileName = Path.GetTempFileName();
            var listOfPointsOnScreen = new List<Point>();
            try
            {
                using (BinaryReader binReader = new BinaryReader(System.IO.File.Open(graphInfo.PcmFileName, FileMode.Open)))
                {
                    // Calculate number of samples to read and seek to file pointer
                    long seekPosition = m_curPcmXMinSample * 2;
                    // Samples are 16-bit, so the byte offset of the window start is twice its
                    // sample index.
                    binReader.BaseStream.Seek(seekPosition, SeekOrigin.Begin);
                    int sampleCount = m_curPcmXMaxSample - m_curPcmXMinSample;

                    // Samples per bucket: about two buckets per pixel column, each giving a min
                    // and a max point. Example: 96000 samples on 800 pixels gives 60. Values
                    // between 0 and 1 become 1, and larger values are truncated to a whole number.
                    double skiprate = sampleCount / this.ActualWidth / 2;
                    if ((skiprate > 0) && (skiprate < 1))
                    {
                        skiprate = 1;
                    }
                    else if (skiprate > 1)
                    {
                        skiprate = Math.Truncate(skiprate);
                    }

                    int i = 0;
                    // The window end is clamped to the number of samples the file holds, so a
                    // short file ends the loop early.
                    if (m_curPcmXMaxSample > (binReader.BaseStream.Length / 2))
                    {
                        m_curPcmXMaxSample = (int)binReader.BaseStream.Length / 2;
                    }

                    // Each bucket tracks its highest and lowest screen Y point; they start at the
                    // opposite extremes so the first sample sets both.
                    Point minPoint = new Point(0, double.MaxValue);    // Contains minimum y-value point for 'skiprate' no of points
                    Point maxPoint = new Point(0, double.MinValue);    // Contains maximum y-value point for 'skiprate' no of points
                    for (long curOffset = m_curPcmXMinSample; curOffset < m_curPcmXMaxSample; curOffset++)
                    {
                        Int16 pcmVal = binReader.ReadInt16();
                        // Converts the sample to the ±1 scale and then to a screen row. Example:
                        // limits ±1.1 and height 220; 1.0 lands at (1.1 - 1) * 220 / 2.2 = 10, and
                        // 0 at 110.
                        double pcmValDouble = (pcmVal / (double)Int16.MaxValue);
                        //Like in case of volume control. Mouse coordinates on screen have to be brought
                        //to the graph level. This is the equation.
                        double cur_y = ((m_curYMaxAmp - pcmValDouble) * this.ActualHeight) / (m_curYMaxAmp - m_curYMinAmp);

                        // X is the sample's share of the window scaled to the width, so the window
                        // always fills the canvas.
                        double cur_x = ((curOffset - m_curPcmXMinSample) * this.ActualWidth) / (m_curPcmXMaxSample - m_curPcmXMinSample);

                        if (cur_y > maxPoint.Y)
                        {
                            maxPoint = new Point(cur_x, cur_y);
                        }
                        if (cur_y < minPoint.Y)
                        {
                            minPoint = new Point(cur_x, cur_y);
                        }
                        // The counter starts at 0 and restarts at 1 after each emit, so the first
                        // bucket holds skiprate + 1 samples and later ones skiprate; samples after
                        // the last full bucket are not emitted.
                        if (i == skiprate)
                        {
                            var p0 = minPoint;
                            var p1 = maxPoint;
                            // The two extremes are added in X order, so the polyline moves left to
                            // right through each bucket's peak and trough.
                            if (p0.X < p1.X)
                            {
                                listOfPointsOnScreen.Add(p0);
                                listOfPointsOnScreen.Add(p1);
                            }
                            else
                            {
                                listOfPointsOnScreen.Add(p1);
                                listOfPointsOnScreen.Add(p0);
                            }


                            pcmDataPointsCount++;
                            i = 0;

                            minPoint = new Point(0, double.MaxValue);
                            maxPoint = new Point(0, double.MinValue);

                        }

                        i++;
                    }
                    // The points are kept on the graph info, where DrawSignal reads them.
                    graphInfo.PointSeries = listOfPointsOnScreen;
                }
            }
            catch (Exception ex)
            {
                // Any read failure is shown in a message box; the graph keeps whatever point
                // series it had before.
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Draws only once per reset of m_drawPerformed, inside BeginInit/EndInit.
        /// </summary>
        private void DrawPcmSignal(PcmGraphInfo graphInfo = null)
        {
            if (this.m_drawPerformed)
            {
                return;
            }

            this.BeginInit();

            DrawSignal(graphInfo);

            this.EndInit();

            this.m_drawPerformed = true;
        }

        /// <summary>
        /// Renders a Pcm graph from its calculated points.
        /// </summary>
        /// <param name="graphInfo"></param>
        private void DrawSignal(PcmGraphInfo graphInfo)
        {
            // Draws only when the canvas has a size and the last reduction produced buckets;
            // otherwise it logs which dimension is not positive.
            if (this.ActualWidth > 0 && this.ActualHeight > 0)
            {
                if (this.pcmDataPointsCount > 0)  // if there are no samples to be plotted, this will be zero
                {
                    DrawingVisual visual = new DrawingVisual();
                    SolidColorBrush brush = new SolidColorBrush(graphInfo.LineGraphColor);
                    brush.Freeze();
                    Pen pen = new Pen(brush, 1);
                    pen.LineJoin = PenLineJoin.Round;
                    pen.StartLineCap = PenLineCap.Round;
                    pen.Freeze();
                    using (DrawingContext dc = visual.RenderOpen())
                    {
                        // setting the guideline
                        double[] xLines = { 0.5 };
                        // A guideline at 0.5 snaps the one-pixel lines to device pixels.
                        double[] yLines = { 0.5 };
                        var guidelineSet = new GuidelineSet(xLines, yLines);
                        dc.PushGuidelineSet(guidelineSet);

                        for (int i = 1; i < graphInfo.PointSeries.Count; i++)
                        {
                            var p1 = graphInfo.PointSeries[i - 1];
                            var p2 = graphInfo.PointSeries[i];
                            dc.DrawLine(pen, p1, p2);
                        }
                        dc.Pop();
                    }
                    // HashSet.Add returns false for a visual already present, so a visual is added
                    // to the canvas at most once; GraphIndex records its position in the
                    // collection at that moment.
                    if (this._pcmGraphsVisuals.Add(visual))
                    {
                        m_visualCollection.Add(visual);
                        graphInfo.GraphIndex = m_visualCollection.Count - 1;
                        graphInfo.Visual = visual;
                        this.UpdateHiddenPcmGraphs(graphInfo.Key, visual);
                    }

                    // The first drawn PCM graph removes the message shown by SetCanvasText.
                    if (m_RecordingTextRendered)
                    {
                        m_visualCollection.Remove(this.m_canvasText);
                        m_RecordingTextRendered = false;
                    }
                }
            }
            else
            {
                if (0 >= this.ActualHeight)
                {
                    Diagnostics.Logging.Logger.Instance.Log(Diagnostics.Logging.LogMsgTypes.Error, this.GetType().Name, "ActualHeight of Canvas = " + this.ActualHeight);
                }
                if (0 >= this.ActualWidth)
                {
                    Diagnostics.Logging.Logger.Instance.Log(Diagnostics.Logging.LogMsgTypes.Error, this.GetType().Name, "ActualWidth of Canvas =" + this.ActualWidth);
                }
                else
                {
                    Diagnostics.Logging.Logger.Instance.Log(Diagnostics.Logging.LogMsgTypes.Error, this.GetType().Name, "None of them are zero. Don't know why it came here");
                }

            }
        }


        /// <summary>
        /// Registers the graph under a new GUID so it cannot collide with a caller's key, then
        /// reads and draws it at the current window.
        /// </summary>
        public void AddSignalToPreviewWindow(PcmGraphInfo graphInfo, double scaleFactor)
        {
            var previewKey = Guid.NewGuid().ToString();
            this._pcmGraphFileMapper.Add(previewKey, graphInfo);
            CalculateXYDataAndDrawPcmSignal(graphInfo);
        }

        /// <summary>
        /// Keeps a freshly rendered pcm graph hidden if its key was hidden before.
        /// </summary>
        /// <param name="key">Key of the pcm graph</param>
        /// <param name="visual">Visual</param>
        private void UpdateHiddenPcmGraphs(string key, DrawingVisual visual)
        {
            // A graph whose key was hidden is taken off the canvas right after being drawn.
            if (_hiddenPcmGraphsKeys.Contains(key))
            {
                m_visualCollection.Remove(visual);
            }
        }
        #endregion

        #region CTOR+DTOR
        /// <summary>
        /// All the parallel line-graph lists start empty and aligned; Y and X plot scales start
        /// linear and the graph type starts as NONE.
        /// </summary>
        public GraphCtrlCanvasV3()
        {
            // Create a collection of child visual objects.
            this.m_visualCollection = new VisualCollection(this);
            // Resizing triggers a full redraw through the delayed executer.
            this.SizeChanged += new SizeChangedEventHandler(GraphCtrlElement_SizeChanged);
            this.m_lineGraphXYaxisSamples = new List<List<KeyValuePair<double, double>>>();
            this.m_LineGraphTypePerXYAxisSamples = new List<LINE_GRAPH_TYPE>();
            this.m_lineGraphType = LINE_GRAPH_TYPE.NONE;
            this.m_lineGraphXYaxisData = new List<List<KeyValuePair<double, double>>>();
            this.m_lineGraphColorIndexList = new List<Color>();
            this.m_lineGraphsVisual = new List<DrawingVisual>();
            this.m_HiddenLineGraphVisuals = new Dictionary<int, DrawingVisual>();
            QFactors = new List<uint?>();
            this.m_lineGraphPlotIndexMap = new Dictionary<String, int>();
            m_verticalLines = new List<Visual>();
            m_VerticalRectangles = new Dictionary<Visual, KeyValuePair<double, double>>();
            m_YLineGraphPlotScaleType = PLOT_SCALE_TYPE.Y_LINEAR;
            m_XLineGraphPlotScaleType = PLOT_SCALE_TYPE.X_LINEAR;

            // Keeps drawing that reaches past the canvas edges, such as zoomed-in graphs, inside
            // the visible area.
            this.ClipToBounds = true;
            IsGraphUsedByRtmSpecView = false;
        }

        /// <summary>
        /// Runs on finalization and deletes from disk both the temp files and the source files of
        /// the PCM graphs still registered.
        /// </summary>
        ~GraphCtrlCanvasV3()
        {
            var filesToDelete = new List<string>();
            filesToDelete.AddRange(_pcmGraphFileMapper.Values.Select(x => x.TempFileName));
            filesToDelete.AddRange(_pcmGraphFileMapper.Values.Select(x => x.PcmFileName));
            DeleteFiles(filesToDelete);
        }

        /// <summary>
        /// Draws the grid into the shared grid visual and adds that visual to the collection only
        /// the first time.
        /// </summary>
        private void DrawGridLines()
        {
            // Scaled types read their X range from the first series, so the grid waits until one
            // exists.
            if (this.m_lineGraphType == LINE_GRAPH_TYPE.X_LINEAR_SCALED || this.m_lineGraphType == LINE_GRAPH_TYPE.X_LOGARITHMIC_SCALED)
            {
                if (this.m_lineGraphXYaxisSamples.Count <= 0)
                {
                    return;
                }
            }

            bool isNew = false;
            if (m_gridLinesVisual == null)
            {
                this.m_gridLinesVisual = new DrawingVisual();
                isNew = true;
            }
            else
            {
                // Render content is replaced when ExtendedCalculateLinePlacement reopens the
                // visual, so earlier lines do not remain.
                m_gridLinesVisual.Children.Clear();
            }

            ExtendedCalculateLinePlacement();

            if(isNew)
                m_visualCollection.Add(this.m_gridLinesVisual);
        }
        /// <summary>
        /// Recomputes one series' pixel data for the current window and Y limits and adds a new
        /// visual for it.
        /// </summary>
        private void CalculateXYDataAndDrawLineGraph(int index, Color clr)
        {
            m_lineGraphXYaxisData[index].Clear();
            CalcLineGraphXYaxis(index);
            DrawLineGraph(index, clr);
        }
        /// <summary>
        /// Converts one series to pixels. Both X and Y are scaled to the canvas so that the
        /// window's first and last samples touch the left and right edges.
        /// </summary>
        private void CalcLineGraphXYaxis(int index)
        {
            if (m_lineGraphXYaxisSamples == null)
            {
                return;
            }

            if (m_lineGraphXYaxisSamples.Count < index)
            {
                return;
            }

            // The window end is clamped to the series' last index. Example: a 50-point series with
            // window end 99 gets 49. This changes the shared window for every series drawn after
            // it.
            if (m_lineGraphXYaxisSamples[index].Count <= m_curLineGraphXMaxSample)
            {
                m_curLineGraphXMaxSample = m_lineGraphXYaxisSamples[index].Count - 1;
            }

            double xPos = 0;
            double yPos = 0;
            double yVal = 0;

            // The series must be in the current X form before the bounds are read, and the
            // conversion can move the window start past a -Infinity sample.
            ConvertXAxis(index);

            // Calculate x and y axis co-ordinates
            KeyValuePair<double, double> pCurVal, val;
            // The first visible sample is both the first point and the left reference for X
            // scaling.
            pCurVal = m_lineGraphXYaxisSamples[index][m_curLineGraphXMinSample];           //0
            val = m_lineGraphXYaxisSamples[index][m_curLineGraphXMinSample];
            KeyValuePair<double, double> pairMaxVal = m_lineGraphXYaxisSamples[index][m_curLineGraphXMaxSample];
            int maxSample = m_curLineGraphXMaxSample;

            yVal = ConvertToLineGraphPlotType(pCurVal.Value, index);

            // Example: window X values 10..20 on a 500-pixel canvas; a sample with X 15 lands at
            // pixel 250.
            xPos = ((pCurVal.Key - val.Key) * this.ActualWidth) / (pairMaxVal.Key - val.Key);
            // Same top-down Y mapping as for PCM. Example: limits -7..13, height 200, value 3
            // lands at (13 - 3) * 200 / 20 = 100.
            yPos = ((m_curYMaxAmp - yVal) * this.ActualHeight) / (m_curYMaxAmp - m_curYMinAmp);

            m_lineGraphXYaxisData[index].Add(new KeyValuePair<double, double>(xPos, yPos));

            if (m_lineGraphXYaxisSamples[index].Count < m_curLineGraphXMaxSample)
            {
                maxSample = m_lineGraphXYaxisSamples[index].Count;
            }

            // The loop includes the window end, so the last visible sample lands on the right
            // edge.
            for (int i = m_curLineGraphXMinSample + 1; i <= maxSample; i++)
            {
                pCurVal = m_lineGraphXYaxisSamples[index][i];

                yVal = ConvertToLineGraphPlotType(pCurVal.Value, index);

                xPos = ((pCurVal.Key - val.Key) * this.ActualWidth) / (pairMaxVal.Key - val.Key);
                yPos = ((m_curYMaxAmp - yVal) * this.ActualHeight) / (m_curYMaxAmp - m_curYMinAmp);

                m_lineGraphXYaxisData[index].Add(new KeyValuePair<double, double>(xPos, yPos));
            }
        }

        /// <summary>
        /// Converts a raw Y into the value the Y axis shows: optional Q-format scaling first, then
        /// the current Y scale type.
        /// </summary>
        private double ConvertToLineGraphPlotType(double y, int index)
        {
            double yVal = 0;

            // Fixed-point scaling. Example: Q 15 and raw 16384 give 16384 / 32768 = 0.5.
            if (QFactors[index].HasValue)
            {
                y *= Math.Pow(2, (-1 * (int)QFactors[index].Value));
            }

            switch (m_YLineGraphPlotScaleType)
            {
                case PLOT_SCALE_TYPE.Y_LINEAR:
                    yVal = y;
                    break;

                // Decibel scales use the magnitude; a zero becomes -100 instead of negative
                // infinity. Example: 20 * log10(0.5) ≈ -6.02.
                case PLOT_SCALE_TYPE.Y_MUL_10LOG10:
                    if (y == 0)
                    {
                        yVal = -100;
                    }
                    else
                    {
                        yVal = 10 * Math.Log10(Math.Abs(y));
                    }
                    break;

                case PLOT_SCALE_TYPE.Y_MUL_20LOG10:
                    if (y == 0)
                    {
                        yVal = -100;
                    }
                    else
                    {
                        yVal = 20 * Math.Log10(Math.Abs(y));
                    }
                    break;

                default:
                    yVal = y;
                    break;
            }

            return yVal;
        }

        /// <summary>
        /// Returns Double.MinValue for an empty list; GetMinValue_Y below returns Double.MaxValue
        /// in that case.
        /// </summary>
        private double GetMaxValue_Y(List<KeyValuePair<double, double>> list)
        {
            double maxValY = Double.MinValue;

            foreach (KeyValuePair<double, double> point in list)
            {
                if (point.Value > maxValY)
                {
                    maxValY = point.Value;
                }
            }

            return maxValY;
        }

        private double GetMinValue_Y(List<KeyValuePair<double, double>> list)
        {
            double minValY = Double.MaxValue;

            foreach (KeyValuePair<double, double> point in list)
            {
                if (point.Value < minValY)
                {
                    minValY = point.Value;
                }
            }

            return minValY;
        }

        /// <summary>
        /// Widens the shared Y limits to cover one series after Q scaling and plot-scale
        /// conversion. Returns true when the limits changed, so callers redraw every line graph,
        /// and false when the series already fitted.
        /// </summary>
        private bool SetCurYaxisLimits(List<KeyValuePair<double, double>> list, int index)
        {
            double maxVal = GetMaxValue_Y(list);
            double minVal = GetMinValue_Y(list);

            double maxValConv = ConvertToLineGraphPlotType(maxVal, index);
            double minValConv = ConvertToLineGraphPlotType(minVal, index);

            // A series inside the current limits leaves them alone, unless the limits are a single
            // value.
            if (m_curYMaxAmp >= maxValConv && m_curYMinAmp <= minValConv)
            {
                // Equal limits would divide by zero in tick and pixel math; spreading them by 10
                // each way keeps the graph visible. Example: 0..0 becomes -10..10.
                if (m_curYMaxAmp == m_curYMinAmp)//to avoid divide by zero from ticks calculation, to avoid line graph disappear
                {
                    m_curYMaxAmp += 10;
                    m_curYMinAmp -= 10;

                    return true;
                }

                return false;
            }

            // With one series the limits are fitted to it exactly. Example: a constant series at 3
            // gives 3..3, then -7..13.
            if (m_lineGraphSignalCount == 1)
            {
                m_curYMaxAmp = maxValConv;
                m_curYMinAmp = minValConv;
                if (m_curYMaxAmp == m_curYMinAmp)//to avoid divide by zero from ticks calculation, to avoid line graph disappear
                {
                    m_curYMaxAmp += 10;
                    m_curYMinAmp -= 10;
                }
            }
            else
            {
                // 0..0 means no limits yet, so they are taken from this series; otherwise each end
                // only grows outward.
                if (m_curYMaxAmp == 0 && m_curYMinAmp == 0)
                {
                    m_curYMaxAmp = maxValConv;
                    m_curYMinAmp = minValConv;
                }
                else
                {
                    if (m_curYMaxAmp < maxValConv)
                        m_curYMaxAmp = maxValConv;
                    if (m_curYMinAmp > minValConv)
                        m_curYMinAmp = minValConv;
                }
            }

            return true;
        }

        /// <summary>
        /// Renders one of the series of line graphs.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="clr"></param>
        private void DrawLineGraph(int index, Color clr)
        {
            double xPos1 = 0;
            double yPos1 = 0;
            DrawingVisual renderingVisual = new DrawingVisual();
            using (DrawingContext dc = renderingVisual.RenderOpen())
            {
                double xPos3, yPos3;
                // Needs at least one pixel point; the first point starts the polyline.
                KeyValuePair<double, double> p1 = m_lineGraphXYaxisData[index][0];
                xPos1 = p1.Key;
                KeyValuePair<double, double> val1 = m_lineGraphXYaxisData[index][0];
                yPos1 = val1.Value;
                for (int i = 1; i < m_lineGraphXYaxisData[index].Count; i++)
                {
                    KeyValuePair<double, double> val2 = m_lineGraphXYaxisData[index][i];
                    xPos3 = val2.Key;
                    yPos3 = m_lineGraphXYaxisData[index][i].Value;
                    Brush lineBrush = new SolidColorBrush(clr);
                    dc.DrawLine(new Pen(lineBrush, 0.8),
                                new Point(xPos1, yPos1),
                                new Point(xPos3, yPos3));
                    xPos1 = xPos3;
                    yPos1 = yPos3;
                }
            }
            // The lines are rendered once into a 96-dpi bitmap of the canvas size, and only that
            // bitmap is kept on the canvas. The visual is therefore a fixed raster and must be
            // rebuilt after a resize or window change.
            RenderTargetBitmap rtb = null;
            if ((int)this.ActualWidth > 0 && (int)this.ActualHeight > 0)
            {
                rtb = new RenderTargetBitmap((int)this.ActualWidth, (int)this.ActualHeight, 96, 96, PixelFormats.Pbgra32);
                rtb.Render(renderingVisual);
            }
            // With a zero-size canvas no bitmap is made and an empty visual is still added, so the
            // visual list stays aligned with the series.
            DrawingVisual final = new DrawingVisual();
            using (var thedc = final.RenderOpen())
            {
                if (rtb != null)
                {
                    var dirtyrect = new Rect(0, 0, this.ActualWidth, this.ActualHeight);
                    thedc.DrawImage(rtb, dirtyrect);
                }
            }
            // Appended at the end of the visual list, so the index matches the series only when
            // the list was cleared first or already holds one visual per earlier series.
            m_visualCollection.Add(final);
            m_lineGraphsVisual.Add(final);
            UpdateHiddenLineGraphs(index, final);
        }

        /// <summary>
        /// WPF reaches the children through these overrides; an index outside the collection throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        protected override Visual GetVisualChild(Int32 index)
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

        #endregion PRIVATE METHODS

        /// <summary>
        /// Shows a 12-point Verdana label at (3, 3) and replaces any earlier label; the work runs
        /// synchronously on the dispatcher.
        /// </summary>
        public void SetGraphText(String str)
        {
            Action action = () =>
                {
                    DrawingVisual visual = new DrawingVisual();

                    using (DrawingContext dc = visual.RenderOpen())
                    {
                        FormattedText formatted_text = new FormattedText(
                            str,
                            CultureInfo.GetCultureInfo("en-us"),
                            FlowDirection.LeftToRight,
                            new Typeface("Verdana"),
                            12,
                            Brushes.Red);
                        // This overrides the brush given to the constructor, so the label is
                        // black.
                        formatted_text.SetForegroundBrush(new SolidColorBrush(Colors.Black));

                        double cur_x = 3;
                        double cur_y = 3;
                        dc.DrawText(formatted_text, new Point(cur_x, cur_y));
                    }

                    if (this.m_graphText != null)
                    {
                        if (this.m_visualCollection.Contains(this.m_graphText))
                        {
                            this.m_visualCollection.Remove(this.m_graphText);
                        }
                    }
                    this.m_visualCollection.Add(visual);

                    this.m_graphText = visual;
                };

            this.Dispatcher.Invoke(action);
        }

        /// <summary>
        /// Rewrites one series' X values when its recorded form differs from the current type: 10^X
        /// when switching to X_LINEAR_SCALED and log10(X) when switching to X_LOGARITHMIC_SCALED.
        /// Other types leave the series unchanged.
        /// </summary>
        private void ConvertXAxis(int index)
        {
            if (this.m_LineGraphTypePerXYAxisSamples[index] != this.m_lineGraphType)
            {
                switch (this.m_lineGraphType)
                {
                    case LINE_GRAPH_TYPE.X_LINEAR_SCALED:
                        this.m_curLineGraphXMinSample = 0;
                        this.m_LineGraphTypePerXYAxisSamples[index] = LINE_GRAPH_TYPE.X_LINEAR_SCALED;

                        List<KeyValuePair<double, double>> list_linear = new List<KeyValuePair<double, double>>();
                        foreach (KeyValuePair<double, double> pair in this.m_lineGraphXYaxisSamples[index])
                        {
                            // Going back to linear resets the window start to 0. Example: stored
                            // -Infinity, 1, 2 become 0, 10, 100.
                            list_linear.Add(new KeyValuePair<double, double>(Math.Pow(10, pair.Key), pair.Value));
                        }
                        this.m_lineGraphXYaxisSamples[index] = list_linear;
                        break;

                    case LINE_GRAPH_TYPE.X_LOGARITHMIC_SCALED:
                        this.m_LineGraphTypePerXYAxisSamples[index] = LINE_GRAPH_TYPE.X_LOGARITHMIC_SCALED;

                        List<KeyValuePair<double, double>> list_logscale = new List<KeyValuePair<double, double>>();
                        foreach (KeyValuePair<double, double> pair in this.m_lineGraphXYaxisSamples[index])
                        {
                            // Example: X values 0, 10, 100 become -Infinity, 1, 2.
                            list_logscale.Add(new KeyValuePair<double, double>(Math.Log10(pair.Key), pair.Value));
                        }
                        this.m_lineGraphXYaxisSamples[index] = list_logscale;

                        //0 maps to -Infinity, which is not correct. We do not wish to show -Infinity. Hence, skipping the first sample
                        if (Double.IsInfinity(this.m_lineGraphXYaxisSamples[index][m_curLineGraphXMinSample].Key))
                        {
                            // A leading -Infinity cannot be placed on the axis, so the window
                            // starts one sample later.
                            this.m_curLineGraphXMinSample += 1;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// A drawn band's color, visual and pixel edges; only left and right are used by
        /// IsXinSelectedRegion.
        /// </summary>
        public struct RectStruct
        {
            public Color c;
            public Visual v;
            public double left, right, top, bottom;
        }

        /// <summary>
        /// Hides or shows one line graph by key. Hiding moves its visual into
        /// m_HiddenLineGraphVisuals and leaves a null slot; showing puts the same visual back at
        /// the end of the collection. Unknown keys and repeated requests do nothing.
        /// </summary>
        public void ModifyLineGraphVisibility(String key, obviro.mm.avt.GenericControls.GraphViewV2.LineGraphProperties.LINE_VISIBILITY visibility)
        {
            // Determine the position of the line graph by referring to the dictionary
            int index = -1;
            foreach (String k in m_lineGraphPlotIndexMap.Keys)
            {
                if (k == key)
                {
                    index = m_lineGraphPlotIndexMap[k];
                    break;
                }
            }

            if (index >= 0)
            {
                switch (visibility)
                {
                    case obviro.mm.avt.GenericControls.GraphViewV2.LineGraphProperties.LINE_VISIBILITY.HIDE:        // Hide
                        // Hiding an already hidden graph is ignored, which keeps its stored
                        // visual.
                        if (!m_HiddenLineGraphVisuals.Keys.Contains(index))
                        {
                            {
                                DrawingVisual visual = m_lineGraphsVisual[index];
                                m_HiddenLineGraphVisuals.Add(index, visual);
                                m_visualCollection.Remove(visual);

                                m_lineGraphsVisual[index] = null;
                            }
                        }
                        break;

                    case obviro.mm.avt.GenericControls.GraphViewV2.LineGraphProperties.LINE_VISIBILITY.SHOW:        // Show
                        // Only a graph hidden through this method can be shown again.
                        if (m_HiddenLineGraphVisuals.Keys.Contains(index))
                        {
                            m_visualCollection.Add(m_HiddenLineGraphVisuals[index]);
                            m_lineGraphsVisual[index] = m_HiddenLineGraphVisuals[index];

                            m_HiddenLineGraphVisuals.Remove(index);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Call whenever all graphs need to be updated
        /// </summary>
        /// <param name="index">index of the graph</param>
        /// <param name="visual">Visual</param>
        private void UpdateHiddenLineGraphs(int index, DrawingVisual visual)
        {
            //Used to update while ModifyLineGraphVisibility was called before rendering of graph
            if (m_HiddenLineGraphVisuals.ContainsKey(index))
            {
                // When a hidden series is redrawn, the new visual replaces the stored one and is
                // taken off the canvas at once, so it stays hidden and SHOW brings back the
                // current drawing.
                m_HiddenLineGraphVisuals[index] = visual;
                m_visualCollection.Remove(visual);
                m_lineGraphsVisual[index] = null;
            }
        }

        /// <summary>
        /// Updates the PCM and Line Graphs for limits being changed.
        /// </summary>
        /// <param name="delta">Amount by which the limits should be increased.</param>
        public void PanX(int delta)
        {
            // Shifts the visible window of the current type by delta samples. A shift that would
            // go below 0 or past the original end is refused with no redraw. Example: window
            // 100..200, delta 50, original end 1000 gives 150..250.
            switch (m_lineGraphType)
            {
                case LINE_GRAPH_TYPE.PCM:
                    if (m_curPcmXMinSample + delta < 0)
                        return;
                    if (m_curPcmXMaxSample + delta > m_orgPcmXMaxSample)
                        return;

                    m_curPcmXMinSample += delta;
                    m_curPcmXMaxSample += delta;
                    break;

                case LINE_GRAPH_TYPE.X_LINEAR_SCALED:
                case LINE_GRAPH_TYPE.X_LINE_TIME:
                case LINE_GRAPH_TYPE.X_LOGARITHMIC_SCALED:
                    if (m_curLineGraphXMinSample + delta < 0)
                        return;
                    if (m_curLineGraphXMaxSample + delta > m_orgLineGraphXMaxSample)
                        return;

                    m_curLineGraphXMinSample += delta;
                    m_curLineGraphXMaxSample += delta;
                    break;
            }

            UpdateWholeLayout();
        }

        /// <summary>
        /// Updates the PCM and Line Graphs for limits being changed.
        /// </summary>
        /// <param name="delta">Amount by which the limits should be increased.</param>
        public void PanY(double delta)
        {
            // Moves both Y limits by delta with no bounds check and redraws; the line graphs keep
            // the moved limits only while a PCM graph is present, since otherwise
            // UpdateAllLineGraphs refits them.
            m_curYMinAmp += delta;
            m_curYMaxAmp += delta;

            UpdateWholeLayout();
        }

        /// <summary>
        /// Set by the tick calculation from the chosen label step; read it after the tick
        /// dictionary has been computed.
        /// </summary>
        public uint X_NumberOfFractionalDigits
        {
            get
            {
                return m_XNumberOfFractionalDigits;
            }
            private set
            {
                m_XNumberOfFractionalDigits = value;
            }
        }

        public uint Y_NumberOfFractionalDigits
        {
            get
            {
                return m_YNumberOfFractionalDigits;
            }
            private set
            {
                m_YNumberOfFractionalDigits = value;
            }
        }

        /// <summary>
        /// The current preview band; null when none is drawn, which makes IsXinSelectedRegion
        /// return false.
        /// </summary>
        private Visual m_selectedRegionVisual = null;
        private RectStruct m_selectedRegionRectS;
    }
}
