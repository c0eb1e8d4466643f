/*
 * Holds a frequency value and the screen rectangle where it is drawn, so a pointer position can be
 * hit-tested against it; value changes are announced through an event.
 */
using System;
using System.Linq;
using System.Drawing;

namespace CyneNex
{
    internal class FrequencyPoint
    {
        #region Member variables
        private long m_lngFreqValue;
        private RectangleF m_freqBandRegion;
        #endregion


        #region Events
        public event NotifyValueChange2 FrequencyValueChanged;
        #endregion

        #region Constructor
        public FrequencyPoint(long lngFreqValue)
        {
            this.m_lngFreqValue = lngFreqValue;
            this.m_freqBandRegion = new RectangleF();
        }
        #endregion

        #region Properties
        public long FrequencyValue
        {
            get
            {
                return m_lngFreqValue;
            }
            set
            {
                this.m_lngFreqValue = value;
                // Raised on every assignment, even when the new value equals the old one; handlers
                // get no arguments and must read FrequencyValue themselves.
                if (FrequencyValueChanged != null)
                {
                    FrequencyValueChanged();
                }
            }
        }

        public RectangleF FrequencyRegion
        {
            set
            {
                this.m_freqBandRegion = value;
            }
        }

        /// <summary>
        /// Until FrequencyRegion is set the region has zero size, so every point tests false;
        /// points on the right or bottom edge also count as outside.
        /// </summary>
        public bool IsFreqBandSelected(PointF pt)
        {
            if (m_freqBandRegion.Contains(pt))
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
