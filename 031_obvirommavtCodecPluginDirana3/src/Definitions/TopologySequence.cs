using System.Collections.Generic;

namespace obviro.mm.avt.CodecPlugin.Dirana3.Definitions
{
    /// <summary>
    /// The module sequence of one topology, as stored in the module sequence global property.
    /// </summary>
    public class TopologySequence
    {
        public uint TopologyId { get; private set; }

        public List<uint> ModuleList { get; private set; }

        public TopologySequence(uint topologyId, IEnumerable<uint> moduleList)
        {
            TopologyId = topologyId;
            ModuleList = new List<uint>(moduleList);
        }
    }
}
