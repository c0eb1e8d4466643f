/*
 * Code-behind for a block-selection view built on BaseTopologyUserCtl, passing the tooltip
 * provider to the base. It reports only Echo_Path_Delay as always selected and an empty RTM list,
 * both regardless of the version map. A select-all handler sets fifteen block checkboxes from the
 * select-all checkbox.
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
    /// Interaction logic for Fluence_MM_SB_BlockViewUserCtl.xaml
    /// </summary>
    internal partial class Fluence_MM_SB_BlockViewUserCtl : BaseTopologyUserCtl
    {
        public Fluence_MM_SB_BlockViewUserCtl(IToolTipProvider toolTipProvider)
            : base(toolTipProvider)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns a fresh one-item list on each call; the map is not read.
        /// </summary>
        public override List<string> GetAlwaysSelectedBlocks(Dictionary<uint, uint?> interfaceIdToVersionMap)
        {
            return new List<string>() { "Echo_Path_Delay" };
        }

        /// <summary>
        /// The list is empty for any input, so this view forces no RTM block on.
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
            // An IsChecked of false or null takes the clearing branch; only true selects all.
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
            // The wait cursor covers the fifteen updates below. At the end it is replaced by
            // Arrow, not by the cursor that was set before.
            this.Cursor = Cursors.Wait;

            // Each box changes only if it holds the opposite of the target. When clearing, true
            // boxes become false, while false and null ones are left alone.
            if (mGainPreProc.IsChecked == NewState) mGainPreProc.IsChecked = GlobalSetting;
            if (mHpf.IsChecked == NewState) mHpf.IsChecked = GlobalSetting;
            if (mLecMic1.IsChecked == NewState) mLecMic1.IsChecked = GlobalSetting;
            if (mLecMic2.IsChecked == NewState) mLecMic2.IsChecked = GlobalSetting;
            if (mLecCmn.IsChecked == NewState) mLecCmn.IsChecked = GlobalSetting;
            if (mAgm.IsChecked == NewState) mAgm.IsChecked = GlobalSetting;
            if (mVad.IsChecked == NewState) mVad.IsChecked = GlobalSetting;
            if (mSF.IsChecked == NewState) mSF.IsChecked = GlobalSetting;
            if (mIS.IsChecked == NewState) mIS.IsChecked = GlobalSetting;
            if (mNoiseRef.IsChecked == NewState) mNoiseRef.IsChecked = GlobalSetting;
            if (mNoisePostProc.IsChecked == NewState) mNoisePostProc.IsChecked = GlobalSetting;
            if (mPostFilt.IsChecked == NewState) mPostFilt.IsChecked = GlobalSetting;
            if (mEchoPCD.IsChecked == NewState) mEchoPCD.IsChecked = GlobalSetting;
            if (mGainPostProc.IsChecked == NewState) mGainPostProc.IsChecked = GlobalSetting;
            if (mGlobal.IsChecked == NewState) mGlobal.IsChecked = GlobalSetting;

            this.Cursor = Cursors.Arrow;
        }
    }
}
