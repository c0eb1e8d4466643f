using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.Xml;

namespace obviro.mm.avt.SMECNSFeaturePlugin.CalibrationView.Views.FlagControls
{
    /// <summary>
    /// Interaction logic for ModeControl.xaml
    /// </summary>
    internal partial class ModeControl : UserControl, INotifyPropertyChanged
    {
        #region ModeTab properties and APIs

        /// <summary>
        /// Xml element corresponding to this control
        /// </summary>
        private XmlNode _modeXmlNode = null;
        /// <summary>
        /// Flag to ignore events when flags are set programatically
        /// </summary>
        bool _ignoreEvents = false;
        /// <summary>
        /// Module Id for the module this ModeControl supports
        /// </summary>
        private uint _moduleId;

        string _modeValueText;
        //To update the parent control on any property value change
        public event Action OnModeValueModified;

        public string ModeValueText
        {
            get
            {
                return _modeValueText;
            }
            set
            {
                _modeValueText = value;
                this.RaisePropertyChanged("ModeValueText");
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #endregion

        /// <summary>
        /// Constructor for the control
        /// </summary>
        /// <param name="moduleId"></param>
        public ModeControl(uint moduleId)
        {
            this.InitializeComponent();
            this._moduleId = moduleId;
            //Required to trigger binding to the dependency properties
            this.DataContext = this;
            // Assigns the field, not the property, so no PropertyChanged is raised.
            _modeValueText = ConverterUtils.ConvertIDUInt32ToStr(0);
        }

        /// <summary>
        /// API to set the Mode flag XML element
        /// </summary>
        /// <param name="modeXmlNode"></param>
        public void SetModeXmlElement(XmlNode modeXmlNode)
        {
            _modeXmlNode = modeXmlNode;
            // The node must carry a "value" attribute, or the lookup returns null and this line
            // throws.
            uint modeVal = ConverterUtils.ConvertIDStrToUInt32(modeXmlNode.Attributes["value"].Value);
            //Update the checkbox state based on the flags value
            UpdateCheckBoxStatus(modeVal);
        }

        /// <summary>
        /// Updates the checkbox from the input flag value
        /// </summary>
        /// <param name="modeValue"></param>
        private void UpdateCheckBoxStatus(uint modeValue)
        {
            // Setting IsChecked below raises Checked or Unchecked, which would run
            // ModeChkBox_CheckChanged while only some toggles match the new value and write a
            // mixed value back to the XML. The flag stays set until every toggle is updated.
            _ignoreEvents = true;
            //Update the mode text 
            ModeValueText = ConverterUtils.ConvertIDUInt32ToStr(modeValue);
            // The cast keeps the same bits, so values above 0x7FFFFFFF still test correctly.
            int val = (int)modeValue;
            //HPF
            if ((val & 0x00000004) != 0)
            {
                m_hpf_ChkBox.IsChecked = true;
            }
            else
            {
                m_hpf_ChkBox.IsChecked = false;
            }
            //LEC
            if ((val & 0x00000008) != 0)
            {
                m_lec_ChkBox.IsChecked = true;
            }
            else
            {
                m_lec_ChkBox.IsChecked = false;
            }
            //EFPP
            if ((val & 0x0000100) != 0)
            {
                m_efpp_ChkBox.IsChecked = true;
            }
            else
            {
                m_efpp_ChkBox.IsChecked = false;
            }
            //ECCNI
            if ((val & 0x00000200) != 0)
            {
                m_eccni_ChkBox.IsChecked = true;
            }
            else
            {
                m_eccni_ChkBox.IsChecked = false;
            }            
            //NS
            if ((val & 0x0800000) != 0)
            {
                m_ns_ChkBox.IsChecked = true;
            }
            else
            {
                m_ns_ChkBox.IsChecked = false;
            }
            //DMNS
            if (_moduleId == Constants.MODULE_ID_SMECNS_V2)
            {
                if ((val & 0x1000000) != 0)
                {
                    m_dmns_ChkBox.IsChecked = true;
                }
                else
                {
                    m_dmns_ChkBox.IsChecked = false;
                }
            }

            _ignoreEvents = false;
        }

        /// <summary>
        /// Function to update the mode control text box when any of the
        /// checkboxes are modified
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ModeChkBox_CheckChanged(object sender, RoutedEventArgs e)
        {
            if (_ignoreEvents == true)
            {
                return;
            }

            // Starts from the current text, so bits with no toggle keep their value and only the
            // toggle bits below are set or cleared.
            int flagsVal = ConverterUtils.ConvertStringToI32(ModeValueText);

            if (m_hpf_ChkBox.IsChecked == true)
            {
                flagsVal |= (0x00000004);
            }
            else if (m_hpf_ChkBox.IsChecked == false)
            {
                flagsVal &= ~(0x00000004);
            }

            if (m_lec_ChkBox.IsChecked == true)
            {
                flagsVal |= (0x00000008);
            }
            else if (m_lec_ChkBox.IsChecked == false)
            {
                flagsVal &= ~(0x00000008);
            }

            if (m_efpp_ChkBox.IsChecked == true)
            {
                flagsVal |= (0x00000100);
            }
            else if (m_efpp_ChkBox.IsChecked == false)
            {
                flagsVal &= ~(0x00000100);
            }

            if (m_eccni_ChkBox.IsChecked == true)
            {
                flagsVal |= (0x00000200);
            }
            else if (m_eccni_ChkBox.IsChecked == false)
            {
                flagsVal &= ~(0x00000200);
            }

            if (m_ns_ChkBox.IsChecked == true)
            {
                flagsVal |= (0x00800000);
            }
            else if (m_ns_ChkBox.IsChecked == false)
            {
                flagsVal &= ~(0x00800000);
            }

            // The DMNS bit is only touched for module 0x10F1F. For other modules bit 0x1000000
            // passes through unchanged whatever the DMNS toggle shows.
            if (_moduleId == Constants.MODULE_ID_SMECNS_V2)
            {
                if (m_dmns_ChkBox.IsChecked == true)
                {
                    flagsVal |= (0x1000000);
                }
                else if (m_dmns_ChkBox.IsChecked == false)
                {
                    flagsVal &= ~(0x1000000);
                }
            }

            // Always eight hex digits, e.g. HPF and EFPP set gives 0x104 and the text
            // "0x00000104". A value with bit 31 set prints its two's complement digits, e.g.
            // "0x80000000".
            ModeValueText = "0x" + flagsVal.ToString("X8");
            //Update XML here
            _modeXmlNode.Attributes["value"].Value = ModeValueText;

            // The owner is raised only after the XML holds the new value, so it reads the updated
            // attribute.
            if (null != OnModeValueModified)
                OnModeValueModified();
        }
    }
}
