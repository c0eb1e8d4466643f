/*
 * Plugin entry point, exported through MEF as an IFeaturePlugin and tagged with feature ID
 * 0x108C9. The base class receives the module and interface definition resources. The constructor
 * then creates one calibration-view handler and one diff/merge handler, which hCalibrationView and
 * hDiffMerge return unchanged for the plugin's lifetime.
 */
using System;
using obviro.mm.avt.BaseFeaturePluginNS;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.VisualizerFeaturePlugin.CalibrationView;
using obviro.mm.avt.VisualizerFeaturePlugin.DiffMerge;

namespace obviro.mm.avt.VisualizerFeaturePlugin
{
    /// <summary>
    /// Visualizer feature plugin Module
    /// </summary>
    [FeaturePluginAttribute(0x108C9)]
    [System.ComponentModel.Composition.Export(typeof(IFeaturePlugin))]
    public class FeaturePlugin : BaseFeaturePlugin
    {
        #region Constants

        const String DESCRIPTION = "This is a visualizer Feature Plugin which can be used to generate the view for volume Module";
        
        #endregion

        #region MemberVariables
        private IFP_CalibrationView _calibrationViewHandle;
        private IFP_DiffMerge _diffMergeHandle;
        #endregion


        #region Constructors

        [System.ComponentModel.Composition.ImportingConstructor]
        public FeaturePlugin()
            : base(Properties.Resources.ModuleDefinitions, Properties.Resources.InterfaceDefinitions)
        {
            // The base constructor has already run at this point, so the supported-module list it
            // provides can be passed on.
            _calibrationViewHandle = new FPCalibrationView(_supportedModulesReadOnlyList);
            _diffMergeHandle = new FPDiffMerge();
        }

        #endregion

        #region IFeaturePlugin Interface

        public override String Description
        {
            get { return DESCRIPTION; }
        }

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
        #endregion
    }
}
