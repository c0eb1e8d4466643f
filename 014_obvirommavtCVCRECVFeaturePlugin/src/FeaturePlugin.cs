/*
 * Exports a receive plugin through MEF as IFeaturePlugin, and the attributes register it under
 * each of the twelve module identifiers in Constants. Construction passes the module and interface
 * definition strings from resources to the base class. It then builds the calibration view from
 * the supported-module list that the base class exposes. Diff/merge is not offered: its handle
 * stays null. Through the three property overrides the host reads the description text, the
 * calibration view handle and the null diff/merge handle.
 */
using System.ComponentModel.Composition;

using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.BaseFeaturePluginNS;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.CVCRECVFeaturePlugin.Properties;
using obviro.mm.avt.CVCRECVFeaturePlugin.CalibrationView;

namespace obviro.mm.avt.CVCRECVFeaturePlugin
{
    // feature plugin to support CVC Receive. Supported Configurations are NB, WB, UWB, SWB, FB, FE and their download variants
    [Export( typeof( obviro.mm.avt.FeaturePlugin.IFeaturePlugin ) )]
    [FeaturePluginAttribute( Constants.MODULE_ID_CVC_RCV_NB )]
    [FeaturePluginAttribute( Constants.MODULE_ID_CVC_RCV_WB )]
    [FeaturePluginAttribute( Constants.MODULE_ID_CVC_RCV_UWB )]
    [FeaturePluginAttribute( Constants.MODULE_ID_CVC_RCV_SWB )]
    [FeaturePluginAttribute( Constants.MODULE_ID_CVC_RCV_FB )]
    [FeaturePluginAttribute( Constants.MODULE_ID_CVC_RCV_FE )]
    [FeaturePluginAttribute( Constants.MODULE_ID_CVC_RCV_NB_DOWNLOAD )]
    [FeaturePluginAttribute( Constants.MODULE_ID_CVC_RCV_WB_DOWNLOAD )]
    [FeaturePluginAttribute( Constants.MODULE_ID_CVC_RCV_UWB_DOWNLOAD )]
    [FeaturePluginAttribute( Constants.MODULE_ID_CVC_RCV_SWB_DOWNLOAD )]
    [FeaturePluginAttribute( Constants.MODULE_ID_CVC_RCV_FB_DOWNLOAD )]
    [FeaturePluginAttribute( Constants.MODULE_ID_CVC_RCV_FE_DOWNLOAD )]

    public class FeaturePlugin : BaseFeaturePlugin
    {
        // this information will be shown to the user in the feature plugin information dialog
        private const string DESCRIPTION                    = "This is a CVCRECV Feature Plugin which can be used to generate the view for CVCRECV Modules";

        # region FeaturePluginProperties
        /// <summary>
        /// Returns the fixed text shown in the plugin information dialog.
        /// </summary>
        public override string Description
        {
            get { return DESCRIPTION; }
        }

        /// <summary>
        /// Returns the view created in the constructor; it is never replaced afterwards.
        /// </summary>
        public override IFP_CalibrationView hCalibrationView
        {
            get { return m_calibrationViewHandle; }
        }

        /// <summary>
        /// Returns null, because the constructor is the only place that assigns this field.
        /// </summary>
        public override IFP_DiffMerge hDiffMerge
        {
            get { return m_diffMergeHandle; }
        }
        #endregion

        # region HandlesInformation
        private IFP_CalibrationView m_calibrationViewHandle;
        private IFP_DiffMerge m_diffMergeHandle;
        # endregion
        // constructor
        [ImportingConstructor]
        public FeaturePlugin():base(Resources.ModuleDefinitions, Resources.InterfaceDefinitions)
        {
            // The base constructor runs first, so _supportedModulesReadOnlyList is already built
            // from the resource definitions when the view receives it.
            this.m_calibrationViewHandle    = new FPCalibrationView( this._supportedModulesReadOnlyList );
            // diffmerge not supported
            this.m_diffMergeHandle                                      = null;
        }
    }
}
