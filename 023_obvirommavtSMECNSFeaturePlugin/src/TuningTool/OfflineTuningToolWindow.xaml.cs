using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FluenceCustomControls.Views;
using obviro.mm.avt.OBPM_Controls.KymeraUserControl;
using obviro.mm.avt.SMECNSFeaturePlugin.CalibrationView.Views;

namespace obviro.mm.avt.SMECNSFeaturePlugin.TuningTool
{
    /// <summary>
    /// Interaction logic for OfflineTuningToolWindow.xaml
    /// </summary>
    public partial class OfflineTuningToolWindow : Window
    {
        #region Data Members

        // Logging Object
        private ILogger _logger;

        // User Control for SMECNS V2 Module
        BaseTopologyUserCtl m_smecns_UserCtl;

        // RTM SpecView
        RTM_SpecView m_rtmSpecView;

        #endregion

        #region Constructor

        /// <summary>
        /// SMECNS OfflineTuningToolWindow
        /// Constructor
        /// </summary>
        public OfflineTuningToolWindow()
        {
            // Initialize the Component
            InitializeComponent();

            // Initialize the Logger
            _logger = Logger.Instance;

            // Hide the User Control Container
            m_expander.Visibility = Visibility.Collapsed;

            // Initialize RTM SpecView
            m_rtmSpecView = new RTM_SpecView(0, null, true, null, false);
            // This is subscribed before the view is shown, so the very first file load reaches
            // this window.
            m_rtmSpecView.OnRecordingFilesLoaded += OnRecordingFilesLoaded;
            rtmSpecViewContentControl.Content = m_rtmSpecView;

        }

        /// <summary>
        /// This event handler is invoked when recording files are loaded in the RTM
        /// </summary>
        /// <param name="smecnsModuleType"></param>
        /// <param name="recordingFilePath"></param>
        /// <param name="interfaceIdToVersionMap"></param>
        private void OnRecordingFilesLoaded(ECNS_MODULE smecnsModuleType, string recordingFilePath, Dictionary<uint, uint?> interfaceIdToVersionMap)
        {
            // Update the title to include the recording file path
            this.Title = "SMECNS V2 Tuning - Offline Mode - " + recordingFilePath;

            // Get the list of Interface Ids
            List<uint> interfaceIds = new List<uint>(interfaceIdToVersionMap.Keys);

            // Based on the Smecns Type, instantiate appropriate user control
            if (interfaceIds.Contains(69292u))
            {
                // The interface id alone decides which panel is used. Inside this branch every
                // module type gets the FV7 panel.
                switch (smecnsModuleType)
                {
                    case ECNS_MODULE.SMECNS_V2:
                        m_smecns_UserCtl = new SMECNSV2_FV7_UserCtl();
                        break;

                    default:
                        m_smecns_UserCtl = new SMECNSV2_FV7_UserCtl();
                        break;
                }
            }
            else
            {
                // Without that interface id, every module type gets the plain V2 panel.
                switch (smecnsModuleType)
                {
                    case ECNS_MODULE.SMECNS_V2:
                        m_smecns_UserCtl = new SMECNSV2_UserCtl();
                        break;

                    default:
                        m_smecns_UserCtl = new SMECNSV2_UserCtl();
                        break;
                }
            }

            // Subscribe to the event from Smecns user controls
            m_smecns_UserCtl.OnBlockCheckChanged += m_smecnsV2_UserCtl_IsBlockCheckChanged;
            // Each load builds a new panel with nothing checked, so the monitor's active blocks
            // are cleared next to keep both sides matching.
            m_userCtlContent.Content = m_smecns_UserCtl;

            // Clear the checks
            m_rtmSpecView.ClearActiveBlocks();

            // Get Always checked active blocks in feature
            List<string> alwaysSelectedRTMBlocks = m_smecns_UserCtl.GetAlwaysSelectedRTMBlocks(interfaceIdToVersionMap);

            // Check them in the RTM
            foreach (string blockName in alwaysSelectedRTMBlocks)
            {
                // These blocks are added only after the clear above; adding them earlier would
                // wipe them out.
                m_rtmSpecView.AddActiveBlock(blockName);
            }

            // Show the User Control Container
            m_expander.Visibility = Visibility.Visible;
        }


        /// <summary>
        /// Window does not implement IDisposable, so nothing calls this automatically; it must be
        /// called explicitly. It only detaches event handlers.
        /// </summary>
        public void Dispose()
        {
            m_rtmSpecView.OnRecordingFilesLoaded -= OnRecordingFilesLoaded;
            // The panel stays null until a recording has been loaded, so closing before any load
            // must skip this.
            if (null != m_smecns_UserCtl)
            {
                m_smecns_UserCtl.OnBlockCheckChanged -= m_smecnsV2_UserCtl_IsBlockCheckChanged;
            }
        }

        /// <summary>
        /// This callback is invoked when user selects a check box in the user control
        /// </summary>
        /// <param name="blockName"></param>
        /// <param name="isChecked"></param>
        private void m_smecnsV2_UserCtl_IsBlockCheckChanged(string blockName, bool isChecked)
        {
            // The monitor's active set mirrors the panel: a check adds the block and an uncheck
            // removes it.
            if (isChecked)
            {
                // Add to active block tracker
                m_rtmSpecView.AddActiveBlock(blockName);
            }
            else
            {
                // Remove from active block tracker
                m_rtmSpecView.RemoveActiveBlock(blockName);
            }

        }

        #endregion

        #region Event Handlers

        // When Expanded
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            // The sender is the expander wired in XAML, so the header text follows its expanded
            // state.
            Expander currentExpander = sender as Expander;
            currentExpander.Header = "Collapse Topology View";
        }

        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            Expander currentExpander = sender as Expander;
            currentExpander.Header = "Expand Topology View";
        }

        #endregion

    }
}
