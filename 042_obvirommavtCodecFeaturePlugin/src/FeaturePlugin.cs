/*
 * Plugin entry point that is exported through MEF as an IFeaturePlugin and tagged with the first
 * identifier from Constants. Its constructor passes the module and interface definition resources
 * to the base class. It then builds a calibration view and a diff-merge handler. The overridden
 * properties return those two instances and a fixed description.
 */
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.CodecFeaturePlugin.Properties;
using System.ComponentModel.Composition;

using obviro.mm.avt.BaseFeaturePluginNS;
using obviro.mm.avt.CodecFeaturePlugin.CalibrationView;
using obviro.mm.avt.CodecFeaturePlugin.DiffMerge;

namespace obviro.mm.avt.CodecFeaturePlugin
{
    [FeaturePluginAttribute(Constants.WHS_DEVICE_CONFIG_MID)]
    [Export(typeof(IFeaturePlugin))]
    public class FeaturePlugin : BaseFeaturePlugin
    {
        private const string DESCRIPTION = "This is a Codec Feature Plugin which is used to setup Codec Profiles";

        /// <summary>
        /// Assigned once in the constructor and never replaced here, so each property read returns
        /// the same instance.
        /// </summary>
        IFP_CalibrationView _calibrationViewHandle = null;
        IFP_DiffMerge _diffMergeHandle = null;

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

        public override string Description
        {
            get
            {
                return DESCRIPTION;
            }
        }

        [ImportingConstructor]
        public FeaturePlugin()
            : base(Resources.ModuleDefinitions, Resources.InterfaceDefinitions)
        {
            // Runs after the base constructor, so _supportedModulesReadOnlyList is read only once
            // base initialization has finished.
            _calibrationViewHandle = new FPCalibrationView(_supportedModulesReadOnlyList);
            _diffMergeHandle = new FPDiffMerge();
        }
    }
}
