/*
 * Builds and runs a calibration view for one volume module. It combines a generic tree-view
 * calibration controller, a block-diagram user control and a mode control inside one WPF user
 * control. The constructor looks up the module definition, builds the three parts and hooks their
 * events. Toggling a block either adds or removes its parameter group in the tree, or opens a
 * dialog for the aux mix, override volume or clipper settings. Mode changes write the mode word
 * into the second payload and raise OnCalibrationDataModified. The host pushes payloads in through
 * UpdatePayloadToView, and status merges the generic controller's status with this view's own.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml;
using System.Xml.Linq;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GenericControls;
using obviro.mm.avt.GenericControls.GenericTreeViewEx;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.GenericControls.Windows;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.OBPM_Controls.KymeraUserControl;
using obviro.mm.avt.CVC_VOLUME_FeaturePlugin.View.UserControls;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace obviro.mm.avt.CVC_VOLUME_FeaturePlugin.CalibrationView
{
    public partial class CVCVolumeSpecView : UserControl, ICalViewController, INotifyPropertyChanged
    {
        /// <summary>
        /// Selects the branches taken: online and RTCRTM read terminal info, and RTCRTM and offline
        /// pass every payload to the generic view.
        /// </summary>
        private CALIBRATION_MODE _calMode;
        /// <summary>
        /// Holds the XML generated from the CONFIG element for the mode control; it is still null
        /// when InitializeViewComponents runs, so that generation block runs there.
        /// </summary>
        private XElement _dataViewXmlNode;
        private IFeaturePluginHost featurePluginHost;
        private uint _moduleId;
        private GenericCalViewExController _genericCalViewExController;

        private Dictionary<uint, XmlNode> _interfaceIdToDefMap;
        /// <summary>
        /// Starts as unknown error until a payload update or SetDataComplete;
        /// GetCalibrationViewStatus compares it to the generic status by enum value.
        /// </summary>
        private CALVIEW_STATUS _calViewStatus = CALVIEW_STATUS.CVS_UNKNOWN_ERROR;
        private string _moduleName;

        private Utils _utilsInstance;
        CVCVOLUME_UserCtl _cvcVolumeCtrl;
        private ModeControl _modeControl;
        private IModuleDefinition _moduleDefinition;

        /// <summary>
        /// Index of the navigation column in m_mainGrid that the expander handlers resize.
        /// </summary>
        private int NAVIGATIONVIEW_COLUMN;

        private List<string> m_listInputTerminals;
        private List<string> m_listOutputTerminals;
        private string _LOGTAG = "CVC_VOLUME_SPEC_VIEW";
        /// <summary>
        /// Last mode value pushed to the volume control, compared so SetCurModeValue and the
        /// background refresh run only when the value changes.
        /// </summary>
        int curModeTempValue = 0;
        /// <summary>
        /// Maps tree group names to toggle-button tags; filled by GetVolumeControl and searched by
        /// value in OnModeOrFlagValueModified and by key in EnableTabGroupItems.
        /// </summary>
        private Dictionary<string, string> _mapBlockNameBitmask;
        /// <summary>
        /// Found by walking the generic tree view's layout in InitializeViewComponents; stays null
        /// if that view's content is not a Grid.
        /// </summary>
        private CheckBox m_SpecViewAdvChkBox;
        private TreeView m_SpecViewTreeViewCtrl;
        private int modeControlRowIndex;
        /// <summary>
        /// Zero until a CONFIG element is found; RaiseCalibrationDataModifiedEvent copies the mode
        /// word to this offset.
        /// </summary>
        private int _modeConfigIndexItem = 0;
        public CVCVolumeSpecView(Utils utilsInstance,
            CALIBRATION_MODE calMode,
            IFeaturePluginHost featurePluginHost,
            Dictionary<uint, XmlNode> interfaceIdToDefMap,
            string moduleName,
            uint moduleId,
            IXmlDefinitionsDatabase xmlDefinitionDatabase)
        {
            // Must run first so the XAML content controls exist before the sub-controls are placed
            // in them.
            this.InitializeComponent();

            _utilsInstance = utilsInstance;
            _calMode = calMode;
            this.featurePluginHost = featurePluginHost;
            _interfaceIdToDefMap = interfaceIdToDefMap;
            _moduleName = moduleName;
            _moduleId = moduleId;

            // Exceptions are logged and not rethrown, so the constructor returns even if only some
            // components were built.
            try
            {
                InitializeViewComponents(utilsInstance, calMode, featurePluginHost, interfaceIdToDefMap, xmlDefinitionDatabase);          
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _LOGTAG, "Exception during initalizing CVC Volume Spec view " + ex.ToString());
            }
        }

        public event Action<ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified;

        /// <summary>
        /// InitializeViewComponents
        /// </summary>
        /// <param name="utilsInstance"></param>
        /// <param name="calMode"></param>
        /// <param name="featurePluginHost"></param>
        /// <param name="interfaceIdToDefMap"></param>
        /// <param name="xmlDefinitionDatabase"></param>
        private void InitializeViewComponents(Utils utilsInstance, CALIBRATION_MODE calMode, IFeaturePluginHost featurePluginHost, Dictionary<uint, XmlNode> interfaceIdToDefMap, IXmlDefinitionsDatabase xmlDefinitionDatabase)
        {
            // The generic controller is created only when the lookup succeeds and returns a
            // definition.
            if (featurePluginHost.hDefinitionsManager.GetModuleDefinition(_moduleId, out _moduleDefinition).Code == FPResult.ERROR_CODE.SUCCESS && (_moduleDefinition != null))
            {
                _genericCalViewExController = new GenericCalViewExController(_moduleDefinition, featurePluginHost.hDefinitionsManager, calMode, GenericControls.GenericTreeViewEx.TREE_VIEW_TYPE.FLAT);
                _genericCalViewExController.OnCalibrationDataModified += GenericCalView_OnCalibrationDataModified;
            }

            // Reads _moduleDefinition and fills _mapBlockNameBitmask, so it has to follow the
            // lookup above.
            _cvcVolumeCtrl = GetVolumeControl(_moduleId);
            _cvcVolumeCtrl.OnBlockCheckChanged += OnCVCBlockCheckChanged;
            m_userCtlContent.Content = _cvcVolumeCtrl;
            _cvcVolumeCtrl.eventSourceSinkTerminalLabelClick += OnSourceSinkTerminalLabelClick;

            _modeControl = new ModeControl(_moduleId);
            _modeControl.OnModeValueModified += OnModeOrFlagValueModified;

            modeContentControl.Content = _modeControl;

            if (_dataViewXmlNode == null)
            {
                // Seeds the mode control from the first element whose name contains "CONFIG"
                // inside the "Parameters" definition, using its generated XML and default value.
                IParamDefinition configElement = _moduleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamName == "Parameters");
                if (configElement != null)
                {
                    IList<IBaseElement> elementsList = configElement.ElementsList;
                    string configelementName = "CONFIG";
                    // Each element is cast to IConfigurableElement to read its name; the "as" cast
                    // gives null if the match is not an IConfigElement, and then the mode control
                    // is not seeded.
                    IConfigElement configElementItem = (elementsList.FirstOrDefault(item => ((IConfigurableElement)item).Name.Contains(configelementName))) as IConfigElement;
                    if (configElementItem != null)
                    {
                        configElementItem.GenerateXml(out _dataViewXmlNode);
                        string defaultItem = configElementItem.GetDefaultValueStr(null);
                        _modeControl.SetModeXmlElement(_dataViewXmlNode, defaultItem);
                        int configIndex = configElement.ElementsList.IndexOf(configElementItem);
                        _modeControl.SetConfigIndex(configIndex);
                        // Byte offset of the configuration word (4 bytes per element) for the write-back.
                        _modeConfigIndexItem = configIndex * 4;
                    }

                }
            }

            // Terminal lists are read only in online and RTCRTM modes; the Override Volume dialog
            // later uses the output list's count.
            if (_calMode == CALIBRATION_MODE.CM_ONLINE || _calMode == CALIBRATION_MODE.CM_RTCRTM)
            {
                featurePluginHost.hQCCDataEnumerator.ReadTerminalInfo(_moduleId, out m_listInputTerminals, out m_listOutputTerminals);
                CVCVOLUME_UserCtl  tmpCvcVol = _cvcVolumeCtrl;
                tmpCvcVol.UpdateTerminalInfos(m_listInputTerminals, m_listOutputTerminals);
            }

            if (_calMode == CALIBRATION_MODE.CM_ONLINE || _calMode == CALIBRATION_MODE.CM_RTCRTM)
            {
                CVCVOLUME_UserCtl  tmpCvcVol = _cvcVolumeCtrl;

                // The override volume block is shown only in online mode and hidden in RTCRTM.
                if (_calMode == CALIBRATION_MODE.CM_ONLINE)
                {
                    tmpCvcVol.ShowOverrideVolumeBlock(true);
                }
                else
                {
                    tmpCvcVol.ShowOverrideVolumeBlock(false);
                }
            }

            // Walks the generic view's layout: the content Grid's first child is a Grid holding
            // the advanced check box first, and its second child is the TreeView.
            Control genericcontrolView = _genericCalViewExController.GetCalibrationView();
            GenericTreeView tmpgentreecontrol = (GenericTreeView)genericcontrolView;
            Grid maingrid = tmpgentreecontrol.Content as Grid;
            if (maingrid != null)
            {
                UIElementCollection maingridItems = maingrid.Children;
                Grid secondgrid = maingridItems[0] as Grid;
                UIElementCollection secondgridItems = secondgrid.Children;
                m_SpecViewAdvChkBox = secondgridItems[0] as CheckBox;
                m_SpecViewTreeViewCtrl = maingridItems[1] as TreeView;
            }
            // Collapses the mode-control row to zero height; DisplayModeControl later opens row 0
            // when Saturation Prevention is checked.
            if (gridModeControlGenView.RowDefinitions.Count >= modeControlRowIndex)
            {
                gridModeControlGenView.RowDefinitions[modeControlRowIndex].Height = new GridLength(0);
            }
        }

        /// <summary>
        /// Passes the control name and value straight to the host for the given module.
        /// </summary>
        public void OnOverrideControlMessage(uint moduleId, string Control, string Value)
        {
            featurePluginHost.hQCCDataEnumerator.ControlMessage(moduleId, Control, Value);
            
        }

        /// <summary>
        /// Only opens a capability view when the first comma-separated field contains "OP:". For
        /// example, "OP:0x00A5,..." takes the six characters after the first colon, "0x00A5".
        /// If fewer than six characters follow that colon, all of them are taken.
        /// </summary>
        private void OnSourceSinkTerminalLabelClick(string terminalText)
        {
            string opTerminalInfoText = "OP:";
            if (terminalText.Contains(opTerminalInfoText))
            {
                string[] starr = terminalText.Split(',');
                if (starr.Count() > 0)
                {
                    if (starr[0].Contains(opTerminalInfoText))
                    {
                        int index = terminalText.IndexOf(':');
                        string capabilityID = terminalText.Substring(index + 1, Math.Min(6, terminalText.Length - index - 1));
                        // For example, "OP:12345,..." yields "12345", which has no "0x", so no
                        // view is opened.
                        if (capabilityID.Contains("0x"))
                        {
                            featurePluginHost.hQCCDataEnumerator.ShowCapabilityView(capabilityID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// RaiseCalibrationDataModifiedEvent
        /// </summary>
        private void RaiseCalibrationDataModifiedEvent()
        {
            // The status becomes unsaved even when nobody is subscribed.
            _calViewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
            if (OnCalibrationDataModified != null)
            {
                Dictionary<uint, byte[]> pidToPayloadMap;
                // The mode text is parsed as a signed 32-bit value and cast to uint, which keeps
                // the bit pattern, then turned into 4 bytes.
                _genericCalViewExController.GetPayloadFromView(out pidToPayloadMap);
                List<uint> listPid = pidToPayloadMap.Select(kvp => kvp.Key).ToList();

                string modeValueText = _modeControl.ModeValueText;

                uint modeVal = (uint)ConverterUtils.ConvertStringToI32(modeValueText);
                byte[] modeValueByte = ConverterUtils.ConvertUInt32ToByte(modeVal);
                Dictionary<uint, byte[]> pidDataMap = new Dictionary<uint, byte[]>();
                // Writes the mode word only when the view returns at least two PIDs. Bytes go into
                // the second PID's array at _modeConfigIndexItem; config index 3 gives offset 12,
                // so bytes 12 to 15. Because that array is the one held in pidToPayloadMap, the
                // raised map carries the patched bytes too.
                if (listPid.Count > 1)
                {
                    byte[] uiPersistData = pidToPayloadMap[listPid[1]];
                    Array.Copy(modeValueByte, 0, uiPersistData, _modeConfigIndexItem, 4);
                    pidDataMap.Add(listPid[1], uiPersistData);
                }
                // Pushes only the patched PID back so the generic view shows the new mode word.
                _genericCalViewExController.UpdatePayloadToView(pidDataMap);
                OnCalibrationDataModified(this, pidToPayloadMap);
            }

        }

        /// <summary>
        /// Handlers are detached before the child controls are disposed, so no callbacks arrive
        /// during teardown.
        /// </summary>
        public void Dispose()
        {
            _cvcVolumeCtrl.ClearToggleButtonArrayInfo();
            _modeControl.OnModeValueModified -= OnModeOrFlagValueModified;
            _genericCalViewExController.OnCalibrationDataModified -= GenericCalView_OnCalibrationDataModified;
            _cvcVolumeCtrl.eventSourceSinkTerminalLabelClick -= OnSourceSinkTerminalLabelClick;
            _cvcVolumeCtrl.Dispose();
            _genericCalViewExController.Dispose();
        }

        /// <summary>
        /// Puts the generic tree view into this control's content area and returns the composite
        /// user control, not the bare tree.
        /// </summary>
        public Control GetCalibrationView()
        {
            this.genericTreeViewContentControl.Content=this._genericCalViewExController.GetCalibrationView();
            return this;
        }

        public string GetHelpKeywordAtPoint(int x, int y)
        {
            // No help keyword is given for any point.
            return "";
        }

        public FPResult UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            FPResult fpresult = new FPResult();

            try
            {
                // In RTCRTM and offline modes every map goes to the generic view and mode control.
                // In online mode they get it only when the map has more than one entry, but
                // statistics always go to the volume control.
                if (_calMode == CALIBRATION_MODE.CM_RTCRTM || _calMode == CALIBRATION_MODE.CM_OFFLINE)
                {
                    fpresult = _genericCalViewExController.UpdatePayloadToView(interfaceIdToPayloadMap);
                    if(_modeControl!=null)
                    {
                        _modeControl.UpdateModeValue(interfaceIdToPayloadMap);
                    }
                }
                else
                {
                    if (interfaceIdToPayloadMap.Count() > 1)
                    {
                        fpresult = _genericCalViewExController.UpdatePayloadToView(interfaceIdToPayloadMap);
                        if(_modeControl!=null)
                        {
                            _modeControl.UpdateModeValue(interfaceIdToPayloadMap);
                        }
                    }

                    _cvcVolumeCtrl.UpdateStatisticPayloadToView(_moduleId, interfaceIdToPayloadMap);

                    // Since curModeTempValue starts at 0, the value 1 is pushed only on the first
                    // online update; later updates skip this block.
                    int modeVal = 1;
                    if (curModeTempValue != modeVal)
                    {
                        curModeTempValue = modeVal;
                        _cvcVolumeCtrl.SetCurModeValue(modeVal);
                        _cvcVolumeCtrl.UpdateBtnBlockBackGround();
                    }
                }
                // Reached only without an exception; on failure the status stays as it was and the
                // default FPResult is returned.
                _calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _LOGTAG, "Exception during UpdatePayloadToView " + ex.ToString());
            }
            return fpresult;
        }

        public FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            return _genericCalViewExController.GetPayloadFromView(out PID_DataMap);
        }

        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            CALVIEW_STATUS genericViewStatus;
            FPResult result = _genericCalViewExController.GetCalibrationViewStatus(out genericViewStatus);

            // Returns whichever status has the higher enum value, so the more advanced of the two
            // states is reported.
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

        public void SetDataComplete()
        {
            _genericCalViewExController.SetDataComplete();
            _modeControl.SetDataComplete();
            // Marks the view initialized after both children are told the data is complete,
            // clearing any earlier unsaved state.
            _calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
        }

        public FPResult GetUIPersistData(out byte[] uiPersistData)
        {
            // Always reports an error with null data, so this view never supplies UI persist data.
            FPResult result = new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "");
            uiPersistData = null;

            return result;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));

        }

        private void OnModeOrFlagValueModified(string buttontag, bool checkValue)
        {
            // The raise step patches the mode word and notifies the host before the tree group is
            // enabled or disabled.
            RaiseCalibrationDataModifiedEvent();
            _calViewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
            var valdic = _mapBlockNameBitmask;

            // FirstOrDefault on the dictionary gives a pair with a null key when no tag matches,
            // and then the tree is left alone.
            KeyValuePair<string, string> iteminfo =valdic.FirstOrDefault(item => item.Value == buttontag);
            if (iteminfo.Key != null)
            {
                ConfigUtilityFun.EnableGroupItem(m_SpecViewTreeViewCtrl, iteminfo.Key, checkValue);
            }
        }
        /// <summary>
        /// Relays the generic controller's change with this view as sender, so the host sees the
        /// composite controller.
        /// </summary>
        private void GenericCalView_OnCalibrationDataModified(ICalViewController calViewController, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            if (OnCalibrationDataModified != null)
            {
                OnCalibrationDataModified(this, interfaceIdToPayloadMap);
            }
        }

        /// <summary>
        /// Call back method for Block control.
        /// </summary>
        /// <param name="blockName"></param>
        /// <param name="isChecked"></param>
        private void OnCVCBlockCheckChanged(string blockName, bool isChecked)
        {
            // Runs first so the mode-control row follows the Saturation Prevention button
            // whichever block was toggled.
            DisplayModeControl();
            IParamDefinition itemParmDef = null;

            if (isChecked)
            {
                // Matches by substring and in this order, so any name containing "AUX Mux" opens
                // the aux dialog before the other checks run.
                if (blockName.Contains("AUX Mux"))
                {
                    // The aux and clipper dialogs both edit the parameter at this offset from the
                    // module ID.
                    uint parmId = _moduleId + 0x133C00;
                    itemParmDef = _moduleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamId == parmId);
                    string itemValue;
                    Dictionary<uint, byte[]> pid_Map;
                    // Reads the current payloads, notifies the host, and parses that parameter's
                    // bytes into its definition so the dialog opens with the current values.
                    _genericCalViewExController.GetPayloadFromView(out pid_Map);
                    OnCalibrationDataModified(this, pid_Map);
                    itemParmDef.ParsePayload(pid_Map[itemParmDef.ParamId], out itemValue);

                    AuxRouteUC AuxMixerUCinstance = new AuxRouteUC(itemParmDef);
                    QCStyleDesignerWindow mywindow = new QCStyleDesignerWindow("Auxiliary Mix Dialog", AuxMixerUCinstance);
                    AuxMixerUCinstance.Window = mywindow;
                    bool? dialogResult = mywindow.ShowDialog();

                    // Changes are applied only when the dialog returns false, a subscriber exists
                    // and the dialog reports edits. The payload is then regenerated from the
                    // edited definition and sent for that one PID.
                    if ((dialogResult.HasValue && !dialogResult.Value) && (OnCalibrationDataModified != null) && (AuxMixerUCinstance.IsDataModified))
                    {
                        byte[] payloadData = null;
                        itemParmDef.GeneratePayload(out payloadData);

                        _calViewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
                        pid_Map.Clear();
                        pid_Map.Add(itemParmDef.ParamId, payloadData);
                        GenericCalView_OnCalibrationDataModified(this, pid_Map);
                        _genericCalViewExController.UpdatePayloadToView(pid_Map);
                    }
                    // The block button is reset to unchecked after the dialog, so it acts as a
                    // launcher, not a lasting toggle.
                    _cvcVolumeCtrl.ToggleAuxMixButton(false);
                }
                else if (blockName.Contains("Override Volume"))
                {
                    IParamDefinition objstatParmDef = _cvcVolumeCtrl.GetStatParamDefinition();
                    // The output terminal count comes from the list read only in online or RTCRTM
                    // mode.
                    var overrideVolumeObj = new OverrideVolumUC(8,objstatParmDef, m_listOutputTerminals.Count);
                    if (overrideVolumeObj != null)
                    {
                        // The control-message handler stays attached only while the modal dialog
                        // is open; CtrlMsgCommand forwards each command list to the host.
                        overrideVolumeObj.SetControlMsgEvent += CtrlMsgCommand;
                        overrideVolumeObj.ShowDialog();
                        overrideVolumeObj.SetControlMsgEvent -= CtrlMsgCommand;
                    }
                    _cvcVolumeCtrl.ToggleOverrideVolumeButton(false);
                }
                else if (blockName.Contains("Clipper"))
                {
                    _cvcVolumeCtrl.UpdateFormBlockforSelection("Clipper");
                    uint parmId = _moduleId + 0x133C00;
                    itemParmDef = _moduleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamId == parmId);
                    if (itemParmDef != null)
                    {
                        Dictionary<uint, byte[]> pid_Map = null;
                        GetPayloadFromView(out pid_Map);
                        HardClipperUC clipperDetails = new HardClipperUC(pid_Map, itemParmDef);
                        clipperDetails.ShowDialog();

                        if (OnCalibrationDataModified != null)
                        {
                            // The clipper dialog's returned map goes to the view, and the host is
                            // notified and the status set to unsaved only if that update succeeds.
                            FPResult fpresult = _genericCalViewExController.UpdatePayloadToView(clipperDetails.pid_Map);
                            if (fpresult.Code == FPResult.ERROR_CODE.SUCCESS)
                            {
                                GenericCalView_OnCalibrationDataModified(this, clipperDetails.pid_Map);
                                _calViewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
                            }
                        }
                        _cvcVolumeCtrl.ToggleBoostClipper(false);
                    }
                }
                else
                {
                    // Any other block adds its named group to the tree, then EnableTabGroupItems
                    // reapplies read-only states from the mode toggles.
                    _genericCalViewExController.AddGroup(blockName);
                    EnableTabGroupItems();
                }
            }
            else
            {
                // Unchecking removes the group, except for the exact name "AUX Mux", which has no
                // group.
                if (blockName == "AUX Mux")
                    return;
                _genericCalViewExController.RemoveGroup(blockName);
            }

        }
        /// <summary>
        /// SendCtrlMessage
        /// </summary>
        /// <param name="listcmdData"></param>
        public void CtrlMsgCommand(List<uint> listcmdData)
        {
            featurePluginHost.hQCCDataEnumerator.SendCtrlMsgCommand(_moduleId, listcmdData);
        }

        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            // Expanding gives the navigation column a 100-pixel minimum with auto width;
            // collapsing drops the minimum back to zero.
            m_mainGrid.ColumnDefinitions[NAVIGATIONVIEW_COLUMN].MinWidth = 100;
            m_mainGrid.ColumnDefinitions[NAVIGATIONVIEW_COLUMN].Width = GridLength.Auto;
        }

        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            m_mainGrid.ColumnDefinitions[NAVIGATIONVIEW_COLUMN].MinWidth = 0;
            m_mainGrid.ColumnDefinitions[NAVIGATIONVIEW_COLUMN].Width = GridLength.Auto;
        }
        private CVCVOLUME_UserCtl GetVolumeControl(uint moduleId)
        {
            IParamDefinition itemParmDef = null;
            CVCVOLUME_UserCtl volumeCtrl = null;
            // The statistics definition is found at this offset from the module ID and passed on
            // even if the lookup returns null.
            uint statId = moduleId + 0x134A00;
            itemParmDef = _moduleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamId == statId);
            volumeCtrl = new CVCVOLUME_UserCtl(_calMode, itemParmDef);
            volumeCtrl.GetBitConfigInfo(out _mapBlockNameBitmask);
            return volumeCtrl;

        }

        /// <summary>
        /// DisplayModeControl
        /// 
        /// This is used to dispaly more control options
        /// </summary>
        private void DisplayModeControl()
        {
            // Only a button whose content contains "Saturation Prevention" matters: checked opens
            // row 0 to the mode control's MaxHeight, unchecked closes it.
            ToggleButton[] btnArr = _cvcVolumeCtrl.GetBlockBtnArray();
            foreach (ToggleButton toogleBtn in btnArr)
            {
                string tmpBtnTxt = toogleBtn.Content.ToString();
                if (tmpBtnTxt.Contains("Saturation Prevention"))
                {
                    if (toogleBtn.IsChecked.Value == true)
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

        /// <summary>
        /// EnableTabGroupItems
        /// </summary>
        private void EnableTabGroupItems()
        {
            // Walks three levels of the tree: top items, their child nodes, then the
            // grandchildren. Each grandchild whose group name is in the map becomes read-only when
            // the mode control's toggle for that tag is checked. Any exception, such as from a
            // container that has not been generated yet, is logged and stops the walk.
            try
            {
                string toggleButtonTag = "";
                ItemsControl generatedTree = m_SpecViewTreeViewCtrl;
                if (generatedTree != null)
                {
                    foreach (var item in generatedTree.Items)
                    {
                        var tmpTreeViewitem = generatedTree.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;

                        BaseTreeViewModel parent = tmpTreeViewitem.Header as BaseTreeViewModel;
                        ObservableCollection<BaseTreeViewModel> parentchild = parent.ChildNodes;

                        foreach (BaseTreeViewModel childNode in parentchild)
                        {
                            ObservableCollection<BaseTreeViewModel> childnode = childNode.ChildNodes;

                            foreach (BaseTreeViewModel child in childnode)
                            {
                                string GroupName = child.GroupName;

                                if (_mapBlockNameBitmask.ContainsKey(GroupName))
                                {
                                    toggleButtonTag = _mapBlockNameBitmask[GroupName];
                                    bool btnStatus = _modeControl.GetToggleBtnCheckStatus(toggleButtonTag);
                                    child.SetReadOnly(btnStatus);
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogMsgTypes.Error, _LOGTAG, "Exception during Enable/disable group item in Calibration view " + ex.ToString());
            }
        }
    }//end class CVCvolumeSpecView
}//end namespace
