using System.ComponentModel.Composition;

using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.BaseFeaturePluginNS;
using obviro.mm.avt.CVCAECRefFeaturePlugin.Properties;
using obviro.mm.avt.CVCAECRefFeaturePlugin.CalibrationView;

namespace obviro.mm.avt.CVCAECRefFeaturePlugin
{
    // feature plugin to support the CVC AEC reference module and its download variant
    [Export(typeof(obviro.mm.avt.FeaturePlugin.IFeaturePlugin))]
    [FeaturePluginAttribute(Constants.MODULE_ID_AEC_REF)]
    [FeaturePluginAttribute(Constants.MODULE_ID_AEC_REF_DOWNLOAD)]
    public class FeaturePlugin : BaseFeaturePlugin
    {
        // this information will be shown to the user in the feature plugin information dialog
        private const string DESCRIPTION = "This is a CVC AEC Reference Feature Plugin which can be used to generate the view for CVC AEC Reference Modules";

        private IFP_CalibrationView m_calibrationViewHandle;

        [ImportingConstructor]
        public FeaturePlugin() : base(Resources.ModuleDefinitions, Resources.InterfaceDefinitions)
        {
            this.m_calibrationViewHandle = new FPCalibrationView(this._supportedModulesReadOnlyList);
        }

        public override string Description
        {
            get { return DESCRIPTION; }
        }

        public override IFP_CalibrationView hCalibrationView
        {
            get { return m_calibrationViewHandle; }
        }
    }
}
