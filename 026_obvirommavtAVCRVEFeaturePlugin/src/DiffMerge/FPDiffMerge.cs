/*
 * Diff-merge support for this plugin; all behavior comes from BaseFPDiffMerge, given this plugin's
 * interface-definitions resource.
 */
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.BaseFeaturePluginNS.DiffMerge;

namespace obviro.mm.avt.AVC_RVE_FeaturePlugin.DiffMerge
{
    internal class FPDiffMerge : BaseFPDiffMerge
    {
        public FPDiffMerge()
            : base(Resources.InterfaceDefinitions)
        {
        }
    }
}
