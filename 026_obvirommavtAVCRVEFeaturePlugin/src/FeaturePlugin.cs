/*
 * Exports the plugin to MEF as an IFeaturePlugin, tagged with a numeric feature id. It passes the
 * module and interface definition resources to BaseFeaturePlugin, then creates the
 * calibration-view and diff-merge handlers once. The two handle properties always return those
 * same instances.
 */
using System.ComponentModel.Composition;

using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.BaseFeaturePluginNS;
using obviro.mm.avt.AVC_RVE_FeaturePlugin.CalibrationView;
using obviro.mm.avt.AVC_RVE_FeaturePlugin.DiffMerge;

namespace obviro.mm.avt.AVC_RVE_FeaturePlugin
{
    [FeaturePluginAttribute(69348u)]
    [Export(typeof(IFeaturePlugin))]
    public class FeaturePlugin : BaseFeaturePlugin
    {
        private const string DESCRIPTION = "This is a AVC RVE Feature Plugin which can be used to generate the view for AVC_RVE";

        private IFP_CalibrationView _calibrationViewHandle;
        private IFP_DiffMerge _diffMergeHandle;

        public override string Description
        {
            get { return DESCRIPTION; }
        }

        public override IFP_CalibrationView hCalibrationView
        { get { return _calibrationViewHandle; } }

        public override IFP_DiffMerge hDiffMerge
        { get { return _diffMergeHandle; } }


        [ImportingConstructor]
        public FeaturePlugin()
            : base(Resources.ModuleDefinitions, Resources.InterfaceDefinitions)
        {
            // The base constructor runs before this body, so _supportedModulesReadOnlyList is
            // already set up when it is passed here.
            _calibrationViewHandle = new FPCalibrationView(_supportedModulesReadOnlyList);
            _diffMergeHandle = new FPDiffMerge();
        }
    }
}
