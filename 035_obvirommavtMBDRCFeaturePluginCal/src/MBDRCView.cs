/*
 * Edits MBDRC and single-band DRC calibration data through an embedded MBDRCUICtl, turning stored
 * parameter payloads into display values and turning the control's values back into byte payloads
 * keyed by parameter ID. UpdateUIValuesFromXmlInstance is the load entry. Its first call detects
 * the variant from the definition map, creates the control with the matching band count and lays
 * out the view, then GetDataMBDRC or GetDataDRC parse the XML through native target-to-UI
 * conversions. UpdateXmlInstanceFromUIValues runs the reverse through SetDataMBDRC or SetDataDRC.
 * Both directions share m_vers, m_SamplingRate, m_intFirCoeffs and the modification flags, and the
 * control exists only after the first load, so a save must come after it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Xml;
using System.Runtime.InteropServices;
using CyneNex;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.UtilityLib.ConverterUtility;


namespace obviro.mm.avt.MBDRCFeaturePlugin.CalibrationView
{
    /// <summary>
    /// The UI of the MBDRC Feature's WinForm based Specialized View.
    /// </summary>
    public partial class MBDRCView : UserControl
    {
        /// <summary>
        /// For storing MBDRC Struct.
        /// </summary>
        private MBDRCUIStruct m_mbDRCStruct;
        /// <summary>
        /// For storing the FIR coefficients of the crossover filters.
        /// </summary>
        private List<short> m_intFirCoeffs;
        /// <summary>
        /// For storing the selected sampling rate.
        /// </summary>
        private uint m_SamplingRate = 48000;
        /// <summary>
        /// For string the sampling rate.
        /// </summary>
        string sampleRate = "48000";
        /// <summary>
        /// Assigned from Logger.Instance in the constructor; only SetChildrenToolTip writes to it,
        /// when building tooltips fails.
        /// </summary>
        private ILogger _logger = null;
        /// <summary>
        /// Module name put in front of each help key in SetChildrenToolTip before tooltip text is
        /// looked up: a key K becomes m_modName + "." + K.
        /// </summary>
        string m_modName = null;
        /// <summary>
        /// One ToolTip instance shared by every leaf control that SetChildrenToolTip finds text
        /// for.
        /// </summary>
        private ToolTip m_toolTipProvider;
        /// <summary>
        /// Source of tooltip text and the context passed to XmlParser.GetXmlInOrgFormat whenever a
        /// payload is turned into XML.
        /// </summary>
        private Utils _utilsInstance = null;
        /// <summary>
        /// Holder notified on F1 help: MBDRCView_HelpRequested clears its flag and then raises its
        /// help event with the resolved keyword.
        /// </summary>
        private IWinformSpecViewHolder _specViewHolder;

        /// <summary>
        /// Definition map from the most recent UpdateUIValuesFromXmlInstance call. The
        /// sampling-rate change handler reuses it to re-parse freshly built payloads, so it has to
        /// hold real definitions before that handler can run.
        /// </summary>
        Dictionary<uint, XmlNode> _indiceInfoToSpecViewMap;

        /// <summary>
        /// Detected variant. FindMBDRCType overwrites it only when the definition map has at least
        /// two keys and the second one matches a known ID; otherwise AUDIO_MBDRC stays in force.
        /// Every parse and build step branches on it.
        /// </summary>
        Version m_vers = Version.AUDIO_MBDRC;

        /// <summary>
        /// Name of the parameter PID used for building help keys.
        /// </summary>
        private string PID_str = "";

        /// <summary>
        /// Name of the enable PID used for building help keys.
        /// </summary>
        private string ENABLE_PID_str = "";
        /// <summary>
        /// Indicates that the values in the spec view were changed.
        /// </summary>
        bool m_specViewDataUpdated = false;

        /// <summary>
        /// A list containing ID's that refers to Enable Checkboxes
        /// </summary>
        List<uint> _checkBoxEnablePIds = new List<uint>() { 0x00010C07 };

        //Saving the Previous MBDRC Values in case MBDRC and DRC are toggled.
        private XmlElement m_prevMBDRCXml = null;
        private XmlElement m_prevDRCXml = null;

        /// <summary>
        /// Set by either change handler and cleared by a load that passes resetDataModifiedFlags,
        /// and also by the first GetDataMBDRC call. GetCalibrationViewStatus reports unsaved data
        /// while it is true.
        /// </summary>
        public bool dataIsModified;
        /// <summary>
        /// True only when constructed in CM_RTCRTM mode. It turns on the control's sample-rate
        /// dependency for AUDIO_MBDRC3 and VOICE_MBDRC2, and the check in GetDataMBDRC that the FIR
        /// length matches the sampling rate.
        /// </summary>
        private bool m_isRTC;
        /// <summary>
        /// Guards the one-time work in UpdateUIValuesFromXmlInstance (the value-change subscription
        /// and the tooltips) and makes the first GetDataMBDRC clear the modification flags. It
        /// turns false only after that first load finishes.
        /// </summary>
        private bool isFirstTime = true;
        /// <summary>
        /// Parameter-layout variants. FindMBDRCType maps the second definition-map key to one of
        /// them, and the value decides the band count, help-key prefixes, default crossover
        /// frequencies, FIR orders, and which payload layout is read and written.
        /// </summary>
        private enum Version
        {
            AUDIO_MBDRC,
            VOICE_MBDRC,
            VOICE_DRC,
            AUDIO_MBDRC2,
            AUDIO_MBDRC3,
            VOICE_MBDRC2
        };

        /// <summary>
        /// Definition-map key of the separate crossover-frequency parameter for AUDIO_MBDRC3.
        /// SetDataMBDRC writes the same ID as a literal, so the two must stay equal.
        /// </summary>
        private const string PID_XOVER_FREUQS = "0x0001090D";
        private const string SPEC_VIEW_TAB_HEADER = "Spec View";
        /// <summary>
        /// Attribute read for each field's value in the parameter XML. Every parse step in
        /// GetDataMBDRC, GetDataDRC and GetXOverFreqsFromDataToUI looks it up by this name.
        /// </summary>
        public const string XML_VALUE_ATTRIBUTE = "value";
        public const string XML_ATTRIBUTE_SR_LESS_32K = "sampleRateLowerThan32K";

        #region Native MBDRC helper functions
        /// <summary>
        /// Native converters between display units and the target's fixed-point encodings, in
        /// matched ui_to_target and target_to_ui pairs: the GetData methods use the target_to_ui
        /// side and the SetData methods the ui_to_target side. Timing conversions also take the
        /// sampling rate, and attack/release also take a down-sample level, so the same stored
        /// number shows a different value at another rate. The DLL is resolved on the first call,
        /// so a missing MBADRCHelper.dll surfaces as DllNotFoundException at that call rather than
        /// at construction.
        /// </summary>
        [DllImport("MBADRCHelper.dll")]
        private static extern ushort rmsTAV_ui_to_target(double ms, double sampleRate);
        [DllImport("MBADRCHelper.dll")]
        private static extern short threshold_ui_to_target(double dB);
        [DllImport("MBADRCHelper.dll")]
        private static extern ushort ratio_ui_to_target(double ratio);
        [DllImport("MBADRCHelper.dll")]
        private static extern uint attack_ui_to_target_drc(double ms, double sampleRate, double downSampleLevel);
        [DllImport("MBADRCHelper.dll")]
        private static extern uint release_ui_to_target_drc(double ms, double sampleRate, double downSampleLevel);
        [DllImport("MBADRCHelper.dll")]
        private static extern short ExpandRatio_ui_to_target(double ratio);
        [DllImport("MBADRCHelper.dll")]
        private static extern short lim_threshold_ui_to_target(double limThreshold);
        [DllImport("MBADRCHelper.dll")]
        private static extern short lim_makeupGain_ui_to_target(double limMakeupGain);
        [DllImport("MBADRCHelper.dll")]
        private static extern short lim_Gc_ui_to_target(double limGc);
        [DllImport("MBADRCHelper.dll")]
        private static extern short lim_Delay_ui_to_target(double limDelay);
        [DllImport("MBADRCHelper.dll")]
        private static extern short lim_MaxWait_ui_to_target(double limMaxWait);
        [DllImport("MBADRCHelper.dll")]
        private static extern short drc_delay_ui_to_target(double ms, double sampleRate);
        [DllImport("MBADRCHelper.dll")]
        private static extern short makeupGain_ui_to_target_8660(double dB);
        [DllImport("MBADRCHelper.dll")]
        private static extern ushort hysterisis_ui_to_target(double hysFloatDB);
        [DllImport("MBADRCHelper.dll")]
        private static extern int ExpMinGain_ui_to_target(double dB);
        [DllImport("MBADRCHelper.dll")]
        private static extern double delay_target_to_ui(short delay, double sampleRate);
        [DllImport("MBADRCHelper.dll")]
        private static extern double rmsTAV_target_to_ui(ushort rmsTAVUL16Q16, double sampleRate);
        [DllImport("MBADRCHelper.dll")]
        private static extern double threshold_target_to_ui(short thresholdL16Q7);
        [DllImport("MBADRCHelper.dll")]
        private static extern double ratio_target_to_ui(ushort slopeUL16Q16);
        [DllImport("MBADRCHelper.dll")]
        private static extern double attack_target_to_ui_drc(uint attackUL32Q31, double sampleRate, double downSampleLevel);
        [DllImport("MBADRCHelper.dll")]
        private static extern double release_target_to_ui_drc(uint releaseUL32Q31, double sampleRate, double downSampleLevel);
        /// <summary>
        /// Fills intCoeffs, which the caller allocates with order + 1 entries, for the crossover at
        /// cf Hz, and returns false on failure. The caller reads the filled short[] after the call;
        /// a blittable array is pinned and passed by pointer, so native writes land in the managed
        /// array.
        /// </summary>
        [DllImport("MBADRCHelper.dll")]
        private static extern bool design_fir(short[] intCoeffs, int order, uint sampleRate, int cf);
        [DllImport("MBADRCHelper.dll")]
        private static extern double ExpandRatio_target_to_ui(short slopeUL16Q16);
        [DllImport("MBADRCHelper.dll")]
        private static extern double lim_threshold_target_to_ui(short limThresholdQ312);
        [DllImport("MBADRCHelper.dll")]
        private static extern double lim_makeupGain_target_to_ui(short limMakeupGainQ78);
        [DllImport("MBADRCHelper.dll")]
        private static extern double lim_Gc_target_to_ui(short limGcQ15);
        [DllImport("MBADRCHelper.dll")]
        private static extern double lim_Delay_target_to_ui(short limDelayQ15);
        [DllImport("MBADRCHelper.dll")]
        private static extern double lim_MaxWait_target_to_ui(short limMaxWaitQ15);
        [DllImport("MBADRCHelper.dll")]
        private static extern double makeupGain_target_to_ui_8660(ushort makeupGainUL16Q12);
        [DllImport("MBADRCHelper.dll")]
        private static extern double hysterisis_target_to_ui(ushort hys);
        [DllImport("MBADRCHelper.dll")]
        private static extern double ExpMinGain_target_to_ui(int expMinGain);
        #endregion

        /// <summary>
        /// Constructor for MBDRC View.
        /// </summary>
        /// <param name="utilsInstance">utils Instance</param>
        /// <param name="specViewHolder">reference to specview holder</param>
        /// <param name="moduleName">Name of the modulw</param>
        /// <param name="calMode">Row,RTC mode</param>
        /// <param name="indices">rows/RTC indices</param>
        public MBDRCView(Utils utilsInstance,
                         IWinformSpecViewHolder specViewHolder, string moduleName, CALIBRATION_MODE calMode, Dictionary<CALTABLE_INDEX, uint> indices)
        {
            // InitializeComponent is not called here. The designer layout configures m_mbdrcuiCtl,
            // which is created only in FindMBDRCType once the band count is known, so the view has
            // no child control until the first UpdateUIValuesFromXmlInstance call.
            _utilsInstance = utilsInstance;
            _specViewHolder = specViewHolder;
            _indiceInfoToSpecViewMap = new Dictionary<uint, XmlNode>();

            // In real-time mode the saved previous XML snapshots are reset, and m_isRTC turns on
            // the RTC-only sampling-rate handling used later.
            if (calMode == CALIBRATION_MODE.CM_RTCRTM)
            {
                m_isRTC = true;
                m_prevMBDRCXml = null;
                m_prevDRCXml = null;
            }
            // The string chosen here, either a single rate or whatever
            // CollectAllSamplingRatesInRTC returns, is handed to SetSamplingRates when the control
            // is created, and that call decides m_SamplingRate.
            sampleRate = HandleSpecialCaseForSampleRateIndex(calMode, indices);

            _logger = Logger.Instance;
            m_modName = moduleName;
            m_toolTipProvider = new ToolTip();
            m_specViewDataUpdated = false;
        }
        /// <summary>
        /// Chooses the sampling-rate string for the control. RTC mode always collects every rate.
        /// Otherwise four specific module IDs follow a voice path (RX voice rate, then voice
        /// bandwidth, then the audio rate index), and any other module uses the audio rate index,
        /// falling back to all rates when that index is absent. MODULE must be present in indices
        /// because it is read with the indexer, which throws KeyNotFoundException otherwise.
        /// </summary>
        string HandleSpecialCaseForSampleRateIndex(CALIBRATION_MODE calMode, Dictionary<CALTABLE_INDEX, uint> indices)
        {
            string retVal = "";

            if (calMode == CALIBRATION_MODE.CM_RTCRTM)
            {
                retVal = UtilityFunctions.CollectAllSamplingRatesInRTC();
            }
            else
            {
                // Four module IDs take their rate from voice-specific indices. Each comparison
                // converts the ID string, so adding a module means adding another clause here.
                if (indices[CALTABLE_INDEX.MODULE] == ConverterUtils.ConvertIDStrToUInt32("0x00010EE6")
                    || indices[CALTABLE_INDEX.MODULE] == ConverterUtils.ConvertIDStrToUInt32("0x00010F23")
                    || indices[CALTABLE_INDEX.MODULE] == ConverterUtils.ConvertIDStrToUInt32("0x00010EF2")
                    || indices[CALTABLE_INDEX.MODULE] == ConverterUtils.ConvertIDStrToUInt32("0x00010EF3"))
                {
                    uint vfr_sampling_rate = 0;
                    indices.TryGetValue(CALTABLE_INDEX.VOICE_SAMPLERATE_RX, out vfr_sampling_rate);
                    // TryGetValue leaves 0 when the key is missing, so a missing RX rate and a
                    // zero RX rate both fall through to the bandwidth lookup.
                    if (vfr_sampling_rate != 0)
                    {
                        retVal = ConverterUtils.ConvertIDUInt32ToStr(vfr_sampling_rate);
                    }
                    else
                    {
                        uint voiceID = 0;
                        indices.TryGetValue(CALTABLE_INDEX.VOICE_BANDWIDTH, out voiceID);
                        retVal = (UtilityFunctions.getVoiceSampleRate(ConverterUtils.ConvertIDUInt32ToStr(voiceID)));
                        // A voiceID of 0, which is also what a missing key gives, means no usable
                        // bandwidth. The getVoiceSampleRate result is then replaced by the
                        // SAMPLERATE index, or by all RTC rates if that index is absent too.
                        // Example: RX rate 0, bandwidth missing and SAMPLERATE present give
                        // ConvertIDUInt32ToStr of the SAMPLERATE value.
                        if (voiceID == 0)
                        {
                            uint audioID = 0;
                            if (!indices.TryGetValue(CALTABLE_INDEX.SAMPLERATE, out audioID))
                            {
                                retVal = UtilityFunctions.CollectAllSamplingRatesInRTC();
                            }
                            else
                            {
                                retVal = ConverterUtils.ConvertIDUInt32ToStr(audioID);
                            }
                        }
                    }
                }
                else
                {
                    // Non-voice modules use the audio rate index when it is present; otherwise
                    // every rate collected from RTC is offered.
                    uint audioID = 0;
                    if (!indices.TryGetValue(CALTABLE_INDEX.SAMPLERATE, out audioID))
                    {
                        retVal = UtilityFunctions.CollectAllSamplingRatesInRTC();
                    }
                    else
                    {
                        retVal = ConverterUtils.ConvertIDUInt32ToStr(audioID);
                    }

                }
            }
            return retVal;
        }

        /// <summary>
        /// function to initialize tooltip for the controls.
        /// </summary>
        private void InitializeToolTipInformation()
        {
            // The path root is the view's Name, so leaf paths look like
            // MBDRCView.<child>.<grandchild>, the form GetHelpKeyword matches by substring.
            string xpath = this.Name;
            SetChildrenToolTip(this, ref xpath);
        }

        /// <summary>
        /// function to set the tool tip for control.
        /// </summary>
        /// <param name="parent">Reference to the parent control whose all children  have to be processed</param>
        /// <param name="parent_path">Parent control's path with . seperated</param>
        private void SetChildrenToolTip(Control parent, ref string parent_path)
        {
            // Walks the control tree depth-first, extending the dotted path at each level, and
            // attaches a tooltip only to leaf controls. An exception is logged and ends the walk
            // of that subtree, but siblings in the calling level continue, because each recursive
            // level has its own try block.
            try
            {
                if (parent == null)
                    return;

                // A TextBox is neither descended into nor given a tooltip, so text-entry fields
                // never get one through this walk.
                if (parent is TextBox)
                    return;

                foreach (Control c in parent.Controls)
                {
                    string name = "";
                    // Labels contribute their visible Text instead of their Name, which is why
                    // GetHelpKeyword also matches caption phrases such as "Expand Ratio".
                    if (c is Label)
                        name = parent_path + "." + c.Text;
                    else
                        name = parent_path + "." + c.Name;

                    SetChildrenToolTip(c, ref name);
                }

                // If at leaf level, add tool tip based on equivalent help key
                if (parent.Controls == null || parent.Controls.Count == 0)
                {
                    // Leaf test: a control with no children. An ElementHost is skipped even though
                    // it has no WinForms children.
                    if (parent is ElementHost)
                    {
                        return;
                    }

                    // Find toopltip text to be attached to current control
                    String helpKey = GetHelpKeyword(parent_path);
                    // A leaf gets a tooltip only when its path maps to a help key and the
                    // module-qualified key has non-empty text; otherwise it is left without one.
                    if (helpKey != null && helpKey != "")
                    {
                        //If found in Spec file then, find tool tip info for the corresponding help key in Tool Tip info file
                        helpKey = m_modName + "." + helpKey;
                        String toolTipText = _utilsInstance.GetToolTipText(helpKey);

                        // Associate tool tip text to current control
                        if (toolTipText != null && toolTipText != "")
                            m_toolTipProvider.SetToolTip(parent, toolTipText);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with the stack trace instead of being rethrown, so a failing
                // lookup only leaves some controls without tooltips.
                _logger.LogEx(LogMsgTypes.Error, this.GetType().Name, "Exception in SetChildrenToolTip() = " + ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns the Control path of the current control
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private string GetControlPathForPoint(Point point)
        {
            // Builds the chain of controls under a screen point for help lookup. Each level is one
            // segment, separated by backslashes, with a trailing separator, e.g.
            // MBDRCView\<child>\<leaf>\.
            StringBuilder sb = new StringBuilder();

            Control parent = this;
            // The mouse position arrives in screen coordinates. Converting it once to this view's
            // client space lets each later step work in its parent's coordinates.
            Point localPoint = this.PointToClient(point);

            while (true)
            {
                sb.Append(parent.Name);
                // A Label's Text is appended straight after its Name with no separator, so the
                // caption-based tests in GetHelpKeyword can match.
                if (parent is Label)//Added for show label detail
                    sb.Append((parent as Label).Text);
                sb.Append("\\");

                // GetChildAtPoint looks only at direct children, so the loop descends one level
                // per pass and stops when no child lies under the point.
                Control child = parent.GetChildAtPoint(localPoint);
                if (child == null)
                {
                    break;
                }

                // Moves the point into the child's client space by subtracting the child's
                // Location. For a child at (10, 20), the point (50, 60) becomes (40, 40).
                localPoint = new Point(localPoint.X - child.Location.X, localPoint.Y - child.Location.Y);
                parent = child;

            }

            return sb.ToString();
        }

        /// <summary>
        /// function returns  help key with which tool tip is associated to the controls
        /// </summary>
        /// <param name="controlPath">current control's path</param>
        /// <returns>help key</returns>
        private String GetHelpKeyword(String controlPath)
        {
            #region VOICE_DRC_PARAM
            // VOICE_DRC_PARAM keys use flat field names with no subDrcCfg[] segment. Tests run in
            // order with substring matching, so the first test that matches decides the key. This
            // branch has no Enable test, so enable controls fall through to the shared keys below.
            if (PID_str == "VOICE_DRC_PARAM")
            {
                //// Drc band components
                //tbDnCompThresh
                if (controlPath.Contains("tbDnCompThresh") || controlPath.Contains("Dnward Compression Threshold"))
                    return PID_str + ".dnCompThresholdL16Q7";
                else if (controlPath.Contains("tbExpThresh") || controlPath.Contains("Expand Threshold"))
                    return PID_str + ".dnExpaThresholdL16Q7";
                else if (controlPath.Contains("tbUpCompThresh") || controlPath.Contains("Upward Compression Threshold"))
                    return PID_str + ".upCompThresholdL16Q7";
                else if (controlPath.Contains("txtDnCompAttack") || controlPath.Contains("Dnward Compression Attack"))
                    return PID_str + ".dnCompAttackUL32Q31";
                else if (controlPath.Contains("txtDnCompHyts") || controlPath.Contains("Dnward Compression Hysterisis"))
                    return PID_str + ".dnCompHysterisisUL16Q14";
                //txtDnCompRatio
                else if (controlPath.Contains("txtDnCompRatio")|| controlPath.Contains("Dnward Compression Ratio"))
                    return PID_str + ".dnCompSlopeUL16Q16";
                else if (controlPath.Contains("txtDnCompRelease") || controlPath.Contains("Dnward Compression Release"))
                    return PID_str + ".dnCompReleaseUL32Q31";
                else if (controlPath.Contains("txtDnCompThres") || controlPath.Contains("Upward Compression Threshold"))
                    return PID_str + ".dnCompThresholdL16Q7";
                //txtDrcDelay
                else if (controlPath.Contains("txtDrcDelay") || controlPath.Contains("DRC Delay"))
                    return PID_str + ".delay";
                else if (controlPath.Contains("txtExpAtk") || controlPath.Contains("Expand Attack"))
                    return PID_str + ".dnExpaAttackUL32Q31";
                //txtExpHysts
                else if (controlPath.Contains("txtExpHysts")|| controlPath.Contains("Expand Hysterisis"))
                    return PID_str + ".dnExpaHysterisisUL16Q14";
                else if (controlPath.Contains("txtExpMinGain") || controlPath.Contains("Expand Min Gain"))
                    return PID_str + ".dnExpaMinGainDBL32Q23";
                else if (controlPath.Contains("txtExpRatio") || controlPath.Contains("Expand Ratio"))
                    return PID_str + ".dnExpaSlopeL16Q8";
                //txtExpRls
                else if (controlPath.Contains("txtExpRls") || controlPath.Contains("Expand Release"))
                    return PID_str + ".dnExpaReleaseUL32Q31";
                else if (controlPath.Contains("txtExpThresh") || controlPath.Contains("Expand Threshold"))
                    return PID_str + ".dnExpaThresholdL16Q7";
                else if (controlPath.Contains("txtRmsTav") || controlPath.Contains("Rms Tav"))
                    return PID_str + ".rmsTavUL16Q16";
                else if (controlPath.Contains("txtUpComAtk") || controlPath.Contains("Upward Compression Attack"))
                    return PID_str + ".upCompAttackUL32Q31";
                //txtUpComRls
                else if (controlPath.Contains("txtUpComRls")|| controlPath.Contains("Upward Compression Release"))
                    return PID_str + ".upCompReleaseUL32Q31";
                else if (controlPath.Contains("txtUpCompHyts") || controlPath.Contains("Upward Compression Hysterisis"))
                    return PID_str + ".upCompHysterisisUL16Q14";
                else if (controlPath.Contains("txtUpCompRatio") || controlPath.Contains("Upward Compression Ratio"))
                    return PID_str + ".upCompSlopeUL16Q16";
                else if (controlPath.Contains("txtUpCompThresh") || controlPath.Contains("Upward Compression Threshold"))
                    return PID_str + ".upCompThresholdL16Q7";
                else if (controlPath.Contains("makeupGainUL16Q12") || controlPath.Contains("Makeup Gain"))
                    return PID_str + ".makeupGainUL16Q12";
            }
            #endregion VOICE_DRC_PARAM
            #region All other controls
            else
            {
                // "Enable" is checked first and uses ENABLE_PID_str, so any path containing that
                // text resolves to the enable key before any band or limiter test. The remaining
                // keys are prefixed with PID_str, and per-band fields carry the subDrcCfg[]
                // segment.
                if (controlPath.Contains("Enable"))
                    return ENABLE_PID_str + ".Enable";
                //// global components

                //cmbNoOfBands
                else if (controlPath.Contains("cmbNoOfBands") || controlPath.Contains("No Of Band"))
                    return PID_str + ".uNumBands";
                else if (controlPath.Contains("txtGc") || controlPath.Contains("Limiter Gain Coeff"))
                    return PID_str + ".sLimGc";
                else if (controlPath.Contains("txtLimDelay") || controlPath.Contains("Limiter Delay"))
                    return PID_str + ".sLimDelay";
                else if (controlPath.Contains("txtLimMakeUpGain") || controlPath.Contains("Makeup Gain"))
                    return PID_str + ".sLimMakeupGain";
                else if (controlPath.Contains("txtLimMaxWait") || controlPath.Contains("Limiter Max Wait"))
                    return PID_str + ".sLimMaxWait";
                else if (controlPath.Contains("txtLimThreshold") || controlPath.Contains("Limiter Threshold"))
                    return PID_str + ".sLimThreshold";
                else if (controlPath.Contains("chkSteoLinked") || controlPath.Contains("Stereo Linked"))
                    return PID_str + ".subDrcCfg[].sDrcStereoLinked";

                //// Drc band components
                //tbDnCompThresh
                else if (controlPath.Contains("tbDnCompThresh") || controlPath.Contains("Dnward Compression Threshold"))
                    return PID_str + ".subDrcCfg[].sDnCompThreshold";
                else if (controlPath.Contains("tbExpThresh") || controlPath.Contains("Expand Threshold"))
                    return PID_str + ".subDrcCfg[].sDnExpaThresholdL";
                else if (controlPath.Contains("tbUpCompThresh") || controlPath.Contains("Upward Compression Threshold"))
                    return PID_str + ".subDrcCfg[].sUpCompThreshold";
                else if (controlPath.Contains("txtDnCompAttack") || controlPath.Contains("Dnward Compression Attack"))
                    return PID_str + ".subDrcCfg[].ulDnCompAttack";
                else if (controlPath.Contains("txtDnCompHyts") || controlPath.Contains("Dnward Compression Hysterisis"))
                    return PID_str + ".subDrcCfg[].dnCompHysterisisUL16Q14";
                //txtDnCompRatio
                else if (controlPath.Contains("txtDnCompRatio")|| controlPath.Contains("Dnward Compression Ratio"))
                    return PID_str + ".subDrcCfg[].sDnCompSlope";
                else if (controlPath.Contains("txtDnCompRelease") || controlPath.Contains("Dnward Compression Release"))
                    return PID_str + ".subDrcCfg[].ulDnCompRelease";
                else if (controlPath.Contains("txtDnCompThres") || controlPath.Contains("Upward Compression Threshold"))
                    return PID_str + ".subDrcCfg[].sDnCompThreshold";
                //txtDrcDelay
                else if (controlPath.Contains("txtDrcDelay") || controlPath.Contains("DRC Delay"))
                    return PID_str + ".subDrcCfg[].sDrcDelay";
                else if (controlPath.Contains("txtDwSampLevel") || controlPath.Contains("Down Sample Level"))
                    return PID_str + ".subDrcCfg[].sDrcDownSampleLevel";
                else if (controlPath.Contains("txtExpAtk") || controlPath.Contains("Expand Attack"))
                    return PID_str + ".subDrcCfg[].ulDnExpaAttack";
                //txtExpHysts
                else if (controlPath.Contains("txtExpHysts") || controlPath.Contains("Expand Hysterisis"))
                    return PID_str + ".subDrcCfg[].usDnExpaHysterisis";
                else if (controlPath.Contains("txtExpMinGain") || controlPath.Contains("Expand Min Gain"))
                    return PID_str + ".subDrcCfg[].ulDnExpaMinGainDB";
                //txtExpRatio
                else if (controlPath.Contains("txtExpRatio") || controlPath.Contains("Expand Ratio"))
                    return PID_str + ".subDrcCfg[].sDnExpaSlopeL";
                //txtExpRls
                else if (controlPath.Contains("txtExpRls") || controlPath.Contains("Expand Release"))
                    return PID_str + ".subDrcCfg[].ulDnExpaRelease";
                else if (controlPath.Contains("txtExpThresh") || controlPath.Contains("Expand Threshold"))
                    return PID_str + ".subDrcCfg[].sDnExpaThresholdL";
                else if (controlPath.Contains("txtRmsTav") || controlPath.Contains("Rms Tav"))
                    return PID_str + ".subDrcCfg[].usDrcRmsTav";
                else if (controlPath.Contains("txtUpComAtk") || controlPath.Contains("Upward Compression Attack"))
                    return PID_str + ".subDrcCfg[].ulUpCompAttack";
                //txtUpComRls
                else if (controlPath.Contains("txtUpComRls")|| controlPath.Contains("Upward Compression Release"))
                    return PID_str + ".subDrcCfg[].ulUpCompRelease";
                else if (controlPath.Contains("txtUpCompHyts") || controlPath.Contains("Upward Compression Hysterisis"))
                    return PID_str + ".subDrcCfg[].usUpCompHysterisis";
                else if (controlPath.Contains("txtUpCompRatio") || controlPath.Contains("Upward Compression Ratio"))
                    return PID_str + ".subDrcCfg[].sUpCompSlope";
                else if (controlPath.Contains("txtUpCompThresh") || controlPath.Contains("Upward Compression Threshold"))
                    return PID_str + ".subDrcCfg[].sUpCompThreshold";
                else if (controlPath.Contains("makeupGainUL16Q12") || controlPath.Contains("Makeup Gain"))
                    return PID_str + ".subDrcCfg[].usMakeupGain";
            }
            #endregion

            // Reached only when neither branch returned. These keys are fixed and are not prefixed
            // with PID_str.
            if (controlPath.Contains("cbSampleRate") || controlPath.Contains("Sampling Rate"))
                return "SpecView.SampleRate";
            else if (controlPath.Contains("chkByp"))
                return "SpecView.BandBypass";
            else if (controlPath.Contains("chkSolo"))
                return "SpecView.BandSolo";
            else if(controlPath.Contains("freqTableLayout"))
                return "SpecView.FreqTableLayout";
            else if(controlPath.Contains("FreqCtl") && controlPath.Contains("pictureBox"))
                return "SpecView.FreqCtlPictureBox";
            else if(controlPath.Contains("GraphCtl"))
                return "SpecView.GraphicOutput";

            // null means no help key. SetChildrenToolTip then skips the control, and the help
            // handler passes null on to the holder.
            return null;
        }

        /// <summary>
        /// Determines the MBDRC version from the interface ids and initializes the UI control.
        /// </summary>
        /// <param name="interfaceIdToDefMap">Map of interface id and its definition</param>
        void FindMBDRCType(Dictionary<uint, XmlNode> interfaceIdToDefMap)
        {
            //Determining the Version of MBDRC, VOICE or AUDIO.
            int bands = 0;// Max num of bands is 5 or 3 depending on the version of MBDRC.
            // Audio variants set this to false before SetSamplingRates, which receives it together
            // with the rate string.
            bool IsSampleRateEditable = true;
            // Only the second key in the dictionary's enumeration order decides the variant. With
            // fewer than two keys nothing below runs, so bands stays 0 and the help-key prefixes
            // stay empty.
            uint[] keys = interfaceIdToDefMap.Keys.ToArray();
            if (keys.Length > 1)
            {
                // Formats the key as 0x followed by eight uppercase hex digits; for example, 67852
                // becomes "0x0001090C", which selects AUDIO_MBDRC3.
                string s = "0x" + keys[1].ToString("X8");
                switch (s)
                {
                    case "0x00010E08":
                        m_vers = Version.VOICE_MBDRC;
                        break;
                    case "0x00010C08":
                        m_vers = Version.AUDIO_MBDRC;
                        break;
                    case "0x00010E0E":
                        m_vers = Version.VOICE_DRC;
                        break;
                    case "0x0001070C":
                        m_vers = Version.AUDIO_MBDRC2;
                        break;
                    case "0x0001090C":
                        m_vers = Version.AUDIO_MBDRC3;
                        break;
                    case "0x00010E66":
                        m_vers = Version.VOICE_MBDRC2;
                        break;
                }

                // Band count for the UI control: 5 for the audio variants, which also keep the
                // rate fixed; 5 for VOICE_MBDRC2; 3 for VOICE_MBDRC; 1 for VOICE_DRC.
                switch (m_vers)
                {
                    case Version.AUDIO_MBDRC:
                    case Version.AUDIO_MBDRC2:
                    case Version.AUDIO_MBDRC3:
                        bands = 5;
                        IsSampleRateEditable = false;
                        break;
                    case Version.VOICE_MBDRC2:
                        bands = 5;
                        break;
                    case Version.VOICE_MBDRC:
                        bands = 3;
                        break;
                    case Version.VOICE_DRC:
                        bands = 1;
                        break;
                    default:
                        break;
                }

                // Help-key prefixes for GetHelpKeyword: the parameter name and the enable-flag
                // name. The enable name is shared by the three audio variants, and another is
                // shared by the three voice variants.
                switch (m_vers)
                {
                    case Version.AUDIO_MBDRC: PID_str = "AUDIO_MBDRC_CONFIG_PARAM"; ENABLE_PID_str = "AUDIO_MBDRC_ENABLE";
                        break;
                    case Version.AUDIO_MBDRC2: PID_str = "AUDIO_MBDRC_CONFIG_PARAM2"; ENABLE_PID_str = "AUDIO_MBDRC_ENABLE";
                        break;
                    case Version.AUDIO_MBDRC3: PID_str = "AUDIO_MBDRC_CONFIG_PARAM_V3"; ENABLE_PID_str = "AUDIO_MBDRC_ENABLE";
                        break;
                    case Version.VOICE_MBDRC: PID_str = "VOICE_MBDRC_CONFIG_PARAM"; ENABLE_PID_str = "VOICE_MOD_ENABLE";
                        break;
                    case Version.VOICE_MBDRC2: PID_str = "VOICE_MBDRC_V2_CONFIG_PARAM"; ENABLE_PID_str = "VOICE_MOD_ENABLE";
                        break;
                    case Version.VOICE_DRC: PID_str = "VOICE_DRC_PARAM"; ENABLE_PID_str = "VOICE_MOD_ENABLE";
                        break;
                    default:
                        break;
                }
            }

            //Initializing the UI Control.
            if (m_mbdrcuiCtl == null)
            {
                // Created only once, so later loads keep this control and its band count even if
                // the variant changes. The control must exist before InitializeComponent, which
                // sets its properties and adds it to this view.
                m_mbdrcuiCtl = new MBDRCUICtl(bands);
                InitializeComponent();
                // VOICE_DRC has no limiter, so the limiter section is hidden.
                if (m_vers == Version.VOICE_DRC)
                    m_mbdrcuiCtl.ShowLimiter(false);

                // Only these two variants, and only in RTC mode, turn on the control's sample-rate
                // dependency.
                if (m_vers == Version.AUDIO_MBDRC3 || m_vers == Version.VOICE_MBDRC2)
                {
                    if (m_isRTC)
                    {
                        m_mbdrcuiCtl.set_mbdrc_srate_dependency(true);
                    }
                }

                // SetSamplingRates returns the rate the control selected from the offered string.
                // That rate is then used by every timing conversion and by FIR design.
                m_SamplingRate = m_mbdrcuiCtl.SetSamplingRates(sampleRate, IsSampleRateEditable);
                m_mbDRCStruct = new MBDRCUIStruct();
                m_mbDRCStruct.SampleRate = m_SamplingRate;

                //Setting the Default XOver Frequencies.
                InitialXover();
                // A fresh struct and an empty FIR list are set up before the crossover handler is
                // attached. The handler clears and refills m_intFirCoeffs whenever the crossover
                // frequencies change.
                m_intFirCoeffs = new List<short>();
                m_mbdrcuiCtl.NotifyXOverFrequenciesChanged += mbdrcuiCtl_NotifyXOverFrequenciesChanged;
            }
            if (dataIsModified && m_specViewDataUpdated == true)
            {
                ENABLE_PID_str = PID_str;
                m_prevMBDRCXml = m_prevDRCXml;
                m_prevDRCXml = m_prevMBDRCXml;
                PID_str = ENABLE_PID_str;
            }
        }

        /// <summary>
        /// Initiates XOver Frequency.
        /// </summary>
        private void InitialXover()
        {
            // Default crossover frequencies in Hz, later replaced by stored values for the
            // variants that have a separate crossover parameter. VOICE_DRC, a single band, gets
            // none.
            switch (m_vers)
            {
                case Version.AUDIO_MBDRC:
                case Version.AUDIO_MBDRC2:
                case Version.AUDIO_MBDRC3:
                case Version.VOICE_MBDRC2:
                    // Four crossovers split five bands. VOICE_MBDRC, with three bands, also gets a
                    // four-entry array, and FIR design uses only its first two entries.
                    ushort[] freqArr = new ushort[] { 600, 1200, 2400, 4000 };
                    m_mbdrcuiCtl.GetMBDRCUIStruct().XOverFreqs = freqArr;
                    m_mbDRCStruct.XOverFreqs = freqArr;
                    break;
                case Version.VOICE_MBDRC:
                    freqArr = new ushort[] { 300, 1000, 2000, 3000 };
                    m_mbdrcuiCtl.GetMBDRCUIStruct().XOverFreqs = freqArr;
                    m_mbDRCStruct.XOverFreqs = freqArr;
                    break;
                case Version.VOICE_DRC:
                    break;
            }

        }

        /// <summary>
        /// Notify function for value change of mbdrc control.
        /// </summary>
        private void mbdrcuiCtl_NotifyMBDRCValuesChanged()
        {
            // Runs on every value change in the control. It marks the view modified and refreshes
            // the local struct. When the chosen sampling rate differs from m_SamplingRate, it
            // rebuilds payloads from the UI and parses them back, so all rate-dependent values are
            // recomputed for the new rate.
            try
            {
                dataIsModified = true;
                m_specViewDataUpdated = true;

                m_mbDRCStruct = m_mbdrcuiCtl.GetMBDRCUIStruct();

                if (m_SamplingRate != m_mbDRCStruct.SampleRate)
                {
                    // m_SamplingRate is updated before building, so UI values are encoded at the
                    // new rate and decoded at that same rate. They come back as the target
                    // encoding represents them at that rate.
                    m_SamplingRate = m_mbDRCStruct.SampleRate;

                    Dictionary<uint, byte[]> dataMap = new Dictionary<uint, byte[]>();
                    UpdateXmlInstanceFromUIValues(out dataMap);

                    m_mbDRCStruct = m_mbdrcuiCtl.GetMBDRCUIStruct();

                    // Re-parses with the stored definition map. Passing false keeps dataIsModified
                    // set, since the data still differs from what was saved.
                    UpdateUIValuesFromXmlInstance(_indiceInfoToSpecViewMap, dataMap, false);

                }
            }
            catch (Exception ex)
            {
                // Any failure during the rebuild, such as a parse error or a missing payload key,
                // is shown to the user instead of propagating out of the control's event.
                string msg = "Unable to set MBDRC data. Please check the sampling rate selected for tuning" + ex.Message;
                MessageBox.Show(msg, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Notify function for value change of XOver Frequencies.
        /// </summary>
        private void mbdrcuiCtl_NotifyXOverFrequenciesChanged()
        {
            bool is_fq32K = false;

            dataIsModified = true;
            m_specViewDataUpdated = true;

            // AUDIO_MBDRC2 always uses the long filter orders. AUDIO_MBDRC3 and VOICE_MBDRC2 use
            // them from 32000 Hz up. AUDIO_MBDRC and VOICE_MBDRC always use the short ones.
            if (m_vers == Version.AUDIO_MBDRC2)
            {
                is_fq32K = true;
            }
            else if (m_vers == Version.AUDIO_MBDRC3 || m_vers == Version.VOICE_MBDRC2)
            {
                if (m_mbDRCStruct.SampleRate >= 32000)
                {
                    is_fq32K = true;
                }
            }

            // Filter order for each crossover slot. Each filter has order + 1 taps, so five bands
            // with the long orders give 141 + 81 + 61 + 61 = 344 coefficients, and with the short
            // orders 97 + 33 + 33 + 33 = 196. The RTC check in GetDataMBDRC relies on these
            // totals.
            int interpolateOrder = is_fq32K ? 140 : 96;
            int downsampleOrder = is_fq32K ? 80 : 32;
            int xoverDownSampleOrder = is_fq32K ? 60 : 32;
            int transitionBandOrder = is_fq32K ? 60 : 32;

            Int16[] firCoeffInterpolate = new Int16[interpolateOrder + 1];
            Int16[] firCoeffDownsample = new Int16[downsampleOrder + 1];
            Int16[] firCoeffXOverHighpass = new Int16[xoverDownSampleOrder + 1];
            Int16[] firCoeffTransitionBand = new Int16[transitionBandOrder + 1];
            m_intFirCoeffs.Clear();
            // One FIR per crossover, Bands - 1 in total, with slot i using crossover frequency i.
            // A band count above 5 leaves the extra slots with order 0, and those are skipped.
            for (int i = 0; i < m_mbdrcuiCtl.GetMBDRCUIStruct().Bands - 1; i++)
            {
                Int16[] currentFIR = null;
                int currentFIROrder = 0;
                switch (i)
                {
                    case 0:
                        currentFIR = firCoeffInterpolate;
                        currentFIROrder = interpolateOrder;
                        break;
                    case 1:
                        currentFIR = firCoeffDownsample;
                        currentFIROrder = downsampleOrder;
                        break;
                    case 2:
                        currentFIR = firCoeffXOverHighpass;
                        currentFIROrder = xoverDownSampleOrder;
                        break;
                    case 3:
                        currentFIR = firCoeffTransitionBand;
                        currentFIROrder = transitionBandOrder;
                        break;
                    default:
                        break;
                }

                if (currentFIROrder > 0)
                {
                    // design_fir fills currentFIR in place for that crossover frequency at
                    // m_SamplingRate. On failure the user is told and that filter's taps are left
                    // out, so the list ends up shorter than the orders imply.
                    if (!design_fir(currentFIR, currentFIROrder, m_SamplingRate, m_mbdrcuiCtl.GetMBDRCUIStruct().XOverFreqs[i]))
                    {
                        MessageBox.Show("Couldn't generate the Fir Coeff's");
                    }
                    else
                    {
                        // AddRange appends the taps in slot order, giving the flat layout that
                        // SetDataMBDRC writes after the band blocks.
                        m_intFirCoeffs.AddRange(currentFIR);
                    }
                }
            }
        }

        /// <summary>
        /// Method to update the UI with new values.
        /// </summary>
        /// <param name="interfaceIdToDefMap">Map of interface id and its definition</param>
        /// <param name="interfaceIdToPayloadMap">Map of interface id and its payload</param>
        /// <param name="resetDataModifiedFlags">Whether the modified flag is to be reset</param>
        public void UpdateUIValuesFromXmlInstance(Dictionary<uint, XmlNode> interfaceIdToDefMap, Dictionary<uint, byte[]> interfaceIdToPayloadMap, bool resetDataModifiedFlags = true)
        {
            // The map is stored before FindMBDRCType so the rate-change handler can reuse it. On
            // the first call FindMBDRCType also creates the control.
            _indiceInfoToSpecViewMap = interfaceIdToDefMap;

            FindMBDRCType(interfaceIdToDefMap);

            switch (m_vers)
            {
                case Version.AUDIO_MBDRC:
                case Version.VOICE_MBDRC:
                case Version.AUDIO_MBDRC2:
                case Version.AUDIO_MBDRC3:
                case Version.VOICE_MBDRC2:
                    GetDataMBDRC(interfaceIdToDefMap, interfaceIdToPayloadMap);
                    break;
                case Version.VOICE_DRC:
                    GetDataDRC(interfaceIdToDefMap, interfaceIdToPayloadMap);
                    break;
            }

            // The value-change handler is attached only after the first parse has pushed data into
            // the control, and tooltips are built only once the control tree exists.
            if (isFirstTime)
            {
                m_mbdrcuiCtl.NotifyMBDRCValuesChanged += mbdrcuiCtl_NotifyMBDRCValuesChanged;
                this.InitializeToolTipInformation();
                isFirstTime = false;
            }

            // The rate-change handler passes false here so its re-parse keeps the unsaved state.
            // m_specViewDataUpdated is cleared either way.
            if (resetDataModifiedFlags)
                dataIsModified = false;

            m_specViewDataUpdated = false;
        }

        /// <summary>
        /// Method to update the XML payload with new UI values.
        /// </summary>
        /// <param name="PID_DataMap">PID and Payload corresponding to it to be saved on PID values.</param>
        public void UpdateXmlInstanceFromUIValues(out Dictionary<uint, byte[]> PID_DataMap)
        {
            // Fills the map from the variant's builder and clears the spec-view update flag.
            // dataIsModified is left as it is, so building payloads does not by itself mark the
            // view clean.
            PID_DataMap = new Dictionary<uint, byte[]>();
            switch (m_vers)
            {
                case Version.AUDIO_MBDRC:
                case Version.VOICE_MBDRC:
                case Version.AUDIO_MBDRC2:
                case Version.AUDIO_MBDRC3:
                case Version.VOICE_MBDRC2:
                    SetDataMBDRC(out PID_DataMap);
                    break;
                case Version.VOICE_DRC:
                    SetDataDRC(out PID_DataMap);
                    break;
            }

            m_specViewDataUpdated = false;
        }

        /// <summary>
        /// For updating UI with Previous/ new payloads based on the version of MBDRCs.
        /// </summary>
        /// <param name="interfaceIdToDefMap">Map of interface id and its definition</param>
        /// <param name="interfaceIdToPayloadMap">Map of interface id and its payload</param>
        public void GetDataMBDRC(Dictionary<uint, XmlNode> interfaceIdToDefMap, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            string value = "";

            //////////////////   Extracting the Data from the Common Set.    //////////////////

            //Fetching the Earlier saved XOverFrequencies for 5 bands. (Does not contain all the components).
            if (interfaceIdToDefMap != null)
            {
                // Returns without touching the UI when no definition map is given. For
                // AUDIO_MBDRC3 and VOICE_MBDRC2 the crossover frequencies live in a separate
                // parameter and are read first; both maps must contain that ID, or the indexer
                // throws.
                if (m_vers == Version.AUDIO_MBDRC3)
                {
                    uint XOverID = ConverterUtils.ConvertIDStrToUInt32(PID_XOVER_FREUQS);
                    // The definition node is cloned, so filling it from the payload leaves the
                    // definition stored in the map unchanged.
                    XmlElement NewXoverXml = (XmlElement)interfaceIdToDefMap[XOverID].Clone();
                    XmlParser.GetXmlInOrgFormat(_utilsInstance, NewXoverXml, interfaceIdToPayloadMap[XOverID]);
                    if (NewXoverXml != null)
                    {
                        this.GetXOverFreqsFromDataToUI(NewXoverXml);
                    }
                }
                else if (m_vers == Version.VOICE_MBDRC2)
                {
                    uint XOverID = 0x00010E67;
                    XmlElement NewXoverXml = (XmlElement)interfaceIdToDefMap[XOverID].Clone();
                    XmlParser.GetXmlInOrgFormat(_utilsInstance, NewXoverXml, interfaceIdToPayloadMap[XOverID]);
                    if (NewXoverXml != null)
                    {
                        this.GetXOverFreqsFromDataToUI(NewXoverXml);
                    }
                }
            }
            else
            {
                return;
            }

            //Fetching MBDRC_ENABLE Flag.
            uint MBDRC_Enable_ID = 0;
            if (m_vers == Version.VOICE_MBDRC2 || m_vers == Version.VOICE_MBDRC || m_vers == Version.VOICE_DRC)
            {
                MBDRC_Enable_ID = 0x00010E00;
            }
            else
            {
                MBDRC_Enable_ID = 0x00010C07;
            }

            // The enable flag's ID is one value for the voice variants and another for the audio
            // ones. The payload is read as a 32-bit integer, so it needs at least four bytes, and
            // any nonzero value means enabled.
            int ISEN = BitConverter.ToInt32(interfaceIdToPayloadMap[MBDRC_Enable_ID], 0);
            m_mbDRCStruct.MBEnable = (ISEN == 0 ? false : true);

            //Fetching the payload from the Common Set. (Does contain all the components).
            uint PID = 0;
            // Main parameter ID for each variant. These are the same keys SetDataMBDRC writes, so
            // a saved payload is read back under the same ID.
            if (m_vers == Version.VOICE_MBDRC)
            {
                PID = 0x00010E08;
            }
            else if (m_vers == Version.VOICE_MBDRC2)
            {
                PID = 0x00010E66;
            }
            else if (m_vers == Version.VOICE_DRC)
            {
                PID = 0x00010E08;
            }
            else if (m_vers == Version.AUDIO_MBDRC)
            {
                PID = 0x00010C08;
            }
            else if (m_vers == Version.AUDIO_MBDRC2)
            {
                PID = 0x0001070C;
            }
            else if (m_vers == Version.AUDIO_MBDRC3)
            {
                PID = 0x0001090C;
            }
            XmlElement NewMBDRCXml = (XmlElement)interfaceIdToDefMap[PID].Clone();
            XmlParser.GetXmlInOrgFormat(_utilsInstance, NewMBDRCXml, interfaceIdToPayloadMap[PID]);

            int offset = 0;

            // VOICE_MBDRC2 payloads start with a frame-length field and a reserved field, as
            // SetDataMBDRC writes them, so its fields start at child 2. The other variants start
            // at child 0 with the band count.
            if (m_vers == Version.VOICE_MBDRC2)
            {
                offset = 2;
            }

            value = NewMBDRCXml.ChildNodes[offset].Attributes[XML_VALUE_ATTRIBUTE].Value;
            if (value.StartsWith("0x"))
                m_mbDRCStruct.Bands = ushort.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
            else
                m_mbDRCStruct.Bands = ushort.Parse(value);

            offset++;
            value = NewMBDRCXml.ChildNodes[offset].Attributes[XML_VALUE_ATTRIBUTE].Value;
            UInt16 sLimThreshold = 0;
            if (value.StartsWith("0x"))
                sLimThreshold = ushort.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
            else
                sLimThreshold = ushort.Parse(value);
            // Fields are hex with an 0x prefix or decimal. Unsigned parses are cast to Int16 where
            // the converter takes a signed value, so "0xFF80" becomes 65408 and then -128. A
            // negative decimal string fails ushort.Parse with OverflowException.
            m_mbDRCStruct.LimThreshold = (float)lim_threshold_target_to_ui((Int16)sLimThreshold);

            offset++;
            value = NewMBDRCXml.ChildNodes[offset].Attributes[XML_VALUE_ATTRIBUTE].Value;
            UInt16 sLimMakeupGain = 0;
            if (value.StartsWith("0x"))
                sLimMakeupGain = ushort.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
            else
                sLimMakeupGain = ushort.Parse(value);
            m_mbDRCStruct.LimrMakeupGain = (float)lim_makeupGain_target_to_ui((Int16)sLimMakeupGain);

            offset++;
            value = NewMBDRCXml.ChildNodes[offset].Attributes[XML_VALUE_ATTRIBUTE].Value;
            UInt16 sLimGc = 0;
            if (value.StartsWith("0x"))
                sLimGc = ushort.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
            else
                sLimGc = ushort.Parse(value);
            m_mbDRCStruct.LimGainRecoveryCoeff = (float)lim_Gc_target_to_ui((Int16)sLimGc);

            offset++;
            value = NewMBDRCXml.ChildNodes[offset].Attributes[XML_VALUE_ATTRIBUTE].Value;
            UInt16 sLimDelay = 0;
            if (value.StartsWith("0x"))
                sLimDelay = ushort.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
            else
                sLimDelay = ushort.Parse(value);
            m_mbDRCStruct.LimDealy = (float)lim_Delay_target_to_ui((Int16)sLimDelay);

            offset++;
            value = NewMBDRCXml.ChildNodes[offset].Attributes[XML_VALUE_ATTRIBUTE].Value;
            UInt16 sLimMaxWait = 0;
            if (value.StartsWith("0x"))
                sLimMaxWait = ushort.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
            else
                sLimMaxWait = ushort.Parse(value);
            m_mbDRCStruct.LimMaxWait = (float)lim_MaxWait_target_to_ui((Int16)sLimMaxWait);
            // After the band count and the five limiter fields the offset is 6, or 8 for
            // VOICE_MBDRC2.
            offset++;

            //Skipping the FIR coefficient count and reserved fields.
            if (m_vers == Version.AUDIO_MBDRC3)
            {
                // AUDIO_MBDRC3 inserts the FIR coefficient count and a reserved field here,
                // matching SetDataMBDRC, so its band array moves to child 8.
                offset += 2;
            }

            // Child indices traced from here: AUDIO_MBDRC uses 6 for the band array, 7 for the FIR
            // taps and 8 for the per-band bypass flags. AUDIO_MBDRC3 uses 8, 9 and 10.
            // VOICE_MBDRC2 uses 8, skips 9 (its FIR count, written after the bands) and then uses
            // 10 and 11.
            XmlElement MBDRCBands = (XmlElement)NewMBDRCXml.ChildNodes[offset];
            XmlElement BandNode = null;
            offset++;
            if (m_vers == Version.VOICE_MBDRC2)
            {
                offset++;
            }
            int FIROffset = offset;
            offset++;
            // Despite its name, this node holds one bypass flag per band, read as zero or nonzero;
            // SetDataMBDRC writes bypass flags at this position.
            XmlElement XOverFreqs = (XmlElement)NewMBDRCXml.ChildNodes[offset];
            XmlElement XOverFreq = null;
            List<bool> ByPassStatuses = new List<bool>();
            // Stays true only if no band has its bypass flag set. After the loop it decides how
            // Solo is derived.
            bool soloIsFalseForAllBands = true;

            // Child 0 of the band array and of the bypass node is skipped, and band i is read from
            // child i + 1. The loop's band count therefore comes from the XML node count, not from
            // the Bands value parsed above.
            for (int i = 0; i < MBDRCBands.ChildNodes.Count - 1; i++)
            {
                //Stereo Linked & Sub EnaBand.
                BandNode = (XmlElement)MBDRCBands.ChildNodes[i + 1];
                XOverFreq = (XmlElement)XOverFreqs.ChildNodes[i + 1];

                //Stream Enable
                value = BandNode.ChildNodes[0].Attributes[XML_VALUE_ATTRIBUTE].Value;
                if (value.StartsWith("0x"))
                    ISEN = int.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    ISEN = int.Parse(value);
                m_mbDRCStruct.StereoLinked[i] = (ISEN == 0 ? false : true);

                //Band Enable
                value = BandNode.ChildNodes[1].Attributes[XML_VALUE_ATTRIBUTE].Value;
                if (value.StartsWith("0x"))
                    ISEN = int.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    ISEN = int.Parse(value);
                m_mbDRCStruct.SubBandEnable[i] = (ISEN == 0 ? false : true);

                //BandByPassStatus
                value = XOverFreq.Attributes[XML_VALUE_ATTRIBUTE].Value;
                if (value.StartsWith("0x"))
                    ISEN = int.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    ISEN = int.Parse(value);
                bool IsByPassed = (ISEN == 0 ? false : true);
                ByPassStatuses.Add(IsByPassed);
                if (IsByPassed)
                    soloIsFalseForAllBands = false;

                //DownSampleLvl
                value = BandNode.ChildNodes[2].Attributes[XML_VALUE_ATTRIBUTE].Value;
                if (value.StartsWith("0x"))
                    m_mbDRCStruct.MBDRCDownSampleLevel[i] = ushort.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    m_mbDRCStruct.MBDRCDownSampleLevel[i] = ushort.Parse(value);

                //Drc Delay
                value = BandNode.ChildNodes[3].Attributes[XML_VALUE_ATTRIBUTE].Value;
                ushort sDrcDelay = 0;
                if (value.StartsWith("0x"))
                    sDrcDelay = ushort.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    sDrcDelay = ushort.Parse(value);
                // Timing fields are decoded with m_SamplingRate, so the same stored delay shows a
                // different value at another rate.
                m_mbDRCStruct.MBDRCDelay[i] = (float)delay_target_to_ui((Int16)sDrcDelay, m_SamplingRate);

                //RmsTav
                value = BandNode.ChildNodes[4].Attributes[XML_VALUE_ATTRIBUTE].Value;
                ushort RmsTav = 0;
                if (value.StartsWith("0x"))
                    RmsTav = ushort.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    RmsTav = ushort.Parse(value);
                m_mbDRCStruct.RmsTav[i] = (float)rmsTAV_target_to_ui(RmsTav, m_SamplingRate);

                //MakeUpGain.
                value = BandNode.ChildNodes[5].Attributes[XML_VALUE_ATTRIBUTE].Value;
                ushort sMakeUpGain = 0;
                if (value.StartsWith("0x"))
                    sMakeUpGain = ushort.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    sMakeUpGain = ushort.Parse(value);
                m_mbDRCStruct.MakeupGain[i] = (float)makeupGain_target_to_ui_8660(sMakeUpGain);

                //Threshold.
                value = BandNode.ChildNodes[6].Attributes[XML_VALUE_ATTRIBUTE].Value;
                ushort sThreshold = 0;
                if (value.StartsWith("0x"))
                    sThreshold = ushort.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    sThreshold = ushort.Parse(value);
                m_mbDRCStruct.ExpThreshhold[i] = (float)threshold_target_to_ui((Int16)sThreshold);

                //Ratio.
                value = BandNode.ChildNodes[7].Attributes[XML_VALUE_ATTRIBUTE].Value;
                Int16 sRatio = 0;
                if (value.StartsWith("0x"))
                    sRatio = Int16.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    sRatio = Int16.Parse(value);
                m_mbDRCStruct.ExpRatio[i] = (float)ExpandRatio_target_to_ui(sRatio);

                //Attack
                value = BandNode.ChildNodes[8].Attributes[XML_VALUE_ATTRIBUTE].Value;
                uint sAttack = 0;
                if (value.StartsWith("0x"))
                    sAttack = uint.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    sAttack = uint.Parse(value);
                // The expander's attack and release are decoded with DownSampleLevel, while the
                // compressor timings below use MBDRCDownSampleLevel. SetDataMBDRC encodes with the
                // same pairing, so a change to one side must be made on both.
                m_mbDRCStruct.ExpAttack[i] = (float)attack_target_to_ui_drc(sAttack, m_SamplingRate, m_mbDRCStruct.DownSampleLevel[i]);

                //Release
                value = BandNode.ChildNodes[9].Attributes[XML_VALUE_ATTRIBUTE].Value;
                uint sRelease = 0;
                if (value.StartsWith("0x"))
                    sRelease = uint.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    sRelease = uint.Parse(value);
                m_mbDRCStruct.ExpRelease[i] = (float)release_target_to_ui_drc(sRelease, m_SamplingRate, m_mbDRCStruct.DownSampleLevel[i]);

                //Hystersis
                value = BandNode.ChildNodes[10].Attributes[XML_VALUE_ATTRIBUTE].Value;
                ushort sHystr = 0;
                if (value.StartsWith("0x"))
                    sHystr = ushort.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    sHystr = ushort.Parse(value);
                m_mbDRCStruct.ExpHysterisis[i] = (float)hysterisis_target_to_ui(sHystr);

                //Min Gain
                value = BandNode.ChildNodes[12].Attributes[XML_VALUE_ATTRIBUTE].Value;
                // Child 11 is not read. SetDataMBDRC writes a reserved zero at that position after
                // the expander hysteresis.
                int sMinGain = 0;
                if (value.StartsWith("0x"))
                    sMinGain = int.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    sMinGain = int.Parse(value);
                m_mbDRCStruct.ExpMinGain[i] = (float)ExpMinGain_target_to_ui(sMinGain);

                // Up compression

                //Threshold.
                value = BandNode.ChildNodes[13].Attributes[XML_VALUE_ATTRIBUTE].Value;
                ushort sUpcThreshold = 0;
                if (value.StartsWith("0x"))
                    sUpcThreshold = ushort.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    sUpcThreshold = ushort.Parse(value);
                m_mbDRCStruct.UpCompThreshhold[i] = (float)threshold_target_to_ui((Int16)sUpcThreshold);

                //Ratio.
                value = BandNode.ChildNodes[14].Attributes[XML_VALUE_ATTRIBUTE].Value;
                ushort sUpRatio = 0;
                if (value.StartsWith("0x"))
                    sUpRatio = ushort.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    sUpRatio = ushort.Parse(value);
                m_mbDRCStruct.UpCompRatio[i] = (float)ratio_target_to_ui(sUpRatio);

                //Attack
                value = BandNode.ChildNodes[15].Attributes[XML_VALUE_ATTRIBUTE].Value;
                uint sUpAttack = 0;
                if (value.StartsWith("0x"))
                    sUpAttack = uint.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    sUpAttack = uint.Parse(value);
                m_mbDRCStruct.UpCompAttack[i] = (float)attack_target_to_ui_drc(sUpAttack, m_SamplingRate, m_mbDRCStruct.MBDRCDownSampleLevel[i]);

                //Release
                value = BandNode.ChildNodes[16].Attributes[XML_VALUE_ATTRIBUTE].Value;
                uint sUpRelease = 0;
                if (value.StartsWith("0x"))
                    sUpRelease = uint.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    sUpRelease = uint.Parse(value);
                m_mbDRCStruct.UpCompRelease[i] = (float)release_target_to_ui_drc(sUpRelease, m_SamplingRate, m_mbDRCStruct.MBDRCDownSampleLevel[i]);

                //Hystersis
                value = BandNode.ChildNodes[17].Attributes[XML_VALUE_ATTRIBUTE].Value;
                ushort usUpHystr = 0;
                if (value.StartsWith("0x"))
                    usUpHystr = ushort.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    usUpHystr = ushort.Parse(value);
                m_mbDRCStruct.UpCompHysterisis[i] = (float)hysterisis_target_to_ui(usUpHystr);

                //Threshold.
                value = BandNode.ChildNodes[18].Attributes[XML_VALUE_ATTRIBUTE].Value;
                // Int16.Parse with HexNumber reads hex as two's complement, so "0xFF80" gives -128
                // directly, without the ushort cast used for the other fields.
                Int16 sDwThreshold = 0;
                if (value.StartsWith("0x"))
                    sDwThreshold = Int16.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    sDwThreshold = Int16.Parse(value);
                m_mbDRCStruct.DWCompThreshhold[i] = (float)threshold_target_to_ui(sDwThreshold);

                //Ratio.
                value = BandNode.ChildNodes[19].Attributes[XML_VALUE_ATTRIBUTE].Value;
                ushort sDWRatio = 0;
                if (value.StartsWith("0x"))
                    sDWRatio = ushort.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    sDWRatio = ushort.Parse(value);
                m_mbDRCStruct.DWCompRatio[i] = (float)ratio_target_to_ui(sDWRatio);

                //Attack
                value = BandNode.ChildNodes[21].Attributes[XML_VALUE_ATTRIBUTE].Value;
                // Child 20 is skipped, matching the reserved zero written after the
                // down-compression ratio. Children 21 to 23 follow.
                uint sDWAttack = 0;
                if (value.StartsWith("0x"))
                    sDWAttack = uint.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    sDWAttack = uint.Parse(value);
                m_mbDRCStruct.DWCompAttack[i] = (float)attack_target_to_ui_drc(sDWAttack, m_SamplingRate, m_mbDRCStruct.MBDRCDownSampleLevel[i]);

                //Release
                value = BandNode.ChildNodes[22].Attributes[XML_VALUE_ATTRIBUTE].Value;
                uint sDWRelease = 0;
                if (value.StartsWith("0x"))
                    sDWRelease = uint.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    sDWRelease = uint.Parse(value);
                m_mbDRCStruct.DWCompRelease[i] = (float)release_target_to_ui_drc(sDWRelease, m_SamplingRate, m_mbDRCStruct.MBDRCDownSampleLevel[i]);

                //Hystersis
                value = BandNode.ChildNodes[23].Attributes[XML_VALUE_ATTRIBUTE].Value;
                ushort sDWHystr = 0;
                if (value.StartsWith("0x"))
                    sDWHystr = ushort.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    sDWHystr = ushort.Parse(value);
                m_mbDRCStruct.DWCompHysterisis[i] = (float)hysterisis_target_to_ui(sDWHystr);
            }

            // Solo is derived from the bypass flags. When no band is bypassed, every Solo is
            // false; otherwise a band is soloed exactly when it is not bypassed. Example: bypass
            // flags 0, 1, 1 give Solo true, false, false.
            for (int i = 0; i < ByPassStatuses.Count; i++)
            {
                if (soloIsFalseForAllBands)
                    m_mbDRCStruct.Solo[i] = false;
                else
                    m_mbDRCStruct.Solo[i] = ByPassStatuses[i] ? false : true;
            }

            // FIR taps are read from child 1 onward, skipping child 0, into m_intFirCoeffs. They
            // replace what the crossover handler computed, so SetDataMBDRC writes back the stored
            // taps until the crossovers change.
            m_intFirCoeffs.Clear();
            XmlElement FIRCoeffs = (XmlElement)NewMBDRCXml.ChildNodes[FIROffset];
            Int16 firType = 0;
            for (int i = 1; i < FIRCoeffs.ChildNodes.Count; i++)
            {
                value = FIRCoeffs.ChildNodes[i].Attributes[XML_VALUE_ATTRIBUTE].Value;
                if (value.StartsWith("0x"))
                    firType = Int16.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    firType = Int16.Parse(value);
                m_intFirCoeffs.Add(firType);
            }

            if (m_isRTC)
            {
                if (m_vers == Version.VOICE_MBDRC2 || m_vers == Version.AUDIO_MBDRC3)
                {
                    bool is_ord32k = true;
                    {
                        // RTC check that the stored taps fit the chosen rate. The totals 141, 222,
                        // 283 and 344 are the running sums for 2 to 5 bands with the long orders
                        // and clear the flag; 97, 130, 163 and 196 are the sums for the short
                        // orders. The message appears when the order set and the selected rate
                        // disagree, e.g. 196 taps at 48000 Hz, and only for more than one band. A
                        // count that matches neither list leaves the flag true.
                        if (m_intFirCoeffs.Count == 141 || m_intFirCoeffs.Count == 222 || m_intFirCoeffs.Count == 283 || m_intFirCoeffs.Count == 344)
                        {
                            is_ord32k = false;
                        }
                        else if (m_intFirCoeffs.Count == 97 || m_intFirCoeffs.Count == 130 || m_intFirCoeffs.Count == 163 || m_intFirCoeffs.Count == 196)
                        {
                            is_ord32k = true;
                        }
                        if (is_ord32k && m_SamplingRate >= 32000 ||
                            !is_ord32k && m_SamplingRate < 32000)
                        {
                            if (m_mbDRCStruct.Bands > 1)
                            {
                                MessageBox.Show("MBDRC Sampling Rate selected is not the same as DSP Sampling Rate. Select the correct Sampling Rate, else MBDRC cannot be tuned.", "Error");
                            }

                        }
                    }
                }
            }

            // The parsed struct is pushed to the control only after every field is set, so a parse
            // exception above skips this call.
            m_mbdrcuiCtl.SetMBDRCUIStruct(m_mbDRCStruct);

            // On the first load, any modification flags raised while the data was applied are
            // cleared, so a freshly opened view does not report unsaved data.
            if (this.isFirstTime)
            {
                dataIsModified = false;
                m_specViewDataUpdated = false;
            }
        }

        /// <summary>
        /// For updating UI with Previous/ new payloads of the DRC.
        /// </summary>
        /// <param name="interfaceIdToDefMap">Map of interface id and its definition</param>
        /// <param name="interfaceIdToPayloadMap">Map of interface id and its payload</param>
        public void GetDataDRC(Dictionary<uint, XmlNode> interfaceIdToDefMap, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            string value = "";
            //Fetching MBDRC_ENABLE Flag.
            uint MBDRC_Enable_ID = 0;
            // Reads the single-band DRC layout. Child 0 (the enable copy written by SetDataDRC)
            // and child 4 (a zero field) are not read, and children 1 to 20 follow SetDataDRC's
            // write order one to one.
            if (m_vers == Version.VOICE_MBDRC2 || m_vers == Version.VOICE_MBDRC || m_vers == Version.VOICE_DRC)
            {
                MBDRC_Enable_ID = 0x00010E00;
            }
            else
            {
                MBDRC_Enable_ID = 0x00010C07;
            }

            // The enable flag is read the same way as in GetDataMBDRC: a 4-byte integer, where any
            // nonzero value means enabled.
            int ISEN = BitConverter.ToInt32(interfaceIdToPayloadMap[MBDRC_Enable_ID], 0);
            m_mbDRCStruct.MBEnable = (ISEN == 0 ? false : true);

            //Fetching the payload from the Common Set. (Does contain all the components).
            XmlElement NewMBDRCXml = (XmlElement)interfaceIdToDefMap[0x00010E0E];
            XmlParser.GetXmlInOrgFormat(_utilsInstance, NewMBDRCXml, interfaceIdToPayloadMap[0x00010E0E]);
            // The band count is fixed at 1, not read from the payload; the DRC layout carries no
            // band count.
            m_mbDRCStruct.Bands = 1;

            value = NewMBDRCXml.ChildNodes[1].Attributes[XML_VALUE_ATTRIBUTE].Value;
            UInt16 sDrcDelay = 0;
            if (value.StartsWith("0x"))
                sDrcDelay = ushort.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
            else
                sDrcDelay = ushort.Parse(value);
            m_mbDRCStruct.MBDRCDelay[0] = (float)delay_target_to_ui((Int16)sDrcDelay, m_SamplingRate);

            //RmsTav
            value = NewMBDRCXml.ChildNodes[2].Attributes[XML_VALUE_ATTRIBUTE].Value;
            ushort RmsTav = 0;
            if (value.StartsWith("0x"))
                RmsTav = ushort.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
            else
                RmsTav = ushort.Parse(value);
            m_mbDRCStruct.RmsTav[0] = (float)rmsTAV_target_to_ui(RmsTav, m_SamplingRate);

            //MakeUpGain.
            value = NewMBDRCXml.ChildNodes[3].Attributes[XML_VALUE_ATTRIBUTE].Value;
            ushort sMakeUpGain = 0;
            if (value.StartsWith("0x"))
                sMakeUpGain = ushort.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
            else
                sMakeUpGain = ushort.Parse(value);
            m_mbDRCStruct.MakeupGain[0] = (float)makeupGain_target_to_ui_8660(sMakeUpGain);

            //Threshold.
            value = NewMBDRCXml.ChildNodes[5].Attributes[XML_VALUE_ATTRIBUTE].Value;
            ushort sThreshold = 0;
            if (value.StartsWith("0x"))
                sThreshold = ushort.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
            else
                sThreshold = ushort.Parse(value);
            m_mbDRCStruct.ExpThreshhold[0] = (float)threshold_target_to_ui((Int16)sThreshold);

            //Ratio.
            value = NewMBDRCXml.ChildNodes[6].Attributes[XML_VALUE_ATTRIBUTE].Value;
            Int16 sRatio = 0;
            if (value.StartsWith("0x"))
                sRatio = Int16.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
            else
                sRatio = Int16.Parse(value);
            m_mbDRCStruct.ExpRatio[0] = (float)ExpandRatio_target_to_ui(sRatio);

            //Hystersis
            value = NewMBDRCXml.ChildNodes[7].Attributes[XML_VALUE_ATTRIBUTE].Value;
            ushort sHystr = 0;
            if (value.StartsWith("0x"))
                sHystr = ushort.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
            else
                sHystr = ushort.Parse(value);
            m_mbDRCStruct.ExpHysterisis[0] = (float)hysterisis_target_to_ui(sHystr);

            //Attack
            value = NewMBDRCXml.ChildNodes[8].Attributes[XML_VALUE_ATTRIBUTE].Value;
            uint sAttack = 0;
            if (value.StartsWith("0x"))
                sAttack = uint.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
            else
                sAttack = uint.Parse(value);
            // As in the multi-band path, the expander timings use DownSampleLevel and the
            // compressor timings use MBDRCDownSampleLevel, in step with SetDataDRC.
            m_mbDRCStruct.ExpAttack[0] = (float)attack_target_to_ui_drc(sAttack, m_SamplingRate, m_mbDRCStruct.DownSampleLevel[0]);

            //Release
            value = NewMBDRCXml.ChildNodes[9].Attributes[XML_VALUE_ATTRIBUTE].Value;
            uint sRelease = 0;
            if (value.StartsWith("0x"))
                sRelease = uint.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
            else
                sRelease = uint.Parse(value);
            m_mbDRCStruct.ExpRelease[0] = (float)release_target_to_ui_drc(sRelease, m_SamplingRate, m_mbDRCStruct.DownSampleLevel[0]);

            //Min Gain
            value = NewMBDRCXml.ChildNodes[10].Attributes[XML_VALUE_ATTRIBUTE].Value;
            int sMinGain = 0;
            if (value.StartsWith("0x"))
                sMinGain = int.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
            else
                sMinGain = int.Parse(value);
            m_mbDRCStruct.ExpMinGain[0] = (float)ExpMinGain_target_to_ui(sMinGain);

            // Up compression

            //Threshold.
            value = NewMBDRCXml.ChildNodes[11].Attributes[XML_VALUE_ATTRIBUTE].Value;
            ushort sUpcThreshold = 0;
            if (value.StartsWith("0x"))
                sUpcThreshold = ushort.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
            else
                sUpcThreshold = ushort.Parse(value);
            m_mbDRCStruct.UpCompThreshhold[0] = (float)threshold_target_to_ui((Int16)sUpcThreshold);

            //Ratio.
            value = NewMBDRCXml.ChildNodes[12].Attributes[XML_VALUE_ATTRIBUTE].Value;
            ushort sUpRatio = 0;
            if (value.StartsWith("0x"))
                sUpRatio = ushort.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
            else
                sUpRatio = ushort.Parse(value);
            m_mbDRCStruct.UpCompRatio[0] = (float)ratio_target_to_ui(sUpRatio);

            //Attack
            value = NewMBDRCXml.ChildNodes[13].Attributes[XML_VALUE_ATTRIBUTE].Value;
            uint sUpAttack = 0;
            if (value.StartsWith("0x"))
                sUpAttack = uint.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
            else
                sUpAttack = uint.Parse(value);
            m_mbDRCStruct.UpCompAttack[0] = (float)attack_target_to_ui_drc(sUpAttack, m_SamplingRate, m_mbDRCStruct.MBDRCDownSampleLevel[0]);

            //Release
            value = NewMBDRCXml.ChildNodes[14].Attributes[XML_VALUE_ATTRIBUTE].Value;
            uint sUpRelease = 0;
            if (value.StartsWith("0x"))
                sUpRelease = uint.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
            else
                sUpRelease = uint.Parse(value);
            m_mbDRCStruct.UpCompRelease[0] = (float)release_target_to_ui_drc(sUpRelease, m_SamplingRate, m_mbDRCStruct.MBDRCDownSampleLevel[0]);

            //Hystersis
            value = NewMBDRCXml.ChildNodes[15].Attributes[XML_VALUE_ATTRIBUTE].Value;
            ushort usUpHystr = 0;
            if (value.StartsWith("0x"))
                usUpHystr = ushort.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
            else
                usUpHystr = ushort.Parse(value);
            m_mbDRCStruct.UpCompHysterisis[0] = (float)hysterisis_target_to_ui(usUpHystr);

            //Threshold.
            value = NewMBDRCXml.ChildNodes[16].Attributes[XML_VALUE_ATTRIBUTE].Value;
            ushort sDwThreshold = 0;
            if (value.StartsWith("0x"))
                sDwThreshold = ushort.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
            else
                sDwThreshold = ushort.Parse(value);
            m_mbDRCStruct.DWCompThreshhold[0] = (float)threshold_target_to_ui((Int16)sDwThreshold);

            //Attack
            value = NewMBDRCXml.ChildNodes[17].Attributes[XML_VALUE_ATTRIBUTE].Value;
            uint sDWAttack = 0;
            if (value.StartsWith("0x"))
                sDWAttack = uint.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
            else
                sDWAttack = uint.Parse(value);
            m_mbDRCStruct.DWCompAttack[0] = (float)attack_target_to_ui_drc(sDWAttack, m_SamplingRate, m_mbDRCStruct.MBDRCDownSampleLevel[0]);

            //Release
            value = NewMBDRCXml.ChildNodes[18].Attributes[XML_VALUE_ATTRIBUTE].Value;
            uint sDWRelease = 0;
            if (value.StartsWith("0x"))
                sDWRelease = uint.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
            else
                sDWRelease = uint.Parse(value);
            m_mbDRCStruct.DWCompRelease[0] = (float)release_target_to_ui_drc(sDWRelease, m_SamplingRate, m_mbDRCStruct.MBDRCDownSampleLevel[0]);

            //Ratio.
            value = NewMBDRCXml.ChildNodes[19].Attributes[XML_VALUE_ATTRIBUTE].Value;
            ushort sDWRatio = 0;
            if (value.StartsWith("0x"))
                sDWRatio = ushort.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
            else
                sDWRatio = ushort.Parse(value);
            m_mbDRCStruct.DWCompRatio[0] = (float)ratio_target_to_ui(sDWRatio);

            //Hystersis
            value = NewMBDRCXml.ChildNodes[20].Attributes[XML_VALUE_ATTRIBUTE].Value;
            ushort sDWHystr = 0;
            if (value.StartsWith("0x"))
                sDWHystr = ushort.Parse(value.Substring(2), System.Globalization.NumberStyles.HexNumber);
            else
                sDWHystr = ushort.Parse(value);
            m_mbDRCStruct.DWCompHysterisis[0] = (float)hysterisis_target_to_ui(sDWHystr);

            //For DRC PopUp only.
            m_mbDRCStruct.IsDRC = true;
            m_mbdrcuiCtl.SetMBDRCUIStruct(m_mbDRCStruct);
        }

        /// <summary>
        /// Builds the payloads from the UI values based on the version of MBDRCs.
        /// </summary>
        /// <param name="PID_DataMap">PID and Payload corresponding to it.</param>
        public void SetDataMBDRC(out Dictionary<uint, byte[]> PID_DataMap)
        {
            // Reads the control's current values. Payload layout: [VOICE_MBDRC2: frame length 0,
            // reserved 0], band count, five limiter fields, [AUDIO_MBDRC3: FIR count, 0], one
            // block per band, [VOICE_MBDRC2: FIR count], FIR taps, one bypass flag per band, [all
            // but VOICE_MBDRC2: trailing 0]. Values use BitConverter's machine byte order.
            m_mbDRCStruct = m_mbdrcuiCtl.GetMBDRCUIStruct();
            PID_DataMap = new Dictionary<uint, byte[]>();
            if (PID_DataMap == null) return;

            //Setting the MBDRC_ENABLE flag.
            uint PID = 0;
            if (m_vers == Version.VOICE_MBDRC2 || m_vers == Version.VOICE_MBDRC || m_vers == Version.VOICE_DRC)
            {
                PID = 0x00010E00;
            }
            else
            {
                PID = 0x00010C07;
            }
            // The enable flag is written as a 4-byte integer, 1 or 0, under the same ID that
            // GetDataMBDRC reads.
            int MBDRC_Enable = m_mbDRCStruct.MBEnable ? 1 : 0;
            PID_DataMap.Add(PID, System.BitConverter.GetBytes(MBDRC_Enable));

            //Payload from the Common Set. (Does contain all the components).
            List<byte> PIDData = new List<byte>();
            int offset = 0;
            // The frame length is always written as 0 here.
            if (m_vers == Version.VOICE_MBDRC2)
            {
                ushort frameLength = 0;
                ushort Reserved = 0;
                PIDData.AddRange(System.BitConverter.GetBytes(frameLength));
                PIDData.AddRange(System.BitConverter.GetBytes(Reserved));
            }

            offset = 2;

            // The band count comes from the struct. The loops below write that many band blocks
            // and bypass flags, and the struct's per-band arrays must hold that many entries.
            ushort Bands = m_mbDRCStruct.Bands;
            PIDData.AddRange(System.BitConverter.GetBytes(Bands));

            Int16 sLimThreshold = lim_threshold_ui_to_target(m_mbDRCStruct.LimThreshold);
            PIDData.AddRange(System.BitConverter.GetBytes(sLimThreshold));

            Int16 sLimMakeupGain = lim_makeupGain_ui_to_target(m_mbDRCStruct.LimrMakeupGain);
            PIDData.AddRange(System.BitConverter.GetBytes(sLimMakeupGain));

            Int16 sLimGc = lim_Gc_ui_to_target(m_mbDRCStruct.LimGainRecoveryCoeff);
            PIDData.AddRange(System.BitConverter.GetBytes(sLimGc));

            Int16 sLimDelay = lim_Delay_ui_to_target(m_mbDRCStruct.LimDealy);
            PIDData.AddRange(System.BitConverter.GetBytes(sLimDelay));

            Int16 sLimMaxWait = lim_MaxWait_ui_to_target(m_mbDRCStruct.LimMaxWait);
            PIDData.AddRange(System.BitConverter.GetBytes(sLimMaxWait));

            //Bypass status.
            bool soloFalseForAllBands = true;
            bool soloStatus;
            // soloFalseForAllBands ends up true when every Solo value matches the first, whether
            // all true or all false, and then every bypass flag is written as 0. With a mixed set,
            // each band that is not soloed is bypassed.
            if (m_mbDRCStruct.Solo.GetLength(0) > 0)
            {
                soloStatus = m_mbDRCStruct.Solo[0];
                for (int i = 1; i < m_mbDRCStruct.Bands; i++)
                {
                    if (soloStatus != m_mbDRCStruct.Solo[i])
                    {
                        soloFalseForAllBands = false;
                        break;
                    }
                }
            }

            //// New parameter length for AUDIO_MBDRC3
            if (m_vers == Version.AUDIO_MBDRC3)
            {
                // The count written is the number of taps currently in m_intFirCoeffs, e.g. 344
                // for five bands with the long orders. It has to agree with the taps appended
                // after the band blocks.
                PIDData.AddRange(System.BitConverter.GetBytes((UInt16)m_intFirCoeffs.Count));
                PIDData.AddRange(System.BitConverter.GetBytes((UInt16)0));
            }
            offset++;

            // Each band block is 64 bytes: eighteen 2-byte fields, three of them reserved zeros,
            // and seven 4-byte fields. Example: AUDIO_MBDRC with five bands and 196 taps gives 12
            // + 5 × 64 + 196 × 2 + 5 × 2 + 2 = 736 bytes.
            for (int i = 0; i < m_mbDRCStruct.Bands; i++)
            {
                // StereoLink
                Int16 sStereoLinked = (Int16)(m_mbDRCStruct.StereoLinked[i] ? 1 : 0);
                PIDData.AddRange(System.BitConverter.GetBytes(sStereoLinked));

                // BandEnable
                Int16 sBandEnable = (Int16)(m_mbDRCStruct.SubBandEnable[i] ? 1 : 0);
                PIDData.AddRange(System.BitConverter.GetBytes(sBandEnable));

                // DownSample
                ushort sDownSampleLevel = m_mbDRCStruct.MBDRCDownSampleLevel[i];
                PIDData.AddRange(System.BitConverter.GetBytes(sDownSampleLevel));

                // DRC Delay
                Int16 sDrcDelay = drc_delay_ui_to_target(m_mbDRCStruct.MBDRCDelay[i], m_SamplingRate);
                PIDData.AddRange(System.BitConverter.GetBytes(sDrcDelay));

                // RmsTav
                ushort usRmsTAV = rmsTAV_ui_to_target(m_mbDRCStruct.RmsTav[i], m_SamplingRate);
                PIDData.AddRange(System.BitConverter.GetBytes(usRmsTAV));

                // MakeupGain
                Int16 sMakeupGain = makeupGain_ui_to_target_8660(m_mbDRCStruct.MakeupGain[i]);
                PIDData.AddRange(System.BitConverter.GetBytes(sMakeupGain));

                // Expand threshold
                Int16 sExpThreshold = threshold_ui_to_target(m_mbDRCStruct.ExpThreshhold[i]);
                PIDData.AddRange(System.BitConverter.GetBytes(sExpThreshold));

                // Expand Ratio
                Int16 sExpRatio = ExpandRatio_ui_to_target(m_mbDRCStruct.ExpRatio[i]);
                PIDData.AddRange(System.BitConverter.GetBytes(sExpRatio));

                // Expand Attack
                UInt32 usExpAttack = attack_ui_to_target_drc(m_mbDRCStruct.ExpAttack[i], m_SamplingRate, m_mbDRCStruct.DownSampleLevel[i]);
                PIDData.AddRange(System.BitConverter.GetBytes(usExpAttack));

                // Expand Release
                UInt32 usExpRelease = release_ui_to_target_drc(m_mbDRCStruct.ExpRelease[i], m_SamplingRate, m_mbDRCStruct.DownSampleLevel[i]);
                PIDData.AddRange(System.BitConverter.GetBytes(usExpRelease));

                // Expand Hysterisis
                UInt16 usExpHysterisis = hysterisis_ui_to_target(m_mbDRCStruct.ExpHysterisis[i]);
                PIDData.AddRange(System.BitConverter.GetBytes(usExpHysterisis));

                // Reserved
                usExpHysterisis = 0;
                // Reserved zero after the expander hysteresis; GetDataMBDRC skips it as child 11.
                PIDData.AddRange(System.BitConverter.GetBytes(usExpHysterisis));

                // Expand Min Gain
                Int32 sExpMinGain = ExpMinGain_ui_to_target(m_mbDRCStruct.ExpMinGain[i]);
                PIDData.AddRange(System.BitConverter.GetBytes(sExpMinGain));

                // UpComp Threshold
                Int16 sUpCompThreshold = threshold_ui_to_target(m_mbDRCStruct.UpCompThreshhold[i]);
                PIDData.AddRange(System.BitConverter.GetBytes(sUpCompThreshold));

                // UpComp ratio
                ushort usUpCompRatio = ratio_ui_to_target(m_mbDRCStruct.UpCompRatio[i]);
                PIDData.AddRange(System.BitConverter.GetBytes(usUpCompRatio));

                // Up comp Attack
                UInt32 usUpAttack = attack_ui_to_target_drc(m_mbDRCStruct.UpCompAttack[i], m_SamplingRate, m_mbDRCStruct.MBDRCDownSampleLevel[i]);
                PIDData.AddRange(System.BitConverter.GetBytes(usUpAttack));

                // Up Comp Release
                UInt32 usUpRelease = release_ui_to_target_drc(m_mbDRCStruct.UpCompRelease[i], m_SamplingRate, m_mbDRCStruct.MBDRCDownSampleLevel[i]);
                PIDData.AddRange(System.BitConverter.GetBytes(usUpRelease));

                // Up Comp Hysterisis
                UInt16 usUpComHysterisis = hysterisis_ui_to_target(m_mbDRCStruct.UpCompHysterisis[i]);
                PIDData.AddRange(System.BitConverter.GetBytes(usUpComHysterisis));

                // DwComp Threshold
                Int16 sDwCompThreshold = threshold_ui_to_target(m_mbDRCStruct.DWCompThreshhold[i]);
                PIDData.AddRange(System.BitConverter.GetBytes(sDwCompThreshold));

                // DwComp Ratio
                ushort usDwCompRatio = ratio_ui_to_target(m_mbDRCStruct.DWCompRatio[i]);
                PIDData.AddRange(System.BitConverter.GetBytes(usDwCompRatio));

                //Reserved.
                usUpComHysterisis = 0;
                // Reserved zero after the down-compression ratio; it is skipped on read as child
                // 20.
                PIDData.AddRange(System.BitConverter.GetBytes(usUpComHysterisis));

                // Dw comp Attack
                UInt32 usDwAttack = attack_ui_to_target_drc(m_mbDRCStruct.DWCompAttack[i], m_SamplingRate, m_mbDRCStruct.MBDRCDownSampleLevel[i]);
                PIDData.AddRange(System.BitConverter.GetBytes(usDwAttack));

                // Dw Comp Release
                UInt32 usDwRelease = release_ui_to_target_drc(m_mbDRCStruct.DWCompRelease[i], m_SamplingRate, m_mbDRCStruct.MBDRCDownSampleLevel[i]);
                PIDData.AddRange(System.BitConverter.GetBytes(usDwRelease));

                // Dw Comp Hysterisis
                UInt16 usDwComHysterisis = hysterisis_ui_to_target(m_mbDRCStruct.DWCompHysterisis[i]);
                PIDData.AddRange(System.BitConverter.GetBytes(usDwComHysterisis));

                // Trailing reserved zero that closes the band block. GetDataMBDRC reads nothing
                // past child 23.
                usDwComHysterisis = 0;
                PIDData.AddRange(System.BitConverter.GetBytes(usDwComHysterisis));
            }
            // VOICE_MBDRC2 places its FIR count after the band blocks, not before them.
            if (m_vers == Version.VOICE_MBDRC2)
            {
                PIDData.AddRange(System.BitConverter.GetBytes((UInt16)m_intFirCoeffs.Count));
                offset++;
            }
            // Taps are appended in crossover order, 2 bytes each.
            for (int i = 0; i < m_intFirCoeffs.Count; i++)
                PIDData.AddRange(System.BitConverter.GetBytes(m_intFirCoeffs[i]));

            for (int i = 0; i < m_mbDRCStruct.Bands; i++)
            {
                // Bypass is 1 only for a band that is not soloed while the Solo values are mixed.
                // Example: Solo true, false, false gives bypass 0, 1, 1, which GetDataMBDRC reads
                // back as the same Solo states.
                Int16 ByPass = (Int16)(soloFalseForAllBands ? 0 : m_mbDRCStruct.Solo[i] ? 0 : 1);
                PIDData.AddRange(System.BitConverter.GetBytes(ByPass));
            }

            PID = 0;
            if (m_vers == Version.VOICE_MBDRC)
            {
                PID = 0x00010E08;
            }
            else if (m_vers == Version.VOICE_MBDRC2)
            {
                PID = 0x00010E66;
            }
            else if (m_vers == Version.VOICE_DRC)
            {
                PID = 0x00010E08;
            }
            else if (m_vers == Version.AUDIO_MBDRC)
            {
                PID = 0x00010C08;
            }
            else if (m_vers == Version.AUDIO_MBDRC2)
            {
                PID = 0x0001070C;
            }
            else if (m_vers == Version.AUDIO_MBDRC3)
            {
                PID = 0x0001090C;
            }
            // Every variant except VOICE_MBDRC2 ends with a reserved zero; VOICE_MBDRC2 instead
            // begins with its two leading fields.
            if (m_vers != Version.VOICE_MBDRC2)
            {
                ushort Reserved = 0;
                PIDData.AddRange(System.BitConverter.GetBytes(Reserved));
            }

            // Add to PID Data Map
            PID_DataMap.Add(PID, PIDData.ToArray());

            // Only for AUDIO_MBDRC3/VOICE_MBDRC2
            if (m_vers == Version.AUDIO_MBDRC3 || m_vers == Version.VOICE_MBDRC2)
            {
                //saving Xover Frequencies separately.
                uint XoverPID = 0;
                if (m_vers == Version.AUDIO_MBDRC3)
                {
                    XoverPID = 0x0001090D;
                }
                else {
                    XoverPID = 0x00010E67;
                }

                // Crossover frequencies go into their own parameter, 4 bytes per entry after each
                // ushort is widened to uint, so four crossovers take 16 bytes. GetDataMBDRC reads
                // them back from the same IDs.
                List<byte> XoverPIDData = new List<byte>();
                for (int i = 0; i < m_mbDRCStruct.XOverFreqs.Length; i++)
                {
                    uint freq = m_mbDRCStruct.XOverFreqs[i];
                    XoverPIDData.AddRange(System.BitConverter.GetBytes(freq));
                }
                // Add to PID Data Map
                PID_DataMap.Add(XoverPID, XoverPIDData.ToArray());
            }
        }

        /// <summary>
        /// Builds the DRC payload from the UI values.
        /// </summary>
        /// <param name="PID_DataMap">PID and Payload corresponding to it.</param>
        public void SetDataDRC(out Dictionary<uint, byte[]> PID_DataMap)
        {
            // Builds the single-band DRC layout, taking every field from index 0 of the struct
            // arrays. The enable value is written twice: as the 4-byte enable parameter and as the
            // first 2-byte field of the DRC payload.
            m_mbDRCStruct = m_mbdrcuiCtl.GetMBDRCUIStruct();
            PID_DataMap = new Dictionary<uint, byte[]>();
            PID_DataMap = new Dictionary<uint, byte[]>();
            if (PID_DataMap == null) return;

            //Setting the MBDRC_ENABLE flag.
            uint PID = 0;
            if (m_vers == Version.VOICE_MBDRC2 || m_vers == Version.VOICE_MBDRC || m_vers == Version.VOICE_DRC)
            {
                PID = 0x00010E00;
            }
            else
            {
                PID = 0x00010C07;
            }
            int MBDRC_Enable = m_mbDRCStruct.MBEnable ? 1 : 0;
            PID_DataMap.Add(PID, System.BitConverter.GetBytes(MBDRC_Enable));

            //Payload from the Common Set. (Does contain all the components).
            List<byte> PIDData = new List<byte>();
            Int16 LimBypassFalg = (Int16)MBDRC_Enable;
            PIDData.AddRange(System.BitConverter.GetBytes(LimBypassFalg));
            PIDData.AddRange(System.BitConverter.GetBytes(drc_delay_ui_to_target(m_mbDRCStruct.MBDRCDelay[0], m_SamplingRate)));
            PIDData.AddRange(System.BitConverter.GetBytes(rmsTAV_ui_to_target(m_mbDRCStruct.RmsTav[0], m_SamplingRate)));
            PIDData.AddRange(System.BitConverter.GetBytes(makeupGain_ui_to_target_8660(m_mbDRCStruct.MakeupGain[0])));
            // A zero field sits between the makeup gain and the expander threshold; GetDataDRC
            // skips it as child 4.
            LimBypassFalg = 0;
            PIDData.AddRange(System.BitConverter.GetBytes(LimBypassFalg));
            PIDData.AddRange(System.BitConverter.GetBytes(threshold_ui_to_target(m_mbDRCStruct.ExpThreshhold[0])));
            PIDData.AddRange(System.BitConverter.GetBytes(ExpandRatio_ui_to_target(m_mbDRCStruct.ExpRatio[0])));
            PIDData.AddRange(System.BitConverter.GetBytes(hysterisis_ui_to_target(m_mbDRCStruct.ExpHysterisis[0])));
            PIDData.AddRange(System.BitConverter.GetBytes(attack_ui_to_target_drc(m_mbDRCStruct.ExpAttack[0], m_SamplingRate, m_mbDRCStruct.DownSampleLevel[0])));
            PIDData.AddRange(System.BitConverter.GetBytes(release_ui_to_target_drc(m_mbDRCStruct.ExpRelease[0], m_SamplingRate, m_mbDRCStruct.DownSampleLevel[0])));
            PIDData.AddRange(System.BitConverter.GetBytes(ExpMinGain_ui_to_target(m_mbDRCStruct.ExpMinGain[0])));// min Gain
            PIDData.AddRange(System.BitConverter.GetBytes(threshold_ui_to_target(m_mbDRCStruct.UpCompThreshhold[0])));//threshold
            PIDData.AddRange(System.BitConverter.GetBytes(ratio_ui_to_target(m_mbDRCStruct.UpCompRatio[0])));// ratio
            PIDData.AddRange(System.BitConverter.GetBytes(attack_ui_to_target_drc(m_mbDRCStruct.UpCompAttack[0], m_SamplingRate, m_mbDRCStruct.MBDRCDownSampleLevel[0])));
            PIDData.AddRange(System.BitConverter.GetBytes(release_ui_to_target_drc(m_mbDRCStruct.UpCompRelease[0], m_SamplingRate, m_mbDRCStruct.MBDRCDownSampleLevel[0])));
            PIDData.AddRange(System.BitConverter.GetBytes(hysterisis_ui_to_target(m_mbDRCStruct.UpCompHysterisis[0])));// Hystr
            PIDData.AddRange(System.BitConverter.GetBytes(threshold_ui_to_target(m_mbDRCStruct.DWCompThreshhold[0])));// threshold
            PIDData.AddRange(System.BitConverter.GetBytes(attack_ui_to_target_drc(m_mbDRCStruct.DWCompAttack[0], m_SamplingRate, m_mbDRCStruct.MBDRCDownSampleLevel[0])));
            PIDData.AddRange(System.BitConverter.GetBytes(release_ui_to_target_drc(m_mbDRCStruct.DWCompRelease[0], m_SamplingRate, m_mbDRCStruct.MBDRCDownSampleLevel[0])));
            PIDData.AddRange(System.BitConverter.GetBytes(ratio_ui_to_target(m_mbDRCStruct.DWCompRatio[0])));// ratio
            PIDData.AddRange(System.BitConverter.GetBytes(hysterisis_ui_to_target(m_mbDRCStruct.DWCompHysterisis[0])));// Hystr

            // The DRC payload always goes under this one ID, the key GetDataDRC reads.
            PID_DataMap.Add(0x00010E0E, PIDData.ToArray());
        }

        #region //////////    Helper functions for UI value storing retrieving ///////////////
        /// <summary>
        /// For Updating the XOver Frequencies.
        /// </summary>
        private void GetXOverFreqsFromDataToUI(XmlNode xoverPIDNode)
        {
            // Copies crossover values by position from the first child's children into both the
            // control's struct and m_mbDRCStruct, so the XML must not list more entries than those
            // arrays hold.
            if (null != xoverPIDNode)
            {
                if (xoverPIDNode.FirstChild != null)
                {
                    for (int i = 0; i < xoverPIDNode.FirstChild.ChildNodes.Count; i++)
                    {
                        // A value above 65535 keeps only its low 16 bits after the cast to ushort.
                        ushort usTemp = (ushort)ConverterUtils.ConvertStringToUI32(xoverPIDNode.FirstChild.ChildNodes[i].Attributes[XML_VALUE_ATTRIBUTE].Value);
                        // A nonzero entry replaces the default. A zero keeps the current value
                        // unless it is below the previous entry, in which case it is raised to
                        // match, keeping the list non-decreasing. Example: defaults 600, 1200,
                        // 2400, 4000 with stored values 3000, 0, 0, 0 give 3000, 3000, 3000, 4000.
                        if (usTemp != 0)
                        {
                            m_mbdrcuiCtl.GetMBDRCUIStruct().XOverFreqs[i] = usTemp;
                            m_mbDRCStruct.XOverFreqs[i] = usTemp;
                        }
                        else if (i > 0 && m_mbDRCStruct.XOverFreqs[i] < m_mbDRCStruct.XOverFreqs[i - 1])
                        {
                            m_mbdrcuiCtl.GetMBDRCUIStruct().XOverFreqs[i] = m_mbdrcuiCtl.GetMBDRCUIStruct().XOverFreqs[i - 1];
                            m_mbDRCStruct.XOverFreqs[i] = m_mbDRCStruct.XOverFreqs[i - 1];
                        }
                    }
                }
            }
        }

        #endregion  //////////    Helper functions for UI value storing retrieving ///////////////
        internal bool GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            // Always reports success. The payloads come straight from the current UI values
            // through UpdateXmlInstanceFromUIValues, which needs the control created by the first
            // load.
            this.UpdateXmlInstanceFromUIValues(out PID_DataMap);
            return true;
        }

        internal bool GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            // Status depends on dataIsModified alone, so it reads as unsaved until a load with
            // resetDataModifiedFlags clears the flag.
            if (this.dataIsModified == true)
            {
                viewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
            }
            else
            {
                viewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
            }
            return true;
        }

        /// <summary>
        /// Returns the currently selected sampling rate in the view
        /// </summary>
        /// <returns>selected sampling rate as uint</returns>
        internal uint GetSamplerateFromView()
        {
            // The rate last chosen by SetSamplingRates or by the rate-change handler; it is 48000
            // until the first load.
            return m_SamplingRate;
        }

        /// <summary>
        /// handle the HelpRequested evnet
        /// </summary>
        /// <param name="sender">sender of this event</param>
        /// <param name="hlpevent">details about the event</param>
        private void MBDRCView_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // clear the flag so the event processing will not happen
            _specViewHolder.ClearHelpRequestedFlag();

            // MousePos is in screen coordinates, and GetControlPathForPoint converts it itself.
            // The holder's flag has already been cleared before the lookup.
            Point contextmenupoint = new Point(hlpevent.MousePos.X, hlpevent.MousePos.Y);
            string controlPath = GetControlPathForPoint(contextmenupoint);
            String helpKeyWord = GetHelpKeyword(controlPath);

            // The keyword can be null when nothing under the pointer matches, and it is passed to
            // the holder as is.
            _specViewHolder.RaiseHelpRequestedEvent(helpKeyWord);

            return;
            
        }
    }
}
