/*
 * Draws an EQ block as a WPF control with up to eight input (sink) and eight output (source)
 * terminals, each shown as a text label, a line arrow and an ellipse. The constructor stores the
 * calibration mode, groups the named child controls into parallel arrays, registers one toggle
 * button and its mode colours, and attaches mouse handlers to every label unless the mode is
 * offline. UpdateTerminalInfos then fills the labels from two string lists, hides the unused slots
 * and resizes the block to the input count. Labels containing "OP:" act as links: a click raises
 * eventSourceSinkTerminalLabelClick with the label text. Dispose detaches the handlers under the
 * same condition that attached them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.OBPM_Controls.KymeraUserControl;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.MM_EQFeaturePlugin.Properties;
using System.Windows.Media;
using System.Windows;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System.Windows.Input;

namespace obviro.mm.avt.MMEQFeaturePlugin.CalibrationView.Views
{
    internal partial class MMEQ_UserCtl : BaseKymeraUserCtl
    {
        /// <summary>
        /// The match uses Contains, so the marker may appear anywhere in a label, not only at its
        /// start; UpdateTerminalInfos and all three mouse handlers use this same test.
        /// </summary>
        private const string STR_OPERATOR_ID = "OP:"; //"OP:1" or "OP:2" etc.

        /// <summary>
        /// The three sink arrays are index-aligned, so slot i in each is the same input terminal
        /// and is filled from position i of the input list.
        /// </summary>
        private TextBlock[] m_SinkTextArrayCtrls; // added for Scenario sink01-->005 etc
        private obviro.mm.avt.GenericControls.Shapes.LineArrow[] m_SinkLineArrowCtrls;  // added for Scenario sink01-->005 etc
        private System.Windows.Shapes.Ellipse[] m_SinkEllipseArrayCtrls;  // added for Scenario sink01-->005 etc

        /// <summary>
        /// The source arrays follow the same index alignment as the sink arrays, but are filled
        /// from the output list.
        /// </summary>
        private TextBlock[] m_SourceTextArrayCtrls; // added for Scenario sink01-->005 etc
        private obviro.mm.avt.GenericControls.Shapes.LineArrow[] m_SourceLineArrowCtrls;  // added for Scenario sink01-->005 etc
        private System.Windows.Shapes.Ellipse[] m_SourceEllipseArrayCtrls;  // added for Scenario sink01-->005 etc

        /// <summary>
        /// After construction this is true even in offline mode, where nothing was attached, so
        /// Dispose also checks the mode before detaching.
        /// </summary>
        private bool m_txtSrcSnkMouseSubribeEvent = false;

        /// <summary>
        /// Subscribers receive the full label text, for example "OP:1".
        /// </summary>
        public event System.Action<string> eventSourceSinkTerminalLabelClick;

        /// <summary>
        /// Height of one terminal row, in WPF device-independent units; block height is a multiple
        /// of it.
        /// </summary>
        private int TERMINALS_HEIGHT = 36;

        /// <summary>
        /// The base control receives null, and the stored calibration mode decides later whether
        /// statistic labels show and whether label mouse handlers are attached.
        /// </summary>
        internal MMEQ_UserCtl(CALIBRATION_MODE calMode, IParamDefinition statisticPidDef)
            : base(null)
        {
            InitializeComponent();

            //Configure the array of stat error labels
            _calMode = calMode;
            _statisticPidDef = statisticPidDef;

            //Initialize arrays of the statistic and error controls.
            _statArray = new TextBlock[] { m_statOvrCoeffMode };

            //Hide the diff merge controls in calibration mode
            if (_calMode == CALIBRATION_MODE.CM_OFFLINE || _calMode == CALIBRATION_MODE.CM_UNKNOWN)
            {
                // The statistic labels are hidden in both offline and unknown modes, while the
                // mouse handlers are skipped only in offline mode.
                foreach (var statCtrl in _statArray)
                    statCtrl.Visibility = Visibility.Hidden;
            }

            //2016-08-16 : rewritten source and sink arrOfParam for new MMEQ block.
            //Update MAIN ArrOfParam here
            {
                // Array order must match the terminal order on screen, because element i receives
                // terminal name i.
                m_SourceTextArrayCtrls = new[] { m_textSource1, m_textSource2, m_textSource3, m_textSource4, 
                                                 m_textSource5, m_textSource6, m_textSource7, m_textSource8 };
                m_SourceLineArrowCtrls = new[] { m_lineSource1, m_lineSource2, m_lineSource3, m_lineSource4, 
                                                 m_lineSource5, m_lineSource6, m_lineSource7, m_lineSource8 };
                m_SourceEllipseArrayCtrls = new[] { m_ellipseSource1, m_ellipseSource2, m_ellipseSource3, m_ellipseSource4, 
                                                    m_ellipseSource5, m_ellipseSource6, m_ellipseSource7, m_ellipseSource8 };

                m_SinkTextArrayCtrls = new[] { m_textSink1, m_textSink2, m_textSink3, m_textSink4, m_textSink5, m_textSink6, m_textSink7, m_textSink8 };
                m_SinkEllipseArrayCtrls = new[] { m_ellipseSink1, m_ellipseSink2, m_ellipseSink3, m_ellipseSink4, m_ellipseSink5, m_ellipseSink6, m_ellipseSink7, m_ellipseSink8 };
                m_SinkLineArrowCtrls = new[] { m_lineSink1, m_lineSink2, m_lineSink3, m_lineSink4, m_lineSink5, m_lineSink6, m_lineSink7, m_lineSink8 };

                // The block has a single toggle button, so button index 0 is the EQ button.
                m_bDisplayOverrideCtrl = false;
                var btnArr = new ToggleButton[] { m_tglbtnEQ };
                SetBlockBtnArray(btnArr);
                m_iNumSinkTerminal = 8;     // Not using for MM_EQ
                m_iNumSourceTerminal = 8;   // Not using for MM_EQ

                // Keys are mode values; each maps to the colour used to fill the block button
                // while that mode is current.
                Dictionary<int, EMODECOLOR> dicAddOn = new Dictionary<int, EMODECOLOR>
                {
                    {0,     EMODECOLOR.MODE_MUTE_COLOR},
                    {1,     EMODECOLOR.MODE_FULL_COLOR},
                    {2,     EMODECOLOR.MODE_STATIC_COLOR},
                    {3,  EMODECOLOR.MODE_OFFLINE_COLOR},
                };
                SetModeColorValues(dicAddOn);
                SetCurModeValue(0);//it shows gray(0) mode at beginng ; But can be defined.
                // Must run after the colours and current mode are set so the initial background
                // uses mode 0's colour.
                UpdateBtnBlockBackGround();

                // In offline mode no handlers are attached, so operator labels still get link
                // styling but clicking them does nothing.
                if (!m_txtSrcSnkMouseSubribeEvent && _calMode != CALIBRATION_MODE.CM_OFFLINE)
                {
                    //Subscribe to Source and Sink terminal texts
                    foreach (var exCtl in this.m_SourceTextArrayCtrls)
                    {
                        exCtl.MouseLeftButtonUp += new MouseButtonEventHandler(MouseLeftBtnUp_SrcSnkTexts);
                        exCtl.MouseEnter += new MouseEventHandler(MouseEnter_SrcSnkTexts);
                        exCtl.MouseLeave += new MouseEventHandler(MouseLeave_SrcSnkTexts);
                    }

                    foreach (var exCtl in this.m_SinkTextArrayCtrls)
                    {
                        exCtl.MouseLeftButtonUp += new MouseButtonEventHandler(MouseLeftBtnUp_SrcSnkTexts);
                        exCtl.MouseEnter += new MouseEventHandler(MouseEnter_SrcSnkTexts);
                        exCtl.MouseLeave += new MouseEventHandler(MouseLeave_SrcSnkTexts);
                    }
                }
                m_txtSrcSnkMouseSubribeEvent = true;
            }
        }

        /// <summary>
        /// The interface-to-version map is ignored; the result is always the single block "Config".
        /// </summary>
        public override List<string> GetAlwaysSelectedBlocks(Dictionary<uint, uint?> interfaceIdToVersionMap)
        {
            return new List<string> { "Config" };
        }

        public void DisableEQCtrl()
        {
            this.m_tglbtnEQ.IsChecked = false;
        }

        /// <summary>
        /// Labels and shapes at positions past a list's length are hidden, and names beyond the
        /// eighth are ignored. Example: two inputs fill sink slots 0 and 1 and hide text, arrow and
        /// ellipse in slots 2 to 7.
        /// </summary>
        public void UpdateTerminalInfos(List<string> lstInputTerminal, List<string> lstOutputTerminal)
        {
            {
                /// To update the main and aux channel input terminal labels
                int i = 0;
                foreach (var textCtrl in m_SinkTextArrayCtrls)
                {
                    // On a List, Count() returns the Count property without enumerating, so
                    // calling it on each pass costs little.
                    if (i < lstInputTerminal.Count())
                    {
                        textCtrl.Text = lstInputTerminal[i];

                        /// Check operator strings in the terminal labels                   
                        if (textCtrl.Text.Contains(STR_OPERATOR_ID))
                        {
                            /// Set the filter text block properties
                            textCtrl.TextDecorations = TextDecorations.Underline;
                            // The underline, dark blue colour and tooltip mark the label as
                            // clickable; the click itself is handled by the mouse handlers.
                            textCtrl.Foreground = new SolidColorBrush(Colors.DarkBlue);
                            textCtrl.ToolTip = "Click to display the Operator view.";
                        }
                    }
                    else
                    {
                        /// Make all other text Ctrl Visibility as hidden
                        textCtrl.Visibility = Visibility.Hidden;
                    }
                    i++;
                }

                /// Make all other line arrow Ctrl Visibility as hidden
                i = 0;
                // The arrows and ellipses are hidden by index against the same list count as the
                // labels, so all three stay aligned.
                foreach (var lineArrowCtrl in m_SinkLineArrowCtrls)
                {
                    if (i >= lstInputTerminal.Count())
                    {
                        lineArrowCtrl.Visibility = Visibility.Hidden;
                    }
                    i++;
                }

                /// Make all other ellipse Ctrl Visibility as hidden
                i = 0;
                foreach (var ellipseCtrl in m_SinkEllipseArrayCtrls)
                {
                    if (i >= lstInputTerminal.Count())
                    {
                        ellipseCtrl.Visibility = Visibility.Hidden;
                    }
                    i++;
                }
            }
            {
                /// To update the main and aux channel output terminal labels
                int i = 0;
                foreach (var textCtrl in m_SourceTextArrayCtrls)
                {
                    if (i < lstOutputTerminal.Count())
                    {
                        textCtrl.Text = lstOutputTerminal[i];

                        /// Check operator strings in the terminal labels                   
                        if (textCtrl.Text.Contains(STR_OPERATOR_ID))
                        {
                            /// Set the filter text block properties
                            textCtrl.TextDecorations = TextDecorations.Underline;
                            textCtrl.Foreground = new SolidColorBrush(Colors.DarkBlue);
                            textCtrl.ToolTip = "Click to display the Operator view.";
                        }
                    }
                    else
                    {
                        /// Make all other text Ctrl Visibility as hidden
                        textCtrl.Visibility = Visibility.Hidden;
                    }
                    i++;
                }

                /// Make all other line arrow Ctrl Visibility as hidden
                i = 0;
                foreach (var lineArrowCtrl in m_SourceLineArrowCtrls)
                {
                    if (i >= lstOutputTerminal.Count())
                    {
                        lineArrowCtrl.Visibility = Visibility.Hidden;
                    }
                    i++;
                }

                /// Make all other ellipse Ctrl Visibility as hidden
                i = 0;
                foreach (var ellipseCtrl in m_SourceEllipseArrayCtrls)
                {
                    if (i >= lstOutputTerminal.Count())
                    {
                        ellipseCtrl.Visibility = Visibility.Hidden;
                    }
                    i++;
                }

                // Only the input count sets the size. Example: three inputs give a button height
                // of 3 × 36 = 108 and a control height of 108 + 36 = 144; zero inputs give 0 and
                // 36. With more than eight inputs the size stays unchanged.
                if (lstInputTerminal.Count() <= m_SinkLineArrowCtrls.Count())
                {
                    this.m_tglbtnEQ.Height = TERMINALS_HEIGHT * lstInputTerminal.Count();
                    this.Height = this.m_tglbtnEQ.Height + TERMINALS_HEIGHT;
                }
            }
        }

        /// <summary>
        /// The cast holds because this handler is attached only to the label TextBlocks. The event
        /// is raised only when there is a subscriber and the label carries the operator marker.
        /// </summary>
        private void MouseLeftBtnUp_SrcSnkTexts(object sender, MouseButtonEventArgs e)
        {
            var textBlock = (TextBlock)sender;

            if ((eventSourceSinkTerminalLabelClick != null) && (textBlock.Text.Contains(STR_OPERATOR_ID)))
            {
                // The argument will be label text "OP:1" or "OP:2" etc. 
                eventSourceSinkTerminalLabelClick(textBlock.Text);
                // Resets the hand cursor set by MouseEnter_SrcSnkTexts once the event has been
                // raised.
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Only operator labels show a hand cursor; the cursor is set on the whole control, not on
        /// the label.
        /// </summary>
        private void MouseEnter_SrcSnkTexts(object sender, MouseEventArgs e)
        {
            var textBlock = (TextBlock)sender;

            if (textBlock.Text.Contains(STR_OPERATOR_ID))
            {
                this.Cursor = Cursors.Hand;
            }
        }

        /// <summary>
        /// Restores the arrow cursor that MouseEnter_SrcSnkTexts replaced, again only for operator
        /// labels.
        /// </summary>
        private void MouseLeave_SrcSnkTexts(object sender, MouseEventArgs e)
        {
            var textBlock = (TextBlock)sender;

            if (textBlock.Text.Contains(STR_OPERATOR_ID))
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        public void Dispose()
        {
            // Uses the same condition as the constructor's subscription, so handlers are removed
            // only where they were added.
            if (m_txtSrcSnkMouseSubribeEvent && (_calMode != CALIBRATION_MODE.CM_OFFLINE))
            {
                //UnSubscribe Source and Sink terminal texts
                foreach (var exCtl in this.m_SourceTextArrayCtrls)
                {
                    // Removal with a newly created delegate works because delegates compare equal
                    // when their target and method match.
                    exCtl.MouseLeftButtonUp -= new MouseButtonEventHandler(MouseLeftBtnUp_SrcSnkTexts);
                    exCtl.MouseEnter -= new MouseEventHandler(MouseEnter_SrcSnkTexts);
                    exCtl.MouseLeave -= new MouseEventHandler(MouseLeave_SrcSnkTexts);
                }

                foreach (var exCtl in this.m_SinkTextArrayCtrls)
                {
                    exCtl.MouseLeftButtonUp -= new MouseButtonEventHandler(MouseLeftBtnUp_SrcSnkTexts);
                    exCtl.MouseEnter -= new MouseEventHandler(MouseEnter_SrcSnkTexts);
                    exCtl.MouseLeave -= new MouseEventHandler(MouseLeave_SrcSnkTexts);
                }
            }
        }
    }
}
