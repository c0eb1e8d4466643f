/*
 * Code-behind for a block-selection view on BaseTopologyUserCtl with eleven block checkboxes.
 * Echo_Path_Delay is its only always-selected block and the RTM list is empty; neither depends on
 * the version map. A select-all handler copies the select-all state to the block boxes.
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
    /// Interaction logic for Fluence_SM_SB_BlockViewUserCtl.xaml
    /// </summary>
    internal partial class Fluence_SM_SB_BlockViewUserCtl : BaseTopologyUserCtl
    {
        public Fluence_SM_SB_BlockViewUserCtl(IToolTipProvider toolTipProvider)
            : base(toolTipProvider)
        {
            InitializeComponent();
        }

        public override List<string> GetAlwaysSelectedBlocks(Dictionary<uint, uint?> interfaceIdToVersionMap)
        {
            // A new list per call keeps a caller's edits from leaking into later results.
            return new List<string >() { "Echo_Path_Delay" };
        }

        public override List<string> GetAlwaysSelectedRTMBlocks(Dictionary<uint, uint?> interfaceIdToVersionMap)
        {
            List<string> rtmList = new List<string>();
            return rtmList;
        }

        /// <summary>
        /// Maps the select-all state to NewState, the value a box must hold to be changed, and
        /// GlobalSetting, the value it receives. A null select-all state counts as clear.
        /// </summary>
        private void m_selectAllCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            bool NewState;
            bool GlobalSetting;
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

            // A null box never equals NewState, so select-all leaves indeterminate boxes unchanged
            // in both directions.
            if (mGainPreProc.IsChecked == NewState) mGainPreProc.IsChecked = GlobalSetting;
            if (mHpf.IsChecked == NewState) mHpf.IsChecked = GlobalSetting;
            if (mLecMic.IsChecked == NewState) mLecMic.IsChecked = GlobalSetting;
            if (mLecCmn.IsChecked == NewState) mLecCmn.IsChecked = GlobalSetting;
            if (mVad.IsChecked == NewState) mVad.IsChecked = GlobalSetting;
            if (mNoiseRef.IsChecked == NewState) mNoiseRef.IsChecked = GlobalSetting;
            if (mNoisePostProc.IsChecked == NewState) mNoisePostProc.IsChecked = GlobalSetting;
            if (mPostFilt.IsChecked == NewState) mPostFilt.IsChecked = GlobalSetting;
            if (mEchoPCD.IsChecked == NewState) mEchoPCD.IsChecked = GlobalSetting;
            if (mGainPostProc.IsChecked == NewState) mGainPostProc.IsChecked = GlobalSetting;
            if (mGlobal.IsChecked == NewState) mGlobal.IsChecked = GlobalSetting;

            // Arrow is set unconditionally once all eleven boxes are handled.
            this.Cursor = Cursors.Arrow;
        }
    }
}
