/*
 * A MEF-exported feature plugin that the host finds through IFeaturePlugin and the
 * FeaturePluginAttribute identifier. The base constructor receives the module and interface
 * definition resources. This constructor then builds the calibration view from the base's
 * supported-module list, creates the diff/merge handler and runs the static Utils setup. The
 * overridden properties hand these objects to the host.
 */
using System;
using System.ComponentModel.Composition;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView;
using obviro.mm.avt.BaseFeaturePluginNS;
using obviro.mm.avt.PoplessEqualizerFeaturePlugin.DiffMerge;

namespace obviro.mm.avt.PoplessEqualizerFeaturePlugin
{
    [FeaturePluginAttribute(67770u)]
    [Export(typeof(IFeaturePlugin))]
    public class FeaturePlugin : BaseFeaturePlugin
    {

        private const String DESCRIPTION = "This is a Popless Equalizer Feature Plugin which can be used to generate the view " +
                                           "for Popless Equalizer Modules";

        IFP_CalibrationView _calibrationViewHandle = null;
        IFP_DiffMerge _diffMergeHandle = null;

        [ImportingConstructorAttribute]
        public FeaturePlugin()
            : base(obviro.mm.avt.PoplessEqualizerFeaturePlugin.Properties.Resources.ModuleDefinitions, obviro.mm.avt.PoplessEqualizerFeaturePlugin.Properties.Resources.InterfaceDefinitions)
        {
            // The base constructor has already run with the resources at this point, so the
            // supported-module list is the base's value.
            _calibrationViewHandle = new FPCalibrationView(_supportedModulesReadOnlyList);
            _diffMergeHandle = new FPDiffMerge();

            obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView.Utility.Utils.InitializeUtils();
        }

        public override String        Description { get { return DESCRIPTION; } }
        public override IFP_CalibrationView hCalibrationView { get { return _calibrationViewHandle; } }
        public override IFP_DiffMerge hDiffMerge { get { return _diffMergeHandle; } }
    }
}
