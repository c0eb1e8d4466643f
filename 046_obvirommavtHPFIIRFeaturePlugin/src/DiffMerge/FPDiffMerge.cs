/*
 * Diff-merge support built entirely by the base class, which receives this plugin's interface
 * definitions resource.
 */
using obviro.mm.avt.BaseFeaturePluginNS.DiffMerge;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.HPF_IIR_FeaturePlugin.CalibrationView;

namespace obviro.mm.avt.HPF_IIR_FeaturePlugin.DiffMerge
{
    class FPDiffMerge : BaseFPDiffMerge
    {
        public FPDiffMerge()
            : base(Properties.Resources.InterfaceDefinitions)
        {
        }
    }
}
