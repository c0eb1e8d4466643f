/*
 * Shows two 32-bit configuration words, indexed 0 (HFK) and 1 (DMSS), as rows of toggle buttons,
 * one button per bypass bit, and keeps each word's value as hex text for binding. Fixed
 * bit-name-to-mask tables come from SetBitNameBitMask. SetModeXmlElement adds bypass names,
 * descriptions and checked/unchecked values, and SetModeConfigInfo adds display groups, admin-only
 * bits and link lists. AddModeConfigItem and RemoveModeConfigItem then lay out buttons for the
 * active groups. UpdateModeValue loads both words from a device payload and sets the buttons. A
 * user click sets or clears the bit, raises OnModeValueModified and enables or disables linked
 * buttons; the mask text in each button's Tag ties all of these steps together.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using obviro.mm.avt.Diagnostics.Logging;
using System;
using System.Windows.Media;
using System.Linq.Expressions;
using System.Linq;
using System.Xml.Linq;
using obviro.mm.avt.OBPM_Controls.KymeraUserControl;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.CVCSendFeaturePlugin.CalibrationView.Views.FlagControls
{
    /// <summary>
    /// Interaction logic for ModeControl.xaml
    /// </summary>
    internal partial class ModeControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Key looked up in the link map given to SetModeConfigInfo; its lists name DMSS bits that
        /// an HFK button click enables or disables.
        /// </summary>
        public const string STR_HFK_DMSS_KEY = "HFK_DMSS";
        /// <summary>
        /// Index values used as the `which` argument and as indexes into _modeValueText and
        /// _buttonArray, so 0 must stay HFK and 1 DMSS in both arrays.
        /// </summary>
        private int HKF_CONFIG = 0;
        private int DMSS_CONFIG = 1;
        /// <summary>
        /// Keys into the maps passed to SetModeConfigInfo; the HFK key is also the substring that
        /// marks a toggle button's Name as belonging to the HFK row.
        /// </summary>
        public string STR_HFK_CONFIG_KEY = "HFK";
        public string STR_DMSS_CONFIG_KEY = "DMSS";
        private const string _LOGTAG = "CVC_SEND_SPECVIEW";
        /// <summary>
        /// Event raised when the value of flag bits is changed
        /// </summary>
        public event Action<string, int, bool> OnModeValueModified;
        /// <summary>
        /// Current value of each word as text, index 0 for HFK and 1 for DMSS; clicks parse it,
        /// change one bit and write it back.
        /// </summary>
        private string[] _modeValueText;
        /// <summary>
        /// Setting the property raises PropertyChanged, but writing the array element directly (as
        /// UpdateCheckBoxStatus does) does not.
        /// </summary>
        public string HFKModeValueText
        {
            get
            {
                return _modeValueText[HKF_CONFIG];
            }
            set
            {
                _modeValueText[HKF_CONFIG] = value;
                RaisePropertyChanged("HFKModeValueText");
            }
        }
        public string DMSSModeValueText
        {
            get
            {
                return _modeValueText[DMSS_CONFIG];
            }
            set
            {
                _modeValueText[DMSS_CONFIG] = value;
                RaisePropertyChanged("DMSSModeValueText");
            }
        }
        /// <summary>
        /// Property Changed Event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// This flag is used to ingnore the Checked and UnChecked Events
        /// raised during the programmatic UI update
        /// </summary>
        private bool _ignoreEvents;
        private uint _moduleId;
        /// <summary>
        /// Two rows of buttons, [0] with 12 HFK buttons and [1] with 8 DMSS buttons; layout fills
        /// them in order from index 0, and each Tag holds the bit mask text.
        /// </summary>
        private ToggleButton[][] _buttonArray;
        private List<string> _listHFKBlockNames;
        /// <summary>
        /// Bit names shown only in advance view; their buttons start collapsed and
        /// DisplayAdvanceViewforHFK shows or hides them.
        /// </summary>
        private List<string> _lstHFKAdminConfigBitField;
        /// <summary>
        /// Bypass bit name from the XML mapped to its mask text; used to find the caption for the
        /// button that carries that mask.
        /// </summary>
        private Dictionary<string, string> _mapHFKBypassNameBitMask;
        private Dictionary<string, string> _mapHFKBypassNameDescription;
        /// <summary>
        /// Fixed bit-name-to-mask table built in SetBitNameBitMask; mask text here is compared as
        /// text with button Tags.
        /// </summary>
        private Dictionary<string, string> _mapHFKBitNameBitMask;
        /// <summary>
        /// Display group name mapped to the bit names its buttons show, as set by
        /// SetModeConfigInfo.
        /// </summary>
        private Dictionary<string, List<string>> _mapHFKdisplayGroupModeNames;
        /// <summary>
        /// Bit name mapped to its range list, which holds the values that mean checked and
        /// unchecked for that bit's field.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> _mapHFKBitNameRangelist;
        /// <summary>
        /// Bit name mapped to the other HFK bit names whose buttons are disabled while it is
        /// checked.
        /// </summary>
        private Dictionary<string, List<string>> _mapHFKLinkBitNamelstBitNames;

        private List<string> _listDMSSBlockNames;
        private List<string> _lstDMSSAdminConfigBitField;
        private Dictionary<string, string> _mapDMSSBitNameBitMask;
        private Dictionary<string, string> _mapDMSSBypassNameBitMask;
        private Dictionary<string, string> _mapDMSSBypassNameDescription;
        private Dictionary<string, List<string>> _mapDMSSdisplayGroupModeNames;
        private Dictionary<string, Dictionary<string, string>> _mapDMSSBitNameRangelist;
        private Dictionary<string, List<string>> _mapDMSSLinkBitNamelstBitNames;
        /// <summary>
        /// HFK bit name mapped to DMSS bit names whose buttons the HFK click enables or disables,
        /// used only with more than one mic.
        /// </summary>
        private Dictionary<string, List<string>> _mapHFKDMSSLinkBitNamelstBitNames;
        /// <summary>
        /// Stays 0 until SetNumMics runs, so every `&gt; 1` test skips DMSS work until then.
        /// </summary>
        private int m_iNumMics;
        /// <summary>
        /// When true, layout also shows admin-only buttons for newly added groups.
        /// </summary>
        bool _bAdvanceView = false;

        /// <summary>
        /// Constructor
        /// </summary>   
        public ModeControl(uint moduleId)
        {
            // Generated components must exist before the button fields below are read into arrays.
            InitializeComponent();
            this._moduleId = moduleId;

            // Bindings inside the control resolve against this instance, so the bound value texts
            // follow PropertyChanged.
            this.DataContext = this;

            // Array order fixes the layout order: DisplayHKFByPassCtrl assigns bits to these
            // buttons by position.
            ToggleButton[] hfkflagValueButtonArray1 = new ToggleButton[]{ m_TglBtnHFK0, m_TglBtnHFK1, m_TglBtnHFK2, m_TglBtnHFK3, m_TglBtnHFK4, m_TglBtnHFK5, 
                m_TglBtnHFK10, m_TglBtnHFK11, m_TglBtnHFK12, m_TglBtnHFK13, m_TglBtnHFK14, m_TglBtnHFK15 };

             ToggleButton[] dmssflagValueButtonArray1 = new ToggleButton[]{ m_TglBtnDMSS0, m_TglBtnDMSS1, m_TglBtnDMSS2, m_TglBtnDMSS3,
                m_TglBtnDMSS10, m_TglBtnDMSS11, m_TglBtnDMSS12, m_TglBtnDMSS13 };           
          
            // Outer index matches HKF_CONFIG and DMSS_CONFIG.
            this._buttonArray = new ToggleButton[][] { hfkflagValueButtonArray1, dmssflagValueButtonArray1 };

            // Every button stays hidden until a group is added and the layout assigns it a bit.
            foreach (ToggleButton modeButton in hfkflagValueButtonArray1)
                modeButton.Visibility = Visibility.Collapsed;

            foreach (ToggleButton modeButton in dmssflagValueButtonArray1)
                modeButton.Visibility = Visibility.Collapsed;

            // Both words start at zero until UpdateModeValue supplies device data.
            _modeValueText = new string[] {
                ConverterUtils.ConvertIDUInt32ToStr(0), 
                ConverterUtils.ConvertIDUInt32ToStr(0)};

            _listHFKBlockNames = new List<string>();
            _lstHFKAdminConfigBitField = new List<string>();

            _mapHFKBypassNameBitMask = new Dictionary<string, string>();
            _mapHFKBypassNameDescription = new Dictionary<string, string>();

            _mapHFKdisplayGroupModeNames = new Dictionary<string, List<string>>();
            _mapHFKLinkBitNamelstBitNames = new Dictionary<string, List<string>>();

            _listDMSSBlockNames = new List<string>();
            _lstDMSSAdminConfigBitField = new List<string>();

            _mapDMSSBypassNameBitMask = new Dictionary<string, string>();
            _mapDMSSBypassNameDescription = new Dictionary<string, string>();
            _mapDMSSdisplayGroupModeNames = new Dictionary<string, List<string>>();

            _mapHFKBitNameRangelist = new Dictionary<string, Dictionary<string, string>>();
            _mapDMSSBitNameRangelist = new Dictionary<string, Dictionary<string, string>>();
            _mapDMSSLinkBitNamelstBitNames = new Dictionary<string, List<string>>();
            _mapHFKDMSSLinkBitNamelstBitNames = new Dictionary<string, List<string>>();
            // The bit mask tables must exist before any layout or click handling looks them up.
            SetBitNameBitMask();
        }
       
        public void SetNumMics(int numMics)
        {
            // With one mic the DMSS columns shrink to zero width and the DMSS label and text box
            // are hidden; other methods then skip DMSS by checking m_iNumMics.
            if (numMics == 1)
            {
                m_mainGrid.ColumnDefinitions[3].MaxWidth = 0;
                m_mainGrid.ColumnDefinitions[4].MaxWidth = 0;
                m_lblDMSSConfig.Visibility = Visibility.Collapsed;
                m_textBoxDMSSConfig.Visibility = Visibility.Collapsed;
            }
            m_iNumMics = numMics;
        }

        /// <summary>
        /// Reads child elements in order and stores each one's bypass name, mask, description and
        /// range list in the maps for the chosen word.
        /// </summary>
        public void SetModeXmlElement(XElement modeconfigElements, int which)
        {
            try
            {
                string strbitName = "";
                string strbitMask = "";
                string strDesc = "";
                Dictionary<string, string> bitNameRangelst = new Dictionary<string, string>();

                if (modeconfigElements != null)
                {
                    if (which == HKF_CONFIG || which == DMSS_CONFIG)
                    {
                        // The button count caps how many child nodes are read: at most 12 for HFK
                        // and 8 for DMSS.
                        ToggleButton[] curToggleBtn = this._buttonArray[which];
                        int nSize = curToggleBtn.Count();

                        // Non-element nodes such as comments still use up a pass of the loop even
                        // though they store nothing.
                        XNode node = modeconfigElements.FirstNode;

                        for (int index = 0; index < nSize; index++)
                        {
                            if (node is XElement)
                            {
                                XElement childNodeElement = node as XElement;

                                // A missing attribute throws; the catch below logs it and keeps
                                // the entries already added.
                                strbitName = childNodeElement.Attribute("bitName").Value;
                                strbitMask = childNodeElement.Attribute("bitMask").Value;
                                strDesc = childNodeElement.Attribute("description").Value;

                                ConfigUtilityFun.GetRangeListElements(childNodeElement, out bitNameRangelst);

                                // Dictionary.Add throws on a repeated bitName, which also ends the
                                // loop through the catch.
                                if (which == HKF_CONFIG)
                                {
                                    _mapHFKBypassNameBitMask.Add(strbitName, strbitMask);
                                    _mapHFKBypassNameDescription.Add(strbitName, strDesc);
                                    _mapHFKBitNameRangelist.Add(strbitName, bitNameRangelst);
                                }
                                else if (which == DMSS_CONFIG)
                                {
                                    _mapDMSSBypassNameBitMask.Add(strbitName, strbitMask);
                                    _mapDMSSBypassNameDescription.Add(strbitName, strDesc);
                                    _mapDMSSBitNameRangelist.Add(strbitName, bitNameRangelst);
                                }

                            }
                            // Stops early when the children run out before the button count is
                            // reached.
                            node = (node != null) ? node.NextNode : null;
                            if (node == null)
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _LOGTAG, "Exception during SetModeXmlElement" + ex.ToString());
            }
        }
        /// <summary>
        /// Returns the fixed mask text for a bit name, or an empty string when the name or `which`
        /// is unknown.
        /// </summary>
        public string GetBitMaskValue(string bitName, int which)
        {
            string bitMaskValue = "";

            if (which == HKF_CONFIG)
            {
                if (_mapHFKBitNameBitMask.ContainsKey(bitName))
                {
                    bitMaskValue = _mapHFKBitNameBitMask[bitName];
                }
            }
            else if (which == DMSS_CONFIG)
            {
                if (_mapDMSSBitNameBitMask.ContainsKey(bitName))
                {
                    bitMaskValue = _mapDMSSBitNameBitMask[bitName];
                }
            }
            return bitMaskValue;
        }
        /// <summary>
        /// Only stores the flag; unlike SetAdvanceViewStatus it does not change any button's
        /// visibility.
        /// </summary>
        public void IsAdvanceView(bool bView)
        {
            _bAdvanceView = bView;
        }
        /// <summary>
        /// Finds the button whose Tag equals the bit's mask and returns its checked state; returns
        /// false for an unknown name, a `which` other than 0 or 1, or a bit with no button laid
        /// out.
        /// </summary>
        public bool GetToggleBtnCheckStatus(string bitname, int which)
        {           
            bool checkStatus = false;
            Dictionary<string, string> ModeNameBitMask = new Dictionary<string, string>();
            ToggleButton[] curToggleBtn = null;
            if (which == HKF_CONFIG)
            {
                ModeNameBitMask = _mapHFKBitNameBitMask;
                curToggleBtn = _buttonArray[HKF_CONFIG];
            }
            else if (which == DMSS_CONFIG)
            {
                ModeNameBitMask = _mapDMSSBitNameBitMask;
                curToggleBtn = _buttonArray[DMSS_CONFIG];
            }
            if (ModeNameBitMask.ContainsKey(bitname))
            {
                string bmValue = ModeNameBitMask[bitname];

                foreach (ToggleButton btn in curToggleBtn)
                {
                    // Buttons cleared by RemoveModeConfigItem have a null Tag and are skipped.
                    if (btn.Tag != null && btn.Tag.ToString() == bmValue)
                    {
                        checkStatus = btn.IsChecked.Value;
                        break;
                    }
                }
            }

            return checkStatus;
        }
        /// <summary>
        /// Mask text must match button Tags exactly as written, since Tags are copied from here and
        /// later compared as strings.
        /// </summary>
        private void SetBitNameBitMask()
        {
            _mapHFKBitNameBitMask = new Dictionary<string, string>();
            _mapDMSSBitNameBitMask = new Dictionary<string, string>();
            //Fill up bitNames and corresponding flags

            //HFK Variation block 
            _mapHFKBitNameBitMask.Add("HFK.BYP_AEC", "0x000001");
            _mapHFKBitNameBitMask.Add("HFK.BYP_RER", "0x000002");
            _mapHFKBitNameBitMask.Add("HFK.BYP_CNG", "0x000004");
            _mapHFKBitNameBitMask.Add("HFK.BYP_HD", "0x000008");
            _mapHFKBitNameBitMask.Add("HFK.BYP_DMS", "0x000010");
            _mapHFKBitNameBitMask.Add("HFK.BYP_HARM", "0x000020");
            _mapHFKBitNameBitMask.Add("HFK.BYP_WNR", "0x000040");
            _mapHFKBitNameBitMask.Add("HFK.BYP_NFLOOR", "0x000080");
            // HFK.BYP_AGC is 0x400, bit 10; the HFK table has no entries for 0x100 and 0x200.
            _mapHFKBitNameBitMask.Add("HFK.BYP_AGC", "0x000400");
            _mapHFKBitNameBitMask.Add("HFK.BYP_NDVC", "0x000800");
            _mapHFKBitNameBitMask.Add("HFK.BYP_FBC", "0x001000");
            _mapHFKBitNameBitMask.Add("HFK.BYP_HPF", "0x002000");

            //DMSS variaion block

            _mapDMSSBitNameBitMask.Add("DMSS.BYP_ASF", "0x000001");
            _mapDMSSBitNameBitMask.Add("DMSS.BYP_MGDC", "0x000002");
            _mapDMSSBitNameBitMask.Add("DMSS.BYP_NC", "0x000004");
            _mapDMSSBitNameBitMask.Add("DMSS.BYP_TP", "0x000010");
            _mapDMSSBitNameBitMask.Add("DMSS.BYP_RNR", "0x000020");
            _mapDMSSBitNameBitMask.Add("DMSS.BYP_SPP", "0x000100");
            _mapDMSSBitNameBitMask.Add("DMSS.BYP_VAD_S", "0x000200");
            _mapDMSSBitNameBitMask.Add("DMSS.BYP_MGDCPERSIST", "0x000400");
        }

        /// <summary>
        /// Stores the new word as text, then sets each laid-out button's check state from the value
        /// of its bit field.
        /// </summary>
        private void UpdateCheckBoxStatus(uint modeValue, int which)
        {
            // Setting IsChecked fires the Checked and Unchecked handler; the flag keeps these
            // programmatic changes from counting as user edits.
            _ignoreEvents = true;
            Dictionary<string, string> ModeNameBitMask = new Dictionary<string, string>();
            if (which == HKF_CONFIG || which == DMSS_CONFIG)
            {
                // Writes the array element directly, so no PropertyChanged is raised here; callers
                // assign the property afterwards when the text must refresh.
                _modeValueText[which] = ConverterUtils.ConvertIDUInt32ToStr(modeValue);

                foreach (ToggleButton btn in _buttonArray[which])
                {
                    if (btn.Tag != null)
                    {
                        // The helper extracts, from the word text, the field selected by the
                        // button's mask text.
                        string bitFieldValString = ConfigUtilityFun.GetBitFieldValueString(this._modeValueText[which], btn.Tag.ToString());
                        string strbitName = Convert.ToString(btn.Content);
                        if (which == HKF_CONFIG)
                        {
                            if (_mapHFKBitNameRangelist.ContainsKey(strbitName))
                            {
                                ModeNameBitMask = _mapHFKBitNameRangelist[strbitName];
                            }
                        }
                        else if (which == DMSS_CONFIG)
                        {
                            if (_mapDMSSBitNameRangelist.ContainsKey(strbitName))
                            {
                                ModeNameBitMask = _mapDMSSBitNameRangelist[strbitName];
                            }
                        }

                        // A button whose field equals neither the checked nor the unchecked value
                        // keeps its current state.
                        if (ModeNameBitMask.Count > 1)
                        {
                            string _strCheckVal = ModeNameBitMask[ConfigUtilityFun.STR_VALUE_CHECKED];
                            string _strUnCheckVal = ModeNameBitMask[ConfigUtilityFun.STR_VALUE_UNCHECKED];
                            if (ConfigUtilityFun.AreConfigValuesEqual(bitFieldValString, _strCheckVal))
                            {
                                btn.IsChecked = true;
                            }
                            else if (ConfigUtilityFun.AreConfigValuesEqual(bitFieldValString, _strUnCheckVal))
                            {
                                btn.IsChecked = false;
                            }
                        }
                    }
                }
            }
            // Event handling is turned back on only after every button in the row is set.
            _ignoreEvents = false;
        }

        /// <summary>
        /// Handles a user click. It sets or clears the button's mask bit in the stored word,
        /// publishes the new text, raises OnModeValueModified with the bit name, and then updates
        /// linked buttons.
        /// </summary>
        private void ModeChkBox_CheckChanged(object sender, RoutedEventArgs e)
        {
            // Skips changes made by UpdateCheckBoxStatus.
            if (_ignoreEvents) return;

            KeyValuePair<string, string> kvItem = new KeyValuePair<string, string>();

            ToggleButton toggleButton = (ToggleButton)sender;
            int which = -1;
            if (toggleButton != null)
            {
                string strName = toggleButton.Name;

                // The row is chosen from the button's Name; the HFK test runs first.
                if (strName.Contains(STR_HFK_CONFIG_KEY))
                {
                    which = HKF_CONFIG;
                }
                else if (strName.Contains("DMSS"))
                {
                    which = DMSS_CONFIG;
                }                
                if (which != -1)
                {
                    // Example: text "0x00000005" and a checked button tagged "0x000002" give 5 | 2
                    // = 7, published as "0x00000007".
                    int modevalue = ConverterUtils.ConvertStringToI32(_modeValueText[which]);
                    if (toggleButton.IsChecked == true)
                    {
                        // Base-16 conversion accepts the Tag's "0x" prefix.
                        modevalue |= Convert.ToInt32(toggleButton.Tag.ToString(), 16);
                    }
                    if (toggleButton.IsChecked == false)
                    {
                        // Clearing the same bit: 7 & ~2 = 5.
                        modevalue &= ~Convert.ToInt32(toggleButton.Tag.ToString(), 16);
                    }
                    string bitMaskTag = toggleButton.Tag.ToString();
                    if (which == HKF_CONFIG)
                    {
                        // The orange fill marks the HFK word as changed locally; UpdateModeValue
                        // resets it and SetDataComplete turns it green.
                        HFKModeValueText = "0x" + modevalue.ToString("X8");
                        HKFConfigModifiedRect.Fill = new SolidColorBrush(Colors.Orange);
                        // Reverse lookup from the clicked mask to its bit name in the fixed table.
                        kvItem = _mapHFKBitNameBitMask.FirstOrDefault(item => item.Value == bitMaskTag);
                    }
                    else if (which == DMSS_CONFIG)
                    {
                        DMSSModeValueText = "0x" + modevalue.ToString("X8");
                        kvItem = _mapDMSSBitNameBitMask.FirstOrDefault(item => item.Value == bitMaskTag);
                    }

                    if (OnModeValueModified != null && kvItem.Key != string.Empty)
                        OnModeValueModified.Invoke(kvItem.Key, which, toggleButton.IsChecked.Value);
                }
            }
            // Runs after the value update, so linked buttons are enabled or disabled to match the
            // new check state.
            if (which == HKF_CONFIG)
            {
                UpdateHKFGroupToggleButtons(toggleButton);
            }
            else if (which == DMSS_CONFIG)
            {
                UpdateDMSSGroupToggleButtons(toggleButton);
            }
        }
        /// <summary>
        /// For each listed bit name, finds the visible button in the row whose Tag equals that
        /// bit's mask; a checked click disables it and an unchecked click enables it again.
        /// </summary>
        private void EnableControls(List<string> lstbitfieldNames, int which, bool clickStatus)
        {
            Dictionary<string, string> ModeNameBitMask = new Dictionary<string, string>();
            ToggleButton[] curToggleBtn = null;
            string bitMaskValue = "";
            if (which == HKF_CONFIG)
            {
                curToggleBtn = _buttonArray[HKF_CONFIG];
                ModeNameBitMask = _mapHFKBitNameBitMask;
            }
            else if (which == DMSS_CONFIG)
            {
                curToggleBtn = _buttonArray[DMSS_CONFIG];
                ModeNameBitMask = _mapDMSSBitNameBitMask;
            }

            foreach (string name in lstbitfieldNames)
            {
                if (ModeNameBitMask.ContainsKey(name))
                {
                    bitMaskValue = ModeNameBitMask[name];

                    foreach (ToggleButton tgl_button in curToggleBtn)
                    {
                        // IsVisible excludes collapsed buttons, so hidden or admin-only bits keep
                        // their enabled state.
                        if ((tgl_button.Tag != null) && (tgl_button.Tag.ToString() == bitMaskValue && tgl_button.IsVisible))
                        {
                            tgl_button.IsEnabled = !clickStatus;
                        }

                    }
                }
            }
        }
        /// <summary>
        /// Looks up the clicked bit's name from its mask, applies its HFK link list, and with more
        /// than one mic also applies the HFK-to-DMSS link list.
        /// </summary>
        private void UpdateHKFGroupToggleButtons(ToggleButton clickToggle)
        {
            bool clickStatus = clickToggle.IsChecked.Value;
            string Btntag = clickToggle.Tag.ToString();
            KeyValuePair<string, string> kvItem = _mapHFKBitNameBitMask.FirstOrDefault(item => item.Value == Btntag);
            List<string> lstbitfieldNames = new List<string>();
            if ((kvItem.Key != null) && (_mapHFKLinkBitNamelstBitNames != null) && (_mapHFKLinkBitNamelstBitNames.ContainsKey(kvItem.Key)))
            {
                lstbitfieldNames = _mapHFKLinkBitNamelstBitNames[kvItem.Key];
                EnableControls(lstbitfieldNames, HKF_CONFIG, clickStatus);
            }
             if (m_iNumMics > 1)
            {
                UpdateDMSSToggleButtonsFromHFKButtonClick(clickToggle);
            }
        }
        /// <summary>
        /// Same as the HFK case, but uses only the DMSS link list within the DMSS row.
        /// </summary>
        private void UpdateDMSSGroupToggleButtons(ToggleButton clickToggle)
        {
            bool clickStatus = clickToggle.IsChecked.Value;
            string Btntag = clickToggle.Tag.ToString();
            KeyValuePair<string, string> kvItem = _mapDMSSBitNameBitMask.FirstOrDefault(item => item.Value == Btntag);
            List<string> lstbitfieldNames = new List<string>();
            if ((kvItem.Key != null) && (_mapDMSSLinkBitNamelstBitNames != null) && (_mapDMSSLinkBitNamelstBitNames.ContainsKey(kvItem.Key)))
            {
                lstbitfieldNames = _mapDMSSLinkBitNamelstBitNames[kvItem.Key];
                EnableControls(lstbitfieldNames, DMSS_CONFIG, clickStatus);
            }
        }
        /// <summary>
        /// Applies the cross list keyed by the HFK bit name to the DMSS row buttons.
        /// </summary>
        private void UpdateDMSSToggleButtonsFromHFKButtonClick(ToggleButton clickToggle)
        {
            bool clickStatus = clickToggle.IsChecked.Value;
            string Btntag = clickToggle.Tag.ToString();
            KeyValuePair<string, string> kvItem = _mapHFKBitNameBitMask.FirstOrDefault(item => item.Value == Btntag);
            List<string> lstbitfieldNames = new List<string>();
            if (_mapHFKDMSSLinkBitNamelstBitNames.ContainsKey(kvItem.Key))
            {
                lstbitfieldNames = _mapHFKDMSSLinkBitNamelstBitNames[kvItem.Key];
                EnableControls(lstbitfieldNames, DMSS_CONFIG, clickStatus);
            }
        }

       
        /// <summary>
        /// Update the Mode value 
        /// </summary>
        public void UpdateModeValue(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            // Only the first map entry is used, and its payload needs at least 8 bytes: bytes 0 to
            // 3 hold HFK and bytes 4 to 7 hold DMSS.
            byte[] hkfconfigByteArray = new byte[4];            
            byte[] dmssconfigByteArray = new byte[4];

            List<uint> interfaceidList = new List<uint>(interfaceIdToPayloadMap.Keys);
            Array.Copy(interfaceIdToPayloadMap[interfaceidList[0]], 0, hkfconfigByteArray, 0, 4);
            Array.Copy(interfaceIdToPayloadMap[interfaceidList[0]], 4, dmssconfigByteArray, 0, 4);
            
            // BitConverter reads the bytes in the machine's byte order.
            uint cfgValue = BitConverter.ToUInt32(hkfconfigByteArray, 0);
            UpdateCheckBoxStatus(cfgValue,HKF_CONFIG);
           
            uint dmsscfgValue = BitConverter.ToUInt32(dmssconfigByteArray, 0);
            UpdateCheckBoxStatus(dmsscfgValue, DMSS_CONFIG);

            // Assigning the properties raises PropertyChanged so the bound texts refresh;
            // UpdateCheckBoxStatus only wrote the array. Example: 0x2001 is shown as "0x00002001".
            HFKModeValueText = "0x" + cfgValue.ToString("X8");
            DMSSModeValueText = "0x" + dmsscfgValue.ToString("X8");
            
            // Device data now matches the display, so the modified marker is cleared.
            HKFConfigModifiedRect.Fill = new SolidColorBrush(Colors.WhiteSmoke);
        }
        public void SetDataComplete()
        {
            HKFConfigModifiedRect.Fill = new SolidColorBrush(Colors.Green);
        }
        /// <summary>
        /// Stores the caller's collections themselves, not copies; a key that is missing leaves the
        /// earlier collection in place, which starts empty from the constructor.
        /// </summary>
        public void SetModeConfigInfo(Dictionary<string, Dictionary<string, List<string>>> mapDisplayblocklistBitNames, Dictionary<string, List<string>> mapAdminConfigBitField,
            Dictionary<string, Dictionary<string, List<string>>> mapLinkBitnamelstBitNames)
        {
            if (mapDisplayblocklistBitNames.ContainsKey(STR_HFK_CONFIG_KEY))
            {
                _mapHFKdisplayGroupModeNames = mapDisplayblocklistBitNames[STR_HFK_CONFIG_KEY];
            }

            if (mapAdminConfigBitField.ContainsKey(STR_HFK_CONFIG_KEY))
            {
                _lstHFKAdminConfigBitField = mapAdminConfigBitField[STR_HFK_CONFIG_KEY];
            }
            if (mapLinkBitnamelstBitNames.ContainsKey(STR_HFK_CONFIG_KEY))
            {
                _mapHFKLinkBitNamelstBitNames = mapLinkBitnamelstBitNames[STR_HFK_CONFIG_KEY];
            }
            if (mapDisplayblocklistBitNames.ContainsKey(STR_DMSS_CONFIG_KEY))
            {
                _mapDMSSdisplayGroupModeNames = mapDisplayblocklistBitNames[STR_DMSS_CONFIG_KEY];
            }

            if (mapAdminConfigBitField.ContainsKey(STR_DMSS_CONFIG_KEY))
            {
                _lstDMSSAdminConfigBitField = mapAdminConfigBitField[STR_DMSS_CONFIG_KEY];
            }
            if (mapLinkBitnamelstBitNames.ContainsKey(STR_DMSS_CONFIG_KEY))
            {
                _mapDMSSLinkBitNamelstBitNames = mapLinkBitnamelstBitNames[STR_DMSS_CONFIG_KEY];
            }
            if (mapLinkBitnamelstBitNames.ContainsKey(STR_HFK_DMSS_KEY))
            {
                _mapHFKDMSSLinkBitNamelstBitNames = mapLinkBitnamelstBitNames[STR_HFK_DMSS_KEY];
            }
          
        }
        /// <summary>
        /// Stores the flag and at once shows or hides admin-only buttons in both rows.
        /// </summary>
        public void SetAdvanceViewStatus(bool bView)
        {
            _bAdvanceView = bView;
            DisplayAdvanceViewforHFK(bView);
            DisplayAdvanceViewforDMSS(bView);
        }
        /// <summary>
        /// For each admin-only bit name, finds the first button tagged with its mask and makes it
        /// Visible or Collapsed to match the view flag.
        /// </summary>
        private void DisplayAdvanceViewforHFK(bool bView)
        {
            
            ToggleButton[] toggleBtnArr = this._buttonArray[HKF_CONFIG];

            string adminConfigBitMask = "";
            foreach (string adminValue in _lstHFKAdminConfigBitField)
            {
                if (_mapHFKBitNameBitMask.ContainsKey(adminValue))
                {
                    adminConfigBitMask = _mapHFKBitNameBitMask[adminValue];
                }
                foreach (ToggleButton toggleBtn in toggleBtnArr)
                {
                    if ((toggleBtn.Tag != null) && (adminConfigBitMask == toggleBtn.Tag.ToString()))
                    {
                        if (bView)
                        {
                            toggleBtn.Visibility = Visibility.Visible;
                            break;
                        }
                        toggleBtn.Visibility = Visibility.Collapsed;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Does the same for DMSS, but only with more than one mic, since otherwise the DMSS row
        /// stays hidden.
        /// </summary>
        private void DisplayAdvanceViewforDMSS(bool bView)
        {
            ToggleButton[] toggleBtnArr = this._buttonArray[DMSS_CONFIG];

            string adminConfigBitMask = "";
            if (m_iNumMics > 1)
            {
                foreach (string adminValue in _lstDMSSAdminConfigBitField)
                {
                    if (_mapDMSSBitNameBitMask.ContainsKey(adminValue))
                    {
                        adminConfigBitMask = _mapDMSSBitNameBitMask[adminValue];
                    }
                    foreach (ToggleButton toggleBtn in toggleBtnArr)
                    {
                        if ((toggleBtn.Tag != null) && (adminConfigBitMask == toggleBtn.Tag.ToString()))
                        {
                            if (bView)
                            {
                                toggleBtn.Visibility = Visibility.Visible;
                                break;
                            }
                            toggleBtn.Visibility = Visibility.Collapsed;
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds a group to each row that defines it and rebuilds that row's layout; a group is
        /// added only when no listed block name contains it, so repeated calls do nothing.
        /// </summary>
        public void AddModeConfigItem(string groupname)
        {
            string strName = "";
            if (_mapHFKdisplayGroupModeNames.ContainsKey(groupname))
            {
                strName = _listHFKBlockNames.Where(x => x.Contains(groupname)).FirstOrDefault();
                if ((strName == null) || (strName == string.Empty))
                {
                    _listHFKBlockNames.Add(groupname);
                    DisplayHKFByPassCtrl(true);
                }
            }
            // DMSS groups are shown only with more than one mic.
            if (m_iNumMics > 1 &&  _mapDMSSdisplayGroupModeNames.ContainsKey(groupname))
            {
                strName = _listDMSSBlockNames.Where(x => x.Contains(groupname)).FirstOrDefault();
                if ((strName == null) || (strName == string.Empty))
                {
                    _listDMSSBlockNames.Add(groupname);
                    DisplayDMSSByPassCtrl(true);
                }
            }
        }

        /// <summary>
        /// Acts only if the group is in the HFK list. It clears every button's Tag and visibility
        /// in the row, then rebuilds the layout from the remaining groups.
        /// </summary>
        public void RemoveModeConfigItem(string groupname)
        {
            if (_listHFKBlockNames.Contains(groupname))
            {
                _listHFKBlockNames.Remove(groupname);
                ToggleButton[] hfkflagValueButtonArray = this._buttonArray[HKF_CONFIG];

                //reset all the Toggle buttons
                foreach (ToggleButton toggleBtn in hfkflagValueButtonArray)
                {
                    // A null Tag keeps cleared buttons out of later Tag lookups.
                    toggleBtn.Visibility = Visibility.Collapsed;
                    toggleBtn.Tag = null;
                }
                // Each call rebuilds the whole row, so repeated calls give the same result; with
                // no groups left, none runs and all buttons stay hidden.
                foreach (string strBlockName in _listHFKBlockNames)
                {
                    DisplayHKFByPassCtrl(false);
                }
                // The DMSS row is rebuilt the same way only inside the HFK branch and with more
                // than one mic.
                if (m_iNumMics > 1)
                {
                    _listDMSSBlockNames.Remove(groupname);
                    ToggleButton[] dmssflagValueButtonArray = this._buttonArray[DMSS_CONFIG];
                    foreach (ToggleButton toggleBtn in dmssflagValueButtonArray)
                    {
                        toggleBtn.Visibility = Visibility.Collapsed;
                        toggleBtn.Tag = null;
                    }

                    foreach (string strBlockName in _listDMSSBlockNames)
                    {
                        DisplayDMSSByPassCtrl(false);
                    }
                }
            }
        }
        /// <summary>
        /// Assigns buttons in array order to the bits of each listed group. It sets Tag, caption
        /// and tooltip, then sets check states from the stored word.
        /// </summary>
        private void DisplayHKFByPassCtrl(bool bGroupAdded)
        {
            // Position of the next free button; the groups together must not name more matched
            // bits than the row has buttons.
            int nIndex = 0;

            ToggleButton[] toggleButtonsArr = this._buttonArray[HKF_CONFIG];

            foreach (string BlockModeName in _listHFKBlockNames)
            {
                if (_mapHFKdisplayGroupModeNames.ContainsKey(BlockModeName))
                {
                    List<string> ModeNameslst = _mapHFKdisplayGroupModeNames[BlockModeName];

                    foreach (string bitName in ModeNameslst)
                    {
                        if (_mapHFKBitNameBitMask.ContainsKey(bitName))
                        {
                            // Bits named in the admin list start collapsed, and advance view shows
                            // them.
                            bool bMatch = _lstHFKAdminConfigBitField.Any(name => name.Contains(bitName));
                            if (bMatch)
                            {
                                toggleButtonsArr[nIndex].Visibility = Visibility.Collapsed;
                            }
                            else
                            {
                                toggleButtonsArr[nIndex].Visibility = Visibility.Visible;
                            }

                            string bitmask = _mapHFKBitNameBitMask[bitName];                         
                            // The caption comes from the first XML bypass entry whose mask text
                            // contains this bit's mask text.
                            string bypassName = _mapHFKBypassNameBitMask.FirstOrDefault(x => x.Value.Contains(bitmask)).Key;
                            toggleButtonsArr[nIndex].Tag = bitmask;

                            if (bypassName != null)
                            {
                                toggleButtonsArr[nIndex].Content = bypassName;
                                if (_mapHFKBypassNameDescription.ContainsKey(bypassName))
                                    toggleButtonsArr[nIndex].ToolTip = _mapHFKBypassNameDescription[bypassName];
                                // The position advances only when a caption was found, so a bit
                                // with no XML entry leaves its Tag on a button that the next bit
                                // reuses.
                                nIndex++;
                            }
                        }
                    }
                }
            }
            //update check values
            {
                // Check states are set again after the layout because Tags may have moved to other
                // buttons.
                int cfgValue = ConverterUtils.ConvertStringToI32(_modeValueText[HKF_CONFIG]);
                this.UpdateCheckBoxStatus((uint)cfgValue, HKF_CONFIG);

                if (_bAdvanceView)
                {
                    if (bGroupAdded)
                    {
                        this.DisplayAdvanceViewforHFK(true);
                    }
                }
                // The DMSS label follows whether any DMSS button is visible.
                DisplayDMSSConfigLabel();
            }
            
        }
        /// <summary>
        /// Same layout for DMSS, without admin hiding: every matched bit gets a visible button and
        /// the position always advances, even with no caption.
        /// </summary>
        private void DisplayDMSSByPassCtrl(bool bGroupAdded)
        {
            int nIndex = 0;
            ToggleButton[] toggleButtonsArr = this._buttonArray[DMSS_CONFIG];

            foreach (string BlockModeName in _listDMSSBlockNames)
            {
                if (_mapDMSSdisplayGroupModeNames.ContainsKey(BlockModeName))
                {
                    List<string> ModeNameslst = _mapDMSSdisplayGroupModeNames[BlockModeName];

                    foreach (string bitName in ModeNameslst)
                    {
                        if (_mapDMSSBitNameBitMask.ContainsKey(bitName))
                        {
                            string bitmask = _mapDMSSBitNameBitMask[bitName];
                            string bypassName = _mapDMSSBypassNameBitMask.FirstOrDefault(x => x.Value.Contains(bitmask)).Key;
                            toggleButtonsArr[nIndex].Tag = bitmask;
                            toggleButtonsArr[nIndex].Content = bypassName;
                            toggleButtonsArr[nIndex].Visibility = Visibility.Visible;
                            if (bypassName != null && _mapDMSSBypassNameDescription.ContainsKey(bypassName))
                                toggleButtonsArr[nIndex].ToolTip = _mapDMSSBypassNameDescription[bypassName];
                            nIndex++;
                        }
                    }
                }
            }
            {
                //update check values
                int cfgValue = ConverterUtils.ConvertStringToI32(_modeValueText[DMSS_CONFIG]);
                // Check states are set again to match the new Tag positions.
                this.UpdateCheckBoxStatus((uint)cfgValue, DMSS_CONFIG);
                DisplayDMSSConfigLabel();
                if (_bAdvanceView)
                {
                    if (bGroupAdded)
                    {
                        this.DisplayAdvanceViewforDMSS(true);
                    }
                }
            }
        }
        /// <summary>
        /// Shows the DMSS label and text box while at least one DMSS button is visible and hides
        /// them otherwise; the loop stops at the first visible button.
        /// </summary>
        private void DisplayDMSSConfigLabel()
        {
            ToggleButton[] toggleButtonsArr = this._buttonArray[DMSS_CONFIG];
            int nCount = 0;
            foreach (ToggleButton tgbutton in toggleButtonsArr)
            {
                if (tgbutton.Visibility == Visibility.Visible)
                {
                    nCount++;
                    break;
                }
            }

            if (nCount > 0)
            {
                m_lblDMSSConfig.Visibility = Visibility.Visible;
                m_textBoxDMSSConfig.Visibility = Visibility.Visible;                
            }
            else
            {
                m_lblDMSSConfig.Visibility = Visibility.Collapsed;
                m_textBoxDMSSConfig.Visibility = Visibility.Collapsed;                
            }
        }
    }    
}
