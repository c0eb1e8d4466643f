/*
 * Holds one frequency value with its index and a hit-test rectangle. Setting the value raises
 * FrequencyValueChanged with the index and the new value, so one handler can serve many points and
 * still tell which one moved. IsFreqBandSelected answers whether a point falls inside the
 * rectangle last given through FrequencyRegion.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace obviro.mm.avt.FP_MBDRC.CalibrationView.Controls
{
    /// <summary>
    /// Handlers receive the point's index and its new value.
    /// </summary>
    delegate void NotifyFreqValueChange(int index, long value);

    class FrequencyPoint
    {
        #region Private Vars
        int m_index;
        long m_lngFreqValue;

        Rect m_freqBandRegion;
        DrawingVisual m_visual;
        #endregion

        #region Event Handlers
        public event NotifyFreqValueChange FrequencyValueChanged;
        #endregion

        #region Constructor
        public FrequencyPoint(int index, long lngFreqValue)
        {
            m_index = index;
            m_lngFreqValue = lngFreqValue;
            // Starts as a zero-size rectangle at the origin, not Rect.Empty.
            m_freqBandRegion = new Rect();
        }
        #endregion

        #region Public Properties
        public long FrequencyValue
        {
            get
            {
                return m_lngFreqValue;
            }
            set
            {
                // The value is stored before the event is raised, so handlers that read
                // FrequencyValue see the new value. The event fires on every set, even when the
                // value has not changed.
                m_lngFreqValue = value;
                if (FrequencyValueChanged != null)
                {
                    FrequencyValueChanged(m_index, m_lngFreqValue);
                }
            }
        }

        public DrawingVisual Visual
        {
            get
            {
                return m_visual;
            }
            set
            {
                m_visual = value;
            }
        }

        /// <summary>
        /// This property can only be written. The rectangle is read only by IsFreqBandSelected.
        /// </summary>
        public Rect FrequencyRegion
        {
            set { m_freqBandRegion = value; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Rect.Contains counts points on the edge as inside.
        /// </summary>
        public bool IsFreqBandSelected(Point pt)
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
