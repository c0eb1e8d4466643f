/*
 * WPF user control that edits a 32-bit mode word through six toggle buttons, each owning one bit
 * mask, and shows the word as hex text through ModeValueText. Setup runs in a fixed order. The
 * constructor hides every button and fills a fixed table of bit names to masks. SetModeXmlElement
 * reads each bit's name, mask, description and checked/unchecked values from XML, and
 * SetModeConfigInfo supplies the modes of each group. AddModeConfigItem and RemoveModeConfigItem
 * then decide which groups' bits are laid out on the buttons. Payload loads and user toggles both
 * keep the text and the button states in step, and a status rectangle's colour shows whether the
 * value was edited, loaded or completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.OBPM_Controls.KymeraUserControl;

namespace obviro.mm.avt.CVCRECVFeaturePlugin.CalibrationView.Views.FlagControls
{
    /// <summary>
    /// Interaction logic for ModeControl.xaml
    /// </summary>
    internal partial class ModeControl : UserControl, INotifyPropertyChanged
    {
        private const string _LOGTAG = "CVC_RCV_SPECVIEW";
		/// <summary>
		/// Set while the code itself changes IsChecked, so ModeChkBox_CheckChanged does not treat
		/// those changes as user edits. Such an edit would rewrite the value, raise
		/// OnModeValueModified and turn the status orange.
		/// </summary>
		private bool _ignoreEvents = false;
        private uint _moduleId;
        private string _modeValueText;
        #region Events & Event Handlers
        /// <summary>
        /// Delegate and event declarations for parameter control events
        /// </summary>
        /// <param name="bitName">NameOf the field</param>
        /// <param name="isChecked">True if checked, false when unchecked.</param>
        public event Action<string, bool> OnModeValueModified;
        
        /// <summary>
        /// Event raised from this control when a property of the control is modified
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Invokes PropertyChanged events for the XAML element to listen to
        /// </summary>
        /// <param name="propertyName">Name of the property that changes</param>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                // Notifies bindings, such as the text box bound to ModeValueText, that the
                // property has a new value.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
        
        #region Properties

        /// <summary>
        /// The implementation Handler to get the ModeValueText (two way binding with textbox)
        /// </summary>
        public string ModeValueText
        {
            get
            {
                return _modeValueText;
            }
            set
            {
                _modeValueText = value;
                // Every assignment raises the notification, including assignments made during
                // internal refreshes.
                RaisePropertyChanged("ModeValueText");
            }
        }
        #endregion

        ToggleButton[] _buttonArray;
        private List<string> _listBlockNames;
        /// <summary>
        /// Bit names and masks as read from the XML, used by DisplayByPassCtrl to label each
        /// button.
        /// </summary>
        private Dictionary<string, string> _mapBypassNameBitMask;
        private Dictionary<string, string> _mapBypassNameDescription;
        /// <summary>
        /// The fixed name-to-mask table filled by SetBitNameBitMask. Its mask strings become button
        /// Tags and are matched by exact string comparison.
        /// </summary>
        private Dictionary<string, string> _mapBitNameBitMask;
        /// <summary>
        /// Maps each group name to the mode names it shows. SetModeConfigInfo replaces this with
        /// the caller's own dictionary reference.
        /// </summary>
        private Dictionary<string, List<string>> _mapdisplayGroupModeNames;
		/// <summary>
		/// Per bit name, the range list holding the values that mean checked and unchecked, read by
		/// UpdateCheckBoxStatus.
		/// </summary>
		private Dictionary<string, Dictionary<string, string>> _mapBitNameRangelist;
        private List<string> _lstAdminConfigBitField;
        #region Constructor
        /// <summary>
        /// Initializes an instance of ModeControl which is used to toggle the mode bits
        /// </summary>
        public ModeControl(UInt32 moduleId)
        {
            // Initialize the the components
            this.InitializeComponent();
            _moduleId = moduleId;
            // Setup the Controls to point to this class as its datasource
            this.DataContext = this;

            ///Initialize Text
            _modeValueText = ConverterUtils.ConvertIDUInt32ToStr(0);
            // This array order sets the slot order in which DisplayByPassCtrl fills buttons. Tags
            // and labels are assigned only there.
            _buttonArray = new ToggleButton[] {  m_TglBtn00,m_TglBtn01,m_TglBtn02,m_TglBtn10,m_TglBtn11,m_TglBtn12 };
            _listBlockNames = new List<string>();
             _mapBypassNameBitMask = new Dictionary<string, string> ();
             _mapBitNameBitMask = new Dictionary<string, string>();
             
             foreach (ToggleButton btn in _buttonArray)
             {
                 btn.Visibility = Visibility.Hidden;
             }
             _mapdisplayGroupModeNames = new Dictionary<string, List<string>>();
             _mapBypassNameDescription = new Dictionary<string, string>();
             _lstAdminConfigBitField = new List<string>();
			 _mapBitNameRangelist = new Dictionary<string, Dictionary<string, string>>();
             // Runs once per instance. Dictionary.Add rejects repeated keys, so a second call
             // would throw.
             SetBitNameBitMask();
        }
        #endregion

        #region Public Methods

                
        /// <summary>
        /// Set the Mode control with its labels and values
        /// </summary>
        /// <param name="modechildElement"></param>
        /// <param name="defaultConfigValue"></param>
        public void SetModeXmlElement(XElement modechildElement, string defaultConfigValue)
        {

            try
            {
				Dictionary<string, string> mapRangeList = new Dictionary<string, string>();
                if (modechildElement != null)
                {

                    // At most six child nodes are read, one per button. Non-element nodes such as
                    // comments still use up a slot.
                    uint count_parameters = Convert.ToUInt32(_buttonArray.Count());
                    string bitName = "";
                    string bitmask = "";
                    string description = "";
                   
                    XNode child_element = modechildElement.FirstNode;
                    for (uint i = 0; i < count_parameters; i++)
                    {
                        if (child_element is XElement)
                        {
                            XElement child_XElement = child_element as XElement;

                            // A missing attribute or a duplicate bitName throws here or in the Add
                            // calls below. The catch logs it, entries read before the failure
                            // remain, and the default value is not applied.
                            bitName = child_XElement.Attribute("bitName").Value;
							ConfigUtilityFun.GetRangeListElements(child_XElement, out mapRangeList);
                            _mapBitNameRangelist.Add (bitName, mapRangeList);
                            bitmask = child_XElement.Attribute("bitMask").Value;
                            description = child_XElement.Attribute("description").Value;
                            _mapBypassNameBitMask.Add(bitName, bitmask);
                            _mapBypassNameDescription.Add(bitName, description);
                            
                        }
                        child_element = (child_element != null) ? child_element.NextNode : null;
                        if (child_element == null)
                            break;
                    }
                }
                // Only a non-empty default is applied. It is kept as given in the text, and the
                // button states are derived from its integer value.
                if (defaultConfigValue != string.Empty)
                {
                    ModeValueText = defaultConfigValue;
                    Int32 defaultConfigvalue = ConverterUtils.ConvertStringToI32(ModeValueText);
                    UpdateCheckBoxStatus(Convert.ToUInt32(defaultConfigvalue));
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _LOGTAG, "Exception during SetModeXmlElement" + ex.ToString());
            }
        }

        /// <summary>
        /// This function sets the bitname and its hexvalue for the cvc rcv feature plugin as the XML does not have it
        /// </summary>
        public void SetBitNameBitMask()
        {
            // These masks are compared as strings, so a Tag must match the text exactly, for
            // example "0x0100" and not "0x100".
            _mapBitNameBitMask.Add("AEQBYP", "0x0100");
			_mapBitNameBitMask.Add("BEXBYP", "0x0080");
			_mapBitNameBitMask.Add("RCVAGCBYP", "0x0020");
			_mapBitNameBitMask.Add("RCVOMSBYP", "0x0001");
			_mapBitNameBitMask.Add("BYPASS_AGCPERSIST", "0x040000");
        }

        /// <summary>
        /// This function returns the enable/ disable  of the bits in the module version
        /// </summary>
        /// <param name="bitname"></param>
        /// <returns></returns>
        public Boolean GetToggleBtnCheckStatus(string bitname)
        {
            Boolean status = false;
            
            // Returns false for an unknown name and also when no visible button currently carries
            // that name's mask.
            if (_mapBitNameBitMask.ContainsKey(bitname))
            {
                string bitmask = _mapBitNameBitMask[bitname];
                foreach (ToggleButton btnControl in _buttonArray)
                {
                    if (btnControl.Tag != null && btnControl.Tag.ToString() == bitmask)
                    {
                        status = (bool)btnControl.IsChecked;
                        break;
                    }

                }
            }
            return status;
        }

        #endregion


        #region Private methods
        private void UpdateCheckBoxStatus(UInt32 modeValue)
        {
			_ignoreEvents = true;
			Dictionary<string, string> mapRangevalues = new Dictionary<string, string>();
            // The text is refreshed first because the per-button field values below are computed
            // from ModeValueText.
            ModeValueText = ConverterUtils.ConvertIDUInt32ToStr(modeValue);
            //update the byPass status based on the mode value
            foreach (ToggleButton btnControl in _buttonArray)
            {
                if (btnControl.Tag != null)
                {
                    // The part of the current value under this button's mask, as returned by
                    // ConfigUtilityFun, is compared below with the checked and unchecked values
                    // from the bit's range list.
                    string currentConfigValue = ConfigUtilityFun.GetBitFieldValueString(ModeValueText, btnControl.Tag.ToString()); 
                    string bitName = Convert.ToString(btnControl.Content);
					// Buttons whose label has no range list are skipped. A value matching neither
					// the checked nor the unchecked entry leaves the button as it was.
					if (_mapBitNameRangelist.ContainsKey (bitName))
					{
						mapRangevalues = _mapBitNameRangelist[bitName];
						string checkedConfigValue = mapRangevalues[ConfigUtilityFun.STR_VALUE_CHECKED];
						string uncheckedConfigValue = mapRangevalues[ConfigUtilityFun.STR_VALUE_UNCHECKED];
						if (ConfigUtilityFun.AreConfigValuesEqual(currentConfigValue, checkedConfigValue))
						{
							btnControl.IsChecked = true;
						}
						else if ((ConfigUtilityFun.AreConfigValuesEqual(currentConfigValue, uncheckedConfigValue)))
						{
							btnControl.IsChecked = false;
						}
					
					}
                }
            }
            _ignoreEvents = false;
        }

        /// <summary>
        /// Handler to raise checkbox onCheckChganged event.
        /// </summary>
        /// <param name="sender">The Checkbox control</param>
        /// <param name="e">EventArguments Unused params</param>
        private void ModeChkBox_CheckChanged(object sender, RoutedEventArgs e)
        {
			if (_ignoreEvents)
			{
				return;
			}
			ToggleButton controlToggle = (ToggleButton)sender;
            if (controlToggle != null)
            {
                Int32 modeValueInt32 = ConverterUtils.ConvertStringToI32(ModeValueText);
                if (controlToggle.IsChecked == true)
                {
                    // Convert.ToInt32 with base 16 accepts the "0x" prefix of the Tag. Example:
                    // value 0x00000000 with Tag "0x0100" checked gives 0x00000100; unchecking it
                    // clears the bit back to 0.
                    modeValueInt32 = modeValueInt32 | Convert.ToInt32(controlToggle.Tag.ToString(),16);
                }
                else if (controlToggle.IsChecked == false)
                {
                    modeValueInt32 = modeValueInt32 & ~Convert.ToInt32(controlToggle.Tag.ToString(), 16);
                }
                // The text always ends up in the eight-digit form after a user toggle.
                ModeValueText = "0x" + modeValueInt32.ToString("X8");
                if (OnModeValueModified != null)
                {
                    string bitMaskTag = controlToggle.Tag.ToString();
                    // Reverse lookup of the fixed name from the button's mask string. If nothing
                    // matches, the default pair has a null Key and no event is raised.
                    KeyValuePair<string, string> temp = _mapBitNameBitMask.FirstOrDefault(item => item.Value == bitMaskTag);
                    if (temp.Key != null)
                        OnModeValueModified(temp.Key, controlToggle.IsChecked.Value);
                }
                // Orange marks a value the user has edited; UpdateModeValue and SetDataComplete
                // replace it.
                ConfigModifiedRectStatus.Fill = new SolidColorBrush(Colors.Orange);
            }
        }

        #endregion
        
        #region Public Methods
        /// <summary>
        /// Method invoked to update the Mode value from the payload.
        /// </summary>
        /// <param name="interfaceIdToPayloadMap">Dictionary containing the PID and its associated data.</param>
        public void UpdateModeValue(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            byte[] payloadBytes = new byte[4];
            // The map must hold at least one entry, and the payload of the first key in its
            // enumeration order must have at least four bytes.
            Array.Copy(interfaceIdToPayloadMap[interfaceIdToPayloadMap.Keys.ToList()[0]], 0, payloadBytes, 0, 4);

            // BitConverter reads in the machine's byte order. On a little-endian machine, bytes 00
            // 01 00 00 give 0x00000100, which checks the AEQBYP button when its range list treats
            // that value as checked.
            UInt32 modeValueUInt32 = BitConverter.ToUInt32(payloadBytes, 0);
			UpdateCheckBoxStatus(modeValueUInt32);
            // This overrides the text set inside UpdateCheckBoxStatus, leaving the eight-digit
            // "0x" form.
            ModeValueText = "0x" + modeValueUInt32.ToString("X8");
            ConfigModifiedRectStatus.Fill = new SolidColorBrush(Colors.WhiteSmoke);

        }

        public void SetModeConfigInfo(Dictionary<string, List<string>> mapdisplayGroupModeNames, List<string> lstAdminConfigBitField)
        {
            _mapdisplayGroupModeNames = mapdisplayGroupModeNames;
            _lstAdminConfigBitField = lstAdminConfigBitField;
            

        }
        public void SetDataComplete()
        {
            // Green marks the value as complete, replacing the orange or WhiteSmoke status.
            ConfigModifiedRectStatus.Fill = new SolidColorBrush(Colors.Green);
        }

        /// <summary>
        /// Add the block item to the current config group
        /// </summary>
        /// <param name="groupname">Input current groupname</param>
        public void AddModeConfigItem(string groupname)
        {
            String listItem = "";
            if (_mapdisplayGroupModeNames.ContainsKey(groupname))
            {
                // Presence is tested by substring, so a groupname contained in an already listed
                // name counts as present and is not added again.
                listItem = _listBlockNames.Where(x => x.Contains(groupname)).FirstOrDefault(); ;

                if ((listItem == null) || (listItem == string.Empty))
                {
                    _listBlockNames.Add(groupname);
                    // The whole layout is rebuilt from all listed groups, not only the new one.
                    DisplayByPassCtrl();

                }
            }
        }

        /// <summary>
        /// Returns the bitmask for an input bitname
        /// For Example, input : AEQBYP  return 0x0100
        /// </summary>
        /// <param name="bitName">Input bitName </param>
        /// <returns>Output bitmask as string</returns>
        public string GetBitMaskValue(string bitName)
        {
            string bitmask = "";
            if (_mapBitNameBitMask.ContainsKey(bitName))
            {
                bitmask = _mapBitNameBitMask[bitName];
            }
            return bitmask;
        }

        /// <summary>
        /// Remove the block item from the current config group
        /// </summary>
        /// <param name="groupname">Input current groupname</param>
        public void RemoveModeConfigItem(string groupname)
        {
            if (_listBlockNames.Contains(groupname))
            {
                _listBlockNames.Remove(groupname);

                foreach (ToggleButton btnChkBox in _buttonArray)
                {
                    // All buttons are hidden first so that slots no longer used by the remaining
                    // groups disappear.
                    btnChkBox.Visibility = Visibility.Hidden;
                }
                foreach (string block in _listBlockNames)
                {
                    // Each call rebuilds every button from index zero, so repeated calls give the
                    // same layout. When no groups remain, the buttons stay hidden.
                    DisplayByPassCtrl();

                }
            }
        }
        #endregion

        /// <summary>
        /// Displays those items present in the modes/groups list
        /// </summary>
        private void  DisplayByPassCtrl()
        {
            int controlindex = 0;
            List<string> lisBlockModes;
            string bitName;
            // Slots are filled in list order across all listed groups. The combined count of known
            // modes must stay within the six buttons in _buttonArray.
            foreach (string groupname in _listBlockNames)
            {
                if (_mapdisplayGroupModeNames.ContainsKey(groupname))
                {
                    lisBlockModes = _mapdisplayGroupModeNames[groupname];

                    foreach (string mode in lisBlockModes)
                    {
                        if (_mapBitNameBitMask.ContainsKey(mode))
                        {
                            String bitmask = _mapBitNameBitMask[mode];

                            // Finds the XML bit name whose mask text contains the fixed mask. If
                            // none does, the label is null, and that button is later skipped by
                            // UpdateCheckBoxStatus.
                            bitName = _mapBypassNameBitMask.Where(x => x.Value.Contains(bitmask)).FirstOrDefault().Key;

                            // The Tag holds the fixed-table mask, so ModeChkBox_CheckChanged and
                            // GetToggleBtnCheckStatus can map the button back to its name.
                            _buttonArray[controlindex].Tag = bitmask;
                            _buttonArray[controlindex].Content = bitName;

                            _buttonArray[controlindex].Visibility = Visibility.Visible;
                            if (bitName != null && _mapBypassNameDescription.ContainsKey(bitName))
                            {
                                _buttonArray[controlindex].ToolTip = _mapBypassNameDescription[bitName];
                            }

                            controlindex++;

                        }
                        
                    }
                }
            }

            // After relabelling, the check states are re-derived from the current text, because a
            // slot may now hold a different bit.
            Int32 modeValue = ConverterUtils.ConvertStringToI32(ModeValueText);
            UpdateCheckBoxStatus(Convert.ToUInt32(modeValue));
        }
    }
}
