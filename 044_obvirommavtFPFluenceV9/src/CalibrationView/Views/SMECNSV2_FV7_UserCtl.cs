/*
 * Code-behind for a WPF topology panel built on BaseTopologyUserCtl without a tooltip provider. It
 * names five always-selected blocks, reports no RTM blocks, and toggles eight checkboxes from a
 * select-all checkbox.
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
    /// Interaction logic for SMECNSV2_FV7_UserCtl.xaml
    /// </summary>
    internal partial class SMECNSV2_FV7_UserCtl : obviro.mm.avt.OBPM_Controls.KymeraUserControl.BaseTopologyUserCtl
    {
        /// <summary>
        /// Passes null to the base constructor in place of a tooltip provider, so this panel is
        /// created without one.
        /// </summary>
        internal SMECNSV2_FV7_UserCtl()
            : base(null)
        {
            this.InitializeComponent();

        }
        public override List<string> GetAlwaysSelectedBlocks(Dictionary<UInt32, UInt32?> interfaceIdToVersionMap)
        {
            // This is a fixed list of five names that does not depend on the interface map. Note
            // the spellings GAINS, POST_GAIN and STEREO_EC as written here.
            return new List<string> { "GAINS", "POST_GAIN", "STEREO_EC", "LEC_MODE", "EC_REF_HPF" };
        }

        public override List<string> GetAlwaysSelectedRTMBlocks(Dictionary<UInt32, UInt32?> interfaceIdToVersionMap)
        {
            // Always returns a new empty list, whatever the map holds.
            List<string> selectedBlks = new List<string>();

            return selectedBlks;
        }

        private void m_selectAllCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            bool check, uncheck;
            // check and uncheck choose the direction. A ticked select-all means false boxes are
            // set to true; an unticked or null select-all means true boxes are set to false. Null
            // boxes stay untouched either way.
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
            // The wait cursor covers the eight writes and is replaced by Arrow at the end.
            this.Cursor = System.Windows.Input.Cursors.Wait;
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
            Cursor = System.Windows.Input.Cursors.Arrow;
        }
    }
}
