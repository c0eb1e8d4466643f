/*
 * Records two streams of log packets from a realtime tuning host into temp files, turns them into
 * per-path PCM sample files and per-PID state files, and plots them on four signal graphs in a WPF
 * user control. The Start button subscribes log codes and attaches UpdateRTMData, which appends
 * each packet as a length-prefixed record. A worker thread calls StopRecording after five minutes
 * unless Stop is pressed first. StopRecording unsubscribes, closes the writers and runs
 * InitializeGraphs, which parses the PCM data and splits the state file before rendering. The
 * settings dialog then picks parameters whose byte offsets CalculateOffset derives from XML
 * interface definitions, and RenderRtmGraph plots or removes them. Saved .ftt files bundle the
 * module id with both raw files, and loading one restores those files for the same parsing path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Diagnostics;
using System.IO;
using System.Xml;
using Microsoft.Win32;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.Parsers;
using obviro.mm.avt.GenericControls.GraphView;
using obviro.mm.avt.FluenceCustomControls.Views;
using obviro.mm.avt.FluenceCustomControls.Views.AFCoeff;
using obviro.mm.avt.FluenceCustomControls.Utility;
using System.Windows.Threading;
using obviro.mm.avt.UtilityLib;
using System.Threading;

using obviro.mm.avt.BaseFeaturePluginNS.Utility;
using obviro.mm.avt.BaseFeaturePluginNS;
using obviro.mm.avt.FeaturePluginHost;
using System.Reflection;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.Diagnostics.Logging;
using System.Collections;
using System.IO.Ports;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace obviro.mm.avt.SMECNSFeaturePlugin.TuningTool
{
    /// <summary>
    /// Interaction logic for RTM_SpecView.xaml
    /// </summary>
    internal partial class RTM_SpecView : UserControl
    {
        #region Data declaration

        // two interface Ids are common for all fluence versions, hence seggregated from the RTM interface Ids
        const uint RTM_LOGGING_PARAM = 0x10EB1;

        // member variables
        private uint _moduleId;
        /// <summary>
        /// Set in the constructor by a reverse lookup of the module id, replaced from the file
        /// header by LoadPrtmFile, and recomputed from _moduleId before OnRecordingFilesLoaded is
        /// raised.
        /// </summary>
        private ECNS_MODULE _moduleType;

        /// <summary>
        /// State PIDs that Parse_RTM_State_Data splits out into per-PID temp files; entries under
        /// any other PID in a state record are dropped and cannot be plotted.
        /// </summary>
        List<uint> m_statePidList = new List<uint>() { 0x10E64, 0x10E65, 0x10EAC };

        //contains all the interface definitions related to RTM state data
        Dictionary<UInt32, XmlNode> _interfaceIdToDefMap;
        /// <summary>
        /// Rebuilt together with _interfaceIdToDefMap on every state parse. A null value means the
        /// database held a single definition, so no version was read; otherwise it holds the
        /// version taken from the first record in that PID's file. The map is handed to
        /// OnRecordingFilesLoaded subscribers.
        /// </summary>
        Dictionary<UInt32, uint?> _interfaceIdToVersionMap;

        /// <summary>
        /// Built from the embedded InterfaceDefinitions resource, so definitions are looked up
        /// without reading any file from disk.
        /// </summary>
        private InterfaceDefinitionsDatabase _interfaceDefDb;

        /// <summary>
        /// Receives live state payloads from UpdateRTMData, but only while the AF coeffs tab is the
        /// active tab.
        /// </summary>
        private AFCoeffsView m_afCoeffsView;

        /// <summary>
        /// Source of log packets through OnLogPacketReceived, and the target of log-code
        /// subscriptions and SetCalData writes. Several handlers dereference it without a null
        /// check.
        /// </summary>
        private IFPH_DSPRealtimeTuning _realtimeTuningHostHandle;

        private ILogger _logger;

        // variables to store registered parameters on the graph
        /// <summary>
        /// Stores the registered data in the UI (This logic is used to avoid overlap between the block plot and individual param plots)
        /// </summary>
        private List<CheckBoxTreeViewModel> m_renderedParamList;
        /// <summary>
        /// Used to match rendered parameters against the dialog's selection.
        /// AnalyzeTab_Settings_Click re-renders a matched item whose RectColor differs as an edit
        /// rather than as a new line.
        /// </summary>
        private IEqualityComparer<CheckBoxTreeViewModel> _checkBoxTreeViewModelComparer;

        /// <summary>
        /// Block names supplied by the client through AddActiveBlock. Duplicates are kept, and the
        /// settings dialog refuses to open while the list is empty.
        /// </summary>
        private List<string> _currentActiveBlocks;

        /// <summary>
        /// One instance is created in the constructor and passed to every settings dialog that is
        /// opened.
        /// </summary>
        private SettingsWindowParams _settingsWindowParam;

        /// <summary>
        /// Gates writes in UpdateRTMData and is checked by the timer thread, the finalizer and
        /// ClearSession to decide whether recording still needs to be torn down.
        /// </summary>
        private bool m_recordingInProgress;

        /// <summary>
        /// Filled while PCM records are parsed. Each path keeps the rate and channel count of the
        /// last record seen for it, and keeps its earlier value (zero after construction) when the
        /// current data holds no record for that path.
        /// </summary>
        private UInt32 m_nearEndSamplingRate;
        private UInt32 m_nearEndNumChannels;

        private UInt32 m_farEndSamplingRate;
        private UInt32 m_farEndNumChannels;

        private UInt32 m_outSamplingRate;
        private UInt32 m_outNumChannels;

        /// <summary>
        /// Log codes this control currently holds a subscription for, so the tab handler and Start
        /// do not subscribe the same code twice.
        /// </summary>
        private List<short> m_registeredLogCodes;

        private bool m_isOfflineSession;

        /// <summary>
        /// These defaults are replaced by temp file paths at the end of the constructor.
        /// </summary>
        private String m_pcmLogFileName = "";
        private String m_rtmStateLogFileName = "";

        private String m_nearEndWavFileName = "";
        private String m_farEndWavFileName = "";
        private String m_outWavFileName = "";

        /// <summary>
        /// Maps each state PID to a temp file of length-prefixed payloads for that PID.
        /// Parse_RTM_State_Data rebuilds it, RenderRtmGraph reads from it, and the finalizer
        /// deletes the files.
        /// </summary>
        private Dictionary<uint, string> m_pidRtmFileNameMap;

        /// <summary>
        /// Open only between Start and StopRecording or ClearSession. LoadPrtmFile also opens them
        /// briefly to restore the file contents.
        /// </summary>
        private System.IO.BinaryWriter m_pcmFileWriter;
        private System.IO.BinaryWriter m_rtmStateFileWriter;

        /// <summary>
        /// Worker thread running LimitRecordingTime. It is aborted when recording is stopped by the
        /// user or torn down.
        /// </summary>
        private Thread m_limitRecordingThread;
  
        /// <summary>
        /// UpdateRTMData checks this to decide whether state packets also feed the AF coeffs view.
        /// </summary>
        private TAB_NAME m_activeTab;

        // RTM non diagnostic mode changes
        private bool _isRtmLogging;
        /// <summary>
        /// BitConverter.GetBytes on a UInt16 yields 2 bytes, which fill the start of the 4-byte
        /// payloads below; the remaining 2 bytes stay zero.
        /// </summary>
        private UInt16 disableVal = 0x0000;
        private UInt16 enableVal = 0x0001;
        private Byte[] _enableRtmLoggingData;
        private Byte[] _disableRtmLoggingData;
        /// <summary>
        /// Calibration indices passed to SetCalData. Before each write the PARAM entry is set or
        /// overwritten with RTM_LOGGING_PARAM, so the same dictionary serves both the enable and
        /// the disable writes.
        /// </summary>
        private Dictionary<DSPRTC_INDEX, uint> _indices;
        #endregion Data declaration

        #region Constructor
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="moduleId"></param>
        public RTM_SpecView(
            UInt32 moduleId,
            IFPH_DSPRealtimeTuning realtimeTuningHostHandle,
            bool isOffline,
            Dictionary<CALTABLE_INDEX, UInt32> indices = null,
            bool enableRtmLogging = false
            )
        {
            #region initialize object vars
            // Stored, but the offline layout below is chosen from the isOffline argument itself.
            m_isOfflineSession = isOffline;
            _indices = new Dictionary<DSPRTC_INDEX, uint>();
            //End: RTM non diagnostic mode changes
            _isRtmLogging = enableRtmLogging; 
            // Both payloads are 4 bytes; only the first 2 are written, from enableVal and
            // disableVal.
            _enableRtmLoggingData = new byte[4];
            _disableRtmLoggingData = new byte[4];

            BitConverter.GetBytes(enableVal).CopyTo(_enableRtmLoggingData, 0);
            BitConverter.GetBytes(disableVal).CopyTo(_disableRtmLoggingData, 0);
            // The speaker A, speaker B and service config indices are copied only when all three
            // are present. The mic index is optional and is added only alongside them. If any of
            // the three is missing, _indices starts empty and gains only the PARAM key on the
            // first SetCalData.
            if (indices != null && indices.ContainsKey(CALTABLE_INDEX.IDX_SPKR_A_IID) && indices.ContainsKey(CALTABLE_INDEX.IDX_SPKR_B_IID) && indices.ContainsKey(CALTABLE_INDEX.IDX_FLUENCE_SERVICE_CFG_IID))
            {
                this._indices.Add(DSPRTC_INDEX.RTM_SPKR_A_IID, indices[CALTABLE_INDEX.IDX_SPKR_A_IID]);
                this._indices.Add(DSPRTC_INDEX.RTM_SPKR_B_IID, indices[CALTABLE_INDEX.IDX_SPKR_B_IID]);
                this._indices.Add(DSPRTC_INDEX.RTM_USER_IID, indices[CALTABLE_INDEX.IDX_FLUENCE_SERVICE_CFG_IID]);
                if (indices.ContainsKey(CALTABLE_INDEX.IDX_FLUENCE_MIC_IID))
                {
                    this._indices.Add(DSPRTC_INDEX.RTM_MIC_IID, indices[CALTABLE_INDEX.IDX_FLUENCE_MIC_IID]);
                }
            }
            // Initial size for the settings dialog, with the advanced options hidden.
            _settingsWindowParam = new SettingsWindowParams()
            {
                Height = 538,
                Width = 603,
                ShowAdvanced = false
            };
            _checkBoxTreeViewModelComparer = new CheckBoxTreeViewModelComparer();
            #endregion initialize object vars


            #region Initialize UI Comp

            // Save Id
            this._moduleId = moduleId;
            // Reverse lookup by value. If no entry matches moduleId, FirstOrDefault returns a
            // default pair and _moduleType takes the enum's default value.
            this._moduleType = Constants.FLUENCEMODULE_ID_MAP.Where(item => item.Value == moduleId).FirstOrDefault().Key;

            // reinitialize member variables
            this._interfaceIdToDefMap = new Dictionary<uint, XmlNode>();
            this._interfaceIdToVersionMap = new Dictionary<uint, uint?>();

            // Shared logger used for every error and information message in this control.
            this._logger = Logger.Instance;
            this._realtimeTuningHostHandle = realtimeTuningHostHandle;

            // initialize database without file;
            this._interfaceDefDb = new InterfaceDefinitionsDatabase(Properties.Resources.InterfaceDefinitions);

            // Both lists start empty. Blocks arrive from the client, and rendered parameters
            // arrive from the settings dialog.
            this._currentActiveBlocks = new List<string>();
            this.m_renderedParamList = new List<CheckBoxTreeViewModel>();

            // The named controls used below exist only after this call, so every control access
            // must stay after it.
            InitializeComponent();

            // disable / enable comps
            this.m_analyzeStopBtn.IsEnabled = false;
            // Stop, Settings and Save have nothing to act on until a recording or a loaded file
            // has been parsed.
            this.m_analyzeSettingsBtn.IsEnabled = false;
            this.m_saveLogsBtn.IsEnabled = false;


            // Starts empty: no log code is subscribed until Start or the AF coeffs tab registers
            // one.
            this.m_registeredLogCodes = new List<short>();
            this.m_pidRtmFileNameMap = new Dictionary<uint, string>();

            // The analyze tab is assumed selected at start, so no state packets reach the AF view
            // yet.
            this.m_activeTab = TAB_NAME.ANALYZE;

            // Enables the scale option on the state graph only; the three PCM graphs keep their
            // defaults.
            this.m_rtmStateCtrl.EnableScaleOption();

            #region deal with offline
            // An offline session views saved files only. The AF coeffs tab and the record and save
            // buttons are removed, and the tab headers are hidden.
            if (isOffline)
            {
                // offline - remove un-necessary tabs
                this.m_tabCtrl.Items.Remove(this.m_afCoeffsTab);

                // disable buttons
                this.m_analyzeStartBtn.Visibility = System.Windows.Visibility.Collapsed;
                this.m_analyzeStopBtn.Visibility = System.Windows.Visibility.Collapsed;
                this.m_saveLogsBtn.Visibility = System.Windows.Visibility.Collapsed;

                // disable afcoeff tab selection
                Style itemContainerStyle = new Style();
                // Collapsing every tab item through the container style hides the headers, so the
                // user cannot switch tabs.
                itemContainerStyle.Setters.Add(new Setter(VisibilityProperty, Visibility.Collapsed));
                this.m_tabCtrl.ItemContainerStyle = itemContainerStyle;
            }
            else
            {
                // A live session records from the host instead of loading files, so the load
                // button is hidden.
                this.m_loadLogsBtn.Visibility = System.Windows.Visibility.Collapsed;
            }
            #endregion deal with offline


            #region deal with signal controls

            // A clear-zoom request from any one graph clears the zoom lines on all four, keeping
            // them consistent.
            this.m_nearEndSignalCtrl.ClearAllZoomLinesEvent += m_SignalCtrl_ClearAllZoomLines;
            this.m_rtmStateCtrl.ClearAllZoomLinesEvent += m_SignalCtrl_ClearAllZoomLines;
            this.m_farEndSignalCtrl.ClearAllZoomLinesEvent += m_SignalCtrl_ClearAllZoomLines;
            this.m_outSignalCtrl.ClearAllZoomLinesEvent += m_SignalCtrl_ClearAllZoomLines;

            // X zoom stays off until graphs are loaded; InitializeGraphs enables zoom in, and a
            // successful zoom in enables zoom out.
            this.m_xZoomInBtn.IsEnabled = false;
            this.m_xZoomInBtn.Cursor = Cursors.Arrow;
            this.m_xZoomOutBtn.IsEnabled = false;
            this.m_xZoomOutBtn.Cursor = Cursors.Arrow;

            // The graphs' own X zoom is disabled so X zoom happens only through the shared
            // buttons, which keep the four graphs in step.
            this.m_nearEndSignalCtrl.DisbleXZoomOption();
            this.m_rtmStateCtrl.DisbleXZoomOption();
            this.m_farEndSignalCtrl.DisbleXZoomOption();
            this.m_outSignalCtrl.DisbleXZoomOption();

            #endregion deal with signal controls

            #region deal with AF coeffs view

            // The AF coeffs view is created once with a fixed id and lives as the content of the
            // AF coeffs tab.
            this.m_afCoeffsView = new AFCoeffsView(0x10E19);
            this.m_afCoeffsTab.Content = this.m_afCoeffsView;

            #endregion deal with AF coeffs view

            #region file names - temp files
            // GetTempFileName creates an empty file for each path right away. As a result,
            // File.Exists on these paths is true even before anything has been recorded.
            this.m_pcmLogFileName = Path.GetTempFileName();
            this.m_rtmStateLogFileName = Path.GetTempFileName();

            this.m_nearEndWavFileName = Path.GetTempFileName();
            this.m_farEndWavFileName = Path.GetTempFileName();
            this.m_outWavFileName = Path.GetTempFileName();
            #endregion file names - temp files

            #endregion Initialize UI Comp
        }


        /// <summary>
        /// Runs on the finalizer thread. If recording is still on, it aborts the timer thread,
        /// detaches the packet handler and closes both writers. It then deletes the five temp files
        /// and every per-PID state file.
        /// </summary>
        ~RTM_SpecView()
        {
            if (this.m_recordingInProgress)
            {
                // cancel timer thread
                if (m_limitRecordingThread != null && m_limitRecordingThread.IsAlive)
                {
                    m_limitRecordingThread.Abort();
                }

                if (this._realtimeTuningHostHandle != null)
                {
                    this._realtimeTuningHostHandle.OnLogPacketReceived -= new OnLogPacketReceivedDelegate(this.UpdateRTMData);
                }

                this.m_pcmFileWriter.Close();
                this.m_rtmStateFileWriter.Close();

                this.m_recordingInProgress = false;
            }

            // delete temp files
            List<string> tmpFileList = new List<string>(){
                m_pcmLogFileName,
                m_rtmStateLogFileName,

                m_nearEndWavFileName,
                m_farEndWavFileName,
                m_outWavFileName
            };

            // Files that no longer exist are skipped, so missing paths cause no error.
            foreach(string fileName in tmpFileList)
            {
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
            }

            // Per-PID files exist only after a state parse, so the map may be empty here.
            if (this.m_pidRtmFileNameMap != null)
            {
                foreach(uint pid in this.m_pidRtmFileNameMap.Keys)
                {
                    if (File.Exists(m_pidRtmFileNameMap[pid]))
                    {
                        File.Delete(m_pidRtmFileNameMap[pid]);
                    }
                }
            }
        }
        #endregion Constructor

        /// <summary>
        /// Lets the host check whether a recording is running before it acts on this view.
        /// </summary>
        public bool RecordingInProgress
        {
            get { return this.m_recordingInProgress; }
        }


        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Target of the dispatcher Invoke in UpdateRTMData, so the AF view is updated on its own
        /// thread.
        /// </summary>
        private void AFCoeffsViewUpdate(Dictionary<uint, byte[]> pid_payload_dic)
        {
            this.m_afCoeffsView.UpdateRTMDataToView(pid_payload_dic);
        }

        /// <summary>
        /// Handler shared by all four graphs' ClearAllZoomLinesEvent.
        /// </summary>
        private void m_SignalCtrl_ClearAllZoomLines()
        {
            this.m_nearEndSignalCtrl.ClearAllZoomLines();
            this.m_rtmStateCtrl.ClearAllZoomLines();
            this.m_farEndSignalCtrl.ClearAllZoomLines();
            this.m_outSignalCtrl.ClearAllZoomLines();
        }

        #region Active Blocks management
        /// <summary>
        /// No duplicate check is made; the same name may be added twice.
        /// </summary>
        public void AddActiveBlock(string blockName)
        {
            this._currentActiveBlocks.Add(blockName);
        }

        /// <summary>
        /// Called to remove active block
        /// </summary>
        /// <param name="blockName"></param>
        public void RemoveActiveBlock(string blockName)
        {
            // Only the first occurrence of the name is removed. Every rendered parameter of the
            // block has its byte offset recomputed and its line removed from the graph it was
            // plotted on. _interfaceIdToDefMap must still hold each item's InterfaceId, or the
            // indexer throws.
            this._currentActiveBlocks.Remove(blockName);
            // do what ever is needed for cleanup
            List<CheckBoxTreeViewModel> removableList = this.m_renderedParamList.FindAll(item => item.BlockName == blockName);
            removableList.ForEach(item =>
            {
                Type nodetype = null;
                int offset = CalculateOffset(this._interfaceIdToDefMap[item.InterfaceId], item.ConfigEleOffset, item.ArrayOffset, out nodetype);
                this.RenderRtmGraph(RENDER_RESULT.REMOVE, item.InterfaceId, offset, nodetype, item.PlotType, item.DisplayText, item.RectColor, null, null);
            }
            );
            // The list is pruned only after the lines are removed, because the loop above works
            // from a separate FindAll copy.
            m_renderedParamList.RemoveAll(item => item.BlockName == blockName);
        }
        /// <summary>
        /// Called to remove all active blocks. Uses RemoveActiveBlock to 
        /// </summary>
        public void ClearActiveBlocks()
        {
            // Iterates over a copy, because RemoveActiveBlock removes entries from
            // _currentActiveBlocks during the loop.
            List<string> removableList = new List<string>(this._currentActiveBlocks);
            foreach (string blockName in removableList)
            {
                RemoveActiveBlock(blockName);
            }
        }

        #endregion Active Blocks management

        /// <summary>
        /// Handler for host log packets. PCM packets are recorded; state packets may feed the AF
        /// view and are recorded. Any other code is logged as an error.
        /// </summary>
        private void UpdateRTMData(short logcode, byte[] data)
        {
            switch (logcode)
            {
                case Constants.PCM_LOG_CODE:
                {
                    if (this.m_recordingInProgress)
                    {
                        // Each record is a 4-byte Int32 length followed by the payload, the
                        // framing the parse methods read back. For example, a 100-byte packet adds
                        // 104 bytes to the file.
                        this.m_pcmFileWriter.Write(data.Length);
                        this.m_pcmFileWriter.Write(data);
                    }
                    // The early returns keep the unknown-code error below for codes outside the
                    // two cases.
                    return;
                }
                case Constants.RTM_STATE_LOG_CODE:
                {
                    // Live AF coefficient updates happen only while the AF coeffs tab is active,
                    // whether or not recording is on.
                    if (m_activeTab == TAB_NAME.AF_COEFFS)
                    {
                        //parse data and update to view

                        Dictionary<uint, byte[]> ret = null;

                        try
                        {
                            ret = LogCodeParsers.ParseLogCode_0x184B(data);

                            // avoid any error from reference
                            if (ret != null)
                            {
                                // Packets may arrive off the UI thread. Invoke marshals the update
                                // onto the view's dispatcher and waits for it to finish.
                                if (!this.m_afCoeffsView.Dispatcher.CheckAccess())
                                {
                                    this.m_afCoeffsView.Dispatcher.Invoke(new GetDataDelegate(AFCoeffsViewUpdate), ret);
                                }
                                else
                                {
                                    AFCoeffsViewUpdate(ret);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A parse failure is logged with the full packet bytes and does not
                            // stop the packet from being recorded below.
                            _logger.Log(LogMsgTypes.Error, this.GetType().Name,
                                "Error parsing log for logCode: 0x" + logcode.ToString("X4") + ", length: "
                                + data.Length.ToString() + " Data: " + BitConverter.ToString(data)
                                + ex.Message + ex.StackTrace);
                        }
                    }

                    // The same packet can go to both the AF view and the state file.
                    if (this.m_recordingInProgress)
                    {
                        m_rtmStateFileWriter.Write(data.Length);
                        m_rtmStateFileWriter.Write(data);
                    }

                    return;
                }
                default:
                break;
            }

            // Reached only for codes other than the two handled above.
            _logger.Log(LogMsgTypes.Error, this.GetType().Name,
                "Received data for unknown logCode: 0x" + logcode.ToString("X4") + ", Data: " + BitConverter.ToString(data));
        }

        private bool RegisterLogCode(short logCode)
        {
            // Defaults to an error result, so a null host handle makes the method return false
            // without calling anything.
            FPResult res = new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, 
                "Not Initialized");

            try
            {
                if (this._realtimeTuningHostHandle != null)
                {
                    res = this._realtimeTuningHostHandle.SubscribeRTMData(logCode);
                }
            }
            catch (Exception ex)
            {
                this._logger.Log(LogMsgTypes.Error, this.GetType().Name,
                    "Exception while registering LogCode: 0x" + logCode.ToString("X4") + " " + ex.Message);

                res = new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN,
                    "Encountered Exception while registering LogCode: 0x" + logCode.ToString("X4") + " " + ex.Message);;
            }

            // Only a SUCCESS code counts. Every other result, including one built from an
            // exception, returns false and is logged.
            if (res.Code == FPResult.ERROR_CODE.SUCCESS)
            {
                this._logger.Log(LogMsgTypes.Information, this.GetType().Name,
                    "LogCode: 0x" + logCode.ToString("X4") + " registration successful.");

                return true;
            }
            else
            {
                _logger.Log(LogMsgTypes.Error, this.GetType().Name,
                    "Error registering log code: 0x" + logCode.ToString("X4") + "!!");
            }

            return false;
        }

        private bool DeregisterLogCode(short logCode)
        {
            // Mirrors RegisterLogCode: a null host or an exception yields false.
            FPResult res = new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN,
                "Not Initialized");

            try
            {
                if (this._realtimeTuningHostHandle != null)
                {
                    res = this._realtimeTuningHostHandle.UnsubscribeRTMData(logCode);
                }
            }
            catch (Exception ex)
            {
                this._logger.Log(LogMsgTypes.Error, this.GetType().Name,
                    "Exception while deregistering LogCode: 0x" + logCode.ToString("X4") + " " + ex.Message);

                res = new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN,
                    "Encountered Exception while deregistering LogCode: 0x" + logCode.ToString("X4") + " " + ex.Message);
            }

            if (res.Code == FPResult.ERROR_CODE.SUCCESS)
            {
                this._logger.Log(LogMsgTypes.Information, this.GetType().Name,
                    "LogCode: 0x" + logCode.ToString("X4") + " deregistration successful.");

                return true;
            }
            else
            {
                _logger.Log(LogMsgTypes.Error, this.GetType().Name,
                    "Error deregistering log code: 0x" + logCode.ToString("X4") + "!!");
            }

            return false;
        }

        /// <summary>
        /// Splits the recorded state file into one temp file per PID listed in m_statePidList, then
        /// resolves an XML interface definition for each PID found. Per-PID files from an earlier
        /// parse are deleted first, so only the current data remains.
        /// </summary>
        private void Parse_RTM_State_Data(String fileName)
        {
            this.m_statusText.Text = "Parsing RTM data...";

            Dictionary<uint, BinaryWriter> pidbinaryWriter = new Dictionary<uint, BinaryWriter>();
            // Old per-PID files are deleted before the map is cleared; after the clear their paths
            // would be lost.
            foreach (uint pid in m_pidRtmFileNameMap.Keys)
            {
                if (File.Exists(m_pidRtmFileNameMap[pid]))
                {
                    File.Delete(m_pidRtmFileNameMap[pid]);
                }
            }
            m_pidRtmFileNameMap.Clear();

            string tmpfileName;
            BinaryWriter tmpWriter;

            //parse RTM own log data file
            using (BinaryReader logReader
                = new BinaryReader(File.Open(fileName, FileMode.Open)))
            {
                // readPtr tracks the same Int32-length framing that UpdateRTMData writes,
                // advancing by 4 plus the payload length for each record.
                Int32 readPtr = 0;
                while (readPtr < logReader.BaseStream.Length)
                {
                    int length = logReader.ReadInt32();
                    readPtr += 4;
                    byte[] payload = new byte[length];
                    logReader.Read(payload, 0, length);

                    readPtr += length;

                    // Each record is parsed into a PID-to-payload dictionary; a null result skips
                    // the record.
                    Dictionary<uint, byte[]> ret = LogCodeParsers.ParseLogCode_0x184B(payload);
                    if (ret != null)
                    {
                        foreach (uint key in ret.Keys)
                        {
                            if (m_statePidList.Contains(key))
                            {
                                // The first sighting of a PID creates its temp file and writer.
                                // Later records for that PID append to the same writer.
                                if (!m_pidRtmFileNameMap.Keys.Contains(key))
                                {
                                    tmpfileName = Path.GetTempFileName();
                                    m_pidRtmFileNameMap.Add(key, tmpfileName);
                                    tmpWriter = new BinaryWriter(File
                                        .Open(tmpfileName, FileMode.OpenOrCreate));
                                    pidbinaryWriter.Add(key, tmpWriter);
                                }

                                // Per-PID files use the same Int32 length prefix, so
                                // RenderRtmGraph and the version read below can walk them record
                                // by record.
                                pidbinaryWriter[key].Write(ret[key].Length);//length
                                pidbinaryWriter[key].Write(ret[key]);
                            }

                        }
                    }
                }//while EOF
            }//logReader

            // The writers must be closed before the version read below reopens the same files.
            foreach (uint key in pidbinaryWriter.Keys)
            {
                pidbinaryWriter[key].Close();
            }

            // update interface Def File Map
            // empty the map
            _interfaceIdToDefMap.Clear();
            _interfaceIdToVersionMap.Clear();

            // A PID with no definition is logged and left out of both maps, so the settings dialog
            // and CalculateOffset cannot reach it.
            foreach (uint interfaceId in m_pidRtmFileNameMap.Keys)
            {
                /*
                 * Case determination: 
                 * 1. If there's only one Interface XML definition's entry in XML file for interfaceID ==> use it regardless of interface version read from log file
                 * 2. If there are more than one XML node of the interface ID ==> use version from log file to get correct XML node.
                 * 
                 */

                XmlNodeList allInterfaceNodes = _interfaceDefDb.GetAllInterfaceDefinitions(interfaceId);

                if (allInterfaceNodes.Count <= 0)
                {
                    _logger.Log(LogMsgTypes.Error, this.GetType().Name, "Unable to find Interface Definition for Interface Id = "
                        + ConverterUtils.ConvertIDUInt32ToStr(interfaceId));
                    continue;
                }

                if (allInterfaceNodes.Count == 1)
                {
                    _interfaceIdToDefMap.Add(interfaceId, allInterfaceNodes[0]);
                    _interfaceIdToVersionMap.Add(interfaceId, null);
                    continue;
                }

                // The version comes from the first 2 bytes of the first record in the PID's file,
                // converted through a hex string. Only that first record is read.
                byte[] byte2Arr = new byte[2];
                using (BinaryReader reader = new BinaryReader(File.Open(m_pidRtmFileNameMap[interfaceId], FileMode.Open)))
                {
                    int length = reader.ReadInt32();
                    byte[] ret = reader.ReadBytes(length);
                    Array.Copy(ret, 0, byte2Arr, 0, 2);

                    uint version = ConverterUtils.ConvertVersionHexStringToUI32(ConverterUtils.ConvertBytesToHexString(byte2Arr));
                    // The definition matching that version is stored together with the version
                    // itself.
                    _interfaceIdToDefMap.Add(interfaceId, _interfaceDefDb.GetInterfaceDefinition(interfaceId, version));
                    _interfaceIdToVersionMap.Add(interfaceId, version);
                }
            }

        }

        /// <summary>
        /// Legacy PCM parse. It reads the recorded PCM log file, decodes each record with the
        /// 0x158A parser and appends the samples to the near-end, far-end or out file by voice
        /// path. An empty input returns false and sets errorMesg, which InitializeGraphs shows to
        /// the user.
        /// </summary>
        private bool Parse_PCM_Data(String fileName, ref string errorMesg)
        {
            System.IO.BinaryWriter nearendWavWriter = null;
            System.IO.BinaryWriter farendWavWriter = null;
            System.IO.BinaryWriter outWavWriter = null;
            try
            {
                this.m_statusText.Text = "Parsing PCM data...";

                // create wav files
                nearendWavWriter = new System.IO.BinaryWriter(File.Open(this.m_nearEndWavFileName, FileMode.Create));
                farendWavWriter = new System.IO.BinaryWriter(File.Open(this.m_farEndWavFileName, FileMode.Create));
                outWavWriter = new System.IO.BinaryWriter(File.Open(this.m_outWavFileName, FileMode.Create));

                using (BinaryReader nelLogReader
                    = new BinaryReader(File.Open(fileName, FileMode.Open)))
                {
                    //dealing with an empty input data file to render graphs emptily
                    if(nelLogReader.BaseStream.Length == 0)
                    {   
                        errorMesg = "Invalid PCM data. Length is zero!";
                        this._logger.Log(LogMsgTypes.Error, this.GetType().Name, errorMesg);
                        return false;
                    }
                    //End-> dealing with an empty input data file to render graphs emptily

                    Int32 readPtr = 0;
                    // The same 4-byte length plus payload framing as written by UpdateRTMData.
                    while (readPtr < nelLogReader.BaseStream.Length)
                    {
                        int length = nelLogReader.ReadInt32();
                        readPtr += 4;
                        byte[] payload = new byte[length];
                        nelLogReader.Read(payload, 0, length);

                        readPtr += length;
                        
                        // parse for sampling rate and channels first
                        UInt64 timestamp = 0;
                        UInt32 sampleRate = 0;
                        UInt32 voicePath = 0;
                        UInt32 voiceChannels = 0;
                        byte[] data_only = null;
                        System.IO.BinaryWriter wavFileWriter = null;

                        // Extracts the voice path, sample rate, channel count and raw sample bytes
                        // from one record. The timestamp is read but not used.
                        bool ret = LogCodeParsers.ParseLogCode_0x158A(payload, ref timestamp, ref voicePath, ref sampleRate, ref voiceChannels, ref data_only);

                        if (ret)
                        {
                            // Each of the three voice path ids selects one output file and updates
                            // that path's rate and channels; any other path is skipped.
                            switch(voicePath)
                            {
                                case 0x10F60:
                                {
                                    wavFileWriter = nearendWavWriter;

                                    m_nearEndSamplingRate = sampleRate;
                                    m_nearEndNumChannels = voiceChannels;
                                    break;
                                }
                                case 0x10F61:
                                {
                                    wavFileWriter = farendWavWriter;

                                    m_farEndSamplingRate = sampleRate;
                                    m_farEndNumChannels = voiceChannels;
                                    break;
                                }
                                case 0x10F62:
                                {
                                    wavFileWriter = outWavWriter;

                                    m_outSamplingRate = sampleRate;
                                    m_outNumChannels = voiceChannels;
                                    break;
                                }
                                default:
                                break;
                            }
                        }

                        // Only raw sample bytes are written, with no header. RenderPcmGraphs
                        // passes the rate and channel count to SetPcmData separately.
                        if (wavFileWriter != null)
                        {
                            wavFileWriter.Write(data_only);
                        }
                    }//while EOF
                }//try read log file

                // close wav files
                nearendWavWriter.Close();
                farendWavWriter.Close();
                outWavWriter.Close();
            }
            catch (Exception ex)
            {
                this._logger.Log(LogMsgTypes.Error, this.GetType().Name,
                    "Exception in parsing PCM data.", ex.Message, ex.StackTrace);
            }
            finally
            {
                if (nearendWavWriter != null) nearendWavWriter.Close();
                if (farendWavWriter != null) farendWavWriter.Close();
                if (outWavWriter != null) outWavWriter.Close();
            }

            return true;
        }

        /// <summary>
        /// version 2 of the PCM parsing logic (considaring new IDs)
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="errorMesg"></param>
        /// <returns></returns>
        private bool Parse_PCM_Data_V2(String fileName, ref string errorMesg)
        {
            System.IO.BinaryWriter nearendWavWriter = null;
            System.IO.BinaryWriter farendWavWriter = null;
            System.IO.BinaryWriter outWavWriter = null;
            try
            {
                this.m_statusText.Text = "Parsing PCM data...";

                // create wav files
                nearendWavWriter = new System.IO.BinaryWriter(File.Open(this.m_nearEndWavFileName, FileMode.Create));
                farendWavWriter = new System.IO.BinaryWriter(File.Open(this.m_farEndWavFileName, FileMode.Create));
                outWavWriter = new System.IO.BinaryWriter(File.Open(this.m_outWavFileName, FileMode.Create));

                using (BinaryReader nelLogReader
                    = new BinaryReader(File.Open(fileName, FileMode.Open)))
                {
                    //dealing with an empty input data file to render graphs emptily
                    if(nelLogReader.BaseStream.Length == 0)
                    {   
                        errorMesg = "Invalid PCM data. Length is zero!";
                        this._logger.Log(LogMsgTypes.Error, this.GetType().Name, errorMesg);
                        return false;
                    }
                    //End-> dealing with an empty input data file to render graphs emptily

                    Int32 readPtr = 0;
                    while (readPtr < nelLogReader.BaseStream.Length)
                    {
                        int length = nelLogReader.ReadInt32();
                        readPtr += 4;
                        byte[] payload = new byte[length];
                        nelLogReader.Read(payload, 0, length);

                        readPtr += length;
                        
                        // parse for sampling rate and channels first
                        uint sampleRate = 0;
                        uint voicePath = 0;
                        uint numChannels = 0;
                        byte[] data_only = null;
                        System.IO.BinaryWriter wavFileWriter = null;

                        // One record can hold several PIDs; only the PCM_DATA_PID entry
                        // contributes samples here.
                        Dictionary<uint, byte[]> ret = LogCodeParsers.ParseLogCode_0x184B(payload);

                        if (ret != null)
                        {
                            bool isParsedRet;

                            foreach (uint key in ret.Keys)
                            {
                                isParsedRet = false;

                                if (key == Constants.PCM_DATA_PID)
                                {
                                    // A failed decode leaves wavFileWriter null, so that entry
                                    // adds nothing.
                                    isParsedRet = LogCodeParsers.ParseLogCode_0x184B_PCMData(ret[key],
                                        out voicePath, out sampleRate, out numChannels, out data_only);


                                    if (isParsedRet)
                                    {
                                        switch(voicePath)
                                        {
                                            case 0x10F60:
                                            {
                                                wavFileWriter = nearendWavWriter;

                                                m_nearEndSamplingRate = sampleRate;
                                                m_nearEndNumChannels = numChannels;
                                                break;
                                            }
                                            case 0x10F61:
                                            {
                                                wavFileWriter = farendWavWriter;

                                                m_farEndSamplingRate = sampleRate;
                                                m_farEndNumChannels = numChannels;
                                                break;
                                            }
                                            case 0x10F62:
                                            {
                                                wavFileWriter = outWavWriter;

                                                m_outSamplingRate = sampleRate;
                                                m_outNumChannels = numChannels;
                                                break;
                                            }
                                            default:
                                            break;
                                        }
                                    }

                                    if (wavFileWriter != null)
                                    {
                                        wavFileWriter.Write(data_only);
                                    }
                                }//if-then logcode belongs to Log CPE input samples IID
                            }//foreach key in the dictionary list from SA
                        }//if-then ret != null
                    }//while EOF
                }//try read log file

                // close wav files
                nearendWavWriter.Close();
                farendWavWriter.Close();
                outWavWriter.Close();
            }
            catch (Exception ex)
            {
                this._logger.Log(LogMsgTypes.Error, this.GetType().Name,
                    "Exception in parsing PCM data.", ex.Message, ex.StackTrace);
            }
            finally
            {
                if (nearendWavWriter != null) nearendWavWriter.Close();
                if (farendWavWriter != null) farendWavWriter.Close();
                if (outWavWriter != null) outWavWriter.Close();
            }

            return true;
        }

        /// <summary>
        /// Hands each sample file and its path's rate and channel count to its graph. The state
        /// graph's time axis is then set from the near-end rate and sample count, so state lines
        /// line up with the near-end signal.
        /// </summary>
        private void RenderPcmGraphs()
        {
            this.m_statusText.Text = "Rendering graphs...";

            this.m_nearEndSignalCtrl.SetPcmData(this.m_nearEndWavFileName, this.m_nearEndSamplingRate, this.m_nearEndNumChannels);
            this.m_farEndSignalCtrl.SetPcmData(this.m_farEndWavFileName, this.m_farEndSamplingRate, this.m_farEndNumChannels);
            this.m_outSignalCtrl.SetPcmData(this.m_outWavFileName, this.m_outSamplingRate, this.m_outNumChannels);

            int sampleCount = m_nearEndSignalCtrl.SamplesPerChannel;
            this.m_rtmStateCtrl.SetSamplingRate(this.m_nearEndSamplingRate, sampleCount);

            this.m_statusText.Text = "Rendering complete.";
        }
        /// <summary>
        /// Adds, edits or removes one parameter line. paramKey joins PID and byte offset as 8-digit
        /// hex; for example, PID 0x1234 at offset 12 gives "00001234_0000000C". Remove calls must
        /// use the same pid and offset that were used to add the line.
        /// </summary>
        private void RenderRtmGraph(RENDER_RESULT option, UInt32 pid, int offset, Type t, FLUENCE_RTM_PLOT_TYPE plotType, string rtmParamName, System.Windows.Media.Color clr, List<int> dependentOffsetsList, List<Type> dependentTypesList)
        {
            int channel = 0;
            QFACTOR qFactor = QFACTOR.NONE;
            // Temp fix for QFACTOR line display on AF Output graph, should have been handled from a different way
            OPERATOR gainOper = OPERATOR.NONE;
            string paramKey = string.Format("{0:X8}_{1:X8}", pid, offset);

            // Add and edit need the PID's state file. An edit removes the existing line first and
            // then adds it again, so a color change redraws the line.
            if ((option == RENDER_RESULT.ADD) || (option == RENDER_RESULT.EDIT))
            {

                if (!m_pidRtmFileNameMap.Keys.Contains(pid))
                {
                    MessageBox.Show("Unable to find data for the parameter", "Error!");
                    return;
                }
                string fileName = this.m_pidRtmFileNameMap[pid];

                // This overload also returns the gain operator used for AF_OUT lines.
                SignalGraphCtl ctrl = this.GetPlotControl(plotType, out qFactor, out channel, out gainOper);
                if (ctrl != null)
                {
                    if (option == RENDER_RESULT.EDIT)
                    {
                        ctrl.RemoveLineGraphData(paramKey, channel, rtmParamName);
                    }

                    // The series is built from the PID's state file using the element type, byte
                    // offset, Q factor and operator.
                    List<double> dataToRender = RtmFileParser.ParseRtmData(fileName, pid, t, offset, qFactor, dependentOffsetsList, dependentTypesList, gainOper);
                    ctrl.AddLineGraphData(paramKey, rtmParamName, dataToRender, channel, clr, qFactor);
                }
            }
            else
            {
                // Removal needs only the target graph and channel, so the three-out overload is
                // enough.
                SignalGraphCtl ctrl = this.GetPlotControl(plotType, out qFactor, out channel);
                if (ctrl != null)
                {
                    ctrl.RemoveLineGraphData(paramKey, channel, rtmParamName);
                }
            }
        }

        /// <summary>
        /// AF_OUT gets MUL and every other type gets NONE; graph, channel and Q factor come from
        /// the three-out overload.
        /// </summary>
        private SignalGraphCtl GetPlotControl(FLUENCE_RTM_PLOT_TYPE plotType,
                                              out QFACTOR qFactor,
                                              out int channel,
                                              out OPERATOR inpOperator)
        {
            switch (plotType)
            {
                case FLUENCE_RTM_PLOT_TYPE.AF_OUT:
                inpOperator = OPERATOR.MUL;
                break;
                default:
                inpOperator = OPERATOR.NONE;
                break;
            }

            return this.GetPlotControl(plotType, out qFactor, out channel);
        }

        /// <summary>
        /// Speaker A, speaker B, mic A and mic B map to channels 0 to 3 of the near-end graph, and
        /// USER maps to the far-end graph. Every other type, including unlisted ones, goes to
        /// channel 0 of the state graph. No plot type maps to the out graph.
        /// </summary>
        private SignalGraphCtl GetPlotControl(FLUENCE_RTM_PLOT_TYPE plotType, 
                                              out QFACTOR qFactor,
                                              out int channel)
        {
            SignalGraphCtl ret = null;
            channel = 0;

            switch (plotType)
            {   
                case FLUENCE_RTM_PLOT_TYPE.SPKR_A:
                ret = this.m_nearEndSignalCtrl;
                break;
                case FLUENCE_RTM_PLOT_TYPE.SPKR_B:
                ret = this.m_nearEndSignalCtrl;
                channel = 1;
                break;
                case FLUENCE_RTM_PLOT_TYPE.MIC_A:
                ret = this.m_nearEndSignalCtrl;
                channel = 2;
                break;
                case FLUENCE_RTM_PLOT_TYPE.MIC_B:
                ret = this.m_nearEndSignalCtrl;
                channel = 3;
                break;
                case FLUENCE_RTM_PLOT_TYPE.USER:
                ret = this.m_farEndSignalCtrl;
                break;
                case FLUENCE_RTM_PLOT_TYPE.AF_DTD_FLAG:
                case FLUENCE_RTM_PLOT_TYPE.AF_RERL:
                case FLUENCE_RTM_PLOT_TYPE.NSX_NOISE_ATTEN:
                case FLUENCE_RTM_PLOT_TYPE.NS_SNR:
                case FLUENCE_RTM_PLOT_TYPE.NS_VAD_FLAG:
                case FLUENCE_RTM_PLOT_TYPE.AF_ERLE:
                case FLUENCE_RTM_PLOT_TYPE.NSX_SNR:
                case FLUENCE_RTM_PLOT_TYPE.AGC_A:
                case FLUENCE_RTM_PLOT_TYPE.NS_REF_LVL:
                case FLUENCE_RTM_PLOT_TYPE.AGC_STATE:
                case FLUENCE_RTM_PLOT_TYPE.AF_ADJ_ERL:
                case FLUENCE_RTM_PLOT_TYPE.NS_TRUE_REF_LVL:
                case FLUENCE_RTM_PLOT_TYPE.AF_OUT:
                ret = this.m_rtmStateCtrl;
                break;
                default:
                ret = this.m_rtmStateCtrl;
                break;
            }

            // Q factor is chosen independently of the graph; types not listed get NONE.
            switch (plotType)
            {
                case FLUENCE_RTM_PLOT_TYPE.AF_ERLE:
                qFactor = QFACTOR.AF_ERLE_DB;
                break;
                case FLUENCE_RTM_PLOT_TYPE.AF_RERL:
                case FLUENCE_RTM_PLOT_TYPE.AF_ADJ_ERL:
                qFactor = QFACTOR.DB;
                break;
                case FLUENCE_RTM_PLOT_TYPE.NSX_NOISE_ATTEN:
                qFactor = QFACTOR.NSX_ATTEN_DB;
                break;
                case FLUENCE_RTM_PLOT_TYPE.NS_SNR:
                case FLUENCE_RTM_PLOT_TYPE.NSX_SNR:
                qFactor = QFACTOR.NS_SNR_DB;
                break;
                case FLUENCE_RTM_PLOT_TYPE.AGC_A:
                qFactor = QFACTOR.AGC_DB;
                break;
                case FLUENCE_RTM_PLOT_TYPE.NS_REF_LVL:
                case FLUENCE_RTM_PLOT_TYPE.NS_TRUE_REF_LVL:
                qFactor = QFACTOR.NS_REF_LVL_DB;
                break;
                default:
                qFactor = QFACTOR.NONE;
                break;
            }

            return ret;
        }

        /// <summary>
        /// Walks the definition's child elements, adding each one's byte length until it reaches
        /// the child at index offset, and returns that byte position with the child's type. For
        /// example, with a 2-byte child 0 and a child 1 array of 4 elements of 4 bytes, index 2
        /// gives 2 + 16 = 18. If offset is past the last child, the total length is returned and
        /// nodeType stays null.
        /// </summary>
        private int CalculateOffset(XmlNode xmlToCheck, int offset, int arrayOffset, out Type nodeType)
        {
            int length = 0;
            nodeType = null;
            for (int i = 0; i < xmlToCheck.ChildNodes.Count; i++)
            {
                XmlNode node = xmlToCheck.ChildNodes[i];
                Type type = null;
                int incrementLength = 0;
                incrementLength = obviro.mm.avt.GenericControls.Utility.XmlParser.Utils.GetTypeLengthFromString(node.Attributes["type"].Value, out type);

                // For an array element, arrayOffset selects the element by adding element length
                // times index. For example, index 3 of 4-byte elements adds 12. A negative
                // arrayOffset adds nothing.
                if (i == offset)
                {
                    // Handle the Array
                    if (arrayOffset >= 0)
                    {
                        length = length + (incrementLength * arrayOffset);
                    }

                    nodeType = type;
                    break;
                }


                // Handle the Array
                if (node.Name == "CONFIG_ELEMENT_ARRAY")
                {
                    // the array has the size - read it and increment the length accordingly
                    int arrayLength = ConverterUtils.ConvertStringToI32(node.Attributes["length"].Value);

                    length += incrementLength * arrayLength;
                }
                else
                {
                    // just handlem,the generic case here
                    length += incrementLength;
                }
            }

            return length;
        }

        /// <summary>
        /// Called to initialize the graph view
        /// </summary>
        private bool InitializeGraphs()
        {
            // With RTM logging, PCM is parsed from the state log; otherwise from the PCM log. The
            // state file is split per PID in both modes. An exception from either parse is
            // swallowed, and ret keeps whatever the PCM parse last returned.
            string errorMesg = "";
            bool ret = false;

                try
                {
                    if (!_isRtmLogging)
                    {
                        ret = Parse_PCM_Data(this.m_pcmLogFileName, ref errorMesg);
                    }
                    else
                    {
                        ret = Parse_PCM_Data_V2(this.m_rtmStateLogFileName, ref errorMesg);
                    }
                    Parse_RTM_State_Data(this.m_rtmStateLogFileName);
                }
                catch (Exception)
                {
                }

            // On success the graphs are rendered and the rendered list is emptied, so the next
            // settings dialog starts with no selected parameters against the new data.
            if(ret)
            {
                RenderPcmGraphs();

                //empty rendered parameter data and time limit settings
                this.m_renderedParamList.Clear();
                this.m_xZoomInBtn.IsEnabled = true;
                this.m_xZoomInBtn.Cursor = Cursors.Hand;

                return true;
            }
            else
            {
                // On failure the waiting text is removed from all four graphs and errorMesg is
                // shown.
                this.m_nearEndSignalCtrl.ClearCanvasText();
                this.m_rtmStateCtrl.ClearCanvasText();
                this.m_farEndSignalCtrl.ClearCanvasText();
                this.m_outSignalCtrl.ClearCanvasText();

                MessageBox.Show(errorMesg, "Error!");
            }

            return false;
        }

        #region Analyze Tab Event Handlers

        /// <summary>
        /// SelectionChanged is a bubbling routed event, so selection changes in child selectors
        /// inside the tabs also run this handler; it acts on which tab IsSelected, not on the event
        /// source. Entering the AF coeffs tab turns on live state packets, and entering the analyze
        /// tab turns them off unless a recording needs them.
        /// </summary>
        private void m_tabCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.m_afCoeffsTab.IsSelected)
            {
                this.m_activeTab = TAB_NAME.AF_COEFFS;
                // RTM non diagnostic mode changes
                if (_isRtmLogging)
                {
                    // Turns on DSP-side RTM logging before subscribing; a failed write aborts the
                    // tab change handling.
                    if (_indices.ContainsKey(DSPRTC_INDEX.PARAM))
                    {
                        _indices[DSPRTC_INDEX.PARAM] = RTM_LOGGING_PARAM;
                    }
                    else
                    {
                        _indices.Add(DSPRTC_INDEX.PARAM, RTM_LOGGING_PARAM);
                    }
                    FPResult res = _realtimeTuningHostHandle.SetCalData(DSPRTC_MODULE_TYPE.AV, _indices, _enableRtmLoggingData);
                    if (res.Code != FPResult.ERROR_CODE.SUCCESS)
                    {
                        System.Windows.MessageBox.Show("Unable to set logging param to DSP!", "Error!");
                        return;
                    }
                }
                // The handler is attached before subscribing and detached again if the
                // subscription fails. A code already registered by a running recording is left as
                // is.
                if (!m_registeredLogCodes.Contains(Constants.RTM_STATE_LOG_CODE))
                {
                    this._realtimeTuningHostHandle.OnLogPacketReceived += new OnLogPacketReceivedDelegate(this.UpdateRTMData);
                    bool success = RegisterLogCode(Constants.RTM_STATE_LOG_CODE);

                    if (success)
                    {
                        m_registeredLogCodes.Add(Constants.RTM_STATE_LOG_CODE);
                    }
                    else
                    {
                        this._realtimeTuningHostHandle.OnLogPacketReceived -= new OnLogPacketReceivedDelegate(this.UpdateRTMData);
                    }
                }
            }
            else if (this.m_analyzeTab.IsSelected)
            {
                this.m_activeTab = TAB_NAME.ANALYZE;

                // Recording still needs the state code, so the subscription is kept while
                // recording is in progress.
                if (!this.m_recordingInProgress
                    && m_registeredLogCodes.Contains(Constants.RTM_STATE_LOG_CODE))
                {

                    // RTM non diagnostic mode changes
                    if (_isRtmLogging)
                    {
                        if (_indices.ContainsKey(DSPRTC_INDEX.PARAM))
                        {
                            _indices[DSPRTC_INDEX.PARAM] = RTM_LOGGING_PARAM;
                        }
                        else
                        {
                            _indices.Add(DSPRTC_INDEX.PARAM, RTM_LOGGING_PARAM);
                        }
                        FPResult res = _realtimeTuningHostHandle.SetCalData(DSPRTC_MODULE_TYPE.AV, _indices, _disableRtmLoggingData);
                        if (res.Code != FPResult.ERROR_CODE.SUCCESS)
                        {
                            System.Windows.MessageBox.Show("Unable to set logging param to DSP!", "Error!");
                            return;
                        }
                    }

                    // unregister logs
                    bool success = DeregisterLogCode(Constants.RTM_STATE_LOG_CODE);

                    if (success)
                    {
                        // The handler is detached and the code forgotten only if the unsubscribe
                        // succeeded.
                        this._realtimeTuningHostHandle.OnLogPacketReceived -= new OnLogPacketReceivedDelegate(this.UpdateRTMData);
                        m_registeredLogCodes.Remove(Constants.RTM_STATE_LOG_CODE);
                    }
                }
            }

        }

        /// <summary>
        /// Starts a recording in this order: enable DSP logging when RTM logging is on, subscribe
        /// the log codes, set the buttons, start the time-limit thread, open fresh writers, set the
        /// recording flag, and attach the packet handler.
        /// </summary>
        private void AnalyzeTab_Start_Click(object sender, RoutedEventArgs e)
        {
            // RTM non diagnostic mode changes
            if (_isRtmLogging)
            {
                if (_indices.ContainsKey(DSPRTC_INDEX.PARAM))
                {
                    _indices[DSPRTC_INDEX.PARAM] = RTM_LOGGING_PARAM;
                }
                else
                {
                    _indices.Add(DSPRTC_INDEX.PARAM, RTM_LOGGING_PARAM);
                }
                FPResult res = _realtimeTuningHostHandle.SetCalData(DSPRTC_MODULE_TYPE.AV, _indices, _enableRtmLoggingData);
                if (res.Code != FPResult.ERROR_CODE.SUCCESS)
                {
                    System.Windows.MessageBox.Show("Unable to set logging param to DSP!", "Error!");
                    return;
                }
            }
            // A failed DSP write above returns before the cursor changes.
            this.Cursor = Cursors.Wait;
            // register logs
            bool success = true;

            // With RTM logging, PCM arrives inside state packets and is parsed from the state
            // file, so the PCM code is subscribed only in the other mode.
            if (!_isRtmLogging && !m_registeredLogCodes.Contains(Constants.PCM_LOG_CODE))
            {
                success = RegisterLogCode(Constants.PCM_LOG_CODE);
                if (success)
                {
                    m_registeredLogCodes.Add(Constants.PCM_LOG_CODE);
                }
            }

            if (!m_registeredLogCodes.Contains(Constants.RTM_STATE_LOG_CODE))
            {
                success = RegisterLogCode(Constants.RTM_STATE_LOG_CODE);
                if (success)
                {
                    m_registeredLogCodes.Add(Constants.RTM_STATE_LOG_CODE);
                }
            }


            this.m_analyzeStartBtn.IsEnabled = false;
            this.m_analyzeStopBtn.IsEnabled = true;
            this.m_analyzeSettingsBtn.IsEnabled = false;
            this.m_saveLogsBtn.IsEnabled = false;

            this.m_statusText.Text = "Recording in progress";
            // The time-limit thread calls StopRecording after five minutes unless Stop aborts it
            // first.
            this.m_limitRecordingThread = new Thread(new ThreadStart(LimitRecordingTime));
            this.m_limitRecordingThread.Start();

            this.m_nearEndSignalCtrl.SetCanvasText(this.m_statusText.Text);
            this.m_rtmStateCtrl.SetCanvasText(this.m_statusText.Text);
            this.m_farEndSignalCtrl.SetCanvasText(this.m_statusText.Text);
            this.m_outSignalCtrl.SetCanvasText(this.m_statusText.Text);

            // resume recording
            this.m_pcmFileWriter = new System.IO.BinaryWriter(File.Open(this.m_pcmLogFileName, FileMode.Create));
            this.m_rtmStateFileWriter = new System.IO.BinaryWriter(File.Open(this.m_rtmStateLogFileName, FileMode.Create));

            // Set only after both writers exist, because UpdateRTMData writes whenever this flag
            // is true.
            this.m_recordingInProgress = true;

            // start logging RTM frames
            this._realtimeTuningHostHandle.OnLogPacketReceived += new OnLogPacketReceivedDelegate(this.UpdateRTMData);
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Runs on the worker thread. After 5 * 60 * 1000 = 300000 ms it checks the flag and, if
        /// recording is still on, runs StopRecording on the UI thread with limitTimeReached true.
        /// </summary>
        private void LimitRecordingTime()
        {
            // max wait
            const int WAIT_TIME = 5 * 60 * 1000; // 5 min

            Thread.Sleep(WAIT_TIME);

            if (this.m_recordingInProgress)
            {
                // StopRecording touches controls, so it must run on the UI dispatcher, not on this
                // worker thread.
                this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.StopRecording(true); // time limit reached
                    }), DispatcherPriority.Background, new Object[] { });
            }
        }

        /// <summary>
        /// The timer is aborted first so it cannot also call StopRecording after this one.
        /// </summary>
        private void AnalyzeTab_Stop_Click(object sender, RoutedEventArgs e)
        {
            // cancel timer
            if (m_limitRecordingThread != null && m_limitRecordingThread.IsAlive)
            {
                m_limitRecordingThread.Abort();
            }

            // call common method
            this.StopRecording(false);
        }

        /// <summary>
        /// common method called when recording is stopped either by user explicitly or internally because it reached the time limit
        /// </summary>
        /// <param name="limitTimeReached"></param>
        private void StopRecording(bool limitTimeReached)
        {
            // Stop is disabled at once so it cannot be pressed twice during the slow parse below.
            this.Cursor = Cursors.Wait;
            this.m_analyzeStopBtn.IsEnabled = false;

            // unregister logs
            bool success = true;

            // Mirrors Start: the PCM code was subscribed only when RTM logging is off.
            if (!_isRtmLogging)
            {
                success = DeregisterLogCode(Constants.PCM_LOG_CODE);
                if (success)
                {
                    m_registeredLogCodes.Remove(Constants.PCM_LOG_CODE);
                }
            }

            success = DeregisterLogCode(Constants.RTM_STATE_LOG_CODE);
            if (success)
            {
                m_registeredLogCodes.Remove(Constants.RTM_STATE_LOG_CODE);
            }

            // stop recording
            this.m_recordingInProgress = false;
            // The flag is cleared before detaching, so a packet arriving in between is ignored
            // instead of written to a writer about to close.
            this._realtimeTuningHostHandle.OnLogPacketReceived -= new OnLogPacketReceivedDelegate(this.UpdateRTMData);

            // The files must be closed before InitializeGraphs opens them for parsing.
            this.m_pcmFileWriter.Close();
            this.m_rtmStateFileWriter.Close();

            this.m_statusText.Text = "Recording complete.";

            // PCM/RTM parse logs - should be inside a  wait cursor
            this.Cursor = Cursors.Wait;

            if (limitTimeReached)
            {
                this.m_statusText.Text = "Recording time limit reached. Loading data. Please wait...";
            }
            else
            {
                this.m_statusText.Text = "Loading data. Please wait...";
            }

            // set 'waiting' text to graph controls
            this.m_nearEndSignalCtrl.SetCanvasText(this.m_statusText.Text);
            this.m_rtmStateCtrl.SetCanvasText(this.m_statusText.Text);
            this.m_farEndSignalCtrl.SetCanvasText(this.m_statusText.Text);
            this.m_outSignalCtrl.SetCanvasText(this.m_statusText.Text);

            bool areGraphsLoaded = false;
            // Invoke is synchronous, so areGraphsLoaded is set before the check below. Queuing at
            // Background priority lets higher-priority rendering, such as the waiting text, run
            // first.
            this.Dispatcher.Invoke(new Action(() =>
            {
                areGraphsLoaded = this.InitializeGraphs();
                this.m_statusText.Text = "Loading data complete.";
                this.Cursor = Cursors.Arrow;
            }), DispatcherPriority.Background, new Object[] { });

            if(areGraphsLoaded)
            {
                this.m_analyzeStartBtn.IsEnabled = true;
                this.m_analyzeSettingsBtn.IsEnabled = true;
                this.m_saveLogsBtn.IsEnabled = true;
            }
            else
            {
                // On failure only Start is re-enabled; Settings and Save stay disabled because
                // there is no parsed data.
                this.m_analyzeStartBtn.IsEnabled = true;

                this.Dispatcher.Invoke(new Action(() =>
                {
                    MessageBox.Show("Error receiving PCM/RTM data.", "Error!");
                }), DispatcherPriority.Background, new Object[] { });
            }

            // RTM non diagnostic mode changes
            if (_isRtmLogging)
            {
                // DSP-side logging is turned off after the parse.
                if (_indices.ContainsKey(DSPRTC_INDEX.PARAM))
                {
                    _indices[DSPRTC_INDEX.PARAM] = RTM_LOGGING_PARAM;
                }
                else
                {
                    _indices.Add(DSPRTC_INDEX.PARAM, RTM_LOGGING_PARAM);
                }
                FPResult res = _realtimeTuningHostHandle.SetCalData(DSPRTC_MODULE_TYPE.AV, _indices, _disableRtmLoggingData);
                if (res.Code != FPResult.ERROR_CODE.SUCCESS)
                {
                    System.Windows.MessageBox.Show("Unable to set logging param to DSP!", "Error!");
                    return;
                }
            }
            this.Cursor = Cursors.Arrow;

        }

        /// <summary>
        /// Opens the settings dialog for the active blocks, then compares the returned selection
        /// with the rendered list to add new lines, redraw recolored ones and remove deselected
        /// ones.
        /// </summary>
        private void AnalyzeTab_Settings_Click(object sender, RoutedEventArgs e)
        {
            // show SettingsWindow
            if (this._currentActiveBlocks.Count == 0)
            {
                MessageBox.Show("Please select a block to get started.", "Warning!");
                return;
            }

            // The dialog receives the current rendered list and the definitions of the last state
            // parse.
            RTM_SettingsWindow settingsWin 
                = new RTM_SettingsWindow(this._currentActiveBlocks, 
                                                    this.m_renderedParamList, 
                                                    this._interfaceIdToDefMap,
                                                    this._settingsWindowParam);
            // Assumes the control's root visual is a Window, as required by the cast.
            settingsWin.Owner = (Window)PresentationSource.FromVisual(this).RootVisual;
            settingsWin.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // call the window
            bool? ret = settingsWin.ShowDialog();

            if (ret == true)
            {
                List<CheckBoxTreeViewModel> res = settingsWin.GetSelectedParams();

                if (res != null)
                {
                    // find list of new params to add (or edit) - this means either there are new listed, or, the color is changed
                    // on existing one.
                    foreach (CheckBoxTreeViewModel param in res)
                    {
                        // this means the parameter is new and should be added
                        if (this.m_renderedParamList.Find(delegate(CheckBoxTreeViewModel item) { return _checkBoxTreeViewModelComparer.Equals(item, param); }) == null)
                        {
                            Type nodetype = null;
                            int offset = this.CalculateOffset(this._interfaceIdToDefMap[param.InterfaceId], param.ConfigEleOffset, param.ArrayOffset, out nodetype);
                            this.RenderRtmGraph(RENDER_RESULT.ADD, param.InterfaceId, offset, nodetype, param.PlotType, param.DisplayText, param.RectColor, null, null);

                        }
                        else if (m_renderedParamList.Find(delegate(CheckBoxTreeViewModel item) { return _checkBoxTreeViewModelComparer.Equals(item, param); }).RectColor != param.RectColor)
                        {

                            Type nodetype = null;
                            int offset = this.CalculateOffset(this._interfaceIdToDefMap[param.InterfaceId], param.ConfigEleOffset, param.ArrayOffset, out nodetype);
                            this.RenderRtmGraph(RENDER_RESULT.EDIT, param.InterfaceId, offset, nodetype, param.PlotType, param.DisplayText, param.RectColor, null, null);
                        }
                    }

                    // A rendered parameter missing from the new selection has its line removed.
                    foreach (CheckBoxTreeViewModel param in m_renderedParamList)
                    {
                        // The found value should match on all content except the Rectangle Color - this means the parameter has been removed
                        if (!res.Contains(param, _checkBoxTreeViewModelComparer))
                        {
                            Type nodetype = null;
                            int offset = this.CalculateOffset(this._interfaceIdToDefMap[param.InterfaceId], param.ConfigEleOffset, param.ArrayOffset, out nodetype);
                            this.RenderRtmGraph(RENDER_RESULT.REMOVE, param.InterfaceId, offset, nodetype, param.PlotType, param.DisplayText, param.RectColor, null, null);
                        }
                    }

                    // Update the modified RenderList
                    this.m_renderedParamList.Clear();
                    this.m_renderedParamList.AddRange(res);
                }
            }
        }

        /// <summary>
        /// Zoom in is driven by the near-end graph. Only if it zoomed do the other three follow,
        /// after which all four sync their X range. BeginInvoke at Background priority lets the
        /// status text render before the work.
        /// </summary>
        private void m_xZoomInBtn_Click(object sender, RoutedEventArgs e)
        {
            this.m_statusText.Text = "Zoom in progress. Please wait...";
            this.m_xZoomInBtn.IsEnabled = false;
            this.m_xZoomInBtn.Cursor = Cursors.Arrow;

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.Cursor = Cursors.Wait;

                bool ret = this.m_nearEndSignalCtrl.zoomIn_X();

                if (ret)
                {
                    this.m_farEndSignalCtrl.zoomIn_X();
                    this.m_outSignalCtrl.zoomIn_X();
                    this.m_rtmStateCtrl.zoomIn_X();

                    this.m_nearEndSignalCtrl.SyncXZoom();
                    this.m_farEndSignalCtrl.SyncXZoom();
                    this.m_outSignalCtrl.SyncXZoom();
                    this.m_rtmStateCtrl.SyncXZoom();

                    this.m_xZoomOutBtn.IsEnabled = true;
                    this.m_xZoomOutBtn.Cursor = Cursors.Hand;
               }

               // Zoom in is enabled again whether or not this step zoomed.
               this.m_xZoomInBtn.IsEnabled = true;
               this.m_xZoomInBtn.Cursor = Cursors.Hand;

                this.m_statusText.Text = "Zoom complete.";
                this.Cursor = Cursors.Arrow;
            }), DispatcherPriority.Background, new Object[] { });
        }

        /// <summary>
        /// Resets the X range on all four graphs and disables zoom out until the next zoom in.
        /// </summary>
        private void m_xZoomOutBtn_Click(object sender, RoutedEventArgs e)
        {
            this.m_statusText.Text = "Zoom out in progress. Please wait...";

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.Cursor = Cursors.Wait;

                this.m_nearEndSignalCtrl.Reset_X();
                this.m_farEndSignalCtrl.Reset_X();
                this.m_outSignalCtrl.Reset_X();
                this.m_rtmStateCtrl.Reset_X();

                this.m_xZoomOutBtn.IsEnabled = false;
                this.m_xZoomOutBtn.Cursor = Cursors.Arrow;

                this.m_statusText.Text = "Zoom complete.";
                this.Cursor = Cursors.Arrow;
            }), DispatcherPriority.Background, new Object[] { });
        }

        
        /// <summary>
        /// Reads an .ftt file: an Int32 version (0 or 1), an Int32 size equal to the remaining
        /// bytes, a module field, then an Int32 length with the PCM bytes and an Int32 length with
        /// the state bytes. For example, 100 PCM and 50 state bytes give a size of 4 + 4 + 100 + 4
        /// + 50 = 162.
        /// </summary>
        private bool LoadPrtmFile(string fileName)
        {
            long remainingLength = 0;
            using (BinaryReader logReader
                    = new BinaryReader(File.Open(fileName, FileMode.Open, FileAccess.Read)))
            {
                 remainingLength = logReader.BaseStream.Length;
                 // The version field needs at least 4 bytes.
                 if (remainingLength < 4)
                 {
                        MessageBox.Show("Unknown file format.", "Error!");
                        return false;
                 }

                int ver = logReader.ReadInt32();
                remainingLength -= 4;

                if (ver == 0 || ver == 1)
                {
                    {
                        if (remainingLength < 4)
                        {
                            MessageBox.Show("Unknown file format.", "Error!");
                            return false;
                        }

                        int size = logReader.ReadInt32();
                        remainingLength -= 4;

                        // The stored size must equal the bytes left after the version and size
                        // fields.
                        if (size != remainingLength)
                        {
                            MessageBox.Show("Unknown file format.", "Error!");
                            return false;
                        }

                        // Version 0 stores the module type as an enum integer, which is matched
                        // against every enum value.
                        if (ver == 0)
                        {
                            this._moduleType = ECNS_MODULE.UNKNOWN;
                            int moduleId = logReader.ReadInt32();
                            try
                            {
                                foreach (ECNS_MODULE item in Enum.GetValues(typeof(ECNS_MODULE)).Cast<ECNS_MODULE>())
                                {
                                    if ((int)item == moduleId)
                                    {
                                        // assign
                                        this._moduleType = item;

                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                this._logger.LogEx(LogMsgTypes.Error, this.GetType().Name,
                                    "Unknown while loading FTT log file: Unknown module type Value = " + moduleId.ToString()
                                    , ex.StackTrace, this._logger.MainLogControlId);
                                this._moduleType = ECNS_MODULE.UNKNOWN;
                            }

                            // Loading is refused when the resolved module type has value zero.
                            if (this._moduleType == 0)
                            {
                                MessageBox.Show("Module Type in unknown in loaded Files", "Error!", MessageBoxButton.OK, MessageBoxImage.Hand);
                                return false;
                            }
                            // The module id comes from the type through FLUENCEMODULE_ID_MAP.
                            this._moduleId = Constants.FLUENCEMODULE_ID_MAP[this._moduleType];
                        }
                        else
                        {
                            // version = 1 has writes moduleID over ver 0
                            this._moduleId = logReader.ReadUInt32();
                        }

                        // The blocks are copied back verbatim; they came from the temp files, so
                        // they keep the length-prefixed record framing that the parsers expect.
                        int lenRTMData = logReader.ReadInt32();
                        byte[] rtmData = logReader.ReadBytes(lenRTMData);

                        // re-initialize file lock
                        this.m_pcmFileWriter = new BinaryWriter(File.Open(this.m_pcmLogFileName, FileMode.Create));
                        this.m_pcmFileWriter.Write(rtmData);
                        this.m_pcmFileWriter.Close();

                        int lenStateData = logReader.ReadInt32();
                        byte[] stateData = logReader.ReadBytes(lenStateData);
                        // reset the writer lock
                        this.m_rtmStateFileWriter = new BinaryWriter(File.Open(this.m_rtmStateLogFileName, FileMode.Create));
                        this.m_rtmStateFileWriter.Write(stateData);
                        this.m_rtmStateFileWriter.Close();

                    }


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
        /// Loads an .ftt file into the temp files, parses and renders it, enables Settings, and
        /// raises OnRecordingFilesLoaded with the module type, the file path and the version map.
        /// </summary>
        private void LoadLogsBtn_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.DefaultExt = ".ftt";
            dlg.Filter = "FTT files(.ftt)|*.ftt";

            Nullable<bool> result = dlg.ShowDialog();

            if (result == true)
            {
                this.m_statusText.Text = "Loading files. Please wait...";
                this.Cursor = Cursors.Wait;

                // On failure the temp files may be partly overwritten, and the graphs keep their
                // earlier state.
                if (!LoadPrtmFile(dlg.FileName))
                {
                    // Error so return
                    this.Cursor = Cursors.Arrow;
                    this.m_statusText.Text = "Error loading files.";
                    return;
                }
                else
                {
                    this.m_statusText.Text = "Loading files complete.";
                }
                

                this.m_statusText.Text = "Loading data. Please wait...";

                // set 'waiting' text to graph controls
                this.m_nearEndSignalCtrl.SetCanvasText(this.m_statusText.Text);
                this.m_rtmStateCtrl.SetCanvasText(this.m_statusText.Text);
                this.m_farEndSignalCtrl.SetCanvasText(this.m_statusText.Text);
                this.m_outSignalCtrl.SetCanvasText(this.m_statusText.Text);

                this.Cursor = Cursors.Wait;
                
                // Runs synchronously at Background priority so the waiting text paints first.
                // Settings is enabled here whatever InitializeGraphs returned.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    InitializeGraphs();
                    this.m_analyzeSettingsBtn.IsEnabled = true;
                    this.m_statusText.Text = "Loading data complete.";
                    this.Cursor = Cursors.Arrow;
                }), DispatcherPriority.Background, new Object[] { });                
                //when this user control is subscribing, the delegate should have been assigned from the subscriber
                if (this.OnRecordingFilesLoaded != null)
                {
                    // The type is recomputed from _moduleId because version 1 files store only the
                    // id.
                    this._moduleType = Constants.FLUENCEMODULE_ID_MAP.Where(item => item.Value == this._moduleId).FirstOrDefault().Key;
                    this.OnRecordingFilesLoaded(_moduleType, dlg.FileName, this._interfaceIdToVersionMap);
                }
            }
        }

        /// <summary>
        /// Writes the two temp files into an .ftt file chosen by the user. Save is enabled only
        /// after a successful recording parse.
        /// </summary>
        private void SaveLogsBtn_Click(object sender, RoutedEventArgs e)
        {
            if (File.Exists(this.m_pcmLogFileName) && File.Exists(this.m_rtmStateLogFileName))
            {
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.FileName = "PCM_RTM_Data";
                dlg.DefaultExt = ".ftt";
                dlg.Filter = "FTT files(.ftt)|*.ftt";

                Nullable<bool> result = dlg.ShowDialog();

                if (result == true)
                {
                    this.m_statusText.Text = "Saving data. Please wait...";
                    this.Cursor = Cursors.Wait;

                    // Runs synchronously on the UI dispatcher, so the status text below is set
                    // only after the file is written.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.SaveLogFile(dlg.FileName);
                        this.Cursor = Cursors.Arrow;
                    }), DispatcherPriority.Background, new Object[] { });

                    this.m_statusText.Text = "Saving data complete.";
                }
            }
        }

        /// <summary>
        /// Always writes version 1: version, size, module id, then the length and bytes of the PCM
        /// data and of the state data. The size counts everything after itself; for example, 100
        /// PCM and 50 state bytes give 4 + 4 + 100 + 4 + 50 = 162, which LoadPrtmFile checks.
        /// </summary>
        private void SaveLogFile(string outFileName)
        {
            using (BinaryWriter logWriter
                    = new BinaryWriter(File.Open(outFileName, FileMode.Create)))
            {
                using (BinaryReader pcmReader
                        = new BinaryReader(File.Open(this.m_pcmLogFileName, FileMode.Open)))
                {
                    using (BinaryReader stateReader
                        = new BinaryReader(File.Open(this.m_rtmStateLogFileName, FileMode.Open)))
                    {
                        byte[] pcmData = pcmReader.ReadBytes((int)pcmReader.BaseStream.Length);
                        byte[] stateData = stateReader.ReadBytes((int)stateReader.BaseStream.Length);

                        int version = 1;
                        int lenFile = 4 + 4 + pcmData.Length + 4 + stateData.Length;

                        logWriter.Write(version);
                        logWriter.Write(lenFile);

                        logWriter.Write(this._moduleId);
                        logWriter.Write(pcmData.Length);
                        logWriter.Write(pcmData);

                        logWriter.Write(stateData.Length);
                        logWriter.Write(stateData);
                    }
                }
            }
        }

        #endregion Analyze Tab Event Handlers

        #region Temp message-clear mech
        /// <summary>
        /// clears the displayed text message in the bottom status bar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StatusMessageClear(object sender, RoutedEventArgs e)
        {
            // Empties the status bar text.
            this.m_statusText.Text = string.Empty;
        }

        private void ZoomYComplete(object sender, EventArgs e)
        {
            this.m_statusText.Text = "Y Axis Zoom Complete";
        }
        private void YRangeModified(object sender, EventArgs e)
        {
            this.m_statusText.Text = "Y Axis Range Modified";
        }

        #endregion Temp message-clear mech

        /// <summary>
        /// Should be called from the client, if Render block diagram needs to be cleared because of user action.
        /// </summary>
        public void ClearSession()
        {
            // Acts only while recording. It aborts the timer, detaches the handler, unsubscribes
            // both codes in either logging mode, closes the writers and resets the buttons. The
            // recorded data is not parsed.
            if (this.m_recordingInProgress)
            {
                // cancel timer thread
                if (m_limitRecordingThread != null && m_limitRecordingThread.IsAlive)
                {
                    m_limitRecordingThread.Abort();
                }

                if (this._realtimeTuningHostHandle != null)
                {
                    this._realtimeTuningHostHandle.OnLogPacketReceived -= new OnLogPacketReceivedDelegate(this.UpdateRTMData);
                }
                this.DeregisterLogCode(Constants.PCM_LOG_CODE);
                this.DeregisterLogCode(Constants.RTM_STATE_LOG_CODE);
                // The registered list is emptied whether or not the unsubscribes succeeded.
                this.m_registeredLogCodes.Clear();

                this.m_pcmFileWriter.Close();
                this.m_rtmStateFileWriter.Close();

                this.m_nearEndSignalCtrl.ClearCanvasText();
                this.m_rtmStateCtrl.ClearCanvasText();
                this.m_farEndSignalCtrl.ClearCanvasText();
                this.m_outSignalCtrl.ClearCanvasText();
                this.m_analyzeStartBtn.IsEnabled = true;
                this.m_analyzeStopBtn.IsEnabled = false;
                this.m_analyzeSettingsBtn.IsEnabled = true;
                this.m_saveLogsBtn.IsEnabled = true;

                this.m_recordingInProgress = false;
                this.m_statusText.Text = "";
            }
        }

        #region Events
        /// <summary>
        /// Raised after a file load with the module type, the file path and the interface version
        /// map from the state parse.
        /// </summary>
        public event Action<ECNS_MODULE, string, Dictionary<uint, uint?>> OnRecordingFilesLoaded;
        #endregion Events
    }
}
