using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.ViewModels
{
    /// <summary>
    /// Carries the new element.
    /// </summary>
    public delegate void AddNewConfigElement(ConfigElement configElement);
}
