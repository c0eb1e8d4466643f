/*
 * Builds and runs a calibration panel that draws up to 17 source terminals and 16 sink terminals
 * as label, line and ellipse sets, along with a group of statistic labels and three toggle
 * buttons. The constructor gathers the named XAML elements into index-aligned arrays. It sets
 * statistic visibility from the calibration mode, registers the buttons and mode colours with the
 * base class, and, except in offline mode, hooks mouse handlers on every terminal label.
 * UpdateTerminalInfos hides every terminal, then shows the listed ones in the slots given by their
 * leading numbers, and calls SetControlHeight, which shrinks grid rows and the control height and
 * finishes in DisplayReferenceLines. Labels that contain the operator marker act as links that
 * raise eventSourceSinkTerminalLabelClick, and Dispose removes the handlers the constructor added.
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
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System.Windows.Media.Effects;
using obviro.mm.avt.OBPM_Controls;
using obviro.mm.avt.Diagnostics;
using obviro.mm.avt.OBPM_Controls.KymeraUserControl;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GenericControls.Shapes;

namespace obviro.mm.avt.CVCAECRefFeaturePlugin.CalibrationView
{
    /// <summary>
    /// Interaction logic for AECRefUserControl.xaml
    /// </summary>
    internal partial class AECRefUserControl : BaseKymeraUserCtl
    {
        #region Private Variables
        /// <summary>
        /// Marker searched for in terminal text: a label containing it is underlined, gets a hand
        /// cursor on hover, and raises eventSourceSinkTerminalLabelClick when clicked.
        /// </summary>
        private const string STR_OPERATOR_ID = "OP:";
        //Text array for sinks and sources
        private TextBlock[] m_SinkTextArrayCtrls;
        //Line array for output terminals
        private Shape[] m_SinkLineCtrls;
        //Ellipse array for output terminals
        private Ellipse[] m_SinkEllipseArrayCtrls;

        //Text array for sources
        private TextBlock[] m_SourceTextArrayCtrls;
        //Line array for sources
        private LineArrow[] m_SourceLineArrowCtrls;
        //Ellipse array for ouput terminals
        private Ellipse[] m_SourceEllipseArrayCtrls;
        #endregion //Private Variables

        #region Public Event

        /// <summary>
        /// Set to true at the end of the constructor in every mode; Dispose checks it together with
        /// the mode before unhooking the label handlers.
        /// </summary>
        private bool m_txtSrcSnkMouseSubribeEvent; //to prevent while double subscribing

        /// <summary>
        /// Raised with the full text of a clicked terminal label, and only for labels that contain
        /// STR_OPERATOR_ID.
        /// </summary>
        public event Action<string> eventSourceSinkTerminalLabelClick;

        #endregion

        #region Internal Functions

        /// <summary>
        /// The base is built with null, and all per-block setup (statistics, terminals, buttons,
        /// colours) happens here from the calibration mode.
        /// </summary>
        internal AECRefUserControl(CALIBRATION_MODE calMode, IParamDefinition statisticPidDef)
            :base(null)
        {
            InitializeComponent();
            _calMode = calMode;
            // The statistic parameter definition is only stored here; the mode stored above
            // decides which statistic labels show below.
            _statisticPidDef = statisticPidDef;
            //Put all the statictis Controls in one array
            _statArray = new[] {m_micSr,m_outSr,m_inSr,m_spkrSr,m_micRate,m_spkrRate,
            m_micMeasure,m_spkrMeasure,m_micAdjust,m_spkrAdjust, m_refAdjust, m_spkrIns, 
            m_refDrop, m_stDrops, m_micRefDelay};

            //Arrange all Source and Sink controls in array 
            m_SourceTextArrayCtrls = new TextBlock[]{m_textSource0,m_textSource1,m_textSource2,m_textSource3,m_textSource4,
                m_textSource5,m_textSource6,m_textSource7,m_textSource8,m_textSource9,m_textSource10,m_textSource11,m_textSource12,
                m_textSource13,m_textSource14,m_textSource15,m_textSource16};

            // Every source array is indexed by terminal number, so index i in the text, line and
            // ellipse arrays is one terminal; UpdateTerminalInfos uses one index across all three,
            // so their orders must stay aligned.
            m_SourceEllipseArrayCtrls = new Ellipse[] {m_ellipseSource0,m_ellipseSource1,m_ellipseSource2,m_ellipseSource3,m_ellipseSource4,
                m_ellipseSource5,m_ellipseSource6,m_ellipseSource7,m_ellipseSource8,m_ellipseSource9,m_ellipseSource10,m_ellipseSource11,
                m_ellipseSource12,m_ellipseSource13,m_ellipseSource14,m_ellipseSource15,m_ellipseSource16};

            // Seventeen source slots, one more than the sinks, which matches m_iNumSourceTerminal
            // below.
            m_SourceLineArrowCtrls = new[] {m_lineSource0,m_lineSource1,m_lineSource2,m_lineSource3,m_lineSource4,m_lineSource5,m_lineSource6,
                m_lineSource7,m_lineSource8,m_lineSource9,m_lineSource10,m_lineSource11,m_lineSource12,m_lineSource13,m_lineSource14,m_lineSource15,
                m_lineSource16};

            // Sixteen sink slots, matching m_iNumSinkTerminal; the sink text, line and ellipse
            // arrays share the same index order.
            m_SinkTextArrayCtrls = new TextBlock[] {m_textSink0,m_textSink1,m_textSink2,m_textSink3,m_textSink4,m_textSink5,m_textSink6,m_textSink7,
                m_textSink8,m_textSink9,m_textSink10,m_textSink11,m_textSink12,m_textSink13,m_textSink14,m_textSink15};
            
            m_SinkLineCtrls = new Shape[] {m_lineSink0,m_lineSink1,m_lineSink2,m_lineSink3,m_lineSink4,m_lineSink5,m_lineSink6,m_lineSink7,
                m_lineSink8,m_lineSink9,m_lineSink10,m_lineSink11,m_lineSink12,m_lineSink13,m_lineSink14,m_lineSink15};

            m_SinkEllipseArrayCtrls = new Ellipse[] {m_ellipseSink0,m_ellipseSink1,m_ellipseSink2,m_ellipseSink3,m_ellipseSink4,m_ellipseSink5,
                m_ellipseSink6,m_ellipseSink7,m_ellipseSink8,m_ellipseSink9,m_ellipseSink10,m_ellipseSink11,m_ellipseSink12,m_ellipseSink13,
                m_ellipseSink14,m_ellipseSink15};

            // Offline and unknown modes hide every statistic label; modes other than these and
            // CM_RTCRTM leave the labels as the XAML sets them.
            if (_calMode == CALIBRATION_MODE.CM_OFFLINE ||
                _calMode == CALIBRATION_MODE.CM_UNKNOWN)
            {
                //disable all the stastic controls
                foreach (TextBlock label in _statArray)
                    label.Visibility = Visibility.Hidden;
            }

            // Real-time mode shows the statistic labels and clears their text so they start empty.
            if (_calMode == CALIBRATION_MODE.CM_RTCRTM)
            {
                foreach (TextBlock label in _statArray)
                {
                    label.Visibility = Visibility.Visible;
                    label.Text = "";
                }
            }
            //by default no need to display Override (Open Loop MicGain control)
            m_bDisplayOverrideCtrl = false;

            //default number of Sink and Source Terminals
            m_iNumSinkTerminal = 16;

            // each block will have 1 extra source terminal fo detecting config changes
            // here 1 extra source terminal is for AECRef BLOCK only
            // For others, m_iNumSourceTerminal should be 1
            m_iNumSourceTerminal = 17;

            //Register the Button blocks in order
            //this array is used to select (Toggle) all Toggle Buttons in other Use-cases
            ToggleButton[] sButtons = new[]{m_tglBtnmicGain, m_tglBtnsideTone,m_tglBtneq};
            // The order in this array is the order the select-all handler walks through the
            // buttons.
            SetBlockBtnArray(sButtons);

            //the dictionary key is the mode value of the Block
            //please check with Block report for proper mode value
            Dictionary<int, EMODECOLOR> setParaMode = new Dictionary<int, EMODECOLOR>{
                {0,EMODECOLOR.MODE_STATIC_COLOR}, //Bypass . use default color
                {1,EMODECOLOR.MODE_STANDBY_COLOR}
             };
            // Mode value 0 maps to the static colour and 1 to the standby colour; the current mode
            // is then set to 0, and the button background is updated only after the map and the
            // mode are in place.
            SetModeColorValues(setParaMode);

            //set current mode value
            //set Red for Bypass..this is the default
            SetCurModeValue(0);
            //update the block button color
            UpdateBtnBlockBackGround();

            // Operator-link handling is not hooked in offline mode, so labels stay inert there;
            // Dispose uses the same mode test, so only handlers that were added get removed.
            if (!m_txtSrcSnkMouseSubribeEvent && _calMode != CALIBRATION_MODE.CM_OFFLINE)
            {
                foreach (TextBlock src in m_SourceTextArrayCtrls)
                {
                    // Sources and sinks share one set of handlers, which read the sender's text to
                    // decide what to do.
                    src.MouseLeftButtonUp += new MouseButtonEventHandler(MouseLeftBtnUp_SrcSnkTexts);
                    src.MouseEnter += new System.Windows.Input.MouseEventHandler(MouseEnter_SrcSnkTexts);
                    src.MouseLeave += new System.Windows.Input.MouseEventHandler(MouseLeave_SrcSnkTexts);
                }
                foreach (TextBlock sink in m_SinkTextArrayCtrls)
                {
                    sink.MouseLeftButtonUp += new MouseButtonEventHandler(MouseLeftBtnUp_SrcSnkTexts);
                    sink.MouseEnter += new System.Windows.Input.MouseEventHandler(MouseEnter_SrcSnkTexts);
                    sink.MouseLeave += new System.Windows.Input.MouseEventHandler(MouseLeave_SrcSnkTexts);
                }
            }

            // Set whether or not handlers were attached; Dispose also checks the mode so it does
            // not unhook in offline mode.
            m_txtSrcSnkMouseSubribeEvent = true;
        }
        #endregion //Internal Functions

        #region Methods required by base class

        /// <summary>
        /// Ignores the version map and always returns the single block name "Config".
        /// </summary>
        public override List<string> GetAlwaysSelectedBlocks(Dictionary<uint, uint?> interfaceIdToVersionMap)
        {
            return (new List<string> { "Config" });
        }
        #endregion

        #region Event Response

        /// <summary>
        /// Acts as a toggle: when the box becomes checked, every unchecked button is checked; when
        /// it is cleared, every checked button is cleared. Buttons already in the target state are
        /// left alone.
        /// </summary>
        private void m_selectAllCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            //Toggle Action
            //Any control Check is made as Uncheck
            bool bCheckFlag, bUnCheckFlag;
            // IsChecked is nullable, so an indeterminate state falls into the else branch and is
            // handled like unchecked.
            if (m_selectAllCheckBox.IsChecked == true)
            {
                bCheckFlag = false;
                bUnCheckFlag = true;
            }
            else
            {
                bCheckFlag = true;
                bUnCheckFlag = false;
            }
            //Set cursor as busy.
            Cursor = Cursors.Wait;
            // The array registered in the constructor, so the three block buttons are visited in
            // that order.
            ToggleButton[] sButtons = GetBlockBtnArray();

            //Change all checked buttons
            foreach (ToggleButton btn in sButtons)
            {
                if (btn.IsChecked == bCheckFlag)
                {
                    btn.IsChecked = bUnCheckFlag;
                }
            }

            //Update block to new selection
            if (m_selectAllCheckBox.IsChecked == true)
            {
                // Checking all buttons runs the selection update; clearing them only redraws the
                // backgrounds.
                UpdateBtnBlocksForSelection(sButtons);
            }
            else
            {
                UpdateBtnBlockBackGround();
            }

            //Reset cursor
            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Only clears the EQ toggle; it does not disable or hide the button.
        /// </summary>
        public void DisableEQCtrl()
        {
            m_tglBtneq.IsChecked = false;
        }

        #endregion

        #region Extended Methods

        /// <summary>
        /// Every slot is hidden first, so terminals from a previous call disappear unless they are
        /// listed again. Each list must hold non-empty strings, and a list longer than its slot
        /// count (17 outputs or 16 inputs) shows nothing on that side.
        /// </summary>
        public void UpdateTerminalInfos(List<string> lstInputTerminal, List<string> lstOutputTerminal)
        {
            //To hide all the source and sink line and text controls
            m_LineVertical2.Visibility = System.Windows.Visibility.Hidden;
            // The two vertical connector lines stay hidden after this call; nothing here makes
            // them visible again.
            m_LineVertical1.Visibility = System.Windows.Visibility.Hidden;

            foreach (TextBlock source in m_SourceTextArrayCtrls)
            {
                source.Visibility = System.Windows.Visibility.Hidden;
            }
            foreach (Ellipse source in m_SourceEllipseArrayCtrls)
            {
                source.Visibility = System.Windows.Visibility.Hidden;
            }
            foreach (TextBlock sink in m_SinkTextArrayCtrls)
            {
                sink.Visibility = System.Windows.Visibility.Hidden;
            }
            foreach (LineArrow line in m_SourceLineArrowCtrls)
            {
                line.Visibility = System.Windows.Visibility.Hidden;
            }
            foreach (Shape line in m_SinkLineCtrls)
            {
                line.Visibility = System.Windows.Visibility.Hidden;
            }
            foreach (Ellipse ellipse in m_SinkEllipseArrayCtrls)
            {
                ellipse.Visibility = System.Windows.Visibility.Hidden;
            }

            //Enumerate the Output terminals and make visible based according to output and input terminal count
            if (lstOutputTerminal.Count() <= m_iNumSourceTerminal)
            {
                // Output terminals fill the source slots; entries that do not start with a digit
                // are ignored.
                foreach (string terminal in lstOutputTerminal)
                {
                    // Each terminal string must be non-empty, because its first character is read
                    // here. The leading number (all leading digits) is the index of the control slot
                    // the label goes into.
                    if (Char.IsNumber(terminal[0]))
                    {
                        int t = GetTerminalIndex(terminal);
                        // Labels whose leading number falls outside the slot array are skipped
                        // instead of throwing.
                        if (t >= 0 && t < m_SourceTextArrayCtrls.Count())
                        {
                            // The whole string, including its leading number, becomes the visible
                            // label.
                            m_SourceTextArrayCtrls[t].Text = terminal;
                           
                            // Operator terminals get link styling; for other terminals the
                            // decoration, tooltip and foreground already on the slot are left
                            // unchanged.
                            if (terminal.Contains(STR_OPERATOR_ID))
                            {
                                m_SourceTextArrayCtrls[t].TextDecorations = TextDecorations.Underline;
                                m_SourceTextArrayCtrls[t].ToolTip = "Click to display the Operator view.";
                                m_SourceTextArrayCtrls[t].Foreground = new SolidColorBrush(Colors.DarkBlue);
                            }

                            // Text, arrow and ellipse for the same slot are shown together.
                            m_SourceTextArrayCtrls[t].Visibility = System.Windows.Visibility.Visible;
                            m_SourceLineArrowCtrls[t].Visibility = System.Windows.Visibility.Visible;
                            m_SourceEllipseArrayCtrls[t].Visibility = System.Windows.Visibility.Visible;
                        }
                    }
                }
            }

            //Enumerate the Input terminals and make visible based according to output and input terminal count
            if (lstInputTerminal.Count() <= m_iNumSinkTerminal)
            {
                // Input terminals fill the sink slots under the same rules as the outputs: the
                // first character must be a digit and the index must be in range.
                foreach (string terminal in lstInputTerminal)
                {
                    if (Char.IsNumber(terminal[0]))
                    {
                        int t = GetTerminalIndex(terminal);
                        if (t >= 0 && t < m_SinkTextArrayCtrls.Count())
                        {
                            m_SinkTextArrayCtrls[t].Text = terminal;
                            
                            if (terminal.Contains(STR_OPERATOR_ID))
                            {
                                m_SinkTextArrayCtrls[t].TextDecorations = TextDecorations.Underline;
                                m_SinkTextArrayCtrls[t].ToolTip = "Click to display the Operator view.";
                                m_SinkTextArrayCtrls[t].Foreground = new SolidColorBrush(Colors.DarkBlue);
                            }

                            m_SinkTextArrayCtrls[t].Visibility = System.Windows.Visibility.Visible;
                            m_SinkLineCtrls[t].Visibility = System.Windows.Visibility.Visible;
                            m_SinkEllipseArrayCtrls[t].Visibility = System.Windows.Visibility.Visible;
                        }
                    }
                }
            }

            // Must run after the visibility updates above, because the height is computed from
            // which labels are now visible.
            SetControlHeight();
        }

        /// <summary>
        /// The out dictionary is new on each call and holds one entry, "Sidetone" to "SIDETONEENA".
        /// </summary>
        public void GetBitConfigInfo(out Dictionary<string,string> mapBlockBitMask)
        {
            mapBlockBitMask = new Dictionary<string,string>();
            mapBlockBitMask.Add("Sidetone", "SIDETONEENA");
        }
        #endregion //UserFuctions

        #region Private Function
        /// <summary>
        /// Set the height of the user control
        /// </summary>
        private void SetControlHeight()
        {
            //By Default Maximum rows (sources & Sinks) will be 8
            //Each row height = 36 and margin of 10 for error reason 
            const ushort iDefaultRows = 8;
            // Used both to remove blank rows from Height and to add back room for the visible
            // rows.
            const ushort iRowHeight = 36;
            int iAdjRows;
            int iAdjSinkRows;
            int iSinkRows;
            int iSourceRows;

            iAdjRows = 0;
            iAdjSinkRows = 0;
            iSinkRows = 0;
            iSourceRows = 0;

            // These eight source and eight sink labels are counted together to decide how many
            // grid rows, counted from row 1, to collapse.
            TextBlock[] srcList = new[] {m_textSource3,m_textSource4,m_textSource5,
                m_textSource6,m_textSource13,m_textSource14,m_textSource15,m_textSource16};
            TextBlock[] sinkList = new[] { m_textSink2,m_textSink3,m_textSink4,
                m_textSink5,m_textSink12,m_textSink13,m_textSink14,m_textSink15};

            //Display the control according the output and input terminal count
            foreach (TextBlock srcTerminal in srcList)
            {
                if (srcTerminal.Visibility == System.Windows.Visibility.Visible)
                    iAdjRows = iAdjRows + 1;
            }
            foreach (TextBlock sinkTerminal in sinkList)
            {
                if (sinkTerminal.Visibility == System.Windows.Visibility.Visible)
                    iAdjSinkRows = iAdjSinkRows + 1;
            }

            // The busier side decides the count, so a row is kept if either side needs it.
            int maxAdjRows = Math.Max(iAdjRows, iAdjSinkRows);

            // Ranges from 0 to 8, because each list has eight labels.
            int TotalAdjRows = iDefaultRows - maxAdjRows;
            //Reduceing the RowHeights
            int windowHeight;
            // Sets rows 1 through TotalAdjRows to a height of 2; row 0 is never touched. The grid
            // needs at least TotalAdjRows + 1 row definitions. Example: 3 visible labels on the
            // busier side gives TotalAdjRows 5, so rows 1 to 5 collapse.
            for (windowHeight = 1; windowHeight <= TotalAdjRows; windowHeight++)
            {
                m_GridSpecView.RowDefinitions[windowHeight].Height = new GridLength(2);
            }

            //Reduce the number of rows which are blank(Not Visible)
            TextBlock[] upSrcList = new[] {m_textSource1,m_textSource2,m_textSource7,
                m_textSource8,m_textSource9,m_textSource10,m_textSource11,m_textSource12};

            // The second group of eight labels per side sets iMaxRow, which feeds the height and
            // the reference lines.
            TextBlock[] upSinkList = new[] { m_textSink0,m_textSink1,m_textSink6,
                m_textSink7,m_textSink8,m_textSink9,m_textSink10,m_textSink11};


            //Display the control according the output and input terminal count
            foreach (TextBlock srcTerminal in upSrcList)
            {
                if (srcTerminal.Visibility == System.Windows.Visibility.Visible)
                    iSourceRows = iSourceRows + 1;
            }

            foreach (TextBlock sinkTerminal in upSinkList)
            {
                if (sinkTerminal.Visibility == System.Windows.Visibility.Visible)
                    iSinkRows = iSinkRows + 1;
            }

            int iMaxRow = Math.Max(iSourceRows, iSinkRows);

            // Blank rows from this group are added to the collapsed rows above, and both are
            // removed from the height.
            int iTotalBlankRow = iDefaultRows - iMaxRow;

            int iFinalBlankRow = iTotalBlankRow + TotalAdjRows;

            // Example: TotalAdjRows 5 and iMaxRow 6 give iFinalBlankRow 2 + 5 = 7 and iAdjHeight
            // 6*36 + 10 = 226, so Height changes by -252 + 226 = -26. The result is taken from the
            // current Height, not from a fixed base.
            int iAdjHeight = (iMaxRow * iRowHeight) + 10;

            //Readjust the control height to accommodate only the necessary visible items
            Height = Height - (iFinalBlankRow * iRowHeight) + (iAdjHeight);
            //reduce the scope for displaying the Reference lines here.
            DisplayReferenceLines(iMaxRow);
        }


        /// <summary>
        /// Optimize the number of lines to be visible.
        /// </summary>
        /// <param name="terminalvisible">No of lines to be displayed</param>
        private void DisplayReferenceLines(int terminalvisible)
        {
            int i=0;
            // Lines and ellipses are turned on in this fixed order, matching the sink labels in
            // upSinkList, whatever labels are actually visible.
            Shape[] lineFromTerminalToEllipse = new Shape[] { m_lineSink0, m_lineSink1, m_lineSink6, m_lineSink7, m_lineSink8,
                                                        m_lineSink9, m_lineSink10, m_lineSink11};

            foreach (Shape line in lineFromTerminalToEllipse)
            {
                // Stops after terminalvisible items. Example: 3 shows m_lineSink0, m_lineSink1 and
                // m_lineSink6; 0 shows none. Items past the count are not hidden here.
                if (i >= terminalvisible)
                    break;
                line.Visibility = System.Windows.Visibility.Visible;
                i++;
            }

            Ellipse[] ellipseFromTerminalToEllipse = new Ellipse[] { m_ellipseSink0, m_ellipseSink1, m_ellipseSink6, m_ellipseSink7, 
                                                            m_ellipseSink8, m_ellipseSink9, m_ellipseSink10, m_ellipseSink11};
            // The counter is reset so the ellipses get the same count as the lines.
            i = 0;
            foreach (Ellipse ellipse in ellipseFromTerminalToEllipse)
            {
                if (i >= terminalvisible)
                    break;
                ellipse.Visibility = System.Windows.Visibility.Visible;
                i++;
            }

        }

        #endregion //Private Function

        #region Register Events

        /// <summary>
        /// Only operator labels act; plain labels ignore the click, and nothing happens if no
        /// handler is subscribed.
        /// </summary>
        private void MouseLeftBtnUp_SrcSnkTexts(object sender, MouseButtonEventArgs e)
        {
            TextBlock txt = (TextBlock)sender;

            if (eventSourceSinkTerminalLabelClick != null && txt.Text.Contains(STR_OPERATOR_ID))
            {
                eventSourceSinkTerminalLabelClick(txt.Text);
                // The cursor goes back to the arrow after the event, because the hand set on mouse
                // enter would otherwise stay.
                Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        private void MouseEnter_SrcSnkTexts(object sender, System.Windows.Input.MouseEventArgs e)
        {
            TextBlock txt = (TextBlock)sender;

            // Hover feedback is limited to labels that contain the operator marker.
            if (txt.Text.Contains(STR_OPERATOR_ID))
            {
                Cursor = System.Windows.Input.Cursors.Hand;
            }
        }

        private void MouseLeave_SrcSnkTexts(object sender, System.Windows.Input.MouseEventArgs e)
        {
            TextBlock txt = (TextBlock)sender;

            // Only operator labels reset the cursor, mirroring the check on mouse enter.
            if (txt.Text.Contains(STR_OPERATOR_ID))
            {
                Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }
        #endregion //Register Events

        /// <summary>
        /// Removal with new delegate instances works because delegates compare equal by target and
        /// method; the conditions match the constructor's, so handlers are removed only where they
        /// were added.
        /// </summary>
        public void Dispose()
        {
            if (m_txtSrcSnkMouseSubribeEvent && _calMode != CALIBRATION_MODE.CM_OFFLINE)
            {
                foreach (TextBlock src in m_SourceTextArrayCtrls)
                {
                    src.MouseLeftButtonUp -= new MouseButtonEventHandler(MouseLeftBtnUp_SrcSnkTexts);
                    src.MouseEnter -= new System.Windows.Input.MouseEventHandler(MouseEnter_SrcSnkTexts);
                    src.MouseLeave -= new System.Windows.Input.MouseEventHandler(MouseLeave_SrcSnkTexts);
                }
                foreach (TextBlock sink in m_SinkTextArrayCtrls)
                {
                    sink.MouseLeftButtonUp -= new MouseButtonEventHandler(MouseLeftBtnUp_SrcSnkTexts);
                    sink.MouseEnter -= new System.Windows.Input.MouseEventHandler(MouseEnter_SrcSnkTexts);
                    sink.MouseLeave -= new System.Windows.Input.MouseEventHandler(MouseLeave_SrcSnkTexts);
                }
            }
        }
    }
}
