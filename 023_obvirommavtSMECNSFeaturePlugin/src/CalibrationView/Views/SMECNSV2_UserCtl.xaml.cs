/*
 * Code-behind for a SMECNS V2 calibration view. It reports which blocks must stay selected and
 * lets one select-all check box flip seven block check boxes at once. It has no fixed
 * always-selected blocks and no FLEC check box.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FluenceCustomControls.Views;
using obviro.mm.avt.OBPM_Controls.KymeraUserControl;
using obviro.mm.avt.HelpWindowUtilsNS.WPFUtility;

namespace obviro.mm.avt.SMECNSFeaturePlugin.CalibrationView.Views
{
    /// <summary>
    /// Interaction logic for SMECNSV2_UserCtl.xaml
    /// </summary>
    internal partial class SMECNSV2_UserCtl : BaseTopologyUserCtl
    {
        internal SMECNSV2_UserCtl()
            : base(null)
        {
            InitializeComponent();
        }

        #region Public Methods
       
        /// <summary>
        /// Returns an empty list unless the map holds the SMECNS V2 EC interface with a version of
        /// 1 or more. In that case EC_REF_HPF is the only entry. A null version fails the
        /// comparison and adds nothing.
        /// </summary>
        public override List<string> GetAlwaysSelectedBlocks(Dictionary<uint, uint?> interfaceIdToVersionMap)
        {
            List<string> alwaysSelectedBlocks = new List<string>();
            if (interfaceIdToVersionMap.ContainsKey(Constants.INTERFACE_ID_SMECNS_V2_EC))
            {
                if (interfaceIdToVersionMap[Constants.INTERFACE_ID_SMECNS_V2_EC] >= 1)
                {
                    alwaysSelectedBlocks.Add("EC_REF_HPF");
                }
            }
            return alwaysSelectedBlocks;
        }

        #endregion
        #region CheckAll UnCheckAll
        private void m_selectAllCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            bool isCheck, toggleChecked;
            // An unchecked or indeterminate select-all clears each box that is currently checked,
            // and a checked select-all sets each box that is currently unchecked. Boxes in the
            // null state fail both comparisons and are skipped.
            if (m_selectAllCheckBox.IsChecked != true)
            {
                isCheck = true;
                toggleChecked = false;
            }
            else
            {
                isCheck = false;
                toggleChecked = true;
            }
            // The wait cursor covers all seven assignments, and each assignment can raise that
            // box's own Checked or Unchecked handlers.
            Cursor = System.Windows.Input.Cursors.Wait;
            if (m_lecMic1_0_4k.IsChecked == isCheck)
            {
                m_lecMic1_0_4k.IsChecked = toggleChecked;
            }
            if (m_lecMic1_4_8k.IsChecked == isCheck)
            {
                m_lecMic1_4_8k.IsChecked = toggleChecked;
            }

            if (m_vad.IsChecked == isCheck)
            {
                m_vad.IsChecked = toggleChecked;
            }
            if (m_NoiseRef.IsChecked == isCheck)
            {
                m_NoiseRef.IsChecked = toggleChecked;
            }

            if (m_nsPostProcess.IsChecked == isCheck)
            {
                m_nsPostProcess.IsChecked = toggleChecked;
            }
            if (m_postFilter.IsChecked == isCheck)
            {
                m_postFilter.IsChecked = toggleChecked;
            }
            if (m_EchoPCD.IsChecked == isCheck)
            {
                m_EchoPCD.IsChecked = toggleChecked;
            }
            Cursor = System.Windows.Input.Cursors.Arrow;
        }
        #endregion
    }
}
