/*
 * Shows a processing block's status and override controls and keeps its toggle buttons coloured by
 * its current mode. Statistics responses come in through UpdateStatisticPayloadToView, which
 * parses the payload of the statistics parameter ID into _statisticPidDef. It then stores the
 * CUR_MODE_CTRL value in m_iCurMode, rewrites each status text block from its format string and
 * passes a hex index to each override control. InitializeOverrideControls should run before
 * statistics arrive, so that override controls have their value lists and forward their events
 * through _sendControlMessage. Buttons given to SetBlockBtnArray get a colour from the mode-color
 * map when unchecked, or a gradient and shadow when checked, and ClearToggleButtonArrayInfo
 * unhooks them.
 */
namespace obviro.mm.avt.OBPM_Controls.KymeraUserControl
{
    using GenericControls.KymeraControls.OverrideUserControl;
    using FeaturePluginHost;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    using System.Windows.Media.Effects;
    using System.Xml;
    using System.Xml.Linq;
    using HelpWindowUtilsNS.WPFUtility;
    using UtilityLib.ConverterUtility;
    using UtilityLib.ParamDefinitionNS;

    /// <summary>
    /// BaseKymeraUserControl.
    /// </summary>
    public class BaseKymeraUserCtl : BaseTopologyUserCtl
    {        
        /// <summary>
        /// Send statistics key value pair to KPB module. 
        /// </summary>
        public Action<uint, string, string> _sendControlMessage;

        /// <summary>
        /// Statistics pid definition.
        /// </summary>
        protected IParamDefinition _statisticPidDef;

        /// <summary>
        /// Block status information which comes in statistics response. 
        /// </summary>
        protected TextBlock[] _statArray;

        /// <summary>
        /// Array which holds the override controls.
        /// </summary>
        protected OverrideControl[] _overrideArray;

        /// <summary>
        /// holds calibration mode.
        /// </summary>
        protected CALIBRATION_MODE _calMode;

        /// <summary>
        /// Control Override Control Display Status.
        /// </summary>
        protected bool m_bDisplayOverrideCtrl;

        /// <summary>
        /// Number of sink terminal the module.
        /// </summary>
        protected uint m_iNumSinkTerminal;

        /// <summary>
        /// Number of source terminal the module.
        /// </summary>
        protected uint m_iNumSourceTerminal;

        /// <summary>
        /// holds the current cur mode value of this block.
        /// </summary>
        protected int m_iCurMode;

        /// <summary>
        ///  holds the mode to color mapping value.
        /// </summary>
        private Dictionary<int, EMODECOLOR> m_modeColorMap;

        /// <summary>
        /// Holds the toggle button blocks.
        /// </summary>
        private ToggleButton[] m_TglBlockButtonArray;


        /// <summary>
        /// Initializes a new instance of the <see cref="BaseKymeraUserCtl"/> class.
        /// </summary>
        /// <param name="toolTipProvider">ToolTipProvider.</param>
        protected BaseKymeraUserCtl(IToolTipProvider toolTipProvider)
            : base(toolTipProvider)
        {            
            _toolTipProvider = toolTipProvider;
            // Override controls are shown by default, so UpdateStatisticPayloadToView updates them
            // unless this flag is cleared.
            m_bDisplayOverrideCtrl = true;
            m_iNumSinkTerminal = 0;
            m_iNumSourceTerminal = 0;
            m_iCurMode = 0;
            // Stays null until a subclass fills it, and every reader here checks for null before
            // iterating.
            _overrideArray = null;
            // Starts empty, so UpdateBtnBlockBackGround finds no mode entry and leaves the buttons
            // untouched until SetModeColorValues supplies a non-empty map.
            m_modeColorMap = new Dictionary<int, EMODECOLOR>();
        }

        /// <summary>
        /// Update control collection with xmlParams from set Params.
        /// </summary>
        /// <param name="xmlWithPid">Pid info with value.</param>
        /// <returns>True on Success.</returns>
        public virtual bool UpdatePayloadToView(XmlNode xmlWithPid)
        {
            // The base control maps no parameters to the view, and false tells the caller nothing
            // was applied.
            return false;
        }

        /// <summary>
        /// Update control collection with xmlParams from statistics response.
        /// </summary>
        /// <param name="moduleID">ModuleId.</param>
        /// <param name="interfaceIdToPayloadMap">Pid to payload Map.</param>
        public virtual void UpdateStatisticPayloadToView(uint moduleID, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            // Nothing can be shown until both the statistics definition and the status text block
            // array have been set.
            if (_statisticPidDef == null || _statArray == null)
            {
                return;
            }

            // A response that has no payload for this control's statistics parameter ID is ignored
            // entirely.
            if (!interfaceIdToPayloadMap.ContainsKey(_statisticPidDef.ParamId))
            {
                return;
            }

            string errMsg = string.Empty;
            // A parse failure is only logged at debug level, and the method still reads whatever
            // values ElementsList holds afterwards.
            if (!_statisticPidDef.ParsePayload(interfaceIdToPayloadMap[_statisticPidDef.ParamId], out errMsg))
            {
                Diagnostics.Logging.Logger.Instance.Log(Diagnostics.Logging.LogLevels.Debug, Diagnostics.Logging.LogMsgTypes.Information, "BaseKymeraUserCtl", errMsg);
            }

            // retrieve the cmd message sent toggle button state.
            var val = _statisticPidDef.ElementsList.FirstOrDefault(item => (item as IConfigElement).Name == "CUR_MODE_CTRL");
            if (val != null)
            {
               var curModeElement = val as IConfigElement;
               if (curModeElement != null)
               {
                   // The mode string is converted with ConvertStrValToInt16 and cached in
                   // m_iCurMode, which UpdateBtnBlockBackGround uses as the key into the
                   // mode-color map.
                   int newCurModeValue = ConverterUtils.ConvertStrValToInt16(curModeElement.GetValue());
                   if (m_iCurMode != newCurModeValue)
                   {
                       m_iCurMode = newCurModeValue;
                   }
               }
            }

            if (_statArray != null)
            {
                // Each status text block is matched to a statistics element by its Uid, and a
                // block with no matching element keeps its previous text.
                foreach (var t in _statArray)
                {
                    var element = _statisticPidDef.ElementsList.FirstOrDefault(item => (item as IConfigElement).Name == t.Uid);
                    if (element != null)
                    {
                        string strVal = GetValueString(element);

                        // The Tag holds a composite format string: a Tag of "Gain: {0}" with the
                        // formatted value "3.50 dB" gives "Gain: 3.50 dB", so every text block
                        // needs a non-null Tag.
                        t.Text = string.Format(t.Tag.ToString(), strVal);
                    }
                }
            }

            // When the flag is false the override controls are left as they were, even though the
            // statistics were parsed.
            if (m_bDisplayOverrideCtrl)
            {
                int controlIndex = 0;
                if (_overrideArray != null)
                {
                    foreach (var u in _overrideArray)
                    {
                        // The index is reset for each control, so a control never inherits the
                        // previous control's value.
                        controlIndex = 0;
                        var element = _statisticPidDef.ElementsList.FirstOrDefault(item => (item as IConfigElement).Name == u.Uid);
                        if (element != null)
                        {
                            var elemRes = element as IConfigElement;
                            if (element != null)
                            {
                                // The element value is parsed as base 16, so "1A" or "0x1A" gives
                                // 26, and text that is not hex throws a FormatException.
                                controlIndex = Convert.ToInt32(elemRes.GetValue(), 16);
                            }

                            // The module ID and the Uid text go with the index, so the control can
                            // tell which block and which statistic the update is for.
                            u.UpdateControlIndex(moduleID, u.Uid.ToString(CultureInfo.InvariantCulture), controlIndex);
                        }
                    }

                    System.Threading.Thread.Sleep(350);
                }
            }
        }

        /// <summary>
        /// Retrieve paylods for setParams from control collections.
        /// </summary>
        /// <param name="PID_DataMap">Pid to data map.</param>
        /// <returns>True on Success.</returns>
        public virtual bool GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            // The base control produces no payload map, so callers receive null together with
            // false.
            PID_DataMap = null;
            return false;
        }

        /// <summary>
        /// Initialize Override controls in control collection.
        /// </summary>
        /// <param name="moduleID">ModuleId.</param>
        /// <param name="ctrlStringsValueMap">ctrlStringsValueMap.</param>
        /// <param name="statsymBolIndexMap">statsymBolIndexMap.</param>
        /// <param name="sendMessage">sendMessage.</param>
        public virtual void InitializeOverrideControls(uint moduleID, Dictionary<string, Dictionary<string, ushort>> ctrlStringsValueMap, Dictionary<string, ushort> statsymBolIndexMap, Action<uint, string, string> sendMessage)
        {
            // The callback is stored even when there are no override controls, so
            // OnOverrideControlMessage can forward messages anyway.
            _sendControlMessage = sendMessage;
            if (_overrideArray != null && ctrlStringsValueMap != null)
            {
                foreach (var viewcontrol in _overrideArray)
                {
                    // The string-to-value map is looked up by the control's Uid, and a control
                    // with no entry is neither initialized nor subscribed.
                    var ctrlStringValues = ctrlStringsValueMap.FirstOrDefault(item => item.Key == viewcontrol.Uid.ToString(CultureInfo.InvariantCulture)).Value;
                    if (ctrlStringValues != null)
                    {
                        var uid = viewcontrol.Uid.ToString(CultureInfo.InvariantCulture);
                        // The symbol index stays -1 when statsymBolIndexMap has no entry for this
                        // Uid.
                        int symbolIndex = -1;
                        if (statsymBolIndexMap.ContainsKey(uid))
                        {
                            symbolIndex = statsymBolIndexMap[uid];
                        }
                        // Only the display strings, which are the keys of the inner map, are
                        // passed on, and their ushort values are not.
                        viewcontrol.InitializeOverrideViewControl(moduleID, uid, ctrlStringValues.Keys.ToList(), symbolIndex);
                        // Each call adds another subscription, so calling this method twice on the
                        // same controls forwards every control event twice.
                        viewcontrol.SendControlEvent += OnOverrideControlMessage;
                    }
                }
            }
        }

        /// <summary>
        /// OnOverrideControlMessage to update the _statisticPidDef parameters.
        /// </summary>
        /// <param name="moduleId">moduleId.</param>
        /// <param name="Control">Control.</param>
        /// <param name="Value">Value.</param>
        public virtual void OnOverrideControlMessage(uint moduleId, string Control, string Value)
        {
            // Until InitializeOverrideControls has supplied a delegate, control events are dropped
            // here without any effect.
            if (_sendControlMessage != null)
            {
               _sendControlMessage(moduleId, Control, Value);
            }
        }
        #region private inherited methods

        /// <summary>
        /// GetValueString
        /// </summary>
        /// <param name="element">element</param>
        /// <returns>Value string</returns>
        private string GetValueString(IBaseElement element)
        {
            // A null element yields an empty string, so the status text block shows its format
            // with an empty value.
            if (element == null)
            {
                return string.Empty;
            }

            string valueStr = string.Empty;
            var configElem = element as IConfigElement;
            // The display type picks how the raw element value is turned into text, and most
            // branches append a space and the unit string.
            switch (configElem.DisplayType)
            {
                case DISPLAY_TYPE.DB_TEXTBOX:

                    // The dB value uses the "F" format, which gives two decimals by default, so
                    // 3.5 becomes "3.50" followed by the unit.
                    double refValue = configElem.GetDbValue();
                    valueStr = refValue.ToString("F");
                    valueStr = valueStr + " " + configElem.GetUnitString();
                    break;
                case DISPLAY_TYPE.BITFIELD:
                    // Bitfield children are XML elements, and there are two routes: if a child
                    // named BITFIELD exists, every child is read as a mask equation; otherwise one
                    // RANGE_LIST child maps the whole value to a single name.
                    if (((IConfigurableElement)element).Children != null)
                    {
                        var bitfield = ((IConfigurableElement)element).Children.FirstOrDefault(item => item.Name == "BITFIELD");
                        if (bitfield != null)
                        {
                            int integerElemValue = ConverterUtils.ConvertStringToI32(configElem.GetValue());
                            valueStr = string.Empty;
                            foreach (XElement bitfieldequation in ((IConfigurableElement)element).Children)
                            {
                                // Every child iterated here must carry a bitMask attribute,
                                // because a missing attribute throws when .Value is read.
                                int intbitMask = ConverterUtils.ConvertStringToI32(bitfieldequation.Attribute("bitMask").Value);
                                var rangelist = bitfieldequation.Elements().FirstOrDefault(item => item.Name == "RANGE_LIST");
                                if (rangelist != null)
                                {
                                    foreach (var range in rangelist.Elements())
                                    {
                                        string rvalue = string.Empty;
                                        if (range.Attribute("value") != null)
                                        {
                                            rvalue = range.Attribute("value").Value;
                                            // With an element value of 0x35 and a mask of 0xF0,
                                            // 0x35 & 0xF0 gives 0x30, and shifting that right by 4
                                            // gives 3, so only a range entry with value 3 matches.
                                            int intValue = ConverterUtils.ConvertStringToI32(rvalue);
                                            var name = range.Attribute("name");
                                            // The shift amount is the position of the mask's
                                            // lowest set bit, so mask 0x4 shifts by 2 and mask
                                            // 0xF0 shifts by 4.
                                            if (intValue == ((integerElemValue & intbitMask) >> LowestSetBitPosition(intbitMask)) && name != null)
                                            {
                                                // Names that match across several equations are
                                                // joined with commas, for example "A,B", in the
                                                // order of the children.
                                                if (valueStr == string.Empty)
                                                {
                                                    valueStr = name.Value;
                                                }
                                                else
                                                {
                                                    valueStr = valueStr + "," + name.Value;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without a BITFIELD child, the whole element value is compared
                            // against the entries of the first RANGE_LIST child.
                            var rangelist = ((IConfigurableElement)element).Children.FirstOrDefault(item => item.Name == "RANGE_LIST");
                            if (rangelist != null)
                            {
                                foreach (var range in rangelist.Elements())
                                {
                                    string rvalue = string.Empty;
                                    if (range.Attribute("value") != null)
                                    {
                                        rvalue = range.Attribute("value").Value;

                                        // Convert.ToInt32 reads the range value as decimal only;
                                        // if several entries match, the last one wins, and if none
                                        // match the result is empty.
                                        if (Convert.ToInt32(rvalue) == ConverterUtils.ConvertStringToI32(configElem.GetValue()))
                                        {
                                            if (range.Attribute("name") != null)
                                            {
                                                valueStr = range.Attribute("name").Value;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    break;
                case DISPLAY_TYPE.QFORMATTED_VALUE:
                    double value;
                    // A Q-formatted value is shown with three decimals, so 0.5 becomes "0.500",
                    // and the text stays empty if the conversion reports failure.
                    if (configElem.GetQFormattedValue(out value))
                    {
                        valueStr = string.Format("{0:F3}", value);
                    }

                    break;
                case DISPLAY_TYPE.FORMULA:
                    // The formula result is shown with two decimals, followed by a space and the
                    // unit.
                    valueStr = configElem.GetForumlaConvertedValue().ToString("F");
                    valueStr = valueStr + " " + configElem.GetUnitString();
                    break;                    
                default:
                    // The raw value string is shown unchanged, so a trailing space is left when
                    // the unit string is empty.
                    valueStr = configElem.GetValue();
                    valueStr = valueStr + " " + configElem.GetUnitString();
                    break;
            }

            return valueStr;
        }

        /// <summary>
        /// Returns the position of the lowest set bit of the mask, or 0 when the mask is 0.
        /// </summary>
        /// <param name="mask">mask</param>
        /// <returns>Bit position.</returns>
        private static int LowestSetBitPosition(int mask)
        {
            // The mask is reinterpreted as unsigned so the right shift brings in zeros; a mask of
            // 0x80000000 (int.MinValue) then gives 31.
            uint bits = unchecked((uint)mask);
            int position = 0;
            // The loop shifts until bit 0 is set: mask 0x18 shifts three times and returns 3, and
            // a mask of 0 skips the loop and returns 0.
            while (bits != 0 && (bits & 1) == 0)
            {
                bits >>= 1;
                position++;
            }

            return position;
        }

        #endregion private inherited methods

        /// <summary>
        /// Returns Override Ctrl Display Status.
        /// </summary>
        /// <returns>val.</returns>
        public bool GetOverrideCtrlDisplayStatus()
        {
            return m_bDisplayOverrideCtrl;
        }

        /// <summary>
        /// GetStatParamDefinition
        /// </summary>
        /// <returns>statisticsDef</returns>
        public IParamDefinition GetStatParamDefinition()
        {
            return _statisticPidDef;
        }

        /// <summary>
        /// GetStatValue
        /// </summary>
        /// <param name="statName">Parameter name.</param>
        /// <returns>CurMode value.</returns>
        public int GetStatValue(string statName)
        {
            // 0 is returned when there is no statistics definition or no element named statName.
            int curMode = 0;
            if (_statisticPidDef != null)
            {
                var curModeVal = _statisticPidDef.ElementsList.FirstOrDefault(item => (item as IConfigElement).Name == statName);
                if (curModeVal != null)
                {
                    var curModeValue = curModeVal as IConfigElement;
                    if (curModeValue != null)
                    {
                        // The value is parsed as hex, so "10" returns 16;
                        // UpdateStatisticPayloadToView converts CUR_MODE_CTRL with
                        // ConvertStrValToInt16 instead.
                        curMode = Convert.ToInt32(curModeValue.GetValue(), 16);
                    }
                }
            }

            return curMode;
        }

        /// <summary>
        /// GetCurModeValue method returns the cmd message sent state.
        /// </summary>
        /// <returns>the current cur Mode Value.</returns>
        public int GetCurModeValue()
        {
            // This is the last mode read from statistics or set through SetCurModeValue.
            return m_iCurMode;
        }

        /// <summary>
        /// SetCurModeValue method to update the cur mode control value.
        /// </summary>
        /// <param name="curmodeValue">the current cur mode value.</param>
        public void SetCurModeValue(int curmodeValue)
        {
            // Only the stored value changes, and button colours follow only when
            // UpdateBtnBlockBackGround is called.
            m_iCurMode = curmodeValue;
        }

        /// <summary>
        /// The leading number of a terminal label (all its leading digits): 12 for "12 OP:...".
        /// </summary>
        protected static int GetTerminalIndex(string terminal)
        {
            // Leading characters are taken while Char.IsNumber holds and folded as n * 10 + digit,
            // so "12 OP" gives 1*10+2 = 12, and a label with no leading digit gives 0.
            return terminal.TakeWhile(Char.IsNumber).Aggregate(0, (n, c) => n * 10 + (int)Char.GetNumericValue(c));
        }

        /// <summary>
        /// Gets the Block Button Array.
        /// </summary>
        /// <returns>the button array.</returns>
        public ToggleButton[] GetBlockBtnArray()
        {
            return m_TglBlockButtonArray;
        }

        /// <summary>
        /// Sets the Block Button Array.
        /// </summary>
        /// <param name="btnArray">the button array.</param>
        public void SetBlockBtnArray(ToggleButton[] btnArray)
        {
            m_TglBlockButtonArray = btnArray;
            // Each call adds Click handlers, and ClearToggleButtonArrayInfo removes them, so
            // btnArray must be non-null.
            foreach (var toggleBtn in m_TglBlockButtonArray)
            {
                toggleBtn.Click += BlockToggleBtn_Click;
            }
        }

        /// <summary>
        /// event handler for block toggle button.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">e</param>
        private void BlockToggleBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var curButton = sender as System.Windows.Controls.Primitives.ToggleButton;
            // A checked button gets the selection look on its own, while unchecking repaints every
            // unchecked button in the mode colour.
            bool isChecked = (bool)curButton.IsChecked;
            if (isChecked)
            {
                UpdateBtnBlocksForSelection(new System.Windows.Controls.Primitives.ToggleButton[] { curButton });
            }
            else
            {
                UpdateBtnBlockBackGround();
            }
        }

        /// <summary>
        /// SetModeColorValues method sets the ModeColorValues.
        /// </summary>
        /// <param name="modeColorValue">the button array.</param>
        public void SetModeColorValues(Dictionary<int, EMODECOLOR> modeColorValue)
        {
            // A null or empty map is ignored, and the previous map stays in use.
            if (modeColorValue != null && modeColorValue.Count > 0)
            {
                m_modeColorMap = modeColorValue;
            }
        }

        /// <summary>
        /// GetModeColor gets the color foe the modeval.
        /// </summary>
        /// <param name="modecolor">modeval.</param>
        /// <param name="btncolor">the button color.</param>
        private void GetModeColor(EMODECOLOR modecolor, out System.Windows.Media.Color btncolor)
        {
            // Pink is the colour for any mode value without its own case, and several modes share
            // a colour.
            btncolor = System.Windows.Media.Colors.Pink;
            switch (modecolor)
            {
                case EMODECOLOR.MODE_STATIC_COLOR:
                    btncolor = System.Windows.Media.Colors.Pink;
                    break;
                case EMODECOLOR.MODE_OFFLINE_COLOR:
                    btncolor = System.Windows.Media.Colors.Pink;
                    break;
                case EMODECOLOR.MODE_MUTE_COLOR:
                    btncolor = System.Windows.Media.Colors.LightGray;
                    break;
                case EMODECOLOR.MODE_STANDBY_COLOR:
                    btncolor = System.Windows.Media.Colors.White;
                    break;
                case EMODECOLOR.MODE_FULL_COLOR:
                    btncolor = System.Windows.Media.Colors.Blue;
                    break;
                case EMODECOLOR.MODE_MONITOR_COLOR:
                    btncolor = System.Windows.Media.Colors.Blue;
                    break;
                case EMODECOLOR.MODE_LOWVOLUME_COLOR:
                    btncolor = System.Windows.Media.Colors.Blue;
                    break;
                case EMODECOLOR.MODE_PASSTHRU_COLOR:
                    btncolor = System.Windows.Media.Colors.LightGray;
                    break;
                case EMODECOLOR.MODE_PASSTHRU_LEFT_COLOR:
                    btncolor = System.Windows.Media.Colors.LightGray;
                    break;
                case EMODECOLOR.MODE_PASSTHRU_RIGHT_COLOR:
                    btncolor = System.Windows.Media.Colors.White;
                    break;
                case EMODECOLOR.MODE_PASSTHRU_MIC3_COLOR:
                    btncolor = System.Windows.Media.Colors.White;
                    break;
                case EMODECOLOR.MODE_PASSTHRU_MIC4_COLOR:
                    btncolor = System.Windows.Media.Colors.White;
                    break;
                case EMODECOLOR.MODE_PURGE_DATA_COLOR:
                    btncolor = System.Windows.Media.Colors.DarkGray;
                    break;
                default:
                    btncolor = System.Windows.Media.Colors.Pink;
                    break;
            }
        }

        /// <summary>
        /// UpdateBtnBlock method update BackGround.
        /// </summary>
        public void UpdateBtnBlockBackGround()
        {
            SolidColorBrush btnBrushColor = null;
            if (m_TglBlockButtonArray != null)
            {
                // No brush is made when the current mode has no entry in the map, and then the
                // buttons keep their current look.
                if (m_modeColorMap.ContainsKey(m_iCurMode))
                {
                    EMODECOLOR curbtnmode = m_modeColorMap[m_iCurMode];

                    System.Windows.Media.Color curbtncolor;
                    GetModeColor(curbtnmode, out curbtncolor);
                    btnBrushColor = new SolidColorBrush(curbtncolor);
                }

                if (btnBrushColor != null)
                {
                    foreach (var curButton in m_TglBlockButtonArray)
                    {
                        // Checked buttons are skipped so that they keep their selection gradient
                        // and shadow.
                        if (curButton.IsChecked == false && btnBrushColor != null)
                        {
                            // A blue background gets white text, and every other colour gets black
                            // text.
                            if (btnBrushColor.Color == System.Windows.Media.Colors.Blue)
                            {
                                // To make the blue floor a white font.
                                curButton.Foreground = new SolidColorBrush(System.Windows.Media.Colors.White);
                            }
                            else
                            {
                                // To make the backgroud a black font.
                                curButton.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                            }

                            curButton.Background = btnBrushColor;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// UpdateBtnBlock method to udpdate btn on selecttion on from block.
        /// </summary>
        /// <param name="text">Value string.</param>
        public void UpdateFormBlockforSelection(string text)
        {
            // The first button whose content text contains the given text is styled, but only if
            // it is checked, because UpdateBtnBlocksForSelection skips unchecked buttons; the
            // button array must already be set.
            foreach (var toggleBtn in m_TglBlockButtonArray)
            {
                string toggleBtnTxt = toggleBtn.Content.ToString();
                if (toggleBtnTxt.Contains(text))
                {
                    UpdateBtnBlocksForSelection(new System.Windows.Controls.Primitives.ToggleButton[] { toggleBtn });
                    break;
                }
            }
        }

        /// <summary>
        /// UpdateBtnBlocksForSelection method to udpdate btn on selecttion.
        /// </summary>
        /// <param name="btnArray">the button array.</param>
        public void UpdateBtnBlocksForSelection(ToggleButton[] btnArray)
        {
            Brush brushbackground;
            Effect btneffect;
            // A new brush and a new effect are built on every call, so the buttons never share one
            // instance.
            GetButtonEffectsforSelection(out brushbackground, out btneffect);

            if (brushbackground != null && btneffect != null)
            {
                foreach (var curButton in btnArray)
                {
                    // Unchecked buttons in the passed array are left untouched.
                    if (curButton.IsChecked == true)
                    {
                        // To make the backgroud a black font.
                        curButton.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                        curButton.Effect = btneffect;
                        curButton.Background = brushbackground;
                    }
                }
            }
        }

        /// <summary>
        /// To get values for updating the UI after on selecttion.
        /// </summary>
        /// <param name="brushbackground">brushbackground.</param>
        /// <param name="btneffect">the button color.</param>
        private void GetButtonEffectsforSelection(out Brush brushbackground, out Effect btneffect)
        {
            // The gradient runs top to bottom: the first colour fills the upper half up to 0.5,
            // then blends into the second colour at the bottom.
            var brush = new System.Windows.Media.LinearGradientBrush();
            brush.EndPoint = new System.Windows.Point(0.5, 1);
            brush.MappingMode = System.Windows.Media.BrushMappingMode.RelativeToBoundingBox;
            brush.StartPoint = new System.Windows.Point(0.5, 0);
            var gp1 = new System.Windows.Media.GradientStop(System.Windows.Media.Color.FromRgb(28, 145, 226), 0.5);
            var gp2 = new System.Windows.Media.GradientStop(System.Windows.Media.Color.FromRgb(240, 248, 255), 1);
            brush.GradientStops.Add(gp1);
            brush.GradientStops.Add(gp2);
            // The drop shadow is offset 5 units in the -40 degree direction.
            var shadow = new System.Windows.Media.Effects.DropShadowEffect();
            shadow.Color = System.Windows.Media.Color.FromRgb(0, 0, 139);
            shadow.Direction = -40;
            shadow.ShadowDepth = 5;            
            brushbackground = brush;
            btneffect = shadow;
        }

        /// <summary>
        /// ClearToggleButtonArryInfo method to safely clean the toggle button info.
        /// </summary>
        public void ClearToggleButtonArrayInfo()
        {
            if (m_TglBlockButtonArray != null)
            {
                // Unsubscribe the toggle button event handler.
                foreach (var toggleBtn in m_TglBlockButtonArray)
                {
                    // The handlers are unhooked first, so clicks on buttons that outlive this
                    // control no longer call back into it.
                    toggleBtn.Click -= BlockToggleBtn_Click;
                }

                // Array.Clear sets every element to null, but the field still refers to the now
                // cleared array.
                Array.Clear(m_TglBlockButtonArray, 0, m_TglBlockButtonArray.Length);
            }
        }
    }
}
