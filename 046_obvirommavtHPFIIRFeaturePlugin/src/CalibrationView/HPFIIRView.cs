/*
 * A WinForms calibration view for an IIR high-pass filter, with m_iirStage fixed at 1, that edits
 * an enable flag, a cut-off and a sample rate on an XML instance rebuilt from binary interface
 * payloads. UpdatePayloadToView merges the stored definitions with incoming payloads into
 * curInstance and repairs oversized data. UpdateUIValuesFromXmlInstance then sets the enable
 * state, fixes the sample rate (given, or inferred by matching the stored coefficients against the
 * preset tables), matches the cut-off and draws the frequency response. User edits write preset
 * values straight into the XML nodes, redraw the graph and call RaiseDataChangedEvent, which
 * serializes the instance through GetPayloadFromView. Tooltips and F1 help are resolved from
 * control paths through GetHelpKeyword.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using GraphControl;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.HelpWindowUtilsNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using static obviro.mm.avt.HPF_IIR_FeaturePlugin.Model.VoiceHPFCoeffs;

namespace obviro.mm.avt.HPF_IIR_FeaturePlugin.CalibrationView
{
    public partial class HPFIIRView : UserControl
    {

        #region member variables
        private const string LOG_TAG = "HPFIIRView";
        private ILogger _logger;
        private IWinformSpecViewHolder _specViewHolder;

        /// <summary>
        /// Definition node per interface ID; UpdatePayloadToView fills clones of these nodes, so a
        /// load leaves the map itself unchanged.
        /// </summary>
        private Dictionary<UInt32, XmlNode> _interfaceIdToDefMap;
        private string _moduleName;
        /// <summary>
        /// Raised by RaiseDataChangedEvent with the payload of every interface in curInstance, not
        /// only the one that changed.
        /// </summary>
        public event Action<HPFIIRView, Dictionary<UInt32, byte[]>> OnCalibrationDataModified;
        /// <summary>
        /// Set only by UpdatePayloadToView; UpdateInstance, GetPayloadFromView and the edit
        /// handlers all read it, so a payload must be loaded before they run.
        /// </summary>
        private XmlNode curInstance = null; //one set calibration data in xml for this module



        //name of the module, e.g. INTENSITY_MOD
        private string m_modName;

        /// <summary>
        /// Filled once at construction by SetChildrenToolTip.
        /// </summary>
        protected ToolTip m_toolTipProvider;

        //utility class instance
        private Utils _utilsInstance;

        /// <summary>
        /// Set by every edit handler and by FixWrongInstance. GetCalibrationViewStatus reports it
        /// as unsaved data, and SetDataComplete or the start of each UpdateUIValuesFromXmlInstance
        /// clears it.
        /// </summary>
        private bool _dataIsModified = false;

        #endregion

        #region fields

        //XML node for VOICE_HPF_FILTER
        private XmlNode m_hpfEnableNode;
        //XML node for HPF_IIR_PARAM
        private XmlNode m_hpfIIRParamNode;

        //preset coeffs = intCoeff (5) + shift_factor (1) = 6
        private Dictionary<String, String> m_presetCoeffs_cur;

        /// <summary>
        /// Stages parsed and drawn: 5 coefficients and 1 shift factor per stage. With 1 stage,
        /// FilterCoeffs needs at least 6 children and NumShiftFactor at least 2, because index 0 of
        /// each sequence is skipped.
        /// </summary>
        private short m_iirStage = 1;

        /// <summary>
        /// True until the first UpdateUIValuesFromXmlInstance ends. It selects the first-load path,
        /// which attaches the control handlers, or the reload path, which detaches and reattaches
        /// them.
        /// </summary>
        private bool isFirstTime = true;

        //Frequency response graphic point
        private Graph m_IIRGraph;
        /// <summary>
        /// Half of it gives the graph's X maximum and the number of response points in
        /// UpdateRespGraphicForCoeffs. It stays 0 until DecideSampleRate or
        /// UpdateXmlInstanceFromUIValues sets it.
        /// </summary>
        private int m_SamplingRate = 0;//this value is decided by calibration data or user's selection
        /// <summary>
        /// Computes the response curve from the scaled coefficients in UpdateRespGraphicForCoeffs.
        /// </summary>
        IIRInterOp.IIRFilterClass m_iirFilter;

        //Filter coeffs and shift factor
        List<int> m_intDesignIIRCoeff = null;
        /// <summary>
        /// UpdateCoeffsFromCalData clears and refills this list and m_intDesignIIRCoeff on each
        /// parse: 5 integer coefficients and 1 shift factor per stage.
        /// </summary>
        List<ushort> m_shiftFactor = null;

        /// <summary>
        /// Holds either the converted first rate passed to the constructor or "unknown". With
        /// "unknown" the rate must come from the stored coefficients or from the user's selection.
        /// </summary>
        private String m_vocSamplerate;
        /// <summary>
        /// Set by freqComboBox_SelectedIndexChanged. A reload outside the DECIDED status skips one
        /// redraw because of it and clears it.
        /// </summary>
        private bool m_rspCurveUpdated = false;//indicate if the response curve has been updated 
        /// <summary>
        /// Only UNKNOWN stops a load from matching the cut-off. DECIDED makes later loads reuse
        /// m_SamplingRate instead of inferring the rate again.
        /// </summary>
        private enum SAMPLERATE_STATUS
        {
            DECIDED = 0,//preset in create view
            FOUND,//preset in open view
            GUESSED,//open view with blank coefficient
            UNKNOWN, //open view but both sr selection and coefficients are blank
        };
        /// <summary>
        /// Set by DecideSampleRate and the two guess methods. UpdateXmlInstanceFromUIValues forces
        /// it to DECIDED whenever a payload is collected.
        /// </summary>
        private SAMPLERATE_STATUS m_srStatus;

        /// <summary>
        /// These two flags choose which rates are offered and accepted. Recording with EVS allows
        /// 8000, 16000, 32000 and 48000, and recording without EVS allows 8000, 16000 and 48000.
        /// Without recording, the list is 8000 and 16000, or all four with EVS.
        /// </summary>
        private bool m_isAudioRecording;
        private bool m_isEVSSupported;

        /// <summary>
        /// Set while the view raises a change event for data it has repaired itself.
        /// </summary>
        private bool _isUpdatingInstance;

        #endregion
        #region constructor
        /// <summary>
        /// Only the first entry of sampleRatesList is read. For recording it must be a rate the
        /// variant supports; otherwise the rate becomes "unknown" and a warning is shown. Any
        /// exception is logged and not rethrown, so the constructor returns with whatever was set
        /// before the failure.
        /// </summary>
        public HPFIIRView(Utils utilsInstance, Dictionary<UInt32, XmlNode> interfaceIdToDefMap, IWinformSpecViewHolder specViewHolder, bool isEVSSupported, string moduleName, List<uint> sampleRatesList, bool isAudioRecording, bool isRTC)
        {
            try
            {
                InitializeComponent();

                _interfaceIdToDefMap = interfaceIdToDefMap;
                _moduleName = moduleName;

                _logger = Logger.Instance;
                _utilsInstance = utilsInstance;
                _specViewHolder = specViewHolder;

                m_modName = moduleName;
                m_toolTipProvider = new ToolTip();
                m_isAudioRecording = isAudioRecording;
                m_isEVSSupported = isEVSSupported;

                // With no rates given, the rate is inferred from the calibration data at load
                // time.
                if (sampleRatesList == null || sampleRatesList.Count == 0)
                {
                    m_vocSamplerate = "unknown";
                }
                else
                {
                    // Outside recording, the first rate is kept without any check; only recording
                    // rates are validated below.
                    m_vocSamplerate = ConverterUtils.ConvertIDUInt32ToStr(sampleRatesList[0]);

                    if (isAudioRecording)
                    {
                        if (m_isEVSSupported) // AudioTX
                        {
                            // For example, 44100 fails this check, so the view falls back to
                            // inferring the rate and shows the warning.
                            if (sampleRatesList[0] != 8000u &&
                                    sampleRatesList[0] != 16000u &&
                                    sampleRatesList[0] != 32000u &&
                                    sampleRatesList[0] != 48000u)
                            {
                                m_vocSamplerate = "unknown";
                                MessageBox.Show("The selected device AFE sampling rate is not supported in voice HPF. Voice HPF only supports 8kHz, 16kHz, 32kHz and 48kHz.", "Warning!!!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            }
                        }
                        else // AudioTX-MulPP
                        {
                            if (sampleRatesList[0] != 8000u &&
                                    sampleRatesList[0] != 16000u &&
                                    sampleRatesList[0] != 48000u)
                            {
                                m_vocSamplerate = "unknown";
                                MessageBox.Show("The selected device AFE sampling rate is not supported in voice HPF. Voice HPF only supports 8kHz, 16kHz and 48kHz.", "Warning!!!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            }
                        }
                    }

                }

                m_iirFilter = new IIRInterOp.IIRFilterClass();
                m_intDesignIIRCoeff = new List<int>();
                m_shiftFactor = new List<ushort>();

                // InitializeUI needs m_vocSamplerate and the two flags set above to build the
                // sample-rate list.
                InitializeUI();
                InitializeToolTipInformation();
            }
            catch (Exception ex)
            {
                _logger.LogEx(LogMsgTypes.Error, LOG_TAG, "Failed to initialize HPF view. Please check the log file for detail information.", ex.Message + "\r\n" + ex.StackTrace);
            }
        }
        #endregion

        #region internal methods

        /// <summary>
        /// Fills the cut-off list from the 8 kHz table's keys, which the handlers later use as keys
        /// into whichever table is current. It also adds the response graph and fills the
        /// sample-rate list. The order of that list is what the SelectedIndex values in the guess
        /// methods rely on.
        /// </summary>
        private void InitializeUI()
        {
            freqComboBox.Items.Clear();

            foreach (String keys in VOICE_HPF_COEFFS.PresetCoeffs_8k.Keys)//the 3 collection contains the same keys
            {
                freqComboBox.Items.Add(keys);
            }

            this.m_IIRGraph = new Graph("Filter Response");
            this.m_IIRGraph.GraphColor = Color.LightSteelBlue;
            this.m_graphCtl.AddGraph(this.m_IIRGraph);

            voiceSRCombobox.Items.Clear();
            // With a known rate the combo holds only that rate and shows it, so no other rate can
            // be chosen.
            if (m_vocSamplerate != "unknown")
            {
                uint sr = ConverterUtils.ConvertIDStrToUInt32(m_vocSamplerate);
                string srSting = sr.ToString();
                voiceSRCombobox.Items.Add(srSting);
                voiceSRCombobox.Text = srSting;
            }
            else if (m_isAudioRecording)
            {

                if (m_isEVSSupported) // AudioTX
                {
                    this.voiceSRCombobox.Items.AddRange(new object[] { "8000", "16000", "32000", "48000" });
                }
                else // AudioTX-MulPP
                {
                    this.voiceSRCombobox.Items.AddRange(new object[] { "8000", "16000", "48000" });
                }

            }
            else
            {
                // Outside recording, EVS support adds 32000 and 48000, the same tables
                // GuessSamplerateForVoiceCase checks only with EVS.
                if (!m_isEVSSupported)
                {
                    this.voiceSRCombobox.Items.AddRange(new object[] { "8000", "16000" });
                }
                else
                {
                    this.voiceSRCombobox.Items.AddRange(new object[] { "8000", "16000", "32000", "48000" });
                }
                
            }
        }

        /// <summary>
        /// Any "1" in the first child's value checks the box: "0x01" checks it and "0x00" clears
        /// it. The cut-off and rate combos are enabled to match. If the node or attribute is
        /// missing, the exception is ignored and the controls keep their state.
        /// </summary>
        private void DecideEnableFlag()
        {
            try
            {
                string hexStr = m_hpfEnableNode.FirstChild.Attributes["value"].Value;
                enableCheckBox.Checked = hexStr.Contains("1") ? true : false;
                if (enableCheckBox.Checked)
                {
                    freqComboBox.Enabled = true;
                    voiceSRCombobox.Enabled = true;
                }
                else
                {
                    freqComboBox.Enabled = false;
                    voiceSRCombobox.Enabled = false;
                }
            }
            catch (Exception)
            { //a missing flag is not an error case
            }
        }

        /// <summary>
        /// A known rate is looked up directly with GetPresetCoeffs, which also fills m_SamplingRate
        /// by reference. Otherwise the rate is inferred from the stored coefficients, with separate
        /// rules for recording and voice.
        /// </summary>
        private void DecideSampleRate()
        {
            if (m_vocSamplerate != "unknown")
            {
                m_presetCoeffs_cur = VOICE_HPF_COEFFS.GetPresetCoeffs(m_vocSamplerate, ref m_SamplingRate);
                m_srStatus = SAMPLERATE_STATUS.DECIDED;
            }
            else if (m_isAudioRecording)
            {
                GuessSamplerateForAudioRecording();
            }
            else
            {
                GuessSamplerateForVoiceCase();
            }
        }

        /// <summary>
        /// Compares the stored coefficient string with every entry of each preset table and records
        /// matches as bits: 8 for 48k, 4 for 32k, 2 for 16k and 1 for 8k. The 48k and 32k tables
        /// are tried only with EVS support.
        /// </summary>
        private void GuessSamplerateForVoiceCase()
        {
            try
            {
                XmlNode coeffSeqNode = m_hpfIIRParamNode.SelectSingleNode("CONFIG_ELEMENT_SEQUENCE[@name='FilterCoeffs']");
                // A space follows each stored value, including the last one. A preset therefore
                // matches only if its string has exactly this form and the same hex or decimal
                // spelling.
                String coeffs = "";
                foreach (XmlNode childNode in coeffSeqNode)
                {
                    if (childNode.Name == "SEQUENCE_ELEMENT")
                    {
                        coeffs += childNode.Attributes["value"].Value + " ";
                    }
                }
                int matchCnt = 0;
                if (m_isEVSSupported)//AudioTX
                {
                    foreach (String key in VOICE_HPF_COEFFS.PresetCoeffs_48k.Keys)
                    {
                        String coeffTemp = "";
                        VOICE_HPF_COEFFS.PresetCoeffs_48k.TryGetValue(key, out coeffTemp);
                        if (coeffTemp == coeffs)
                        {
                            // The break makes each table add its bit at most once, so matchCnt
                            // stays within 0 to 15 and shows which tables hold these exact
                            // coefficients.
                            matchCnt += 8;
                            break;
                        }
                    }
                    foreach (String key in VOICE_HPF_COEFFS.PresetCoeffs_32k.Keys)
                    {
                        String coeffTemp = "";
                        VOICE_HPF_COEFFS.PresetCoeffs_32k.TryGetValue(key, out coeffTemp);//some value is a number string e.g. "200" will never exist in the preset coeff collections
                        if (coeffTemp == coeffs)
                        {
                            matchCnt += 4;
                            break;
                        }
                    }
                }

                foreach (String key in VOICE_HPF_COEFFS.PresetCoeffs_16k.Keys)
                {
                    String coeffTemp = "";
                    VOICE_HPF_COEFFS.PresetCoeffs_16k.TryGetValue(key, out coeffTemp);
                    if (coeffTemp == coeffs)
                    {
                        matchCnt += 2;
                        break;
                    }
                }
                foreach (String key in VOICE_HPF_COEFFS.PresetCoeffs_8k.Keys)
                {
                    String coeffTemp = "";
                    VOICE_HPF_COEFFS.PresetCoeffs_8k.TryGetValue(key, out coeffTemp);
                    if (coeffTemp == coeffs)
                    {
                        matchCnt += 1;
                        break;
                    }
                }
                // A match only in 8k or only in 16k (1 or 2) counts as FOUND. Any other
                // combination is GUESSED and shows label3. With several matches the lowest set bit
                // decides: 6 (16k and 32k) picks 16000, 12 (32k and 48k) picks 32000, and any odd
                // value picks 8000.
                switch (matchCnt)
                {
                    // With no match the view falls back to 8000 and the first list entry, makes
                    // the rate combo visible, logs the coefficients and asks the user. The caller
                    // then skips the cut-off match because the status is UNKNOWN.
                    case 0:
                        {
                            m_srStatus = SAMPLERATE_STATUS.UNKNOWN;
                            if (!voiceSRCombobox.Visible)
                            {
                                label2.Visible = true;
                                voiceSRCombobox.Visible = true;
                            }
                            // These indices assume InitializeUI's unknown-rate list: 0=8000,
                            // 1=16000, 2=32000, 3=48000. Without EVS, matchCnt is at most 3, so
                            // only indices 0 and 1 occur.
                            voiceSRCombobox.SelectedIndex = 0;

                            m_presetCoeffs_cur = VOICE_HPF_COEFFS.PresetCoeffs_8k;
                            m_SamplingRate = 8000;

                            _logger.Log(LogMsgTypes.Error, LOG_TAG, "VOICE_HPF_FILTER coeffs are invalid: " + coeffs);
                            MessageBox.Show("Cannot decide voice samplerate. Please select voice sampling rate and cut-off.", "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        break;
                    case 1:
                        {
                            m_srStatus = SAMPLERATE_STATUS.FOUND;
                            m_presetCoeffs_cur = VOICE_HPF_COEFFS.PresetCoeffs_8k;
                            m_SamplingRate = 8000;
                            voiceSRCombobox.SelectedIndex = 0;
                        }
                        break;
                    case 2:
                        {
                            m_srStatus = SAMPLERATE_STATUS.FOUND;
                            m_presetCoeffs_cur = VOICE_HPF_COEFFS.PresetCoeffs_16k;
                            m_SamplingRate = 16000;
                            voiceSRCombobox.SelectedIndex = 1;
                        }
                        break;
                    case 3:
                        {
                            m_srStatus = SAMPLERATE_STATUS.GUESSED;
                            m_presetCoeffs_cur = VOICE_HPF_COEFFS.PresetCoeffs_8k;
                            m_SamplingRate = 8000;
                            voiceSRCombobox.SelectedIndex = 0;
                            label3.Visible = true;

                        }
                        break;
                    // Reached only with EVS support, where index 2 is "32000".
                    case 4:
                        {
                            m_srStatus = SAMPLERATE_STATUS.GUESSED;
                            m_presetCoeffs_cur = VOICE_HPF_COEFFS.PresetCoeffs_32k;
                            m_SamplingRate = 32000;
                            voiceSRCombobox.SelectedIndex = 2;
                            label3.Visible = true;

                        }
                        break;
                    case 5:
                        {
                            m_srStatus = SAMPLERATE_STATUS.GUESSED;
                            m_presetCoeffs_cur = VOICE_HPF_COEFFS.PresetCoeffs_8k;
                            m_SamplingRate = 8000;
                            voiceSRCombobox.SelectedIndex = 0;
                            label3.Visible = true;

                        }
                        break;
                    case 6:
                        {
                            m_srStatus = SAMPLERATE_STATUS.GUESSED;
                            m_presetCoeffs_cur = VOICE_HPF_COEFFS.PresetCoeffs_16k;
                            m_SamplingRate = 16000;
                            voiceSRCombobox.SelectedIndex = 1;
                            label3.Visible = true;

                        }
                        break;
                    case 7:
                        {
                            m_srStatus = SAMPLERATE_STATUS.GUESSED;
                            m_presetCoeffs_cur = VOICE_HPF_COEFFS.PresetCoeffs_8k;
                            m_SamplingRate = 8000;
                            voiceSRCombobox.SelectedIndex = 0;
                            label3.Visible = true;

                        }
                        break;
                    case 8:
                        {


                            m_srStatus = SAMPLERATE_STATUS.GUESSED;
                            m_presetCoeffs_cur = VOICE_HPF_COEFFS.PresetCoeffs_48k;
                            m_SamplingRate = 48000;
                            voiceSRCombobox.SelectedIndex = 3;
                            label3.Visible = true;


                        }
                        break;
                    case 9:
                        {
                            m_srStatus = SAMPLERATE_STATUS.GUESSED;
                            m_presetCoeffs_cur = VOICE_HPF_COEFFS.PresetCoeffs_8k;
                            m_SamplingRate = 8000;
                            voiceSRCombobox.SelectedIndex = 0;
                            label3.Visible = true;

                        }
                        break;
                    case 10:
                        {
                            m_srStatus = SAMPLERATE_STATUS.GUESSED;
                            m_presetCoeffs_cur = VOICE_HPF_COEFFS.PresetCoeffs_16k;
                            m_SamplingRate = 16000;
                            voiceSRCombobox.SelectedIndex = 1;
                            label3.Visible = true;

                        }
                        break;
                    case 11:
                        {
                            m_srStatus = SAMPLERATE_STATUS.GUESSED;
                            m_presetCoeffs_cur = VOICE_HPF_COEFFS.PresetCoeffs_8k;
                            m_SamplingRate = 8000;
                            voiceSRCombobox.SelectedIndex = 0;
                            label3.Visible = true;

                        }
                        break;
                    case 12:
                        {
                            m_srStatus = SAMPLERATE_STATUS.GUESSED;
                            m_presetCoeffs_cur = VOICE_HPF_COEFFS.PresetCoeffs_32k;
                            m_SamplingRate = 32000;
                            voiceSRCombobox.SelectedIndex = 2;
                            label3.Visible = true;

                        }
                        break;
                    case 13:
                        {
                            m_srStatus = SAMPLERATE_STATUS.GUESSED;
                            m_presetCoeffs_cur = VOICE_HPF_COEFFS.PresetCoeffs_8k;
                            m_SamplingRate = 8000;
                            voiceSRCombobox.SelectedIndex = 0;
                            label3.Visible = true;

                        }
                        break;
                    case 14:
                        {
                            m_srStatus = SAMPLERATE_STATUS.GUESSED;
                            m_presetCoeffs_cur = VOICE_HPF_COEFFS.PresetCoeffs_16k;
                            m_SamplingRate = 16000;
                            voiceSRCombobox.SelectedIndex = 1;
                            label3.Visible = true;

                        }
                        break;
                    case 15:
                        {
                            m_srStatus = SAMPLERATE_STATUS.GUESSED;
                            m_presetCoeffs_cur = VOICE_HPF_COEFFS.PresetCoeffs_8k;
                            m_SamplingRate = 8000;
                            voiceSRCombobox.SelectedIndex = 0;
                            label3.Visible = true;

                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                // Any exception in the try, such as a missing FilterCoeffs sequence, ends the
                // guess with m_srStatus and m_presetCoeffs_cur unchanged. Before any assignment,
                // m_srStatus holds DECIDED, the enum's zero value.
                _logger.LogEx(LogMsgTypes.Error, LOG_TAG, "Failed to guess HPF samplerate for received data: " + m_hpfIIRParamNode.Attributes["hexStr"].Value, e.Message + "\r\n" + e.StackTrace);
            }
        }

        /// <summary>
        /// Tries the 48k table, then 16k, then 8k, and stops at the first table holding the exact
        /// coefficient string; 32k is never tried. A match is FOUND. No match is UNKNOWN, with the
        /// same 8000 fallback as the voice case.
        /// </summary>
        private void GuessSamplerateForAudioRecording()
        {
            try
            {
                XmlNode coeffSeqNode = m_hpfIIRParamNode.SelectSingleNode("CONFIG_ELEMENT_SEQUENCE[@name='FilterCoeffs']");
                String coeffs = "";
                foreach (XmlNode childNode in coeffSeqNode)
                {
                    if (childNode.Name == "SEQUENCE_ELEMENT")
                    {
                        coeffs += childNode.Attributes["value"].Value + " ";
                    }
                }

                Boolean bFindMatchingSR = false;
                foreach (String key in VOICE_HPF_COEFFS.PresetCoeffs_48k.Keys)
                {
                    String coeffTemp = "";
                    VOICE_HPF_COEFFS.PresetCoeffs_48k.TryGetValue(key, out coeffTemp);
                    if (coeffTemp == coeffs)
                    {
                        m_srStatus = SAMPLERATE_STATUS.FOUND;
                        m_presetCoeffs_cur = VOICE_HPF_COEFFS.PresetCoeffs_48k;
                        m_SamplingRate = 48000;
                        // Chosen by text because 48000 is at index 3 with EVS but at index 2
                        // without it. 16000 and 8000 are at indices 1 and 0 in both lists.
                        voiceSRCombobox.SelectedItem = "48000";
                        bFindMatchingSR = true;
                        break;
                    }
                }

                if (!bFindMatchingSR)
                {
                    foreach (String key in VOICE_HPF_COEFFS.PresetCoeffs_16k.Keys)
                    {
                        String coeffTemp = "";
                        VOICE_HPF_COEFFS.PresetCoeffs_16k.TryGetValue(key, out coeffTemp);
                        if (coeffTemp == coeffs)
                        {
                            m_srStatus = SAMPLERATE_STATUS.FOUND;
                            m_presetCoeffs_cur = VOICE_HPF_COEFFS.PresetCoeffs_16k;
                            m_SamplingRate = 16000;
                            voiceSRCombobox.SelectedIndex = 1;
                            bFindMatchingSR = true;
                            break;
                        }
                    }
                }

                if (!bFindMatchingSR)
                {
                    foreach (String key in VOICE_HPF_COEFFS.PresetCoeffs_8k.Keys)
                    {
                        String coeffTemp = "";
                        VOICE_HPF_COEFFS.PresetCoeffs_8k.TryGetValue(key, out coeffTemp);
                        if (coeffTemp == coeffs)
                        {
                            m_srStatus = SAMPLERATE_STATUS.FOUND;
                            m_presetCoeffs_cur = VOICE_HPF_COEFFS.PresetCoeffs_8k;
                            m_SamplingRate = 8000;
                            voiceSRCombobox.SelectedIndex = 0;
                            bFindMatchingSR = true;
                            break;
                        }
                    }
                }

                if (!bFindMatchingSR)
                {
                    m_srStatus = SAMPLERATE_STATUS.UNKNOWN;
                    if (!voiceSRCombobox.Visible)
                    {
                        label2.Visible = true;
                        voiceSRCombobox.Visible = true;
                    }
                    voiceSRCombobox.SelectedIndex = 0;

                    m_presetCoeffs_cur = VOICE_HPF_COEFFS.PresetCoeffs_8k;
                    m_SamplingRate = 8000;

                    _logger.Log(LogMsgTypes.Error, LOG_TAG, "VOICE_HPF_FILTER coeffs are invalid: " + coeffs);
                    MessageBox.Show("Cannot decide samplerate. Please check the log window for more information.", "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch (Exception e)
            {
                _logger.LogEx(LogMsgTypes.Error, LOG_TAG, "Failed to guess HPF samplerate for received data: " + m_hpfIIRParamNode.Attributes["hexStr"].Value, e.Message + "\r\n" + e.StackTrace);
            }
            return;
        }

        /// <summary>
        /// Looks for the stored coefficient string among the values of m_presetCoeffs_cur and
        /// selects that key as the cut-off. It returns false when nothing matches or reading fails,
        /// and the callers then skip parsing, drawing and attribute writes.
        /// </summary>
        private Boolean DecideCutOffFreq()
        {
            bool ret = true;
            try
            {
                XmlNode coeffSeqNode = m_hpfIIRParamNode.SelectSingleNode("CONFIG_ELEMENT_SEQUENCE[@name='FilterCoeffs']");
                String coeffs = "";
                foreach (XmlNode childNode in coeffSeqNode)
                {
                    if (childNode.Name == "SEQUENCE_ELEMENT")
                    {
                        coeffs += childNode.Attributes["value"].Value + " ";
                    }
                }

                bool bFindMatch = false;
                foreach (String key in m_presetCoeffs_cur.Keys)
                {
                    String coeffTemp = "";
                    m_presetCoeffs_cur.TryGetValue(key, out coeffTemp);
                    // This changes freqComboBox, but its handler is detached during loads, so no
                    // coefficients are written back.
                    if (coeffTemp == coeffs)
                    {
                        freqComboBox.SelectedItem = key;
                        bFindMatch = true;
                        break;
                    }
                }

                if (!bFindMatch)
                {
                    _logger.Log(LogMsgTypes.Error, LOG_TAG, "VOICE_HPF_FILTER coeffs are invalid: " + coeffs);

                    string message = "";
                    // Only the DECIDED status gets an explanation. In the FOUND and GUESSED states
                    // the message box appears with empty text.
                    if (m_srStatus == SAMPLERATE_STATUS.DECIDED)
                    {
                        message = "Cannot decide cut-off frequency based on calibration data and the voice sampling rate. Please select a cut-off frequency and set data.";
                    }
                    MessageBox.Show(message, "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                    //below code reserved for those cutoff with 1 stage case
                    freqComboBox.Text = "";

                    //clear graph
                    this.m_IIRGraph.ClearPoints();
                    // Clearing the graph keeps the previous instance's curve from being shown for
                    // data whose cut-off is unknown.
                    m_graphCtl.Invalidate();
                    m_graphCtl.Refresh();

                    ret = false;
                }
            }
            catch (Exception e)
            {
                _logger.Log(LogMsgTypes.Error, LOG_TAG, e.Message + "\r\n" + e.StackTrace);
                MessageBox.Show("Cannot decide cut-off frequency.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Writes "0x01" or "0x00" into the enable node's first child and enables or disables both
        /// combos to match. It then marks the view modified and publishes the payloads.
        /// </summary>
        private void enableCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            //decide hex string
            ((XmlElement)m_hpfEnableNode.FirstChild).SetAttribute("value", (enableCheckBox.Checked ? "0x01" : "0x00"));

            if (enableCheckBox.Checked)
            {
                freqComboBox.Enabled = true;
                voiceSRCombobox.Enabled = true;
            }
            else
            {
                freqComboBox.Enabled = false;
                voiceSRCombobox.Enabled = false;
            }

            _dataIsModified = true;

            RaiseDataChangedEvent();
        }

        /// <summary>
        /// Needs curInstance. The instance is repaired first, then the enable and filter-parameter
        /// nodes are looked up by I_id; either lookup yields null if the instance lacks that
        /// interface.
        /// </summary>
        public void UpdateInstance()
        {
            //fix wrong instance if old application wrote wrong data
            FixWrongInstance(curInstance);

            m_hpfEnableNode = curInstance.SelectSingleNode("INTERFACE[@I_id='0x00010E00']");
            m_hpfIIRParamNode = curInstance.SelectSingleNode("INTERFACE[@I_id='0x00010E09']");
        }

        /// <summary>
        /// Switches the current preset table to the chosen rate. If a cut-off is already shown, it
        /// rewrites FilterCoeffs with that cut-off's preset for the new rate and redraws.
        /// m_SamplingRate is not set here; UpdateXmlInstanceFromUIValues sets it when
        /// RaiseDataChangedEvent collects the payload.
        /// </summary>
        private void voiceSRCombobox_SelectedIndexChanged(object sender, EventArgs e)
        {
            //find the proper coefficients based on samplerate and cut-off freq
            Dictionary<String, String> coeffs_presets = null;
            int sr = 8000;
            if (voiceSRCombobox.Text == "8000")
            {
                coeffs_presets = VOICE_HPF_COEFFS.PresetCoeffs_8k;
                sr = 8000;
            }
            else if (voiceSRCombobox.Text == "16000")
            {
                coeffs_presets = VOICE_HPF_COEFFS.PresetCoeffs_16k;
                sr = 16000;
            }
            else if (voiceSRCombobox.Text == "32000")
            {
                coeffs_presets = VOICE_HPF_COEFFS.PresetCoeffs_32k;
                sr = 32000;
            }
            else if (voiceSRCombobox.Text == "48000")
            {
                coeffs_presets = VOICE_HPF_COEFFS.PresetCoeffs_48k;
                sr = 48000;
            }
            m_presetCoeffs_cur = coeffs_presets;

            String cutOffFreq = freqComboBox.Text;
            if (cutOffFreq != "")
            {
                String coeffs = "";
                coeffs_presets.TryGetValue(cutOffFreq, out coeffs);
                // Each space-separated preset value overwrites one child, starting at index 1 so
                // the element at index 0 is kept; a 5-value preset rewrites children 1 to 5.
                String[] coeffsSplit = coeffs.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                XmlNode coeffSeqNode = m_hpfIIRParamNode.SelectSingleNode("CONFIG_ELEMENT_SEQUENCE[@name='FilterCoeffs']");
                //for 3 stage IIR, coefficients number = 3 * 6 = 18
                int index = 1; //index 0 for "FilterCoeffs"
                foreach (String coeff in coeffsSplit)
                {
                    ((XmlElement)coeffSeqNode.ChildNodes[index]).SetAttribute("value", coeff);
                    index++;
                }

                //update value range for Alpha2 and N_Alpha in internal instance m_intDesignIIRCoeff
                UpdateCoeffsFromCalData();
                //send int n_cCoeffIIR[5][MAX_NO_OF_STAGES], int n_cNum_Shift_Factors[];
                UpdateRespGraphicForCoeffs(sr);

                _dataIsModified = true;

                RaiseDataChangedEvent();
            }

            // The user has now picked a rate, so the undetectable-rate note is hidden whether or
            // not a cut-off was applied.
            label3.Visible = false;
        }

        /// <summary>
        /// Turns each stage's fixed-point values into doubles, asks m_iirFilter for the response
        /// and replots m_IIRGraph up to Nyquist. UpdateCoeffsFromCalData must already have filled 5
        /// coefficients and 1 shift factor per stage.
        /// </summary>
        private void UpdateRespGraphicForCoeffs(int samplerate)
        {
            double sampleRate = samplerate;
            // The X axis ends at Nyquist: 16000 gives 8000 Hz.
            m_graphCtl.XMax = samplerate / 2.0;

            double gain = 1.0;
            // Half the rate gives the point count; 48000 gives 24000, which still fits in a short.
            short origNumPoints = (short)(samplerate /2);
            double[] orig_IIRCoeffs = new double[m_iirStage * 6];//6 for 3 shift + 3 alphan
            bool single = m_iirStage == 1? true:false;

            int indx = 0;
            int _i, inner_index;
            for (_i = 0; _i < m_iirStage; _i++)
            {
                inner_index = single ? 0 : _i;//0 * 6
                // The first three values of a stage are divided by 2^(32 - shift) and the last two
                // by 2^30, and slot 3 is fixed at 1.0. For example, with shift 3 a stored
                // 536870912 becomes 536870912 / 2^29 = 1.0.
                orig_IIRCoeffs[inner_index * 6] = m_intDesignIIRCoeff[indx++] / (Math.Pow(2, 32 - m_shiftFactor[_i]));
                orig_IIRCoeffs[inner_index * 6 + 1] = m_intDesignIIRCoeff[indx++] / (Math.Pow(2, 32 - m_shiftFactor[_i]));
                orig_IIRCoeffs[inner_index * 6 + 2] = m_intDesignIIRCoeff[indx++] / (Math.Pow(2, 32 - m_shiftFactor[_i]));
                orig_IIRCoeffs[inner_index * 6 + 3] = 1.0;//norm factor
                orig_IIRCoeffs[inner_index * 6 + 4] = m_intDesignIIRCoeff[indx++] / (Math.Pow(2, 30));
                orig_IIRCoeffs[inner_index * 6 + 5] = m_intDesignIIRCoeff[indx++] / (Math.Pow(2, 30));
            }

            double[] fil_resp = new double[origNumPoints];
            double[] Freqhz = new double[origNumPoints];
            m_iirFilter.GetFreqRespForCoeffs(ref orig_IIRCoeffs, gain, ref m_iirStage, origNumPoints,
                sampleRate, ref fil_resp, ref Freqhz);

            Graph freqGraph = this.m_IIRGraph;
            freqGraph.ClearPoints();

            for (int i = 0; i < origNumPoints; i++)
            {
                // Points past Nyquist are dropped, so the plot ends at XMax.
                if (Freqhz[i] > (samplerate / 2))
                {
                    break;
                }
                freqGraph.AddPoint(new PlotPoint(Freqhz[i], fil_resp[i]));
            }
            m_graphCtl.Invalidate();
            m_graphCtl.Refresh();
        }

        /// <summary>
        /// Reads m_iirStage × 5 coefficients and m_iirStage shift factors from the XML, skipping
        /// index 0 of each sequence. Values starting with "0x" are parsed as hex and all others as
        /// decimal. A bad value throws FormatException or OverflowException to the caller and
        /// leaves the lists partly filled.
        /// </summary>
        private void UpdateCoeffsFromCalData()
        {
            XmlNode coeffSeqNode = m_hpfIIRParamNode.SelectSingleNode("CONFIG_ELEMENT_SEQUENCE[@name='FilterCoeffs']");
            XmlNode shiftSeqNode = m_hpfIIRParamNode.SelectSingleNode("CONFIG_ELEMENT_SEQUENCE[@name='NumShiftFactor']");

            m_intDesignIIRCoeff.Clear();
            m_shiftFactor.Clear();

            for (int i = 0; i < m_iirStage; ++i)
            {
                for (int j = 0; j < 5; ++j)
                {
                    // Stage i reads coefficient children 5i+1 to 5i+5 and shift child i+1, so one
                    // stage reads children 1 to 5 and child 1.
                    int index = j + i * 5;
                    string str_data = coeffSeqNode.ChildNodes[index + 1].Attributes["value"].Value;
                    if (str_data.StartsWith("0x"))
                    {
                        // Eight hex digits with the top bit set parse to a negative int:
                        // "0xFFFFFFFF" gives -1.
                        m_intDesignIIRCoeff.Add(int.Parse(str_data.Substring(2), System.Globalization.NumberStyles.HexNumber));
                    }
                    else
                    {
                        m_intDesignIIRCoeff.Add(int.Parse(str_data));
                    }
                }

                String shift = shiftSeqNode.ChildNodes[i + 1].Attributes["value"].Value;
                if (shift.StartsWith("0x"))
                {
                    m_shiftFactor.Add(ushort.Parse(shift.Substring(2), System.Globalization.NumberStyles.HexNumber));
                }
                else
                {
                    m_shiftFactor.Add(ushort.Parse(shift));
                }
            }
        }

        /// <summary>
        /// Writes the chosen cut-off's preset coefficients at the current rate into FilterCoeffs,
        /// reparses them, redraws and publishes the payloads. The key must exist in
        /// m_presetCoeffs_cur; the list was filled from the 8 kHz keys.
        /// </summary>
        private void freqComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            //fill the calibration with the selected combination
            String cutOffFreq = ((ComboBox)sender).Text;
            String coeffs = "";
            m_presetCoeffs_cur.TryGetValue(cutOffFreq, out coeffs);

            String[] coeffsSplit = coeffs.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            XmlNode coeffSeqNode = m_hpfIIRParamNode.SelectSingleNode("CONFIG_ELEMENT_SEQUENCE[@name='FilterCoeffs']");

            //for 3 stage IIR, coefficients number = 3 * 6 = 18
            int index = 1; //0 for "FilterCoeffs"
            foreach (String coeff in coeffsSplit)
            {
                ((XmlElement)coeffSeqNode.ChildNodes[index]).SetAttribute("value", coeff);
                index++;
            }

            //update value range for Alpha2 and N_Alpha in internal instance m_intDesignIIRCoeff
            UpdateCoeffsFromCalData();
            //send int n_cCoeffIIR[5][MAX_NO_OF_STAGES], int n_cNum_Shift_Factors[];
            int sr = m_SamplingRate;
            // A rate fixed at construction is used as is. Otherwise the rate shown in the combo is
            // parsed, because m_SamplingRate may still hold a guess.
            if (m_vocSamplerate == "unknown")
            {
                sr = int.Parse(voiceSRCombobox.Text);
            }
            UpdateRespGraphicForCoeffs(sr);

            _dataIsModified = true;
            RaiseDataChangedEvent();

            // Tells the next non-DECIDED reload that the curve already matches these coefficients,
            // so it skips one redraw.
            m_rspCurveUpdated = true;
        }

        /// <summary>
        /// Loads curInstance into the controls. The first call sets everything from the data and
        /// then attaches the handlers. Later calls detach them, refresh and reattach them, so
        /// selections made here never fire handlers that would write to the XML or raise events.
        /// </summary>
        private void UpdateUIValuesFromXmlInstance()
        {
            // A new instance replaces any unsaved edits, so the modified flag is cleared.
            if (_dataIsModified)
            {
                _dataIsModified = false;
            }

            //update HPF_IIR_PARAM node in Xml
            UpdateInstance();

            if (isFirstTime)
            {

                DecideEnableFlag();
                //decide the volting samplerate
                DecideSampleRate();
                // With UNKNOWN the cut-off is left to the user: nothing is parsed or drawn.
                if (m_srStatus != SAMPLERATE_STATUS.UNKNOWN)
                {
                    if (DecideCutOffFreq())
                    {
                        UpdateCoeffsFromCalData();
                        // After the cut-off matches, the stored coefficients are parsed and drawn
                        // at the chosen rate. The parameter node then gets cutOffFreq, and
                        // sampleRate when recording, from the controls.
                        UpdateRespGraphicForCoeffs(m_SamplingRate);
                        ((XmlElement)m_hpfIIRParamNode).SetAttribute("cutOffFreq", freqComboBox.Text);
                        //set voice samplerate in VOICE_HPF_IIR_PARAM
                        if(m_isAudioRecording)
                        {
                            ((XmlElement)m_hpfIIRParamNode).SetAttribute("sampleRate", voiceSRCombobox.Text);
                        }
                    }
                }
                // Attached only here, after the first load, because the designer code does not
                // wire these three events.
                enableCheckBox.CheckedChanged += (enableCheckBox_CheckedChanged);
                freqComboBox.SelectedIndexChanged += (freqComboBox_SelectedIndexChanged);
                voiceSRCombobox.SelectedIndexChanged += (voiceSRCombobox_SelectedIndexChanged);
                isFirstTime = false;
                return;
            }
            enableCheckBox.CheckedChanged -= (enableCheckBox_CheckedChanged);
            voiceSRCombobox.SelectedIndexChanged -= (voiceSRCombobox_SelectedIndexChanged);
            freqComboBox.SelectedIndexChanged -= (freqComboBox_SelectedIndexChanged);
            //update enableCheckBox
            DecideEnableFlag();

            // Once DECIDED, whether at construction or by an earlier payload collection, the rate
            // is not inferred again: the table follows m_SamplingRate and only the cut-off is
            // matched. A rate outside the four values keeps the previous table.
            if (m_srStatus == SAMPLERATE_STATUS.DECIDED)
            {
                if (m_SamplingRate == 8000)
                {
                    m_presetCoeffs_cur = VOICE_HPF_COEFFS.PresetCoeffs_8k;
                }
                else if (m_SamplingRate == 16000)
                {
                    m_presetCoeffs_cur = VOICE_HPF_COEFFS.PresetCoeffs_16k;
                }
                else if (m_SamplingRate == 32000)
                {
                    m_presetCoeffs_cur = VOICE_HPF_COEFFS.PresetCoeffs_32k;
                }
                else if (m_SamplingRate == 48000)
                {
                    m_presetCoeffs_cur = VOICE_HPF_COEFFS.PresetCoeffs_48k;
                }
                if (DecideCutOffFreq())
                {
                    UpdateCoeffsFromCalData();
                    UpdateRespGraphicForCoeffs(m_SamplingRate);
                    ((XmlElement)m_hpfIIRParamNode).SetAttribute("cutOffFreq", freqComboBox.Text);
                    //set voice samplerate in VOICE_HPF_IIR_PARAM
                    if (m_isAudioRecording)
                    {
                        ((XmlElement)m_hpfIIRParamNode).SetAttribute("sampleRate", voiceSRCombobox.Text);
                    }
                }
            }
            else
            {
                //decide the volting samplerate
                DecideSampleRate();
                // Otherwise the rate is inferred again from the new data, as on the first load.
                if (m_srStatus != SAMPLERATE_STATUS.UNKNOWN)
                {
                    if (DecideCutOffFreq())
                    {
                        // When freqComboBox_SelectedIndexChanged has already drawn this curve, the
                        // flag is cleared instead of redrawing.
                        if (!m_rspCurveUpdated)
                        {
                            UpdateCoeffsFromCalData();
                            UpdateRespGraphicForCoeffs(m_SamplingRate);
                        }
                        else
                        {
                            m_rspCurveUpdated = false;
                        }
                        ((XmlElement)m_hpfIIRParamNode).SetAttribute("cutOffFreq", freqComboBox.Text);
                        //set voice samplerate in VOICE_HPF_IIR_PARAM
                        if (m_isAudioRecording)
                        {
                            ((XmlElement)m_hpfIIRParamNode).SetAttribute("sampleRate", voiceSRCombobox.Text);
                        }
                    }
                }
            }
            enableCheckBox.CheckedChanged += (enableCheckBox_CheckedChanged);
            voiceSRCombobox.SelectedIndexChanged += (voiceSRCombobox_SelectedIndexChanged);
            freqComboBox.SelectedIndexChanged += (freqComboBox_SelectedIndexChanged);
        }

        /// <summary>
        /// Treats the rate shown in voiceSRCombobox as final: the status becomes DECIDED, and the
        /// table and m_SamplingRate follow the text. cutOffFreq, plus sampleRate when recording, is
        /// written to the parameter node. Coefficients are not written here, since the handlers
        /// already put them in the XML. Text outside the four rates keeps the table and rate but
        /// still sets DECIDED.
        /// </summary>
        private void UpdateXmlInstanceFromUIValues()
        {
            label3.Visible = false;
            m_srStatus = SAMPLERATE_STATUS.DECIDED;
            if (voiceSRCombobox.Text == "8000")
            {
                m_presetCoeffs_cur = VOICE_HPF_COEFFS.PresetCoeffs_8k;
                m_SamplingRate = 8000;
            }
            else if (voiceSRCombobox.Text == "16000")
            {
                m_presetCoeffs_cur = VOICE_HPF_COEFFS.PresetCoeffs_16k;
                m_SamplingRate = 16000;
            }
            else if (voiceSRCombobox.Text == "32000")
            {
                m_presetCoeffs_cur = VOICE_HPF_COEFFS.PresetCoeffs_32k;
                m_SamplingRate = 32000;
            }
            else if (voiceSRCombobox.Text == "48000")
            {
                m_presetCoeffs_cur = VOICE_HPF_COEFFS.PresetCoeffs_48k;
                m_SamplingRate = 48000;
            }
            ((XmlElement)m_hpfIIRParamNode).SetAttribute("cutOffFreq", freqComboBox.Text);
            //set voice samplerate in VOICE_HPF_IIR_PARAM
            if (m_isAudioRecording)
            {
                ((XmlElement)m_hpfIIRParamNode).SetAttribute("sampleRate", voiceSRCombobox.Text);
            }
        }

        #region fix wrong instance when there is one old version of GUI
        /// <summary>
        /// Shrinks, in place, a parameter interface whose hexStr is longer than 56 characters to
        /// the one-stage layout, then marks the data modified, publishes it and tells the user.
        /// Instances without that interface, or with a hexStr of 56 characters or fewer, are left
        /// alone.
        /// </summary>
        private void FixWrongInstance(XmlNode instance)
        {
            XmlNode hpfIIRParamNode = instance.SelectSingleNode("INTERFACE[@I_id='0x00010E09']");//VOICE_HPF_IIR_PARAM
            if (hpfIIRParamNode != null)
            {
                string hexStr = hpfIIRParamNode.Attributes["hexStr"].Value;
                if (hexStr.Length > 56)
                {
                    // The result is "01", the 46 characters from offset 2, and "02000000": 2 + 46
                    // + 8 = 56 characters, the limit the check above uses.
                    hexStr = "01" + hexStr.Substring(2, 46) + "02000000";
                    ((XmlElement)hpfIIRParamNode).SetAttribute("hexStr", hexStr);
                    ((XmlElement)hpfIIRParamNode.FirstChild).SetAttribute("value", "0x01");

                    XmlNode coeffSeqNode = hpfIIRParamNode.SelectSingleNode("CONFIG_ELEMENT_SEQUENCE[@name='FilterCoeffs']");
                    if (coeffSeqNode != null)
                    {
                        ((XmlElement)coeffSeqNode.FirstChild).SetAttribute("value", "5");
                        // Keeps children 0 to 5: the leading element, now "5", and five
                        // coefficients, which is what UpdateCoeffsFromCalData reads for one stage.
                        for (int j = coeffSeqNode.ChildNodes.Count - 1; j > 5; j--)
                        {
                            coeffSeqNode.RemoveChild(coeffSeqNode.ChildNodes[j]);
                        }
                    }

                    XmlNode numSftSeqNode = hpfIIRParamNode.SelectSingleNode("CONFIG_ELEMENT_SEQUENCE[@name='NumShiftFactor']");
                    if (numSftSeqNode != null)
                    {
                        ((XmlElement)numSftSeqNode.FirstChild).SetAttribute("value", "1");
                        // Keeps children 0 and 1: the leading element, now "1", and one shift
                        // factor.
                        for (int k = numSftSeqNode.ChildNodes.Count - 1; k > 1; k--)
                        {
                            numSftSeqNode.RemoveChild(numSftSeqNode.ChildNodes[k]);
                        }
                    }

                    _dataIsModified = true;
                    // Makes GetPayloadFromView skip UpdateXmlInstanceFromUIValues. The controls
                    // still show the previous instance, or nothing on first load, and
                    // UpdateInstance has not yet reselected m_hpfIIRParamNode.
                    _isUpdatingInstance = true;
                    RaiseDataChangedEvent();
                    _isUpdatingInstance = false;
                    MessageBox.Show("Calibration data for this VOICE_HPF are not correct. QACT automatically fixed it in this UI. Please click 'Set to ACDB' and save it. Please do Batch Copy as needed for other index combinations.", "NOTICE", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
        }
        #endregion
        #endregion

        /*
         * These tooltips are fetched from Help.xml
         * 1. the method InitializeToolTipInformation invokes the recursive method to navigate though each controls in View to
         * set the tooltip, if the tooltip information is found in Help.xml 
         * 
         * 2. The key to be searched in the Help.xml file is formed by concatenating tooltip key with the control path in the view.
         * 
         * 3. if the tooltip key is not found in the help.xml file for a control path, then the tooltip for its parent's
         * control path is searched in the help.xml file. 
         */
        private void InitializeToolTipInformation()
        {
            // The path starts at the view's own name, "HPFIIRView".
            string viewHierarchyPath = this.Name;
            SetChildrenToolTip(this, HelpWindowUtils.GetInstance(), ref viewHierarchyPath);
        }

        /// <summary>
        /// Walks the control tree depth first, extending the path with each child's label text or
        /// name. Tooltips go only on controls without children, excluding TextBox and ElementHost.
        /// The key is m_modName plus GetHelpKeyword's result; no keyword or empty text means no
        /// tooltip, and an exception is logged and ends that branch.
        /// </summary>
        private void SetChildrenToolTip(Control parent, HelpWindowUtils helpWindowUtils, ref string parent_path)
        {
            try
            {
                if ((parent == null) || (parent is System.Windows.Forms.TextBox))
                {
                    return;
                }
                else if (parent.Controls != null && parent.Controls.Count > 0)
                {
                    foreach (Control child in parent.Controls)
                    {
                        string cur;
                        if (child is Label)
                        {
                            // Labels add their text: label1 gives "HPFIIRView.panel2.Cut-off Freq:
                            // ", which GetHelpKeyword maps to "SpecView.Cut_off_Freq".
                            cur = parent_path + "." + ((Label)child).Text;
                        }
                        else
                        {
                            cur = parent_path + "." + child.Name;
                        }
                        SetChildrenToolTip(child, helpWindowUtils, ref cur);
                    }
                }
                else if (!(parent is System.Windows.Forms.Integration.ElementHost))
                {
                    string parentTooltipPath = GetHelpKeyword(parent_path);
                    if (parentTooltipPath != null && !parentTooltipPath.Equals(""))
                    {
                        // For example, module TX_VOICE_HPF and the enable checkbox give
                        // "TX_VOICE_HPF.VOICE_MOD_ENABLE.Enable".
                        parentTooltipPath = m_modName + "." + parentTooltipPath;

                        string tooltip = helpWindowUtils.GetToolTipText(UI_TYPE.DSP_CALVIEW_UI, parentTooltipPath);
                        if ((tooltip != null) && (tooltip != ""))
                        {
                            m_toolTipProvider.SetToolTip(parent, tooltip);
                        }
                    }
                }

            }
            catch (System.Exception ex)
            {
                _logger.LogEx(LogMsgTypes.Error, this.GetType().Name, "Exception in SetChildrenToolTip() = " + ex.Message, ex.StackTrace);
            }
        }

        //given the fully qualified path of a control in a UI returns the help keyword required to query the helpxml
        private string GetHelpKeyword(string controlPath)
        {
            // Substrings are tested in order (enable, graph, cut-off, sample rate) and the first
            // hit wins; null means no keyword. For a module name not listed below, the enable
            // keyword is just ".Enable".
            string parentTooltipPath = "";

            //Search the Help.xml file with the "Name" of the control being searched in view.

            //the following key has to be searched in help.xml to get the tooltip: AUDIO_TX_HPF_IIR_ENABLE.Enable
            if (controlPath.Contains("enable") || controlPath.Contains("Enable"))
            {
                if (m_modName == "TX_VOICE_HPF" || m_modName == "RX_VOICE_HPF")
                {
                    parentTooltipPath = "VOICE_MOD_ENABLE";
                }
                else if (m_modName == "AUDIO_TX_HPF_IIR")
                {
                    parentTooltipPath = "AUDIO_TX_HPF_IIR_ENABLE";
                }
                return parentTooltipPath + ".Enable";
            }
            else if (controlPath.Contains("graphCtl") && controlPath.Contains("graphPanel"))
            {
                // Requires both "graphCtl" and "graphPanel" in the path.
                return "SpecView.HpfRespondingGraph";
            }

            //for VOICE_TX_HPF case ( m_modName contains "VOICE" ), the following key has to be searched in help.xml to get the tooltip: SpecView.Cut_off_Freq
            else if (controlPath.Contains("freq") || controlPath.Contains("Cut-off Freq"))
            {
                return "SpecView.Cut_off_Freq";
            }
            else if (controlPath.Contains("Voice_Samplerate") || controlPath.Contains("voiceSR"))
            {
                return "SpecView.Voice_Samplerate";
            }

            return null;
        }

        /// <summary>
        /// Starts at this view and descends through GetChildAtPoint, appending each control's name,
        /// a label's text right after its name, and a backslash, with the point shifted into each
        /// child's coordinates. A point on freqComboBox gives "HPFIIRView\panel2\freqComboBox\",
        /// and one on label1 ends in "label1Cut-off Freq: \".
        /// </summary>
        private String GetControlPathForPoint(Point point)
        {
            StringBuilder controlPath = new StringBuilder();
            // The position of the mouse on the control
            Point pointControl = this.PointToClient(point);

            // move from one container level to another
            Control container = this;
            do
            {
                controlPath.Append(container.Name);
                if (container is Label)
                {
                    controlPath.Append(((Label)container).Text);
                }
                controlPath.Append("\\");
                Control nested = container.GetChildAtPoint(pointControl);
                // If there are NO children, stop here
                if (nested == null)
                {
                    break;
                }
                // Convert from one container to another
                pointControl = new Point(
                    pointControl.X - nested.Location.X,
                    pointControl.Y - nested.Location.Y);
                container = nested;
            } while (true);
            return controlPath.ToString();
        }
        #region INFPViewComponent

        /// <summary>
        /// Without subscribers nothing happens, so UpdateXmlInstanceFromUIValues does not run
        /// either. With subscribers it collects every payload, which also applies the UI values to
        /// the instance, and passes them on only on SUCCESS.
        /// </summary>
        private void RaiseDataChangedEvent()
        {
            if (OnCalibrationDataModified != null)
            {
                Dictionary<UInt32, byte[]> payload;
                FPResult res = GetPayloadFromView(out payload);
                if (res.Code == FPResult.ERROR_CODE.SUCCESS)
                    this.OnCalibrationDataModified(this, payload);
            }
        }

        /// <summary>
        /// This API let Feature View draw elements by View Definition, interface payload and module name
        /// </summary>
        /// <param name="interfaceIdToPayloadMap">interface payload list to draw GUI.</param>
        /// <returns></returns>
        public FPResult UpdatePayloadToView(Dictionary<UInt32, byte[]> interfaceIdToPayloadMap)
        {
            Dictionary<XmlNode, byte[]> interfaceNodeToPayloadMap;
            IList<UInt32> missingPIDs;
            // GenericCalViewController.MergeDefinitionsAndPayload pairs definition nodes with
            // payloads by interface ID.
            GenericCalViewController.MergeDefinitionsAndPayload(_interfaceIdToDefMap, interfaceIdToPayloadMap, out interfaceNodeToPayloadMap, out missingPIDs);

            //Step 2: create an XML instance
            XmlDocument doc = new XmlDocument();
            XmlNode instance = doc.CreateElement("DATA_VIEW");
            foreach (var kvp in interfaceNodeToPayloadMap)
            {
                // XmlNode.Clone is a deep copy, so filling in the payload changes only the copy
                // and not the shared definition in _interfaceIdToDefMap.
                XmlNode def = kvp.Key.Clone();
                XmlParser.GetXmlInOrgFormat(_utilsInstance, (XmlElement)def, kvp.Value);
                // ImportNode brings the copy into the new document so it can be appended under
                // DATA_VIEW.
                instance.AppendChild(doc.ImportNode(def, true));
            }
            ((XmlElement)instance).SetAttribute("name", _moduleName);

            //Step 3: Update GUI
            curInstance = instance;
            // curInstance must be assigned first, because both the repair and the refresh read it.
            UpdateUIValuesFromXmlInstance();

            return new FPResult();
        }

        /// <summary>
        /// API use to collect payloads from View Instance for Update and Save
        /// </summary>
        /// <param name="PID_DataMap">updated payload map</param>
        /// <returns>success or error code</returns>
        public FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            //update payload
            if (!_isUpdatingInstance)
            {
                // Skipped while FixWrongInstance publishes repaired data.
                UpdateXmlInstanceFromUIValues();
            }
            Dictionary<UInt32, byte[]> updatedPIDMap = new Dictionary<UInt32, byte[]>();

            //collect data from instance 
            foreach (XmlNode childNode in curInstance.ChildNodes)
            {
                // Keys come from each interface's I_id parsed in base 16, which accepts a "0x"
                // prefix. Two interfaces with the same I_id make Add throw.
                updatedPIDMap.Add(Convert.ToUInt32(childNode.Attributes["I_id"].Value, 16), XmlParser.CollectBinPayloadForOnePID(_utilsInstance, childNode, true));
            }
            PID_DataMap = updatedPIDMap;

            return new FPResult();
        }


        /// <summary>
        /// API use to check if View GUI is valid, empty or modified.
        /// </summary>
        /// <param name="viewStatus">GUI status: Valide/Empty/Modified</param>
        /// <returns></returns>
        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            if (_dataIsModified == true)
                viewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
            else
                viewStatus = CALVIEW_STATUS.CVS_INITIALIZED;

            return new FPResult();
        }

        /// <summary>
        /// API clears the data modified flag to false once Setting of data is performed.
        /// </summary>
        public void SetDataComplete()
        {
            if (_dataIsModified == true)
                _dataIsModified = false;
        }

        /// <summary>
        /// This event handler handles the F1 Key Press and find the cursor position to get the corresponding help string.
        ///
        /// Once the help key is computed, It raises the "HelpRequested" event along with the help keyword for which
        /// the detailed help is required.
        /// The "HelpRequested" event is handled at the project plugin level and shows the detailed help view
        /// </summary>
        void HPFIIRView_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // The holder's help flag is cleared before the new keyword is raised.
            _specViewHolder.ClearHelpRequestedFlag();
            Point mousePos = hlpevent.MousePos;

           
            // MousePos is in screen coordinates; GetControlPathForPoint converts them to this
            // view's client coordinates.
            Point transformedPos = new Point(mousePos.X, hlpevent.MousePos.Y);
            string controlName = GetControlPathForPoint(transformedPos);
            // Unlike tooltip keys, this keyword is not prefixed with m_modName, and it may be
            // null.
            string helpStr = GetHelpKeyword(controlName);

            _specViewHolder.RaiseHelpRequestedEvent(helpStr);
        }
        #endregion
    }
}
