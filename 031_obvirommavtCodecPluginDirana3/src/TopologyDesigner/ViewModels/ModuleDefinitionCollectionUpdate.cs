/*
 * Declares two bool-returning ModuleDefinition handler shapes and one void gain-type handler
 * shape.
 */
using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.ViewModels
{
    /// <summary>
    /// With several subscribers attached, invoking returns only the last handler's bool.
    /// </summary>
    public delegate bool ModuleDefinitionAdded(ModuleDefinition moduleDefinition);
    public delegate bool ModuleDefinitionUpdated(ModuleDefinition moduleDefinition);
    public delegate void ModuleGainTypeChanged(GainDependentModuleViewModel gainDependentModuleViewModel);
}
