/*
 * Builds a calibration panel with one source label, two sink labels, nine block toggle buttons and
 * eleven statistic text blocks, set up through the base control's helpers. The constructor shows
 * or hides statistics by calibration mode, registers the toggle buttons and mode colors with the
 * base, and attaches mouse handlers to the terminal labels unless the mode is offline. Labels
 * whose text contains the operator marker are underlined by UpdateTerminalInfos and, when clicked,
 * raise eventSourceSinkTerminalLabelClick with their text. GetModeConfigInfo hands callers fixed
 * tables, all keyed by "HFK", that tie block and config-group names to bypass bit names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Xml;
using System.Windows.Media;
using obviro.mm.avt.OBPM_Controls.KymeraUserControl;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.FeaturePluginHost;


namespace obviro.mm.avt.CVCSendFeaturePlugin.CalibrationView.Views
{
    /// <summary>
    /// Interaction logic for CVCSend_1MSP_UserCtl.xaml
    /// </summary>
    internal partial class CVCSend_1MSP_UserCtl : BaseKymeraUserCtl
    {
        #region Private Data Members
        /// <summary>
        /// Substring that marks a terminal label as an operator; it is what decides styling, hand
        /// cursor and click forwarding.
        /// </summary>
        private const string STR_OPERATOR_ID = "OP:";
        #endregion

        #region Delegates

        /// <summary>
        /// Raised with the clicked label's full text, only for labels containing the operator
        /// marker and only while a handler is attached.
        /// </summary>
        public event Action<string> eventSourceSinkTerminalLabelClick;
        #endregion

        #region private Data
        /// <summary>
        /// The two sink labels followed by the source label; the same three controls are styled,
        /// subscribed and unsubscribed as a group.
        /// </summary>
        private TextBlock[] m_txtBlockArrayCtrls;
        private bool m_txtSrcSnkMouseSubribeEvent;
        #endregion

        #region Constructor

        internal CVCSend_1MSP_UserCtl(FeaturePluginHost.CALIBRATION_MODE calMode, Dictionary<uint, XmlNode> _interfaceIdToDefMap, uint cap_id, IParamDefinition statisticPidDef) : base(null)
        {
            InitializeComponent();
            _calMode = calMode;
            _statisticPidDef = statisticPidDef;

            // Statistic controls in a fixed order; the base works on this array, so changing the
            // order changes which control a value lands in.
            _statArray = new TextBlock[] { m_statPeakLi, m_statPeako, m_statNDVCNoise, m_statNDVCVol, m_statAGCLvl, m_statAGCGain, m_statAECCoup, m_statWNRFlag, m_statPeakRef, m_statFBCPwr, m_statNLPTier };

            // Offline and unknown modes hide every statistic; RTCRTM shows them all with empty
            // text; any other mode leaves the visibility set in the XAML.
            if (_calMode == FeaturePluginHost.CALIBRATION_MODE.CM_OFFLINE || _calMode == FeaturePluginHost.CALIBRATION_MODE.CM_UNKNOWN)
            {
                foreach (var stat in _statArray)
                {
                    stat.Visibility = Visibility.Hidden;
                }
            }
            else if (_calMode == FeaturePluginHost.CALIBRATION_MODE.CM_RTCRTM)
            {
                foreach (var stat in _statArray)
                {
                    stat.Visibility = Visibility.Visible;
                    stat.Text = "";

                }
            }

            

            // Terminal counts are checked against the list sizes in UpdateTerminalInfos: 2 inputs
            // and 1 output.
            m_bDisplayOverrideCtrl = false;
            m_iNumSinkTerminal = 2;
            m_iNumSourceTerminal = 1;
            ToggleButton[] blockBtnArray =
            {
                m_tglBtnMC,m_tglBtnWNR,m_tglBtnNS,m_tglBtnFDNLP,
                m_tglBtnPEQ,m_tglBtnCNG,m_tglBtnAEC,m_tglBtnNDVC,m_tglBtnAGC
            };
            // The base must have the buttons before SetModeColorInfo runs, because that method
            // ends by repainting button backgrounds.
            SetBlockBtnArray(blockBtnArray);
            SetModeColorInfo();

            //Source and Sink blocks mouse event subscription for all modes except active calibration. 
            m_txtBlockArrayCtrls = new TextBlock[] { m_textSink0, m_textSink1, m_textSource0 };
            // The flag is still false here, so in practice only the mode decides: every mode
            // except CM_OFFLINE gets the three handlers on each label.
            if (m_txtSrcSnkMouseSubribeEvent == false && _calMode != FeaturePluginHost.CALIBRATION_MODE.CM_OFFLINE)
            {
                foreach (TextBlock tbName in m_txtBlockArrayCtrls)
                    {
                        tbName.MouseLeftButtonUp += MouseLeftBtnUp_SrcSnkTexts;
                        tbName.MouseEnter += MouseEnter_SrcSnkTexts;
                        tbName.MouseLeave += MouseLeave_SrcSnkTexts;
                }
             }
            
        }

        #endregion
        #region public, overridden methods

        /// <summary>
        /// At Initialize() of this object;this API will be called to get block names that have to be marked as 'Active'  
        /// in the display.
        /// </summary>
        /// <remarks>
        /// These blocks will NOT be toggle buttons..but just names
        /// </remarks>
        /// <returns></returns>
        public override List<string> GetAlwaysSelectedBlocks(Dictionary<uint, uint?> interfaceIdToVersionMap)
        {
            // The version map argument is not read; the result is the same single entry for every
            // input.
            return new List<string> { "Config" }; //The "Config" block is to be made unconditionally SELECTED.
        }

        #endregion
        #region Private API

        /// <summary>
        /// When the box is checked, every button whose IsChecked is false is set to true and the
        /// selection update runs; when unchecked, every button that is true is set to false and
        /// only backgrounds are repainted. A button whose IsChecked is null matches neither bool,
        /// so it is left as it is.
        /// </summary>
        private void m_selectAllCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            bool bSelectAll, bUnselectAll;
            if (m_selectAllCheckBox.IsChecked == true)
            {
                bSelectAll = false;
                bUnselectAll = true;
            }
            else
            {
                bSelectAll = true;
                bUnselectAll = false;
            }

            // Wait cursor covers the loop and the base update, which may be slow for nine buttons
            // with their selection logic.
            this.Cursor = Cursors.Wait;

            ToggleButton[] blockBtnArray = GetBlockBtnArray();
            foreach (ToggleButton tglBlock in blockBtnArray)
            {
                if (tglBlock.IsChecked == bSelectAll)
                {
                    tglBlock.IsChecked = bUnselectAll;
                }
            }
            if (m_selectAllCheckBox.IsChecked == true)
            {
                UpdateBtnBlocksForSelection(blockBtnArray);
            }
            else
            {
                UpdateBtnBlockBackGround();
            }

            this.Cursor = Cursors.Arrow;
        }

        #endregion private methods

        public void DisableEQCtrl()
        {
            // Setting IsChecked fires the toggle button's own Checked/Unchecked handling, so this
            // behaves like a user clearing the PEQ block.
            m_tglBtnPEQ.IsChecked = false;
        }

        public void UpdateTerminalInfos(List<string> lstInputTerminal, List<string> lstOutputTerminal)
        {
            // Texts change only on an exact count match; a list with 3 inputs, or an empty one,
            // leaves both sink labels showing their previous text.
            if (lstInputTerminal.Count() == m_iNumSinkTerminal)
            {
                m_textSink0.Text = lstInputTerminal[0];
                m_textSink1.Text = lstInputTerminal[1];
            }
            if (lstOutputTerminal.Count() == m_iNumSourceTerminal)
            {
                m_textSource0.Text = lstOutputTerminal[0];
            }

            // For the source or sink with 'Operator'; like OP:xx , underline,ToolTip and hand cursor change

            foreach (TextBlock tbName in m_txtBlockArrayCtrls)
            {
                // Example: a label reading "OP:12" gets underline, dark blue text and a tooltip,
                // matching the hand cursor and click handling in the mouse handlers below.
                if (tbName.Text.Contains(STR_OPERATOR_ID))
                {
                    tbName.TextDecorations = TextDecorations.Underline;
                    tbName.Foreground = new SolidColorBrush(Colors.DarkBlue);
                    tbName.ToolTip = "Click to display the Operator view.";
                }
            }
        }

        private void SetModeColorInfo()
        {
            // Mode numbers 0 to 7 map to colors; modes 2, 3 and 4 share the monitor color, and 0
            // and 6 share the low-volume color.
            Dictionary<int, EMODECOLOR> mapModeColor = new Dictionary<int, EMODECOLOR>();
            mapModeColor.Add(0, EMODECOLOR.MODE_LOWVOLUME_COLOR);
            mapModeColor.Add(1, EMODECOLOR.MODE_FULL_COLOR);
            mapModeColor.Add(2, EMODECOLOR.MODE_MONITOR_COLOR);
            mapModeColor.Add(3, EMODECOLOR.MODE_MONITOR_COLOR);
            mapModeColor.Add(4, EMODECOLOR.MODE_MONITOR_COLOR);
            mapModeColor.Add(5, EMODECOLOR.MODE_MUTE_COLOR);
            mapModeColor.Add(6, EMODECOLOR.MODE_LOWVOLUME_COLOR);
            mapModeColor.Add(7, EMODECOLOR.MODE_STATIC_COLOR);
            SetModeColorValues(mapModeColor);

            // Starts in mode 0 and paints the buttons at once, so the first display already uses
            // mode 0's color.
            SetCurModeValue(0);
            UpdateBtnBlockBackGround();
        }

        #region eventSourceSinkTerminalLabelClick
        public void UpdateIndividualBlock(int curmode)
        {

            ToggleButton[] blockBtnArray = GetBlockBtnArray();
            string sblockContent = "";

            // Matches on button content text, not on the button fields, so renaming a block's
            // caption in the XAML silently stops this recolor. Any mode other than 3 or 4 changes
            // nothing here.
            if (curmode == 3)
            {
                {
                    foreach (ToggleButton tglBlock in blockBtnArray)
                    {
                        // Throws if a button has no Content, since ToString is called on it
                        // directly.
                        sblockContent = tglBlock.Content.ToString();
                        if (sblockContent.Contains("Comfort Noise") || (sblockContent.Contains("Acoustic Echo Cancellation")))
                        {
                            tglBlock.Background = new SolidColorBrush(Colors.LightGray); //Grey
                            tglBlock.Foreground = new SolidColorBrush(Colors.Black);
                        }
                    }
                }
            }
            else if (curmode == 4)
            {
                {
                    foreach (ToggleButton tglBlock in blockBtnArray)
                    {
                        sblockContent = tglBlock.Content.ToString();
                        if (sblockContent.Contains("Automatic Gain Control"))
                        {
                            tglBlock.Background = new SolidColorBrush(Colors.Blue);
                            tglBlock.Foreground = new SolidColorBrush(Colors.White);
                            // Stops at the first match, so only one AGC button is recolored; mode
                            // 3 above keeps looking and can grey more than one.
                            break;
                        }


                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// All four out maps are rebuilt on each call and hold one entry each under the "HFK" key,
        /// so callers get fresh copies they may change.
        /// </summary>
        public void GetModeConfigInfo(out Dictionary<string, Dictionary<string, List<string>>> mapDisplayblocklistBitNames,
                                              out Dictionary<string, Dictionary<string, string>> mapConfigGroupBitMask,
                                              out Dictionary<string, List<string>> mapAdminConfigBitField,
                                              out Dictionary<string, Dictionary<string, List<string>>> mapLinkBitnamelstBitNames)
        {
            string str721 = "HFK";

            mapDisplayblocklistBitNames = new Dictionary<string, Dictionary<string, List<string>>>();
            mapConfigGroupBitMask = new Dictionary<string, Dictionary<string, string>>();
            mapAdminConfigBitField = new Dictionary<string, List<string>>();
            mapLinkBitnamelstBitNames = new Dictionary<string, Dictionary<string, List<string>>>();


            Dictionary<string, List<string>> mapBlockBitNames721 = new Dictionary<string, List<string>>();
            // Example: the "NS" display block stands for five bits, DMS through NFLOOR, while the
            // config-group map below ties "NS" only to HFK.BYP_DMS.
            mapBlockBitNames721.Add("NS", new List<string>() { "HFK.BYP_HPF", "HFK.BYP_DMS", "HFK.BYP_HARM", "HFK.BYP_WNR", "HFK.BYP_NFLOOR" });
            mapBlockBitNames721.Add("CNG", new List<string>() { "HFK.BYP_CNG" });
            mapBlockBitNames721.Add("AGC", new List<string>() { "HFK.BYP_AGC" });
            mapBlockBitNames721.Add("AEC", new List<string>() { "HFK.BYP_AEC", "HFK.BYP_RER", "HFK.BYP_HD" });
            mapBlockBitNames721.Add("NDVC", new List<string>() { "HFK.BYP_NDVC" });

            mapDisplayblocklistBitNames.Add(str721, mapBlockBitNames721);

            Dictionary<string, string> mapconfigGroupBitMask = new Dictionary<string, string>();
            // Keys differ from the display map: "WNR" and "HD" appear only here, and AGC is keyed
            // as "AGC_PARAM" rather than "AGC".
            mapconfigGroupBitMask.Add("NS", "HFK.BYP_DMS");
            mapconfigGroupBitMask.Add("WNR", "HFK.BYP_WNR");
            mapconfigGroupBitMask.Add("CNG", "HFK.BYP_CNG");
            mapconfigGroupBitMask.Add("AGC_PARAM", "HFK.BYP_AGC");
            mapconfigGroupBitMask.Add("AEC", "HFK.BYP_AEC");
            mapconfigGroupBitMask.Add("HD", "HFK.BYP_HD");
            mapconfigGroupBitMask.Add("NDVC", "HFK.BYP_NDVC");
            mapConfigGroupBitMask.Add(str721, mapconfigGroupBitMask);

            List<string> ladminConfigBitField = new List<string>() { "HFK.BYP_NFLOOR" };
            mapAdminConfigBitField.Add(str721, ladminConfigBitField);

            Dictionary<string, List<string>> linkBitnamelstBitNames = new Dictionary<string, List<string>>();
            // Links a bit name to further bit names: BYP_DMS lists BYP_HARM and BYP_NFLOOR, and
            // BYP_AEC lists BYP_RER.
            linkBitnamelstBitNames.Add("HFK.BYP_DMS", new List<string>() { "HFK.BYP_HARM", "HFK.BYP_NFLOOR" });
            linkBitnamelstBitNames.Add("HFK.BYP_AEC", new List<string>() { "HFK.BYP_RER" });
            mapLinkBitnamelstBitNames.Add(str721, linkBitnamelstBitNames);

        }

        private void MouseLeftBtnUp_SrcSnkTexts(object sender, MouseButtonEventArgs e)
        {
            // The cast assumes the handler is attached only to TextBlocks, as the constructor
            // does.
            var objEvent = (TextBlock)sender;

            if ((eventSourceSinkTerminalLabelClick != null) && objEvent.Text.Contains(STR_OPERATOR_ID))
            {
                eventSourceSinkTerminalLabelClick(objEvent.Text);
                // The cursor is reset because the hand set on mouse enter would otherwise stay if
                // the raised event moves the view and no leave event follows.
                this.Cursor = Cursors.Arrow;
            }
        }

        private void MouseEnter_SrcSnkTexts(object sender, MouseEventArgs e)
        {
            var objEvent = (TextBlock)sender;
            // Plain terminal labels keep the current cursor, so only operator labels look
            // clickable.
            if (objEvent.Text.Contains(STR_OPERATOR_ID))
            {
                this.Cursor = Cursors.Hand;
            }
        }

        private void MouseLeave_SrcSnkTexts(object sender, MouseEventArgs e)
        {
            var objEvent = (TextBlock)sender;
            if (objEvent.Text.Contains(STR_OPERATOR_ID))
            {
                this.Cursor = Cursors.Arrow;
            }
        }


        public void Dispose()
        {
            // Removes the same three handlers the constructor attached, guarded by the same
            // offline check, but only when the subscription flag is true.
            if (m_txtSrcSnkMouseSubribeEvent)
            {
                if (_calMode != FeaturePluginHost.CALIBRATION_MODE.CM_OFFLINE)
                {
                    foreach (TextBlock tbName in m_txtBlockArrayCtrls)
                    {
                        tbName.MouseLeftButtonUp -= MouseLeftBtnUp_SrcSnkTexts;
                        tbName.MouseEnter -= MouseEnter_SrcSnkTexts;
                        tbName.MouseLeave -= MouseLeave_SrcSnkTexts;
                    }
                }
            }
        }
    }
}
