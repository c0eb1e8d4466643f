using obviro.mm.avt.BaseFeaturePluginNS.DiffMerge;

namespace obviro.mm.avt.MBDRCFeaturePlugin.DiffMerge
{
    /// <summary>
    /// This class implements Diff and Merge functionality
    /// </summary>
    internal class FPDiffMerge : BaseFPDiffMerge
    {
        /// <summary>
        /// Default constructor, creates an object of FPDiffMerge
        /// </summary>
        public FPDiffMerge()
        {

        }
    }
}
