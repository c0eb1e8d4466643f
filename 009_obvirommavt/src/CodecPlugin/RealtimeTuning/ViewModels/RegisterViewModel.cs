/*
 * Represents one codec register, built from its XML node, together with the bit-field elements
 * shown for it. GetInstance works out the register's address and creates a combo box or text box
 * element for each child node. It fills the gaps between elements with "Reserved" elements,
 * applies the readonly and writeonly flags, and shows the default value. The register's value is
 * kept as a "0x" hex string. A new value from the host is pushed into every element, and an edit
 * in any element changes the string through OnChildElementChanged. The Get and Set commands read
 * or write this single register through the host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.ComponentModel;
using System.Windows;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using obviro.mm.avt.CodecPluginHost;

namespace obviro.mm.avt.CodecPlugin.RealtimeTuning.ViewModels
{
    public class RegisterViewModel : INotifyPropertyChanged
    {
        private const string ADIE_RTC_TAG = "ADIE RTC";
        private ICPH_RealtimeTuning m_realtimeTuningHost;

        private ILogger _logger;

        private uint m_codecHandle;
        private uint m_registerLength;
        private string m_registerName;
        private uint m_registerAddress;
        private System.Windows.Input.ICommand m_getCommand;
        private System.Windows.Input.ICommand m_setCommand;

        /// <summary>
        /// Ordered from the highest bits down, with Reserved entries placed in gaps; it is filled
        /// only inside GetInstance.
        /// </summary>
        private List<BaseElementViewModel> m_elementsList;

        public uint CodecHandle
        {
            get
            {
                return m_codecHandle;
            }
        }

        public uint RegisterLength
        {
            get
            {
                return m_registerLength;
            }
        }

        /// <summary>
        /// Address 0x210 shows as "name (0x210)"; the hex has no padding, unlike the automation
        /// ids.
        /// </summary>
        public string RegisterNameAndAddress
        {
            get
            {
                return (this.m_registerName + " (0x" + this.m_registerAddress.ToString("X") + ")");
            }
        }

        public string RegisterName
        {
            get
            {
                return m_registerName;
            }
            set
            {
                m_registerName = value;
                RaisePropertyChanged("RegisterName");
            }
        }

        public uint RegisterAddress
        {
            get
            {
                return m_registerAddress;
            }
            set
            {
                m_registerAddress = value;
                RaisePropertyChanged("RegisterAddress");
            }
        }

        /// <summary>
        /// Starts as "0x00", but GetInstance always replaces it with the default attribute's value.
        /// </summary>
        private string m_registerValue = "0x00";
        public string RegisterValue
        {
            get
            {
                return m_registerValue;
            }
            set
            {
                m_registerValue = value;
                RaisePropertyChanged("RegisterValue");
            }
        }
        private bool m_getValueEnabled = true;
        public bool GetValueEnabled
        {
            get
            {
                return m_getValueEnabled;
            }
            set
            {
                m_getValueEnabled = value;
                RaisePropertyChanged("GetValueEnabled");
            }
        }
        /// <summary>
        /// Address 0x10 gives "Get_0x0010". The id changes when RegisterAddress does, but no change
        /// notification is raised for it.
        /// </summary>
        public string GetButtonAutomationId
        {
            get
            {
                return "Get_0x" + RegisterAddress.ToString("X4");
            }
        }
        public System.Windows.Input.ICommand GetCommand
        {
            get
            {
                return m_getCommand;
            }
        }
        
        private bool m_setValueEnabled = true;
        public bool SetValueEnabled
        {
            get
            {
                return m_setValueEnabled;
            }
            set
            {
                m_setValueEnabled = value;
                RaisePropertyChanged("SetValueEnabled");
            }
        }
        public string SetButtonAutomationId
        {
            get
            {
                return "Set_0x" + RegisterAddress.ToString("X4");
            }
        }
        public System.Windows.Input.ICommand SetCommand
        {
            get
            {
                return m_setCommand;
            }
        }

        public List<BaseElementViewModel> ElementsList
        {
            get
            { 
                return m_elementsList;
            }
        }



        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion INotifyPropertyChanged Members

        /// <summary>
        /// numberOfBits is the node's bits attribute. GetInstance also uses it as the shift for the
        /// page base address.
        /// </summary>
        private RegisterViewModel(string registerName, uint codecHandle, uint registerAddress, uint numberOfBits, ICPH_RealtimeTuning realtimeTuningHost)
        {
            m_registerName = registerName;
            m_codecHandle = codecHandle;
            m_registerAddress = registerAddress;
            m_registerLength = numberOfBits;
            m_elementsList = new List<BaseElementViewModel>();
            m_realtimeTuningHost = realtimeTuningHost;
            _logger = Logger.Instance;
             
            m_getCommand = new RelayCommand(this.GetDataFromHost);
            m_setCommand = new RelayCommand(this.SetDataToHost);
        }

        /// <summary>
        /// Sends whatever RegisterValue currently shows, including edits made through the elements.
        /// On failure it logs and shows a box, and the display is left as it is.
        /// </summary>
        private void SetDataToHost(Object obj)
        {
            RegisterData registerData = new RegisterData(m_codecHandle, m_registerAddress, uint.MaxValue, ConverterUtils.ConvertStringToI32(RegisterValue));

            if (m_realtimeTuningHost.SetRegister(registerData))
            {
                if (_logger != null)
                {
                    _logger.Log(LogMsgTypes.Information, ADIE_RTC_TAG, "Set Successful for Register = " + RegisterNameAndAddress, "MainLogControl");
                }
            }
            else
            {
                if (_logger != null)
                {
                    _logger.Log(LogMsgTypes.Error, ADIE_RTC_TAG, "Failed to Set for Register = " + RegisterNameAndAddress, "MainLogControl");
                }
                MessageBox.Show("Unable to Set Data to Register", ADIE_RTC_TAG);
            }
        }

        /// <summary>
        /// A successful read updates every element and the display string. On failure the old
        /// display stays.
        /// </summary>
        private void GetDataFromHost(Object obj)
        {
            RegisterData registerData = new RegisterData(m_codecHandle, m_registerAddress, uint.MaxValue, 0);
            if (m_realtimeTuningHost.GetRegister(ref registerData))
            {
                if (_logger != null)
                {
                    _logger.Log(LogMsgTypes.Information, ADIE_RTC_TAG, "Get Successful for Register = " + RegisterNameAndAddress, "MainLogControl");
                }
                UpdateViewWithData((uint)(registerData.RegisterValue));
            }
            else
            {
                if (_logger != null)
                {
                    _logger.Log(LogMsgTypes.Error, ADIE_RTC_TAG, "Failed to Get for Register = " + RegisterNameAndAddress, "MainLogControl");
                }
                MessageBox.Show("Unable to Get Data from Register", ADIE_RTC_TAG);
            }
        }

        /// <summary>
        /// RegisterValue is assigned last, so it ends up as value whatever the element updates do
        /// to it through OnChildElementChanged. X2 only sets a minimum width: 5 gives "0x05" and
        /// 0x1234 gives "0x1234".
        /// </summary>
        public void UpdateViewWithData(uint value)
        {
            foreach (BaseElementViewModel elementViewModel in m_elementsList)
            {
                elementViewModel.UpdateViewWithData(value);
            }
            this.RegisterValue = "0x" + value.ToString("X2");
        }

        private void OnChildElementChanged(uint previousValue, uint currentValue)
        {
            uint previousRegisterValue = ConverterUtils.ConvertStringToUI32(m_registerValue);
            // Takes out the element's old contribution and adds the new one. For example, register
            // 0x35 with an element going from 0x30 to 0x10 gives 0x15.
            uint currentRegisterValue = previousRegisterValue - previousValue + currentValue;
            this.RegisterValue = "0x" + currentRegisterValue.ToString("X2");
        }

        /// <summary>
        /// baseAddress is the page id. With address 0x10, 8 bits and page 2, the address becomes
        /// 0x10 + (2 &lt;&lt; 8) = 0x210.
        /// </summary>
        public static RegisterViewModel GetInstance(XmlNode registerNode, uint baseAddress, uint codecHandle, ICPH_RealtimeTuning realtimeTuningHost, uint registerAddressOffset)
        {

            List<ADIECodecInfo> codecInfoList = new List<ADIECodecInfo>();
            string registerName = registerNode.Attributes["name"].Value;
            uint numberOfBits = ConverterUtils.ConvertStringToUI32(registerNode.Attributes["bits"].Value);
            uint registerAddress = ConverterUtils.ConvertStringToUI32(registerNode.Attributes["address"].Value) + (baseAddress << (int)numberOfBits);

            // The host is asked for codec info once for every register node built.
            realtimeTuningHost.GetCodecInfo_V2(out codecInfoList);
            foreach (ADIECodecInfo item in codecInfoList)
            {
                // If any listed codec has id 21 or 22, the shift is 12 instead of the bit count,
                // so the example above becomes 0x2010.
                if (item.CodecId == 21 || item.CodecId == 22)
                {
                    registerAddress = ConverterUtils.ConvertStringToUI32(registerNode.Attributes["address"].Value) + (baseAddress << 12);
                    break;
                }
            }

            // The offset is added after the page base, whichever shift was used.
            registerAddress += registerAddressOffset;
            RegisterViewModel regVMInstance = new RegisterViewModel(registerName, codecHandle, registerAddress, numberOfBits, realtimeTuningHost);
            List<BaseElementViewModel> tempRegisterElements = new List<BaseElementViewModel>();
            foreach (XmlNode subNode in registerNode.ChildNodes)
            {
                // A child node with its own children becomes a combo box element, and a childless
                // one becomes a text box. Both report edits through OnChildElementChanged.
                if (subNode.HasChildNodes)
                {
                    tempRegisterElements.Add(ComboBoxViewModel.GetInstance(subNode, regVMInstance.OnChildElementChanged));
                }
                else
                {
                    tempRegisterElements.Add(TextBoxViewModel.GetInstance(subNode, regVMInstance.OnChildElementChanged));
                }
            }

            // preBitPosition - 1 is the start bit the next element must have to follow without a
            // gap; at first it is the bits value. Elements are expected in descending start-bit
            // order.
            int preBitPosition = (int)numberOfBits + 1;
            foreach (BaseElementViewModel elementInfo in tempRegisterElements)
            {
                // An element whose start bit is above that expected position matches neither
                // branch and is not added, though preBitPosition still moves past it.
                if (elementInfo.StartBitPosition == (preBitPosition - 1))
                {
                    // Defines a contiguous element in the list
                    regVMInstance.m_elementsList.Add(elementInfo);
                }
                // If the start position of this element is more than one unit away from the previous element
                else if (elementInfo.StartBitPosition < (preBitPosition - 1))
                {
                    // Define the reserved bits in between 
                    int reservedBitMask = ((1 << (preBitPosition - 1)) - 1) & (~((1 << elementInfo.StartBitPosition) - 1));
                    // The mask covers the element's start bit up to preBitPosition - 2. With
                    // preBitPosition 9 and start 5, this is 0xFF & ~0x1F = 0xE0.
                    BaseElementViewModel reservedInfo = new BaseElementViewModel("Reserved", (uint)reservedBitMask, regVMInstance.OnChildElementChanged);
                    regVMInstance.m_elementsList.Add(reservedInfo);
                    regVMInstance.m_elementsList.Add(elementInfo);
                }
                // An element starting at bit 7 with 4 bits sets preBitPosition to 4, so the next
                // element is expected at bit 3.
                preBitPosition = elementInfo.StartBitPosition - elementInfo.NumberOfBits + 1;
            }
            // If the last bit position defined for any of the elements is not zero, then define reserved bits
            if (preBitPosition != 1)
            {
                // Covers bits 0 up to preBitPosition - 2. For example, preBitPosition 4 gives 0x7.
                int reservedBitMask = ((1 << (preBitPosition - 1)) - 1);
                BaseElementViewModel reservedInfo = new BaseElementViewModel("Reserved", (uint)reservedBitMask, regVMInstance.OnChildElementChanged);
                regVMInstance.m_elementsList.Add(reservedInfo);
            }

            // Only the attribute's presence matters; its value is ignored. The fields are set
            // directly, so no change notification is raised during construction.
            if (registerNode.Attributes["writeonly"] != null)
            {
                regVMInstance.m_getValueEnabled = false;
            }
            if (registerNode.Attributes["readonly"] != null)
            {
                regVMInstance.m_setValueEnabled = false;
            }
            // The default attribute is required, because .Value on a missing attribute throws.
            // Showing it also passes the value to every element.
            regVMInstance.UpdateViewWithData(ConverterUtils.ConvertStringToUI32(registerNode.Attributes["default"].Value));
            return regVMInstance;
        }
    }
}
