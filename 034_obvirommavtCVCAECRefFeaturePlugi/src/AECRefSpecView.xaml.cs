/*
 * Assembles a calibration view for one module from three parts: a generic tree-view editor built
 * from the module definition, a block-diagram user control, and a mode control. The parts exchange
 * payloads through the host. Payloads from the host come in through UpdatePayloadToView and are
 * handed to the generic controller and the mode control. Edits from the generic view, from mode
 * toggles or from the equalizer dialog are raised through OnCalibrationDataModified, and the view
 * status becomes unsaved. Toggling a block in the diagram adds or removes the matching group in
 * the generic view; the EQ and PEQ blocks open a modal equalizer dialog instead. The constructor
 * must finish InitializeViewComponents before other members are used, because most of them
 * dereference the controllers it creates, and Dispose detaches the handlers it attached.
 */
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GenericControls;
using obviro.mm.avt.GenericControls.GenericTreeViewEx;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.OBPM_Controls.EQView;
using obviro.mm.avt.OBPM_Controls.KymeraUserControl;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml.Linq;
using System.Xml.XPath;


namespace obviro.mm.avt.CVCAECRefFeaturePlugin.CalibrationView
{
    public partial class AECRefSpecView : UserControl, ICalViewController, INotifyPropertyChanged
    {
        #region DELEGATES

        /// <summary>
        /// Signature of the handler the owner attaches to SpecView_GetUIPersistData; the view
        /// invokes it to read stored preset bytes for the equalizer dialog.
        /// </summary>
        public delegate FPResult Delegate_GetUIPersistData(out byte[] data);
        /// <summary>
        /// Signature of the handler for SpecView_SetUIPersistData, which is invoked with the
        /// equalizer dialog's preset bytes after its presets change.
        /// </summary>
        public delegate FPResult Delegate_SetUIPersistData(byte[] data);

        #endregion

        #region PRIVATE_VARIABLES
        /// <summary>
        /// Logging Tag
        /// </summary>
        private const string _LOGTAG = "AECREF_SPECVIEW";

        /// <summary>
        /// Index of the navigation view column
        /// </summary>
        private int NAVIGATIONVIEW_COLUMN = 0;

        /// <summary>
        /// Utils instance
        /// </summary>
        private Utils _utilsInstance;

        /// <summary>
        /// Calibration mode
        /// </summary>
        private CALIBRATION_MODE _calMode;

        /// <summary>
        /// Data view XML element
        /// </summary>
        private XElement _dataViewXmlElement = null;
        /// <summary>
        /// Module id used to fetch the module definition and to derive parameter ids: base plus
        /// 0x133000 for the equalizer dialog's definition and base plus 0x134000 for the user
        /// control's definition.
        /// </summary>
        private uint _moduleId;

        /// <summary>
        /// List of PIDs
        /// </summary>
        private List<uint> _pids;

        /// <summary>
        /// Status kept by this view in addition to the generic controller's own status. Local edits
        /// set it to CVS_UNSAVED_DATA, and SetDataComplete or a clean payload load sets it back to
        /// CVS_INITIALIZED.
        /// </summary>
        private CALVIEW_STATUS _calViewStatus = CALVIEW_STATUS.CVS_UNINITIALIZED;

        /// <summary>
        /// Created by GetCVCControl, which always builds an AECRefUserControl, so the casts to that
        /// type elsewhere in this class hold.
        /// </summary>
        private BaseKymeraUserCtl _baseKymeraUserCtrl;
        /// <summary>
        /// Holds the configuration (mode) word. Its text value is written back into the parameter
        /// payload in RaiseCalibrationDataModifiedEvent.
        /// </summary>
        private ModeControl _modeControl;
        public event Delegate_SetUIPersistData SpecView_SetUIPersistData;
        public event Delegate_GetUIPersistData SpecView_GetUIPersistData;
        /// <summary>
        /// Stays null when the module definition lookup fails, and the initialization that follows
        /// then throws; the constructor catches and logs that exception.
        /// </summary>
        private GenericCalViewExController _genericCalViewExController;
        private Dictionary<uint, System.Xml.XmlNode> _interfaceIdToDefMap;
        private string _moduleName;
        private IFeaturePluginHost _ifph;
        private IModuleDefinition _moduleDefinition;
        /// <summary>
        /// Last mode value pushed to the block diagram. It starts at 0, so only the first online
        /// payload update pushes the fixed value 1.
        /// </summary>
        private int curModeTempValue;
        /// <summary>
        /// Maps a tree group name to a block tag; filled by GetBitConfigInfo. EnableTabGroupsItems
        /// looks it up by key, and OnModeOrFlagValueModified searches it by value.
        /// </summary>
        private Dictionary<string, string> _mapBlockNameBitmask;
        /// <summary>
        /// Advanced checkbox and tree view taken from the generic view's visual tree in
        /// InitializeViewComponents.
        /// </summary>
        private CheckBox m_SpecViewAdvChkBox;
        private TreeView m_SpecViewTreeViewCtrl;
        /// <summary>
        /// Row of gridModeControlGenView hidden at the end of initialization; it is never assigned,
        /// so it keeps the default 0.
        /// </summary>
        private int modeControlRowIndex;
        /// <summary>
        /// Byte offset of the configuration word inside the parameter payload, for example 12 when
        /// the config element is at index 3.
        /// </summary>
        private int _modeConfigIndexItem;
        /// <summary>
        /// Set through SetCalViewHolderInfo; used only after a successful equalizer apply to report
        /// that the data is complete.
        /// </summary>
        private ICalViewsHolder _calviewHolder = null;
        
        #endregion

        #region PUBLIC_EVENTS
        /// <summary>
        /// Event to notify the listerners for the calibration data modified.
        /// </summary>
        public event Action<ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified;

        /// <summary>
        /// Property changed event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// SpecView Constructor
        /// </summary>
        /// <param name="utilsInstance"></param>
        /// <param name="calMode"></param>
        /// <param name="featurePluginHost"></param>
        /// <param name="interfaceIdToDefMap"></param>
        /// <param name="xmlDefinitionDatabase"></param>
        public AECRefSpecView(Utils utilsInstance, CALIBRATION_MODE calMode, IFeaturePluginHost featurePluginHost,
            Dictionary<uint, System.Xml.XmlNode> interfaceIdToDefMap,
            string moduleName,uint moduleId,List<uint> pids,
            IXmlDefinitionsDatabase xmlDefinitionDatabase)
        {
            // Must run first so that the content controls named in the XAML exist before they are
            // filled below.
            InitializeComponent();
            _ifph = featurePluginHost;
            _interfaceIdToDefMap = interfaceIdToDefMap;
            _moduleName = moduleName;
            // Points the XAML bindings at this control's own properties, whose changes are
            // announced through RaisePropertyChanged.
            this.DataContext = this;
            _utilsInstance = utilsInstance;
            _calMode = calMode;
            _moduleId = moduleId;
            _pids = pids;

            // Any initialization failure is only logged, so the control is still created, but with
            // some controllers left null.
            try
            {
                InitializeViewComponents(utilsInstance, calMode, featurePluginHost, interfaceIdToDefMap, xmlDefinitionDatabase);
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _LOGTAG, "Exception during initalizing AEC REF Spec view " + e.ToString());
            }
        }

        #endregion

        #region ICALVIEWCONTROLLER_FUNCTIONS

        /// <summary>
        /// Hosts the generic tree view inside this control and returns the whole composite, not the
        /// tree view on its own.
        /// </summary>
        public Control GetCalibrationView()
        {
            genericTreeViewContentControl.Content = _genericCalViewExController.GetCalibrationView();
            return this;
        }

        /// <summary>
        /// No help keywords are offered: the result is empty for every point.
        /// </summary>
        public string GetHelpKeywordAtPoint(int x, int y)
        {
            return "";
        }

        /// <summary>
        /// Offline, every payload goes to the generic view and the mode control. Online, these two
        /// are updated only when the map holds more than one interface; statistics are always
        /// forwarded to the block diagram.
        /// </summary>
        public FPResult UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            FPResult result = new FPResult();
            if (_calMode == CALIBRATION_MODE.CM_OFFLINE)
            {
                result = _genericCalViewExController.UpdatePayloadToView(interfaceIdToPayloadMap);
                if (_modeControl != null)
                {
                    _modeControl.UpdateModeValue(interfaceIdToPayloadMap);
                }
            }
            else
            {
                if (interfaceIdToPayloadMap.Count() > 1)
                {
                    result = _genericCalViewExController.UpdatePayloadToView(interfaceIdToPayloadMap);
                    if (_modeControl != null)
                    {
                        _modeControl.UpdateModeValue(interfaceIdToPayloadMap);
                    }
                }
                _baseKymeraUserCtrl.UpdateStatisticPayloadToView(_moduleId, interfaceIdToPayloadMap);

                // Mode value is fixed at 1. Because curModeTempValue starts at 0, the block
                // diagram is updated only on the first online payload after construction.
                int curModeValue = 1;
                if (curModeTempValue != curModeValue)
                {
                    curModeTempValue = curModeValue;
                    _baseKymeraUserCtrl.SetCurModeValue(curModeValue);
                    _baseKymeraUserCtrl.UpdateBtnBlockBackGround();
                }
            }

            // Keeps an unsaved status so that incoming data cannot hide local edits that have not
            // been saved.
            if (_calViewStatus != CALVIEW_STATUS.CVS_UNSAVED_DATA)
            {
                _calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
            }
            return result;
        }

        /// <summary>
        /// The payload comes entirely from the generic controller; the mode word is already inside
        /// it after any mode edit.
        /// </summary>
        public FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            return _genericCalViewExController.GetPayloadFromView(out PID_DataMap);
        }

        /// <summary>
        /// Reports whichever of the two statuses has the larger enum value, so that a local unsaved
        /// edit is not lost when the generic view reports a lower status.
        /// </summary>
        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            CALVIEW_STATUS genericViewStatus;
            FPResult result = _genericCalViewExController.GetCalibrationViewStatus(out genericViewStatus);
            if (genericViewStatus > _calViewStatus)
            {
                viewStatus = genericViewStatus;
            }
            else
            {
                viewStatus = _calViewStatus;
            }
            return result;
        }

        /// <summary>
        /// Clears the dirty state in the generic view, the mode control and this view. The mode
        /// control must already exist.
        /// </summary>
        public void SetDataComplete()
        {
            _genericCalViewExController.SetDataComplete();
            _modeControl.SetDataComplete();
            _calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
        }

        /// <summary>
        /// Fills the output from the attached handler and returns a new FPResult no matter what the
        /// handler did.
        /// </summary>
        public FPResult GetUIPersistData(out byte[] uiPersistData)
        {
            SpecView_GetUIPersistData(out uiPersistData);
            return new FPResult();
        }

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region INIT FUNCTIONS

        /// <summary>
        /// The steps run in this order: build the generic controller, then the user control (which
        /// needs _moduleDefinition), then the mode control and its config XML, then terminal info,
        /// then the references into the generic view's tree.
        /// </summary>
        private void InitializeViewComponents(Utils utilsInstance, CALIBRATION_MODE calMode, IFeaturePluginHost featurePluginHost,
            Dictionary<uint, System.Xml.XmlNode> interfaceIdToDefMap, IXmlDefinitionsDatabase xmlDefinitionDatabase)
        {
            //Module definition
            if (featurePluginHost.hDefinitionsManager.GetModuleDefinition(_moduleId, out _moduleDefinition).Code == FPResult.ERROR_CODE.SUCCESS && _moduleDefinition != null)
            {
                //UI GEnerator
                _genericCalViewExController = new GenericCalViewExController(_moduleDefinition, featurePluginHost.hDefinitionsManager, calMode, TREE_VIEW_TYPE.FLAT);
                // Generic-view edits are re-raised with this view as the sender.
                _genericCalViewExController.OnCalibrationDataModified += GenericCalView_OnCalibrationDataModified;
            }

            //User Control
            _baseKymeraUserCtrl = GetCVCControl(_moduleId);
            // Block toggles in the diagram drive adding and removing groups and opening the
            // equalizer dialog.
            _baseKymeraUserCtrl.OnBlockCheckChanged += this.OnCVCBlockCheckChanged;
            // The cast keeps the content non-null because GetCVCControl always returns an
            // AECRefUserControl.
            m_userCtlContent.Content = _baseKymeraUserCtrl as AECRefUserControl;

            //Mode Control
            _modeControl = new ModeControl(_moduleId);
            // Mode toggles write the mode word into the payload and enable or disable tree groups.
            _modeControl.OnModeValueModified += OnModeOrFlagValueModified;
            modeContentControl.Content = _modeControl;

            // Builds the mode XML only once, from the first element of the "Parameters" definition
            // whose name contains "CONFIG". If either one is missing, the mode control gets no XML
            // and the byte offset stays 0.
            if (_dataViewXmlElement == null)
            {
                IParamDefinition paramDefinition = _moduleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamName == "Parameters");
                if (paramDefinition != null)
                {
                    IConfigElement configElement = paramDefinition.ElementsList.FirstOrDefault(item => ((IConfigElement)item).Name.Contains("CONFIG")) as IConfigElement;
                    if (configElement != null)
                    {
                        // The generated XML and the element's default value string together set up
                        // the mode control's display.
                        configElement.GenerateXml(out _dataViewXmlElement);
                        string defaultValue = configElement.GetDefaultValueStr(null);
                        _modeControl.SetModeXmlElement(_dataViewXmlElement, defaultValue);

                        // Index of the element within ElementsList; for example, index 3 gives the
                        // byte offset 12 below.
                        int configIndex = paramDefinition.ElementsList.IndexOf(configElement);
                        _modeControl.SetConfigIndex(configIndex);
                        // Byte offset of the configuration word (4 bytes per element) for the write-back.
                        _modeConfigIndexItem = configIndex * 4;
                    }
                }
            }


            (_baseKymeraUserCtrl as AECRefUserControl).eventSourceSinkTerminalLabelClick += OnSourceSinkTerminalLabelClick;
            // The override display status is requested only when the view is connected online.
            if (_calMode == CALIBRATION_MODE.CM_ONLINE)
            {
                _baseKymeraUserCtrl.GetOverrideCtrlDisplayStatus();
            }
            //To get terminal information
            if ((_calMode == CALIBRATION_MODE.CM_ONLINE) || (_calMode == CALIBRATION_MODE.CM_OFFLINE))
            {
                // Terminal info is read for both online and offline modes; any other calibration
                // mode leaves the terminal labels unset.
                List<string> areaDefinitionString = new List<string>();
                List<string> areaDimensionInfo = new List<string>();
                _ifph.hQCCDataEnumerator.ReadTerminalInfo(_moduleId, out areaDefinitionString, out areaDimensionInfo);
                AECRefUserControl aecRefUserControl = _baseKymeraUserCtrl as AECRefUserControl;
                aecRefUserControl.UpdateTerminalInfos(areaDefinitionString, areaDimensionInfo);
            }
            // Advance Chkbox and Treeview control is used for enable/disable group item based on  respective 
            // toggle button click in view. Hence the reference is taken from Userview.
            Control control = _genericCalViewExController.GetCalibrationView();
            // Assumes this tree layout: the first child grid holds the advanced checkbox as its
            // first child, and the second child is the TreeView. If the content is not a Grid,
            // both references stay null.
            GenericTreeView genericTreeViewEx = (GenericTreeView)control;
            Grid grid = genericTreeViewEx.Content as Grid;
            if (grid != null)
            {
                UIElementCollection uIElementCollection = grid.Children;
                Grid secondgrid = uIElementCollection[0] as Grid;
                UIElementCollection firstgridchild = secondgrid.Children;
                m_SpecViewAdvChkBox = firstgridchild[0] as CheckBox;
                m_SpecViewAdvChkBox.Click += SpecView_AdvanceChkBox_click;
                m_SpecViewTreeViewCtrl = uIElementCollection[1] as TreeView;
            }

            //Hide the modecontrol display
            if (gridModeControlGenView.RowDefinitions.Count >= modeControlRowIndex)
            {
                // Collapses the mode-control row at start-up; DisplayModeControl later opens row 0
                // again when a Sidetone block is checked.
                gridModeControlGenView.RowDefinitions[modeControlRowIndex].Height = new GridLength(0);
            }
        }

        #endregion

        #region LOCAL_EVENTS

        /// <summary>
        /// onClick of Advance Chnk button - to enable/disable ALlow user defined tunings, Allow parameter Alias names.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SpecView_AdvanceChkBox_click(object sender, RoutedEventArgs e)
        {
            // The checkbox is read from the sender, but nothing else is done with it.
            CheckBox chkbox = (CheckBox)sender;
        }

        /// <summary>
        /// Passes an override control name and value for the given module straight to the host's
        /// data enumerator.
        /// </summary>
        public void OnOverrideControlMessage(uint moduleId, string Control, string Value)
        {
            _ifph.hQCCDataEnumerator.ControlMessage(moduleId, Control, Value);
        }

        /// <summary>
        /// Raises the calibration data modified event with the current payload.
        /// </summary>
        private void RaiseCalibrationDataModifiedEvent()
        {
            // Marks the view as unsaved before the listener check, so the status changes even when
            // nobody is subscribed.
            _calViewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
            if (OnCalibrationDataModified != null)
            {
                Dictionary<uint, byte[]> interfaceIdToDataMap;
                // Takes the current payload so that the mode word can be written into it.
                GetPayloadFromView(out interfaceIdToDataMap);

                List<uint> pids = interfaceIdToDataMap.Select(kvp => kvp.Key).ToList<uint>();

                // The mode text is parsed as a signed 32-bit value and reinterpreted as four
                // bytes.
                uint modeValue = (uint)ConverterUtils.ConvertStringToI32(_modeControl.ModeValueText);
                byte[] modeArray = ConverterUtils.ConvertUInt32ToByte(modeValue);

                //Update data in generic view.
                Dictionary<uint, byte[]> interfaceIdToPayloadMap = new Dictionary<uint, byte[]>();

                // Only the second interface id in enumeration order gets the mode word, at
                // _modeConfigIndexItem; with offset 12, bytes 12 to 15 are replaced. The array is
                // the same object held in interfaceIdToDataMap, so listeners also receive the
                // patched bytes.
                if (pids.Count > 1)
                {
                    byte[] parambyteArray = interfaceIdToDataMap[pids[1]];
                    Array.Copy(modeArray, 0, parambyteArray, _modeConfigIndexItem, 4);
                    // for modecontrol update generic view
                    interfaceIdToPayloadMap.Add(pids[1], parambyteArray);
                }
                //Update generic view
                _genericCalViewExController.UpdatePayloadToView(interfaceIdToPayloadMap);

                // To update tuning port
                OnCalibrationDataModified(this, interfaceIdToDataMap);
            }
        }

        #endregion

        #region PUBLIC_FUNCTIONS

        /// <summary>
        /// Detaches every handler attached during initialization, then disposes the user control
        /// and the generic controller. The call fails if initialization stopped partway.
        /// </summary>
        public void Dispose()
        {
            _baseKymeraUserCtrl.ClearToggleButtonArrayInfo();
            _modeControl.OnModeValueModified -= OnModeOrFlagValueModified;
            _baseKymeraUserCtrl.OnBlockCheckChanged -= this.OnCVCBlockCheckChanged;
            _genericCalViewExController.OnCalibrationDataModified -= GenericCalView_OnCalibrationDataModified;
            m_SpecViewAdvChkBox.Click -= SpecView_AdvanceChkBox_click;
            (_baseKymeraUserCtrl as AECRefUserControl).eventSourceSinkTerminalLabelClick -= OnSourceSinkTerminalLabelClick;
            (_baseKymeraUserCtrl as AECRefUserControl).Dispose();
            _genericCalViewExController.Dispose();
        }
              
        #endregion

        #region HANDLING_KYMERA_USER_CONTROL_EVENTS

        /// <summary>
        /// Raising the event already sets the unsaved status; the mapping then turns the button tag
        /// back into a tree group name so that the group can be enabled or disabled to match the
        /// toggle.
        /// </summary>
        private void OnModeOrFlagValueModified(string buttontag,bool checkValue)
        {
            RaiseCalibrationDataModifiedEvent();
            _calViewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
            // When no entry matches, FirstOrDefault on the dictionary yields a default pair whose
            // Key is null, so the group update is skipped.
            var mapping = _mapBlockNameBitmask.FirstOrDefault(item => item.Value == buttontag);
            if (mapping.Key != null)
            {
                ConfigUtilityFun.EnableGroupItem(m_SpecViewTreeViewCtrl, mapping.Key, checkValue);
            }
        }

        /// <summary>
        /// Forwards only while someone is subscribed, and replaces the sender with this view.
        /// </summary>
        private void GenericCalView_OnCalibrationDataModified(ICalViewController calViewController, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            if (OnCalibrationDataModified != null)
            {
                OnCalibrationDataModified(this, interfaceIdToPayloadMap);
            }
        }

        //Shows or hides the mode control row depending on the Sidetone block toggle state
        private void DisplayModeControl()
        {
            // Every toggle whose label contains "Sidetone" sets row 0 to the mode control's
            // MaxHeight when checked and to 0 otherwise; if several buttons match, the last one
            // wins.
            ToggleButton[] toggleButtonArray = null;
            toggleButtonArray = _baseKymeraUserCtrl.GetBlockBtnArray(); //get toggle button array from kymera usercontrol

            foreach (ToggleButton tb in toggleButtonArray)
            {
                string tbuttontag = tb.Content.ToString();
                if (tbuttontag.Contains("Sidetone"))
                {
                    if (tb.IsChecked.Value)
                    {
                        gridModeControlGenView.RowDefinitions[0].Height = new GridLength(_modeControl.MaxHeight);
                    }
                    else
                    {
                        gridModeControlGenView.RowDefinitions[0].Height = new GridLength(0);
                    }
                }
            }
        }
        #endregion

        #region EqualizerViewComponent

        /// <summary>
        /// Returns true only when a listener is attached, SetCalData succeeds and a view holder has
        /// been set; in all other cases it returns false.
        /// </summary>
        private bool EqualizerApplyButtonClick(System.Collections.Generic.Dictionary<uint, byte[]> pid_Map)
        {
            bool status = false;
            if (OnCalibrationDataModified != null)
            {
                _calViewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
                // Listeners are notified before the generic view is refreshed and before the data
                // is written to the device.
                GenericCalView_OnCalibrationDataModified(this, pid_Map);
                /* update the data in generic view */
                FPResult result = new FPResult();
                result = _genericCalViewExController.UpdatePayloadToView(pid_Map);

                /* Update the realtime calibration data */
                Dictionary<CALTABLE_INDEX, uint> ktInfoDict = new Dictionary<CALTABLE_INDEX, uint>() { 
                {CALTABLE_INDEX.MODULE, _moduleId }
                };
                // Writes to the NONE table, keyed only by this module id.
                ACDB_CALTABLE cal_table = ACDB_CALTABLE.NONE;
                result = _ifph.hACDBDataEnumerator.SetCalData(cal_table, ktInfoDict, pid_Map);
                if (result.Code == FPResult.ERROR_CODE.SUCCESS)
                {
                     _calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
                    if (_calviewHolder != null)
                    {
                        ICalViewControl cvc = _calviewHolder;
                        if (cvc != null)
                        {
                            cvc.SetDataComplete(true, "");
                            status = true;
                        }

                    }

                }
                else
                {
                    Logger.Instance.Log(LogMsgTypes.Error, _LOGTAG, "Error in setting parameters for Equalizer during apply button click");
                }

            }
            return status;
        }

        /// <summary>
        /// On Source/Skin terminal label click, the will be callback (Capablity view display).
        /// </summary>
        /// <param name="terminalText"></param>
        private void OnSourceSinkTerminalLabelClick(string terminalText)
        {
            string terminalPrefix = "OP:";
            if (terminalText.Contains(terminalPrefix))
            {
                string[] areaDefInfo = terminalText.Split(',');
                // Besides the check on the whole string, the first comma-separated field itself
                // must contain the prefix.
                if (areaDefInfo.Count() > 0 && areaDefInfo[0].Contains("OP:"))
                {
                    int position = terminalText.IndexOf(':');
                    // Takes the six characters after the first colon in the whole text. For
                    // example, "OP:0x00C8,..." gives "0x00C8". If fewer than six characters follow
                    // the colon, all of them are taken.
                    string capability_Id = terminalText.Substring(position + 1, Math.Min(6, terminalText.Length - position - 1));                    
                    // Only an id that contains a hexadecimal prefix opens the capability view.
                    if (capability_Id.Contains("0x"))
                    {
                        _ifph.hQCCDataEnumerator.ShowCapabilityView(capability_Id);
                    }
                }
            }
        }

        #endregion


        /// <summary>
        /// Handles a block check state change from the user control.
        /// </summary>
        /// <param name="blockName"></param>
        /// <param name="isChecked"></param>
        private void OnCVCBlockCheckChanged(string blockName, bool isChecked)
        {
            // The mode row is refreshed first on every toggle, whatever the block.
            DisplayModeControl();

            int sampleRate = 0;
            if (_calMode == CALIBRATION_MODE.CM_ONLINE)
            {
                // The sample rate is read from statistics only online; offline the dialog receives
                // 0.
                sampleRate = _baseKymeraUserCtrl.GetStatValue("IN_SAMPLERATE");
            }
            if (isChecked == true)
            {
                // EQ and PEQ open the equalizer dialog instead of adding a tree group; all other
                // blocks add or remove their group.
                if (blockName == "PEQ" || blockName == "EQ")
                {
                    _baseKymeraUserCtrl.UpdateFormBlockforSelection("EQ");
                    // Orientation 3 and the parameter definition for base id plus 0x133000 are
                    // passed to the dialog unchanged.
                    short presetOrientation = 3;
                    uint parmId = _moduleId + 0x133000u;
                    var paramDefinition = _moduleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamId == parmId);


                    Dictionary<uint, byte[]> interfaceIdToDataMap;
                    GetPayloadFromView(out interfaceIdToDataMap);

                    byte[] uiPersistData;
                    // Stored preset bytes are read here so that the dialog can offer them together
                    // with the built-in presets.
                    SpecView_GetUIPersistData(out uiPersistData);

                    /* Load preset data */
                    Dictionary<string, string[]> dummyPresetData = LoadHardcodePresets();

                    //launch calibration view
                    EQSpecView _eqCtrl = new EQSpecView(interfaceIdToDataMap, sampleRate, true, presetOrientation, paramDefinition);
                    _eqCtrl.SetPresetInfo(uiPersistData, dummyPresetData);
                    //Below event subscription is to call the data call back function
                    _eqCtrl.OnEqApplyButtonClicked += EqualizerApplyButtonClick;

                    // Modal call: this handler blocks until the dialog closes, while apply clicks
                    // inside it run EqualizerApplyButtonClick.
                    System.Windows.Forms.DialogResult dialogResult = _eqCtrl.ShowDialog();
                    if (dialogResult == System.Windows.Forms.DialogResult.OK)
                    {
                        // Only an OK result with modified data pushes the dialog's pid_Map into
                        // the generic view and, on success, notifies listeners.
                        bool dmodify = _eqCtrl.GetDataModifiedStatus();
                        if (dmodify == true)
                        {
                            //Update data in generic view.
                            if (OnCalibrationDataModified != null)
                            {
                                FPResult result = new FPResult();
                                result = _genericCalViewExController.UpdatePayloadToView(_eqCtrl.pid_Map);
                                if (result.Code == FPResult.ERROR_CODE.SUCCESS)
                                {
                                    GenericCalView_OnCalibrationDataModified(this, _eqCtrl.pid_Map);
                                    _calViewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
                                }
                            }
                        }
                    }

                    // Presets are stored whether the dialog ended with OK or not.
                    if (_eqCtrl.PresetModified)
                    {
                        SpecView_SetUIPersistData(_eqCtrl.m_uiPersistData);
                        Logger.Instance.Log(LogMsgTypes.Error, _LOGTAG, "Preset modified for Capability " + _moduleName);
                    }

                    // Detaches the apply handler so that the closed dialog no longer calls back
                    // into this view.
                    _eqCtrl.OnEqApplyButtonClicked -= EqualizerApplyButtonClick;

                    (_baseKymeraUserCtrl as AECRefUserControl).DisableEQCtrl();
                }
                else
                {
                    // After adding the group, the read-only state of its items is reapplied from
                    // the current toggles.
                    _genericCalViewExController.AddGroup(blockName);
                    EnableTabGroupsItems();
                }
            }
            else
            {
                // Unchecking a block removes its group; for EQ or PEQ this also happens, because
                // the branch above runs only on check.
                _genericCalViewExController.RemoveGroup(blockName);
            }
        }

        #region Event Handlerers

        /// <summary>
        /// Expander expanded event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            // Gives the navigation column a 100-pixel minimum while expanded; collapsing drops the
            // minimum back to 0.
            this.m_mainGrid.ColumnDefinitions[NAVIGATIONVIEW_COLUMN].MinWidth = 100;
            this.m_mainGrid.ColumnDefinitions[NAVIGATIONVIEW_COLUMN].Width = GridLength.Auto;
        }

        /// <summary>
        /// Expander Collapse event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            this.m_mainGrid.ColumnDefinitions[NAVIGATIONVIEW_COLUMN].MinWidth = 0;
            this.m_mainGrid.ColumnDefinitions[NAVIGATIONVIEW_COLUMN].Width = GridLength.Auto;
        }
        #endregion

        #region HANDLING_CCFW_CALSERVCE_EVENTS

        /// <summary>
        /// Builds the block-diagram control from the definition for base id plus 0x134000 and fills
        /// _mapBlockNameBitmask. It relies on _moduleDefinition already being set.
        /// </summary>
        BaseKymeraUserCtl GetCVCControl(uint moduleId)
        {
            IParamDefinition paramDefinition = null;
            BaseKymeraUserCtl kControl = null;
            uint statId = moduleId + 0x134000u;
            paramDefinition = _moduleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamId == statId);
            kControl = new AECRefUserControl(_calMode, paramDefinition);
            (kControl as AECRefUserControl).GetBitConfigInfo(out _mapBlockNameBitmask);
            return kControl;
        }


        #endregion

        /// <summary>
        /// Load hardcoded Preset for Equalizer
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string[]> LoadHardcodePresets()
        {
            // Two named presets, each an array of hex-formatted strings that is handed to the
            // equalizer dialog through SetPresetInfo; a new dictionary is built on every call.
            Dictionary<string, string[]> presetData = new Dictionary<string, string[]>() 
            {
                { "Low Pass", new string[] {"0x00008003" ,"0x00000001", "0x40000000", "0x373CEA25", "0x91862BB5", "0x373CEA25", "0x2FAE5F8F", "0x92BAB6FA", "0x3B6D165F", "0x8925D341", "0x3B6D165F", "0x372DF666", "0x89799CE8", "0x009A45A2", "0x01348B44", "0x009A45A2", "0x2FAE5F8F", "0x92BAB6FA", "0x00000001", "0x00000001", "0x00000001"} },
                { "Band Pass", new string[] {"0x00008003", "0x00000001", "0x40000000", "0x3B758A9D", "0x8914EAC5", "0x3B758A9D", "0x373DA9E8", "0x89677F72", "0x3B758A9D", "0x8914EAC5", "0x3B758A9D", "0x373DA9E8", "0x89677F72", "0x201CF79C", "0x4039EF38", "0x201CF79C", "0xEB794EE8", "0x14FA8F88", "0x00000001", "0x00000001", "0x00000000"} }
            };

            return presetData;
        }

        #region PRIVATE_FUNCTION

        /// <summary>
        /// Walks three levels of the tree. For each grandchild whose GroupName is in
        /// _mapBlockNameBitmask, its read-only state follows the mode control's toggle for the
        /// mapped tag. Any exception stops the walk and is logged.
        /// </summary>
        private void EnableTabGroupsItems()
        {
            try
            {
                string _blockValue = "";
                var _treeCtrl = m_SpecViewTreeViewCtrl as ItemsControl;
                if (_treeCtrl != null)
                {
                    foreach (object item in _treeCtrl.Items)
                    {
                        TreeViewItem _currentObj = _treeCtrl.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                        BaseTreeViewModel _groupItems = (BaseTreeViewModel)_currentObj.Header;
                        ObservableCollection<BaseTreeViewModel> _parentTreeNode = _groupItems.ChildNodes;
                        foreach (BaseTreeViewModel node in _parentTreeNode)
                        {
                            ObservableCollection<BaseTreeViewModel> _childNodes = node.ChildNodes;
                            foreach (BaseTreeViewModel _childnode in _childNodes)
                            {
                                string _groupName = _childnode.GroupName;
                                if (_mapBlockNameBitmask.ContainsKey(_groupName))
                                {
                                    _blockValue = _mapBlockNameBitmask[_groupName];
                                    var value = _modeControl.GetToggleBtnCheckStatus(_blockValue);
                                    _childnode.SetReadOnly(value);
                                }
                            }
                        }
                    }
                }                
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _LOGTAG, "Exception during Enable/disable group item in calibration view" + e.ToString());
            }
        }

        /// <summary>
        /// Keeps the holder so that a successful equalizer apply can report the data as complete.
        /// </summary>
        public void SetCalViewHolderInfo(ICalViewsHolder calview)
        {
            _calviewHolder = calview;
        }
        #endregion
    }
}
