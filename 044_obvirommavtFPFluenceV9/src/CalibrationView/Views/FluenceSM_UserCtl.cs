/*
 * Code-behind for a WPF topology panel built on BaseTopologyUserCtl. It reports the block names
 * that must always be selected, and it keeps eight checkboxes in line with a select-all checkbox
 * by writing only the IsChecked values that differ from the target state.
 */
using System.Windows;
namespace obviro.mm.avt.FP_FluenceV9.CalibrationView.Views
{
    using System;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Collections.Generic;
    using obviro.mm.avt.HelpWindowUtilsNS.WPFUtility;

    /// <summary>
    /// Interaction logic for FluenceSM_UserCtl.xaml
    /// </summary>
    internal partial class FluenceSM_UserCtl : obviro.mm.avt.OBPM_Controls.KymeraUserControl.BaseTopologyUserCtl
    {
        public FluenceSM_UserCtl(IToolTipProvider toolTipProvider)
            : base (toolTipProvider)
        {
            this.InitializeComponent();
        }

        public override List<string> GetAlwaysSelectedBlocks(Dictionary<UInt32, UInt32?> interfaceIdToVersionMap)
        {
            // The interface map is not used, and every call returns a new list with the same six
            // names.
            return new List<string> { "Echo_Path_Delay", "GAIN", "Global_Mode", "Stereo_EC", "Post_Gain", "EC_REF_HPF" };
        }

        public override List<string> GetAlwaysSelectedRTMBlocks(Dictionary<UInt32, UInt32?> interfaceIdToVersionMap)
        {
            List<string> selectedBlks = new List<string>();

            // MUTE_DETECTION is added only when the mute-detection interface key is present,
            // whatever its version value, even null. The map must not be null, since ContainsKey
            // is called on it directly.
            if (interfaceIdToVersionMap.ContainsKey(Constants.INTERFACE_ID_MUTE_DET_STATE))
                selectedBlks.Add("MUTE_DETECTION");

            return selectedBlks;
        }

        private void m_selectAllCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // check is the state to look for and uncheck is the state to write. With select-all
            // on, a false box becomes true; with select-all off or indeterminate, a true box
            // becomes false.
            bool check, uncheck;
            if (m_selectAllCheckBox.IsChecked == true)
            {
                check = false;
                uncheck = true;
            }
            else
            {
                check = true;
                uncheck = false;
            }
            this.Cursor = System.Windows.Input.Cursors.Wait;
            // A box whose IsChecked is null matches neither true nor false, so it stays
            // indeterminate.
            if (this.m_lecMic1_0_4k.IsChecked == check)
            {
                this.m_lecMic1_0_4k.IsChecked = uncheck;
            }
            if (this.m_lecMic1_4_8k.IsChecked == check)
            {
                this.m_lecMic1_4_8k.IsChecked = uncheck;
            }
            if (this.m_vad.IsChecked == check)
            {
                this.m_vad.IsChecked = uncheck;
            }
            if (this.m_NoiseRef.IsChecked == check)
            {
                this.m_NoiseRef.IsChecked = uncheck;
            }
            if (this.m_nsPostProcess.IsChecked == check)
            {
                this.m_nsPostProcess.IsChecked = uncheck;
            }
            if (this.m_postFilter.IsChecked == check)
            {
                this.m_postFilter.IsChecked = uncheck;
            }
            if (this.m_EchoPCD.IsChecked == check)
            {
                this.m_EchoPCD.IsChecked = uncheck;
            }
            if (this.m_flec.IsChecked == check)
            {
                this.m_flec.IsChecked = uncheck;
            }
            // The cursor is reset to Arrow, not to whatever cursor was shown before.
            Cursor = System.Windows.Input.Cursors.Arrow;
        }
    }
}
