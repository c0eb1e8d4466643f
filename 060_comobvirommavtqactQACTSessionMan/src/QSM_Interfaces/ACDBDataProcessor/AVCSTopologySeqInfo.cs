/*
 * Decodes and encodes a sequence of AVCS topology definitions held in one binary payload. The
 * payload starts with a 4-byte topology count. Each topology then has four 4-byte fields (version,
 * topology ID, config, module count) followed by that many 4-byte module IDs, all in the machine's
 * byte order. The parsing constructor walks this layout with a running offset and hands each
 * module block to AVCSTopoDefStruct. GeneratePayload writes the same layout back, and Clone relies
 * on that round trip to copy the whole tree.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    public class AVCSTopologySeqInfo : PropertyData
    {
        private const int SizeOfOneModStruct = 4;

        private List<AVCSTopoDefStruct> m_TopList;

        public ReadOnlyCollection<AVCSTopoDefStruct> TopList
        {
            get { return m_TopList.AsReadOnly(); }
        }

        public AVCSTopologySeqInfo()
        {
            m_TopList = new List<AVCSTopoDefStruct>();
        }

        public AVCSTopologySeqInfo(byte[] data)
        {
            try
            {
                m_TopList = new List<AVCSTopoDefStruct>();

                UInt32 numOfTops = 0x00;
                // A buffer too short to hold the count is read as an empty sequence, not as an
                // error. An empty list serializes to exactly such a buffer.
                if (data.Length < 0x04)
                {
                    numOfTops = 0;
                    return;
                }

                numOfTops = BitConverter.ToUInt32(data, 0x00);

                int offSet = 0x04;

                for (int i = 0; i < numOfTops; ++i)
                {
                    UInt32 ver = BitConverter.ToUInt32(data, offSet);
                    offSet += 0x04;
                    UInt32 topID = BitConverter.ToUInt32(data, offSet);
                    offSet += 0x04;
                    UInt32 topo_config = BitConverter.ToUInt32(data, offSet);
                    offSet += 0x04;
                    UInt32 numOfMods = BitConverter.ToUInt32(data, offSet);
                    offSet += 0x04;

                    // Example: one topology with 2 modules takes 16 header bytes plus 2 * 4 = 8
                    // module bytes, so its whole payload is 4 + 16 + 8 = 28 bytes.
                    int avcsTopoStructSize = (int)numOfMods * 0x04;

                    byte[] oneAVCSTopoSub = new byte[avcsTopoStructSize];
                    Buffer.BlockCopy(data, offSet, oneAVCSTopoSub, 0x00, avcsTopoStructSize);

                    AVCSTopoDefStruct topStruct = new AVCSTopoDefStruct(topID, numOfMods,ver,topo_config,oneAVCSTopoSub);
                    m_TopList.Add(topStruct);

                    // TotalSize equals numOfMods * 4 here, because the constructor creates one
                    // entry per module; the offset therefore lands on the next topology header.
                    offSet += topStruct.TotalSize;
                }
            }
            catch (Exception)
            {
                throw new Exception("The AVCS Topology Sequence data contains wrong data.\r\n" + BitConverter.ToString(data));
            }
        }

        public void ADD (AVCSTopoDefStruct top)
        {
            m_TopList.Add(top);
        }

        public AVCSTopoDefStruct GetTopologyById(UInt32 topologyId)
        {
            // Returns the first topology with that ID, or null when none matches.
            return m_TopList.Find(item => item.TopID == topologyId);
        }

        public void RemoveTopologyById(UInt32 topologyId)
        {
            // Only the first match is removed. ADD does not reject duplicate IDs, so later entries
            // with the same ID stay.
            AVCSTopoDefStruct topoToBeRemoved = GetTopologyById(topologyId);

            if (topoToBeRemoved != null)
            {
                m_TopList.Remove(topoToBeRemoved);
            }
   
        }

        public void ClearAllTopologies()
        {
            m_TopList.Clear();
        }

        public override byte[] GeneratePayload()
        {
            List<byte> payload = new List<byte>();
            // With no topologies, not even the count is written, and the result is an empty array.
            if (m_TopList.Count > 0x00)
            {
                payload.AddRange(BitConverter.GetBytes(m_TopList.Count));
                foreach (AVCSTopoDefStruct topoDef in m_TopList)
                {
                    payload.AddRange(BitConverter.GetBytes(topoDef.Version));
                    payload.AddRange(BitConverter.GetBytes(topoDef.TopID));
                    payload.AddRange(BitConverter.GetBytes(topoDef.Topo_config));
                    payload.AddRange(BitConverter.GetBytes(topoDef.ModInfoList.Count));

                    foreach (AVCSModuleInfo mod in topoDef.ModInfoList)
                    {
                        payload.AddRange(BitConverter.GetBytes(mod.ModID));
                    }
                }
            }

            return payload.ToArray();
        }

        internal AVCSTopologySeqInfo Clone()
        {
            // The copy goes through serialization, so the clone shares no topology or module
            // objects with this instance.
            return new AVCSTopologySeqInfo(this.GeneratePayload());
        }

    }
}
