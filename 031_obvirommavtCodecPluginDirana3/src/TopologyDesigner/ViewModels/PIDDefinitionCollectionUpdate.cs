/*
 * Declares one void handler shape taking a GainDependentPIDViewModel.
 */
namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.ViewModels
{
    public delegate void PIDGainTypeChanged(GainDependentPIDViewModel gainDependentPIDViewModel);
}
