/*
 * Pairs an unsigned frequency with a float gain, and orders such pairs by frequency alone so lists
 * of them can be sorted in ascending frequency.
 */
using System.Collections.Generic;

namespace GraphControl
{
    class EQPoint
    {
        private uint m_intFreq = 0;
        private float m_intGain = 0;

        public uint Frequency
        {
            set { m_intFreq = value; }
            get { return m_intFreq; }
        }

        public float Gain
        {
            set { m_intGain = value; }
            get { return m_intGain; }
        }

        public EQPoint(uint freq, float gain)
        {
            m_intGain = gain;
            m_intFreq = freq;
        }

    }

    class FrequencyComparer : IComparer<EQPoint>
    {
        /// <summary>
        /// Points with equal frequencies compare as 0 whatever their gain, so gain never decides
        /// their relative order.
        /// </summary>
        public int Compare(EQPoint x, EQPoint y)
        {
            if(x.Frequency < y.Frequency)
            {
                return -1;
            }
            else if (x.Frequency == y.Frequency)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
    }
}
