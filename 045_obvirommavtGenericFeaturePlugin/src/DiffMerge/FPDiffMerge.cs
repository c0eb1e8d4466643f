/*
 * A diff/merge handler that adds nothing to BaseFPDiffMerge except giving it the plugin's
 * interface definitions.
 */
using obviro.mm.avt.BaseFeaturePluginNS.DiffMerge;

namespace obviro.mm.avt.GenericFeaturePlugin.DiffMerge
{
    class FPDiffMerge : BaseFPDiffMerge
    {
        #region Initialization
        public FPDiffMerge()
            : base(Resources.InterfaceDefinitions)
        { 
        }
        #endregion
    }
}
