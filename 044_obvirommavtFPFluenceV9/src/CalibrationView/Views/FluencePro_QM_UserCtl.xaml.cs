/*
 * Code-behind for a WPF topology view that extends BaseTopologyUserCtl. It gives the base class
 * fixed lists of blocks that stay selected, and keeps a set of block checkboxes in step with a
 * select-all checkbox. The checkboxes it changes are the named elements that InitializeComponent
 * creates from the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using obviro.mm.avt.HelpWindowUtilsNS.WPFUtility;
using obviro.mm.avt.FluenceCustomControls.Views;
using obviro.mm.avt.OBPM_Controls.KymeraUserControl;

namespace obviro.mm.avt.FP_FluenceV9.CalibrationView.Views
{
    /// <summary>
    /// Interaction logic for FluencePro_QM_UserCtl.xaml
    /// </summary>
    
    internal partial class FluencePro_QM_UserCtl : BaseTopologyUserCtl
    {
        /// <summary>
        /// Passes the tool tip provider to the base control.
        /// </summary>
        public FluencePro_QM_UserCtl(IToolTipProvider toolTipProvider):base(toolTipProvider)
        {
            // Builds the XAML tree and assigns the m_ checkbox fields; the select-all handler
            // reads these fields, so this call must run first.
            InitializeComponent();
        }

        /// <summary>
        ///  Function GetAlwaysSelectedBlocks
        ///  Get the always selected blocks.
        /// </summary>
        /// <param name="interfaceIdToVersionMap">Map of interface IDs to their versions.</param>
        /// <returns>Returns the list of always selected blocks.</returns>
        public override List<string> GetAlwaysSelectedBlocks(
            Dictionary<uint, uint?>   interfaceIdToVersionMap)
        {
            // Seven fixed block names. A new list is built on every call, so a caller that changes
            // the returned list does not affect later calls.
            List<string> lstAlwaysSelectedBlocks = new List<string>()
                                                   {
                                                   "Echo_Path_Delay",
                                                   "GAIN",
                                                   "Global_Mode",
                                                   "Stereo_EC",
                                                   "Post_Gain"
                                                   ,
                                                   "EC_REF_HPF",
                                                   "LSP"
                                                   };
            return lstAlwaysSelectedBlocks;
        }

        /// <summary>
        ///  Function GetAlwaysSelectedRTMBlocks
        ///  Get the always selected RTM blocks.
        /// </summary>
        /// <param name="interfaceIdToVersionMap">Map of interface IDs to their versions.</param>
        /// <returns>Returns the list of always selected RTM blocks.</returns>
        public override List<string> GetAlwaysSelectedRTMBlocks(
            Dictionary<uint, uint?>   interfaceIdToVersionMap)
        {
            // No RTM blocks are always selected here. A new empty list is returned rather than
            // null, so callers can enumerate it without a null check.
            List<string> lstAlwaysSelectedRTMBlocks = new List<string>();
            return lstAlwaysSelectedRTMBlocks;
        }

        /// <summary>
        /// Event handler for m_selectAllCheckBox check or unchecked event.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Arguments to be passed to the event.</param>
        private void m_selectAllCheckBox_Checked(object sender, RoutedEventArgs e)
        {

            bool isChecked;
            bool updateBlockValue;

            // A null (indeterminate) select-all state takes the else branch and is treated as
            // unchecked.
            if (m_selectAllCheckBox.IsChecked == true)
            {
                // updateBlockValue is the state a block must have to be changed. When select-all
                // is checked, only blocks that are false are set to true.
                updateBlockValue = false;
                isChecked = true;
            }
            else
            {
                // When select-all is unchecked, only blocks that are true are set to false.
                updateBlockValue = true;
                isChecked = false;
            }

            // The wait cursor covers the block updates, since each change can raise that
            // checkbox's own Checked or Unchecked handling.
            this.Cursor = System.Windows.Input.Cursors.Wait;

            // Each block follows the same test. Only a box whose state is the opposite of the
            // target is assigned. A null box never equals true or false, so it is left alone. For
            // example, with select-all checked, m_agm at false becomes true, m_sf already true is
            // untouched, and a null m_flec stays null.
            if (m_lecMic1_0_4k.IsChecked == updateBlockValue)
            {
                m_lecMic1_0_4k.IsChecked = isChecked;
            }
            if (m_lecMic1_4_8k.IsChecked == updateBlockValue)
            {
                m_lecMic1_4_8k.IsChecked = isChecked;
            }
            if (m_lecMic2_0_4k.IsChecked == updateBlockValue)
            {
                m_lecMic2_0_4k.IsChecked = isChecked;
            }
            if (m_lecMic3_0_4k.IsChecked == updateBlockValue)
            {
                m_lecMic3_0_4k.IsChecked = isChecked;
            }
            if (m_lecMic4_0_4k.IsChecked == updateBlockValue)
            {
                m_lecMic4_0_4k.IsChecked = isChecked;
            }
            if (m_agm.IsChecked == updateBlockValue)
            {
                m_agm.IsChecked = isChecked;
            }
            if (m_smvad.IsChecked == updateBlockValue)
            {
                m_smvad.IsChecked = isChecked;
            }
            if (m_sf.IsChecked == updateBlockValue)
            {
                m_sf.IsChecked = isChecked;
            }
            if (m_directionAnalysis.IsChecked == updateBlockValue)
            {
                m_directionAnalysis.IsChecked = isChecked;
            }
            if (m_NoiseRef.IsChecked == updateBlockValue)
            {
                m_NoiseRef.IsChecked = isChecked;
            }
            if (m_nsPostProcess.IsChecked == updateBlockValue)
            {
                m_nsPostProcess.IsChecked = isChecked;
            }
            if (m_postFilter.IsChecked == updateBlockValue)
            {
                m_postFilter.IsChecked = isChecked;
            }
            if (m_EchoPCD.IsChecked == updateBlockValue)
            {
                m_EchoPCD.IsChecked = isChecked;
            }
            if (m_flec.IsChecked == updateBlockValue)
            {
                m_flec.IsChecked = isChecked;
            }
            if (m_Audio_Gain.IsChecked == updateBlockValue)
            {
                m_Audio_Gain.IsChecked = isChecked;
            }
            // This sets the arrow cursor rather than restoring whatever cursor was there before.
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }
    }
}
