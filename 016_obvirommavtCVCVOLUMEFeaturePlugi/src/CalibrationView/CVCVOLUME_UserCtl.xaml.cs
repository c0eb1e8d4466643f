/*
 * Implements the volume calibration view: a WPF control that shows gain statistics, source and
 * sink terminal labels with their markers and arrows, and toggle buttons for the processing
 * blocks. The constructor groups the named XAML elements into arrays indexed by terminal number
 * and shows or hides the statistics according to the calibration mode. Unless the mode is offline,
 * it also attaches mouse handlers to every terminal label. UpdateTerminalInfos hides every
 * terminal row, shows the rows named in the given lists, and then calls SetControlHeight to
 * collapse the empty grid rows and shrink the control. Clicking a label that contains the operator
 * marker raises eventSourceSinkTerminalLabelClick, and Dispose removes the handlers the
 * constructor attached.
 */
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GenericControls.Shapes;
using obviro.mm.avt.HelpWindowUtilsNS.WPFUtility;
using obviro.mm.avt.OBPM_Controls.KymeraUserControl;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;
using System.Windows.Input;
using System.Windows.Media;

namespace obviro.mm.avt.CVC_VOLUME_FeaturePlugin.CalibrationView
{
    /// <summary>
    /// Interaction logic for CVCVOLUME_UserCtl.xaml
    /// </summary>
    public partial class CVCVOLUME_UserCtl : BaseKymeraUserCtl
    {
        /// <summary>
        /// Labels containing this marker are shown underlined in dark blue, give a hand cursor on
        /// hover and raise the click event.
        /// </summary>
        const string                    STR_OPERATOR_ID = "OP:";
        /// <summary>
        /// Sink arrays hold 16 elements and source arrays hold 8; position N in each array belongs
        /// to terminal row N.
        /// </summary>
        TextBlock[]                     m_SinkTextArrayCtrls;
        Ellipse[]                       m_SinkEllipseArrayCtrls;
        LineArrow[]                     m_SinkLineArrowCtrls;
        TextBlock[]                     m_SourceTextArrayCtrls;
        Ellipse[]                       m_SourceEllipseArrayCtrls;
        LineArrow[]                     m_SourceLineArrowCtrls;
        /// <summary>
        /// These gain statistics run parallel to the source arrays, so index N is shown only when
        /// source row N is shown.
        /// </summary>
        TextBlock[]                     m_StatAuxGainTextArrayCtrls;
        TextBlock[]                     m_StatTrGainTextArrayCtrls;
        /// <summary>
        /// To display the tabpage in OBPM with the operator instance details, 
        /// This is raised when the tabpage need to be opened.
        /// </summary>
        public event Action<string>     eventSourceSinkTerminalLabelClick;
        //To subscribe to mouse up/down/Event only once during initialization.
        bool m_txtSrcSnkMouseSubribeEvent = false;
        // Rows collapsed and heights taken off by the last SetControlHeight call.
        Dictionary<int, GridLength> m_collapsedRowHeights = new Dictionary<int, GridLength>();
        /// <summary>
        /// Amounts the last SetControlHeight call took off Height and off m_volumeBtn.Height; the
        /// next call adds them back before measuring again.
        /// </summary>
        double m_dHeightReduced = 0;
        double m_dVolumeReduced = 0;

        /// <summary>
        /// Only the listed calibration modes change the statistics' visibility; in any other mode
        /// the statistics and the override button keep their XAML settings.
        /// </summary>
        public CVCVOLUME_UserCtl(CALIBRATION_MODE calMode, IParamDefinition statisticPidDef)
            : base(null)
        {
            InitializeComponent();
            _calMode = calMode;
            _statisticPidDef = statisticPidDef;
            // The overall, gain and aux statistic blocks that the calibration mode shows or hides
            // together.
            _statArray = new TextBlock[] { 
                m_ovrctl, 
                m_pGain, 
                m_mGain,
                m_auxGain1, 
                m_auxGain2, 
                m_auxGain3,
                m_auxGain4,
                m_auxGain5,
                m_auxGain6,
                m_auxGain7,
                m_auxGain8,
                m_trGain1,
                m_trGain2,
                m_trGain3,
                m_trGain4,
                m_trGain5,
                m_trGain6,
                m_trGain7,
                m_trGain8,
                m_aux};
            _overrideArray = null;
            // Each array lists its elements in terminal order, so the array index equals the
            // leading number of a terminal label.
            m_SourceTextArrayCtrls = new TextBlock[] { m_textSource0, m_textSource1, m_textSource2, m_textSource3,
                                                       m_textSource4, m_textSource5, m_textSource6, m_textSource7 };
            m_SourceEllipseArrayCtrls = new Ellipse[] { m_ellipseSource0, m_ellipseSource1, m_ellipseSource2, m_ellipseSource3,
                                                        m_ellipseSource4, m_ellipseSource5, m_ellipseSource6, m_ellipseSource7 };
            m_SourceLineArrowCtrls = new LineArrow[] { m_lineSource0, m_lineSource1, m_lineSource2, m_lineSource3, m_lineSource4,
                                                       m_lineSource5, m_lineSource6, m_lineSource7 };
            m_SinkTextArrayCtrls = new TextBlock[] { m_textSink0, m_textSink1, m_textSink2, m_textSink3, m_textSink4, m_textSink5, m_textSink6,
                                                     m_textSink7, m_textSink8, m_textSink9, m_textSink10, m_textSink11, m_textSink12, m_textSink13, 
                                                     m_textSink14, m_textSink15 };
            m_SinkEllipseArrayCtrls = new Ellipse[] { m_ellipseSink0, m_ellipseSink1, m_ellipseSink2, m_ellipseSink3, m_ellipseSink4, m_ellipseSink5,
                                                      m_ellipseSink6, m_ellipseSink7, m_ellipseSink8, m_ellipseSink9, m_ellipseSink10, m_ellipseSink11,
                                                      m_ellipseSink12, m_ellipseSink13, m_ellipseSink14, m_ellipseSink15 };
            m_SinkLineArrowCtrls = new LineArrow[] { m_lineSink0, m_lineSink1, m_lineSink2, m_lineSink3, m_lineSink4, m_lineSink5, m_lineSink6, m_lineSink7,
                                                   m_lineSink8, m_lineSink9, m_lineSink10, m_lineSink11, m_lineSink12, m_lineSink13, m_lineSink14,
                                                   m_lineSink15 };
            m_StatAuxGainTextArrayCtrls = new TextBlock[] { m_auxGain1, m_auxGain2, m_auxGain3, m_auxGain4, m_auxGain5, m_auxGain6, m_auxGain7, m_auxGain8 };
            m_StatTrGainTextArrayCtrls = new TextBlock[] { m_trGain1, m_trGain2, m_trGain3, m_trGain4, m_trGain5, m_trGain6, m_trGain7, m_trGain8 };

            // With no live statistics to show, the statistic blocks and the override-volume button
            // are hidden.
            if (_calMode == CALIBRATION_MODE.CM_OFFLINE ||
                _calMode == CALIBRATION_MODE.CM_UNKNOWN )
            {
                foreach (TextBlock textBlock in _statArray)
                {
                    textBlock.Visibility = Visibility.Hidden;
                }
                m_btnOverideVol.Visibility = Visibility.Hidden;
            }
            // In this mode the statistics start visible but empty, waiting for values.
            if (_calMode == CALIBRATION_MODE.CM_RTCRTM)
            {
                foreach (TextBlock textBlock in _statArray)
                {
                    textBlock.Visibility = Visibility.Visible;
                    textBlock.Text = "";
                }
                m_btnOverideVol.Visibility = Visibility.Visible;
            }
            m_bDisplayOverrideCtrl = false;
            // These counts cap the list sizes accepted by UpdateTerminalInfos; a longer list
            // leaves that whole side blank.
            m_iNumSinkTerminal = 16;  // by default it is 16
            m_iNumSourceTerminal = 8;  // by default it is 8
            // Block buttons, mode colors and the current mode are set in this order before
            // UpdateBtnBlockBackGround paints the button backgrounds.
            ToggleButton[] blockBtnArray = new ToggleButton[] { m_SatPreventBtn, m_boostBtn };
            SetBlockBtnArray(blockBtnArray);
            // Mode 0 maps to full color and mode 1 to monitor color; the control starts in mode 0.
            var dictModeColor = new Dictionary<int, EMODECOLOR>();
            dictModeColor.Add(0, EMODECOLOR.MODE_FULL_COLOR);
            dictModeColor.Add(1, EMODECOLOR.MODE_MONITOR_COLOR);
            
            SetModeColorValues(dictModeColor);
            SetCurModeValue(0);
            UpdateBtnBlockBackGround();
            
            // The flag is still false here, so in practice only the offline check decides whether
            // the label handlers are attached.
            if (m_txtSrcSnkMouseSubribeEvent == false && _calMode != CALIBRATION_MODE.CM_OFFLINE)
            {
                foreach (TextBlock textblock in m_SourceTextArrayCtrls)
                {
                    textblock.MouseLeftButtonUp += MouseLeftBtnUp_SrcSnkTexts;
                    textblock.MouseEnter += MouseEnter_SrcSnkTexts;
                    textblock.MouseLeave += MouseLeave_SrcSnkTexts;
                }
                foreach (TextBlock textblock in m_SinkTextArrayCtrls)
                {
                    textblock.MouseLeftButtonUp += MouseLeftBtnUp_SrcSnkTexts;
                    textblock.MouseEnter += MouseEnter_SrcSnkTexts;
                    textblock.MouseLeave += MouseLeave_SrcSnkTexts;
                }
            }
            // The flag is set even when no handlers were attached, so Dispose repeats the offline
            // check to stay in step with this block.
            m_txtSrcSnkMouseSubribeEvent = true;
        }

        /// <summary>
        /// Always Enable Non dimmable blocks
        /// </summary>
        /// <returns></returns>
        public override List<string> GetAlwaysSelectedBlocks(Dictionary<uint, uint?> interfaceIdToVersionMap)
        {
            // The result is the single block name "Enable" whatever the version map holds.
            return new List<string>() { "Enable" };
        }

        /// <summary>
        /// Output terminals fill the source rows and input terminals fill the sink rows; each
        /// label's leading number picks its row.
        /// </summary>
        public void UpdateTerminalInfos( List<string> lstInputTerminal, List<string> lstOutputTerminal )
        {
            // Any exception is logged rather than thrown. An exception thrown before
            // SetControlHeight leaves the rows shown so far and the previous height unchanged.
            try
            {
                // Every terminal row is hidden first, and the gain statistics are hidden and
                // cleared, so rows from an earlier call do not remain visible.
                foreach (var item in m_SourceTextArrayCtrls)
                {
                    item.Visibility = Visibility.Hidden;
                }
                foreach (var item in m_SourceEllipseArrayCtrls)
                {
                    item.Visibility = Visibility.Hidden;
                }
                foreach (var item in m_SourceLineArrowCtrls)
                {
                    item.Visibility = Visibility.Hidden;
                }

                foreach (var item in m_SinkTextArrayCtrls)
                {
                    item.Visibility = Visibility.Hidden;
                }
                foreach (var item in m_SinkEllipseArrayCtrls)
                {
                    item.Visibility = Visibility.Hidden;
                }
                foreach (var item in m_SinkLineArrowCtrls)
                {
                    item.Visibility = Visibility.Hidden;
                }

                foreach (var item in m_StatAuxGainTextArrayCtrls)
                {
                    item.Visibility = Visibility.Hidden;
                    item.Text = "";
                }
                foreach (var item in m_StatTrGainTextArrayCtrls)
                {
                    item.Visibility = Visibility.Hidden;
                    item.Text = "";
                }

                // If there are more than 8 output labels, no source row is shown at all.
                if (lstOutputTerminal.Count() <= m_iNumSourceTerminal)
                {
                    foreach (string strInstance in lstOutputTerminal)
                    {
                        // Labels that do not start with a digit are skipped; for example, "3 OP:x"
                        // fills source row 3, while "X1" is ignored.
                        if (char.IsNumber(strInstance[0]))
                        {
                            // The leading number of the label (all its leading digits) selects
                            // the row.
                            // An empty string throws on strInstance[0] and is caught below,
                            // leaving the rows shown so far.
                            int index = GetTerminalIndex(strInstance);
                            // A number at or past the array length is ignored, so "9..." shows
                            // nothing on the source side.
                            if (index >= 0 && index < m_SourceTextArrayCtrls.Count())
                            {
                                m_SourceTextArrayCtrls[index].Text = strInstance;
                                // Styling is applied only here; a row later reused for a plain
                                // label keeps the underline, color and tooltip set earlier.
                                if (strInstance.Contains( STR_OPERATOR_ID ))
                                {
                                    m_SourceTextArrayCtrls[index].TextDecorations = TextDecorations.Underline;
                                    m_SourceTextArrayCtrls[index].Foreground = new SolidColorBrush( Colors.DarkBlue );
                                    m_SourceTextArrayCtrls[index].ToolTip = "Click to display the Operator.";
                                }
                                m_SourceTextArrayCtrls[index].Visibility = Visibility.Visible;
                                m_SourceLineArrowCtrls[index].Visibility = Visibility.Visible;
                                m_SourceEllipseArrayCtrls[index].Visibility = Visibility.Visible;
                                // Showing a source row also shows that row's aux and tr gain
                                // statistics.
                                m_StatAuxGainTextArrayCtrls[index].Visibility = Visibility.Visible;
                                m_StatTrGainTextArrayCtrls[index].Visibility = Visibility.Visible;
                            }
                        }
                    }
                }

                // Up to 16 input labels are accepted; a longer list leaves every sink row hidden.
                if( lstInputTerminal.Count() <= m_iNumSinkTerminal)
                {
                    foreach( string strInstance in lstInputTerminal )
                    { 
                        if (char.IsNumber( strInstance[ 0 ] ))
                        {
                            // Same leading-number rule as for sources.
                            int index = GetTerminalIndex(strInstance);
                            if( index >= 0 && index < m_SinkTextArrayCtrls.Count())
                            {
                                m_SinkTextArrayCtrls[index].Text = strInstance;
                                if (strInstance.Contains( STR_OPERATOR_ID ))
                                {
                                    m_SinkTextArrayCtrls[index].TextDecorations = TextDecorations.Underline;
                                    m_SinkTextArrayCtrls[index].Foreground = new SolidColorBrush( Colors.DarkBlue );
                                    m_SinkTextArrayCtrls[index].ToolTip = "Click to display the Operator.";
                                }
                                m_SinkTextArrayCtrls[index].Visibility = Visibility.Visible;
                                m_SinkLineArrowCtrls[index].Visibility = Visibility.Visible;
                                m_SinkEllipseArrayCtrls[index].Visibility = Visibility.Visible;
                            }
                        }
                    }
                }
                // The height is recomputed from the visibility set above, so it must run after
                // both loops.
                SetControlHeight(); // after setting the terminal information re-compute the control height
            }
            catch (Exception ex)
            {
                // The full exception text goes to the log under the "OP:"-free tag "OBPM_VOLUME".
                Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, "OBPM_VOLUME", "Error during setting terminal information " + ex.ToString(), new string[0]);
            }
        }

        /// <summary>
        /// Collapses grid rows of hidden optional sink terminals and shrinks the control by 30 per
        /// collapsed row. Rows and heights from an earlier call are restored first, so each call
        /// reflects only the currently hidden rows.
        /// </summary>
        void SetControlHeight()
        {
            // Each collapsed row accounts for 30 units of control height.
            int iOffset = 30;
            int iCtrlsHidden = 0;
            // The row heights saved by the last call are restored so that rows shown again get
            // back their space.
            foreach (var pair in m_collapsedRowHeights)
            {
                m_gridSpecView.RowDefinitions[pair.Key].Height = pair.Value;
            }
            m_collapsedRowHeights.Clear();
            // Adds back the previous reductions so the subtractions below start from the full
            // height.
            Height += m_dHeightReduced;
            m_volumeBtn.Height += m_dVolumeReduced;
            m_dHeightReduced = 0;
            m_dVolumeReduced = 0;
            // Sinks 1 and 3 occupy grid rows 1 and 2. The offset advances for every sink whether
            // it is hidden or not, so each sink keeps a fixed row.
            int iStart = 1;
            int iResultOffset = 0;
            TextBlock[] sinkArray1 = new TextBlock[] { m_textSink1, m_textSink3 };
            foreach (var item in sinkArray1)
            {
                if (item.Visibility == Visibility.Hidden)
                {
                    m_collapsedRowHeights[iStart + iResultOffset] = m_gridSpecView.RowDefinitions[iStart + iResultOffset].Height;
                    m_gridSpecView.RowDefinitions[iStart + iResultOffset].Height = new GridLength( 0 );
                    iCtrlsHidden++;
                }
                iResultOffset++;
            }

            // The first group shrinks the control but not the volume button.
            Height -= (iOffset * iCtrlsHidden);
            m_dHeightReduced += (iOffset * iCtrlsHidden);
            {
                // Sinks 6, 8, 10, 12 and 14 sit in consecutive grid rows starting at m_textSink6's
                // row. No other sink, hidden or not, collapses a row.
                TextBlock[] sinkArray2 = new TextBlock[] { m_textSink6, m_textSink8, m_textSink10, m_textSink12, m_textSink14 };
                iResultOffset = 0;
                int iRow = Grid.GetRow( m_textSink6 );
                iCtrlsHidden = 0;
                foreach (var item in sinkArray2)
                {
                    if (item.Visibility == Visibility.Hidden)
                    {
                        m_collapsedRowHeights[iRow + iResultOffset] = m_gridSpecView.RowDefinitions[iRow + iResultOffset].Height;
                        m_gridSpecView.RowDefinitions[iRow + iResultOffset].Height = new GridLength( 0 );
                        iCtrlsHidden++;
                    }
                    iResultOffset++;
                }
                Height -= (iOffset * iCtrlsHidden);
                // For example, with only sinks 0, 2 and 4 shown, Height drops by 2×30 + 5×30 = 210
                // and the volume button by 150.
                m_volumeBtn.Height -= (iOffset * iCtrlsHidden);
                m_dHeightReduced += (iOffset * iCtrlsHidden);
                // Only the second group reduces the volume button, so this amount is assigned
                // rather than added.
                m_dVolumeReduced = (iOffset * iCtrlsHidden);
            }
        }

        /// <summary>
        /// Sets the aux input, saturation, boost and volume buttons to the check box's state,
        /// changing only those currently in the opposite state.
        /// </summary>
        private void m_selectAllCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // bool_False is the state to replace and bool_True the state to set. A button whose
            // IsChecked is null matches neither, so it is left unchanged.
            bool bool_False, bool_True;
            if (m_selectAllCheckBox.IsChecked == true)
            {
                bool_False = false;
                bool_True = true;
            }
            else
            {
                bool_False = true;
                bool_True = false;
            }
            // A wait cursor is shown while the buttons change state, and the arrow is restored
            // once all four are set.
            Cursor = Cursors.Wait;
            if( m_auxInputBtn.IsChecked == bool_False )
            {
                m_auxInputBtn.IsChecked = bool_True;
            }
            if( m_SatPreventBtn.IsChecked == bool_False )
            {
                m_SatPreventBtn.IsChecked = bool_True;
            }
            if (m_boostBtn.IsChecked == bool_False)
            {
                m_boostBtn.IsChecked = bool_True;
            }
            if (m_volumeBtn.IsChecked == bool_False)
            {
                m_volumeBtn.IsChecked = bool_True;
            }
            Cursor = Cursors.Arrow;

        }

        /// <summary>
        /// Sets the aux mix button directly; the select-all check box does not include this button.
        /// </summary>
        public void ToggleAuxMixButton(bool toggle)
        {
            m_auxMixBtn.IsChecked = toggle;
        }

        public void ToggleOverrideVolumeButton(bool toggle)
        {
            m_btnOverideVol.IsChecked = toggle;
        }

        public void ToggleBoostClipper(bool toggle)
        {
            m_boostBtn.IsChecked = toggle;
        }

        /// <summary>
        /// Hidden, unlike Collapsed, keeps the button's layout space, so the surrounding layout
        /// does not shift.
        /// </summary>
        public void ShowOverrideVolumeBlock(bool bShow)
        {
            if ( bShow == true )
            {
                m_btnOverideVol.Visibility = Visibility.Visible;
            }
            else
            {
                m_btnOverideVol.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// Returns one entry, which maps the block name "Saturation" to the bit mask name
        /// "SATURATEENA".
        /// </summary>
        public void GetBitConfigInfo(out Dictionary<string, string> mapBlockBitMask)
        {
            mapBlockBitMask = new Dictionary<string, string>();
            mapBlockBitMask.Add("Saturation", "SATURATEENA");
        }
        /// <summary>
        /// The full label text is passed to subscribers, and only for labels that carry the
        /// operator marker. The cursor then returns to the arrow, since the hover handler had set
        /// the hand cursor.
        /// </summary>
        private void MouseLeftBtnUp_SrcSnkTexts(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            TextBlock textBlock = (TextBlock)sender;
            if (eventSourceSinkTerminalLabelClick != null && textBlock.Text.Contains(STR_OPERATOR_ID))
            {
                 eventSourceSinkTerminalLabelClick(textBlock.Text);
                 Cursor = Cursors.Arrow;
            }
        }
        /// <summary>
        /// The hand cursor appears only over clickable operator labels; other labels leave the
        /// cursor unchanged.
        /// </summary>
        private void MouseEnter_SrcSnkTexts(object sender, System.Windows.Input.MouseEventArgs e)
        {
            TextBlock textBlock = (TextBlock)sender;
            if (textBlock.Text.Contains(STR_OPERATOR_ID))
            {
                Cursor = Cursors.Hand;
            }
        }
        /// <summary>
        /// Returns the cursor to the arrow only if the hover handler could have changed it.
        /// </summary>
        private void MouseLeave_SrcSnkTexts(object sender, System.Windows.Input.MouseEventArgs e)
        {
            TextBlock textBlock = (TextBlock)sender;
            if (textBlock.Text.Contains(STR_OPERATOR_ID))
            {
                Cursor = Cursors.Arrow;
            }
        }
        /// <summary>
        /// Uses the same mode condition as the constructor, so handlers are removed only where they
        /// were attached.
        /// </summary>
        public void Dispose()
        {
            if (m_txtSrcSnkMouseSubribeEvent == true
                && _calMode != CALIBRATION_MODE.CM_OFFLINE)
            {
                foreach (TextBlock textblock in m_SourceTextArrayCtrls)
                {
                    textblock.MouseLeftButtonUp -= MouseLeftBtnUp_SrcSnkTexts;
                    textblock.MouseEnter -= MouseEnter_SrcSnkTexts;
                    textblock.MouseLeave -= MouseLeave_SrcSnkTexts;
                }
                foreach (TextBlock textblock in m_SinkTextArrayCtrls)
                {
                    textblock.MouseLeftButtonUp -= MouseLeftBtnUp_SrcSnkTexts;
                    textblock.MouseEnter -= MouseEnter_SrcSnkTexts;
                    textblock.MouseLeave -= MouseLeave_SrcSnkTexts;
                }
            }
        }
    }
}
