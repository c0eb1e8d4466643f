/*
 * Code-behind for a WPF topology panel built on BaseTopologyUserCtl that returns fixed lists of
 * always-selected block names and drives thirteen checkboxes from one select-all checkbox. Here
 * the RTM list does not depend on the interface map, and it matches the regular list name for
 * name.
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
    /// Interaction logic for Fluence_TMEF_UserCtl.xaml
    /// </summary>
    internal partial class Fluence_TMEF_UserCtl : obviro.mm.avt.OBPM_Controls.KymeraUserControl.BaseTopologyUserCtl
    {
        /// <summary>
        /// The constructor is internal, so only code in this assembly can create the panel. The
        /// provider goes to the base class before InitializeComponent creates the named checkboxes
        /// that the handler reads.
        /// </summary>
        internal Fluence_TMEF_UserCtl(IToolTipProvider toolTipProvider) : base(toolTipProvider)
        {
            InitializeComponent();
        }

        public override List<string> GetAlwaysSelectedBlocks(Dictionary<UInt32, UInt32?> interfaceIdToVersionMap)
        {
            return new List<string> { "Echo_Path_Delay", "GAIN", "Global_Mode", "Stereo_EC", "Post_Gain", "EC_REF_HPF" };
        }

        public override List<string> GetAlwaysSelectedRTMBlocks(Dictionary<UInt32, UInt32?> interfaceIdToVersionMap)
        {
            // These are the same six names as GetAlwaysSelectedBlocks, built as a separate list,
            // so a caller changing one result does not change the other. The map is ignored.
            return new List<string> { "Echo_Path_Delay", "GAIN", "Global_Mode", "Stereo_EC", "Post_Gain", "EC_REF_HPF" };
        }

        private void m_selectAllCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            bool check, uncheck;
            // With select-all on, check is false and uncheck is true, so each unticked box gets
            // ticked. Otherwise, including when select-all is indeterminate, each ticked box is
            // cleared.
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
            // Each test compares a bool? with a bool, so a box left indeterminate (null) is
            // skipped in both directions.
            if (this.m_lecMic1_0_4k.IsChecked == check)
            {
                this.m_lecMic1_0_4k.IsChecked = uncheck;
            }
            if (this.m_lecMic1_4_8k.IsChecked == check)
            {
                this.m_lecMic1_4_8k.IsChecked = uncheck;
            }
            if (this.m_lecMic2_0_4k.IsChecked == check)
            {
                this.m_lecMic2_0_4k.IsChecked = uncheck;
            }
            if (this.m_lecMic3_0_4k.IsChecked == check)
            {
                this.m_lecMic3_0_4k.IsChecked = uncheck;
            }
            if (this.m_agm.IsChecked == check)
            {
                this.m_agm.IsChecked = uncheck;
            }
            if (this.m_vad.IsChecked == check)
            {
                this.m_vad.IsChecked = uncheck;
            }
            if (this.m_sf.IsChecked == check)
            {
                this.m_sf.IsChecked = uncheck;
            }
            if (this.m_Is.IsChecked == check)
            {
                this.m_Is.IsChecked = uncheck;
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
            // The cursor returns to Arrow after all thirteen boxes are set, not to whatever cursor
            // was shown before.
            Cursor = System.Windows.Input.Cursors.Arrow;
        }
    }
}
