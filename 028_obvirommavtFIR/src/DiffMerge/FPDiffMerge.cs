/*
 * Passes the FIR interface definitions to the base diff-merge and adds no behavior of its own.
 */
using obviro.mm.avt.BaseFeaturePluginNS.DiffMerge;

namespace obviro.mm.avt.FIR.DiffMerge
{
   internal class FPDiffMerge : BaseFPDiffMerge
   {
      public FPDiffMerge()
         : base(Resources.InterfaceDefinitions)
      {
      }
   }
}
