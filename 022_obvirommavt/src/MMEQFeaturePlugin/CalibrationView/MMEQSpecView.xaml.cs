/*
 * A WPF user control that shows the calibration view for an EQ module by combining a generic
 * parameter tree (GenericCalViewExController) with a block-diagram control (MMEQ_UserCtl), and
 * ends with a small name/version holder. The constructor stores its inputs and then
 * InitializeViewComponents looks up the module definition, builds both parts and wires their
 * events. Payloads from the host go to the tree, and outside offline/online modes also to the
 * block control as statistics. Checking a block adds a tree group, while checking "PEQ" opens a
 * modal EQ dialog whose applied or accepted values are pushed into the tree, the host and the data
 * enumerator. _calViewStatus is shared by these paths and merged with the tree's own status when
 * the host asks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GenericControls.GenericTreeViewEx;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.MMEQFeaturePlugin.CalibrationView.Views;
using obviro.mm.avt.OBPM_Controls.KymeraUserControl;
using obviro.mm.avt.FluenceCustomControls.Views;
using obviro.mm.avt.Diagnostics.Logging;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using obviro.mm.avt.GenericControls.Utility;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.OBPM_Controls;
using obviro.mm.avt.OBPM_Controls.EQView;
using System.Windows.Forms;
using System.ComponentModel;

namespace obviro.mm.avt.MMEQFeaturePlugin.CalibrationView
{
    /// <summary>
    /// Interaction logic for MMEQSpecView.xaml
    /// </summary>
    internal partial class MMEQSpecView : System.Windows.Controls.UserControl, ICalViewController, INotifyPropertyChanged
    {
        #region members
        private GenericControls.Utility.XmlParser.Utils _utilsInstance;
        private CALIBRATION_MODE _calMode;
        private uint _moduleId;
        private List<uint> _pids;
        private BaseKymeraUserCtl _baseKymeraUserCtrl;
        private GenericCalViewExController _genericCalViewExController;
        private Dictionary<uint, XmlNode> _interfaceIdToDefMap;
        private string _moduleName;
        /// <summary>
        /// Starts uninitialized; GetCalibrationViewStatus compares it with the tree's status by
        /// enum order, so the order of CALVIEW_STATUS values matters.
        /// </summary>
        private CALVIEW_STATUS _calViewStatus = CALVIEW_STATUS.CVS_UNINITIALIZED;
        private IFeaturePluginHost _ifph;
        private string _LOGTAG = "MM_EQ_SPECVIEW";
        /// <summary>
        /// Filled through the out parameter of GetModuleDefinition in InitializeViewComponents;
        /// GetCVCControl and the PEQ handler read its ParamDefinitions.
        /// </summary>
        private IModuleDefinition _moduleDefinition = null;
        /// <summary>
        /// Set only through SetCalViewHolderInfo; EqualizerApplyButtonClick tells it that data is
        /// complete after a successful write.
        /// </summary>
        private ICalViewsHolder _calviewHolder;
        #endregion
        #region public... UI events
        /// <summary>
        /// Raised with this control as sender, even when the change came from the inner tree
        /// controller.
        /// </summary>
        public event Action<ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified;
#endregion
        #region Public Methods
        /// <summary>
        /// Re-places the tree's view into the content host on each call and returns this whole
        /// control, so the host shows the tree and block diagram together.
        /// </summary>
        public System.Windows.Controls.Control GetCalibrationView()
        {
            genericTreeViewContentControl.Content = _genericCalViewExController.GetCalibrationView();
            return this;
        }

        /// <summary>
        /// Gives an empty keyword for every point.
        /// </summary>
        public string GetHelpKeywordAtPoint(int x, int y)
        {
            return "";
        }
        /// <summary>
        /// In offline and online modes the map is only calibration data for the tree. In any other
        /// mode it also carries statistics: the tree is updated only when the map has more than one
        /// entry, and the block control always receives it.
        /// </summary>
        public FPResult UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            FPResult result = new FPResult();
            if (_calMode == CALIBRATION_MODE.CM_OFFLINE || _calMode == CALIBRATION_MODE.CM_ONLINE)
            {
                result = _genericCalViewExController.UpdatePayloadToView(interfaceIdToPayloadMap);
                _calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
            }
            else
            {
                if (interfaceIdToPayloadMap.Count() > 1)
                {
                    result = _genericCalViewExController.UpdatePayloadToView(interfaceIdToPayloadMap);
                    _calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
                }
                // Update the toggle switch and only if Current Mode has changed, update background
                int prevModeValue = _baseKymeraUserCtrl.GetCurModeValue();
                _baseKymeraUserCtrl.UpdateStatisticPayloadToView(_moduleId, interfaceIdToPayloadMap);
                int newModeValue = _baseKymeraUserCtrl.GetCurModeValue();
                // Redraws block backgrounds only on a mode change; for example a mode value going
                // from 1 to 2 redraws, while 2 staying 2 does not.
                if (prevModeValue != newModeValue)
                {
                    _baseKymeraUserCtrl.UpdateBtnBlockBackGround();
                }

            }
            return result;
        }
        /// <summary>
        /// Delegates entirely to the tree controller; the returned map holds the values currently
        /// shown in the tree.
        /// </summary>
        public FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            return _genericCalViewExController.GetPayloadFromView(out PID_DataMap);
        }
        /// <summary>
        /// Reports whichever of the tree's status and this control's status has the higher enum
        /// value, while the FPResult comes only from the tree controller.
        /// </summary>
        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            CALVIEW_STATUS localViewStatus;
            FPResult result = _genericCalViewExController.GetCalibrationViewStatus(out localViewStatus);
            if (localViewStatus > _calViewStatus)
            {
                viewStatus = localViewStatus;
            }
            else
            {
                viewStatus = _calViewStatus;
            }
            return result;
        }
        public void SetDataComplete()
        {
            _genericCalViewExController.SetDataComplete();
            // Marks this control initialized too, so a stale unsaved state here does not outrank
            // the tree's status.
            _calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
        }

        #endregion
        #region members and consturctors
        /// <summary>
        /// Subscribers supply the UI persist data (the stored preset information) on request;
        /// GetUIPersistData and the PEQ handler raise this event.
        /// </summary>
        public delegate FPResult Delegate_GetUIPersistData(out byte[] data);
        public event Delegate_GetUIPersistData SpecView_GetUIPersistData;
        /// <summary>
        /// Subscribers store the UI persist data; raised by the PEQ handler after the dialog
        /// changed presets.
        /// </summary>
        public delegate FPResult Delegate_SetUIPersistData(byte[] data);
        public event Delegate_SetUIPersistData SpecView_SetUIPersistData;
        /// <summary>
        /// Returns a new default FPResult whatever the subscriber returned; only the out data comes
        /// from the handler.
        /// </summary>
        public FPResult GetUIPersistData(out byte[] uiPersistData)
        {
            SpecView_GetUIPersistData(out uiPersistData);
            return new FPResult();
        }
        public MMEQSpecView(GenericControls.Utility.XmlParser.Utils utilsInstance, CALIBRATION_MODE calMode, IFeaturePluginHost featurePluginHost, Dictionary<uint, XmlNode> interfaceIdToDefMap, string moduleName, uint moduleId, List<uint> pids, IXmlDefinitionsDatabase xmlDefinitionDatabase)
        {
            // Must run first so the named content controls from the XAML exist before
            // InitializeViewComponents fills them.
            InitializeComponent();

            _ifph = featurePluginHost;
            _interfaceIdToDefMap = interfaceIdToDefMap;

            _moduleName = moduleName;
            // Binds the XAML against this control's own members.
            this.DataContext = this;

            _utilsInstance = utilsInstance;
            _calMode = calMode;
            _moduleId = moduleId;
            _pids = pids;
            // Runs last because it reads _moduleId and _calMode from the fields set above rather
            // than from its parameters.
            InitializeViewComponents(utilsInstance, calMode, featurePluginHost, interfaceIdToDefMap, xmlDefinitionDatabase);
        }

        //Initialize the class members
        private void InitializeViewComponents(GenericControls.Utility.XmlParser.Utils utilsInstance, CALIBRATION_MODE calMode, IFeaturePluginHost featurePluginHost, Dictionary<uint, XmlNode> interfaceIdToDefMap, IXmlDefinitionsDatabase xmlDefinitionDatabase)
        {
            // The tree controller is created only when the lookup succeeds and returns a
            // definition; its TREE_VIEW_TYPE is FLAT.
            if (featurePluginHost.hDefinitionsManager.GetModuleDefinition(_moduleId, out _moduleDefinition).Code == FPResult.ERROR_CODE.SUCCESS)
            {
                if (_moduleDefinition != null)
                {
                    _genericCalViewExController = new GenericCalViewExController(_moduleDefinition, featurePluginHost.hDefinitionsManager, calMode, TREE_VIEW_TYPE.FLAT);
                    // Tree changes are forwarded to this control's subscribers through
                    // GenericCalView_OnCalibrationDataModified.
                    _genericCalViewExController.OnCalibrationDataModified += GenericCalView_OnCalibrationDataModified;
                }
            }

            //CVC Block Creation
            _baseKymeraUserCtrl = GetCVCControl(_moduleId);
            // Block checks either add or remove tree groups or open the EQ dialog; see
            // OnCVCBlockCheckChanged.
            _baseKymeraUserCtrl.OnBlockCheckChanged += new BlockCheckChangedEventHandler(OnCVCBlockCheckChanged);

            m_userCtlContent.Content = _baseKymeraUserCtrl;
            ((MMEQ_UserCtl)_baseKymeraUserCtrl).eventSourceSinkTerminalLabelClick += new Action<string>(OnSourceSinkTerminalLabelClick);

            // Override controls are set up only in RTCRTM mode and only when the block control
            // asks for them; their messages reach the enumerator through OnOverrideControlMessage.
            if (calMode == CALIBRATION_MODE.CM_RTCRTM)
            {
                bool bDisplay = _baseKymeraUserCtrl.GetOverrideCtrlDisplayStatus();
                if (bDisplay == true)
                {
                    Dictionary<string, Dictionary<string, ushort>> Controls;
                    Dictionary<string, ushort> Capabilities;
                    _ifph.hQCCDataEnumerator.GetControls(_moduleId, out Controls, out Capabilities);
                    _baseKymeraUserCtrl.InitializeOverrideControls(_moduleId, Controls, Capabilities, new Action<uint, string, string>(this.OnOverrideControlMessage));
                }
            }
            // Terminal names and their sources are read in RTCRTM and online modes only, so
            // offline views get no terminal labels.
            if (calMode == CALIBRATION_MODE.CM_RTCRTM
               || calMode == CALIBRATION_MODE.CM_ONLINE)
            {
                List<string> terminalNames;
                List<string> fedFrom;
                _ifph.hQCCDataEnumerator.ReadTerminalInfo(_moduleId, out terminalNames, out fedFrom);

                MMEQ_UserCtl _MMEQ_UserCtrl = (MMEQ_UserCtl)_baseKymeraUserCtrl;
                _MMEQ_UserCtrl.UpdateTerminalInfos(terminalNames, fedFrom);
            }
            // Blocks the block control always keeps selected get their tree groups added up front,
            // and only while this view is still uninitialized.
            List<string> alwaysSeelctdBlocks = _baseKymeraUserCtrl.GetAlwaysSelectedBlocks(null);
            if (_calViewStatus == CALVIEW_STATUS.CVS_UNINITIALIZED)
            {
                alwaysSeelctdBlocks.ForEach(item => _genericCalViewExController.AddGroup(item));
            }
        }
        /// <summary>
        /// Passes an override control name and value straight to the data enumerator for the given
        /// module.
        /// </summary>
        public void OnOverrideControlMessage(uint moduleId, string Control, string Value)
        {
            _ifph.hQCCDataEnumerator.ControlMessage(moduleId, Control, Value);
        }
        /// <summary>
        /// Marks unsaved data first, then, only if someone listens, reads the full current payload
        /// from the tree and raises the event with it.
        /// </summary>
        private void RaiseCalibrationDataModifiedEvent()
        {
            _calViewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
            if (OnCalibrationDataModified != null)
            {
                Dictionary<uint, byte[]> interfacedIdToPayloadMap;
                _genericCalViewExController.GetPayloadFromView(out interfacedIdToPayloadMap);
                OnCalibrationDataModified(this, interfacedIdToPayloadMap);
            }
        }

        #endregion

        /// <summary>
        /// Releases the block control's toggle buttons and unsubscribes every handler added during
        /// initialization; removing a new delegate instance works because delegates compare by
        /// target and method.
        /// </summary>
        public void Dispose()
        {
            _baseKymeraUserCtrl.ClearToggleButtonArrayInfo();
            _baseKymeraUserCtrl.OnBlockCheckChanged -= new BlockCheckChangedEventHandler(OnCVCBlockCheckChanged);
            _genericCalViewExController.OnCalibrationDataModified -= new Action<ICalViewController, Dictionary<uint, byte[]>>(GenericCalView_OnCalibrationDataModified);
            ((MMEQ_UserCtl)_baseKymeraUserCtrl).eventSourceSinkTerminalLabelClick -= new Action<string>(OnSourceSinkTerminalLabelClick);
            ((MMEQ_UserCtl)_baseKymeraUserCtrl).Dispose();
            _genericCalViewExController.Dispose();
        }

        /// <summary>
        /// Called when Equalization Mode got modified
        /// Raise OnCalibrationDataModified event if there is any
        /// handler.
        /// </summary>
        private void OnModeOrFlagValueModified()
        {
            RaiseCalibrationDataModifiedEvent();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised only when a handler is attached; the name identifies the changed bound property.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Acts only on labels containing "OP:" whose first comma-separated part contains it, and
        /// opens the capability view only when the extracted id contains "0x".
        /// </summary>
        private void OnSourceSinkTerminalLabelClick(string terminalText)
        {
            string strOPREF_ID = "OP:";
            if (terminalText.Contains(strOPREF_ID))
            {
                string[] strArrSplit = terminalText.Split(',');
                if ((strArrSplit.Count() > 0) && strArrSplit[0].Contains(strOPREF_ID))
                {
                    //The first part will contain the OPREF_ID & Terminal Number
                    int nColonIndex = terminalText.IndexOf(':');
                    // Takes exactly six characters after the first colon. For example,
                    // "OP:0x4001,3" gives "0x4001". If fewer than six characters follow that
                    // colon, all of them are taken.
                    string strOPREF_IDString = terminalText.Substring(nColonIndex + 1, Math.Min(6, terminalText.Length - nColonIndex - 1));
                    if (strOPREF_IDString.Contains("0x"))
                    {
                        _ifph.hQCCDataEnumerator.ShowCapabilityView(strOPREF_IDString);
                    }
                }
            }
        }

        /// <summary>
        /// Re-raises the tree's change with this control as sender instead of the tree controller.
        /// </summary>
        private void GenericCalView_OnCalibrationDataModified(ICalViewController calViewController, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            if (OnCalibrationDataModified != null)
            {
                OnCalibrationDataModified(this, interfaceIdToPayloadMap);
            }
        }
        /// <summary>
        /// Handles the EQ dialog's apply button while the dialog is still open: if anyone listens
        /// it notifies the host, updates the tree, then writes the map to the data enumerator. It
        /// returns true only when that write succeeds and a holder exists to be told the data is
        /// complete.
        /// </summary>
        private bool EqualizerApplyButtonClick(Dictionary<uint, byte[]> pid_Map)
        {
            bool result = false;
            if (OnCalibrationDataModified != null)
            {
                // Set to unsaved before the write and reset to initialized only if the write
                // succeeds, so a failed write leaves unsaved data reported.
                _calViewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
                GenericCalView_OnCalibrationDataModified(this, pid_Map);
                FPResult fpResult = new FPResult();
                fpResult = _genericCalViewExController.UpdatePayloadToView(pid_Map);
                // The write is addressed by module id alone, with the table given as NONE.
                Dictionary<CALTABLE_INDEX, uint> indices = new Dictionary<CALTABLE_INDEX, uint> { { CALTABLE_INDEX.MODULE, _moduleId } };
                ACDB_CALTABLE dummy = ACDB_CALTABLE.NONE;
                fpResult = _ifph.hACDBDataEnumerator.SetCalData(dummy, indices, pid_Map);
                if (fpResult.Code == FPResult.ERROR_CODE.SUCCESS)
                {
                    _calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
                    if (_calviewHolder != null)
                    {
                        ICalViewControl tempCalviewHolder = _calviewHolder;
                        if (tempCalviewHolder != null)
                        {
                            tempCalviewHolder.SetDataComplete(true, "");
                            result = true;
                        }
                    }
                }
                else
                {
                    // A failed write is only logged; the result stays false.
                    Logger.Instance.Log(Diagnostics.Logging.LogMsgTypes.Error, _LOGTAG, "Error in setting parameters for Equalizer during apply button click");
                }
            }
            return result;
        }
        /// <summary>
        /// Called when Block Gets checked/unchecked.
        /// </summary>
        private void OnCVCBlockCheckChanged(string blockName, bool isChecked)
        {
            // Stays 8000 for every module other than the two listed below; used only for the PEQ
            // dialog.
            int samplingRate = 8000;
            if (isChecked)
            {
                switch (blockName)
                {
                    // The PEQ block opens the EQ dialog instead of adding a tree group.
                    case "PEQ":
                        switch (_moduleId)
                        {
                            // If the capability is a post-processor, it may have a higher sampling rate 
                            // set the sampling rate 48k for the capability which is a post processor
                            case Constants.MODULE_ID_MM_EQ:
                            case Constants.MODULE_ID_MM_EQ_DOWNLOAD:
                                samplingRate = 48000;
                                break;
                            default:
                                break;
                        }

                        (_baseKymeraUserCtrl).UpdateFormBlockforSelection("Equalizer");
                        uint parmId;
                        // Parameter id is the module id plus 0x133000, e.g. module id 0x10 gives
                        // 0x133010.
                        parmId = _moduleId + 0x133000u;

                        // Null when the definition has no parameter with that id; passed to the
                        // dialog as is.
                        IParamDefinition pd = _moduleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamId == parmId);
                        Dictionary<uint, byte[]> PID_payLoadMap = null;
                        // The dialog starts from the values currently shown in the tree.
                        GetPayloadFromView(out PID_payLoadMap);
                        byte[] uiPersistentData;
                        SpecView_GetUIPersistData(out uiPersistentData);
                        Dictionary<string, string[]> hardcodedPresets = LoadHardcodePresets();
                        EQSpecView dlgEQView = new EQSpecView(PID_payLoadMap, samplingRate, false, 10, pd);

                        // Lets applied values be written immediately while the modal dialog is
                        // still open.
                        dlgEQView.OnEqApplyButtonClicked += new EQApplyButtonEventHandler(EqualizerApplyButtonClick);
                        dlgEQView.SetPresetInfo(uiPersistentData, hardcodedPresets);
                        //Show the popup dialog window. If 'OK' Save changes  else revert back to the previous values
                        // Also set the preset value
                        DialogResult dr = dlgEQView.ShowDialog();
                        // On OK the tree is updated only if the dialog reports changes and someone
                        // listens; the host is notified and unsaved is set only when that update
                        // succeeds. Cancel pushes nothing, though earlier apply clicks have
                        // already been written.
                        if (dr == System.Windows.Forms.DialogResult.OK)
                        {
                            bool dataModified = dlgEQView.GetDataModifiedStatus();
                            if (dataModified && OnCalibrationDataModified != null)
                            {
                                FPResult fpResultNew = _genericCalViewExController.UpdatePayloadToView(dlgEQView.pid_Map);
                                if (fpResultNew.Code == FPResult.ERROR_CODE.SUCCESS)
                                {
                                    GenericCalView_OnCalibrationDataModified(this, dlgEQView.pid_Map);
                                    _calViewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
                                }
                            }
                        }

                        // Preset changes are persisted whatever the dialog result was; the message
                        // is logged at Error level.
                        if (dlgEQView.PresetModified)
                        {
                            FPResult fpResult = SpecView_SetUIPersistData(dlgEQView.m_uiPersistData);
                            Logger.Instance.Log(Diagnostics.Logging.LogMsgTypes.Error, _LOGTAG, "Preset modified for Capability " + _moduleName);
                        }

                        // Detaches the apply handler once the dialog has closed, then disables the
                        // EQ control on the block diagram.
                        dlgEQView.OnEqApplyButtonClicked -= new EQApplyButtonEventHandler(EqualizerApplyButtonClick);
                        ((MMEQ_UserCtl)_baseKymeraUserCtrl).DisableEQCtrl();
                        break;
                    default:
                        // Any other checked block shows its parameter group in the tree.
                        _genericCalViewExController.AddGroup(blockName);
                        break;
                }//end case blockname
            }
            else
            {
                // Unchecking removes the group by name for any block, PEQ included.
                _genericCalViewExController.RemoveGroup(blockName);
            }
        }

#region UI_Events
        //Event function in context with the Expander control
        // Label changes
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            Expander expander = sender as Expander;
            // The header text tells the user the action the next click will do.
            expander.Header = "Collapse Specialized View";
        }
        //Event function in context with the Expander control
        // Label changes
        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            Expander expander = sender as Expander;
            expander.Header = "Expand Specialized View";
        }
#endregion      
#region Block and preset creation methods

        /// <summary>
        /// Builds the block control with the statistics parameter at module id plus 0x134000, e.g.
        /// 0x10 gives 0x134010; that parameter is null when absent. _moduleDefinition must already
        /// be set.
        /// </summary>
        private BaseKymeraUserCtl GetCVCControl(uint moduleId)
        {
            IParamDefinition pd = null;
            uint statId;
            statId = moduleId + 0x134000u;

            pd = _moduleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamId == statId);

            return new MMEQ_UserCtl(_calMode, pd);
        }

        /// <summary>
        /// Create a dictionary in the following format for hardcoded presets
        /// Eg:Key: Low Boost
        ///       Value: A string array with values in the same order as the payload structure.
        ///               string[] payload = new string[] {"0x00000000", "0x00000000", "0x00000005", "0x00000000","0x0000000D", "0x0010E000",
        ///                                               "0x00300000", "0x00CCCCCD", "0x0000000D", "0x001EB000", "0x00100000","0x00CCCCCD",
        ///                                               "0x0000000D", "0x0037E000", "0x00000000", "0x00CCCCCD", "0x0000000D", "0x0067A000",
        ///                                                "0x00000000", "0x00CCCCCD", "0x0000000D", "0x00B94000","0x00000000", "0x00CCCCCD" };
        ///          Parameter values from hardcoded presets are expected to be in the same order as the parameter values in xml Payload Structure
        /// </summary>
        private Dictionary<string, string[]> LoadHardcodePresets()
        {
            // Builds a new dictionary on each call. The arrays differ in length (24, 8, 12, 24 and
            // 24 entries); the dialog receives them through SetPresetInfo.
            return new Dictionary<string, string[]>
           {{"Low Boost",new string[] {"0x00000000", "0x00000000", "0x00000005", "0x00000000","0x0000000D", "0x0010E000",
                                        "0x00300000", "0x00CCCCCD", "0x0000000D", "0x001EB000", "0x00100000", "0x00CCCCCD",
                                        "0x0000000D", "0x0037E000", "0x00000000", "0x00CCCCCD", "0x0000000D", "0x0067A000",
                                        "0x00000000", "0x00CCCCCD", "0x0000000D", "0x00B94000","0x00000000", "0x00CCCCCD" }},
          {"Mid Softener",new string[] {"0x00000000", "0x00000000", "0x00000001", "0x00000000","0x0000000D", "0x004E2000",
                                        "0xFFA00000", "0x02800000" }},
          {"Gentle High Boost",new string[] {"0x00000000", "0x00000000", "0x00000002", "0x00000000","0x0000000D", "0x0065C000",
                                        "0xFFF00000", "0x00CCCCCD", "0x0000000D", "0x00B94000","0x00300000", "0x00CCCCCD" }},
           {"V Curve",new string[] {"0x00000000", "0x00000000", "0x00000005", "0x00000000","0x0000000D", "0x0010E000",
                                        "0x00300000", "0x00CCCCCD", "0x0000000D", "0x001EB000", "0x00100000", "0x00CCCCCD",
                                        "0x0000000D", "0x0037E000", "0xFFE00000", "0x00CCCCCD", "0x0000000D", "0x0067A000",
                                        "0x00100000", "0x00CCCCCD", "0x0000000D", "0x00B94000","0x00300000", "0x00CCCCCD" }},
           {"5 Stage Graphic EQ",new string[] {"0x00000000", "0x00000000", "0x00000005", "0x00000000","0x0000000D", "0x00020000",
                                        "0x00000000", "0x00B504F4", "0x0000000D", "0x00040000", "0x00000000", "0x00B504F4",
                                        "0x0000000D", "0x0007D000", "0x00000000", "0x00B504F4", "0x0000000D", "0x000FA000",
                                        "0x00000000", "0x00B504F4", "0x0000000D", "0x001F4000","0x00000000", "0x00B504F4" }}};
        }
#endregion
        #region calviewholder
        /// <summary>
        /// Stores the holder used later by EqualizerApplyButtonClick; until this is called, a
        /// successful apply still returns false.
        /// </summary>
        public void SetCalViewHolderInfo(ICalViewsHolder calview)
        {
            _calviewHolder = calview;
        }

        #endregion
    }

    /// <summary>
    /// Immutable pair of an interface alias and version, both set only in the constructor.
    /// </summary>
    internal class InterfaceNameVersion
    {
        //The name of the interface for which the payload is being constructed
        private string _aliasName;
        public string AliasName
        {
            get { return _aliasName; }
        }
        //The version of the interface for which the payload is being constructed
        private uint _version;
        /// <summary>
        /// Formats as hex with at least four digits, e.g. 258 gives "0x0102", and 0x12345 gives
        /// "0x12345".
        /// </summary>
        public string Version
        {
            get { return "0x" + _version.ToString("X4"); }
        }
        public InterfaceNameVersion(string aliasName, uint version)
        {
            _aliasName = aliasName;
            _version = version;
        }

    }

}
