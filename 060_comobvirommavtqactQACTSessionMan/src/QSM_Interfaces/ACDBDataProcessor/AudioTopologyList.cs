/*
 * Keeps AudioTopology pairs in insertion order, lets foreach enumerate them directly, and
 * serializes them into a payload. The copy constructor builds new AudioTopology objects, so the
 * copy's list can change independently of the original, though both start equal. Unlike the AVSync
 * and app type lists, this payload has no leading count: it is just the pairs, 8 bytes each.
 */
using System;
using System.Collections.Generic;
namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    public class AudioTopologyList : PropertyData, System.Collections.Generic.IEnumerable<AudioTopology>
    {
        private List<AudioTopology> m_audTopList;

        public List<AudioTopology> AudioTopologies
        {
            get { return m_audTopList; }
        }

        public AudioTopologyList()
        {
            m_audTopList = new List<AudioTopology>();
        }

        public AudioTopologyList(AudioTopologyList orignial)
        {
            m_audTopList = new List<AudioTopology>();
            foreach (AudioTopology at in orignial.AudioTopologies)
                m_audTopList.Add(new AudioTopology(at.AppTypeId, at.TopologyId));
        }

        public void Add(AudioTopology audTop)
        {
            m_audTopList.Add(audTop);
        }

        /// <summary>
        /// Returns the first pair with the given app type ID, or null if there is none. Later pairs
        /// with the same app type ID cannot be reached through this method.
        /// </summary>
        public AudioTopology GetAudioTopology(uint appTypeId)
        {
            foreach (AudioTopology at in m_audTopList)
                if (at.AppTypeId == appTypeId)
                    return at;
            return null;
        }

        public IEnumerator<AudioTopology> GetEnumerator()
        {
            return m_audTopList.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_audTopList.GetEnumerator();
        }

        public override byte[] GeneratePayload()
        {
            // Example: three pairs give 24 bytes, with app type IDs at offsets 0, 8 and 16 and
            // each topology ID 4 bytes after its app type ID. An empty list gives an empty array.
            var ret = new byte[4*m_audTopList.Count*2];
            int count = 0;
            foreach (AudioTopology at in m_audTopList)
            {
                var tempByteAppId = BitConverter.GetBytes(at.AppTypeId);
                var tempByteTopId = BitConverter.GetBytes(at.TopologyId);
                System.Array.Copy(tempByteAppId, 0, ret, count, tempByteAppId.Length);
                count += tempByteAppId.Length;
                System.Array.Copy(tempByteTopId, 0, ret, count, tempByteTopId.Length);
                count += tempByteTopId.Length;
            }
            return ret;
        }
    }
}
