/*
 * A WPF calibration view for a send topology with two sink terminals and one source terminal. The
 * constructor shows or hides the statistic labels by calibration mode, hands nine block toggle
 * buttons and a mode-to-color table to the base class, and hooks mouse handlers on the three
 * terminal labels unless the mode is offline. UpdateTerminalInfos fills those labels and styles
 * any label containing "OP:" as a link. Clicking such a label raises
 * eventSourceSinkTerminalLabelClick with its text. GetModeConfigInfo returns fixed tables, keyed
 * by "HFK", that tie display blocks and config groups to bypass bit names, and Dispose removes the
 * label handlers under the same test used to add them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;


using obviro.mm.avt.OBPM_Controls.KymeraUserControl;
using System.Xml;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.FeaturePluginHost;

namespace obviro.mm.avt.CVCSendFeaturePlugin.CalibrationView.Views
{
    /// <summary>
    /// Interaction logic for CVCSend_1MHS_UserCtl.xaml
    /// </summary>
    partial class CVCSend_1MHS_UserCtl : BaseKymeraUserCtl
    {
        #region CONSTANTS

        /// <summary>
        /// A label whose text contains this marker is treated as an operator link: it is
        /// underlined, gets the hand cursor and raises the click event.
        /// </summary>
        private const string STR_OPERATOR_ID = "OP:";
        #endregion//CONSTANTS

        #region EVENTS

        /// <summary>
        /// Raised with the full label text when a label containing "OP:" is left-clicked; the click
        /// handler checks for null, so having no subscriber is allowed.
        /// </summary>
        public event Action<string> eventSourceSinkTerminalLabelClick;

        #endregion//EVENTS

        #region MEMBVARS

        /// <summary>
        /// Holds the two sink labels and then the source label; it is set in the constructor and
        /// walked by UpdateTerminalInfos and Dispose.
        /// </summary>
        TextBlock[] m_txtBlockArrayCtrls;
        /// <summary>
        /// Set once the constructor has passed the handler hookup; Dispose tests it together with
        /// the offline check so that removal mirrors adding.
        /// </summary>
        bool m_txtSrcSnkMouseSubribeEvent = false;

        #endregion//MEMBVARS

        #region TOPOLOGY_SPECIFIC

        /// <summary>
        /// The interface map and cap_id are accepted but not read here, and the base constructor
        /// receives null.
        /// </summary>
        internal CVCSend_1MHS_UserCtl(CALIBRATION_MODE calMode, Dictionary<UInt32, XmlNode> _interfaceIdToDefMap, UInt32 cap_id, IParamDefinition statisticPidDef) : base(null)
        {
            InitializeComponent();

            _calMode = calMode;
            _statisticPidDef = statisticPidDef;
            _statArray = new TextBlock[] { m_statPeakLi, m_statPeako, m_statNDVCNoise, m_statNDVCVol, m_statAGCLvl, m_statAGCGain, m_statAECCoup, m_statWNRFlag, m_statPeakRef, m_statFBCPwr };


            // Offline and unknown modes hide every statistic label, while CM_RTCRTM shows them
            // with empty text; any other mode leaves the visibility set in the XAML.
            if (_calMode == CALIBRATION_MODE.CM_OFFLINE || _calMode == CALIBRATION_MODE.CM_UNKNOWN)
            {
                foreach (TextBlock tb in _statArray)
                {
                    tb.Visibility = System.Windows.Visibility.Collapsed;
                }
            }

            if (_calMode == CALIBRATION_MODE.CM_RTCRTM)
            {
                foreach (TextBlock tb in _statArray)
                {
                    tb.Visibility = System.Windows.Visibility.Visible;
                    tb.Text = "";
                }
            }


            m_bDisplayOverrideCtrl = false;

            // UpdateTerminalInfos compares list lengths against these counts before it writes any
            // label.
            m_iNumSinkTerminal = 2;
            m_iNumSourceTerminal = 1;

            {
                ToggleButton[] blockBtnArray = 
                {
                        m_tglBtnMC, m_tglBtnWNR, m_tglBtnNS,
                        m_tglBtnFDNLP, m_tglBtnCNG, m_tglBtnPEQ,
                        m_tglBtnAEC, m_tglBtnNDVC, m_tglBtnAGC
                };
                // The button array is registered before SetModeColorInfo, which ends by asking the
                // base to refresh block backgrounds.
                base.SetBlockBtnArray(blockBtnArray);
                SetModeColorInfo();
                m_txtBlockArrayCtrls = (new TextBlock[] { m_textSink0, m_textSink1, m_textSource0 });
                // The flag is always false at this point, so only offline mode skips the hookup;
                // the flag is then set true in every mode, and Dispose repeats the offline test to
                // stay consistent.
                if (!m_txtSrcSnkMouseSubribeEvent && _calMode != CALIBRATION_MODE.CM_OFFLINE)
                {
                    foreach (TextBlock tb in m_txtBlockArrayCtrls)
                    {
                        tb.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(MouseLeftBtnUp_SrcSnkTexts);
                        tb.MouseEnter += new System.Windows.Input.MouseEventHandler(MouseEnter_SrcSnkTexts);
                        tb.MouseLeave += new System.Windows.Input.MouseEventHandler(MouseLeave_SrcSnkTexts);
                    }
                }
                m_txtSrcSnkMouseSubribeEvent = true;
            }
        }

        /// <summary>
        /// "Config" is returned whatever versions the map holds.
        /// </summary>
        public override List<string> GetAlwaysSelectedBlocks(Dictionary<UInt32, UInt32?> interfaceIdToVersionMap)
        {
            return new List<string> { "Config" };
        }

        /// <summary>
        /// Flips every button to the select-all box's new state. For example, when the box becomes
        /// checked, isCheckedFlag is false, so each unchecked button is set to checked; buttons
        /// whose IsChecked is null match neither flag and are left as they are.
        /// </summary>
        private void m_selectAllCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            bool isCheckedFlag;
            bool unCheckedFlag;
            if (m_selectAllCheckBox.IsChecked == true)
            {
                isCheckedFlag = false;
                unCheckedFlag = true;
            }
            else
            {
                isCheckedFlag = true;
                unCheckedFlag = false;
            }

            // The wait cursor covers the loop and the base update, and the arrow is restored at
            // the end.
            this.Cursor = System.Windows.Input.Cursors.Wait;
            ToggleButton[] blockBtnArray = base.GetBlockBtnArray();
            foreach (ToggleButton item in blockBtnArray)
            {
                if (item.IsChecked == isCheckedFlag)
                {
                    item.IsChecked = unCheckedFlag;
                }
            }

            // Checking the box passes the whole array to the base selection update; unchecking it
            // only repaints the backgrounds.
            if (m_selectAllCheckBox.IsChecked == true)
                base.UpdateBtnBlocksForSelection(blockBtnArray);
            else
                base.UpdateBtnBlockBackGround();

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        public void DisableEQCtrl()
        {
            // Only unchecks the PEQ toggle; no other state is touched.
            m_tglBtnPEQ.IsChecked = false;
        }

        //This method will update the user control UI with the input and output terminal connection status.
        public void UpdateTerminalInfos(List<string> lstInputTerminal, List<string> lstOutputTerminal)
        {
            // Lists of any other length leave the labels unchanged; for example, a single input
            // entry keeps both sink labels as they were. A null list would throw here.
            if (lstInputTerminal.Count() == m_iNumSinkTerminal)
            {
                m_textSink0.Text = lstInputTerminal[0];
                m_textSink1.Text = lstInputTerminal[1];
            }
            if (lstOutputTerminal.Count() == m_iNumSourceTerminal)
            {
                m_textSource0.Text = lstOutputTerminal[0];
            }
            // Labels without the marker keep whatever styling they already have.
            foreach (TextBlock tb in m_txtBlockArrayCtrls)
            {
                if (tb.Text.Contains(STR_OPERATOR_ID))
                {
                    tb.TextDecorations = TextDecorations.Underline;
                    tb.Foreground = new SolidColorBrush(Colors.DarkBlue);
                    tb.ToolTip = "Click to display the Operator view.";
                }
            }
        }

        #endregion//TOPOLOGY_SPECIFIC

        #region KYMERA_VISUALIZATION

        #region UTILITIES
        /// <summary>
        /// Maps mode numbers 0 to 7 to colors, with 5 and 6 both full and 2 and 7 both low volume,
        /// then starts at mode 0 and repaints.
        /// </summary>
        private void SetModeColorInfo()
        {
            Dictionary<int, EMODECOLOR> modeColorsdict = new Dictionary<int, EMODECOLOR>();
            modeColorsdict.Add(0, EMODECOLOR.MODE_STANDBY_COLOR);
            modeColorsdict.Add(1, EMODECOLOR.MODE_MUTE_COLOR);
            modeColorsdict.Add(2, EMODECOLOR.MODE_LOWVOLUME_COLOR);
            modeColorsdict.Add(3, EMODECOLOR.MODE_STATIC_COLOR);
            modeColorsdict.Add(4, EMODECOLOR.MODE_MONITOR_COLOR);
            modeColorsdict.Add(5, EMODECOLOR.MODE_FULL_COLOR);
            modeColorsdict.Add(6, EMODECOLOR.MODE_FULL_COLOR);
            modeColorsdict.Add(7, EMODECOLOR.MODE_LOWVOLUME_COLOR);
            base.SetModeColorValues(modeColorsdict);
            base.SetCurModeValue(0);
            base.UpdateBtnBlockBackGround();
        }
        #endregion //UTILITIES

        /// <summary>
        /// Adjusts the base colors for single modes. Mode 3 greys every button whose content
        /// mentions Comfort Noise or Acoustic Echo Cancellation, mode 4 paints the first Automatic
        /// Gain Control button blue and stops, and other modes change nothing. A button with null
        /// content would throw on ToString.
        /// </summary>
        public void UpdateIndividualBlock(int curmode)
        {
            ToggleButton[] ctbarray;
            string strcontent;

            ctbarray = base.GetBlockBtnArray();
            strcontent = "";

            if (curmode == 3)
            {
                foreach (ToggleButton ctrl in ctbarray)
                {
                    strcontent = ctrl.Content.ToString();
                    if (strcontent.Contains("Comfort Noise") || strcontent.Contains("Acoustic Echo Cancellation"))
                    {
                        ctrl.Background = new SolidColorBrush(Colors.LightGray);
                        ctrl.Foreground = new SolidColorBrush(Colors.Black);
                    }
                }
            }
            else if (curmode == 4)
            {
                foreach (ToggleButton ctrl in ctbarray)
                {
                    strcontent = ctrl.Content.ToString();
                    if (strcontent.Contains("Automatic Gain Control"))
                    {
                        ctrl.Background = new SolidColorBrush(Colors.Blue);
                        ctrl.Foreground = new SolidColorBrush(Colors.White);
                        break;
                    }
                }
            }
            return;
        }

        #endregion //KYMERA_VISUALIZATION

        #region CONFIG_GROUP

        /// <summary>
        /// Each of the four output maps is rebuilt on every call and holds the single key "HFK".
        /// </summary>
        public void GetModeConfigInfo(
            out Dictionary<string, Dictionary<string, List<string>>> mapDisplayblocklistBitNames,
            out Dictionary<string, Dictionary<string, string>> mapConfigGroupBitMask,
            out Dictionary<string, List<string>> mapAdminConfigBitField,
            out Dictionary<string, Dictionary<string, List<string>>> mapLinkBitnamelstBitNames)
        {
            string strconfigID = "HFK"; //We have only one param for the block

            mapDisplayblocklistBitNames = new Dictionary<string, Dictionary<string, List<string>>>();
            mapConfigGroupBitMask = new Dictionary<string, Dictionary<string, string>>();
            mapAdminConfigBitField = new Dictionary<string, List<string>>();
            mapLinkBitnamelstBitNames = new Dictionary<string, Dictionary<string, List<string>>>();

            Dictionary<string, List<string>> displayblocklistBitnames = new Dictionary<string, List<string>>();
            // Maps each display block to the bypass bits it covers; NS, for example, covers five
            // bits, including the WNR bit, which also has its own config group below.
            displayblocklistBitnames.Add("NS", new List<string>() { "HFK.BYP_HPF", "HFK.BYP_DMS", "HFK.BYP_HARM", "HFK.BYP_WNR", "HFK.BYP_NFLOOR" });
            displayblocklistBitnames.Add("CNG", new List<string>() { "HFK.BYP_CNG" });
            displayblocklistBitnames.Add("AGC", new List<string>() { "HFK.BYP_AGC" });
            displayblocklistBitnames.Add("AEC", new List<string>() { "HFK.BYP_AEC", "HFK.BYP_RER", "HFK.BYP_HD" });
            displayblocklistBitnames.Add("NDVC", new List<string>() { "HFK.BYP_NDVC" });
            mapDisplayblocklistBitNames.Add(strconfigID, displayblocklistBitnames);

            Dictionary<string, string> configgroupBitmask = new Dictionary<string, string>();
            // Maps each config group to one controlling bypass bit.
            configgroupBitmask.Add("NS", "HFK.BYP_DMS");
            configgroupBitmask.Add("WNR", "HFK.BYP_WNR");
            configgroupBitmask.Add("CNG", "HFK.BYP_CNG");
            configgroupBitmask.Add("AGC_PARAM", "HFK.BYP_AGC");
            configgroupBitmask.Add("AEC", "HFK.BYP_AEC");
            configgroupBitmask.Add("HD", "HFK.BYP_HD");
            configgroupBitmask.Add("NDVC", "HFK.BYP_NDVC");
            mapConfigGroupBitMask.Add(strconfigID, configgroupBitmask);

            List<string> adminconfigBitfield = new List<string>();
            // The noise floor bypass bit is the only entry in the admin list.
            adminconfigBitfield.Add("HFK.BYP_NFLOOR");
            mapAdminConfigBitField.Add(strconfigID, adminconfigBitfield);


            Dictionary<string, List<string>> DictBitnameArrBits = new Dictionary<string, List<string>>();
            // Maps a bit to the bits linked with it, so the DMS bit carries HARM and NFLOOR, and
            // the AEC bit carries RER.
            DictBitnameArrBits.Add("HFK.BYP_DMS", new List<string>() { "HFK.BYP_HARM", "HFK.BYP_NFLOOR" });
            DictBitnameArrBits.Add("HFK.BYP_AEC", new List<string>() { "HFK.BYP_RER" });
            mapLinkBitnamelstBitNames.Add(strconfigID, DictBitnameArrBits);
        }
        #endregion //CONFIG_GROUP

        #region SOURCE_SINK_TERMINAL_TEXTBLOCK_MOUSE_CLICK
        /// <summary>
        /// The cast relies on this handler being attached only to the three terminal labels. After
        /// the event is raised, the cursor is reset to an arrow.
        /// </summary>
        private void MouseLeftBtnUp_SrcSnkTexts(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            TextBlock targetTextBlk = (TextBlock)sender;
            if (eventSourceSinkTerminalLabelClick != null && targetTextBlk.Text.Contains(STR_OPERATOR_ID))
            {
                eventSourceSinkTerminalLabelClick(targetTextBlk.Text);
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }
        private void MouseEnter_SrcSnkTexts(object sender, System.Windows.Input.MouseEventArgs e)
        {
            TextBlock targetTextBlk = (TextBlock)sender;
            // The hand cursor appears only over labels that carry the marker, and the leave
            // handler below undoes it under the same test.
            if (targetTextBlk.Text.Contains(STR_OPERATOR_ID))
                this.Cursor = System.Windows.Input.Cursors.Hand;
        }
        private void MouseLeave_SrcSnkTexts(object sender, System.Windows.Input.MouseEventArgs e)
        {
            TextBlock targetTextBlk = (TextBlock)sender;
            if (targetTextBlk.Text.Contains(STR_OPERATOR_ID))
                this.Cursor = System.Windows.Input.Cursors.Arrow;
        }
        #endregion  //SOURCE_SINK_TERMINAL_TEXTBLOCK_MOUSE_CLICK

        #region DISPOSE
        /// <summary>
        /// Removing handlers through new delegate instances still works, because delegates compare
        /// equal when they have the same target and method.
        /// </summary>
        public void Dispose()
        {
            if (m_txtSrcSnkMouseSubribeEvent && _calMode != CALIBRATION_MODE.CM_OFFLINE)
            {
                foreach (TextBlock tb in m_txtBlockArrayCtrls)
                {
                    tb.MouseLeftButtonUp -= new System.Windows.Input.MouseButtonEventHandler(MouseLeftBtnUp_SrcSnkTexts);
                    tb.MouseEnter -= new System.Windows.Input.MouseEventHandler(MouseEnter_SrcSnkTexts);
                    tb.MouseLeave -= new System.Windows.Input.MouseEventHandler(MouseLeave_SrcSnkTexts);
                }
            }
        }
        #endregion //DISPOSE
    }
}
