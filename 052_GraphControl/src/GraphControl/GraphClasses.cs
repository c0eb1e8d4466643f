/*
 * Models plotted data as X/Y double points gathered into a named graph that also carries a color.
 * Graph appends points in call order without sorting or checking them. The point list is a public
 * field, so callers can also read or change it directly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace GraphControl
{
    public class PlotPoint
    {
        private double dblX;
        private double dblY;

        public double X
        {
            set { dblX = value; }
            get { return dblX; }
        }

        public double Y
        {
            set { dblY = value; }
            get { return dblY; }
        }

        public PlotPoint( double dblXVal, double dblYVal )
        {
            dblX = dblXVal;
            dblY = dblYVal;
        }

        public override string ToString()
        {
            // Uses the current culture's number format, so where the decimal separator is a comma,
            // 1.5 prints as "(1,5,2)" and the separators become ambiguous.
            return "(" + dblX.ToString() + "," + dblY.ToString() + ")";
        }
    }

    public class Graph
    {
        public List<PlotPoint> m_pointsList;
        private string m_strGraphName;
        private Guid m_GraphID;
        private Color m_clrGraph;

        public Color GraphColor
        {
            set { m_clrGraph = value; }
            get { return m_clrGraph; }
        }

        public Graph( string strGraphName )
        {
            m_strGraphName = strGraphName;
            // Each graph gets a fresh identifier, so two graphs with the same name still differ.
            m_GraphID = Guid.NewGuid();
            m_pointsList = new List<PlotPoint>();
            // Stays black until GraphColor is set.
            m_clrGraph = Color.Black;
        }

        public void AddPoint(PlotPoint point)
        {
            m_pointsList.Add(point);
        }

        public void ClearPoints()
        {
            m_pointsList.Clear();
        }


        public override string ToString()
        {
            // The name alone is the text form, so anything showing a Graph through ToString
            // displays its name.
            return m_strGraphName;
        }
    }
}
