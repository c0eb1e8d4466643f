using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner
{
    /// <summary>
    /// Implemented by parts that must follow whichever topology definition is currently selected.
    /// </summary>
    public interface ITopologyModifier
    {
        /// <summary>
        /// Update topology information as per the changed topology.
        /// </summary>
        /// <param name="topologyDefinition">New topology selection instance.</param>
        void SelectedTopologyChanged(TopologyDefinition topologyDefinition);
    }
}
