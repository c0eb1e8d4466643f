/*
 * Code-behind for one SMECNS V2 calibration layout. It tells the base topology control which
 * blocks must always stay selected, and it lets one select-all check box move eight block check
 * boxes together. The always-selected list depends on the interface version map the caller passes
 * in. The select-all handler reads only this control's own check boxes.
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
    /// Interaction logic for SMECNSV2_FV7_UserCtl.xaml
    /// </summary>
    internal partial class SMECNSV2_FV7_UserCtl : BaseTopologyUserCtl
    {
        internal SMECNSV2_FV7_UserCtl()
            : base(null)
        {
            InitializeComponent();
        }

        #region Public Methods

     
        /// <summary>
        /// Builds a new list on each call from four fixed block names. EC_REF_HPF is added when the
        /// map holds a version of at least 1 for the SMECNS V2 EC interface, so version 0 gives
        /// four names and version 2 gives five. The map must not be null, because ContainsKey is
        /// called on it directly.
        /// </summary>
        public override List<string> GetAlwaysSelectedBlocks(System.Collections.Generic.Dictionary<uint, uint?> interfaceIdToVersionMap)
        {
            List<string> alwaysSelectedBlocks = new List<string>(); 
            alwaysSelectedBlocks.Add("GAINS_SMECNS_V2");
            alwaysSelectedBlocks.Add("POST_GAIN");
            alwaysSelectedBlocks.Add("STEREO_EC");
            alwaysSelectedBlocks.Add("LEC_MODE");
            if (interfaceIdToVersionMap.ContainsKey(Constants.INTERFACE_ID_SMECNS_V2_EC))
            {
                // The lifted uint? comparison is false for a null version, so a key that is
                // present with no version adds nothing.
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
            // A select-all box that is unchecked or indeterminate clears every checked box, and a
            // checked one sets every unchecked box. A box whose own IsChecked is null matches
            // neither true nor false, so it is left alone.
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
            // The wait cursor stays up while each assignment raises that box's own Checked or
            // Unchecked events, and it goes back to the arrow only at the end.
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
            if (m_flec.IsChecked == isCheck)
            {
                m_flec.IsChecked = toggleChecked;
            }
            Cursor = System.Windows.Input.Cursors.Arrow;
        }
        #endregion

    }
}
