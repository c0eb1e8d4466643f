using System.ComponentModel.Composition;

using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.BaseFeaturePluginNS;
using obviro.mm.avt.MBDRCFeaturePlugin.CalibrationView;
using obviro.mm.avt.MBDRCFeaturePlugin.Properties;

namespace obviro.mm.avt.MBDRCFeaturePlugin
{
    /// <summary>
    /// Feature plugin of the audio MBDRC v3, RX voice MBDRC v2 and voice DRC modules. MEF finds it
    /// through the Export, and the host matches the module ID against the attributes.
    /// </summary>
    [FeaturePluginAttribute(Constants.MID_AUDIO_MBDRC_V3)]
    [FeaturePluginAttribute(Constants.MID_RX_VOICE_MBDRC_V2)]
    [FeaturePluginAttribute(FPCalibrationView.RX_VOICE_DRC_MODULE_ID)]
    [FeaturePluginAttribute(FPCalibrationView.TX_VOICE_DRC_MODULE_ID)]
    [Export(typeof(IFeaturePlugin))]
    public class FeaturePlugin : BaseFeaturePlugin
    {
        private const string DESCRIPTION = "This is a MBDRC Feature Plugin which can be used to generate the view for MBDRC and voice DRC Modules";

        private IFP_CalibrationView _calibrationViewHandle;

        public override string Description
        {
            get { return DESCRIPTION; }
        }

        public override IFP_CalibrationView hCalibrationView
        {
            get { return _calibrationViewHandle; }
        }

        [ImportingConstructor]
        public FeaturePlugin()
            : base(Resources.ModuleDefinitions, Resources.InterfaceDefinitions)
        {
            // The base constructor fills _supportedModulesReadOnlyList, which the view reads.
            _calibrationViewHandle = new FPCalibrationView(_supportedModulesReadOnlyList);
        }
    }
}
