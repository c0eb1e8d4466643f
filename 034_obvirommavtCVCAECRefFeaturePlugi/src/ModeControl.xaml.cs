using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Xml.Linq;

using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.CVCAECRefFeaturePlugin.CalibrationView
{
    /// <summary>
    /// The configuration word of the AEC reference module as one toggle button per bit field of
    /// its XML (tag = the field's bitMask text), with the word's value shown in hex. Toggling a
    /// button sets or clears its mask in the word and raises OnModeValueModified with the mask.
    /// </summary>
    internal partial class ModeControl : UserControl, INotifyPropertyChanged
    {
        private const string _LOGTAG = "CVC_AEC_REF_SPECVIEW";

        private uint _moduleId;
        private uint _modeValue;
        private string _modeValueText;
        private int _configIndex;
        // Set while code changes IsChecked, so that no change is reported back.
        private bool _ignoreEvents;
        private List<ToggleButton> _buttons = new List<ToggleButton>();

        public event Action<string, bool> OnModeValueModified;
        public event PropertyChangedEventHandler PropertyChanged;

        public ModeControl(uint moduleId)
        {
            InitializeComponent();
            _moduleId = moduleId;
            DataContext = this;
            _modeValueText = ConverterUtils.ConvertIDUInt32ToStr(0);
        }

        public string ModeValueText
        {
            get { return _modeValueText; }
            private set
            {
                _modeValueText = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ModeValueText"));
                }
            }
        }

        /// <summary>
        /// One button per child of the configuration element (bitName, bitMask, description), then
        /// the default value applied to them.
        /// </summary>
        public void SetModeXmlElement(XElement modeElement, string defaultConfigValue)
        {
            try
            {
                if (modeElement != null)
                {
                    foreach (XElement bitElement in modeElement.Elements().Where(item => item.Attribute("bitMask") != null))
                    {
                        ToggleButton button = new ToggleButton();
                        button.Margin = new System.Windows.Thickness(2);
                        button.Tag = bitElement.Attribute("bitMask").Value;
                        button.Content = bitElement.Attribute("bitName") != null ? bitElement.Attribute("bitName").Value : button.Tag;
                        if (bitElement.Attribute("description") != null)
                        {
                            button.ToolTip = bitElement.Attribute("description").Value;
                        }
                        button.Checked += ModeButton_CheckChanged;
                        button.Unchecked += ModeButton_CheckChanged;
                        _buttons.Add(button);
                        m_bitPanel.Children.Add(button);
                    }
                }
                if (!string.IsNullOrEmpty(defaultConfigValue))
                {
                    SetModeValue((uint)ConverterUtils.ConvertStringToI32(defaultConfigValue));
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _LOGTAG, "Exception during SetModeXmlElement" + ex.ToString());
            }
        }

        /// <summary>
        /// Index of the configuration word among the parameter's elements (4 bytes each).
        /// </summary>
        public void SetConfigIndex(int configIndex)
        {
            _configIndex = configIndex;
        }

        /// <summary>
        /// Reads the configuration word from the parameter payload that the spec view writes the
        /// mode back into (the second entry when there are several, else the only one).
        /// </summary>
        public void UpdateModeValue(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            List<uint> pids = interfaceIdToPayloadMap.Keys.ToList();
            if (pids.Count == 0)
            {
                return;
            }
            byte[] payload = interfaceIdToPayloadMap[pids.Count > 1 ? pids[1] : pids[0]];
            int offset = _configIndex * 4;
            if (payload == null || payload.Length < offset + 4)
            {
                Logger.Instance.Log(LogMsgTypes.Warning, _LOGTAG, "No configuration word in the payload of module " + ConverterUtils.ConvertIDUInt32ToStr(_moduleId));
                return;
            }
            SetModeValue(BitConverter.ToUInt32(payload, offset));
            ConfigModifiedRectStatus.Fill = new SolidColorBrush(Colors.WhiteSmoke);
        }

        public void SetDataComplete()
        {
            ConfigModifiedRectStatus.Fill = new SolidColorBrush(Colors.Green);
        }

        /// <summary>
        /// Whether the button of the field with this bitMask text is checked; false when there is
        /// none.
        /// </summary>
        public bool GetToggleBtnCheckStatus(string bitmask)
        {
            ToggleButton button = _buttons.FirstOrDefault(item => (string)item.Tag == bitmask);
            return button != null && button.IsChecked == true;
        }

        private void SetModeValue(uint value)
        {
            _modeValue = value;
            ModeValueText = "0x" + value.ToString("X8");
            _ignoreEvents = true;
            foreach (ToggleButton button in _buttons)
            {
                uint mask = (uint)ConverterUtils.ConvertStringToI32((string)button.Tag);
                button.IsChecked = (value & mask) == mask;
            }
            _ignoreEvents = false;
        }

        private void ModeButton_CheckChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (_ignoreEvents)
            {
                return;
            }
            ToggleButton button = (ToggleButton)sender;
            uint mask = (uint)ConverterUtils.ConvertStringToI32((string)button.Tag);
            bool isChecked = button.IsChecked == true;
            _modeValue = isChecked ? (_modeValue | mask) : (_modeValue & ~mask);
            ModeValueText = "0x" + _modeValue.ToString("X8");
            ConfigModifiedRectStatus.Fill = new SolidColorBrush(Colors.Orange);
            if (OnModeValueModified != null)
            {
                OnModeValueModified((string)button.Tag, isChecked);
            }
        }
    }
}
