/*
 * Code-behind for a WPF control that edits three PIDs: an enable flag shown in a checkbox, a
 * capture size picked from a combo box, and a latency typed into a text box. Payloads are decoded
 * into the controls through cloned interface definitions and XmlParser.GetXmlInOrgFormat, and
 * UpdateXmlInstanceFromUIValues encodes them back as four-byte values. The allowed latency range
 * depends on the capture size and on a sample rate fixed at construction. Every edit updates the
 * modified and valid flags in the VisualizerViewModel that answers status queries.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using xmlparser = obviro.mm.avt.GenericControls.Utility.XmlParser.XmlParser;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GenericControls.Utility.XmlParser;

namespace obviro.mm.avt.VisualizerFeaturePlugin.CalibrationView
{
    /// <summary>
    /// Interaction logic for Visualizer_wpf.xaml
    /// </summary>
    public partial class Visualizer_wpf : UserControl
    {
        Utils _utilsInstance;
        private VisualizerViewModel m_viewModel;
        /// <summary>
        /// The constructor replaces this value before parsing it, so the initial text never reaches
        /// m_sampleRate.
        /// </summary>
        private String sampleRate = "48000";
        private int m_sampleRate;
        private UInt32 enablePID = 0x108CA;
        private UInt32 capturePID = 0x108CC;
        private UInt32 latencyPID = 0x108CB;
        private XmlNode enumsDef;
        /// <summary>
        /// This is the upper latency bound that CheckLatencyValue compares against; it stays 0
        /// until GetLatencyMaxRangeString first runs.
        /// </summary>
        private int latencyMaxRangeValue;
        
        public Visualizer_wpf(Utils utilsInstance, CALIBRATION_MODE calmod, Dictionary<CALTABLE_INDEX, UInt32> indices)
        {
            m_viewModel = new VisualizerViewModel();
            InitializeComponent();
            _utilsInstance = utilsInstance;
            enumsDef = utilsInstance.EnumXmlDef;
            sampleRate = m_viewModel.HandleSpecialCaseForSampleRateIndex(calmod, indices);
            // The string must start with a two-character prefix followed by hex digits; for
            // example, "0xBB80" gives 48000. A string of any other shape makes Substring or
            // int.Parse throw here.
            m_sampleRate = int.Parse(sampleRate.Substring(2), System.Globalization.NumberStyles.HexNumber);
        }


        #region Visualizer Calibration Viewmodel Controller Args
        internal Boolean GetPayloadFromView(out Dictionary<UInt32, Byte[]> PID_DataMap)
        {
            // Always reports success; the map is built from whatever the controls currently hold.
            UpdateXmlInstanceFromUIValues(out PID_DataMap);
            return true;
        }

        /// <summary>
        /// Refills the combo box with the member names of the capture PID's enum type, and blanks
        /// the latency text and the range labels before values are loaded.
        /// </summary>
        void InitializeControlValues(Dictionary<UInt32, XmlNode> interfaceIdToDefMap, Dictionary<UInt32, Byte[]> interfaceIdToPayloadMap)
        {

            captureSizeComboBox.Items.Clear();

            // Working on a clone keeps decoding from modifying the definition node held in the
            // caller's map.
            XmlElement _cloneCaptureXmlDef = (XmlElement)interfaceIdToDefMap[capturePID].Clone();
            xmlparser.GetXmlInOrgFormat(_utilsInstance, _cloneCaptureXmlDef, interfaceIdToPayloadMap[capturePID]);
            // The first child's type attribute decides whether the combo box gets a list; a
            // non-enum type leaves it empty.
            string typeCapture = _cloneCaptureXmlDef.FirstChild.Attributes["type"].Value;


            if (_utilsInstance.IsEnumeType(typeCapture))
            {
                XmlNode nodes = enumsDef.SelectSingleNode(ConverterUtils.GetXmlPath("ENUM", "name", typeCapture));
                foreach (XmlNode node in nodes)
                {
                    captureSizeComboBox.Items.Add(node.Attributes["name"].Value);
                }
            }
            latencyTextBox.Text = "";
            maxLatencyRangelabel.Content = "- 0 )";
            maxRangeSRlabel.Content = "Max range is calculated with reference to " + m_sampleRate + "Hz sample rate";
            
        }

        public void UpdateUIValuesFromXmlInstance(Dictionary<UInt32, XmlNode> interfaceIdToDefMap, Dictionary<UInt32, Byte[]> interfaceIdToPayloadMap)
        {
            InitializeControlValues(interfaceIdToDefMap, interfaceIdToPayloadMap);
            if (interfaceIdToDefMap != null)
            {
                // Reads the first four bytes of the enable payload, and any nonzero value checks
                // the box. The enable, capture and latency PIDs must all be present in both maps,
                // or the lookups throw KeyNotFoundException.
                int visualizerEnable = BitConverter.ToInt32(interfaceIdToPayloadMap[enablePID], 0);
                enableCheckBox.IsChecked = visualizerEnable == 0 ? false : true;

                XmlElement _cloneXmlDef = (XmlElement)interfaceIdToDefMap[capturePID].Clone();
                xmlparser.GetXmlInOrgFormat(_utilsInstance, _cloneXmlDef, interfaceIdToPayloadMap[capturePID]);
                string captureSizeString = "";

                captureSizeString = _cloneXmlDef.FirstChild.Attributes["value"].Value;
                // An empty decoded value leaves the control as InitializeControlValues set it.
                if (captureSizeString != "")
                {
                    captureSizeComboBox.Text = captureSizeString ;
                    
                }

                XmlElement _cloneXmlDefLatency = (XmlElement)interfaceIdToDefMap[latencyPID].Clone();
                xmlparser.GetXmlInOrgFormat(_utilsInstance, _cloneXmlDefLatency, interfaceIdToPayloadMap[latencyPID]);
                string latencyString = "";

                latencyString = _cloneXmlDefLatency.FirstChild.Attributes["value"].Value;
                if (latencyString != "")
                {
                    latencyTextBox.Text = ConverterUtils.ConvertStringToUI32(latencyString).ToString();

                }
                // The bound is recomputed after the capture size is set, because it depends on
                // that size.
                maxLatencyRangelabel.Content = GetLatencyMaxRangeString();
                // The flag is reset last so that the freshly loaded values report as unmodified.
                this.m_viewModel.SetCalviewDataStatus(false);
                
            }
        }

        String GetLatencyMaxRangeString()
        {
            String latencyMaxRangeString = "- ";

            latencyMaxRangeValue = GetLatencyMaxRangeValue();
            latencyMaxRangeString += latencyMaxRangeValue.ToString();
            latencyMaxRangeString += " )";

            return latencyMaxRangeString;
        }

        private int GetLatencyMaxRangeValue()
        {
            int latencyMaxRange = 0;

            if ((captureSizeComboBox.Text != "") && (m_sampleRate > 0))
            {
                try
                {
                    int captDurationInt = int.Parse(captureSizeComboBox.Text);
                    // Integer arithmetic: a capture size of 4096 at 48000 Hz gives (8192 - 4096) *
                    // 1000 / 48000 = 85. Text that is not a plain decimal number makes int.Parse
                    // throw, and the bound falls back to 0.
                    latencyMaxRange = (8192 - captDurationInt) * 1000 / m_sampleRate;
                    
                    
                }
                catch (Exception)
                {
                    latencyMaxRange = 0;
                }
                
            }
            
            return latencyMaxRange;
        }

        private void enableCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            CheckBox checkbox = (CheckBox)sender;

            if (checkbox.IsChecked == true)
            {
                this.captureSizeComboBox.IsEnabled = true;
                this.latencyTextBox.IsEnabled = true;
            }
            else
            {
                this.captureSizeComboBox.IsEnabled = false;
                this.latencyTextBox.IsEnabled = false;
            }
            this.m_viewModel.SetCalviewDataStatus(true);
        }

        private void captureSizeComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (sender != null)
            {
                ComboBox currentComboBox = sender as ComboBox;
                // A null SelectedValue keeps the current text.
                captureSizeComboBox.Text = currentComboBox.SelectedValue == null ? captureSizeComboBox.Text : currentComboBox.SelectedValue.ToString();
            }
            maxLatencyRangelabel.Content = GetLatencyMaxRangeString();

            // The latency is checked again because the new capture size changed its upper bound.
            CheckLatencyValue();
            this.m_viewModel.SetCalviewDataStatus(true);
        }

        private void latencyTextBox_TextChanged(object sender, System.EventArgs e)
        {
            this.m_viewModel.SetCalviewDataStatus(true);
            CheckLatencyValue();
        }

        /// <summary>
        /// A valid latency is an integer from 0 to latencyMaxRangeValue inclusive; with a bound of
        /// 85, "85" passes and "86" fails. Out-of-range or unparsable text marks the data invalid
        /// and unmodified, while empty text leaves both flags unchanged.
        /// </summary>
        private void CheckLatencyValue()
        {
            try
            {
                int latencyTextBoxInt = int.Parse(latencyTextBox.Text);

                if ((latencyTextBoxInt < 0) || (latencyTextBoxInt > latencyMaxRangeValue))
                {
                    this.m_viewModel.SetCalviewDataStatus(false);
                    this.m_viewModel.SetCalviewDataValidStatus(false);
                }
                else
                {
                    this.m_viewModel.SetCalviewDataValidStatus(true);
                    this.m_viewModel.SetCalviewDataStatus(true);
                }
            }
            catch
            {
                if (latencyTextBox.Text != "")
                {
                    this.m_viewModel.SetCalviewDataStatus(false);
                    this.m_viewModel.SetCalviewDataValidStatus(false);
                }
            }
            
        }

        /// <summary>
        /// Each value is stored as four bytes from BitConverter in the machine's byte order. The
        /// checkbox becomes 1 or 0, and the combo box and text box strings are converted with
        /// ConvertIDStrToUInt32.
        /// </summary>
        public void UpdateXmlInstanceFromUIValues(out Dictionary<UInt32, Byte[]> PID_DataMap)
        {
            PID_DataMap = new Dictionary<uint, byte[]>();

            int enableInt = 0;
            if (enableCheckBox.IsChecked == true)
            {
                enableInt = 1;
            }
            else
            {
                enableInt = 0;
            }
            PID_DataMap.Add(enablePID, BitConverter.GetBytes(enableInt));
            UInt32 captureSize = ConverterUtils.ConvertIDStrToUInt32(captureSizeComboBox.Text);
            PID_DataMap.Add(capturePID, BitConverter.GetBytes(captureSize));
            UInt32 latency = ConverterUtils.ConvertIDStrToUInt32(latencyTextBox.Text);
            PID_DataMap.Add(latencyPID, BitConverter.GetBytes(latency));
        }

        #endregion

        internal Boolean GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            // Always true, because the view model reports a status in every case.
            return this.m_viewModel.GetCalibrationViewStatus(out viewStatus);
        }
                
    }
}
