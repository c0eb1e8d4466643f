/*
 * Stores a frequency mask as two parallel integer lists of frequency and limit points. Points
 * added through AddFrequencyPoint stay in ascending frequency order. After each add or remove, the
 * points are mirrored into a bound ListView. MaskParameter turns the points into a closed outline:
 * GetGraph feeds it to a plot, and IsPointInside runs an even-odd hit test against it. ToString
 * writes a text form, ParseLine reads it back one line at a time, and StraightLine samples the
 * piecewise-linear mask at each integer frequency.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

using GraphControl;

namespace obviro.mm.avt.IIRCustomControls.MaskControls
{
    /// <summary>
    /// Line of the form y = m*x + c, held as an immutable slope and intercept.
    /// </summary>
    public class StraightLine
    {
        public double Slope { get { return m; } }
        public double Intercept { get { return c; } }

        public StraightLine(double m, double c)
        {
            this.m = m;
            this.c = c;
        }

        public double YValueAt(double x)
        {
            return m * x + c;
        }

        /// <summary>
        /// Writes the intercept's sign as an operator, e.g. m=2, c=-3 gives "y = 2x - 3".
        /// </summary>
        public override string ToString()
        {
            string s = "y = " + m + "x";
            if (c >= 0) s += " + " + c;
            else s += " - " + -c;
            return s;
        }

        private double m;
        private double c;

    }

    public class MaskParameter //Class to store the entire contents of the masks
    {
        /// <summary>
        /// A Min mask starts at -8 on 300 and maxFreqLimit-600, a Max mask at 0 on 100 and
        /// maxFreqLimit; any other type starts empty.
        /// </summary>
        public MaskParameter(string argName, ListView lvListControl, LimitType paramtype, int maxFreqLimit)
        {
            frequency = new List<int>();
            limit = new List<int>();
            number_of_points = 0;
            name = argName;
            if (paramtype == LimitType.Min) {
                AddFrequencyPoint(300, -8);
                AddFrequencyPoint(maxFreqLimit - 600, -8);
            }
            else if (paramtype == LimitType.Max) {
                AddFrequencyPoint(100, 0);
                AddFrequencyPoint(maxFreqLimit, 0);
            }
        }

        public ListView SyncedListControl {
            get { return lvList; }
            set { lvList = value; }
        }

        public List<int> Frequency {
          get {return frequency;}
        }

        public List<int> Limit {
            get { return limit; }
        }

        public int NumberOfPoints {
            get { return number_of_points; }
        }

        /// <summary>
        /// Rebuilds the ListView with one row per point, showing frequency with limit as a
        /// sub-item. It leaves the view untouched when the lists are missing or of unequal length.
        /// </summary>
        public void LoadToList(ListView lvCtrl, bool isToTrySync)
        {
            if (isToTrySync) SyncedListControl = lvCtrl;
            if (frequency == null || limit == null) return;
            if (frequency.Count != limit.Count) return;
            lvCtrl.Items.Clear();
            for (int i = 0; i < frequency.Count; i++) {
                InsertLimitList(lvCtrl, frequency[i], limit[i]);
            }
        }

        /// <summary>
        /// Keeps frequency sorted: inserts before the first larger frequency, or appends if none is
        /// larger. A duplicate frequency only overwrites its limit, so each frequency appears once.
        /// After each case the bound ListView is refreshed and any exception from that refresh is
        /// ignored.
        /// </summary>
        public void AddFrequencyPoint(int Frq, int lim)
        {
            for (int i = 0; i < frequency.Count; i++)
            {
                if (frequency[i] > Frq)
                {
                    frequency.Insert(i, Frq);
                    limit.Insert(i, lim);
                    number_of_points = frequency.Count;
                    try {
                        if (lvList != null) LoadToList(lvList, false);
                    } catch (Exception) { }
                    return;
                }
                else if (frequency[i] == Frq)
                {
                    limit[i] = lim;
                    number_of_points = frequency.Count;
                    try {
                        if (lvList != null) LoadToList(lvList, false);
                    } catch (Exception) { }
                    return;
                }
            }
            frequency.Add(Frq);
            limit.Add(lim);
            number_of_points = frequency.Count;
            try
            {
                if (lvList != null) LoadToList(lvList, false);
            }
            catch (Exception) { }
        }

        public void ClearPoints()
        {
            Limit.Clear();
            Frequency.Clear();
            number_of_points = 0;
        }

        /// <summary>
        /// Removes a point, discarding the limit it had.
        /// </summary>
        public void RemoveFreq(int Frq)
        {
            int limit = int.MinValue;
            RemoveFreq(Frq, ref limit);
        }
        /// <summary>
        /// Does nothing while only two points remain, so a mask never drops below two points this
        /// way. Limit returns the removed point's limit, or int.MinValue if Frq was not found.
        /// </summary>
        public void RemoveFreq(int Frq, ref int Limit)
        {
            if (Frequency.Count <= 2) return;
            Limit = int.MinValue;
            for (int i = 0; i < frequency.Count; i++)
            {
                if (frequency[i] == Frq)
                {
                    frequency.RemoveAt(i);
                    Limit = limit[i];
                    limit.RemoveAt(i);
                    number_of_points = frequency.Count;
                    try {
                        if (lvList != null) LoadToList(lvList, false);
                    } catch (Exception) { }
                    return;
                }
            }
            try {
               if (lvList != null) LoadToList(lvList, false);
            } catch(Exception) {}
        }

        /// <summary>
        /// Returns null for inconsistent lists and an empty graph for no points. Otherwise the
        /// points are framed by drops to y_min at the lowest and highest frequency. E.g.
        /// (100,0),(3000,0) with y_min -40 plots (100,-40),(100,0),(3000,0),(3000,-40).
        /// </summary>
        public Graph GetGraph(int y_min, string name, System.Drawing.Color graphColor)
        {
            if (frequency == null || limit == null) return null;
            if (frequency.Count != limit.Count) return null;
            Graph graph = new Graph(name);
            graph.GraphColor = graphColor;
            if (frequency.Count == 0) return graph;
            int x_min = int.MaxValue, x_max = int.MinValue;
            for (int i = 0; i < frequency.Count; i++)
            {
                if (x_min > frequency[i]) x_min = frequency[i];
                if (x_max < frequency[i]) x_max = frequency[i];
            }
            graph.AddPoint(new PlotPoint(x_min, y_min)); 
            for (int i = 0; i < frequency.Count; i++)
            {
                graph.AddPoint(new PlotPoint(frequency[i], limit[i]));
            }
            graph.AddPoint(new PlotPoint(x_max, y_min));
            return graph;
        }

        /// <summary>
        /// Builds the same outline as GetGraph and tests the point against it. Inconsistent lists
        /// count as inside. With no points the outline has only two vertices, so the result is
        /// false.
        /// </summary>
        public bool IsPointInside(int freq, int lim, int y_min)
        {
            List<Point> poly = new List<Point>();
            if (frequency == null || limit == null) return true;
            if (frequency.Count != limit.Count) return true;
            
            int x_min = int.MaxValue, x_max = int.MinValue;
            for (int i = 0; i < frequency.Count; i++)
            {
                if (x_min > frequency[i]) x_min = frequency[i];
                if (x_max < frequency[i]) x_max = frequency[i];
            }

            poly.Add(new Point(x_min, y_min));
            for (int i = 0; i < frequency.Count; i++)
            {
                poly.Add(new Point(frequency[i], limit[i]));
            }
            poly.Add(new Point(x_max, y_min));
            return PointInPolygon(new Point(freq, lim), poly);
        }

        /// <summary>
        /// Even-odd crossing test: each edge runs from the previous vertex to the current one, and
        /// the first edge closes the polygon from the last vertex. Each edge whose half-open
        /// x-range holds p.X and that passes above p flips the result. Vertical edges never pass
        /// the x-range check.
        /// </summary>
        private bool PointInPolygon(Point p, List<Point> poly)
        {
            Point p1, p2;
            bool inside = false;

            if (poly.Count < 3) return inside;

            Point oldPoint = poly[poly.Count - 1];
            Point oldPoint1 = new Point(oldPoint.X, poly[poly.Count - 1].Y);

            for (int i = 0; i < poly.Count; i++ )
            {
                Point newPoint = poly[i];
                Point newPoint1 = new Point(newPoint.X, poly[i].Y);

                if (newPoint1.X > oldPoint1.X)
                {
                    p1 = oldPoint1;
                    p2 = newPoint1;
                }
                else
                {
                    p1 = newPoint1;
                    p2 = oldPoint1;
                }

                // When the x-range test passes, p2.X is strictly greater than p1.X. The
                // cross-multiplied comparison therefore means p lies below the edge line, and the
                // long casts make the products 64-bit.
                if (((newPoint1.X < p.X) == (p.X <= oldPoint1.X))
                    && (p.Y-(long)p1.Y)*(p2.X-p1.X) < (p2.Y-(long)p1.Y)*(p.X - p1.X))
                {
                    inside = !inside;
                }

                oldPoint1 = newPoint1;
            }

            return inside;
        }

        private void InsertLimitList(ListView lvCtrl, int freq, int limit)
        {
            ListViewItem item = new ListViewItem(freq.ToString());
            item.SubItems.Add(limit.ToString());
            lvCtrl.Items.Add(item);
        }

        /// <summary>
        /// Produces the name line, then "number_of_points:", "frequency:" and "limit:" lines with
        /// comma-separated values. ParseLine reads the last three back.
        /// </summary>
        public override string ToString()
        {
            string str = "";
            str += "" + name + "\r\n";
            str += "number_of_points: " + frequency.Count + "\r\n";
            str += "frequency:";
            for (int i = 0; i < frequency.Count; i++) {
                str += " " + frequency[i].ToString();
                if (i != (frequency.Count - 1)) str += ",";
            }
            str += "\r\n";
            str += "limit:";
            for (int i = 0; i < limit.Count; i++) {
                str += " " + limit[i].ToString();
                if (i != (limit.Count - 1)) str += ",";
            }
            str += "\r\n";
            return str;
        }

        public bool isParamConsistent()
        {
            return frequency.Count == limit.Count;
        }

        /// <summary>
        /// Splits on colons and commas, so "frequency: 100, 200" gives the tag and two values.
        /// Lines with no separator, such as a bare name, are ignored. Values are appended to the
        /// existing lists, and unparsable entries become 0. A frequency line resets
        /// number_of_points to the list count.
        /// </summary>
        public void ParseLine(string line)
        {
            string[] pairs = line.Split(':', ',');
            if (pairs.Length <= 1) return;

            try
            {
                if (pairs[0].IndexOf("number_of_points") >= 0)
                {
                    number_of_points = int.Parse(pairs[1]);
                }
                else if (pairs[0].IndexOf("frequency") >= 0)
                {
                    for (int i = 1; i < pairs.Length; i++)
                    {
                        int freq = 0;
                        try { freq = int.Parse(pairs[i]); }
                        catch (Exception) { freq = 0; }
                        frequency.Add(freq);
                    }
                    number_of_points = frequency.Count;
                }
                else if (pairs[0].IndexOf("limit") >= 0)
                {
                    for (int i = 1; i < pairs.Length; i++)
                    {
                        int lmt = 0;
                        try { lmt = int.Parse(pairs[i]); }
                        catch (Exception) { lmt = 0; }
                        limit.Add(lmt);
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Expands the mask into one sample per integer frequency, from the first frequency up to
        /// but excluding the last. frq carries across segments. E.g. (100,0),(102,4) gives m=2,
        /// c=-200 and samples 100→0, 101→2.
        /// </summary>
        public void GetFreqGainValuesAtUnitInterval(ref List<uint> freqList, ref List<float> gainList)
        {
            freqList.Clear();
            gainList.Clear();
            if (frequency.Count <= 1 || limit.Count <= 1) return;
            uint frq = (uint)frequency[0];
            for (int i = 0; i < frequency.Count - 1; i++) {
                double m = ((limit[i + 1] - limit[i])/(frequency[i+1] - frequency[i])); // slope of the current piecewise linear extract
                double c = limit[i] - m * frequency[i]; // the y-intercept
                StraightLine line = new StraightLine(m, c);
                while (frq < (uint)frequency[i + 1]) {
                    freqList.Add(frq);
                    gainList.Add((float)line.YValueAt(frq));
                    frq++;
                }
            }
            return;
        }

        /// <summary>
        /// Name written as the first ToString line.
        /// </summary>
        private string name;
        private List<int> frequency;
        private List<int> limit;
        private int number_of_points;
        /// <summary>
        /// ListView refreshed after each add or remove; it is set by the SyncedListControl property
        /// or by LoadToList with isToTrySync.
        /// </summary>
        private ListView lvList;
    }
}
