/*
 * Window that reacts to recordings loaded by its RTM_SpecView by showing a topology control for
 * the recorded module type. The constructor hosts the RTM_SpecView and listens for its
 * recording-loaded event. When the event fires, OnRecordingFilesLoaded picks a control, seeds the
 * view's active blocks from it and reveals the expander. From then on, checking or unchecking a
 * block in the topology adds or removes it in the RTM_SpecView. Tooltips are looked up under the
 * loaded module's help name.
 */
using System.Windows;
using System.Windows.Controls;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FluenceCustomControls.Views;
using obviro.mm.avt.OBPM_Controls.KymeraUserControl;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.HelpWindowUtilsNS.WPFUtility;
using obviro.mm.avt.GenericControls.GraphView;
using System;
using System.Collections.Generic;
using obviro.mm.avt.HelpWindowUtilsNS;
using obviro.mm.avt.FP_FluenceV9.CalibrationView.Views;
using QC.WPF.Controls;

namespace obviro.mm.avt.FP_FluenceV9.TuningTool
{
    /// <summary>
    /// Interaction logic for OfflineTuningToolWindow.xaml
    /// </summary>
    public partial class OfflineTuningToolWindow : QWindow, IToolTipProvider
    {
        #region member variables

        private ILogger _logger;
        private BaseTopologyUserCtl m_systemViewCtrl;
        private RTM_SpecView m_rtmSpecView;
        private FLUENCE_MODULE _loadedModuleType;

        #endregion

        #region constructor/destructor

        public OfflineTuningToolWindow(IFPH_DefinitionsManager iDefManager)
        {
            InitializeComponent();

            _logger = Logger.Instance;

            // The expander stays hidden until a recording with a supported module type is loaded.
            m_expander.Visibility = Visibility.Hidden;

            m_rtmSpecView = new RTM_SpecView(0, null, iDefManager, true, null, false);
            m_rtmSpecView.OnRecordingFilesLoaded += OnRecordingFilesLoaded;
            rtmSpecViewContentControl.Content = m_rtmSpecView;
        }

        private void OnRecordingFilesLoaded(FLUENCE_MODULE fluenceModuleType, string recordingFilePath, Dictionary<uint, uint?> interfaceIdToVersionMap)
        {
            // Title and stored module type are set before the module check, so a mismatched
            // recording still shows its path and changes the tooltip prefix.
            Title = "Fluence Tuning - Offline Mode - " + recordingFilePath;
            _loadedModuleType = fluenceModuleType;

            switch (fluenceModuleType)
            {
                case FLUENCE_MODULE.FFECNS:
                    m_systemViewCtrl = new CalibrationView.Views.FFV_BlockViewUserCtl(null, 1);
                    break;
                case FLUENCE_MODULE.FLUENCE_SM_V2:
                    m_systemViewCtrl = new CalibrationView.Views.SMECNSV2_FV7_UserCtl();
                    break;
                case FLUENCE_MODULE.FLUENCE_SM:
                    m_systemViewCtrl = new CalibrationView.Views.FluenceSM_UserCtl(this);
                    break;
                case FLUENCE_MODULE.FLUENCE_TMEF:
                    m_systemViewCtrl = new CalibrationView.Views.Fluence_TMEF_UserCtl(this);
                    break;
                case FLUENCE_MODULE.FLUENCE_DMBS:
                    m_systemViewCtrl = new CalibrationView.Views.Fluence_DMBS_UserCtl(this);
                    break;
                // Both QM variants share one control.
                case FLUENCE_MODULE.FLUENCEPRO_QMVR:
                case FLUENCE_MODULE.FLUENCEPRO_QMVC:
                    m_systemViewCtrl = new CalibrationView.Views.FluencePro_QM_UserCtl(this);
                    break;
                case FLUENCE_MODULE.FLUENCE_SMSB:
                    m_systemViewCtrl = new CalibrationView.Views.Fluence_SM_SB_BlockViewUserCtl(this);
                    break;
                case FLUENCE_MODULE.FLUENCE_MMSB:
                    m_systemViewCtrl = new CalibrationView.Views.Fluence_MM_SB_BlockViewUserCtl(this);
                    break;
                // Any other module type leaves no control, which leads to the error message below.
                default:
                    m_systemViewCtrl = null;
                    break;
            }

            if(m_systemViewCtrl != null)
            {
                m_systemViewCtrl.OnBlockCheckChanged += m_systemViewCtrl_IsBlockCheckChanged;
                m_userCtlContent.Content = m_systemViewCtrl;
                // Clearing first drops blocks left active by an earlier recording. The control's
                // always-selected blocks for the recorded interface versions are then re-added.
                m_rtmSpecView.ClearActiveBlocks();
                foreach(var blockName in m_systemViewCtrl.GetAlwaysSelectedRTMBlocks(interfaceIdToVersionMap))
                {
                    m_rtmSpecView.AddActiveBlock(blockName);
                }
                m_expander.Visibility = Visibility.Visible;
            }
            else
            {
                MessageBox.Show("Module ID mis-match between recorded file(.ftt) and Fluence Tuning Tool. Please use appropriate Tuning Tool for the current module.", "Error!", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Unhooks both event handlers so neither view keeps a handler pointing at this window. The
        /// topology control is unhooked only if one was created.
        /// </summary>
        public void Dispose()
        {
            m_rtmSpecView.OnRecordingFilesLoaded -= OnRecordingFilesLoaded;

            if (m_systemViewCtrl != null)
            {
                m_systemViewCtrl.OnBlockCheckChanged -= m_systemViewCtrl_IsBlockCheckChanged;
            }
        }
        #endregion

        #region private member functions

        /// <summary>
        /// Mirrors a block's check state in the topology into the RTM_SpecView's set of active
        /// blocks.
        /// </summary>
        private void m_systemViewCtrl_IsBlockCheckChanged(string blockName, Boolean isChecked)
        {
            if (isChecked)
            {
                m_rtmSpecView.AddActiveBlock(blockName);
            }
            else
            {
                m_rtmSpecView.RemoveActiveBlock(blockName);
            }
        }


        /// <summary>
        /// Header text tracks the expander state: expanded shows the collapse prompt and collapsed
        /// shows the expand prompt.
        /// </summary>
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            Expander exp = sender as Expander;
            exp.Header = "Collapse Topology View";
        }

        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            Expander exp = sender as Expander;
            exp.Header = "Expand Topology View";
        }

        /// <summary>
        /// Maps module types to help-key prefixes. SM_V2 shares FLUENCE_SM with SM, the two QM
        /// variants share one name, and anything else gives UnknownModule.
        /// </summary>
        private static string GetModuleName(FLUENCE_MODULE moduleType)
        {
            switch (moduleType)
            {
                case FLUENCE_MODULE.FFECNS:
                    return "FFECNS";
                case FLUENCE_MODULE.FLUENCE_SM_V2:
                case FLUENCE_MODULE.FLUENCE_SM:
                    return "FLUENCE_SM";
                case FLUENCE_MODULE.FLUENCE_TMEF:
                    return "FLUENCE_EF";
                case FLUENCE_MODULE.FLUENCE_DMBS:
                    return "FLUENCE_BS";
                case FLUENCE_MODULE.FLUENCEPRO_QMVR:
                case FLUENCE_MODULE.FLUENCEPRO_QMVC:
                    return "FLUENCE_PRO_QM";
                case FLUENCE_MODULE.FLUENCE_SMSB:
                    return "FLUENCE_SB_SM";
                case FLUENCE_MODULE.FLUENCE_MMSB:
                    return "FLUENCE_SB_MM";
                default:
                    return "UnknownModule";
            }
        }
        #endregion

        #region IToolTipProvider Members

        /// <summary>
        /// The key is prefix, a dot, then keyword, so FLUENCE_TMEF with keyword Gain looks up
        /// FLUENCE_EF.Gain under DSP_CALVIEW_UI. Before any load, _loadedModuleType holds the
        /// enum's default value.
        /// </summary>
        public string GetToolTip(string keyword)
        {
            return HelpWindowUtils.GetInstance().GetToolTipText(UI_TYPE.DSP_CALVIEW_UI, GetModuleName(_loadedModuleType) + "." + keyword);
        }

        #endregion
    }
}
