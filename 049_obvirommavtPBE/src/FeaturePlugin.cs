using System.ComponentModel.Composition;

using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.BaseFeaturePluginNS;
using obviro.mm.avt.PBE.Views;

namespace obviro.mm.avt.PBE
{
    /// <summary>
    /// Feature plugin of the RX voice PBE module (0x00010EE5). MEF finds it through the Export, and
    /// the host matches the module ID against the attribute.
    /// </summary>
    [FeaturePluginAttribute(0x00010EE5u)]
    [Export(typeof(IFeaturePlugin))]
    public class FeaturePlugin : BaseFeaturePlugin
    {
        private const string DESCRIPTION = "This is a PBE Feature Plugin which can be used to generate the view for PBE";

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
