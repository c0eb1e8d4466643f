/*
 * Exports a volume feature plugin to the composition container under several feature plugin
 * attribute values, and passes the module and interface definition resources to its base. The
 * constructor creates the calibration view, diff-merge and default-data handlers once. The
 * overriding properties return those same instances on every call.
 */
using System.ComponentModel.Composition;

using obviro.mm.avt.BaseFeaturePluginNS;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.VolumeViewFeaturePlugin.CalibrationView;
using obviro.mm.avt.VolumeViewFeaturePlugin.DefaultData;
using obviro.mm.avt.VolumeViewFeaturePlugin.DiffMerge;

namespace obviro.mm.avt.VolumeViewFeaturePlugin
{
    [FeaturePlugin(78416)]
    [FeaturePlugin(70098)]
    [FeaturePlugin(69364)]
    [FeaturePlugin(69365)]
    [FeaturePlugin(70099)]
    [FeaturePlugin(78643)]
    [Export(typeof(IFeaturePlugin))]
    public class FeaturePlugin : BaseFeaturePlugin
    {
        private const string DESCRIPTION = "This is a Volume Feature Plugin which can be used to generate the view for volume Module";

        private IFP_CalibrationView _calibrationViewHandle;
        private IFP_DiffMerge _diffMergeHandle;
        private IFP_DefaultData _defaultDataHandle;

        public override string Description
        {
            get
            {
                return DESCRIPTION;
            }
        }

        public override IFP_CalibrationView hCalibrationView
        {
            get { return _calibrationViewHandle; }
        }

        public override IFP_DiffMerge hDiffMerge
        {
            get { return _diffMergeHandle; }
        }

        public override IFP_DefaultData hDefaultData
        {
            get { return _defaultDataHandle; }
        }

        /// <summary>
        /// Marked as the importing constructor, so the container builds the plugin through this
        /// parameterless constructor.
        /// </summary>
        [ImportingConstructor]
        public FeaturePlugin()
            : base(global::obviro.mm.avt.VolumeViewFeaturePlugin.Properties.Resources.ModuleDefinitions, 
                  global::obviro.mm.avt.VolumeViewFeaturePlugin.Properties.Resources.InterfaceDefinitions)
        {
            // Runs after the base constructor, so _supportedModulesReadOnlyList holds whatever
            // that constructor left in it.
            _calibrationViewHandle = new FPCalibrationView(_supportedModulesReadOnlyList);
            _diffMergeHandle = new FPDiffMerge();
            _defaultDataHandle = new DefaultDataHandle();
        }
    }
}
