/*
 * Wraps a caller-supplied map from device ID to a list of number pairs and encodes it as a binary
 * payload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    public class DeviceSgtCombinationsInfo : PropertyData
    {
        private Dictionary<uint, List<KeyValuePair<uint, uint>>> m_data;
        public Dictionary<uint, List<KeyValuePair<uint, uint>>> Data
        {
            get { return m_data; }
        }

        public DeviceSgtCombinationsInfo(Dictionary<uint, List<KeyValuePair<uint, uint>>> dataMap)
        {
            // The caller's dictionary is kept by reference, so later changes to it appear in the
            // next payload.
            m_data = dataMap;
        }

        public override byte[] GeneratePayload()
        {
            List<byte> payload = new List<byte>();
            // Layout: a 4-byte entry count, then for each device its ID, its pair count and each
            // pair as key then value, all 4 bytes. Example: one device with two pairs gives 4 + 4
            // + 4 + 16 = 28 bytes.
            payload.AddRange(BitConverter.GetBytes(m_data.Count));
            foreach (uint deviceId in m_data.Keys)
            {
                payload.AddRange(BitConverter.GetBytes(deviceId));
                payload.AddRange(BitConverter.GetBytes(m_data[deviceId].Count));
                foreach(KeyValuePair<uint, uint> kvp in m_data[deviceId])
                {
                    payload.AddRange(BitConverter.GetBytes(kvp.Key));
                    payload.AddRange(BitConverter.GetBytes(kvp.Value));
                }
            }
            return payload.ToArray();
        }
    }
}
