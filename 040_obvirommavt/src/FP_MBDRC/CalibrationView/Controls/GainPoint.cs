using System;
using System.Windows;
using System.Windows.Media;

using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.FP_MBDRC.CalibrationView.Controls
{
    using obviro.mm.avt.MBDRCFeaturePlugin;

    /// <summary>
    /// One band's make-up gain together with its drawn visual and its drag hit box.
    /// </summary>
    class GainPoint
    {
        public event NotifyGainValueChange GainValueChanged;

        private int m_index;

        /// <summary>
        /// Gain value of the band
        /// </summary>
        private float m_fltGainValue;

        private Rect m_GainRegion;

        private DrawingVisual m_visual;

        public GainPoint(int index, float lngGainValue)
        {
            m_index = index;
            m_fltGainValue = lngGainValue;
            m_GainRegion = new Rect();
        }

        /// <summary>
        /// Gets and sets the Gain value
        /// </summary>
        public float GainValue
        {
            get
            {
                return m_fltGainValue;
            }

            // Every set raises GainValueChanged with the band index, even when the value is
            // unchanged.
            set
            {
                m_fltGainValue = value;

                if (null != GainValueChanged)
                {
                    GainValueChanged(m_index, m_fltGainValue);
                }
            }
        }

        /// <summary>
        /// Gets and sets the Gain region (rectangle containining GainPT)- used for drag 
        /// </summary>
        public Rect GainRegion
        {
            get
            {
                return m_GainRegion;
            }

            set
            {
                m_GainRegion = value;
            }
        }

        /// <summary>
        /// Gets and sets the visual to be drawn
        /// </summary>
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
        /// Checks whether a mouse co-ordinate (reference Canvas control) is present on Gain Region
        /// </summary>
        /// <param name="pt">Point relative to Canvas control</param>
        /// <returns></returns>
        public bool IsGainRegionSelected(Point pt)
        {
            if (m_GainRegion.Contains(pt))  
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Whether a mouse co-ordinate is present on the gain polygon
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        public bool IsGainPolygonPresent(Point pt)
        {
            // Hit-tests the band's own drawn visual; before the first draw m_visual is null.
            HitTestResult hitTestResult = VisualTreeHelper.HitTest(m_visual, pt);

            if (null != hitTestResult)
            {
                if (m_visual == hitTestResult.VisualHit)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
