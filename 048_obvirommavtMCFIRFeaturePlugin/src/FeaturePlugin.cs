/*
 * Declares the MEF-exported feature plugin for the multichannel FIR module. It hands the host its
 * description and three handles, a calibration view, the FPDiffMerge merge logic and a default
 * data provider, all created once in the constructor.
 */
using System.ComponentModel.Composition;
using obviro.mm.avt.BaseFeaturePluginNS;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.MC_FIR_FeaturePlugin.CalibrationView;
using obviro.mm.avt.MC_FIR_FeaturePlugin.DefaultData;
using obviro.mm.avt.MC_FIR_FeaturePlugin.DiffMerge;

namespace obviro.mm.avt.MC_FIR_FeaturePlugin
{
    /// <summary>
    /// The attribute ties the plugin to the module ID held in Utility.
    /// </summary>
    [FeaturePlugin(Utility.MID_AUDIO_MULTICHAN_FIR)]
    [Export(typeof(IFeaturePlugin))]
    public class FeaturePlugin : BaseFeaturePlugin
    {
        private const string DESCRIPTION = "This is a FIR Feature Plugin which can be used to generate the view for FIR RX/TX modules.";

        private IFP_CalibrationView _calibrationViewHandle;
        private IFP_DiffMerge _diffMergeHandle;
        private IFP_DefaultData _defaultDataHandle;

        public override string Description
        { get { return DESCRIPTION; } }

        public override IFP_CalibrationView hCalibrationView
        { get { return _calibrationViewHandle; } }

        public override IFP_DiffMerge hDiffMerge
        { get { return _diffMergeHandle; } }

        public override IFP_DefaultData hDefaultData
        { get { return _defaultDataHandle; } }

        [ImportingConstructor]
        public FeaturePlugin()
            : base(Properties.Resources.ModuleDefinitions,
                   Properties.Resources.InterfaceDefinitions)
        {
            // The base constructor has already run with the module and interface definitions when
            // this body builds the handles.
            _calibrationViewHandle = new FPCalibrationView(_supportedModulesReadOnlyList);
            _diffMergeHandle = new FPDiffMerge();
            _defaultDataHandle = new DefaultDataHandle();
        }
    }
}
