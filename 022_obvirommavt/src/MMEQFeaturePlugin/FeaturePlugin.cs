using obviro.mm.avt.BaseFeaturePluginNS;
using obviro.mm.avt.FeaturePlugin;
using System.ComponentModel.Composition;
using obviro.mm.avt.MMEQFeaturePlugin.CalibrationView;
using obviro.mm.avt.MM_EQFeaturePlugin.Properties;

namespace obviro.mm.avt.MMEQFeaturePlugin
{
    /// <summary>
    /// Feature plugin contract for MMEQ Module
    /// </summary>
    [FeaturePlugin(Constants.MODULE_ID_MM_EQ)]
    [FeaturePlugin(Constants.MODULE_ID_MM_EQ_DOWNLOAD)]
    [Export(typeof(IFeaturePlugin))]
    public class FeaturePlugin : BaseFeaturePlugin
    {
        /// <summary>
        /// Feature Plugin constants
        /// </summary>
        private const string DESCRIPTION = "This is a MMEQ Feature Plugin which can be used to generate the view for MMEQ Modules";

        /// <summary>
        /// Handler for the calibration view
        /// </summary>
        IFP_CalibrationView _calibrationViewHandle;

        /// <summary>
        /// Handler to the diffmerge
        /// </summary>
        IFP_DiffMerge _diffMergeHandle;

        #region Constructor

        /// <summary>
        /// MEF creates this through the parameterless constructor. The base class parses the module
        /// and interface definition resources before the calibration view is built from its
        /// supported module list.
        /// </summary>
        [ImportingConstructor]
        public FeaturePlugin()
            : base(Resources.ModuleDefinitions, Resources.InterfaceDefinitions)
        {
            // Create the handle for calibration view
            _calibrationViewHandle = new FPCalibrationView(_supportedModulesReadOnlyList);
        }
        #endregion

        ///<references>See <see cref="IFeaturePlugin.Description"/></references>
        public override string Description
        {
            get { return DESCRIPTION; }
        }

        /// <summary>
        /// Override for the IFP_Calibration view
        /// </summary>
        public override IFP_CalibrationView hCalibrationView
        {
            get { return _calibrationViewHandle; }
        }

        /// <summary>
        /// Override for the IFP_DiffMerge
        /// </summary>
        public override IFP_DiffMerge hDiffMerge
        {
            // No value is ever assigned to this field, so the diff merge handle is always null.
            get { return _diffMergeHandle; }
        }
    }
}
