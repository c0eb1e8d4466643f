/*
 * Holds a single voice topology ID fixed at construction and serializes it as a 4-byte payload in
 * BitConverter's machine byte order, with no count or header.
 */
namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    using System;
    /// <summary>
    /// Holds the Topology ID of required for Voice Path
    /// </summary>
    public class VoiceTopology : PropertyData
    {
        private uint m_topId;

        public uint TopologyId
        {
            get
            {
                return this.m_topId;
            }
        }

        public VoiceTopology(uint topologyId)
        {
            m_topId = topologyId;
        }

        public override byte[] GeneratePayload()
        {
            return BitConverter.GetBytes(m_topId);
        }
    }
}
