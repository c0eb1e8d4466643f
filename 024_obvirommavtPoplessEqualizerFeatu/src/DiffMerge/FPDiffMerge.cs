/*
 * Passes the plugin's interface definitions resource to the base diff/merge class and adds no
 * behaviour of its own.
 */
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.BaseFeaturePluginNS.DiffMerge;
using obviro.mm.avt.PoplessEqualizerFeaturePlugin.Properties;

namespace obviro.mm.avt.PoplessEqualizerFeaturePlugin.DiffMerge
{
    class FPDiffMerge : BaseFPDiffMerge
    {

        public FPDiffMerge() : base(Resources.InterfaceDefinitions) { }

    }
}
