using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Text;

using GraphControl;
using System.IO;

using FIRInterOp;
using obviro.mm.avt.IIRCustomControls.MaskControls;
using IIRInterOp;

using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.FIR
{
    /// <summary>
    /// Fir Filter Spec View
    /// </summary>
    public partial class FirSpecView : UserControl
    {
        #region Constructors and Private Members
        /// <summary>
        /// modules types
        /// </summary>
        public enum ModuleType
        {
            /// <summary>
            /// TX path
            /// </summary>
            TX,
            /// <summary>
            /// RX path
            /// </summary>
            RX,
            /// <summary>
            /// unknown
            /// </summary>
            UNKNOWN
        };
        /// <summary>
        /// NTh orders
        /// </summary>
        public enum NTHORDER
        {
            /// <summary>
            /// Linear
            /// </summary>
            LINEAR = 0,
            /// <summary>
            /// 3 rd octaves
            /// </summary>
            THIRD = 3,
            /// <summary>
            /// 6 th octaves
            /// </summary>
            SIXTH = 6,
            /// <summary>
            /// 12 th octaves
            /// </summary>
            TWELVETH = 12,
            /// <summary>
            /// 24 th octaves
            /// </summary>
            TWENTYFOURTH = 24

        }
        /// <summary>
        /// Premask types
        /// </summary>
        enum PreMaskType
        {
            None,
            Send_UMTS_Handset_Headset_Narrowband,
            Receive_UMTS_Handset_Headset_Narrowband,
            Send_UMTS_Speaker_Narrowband,
            Receive_UMTS_Speaker_Narrowband,
            Send_UMTS_Handset_Headset_Wideband,
            Receive_UMTS_Handset_Headset_Wideband,
            Send_UMTS_Speaker_Wideband,
            Receive_UMTS_Speaker_Wideband,
            Send_CDMA,
            Receive_CDMA,
            Custom,
            Send_Custom,
            Receive_Custom,
        }
        /// <summary>
        /// Audio Analyzer Format 
        /// </summary>
        private enum Audio_Analyzer_Format
        {
            /// <summary>
            /// none
            /// </summary>
            NONE = -1,
            /// <summary>
            /// UPL 16 absolute 
            /// </summary>
            UPL16_ABSOLUTE = 0,
            /// <summary>
            /// UPL16 relative
            /// </summary>
            UPL16_RELATIVE = 1,
            /// <summary>
            /// UPL 16 trace
            /// </summary>
            UPL16_TRACE = 2

        };
        /// <summary>
        /// VOICE MODULE ENABLE
        /// </summary>
        private const string VOICE_MOD_ENABLE_PID = "0x00010E00";
        /// <summary>
        /// utilities instance containing different functions of general utilities
        /// </summary>
        private Utils _utilsInstance;
        /// <summary>
        /// logging instance
        /// </summary>
        private ILogger _logger;
        /// <summary>
        /// instance holding the winform specview
        /// </summary>
        private IWinformSpecViewHolder _specViewHolder;

        /// <summary>
        /// map of interface id to interface definition xml
        /// </summary>
        Dictionary<uint, XmlNode> _interfaceIdToDefMap;

        /// <summary>
        /// name of module
        /// </summary>
        string m_modName;

        /// <summary>
        /// Tool Tip provider for controls in the form.
        /// </summary>
        protected ToolTip m_toolTipProvider;
        /// <summary>
        /// device type
        /// </summary>
        ModuleType m_devType = ModuleType.UNKNOWN;
        /// <summary>
        /// isvoice fir
        /// </summary>
        bool m_isVoiceFIR = false;
        /// <summary>
        /// nth octave order
        /// </summary>
        NTHORDER m_intNthOctaveOrder = NTHORDER.LINEAR;
        /// <summary>
        /// low band edge of voc
        /// </summary>
        int lowbandVoc = 0;
        /// <summary>
        /// high band edge of voc
        /// </summary>
        int highbandVoc = 24000;
        /// <summary>
        /// State to know whether the narrowband is selected in voice path
        /// </summary>
        bool m_isNarrowBand = false;
        /// <summary>
        /// sampling rate
        /// </summary>
        int m_SamplingRate = 48000;
        /// <summary>
        /// no ot taps
        /// </summary>
        int m_noOfTaps = 12;
        /// <summary>
        /// The instance of FIRFilter object for calculating FIR coefficients
        /// </summary>
        FIRFilterClass m_firFilter;
        /// <summary>
        /// mask object
        /// </summary>
        Mask m_firMask = null;
        /// <summary>
        /// Tell whether we design the tx path filter
        /// </summary>
        bool m_blnDesignTxPath = false;
        /// <summary>
        /// State to know whether the response is loaded
        /// </summary>
        bool m_blnIsInitialRespLoaded = false;
        /// <summary>
        /// state to know whether the mask is loaded from the mask editor
        /// </summary>
        bool m_blnIsMaskLoadedFromEditor = false;

        //The graphCtl and firGraph are almost the same thing 
        // but firGraph contain the selected the data points by us. 
        // m_firGraph will be the data points by the filter response only.

        /// <summary>
        /// Instance of graph of given control
        /// </summary>
        Graph m_firGraph;
        /// <summary>
        /// Instance of graph containing upper Limit Mask
        /// </summary>
        Graph m_firUpperMask;
        /// <summary>
        /// Instance of graph containing lower limit mask
        /// </summary>
        Graph m_firLowerMask;
        /// <summary>
        /// Instance of graph containing Simulated Response
        /// </summary>
        Graph m_firSimRespGraph;
        /// <summary>
        /// Instance of graph containing initial response
        /// </summary>
        Graph m_firInitialRespGraph;
        /// <summary>
        /// list of fir coefficients calculated by fir filter instance associated 
        /// with this instance based on values received by fir equalizer.
        /// </summary>
        List<short> m_intDesignFIRCoeff;
        /// <summary>
        /// List of Relative frequencies of the nth octave response of the initial response
        /// </summary>
        List<double> m_lstRelFreqArr;
        /// <summary>
        /// List of relative gains of the nth octave response of the initial response
        /// </summary>
        List<double> m_lstRelGainArr;
        /// <summary>
        /// List of frequency values which is used for designing FIR filter response.
        /// </summary>
        List<uint> m_lstEQFreqArr;
        /// <summary>
        /// List of gain values which is used for designing FIR filter response.
        /// </summary>
        List<float> m_lstEQGrainArr;
        /// <summary>
        /// Initial response frequence List
        /// </summary>
        List<double> m_lstInitialRespFreqArr;
        /// <summary>
        /// Initial response gain list
        /// </summary>
        List<double> m_lstInitialRespGainArr;

        /// <summary>
        /// origianl frequency List
        /// </summary>
        List<double> m_lstOrgInitialRespFreqArr;
        /// <summary>
        /// Original gain list 
        /// </summary>
        List<double> m_lstOrgInitialRespGainArr;
        /// <summary>
        /// Frequency response list of simulated response
        /// </summary>
        List<double> m_lstFreqOfFilterResp;
        /// <summary>
        /// Gain list of simulates response
        /// </summary>
        List<double> m_lstGainOfFilterResp;

        /// <summary>
        /// miminum x axis range
        /// </summary>
        double m_minX = 20.0;
        /// <summary>
        /// state to know whether we are setting the data to the fir filter object.
        /// </summary>
        bool m_dataHasBeenSet = false;
        /// <summary>
        /// state of the voice module enable flag
        /// </summary>
        bool m_firEnabled;
        /// <summary>
        /// interface node holding the voice module enable flag
        /// </summary>
        XmlNode m_voiceModEnableInterfaceNode;
        /// <summary>
        /// current instance of the spec view data
        /// </summary>
        XmlDocument curInstance;
        /// <summary>
        /// state to know whether the data is modified
        /// </summary>
        bool dataIsModified;
        /// <summary>
        /// state to know whether the design view still has to be initialized
        /// </summary>
        bool isFirstTime = true;
        #endregion

        #region PublicMethods and Properties
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="interfaceIdToDefMap">interface id to definition map</param>
        /// <param name="utilsInstance">utilities instance</param>
        /// <param name="specViewHolder">spec view holder</param>
        /// <param name="moduleName">module name</param>
        public FirSpecView(Dictionary<uint, XmlNode> interfaceIdToDefMap, Utils utilsInstance, IWinformSpecViewHolder specViewHolder, string moduleName)
        {
            InitializeComponent();
            _interfaceIdToDefMap = interfaceIdToDefMap;
            _utilsInstance = utilsInstance;
            _logger = Logger.Instance;
            _specViewHolder = specViewHolder;
            m_modName = moduleName;
            //help setup
            m_toolTipProvider = new ToolTip();
            InitializeToolTipInformation();
            // Attach the event handler
            m_txtNoOfPaths.LostFocus += m_txtNoOfPaths_LostFocus;
        }

        /// <summary>
        /// Initialise the view based on the module type and the module name and sample rate
        /// </summary>
        /// <param name="sampleRate">Sample Rate which the given module is supporting</param>
        /// <param name="modName">module name </param>
        /// <param name="moduleType">Which is either TX or RX</param>
        /// <param name="isRTC"> bool value indicating whether we are in RTC or ACDB mode</param>
        private void InitialiseView(string sampleRate, string modName, ModuleType moduleType, bool isRTC)
        {
            m_devType = moduleType;
            if (m_devType == ModuleType.TX)
                m_blnDesignTxPath = true;
            else if (m_devType == ModuleType.RX)
                m_blnDesignTxPath = false;
            //Setting up the sample rate parameter 
            if (sampleRate != "")
            {
                //Clear up the items earlier loaded
                m_sampleRateComboBox.Items.Clear();

                //Bifurcation between voice and audio FIRs
                if (modName.Contains("VOICE"))
                {
                    m_isVoiceFIR = true;
                    if (isRTC)
                    {
                        // Voice FIR in RTC mode always starts narrowband at 8000 Hz, whatever rate
                        // was passed in.
                        sampleRate = "0x00001F40";
                        lowbandVoc = 300;
                        highbandVoc = 3400;
                        m_isNarrowBand = true;
                        //Initially we will over ride it with 8000 Hz.
                        m_SamplingRate = 8000;
                        //can take 8, 16, 32 and 48 khz sample rates
                        m_sampleRateComboBox.Items.Add("8000");
                        m_sampleRateComboBox.Items.Add("16000");
                        m_sampleRateComboBox.Items.Add("32000");
                        m_sampleRateComboBox.Items.Add("48000");
                        m_sampleRateComboBox.Text = m_SamplingRate.ToString();
                        m_sampleRateComboBox.SelectedIndexChanged += new EventHandler(m_sampleRateComboBox_SelectedIndexChanged);
                    }
                    else if (sampleRate.Contains("|"))
                    {
                        //Since for narrow band, it will take 8 khz and for wide band 16 hz, 
                        //but default will be narrow band.  So we will over ride it with 8000 Hz.
                        sampleRate = "0x00001F40";
                        lowbandVoc = 300;
                        highbandVoc = 3400;
                        m_isNarrowBand = true;
                        //Initially we will over ride it with 8000 Hz.
                        m_SamplingRate = 8000;
                        //can take 8, 16 and 48 khz sample rates
                        m_sampleRateComboBox.Items.Add("8000");
                        m_sampleRateComboBox.Items.Add("16000");
                        m_sampleRateComboBox.Items.Add("48000");
                        m_sampleRateComboBox.Text = m_SamplingRate.ToString();
                        m_sampleRateComboBox.SelectedIndexChanged += new EventHandler(m_sampleRateComboBox_SelectedIndexChanged);
                    }
                    else
                    {
                        //initialise low band and high band edges of voc
                        if (sampleRate == "0x00001F40")
                        {
                            lowbandVoc = 300;
                            highbandVoc = 3400;
                            m_isNarrowBand = true;
                        }
                        else
                        {
                            lowbandVoc = 100;
                            highbandVoc = 7000;
                            m_isNarrowBand = false;
                        }

                        m_SamplingRate = int.Parse(sampleRate.Substring(2), System.Globalization.NumberStyles.HexNumber);
                        m_sampleRateComboBox.Items.Add(m_SamplingRate.ToString());
                        m_sampleRateComboBox.Text = m_SamplingRate.ToString();
                    }

                    m_graphCtl.XMin = 100;
                    m_equalizerCtl.XMin = 100;
                    m_minX = 100;
                }
                else
                {
                    m_isVoiceFIR = false;

                    //initialise the low band and high band edges of voc
                    lowbandVoc = 100;
                    int intSampling = 48000;
                    try
                    {
                        intSampling = Int32.Parse(sampleRate.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    }
                    catch (Exception exc) { }
                    // The upper edge is 95% of Nyquist, e.g. 48000 Hz gives 22800 Hz; an
                    // unparsable rate falls back to 48000.
                    highbandVoc = (int)((intSampling / 2.0) * 0.95);
                    m_graphCtl.XMin = 20;
                    m_equalizerCtl.XMin = 20;
                    m_minX = 20;

                    //if not a voice module analyse sample rate
                    if (!sampleRate.Contains("|"))
                    {
                        m_SamplingRate = int.Parse(sampleRate.Substring(2), System.Globalization.NumberStyles.HexNumber);
                        m_sampleRateComboBox.Items.Add(m_SamplingRate.ToString());
                        m_sampleRateComboBox.Text = m_SamplingRate.ToString();
                    }
                    else//else show drop down with available sample rates
                    {
                        //Adding all sample rates in a seperator if file contains any delimiter (for FIR, the sample rate string may contains sample rates separated with '|' charactor)
                        string[] tokens = sampleRate.Split(new Char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                        int count = 0;
                        foreach (string token in tokens)
                        {
                            string itemString = int.Parse(token.Substring(2), System.Globalization.NumberStyles.HexNumber).ToString();
                            m_sampleRateComboBox.Items.Add(itemString);
                            count++;
                        }
                        //By default sampling rate is 48Khz for audio FIR. 
                        //Here for audio FIR we should add default sampling as 48first and 16khz second.
                        //if user select 8khz(it is avialable for voice FIR in some conformation) sampling changed 
                        //to sampling not availble

                        if ((m_sampleRateComboBox.FindString("48000",0)) >= 0)
                            m_sampleRateComboBox.SelectedIndex = m_sampleRateComboBox.FindString("48000",0);
                        else if ((m_sampleRateComboBox.FindString("16000",0)) >= 0)
                            m_sampleRateComboBox.SelectedIndex = m_sampleRateComboBox.FindString("16000",0);
                        else if ((m_sampleRateComboBox.FindString("8000",0)) >= 0)
                            m_sampleRateComboBox.SelectedIndex = m_sampleRateComboBox.FindString("8000",0);
                        else if ((m_sampleRateComboBox.FindString("96000",0)) >= 0)
                            m_sampleRateComboBox.SelectedIndex = m_sampleRateComboBox.FindString("96000",0);
                        else // else invoke the highest sample rate
                            m_sampleRateComboBox.SelectedIndex = m_sampleRateComboBox.Items.Count - 1;

                        m_SamplingRate = int.Parse(m_sampleRateComboBox.SelectedItem.ToString());
                        m_sampleRateComboBox.SelectedIndexChanged+=new EventHandler(m_sampleRateComboBox_SelectedIndexChanged);
                    }
                }
                m_graphCtl.XMax = m_SamplingRate / 2.0;
            }
        }
        /// <summary>
        /// Initialise the view based on the module type and the module name and sample rate
        /// </summary>
        /// <param name="calMode">calibration mode</param>
        /// <param name="indices">map of indices and their ids</param>
        public void Initialize(CALIBRATION_MODE calMode, Dictionary<CALTABLE_INDEX, uint> indices)
        {
            string samplingRateInCSTable = "";
            string modName = "";
            ModuleType devType = ModuleType.UNKNOWN;
            //Checking whether the tool is running in RTC or ACDB mode
            bool isRTC = calMode == CALIBRATION_MODE.CM_RTCRTM;
            if (!isRTC)
            {
                if (ConverterUtils.ConvertIDInt32ToStr((int)indices[CALTABLE_INDEX.MODULE]) == "0x00010EE9")
                {
                    devType = ModuleType.TX;
                    modName = "TX_VOICE_FIR";
                }
                else if (ConverterUtils.ConvertIDInt32ToStr((int)indices[CALTABLE_INDEX.MODULE]) == "0x00010EEA")
                {
                    devType = ModuleType.RX;
                    modName = "RX_VOICE_FIR";
                }
                if (devType != ModuleType.UNKNOWN)
                {
                    //Setting up the sample rate parameter
                    uint nbwb = 0;

                    if (devType == ModuleType.RX)
                        indices.TryGetValue(CALTABLE_INDEX.SAMPLERATE, out nbwb);
                    else
                        indices.TryGetValue(CALTABLE_INDEX.SAMPLERATE, out nbwb);

                    // A nonzero sample-rate index is taken as the rate ID; zero falls back to the
                    // voice sample-rate lookup.
                    if (nbwb != 0)  //when we get a value then it will be either WB or NB
                        //call function to convert to string
                        samplingRateInCSTable = ConverterUtils.ConvertIDUInt32ToStr(nbwb);
                    else
                    {
                        //get the sample rate value.
                        uint sampling_rate = 0;
                        indices.TryGetValue(CALTABLE_INDEX.VOICE_BANDWIDTH, out sampling_rate);
                        //convert it into a string PID value and update the sampling rate accordingly.
                        samplingRateInCSTable = UtilityFunctions.getVoiceSampleRate(ConverterUtils.ConvertIDUInt32ToStr(sampling_rate));
                    }
                }
                else
                {
                    uint nsampRateId = 0;
                    //For AWD case the device ID will be not assigned. So in that case we are taking all the sampling Rates present in RTC mode

                    if (!indices.TryGetValue(CALTABLE_INDEX.SAMPLERATE, out nsampRateId))
                    {
                        samplingRateInCSTable = CollectAllSamplingRatesInRTC();
                    }
                    else
                    {
                        //call function to convert to string

                        samplingRateInCSTable = ConverterUtils.ConvertIDUInt32ToStr(nsampRateId);
                    }
                }
            }
            else
            {
                samplingRateInCSTable = CollectAllSamplingRatesInRTC();

            }
            InitialiseView(samplingRateInCSTable, modName, devType, isRTC);
        }

        private string CollectAllSamplingRatesInRTC()
        {
            StringBuilder sbSrAll = new StringBuilder();
            //since we dont know which sample_rate will work on DSP so collecting all sample rates like 8k,11k,12k,16k,22k,24k,32k,44k,48k,96k and 192k.
            sbSrAll.Append("0x00001F40" + "|");
            sbSrAll.Append("0x00002B11" + "|");
            sbSrAll.Append("0x00002EE0" + "|");
            sbSrAll.Append("0x00003E80" + "|");
            sbSrAll.Append("0x00005622" + "|");
            sbSrAll.Append("0x00005DC0" + "|");
            sbSrAll.Append("0x00007D00" + "|");
            sbSrAll.Append("0x0000AC44" + "|");
            sbSrAll.Append("0x0000BB80" + "|");
            sbSrAll.Append("0x00017700" + "|");
            sbSrAll.Append("0x0002EE00");

            return sbSrAll.ToString();
        }
        /// <summary>
        /// Update the Interface Definitions and the Payload to spec view
        /// </summary>
        /// <param name="interfaceIdToPayloadMap">map of interfaceID and the payload</param>
        /// <returns>state to know whether updating is successful or not</returns>
        public bool UpdateInterfaceDefAndPayloadToSpecView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            bool retVal = true;

            try
            {
                Dictionary<XmlNode, byte[]> interfaceDefinitionsAndData;

                MergeDefPayload(_interfaceIdToDefMap, interfaceIdToPayloadMap, out interfaceDefinitionsAndData);
                CreateSpecViewInstance(interfaceDefinitionsAndData);
                UpdateSpecViewFromInterfaceData();
            }
            catch (Exception ex)
            {
                _logger.LogEx(LogMsgTypes.Error, GetType().Name, "Encountered Exception = " + ex.Message, ex.StackTrace);
                retVal = false;
            }

            return retVal;
        }
        /// <summary>
        /// parses the payload based on the PID value.
        /// </summary>
        /// <returns>map of PID id and the payload of PID id.</returns>
        public Dictionary<uint, byte[]> ParseAndGetPayload()
        {
            Dictionary<uint, byte[]> retDict = new Dictionary<uint, byte[]>();
            // Each INTERFACE child of DATA_VIEW becomes one entry keyed by its hex I_id; a
            // duplicate id throws from Dictionary.Add.
            foreach (XmlNode node in curInstance.ChildNodes[0].ChildNodes)
            {
                retDict.Add(Convert.ToUInt32(node.Attributes["I_id"].Value, 16), XmlParser.CollectBinPayloadForOnePID(_utilsInstance, node, true));
            }

            return retDict;
        }
        /// <summary>
        /// merges the defintion with the payload
        /// </summary>
        /// <param name="interfaceIdToDefMap">pid to definition map</param>
        /// <param name="interfaceIdToPayloadMap">pid to payload map</param>
        /// <param name="interfaceDefToPayloadMap">definition to payload map</param>
        public void MergeDefPayload(Dictionary<uint, XmlNode> interfaceIdToDefMap, Dictionary<uint, byte[]> interfaceIdToPayloadMap, out Dictionary<XmlNode, byte[]> interfaceDefToPayloadMap)
        {
            interfaceDefToPayloadMap = new Dictionary<XmlNode, byte[]>();
            foreach (UInt32 pid in interfaceIdToPayloadMap.Keys)
            {
                // Every payload id must have a definition; an id missing from interfaceIdToDefMap
                // throws KeyNotFoundException, which UpdateInterfaceDefAndPayloadToSpecView logs
                // and reports as false.
                interfaceDefToPayloadMap.Add(interfaceIdToDefMap[pid], interfaceIdToPayloadMap[pid]);
            }
        }
        /// <summary>
        /// Creates the spec view instance.
        /// </summary>
        /// <param name="interfaceDefinitionsAndData">The interface definitions and data.</param>
        public void CreateSpecViewInstance(Dictionary<XmlNode, byte[]> interfaceDefinitionsAndData)
        {
            XmlDocument xDoc = new XmlDocument();
            XmlNode newRootNode = xDoc.CreateElement("DATA_VIEW");

            foreach (KeyValuePair<XmlNode, byte[]> interfaceDefinitionAndData in interfaceDefinitionsAndData)
            {
                // The definition is cloned so filling in payload values does not alter the shared
                // definition node held in the map.
                var cloneInterfaceNode = interfaceDefinitionAndData.Key.Clone();

                XmlParser.GetXmlInOrgFormat(_utilsInstance, (XmlElement)cloneInterfaceNode, interfaceDefinitionAndData.Value);

                newRootNode.AppendChild(xDoc.ImportNode(cloneInterfaceNode, true));
            }

            ((XmlElement)newRootNode).SetAttribute("name", "Data");

            // The tree is built in a scratch document and then imported into a fresh one, so
            // curInstance is replaced, never merged, on every update.
            curInstance = new XmlDocument();
            XmlNode newImportedNode = curInstance.ImportNode(newRootNode, true);
            curInstance.AppendChild(newImportedNode);
        }

        /// <summary>
        /// Updates the spec view from the interface data.
        /// </summary>
        public void UpdateSpecViewFromInterfaceData()
        {
            // The graphs, lists and filter object are created only once; every later update reuses
            // them and only refreshes data.
            if (isFirstTime)
            {
                InitializeFIRDesignView();
                isFirstTime = false;
            }
            m_voiceModEnableInterfaceNode = curInstance.SelectSingleNode("./DATA_VIEW/INTERFACE[@I_id='" + VOICE_MOD_ENABLE_PID + "']");
            if (m_voiceModEnableInterfaceNode != null)
            {
                //the boolean attribute holds the disabled and the enabled value separated by '|'
                string booleanValues = m_voiceModEnableInterfaceNode.FirstChild.Attributes["boolean"].Value;
                // The text after the first '|' is the enabled value; any other stored value reads
                // as disabled.
                string enabledValue = booleanValues.Substring(booleanValues.IndexOf("|") + 1);
                bool isEnabled = m_voiceModEnableInterfaceNode.FirstChild.Attributes["value"].Value.Equals(enabledValue);
                m_firEnabled = isEnabled;
                // The handler is detached while the box is set from data, so loading does not
                // raise IsDataModified as a user edit would.
                enableCheckBox.CheckedChanged -= new EventHandler(enableCheckBox_CheckedChanged);
                enableCheckBox.Checked = isEnabled;
                enableCheckBox.CheckedChanged += new EventHandler(enableCheckBox_CheckedChanged);
                toolStrip1.Enabled = isEnabled;
                m_FirDesignEqSplitContainer.Enabled = isEnabled;
            }

            string xPath = "./DATA_VIEW/INTERFACE[@I_id='0x00010E0A']";
            XmlNode firParamNode = curInstance.SelectSingleNode(xPath);
            if (firParamNode == null)
                return;

            xPath = "./CONFIG_ELEMENT[@name='NumFilterTaps']";
            XmlNode numTapsNode = firParamNode.SelectSingleNode(xPath);
            if (numTapsNode == null)
                return;

            string numTaps = numTapsNode.Attributes.GetNamedItem("value").Value;
            if (numTaps.StartsWith("0x", StringComparison.CurrentCultureIgnoreCase))
                numTaps = numTaps.Substring(2);
            else
                numTaps = UInt16.Parse(numTaps).ToString("x");

            xPath = "./CONFIG_ELEMENT_SEQUENCE[@name='FilterCoeffs']";
            XmlNode coeffsNode = firParamNode.SelectSingleNode(xPath);
            if (coeffsNode == null)
                return;

            //the first child of the sequence holds the number of taps
            if (UInt16.Parse(numTaps, System.Globalization.NumberStyles.HexNumber) != coeffsNode.ChildNodes.Count - 1)
            {
                MessageBox.Show("There is an inconsistency between the no of taps values and the data present in the ACDB");
                return;
            }

            m_intDesignFIRCoeff.Clear();
            m_noOfTaps = UInt16.Parse(numTaps, System.Globalization.NumberStyles.HexNumber);
            m_txtNoOfPaths.Text = m_noOfTaps.ToString();
            for (int intIdx = 0; intIdx < coeffsNode.ChildNodes.Count; intIdx++)
            {
                // Index 0 is the tap-count entry, not a coefficient, so it is skipped and the
                // coefficients land in m_intDesignFIRCoeff from position 0.
                if (intIdx == 0)
                    continue;
                string coeffValue = coeffsNode.ChildNodes[intIdx].Attributes.GetNamedItem("value").Value;
                if (coeffValue.StartsWith("0x", StringComparison.CurrentCultureIgnoreCase))
                    coeffValue = coeffValue.Substring(2);
                else
                    coeffValue = UInt16.Parse(coeffValue).ToString("x");
                // Int16 hex parsing reads the 16 bits as two's complement, so "0xffff" becomes -1
                // and negative coefficients round-trip.
                m_intDesignFIRCoeff.Add(Int16.Parse(coeffValue, System.Globalization.NumberStyles.HexNumber));
            }

            UpdateFilterRespGraph();
            if (!m_dataHasBeenSet)
                InitializeEQPoints();
        }

        /// <summary>
        /// Updates the interface data from the spec view.
        /// </summary>
        public void UpdateInterfaceDataFromSpecView()
        {
            string xPath = "./DATA_VIEW/INTERFACE[@I_id='0x00010E0A']";
            XmlNode firParamNode = curInstance.SelectSingleNode(xPath);
            if (firParamNode == null)
                return;

            xPath = "./CONFIG_ELEMENT[@name='NumFilterTaps']";
            XmlNode numTapsNode = firParamNode.SelectSingleNode(xPath);
            if (numTapsNode == null)
                return;

            string numTaps = numTapsNode.Attributes.GetNamedItem("value").Value;
            if (numTaps.StartsWith("0x", StringComparison.CurrentCultureIgnoreCase))
                numTaps = numTaps.Substring(2);
            else
                numTaps = UInt16.Parse(numTaps).ToString("x");
            int oldNoOfTaps = UInt16.Parse(numTaps, System.Globalization.NumberStyles.HexNumber);

            xPath = "./CONFIG_ELEMENT_SEQUENCE[@name='FilterCoeffs']";
            XmlNode coeffsNode = firParamNode.SelectSingleNode(xPath);
            if (coeffsNode == null)
                return;

            // Both the NumFilterTaps element and the first child of the sequence carry the tap
            // count, and they must move together or the next load reports an inconsistency.
            if (oldNoOfTaps != m_noOfTaps)
            {
                numTapsNode.Attributes["value"].Value = "0x" + m_noOfTaps.ToString("x");
                coeffsNode.ChildNodes[0].Attributes["value"].Value = "0x" + m_noOfTaps.ToString("x");
            }

            //adjust the number of coefficient nodes to the number of taps
            if (oldNoOfTaps > m_noOfTaps)
            {
                // Extra coefficient nodes are dropped from the end; the tap-count child at index 0
                // is never among them while the old count matched the sequence.
                for (int intIdx = 0; intIdx < oldNoOfTaps - m_noOfTaps; intIdx++)
                {
                    XmlNode lastNode = coeffsNode.ChildNodes[coeffsNode.ChildNodes.Count - 1];
                    coeffsNode.RemoveChild(lastNode);
                }
            }
            else if (oldNoOfTaps < m_noOfTaps)
            {
                // New nodes are clones of the last coefficient so they keep its attributes; their
                // values and indices are overwritten by the loop below.
                XmlNode lastNode = coeffsNode.ChildNodes[coeffsNode.ChildNodes.Count - 1];
                for (int intIdx = 0; intIdx < m_noOfTaps - oldNoOfTaps; intIdx++)
                {
                    coeffsNode.AppendChild(lastNode.Clone());
                }
            }

            // Child i + 1 holds coefficient i, the offset again skipping the tap-count child; the
            // index attribute is rewritten so it stays 0-based and contiguous.
            for (int intIdx = 0; intIdx < m_intDesignFIRCoeff.Count; intIdx++)
            {
                coeffsNode.ChildNodes[intIdx + 1].Attributes["value"].Value = "0x" + m_intDesignFIRCoeff[intIdx].ToString("x");
                coeffsNode.ChildNodes[intIdx + 1].Attributes["index"].Value = intIdx.ToString();
            }

            if (m_voiceModEnableInterfaceNode != null)
            {
                XmlNode enableNode = m_voiceModEnableInterfaceNode.FirstChild;
                string booleanValues = enableNode.Attributes["boolean"].Value;
                // The boolean attribute holds "disabled|enabled"; the text before the bar is
                // written for disabled and the text after it for enabled.
                if (!m_firEnabled)
                    ((XmlElement)enableNode).SetAttribute("value", booleanValues.Substring(0, booleanValues.IndexOf("|")));
                else
                    ((XmlElement)enableNode).SetAttribute("value", booleanValues.Substring(booleanValues.IndexOf("|") + 1));
            }
            // Marks that the XML now holds the design, so the next reload from interface data
            // keeps the current EQ points instead of deriving new ones.
            m_dataHasBeenSet = true;
        }

        #endregion


        #region Private Methods and Properties
        /// <summary>
        /// Gets or sets the octave order.
        /// </summary>
        /// <value>
        /// The octave order.
        /// </value>
        private NTHORDER OCTAVEORDER
        {
            get
            {
                return m_intNthOctaveOrder;
            }

            set
            {
                m_intNthOctaveOrder = value;
            }
        }


        /// <summary>
        /// Occurs when [notify values changed].
        /// </summary>
        public event ValuesChanged NotifyValuesChanged;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is data modified.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is data modified; otherwise, <c>false</c>.
        /// </value>
        public bool IsDataModified
        {
            get
            {
                return dataIsModified;
            }
            set
            {
                dataIsModified = value;
                NotifyValuesChanged();
            }
        }

        /// <summary>
        /// Converts to double value to Q15 Format.
        /// </summary>
        /// <param name="dblVal">The #val.</param>
        /// <returns></returns>
        public short ConvertDoubleToQUFormat(double dblVal)
        {
            //16 bit signed 2's complement form with a(int bits) =(1 bit)+b(fractional bits) format
            short intConvertedVal = 0;
            // Q14: one integer bit plus sign, 14 fractional bits, so 1.0 becomes 16384 and 0.5
            // becomes 8192; values at or above 2.0 overflow the short cast.
            short QFormat = 14;
            QFormat %= 16;
            intConvertedVal = (short)(dblVal * (1 << QFormat));

            return intConvertedVal;

        }
        /// <summary>
        /// Converts the Q Format to Double.
        /// </summary>
        /// <param name="QFormat">The #Q format.</param>
        /// <returns></returns>
        public double ConvertQFormatToDouble(short QFormat)
        {
            double dblVal = 0.0;
            //16 bit signed 2's complement form with a(int bits) =(1 bit)+b(fractional bits) format
            short fracBits = 14;
            fracBits %= 16;
            // Inverse of the Q14 conversion: 16384 maps back to 1.0 and -8192 to -0.5.
            dblVal = QFormat / ((double)(1 << fracBits));

            return dblVal;

        }
        /// <summary>
        /// Method for intializing the equalizer control. 
        /// </summary>
        private void InitializeFIRDesignView()
        {
            m_graphCtl.ClearGraphs();
            //Initialize the needed graphs
            m_firGraph = new Graph("Filter Response");
            m_firGraph.GraphColor = Color.LightSteelBlue;

            m_firUpperMask = new Graph("Upper Limit");
            m_firUpperMask.GraphColor = Color.Red;

            m_firLowerMask = new Graph("Lower Limit");
            m_firLowerMask.GraphColor = Color.Red;

            m_firSimRespGraph = new Graph("Simulated Response");
            m_firSimRespGraph.GraphColor = Color.Green;

            m_firInitialRespGraph = new Graph("Initial Response");
            m_firInitialRespGraph.GraphColor = Color.Gray;

            m_graphCtl.AddGraph(m_firUpperMask);
            m_graphCtl.AddGraph(m_firLowerMask);

            m_graphCtl.AddGraph(m_firInitialRespGraph);
            m_graphCtl.AddGraph(m_firGraph);
            m_graphCtl.AddGraph(m_firSimRespGraph);
            if (m_isVoiceFIR)
            {
                m_toolStripLoadMask.Visible = true;
                toolStripLabel3.Visible = true;
                m_preMaskComboBox.Visible = true;
                m_preMaskComboBox.Items.Clear();
                if (m_isNarrowBand)
                {
                    m_preMaskComboBox.Items.Add(PreMaskType.None);
                    if (m_devType == ModuleType.TX)
                    {
                        m_preMaskComboBox.Items.Add(PreMaskType.Send_CDMA);
                        m_preMaskComboBox.Items.Add(PreMaskType.Send_UMTS_Handset_Headset_Narrowband);
                        m_preMaskComboBox.Items.Add(PreMaskType.Send_UMTS_Speaker_Narrowband);
                        m_preMaskComboBox.Items.Add(PreMaskType.Custom);
                    }
                    else if (m_devType == ModuleType.RX)
                    {
                        m_preMaskComboBox.Items.Add(PreMaskType.Receive_CDMA);
                        m_preMaskComboBox.Items.Add(PreMaskType.Receive_UMTS_Handset_Headset_Narrowband);
                        m_preMaskComboBox.Items.Add(PreMaskType.Receive_UMTS_Speaker_Narrowband);
                        m_preMaskComboBox.Items.Add(PreMaskType.Custom);

                    }
                    else
                    {
                        m_preMaskComboBox.Items.Add(PreMaskType.Send_CDMA);
                        m_preMaskComboBox.Items.Add(PreMaskType.Receive_CDMA);
                        m_preMaskComboBox.Items.Add(PreMaskType.Send_UMTS_Handset_Headset_Narrowband);
                        m_preMaskComboBox.Items.Add(PreMaskType.Receive_UMTS_Handset_Headset_Narrowband);
                        m_preMaskComboBox.Items.Add(PreMaskType.Send_UMTS_Speaker_Narrowband);
                        m_preMaskComboBox.Items.Add(PreMaskType.Receive_UMTS_Speaker_Narrowband);
                        m_preMaskComboBox.Items.Add(PreMaskType.Send_Custom);
                        m_preMaskComboBox.Items.Add(PreMaskType.Receive_Custom);
                    }
                }
                else
                {
                    m_preMaskComboBox.Items.Add(PreMaskType.None);
                    if (m_devType == ModuleType.TX)
                    {
                        m_preMaskComboBox.Items.Add(PreMaskType.Send_UMTS_Handset_Headset_Wideband);
                        m_preMaskComboBox.Items.Add(PreMaskType.Send_UMTS_Speaker_Wideband);
                        m_preMaskComboBox.Items.Add(PreMaskType.Custom);
                    }
                    else if (m_devType == ModuleType.RX)
                    {
                        m_preMaskComboBox.Items.Add(PreMaskType.Receive_UMTS_Handset_Headset_Wideband);
                        m_preMaskComboBox.Items.Add(PreMaskType.Receive_UMTS_Speaker_Wideband);
                        m_preMaskComboBox.Items.Add(PreMaskType.Custom);

                    }
                    else
                    {
                        m_preMaskComboBox.Items.Add(PreMaskType.Send_UMTS_Handset_Headset_Wideband); 
                        m_preMaskComboBox.Items.Add(PreMaskType.Receive_UMTS_Handset_Headset_Wideband);
                        m_preMaskComboBox.Items.Add(PreMaskType.Send_UMTS_Speaker_Wideband);
                        m_preMaskComboBox.Items.Add(PreMaskType.Receive_UMTS_Speaker_Wideband);
                        m_preMaskComboBox.Items.Add(PreMaskType.Send_Custom);
                        m_preMaskComboBox.Items.Add(PreMaskType.Receive_Custom);
                    }
                }
                m_preMaskComboBox.SelectedIndex = 0;
                m_preMaskComboBox.SelectedIndexChanged += new EventHandler(m_preMaskComboBox_SelectedIndexChanged);

            }
            else
            {
                m_toolStripLoadMask.Visible = false;
                toolStripLabel3.Visible = false;
                m_preMaskComboBox.Visible = false;
            }
            m_intDesignFIRCoeff = new List<short>();
            m_lstRelFreqArr = new List<double>();
            m_lstRelGainArr = new List<double>();
            m_lstEQFreqArr = new List<uint>();
            m_lstEQGrainArr = new List<float>();

            m_lstInitialRespFreqArr = new List<double>();
            m_lstInitialRespGainArr = new List<double>();

            m_lstOrgInitialRespFreqArr = new List<double>();
            m_lstOrgInitialRespGainArr = new List<double>();

            m_lstFreqOfFilterResp = new List<double>();
            m_lstGainOfFilterResp = new List<double>();
            m_firFilter = new FIRFilterClass();


            m_equalizerCtl.SamplingRate = m_SamplingRate;
            m_txtNoOfPaths.Text = m_noOfTaps.ToString();
            m_equalizerCtl.FreqGainValuesChanged += new FreqGainValuesChangedEvent(m_equalizerCtl_FreqGainValuesChanged);
            m_graphCtl.LogViewChanged += new NotifyEvent(m_graphCtl_LogViewChanged);
            m_graphCtl.GridViewChanged += new NotifyEvent(m_graphCtl_GridViewChanged);
            m_graphCtl.GraphBackColorChanged += new NotifyEvent(m_graphCtl_GraphBackColorChanged);
            m_graphCtl.YAxisRangeChanged += new NotifyEvent(m_graphCtl_YAxisRangeChanged);
            m_graphCtl.YAxisTicksChanged += new NotifyEvent(m_graphCtl_YAxisTicksChanged);

            InitializeEQPoints();
        }
        void m_graphCtl_YAxisTicksChanged()
        {
            this.m_equalizerCtl.NoOfYTicks = this.m_graphCtl.NoOfYTicks;
        }

        void m_graphCtl_YAxisRangeChanged()
        {
            this.m_equalizerCtl.SetYAxisRange(this.m_graphCtl.YMin, this.m_graphCtl.YMax);
        }
        void m_graphCtl_GraphBackColorChanged()
        {
            this.m_equalizerCtl.GraphBackColor = this.m_graphCtl.GraphBackColor;
        }

        void m_graphCtl_GridViewChanged()
        {
            this.m_equalizerCtl.GridView = this.m_graphCtl.GridView;
        }

        void m_graphCtl_LogViewChanged()
        {
            this.m_equalizerCtl.LogView = this.m_graphCtl.LogView;
        }
     
        void m_preMaskComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {

            PreMaskType type = (PreMaskType)m_preMaskComboBox.SelectedItem;
            string strData = "";
            switch (type)
            {
                case PreMaskType.None:
                    strData = "";
                    break;
                case PreMaskType.Send_UMTS_Handset_Headset_Narrowband:
                    strData = ConverterUtils.ConvertBytesToASCIIString(Resources.UMTS_Handset_Headset_Narrowband);
                    m_blnDesignTxPath = true;
                    break;
                case PreMaskType.Receive_UMTS_Handset_Headset_Narrowband:
                    strData = ConverterUtils.ConvertBytesToASCIIString(Resources.UMTS_Handset_Headset_Narrowband);
                    m_blnDesignTxPath = false;
                    break;

                case PreMaskType.Send_UMTS_Speaker_Narrowband:
                    strData = ConverterUtils.ConvertBytesToASCIIString(Resources.UMTS_Speaker_Narrowband);
                    m_blnDesignTxPath = true;
                    break;
                case PreMaskType.Receive_UMTS_Speaker_Narrowband:
                    strData = ConverterUtils.ConvertBytesToASCIIString(Resources.UMTS_Speaker_Narrowband);
                    m_blnDesignTxPath = false;
                    break;
                case PreMaskType.Send_UMTS_Handset_Headset_Wideband:
                    strData = ConverterUtils.ConvertBytesToASCIIString(Resources.UMTS_Handset_Headset_Wideband);
                    m_blnDesignTxPath = true;
                    break;
                case PreMaskType.Receive_UMTS_Handset_Headset_Wideband:
                    strData = ConverterUtils.ConvertBytesToASCIIString(Resources.UMTS_Handset_Headset_Wideband);
                    m_blnDesignTxPath = false;
                    break;

                case PreMaskType.Send_UMTS_Speaker_Wideband:
                    strData = ConverterUtils.ConvertBytesToASCIIString(Resources.UMTS_Speaker_Wideband);
                    m_blnDesignTxPath = true;
                    break;
                case PreMaskType.Receive_UMTS_Speaker_Wideband:
                    strData = ConverterUtils.ConvertBytesToASCIIString(Resources.UMTS_Speaker_Wideband);
                    m_blnDesignTxPath = false;
                    break;
                case PreMaskType.Send_CDMA:
                    strData = ConverterUtils.ConvertBytesToASCIIString(Resources.CDMA);
                    m_blnDesignTxPath = true;
                    break;
                case PreMaskType.Receive_CDMA:
                    strData = ConverterUtils.ConvertBytesToASCIIString(Resources.CDMA);
                    m_blnDesignTxPath = false;
                    break;
                case PreMaskType.Custom:
                    m_toolStripLoadMask_Click(this, new EventArgs());
                    return;
                case PreMaskType.Send_Custom:
                    if (!m_blnIsMaskLoadedFromEditor)
                    {
                        m_blnDesignTxPath = true;
                        m_toolStripLoadMask_Click(this, new EventArgs());
                    }
                    else
                    {
                        m_blnDesignTxPath = true;
                        LoadMask();
                    }
                    m_blnIsMaskLoadedFromEditor = true;
                    return;
                case PreMaskType.Receive_Custom:
                    if (!m_blnIsMaskLoadedFromEditor)
                    {
                        m_blnDesignTxPath = false;
                        m_toolStripLoadMask_Click(this, new EventArgs());
                    }
                    else
                    {
                        m_blnDesignTxPath = false;
                        LoadMask();
                    }
                    m_blnIsMaskLoadedFromEditor = true;
                    return;
                default:
                    break;
            }
            if (strData == "")
            {
                m_firMask = null;
                m_firLowerMask.ClearPoints();
                m_firUpperMask.ClearPoints();
                m_graphCtl.Refresh();
                m_blnIsMaskLoadedFromEditor = false;
            }
            else
            {
                //Updating to get the maximum frequency of the mask editor
                if (m_firMask == null)
                    m_firMask = new IIRCustomControls.MaskControls.Mask(m_SamplingRate / 2);
                m_blnIsMaskLoadedFromEditor = true;
                m_firMask.Parse(strData);
                LoadMask();
            }

        }
        /// <summary>
        /// Handles the FreqGainValuesChanged event of the m_equalizerCtl control.
        /// </summary>
        /// <param name="freqArray">The freq array.</param>
        /// <param name="ampArray">The amp array.</param>
        void m_equalizerCtl_FreqGainValuesChanged(uint[] freqArray, float[] ampArray)
        {
            double dblPerBandKneeFrequency = 0.0;
            Int16 intPerBandKneeFrequency = 0;
            int intSamplingRate = m_SamplingRate;
            Int16 intNumFilterTaps = (short)m_noOfTaps;
            double[] dblFIRFilt = new double[intNumFilterTaps];
            //Remove the freq > 24000 Hz (Since for 48 Khz sampling rate only we will get the highest freqency of 24000 Hz.
            List<uint> lstfreqArray = new List<uint>();
            List<float> lstampArray = new List<float>();
            for (int intIdx = 0; intIdx < freqArray.Length; intIdx++)
            {
                // Points are kept up to and including the first one at Nyquist; everything after
                // it is dropped. At 48000 Hz that cutoff is 24000.
                if (freqArray[intIdx] == (ushort)(m_SamplingRate / 2))
                {
                    lstfreqArray.Add(freqArray[intIdx]);
                    lstampArray.Add(ampArray[intIdx]);
                    break;
                }

                lstfreqArray.Add(freqArray[intIdx]);
                lstampArray.Add(ampArray[intIdx]);

            }
            freqArray = lstfreqArray.ToArray();
            ampArray = lstampArray.ToArray();
            //Consider the frequency and the associate gain point.
            double[] freqArr = new double[(freqArray.GetLength(0) + 1)];
            freqArr[0] = 0;
            Array.Copy(freqArray, 0, freqArr, 1, freqArray.GetLength(0));

            double[] ampArr = new double[(ampArray.GetLength(0) + 1)];
            ampArr[0] = 0;
            Array.Copy(ampArray, 0, ampArr, 1, ampArray.GetLength(0));
            //Finally add the maximum frequency in the list.

            freqArr[freqArray.GetLength(0)] = m_SamplingRate / 2.0;

            m_firFilter.FirDesign(intNumFilterTaps, (short)freqArr.Length, m_SamplingRate, ref freqArr, ref ampArr,
                ref dblFIRFilt, ref dblPerBandKneeFrequency, ref intPerBandKneeFrequency);

            for (int i = 0; i < intNumFilterTaps; i++)
            {
                Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogLevels.Default, obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, "No Of Taps = " + intNumFilterTaps.ToString(), "");
                Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogLevels.Default, obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, "FIR Coefficeint = " + dblFIRFilt[i].ToString(), "");
                // A NaN coefficient stops the design before any coefficient list or graph is
                // changed.
                if (dblFIRFilt[i].ToString() == Double.NaN.ToString())
                {
                    MessageBox.Show("Invalid values provided to calculate the FIR coefficients.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                // Each coefficient is scaled by the gain factor returned from the design call
                // before Q14 conversion.
                dblFIRFilt[i] = dblFIRFilt[i] * dblPerBandKneeFrequency;
            }
            // A nonzero band flag from the design call rejects the result; the coefficients
            // computed so far are discarded.
            if (intPerBandKneeFrequency != 0)
            {

                System.Windows.Forms.MessageBox.Show("Invalid values provided to calculate the fir coefficients");
                return;
            }
            //Per band coefficnet shifting factor numbers
            int[] intCoeffShiftFactor = new int[intNumFilterTaps];
            //Global max and min coefficients found in the FIR coefficents.
            Int16 intGlobalCoeffMax = 0, intGlobalCoeffMin = 0;
            m_firFilter.GetFIRShiftFactor(ref dblFIRFilt, intNumFilterTaps, ref intCoeffShiftFactor, ref intGlobalCoeffMax, ref intGlobalCoeffMin);

            //As soon as we design the coefficient we will display the frequecny response also.
            double[] frequencyResp = new double[intSamplingRate];
            double[] frequencyArr = new double[intSamplingRate];
            m_firFilter.FirFreqencyResponse2(ref dblFIRFilt, intNumFilterTaps, intSamplingRate, m_SamplingRate, ref frequencyResp, ref frequencyArr);

            //Clear the values present in the display list.
            foreach (ListViewItem item in (m_lstFirCoeffs.Items))
            {
                item.SubItems.Clear();
            }
            m_lstFirCoeffs.Items.Clear();
            m_intDesignFIRCoeff.Clear();

            for (int intIdx = 0; intIdx < intNumFilterTaps; intIdx++)
            {
                string xFormat = "x";
                string prefixValue = "0x";
                //-2.0 <= dblFIRFilt[intIdx] < 2.0
                //m_lstFirCoeffs is a listview control which shows the fir co efficients on the left side
                m_lstFirCoeffs.Items.Add(intIdx.ToString());
                //Convert these values into the 16 bit signed 2's complement form
                Int16 intConvertedVal = ConvertDoubleToQUFormat(dblFIRFilt[intIdx]);
                m_lstFirCoeffs.Items[intIdx].SubItems.Add(prefixValue + intConvertedVal.ToString(xFormat));

                m_intDesignFIRCoeff.Add(intConvertedVal);
            }


            m_lstEQFreqArr.Clear();
            m_lstEQGrainArr.Clear();

            m_lstEQFreqArr.AddRange(freqArray);
            m_lstEQGrainArr.AddRange(ampArray);

            // The names are swapped on purpose: frequencyResp holds magnitudes and frequencyArr
            // holds frequencies, so "frequency" here is gain and "gain" is frequency.
            double[] frequency = frequencyResp;
            double[] gain = frequencyArr;
            Graph nthGraph = m_firGraph;
            Graph nthFirSimGraph = m_firSimRespGraph;
            List<double> relFreqArr = m_lstRelFreqArr;
            List<double> relGainArr = m_lstRelGainArr;

            nthGraph.ClearPoints();
            FillNthOctaveResponse(nthGraph, ref gain, ref frequency);
            m_graphCtl.Invalidate();


            nthFirSimGraph.ClearPoints();
            List<double> nthFreqResp = new List<double>();
            nthFreqResp.AddRange(gain);
            List<double> nthAmpResp = new List<double>();
            nthAmpResp.AddRange(frequency);


            if (OCTAVEORDER == NTHORDER.LINEAR)
            {
                for (int intIdx = 0; intIdx < relFreqArr.Count; intIdx++)
                {
                    // Matches only whole-Hz frequencies; a relative point with a fractional
                    // frequency truncates to an integer and may find no bin.
                    int index = nthFreqResp.IndexOf((uint)relFreqArr[intIdx]);
                    if (index != -1)
                        nthFirSimGraph.AddPoint(new PlotPoint(relFreqArr[intIdx], relGainArr[intIdx] + nthAmpResp[index]));
                }
            }
            else
            {
                // Point-by-point addition by index is valid only when the octave-banded initial
                // response and the filter response have the same length.
                if (m_lstInitialRespFreqArr.Count != gain.Length)
                {
                    MessageBox.Show("There is some problem with the Nth Octave calculation");
                    for (int intIdx = 0; intIdx < relFreqArr.Count; intIdx++)
                    {
                        int index = nthFreqResp.IndexOf((uint)relFreqArr[intIdx]);
                        if (index != -1)
                            nthFirSimGraph.AddPoint(new PlotPoint(relFreqArr[intIdx], relGainArr[intIdx] + nthAmpResp[index]));
                    }
                }
                else
                {
                    for (int intIdx = 0; intIdx < m_lstInitialRespFreqArr.Count; intIdx++)
                    {
                        nthFirSimGraph.AddPoint(new PlotPoint(m_lstInitialRespFreqArr[intIdx], m_lstInitialRespGainArr[intIdx] + nthAmpResp[intIdx]));
                    }
                }

            }
            m_graphCtl.Refresh();
            m_equalizerCtl.Refresh();
            this.IsDataModified = true;
            // Clearing this lets the next interface-data reload regenerate EQ points from the
            // stored coefficients.
            m_dataHasBeenSet = false;
        }
        /// <summary>
        /// Fill nth octave response.
        /// </summary>
        /// <param name="nthRespGraph">The nth resp graph.</param>
        /// <param name="freqResp">The freq resp.</param>
        /// <param name="ampResp">The amp resp.</param>
        //graph points is what list the points selected. so no need of setting it again to the freqreps.
        private void FillNthOctaveResponse(Graph nthRespGraph, ref double[] freqResp, ref double[] ampResp)
        {
            nthRespGraph.ClearPoints();
            int intOctaveOrder = (int)this.OCTAVEORDER;
            int numFreq = freqResp.Length;
            int numNthFreq = 0;
            List<int> frequencies = new List<int>();
            List<float> amplitudes = new List<float>();
            for (int i = 0; i < freqResp.Length; i++)
            {
                // Only points up to Nyquist go to the octave computation; integer division means
                // 44100 Hz cuts at 22050.
                if (freqResp[i] <= m_SamplingRate / 2)
                {
                    frequencies.Add((int)freqResp[i]);
                    amplitudes.Add((float)ampResp[i]);
                }
            }
            //freqResp is the array which has the frequnecies which were selected in the #Scope which is shown 
            int[] frequencyResp = frequencies.ToArray();
            //ampResp is the array which has the amplitude responses. For corresponding fities 
            float[] ampliResp = amplitudes.ToArray();
            //numFreq is the array which has the frequencies on which the user has done the calculations. eg. this may be typically less than 8-10
            numFreq = frequencies.Count;
            //After the function is getting returned we will get the following matches.
            //nthFreqArr has the final list of the octave frequencies
            //nthfreqArr has the final list of the gain of the amplitide as a response to the freqeuncy
            //numNthFreq has the final list of the frequencies which has been calculated from the
            int[] nthFreqArr = new int[200];
            float[] nthfreqArr = new float[200];
            //Instantiate an IIRCom object.
            //This takes the frequency repsonse with their corresponding aplitudes and tries to get the octave frequency corresponding to those
            if (intOctaveOrder == 0)
            {
                for (int intIdx = 0; intIdx < numFreq; intIdx++)
                {
                    nthRespGraph.AddPoint(new PlotPoint(freqResp[intIdx], ampResp[intIdx]));
                }
                return;

            }
            IIRFilterClass nthFilterobj = new IIRFilterClass();
            nthFilterobj.GetNthOctaveResp((uint)m_SamplingRate, intOctaveOrder, numFreq, ref frequencyResp, ref ampliResp, ref numNthFreq, ref nthFreqArr, ref nthfreqArr);
            nthRespGraph.ClearPoints();
            // The ref arrays are replaced with the banded result so callers read the band
            // frequencies and gains back.
            freqResp = null;
            ampResp = null;
            freqResp = new double[numNthFreq];
            ampResp = new double[numNthFreq];
            for (int i = 0; i < numNthFreq; i++)
            {
                nthRespGraph.AddPoint(new PlotPoint(nthFreqArr[i], nthfreqArr[i]));
                freqResp[i] = nthFreqArr[i];
                ampResp[i] = nthfreqArr[i];


            }
        }

        #region Voice FIR Related Methods
        /// <summary>
        /// handles the txtNoOfPaths KeyDown event.
        /// </summary>
        /// <param name="sender">event sender.</param>
        /// <param name="e">event args.</param>
        private void m_txtNoOfPaths_KeyDown(object sender, KeyEventArgs e)
        {

            if (e.KeyValue == 13)
            {
                string prefixValue = m_txtNoOfPaths.Text;
                int noOfPaths = 0;
                try
                {
                    
                    if (prefixValue.StartsWith("0x", StringComparison.CurrentCultureIgnoreCase))
                    {
                        prefixValue = prefixValue.Substring(2);
                        noOfPaths = UInt16.Parse(prefixValue, System.Globalization.NumberStyles.HexNumber);
                    }
                    else
                        noOfPaths = UInt16.Parse(prefixValue);
                    // Tap count must be 3 to 128 inclusive; anything else, or unparsable text,
                    // restores the previous value.
                    if (noOfPaths > 128 || noOfPaths < 3)
                        throw new Exception("Invalid Value");
                    m_noOfTaps = noOfPaths;
                    // Re-firing the current EQ points reruns the design with the new tap count.
                    m_equalizerCtl.FireEqualizerData();
                }
                catch (Exception)
                {
                    m_txtNoOfPaths.Text = m_noOfTaps.ToString();
                    m_txtNoOfPaths.SelectAll();

                }
            }
        }
        /// <summary>
        /// handles the value changed event of the txtNoOfPaths
        /// </summary>
        /// <param name="sender">event sender.</param>
        /// <param name="e">event args.</param>
        private void m_txtNoOfPaths_LostFocus(object sender, EventArgs e)
        {
            string prefixValue = m_txtNoOfPaths.Text;
            int noOfPaths = 0;
            try
            {

                if (prefixValue.StartsWith("0x", StringComparison.CurrentCultureIgnoreCase))
                {
                    prefixValue = prefixValue.Substring(2);
                    noOfPaths = UInt16.Parse(prefixValue, System.Globalization.NumberStyles.HexNumber);
                }
                else
                    noOfPaths = UInt16.Parse(prefixValue);
                if (noOfPaths > 128 || noOfPaths < 3)
                    throw new Exception("Invalid Value");
                m_noOfTaps = noOfPaths;
                m_equalizerCtl.FireEqualizerData();
                m_dataHasBeenSet = false;
            }
            catch (Exception)
            {
                m_txtNoOfPaths.Text = m_noOfTaps.ToString();
                m_txtNoOfPaths.SelectAll();

            }
        }
        /// <summary>
        /// Sets the imported EQ Points string to the ACDB/UI
        /// </summary>
        /// <param name="content">parsed EQ Points from csv file</param>
        private bool SetImportedEQPtsCSVString(string content)
        {
            string[] csvLines = null;
            // All spaces and tabs are stripped first, so "100, 2.5" and "100,2.5" parse the same.
            content = System.Text.RegularExpressions.Regex.Replace(content, " +|\t", "");
            if (content.Contains("\r\n"))
                csvLines = content.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            else if (content.Contains("\n"))
                csvLines = content.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);

            List<uint> lstFreqPoints = new List<uint>();
            List<float> lstGainPoints = new List<float>();
            // Lines whose first column is not a 0 to 65535 integer or lack a float gain are
            // skipped silently, which also drops a header row.
            foreach (string line in csvLines)
            {
                string[] columns = null;
                columns = line.Split(new String[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                UInt16 freq = 0;
                float gain = 0;
                try
                {
                    freq = UInt16.Parse(columns[0]);
                    gain = float.Parse(columns[1]);
                    lstFreqPoints.Add(freq);
                    lstGainPoints.Add(gain);
                }
                catch (Exception)
                {
                }
            }
            // Both lists grow together, so this never fires; an empty result instead throws on
            // lstFreqPoints[0], which the caller reports.
            if (lstGainPoints.Count != lstFreqPoints.Count)
            {
                MessageBox.Show("The given csv file is in invalid format");
                return false;
            }
            // The first and last imported points must match the equalizer x range; the user may
            // accept clamping them to XMin and XMax.
            if ((m_equalizerCtl.XMin != lstFreqPoints[0]) || m_equalizerCtl.XMax != lstFreqPoints[lstFreqPoints.Count - 1])
            {
                if (DialogResult.No == MessageBox.Show("The minimum or the maximum frequency point values in the given csv file, seems to be incompatible with the x-axis range of the equalizer control.\r\nDo you want to get it changed automatically?", "Warning", MessageBoxButtons.YesNo))
                    return false;
                lstFreqPoints[0] = (UInt16)m_equalizerCtl.XMin;
                lstFreqPoints[lstFreqPoints.Count - 1] = (UInt16)m_equalizerCtl.XMax;
            }
            m_equalizerCtl.FreqencyPoints = lstFreqPoints.Count;
            m_equalizerCtl.SetEqualizerData(lstFreqPoints.ToArray(), lstGainPoints.ToArray(), true);
            IsDataModified = true;
            m_dataHasBeenSet = false;
            return true;
        }

        /// <summary>
        /// Handles click event for import EQ Points
        /// </summary>
        /// <param name="sender">event sender.</param>
        /// <param name="e">event args.</param>
        private void m_toolStripImpEQPts_Click(object sender, EventArgs e)
        {
            OpenFileDialog fileDlg = new OpenFileDialog();
            fileDlg.Filter = "CSV File(*.csv)|*.csv";
            if (fileDlg.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    StreamReader sr = new StreamReader(fileDlg.FileName);
                    string content = sr.ReadToEnd();
                    sr.Close();
                    this.SetImportedEQPtsCSVString(content);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Cannot import this file. The reason could be: \r\n" + ex.Message);
                }
            }
        }
        /// <summary>
        /// Sets the imported FIR coeff CSV string to the ACDB/UI.
        /// </summary>
        /// <param name="content">The content.</param>
        private bool SetImportedCoeffCSVString(string content)
        {
            string[] csvLines = null;

            content = System.Text.RegularExpressions.Regex.Replace(content, " +|\t", "");
            if (content.Contains("\r\n"))
                csvLines = content.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            else if (content.Contains("\n"))
                csvLines = content.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
            List<Int16> lstFirCoefficients = new List<Int16>();
            // Import expects "FirCoefficients" and "NoofTaps" with no spaces, matching the
            // whitespace-stripped form of the export header.
            if (!csvLines[0].Equals("FirCoefficients"))
                return false;

            string[] columns = null;
            columns = csvLines[1].Split(new String[] { "," }, StringSplitOptions.RemoveEmptyEntries); //NoOfTaps
            if (!columns[0].Equals("NoofTaps")) return false;
            int noOfTaps = 0;
            try
            {
                noOfTaps = int.Parse(columns[1]);
            }
            catch (Exception) //If the noOfTaps is not an integer
            {
                MessageBox.Show("The given csv file is not the expected format by QACT", "Error");
                return false;
            }

            for (int i = 2; i < csvLines.Length; i++)
            {
                try
                {
                    // Lines that are not 16-bit hex are skipped; the count check below then
                    // rejects the file if any coefficient was lost.
                    Int16 coefficient = Int16.Parse(csvLines[i].Replace("0x", ""), System.Globalization.NumberStyles.HexNumber);
                    lstFirCoefficients.Add(coefficient);
                }
                catch (Exception) //If the coefficient is not a hex value
                {

                }
            }
            if (noOfTaps != lstFirCoefficients.Count)
            {
                MessageBox.Show("The given csv file contains invalid values, please check the provided csv file.", "Error");
                return false;
            }
            m_intDesignFIRCoeff.Clear();
            m_intDesignFIRCoeff.AddRange(lstFirCoefficients);
            m_noOfTaps = noOfTaps;
            m_txtNoOfPaths.Text = m_noOfTaps.ToString();
            UpdateFilterRespGraph();
            IsDataModified = true;
            m_dataHasBeenSet = false;
            // EQ points are rederived from the imported coefficients' response so the equalizer
            // matches them.
            InitializeEQPoints(); // to update EQPts when file with new coefficients is imported. 
            return true;
        }
        /// <summary>
        /// Handles click event for import coefficients
        /// </summary>
        /// <param name="sender">event sender.</param>
        /// <param name="e">event args.</param>
        private void tsbImportCoefficients_Click(object sender, EventArgs e)
        {
            OpenFileDialog fileDlg = new OpenFileDialog();
            fileDlg.Filter = "CSV File(*.csv)|*.csv";
            if (fileDlg.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    StreamReader sr = new StreamReader(fileDlg.FileName);
                    string content = sr.ReadToEnd();
                    sr.Close();
                    this.SetImportedCoeffCSVString(content);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Cannot import this file. The reason could be: \r\n" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Applies the linear interpolation in file.
        /// </summary>
        /// <param name="stepValue">The step value.</param>
        /// <param name="freqArr">The freq arr.</param>
        /// <param name="gainArr">The gain arr.</param>
        private void ApplyLinearInterpolation(int stepValue, ref double[] freqArr, ref double[] gainArr)
        {
            List<double> lstFreq = new List<double>();
            List<double> lstGain = new List<double>();
            for (int i = 0; i < freqArr.Length; i++)
            {
                double freq = 0, gain = 0;
                lstFreq.Add(freqArr[i]);
                lstGain.Add(gainArr[i]);
                if (i == freqArr.Length - 1) //If it is the last index
                    break;
                // Inserts points every stepValue Hz strictly between neighbours, linearly
                // interpolating gain; e.g. 100 Hz/0 dB to 104 Hz/4 dB adds 101/1, 102/2, 103/3.
                freq = freqArr[i] + stepValue;
                while (freq < freqArr[i + 1])
                {
                    gain = gainArr[i] + ((gainArr[i + 1] - gainArr[i]) * ((freq - freqArr[i]) / (freqArr[i + 1] - freqArr[i])));
                    lstFreq.Add(freq);
                    lstGain.Add(gain);
                    freq += stepValue;
                }
            }
            freqArr = null;
            gainArr = null;
            freqArr = lstFreq.ToArray();
            gainArr = lstGain.ToArray();
        }
        /// <summary>
        /// Update the Filter resp graph.
        /// </summary>
        private void UpdateFilterRespGraph()
        {
            //As soon as we design the coefficient we will display the frequecny response also.
            int intSamplingRate = m_SamplingRate;
            short intNumFilterTaps = (short)m_noOfTaps;

            int intFlag = 0;
            double[] dblFirCoeffArr = new double[m_intDesignFIRCoeff.Count];

            for (int i = 0; i < m_intDesignFIRCoeff.Count; i++)
            {
                dblFirCoeffArr[i] = ConvertQFormatToDouble(m_intDesignFIRCoeff[i]);
                // OR-ing all coefficients is zero only when every coefficient is zero.
                intFlag = intFlag | Convert.ToInt32(m_intDesignFIRCoeff[i]);
            }

            double[] frequencyResp = new double[intSamplingRate];
            double[] frequencyArr = new double[intSamplingRate];
            m_firFilter.FirFreqencyResponse2(ref dblFirCoeffArr, intNumFilterTaps, intSamplingRate, m_SamplingRate, ref frequencyResp, ref frequencyArr);

            if (intFlag == 0) //If all the values are zero then there is no frequency response so all magnitudes should also be zero
                for (int i = 0; i < frequencyResp.Length; i++)
                    frequencyResp[i] = 0;


            //Clear the values present in the display list.
            foreach (ListViewItem item in (m_lstFirCoeffs.Items))
            {
                item.SubItems.Clear();
            }
            m_lstFirCoeffs.Items.Clear();

            for (int intIdx = 0; intIdx < intNumFilterTaps; intIdx++)
            {
                string xFormat = "x";
                string prefixValue = "0x";
                //-2.0 <= dblFIRFilt[intIdx] < 2.0
                //m_lstFirCoeffs is a listview control which shows the fir co efficients on the left side
                m_lstFirCoeffs.Items.Add(intIdx.ToString());
                //Convert these values into the 16 bit signed 2's complement form
                Int16 intConvertedVal = ConvertDoubleToQUFormat(dblFirCoeffArr[intIdx]);
                m_lstFirCoeffs.Items[intIdx].SubItems.Add(prefixValue + intConvertedVal.ToString(xFormat));

            }

            m_lstFreqOfFilterResp.Clear();
            m_lstGainOfFilterResp.Clear();

            m_lstFreqOfFilterResp.AddRange(frequencyArr);
            m_lstGainOfFilterResp.AddRange(frequencyResp);

            double[] frequency = frequencyResp;
            double[] gain = frequencyArr;
            Graph nthFilterGraph = m_firGraph;
            Graph nthFirSimGraph = m_firSimRespGraph;
            List<double> relFreqArr = m_lstRelFreqArr;
            List<double> relGainArr = m_lstRelGainArr;

            nthFilterGraph.ClearPoints();

            // Bin 0 is skipped and plotting stops past Nyquist; in log view bins at or below 1 Hz
            // are skipped too.
            for (int intIdx = 1; intIdx < intSamplingRate; intIdx++)
            {
                if (frequencyArr[intIdx] > m_SamplingRate / 2)
                    break;
                if (m_graphCtl.LogView && frequencyArr[intIdx] <= 1) //Log(0) and Log(1) is undefined
                    continue;
                nthFilterGraph.AddPoint(new PlotPoint(frequencyArr[intIdx], frequencyResp[intIdx]));
            }

            nthFirSimGraph.ClearPoints();
            List<double> nthFreqResp = new List<double>();
            nthFreqResp.AddRange(gain);
            List<double> nthAmpResp = new List<double>();
            nthAmpResp.AddRange(frequency);


            for (int intIdx = 0; intIdx < relFreqArr.Count; intIdx++)
            {
                int index = nthFreqResp.IndexOf((uint)relFreqArr[intIdx]);
                if (index != -1)
                    nthFirSimGraph.AddPoint(new PlotPoint(relFreqArr[intIdx], relGainArr[intIdx] + nthAmpResp[index]));
            }

            m_graphCtl.Refresh();
            m_equalizerCtl.Refresh();
        }
        /// <summary>
        /// handles click event for load resp tool item.
        /// </summary>
        /// <param name="sender">event sender.</param>
        /// <param name="e">event args.</param>
        private void m_LoadRespToolItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog fileDlg = new OpenFileDialog();
            fileDlg.Filter = "exp files|*.exp";

            if (fileDlg.ShowDialog() == DialogResult.OK)
            {
                StreamReader sr = new StreamReader(fileDlg.FileName);
                double[] freqResp = null;
                double[] ampResp = null;
                Audio_Analyzer_Format format = Audio_Analyzer_Format.NONE;

                if (!ExpParser.Parse(sr.ReadToEnd(), ref freqResp, ref ampResp, ref format))
                {
                    MessageBox.Show("Parsing Failed");
                    return;
                }
               

                m_lstOrgInitialRespFreqArr.Clear();
                m_lstOrgInitialRespFreqArr.AddRange(freqResp);
                m_lstOrgInitialRespGainArr.Clear();
                m_lstOrgInitialRespGainArr.AddRange(ampResp);
                // Voice responses search for the coarsest octave order that keeps every measured
                // point; audio responses stay linear.
                if (m_isVoiceFIR)
                    OCTAVEORDER = DetermineNthOrder(freqResp, ampResp);
                else
                    OCTAVEORDER = NTHORDER.LINEAR;
                if (OCTAVEORDER == NTHORDER.LINEAR)
                {
                    int stepValue = 1;
                    //break down the Freq. resp into that level
                    ApplyLinearInterpolation(stepValue, ref freqResp, ref ampResp);
                }

                Graph nthUpperMaskGraph = null;
                Graph nthLowerMaskGraph = null;
                Graph nthInitialRespGraph = null;
                List<double> relFreqArr = null;
                List<double> relGainArr = null;

                nthUpperMaskGraph = m_firUpperMask;
                nthLowerMaskGraph = m_firLowerMask;
                nthInitialRespGraph = m_firInitialRespGraph;
                m_lstRelFreqArr.Clear();
                m_lstRelGainArr.Clear();
                relFreqArr = m_lstRelFreqArr;
                relGainArr = m_lstRelGainArr;

                if (m_firMask == null)
                    m_firMask = new IIRCustomControls.MaskControls.Mask(m_SamplingRate / 2);

                List<uint> freqAvg = new List<uint>();
                List<float> limitAvg = new List<float>();
                try
                {
                    if (m_blnDesignTxPath)
                        m_firMask.GetSendPathAvgLimitValues(ref freqAvg, ref limitAvg);
                    else
                        m_firMask.GetReceivePathAvgLimitValues(ref freqAvg, ref limitAvg);
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.Message, "Error");
                    return;
                }

                List<float> difference = new List<float>();
                float minDiff = 0;
                float maxDiff = 0;
                if (m_isVoiceFIR && m_firMask != null)
                {
                    if (m_blnDesignTxPath)
                    {

                        // For voice, the band used to fit the response to the mask is the lower
                        // limit's first to last frequency on the current path.
                        lowbandVoc = m_firMask.send_lower_limit.Frequency[0];
                        highbandVoc = m_firMask.send_lower_limit.Frequency[m_firMask.send_lower_limit.Frequency.Count - 1];
                    }
                    else
                    {
                        lowbandVoc = m_firMask.recieve_lower_limit.Frequency[0];
                        highbandVoc = m_firMask.recieve_lower_limit.Frequency[m_firMask.recieve_lower_limit.Frequency.Count - 1];
                    }
                }
                for (int i = 0; i < freqResp.GetLength(0); i++)
                {
                    // Only points strictly inside the band and at an exact integer frequency of
                    // the mask average take part in the offset.
                    if ((freqResp[i] > lowbandVoc) && (freqResp[i] < highbandVoc))
                    {
                        int index = freqAvg.IndexOf((uint)freqResp[i]);
                        if (index != -1)
                        {
                            if (Math.Abs((float)(ampResp[i]) - limitAvg[index]) < Math.Abs(minDiff))
                                minDiff = (float)(ampResp[i]) - limitAvg[index];

                            if (Math.Abs((float)(ampResp[i]) - limitAvg[index]) > Math.Abs(maxDiff))
                                maxDiff = (float)(ampResp[i]) - limitAvg[index];

                            difference.Add(Math.Abs((float)(ampResp[i]) - limitAvg[index]));
                        }
                    }

                }
                difference.Sort();

                // The offset is the mean of the smallest and largest absolute deviations, e.g. 2
                // dB and 6 dB give 4 dB. With no response point on a mask frequency the response
                // is not shifted.
                float incFactor = difference.Count == 0 ? 0 : (difference[0] + difference[difference.Count - 1]) / 2;

                for (int i = 0; i < freqResp.GetLength(0); i++)
                {
                    relFreqArr.Add(freqResp[i]);
                    // The response is shifted down when the largest deviation is above the mask
                    // and up otherwise.
                    if (Math.Sign(maxDiff) > 0)
                        relGainArr.Add(ampResp[i] - incFactor);
                    else
                        relGainArr.Add(ampResp[i] + incFactor);
                }

                double[] frequency = relFreqArr.ToArray();
                double[] gain = relGainArr.ToArray();
                FillNthOctaveResponse(nthInitialRespGraph, ref frequency, ref gain);
                m_lstInitialRespFreqArr.Clear();
                m_lstInitialRespGainArr.Clear();
                m_lstInitialRespFreqArr.AddRange(frequency);
                m_lstInitialRespGainArr.AddRange(gain);


                nthUpperMaskGraph.ClearPoints();
                nthLowerMaskGraph.ClearPoints();
                MaskParameter upLimit = null;
                MaskParameter lowLimit = null;
                int refValue = 0;
                if (m_blnDesignTxPath)
                {
                    upLimit = m_firMask.send_upper_limit;
                    lowLimit = m_firMask.send_lower_limit;
                    refValue = m_firMask.SendGraphicParam.Minimum;
                }
                else
                {
                    upLimit = m_firMask.recieve_upper_limit;
                    lowLimit = m_firMask.recieve_lower_limit;
                    refValue = m_firMask.RecieveGraphicParam.Minimum;
                }
                // Updated for 2 point mask
                if (m_blnIsMaskLoadedFromEditor)
                {
                    for (int i = 0; i < upLimit.Frequency.Count; i++)
                    {
                        nthUpperMaskGraph.AddPoint(new PlotPoint(upLimit.Frequency[i], upLimit.Limit[i]));
                    }
                    // Lower-limit points are framed by points at the reference level at both ends
                    // so the drawn curve closes to the baseline.
                    nthLowerMaskGraph.AddPoint(new PlotPoint(lowLimit.Frequency[0], refValue));
                    for (int i = 0; i < lowLimit.Frequency.Count; i++)
                    {
                        nthLowerMaskGraph.AddPoint(new PlotPoint(lowLimit.Frequency[i], lowLimit.Limit[i]));
                    }
                    nthLowerMaskGraph.AddPoint(new PlotPoint(lowLimit.Frequency[lowLimit.Frequency.Count - 1], refValue));
                }



                Graph nthFirSimGraph = m_firSimRespGraph;
                relFreqArr = m_lstRelFreqArr;
                relGainArr = m_lstRelGainArr;
                List<double> filterFreqResp = new List<double>();
                List<double> filterAmpResp = new List<double>();

                // go through the plotted points of the filter response
                foreach (PlotPoint point in m_firGraph.m_pointsList)
                {
                    filterFreqResp.Add(point.X);
                    filterAmpResp.Add(point.Y);
                }

                double[] nthFreqResp = filterFreqResp.ToArray();
                double[] nthAmpResp = filterAmpResp.ToArray();

                // The filter response is banded with the same octave order as the initial response
                // so they can be added bin by bin.
                FillNthOctaveResponse(m_firGraph, ref nthFreqResp, ref nthAmpResp);

                filterFreqResp.Clear();
                filterFreqResp.AddRange(nthFreqResp);
                filterAmpResp.Clear();
                filterAmpResp.AddRange(nthAmpResp);


                nthFirSimGraph.ClearPoints();

                if (OCTAVEORDER == NTHORDER.LINEAR)
                {
                    //align the retrospective point
                    for (int intIdx = 0; intIdx < relFreqArr.Count; intIdx++)
                    {
                        int index = filterFreqResp.IndexOf((uint)relFreqArr[intIdx]);
                        if (index != -1)
                            nthFirSimGraph.AddPoint(new PlotPoint(relFreqArr[intIdx], relGainArr[intIdx] + filterAmpResp[index]));
                    }
                }
                else
                {
                    if (m_lstInitialRespFreqArr.Count != filterFreqResp.Count)
                    {
                        MessageBox.Show("There is some problem with the Nth Octave calculation");
                        for (int intIdx = 0; intIdx < relFreqArr.Count; intIdx++)
                        {
                            int index = filterFreqResp.IndexOf((uint)relFreqArr[intIdx]);
                            if (index != -1)
                                nthFirSimGraph.AddPoint(new PlotPoint(relFreqArr[intIdx], relGainArr[intIdx] + filterAmpResp[index]));
                        }
                    }
                    else
                    {
                        for (int intIdx = 0; intIdx < m_lstInitialRespFreqArr.Count; intIdx++)
                        {
                            nthFirSimGraph.AddPoint(new PlotPoint(m_lstInitialRespFreqArr[intIdx], m_lstInitialRespGainArr[intIdx] + filterAmpResp[intIdx]));
                        }
                    }

                }

                m_blnIsInitialRespLoaded = true;
                m_graphCtl.Refresh();
            }
        }

        /// <summary>
        /// try to find the ideal Nth Octave order for NthOctaveResp
        /// </summary>
        /// <param name="freqResp">The freq resp.</param>
        /// <param name="ampResp">The amp resp.</param>
        private NTHORDER DetermineNthOrder(double[] freqResp, double[] ampResp)
        {
            int intOctaveOrder = (int)NTHORDER.THIRD;
            int numFreq = freqResp.Length;
            int numNthFreq = 0;
            List<int> frequencies = new List<int>();
            List<float> amplitudes = new List<float>();
            for (int i = 0; i < freqResp.Length; i++)
            {
                if (freqResp[i] <= m_SamplingRate / 2)
                {
                    frequencies.Add((int)freqResp[i]);
                    amplitudes.Add((float)ampResp[i]);
                }

            }
            int[] frequencyResp = frequencies.ToArray();
            float[] ampliResp = amplitudes.ToArray();
            numFreq = frequencies.Count;
            int[] nthFreqArr = new int[200];
            float[] nthfreqArr = new float[200];
            //Keep increasing the octave resolution until the Nth Octave Resp covers every point of the file
            while (true)
            {

                IIRFilterClass nthFilterobj = new IIRFilterClass();
                nthFilterobj.GetNthOctaveResp((uint)m_SamplingRate, intOctaveOrder, numFreq, ref frequencyResp, ref ampliResp, ref numNthFreq, ref nthFreqArr, ref nthfreqArr);
                // The first order whose band count equals the total point count wins; the count
                // compares against all points, not only those below Nyquist.
                if (numNthFreq == freqResp.Length)
                    return (NTHORDER)intOctaveOrder;
                if (intOctaveOrder == (int)NTHORDER.THIRD)
                    intOctaveOrder = (int)NTHORDER.SIXTH;
                else if (intOctaveOrder == (int)NTHORDER.SIXTH)
                    intOctaveOrder = (int)NTHORDER.TWELVETH;
                else if (intOctaveOrder == (int)NTHORDER.TWELVETH)
                    intOctaveOrder = (int)NTHORDER.TWENTYFOURTH;
                else
                    break;

            }
            intOctaveOrder = (int)NTHORDER.LINEAR;
            return (NTHORDER)intOctaveOrder;
        }
        /// <summary>
        /// Load Mask
        /// </summary>
        private void LoadMask()
        {
            if (m_firMask == null)
            {
                return;
            }

            // A mask needs at least one frequency and one limit on all four limit curves before
            // anything is drawn.
            if (m_firMask.send_lower_limit.Frequency.Count == 0 || m_firMask.send_upper_limit.Frequency.Count == 0 || m_firMask.recieve_lower_limit.Frequency.Count == 0 || m_firMask.recieve_upper_limit.Frequency.Count == 0)
            {
                MessageBox.Show("Invalid Mask", "Error");
                return;
            }

            if (m_firMask.send_lower_limit.Limit.Count == 0 || m_firMask.send_upper_limit.Limit.Count == 0 || m_firMask.recieve_lower_limit.Limit.Count == 0 || m_firMask.recieve_upper_limit.Limit.Count == 0)
            {
                MessageBox.Show("Invalid Mask", "Error");
                return;
            }

            //Take the send graphic parameter frmo the mask which is what the referrence value for the fir is
            int intSendRefValue = m_firMask.SendGraphicParam.Minimum;
            int intRecvRefValue = m_firMask.RecieveGraphicParam.Minimum;
            m_firUpperMask.ClearPoints();
            m_firLowerMask.ClearPoints();
            // A known device type overrides the path chosen by the preset selection.
            if (m_devType == ModuleType.TX)
                m_blnDesignTxPath = true;
            else if (m_devType == ModuleType.RX)
                m_blnDesignTxPath = false;
            //Setting up the parameters for the lower mask and the uppermask
            if (m_blnDesignTxPath)
            {

                m_firUpperMask.AddPoint(new PlotPoint(m_firMask.send_upper_limit.Frequency[0], intSendRefValue));
                for (int intIdx = 0; intIdx < m_firMask.send_upper_limit.Frequency.Count; intIdx++)
                {
                    m_firUpperMask.AddPoint(new PlotPoint(m_firMask.send_upper_limit.Frequency[intIdx], m_firMask.send_upper_limit.Limit[intIdx]));
                }
                m_firUpperMask.AddPoint(new PlotPoint(m_firMask.send_upper_limit.Frequency[m_firMask.send_upper_limit.Frequency.Count - 1], intSendRefValue));

                m_firLowerMask.AddPoint(new PlotPoint(m_firMask.send_lower_limit.Frequency[0], intSendRefValue));
                for (int intIdx = 0; intIdx < m_firMask.send_lower_limit.Frequency.Count; intIdx++)
                {
                    m_firLowerMask.AddPoint(new PlotPoint(m_firMask.send_lower_limit.Frequency[intIdx], m_firMask.send_lower_limit.Limit[intIdx]));
                }
                m_firLowerMask.AddPoint(new PlotPoint(m_firMask.send_lower_limit.Frequency[m_firMask.send_lower_limit.Frequency.Count - 1], intSendRefValue));
            }
            else
            {
                m_firUpperMask.AddPoint(new PlotPoint(m_firMask.recieve_upper_limit.Frequency[0], intRecvRefValue));
                for (int intIdx = 0; intIdx < m_firMask.recieve_upper_limit.Frequency.Count; intIdx++)
                {
                    m_firUpperMask.AddPoint(new PlotPoint(m_firMask.recieve_upper_limit.Frequency[intIdx], m_firMask.recieve_upper_limit.Limit[intIdx]));
                }
                m_firUpperMask.AddPoint(new PlotPoint(m_firMask.recieve_upper_limit.Frequency[m_firMask.recieve_upper_limit.Frequency.Count - 1], intRecvRefValue));

                m_firLowerMask.AddPoint(new PlotPoint(m_firMask.recieve_lower_limit.Frequency[0], intRecvRefValue));
                for (int intIdx = 0; intIdx < m_firMask.recieve_lower_limit.Frequency.Count; intIdx++)
                {
                    m_firLowerMask.AddPoint(new PlotPoint(m_firMask.recieve_lower_limit.Frequency[intIdx], m_firMask.recieve_lower_limit.Limit[intIdx]));
                }
                m_firLowerMask.AddPoint(new PlotPoint(m_firMask.recieve_lower_limit.Frequency[m_firMask.recieve_lower_limit.Frequency.Count - 1], intRecvRefValue));
            }


            //We will clear the relative responses as well
            m_firSimRespGraph.ClearPoints();
            m_firInitialRespGraph.ClearPoints();
            m_lstRelFreqArr.Clear();
            m_lstRelGainArr.Clear();
            //intial response has already been loaded and you user has set up a new mask file.

            if (m_blnIsInitialRespLoaded)
                ReloadInitialResp();
            //The FirGraph is the initial response graph
            m_graphCtl.Refresh();
        }
        /// <summary>
        /// reloads the initial response for the case when the 
        /// initial response loaded from the scope before the mask
        /// is loaded from the mask editor.
        /// </summary>
        private void ReloadInitialResp()
        {
            double[] freqResp = m_lstOrgInitialRespFreqArr.ToArray();
            double[] ampResp = m_lstOrgInitialRespGainArr.ToArray();
            if (m_isVoiceFIR)
                OCTAVEORDER = DetermineNthOrder(freqResp, ampResp);
            else
                OCTAVEORDER = NTHORDER.LINEAR;
            if (OCTAVEORDER == NTHORDER.LINEAR)
            {
                int stepValue = 1;
                //break down the Freq. resp into that level
                ApplyLinearInterpolation(stepValue, ref freqResp, ref ampResp);
            }

            Graph nthUpperMaskGraph = null;
            Graph nthLowerMaskGraph = null;
            Graph nthInitialRespGraph = null;
            List<double> relFreqArr = null;
            List<double> relGainArr = null;

            nthUpperMaskGraph = m_firUpperMask;
            nthLowerMaskGraph = m_firLowerMask;
            nthInitialRespGraph = m_firInitialRespGraph;
            m_lstRelFreqArr.Clear();
            m_lstRelGainArr.Clear();
            relFreqArr = m_lstRelFreqArr;
            relGainArr = m_lstRelGainArr;

            if (m_firMask == null)
                m_firMask = new IIRCustomControls.MaskControls.Mask(m_SamplingRate / 2);

            List<uint> freqAvg = new List<uint>();
            List<float> limitAvg = new List<float>();
            try
            {
                if (m_blnDesignTxPath)
                    m_firMask.GetSendPathAvgLimitValues(ref freqAvg, ref limitAvg);
                else
                    m_firMask.GetReceivePathAvgLimitValues(ref freqAvg, ref limitAvg);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, "Error");
                return;
            }

            List<float> difference = new List<float>();
            float minDiff = 0;
            float maxDiff = 0;
            if (m_isVoiceFIR && m_firMask != null)
            {
                if (m_blnDesignTxPath)
                {

                    lowbandVoc = m_firMask.send_lower_limit.Frequency[0];
                    highbandVoc = m_firMask.send_lower_limit.Frequency[m_firMask.send_lower_limit.Frequency.Count - 1];
                }
                else
                {
                    lowbandVoc = m_firMask.recieve_lower_limit.Frequency[0];
                    highbandVoc = m_firMask.recieve_lower_limit.Frequency[m_firMask.recieve_lower_limit.Frequency.Count - 1];
                }
            }
            for (int i = 0; i < freqResp.GetLength(0); i++)
            {
                if ((freqResp[i] > lowbandVoc) && (freqResp[i] < highbandVoc))
                {
                    int index = freqAvg.IndexOf((uint)freqResp[i]);
                    if (index != -1)
                    {
                        if (Math.Abs((float)(ampResp[i]) - limitAvg[index]) < Math.Abs(minDiff))
                            minDiff = (float)(ampResp[i]) - limitAvg[index];

                        if (Math.Abs((float)(ampResp[i]) - limitAvg[index]) > Math.Abs(maxDiff))
                            maxDiff = (float)(ampResp[i]) - limitAvg[index];

                        difference.Add(Math.Abs((float)(ampResp[i]) - limitAvg[index]));
                    }
                }

            }
            difference.Sort();

            float incFactor = difference.Count == 0 ? 0 : (difference[0] + difference[difference.Count - 1]) / 2;

            for (int i = 0; i < freqResp.GetLength(0); i++)
            {
                relFreqArr.Add(freqResp[i]);
                if (Math.Sign(maxDiff) > 0)
                    relGainArr.Add(ampResp[i] - incFactor);
                else
                    relGainArr.Add(ampResp[i] + incFactor);
            }

            double[] frequency = relFreqArr.ToArray();
            double[] gain = relGainArr.ToArray();
            FillNthOctaveResponse(nthInitialRespGraph, ref frequency, ref gain);
            m_lstInitialRespFreqArr.Clear();
            m_lstInitialRespGainArr.Clear();
            m_lstInitialRespFreqArr.AddRange(frequency);
            m_lstInitialRespGainArr.AddRange(gain);


            nthUpperMaskGraph.ClearPoints();
            nthLowerMaskGraph.ClearPoints();
            MaskParameter upLimit = null;
            MaskParameter lowLimit = null;
            int refValue = 0;
            if (m_blnDesignTxPath)
            {
                upLimit = m_firMask.send_upper_limit;
                lowLimit = m_firMask.send_lower_limit;
                refValue = m_firMask.SendGraphicParam.Minimum;
            }
            else
            {
                upLimit = m_firMask.recieve_upper_limit;
                lowLimit = m_firMask.recieve_lower_limit;
                refValue = m_firMask.RecieveGraphicParam.Minimum;
            }
            // Updated for 2 point mask
            if (m_blnIsMaskLoadedFromEditor)
            {
                for (int i = 0; i < upLimit.Frequency.Count; i++)
                {
                    nthUpperMaskGraph.AddPoint(new PlotPoint(upLimit.Frequency[i], upLimit.Limit[i]));
                }
                nthLowerMaskGraph.AddPoint(new PlotPoint(lowLimit.Frequency[0], refValue));
                for (int i = 0; i < lowLimit.Frequency.Count; i++)
                {
                    nthLowerMaskGraph.AddPoint(new PlotPoint(lowLimit.Frequency[i], lowLimit.Limit[i]));
                }
                nthLowerMaskGraph.AddPoint(new PlotPoint(lowLimit.Frequency[lowLimit.Frequency.Count - 1], refValue));
            }



            Graph nthFirSimGraph = m_firSimRespGraph;
            relFreqArr = m_lstRelFreqArr;
            relGainArr = m_lstRelGainArr;
            List<double> filterFreqResp = new List<double>();
            List<double> filterAmpResp = new List<double>();

            // go through the plotted points of the filter response
            foreach (PlotPoint point in m_firGraph.m_pointsList)
            {
                filterFreqResp.Add(point.X);
                filterAmpResp.Add(point.Y);
            }

            double[] nthFreqResp = filterFreqResp.ToArray();
            double[] nthAmpResp = filterAmpResp.ToArray();

            FillNthOctaveResponse(m_firGraph, ref nthFreqResp, ref nthAmpResp);

            filterFreqResp.Clear();
            filterFreqResp.AddRange(nthFreqResp);
            filterAmpResp.Clear();
            filterAmpResp.AddRange(nthAmpResp);


            nthFirSimGraph.ClearPoints();

            if (OCTAVEORDER == NTHORDER.LINEAR)
            {
                //align the retrospective point
                for (int intIdx = 0; intIdx < relFreqArr.Count; intIdx++)
                {
                    int index = filterFreqResp.IndexOf((uint)relFreqArr[intIdx]);
                    if (index != -1)
                        nthFirSimGraph.AddPoint(new PlotPoint(relFreqArr[intIdx], relGainArr[intIdx] + filterAmpResp[index]));
                }
            }
            else
            {
                if (m_lstInitialRespFreqArr.Count != filterFreqResp.Count)
                {
                    MessageBox.Show("There is some problem with the Nth Octave calculation");
                    for (int intIdx = 0; intIdx < relFreqArr.Count; intIdx++)
                    {
                        int index = filterFreqResp.IndexOf((uint)relFreqArr[intIdx]);
                        if (index != -1)
                            nthFirSimGraph.AddPoint(new PlotPoint(relFreqArr[intIdx], relGainArr[intIdx] + filterAmpResp[index]));
                    }
                }
                else
                {
                    for (int intIdx = 0; intIdx < m_lstInitialRespFreqArr.Count; intIdx++)
                    {
                        nthFirSimGraph.AddPoint(new PlotPoint(m_lstInitialRespFreqArr[intIdx], m_lstInitialRespGainArr[intIdx] + filterAmpResp[intIdx]));
                    }
                }

            }

            m_blnIsInitialRespLoaded = true;
            m_graphCtl.Refresh();

        }
        /// <summary>
        /// Handles the Click event of the m_toolStripLoadMask control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void m_toolStripLoadMask_Click(object sender, EventArgs e)
        {
            OpenFileDialog fileDlg = new OpenFileDialog();
            fileDlg.Filter = "Mask File(*.msk)|*.msk";


            if (fileDlg.ShowDialog() == DialogResult.OK)
            {
                if (m_firMask == null) m_firMask = new IIRCustomControls.MaskControls.Mask(m_SamplingRate / 2);

                try
                {
                    m_firMask.LoadFromFile(fileDlg.FileName);
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.Message, "Error");
                    return;
                }
                // The handler is detached so setting the combo item does not reopen the file
                // dialog or reload the mask twice.
                m_preMaskComboBox.SelectedIndexChanged -= m_preMaskComboBox_SelectedIndexChanged;
                if (m_devType == ModuleType.TX)
                    m_preMaskComboBox.SelectedItem = PreMaskType.Custom;
                else if (m_devType == ModuleType.RX)
                    m_preMaskComboBox.SelectedItem = PreMaskType.Custom;
                else
                {
                    m_blnDesignTxPath = true;
                    m_preMaskComboBox.SelectedItem = PreMaskType.Send_Custom;
                }

                m_blnIsMaskLoadedFromEditor = true;
                m_preMaskComboBox.SelectedIndexChanged += new EventHandler(m_preMaskComboBox_SelectedIndexChanged);
                LoadMask();
            }

        }
        /// <summary>
        /// Handles the Click event of the m_toolStripMaskEditor control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void m_toolStripMaskEditor_Click(object sender, EventArgs e)
        {
            MaskEditor maskEditor = new MaskEditor(false,m_SamplingRate);
            if (m_firMask != null)
                maskEditor.MaskValue = m_firMask;
            if (maskEditor.ShowDialog() == DialogResult.OK)
            {
                if (m_isVoiceFIR)
                {
                    m_preMaskComboBox.SelectedIndexChanged -= m_preMaskComboBox_SelectedIndexChanged;
                    if (m_devType == ModuleType.TX)
                        m_preMaskComboBox.SelectedItem = PreMaskType.Custom;
                    else if (m_devType == ModuleType.RX)
                        m_preMaskComboBox.SelectedItem = PreMaskType.Custom;
                    else
                    {
                        m_blnDesignTxPath = true;
                        m_preMaskComboBox.SelectedItem = PreMaskType.Send_Custom;
                    }
                    m_preMaskComboBox.SelectedIndexChanged += new EventHandler(m_preMaskComboBox_SelectedIndexChanged);
                }
                m_blnIsMaskLoadedFromEditor = true;
                m_firMask = maskEditor.MaskValue;
                LoadMask();
            }
        }
        #endregion

        #region filterDesignRelatedMethods
        /// <summary>
        /// Gets the exported coefficient CSV string.
        /// </summary>
        /// <returns></returns>
        private string GetExportedCoeffCSVString()
        {
            string exportedCoeffString = "";
            exportedCoeffString += "Fir Coefficients" + "\r\n";
            // Export writes "Fir Coefficients" and "No of Taps" with spaces; import strips spaces,
            // so both headers still match.
            exportedCoeffString += "No of Taps," + m_intDesignFIRCoeff.Count + "\r\n";
            for (int intIdx = 0; intIdx < m_intDesignFIRCoeff.Count; intIdx++)
            {
                exportedCoeffString += "0x" + m_intDesignFIRCoeff[intIdx].ToString("x");
                exportedCoeffString += "\r\n";
            }
            return exportedCoeffString;
        }
        /// <summary>
        /// Handles the Click event of the tsbExportCoefficients control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void tsbExportCoefficients_Click(object sender, EventArgs e)
        {
            SaveFileDialog fileDlg = new SaveFileDialog();
            fileDlg.Filter = "CSV File(*.csv)|*.csv";
            if (fileDlg.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    StreamWriter sw = new StreamWriter(fileDlg.FileName);
                    sw.Write(this.GetExportedCoeffCSVString());
                    sw.Close();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error in saving the file " + fileDlg.FileName, "Error");
                }
            }
        }
        /// <summary>
        /// Gets the exported simulated response CSV string.
        /// </summary>
        /// <returns></returns>
        private string GetExportedSimulatedResponseCSVString()
        {
            string exportedSimResp = "";
            Graph firGraph = null;
            firGraph = m_firSimRespGraph;
            exportedSimResp += "Frequency (in Hz),Gain (in dB)" + "\r\n";
            for (int intIdx = 0; intIdx < firGraph.m_pointsList.Count; intIdx++)
            {
                exportedSimResp += firGraph.m_pointsList[intIdx].X.ToString() + "," + firGraph.m_pointsList[intIdx].Y.ToString();
                exportedSimResp += "\r\n";
            }
            return exportedSimResp;
        }

        /// <summary>
        /// Handles the Click event of the m_toolStripExpSimResp control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void m_toolStripExpSimResp_Click(object sender, EventArgs e)
        {
            SaveFileDialog fileDlg = new SaveFileDialog();
            fileDlg.Filter = "CSV File(*.csv)|*.csv";
            if (fileDlg.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    StreamWriter sw = new StreamWriter(fileDlg.FileName);
                    sw.Write(this.GetExportedSimulatedResponseCSVString());
                    sw.Close();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error in saving the file " + fileDlg.FileName + "\r\n" + ex.Message, "Error");
                }
            }
        }
        /// <summary>
        /// Gets the EQ Points CSV string.
        /// </summary>
        /// <returns></returns>
        private string GetEQPtsCSVString()
        {
            List<uint> lstFreq = null;
            List<float> lstGain = null;
            lstFreq = m_lstEQFreqArr;
            lstGain = m_lstEQGrainArr;
            string exportEQPts = "";
            exportEQPts += "Frequency (in Hz),Gain (in dB)" + "\r\n";
            for (int intIdx = 0; intIdx < lstFreq.Count; intIdx++)
            {
                exportEQPts += lstFreq[intIdx].ToString() + "," + lstGain[intIdx].ToString();
                exportEQPts += "\r\n";
            }
            return exportEQPts;

        }
        /// <summary>
        /// Handles the Click event of the m_toolStripExpEQPts control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void m_toolStripExpEQPts_Click(object sender, EventArgs e)
        {
            SaveFileDialog fileDlg = new SaveFileDialog();
            fileDlg.Filter = "CSV File(*.csv)|*.csv";
            if (fileDlg.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    StreamWriter sw = new StreamWriter(fileDlg.FileName);
                    sw.Write(this.GetEQPtsCSVString());
                    sw.Close();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error in saving the file " + fileDlg.FileName, "Error");
                }
            }
        }

        /// <summary>
        /// handles selected event for sample rate combobox.
        /// </summary>
        /// <param name="sender">event sender.</param>
        /// <param name="e">event args.</param>
        private void m_sampleRateComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_SamplingRate = int.Parse(m_sampleRateComboBox.SelectedItem.ToString());
            m_graphCtl.XMax = m_SamplingRate / 2.0;
            m_equalizerCtl.SamplingRate = m_SamplingRate;

            // 8 kHz selects narrowband edges 300 to 3400 Hz; 16 kHz selects 100 to 7000 Hz; other
            // rates use 95% of Nyquist, e.g. 22800 Hz at 48 kHz.
            if (m_SamplingRate == 8000)
            {
                lowbandVoc = 300;
                highbandVoc = 3400;
                m_isNarrowBand = true;
            }
            else if (m_SamplingRate == 16000)
            {
                lowbandVoc = 100;
                highbandVoc = 7000;
                m_isNarrowBand = false;
            }
            else
            {
                lowbandVoc = 100;
                highbandVoc = (int)((m_SamplingRate / 2.0) * 0.95);
            }

        }

        #endregion


        /// <summary>
        /// initialize the tool tip information
        /// </summary>
        private void InitializeToolTipInformation()
        {
            string parent_path = this.Name;
            SetChildrenToolTip(this, ref parent_path);
        }
        /// <summary>
        /// Sets the children tool tip.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="parent_path">The parent_path.</param>
        private void SetChildrenToolTip(Control parent, ref String parent_path)
        {
            try
            {
                // Text boxes and their children get no tool tip.
                if ((parent == null) || (parent is System.Windows.Forms.TextBox)) return;

                if (parent.Controls != null && parent.Controls.Count > 0)
                {
                    foreach (Control control in parent.Controls)
                    {
                        String path = "";
                        if (control is Label) path = parent_path + "." + control.Text;
                        else path = parent_path + "." + control.Name;
                        SetChildrenToolTip(control, ref path);
                    }
                }
                else if (parent is System.Windows.Forms.Integration.ElementHost)
                {
                    // hosted WPF content gets no tool tip here
                }
                else
                {
                    string lookupPath = GetHelpKeyword(parent_path);
                    if (lookupPath != null && lookupPath != "")
                    {
                        // Tool tip keys are prefixed with the module name.
                        lookupPath = m_modName + "." + lookupPath;
                        String toolTip = _utilsInstance.GetToolTipText(lookupPath);

                        if (toolTip != null && toolTip != "")
                        {
                            this.m_toolTipProvider.SetToolTip(parent, toolTip);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogEx(LogMsgTypes.Error, GetType().Name, "Exception in SetChildrenToolTip() = " + ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Gets the control path for point.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <returns></returns>
        private String GetControlPathForPoint(Point point)
        {
            StringBuilder path = new StringBuilder();
            Point relPoint = this.PointToClient(point);
            Control parent = this;
            while (true)
            {
                path.Append(parent.Name);
                if (parent is Label)
                    path.Append(((Label)parent).Text);
                path.Append("\\");
                Control child = parent.GetChildAtPoint(relPoint);
                if (child == null)
                    break;
                else
                {
                    // Calculate the relative point.
                    relPoint = new Point(relPoint.X - child.Location.X, relPoint.Y - child.Location.Y);
                    parent = child;
                }
            }

            return path.ToString();
        }
        /// <summary>
        /// Gets the help keyword.
        /// </summary>
        /// <param name="controlPath">The control path.</param>
        /// <returns></returns>
        private String GetHelpKeyword(String controlPath)
        {
            if (controlPath.Contains("lstFirCoeffs"))
                return "VOICE_FIR_PARAM.FilterCoeffs[]";
            else if (controlPath.Contains("graphCtl") && controlPath.Contains("graphPanel"))
                return "SpecView.FirRespondingGraph";
            else if (controlPath.Contains("equalizerCtl") && controlPath.Contains("graphPanel"))
                return "SpecView.FirEqPointsGraph";
            else if (controlPath.Contains("equalizerCtl") && controlPath.Contains("lstView"))
                return "SpecView.FirEqPointsList";
            else return null;
        }

        private void enableCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (sender is CheckBox)
            {
                m_firEnabled = enableCheckBox.Checked;
                toolStrip1.Enabled = enableCheckBox.Checked;
                m_FirDesignEqSplitContainer.Enabled = enableCheckBox.Checked;
                this.IsDataModified = true;
            }
        }
        /// <summary>
        /// Help Requested
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="hlpevent"></param>
        private void FirSpecView_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            _specViewHolder.ClearHelpRequestedFlag();
            System.Drawing.Point screenPoint = hlpevent.MousePos;
            System.Drawing.Point pt = new System.Drawing.Point(screenPoint.X, hlpevent.MousePos.Y);
            String controlPath = GetControlPathForPoint(pt);
            String keyword = GetHelpKeyword(controlPath);
            _specViewHolder.RaiseHelpRequestedEvent(keyword);
        }
        /// <summary>
        /// Sets the data complete.
        /// </summary>
        internal void SetDataComplete() {
            dataIsModified = false;
        }
        /// <summary>
        /// initializes the EQ Points according to the fir design view specifics
        /// for properly selected # points in the graphics control
        /// </summary>
        private void InitializeEQPoints()
        {
            try
            {
                if (m_lstFreqOfFilterResp == null || m_lstFreqOfFilterResp.Count == 0) return;

                if (m_lstGainOfFilterResp == null || m_lstGainOfFilterResp.Count == 0) return;
                if (m_lstGainOfFilterResp.Count != m_lstFreqOfFilterResp.Count) return;
                int SignificantDigits = 6;
                int noOfEQPts = 16;
                double minX = m_minX;
                int[] freqEQPts = new int[noOfEQPts];
                float[] gainEQPts = new float[noOfEQPts];

                //Remove the freqs less than 0
                List<int> lstFreqResp = new List<int>();
                List<float> lstGainResp = new List<float>();
                for (int i = 0; i < m_lstFreqOfFilterResp.Count; i++)
                {
                    // Only response bins from the view's minimum x frequency up to Nyquist feed
                    // the EQ point search.
                    if (m_lstFreqOfFilterResp[i] >= minX && m_lstFreqOfFilterResp[i] <= m_SamplingRate / 2)
                    {
                        lstFreqResp.Add((int)m_lstFreqOfFilterResp[i]);
                        lstGainResp.Add((float)m_lstGainOfFilterResp[i]);
                    }
                }

                int[] freqArr = lstFreqResp.ToArray();
                float[] gainArr = lstGainResp.ToArray();
                for (int i = 0; i < gainArr.Length; i++)
                {
                    // Gains are rounded to 6 decimal places before the 16-point search.
                    double value = Math.Round(gainArr[i], SignificantDigits);
                    gainArr[i] = (float)value;
                }

                //rounding off significant Digits of the gain array
                //to SignificantDigits = 6


                int actualNoOfEQPts = 0;
                IIRFilterClass iirFilter = new IIRFilterClass();
                iirFilter.GetEQPoints(freqArr.Length, SignificantDigits, noOfEQPts, ref freqArr, ref gainArr, ref actualNoOfEQPts, ref freqEQPts, ref gainEQPts);
                m_lstEQFreqArr.Clear();
                m_lstEQGrainArr.Clear();
                for (int i = 0; i < actualNoOfEQPts; i++)
                {
                    m_lstEQFreqArr.Add((ushort)freqEQPts[i]);
                    m_lstEQGrainArr.Add(gainEQPts[i]);

                }
                m_equalizerCtl.FreqencyPoints = actualNoOfEQPts;
                //This function will set equlaizer  data accordingly to the EQ points. With false it
                //does not raise FreqGainValuesChanged, so the fir filter graph, coefficients and the
                //simulated resp. graph stay as they are until the points are changed.
                m_equalizerCtl.SetEqualizerData(m_lstEQFreqArr.ToArray(), m_lstEQGrainArr.ToArray(), false);

            }
            catch (Exception ex)
            {
                Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogLevels.Default, obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, "Error in getting EQ points.\r\n", ex.Message, ex.StackTrace);
            }
        }
        #endregion
        /// <summary>
        /// This Class contains the methods for handling the UPLabs with erroneous data
        /// </summary>
        private class ExpParser
        {
            #region private constructor
            private ExpParser()
            {
            }
            #endregion
            #region Public Methods
            /// <summary>
            /// Parses the specified str data.
            /// </summary>
            /// <param name="strData">The str data.</param>
            /// <param name="freqArr">The freq arr.</param>
            /// <param name="gainArr">The gain arr.</param>
            /// <param name="format">The format.</param>
            /// <returns></returns>
            public static bool Parse(String strData, ref double[] freqArr, ref double[] gainArr, ref Audio_Analyzer_Format format)
            {
                if (strData.Contains("dBPa/V") || strData.Contains("dBV/Pa"))
                {
                    format = Audio_Analyzer_Format.UPL16_ABSOLUTE;
                    return parse_upl16_absolute(strData, ref freqArr, ref gainArr);
                }
                else
                    return false;
            }
            #endregion

            #region Private Helper Functions
            /// <summary>
            /// Parses the UPL 16 Format
            /// </summary>
            /// <returns></returns>
            private static bool parse_upl16_absolute(String strData, ref double[] freqArr, ref double[] gainArr)
            {
                StringReader reader = new StringReader(strData);
                List<double> lstFreqArr = new List<double>();
                List<double> lstGainArr = new List<double>();
                // The first two lines of the file are headers and are skipped unread.
                reader.ReadLine();
                reader.ReadLine();

                String strLine = null;
                char[] delimit = { '\t' };
                String[] lineVals;
                while (true)
                {
                    strLine = reader.ReadLine();
                    if (strLine == null) break;
                    lineVals = strLine.Split(delimit, StringSplitOptions.RemoveEmptyEntries);
                    // Only lines with exactly two tab-separated fields are data; one bad number in
                    // such a line fails the whole parse.
                    if (lineVals.GetLength(0) == 2)
                    {
                        double freq = 0;
                        double gain = 0;
                        try
                        {
                            freq = double.Parse(lineVals[0], System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch (Exception ex)
                        {
                            return false;
                        }
                        try
                        {
                            gain = double.Parse(lineVals[1], System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch (Exception ex)
                        {
                            return false;
                        }
                        lstFreqArr.Add(freq);
                        lstGainArr.Add(gain);
                    }
                }
                if (lstFreqArr.Count != lstGainArr.Count)
                    return false;

                freqArr = lstFreqArr.ToArray();
                gainArr = lstGainArr.ToArray();
                return true;
            }
            #endregion
        }
    }
}
