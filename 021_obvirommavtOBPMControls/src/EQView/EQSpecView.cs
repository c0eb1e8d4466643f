/*
 * Hosts a Windows Forms dialog that edits a multi-stage IIR equalizer stored in a parameter
 * definition. It runs in one of two modes chosen at construction: raw fixed-point biquad
 * coefficients with a packed format word, or per-stage filter settings (type, frequency, gain, Q)
 * with bypass and core type. Values are read by walking the definition's element list in a fixed
 * order, starting at the element whose name contains PEQ_CONFIG. They become per-band data in
 * m_PEdata and the flat list m_intDesignIIRCoeff, which drive the parametric control and a summed
 * response graph. Edits recompute coefficients and redraw, and Apply or OK write the values back
 * in the same order and generate a payload. Named presets are matched against and written into
 * that same element sequence, and user presets persist as a binary-serialized list of name/value
 * pairs.
 */
namespace obviro.mm.avt.OBPM_Controls.EQView
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Runtime.Serialization;
    using obviro.mm.avt.IIRCustomControls.ParametricEQ;
    using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
    using obviro.mm.avt.Diagnostics.Logging;
    using GraphControl;

    using IIRDesignNS = global::IIRInterOp;
    using obviro.mm.avt.UtilityLib.ConverterUtility;

    /// <summary>
    /// EQSpecView class
    /// </summary>
    public class EQSpecView : Form
    {
        /// <summary>
        /// Logger TAG for MM_EQ_Spec_View
        /// </summary>
        private const String LOG_TAG = @"MM_EQ_Spec_View";

        /// <summary>
        /// Contains the stage string
        /// </summary>
        private const String STR_STAGE = @"Stage";

        /// <summary>
        /// Contains the no of coeffs
        /// </summary>
        private const int m_numCoefs = 5;

        /// <summary>
        /// Contains the Bit mask to get no of stages
        /// </summary>
        private const int PEQ_NUM_STAGES_MASK = 0xFF;

        /// <summary>
        /// RAW String for filter type
        /// </summary>
        private const string RAW_FILTER_TYPE = @"RAW";
        
        /// <summary>
        /// Constant string for preset Add text
        /// </summary>
        private const string STR_PRESET_ADD = @"Add";

        /// <summary>
        /// Constant string for preset Delete text
        /// </summary>
        private const string STR_PRESET_DEL = @"Delete";

        /// <summary>
        /// Constant string for for default preset
        /// </summary>
        private const string STR_DEFAULT_PRESET = @"Default";
                
        #region Event handle declaration

        /// <summary>
        /// Raised when the Apply button is clicked
        /// </summary>
        public event EQApplyButtonEventHandler OnEqApplyButtonClicked;

        #endregion //End Of Event handle declaration 

        #region private variables

        /// <summary>
        /// Parameter definition that holds the equalizer values. Reading, writing, default loading
        /// and preset matching all locate the element named with PEQ_CONFIG and then step through
        /// ElementsList by position. The element order in this definition is therefore the layout
        /// every one of those methods depends on.
        /// </summary>
        private IParamDefinition m_paramPidDef = null;

        /// <summary>
        /// Count of active stages, from 0 up to m_numStages. It is set from the loaded parameters,
        /// from the stage combo in RefreshPEQ and from applied presets. It bounds every loop that
        /// writes coefficients, fills the coefficient list view, builds frequency arrays or sums
        /// stage responses.
        /// </summary>
        private short m_iirStage;

        /// <summary>
        /// Sampling rate in Hz. The constructor replaces the default with the argument, or with the
        /// combo default of 16000 when the argument is 0, and afterwards only the sample-rate combo
        /// changes it. Half of it is the top of the frequency axis and the frequency clamp, for
        /// example 24000 Hz at 48000.
        /// </summary>
        private int m_SamplingRate = 48000;

        /// <summary>
        /// Maximum number of stages given to the constructor. It sizes the flat coefficient list
        /// (five entries per stage), the per-stage maps, the stage combo and every positional walk
        /// through the parameter elements, including stages that are currently inactive.
        /// </summary>
        private int m_numStages;

        /// <summary>
        /// Band count and sample rate handed to PEQCtl.UpdatePEQControl whenever the number of
        /// shown bands changes.
        /// </summary>
        private PEQStruct m_PEQdata;

        /// <summary>
        /// Working band data indexed by zero-based band. UpDateChangeBandCoeff writes it together
        /// with m_intDesignIIRCoeff, and GetPEData copies its first m_iirStage bands.
        /// UpdateXmlInstanceFromUIValues reads the filter types, and in settings mode also the
        /// frequency, gain and Q, from it when saving.
        /// </summary>
        private PEData m_PEdata;

        /// <summary>
        /// Keep track of rawstage the user opted
        /// </summary>
        private short m_iUseRawStageNum = -1;
        
        // coeff and shift factor formatting based of the QFORMAT for specific feature
        private string m_strCoeffQFormat = string.Empty;
                
        /// <summary>
        /// Contains the list of hardcoded and user defined presets
        /// </summary>
        List<KeyValuePair<string, string>> m_kvpPresets = new List<KeyValuePair<string, string>>();        

        /// <summary>
        /// Stage gain controls keyed as Stage1, Stage2 and so on. GetControlInfo clears and refills
        /// this map and the other stage-keyed control maps on each scan of PEQCtl, so they only
        /// hold controls found by the latest scan.
        /// </summary>
        private Dictionary<String, NumericUpDown> m_mapStageGainNumUpdown;

        /// <summary>
        /// Stage Q factor controls, keyed and refilled the same way as the gain map.
        /// </summary>
        private Dictionary<String, NumericUpDown> m_mapStageQFactorNumUpdown;

        /// <summary>
        /// Stage filter-type combos keyed by stage. In coefficient mode GetControlInfo attaches the
        /// drop-down handlers to each combo it adds, and it detaches them from the previous entries
        /// before clearing the map.
        /// </summary>
        private Dictionary<String, ComboBox> m_mapStagFilterTypeCmbBox;

        /// <summary>
        /// Contains the text box which displays the cut off frequency for the control in UI
        /// </summary>
        Dictionary<String, TextBox> m_mapTextBoxCutoffFreq;

        /// <summary>
        /// PreGain control of the first stage, captured by GetControlInfo. It is disabled while
        /// stage 1 is set to RAW and enabled again when stage 1 leaves RAW.
        /// </summary>
        private NumericUpDown m_ctrlMasterGain;

        /// <summary>
        /// Reset button on the graph
        /// </summary>
        private ToolStripButton m_toolstripResetButton;

        /// <summary>
        /// Checks whether the show byPass control
        /// </summary>
        private Boolean m_bShowBypassCtrl = false;

        /// <summary>
        /// control tooltip object for control strip boxes
        /// </summary>
        private ToolTip m_TextUserCtrlstoolTip;

        /// <summary>
        /// Octave order used for the response graph
        /// </summary>
        private NTHORDER m_intNthOctaveOrder;

        /// <summary>
        /// Whether the response of each stage is shown
        /// </summary>
        private bool m_bShowAllGraph;

        /// <summary>
        /// Filter type drop down close event is being handled
        /// </summary>
        private bool m_bCmbFilTypeCloseEvtInProg;

        /// <summary>
        /// Filter type a stage combo showed when its drop down opened
        /// </summary>
        private string m_strFilterTypeOnDropDown = string.Empty;

        /// <summary>
        /// Raw coefficients have to be applied
        /// </summary>
        private bool m_bUseRawCoeff;

        /// <summary>
        /// Numerator values b0, b1, b2 returned by the raw input dialog. ApplyRAWCoefficients
        /// consumes them for the stage held in m_iUseRawStageNum.
        /// </summary>
        private int[] m_RawNumCoeff;

        /// <summary>
        /// Denominator values returned by the raw input dialog. ApplyRAWCoefficients uses entries 0
        /// and 1, so the third entry is not read.
        /// </summary>
        private int[] m_RawDenCoeff;

        /// <summary>
        /// Index of the RAW filter type
        /// </summary>
        private int m_iRawFilterIndex;

        /// <summary>
        /// Gain each stage had before it was switched to RAW, keyed by stage. It is put back into
        /// the controls when the stage leaves RAW, and every stage starts at 0 dB.
        /// </summary>
        private Dictionary<string, double> m_MapStagePrevStageGain;

        /// <summary>
        /// Q factor saved when a stage becomes RAW; every stage starts at 0.25.
        /// </summary>
        private Dictionary<string, float> m_MapStagePrevStageQFactor;

        /// <summary>
        /// Frequency saved when a stage becomes RAW; every stage starts at 1 Hz.
        /// </summary>
        private Dictionary<string, int> m_MapStagePrevFrequency;

        /// <summary>
        /// Marks stages whose last applied type was RAW. PEQCtl_PEQDatachanged uses the mark to
        /// restore and re-enable the saved frequency, gain and Q once, then clears it.
        /// </summary>
        private Dictionary<string, bool> m_MapStagePrevSelectionRaw;

        /// <summary>
        /// Stage controls are being updated for RAW
        /// </summary>
        private bool m_bRawStageCtrlUpdateInProg;

        /// <summary>
        /// Last five coefficients of each stage, keyed by stage. GetCoeffInfoForRAW and
        /// ApplyRAWCoefficients fill it. CheckToUseRawCoeff copies an entry back into
        /// m_intDesignIIRCoeff when a stage is switched away from RAW, so the stage regains the
        /// coefficients it had before.
        /// </summary>
        private Dictionary<string, int[]> m_mapStageLastCoeff;

        /// <summary>
        /// Last shift factor of each stage, as read by GetCoeffInfoForRAW.
        /// </summary>
        private Dictionary<string, int> m_mapStageLastShiftFactor;

        /// <summary>
        /// Set when a user preset is added or deleted. The closing handler re-serializes the user
        /// presets into m_uiPersistData only when this flag is set.
        /// </summary>
        private bool m_bPresetModified;

        /// <summary>
        /// Preset combo index last selected. It is set to -1 whenever the user edits a band, so no
        /// preset counts as applied after an edit.
        /// </summary>
        private int m_lastPreset;

        /// <summary>
        /// Presets that cannot be deleted: Default, built from element defaults, plus the presets
        /// passed to SetPresetInfo. Selecting one of these names keeps the Add/Delete button
        /// disabled.
        /// </summary>
        private Dictionary<string, string[]> m_mapHardcodedPresets;

        /// <summary>
        /// Every preset name mapped to its values joined by single spaces. Matching, applying and
        /// adding presets all split or join on a space, so a value that itself contained a space
        /// would not survive the round trip.
        /// </summary>
        private Dictionary<string, string> m_mapPresetnameValues;

        /// <summary>
        /// Set by LoadPresets just before it selects the preset that matches the current
        /// parameters. The selection handler then returns once, without reapplying values that are
        /// already in the definition.
        /// </summary>
        private bool m_bPresetMatched;

        /// <summary>
        /// Set by the preset handler just before it writes the stage text. The stage combo handler
        /// then returns once, instead of clearing the preset selection that was just made.
        /// </summary>
        private bool m_bPresetSelection;

        /// <summary>
        /// Interop filter designer. It translates stage settings into fixed-point coefficients,
        /// reverses coefficients into settings, and computes gain responses and shift factors.
        /// </summary>
        private IIRDesignNS.IIRFilterClass m_iirFilter;

        /// <summary>
        /// Graph of the combined response of all active stages plus the master gain.
        /// </summary>
        private Graph m_IIRGraph;

        /// <summary>
        /// One graph per possible stage while Show All is on, indexed by zero-based stage; the list
        /// is empty otherwise.
        /// </summary>
        private List<Graph> m_listStagesGraph;

        /// <summary>
        /// Flat fixed-point coefficient list with five entries per stage in the order b0, b1, b2,
        /// a1, a2. Stage n occupies indexes 5n to 5n+4, so stage index 2 uses 10 to 14. Loading
        /// fills it with 5 * m_numStages zeros, and UpDateChangeBandCoeff writes nothing while the
        /// list is empty.
        /// </summary>
        private List<int> m_intDesignIIRCoeff;

        /// <summary>
        /// Frequency points of the last computed response, paired by index with
        /// m_lstGainOfFilterResp.
        /// </summary>
        private List<double> m_lstFreqOfFilterResp;

        private List<double> m_lstGainOfFilterResp;

        /// <summary>
        /// Shift factor of each active stage, one entry per stage. UpdateRespGraphicForCoeffs
        /// divides every coefficient of stage m by 2^(31 - shift), and the save path writes these
        /// entries to the shift elements.
        /// </summary>
        private List<UInt16> m_shiftFactor;

        /// <summary>
        /// Master gain in whole dB. In coefficient mode it is converted to and from a shift plus a
        /// 1.31 gain value; in settings mode it is stored as it is.
        /// </summary>
        private short m_masterGain;

        /// <summary>
        /// When set, the next RefreshPEQ skips UpdatePEQBands once and clears the flag.
        /// </summary>
        private bool m_bByPassStageChange;

        /// <summary>
        /// Set once the parameters have been loaded into the view.
        /// </summary>
        protected bool m_bIIREnabled;

        /// <summary>
        /// Selects the mode for the whole dialog and is fixed at construction. True edits raw
        /// fixed-point biquad coefficients with a packed format word. False edits per-stage filter
        /// settings together with bypass and core type.
        /// </summary>
        private bool m_bParamsAreCoefs;

        /// <summary>
        /// Band data read back from PEQCtl right after loading; buttonReset_Click pushes it back
        /// into the control.
        /// </summary>
        private PEData m_PreviousPEdata;

        /// <summary>
        /// Active stage count at load time, restored by Reset.
        /// </summary>
        private short m_PreviirStage;

        /// <summary>
        /// Holds the tooltips of the Apply and Reset buttons.
        /// </summary>
        private ToolTip m_TooltipCtrl;

        /// <summary>
        /// Lower bound of the response graph's X axis in Hz.
        /// </summary>
        protected double m_minX = 1d;

        #endregion //private variables


        #region public variables

        /// <summary>
        /// UI persist data holding the user defined presets
        /// </summary>
        public byte[] m_uiPersistData;

        /// <summary>
        /// List of PID and their payloads
        /// </summary>
        private Dictionary<uint, byte[]> m_pidMap = new Dictionary<uint, byte[]>();
        /// <summary>
        /// Payload map keyed by parameter id. It holds the map passed to the constructor until OK
        /// or Apply replaces it with the map built by GetPayloadFromView, which has at most one
        /// entry.
        /// </summary>
        public Dictionary<uint, byte[]> pid_Map
        {
            get { return m_pidMap;  }
            set { m_pidMap = value; }
        }

        /// <summary>
        /// Whether the presets were modified by the user
        /// </summary>
        public bool PresetModified
        {
            get { return m_bPresetModified; }
        }

        /// <summary>
        /// Keep track of the changes done on the designer
        /// </summary>
        private bool m_bDataModified = false;


        #endregion //public variables

        #region Designer variables

        private System.ComponentModel.IContainer components = null;
        protected System.Windows.Forms.ToolStrip m_designToolStrip;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        protected System.Windows.Forms.ToolStripComboBox toolStripCmbBoxStage;
        private System.Windows.Forms.ToolStripLabel toolStripLabel2;
        private System.Windows.Forms.ToolStripComboBox toolStripCmbBoxSampleRate;
        private System.Windows.Forms.SplitContainer m_iirDesignSplit2;
        private System.Windows.Forms.SplitContainer splitContainer1;
        /// <summary>
        /// Response graph. Its X maximum follows half the sampling rate, and its point-drag events
        /// arrive in GraphControl_FreqGainChanged.
        /// </summary>
        protected GraphControlMMEQ m_graphCtl;
        private System.Windows.Forms.GroupBox grpBoxIIRCoeffs;
        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// Coefficient list with one row per stage: a label column, then b0, b1, b2, a1, a2 in hex.
        /// UpdateIIRDesigner rebuilds it, and it is visible only while Show Coeff expands its
        /// panel.
        /// </summary>
        protected System.Windows.Forms.ListView m_lstIIRCoeff;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        /// <summary>
        /// Parametric band editor. GetControlInfo locates its per-band controls by type and name,
        /// and its change event drives PEQCtl_PEQDatachanged.
        /// </summary>
        protected ParametricEQCtl PEQCtl;
        private System.Windows.Forms.ToolStripButton toolStripBtnShowCoeff;
        private System.Windows.Forms.CheckBox AutoYAxisScaling;
        private System.Windows.Forms.Panel buttonsPanel;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.CheckBox checkBoxByPass;
        private System.Windows.Forms.Button buttonApply;
        private System.Windows.Forms.Button buttonReset;
        private System.Windows.Forms.ToolStripLabel toolStripLabel3;
        private System.Windows.Forms.ToolStripComboBox m_presetComboBox;
        private System.Windows.Forms.ToolStripButton m_btnAddPreset;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.Label lblCoreType;
        private System.Windows.Forms.ComboBox cmbBoxCoreType;
        private System.Windows.Forms.CheckBox btnShowAll;

        #endregion //Designer variables

        /// <summary>
        ///EQSpecView constructor 
        /// </summary>
        /// <param name="interfaceIdToPayloadMap">IID to payload map</param>
        /// <param name="samplingRate">Sampling rate, 0 lets the user select it</param>
        /// <param name="bParamsAreCoefs">Whether the parameters are coefficients</param>
        /// <param name="maxStage">Maximum number of stages</param>
        /// <param name="paramPidDef">Parameter definition</param>
        public EQSpecView(Dictionary<uint, byte[]> interfaceIdToPayloadMap, int samplingRate, bool bParamsAreCoefs, short maxStage = 5, IParamDefinition paramPidDef = null)
        {
            // The map is kept so that UpdatePayloadToView can parse the entry whose key is the
            // definition's ParamId; pid_Map also exposes it.
            m_pidMap = interfaceIdToPayloadMap;
            m_paramPidDef = paramPidDef;
            m_bParamsAreCoefs = bParamsAreCoefs;

            // Designer controls must exist before AddFilterTypes configures PEQCtl.
            // m_bParamsAreCoefs is set before that call because AddFilterTypes picks its type list
            // from it.
            InitializeComponent();
            AddFilterTypes();
        
            m_PEQdata = new PEQStruct();
            //create the dictionary entries needed for the UI
            m_mapStageGainNumUpdown= new Dictionary<string, NumericUpDown>();
            m_mapStagFilterTypeCmbBox = new Dictionary<string, ComboBox>();
            m_mapTextBoxCutoffFreq = new Dictionary<string, TextBox>();
            m_mapStageQFactorNumUpdown = new Dictionary<string, NumericUpDown>();
            //Intialize the tooltip class
            m_TextUserCtrlstoolTip = new ToolTip();
            // No stage is active until ReadCoeffsFromParamdef reads the stage count from the
            // definition.
            m_iirStage = 0;            
            // A rate of 0 makes the rate selectable, starting at 16000 Hz. Any other value becomes
            // the only combo entry and the combo is disabled; no rate-change handler is attached
            // in that case.
            if (samplingRate == 0)
            {
                m_SamplingRate = GetSamplingRate();
            }
            else
            {
                m_SamplingRate = samplingRate;
                toolStripCmbBoxSampleRate.Items.Add(m_SamplingRate.ToString());
                toolStripCmbBoxSampleRate.SelectedIndex = 0;
                toolStripCmbBoxSampleRate.Enabled = false;
            }

            // Create IIR Designer instance
            m_iirFilter = new IIRDesignNS.IIRFilterClass();

            // Create IIR Designer  ctrl   
            PEQCtl.PEQDatachanged += PEQCtl_PEQDatachanged;
            PEQCtl.Visible = true;
            // Bypass and core type exist only in settings mode. The three core types are listed in
            // order, and the selected index (0, 1 or 2, or -1 with nothing selected) is written to
            // the element after PEQ_CONFIG.
            if (!m_bParamsAreCoefs)
            {
                checkBoxByPass.Visible = true;
                cmbBoxCoreType.Visible = true;
                lblCoreType.Visible = true;

                cmbBoxCoreType.Items.Add(@"SH (Single precision feedback)");
                cmbBoxCoreType.Items.Add(@"HQ (First order error feedback)");
                cmbBoxCoreType.Items.Add(@"DH (Double precision feedback)");                        
            }           
            
            // Frequency axis ends at half the sampling rate, for example 8000 Hz for a 16000 Hz
            // rate.
            m_graphCtl.XMax = m_SamplingRate / 2d;
            
            // The maximum stage count must be set before IntializeGraph fills the stage combo, and
            // before loading, which sizes the coefficient list and the band data from it.
            m_numStages = maxStage;
            IntializeGraph();
            // Loads the parameters: parses the payload into the definition, then builds band data,
            // coefficients and the graph from the definition.
            UpdatePayloadToView(m_pidMap);

            // Loading does not count as an edit, so Apply starts disabled and the data is not
            // marked modified.
            buttonApply.Enabled = false;
            m_bDataModified = false;

            // Get PEData handle and keep it, Reset button helps to back to last parameters
            m_PreviirStage = m_iirStage;
            // The snapshot is taken from PEQCtl after loading, so Reset returns the control to the
            // values the dialog opened with.
            m_PreviousPEdata = new PEData(m_iirStage);
            PEQCtl.GetFreGainDatafromControl(m_PreviousPEdata);

            //Text messages for receive button
            m_TooltipCtrl = new ToolTip();
            m_TooltipCtrl.SetToolTip(buttonApply, "Writes coefficients to DSP without closing dialog");
            m_TooltipCtrl.SetToolTip(buttonReset, "Restores coefficients to when dialog was originally opened");
            // RAW caches start empty; in coefficient mode GetCoeffInfoForRAW fills them below.
            m_mapStageLastCoeff = new Dictionary<string, int[]>();
            m_mapStageLastShiftFactor = new Dictionary<string, int>();
           
            //create 3 * 1 for 1st order and 3 * 3 for 2 Order , always taking before
            //values here as by default only 1 stage will be enabled
            m_RawNumCoeff = new int[3];
            m_RawDenCoeff = new int[3];
            // Stage index 0 is the initial target of a RAW apply. CheckToUseRawCoeff later
            // replaces it with the chosen stage, or with -1 when the raw dialog is cancelled.
            m_iUseRawStageNum = 0;            

            //create the dictionary enteries for the raw
            m_MapStagePrevStageGain = new Dictionary<string, double>();
            m_MapStagePrevStageQFactor = new Dictionary<string, float>();
            m_MapStagePrevFrequency = new Dictionary<string, int>();
            m_MapStagePrevSelectionRaw = new Dictionary<string, bool>();

            // Every possible stage gets restore defaults for leaving RAW: 0 dB, Q 0.25 and 1 Hz,
            // not marked as RAW.
            for (int index = 0; index < m_numStages; index++)
            {
                string stageID = STR_STAGE + (index + 1).ToString();
                //prev gain            
                m_MapStagePrevStageGain.Add(stageID, 0);
                //prev q factor
                m_MapStagePrevStageQFactor.Add(stageID, 0.25f);
                //prev frequency
                m_MapStagePrevFrequency.Add(stageID, 1);
                //prev select filter type raw
                m_MapStagePrevSelectionRaw.Add(stageID, false);
            }

            if (m_bParamsAreCoefs)
            {
                // Coefficient mode: stages whose combo shows RAW have frequency, Q and, on stage
                // 1, master gain disabled. The loaded coefficients and shift factors are then
                // cached per stage.
                UpdateAllStageCtrlsforRAWFiltype();
                // Get the last loaded coeff info
                GetCoeffInfoForRAW();
            }
            else
            {
                // Settings mode: the controls follow the bypass state read from the parameters,
                // and a checked bypass disables editing.
                Boolean bByPass = checkBoxByPass.Checked;
                EnableControls(!bByPass);
            }

         }

        /// <summary>
        /// Fills the rate combo with five fixed rates and returns 16000 as the starting rate. The
        /// 16000 entry is selected before the change handler is attached, and index 1 is that same
        /// entry. Construction therefore does not go through the handler that re-reads the
        /// parameters.
        /// </summary>
        private int GetSamplingRate()
        {
            int iSamplingRate = 16000;
            toolStripCmbBoxSampleRate.Items.Add(@"8000");
            toolStripCmbBoxSampleRate.Items.Add(@"16000");
            toolStripCmbBoxSampleRate.Items.Add(@"24000");
            toolStripCmbBoxSampleRate.Items.Add(@"32000");
            toolStripCmbBoxSampleRate.Items.Add(@"48000");
            toolStripCmbBoxSampleRate.SelectedItem = iSamplingRate.ToString();

            toolStripCmbBoxSampleRate.SelectedIndexChanged += toolStripCmbBoxSampleRate_SelectedIndexChanged;
            toolStripCmbBoxSampleRate.SelectedIndex = 1;
            toolStripCmbBoxSampleRate.Enabled = true;
            return iSamplingRate;
        }


        /// <summary>
        /// This is for additional info of custom persist data and presets infomation
        /// as this will help to load and define info properly on form init
        /// </summary>
        /// <param name="uiPersistData"></param>
        /// <param name="dictPresetNameValues"></param>
        public void SetPresetInfo(byte[] uiPersistData, Dictionary<string, string[]> dictPresetNameValues)
        {
            // Presets rely on the parameters the constructor has already loaded, because
            // LoadPresets compares presets with the current element values to select a match. The
            // persisted bytes are stored first because LoadPresets deserializes them from this
            // field.
            m_uiPersistData = uiPersistData;
            LoadPresets(dictPresetNameValues);            
        }

        /// <summary>
        /// Add filter types to the QCC object if not already done so
        /// Can add more filter types as per the requirements in future
        /// </summary>
        private void AddFilterTypes()
        {
            //those filter types are supported for ICS, ACF, VPP, etc.
            //all use STAGE nomenclature in the ParamDefinition
            List<string> bandTypeStrings = new List<string>
                                            {"HPF", //Hi Pass Filter
                                            "PEQ", //Peaking Equalizer
                                            "LPF", //Lo Pass Filter
                                            RAW_FILTER_TYPE //Raw      
                                            };
            // RAW_filterIndex
            m_iRawFilterIndex = 3;

            //those filter types are supported for safety and music enhancer features
            //all use SETTINGS naming convention in the ParamDefinition
            List<string> bandTypeStrings2 = new List<string> {"BYPASS", //bypass
                                "Lo Pass 1st Order",
                                "Hi Pass 1st Order",
                                "All Pass 1st Order",
                                "Lo Shelf 1st Order",
                                "Hi Shelf 1st Order",
                                "Tilt 1st Order",
                                "Lo Pass 2nd Order",
                                "Hi Pass 2nd Order",
                                "All Pass 2nd Order",
                                "Lo Shelf 2nd Order",
                                "Hi Shelf 2nd Order",
                                "Tilt 2nd Order",
                                "PEQ"};

            // Coefficient mode lists HPF, PEQ, LPF and RAW. RAW's position 3 equals
            // m_iRawFilterIndex, the value compared with the 3-bit type codes packed in the format
            // word. Settings mode lists the 14 setting-based types and has no RAW entry.
            if (m_bParamsAreCoefs)
            {
                PEQCtl.ConfigureQCC(bandTypeStrings);
            }
            else
            {
                PEQCtl.ConfigureQCC(bandTypeStrings2);
            }

           
            
        }

        /// <summary>
        /// This will initial the  Graph and custom UI components based on the stages and generate the graph
        /// </summary>
        private void IntializeGraph()
        {
            // Combined response graph; UpdateUIValuesFromXmlInstance adds it to the graph control
            // after loading.
            m_IIRGraph = new Graph("Filter Response");
            m_IIRGraph.GraphColor = Color.LightSteelBlue;
            m_intDesignIIRCoeff = new List<int>();
            m_shiftFactor = new List<UInt16>();
            m_lstFreqOfFilterResp = new List<double>();
            m_lstGainOfFilterResp = new List<double>();

            // Stage entries run from 0 to m_numStages inclusive, so 0 (no active stage) can be
            // chosen; with 5 stages the combo holds 0 through 5.
            Int16 minStages = 0;
            // Added extra one for bypass
            for (int index = minStages; index < m_numStages + 1; index++)
            {
                toolStripCmbBoxStage.Items.Add(index.ToString());
            }

            // Only the X-range button is shown, and legends stay hidden.
            m_graphCtl.m_toolStripXRange.Visible = true;
            m_graphCtl.XMin = m_minX;
            m_graphCtl.m_legentToolButton.Visible = false;
            m_graphCtl.ShowLegends = false;
            m_graphCtl.SetXRageButtonVisibillity = false;
            m_listStagesGraph = new List<Graph>();
            // Dragging a point on the graph reports its stage, frequency and gain to
            // GraphControl_FreqGainChanged.
            m_graphCtl.FreqGainValueChanged += GraphControl_FreqGainChanged;
        }

        /// <summary>
        /// This will set the values of the Graph and custom UI components based on the command info values
        /// </summary>
        private void UpdateUIValuesFromXmlInstance()
        {
            // Band data is sized for every possible stage, not only the active ones, because a
            // full read in ReadCoeffsFromParamdef fills all of them.
            m_PEdata = new PEData((Int16)m_numStages);
            // Zero-filled coefficient slots, five per stage (25 for 5 stages), so
            // UpDateChangeBandCoeff can assign by index and its non-empty check passes. Each call
            // of this method appends another set of slots.
            for (int index = 0; index < (m_numCoefs * m_numStages); index++)
            {
                m_intDesignIIRCoeff.Add(0);
            }
            // Sample rate that PEQCtl receives together with the band count.
            m_PEQdata.m_SampleRate = (uint)m_SamplingRate;

            for (int iStage = 0; iStage < m_numStages; iStage++)
            {
                // One list row per possible stage; UpdateIIRDesigner later rebuilds the rows for
                // the active stages only.
                m_lstIIRCoeff.Items.Add(STR_STAGE + (iStage + 1).ToString());
            }
            // Full read: the band data and coefficients of every stage are rebuilt from the
            // definition.
            ReadCoeffsFromParamdef();
            m_graphCtl.AddGraph(m_IIRGraph);
            m_graphCtl.Refresh();
            m_bIIREnabled = true;
            // The stage combo shows the stage count that was loaded.
            toolStripCmbBoxStage.Text = m_iirStage.ToString();
        }

        /// <summary>
        /// This will get the PEQ Config Base element. The Stage, master Gain and core type elements are under PEQ config element
        /// </summary>
        /// <returns></returns>
        private IConfigElement GetPEQConfigElement()
        {
            // Returns the first element whose name contains PEQ_CONFIG, or null when there is
            // none. Every positional walk in this class starts at this element's index.
            IConfigElement baseElement = null;
            baseElement = m_paramPidDef.ElementsList.FirstOrDefault(item => (item as IConfigElement).Name.Contains("PEQ_CONFIG")) as IConfigElement;
            return baseElement;
        }

        /// <summary>
        /// Get the Nyquist frequency based on the samplign rate. This is 95% of sampling rate/2
        /// </summary>
        /// <returns></returns>
        private uint GetNyquistFreq()
        {
            // m_SamplingRate / 2 uses integer division, and 95 % of the result is then truncated.
            // For example, 48000 gives 22800 and 44100 gives 20947. In coefficient mode this is
            // the upper bound for typed frequencies.
            uint nyquistFrequency = (uint)(0.95 * (m_SamplingRate / 2)); 
            return nyquistFrequency;
        }

        /// <summary>
        /// This will Read all the coefficients values from Param definition and set the Graph and custom UI components based on the command info values
        /// </summary>
        private void ReadCoeffsFromParamdef(bool bReadallcoeff = true)
        {
            // The element layout after PEQ_CONFIG differs by mode, and this method and
            // UpdateXmlInstanceFromUIValues must step through it in the same order. bReadallcoeff
            // false, used after a preset is applied, rebuilds only the active stages.
            IConfigElement basePEQElement = null;
            int iStages = 0;
            // Coefficient mode layout: format word, shift, 1.31 gain, then five coefficients per
            // possible stage, then one shift factor per possible stage. That is 3 + 6 *
            // m_numStages elements, or 33 for 5 stages.
            if (m_bParamsAreCoefs)
            {
                int[][] numeric = new int[m_numStages][];
                int[][] denomnator = new int[m_numStages][];

                Int16[][] shiftFactor = new Int16[m_numStages][];
                // Initialize each row.
                for (Int16 i = 0; i < m_numStages; i++)
                {
                    numeric[i] = new int[3];
                    denomnator[i] = new int[3];
                    // Shift rows have 10 entries, but only index 0 is filled and used.
                    shiftFactor[i] = new Int16[10];
                }
                
                basePEQElement = GetPEQConfigElement();
                // Without the PEQ_CONFIG element nothing is read, and the band data stays as it
                // was.
                if (null == basePEQElement)
                {
                    Logger.Instance.Log(LogLevels.Debug, LogMsgTypes.Error, LOG_TAG, "Could not find base Equalizer parameter");
                    return;
                }

                int paramPidDefIndex = m_paramPidDef.ElementsList.IndexOf(basePEQElement);
                int iRawFormat = 0;
                double val = 0;
                // Format word: the low 8 bits give the active stage count, and each stage n has a
                // 3-bit type starting at bit 8 + 3n. Two stages with types 1 and 3 pack as 2 + (1
                // << 8) + (3 << 11) = 6402. If the value cannot be read, the stage count and all
                // types stay 0.
                if (basePEQElement.GetQFormattedValue(out val))
                {
                    iRawFormat = (int)val;
                    iStages = (Int16)(iRawFormat & PEQ_NUM_STAGES_MASK);
                    m_iirStage = (Int16)iStages;
                }

                int shift = 0;
                int preGain = 0;
                // 1.31 scale, in which a gain value of 2^30 means 0.5.
                uint qDSPFactor = (uint)Math.Pow(2, 31);

                // Shift and gain elements are parsed from hexadecimal text.
                basePEQElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                shift = Convert.ToInt32(basePEQElement.GetValue(), 16);

                basePEQElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                //first we get the gain coef, which we need to convert to gain
                preGain = Convert.ToInt32(basePEQElement.GetValue(), 16);
                // dB = 20 * log10(gain / 2^31 * 2^shift), rounded. Gain 2^30 with shift 1 gives
                // 0.5 * 2 = 1, which is 0 dB; with shift 2 it gives 20 * log10(2) = 6 dB. This
                // inverts the split done when saving.
                m_masterGain = (Int16)(Math.Round(20 * Math.Log10((preGain / (double)qDSPFactor) * Math.Pow(2, shift))));

                // Get back the q format for coeff if qformat is not loaded. so far loading only once.
                if (m_strCoeffQFormat == string.Empty)
                {
                    // The Q format is taken once, from the element after the gain, which is the
                    // first coefficient. The index is stepped back afterwards so the coefficient
                    // loop still starts at that element.
                    paramPidDefIndex++;
                    basePEQElement = m_paramPidDef.ElementsList[paramPidDefIndex] as IConfigElement;
                    m_strCoeffQFormat = basePEQElement.QFormatValue;
                    //Reset the index
                    paramPidDefIndex--;
                }

                List<int> dbCoefInOneSet = new List<int>();
                List<string> lstOfCoef = new List<string>();
                m_shiftFactor.Clear();
                // Five elements are read per possible stage, in the element order b2, b1, b0, a2,
                // a1. They are rearranged into numerators b0, b1, b2 and denominators a1, a2,
                // matching the order in which UpdateXmlInstanceFromUIValues writes them.
                for (int n = 0; n < m_numStages; n++)
                {
                    //each stage consist of 5 coeff 
                    for (int m = 0; m < m_numCoefs; m++)
                    {
                        //read all 60 (5 * 12) coefficients
                        int coef = 0;
                        basePEQElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                        coef = Convert.ToInt32(basePEQElement.GetValue(), 16);
                        dbCoefInOneSet.Add(coef);
                    }
                    //fill in numerator and denomerator
                    //reading order is b2, a2, b0, b1, a1
                    //to write into the const Pointers, we need input order b0, b1, b2, a1, a2
                    numeric[n][0] = dbCoefInOneSet[2];
                    numeric[n][1] = dbCoefInOneSet[1];
                    numeric[n][2] = dbCoefInOneSet[0];
                    denomnator[n][0] = dbCoefInOneSet[4];
                    denomnator[n][1] = dbCoefInOneSet[3];
                    // The third denominator slot is a filler; UpDateChangeBandCoeff stores only
                    // the first two.
                    denomnator[n][2] = int.MaxValue;//Ignored
                    lstOfCoef.Clear();
                    dbCoefInOneSet.Clear();
                }

                //same way for the shift factors, read only 10 always
                for (int n = 0; n < m_numStages; n++)
                {
                    // One shift factor per possible stage follows the coefficients, and an
                    // unreadable value becomes 0.
                    basePEQElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                    if (basePEQElement.GetQFormattedValue(out val))
                    {
                        shiftFactor[n][0] = (Int16)val;
                    }
                    else
                    {
                        shiftFactor[n][0] = 0;
                    }
                }

                m_shiftFactor.Clear();
                // A full read covers all possible stages, so inactive stages also get band data. A
                // partial read leaves the bands above the active count untouched in m_PEdata.
                if (bReadallcoeff)
                {
                    // Read all stage values
                    iStages = m_numStages;
                }

                for (Int16 n = 0; n < iStages; n++)
                {
                    PEBandData pe = new PEBandData();
                    Int16 filterTypeIndex = n;
                    pe.m_bEnable = true;
                    // Type code of stage n taken from the format word, bits 8 + 3n to 10 + 3n.
                    pe.m_FilterType = (Int16)((iRawFormat >> (8 + (3 * filterTypeIndex))) & 7);
                    // Only band 0 carries the master gain as its PreGain; the other bands keep the
                    // PEBandData default.
                    if (n == 0)
                    {
                        pe.m_PreGain = m_masterGain;
                    }
                    m_shiftFactor.Add((UInt16)shiftFactor[n][0]);

                    //Check whether filter type is RAW. if yes use value as it is
                    if (pe.m_FilterType == m_iRawFilterIndex)
                    {
                        // RAW stages have no settings behind their coefficients, so they get
                        // placeholders of 1 Hz, Q 0.25 and 0 dB. Other types are reverse-designed
                        // from their coefficients, shift and sampling rate into frequency, gain
                        // and Q.
                        pe.m_MBFrePoints = 1;
                        pe.m_MBQFactor = 0.25f;
                        pe.m_MBGainPoints = 0;
                    }
                    else
                    {
                        float preGainValue = pe.m_PreGain;
                        m_iirFilter.ReverseStagePEQ(pe.m_FilterType, ref pe.m_MBGainPoints, m_SamplingRate, ref pe.m_MBFrePoints, ref pe.m_MBQFactor, ref preGainValue, numeric[n], denomnator[n], shiftFactor[n][0]);
                    }

                    // Settings recovered from coefficients are brought into the ranges the
                    // controls use. A zero or NaN Q becomes 0.25, a negative frequency becomes 1
                    // Hz, and a frequency above half the rate is clamped, so 30000 becomes 24000
                    // at 48000 Hz.
                    if(pe.m_MBQFactor == 0.0 || float.IsNaN(pe.m_MBQFactor))
                    {
                        pe.m_MBQFactor = 0.25f;
                    }
                    if (pe.m_MBFrePoints < 0)
                    {
                        pe.m_MBFrePoints = 1;
                    }
                    if (pe.m_MBFrePoints > (m_SamplingRate / 2))
                    {
                        pe.m_MBFrePoints = (m_SamplingRate / 2);
                    }
                    //refer to the IIR class, and the numbers are ordered here
                    pe.m_NumCoef.Clear();
                    // The stored coefficients are the ones read from the definition, not values
                    // recomputed from the recovered settings.
                    pe.m_NumCoef.AddRange(numeric[n]);

                    pe.m_DenCoef.Clear();
                    pe.m_DenCoef.AddRange(denomnator[n]);

                    pe.m_ShiftFactor.Clear();
                    pe.m_ShiftFactor.AddRange(shiftFactor[n]);

                    // Writes the band into m_PEdata and into the flat coefficient list at index
                    // 5n.
                    UpDateChangeBandCoeff(pe, n);
                }
            }
            else
            {
                // Coeffs are not loaded. get them.
                //Outputs
                int iSize = 10;
                // Settings mode layout: bypass flag, core type, stage count and master gain, then
                // four elements per possible stage. Those four hold filter type, frequency, gain
                // and Q, and they land in b, a, shiftFactor and qFactor respectively. The arrays
                // hold 10 entries, so stage counts up to 10 fit.
                int[] b = new int[iSize];
                int[] a = new int[iSize];
                int[] shiftFactor = new int[iSize];
                float[] qFactor = new float[iSize];

                //First get Bypass config
                basePEQElement = GetPEQConfigElement();
                double val = 0;

                // Default enable byPass
                int iBypass = ConverterUtils.ConvertStringToI32(basePEQElement.GetValue());
                // Any non-zero value checks the bypass box.
                if (iBypass == 0)
                {
                    checkBoxByPass.Checked = false;
                }
                else
                {
                    checkBoxByPass.Checked = true;
                }
                
                int paramPidDefIndex = m_paramPidDef.ElementsList.IndexOf(basePEQElement);
                int iCoreType = 0;
                basePEQElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                if (basePEQElement.GetQFormattedValue(out val))
                {
                    iCoreType = (Int16)val;

                    // A core-type index of -1 clears the combo selection.
                    if((iCoreType >= (-1)) && (iCoreType <= cmbBoxCoreType.Items.Count))
                    {
                        cmbBoxCoreType.SelectedIndex = iCoreType;
                    }
                }

                basePEQElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                if (basePEQElement.GetQFormattedValue(out val))
                {
                    iStages = (Int16)val;
                }

                // Active stage count from the third element; it is 0 if the element cannot be
                // read.
                m_iirStage = (Int16)iStages;

                basePEQElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                if (basePEQElement.GetQFormattedValue(out val))
                {
                    // In settings mode the master gain is stored directly in dB.
                    m_masterGain = (Int16)val;
                }                
                
                m_shiftFactor.Clear();
                for (Int16 n = 0; n < m_numStages; n++)
                {
                    basePEQElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                    if (basePEQElement.GetQFormattedValue(out val))
                    {
                        b[n] = (int)val;
                    }

                    basePEQElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                    if (basePEQElement.GetQFormattedValue(out val))
                    {
                        a[n] = (int)val;
                    }

                    basePEQElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                    if (basePEQElement.GetQFormattedValue(out val))
                    {
                        shiftFactor[n] = (int)val;
                    }

                    basePEQElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                    if (basePEQElement.GetQFormattedValue(out val))
                    {
                        qFactor[n] = (float)val;
                    }
                }

                // Now get filter properties for each stage
                m_shiftFactor.Clear();
                if (bReadallcoeff)
                {
                    // Read all stage values
                    iStages = m_numStages;
                }

                // Each stage's settings are translated into fixed-point coefficients, so the
                // response graph is drawn the same way as in coefficient mode.
                for (Int16 n = 0; n < iStages; n++)
                {
                    PEBandData pe = new PEBandData();
                    pe.m_bEnable = true;
                    pe.m_FilterType = (Int16)b[n];
                    pe.m_MBFrePoints = a[n];
                    pe.m_MBGainPoints = shiftFactor[n];
                    pe.m_MBQFactor = qFactor[n];
                    if (n == 0)
                    {
                        pe.m_PreGain = m_masterGain;
                    }
                    // Shift 2 is used for every stage in this mode, so UpdateRespGraphicForCoeffs
                    // divides these coefficients by 2^29.
                    m_shiftFactor.Add(2); // For non coeff read directly.

                    int[] numeric = new int[3];
                    int[] denomnator = new int[3];
                    Int16[] shiftFactor1 = new Int16[10];

                    m_iirFilter.TranslateStageMMEQ(pe.m_FilterType, pe.m_MBGainPoints, m_SamplingRate, pe.m_MBFrePoints, pe.m_MBQFactor, pe.m_PreGain, ref numeric, ref denomnator, ref shiftFactor1[0]);
                    pe.m_NumCoef.Clear();
                    pe.m_NumCoef.AddRange(numeric);

                    pe.m_DenCoef.Clear();
                    pe.m_DenCoef.AddRange(denomnator);

                    pe.m_ShiftFactor.Clear();
                    pe.m_ShiftFactor.AddRange(shiftFactor1);

                    UpDateChangeBandCoeff(pe, n);
                }
            }
            
        }

        /// <summary>
        /// This will update the Command Instance based on the Auto generated UI and select panel  components  
        /// </summary>
        private void UpdateXmlInstanceFromUIValues()
        {
            // Writes the view back into the definition in exactly the element order that
            // ReadCoeffsFromParamdef reads. Inactive stages are reset to the element defaults
            // rather than left with their old values.
            IConfigElement baseElement = null;
            if (m_bParamsAreCoefs)
            {
                int iRawFormatStage = 0;
                if (null == m_intDesignIIRCoeff)
                {
                    m_intDesignIIRCoeff = new List<int>();
                    for (int index = 0; index < (m_numCoefs * m_numStages); index++)
                    {
                        m_intDesignIIRCoeff.Add(0);
                    }
                }

                // Format word: the active stage count goes in the low byte, and each active
                // stage's type goes at bit 8 + 3n. Two stages of types 1 and 3 give 6402, which
                // ReadCoeffsFromParamdef unpacks back into the same count and types.
                int iRawFormat = m_iirStage;
                for (int index = 0; index < m_iirStage; index++)
                {                    
                    Int16 ft = m_PEdata.m_FilterType[index];
                    iRawFormat |= ft << (8 + 3 * index);
                }

                baseElement = GetPEQConfigElement();
                if (null == baseElement)
                {
                    Logger.Instance.Log(LogLevels.Debug, LogMsgTypes.Error, LOG_TAG, "Could not find base Equalizer parameter");
                    return;
                }

                int paramPidDefIndex = m_paramPidDef.ElementsList.IndexOf(baseElement);
                baseElement.SetValue(iRawFormat);

                //Qfactor for the feature uses 33 bit precision and signed
                //we dont see the need to change this format, since we take only 31 bits and the sign, and discard the 32nd bit

                // All Q factor are assumed to have same format.
                //All Q factors are written as 1.31 format meaning this value will be converted to actual number in adsp.
                //divide by 2^31 on aDSP.

                var qDSPFactor = (uint)Math.Pow(2, 31);

                //Q-gain Related Value operation..
                var coeff = Math.Pow(10, m_masterGain / 20d);

                //change to shift factor format and gain format
                //this is the inverse of what translate does for the value
                var power = (long)(-((Math.Floor(-Math.Log(coeff) * 1.4426950408889634)) - 1));
                // The master gain is split into a shift and a 1.31 gain value. At 0 dB the linear
                // gain is 1, so the power is 1 and gptemp is 0.5, giving 0.5 * 2^31 = 2^30.
                // Reading that back gives 20 * log10(0.5 * 2^1) = 0 dB.
                var gptemp = coeff * Math.Pow(2, -power);

                // This is what gets sent to adsp, while read from the files need to calculated back again.
                long fix_gain_coef = (long)(gptemp * qDSPFactor);                

                // Shift first, then gain: the order in which ReadCoeffsFromParamdef reads them.
                baseElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                baseElement.SetValue(power);

                baseElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                baseElement.SetValue(fix_gain_coef);

                // Five coefficient elements per possible stage. For an active stage the base index
                // n + iRawFormatStage equals 5n, because iRawFormatStage grows by 4 per written
                // stage. Entries are written as b2, b1, b0, a2, a1, so stage 2 writes list entries
                // 12, 11, 10, 14 and 13. Inactive stages get the element defaults.
                for (int n = 0; n < m_numStages; n++)
                {
                    // for remaining stages reset them
                    //also set the coeffs for them not being used to 0 or default
                    if (n < m_iirStage)
                    {
                        if (m_intDesignIIRCoeff.Count > 0)
                        {
                            // Numerator coeff are in sequence b2, b1, b0;
                            baseElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                            baseElement.SetValue(m_intDesignIIRCoeff.ElementAt(n + (iRawFormatStage + 2)));

                            baseElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                            baseElement.SetValue(m_intDesignIIRCoeff.ElementAt(n + (iRawFormatStage + 1)));

                            baseElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                            baseElement.SetValue(m_intDesignIIRCoeff.ElementAt(n + (iRawFormatStage)));

                            // Deno Coeff are in sequenece a2, a1
                            baseElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                            baseElement.SetValue(m_intDesignIIRCoeff.ElementAt(n + (iRawFormatStage + 4)));

                            baseElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                            baseElement.SetValue(m_intDesignIIRCoeff.ElementAt(n + (iRawFormatStage + 3)));

                            iRawFormatStage += 4;
                        }
                    }
                    else
                    {
                        baseElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                        baseElement.SetValue(baseElement.GetDefaultValueStr(null));
                        baseElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                        baseElement.SetValue(baseElement.GetDefaultValueStr(null));
                        baseElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                        baseElement.SetValue(baseElement.GetDefaultValueStr(null));
                        baseElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                        baseElement.SetValue(baseElement.GetDefaultValueStr(null));
                        baseElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                        baseElement.SetValue(baseElement.GetDefaultValueStr(null));
                    }
                }

                // Then one shift-factor element per possible stage: m_shiftFactor values for the
                // active stages, defaults for the rest.
                for (int n = 0; n < m_numStages; n++)
                {
                    if (n < m_iirStage)
                    {
                        if (m_shiftFactor.Count > 0)
                        {
                            baseElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                            baseElement.SetValue(m_shiftFactor[n]);
                        }
                    }
                    else
                    {
                        baseElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                        baseElement.SetValue(baseElement.GetDefaultValueStr(null));
                    }
                }
            }
            else
            {
                if (null == m_intDesignIIRCoeff)
                {
                    m_intDesignIIRCoeff = new List<int>();
                    for (int index = 0; index < (m_numCoefs * m_numStages); index++)
                    {
                        m_intDesignIIRCoeff.Add(0);
                    }
                }

                // Settings mode: bypass, core type, stage count and master gain are written as
                // text through SetQFormattedValue.
                baseElement = GetPEQConfigElement();
                if (checkBoxByPass.Checked)
                {
                    baseElement.SetQFormattedValue("1");
                }
                else
                {
                    baseElement.SetQFormattedValue("0");
                }
                
                int paramPidDefIndex = m_paramPidDef.ElementsList.IndexOf(baseElement);

                baseElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                // Selected core index, or -1 when nothing is selected.
                baseElement.SetQFormattedValue(cmbBoxCoreType.SelectedIndex.ToString());

                baseElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                baseElement.SetQFormattedValue(m_iirStage.ToString());

                baseElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                baseElement.SetQFormattedValue(m_masterGain.ToString());

                // Four elements per active stage in the order type, frequency, gain, Q, taken from
                // m_PEdata; inactive stages get element defaults.
                for (int n = 0; n < m_numStages; n++)
                {
                    if (n < m_iirStage)
                    {
                        baseElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                        baseElement.SetQFormattedValue(m_PEdata.m_FilterType[n].ToString());

                        baseElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                        baseElement.SetQFormattedValue(m_PEdata.m_MBFrePoints[n].ToString());

                        baseElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                        baseElement.SetQFormattedValue(m_PEdata.m_MBGainPoints[n].ToString());

                        baseElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                        baseElement.SetQFormattedValue(m_PEdata.m_MBQFactor[n].ToString());
                    }
                    else
                    {
                        baseElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                        baseElement.SetValue(baseElement.GetDefaultValueStr(null));

                        baseElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                        baseElement.SetValue(baseElement.GetDefaultValueStr(null));

                        baseElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                        baseElement.SetValue(baseElement.GetDefaultValueStr(null));

                        baseElement = m_paramPidDef.ElementsList[++paramPidDefIndex] as IConfigElement;
                        baseElement.SetValue(baseElement.GetDefaultValueStr(null));
                    }
                }
            }

        }

        /// <summary>
        /// This will calculate the Graph gain from the Coeffs and update the same in the Graph
        /// </summary>
        private void UpdateRespGraphicForCoeffs()
        {
            // As we are at UX with Rx as 48khz, considering this as max frequency and  
            // always going to have gain response from 0 to Nyq, i.e. (16khz - 48khz) / 2 or (48 / 2)
            double NyquistFrequency = m_SamplingRate ;

            // The response covers integer frequency points up to half the sampling rate, capped at
            // 48000 points; a 48000 Hz rate gives 24000 points.
            int minX = 0;
            int maxX = this.m_SamplingRate / 2;
            if (maxX > 48000)
            {
                maxX = 48000;
            }

            double[] gainOfFilterResponse = new double[maxX];
            double[] gainOfFilterResponseTemp = new double[maxX];
            int i;
            for (i = 0; i < maxX; i++)
            {
                gainOfFilterResponse[i] = 0;
            }

            bool singleStage = m_iirStage == 1;

            // Index into the flat coefficient list. It advances five entries per stage, so stage m
            // reads entries 5m to 5m+4.
            int iDenIndex = 0;
            for (int m = 0; m < m_iirStage; m++)
            {
                short numOfsos = 1;

                double[] gainInFFT = new double[maxX];
                double[] freqInFFT = new double[maxX];

                double[] bb = new double[numOfsos * 6];

                // Section layout is b0, b1, b2, a0, a1, a2 with a0 fixed at 1.0. Each fixed-point
                // value is divided by 2^(31 - shift), so with shift 2 a coefficient of 2^29
                // becomes 1.0.
                bb[0] = m_intDesignIIRCoeff[iDenIndex++] / Math.Pow(2, (31 - m_shiftFactor[m]));
                bb[1] = m_intDesignIIRCoeff[iDenIndex++] / Math.Pow(2, (31 - m_shiftFactor[m]));
                bb[2] = m_intDesignIIRCoeff[iDenIndex++] / Math.Pow(2, (31 - m_shiftFactor[m]));

                bb[3] = 1.0;
                bb[4] = m_intDesignIIRCoeff[iDenIndex++] / Math.Pow(2, (31 - m_shiftFactor[m]));
                bb[5] = m_intDesignIIRCoeff[iDenIndex++] / Math.Pow(2, (31 - m_shiftFactor[m]));

                // The designer fills gain and frequency arrays for this one section; the frequency
                // array is kept for plotting after the loop.
                m_iirFilter.GetGainFromCoeffs(ref bb, 0, ref numOfsos, maxX, NyquistFrequency, ref gainInFFT, ref freqInFFT);
                gainOfFilterResponseTemp = freqInFFT;

                // Per-stage curves are drawn only while Show All is on and more than one stage is
                // active.
                if (m_bShowAllGraph && m_listStagesGraph.Count > 0 && m_iirStage > 1)
                {
                    m_listStagesGraph[m].ClearPoints();

                    int numStages = maxX;
                    for (int i1 = 0; i1 < numStages; i1++)
                    {
                        // Points beyond half the sampling rate are not plotted.
                        if (gainOfFilterResponseTemp[i1] > (m_SamplingRate / 2))
                        {
                            break;
                        }
                        m_listStagesGraph[m].AddPoint(new PlotPoint(gainOfFilterResponseTemp[i1], gainInFFT[i1]));
                    }
                    // Done for one stage increment stage
                }

                // Stage gains are added point by point, and the master gain is then added to every
                // point, the way dB values of cascaded stages combine.
                for (int i1 = 0; i1 < maxX; i1++)
                {
                    gainOfFilterResponse[i1] = gainOfFilterResponse[i1] + gainInFFT[i1];
                }
            }

            for (int i1 = 0; i1 < maxX; i1++)
            {
                gainOfFilterResponse[i1] = gainOfFilterResponse[i1] + m_masterGain;
            }

            // An infinite gain at the first point means the coefficients cannot produce a
            // response. The user is warned, and the graph and the stored response keep their
            // previous points.
            if (gainOfFilterResponse.Count() > 0 && double.IsInfinity(gainOfFilterResponse[0]))
            {
                // This can happen if the coefficients are not properly set using the raw 
                MessageBox.Show(@"Some of Coeffs are invalid. IIR designer cannot calculate correct frequency response." + 
                    @"Please update coeffs value and try again.", @"Warnning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // With one or no active stage, leftover per-stage curves are cleared so that only the
            // combined curve shows.
            if (m_bShowAllGraph && m_listStagesGraph.Count > 0 && m_iirStage <= 1)
            {
                foreach (Graph gr in m_listStagesGraph)
                {
                    if (gr.m_pointsList.Count > 0)
                    {
                        gr.ClearPoints();
                    }
                }
            }

            // With no active stage, the stored frequencies are all 0 and every gain equals the
            // master gain.
            m_lstFreqOfFilterResp.Clear();
            m_lstGainOfFilterResp.Clear();
            m_lstFreqOfFilterResp.AddRange(gainOfFilterResponseTemp);
            m_lstGainOfFilterResp.AddRange(gainOfFilterResponse);

            {
                Graph graph = m_IIRGraph;
                graph.ClearPoints();
                int numStages = maxX;
                for (int i1 = 0; i1 < numStages; i1++)
                {
                    if (gainOfFilterResponseTemp[i1] > (m_SamplingRate / 2))
                    {
                        break;
                    }
                    graph.AddPoint(new PlotPoint(gainOfFilterResponseTemp[i1], gainOfFilterResponse[i1]));
                }
                //Updates the control frequency and gain Points:

                List<PlotPoint> PlotPointList = new List<PlotPoint>();
                // A marker for each active stage, placed at its frequency and gain from m_PEdata.
                PEData pe;
                GetPEData(out pe);
                {
                    for (int i1 = 0; i1 < m_iirStage; i1++)
                    {
                        PlotPoint eqPoint = new PlotPoint(pe.m_MBFrePoints[i1], pe.m_MBGainPoints[i1]);
                        PlotPointList.Add(eqPoint);
                    }
                    //if you try to send a series of vertexes over several times 
                    //you will cause the real time display to  not start at the origin 
                    //but to start at (actual point - the new series is full).
                    if (PlotPointList.Count > 0)
                    {
                        m_graphCtl.DisplayEqPoint(PlotPointList);
                    }
                    // Invalidate the graph once the points are added.
                    m_graphCtl.Invalidate();
                    m_graphCtl.Refresh();
                }
            }
        }

        /// <summary>
        /// This will calculate the nth octave response. At present only linear response is supported
        /// </summary>
        /// <param name="nthRespGraph">Graph control pointer to update the response plots</param>
        /// <param name="freqResp">Frequency points to calculate the response</param>
        /// <param name="ampResp">Amount of gain</param>
        private void FillNthOctaveResponse(Graph nthRespGraph, ref double[] freqResp, ref double[] ampResp)
        {
            // Counts the response points at or below half the sampling rate, then in linear mode
            // plots that many points from the start of the given arrays. LINEAR is the only order
            // and is the field's default value, so this branch is the one taken.
            nthRespGraph.ClearPoints();
            int numStages = freqResp.Length;

            List<int> intArray = new List<int>();
            List<float> floatAmp = new List<float>();
            for (int ii = 0; ii < freqResp.Length; ii++)
            {
                if (freqResp[ii] <= (m_SamplingRate / 2))
                {
                    intArray.Add((int)freqResp[ii]);
                    floatAmp.Add((float)ampResp[ii]);
                }
            }

            intArray.ToArray();
            floatAmp.ToArray();

            numStages = intArray.Count;

            if (m_intNthOctaveOrder == NTHORDER.LINEAR)
            {
                // Linear scale
                for (int ii = 0; ii < numStages; ii++)
                {
                    nthRespGraph.AddPoint(new PlotPoint(freqResp[ii], ampResp[ii]));
                }
            }
        }

        /// <summary>
        /// This will get the Filter stage data from UI controls and update the frequency response graph.
        /// </summary>
        /// <param name="freqArray">frequency points</param>
        /// <param name="ampArray">response at the frequency</param>
        /// <param name="isParametric">Whether this is parametric or coefficients are being set</param>
        /// <param name="numericArray">numerator array to be set</param>
        /// <param name="denArray">denominator array</param>
        private void UpdateIIRDesigner(uint[] freqArray, float[] ampArray, bool isParametric, List<int>[] numericArray, List<int>[] denArray, List<Int16>[] shiffactor)
        {
            // Designs or displays coefficients for the active stages, then refreshes the list
            // view, the shift factors and the graph. In parametric mode the coefficients arrive
            // through numericArray, denArray and shiffactor, each indexed by stage.
            int samplingRate = m_SamplingRate;
            double fs = samplingRate;
            int posDftLen = samplingRate / 2;
            List<uint> fArray = new List<uint>();
            List<float> aArray = new List<float>();
            int index = 0;
            // Points are copied up to and including the first one that equals half the sampling
            // rate. For example, frequencies 1000 and 24000 at 48000 Hz are both kept, and copying
            // stops there.
            for (index = 0; index < freqArray.Length; index++)
            {
                if (freqArray[index] == (m_SamplingRate / 2))
                {
                    fArray.Add(freqArray[index]);
                    aArray.Add(ampArray[index]);
                    break;
                }

                fArray.Add(freqArray[index]);
                aArray.Add(ampArray[index]);
            }

            freqArray = fArray.ToArray();
            ampArray = aArray.ToArray();
            
            // A 0 Hz point carrying the first amplitude is put in front so the specification
            // starts at DC. Frequencies 1000, 24000 with gains 3, 3 become 0, 1000, 24000 with 3,
            // 3, 3, and pointNum is 3.
            Int16 pointNum = (Int16)(freqArray.Length + 1);
            double[] freq = new double[freqArray.GetLength(0) + 1];
            freq[0] = 0;
            Array.Copy(freqArray, 0, freq, 1, freqArray.GetLength(0));
            double[] amp = new double[ampArray.GetLength(0) + 1];
            amp[0] = ampArray[0];
            Array.Copy(ampArray, 0, amp, 1, ampArray.GetLength(0));

            //design a IIR with input frequency and amplitude arrays.
            double[] bb = new double[m_iirStage * 6];
            // The design buffer holds six values per section, and the response buffers hold one
            // point per Hz up to half the rate.
            double[] gainOfFilterResponse = new double[posDftLen];
            double[] freqScale = new double[posDftLen];
            short result = 0;
            // Only the non-parametric path asks DesignIIR for coefficients; parametric callers
            // already supply them, so result is set to 0.
            if (!isParametric)
            {
                m_iirFilter.DesignIIR(ref m_iirStage, fs, pointNum, ref freq, ref amp, posDftLen, ref bb, ref gainOfFilterResponse, ref freqScale, ref result);
            }
            else
            {
                result = 0;
            }

            // Results 0, -100 and -80 are accepted, with a warning for -80. Any other result
            // leaves the list view, the shift factors and the graph unchanged.
            if ((result == 0) || (result == -100) || (result == -80))
            {
                if (result == -80)
                {
                    MessageBox.Show("Due to the ill-conditioned matrix operation, " +
                        " the designed filter might not match the expected one." +
                        "Please either decrease the designed filter's SOS stages or adjust the way" +
                        "of specifying the magnitude response.", "IIR Spec View");
                }

                Graph iirGraph;
                List<int> m_IirCoeffs = new List<int>();
                iirGraph = this.m_IIRGraph;
                // Change from Graph control Updated to referred from IIR dialog class
                m_lstFreqOfFilterResp.Clear();
                m_lstGainOfFilterResp.Clear();
                m_lstFreqOfFilterResp.AddRange(freqScale);
                m_lstGainOfFilterResp.AddRange(gainOfFilterResponse);
                m_graphCtl.Invalidate();

                // The coefficient rows and m_shiftFactor are rebuilt from scratch for the active
                // stages.
                m_lstIIRCoeff.Items.Clear();
                m_shiftFactor.Clear();
                bool singleStage = m_iirStage == 1;

                double[] tmp_b = new double[3];
                int[] tmp_c = new int[3];

                Int16 maxstages = 0;
                Int16 tmp_shift = 0;

                if (!isParametric)
                {                    
                    iirGraph.ClearPoints();
                    FillNthOctaveResponse(iirGraph, ref freqScale, ref gainOfFilterResponse);

                    // Designed sections are converted to fixed point. GetIIRShiftFactor scales the
                    // numerators and returns the stage shift, and the denominators are multiplied
                    // by 2^30, so a1 = -1.5 becomes -1610612736. Values are shown as 0x followed
                    // by lowercase hex.
                    for (int stage = 0; stage < m_iirStage; stage++)
                    {
                        m_lstIIRCoeff.Items.Add(STR_STAGE + (stage + 1).ToString());
                        //For a single sos, the values of the first stage are used
                        int stageIndex = singleStage ? 0 : stage;
                        int totalbn = 0;
                        string preString = @"x";
                        string strIIR = @"0x";
                        tmp_b[0] = bb[stageIndex * 6];
                        tmp_b[1] = bb[stageIndex * 6 + 1];
                        tmp_b[2] = bb[stageIndex * 6 + 2];

                        m_iirFilter.GetIIRShiftFactor(ref tmp_b, 3, ref tmp_c, ref maxstages, ref tmp_shift);

                        totalbn = tmp_c[0];
                        tmp_c[0] = totalbn;
                        m_IirCoeffs.Add(tmp_c[0]);
                        m_lstIIRCoeff.Items[stage].SubItems.Add(strIIR + (totalbn).ToString(preString));
                        totalbn = tmp_c[1];
                        tmp_c[1] = totalbn;
                        m_IirCoeffs.Add(tmp_c[1]);
                        m_lstIIRCoeff.Items[stage].SubItems.Add(strIIR + (totalbn).ToString(preString));
                        totalbn = tmp_c[2];
                        tmp_c[2] = totalbn;
                        m_IirCoeffs.Add(tmp_c[2]);
                        m_lstIIRCoeff.Items[stage].SubItems.Add(strIIR + (totalbn).ToString(preString));
                        totalbn = (int)(bb[(stageIndex * 6) + 4] * Math.Pow(2, 30));
                        m_IirCoeffs.Add(totalbn);
                        m_lstIIRCoeff.Items[stage].SubItems.Add(strIIR + (totalbn).ToString(preString));
                        totalbn = (int)(bb[(stageIndex * 6) + 5] * Math.Pow(2, 30));
                        m_IirCoeffs.Add(totalbn);
                        m_lstIIRCoeff.Items[stage].SubItems.Add(strIIR + ((int)(bb[(stageIndex * 6) + 5] * Math.Pow(2, 30))).ToString(preString));
                        m_shiftFactor.Add((UInt16)tmp_shift);
                    }
                }
                else
                {
                    // Parametrix equalizer is applied. directly taking from control
                    for (int stage = 0; stage < m_iirStage; stage++)
                    {
                        // Parametric path: each row shows the stage's three numerators and two
                        // denominators in hex, and the stage shift comes from its first shift
                        // entry.
                        m_lstIIRCoeff.Items.Add(STR_STAGE + (stage + 1).ToString());

                        for (int i = 0; i <= 2; i++)
                        {
                            int port = numericArray[stage][i];
                            m_lstIIRCoeff.Items[stage].SubItems.Add(@"0x" + port.ToString("x"));
                            m_IirCoeffs.Add(port);                            
                        }
                        for (int id = 0; id <= 1; id++)
                        {
                            int port = denArray[stage][id];
                            m_lstIIRCoeff.Items[stage].SubItems.Add(@"0x" + port.ToString("x"));
                            m_IirCoeffs.Add(port);
                        }
                        m_shiftFactor.Add((UInt16)shiffactor[stage][0]);
                    }

                    //After updating, main coeffs variables, update and display all 512 frequency resp.
                    iirGraph.ClearPoints();
                    // m_shiftFactor is rebuilt above before this call because the response
                    // computation scales each stage by it. The computed response is then replotted
                    // from the stored lists.
                    UpdateRespGraphicForCoeffs();
                    // need to reload graph with 512 points
                    gainOfFilterResponse = m_lstGainOfFilterResp.ToArray();
                    freqScale = m_lstFreqOfFilterResp.ToArray();
                    FillNthOctaveResponse(iirGraph, ref freqScale, ref gainOfFilterResponse);
                }

                //Force Refresh the Graph
                m_graphCtl.Refresh();
            }
        }

        /// <summary>
        /// Call back on the form closing
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">Form closing event</param>
        private void EQSpecView_FormClosing(object sender, FormClosingEventArgs e)
        {
            //do it once in any case
            DialogResult = DialogResult.OK;
            //save the whole PP
            if (m_bPresetModified)
            {
                // User presets are re-serialized only when one was added or deleted.
                UpdatePresetsInfoforPersistData();
            }
        }

        /// <summary>
        /// Callback on the DropDown closed for the filter. This is done on closed event because thsi will be callled
        /// always once. Otherwise callback will happen on every change event.
        /// </summary>
        /// <param name="sender">Combobox object which will be cm_filterType object</param>
        /// <param name="e">Changed event object</param>
        private void FilterTypeCombobox_DropDownClosed(object sender, EventArgs e)
        {
            // Handling on close evaluates a choice once rather than on every selection change. The
            // stage key is found by matching the combo instance, and errors while handling RAW are
            // logged rather than shown.
            ComboBox cmb = (ComboBox)sender;
            //check which filter this corresponds to
            string responsibleCtrlKey = m_mapStagFilterTypeCmbBox.FirstOrDefault(x => x.Value == cmb).Key;
            try
            {
                CheckToUseRawCoeff(responsibleCtrlKey);
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Error in reading RAW Coeff.\r\n" + ex.Message);
            }
        }

        /// <summary>
        /// Keeps the filter type shown when the drop down of a filter type combo opens
        /// </summary>
        /// <param name="sender">Combobox object</param>
        /// <param name="e">Event object</param>
        private void FilterTypeCombobox_DropDown(object sender, EventArgs e)
        {
            ComboBox cmb = (ComboBox)sender;
            // The type shown when the list opened. CheckToUseRawCoeff compares it with the new
            // selection to detect entering or leaving RAW, and restores it if the raw dialog is
            // cancelled.
            m_strFilterTypeOnDropDown = (cmb.SelectedItem != null) ? cmb.SelectedItem.ToString() : string.Empty;
        }

        /// <summary>
        /// This will be called when Equalizer stages are refreshed due to RAW and PEQ updates
        /// </summary>
        private void RefreshPEQ()
        {
            // Update the gui coeff list
            m_iirStage = Int16.Parse(toolStripCmbBoxStage.Text);
            // The stage count is re-read from the combo text first. With active stages, bands are
            // rebuilt unless the skip flag is set, the change is marked, and PEQCtl's controls are
            // rescanned so the stage maps match the shown bands. Gain and Q enabling then follow
            // each stage's type. With zero stages the control shows no bands and a flat response
            // is drawn.
            if (m_iirStage > 0)
            {
                if (!m_bByPassStageChange)
                {
                    UpdatePEQBands();
                }
                else
                {
                    m_bByPassStageChange = false;
                }

                m_bDataModified = true;
                GetControlInfo();
                EnableTextuserCtrls();               
            }
            else
            {
                // Default go to zero band.
                m_PEQdata.m_MBNumBands = (UInt16)m_iirStage;
                PEQCtl.UpdatePEQControl(m_PEQdata);

                //edge case, if zero, graph filler, since that array will stay null
                UpdateGraphforDefCoeff();
            }
            // Either way, the change can now be applied or reset.
            buttonReset.Enabled = true;
            buttonApply.Enabled = true;
        }

        /// <summary>
        /// Update the Graph For default Coeff
        /// </summary>
        private void UpdateGraphforDefCoeff()
        {
            // Zero coefficients and zero shifts for every possible stage are sent through the
            // parametric path. RefreshPEQ calls this with no active stage, so no per-stage value
            // is used and the plotted response is the master gain alone.
            var parametricNumeratorCoeff = new List<int>[m_numStages];
            var parametricDenominatorCoeff = new List<int>[m_numStages];

            int[] paraNum = { 0, 0, 0 };
            int[] paraDen = { 0, 0, 0 };
            int[] tmp_c = paraNum;

            int[] tmp_deno = paraDen;

            bool isParametric = true;

            List<Int16>[] shiffactor = new List<Int16>[m_numStages];

            // The frequency list ends at half the sampling rate, and its last gain is copied from
            // the entry before it.
            UInt32[] freqArray = new UInt32[m_numStages + 1];
            Single[] ampArray = new Single[m_numStages + 1];

            for (int i = 0; i < m_numStages; i++)
            {
                freqArray[i] = 0;
                ampArray[i] = 0;
                parametricNumeratorCoeff[i] = new List<int>();
                parametricDenominatorCoeff[i] = new List<int>();
                shiffactor[i] = new List<Int16>();

                //create the list array objects and add a single 0 in all entries to be compatible with other graph looks
                parametricNumeratorCoeff[i].AddRange(tmp_c);
                parametricDenominatorCoeff[i].AddRange(tmp_deno);
                shiffactor[i].Add(0);
            }

            //add max values to array and inc stages by 1;
            freqArray[m_numStages] = (UInt32)(m_SamplingRate / 2);
            ampArray[m_numStages] = ampArray[m_numStages - 1];

            //Calling it one time
            UpdateIIRDesigner(freqArray, ampArray, isParametric, parametricNumeratorCoeff, parametricDenominatorCoeff, shiffactor);
        }

        /// <summary>
        /// This will get the PEQ info
        /// </summary>
        /// <param name="objPEData"></param>
        private void GetPEData(out PEData objPEData)
        {
            // Copies the first m_iirStage bands of m_PEdata value by value into a new PEData sized
            // to the active count. The copy includes three numerators, two denominators and the
            // first shift entry of each band.
            objPEData = new PEData(m_iirStage);
            for (int i = 0; i < m_iirStage; i++)
            {
                objPEData.m_bEnable[i] = m_PEdata.m_bEnable[i];
                objPEData.m_MBGainPoints[i] = m_PEdata.m_MBGainPoints[i];
                objPEData.m_MBFrePoints[i] = m_PEdata.m_MBFrePoints[i];
                objPEData.m_MBQFactor[i] = m_PEdata.m_MBQFactor[i];
                objPEData.m_PreGain[i] = m_PEdata.m_PreGain[i];
                objPEData.m_FilterType[i] = m_PEdata.m_FilterType[i];
                objPEData.m_NumCoef[i][0] = m_PEdata.m_NumCoef[i][0];
                objPEData.m_NumCoef[i][1] = m_PEdata.m_NumCoef[i][1];
                objPEData.m_NumCoef[i][2] = m_PEdata.m_NumCoef[i][2];
                objPEData.m_DenCoef[i][0] = m_PEdata.m_DenCoef[i][0];
                objPEData.m_DenCoef[i][1] = m_PEdata.m_DenCoef[i][1];
                objPEData.m_ShiftFactor[i][0] = m_PEdata.m_ShiftFactor[i][0];
            }
        }

        /// <summary>
        /// This will update the PEQ bands with Master gain and stage information
        /// </summary>
        private void UpdatePEQBands()
        {
            try
            {
                // The band count goes to PEQCtl first, then the stored data of the active bands is
                // pushed into it, and then the graph and coefficient list are rebuilt. Any
                // exception is logged, and the remaining steps are skipped.
                m_PEQdata.m_MBNumBands = (UInt16)m_iirStage;
                PEQCtl.UpdatePEQControl(m_PEQdata);
                PEData objPEData = null;
                GetPEData(out objPEData);

                if (objPEData != null)
                {
                    // Update ctrl band changes
                    PEQCtl.UpdateControlData(objPEData);

                    UInt32[] freqArray = new UInt32[m_iirStage + 1];
                    Single[] ampArray = new Single[m_iirStage + 1];
                    // Data will never be null
                    for (int index = 0; index < m_iirStage; index++)
                    {
                        freqArray[index] = (UInt32)objPEData.m_MBFrePoints[index];
                        ampArray[index] = (float)objPEData.m_MBGainPoints[index];
                    }

                    // The final point sits at half the sampling rate, and its gain repeats the
                    // last stage's gain when at least one stage is active.
                    freqArray[m_iirStage] = (UInt32)(m_SamplingRate / 2);

                    if (m_iirStage != 0)
                    {
                        ampArray[m_iirStage] = ampArray[m_iirStage - 1];
                    }

                    UpdateIIRDesigner(freqArray, ampArray, true, objPEData.m_NumCoef, objPEData.m_DenCoef, objPEData.m_ShiftFactor);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Error in Updating UpdatePEQBands." + ex.Message);
            }
        }

        /// <summary>
        /// CallBack on the PEQ data changed
        /// </summary>
        /// <param name="bandIndex">band index</param>
        public void PEQCtl_PEQDatachanged(int bandIndex)
        {
            // In coefficient mode, change events raised while a filter-type drop-down is being
            // handled, or while code is setting RAW controls, are ignored. This keeps those
            // updates from recalculating bands or clearing the preset selection.
            if (m_bParamsAreCoefs)
            {
                if(m_bCmbFilTypeCloseEvtInProg || m_bRawStageCtrlUpdateInProg)
                {
                    return;
                }

                // bandIndex is zero-based, while stage keys are one-based.
                int stage = bandIndex+1;
                String stageKey = STR_STAGE + stage.ToString();

                //If the ctrl change was text box, validate then only change filter coeffs
                if(m_mapTextBoxCutoffFreq.ContainsKey(stageKey))
                {
                    TextBox txtBox = m_mapTextBoxCutoffFreq[stageKey];
                    // A text that is not a whole number in UInt32 range is ignored, and the band is
                    // not recalculated in this call.
                    UInt32 frequency;
                    if (!UInt32.TryParse(txtBox.Text, out frequency))
                    {
                        return;
                    }
                    //Ensure we are not zero
                    if(frequency == 0)
                    {
                        // A zero frequency is replaced by 1 Hz, and nothing else happens in this
                        // call.
                        txtBox.Text = "1";
                        return;
                    }

                    if(m_bParamsAreCoefs)
                    {
                        // Frequencies above 95 % of half the rate are replaced by that limit and
                        // the call ends; at 48000 Hz a typed 23000 becomes 22800.
                        uint nyquistFrequency = GetNyquistFreq();
                        //if frequency is > then nyquist frequency, set it to be nyquist frequency
                        if(frequency > nyquistFrequency)
                        {
                            txtBox.Text = nyquistFrequency.ToString();
                            return;
                        }
                    }

                }
            }

            //any time data is changed, change combo box too if needed
            m_presetComboBox.Text = "";
            // Any edit makes the data differ from a preset. The preset text is cleared, Add is
            // disabled and no preset is recorded as last.
            m_btnAddPreset.Text = STR_PRESET_ADD;
            m_btnAddPreset.Enabled = false;
            m_lastPreset = -1;


            if (m_bParamsAreCoefs)
            {
                // Update Parametric IIR coefficients and update graphics.
                if (m_bUseRawCoeff)
                {
                    // A RAW choice confirmed in the raw input dialog is applied here, on the first
                    // data change after the drop-down handling has finished.
                    ApplyRAWCoefficients(bandIndex);
                }
                else
                {
                    // Update Ctrl and IIR coeff for 
                    string stkey = STR_STAGE + (bandIndex + 1).ToString();
                    // A stage that was RAW and now has another type gets its saved frequency, gain
                    // and Q back, with its controls re-enabled. The in-progress flag makes the
                    // change events raised by these updates return early.
                    if (m_MapStagePrevSelectionRaw.ContainsKey(stkey))
                    {
                        if (m_MapStagePrevSelectionRaw[stkey])
                        {
                            // Changed Filter Type from RAW to new Type. Hence visit Ctrls and enable
                            m_MapStagePrevSelectionRaw[stkey] = false;
                            m_bRawStageCtrlUpdateInProg = true;
                            UpdateControlsforRAW(bandIndex, m_MapStagePrevFrequency[stkey], m_MapStagePrevStageGain[stkey], m_MapStagePrevStageQFactor[stkey], true);
                            m_bRawStageCtrlUpdateInProg = false;
                        }
                    }
                    // update all ICS band parameters, enable the control.
                    if (bandIndex != -1)
                    {
                        // bandIndex -1 means no particular band, so no band is recalculated.
                        Refresh_PeqBand(bandIndex);
                    }
                }
            }
            else
            {
                if (bandIndex != -1)
                {                    
                    // update all bands parameters, enable the control.
                    Refresh_PeqBand(bandIndex);
                }
            }
            buttonApply.Enabled = true;
            m_bDataModified = true;
            // Gain enabling follows the band's type. Q enabling applies only in settings mode,
            // because coefficient-mode Q is handled through RAW enabling.
            EnableStageGainControl(bandIndex + 1);
            if (!m_bParamsAreCoefs)
            {
                EnableStageQFactorControl(bandIndex + 1);
            }
            buttonReset.Enabled = true;
        }

        /// <summary>
        /// Callback when the frequency or gain on the graph is changed by the user
        /// </summary>
        /// <param name="stage">stage of the control</param>
        /// <param name="freq">New frequency selected</param>
        /// <param name="gain">New gain selected</param>
        public void GraphControl_FreqGainChanged(int stage, int freq, float gain)
        {
            // stage is one-based and must be active. A dragged point is applied only if the gain
            // is within the stage gain control's range and the frequency is between 1 Hz and half
            // the rate. At 48000 Hz a drag to 30000 Hz is dropped, and the controls stay as they
            // were.
            if (stage <= m_iirStage)
            {
                
                String stageKey = STR_STAGE + stage.ToString();
                if (m_mapStageGainNumUpdown.ContainsKey(stageKey) && m_mapTextBoxCutoffFreq.ContainsKey(stageKey))
                {
                    NumericUpDown gainTextCtrl = m_mapStageGainNumUpdown[stageKey];
                    TextBox freqTextCtrl = m_mapTextBoxCutoffFreq[stageKey];

                    if (gainTextCtrl != null && freqTextCtrl != null)
                    {
                        var maxgain = (float)(gainTextCtrl.Maximum);
                        var mingain = (float)(gainTextCtrl.Minimum);

                        //Bounds for Frequency
                        var minFreq = 1;
                        var maxFreq = m_SamplingRate / 2;

                        if ((gain >= mingain && gain <= maxgain) && (freq >= minFreq && freq <= maxFreq))
                        {
                            freqTextCtrl.Text = freq.ToString();
                            gainTextCtrl.Value = (decimal)gain;
                        }

                        //Event handler is expected to set value on NumericUpDown control, which ends up calling PEQCtl_PEQDatachanged
                        //and Refresh_PeqBand, so No need to do that here.
                    }
                }                
            }
        }

        /// <summary>
        /// This will update the required bands after the user defines a new filter type or PEQ
        /// </summary>
        /// <param name="bandIndex"></param>
        private void Refresh_PeqBand(int bandIndex)
        {
            // Changed band parameters are assigned to CCS MBandparm structure
            // This function is to cover CalculateBandCoeff and BandData Modification in
            // CCS GUI in PEQCtl_PEQDatachanged function
            // 
            // Update band changes Calculate coeffs
            PEBandData pe = new PEBandData();
            // Recalculates one band from its controls, stores it in m_PEdata and the coefficient
            // list, then redraws using all active bands. It reads ampArray[m_iirStage - 1], so at
            // least one stage must be active.
            PEData objPEData = null;

            Calculate_IIRCoforBand(pe, bandIndex);
            UpDateChangeBandCoeff(pe, bandIndex);
            GetPEData(out objPEData);

            // Update the gui coeff list
            UInt32[] freqArray = new UInt32[m_iirStage + 1];
            Single[] ampArray = new Single[m_iirStage + 1];
            // Band 0 carries the master gain, so editing its PreGain updates m_masterGain.
            if (bandIndex == 0)
            {
                m_masterGain = (short)objPEData.m_PreGain[bandIndex];
            }
            for (int index = 0; index < m_iirStage; index++)
            {
                freqArray[index] = (UInt32)objPEData.m_MBFrePoints[index];
                ampArray[index] = (Single)objPEData.m_MBGainPoints[index];
            }
            // The last point sits at half the rate and carries the last stage's gain.
            freqArray[m_iirStage] = (UInt32)(m_SamplingRate / 2);
            // Copy the last stage gain to lastone
            ampArray[m_iirStage] = ampArray[m_iirStage - 1];

            UpdateIIRDesigner(freqArray, ampArray, true, objPEData.m_NumCoef, objPEData.m_DenCoef, objPEData.m_ShiftFactor);
        }

        /// <summary>
        /// This will udpate the final coefficients for the given band
        /// </summary>
        /// <param name="peb">PEBand data</param>
        /// <param name="bandIndex">band index</param>
        private void UpDateChangeBandCoeff(PEBandData peb, int bandIndex)
        {
            int bandNu = bandIndex;
            
            // Does nothing until the flat list has been allocated. Each value goes into both
            // m_PEdata and the flat list at band * 5 + k, in the order b0, b1, b2, a1, a2, so band
            // 3 fills entries 15 to 19. peb must hold at least three numerators, two denominators
            // and one shift entry.
            if (m_intDesignIIRCoeff.Count > 0)
            {
                m_PEdata.m_bEnable[bandNu] = peb.m_bEnable;
                m_PEdata.m_NumCoef[bandNu][0] = m_intDesignIIRCoeff[bandIndex * 5] = peb.m_NumCoef[0];
                m_PEdata.m_NumCoef[bandNu][1] = m_intDesignIIRCoeff[bandIndex * 5 + 1] = peb.m_NumCoef[1];
                m_PEdata.m_NumCoef[bandNu][2] = m_intDesignIIRCoeff[bandIndex * 5 + 2] = peb.m_NumCoef[2];
                m_PEdata.m_DenCoef[bandNu][0] = m_intDesignIIRCoeff[bandIndex * 5 + 3] = peb.m_DenCoef[0];
                m_PEdata.m_DenCoef[bandNu][1] = m_intDesignIIRCoeff[bandIndex * 5 + 4] = peb.m_DenCoef[1];
                m_PEdata.m_ShiftFactor[bandNu][0] = peb.m_ShiftFactor[0];
                m_PEdata.m_MBFrePoints[bandNu] = peb.m_MBFrePoints;
                m_PEdata.m_MBGainPoints[bandNu] = peb.m_MBGainPoints;
                m_PEdata.m_PreGain[bandNu] = peb.m_PreGain;
                m_PEdata.m_FilterType[bandNu] = peb.m_FilterType;
                // A Q below 0.25 is stored as 0.25.
                m_PEdata.m_MBQFactor[bandNu] = Math.Max(peb.m_MBQFactor, 0.25f);
            }

        }

        /// <summary>
        /// This will calculate the IIR coeff for a single band which gets passed.
        /// </summary>
        /// <param name="pe">PEBand data</param>
        /// <param name="BandNu">Band index</param>
        private void Calculate_IIRCoforBand(PEBandData pe, int BandNu)
        {
            // Reads the band's enable flag, type, frequency, gain, Q and PreGain from the control
            // into pe.
            PEQCtl.GetFreGainDatafromControlBand(pe, BandNu);

            int[] numeric = new int[3];
            int[] denomnator = new int[3];
            int[] tmp_c = new int[3];
            tmp_c[0] = 1 << 30;//0x40000000
            int[] tmp_deno = new int[3];
            Int16[] shiftFactor = new Int16[10];

            try
            {
                // A disabled band gets numerators 2^30, 0, 0, zero denominators and shift 0
                // instead of a designed filter.
                if (pe.m_bEnable == false)
                {
                    pe.m_NumCoef.Clear();
                    pe.m_NumCoef.AddRange(tmp_c);

                    pe.m_DenCoef.Clear();
                    pe.m_DenCoef.AddRange(tmp_deno);

                    shiftFactor[0] = 0;
                    pe.m_ShiftFactor.Clear();
                    pe.m_ShiftFactor.AddRange(shiftFactor);
                }
                else if (m_bParamsAreCoefs)
                {
                    // Coefficient mode translates with the sampling rate minus one, for example
                    // 47999 at 48000 Hz.
                    m_iirFilter.TranslateStagePEQ(pe.m_FilterType, pe.m_MBGainPoints, m_SamplingRate - 1, pe.m_MBFrePoints, pe.m_MBQFactor, pe.m_PreGain, ref numeric, ref denomnator, ref shiftFactor[0]);

                    long qDSPFactor = (long)Math.Pow(2, 31);

                    // (int)qDSPFactor wraps 2^31 to Int32.MinValue in the default unchecked
                    // context. A b0 of -2147483648 is therefore replaced by 2147483647.
                    if (numeric[0] == (int)qDSPFactor)
                    {
                        numeric[0] = Int32.MaxValue;
                    }

                    pe.m_NumCoef.Clear();
                    pe.m_NumCoef.AddRange(numeric);

                    pe.m_DenCoef.Clear();
                    pe.m_DenCoef.AddRange(denomnator);

                    pe.m_ShiftFactor.Clear();
                    pe.m_ShiftFactor.AddRange(shiftFactor);
                }
                else
                {
                    // Settings mode translates with the full sampling rate.
                    m_iirFilter.TranslateStageMMEQ(pe.m_FilterType, pe.m_MBGainPoints, m_SamplingRate, pe.m_MBFrePoints, pe.m_MBQFactor, pe.m_PreGain, ref numeric, ref denomnator, ref shiftFactor[0]);

                    pe.m_NumCoef.Clear();
                    pe.m_NumCoef.AddRange(numeric);

                    pe.m_DenCoef.Clear();
                    pe.m_DenCoef.AddRange(denomnator);

                    pe.m_ShiftFactor.Clear();
                    pe.m_ShiftFactor.AddRange(shiftFactor);
                }
            }
            catch (Exception e)
            {
                // On an exception, the band lists keep whatever they already held, and the failing
                // method's name is logged.
                string currentMethodName = (e.TargetSite == null) ? null : e.TargetSite.Name;
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "[Internal] Exception in " + currentMethodName + "." + e.Message);
            }
        }

        /// <summary>
        /// This will update all user control based on the current instance value
        /// </summary>
        /// <param name="interfaceIdToPayloadMap">IID to paylaoad map</param>
        /// <returns>Whether updation was successful</returns>
        public bool UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            try
            {
                // The payload is parsed only when a definition exists and the map contains its
                // ParamId. A parse failure is logged, and the view still loads from the
                // definition's current values. The method returns true after both the normal path
                // and the logged-exception path.
                if (null != m_paramPidDef && interfaceIdToPayloadMap.ContainsKey(m_paramPidDef.ParamId))
                {
                    String strErom = String.Empty;
                    if (!m_paramPidDef.ParsePayload(interfaceIdToPayloadMap[m_paramPidDef.ParamId], out strErom))
                    {
                        Logger.Instance.Log(LogLevels.Debug, LogMsgTypes.Error, LOG_TAG, strErom);
                    }
                }
                // Rebuilds band data, coefficients and graph from the definition.
                UpdateUIValuesFromXmlInstance();
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogLevels.Debug, LogMsgTypes.Error, @"EQSpecView:Exception during UpdatePayloadToView", ex.ToString());
            }
            return true;
        }

        /// <summary>
        /// Returns the payload from the control
        /// </summary>
        /// <param name="PID_DataMap">IID payload map</param>
        /// <returns></returns>
        public bool GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            // The view is written into the definition before the payload is generated from it. If
            // generation fails, the returned map is empty; true is returned either way.
            UpdateXmlInstanceFromUIValues();
            PID_DataMap = new Dictionary<uint, byte[]>();
            byte[] paramBuff;
            if (m_paramPidDef.GeneratePayload(out paramBuff))
            {
                PID_DataMap.Add(m_paramPidDef.ParamId, paramBuff);
            }
            return true;
        }

        /// <summary>
        /// Cancel button call back, return as cancel
        /// </summary>
        /// <param name="sender">Control</param>
        /// <param name="e">Events</param>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Ok button call back, return as Ok
        /// </summary>
        /// <param name="sender">Control</param>
        /// <param name="e">EVents</param>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Builds a fresh payload map from the view and stores it in m_pidMap.
            m_pidMap = null;
            GetPayloadFromView(out m_pidMap);
            // Update ByPass Information. 
            if(m_bShowBypassCtrl)
            {
                // With the bypass flag set, the first 4 bytes of the first payload in the map's
                // enumeration are overwritten with the bypass value: 1 if the box is checked, 0
                // otherwise, as bytes from ConvertUInt32ToByte.
                UInt32 bypass = 0;
                if(checkBoxByPass.Checked)
                {
                    bypass = 1;
                }
                byte[] intToByteArray = ConverterUtils.ConvertUInt32ToByte(bypass);
                Dictionary<uint, byte[]> tempDict = new Dictionary<uint, byte[]>();
                List<UInt32> dictKeys = m_pidMap.Select(kvp => kvp.Key).ToList();
                if (dictKeys.Count > 0)
                {
                    Array.Copy(intToByteArray, 0, m_pidMap[dictKeys[0]], 0, 4);
                }
            }

            DialogResult = DialogResult.OK;
        }      

        private void buttonApply_Click(object sender, EventArgs e)
        {
            // A new payload is passed to the Apply subscriber. Only when the subscriber returns
            // true is the view treated as saved and Apply disabled. Without a subscriber nothing
            // else happens.
            m_pidMap = null;
            GetPayloadFromView(out m_pidMap);
            bool retVal = false; 

            if (OnEqApplyButtonClicked != null)
            {
                retVal = OnEqApplyButtonClicked(m_pidMap);
                if (retVal)
                {
                    m_bDataModified = false;
                    buttonApply.Enabled = false;
                }
            }
        }

        private void buttonReset_Click(object sender, EventArgs e)
        {
            // Restores the stage count and pushes the snapshot band data back into PEQCtl.
            // m_PEdata is then rebuilt for every possible stage by reading the control again.
            if (m_PreviirStage != m_iirStage)
            {
                m_iirStage = m_PreviirStage;
                toolStripCmbBoxStage.Text = m_iirStage.ToString();
            }
            //Restore it back to the latest data.
            PEQCtl.UpdateControlData(m_PreviousPEdata);
            PEQCtl.Invalidate();
            m_PEdata = null;
            m_PEdata = new PEData((Int16)m_numStages);
            PEQCtl.GetFreGainDatafromControl(m_PEdata);
            //Disable Reset button
            buttonReset.Enabled = false;
            buttonApply.Enabled = false;
        }

        private void checkboxBypass_Click(object sender, EventArgs e)
        {
            // Checking bypass disables the editing controls, and either state counts as an unsaved
            // change.
            Boolean bByPass = checkBoxByPass.Checked;
            EnableControls(!bByPass);
            buttonApply.Enabled = true;
            m_bDataModified = true;
        }


        private void cmbCoreType_SelectionIndexChanged(object sender, EventArgs e)
        {
            // A core-type change only enables Apply and Reset; the index itself is written when
            // saving.
            buttonReset.Enabled = true;
            buttonApply.Enabled = true;
        }

        private void m_stageComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A stage change made by the preset handler is skipped once, because that handler
            // refreshes the view itself.
            if (m_bPresetSelection)
            {
                m_bPresetSelection = false;
                return;
            }
            // A manual stage change drops the preset selection.
            m_presetComboBox.SelectedIndex = -1;
            m_btnAddPreset.Text = STR_PRESET_ADD;
            m_btnAddPreset.Enabled = false;
            RefreshPEQ();
            //check for all default stages and mark the parameters accordingly
            if (m_iirStage > 0)
            {
                // Active bands whose first numerator and both denominators are zero have no filter
                // yet, so they are recalculated from their controls.
                for (int i = 0; i < m_iirStage; i++)
                {
                    if ((m_PEdata.m_NumCoef[i][0] == 0) && (m_PEdata.m_NumCoef[i][0] == 0)
                        && (m_PEdata.m_NumCoef[i][0] == 0) && (m_PEdata.m_DenCoef[i][0] == 0)
                        && (m_PEdata.m_DenCoef[i][1] == 0))
                    {
                        Refresh_PeqBand(i);
                    }
                }
            }
        }

        private void toolStripCmbBoxSampleRate_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Parses the chosen rate and reloads every band from the definition at that rate,
            // because both reverse design and translation depend on it.
            m_SamplingRate = Int32.Parse(toolStripCmbBoxSampleRate.Text);
            m_PEQdata.m_SampleRate = (uint)m_SamplingRate;
            m_graphCtl.XMax = m_SamplingRate / 2d;
            ReadCoeffsFromParamdef();

            if (m_iirStage > 0)
            {
                RefreshPEQ();
            }
        }

        private void toolStripBtnShowCoeff_Click(object sender, EventArgs e)
        {
            // Expands or collapses the panel that holds the coefficient list.
            if (this.toolStripBtnShowCoeff.Checked)
            {
                this.toolStripBtnShowCoeff.Text = "Hide Coeff";
                this.splitContainer1.Panel2Collapsed = false;
            }
            else
            {
                this.toolStripBtnShowCoeff.Text = "Show Coeff";
                this.splitContainer1.Panel2Collapsed = true;
            }
        }

        private void EQSpecView_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
        }

        private void btnShowAll_Click(object sender, EventArgs e)
        {
            int stage = 0;
            // Turning Show All on adds one empty graph per possible stage and re-adds the combined
            // graph after them. Turning it off removes the stage graphs.
            if (m_bShowAllGraph == false)
            {
                m_bShowAllGraph = true;
                m_listStagesGraph.Clear();
                m_graphCtl.RemoveGraph(m_IIRGraph);
                Graph graph;
                string strStage = "";
                for (int iIndex = 0; iIndex < m_numStages; iIndex++)
                {
                    stage = iIndex + 1;
                    strStage = STR_STAGE + stage.ToString();
                    graph = new Graph(strStage);
                    graph.GraphColor = Color.LightCoral;
                    m_listStagesGraph.Add(graph);

                    m_graphCtl.AddGraph(m_listStagesGraph[iIndex]);
                }
                // Singal Graph to update the awhole graph.
                m_graphCtl.AddGraph(m_IIRGraph);
            }
            else
            {
                m_bShowAllGraph = false;

                for (int iIndex = 0; iIndex < m_numStages; iIndex++)
                {
                    stage = iIndex + 1;

                    m_graphCtl.RemoveGraph(m_listStagesGraph[iIndex]);
                }

                m_listStagesGraph.Clear();
            }

            // The redraw fills or clears the per-stage curves for the new state.
            UpdateRespGraphicForCoeffs();
        }
        #region "Private Functions"

        /// <summary>
        /// Enable the controls in the UI.
        /// </summary>
        private void EnableControls(Boolean bEnable)
        {

            // Enables or disables the editing controls as a group, following the bypass state.
            PEQCtl.Enabled = bEnable;
            m_graphCtl.Enabled = bEnable;
            this.toolStripCmbBoxStage.Enabled = bEnable;
            this.toolStripBtnShowCoeff.Enabled = bEnable;
            this.m_btnAddPreset.Enabled = bEnable;
            this.m_presetComboBox.Enabled = bEnable;
            this.cmbBoxCoreType.Enabled = bEnable;
        }

        /// <summary>
        /// This will return whether the data is modified or not. When data is modified then we need to prompt user on the data loss if he 
        /// goes back without saving
        /// </summary>
        /// <returns>data modification status</returns>
        public bool GetDataModifiedStatus()
        {
            // True after any band, stage or bypass change, until Apply succeeds.
            return m_bDataModified;
        }

        /// <summary>
        /// This will update the last known control information
        /// </summary>
        private void GetControlInfo()
        {
            // Scans PEQCtl's controls to rebuild the stage-keyed maps and tooltips. Stage keys
            // come from counting: every control two levels inside a Layout panel advances the
            // stage number, whether or not it is a GroupBox.
            string stageString = STR_STAGE;
            int iStage = 1;
            String strCtrlKey = "";
            String minCut_off = "1";

            // The maps are emptied and the drop-down handlers detached first, so a rescan neither
            // attaches handlers twice nor adds duplicate keys.
            m_mapStageGainNumUpdown.Clear();
            m_mapTextBoxCutoffFreq.Clear();
            m_mapStageQFactorNumUpdown.Clear();
            if (m_bParamsAreCoefs)
            {
                foreach (KeyValuePair<string, ComboBox> entry in m_mapStagFilterTypeCmbBox)
                {
                    entry.Value.DropDownClosed -= FilterTypeCombobox_DropDownClosed;
                    entry.Value.DropDown -= FilterTypeCombobox_DropDown;
                }
            }

            m_mapStagFilterTypeCmbBox.Clear();

            {
                String ctrlSelHelpString = "";
                //clear the old tooltip
                if (m_TextUserCtrlstoolTip != null)
                {
                    // Old tooltips are removed before new ones are set.
                    m_TextUserCtrlstoolTip.RemoveAll();
                }
                //initiaze of nulls
                m_toolstripResetButton = null;

                //load all controls
                foreach (Control parentControl in PEQCtl.Controls)
                {
                    foreach (Control control in parentControl.Controls)
                    {
                        //find the toolstrips and set button to relocate
                        if (control.Text.Contains("toolStrip"))
                        {
                            // In each child whose text contains toolStrip, every item is shrunk to
                            // 1 pixel wide. m_toolstripResetButton ends up as the last item, or
                            // null if that item is not a button.
                            ToolStrip strip = control as ToolStrip;
                            foreach (ToolStripItem toolStripItem in strip.Items)
                            {
                                string _ = toolStripItem.Text;

                                m_toolstripResetButton = toolStripItem as ToolStripButton;
                                m_toolstripResetButton.AutoSize = false;
                                //zero width
                                toolStripItem.Width = 1;
                            }
                            continue;
                        }


                        //layoutpanel has all the UI components
                        if (control.Name.Contains("Layout"))
                        {
                            foreach (Control layoutControl1 in control.Controls)
                            {
                                foreach (Control layoutControl2 in layoutControl1.Controls)
                                {
                                    strCtrlKey = stageString + iStage.ToString();
                                    // Each GroupBox holds one stage's NumericUpDown, ComboBox and
                                    // TextBox controls, told apart by exact type and by name.
                                    if (layoutControl2.GetType() == typeof(GroupBox))
                                    {
                                        //Get property
                                        //get all the controls and its info, we are going to have
                                        //1. numeric updown
                                        //2. combobox
                                        //3. textBox
                                        foreach (Control grpBoxControl in layoutControl2.Controls)
                                        {
                                            ctrlSelHelpString = "";
                                            if (grpBoxControl.GetType() == typeof(NumericUpDown))
                                            {
                                                NumericUpDown numUpDownCtrl = grpBoxControl as NumericUpDown;
                                                if (null != numUpDownCtrl)
                                                {
                                                    // Every group has a PreGain control, but only the
                                                    // first stage's control is kept as the master gain.
                                                    if (numUpDownCtrl.Name.Contains("PreGain"))
                                                    {
                                                        ctrlSelHelpString = String.Format("Apply Master gain in the Range: Min = {0:f2} and Max = {1:f2}", numUpDownCtrl.Minimum, numUpDownCtrl.Maximum);
                                                        if(iStage == 1)
                                                        {
                                                            m_ctrlMasterGain = numUpDownCtrl;
                                                        }
                                                    }
                                                    else if (numUpDownCtrl.Name.Contains("GainTxt"))
                                                    {
                                                        ctrlSelHelpString = String.Format("Sets the Gain for the filter stage (not applicable for Pass Filters) in the Range:Min = {0:f1} and Max = {1:f1}", numUpDownCtrl.Minimum, numUpDownCtrl.Maximum);
                                                        m_mapStageGainNumUpdown.Add(strCtrlKey, numUpDownCtrl);
                                                    }
                                                    else if (numUpDownCtrl.Name.Contains("QFactor"))
                                                    {
                                                        ctrlSelHelpString = String.Format("Sets the Q Factor for the filter stage in the Range: Min ={0:f2} and Max = {1:f4}", numUpDownCtrl.Minimum, numUpDownCtrl.Maximum);
                                                        m_mapStageQFactorNumUpdown.Add(strCtrlKey, numUpDownCtrl);
                                                    }

                                                }
                                                if (ctrlSelHelpString != String.Empty && null != numUpDownCtrl)
                                                {
                                                    m_TextUserCtrlstoolTip.SetToolTip(numUpDownCtrl, ctrlSelHelpString);
                                                }
                                            }
                                            else if (grpBoxControl.GetType() == typeof(ComboBox))
                                            {
                                                // Filter type                                        
                                                ComboBox cmbBoxCtrl = grpBoxControl as ComboBox;
                                                if (null != cmbBoxCtrl)
                                                {
                                                    //IIR set change callback only for coefficient parameters
                                                    if (m_bParamsAreCoefs)
                                                    {
                                                        // Drop-down handlers are attached only in
                                                        // coefficient mode, where the RAW choice needs them.
                                                        cmbBoxCtrl.DropDownClosed += FilterTypeCombobox_DropDownClosed;
                                                        cmbBoxCtrl.DropDown += FilterTypeCombobox_DropDown;
                                                    }
                                                    m_mapStagFilterTypeCmbBox.Add(strCtrlKey, cmbBoxCtrl);
                                                    m_TextUserCtrlstoolTip.SetToolTip(cmbBoxCtrl, "Select the filter type.");
                                                }
                                            }
                                            else if (grpBoxControl.GetType() == typeof(TextBox))
                                            {
                                                TextBox txtBoxCtrl = grpBoxControl as TextBox;
                                                if (null != txtBoxCtrl)
                                                {
                                                    int frquencyMax = m_SamplingRate / 2;
                                                    ctrlSelHelpString = String.Format("Sets the Cutoff frequency for the filter stage in the Range:Min = {0} and Max = {1}", minCut_off, frquencyMax.ToString());
                                                    m_TextUserCtrlstoolTip.SetToolTip(txtBoxCtrl, ctrlSelHelpString);
                                                    m_mapTextBoxCutoffFreq.Add(strCtrlKey, txtBoxCtrl);

                                                    // Coefficient mode clamps the shown frequency at
                                                    // scan time. Above half the rate it becomes half the
                                                    // rate; otherwise above 95 % of half it becomes that
                                                    // limit. At 48000 Hz, 25000 becomes 24000 and 23000
                                                    // becomes 22800. The text must be a non-negative
                                                    // whole number, or Convert.ToUInt32 throws.
                                                    if (m_bParamsAreCoefs)
                                                    {
                                                        //Ensure right frq at start, regardless of all conditions, we need to ensure we are good
                                                        uint preSetFrquency = Convert.ToUInt32(txtBoxCtrl.Text);
                                                        uint nyquistFrequency = GetNyquistFreq();
                                                        //if frequency exceeds the frequency range, clamp it to the range
                                                        if (preSetFrquency > frquencyMax)
                                                        {
                                                            txtBoxCtrl.Text = frquencyMax.ToString();
                                                        }
                                                        else if (preSetFrquency > nyquistFrequency)//if frequency is > then nyquist frequency, set it to be nyquist frequency
                                                        {
                                                            txtBoxCtrl.Text = nyquistFrequency.ToString();
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    //when we are all done with the current stage, increment it
                                    iStage++;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This will update the Q factor and gain value toggle on the text boxes
        /// </summary>
        private void EnableTextuserCtrls()
        {
            // Updates gain enabling for each stage that has both a type combo and a gain control,
            // and Q enabling in settings mode.
            foreach (KeyValuePair<String, ComboBox> entry1 in m_mapStagFilterTypeCmbBox)
            {
                if (m_mapStageGainNumUpdown.ContainsKey(entry1.Key))
                {
                    EnableGainControl(m_mapStageGainNumUpdown[entry1.Key], entry1.Value);
                }

                if (!m_bParamsAreCoefs)
                {
                    if (m_mapStageQFactorNumUpdown.ContainsKey(entry1.Key))
                    {
                        EnableQFactorControl(m_mapStageQFactorNumUpdown[entry1.Key], entry1.Value);
                    }
                }
            }

        }

        /// <summary>
        /// This will enable teh control based  on the item selection in the combo box for the Gain box
        /// </summary>
        /// <param name="numDownTextGainControl"></param>
        /// <param name="ctrlComboBox"></param>
        private void EnableGainControl(NumericUpDown numDownTextGainControl, ComboBox ctrlComboBox)
        {
            // Nothing changes when a control is missing or no type is selected. Coefficient mode
            // enables gain only for types containing PEQ. Settings mode disables it for types
            // containing Pass, and the match is case-sensitive: Hi Pass 2nd Order disables gain,
            // while BYPASS and Lo Shelf 1st Order keep it enabled.
            if (null != numDownTextGainControl && null != ctrlComboBox && ctrlComboBox.SelectedItem != null)
            {
                string strFilterType = ctrlComboBox.SelectedItem.ToString();

                Boolean bEnable = false;

                if (m_bParamsAreCoefs)
                {
                    //RAW Filter
                    if (strFilterType.Contains(@"PEQ"))
                    {
                        bEnable = true;
                    }
                }
                else
                {
                    if (!strFilterType.Contains(@"Pass"))
                    {
                        bEnable = true;
                    }
                }

                numDownTextGainControl.Enabled = bEnable;
            }
        }

       /// <summary>
        /// This will enable teh control based  on the item selection in the combo box for the Q factor box
        /// </summary>
        /// <param name="numDownTextGainControl"></param>
        /// <param name="ctrlComboBox"></param>
        private void EnableQFactorControl(NumericUpDown numDownTextGainControl, ComboBox ctrlComboBox)
        {
            // Q is disabled for first-order types such as Tilt 1st Order, and enabled for every
            // other selected type.
            if (null != numDownTextGainControl && null != ctrlComboBox && ctrlComboBox.SelectedItem != null)
            {
                string strFilterType = ctrlComboBox.SelectedItem.ToString();

                Boolean bEnable = false;
                //RAW Filter
                if (!strFilterType.Contains(@"1st Order"))
                {
                    bEnable = true;
                }

                numDownTextGainControl.Enabled = bEnable;
            }
        }

        /// <summary>
        /// This will enable the gain control based on the stage which will be called after selecting a new stage value
        /// </summary>
        /// <param name="stage"></param>
        private void EnableStageGainControl(int stage)
        {

            {
                // stage is one-based; a stage missing from either map is left alone.
                string strCtrlKey = STR_STAGE + stage.ToString();
                if (m_mapStagFilterTypeCmbBox.ContainsKey(strCtrlKey) && m_mapStageGainNumUpdown.ContainsKey(strCtrlKey))
                {
                    EnableGainControl(m_mapStageGainNumUpdown[strCtrlKey], m_mapStagFilterTypeCmbBox[strCtrlKey]);
                }
            }
        }

        /// <summary>
        /// This will enable the q factor control based on the stage which will be called after selecting a new stage value
        /// </summary>
        /// <param name="stage"></param>
        private void EnableStageQFactorControl(int stage)
        {
            {
                // Same lookup as the gain case, for the Q control.
                string strCtrlKey = STR_STAGE + stage.ToString();
                if (m_mapStagFilterTypeCmbBox.ContainsKey(strCtrlKey) && m_mapStageQFactorNumUpdown.ContainsKey(strCtrlKey))
                {
                    EnableQFactorControl(m_mapStageQFactorNumUpdown[strCtrlKey], m_mapStagFilterTypeCmbBox[strCtrlKey]);
                }
            }
        }        
        #endregion //"Private Functions"

        #region "Preset functions"
        /// <summary>
        /// Returns the name of the first preset, in dictionary order, whose values equal the
        /// current element values, or an empty string if none matches. Values are compared as
        /// integers after ConverterUtils.ConvertStringToI32, not as text.
        /// </summary>
        private string FindLastPresetMatch()
        {
            string _retValue = "";
            IConfigElement element= null;
            int paramPidDefIndex = 0;
            int iRawFormat;
            bool bMatched = true;
            int totCount = 0;
            int nextValue = 0;
            int preValue = 0;
            int preValueStrIndex = 0;

            // Coefficient mode: a preset must have exactly 3 + 6 * m_numStages values (33 for 5
            // stages), in element order starting at PEQ_CONFIG.
            if (m_bParamsAreCoefs)
            {
                // Coeffs number of count = 3 for gain + 5 * nostages + nostages(Need to add to persist data from appendix)
                // Extra stage is added to hold presets for ics and acf.
                int iStages = m_numStages;
                element = GetPEQConfigElement();
                int paramPidDefBaseIndex = m_paramPidDef.ElementsList.IndexOf(element);

                totCount = (3 + (5 * m_numStages) + iStages);

                foreach (KeyValuePair<string, string> pair in m_mapPresetnameValues)
                {
                    bMatched = true;
                    string[] strValue = pair.Value.Split(' ');
                    if (strValue.Count() > 0)
                    {
                        if (strValue.Count() == totCount)
                        {
                            paramPidDefIndex = paramPidDefBaseIndex;
                            preValueStrIndex = 0;

                            // Get RAW format
                            int tempRawFormat = ConverterUtils.ConvertStringToI32(strValue[0]);
                            // The preset's stage count comes from the low byte of its format word
                            // and must not exceed m_numStages.
                            iRawFormat = (Int16)(tempRawFormat & PEQ_NUM_STAGES_MASK);
                            if(iRawFormat < 0 || iRawFormat > m_numStages)
                            {
                                bMatched = false;
                                continue;
                            }

                            // Get Gains
                            for (int k = 0; k < 3; k++)
                            {
                                // Format word, shift and gain must all match.
                                element = m_paramPidDef.ElementsList[paramPidDefIndex++] as IConfigElement;
                                element.GetValue();

                                preValue = ConverterUtils.ConvertStringToI32(element.GetValue());
                                nextValue = ConverterUtils.ConvertStringToI32(strValue[preValueStrIndex++]);

                                if (preValue != nextValue)
                                {
                                    bMatched = false;
                                    break;
                                }
                            }

                            if(bMatched == false)
                            {
                                continue;
                            }

                            //Get Coeffs and match
                            for (int stage = 0; stage < m_numStages; stage++)
                            {
                                //each stage consist of 5 coeff 
                                for (int m = 0; m < m_numCoefs; m++)
                                {
                                    //read all 60 (5 * 12) coefficients
                                    if (stage < iRawFormat)
                                    {
                                        // Coefficients of stages beyond the preset's stage count
                                        // are skipped. Both positions still advance by five per
                                        // stage, so the shift factors line up.
                                        element = m_paramPidDef.ElementsList[paramPidDefIndex] as IConfigElement;
                                        preValue = ConverterUtils.ConvertStringToI32(element.GetValue());
                                        nextValue = ConverterUtils.ConvertStringToI32(strValue[preValueStrIndex]);

                                        if (preValue != nextValue)
                                        {
                                            bMatched = false;
                                            break;
                                        }
                                    }
                                    paramPidDefIndex++;
                                    preValueStrIndex++;
                                }
                            }

                            if(bMatched == false)
                            {
                                continue;
                            }

                            //Get Share Factors
                            for (int k = 0; k < iStages; k++)
                            {
                                // One shift factor per possible stage must also match.
                                element = m_paramPidDef.ElementsList[paramPidDefIndex++] as IConfigElement;
                                preValue = ConverterUtils.ConvertStringToI32(element.GetValue());
                                nextValue = ConverterUtils.ConvertStringToI32(strValue[preValueStrIndex++]);
                                if (preValue != nextValue)
                                {
                                    bMatched = false;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            bMatched = false;
                        }
                        if (bMatched)
                        {
                            _retValue = pair.Key;
                            break;
                        }
                    }
                }

            }
            else
            {
                // Settings mode compares from element 0 of the list. The stage count is the third
                // value, and the preset must have 4 + 4 * stages values, for example 16 for 3
                // stages. A preset named with Default and zero stages is accepted at its own
                // length.
                int iCoefs = 0;
                foreach (KeyValuePair<string, string> pair in m_mapPresetnameValues)
                {
                    bMatched = true;
                    paramPidDefIndex = 0;
                    preValueStrIndex = 0;

                    string[] strValue = pair.Value.Split(' ');

                    if (strValue.Count() > 2)
                    {
                        // First 4 PIDS and rest are multiple by number of stages * 4 ID for gain, QFactor, Freqpoints and Filter Type
                        iCoefs = ConverterUtils.ConvertStringToI32(strValue[2]);
                    }

                    if (iCoefs > 0)
                    {
                        // Bypass and core type are mandatory
                        totCount = (4 + (iCoefs * 4));
                    }
                    else if(pair.Key.Contains(STR_DEFAULT_PRESET)) // Not count master stage, stage
                    {
                        totCount = strValue.Count();
                    }

                    if (strValue.Count() == totCount)
                    {                        
                        // Get upto stage value                        
                        for (int k = 0; k < 4; k++)
                        {
                            // Bypass, core type, stage count and master gain must match before the
                            // per-stage values are checked.
                            element = m_paramPidDef.ElementsList[paramPidDefIndex++] as IConfigElement;

                            preValue = ConverterUtils.ConvertStringToI32(element.GetValue());
                            nextValue = ConverterUtils.ConvertStringToI32(strValue[preValueStrIndex++]);
                            if (preValue != nextValue)
                            {
                                bMatched = false;
                                break;
                            }                            
                        }
                        if(bMatched == false)
                        {
                            continue;
                        }

                        //If coefs are found. compare each PID value 
                        int iTemp = 0;
                        for(iTemp = 0; iTemp < iCoefs; iTemp++)
                        {
                            for (int j = 0; j < 4; j++)
                            {
                                // Then four values per stage: type, frequency, gain and Q.
                                element = m_paramPidDef.ElementsList[paramPidDefIndex++] as IConfigElement;

                                preValue = ConverterUtils.ConvertStringToI32(element.GetValue());
                                nextValue = ConverterUtils.ConvertStringToI32(strValue[preValueStrIndex++]);
                                if (preValue != nextValue)
                                {
                                    bMatched = false;
                                    break;
                                }
                            }
                            if(bMatched == false)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        bMatched = false;
                    }
                    if (bMatched)
                    {
                        _retValue = pair.Key;
                        break;
                    }
                }
            }
            

            return _retValue;
        }

        /// <summary>
        /// This function loads presets in a combo box like we do it in installer
        /// </summary>
        /// <param name="dictPreset"></param>
        private void LoadPresets(Dictionary<String, String[]> dictPreset)
        {
            // Rebuilds the preset lists. User presets come from m_uiPersistData, deserialized
            // through a binder that admits only string-pair types. Default is built from the
            // element defaults, and then the caller's presets are added; a caller preset named
            // Default makes Dictionary.Add throw.
            m_mapHardcodedPresets = new Dictionary<string, string[]>();
            m_mapPresetnameValues = new Dictionary<string, string>();
            m_presetComboBox.SelectedIndex = -1;
            m_lastPreset = -1;

            //load presets that are already in apprnedix/tooltip..
            //they will be a KVP... separated by comma
            if (m_uiPersistData != null)
            {
                MemoryStream ms = new MemoryStream();
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new PresetSerializationBinder();
                ms.Write(m_uiPersistData, 0, m_uiPersistData.Length);
                ms.Position = 0;
                // Any object other than a list of string pairs comes out as null from the as cast.
                m_kvpPresets = (bf.Deserialize(ms)) as List<KeyValuePair<string, string>>;
            }


            //prepare the default parameters
            List <String> defStrings = LoadDefaultPresets();

            m_mapHardcodedPresets.Add(STR_DEFAULT_PRESET, defStrings.ToArray());

            foreach (KeyValuePair<string, string[]> entry in dictPreset)
            {
                m_mapHardcodedPresets.Add(entry.Key, entry.Value);
            }

            //put all the hard coded presets into the m_mapPresetnameValues for comparsion
            foreach (KeyValuePair<string, string[]> entry in m_mapHardcodedPresets)
            {
                // Hard-coded presets are joined with spaces into the lookup used for matching.
                m_mapPresetnameValues.Add(entry.Key, String.Join(" ", entry.Value));
            }

            //and the user defined presets too
            foreach (KeyValuePair<string, string> entry in m_kvpPresets)
            {
                //check for duplicates between hard coded presets and user defined presets
                if (entry.Key != string.Empty)
                {
                    // A user preset is skipped when its name is empty or already taken, so
                    // hard-coded presets win on a name clash.
                    if (!m_mapPresetnameValues.ContainsKey(entry.Key))
                    {
                        m_mapPresetnameValues.Add(entry.Key, String.Join(" ", entry.Value));
                    }
                }
            }

            //now put the combo box
            foreach (KeyValuePair<string, string> entry in m_mapPresetnameValues)
            {
                // Combo entries follow the lookup's enumeration order.
                m_presetComboBox.ComboBox.Items.Add(entry.Key);
            }            

            {
                // If the current parameters equal a preset, that preset is selected with
                // m_bPresetMatched set, so the selection handler does not apply it again.
                if (m_iirStage >= 0)
                {
                    //search for the last loaded preset if its in the list, match based on the registered IDs...
                    string strSelPreset = FindLastPresetMatch();

                    //if it is a non empty string, and is in our list, then set the control
                    if (strSelPreset != string.Empty)
                    {
                        int index = m_presetComboBox.FindString(strSelPreset);
                        if (index > -1)
                        {
                            m_bPresetMatched = true;
                            m_presetComboBox.SelectedIndex = index;
                            m_lastPreset = index;
                        }
                    }
                }

                // Add stays disabled when a hard-coded preset is shown. Otherwise the button reads
                // Delete, enabled only when a preset is selected.
                if (m_mapHardcodedPresets.ContainsKey(m_presetComboBox.Text))
                {
                    m_btnAddPreset.Text = STR_PRESET_ADD;
                    m_btnAddPreset.Enabled = false;
                }
                else
                {
                    m_btnAddPreset.Text = STR_PRESET_DEL;
                    if (m_presetComboBox.SelectedIndex > -1)
                    {
                        m_btnAddPreset.Enabled = true;
                    }
                    else
                    {
                        m_btnAddPreset.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Collects the element default strings that make up the Default preset. Coefficient mode
        /// takes 3 + 6 * m_numStages elements from PEQ_CONFIG, stopping at the end of the list;
        /// settings mode takes every element from PEQ_CONFIG to the end.
        /// </summary>
        private List<String> LoadDefaultPresets()
        {
            List<String> strInitVals = new List<String>();
            IConfigElement element = null;
            string strCurVal = "";
            
            if (m_bParamsAreCoefs)
            {
                // Now get filter properties for each stage
                    
                element = GetPEQConfigElement();
                int paramPidDefIndex = m_paramPidDef.ElementsList.IndexOf(element);

                int tmpIdex = 0;

                // Raw format and gains 3 + 5 * n coeffs + number of shift factors
                int totCount = (3 + (5 * m_numStages) + m_numStages);

                for (int i = 0; i < totCount; i++)
                {
                    tmpIdex = i + paramPidDefIndex;
                    if (tmpIdex < m_paramPidDef.ElementsList.Count)
                    {
                        element = m_paramPidDef.ElementsList[tmpIdex] as IConfigElement;
                        strCurVal = element.GetDefaultValueStr(null);
                        strInitVals.Add(strCurVal);
                    }
                }
            }
            else
            {
                element = GetPEQConfigElement();
                int paramPidDefIndex = m_paramPidDef.ElementsList.IndexOf(element);
                for (int i = paramPidDefIndex; i < m_paramPidDef.ElementsList.Count; i++)
                {
                    element = m_paramPidDef.ElementsList[i] as IConfigElement;
                    strCurVal = element.GetDefaultValueStr(null);
                    strInitVals.Add(strCurVal);
                }                
            }

            return strInitVals;
        }
        /// <summary>
        /// This function is helpful to update presents infor from hardcoded, etc. to m_kvp so as to serialise to uiPersistdata
        /// </summary>
        private void UpdatePresetsInfoforPersistData()
        {
            // Hard-coded names are removed from the live lookup so that only user presets get
            // serialized; the lookup no longer holds them afterwards.
            foreach (KeyValuePair<string, string[]> entry in m_mapHardcodedPresets)
            {
                if (m_mapPresetnameValues.ContainsKey(entry.Key))
                {
                    m_mapPresetnameValues.Remove(entry.Key);
                }
            }

            //add to the kvp and serialze
            m_kvpPresets.Clear();
            foreach (KeyValuePair<string, string> entry in m_mapPresetnameValues)
            {
                m_kvpPresets.Add(entry);
            }

            // BinaryFormatter output of the list of string pairs, which is the type LoadPresets'
            // binder accepts on the next load.
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            bf.Serialize(ms, m_kvpPresets);
            m_uiPersistData = ms.ToArray();
        }

        /// <summary>
        /// This function will update the param def instance for default presets
        /// </summary>
        /// <param name="arrSelVal"></param>
        private void UpdateparamDefinitionforDefaultPresets(string[] arrSelVal)
        {
            // Writes the Default preset's strings back into the elements.
            IConfigElement elementModify = null;
            
            if (m_bParamsAreCoefs)
            {
                // Now we know what default presets has clicked , so we can load the init values.
                elementModify = GetPEQConfigElement();
                int paraIndex = m_paramPidDef.ElementsList.IndexOf(elementModify);

                int tmpIdex = 0;


                // Coeffs number of count = 3 for raw format and gains + 5 * nostages + nostages(Need to add to persist data from appendix)
                int totCount = (3 + (5 * m_numStages) + m_numStages);

                // Only a list of exactly 3 + 6 * m_numStages strings is applied, element by
                // element starting at PEQ_CONFIG.
                if ((arrSelVal.Length == totCount))
                {
                    for (int i = 0; i < totCount; i++)
                    {
                        tmpIdex = i + paraIndex;
                        if (tmpIdex < m_paramPidDef.ElementsList.Count)
                        {
                            elementModify = m_paramPidDef.ElementsList[tmpIdex] as IConfigElement;
                            elementModify.SetValue(arrSelVal[i]);
                        }
                    }
                }
            }
            else
            {
                // Now get filter properties for each stage
                elementModify = GetPEQConfigElement();

                //Gets position same as per DIC
                int paramPidDefIndex = m_paramPidDef.ElementsList.IndexOf(elementModify);
                // Default has PEQ stage preset
                if (arrSelVal.Length == m_paramPidDef.ElementsList.Count)
                {
                    // Settings mode indexes the strings by absolute element position. The strings
                    // line up with the elements, and the length check passes, only when PEQ_CONFIG
                    // is element 0 and the Default list covers the whole element list.
                    for (int i = paramPidDefIndex; i < m_paramPidDef.ElementsList.Count; i++)
                    {
                        elementModify = m_paramPidDef.ElementsList[i] as IConfigElement;

                        elementModify.GetDefaultValueStr(null);
                        elementModify.SetValue(arrSelVal[i]);
                    }
                }
            }
        }

        /// <summary>
        /// This function will update the param definition here
        /// </summary>
        /// <param name="arrSelVal"></param>
        private void UpdateParamDefinitionforPresets(string[] arrSelVal)
        {
            {
                // Writes a named preset's hex strings into the elements, in the order
                // FindLastPresetMatch compares them, and sets m_iirStage to the preset's stage
                // count.
                int index = 0;
                int iRawFormat = 0;
                int iValue = 0;
                if (m_bParamsAreCoefs)
                {
                    // Now get filter properties for each stage
                    IConfigElement elementModify = GetPEQConfigElement();
                    int paramPidDefIndex = m_paramPidDef.ElementsList.IndexOf(elementModify);
                    int tmpIdex = paramPidDefIndex;

                    // Get the Raw format values and update
                    int tempRawFormat = ConverterUtils.ConvertStringToI32(arrSelVal[0]);
                    // Stage count from the low byte of the preset's format word.
                    iRawFormat = (Int16)(tempRawFormat & PEQ_NUM_STAGES_MASK);
                    elementModify = m_paramPidDef.ElementsList[tmpIdex++] as IConfigElement;
                    iValue = Convert.ToInt32(arrSelVal[index++], 16);
                    elementModify.SetValue(iValue);

                    // Get the Gain information
                    elementModify = m_paramPidDef.ElementsList[tmpIdex++] as IConfigElement;
                    iValue = Convert.ToInt32(arrSelVal[index++], 16);
                    elementModify.SetValue(iValue);

                    elementModify = m_paramPidDef.ElementsList[tmpIdex++] as IConfigElement;
                    iValue = Convert.ToInt32(arrSelVal[index++], 16);
                    elementModify.SetValue(iValue);

                    // Get Coefs
                    for (int n = 0; n < m_numStages; n++)
                    {
                        //each stage consist of 5 coeff 
                        for (int m = 0; m < m_numCoefs; m++)
                        {
                            //read all 60 (5 * 12) coefficients
                            if (n < iRawFormat)
                            {
                                // Coefficients are written only for stages below that count.
                                // Positions still advance by five per stage, so the shift factors
                                // land on their own elements.
                                elementModify = m_paramPidDef.ElementsList[tmpIdex] as IConfigElement;
                                iValue = Convert.ToInt32(arrSelVal[index], 16);
                                elementModify.SetValue(iValue);
                            }
                            index++;
                            tmpIdex++;
                        }
                    }

                    // Get share factors.
                    for (int n = 0; n < m_numStages; n++)
                    {
                        elementModify = m_paramPidDef.ElementsList[tmpIdex] as IConfigElement;
                        // Shift factors are written as decimal text of the parsed hex value.
                        iValue = Convert.ToInt32(arrSelVal[index], 16);
                        elementModify.SetValue(iValue.ToString());
                        tmpIdex++;
                        index++;
                    }

                    // Update all screen ctrl
                    m_iirStage = (Int16)iRawFormat;
                }
                else
                {                    
                    // Now get filter properties for each stage
                    index = 0;
                    // Settings mode: bypass, core type, stage count and master gain come first,
                    // then four values per preset stage. Elements of higher stages keep their
                    // current values.
                    IConfigElement elementModify = GetPEQConfigElement();
                    int paramPidDefIndex = m_paramPidDef.ElementsList.IndexOf(elementModify);
                    int tmpIdex = paramPidDefIndex;

                    elementModify = m_paramPidDef.ElementsList[tmpIdex++] as IConfigElement;

                    iValue = Convert.ToInt32(arrSelVal[index++], 16);
                    elementModify.SetValue(iValue);

                    elementModify = m_paramPidDef.ElementsList[tmpIdex++] as IConfigElement;
                    iValue = Convert.ToInt32(arrSelVal[index++], 16);
                    elementModify.SetValue(iValue);

                    elementModify = m_paramPidDef.ElementsList[tmpIdex++] as IConfigElement;

                    iValue = Convert.ToInt32(arrSelVal[index++], 16);
                    int stages = iValue;

                    elementModify.SetValue(iValue);

                    // Get master gain for non coeffs
                    elementModify = m_paramPidDef.ElementsList[tmpIdex++] as IConfigElement;
                    iValue = Convert.ToInt32(arrSelVal[index++], 16);
                    elementModify.SetValue(iValue);

                    // 4 IDs for each stage
                    for (int i = 0; i < stages; i++)
                    {
                        for (int id = 0; id < 4; id++)
                        {
                            elementModify = m_paramPidDef.ElementsList[tmpIdex] as IConfigElement;
                            iValue = Convert.ToInt32(arrSelVal[index], 16);
                            elementModify.SetValue(iValue);
                            index++;
                            tmpIdex++;
                        }
                    }

                    m_iirStage = (Int16)stages;
                }
            }
        }
        #endregion


        #region "Presets Handling functions"
        /// <summary>
        /// Fires whenever we selectd a preset combo box from predefined values or from user defined values
        /// </summary>
        /// <param name="sender">pcombo box</param>
        /// <param name="e">call back</param>
        private void m_presetComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips the one selection that LoadPresets makes for a preset that already matches.
            if (m_bPresetMatched)
            {
                m_bPresetMatched = false;
                return;
            }
            if (m_presetComboBox.SelectedIndex >= 0)
            {
                string selectedText = m_presetComboBox.SelectedItem.ToString();

                if (selectedText != null && selectedText != string.Empty)
                {
                    //check if the line has this text
                    if (m_mapPresetnameValues.ContainsKey(selectedText))
                    {
                        // Default is recognized by name and applied as element defaults; other
                        // presets are parsed as hex values.
                        string strParameterValues = m_mapPresetnameValues[selectedText];
                        string[] arrSelVal = strParameterValues.Split(' ');

                        if (selectedText.Contains(STR_DEFAULT_PRESET))
                        {
                            UpdateparamDefinitionforDefaultPresets(arrSelVal);                            
                        }
                        else
                        {
                            UpdateParamDefinitionforPresets(arrSelVal);
                        }

                        //now call from param defn to ui items
                        ReadCoeffsFromParamdef(false);
                        // After the definition is updated, a partial read rebuilds only the
                        // preset's active stages, and the button then becomes Delete.
                        m_btnAddPreset.Text = STR_PRESET_DEL;

            
                        //Some features will not send Disable or enable during stage chnage while Bundle based features will do so - hence set this variable
                        m_bPresetSelection = true;

                        //set the stge value
                        toolStripCmbBoxStage.Text = m_iirStage.ToString();
                        // The stage text is written while m_bPresetSelection is raised, so the
                        // stage handler does not clear this preset; the view is refreshed
                        // explicitly instead.
                        RefreshPEQ();

                        if (m_bParamsAreCoefs)
                        {
                            // Coefficient mode: RAW stages lose frequency, Q and master-gain
                            // editing again, and the coefficient caches are refreshed from the new
                            // values.
                            UpdateAllStageCtrlsforRAWFiltype();
                            // Get the last loaded coeff info
                            GetCoeffInfoForRAW();
                        }
                    }
                }
                else
                {
                    m_btnAddPreset.Enabled = false;
                }
                //all default bands show "Add"
                //all user bands show "Delete"
                if (m_mapHardcodedPresets.ContainsKey(selectedText))
                {
                    // Hard-coded presets cannot be deleted, so the button stays disabled for them;
                    // user presets enable Delete.
                    m_btnAddPreset.Enabled = false;
                }
                else
                {
                    m_btnAddPreset.Enabled = true;
                }

            }
            else
            {
                // With no selection, the button is enabled.
                m_btnAddPreset.Enabled = true;
            }

            //remember where we are
            m_lastPreset = m_presetComboBox.SelectedIndex;
        }

        /// <summary>
        /// called bu the combo box whenever text upadtion happens
        /// </summary>
        /// <param name="sender">combo box</param>
        /// <param name="e">call back</param>
        private void m_presetComboBox_TextUpdate(object sender, EventArgs e)
        {
            //set check correctly
            //Combobox text 
            if (m_presetComboBox.Text != null)
            {
                //If the text is null - then add new or delete
                if (m_presetComboBox.Text == string.Empty)
                {
                    // Empty text, or a name that already exists, leaves Add disabled; a new name
                    // enables Add.
                    m_btnAddPreset.Text = STR_PRESET_ADD;
                    m_btnAddPreset.Enabled = false;
                }
                else
                {
                    //check if the typed text is in one of the preset strings
                    if (m_mapPresetnameValues.ContainsKey(m_presetComboBox.Text))
                    {
                        m_btnAddPreset.Text = STR_PRESET_ADD;
                        m_btnAddPreset.Enabled = false;
                    }
                    else
                    {
                        m_btnAddPreset.Enabled = true;
                        m_btnAddPreset.Text = STR_PRESET_ADD;
                    }
                }
            }
        }

        /// <summary>
        /// Add button click
        /// performes up and delete operations, whenevr the user types any info in the strip and clicks add / delete
        /// </summary>
        /// <param name="sender">button</param>
        /// <param name="e">call back</param>
        private void m_btnAddPreset_Click(object sender, EventArgs e)
        {
            // Add snapshots the current element values under the typed name, and Delete removes
            // the typed name from the combo and the lookup. Either action marks presets as
            // modified, so they are serialized on close.
            IConfigElement element = null;
            int paramPidDefIndex = 0;
            string curVal = "";
            int count = 0;
            string strPresetName = m_presetComboBox.Text;
            string[] strValue = null;
            if (m_btnAddPreset.Text == STR_PRESET_ADD)
            {
                //update all the data....for current information
                UpdateXmlInstanceFromUIValues();


                //we need only specific parameter information from all params -  for the current search
                if (m_bParamsAreCoefs)
                {                    
                    // Coefficient mode stores 3 + 6 * m_numStages values, the count that
                    // FindLastPresetMatch and UpdateParamDefinitionforPresets expect.
                    count = 3 + (5 * m_numStages) + m_numStages;                    
                    strValue = new string[count];
                    element = GetPEQConfigElement();
                    int paramPidDefIndexTemp = m_paramPidDef.ElementsList.IndexOf(element);

                    paramPidDefIndex = paramPidDefIndexTemp;
                    for (int i = 0; i < count; i++)
                    {
                        element = m_paramPidDef.ElementsList[paramPidDefIndex++] as IConfigElement;
                        curVal = element.GetValue();
                        strValue[i] = curVal;
                    }
                    // A name that is already present is not added again.
                    if (!m_mapPresetnameValues.ContainsKey(strPresetName))
                    {
                        m_mapPresetnameValues.Add(m_presetComboBox.Text, string.Join(" ", strValue));
                        m_presetComboBox.ComboBox.Items.Add(m_presetComboBox.Text);
                        m_btnAddPreset.Text = STR_PRESET_DEL;
                        m_bPresetModified = true;
                    }                    
                }
                else
                {
                    // Settings mode stores the four header values plus four per active stage, for
                    // example 12 for 2 stages.
                    count =  4 + ( m_iirStage * 4);                                        
                    strValue = new string[count];
                    element = GetPEQConfigElement();
                    int paramPidDefIndexTemp = m_paramPidDef.ElementsList.IndexOf(element);

                    paramPidDefIndex = paramPidDefIndexTemp;
                    for (int i = 0; i < count; i++)
                    {
                        element = m_paramPidDef.ElementsList[paramPidDefIndex++] as IConfigElement;
                        curVal = element.GetValue();
                        strValue[i] = curVal;
                    }
                }

                // Settings-mode values are added here. In coefficient mode the name was already
                // added above, so this check finds it present.
                if (!m_mapPresetnameValues.ContainsKey(strPresetName) && strValue != null && strValue.Count() > 0)
                {
                    m_mapPresetnameValues.Add(strPresetName, string.Join(" ", strValue));
                    m_presetComboBox.ComboBox.Items.Add(m_presetComboBox.Text);
                    m_btnAddPreset.Text = STR_PRESET_DEL;
                    m_bPresetModified = true;
                }
            }
            else
            {
                if (m_mapPresetnameValues.ContainsKey(strPresetName))
                {
                    m_presetComboBox.ComboBox.Items.Remove(m_presetComboBox.Text);
                    m_mapPresetnameValues.Remove(strPresetName);
                    //not a valid text now, so we clear the text also

                    m_presetComboBox.Text = "";
                    m_btnAddPreset.Text = STR_PRESET_ADD;
                    m_btnAddPreset.Enabled = false;
                    m_bPresetModified = true;
                }
            }
        }
        #endregion //"Presets Handling functions"

        #region "RAW functions"
        /// <summary>
        /// Get the coeffients for current raw format and stage related paramter
        /// </summary>
        private void GetCoeffInfoForRAW()
        {
            // Caches the current coefficients and shift factors of every possible stage, for
            // restoring when a stage leaves RAW.
            try
            {
                IConfigElement baseElement = null;
                int stage = 0;
                if (m_bParamsAreCoefs)
                {
                    baseElement = GetPEQConfigElement();
                    int paramPidDefIndex = m_paramPidDef.ElementsList.IndexOf(baseElement);
                    double val = 0;
                    int iRawFormat = 0;

                    // Type codes are taken from the format word, at bit 8 + 3n for each stage.
                    if (baseElement.GetQFormattedValue(out val))
                    {
                        iRawFormat = (int)val;
                    }
                    // Skips the format word, shift and gain to reach the first coefficient
                    // element.
                    paramPidDefIndex += 3;

                    string strCtrlKey = "";

                    for (int n = 0; n < m_numStages; n++)
                    {
                        int[] tmp_c = new int[5];
                        stage = (Int16)((iRawFormat >> (8 + (3 * n))) & 7);
                        //each stage consist of 5 coeff 
                        for (int m = 0; m < m_numCoefs; m++)
                        {
                            // A RAW stage caches the element defaults and any other stage its
                            // current values; the five values are kept in element order.
                            baseElement = m_paramPidDef.ElementsList[paramPidDefIndex++] as IConfigElement;
                            //get the default value for the RAW type or if user has selected only those values
                            if (stage == m_iRawFilterIndex)
                            {
                                tmp_c[m] = Convert.ToInt32(baseElement.GetDefaultValueStr(null), 16);
                            }
                            else
                            {
                                //read all 60 (5 * 12) coefficients
                                tmp_c[m] = Convert.ToInt32(baseElement.GetValue(), 16);
                            }
                        }
                        strCtrlKey = STR_STAGE + (n + 1).ToString();
                        if (m_mapStageLastCoeff.ContainsKey(strCtrlKey))
                        {
                            m_mapStageLastCoeff[strCtrlKey] = tmp_c;
                        }
                        else
                        {
                            m_mapStageLastCoeff.Add(strCtrlKey, tmp_c);
                        }
                    }

                    //same way for the shift factors, read only 10 always
                    int ShiftFactor = 0;
                    int n1;

                    // Shift factors follow the same rule.
                    for (n1 = 0; n1 < m_numStages; n1++)
                    {
                        stage = (Int16)((iRawFormat >> (8 + (3 * n1))) & 7);

                        baseElement = m_paramPidDef.ElementsList[paramPidDefIndex++] as IConfigElement;

                        //Use RAW filter type (safety check, getdefaultval will never return null
                        if (stage == m_iRawFilterIndex)
                        {
                            ShiftFactor = Convert.ToInt32(baseElement.GetDefaultValueStr(null), 16);
                        }
                        else
                        {
                            ShiftFactor = Convert.ToInt32(baseElement.GetValue(), 16);
                        }

                        strCtrlKey = STR_STAGE + (n1 + 1).ToString();
                        if (m_mapStageLastShiftFactor.ContainsKey(strCtrlKey))
                        {
                            m_mapStageLastShiftFactor[strCtrlKey] = ShiftFactor;
                        }
                        else
                        {
                            m_mapStageLastShiftFactor.Add(strCtrlKey, ShiftFactor);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and can leave the caches partly filled.
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Error in Getting CoeffInfoForRAW." + ex.Message);
            }
        }

        /// <summary>
        /// Apply raw coeffs for the teh parameter of the EQ
        /// </summary>
        private void ApplyRAWCoefficients(int bandIndex)
        {
            // Runs only when the stage index is between 0 and m_numStages.
            if ((m_iUseRawStageNum > -1) && (m_iUseRawStageNum <= m_numStages))
            {
                string stageKey = STR_STAGE + (m_iUseRawStageNum + 1).ToString();//m_iUseRawStageNum is 0 based here!
                //set this here, since any callback from control wiill visit the lock and update controls accordingly
                m_bRawStageCtrlUpdateInProg = true;
                //Take the raw format
                int[] dbCoefInOneSet = new int[m_numCoefs];

                // The stage's current five coefficients are cached first, so leaving RAW can
                // restore them.
                for (int m = 0; m < m_numCoefs; m++)
                {
                    //stored in order read
                    dbCoefInOneSet[m] = m_intDesignIIRCoeff[((m_iUseRawStageNum) * m_numCoefs) + m];
                }

                //use this as the source data of RAW
                if (m_mapStageLastCoeff.ContainsKey(stageKey))
                {
                    m_mapStageLastCoeff[stageKey] = dbCoefInOneSet;
                }
                else
                {
                    m_mapStageLastCoeff.Add(stageKey, dbCoefInOneSet);
                }

                //Update RAW coeffs
                PEBandData pe = new PEBandData();

                // Marks the stage as RAW and saves its gain, Q and frequency for when it leaves
                // RAW.
                if (m_MapStagePrevSelectionRaw.ContainsKey(stageKey))
                {
                    m_MapStagePrevSelectionRaw[stageKey] = true;
                }
                if (m_MapStagePrevStageGain.ContainsKey(stageKey))
                {
                    m_MapStagePrevStageGain[stageKey] = m_PEdata.m_MBGainPoints[m_iUseRawStageNum];
                }
                //prevQFactor
                if (m_MapStagePrevStageQFactor.ContainsKey(stageKey))
                {
                    m_MapStagePrevStageQFactor[stageKey] = m_PEdata.m_MBQFactor[m_iUseRawStageNum];
                }
                //prev frequency
                if (m_MapStagePrevFrequency.ContainsKey(stageKey))
                {
                    m_MapStagePrevFrequency[stageKey] = m_PEdata.m_MBFrePoints[m_iUseRawStageNum];
                }

                //take right band data before changing it
                pe.m_bEnable = true;
                // RAW bands use placeholder settings together with the dialog's coefficients, and
                // keep the shift factor the band already had.
                pe.m_MBFrePoints = 1;
                pe.m_MBQFactor = 0.25f;
                pe.m_PreGain = 0;

                pe.m_NumCoef = new List<int>();

                pe.m_FilterType = (Int16)m_iRawFilterIndex;
                pe.m_NumCoef.Add(m_RawNumCoeff[0]);
                pe.m_NumCoef.Add(m_RawNumCoeff[1]);
                pe.m_NumCoef.Add(m_RawNumCoeff[2]);

                pe.m_DenCoef = new List<int>();
                pe.m_DenCoef.Add(m_RawDenCoeff[0]);
                pe.m_DenCoef.Add(m_RawDenCoeff[1]);

                //Read last loaded shift factor of this band
                pe.m_ShiftFactor = new List<Int16>();
                Int16 tempShiftValue = m_PEdata.m_ShiftFactor[m_iUseRawStageNum][0];
                pe.m_ShiftFactor.Add(tempShiftValue);
                //Update the controls before updating the coeffs.
                UpdateControlsforRAW(bandIndex, pe.m_MBFrePoints, pe.m_PreGain, pe.m_MBQFactor, false);


                // Stores the RAW band, then redraws using all active bands.
                UpDateChangeBandCoeff(pe, m_iUseRawStageNum);

                PEData objPEData;
                GetPEData(out objPEData);

                // Update the gui coeff list
                UInt32[] freqArray = new UInt32[m_iirStage + 1];
                Single[] ampArray = new Single[m_iirStage + 1];
                // When bandIndex is 0, the master gain takes band 0's PreGain. If the RAW stage is
                // also band 0, that PreGain was just set to 0, so the master gain becomes 0 dB.
                if (bandIndex == 0)
                {
                    m_masterGain = (short)objPEData.m_PreGain[bandIndex];
                }
                for (int index = 0; index < m_iirStage; index++)
                {
                    freqArray[index] = (UInt32)objPEData.m_MBFrePoints[index];
                    ampArray[index] = (Single)objPEData.m_MBGainPoints[index];
                }
                freqArray[m_iirStage] = (UInt32)(m_SamplingRate / 2);
                // Copy the last stage gain to lastone
                ampArray[m_iirStage] = ampArray[m_iirStage - 1];

                UpdateIIRDesigner(freqArray, ampArray, true, objPEData.m_NumCoef, objPEData.m_DenCoef, objPEData.m_ShiftFactor);
                // The pending RAW choice is consumed, and change events are handled normally
                // again.
                m_bUseRawCoeff = false;
                //done in gain param def.
                m_bRawStageCtrlUpdateInProg = false;
            }//m_iUseRawStageNum
        }

        /// <summary>
        /// Update the control parameter
        /// </summary>
        /// <param name="bandIndex">Band of the control to be changed</param>
        /// <param name="freq">frequency</param>
        /// <param name="gain">gain</param>
        /// <param name="QFactor">Q factor</param>
        /// <param name="enable">enable / disable</param>
        private void UpdateControlsforRAW(int bandIndex, int freq, double gain, float QFactor, bool enable)
        {
            // Sets the frequency text, gain and Q of the band's controls and their enabled state;
            // on stage 1 the master gain is enabled or disabled as well. NumericUpDown.Value
            // throws for a value outside the control's range, so gain and Q must fit the stage
            // controls.
            string stkey = STR_STAGE + (bandIndex + 1).ToString();
            if (m_mapStageQFactorNumUpdown.ContainsKey(stkey))
            {
                NumericUpDown numctrl = m_mapStageQFactorNumUpdown[stkey];

                numctrl.Value = (decimal)QFactor;
                numctrl.Enabled = enable;
            }
            // Update Frequency Value
            if (m_mapTextBoxCutoffFreq.ContainsKey(stkey))
            {
                TextBox txtCtrl = m_mapTextBoxCutoffFreq[stkey];

                txtCtrl.Text = freq.ToString();
                txtCtrl.Enabled = enable;
            }
            //Update Stage Gain
            if (m_mapStageGainNumUpdown.ContainsKey(stkey))
            {
                NumericUpDown numctrl = m_mapStageGainNumUpdown[stkey];

                numctrl.Value = (decimal)gain;
                numctrl.Enabled = enable;
            }

            if(stkey == @"Stage1" && m_ctrlMasterGain != null)
            {
                m_ctrlMasterGain.Enabled = enable;
            }
        }

        /// <summary>
        /// This will open the raw conten
        /// </summary>
        /// <param name="stage">stage key of the filter type combo box</param>
        private void CheckToUseRawCoeff(String stage)
        {
            // The in-progress flag stays raised while this method changes combos and controls, so
            // PEQCtl_PEQDatachanged ignores their events.
            String strPrevFilterType = "";
            String strCurFilterType = "";
            m_bCmbFilTypeCloseEvtInProg = true;
            //stage string
            if (m_mapStagFilterTypeCmbBox.ContainsKey(stage))
            {
                // Stage3 gives 3, which is index 2.
                int iCurStage = Convert.ToInt32(stage.Replace(STR_STAGE, string.Empty));
                int stagesIndex = iCurStage - 1;
                //Type selected is already the same as this combo box selection
                ComboBox cmb = m_mapStagFilterTypeCmbBox[stage];
                strPrevFilterType = m_strFilterTypeOnDropDown;

                strCurFilterType = cmb.SelectedItem.ToString();

                // RAW kept as RAW needs no action.
                if (strCurFilterType == RAW_FILTER_TYPE && strPrevFilterType == RAW_FILTER_TYPE)
                {
                    m_bCmbFilTypeCloseEvtInProg = false;
                    return;
                }

                //if pre-RAW and curr-PEQ, we need to load data as it was..
                if (strPrevFilterType == RAW_FILTER_TYPE && strCurFilterType != RAW_FILTER_TYPE)
                {
                    //null, or only one pass / set data
                    string strCtrlKey = STR_STAGE + iCurStage.ToString();
                    // Leaving RAW: the cached five coefficients of this stage go back into the
                    // flat list, if the cache holds exactly five.
                    if (m_mapStageLastCoeff.ContainsKey(strCtrlKey))
                    {
                        int[] preCoeffinfo = m_mapStageLastCoeff[strCtrlKey];
                        if (preCoeffinfo.Count() == m_numCoefs)
                        {
                            for (int i = 0; i < m_numCoefs; i++)
                            {
                                m_intDesignIIRCoeff[((stagesIndex) * m_numCoefs) + i] = preCoeffinfo[i];
                            }
                        }
                    }
                }

                if (strCurFilterType == RAW_FILTER_TYPE)
                {
                    cmb.SelectedText = strCurFilterType;

                    // Entering RAW: the stage's current five coefficients seed the raw input
                    // dialog.
                    int[] tmp_c = new int[5];
                    for (int i = 0; i < m_numCoefs; i++)
                    {
                        tmp_c[i] = m_intDesignIIRCoeff[((stagesIndex) * m_numCoefs) + i];
                    }
                    // The Q format defaults to 30 and is replaced by the value cached from the
                    // definition; non-numeric text makes Convert.ToInt32 throw.
                    int iFormat = 30;

                    // RawFormatted Value allows no of stages, Filter type and Q format. i.e 11/1/30 
                    if (m_strCoeffQFormat != string.Empty)
                    {
                        iFormat = Convert.ToInt32(m_strCoeffQFormat);
                    }
                    EQRawInputForm useRaw = new EQRawInputForm(stagesIndex, tmp_c, m_numCoefs, iFormat);
                    useRaw.ShowDialog();
                    bool isRAW = useRaw.UseRaw;
                    // Accepted: the combo shows RAW, and the dialog's numerators and denominators
                    // wait in m_RawNumCoeff and m_RawDenCoeff together with the stage index.
                    // ApplyRAWCoefficients uses them on the next data change.
                    if (isRAW)
                    {
                        //Set the value to combo
                        int index = cmb.FindString(RAW_FILTER_TYPE);
                        if (index > -1)
                        {
                            cmb.SelectedIndex = index;
                        }
                        int tmp_val1, tmp_val2, tmp_val3, tmp_val4, tmp_val5;
                        tmp_val1 = tmp_val2 = tmp_val3 = tmp_val4 = tmp_val5 = 0;
                        useRaw.GetRAWCoefficients(out tmp_val1, out tmp_val2, out tmp_val3, out tmp_val4, out tmp_val5);
                        m_RawNumCoeff[0] = tmp_val1;
                        m_RawNumCoeff[1] = tmp_val2;
                        m_RawNumCoeff[2] = tmp_val3;
                        m_RawDenCoeff[0] = tmp_val4;
                        m_RawDenCoeff[1] = tmp_val5;
                        m_bUseRawCoeff = true;
                        m_iUseRawStageNum = (Int16)stagesIndex;
                    }
                    else//if Not selected Raw
                    {
                        // Cancelled: the type shown before the drop-down is restored, and no RAW
                        // choice is pending.
                        cmb.SelectedItem = strPrevFilterType;
                        m_bUseRawCoeff = false;
                        m_iUseRawStageNum = -1;
                    }
                }
            }
            m_bCmbFilTypeCloseEvtInProg = false;
        }
#endregion //"RAW functions"

        /// <summary>
        /// Update all Stage controls based on the Raw filter selection by the user
        /// </summary>
        private void UpdateAllStageCtrlsforRAWFiltype()
        {
            // Applies RAW enabling to every stage in the type map.
            foreach (KeyValuePair<String, ComboBox> entry1 in m_mapStagFilterTypeCmbBox)
            {
                UpdateStageCtrlsforRAWFiltype(entry1.Key);
            }
        }

        /// <summary>
        /// Update the required controls based on the filter type change. if RAW format, then disable those controls
        /// which does not influence the RAW type gain and frequency response calculation
        /// </summary>
        /// <param name="stageKey">Stage Key of the control</param>
        private void UpdateStageCtrlsforRAWFiltype(String stageKey)
        {
            //Check if filter type Combo box has the stage
            if(m_mapStagFilterTypeCmbBox.ContainsKey(stageKey))
            {
                // Frequency, Q and, on stage 1, master gain are disabled when the stage's type is
                // RAW and enabled for any other type. A combo with no selection throws here.
                ComboBox ctrlFilterType = m_mapStagFilterTypeCmbBox[stageKey];
                bool bCtrlEnable = false;
                if(ctrlFilterType.SelectedItem.ToString() != RAW_FILTER_TYPE)
                {
                    bCtrlEnable = true;
                }
                //If raw then Master gain should be disabled
                if (stageKey == @"Stage1" && m_ctrlMasterGain != null)
                {
                    m_ctrlMasterGain.Enabled = bCtrlEnable;
                }

                // Enable Q factor box
                if(m_mapStageQFactorNumUpdown.ContainsKey(stageKey))
                {
                    NumericUpDown QFactor = m_mapStageQFactorNumUpdown[stageKey];
                    if(QFactor != null)
                    {
                        QFactor.Enabled = bCtrlEnable;
                    }
                }

                //Enable frequency
                if(m_mapTextBoxCutoffFreq.ContainsKey(stageKey))
                {
                    TextBox txtBoxFreq = m_mapTextBoxCutoffFreq[stageKey];
                    if(txtBoxFreq != null)
                    {
                        txtBoxFreq.Enabled = bCtrlEnable;
                    }
                }
            }
        }

        /// <summary>
        /// Restricts the types read back from the persisted preset data
        /// </summary>
        private sealed class PresetSerializationBinder : SerializationBinder
        {
            /// <summary>
            /// Resolves the type without throwing, and returns it only for a list of string pairs,
            /// a single string pair or an array of pairs. Any other name, or one that does not
            /// resolve, throws SerializationException, which stops deserialization in LoadPresets.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == typeof(List<KeyValuePair<string, string>>)
                    || type == typeof(KeyValuePair<string, string>)
                    || type == typeof(KeyValuePair<string, string>[]))
                {
                    return type;
                }
                throw new SerializationException("Unexpected type in preset data: " + typeName);
            }
        }

        /// <summary>
        /// Octave order of the response graph
        /// </summary>
        private enum NTHORDER
        {
            /// <summary>
            /// The only order; it is also the default value of m_intNthOctaveOrder.
            /// </summary>
            LINEAR = 0,
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer components container is disposed with the form when it exists.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout: toolbar, graph with a collapsed coefficient panel, parametric control
        /// and buttons. The sample-rate handler is not attached here; GetSamplingRate attaches it
        /// only when the rate is selectable.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_designToolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripBtnShowCoeff = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripCmbBoxSampleRate = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripCmbBoxStage = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel3 = new System.Windows.Forms.ToolStripLabel();
            this.m_presetComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.m_btnAddPreset = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_iirDesignSplit2 = new System.Windows.Forms.SplitContainer();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.btnShowAll = new System.Windows.Forms.CheckBox();
            this.AutoYAxisScaling = new System.Windows.Forms.CheckBox();
            this.m_graphCtl = new GraphControlMMEQ();
            this.grpBoxIIRCoeffs = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_lstIIRCoeff = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.buttonsPanel = new System.Windows.Forms.Panel();
            this.buttonReset = new System.Windows.Forms.Button();
            this.buttonApply = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.PEQCtl = new ParametricEQCtl();
            this.checkBoxByPass = new System.Windows.Forms.CheckBox();
            this.lblCoreType = new System.Windows.Forms.Label();
            this.cmbBoxCoreType = new System.Windows.Forms.ComboBox();
            this.m_designToolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_iirDesignSplit2)).BeginInit();
            this.m_iirDesignSplit2.Panel1.SuspendLayout();
            this.m_iirDesignSplit2.Panel2.SuspendLayout();
            this.m_iirDesignSplit2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.grpBoxIIRCoeffs.SuspendLayout();
            this.panel1.SuspendLayout();
            this.buttonsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_designToolStrip
            // 
            this.m_designToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_designToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripBtnShowCoeff,
            this.toolStripSeparator2,
            this.toolStripLabel2,
            this.toolStripCmbBoxSampleRate,
            this.toolStripSeparator3,
            this.toolStripLabel1,
            this.toolStripCmbBoxStage,
            this.toolStripSeparator4,
            this.toolStripLabel3,
            this.m_presetComboBox,
            this.m_btnAddPreset,
            this.toolStripSeparator1});
            this.m_designToolStrip.Location = new System.Drawing.Point(0, 0);
            this.m_designToolStrip.Name = "m_designToolStrip";
            this.m_designToolStrip.Size = new System.Drawing.Size(1316, 25);
            this.m_designToolStrip.TabIndex = 2;
            // 
            // toolStripBtnShowCoeff
            // 
            this.toolStripBtnShowCoeff.AutoToolTip = false;
            this.toolStripBtnShowCoeff.CheckOnClick = true;
            this.toolStripBtnShowCoeff.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripBtnShowCoeff.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnShowCoeff.Name = "toolStripBtnShowCoeff";
            this.toolStripBtnShowCoeff.Size = new System.Drawing.Size(72, 22);
            this.toolStripBtnShowCoeff.Text = "Show Coeff";
            this.toolStripBtnShowCoeff.Click += new System.EventHandler(this.toolStripBtnShowCoeff_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Size = new System.Drawing.Size(89, 22);
            this.toolStripLabel2.Text = "Sampling Rate :";
            // 
            // toolStripCmbBoxSampleRate
            // 
            this.toolStripCmbBoxSampleRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.toolStripCmbBoxSampleRate.Name = "toolStripCmbBoxSampleRate";
            this.toolStripCmbBoxSampleRate.Size = new System.Drawing.Size(75, 25);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(42, 22);
            this.toolStripLabel1.Text = "Stage :";
            // 
            // toolStripCmbBoxStage
            // 
            this.toolStripCmbBoxStage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.toolStripCmbBoxStage.Name = "toolStripCmbBoxStage";
            this.toolStripCmbBoxStage.Size = new System.Drawing.Size(75, 25);
            this.toolStripCmbBoxStage.SelectedIndexChanged += new System.EventHandler(this.m_stageComboBox_SelectedIndexChanged);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabel3
            // 
            this.toolStripLabel3.Name = "toolStripLabel3";
            this.toolStripLabel3.Size = new System.Drawing.Size(42, 22);
            this.toolStripLabel3.Text = "Preset:";
            // 
            // m_presetComboBox
            // 
            this.m_presetComboBox.Name = "m_presetComboBox";
            this.m_presetComboBox.Size = new System.Drawing.Size(140, 25);
            this.m_presetComboBox.SelectedIndexChanged += new System.EventHandler(this.m_presetComboBox_SelectedIndexChanged);
            this.m_presetComboBox.TextUpdate += new System.EventHandler(this.m_presetComboBox_TextUpdate);
            // 
            // m_btnAddPreset
            // 
            this.m_btnAddPreset.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.m_btnAddPreset.Enabled = false;
            this.m_btnAddPreset.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_btnAddPreset.Name = "m_btnAddPreset";
            this.m_btnAddPreset.Size = new System.Drawing.Size(33, 22);
            this.m_btnAddPreset.Text = "Add";
            this.m_btnAddPreset.Click += new System.EventHandler(this.m_btnAddPreset_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // m_iirDesignSplit2
            // 
            this.m_iirDesignSplit2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_iirDesignSplit2.Location = new System.Drawing.Point(0, 25);
            this.m_iirDesignSplit2.Name = "m_iirDesignSplit2";
            this.m_iirDesignSplit2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // m_iirDesignSplit2.Panel1
            // 
            this.m_iirDesignSplit2.Panel1.Controls.Add(this.splitContainer1);
            // 
            // m_iirDesignSplit2.Panel2
            // 
            this.m_iirDesignSplit2.Panel2.Controls.Add(this.PEQCtl);
            this.m_iirDesignSplit2.Size = new System.Drawing.Size(1316, 516);
            this.m_iirDesignSplit2.SplitterDistance = 260;
            this.m_iirDesignSplit2.TabIndex = 4;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.AutoScroll = true;
            this.splitContainer1.Panel1.Controls.Add(this.btnShowAll);
            this.splitContainer1.Panel1.Controls.Add(this.AutoYAxisScaling);
            this.splitContainer1.Panel1.Controls.Add(this.m_graphCtl);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.grpBoxIIRCoeffs);
            this.splitContainer1.Panel2Collapsed = true;
            this.splitContainer1.Size = new System.Drawing.Size(1316, 260);
            this.splitContainer1.SplitterDistance = 938;
            this.splitContainer1.TabIndex = 2;
            // 
            // btnShowAll
            // 
            this.btnShowAll.Appearance = System.Windows.Forms.Appearance.Button;
            this.btnShowAll.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnShowAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnShowAll.Location = new System.Drawing.Point(484, 1);
            this.btnShowAll.Name = "btnShowAll";
            this.btnShowAll.Size = new System.Drawing.Size(65, 23);
            this.btnShowAll.TabIndex = 5;
            this.btnShowAll.Text = "ShowAll";
            this.btnShowAll.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnShowAll.UseVisualStyleBackColor = false;
            this.btnShowAll.Click += new System.EventHandler(this.btnShowAll_Click);
            // 
            // AutoYAxisScaling
            // 
            this.AutoYAxisScaling.AutoSize = true;
            this.AutoYAxisScaling.Location = new System.Drawing.Point(371, 3);
            this.AutoYAxisScaling.Name = "AutoYAxisScaling";
            this.AutoYAxisScaling.Size = new System.Drawing.Size(112, 17);
            this.AutoYAxisScaling.TabIndex = 3;
            this.AutoYAxisScaling.Text = "AutoY-AxisScaling";
            this.AutoYAxisScaling.UseVisualStyleBackColor = true;
            this.AutoYAxisScaling.Visible = false;
            // 
            // m_graphCtl
            // 
            this.m_graphCtl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_graphCtl.GraphBackColor = System.Drawing.Color.White;
            this.m_graphCtl.GraphicParamButtonVisibillity = false;
            this.m_graphCtl.GridView = true;
            this.m_graphCtl.Location = new System.Drawing.Point(0, 0);
            this.m_graphCtl.LogView = true;
            this.m_graphCtl.LogViewButtonVisibility = true;
            this.m_graphCtl.Margin = new System.Windows.Forms.Padding(4);
            this.m_graphCtl.Name = "m_graphCtl";
            this.m_graphCtl.NoOfXTicks = 10;
            this.m_graphCtl.NoOfYTicks = 11;
            this.m_graphCtl.SetYRange = false;
            this.m_graphCtl.SetYTickPrecision = 1;
            this.m_graphCtl.ShowAxisLables = true;
            this.m_graphCtl.ShowLegends = true;
            this.m_graphCtl.ShowPlotPoints = false;
            this.m_graphCtl.Size = new System.Drawing.Size(1316, 260);
            this.m_graphCtl.TabIndex = 1;
            this.m_graphCtl.XAxisLable = "Hz";
            this.m_graphCtl.XMarginSize = 40;
            this.m_graphCtl.XMax = 10000D;
            this.m_graphCtl.XMin = 20D;
            this.m_graphCtl.YAxisLable = "dB";
            this.m_graphCtl.YMarginSize = 20;
            this.m_graphCtl.YMax = 12D;
            this.m_graphCtl.YMin = -21D;
            // 
            // grpBoxIIRCoeffs
            // 
            this.grpBoxIIRCoeffs.Controls.Add(this.panel1);
            this.grpBoxIIRCoeffs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpBoxIIRCoeffs.Location = new System.Drawing.Point(0, 0);
            this.grpBoxIIRCoeffs.Name = "groupBox3";
            this.grpBoxIIRCoeffs.Size = new System.Drawing.Size(96, 100);
            this.grpBoxIIRCoeffs.TabIndex = 0;
            this.grpBoxIIRCoeffs.TabStop = false;
            this.grpBoxIIRCoeffs.Text = "IIR Coefficients";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.m_lstIIRCoeff);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 16);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(90, 81);
            this.panel1.TabIndex = 0;
            // 
            // m_lstIIRCoeff
            // 
            this.m_lstIIRCoeff.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5,
            this.columnHeader6});
            this.m_lstIIRCoeff.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lstIIRCoeff.GridLines = true;
            this.m_lstIIRCoeff.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.m_lstIIRCoeff.Location = new System.Drawing.Point(0, 0);
            this.m_lstIIRCoeff.MultiSelect = false;
            this.m_lstIIRCoeff.Name = "m_lstIIRCoeff";
            this.m_lstIIRCoeff.Size = new System.Drawing.Size(90, 81);
            this.m_lstIIRCoeff.TabIndex = 0;
            this.m_lstIIRCoeff.UseCompatibleStateImageBehavior = false;
            this.m_lstIIRCoeff.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "";
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "b0";
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "b1";
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "b2";
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "a1";
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "a2";
            // 
            // buttonsPanel
            // 
            this.buttonsPanel.Controls.Add(this.buttonReset);
            this.buttonsPanel.Controls.Add(this.buttonApply);
            this.buttonsPanel.Controls.Add(this.buttonCancel);
            this.buttonsPanel.Controls.Add(this.buttonOK);
            this.buttonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonsPanel.Location = new System.Drawing.Point(0, 212);
            this.buttonsPanel.Name = "buttonsPanel";
            this.buttonsPanel.Size = new System.Drawing.Size(1316, 40);
            this.buttonsPanel.TabIndex = 3;
            // 
            // buttonReset
            // 
            this.buttonReset.Enabled = false;
            this.buttonReset.Location = new System.Drawing.Point(690, 5);
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.Size = new System.Drawing.Size(75, 23);
            this.buttonReset.TabIndex = 3;
            this.buttonReset.Text = "Reset";
            this.buttonReset.UseVisualStyleBackColor = true;
            this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
            // 
            // buttonApply
            // 
            this.buttonApply.Location = new System.Drawing.Point(532, 5);
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Size = new System.Drawing.Size(75, 23);
            this.buttonApply.TabIndex = 1;
            this.buttonApply.Text = "Apply";
            this.buttonApply.UseVisualStyleBackColor = true;
            this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(611, 5);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(455, 5);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = "Ok";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // PEQCtl
            // 
            this.PEQCtl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PEQCtl.Location = new System.Drawing.Point(0, 0);
            this.PEQCtl.Margin = new System.Windows.Forms.Padding(2);
            this.PEQCtl.Name = "PEQCtl";
            this.PEQCtl.Size = new System.Drawing.Size(1316, 252);
            this.PEQCtl.TabIndex = 2;
            // 
            // checkBoxByPass
            // 
            this.checkBoxByPass.AutoSize = true;
            this.checkBoxByPass.Location = new System.Drawing.Point(882, 4);
            this.checkBoxByPass.Name = "checkBoxByPass";
            this.checkBoxByPass.Size = new System.Drawing.Size(107, 17);
            this.checkBoxByPass.TabIndex = 5;
            this.checkBoxByPass.Text = "ByPass Equalizer";
            this.checkBoxByPass.UseVisualStyleBackColor = true;
            this.checkBoxByPass.Visible = false;
            this.checkBoxByPass.Click += new System.EventHandler(this.checkboxBypass_Click);
            // 
            // lblCoreType
            // 
            this.lblCoreType.AutoSize = true;
            this.lblCoreType.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.lblCoreType.Location = new System.Drawing.Point(630, 6);
            this.lblCoreType.Name = "lblCoreType";
            this.lblCoreType.Size = new System.Drawing.Size(63, 15);
            this.lblCoreType.TabIndex = 6;
            this.lblCoreType.Text = "Core Type:";
            this.lblCoreType.Visible = false;
            // 
            // cmbBoxCoreType
            // 
            this.cmbBoxCoreType.FormattingEnabled = true;
            this.cmbBoxCoreType.Location = new System.Drawing.Point(695, 3);
            this.cmbBoxCoreType.Name = "cmbBoxCoreType";
            this.cmbBoxCoreType.Size = new System.Drawing.Size(148, 21);
            this.cmbBoxCoreType.TabIndex = 7;
            this.cmbBoxCoreType.Visible = false;
            this.cmbBoxCoreType.SelectedIndexChanged += new System.EventHandler(this.cmbCoreType_SelectionIndexChanged);
            // 
            // EQSpecView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1316, 541);
            this.Controls.Add(this.cmbBoxCoreType);
            this.Controls.Add(this.lblCoreType);
            this.Controls.Add(this.checkBoxByPass);
            this.Controls.Add(this.m_iirDesignSplit2);
            this.Controls.Add(this.m_designToolStrip);
            this.Controls.Add(this.buttonsPanel);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "EQSpecView";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EQSpecView_FormClosing);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.EQSpecView_HelpRequested);
            this.m_designToolStrip.ResumeLayout(false);
            this.m_designToolStrip.PerformLayout();
            this.m_iirDesignSplit2.Panel1.ResumeLayout(false);
            this.m_iirDesignSplit2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_iirDesignSplit2)).EndInit();
            this.m_iirDesignSplit2.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.grpBoxIIRCoeffs.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.buttonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
