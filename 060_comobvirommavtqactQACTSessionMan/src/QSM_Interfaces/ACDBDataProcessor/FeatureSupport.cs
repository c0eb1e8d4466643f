/*
 * Wraps a single 4-byte flag value set at construction and serializes it unchanged as a 4-byte
 * payload in BitConverter's machine byte order.
 */
using System;
namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    public class FeatureSupport:PropertyData
    {
        private uint m_isFeatureSupported;

        public uint IsFeatureSupported
        {
            get { return m_isFeatureSupported; }
        }

        public FeatureSupport(uint isSupported)
        {
            m_isFeatureSupported = isSupported;
        }

        public override byte[] GeneratePayload()
        {
            return BitConverter.GetBytes(m_isFeatureSupported);
        }
    }
}
