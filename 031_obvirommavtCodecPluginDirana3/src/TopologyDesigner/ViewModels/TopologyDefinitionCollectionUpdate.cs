/*
 * Declares two handler shapes taking a TopologyDefinition and returning bool.
 */
using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.ViewModels
{
    /// <summary>
    /// With multiple subscribers, callers see only the last handler's result.
    /// </summary>
    public delegate bool TopologyDefinitionAdded(TopologyDefinition topologyDefinition);
    public delegate bool TopologyDefinitionUpdated(TopologyDefinition topologyDefinition);
}
