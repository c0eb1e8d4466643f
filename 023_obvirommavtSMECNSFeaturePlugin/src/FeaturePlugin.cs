/*
 * Exposes the SMECNS plugin to the host through MEF as an IFeaturePlugin tagged with three module
 * IDs, and sets up its calibration view and diff-merge handlers. The base class receives the
 * module and interface definition resources. The constructor then builds both handlers once, so
 * the two handle properties return the same instances for the plugin's whole lifetime.
 */
using System.ComponentModel.Composition;
using obviro.mm.avt.BaseFeaturePluginNS;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.SMECNSFeaturePlugin.CalibrationView;
using obviro.mm.avt.SMECNSFeaturePlugin.DiffMerge;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.SMECNSFeaturePlugin.Properties;


    namespace obviro.mm.avt.SMECNSFeaturePlugin
{
 
    [Export(typeof(IFeaturePlugin))]
    [FeaturePlugin(Constants.MODULE_ID_SMECNS)]
    [FeaturePlugin(Constants.MODULE_ID_SMECNS_V2)]
    [FeaturePlugin(Constants.MODULE_ID_DMECNS)]
    public class FeaturePlugin : BaseFeaturePlugin
    {
        private const string DESCRIPTION = "This is a SMECNS Feature Plugin which can be used to generate the view for SMECNS Modules";

        public override string Description
        {
            get
            {
                return DESCRIPTION;
            }
        }

        #region handles
        /// <summary>
        /// These stay null until the constructor body runs, and both are set once construction
        /// finishes.
        /// </summary>
        private IFP_CalibrationView _calibrationViewHandle =null;
        private IFP_DiffMerge _diffMergeHandle=null;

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
        #endregion handles

        #region Constructors
        [ImportingConstructor]
        public FeaturePlugin()
            : base(Resources.ModuleDefinitions,Resources.InterfaceDefinitions)
        {
            
           // The base constructor has already run at this point, so the calibration view receives
           // the supported-module list exactly as the base constructor left it.
           _calibrationViewHandle = new FPCalibrationView(_supportedModulesReadOnlyList);
            _diffMergeHandle = new FPDiffMerge();
        }
        #endregion Constructors

    }
}
