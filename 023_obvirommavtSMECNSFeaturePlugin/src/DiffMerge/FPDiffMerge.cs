/*
 * Passes the plugin's interface definitions resource to the shared diff-merge base class.
 */
using obviro.mm.avt.BaseFeaturePluginNS.DiffMerge;
using obviro.mm.avt.SMECNSFeaturePlugin.Properties;

namespace obviro.mm.avt.SMECNSFeaturePlugin.DiffMerge
{
    class FPDiffMerge : BaseFPDiffMerge
    {
        public FPDiffMerge()
            : base(Resources.InterfaceDefinitions)
        {
        }
    }
}
