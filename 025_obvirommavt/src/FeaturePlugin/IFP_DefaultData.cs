/*
 * Plugin service returning, for one module and PID, a delegate that supplies default data, with an
 * FPResult status.
 */
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.FeaturePlugin
{
    public interface IFP_DefaultData
    {
        FPResult GetDefaultDataFunctionPointer(uint moduleId, uint paramId, out GetDefaultDataDelegate fpGetDefaultDataDelegate);
    }

}
