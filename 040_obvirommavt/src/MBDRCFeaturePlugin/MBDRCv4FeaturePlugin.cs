/*
 * Exposes the MultiBand DRC v4 feature as a MEF-exported IFeaturePlugin tagged with
 * FeaturePluginAttribute(67907u). The constructor hands one module definition resource to the base
 * class, then creates the calibration view and the diff/merge handler, which the overriding
 * properties return unchanged.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.BaseFeaturePluginV2NS;
using obviro.mm.avt.MBDRCFeaturePlugin.DiffMerge;

namespace obviro.mm.avt.MBDRCFeaturePlugin
{
    [Export(typeof(IFeaturePlugin))]
    [FeaturePluginAttribute(67907u)]
    public class MBDRCv4FeaturePlugin : BaseFeaturePluginV2
    {
        private const string DESCRIPTION = "MultiBand DRC v4 featurePlugin";
        private IFP_CalibrationView _calibrationViewHandle;
        private IFP_DiffMerge _diffMergeHandle;

        public override string Description
        {
            get { return DESCRIPTION; }
        }

        public override IFP_CalibrationView hCalibrationView
        {
            get { return _calibrationViewHandle; }
        }

        public override IFP_DiffMerge hDiffMerge
        {
            get { return _diffMergeHandle; }
        }

        [ImportingConstructor]
        public MBDRCv4FeaturePlugin()
            : base(new List<string>() { Resources.MBDRCv4Definition })
        {
            // The base constructor runs first, so _moduleDefinitionsReadOnlyList is already built
            // from the definition passed above when the view receives it.
            _calibrationViewHandle = new MBDRCv4CalibrationView(_moduleDefinitionsReadOnlyList);
            _diffMergeHandle = new FPDiffMerge();
        }
    }
}
