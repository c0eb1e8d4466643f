using System;
using System.Collections.Generic;

namespace obviro.mm.avt.CodecPlugin.Dirana3.Definitions
{
    /// <summary>
    /// The module sequences of all topologies, read from and written to the module sequence
    /// global property. Payload: number of topologies, then per topology its ID, its number
    /// of modules and the module IDs, each a 32 bit value.
    /// </summary>
    public class TopologySequencesInfo
    {
        private List<TopologySequence> m_topologySequences;

        /// <summary>
        /// Reads the sequences from the payload. A null payload gives an empty list; a payload
        /// shorter than its counts say throws.
        /// </summary>
        public TopologySequencesInfo(byte[] payload)
        {
            m_topologySequences = new List<TopologySequence>();
            if (payload == null)
            {
                return;
            }
            int offset = 0;
            uint numOfTopologies = ReadUInt32(payload, ref offset);
            for (uint i = 0; i < numOfTopologies; i++)
            {
                uint topologyId = ReadUInt32(payload, ref offset);
                uint numOfModules = ReadUInt32(payload, ref offset);
                List<uint> moduleList = new List<uint>();
                for (uint j = 0; j < numOfModules; j++)
                {
                    moduleList.Add(ReadUInt32(payload, ref offset));
                }
                m_topologySequences.Add(new TopologySequence(topologyId, moduleList));
            }
        }

        public bool IsTopologyExists(uint topologyId)
        {
            return m_topologySequences.Exists(sequence => sequence.TopologyId == topologyId);
        }

        public bool AddTopologySequence(TopologySequence topologySequence)
        {
            if (topologySequence == null || IsTopologyExists(topologySequence.TopologyId))
            {
                return false;
            }
            m_topologySequences.Add(topologySequence);
            return true;
        }

        public bool DeleteTopologySequence(uint topologyId)
        {
            return m_topologySequences.RemoveAll(sequence => sequence.TopologyId == topologyId) > 0;
        }

        public byte[] GeneratePayload()
        {
            List<byte> payload = new List<byte>();
            payload.AddRange(BitConverter.GetBytes((uint)m_topologySequences.Count));
            foreach (TopologySequence sequence in m_topologySequences)
            {
                payload.AddRange(BitConverter.GetBytes(sequence.TopologyId));
                payload.AddRange(BitConverter.GetBytes((uint)sequence.ModuleList.Count));
                foreach (uint moduleId in sequence.ModuleList)
                {
                    payload.AddRange(BitConverter.GetBytes(moduleId));
                }
            }
            return payload.ToArray();
        }

        private static uint ReadUInt32(byte[] payload, ref int offset)
        {
            uint value = BitConverter.ToUInt32(payload, offset);
            offset += 4;
            return value;
        }
    }
}
