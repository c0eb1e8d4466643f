/*
 * Holds a named series of plot points with an optional sample cap, keeping the X and Y range of
 * the points as they arrive. AddPoint drops the oldest points when the cap is reached, appends the
 * new one, widens the bounds, then raises GraphUpdated with the graph itself. Subscribers are
 * added and removed with an atomic compare-and-exchange loop.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace GraphControl
{
    public delegate void NotifyGraphUpdate(GraphEx gp);
    public delegate void NotifyEvent();

    public class GraphEx
    {
        /// <summary>
        /// A value of -1 turns the cap off; any positive value is the most points AddPoint keeps.
        /// </summary>
        private int m_max_samples = -1;
        private NotifyGraphUpdate m_graphUpdated;
        /// <summary>
        /// Code that changes this public list directly skips the cap, the bounds update and the
        /// event.
        /// </summary>
        public List<PlotPoint> m_pointsList;
        private string m_strGraphName;
        private Guid m_GraphID;
        private Color m_clrGraph;
        /// <summary>
        /// AddPoint only widens these bounds; they are reset only when the list holds a single
        /// point.
        /// </summary>
        private double m_xmin;
        private double m_xmax;
        private double m_ymin;
        private double m_ymax;



        public event NotifyGraphUpdate GraphUpdated
        {
            // The handler is combined with the delegate that was read, and the result is stored
            // only if the field still holds that delegate; otherwise the loop retries with the
            // newer value, so concurrent subscriptions are not lost.
            add
            {
                NotifyGraphUpdate notifyGraphUpdate;
                NotifyGraphUpdate comparand = this.m_graphUpdated;
                do
                {
                    notifyGraphUpdate = comparand;
                    NotifyGraphUpdate value2 = (NotifyGraphUpdate)Delegate.Combine(notifyGraphUpdate, value);
                    comparand = System.Threading.Interlocked.CompareExchange<NotifyGraphUpdate>(ref this.m_graphUpdated, value2, notifyGraphUpdate);
                }
                while ((object)comparand != (object)notifyGraphUpdate);
            }
            // Uses the same retry loop with Delegate.Remove; removing a handler that was never
            // added leaves the list as it was.
            remove
            {
                NotifyGraphUpdate notifyGraphUpdate;
                NotifyGraphUpdate comparand = this.m_graphUpdated;
                do
                {
                    notifyGraphUpdate = comparand;
                    NotifyGraphUpdate value2 = (NotifyGraphUpdate)Delegate.Remove(notifyGraphUpdate, value);
                    comparand = System.Threading.Interlocked.CompareExchange<NotifyGraphUpdate>(ref this.m_graphUpdated, value2, notifyGraphUpdate);
                }
                while ((object)comparand != (object)notifyGraphUpdate);
            }
        }

        //properties----------------------------------------
        public double XMax
        {
            get { return m_xmax; }
            set { m_xmax = value; }
        }
        public double XMin
        {
            get { return m_xmin; }
            set { m_xmin = value; }
        }
        public double YMax
        {
            get { return m_ymax; }
            set { m_ymax = value; }
        }
        public double YMin
        {
            get { return m_ymin; }
            set { m_ymin = value; }
        }
        public Color GraphColor
        {
            get { return m_clrGraph; }
            set { m_clrGraph = value; }
        }
        /// <summary>
        /// Changing the cap does not trim the list now; trimming happens on the next AddPoint.
        /// </summary>
        public int Max_samples {
            get { return m_max_samples; }
            set { m_max_samples = value; }
        }

        public GraphEx( string strGraphName )
		{
			m_strGraphName	= strGraphName;
			m_GraphID		= Guid.NewGuid();
			m_pointsList	= new List<PlotPoint>();
			m_clrGraph		= Color.Black;
		}

        //methods
        public void AddPoint( PlotPoint point )
        {
            
            // A cap of -1 means no cap. Reaching or exceeding the cap triggers removal of the
            // oldest points, so a lowered cap trims the list back to it.
            if (m_max_samples != -1 && m_pointsList.Count >= m_max_samples)
            {
                // With a cap of 5 and 7 points, 7 - 5 + 1 = 3 are removed, leaving 4, and the add
                // makes 5.
                m_pointsList.RemoveRange(0, m_pointsList.Count - m_max_samples + 1);
            }
            m_pointsList.Add(point);
			// The first point sets all four bounds, which replaces any values left over from
			// before ClearPoints; with a cap of 1 this happens on every add.
			if( m_pointsList.Count == 1)
			{
				XMin = point.X;
				XMax = point.X;
				YMin = point.Y;
				YMax = point.Y;
			}
			else
			{
				if( point.X	< XMin )
					XMin = point.X;
				if( point.X	> XMax )
					XMax = point.X;
				if( point.Y	< YMin )
					YMin = point.Y;
				if( point.Y	> YMax )
					YMax	= point.Y;
			}
			// The event fires after the point and the bounds are updated, so handlers see the new
			// state.
			if( m_graphUpdated != null )
				m_graphUpdated( this );
        }
        /// <summary>
        /// The bounds and the event are left alone here.
        /// </summary>
        public void ClearPoints()
        {
            m_pointsList.Clear();
        }
        public override string ToString()
        {
            return m_strGraphName;
        }

    }
}
