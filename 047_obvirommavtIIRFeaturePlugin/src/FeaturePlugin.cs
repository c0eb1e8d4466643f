using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.BaseFeaturePluginNS;
using obviro.mm.avt.IIRFeaturePlugin.CalibrationView;
using obviro.mm.avt.IIRFeaturePlugin.DefaultData;
using obviro.mm.avt.FeaturePluginHost;
using System.ComponentModel.Composition;
using obviro.mm.avt.IIRFeaturePlugin.DiffMerge;

namespace obviro.mm.avt.IIRFeaturePlugin
{
    /// <summary>
    /// Filter For Multi Channel Feature Plugin class
    /// </summary>
    [Export(typeof(IFeaturePlugin))]
    [FeaturePlugin(0x00010F03)]
    [FeaturePlugin(0x00010C02)]
    [FeaturePlugin(0x00010EF0)]
    [FeaturePlugin(0x00010EF1)]
    [FeaturePlugin(0x00010F04)]
    [FeaturePlugin(0x0001031F)]
    [FeaturePlugin(0x00010C41)]
    [FeaturePlugin(0x00010EE7)]
    [FeaturePlugin(0x00010EE8)]
    [FeaturePlugin(0x00010202)]
    [FeaturePlugin(0x00010705)]
    [FeaturePlugin(0x00010706)]
    public class FeaturePlugin : BaseFeaturePlugin
    {
        #region Private members
        private const string DESCRIPTION = @"This is a IIR Feature Plugin which can be used to generate the view for Different IIR Modules";
        private IFP_CalibrationView _calibrationViewHandle = null;
        private IFP_DiffMerge _diffMergeHandle = null;        
        private IFP_DefaultData _defaultDataHandle = null;
        #endregion

        /// <summary>
        /// Gets the description of the feature plugin.
        /// </summary>
        public override string Description
        {
            get { return DESCRIPTION; }
        }

        /// <summary>
        /// Gets the calibration view handle.
        /// </summary>
        public override IFP_CalibrationView hCalibrationView
        {
            get { return this._calibrationViewHandle; }
        }

        /// <summary>
        /// Gets the diff merge handle.
        /// </summary>
        public override IFP_DiffMerge hDiffMerge
        {
            get { return this._diffMergeHandle; }
        }

        /// <summary>
        /// Gets the default data handle. If the <see cref="IFeaturePlugin"/> implements <see cref="IFP_DefaultData"/>
        /// it can provide default payload for the ModuleId PID.
        /// </summary>
        public override IFP_DefaultData hDefaultData
        {
            get
            {
                return this._defaultDataHandle;
            }
        }


        /// <summary>
        /// Constructor
        /// </summary>
        [ImportingConstructor]
        public FeaturePlugin()
            : base(Properties.Resources.ModuleDefinitions,
                   Properties.Resources.InterfaceDefinitions,
                 Properties.Resources.SimilarModuleDefinitions)
        {
            // The handles are built once, and the calibration view receives the supported modules
            // list that the base constructor loaded from the module definitions.
            this._calibrationViewHandle = new FPCalibrationView(this._supportedModulesReadOnlyList);
            this._diffMergeHandle = new FPDiffMerge();
            this._defaultDataHandle = new DefaultDataHandle();
        }
    }
}
