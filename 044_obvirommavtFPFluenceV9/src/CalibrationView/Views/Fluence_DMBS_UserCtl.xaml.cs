/*
 * Code-behind for a block-selection view built on BaseTopologyUserCtl, which receives the tooltip
 * provider. It names four fixed blocks as always selected and no RTM blocks, in both cases
 * ignoring the version map. A select-all handler pushes the select-all checkbox state onto
 * thirteen block checkboxes.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

using obviro.mm.avt.HelpWindowUtilsNS.WPFUtility;
using obviro.mm.avt.FluenceCustomControls.Views;
using obviro.mm.avt.OBPM_Controls.KymeraUserControl;

namespace obviro.mm.avt.FP_FluenceV9.CalibrationView.Views
{
    /// <summary>
    /// Interaction logic for Fluence_DMBS_UserCtl.xaml
    /// </summary>
    internal partial class Fluence_DMBS_UserCtl : BaseTopologyUserCtl
    {
        public Fluence_DMBS_UserCtl(IToolTipProvider toolTipProvider)
            : base(toolTipProvider)
        {
            InitializeComponent();
        }

        /// <summary>
        /// A new list is built on every call, so a caller can change it without affecting what
        /// later calls return.
        /// </summary>
        public override List<string> GetAlwaysSelectedBlocks(Dictionary<uint, uint?> interfaceIdToVersionMap)
        {
            return new List<string>() { "Echo_Path_Delay", "GAIN", "Post_Gain", "EC_REF_HPF"};
        }

        /// <summary>
        /// Returns an empty list for any map.
        /// </summary>
        public override List<string> GetAlwaysSelectedRTMBlocks(Dictionary<uint, uint?> interfaceIdToVersionMap)
        {
            List<string> rtmList = new List<string>();
            return rtmList;
        }

        private void m_selectAllCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            bool NewState;
            bool GlobalSetting;
            // Only true selects all; a null select-all state takes the clearing branch. NewState
            // is the state a box must have to be changed, and GlobalSetting is the state it is
            // changed to.
            if (m_selectAllCheckBox.IsChecked == true)
            {
                NewState = false;
                GlobalSetting = true;
            }
            else
            {
                NewState = true;
                GlobalSetting = false;
            }
            this.Cursor = Cursors.Wait;

            // A box whose IsChecked is null equals neither value and is skipped. For example, with
            // select-all checked, false boxes turn true and the rest stay as they are.
            if (m_lecMic1_0_4k.IsChecked == NewState) m_lecMic1_0_4k.IsChecked = GlobalSetting;
            if (m_lecMic1_4_8k.IsChecked == NewState) m_lecMic1_4_8k.IsChecked = GlobalSetting;
            if (m_lecMic2_0_4k.IsChecked == NewState) m_lecMic2_0_4k.IsChecked = GlobalSetting;
            if (m_agm.IsChecked == NewState) m_agm.IsChecked = GlobalSetting;
            if (m_smvad.IsChecked == NewState) m_smvad.IsChecked = GlobalSetting;
            if (m_sf.IsChecked == NewState) m_sf.IsChecked = GlobalSetting;
            if (m_directionAnalysis.IsChecked == NewState) m_directionAnalysis.IsChecked = GlobalSetting;
            if (m_NoiseRef.IsChecked == NewState) m_NoiseRef.IsChecked = GlobalSetting;
            if (m_nsPostProcess.IsChecked == NewState) m_nsPostProcess.IsChecked = GlobalSetting;
            if (m_postFilter.IsChecked == NewState) m_postFilter.IsChecked = GlobalSetting;
            if (m_EchoPCD.IsChecked == NewState) m_EchoPCD.IsChecked = GlobalSetting;
            if (m_flec.IsChecked == NewState) m_flec.IsChecked = GlobalSetting;
            if (m_audioGain.IsChecked == NewState) m_audioGain.IsChecked = GlobalSetting;

            // Sets Arrow rather than restoring the cursor that was set before the handler ran.
            this.Cursor = Cursors.Arrow;
        }
    }
}
