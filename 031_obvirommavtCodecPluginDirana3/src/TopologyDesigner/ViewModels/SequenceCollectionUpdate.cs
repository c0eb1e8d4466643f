using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.ViewModels
{
    /// <summary>
    /// Carries the new element, while the two requests below carry no data.
    /// </summary>
    public delegate void AddNewConfigElement(ConfigElement configElement);
    public delegate void ModifyGainTypesRequested();
    public delegate void ModifySequenceRequested();
}
