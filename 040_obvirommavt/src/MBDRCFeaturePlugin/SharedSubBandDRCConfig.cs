/*
 * Holds a delay value and a band number that several PerBandDRCConfigParam objects can share;
 * drc_delay only wraps a field and raises no change notification.
 */
namespace obviro.mm.avt.MBDRCFeaturePlugin
{
    public class SharedSubBandDRCConfig
    {
        private double m_drc_delay = 0.0;

        public double drc_delay
        {
            get
            {
                return m_drc_delay;
            }
            set
            {
                m_drc_delay = value;
            }
        }

        public uint BandNum
        {
            get;
            set;
        }

        public SharedSubBandDRCConfig(uint bandNum)
        {
            BandNum = bandNum;
        }
    }
}
