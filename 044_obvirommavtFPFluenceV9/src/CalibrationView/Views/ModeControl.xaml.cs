/*
 * Shows a module's mode word both as hex text and as a row of feature checkboxes, and keeps the
 * two in step. The constructor records the module id, binds the view to the control itself and
 * adjusts the dmns checkbox for that module. SetModeXmlElement pushes a value into the checkboxes
 * while _ignoreEvents suppresses the change handler. ModeChkBox_CheckChanged goes the other way:
 * it rebuilds the value from the checkbox states on top of the current text, rewrites the text and
 * raises OnModeValueModified. The two subband module ids use their own mapping, where the ns
 * checkbox drives SUBBAND_NS_BIT and the dmns checkbox is never read or set.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml;
using obviro.mm.avt.HelpWindowUtilsNS.WPFUtility;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.FP_FluenceV9.CalibrationView.Views
{
    ///<summary>
    /// Interaction logic for ModeControl.xaml
    ///</summary>
    internal partial class ModeControl : INotifyPropertyChanged, IToolTipProvider
    {
        #region Variable Declaration

        /// <summary>
        /// Module ids compared against _moduleId to choose how the dmns checkbox is shown and which
        /// bit mapping is used.
        /// </summary>
        private const uint MODULE_ID_VPP_V4 = 69426;
        private const uint MODULE_ID_VPP_V4V2 = 69425;
        private const uint MODULE_ID_VPP_V4V3_6VS = 69429;
        private const uint MODULE_ID_VPP_V4V3_4VS = 69430;
        private const uint MODULE_ID_VPP_V5 = 69428;
        private const uint MODULE_ID_SUBBANDVPP_V1 = 69433;
        private const uint MODULE_ID_SUBBANDCREATOR_V1 = 69432;

        /// <summary>
        /// Single-bit masks within the mode value, one per checkbox; both NS_BIT and SUBBAND_NS_BIT
        /// belong to m_ns_ChkBox, depending on the module.
        /// </summary>
        private const int HPF_BIT = 0x4;
        private const int LEC_BIT = 0x8;
        private const int SUBBAND_NS_BIT = 0x10;
        private const int EFPP_BIT = 0x100;
        private const int ECCNI_BIT = 0x200;
        private const int NS_BIT = 0x800000;
        private const int DMNS_BIT = 0x1000000;

        /// <summary>
        /// Receives the lookups forwarded by GetToolTip.
        /// </summary>
        private IToolTipProvider _toolTipProvider;

        /// <summary>
        /// Set only when the node passed to SetModeXmlElement carries a "name" attribute.
        /// </summary>
        private System.Xml.XmlNode _modeXmlNode;

        private int _modValue;

        /// <summary>
        /// True while checkboxes are being set from code, so the change handler does not rebuild
        /// and re-announce the value halfway through an update.
        /// </summary>
        private bool _ignoreEvents;

        private UInt32 _moduleId;

        /// <summary>
        /// Hex text of the mode value; the change handler parses this text back as its starting
        /// value, so it acts as the current state.
        /// </summary>
        private String _modeValueText;

        #endregion

        #region Interface Implementation Declaration

        /// <summary>
        /// The setter raises PropertyChanged so that bindings on this control (its own DataContext)
        /// refresh the displayed text.
        /// </summary>
        public String ModeValueText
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

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// InitializeComponent must run before InitializeView, because InitializeView changes
        /// m_dmns_ChkBox. The initial text is written to the field directly, so no change
        /// notification is raised for it.
        /// </summary>
        public ModeControl(UInt32 moduleId, IToolTipProvider toolTipProvider)
        {
            _toolTipProvider = toolTipProvider;

            InitializeComponent();
            
            _moduleId = moduleId;

            this.DataContext = this;

            _modeValueText = ConverterUtils.ConvertIDUInt32ToStr(0);

            InitializeView();
        }

        /// <summary>
        /// Module ids not listed here leave the dmns checkbox exactly as the markup defines it.
        /// </summary>
        private void InitializeView()
        {
            if (_moduleId == MODULE_ID_VPP_V4 || _moduleId == MODULE_ID_VPP_V4V2)
            {
                m_dmns_ChkBox.Visibility = Visibility.Collapsed;
            }
            else if (_moduleId == MODULE_ID_VPP_V4V3_6VS || _moduleId == MODULE_ID_VPP_V4V3_4VS)
            {
                m_dmns_ChkBox.Content = "QM_PRO_V4";
            }
            else if (_moduleId == MODULE_ID_VPP_V5)
            {
                m_dmns_ChkBox.Content = "DM_BROADSIDE";
            }
            else if (_moduleId == MODULE_ID_SUBBANDVPP_V1 ||
                     _moduleId == MODULE_ID_SUBBANDCREATOR_V1)
            {
                m_dmns_ChkBox.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// modeXmlNode and its Attributes must be non-null. Without a "name" attribute the call
        /// does nothing, and the stored node, value and checkboxes stay as they were.
        /// </summary>
        public void SetModeXmlElement(XmlNode modeXmlNode, int modeValue)
        {
            if (null != modeXmlNode.Attributes["name"])
            {
                _modeXmlNode = modeXmlNode;
                _modValue = modeValue;
                UpdateCheckBoxStatus(modeValue);
            }
        }

        private void UpdateCheckBoxStatus(int modeValue)
        {
            // Raised before any IsChecked assignment so the handler ignores the changes made
            // below.
            _ignoreEvents = true;
            // The text is updated first, so a later user change starts from this value.
            ModeValueText = obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertIDInt32ToStr(modeValue);
            int featureBits = modeValue;

            if (_moduleId == MODULE_ID_SUBBANDVPP_V1 ||
                _moduleId == MODULE_ID_SUBBANDCREATOR_V1)
            {
                SubbandFeaturesCheckboxStatus(modeValue);
            }
            else
            {
                if ((featureBits & HPF_BIT) != 0)
                    m_hpf_ChkBox.IsChecked = true;
                else
                    m_hpf_ChkBox.IsChecked = false;
                if ((featureBits & LEC_BIT) != 0)
                    m_lec_ChkBox.IsChecked = true;
                else
                    m_lec_ChkBox.IsChecked = false;

                //Since EFPP is new more the previous, IsChecked flag was null.
                if ((featureBits & EFPP_BIT) != 0)
                    m_efpp_ChkBox.IsChecked = true;
                else if (m_efpp_ChkBox.IsChecked != null)
                    m_efpp_ChkBox.IsChecked = false;

                if ((featureBits & ECCNI_BIT) != 0)
                    m_eccni_ChkBox.IsChecked = true;
                else
                    m_eccni_ChkBox.IsChecked = false;

                if ((featureBits & NS_BIT) != 0)
                    m_ns_ChkBox.IsChecked = true;
                else
                    m_ns_ChkBox.IsChecked = false;

                if ((featureBits & DMNS_BIT) != 0)
                    m_dmns_ChkBox.IsChecked = true;
                else
                    m_dmns_ChkBox.IsChecked = false;
            }

            // Re-enables the handler only after every checkbox reflects modeValue.
            _ignoreEvents = false;
        }

        /// <summary>
        /// Bits with no checkbox pass through unchanged, and a checkbox whose IsChecked is null
        /// leaves its bit untouched. Example: text 0x00000003 with only HPF checked gives 3 | 0x4 =
        /// 7, shown as "0x00000007".
        /// </summary>
        private void ModeChkBox_CheckChanged(object sender, RoutedEventArgs e)
        {
            if (_ignoreEvents)
                return;

            //Retrieves the current mode value for this control
            int modeValue = ConverterUtils.ConvertIDStrToInt32(ModeValueText);

            if (_moduleId == MODULE_ID_SUBBANDVPP_V1 ||
                _moduleId == MODULE_ID_SUBBANDCREATOR_V1)
            {
                // Subband modules map the ns checkbox to SUBBAND_NS_BIT and ignore the dmns
                // checkbox.
                modeValue = SubbandUpdateFeaturesValue(modeValue);
            } //Updates the mode value based on current selections
            else
            {
                if (m_hpf_ChkBox.IsChecked == true)
                    modeValue |= HPF_BIT;
                else if (m_hpf_ChkBox.IsChecked == false)
                    modeValue &= ~HPF_BIT;

                if (m_lec_ChkBox.IsChecked == true)
                    modeValue |= LEC_BIT;
                else if (m_lec_ChkBox.IsChecked == false)
                    modeValue &= ~LEC_BIT;

                if (m_efpp_ChkBox.IsChecked == true)
                    modeValue |= EFPP_BIT;
                else if (m_efpp_ChkBox.IsChecked == false)
                    modeValue &= ~EFPP_BIT;

                if (m_eccni_ChkBox.IsChecked == true)
                    modeValue |= ECCNI_BIT;
                else if (m_eccni_ChkBox.IsChecked == false)
                    modeValue &= ~ECCNI_BIT;

                if (m_ns_ChkBox.IsChecked == true)
                    modeValue |= NS_BIT;
                else if (m_ns_ChkBox.IsChecked == false)
                    modeValue &= ~NS_BIT;

                if (m_dmns_ChkBox.IsChecked == true)
                    modeValue |= DMNS_BIT;
                else if (m_dmns_ChkBox.IsChecked == false)
                    modeValue &= ~DMNS_BIT;
            }

            //Converts the new mode value to string and displays
            ModeValueText = "0x" + modeValue.ToString("X8");

            // _modValue is parsed back from the newly written text rather than taken from
            // modeValue.
            _modValue = ConverterUtils.ConvertIDStrToInt32(ModeValueText);
            // Listeners run only after both the text and _modValue hold the new value.
            if (OnModeValueModified != null)
            {
                OnModeValueModified();
            }
        }

        /// <summary>
        /// Same as the standard mapping, except that ns reads SUBBAND_NS_BIT and the dmns checkbox
        /// keeps its state.
        /// </summary>
        private void SubbandFeaturesCheckboxStatus(int featureBits)
        {
            if ((featureBits & HPF_BIT) != 0)
                m_hpf_ChkBox.IsChecked = true;
            else
                m_hpf_ChkBox.IsChecked = false;
            if ((featureBits & LEC_BIT) != 0)
                m_lec_ChkBox.IsChecked = true;
            else
                m_lec_ChkBox.IsChecked = false;

            // Since EFPP is new more the previous, IsChecked flag was null.
            if ((featureBits & EFPP_BIT) != 0)
                m_efpp_ChkBox.IsChecked = true;
            else if (m_efpp_ChkBox.IsChecked != null)
                m_efpp_ChkBox.IsChecked = false;

            if ((featureBits & ECCNI_BIT) != 0)
                m_eccni_ChkBox.IsChecked = true;
            else
                m_eccni_ChkBox.IsChecked = false;

            // For example, 0x10 checks ns here, while 0x800000 alone would leave it unchecked for
            // a subband module.
            if ((featureBits & SUBBAND_NS_BIT) != 0)
                m_ns_ChkBox.IsChecked = true;
            else
                m_ns_ChkBox.IsChecked = false;
        }

        /// <summary>
        /// Inverse of SubbandFeaturesCheckboxStatus; NS_BIT and DMNS_BIT in the input survive
        /// untouched because no checkbox controls them here.
        /// </summary>
        private int SubbandUpdateFeaturesValue(int featureBits)
        {
            if (m_hpf_ChkBox.IsChecked == true)
                featureBits |= HPF_BIT;
            else if (m_hpf_ChkBox.IsChecked == false)
                featureBits &= ~HPF_BIT;

            if (m_lec_ChkBox.IsChecked == true)
                featureBits |= LEC_BIT;
            else if (m_lec_ChkBox.IsChecked == false)
                featureBits &= ~LEC_BIT;

            if (m_efpp_ChkBox.IsChecked == true)
                featureBits |= EFPP_BIT;
            else if (m_efpp_ChkBox.IsChecked == false)
                featureBits &= ~EFPP_BIT;

            if (m_eccni_ChkBox.IsChecked == true)
                featureBits |= ECCNI_BIT;
            else if (m_eccni_ChkBox.IsChecked == false)
                featureBits &= ~ECCNI_BIT;

            if (m_ns_ChkBox.IsChecked == true)
                featureBits |= SUBBAND_NS_BIT;
            else if (m_ns_ChkBox.IsChecked == false)
                featureBits &= ~SUBBAND_NS_BIT;
            
            return featureBits;
        }

        /// <summary>
        /// Raised only after a user-driven checkbox change, not when SetModeXmlElement loads a
        /// value.
        /// </summary>
        public event Action OnModeValueModified;

        public string GetToolTip(string keyword)
        {
            // Keywords are looked up under a "SpecView." prefix, for example "HPF" becomes
            // "SpecView.HPF".
            return _toolTipProvider.GetToolTip("SpecView." + keyword);
        }

        #endregion
    }
}
