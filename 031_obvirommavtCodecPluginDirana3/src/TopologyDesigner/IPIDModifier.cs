using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner
{
    /// <summary>
    /// Implemented by parts that must follow the current PID selection.
    /// </summary>
    public interface IPIDModifier
    {
        /// <summary>
        /// Update pid information as per the changed pid.
        /// </summary>
        /// <param name="pIdDefinition">New pid selection instance.</param>
        void SelectedPIDChanged(PIDDefinition pIdDefinition);
    }
}
