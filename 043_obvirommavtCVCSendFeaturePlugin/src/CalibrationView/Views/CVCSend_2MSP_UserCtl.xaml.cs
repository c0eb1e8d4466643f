/*
 * Builds a calibration panel of processing-block toggle buttons, statistic text blocks and
 * terminal labels, and sets its initial state from the calibration mode passed to the constructor.
 * The constructor registers the toggle buttons with the base control, then sets the mode colours
 * that colour those buttons. Outside offline mode it also hooks mouse handlers onto the four
 * terminal labels. UpdateTerminalInfos fills those labels and styles any containing the operator
 * marker as links, and a click on such a label raises eventSourceSinkTerminalLabelClick with the
 * label text. Dispose removes the label handlers under the same condition used to add them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.FeaturePluginHost;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Linq;

namespace obviro.mm.avt.CVCSendFeaturePlugin.CalibrationView.Views
{
    /// <summary>
    /// Interaction logic for CVCSend_2MSP_UserCtl.xaml
    /// </summary>
    internal partial class CVCSend_2MSP_UserCtl : OBPM_Controls.KymeraUserControl.BaseKymeraUserCtl
    {
        /// <summary>
        /// Marker substring that turns a terminal label into an operator link: it gets underlined
        /// in UpdateTerminalInfos, shows a hand cursor on hover and raises the click event.
        /// </summary>
        const string STR_OPERATOR_ID = "OP:";
        //------------------------------------------------------------------------------
        // Public Events / Actions
        //------------------------------------------------------------------------------
        public event Action<string> eventSourceSinkTerminalLabelClick;
        /// <summary>
        /// Terminal labels in the order sink 0, sink 1, sink 2, source 0; the constructor,
        /// UpdateTerminalInfos and Dispose all iterate this array.
        /// </summary>
        TextBlock[] m_txtBlockArrayCtrls;
        /// <summary>
        /// Set true at the end of the constructor even in offline mode, when no handlers were
        /// attached; Dispose therefore also checks the mode before detaching.
        /// </summary>
        bool m_txtSrcSnkMouseSubribeEvent;

        //-------------------------------------------------------------------------------
        // Constructor
        //-------------------------------------------------------------------------------
        internal CVCSend_2MSP_UserCtl(CALIBRATION_MODE calMode, Dictionary<uint, System.Xml.XmlNode> _interfaceIdToDefMap, uint cap_id, IParamDefinition statisticPidDef): base(null)
        {
            InitializeComponent();
            _calMode = calMode;
            _statisticPidDef = statisticPidDef;
            // Fixed list of statistic outputs whose visibility is driven by the calibration mode
            // below.
            _statArray = new TextBlock[] { m_statPeakLi, m_statPeakRi, m_statPeako, m_statNDVCNoise, m_statNDVCVol, m_statAGCLvl, m_statAGCGain, m_statAECCoup,
            m_statWNRFlag, m_statPeakRef, m_statFBCPwr,m_statNLPTier};
            // Unknown and offline modes hide the statistics; any mode other than these three keeps
            // the visibility set in the markup.
            if (_calMode == CALIBRATION_MODE.CM_UNKNOWN || _calMode == CALIBRATION_MODE.CM_OFFLINE)
            {
                foreach (TextBlock tempText in _statArray)
                {
                    tempText.Visibility = Visibility.Hidden;
                }
            }
            // Real-time mode shows every statistic with empty text until values arrive.
            if (_calMode == CALIBRATION_MODE.CM_RTCRTM)
            {
                foreach (TextBlock tempText in _statArray)
                {
                    tempText.Visibility = Visibility.Visible;
                    tempText.Text = "";
                }
            }
            m_bDisplayOverrideCtrl = false;
            // These counts gate UpdateTerminalInfos and must match the three sink labels and one
            // source label in m_txtBlockArrayCtrls.
            m_iNumSinkTerminal = 3; m_iNumSourceTerminal = 1;

            // This order becomes the array that GetBlockBtnArray returns to the selection and
            // mode-colour code.
            ToggleButton[] tglBtnArray = { m_tglBtnMC, m_tglBtnNS, m_tglBtnFDNLP, m_tglBtnCNG, m_tglBtnPEQ, m_tglBtnAEC, m_tglBtnNDVC, m_tglBtnAGC };
            this.SetBlockBtnArray(tglBtnArray);
            // Runs after SetBlockBtnArray so the buttons are already registered when
            // SetModeColorInfo calls UpdateBtnBlockBackGround.
            SetModeColorInfo();
            m_txtBlockArrayCtrls = new TextBlock[] { m_textSink0, m_textSink1, m_textSink2, m_textSource0 };
            // In a new instance the flag is still false here, so only the offline check decides
            // whether the handlers are attached.
            if (!m_txtSrcSnkMouseSubribeEvent
                && _calMode != CALIBRATION_MODE.CM_OFFLINE)
            {
                foreach (TextBlock txtBlock in m_txtBlockArrayCtrls)
                {
                    txtBlock.MouseLeftButtonUp += MouseLeftBtnUp_SrcSnkTexts;
                    txtBlock.MouseEnter += MouseEnter_SrcSnkTexts;
                    txtBlock.MouseLeave += MouseLeave_SrcSnkTexts;
                }
            }
            m_txtSrcSnkMouseSubribeEvent = true;
        }

        //-------------------------------------------------------------------------------
        // Function overrides 
        //-------------------------------------------------------------------------------
        public override List<string> GetAlwaysSelectedBlocks(Dictionary<uint, uint?> interfaceIdToVersionMap)
        {
            // "Config" is returned for every version map, so that block is never deselectable.
            return new List<string> { "Config" };
        }

        /// <summary>
        /// Target state comes from the checkbox: checked means set all buttons, while unchecked or
        /// indeterminate (null) means clear them. Only buttons in the opposite state are flipped,
        /// so a button whose IsChecked is null matches neither true nor false and stays as it is.
        /// </summary>
        private void m_selectAllCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            bool oldState, newState;
            if (m_selectAllCheckBox.IsChecked == true)
            {
                oldState = false;
                newState = true;
            }
            else
            {
                oldState = true;
                newState = false;
            }
            // Wait cursor covers the loop and base update and is restored to the arrow at the end.
            this.Cursor = Cursors.Wait;
            ToggleButton[] tglBtnArray = this.GetBlockBtnArray();
            foreach (ToggleButton tglBtn in tglBtnArray)
            {
                if (tglBtn.IsChecked == oldState)
                {
                    tglBtn.IsChecked = newState;
                }
            }
            // Selecting runs the base selection update over all buttons, while clearing only
            // repaints the button backgrounds.
            if (m_selectAllCheckBox.IsChecked == true)
            {
                base.UpdateBtnBlocksForSelection(tglBtnArray);
            }
            else
            {
                base.UpdateBtnBlockBackGround();
            }
            this.Cursor = Cursors.Arrow;
        }

        //------------------------------------------------------------------------------
        // Function to update CVC specific Controls
        //------------------------------------------------------------------------------
        public void DisableEQCtrl()
        {
            m_tglBtnPEQ.IsChecked = false;
        }

        /// <summary>
        /// Labels are overwritten only when the counts match exactly: three inputs and one output.
        /// For example, two inputs leave all sink labels unchanged while the source label still
        /// updates. Link styling is only added here and is never removed.
        /// </summary>
        public void UpdateTerminalInfos(List<string> lstInputTerminal, List<string> lstOutputTerminal)
        {
            if (lstInputTerminal.Count() == (int)m_iNumSinkTerminal)
            {
                m_textSink0.Text = lstInputTerminal[0];
                m_textSink1.Text = lstInputTerminal[1];
                m_textSink2.Text = lstInputTerminal[2];
            }
            if (lstOutputTerminal.Count() == (int)m_iNumSourceTerminal)
            {
                m_textSource0.Text = lstOutputTerminal[0];
            }
            foreach (TextBlock txtBlock in m_txtBlockArrayCtrls)
            {
                if (txtBlock.Text.Contains(STR_OPERATOR_ID))
                {
                    txtBlock.TextDecorations = TextDecorations.Underline;
                    txtBlock.Foreground = new SolidColorBrush(Colors.DarkBlue);
                    txtBlock.ToolTip = "Click to display the Operator view.";
                }
            }
        }

        private void SetModeColorInfo()
        {
            // Maps mode index to colour: 0 is low volume, 1–2 full, 3–5 monitor and 6–7 purge
            // data.
            Dictionary<int, OBPM_Controls.KymeraUserControl.EMODECOLOR> modeColorDict = new Dictionary<int, OBPM_Controls.KymeraUserControl.EMODECOLOR>();
            modeColorDict.Add(0, OBPM_Controls.KymeraUserControl.EMODECOLOR.MODE_LOWVOLUME_COLOR);
            modeColorDict.Add(1, OBPM_Controls.KymeraUserControl.EMODECOLOR.MODE_FULL_COLOR);
            modeColorDict.Add(2, OBPM_Controls.KymeraUserControl.EMODECOLOR.MODE_FULL_COLOR);
            modeColorDict.Add(3, OBPM_Controls.KymeraUserControl.EMODECOLOR.MODE_MONITOR_COLOR);
            modeColorDict.Add(4, OBPM_Controls.KymeraUserControl.EMODECOLOR.MODE_MONITOR_COLOR);
            modeColorDict.Add(5, OBPM_Controls.KymeraUserControl.EMODECOLOR.MODE_MONITOR_COLOR);
            modeColorDict.Add(6, OBPM_Controls.KymeraUserControl.EMODECOLOR.MODE_PURGE_DATA_COLOR);
            modeColorDict.Add(7, OBPM_Controls.KymeraUserControl.EMODECOLOR.MODE_PURGE_DATA_COLOR);
            this.SetModeColorValues(modeColorDict);
            // Starts in mode 0 and paints the buttons with that colour.
            this.SetCurModeValue(0);
            base.UpdateBtnBlockBackGround();
        }

        /// <summary>
        /// Mode 3 repaints every button whose caption contains the comfort-noise or
        /// echo-cancellation text in grey. Mode 4 paints only the first automatic-gain-control
        /// button blue and then stops. Any other mode changes nothing.
        /// </summary>
        public void UpdateIndividualBlock(int curmode)
        {
            ToggleButton[] btnArray = this.GetBlockBtnArray();
            string strBtnString = "";
            if (curmode == 3)
            {
                foreach (ToggleButton tglbtn in btnArray)
                {
                    strBtnString = tglbtn.Content.ToString();
                    if (strBtnString.Contains("Comfort Noise") || strBtnString.Contains("Acoustic Echo Cancellation"))
                    {
                        tglbtn.Background = new SolidColorBrush(Colors.LightGray);
                        tglbtn.Foreground = new SolidColorBrush(Colors.Black);
                    }
                }
                return;
            }
            else if (curmode == 4)
            {
                foreach (ToggleButton tglbtn in btnArray)
                {
                    strBtnString = tglbtn.Content.ToString();
                    if (strBtnString.Contains("Automatic Gain Control"))
                    {
                        tglbtn.Background = new SolidColorBrush(Colors.Blue);
                        tglbtn.Foreground = new SolidColorBrush(Colors.White);
                        return;
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Only the display-block and config-group maps are filled; mapAdminConfigBitField and
        /// mapLinkBitnamelstBitNames are returned empty. Outer keys are the module names "HFK" and
        /// "DMSS", and inner keys are block or group names.
        /// </summary>
        public void GetModeConfigInfo(
            out Dictionary<string, Dictionary<string, List<string>>> mapDisplayblocklistBitNames,
            out Dictionary<string, Dictionary<string, string>> mapConfigGroupBitMask,
            out Dictionary<string, List<string>> mapAdminConfigBitField,
            out Dictionary<string, Dictionary<string, List<string>>> mapLinkBitnamelstBitNames
            )
        {
            //localvariables
            string sModuleHFK = "HFK";
            string sModuleDMSS = "DMSS";

            mapDisplayblocklistBitNames = new Dictionary<string, Dictionary<string, List<string>>>();
            mapConfigGroupBitMask = new Dictionary<string, Dictionary<string, string>>();
            mapAdminConfigBitField = new Dictionary<string, List<string>>();
            Dictionary<string, List<string>> dictBitNameModuleHFK = new Dictionary<string, List<string>>();
            Dictionary<string, List<string>> dictBitNameModuleDMSS = new Dictionary<string, List<string>>();
            mapLinkBitnamelstBitNames = new Dictionary<string, Dictionary<string, List<string>>>();

            // Each bit name carries its module prefix: "DMSS.BYP_MGDC" belongs to DMSS under the
            // MIC block.
            dictBitNameModuleDMSS.Add("MIC", new List<string>() { "DMSS.BYP_MGDC", "DMSS.BYP_MGDCPERSIST" });
            //for the ease of bitNames, they are concanated with Module Name, They will be seperated later while locating it on the graph
            //for Module HFK
            dictBitNameModuleHFK.Add("WNR", new List<string>() { "HFK.BYP_WNR" });
            // NS is listed under both modules, so the NS block resolves to four HFK bits plus the
            // three DMSS bits on the next line.
            dictBitNameModuleHFK.Add("NS", new List<string>() { "HFK.BYP_HPF", "HFK.BYP_DMS", "HFK.BYP_HARM", "HFK.BYP_NFLOOR" });
            dictBitNameModuleDMSS.Add("NS", new List<string>() { "DMSS.BYP_RNR", "DMSS.BYP_VAD_S", "DMSS.BYP_SPP" });
            dictBitNameModuleHFK.Add("CNG", new List<string>() { "HFK.BYP_CNG" });
            dictBitNameModuleHFK.Add("AGC", new List<string>() { "HFK.BYP_AGC" });
            dictBitNameModuleHFK.Add("AEC", new List<string>() { "HFK.BYP_AEC", "HFK.BYP_RER", "HFK.BYP_HD" });
            dictBitNameModuleHFK.Add("NDVC", new List<string>() { "HFK.BYP_NDVC" });
            mapDisplayblocklistBitNames.Add(sModuleHFK, dictBitNameModuleHFK);
            mapDisplayblocklistBitNames.Add(sModuleDMSS, dictBitNameModuleDMSS);
            //local variable
            Dictionary<string, string> configGrpHFK = new Dictionary<string, string>();
            Dictionary<string, string> configGrpDMSS = new Dictionary<string, string>();
            // Config groups map to a single bit each; the HFK NS group, for example, uses only
            // "HFK.BYP_DMS" out of its four display bits.
            configGrpDMSS.Add("MGDC", "DMSS.BYP_MGDC");
            configGrpHFK.Add("WNR", "HFK.BYP_WNR");
            configGrpHFK.Add("NS", "HFK.BYP_DMS");
            configGrpDMSS.Add("RNR", "DMSS.BYP_RNR");
            configGrpHFK.Add("CNG", "HFK.BYP_CNG");
            configGrpHFK.Add("AGC_PARAM", "HFK.BYP_AGC");
            configGrpHFK.Add("AEC", "HFK.BYP_AEC");
            configGrpHFK.Add("HD", "HFK.BYP_HD");
            configGrpHFK.Add("NDVC", "HFK.BYP_NDVC");
            mapConfigGroupBitMask.Add(sModuleHFK, configGrpHFK);
            mapConfigGroupBitMask.Add(sModuleDMSS, configGrpDMSS);
        }

        /// <summary>
        /// Plain labels ignore clicks. For an operator label the cursor is reset to the arrow after
        /// the subscriber returns, since the hover hand would otherwise remain.
        /// </summary>
        private void MouseLeftBtnUp_SrcSnkTexts(object sender, MouseButtonEventArgs e)
        {
            TextBlock txtBlockCtrl = (TextBlock)sender;
            if (eventSourceSinkTerminalLabelClick != null
                && txtBlockCtrl.Text.Contains(STR_OPERATOR_ID))
            {
                eventSourceSinkTerminalLabelClick(txtBlockCtrl.Text);
                this.Cursor = Cursors.Arrow;
            }
        }
        /// <summary>
        /// Hover shows a hand only over labels that the click handler will act on.
        /// </summary>
        private void MouseEnter_SrcSnkTexts(object sender, MouseEventArgs e)
        {
            TextBlock txtBlockCtrl = (TextBlock)sender;
            if (txtBlockCtrl.Text.Contains(STR_OPERATOR_ID))
            {
                this.Cursor = Cursors.Hand;
            }
        }
        /// <summary>
        /// Restores the arrow only for operator labels, matching the enter handler.
        /// </summary>
        private void MouseLeave_SrcSnkTexts(object sender, MouseEventArgs e)
        {
            TextBlock txtBlockCtrl = (TextBlock)sender;
            if (txtBlockCtrl.Text.Contains(STR_OPERATOR_ID))
            {
                this.Cursor = Cursors.Arrow;
            }
        }


        /// <summary>
        /// Repeats the constructor's offline check so handlers are removed only where they were
        /// added; an offline instance detaches nothing.
        /// </summary>
        public void Dispose()
        {
            if (m_txtSrcSnkMouseSubribeEvent
                && _calMode != CALIBRATION_MODE.CM_OFFLINE)
            {
                foreach (TextBlock txtBlock in m_txtBlockArrayCtrls)
                {
                    txtBlock.MouseLeftButtonUp -= MouseLeftBtnUp_SrcSnkTexts;
                    txtBlock.MouseEnter -= MouseEnter_SrcSnkTexts;
                    txtBlock.MouseLeave -= MouseLeave_SrcSnkTexts;
                }
            }
        }
    }
}
