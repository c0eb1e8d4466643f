/*
 * Passes the plugin's interface-definitions resource to BaseFPDiffMerge and adds nothing else of
 * its own.
 */
using obviro.mm.avt.BaseFeaturePluginNS.DiffMerge;
using obviro.mm.avt.CodecFeaturePlugin.Properties;

namespace obviro.mm.avt.CodecFeaturePlugin.DiffMerge
{
    class FPDiffMerge : BaseFPDiffMerge
    {
        public FPDiffMerge() : base(Resources.InterfaceDefinitions) { }
    }
}
