/*
 * Runs an automatic echo-canceller calibration against a live target through realtime DSP tuning,
 * and shows the results in a WPF view. The constructor stores the host services, builds an option
 * tree from an embedded XML resource and prepares the ERLE grid. The start button reads the
 * options from that tree, checks the AEC parameter read back from the DSP, asks for a test Rx
 * device and hands the Tx and Rx devices to a BackgroundWorker. The worker first sweeps echo path
 * delays for each Rx channel and picks one overall delay from the ERLE peaks. If enabled, it then
 * plays a signal per Rx channel at that delay and builds a calibration payload from the filter
 * coefficients, which the copy button later writes. The worker and the UI thread share the option
 * fields, the delay fields and the cancellation state, and every UI change from the worker goes
 * through Dispatcher.Invoke.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.ComponentModel;
using System.Windows;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Text;
using System.Threading;

using Microsoft.Win32;

using obviro.mm.avt.HelpWindowUtilsNS.WPFUtility;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.GenericControls.GenericTreeViewEx;
using obviro.mm.avt.FP_FluenceV9.Properties;
using obviro.mm.avt.UtilityLib.DefaultDataNS;

namespace obviro.mm.avt.FP_FluenceV9.CalibrationView.Views.ViewControls
{
    /// <summary>
    /// Interaction logic for FFVSpecViewRTC.xaml
    /// </summary>
    public partial class FFVSpecViewRTC : UserControl, IConfigurableCalViewController, INotifyPropertyChanged 
    {
        /// <summary>
        /// Used as the tag of logger entries and as the caption of the warning and error message
        /// boxes.
        /// </summary>
        private const string LOG_TAG = "FFV EC Calibration Control";
        private const int _cur_ref_channel = 8;
        /// <summary>
        /// Key under which the logger hands out the log view control shown in
        /// m_LoggerContentControl; UpdateLog sends its messages to that control.
        /// </summary>
        private const string FFECNS_LOGGER_CTRL_ID = "FFV_LOGGER_CTRL";
        /// <summary>
        /// Configuration parameter that SetDefaultDataOfParams rewrites before each pass, keeping
        /// the DSP's current value with three bits cleared.
        /// </summary>
        private const uint FFECNS_CFG_PARAM_ID = 0x00010953;
        /// <summary>
        /// Delay parameter; only its first two bytes carry the delay in samples, and the
        /// calibration writes it and then reads it back to confirm the write.
        /// </summary>
        private const uint FFECNS_DELAY_PARAM_ID = 0x00010956;
        /// <summary>
        /// AEC control parameter that SetDefaultDataOfParams sets to the 32-bit value 1 when
        /// _isHwAFSet is false, and to its default payload otherwise.
        /// </summary>
        private const uint FFECNS_AEC_CTRL_PARAM_ID = 0x0001095B;
        /// <summary>
        /// ERLE parameter read after each playback; its last 4 * MAX_SUPPORTED_TX_CHANNELS bytes
        /// hold one 32-bit ERLE value per Tx slot.
        /// </summary>
        private const uint FFECNS_ERLE_RX_PARAM_ID = 0x0001095D;
        /// <summary>
        /// Alternate ERLE parameter ID, used here only to decide in InitializeERLEValues whether
        /// the ERLE grid collection is created.
        /// </summary>
        private const uint FFECNS_ERLE_RX_PARAM_ID_9X = 0x0001096D;
        /// <summary>
        /// Number of trailing 32-bit ERLE slots in the ERLE payload, so reading starts at Length -
        /// 4 * 8 bytes.
        /// </summary>
        private const int MAX_SUPPORTED_TX_CHANNELS = 8;
        private Control m_LogControl;
        private ILogger _logger;
        private Window _ownerWindow;
        private IModuleDefinition _moduleDefinition;
        private IFPH_ACDBDataEnumerator _acdbDataEnumerator;
        private IFPH_FileTransferService _fileTransferServiceHandle;
        private IFPH_MediaControlService _mediaControlServiceHandle;
        private IFPH_DSPRealtimeTuning _dspRealtimTuning;
        /// <summary>
        /// Parameters that SetDefaultDataOfParams resets before the delay pass and again before the
        /// EC pass; filled by InitializeObjects.
        /// </summary>
        private List<uint> _tunableRTCParamIds;
        /// <summary>
        /// Backing collection of the ERLE grid. The worker clears it and appends rows only inside
        /// Dispatcher.Invoke, because the grid binds to it on the UI thread.
        /// </summary>
        private ObservableCollection<ErleMatrixViewModel> m_erleVector;
        /// <summary>
        /// The setter raises no change notification, so code that edits the collection calls
        /// RaisePropertyChanged("ERLEvector") itself.
        /// </summary>
        public ObservableCollection<ErleMatrixViewModel> ERLEvector { get { return m_erleVector; } set { m_erleVector = value; } }
        /// <summary>
        /// Maps Rx channel type codes from IDeviceProperties.ChannelTypes to display names; a code
        /// missing from it makes the indexer lookups in the calibration loops throw
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<uint, string> _channelMappings;
        /// <summary>
        /// Payload from the last successful EC pass, a header followed by all filter coefficient
        /// blocks; m_copybtn_Click hands a copy of it to the copy dialog.
        /// </summary>
        private List<Byte> _ec_cal_payload; 

        /// <summary>
        /// Chooses both the validation routine run before calibration and the header builder run
        /// after it; DetermineAEC replaces it with the ID actually present in the module
        /// definition.
        /// </summary>
        uint _ffecnsAECPid = Constants.PARAM_ID_FFECNS_AEC; //default to 3x supported aec param id

        /// <summary>
        /// flags 
        /// </summary>
        private bool _isAutoTuneInProgress;
        /// <summary>
        /// A new worker is created for each run; the calibration loops poll its CancellationPending
        /// flag to stop.
        /// </summary>
        private BackgroundWorker _sendSignalbgWorker;

        /// <summary>
        /// Playback length in seconds from the option tree; PlaySignalOnTarget passes it to
        /// StartPlayback and then sleeps for it plus one second.
        /// </summary>
        private int playback_duration;

        /// <summary>
        /// Delay sweep bounds and step in samples, read from the option tree. The sweep starts at
        /// d_max and goes down by d_incr while d_cur &gt;= d_min; for example min 0, max 100 and
        /// step 20 give delays 100, 80, 60, 40, 20, 0, which is six playbacks per Rx channel.
        /// </summary>
        private int d_min;
        private int d_max;
        /// <summary>
        /// Delay currently applied; the sweep changes it, RunECCalibAlgorithm sets it to the chosen
        /// delay, and the status label shows it.
        /// </summary>
        private int d_cur;
        private int d_incr;

        /// <summary>
        /// Minimum ERLE in dB that the best delay of at least one Tx channel must reach, otherwise
        /// the delay pass aborts.
        /// </summary>
        private int delay_erle_min;
        /// <summary>
        /// Minimum ERLE in dB that every Tx channel must reach for each Rx channel in the EC pass,
        /// otherwise the EC pass aborts.
        /// </summary>
        private int ec_calib_erle_min;
        
        /// <summary>
        /// True only when the tree option surround_ec_cal_enable is exactly 1; it gates the EC pass
        /// after the delay pass.
        /// </summary>
        private bool is_surround_ec_cal_required;
        /// <summary>
        /// Reset at each click and set only after the EC payload is stored; RunWorkerCompleted
        /// enables the copy button and hides the status label only when it is true.
        /// </summary>
        private bool is_surround_ec_algo_successful = false;
        /// <summary>
        /// When false, SetDefaultDataOfParams writes 1 to the AEC control parameter instead of its
        /// default payload.
        /// </summary>
        private bool _isHwAFSet;

        /// <summary>
        /// Tree editor for the auto-calibration options; GetDataPayloadFromTreeView reads the
        /// edited values back from it.
        /// </summary>
        GenericTreeView _genericTreeView;
        /// <summary>
        /// Option module definition parsed once from the SurroundEcAutoCalOptions resource; it
        /// supplies the tree and holds the parsed option values.
        /// </summary>
        IModuleDefinition _surroundEcAutoCalUIModDef;

        /// <summary>
        /// Becomes CVS_INITIALIZED only through SetDataComplete.
        /// </summary>
        private CALVIEW_STATUS _calViewStatus = CALVIEW_STATUS.CVS_UNINITIALIZED;

        public event Action<ICalViewController, System.Collections.Generic.Dictionary<uint, byte[]>> OnCalibrationDataModified;

        /// <summary>
        /// Private copy of the table indices; AppendAppTypeIDToIndices may add APPTYPE, and the DSP
        /// index maps are built from the remaining entries.
        /// </summary>
        private Dictionary<CALTABLE_INDEX, UInt32> _curIndices = new Dictionary<CALTABLE_INDEX, uint>();
        /// <summary>
        /// Filter coefficient parameter per Tx channel, indexed by Tx number; RunECCalibAlgorithm
        /// reads afCoeffsPIDList[tx], so eight Tx channels is the most this table covers.
        /// </summary>
        private uint[] afCoeffsPIDList = new uint[] { 0x00010966,    //Coeff 0
                                                            0x00010967,    //Coeff 1 
                                                            0x00010968,    //Coeff 2 
                                                            0x00010969,    //Coeff 3 
                                                            0x0001096A,    //Coeff 4 
                                                            0x0001096B,    //Coeff 5 
                                                            0x0001096C,    //Coeff 6 
                                                            0x0001096D     //Coeff 7 
                                                    };

        /// <summary>
        /// The control itself is the calibration view the host embeds.
        /// </summary>
        public Control GetCalibrationView()
        {
            return this;
        }

        /// <summary>
        /// Converts the screen point to local coordinates, hit-tests it, then walks up the visual
        /// tree to the nearest element with a tooltip keyword; returns an empty string when no
        /// element or keyword is found.
        /// </summary>
        public string GetHelpKeywordAtPoint(int x, int y)
        {
            // first, apply a coordinates mapping to the screen point
            Point ptMyPoint = this.PointFromScreen(new Point(x, y));

            // HitTest() will get the IInputElement under the specified point
            IInputElement input = InputHitTest(ptMyPoint);

            // check if the result is DependencyObject, then perform further analysis
            if (input != null)
            {
                DependencyObject dep = input as DependencyObject;

                if (dep != null)
                {
                    // Traverse back up the visual tree to find the contextual control with a ToolTipKeywordProperty
                    DependencyObject depContextual = WPFUtils.GetUIElementWithToolTipKeyword(dep);

                    if (depContextual != null)
                    {
                        // Get the keyword associated with the tool tip
                        string strKeyword = ToolTipKeywordManager.GetToolTipKeyword(depContextual);
                        if (strKeyword != null)
                        {
                            return strKeyword;
                        }
                    }
                }
            } 
            
            // if we get here, we were unable to find a context-specific help disposition
            return "";
        }

        /// <summary>
        /// Payload updates do not change this view; it reads its values from the DSP during
        /// calibration instead.
        /// </summary>
        public FPResult UpdatePayloadToView(Dictionary<UInt32, byte[]> interfaceIdToPayloadMap)
        {
            return new FPResult();
        }

        /// <summary>
        /// Refresh behaves exactly like UpdatePayloadToView.
        /// </summary>
        public FPResult RefreshPayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            return UpdatePayloadToView(interfaceIdToPayloadMap);
        }

        /// <summary>
        /// Only replaces the stored definition; the AEC ID and ERLE setup worked out in the
        /// constructor are not recomputed.
        /// </summary>
        public FPResult UpdateModuleDefinitionToView(IModuleDefinition moduleDefinition)
        {
            _moduleDefinition = moduleDefinition;
            return new FPResult();
        }

        public FPResult UpdatePayloadToView(IModuleDefinition moduleDefinition, Dictionary<UInt32, byte[]> interfaceIdToPayloadMap)
        {
            return new FPResult();
        }

        /// <summary>
        /// Hands back no payload; calibration results leave this view only through the copy dialog
        /// opened by m_copybtn_Click.
        /// </summary>
        public FPResult GetPayloadFromView(out Dictionary<UInt32, byte[]> PID_DataMap)
        {
             PID_DataMap = null;

            return new FPResult();
        }

        /// <summary>
        /// Reports the status last set by SetDataComplete, or CVS_UNINITIALIZED before that.
        /// </summary>
        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            viewStatus = _calViewStatus;
            return new FPResult();
        }

        public void SetDataComplete()
        {
            _calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
        }

        /// <summary>
        /// Reports success without persisting any UI state.
        /// </summary>
        public FPResult GetUIPersistData(out byte[] uiPersistData)
        {
            FPResult retVal = new FPResult(FPResult.RESULT_TYPE.SUCESS, FPResult.ERROR_CODE.UNKOWN, "");
            uiPersistData = null;
            return retVal;
        }

        public void Dispose()
        {
            OnCalibrationDataModified -= OnCalibrationDataModified;
        }

        /// <summary>
        /// The order of the calls below matters: InitializeComponent must run before the grid, tree
        /// and log controls are used, the option definition must exist before the tree is built,
        /// and the indices must be copied before APPTYPE is appended.
        /// </summary>
        public FFVSpecViewRTC(IModuleDefinition moduledef,
                                IFPH_ACDBDataEnumerator acdbDataEnumerator,
                                IFPH_DSPRealtimeTuning dspRealtimTuning,
                                IFPH_FileTransferService fileTransferServiceHandle,
                                IFPH_MediaControlService mediaControlServiceHandle,
                                Dictionary<CALTABLE_INDEX, UInt32> indices,
                                Dictionary<uint, string> channelMapping)
        {
            _channelMappings = channelMapping;
            _acdbDataEnumerator = acdbDataEnumerator;
            _dspRealtimTuning = dspRealtimTuning;
            _fileTransferServiceHandle = fileTransferServiceHandle;
            _mediaControlServiceHandle = mediaControlServiceHandle;
            _moduleDefinition = moduledef;
            // Copied so that adding APPTYPE later does not change the caller's dictionary.
            _curIndices = new Dictionary<CALTABLE_INDEX, uint>(indices);
            _logger = Logger.Instance;

            // Lets the XAML bindings, such as the grid's ERLEvector source, resolve against this
            // control.
            DataContext = this;

            is_surround_ec_algo_successful = false;

            InitializeObjects();
            
            InitializeComponent();

            // Decides whether m_erleVector exists, which the grid clearing and row adding during
            // calibration rely on.
            InitializeERLEValues();
            // Needs a DEVICE entry in the indices; indexing a missing key throws
            // KeyNotFoundException out of the constructor.
            InitializeERLEDataGrid();
            InitializeAdvancedModuleDef();
            InitializeTreeView();

            // Runs after the session is queried so that later DSP calls and the copy dialog can
            // see APPTYPE.
            AppendAppTypeIDToIndices();
            DetermineAEC();

            // Hosts the logger's view control now; OnSpecViewLoaded disposes and requests it again
            // each time the view is loaded.
            if ( _logger.GetLogViewControl(FFECNS_LOGGER_CTRL_ID, out m_LogControl) )
            {
                m_LoggerContentControl.Content = m_LogControl;
            }
        }

        private void DetermineAEC()
        {
            // Takes the first parameter matching either AEC ID; if neither is present the 3x
            // default stays and an error is logged.
            IParamDefinition paramDef = _moduleDefinition.ParamDefinitions.FirstOrDefault(param => param.ParamId == Constants.PARAM_ID_FFECNS_AEC || param.ParamId == Constants.PARAM_ID_FFV_SB_AEC);
            if (paramDef != null)
            {
                _ffecnsAECPid = paramDef.ParamId;
            }
            else
            {
                obviro.mm.avt.Diagnostics.Logging.Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, LOG_TAG, "Unable to determine FFECNS AEC parameter ID.");
            }
        }

        private void GenerateParamDefinitions(XElement viewNode, List<XElement> structList, ref Dictionary<uint, IParamDefinition> paramDefinitions)
        {
            // Adds one parameter definition per child element keyed by its I_id value; a duplicate
            // ID keeps the first definition, a null node adds nothing, and a child without I_id
            // throws NullReferenceException.
            if (viewNode != null)
            {
                foreach (var interfaceNode in viewNode.Elements())
                {
                    string idStr = interfaceNode.Attribute("I_id").Value;
                    uint id = ConverterUtils.ConvertIDStrToUInt32(idStr);
                    if (paramDefinitions.ContainsKey(id) == false)
                    {
                        IParamDefinition paramDef = null;
                        DSPParamDefinition.GetInterfaceObject(interfaceNode, structList, out paramDef);
                        paramDefinitions.Add(id, paramDef);
                    }
                }
            }
        }

        private void AppendAppTypeIDToIndices()
        {
            string sessionInfo = null;
            // The session description is XML; the ACTIVE_DEVICE entry whose ID equals the current
            // DEVICE index may carry an appTypeID attribute.
            _dspRealtimTuning.GetRTCSessionInfo(out sessionInfo);

            if (string.IsNullOrEmpty(sessionInfo) == false)
            {
                XElement xmlData = XElement.Parse(sessionInfo);
                List<XElement> activeDevice = xmlData.Descendants("ACTIVE_DEVICE").ToList();
                XElement appTypeInfo = activeDevice.Find(elem => ConverterUtils.ConvertIDStrToUInt32(elem.Attribute("ID").Value) == _curIndices[CALTABLE_INDEX.DEVICE]);
                if (appTypeInfo != null)
                {
                    XAttribute appTypeIDAttrib = appTypeInfo.Attribute("appTypeID");
                    // An APPTYPE already supplied by the caller is kept; with no session text, no
                    // match or no attribute, nothing is added.
                    if ((appTypeIDAttrib != null) && (_curIndices.ContainsKey(CALTABLE_INDEX.APPTYPE) == false))
                    {
                        _curIndices.Add(CALTABLE_INDEX.APPTYPE, ConverterUtils.ConvertIDStrToUInt32(appTypeIDAttrib.Value));
                    }
                }
            }
        }

        private void InitializeAdvancedModuleDef()
        {
            // Builds the option definition only once; later calls leave the existing one as it is.
            if (_surroundEcAutoCalUIModDef == null)
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(obviro.mm.avt.FP_FluenceV9.Properties.Resources.SurroundEcAutoCalOptions);
                Dictionary<uint, byte[]> parameterData = new Dictionary<uint, byte[]>();
                const string MODULENODE = "MODULE";
                const string INTERFACELISTNODE = "INTERFACE_LIST";
                

                // Each top-level node creates a new definition that replaces the previous one, so
                // the last MODULE node parsed is the one used.
                foreach (XmlNode node in doc.ChildNodes)
                {
                    Dictionary<uint, IParamDefinition> paramDefinitions = new Dictionary<uint, IParamDefinition>();
                    XElement viewNode = XElement.Parse(node.OuterXml);
                    XElement moduleNode = viewNode.Element(MODULENODE);
                    if (moduleNode != null)
                    {
                        XElement interfaceListNode = moduleNode.Element(INTERFACELISTNODE);
                        GenerateParamDefinitions(interfaceListNode, null, ref paramDefinitions);
                    }

                    _surroundEcAutoCalUIModDef = new DSPModuleDefinition(moduleNode,
                                                                        paramDefinitions,
                                                                        true
                                                                        );
                }

                string errorMsg = "";
                // Loads each option's default data into its elements so that the tree shows
                // defaults; parse errors are not checked here.
                foreach (IParamDefinition param in _surroundEcAutoCalUIModDef.ParamDefinitions)
                 {
                     param.ParsePayload(param.BasicDefaultData, out errorMsg);
                 }
             }
        }

        /// <summary>
        /// Creates the tree view for the auto calibration options and fills it with their default data.
        /// </summary>
        private void InitializeTreeView()
        {
            _genericTreeView = new GenericTreeView(_surroundEcAutoCalUIModDef, false, false);

            Dictionary<uint, byte[]> interfaceIdToPayloadMap = new Dictionary<uint, byte[]>();
            // Serialises each option from the defaults just parsed and keys the payload by
            // parameter ID for the tree.
            foreach (var param in _surroundEcAutoCalUIModDef.ParamDefinitions)
            {
                byte[] defaultPayload = null;
                param.GeneratePayload(out defaultPayload);
                interfaceIdToPayloadMap.Add(param.ParamId, defaultPayload);
            }

            string error;
            _genericTreeView.UpdatePayloadToView(interfaceIdToPayloadMap, out error);

            genericTreeViewContentControl.Content = _genericTreeView;
        }

        /// <summary>
        /// Function to update data from tree view 
        /// </summary>
        /// <returns></returns>
        private bool GetDataPayloadFromTreeView()
        {
            // The option parameter that holds all auto-calibration settings has ID 1 inside the
            // resource module definition.
            const uint SURROUND_EC_AUTO_CAL_UI_PARAMID = 0x1;

            string resultStr = "";
            Dictionary<uint, byte[]> interfaceIdToPayloadMap;
            // Returns false when the tree cannot produce a payload, for example when an edited
            // value is rejected, and the click handler then shows a settings error.
            if (_genericTreeView.GetPayloadFromView(out interfaceIdToPayloadMap) == false)
            {
                return false;
            }
            else
            {
                string error = "";
                IParamDefinition param = _surroundEcAutoCalUIModDef.ParamDefinitions.ToList().Find(item => item.ParamId == SURROUND_EC_AUTO_CAL_UI_PARAMID);
                // Parsing the edited payload back into the definition refreshes the element values
                // read in the loop below.
                param.ParsePayload(interfaceIdToPayloadMap[SURROUND_EC_AUTO_CAL_UI_PARAMID], out error);
                if (string.IsNullOrEmpty(error) == false)
                {
                    return false;
                }

                foreach (IConfigElement listElem in param.ElementsList)
                {
                    int value = 0;
                    // Values are first converted as numbers and truncated toward zero, so "2.9"
                    // becomes 2; values the numeric conversion rejects are read as ID strings
                    // instead.
                    try
                    {
                        value = (int)(ConverterUtils.ConvertStrValToDouble(listElem.GetValue()));
                    }
                    catch (Exception)
                    {
                        value = (ConverterUtils.ConvertIDStrToInt32(listElem.GetValue()));
                    }

                    // Names not listed leave the fields unchanged but still appear in the logged
                    // configuration string.
                    switch (listElem.Name)
                    {
                        case "delay_min":
                            d_min = value;
                            break;
                        case "delay_max":
                            d_max = value;
                            break;
                        case "delay_interval":
                            d_incr = value;
                            break;
                        case "delay_erle_min":
                            delay_erle_min = value;
                            break;
                        case "surround_ec_cal_enable":
                            is_surround_ec_cal_required = (value == 1) ? true : false;
                            break;
                        case "ec_cal_erle_min":
                            ec_calib_erle_min = value;
                            break;
                        case "playback_duration":
                            playback_duration = value;
                            break;
                        default:
                            break;
                    }
                    // Builds a line such as "delay_min=0 delay_max=100 " for the configuration log
                    // entry.
                    resultStr += listElem.Name + "=" + value + " ";
                }
                UpdateLog("EC Auto Calibration Configuration: "+resultStr,LogMsgTypes.Information);
            }
            return true;
        }

        private void InitializeObjects()
        {
            // These two parameters are reset by SetDefaultDataOfParams; the trailing comments give
            // each ID in decimal.
            _tunableRTCParamIds = new List<uint> { 
                                FFECNS_CFG_PARAM_ID,       // 67923
                                FFECNS_AEC_CTRL_PARAM_ID   // 67931
            };
        }

        private void InitializeERLEValues()
        {
            foreach (var param in _moduleDefinition.ParamDefinitions)
            {
                // Only the two ERLE parameter IDs matter here; if neither is present, m_erleVector
                // is not created.
                if (param.ParamId == FFECNS_ERLE_RX_PARAM_ID || param.ParamId == FFECNS_ERLE_RX_PARAM_ID_9X)
                {
                    InitializeDataFromDefintion(param);
                }
            }
        }

        private void InitializeDataFromDefintion(IParamDefinition paramDef)
        {
            // The grid collection is created only when the ERLE definition has more than 11
            // elements; the calibration runs clear and append to m_erleVector and so depend on it
            // existing.
            if (paramDef.ElementsList.Count > 11)
            {
                m_erleVector = new ObservableCollection<ErleMatrixViewModel>();
            }
        }

        private void InitializeERLEDataGrid()
        {
            // Uses the first TX-direction device whose ID equals the current DEVICE index; an
            // empty match makes First throw InvalidOperationException.
            List<IDeviceProperties> devices = GetDeviceProperties(Direction.TX, _curIndices[CALTABLE_INDEX.DEVICE]);
            if (devices != null)
            {
                SetECCalibataGridHeaders(devices.First().Channels, null); 
            }              
        }

        private void ApplyStartLabels()
        {
            // Restores the idle texts; called at the end of a run and on most abort paths so the
            // button offers a new start.
            UpdateBUttonContent("Start Auto-Calibration");
            UpdateTextBlock("1. Ensure target is connected before starting auto-calibration.");
            UpdateProcessTextBlock("2. Click Start Auto-Calibration to begin. After completion ERLE values will appear in table."); 
        }

        private void ApplyInProgressLabels()
        {
            // Switches the button to its stop role; the click handler treats the next click as a
            // cancel while _isAutoTuneInProgress is true.
            UpdateBUttonContent("Stop Auto-Calibration");
            UpdateTextBlock("Stop running if audible issues are heard through speakers, such as mute choppiness, or distortion. Fix/report issues and then re-run.");
            UpdateProcessTextBlock("After Auto-calibration completes, ERLE values will appear in table.");
        }

        /// <summary>
        /// Filters the host device list by direction and, when devID is given, by ID; returns null
        /// after a warning if the host query fails, and also for any direction other than RX or TX.
        /// </summary>
        private List<IDeviceProperties> GetDeviceProperties(Direction dir, uint? devID = null)
        {
            List<IDeviceProperties> browserResult;
            FPResult retVal = _acdbDataEnumerator.GetDeviceList(out browserResult);
            if ((retVal.Code != FPResult.ERROR_CODE.SUCCESS) || (browserResult == null))
            {
                ShowMessageBox(_ownerWindow, "Unable to get the list of devices", LOG_TAG, MessageBoxButton.OK, MessageBoxImage.Warning);
                return null;
            }

            if (devID != null)
            {
                if (dir == Direction.RX)
                {
                    return browserResult.FindAll(dev => (dev.Direction == Direction.RX) && (dev.ID == devID));
                }
                else if (dir == Direction.TX)
                {
                    return browserResult.FindAll(dev => (dev.Direction == Direction.TX) && (dev.ID == devID));
                }
            }
            else
            {
                if (dir == Direction.TX)
                {
                    return browserResult.FindAll(dev => (dev.Direction == Direction.TX));
                }
                else if (dir == Direction.RX)
                {
                    return browserResult.FindAll(dev => (dev.Direction == Direction.RX));
                }
            }

            return null;
        }

        private void StartAutoCalibrationBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                is_surround_ec_algo_successful = false; 
                // A second click during a run only requests cancellation; the button stays
                // disabled until RunWorkerCompleted enables it again once the worker has returned.
                if (_isAutoTuneInProgress)
                {                    
                    ApplyStartLabels();
                    _sendSignalbgWorker.CancelAsync();
                    UpdateLog("Stopping auto-calibration...");
                    mAlgoStartButton.IsEnabled = false;
                }
                else
                {
                    // Loads the sweep bounds, thresholds and playback duration into fields before
                    // the worker starts, since the worker reads those fields.
                    if (!GetDataPayloadFromTreeView())
                    {
                        UpdateLog("Please check the calibration settings", LogMsgTypes.Error);
                        ApplyStartLabels();
                        return;
                    }

                    _genericTreeView.SetDataComplete();
                    IDeviceProperties tx_dev_properties = null;
                    IDeviceProperties rx_dev_properties = null;
                    // rxDevices holds the TX-direction entries for the current device, whose
                    // channel count sets the Tx columns and validation range; txDevices holds
                    // every RX-direction device as candidates for playback.
                    var rxDevices = GetDeviceProperties(Direction.TX, _curIndices[CALTABLE_INDEX.DEVICE]);
                    var txDevices = GetDeviceProperties(Direction.RX);
                    // A null list stops here, but an empty one makes First throw, which the catch
                    // below turns into a log entry and reset labels.
                    if (rxDevices != null)
                    {
                        tx_dev_properties = rxDevices.First();
                    }
                    else
                    {
                        ShowMessageBox(_ownerWindow, "Unable to get the list of Devices from Host", LOG_TAG, MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }

                    // Filtering the list for Dynamic Rx Device list
                    var filteredDeviceModelList = new List<DeviceInfoViewModel>();

                    // Only devices flagged IsInvFirTestDevice are offered as playback targets.
                    foreach(IDeviceProperties device in txDevices)
                    {
                        if (device.IsInvFirTestDevice == true)
                        {
                            filteredDeviceModelList.Add(new DeviceInfoViewModel(device.Name, device.ID));
                        }
                    }

                    if (!filteredDeviceModelList.Any())
                    {
                        ShowMessageBox(_ownerWindow, "No suitable devices were found. Please add a test Rx device in Device Designer",  LOG_TAG, MessageBoxButton.OK, MessageBoxImage.Warning);
                        UpdateLog("No suitable devices were found. Please add a test Rx device in Device Designer", LogMsgTypes.Warning);
                        return;
                    }

                    // Test Rx Device
                    uint selectedRxDeviceId = 0;

                    // Setup dialog
                    RxDeviceSelectorWindow rxDevDialog = new RxDeviceSelectorWindow(filteredDeviceModelList);

                    // set ownership so this window will be modal
                    rxDevDialog.Owner = _ownerWindow;
                    rxDevDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                    // show dialog
                    var result = rxDevDialog.ShowDialog();

                    // process dialog result
                    if (result == true && (rxDevDialog.SelectedDeviceInfoViewModel != null))
                    {
                        selectedRxDeviceId = rxDevDialog.SelectedDeviceInfoViewModel.DeviceId;
                    }
                    else
                    {
                        return;
                    }

                    // The chosen ID came from the same list, so this finds the device the user
                    // picked.
                    rx_dev_properties = txDevices.FirstOrDefault(X => X.ID == selectedRxDeviceId);

                    ApplyInProgressLabels();
                    m_status.Visibility = Visibility.Visible;
                    m_copybtn.IsEnabled = false;
                    bool res = false; 
                    // _ffecnsAECPid only ever holds one of these two IDs, so one validation runs;
                    // if validation fails the labels go back to their start texts.
                    switch (_ffecnsAECPid)
                    {
                        case Constants.PARAM_ID_FFV_SB_AEC:
                            res = ValidateAec9x(tx_dev_properties.Channels);
                            break;
                        case Constants.PARAM_ID_FFECNS_AEC:
                            res = ValidateAec3x(tx_dev_properties.Channels);
                            break;
                    }

                    if (res == true)
                    {
                        // DoWork unpacks the list by position: index 0 is the Tx device and index
                        // 1 the Rx device.
                        List<IDeviceProperties> TxRxPropList = new List<IDeviceProperties>();
                        TxRxPropList.Add(tx_dev_properties);
                        TxRxPropList.Add(rx_dev_properties);
                        // start background worker to process send signals
                        _sendSignalbgWorker = new BackgroundWorker();
                        _sendSignalbgWorker.WorkerSupportsCancellation = true;
                        _sendSignalbgWorker.DoWork += new DoWorkEventHandler(sendSignalbgWorker_DoWork);
                        _sendSignalbgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(sendSignalBgWorker_RunWorkerCompleted);
                        _sendSignalbgWorker.RunWorkerAsync(TxRxPropList);
                    }
                    else
                    {
                        ApplyStartLabels();
                    }                 
                }
            }
            catch (Exception ex)
            {
                // Any exception before the worker starts is logged, and the labels are reset so
                // the user can try again.
                UpdateLog("An error occured. Please see QACT Log.");
                _logger.Log(LogMsgTypes.Error, LOG_TAG, "An error occured: " + ex.Message + "\n" + ex.StackTrace);
                ApplyStartLabels();
            }
        }

        private bool ValidateAec3x(uint tx_num_channels)
        {
            // The payload holds one 96-byte block per Tx channel starting at byte 48; in each
            // block the int16 at +6 is sflen, +8 is its copy and +10 is wgtq. For Tx channel 2 the
            // block starts at 48 + 2*96 = 240, so bytes 246, 248 and 250 are read.
            byte[] aecPayload = null;
            GetDataFromDSP(_ffecnsAECPid, out aecPayload);
            int tapsb_off = 48;
            int cpl_params_size = 96; // this calculation is valis only for the 3x

            short rx_sflen_l16 = 0;
            short rx_wgtq_l16 = 0;

            // If the DSP read returns no payload the checks are skipped and validation passes.
            if (aecPayload != null)
            {
                for (int tx_chan_idx = 0; tx_chan_idx < tx_num_channels; ++tx_chan_idx)
                {
                    int offset = tapsb_off + tx_chan_idx * cpl_params_size;

                    // A channel whose block would reach past the payload end is skipped silently.
                    if (aecPayload.Length > (offset + 12))
                    {
                        short tx_sflen_l16 = BitConverter.ToInt16(aecPayload, offset + 6);
                        short tx_sflen_l16_hb = BitConverter.ToInt16(aecPayload, offset + 8);
                        short tx_wgtq_l16 = BitConverter.ToInt16(aecPayload, offset + 10);

                        if (tx_sflen_l16 != tx_sflen_l16_hb)
                        {
                            MessageBox.Show("sflen_l16 and sflen_l16_hb are not having same values in the FFECNS_AEC param for " + tx_chan_idx + " tx channel");
                            return false;
                        }

                        // Allowed sflen range is 0 to 40 inclusive (0x28 in the message).
                        if ((tx_sflen_l16 < 0) || (tx_sflen_l16 > 40))
                        {
                            MessageBox.Show("aec_cfg_sflen_l16 and aec_cfg_sflen_l16_hb have invlaid values. The correct range for these parameters is [0,0x28]. Please correct these values before starting auto-calibration.");
                            return false;
                        }

                        // Channel 0 sets the reference values, and every later channel must match
                        // both sflen and wgtq exactly; the first mismatch shows a message and
                        // stops validation.
                        if (tx_chan_idx == 0)
                        {
                            rx_sflen_l16 = tx_sflen_l16;
                            rx_wgtq_l16 = tx_wgtq_l16;
                        }

                        else
                        {
                            if (rx_sflen_l16 != tx_sflen_l16)
                            {
                                MessageBox.Show("aec_cfg_sflen_l16 does not have same values for all tx channels. Please make sure you have same values for this parameter before starting auto-calibration");
                                return false;
                            }
                            if (rx_wgtq_l16 != tx_wgtq_l16)
                            {
                                MessageBox.Show("aec_cfg_wgtq_l16 does not have same values for all tx channels. Please make sure you have same values for this parameter before starting auto-calibration");
                                return false;
                            }

                        }
                    }
                }
            }
            return true;
        }

        private bool ValidateAec9x(uint tx_num_channels)
        {
            byte[] aecPayload = null;
            byte[] intParamData = null;

            // Unlike the 3x check, a failed read here fails validation.
            GetDataFromDSP(_ffecnsAECPid, out aecPayload);

            if (aecPayload == null)
            {
                UpdateLog("Unable to get data from DSP", LogMsgTypes.Error);
                return false;
            }

            short expected_sflen = 0;
            short sflen = 0;

            IParamDefinition paramDef = _moduleDefinition.ParamDefinitions.FirstOrDefault(param => param.ParamId == _ffecnsAECPid);
            string errorMsg = "";
            // Parsing fills the element tree from the DSP payload so each per-channel and per-band
            // value can be read as a typed element.
            paramDef.ParsePayload(aecPayload, out errorMsg);
            if (!string.IsNullOrEmpty(errorMsg))
            {
                return false;
            }

            short expected_Qfactor = 0;
            short Qfactor = 0;
            int idx = 0;
            bool is_valid = true;
            // The last element of the AEC definition is the per-channel struct array; each
            // channel's last child is its band array.
            IStructArray chanParam = paramDef.ElementsList.Last() as IStructArray;           

            foreach (IStruct thisChanParam in chanParam.StructsList)
            {
                // get the Qfactor per channel
                IBaseElement item = thisChanParam.ChildrenList.ElementAt(3); // this getElementAt is on purpose.. since the index of desired element is fixed
                // The element's payload bytes are read as a little-endian int16; this per-channel
                // value, kept in sflen, is what the wgtq check below compares.
                item.GeneratePayload(out intParamData);
                sflen = BitConverter.ToInt16(intParamData, 0);

                // get each band param
                IStructArray bands = thisChanParam.ChildrenList.Last() as IStructArray;
                int bandIdx = 0; 
                foreach (IStruct band in bands.StructsList)
                {
                    // get the sflen in each band
                    band.ChildrenList.First().GeneratePayload(out intParamData);
                    short thisBandSflen = BitConverter.ToInt16(intParamData, 0);

                    // While on channel 0 every band overwrites expected_sflen, so later channels
                    // are compared against the last band of channel 0.
                    if (idx == 0)
                    {
                        expected_sflen = thisBandSflen;
                    }
                    else
                    {
                        if (expected_sflen != thisBandSflen)
                        {
                            errorMsg = "The spatial filter length(aec_cfg_sflen) must be the same for all bands. ";
                            errorMsg += string.Format("See aec_chan_param[{0}] > aec_band_param[{1}] > sflen", idx, bandIdx);
                            UpdateLog(errorMsg, LogMsgTypes.Error);
                            errorMsg = "";
                            is_valid = false;
                        }
                    }

                    // Range and band mismatches are logged and scanning continues, so every bad
                    // band is reported in a single run.
                    if ((thisBandSflen < 0) || (thisBandSflen > 40))
                    {
                        errorMsg = "The spatial filter length(aec_cfg_sflen) is outside the range 0 to 0x28. Correct the calibration in generic view and retry auto-calibration. ";
                        errorMsg += string.Format("See aec_chan_param[{0}] > aec_band_param[{1}] > sflen", idx, bandIdx);
                        UpdateLog(errorMsg, LogMsgTypes.Error);
                        errorMsg = "";
                        is_valid = false;
                    }
                    ++bandIdx; 
                }

                // A differing per-channel value from channel 0's stops the scan at once with
                // is_valid false.
                if (idx == 0)
                {
                    expected_Qfactor = sflen;
                }

                else if (expected_Qfactor != sflen)
                {
                    errorMsg = "The Qfactor(wgtq) must be the same for all channels. ";
                    errorMsg += string.Format("See aec_chan_param[{0}] > wgtq", idx);
                    UpdateLog(errorMsg, LogMsgTypes.Error);
                    errorMsg = "";
                    is_valid = false;
                    break;
                }
                ++idx; // increment to next chan
            }

            if (!is_valid)
            {
                UpdateLog(errorMsg, LogMsgTypes.Error);
            }
            return is_valid; 
        }

        void sendSignalBgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread once the worker returns, whether it finished, failed or was
            // cancelled.
            DisableWaitCursor();
            // On failure the status label stays visible with its last message and the copy button
            // stays disabled.
            if (is_surround_ec_algo_successful) 
            {
            m_status.Visibility = Visibility.Collapsed; 
            m_copybtn.IsEnabled = true;
            }
            mAlgoStartButton.IsEnabled = true;
            _isAutoTuneInProgress = false;
        }

        void sendSignalbgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Set on the worker thread, so a stop click only works once this line has run.
            _isAutoTuneInProgress = true;
            List<IDeviceProperties> dev = (List<IDeviceProperties>) e.Argument;
            IDeviceProperties tx_dev = dev[0];
            IDeviceProperties rx_dev = dev[1];
            StartAutoECNSAlgorithm(tx_dev, rx_dev);
        }

        private void UpdateLog(string msg, LogMsgTypes msgtype = LogMsgTypes.Information)
        {
            // Invoke blocks the calling thread until the log entry has been written on the UI
            // thread, so log lines keep their order from either thread.
            Dispatcher.Invoke(new Action(() =>
            {
                _logger.Log(msgtype, LOG_TAG, msg, FFECNS_LOGGER_CTRL_ID);
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        private void StartAutoECNSAlgorithm(IDeviceProperties tx_dev_properties, IDeviceProperties rx_dev_properties)
        {
            // Runs on the worker thread: grid setup, the delay sweep, then the EC pass at the
            // chosen delay.
            string filepath = @"c:\ec-delay_before_SetDefaultData.txt";

            DumpDSPParamDataToFile(filepath);
            uint rx_num_channels = rx_dev_properties.Channels;
            uint[] rxChannels = rx_dev_properties.ChannelTypes;
            uint selectedRxDeviceId = rx_dev_properties.ID;
            string selectedRxDeviceName = rx_dev_properties.Name;
            uint tx_num_channels = tx_dev_properties.Channels;
            if (_curIndices.ContainsKey(CALTABLE_INDEX.DEVICE) == false)
            {
                ShowMessageBox(_ownerWindow, "Unable to find the Device Id Index Type in the Current Indices", LOG_TAG, MessageBoxButton.OK, MessageBoxImage.Warning); 
                return;
            }
            // Headers are set for the Tx channel count of the device under calibration.
            SetECCalibataGridHeaders(tx_num_channels, rxChannels);
            
            // Clear the tables here
            Dispatcher.Invoke(new Action(() =>
            {
                m_erleVector.Clear();
                RaisePropertyChanged("ERLEvector");
                return;
            }), System.Windows.Threading.DispatcherPriority.Background);

            int overal_delay;
            // The delay pass also returns true when cancelled mid-sweep; RunECCalibAlgorithm then
            // sees CancellationPending and only resets the labels.
            bool is_delay_valid = RunDelayAlgorithm(rx_num_channels, rxChannels,tx_num_channels, selectedRxDeviceId, selectedRxDeviceName, out overal_delay);

            filepath = @"c:\ec-cal_before_SetDefaultData.txt";
            DumpDSPParamDataToFile(filepath);
            if (is_delay_valid)
            {
                RunECCalibAlgorithm(rx_num_channels, rxChannels, tx_num_channels, selectedRxDeviceId, selectedRxDeviceName, overal_delay);
            }             
            else
            { 
            UpdateLog("Stopping auto-calibration.");
            }
         }

        /// <summary>
        /// For each Rx channel, plays a signal on that channel alone at each delay from d_max down
        /// to d_min and records ERLE per Tx channel. For each Tx it takes the delay with the
        /// highest ERLE, uses the smallest of those delays for the Rx channel, and makes the
        /// smallest over all Rx channels the overall delay.
        /// </summary>
        private bool RunDelayAlgorithm(uint rx_num_channels, uint[] rxChannels,uint tx_num_channels, uint selectedRxDeviceId, string selectedRxDeviceName, out int overal_delay)
        {
            overal_delay = 0;
            UpdateLabel("Starting Echo Path Delay Calibration");
            UpdateLog("Starting Echo Path Delay Calibration");
            string errorMesg;
            // Puts the two tunable parameters into a known state before any delay is measured.
            bool isValid = SetDefaultDataOfParams(out errorMesg);
            if (!isValid)
            {
                ShowMessageBox(_ownerWindow, "Unable to set data due to error = " + errorMesg, LOG_TAG, MessageBoxButton.OK, MessageBoxImage.Error);
                _logger.Log(LogMsgTypes.Error, LOG_TAG, "Unable to set data due to error = " + errorMesg);
                return false;
            }

            // set default data and then the ERLE calibaration mode appropriateu
            UpdateLabel("Setting default data");
            UpdateLog("Setting default data");
            uint currentChannel = 0;
            string sessionPath = "/data/vendor/audio/";
            string wavFilePath = "";
            // Mode 1 is written with the Rx channel index as the second int16 of the mode payload.
            UInt16 ECCalibMode_EC_Input = 1; //Calibration of Rx to Tx using internal playback. Graphically, it is Rx input to the speaker and ERLE is calibrated at the Tx mic channel. 
            List<byte> payload = new List<byte>();

            IParamDefinition paramDefinition = _moduleDefinition.ParamDefinitions.FirstOrDefault(X => X.ParamId == FFECNS_DELAY_PARAM_ID);
            byte[] defaultPayload = null;

            if (paramDefinition != null)
            {
                paramDefinition.GeneratePayload(out defaultPayload);
            }

            // The delay buffer has the delay parameter's full length; only its first two bytes are
            // copied from the default, and the rest stay zero.
            byte[] ffveCNSDelayUiData = new byte[defaultPayload.Length];
            Array.Copy(defaultPayload, ffveCNSDelayUiData, 2);

            // ==== dump ec_delay before PLAYBACK ============
            string filepath = @"C:\features\fluence_6_8_mic\dumps\ec-delay_after_SetDefaultData.txt";
            DumpDSPParamDataToFile(filepath);
            // ===============================================
 
            while (currentChannel < rx_num_channels)
            {
                d_cur = d_max;
                UpdateLog("Rx Channel: " + _channelMappings[rxChannels[currentChannel]]);
                int overal_delay_for_cur_ch = 0;
                // Builds a temporary multichannel wav with signal only in this Rx channel; it is
                // deleted after the sweep for this channel.
                GenerateWavFileForCurChannel(rx_num_channels, rxChannels, currentChannel, out wavFilePath);
                payload.Clear();
                // For mode 1 and Rx channel 2 the payload is 01-00-02-00, which is also the text
                // logged below.
                payload.AddRange(BitConverter.GetBytes(ECCalibMode_EC_Input));
                payload.AddRange(BitConverter.GetBytes((short)currentChannel));
                UpdateLog("Setting EC Calibration Mode: " + BitConverter.ToString(payload.ToArray()));
                SetDataToDSP(Constants.PARAM_ID_FFECNS_EC_CALIBRATION_MODE, payload.ToArray(), out errorMesg);
                if (!string.IsNullOrEmpty(errorMesg))
                {
                    ShowMessageBox(_ownerWindow, "Unable to set data due to error = " + errorMesg, LOG_TAG, MessageBoxButton.OK, MessageBoxImage.Error);
                    _logger.Log(LogMsgTypes.Error, LOG_TAG, "Unable to set data due to error = " + errorMesg);
                    ApplyStartLabels();
                    _isAutoTuneInProgress = false;
                    _sendSignalbgWorker.CancelAsync();
                    return false;
                }

                var delay_erle_map = new Dictionary<int, List<int>>();

                bool is_first_delay = true;
                // d_incr must be positive; with 0 the loop only ends on cancel, and with d_max
                // below d_min it never runs, so the abort check below fails the pass.
                while (d_cur >= d_min)
                {
                    // Checked once per delay step, so a stop request ends the sweep after the
                    // current playback.
                    if (_sendSignalbgWorker.CancellationPending == true)
                    {
                        break;
                    }


                    // SET THE DELAY CALIB DATA to the APPROPRIATE DSP PARAMS BEFORE PLAYING THE WAV FILE.
                    
               
                    Array.Copy(BitConverter.GetBytes(d_cur), 0, ffveCNSDelayUiData, 0, 2);
                    SetDataToDSP(FFECNS_DELAY_PARAM_ID, ffveCNSDelayUiData, out errorMesg);
                    if (!string.IsNullOrEmpty(errorMesg))
                    {
                        ShowMessageBox(_ownerWindow, "Unable to set data due to error = " + errorMesg, LOG_TAG, MessageBoxButton.OK, MessageBoxImage.Error);
                        _logger.Log(LogMsgTypes.Error, LOG_TAG, "Unable to set data due to error = " + errorMesg);
                        ApplyStartLabels();
                        _isAutoTuneInProgress = false;
                        _sendSignalbgWorker.CancelAsync();
                        return false;
                    }

                    UpdateLog("Setting FFECNS Delay: " + d_cur + " samples");
                    // Reads the delay back and compares the whole buffer, zero tail included; any
                    // difference ends the delay pass with false.
                    GetDataFromDSP(FFECNS_DELAY_PARAM_ID, out defaultPayload);
                    if (!(ffveCNSDelayUiData.SequenceEqual(defaultPayload)))
                    {
                        UpdateLog("Delay was not set to DSP", LogMsgTypes.Error);
                        return false;
                    }

                    // The file is pushed only for the first delay of each Rx channel, since the
                    // signal stays the same for every delay of that channel.
                    bool ret = PlaySignalOnTarget(wavFilePath, playback_duration, sessionPath, selectedRxDeviceId, selectedRxDeviceName,
                               ref errorMesg, "Delay Calibration: ", _channelMappings[rxChannels[currentChannel]], is_first_delay);
                   is_first_delay = false;
                    if (!ret)
                    {
                        // A failure seen while a stop is pending is treated as a stop, not an
                        // error.
                        if (_sendSignalbgWorker.CancellationPending == true)
                        {
                            break;
                        }
                        ShowMessageBox(_ownerWindow, "Unable to play signal on target due to error = " + errorMesg, LOG_TAG, MessageBoxButton.OK, MessageBoxImage.Error);
                        _logger.Log(LogMsgTypes.Error, LOG_TAG, "Unable to play signal on target due to error = " + errorMesg);
                        ApplyStartLabels();
                        _isAutoTuneInProgress = false;
                        _sendSignalbgWorker.CancelAsync();
                        return false;
                    }
                    byte[] erle_vector = null;
                    GetDataFromDSP(FFECNS_ERLE_RX_PARAM_ID, out erle_vector);
                    string delay_info = "ERLE(dB): ";
                    uint temp_Tx = tx_num_channels;
                    List<int> erle = new List<int>();
                    List<string> erleTableStr = new List<string>();
                    // Reads the last eight 32-bit slots from the start and keeps the first
                    // tx_num_channels of them; with a 40-byte payload and 3 Tx channels it reads
                    // offsets 8, 12 and 16.
                    for (int j = MAX_SUPPORTED_TX_CHANNELS; (j > 0 && (temp_Tx > 0)); j--, temp_Tx--)
                    {
                        int erleVal = BitConverter.ToInt32(erle_vector, erle_vector.Length - (4 * j));
                        erle.Add(erleVal);
                        erleTableStr.Add(erleVal.ToString());
                        delay_info += erleVal + " ";
                    }
                    
                    UpdateLog("Current Delay: " + d_cur + " samples " + delay_info);

                    // Updating table delay vs ERLE
                    ErleMatrixViewModel row = new ErleMatrixViewModel(d_cur.ToString());
                    if (erleTableStr.Count > 0)
                        row.ErleValue1 = erleTableStr[0];
                    if (erleTableStr.Count > 1)
                        row.ErleValue2 = erleTableStr[1];
                    if (erleTableStr.Count > 2)
                        row.ErleValue3 = erleTableStr[2];
                    if (erleTableStr.Count > 3)
                        row.ErleValue4 = erleTableStr[3];
                    if (erleTableStr.Count > 4)
                        row.ErleValue5 = erleTableStr[4];
                    if (erleTableStr.Count > 5)
                        row.ErleValue6 = erleTableStr[5];
                    if (erleTableStr.Count > 6)
                        row.ErleValue7 = erleTableStr[6];
                    if (erleTableStr.Count > 7)
                        row.ErleValue8 = erleTableStr[7];
                    // Delays are unique while d_incr is positive, so Add never sees a duplicate
                    // key.
                    delay_erle_map.Add(d_cur, erle);

                    filepath = @"C:\features\fluence_6_8_mic\dumps\ec-delay_for_chan" + currentChannel + d_cur + ".txt";
                    DumpDSPParamDataToFile(filepath);
                    d_cur = d_cur - d_incr;
                }

                string filepath1 = @"C:\features\fluence_6_8_mic\dumps\ec-delay_during_AfterSettingEcCalModeAndGoingThroughAllDelays_rx" + currentChannel + ".txt";
                DumpDSPParamDataToFile(filepath1);

                // Stopping after a sweep skips this channel's peak search and leaves overal_delay
                // from the channels already finished.
                if (_sendSignalbgWorker.CancellationPending == true)
                {
                    break;
                }

                // Deleting the temporary wav is attempted on a best-effort basis; an error is
                // ignored.
                if (File.Exists(wavFilePath))
                {
                    try
                    {
                        File.Delete(wavFilePath);
                    }
                    catch
                    {

                    }
                }
                
                List<int> delayVec = new List<int>();
                List<int> peakVec = new List<int>();

                // Example with two Tx channels and delays 60, 40, 20: Tx0 ERLE 5, 12, 8 and Tx1
                // ERLE 9, 7, 3 give best delays 40 and 60 with peaks 12 and 9, so delayVec is [40,
                // 60] and peakVec is [12, 9].
                for (int tx_id = 0; tx_id < tx_num_channels; tx_id++)
                {
                    // peak_index holds the best ERLE found and peak_val the delay it came from;
                    // starting at Int32.MinValue lets any measured ERLE replace it.
                    int peak_val = 0, peak_index = Int32.MinValue;
                    foreach (int key in delay_erle_map.Keys)
                    {
                        var val = delay_erle_map[key];
                        if (val[tx_id] > peak_index)
                        {
                            peak_index = val[tx_id];
                            peak_val = key;
                        }
                    }
                    delayVec.Add(peak_val);
                    peakVec.Add(peak_index);
                }

                // Passes if any Tx channel's best ERLE reaches the threshold; in the example, a
                // threshold of 10 passes since the peak is 12.
                if (peakVec.Max() < delay_erle_min)
                {
                    ShowMessageBox("Aborting: \nMax ERLE(dB) obtained is " + peakVec.Max() + " dB. The minimum threshold is " + delay_erle_min + 
                                   " dB. \nCheck if the environment is too noisy, or if tuning adjustment is needed.");
                    UpdateLog("Aborting: Max ERLE(dB) obtained is " + peakVec.Max() + " dB. The minimum threshold is " + delay_erle_min +
                                   " dB. Check if the environment is too noisy, or if tuning adjustment is needed.",LogMsgTypes.Error);
                    ApplyStartLabels();
                    _isAutoTuneInProgress = false;
                    _sendSignalbgWorker.CancelAsync();
                    return false;   
                }
                // In the example this channel's delay is min(40, 60) = 40.
                overal_delay_for_cur_ch = delayVec.Min();
                // The first Rx channel sets the overall delay, and later channels can only lower
                // it.
                if ((currentChannel == 0) || (overal_delay > overal_delay_for_cur_ch))
                {
                        overal_delay = overal_delay_for_cur_ch;                    
                }
                UpdateLog("Rx Channel: " + _channelMappings[rxChannels[currentChannel]] + " max ERLE(dB) is " + peakVec.Max() + " dB");
                
                currentChannel++;
            }
            if (_sendSignalbgWorker.CancellationPending == false)
            {
                UpdateLabel("Successfully completed echo path delay calibration");
                UpdateLog("Successfully completed echo path delay calibration");
                UpdateLog("Final echo path delay: " + overal_delay + " samples");
            }           
            return true;
        }

        /// <summary>
        /// When enabled and not cancelled, applies the chosen delay, then for each Rx channel plays
        /// its signal, records a grid row of Tx ERLE values and reads the filter coefficients of
        /// each Tx channel. It then builds a header from the AEC parameter and appends every
        /// coefficient block to form the stored payload.
        /// </summary>
        private void RunECCalibAlgorithm(uint rx_num_channels, uint[] rxChannels, uint tx_num_channels, uint selectedRxDeviceId, string selectedRxDeviceName, int overal_delay)
        {
            uint currentChannel = 0;
            string sessionPath = "/data/vendor/audio/";
            string wavFilePath = "";
            UInt16 ECCalibMode_EC_Input = 1; //Calibration of Rx to Tx using internal playback. Graphically, it is Rx input to the speaker and ERLE is calibrated at the Tx mic channel. 
            List<byte> payload = new List<byte>();
            // This first mode value is replaced inside the loop, where the payload is rebuilt with
            // the channel index.
            payload.AddRange(BitConverter.GetBytes(ECCalibMode_EC_Input));
            string errorMesg;

            IParamDefinition paramDefinition = _moduleDefinition.ParamDefinitions.FirstOrDefault(X => X.ParamId == FFECNS_DELAY_PARAM_ID);
            byte[] payload1 = null;

            if (paramDefinition != null)
            {
                paramDefinition.GeneratePayload(out payload1);
            }

            // The buffer matches the delay parameter's length but is all zeros except for the two
            // delay bytes set below.
            byte[] ffveCNSDelayUiData = new byte[payload1.Length];


            // A disabled EC pass or a pending stop only resets the labels, so
            // is_surround_ec_algo_successful stays false.
            if (is_surround_ec_cal_required && (_sendSignalbgWorker.CancellationPending == false))
            {
                UpdateLog("Starting EC Calibration"); 
                UpdateLabel("Starting EC calibration");

                currentChannel = 0;
                // Setting default data
                bool isValid = SetDefaultDataOfParams(out errorMesg);
                if (!isValid)
                {
                    ShowMessageBox(_ownerWindow, "Unable to set data due to error = " + errorMesg, LOG_TAG, MessageBoxButton.OK, MessageBoxImage.Error);
                    _logger.Log(LogMsgTypes.Error, LOG_TAG, "Unable to set data due to error = " + errorMesg);
                    ApplyStartLabels();
                    _isAutoTuneInProgress = false;
                    _sendSignalbgWorker.CancelAsync();
                    return;
                }

                // Setting Delay, Mode
                Array.Copy(BitConverter.GetBytes(overal_delay), 0, ffveCNSDelayUiData, 0, 2);
                // A write failure here is only logged and the labels are not reset.
                SetDataToDSP(FFECNS_DELAY_PARAM_ID, ffveCNSDelayUiData, out errorMesg);
                if (!string.IsNullOrEmpty(errorMesg))
                {
                    UpdateLog(errorMesg);
                    return;
                } 
                // Keeps the status label's delay in line with the delay actually applied.
                d_cur = overal_delay;
                GetDataFromDSP(FFECNS_DELAY_PARAM_ID, out payload1);
                if (!(ffveCNSDelayUiData).SequenceEqual(payload1))
                {
                    UpdateLog("Delay was not set to DSP", LogMsgTypes.Error);
                    return;
                }
                  
                // Indexed [rx, tx] while measuring; the second array receives the [tx, rx] form
                // during payload assembly.
                FilterCoeffs[,] filterCoeffs = new FilterCoeffs[rx_num_channels, tx_num_channels];
                FilterCoeffs[,] filterCoeffsT = new FilterCoeffs[tx_num_channels, rx_num_channels];

                // ==== dump ec_cal data AFTER PLAYBACK setting all channels============
                string filepath = @"C:\features\fluence_6_8_mic\dumps\ec-cal_after_SetDefaultDataAndDelay.txt";
                DumpDSPParamDataToFile(filepath);
                // ===============================================

                while (currentChannel < rx_num_channels)
                {
                    UpdateLog("Rx Channel: " + _channelMappings[rxChannels[currentChannel]]);
                    if (_sendSignalbgWorker.CancellationPending == true)
                    {
                        break;
                    }

                    GenerateWavFileForCurChannel(rx_num_channels, rxChannels, currentChannel, out wavFilePath);
                    payload.Clear();
                    payload.AddRange(BitConverter.GetBytes(ECCalibMode_EC_Input));
                    // Written as UInt16 here, but the bytes match the int16 used in the delay pass
                    // for any channel index below 32768.
                    payload.AddRange(BitConverter.GetBytes((UInt16)currentChannel));
                    SetDataToDSP(Constants.PARAM_ID_FFECNS_EC_CALIBRATION_MODE, payload.ToArray(), out errorMesg);
                    if (!string.IsNullOrEmpty(errorMesg))
                    {
                        ShowMessageBox(_ownerWindow, "Unable to set data due to error = " + errorMesg, LOG_TAG, MessageBoxButton.OK, MessageBoxImage.Error);
                        _logger.Log(LogMsgTypes.Error, LOG_TAG, "Unable to set data due to error = " + errorMesg);
                        ApplyStartLabels();
                        _isAutoTuneInProgress = false;
                        _sendSignalbgWorker.CancelAsync();
                        return;
                    }

                    UpdateLog("Setting EC Calibration Mode: " + BitConverter.ToString(payload.ToArray()));

                    // Unlike the delay pass, the file is pushed for every Rx channel, since each
                    // channel gets one playback.
                    if (!PlaySignalOnTarget(wavFilePath, playback_duration, sessionPath, selectedRxDeviceId, selectedRxDeviceName,
                           ref errorMesg, "EC calibration: ", _channelMappings[rxChannels[currentChannel]], true))
                    {
                        if (_sendSignalbgWorker.CancellationPending == true)
                        {
                            break;
                        }
                        ShowMessageBox(_ownerWindow, "Unable to play signal on target due to error = " + errorMesg, LOG_TAG, MessageBoxButton.OK, MessageBoxImage.Error);
                        _logger.Log(LogMsgTypes.Error, LOG_TAG, "Unable to play signal on target due to error = " + errorMesg);
                        ApplyStartLabels();
                        _isAutoTuneInProgress = false;
                        _sendSignalbgWorker.CancelAsync();
                        return;
                    }

                    // ==== dump ec_cal data AFTER PLAYBACK============
                    string filepath1 = @"C:\features\fluence_6_8_mic\dumps\ec-cal_during_AfterSettingEcCalModeAndWavPlayback_rx_" + currentChannel + ".txt";
                    DumpDSPParamDataToFile(filepath1);
                    // ===============================================

                    if (File.Exists(wavFilePath))
                    {
                        try
                        {
                            File.Delete(wavFilePath);
                        }
                        catch
                        {

                        }
                    }

                    byte[] erleVector = null;
                    GetDataFromDSP(FFECNS_ERLE_RX_PARAM_ID, out erleVector);
                    string delay_info = "ERLE(dB): ";
                    uint temp_Tx = tx_num_channels;
                    List<int> erle = new List<int>();
                    List<string> erleTableStr = new List<string>();
                    for (int j = MAX_SUPPORTED_TX_CHANNELS; (j > 0 && (temp_Tx > 0)); j--, temp_Tx--)
                    {
                        int erleVal = BitConverter.ToInt32(erleVector, erleVector.Length - (4 * j));
                        erle.Add(erleVal);
                        erleTableStr.Add(erleVal.ToString());
                        delay_info += erleVal + " ";
                    }

                    UpdateLog("Delay: " + overal_delay + " samples " + delay_info);
                    // Rows here are labelled with the Rx channel name, giving one row per Rx
                    // channel with one column per Tx channel.
                    ErleMatrixViewModel row = new ErleMatrixViewModel(_channelMappings[rxChannels[currentChannel]]);
                    if (erleTableStr.Count > 0)
                        row.ErleValue1 = erleTableStr[0];
                    if (erleTableStr.Count > 1)
                        row.ErleValue2 = erleTableStr[1];
                    if (erleTableStr.Count > 2)
                        row.ErleValue3 = erleTableStr[2];
                    if (erleTableStr.Count > 3)
                        row.ErleValue4 = erleTableStr[3];
                    if (erleTableStr.Count > 4)
                        row.ErleValue5 = erleTableStr[4];
                    if (erleTableStr.Count > 5)
                        row.ErleValue6 = erleTableStr[5];
                    if (erleTableStr.Count > 6)
                        row.ErleValue7 = erleTableStr[6];
                    if (erleTableStr.Count > 7)
                        row.ErleValue8 = erleTableStr[7];

                    Dispatcher.Invoke(new Action(() =>
                    {
                        m_erleVector.Add(row);
                        RaisePropertyChanged("ERLEvector");
                        return;
                    }), System.Windows.Threading.DispatcherPriority.Background);

                    // Every Tx channel must reach ec_calib_erle_min; one channel below it ends the
                    // EC pass without storing any payload.
                    int min_erle = erle.Min();

                    if (min_erle < ec_calib_erle_min)
                    {
                        ShowMessageBox("Aborting: Check if environment is too noisy, or tuning adjustment is needed");
                        UpdateLog("Aborting: Check if environment is too noisy, or tuning adjustment is needed", LogMsgTypes.Error);
                        UpdateLabel("EC auto calibration failed");
                        ApplyStartLabels();
                        return;
                    }

                    // fill the 2D array of filter coefficients
                    for (int tx = 0; tx < tx_num_channels; tx++)
                    {
                        byte[] FFEC_AF = null;
                        GetDataFromDSP(afCoeffsPIDList[tx], out FFEC_AF);
                        byte[] afCoeffPayload = new byte[FFEC_AF.Length - 8];       // Skipping rx_count, tx_count, param_length
                        Array.Copy(FFEC_AF, 8, afCoeffPayload, 0, afCoeffPayload.Length);

                        FilterCoeffs afCoeff = new FilterCoeffs(afCoeffPayload);
                        filterCoeffs[currentChannel, tx] = afCoeff;
                    }
                    
                    currentChannel++;
                }

                // A stop request leaves the coefficients gathered so far unused and the success
                // flag false.
                if (_sendSignalbgWorker.CancellationPending == true)
                {
                    UpdateLabel("User stopped the Auto calibration process.");
                    ApplyStartLabels();
                    UpdateProcessTextBlock("If desired ERLE is not achieved, adjust delay or input gain in spec view tab, or retune speaker path and then re-click Start Auto-Calibration.");
                    return;
                }
               
                List<byte> ec_cal_payload = null;
                byte[] aecPayload = null;
                // Both header builders take sflen and wgtq from the AEC parameter as it is
                // currently set on the DSP.
                GetDataFromDSP(_ffecnsAECPid, out aecPayload);

                switch (_ffecnsAECPid)
                {
                    case Constants.PARAM_ID_FFECNS_AEC:
                        ec_cal_payload = FFECNS_AEC_3_X(tx_num_channels, rx_num_channels, aecPayload);
                        break;
                    case Constants.PARAM_ID_FFV_SB_AEC:
                        ec_cal_payload = FFECNS_AEC_9_X(tx_num_channels, rx_num_channels, aecPayload); 
                        break;
                    default:
                        break;
                }

                // A null header means the AEC payload was missing or too short for the builder, so
                // no calibration is stored.
                if (ec_cal_payload == null)
                {
                    MessageBox.Show("Not able to set Surround EC cal param as AEC param data is not valid"); 
                    ApplyStartLabels();
                    return;
                }

                int rows = filterCoeffs.GetLength(0);
                int cols = filterCoeffs.GetLength(1);
                // copy transpose of 2d array to New 2D array
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        filterCoeffsT[j, i] = filterCoeffs[i, j];
                        ec_cal_payload.AddRange(filterCoeffsT[j, i].Payload);
                    }
                }
                // Reuses the stored list so that only the latest successful result remains.
                if (_ec_cal_payload != null)
                {
                    _ec_cal_payload.Clear();
                }
                else
                {
                    _ec_cal_payload = new List<byte>();
                }
                _ec_cal_payload.AddRange(ec_cal_payload);
                is_surround_ec_algo_successful = true;
                UpdateLabel("Successfully completed EC calibration");
                UpdateLog("Successfully completed EC calibration");
                ApplyStartLabels();
            }
            else
            {
                ApplyStartLabels();
                return ;
            }
        }
     
        /// <summary>
        /// Builds a 12-byte header of six int16 values: Tx count, Rx count, sflen at byte 54, the
        /// constant 257, wgtq at byte 58, and zero. It returns null unless the payload is longer
        /// than 60 bytes.
        /// </summary>
        private List<byte> FFECNS_AEC_3_X(uint tx_num_channels, uint rx_num_channels, byte[] aecPayload)
        {
            List<byte> ec_cal_payload = null;
            int tapsb_off = 48;
            if (aecPayload != null && aecPayload.Length > (tapsb_off + 12))
            {

                ec_cal_payload = new List<byte>();
                ec_cal_payload.AddRange(BitConverter.GetBytes((short)tx_num_channels));
                ec_cal_payload.AddRange(BitConverter.GetBytes((short)rx_num_channels));

                // Get the sflen_l16 and wgtq_l16 from the FFECNS_AEC parameter data 
                short sflen_l16 = BitConverter.ToInt16(aecPayload, tapsb_off + (0 * 96) + (6));
                ec_cal_payload.AddRange(BitConverter.GetBytes(sflen_l16));

                short full_fft_sz_l16 = 257;
                ec_cal_payload.AddRange(BitConverter.GetBytes(full_fft_sz_l16)); // fluence_fft_order is set 8K if 257;

                short wgtq_l16 = BitConverter.ToInt16(aecPayload, tapsb_off + (0 * 96) + (10));
                ec_cal_payload.AddRange(BitConverter.GetBytes(wgtq_l16));

                short reserved = 0;
                ec_cal_payload.AddRange(BitConverter.GetBytes(reserved));// Reserved Field
            }

            return ec_cal_payload; 
        }

        /// <summary>
        /// Builds the same six-int16 layout as the 3x header: wgtq is read at byte 38 and the
        /// channel-parameter count as an int32 at byte 80. sflen is read at 84 + 4 * (count - 1),
        /// so a count of 2 gives byte 88. A payload shorter than these offsets makes BitConverter
        /// throw.
        /// </summary>
        private List<byte> FFECNS_AEC_9_X(uint tx_num_channels, uint rx_num_channels, byte[] aecPayload)
        {
            List<byte> ec_cal_payload = null;
            int aec_cfg = 32;
            int aec_chan_param = 48;
            int offset = 52;
            int n_chan_params = 0;

            if (aecPayload != null && aecPayload.Length > 0)
            {
                ec_cal_payload = new List<byte>();

                // Get the sflen_l16 and wgtq_l16 from the FFECNS_AEC parameter data 
                short wgtq_l16 = BitConverter.ToInt16(aecPayload, aec_cfg + 6);
                n_chan_params = BitConverter.ToInt32(aecPayload, aec_cfg + aec_chan_param);
                offset += aec_cfg + ((n_chan_params - 1) * 4);
                short sflen_l16 = BitConverter.ToInt16(aecPayload, offset);

                short full_fft_sz_l16 = 0; // No full fft size for 9x
                // The variable is reused for the constant 257, which is written in the fourth
                // header slot.
                n_chan_params = 257;

                ec_cal_payload.AddRange(BitConverter.GetBytes((short)tx_num_channels));
                ec_cal_payload.AddRange(BitConverter.GetBytes((short)rx_num_channels));
                ec_cal_payload.AddRange(BitConverter.GetBytes(sflen_l16));
                ec_cal_payload.AddRange(BitConverter.GetBytes((short)n_chan_params)); // fluence_fft_order is set 8K if 257;
                ec_cal_payload.AddRange(BitConverter.GetBytes(wgtq_l16));
                ec_cal_payload.AddRange(BitConverter.GetBytes(full_fft_sz_l16));// Reserved Field
            }

            return ec_cal_payload;
        }

        /// <summary>
        /// Column 0 is the Rx label, and columns 1 through tx get "Tx ChannelN" headers. For
        /// example, with 2 Tx channels and 9 columns, columns 1 to 3 are titled, then columns 3 to
        /// 8 are collapsed, leaving columns 0 to 2 visible.
        /// </summary>
        private void SetECCalibataGridHeaders(uint tx_num_channels, uint[] rxChannels)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                mERLEgrid.Columns[0].Header = "Rx Channel";
                for (int i = 0; i < mERLEgrid.Columns.Count; i++)
                {
                    var col = mERLEgrid.Columns[i];
                    if (i < (tx_num_channels+1))
                    {
                        if ((i + 1) < mERLEgrid.Columns.Count)
                            mERLEgrid.Columns[i + 1].Header = "Tx Channel" + (i + 1);
                    }
                    else
                    {
                        col.Visibility = Visibility.Collapsed;
                    }
                }
                return;
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        private void SetDelayCalibDataGridHeaders(uint tx_num_channels)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                mERLEgrid.Columns[0].Header = "Delay";
                for (int i = 1; i < mERLEgrid.Columns.Count; i++)
                {
                    var col = mERLEgrid.Columns[i];
                    if (i < (tx_num_channels + 1))
                        mERLEgrid.Columns[i].Header = "Tx" + (i+1);
                    else
                    {
                        col.Visibility = Visibility.Collapsed;
                    }
                }
                return;
            }), System.Windows.Threading.DispatcherPriority.Background);
        }


        /// <summary>
        /// Produces text such as "EC calibration: current channel: &lt;name&gt; current delay: 40".
        /// </summary>
        private string GetStatusLabel(string algoName, string ec_channel, int current_delay)
        {
            return algoName + "current channel: " + ec_channel + " current delay: " + current_delay.ToString();
        }

        private bool DumpDSPParamDataToFile(string filepath)
        {
            return true;
        }
        /// <summary>
        /// Builds one payload per tunable parameter, then writes each to the DSP under the current
        /// indices. It stops with an error message at the first missing definition, missing default
        /// or failed write; writes already done stay applied.
        /// </summary>
        private bool SetDefaultDataOfParams(out string errorMsg)
        {
            byte[] payload = null;

            Dictionary<uint, byte[]> paramIdPayloadMap = new Dictionary<uint, byte[]>();

            foreach (uint paramId in _tunableRTCParamIds)
            {
                IParamDefinition tempTVMParamVM = _moduleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamId == paramId);
                if (tempTVMParamVM == null)
                {
                    errorMsg = "Unable to find the ParamDefintion for Param Id = " + ConverterUtils.ConvertIDUInt32ToStr(paramId) + ". So, Cannot start Auto Calibration";
                    return false;
                }
                else
                {
                    if ((paramId == FFECNS_AEC_CTRL_PARAM_ID) && (_isHwAFSet == false))
                    {
                        // Written as a 4-byte little-endian int, so the payload is 01-00-00-00.
                        payload = BitConverter.GetBytes(1);      // Bit 0 to be set if HW AF is not being used.
                    }
                    else if (paramId == FFECNS_CFG_PARAM_ID)
                    {
                        byte[] Data = null;
                        // Starts from the DSP's current value so that only the masked bits change;
                        // the default payload is used only when the read fails.
                        if (GetDataFromDSP(paramId, out Data))
                        {
                            int value = BitConverter.ToInt32(Data,0);
                            // Clears bits 4, 8 and 31 of the first 32-bit word and keeps the
                            // others; 0x80000111 becomes 0x00000001.
                            value = (value & 0x7FFFFEEF);
                            byte[] bytes = BitConverter.GetBytes(value);
                            Array.Copy(bytes,0,Data,0,bytes.Length);
                            payload = Data; 
                        }
                        else
                        {
                            if (!tempTVMParamVM.GetDefaultPayload(null, out payload) || (payload == null))
                            {
                                errorMsg = "Unable to Generate Default Paylaod for the ParamDefintion for Param Id = " + ConverterUtils.ConvertIDUInt32ToStr(paramId) + ". So, Cannot start Auto Calibration";
                                return false;
                            }
                        }
                    }
                    else
                    {
                        if (!tempTVMParamVM.GetDefaultPayload(null, out payload) || (payload == null))
                        {
                            errorMsg = "Unable to Generate Default Paylaod for the ParamDefintion for Param Id = " + ConverterUtils.ConvertIDUInt32ToStr(paramId) + ". So, Cannot start Auto Calibration";
                            return false;
                        }
                    }
                }

                paramIdPayloadMap.Add(paramId, payload);
            }

            // Checked only after the payloads are built; the reads above already went through this
            // handle.
            if (_dspRealtimTuning == null)
            {
                errorMsg = "Cannot Perform DSP Realtime Tuning Calibration as the Handle is Nulll";
                return false;
            }

            foreach (uint param_id in paramIdPayloadMap.Keys)
            {
                // Builds the realtime index map from every table index except DEVICE, APPTYPE,
                // HYBRIDAFID and SPKRAFID, matching the remaining names case-insensitively to
                // DSPRTC_INDEX; an unmatched name throws ArgumentException.
                Dictionary<DSPRTC_INDEX, uint> indexIdMap = new Dictionary<DSPRTC_INDEX, uint>();
                foreach (CALTABLE_INDEX calIndex in _curIndices.Keys)
                {
                    switch (calIndex)
                    {
                        case CALTABLE_INDEX.DEVICE:
                        case CALTABLE_INDEX.APPTYPE:
                        case CALTABLE_INDEX.HYBRIDAFID:
                        case CALTABLE_INDEX.SPKRAFID:
                            break;
                        default:
                            indexIdMap.Add((DSPRTC_INDEX)Enum.Parse(typeof(DSPRTC_INDEX), calIndex.ToString(), true), _curIndices[calIndex]);
                            break;
                    }
                }
                indexIdMap.Add(DSPRTC_INDEX.PARAM, param_id);
                FPResult result = _dspRealtimTuning.SetCalData(DSPRTC_MODULE_TYPE.AV, indexIdMap, paramIdPayloadMap[param_id]);
                if (result.Code != FPResult.ERROR_CODE.SUCCESS)
                {
                    errorMsg = "Unable to set Data for Param Id = " + ConverterUtils.ConvertIDUInt32ToStr(param_id);
                    return false;
                }
            }
            errorMsg = string.Empty;
            return true;

        }
        /// <summary>
        /// Writes one parameter under the current indices; callers check errorMsg rather than the
        /// return value, so both signal failure.
        /// </summary>
        private bool SetDataToDSP(uint paramID, byte[] payload, out string errorMsg)
        {
            errorMsg = "";
            Dictionary<DSPRTC_INDEX, uint> indexIdMap = new Dictionary<DSPRTC_INDEX, uint>();
            foreach (CALTABLE_INDEX calIndex in _curIndices.Keys)
            {
                switch (calIndex)
                {
                    case CALTABLE_INDEX.DEVICE:
                    case CALTABLE_INDEX.APPTYPE:
                    case CALTABLE_INDEX.HYBRIDAFID:
                    case CALTABLE_INDEX.SPKRAFID:
                        break;
                    default:
                        indexIdMap.Add((DSPRTC_INDEX)Enum.Parse(typeof(DSPRTC_INDEX), calIndex.ToString(), true), _curIndices[calIndex]);
                        break;
                }
            }

            indexIdMap.Add(DSPRTC_INDEX.PARAM, paramID);

            FPResult result = _dspRealtimTuning.SetCalData(DSPRTC_MODULE_TYPE.AV, indexIdMap, payload);
            if (result.Code != FPResult.ERROR_CODE.SUCCESS)
            {
                errorMsg = "Unable to set Data for Param Id = " + ConverterUtils.ConvertIDUInt32ToStr(paramID);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads one parameter under the same index mapping as SetDataToDSP; payload starts as null
        /// and the method returns false when the host call fails.
        /// </summary>
        private bool GetDataFromDSP(uint paramID, out byte[] payload)
        {
            payload = null;

            Dictionary<DSPRTC_INDEX, uint> indexIdMap = new Dictionary<DSPRTC_INDEX, uint>();
            foreach (CALTABLE_INDEX calIndex in _curIndices.Keys)
            {
                switch (calIndex)
                {
                    case CALTABLE_INDEX.DEVICE:
                    case CALTABLE_INDEX.APPTYPE:
                    case CALTABLE_INDEX.HYBRIDAFID:
                    case CALTABLE_INDEX.SPKRAFID:
                        break;
                    default:
                        indexIdMap.Add((DSPRTC_INDEX)Enum.Parse(typeof(DSPRTC_INDEX), calIndex.ToString(), true), _curIndices[calIndex]);
                        break;
                }
            }

            indexIdMap.Add(DSPRTC_INDEX.PARAM, paramID);
            FPResult result = _dspRealtimTuning.GetCalData(DSPRTC_MODULE_TYPE.AV, indexIdMap, ref payload);
            if (result.Code != FPResult.ERROR_CODE.SUCCESS)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Optionally pushes the PCM data of the local wav to the target, counts down three
        /// seconds, stops any current recording, then starts playback with the local file's format.
        /// It then blocks for playback_duration + 1 seconds so the DSP values read afterwards
        /// reflect the playback. With a 10-second duration one call takes at least 14 seconds.
        /// </summary>
        private bool PlaySignalOnTarget(string wavFilePath, int playback_duration, string phonePath, uint rxDevId,
            string devName, ref string errorMesg, string str, string ec_ref_channel, bool isFirstTime = false)
        {
            const uint appID = 1; //static
            const string filename = "white_prefix.wav";

            string mediaFilePath = phonePath + filename;

            if (_fileTransferServiceHandle == null)
            {
                errorMesg = "File transfer service handle is null!";
                return false;
            }

            if (_mediaControlServiceHandle == null)
            {
                errorMesg = "Media Control Service handle is null!";
                return false;
            }

            WaveFileLibrary.WAVFileReader reader = WaveFileLibrary.WAVFileReader.GetInstance(wavFilePath);

            // The whole PCM block is loaded into memory before it is pushed.
            byte[] fileData = reader.PCMData.ToArray(); // This line of code can become bulky as the file size grows...

            if (isFirstTime)
            {
                UpdateLabel(str + "Pushing file to " + mediaFilePath + " . Please wait...");
                FPResult transferRes = _fileTransferServiceHandle.PushFileToPhone(fileData, mediaFilePath);
                if (transferRes.Code != FPResult.ERROR_CODE.SUCCESS)
                {
                    errorMesg = transferRes.Description; 
                    return false;
                }
            }

            UpdateLabel(str + "Starting playback in 3 sec...");
            Thread.Sleep(1000);
            UpdateLabel(str + "Starting playback in 2 sec..");
            Thread.Sleep(1000);
            UpdateLabel(str + "Starting playback in 1 sec.");
            Thread.Sleep(1000);
            // The stop result is overwritten by the playback result below and does not affect the
            // outcome.
            FPResult result = _mediaControlServiceHandle.StopCurrentRecording();

            // This is the only cancellation check here; a stop request during the countdown or the
            // final sleep is seen only by the caller afterwards.
            if (_sendSignalbgWorker.CancellationPending == true)
            {
                return false; 
            }

            UpdateLabel(GetStatusLabel(str, ec_ref_channel, d_cur));
            result = _mediaControlServiceHandle.StartPlayback(rxDevId, reader.BitsPerSample, playback_duration,
                                                            reader.NumOfChannels, reader.SampleRate,
                                                            mediaFilePath, appID);
            var duration = reader.TimeInSec;
            reader.Close();

            if (result.Code != FPResult.ERROR_CODE.SUCCESS)
            {
                errorMesg = result.Description;
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, errorMesg);
                return false;
            }

            // Blocks the worker until the UI dispatcher has run this empty action at Background
            // priority.
            Dispatcher.Invoke(new Action(() =>
            {
                return;
            }), System.Windows.Threading.DispatcherPriority.Background);

            DisableWaitCursor();

            // Waits one second beyond the requested duration before the caller reads ERLE or
            // coefficients.
            System.Threading.Thread.Sleep((playback_duration + 1) * 1000);

            return true;
        }

        private int TranslateFPResultToInt(FPResult fpResult)
        {
            Constants.RTCErrorCode code = Constants.RTCErrorCode.UNKNOWN;
            switch (fpResult.Code)
            {
                case FPResult.ERROR_CODE.SUCCESS:
                    code = Constants.RTCErrorCode.SUCCESS;
                    break;
                case FPResult.ERROR_CODE.PUSH_FILE_TO_TARGET_FAILED:
                    code = Constants.RTCErrorCode.PUSH_TARGET_FAILED;
                    break;
                case FPResult.ERROR_CODE.UNSUPPORTED_SERVICES:
                    code = Constants.RTCErrorCode.UNSUPPORTED_TARGET;
                    break;
                case FPResult.ERROR_CODE.FAILED_TO_STOP_RECORDING:
                    code = Constants.RTCErrorCode.STOP_RECORDING_FAILED;
                    break;
                case FPResult.ERROR_CODE.FAILED_TO_START_PLAYRECORDING:
                    code = Constants.RTCErrorCode.START_PLAYRECORDING_FAILED;
                    break;
                case FPResult.ERROR_CODE.INVALID_FILE_PATH:
                    code = Constants.RTCErrorCode.ERR_INVALID_FILE_PATH;
                    break;
                case FPResult.ERROR_CODE.INVALID_REC_DURATION:
                    code = Constants.RTCErrorCode.ERR_INVALID_REC_DURATION;
                    break;
                case FPResult.ERROR_CODE.ACTIVE_SESSION_FOUND:
                    code = Constants.RTCErrorCode.ERR_ACTIVE_SESSION_FOUND;
                    break;
                case FPResult.ERROR_CODE.NO_ACTIVE_SESSION_FOUND:
                    code = Constants.RTCErrorCode.ERR_NO_ACTIVE_SESSION_FOUND;
                    break;
            }

            return (int)code;
        }

        /// <summary>
        /// Copies the embedded white_prefix stream to a temporary file, reads its 16-bit samples
        /// and writes a new wav with numChannels channels. Each source sample becomes one output
        /// frame with the sample in currentChannel and zeros elsewhere; for 3 channels with channel
        /// 1 active, samples s0 and s1 become 0, s0, 0, 0, s1, 0. The sample rate and bit depth are
        /// copied.
        /// </summary>
        private bool GenerateWavFileForCurChannel(uint numChannels, uint[] channels, uint currentChannel, out string wavFilePath)
        {
            wavFilePath = "";
            string sourceFile = System.IO.Path.GetTempFileName();
            string destFile = System.IO.Path.GetTempFileName(); 

            Stream src = obviro.mm.avt.FP_FluenceV9.Properties.Resources.white_prefix;
            using (BinaryWriter writer = new BinaryWriter(File.Open(sourceFile, FileMode.Create)))
            {
                // Rewinds the resource stream so the full content is copied even if it was read
                // before.
                src.Seek(0, SeekOrigin.Begin);
                Byte[] sourceFileBytes = new Byte[src.Length];
                src.Read(sourceFileBytes, 0, (int)src.Length);
                writer.Write(sourceFileBytes);
            }

            WaveFileLibrary.WAVFileReader input = WaveFileLibrary.WAVFileReader.GetInstance(sourceFile);

            if (input != null)
            {
                WaveFileLibrary.WAVFileWriter output = WaveFileLibrary.WAVFileWriter.GetInstance(destFile, (UInt16)numChannels, input.SampleRate, input.BitsPerSample);

                List<short> samples = input.GetSamples_16bit();

                for (int i = 0; i < samples.Count; i++)
                {
                    for (int j = 0; j < numChannels; j++)
                    {
                        if (j == currentChannel)
                            output.Add16bitSample(samples[i]);
                        else
                            output.Add16bitSample(0);
                    }
                }

                input.Close();
                output.Close();

                // The intermediate copy is removed on a best-effort basis; the returned file is
                // deleted by the caller after playback.
                if (File.Exists(sourceFile))
                {
                    try
                    {
                        File.Delete(sourceFile);
                    }
                    catch
                    {

                    }
                }

                wavFilePath = destFile;
            }
            else
            {
                // On failure the out path stays empty.
                _logger.Log(LogMsgTypes.Error, LOG_TAG, "Error opening wav file! ");
                return false;
            }

            return true;
        }


        private void UpdateLabel(String text)
        {
            // Marshals the label change onto the UI thread and waits for it, so it can be called
            // from the worker.
            Dispatcher.Invoke(new Action(() =>
            {
                m_status.Content = text;
                return;
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        private void ShowMessageBox(string text)
        {
            // Because Invoke waits, the worker pauses until the user closes this owner-less
            // message box.
            Dispatcher.Invoke(new Action(() =>
            {
                MessageBox.Show(text);
                return;
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        private void ShowMessageBox(Window parentWindow, string text, string tag, MessageBoxButton button, MessageBoxImage image)
        {
            // The owner is _ownerWindow, which OnSpecViewLoaded sets; the worker waits here until
            // the box is closed.
            Dispatcher.Invoke(new Action(() =>
            {
                MessageBox.Show(parentWindow, text, tag, button, image);
                return;
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        private void UpdateTextBlock(string text)
        {
            // Synchronous UI-thread update of the instruction text.
            Dispatcher.Invoke(new Action(() =>
            {
                mTextBlock.Text = text;
                return;
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        private void UpdateBUttonContent(string text)
        {
            // Synchronous UI-thread update of the start/stop button caption.
            Dispatcher.Invoke(new Action(() =>
            {
                mAlgoStartButton.Content = text;
                return;
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        private void UpdateProcessTextBlock(string text)
        {
            // Synchronous UI-thread update of the process hint text.
            Dispatcher.Invoke(new Action(() =>
            {
                mProcessTextBlock.Text = text;
                return;
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        private void EnableWaitCursor()
        {
            Dispatcher.Invoke(new Action(() =>
            {
                Mouse.OverrideCursor = Cursors.Wait;
                return;
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        private void DisableWaitCursor()
        {
            // Clears any application-wide cursor override; called after playback starts and when
            // the worker completes.
            Dispatcher.Invoke(new Action(() =>
            {
                Mouse.OverrideCursor = null;
                return;
            }), System.Windows.Threading.DispatcherPriority.Background);
        }
        /// <summary>
        /// Method to allow appropriate data to be keyed into the textbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Blocks any typed text that contains a character other than digits, '.' or '-', so
            // "1a" is rejected and "-0.5" is accepted.
            System.Text.RegularExpressions.Regex text_chk = new System.Text.RegularExpressions.Regex("[^0-9.-]+");
            e.Handled = text_chk.IsMatch(e.Text);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // Raised from inside Dispatcher.Invoke by the worker paths, so handlers run on the UI
            // thread.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void m_copybtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the copy dialog for the current device's sample rates with a copy of the
                // last EC payload; the button is enabled only after a successful run has stored
                // that payload.
                List<IDeviceProperties> deviceList;
                _acdbDataEnumerator.GetDeviceList(out deviceList);
                if (_curIndices.ContainsKey(CALTABLE_INDEX.DEVICE) && (deviceList != null))
                {
                    var dev = deviceList.FirstOrDefault(X => X.ID == _curIndices[CALTABLE_INDEX.DEVICE]);
                    if (dev != null)
                    {
                        var SupportedSampleRates = dev.SupportedSampleRates;
                        // Show a dialog to select the sample rate for all the apptype
                        SurroundECCalCopyWindow infoWindow = new SurroundECCalCopyWindow(_curIndices, SupportedSampleRates, _acdbDataEnumerator, _ec_cal_payload.ToArray());
                        infoWindow.Owner = _ownerWindow;
                        infoWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        infoWindow.ShowDialog();
                        // Reads APPTYPE from the indices; if it was never added, the indexer
                        // throws and the catch below logs the error.
                        string logMsg = string.Format("Device ID: {0} App Type ID:{1}", _curIndices[CALTABLE_INDEX.DEVICE], _curIndices[CALTABLE_INDEX.APPTYPE]);
                        
                        // DialogResult true logs success, false logs a partial failure, and null
                        // logs nothing.
                        if (infoWindow.DialogResult != null && (bool)infoWindow.DialogResult)
                            UpdateLog("Successfully set Surround EC Calibration to ACDB." + "\n" + logMsg, LogMsgTypes.Information);
                        if (infoWindow.DialogResult != null && !(bool)infoWindow.DialogResult)
                            UpdateLog("Failed set Surround EC Calibration for some sample rates." + "\n " + logMsg, LogMsgTypes.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                UpdateLog("An error occured. Please see QACT Log." + ex.Message + ex.StackTrace, LogMsgTypes.Information);
                _logger.Log(LogMsgTypes.Error, LOG_TAG, "An Error occured: " + ex.Message + "\n" + ex.StackTrace);
            }
        }

        private void OnSpecViewLoaded(object sender, RoutedEventArgs e)
        {
            m_status.Content = "";
            // The owner window is known only once the control is in a window; dialogs and message
            // boxes before this have a null owner.
            _ownerWindow = Window.GetWindow(this);
            
            // Disposes any existing log control and requests a new one, so each load hosts a fresh
            // log view.
            if (m_LoggerContentControl.Content != null || m_LogControl != null)
            {
                _logger.DisposeLogViewControl(FFECNS_LOGGER_CTRL_ID);
            }

            if (_logger.GetLogViewControl(FFECNS_LOGGER_CTRL_ID, out m_LogControl))
            {
                m_LoggerContentControl.Content = m_LogControl;
            }
        }

        private void OnSpecViewUnloaded(object sender, RoutedEventArgs e)
        {
            m_status.Content = "";
            // Releases the log view, then asks a running worker to stop; it stops only at its next
            // cancellation check.
            _logger.DisposeLogViewControl(FFECNS_LOGGER_CTRL_ID);
            if (_sendSignalbgWorker != null)
            {
                if (_sendSignalbgWorker.IsBusy || _isAutoTuneInProgress)
                {
                    _sendSignalbgWorker.CancelAsync();
                }
            }
        }
    }
}
