/*
 * Wraps one GraphControl as a rolling monitor. Each curve owns a value queue in
 * m_monitorCurveQueues and a Graph in m_monitorGraphicCurves at the same list position, and every
 * update rebuilds all Graph points from the queues, so the newest value sits at x = 0.
 * UpdateMonitoringGraphics pushes one value per curve and, unless the graph's Y range is fixed,
 * adjusts the Y axis from the data. UpdateGraphics replots whole series instead of using the
 * queues. In heart-beat style, curves can be added and removed later; they draw colors from the
 * shared m_curveColors pool and return them to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GraphControl;

namespace MonitoringGraphicControl
{
    public partial class MonitoringGraphicControl : UserControl
    {
        /// <summary>
        /// Index i of this list and index i of m_monitorGraphicCurves describe the same curve;
        /// adding and removing change both lists at the same position.
        /// </summary>
        private List<List<double>> m_monitorCurveQueues;
        private List<Graph> m_monitorGraphicCurves;

        /// <summary>
        /// Matches the 20 colors in InitializeGraphicColors, so every curve can get its own color.
        /// </summary>
        int MAX_CURVES = 20;
        /// <summary>
        /// Number of points kept per curve: maxNumOfMonitoPoints + 1, one for each integer x from 0
        /// to the X maximum inclusive. For example, 100 points gives 101 entries.
        /// </summary>
        private int m_maxSizeOfQueue;

        private bool m_isHeartBeatPlotStyle;
        /// <summary>
        /// Pool of colors not yet in use. It holds 20 minus the current curve count, so
        /// m_curveColors[0] exists whenever the curve count is below MAX_CURVES.
        /// </summary>
        private List<System.Drawing.Color> m_curveColors;

        public bool ToolStripVisable
        {
            set
            {
                m_graphControl.ToolStripVisable = value;
            }
        }

        /// <summary>
        /// Fixed at construction; the add and remove methods do nothing unless it is true.
        /// </summary>
        public bool IsHeartBeatPlotStyle
        {
            get
            {
                return m_isHeartBeatPlotStyle;
            }
        }

        public MonitoringGraphicControl(List<String> curveNames, int maxNumOfMonitoPoints, bool isHeartBeatPlotStyle)
        {
            // Both input checks run before InitializeComponent, so bad input throws without
            // building any child control.
            if (curveNames == null)
            {
                throw new Exception("The input list cannot be NULL.");
            }

            int numOfCurves = curveNames.Count;

            if (numOfCurves > MAX_CURVES)
            {
                throw new Exception("The input number of monitoring curves[" +numOfCurves.ToString()
                    +"] is larger than the maximum number[" + MAX_CURVES.ToString() + "].");
            }

            this.InitializeComponent();
            m_graphControl.SupportAutoRange = true;

            m_graphControl.ToolStripVisable = false;
            m_graphControl.SetYTickPrecision = 3;
            m_graphControl.LogViewButtonVisibility = false;
            m_graphControl.SetXRageButtonVisibillity = false;
            m_graphControl.RelocateGraphRect_X(80);

            m_maxSizeOfQueue = maxNumOfMonitoPoints + 1;

            m_isHeartBeatPlotStyle = isHeartBeatPlotStyle;

            m_monitorCurveQueues = new List<List<double>>();
            m_monitorGraphicCurves = new List<Graph>();

            InitializeGraphicColors();

            List<System.Drawing.Color> UsedPlottingColors = new List<System.Drawing.Color>();
            // Curve i takes palette color i, so the starting curves use the palette in order from
            // its first entry.
            for (int cIndex = 0; cIndex < numOfCurves; cIndex++ )
            {
                List<double> aValueQueue = new List<double>();
                aValueQueue.Clear();
                m_monitorCurveQueues.Add(aValueQueue);

                Graph aGraphicCurve = new Graph(curveNames[cIndex]);
                aGraphicCurve.GraphColor = m_curveColors[cIndex];
                UsedPlottingColors.Add(m_curveColors[cIndex]);
                aGraphicCurve.ClearPoints();

                m_monitorGraphicCurves.Add(aGraphicCurve);

                this.m_graphControl.AddGraph(aGraphicCurve);
            }

            // Removes the colors just assigned from the pool, so later heart-beat additions pick
            // only unused colors.
            foreach(System.Drawing.Color aUsedPlottingColor in UsedPlottingColors)
            {
                m_curveColors.Remove(aUsedPlottingColor);
            }

            // The X range 0..maxNumOfMonitoPoints matches the queue length, so the oldest kept
            // value lands on the right edge.
            this.m_graphControl.SetXAxisRange(0, maxNumOfMonitoPoints);
        }

        private void InitializeGraphicColors()
        {
            m_curveColors = new List<System.Drawing.Color>();
            m_curveColors.Add(System.Drawing.Color.SteelBlue);
            m_curveColors.Add(System.Drawing.Color.Red);
            m_curveColors.Add(System.Drawing.Color.Green);
            m_curveColors.Add(System.Drawing.Color.DarkBlue);
            m_curveColors.Add(System.Drawing.Color.Orange);
            m_curveColors.Add(System.Drawing.Color.Lime);
            m_curveColors.Add(System.Drawing.Color.DarkOrchid);
            m_curveColors.Add(System.Drawing.Color.DarkSlateGray);
            m_curveColors.Add(System.Drawing.Color.Fuchsia);
            m_curveColors.Add(System.Drawing.Color.Gold);
            m_curveColors.Add(System.Drawing.Color.GreenYellow);
            m_curveColors.Add(System.Drawing.Color.Maroon);
            m_curveColors.Add(System.Drawing.Color.Olive);
            m_curveColors.Add(System.Drawing.Color.PaleTurquoise);
            m_curveColors.Add(System.Drawing.Color.Peru);
            m_curveColors.Add(System.Drawing.Color.PowderBlue);
            m_curveColors.Add(System.Drawing.Color.RosyBrown);
            m_curveColors.Add(System.Drawing.Color.SpringGreen);
            m_curveColors.Add(System.Drawing.Color.Thistle);
            m_curveColors.Add(System.Drawing.Color.YellowGreen);
        }

        public void UpdateMonitoringGraphics(List<double> newValues)
        {
            // A null list is ignored without redrawing. A list of the wrong length throws, so
            // values must arrive in curve order, one per curve.
            if (newValues == null)
            {
                return;
            }

            if (newValues.Count != m_monitorCurveQueues.Count)
            {
                throw new Exception("The number of updated values does not match the number of curves.");
            }

            // The predicted bounds start 0.001 inside the current axis, so they move past a
            // current bound only when some new value reaches it.
            double predictedYMin = m_graphControl.YMin+0.001;
            double predictedYMax = m_graphControl.YMax-0.001;

            int queueIndex = 0;
            foreach(double newValue in newValues)
            {
                double aValue = (double)newValue;
                // When the queue is full, the oldest value is dropped from the end before the new
                // one goes in at the front, keeping at most m_maxSizeOfQueue entries.
                if (m_monitorCurveQueues[queueIndex].Count >= m_maxSizeOfQueue)
                {
                    m_monitorCurveQueues[queueIndex].RemoveAt(m_monitorCurveQueues[queueIndex].Count - 1);
                }

                // Newest first: after the rebuild below, index 0 is drawn at x = 0, and older
                // values shift one step right with each update.
                m_monitorCurveQueues[queueIndex].Insert(0, aValue);

                // Only the newly pushed values feed the prediction; older queued values are not
                // scanned again.
                if (aValue > predictedYMax)
                {
                    predictedYMax = aValue;
                }

                if (aValue < predictedYMin)
                {
                    predictedYMin = aValue;
                }

                queueIndex++;
            }

            queueIndex = 0;
            foreach( Graph graph in m_monitorGraphicCurves)
            {
                // Points are rebuilt from scratch on each call, with x equal to the queue
                // position.
                graph.ClearPoints();

                int Xidx = 0;
                foreach ( double anItem in m_monitorCurveQueues[queueIndex])
                {
                    double YValue = (double)anItem;
                    graph.AddPoint(new PlotPoint(Xidx, YValue));
                    Xidx++;
                }

                queueIndex++;
            }

            if (!m_graphControl.SetYRange)
            {
                double yMin = m_graphControl.YMin;
                double yMax = m_graphControl.YMax;

                // A bound the data reached is widened by a tenth of the predicted span. Example
                // with axis -1..1 and a new value 50: predictedYMin is -0.999 and predictedYMax is
                // 50, so the span is 50.999 and yMax becomes 55.0999 while yMin stays -1.
                if (predictedYMin <= yMin)
                {
                    double val = predictedYMin - (predictedYMax - predictedYMin) / 10;
                    yMin = val;
                }

                if (predictedYMax >= yMax)
                {
                    double val = predictedYMax + (predictedYMax - predictedYMin) / 10;
                    yMax = val;
                }

                // preset
                double preset_YMin = predictedYMin;

                // Both predicted bounds are padded by the same tenth of the unpadded span, which
                // is why the original minimum is saved first; in the example they become -6.0989
                // and 55.0999.
                predictedYMin -= (predictedYMax - predictedYMin) / 10;
                predictedYMax += (predictedYMax - preset_YMin) / 10;

                // If any ratio between a padded bound and the chosen bound exceeds 10, both axis
                // bounds are replaced by the padded pair. In the example the ratios are 6.0989,
                // 0.164, 1 and 1, so the axis becomes -1..55.0999.
                if (predictedYMin / yMin > 10 || yMin / predictedYMin > 10 || predictedYMax / yMax > 10 || yMax / predictedYMax > 10)
                {
                    yMin = predictedYMin;
                    yMax = predictedYMax;
                }

                if (m_graphControl.YMin != yMin)
                {
                    m_graphControl.YMin = yMin;
                }

                if (m_graphControl.YMax != yMax)
                {
                    m_graphControl.YMax = yMax;
                }
            }

            this.m_graphControl.Validate();
            this.m_graphControl.Refresh();
        }

        /// <summary>
        /// Replots every curve from caller-supplied series without touching the rolling queues.
        /// newValues[i] is drawn as curve i, so there must be at least one list per curve or the
        /// indexer throws.
        /// </summary>
        public void UpdateGraphics(List<List<double>> newValues)
        {
            if (newValues == null)
            {
                return;
            }

            // Starting from the opposite bounds means minValue ends as the smaller of YMax and the
            // data minimum, and maxValue as the larger of YMin and the data maximum. The range
            // logic below then follows UpdateMonitoringGraphics, without the 0.001 inset.
            double minValue = m_graphControl.YMax;
            double maxValue = m_graphControl.YMin;

            int queueIndex = 0;
            foreach (Graph graph in m_monitorGraphicCurves)
            {
                graph.ClearPoints();

                int Xidx = 0;
                foreach (double anItem in newValues[queueIndex])
                {
                    double YValue = (double)anItem;
                    graph.AddPoint(new PlotPoint(Xidx, YValue));

                    if (YValue > maxValue)
                    {
                        maxValue = YValue;
                    }

                    if (YValue < minValue)
                    {
                        minValue = YValue;
                    }

                    Xidx++;
                }

                queueIndex++;
            }

            if (!m_graphControl.SetYRange)
            {
                double yMin = m_graphControl.YMin;
                double yMax = m_graphControl.YMax;

                if (minValue <= yMin)
                {
                    double val = minValue - (maxValue - minValue) / 10;
                    yMin = val;
                }

                if (maxValue >= yMax)
                {
                    double val = maxValue + (maxValue - minValue) / 10;
                    yMax = val;
                }

                // preset
                double preset_YMin = minValue;

                minValue -= (maxValue - minValue) / 10;
                maxValue += (maxValue - preset_YMin) / 10;

                if (minValue / yMin > 10 || yMin / minValue > 10 || maxValue / yMax > 10 || yMax / maxValue > 10)
                {
                    yMin = minValue;
                    yMax = maxValue;
                }

                if (m_graphControl.YMin != yMin)
                {
                    m_graphControl.YMin = yMin;
                }

                if (m_graphControl.YMax != yMax)
                {
                    m_graphControl.YMax = yMax;
                }
            }

            this.m_graphControl.Validate();
            this.m_graphControl.Refresh();
        }

        /// <summary>
        /// Only the queues are trimmed here; the Graph points keep their old values until the next
        /// UpdateMonitoringGraphics rebuilds them.
        /// </summary>
        public void SetXAxisMaxValue(int Xmax)
        {
            this.m_graphControl.XMax = Xmax;

            m_maxSizeOfQueue = Xmax + 1;
            foreach (List<double> aValueQueue in m_monitorCurveQueues)
            {
                if (aValueQueue.Count > Xmax+1)
                {
                    // Removes the oldest values, from the end, down to Xmax + 1 entries. For
                    // example, 15 queued values with Xmax 9 lose indices 14 to 10 and keep 10.
                    for (int idx = aValueQueue.Count - 1; idx > Xmax; idx--)
                    {
                        aValueQueue.RemoveAt(idx);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing outside heart-beat style. index must lie between 0 and the current curve
        /// count or List.Insert throws. After the call, UpdateMonitoringGraphics expects one more
        /// value per update.
        /// </summary>
        public void AddACurveInHeartBeatGraph(string curveName, double value, int index)
        {
            if (IsHeartBeatPlotStyle)
            {
                if (index >= MAX_CURVES || m_monitorGraphicCurves.Count >= MAX_CURVES)
                {
                    MessageBox.Show("The number of curves in this graphic has reached the maximum value: " + MAX_CURVES.ToString() + ". Cannot add a new curve anymore.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                List<double> aValueQueue = new List<double>();
                // The seed value sits in the queue but the Graph is left empty; it appears once
                // the next update rebuilds points from the queues.
                aValueQueue.Add(value);
                m_monitorCurveQueues.Insert(index, aValueQueue);

                Graph aGraphicCurve = new Graph(curveName);
                // Takes the first free color and removes it from the pool, so no other curve
                // shares it.
                aGraphicCurve.GraphColor = m_curveColors[0];
                m_curveColors.RemoveAt(0);
                aGraphicCurve.ClearPoints();

                m_monitorGraphicCurves.Insert(index, aGraphicCurve);

                this.m_graphControl.AddGraph(aGraphicCurve);
                this.m_graphControl.Validate();
                this.m_graphControl.Refresh();
            }            
        }

        /// <summary>
        /// Matches curves by comparing each Graph's ToString() with curveName and removes only the
        /// first match. Nothing happens outside heart-beat style or when no curve matches.
        /// </summary>
        public void RemoveACurveInHeartBeatGraph(string curveName)
        {
            if (IsHeartBeatPlotStyle)
            {
                int gIdx = 0;

                foreach (Graph graph in m_monitorGraphicCurves)
                {
                    if (graph.ToString() == curveName)
                    {
                        m_monitorCurveQueues.RemoveAt(gIdx);
                        m_monitorGraphicCurves.RemoveAt(gIdx);
                        // The freed color goes to the end of the pool, so it is reused only after
                        // the colors that were never taken.
                        m_curveColors.Add(graph.GraphColor);

                        // The control's graphs are cleared and re-added from the remaining list in
                        // order, so the control matches m_monitorGraphicCurves.
                        this.m_graphControl.ClearGraphs();
                        foreach( Graph aGraph in m_monitorGraphicCurves)
                        {
                            this.m_graphControl.AddGraph(aGraph);
                        }

                        this.m_graphControl.Validate();
                        this.m_graphControl.Refresh();
                        // Leaving the loop at once is required: the list was just modified, and
                        // continuing the foreach would throw.
                        break;
                    }
                    gIdx++;
                }
            }
        }

    }
}
