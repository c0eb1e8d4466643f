/*
 * Pairs an app type ID with a topology ID as an immutable value. Two instances are equal only when
 * both IDs match. The hash XORs the two IDs, so swapped pairs such as (1,2) and (2,1) hash alike
 * but still compare unequal. AudioTopologyList stores and copies these pairs.
 */
namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    /// <summary>
    /// Hold the Topology and AppTypeId of an Audio Playback/Capture Path
    /// </summary>
    public class AudioTopology
    {
        private uint m_appTypeId;
        private uint m_topId;

        public uint AppTypeId
        {
            get
            {
                return this.m_appTypeId;
            }
        }

        public uint TopologyId
        {
            get
            {
                return this.m_topId;
            }
        }

        public AudioTopology(uint appTypeId, uint topologyId)
        {
            m_appTypeId = appTypeId;
            m_topId = topologyId;
        }

        public override bool Equals(object obj)
        {
            AudioTopology at = obj as AudioTopology;

            if ((at != null) && (at.AppTypeId == m_appTypeId) && (at.TopologyId == m_topId))
                return true;
            else
                return false;
        }

        public override int GetHashCode()
        {
            return m_topId.GetHashCode() ^ m_appTypeId.GetHashCode();
        }
    }
}
