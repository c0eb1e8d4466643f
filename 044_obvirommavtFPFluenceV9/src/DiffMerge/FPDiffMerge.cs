/*
 * Diff and merge support, built by the base class from the embedded ModuleDefinitions resource.
 */
using obviro.mm.avt.BaseFeaturePluginNS.DiffMerge;

namespace obviro.mm.avt.FP_FluenceV9.DiffMerge
{
    class FPDiffMerge : BaseFPDiffMerge
    {
        public FPDiffMerge()
            : base(Properties.Resources.ModuleDefinitions)
        {
        }
    }
}
