/*
 * Shows a dialog that loads a master volume, eight auxiliary gains and eight channel trims from a
 * parameter definition, lets the user edit them while the override box is checked, and turns them
 * into a flat list of unsigned command words. The constructor fills the boxes through
 * DisplayGains, which matches each control's Uid to an element name. OK and Apply call CommitGains
 * only when the checkbox differs from its loaded state or some text box was edited. CommitGains
 * range-checks the boxes, encodes each gain and passes the list to SetControlMsgEvent subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.CVC_VOLUME_FeaturePlugin.View.UserControls
{
    /// <summary>
    /// Receives the full command word list built by CommitGains; its first word is the number of
    /// three-word parameter entries that follow.
    /// </summary>
    public delegate void SetControlMsgdelegate(List<uint> listcmdData);


    /// <summary>
    /// Interaction logic for OverrideVolumeUC.xaml
    /// </summary>
    public partial class OverrideVolumUC : Window
    {
        /// <summary>
        /// Channel label blocks in channel order, so index 0 is channel 1.
        /// </summary>
        TextBlock[] m_arrTextChannel;
        /// <summary>
        /// Aux gain boxes indexed by channel; CommitGains reads only the first m_numChannels of
        /// them, while RangeValidation checks all eight.
        /// </summary>
        TextBox[] m_arrTextBoxAuxGain;
        /// <summary>
        /// Channel trim boxes indexed by channel, read and checked the same way as the aux boxes.
        /// </summary>
        TextBox[] m_arrTextBoxChannelTrim;
        private IParamDefinition m_statParamDefinition;
        /// <summary>
        /// Inclusive dB bounds for master, aux and trim values; a value outside them sets a tooltip
        /// on its box and blocks the commit.
        /// </summary>
        private int MIN_GAIN_VAL = -96;
        private int MAX_GAIN_VAL = 96;
        /// <summary>
        /// Checkbox state as loaded by DisplayGains; OK and Apply compare the current state with it
        /// to detect a change.
        /// </summary>
        private bool m_bChkboxValue;
        /// <summary>
        /// Set by textChangedEventHandler on any edit; together with m_bChkboxValue it decides
        /// whether OK or Apply commit anything.
        /// </summary>
        private bool m_bTextChanged;
        private ushort m_numChannels;
        private int m_numChannelConnected;
        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="numChannel"></param>
        public OverrideVolumUC(ushort numChannel, IParamDefinition statParamDefinition ,int numChConnected)
        {
            InitializeComponent();
            // The arrays are built before DisplayGains, because setting IsChecked there can raise
            // Checked or Unchecked, whose handlers walk these arrays.
            m_arrTextChannel = new TextBlock[] { m_textChannel1, m_textChannel2, m_textChannel3, m_textChannel4, m_textChannel5, m_textChannel6, m_textChannel7, m_textChannel8 };
            m_arrTextBoxAuxGain = new TextBox[] { m_textBoxAuxGain1, m_textBoxAuxGain2, m_textBoxAuxGain3, m_textBoxAuxGain4, m_textBoxAuxGain5, m_textBoxAuxGain6, m_textBoxAuxGain7, m_textBoxAuxGain8 };
            m_arrTextBoxChannelTrim = new TextBox[] { m_textBoxChannelTrim1, m_textBoxChannelTrim2, m_textBoxChannelTrim3, m_textBoxChannelTrim4, m_textBoxChannelTrim5, m_textBoxChannelTrim6, m_textBoxChannelTrim7, m_textBoxChannelTrim8 };
            m_statParamDefinition = statParamDefinition;
            DisplayGains();
            m_numChannels = numChannel;
            m_numChannelConnected = numChConnected;
            int numChannel1 = 0;

            // Labels past the connected count are grayed. With numChConnected 3, indices 3 to 7
            // (channels 4 to 8) turn gray. Nothing is grayed when the connected count exceeds
            // numChannel.
            if (m_numChannelConnected <= m_numChannels)
            {
                foreach (TextBlock txtBlock in m_arrTextChannel)
                {
                    if (numChannel1 >= m_numChannelConnected)
                    {
                        txtBlock.Foreground = new SolidColorBrush(Colors.Gray);
                    }
                    numChannel1 = numChannel1 + 1;
                }
            }
        }


        private void OverrideVolChkBox_Checked(object sender, RoutedEventArgs e)
        {
            EnableGainCtrl(true);
        }

        private void OverrideVolChkBox_Unchecked(object sender, RoutedEventArgs e)
        {
            EnableGainCtrl(false);
        }

        /// <summary>
        /// Toggles the master, aux and trim boxes together; the post gain text is display-only and
        /// is not touched.
        /// </summary>
        private void EnableGainCtrl(bool bEnable)
        {
            m_textBoxMasterVolume.IsEnabled = bEnable;
            foreach (TextBox textboxctrl in m_arrTextBoxAuxGain)
            {
                textboxctrl.IsEnabled = bEnable;
            }
            foreach (TextBox textboxctrl in m_arrTextBoxChannelTrim)
            {
                textboxctrl.IsEnabled = bEnable;
            }
        }


        /// <summary>
        /// Formats the formula-converted value with the fixed-point "F" format, which uses the
        /// current culture's default number of decimal digits.
        /// </summary>
        private string GetValue(IBaseElement element)
        {
            string value = "";
            IConfigElement configElem = (element as IConfigElement);
            value = configElem.GetForumlaConvertedValue().ToString("F");

            return value;
        }

        /// <summary>
        /// Method to update GUI with current values of model element
        /// </summary>
        private void DisplayGains()
        {
            IBaseElement element = null;

            // Elements are found by matching their Name to a control's Uid, so the XAML Uids must
            // equal parameter names; a control with no matching element keeps its text.
            element = m_statParamDefinition.ElementsList.FirstOrDefault(item => (item as IConfigElement).Name == m_chkBoxOverrideVol.Uid);

            if (element != null)
            {
                IConfigElement configElem = (element as IConfigElement);
                string strValue = configElem.GetValue();

                // Any stored string containing the character 1 counts as checked.
                if (strValue.Contains("1"))
                {
                    m_chkBoxOverrideVol.IsChecked = true; // checked
                    m_bChkboxValue = true; // last value 
                }
                else
                {
                    m_chkBoxOverrideVol.IsChecked = false; // unchecked
                    m_bChkboxValue = false;
                }

                // The remaining values load only when the checkbox element was found.
                element = m_statParamDefinition.ElementsList.FirstOrDefault(item => (item as IConfigElement).Name == m_textPostGain.Uid);

                if (element != null)
                {
                    m_textPostGain.Text = "Post Gain " + GetValue(element) + " dB";
                }

                element = m_statParamDefinition.ElementsList.FirstOrDefault(item => (item as IConfigElement).Name == m_textBoxMasterVolume.Uid);

                if (element != null)
                {
                    m_textBoxMasterVolume.Text = GetValue(element);
                }

                foreach (TextBox textboxctrl in m_arrTextBoxAuxGain)
                {
                    element = m_statParamDefinition.ElementsList.FirstOrDefault(item => (item as IConfigElement).Name == textboxctrl.Uid);

                    if (element != null)
                    {
                        textboxctrl.Text = GetValue(element);
                    }
                }

                foreach (TextBox textboxctrl in m_arrTextBoxChannelTrim)
                {
                    element = m_statParamDefinition.ElementsList.FirstOrDefault(item => (item as IConfigElement).Name == textboxctrl.Uid);

                    if (element != null)
                    {
                        textboxctrl.Text = GetValue(element);
                    }
                }
            }
        }

        /// <summary>
        /// Method to commit gain values to model 
        /// </summary>
        /// <returns></returns>
        private bool CommitGains()
        {
            bool bResult = false;
            try
            {
                bool IsRangeValidMaxGain = false;
                bool IsRangeValidAuxGain = false;
                bool IsRangeValidChanTrim = false;

                //Range validations for master volume control 
                double dValue = Convert.ToDouble(m_textBoxMasterVolume.Text);
                if (dValue < MIN_GAIN_VAL || dValue > MAX_GAIN_VAL)
                {
                    m_textBoxMasterVolume.ToolTip = "Enter a number between" + MIN_GAIN_VAL + "and" + MAX_GAIN_VAL;
                    IsRangeValidMaxGain = false;
                }
                else
                {
                    IsRangeValidMaxGain = true;
                }

                //Range validations for Auxiliary Gain control 
                if (IsRangeValidMaxGain)
                {
                    IsRangeValidAuxGain = RangeValidation(m_arrTextBoxAuxGain);

                    //Range validations for Channel Trim control 
                    if (IsRangeValidAuxGain)
                    {
                        IsRangeValidChanTrim = RangeValidation(m_arrTextBoxChannelTrim);
                    }
                }

                if (IsRangeValidChanTrim && IsRangeValidAuxGain)
                {
                    // now proceed if the values are valid...

                    const int ch1MixerCoeffParamId = 48;

                    const int chanTrimParam1Id = 16;

                    // Layout is a count word, then one three-word entry per parameter (id or
                    // command word, delay word, value word). With m_numChannels 2 that gives a
                    // count of 5 and 16 words in all.
                    List<uint> m_cmdData = new List<uint>();

                    uint prependFlag = 0;

                    //Set command 
                    const uint cmdIdSetParamAsync = 0x021;
                    const int dCachDelay = -1;
                    const int dWriteDelay = 0;
                    // When the override is checked, 0x8000 is ORed into every id word, including
                    // the master's command word.
                    prependFlag = (m_chkBoxOverrideVol.IsChecked == true) ? 0x8000u : 0u;

                    //No. of parameters to Update
                    m_cmdData.Add((uint)(1 + 2 * m_numChannels));

                    // the flag is set only when the volume override is enabled
                    m_cmdData.Add(cmdIdSetParamAsync | prependFlag); // AMP command to set params
                                                                              //Master Gain
                    dValue = Convert.ToDouble(m_textBoxMasterVolume.Text);

                    // A negative gain gets -1 reinterpreted as 0xFFFFFFFF in the delay word; a
                    // zero or positive gain gets 0.
                    if (dValue < 0)
                        m_cmdData.Add(unchecked((uint)dCachDelay));
                    else
                        m_cmdData.Add(dWriteDelay);

                    //GC Direct arithmitic processing rather than external util method
                    //Value 60/db as per Android AUI
                    m_cmdData.Add((ushort)(dValue * 60));



                    //Aux gain control
                    for (uint i = 0; i < m_numChannels; i++)
                    {
                        // Precedence makes this (48 + i) | flag. For channel index 2 with the
                        // override on, that is 50 | 0x8000 = 0x8032.
                        m_cmdData.Add(ch1MixerCoeffParamId + i | prependFlag); // AMP command to set params
                        dValue = Convert.ToDouble(m_arrTextBoxAuxGain[i].Text);
                        
                        if (dValue < 0)
                            m_cmdData.Add(unchecked((uint)dCachDelay));
                        else
                            m_cmdData.Add(dWriteDelay);
                        //Value 60/db as per Android AUI
                        m_cmdData.Add((ushort)(dValue * 60));

                    }


                    //Channel Trim control
                    for (uint i = 0; i < m_numChannels; i++)
                    {
                        // Trim ids start at 16 for channel 1, so index 2 gives 18, again ORed with
                        // the flag.
                        m_cmdData.Add(chanTrimParam1Id + i | prependFlag); // AMP command to set params
                        dValue = Convert.ToDouble(m_arrTextBoxChannelTrim[i].Text);
                        if (dValue < 0)
                            m_cmdData.Add(unchecked((uint)dCachDelay));
                        else
                            m_cmdData.Add(dWriteDelay);
                        //Value 60/db as per Android AUI
                        m_cmdData.Add((ushort)(dValue * 60));

                    }

                    // Success is set before the event is raised, so success is reported and OK
                    // closes even when nothing is subscribed.
                    bResult = true;

                    if (SetControlMsgEvent != null)
                        SetControlMsgEvent(m_cmdData);
                }
            }
            catch(Exception ex)
            {
                Logger.Instance.Log(LogMsgTypes.Error, "VolumeCtrlFP", ex.ToString(), new string[0]);
            }
            return bResult;
        }

        public event SetControlMsgdelegate SetControlMsgEvent;


        private void textChangedEventHandler(object sender, TextChangedEventArgs args)
        {
            m_bTextChanged = true;
        }


        /// <summary>
        /// Method to handle OK button 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            bool checked1 = m_chkBoxOverrideVol.IsChecked.Value;
            // With neither the checkbox nor any text changed, nothing is committed and the dialog
            // stays open; it closes only after a successful commit.
            if (m_bChkboxValue != checked1 || m_bTextChanged)
            {
                if (CommitGains())
                {
                    this.Close();
                }
            }
        }


        /// <summary>
        /// Method to handle Cancel button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


        /// <summary>
        /// Method to handle Apply button 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            bool checked1 = m_chkBoxOverrideVol.IsChecked.Value;
            if (m_bChkboxValue != checked1 || m_bTextChanged)
            {
                // Apply commits without closing; the result is ignored, so a failure shows only as
                // a tooltip or a log entry.
                CommitGains();
            }
        }


        /// <summary>
        /// Method to do range validation 
        /// </summary>
        /// <param name="textBoxArrCtrls"></param>
        /// <returns></returns>
        private bool RangeValidation(TextBox[] textBoxArrCtrls)
        {
            // Checks every box in the array, whatever the channel count, and stops at the first
            // out-of-range value.
            bool result = true;
            double dValue = 0;
            foreach (TextBox textboxctrl in textBoxArrCtrls)
            {
                dValue = Convert.ToDouble(textboxctrl.Text);
                if (dValue < MIN_GAIN_VAL || dValue > MAX_GAIN_VAL)
                {
                    textboxctrl.ToolTip = "Enter a number between" + MIN_GAIN_VAL + "and" + MAX_GAIN_VAL;
                    result = false;
                    break;
                }
            }
            return result;
        }
    }
}
