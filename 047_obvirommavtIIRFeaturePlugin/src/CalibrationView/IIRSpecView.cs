/*
 * Hosts an IIR filter designer that edits calibration data held as XML and reports changes as
 * binary payloads. UpdatePayloadToView merges payload bytes with their XML definitions into one
 * DATA_VIEW node. UpdateUIValuesFromXmlInstance then reads the enable flag, stage count,
 * fixed-point coefficients and shift factors into fields that every other method shares. The user
 * reshapes the filter through equalizer points (a Yule Walker design in IIRFilterClass.DesignIIR)
 * or parametric bands (calccoefsPEQ), optionally against a loaded measured response and a limit
 * mask. UpdateIIRDesigner turns each result into coefficients, redraws the graphs, writes the XML
 * and raises OnCalibrationDataModified with the bytes from GetPayloadFromView.
 * InitializeIIRDesignView runs once, on the first payload, and creates the graphs and lists the
 * handlers rely on.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using obviro.mm.avt.FeaturePlugin;
using System.Xml;
using IIRInterOp;
using System.Globalization;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using System.Text.RegularExpressions;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.IO;
using System.Text;
using obviro.mm.avt.IIRCustomControls.ParametricEQ;
using obviro.mm.avt.IIRFeaturePlugin.Model;
using obviro.mm.avt.IIRCustomControls.MaskControls;
using GraphControl;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.HelpWindowUtilsNS;
using Utils = obviro.mm.avt.GenericControls.Utility.XmlParser.Utils;
using IIRViewMode = ResourcesLibrary.Utils.IIRViewMode;

namespace obviro.mm.avt.IIRFeaturePlugin.CalibrationView
{
/// <summary>
/// The control keeps one working copy of the filter, made of m_iirStage, m_intDesignIIRCoeff and
/// m_shiftFactor. The equalizer view, the parametric view, the coefficient list, the CSV import and
/// the XML all read or overwrite that same copy. Most handlers change it first and then redraw from
/// it, so any step that replaces it must leave five coefficients and one shift factor per stage.
/// </summary>
internal class IIRSpecView : System.Windows.Forms.UserControl
{
    const string LOG_TAG = "IIR Spec View";
    /// <summary>
    /// Sets the highest sampling rate the combo may offer. When a single listed rate is zero or
    /// above it, the constructor replaces that rate with this value instead of rejecting it. When
    /// several rates are listed, out-of-range ones are simply left out of the combo.
    /// </summary>
    private const int MAXSAMPLERATESUPPORTED = 192000;
    protected ILogger _logger;
    private Utils _utilsInstance;
    private IWinformSpecViewHolder _specViewHolder;
    /// <summary>
    /// Holds the XML definition for each interface id. UpdatePayloadToView merges it with the
    /// incoming payload bytes, so its keys decide which interface ids appear in the view and,
    /// later, in the payload built from it.
    /// </summary>
    private Dictionary<uint, XmlNode> _interfaceIdToDefMap;
    /// <summary>
    /// _moduleName becomes the name attribute of the DATA_VIEW node. m_modName holds the same
    /// string; GetHelpKeyword matches it against known module names and SetChildrenToolTip uses it
    /// as the prefix of the help key.
    /// </summary>
    private string _moduleName;
    private string m_modName;
    protected ToolTip m_toolTipProvider;
    /// <summary>
    /// Cleared when DesignIIR reports error code -80 and set again by the next accepted design.
    /// GetCalibrationViewStatus reports it as an error, taking precedence over unsaved changes.
    /// </summary>
    private bool m_allDataValid = true;
    /// <summary>
    /// Set by every user edit that raises the data-changed event and cleared only by
    /// SetDataComplete. GetCalibrationViewStatus reads it to report unsaved data.
    /// </summary>
    private bool _dataIsModified;
    protected int m_SamplingRate = 48000;
    /// <summary>
    /// highbandVoc and lowbandVoc bound the frequency window, in Hz, in which a loaded response is
    /// compared with the mask limits. Both loaders compare a point only when its frequency lies
    /// strictly between them.
    /// </summary>
    private int highbandVoc = 24000;
    /// <summary>
    /// Holds the DATA_VIEW node built by UpdatePayloadToView. GetPayloadFromView turns each of its
    /// children back into one payload entry, so it must be set before any event that raises the
    /// data-changed event.
    /// </summary>
    protected XmlNode curInstance;
    /// <summary>
    /// Holds the number of biquad stages. m_intDesignIIRCoeff holds five integers per stage and
    /// m_shiftFactor holds one value per stage, so every list rebuild is sized from this field.
    /// </summary>
    protected short m_iirStage;
    /// <summary>
    /// The nonzero values are the fractional-octave orders passed to GetNthOctaveResp. LINEAR (0)
    /// means the response is plotted point by point without smoothing.
    /// </summary>
    public enum NTHORDER { LINEAR = 0, THIRD = 3, SIXTH = 6, TWELVETH = 12, TWENTYFOURTH = 24 };
    /// <summary>
    /// Lists the preset choices placed in m_preMaskComboBox. Send and Receive entries only differ
    /// in the m_blnDesignTxPath they set, and the three Custom entries load a mask from a file
    /// instead of a resource.
    /// </summary>
    private enum PreMaskType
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
        Receive_Custom
    }
    /// <summary>
    /// Only IIR8660 and IIR8960 have branches in this class. The constructor sets IIR8660.
    /// </summary>
    protected enum Version
    {
        IIR7x30,
        IIR8650,
        IIR8660,
        IIR8960,
    };
    /// <summary>
    /// m_isParametric selects the parametric band editor over the equalizer graph. m_PEQdata
    /// carries the band count and rate to PEQCtl. m_PEdata holds per-band settings plus the integer
    /// coefficients computed for each band.
    /// </summary>
    protected bool m_isParametric = false;
    protected PEQStruct m_PEQdata;
    protected PEData m_PEdata;
    /// <summary>
    /// The setter keeps m_cmbNthOctave in step with the order chosen in code. Order maps to combo
    /// index as LINEAR 0, THIRD 1, SIXTH 2, TWELVETH 3 and TWENTYFOURTH 4, matching the designer
    /// items "Linear", "3", "6", "12" and "24".
    /// </summary>
    private NTHORDER OCTAVEORDER
    {
        get
        {
            return this.m_intNthOctaveOrder;
        }
        set
        {
            this.m_intNthOctaveOrder = value;
            switch (this.m_intNthOctaveOrder)
            {
                case NTHORDER.LINEAR: this.m_cmbNthOctave.SelectedIndex = 0; break;
                case NTHORDER.THIRD: this.m_cmbNthOctave.SelectedIndex = 1; break;
                case NTHORDER.SIXTH: this.m_cmbNthOctave.SelectedIndex = 2; break;
                case NTHORDER.TWELVETH: this.m_cmbNthOctave.SelectedIndex = 3; break;
                case NTHORDER.TWENTYFOURTH: this.m_cmbNthOctave.SelectedIndex = 4; break;
            }
        }
    }
    public int NoofChannels
    {
        get
        {
            return numberofChannels;
        }
        set
        {
            numberofChannels = value;
        }
    }
    private NTHORDER m_intNthOctaveOrder;
    private int lowbandVoc;
    private bool m_isVoiceIIR = false;
    private bool m_isNarrowBand = false;
    /// <summary>
    /// TX offers only send presets and forces the send path in LoadMask. RX offers only receive
    /// presets and forces the receive path. Any other type offers both and keeps whichever path the
    /// last selection set.
    /// </summary>
    private MODULE_TYPE m_devType;
    /// <summary>
    /// Interop wrapper that performs the numeric work: the filter design, frequency responses,
    /// octave smoothing, EQ point extraction, shift factors and parametric coefficients.
    /// </summary>
    private IIRFilterClass m_iirFilter = null;
    /// <summary>
    /// Chooses whether the send-path or receive-path limits of m_iirMask are drawn and used to
    /// offset a loaded response. The constructor, the preset handler, LoadMask and the mask-editor
    /// handlers all write it.
    /// </summary>
    private bool m_blnDesignTxPath = false;

    /// <summary>
    /// Set once a measured response is loaded. While it is set, mask changes re-run
    /// ReloadInitialResp and UpdateIIRDesigner may auto-scale the Y axis; it also enables the
    /// unload menu item.
    /// </summary>
    private bool m_blnIsInitialRespLoaded = false;
    /// <summary>
    /// Controls whether the mask curves are redrawn inside the response loaders. It also decides
    /// whether choosing Send_Custom or Receive_Custom opens a file dialog or reuses the mask
    /// already held.
    /// </summary>
    private bool m_blnIsMaskLoadedFromEditor = false;
    protected Mask m_iirMask = null;

    /// <summary>
    /// The five curves share m_graphCtl: the filter response, the upper and lower mask limits, the
    /// measured (initial) response and the simulated result. The simulated result is the measured
    /// response plus the filter response.
    /// </summary>
    protected Graph m_IIRGraph = null;
    protected Graph m_IIRUpperMask = null;
    protected Graph m_IIRLowerMask = null;
    protected Graph m_IIRSimRespGraph = null;
    protected Graph m_IIRInitialRespGraph = null;
    /// <summary>
    /// Stores the coefficients flat, five per stage in the order b0, b1, b2, a1, a2, as fixed-point
    /// integers. Stage s therefore occupies indices 5s to 5s+4.
    /// </summary>
    protected List<int> m_intDesignIIRCoeff = null;
    /// <summary>
    /// The Org lists keep the response exactly as parsed from the .exp file. The other two keep it
    /// after interpolation and mask offset, which is the form used to build the simulated curve.
    /// </summary>
    protected List<double> m_lstInitialRespFreqArr = null;
    protected List<double> m_lstInitialRespGainArr = null;
    protected List<double> m_lstOrgInitialRespFreqArr = null;
    protected List<double> m_lstOrgInitialRespGainArr = null;
    /// <summary>
    /// Holds the current filter response, in Hz and dB. It feeds EQ point extraction and the
    /// simulated curve, and it is replaced with its octave-smoothed form when a measured response
    /// is loaded.
    /// </summary>
    protected List<double> m_lstFreqOfFilterResp = null;
    protected List<double> m_lstGainOfFilterResp = null;
    /// <summary>
    /// Hold the measured response after it has been shifted relative to the mask. The simulated
    /// curve is built from these by adding the filter gain at matching frequencies.
    /// </summary>
    protected List<double> m_lstRelFreqArr = null;
    protected List<double> m_lstRelGainArr = null;
    /// <summary>
    /// The equalizer points last applied or derived. Export writes them out and the Y-axis range
    /// calculation includes their gains.
    /// </summary>
    protected List<uint> m_lstEQFreqArr = null;
    protected List<float> m_lstEQGrainArr = null;
    /// <summary>
    /// Holds one shift factor per stage. UpdateRespGraphicForCoeffs divides each stage's numerator
    /// by 2^(32 - shift).
    /// </summary>
    protected List<ushort> m_shiftFactor = null;
    protected XmlNode m_iirParamNode = null;
    protected XmlNode m_iirEnableNode = null;
    /// <summary>
    /// While true, edits made while loading from XML do not mark the data modified or raise the
    /// change event.
    /// </summary>
    private bool initializing = true;
    /// <summary>
    /// Lets the first view selection proceed without the confirmation prompt. EQPointsInit clears
    /// it on that first call.
    /// </summary>
    protected bool initializingEQ = true;
    /// <summary>
    /// When set, the next stage-combo change is ignored once and the flag is cleared.
    /// </summary>
    private bool byPassStageChange;
    protected bool m_iirEnabled = false;
    /// <summary>
    /// Selects the per-channel STRUCT, by its index attribute, inside the array and sequence nodes
    /// that hold enable and parameter data.
    /// </summary>
    protected int m_curChannel = 0;
    protected int numberofChannels = 0;
    /// <summary>
    /// Remembers the last applied view name so that re-selecting the same item does nothing.
    /// </summary>
    private string CurrentView = "";
    protected IIRSpecView.Version m_vers = Version.IIR8660;
    /// <summary>
    /// Sets the lowest frequency kept when deriving EQ points and the lower bound of the PEQ band
    /// range. It is 100 Hz for voice modules and 20 Hz otherwise.
    /// </summary>
    protected double m_minX = 20;
    private bool m_isRTView;
    /// <summary>
    /// Set by SetDataComplete after the host stores the data. While set,
    /// UpdateUIValuesFromXmlInstance keeps the current EQ points instead of re-deriving them. Any
    /// edit, or a differing coefficient read from XML, clears it.
    /// </summary>
    protected bool m_dataHasBeenSet;
    /// <summary>
    /// Set when a response file is loaded. The next Y-range change of the main graph is then copied
    /// once to the equalizer graph.
    /// </summary>
    public bool FlagLoad;
    /// <summary>
    /// Makes the first parameter node found build the design view instead of reading coefficients.
    /// </summary>
    private bool isFirstTime = true;
    /// <summary>
    /// Records whether the last auto-scaling pass applied the range to the main graph, which lets a
    /// second call in UpdateIIRDesigner re-apply it.
    /// </summary>
    public bool flag = true;

    private System.ComponentModel.IContainer components = null;
    protected System.Windows.Forms.Panel enablePanel;
    protected System.Windows.Forms.ToolStrip m_designToolStrip;
    protected System.Windows.Forms.ToolStripComboBox m_ViewSelection;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.ToolStripLabel toolStripLabel1;
    protected System.Windows.Forms.ToolStripComboBox m_stageComboBox;
    private System.Windows.Forms.ToolStripButton m_toolStripMaskEditor;
    private System.Windows.Forms.ToolStripLabel toolStripLabel2;
    private System.Windows.Forms.ToolStripComboBox m_sampleRateComboBox;
    private System.Windows.Forms.SplitContainer m_iirDesignSplit2;
    private System.Windows.Forms.SplitContainer splitContainer1;
    protected GraphControl.GraphControl m_graphCtl;
    private System.Windows.Forms.GroupBox groupBox3;
    private System.Windows.Forms.Panel panel1;
    protected System.Windows.Forms.ListView m_lstIIRCoeff;
    private System.Windows.Forms.ColumnHeader columnHeader1;
    private System.Windows.Forms.ColumnHeader columnHeader2;
    private System.Windows.Forms.ColumnHeader columnHeader3;
    private System.Windows.Forms.ColumnHeader columnHeader4;
    private System.Windows.Forms.ColumnHeader columnHeader5;
    private System.Windows.Forms.ColumnHeader columnHeader6;
    protected EQGraphControl m_equalizerCtl;
    private System.Windows.Forms.ToolStripLabel toolStripLabel3;
    protected System.Windows.Forms.ToolStripComboBox m_preMaskComboBox;
    private System.Windows.Forms.ToolStripLabel toolStripLabel4;
    protected System.Windows.Forms.ToolStripComboBox m_cmbNthOctave;
    protected ParametricEQCtl PEQCtl;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem9;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem10;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem11;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem14;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem15;
    private System.Windows.Forms.ToolStripMenuItem importToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem exportCoefficientsToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem exportSimulatedResponseToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem loadInitialResponseToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem loadMaskToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem exportEQPointsToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem importEQPointsToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem4;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem5;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem6;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem7;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem8;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem16;
    private System.Windows.Forms.ToolStripButton toolStripButton1;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem12;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem13;
    private System.Windows.Forms.ToolStripMenuItem unloadInitialResponseToolStripMenuItem;
    protected System.Windows.Forms.CheckBox enableCheckBox;
    private System.Windows.Forms.CheckBox AutoYAxisScaling;
    protected System.Windows.Forms.Button ChangeChannel_Information;

    /// <summary>
    /// Picks the offered sampling rates, the comparison band and the frequency axis floor from the
    /// module name and the rate list. It then wires the PEQ event and hides the view selector for
    /// the default mode. Graphs, lists and stage data are created later by InitializeIIRDesignView.
    /// </summary>
    public IIRSpecView(Utils utilsInstance, Dictionary<uint, XmlNode> interfaceIdToDefMap, IWinformSpecViewHolder specViewHolder, List<uint> samplingRatesList,
        string moduleName, MODULE_TYPE moduleType, IIRViewMode modetype, bool isRTC)
    {
        _logger = Logger.Instance;
        m_vers = Version.IIR8660;
        _utilsInstance = utilsInstance;
        _specViewHolder = specViewHolder;
        _interfaceIdToDefMap = interfaceIdToDefMap;
        _moduleName = moduleName;
        m_modName = moduleName;
        m_toolTipProvider = new ToolTip();
        m_isRTView = isRTC;
        initializing = true;
        initializingEQ = true;
        InitializeComponent();

        m_PEQdata = new PEQStruct();
        // With a null list, the combo keeps its designer state and m_SamplingRate stays at its
        // default of 48000.
        if (samplingRatesList != null)
        {
            this.m_sampleRateComboBox.Items.Clear();
            // Any module name containing VOICE turns on voice mode. That means a 100 Hz axis
            // floor, the mask editor, preset masks, and a comparison band of either 300–3400 Hz
            // (narrowband) or 100–7000 Hz (wideband).
            if (moduleName.Contains("VOICE"))
            {
                m_isVoiceIIR = true;
                // The real-time view ignores the list contents and offers fixed rates, starting at
                // 8000 and narrowband. The rate handler is attached only after Text is set, so
                // setting the initial rate does not run it during construction.
                if (isRTC)
                {
                    m_isNarrowBand = true;
                    lowbandVoc = 300;
                    highbandVoc = 3400;
                    this.m_SamplingRate = 8000;
                    m_sampleRateComboBox.Items.Add("8000");
                    m_sampleRateComboBox.Items.Add("16000");
                    m_sampleRateComboBox.Items.Add("32000");
                    m_sampleRateComboBox.Items.Add("48000");
                    m_sampleRateComboBox.Text = m_SamplingRate.ToString();
                    m_sampleRateComboBox.SelectedIndexChanged += new EventHandler(m_sampleRateComboBox_SelectedIndexChanged);
                }
                else if (samplingRatesList.Count > 1)
                {
                    m_isNarrowBand = true;
                    lowbandVoc = 300;
                    highbandVoc = 3400;
                    this.m_SamplingRate = 8000;
                    m_sampleRateComboBox.Items.Add("8000");
                    m_sampleRateComboBox.Items.Add("16000");
                    m_sampleRateComboBox.Items.Add("48000");
                    m_sampleRateComboBox.Text = m_SamplingRate.ToString();
                    m_sampleRateComboBox.SelectedIndexChanged += new EventHandler(m_sampleRateComboBox_SelectedIndexChanged);
                }
                else
                {
                    // With one rate, 8000 selects the narrowband window and any other value
                    // selects wideband. The rate is then clamped, for example 0 or 384000 becomes
                    // 192000.
                    if (samplingRatesList.First() == 8000)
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

                    if (samplingRatesList.First() > 0 && samplingRatesList.First() <= MAXSAMPLERATESUPPORTED)
                    {
                        this.m_SamplingRate = (int)samplingRatesList.First();
                    }
                    else
                    {
                        this.m_SamplingRate = MAXSAMPLERATESUPPORTED;
                    }
                    m_sampleRateComboBox.Items.Add(m_SamplingRate.ToString());
                    m_sampleRateComboBox.Text = m_SamplingRate.ToString();
                }
                this.toolStripLabel4.Visible = true;
                this.m_cmbNthOctave.Visible = true;
                this.m_toolStripMaskEditor.Visible = true;
                // For voice modules, the graph, the equalizer and the EQ-point extraction all
                // start at 100 Hz.
                m_graphCtl.XMin = 100;
                m_equalizerCtl.XMin = 100;
                m_minX = 100;
            }
            else
            {
                m_isVoiceIIR = false;
                lowbandVoc = 100;
                // For non-voice modules, the upper comparison bound is 95% of the Nyquist
                // frequency of the first listed rate. For example, 48000 gives (int)(24000 × 0.95)
                // = 22800.
                highbandVoc = (int)((samplingRatesList.First() / 2d) * 0.95);
                this.toolStripLabel4.Visible = false;
                this.m_cmbNthOctave.Visible = false;
                this.m_toolStripMaskEditor.Visible = false;
                m_graphCtl.XMin = 20;
                m_equalizerCtl.XMin = 20;
                m_minX = 20;

                if (samplingRatesList.Count == 1)
                {
                    if (samplingRatesList.First() > 0 && samplingRatesList.First() <= MAXSAMPLERATESUPPORTED)
                    {
                        this.m_SamplingRate = (int)samplingRatesList.First();
                    }
                    else
                    {
                        this.m_SamplingRate = MAXSAMPLERATESUPPORTED;
                    }
                    m_sampleRateComboBox.Items.Add(m_SamplingRate.ToString());
                    m_sampleRateComboBox.Text = m_SamplingRate.ToString();
                }
                else
                {
                    // Keeps only in-range rates, then prefers 48000, 16000, 8000, then 96000, and
                    // otherwise takes the last item. FindString matches by prefix, so "8000" does
                    // not match "48000".
                    string strSampleRate;
                    foreach (uint sampleRate in samplingRatesList)
                    {
                        if (sampleRate > 0 && sampleRate <= MAXSAMPLERATESUPPORTED)
                        {
                            strSampleRate = ((int)sampleRate).ToString();
                            m_sampleRateComboBox.Items.Add(strSampleRate);
                        }
                    }
                    if (m_sampleRateComboBox.FindString("48000") >= 0)
                    {
                        m_sampleRateComboBox.SelectedIndex = m_sampleRateComboBox.FindString("48000");
                    }
                    else if (m_sampleRateComboBox.FindString("16000") >= 0)
                    {
                        m_sampleRateComboBox.SelectedIndex = m_sampleRateComboBox.FindString("16000");
                    }
                    else if (m_sampleRateComboBox.FindString("8000") >= 0)
                    {
                        m_sampleRateComboBox.SelectedIndex = m_sampleRateComboBox.FindString("8000");
                    }
                    else if (m_sampleRateComboBox.FindString("96000") >= 0)
                    {
                        m_sampleRateComboBox.SelectedIndex = m_sampleRateComboBox.FindString("96000");
                    }
                    else
                    {
                        //Take Max
                        m_sampleRateComboBox.SelectedIndex = m_sampleRateComboBox.Items.Count - 1;
                    }
                    // The selected combo text becomes the working rate before the change handler
                    // is attached, so this initial selection does not trigger a response
                    // recomputation.
                    m_SamplingRate = Int32.Parse(m_sampleRateComboBox.SelectedItem.ToString());
                    m_sampleRateComboBox.SelectedIndexChanged += new EventHandler(m_sampleRateComboBox_SelectedIndexChanged);
                }
            }
            // The graph's frequency axis ends at the Nyquist frequency, for example 24000 Hz at
            // 48000.
            m_graphCtl.XMax = m_SamplingRate / 2d;
        }
        m_iirFilter = new IIRFilterClass();
        m_devType = moduleType;
        // TX starts on the send path. All other types start on the receive path until a preset or
        // a mask load changes it.
        if (m_devType == MODULE_TYPE.TX)
        {
            m_blnDesignTxPath = true;
        }
        else
        {
            m_blnDesignTxPath = false;
        }
        // PEQCtl reports band edits through this handler. A band index of -1 means all bands need
        // recomputation.
        PEQCtl.PEQDatachanged += new PEQDataChangedEvent(PEQCtl_PEQDatachanged);
        // Only a non-default view mode shows the Yule Walker / Parametric selector.
        if (modetype == default(IIRViewMode))
        {
            this.m_ViewSelection.Visible = false;
        }
        else
        {
            this.m_ViewSelection.Visible = true;
        }
        // Index 0 is "Linear". The two lines after it run after the voice branch above, so the
        // octave label and combo end up hidden for every module.
        m_cmbNthOctave.SelectedIndex = 0;
        this.toolStripLabel4.Visible = false;
        this.m_cmbNthOctave.Visible = false;
    }

    /// <summary>
    /// Builds the design state from m_iirParamNode. It creates the five curves and all working
    /// lists, fills the stage combo from the NumBiquadStages range, seeds m_shiftFactor, fills the
    /// voice preset combo and links the graph settings to the equalizer. It runs once, from the
    /// first UpdateUIValuesFromXmlInstance, and m_iirParamNode must already be set.
    /// </summary>
    private void InitializeIIRDesignView()
    {
        toolStripMenuItem13.Enabled = false;
        unloadInitialResponseToolStripMenuItem.Enabled = m_blnIsInitialRespLoaded;

        m_IIRGraph = new Graph("Filter Response");
        m_IIRGraph.GraphColor = Color.LightSteelBlue;
        m_IIRUpperMask = new Graph("Upper Limit");
        m_IIRUpperMask.GraphColor = Color.Red;
        m_IIRLowerMask = new Graph("Lower Limit");
        m_IIRLowerMask.GraphColor = Color.Red;
        m_IIRSimRespGraph = new Graph("Simulated Response");
        m_IIRSimRespGraph.GraphColor = Color.Green;
        m_IIRInitialRespGraph = new Graph("Initial Response");
        m_IIRInitialRespGraph.GraphColor = Color.Gray;

        // The working lists are created here, so every handler that uses them depends on this
        // method having run first.
        m_intDesignIIRCoeff = new List<int>();
        m_lstRelFreqArr = new List<double>();
        m_lstRelGainArr = new List<double>();
        m_lstEQFreqArr = new List<uint>();
        m_lstEQGrainArr = new List<float>();
        m_shiftFactor = new List<ushort>();
        m_lstInitialRespFreqArr = new List<double>();
        m_lstInitialRespGainArr = new List<double>();
        m_lstOrgInitialRespFreqArr = new List<double>();
        m_lstOrgInitialRespGainArr = new List<double>();
        m_lstFreqOfFilterResp = new List<double>();
        m_lstGainOfFilterResp = new List<double>();
        // The equalizer is reset to the current rate and Nyquist range before its change event is
        // wired. Any later point edit then runs a Yule Walker design through UpdateIIRDesigner.
        m_equalizerCtl.XMax = m_SamplingRate / 2d;
        this.m_equalizerCtl.Reset();
        this.m_equalizerCtl.SamplingRate = this.m_SamplingRate;
        m_equalizerCtl.FreqGainValuesChanged +=
            new FreqGainValuesChangedEvent(m_equalizerCtl_FreqAmplitudeValuesChanged);
        XmlNode nodeNumBiQuadStg = null;
        // On 8660 the stage count is a direct CONFIG_ELEMENT. On 8960 it sits inside a sequence
        // STRUCT, with a direct STRUCT_ELEMENT as fallback.
        if (m_vers == Version.IIR8660)
        {
            nodeNumBiQuadStg = m_iirParamNode.SelectSingleNode("CONFIG_ELEMENT[@name='NumBiquadStages']");
        }
        else if (m_vers == Version.IIR8960)
        {
            nodeNumBiQuadStg = m_iirParamNode.SelectSingleNode("CONFIG_ELEMENT_SEQUENCE/" +
                "STRUCT/STRUCT_ELEMENT[@name='NumBiquadStages']");
            if (nodeNumBiQuadStg == null)
            {
                nodeNumBiQuadStg = m_iirParamNode.SelectSingleNode("STRUCT_ELEMENT[@name='NumBiquadStages']");
            }
        }
        // Attribute values may be hex with a "0x" prefix or decimal, and both are parsed as short.
        // For example "0x5" gives 5 and "10" gives 10.
        string minValue = nodeNumBiQuadStg.Attributes["min"].Value;
        string maxValue = nodeNumBiQuadStg.Attributes["max"].Value;
        int iMin=0;
        int iMax=0;
        if (minValue.StartsWith("0x"))
        {
            iMin=short.Parse(minValue.Substring(2), NumberStyles.HexNumber);
        }
        else
        {
            iMin=short.Parse(minValue);
        }
        if (maxValue.StartsWith("0x"))
        {
            iMax= short.Parse(maxValue.Substring(2), NumberStyles.HexNumber);
        }
        else
        {
            iMax=short.Parse(maxValue);
        }
        // The range is inclusive. For example, min 1 and max 5 gives the items 1 to 5.
        for (int i = iMin; i < iMax + 1; i++)
        {
            m_stageComboBox.Items.Add(i.ToString());
        }
        string value = nodeNumBiQuadStg.Attributes["value"].Value;
        if (value.StartsWith("0x"))
        {
            m_iirStage = short.Parse(value.Substring(2), NumberStyles.HexNumber);
        }
        else
        {
            m_iirStage = short.Parse(value);
        }
        // Each stage gets a shift factor of 2 until real values are read from the calibration
        // data. With 2, a numerator divides by 2^30.
        for (int i = 0; i < m_iirStage; i++)
        {
            m_shiftFactor.Add(2);
        }
        m_stageComboBox.Text = m_iirStage.ToString();

        // The band data is sized to the stage count so that parametric bands and stages correspond
        // one to one.
        m_PEdata = new PEData(m_iirStage);

        m_graphCtl.AddGraph(m_IIRUpperMask);
        m_graphCtl.AddGraph(m_IIRLowerMask);
        m_graphCtl.AddGraph(m_IIRInitialRespGraph);
        m_graphCtl.AddGraph(m_IIRGraph);
        m_graphCtl.AddGraph(m_IIRSimRespGraph);
        this.m_graphCtl.Refresh();
        // Preset masks exist only for voice modules. For others the Load Mask item and the preset
        // combo stay disabled or hidden.
        if (m_isVoiceIIR)
        {
            toolStripMenuItem13.Enabled = true;
            toolStripLabel3.Visible = true;
            m_preMaskComboBox.Visible = true;
            m_preMaskComboBox.Items.Clear();
            // Narrowband and wideband modules get different preset sets. TX and RX see only their
            // own direction plus the generic Custom entry. Other types see both directions and the
            // direction-specific Custom entries.
            if (m_isNarrowBand)
            {
                m_preMaskComboBox.Items.Add(PreMaskType.None);
                if (m_devType == MODULE_TYPE.TX)
                {
                    m_preMaskComboBox.Items.Add(PreMaskType.Send_CDMA);
                    m_preMaskComboBox.Items.Add(PreMaskType.Send_UMTS_Handset_Headset_Narrowband);
                    m_preMaskComboBox.Items.Add(PreMaskType.Send_UMTS_Speaker_Narrowband);
                    m_preMaskComboBox.Items.Add(PreMaskType.Custom);
                }
                else if (m_devType == MODULE_TYPE.RX)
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
                if (m_devType == MODULE_TYPE.TX)
                {
                    m_preMaskComboBox.Items.Add(PreMaskType.Send_UMTS_Handset_Headset_Wideband);
                    m_preMaskComboBox.Items.Add(PreMaskType.Send_UMTS_Speaker_Wideband);
                    m_preMaskComboBox.Items.Add(PreMaskType.Custom);
                }
                else if (m_devType == MODULE_TYPE.RX)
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
            // None is selected before the handler is attached, so building the list does not load
            // a mask.
            m_preMaskComboBox.SelectedIndex = 0;
            m_preMaskComboBox.SelectedIndexChanged += new EventHandler(m_preMaskComboBox_SelectedIndexChanged);
        }
        else
        {
            toolStripMenuItem13.Enabled = false;
            toolStripLabel3.Visible = false;
            m_preMaskComboBox.Visible = false;
        }
        // These handlers copy the main graph's log view, back color, grid, Y range and tick count
        // to the equalizer graph, so both graphs stay alike.
        m_graphCtl.LogViewChanged += new NotifyEvent(m_graphCtl_LogViewChanged);
        m_graphCtl.GraphBackColorChanged += new NotifyEvent(m_graphCtl_GraphBackColorChanged);
        m_graphCtl.GridViewChanged += new NotifyEvent(m_graphCtl_GridViewChanged);
        m_graphCtl.YAxisRangeChanged += new NotifyEvent(m_graphCtl_YAxisRangeChanged);
        m_graphCtl.YAxisTicksChanged += new NotifyEvent(m_graphCtl_YAxisTicksChanged);
        // Setting the item raises m_ViewSelection_SelectedIndexChanged while CurrentView is still
        // empty. EQPointsInit therefore runs once with initializingEQ set and shows no prompt.
        this.m_ViewSelection.SelectedItem = "Yule Walker view";
        CurrentView = "Yule Walker view";
    }

    /// <summary>
    /// Rebuilds tooltips for the whole control tree, starting from the control's own name as the
    /// path root.
    /// </summary>
    private void InitializeToolTipInformation()
    {
        string controlPath = this.Name;
        SetChildrenToolTip(this, HelpWindowUtils.GetInstance(), ref controlPath);
    }

    /// <summary>
    /// Walks the control tree depth-first. Each path adds a dot and the child's Name, or its Text
    /// for labels. Only leaf controls get a tooltip, looked up from the help keyword of their path.
    /// TextBox subtrees are skipped, and ElementHost leaves get no tooltip. An exception is logged
    /// and ends the whole walk.
    /// </summary>
    private void SetChildrenToolTip(Control parent, HelpWindowUtils helpWindowUtils, ref string parent_path)
    {
        try
        {
            if (parent == null || parent is TextBox)
            {
                return;
            }
            if (parent.Controls != null && parent.Controls.Count > 0)
            {
                string path;
                foreach (Control c in parent.Controls)
                {
                    path = "";
                    if (c is Label)
                    {
                        path = parent_path + "." + c.Text;
                    }
                    else
                    {
                        path = parent_path + "." + c.Name;
                    }
                    SetChildrenToolTip(c, helpWindowUtils, ref path);
                }
            }
            else
            {
                if (parent is System.Windows.Forms.Integration.ElementHost)
                {
                    System.Windows.UIElement uiElement = (parent as System.Windows.Forms.Integration.ElementHost).Child;
                }
                else
                {
                    // The final key is the module name plus the keyword. For example TX_VOICE_IIR
                    // with a path containing lstIIRCoeff gives
                    // "TX_VOICE_IIR.VOICE_IIR_PARAM.FilterCoeffs[]".
                    String moduleName = GetHelpKeyword(parent_path);
                    if ((moduleName != null) && (!moduleName.Equals("")))
                    {
                        moduleName = m_modName + "." + moduleName;
                        String tooltipText = helpWindowUtils.GetToolTipText(UI_TYPE.DSP_CALVIEW_UI, moduleName);
                        if ((tooltipText != null) && (!tooltipText.Equals("")))
                            m_toolTipProvider.SetToolTip(parent, tooltipText);
                    }
                }
            }
        }
        catch (Exception e)
        {
            _logger.LogEx(LogMsgTypes.Error, this.GetType().Name, "Exception in SetChildrenToolTip() = " + e.Message, e.StackTrace);
            return;
        }
    }

    /// <summary>
    /// Hit-tests from this control downward and appends each control's Name, plus a label's Text,
    /// followed by a backslash. At each level the point is moved into the child's coordinates by
    /// subtracting its Location; for example (50,70) over a child at (0,58) becomes (50,12).
    /// </summary>
    private string GetControlPathForPoint(Point point)
    {
        StringBuilder controlPath = new StringBuilder();
        Point currPoint = this.PointToClient(point);
        Control parentControl = this;

        while (true)
        {
            controlPath.Append(parentControl.Name);
            if (parentControl is Label)
            {
                controlPath.Append(((Label)parentControl).Text);
            }
            controlPath.Append("\\");
            Control childControl = parentControl.GetChildAtPoint(currPoint);
            if (childControl == null)
            {
                break;
            }
            else
            {
                currPoint = new Point(currPoint.X - childControl.Location.X, currPoint.Y - childControl.Location.Y);
                parentControl = childControl;
            }

        }
        return controlPath.ToString();
    }

    /// <summary>
    /// Maps a control path to a help keyword. The module name picks the parameter-group prefix, and
    /// the first matching substring of the path picks the field. It returns null when nothing
    /// matches, and callers then set no tooltip.
    /// </summary>
    public String GetHelpKeyword(String controlPath)
    {
        string Component_UI = "";
        if (controlPath.Contains("PreGain"))
        {
            {
                // Only the PreGain branch uses these pregain-specific groups. An unlisted module
                // leaves Component_UI empty and yields ".PreGain".
                if ((m_modName == "TX_VOICE_IIR") || (m_modName == "RX_VOICE_IIR") || (m_modName == "TX_VOICE_HPF") || (m_modName == "RX_VOICE_HPF") || (m_modName == "TX_VOICE_IIR_MIC3") || (m_modName == "TX_VOICE_IIR_MIC4") || (m_modName == "TX_VOICE_IIR_MIC1") || (m_modName == "TX_VOICE_IIR_MIC2"))
                    Component_UI = "VOICE_IIR_PARAM";
                else if ((m_modName == "AUDIO_IIR") || (m_modName == "AUDIO_IIR_LEFT") || (m_modName == "AUDIO_IIR_RIGHT"))
                    Component_UI = "AUDIO_IIR_PREGAIN";
                else if (m_modName == "AUDIO_TX_IIR")
                    Component_UI = "AUDIO_TX_IIR_PREGAIN";
                else if (m_modName == "AFE_IIR_SIDETONE")
                    Component_UI = "AFE_SIDETONE_IIR_CFG";
                else if (m_modName == "AUDIO_TX_HPF_IIR")
                    Component_UI = "AUDIO_TX_HPF_IIR_PREGAIN";
                else if (m_modName == "AUDIO_MULTICHAN_IIR")
                    Component_UI = "AUDIO_MULTICHAN_IIR_PREGAIN";

                if (Component_UI == "AUDIO_MULTICHAN_IIR_PREGAIN")
                    return Component_UI + ".preGainSettings[].pregain";

            }
            return Component_UI + ".PreGain";
        }
        else
        {
            if ((m_modName == "TX_VOICE_IIR") || (m_modName == "RX_VOICE_IIR") || (m_modName == "TX_VOICE_HPF") || (m_modName == "RX_VOICE_HPF") ||
                (m_modName == "TX_VOICE_IIR_MIC3") || (m_modName == "TX_VOICE_IIR_MIC4") || (m_modName == "TX_VOICE_IIR_MIC1") || (m_modName == "TX_VOICE_IIR_MIC2"))
                Component_UI = "VOICE_IIR_PARAM";
            else if ((m_modName == "AUDIO_IIR") || (m_modName == "AUDIO_IIR_LEFT") || (m_modName == "AUDIO_IIR_RIGHT"))
                Component_UI = "AUDIO_IIR_CONFIG_PARAM";
            else if (m_modName == "AUDIO_TX_IIR")
                Component_UI = "AUDIO_TX_IIR_CONFIG_PARAM";
            else if (m_modName == "AFE_IIR_SIDETONE")
                Component_UI = "AFE_SIDETONE_IIR_CFG";
            else if (m_modName == "AUDIO_TX_HPF_IIR")
                Component_UI = "AUDIO_TX_HPF_IIR_CONFIG_PARAM";
            else if (m_modName == "AUDIO_MULTICHAN_IIR")
                Component_UI = "AUDIO_MULTICHAN_IIR_CONFIG_PARAM";


            // Checks run in order and the first match wins. A path containing "QFactorNMUpdwn"
            // already matches "Factor", and "GainTxt" already matches "Gain", which give the same
            // keys as the later checks.
            if (controlPath.Contains("BandLbl"))
                return Component_UI + ".NumBiquadStages";
            else if (controlPath.Contains("Factor"))
                return Component_UI + ".NumShiftFactor[]";
            else if (controlPath.Contains("QFactorNMUpdwn"))
                return Component_UI + ".NumShiftFactor[]";
            else if (controlPath.Contains("lstIIRCoeff"))
                return Component_UI + ".FilterCoeffs[]";
            else if (controlPath.Contains("FreqTxtBox"))
                return "SpecView.BandFrequency";
            else if (controlPath.Contains("Frequency"))
                return "SpecView.BandFrequency";
            else if (controlPath.Contains("TypeComboBox"))
                return "SpecView.BandType";
            else if (controlPath.Contains("TypeLbl"))
                return "SpecView.BandType";
            else if (controlPath.Contains("Gain"))
                return "SpecView.BandGain";
            else if (controlPath.Contains("GainTxt"))
                return "SpecView.BandGain";
            else if ((controlPath.Contains("equalizerCtl")) && (controlPath.Contains("graphPanel")))
                return "SpecView.EqualizerCtl_graphPanel";
            else if ((controlPath.Contains("equalizerCtl")) && (controlPath.Contains("lstView")))
                return "SpecView.EqualizerCtl_lstView";
            else if ((controlPath.Contains("graphCtl")) && (controlPath.Contains("graphPanel")))
                return "SpecView.IirDesign_graphPanel";
        }
        return null;
    }

    private void m_graphCtl_YAxisTicksChanged()
    {
        m_equalizerCtl.NoOfYTicks = m_graphCtl.NoOfYTicks;
    }
    /// <summary>
    /// If the main graph is not auto-scaling, the range change came from the user. It unchecks
    /// auto-scaling and turns the graph flag back on. Otherwise the range is copied to the
    /// equalizer: unconditionally once after a file load (FlagLoad), and later only when the
    /// equalizer is auto-scaling with its box checked.
    /// </summary>
    private void m_graphCtl_YAxisRangeChanged()
    {
        if (false == m_graphCtl.FlagAutoScale)
        {
            this.AutoYAxisScaling.Checked = false;
            m_graphCtl.FlagAutoScale = true;
        }
        else
        {
            if (this.FlagLoad == true)
            {
                this.FlagLoad = false;
                // The static YaxisMax and YaxisMin fields are updated together with the instance
                // range, so the equalizer's stored limits match the main graph.
                m_equalizerCtl.SetYAxisRange(m_graphCtl.YMin, m_graphCtl.YMax);
                EQGraphControl.YaxisMax = m_graphCtl.YMax;
                EQGraphControl.YaxisMin = m_graphCtl.YMin;
                m_equalizerCtl.AutoYAxisScaling.Checked = false;
            }
            else
            {
                if (m_equalizerCtl.FlagAutoScale == false)
                {
                    m_equalizerCtl.FlagAutoScale = true;
                    EQGraphControl.YaxisMax = m_graphCtl.YMax;
                    EQGraphControl.YaxisMin = m_graphCtl.YMin;
                    m_equalizerCtl.AutoYAxisScaling.Checked = false;
                }
                else
                {
                    if (m_equalizerCtl.AutoYAxisScaling.Checked == true)
                    {
                        EQGraphControl.YaxisMax = m_graphCtl.YMax;
                        EQGraphControl.YaxisMin = m_graphCtl.YMin;
                        m_equalizerCtl.SetYAxisRange(m_graphCtl.YMin, m_graphCtl.YMax);
                    }
                }
            }
        }
    }
    private void m_graphCtl_GridViewChanged()
    {
        m_equalizerCtl.GridView = m_graphCtl.GridView;
    }
    private void m_graphCtl_GraphBackColorChanged()
    {
        m_equalizerCtl.GraphBackColor = m_graphCtl.GraphBackColor;
    }
    private void m_graphCtl_LogViewChanged()
    {
        m_equalizerCtl.LogView = m_graphCtl.LogView;
    }
    /// <summary>
    /// Applies a preset mask. Built-in presets parse embedded text and set the design path; Custom
    /// entries go through the file dialog or reuse the current mask; None removes the mask. When a
    /// measured response is loaded, its curves are recomputed against the new mask or without one.
    /// </summary>
    protected void m_preMaskComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        PreMaskType selectedValue = (PreMaskType)(m_preMaskComboBox.SelectedItem);
        string maskString = "";
        switch (selectedValue)
        {
            case PreMaskType.None:
                {
                    maskString = "";
                }
                break;
            case PreMaskType.Send_UMTS_Handset_Headset_Narrowband:
                {
                    // Send and receive presets read the same resource. They differ only in
                    // m_blnDesignTxPath, which selects which half of the parsed mask is drawn and
                    // used.
                    maskString = ConverterUtils.ConvertBytesToASCIIString(Properties.Resources.UMTS_Handset_Headset_Narrowband);
                    m_blnDesignTxPath = true;
                    break;
                }
            case PreMaskType.Receive_UMTS_Handset_Headset_Narrowband:
                {
                    maskString = ConverterUtils.ConvertBytesToASCIIString(Properties.Resources.UMTS_Handset_Headset_Narrowband);
                    m_blnDesignTxPath = false;
                    break;
                }
            case PreMaskType.Send_UMTS_Speaker_Narrowband:
                {
                    maskString = ConverterUtils.ConvertBytesToASCIIString(Properties.Resources.UMTS_Speaker_Narrowband);
                    m_blnDesignTxPath = true;
                    break;
                }
            case PreMaskType.Receive_UMTS_Speaker_Narrowband:
                {
                    maskString = ConverterUtils.ConvertBytesToASCIIString(Properties.Resources.UMTS_Speaker_Narrowband);
                    m_blnDesignTxPath = false;
                    break;
                }
            case PreMaskType.Send_UMTS_Handset_Headset_Wideband:
                {
                    maskString = ConverterUtils.ConvertBytesToASCIIString(Properties.Resources.UMTS_Handset_Headset_Wideband);
                    m_blnDesignTxPath = true;
                    break;
                }
            case PreMaskType.Receive_UMTS_Handset_Headset_Wideband:
                {
                    maskString = ConverterUtils.ConvertBytesToASCIIString(Properties.Resources.UMTS_Handset_Headset_Wideband);
                    m_blnDesignTxPath = false;
                    break;
                }
            case PreMaskType.Send_UMTS_Speaker_Wideband:
                {
                    maskString = ConverterUtils.ConvertBytesToASCIIString(Properties.Resources.UMTS_Speaker_Wideband);
                    m_blnDesignTxPath = true;
                    break;
                }
            case PreMaskType.Receive_UMTS_Speaker_Wideband:
                {
                    maskString = ConverterUtils.ConvertBytesToASCIIString(Properties.Resources.UMTS_Speaker_Wideband);
                    m_blnDesignTxPath = false;
                    break;
                }
            case PreMaskType.Send_CDMA:
                {
                    maskString = ConverterUtils.ConvertBytesToASCIIString(Properties.Resources.CDMA);
                    m_blnDesignTxPath = true;
                    break;
                }
            case PreMaskType.Receive_CDMA:
                {
                    maskString = ConverterUtils.ConvertBytesToASCIIString(Properties.Resources.CDMA);
                    m_blnDesignTxPath = false;
                    break;
                }
            // The generic Custom entry hands over to the file-load handler and returns, skipping
            // the common parse-and-draw step at the end.
            case PreMaskType.Custom:
                {
                    m_toolStripLoadMask_Click(this, new EventArgs());
                    return;
                }
            // The first choice opens a file dialog. Later choices redraw the mask already held.
            // The flag is set after either branch, so repeated selections go straight to LoadMask.
            case PreMaskType.Send_Custom:
                {
                    if (m_blnIsMaskLoadedFromEditor == false)
                    {
                        m_blnDesignTxPath = true;
                        m_toolStripLoadMask_Click(this, new EventArgs());
                    }
                    else
                    {
                        m_blnDesignTxPath = true;
                        LoadMask();
                    }
                    this.m_blnIsMaskLoadedFromEditor = true;
                    return;
                }
            case PreMaskType.Receive_Custom:
                {
                    if (m_blnIsMaskLoadedFromEditor == false)
                    {
                        m_blnDesignTxPath = false;
                        m_toolStripLoadMask_Click(this, new EventArgs());
                    }
                    else
                    {
                        m_blnDesignTxPath = false;
                        LoadMask();
                    }
                    this.m_blnIsMaskLoadedFromEditor = true;
                    return;
                }
        }
        // An empty string means None. The mask is dropped, its curves cleared, and a loaded
        // response is rebuilt without any mask offset.
        if (maskString == "")
        {
            m_iirMask = null;
            this.m_IIRLowerMask.ClearPoints();
            this.m_IIRUpperMask.ClearPoints();
            this.m_graphCtl.Refresh();
            m_blnIsMaskLoadedFromEditor = false;
            if (m_blnIsInitialRespLoaded == true)
            {
                ReloadInitialResp();
            }
        }
        else
        {
            if (m_iirMask == null)
            {
                // The mask is created lazily with the Nyquist frequency, for example 24000 at
                // 48000. Parse then fills it before LoadMask validates and draws it.
                m_iirMask = new Mask(this.m_SamplingRate / 2);
            }
            this.m_blnIsMaskLoadedFromEditor = true;
            m_iirMask.Parse(maskString);
            LoadMask();
        }
    }
    
    /// <summary>
    /// Reads the current DATA_VIEW into the UI. Enable nodes are recognized by I_id and parameter
    /// nodes by a name substring. The first parameter node builds the design view and stops. Later
    /// passes either update only the stage combo when the count changed, or read coefficients and
    /// redraw.
    /// </summary>
    private void UpdateUIValuesFromXmlInstance()
    {
        initializing = true;
        XmlElement instanceElement = (XmlElement)curInstance;
        //8660 and 8960 UI Model
        if ((this.m_vers == Version.IIR8660) || (this.m_vers == Version.IIR8960))
        {
            foreach (XmlNode node in instanceElement.ChildNodes)
            {
                if ((node.Attributes["I_id"].Value == "0x00010E00")
                   || (node.Attributes["I_id"].Value == "0x00010C03")
                   || (node.Attributes["I_id"].Value == "0x00010C42")
                   || (node.Attributes["I_id"].Value == "0x00010C3E")
                   || (node.Attributes["I_id"].Value == "0x00010203")
                   || (node.Attributes["I_id"].Value == "0x0001031C"))
                {
                    string enableValue = "";
                    // This I_id keeps the enable value per channel inside an array of STRUCTs
                    // chosen by m_curChannel. The other enable ids keep it in their first child.
                    if (node.Attributes["I_id"].Value == "0x0001031C")
                    {
                        XmlNode nestedNode = node.SelectSingleNode(ConverterUtils.
                        GetXmlPath("CONFIG_ELEMENT_ARRAY/STRUCT", "index", m_curChannel.ToString()));
                        if (nestedNode != null)
                        {
                            m_iirEnableNode = nestedNode.SelectSingleNode(ConverterUtils.GetXmlPath
                                ("STRUCT_ELEMENT", "name", "enable"));
                            enableValue = m_iirEnableNode.Attributes["value"].Value;
                        }
                    }
                    else
                    {
                        m_iirEnableNode = node;
                        enableValue = node.FirstChild.Attributes["value"].Value;
                    }
                    // A value ending in 0 counts as disabled. For example "0x0" disables and "0x1"
                    // enables, and "0x10" also disables.
                    if (enableValue.EndsWith("0"))
                    {
                        this.m_iirEnabled = false;
                        enableCheckBox.Checked = false;
                        this.m_iirDesignSplit2.Enabled = false;
                        this.m_designToolStrip.Enabled = false;
                    }
                    else
                    {
                        this.m_iirEnabled = true;
                        enableCheckBox.Checked = true;
                        this.m_iirDesignSplit2.Enabled = true;
                        this.m_designToolStrip.Enabled = true;
                    }
                }
                else if ((node.Attributes["name"].Value.Contains("VOICE_IIR_PARAM"))
                          || (node.Attributes["name"].Value.Contains("AUDIO_IIR_CONFIG_PARAM"))
                          || (node.Attributes["name"].Value.Contains("AUDIO_TX_IIR_CONFIG_PARAM"))
                          || (node.Attributes["name"].Value.Contains("AUDIO_TX_HPF_IIR_CONFIG_PARAM"))
                          || (node.Attributes["name"].Value.Contains("AFE_SIDETONE_IIR_CFG"))
                          || (node.Attributes["name"].Value.Contains("AUDIO_MULTICHAN_IIR_CONFIG_PARAM")))
                {
                    // This I_id keeps one parameter STRUCT per channel. Other parameter nodes are
                    // used whole.
                    if (node.Attributes["I_id"].Value == "0x0001031E")
                    {
                        m_iirParamNode = node.SelectSingleNode(ConverterUtils.
                            GetXmlPath("CONFIG_ELEMENT_SEQUENCE/STRUCT", "index", m_curChannel.ToString()));
                    }
                    else
                    {
                        m_iirParamNode = node;
                    }
                    // The first parameter node only builds the view and the loop stops.
                    // Coefficients are therefore not read on this pass, and the later
                    // InitializeEQPoints returns early because the response lists are still empty.
                    if (isFirstTime)
                    {
                        this.InitializeIIRDesignView();
                        isFirstTime = false;
                        break;
                    }
                    XmlNode nodeNumBiQuadStg = null;                    
                    if (m_vers == Version.IIR8660)
                    {
                        nodeNumBiQuadStg = m_iirParamNode.SelectSingleNode("CONFIG_ELEMENT[@name='NumBiquadStages']");
                    }
                    else
                    {
                        nodeNumBiQuadStg = m_iirParamNode.SelectSingleNode("CONFIG_ELEMENT_SEQUENCE/" +
                            "STRUCT/STRUCT_ELEMENT[@name='NumBiquadStages']");
                        if (nodeNumBiQuadStg == null)
                        {
                            nodeNumBiQuadStg = m_iirParamNode.SelectSingleNode("STRUCT_ELEMENT[@name='NumBiquadStages']");
                        }
                    }
                    string value = nodeNumBiQuadStg.Attributes["value"].Value;
                    short curStage=0;
                    if (value.StartsWith("0x"))
                    {
                        curStage=short.Parse(value.Substring(2), NumberStyles.HexNumber);
                    }
                    else
                    {
                        curStage=short.Parse(value);
                    }
                        
                        
                    // When the stored stage count differs, only the combo is updated and the loop
                    // stops. Coefficients are not read on this path.
                    if (curStage != m_iirStage)
                    {
                        m_iirStage = curStage;
                        this.m_stageComboBox.Text = m_iirStage.ToString();
                        break;
                    }
                    // Reads coefficients and shift factors from XML, then recomputes and redraws
                    // the combined response.
                    UpdateCoeffsFromCalData_8k();
                    UpdateRespGraphicForCoeffs();
                    break;
                }
            }
        }
        // EQ points are re-derived from the response unless the host has just committed the data,
        // so committed equalizer points are not replaced on reload.
        if (m_dataHasBeenSet == false)
        {
            InitializeEQPoints();
        }
        initializing = false;
    }
    /// <summary>
    /// Fills the coefficient list and the working lists from the FilterCoeffs and NumShiftFactor
    /// sequences. Child 0 of each sequence is skipped. Coefficient j of stage i comes from child 5i
    /// + j + 1; for example stage 2's a2 (i 1, j 4) is child 10. A coefficient that differs from
    /// the previous list clears m_dataHasBeenSet.
    /// </summary>
    public virtual void UpdateCoeffsFromCalData_8k()
    {
        XmlNode coeffSeqNode = m_iirParamNode.SelectSingleNode("CONFIG_ELEMENT_SEQUENCE[@name='FilterCoeffs']");
        XmlNode shiftFactorNode = m_iirParamNode.SelectSingleNode("CONFIG_ELEMENT_SEQUENCE" +
            "[@name='NumShiftFactor']");
        if (shiftFactorNode == null)
        {
            shiftFactorNode = m_iirParamNode.SelectSingleNode("STRUCT_ELEMENT_SEQUENCE" +
                "[@name='NumShiftFactor']");
        }
        m_lstIIRCoeff.Items.Clear();
        List<int> tmpCoeffs = new List<int>();
        // The previous coefficients are copied before the list is cleared, so each new value can
        // be compared with the old one at the same index.
        tmpCoeffs.AddRange(m_intDesignIIRCoeff);
        m_intDesignIIRCoeff.Clear();
        m_shiftFactor.Clear();
        for (int i = 0; i < m_iirStage; i++)
        {
            m_lstIIRCoeff.Items.Add("Stage" + (i + 1));
            for (int j = 0; j < 5; j++)
            {
                int index = j + i * 5;
                string factorValue = coeffSeqNode.ChildNodes[index + 1].Attributes["value"].Value;
                m_lstIIRCoeff.Items[i].SubItems.Add(factorValue);
                int Temp = 0;
                if (factorValue.StartsWith("0x"))
                {
                    // Hex text is parsed as a 32-bit two's-complement value. For example
                    // "0xC0000000" becomes -1073741824.
                    Temp = Int32.Parse(factorValue.Substring(2), NumberStyles.HexNumber);
                }
                else
                {
                    Temp = Int32.Parse(factorValue);
                }
                m_intDesignIIRCoeff.Add(Temp);
                if ((m_dataHasBeenSet == true) && (index < tmpCoeffs.Count) && (Temp != tmpCoeffs[index]))
                {
                    m_dataHasBeenSet = false;
                }
            }
            // Shift factors use the same offset of one child per stage, so stage i reads child i +
            // 1.
            string facValue = shiftFactorNode.ChildNodes[i + 1].Attributes["value"].Value;
            if (facValue.StartsWith("0x"))
            {
                this.m_shiftFactor.Add(ushort.Parse(facValue.Substring(2), NumberStyles.HexNumber));
            }
            else
            {
                this.m_shiftFactor.Add(ushort.Parse(facValue));
            }
        }
    }

    /// <summary>
    /// Reads the split format, in which each coefficient is stored as 16-bit lo and hi halves
    /// inside per-stage STRUCTs of stages_b and stages_a. It rebuilds each 32-bit value from hex
    /// text, fills the list and reads shift_factor per stage. For voice modules with three stages,
    /// it then writes fixed values into stage slots 3 and 4.
    /// </summary>
    protected void UpdateCoeffsFromCalData_7x30()
    {
        XmlNode coeffSeqNode_b = m_iirParamNode.SelectSingleNode("CONFIG_ELEMENT_ARRAY" +
            "[@name='stages_b']");
        XmlNode coeffSeqNode_a = m_iirParamNode.SelectSingleNode("CONFIG_ELEMENT_ARRAY" +
            "[@name='stages_a']");
        XmlNode shiftFactorNode = m_iirParamNode.SelectSingleNode("CONFIG_ELEMENT_ARRAY" +
            "[@name='shift_factor']");
        m_lstIIRCoeff.Items.Clear();
        m_intDesignIIRCoeff.Clear();
        m_shiftFactor.Clear();
        for (int i = 0; i < m_iirStage; i++)
        {
            m_lstIIRCoeff.Items.Add("Stage" + (i + 1));
            string Coeff_b0_Lo = coeffSeqNode_b.ChildNodes[i].SelectSingleNode(
                "STRUCT_ELEMENT[@name='b0_lo']").Attributes["value"].Value;
            string Coeff_b0_Hi = coeffSeqNode_b.ChildNodes[i].SelectSingleNode(
                "STRUCT_ELEMENT[@name='b0_hi']").Attributes["value"].Value;
            string Coeff_b1_Lo = coeffSeqNode_b.ChildNodes[i].SelectSingleNode(
                "STRUCT_ELEMENT[@name='b1_lo']").Attributes["value"].Value;
            string Coeff_b1_Hi = coeffSeqNode_b.ChildNodes[i].SelectSingleNode(
                "STRUCT_ELEMENT[@name='b1_hi']").Attributes["value"].Value;
            string Coeff_b2_Lo = coeffSeqNode_b.ChildNodes[i].SelectSingleNode(
                "STRUCT_ELEMENT[@name='b2_lo']").Attributes["value"].Value;
            string Coeff_b2_Hi = coeffSeqNode_b.ChildNodes[i].SelectSingleNode(
                "STRUCT_ELEMENT[@name='b2_hi']").Attributes["value"].Value;
            if (Coeff_b0_Lo.StartsWith("0x"))
            {
                Coeff_b0_Lo = Coeff_b0_Lo.Substring(2);
            }
            else
            {
                // Values without "0x" are also parsed as hex here, and re-emitted in lowercase.
                // For example "100" becomes 0x100.
                ushort tmpValue = ushort.Parse(Coeff_b0_Lo, NumberStyles.HexNumber);
                Coeff_b0_Lo = tmpValue.ToString("x");
            }
            if (Coeff_b0_Hi.StartsWith("0x"))
            {
                Coeff_b0_Hi = Coeff_b0_Hi.Substring(2);
            }
            else
            {
                ushort tmpValue = ushort.Parse(Coeff_b0_Hi, NumberStyles.HexNumber);
                Coeff_b0_Hi = tmpValue.ToString("x");
            }
            // The low half is left-padded to four hex digits, for example "ff" becomes "00ff", so
            // the concatenation places it in the low 16 bits.
            if (Coeff_b0_Lo.Length < 4)
            {
                for (int j = 4 - Coeff_b0_Lo.Length; j > 0; j--)
                {
                    Coeff_b0_Lo = ("0" + Coeff_b0_Lo);
                }
            }
            // Joining the high digits with the padded low digits rebuilds the word. For example hi
            // "4000" and lo "0000" give 0x40000000.
            string Coeff_b0 = Coeff_b0_Hi + Coeff_b0_Lo;
            m_intDesignIIRCoeff.Add(Int32.Parse(Coeff_b0, NumberStyles.HexNumber));
            m_lstIIRCoeff.Items[i].SubItems.Add("0x" + Coeff_b0);
            if (Coeff_b1_Lo.StartsWith("0x"))
            {
                Coeff_b1_Lo = Coeff_b1_Lo.Substring(2);
            }
            else
            {
                ushort tmpValue = ushort.Parse(Coeff_b1_Lo, NumberStyles.HexNumber);
                Coeff_b1_Lo = tmpValue.ToString("x");
            }
            if (Coeff_b1_Hi.StartsWith("0x"))
            {
                Coeff_b1_Hi = Coeff_b1_Hi.Substring(2);
            }
            else
            {
                ushort tmpValue = ushort.Parse(Coeff_b1_Hi, NumberStyles.HexNumber);
                Coeff_b1_Hi = tmpValue.ToString("x");
            }
            if (Coeff_b1_Lo.Length < 4)
            {
                for (int j = 4 - Coeff_b1_Lo.Length; j > 0; j--)
                {
                    Coeff_b1_Lo = "0" + Coeff_b1_Lo;
                }
            }
            string Coeff_b1 = Coeff_b1_Hi + Coeff_b1_Lo;
            m_intDesignIIRCoeff.Add(Int32.Parse(Coeff_b1, NumberStyles.HexNumber));
            m_lstIIRCoeff.Items[i].SubItems.Add("0x" + Coeff_b1);
            if (Coeff_b2_Lo.StartsWith("0x"))
            {
                Coeff_b2_Lo = Coeff_b2_Lo.Substring(2);
            }
            else
            {
                ushort tmpValue = ushort.Parse(Coeff_b2_Lo, NumberStyles.HexNumber);
                Coeff_b2_Lo = tmpValue.ToString("x");
            }
            if (Coeff_b2_Hi.StartsWith("0x"))
            {
                Coeff_b2_Hi = Coeff_b2_Hi.Substring(2);
            }
            else
            {
                ushort tmpValue = ushort.Parse(Coeff_b2_Hi, NumberStyles.HexNumber);
                Coeff_b2_Hi = tmpValue.ToString("x");
            }
            if (Coeff_b2_Lo.Length < 4)
            {
                for (int j = 4 - Coeff_b2_Lo.Length; j > 0; j--)
                {
                    Coeff_b2_Lo = "0" + Coeff_b2_Lo;
                }
            }
            string Coeff_b2 = Coeff_b2_Hi + Coeff_b2_Lo;
            m_intDesignIIRCoeff.Add(Int32.Parse(Coeff_b2, NumberStyles.HexNumber));
            m_lstIIRCoeff.Items[i].SubItems.Add("0x" + Coeff_b2);
            string Coeff_a1_Lo = coeffSeqNode_a.ChildNodes[i].SelectSingleNode(
                "STRUCT_ELEMENT[@name='a1_lo']").Attributes["value"].Value;
            string Coeff_a1_Hi = coeffSeqNode_a.ChildNodes[i].SelectSingleNode(
                "STRUCT_ELEMENT[@name='a1_hi']").Attributes["value"].Value;
            string Coeff_a2_Lo = coeffSeqNode_a.ChildNodes[i].SelectSingleNode(
                "STRUCT_ELEMENT[@name='a2_lo']").Attributes["value"].Value;
            string Coeff_a2_Hi = coeffSeqNode_a.ChildNodes[i].SelectSingleNode(
                "STRUCT_ELEMENT[@name='a2_hi']").Attributes["value"].Value;
            if (Coeff_a1_Lo.StartsWith("0x"))
            {
                Coeff_a1_Lo = Coeff_a1_Lo.Substring(2);
            }
            else
            {
                ushort tmpValue = ushort.Parse(Coeff_a1_Lo, NumberStyles.HexNumber);
                Coeff_a1_Lo = tmpValue.ToString("x");
            }
            if (Coeff_a1_Hi.StartsWith("0x"))
            {
                Coeff_a1_Hi = Coeff_a1_Hi.Substring(2);
            }
            else
            {
                ushort tmpValue = ushort.Parse(Coeff_a1_Hi, NumberStyles.HexNumber);
                Coeff_a1_Hi = tmpValue.ToString("x");
            }
            if (Coeff_a1_Lo.Length < 4)
            {
                for (int j = 4 - Coeff_a1_Lo.Length; j > 0; j--)
                {
                    Coeff_a1_Lo = "0" + Coeff_a1_Lo;
                }
            }
            string Coeff_a1 = Coeff_a1_Hi + Coeff_a1_Lo;
            m_intDesignIIRCoeff.Add(Int32.Parse(Coeff_a1, NumberStyles.HexNumber));
            m_lstIIRCoeff.Items[i].SubItems.Add("0x" + Coeff_a1);
            if (Coeff_a2_Lo.StartsWith("0x"))
            {
                Coeff_a2_Lo = Coeff_a2_Lo.Substring(2);
            }
            else
            {
                ushort tmpValue = ushort.Parse(Coeff_a2_Lo, NumberStyles.HexNumber);
                Coeff_a2_Lo = tmpValue.ToString("x");
            }
            if (Coeff_a2_Hi.StartsWith("0x"))
            {
                Coeff_a2_Hi = Coeff_a2_Hi.Substring(2);
            }
            else
            {
                Coeff_a2_Hi = ushort.Parse(Coeff_a2_Hi, NumberStyles.HexNumber).ToString("x");
            }
            if (Coeff_a2_Lo.Length < 4)
            {
                for (int j = 4 - Coeff_a2_Lo.Length; j > 0; j--)
                {
                    Coeff_a2_Lo = "0" + Coeff_a2_Lo;
                }
            }
            string Coeff_a2 = Coeff_a2_Hi + Coeff_a2_Lo;
            m_intDesignIIRCoeff.Add(Int32.Parse(Coeff_a2, NumberStyles.HexNumber));
            m_lstIIRCoeff.Items[i].SubItems.Add("0x" + Coeff_a2);
            string factorValue = shiftFactorNode.ChildNodes[i].Attributes["value"].Value;
            if (factorValue.StartsWith("0x"))
            {
                this.m_shiftFactor.Add(ushort.Parse(factorValue.Substring(2), NumberStyles.HexNumber));
            }
            else
            {
                this.m_shiftFactor.Add(ushort.Parse(factorValue));
            }
        }
        if (m_isVoiceIIR)
        {
            // Stage slots 3 and 4 get b0 = 0x40000000 and every other half zero. That is the same
            // numerator {1<<30, 0, 0} with zero denominator that Calculate_IIRCo uses for a
            // disabled band.
            if (m_iirStage == 3)
            {
                ((XmlElement)(coeffSeqNode_b.ChildNodes[3].SelectSingleNode("STRUCT_ELEMENT" +
                    "[@name='b0_lo']"))).SetAttribute("value", "0x0");
                ((XmlElement)(coeffSeqNode_b.ChildNodes[3].SelectSingleNode("STRUCT_ELEMENT" +
                    "[@name='b0_hi']"))).SetAttribute("value", "0x4000");
                ((XmlElement)(coeffSeqNode_b.ChildNodes[3].SelectSingleNode("STRUCT_ELEMENT" +
                    "[@name='b1_lo']"))).SetAttribute("value", "0x0");
                ((XmlElement)(coeffSeqNode_b.ChildNodes[3].SelectSingleNode("STRUCT_ELEMENT" +
                    "[@name='b1_hi']"))).SetAttribute("value", "0x0");
                ((XmlElement)(coeffSeqNode_b.ChildNodes[3].SelectSingleNode("STRUCT_ELEMENT" +
                    "[@name='b2_lo']"))).SetAttribute("value", "0x0");
                ((XmlElement)(coeffSeqNode_b.ChildNodes[3].SelectSingleNode("STRUCT_ELEMENT" +
                    "[@name='b2_hi']"))).SetAttribute("value", "0x0");
                ((XmlElement)(coeffSeqNode_a.ChildNodes[3].SelectSingleNode("STRUCT_ELEMENT" +
                    "[@name='a1_lo']"))).SetAttribute("value", "0x0");
                ((XmlElement)(coeffSeqNode_a.ChildNodes[3].SelectSingleNode("STRUCT_ELEMENT" +
                    "[@name='a1_hi']"))).SetAttribute("value", "0x0");
                ((XmlElement)(coeffSeqNode_a.ChildNodes[3].SelectSingleNode("STRUCT_ELEMENT" +
                    "[@name='a2_lo']"))).SetAttribute("value", "0x0");
                ((XmlElement)(coeffSeqNode_a.ChildNodes[3].SelectSingleNode("STRUCT_ELEMENT" +
                    "[@name='a2_hi']"))).SetAttribute("value", "0x0");

                ((XmlElement)(coeffSeqNode_b.ChildNodes[4].SelectSingleNode("STRUCT_ELEMENT" +
                    "[@name='b0_lo']"))).SetAttribute("value", "0x0");
                ((XmlElement)(coeffSeqNode_b.ChildNodes[4].SelectSingleNode("STRUCT_ELEMENT" +
                    "[@name='b0_hi']"))).SetAttribute("value", "0x4000");
                ((XmlElement)(coeffSeqNode_b.ChildNodes[4].SelectSingleNode("STRUCT_ELEMENT" +
                    "[@name='b1_lo']"))).SetAttribute("value", "0x0");
                ((XmlElement)(coeffSeqNode_b.ChildNodes[4].SelectSingleNode("STRUCT_ELEMENT" +
                    "[@name='b1_hi']"))).SetAttribute("value", "0x0");
                ((XmlElement)(coeffSeqNode_b.ChildNodes[4].SelectSingleNode("STRUCT_ELEMENT" +
                    "[@name='b2_lo']"))).SetAttribute("value", "0x0");
                ((XmlElement)(coeffSeqNode_b.ChildNodes[4].SelectSingleNode("STRUCT_ELEMENT" +
                    "[@name='b2_hi']"))).SetAttribute("value", "0x0");
                ((XmlElement)(coeffSeqNode_a.ChildNodes[4].SelectSingleNode("STRUCT_ELEMENT" +
                    "[@name='a1_lo']"))).SetAttribute("value", "0x0");
                ((XmlElement)(coeffSeqNode_a.ChildNodes[4].SelectSingleNode("STRUCT_ELEMENT" +
                    "[@name='a1_hi']"))).SetAttribute("value", "0x0");
                ((XmlElement)(coeffSeqNode_a.ChildNodes[4].SelectSingleNode("STRUCT_ELEMENT" +
                    "[@name='a2_lo']"))).SetAttribute("value", "0x0");
                ((XmlElement)(coeffSeqNode_a.ChildNodes[4].SelectSingleNode("STRUCT_ELEMENT" +
                    "[@name='a2_hi']"))).SetAttribute("value", "0x0");
            }
        }
    }
    /// <summary>
    /// Writes the working coefficients and shift factors back into the XML. Only the 8660 format is
    /// handled here. Values are written as lowercase hex with "0x", negative numbers in two's
    /// complement, for example -1 becomes "0xffffffff". Child 0 of each sequence is skipped, as
    /// when reading.
    /// </summary>
    protected virtual void UpdateXmlInstanceFromUIValues()
    {
        //8660 and 8960 UI Model
        if (m_vers == Version.IIR8660)
        {
            XmlNode coeffSeqNode = m_iirParamNode.SelectSingleNode("CONFIG_ELEMENT_SEQUENCE" +
                "[@name='FilterCoeffs']");
            if (coeffSeqNode == null)
            {
                coeffSeqNode = m_iirParamNode.SelectSingleNode("STRUCT_ELEMENT_SEQUENCE" +
                    "[@name='FilterCoeffs']");
            }
            for (int i = 0; i < m_intDesignIIRCoeff.Count; i++)
            {
                ((XmlElement)(coeffSeqNode.ChildNodes[i + 1])).SetAttribute("value", "0x" +
                    m_intDesignIIRCoeff[i].ToString("x"));
            }
            XmlNode factorSeqNode = m_iirParamNode.SelectSingleNode("CONFIG_ELEMENT_SEQUENCE" +
                "[@name='NumShiftFactor']");
            if (factorSeqNode == null)
            {
                factorSeqNode = m_iirParamNode.SelectSingleNode("STRUCT_ELEMENT_SEQUENCE" +
                    "[@name='NumShiftFactor']");
            }
            // Shift factors are written only when the sequence holds exactly one child per stage
            // plus its leading child.
            if (factorSeqNode.ChildNodes.Count == (m_shiftFactor.Count + 1))
            {
                for (int i = 0; i < m_shiftFactor.Count; i++)
                {
                    ((XmlElement)factorSeqNode.ChildNodes[i + 1]).SetAttribute
                        ("value", "0x" + m_shiftFactor[i].ToString("x"));
                }
            }
        }
    }
    //8660 and 8960 UI Model
    private void UpdateAllLinkedValues(string value, XmlNode node)
    {
        try
        {
            XmlElement parentNode = null;
            if (node.ParentNode != null)
            {
                parentNode = (XmlElement)node.ParentNode;
            }
            foreach (XmlElement child in node.ChildNodes)
            {
                if (child.Name == "LINK_TO")
                {
                    string linkToName = child.Attributes["name"].Value;
                    string linkToType = child.Attributes["type"].Value;
                    string linkToDefaultValue = child.Attributes["defaultvalue"].Value;
                    int times = 0;
                    // For example, 3 stages with times "5" gives 15 coefficients, while times
                    // "5/2" gives 15/2, which does not divide evenly and throws.
                    bool success = GetValueByTimes(value, child.Attributes["times"].Value, ref times);
                    if (success)
                    {
                        if (parentNode != null)
                        {
                            for (int i = 0; i < parentNode.ChildNodes.Count; i++)
                            {
                                if (parentNode.ChildNodes[i].Name == linkToType &&
                                    parentNode.ChildNodes[i].Attributes["name"].Value == linkToName)
                                {
                                    if ((m_vers == Version.IIR8660) || (m_vers == Version.IIR8960))
                                    {
                                        UpdateOneAssociatedValue((XmlElement)parentNode.ChildNodes[i],
                                            times, linkToDefaultValue);
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        throw new Exception("Unable to get correct value based on times: " + child.Attributes["type"].Value);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            throw new ApplicationException(ex.Message + "\r\n" + ex.StackTrace);
        }
    }
    //8660 and 8960 UI Model
    private bool GetValueByTimes(string value, string times, ref int output)
    {
        int intValue = 0;
        if (value.StartsWith("0x"))
        {
            value = value.Substring(2);
            intValue = Int32.Parse(value, NumberStyles.HexNumber);
        }
        else
        {
            intValue = Int32.Parse(value);
        }
        if (!(times.Contains("/")))
        {
            output = intValue * Int32.Parse(times);
        }
        else
        {
            Regex reg = new Regex(@"[0-9]+/[0-9]+");
            if (reg.IsMatch(times))
            {
                string[] nums = times.Split(new char[] { '/' });
                intValue = intValue * Int32.Parse(nums[0]);
                if ((intValue % Int32.Parse(nums[1])) != 0)
                {
                    return false;
                }
                else
                {
                    output = (intValue / Int32.Parse(nums[1]));
                }
            }
            else
            {
                return false;
            }
        }
        return true;
    }
    //8660 and 8960 UI Model
    private void UpdateOneAssociatedValue(XmlElement node, int newLength, string defaultValue)
    {
        string sequence = "";
        if (m_vers == Version.IIR8960)
        {
            sequence = "STRUCT_ELEMENT_SEQUENCE";
        }
        else
        {
            sequence = "CONFIG_ELEMENT_SEQUENCE";
        }
        if (node.Name.Equals(sequence))
        {
            XmlElement lengthNode = (XmlElement)node.SelectSingleNode("SEQUENCE_LENGTH");
            int curLength = 0;
            string value = lengthNode.Attributes["value"].Value;
            if (value.StartsWith("0x"))
            {
                value = value.Substring(2);
                curLength = Int32.Parse(value, NumberStyles.HexNumber);
            }
            else
            {
                curLength = Int32.Parse(value);
            }
            // The new length is written in decimal even when the old value was hex.
            lengthNode.SetAttribute("value", newLength.ToString());
            if (curLength < newLength)
            {
                for (; curLength < newLength; curLength++)
                {
                    XmlElement tmpNode = null;
                    // New elements copy the first existing SEQUENCE_ELEMENT or STRUCT, so they
                    // keep its attributes. Only when the sequence has neither is a bare element
                    // built from the sequence's type, min and max.
                    if (node.SelectNodes("SEQUENCE_ELEMENT").Count > 0)
                    {
                        tmpNode = (XmlElement)node.SelectSingleNode("SEQUENCE_ELEMENT").Clone();
                    }
                    else if (node.SelectNodes("STRUCT").Count > 0)
                    {
                        tmpNode = (XmlElement)node.SelectSingleNode("STRUCT").Clone();
                    }
                    else
                    {
                        string seqTypeVal = "";
                        if (node.HasAttribute("type"))
                            seqTypeVal = node.Attributes["type"].Value;
                        string seqMinVal = "";
                        if (node.HasAttribute("min"))
                            seqMinVal = node.Attributes["min"].Value;
                        string seqMaxVal = "";
                        if (node.HasAttribute("max"))
                            seqMaxVal = node.Attributes["max"].Value;
                        string seqSizeVal = "";
                        // The size attribute is a byte width taken from the type name. Unknown
                        // types get no size attribute.
                        switch (seqTypeVal)
                        {
                            case "int32":
                                seqSizeVal = "4";
                                break;
                            case "int16":
                                seqSizeVal = "2";
                                break;
                            case "TuningFilterIIRPan":
                                seqSizeVal = "4";
                                break;
                        }
                        XmlDocument xmlOwnerDocument = node.OwnerDocument;
                        tmpNode = xmlOwnerDocument.CreateElement("SEQUENCE_ELEMENT");
                        if (seqTypeVal != "")
                            tmpNode.SetAttribute("type", seqTypeVal);
                        if (seqSizeVal != "")                        
                            tmpNode.SetAttribute("size", seqSizeVal);
                        if (seqMinVal != "")
                            tmpNode.SetAttribute("min", seqMinVal);
                        if (seqMaxVal != "")
                            tmpNode.SetAttribute("max", seqMaxVal);
                    }
                    // Each added element gets the next index and the link's default value. For
                    // example growing from 10 to 15 adds indices 10 to 14.
                    tmpNode.SetAttribute("index", curLength.ToString());
                    tmpNode.SetAttribute("value", defaultValue);
                    node.AppendChild(tmpNode);
                }
            }
            else if (curLength > newLength)
            {
                for (; curLength > newLength; curLength--)
                {
                    // Shrinking removes the last child only when its index is at or above the new
                    // length. For example 5 to 3 removes index 4 and then index 3.
                    XmlNode lastChild = node.LastChild;
                    int index = Int32.Parse(lastChild.Attributes["index"].Value);
                    if (index > (newLength - 1))
                        node.RemoveChild(lastChild);
                }
            }
        }
        else if (node.Name == "CONFIG_ELEMENT")
        {
            // A linked CONFIG_ELEMENT may carry its own links, so the change spreads through the
            // chain before its value is set.
            UpdateAllLinkedValues(newLength.ToString(), node);
            node.SetAttribute("value", newLength.ToString());
        }
    }
    
    /// <summary>
    /// Computes the combined response of the stored integer coefficients. Each stage is converted
    /// to real numbers, its dB response is obtained from the native filter, and the per-stage dB
    /// values are added, since cascaded stages multiply in linear gain. The result replaces the
    /// filter response lists and the filter curve.
    /// </summary>
    protected void UpdateRespGraphicForCoeffs()
    {
        double samplingRate = m_SamplingRate;
        double refLevel = 1;
        // One point per Hz up to Nyquist, capped at 48000. For example 48000 gives 24000 points
        // and 192000 gives 48000.
        int arraySize = m_SamplingRate / 2;
        if (arraySize > 48000)
        {
            arraySize = 48000;
        }
        double[] filterResp = new double[arraySize];
        double[] freqOfFilterResp = new double[arraySize];
        for (int i = 0; i < arraySize; i++)
        {
            filterResp[i] = 0.0f;
        }
        bool isOneStage = false;
        if (m_iirStage == 1)
        {
            isOneStage = true;
        }
        int ctr = 0;
        for (int i = 0; i < m_iirStage; i++)
        {
            short iirStages = 1;
            double[] filterRespArray = new double[arraySize];
            double[] freqRespArray = new double[arraySize];
            double[] iirNumericCoeff = new double[iirStages * 6];
            // The numerator scale depends on the stage's shift factor and is 2^(32 - shift). With
            // shift 2, 0x40000000 becomes 1.0. The denominator uses a fixed 2^30 and a0 is 1.
            iirNumericCoeff[0] = m_intDesignIIRCoeff[ctr++] / Math.Pow(2, 32 - m_shiftFactor[i]);
            iirNumericCoeff[1] = m_intDesignIIRCoeff[ctr++] / Math.Pow(2, 32 - m_shiftFactor[i]);
            iirNumericCoeff[2] = m_intDesignIIRCoeff[ctr++] / Math.Pow(2, 32 - m_shiftFactor[i]);
            iirNumericCoeff[3] = 1;
            iirNumericCoeff[4] = m_intDesignIIRCoeff[ctr++] / Math.Pow(2, 30);
            iirNumericCoeff[5] = m_intDesignIIRCoeff[ctr++] / Math.Pow(2, 30);
            m_iirFilter.GetFreqRespForCoeffs(ref iirNumericCoeff, refLevel,
                ref iirStages, arraySize, samplingRate, ref filterRespArray, ref freqRespArray);
            // The frequency grid of the last stage is kept, since every stage is evaluated on the
            // same grid.
            freqOfFilterResp = freqRespArray;
            for (int j = 0; j < arraySize; j++)
            {
                filterResp[j] = filterResp[j] + filterRespArray[j];
            }                
        }
        // An infinite first bin means the coefficients gave no usable response. The user is warned
        // and the stored response and curve stay as they were.
        if (Double.IsInfinity(filterResp[0]))
        {
            MessageBox.Show("Some of Coeffs are invalid. IIR designer cannot calculate correct" +
                " frequency response. Please update coeffs value and try again.",
                "Warnning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
        m_lstFreqOfFilterResp.Clear();
        m_lstGainOfFilterResp.Clear();
        m_lstFreqOfFilterResp.AddRange(freqOfFilterResp);
        m_lstGainOfFilterResp.AddRange(filterResp);
        Graph filterRespGraph = m_IIRGraph;
        filterRespGraph.ClearPoints();
        for (int i = 0; i < arraySize; i++)
        {
            // Uses integer Nyquist, so points above m_SamplingRate / 2 are not plotted.
            if (freqOfFilterResp[i] > (m_SamplingRate / 2))
            {
                break;
            }
            filterRespGraph.AddPoint(new PlotPoint(freqOfFilterResp[i], filterResp[i]));
        }
        m_graphCtl.Invalidate();
        this.m_graphCtl.Refresh();
    }

    /// <summary>
    /// Fills a curve with the response smoothed at the current octave order. Only bins at or below
    /// Nyquist are kept, with frequencies cut to whole Hz. With LINEAR, the leading points are
    /// plotted unchanged. Otherwise the native call returns at most 200 smoothed points, which
    /// replace the caller's arrays through ref.
    /// </summary>
    private void FillNthOctaveResponse(Graph nthRespGraph, ref double[] freqResp, ref double[] ampResp)
    {
        nthRespGraph.ClearPoints();
        int nthOrder = (int)OCTAVEORDER;
        int arraySize = freqResp.Length;
        int limitedFreqArray = 0;
        List<int> freqArr = new List<int>();
        List<float> ampArr = new List<float>();
        for (int i = 0; i < freqResp.Length; i++)
        {
            if (freqResp[i] <= (m_SamplingRate / 2))
            {
                freqArr.Add((int)freqResp[i]);
                ampArr.Add((float)ampResp[i]);
            }
        }
        int[] firstFreqArr = freqArr.ToArray();
        float[] firstAmpArr = ampArr.ToArray();
        
        arraySize = freqArr.Count;
        // The native call writes into these fixed 200-entry buffers and returns how many entries
        // it filled in limitedFreqArray.
        int[] outFreqArray = new int[200];
        float[] outAmpArray = new float[200];
        if (nthOrder == 0)
        {
            for (int i = 0; i < arraySize; i++)
            {
                // arraySize here is the count of kept bins, while the original arrays are indexed
                // from the start. So the plotted points are the first bins, up to that count.
                nthRespGraph.AddPoint(new PlotPoint(freqResp[i], ampResp[i]));
            }
            return;
        }
        m_iirFilter.GetNthOctaveResp((uint)m_SamplingRate, nthOrder, arraySize, ref firstFreqArr,
            ref firstAmpArr, ref limitedFreqArray, ref outFreqArray, ref outAmpArray);
        nthRespGraph.ClearPoints();
        // The arrays are replaced, so callers that copy them back into lists then hold the
        // smoothed grid instead of the raw one.
        freqResp = null;
        ampResp = null;
        freqResp = new double[limitedFreqArray];
        ampResp = new double[limitedFreqArray];
        for (int i = 0; i < limitedFreqArray; i++)
        {
            nthRespGraph.AddPoint(new PlotPoint(outFreqArray[i], outAmpArray[i]));
            freqResp[i] = outFreqArray[i];
            ampResp[i] = outAmpArray[i];
        }
    }

    private void FillLinearResponse(Graph graph, double[] freqResp, double[] ampResp)
    {
        graph.ClearPoints();
        for (int i = 0; i < freqResp.Length; i++)
        {
            graph.AddPoint(new PlotPoint(freqResp[i], ampResp[i]));
        }
    }

    /// <summary>
    /// Picks the octave order whose smoothing keeps the same number of points as the input file. It
    /// tries 3, 6, 12 and then 24, and falls back to LINEAR. For example, if 1/3 smoothing returns
    /// fewer points but 1/6 returns exactly as many, the result is SIXTH.
    /// </summary>
    private NTHORDER DetermineNthOrder(double[] freqResp, double[] ampResp)
    {
        int nthOrder = (int)NTHORDER.THIRD;
        int arraySize = freqResp.Length;
        int limitedFreqArray = 0;
        List<int> freqArr = new List<int>();
        List<float> ampArr = new List<float>();
        for (int i = 0; i < freqResp.Length; i++)
        {
            if (freqResp[i] <= (m_SamplingRate / 2))
            {
                freqArr.Add((int)freqResp[i]);
                ampArr.Add((float)ampResp[i]);
            }
        }
        int[] firstFreqArr = freqArr.ToArray();
        float[] firstAmpArr = ampArr.ToArray();
        
        arraySize = freqArr.Count;
        int[] outFreqArray = new int[200];
        float[] outAmpArray = new float[200];
        while (true)
        {
            m_iirFilter.GetNthOctaveResp((uint)m_SamplingRate, nthOrder, arraySize, ref firstFreqArr,
                ref firstAmpArr, ref limitedFreqArray, ref outFreqArray, ref outAmpArray);
            if (limitedFreqArray == freqResp.Length)
            {
                break;
            }
            else
            {
                if (nthOrder == (int)NTHORDER.THIRD)
                {
                    nthOrder = (int)NTHORDER.SIXTH;
                    continue;
                }
                else if (nthOrder == (int)NTHORDER.SIXTH)
                {
                    nthOrder = (int)NTHORDER.TWELVETH;
                    continue;
                }
                else if (nthOrder == (int)NTHORDER.TWELVETH)
                {
                    nthOrder = (int)NTHORDER.TWENTYFOURTH;
                    continue;
                }
                else //nthOrder == (int)NTHORDER.TWENTYFOURTH
                {
                    nthOrder = (int)NTHORDER.LINEAR;
                    break;
                }
            }
        }
        return (NTHORDER)nthOrder;
    }

    /// <summary>
    /// Each equalizer point edit runs a Yule Walker design with the new points.
    /// </summary>
    protected void m_equalizerCtl_FreqAmplitudeValuesChanged(uint[] freqArray, float[] ampArray)
    {
        UpdateIIRDesigner(freqArray, ampArray, false, null, null, null);
    }
    
    /// <summary>
    /// Applies a new stage count. It rewrites NumBiquadStages and its linked sequences in the XML,
    /// re-reads the resized coefficients and redraws. Parametric bands are resized and recomputed,
    /// otherwise the band data is reset. An edit made outside initialization marks the data
    /// modified and raises the event.
    /// </summary>
    void m_stageComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (false == byPassStageChange)
        {
            m_iirStage = Int16.Parse(m_stageComboBox.Text);
            if (m_vers == Version.IIR8660)
            {
                XmlNode nodeNumBiQuadStg = m_iirParamNode.SelectSingleNode("CONFIG_ELEMENT[@name='NumBiquadStages']");
                // Linked values are updated first, so FilterCoeffs and NumShiftFactor already hold
                // five and one entries per stage before UpdateCoeffsFromCalData_8k reads them. New
                // entries carry the link's default value.
                UpdateAllLinkedValues(m_iirStage.ToString(), nodeNumBiQuadStg);
                ((XmlElement)nodeNumBiQuadStg).SetAttribute("value", m_iirStage.ToString());
                UpdateCoeffsFromCalData_8k();
            }
            else if (m_vers == Version.IIR8960)
            {
                XmlNode nodeNumBiQuadStg = m_iirParamNode.SelectSingleNode("CONFIG_ELEMENT_SEQUENCE/STRUCT/" +
                    "STRUCT_ELEMENT[@name='NumBiquadStages']");
                if (nodeNumBiQuadStg == null)
                {
                    nodeNumBiQuadStg = m_iirParamNode.SelectSingleNode("STRUCT_ELEMENT[@name='NumBiquadStages']");
                }
                UpdateAllLinkedValues(m_iirStage.ToString(), nodeNumBiQuadStg);
                ((XmlElement)nodeNumBiQuadStg).SetAttribute("value", m_iirStage.ToString());
                UpdateCoeffsFromCalData_8k();
            }
            this.UpdateRespGraphicForCoeffs();
            if (m_isParametric)
            {
                UpdatePEQBands();
                Refresh_Peq(false);
            }
            else
            {
                // In the equalizer view, the band data is rebuilt for the new count so that a
                // later switch to parametric starts from matching sizes.
                m_PEdata = new PEData(m_iirStage);
            }
            if (initializing == false)
            {
                _dataIsModified = true;
                RaiseDataChangedEvent();
                this.m_dataHasBeenSet = false;
            }
        }
        else
        {
            byPassStageChange = false;
        }
    }
    /// <summary>
    /// Pushes the stage count and rate into PEQCtl, so the band editor offers one band per stage
    /// and limits frequencies to the current Nyquist.
    /// </summary>
    protected void UpdatePEQBands()
    {
        m_PEQdata.m_MBNumBands = (ushort)m_iirStage;
        m_PEQdata.m_SampleRate = (uint)this.m_SamplingRate;
        PEQCtl.UpdatePEQControl(m_PEQdata);
    }
    /// <summary>
    /// A new rate changes only the axis, the equalizer and the computed response. Coefficients are
    /// kept. For voice modules, 8000 selects narrowband and 16000 wideband, while other rates keep
    /// the previous band.
    /// </summary>
    void m_sampleRateComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        m_SamplingRate = Int32.Parse(m_sampleRateComboBox.SelectedItem.ToString());
        m_graphCtl.XMax = m_SamplingRate / 2d;
        m_equalizerCtl.SamplingRate = m_SamplingRate;
        if (m_isVoiceIIR)
        {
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
        }
        UpdateRespGraphicForCoeffs();
        if (m_isParametric)
        {
            UpdatePEQBands();
        }
    }
    /// <summary>
    /// Clears the holder's pending-help flag, then raises help with the keyword for the control
    /// under the mouse. The keyword is null when nothing matches.
    /// </summary>
    private void IIRSpecView_HelpRequested(object sender, HelpEventArgs hlpevent)
    {
        _specViewHolder.ClearHelpRequestedFlag();
        Point pt = new Point();
        pt = hlpevent.MousePos;
        Point mousePoint = new Point(pt.X,hlpevent.MousePos.Y);
        string controlPath = GetControlPathForPoint(mousePoint);
        string helpKeyword = GetHelpKeyword(controlPath);
        _specViewHolder.RaiseHelpRequestedEvent(helpKeyword);
    }
    /// <summary>
    /// Loads a measured response from a .exp file. It keeps the raw data, picks an octave order,
    /// interpolates to 1 Hz when linear, offsets it relative to the mask when one is set, and draws
    /// the measured, mask and simulated curves. It then sets a Y range.
    /// </summary>
    private void m_LoadRespToolItem_Click(object sender, EventArgs e)
    {
        OpenFileDialog openFile = new OpenFileDialog();
        openFile.Filter = "exp files|*.exp";
        if (openFile.ShowDialog() != DialogResult.OK)
            return;
        // FlagLoad makes the next Y-range change copy the range to the equalizer once. Both
        // auto-scale boxes are shown unchecked.
        this.FlagLoad = true;
        this.AutoYAxisScaling.Visible = true;
        m_equalizerCtl.AutoYAxisScaling.Visible = true;
        AutoYAxisScaling.Checked = false;
        m_equalizerCtl.AutoYAxisScaling.Checked = false;
        StreamReader sr = new StreamReader(openFile.FileName);
        double[] freqArr = null;
        double[] ampArr = null;
        Audio_Analyzer_Format audioFormat = Audio_Analyzer_Format.NONE;
        // A failed parse stops here, before any stored data or curve is touched.
        if (ExpParser.Parse(sr.ReadToEnd(), ref freqArr, ref ampArr, ref audioFormat) == false)
        {
            MessageBox.Show("Parsing Failed");
            return;
        }
        m_lstOrgInitialRespFreqArr.Clear();
        m_lstOrgInitialRespFreqArr.AddRange(freqArr);
        m_lstOrgInitialRespGainArr.Clear();
        m_lstOrgInitialRespGainArr.AddRange(ampArr);
        // Only voice modules detect an octave grid from the file. Other modules always use the
        // linear 1 Hz path.
        if (m_isVoiceIIR)
        {
            OCTAVEORDER = DetermineNthOrder(freqArr, ampArr);
        }
        else
        {
            OCTAVEORDER = NTHORDER.LINEAR;
        }
        if (OCTAVEORDER == NTHORDER.LINEAR)
        {
            int stepValue = 1;
            ApplyLinearInterpolation(stepValue, ref freqArr, ref ampArr);
        }
        Graph upperMaskGraph, lowerMaskGraph, initialRespGraph;
        upperMaskGraph = null; lowerMaskGraph = null; initialRespGraph = null;

        List<double> iirRelFreq; List<double> iirRelGain;
        upperMaskGraph = m_IIRUpperMask;
        lowerMaskGraph = m_IIRLowerMask;
        initialRespGraph = m_IIRInitialRespGraph;
        m_IIRUpperMask.ClearPoints();
        m_IIRLowerMask.ClearPoints();
        m_IIRInitialRespGraph.ClearPoints();
        m_lstRelFreqArr.Clear();
        m_lstRelGainArr.Clear();
        iirRelFreq = m_lstRelFreqArr;
        iirRelGain = m_lstRelGainArr;

        if (m_iirMask != null)
        {
            List<uint> maskFreqArr = new List<uint>();
            List<float> maskLimitArr = new List<float>();
            try
            {
                if (m_blnDesignTxPath)
                {
                    m_iirMask.GetSendPathAvgLimitValues(ref maskFreqArr, ref maskLimitArr);
                }
                else
                {
                    m_iirMask.GetReceivePathAvgLimitValues(ref maskFreqArr, ref maskLimitArr);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error");
                return;
            }
            List<float> diffArr = new List<float>();
            float minVal = 0;
            float maxVal = 0;
            if (m_isVoiceIIR && (m_iirMask != null))
            {
                if (m_blnDesignTxPath)
                {
                    // With a voice mask, the comparison band becomes the first and last
                    // lower-limit frequency of the active path.
                    lowbandVoc = m_iirMask.send_lower_limit.Frequency[0];
                    highbandVoc = m_iirMask.send_lower_limit.Frequency[m_iirMask.send_lower_limit.Frequency.Count - 1];
                }
                else
                {
                    lowbandVoc = m_iirMask.recieve_lower_limit.Frequency[0];
                    highbandVoc = m_iirMask.recieve_lower_limit.Frequency[m_iirMask.recieve_lower_limit.Frequency.Count - 1];
                }
            }
            for (int index = 0; index < (freqArr.GetLength(0)); index++)
            {
                // Only points strictly inside the band whose whole-Hz frequency appears in the
                // mask's list are compared. Every other point is ignored for the offset.
                if (freqArr[index] > lowbandVoc && freqArr[index] < highbandVoc)
                {
                    int refIndex = maskFreqArr.IndexOf((uint)freqArr[index]);
                    if (refIndex != -1)
                    {
                        if (Math.Abs((float)(ampArr[index] - maskLimitArr[refIndex])) < Math.Abs(minVal))
                        {
                            minVal = (float)ampArr[index] - maskLimitArr[refIndex];
                        }
                        // maxVal keeps the signed difference with the largest magnitude, so its
                        // sign shows whether the worst point lies above or below the mask.
                        if (Math.Abs((float)(ampArr[index] - maskLimitArr[refIndex])) > Math.Abs(maxVal))
                        {
                            maxVal = (float)ampArr[index] - maskLimitArr[refIndex];
                        }
                        diffArr.Add(Math.Abs((float)(ampArr[index] - maskLimitArr[refIndex])));
                    }
                }
            }
            diffArr.Sort();
            // The offset is the midpoint of the smallest and largest absolute difference. For
            // example, differences of 2, 5 and 8 dB give 5.
            float avgVal = (diffArr[0] + diffArr[diffArr.Count - 1]) / 2;
            for (int index = 0; index < (freqArr.GetLength(0)); index++)
            {
                iirRelFreq.Add(freqArr[index]);
                // A response mostly above the mask is moved down by the offset, otherwise it is
                // moved up. For example a worst difference of +8 and an offset of 5 subtracts 5 dB
                // from every point.
                if (Math.Sign(maxVal) > 0)
                {
                    iirRelGain.Add(ampArr[index] - avgVal);
                }
                else
                {
                    iirRelGain.Add(ampArr[index] + avgVal);
                }
            }
            upperMaskGraph.ClearPoints();
            lowerMaskGraph.ClearPoints();
            MaskParameter upperMask = null;
            MaskParameter lowerMask = null;
            int minYValue = 0;
            if (m_blnDesignTxPath)
            {
                upperMask = m_iirMask.send_upper_limit;
                lowerMask = m_iirMask.send_lower_limit;
                minYValue = m_iirMask.SendGraphicParam.Minimum;
            }
            else
            {
                upperMask = m_iirMask.recieve_upper_limit;
                lowerMask = m_iirMask.recieve_lower_limit;
                minYValue = m_iirMask.RecieveGraphicParam.Minimum;
            }
            // Mask curves are redrawn here only for masks marked as loaded. The lower limit gets
            // extra points at minYValue at both ends, so it closes down to the axis floor.
            if (m_blnIsMaskLoadedFromEditor)
            {
                for (int index = 0; index < upperMask.Frequency.Count; index++)
                {
                    upperMaskGraph.AddPoint(new PlotPoint(upperMask.Frequency[index], upperMask.Limit[index]));
                }

                lowerMaskGraph.AddPoint(new PlotPoint(lowerMask.Frequency[0], minYValue));
                for (int index = 0; index < lowerMask.Frequency.Count; index++)
                {
                    lowerMaskGraph.AddPoint(new PlotPoint(lowerMask.Frequency[index], lowerMask.Limit[index]));
                }
                lowerMaskGraph.AddPoint(new PlotPoint(lowerMask.Frequency[lowerMask.Frequency.Count - 1], minYValue));
            }
            
        }
        else
        {
            for (int index = 0; index < (freqArr.GetLength(0)); index++)
            {
                iirRelFreq.Add(freqArr[index]);
                iirRelGain.Add(ampArr[index]);
            }
        }
        double[] tmpfreqArray = iirRelFreq.ToArray();
        double[] tmpampArray = iirRelGain.ToArray();
        FillLinearResponse(initialRespGraph, tmpfreqArray, tmpampArray);
        m_lstInitialRespFreqArr.Clear();
        m_lstInitialRespGainArr.Clear();
        m_lstInitialRespFreqArr.AddRange(tmpfreqArray);
        m_lstInitialRespGainArr.AddRange(tmpampArray);
        m_IIRSimRespGraph.ClearPoints();

        Graph simRespGraph = m_IIRSimRespGraph;
        List<double> tmpIIRRelFreq = m_lstRelFreqArr;
        List<double> tmpIIRRelGain = m_lstRelGainArr;
        List<double> freqOfFilterResp = m_lstFreqOfFilterResp;
        List<double> gainOfFilterResp = m_lstGainOfFilterResp;
        double[] freqArray = freqOfFilterResp.ToArray();
        double[] ampArray = gainOfFilterResp.ToArray();
        // The filter response is smoothed at the same order as the measured data, so both use one
        // frequency grid and can be added index by index.
        FillNthOctaveResponse(m_IIRGraph, ref freqArray, ref ampArray);
        freqOfFilterResp.Clear();
        freqOfFilterResp.AddRange(freqArray);
        gainOfFilterResp.Clear();
        gainOfFilterResp.AddRange(ampArray);
        List<double> freqOfFilterOnly = new List<double>();
        List<double> ampOfFilterOnly = new List<double>();
        if (OCTAVEORDER == NTHORDER.LINEAR)
        {
            for (int index = 0; index < tmpIIRRelFreq.Count; index++)
            {
                // The lookup casts the measured frequency to whole Hz and needs an exact match in
                // the filter grid. For example 100.5 Hz uses the filter gain at 100.0 and is
                // plotted at 100.5.
                int indexVal = freqOfFilterResp.IndexOf((uint)tmpIIRRelFreq[index]);
                if (indexVal != -1)
                {
                    freqOfFilterOnly.Add(tmpIIRRelFreq[index]);
                    ampOfFilterOnly.Add(tmpIIRRelGain[index] + gainOfFilterResp[indexVal]);
                    simRespGraph.AddPoint(new PlotPoint(tmpIIRRelFreq[index],
                        (tmpIIRRelGain[index] + gainOfFilterResp[indexVal])));
                }
            }
        }
        else
        {
            // The smoothed grids must have equal lengths for index-by-index addition. If they
            // differ, the user is told and the frequency lookup is used instead.
            if (m_lstInitialRespFreqArr.Count != freqOfFilterResp.Count)
            {
                MessageBox.Show("There is some problem with the Nth Octave calculation");
                for (int index = 0; index < tmpIIRRelFreq.Count; index++)
                {
                    int indexVal = freqOfFilterResp.IndexOf((uint)tmpIIRRelFreq[index]);
                    if (indexVal != -1)
                    {
                        freqOfFilterOnly.Add(tmpIIRRelFreq[index]);
                        ampOfFilterOnly.Add(tmpIIRRelGain[index] + gainOfFilterResp[indexVal]);
                        simRespGraph.AddPoint(new PlotPoint(tmpIIRRelFreq[index],
                            (tmpIIRRelGain[index] + gainOfFilterResp[indexVal])));
                    }
                }
            }
            else
            {
                for (int index = 0; index < m_lstInitialRespFreqArr.Count; index++)
                {
                    freqOfFilterOnly.Add(m_lstInitialRespFreqArr[index]);
                    ampOfFilterOnly.Add(m_lstInitialRespGainArr[index] +
                        gainOfFilterResp[index]);
                    simRespGraph.AddPoint(new PlotPoint(m_lstInitialRespFreqArr[index],
                        (m_lstInitialRespGainArr[index] + gainOfFilterResp[index])));
                }
            }
        }
        // Without a mask, the Y range spans the measured, simulated and EQ gains, rounded up, with
        // one dB added on each side. For example -7.3 and 5.2 give -8 and 7. With a mask the range
        // is fixed at -21 to 12 dB.
        if (m_iirMask == null)
        {
            double minValAmp = 0;
            double maxValAmp = 0;
            for (int index = 0; index < m_lstInitialRespGainArr.Count; index++)
            {
                if (m_lstInitialRespGainArr[index] < minValAmp)
                {
                    minValAmp = m_lstInitialRespGainArr[index];
                }
                if (m_lstInitialRespGainArr[index] > maxValAmp)
                {
                    maxValAmp = m_lstInitialRespGainArr[index];
                }
            }
            for (int index = 0; index < ampOfFilterOnly.Count; index++)
            {
                if (ampOfFilterOnly[index] < minValAmp)
                {
                    minValAmp = ampOfFilterOnly[index];
                }
                if (ampOfFilterOnly[index] > maxValAmp)
                {
                    maxValAmp = ampOfFilterOnly[index];
                }
            }
            for (int index = 0; index < m_lstEQGrainArr.Count; index++)
            {
                if (m_lstEQGrainArr[index] < minValAmp)
                {
                    minValAmp = m_lstEQGrainArr[index];
                }
                if (m_lstEQGrainArr[index] > maxValAmp)
                {
                    maxValAmp = m_lstEQGrainArr[index];
                }
            }
            minValAmp = Math.Ceiling(minValAmp) - 1;
            maxValAmp = Math.Ceiling(maxValAmp) + 1;
            m_graphCtl.SetYAxisRange(minValAmp, maxValAmp);
        }
        else
        {
            m_graphCtl.SetYAxisRange(-21, 12);  
        }
        m_blnIsInitialRespLoaded = true;
        unloadInitialResponseToolStripMenuItem.Enabled = m_blnIsInitialRespLoaded;
        m_graphCtl.Refresh();
    }
    /// <summary>
    /// Fills gaps between points with straight-line values every stepValue Hz and keeps the
    /// original points. For example 100 Hz at 0 dB and 104 Hz at 4 dB add 101, 102 and 103 at 1, 2
    /// and 3 dB. The arrays are replaced through ref.
    /// </summary>
    private void ApplyLinearInterpolation(int stepValue, ref double[] freqArr, ref double[] gainArr)
    {
        List<double> outputFreq = new List<double>();
        List<double> outputGain = new List<double>();
        for (int i = 0; i < freqArr.Length; i++)
        {
            double tmpDouble = 0;
            double tmpDouble1 = 0;
            outputFreq.Add(freqArr[i]);
            outputGain.Add(gainArr[i]);
            if (i == freqArr.Length - 1)
                break;
            tmpDouble = freqArr[i] + stepValue;
            for (; (tmpDouble < freqArr[i + 1]); tmpDouble += stepValue)
            {
                tmpDouble1 = gainArr[i] + ((gainArr[i + 1] - gainArr[i]) * ((tmpDouble - freqArr[i]) / (freqArr[i + 1] - freqArr[i])));
                outputFreq.Add(tmpDouble);
                outputGain.Add(tmpDouble1);
            }
        }
        freqArr = null; gainArr = null;
        freqArr = outputFreq.ToArray();
        gainArr = outputGain.ToArray();
    }

    /// <summary>
    /// Rebuilds the measured, mask and simulated curves from the stored raw response. It does what
    /// the file loader does without reading a file, and it leaves FlagLoad, the auto-scale boxes
    /// and the unload item as they are. It is called after mask changes.
    /// </summary>
    protected void ReloadInitialResp()
    {
        double[] freqArr = m_lstOrgInitialRespFreqArr.ToArray();
        double[] ampArr = m_lstOrgInitialRespGainArr.ToArray();
        if (m_isVoiceIIR)
        {
            // The octave order is detected again from the raw data, so the smoothing matches what
            // a fresh load would choose.
            OCTAVEORDER = DetermineNthOrder(freqArr, ampArr);
        }
        else
        {
            OCTAVEORDER = NTHORDER.LINEAR;
        }
        if (OCTAVEORDER == NTHORDER.LINEAR)
        {
            int stepValue = 1;
            ApplyLinearInterpolation(stepValue, ref freqArr, ref ampArr);
        }
        Graph upperMaskGraph, lowerMaskGraph, initialRespGraph;
        upperMaskGraph = null; lowerMaskGraph = null; initialRespGraph = null;

        List<double> iirRelFreq; List<double> iirRelGain;
        upperMaskGraph = m_IIRUpperMask;
        lowerMaskGraph = m_IIRLowerMask;
        initialRespGraph = m_IIRInitialRespGraph;
        m_lstRelFreqArr.Clear();
        m_lstRelGainArr.Clear();
        iirRelFreq = m_lstRelFreqArr;
        iirRelGain = m_lstRelGainArr;

        if (m_iirMask != null)
        {
            List<uint> maskFreqArr = new List<uint>();
            List<float> maskLimitArr = new List<float>();
            try
            {
                if (m_blnDesignTxPath)
                {
                    m_iirMask.GetSendPathAvgLimitValues(ref maskFreqArr, ref maskLimitArr);
                }
                else
                {
                    m_iirMask.GetReceivePathAvgLimitValues(ref maskFreqArr, ref maskLimitArr);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error");
                return;
            }
            List<float> diffArr = new List<float>();
            float minVal = 0;
            float maxVal = 0;
            // Changing the mask path or preset also moves the comparison band, so it is re-read
            // from the current lower limit.
            if (m_isVoiceIIR && (m_iirMask != null))
            {
                if (m_blnDesignTxPath)
                {
                    lowbandVoc = m_iirMask.send_lower_limit.Frequency[0];
                    highbandVoc = m_iirMask.send_lower_limit.Frequency[m_iirMask.send_lower_limit.Frequency.Count - 1];
                }
                else
                {
                    lowbandVoc = m_iirMask.recieve_lower_limit.Frequency[0];
                    highbandVoc = m_iirMask.recieve_lower_limit.Frequency[m_iirMask.recieve_lower_limit.Frequency.Count - 1];
                }
            }
            for (int index = 0; index < (freqArr.GetLength(0)); index++)
            {
                if (freqArr[index] > lowbandVoc && freqArr[index] < highbandVoc)
                {
                    int refIndex = maskFreqArr.IndexOf((uint)freqArr[index]);
                    if (refIndex != -1)
                    {
                        if (Math.Abs((float)(ampArr[index] - maskLimitArr[refIndex])) < Math.Abs(minVal))
                        {
                            minVal = (float)ampArr[index] - maskLimitArr[refIndex];
                        }
                        if (Math.Abs((float)(ampArr[index] - maskLimitArr[refIndex])) > Math.Abs(maxVal))
                        {
                            maxVal = (float)ampArr[index] - maskLimitArr[refIndex];
                        }
                        diffArr.Add(Math.Abs((float)(ampArr[index] - maskLimitArr[refIndex])));
                    }
                }
            }
            diffArr.Sort();
            // The offset is computed the same way as on load, but against the mask now held, so
            // switching presets shifts the curve again.
            float avgVal = (diffArr[0] + diffArr[diffArr.Count - 1]) / 2;
            for (int index = 0; index < (freqArr.GetLength(0)); index++)
            {
                iirRelFreq.Add(freqArr[index]);
                if (Math.Sign(maxVal) > 0)
                {
                    iirRelGain.Add(ampArr[index] - avgVal);
                }
                else
                {
                    iirRelGain.Add(ampArr[index] + avgVal);
                }
            }
            upperMaskGraph.ClearPoints();
            lowerMaskGraph.ClearPoints();
            MaskParameter upperMask = null;
            MaskParameter lowerMask = null;
            int minYValue = 0;
            if (m_blnDesignTxPath)
            {
                upperMask = m_iirMask.send_upper_limit;
                lowerMask = m_iirMask.send_lower_limit;
                minYValue = m_iirMask.SendGraphicParam.Minimum;
            }
            else
            {
                upperMask = m_iirMask.recieve_upper_limit;
                lowerMask = m_iirMask.recieve_lower_limit;
                minYValue = m_iirMask.RecieveGraphicParam.Minimum;
            }
            // Mask curves are drawn here only when the mask is marked as loaded. LoadMask has
            // already drawn them before calling this method.
            if (m_blnIsMaskLoadedFromEditor)
            {
                for (int index = 0; index < upperMask.Frequency.Count; index++)
                {
                    upperMaskGraph.AddPoint(new PlotPoint(upperMask.Frequency[index], upperMask.Limit[index]));
                }

                lowerMaskGraph.AddPoint(new PlotPoint(lowerMask.Frequency[0], minYValue));
                for (int index = 0; index < lowerMask.Frequency.Count; index++)
                {
                    lowerMaskGraph.AddPoint(new PlotPoint(lowerMask.Frequency[index], lowerMask.Limit[index]));
                }
                lowerMaskGraph.AddPoint(new PlotPoint(lowerMask.Frequency[lowerMask.Frequency.Count - 1], minYValue));
            }

        }
        else
        {
            for (int index = 0; index < (freqArr.GetLength(0)); index++)
            {
                iirRelFreq.Add(freqArr[index]);
                iirRelGain.Add(ampArr[index]);
            }
        }
        double[] tmpfreqArray = iirRelFreq.ToArray();
        double[] tmpampArray = iirRelGain.ToArray();
        FillLinearResponse(initialRespGraph, tmpfreqArray, tmpampArray);
        m_lstInitialRespFreqArr.Clear();
        m_lstInitialRespGainArr.Clear();
        m_lstInitialRespFreqArr.AddRange(tmpfreqArray);
        m_lstInitialRespGainArr.AddRange(tmpampArray);
        m_IIRSimRespGraph.ClearPoints();

        Graph simRespGraph = m_IIRSimRespGraph;
        List<double> tmpIIRRelFreq = m_lstRelFreqArr;
        List<double> tmpIIRRelGain = m_lstRelGainArr;
        List<double> freqOfFilterResp = m_lstFreqOfFilterResp;
        List<double> gainOfFilterResp = m_lstGainOfFilterResp;
        double[] freqArray = freqOfFilterResp.ToArray();
        double[] ampArray = gainOfFilterResp.ToArray();
        FillNthOctaveResponse(m_IIRGraph, ref freqArray, ref ampArray);
        freqOfFilterResp.Clear();
        freqOfFilterResp.AddRange(freqArray);
        gainOfFilterResp.Clear();
        gainOfFilterResp.AddRange(ampArray);
        List<double> freqOfFilterOnly = new List<double>();
        List<double> ampOfFilterOnly = new List<double>();
        if (OCTAVEORDER == NTHORDER.LINEAR)
        {
            for (int index = 0; index < tmpIIRRelFreq.Count; index++)
            {
                int indexVal = freqOfFilterResp.IndexOf((uint)tmpIIRRelFreq[index]);
                if (indexVal != -1)
                {
                    freqOfFilterOnly.Add(tmpIIRRelFreq[index]);
                    ampOfFilterOnly.Add(tmpIIRRelGain[index] + gainOfFilterResp[indexVal]);
                    simRespGraph.AddPoint(new PlotPoint(tmpIIRRelFreq[index],
                        (tmpIIRRelGain[index] + gainOfFilterResp[indexVal])));
                }
            }
        }
        else
        {
            // If the smoothed lengths disagree, the user is told and frequencies are matched
            // individually instead.
            if (m_lstInitialRespFreqArr.Count != freqOfFilterResp.Count)
            {
                MessageBox.Show("There is some problem with the Nth Octave calculation");
                for (int index = 0; index < tmpIIRRelFreq.Count; index++)
                {
                    int indexVal = freqOfFilterResp.IndexOf((uint)tmpIIRRelFreq[index]);
                    if (indexVal != -1)
                    {
                        freqOfFilterOnly.Add(tmpIIRRelFreq[index]);
                        ampOfFilterOnly.Add(tmpIIRRelGain[index] + gainOfFilterResp[indexVal]);
                        simRespGraph.AddPoint(new PlotPoint(tmpIIRRelFreq[index],
                            (tmpIIRRelGain[index] + gainOfFilterResp[indexVal])));
                    }
                }
            }
            else
            {
                for (int index = 0; index < m_lstInitialRespFreqArr.Count; index++)
                {
                    freqOfFilterOnly.Add(m_lstInitialRespFreqArr[index]);
                    ampOfFilterOnly.Add(m_lstInitialRespGainArr[index] +
                        gainOfFilterResp[index]);
                    simRespGraph.AddPoint(new PlotPoint(m_lstInitialRespFreqArr[index],
                        (m_lstInitialRespGainArr[index] + gainOfFilterResp[index])));
                }
            }
        }
        // The Y range follows the same rule as on load: fitted to the data when there is no mask,
        // and -21 to 12 dB when there is one.
        if (m_iirMask == null)
        {
            double minValAmp = 0;
            double maxValAmp = 0;
            for (int index = 0; index < m_lstInitialRespGainArr.Count; index++)
            {
                if (m_lstInitialRespGainArr[index] < minValAmp)
                {
                    minValAmp = m_lstInitialRespGainArr[index];
                }
                if (m_lstInitialRespGainArr[index] > maxValAmp)
                {
                    maxValAmp = m_lstInitialRespGainArr[index];
                }
            }
            for (int index = 0; index < ampOfFilterOnly.Count; index++)
            {
                if (ampOfFilterOnly[index] < minValAmp)
                {
                    minValAmp = ampOfFilterOnly[index];
                }
                if (ampOfFilterOnly[index] > maxValAmp)
                {
                    maxValAmp = ampOfFilterOnly[index];
                }
            }
            for (int index = 0; index < m_lstEQGrainArr.Count; index++)
            {
                if (m_lstEQGrainArr[index] < minValAmp)
                {
                    minValAmp = m_lstEQGrainArr[index];
                }
                if (m_lstEQGrainArr[index] > maxValAmp)
                {
                    maxValAmp = m_lstEQGrainArr[index];
                }
            }
            minValAmp = Math.Ceiling(minValAmp) - 1;
            maxValAmp = Math.Ceiling(maxValAmp) + 1;
            m_graphCtl.SetYAxisRange(minValAmp, maxValAmp);
        }
        else
        {
            m_graphCtl.SetYAxisRange(-21, 12);
        }
        m_blnIsInitialRespLoaded = true;        
        m_graphCtl.Refresh();
    }
    
    /// <summary>
    /// Loads a .msk file into the current mask, or into a new one sized to Nyquist. On failure the
    /// error is shown and the combo is left alone. The preset combo's handler is detached while the
    /// combo is moved to the Custom entry, so that selection does not open the dialog again.
    /// </summary>
    private void m_toolStripLoadMask_Click(object sender, EventArgs e)
    {
        OpenFileDialog mskFileDlg = new OpenFileDialog();
        mskFileDlg.Filter = "Mask File(*.msk)|*.msk";
        if (mskFileDlg.ShowDialog() == DialogResult.OK)
        {
            if (m_iirMask == null)
            {
                m_iirMask = new Mask(this.m_SamplingRate / 2);
            }
            try
            {
                m_iirMask.LoadFromFile(mskFileDlg.FileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error");
                return;
            }
            m_preMaskComboBox.SelectedIndexChanged -= m_preMaskComboBox_SelectedIndexChanged;
            if (this.m_devType == MODULE_TYPE.TX)
            {
                m_preMaskComboBox.SelectedItem = PreMaskType.Custom;
            }
            else if (this.m_devType == MODULE_TYPE.RX)
            {
                m_preMaskComboBox.SelectedItem = PreMaskType.Custom;
            }
            else
            {
                // For device types other than TX and RX, a file mask is treated as a send mask.
                m_blnDesignTxPath = true;
                m_preMaskComboBox.SelectedItem = PreMaskType.Send_Custom;
            }

            this.m_blnIsMaskLoadedFromEditor = true;
            m_preMaskComboBox.SelectedIndexChanged += m_preMaskComboBox_SelectedIndexChanged;
            LoadMask();
        }
    }
    /// <summary>
    /// Draws the active path's upper and lower limits, then rebuilds a loaded response against
    /// them. All four limit lists must be non-empty, otherwise "Invalid Mask" is shown and nothing
    /// is redrawn. TX and RX force their own path here, while other types keep the path chosen
    /// earlier.
    /// </summary>
    private void LoadMask()
    {
        if (m_iirMask == null)
        {
            return;
        }
        if ((m_iirMask.send_lower_limit.Frequency.Count == 0) ||
            (m_iirMask.send_upper_limit.Frequency.Count == 0) ||
            (m_iirMask.recieve_lower_limit.Frequency.Count == 0) ||
            (m_iirMask.recieve_upper_limit.Frequency.Count == 0))
        {           
            MessageBox.Show("Invalid Mask", "Error");
            return;
        }
        if ((m_iirMask.send_lower_limit.Limit.Count == 0) ||
            (m_iirMask.send_upper_limit.Limit.Count == 0) ||
            (m_iirMask.recieve_lower_limit.Limit.Count == 0) ||
            (m_iirMask.recieve_upper_limit.Limit.Count == 0))
        {
            MessageBox.Show("Invalid Mask", "Error");
            return;
        }
        int sendMinYValue = m_iirMask.SendGraphicParam.Minimum;
        int recMinYValue = m_iirMask.RecieveGraphicParam.Minimum;
        m_IIRUpperMask.ClearPoints();
        m_IIRLowerMask.ClearPoints();
        if (this.m_devType == MODULE_TYPE.TX)
        {
            m_blnDesignTxPath = true;
        }
        else if (this.m_devType == MODULE_TYPE.RX)
        {
            m_blnDesignTxPath = false;
        }
        if (m_blnDesignTxPath)
        {
            // Both limits are drawn as closed shapes, with a point at the path's minimum Y before
            // the first frequency and after the last.
            m_IIRUpperMask.AddPoint(new PlotPoint(m_iirMask.send_upper_limit.Frequency[0], sendMinYValue));
            for (int i = 0; i < m_iirMask.send_upper_limit.Frequency.Count; i++)
            {
                m_IIRUpperMask.AddPoint(new PlotPoint(m_iirMask.send_upper_limit.Frequency[i],
                    m_iirMask.send_upper_limit.Limit[i]));
            }
            m_IIRUpperMask.AddPoint(new PlotPoint(m_iirMask.send_upper_limit.
                Frequency[m_iirMask.send_upper_limit.Frequency.Count - 1], sendMinYValue));

            m_IIRLowerMask.AddPoint(new PlotPoint(m_iirMask.send_lower_limit.Frequency[0], sendMinYValue));
            for (int i = 0; i < m_iirMask.send_lower_limit.Frequency.Count; i++)
            {
                m_IIRLowerMask.AddPoint(new PlotPoint(m_iirMask.send_lower_limit.Frequency[i],
                    m_iirMask.send_lower_limit.Limit[i]));
            }
            m_IIRLowerMask.AddPoint(new PlotPoint(m_iirMask.send_lower_limit.
                Frequency[m_iirMask.send_lower_limit.Frequency.Count - 1], sendMinYValue));
        }
        else
        {
            m_IIRUpperMask.AddPoint(new PlotPoint(m_iirMask.recieve_upper_limit.Frequency[0],
                recMinYValue));
            for (int i = 0; i < m_iirMask.recieve_upper_limit.Frequency.Count; i++)
            {
                m_IIRUpperMask.AddPoint(new PlotPoint(m_iirMask.recieve_upper_limit.Frequency[i],
                    m_iirMask.recieve_upper_limit.Limit[i]));
            }
            m_IIRUpperMask.AddPoint(new PlotPoint(m_iirMask.recieve_upper_limit.
                Frequency[m_iirMask.recieve_upper_limit.Frequency.Count - 1], recMinYValue));

            m_IIRLowerMask.AddPoint(new PlotPoint(m_iirMask.recieve_lower_limit.Frequency[0],
                recMinYValue));
            for (int i = 0; i < m_iirMask.recieve_lower_limit.Frequency.Count; i++)
            {
                m_IIRLowerMask.AddPoint(new PlotPoint(m_iirMask.recieve_lower_limit.Frequency[i],
                    m_iirMask.recieve_lower_limit.Limit[i]));
            }
            m_IIRLowerMask.AddPoint(new PlotPoint(m_iirMask.recieve_lower_limit.
                Frequency[m_iirMask.recieve_lower_limit.Frequency.Count - 1], recMinYValue));
        }
        // The measured and simulated curves and the relative arrays are cleared before the reload,
        // so nothing derived from the old mask remains.
        m_IIRSimRespGraph.ClearPoints();
        m_IIRInitialRespGraph.ClearPoints();
        m_lstRelFreqArr.Clear();
        m_lstRelGainArr.Clear();
        if (m_blnIsInitialRespLoaded == true)
        {
            ReloadInitialResp();            
        }
        m_graphCtl.Refresh();
    }

    /// <summary>
    /// Opens the mask editor at the current rate, starting from the current mask if there is one.
    /// On OK the editor's mask replaces it and is drawn. For voice modules the preset combo is
    /// moved to the Custom entry with its handler detached.
    /// </summary>
    private void m_toolStripMaskEditor_Click(object sender, EventArgs e)
    {
        MaskEditor editor = new MaskEditor(false, this.m_SamplingRate);
        if (m_iirMask != null)
        {
            editor.MaskValue = m_iirMask;
        }
        if (editor.ShowDialog() == DialogResult.OK)
        {
            if (m_isVoiceIIR)
            {
                m_preMaskComboBox.SelectedIndexChanged -= m_preMaskComboBox_SelectedIndexChanged;
                if (this.m_devType == MODULE_TYPE.TX)
                {
                    m_preMaskComboBox.SelectedItem = PreMaskType.Custom;
                }
                else if (this.m_devType == MODULE_TYPE.RX)
                {
                    m_preMaskComboBox.SelectedItem = PreMaskType.Custom;
                }
                else
                {
                    m_blnDesignTxPath = true;
                    m_preMaskComboBox.SelectedItem = PreMaskType.Send_Custom;
                }
                m_preMaskComboBox.SelectedIndexChanged += m_preMaskComboBox_SelectedIndexChanged;
            }
            this.m_blnIsMaskLoadedFromEditor = true;
            m_iirMask = editor.MaskValue;
            LoadMask();
        }
    }
    private void tsbExportCoefficients_Click(object sender, EventArgs e)
    {
        SaveFileDialog saveFileDlg = new SaveFileDialog();
        saveFileDlg.Filter = "CSV File(*.csv)|*.csv";
        if (saveFileDlg.ShowDialog() == DialogResult.OK)
        {
            try
            {
                StreamWriter stream = new StreamWriter(saveFileDlg.FileName);
                stream.Write(GetExportedCoeffCSVString());
                stream.Close();
            }
            catch (Exception)
            {
                MessageBox.Show("Error in saving the file " + saveFileDlg.FileName, "Error");
            }
        }
    }
    /// <summary>
    /// Builds the coefficient CSV. It has a title line, "Order," with the stage count (coefficient
    /// count / 5), a b0..a2 header, then one row of five hex values per stage, followed by a
    /// ShiftFactors section with one decimal value per line. SetImportedCoeffCSVString reads this
    /// same layout.
    /// </summary>
    private string GetExportedCoeffCSVString()
    {
        List<int> iirCoeffs = null;        
        iirCoeffs = m_intDesignIIRCoeff;        
        string detCoeffFileContent = "";
        detCoeffFileContent += "IIR Coefficients\r\n";
        detCoeffFileContent += "Order," + iirCoeffs.Count / 5 + "\r\n";
        detCoeffFileContent += "b0,b1,b2,a1,a2";
        for (int index = 0; index < iirCoeffs.Count; index++)
        {
            if (index % 5 == 0)
            {
                detCoeffFileContent += "\r\n";
            }
            detCoeffFileContent += "0x" + iirCoeffs[index].ToString("x");
            if (index % 5 != 4) // Inserting Comma except 4th(5th) numerical
            {
                detCoeffFileContent += ",";
            }
        }

        List<ushort> shiftFactors = m_shiftFactor;
        detCoeffFileContent += "\r\n\r\nShiftFactors\r\n";
        foreach (ushort factor in shiftFactors)
        {
            detCoeffFileContent += factor.ToString() + "\r\n";
        }
        return detCoeffFileContent;
    }
    /// <summary>
    /// Reads a coefficient CSV. Blanks are removed, and the ShiftFactors section is split off (12
    /// is the length of that word). Coefficient rows follow the last b0 or a1 header and are stored
    /// as b0, b1, b2, a1, a2. The import applies only when the row count equals the current stage
    /// count; otherwise it returns false.
    /// </summary>
    private bool SetImportedCoeffCSVString(string content)
    {
        string[] content_line = null;        
        content = Regex.Replace(content, " +|\\t", "");//Ignore blanks
        string content_ShiftFactor = "";
        bool shiftFactorIsPrepared = false;
        if (content.Contains("ShiftFactors"))
        {
            int idx = content.IndexOf("ShiftFactors");
            content_ShiftFactor = content.Substring(idx + 12);
            content = content.Remove(idx);
            shiftFactorIsPrepared = true;
        }

        if (content.Contains("\r\n"))
        {
            // Lines are split on CRLF when present and on LF otherwise.
            content_line = content.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
        }
        else if (content.Contains("\n"))
        {
            content_line = content.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
        }                
        int numBiqStages = 0;        
        bool IIRisFrontChain = true;//Specify if the front chain or the end chain iir captured
        List<int> iirCoeffFroImprt = new List<int>();
        foreach (string line in content_line)
        {
            if ((!line.StartsWith("IIR")) && (!line.StartsWith("Order")))
            {
                if (line.StartsWith("b0"))
                {
                    IIRisFrontChain = true;
                }
                else if (line.StartsWith("a1"))
                {
                    IIRisFrontChain = false;
                }
                else
                {
                    // Every line that is not a title or header counts as a stage row and must hold
                    // exactly five values, or the import stops with an exception that the caller
                    // shows.
                    numBiqStages++;
                    string[] coeffs = line.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);                    
                    if (coeffs.Length != 5)
                    {
                        throw new Exception("This line of coeffs: \r\n" + line + "\r\nhas wrong format. Must be 5 coeffs per line.");
                    }
                    if (IIRisFrontChain)//Front Chain
                    {
                        // Each value's first two characters are dropped before hex parsing. For
                        // example "0x40000000" becomes 1073741824.
                        iirCoeffFroImprt.Add(Int32.Parse(coeffs[0].Substring(2), NumberStyles.HexNumber));
                        iirCoeffFroImprt.Add(Int32.Parse(coeffs[1].Substring(2), NumberStyles.HexNumber));
                        iirCoeffFroImprt.Add(Int32.Parse(coeffs[2].Substring(2), NumberStyles.HexNumber));
                        iirCoeffFroImprt.Add(Int32.Parse(coeffs[3].Substring(2), NumberStyles.HexNumber));
                        iirCoeffFroImprt.Add(Int32.Parse(coeffs[4].Substring(2), NumberStyles.HexNumber));
                    }
                    else
                    {
                        // Under an a1 header, the row order is a1, a2, b0, b1, b2. The three b
                        // values are stored first so the list keeps its b0..a2 layout.
                        iirCoeffFroImprt.Add(Int32.Parse(coeffs[2].Substring(2), NumberStyles.HexNumber));
                        iirCoeffFroImprt.Add(Int32.Parse(coeffs[3].Substring(2), NumberStyles.HexNumber));
                        iirCoeffFroImprt.Add(Int32.Parse(coeffs[4].Substring(2), NumberStyles.HexNumber));
                        iirCoeffFroImprt.Add(Int32.Parse(coeffs[0].Substring(2), NumberStyles.HexNumber));
                        iirCoeffFroImprt.Add(Int32.Parse(coeffs[1].Substring(2), NumberStyles.HexNumber));
                    }
                }
            }
        }

        // The imported list replaces the working list as a whole, and the coefficient view is
        // rebuilt from it.
        if (iirCoeffFroImprt.Count > 0 && numBiqStages == m_iirStage)
        {
            m_intDesignIIRCoeff.Clear();
            m_intDesignIIRCoeff = iirCoeffFroImprt;
            m_lstIIRCoeff.Items.Clear();
            for (int j = 0; j < numBiqStages; j++)
            {
                m_lstIIRCoeff.Items.Add("Stage" + (j + 1));                
                m_lstIIRCoeff.Items[j].SubItems.Add("0x" + m_intDesignIIRCoeff[j * 5].ToString("x"));
                m_lstIIRCoeff.Items[j].SubItems.Add("0x" + m_intDesignIIRCoeff[j * 5 + 1].ToString("x"));
                m_lstIIRCoeff.Items[j].SubItems.Add("0x" + m_intDesignIIRCoeff[j * 5 + 2].ToString("x"));
                m_lstIIRCoeff.Items[j].SubItems.Add("0x" + m_intDesignIIRCoeff[j * 5 + 3].ToString("x"));
                m_lstIIRCoeff.Items[j].SubItems.Add("0x" + m_intDesignIIRCoeff[j * 5 + 4].ToString("x"));
            }
        }
        if (shiftFactorIsPrepared && numBiqStages == m_iirStage)
        {
            string[] shiftfactor_line = null;
            if (content_ShiftFactor.Contains("\r\n"))
            {
                shiftfactor_line = content_ShiftFactor.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            }
            else if (content.Contains("\n"))
            {
                shiftfactor_line = content_ShiftFactor.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
            }                        
            int j = 0;
            foreach (string line in shiftfactor_line)
            {
                try
                {
                    // The counter j advances for every shift-factor line, including ones that fail
                    // to parse, so a bad line leaves that stage's factor unchanged. Lines beyond
                    // the stage count are ignored.
                    UInt16 factor = UInt16.Parse(line);
                    if (j < m_iirStage)
                    {
                        this.m_shiftFactor[j] = factor;
                    }
                }
                catch (Exception)
                {

                }
                j++;
            }
        }
        // Returning false here skips the redraw, the modified flag and the change event, and the
        // coefficients and shift factors above were left as they were.
        if (numBiqStages != m_iirStage)
        {
            MessageBox.Show("The imported coeffes have different stage number with current ones. Cannot import these coeffs!", "Error!");
            return false;
        }
        // After a successful import the response is recomputed, the change event is raised (which
        // writes the new values into the XML through GetPayloadFromView), and EQ points are
        // derived from the new response.
        UpdateRespGraphicForCoeffs();
        _dataIsModified = true;
        RaiseDataChangedEvent();
        InitializeEQPoints();
        return true;
    }
    /// <summary>
    /// Reads exported EQ points. In the equalizer view, each "freq,gain" line becomes a point, and
    /// lines that fail to parse, such as the header, are skipped. In the parametric view, each line
    /// holds six band fields, and the line count must be the stage count plus one header line.
    /// </summary>
    private bool SetImportedEQPtsCSVString(string content)
    {
        string[] content_line = null;
        int cnt = 0;        
        content = Regex.Replace(content, " +|\\t", "");
        if (content.Contains("\r\n"))
        {
            content_line = content.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
        }
        else if (content.Contains("\n"))
        {
            content_line = content.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
        }
        List<uint> EQFreqArrFrmImprt = new List<uint>();
        List<float> EQGainArrFrmImprt = new List<float>();
        if (!m_isParametric)
        {
            foreach (string line in content_line)
            {
                string[] points = null;
                points = line.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                ushort freqPt = 0;
                float gainPt = 0;
                try
                {
                    freqPt = UInt16.Parse(points[0]);
                    gainPt = Single.Parse(points[1]);
                    EQFreqArrFrmImprt.Add(freqPt);
                    EQGainArrFrmImprt.Add(gainPt);
                }
                catch (Exception)
                {
                }
            }
            if (EQGainArrFrmImprt.Count != EQFreqArrFrmImprt.Count)
            {
                MessageBox.Show("The given csv file is in invalid format");
                return false;
            }
            // If the first or last frequency does not match the equalizer's range, the user may
            // allow snapping. For example with XMin 100 a file starting at 50 is changed to 100.
            if ((this.m_equalizerCtl.XMin != EQFreqArrFrmImprt[0]) ||
                (this.m_equalizerCtl.XMax != EQFreqArrFrmImprt[EQFreqArrFrmImprt.Count - 1]))
            {
                if (DialogResult.No == MessageBox.Show("The minimum or the maximum frequency " +
                       "point values in the given csv file, seems to be incompatible " +
                       "with the x-axis range of the equalizer control.\r\n" +
                       "Do you want to get it changed automatically?",
                       "Warning", MessageBoxButtons.YesNo))
                {
                    return false;
                }                
                EQFreqArrFrmImprt[0] = (ushort)m_equalizerCtl.XMin;
                EQFreqArrFrmImprt[EQFreqArrFrmImprt.Count - 1] = (ushort)m_equalizerCtl.XMax;
            }
            // The equalizer's point count is set before its data, so it matches the number of
            // imported pairs.
            this.m_equalizerCtl.FreqencyPoints = EQFreqArrFrmImprt.Count;
            this.m_equalizerCtl.SetEqualizerData(EQFreqArrFrmImprt.ToArray(), EQGainArrFrmImprt.ToArray(),true);
            _dataIsModified = true;
            RaiseDataChangedEvent();
            m_dataHasBeenSet = false;
            return true;
        }
        //Else, Paramentric type                 
        {
            PEData peD = new PEData(this.m_iirStage);
            // The minus one accounts for the header line. For example 5 stages need 6 lines.
            if ((content_line.Length - 1) != this.m_iirStage)
            {
                MessageBox.Show("Invalid csv file OR Stage count in the given CSV file, " +
                      "seems to be Imcompatible."
                      , "Error!");
                return false;
            }

            foreach (string line in content_line)
            {
                string[] points = null;
                points = line.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                ushort freqPt = 0;
                int gainPt = 0;
                float gainxpt = 0;
                bool enable = true;
                short type = 0;
                float Qfpt = 0;

                // Fields are frequency, pregain, gain, enable, filter type and Q. A line that
                // fails to parse, such as the header, does not advance cnt. A frequency above
                // Nyquist rejects the whole file.
                try
                {
                    freqPt = UInt16.Parse(points[0]);
                    gainPt = Int32.Parse(points[1]);
                    gainxpt = Single.Parse(points[2]);
                    enable = Boolean.Parse(points[3]);
                    type = Int16.Parse(points[4]);
                    Qfpt = Single.Parse(points[5]);
                    peD.m_MBFrePoints[cnt] = freqPt;
                    peD.m_MBGainPoints[cnt] = gainxpt;
                    peD.m_PreGain[cnt] = gainPt;
                    peD.m_FilterType[cnt] = type;
                    peD.m_bEnable[cnt] = enable;
                    double tmpQfpt = Qfpt;
                    peD.m_MBQFactor[cnt] = (float)tmpQfpt;
                    if (peD.m_MBFrePoints[cnt] > (m_SamplingRate / 2))
                    {
                        MessageBox.Show("Invalid csv file OR The minimum or the maximum frequency point values " +
                                           "in the given csv file, seems to be incompatible", "Error!");
                        return false;
                    }
                    cnt++;
                }
                catch (Exception)
                {

                }
            }
            // The bands are pushed into PEQCtl and then recomputed from the control, so the
            // coefficients come from the imported settings.
            PEQCtl.UpdateControlData(peD);
            Refresh_Peq(false);
            _dataIsModified = true;
            RaiseDataChangedEvent();
            this.m_dataHasBeenSet = false;
            return true;
        }
    }
    private void m_toolStripExpSimResp_Click(object sender, EventArgs e)
    {
        SaveFileDialog saveFileDlg = new SaveFileDialog();
        saveFileDlg.Filter = "CSV File(*.csv)|*.csv";
        if (saveFileDlg.ShowDialog() == DialogResult.OK)
        {
            try
            {
                StreamWriter stream = new StreamWriter(saveFileDlg.FileName);
                stream.Write(GetExportedSimulatedResponseCSVString());
                stream.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error in saving the file " + saveFileDlg.FileName + "\r\n" + ex.Message, "Error");
            }
        }
    }
    /// <summary>
    /// Writes each point of the simulated curve as "frequency,gain" under a header. The curve is
    /// empty unless a measured response is loaded.
    /// </summary>
    private string GetExportedSimulatedResponseCSVString()
    {
        string simRespFileContent = "";
        Graph simRespGraph = null;
        simRespGraph = m_IIRSimRespGraph;
        simRespFileContent += "Frequency (in Hz),Gain (in dB)\r\n";
        for (int index = 0; index < simRespGraph.m_pointsList.Count; index++)
        {
            simRespFileContent += simRespGraph.m_pointsList[index].X.ToString() + "," +
                simRespGraph.m_pointsList[index].Y.ToString();
            simRespFileContent += "\r\n";
        }
        return simRespFileContent;
    }
    private void m_toolStripExpEQPts_Click(object sender, EventArgs e)
    {
        SaveFileDialog saveFileDlg = new SaveFileDialog();
        saveFileDlg.Filter = "CSV File(*.csv)|*.csv";
        if (saveFileDlg.ShowDialog() == DialogResult.OK)
        {
            try
            {
                StreamWriter stream = new StreamWriter(saveFileDlg.FileName);
                stream.Write(GetEQPtsCSVString());
                stream.Close();
            }
            catch (Exception)
            {
                MessageBox.Show("Error in saving the file " + saveFileDlg.FileName, "Error");
            }
        }
    }
    /// <summary>
    /// Builds the EQ CSV that the import reads back. The equalizer view writes "frequency,gain"
    /// rows from the stored points. The parametric view writes one row per stage with the six band
    /// fields, Q rounded to two decimals.
    /// </summary>
    private string GetEQPtsCSVString()
    {

        List<uint> EQFreqArr = null;
        List<float> EQGainArr = null;        
        EQFreqArr = m_lstEQFreqArr;
        EQGainArr = m_lstEQGrainArr;        
        string EQPtsFileContent = "";
        if (!m_isParametric)
        {
            EQPtsFileContent += "Frequency (in Hz),Gain (in dB)\r\n";
            for (int index = 0; index < EQFreqArr.Count; index++)
            {
                EQPtsFileContent += EQFreqArr[index].ToString() + "," +
                    EQGainArr[index].ToString();
                EQPtsFileContent += "\r\n";
            }
        }
        else
        {
            // Band values are read fresh from PEQCtl into a new PEData, so unsaved control edits
            // are included.
            PEData peD = new PEData(this.m_iirStage);
            peD.m_SampleRate = m_SamplingRate;
            this.PEQCtl.GetFreGainDatafromControl(peD);            
            EQPtsFileContent += "Frequency (in Hz),PreGain (in DB),Gain (in dB),Enable,Type,Q-Factor,\r\n";
            for (int i = 0; i < m_iirStage; i++)
            {
                double calcQ = peD.m_MBQFactor[i];                
                float Qfactor = (float)calcQ;
                EQPtsFileContent += peD.m_MBFrePoints[i].ToString() + "," +
                                   peD.m_PreGain[i].ToString() + "," +
                                   peD.m_MBGainPoints[i].ToString() + "," +
                                   peD.m_bEnable[i].ToString() + "," +
                                   peD.m_FilterType[i].ToString() + "," + Qfactor.ToString("0.00") ;
                EQPtsFileContent += "\r\n";
            }
        }
        return EQPtsFileContent;
    }
    /// <summary>
    /// Reading or parsing errors, such as a row without five values or bad hex, reach this handler
    /// and are shown to the user. The view then keeps its previous coefficients.
    /// </summary>
    private void importCoeffsBtn_Click(object sender, EventArgs e)
    {
        OpenFileDialog openFileDlg = new OpenFileDialog();
        openFileDlg.Filter = "CSV File(*.csv)|*.csv";
        if (openFileDlg.ShowDialog() == DialogResult.OK)
        {
            try
            {
                StreamReader stream = new StreamReader(openFileDlg.FileName);
                string content = stream.ReadToEnd();
                stream.Close();
                SetImportedCoeffCSVString(content);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Cannot import this file. The reason could be: \r\n" +
                    ex.Message, "Error!");
            }
        }
    }
    private void m_toolStripImpEQPts_Click(object sender, EventArgs e)
    {
        OpenFileDialog openFileDlg = new OpenFileDialog();
        openFileDlg.Filter = "CSV File(*.csv)|*.csv";
        if (openFileDlg.ShowDialog() == DialogResult.OK)
        {
            try
            {
                StreamReader stream = new StreamReader(openFileDlg.FileName);
                string content = stream.ReadToEnd();
                stream.Close();
                SetImportedEQPtsCSVString(content);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Cannot import this file. The reason could be: \r\n" +
                    ex.Message, "Error!");
            }
        }
    }
    /// <summary>
    /// Derives up to 16 equalizer points from the current filter response between m_minX and
    /// Nyquist. Gains are rounded to six decimals, the native GetEQPoints picks the points, and
    /// each gain is capped at +12 dB. The result replaces the stored EQ lists and the equalizer
    /// display. Errors, including an empty range, are logged.
    /// </summary>
    protected void InitializeEQPoints()
    {
        try
        {
            // Nothing happens until a response exists and both lists have matching lengths, for
            // example on the first XML load.
            if (m_lstFreqOfFilterResp == null || m_lstFreqOfFilterResp.Count == 0)
                return;
            if (m_lstGainOfFilterResp == null || m_lstGainOfFilterResp.Count == 0)
                return;
            if (m_lstGainOfFilterResp.Count != m_lstFreqOfFilterResp.Count)
                return;

            int freqQFactor = 6;
            int nOutPoints = 16;
            double myminX = m_minX;

            int[] outFreqPt = new int[nOutPoints];
            float[] outMagnitudePt = new float[nOutPoints];
            List<int> FilteredFrqList = new List<int>();
            List<float> FilteredGainList = new List<float>();
            for (int i = 0; i < m_lstFreqOfFilterResp.Count; i++)
            {
                if (m_lstFreqOfFilterResp[i] >= myminX && m_lstFreqOfFilterResp[i] <= (m_SamplingRate / 2))
                {
                    FilteredFrqList.Add((int)m_lstFreqOfFilterResp[i]);
                    FilteredGainList.Add((float)m_lstGainOfFilterResp[i]);
                }
            }
            int[] iirFreqResArray = FilteredFrqList.ToArray();
            float[] iirGainArray = FilteredGainList.ToArray();
            for (int i = 0; i < iirGainArray.Length; i++)
            {
                Double d = Math.Round(iirGainArray[i], 6);
                iirGainArray[i] = (float)d;
            }
            int nOutputSize = 0;
            // An infinite first gain means an unusable response, so the current EQ points are
            // kept.
            if (Single.IsInfinity(iirGainArray[0]))
            {
                return;
            }
            m_iirFilter.GetEQPoints(iirFreqResArray.Length, freqQFactor, nOutPoints, ref iirFreqResArray,
                ref iirGainArray, ref nOutputSize, ref outFreqPt, ref outMagnitudePt);
            // The native count is limited to the 16-entry buffers.
            if (nOutputSize > outFreqPt.Length)
            {
                nOutputSize = outFreqPt.Length;
            }
            m_lstEQFreqArr.Clear();
            m_lstEQGrainArr.Clear();
            for (int index = 0; index < nOutputSize; index++)
            {
                // Gains above 12 dB are cut to 12, which is the top of the equalizer's designer
                // range.
                if (outMagnitudePt[index] > 12)
                {
                    outMagnitudePt[index] = 12;
                }
                m_lstEQFreqArr.Add((uint)outFreqPt[index]);
                m_lstEQGrainArr.Add(outMagnitudePt[index]);
            }
            m_equalizerCtl.FreqencyPoints = nOutputSize;
            m_equalizerCtl.SetEqualizerData(this.m_lstEQFreqArr.ToArray(),
                this.m_lstEQGrainArr.ToArray(), false);
        }
        catch (Exception ex)
        {
            _logger.Log(LogMsgTypes.Error, LOG_TAG, "Error in getting EQ points.\r\n" + ex.Message + "\r\n" + ex.StackTrace);
        }
    }
    /// <summary>
    /// Switches between the Yule Walker and Parametric views. Apart from the first call, the user
    /// must confirm, and answering No restores the old selection. Parametric initializes PEQCtl,
    /// reads its bands into m_PEdata and recomputes the design. The equalizer view re-derives EQ
    /// points from the current response.
    /// </summary>
    public virtual void EQPointsInit(string OldView, string NewView)
    {
        if (false == this.initializingEQ)
        {
            if (DialogResult.No == MessageBox.Show("On switching the view there could be potential loss of your " +
                                                        "configured data.\r\nDo you want to shift to new view?", "Warning!!",
                                                        MessageBoxButtons.YesNo))
            {
                // Restoring the text changes the selection back. Since the shown text then equals
                // CurrentView, the selection handler does nothing more.
                this.m_ViewSelection.Text = OldView;
                return;
            }
        }
        else
        {
            this.initializingEQ = false;
        }
        if (NewView == "Parametric view")
        {
            this.m_isParametric = true;
            this.m_equalizerCtl.Visible = false;
            this.PEQCtl.Visible = true;
            this.m_PEQdata.m_MBNumBands = (ushort)this.m_iirStage;
            this.m_PEQdata.m_SampleRate = (uint)this.m_SamplingRate;
            this.m_PEQdata.m_minX = (ushort)m_minX;
            this.PEQCtl.InitializePEQControl(this.m_PEQdata);
            PEQCtl.GetFreGainDatafromControl(m_PEdata);
            this.m_graphCtl.SetYAxisRange(-21, 12);
            this.m_graphCtl.NoOfYTicks = 10;
            // With reset set, Refresh_Peq builds new band data for the current stage count before
            // computing coefficients.
            Refresh_Peq(true);            
        }
        else
        {
            this.m_isParametric = false;
            this.m_equalizerCtl.Visible = true;
            this.PEQCtl.Visible = false;
            this.m_graphCtl.SetYAxisRange(-21, 12);
            this.InitializeEQPoints();
        }
    }
    public void PEQCtl_PEQDatachanged(int bandIndex)
    {            
        if (bandIndex != -1)
        {
            Refresh_PeqBand(bandIndex);
        }
        else
        {
            Refresh_Peq(false);
        }
    }
    /// <summary>
    /// Recomputes one band's coefficients and stores them in the shared data. It then refreshes the
    /// design with one frequency and gain per band plus a final point at Nyquist that repeats the
    /// last gain. For example, 3 stages at 48000 give [f0, f1, f2, 24000] and [g0, g1, g2, g2].
    /// </summary>
    public void Refresh_PeqBand(int bandIndex)
    {        
        PEBandData peb=new PEBandData();        
        PEData pe = this.m_PEdata;
        Calculate_IIRCoforBand(peb, bandIndex);
        UpDateChangeBandCoeff(peb, bandIndex);
        uint[] frePoints = new uint[m_iirStage+1];
        float[] gainPoints = new float[m_iirStage+1];
        for (int i = 0; i < m_iirStage; i++)
        {
            frePoints[i] = (ushort)pe.m_MBFrePoints[i];
            gainPoints[i] = (float)pe.m_MBGainPoints[i];
        }
        frePoints[this.m_iirStage] = (uint)(m_SamplingRate / 2);
        gainPoints[this.m_iirStage] = (gainPoints[this.m_iirStage - 1]);
        this.UpdateIIRDesigner(frePoints, gainPoints, true, pe.m_NumCoef, pe.m_DenCoef, pe.m_ShiftFactor);
    }

    /// <summary>
    /// Copies one band's coefficients into both m_PEdata and the flat list at Band × 5 + k. For
    /// example band 2 uses indices 10 to 14. It also copies the band settings and rebuilds that row
    /// of the coefficient list. Nothing is copied while the flat list is empty, but the data is
    /// still marked modified.
    /// </summary>
    public void UpDateChangeBandCoeff(PEBandData peb, int bandIndex)
    {
        int Band = bandIndex;
        if (this.m_intDesignIIRCoeff.Count > 0)
        {                
            m_PEdata.m_NumCoef[Band][0] = m_intDesignIIRCoeff[Band * 5 + 0] = peb.m_NumCoef[0];
            m_PEdata.m_NumCoef[Band][1] = m_intDesignIIRCoeff[Band * 5 + 1] = peb.m_NumCoef[1];
            m_PEdata.m_NumCoef[Band][2] = m_intDesignIIRCoeff[Band * 5 + 2] = peb.m_NumCoef[2];
            m_PEdata.m_DenCoef[Band][0] = m_intDesignIIRCoeff[Band * 5 + 3] = peb.m_DenCoef[0];
            m_PEdata.m_DenCoef[Band][1] = m_intDesignIIRCoeff[Band * 5 + 4] = peb.m_DenCoef[1];
            m_PEdata.m_ShiftFactor[Band][0] = peb.m_ShiftFactor[0];                
            m_PEdata.m_MBFrePoints[Band] = peb.m_MBFrePoints;
            m_PEdata.m_MBGainPoints[Band] = peb.m_MBGainPoints;
            m_PEdata.m_PreGain[Band] = peb.m_PreGain;
            m_PEdata.m_FilterType[Band] = peb.m_FilterType;
            m_PEdata.m_MBQFactor[Band] = peb.m_MBQFactor;
            m_PEdata.m_bEnable[Band] = peb.m_bEnable;
            int selClickColIndex = bandIndex;
            m_lstIIRCoeff.Items[selClickColIndex].SubItems.Clear();
            m_lstIIRCoeff.Items[selClickColIndex].SubItems.Add("0x" + m_intDesignIIRCoeff[selClickColIndex * 5].ToString("x"));
            m_lstIIRCoeff.Items[selClickColIndex].SubItems.Add("0x" + m_intDesignIIRCoeff[selClickColIndex * 5 + 1].ToString("x"));
            m_lstIIRCoeff.Items[selClickColIndex].SubItems.Add("0x" + m_intDesignIIRCoeff[selClickColIndex * 5 + 2].ToString("x"));
            m_lstIIRCoeff.Items[selClickColIndex].SubItems.Add("0x" + m_intDesignIIRCoeff[selClickColIndex * 5 + 3].ToString("x"));
            m_lstIIRCoeff.Items[selClickColIndex].SubItems.Add("0x" + m_intDesignIIRCoeff[selClickColIndex * 5 + 4].ToString("x"));
        }
        _dataIsModified = true;
        RaiseDataChangedEvent();
        m_dataHasBeenSet = false;
    }
    /// <summary>
    /// Recomputes every band and refreshes the design, either with new band data or with the
    /// existing data resized to the stage count. The flat list is cleared here and refilled by
    /// UpdateIIRDesigner from the band arrays.
    /// </summary>
    public void Refresh_Peq(bool isReset)
    {
        if (isReset == true)
        {
            m_PEdata = new PEData(m_iirStage);
        }
        else
        {
            m_PEdata.UpdateBandCount(m_iirStage);
        }
        PEData pe = m_PEdata;
        Calculate_IIRCo(pe);
        uint[] frePoints = new uint[m_iirStage + 1];
        float[] gainPoints = new float[m_iirStage + 1];
        m_intDesignIIRCoeff.Clear();
        for (int i = 0; i < m_iirStage; i++)
        {
            frePoints[i] = (uint)pe.m_MBFrePoints[i];
            gainPoints[i] = (float)pe.m_MBGainPoints[i];
        }
        frePoints[this.m_iirStage] = (uint)(m_SamplingRate / 2);
        gainPoints[this.m_iirStage] = (gainPoints[this.m_iirStage - 1]);
        this.UpdateIIRDesigner(frePoints, gainPoints, true, pe.m_NumCoef, pe.m_DenCoef, pe.m_ShiftFactor);

    }
    /// <summary>
    /// Reads all bands from PEQCtl and computes each band's integer coefficients. A disabled band
    /// or a 0 dB gain gives numerator {2^30, 0, 0}, zero denominator and shift 2, which
    /// UpdateRespGraphicForCoeffs turns into a numerator of 1.0, so the stage has no effect. Other
    /// bands use calccoefsPEQ. A failing band is logged and keeps its previous coefficients.
    /// </summary>
    private void Calculate_IIRCo(PEData pe)
    {
        pe.m_SampleRate = m_SamplingRate;
        PEQCtl.GetFreGainDatafromControl(pe);
        int[] iirNumeric = new int[3];
        int[] iirdenominator = new int[3];
        int[] IIREQPlugin_NUM = { 1 * (1 << 30), 0, 0 };
        int[] IIREQPlugin_DEN = { 0, 0, 0 };
        // All ten shift entries are stored per band, but UpdateIIRDesigner reads only entry 0.
        short[] shiftfactor = new short[10];
        for (int i = 0; i < pe.m_MBNumBands; i++)
        {
            try
            {
                if (pe.m_bEnable[i] == false || pe.m_MBGainPoints[i] == 0.0f)
                {
                    pe.m_NumCoef[i].Clear();
                    pe.m_NumCoef[i].AddRange(IIREQPlugin_NUM);
                    pe.m_DenCoef[i].Clear();
                    pe.m_DenCoef[i].AddRange(IIREQPlugin_DEN);
                    shiftfactor[0] = 0x2;
                    pe.m_ShiftFactor[i].Clear();
                    pe.m_ShiftFactor[i].AddRange(shiftfactor);
                }
                else
                {
                    m_iirFilter.calccoefsPEQ(pe.m_MBGainPoints[i], pe.m_MBFrePoints[i],
                    pe.m_SampleRate, pe.m_FilterType[i], pe.m_MBQFactor[i],
                    pe.m_PreGain[i], ref iirNumeric, ref iirdenominator, ref shiftfactor);
                    pe.m_NumCoef[i].Clear();
                    pe.m_NumCoef[i].AddRange(iirNumeric);
                    pe.m_DenCoef[i].Clear();
                    pe.m_DenCoef[i].AddRange(iirdenominator);
                    pe.m_ShiftFactor[i].Clear();
                    pe.m_ShiftFactor[i].AddRange(shiftfactor);
                }
            }
            catch (Exception ex)
            {
                string methodName ="";
                if (ex.TargetSite != null)
                    methodName = ex.TargetSite.Name;
                _logger.Log(LogMsgTypes.Error, LOG_TAG,"[Internal] Exception in " + methodName+"."+ex.Message);
            }
        }

    }

    /// <summary>
    /// Does the same as Calculate_IIRCo for the single band BandNu. It uses the view's sampling
    /// rate directly, and the result lands only in the passed PEBandData.
    /// </summary>
    private void Calculate_IIRCoforBand(PEBandData pe, int BandNu)
    {
        PEQCtl.GetFreGainDatafromControlBand(pe, BandNu);
        int[] iirNumeric = new int[3];
        int[] iirdenominator = new int[3];
        int[] IIREQPlugin_NUM = { 1 * (1 << 30), 0, 0 };
        int[] IIREQPlugin_DEN = { 0, 0, 0 };
        short[] shiftfactor = new short[10];
        try
        {
            if (pe.m_bEnable == false || pe.m_MBGainPoints == 0.0f)
            {
                pe.m_NumCoef.Clear();
                pe.m_NumCoef.AddRange(IIREQPlugin_NUM);
                pe.m_DenCoef.Clear();
                pe.m_DenCoef.AddRange(IIREQPlugin_DEN);
                shiftfactor[0] = 0x2;
                pe.m_ShiftFactor.Clear();
                pe.m_ShiftFactor.AddRange(shiftfactor);
            }
            else
            {
                m_iirFilter.calccoefsPEQ(pe.m_MBGainPoints, pe.m_MBFrePoints,
                m_SamplingRate, pe.m_FilterType, pe.m_MBQFactor, pe.m_PreGain,
                ref iirNumeric, ref iirdenominator, ref shiftfactor);
                pe.m_NumCoef.Clear();
                pe.m_NumCoef.AddRange(iirNumeric);
                pe.m_DenCoef.Clear();
                pe.m_DenCoef.AddRange(iirdenominator);
                pe.m_ShiftFactor.Clear();
                pe.m_ShiftFactor.AddRange(shiftfactor);                    
            }
        }
        catch (Exception ex)
        {
            string methodName = "";
            if (ex.TargetSite != null)
                methodName = ex.TargetSite.Name;
            _logger.Log(LogMsgTypes.Error, LOG_TAG, "[Internal] Exception in " + methodName + "." + ex.Message);
        }
    }

    /// <summary>
    /// Applies a new design and redraws everything. It cuts the point list at Nyquist and prepends
    /// a 0 Hz point that repeats the first gain; for example [100, 1000, 24000] with [3, 0, -2]
    /// becomes [0, 100, 1000, 24000] with [3, 3, 0, -2]. The equalizer view runs DesignIIR, while
    /// the parametric view takes the given integer arrays. Coefficients, response, curves and XML
    /// are then refreshed and the change event is raised.
    /// </summary>
    private void UpdateIIRDesigner(uint[] freqArray, float[] ampArray, bool isParametric, List<int>[] numericArray, List<int>[] denArray, List<short>[] shiffactor)
        {
            double samplingRate = m_SamplingRate;
            int arraySize = m_SamplingRate / 2;
            List<uint> tmpFreqArr = new List<uint>();
            List<float> tmpAmpArr = new List<float>();
            for (int i = 0; i < freqArray.Length; i++)
            {
                if (freqArray[i] == (m_SamplingRate / 2))
                {
                    tmpFreqArr.Add(freqArray[i]);
                    tmpAmpArr.Add(ampArray[i]);
                    break;
                }
                else
                {
                    tmpFreqArr.Add(freqArray[i]);
                    tmpAmpArr.Add(ampArray[i]);
                }
            }
            freqArray = tmpFreqArr.ToArray();
            ampArray = tmpAmpArr.ToArray();
            short aryLength = (short)(freqArray.Length + 1);
            double[] tmpFreqArray = new double[freqArray.GetLength(0) + 1];
            tmpFreqArray[0] = 0;
            Array.Copy(freqArray, 0, tmpFreqArray, 1, freqArray.GetLength(0));
            double[] tmpAmpArray = new double[ampArray.GetLength(0) + 1];
            tmpAmpArray[0] = ampArray[0];
            Array.Copy(ampArray, 0, tmpAmpArray, 1, ampArray.GetLength(0));
            // DesignIIR returns six values per stage. Indices 0 to 2 are the numerator and 4 to 5
            // become a1 and a2; index 3 is not read, since responses use a0 = 1.
            double[] iirCoeff = new double[m_iirStage * 6];
            double[] filterResp = new double[arraySize];
            double[] freqOfFilterResp = new double[arraySize];
            short errorCode = 0;
            if (!isParametric)
            {
                m_iirFilter.DesignIIR(ref m_iirStage, samplingRate, aryLength, ref tmpFreqArray, ref tmpAmpArray, arraySize,
                    ref iirCoeff, ref filterResp, ref freqOfFilterResp, ref errorCode);                
            }
            else
            {
                errorCode = 0;
            }
            // Code 0 is success. Codes -100 and -80 are accepted as well, and -80 also marks the
            // data invalid and warns the user. Any other code leaves coefficients and curves
            // unchanged and only rebuilds tooltips.
            if ((errorCode == 0) || (errorCode == -100) || (errorCode == -80))
            {
                if (errorCode == -80)
                {
                    m_allDataValid = false;
                    MessageBox.Show("Due to the ill-conditioned matrix operation,  the designed filter might not match the expected one." +
                        "Please either decrease the designed filter's SOS stages or adjust the wayof specifying the magnitude response.", LOG_TAG);
                }
                else
                {
                    m_allDataValid = true;
                }
                Graph filterRespGraph = m_IIRGraph;
                Graph simRespGraph = m_IIRSimRespGraph;
                List<int> coeffList = m_intDesignIIRCoeff;
                List<double> iirRelFreq = null;
                List<double> iirRelGain = null;
                m_lstEQFreqArr.Clear();
                m_lstEQGrainArr.Clear();
                // The trimmed points become the stored EQ points, which export and Y-axis scaling
                // use.
                m_lstEQFreqArr.AddRange(freqArray);
                m_lstEQGrainArr.AddRange(ampArray);
                iirRelFreq = m_lstRelFreqArr;
                iirRelGain = m_lstRelGainArr;
                m_lstFreqOfFilterResp.Clear();
                m_lstGainOfFilterResp.Clear();
                m_lstFreqOfFilterResp.AddRange(freqOfFilterResp);
                m_lstGainOfFilterResp.AddRange(filterResp);
                this.m_graphCtl.Invalidate();

                m_lstIIRCoeff.Items.Clear();
                coeffList.Clear();
                m_shiftFactor.Clear();

                bool isOneStage = false;
                if (m_iirStage == 1)
                {
                    isOneStage = true;
                }

                double[] iirNumeric = new double[3];
                int[] iirShiftedNum = new int[3];
                short iirNumOfShift = 0;
                short zeroShiftFactor = 0;

                if (!isParametric)
                {
                    filterRespGraph.ClearPoints();
                    FillNthOctaveResponse(filterRespGraph, ref freqOfFilterResp, ref filterResp);
                    for (int index = 0; index < m_iirStage; index++)
                    {
                        m_lstIIRCoeff.Items.Add("Stage" + (index + 1));

                        int iirIndex = isOneStage ? 0 : index;
                        int ITCIIRCoeff = 0;
                        string lableStr = "x";
                        string prefixStr = "0x";

                        iirNumeric[0] = iirCoeff[iirIndex * 6 + 0];
                        iirNumeric[1] = iirCoeff[iirIndex * 6 + 1];
                        iirNumeric[2] = iirCoeff[iirIndex * 6 + 2];

                        // Each numerator is scaled to integers by the native shift routine, which
                        // also returns the stage's shift count. The denominator uses a fixed Q30
                        // scale, so a1 = -1.5 becomes -1610612736, shown as 0xa0000000.
                        m_iirFilter.GetIIRShiftFactor(ref iirNumeric, 3, ref iirShiftedNum, ref zeroShiftFactor, ref iirNumOfShift);
                        ITCIIRCoeff = iirShiftedNum[0];
                        coeffList.Add(ITCIIRCoeff);
                        m_lstIIRCoeff.Items[index].SubItems.Add(prefixStr + ITCIIRCoeff.ToString(lableStr));

                        ITCIIRCoeff = iirShiftedNum[1];
                        coeffList.Add(ITCIIRCoeff);
                        m_lstIIRCoeff.Items[index].SubItems.Add(prefixStr + ITCIIRCoeff.ToString(lableStr));

                        ITCIIRCoeff = iirShiftedNum[2];
                        coeffList.Add(ITCIIRCoeff);
                        m_lstIIRCoeff.Items[index].SubItems.Add(prefixStr + ITCIIRCoeff.ToString(lableStr));


                        ITCIIRCoeff = (int)(iirCoeff[iirIndex * 6 + 4] * Math.Pow(2, 30));
                        coeffList.Add(ITCIIRCoeff);
                        m_lstIIRCoeff.Items[index].SubItems.Add(prefixStr + ITCIIRCoeff.ToString(lableStr));

                        ITCIIRCoeff = (int)(iirCoeff[iirIndex * 6 + 5] * Math.Pow(2, 30));
                        coeffList.Add(ITCIIRCoeff);
                        m_lstIIRCoeff.Items[index].SubItems.Add(prefixStr + ((int)(iirCoeff[iirIndex * 6 + 5] * Math.Pow(2, 30))).ToString(lableStr));


                        m_shiftFactor.Add((ushort)iirNumOfShift);
                    }
                }
                else
                {
                    // In the parametric view, the three numerator and two denominator integers of
                    // each band are taken directly, with the band's first shift entry.
                    for (int index = 0; index < m_iirStage; index++)
                    {
                        m_lstIIRCoeff.Items.Add("Stage" + (index + 1));
                        for (int j = 0; j <= 2; j++)
                        {
                            int iirIndex = numericArray[index][j];
                            m_lstIIRCoeff.Items[index].SubItems.Add("0x" + iirIndex.ToString("x"));
                            coeffList.Add(iirIndex);
                        }

                        for (int j = 0; j <= 1; j++)
                        {
                            int iirIndex = denArray[index][j];
                            m_lstIIRCoeff.Items[index].SubItems.Add("0x" + iirIndex.ToString("x"));
                            coeffList.Add(iirIndex);
                        }
                        m_shiftFactor.Add((ushort)shiffactor[index][0]);
                    }

                    // The parametric response is recomputed from the new integers, then smoothed
                    // at the current octave order like the equalizer path.
                    filterRespGraph.ClearPoints();
                    this.UpdateRespGraphicForCoeffs();
                    filterResp = m_lstGainOfFilterResp.ToArray();
                    freqOfFilterResp = m_lstFreqOfFilterResp.ToArray();
                    FillNthOctaveResponse(filterRespGraph, ref freqOfFilterResp, ref filterResp);                
                }

                simRespGraph.ClearPoints();
                List<double> freqOfFilterOnly = new List<double>();
                freqOfFilterOnly.AddRange(freqOfFilterResp);
                List<double> ampOfFilterOnly = new List<double>();
                ampOfFilterOnly.AddRange(filterResp);
                List<double> iirRelFreq1 = new List<double>();
                List<double> iirRelGain1 = new List<double>();
                // The simulated curve is rebuilt as measured plus filter, with the same frequency
                // alignment the loaders use.
                if (OCTAVEORDER == NTHORDER.LINEAR)
                {
                    for (int index = 0; index < iirRelFreq.Count; index++)
                    {
                        int indexVal = freqOfFilterOnly.IndexOf((uint)iirRelFreq[index]);
                        if (indexVal != -1)
                        {
                            iirRelFreq1.Add(iirRelFreq[index]);
                            iirRelGain1.Add(iirRelGain[index] + ampOfFilterOnly[indexVal]);
                            simRespGraph.AddPoint(new PlotPoint(iirRelFreq[index], (iirRelGain[index] + ampOfFilterOnly[indexVal])));
                        }
                    }

                }
                else
                {
                    if (m_lstInitialRespFreqArr.Count != freqOfFilterOnly.Count)
                    {
                        MessageBox.Show("There is some problem with the Nth Octave calculation");
                        for (int index = 0; index < iirRelFreq.Count; index++)
                        {
                            int indexVal = freqOfFilterOnly.IndexOf((uint)iirRelFreq[index]);
                            if (indexVal != -1)
                            {
                                iirRelFreq1.Add(iirRelFreq[index]);
                                iirRelGain1.Add(iirRelGain[index] + ampOfFilterOnly[indexVal]);
                                simRespGraph.AddPoint(new PlotPoint(iirRelFreq[index], (iirRelGain[index] + ampOfFilterOnly[indexVal])));
                            }
                        }
                    }
                    else
                    {
                        for (int index = 0; index < m_lstInitialRespFreqArr.Count; index++)
                        {
                            iirRelFreq1.Add(m_lstInitialRespFreqArr[index]);
                            iirRelGain1.Add(m_lstInitialRespGainArr[index] + ampOfFilterOnly[index]);
                            simRespGraph.AddPoint(new PlotPoint(m_lstInitialRespFreqArr[index], (m_lstInitialRespGainArr[index] + ampOfFilterOnly[index])));
                        }
                    }
                }
                // Auto-scaling applies only with a measured response and no mask. If the graph's
                // auto-scale flag is off, the range is fitted once and the box is unchecked.
                // Otherwise the main graph or the equalizer is refitted, depending on which box is
                // checked.
                if ((m_blnIsInitialRespLoaded == true) && (m_iirMask == null))
                {
                    double minValAmp = 0;
                    double maxValAmp = 0;
                    for (int index = 0; index < m_lstInitialRespGainArr.Count; index++)
                    {
                        if (m_lstInitialRespGainArr[index] < minValAmp)
                        {
                            minValAmp = m_lstInitialRespGainArr[index];
                        }
                        if (m_lstInitialRespGainArr[index] > maxValAmp)
                        {
                            maxValAmp = m_lstInitialRespGainArr[index];
                        }
                    }
                    for (int index = 0; index < iirRelGain1.Count; index++)
                    {
                        if (iirRelGain1[index] < minValAmp)
                        {
                            minValAmp = iirRelGain1[index];
                        }
                        if (iirRelGain1[index] > maxValAmp)
                        {
                            maxValAmp = iirRelGain1[index];
                        }
                    }
                    for (int index = 0; index < m_lstEQGrainArr.Count; index++)
                    {
                        if (m_lstEQGrainArr[index] < minValAmp)
                        {
                            minValAmp = m_lstEQGrainArr[index];
                        }
                        if (m_lstEQGrainArr[index] > maxValAmp)
                        {
                            maxValAmp = m_lstEQGrainArr[index];
                        }
                    }
                    minValAmp = Math.Ceiling(minValAmp) - 1;
                    maxValAmp = Math.Ceiling(maxValAmp) + 1;
                    if (m_graphCtl.FlagAutoScale == false)
                    {
                        m_graphCtl.SetYAxisRange(minValAmp, maxValAmp);
                        m_graphCtl.FlagAutoScale = true;
                        this.flag = false;
                        this.AutoYAxisScaling.Checked = false;
                    }
                    else
                    {
                        if (this.AutoYAxisScaling.Checked == true)
                        {
                            this.flag = true;
                            m_graphCtl.SetYAxisRange(minValAmp, maxValAmp);
                        }
                        else if (m_equalizerCtl.AutoYAxisScaling.Checked == true)
                        {
                            m_equalizerCtl.SetYAxisRange(minValAmp, maxValAmp);
                        }
                    }
                    if ((this.flag == true) && (this.AutoYAxisScaling.Checked == true))
                    {
                        m_graphCtl.SetYAxisRange(minValAmp, maxValAmp);
                    }
                }
                m_graphCtl.Refresh();
                m_equalizerCtl.Refresh();
                // The XML is written before the event is raised. GetPayloadFromView, called by
                // RaiseDataChangedEvent, writes it again before building the bytes.
                UpdateXmlInstanceFromUIValues();
                _dataIsModified = true;
                RaiseDataChangedEvent();
                this.m_dataHasBeenSet = false;
            }
            // Tooltips are rebuilt after every call, even when the design was rejected.
            InitializeToolTipInformation();
        }
    
    /// <summary>
    /// Acts only on a real change. CurrentView takes the shown text afterwards, which is the old
    /// view if the user declined the switch.
    /// </summary>
    private void m_ViewSelection_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (CurrentView != this.m_ViewSelection.Text)
        {
            EQPointsInit(CurrentView, this.m_ViewSelection.Text);            
            this.CurrentView = this.m_ViewSelection.Text;
            InitializeToolTipInformation();
        }
    }

    /// <summary>
    /// The coefficient list sits in the second panel of splitContainer1. The button collapses or
    /// shows that panel and switches its label.
    /// </summary>
    private void toolStripButton1_Click(object sender, EventArgs e)
    {
        if (toolStripButton1.Checked)
        {
            toolStripButton1.Text = "Hide Coeff";
            splitContainer1.Panel2Collapsed = false;
        }
        else
        {
            toolStripButton1.Text = "Show Coeff";
            splitContainer1.Panel2Collapsed = true;
        }
    }
    /// <summary>
    /// Removes the measured and simulated curves and the relative arrays, hides both auto-scale
    /// boxes and restores the -21 to 12 dB range. The raw lists are kept, but the loaded flag is
    /// cleared, so later mask changes do not rebuild the curves.
    /// </summary>
    private void unloadInitialResponseToolStripMenuItem_Click(object sender, EventArgs e)
    {
        this.m_IIRInitialRespGraph.ClearPoints();
        this.m_IIRSimRespGraph.ClearPoints();
        this.m_lstRelFreqArr.Clear();
        this.m_lstRelGainArr.Clear();
        this.AutoYAxisScaling.Visible = false;
        m_equalizerCtl.AutoYAxisScaling.Visible = false;
        if (m_isParametric)
        {
            this.m_graphCtl.SetYAxisRange(-21, 12);
            this.m_graphCtl.NoOfYTicks = 10;
        }
        else
        {  
            this.m_graphCtl.SetYAxisRange(-21, 12);
        }
        this.m_graphCtl.Refresh();
        unloadInitialResponseToolStripMenuItem.Enabled = m_blnIsInitialRespLoaded = false;
    }
    /// <summary>
    /// Writes the enable state into XML. The node is either the enable node or its first child. Its
    /// "boolean" attribute holds two values split by "|", for example "a|b"; checking writes the
    /// part after the pipe and unchecking the part before it. The design area, toolbar and channel
    /// button follow the checkbox.
    /// </summary>
    private void enableCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        XmlNode childToChange = null;
        if (m_iirEnableNode.HasChildNodes)
        {
            childToChange = m_iirEnableNode.FirstChild;
        }
        else
        {
            childToChange = m_iirEnableNode;
        }
        string boolens = childToChange.Attributes["boolean"].Value;
        if (enableCheckBox.Checked == true)
        {
            ChangeChannel_Information.Enabled = true;
            this.m_iirEnabled = true;
            m_iirDesignSplit2.Enabled = true;
            m_designToolStrip.Enabled = true;
            if (childToChange != null)
            {
                string val = boolens.Substring(boolens.IndexOf("|") + 1);
                ((XmlElement)childToChange).SetAttribute("value", val);
            }
        }
        else
        {
            ChangeChannel_Information.Enabled = false;
            this.m_iirEnabled = false;
            m_iirDesignSplit2.Enabled = false;
            m_designToolStrip.Enabled = false;
            if (childToChange != null)
            {
                string val = boolens.Substring(0, boolens.IndexOf("|"));
                ((XmlElement)childToChange).SetAttribute("value", val);
            }
        }
        if (initializing == false)
        {
            _dataIsModified = true;
            RaiseDataChangedEvent();
        }
    }
    public event Action<IIRSpecView, Dictionary<uint, byte[]>> OnCalibrationDataModified;
    /// <summary>
    /// Nothing is built unless someone is subscribed. The event carries the payload map only when
    /// GetPayloadFromView reports success.
    /// </summary>
    protected void RaiseDataChangedEvent()
    {
        if (OnCalibrationDataModified != null)
        {
            Dictionary<uint, byte[]> pidDataMap;
            FPResult result = this.GetPayloadFromView(out pidDataMap);
            if (result.Code == FPResult.ERROR_CODE.SUCCESS)
            {
                OnCalibrationDataModified(this, pidDataMap);
            }
        }
    }

    /// <summary>
    /// Merges the definitions with the payload bytes, fills a clone of each definition from its
    /// bytes, and gathers the results under a new DATA_VIEW node named after the module. That node
    /// becomes curInstance and the UI is reloaded from it.
    /// </summary>
    public virtual FPResult UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
    {
        Dictionary<XmlNode, byte[]> idToDataMap;
        IList<uint> newPids;
        GenericCalViewController.MergeDefinitionsAndPayload(_interfaceIdToDefMap, interfaceIdToPayloadMap,
                                                       out idToDataMap, out newPids);
        XmlDocument OwnerDoc = new XmlDocument();
        XmlNode dataViewNode = OwnerDoc.CreateElement("DATA_VIEW");
        foreach (KeyValuePair<XmlNode, byte[]> pair in idToDataMap)
        {
            XmlNode element = pair.Key.Clone();
            XmlParser.GetXmlInOrgFormat(_utilsInstance, (XmlElement)element, pair.Value);
            dataViewNode.AppendChild(OwnerDoc.ImportNode(element, true));
        }
        ((XmlElement)dataViewNode).SetAttribute("name", _moduleName);
        this.curInstance = dataViewNode;
        this.UpdateUIValuesFromXmlInstance();
        return new FPResult();
    }
    /// <summary>
    /// Writes the UI state into curInstance first, then turns each child into bytes keyed by its
    /// I_id. The id is read as hex, so a "0x" prefix is accepted. Two children with the same id
    /// would make Add throw.
    /// </summary>
    public virtual FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
    {
        UpdateXmlInstanceFromUIValues();
        Dictionary<uint, byte[]> iirData = new Dictionary<uint, byte[]>();
        foreach (XmlNode node in this.curInstance.ChildNodes)
        {
            iirData.Add(Convert.ToUInt32(node.Attributes["I_id"].Value, 16),
                XmlParser.CollectBinPayloadForOnePID(_utilsInstance, node, true));
        }
        PID_DataMap = iirData;
        return new FPResult();
    }
    /// <summary>
    /// An invalid design is reported first, then unsaved changes, and otherwise the view counts as
    /// initialized.
    /// </summary>
    public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
    {
        if (false == m_allDataValid)
        {
            viewStatus = CALVIEW_STATUS.CVS_UNKNOWN_ERROR;
        }
        else if (_dataIsModified)
        {
            viewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
        }
        else
        {
            viewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
        }
        return new FPResult();
    }
    /// <summary>
    /// Called after the host stores the data. It clears the modified state and sets
    /// m_dataHasBeenSet, so the next XML reload keeps the current EQ points.
    /// </summary>
    public void SetDataComplete()
    {
        if (_dataIsModified)
        {
            _dataIsModified = false;
        }
        this.m_dataHasBeenSet = true;
    }
    /// <summary>
    /// This and the next two members are hooks that do nothing here: InitializeUIData returns true,
    /// GetUpdatedPersistdata returns null, and the channel-list hook is empty.
    /// </summary>
    public virtual bool InitializeUIData(ref MCIIR_UIPersistData uiPersistData)
    {
        return true;
    }
    public virtual Tuple<UInt32, IIRPersistData> GetUpdatedPersistdata()
    {
        return null;
    }
    public virtual void ModifyChannelListOnClickChangeChannelInfoButton()
    {
    }
    /// <summary>
    /// The button starts disabled and is enabled only while the Enable box is checked.
    /// </summary>
    private void ChangeChannel_Information_Click(object sender, EventArgs e)
    {
        this.ModifyChannelListOnClickChangeChannelInfoButton();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the layout: an enable bar, the design toolbar, and a horizontal split with the graph
    /// and coefficient list above and the equalizer or PEQ editor below. The coefficient panel
    /// starts collapsed. The preset combo's initial strings are replaced by enum values in
    /// InitializeIIRDesignView, and the -21 to 12 dB graph range matches the fixed range used
    /// elsewhere.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IIRSpecView));
        this.enablePanel = new System.Windows.Forms.Panel();
        this.ChangeChannel_Information = new System.Windows.Forms.Button();
        this.enableCheckBox = new System.Windows.Forms.CheckBox();
        this.m_designToolStrip = new System.Windows.Forms.ToolStrip();
        this.m_ViewSelection = new System.Windows.Forms.ToolStripComboBox();
        this.toolStripLabel3 = new System.Windows.Forms.ToolStripLabel();
        this.m_preMaskComboBox = new System.Windows.Forms.ToolStripComboBox();
        this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
        this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripMenuItem9 = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripMenuItem10 = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripMenuItem11 = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripMenuItem14 = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripMenuItem15 = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripMenuItem16 = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripMenuItem12 = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripMenuItem13 = new System.Windows.Forms.ToolStripMenuItem();
        this.unloadInitialResponseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
        this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
        this.m_sampleRateComboBox = new System.Windows.Forms.ToolStripComboBox();
        this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
        this.m_stageComboBox = new System.Windows.Forms.ToolStripComboBox();
        this.toolStripLabel4 = new System.Windows.Forms.ToolStripLabel();
        this.m_cmbNthOctave = new System.Windows.Forms.ToolStripComboBox();
        this.m_toolStripMaskEditor = new System.Windows.Forms.ToolStripButton();
        this.m_iirDesignSplit2 = new System.Windows.Forms.SplitContainer();
        this.splitContainer1 = new System.Windows.Forms.SplitContainer();
        this.AutoYAxisScaling = new System.Windows.Forms.CheckBox();
        this.m_graphCtl = new GraphControl.GraphControl();
        this.groupBox3 = new System.Windows.Forms.GroupBox();
        this.panel1 = new System.Windows.Forms.Panel();
        this.m_lstIIRCoeff = new System.Windows.Forms.ListView();
        this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
        this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
        this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
        this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
        this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
        this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
        this.PEQCtl = new ParametricEQCtl();
        this.m_equalizerCtl = new EQGraphControl();
        this.importToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.exportCoefficientsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.exportSimulatedResponseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.loadInitialResponseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.loadMaskToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.exportEQPointsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.importEQPointsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripMenuItem();
        this.enablePanel.SuspendLayout();
        this.m_designToolStrip.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.m_iirDesignSplit2)).BeginInit();
        this.m_iirDesignSplit2.Panel1.SuspendLayout();
        this.m_iirDesignSplit2.Panel2.SuspendLayout();
        this.m_iirDesignSplit2.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
        this.splitContainer1.Panel1.SuspendLayout();
        this.splitContainer1.Panel2.SuspendLayout();
        this.splitContainer1.SuspendLayout();
        this.groupBox3.SuspendLayout();
        this.panel1.SuspendLayout();
        this.SuspendLayout();
        // 
        // enablePanel
        // 
        this.enablePanel.BackColor = System.Drawing.SystemColors.Control;
        this.enablePanel.Controls.Add(this.ChangeChannel_Information);
        this.enablePanel.Controls.Add(this.enableCheckBox);
        this.enablePanel.Dock = System.Windows.Forms.DockStyle.Top;
        this.enablePanel.Location = new System.Drawing.Point(0, 0);
        this.enablePanel.Name = "enablePanel";
        this.enablePanel.Size = new System.Drawing.Size(1332, 33);
        this.enablePanel.TabIndex = 5;
        // 
        // ChangeChannel_Information
        // 
        this.ChangeChannel_Information.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
        this.ChangeChannel_Information.Enabled = false;
        this.ChangeChannel_Information.Location = new System.Drawing.Point(722, 5);
        this.ChangeChannel_Information.Name = "ChangeChannel_Information";
        this.ChangeChannel_Information.Size = new System.Drawing.Size(186, 23);
        this.ChangeChannel_Information.TabIndex = 1;
        this.ChangeChannel_Information.Text = "Change Channel Information ...";
        this.ChangeChannel_Information.UseVisualStyleBackColor = true;
        this.ChangeChannel_Information.Click += new System.EventHandler(this.ChangeChannel_Information_Click);
        // 
        // enableCheckBox
        // 
        this.enableCheckBox.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
        this.enableCheckBox.AutoSize = true;
        this.enableCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.enableCheckBox.Location = new System.Drawing.Point(25, 9);
        this.enableCheckBox.Name = "enableCheckBox";
        this.enableCheckBox.Size = new System.Drawing.Size(65, 17);
        this.enableCheckBox.TabIndex = 0;
        this.enableCheckBox.Text = "Enable";
        this.enableCheckBox.UseVisualStyleBackColor = true;
        this.enableCheckBox.CheckedChanged += new System.EventHandler(this.enableCheckBox_CheckedChanged);
        // 
        // m_designToolStrip
        // 
        this.m_designToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
        this.m_designToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.m_ViewSelection,
        this.toolStripLabel3,
        this.m_preMaskComboBox,
        this.toolStripButton1,
        this.toolStripMenuItem1,
        this.toolStripMenuItem16,
        this.toolStripSeparator1,
        this.toolStripLabel2,
        this.m_sampleRateComboBox,
        this.toolStripLabel1,
        this.m_stageComboBox,
        this.toolStripLabel4,
        this.m_cmbNthOctave,
        this.m_toolStripMaskEditor});
        this.m_designToolStrip.Location = new System.Drawing.Point(0, 33);
        this.m_designToolStrip.Name = "m_designToolStrip";
        this.m_designToolStrip.Size = new System.Drawing.Size(1332, 25);
        this.m_designToolStrip.TabIndex = 2;
        // 
        // m_ViewSelection
        // 
        this.m_ViewSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.m_ViewSelection.DropDownWidth = 300;
        this.m_ViewSelection.Items.AddRange(new object[] {
        "Yule Walker view",
        "Parametric view"});
        this.m_ViewSelection.Name = "m_ViewSelection";
        this.m_ViewSelection.Size = new System.Drawing.Size(121, 25);
        this.m_ViewSelection.SelectedIndexChanged += new System.EventHandler(this.m_ViewSelection_SelectedIndexChanged);
        // 
        // toolStripLabel3
        // 
        this.toolStripLabel3.Name = "toolStripLabel3";
        this.toolStripLabel3.Size = new System.Drawing.Size(78, 22);
        this.toolStripLabel3.Text = "Preset Masks:";
        // 
        // m_preMaskComboBox
        // 
        this.m_preMaskComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.m_preMaskComboBox.DropDownWidth = 300;
        this.m_preMaskComboBox.Items.AddRange(new object[] {
        "None",
        "Send_UMTS_Handset_Headset_Narrowband",
        "Reiceve_UMTS_Handset_Headset_Narrowband",
        "Send_UMTS_Speaker_Narrowband",
        "Reiceve_UMTS_Speaker_Narrowband",
        "Send_UMTS_Handset_Headset_Wideband",
        "Reiceve_UMTS_Handset_Headset_Wideband",
        "Send_UMTS_Speaker_Wideband",
        "Reiceve_UMTS_Speaker_Wideband",
        "Send_CDMA",
        "Reiceve_CDMA"});
        this.m_preMaskComboBox.Name = "m_preMaskComboBox";
        this.m_preMaskComboBox.Size = new System.Drawing.Size(121, 25);
        // 
        // toolStripButton1
        // 
        this.toolStripButton1.AutoToolTip = false;
        this.toolStripButton1.CheckOnClick = true;
        this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
        this.toolStripButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton1.Image")));
        this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.toolStripButton1.Name = "toolStripButton1";
        this.toolStripButton1.Size = new System.Drawing.Size(72, 22);
        this.toolStripButton1.Text = "Show Coeff";
        this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
        // 
        // toolStripMenuItem1
        // 
        this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.toolStripMenuItem9,
        this.toolStripMenuItem10,
        this.toolStripMenuItem11,
        this.toolStripMenuItem14,
        this.toolStripMenuItem15});
        this.toolStripMenuItem1.Name = "toolStripMenuItem1";
        this.toolStripMenuItem1.Size = new System.Drawing.Size(93, 25);
        this.toolStripMenuItem1.Text = "Import/Export";
        // 
        // toolStripMenuItem9
        // 
        this.toolStripMenuItem9.Name = "toolStripMenuItem9";
        this.toolStripMenuItem9.Size = new System.Drawing.Size(213, 22);
        this.toolStripMenuItem9.Text = "Import Coefficients";
        this.toolStripMenuItem9.Click += new System.EventHandler(this.importCoeffsBtn_Click);
        // 
        // toolStripMenuItem10
        // 
        this.toolStripMenuItem10.Name = "toolStripMenuItem10";
        this.toolStripMenuItem10.Size = new System.Drawing.Size(213, 22);
        this.toolStripMenuItem10.Text = "Export Coefficients";
        this.toolStripMenuItem10.Click += new System.EventHandler(this.tsbExportCoefficients_Click);
        // 
        // toolStripMenuItem11
        // 
        this.toolStripMenuItem11.Name = "toolStripMenuItem11";
        this.toolStripMenuItem11.Size = new System.Drawing.Size(213, 22);
        this.toolStripMenuItem11.Text = "Export Simulated response";
        this.toolStripMenuItem11.Click += new System.EventHandler(this.m_toolStripExpSimResp_Click);
        // 
        // toolStripMenuItem14
        // 
        this.toolStripMenuItem14.Name = "toolStripMenuItem14";
        this.toolStripMenuItem14.Size = new System.Drawing.Size(213, 22);
        this.toolStripMenuItem14.Text = "Export EQ Points";
        this.toolStripMenuItem14.Click += new System.EventHandler(this.m_toolStripExpEQPts_Click);
        // 
        // toolStripMenuItem15
        // 
        this.toolStripMenuItem15.Name = "toolStripMenuItem15";
        this.toolStripMenuItem15.Size = new System.Drawing.Size(213, 22);
        this.toolStripMenuItem15.Text = "Import EQ Points";
        this.toolStripMenuItem15.Click += new System.EventHandler(this.m_toolStripImpEQPts_Click);
        // 
        // toolStripMenuItem16
        // 
        this.toolStripMenuItem16.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.toolStripMenuItem12,
        this.toolStripMenuItem13,
        this.unloadInitialResponseToolStripMenuItem});
        this.toolStripMenuItem16.Name = "toolStripMenuItem16";
        this.toolStripMenuItem16.Size = new System.Drawing.Size(88, 25);
        this.toolStripMenuItem16.Text = "Load/Unload";
        // 
        // toolStripMenuItem12
        // 
        this.toolStripMenuItem12.Name = "toolStripMenuItem12";
        this.toolStripMenuItem12.Size = new System.Drawing.Size(197, 22);
        this.toolStripMenuItem12.Text = "Load Initial Response";
        this.toolStripMenuItem12.Click += new System.EventHandler(this.m_LoadRespToolItem_Click);
        // 
        // toolStripMenuItem13
        // 
        this.toolStripMenuItem13.Name = "toolStripMenuItem13";
        this.toolStripMenuItem13.Size = new System.Drawing.Size(197, 22);
        this.toolStripMenuItem13.Text = "Load Mask";
        this.toolStripMenuItem13.Click += new System.EventHandler(this.m_toolStripLoadMask_Click);
        // 
        // unloadInitialResponseToolStripMenuItem
        // 
        this.unloadInitialResponseToolStripMenuItem.Name = "unloadInitialResponseToolStripMenuItem";
        this.unloadInitialResponseToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
        this.unloadInitialResponseToolStripMenuItem.Text = "Unload Initial Response";
        this.unloadInitialResponseToolStripMenuItem.Click += new System.EventHandler(this.unloadInitialResponseToolStripMenuItem_Click);
        // 
        // toolStripSeparator1
        // 
        this.toolStripSeparator1.Name = "toolStripSeparator1";
        this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
        // 
        // toolStripLabel2
        // 
        this.toolStripLabel2.Name = "toolStripLabel2";
        this.toolStripLabel2.Size = new System.Drawing.Size(89, 22);
        this.toolStripLabel2.Text = "Sampling Rate :";
        // 
        // m_sampleRateComboBox
        // 
        this.m_sampleRateComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.m_sampleRateComboBox.Name = "m_sampleRateComboBox";
        this.m_sampleRateComboBox.Size = new System.Drawing.Size(80, 25);
        // 
        // toolStripLabel1
        // 
        this.toolStripLabel1.Name = "toolStripLabel1";
        this.toolStripLabel1.Size = new System.Drawing.Size(42, 22);
        this.toolStripLabel1.Text = "Stage :";
        // 
        // m_stageComboBox
        // 
        this.m_stageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.m_stageComboBox.Name = "m_stageComboBox";
        this.m_stageComboBox.Size = new System.Drawing.Size(80, 25);
        this.m_stageComboBox.SelectedIndexChanged += new System.EventHandler(this.m_stageComboBox_SelectedIndexChanged);
        // 
        // toolStripLabel4
        // 
        this.toolStripLabel4.Name = "toolStripLabel4";
        this.toolStripLabel4.Size = new System.Drawing.Size(83, 22);
        this.toolStripLabel4.Text = "Octave Order :";
        // 
        // m_cmbNthOctave
        // 
        this.m_cmbNthOctave.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.m_cmbNthOctave.Enabled = false;
        this.m_cmbNthOctave.Items.AddRange(new object[] {
        "Linear",
        "3",
        "6",
        "12",
        "24"});
        this.m_cmbNthOctave.Name = "m_cmbNthOctave";
        this.m_cmbNthOctave.Size = new System.Drawing.Size(80, 25);
        // 
        // m_toolStripMaskEditor
        // 
        this.m_toolStripMaskEditor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
        this.m_toolStripMaskEditor.Image = ((System.Drawing.Image)(resources.GetObject("m_toolStripMaskEditor.Image")));
        this.m_toolStripMaskEditor.ImageTransparentColor = System.Drawing.Color.Magenta;
        this.m_toolStripMaskEditor.Name = "m_toolStripMaskEditor";
        this.m_toolStripMaskEditor.Size = new System.Drawing.Size(73, 22);
        this.m_toolStripMaskEditor.Text = "Mask Editor";
        this.m_toolStripMaskEditor.Click += new System.EventHandler(this.m_toolStripMaskEditor_Click);
        // 
        // m_iirDesignSplit2
        // 
        this.m_iirDesignSplit2.Dock = System.Windows.Forms.DockStyle.Fill;
        this.m_iirDesignSplit2.Location = new System.Drawing.Point(0, 58);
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
        this.m_iirDesignSplit2.Panel2.Controls.Add(this.m_equalizerCtl);
        this.m_iirDesignSplit2.Size = new System.Drawing.Size(1332, 522);
        this.m_iirDesignSplit2.SplitterDistance = 264;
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
        this.splitContainer1.Panel1.Controls.Add(this.AutoYAxisScaling);
        this.splitContainer1.Panel1.Controls.Add(this.m_graphCtl);
        // 
        // splitContainer1.Panel2
        // 
        this.splitContainer1.Panel2.Controls.Add(this.groupBox3);
        this.splitContainer1.Panel2Collapsed = true;
        this.splitContainer1.Size = new System.Drawing.Size(1332, 264);
        this.splitContainer1.SplitterDistance = 938;
        this.splitContainer1.TabIndex = 2;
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
        this.m_graphCtl.Size = new System.Drawing.Size(1332, 264);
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
        // groupBox3
        // 
        this.groupBox3.Controls.Add(this.panel1);
        this.groupBox3.Dock = System.Windows.Forms.DockStyle.Fill;
        this.groupBox3.Location = new System.Drawing.Point(0, 0);
        this.groupBox3.Name = "groupBox3";
        this.groupBox3.Size = new System.Drawing.Size(96, 100);
        this.groupBox3.TabIndex = 0;
        this.groupBox3.TabStop = false;
        this.groupBox3.Text = "IIR Coefficients";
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
        // PEQCtl
        // 
        this.PEQCtl.Dock = System.Windows.Forms.DockStyle.Fill;
        this.PEQCtl.Location = new System.Drawing.Point(0, 0);
        this.PEQCtl.Margin = new System.Windows.Forms.Padding(2);
        this.PEQCtl.Name = "PEQCtl";
        this.PEQCtl.Size = new System.Drawing.Size(1332, 254);
        this.PEQCtl.TabIndex = 2;
        // 
        // m_equalizerCtl
        // 
        this.m_equalizerCtl.BackColor = System.Drawing.SystemColors.Control;
        this.m_equalizerCtl.Dock = System.Windows.Forms.DockStyle.Fill;
        this.m_equalizerCtl.FreqencyPoints = 8;
        this.m_equalizerCtl.GraphBackColor = System.Drawing.Color.White;
        this.m_equalizerCtl.GraphText = "";
        this.m_equalizerCtl.GridView = true;
        this.m_equalizerCtl.Location = new System.Drawing.Point(0, 0);
        this.m_equalizerCtl.LogView = true;
        this.m_equalizerCtl.Margin = new System.Windows.Forms.Padding(4);
        this.m_equalizerCtl.Name = "m_equalizerCtl";
        this.m_equalizerCtl.NoOfXTicks = 10;
        this.m_equalizerCtl.NoOfYTicks = 11;
        this.m_equalizerCtl.SamplingRate = 8000;
        this.m_equalizerCtl.Size = new System.Drawing.Size(1332, 254);
        this.m_equalizerCtl.TabIndex = 0;
        this.m_equalizerCtl.XMax = 10000D;
        this.m_equalizerCtl.XMin = 20D;
        this.m_equalizerCtl.YMax = 12D;
        this.m_equalizerCtl.YMin = -21D;
        // 
        // importToolStripMenuItem
        // 
        this.importToolStripMenuItem.Name = "importToolStripMenuItem";
        this.importToolStripMenuItem.Size = new System.Drawing.Size(255, 24);
        this.importToolStripMenuItem.Text = "Import Coefficients";
        this.importToolStripMenuItem.Click += new System.EventHandler(this.importCoeffsBtn_Click);
        // 
        // exportCoefficientsToolStripMenuItem
        // 
        this.exportCoefficientsToolStripMenuItem.Name = "exportCoefficientsToolStripMenuItem";
        this.exportCoefficientsToolStripMenuItem.Size = new System.Drawing.Size(255, 24);
        this.exportCoefficientsToolStripMenuItem.Text = "Export Coefficients";
        this.exportCoefficientsToolStripMenuItem.Click += new System.EventHandler(this.tsbExportCoefficients_Click);
        // 
        // exportSimulatedResponseToolStripMenuItem
        // 
        this.exportSimulatedResponseToolStripMenuItem.Name = "exportSimulatedResponseToolStripMenuItem";
        this.exportSimulatedResponseToolStripMenuItem.Size = new System.Drawing.Size(255, 24);
        this.exportSimulatedResponseToolStripMenuItem.Text = "Export Simulated response";
        // 
        // loadInitialResponseToolStripMenuItem
        // 
        this.loadInitialResponseToolStripMenuItem.Name = "loadInitialResponseToolStripMenuItem";
        this.loadInitialResponseToolStripMenuItem.Size = new System.Drawing.Size(255, 24);
        this.loadInitialResponseToolStripMenuItem.Text = "Load Initial Response";
        // 
        // loadMaskToolStripMenuItem
        // 
        this.loadMaskToolStripMenuItem.Name = "loadMaskToolStripMenuItem";
        this.loadMaskToolStripMenuItem.Size = new System.Drawing.Size(255, 24);
        this.loadMaskToolStripMenuItem.Text = "Load Mask";
        this.loadMaskToolStripMenuItem.Click += new System.EventHandler(this.m_toolStripLoadMask_Click);
        // 
        // exportEQPointsToolStripMenuItem
        // 
        this.exportEQPointsToolStripMenuItem.Name = "exportEQPointsToolStripMenuItem";
        this.exportEQPointsToolStripMenuItem.Size = new System.Drawing.Size(255, 24);
        this.exportEQPointsToolStripMenuItem.Text = "Export EQ Points";
        // 
        // importEQPointsToolStripMenuItem
        // 
        this.importEQPointsToolStripMenuItem.Name = "importEQPointsToolStripMenuItem";
        this.importEQPointsToolStripMenuItem.Size = new System.Drawing.Size(255, 24);
        this.importEQPointsToolStripMenuItem.Text = "Import EQ Points";
        // 
        // toolStripMenuItem2
        // 
        this.toolStripMenuItem2.Name = "toolStripMenuItem2";
        this.toolStripMenuItem2.Size = new System.Drawing.Size(255, 24);
        this.toolStripMenuItem2.Text = "Import Coefficients";
        // 
        // toolStripMenuItem3
        // 
        this.toolStripMenuItem3.Name = "toolStripMenuItem3";
        this.toolStripMenuItem3.Size = new System.Drawing.Size(255, 24);
        this.toolStripMenuItem3.Text = "Export Coefficients";
        // 
        // toolStripMenuItem4
        // 
        this.toolStripMenuItem4.Name = "toolStripMenuItem4";
        this.toolStripMenuItem4.Size = new System.Drawing.Size(255, 24);
        this.toolStripMenuItem4.Text = "Export Simulated response";
        // 
        // toolStripMenuItem5
        // 
        this.toolStripMenuItem5.Name = "toolStripMenuItem5";
        this.toolStripMenuItem5.Size = new System.Drawing.Size(255, 24);
        this.toolStripMenuItem5.Text = "Load Initial Response";
        // 
        // toolStripMenuItem6
        // 
        this.toolStripMenuItem6.Name = "toolStripMenuItem6";
        this.toolStripMenuItem6.Size = new System.Drawing.Size(255, 24);
        this.toolStripMenuItem6.Text = "Load Mask";
        // 
        // toolStripMenuItem7
        // 
        this.toolStripMenuItem7.Name = "toolStripMenuItem7";
        this.toolStripMenuItem7.Size = new System.Drawing.Size(255, 24);
        this.toolStripMenuItem7.Text = "Export EQ Points";
        // 
        // toolStripMenuItem8
        // 
        this.toolStripMenuItem8.Name = "toolStripMenuItem8";
        this.toolStripMenuItem8.Size = new System.Drawing.Size(255, 24);
        this.toolStripMenuItem8.Text = "Import EQ Points";
        // 
        // IIRSpecView
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.m_iirDesignSplit2);
        this.Controls.Add(this.m_designToolStrip);
        this.Controls.Add(this.enablePanel);
        this.Margin = new System.Windows.Forms.Padding(4);
        this.Name = "IIRSpecView";
        this.Size = new System.Drawing.Size(1332, 580);
        this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.IIRSpecView_HelpRequested);
        this.enablePanel.ResumeLayout(false);
        this.enablePanel.PerformLayout();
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
        this.groupBox3.ResumeLayout(false);
        this.panel1.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
}
