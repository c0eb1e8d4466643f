using System;
using System.Windows.Controls;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.FeaturePlugin;
using System.ComponentModel.Composition;

namespace obviro.mm.avt.CVC_VOLUME_FeaturePlugin
{
    //Export attribute is specified to allow this FeaturePlugin to be loaded into the AVT framework.
    //FeaturePluginAttribute is specified to allow initialization of this FeaturePlugin based 
    //on Module ID being opened by the AVT framework.
    [FeaturePlugin(Constants.MODULE_ID_VOLUME)]
    [FeaturePlugin(Constants.MODULE_ID_VOLUME_DOWNLOAD)]
    [Export(typeof(IFeaturePlugin))]
    public class FeaturePlugin : obviro.mm.avt.BaseFeaturePluginNS.BaseFeaturePlugin
    {
        private const String DESCRIPTION =
            "This is a Volume Feature Plugin which can be used to generate the view for VOLUME module with AUX MIX support.";
        private IFP_CalibrationView _calibrationViewHandle;

        public override String Description
        {
            get { return DESCRIPTION; }
        }

        public override IFP_CalibrationView hCalibrationView
        {
            get { return _calibrationViewHandle; }
        }

        /// <summary>
        /// Constructor for the feature plugin.
        /// </summary>
        [ImportingConstructor]
        public FeaturePlugin()
            : base(Resources.ModuleDefinitions, Resources.InterfaceDefinitions)
        {
            // The base constructor has already run at this point. The view is built once, with the
            // supported-modules list as the base class left it.
            _calibrationViewHandle = new CalibrationView.FPCalibrationView(_supportedModulesReadOnlyList);
        }
    }

}
