/*
 * Pairs a gain value with the rectangle of its cell, so a pointer position can be hit-tested
 * against the cell and value edits notify listeners through an event.
 */
using System;
using System.Linq;
using System.Drawing;

namespace CyneNex
{
    internal class GainPoint
    {
        #region Member variables
        private float m_fltGainValue;
        private RectangleF m_GainRegion;
        #endregion

        #region Events
        public event NotifyValueChange2 GainValueChanged;
        #endregion

        #region Constructor
        /// <summary>
        /// The long argument is converted implicitly to float when stored.
        /// </summary>
        public GainPoint(long lngGainValue)
        {
            this.m_fltGainValue = lngGainValue;
            this.m_GainRegion = new RectangleF();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gain step value
        /// </summary>
        public float GainValue
        {
            get
            {
                return m_fltGainValue;
            }
            set
            {
                this.m_fltGainValue = value;
                // Raised on every assignment, including one that leaves the value unchanged; the
                // handler takes no arguments.
                if (GainValueChanged != null)
                {
                    GainValueChanged();
                }
            }
        }

        /// <summary>
        /// Gain cell region
        /// </summary>
        public RectangleF GainRegion
        {
            get
            {
                return m_GainRegion;
            }
            set
            {
                this.m_GainRegion = value;
            }
        }

        /// <summary>
        /// Returns false for every point until GainRegion is set, since the default rectangle has
        /// zero size; a point on the right or bottom edge counts as outside.
        /// </summary>
        public bool IsGainRegionSelected(PointF pt)
        {
            if (m_GainRegion.Contains(pt))
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
