using QC.WPF.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using System.Xml.Linq;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.FluenceCustomControls.Views;
using obviro.mm.avt.OBPM_Controls.KymeraUserControl;
using obviro.mm.avt.FP_FluenceV9.TuningTool;
using obviro.mm.avt.GenericControls;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.HelpWindowUtilsNS.WPFUtility;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.FP_FluenceV9.CalibrationView
{
    /// <summary>
    /// Interaction logic for FluenceSpecView.xaml
    /// </summary>
    internal partial class FluenceSpecView : UserControl, IConfigurableCalViewController, ICalViewController, INotifyPropertyChanged, IToolTipProvider
    {
        #region Data members

        /// <summary>
        ///  Constant to not display the RTM Logging tab if RTM logging is not supported
        /// </summary>
        const uint RTM_LOGGING_PARAM = 0x10EB1;

        /// <summary>
        /// Used only by GetToolTip; when it is null, GetToolTip returns the module-prefixed keyword
        /// unchanged.
        /// </summary>
        private Utils _utilsInstance = null;

        // Flag used to avoid the data changed events when initialize the values in the xml elements
        bool _ignoreDataChangedEvents = false;

        // To keep a reference of the enable flag node
        private XmlNode _enableXMLNode = null;

        // Store calibration mode
        private CALIBRATION_MODE _calMode;
        /// <summary>
        /// Handed as is to the RTM_SpecView constructor.
        /// </summary>
        private Dictionary<CALTABLE_INDEX, uint> _indices;

        // Flag indicating to which the new config and RTM specific tuning tabs should be displayed
        private bool _isRTMSupported = false;

        // Store to iidToDef map for checking if RTM logging is supported
        private Dictionary<uint, XmlNode> _interfaceIdToDefMap = null; 

        // Current status of the calibration view
        private CALVIEW_STATUS _calViewStatus = CALVIEW_STATUS.CVS_UNINITIALIZED;

        // handle for Generic Cal View
        private GenericCalViewExController _genericCalViewController;

        /// <summary>
        /// Shared with the generic controller and the RTM view when InititlizeViewCompents creates
        /// them.
        /// </summary>
        private IFPH_DefinitionsManager _definitionsManagerHandle;

        /// <summary>
        /// Set in the constructor and replaceable through UpdateModuleDefinitionToView; payloads
        /// are parsed into its parameter definitions and later generated back out of them.
        /// </summary>
        private IModuleDefinition _moduledefinition;
        private IList<IParamDefinition> _paramDefinitions;

        /// <summary>
        /// Stays null unless the mode is CM_RTCRTM and RTM is supported; shared paths check for
        /// null, and the recording handlers are subscribed only after it exists.
        /// </summary>
        private RTM_SpecView _rtmSpecView;

        #region Fluence controls

        /// <summary>
        /// Chosen by module id in GetFluenceTopologyControl; its block check events drive group add
        /// and remove in the generic tree.
        /// </summary>
        private BaseTopologyUserCtl _baseFluenceControl;
        private CalibrationView.Views.ModeControl _modeControl;
        private CalibrationView.Views.FlagsControl _flagsControl;

        #endregion

        #endregion Data members

        #region Properties

        /// <summary>
        /// InititlizeViewCompents writes this field directly rather than through the setter, so
        /// that initial value raises no change notification.
        /// </summary>
        private Visibility _isLibVersionsVisible;
        public Visibility IsLibVersionsVisible
        {
            get { return _isLibVersionsVisible; }
            set
            {
                _isLibVersionsVisible = value;
                // Lets a binding to this property update when it is set later.
                RaisePropertyChanged("IsLibVersionsVisible");
            }
        }

        private ObservableCollection<InterfaceNameVersion> _interfaceAliasLibVersionsList;
        /// <summary>
        /// Created once in the constructor and then only cleared and refilled, so a bound list
        /// keeps the same collection instance; it has no setter.
        /// </summary>
        public ObservableCollection<InterfaceNameVersion> InterfaceAliasLibVersionsList
        {
            get { return _interfaceAliasLibVersionsList; }
        }

        #endregion

        #region IConfigurableCalViewController interface implementation

        /// <summary>
        /// Raised both when the generic controller reports an edit, which is forwarded, and after
        /// this view's own mode, flag or enable edits.
        /// </summary>
        public event Action<ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified;

        /// <summary>
        /// Each call appends another tab holding the generic tree; OnRecordingStartedEvent assumes
        /// this tab sits at index 0, with an RTM settings tab after it.
        /// </summary>
        public Control GetCalibrationView()
        {
            genericTreeViewContentControl.Items.Add(new TabItem()
            {
                Header = "Generic Tree View",
                Content = _genericCalViewController.GetCalibrationView()
            });

            return this;
        }

        #endregion

        /// <summary>
        /// Converts the screen point to local coordinates, hit-tests it, then walks to the nearest
        /// element carrying a tooltip keyword; returns an empty string when no element or no
        /// keyword is found.
        /// </summary>
        public string GetHelpKeywordAtPoint(int x, int y)
        {
            Point point = this.PointFromScreen(new Point(x, y));
            var element = this.InputHitTest(point);
            if (element != null)
            {
                DependencyObject dependency = element as DependencyObject;
                if (dependency != null)
                {
                    DependencyObject elementWithToolTipKeyword = WPFUtils.GetUIElementWithToolTipKeyword(dependency);
                    if (elementWithToolTipKeyword != null)
                    {
                        string toolTipKeyword = ToolTipKeywordManager.GetToolTipKeyword(elementWithToolTipKeyword);
                        if (toolTipKeyword != null)
                        {
                            return toolTipKeyword;
                        }
                    }
                }
            }//if elmnt null
            return "";
        }



        #region Calibration values set/Get methods

        /// <summary>
        /// Delegates to the single-map overload, which returns a default FPResult and leaves the
        /// view unchanged.
        /// </summary>
        public FPResult RefreshPayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        { 
            return UpdatePayloadToView(interfaceIdToPayloadMap);
        }

        public FPResult UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            return new FPResult();
        }

        /// <summary>
        /// Only stores the definition; a later two-argument UpdatePayloadToView call uses it in
        /// place of its own argument.
        /// </summary>
        public FPResult UpdateModuleDefinitionToView(IModuleDefinition moduleDefinition)
        {
            _moduledefinition = moduleDefinition;
            return new FPResult();
        }
        /// <summary>
        /// Parses every mapped parameter into the module definition, sends the calibration ones on
        /// to their controls, and on the first fill seeds the always-selected blocks.
        /// </summary>
        public FPResult UpdatePayloadToView(IModuleDefinition moduleDefinition, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            string parsedOut;
            bool result;
            
            // The argument is used only when no definition has been stored yet.
            if (_moduledefinition == null)
                _moduledefinition = moduleDefinition;

            var genericControlMap = new Dictionary<uint, byte[]>();
            var libVersionMap = new Dictionary<string, uint>();

            FPResult paramParseError;
            // The first failed parse returns at once, so earlier parameters are already parsed
            // while the version list and generic tree stay untouched.
            foreach (var iParamDef in _moduledefinition.ParamDefinitions)
            {
                if (interfaceIdToPayloadMap.ContainsKey(iParamDef.ParamId))
                {
                    result = iParamDef.ParsePayload(interfaceIdToPayloadMap[iParamDef.ParamId], out parsedOut);
                    if (false == result)
                    {
                        // Formats the id in hex, e.g. ParamId 16 gives "Failed to parse payload
                        // for PID: 0x10".
                        paramParseError = new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "Failed to parse payload for PID: " + String.Format("0x{0:X}", iParamDef.ParamId));
                        return paramParseError;
                    }

                    // Parameters with any other tool policy are parsed into the definition but not
                    // forwarded or shown.
                    if (iParamDef.ToolPolicy == TOOL_POLICY.CALIBRATION)
                    {
                        genericControlMap.Add(iParamDef.ParamId, interfaceIdToPayloadMap[iParamDef.ParamId]);

                        if (iParamDef.ParamId == Constants.PARAM_ID_COMN_VERSION_PARAM)
                        {
                            // The version parameter holds major and minor values in elements 0 and
                            // 1; each element's XML "name" attribute becomes its key in the
                            // version map.
                            var libMajorVer = ConverterUtils.ConvertIDStrToUInt32((iParamDef.ElementsList[0] as IConfigElement).GetValue());
                            var libMinorVer = ConverterUtils.ConvertIDStrToUInt32((iParamDef.ElementsList[1] as IConfigElement).GetValue());

                            var majorVerElement = iParamDef.ElementsList[0];
                            var minorVerElement = iParamDef.ElementsList[1];
                                
                            XElement xmlElement;
                            majorVerElement.GenerateXml(out xmlElement);
                            libVersionMap.Add(xmlElement.Attribute("name").Value, libMajorVer);

                            minorVerElement.GenerateXml(out xmlElement);
                            libVersionMap.Add(xmlElement.Attribute("name").Value, libMinorVer);
                        }
                        else if (iParamDef.ParamId == Constants.PARAM_ID_VOICE_MOD_ENABLE)
                        {
                            // The enable parameter sets the checkbox without raising a modified
                            // event.
                            UpdateEnableCheckBoxStatus(iParamDef);
                        }
                        else if (iParamDef.ParamId == Constants.PARAM_ID_FLUENCE_EF_GLOBAL ||
                            iParamDef.ParamId == Constants.PARAM_ID_FLUENCE_BS_GLOBAL ||
                            iParamDef.ParamId == Constants.PARAM_ID_FLUENCE_PRO_VC_GLOBAL ||
                            iParamDef.ParamId == Constants.PARAM_ID_FLUENCE_PRO_VR_GLOBAL ||
                            iParamDef.ParamId == Constants.PARAM_ID_FLUENCE_SM_GLOBAL ||
                            iParamDef.ParamId == Constants.PARAM_ID_SMECNS_V2_GLOBAL ||
                            iParamDef.ParamId == Constants.PARAM_ID_MM_FLUENCE_SB_GLOBAL ||
                            iParamDef.ParamId == Constants.PARAM_ID_SM_FLUENCE_SB_GLOBAL)
                        {
                            // Any of the eight global parameters feeds the mode control.
                            UpdateModeFlagsViewModel(iParamDef);
                        }
                    }
                }
            }

            // The version list is cleared and rebuilt on every fill, so it ends up empty when the
            // version parameter is not in the payload.
            UpdateInterfaceVersionsFromPayload(libVersionMap);

            // The generic controller receives only calibration-policy payloads, and its result
            // becomes this method's return value.
            var updateResult = _genericCalViewController.UpdatePayloadToView(genericControlMap);

            // Always-selected blocks are added only while the status is still CVS_UNINITIALIZED, which
            // only the constructor sets. So this runs on the first fill after construction and is
            // skipped once SetDataComplete or an edit has changed the status.
            if (_calViewStatus == CALVIEW_STATUS.CVS_UNINITIALIZED)
            {
                // now add the always selected blocks
                var alwaysDefaultedToModeToAdd = new Dictionary<uint, uint?>();
                // One dictionary is passed to both always-selected queries, so the RTM query sees
                // whatever the first call left in it.
                var alwaysOnBlocks = _baseFluenceControl.GetAlwaysSelectedBlocks(alwaysDefaultedToModeToAdd);
                alwaysOnBlocks.ForEach(item => _genericCalViewController.AddGroup(item));

                // if rtm is also to be filled
                if (null != _rtmSpecView)
                {
                    var alwaysOnRtmBlocks = _baseFluenceControl.GetAlwaysSelectedRTMBlocks(alwaysDefaultedToModeToAdd);
                    alwaysOnRtmBlocks.ForEach(item => _rtmSpecView.AddActiveBlock(item));
                }
            }

            // Set after every successful fill, which also replaces an earlier CVS_UNSAVED_DATA.
            _calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
            return updateResult;
        }

        /// <summary>
        /// Rebuilds the bound version list from name and version pairs in the map's enumeration
        /// order.
        /// </summary>
        private void UpdateInterfaceVersionsFromPayload(Dictionary<string, uint> interfaceIdToVerMap)
        {
            _interfaceAliasLibVersionsList.Clear();

            foreach (var aliasVers in interfaceIdToVerMap)
            {
                _interfaceAliasLibVersionsList.Add(new InterfaceNameVersion(aliasVers.Key, aliasVers.Value));
            }
        }

        /// <summary>
        /// Serializes mode element 0 to XML and reloads it into an XmlDocument, because
        /// SetModeXmlElement takes an XmlNode along with the numeric mode value.
        /// </summary>
        private void UpdateModeFlagsViewModel(IParamDefinition iParamDef)
        {
            // first the mode value
            int val = ConverterUtils.ConvertIDStrToInt32((iParamDef.ElementsList[0] as IConfigElement).GetValue());

            XElement xmlElement;

            var dummyDoc = new XmlDocument();

            var modeElement = iParamDef.ElementsList[0];

            modeElement.GenerateXml(out xmlElement);
            dummyDoc.LoadXml(xmlElement.ToString());
            // XElement.ToString emits no XML declaration, so FirstChild is the mode element
            // itself.
            var xmlNode = dummyDoc.FirstChild;

            _modeControl.SetModeXmlElement(xmlNode, val);
            dummyDoc.RemoveAll();
        }

        /// <summary>
        /// Element 0 drives the checkbox: any nonzero value, e.g. "0x1", checks it and zero
        /// unchecks it.
        /// </summary>
        private void UpdateEnableCheckBoxStatus(IParamDefinition iParamDef)
        {
            int ret;
            // Raised around the assignment so EnableCheckBox_Changed returns early and a load is
            // not reported as an edit.
            _ignoreDataChangedEvents = true;
            ret = ConverterUtils.ConvertIDStrToInt32((iParamDef.ElementsList[0] as IConfigElement).GetValue());

            m_fluenceEnableCheckBox.IsChecked = !(ret == 0);
            _ignoreDataChangedEvents = false;
        }

        /// <summary>
        /// The enable parameter is merged in only when the generic controller succeeds; if that
        /// merge fails, the result becomes an error while the map keeps the generic entries.
        /// </summary>
        public FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            var result = new FPResult();
            // Replaced by the out argument on the next line.
            PID_DataMap = new Dictionary<uint, byte[]>();
            result = _genericCalViewController.GetPayloadFromView(out PID_DataMap);
            if (result.Code == FPResult.ERROR_CODE.SUCCESS)
            {
                if (false == GetPayloadFromSpecView(ref PID_DataMap))
                {
                    result.SetResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "Unable to get mode/flag parameters.");
                }
            }

            return result;
        }

        /// <summary>
        /// Regenerates the enable parameter's payload from its definition, which
        /// EnableCheckBox_Changed keeps current; the indexer overwrites any entry the generic
        /// controller already supplied.
        /// </summary>
        internal bool GetPayloadFromSpecView(ref Dictionary<uint, byte[]> PID_DataMap)
        {
            bool result = true;
            byte[] Payload = null;

            foreach (var iParamDef in _moduledefinition.ParamDefinitions)
            {
                if (iParamDef.ParamId == Constants.PARAM_ID_VOICE_MOD_ENABLE)
                {
                    if (iParamDef.GeneratePayload(out Payload))
                    {
                        PID_DataMap[iParamDef.ParamId] = Payload;
                    }
                    else
                    {
                        result = false;
                    }
                }
            }

            return result;
        }


        // stores how much view has loaded some data
        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            CALVIEW_STATUS localStatus;

            // Reports whichever status has the greater integer value, this view's own on a tie;
            // the FPResult always comes from the generic controller.
            var result = _genericCalViewController.GetCalibrationViewStatus(out localStatus);
            if ((int)localStatus > (int)_calViewStatus)
            {
                viewStatus = localStatus;
            }
            else
            {
                viewStatus = _calViewStatus;
            }

            return result;
        }

        /// <summary>
        /// Moving off CVS_UNINITIALIZED also stops later fills from seeding the always-selected
        /// blocks again.
        /// </summary>
        public void SetDataComplete()
        {
            _calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
            _genericCalViewController.SetDataComplete();
        }

        /// <summary>
        /// Supplies no persist data; the out value is always null.
        /// </summary>
        public FPResult GetUIPersistData(out Byte[] uiPersistData)
        {
            var result = new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.SUCCESS, "");
            uiPersistData = null;
            return result;
        }

        #endregion

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Interaction logic implementation

        /// <summary>
        /// Order matters here: InitializeComponent must run before InititlizeViewCompents, which
        /// fills XAML content controls, and the fields must be set first because that method reads
        /// the module definition, RTM flag, interface map, indices and definitions manager.
        /// </summary>
        public FluenceSpecView(IFPH_DefinitionsManager definitionsManagerHandle, IModuleDefinition moduledefinition, Utils utilsInstance, CALIBRATION_MODE calMode, Dictionary<CALTABLE_INDEX, uint> indices, IFeaturePluginHost featurePluginHost, Dictionary<uint, XmlNode> interfaceIdToDefMap, bool isRTMSupported)
        {
            _calViewStatus = CALVIEW_STATUS.CVS_UNINITIALIZED;
            // Initialize the xaml components
            InitializeComponent();
            // Bindings to IsLibVersionsVisible and InterfaceAliasLibVersionsList resolve against
            // this control.
            DataContext = this;

            // initialze the handlers
            _definitionsManagerHandle = definitionsManagerHandle;
            _moduledefinition = moduledefinition;
            _utilsInstance = utilsInstance;
            _calMode = calMode;
            _indices = indices;
            _isRTMSupported = isRTMSupported;
            _interfaceIdToDefMap = interfaceIdToDefMap;
            InititlizeViewCompents(utilsInstance, calMode, featurePluginHost);

            // Created after InititlizeViewCompents but before any payload fill, which is the first
            // point that uses it.
            _interfaceAliasLibVersionsList = new ObservableCollection<InterfaceNameVersion>();

            // The owning window can be found only once the control is loaded, so the Closed
            // handler is attached here.
            Loaded += (s, e) =>
                {
                    var parentWindow = System.Windows.Window.GetWindow(this);

                    if (null != parentWindow)
                    {
                        parentWindow.Closed += OnParentWindowClosed;
                    }
                };
        }

        /// <summary>
        /// When the owning window closes, the RTM graphs are cleared.
        /// </summary>
        void OnParentWindowClosed(object sender, EventArgs e)
        {
            if (null != _rtmSpecView)
            {
                //stop the timer in RTM_SpecView
                _rtmSpecView.ClearGraphs();
            }
        }

        /// <summary>
        /// Builds the child controls and wires each one's change event back to this view.
        /// </summary>
        private void InititlizeViewCompents(Utils utilsInstance, CALIBRATION_MODE calMode, IFeaturePluginHost featurePluginHost)
        {
            #region Fluence Topology view

            _baseFluenceControl = GetFluenceTopologyControl(_moduledefinition.ModuleId, this);
            _baseFluenceControl.OnBlockCheckChanged += OnFluenceBlockCheckChanged;
            m_userCtlContent.Content = _baseFluenceControl;

            #endregion Fluence Topology view

            // Library versions are shown only in CM_RTCRTM mode; Hidden keeps their layout space
            // otherwise.
            if (calMode == CALIBRATION_MODE.CM_RTCRTM)
            {
                _isLibVersionsVisible = Visibility.Visible;
            }
            else
            {
                _isLibVersionsVisible = Visibility.Hidden;
            }

            #region Fluence Mode Control
            _modeControl =  new Views.ModeControl(_moduledefinition.ModuleId, this);
            _modeControl.OnModeValueModified += OnModeOrFlagValueModified;

            modeContentControl.Content = _modeControl;

            #endregion Fluence Mode Control

            #region Fluence Flags Control

            _flagsControl = new Views.FlagsControl(utilsInstance, _moduledefinition.ModuleId, this);
            _flagsControl.OnAnyFlagValueModified += OnModeOrFlagValueModified;

            flagsContentControl.Content = _flagsControl;
            // The flags control is built and wired but starts collapsed.
            flagsContentControl.Visibility = System.Windows.Visibility.Collapsed;

            #endregion Fluence Flags Control


            // The generic tree is built as a flat view over the same module definition.
            _genericCalViewController = new GenericCalViewExController(_moduledefinition, 
            _definitionsManagerHandle, calMode, GenericControls.GenericTreeViewEx.TREE_VIEW_TYPE.FLAT);
            
            _genericCalViewController.OnCalibrationDataModified += GenericCalView_OnCalibrationDataModified;

            // The RTM tab exists only in CM_RTCRTM mode and only when RTM is supported.
            if (CALIBRATION_MODE.CM_RTCRTM == calMode && _isRTMSupported)
            {
                bool rtmLoggingSupport = false;
                // Logging support depends only on whether RTM_LOGGING_PARAM appears as a key in
                // the interface definition map.
                if (_interfaceIdToDefMap != null  && _interfaceIdToDefMap.ContainsKey(RTM_LOGGING_PARAM))
                {
                    rtmLoggingSupport = true;
                }


                _rtmSpecView = new TuningTool.RTM_SpecView(
                    _moduledefinition.ModuleId,
                    featurePluginHost.hDSPRealtimeTuning,
                    _definitionsManagerHandle, false, _indices, rtmLoggingSupport);
                tuningContentControl.Content = _rtmSpecView;

                _rtmSpecView.RecordingStoppedEvent += OnRtmRecordingStopped;
                _rtmSpecView.RecordingStartedEvent += OnRecordingStartedEvent;
            }
        }

        /// <summary>
        /// When recording starts, removes the tab at index 1, the RTM settings tab added by
        /// OnRtmRecordingStopped; the count check covers the case where none was added.
        /// </summary>
        void OnRecordingStartedEvent(object sender, EventArgs e)
        {
            if (genericTreeViewContentControl.Items.Count > 1)
            {
                genericTreeViewContentControl.Items.RemoveAt(1);
            }
        }

        /// <summary>
        /// Each stop creates a new settings window, registers it with the RTM view and appends it
        /// as a tab.
        /// </summary>
        void OnRtmRecordingStopped(object sender, EventArgs e)
        {
            //add new grid
            RTM_SettingsWindowV2 rtmSettingView = new RTM_SettingsWindowV2();
            _rtmSpecView.AddRtmSettingsWindow(rtmSettingView);
            genericTreeViewContentControl.Items.Add(new TabItem()
            {
                Content = rtmSettingView,
                Header = "RTM Setting",
            });
        }

        /// <summary>
        /// Marks unsaved data first; the payload sent out comes from the generic controller alone
        /// and is fetched only when someone is subscribed.
        /// </summary>
        private void RaiseCalibrationDataModifiedEvent()
        {
            _calViewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;

            if (OnCalibrationDataModified != null)
            {
                Dictionary<uint, byte[]> PID_DataMap;
                _genericCalViewController.GetPayloadFromView(out PID_DataMap);
                OnCalibrationDataModified(this, PID_DataMap);
            }
        }

        /// <summary>
        /// Detaches the mode, flag, block and generic controller handlers, then disposes the
        /// generic controller.
        /// </summary>
        public void Dispose()
        {
            _modeControl.OnModeValueModified -= OnModeOrFlagValueModified;
            _flagsControl.OnAnyFlagValueModified -= OnModeOrFlagValueModified;
            _baseFluenceControl.OnBlockCheckChanged -= OnFluenceBlockCheckChanged;

            _genericCalViewController.OnCalibrationDataModified -= GenericCalView_OnCalibrationDataModified;
            _genericCalViewController.Dispose();
        }

        /// <summary>
        /// Both mode and flag edits land here: the first global parameter found gets the mode
        /// control's text in element 0, its payload is regenerated and pushed into the generic
        /// tree, and a modified event follows; nothing happens when no global parameter exists.
        /// </summary>
        private void OnModeOrFlagValueModified()
        {
            var paramList = _moduledefinition.ParamDefinitions as List<IParamDefinition>;

            var paramDef = paramList.Find(pd => pd.ParamId == Constants.PARAM_ID_FLUENCE_EF_GLOBAL || pd.ParamId == Constants.PARAM_ID_FLUENCE_BS_GLOBAL || pd.ParamId == Constants.PARAM_ID_FLUENCE_PRO_VC_GLOBAL || pd.ParamId == Constants.PARAM_ID_FLUENCE_PRO_VR_GLOBAL || pd.ParamId == Constants.PARAM_ID_FLUENCE_SM_GLOBAL || pd.ParamId == Constants.PARAM_ID_SMECNS_V2_GLOBAL || pd.ParamId == Constants.PARAM_ID_SM_FLUENCE_SB_GLOBAL || pd.ParamId == Constants.PARAM_ID_MM_FLUENCE_SB_GLOBAL);
            if (null != paramDef)
            {
                if (paramDef.ElementsList.Count > 0)
                {
                    (paramDef.ElementsList[0] as IConfigElement).SetValue(_modeControl.ModeValueText);
                }
                byte[] PayLoad = null;
                paramDef.GeneratePayload(out PayLoad);

                var dataMap = new Dictionary<uint, byte[]>();
                dataMap.Add(paramDef.ParamId, PayLoad);
                // Pushing the new payload keeps the generic tree showing the same value as the
                // mode control.
                _genericCalViewController.UpdatePayloadToView(dataMap);
                RaiseCalibrationDataModifiedEvent();
            }
        }

        /// <summary>
        /// Forwards the generic controller's edit with this view as sender, so the host sees only
        /// the spec view.
        /// </summary>
        void GenericCalView_OnCalibrationDataModified(ICalViewController calViewController, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            if (OnCalibrationDataModified != null)
            {
                OnCalibrationDataModified(this, interfaceIdToPayloadMap);
            }
        }

        /// <summary>
        /// Block names double as group names in the generic tree and as active block names in the
        /// RTM view.
        /// </summary>
        private void OnFluenceBlockCheckChanged(string blockName, bool isChecked)
        {
            // to add/remove the groups in generic tree view
            if (isChecked)
            {
                _genericCalViewController.AddGroup(blockName);

                if (null != _rtmSpecView)
                {
                    _rtmSpecView.AddActiveBlock(blockName);
                }
            }
            else
            {
                _genericCalViewController.RemoveGroup(blockName);

                if (null != _rtmSpecView)
                {
                    _rtmSpecView.RemoveActiveBlock(blockName);
                }
            }
        }

        private void EnableCheckBox_Changed(object sender, RoutedEventArgs e)
        {
            // to avoid the bubbling to CASeparateSendToOEMView EventHandler
            e.Handled = true;

            // Skips the update while UpdateEnableCheckBoxStatus is setting the checkbox from a
            // payload.
            if (_ignoreDataChangedEvents == true)
                return;

            var checkBox = sender as CheckBox;

            if (null != checkBox)
            {
                foreach (var iParamDef in _moduledefinition.ParamDefinitions)
                {
                    if (iParamDef.ParamId == Constants.PARAM_ID_VOICE_MOD_ENABLE)
                    {
                        if (iParamDef.ElementsList.Count > 0)
                        {
                            // An indeterminate IsChecked (null) is treated as unchecked and writes
                            // "0x0".
                            if (true == checkBox.IsChecked)
                            {
                                (iParamDef.ElementsList[0] as IConfigElement).SetValue("0x1");
                            }
                            else
                            {
                                (iParamDef.ElementsList[0] as IConfigElement).SetValue("0x0");
                            }
                        }
                        // Raised for the enable parameter even when it has no elements to update.
                        RaiseCalibrationDataModifiedEvent();
                    }
                }
            }
        }

        /// <summary>
        /// The header names the action the next click will perform.
        /// </summary>
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            Expander expander = sender as Expander;
            expander.Header = "Collapse Topology View";
        }

        /// <summary>
        /// The header names the action the next click will perform.
        /// </summary>
        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            Expander expander = sender as Expander;
            expander.Header = "Expand Topology View";
        }

        #endregion

        /// <summary>
        /// Maps a module id to its topology control: the two Pro variants share one control, the SM
        /// V2 control gets no tooltip provider, and any other id returns null.
        /// </summary>
        private BaseTopologyUserCtl GetFluenceTopologyControl(uint moduleId, IToolTipProvider toolTipProvider)
        {
            switch (moduleId)
            {
                #region SM NS EC Pro module

                case Constants.MODULE_ID_FLUENCE_SM_V2:
                    {
                        return new obviro.mm.avt.FP_FluenceV9.CalibrationView.Views.SMECNSV2_FV7_UserCtl();
                    }


                #endregion

                #region TMEF module

                case Constants.MODULE_ID_FLUENCE_EF:
                    {
                        return new Views.Fluence_TMEF_UserCtl(toolTipProvider);
                    }

                #endregion

                #region DMBS module

                case Constants.MODULE_ID_FLUENCE_BS:
                    {
                        return new Views.Fluence_DMBS_UserCtl(toolTipProvider);
                    }

                #endregion

                #region QM and QM tablet modules

                case Constants.MODULE_ID_FLUENCE_PRO_VC:
                case Constants.MODULE_ID_FLUENCE_PRO_VR:
                    {
                        return new Views.FluencePro_QM_UserCtl(toolTipProvider);
                    }

                #endregion

                #region SM Pro EC module

                case Constants.MODULE_ID_FLUENCE_SM:
                    {
                        return new Views.FluenceSM_UserCtl(toolTipProvider); 
                    }

                #endregion

                #region SM SB Pro module

                case Constants.MODULE_ID_SM_FLUENCE_SB:
                    {
                        return new Views.Fluence_SM_SB_BlockViewUserCtl(toolTipProvider);
                    }

                #endregion

                #region MM SB Pro module

                case Constants.MODULE_ID_MM_FLUENCE_SB:
                    {
                        return new Views.Fluence_MM_SB_BlockViewUserCtl(toolTipProvider);
                    }

                #endregion

            }

            return null;
        }

        /// <summary>
        ///  Implementation of IHelpWindowToolTipProvider
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public string GetToolTip(string keyword)
        {
            //Prefix the keyword with the module Name like Fluence.SM_NS_EC_PRO
            keyword = _moduledefinition.ModuleName + "." + keyword;
            // The lookup key is the module-name-prefixed keyword, and that same prefixed keyword
            // is the fallback when no Utils instance was provided.
            if (null != _utilsInstance)
            {
                return _utilsInstance.GetToolTipText(keyword);
            }
            else
            {
                return keyword;
            }
        }
    }
}
