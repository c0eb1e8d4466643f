/*
 * Streams, records and plots RTM state and PCM log packets that a real-time tuning host delivers
 * for one DSP module. Showing the AF coefficients or polar plot tab sends an enable payload
 * through SetCalData, subscribes the RTM state log code and routes each parsed packet to that
 * tab's view. The analyze tab records both log codes into two temp files as length-prefixed
 * packets until the user stops it or five minutes pass. A stopped or loaded recording is split
 * into near-end, far-end and output PCM files plus one temp file per PID, which the graphs and the
 * settings window read. Recordings save to and load from a versioned .ftt container.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.Win32;
using obviro.mm.avt.BaseFeaturePluginNS.Utility;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.FluenceCustomControls.Utility;
using obviro.mm.avt.FluenceCustomControls.Views;
using obviro.mm.avt.FluenceCustomControls.Views.AFCoeff;
using obviro.mm.avt.FP_FluenceV9.CalibrationView.Views.ViewControls;
using obviro.mm.avt.FP_FluenceV9.Properties;
using obviro.mm.avt.GenericControls.GraphView;
using obviro.mm.avt.GenericControls.GraphViewV3;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.Parsers;
using WaveFileLibrary;
using System.Threading.Tasks;

namespace obviro.mm.avt.FP_FluenceV9.TuningTool
{
    /// <summary>
    /// Interaction logic for RTM_SpecView.xaml
    /// </summary>
    internal partial class RTM_SpecView : UserControl
    {
        /// <summary>
        /// Every SetCalData that turns logging on or off first writes this value under
        /// PARAM in _indices. The 4-byte enable or disable payload is sent
        /// against that index.
        /// </summary>
        private const uint RTM_LOGGING_PARAM = 0x00010EB1;
        /// <summary>
        /// Used as the Name of the polar plot tab added in the constructor, and matched
        /// case-insensitively in UpdateRtmSpecViewTabItems to tell when that tab is selected.
        /// </summary>
        private const string PolarPlotTabName = "PolarPlot";

        /// <summary>
        /// Set from the constructor argument and replaced by LoadPrtmFile with the id stored in a
        /// loaded file. SaveLogFile writes it back into saved files, and InitializeRTMPIDList and
        /// Parse_RTM_State_Data use it to fetch the module definition.
        /// </summary>
        private uint _moduleId;
        private IModuleDefinition m_iModuleDef;
        /// <summary>
        /// Derived from _moduleId by reverse lookup in FLUENCEMODULE_ID_MAP. When no entry matches,
        /// it falls back to the enum's default value.
        /// </summary>
        FLUENCE_MODULE _moduleType;
        /// <summary>
        /// Rebuilt by Parse_RTM_State_Data with one definition for each recorded PID that the
        /// module defines. The settings window receives this same list instance.
        /// </summary>
        private List<IParamDefinition> _paramDefList;
        /// <summary>
        /// Keyed by each recorded PID, with a null version. It is passed out through
        /// OnRecordingFilesLoaded after a file load.
        /// </summary>
        private Dictionary<uint, uint?> _interfaceIdToVersionMap;
        private InterfaceDefinitionsDatabase _interfaceDefDb;
        private AFCoeffsView m_afCoeffsView;
        private ComplexAFCoeffsView m_complexAFCoeffsView;
        private PolarActGui _polarActGui;

        private IFPH_DSPRealtimeTuning _realtimeTuningHostHandle;
        private ILogger _logger;
        /// <summary>
        /// Parameters currently drawn on the graphs. OnRtmParametersChanged diffs the settings
        /// window's selection against this list to decide which lines to add, edit or remove.
        /// </summary>
        private List<CheckBoxTreeViewModelV2> m_renderedParamList;
        private IFPH_DefinitionsManager _defManager;
        /// <summary>
        /// Keeps the first payload seen for each PID while parsing recorded RTM data. The settings
        /// window receives this same dictionary.
        /// </summary>
        private Dictionary<uint, byte[]> m_pid_payload_dic = new Dictionary<uint, byte[]>();
        /// <summary>
        /// True between a successful start of recording and StopRecording or ClearSession.
        /// </summary>
        public bool RecordingInProgress
        {
            get { return m_recordingInProgress; }
        }
        private RTM_SettingsWindowV2 _rtmSettingsWindow;
        private bool _isSubbandModule;
        /// <summary>
        /// Filled with the ParamId of every module parameter whose ToolPolicy is RTM.
        /// Parse_RTM_State_Data writes temp files only for PIDs in this list.
        /// </summary>
        private List<uint> m_rtmPIDs;//List of PIDs for RTM Logs recording.
        /// <summary>
        /// Names of the blocks currently active. The settings window is re-initialized with this
        /// list whenever a block is added or removed.
        /// </summary>
        private List<string> _currentActiveBlocks;
        private SettingsWindowParams _settingsWindowParam;
        public event Action<FLUENCE_MODULE, string, Dictionary<uint, uint?>> OnRecordingFilesLoaded;
        public event EventHandler RecordingStoppedEvent;
        public event EventHandler RecordingStartedEvent;
        //variables for saving log files
        private bool m_recordingInProgress = false;
        private string m_pcmLogFileName = "";
        private string m_rtmStateLogFileName = "";
        private string m_nearEndWavFileName = "";
        private uint m_nearEndSamplingRate;
        private uint m_nearEndNumChannels;
        private string m_farEndWavFileName = "";
        private uint m_farEndSamplingRate = 0;
        private uint m_farEndNumChannels;
        private string m_outWavFileName = "";
        private uint m_outSamplingRate = 0;
        private uint m_outNumChannels;
        private bool m_isOfflineSession;
        /// <summary>
        /// Converted to 2 bytes by BitConverter in the constructor and copied into the 4-byte
        /// enable and disable payloads.
        /// </summary>
        private ushort enableVal = 1;
        private ushort disableVal = 0;
        /// <summary>
        /// Payloads sent through SetCalData against the index set in _indices. The enable payload
        /// holds 1 in its first two bytes and the disable payload holds 0; the last two bytes of
        /// both stay zero.
        /// </summary>
        private byte[] _enableRtmLoggingData;
        private byte[] _disableRtmLoggingData;
        /// <summary>
        /// Index set for every SetCalData call. The constructor may fill it from the caller's
        /// calibration indices, and the PARAM entry is written just before each logging enable or
        /// disable.
        /// </summary>
        private Dictionary<DSPRTC_INDEX, uint> _indices;
        /// <summary>
        /// Maps each recorded PID to a temp file of length-prefixed payloads. RenderRtmGraph needs
        /// an entry before it can draw that PID, and the finalizer deletes the files.
        /// </summary>
        private Dictionary<uint, string> m_pidRtmFileNameMap;
        /// <summary>
        /// Opened with FileMode.Create when recording starts, so the previous recording is
        /// discarded. Each received packet is written as a 4-byte length followed by its bytes.
        /// </summary>
        private BinaryWriter m_pcmFileWriter;
        private BinaryWriter m_rtmStateFileWriter;
        /// <summary>
        /// Records which log codes are currently subscribed with the host. Tab switches use it to
        /// avoid subscribing twice, and StopProcessingRtmData returns early unless the RTM state
        /// code is in it.
        /// </summary>
        private List<short> m_registeredLogCodes;
        /// <summary>
        /// Sleeps out the recording time limit. It is aborted on a manual stop, on ClearSession and
        /// on StopProcessingRtmData.
        /// </summary>
        private Thread m_limitRecordingThread;
        /// <summary>
        /// Read by UpdateRTMData to pick which view receives each live RTM packet. The constructor
        /// sets it to ANALYZE, and UpdateRtmSpecViewTabItems keeps it in step with the selected
        /// tab.
        /// </summary>
        private TAB_NAME m_activeTab;
        /// <summary>
        /// Decides when a selected parameter and a rendered one count as the same item, both when
        /// finding an existing line and when testing whether a line was unticked.
        /// </summary>
        private IEqualityComparer<CheckBoxTreeViewModelV2> _checkBoxTreeViewModelComparer 
            = new CheckBoxTreeViewModelV2Comparer();
        /// <summary>
        /// AddActiveBlock hands the settings window re-initialization to this executer, built with
        /// 50, rather than calling Initialize directly.
        /// </summary>
        private DelayedUiActionExecuter rtmSelectionChangedExecuter = new DelayedUiActionExecuter(50);

        /// <summary>
        /// The optional indices supply calibration table entries for the DSP index set. The
        /// enableRtmLogging argument is not read in this constructor.
        /// </summary>
        public RTM_SpecView(uint moduleId, IFPH_DSPRealtimeTuning realtimeTuningHostHandle, IFPH_DefinitionsManager iDefManager, bool isOffline,
            Dictionary<CALTABLE_INDEX, uint> indices = null, bool enableRtmLogging = false)
        {
            m_isOfflineSession = isOffline;
            _indices = new Dictionary<DSPRTC_INDEX, uint>();
            // The payloads are 4 bytes wide while the values are 2-byte ushorts, so BitConverter
            // fills only bytes 0 and 1, in machine byte order. On a little-endian host the enable
            // payload reads 01 00 00 00.
            _enableRtmLoggingData = new byte[4];
            _disableRtmLoggingData = new byte[4];
            BitConverter.GetBytes(enableVal).CopyTo(_enableRtmLoggingData, 0);
            BitConverter.GetBytes(disableVal).CopyTo(_disableRtmLoggingData, 0);
            // The sampling size, interface id and instance entries are copied only when all three
            // are present. The dataset entry is copied only inside that case. Otherwise _indices
            // starts empty and later gets only PARAM.
            if (indices != null && indices.ContainsKey(CALTABLE_INDEX.RTM_SAMPLINGSIZE_DBG_PARAM)
                && indices.ContainsKey(CALTABLE_INDEX.RTM_INTERFACE_ID_DBG_PARAM)
                && indices.ContainsKey(CALTABLE_INDEX.INSTANCE))
            {
                _indices.Add(DSPRTC_INDEX.M_DSP_RTC_PARAM_SAMPL_SIZE, indices[CALTABLE_INDEX.RTM_SAMPLINGSIZE_DBG_PARAM]);
                _indices.Add(DSPRTC_INDEX.M_DSP_RTC_PARAM_INTERFACE_ID, indices[CALTABLE_INDEX.RTM_INTERFACE_ID_DBG_PARAM]);
                _indices.Add(DSPRTC_INDEX.INSTANCE, indices[CALTABLE_INDEX.INSTANCE]);
                if (indices.ContainsKey(CALTABLE_INDEX.RTM_DATA_SET))
                {
                    _indices.Add(DSPRTC_INDEX.M_DSP_RTC_PARAM_DATASET, indices[CALTABLE_INDEX.RTM_DATA_SET]);
                }
            }
            _settingsWindowParam = new SettingsWindowParams
                                       {
                                           ShowAdvanced = true,
                                       };
            _moduleId = moduleId;
            // FirstOrDefault on an empty match yields a default KeyValuePair, so an unmapped id
            // gives the enum's default value, not an exception.
            _moduleType = Constants.FLUENCEMODULE_ID_MAP.Where(item => item.Value == moduleId).FirstOrDefault().Key;
            _paramDefList = new List<IParamDefinition>();
            _interfaceIdToVersionMap = new Dictionary<uint, uint?>();
            _logger = Logger.Instance;
            _realtimeTuningHostHandle = realtimeTuningHostHandle;
            _interfaceDefDb
                = new InterfaceDefinitionsDatabase(Properties.Resources.ModuleDefinitions);
            _currentActiveBlocks = new List<string>();
            m_renderedParamList = new List<CheckBoxTreeViewModelV2>();

            _defManager = iDefManager;
            if (_moduleId == Constants.MODULE_ID_MM_FLUENCE_SB || _moduleId == Constants.MODULE_ID_SM_FLUENCE_SB || _moduleId == 67922)
            {
                _isSubbandModule = true;
            }
            // InitializeComponent must run before any named control is touched.
            // InitializeRTMPIDList then loads m_iModuleDef, which the subband branch below passes
            // to ComplexAFCoeffsView.
            InitializeComponent();
            InitializeRTMPIDList();
            // Stop and save stay disabled until a recording has been started and stopped.
            m_analyzeStopBtn.IsEnabled = false;
            m_saveLogsBtn.IsEnabled = false;
            m_registeredLogCodes = new List<short>();
            m_pidRtmFileNameMap = new Dictionary<uint, string>();
            m_activeTab = TAB_NAME.ANALYZE;

            // Switches the RTM state graph into this view's mode and sets the two visibilities of
            // its scale options, before any data arrives.
            m_rtmStateCtrl.IsGraphUsedByRtmSpecView = true;
            m_rtmStateCtrl.EnableScaleOption(Visibility.Collapsed, Visibility.Visible);

            // An offline session can only load saved files. The AF coefficients tab and the
            // recording buttons are removed or hidden, and every remaining tab header is
            // collapsed. A live session instead hides the load button.
            if (isOffline)
            {
                m_tabCtrl.Items.Remove(m_afCoeffsTab);
                m_analyzeStartBtn.Visibility = Visibility.Collapsed;
                m_analyzeStopBtn.Visibility = Visibility.Collapsed;
                m_saveLogsBtn.Visibility = Visibility.Collapsed;

                // The style sets Visibility to Collapsed on each tab item container, which hides
                // the headers.
                Style tabItemStyle = new Style();
                tabItemStyle.Setters.Add(new Setter(VisibilityProperty, Visibility.Collapsed));
                m_tabCtrl.ItemContainerStyle = tabItemStyle;
            }
            else
            {
                m_loadLogsBtn.Visibility = Visibility.Collapsed;
            }
            // Both graphs share one handler, so clearing zoom lines on either graph clears them on
            // both.
            PcmPlots.ClearAllZoomLinesEvent += new ClearAllZoomLines_Delegate(m_SignalCtrl_ClearAllZoomLines);
            m_rtmStateCtrl.ClearAllZoomLinesEvent += new ClearAllZoomLines_Delegate(m_SignalCtrl_ClearAllZoomLines);
            PcmPlots.DisbleXZoomOption();
            m_rtmStateCtrl.DisbleXZoomOption();

            PcmPlots.ShouldPan = false;
            m_rtmStateCtrl.ShouldPan = false;
            // Zoom range changes on the PCM graph are forwarded to the RTM state graph, which
            // keeps the two x ranges aligned. X zoom and panning are turned off on both.
            PcmPlots.ZoomRangeModifiedEvent += new EventHandler<ZoomRangeModifiedArgs>(m_rtmStateCtrl.OnZoomRangeModified);

            if (_isSubbandModule)
            {
                // MODULE_ID_SM_FLUENCE_SB subscribes one PID and MODULE_ID_MM_FLUENCE_SB two. Any
                // other subband id (here only 67922) subscribes all eight.
                List<uint> featureRtmList = new List<uint>{Constants.PARAM_ID_SEC_AF_COEFFS_MONITOR_MIC0};
                List<uint> erleRtmList = new List<uint> {Constants.PARAM_ID_SEC_AF_COEFFS_MONITOR_MIC0, Constants.PARAM_ID_SEC_AF_COEFFS_MONITOR_MIC1};
                //if the module id corresponds to FFE all PIDs should be added
                //otherwise only the PIDs corresponding to the module should be added
                List<uint> allPidsList = new List<uint>
                                             {
                                                 Constants.PARAM_ID_SEC_AF_COEFFS_MONITOR_MIC0, 
                                                 Constants.PARAM_ID_SEC_AF_COEFFS_MONITOR_MIC1, 
                                                 Constants.PARAM_ID_SEC_AF_COEFFS_MONITOR_MIC2,
                                                 Constants.PARAM_ID_SEC_AF_COEFFS_MONITOR_MIC3,
                                                 Constants.PARAM_ID_SEC_AF_COEFFS_MONITOR_MIC4,
                                                 Constants.PARAM_ID_SEC_AF_COEFFS_MONITOR_MIC5,
                                                 Constants.PARAM_ID_SEC_AF_COEFFS_MONITOR_MIC6,
                                                 Constants.PARAM_ID_SEC_AF_COEFFS_MONITOR_MIC7
                                             };
                // For example, with _moduleId equal to MODULE_ID_MM_FLUENCE_SB the view monitors
                // MIC0 and MIC1. For module 67922 it monitors MIC0 through MIC7.
                List<uint> rtmPidsList = _moduleId == Constants.MODULE_ID_SM_FLUENCE_SB ? featureRtmList : (_moduleId == Constants.MODULE_ID_MM_FLUENCE_SB ? erleRtmList : allPidsList);

                // The complex view receives the caller's raw indices, not the translated _indices,
                // together with the PID list chosen above.
                m_complexAFCoeffsView
                    = new ComplexAFCoeffsView(_realtimeTuningHostHandle,m_iModuleDef, indices, rtmPidsList);
                m_afCoeffsTab.Content = m_complexAFCoeffsView;
            }
            else
            {
                m_afCoeffsView = new AFCoeffsView(Constants.PARAM_ID_FLUENCE_CMN_LEC_AF_COEFF_MONITOR);
                m_afCoeffsTab.Content = m_afCoeffsView;
            }
            // Only these two module ids get the extra polar plot tab and a PolarActGui. Everywhere
            // else _polarActGui stays null, and every use of it checks for that first.
            if (_moduleId == 67922 || _moduleId == 69429)
            {
                // Add PolarPlot tab item
                CustomTabItem polarPlotTabItem = new CustomTabItem
                                                     {
                                                         Name = PolarPlotTabName,
                                                         Header = "Polar Plot"
                                                     };
                _polarActGui = new PolarActGui();
                polarPlotTabItem.Content = _polarActGui;
                m_tabCtrl.Items.Add(polarPlotTabItem);
            }
            
            //Chose some default file names for the log files. They will be overwritten
            //when the recording is done
            //Initializes the file names for loading log files incase user uses the load files
            //first.
            m_pcmLogFileName = Path.GetTempFileName();
            // GetTempFileName creates each file with zero length. InitializeGraphs sees an empty
            // PCM log file as a recording whose PCM travels inside the RTM state log.
            m_rtmStateLogFileName = Path.GetTempFileName();
            m_nearEndWavFileName = Path.GetTempFileName();
            m_farEndWavFileName = Path.GetTempFileName();
            m_outWavFileName = Path.GetTempFileName();
        }

        /// <summary>
        /// Turns logging off and deletes every temp file this view created: the five log and PCM
        /// files plus the per-PID files listed in m_pidRtmFileNameMap.
        /// </summary>
        ~RTM_SpecView()
        {
            StopProcessingRtmData();

            List<string> fileList = new List<string>
                                        {
                                            m_pcmLogFileName,
                                            m_rtmStateLogFileName,
                                            m_nearEndWavFileName,
                                            m_farEndWavFileName,
                                            m_outWavFileName
                                        };

            // Each file is deleted only if it still exists, so files that were never created or
            // are already gone are skipped.
            foreach (string file in fileList)
            {
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
            }

            if (m_pidRtmFileNameMap != null)
            {
                foreach (uint pid in m_pidRtmFileNameMap.Keys)
                {
                    if (File.Exists(m_pidRtmFileNameMap[pid]))
                    {
                        File.Delete(m_pidRtmFileNameMap[pid]);
                    }
                }
            }
        }

        /// <summary>
        /// Deregisters the RTM data and resets the state.
        /// </summary>
        private void StopProcessingRtmData()
        {
            // With no RTM state subscription there is nothing to turn off, so neither the DSP nor
            // the host is contacted.
            if (m_registeredLogCodes == null || !m_registeredLogCodes.Contains(Constants.RTM_STATE_LOG_CODE))
            {
                return;
            }

            // An active recording is torn down first. The limit thread is stopped so it cannot
            // call StopRecording later, the handler is detached so no packet is written after the
            // writers close, and the writers are flushed and closed.
            if (m_recordingInProgress)
            {
                if (m_limitRecordingThread != null && m_limitRecordingThread.IsAlive)
                {
                    m_limitRecordingThread.Abort();
                }

                m_analyzeStopBtn.IsEnabled = false;

                if (_realtimeTuningHostHandle != null)
                {
                    _realtimeTuningHostHandle.OnLogPacketReceived
                        -= UpdateRTMData;
                }

                m_pcmFileWriter.Close();
                m_rtmStateFileWriter.Close();
                m_recordingInProgress = false;
                m_analyzeStartBtn.IsEnabled = true;
            }

            // PARAM is overwritten each time because _indices persists between calls and Add would
            // throw on a key that already exists.
            if (_indices.ContainsKey(DSPRTC_INDEX.PARAM))
            {
                _indices[DSPRTC_INDEX.PARAM] = RTM_LOGGING_PARAM;
            }
            else
            {
                _indices.Add(DSPRTC_INDEX.PARAM, RTM_LOGGING_PARAM);
            }

            FPResult setCalDataHandle = _realtimeTuningHostHandle.SetCalData(DSPRTC_MODULE_TYPE.AV,
                _indices, _disableRtmLoggingData);

            // When the DSP rejects the disable payload, the method stops here. The log code stays
            // subscribed and listed in m_registeredLogCodes.
            if (setCalDataHandle.Code != FPResult.ERROR_CODE.SUCCESS)
            {
                MessageBox.Show("Unable to set logging param to DSP!", "Error!");
                return;
            }

            // The handler is detached and the code is removed from the registered list only after
            // a successful deregistration, so a failed one leaves the state matching the host.
            bool resultSuccess = DeregisterLogCode(Constants.RTM_STATE_LOG_CODE);

            if (resultSuccess)
            {
                _realtimeTuningHostHandle.OnLogPacketReceived
                    -= UpdateRTMData;
                m_registeredLogCodes.Remove(Constants.RTM_STATE_LOG_CODE);
                if (_polarActGui != null)
                {
                    _polarActGui.StopPolarActDispatcher();
                }
            }
        }

        /// <summary>
        /// Adds the RTM_SettingsWindow to the UI.
        /// </summary>
        public void AddRtmSettingsWindow(RTM_SettingsWindowV2 settingsWindow)
        {
            // The window receives the live lists and dictionary by reference, so later changes in
            // this view reach it. Its selection changes are routed to OnRtmParametersChanged.
            _rtmSettingsWindow = settingsWindow;
            _rtmSettingsWindow.Initialize(_currentActiveBlocks, m_renderedParamList, _paramDefList, _settingsWindowParam, m_pid_payload_dic);
            _rtmSettingsWindow.SelectedParametersChangedEvent
                += OnRtmParametersChanged;

        }

        /// <summary>
        /// Initializes the rtm pids list.
        /// </summary>
        private void InitializeRTMPIDList()
        {
            // The definition is fetched only when not already loaded. If the manager still returns
            // none, the method returns before m_rtmPIDs is created, and that field keeps its
            // previous value.
            if (m_iModuleDef == null)
                _defManager.GetModuleDefinition(_moduleId, out m_iModuleDef);
            if (m_iModuleDef == null)
                return;

            // A fresh list is built on each call, so loading a file for another module replaces
            // the PID set instead of adding to it.
            m_rtmPIDs = new List<uint>();

            foreach (IParamDefinition paramDef in m_iModuleDef.ParamDefinitions)
            {
                if (paramDef.ToolPolicy == TOOL_POLICY.RTM)
                {
                    m_rtmPIDs.Add(paramDef.ParamId);
                }
            }
        }

        /// <summary>
        /// Handles the Loaded event of the UserControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Applies the initially selected tab's subscription state once the control is shown.
            UpdateRtmSpecViewTabItems();

            Window parentWindow = Window.GetWindow(this);
            // Hooking the parent window's Closing event lets logging be disabled and the log code
            // deregistered when the window closes.
            parentWindow.Closing += OnParentWindowClosing;
        }

        /// <summary>
        /// Resets the PCM and RTMState color assignments in ColorsProvider, then disables logging
        /// and deregisters.
        /// </summary>
        private void OnParentWindowClosing(object sender, CancelEventArgs e)
        {
            ColorsProvider.Instance.ResetColorsForGraph("PCM");
            ColorsProvider.Instance.ResetColorsForGraph("RTMState");
            StopProcessingRtmData();
        }

        /// <summary>
        /// Runs on the dispatcher thread through Dispatcher.Invoke from UpdateRTMData. Non-subband
        /// modules update the real AF coefficients view; subband modules update the complex view.
        /// </summary>
        private void AFCoeffsViewUpdate(Dictionary<uint, byte[]> pid_payload_dic)
        {
            if (!_isSubbandModule && m_afCoeffsView != null)
            {
                m_afCoeffsView.UpdateRTMDataToView(pid_payload_dic);
            }
            else if (_isSubbandModule && m_complexAFCoeffsView != null)
            {
                m_complexAFCoeffsView.UpdateRTMDataToView(pid_payload_dic);
            }
        }
        private void m_SignalCtrl_ClearAllZoomLines()
        {
            PcmPlots.ClearAllZoomLines();
            m_rtmStateCtrl.ClearAllZoomLines();
        }

        /// <summary>
        /// The block is recorded even when no settings window exists yet, so a window attached
        /// later through AddRtmSettingsWindow starts with the full list.
        /// </summary>
        public void AddActiveBlock(string blockName)
        {
            _currentActiveBlocks.Add(blockName);
            if (_rtmSettingsWindow == null)
            {
                return;
            }

            Action<List<string>, List<CheckBoxTreeViewModelV2>, List<IParamDefinition>, SettingsWindowParams, Dictionary<uint, byte[]>> _rtmWindowInitFunc
                = _rtmSettingsWindow.Initialize;
            // The executer receives the bound Initialize method and the same argument instances
            // that RemoveActiveBlock passes directly.
            rtmSelectionChangedExecuter.Execute(_rtmWindowInitFunc, null, new object[] { _currentActiveBlocks
                                                , m_renderedParamList, _paramDefList, _settingsWindowParam, m_pid_payload_dic });
        }

        /// <summary>
        /// Removes the block's lines from the graphs, drops its entries from m_renderedParamList,
        /// and re-initializes the settings window with the reduced lists.
        /// </summary>
        public void RemoveActiveBlock(string blockName)
        {
            _currentActiveBlocks.Remove(blockName);

            List<CheckBoxTreeViewModelV2> itemsToBeDeleted 
                = m_renderedParamList.FindAll(item => item.BlockName == blockName);
            //for every item to be deleted we need to remove it from the view
            //this is not required in reload tabs as the GUI controls get reset
            //and reloaded. So only the list needs to be reset
            m_renderedParamList.ForEach(item =>
                                            {
                                                // Each rendered item of this block is checked. If
                                                // its zero-based channel exceeds the channel limit
                                                // of its plot type, it is only disabled; otherwise
                                                // its line is removed from the graph it was drawn
                                                // on.
                                                if (item.BlockName == blockName)
                                                {
                                                    int intCH = CalculateChannel(item.Channel);
                                                    if (intCH > GetPlotNumChannels(item.PlotType) && GetPlotNumChannels(item.PlotType) != null)
                                                    {
                                                        item.IsEnabled = false;
                                                        return;
                                                    }
                                                    RenderRtmGraph(RENDER_RESULT.REMOVE, item.InterfaceId, item.DataOffset, item.QFormat, item.ConfigEleType, item.PlotType, item.DisplayText, item.RectColor, null, null);
                                                }
                                            });
            // The list is cleaned in a separate RemoveAll because removing items inside the
            // ForEach above would change the list while it is being enumerated.
            m_renderedParamList.RemoveAll(item => item.BlockName == blockName);

            if (_rtmSettingsWindow == null)
            {
                return;
            }
            // Unlike AddActiveBlock, this path calls Initialize immediately rather than through
            // the executer.
            _rtmSettingsWindow.Initialize(_currentActiveBlocks, m_renderedParamList, _paramDefList, _settingsWindowParam, m_pid_payload_dic);
        }

        public void ClearActiveBlocks()
        {
            // A copy is iterated because RemoveActiveBlock removes from _currentActiveBlocks, and
            // changing a list during a foreach over it throws.
            List<string> blocksToBeRemoved = new List<string>(_currentActiveBlocks);
            foreach (string block in blocksToBeRemoved)
            {
                RemoveActiveBlock(block);
            }
        }

        /// <summary>
        /// Returns without doing anything when either graph control is missing.
        /// </summary>
        public void ClearGraphs()
        {
            if (PcmPlots == null || m_rtmStateCtrl == null)
            {
                return;
            }
            PcmPlots.ClearAllLines();
            m_rtmStateCtrl.ClearAllLines();
        }

        /// <summary>
        /// Handler for the host's OnLogPacketReceived event. PCM packets are only stored while
        /// recording. RTM state packets are parsed into PID payloads, sent to the visible live tab,
        /// and stored while recording. Any other log code is logged as an error.
        /// </summary>
        private void UpdateRTMData(short logcode, byte[] data)
        {
            if (data == null)
            {
                return;
            }

            switch (logcode)
            {
                // While recording, each packet is written as a 4-byte length followed by its
                // bytes, the framing that Parse_PCM_Data reads back.
                case Constants.PCM_LOG_CODE:
                    //dispatch the packet to realtime tab
                    if (m_recordingInProgress)
                    {
                        m_pcmFileWriter.Write(data.Length);
                        m_pcmFileWriter.Write(data);
                    }
                    break;
                case Constants.RTM_STATE_LOG_CODE:
                    Dictionary<uint, byte[]> pid_payload_dic = null;
                    try
                    {
                        //dispatch the packet to realtime tab
                        pid_payload_dic = LogCodeParsers.ParseLogCode_0x184B(data);

                        // The AF coefficients view is updated only while its tab is active.
                        // Dispatcher.Invoke runs the update on the control's dispatcher thread and
                        // waits for it to finish.
                        if (m_activeTab == TAB_NAME.AF_COEFFS && pid_payload_dic != null)
                        {
                            Dispatcher.Invoke(new GetDataDelegate(AFCoeffsViewUpdate), pid_payload_dic);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A parse failure is logged with the code, length and hex dump of the
                        // packet. pid_payload_dic then stays null, so the packet is neither
                        // plotted nor recorded.
                        _logger.Log(LogMsgTypes.Error,
                            GetType().Name,
                            "Error parsing log for logCode: 0x" + logcode.ToString("X4")
                                + ", length: " + data.Length.ToString() + " Data: " + BitConverter.ToString(data)
                                + ex.Message + ex.StackTrace);
                    }

                    // Packets that produce no PID payloads are not written to the recording
                    // either, since this return comes before the write below.
                    if (pid_payload_dic == null)
                    {
                        return;
                    }

                    // send PID 69336 (AT_PARAMID_SVA_RTM_POLAR_DATA_OBJ) or 69636  (AT_PARAM_ID_STMO_RTM_POLAR_DATA) to PolarActGui to plot polar plot
                    if (m_activeTab == TAB_NAME.POLARPLOT && _polarActGui != null)
                    {                       
                        byte[] polarPlotPayload = null;
                        uint pid = 0;

                        // Any module id other than the two listed leaves pid at 0. TryGetValue
                        // then normally finds nothing, and no polar update happens.
                        switch (_moduleId)
                        {
                            case 67922: // STMO module Id
                                pid = 0x00011004; // AT_PARAM_ID_STMO_RTM_POLAR_DATA
                                break;
                            case 69429: // SVA module Id
                                pid = 0x00010ED8; // AT_PARAMID_SVA_RTM_POLAR_DATA_OBJ
                                break;
                        }

                        // TryGetValue leaves polarPlotPayload null when the PID is absent, so
                        // packets without polar data are skipped.
                        pid_payload_dic.TryGetValue(pid, out polarPlotPayload);
                        if (polarPlotPayload != null)
                        {
                            _polarActGui.UpdateRtmDataToView(polarPlotPayload, pid);
                        }
                    }

                    // The raw packet, not the parsed payloads, is written with the same length
                    // prefix so Parse_RTM_State_Data can parse it again later.
                    if (m_recordingInProgress)
                    {
                        m_rtmStateFileWriter.Write(data.Length);
                        m_rtmStateFileWriter.Write(data);

                    }
                    break;
                default:
                    _logger.Log(LogMsgTypes.Error,
                                GetType().Name,
                                "Received data for unknown logCode: 0x" + logcode.ToString("X4")
                                    + ", Data: " + BitConverter.ToString(data));
                    break;
            }
        }

        /// <summary>
        /// Returns true only when the host reports SUCCESS. A missing host handle keeps the initial
        /// NO_PHONE_CONNECTED result, and an exception from the host is logged and turned into the
        /// same error code, so callers only see false.
        /// </summary>
        private bool RegisterLogCode(short logCode)
        {
            FPResult res = new FPResult(FPResult.RESULT_TYPE.ERROR,
                FPResult.ERROR_CODE.NO_PHONE_CONNECTED,
                "Not Initialized");
            try
            {
                if (_realtimeTuningHostHandle != null)
                {
                    res = _realtimeTuningHostHandle.SubscribeRTMData(logCode);
                }
            }
            catch (Exception ex)
            {
                _logger.Log(LogMsgTypes.Error, GetType().Name,
                            "Exception while registering LogCode: 0x" + logCode.ToString("X4") + " " + ex.Message);
                res = new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.NO_PHONE_CONNECTED,
                                   "Encountered Exception while registering LogCode: 0x" + logCode.ToString("X4") + " " +
                                   ex.Message);
            }

            if (res.Code == FPResult.ERROR_CODE.SUCCESS)
            {
                _logger.Log(LogMsgTypes.Information, GetType().Name, "LogCode: 0x" + logCode.ToString("X4") + " registration successful.");
                return true;
            }

            _logger.Log(LogMsgTypes.Error, GetType().Name, "Error registering log code: 0x" + logCode.ToString("X4") + "!!");
            return false;
        }

        /// <summary>
        /// Mirrors RegisterLogCode for unsubscribing. It returns true only on SUCCESS, and a
        /// missing handle or an exception yields false.
        /// </summary>
        private bool DeregisterLogCode(short logCode)
        {
            FPResult res = new FPResult(FPResult.RESULT_TYPE.ERROR,
                FPResult.ERROR_CODE.NO_PHONE_CONNECTED,
                "Not Initialized");
            try
            {
                if (_realtimeTuningHostHandle != null)
                {
                    res = _realtimeTuningHostHandle.UnsubscribeRTMData(logCode);
                }
            }
            catch (Exception ex)
            {
                _logger.Log(LogMsgTypes.Error, GetType().Name,
                            "Exception while deregistering LogCode: 0x" + logCode.ToString("X4") + " " + ex.Message);
                res = new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.NO_PHONE_CONNECTED,
                                   "Encountered Exception while deregistering LogCode: 0x" + logCode.ToString("X4") + " " +
                                   ex.Message);
            }

            if (res.Code == FPResult.ERROR_CODE.SUCCESS)
            {
                _logger.Log(LogMsgTypes.Information, GetType().Name, "LogCode: 0x" + logCode.ToString("X4") + " deregistration successful.");
                return true;
            }

            _logger.Log(LogMsgTypes.Error, GetType().Name, "Error deregistering log code: 0x" + logCode.ToString("X4") + "!!");
            return false;
        }

        /// <summary>
        /// Splits a recorded RTM state log into one temp file per PID, keeping only PIDs in
        /// m_rtmPIDs. It then rebuilds _paramDefList and _interfaceIdToVersionMap from the PIDs
        /// that had data.
        /// </summary>
        private void Parse_RTM_State_Data(string fileName)
        {
            m_statusText.Text = "Parsing RTM data...";

            // Writers live only for this call. The file names outlive it in m_pidRtmFileNameMap,
            // which RenderRtmGraph later reads by PID.
            Dictionary<uint, BinaryWriter> pidFileWriterMap = new Dictionary<uint, BinaryWriter>();

            //clear the old files if any
            foreach (uint pid in m_pidRtmFileNameMap.Keys)
            {
                if (File.Exists(m_pidRtmFileNameMap[pid]))
                {
                    File.Delete(m_pidRtmFileNameMap[pid]);
                }
            }

            //clear the old mapping
            m_pidRtmFileNameMap.Clear();

            //Parse the log packets and write the data to the temp files
            using (BinaryReader readRtmState = new BinaryReader(File.Open(fileName, FileMode.Open)))
            {
                int totalProcessedBytes = 0;
                // Each record is a 4-byte length and then that many bytes. For a 20-byte file
                // holding one 16-byte packet, the loop reads the length, reaches 4, reads 16
                // bytes, reaches 20 and stops.
                while (totalProcessedBytes < readRtmState.BaseStream.Length)
                {
                    int logPacketSize = readRtmState.ReadInt32();
                    totalProcessedBytes += 4;
                    // A negative length or one running past the end of the file ends parsing,
                    // keeping the packets read so far instead of throwing on a truncated tail.
                    if (logPacketSize < 0 || logPacketSize > readRtmState.BaseStream.Length - totalProcessedBytes)
                    {
                        break;
                    }
                    byte[] data = new byte[logPacketSize];
                    readRtmState.Read(data, 0, logPacketSize);
                    totalProcessedBytes += logPacketSize;

                    Dictionary<uint, byte[]> pid_payload_dic
                        = LogCodeParsers.ParseLogCode_0x184B(data);

                    if (pid_payload_dic != null)
                    {
                        foreach (uint pid in pid_payload_dic.Keys)
                        {
                            // Payloads for PIDs the module does not mark with the RTM tool policy
                            // are skipped and get no temp file.
                            if (!m_rtmPIDs.Contains(pid))
                            {
                                continue;
                            }

                            // The first payload seen for a PID creates its temp file and writer.
                            // Later payloads for that PID append to the same writer.
                            if (!m_pidRtmFileNameMap.Keys.Contains(pid))
                            {
                                string tempFileName = Path.GetTempFileName();
                                m_pidRtmFileNameMap.Add(pid, tempFileName);
                                var newWriter = new BinaryWriter(File.Open(tempFileName, FileMode.OpenOrCreate));
                                pidFileWriterMap.Add(pid, newWriter);
                            }
                            // Each payload is stored with its own 4-byte length prefix, so the
                            // per-PID file can be read back record by record.
                            pidFileWriterMap[pid].Write(pid_payload_dic[pid].Length);
                            pidFileWriterMap[pid].Write(pid_payload_dic[pid]);
                            // Only the first payload per PID is kept, because an existing entry is
                            // never replaced.
                            if (!m_pid_payload_dic.ContainsKey(pid))
                            {
                                m_pid_payload_dic.Add(pid, pid_payload_dic[pid]);
                            }
                        }
                    }
                }
                // Closing the writers flushes them before RenderRtmGraph reads the files.
                foreach (uint pid in pidFileWriterMap.Keys)
                {
                    //close the writers
                    pidFileWriterMap[pid].Close();
                }

                // The module definition is fetched again because LoadPrtmFile may have changed
                // _moduleId since the last lookup.
                _paramDefList.Clear();
                _interfaceIdToVersionMap.Clear();
                _defManager.GetModuleDefinition(_moduleId, out m_iModuleDef);
                //Get all the ParamDefinitions and the interface versions
                foreach (uint interfaceId in m_pidRtmFileNameMap.Keys)
                {
                    // A recorded PID with no matching definition still gets a version-map entry
                    // but is left out of _paramDefList.
                    IParamDefinition pDef = m_iModuleDef.ParamDefinitions
                                                        .FirstOrDefault(x => x.ParamId == interfaceId);

                    if (pDef != null)
                    {
                        _paramDefList.Add(pDef);
                    }

                    //let the version be null for now. It will be taken from the Rtm_Specview logfile
                    _interfaceIdToVersionMap.Add(interfaceId, null);
                }
            }
        }

        /// <summary>
        /// Reads a PCM log of length-prefixed packets and sorts each decoded packet's samples into
        /// the near-end, far-end or output file by tap point. Each tap point's sampling rate and
        /// channel count are taken from its last packet. It returns the result of the last packet's
        /// decode, or false for an empty file.
        /// </summary>
        private bool Parse_PCM_Data(string fileName)
        {

            bool resultSuccess = true;

            BinaryWriter writeNearEnd = null;
            BinaryWriter writeFarEnd = null;
            BinaryWriter writeOut = null;
            try
            {
                m_statusText.Text = "Parsing PCM data...";
                // FileMode.Create truncates the three output files, so each parse starts from
                // empty files.
                writeNearEnd =
                    new BinaryWriter(File.Open(m_nearEndWavFileName, FileMode.Create));
                writeFarEnd =
                    new BinaryWriter(File.Open(m_farEndWavFileName, FileMode.Create));
                writeOut =
                    new BinaryWriter(File.Open(m_outWavFileName, FileMode.Create));
                using (BinaryReader readPcm = new BinaryReader(File.Open(fileName, FileMode.Open)))
                {
                    int totalProcessedBytes = 0;
                    // An empty file marks the result as failed but still leaves the three outputs
                    // created and empty.
                    if (readPcm.BaseStream.Length == 0)
                    {
                        resultSuccess = false;
                    }
                    while (totalProcessedBytes < readPcm.BaseStream.Length)
                    {
                        // The packet framing matches the writer in UpdateRTMData: a 4-byte length
                        // and then the bytes. An invalid length ends the loop, as in the RTM
                        // parser.
                        int logPacketSize = readPcm.ReadInt32();
                        totalProcessedBytes += 4;
                        if (logPacketSize < 0 || logPacketSize > readPcm.BaseStream.Length - totalProcessedBytes)
                        {
                            break;
                        }
                        byte[] data = new byte[logPacketSize];
                        readPcm.Read(data, 0, logPacketSize);
                        totalProcessedBytes += logPacketSize;
                        UInt64 timeStamp = 0;
                        uint interfaceId = 0, sampRate = 0, numCh = 0;
                        byte[] pcmData = null;
                        // resultSuccess is overwritten by every packet, so a failure in an earlier
                        // packet is hidden by a later success.
                        resultSuccess = LogCodeParsers.ParseLogCode_0x158A(data, ref timeStamp, ref interfaceId, ref sampRate, ref numCh, ref pcmData);
                        BinaryWriter tempWriter = null;

                        // Packets that fail to decode, or that carry an interface id other than
                        // the three tap points, leave tempWriter null and are dropped.
                        if (resultSuccess)
                        {
                            switch (interfaceId)
                            {
                                case Constants.NEAR_END_TAP_POINT: //Near end
                                    tempWriter = writeNearEnd;
                                    m_nearEndSamplingRate = sampRate;
                                    m_nearEndNumChannels = numCh;
                                    break;
                                case Constants.FAR_END_TAP_POINT: //Far end
                                    tempWriter = writeFarEnd;
                                    m_farEndSamplingRate = sampRate;
                                    m_farEndNumChannels = numCh;
                                    break;
                                case Constants.OUT_TAP_POINT: //Out
                                    tempWriter = writeOut;
                                    m_outSamplingRate = sampRate;
                                    m_outNumChannels = numCh;
                                    break;
                            }
                        }
                        if (tempWriter != null)
                        {
                            tempWriter.Write(pcmData);
                        }
                    }
                }
                writeNearEnd.Close();
                writeFarEnd.Close();
                writeOut.Close();

            }
            catch (Exception ex)
            {
                _logger.Log(LogMsgTypes.Error, GetType().Name,
                    "Exception in parsing PCM data.",
                    ex.Message, ex.StackTrace);
            }
            finally
            {
                if (writeNearEnd != null) writeNearEnd.Close();
                if (writeFarEnd != null) writeFarEnd.Close();
                if (writeOut != null) writeOut.Close();
            }

            return resultSuccess;
        }

        /// <summary>
        /// Parse the 0x184B log contained PCM recording into Near Far and Out PCM files
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private bool Parse_PCM_Data_V2(string fileName)
        {
            bool resultSuccess = true;

            BinaryWriter writeNearEnd = null;
            BinaryWriter writeFarEnd = null;
            BinaryWriter writeOut = null;
            try
            {
                m_statusText.Text = "Parsing PCM data...";
                writeNearEnd =
                    new BinaryWriter(File.Open(m_nearEndWavFileName, FileMode.Create));
                writeFarEnd =
                    new BinaryWriter(File.Open(m_farEndWavFileName, FileMode.Create));
                writeOut =
                    new BinaryWriter(File.Open(m_outWavFileName, FileMode.Create));

                using (BinaryReader readPcm = new BinaryReader(File.Open(fileName, FileMode.Open)))
                {
                    int totalProcessedBytes = 0;

                    if (readPcm.BaseStream.Length == 0)
                    {
                        resultSuccess = false;
                    }

                    while (totalProcessedBytes < readPcm.BaseStream.Length)
                    {
                        #region Process PCM
                        // Process PCM
                        int logPacketSize = readPcm.ReadInt32();
                        totalProcessedBytes += 4;
                        if (logPacketSize < 0 || logPacketSize > readPcm.BaseStream.Length - totalProcessedBytes)
                        {
                            break;
                        }
                        byte[] data = new byte[logPacketSize];
                        readPcm.Read(data, 0, logPacketSize);
                        totalProcessedBytes += logPacketSize;
                        UInt32 interfaceId, sampRate, numCh;
                        // A packet that does not parse yields null and is skipped without changing
                        // resultSuccess.
                        var res = LogCodeParsers.ParseLogCode_0x184B(data);

                        if(res != null)
                        {
                            foreach (uint interfaceIdKey in res.Keys)
                            {
                                byte[] pcmData = null;
                                BinaryWriter tempWriter = null;

                                // resultSuccess reflects only the last PCM payload decoded.
                                // Packets without that PID leave it unchanged, so a file with no
                                // PCM payloads can still return true.
                                if (interfaceIdKey == Constants.PCM_DATA_PID) //PCM record
                                {
                                    resultSuccess = LogCodeParsers.ParseLogCode_0x184B_PCMData(
                                        res[interfaceIdKey],
                                        out interfaceId, out sampRate, out numCh, out pcmData);

                                    switch (interfaceId)
                                    {
                                        case Constants.NEAR_END_TAP_POINT: //Near end
                                            tempWriter = writeNearEnd;
                                            m_nearEndSamplingRate = sampRate;
                                            m_nearEndNumChannels = numCh;
                                            break;
                                        case Constants.FAR_END_TAP_POINT: //Far end
                                            tempWriter = writeFarEnd;
                                            m_farEndSamplingRate = sampRate;
                                            m_farEndNumChannels = numCh;
                                            break;
                                        case Constants.OUT_TAP_POINT: //Out
                                            tempWriter = writeOut;
                                            m_outSamplingRate = sampRate;
                                            m_outNumChannels = numCh;
                                            break;
                                    }

                                    // A null pcmData or an unknown tap point means nothing is
                                    // written for that payload.
                                    if (tempWriter != null && pcmData != null)
                                    {
                                        tempWriter.Write(pcmData);
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                }

                writeNearEnd.Close();
                writeFarEnd.Close();
                writeOut.Close();

            }
            catch (Exception ex)
            {
                _logger.Log(LogMsgTypes.Error, GetType().Name,
                    "Exception in parsing PCM data.",
                    ex.Message, ex.StackTrace);
            }
            finally
            {
                if (writeNearEnd != null) writeNearEnd.Close();
                if (writeFarEnd != null) writeFarEnd.Close();
                if (writeOut != null) writeOut.Close();
            }

            return resultSuccess;
        }

        /// <summary>
        /// Renders the Pcm and RTM State graphs
        /// </summary>
        private void RenderPcmGraphs()
        {
            m_statusText.Text = "Rendering graphs...";
            PcmPlots.ClearAllLines();
            // The RTM state graph's x axis is set only after the PCM series finish rendering, in
            // OnPcmDataRenderingCompleted.
            PcmPlots.PcmDataRenderingCompletedEvent += OnPcmDataRenderingCompleted;
            // The three series read the files filled by the PCM parsers, using the sampling rate
            // and channel count those parsers recorded for each tap point.
            PcmPlots.AddPcmData("Near-End", m_nearEndWavFileName, m_nearEndSamplingRate, m_nearEndNumChannels);
            PcmPlots.AddPcmData("Far-End", m_farEndWavFileName, m_farEndSamplingRate, m_farEndNumChannels);
            PcmPlots.AddPcmData("Output", m_outWavFileName, m_outSamplingRate, m_outNumChannels);
        }

        /// <summary>
        /// Completion handler for PCM rendering. It refreshes the axis labels and restores the
        /// arrow cursor.
        /// </summary>
        private void OnPcmDataRenderingCompleted(object sender, EventArgs e)
        {
            PcmPlots.UpdateAxisText();
            int numOfSamples = PcmPlots.SamplesPerChannel;
            // The RTM state graph is given the near-end sampling rate and the PCM graph's samples
            // per channel, so both graphs span the same time range.
            m_rtmStateCtrl.SetSamplingRate(m_nearEndSamplingRate, numOfSamples, true);
            m_statusText.Text = "Loading data complete.";
            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Adds, replaces or removes one parameter's line. ADD and EDIT read the PID's temp file
        /// through RtmFileParser and draw the resulting points on the graph chosen by plot type;
        /// REMOVE only deletes the line.
        /// </summary>
        private void RenderRtmGraph(RENDER_RESULT option,
            uint pid, int offset, uint? qfactor,
            Type t, FLUENCE_RTM_PLOT_TYPE plotType, string rtmParamName, Color clr,
            List<int> dependentOffsetsList, List<Type> dependentTypesList)
        {
            QFACTOR q = QFACTOR.NONE;
            OPERATOR inpOperator = OPERATOR.NONE;

            // The line key combines PID and offset as two 8-digit hex numbers. PID 0x11004 at
            // offset 16 gives "00011004_00000010".
            string displayName = string.Format("{0:X8}_{1:X8}", pid, offset);

            if (option == RENDER_RESULT.ADD || option == RENDER_RESULT.EDIT)
            {
                // A parameter whose PID produced no recorded data cannot be drawn, so the user is
                // told and nothing changes.
                if (!m_pidRtmFileNameMap.Keys.Contains(pid))
                {
                    MessageBox.Show("Unable to find data for the parameter",
                        "Error!");
                    return;
                }

                string fileName = m_pidRtmFileNameMap[pid];
                SignalGraphCtlV3 chosenControl = GetPlotControl(ref inpOperator, plotType);
                if (chosenControl != null)
                {
                    // EDIT removes the existing line first, so redrawing it with new settings does
                    // not add a second line under the same key.
                    if (option == RENDER_RESULT.EDIT)
                    {
                        chosenControl.RemoveLineGraphData(displayName, rtmParamName);
                    }
                    // The parser always receives NONE from q. The caller's qfactor goes only to
                    // AddLineGraphData.
                    List<double> yPoints = RtmFileParser.ParseRtmData(fileName, pid,
                        t, offset, q, dependentOffsetsList, dependentTypesList, inpOperator);
                    chosenControl.AddLineGraphData(displayName, rtmParamName, yPoints, clr, qfactor);
                }
            }
            else
            {
                // Removal needs no recorded data, so it works even after m_pidRtmFileNameMap has
                // been rebuilt without this PID.
                SignalGraphCtlV3 chosenControl = GetPlotControl(plotType);
                if (chosenControl != null)
                {
                    chosenControl.RemoveLineGraphData(displayName, rtmParamName);
                }
            }
        }

        /// <summary>
        /// Chooses the value operator from the plot type, LOG10 for the FFT plot and NONE for all
        /// others, then picks the control with the overload below.
        /// </summary>
        private SignalGraphCtlV3 GetPlotControl(ref OPERATOR inpOperator, FLUENCE_RTM_PLOT_TYPE plotType)
        {
            switch (plotType)
            {
                case FLUENCE_RTM_PLOT_TYPE.NE_FFT_PLOT:
                    inpOperator = OPERATOR.LOG10;
                    break;
                default:
                    inpOperator = OPERATOR.NONE;
                    break;
            }
            return GetPlotControl(plotType);
        }

        /// <summary>
        /// The near-end time input and output types draw on the PCM graph. Every other plot type,
        /// listed or not, draws on the RTM state graph.
        /// </summary>
        private SignalGraphCtlV3 GetPlotControl(FLUENCE_RTM_PLOT_TYPE plotType)
        {
            SignalGraphCtlV3 graphCtrl = null;
            switch (plotType)
            {
                case FLUENCE_RTM_PLOT_TYPE.NE_TIME_INPUT:
                case FLUENCE_RTM_PLOT_TYPE.NE_TIME_OUTPUT:
                    graphCtrl = PcmPlots;
                    break;
                case FLUENCE_RTM_PLOT_TYPE.NE_CH_QUALITY:
                case FLUENCE_RTM_PLOT_TYPE.NE_CHQUALITY_2:
                case FLUENCE_RTM_PLOT_TYPE.GAIN_PLOT:
                case FLUENCE_RTM_PLOT_TYPE.NE_FFT_PLOT:
                    graphCtrl = m_rtmStateCtrl;
                    break;
                default:
                    graphCtrl = m_rtmStateCtrl;
                    break;
            }
            return graphCtrl;
        }

        /// <summary>
        /// Returns the channel limit that callers compare against a zero-based channel. The two
        /// time plot types derive it from recorded channel counts; all other types allow up to
        /// channel 1.
        /// </summary>
        private uint? GetPlotNumChannels(FLUENCE_RTM_PLOT_TYPE plotType)
        {
            uint? plotNumCh = 0;
            switch (plotType)
            {
                case FLUENCE_RTM_PLOT_TYPE.NE_TIME_OUTPUT:
                    // The subtraction is unsigned, so with zero recorded channels it wraps to
                    // uint.MaxValue and no channel is over the limit. With 4 channels the limit is
                    // 3.
                    plotNumCh = m_nearEndNumChannels - 1;
                    break;
                case FLUENCE_RTM_PLOT_TYPE.NE_TIME_INPUT:
                    plotNumCh = m_farEndNumChannels - 1;
                    break;
                case FLUENCE_RTM_PLOT_TYPE.NE_CH_QUALITY:
                case FLUENCE_RTM_PLOT_TYPE.NE_CHQUALITY_2:
                case FLUENCE_RTM_PLOT_TYPE.GAIN_PLOT:
                case FLUENCE_RTM_PLOT_TYPE.NE_FFT_PLOT:
                    plotNumCh = 1;
                    break;
                default:
                    plotNumCh = 1;
                    break;
            }
            return plotNumCh;
        }

        /// <summary>
        /// Turns the recorded temp files into graph data: PCM first, choosing the parser by whether
        /// the PCM log is empty, then the RTM state split. Success depends only on the PCM parse.
        /// </summary>
        private bool InitializeGraphs()
        {
            bool resultSuccess = false;
            FileInfo fileInfo = new FileInfo(m_pcmLogFileName);
            try
            {
                if (fileInfo.Length != 0)//In recording due to pcm data recording constraints on dsp
                {
                    resultSuccess = Parse_PCM_Data(m_pcmLogFileName);
                }
                else//For recording logs after February 19, 2013
                {
                    resultSuccess = Parse_PCM_Data_V2(m_rtmStateLogFileName);
                }
                // The RTM state log is always split, whichever PCM parser ran, because the per-PID
                // files feed the parameter lines.
                Parse_RTM_State_Data(m_rtmStateLogFileName);
            }
            catch (Exception)
            {
            }

            // On success the rendered-parameter list is cleared, since the graphs are redrawn from
            // new files and the old lines no longer apply.
            if (resultSuccess)
            {
                RenderPcmGraphs();
                m_renderedParamList.Clear();
                return true;
            }
            // On failure the canvas messages are cleared and no rendering starts.
            PcmPlots.ClearCanvasText();
            m_rtmStateCtrl.ClearCanvasText();
            return false;
        }
        private void m_tabCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateRtmSpecViewTabItems();
        }

        /// <summary>
        /// Keeps the DSP logging state and the RTM state subscription in step with the selected
        /// tab. AF coefficients and polar plot switch live streaming on; the analyze tab switches
        /// it off unless recording; any other tab only stops the polar dispatcher.
        /// </summary>
        private void UpdateRtmSpecViewTabItems()
        {
            TabControl tabControl = m_tabCtrl;

            if (tabControl == null)
            {
                return;
            }

            TabItem tabSelected = (TabItem)tabControl.SelectedItem;

            // Tab checks run in this order, so the AF coefficients tab wins if more than one test
            // would match.
            if ((m_afCoeffsTab).IsSelected)
            {
                m_activeTab = TAB_NAME.AF_COEFFS;
                // Live streaming is set up only when the RTM state code is not already registered,
                // so moving between the two live tabs does not send a second enable.
                if (!m_registeredLogCodes.Contains(Constants.RTM_STATE_LOG_CODE))
                {
                    if (_indices.ContainsKey(DSPRTC_INDEX.PARAM))
                    {
                        _indices[DSPRTC_INDEX.PARAM] = RTM_LOGGING_PARAM;
                    }
                    else
                    {
                        _indices.Add(DSPRTC_INDEX.PARAM, RTM_LOGGING_PARAM);
                    }

                    // The DSP logging enable is sent before subscribing. If the DSP rejects it, no
                    // handler is attached and no code is registered.
                    FPResult setCalDataHandle = _realtimeTuningHostHandle.SetCalData(DSPRTC_MODULE_TYPE.AV,
                        _indices, _enableRtmLoggingData);

                    if (setCalDataHandle.Code != FPResult.ERROR_CODE.SUCCESS)
                    {
                        MessageBox.Show("Unable to set logging param to DSP!", "Error!");
                        return;
                    }
                    // The handler is attached before registering so packets that arrive right
                    // after the subscription are handled. It is detached again if registration
                    // fails.
                    AddPacketReceivedEventHandler();
                    bool resultSuccess = RegisterLogCode(Constants.RTM_STATE_LOG_CODE);

                    if (resultSuccess)
                    {
                        m_registeredLogCodes.Add(Constants.RTM_STATE_LOG_CODE);
                    }
                    else
                    {
                        _realtimeTuningHostHandle.OnLogPacketReceived -= UpdateRTMData;
                    }
                }
            }
            else if ((m_analyzeTab).IsSelected)
            {
                // Live streaming is torn down only when not recording, because a recording needs
                // the RTM state subscription to keep running while the analyze tab is shown.
                m_activeTab = TAB_NAME.ANALYZE;
                // The same disable, deregister and detach sequence as in StopProcessingRtmData,
                // without the recording teardown.
                if (!m_recordingInProgress && m_registeredLogCodes.Contains(Constants.RTM_STATE_LOG_CODE))
                {
                    if (_indices.ContainsKey(DSPRTC_INDEX.PARAM))
                    {
                        _indices[DSPRTC_INDEX.PARAM] = RTM_LOGGING_PARAM;
                    }
                    else
                    {
                        _indices.Add(DSPRTC_INDEX.PARAM, RTM_LOGGING_PARAM);
                    }

                    FPResult setCalDataHandle = _realtimeTuningHostHandle.SetCalData(DSPRTC_MODULE_TYPE.AV,
                        _indices, _disableRtmLoggingData);

                    if (setCalDataHandle.Code != FPResult.ERROR_CODE.SUCCESS)
                    {
                        MessageBox.Show("Unable to set logging param to DSP!", "Error!");
                        return;
                    }
                    bool resultSuccess = DeregisterLogCode(Constants.RTM_STATE_LOG_CODE);

                    if (resultSuccess)
                    {
                        _realtimeTuningHostHandle.OnLogPacketReceived
                            -= UpdateRTMData;
                        m_registeredLogCodes.Remove(Constants.RTM_STATE_LOG_CODE);
                        if (_polarActGui != null)
                            _polarActGui.StopPolarActDispatcher();
                    }
                }
            }
            else if (tabSelected != null && tabSelected.Name.Equals(PolarPlotTabName, StringComparison.OrdinalIgnoreCase))
            {
                // The polar dispatcher is started on every selection of this tab, even when the
                // log code is already registered.
                m_activeTab = TAB_NAME.POLARPLOT;
                if (_polarActGui != null)
                    _polarActGui.StartPolarActDispatcher();
                if (!m_registeredLogCodes.Contains(Constants.RTM_STATE_LOG_CODE))
                {
                    if (_indices.ContainsKey(DSPRTC_INDEX.PARAM))
                    {
                        _indices[DSPRTC_INDEX.PARAM] = RTM_LOGGING_PARAM;
                    }
                    else
                    {
                        _indices.Add(DSPRTC_INDEX.PARAM, RTM_LOGGING_PARAM);
                    }

                    FPResult setCalDataHandle = _realtimeTuningHostHandle.SetCalData(DSPRTC_MODULE_TYPE.AV,
                        _indices, _enableRtmLoggingData);

                    if (setCalDataHandle.Code != FPResult.ERROR_CODE.SUCCESS)
                    {
                        MessageBox.Show("Unable to set logging param to DSP!", "Error!");
                        return;
                    }
                    AddPacketReceivedEventHandler();
                    bool resultSuccess = RegisterLogCode(Constants.RTM_STATE_LOG_CODE);

                    if (resultSuccess)
                    {
                        m_registeredLogCodes.Add(Constants.RTM_STATE_LOG_CODE);
                    }
                    else
                    {
                        _realtimeTuningHostHandle.OnLogPacketReceived -= UpdateRTMData;
                    }
                }
            }
            else
            {
                // Leaving for any other tab stops the polar dispatcher but keeps any existing
                // subscription.
                if (_polarActGui != null)
                    _polarActGui.StopPolarActDispatcher();
            }
        }

        /// <summary>
        /// Starts a recording. It enables DSP logging, raises RecordingStartedEvent, registers both
        /// log codes if needed, starts the time-limit thread, truncates both temp logs and attaches
        /// the packet handler.
        /// </summary>
        private void AnalyzeTab_Start_Click(object sender, RoutedEventArgs e)
        {
            ColorsProvider.Instance.ResetColorsForGraph("PCM");
            ColorsProvider.Instance.ResetColorsForGraph("RTMState");
            if (_indices.ContainsKey(DSPRTC_INDEX.PARAM))
            {
                _indices[DSPRTC_INDEX.PARAM] = RTM_LOGGING_PARAM;
            }
            else
            {
                _indices.Add(DSPRTC_INDEX.PARAM, RTM_LOGGING_PARAM);
            }

            FPResult setCalDataHandle = _realtimeTuningHostHandle.SetCalData(DSPRTC_MODULE_TYPE.AV,
                _indices, _enableRtmLoggingData);

            if (setCalDataHandle.Code != FPResult.ERROR_CODE.SUCCESS)
            {
                MessageBox.Show("Unable to set logging param to DSP!", "Error!");
                return;
            }

            // The event is raised only after the DSP accepts the enable payload, so a failed
            // enable does not signal a start.
            if (RecordingStartedEvent != null)
            {
                RecordingStartedEvent(this, EventArgs.Empty);
            }

            Cursor = Cursors.Wait;
            bool resultSuccess = true;
            // Each code is registered only if missing. A failed registration is not recorded but
            // does not stop the start.
            if (!m_registeredLogCodes.Contains(Constants.PCM_LOG_CODE))
            {
                resultSuccess = RegisterLogCode(Constants.PCM_LOG_CODE);
                if (resultSuccess)
                {
                    m_registeredLogCodes.Add(Constants.PCM_LOG_CODE);
                }
            }

            if (!m_registeredLogCodes.Contains(Constants.RTM_STATE_LOG_CODE))
            {
                resultSuccess = RegisterLogCode(Constants.RTM_STATE_LOG_CODE);
                if (resultSuccess)
                {
                    m_registeredLogCodes.Add(Constants.RTM_STATE_LOG_CODE);
                }
            }
            // Start is disabled and stop enabled so a second recording cannot begin while this one
            // runs.
            m_analyzeStartBtn.IsEnabled = false;
            m_analyzeStopBtn.IsEnabled = true;
            m_saveLogsBtn.IsEnabled = false;
            m_statusText.Text = "Recording in progress";
            // The limit thread starts before the writers are opened. It sleeps five minutes, so
            // the writers are ready long before it checks the flag.
            m_limitRecordingThread = new Thread(LimitRecordingTime);
            m_limitRecordingThread.Start();

            PcmPlots.SetCanvasText(m_statusText.Text);
            m_rtmStateCtrl.SetCanvasText(m_statusText.Text);

            //clear the data in the temporary files.
            m_pcmFileWriter =
                new BinaryWriter(File.Open(m_pcmLogFileName, FileMode.Create));
            m_rtmStateFileWriter =
                new BinaryWriter(File.Open(m_rtmStateLogFileName, FileMode.Create));

            // The flag is set only after both writers exist, and UpdateRTMData writes only while
            // it is true, so a packet never reaches an unopened writer.
            m_recordingInProgress = true;
            AddPacketReceivedEventHandler();
            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Removing the handler before adding it keeps exactly one subscription, because removing a
        /// handler that is not attached does nothing and adding it twice would deliver each packet
        /// twice.
        /// </summary>
        private void AddPacketReceivedEventHandler()
        {
            _realtimeTuningHostHandle.OnLogPacketReceived -= UpdateRTMData;
            _realtimeTuningHostHandle.OnLogPacketReceived
                += UpdateRTMData;
        }
        /// <summary>
        /// Runs on its own thread and enforces the recording limit, stopping the recording through
        /// the dispatcher if it is still running when the wait ends.
        /// </summary>
        private void LimitRecordingTime()
        {
            // 5 × 60 × 1000 gives 300000 milliseconds, five minutes.
            const int recordingTime = 5 * 60 * 1000;
            Thread.Sleep(recordingTime);
            if (m_recordingInProgress)
            {
                // StopRecording touches controls, so it is sent to the dispatcher at Background
                // priority with limitTimeReached true, which selects the time-limit message.
                Dispatcher.Invoke(new Action(() => StopRecording(true)), DispatcherPriority.Background);
            }
        }
        /// <summary>
        /// Handles the user's stop. The limit thread is aborted first so it cannot wake later and
        /// stop a recording started afterwards.
        /// </summary>
        private void AnalyzeTab_Stop_Click(object sender, RoutedEventArgs e)
        {
            if (m_limitRecordingThread != null && m_limitRecordingThread.IsAlive)
            {
                m_limitRecordingThread.Abort();
            }
            StopRecording(false);

            if (RecordingStoppedEvent != null)
            {
                RecordingStoppedEvent(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Stops the recording and parses the log.
        /// </summary>
        /// <param name="limitTimeReached">if set to <c>true</c> [limit time reached].</param>
        private void StopRecording(bool limitTimeReached)
        {
            // Ends a recording and loads it: it deregisters both log codes, detaches the handler,
            // closes the writers, parses and renders the files, updates the buttons and finally
            // disables DSP logging.
            Cursor = Cursors.Wait;
            m_analyzeStopBtn.IsEnabled = false;
            bool resultSuccess = true;
            // A code is removed from m_registeredLogCodes only when its deregistration succeeds,
            // so the list stays in step with the host.
            resultSuccess = DeregisterLogCode(Constants.PCM_LOG_CODE);
            if (resultSuccess)
            {
                m_registeredLogCodes.Remove(Constants.PCM_LOG_CODE);
            }

            resultSuccess = DeregisterLogCode(Constants.RTM_STATE_LOG_CODE);
            if (resultSuccess)
            {
                m_registeredLogCodes.Remove(Constants.RTM_STATE_LOG_CODE);
            }

            // The flag is cleared and the handler detached before the writers close, so
            // UpdateRTMData does not write to a closed writer.
            m_recordingInProgress = false;
            _realtimeTuningHostHandle.OnLogPacketReceived -= UpdateRTMData;
            m_pcmFileWriter.Close();
            m_rtmStateFileWriter.Close();
            m_statusText.Text = "Recording complete.";
            Cursor = Cursors.Wait;
            if (limitTimeReached)
            {
                m_statusText.Text = "Recording time limit reached. Loading data. Please wait...";
            }
            else
            {
                m_statusText.Text = "Loading data. Please wait...";
            }
            PcmPlots.SetCanvasText(m_statusText.Text);
            m_rtmStateCtrl.SetCanvasText(m_statusText.Text);
            bool areGraphsLoaded = false;
            // Dispatcher.Invoke waits for InitializeGraphs to finish, so areGraphsLoaded holds its
            // result when tested below.
            Dispatcher.Invoke(new Action(() =>
                                             {
                                                 areGraphsLoaded = InitializeGraphs();
                                             }),
               DispatcherPriority.Background);
            if (areGraphsLoaded)
            {
                m_analyzeStartBtn.IsEnabled = true;
                m_saveLogsBtn.IsEnabled = true;
                SaveWaveFileBtn.IsEnabled = true;
            }
            else
            {
                m_analyzeStartBtn.IsEnabled = true;
                Dispatcher.Invoke(new Action(() =>
                                                 {
                                                     MessageBox.Show("Error receiving PCM/RTM data.", "Error!");
                                                 }),
                    DispatcherPriority.Background);
            }

            // Logging is disabled only after the graphs load, and on either outcome, because the
            // code above does not return early.
            if (_indices.ContainsKey(DSPRTC_INDEX.PARAM))
            {
                _indices[DSPRTC_INDEX.PARAM] = RTM_LOGGING_PARAM;
            }
            else
            {
                _indices.Add(DSPRTC_INDEX.PARAM, RTM_LOGGING_PARAM);
            }

            FPResult setCalDataHandle = _realtimeTuningHostHandle.SetCalData(DSPRTC_MODULE_TYPE.AV,
                _indices, _disableRtmLoggingData);

            if (setCalDataHandle.Code != FPResult.ERROR_CODE.SUCCESS)
            {
                MessageBox.Show("Unable to set logging param to DSP!", "Error!");
                return;
            }
            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Turns a 1-based channel into a 0-based one and maps anything at or below zero to 0. For
        /// example 3 gives 2, while 0 and -5 both give 0.
        /// </summary>
        private int CalculateChannel(int channel)
        {
            if (channel <= 0)
                return 0;
            return channel - 1;
        }

        /// <summary>
        /// Function for loading the RTM/PCM log files
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private bool LoadPrtmFile(string fileName)
        {
            // Reads a saved .ftt file: a 4-byte version, the count of remaining bytes, the module
            // id, then the length-prefixed PCM and RTM state sections. Those sections are copied
            // into the PCM and RTM state temp files for InitializeGraphs.
            long totalBytes = 0;
            using (BinaryReader readFile =
                new BinaryReader(File.Open(fileName, FileMode.Open, FileAccess.Read)))
            {
                totalBytes = readFile.BaseStream.Length;
                if (totalBytes < 4)
                {
                    MessageBox.Show("Unknown file format.", "Error!");
                    return false;
                }

                // Only versions 0 and 1 are accepted. Any other value shows an error and returns
                // false.
                int version = readFile.ReadInt32();
                totalBytes -= 4;
                if (version == 0 || version == 1)
                {
                    if (totalBytes < 4)
                    {
                        MessageBox.Show("Unknown file format.", "Error!");
                        return false;
                    }

                    // The stored count must equal the bytes left after the two header fields. A
                    // file of 320 bytes must therefore store 312 here.
                    int remainingBytes = readFile.ReadInt32();
                    totalBytes -= 4;
                    if (remainingBytes != totalBytes)
                    {
                        MessageBox.Show("Unknown file format.", "Error!");
                        return false;
                    }

                    // Version 0 stores a FLUENCE_MODULE enum value, converted to a module id
                    // through FLUENCEMODULE_ID_MAP. Version 1 stores the module id directly.
                    if (version == 0)
                    {
                        _moduleType = FLUENCE_MODULE.UNKNOWN;
                        int module = readFile.ReadInt32();
                        try
                        {
		                    // Each enum value is compared with the stored integer. When none
		                    // matches, _moduleType keeps UNKNOWN and the load fails with a message
		                    // below.
		                    var fmodules = Enum.GetValues(typeof(FLUENCE_MODULE)).Cast<FLUENCE_MODULE>();
		                    foreach (var fm in fmodules)
		                    {
		                        if ((int)fm == module)
		                        {    
		                            _moduleType = fm;
		                        }
		                    }
                        }
                        catch (Exception err)
                        {
                            _moduleType = FLUENCE_MODULE.UNKNOWN;
                            _logger.LogEx(LogMsgTypes.Error, GetType().Name, "Unknown while loading FTT log file: Unknown module type Value = " + module, err.StackTrace, _logger.MainLogControlId); 
                        }

                        if (_moduleType == FLUENCE_MODULE.UNKNOWN)
                        {
                            MessageBox.Show("Module Type in unknown in loaded Files", "Error!", MessageBoxButton.OK, MessageBoxImage.Hand);
                            return false;
                        }
                        // The map lookup uses the indexer, so an enum value without an entry in
                        // FLUENCEMODULE_ID_MAP throws instead of returning a default.
                        _moduleId = Constants.FLUENCEMODULE_ID_MAP[_moduleType];
                        
                    }
                    else
                    {
                        _moduleId = readFile.ReadUInt32();
                    }
                    // The PID filter is rebuilt for the loaded module before parsing, so
                    // Parse_RTM_State_Data keeps the right PIDs.
                    InitializeRTMPIDList();

                    // Each section length must be non-negative and fit in the bytes left after the
                    // current position; otherwise the load fails before any temp file is
                    // overwritten for that section.
                    int pcmDataSize = readFile.ReadInt32();
                    if (pcmDataSize < 0 || pcmDataSize > readFile.BaseStream.Length - readFile.BaseStream.Position)
                    {
                        MessageBox.Show("Unknown file format.", "Error!");
                        return false;
                    }
                    byte[] pcmData = readFile.ReadBytes(pcmDataSize);

                    // The PCM section is written back unchanged, so it keeps the length-prefixed
                    // packet framing the PCM parsers expect.
                    m_pcmFileWriter =
                        new BinaryWriter(File.Open(m_pcmLogFileName, FileMode.Create));
                    m_pcmFileWriter.Write(pcmData);
                    m_pcmFileWriter.Close();

                    int rtmDataSize = readFile.ReadInt32();
                    if (rtmDataSize < 0 || rtmDataSize > readFile.BaseStream.Length - readFile.BaseStream.Position)
                    {
                        MessageBox.Show("Unknown file format.", "Error!");
                        return false;
                    }
                    byte[] rtmData = readFile.ReadBytes(rtmDataSize);

                    m_rtmStateFileWriter =
                        new BinaryWriter(File.Open(m_rtmStateLogFileName, FileMode.Create));
                    m_rtmStateFileWriter.Write(rtmData);
                    m_rtmStateFileWriter.Close();
                }
                else
                {
                    MessageBox.Show("Unable to parse logs: Unknown version.", "Error!");
                    return false;
                }

            }
            return true;
        }

        /// <summary>
        /// Loads the logs button_ click.
        /// </summary>
        private void LoadLogsBtn_Click(object sender, RoutedEventArgs e)
        {
            ColorsProvider.Instance.ResetColorsForGraph("PCM");
            ColorsProvider.Instance.ResetColorsForGraph("RTMState");
            // Handles loading a saved .ftt file: resets graph colors, lets the user pick a file,
            // loads and checks it, renders it and raises OnRecordingFilesLoaded.
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.DefaultExt = ".ftt";
            bool? result = dlg.ShowDialog();

            if (result == true)
            {
                m_statusText.Text = "Loading files. Please wait...";
                Cursor = Cursors.Wait;
                if (!LoadPrtmFile(dlg.FileName))
                {
                    Cursor = Cursors.Arrow;
                    m_statusText.Text = "Error loading files.";
                    return;
                }

                // A module id loaded from the file that maps to UNKNOWN is rejected here, before
                // any parsing or rendering.
                _moduleType = Constants.FLUENCEMODULE_ID_MAP.Where(x => x.Value == _moduleId).FirstOrDefault().Key;
                if (_moduleType == FLUENCE_MODULE.UNKNOWN)
                {
                    MessageBox.Show("Module ID mis-match between recorded file(.ftt) and Fluence Tuning Tool." +
                                    " Please use appropriate Tuning Tool for the current module.",
                        "Error!", MessageBoxButton.OK);
                    e.Handled = true;
                    Cursor = Cursors.Arrow;
                    return;
                }

                m_statusText.Text = "Loading data. Please wait...";
                Cursor = Cursors.Wait;
                // The graphs are built synchronously through the dispatcher. The result of
                // InitializeGraphs is not checked, so the event below is raised even after a parse
                // failure.
                Dispatcher.Invoke(new Action(() =>
                                                 {
                                                     InitializeGraphs();
                                                 }),
                                  DispatcherPriority.Background);
                //Add the loaded files to graph control
                if (OnRecordingFilesLoaded != null)
                {
                    // Subscribers receive the module type, the chosen file path and the interface
                    // map, whose versions are all null at this point.
                    _moduleType = Constants.FLUENCEMODULE_ID_MAP.Where(x => x.Value == _moduleId).FirstOrDefault().Key;
                    OnRecordingFilesLoaded(_moduleType, dlg.FileName, _interfaceIdToVersionMap);
                }

                SaveWaveFileBtn.IsEnabled = true;
                
                //Add the Rtm_SpecView settings window for the tab only of it has not been added
                if (Rtm_Grid.Children.Count < 2 
                    && _rtmSettingsWindow == null)
                {
                    // A settings window is added only once, in column 1 of a 7:3 split, and only
                    // if neither AddRtmSettingsWindow nor an earlier load provided one.
                    Rtm_Grid.ColumnDefinitions[0].Width = new GridLength(7, GridUnitType.Star);
                    Rtm_Grid.ColumnDefinitions[1].Width = new GridLength(3, GridUnitType.Star);
                    _rtmSettingsWindow = new RTM_SettingsWindowV2();
                    _rtmSettingsWindow.Initialize(_currentActiveBlocks, m_renderedParamList, _paramDefList, _settingsWindowParam, m_pid_payload_dic);
                    _rtmSettingsWindow.VerticalAlignment = VerticalAlignment.Stretch;
                    _rtmSettingsWindow.HorizontalAlignment = HorizontalAlignment.Stretch;

                    Grid holderGrid = new Grid();
                    holderGrid.SizeChanged += OnRtmSettingsSizeChanged;
                    holderGrid.Children.Add(_rtmSettingsWindow);

                    Rtm_Grid.Children.Add(holderGrid);
                    Grid.SetColumn(holderGrid, 1);
                    _rtmSettingsWindow.SelectedParametersChangedEvent
                        += OnRtmParametersChanged;
                }

            }
        }

        private void OnRtmSettingsSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the settings window as wide as its holder grid, which follows the grid
            // column's width.
            _rtmSettingsWindow.Width = e.NewSize.Width;
        }

        /// <summary>
        /// Applies the settings window's selection to the graphs. A newly chosen parameter is
        /// added, an already shown one is redrawn with EDIT, and a shown one no longer chosen is
        /// removed. The rendered list then becomes the selection.
        /// </summary>
        private void OnRtmParametersChanged(object sender, EventArgs e)
        {
            // A null selection leaves the graphs and m_renderedParamList untouched.
            var chosenPids = _rtmSettingsWindow.GetSelectedParams();

            if (chosenPids == null)
            {
                return;
            }
            //Compare with the old chosen pids. Don't update PCM/RTM state plots
            foreach (CheckBoxTreeViewModelV2 param in chosenPids)
            {
                // Identity comes from the comparer, not from reference equality, so a fresh view
                // model for the same parameter is treated as already drawn.
                CheckBoxTreeViewModelV2 dispalyedVM
                    = m_renderedParamList.Find(item => _checkBoxTreeViewModelComparer.Equals(item, param));
                int intCH = CalculateChannel(param.Channel);
                if (intCH > GetPlotNumChannels(param.PlotType) && GetPlotNumChannels(param.PlotType) != null)
                {
                    param.IsEnabled = false;
                    break;
                }
                //If dipsVM null => Checked param has to be rendered in the plots!
                if (dispalyedVM == null)
                {
                    // A parameter not yet drawn is added. RenderRtmGraph shows an error and skips
                    // it when its PID has no recorded data.
                    RenderRtmGraph(RENDER_RESULT.ADD, param.InterfaceId, param.DataOffset, param.QFormat, param.ConfigEleType, param.PlotType, param.DisplayText, param.RectColor, null, null);
                }
                else
                {
                    // An already drawn parameter is redrawn, so changes to its color, Q format or
                    // plot type take effect.
                    RenderRtmGraph(RENDER_RESULT.EDIT, param.InterfaceId, param.DataOffset, param.QFormat, param.ConfigEleType, param.PlotType, param.DisplayText, param.RectColor, null, null);
                }
            }

            //for everything that has been ticked, there is a possibility that it has been unticked. Check for that.
            //note that intentionally the foreach goes over the earlier selected items.
            foreach (CheckBoxTreeViewModelV2 displayedParam in m_renderedParamList)
            {
                // The loop runs over the previous rendered list, so only lines drawn before this
                // change can be removed.
                if (!chosenPids.Contains(displayedParam, _checkBoxTreeViewModelComparer))
                {
                    int intCH = CalculateChannel(displayedParam.Channel);
                    if (intCH > GetPlotNumChannels(displayedParam.PlotType) && GetPlotNumChannels(displayedParam.PlotType) != null)
                    {
                        displayedParam.IsEnabled = false;
                        break;
                    }
                    RenderRtmGraph(RENDER_RESULT.REMOVE, displayedParam.InterfaceId, displayedParam.DataOffset, 
                        displayedParam.QFormat, displayedParam.ConfigEleType, displayedParam.PlotType, displayedParam.DisplayText, displayedParam.RectColor, null, null);
                }
            }
            //Clear the m_renderedParamList and add the chosen pid list!
            m_renderedParamList.Clear();
            // The list now matches the selection, including parameters that could not be drawn or
            // were disabled above.
            m_renderedParamList.AddRange(chosenPids);
        }


        /// <summary>
        /// Handles the Click event of the SaveLogsBtn control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void SaveLogsBtn_Click(object sender, RoutedEventArgs e)
        {
            // Saving needs both temp logs on disk. Otherwise the click is ignored without a
            // message.
            if (!(File.Exists(m_pcmLogFileName) && File.Exists(m_rtmStateLogFileName)))
                return;

            SaveFileDialog dlg = new SaveFileDialog();
            dlg.FileName = "PCM_RTM_Data";
            dlg.DefaultExt = ".ftt";
            dlg.Filter = "FTT files(.ftt)|*.ftt";
            bool? result = dlg.ShowDialog();
            if (result == true)
            {
                m_statusText.Text = "Saving data. Please wait...";
                Cursor = Cursors.Wait;
                // The save runs through the dispatcher and waits, so the completion text is set
                // only after the file is written.
                Dispatcher.Invoke(new Action(() =>
                                                 {
                                                     SaveLogFile(dlg.FileName);
                                                     Cursor = Cursors.Arrow;
                                                 }),
                                  DispatcherPriority.Background);

                m_statusText.Text = "Saving data complete.";
            }
        }

        /// <summary>
        /// Writes a version 1 .ftt file that LoadPrtmFile can read back: version, remaining-byte
        /// count, module id, then each temp log as a length-prefixed section.
        /// </summary>
        private void SaveLogFile(string outFileName)
        {
            using (BinaryWriter binWriter = new BinaryWriter(File.Open(outFileName, FileMode.Create)))
            {
                using (BinaryReader readPcm = new BinaryReader(File.Open(m_pcmLogFileName, FileMode.Open)))
                using (BinaryReader readRtmState = new BinaryReader(File.Open(m_rtmStateLogFileName, FileMode.Open)))
                {
                    // Each log is read fully into memory. The length is cast to int, so this
                    // assumes files under 2 GB.
                    byte[] pcmData = readPcm.ReadBytes((int)readPcm.BaseStream.Length);
                    byte[] rtmStateData = readRtmState.ReadBytes((int)readRtmState.BaseStream.Length);

                    int version = 1;
                    // The remaining-byte count covers the 4-byte module id, two 4-byte section
                    // lengths and both sections. With 100 PCM bytes and 200 RTM bytes it is 8 +
                    // 100 + 4 + 200 = 312.
                    int totalRemainingBytes = 8 + pcmData.Length + 4 + rtmStateData.Length;

                    binWriter.Write(version);
                    binWriter.Write(totalRemainingBytes);
                    binWriter.Write(_moduleId);
                    binWriter.Write(pcmData.Length);
                    binWriter.Write(pcmData);
                    binWriter.Write(rtmStateData.Length);
                    binWriter.Write(rtmStateData);
                }
            }
        }

        private void StatusMessageClear(object sender, RoutedEventArgs e)
        {
            m_statusText.Text = string.Empty;
        }

        private void ZoomYComplete(object sender, EventArgs e)
        {
            m_statusText.Text = "Y Axis Zoom Complete";
        }

        private void YRangeModified(object sender, EventArgs e)
        {
            m_statusText.Text = "Y Axis Range Modified";
        }

        /// <summary>
        /// Function to deregister packets and other 
        /// cleanup activities
        /// </summary>
        public void ClearSession()
        {
            // Cleanup happens only while recording. It aborts the limit thread, detaches the
            // handler, deregisters both codes, clears the registered list without checking
            // results, closes the writers and resets the buttons without parsing the recording.
            if (m_recordingInProgress)
            {
                if (m_limitRecordingThread != null && m_limitRecordingThread.IsAlive)
                {
                    m_limitRecordingThread.Abort();
                }

                if (_realtimeTuningHostHandle != null)
                {
                    _realtimeTuningHostHandle.OnLogPacketReceived
                        -= UpdateRTMData;
                }

                DeregisterLogCode(Constants.PCM_LOG_CODE);
                DeregisterLogCode(Constants.RTM_STATE_LOG_CODE);
                m_registeredLogCodes.Clear();

                m_pcmFileWriter.Close();
                m_rtmStateFileWriter.Close();
                PcmPlots.ClearCanvasText();
                m_rtmStateCtrl.ClearCanvasText();

                m_analyzeStartBtn.IsEnabled = true;
                m_analyzeStopBtn.IsEnabled = false;
                m_saveLogsBtn.IsEnabled = true;
                m_recordingInProgress = false;
                m_statusText.Text = "";
            }
        }

        /// <summary>
        /// Resets the PCM and RTMState colors when the control is unloaded, as on window close and
        /// before a recording or load.
        /// </summary>
        private void RtmWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            ColorsProvider.Instance.ResetColorsForGraph("PCM");
            ColorsProvider.Instance.ResetColorsForGraph("RTMState");
        }

        /// <summary>
        /// Handles a button click event of the 'Save' WAV files button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveWaveFileBtn_Click(object sender, RoutedEventArgs e)
        {
            // The save dialog lists the names of the PCM channels currently on the graph; each
            // chosen name becomes a .wav file in the chosen folder.
            var chosenFiles = new List<string>();
            chosenFiles.AddRange(PcmPlots.PcmChannelsAdded.Keys);
            var saveFilesWindow = new SaveFileWindow(chosenFiles) { Owner = Application.Current.MainWindow };
            var result = saveFilesWindow.ShowDialog();
            if (result == true)
            {
                // The files are written in a background task, so the click handler returns before
                // the writing finishes.
                Task.Factory.StartNew(() =>
                    {
                        foreach (string fileDesc in saveFilesWindow.SelectedFiles)
                        {
                            PcmFileInfo fileInfo = PcmPlots.PcmChannelsAdded[fileDesc];
                            string saveFileName = Path.Combine(saveFilesWindow.FileSavePath, fileDesc + ".wav");

                            WAVFileWriter wavWriter 
                                = WAVFileWriter.GetInstance(saveFileName, 1, fileInfo.SamplingRate, 16, false);

                            using (BinaryReader binReader = new BinaryReader(File.Open(fileInfo.FileName, FileMode.Open)))
                            {
                                long readPosition = 0;
                                binReader.BaseStream.Seek(readPosition, SeekOrigin.Begin);
                                // Each channel file is read from its start, one 16-bit sample at a
                                // time, for SampleCount samples, and each sample is passed to
                                // Add16bitSample.
                                for (int sampleIndex = 0; sampleIndex < fileInfo.SampleCount; sampleIndex++)
                                {
                                    Int16 data = binReader.ReadInt16();
                                    wavWriter.Add16bitSample(data);
                                }
                            }
                            wavWriter.Close();
                        }
                    });
            }
        }

        /// <summary>
        /// Resets the PCM graph through its ResetGraphs call.
        /// </summary>
        private void ResetZoomButton_Click(object sender, RoutedEventArgs e)
        {
            PcmPlots.ResetGraphs();
        }

    }
}
