/*
 * A WPF calibration view. The constructor builds the statistics text blocks and shows or hides
 * them by calibration mode. It then registers eight block toggle buttons and a mode-colour table
 * with the base class, and hooks mouse handlers onto four terminal labels when the mode is not
 * offline. UpdateTerminalInfos fills those labels and styles any label containing "OP:" as a link;
 * clicking such a label raises eventSourceSinkTerminalLabelClick with its text. GetModeConfigInfo
 * returns fixed tables of bypass bit names per module. Dispose unhooks the label handlers under
 * the same mode condition used to hook them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System.Xml;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.HelpWindowUtilsNS.WPFUtility;
using obviro.mm.avt.HelpWindowUtilsNS;
using obviro.mm.avt.OBPM_Controls.KymeraUserControl;

namespace obviro.mm.avt.CVCSendFeaturePlugin.CalibrationView.Views
{
    partial class CVCSend_2MHSe_UserCtl : BaseKymeraUserCtl
    {
        /// <summary>
        /// Marker substring: a terminal label whose text contains it is styled as a link by
        /// UpdateTerminalInfos and reacts to the three mouse handlers; labels without it ignore
        /// clicks and hovering.
        /// </summary>
        private const string STR_OPERATOR_ID = "OP:";      

        /// <summary>
        /// Raised with the whole label text, not only the marker, so subscribers get the full
        /// terminal name; with no subscriber a click does nothing.
        /// </summary>
        public event Action<string > eventSourceSinkTerminalLabelClick;

        /// <summary>
        /// Held in the order sink 0, 1, 2, then source 0; the constructor, UpdateTerminalInfos and
        /// Dispose all walk this same array.
        /// </summary>
        TextBlock[] m_txtBlockArrayCtrls;
        /// <summary>
        /// Set true at the end of the constructor in every mode; Dispose also checks for offline
        /// mode, so it unhooks only what the constructor hooked.
        /// </summary>
        bool m_txtSrcSnkMouseSubribeEvent;

        internal CVCSend_2MHSe_UserCtl(CALIBRATION_MODE calMode, Dictionary<uint, XmlNode> _interfaceIdToDefMap, uint cap_id,
                    IParamDefinition statisticPidDef)
            :base(null)
        {
            // Must run first: the named XAML elements used below are only created by this call.
            InitializeComponent();

            _calMode = calMode;
            _statisticPidDef = statisticPidDef;

  
            // Eleven statistic readouts handled as one group for the visibility changes below.
            _statArray = new TextBlock[]{m_statPeakLi, m_statPeakRi, m_statPeako,
                                            m_statNDVCNoise, m_statNDVCVol, m_statAGCLvl,
                                            m_statAGCGain, m_statAECCoup, m_statWNRFlag,
                                            m_statPeakRef, m_statFBCPwr};

            // Hidden, not Collapsed, so the readouts keep their layout space and the block diagram
            // does not shift between modes.
            if (_calMode == CALIBRATION_MODE.CM_OFFLINE || _calMode == CALIBRATION_MODE.CM_UNKNOWN)
            {
                foreach (TextBlock tb in _statArray)
                {
                    tb.Visibility = Visibility.Hidden;
                }
            }

            // In real-time mode the readouts are shown and emptied until values arrive; other
            // modes keep the visibility set in XAML.
            if (_calMode == CALIBRATION_MODE.CM_RTCRTM)
            {
                foreach (TextBlock tb in _statArray)
                {
                    tb.Visibility = Visibility.Visible;
                    tb.Text = "";
                }
            }

            /*For EDDM 2MHSe*/
            m_bDisplayOverrideCtrl = false;

            // UpdateTerminalInfos uses these counts to accept only terminal lists of exactly this
            // size.
            m_iNumSinkTerminal = 3;
            m_iNumSourceTerminal = 1 ;

            // The base class keeps these buttons and GetBlockBtnArray hands them back to the
            // select-all and mode-colour code.
            ToggleButton[] aToggleButton = 
            { m_tglBtnMC, m_tglBtnWNR, m_tglBtnNS, m_tglBtnCNG, m_tglBtnPEQ, m_tglBtnAEC, m_tglBtnNDVC, m_tglBtnAGC };
            SetBlockBtnArray(aToggleButton);
            
            // Called after SetBlockBtnArray, so the buttons are registered before
            // UpdateBtnBlockBackGround runs.
            SetModeColorInfo();

            // Assigning sub class events in the constructor to restrict few actions.
            m_txtBlockArrayCtrls = new TextBlock[]{m_textSink0, m_textSink1, m_textSink2, m_textSource0};

            // Assigning the events only once for views
            if (!m_txtSrcSnkMouseSubribeEvent && _calMode != CALIBRATION_MODE.CM_OFFLINE)
            {
                // Offline mode gets no handlers, so its labels never show the hand cursor or raise
                // the click event.
                foreach (TextBlock tb in m_txtBlockArrayCtrls)
                {
                    tb.MouseLeftButtonUp += MouseLeftBtnUp_SrcSnkTexts;
                    tb.MouseEnter += MouseEnter_SrcSnkTexts;
                    tb.MouseLeave += MouseLeave_SrcSnkTexts;
                }
            }

            m_txtSrcSnkMouseSubribeEvent = true;
        }

        #region "Get List of always Applied Blocks"

        /// <summary>
        /// Based on mode. this method will give the list of blocks to be apply always
        /// If any feature defining this method, only this list of blocks will be
        /// applied at all time.
        /// </summary>
        /// <param name="interfaceIdToVersionMap"></param>
        /// <returns></returns>
        public override List<string> GetAlwaysSelectedBlocks(Dictionary<uint, uint?> interfaceIdToVersionMap)
        {
            // Returns the same one-item list whatever versions are passed in, so only the "Config"
            // block is always applied.
            return new List<string>() { "Config" };
        }

        #endregion

        /// <summary>
        /// Inverts each button that differs from the select-all box. Checking the box gives
        /// isChecked=false and unChecked=true, so every unchecked button becomes checked.
        /// Unchecking it does the reverse. Buttons whose IsChecked is null match neither value and
        /// are left alone.
        /// </summary>
        private void m_selectAllCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            bool isChecked, unChecked;

            if (m_selectAllCheckBox.IsChecked == true && m_selectAllCheckBox.IsChecked != null)
            {
                isChecked = false;
                unChecked = true;
            }
            else
            {
                isChecked = true;
                unChecked = false;
            }

            // The wait cursor covers the loop, since changing each button may trigger its own
            // handlers.
            this.Cursor = Cursors.Wait;

            ToggleButton[] btnarr = GetBlockBtnArray();
            foreach (ToggleButton btn in btnarr)
            {
                if (btn.IsChecked == isChecked)
                {
                    btn.IsChecked = unChecked;
                }
            }

            // After select-all the whole array is sent for selection; after clear-all only the
            // backgrounds are refreshed.
            if (m_selectAllCheckBox.IsChecked == true)
            {
                UpdateBtnBlocksForSelection(btnarr);
            }
            else
            {
                UpdateBtnBlockBackGround();
            }

            this.Cursor = Cursors.Arrow;
        }

        public void DisableEQCtrl()
        {
            // Only unchecks the PEQ button; it does not touch the other blocks.
            m_tglBtnPEQ.IsChecked = false;   
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="lstInputTerminal"></param>
        /// <param name="lstOutputTerminal"></param>
        public void UpdateTerminalInfos(List<string> lstInputTerminal, List<string> lstOutputTerminal)
        {
            // Each list is checked on its own, and a wrong count leaves those labels unchanged.
            // For example, a two-item input list leaves all sink labels as they were, while a
            // one-item output list still updates the source label.
            if (lstInputTerminal.Count() == m_iNumSinkTerminal)
            {
                m_textSink0.Text = lstInputTerminal[0];
                m_textSink1.Text = lstInputTerminal[1];
                m_textSink2.Text = lstInputTerminal[2];
            }
            if (lstOutputTerminal.Count() == m_iNumSourceTerminal)
            {
                m_textSource0.Text = lstOutputTerminal[0];
            }

                // Assiging the Job aid for the Source Sinks.

                foreach (TextBlock tb in m_txtBlockArrayCtrls)
                {
                    // Only adds link styling; nothing here removes it, so a label keeps its
                    // underline after its text stops containing the marker.
                    if (tb.Text.Contains(STR_OPERATOR_ID))
                    {
                        tb.TextDecorations = TextDecorations.Underline;
                        tb.Foreground = new SolidColorBrush(Colors.DarkBlue);
                        tb.ToolTip = "Click to display the Operator view.";
                    }
                }
        }

        #region "Mode Block Colors set"

        private void SetModeColorInfo()
        {
            // Keys 0 to 7 are the mode numbers the base class looks up; SetCurModeValue(0) then
            // starts the view at key 0 before the first background refresh.
            Dictionary<int, EMODECOLOR> modecolors = new Dictionary<int, EMODECOLOR>();
            modecolors.Add(0, EMODECOLOR.MODE_STATIC_COLOR);
            modecolors.Add(1, EMODECOLOR.MODE_OFFLINE_COLOR);
            modecolors.Add(2, EMODECOLOR.MODE_MUTE_COLOR);
            modecolors.Add(3, EMODECOLOR.MODE_STANDBY_COLOR);
            modecolors.Add(4, EMODECOLOR.MODE_FULL_COLOR);
            modecolors.Add(5, EMODECOLOR.MODE_MONITOR_COLOR);
            modecolors.Add(6, EMODECOLOR.MODE_LOWVOLUME_COLOR);
            modecolors.Add(7, EMODECOLOR.MODE_PASSTHRU_COLOR);

            SetModeColorValues(modecolors);
            SetCurModeValue(0);
            UpdateBtnBlockBackGround(); 
        }

        /// <summary>
        /// Change the colours of the individual blocks based in the current mode.
        /// </summary>
        /// <param name="curmode"></param>
        public void UpdateIndividualBlock(int curmode)
        {
            ToggleButton[] btnarr = GetBlockBtnArray();
            string btnContent = "";

            // Mode 3 greys the Comfort Noise and Acoustic Echo Cancellation buttons, found by
            // their caption text, and returns. Mode 4 colours only the first button whose caption
            // contains Automatic Gain Control. Every other mode changes nothing here.
            if (curmode == 3)
            {
                //CNG and AEC are not stable in WNS kymeraMode. And the user input should remain same until it switches to FNS.
                foreach (ToggleButton btn in btnarr)
                {
                    btnContent = btn.Content.ToString();
                    if (btnContent.Contains("Comfort Noise") || btnContent.Contains("Acoustic Echo Cancellation"))
                    {
                        btn.Background = new SolidColorBrush(Colors.LightGray);
                        btn.Foreground = new SolidColorBrush(Colors.Black);
                    }
                }
                return;
            }

            if (curmode == 4)
            {
                foreach (ToggleButton btn in btnarr)
                {
                    btnContent = btn.Content.ToString();
                    if (btnContent.Contains("Automatic Gain Control"))
                    {
                        btn.Background = new SolidColorBrush(Colors.Blue);
                        btn.Foreground = new SolidColorBrush(Colors.White);
                        return;
                    }
                }
            }
        }
        #endregion

        #region "OperatorView Text Links"

        /// <summary>
        /// 
        /// </summary>
        /// <param name="mapDisplayblocklistBitNames"></param>
        /// <param name="mapConfigGroupBitMask"></param>
        /// <param name="mapAdminConfigBitField"></param>
        /// <param name="mapLinkBitnamelstBitNames"></param>
        public void GetModeConfigInfo(out Dictionary<string, Dictionary<string, List<string>>> mapDisplayblocklistBitNames,
            out Dictionary<string, Dictionary<string, string>> mapConfigGroupBitMask,
            out Dictionary<string, List<string>> mapAdminConfigBitField,
            out Dictionary<string, Dictionary<string, List<string>>> mapLinkBitnamelstBitNames)
        {
            // Short module names used as the outer keys of every returned map.
            var moduleSN = "HFK";
            var peqmoduleSN = "DMSS";

            // All four outputs are rebuilt on each call, so callers get fresh maps they can
            // change.
            mapDisplayblocklistBitNames = new Dictionary<string, Dictionary<string, List<string>>>();
            mapConfigGroupBitMask = new Dictionary<string, Dictionary<string, string>>(); ;
            mapAdminConfigBitField = new Dictionary<string, List<string>>(); ;
            mapLinkBitnamelstBitNames = new Dictionary<string, Dictionary<string, List<string>>>();

            Dictionary<string, List<string>> bitnameGroup = new Dictionary<string, List<string>>();
            Dictionary<string, List<string>> peqbitnameGroup = new Dictionary<string, List<string>>();

            // Display groups map a block label to every bypass bit it controls. "NS" appears under
            // both modules, so one NS block covers bits in both.
            peqbitnameGroup.Add("MIC", new List<string>() { "DMSS.BYP_MGDC", "DMSS.BYP_MGDCPERSIST" });
            bitnameGroup.Add("WNR", new List<string>() { "HFK.BYP_WNR" });
            bitnameGroup.Add("NS", new List<string>() { "HFK.BYP_HPF", "HFK.BYP_DMS", "HFK.BYP_HARM", "HFK.BYP_NFLOOR" });
            peqbitnameGroup.Add("NS", new List<string>() { "DMSS.BYP_TP", "DMSS.BYP_RNR", "DMSS.BYP_VAD_S", "DMSS.BYP_SPP" });
            bitnameGroup.Add("CNG", new List<string>() { "HFK.BYP_CNG" });
            bitnameGroup.Add("AGC", new List<string>() { "HFK.BYP_AGC" });
            bitnameGroup.Add("AEC", new List<string>() { "HFK.BYP_AEC", "HFK.BYP_RER", "HFK.BYP_HD" });
            bitnameGroup.Add("NDVC", new List<string>() { "HFK.BYP_NDVC" });

            mapDisplayblocklistBitNames.Add(moduleSN, bitnameGroup);
            mapDisplayblocklistBitNames.Add(peqmoduleSN, peqbitnameGroup);

            // Config groups map a group name to one bit per module, for example "NS" to
            // HFK.BYP_DMS only, unlike the four NS bits in the display group.
            Dictionary<string, string> ConfigbitnameGroup = new Dictionary<string, string>();
            Dictionary<string, string> PeqConfigbitnameGroup = new Dictionary<string, string>(); ;

            PeqConfigbitnameGroup.Add("MGDC", "DMSS.BYP_MGDC");
            ConfigbitnameGroup.Add("WNR", "HFK.BYP_WNR");
            ConfigbitnameGroup.Add("NS", "HFK.BYP_DMS");
            PeqConfigbitnameGroup.Add("RNR", "DMSS.BYP_RNR");
            ConfigbitnameGroup.Add("CNG", "HFK.BYP_CNG");
            ConfigbitnameGroup.Add("AGC_PARAM", "HFK.BYP_AGC");
            ConfigbitnameGroup.Add("AEC", "HFK.BYP_AEC");
            ConfigbitnameGroup.Add("HD", "HFK.BYP_HD");
            ConfigbitnameGroup.Add("NDVC", "HFK.BYP_NDVC");


            mapConfigGroupBitMask.Add(moduleSN, ConfigbitnameGroup);
            mapConfigGroupBitMask.Add(peqmoduleSN, PeqConfigbitnameGroup);

            // Link tables map a leading bit to the bits that follow it; for example HFK.BYP_DMS is
            // linked to HFK.BYP_HARM and HFK.BYP_NFLOOR.
            Dictionary<string, List<string>> lstbitEventsOfModes = new Dictionary<string, List<string>>();
            lstbitEventsOfModes.Add("HFK.BYP_DMS", new List<string> { "HFK.BYP_HARM", "HFK.BYP_NFLOOR" });
            lstbitEventsOfModes.Add("HFK.BYP_AEC", new List<string> { "HFK.BYP_RER" });

            Dictionary<string, List<string>> lstEventsOfModes = new Dictionary<string, List<string>>();
            lstEventsOfModes.Add("DMSS.BYP_MGDC", new List<string> { "DMSS.BYP_MGDCPERSIST" });

            mapLinkBitnamelstBitNames.Add(moduleSN, lstbitEventsOfModes);
            mapLinkBitnamelstBitNames.Add(peqmoduleSN, lstEventsOfModes);

            // A cross-module link under the combined key "HFK_DMSS", tying HFK.BYP_DMS to two DMSS
            // bits. It goes into the link map, so mapAdminConfigBitField is returned empty.
            Dictionary<string, List<string>> krymrAdminfieldGroup = new Dictionary<string, List<string>>(); ;

            krymrAdminfieldGroup.Add("HFK.BYP_DMS", new List<string>()
            { "DMSS.BYP_SPP", "DMSS.BYP_VAD_S" });

            mapLinkBitnamelstBitNames.Add("HFK_DMSS", krymrAdminfieldGroup);
        }

        #region "Event Functions"

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void MouseLeftBtnUp_SrcSnkTexts(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The cast relies on this handler being hooked only onto the four terminal TextBlocks.
            TextBlock txt = (TextBlock)sender;

            if (eventSourceSinkTerminalLabelClick != null && txt.Text.Contains(STR_OPERATOR_ID))
            {
                eventSourceSinkTerminalLabelClick(txt.Text);
                // Restores the arrow cursor that MouseEnter had switched to a hand once the click
                // has been handed on.
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void MouseEnter_SrcSnkTexts(object sender, System.Windows.Input.MouseEventArgs e)
        {
            TextBlock txt = (TextBlock)sender;
            if (txt.Text.Contains(STR_OPERATOR_ID))
            {
                // The hand cursor appears only over linkable labels, matching the underline
                // styling.
                this.Cursor = Cursors.Hand;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void MouseLeave_SrcSnkTexts(object sender, System.Windows.Input.MouseEventArgs e)
        {
            TextBlock txt = (TextBlock)sender;
            if (txt.Text.Contains(STR_OPERATOR_ID))
            {
                // Undoes the hand cursor from MouseEnter; plain labels never changed it.
                this.Cursor = Cursors.Arrow;
            }
        }

        public void Dispose()
        {
            // Dispose the sub class events in the dispose function only in Calibaration Mode
            if (m_txtSrcSnkMouseSubribeEvent && _calMode != CALIBRATION_MODE.CM_OFFLINE)
            {
                // The same three handlers as the constructor, removed so the labels no longer hold
                // references to this control.
                foreach (TextBlock tb in m_txtBlockArrayCtrls)
                {
                    tb.MouseLeftButtonUp -= MouseLeftBtnUp_SrcSnkTexts;
                    tb.MouseEnter -= MouseEnter_SrcSnkTexts;
                    tb.MouseLeave -= MouseLeave_SrcSnkTexts;
                }
            }
        }
        #endregion

        #endregion
    }
}
