/*
 * Lets a view model be told to refresh itself after its model changes, through a single call.
 */
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;

namespace QACT_v3.OpenDspDesigner.ModuleManager.Views
{
    public interface IModelDependentViewModel
    {
        void OnModelChangedRefresh();
    }
}
