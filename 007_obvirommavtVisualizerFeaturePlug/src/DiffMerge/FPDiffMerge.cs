/*
 * Diff/merge handler for this plugin; all of its behaviour comes from the base class, which is
 * given the plugin's interface-definition XML.
 */
namespace obviro.mm.avt.VisualizerFeaturePlugin.DiffMerge
{
    #region Type Declarations

    internal class FPDiffMerge : BaseFeaturePluginNS.DiffMerge.BaseFPDiffMerge
    {
        #region constructors

        public FPDiffMerge() : base(Properties.Resources.InterfaceDefinitions)
        {

        }

        #endregion
    }    
    
    #endregion
}
