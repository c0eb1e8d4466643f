using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace GraphControl
{
    /// <summary>
    /// Graphic equalizer on a GraphControl plot: FreqencyPoints handles, each a frequency and a
    /// gain, joined by a line. The user drags a handle up and down to change its gain, and
    /// sideways between its neighbours to change its frequency; the first and last handles keep
    /// their frequencies. When a drag ends, FreqGainValuesChanged hands the owner all frequencies
    /// and gains, index by index.
    /// </summary>
    public class EQGraphControl : GraphControl
    {
        /// <summary>
        /// The Y range the equalizer returns to when AutoYAxisScaling is cleared. It is static, so
        /// every EQGraphControl shares it.
        /// </summary>
        public static double YaxisMax;
        public static double YaxisMin;

        private const int HANDLE_SIZE = 8;

        private List<uint> m_lstFreqs = new List<uint>();
        private List<float> m_lstGains = new List<float>();
        private int m_intSamplingRate = 48000;
        private string m_strGraphText = "";
        /// <summary>
        /// Index of the handle being dragged, or -1.
        /// </summary>
        private int m_intDragIndex = -1;

        public CheckBox AutoYAxisScaling;

        public event FreqGainValuesChangedEvent FreqGainValuesChanged;

        public EQGraphControl()
            : base()
        {
            this.ToolStripVisable = false;
            this.ShowLegends = false;

            AutoYAxisScaling = new CheckBox();
            AutoYAxisScaling.Name = "AutoYAxisScaling";
            AutoYAxisScaling.Text = "Auto Y-Axis Scaling";
            AutoYAxisScaling.AutoSize = true;
            AutoYAxisScaling.Dock = DockStyle.Top;
            AutoYAxisScaling.Visible = false;
            AutoYAxisScaling.CheckedChanged += new EventHandler(AutoYAxisScaling_CheckedChanged);
            this.Controls.Add(AutoYAxisScaling);
            AutoYAxisScaling.BringToFront();
            m_graphPanel.BringToFront();

            m_graphPanel.Paint += new PaintEventHandler(m_graphPanel_EQPaint);
            m_graphPanel.MouseDown += new MouseEventHandler(m_graphPanel_MouseDown);
            m_graphPanel.MouseMove += new MouseEventHandler(m_graphPanel_MouseMove);
            m_graphPanel.MouseUp += new MouseEventHandler(m_graphPanel_MouseUp);

            FreqencyPoints = 8;
        }

        #region Properties

        /// <summary>
        /// Number of equalizer points. A new count spreads the points evenly over XMin..XMax (on
        /// the log axis in log view) at 0 dB; setting the current count keeps the points.
        /// </summary>
        public int FreqencyPoints
        {
            get { return m_lstFreqs.Count; }
            set
            {
                if (value >= 2 && value != m_lstFreqs.Count)
                {
                    SpreadPoints(value);
                    m_graphPanel.Invalidate();
                }
            }
        }

        /// <summary>
        /// No point is dragged above half the sampling rate.
        /// </summary>
        public int SamplingRate
        {
            get { return m_intSamplingRate; }
            set { if (value > 0) m_intSamplingRate = value; }
        }

        /// <summary>
        /// Text drawn at the top left of the plot.
        /// </summary>
        public string GraphText
        {
            get { return m_strGraphText; }
            set { m_strGraphText = value == null ? "" : value; m_graphPanel.Invalidate(); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Takes the points given index by index (as many as both arrays hold) and, when
        /// fireEvent is true, hands them on through FreqGainValuesChanged.
        /// </summary>
        public void SetEqualizerData(uint[] freqArray, float[] gainArray, bool fireEvent)
        {
            if (freqArray == null || gainArray == null)
                return;
            int count = Math.Min(freqArray.Length, gainArray.Length);
            m_lstFreqs.Clear();
            m_lstGains.Clear();
            for (int i = 0; i < count; i++)
            {
                m_lstFreqs.Add(freqArray[i]);
                m_lstGains.Add(gainArray[i]);
            }
            if (AutoYAxisScaling.Checked)
                FitYAxisToGains();
            m_graphPanel.Invalidate();
            if (fireEvent)
                FireEqualizerData();
        }

        /// <summary>
        /// Raises FreqGainValuesChanged with the current points.
        /// </summary>
        public void FireEqualizerData()
        {
            if (FreqGainValuesChanged != null)
                FreqGainValuesChanged(m_lstFreqs.ToArray(), m_lstGains.ToArray());
        }

        /// <summary>
        /// Puts the current number of points back to an even spread at 0 dB and raises
        /// FreqGainValuesChanged.
        /// </summary>
        public void Reset()
        {
            SpreadPoints(m_lstFreqs.Count >= 2 ? m_lstFreqs.Count : 2);
            m_graphPanel.Invalidate();
            FireEqualizerData();
        }

        private void SpreadPoints(int count)
        {
            m_lstFreqs.Clear();
            m_lstGains.Clear();
            double low = PlotX(XMin);
            double high = PlotX(XMax);
            for (int i = 0; i < count; i++)
            {
                double plotX = low + (high - low) * i / (count - 1);
                double freq = LogView ? Math.Pow(10, plotX) : plotX;
                m_lstFreqs.Add((uint)Math.Round(Math.Max(freq, 0)));
                m_lstGains.Add(0f);
            }
        }

        /// <summary>
        /// Fits the Y range to the gains with 1 dB to spare on each side.
        /// </summary>
        private void FitYAxisToGains()
        {
            if (m_lstGains.Count == 0)
                return;
            float min = m_lstGains[0];
            float max = m_lstGains[0];
            foreach (float gain in m_lstGains)
            {
                min = Math.Min(min, gain);
                max = Math.Max(max, gain);
            }
            SetYAxisRange(Math.Floor(min) - 1, Math.Ceiling(max) + 1);
        }

        private void AutoYAxisScaling_CheckedChanged(object sender, EventArgs e)
        {
            if (AutoYAxisScaling.Checked)
            {
                FitYAxisToGains();
            }
            else if (YaxisMin < YaxisMax)
            {
                SetYAxisRange(YaxisMin, YaxisMax);
            }
        }

        private PointF ScreenPoint(int index)
        {
            return Transform(m_DataRect, m_graphRect, new PointF(PlotX(m_lstFreqs[index]), m_lstGains[index]));
        }

        #endregion

        #region Drawing and mouse

        private void m_graphPanel_EQPaint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            if (m_strGraphText.Length > 0)
                g.DrawString(m_strGraphText, this.Font, Brushes.Black, m_graphRect.Left + 2, m_graphRect.Top + 2);

            if (m_lstFreqs.Count == 0)
                return;
            PointF[] pts = new PointF[m_lstFreqs.Count];
            for (int i = 0; i < pts.Length; i++)
                pts[i] = ScreenPoint(i);

            using (Pen pen = new Pen(Color.Blue, 1.5f))
            {
                if (pts.Length > 1)
                    g.DrawLines(pen, pts);
            }
            for (int i = 0; i < pts.Length; i++)
            {
                RectangleF handle = new RectangleF(pts[i].X - HANDLE_SIZE / 2, pts[i].Y - HANDLE_SIZE / 2, HANDLE_SIZE, HANDLE_SIZE);
                g.FillEllipse(i == m_intDragIndex ? Brushes.Red : Brushes.DarkBlue, handle);
            }
        }

        private void m_graphPanel_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            for (int i = 0; i < m_lstFreqs.Count; i++)
            {
                PointF pt = ScreenPoint(i);
                if (Math.Abs(pt.X - e.X) <= HANDLE_SIZE && Math.Abs(pt.Y - e.Y) <= HANDLE_SIZE)
                {
                    m_intDragIndex = i;
                    m_graphPanel.Invalidate();
                    return;
                }
            }
        }

        private void m_graphPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_intDragIndex < 0)
                return;
            PointF data = Transform(m_graphRect, m_DataRect, e.Location);

            float gain = (float)Math.Round(data.Y, 1);
            gain = (float)Math.Max(YMin, Math.Min(YMax, gain));
            m_lstGains[m_intDragIndex] = gain;

            // The end points keep their frequencies; an inner point stays between its neighbours.
            if (m_intDragIndex > 0 && m_intDragIndex < m_lstFreqs.Count - 1)
            {
                double freq = LogView ? Math.Pow(10, data.X) : data.X;
                double low = m_lstFreqs[m_intDragIndex - 1] + 1;
                double high = Math.Min(m_lstFreqs[m_intDragIndex + 1] - 1.0, m_intSamplingRate / 2.0);
                if (low <= high)
                    m_lstFreqs[m_intDragIndex] = (uint)Math.Round(Math.Max(low, Math.Min(high, freq)));
            }
            m_graphPanel.Invalidate();
        }

        private void m_graphPanel_MouseUp(object sender, MouseEventArgs e)
        {
            if (m_intDragIndex < 0)
                return;
            m_intDragIndex = -1;
            m_graphPanel.Invalidate();
            FireEqualizerData();
        }

        #endregion
    }
}
