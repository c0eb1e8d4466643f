using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner
{
    /// <summary>
    /// Implemented by parts that must follow whichever module definition is currently selected.
    /// </summary>
    public interface IModuleModifier
    {
        /// <summary>
        /// Update module information as per the changed module.
        /// </summary>
        /// <param name="moduleDefinition">New module selection instance.</param>
        void SelectedModuleChanged(ModuleDefinition moduleDefinition);
    }
}
