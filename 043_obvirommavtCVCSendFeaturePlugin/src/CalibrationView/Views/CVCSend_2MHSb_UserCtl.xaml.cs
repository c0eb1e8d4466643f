/*
 * A WPF calibration control for one processing capability. It shows seven toggle buttons for
 * sub-blocks, a row of statistic text blocks, and one source and three sink terminal labels. The
 * constructor hides or shows the statistics by calibration mode and registers the buttons and mode
 * colours with the base class. It also hooks mouse handlers that turn labels containing the
 * operator marker into clickable links, and Dispose removes those handlers under the same
 * condition. GetModeConfigInfo supplies fixed tables that map block groups to bypass bit names and
 * link bits that must follow one another.
 */
namespace obviro.mm.avt.CVCSendFeaturePlugin.CalibrationView.Views
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using obviro.mm.avt.FeaturePluginHost;
    using obviro.mm.avt.OBPM_Controls.KymeraUserControl;
    using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
    using System;
    using System.Xml;

    /// <summary>
    /// Interaction logic for CVCSend_2MHSb_UserCtl.xaml
    /// </summary>
    internal partial class CVCSend_2MHSb_UserCtl : BaseKymeraUserCtl
    {
        /// <summary>
        /// Any terminal label whose text contains this marker is treated as an operator link:
        /// UpdateTerminalInfos styles it and the three mouse handlers react only to it.
        /// </summary>
        private const string STR_OPERATOR_ID = "OP:";
        /// <summary>
        /// Raised with the full text of the clicked label, and only if that label contains the
        /// operator marker.
        /// </summary>
        public event Action<string> eventSourceSinkTerminalLabelClick;
        /// <summary>
        /// Holds sink 0, sink 1, sink 2 and then source 0. The constructor fills it, and
        /// UpdateTerminalInfos and Dispose walk it.
        /// </summary>
        private TextBlock[] m_txtBlockArrayCtrls;
        internal CVCSend_2MHSb_UserCtl(CALIBRATION_MODE calMode, Dictionary<uint,
            XmlNode> _interfaceIdToDefMap, uint cap_id, IParamDefinition statisticPidDef)
            : base(null)
        {
            // Must run before anything else here, because the named controls used below are
            // created by it.
            InitializeComponent();
            _calMode = calMode;
            _statisticPidDef = statisticPidDef;

            _statArray = new TextBlock[] { m_statPeakLi, m_statPeakRi, m_statPeako, m_statNDVCNoise, m_statNDVCVol,
                m_statAGCLvl, m_statAGCGain, m_statAECCoup, m_statWNRFlag, m_statPeakRef, m_statFBCPwr };

            // Hidden, unlike Collapsed, keeps the layout space of the statistics, so the control's
            // size does not change between modes.
            if ((this._calMode == CALIBRATION_MODE.CM_OFFLINE) || (this._calMode == CALIBRATION_MODE.CM_UNKNOWN))
            {
                foreach (TextBlock textBlock in _statArray)
                {
                    textBlock.Visibility = Visibility.Hidden;
                }
            }
            // In this mode the statistics are shown but start empty. Any other mode keeps the
            // visibility set in the XAML.
            if (this._calMode == CALIBRATION_MODE.CM_RTCRTM)
            {
                foreach (TextBlock textBlock in _statArray)
                {
                    textBlock.Visibility = Visibility.Visible;
                    textBlock.Text = "";
                }
            }

            this.m_bDisplayOverrideCtrl = false;
            // UpdateTerminalInfos copies labels only when the incoming lists have exactly these
            // counts.
            this.m_iNumSinkTerminal = 3;
            this.m_iNumSourceTerminal = 1;
            // The base class receives these seven buttons. GetBlockBtnArray later returns them for
            // select-all and per-mode highlighting.
            ToggleButton[] btnArray = new ToggleButton[] { m_tglBtnMC, m_tglBtnNS, m_tglBtnCNG, m_tglBtnPEQ,
                m_tglBtnAEC, m_tglBtnNDVC, m_tglBtnAGC};

            this.SetBlockBtnArray(btnArray);
            // This runs after SetBlockBtnArray because SetModeColorInfo ends by refreshing the
            // block button backgrounds.
            SetModeColorInfo();

            //source/sink label
            this.m_txtBlockArrayCtrls =
                new TextBlock[] { m_textSink0, m_textSink1, m_textSink2, m_textSource0 };

            // Handlers are attached in every mode except offline, CM_UNKNOWN included. The flag is
            // still false on a new instance, so each label gets one set of handlers.
            if (!m_txtSrcSnkMouseSubribeEvent && _calMode != CALIBRATION_MODE.CM_OFFLINE)
            {
                foreach (TextBlock ctrl in this.m_txtBlockArrayCtrls)
                {
                    ctrl.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(MouseLeftBtnUp_SrcSnkTexts);
                    ctrl.MouseEnter += new System.Windows.Input.MouseEventHandler(MouseEnter_SrcSnkTexts);
                    ctrl.MouseLeave += new System.Windows.Input.MouseEventHandler(MouseLeave_SrcSnkTexts);
                }
            }
            // The flag is set even when offline attached nothing. Dispose also checks the mode, so
            // it removes handlers only in the cases where they were added.
            m_txtSrcSnkMouseSubribeEvent = true;
        }

        //Identify which bit value in the user ctrl's block is not be displayed, but needs to 
        //be included in the set/get requests
        public override List<string> GetAlwaysSelectedBlocks(Dictionary<uint,
                                                   uint?> interfaceIdToVersionMap)
        {
            // Returns a new list holding only "Config", whatever version map is passed in.
            return new List<string> { "Config" };
        }

        private bool m_txtSrcSnkMouseSubribeEvent;

        /// <summary>
        /// This handler reads the check box state, so it can serve both checking and unchecking.
        /// When the box is checked, every button whose IsChecked is false becomes true, and the
        /// opposite happens when it is unchecked. Buttons whose IsChecked is null are left alone.
        /// It then either applies the selection or only refreshes the backgrounds.
        /// </summary>
        private void m_selectAllCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            bool defVal = true;
            bool chkVal = false;
            if (m_selectAllCheckBox.IsChecked == true)
            {
                defVal = false;
                chkVal = true;
            }
            this.Cursor = Cursors.Wait;
            ToggleButton[] btnArray = this.GetBlockBtnArray();
            foreach (ToggleButton btn in btnArray)
            {
                if (btn.IsChecked == defVal)
                {
                    btn.IsChecked = chkVal;
                }
            }
            if (m_selectAllCheckBox.IsChecked == true)
            {
                UpdateBtnBlocksForSelection(btnArray);
            }
            else
            {
                UpdateBtnBlockBackGround();
            }
            this.Cursor = Cursors.Arrow;
        }


        public void DisableEQCtrl()
        {
            // Unchecks the PEQ button. Any Checked or Unchecked handlers bound to it in the XAML
            // still fire.
            this.m_tglBtnPEQ.IsChecked = false;
        }

        /// <summary>
        /// A list whose count does not match leaves its labels untouched. For example, two input
        /// names against three sinks changes nothing on the sink side, while a single output name
        /// still updates source 0.
        /// </summary>
        public void UpdateTerminalInfos(List<string> lstInputTerminal, List<string> lstOutputTerminal)
        {
            if (lstInputTerminal.Count() == this.m_iNumSinkTerminal)
            {
                m_textSink0.Text = lstInputTerminal[0];
                m_textSink1.Text = lstInputTerminal[1];
                m_textSink2.Text = lstInputTerminal[2];
            }
            if (lstOutputTerminal.Count() == this.m_iNumSourceTerminal)
            {
                m_textSource0.Text = lstOutputTerminal[0];
            }
            // Styling is only added here and never cleared. A label that once held the operator
            // marker keeps its underline and tooltip after new text is set.
            foreach (TextBlock textBlock in m_txtBlockArrayCtrls)
            {
                if (textBlock.Text.Contains(STR_OPERATOR_ID))
                {
                    textBlock.TextDecorations = TextDecorations.Underline;
                    textBlock.Foreground = new SolidColorBrush(Colors.DarkBlue);
                    textBlock.ToolTip = "Click to display the Operator view.";
                }
            }
        }

        /// <summary>
        /// Maps mode indices 0 to 7 to colours. Modes 1 and 7 share the monitor colour, and modes 5
        /// and 6 share the static colour.
        /// </summary>
        private void SetModeColorInfo()
        {
            Dictionary<int, EMODECOLOR> dictModeColor = new Dictionary<int, EMODECOLOR>();
            dictModeColor.Add(0, EMODECOLOR.MODE_MUTE_COLOR); //Default Color: Mode-0
            dictModeColor.Add(1, EMODECOLOR.MODE_MONITOR_COLOR); //Override Mode1-Color-Blue
            dictModeColor.Add(2, EMODECOLOR.MODE_FULL_COLOR); //Override Mode2-Color-Green
            dictModeColor.Add(3, EMODECOLOR.MODE_LOWVOLUME_COLOR); //Override Mode3-Color-Orange(DarkOrage)
            dictModeColor.Add(4, EMODECOLOR.MODE_PURGE_DATA_COLOR); //Override Mode4-Color-Purple(DarkViolet)
            dictModeColor.Add(5, EMODECOLOR.MODE_STATIC_COLOR); //Override Mode5-Color-Red
            dictModeColor.Add(6, EMODECOLOR.MODE_STATIC_COLOR); //Override Mode6-Color-DeepPink
            dictModeColor.Add(7, EMODECOLOR.MODE_MONITOR_COLOR); //Override Mode7-Color-Sky Blue
            // The steps go in this order: store the map, select mode 0, then repaint the buttons
            // in that mode's colour.
            this.SetModeColorValues(dictModeColor); //1.Update the color details internally
            this.SetCurModeValue(0); //2.Set the default(Mode-0) color and set as display on the buttom  
            this.UpdateBtnBlockBackGround(); //3.Call update button to reflect the change
        }

        //Highlights the background for the Individual block of Tugglebutton
        public void UpdateIndividualBlock(int curmode)
        {
            // Buttons are matched by the text of their content, so renaming a button's content in
            // the XAML changes which block gets highlighted.
            ToggleButton[] IndividualBlockBtnArray = this.GetBlockBtnArray();
            String Content = "";

            // In mode 3, every button whose content names comfort noise or echo cancellation is
            // greyed. In mode 4, only the first button naming gain control turns blue. Other modes
            // change nothing.
            if (curmode == 3)
            {
                foreach (ToggleButton btn in IndividualBlockBtnArray)
                {
                    Content = btn.Content.ToString();
                    if (Content.Contains("Comfort Noise") ||
                        Content.Contains("Acoustic Echo Cancellation"))
                    {
                        btn.Background = new SolidColorBrush(Colors.LightGray);
                        btn.Foreground = new SolidColorBrush(Colors.Black);
                    }
                }
            }
            else if (curmode == 4)
            {
                foreach (ToggleButton btn in IndividualBlockBtnArray)
                {
                    Content = btn.Content.ToString();
                    if (Content.Contains("Automatic Gain Control"))
                    {
                        btn.Background = new SolidColorBrush(Colors.Blue);
                        btn.Foreground = new SolidColorBrush(Colors.White);
                        break;
                    }
                }
            }
            return;
        }

        public void GetModeConfigInfo(out Dictionary<string, Dictionary<string, List<string>>> mapDisplayblocklistBitNames,
                                      out Dictionary<string, Dictionary<string, string>> mapConfigGroupBitMask,
                                      out Dictionary<string, List<string>> mapAdminConfigBitField,
                                      out Dictionary<string, Dictionary<string, List<string>>> mapLinkBitnamelstBitNames)
        {
            // Every call builds new tables keyed by "HFK" and by "DMSS", the mic block.
            // mapAdminConfigBitField is returned empty.
            string blockname = "HFK";
            string blocknameForMic = "DMSS";
            mapDisplayblocklistBitNames = new Dictionary<string, Dictionary<string, List<string>>>();
            mapConfigGroupBitMask = new Dictionary<string, Dictionary<string, string>>();
            mapAdminConfigBitField = new Dictionary<string, List<string>>();
            Dictionary<string, List<string>> dicBlockNameConfigGrpToModulenames = new Dictionary<string, List<string>>();
            Dictionary<string, List<string>> dictModeNameToBitWiseList = new Dictionary<string, List<string>>();
            mapLinkBitnamelstBitNames = new Dictionary<string, Dictionary<string, List<string>>>();

            // The display table maps each group to all bypass bits it covers. For example, "NS"
            // lists four HFK bits and, under DMSS, four DMSS bits.
            dictModeNameToBitWiseList.Add("MIC", new List<string> { "DMSS.BYP_MGDC", "DMSS.BYP_MGDCPERSIST" });

            dicBlockNameConfigGrpToModulenames.Add("WNR", new List<string>() { "HFK.BYP_WNR" });
            dicBlockNameConfigGrpToModulenames.Add("NS", new List<string>() { "HFK.BYP_HPF", "HFK.BYP_DMS",
                                                    "HFK.BYP_HARM", "HFK.BYP_NFLOOR" });
            dictModeNameToBitWiseList.Add("NS", new List<string> { "DMSS.BYP_RNR", "DMSS.BYP_NC", "DMSS.BYP_VAD_S",
                                                    "DMSS.BYP_SPP"});
            dicBlockNameConfigGrpToModulenames.Add("CNG", new List<string>() { "HFK.BYP_CNG" });
            dicBlockNameConfigGrpToModulenames.Add("AGC", new List<string>() { "HFK.BYP_AGC" });
            dicBlockNameConfigGrpToModulenames.Add("AEC", new List<string>() { "HFK.BYP_AEC", "HFK.BYP_RER", "HFK.BYP_HD" });
            dicBlockNameConfigGrpToModulenames.Add("NDVC", new List<string>() { "HFK.BYP_NDVC" });

            mapDisplayblocklistBitNames.Add(blockname, dicBlockNameConfigGrpToModulenames);
            mapDisplayblocklistBitNames.Add(blocknameForMic, dictModeNameToBitWiseList);

            // The bitmask table maps a group to the single bit that stands for it. HFK uses
            // "AGC_PARAM" where the display table uses "AGC", and DMSS uses "MGDC" and "RNR"
            // rather than "MIC" and "NS".
            Dictionary<string, string> dictnameToBitWise = new Dictionary<string, string>();
            Dictionary<string, string> dictModeMicBitList = new Dictionary<string, string>();
            dictModeMicBitList.Add("MGDC", "DMSS.BYP_MGDC");
            dictnameToBitWise.Add("WNR", "HFK.BYP_WNR");
            dictnameToBitWise.Add("NS", "HFK.BYP_DMS");
            dictModeMicBitList.Add("RNR", "DMSS.BYP_RNR");
            dictnameToBitWise.Add("CNG", "HFK.BYP_CNG");
            dictnameToBitWise.Add("AGC_PARAM", "HFK.BYP_AGC");
            dictnameToBitWise.Add("AEC", "HFK.BYP_AEC");
            dictnameToBitWise.Add("HD", "HFK.BYP_HD");
            dictnameToBitWise.Add("NDVC", "HFK.BYP_NDVC");
            mapConfigGroupBitMask.Add(blockname, dictnameToBitWise);
            mapConfigGroupBitMask.Add(blocknameForMic, dictModeMicBitList);

            // The link table maps a leading bit to the bits that follow it. For example,
            // HFK.BYP_DMS, which stands for "NS", pulls in HFK.BYP_HARM and HFK.BYP_NFLOOR.
            Dictionary<string, List<string>> dicBlockNameToDepConfigBit = new Dictionary<string, List<string>>();
            dicBlockNameToDepConfigBit.Add("HFK.BYP_DMS", new List<string>() { "HFK.BYP_HARM", "HFK.BYP_NFLOOR" });
            dicBlockNameToDepConfigBit.Add("HFK.BYP_AEC", new List<string> { "HFK.BYP_RER" });
            mapLinkBitnamelstBitNames.Add(blockname, dicBlockNameToDepConfigBit);

            Dictionary<string, List<string>> dicBlockNameToDepConfigBitMic = new Dictionary<string, List<string>>();
            dicBlockNameToDepConfigBitMic.Add("DMSS.BYP_MGDC", new List<string> { "DMSS.BYP_MGDCPERSIST" });
            mapLinkBitnamelstBitNames.Add(blocknameForMic, dicBlockNameToDepConfigBitMic);

            // The "HFK_DMSS" key links across both blocks: HFK.BYP_DMS also pulls in DMSS.BYP_SPP
            // and DMSS.BYP_VAD_S.
            Dictionary<string, List<string>> keyvalue1 = new Dictionary<string, List<string>>();
            keyvalue1.Add("HFK.BYP_DMS",
                            new List<string>() { "DMSS.BYP_SPP", "DMSS.BYP_VAD_S" });
            mapLinkBitnamelstBitNames.Add("HFK_DMSS", keyvalue1);
        }

        /// <summary>
        /// Event Listener for user triggered click on either the sink or source snk terminal
        /// texts
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseLeftBtnUp_SrcSnkTexts(object sender, MouseButtonEventArgs e)
        {
            // The cast holds because these handlers are attached only to the TextBlocks in
            // m_txtBlockArrayCtrls.
            TextBlock sourceSinkTextBlock = (TextBlock)sender;
            if ((null != this.eventSourceSinkTerminalLabelClick) && (sourceSinkTextBlock.Text.Contains(STR_OPERATOR_ID)))
            {
                eventSourceSinkTerminalLabelClick(sourceSinkTextBlock.Text);
                // The cursor is reset because the hand cursor set on mouse enter would otherwise
                // remain while the operator view opens.
                this.Cursor = Cursors.Arrow;
            }
        }

        private void MouseEnter_SrcSnkTexts(object sender, MouseEventArgs e)
        {
            TextBlock sourceSinkTextBlock = (TextBlock)sender;
            if (sourceSinkTextBlock.Text.Contains(STR_OPERATOR_ID))
            {
                // Only labels with the operator marker show the hand cursor, which matches the
                // underline given to them in UpdateTerminalInfos.
                this.Cursor = Cursors.Hand;
            }
        }

        private void MouseLeave_SrcSnkTexts(object sender, MouseEventArgs e)
        {
            TextBlock sourceSinkTextBlock = (TextBlock)sender;
            if (sourceSinkTextBlock.Text.Contains(STR_OPERATOR_ID))
            {
                // Restores the arrow only for labels that could have set the hand cursor.
                this.Cursor = Cursors.Arrow;
            }
        }

        public void Dispose()
        {
            // Uses the same condition as the constructor's subscription. Removal with new delegate
            // instances works because delegates compare equal when they share target and method.
            // The flag is not reset here.
            if (m_txtSrcSnkMouseSubribeEvent && this._calMode != CALIBRATION_MODE.CM_OFFLINE)
            {
                foreach (TextBlock ctrl in this.m_txtBlockArrayCtrls)
                {
                    ctrl.MouseLeftButtonUp -= new System.Windows.Input.MouseButtonEventHandler(MouseLeftBtnUp_SrcSnkTexts);
                    ctrl.MouseEnter -= new System.Windows.Input.MouseEventHandler(MouseEnter_SrcSnkTexts);
                    ctrl.MouseLeave -= new System.Windows.Input.MouseEventHandler(MouseLeave_SrcSnkTexts);
                }
            }
        }
    }
}
