/*
 * Exports the FIR feature plugin through MEF for two module IDs and gives the base class its
 * module, interface and similar-module definitions. The constructor then creates the
 * calibration-view and diff-merge handlers that the host reaches through hCalibrationView and
 * hDiffMerge.
 */
using System.ComponentModel.Composition;
using obviro.mm.avt.BaseFeaturePluginNS;
using obviro.mm.avt.FeaturePlugin;

namespace obviro.mm.avt.FIR
{
   [Export(typeof(IFeaturePlugin))]
   [FeaturePluginAttribute(69353u)]
   [FeaturePluginAttribute(69354u)]
   public class FeaturePlugin : BaseFeaturePlugin
   {
      #region Constants and Variables
      private const string DESCRIPTION = "This is a FIR Feature Plugin which can be used to generate the view for FIR RX/TX modules.";
      private IFP_CalibrationView _calibrationViewHandle;
      private IFP_DiffMerge _diffMergeHandle;
      #endregion Constants and Variables

      #region Properties

      public override string Description
      {
         get { return DESCRIPTION; }
      }

      public override IFP_CalibrationView hCalibrationView
      {
         get { return _calibrationViewHandle; }
      }

      public override IFP_DiffMerge hDiffMerge
      {
         get { return _diffMergeHandle; }
      }

      #endregion Properties


      #region Constructors
      [ImportingConstructor]
      public FeaturePlugin()
         : base(Resources.ModuleDefinitions, Resources.InterfaceDefinitions, Resources.SimilarModuleDefinitions)
      {
         // This runs after the base constructor, so it receives the supported-module list as the
         // base left it.
         _calibrationViewHandle = new CalibrationView.FPCalibrationView(_supportedModulesReadOnlyList);
         _diffMergeHandle = new DiffMerge.FPDiffMerge();
      }
      #endregion Constructors
   }
}
