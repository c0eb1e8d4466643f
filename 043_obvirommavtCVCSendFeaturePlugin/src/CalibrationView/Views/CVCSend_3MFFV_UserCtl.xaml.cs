/*
 * Code-behind for a WPF calibration view that draws sink and source terminal labels, a row of
 * processing-block toggle buttons and a set of statistic readouts, and adjusts them by calibration
 * mode. The constructor sets which readouts and source elements are visible, registers the block
 * buttons and mode colours with the base control, and attaches mouse handlers to the terminal
 * labels. The host then fills the labels through UpdateTerminalInfos. Labels whose text contains
 * the operator id look like links and raise eventSourceSinkTerminalLabelClick when clicked.
 * GetModeConfigInfo returns fixed maps of block names to bit names, and Dispose detaches the label
 * handlers under the same mode test the constructor used.
 */
#region using references
using obviro.mm.avt.OBPM_Controls.KymeraUserControl;
using System;
using System.Collections.Generic;

using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Markup;

using obviro.mm.avt.HelpWindowUtilsNS.WPFUtility;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System.Xml;
using obviro.mm.avt.OBPM_Controls;
#endregion

namespace obviro.mm.avt.CVCSendFeaturePlugin.CalibrationView.Views
{
    /// <summary>
    /// CVCSend topo control user control
    /// </summary>
    internal partial class CVCSend_3MFFV_UserCtl : BaseKymeraUserCtl
    {       
        #region Private Data Member
        //Operator id identifier to display operator view
        private const string STR_OPERATOR_ID = "OP:";
        /// <summary>
        /// Backing delegate for eventSourceSinkTerminalLabelClick; it stays null while no handler
        /// is attached, which the click handler checks before invoking it.
        /// </summary>
        private System.Action<string> m_SourceSinkTerminalLabelClick;

        /// <summary>
        /// text block array for source and sink terminals
        /// </summary>
        private TextBlock[] m_txtBlockArrayCtrls;

        /// <summary>
        /// flag to indicate event is subscribed or not  
        /// </summary>
        private bool m_txtSrcSnkMouseSubribeEvent;
        #endregion
        #region CTor

        /// <summary>
        /// default c't'or
        /// </summary>
        internal CVCSend_3MFFV_UserCtl(CALIBRATION_MODE calMode, Dictionary<uint, XmlNode> _interfaceIdToDefMap, uint cap_id, IParamDefinition statisticPidDef)
            : base(null)
        {
            this.InitializeComponent();
            _calMode = calMode;
            _statisticPidDef = statisticPidDef;

            // The eight statistic readouts are collected so the mode checks below can show or hide
            // them together.
            _statArray = new TextBlock[] { this.m_statPeakLi, this.m_statPeakRi, this.m_statPeako, this.m_statNDVCNoise, this.m_statNDVCVol, this.m_statAECCoup, this.m_statPeak3i, this.m_statPeakRef };

            // Offline and unknown modes hide every readout, RTCRTM shows them all, and any other
            // mode keeps the visibility set in XAML.
            if ((_calMode == CALIBRATION_MODE.CM_OFFLINE) || (_calMode == CALIBRATION_MODE.CM_UNKNOWN))
            {
                foreach (TextBlock txtBlock in this._statArray)
                    txtBlock.Visibility = Visibility.Hidden;
            }

            // Real-time mode shows every readout with its text cleared, so each one starts empty.
            if (_calMode == CALIBRATION_MODE.CM_RTCRTM)
            {
                foreach (TextBlock txtBlock in this._statArray)
                {
                    txtBlock.Visibility = Visibility.Visible;
                    txtBlock.Text = "";
                }
            }


            // The sink count limits how many input names UpdateTerminalInfos accepts; the source
            // count is not read by the code shown here.
            m_iNumSinkTerminal = 4;
            m_iNumSourceTerminal = 5;

            // In RTCRTM and unknown modes the source 0 label, ellipse, line and connector are
            // hidden. Each of sources 1 to 3 then takes its top margin from the matching sink
            // element, so source row n lines up with sink row n. Left, right and bottom margins
            // are kept. For example, if m_LineSnk1 has a top margin of 60, m_LineSrc1 also gets a
            // top margin of 60.
            if (_calMode == CALIBRATION_MODE.CM_RTCRTM || (_calMode == CALIBRATION_MODE.CM_UNKNOWN))
            {

                this.m_textSrc0.Visibility = Visibility.Hidden;
                this.m_EllipseSrc0.Visibility = Visibility.Hidden;
                this.m_LineSrc0.Visibility = Visibility.Hidden;
                this.m_connLine0.Visibility = Visibility.Hidden;
                this.m_LineSrc1.Margin = new Thickness(this.m_LineSrc1.Margin.Left, this.m_LineSnk1.Margin.Top, this.m_LineSrc1.Margin.Right, this.m_LineSrc1.Margin.Bottom);
                this.m_LineSrc2.Margin = new Thickness(this.m_LineSrc2.Margin.Left, this.m_LineSnk2.Margin.Top, this.m_LineSrc2.Margin.Right, this.m_LineSrc2.Margin.Bottom);
                this.m_LineSrc3.Margin = new Thickness(this.m_LineSrc3.Margin.Left, this.m_LineSnk3.Margin.Top, this.m_LineSrc3.Margin.Right, this.m_LineSrc3.Margin.Bottom);
                this.m_EllipseSrc1.Margin = new Thickness(this.m_EllipseSrc1.Margin.Left, this.m_EllipseSnk1.Margin.Top, this.m_EllipseSrc1.Margin.Right, this.m_EllipseSrc1.Margin.Bottom);
                this.m_EllipseSrc2.Margin = new Thickness(this.m_EllipseSrc2.Margin.Left, this.m_EllipseSnk2.Margin.Top, this.m_EllipseSrc2.Margin.Right, this.m_EllipseSrc2.Margin.Bottom);
                this.m_EllipseSrc3.Margin = new Thickness(this.m_EllipseSrc3.Margin.Left, this.m_EllipseSnk3.Margin.Top, this.m_EllipseSrc3.Margin.Right, this.m_EllipseSrc3.Margin.Bottom);
                this.m_textSrc1.Margin = new Thickness(this.m_textSrc1.Margin.Left, this.m_textSnk1.Margin.Top, this.m_textSrc1.Margin.Right, this.m_textSrc1.Margin.Bottom);
                this.m_textSrc2.Margin = new Thickness(this.m_textSrc2.Margin.Left, this.m_textSnk2.Margin.Top, this.m_textSrc2.Margin.Right, this.m_textSrc2.Margin.Bottom);
                this.m_textSrc3.Margin = new Thickness(this.m_textSrc3.Margin.Left, this.m_textSnk3.Margin.Top, this.m_textSrc3.Margin.Right, this.m_textSrc3.Margin.Bottom);
                this.m_connLine1.Margin = new Thickness(this.m_connLine1.Margin.Left, this.m_LineSnk1.Margin.Top, this.m_connLine1.Margin.Right, this.m_connLine1.Margin.Bottom);
                this.m_connLine2.Margin = new Thickness(this.m_connLine2.Margin.Left, this.m_LineSnk2.Margin.Top, this.m_connLine2.Margin.Right, this.m_connLine2.Margin.Bottom);
                this.m_connLine3.Margin = new Thickness(this.m_connLine3.Margin.Left, this.m_LineSnk3.Margin.Top, this.m_connLine3.Margin.Right, this.m_connLine3.Margin.Bottom);

            }
            m_bDisplayOverrideCtrl = false;
            {
                // The order of this array is the order GetBlockBtnArray returns. SetModeColorInfo
                // ends by calling UpdateBtnBlockBackGround, so the buttons are registered before
                // it runs.
                ToggleButton[] arrayBtnBlocks = { this.m_tglBtnMC, this.m_tglBtnNS, this.m_tglBtnAEC, this.m_tglBtnNDVC };
                SetBlockBtnArray(arrayBtnBlocks);
                // set mode color information for all
                SetModeColorInfo();
                // array of text block controls for source and sink terminals
                m_txtBlockArrayCtrls = new TextBlock[] { m_textSnk0, m_textSnk1, m_textSnk2, m_textSnk3, m_textSrc1, m_textSrc2, m_textSrc3, m_textSrc4 };
                // For a new instance the flag is still false here, so only the mode decides.
                // Offline mode attaches nothing, and Dispose repeats the same mode test.
                // m_textSrc0 is not in the label array, so it never gets these handlers.
                if (m_txtSrcSnkMouseSubribeEvent == false)
                {
                    if (_calMode != CALIBRATION_MODE.CM_OFFLINE)
                    {
                        foreach (TextBlock ctrls in m_txtBlockArrayCtrls)
                        {
                            ctrls.MouseLeftButtonUp += MouseLeftBtnUp_SrcSnkTexts;
                            ctrls.MouseEnter += MouseEnter_SrcSnkTexts;
                            ctrls.MouseLeave += MouseLeave_SrcSnkTexts;
                        }
                    }
                }
                // The flag is set even in offline mode; Dispose pairs it with the mode check, so
                // nothing is detached there.
                m_txtSrcSnkMouseSubribeEvent = true;
            }
        }
        #endregion

        #region Method

        /// <summary>
        /// Ignores the version map and always returns a new list holding only "Config".
        /// </summary>
        public override List<string> GetAlwaysSelectedBlocks(Dictionary<uint, uint?> interfaceIdToVersionMap)
        {
            return new List<string>() { "Config" };
        }

        /// <summary>
        /// check box selection from header area
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_selectAllCheckBox_Checked(object sender, RoutedEventArgs e)
        {          
            // A checked select-all box turns every block button on. An unchecked or indeterminate
            // box turns them all off. Only buttons in the opposite state are flipped, so a button
            // whose IsChecked is null equals neither value and is left as it is.
            bool deactivate, activate;
            if (m_selectAllCheckBox.IsChecked == true)
            {
                deactivate = false;
                activate = true;
            }
            else
            {
                deactivate = true;
                activate = false;
            }

            // The wait cursor covers the loop and the repaint and is set back to Arrow at the end.
            this.Cursor = Cursors.Wait;
            ToggleButton[] arrayAllBlocks;
            arrayAllBlocks = GetBlockBtnArray();
            foreach (ToggleButton stackpanel in arrayAllBlocks)
            {
                if (stackpanel.IsChecked == deactivate)
                    stackpanel.IsChecked = activate;
            }            
            // When checked, the full button array goes to UpdateBtnBlocksForSelection; otherwise
            // only the general background update runs.
            if (m_selectAllCheckBox.IsChecked == true)
            {
                UpdateBtnBlocksForSelection(arrayAllBlocks);
            }
            else
            {
                UpdateBtnBlockBackGround();
            }

            this.Cursor = Cursors.Arrow;                       
        }        
        
        /// <summary>
        /// Set the color for individual modes
        /// </summary>
        private void SetModeColorInfo()
        {
            // Mode numbers 0 to 7 map to display colours, and modes 0 and 3 share the standby
            // colour. The map is handed to the base first, then the current mode is set to 0, then
            // the buttons are repainted.
            Dictionary<int, EMODECOLOR> modeColorMap = new Dictionary<int, EMODECOLOR>();
            modeColorMap.Add(0, EMODECOLOR.MODE_STANDBY_COLOR);
            modeColorMap.Add(1, EMODECOLOR.MODE_OFFLINE_COLOR);
            modeColorMap.Add(2, EMODECOLOR.MODE_MUTE_COLOR);
            modeColorMap.Add(3, EMODECOLOR.MODE_STANDBY_COLOR);
            modeColorMap.Add(4, EMODECOLOR.MODE_FULL_COLOR);
            modeColorMap.Add(5, EMODECOLOR.MODE_MONITOR_COLOR);
            modeColorMap.Add(6, EMODECOLOR.MODE_LOWVOLUME_COLOR);
            modeColorMap.Add(7, EMODECOLOR.MODE_PASSTHRU_COLOR);

            base.SetModeColorValues(modeColorMap);
            base.SetCurModeValue(0);
            UpdateBtnBlockBackGround();
        }
        /// <summary>
        /// Method to update the terminals names on canvas
        /// </summary>
        /// <param name="lstInputTerminal"></param>
        /// <param name="lstOutputTerminal"></param>
        public void UpdateTerminalInfos(List<string> lstInputTerminal, List<string> lstOutputTerminal)
        {
            // Input names fill labels 0 to 3 in order, but only when the list has at most
            // m_iNumSinkTerminal (4) entries. A longer list is skipped as a whole. Labels not
            // written keep their earlier text, so ["OP:A", "Mic"] writes labels 0 and 1 and leaves
            // labels 2 and 3 unchanged.
            int index = 0;
            if (lstInputTerminal.Count <= m_iNumSinkTerminal)
            {
                foreach (string terminalValue in lstInputTerminal)
                {
                    m_txtBlockArrayCtrls[index].Text = terminalValue;
                    index++;
                }
            }
            // Output labels start at index 4 because the first four entries of
            // m_txtBlockArrayCtrls are the sink labels.
            index = 4;

            // The guard tests the output list count against the source labels left in
            // m_txtBlockArrayCtrls, so a longer output list is skipped entirely.
            if (lstOutputTerminal.Count <= m_txtBlockArrayCtrls.Length - index)
            {
                // For example, outputs ["Spk1", "Spk2"] go to indices 4 and 5, which are
                // m_textSrc1 and m_textSrc2.
                foreach (string terminalValue in lstOutputTerminal)
                {
                    m_txtBlockArrayCtrls[index].Text = terminalValue;
                    index++;
                }
            }

            // Every label whose text contains the operator id gets link styling, including labels
            // not written in this call. Styling is only ever added, so a label that once held an
            // operator name keeps the underline, colour and tooltip after its text changes.
            foreach (TextBlock textCtrl in m_txtBlockArrayCtrls)
            {
                // if the terminal is operator then display it with formatting style
                if (textCtrl.Text.Contains(STR_OPERATOR_ID))
                {
                    textCtrl.TextDecorations = TextDecorations.Underline;
                    textCtrl.Foreground = new SolidColorBrush(Colors.DarkBlue);
                    textCtrl.ToolTip = "Click to display the Operator view.";
                }
            }
        }

        /// <summary>
        /// Method to update mode dependant block
        /// </summary>
        public void UpdateIndividualBlock(int curmode)
        {
            // Only mode 3 has an effect. In that mode, buttons whose text contains the
            // echo-cancellation phrase are painted grey with black text, and all other buttons and
            // modes are left untouched. Each button's Content must be a TextBlock, or the cast
            // throws InvalidCastException.
            ToggleButton[] arrayAllBlocks;
            arrayAllBlocks = GetBlockBtnArray();
            if (curmode == 3)
            {
                foreach (ToggleButton tbc in arrayAllBlocks)
                {
                    TextBlock txtBlockBtn = (TextBlock)tbc.Content;

                    if (txtBlockBtn.Text.Contains("Acoustic Echo Cancellation"))
                    {
                        tbc.Background = new SolidColorBrush(Colors.LightGray);
                        tbc.Foreground = new SolidColorBrush(Colors.Black);
                    }
                }
            }
        }

        /// <summary>
        /// method to return mode and associated block bit names
        /// </summary>
        /// <param name="mapDisplayblocklistBitNames"></param>
        /// <param name="mapConfigGroupBitMask"></param>
        /// <param name="mapAdminConfigBitField"></param>
        /// <param name="mapLinkBitnamelstBitNames"></param>
        public void GetModeConfigInfo(out Dictionary<string, Dictionary<string, List<string>>> mapDisplayblocklistBitNames, out Dictionary<string, Dictionary<string, string>> mapConfigGroupBitMask, out Dictionary<string, List<string>> mapAdminConfigBitField, out Dictionary<string, Dictionary<string, List<string>>> mapLinkBitnamelstBitNames)
        {
            // Every call builds new dictionaries keyed by the two mode keys, which are also the
            // prefixes of the bit names they hold, so callers may change the results freely.
            string modekey = "HFK";
            string modekey1 = "DMSS";
            mapDisplayblocklistBitNames = new Dictionary<string, Dictionary<string, List<string>>>();
            mapConfigGroupBitMask = new Dictionary<string, Dictionary<string, string>>();
            // The admin config map is returned empty.
            mapAdminConfigBitField = new Dictionary<string, List<string>>();
            mapLinkBitnamelstBitNames = new Dictionary<string, Dictionary<string, List<string>>>();

            // Display map: for each mode key, a block name maps to the list of bit names shown for
            // that block.
            Dictionary<string, List<string>> mapOprName_bitNamelist = new Dictionary<string, List<string>>();

            Dictionary<string, List<string>> mapOprName_bitNamelist1 = new Dictionary<string, List<string>>();
            mapOprName_bitNamelist1.Add("MIC", new List<string>() { "DMSS.BYP_MGDC", "DMSS.BYP_MGDCPERSIST" });



            mapOprName_bitNamelist.Add("NS", new List<string>() { "HFK.BYP_HPF", "HFK.BYP_DMS", "HFK.BYP_HARM", "HFK.BYP_WNR", "HFK.BYP_NFLOOR" });
            mapOprName_bitNamelist.Add("AEC", new List<string>() { "HFK.BYP_AEC", "HFK.BYP_RER", "HFK.BYP_HD" });
            mapOprName_bitNamelist.Add("NDVC", new List<string> { "HFK.BYP_NDVC" });

            mapDisplayblocklistBitNames.Add(modekey, mapOprName_bitNamelist);
            mapDisplayblocklistBitNames.Add(modekey1, mapOprName_bitNamelist1);
            // map 'opr name' -> bit mask

            // Dictionary of dictionary
            Dictionary<string, string> mapOprName_BitMask = new Dictionary<string, string>();
            // Group map: for each mode key, a group name maps to a single bit name.
            Dictionary<string, string> mapOprName_BitMask1 = new Dictionary<string, string>();
            mapOprName_BitMask1.Add("MGDC", "DMSS.BYP_MGDC");
            mapOprName_BitMask1.Add("RNR", "DMSS.BYP_RNR");

            mapOprName_BitMask.Add("NS", "HFK.BYP_DMS");
            mapOprName_BitMask.Add("WNR", "HFK.BYP_WNR");
            mapOprName_BitMask.Add("AEC", "HFK.BYP_AEC");
            mapOprName_BitMask.Add("HD", "HFK.BYP_HD");            
            mapOprName_BitMask.Add("NDVC", "HFK.BYP_NDVC");

            mapConfigGroupBitMask.Add(modekey, mapOprName_BitMask);
            mapConfigGroupBitMask.Add(modekey1, mapOprName_BitMask1);

            // Link map: a primary bit name maps to the bit names tied to it. For example,
            // HFK.BYP_DMS brings in HFK.BYP_HARM and HFK.BYP_NFLOOR.
            Dictionary<string, List<string>> mapPrimaryBitname_AssociateBitnameList = new Dictionary<string, List<string>>();
            mapPrimaryBitname_AssociateBitnameList.Add("HFK.BYP_DMS", new List<string>() { "HFK.BYP_HARM", "HFK.BYP_NFLOOR" });
            mapPrimaryBitname_AssociateBitnameList.Add("HFK.BYP_AEC", new List<string> { "HFK.BYP_RER" });
            mapLinkBitnamelstBitNames.Add(modekey, mapPrimaryBitname_AssociateBitnameList);

            Dictionary<string, List<string>> mapPrimaryBitname_AssociateBitnameList1 = new Dictionary<string, List<string>>();
            mapPrimaryBitname_AssociateBitnameList1.Add("DMSS.BYP_MGDC", new List<string> { "DMSS.BYP_MGDCPERSIST" });
            mapLinkBitnamelstBitNames.Add(modekey1, mapPrimaryBitname_AssociateBitnameList1);

            Dictionary<string, List<string>> mapPrimaryBitname_AssociateBitnameList2 = new Dictionary<string, List<string>>();
            // The combined key "HFK_DMSS" is present with an empty dictionary, so a lookup by that
            // key succeeds but yields no links.
            mapLinkBitnamelstBitNames.Add(modekey + "_" + modekey1, mapPrimaryBitname_AssociateBitnameList2);            
        }               

        /// <summary>
        /// mouse left button click event handler for source sink text blocks
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseLeftBtnUp_SrcSnkTexts(object sender, MouseButtonEventArgs e)
        {

            // Only labels containing the operator id raise the event, and the argument is the full
            // label text rather than the id alone. The cursor is set back to Arrow after
            // subscribers run, because the mouse-enter handler set it to Hand.
            TextBlock txtCtrl = (TextBlock)sender;
            // if the terminal name has a operator id then only navigate
            if (m_SourceSinkTerminalLabelClick != null)
            {
                if (txtCtrl.Text.Contains(STR_OPERATOR_ID))
                {
                    m_SourceSinkTerminalLabelClick(txtCtrl.Text);
                    this.Cursor = Cursors.Arrow;
                }
            }
        }

        /// <summary>
        /// mouse enter event handler for source sink text blocks
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseEnter_SrcSnkTexts(object sender, MouseEventArgs e)
        {
            // Together with the leave handler, this shows a hand cursor only over operator labels;
            // hovering other labels leaves the cursor unchanged.
            TextBlock txtCtrl = (TextBlock)sender;
            if (txtCtrl.Text.Contains(STR_OPERATOR_ID))
            {
                this.Cursor = Cursors.Hand;
            }
        }

        /// <summary>
        /// mouse leave event handler for source sink text blocks
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseLeave_SrcSnkTexts(object sender, MouseEventArgs e)
        {
            TextBlock txtCtrl = (TextBlock)sender;
            if (txtCtrl.Text.Contains(STR_OPERATOR_ID))
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Closes the topo user control
        /// Do all descructor objects here
        /// </summary>
        public void Dispose()
        {            
            // This uses the same mode condition as the constructor, so it detaches exactly the
            // handlers that were attached. The flag is not cleared here.
            if (m_txtSrcSnkMouseSubribeEvent == true && (_calMode != CALIBRATION_MODE.CM_OFFLINE)) 
            {
                foreach (TextBlock ctrls in m_txtBlockArrayCtrls)
                {
                    ctrls.MouseLeftButtonUp -= MouseLeftBtnUp_SrcSnkTexts;
                    ctrls.MouseEnter -= MouseEnter_SrcSnkTexts;
                    ctrls.MouseLeave -= MouseLeave_SrcSnkTexts;
                }
            }
        }

        #endregion

        #region Events
        /// <summary>
        /// event to notify the caller with the signal
        /// </summary>
        public event Action<string> eventSourceSinkTerminalLabelClick
        {
            // These custom accessors combine handlers into m_SourceSinkTerminalLabelClick, the
            // field the click handler invokes.
            add { m_SourceSinkTerminalLabelClick += value; }
            remove { m_SourceSinkTerminalLabelClick -= value; }
        }
        #endregion


    }

}
