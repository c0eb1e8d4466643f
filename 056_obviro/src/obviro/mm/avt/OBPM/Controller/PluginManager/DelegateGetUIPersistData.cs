using obviro.mm.avt.FeaturePlugin;

namespace obviro.mm.avt.OBPM.Controller.PluginManager
{
    // Delegate for Get persistence Data
    public delegate void DelegateGetUIPersistData(uint moduleID, ref IModuleData moduleData);
}
