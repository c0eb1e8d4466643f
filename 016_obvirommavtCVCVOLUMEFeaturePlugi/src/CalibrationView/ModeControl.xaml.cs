/*
 * A two-toggle WPF control that edits a 32-bit mode value as hex text. XML definitions label each
 * toggle, give its bitmask tag and give the range values that mean checked and unchecked. Payload
 * updates go through UpdateCheckBoxStatus, which sets _ignoreEvents so the check-changed handler
 * skips its work. User clicks OR in or clear the toggle's mask in the value. Both paths raise
 * OnModeValueModified with the fixed bit name found by matching the toggle's tag. A status
 * rectangle turns orange on a user edit, whitesmoke on a payload change and green on
 * SetDataComplete.
 */
using obviro.mm.avt.OBPM_Controls.KymeraUserControl;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Xml.Linq;
using System.ComponentModel;


namespace obviro.mm.avt.CVC_VOLUME_FeaturePlugin.CalibrationView
{
    /// <summary>
    /// Interaction logic for ModeControl.xaml
    /// </summary>
    /// 
    partial class ModeControl : UserControl, INotifyPropertyChanged
    {
        #region Constants

        #endregion

        #region VARIABLES

        /// <summary>
        /// Raised with a key of _mapBitNameBitMask and the new check state, only when the toggle's
        /// tag text equals one of that map's mask strings.
        /// </summary>
        public event Action<string, bool> OnModeValueModified;
        #endregion

        #region Private Variables

        /// <summary>
        /// True only while UpdateCheckBoxStatus runs, so that setting IsChecked from code is not
        /// handled as a user edit.
        /// </summary>
        private bool _ignoreEvents = false;
        private uint _moduleId;

        private string _modeValueText;
        public string ModeValueText
        {
            get
            {
                return _modeValueText;
            }
            set
            {
                _modeValueText = value;
                RaisePropertyChanged("ModeValueText");
            }
        }
        /// <summary>
        /// Fixed order of the toggles; SetModeXmlElement pairs the XML child elements with it in
        /// this order.
        /// </summary>
        private ToggleButton[] _buttonArray;
        /// <summary>
        /// Fixed bit names mapped to mask strings; they are compared as text with the toggle tags,
        /// so they must match the XML bitMask attribute exactly.
        /// </summary>
        private Dictionary<string, string> _mapBitNameBitMask;
        /// <summary>
        /// Per bit name, the range list read from XML; the checked and unchecked entries give the
        /// bit-field values each state stands for.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> _mapBitNameRangelist;

        /// <summary>
        /// Byte offset of the 4-byte mode value inside the payload read by UpdateModeValue.
        /// </summary>
        private int _configIndex = 0;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Methods
        public ModeControl(uint moduleId)
        {
            InitializeComponent();
            _moduleId = moduleId;
            this.DataContext = this;
            _modeValueText = ConverterUtils.ConvertIDUInt32ToStr(0);
            // The two toggles come from the XAML, and their order here decides which XML child
            // each one gets.
            _buttonArray = new ToggleButton[] { m_ChkBox00, m_ChkBox01 };
            _mapBitNameRangelist = new Dictionary<string, Dictionary<string, string>>();

            SetBitNameBitMask();
        }

        /// <summary>
        /// Replaces the map on each call, so calling it again is harmless.
        /// </summary>
        public void SetBitNameBitMask()        
        {
            _mapBitNameBitMask = new Dictionary<string, string>();                        
            _mapBitNameBitMask.Add("SATURATEENA", "0x000002");
            _mapBitNameBitMask.Add("SATURATESYNCENA", "0x000004");            
        }

        public void SetConfigIndex(int index)
        {
            _configIndex = index;
        }

        /// <summary>
        /// Returns false for an unknown bit name or when no toggle's tag matches its mask; a toggle
        /// whose IsChecked is null would throw here.
        /// </summary>
        public bool GetToggleBtnCheckStatus(string bitname)
        {
            bool returnCheckStatus = false;

            //Sanity Check
            if (_mapBitNameBitMask.ContainsKey(bitname))
            {
                string bitmaskTag = _mapBitNameBitMask[bitname];

                foreach (ToggleButton toggleButton in _buttonArray)
                {
                    if (toggleButton.Tag.ToString() == bitmaskTag)
                    {
                        returnCheckStatus = toggleButton.IsChecked.Value;
                        break;
                    }
                }                                
            }

            return returnCheckStatus;
        }

        /// <summary>
        /// Pairs the element's child elements with the toggles in order; children beyond the two
        /// toggles are ignored. Call this once per control, because a repeated bitName makes the
        /// Add on _mapBitNameRangelist throw.
        /// </summary>
        public void SetModeXmlElement(XElement modechildElement, string defaultConfigValue)
        {
            Dictionary<string, string> mapNameToBitPosition = new Dictionary<string, string>();

            string bitname = "";

            if (modechildElement != null)
            {
                XNode modechildNode = modechildElement.Elements().FirstOrDefault();
                foreach (ToggleButton toggleButton in _buttonArray)
                {
                    if (modechildNode != null)
                    {
                        var characteristicElement = modechildNode as XElement;
                        // A child without bitName, bitMask or description makes the Value read
                        // throw.
                        bitname = characteristicElement.Attribute("bitName").Value;
                        toggleButton.Content = bitname;

                        // The range list supplies the checked and unchecked values used later to
                        // turn bit fields into toggle states.
                        ConfigUtilityFun.GetRangeListElements(characteristicElement, out mapNameToBitPosition);
                        _mapBitNameRangelist.Add(bitname, mapNameToBitPosition);
                        toggleButton.Tag = characteristicElement.Attribute("bitMask").Value;
                        toggleButton.ToolTip = characteristicElement.Attribute("description").Value;
                    }
                    // Hide the extra check boxes
                    else
                    {
                        toggleButton.Visibility = Visibility.Collapsed;
                        continue;
                    }
                    // Moves to the next sibling element; the loop stops once no sibling is left,
                    // so later toggles keep their defaults.
                    modechildNode = ((XElement)modechildNode).ElementsAfterSelf().FirstOrDefault();
                    if (modechildNode == null)
                    {
                        break;
                    }
                }
            }
            // Update Config value and check boxes
            {
                // An empty default leaves the value and toggles as they are; otherwise the toggles
                // are set from it through the same path payload updates use.
                if (defaultConfigValue != String.Empty)
                {
                    ModeValueText = defaultConfigValue;
                    Int32 modeValue = ConverterUtils.ConvertStringToI32(ModeValueText);
                    UpdateCheckBoxStatus((uint)modeValue);
                }
            }
        }

        private void UpdateCheckBoxStatus(uint modeValue)
        {
            // Set before any IsChecked assignment so the check-changed handler returns at once.
            _ignoreEvents = true;

            var mapRangeNameToBitmask = new Dictionary<string, string>();
            // The text is reformatted through the converter before the bit fields are read from
            // it.
            ModeValueText = ConverterUtils.ConvertIDUInt32ToStr(modeValue);
            bool prevfieldValue = false;

            foreach (ToggleButton toggleButton in _buttonArray)
            {
                if (toggleButton.Tag != null)
                {
                    string bitstring = ConfigUtilityFun.GetBitFieldValueString(ModeValueText, toggleButton.Tag.ToString());
                    string bitName = toggleButton.Content.ToString();

                    if (_mapBitNameRangelist.ContainsKey(bitName))
                    {
                        prevfieldValue = toggleButton.IsChecked.Value ;
                        mapRangeNameToBitmask = _mapBitNameRangelist[bitName];
                        string btnText_Checked = mapRangeNameToBitmask[ConfigUtilityFun.STR_VALUE_CHECKED];
                        string btnText_Unchecked = mapRangeNameToBitmask[ConfigUtilityFun.STR_VALUE_UNCHECKED];

                        // When the bit field matches neither the checked nor the unchecked value,
                        // the toggle keeps its current state.
                        if (ConfigUtilityFun.AreConfigValuesEqual(bitstring , btnText_Checked))
                        {
                            toggleButton.IsChecked = true;
                        }
                        else if (ConfigUtilityFun.AreConfigValuesEqual(bitstring , btnText_Unchecked))
                        {
                            toggleButton.IsChecked = false;
                        }

                        // The event fires only for toggles whose state actually flipped, using the
                        // state captured before the assignment.
                        if (prevfieldValue != toggleButton.IsChecked.Value)
                        {
                            if (OnModeValueModified != null)
                            {
                                var bitMaskTag = toggleButton.Tag.ToString();
                                // Reverse lookup from mask text to the fixed bit name; a toggle
                                // whose tag is not in the map raises nothing.
                                var bitMaskEntry = _mapBitNameBitMask.FirstOrDefault(item => item.Value == bitMaskTag);
                                if (bitMaskEntry.Key != null)
                                {
                                    OnModeValueModified(bitMaskEntry.Key, toggleButton.IsChecked.Value);
                                }
                            }
                        }
                    }
                }
            }
            _ignoreEvents = false;

        }

        /// <summary>
        /// Handles a user check or uncheck by setting or clearing the toggle's mask bits in the hex
        /// text.
        /// </summary>
        private void ModeChkBox_CheckChanged(object sender, RoutedEventArgs e)
        {
            if (_ignoreEvents)
            {
                return;
            }
            ToggleButton modeToggleButton = (ToggleButton)sender;
            if (modeToggleButton != null)
            {
                Dictionary<string, string> mapRangeNameToBitmask = new Dictionary<string, string>();
                var bitname = modeToggleButton.Content.ToString();

                if (_mapBitNameRangelist.ContainsKey(bitname))
                {
                    mapRangeNameToBitmask = _mapBitNameRangelist[bitname];
                    string btnText_Checked = mapRangeNameToBitmask[ConfigUtilityFun.STR_VALUE_CHECKED];
                    string btnText_Unchecked = mapRangeNameToBitmask[ConfigUtilityFun.STR_VALUE_UNCHECKED];

                    // Both range entries must exist for this bit name, or the indexers above
                    // throw.
                    Int32 modeValue = ConverterUtils.ConvertStringToI32(ModeValueText);
                    if(modeToggleButton.IsChecked==true)
                    {

                        // If "checked" means a field value of 0x01, checking sets the mask;
                        // otherwise it clears it. Example: value 0x00000004 with tag 0x000002
                        // becomes 0x00000006.
                        if (ConfigUtilityFun.AreConfigValuesEqual("0x01", btnText_Checked))
                        {
                            modeValue = modeValue | Convert.ToInt32(modeToggleButton.Tag.ToString(), 16);
                        }
                        else
                        {
                            modeValue = modeValue & ~Convert.ToInt32(modeToggleButton.Tag.ToString(), 16);
                        }
                    }
                    else if (modeToggleButton.IsChecked == false)
                    {
                        // Mirrors the checked case: unchecked clears the mask only when
                        // "unchecked" is 0x00, and sets it otherwise.
                        if (ConfigUtilityFun.AreConfigValuesEqual("0x00", btnText_Unchecked))
                        {
                            modeValue = modeValue & ~Convert.ToInt32(modeToggleButton.Tag.ToString(), 16);
                        }
                        else
                        {
                            modeValue = modeValue | Convert.ToInt32(modeToggleButton.Tag.ToString(), 16);
                        }
                    }

                    // Always written as eight uppercase hex digits, for example "0x00000006".
                    ModeValueText = "0x" + modeValue.ToString("X8");

                    if (OnModeValueModified != null)
                    {
                        var bitMaskTag = modeToggleButton.Tag.ToString();
                        var bitName = _mapBitNameBitMask.FirstOrDefault(item => item.Value == bitMaskTag);
                        if (bitName.Key != null)
                        {
                            OnModeValueModified(bitName.Key, modeToggleButton.IsChecked.Value);
                        }
                    }
                    // Orange marks a value changed in the view.
                    ConfigModifiedRectStatus.Fill = new SolidColorBrush(Colors.Orange);
                }
            }
        }

        /// <summary>
        /// Reads the mode value from the payload and refreshes the toggles only when it differs
        /// from the current text.
        /// </summary>
        public void UpdateModeValue(Dictionary<UInt32, byte[]> interfaceIdToPayloadMap)
        {
            byte[] payloadData = new byte[4];
            var interfaceList = interfaceIdToPayloadMap.Keys.ToList() ;
            // Uses the payload of the first key enumerated. It throws if the map is empty or if
            // that payload has fewer than _configIndex + 4 bytes.
            Array.Copy(interfaceIdToPayloadMap[interfaceList[0]], _configIndex , payloadData, 0, 4);

            // Decoded with the machine's byte order, which is little-endian on usual platforms.
            UInt32 modeValue = BitConverter.ToUInt32(payloadData, 0);

            var modeValueInt32 = ConverterUtils.ConvertStringToI32(ModeValueText);
            var isUnequalValue = modeValue != modeValueInt32;
            //Sanity check and changed data
            if(isUnequalValue)
            {
                UpdateCheckBoxStatus(modeValue);
                ModeValueText = "0x" + modeValue.ToString("X8");
                // WhiteSmoke marks a value refreshed from the payload rather than edited by the
                // user.
                ConfigModifiedRectStatus.Fill = new SolidColorBrush(Colors.WhiteSmoke);
            }
        }
       
        /// <summary>
        /// Green marks the current value as complete, replacing the orange or whitesmoke state.
        /// </summary>
        public void SetDataComplete()
        {                               
            ConfigModifiedRectStatus.Fill = new SolidColorBrush(Colors.Green);  
        }

        #endregion
    }
}
