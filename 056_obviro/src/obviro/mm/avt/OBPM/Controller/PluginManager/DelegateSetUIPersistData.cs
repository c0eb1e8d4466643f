using obviro.mm.avt.FeaturePlugin;

namespace obviro.mm.avt.OBPM.Controller.PluginManager
{
    // Delegate for Set persistence Data
    public delegate void DelegateSetUIPersistData(uint moduleID, ref IModuleData moduleData);
}
