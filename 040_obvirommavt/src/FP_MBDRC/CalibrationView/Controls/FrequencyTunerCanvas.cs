/*
 * Draws an interactive tuning graph for a set of bands. The X axis is log base 10 from 40 up to
 * half the sampling rate, and the Y axis is linear from -24 to 24. Each divider frequency is a
 * vertical line, and each band's gain is a translucent polygon from the bottom edge up to its gain
 * height. UpdateMBDRCData builds the FrequencyPoint and GainPoint lists and relays their change
 * events. UpdateWholeLayout draws the grid at once and queues the lines and polygons on the
 * dispatcher. Mouse down picks a line, a gain rectangle or a polygon; mouse move drags or sets the
 * hover cursor; mouse up and leave end the drag. Every visual lives in m_visualCollection, which
 * WPF reads through GetVisualChild and VisualChildrenCount.
 */
namespace obviro.mm.avt.FP_MBDRC.CalibrationView.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Linq;
    using System.Globalization;

    using obviro.mm.avt.Diagnostics.Logging;
    using obviro.mm.avt.GenericControls.GraphView;
    using obviro.mm.avt.MBDRCFeaturePlugin;
    using static obviro.mm.avt.MBDRCFeaturePlugin.XOverFrequenciesUIParam;
    using static obviro.mm.avt.MBDRCFeaturePlugin.SubBandDRCConfigUIParam;

    /// <summary>
    /// Each point keeps its own DrawingVisual, and redrawing a point removes that visual from the
    /// collection and adds a fresh one.
    /// </summary>
    internal sealed class FrequencyTunerCanvas : Canvas
    {
        private const string _TAG = "GraphCtrlCanvas";

        /// <summary>
        /// visuals that are contained on the control
        /// </summary>
        private VisualCollection m_visualCollection;
        /// <summary>
        /// Only UpdateSamplingRate stores this; the X range is taken from the samplingRate argument
        /// of UpdateMBDRCData instead.
        /// </summary>
        private uint m_samplingRate;
        /// <summary>
        /// Always the first child in m_visualCollection; DrawGridLines rerenders it in place rather
        /// than replacing it.
        /// </summary>
        private DrawingVisual m_gridLinesVisual;
        /// <summary>
        /// Frequency point k is the right edge of gain region k and the left edge of gain region
        /// k+1, so this list holds one entry fewer than m_lstGainPts.
        /// </summary>
        private List<FrequencyPoint> m_lstFreqBands;
        /// <summary>
        /// One entry per band, in band order; the index is passed back in OnGainValueChanged.
        /// </summary>
        private List<GainPoint> m_lstGainPts;

        /// <summary>
        /// The array of X axis divisions
        /// </summary>
        private float[] m_xDivArray;

        /// <summary>
        /// The array of supported divisions
        /// </summary>
        private float[] m_xSupportedDivArray;

        /// <summary>
        /// Array of Y axis divisions
        /// </summary>
        private float[] m_yDivArray;

        /// <summary>
        /// Maps the X pixel of each vertical grid line to its label, such as "512" or "2k";
        /// DrawGridLines rebuilds it.
        /// </summary>
        private Dictionary<double, string> m_xAxisData;

        /// <summary>
        /// Maps the Y pixel of each horizontal grid line to its label; DrawGridLines rebuilds it.
        /// </summary>
        private Dictionary<double, string> m_yAxisData;

        /// <summary>
        /// Set only when mouse down starts a drag on a line or a gain rectangle; clicking a polygon
        /// body selects it without setting this.
        /// </summary>
        private bool _leftButtonPressed;

        /// <summary>
        /// Index into m_lstFreqBands being dragged; Int32.MinValue means none, and the code tests
        /// for a valid index with &gt;= 0.
        /// </summary>
        private int _curFreqIdx;

        /// <summary>
        /// Index into m_lstGainPts being dragged, using the same Int32.MinValue convention.
        /// </summary>
        private int _curGainIdx;

        /// <summary>
        /// Index of the highlighted polygon, drawn at opacity 0.8; Int32.MinValue means none.
        /// </summary>
        private int _curSelectedGainPolygonIdx;

        /// <summary>
        /// The setter raises OnGainSelectionChanged on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        private int CurSelectedGainPolygonIdx
        {
            get
            {
                return _curSelectedGainPolygonIdx;
            }
            set
            {
                _curSelectedGainPolygonIdx = value;

                if (null != OnGainSelectionChanged)
                {
                    OnGainSelectionChanged(_curSelectedGainPolygonIdx);
                }
            }
        }

        public event OnGainSelectionChangedDelegate OnGainSelectionChanged;

        /// <summary>
        /// event handler for frequency value changed on Canvas
        /// </summary>
        public event NotifyFreqValueChange OnFreqValueChanged;
        /// <summary>
        /// Relayed from the GainPoint setter, so it fires on each mouse move during a gain drag.
        /// </summary>
        public event NotifyGainValueChange OnGainValueChanged;

        /// <summary>
        /// Raised after a resize has cleared and relaid out the graph.
        /// </summary>
        public event OnSizeChangedDelegate OnSizeChanged;

        /// <summary>
        /// The minimum X value that can be shown on the Graph
        /// </summary>
        private float m_intXMin = 40;

        /// <summary>
        /// The max X value that can be shown on the graph
        /// </summary>
        private float m_intXMax = 24000;

        /// <summary>
        /// The minimum Y value that can be plotted on the graph
        /// </summary>
        private float m_intYMin = -24;

        /// <summary>
        /// The maximum y value that can be plotted on the graph
        /// </summary>
        private float m_intYMax = 24;

        /// <summary>
        /// The Log base, to show divisions
        /// </summary>
        private double m_logBase = 10;

        /// <summary>
        /// Constructor
        /// </summary>
        public FrequencyTunerCanvas()
        {
            // initialize a visual collection on this canvas. The visual collection holds all visuals
            // on this element
            m_visualCollection = new VisualCollection(this);

            // initialize the grid lines visual
            m_gridLinesVisual = new DrawingVisual();

            // add the grid lines visual to the visual collection
            m_visualCollection.Add(m_gridLinesVisual);

            // initialize Dictionary Axis data
            m_xAxisData = new Dictionary<double, string>();
            m_yAxisData = new Dictionary<double, string>();

            // Index of current freq point under edit is invalid 
            _curFreqIdx = Int32.MinValue;

            // Index of current gain point under edit is invalid 
            _curGainIdx = Int32.MinValue;

            // No polygon is highlighted until the user clicks one.
            _curSelectedGainPolygonIdx = Int32.MinValue;

            // initialize the X values array
            // need to initialize these values here
            m_xDivArray = new float[9];

            // Default divisions; UpdateMBDRCData replaces this array with a trimmed copy of
            // m_xSupportedDivArray.
            m_xDivArray[0] = 64;
            m_xDivArray[1] = 128;
            m_xDivArray[2] = 256;
            m_xDivArray[3] = 512;
            m_xDivArray[4] = 1000;
            m_xDivArray[5] = 2000;
            m_xDivArray[6] = 4000;
            m_xDivArray[7] = 8000;
            m_xDivArray[8] = 16000;

            // initialize the supported divisions array
            m_xSupportedDivArray = new float[11];

            // Candidate divisions; UpdateMBDRCData keeps only values at or below m_intXMax.
            m_xSupportedDivArray[0] = 64;
            m_xSupportedDivArray[1] = 128;
            m_xSupportedDivArray[2] = 256;
            m_xSupportedDivArray[3] = 512;
            m_xSupportedDivArray[4] = 1000;
            m_xSupportedDivArray[5] = 2000;
            m_xSupportedDivArray[6] = 4000;
            m_xSupportedDivArray[7] = 8000;
            m_xSupportedDivArray[8] = 16000;
            m_xSupportedDivArray[9] = 32000;
            m_xSupportedDivArray[10] = 64000;

            // initialize the Y values array
            // need to initialize these values here
            m_yDivArray = new float[9];
            // Horizontal grid every 6 units, matching the m_intYMin..m_intYMax range.
            m_yDivArray[0] = -24;
            m_yDivArray[1] = -18;
            m_yDivArray[2] = -12;
            m_yDivArray[3] = -6;
            m_yDivArray[4] = 0;
            m_yDivArray[5] = 6;
            m_yDivArray[6] = 12;
            m_yDivArray[7] = 18;
            m_yDivArray[8] = 24;

            // Register for some events
            this.SizeChanged += new SizeChangedEventHandler(GraphCtrlElement_SizeChanged);
            // Mouse handlers form a small state machine: down selects, move drags or hovers, up
            // and leave reset.
            this.MouseMove += new MouseEventHandler(FrequencyTunerCanvas_MouseMove);
            this.MouseDown += new MouseButtonEventHandler(FrequencyTunerCanvas_MouseDown);
            this.MouseUp += new MouseButtonEventHandler(FrequencyTunerCanvas_MouseUp);
            this.MouseLeave += new MouseEventHandler(FrequencyTunerCanvas_MouseLeave);

            // Initialize the lists which hold the points of curves
            m_lstFreqBands = new List<FrequencyPoint>();
            m_lstGainPts = new List<GainPoint>();
        }

        ~FrequencyTunerCanvas()
        {
        }

        /// <summary>
        /// Replaces the whole model: numBands - 1 frequency points, one gain point per DRC config
        /// entry, X max set to half the sampling rate, then a relayout. If either data object is
        /// null, nothing changes.
        /// </summary>
        public void UpdateMBDRCData(uint numBands, uint samplingRate, PerChannelFilterXOverFrequencies xOverFreqData, PerChannelSubBandDRCConfig configData)
        {
            if (null == xOverFreqData || null == configData)
            {
                return;
            }

            // Integer division of the uint, e.g. 48000 gives 24000 and 44100 gives 22050.
            m_intXMax = samplingRate / 2;

            //trim array based on sampling rates supported
            var newArray = new List<float>();
            foreach (float value in m_xSupportedDivArray)
            {
                float val = (float)value;
                if (val <= m_intXMax)
                {
                    newArray.Add(val);
                }
            }

            // For 48000 this keeps 64 through 16000 (nine values); for 96000 it also keeps 32000.
            m_xDivArray = newArray.ToArray<float>();

            // Must run before the lists are cleared, because ClearAllGraphs finds the visuals
            // through the points in those lists.
            ClearAllGraphs();

            m_lstFreqBands.Clear();
            m_lstGainPts.Clear();

            // One point per boundary between adjacent bands; for example, 4 bands give points 0..2
            // from the first three XOverFrequencies entries.
            for (int i = 0; i < numBands - 1; i++)
            {
                var xOverData = xOverFreqData.XOverFrequencies.ElementAt(i);

                FrequencyPoint p = new FrequencyPoint(i, xOverData.XOverFreq);
                // Each point's change is forwarded with its index through fp_FrequencyValueChanged
                // to OnFreqValueChanged.
                p.FrequencyValueChanged += new NotifyFreqValueChange(fp_FrequencyValueChanged);
                m_lstFreqBands.Add(p);

                
            }

            //
            //     /*\
            //      / \
            //     /****\
            //    /      \
            //    
            //    100 200 300 400 (xovers = 4)
            
            int j = 0;
            // The gain count comes from DRCConfigData, not from numBands, yet the drawing code
            // indexes m_lstFreqBands[i - 1] and [i] for middle bands. The config therefore needs
            // one more entry than there are frequency points.
            foreach (var gain in configData.DRCConfigData)
            {
                GainPoint g = new GainPoint(j, (float)gain.Drc_makeup_gain);
                g.GainValueChanged += new NotifyGainValueChange(gp_GainValueChanged);
                m_lstGainPts.Add(g);
                j++;
            }

            // update the layout so that all UI elements are updated
            UpdateWholeLayout();
        }

        /// <summary>
        /// Forwards a GainPoint change with its band index to subscribers of this canvas.
        /// </summary>
        private void gp_GainValueChanged(int index, float value)
        {
            if (null != OnGainValueChanged)
            {
                OnGainValueChanged(index, value);
            }
        }

        /// <summary>
        /// Forwards a FrequencyPoint change with its index to subscribers of this canvas.
        /// </summary>
        private void fp_FrequencyValueChanged(int index, long value)
        {
            if (null != OnFreqValueChanged)
            {
                OnFreqValueChanged(index, value);
            }
        }

        /// <summary>
        /// This event is called whenever mouse-up happens on this Canvas
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">Mouse related arguments</param>
        private void FrequencyTunerCanvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Ends any drag. The last value set by MouseMove stays, since values are written
            // during the drag, not on release.
            Mouse.OverrideCursor = Cursors.Arrow;
            _leftButtonPressed = false;
            // Mouse down resets both indices, so at most one of them is valid here.
            if(_curFreqIdx >= 0)
            {
                _curFreqIdx = int.MinValue;
            }
            else if(_curGainIdx >= 0)
            {
                _curGainIdx = int.MinValue;
            }
        }

        /// <summary>
        /// Leaving the canvas cancels the drag, so moving back in with the button held does not
        /// resume it. OverrideCursor is application-wide, so it is reset to null here.
        /// </summary>
        private void FrequencyTunerCanvas_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = null;
            _leftButtonPressed = false;
            if (_curFreqIdx >= 0)
            {
                _curFreqIdx = int.MinValue;
            }
            else if (_curGainIdx >= 0)
            {
                _curGainIdx = int.MinValue;
            }
        }

        /// <summary>
        /// Hit tests run in priority order: line hit area, then gain rectangle, then polygon body.
        /// A point inside both a line's 10-pixel band and a gain rectangle picks the line.
        /// </summary>
        private void FrequencyTunerCanvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (MouseButtonState.Pressed == e.LeftButton)
            {
                Point pt = e.GetPosition(sender as IInputElement);

                // Clears stale indices so a miss leaves no drag target.
                _curFreqIdx = Int32.MinValue;
                _curGainIdx = Int32.MinValue;

                if (IsFreqBandPresent(pt))
                {
                    // If you have one frequency band, freq Gain pts are 2
                    //
                    //     /*
                    //      / \
                    //     /***----------------------xover = 3, gain pts = 4
                    //    /  |   \
                    int i = 0;
                    // The first matching line in list order wins when hit areas overlap, e.g. two
                    // points pushed to the same frequency.
                    foreach (var item in m_lstFreqBands)
                    {
                        if (item.IsFreqBandSelected(pt))
                        {
                            _curFreqIdx = i;
                            _leftButtonPressed = true;
                            break;
                        }

                        i++;
                    }
                }
                else if (IsGainRegionPresent(pt))
                {
                    //     /*\
                    //      / \
                    //     /****\
                    //    /      \
                    int j = 0;
                    foreach (var item in m_lstGainPts)
                    {
                        if (item.IsGainRegionSelected(pt))
                        {
                            _curGainIdx = j;
                            _leftButtonPressed = true;
                            break;
                        }

                        j++;
                    }
                }
                else if (IsGainPolygonPresent(pt))
                {
                    // Selecting a polygon only changes the highlight; no drag starts.
                    int curveIdx = 0;
                    foreach (var item in m_lstGainPts)
                    {
                        if (item.IsGainPolygonPresent(pt))
                        {
                            // The selection moves to the new index before the old polygon is
                            // redrawn, so the old one no longer matches CurSelectedGainPolygonIdx
                            // and is drawn at 0.4. OnGainSelectionChanged is raised twice on this
                            // path.
                            if (CurSelectedGainPolygonIdx >= 0)    //if previous selected gain pt is valid
                            {
                                //unhighlight sel gain pt
                                int prevgainIdx = CurSelectedGainPolygonIdx;
                                CurSelectedGainPolygonIdx = curveIdx;

                                DrawGainRegion(prevgainIdx, m_lstGainPts[prevgainIdx].GainValue);
                            }

                            CurSelectedGainPolygonIdx = curveIdx;
                            DrawGainRegion(curveIdx, m_lstGainPts[curveIdx].GainValue);

                            break;
                        }

                        curveIdx++;
                    }
                }
            }
        }

        /// <summary>
        /// Inverts the X mapping of GetTransformedPoint, rounds to a whole frequency and clamps to
        /// the axis range. Math.Pow(10) assumes m_logBase is 10. Example: width 1000, range
        /// 40..24000, x = 500 gives log 1.602 + 0.5 * 2.778 = 2.991, which is about 980.
        /// </summary>
        private double GetFreqFromPoint(Point p)
        {
            double pct = (p.X * (LogPoint(m_intXMax) - LogPoint(m_intXMin))) / this.ActualWidth + LogPoint(m_intXMin);
            double val = Math.Round(Math.Pow(10, pct));
            if (val > m_intXMax)
            {
                return m_intXMax;
            }

            if (val < m_intXMin)
            {
                return m_intXMin;
            }

            return val;
        }

        /// <summary>
        /// Inverts the Y mapping to one decimal, clamped to -24..24. Example: height 480, y = 120
        /// gives 24 - 120 * 48 / 480 = 12.
        /// </summary>
        private double GetGainFromPoint(Point p)
        {
            double val =  m_intYMax - ((p.Y * (m_intYMax - m_intYMin)) / this.ActualHeight);
            double setval = Math.Round(val, 1);
            if (setval > m_intYMax)
            {
                return m_intYMax;
            }

            if (setval < m_intYMin)
            {
                return m_intYMin;
            }

            return setval;
        }

        /// <summary>
        /// This event is called whenever Mouse moves on this Canvas
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">Mouse related arguments</param>
        private void FrequencyTunerCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            // Same coordinate frame as MouseDown, because the handlers are attached to this
            // canvas.
            Point pt = e.GetPosition(this); //get mouse position with respect to control element
            if (_leftButtonPressed)     //if mouse button is pressed, then drag 
            {
                if (_curFreqIdx >= 0)
                {
                    double setFreqVal = GetFreqFromPoint(pt);

                    bool boolMoveLeft = false;
                    // The drag direction comes from comparing the old value with the new one, and
                    // it decides which neighbours may need pushing.
                    if (m_lstFreqBands[_curFreqIdx].FrequencyValue > setFreqVal)
                    {
                        //move right to left
                        boolMoveLeft = true;
                    }

                    // The setter's change is relayed to OnFreqValueChanged through the
                    // subscription made in UpdateMBDRCData.
                    m_lstFreqBands[_curFreqIdx].FrequencyValue = (long)setFreqVal;

                    // Indices of frequency points whose line and adjoining regions must be
                    // redrawn.
                    List<int> dirtyGainPts = new List<int>();

                    dirtyGainPts.Add(_curFreqIdx);

                    // Neighbours that would cross the dragged line are pushed onto it, so the list
                    // stays non-decreasing. Example: 200, 500, 1000 with index 2 dragged to 400
                    // becomes 200, 400, 400.
                    if (boolMoveLeft)
                    {

                        for (int prevIdx = 0; prevIdx < _curFreqIdx; ++prevIdx)
                        {
                            if (m_lstFreqBands[prevIdx].FrequencyValue >= setFreqVal)
                            {
                                m_lstFreqBands[prevIdx].FrequencyValue = (long)setFreqVal;

                                dirtyGainPts.Add(prevIdx);
                            }
                        }
                    }
                    else
                    {
                        for (int nextIdx = _curFreqIdx + 1; nextIdx < m_lstFreqBands.Count; ++nextIdx)
                        {
                            if (m_lstFreqBands[nextIdx].FrequencyValue <= setFreqVal)
                            {
                                m_lstFreqBands[nextIdx].FrequencyValue = (long)setFreqVal;

                                dirtyGainPts.Add(nextIdx);
                            }
                        }
                    }

                    //dirty all frequency regions
                    for (int dirtyIdx =0; dirtyIdx < dirtyGainPts.Count; ++dirtyIdx)
                    {
                        // Point k bounds regions k and k+1, so both are redrawn with their current
                        // gains. Redrawing also re-adds the line and polygon visuals at the end of
                        // the collection.
                        DrawFrequencyBand(dirtyGainPts[dirtyIdx], m_lstFreqBands[dirtyGainPts[dirtyIdx]].FrequencyValue);

                        //redraw gain regions
                        DrawGainRegion(dirtyGainPts[dirtyIdx], m_lstGainPts[dirtyGainPts[dirtyIdx]].GainValue);
                        DrawGainRegion(dirtyGainPts[dirtyIdx] + 1, m_lstGainPts[dirtyGainPts[dirtyIdx] + 1].GainValue);
                    }



                }
                else if (_curGainIdx >= 0)
                {
                    //drag gain ponts
                    double setGain = GetGainFromPoint(pt);

                    //unhighlight old polygon
                    if (CurSelectedGainPolygonIdx >= 0)
                    {
                        // The selection moves before the old polygon is redrawn, so the old one
                        // drops to 0.4 opacity, as in MouseDown.
                        int prevSelIdx = CurSelectedGainPolygonIdx;
                        CurSelectedGainPolygonIdx = _curGainIdx;
                        DrawGainRegion(prevSelIdx, m_lstGainPts[prevSelIdx].GainValue);
                    }

                    CurSelectedGainPolygonIdx = _curGainIdx;
                    // Draws with the new gain before storing it. The store raises
                    // OnGainValueChanged on every move, even when the rounded value is unchanged.
                    DrawGainRegion(_curGainIdx, setGain);
                    m_lstGainPts[_curGainIdx].GainValue = (float)setGain;
                }
            }
            else
            {
                //mouse is hovering over this UI element
                bool isFreqBandPresent = IsFreqBandPresent(pt);
                // Hover only: SizeWE over a line's hit area, SizeNS over a gain rectangle, and the
                // default cursor elsewhere.
                BeginInit();
                if (false == isFreqBandPresent)       //if freq band is not present then check if gain region is present
                {
                    bool isGainRegionPresent = IsGainRegionPresent(pt);
                    if (false == isGainRegionPresent)
                    {
                        Mouse.OverrideCursor = null;
                    }
                    else
                    {
                        Mouse.OverrideCursor = Cursors.SizeNS;
                    }
                }
                else
                {
                    Mouse.OverrideCursor = Cursors.SizeWE;
                }
                EndInit();
                UpdateLayout();
            }
        }

        /// <summary>
        /// True if any line's hit rectangle from its last draw contains the point.
        /// </summary>
        private bool IsFreqBandPresent(Point p)
        {
            foreach (var item in m_lstFreqBands)
            {
                if (item.IsFreqBandSelected(p))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True if any gain rectangle from its last draw contains the point.
        /// </summary>
        private bool IsGainRegionPresent(Point p)
        {
            foreach (var item in m_lstGainPts)
            {
                if (item.IsGainRegionSelected(p))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Hit-tests each polygon's own visual, so the result depends on the geometry last rendered
        /// by DrawGainRegion.
        /// </summary>
        private bool IsGainPolygonPresent(Point p)
        {
            foreach (var item in m_lstGainPts)
            {
                if (item.IsGainPolygonPresent(p))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Removes only the point visuals; the grid visual and the point data stay, and each point
        /// keeps its stale Visual reference.
        /// </summary>
        private void ClearAllGraphs()
        {
            for (int i = 0; i < m_lstFreqBands.Count; ++i)
            {
                if (m_visualCollection.Contains(m_lstFreqBands[i].Visual))
                {
                    m_visualCollection.Remove(m_lstFreqBands[i].Visual);
                }
            }

            for (int i = 0; i < m_lstGainPts.Count; ++i)
            {
                if (m_visualCollection.Contains(m_lstGainPts[i].Visual))
                {
                    m_visualCollection.Remove(m_lstGainPts[i].Visual);
                }
            }
        }

        /// <summary>
        /// Public entry point to redraw everything from the current model.
        /// </summary>
        public void Refresh()
        {
            UpdateWholeLayout();
        }

        /// <summary>
        /// Every position and hit rectangle is in pixels of the old size, so all visuals are
        /// rebuilt.
        /// </summary>
        private void GraphCtrlElement_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            //clear all the visuals
            ClearAllGraphs();

            UpdateWholeLayout();

            if (null != OnSizeChanged)
            {
                OnSizeChanged();
            }
        }

        /// <summary>
        /// Skips work at zero size, e.g. before the first layout pass. The grid is drawn at once,
        /// while lines and polygons are queued with BeginInvoke at the same priority. They run in
        /// order, so the polygons are added after the lines and render above them.
        /// </summary>
        private void UpdateWholeLayout()
        {
            if (this.ActualWidth > 0 && this.ActualHeight > 0)
            {
                this.BeginInit();

                // draw the grid lines on the graph
                DrawGridLines();

                this.EndInit();

                this.BeginInit();

                Action drawFreqBandsAction = new Action(() =>
                {
                    DrawFreqencyBands();
                });

                //draw the frequency bands (xover freqs)
                this.Dispatcher.BeginInvoke(drawFreqBandsAction);

                this.EndInit();
                this.BeginInit();

                //draw the gain regions (plylines fill with transparent colour)
                Action drawGainRegionsAction = new Action(() =>
                {
                    DrawGainRegions();
                });

                this.Dispatcher.BeginInvoke(drawGainRegionsAction);

                this.EndInit();
            }
        }


        /// <summary>
        /// Draws band i between frequency point i-1, or the axis minimum for the first band, and
        /// point i, or the axis maximum for the last band. Without frequency points, the band spans
        /// the whole axis. Band i also stores the 10-pixel-high GainRegion rectangle around its top
        /// edge, used for dragging.
        /// </summary>
        private void DrawGainRegion(int i, double gainVal)
        {
            //if a visual is already present for the index then clear it before adding it again
            if (m_visualCollection.Contains(m_lstGainPts[i].Visual))
            {
                m_visualCollection.Remove(m_lstGainPts[i].Visual);
            }

            //variable to set gain region's opacity
            double opacity = 0.4;
            // The selected polygon is drawn at opacity 0.8 so it stands out from the others at
            // 0.4.
            if (i == CurSelectedGainPolygonIdx)
            {
                opacity = 0.8;
            }
            else
            {
                opacity = 0.4;
            }

            //Get the color of the graph to fill
            Brush clr = new SolidColorBrush(PaletteGenerator.GetPalette(i));
            // The opacity is applied to the brushes, not the visual, so the label text stays
            // opaque.
            clr.Opacity = opacity;

            //border color of polygon
            Brush borderClr = new SolidColorBrush(Colors.DarkOrange);
            borderClr.Opacity = opacity;

            //border pen
            Pen px = new Pen(borderClr, 1.0);

            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                // These defaults apply only when there are no frequency points.
                long xMin1 = (long)m_intXMin, xMax1 = (long)m_intXMax;
                if (m_lstFreqBands.Count > 0)
                {
                    if (0 == i)
                    {
                        xMin1 = (long)m_intXMin;
                        xMax1 = m_lstFreqBands[0].FrequencyValue;
                    }
                    else if (m_lstGainPts.Count - 1 == i)
                    {
                        xMin1 = m_lstFreqBands[i - 1].FrequencyValue;
                        xMax1 = (long)m_intXMax;
                    }
                    else
                    {
                        xMin1 = m_lstFreqBands[i - 1].FrequencyValue;
                        xMax1 = m_lstFreqBands[i].FrequencyValue;
                    }
                }

                // Example: width 1000, range 40..24000, an edge at 1000 maps to x of about 503; a
                // gain of 0 with height 480 maps to y = 240.
                var pt1 = GetTransformedPoint(xMin1, gainVal);
                var pt2 = GetTransformedPoint(xMax1, gainVal);

                //draw a polygon
                PathFigure figure1 = new PathFigure(new Point(0 == i ? 0 : pt1.X, this.ActualHeight),
                    new PathSegment[] { 
                        new LineSegment(new Point(m_lstGainPts.Count - 1 == i ? ActualWidth : pt2.X, this.ActualHeight), true ), 
                        new LineSegment(new Point(m_lstGainPts.Count - 1 == i ? ActualWidth : pt2.X, pt2.Y), true ), 
                        new LineSegment(new Point(0 == i ? 0 : pt1.X, pt1.Y), true )      //last segment has to be the same as 1st point to close the polygon
                    }, true);

                // The figure starts at the bottom left and goes across the bottom, up and back
                // along the top. The first band is stretched to x = 0 and the last to the full
                // width, which hides the 40 Hz left inset.
                PathGeometry pg = new PathGeometry(new PathFigure[] { figure1 });

                //fill the polygon with one colour
                dc.DrawGeometry(clr, null, pg);

                //set the gain region
                m_lstGainPts[i].GainRegion = new Rect(pt1.X, pt1.Y - 5, pt2.X - pt1.X, 10);

                // The label is rounded to one decimal and drawn in en-US culture, so it always
                // uses a dot as the decimal separator.
                FormattedText t = new FormattedText(Math.Round(gainVal, 1).ToString(),
                                        System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                                        System.Windows.FlowDirection.LeftToRight,
                                        new Typeface("Verdana"),
                                        12,
                                        Brushes.Red);

                t.SetForegroundBrush(new SolidColorBrush(System.Windows.Media.Colors.Red));

                // The text starts at the band's midpoint, so its left edge sits there; it is 15
                // pixels above the top edge.
                dc.DrawText(t, new Point((pt1.X + pt2.X) / 2, pt1.Y - 15));

                //draw a rectangle border
                dc.DrawRectangle(borderClr, px, m_lstGainPts[i].GainRegion);
            }

            // Re-adding puts this visual last, on top of every other visual.
            m_visualCollection.Add(visual);//redraw the visual
            m_lstGainPts[i].Visual = visual;
        }

        /// <summary>
        /// Draws every band from its stored gain, but only when the canvas has a positive size;
        /// otherwise it logs the size.
        /// </summary>
        private void DrawGainRegions()
        {
            if (null != m_lstGainPts && this.ActualWidth > 0 && this.ActualHeight > 0)
            {
                //when width and height is proper then only draw
                for (int i = 0; i < m_lstGainPts.Count; ++i)
                {
                    DrawGainRegion(i, m_lstGainPts[i].GainValue);
                }
            }
            else
            {
                //Logging msg
                if (this.ActualHeight <= 0)
                    Logger.Instance.Log(LogMsgTypes.Warning, this.GetType().Name, "ActualHeight of Canvas = " + this.ActualHeight);
                if (this.ActualWidth <= 0)
                {
                    Logger.Instance.Log(LogMsgTypes.Warning, this.GetType().Name, "ActualWidth of Canvas =" + this.ActualWidth);
                }
                else
                {
                    Logger.Instance.Log(LogMsgTypes.Warning, this.GetType().Name, "None of them are zero. Don't know why it came here");
                }
            }
        }

        /// <summary>
        /// Draws a full-height vertical line at freqVal and stores a 10-pixel-wide hit rectangle
        /// centred on it. Rect normalizes the two corners, even though ptMin is the bottom point.
        /// </summary>
        private void DrawFrequencyBand(int idx, double freqVal)
        {
            if (m_visualCollection.Contains(m_lstFreqBands[idx].Visual))
            {
                m_visualCollection.Remove(m_lstFreqBands[idx].Visual);
            }

            Brush clr = new SolidColorBrush(Colors.Black);
            Pen px = new Pen(clr, 1.0);

            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                //draw a line
                Point ptMin = GetTransformedPoint(freqVal, m_intYMin);
                Point ptMax = GetTransformedPoint(freqVal, m_intYMax);

                dc.DrawLine(px, ptMin, ptMax);

                //10 is assumed mouse round off Error border to select the freq band
                Point ptLeftMin = new Point(ptMin.X - 5, ptMin.Y);
                Point ptRightMax = new Point(ptMax.X + 5, ptMax.Y);

                //Finding a rectangle from left- top(ptLeftMin) to bottom-right(ptBottomMax)
                m_lstFreqBands[idx].FrequencyRegion = new Rect(ptLeftMin, ptRightMax);
            }

            // Re-adding puts this visual last, on top of every other visual.
            m_visualCollection.Add(visual);//redraw the visual
            m_lstFreqBands[idx].Visual = visual;
        }

        /// <summary>
        /// Draws every line from its stored frequency when the canvas has a positive size;
        /// otherwise it logs.
        /// </summary>
        private void DrawFreqencyBands()
        {
            if (null != m_lstFreqBands && this.ActualWidth > 0 && this.ActualHeight > 0)
            {
                //when width and height is proper then only draw
                for (int i = 0; i < m_lstFreqBands.Count; ++i)
                {
                    DrawFrequencyBand(i, m_lstFreqBands[i].FrequencyValue);
                }
            }
            else
            {
                //Logging msg
                if (this.ActualHeight <= 0)
                    Logger.Instance.Log(LogMsgTypes.Warning, this.GetType().Name, "ActualHeight of Canvas = " + this.ActualHeight);
                if (this.ActualWidth <= 0)
                {
                    Logger.Instance.Log(LogMsgTypes.Warning, this.GetType().Name, "ActualWidth of Canvas =" + this.ActualWidth);
                }
                else
                {
                    Logger.Instance.Log(LogMsgTypes.Warning, this.GetType().Name, "None of them are zero. Don't know why it came here");
                }
            }
        }

        /// <summary>
        /// Base 10 matches the Math.Pow(10, …) used when mapping a pixel back to a frequency.
        /// </summary>
        private double LogPoint(double value)
        {
            // we are returning it... cause ln(x) = log(b)(x)/log(b)(e)... 
            //reference link for the formula used
            //http://mathbits.com/MathBits/TISection/Exponential/logcalcrule.htm
            return Math.Log(value, m_logBase);
        }

        /// <summary>
        /// X is log-scaled so m_intXMin maps to 0 and m_intXMax to ActualWidth. Y is linear, with
        /// m_intYMax at the top (0) and m_intYMin at the bottom (ActualHeight).
        /// </summary>
        private Point GetTransformedPoint(double x, double y)
        {
            double xpos;
            double ypos;

            //x postion of point
            xpos = ((LogPoint(x) - LogPoint(m_intXMin)) * this.ActualWidth) / (LogPoint(m_intXMax) - LogPoint(m_intXMin));

            //ypos = HEIGHT - ((y-min) * HEIGHT) / (max-min) = HEIGHT - (HEIGHT * (y-min)) / (max - min)
            ypos = (m_intYMax - y) * ActualHeight / (m_intYMax - m_intYMin);

            return new Point(xpos, ypos);
        }

        /// <summary>
        /// Rebuilds both label maps together with the grid drawing, so the labels always match the
        /// current size and X range.
        /// </summary>
        private void DrawGridLines()
        {
            m_xAxisData.Clear();
            m_yAxisData.Clear();
            m_gridLinesVisual.Children.Clear();
            DrawingContext dc = m_gridLinesVisual.RenderOpen();
            using (dc)
            {
                DashStyle ds = new DashStyle(new List<double>() { 8, 8 }, 0);

                Pen px = new Pen(Brushes.Orange, 0.5);
                px.DashStyle = ds;

                for (int i = 0; i < m_xDivArray.Length; ++i)
                {
                    Point pt1 = GetTransformedPoint(m_xDivArray[i], m_intYMin);
                    Point pt2 = GetTransformedPoint(m_xDivArray[i], m_intYMax);

                    dc.DrawLine(px, pt1, pt2);

                    // Multiples of 1000 get a "k" suffix: 1000 becomes "1k" and 16000 becomes
                    // "16k"; 512 stays "512".
                    string val = (m_xDivArray[i] % 1000 != 0) ? m_xDivArray[i].ToString() : ((int)(m_xDivArray[i] / 1000)).ToString() + "k";

                    m_xAxisData.Add(pt1.X, val);
                }

                for (int i = 0; i < m_yDivArray.Length; ++i)
                {
                    // Horizontal lines span from the axis minimum to the maximum, which is the
                    // full width.
                    Point pt1 = GetTransformedPoint(m_intXMin, m_yDivArray[i]);
                    Point pt2 = GetTransformedPoint(m_intXMax, m_yDivArray[i]);

                    dc.DrawLine(px, pt1, pt2);

                    string val = m_yDivArray[i].ToString();

                    m_yAxisData.Add(pt1.Y, val);
                }
            }
        }
        
        private void DrawLineGraph(int index, Color clr)
        {

        }

        //called by the RenderTransform mechanism to iterate over our visual children
        protected override Visual GetVisualChild(int index)
        {
            // WPF asks for children by index in [0, VisualChildrenCount), and collection order is
            // drawing order.
            if (index < 0 || index >= m_visualCollection.Count)
            {
                throw new ArgumentOutOfRangeException();
            }

            return m_visualCollection[index];
        }

        protected override int VisualChildrenCount
        {
            // Provide the required override for the VisualChildrenCount property.
            get
            {
                return m_visualCollection.Count;
            }
        }

        /// <summary>
        /// Runs synchronously on the UI thread through Dispatcher.Invoke. It does not change
        /// m_intXMax or the division array, so the grid uses the range from the last
        /// UpdateMBDRCData. The point visuals stay removed until a later layout update.
        /// </summary>
        public void UpdateSamplingRate(uint samplingRate)
        {
            m_samplingRate = samplingRate;

            Action clearGraphsAction = new Action(() =>
            {
                ClearAllGraphs();
            });

            this.Dispatcher.Invoke(clearGraphsAction);

            Action gridLinesAction = new Action(() =>
            {
                DrawGridLines();
            });

            this.Dispatcher.Invoke(gridLinesAction);
        }


        /// <summary>
        /// Returns the live dictionary; its contents change at the next DrawGridLines.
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

}
