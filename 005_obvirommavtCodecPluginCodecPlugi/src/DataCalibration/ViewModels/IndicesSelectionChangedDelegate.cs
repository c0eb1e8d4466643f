/*
 * Declares the callback type used to report a new indices selection.
 */
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace obviro.mm.avt.CodecPlugin.CodecPlugins.WHS9410.DataCalibration.ViewModels
{
    /// <summary>
    /// Handlers receive the selected indices along with a table id and module definition.
    /// </summary>
    public delegate void OnIndicesSelectionChangedDelegate(Indices selectedIndices, uint tableId, IModuleDefinition moduleDefinition);
}
