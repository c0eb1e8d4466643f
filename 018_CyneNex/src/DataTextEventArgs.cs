/*
 * Carries the number that the TextDataChanged event reports, as the Value property.
 */
using System;

namespace CyneNex
{
    public partial class DataTextEventArgs : EventArgs
    {
        private double m_dblVal;

        public DataTextEventArgs(double dblVal)
        {
            m_dblVal = dblVal;
        }

        public double Value
        {
            get { return m_dblVal; }
            set { m_dblVal = value; }
        }
    }
}
