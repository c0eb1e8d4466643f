/*
 * Holds, for each use case ID, a map from module ID to a list of instance ID pairs. It is built
 * from a caller's dictionary or from a binary buffer, and GeneratePayload encodes it back. Every
 * value is a 4-byte integer in the machine's byte order: the use case count, then for each use
 * case its ID and module count, then for each module its ID, its pair count and the pairs. Parsing
 * and encoding use the same layout, so a payload made here can be read back by the byte
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    public class UseCaseSgtInfo : PropertyData
    {
        //Use case ID, (Module ID, Instance ID list)
        private Dictionary<uint, Dictionary<uint, List<KeyValuePair<uint, uint>>>> m_data;
        public Dictionary<uint, Dictionary<uint, List<KeyValuePair<uint, uint>>>> Data
        {
            get { return m_data; }
        }

        public UseCaseSgtInfo(Dictionary<uint, Dictionary<uint, List<KeyValuePair<uint, uint>>>> dataMap)
        {
            // The dictionary is kept by reference, not copied.
            m_data = dataMap;
        }

        public UseCaseSgtInfo(byte[] ucSgtBytes)
        {
            m_data = new Dictionary<uint, Dictionary<uint, List<KeyValuePair<uint, uint>>>>();
            //Use case ID -> uint; 1
            //Module ID -> uint; 2
            //Instance number -> uint; 3
            //Instance ID -> uint; 4
            int offSet = 0;
            int ucSize = 0;
            uint ucID = 0;
            int modSize = 0;
            uint modID = 0;
            uint instanceNum = 0;

            //1: UCID
            ucSize = BitConverter.ToInt32(ucSgtBytes, offSet);
            offSet += 4;
            for (int i = 0; i < ucSize; ++i)
            {
                ucID = BitConverter.ToUInt32(ucSgtBytes, offSet);
                offSet += 4;

                modSize = BitConverter.ToInt32(ucSgtBytes, offSet);
                offSet += 4;

                Dictionary<uint, List<KeyValuePair<uint, uint>>> moduleDataMap = new Dictionary<uint, List<KeyValuePair<uint, uint>>>();

                for (int j = 0; j < modSize; ++j)
                {
                    modID = BitConverter.ToUInt32(ucSgtBytes, offSet);
                    offSet += 4;

                    instanceNum = BitConverter.ToUInt32(ucSgtBytes, offSet);
                    offSet += 4;

                    // Dictionary.Add throws if a module ID repeats within one use case; the use
                    // case Add below throws in the same way for a repeated use case ID.
                    moduleDataMap.Add(modID, new List<KeyValuePair<uint, uint>>());

                    for (int k = 0; k < instanceNum; ++k)
                    {
                        // The first value of each pair becomes the key and the second the value,
                        // matching the order GeneratePayload writes them.
                        uint lpmInstanceID = BitConverter.ToUInt32(ucSgtBytes, offSet);
                        offSet += 4;

                        uint nonLpmInstanceID = BitConverter.ToUInt32(ucSgtBytes, offSet);
                        offSet += 4;

                        moduleDataMap[modID].Add(new KeyValuePair<uint, uint>(lpmInstanceID, nonLpmInstanceID));
                    }
                }

                m_data.Add(ucID, moduleDataMap);
            }
        }

        public override byte[] GeneratePayload()
        {
            List<byte> payload = new List<byte>();

            int ucCnt = m_data.Count;
            // Example: one use case with one module holding two pairs encodes as 4 + (4 + 4) + (4
            // + 4) + 2 * 8 = 36 bytes.
            payload.AddRange(BitConverter.GetBytes(ucCnt));
            foreach (uint ucid in m_data.Keys)
            {
                payload.AddRange(BitConverter.GetBytes(ucid));
                Dictionary<uint, List<KeyValuePair<uint, uint>>> modMap = null;
                // The lookup always succeeds, because ucid comes from the keys of the same
                // dictionary.
                if (m_data.TryGetValue(ucid, out modMap))
                {
                    int modCnt = modMap.Count;
                    payload.AddRange(BitConverter.GetBytes(modCnt));

                    foreach (uint moduleID in modMap.Keys)
                    {
                        payload.AddRange(BitConverter.GetBytes(moduleID));

                        int insCnt = modMap[moduleID].Count;
                        payload.AddRange(BitConverter.GetBytes(insCnt));
                        foreach (KeyValuePair<uint,uint> instances in modMap[moduleID])
                        {
                            payload.AddRange(BitConverter.GetBytes(instances.Key));
                            payload.AddRange(BitConverter.GetBytes(instances.Value));
                        }
                    }

                }
            }
            return payload.ToArray();
        }
    }
}
