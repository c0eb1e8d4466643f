/*
 * WPF calibration control that shows a row of processing-block toggle buttons, a panel of
 * statistic text blocks, and three sink and one source terminal labels. The constructor decides
 * from the calibration mode whether the statistic blocks are shown. It then registers the block
 * buttons and a mode-to-colour map with the base class, and hooks mouse handlers on the terminal
 * labels except in offline mode. Labels whose text contains the operator marker are styled as
 * links, and clicking one raises eventSourceSinkTerminalLabelClick with the label text. Dispose
 * removes the handlers under the same condition used to add them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.FeaturePluginHost;
using System.Xml;
using obviro.mm.avt.HelpWindowUtilsNS.WPFUtility;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using obviro.mm.avt.OBPM_Controls.KymeraUserControl;


namespace obviro.mm.avt.CVCSendFeaturePlugin.CalibrationView.Views
{
    /// <summary>
    /// Interaction logic for CVCSend_UserCtl.xaml
    /// </summary>
    internal partial class CVCSend_UserCtl : BaseKymeraUserCtl
    {
        /// <summary>
        /// Any terminal label whose text contains this substring is treated as an operator
        /// reference: it is underlined, shows a hand cursor, and raises the click event.
        /// </summary>
        const string STR_OPERATOR_ID = "OP:";

        /// <summary>
        /// Raised only for a clicked label whose text contains the operator marker, and it passes
        /// that label's full text.
        /// </summary>
        public event Action<string> eventSourceSinkTerminalLabelClick;

        /// <summary>
        /// Holds the three sink labels followed by the source label, and is shared by the handler
        /// subscription, UpdateTerminalInfos and Dispose.
        /// </summary>
        TextBlock[] m_txtBlockArrayCtrls = null;
        /// <summary>
        /// Set true at the end of the constructor even in offline mode, so Dispose also rechecks
        /// the mode before unsubscribing.
        /// </summary>
        bool m_txtSrcSnkMouseSubribeEvent = false;

		
        internal CVCSend_UserCtl(CALIBRATION_MODE calMode, Dictionary<uint, XmlNode> _interfaceIdToDefMap, uint cap_id, IParamDefinition statisticPidDef)
            : base(null)
        {
            InitializeComponent();
            _calMode = calMode;  
            _statisticPidDef = statisticPidDef;
			
            // Offline and unknown modes hide these blocks, and RTCRTM shows and clears them; any
            // other mode leaves them as the XAML defines them.
            _statArray = new TextBlock[]{m_statPeakLi, m_statPeakRi, m_statPeako, m_statNDVCNoise, m_statNDVCVol,
                                         m_statAGCLvl, m_statAGCGain, m_statAECCoup, m_statWNRPwr, m_statWNRPhase,
                                         m_statWNRFlag,m_statPeak3i,m_statPeak4i,m_statPeakRef,m_statFBCPwr,m_statNLPTier};

            if (_calMode == CALIBRATION_MODE.CM_OFFLINE || _calMode == CALIBRATION_MODE.CM_UNKNOWN) //Stat panel not required in Screening test Dialog.
            {
                foreach (TextBlock textblock in _statArray)
                {
                    textblock.Visibility = System.Windows.Visibility.Hidden;
                }
            }
			
            if (_calMode == CALIBRATION_MODE.CM_RTCRTM)
            {
                foreach (TextBlock textblock in _statArray)
                {
                    textblock.Visibility = System.Windows.Visibility.Visible;
                    textblock.Text = "";
                }
            }			

            m_bDisplayOverrideCtrl = false;
            {
                ToggleButton[] btn_array = new ToggleButton[] { m_tglBtnMC, m_tglBtnNS, m_tglBtnFDNLP, m_tglBtnCNG, 
                                                                m_tglBtnPEQ, m_tglBtnAEC, m_tglBtnNDVC,m_tglBtnAGC}; //WNR is deleted from the block list
                // The buttons are registered before SetModeColorInfo, whose last step refreshes
                // block backgrounds.
                SetBlockBtnArray(btn_array);
                SetModeColorInfo();

                m_txtBlockArrayCtrls = new TextBlock[] { m_textSink0, m_textSink1, m_textSink2, m_textSource0 };

                // The flag is still false at this point, so only the mode decides; in offline mode
                // the labels get no handlers and never act as links.
                if (!m_txtSrcSnkMouseSubribeEvent && _calMode != CALIBRATION_MODE.CM_OFFLINE)
                {
                    foreach (TextBlock txtBlockCtrl in m_txtBlockArrayCtrls)
                    {
                        txtBlockCtrl.MouseLeftButtonUp += new MouseButtonEventHandler(MouseLeftBtnUp_SrcSnkTexts);
                        txtBlockCtrl.MouseEnter += new MouseEventHandler(MouseEnter_SrcSnkTexts);
                        txtBlockCtrl.MouseLeave +=new MouseEventHandler(MouseLeave_SrcSnkTexts);
                    }
                }
                m_txtSrcSnkMouseSubribeEvent = true;
            }
        }		

        /// <summary>
        /// List of blocks that are always selected.
        /// </summary>
        public override List<string> GetAlwaysSelectedBlocks(Dictionary<uint, uint?> interfaceIdToVersionMap)
        {
            // Returns "Config" whatever versions the map holds.
            return new List<string> { "Config" };
        }

        private void m_selectAllCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            bool findChecked;
            bool replaceChecked;

            // IsChecked can be null, and null is treated like unchecked. For example, when the box
            // becomes checked, every unchecked button is checked; when it is cleared, every
            // checked button is unchecked.
            if (m_selectAllCheckBox.IsChecked != true)
            {
                findChecked = true;
                replaceChecked = false;
            }
            else
            {
                findChecked = false;
                replaceChecked = true;
            }

            // The wait cursor covers the bulk update and is restored to the arrow once it
            // finishes.
            Cursor = Cursors.Wait;

            ToggleButton[] _btnArray = GetBlockBtnArray();
            foreach (ToggleButton btnCtrl in _btnArray)
            {
                if (btnCtrl.IsChecked == findChecked)
                {
                    btnCtrl.IsChecked = replaceChecked;
                }
            }

            // Only the select path hands the buttons to UpdateBtnBlocksForSelection; clearing just
            // refreshes backgrounds.
            if (m_selectAllCheckBox.IsChecked == true)
            {
                //-- NOTE !!!!!! : CALIBRATION SPECIFIC
                UpdateBtnBlocksForSelection(_btnArray);

            }
            else
            {
                UpdateBtnBlockBackGround();
            }
            Cursor = Cursors.Arrow;

        }

        public void DisableEQCtrl()
        {
            // Only unchecks the PEQ button; no background refresh follows here.
            m_tglBtnPEQ.IsChecked = false;
        }

        private void SetModeColorInfo()
        {
            // Maps each mode to a colour group; Dictionary.Add throws on a repeated key, so each
            // mode may appear only once.
            Dictionary<int,EMODECOLOR> modeColorMap = new Dictionary<int,EMODECOLOR>();

            //-- NOTE !!!!!! : CALIBRATION SPECIFIC
            modeColorMap.Add((int)MODE.BYPASS, EMODECOLOR.MODE_LOWVOLUME_COLOR);
            modeColorMap.Add((int)MODE.MODE1, EMODECOLOR.MODE_LOWVOLUME_COLOR);
            modeColorMap.Add((int)MODE.MODE2, EMODECOLOR.MODE_STATIC_COLOR);
            modeColorMap.Add((int)MODE.MODE3, EMODECOLOR.MODE_FULL_COLOR);
            modeColorMap.Add((int)MODE.MODE4, EMODECOLOR.MODE_FULL_COLOR);
            modeColorMap.Add((int)MODE.MODE5, EMODECOLOR.MODE_MONITOR_COLOR);
            modeColorMap.Add((int)MODE.MODE6, EMODECOLOR.MODE_MONITOR_COLOR);
            modeColorMap.Add((int)MODE.MODE7, EMODECOLOR.MODE_STATIC_COLOR);

            SetModeColorValues(modeColorMap);
            // The control starts in BYPASS before backgrounds are first drawn.
            SetCurModeValue((int)MODE.BYPASS);
            

            UpdateBtnBlockBackGround();
        }

        public void UpdateTerminalInfos(List<string> lstInputTerminal, List<string> lstOutputTerminal)
        {
            // Labels are updated only when a list's count equals the base class's terminal count,
            // otherwise the old text stays. Because indexes 0 to 2 are read, a matching input list
            // must hold at least three entries.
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
            //Check if the label is due to an operator id.
            //If so, then indicate with an Underline and change the meaning for click event
            foreach (TextBlock txtBlockCtrl in m_txtBlockArrayCtrls)
            {
                if (txtBlockCtrl.Text.Contains(STR_OPERATOR_ID))
                {
                    txtBlockCtrl.TextDecorations = TextDecorations.Underline;
                    txtBlockCtrl.Foreground = new SolidColorBrush(Colors.DarkBlue);
                    txtBlockCtrl.ToolTip = "Click to display the Operator view.";
                }
            }
        }


        public void UpdateIndividualBlock(int curmode)
        {
            ToggleButton[] button = GetBlockBtnArray();
            // MODE3 greys the Comfort Noise and Acoustic Echo Cancellation buttons, and MODE4
            // colours only the first Automatic Gain Control button blue. Other modes change
            // nothing, and any button whose Content is not a TextBlock makes the cast throw.
            if (curmode == (int)MODE.MODE3)
            {
                foreach (ToggleButton toggleButton in button)
                {
                    var btnConLabel = (TextBlock)toggleButton.Content;
                    if ((btnConLabel.Text.Contains("Comfort Noise")) || (btnConLabel.Text.Contains("Acoustic Echo Cancellation")))
                    {
                        toggleButton.Background = new SolidColorBrush(Colors.LightGray);
                        toggleButton.Foreground = new SolidColorBrush(Colors.Black);
                    }
                }
            }
            else if (curmode == (int)MODE.MODE4)
            {
                foreach (ToggleButton toggleButton in button)
                {
                    var btnConLabel = (TextBlock)toggleButton.Content;
                    if (btnConLabel.Text.Contains("Automatic Gain Control"))
                    {
                        toggleButton.Background = new SolidColorBrush(Colors.Blue);
                        toggleButton.Foreground = new SolidColorBrush(Colors.White);
                        break;
                    }
                }
            }
            

        }
        void MouseLeftBtnUp_SrcSnkTexts(object sender, MouseButtonEventArgs e)
        {
            TextBlock txtBlockCtrl = (TextBlock) sender;
            // With no subscriber, a click does nothing; after raising the event the cursor is
            // reset because the hand cursor set on enter would otherwise remain.
            if (eventSourceSinkTerminalLabelClick != null)
            {
                if (txtBlockCtrl.Text.Contains(STR_OPERATOR_ID))
                {
                    eventSourceSinkTerminalLabelClick(txtBlockCtrl.Text);
                    Cursor = Cursors.Arrow;
                }
            }
        }

        void MouseEnter_SrcSnkTexts(object sender, MouseEventArgs e)
        {
            TextBlock txtBlockCtrl = (TextBlock)sender;
            if (txtBlockCtrl.Text.Contains(STR_OPERATOR_ID))
            {
                // The hand cursor marks clickable operator labels only; MouseLeave restores the
                // arrow under the same test.
                Cursor = Cursors.Hand;
            }
        }

        void MouseLeave_SrcSnkTexts(object sender, MouseEventArgs e)
        {
            TextBlock txtBlockCtrl = (TextBlock)sender;
            if (txtBlockCtrl.Text.Contains(STR_OPERATOR_ID))
            {
                Cursor = Cursors.Arrow;
            }
        }

        public void Dispose()
        {
            //un-subscribe the ws event handlers on dispose
            if (m_txtSrcSnkMouseSubribeEvent && _calMode != CALIBRATION_MODE.CM_OFFLINE)
            {
                foreach (TextBlock txtBlockCtrl in m_txtBlockArrayCtrls)
                {
                    txtBlockCtrl.MouseLeftButtonUp -= new MouseButtonEventHandler(MouseLeftBtnUp_SrcSnkTexts);
                    txtBlockCtrl.MouseEnter -= new MouseEventHandler(MouseEnter_SrcSnkTexts);
                    txtBlockCtrl.MouseLeave -= new MouseEventHandler(MouseLeave_SrcSnkTexts);
                }
            }
        }
    }
}
