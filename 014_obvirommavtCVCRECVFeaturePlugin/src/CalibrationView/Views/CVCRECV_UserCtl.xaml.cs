/*
 * Code-behind for the receive calibration panel, which shows five block toggle buttons, nine
 * statistic text blocks and two terminal labels for sink and source. The constructor sets up the
 * panel for the calibration mode: it hides or clears the statistics, registers the buttons and
 * mode colours with the base control, and starts in the non-admin layout. Mouse handlers on the
 * terminal labels are attached in the constructor and detached in Dispose under the same
 * condition. A terminal label that contains the operator marker acts as a link, and clicking it
 * raises eventSourceSinkTerminalLabelClick with the label text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.OBPM_Controls.KymeraUserControl;

namespace obviro.mm.avt.CVCRECVFeaturePlugin.CalibrationView.Views
{
    partial class CVCRECV_UserCtl : BaseKymeraUserCtl
    {
        /// <summary>
        /// Marker text that turns a terminal label into a link: it adds the underline styling, the
        /// hand cursor on hover and the click event.
        /// </summary>
        private const string STR_OPERATOR_ID = "OP:";

        /// <summary>
        /// Raised with the full text of a clicked terminal label, and only when that text contains
        /// STR_OPERATOR_ID.
        /// </summary>
        public event Action<string> eventSourceSinkTerminalLabelClick;

        /// <summary>
        /// Sink and source labels, kept so that Dispose can detach the handlers the constructor
        /// attached.
        /// </summary>
        private TextBlock[] m_txtBlockArrayCtrls;

        /// <summary>
        /// Set once the constructor has finished, whether or not it attached handlers.
        /// </summary>
        private bool m_txtSrcSnkMouseSubribeEvent = false;

        #region Initialization
        // Constructor
        // This user control has 9 statistic blocks to be shown (VAD only in case of adminmode being true)
        internal CVCRECV_UserCtl(CALIBRATION_MODE calMode, IParamDefinition statisticPidDef)
            : base(null)
        {
            InitializeComponent();

            _calMode = calMode;
            _statisticPidDef = statisticPidDef;

            // Get the corresponding Textblock for the block controls
            _statArray = new TextBlock[9] { m_statPeakRo, m_statPeakRi, m_statLoGain, m_statHiGain, m_statAEQState, m_statAEQTone, m_statTPower, m_statVAD, m_statAGCGain };

            // Offline or unknown mode hides all nine statistic blocks. Modes other than these and
            // CM_RTCRTM keep the visibility the markup gives them.
            if (_calMode == CALIBRATION_MODE.CM_OFFLINE || _calMode == CALIBRATION_MODE.CM_UNKNOWN)
            {
                foreach (TextBlock statBlock in _statArray)
                {
                  statBlock.Visibility = Visibility.Hidden;
                }
            }

            // Live mode shows every statistic block and empties any placeholder text.
            if (_calMode == CALIBRATION_MODE.CM_RTCRTM)
            {
                foreach (TextBlock statBlock in _statArray)
                {
                    statBlock.Visibility = Visibility.Visible;
                    statBlock.Text = string.Empty;
                }
            }
            // BlocksGrid is of two rows in nature. 
            // If given adminmode as false hide the second row 
            // Blocks in the second row are visualized in adminmode data only

            m_bDisplayOverrideCtrl = false;

            // UpdateTerminalInfos only accepts lists whose length equals these counts. With a
            // value of 1, a list of two names is ignored.
            m_iNumSinkTerminal = 1;
            m_iNumSourceTerminal = 1;

            // The order here is the order of the block set that the select-all handler walks
            // through GetBlockBtnArray.
            ToggleButton[] arrTopologyToggleButtons = new ToggleButton[] { m_tglBtnNS, m_tglBtnAEQ, m_tglBtnEQ, m_tglBtnAGC, m_tglBtnVAD };

            SetBlockBtnArray(arrTopologyToggleButtons);

            // Define colors for the block modes.
            Dictionary<int, EMODECOLOR> mapModeToColor = new Dictionary<int, EMODECOLOR>();

            // Keys are mode values. Mode 0 is mute, so the default set below colours the blocks as
            // muted.
            mapModeToColor.Add(0, EMODECOLOR.MODE_MUTE_COLOR);
            mapModeToColor.Add(1, EMODECOLOR.MODE_FULL_COLOR);
            mapModeToColor.Add(2, EMODECOLOR.MODE_MONITOR_COLOR);
            mapModeToColor.Add(3, EMODECOLOR.MODE_LOWVOLUME_COLOR);


            SetModeColorValues(mapModeToColor);

            // set the default mode
            SetCurModeValue(0);

            // Backgrounds are refreshed only after the buttons, the colour map and the current
            // mode have been supplied.
            UpdateBtnBlockBackGround();
            // Starts in the non-admin layout, with the VAD button and its arrows hidden and the
            // second row collapsed.
            DisplayAdminModeInfo(false);

            m_txtBlockArrayCtrls = new TextBlock[2] { this.m_textSink, this.m_textSource };

            // The flag is still false at this point, so in practice only the offline test decides
            // whether the labels get mouse handlers.
            if (!m_txtSrcSnkMouseSubribeEvent && _calMode != CALIBRATION_MODE.CM_OFFLINE)
            {
                foreach (TextBlock txtBlock in m_txtBlockArrayCtrls)
                {
                    txtBlock.MouseLeftButtonUp += new MouseButtonEventHandler(MouseLeftBtnUp_SrcSnkTexts);
                    txtBlock.MouseEnter += new MouseEventHandler(MouseEnter_SrcSnkTexts);
                    txtBlock.MouseLeave += new MouseEventHandler(MouseLeave_SrcSnkTexts);
                }
            }

            // Dispose repeats the offline test together with this flag, so it detaches handlers
            // exactly when they were attached here.
            m_txtSrcSnkMouseSubribeEvent = true;
        }

        /// <summary>
        /// Ignores the version map and returns a list that holds only "Config".
        /// </summary>
        public override List<string> GetAlwaysSelectedBlocks(Dictionary<uint, uint?> interfaceIdToVersionMap)
        {
            List<string> lstSelBlocks = new List<string>();

            lstSelBlocks.Add("Config");

            return lstSelBlocks;
        }
        #endregion


        #region EventAndDelegateDefinitions
        /// <summary>
        /// Drives all block buttons to the checkbox state. When the box is checked, every button
        /// that is false becomes true; when it is unchecked, every button that is true becomes
        /// false.
        /// </summary>
        private void m_selectAllCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            bool bCheckedState;
            bool bUnCheckedState;

            if (m_selectAllCheckBox.IsChecked == true)
            {
                bCheckedState = false;
                bUnCheckedState = true;
            }
            else
            {
                bCheckedState = true;
                bUnCheckedState = false;
            }
            // The wait cursor stays up for the loop and the redraw and is put back to the arrow at
            // the end.
            Cursor = Cursors.Wait;
            // Bring all blocks to the state of the select all check box
            ToggleButton[] arrToggleButtons = GetBlockBtnArray();
            foreach (ToggleButton toggleBtn in arrToggleButtons)
            {
                // change only otherstate
                if (toggleBtn.IsChecked == bCheckedState)
                {
                    // A button whose IsChecked is null matches neither bool value, so it is left
                    // unchanged.
                    toggleBtn.IsChecked = bUnCheckedState;
                }
            }

            if (m_selectAllCheckBox.IsChecked == true)
            {
                // When the box is checked, the buttons are updated for selection; when it is
                // unchecked, only the backgrounds are recoloured.
                UpdateBtnBlocksForSelection(arrToggleButtons);
            }
            else
            {
                UpdateBtnBlockBackGround();
            }

            Cursor = Cursors.Arrow;
        }
        #endregion

        public void DisableEQCtrl()
        {
            // Only clears the EQ toggle; other buttons and the select-all box are untouched.
            m_tglBtnEQ.IsChecked = false;
        }


        /// <summary>
        /// Fills the sink and source labels with the first terminal name, but only when each list
        /// has exactly one entry.
        /// </summary>
        public void UpdateTerminalInfos(List<string> lstInputTerminal, List<string> lstOutputTerminal)
        {
            // Updating the GUI with the information from Operator view
            if (lstInputTerminal.Count() == m_iNumSinkTerminal)
            {
                 m_textSink.Text = lstInputTerminal[0];
                 // A name carrying the marker gets the underline, the dark blue colour and a
                 // tooltip. The mouse handlers check the same marker.
                 if (m_textSink.Text.Contains(STR_OPERATOR_ID))
                 {
                     m_textSink.TextDecorations = TextDecorations.Underline;
                     m_textSink.ToolTip = "Click to display the Operator view.";
                     m_textSink.Foreground = new SolidColorBrush(Colors.DarkBlue);
                 }
            }

            if (lstOutputTerminal.Count() == m_iNumSourceTerminal)
            {
                 m_textSource.Text = lstOutputTerminal[0];
                 if (m_textSource.Text.Contains(STR_OPERATOR_ID))
                 {
                     m_textSource.TextDecorations = TextDecorations.Underline;
                     m_textSource.Foreground = new SolidColorBrush(Colors.DarkBlue);
                     m_textSource.ToolTip = "Click to display the Operator view.";
                }
            }
        }

        /// <summary>
        /// Shows or hides the VAD block and resizes the grids to match.
        /// </summary>
        public void DisplayAdminModeInfo( bool bShow)
        {
            // check for AdminMode
            Visibility visibilityAdminMode = Visibility.Hidden;

            if (bShow)
            {
                visibilityAdminMode = Visibility.Visible;
            }

            // The VAD button and its four connecting arrows always share one visibility.
            m_tglBtnVAD.Visibility = visibilityAdminMode;
            this.LineArrNStoVAD.Visibility = visibilityAdminMode;
            this.LinearArrVADToAGC1.Visibility = visibilityAdminMode;
            this.LinearArrVADToAdEQ.Visibility = visibilityAdminMode;
            this.LinearArrVADToAGC2.Visibility = visibilityAdminMode;

            // Changing the block height to show the second row in two row data on set of Admin mode
            if (BlocksGrid.RowDefinitions.Count > 1)
            {
                // Hidden: row 1 of BlocksGrid collapses to 0, and the control height is 140 plus
                // the checkbox height. Shown: if the VAD button is 40 high, the main row becomes
                // 180 and the control height becomes 180 plus the checkbox height.
                if (!bShow)
                {
                    BlocksGrid.RowDefinitions[1].Height = new GridLength(0.0);
                    recvMainGrid.RowDefinitions[1].Height = new GridLength(140);
                    this.Height = recvMainGrid.RowDefinitions[1].Height.Value + m_selectAllCheckBox.Height;
                }
                else
                {
                    BlocksGrid.RowDefinitions[1].Height = new GridLength(m_tglBtnVAD.Height);
                    recvMainGrid.RowDefinitions[1].Height = new GridLength(140 + m_tglBtnVAD.Height);
                    this.Height = recvMainGrid.RowDefinitions[1].Height.Value + m_selectAllCheckBox.Height;
                }
            }
        }

        /// <summary>
        /// Returns three fresh collections built from fixed names, so each call gives the caller
        /// new instances.
        /// </summary>
        public void GetModeConfigInfo(out Dictionary<string,List<string>> mapdisplayGroupModeNames, out Dictionary<string,string> mapBlockBitMask, out List<string> lstAdminConfigBitField)
        {
            // MAPPING THE BLOCK AND CTRL NAMES

            mapdisplayGroupModeNames = new Dictionary<string, List<string>>();

            // Maps each display group to its control names; AGC groups two names.
            mapdisplayGroupModeNames.Add("NS", new List<string> { "RCVOMSBYP" });
            mapdisplayGroupModeNames.Add("AEQ", new List<string> { "AEQBYP" });
            mapdisplayGroupModeNames.Add("AGC", new List<string> { "RCVAGCBYP", "BYPASS_AGCPERSIST" });

            mapBlockBitMask = new Dictionary<string, string>();

            // One control name per block. The AGC entry is keyed "AGC_PARAM" here, while the map
            // above uses "AGC".
            mapBlockBitMask.Add("NS", "RCVOMSBYP");
            mapBlockBitMask.Add("AEQ", "AEQBYP");
            mapBlockBitMask.Add("AGC_PARAM", "RCVAGCBYP");

            // No admin bit fields are defined, so callers receive an empty list.
            lstAdminConfigBitField = new List<string> {};
        }
    
        /// <summary>
        /// Raises the event only when someone is subscribed and the clicked label carries the
        /// marker.
        /// </summary>
        private void MouseLeftBtnUp_SrcSnkTexts(object sender, MouseButtonEventArgs e)
        {
            TextBlock txtBlock = (TextBlock)sender;

            if (eventSourceSinkTerminalLabelClick != null)
            {
                if (txtBlock.Text.Contains(STR_OPERATOR_ID))
                {
                    eventSourceSinkTerminalLabelClick(txtBlock.Text);

                    // Clears the hand cursor that MouseEnter set over the marked label.
                    this.Cursor = Cursors.Arrow;
                }
            }
        }
        private void MouseEnter_SrcSnkTexts(object sender, MouseEventArgs e)
        {
            TextBlock txtBlock = (TextBlock)sender;
            if (txtBlock.Text.Contains(STR_OPERATOR_ID))
            {
                // Hand cursor appears only over labels that are links.
                this.Cursor = Cursors.Hand;
            }
        }
        private void MouseLeave_SrcSnkTexts(object sender, MouseEventArgs e)
        {
            TextBlock txtBlock = (TextBlock)sender;
            if (txtBlock.Text.Contains(STR_OPERATOR_ID))
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Detaching with new delegate instances works because delegates compare equal when their
        /// target and method match.
        /// </summary>
        public void Dispose()
        {
            if (m_txtSrcSnkMouseSubribeEvent && _calMode != CALIBRATION_MODE.CM_OFFLINE)
            {
                foreach (TextBlock txtBlock in m_txtBlockArrayCtrls)
                {
                    txtBlock.MouseLeftButtonUp -= new MouseButtonEventHandler(MouseLeftBtnUp_SrcSnkTexts);
                    txtBlock.MouseEnter -= new MouseEventHandler(MouseEnter_SrcSnkTexts);
                    txtBlock.MouseLeave -= new MouseEventHandler(MouseLeave_SrcSnkTexts);
                }
            }
        }
    }
}
