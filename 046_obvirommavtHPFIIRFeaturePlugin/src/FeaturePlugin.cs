/*
 * Exports the plugin to the host through MEF and registers it under five FeaturePlugin ids, two of
 * which come from Constants. The constructor hands the module, interface and similar-module
 * definition resources to the base class. It then creates one calibration view and one diff-merge
 * handler, which the overriding properties return for the life of the plugin.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;
using obviro.mm.avt.BaseFeaturePluginNS;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.HPF_IIR_FeaturePlugin.CalibrationView;
using obviro.mm.avt.HPF_IIR_FeaturePlugin.DiffMerge;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.GenericControls.Utility.XmlParser;


namespace obviro.mm.avt.HPF_IIR_FeaturePlugin
{
    /// <summary>
    /// There is one attribute per id, and the same class answers for every id listed.
    /// </summary>
    [FeaturePlugin(0x10C3D)]
    [FeaturePlugin(0x10EFB)]
    [FeaturePlugin(0x10EFC)]
    [FeaturePlugin(Constants.MID_TX_VOICE_HPF)]
    [FeaturePlugin(Constants.MID_RX_VOICE_HPF)]
	[Export(typeof(IFeaturePlugin))]
    public class FeaturePlugin : BaseFeaturePlugin
    {
        private const string DESCRIPTION = "This is a HPF IIR Feature Plugin which can be used to generate the view for Different HPF IIR Modules";

        private IFP_CalibrationView _calibrationViewHandle;
        private IFP_DiffMerge _diffMergeHandle;

        public override string Description
        {
            get
            {
                return DESCRIPTION;
            }
        }

        public override IFP_CalibrationView hCalibrationView
        {
            get
            {
                return _calibrationViewHandle;
            }
        }

        public override IFP_DiffMerge hDiffMerge
        {
            get
            {
                return _diffMergeHandle;
            }
        }

        /// <summary>
        /// The base constructor runs first, so the calibration view receives
        /// _supportedModulesReadOnlyList as the base constructor left it.
        /// </summary>
        [ImportingConstructor]
        public FeaturePlugin()
            : base(Properties.Resources.ModuleDefinitions, Properties.Resources.InterfaceDefinitions, Properties.Resources.SimilarModuleDefinitions)
        {
            _calibrationViewHandle = new FPCalibrationView(_supportedModulesReadOnlyList);
            _diffMergeHandle = new FPDiffMerge();
        }
    }
}
