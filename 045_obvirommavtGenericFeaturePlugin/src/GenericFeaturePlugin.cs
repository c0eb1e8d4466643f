/*
 * Exports a fallback feature plugin through MEF, and its description says it is used when no
 * suitable plugin is found. The constructor gives module, interface and similar-module definitions
 * to BaseFeaturePlugin, then builds one calibration view and one diff/merge handler. The
 * hCalibrationView and hDiffMerge properties return these handlers.
 */
using System.ComponentModel.Composition;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.BaseFeaturePluginNS;
using obviro.mm.avt.GenericFeaturePlugin.CalibrationView;
using obviro.mm.avt.GenericFeaturePlugin.DiffMerge;

namespace obviro.mm.avt.GenericFeaturePlugin
{
    [FeaturePlugin(0xFFFFFFFF)]
    [Export(typeof(IFeaturePlugin))]
    public class GenericFeaturePlugin : BaseFeaturePlugin
    {
        #region Private Members
        private const string DESCRIPTION = "This is a generic Feature Plugin which can be used when no suitable feature plugin is found.";
        private IFP_CalibrationView _calibrationViewHandle;
        private IFP_DiffMerge _diffMergeHandle;

        #region Imports
        [ImportingConstructor]
        public GenericFeaturePlugin() : base(Resources.ModuleDefinitions, Resources.InterfaceDefinitions, Resources.SimilarModuleDefinitions)
        {
            // C# runs the base constructor first, so the inherited _supportedModulesReadOnlyList
            // is read only after base setup.
            _calibrationViewHandle = new FPCalibrationView(this._supportedModulesReadOnlyList);
            _diffMergeHandle = new FPDiffMerge();
        }
        #endregion
        #endregion
        #region Properties
        public override string Description
        {
            get { return DESCRIPTION; }
        }

        /// <summary>
        /// Both handles are created once in the constructor, so every caller gets the same
        /// instances.
        /// </summary>
        public override IFP_CalibrationView hCalibrationView
        {
            get { return this._calibrationViewHandle; }
        }

        public override IFP_DiffMerge hDiffMerge
        {
            get { return this._diffMergeHandle; }
        }
        #endregion
    }
}
