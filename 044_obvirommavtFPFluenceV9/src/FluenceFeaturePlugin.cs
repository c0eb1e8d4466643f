/*
 * Feature plugin, exported through MEF, that serves Fluence blocks. It supplies the host with a
 * description, a calibration view handle and a diff-merge handle. Both handles are created once in
 * the constructor, and the overridden properties return those same instances.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;

using obviro.mm.avt.BaseFeaturePluginV2NS;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FP_FluenceV9.CalibrationView;


namespace obviro.mm.avt.FP_FluenceV9
{
    /// <summary>
    /// Each FeaturePluginAttribute names one module ID, so this single plugin is registered for ten
    /// Fluence modules. A module ID missing from this list is not tied to the plugin by these
    /// attributes.
    /// </summary>
    [Export(typeof(IFeaturePlugin))]
    [FeaturePluginAttribute(Constants.MODULE_ID_FFECNS)]
    [FeaturePluginAttribute(Constants.MODULE_ID_FFNS)]
    [FeaturePluginAttribute(Constants.MODULE_ID_FLUENCE_BS)]
    [FeaturePluginAttribute(Constants.MODULE_ID_FLUENCE_EF)]
    [FeaturePluginAttribute(Constants.MODULE_ID_FLUENCE_PRO_VC)]
    [FeaturePluginAttribute(Constants.MODULE_ID_FLUENCE_PRO_VR)]
    [FeaturePluginAttribute(Constants.MODULE_ID_FLUENCE_SM)]
    [FeaturePluginAttribute(Constants.MODULE_ID_FLUENCE_SM_V2)]
    [FeaturePluginAttribute(Constants.MODULE_ID_MM_FLUENCE_SB)]
    [FeaturePluginAttribute(Constants.MODULE_ID_SM_FLUENCE_SB)]
    public class FluenceFeaturePlugin : BaseFeaturePluginV2
    {
        const string DESCRIPTION = "This is a Fluence-Feature-Plugin which can be used to generate specialized views for Fluence blocks.";

        private IFP_CalibrationView _calibrationViewHandle = null;
        private IFP_DiffMerge _diffMergeHandle = null;

        public override string Description { get { return DESCRIPTION; } }

        /// <summary>
        /// Handle to type which implements IFP_CalibrationView
        /// </summary>
        public override IFP_CalibrationView hCalibrationView { get { return _calibrationViewHandle; } }

        public override IFP_DiffMerge hDiffMerge { get { return _diffMergeHandle; } }

        [ImportingConstructor]
        public FluenceFeaturePlugin() 
            : base(new List<string> { Properties.Resources.ModuleDefinitions })
        {
            // The base constructor has already run with the resource list, so
            // _moduleDefinitionsReadOnlyList holds what it set by the time the calibration view is
            // built.
            _calibrationViewHandle = new FluenceCalibrationView(_moduleDefinitionsReadOnlyList);
            _diffMergeHandle = new DiffMerge.FPDiffMerge();
        }
    }
}
