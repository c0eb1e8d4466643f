/*
 * Builds the specialized calibration view for a CVC send module as a WPF user control that
 * combines three parts: a generic flat parameter tree, a mode control for the HFK and DMSS
 * configuration words, and a block-diagram control chosen from the enum name of the module id.
 * Host payloads enter through UpdatePayloadToView and are fanned out to all three parts. Edits
 * come back from the tree, the mode toggles or the equalizer dialog and are re-raised as
 * OnCalibrationDataModified with this view as sender. Checking a diagram block adds its parameter
 * group and mode items, except PEQ, which opens a modal equalizer dialog. Dispose detaches the
 * handlers the constructor attached.
 */
namespace obviro.mm.avt.CVCSendFeaturePlugin.CalibrationView
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Xml;
    using System.Xml.Linq;
    using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
    using obviro.mm.avt.CVCSendFeaturePlugin.CalibrationView.Views;
    using obviro.mm.avt.CVCSendFeaturePlugin.CalibrationView.Views.FlagControls;
    using obviro.mm.avt.Diagnostics.Logging;
    using obviro.mm.avt.FeaturePlugin;
    using obviro.mm.avt.FeaturePluginHost;
    using obviro.mm.avt.GenericControls.GenericTreeViewEx;
    using obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels;
    using obviro.mm.avt.GenericControls.Utility.XmlParser;
    using obviro.mm.avt.OBPM_Controls.EQView;
    using obviro.mm.avt.OBPM_Controls.KymeraUserControl;
    using obviro.mm.avt.UtilityLib.ConverterUtility;
    using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
    using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
    using ScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility;

    /// <summary>
    /// Interaction logic for CVCSendSpecView.xaml
    /// </summary>

    internal partial class CVCSendSpecView : UserControl, ICalViewController, INotifyPropertyChanged
    {
        /// <summary>
        /// Starts uninitialized and becomes CVS_UNSAVED_DATA on any edit. It returns to
        /// CVS_INITIALIZED after SetDataComplete, after a successful equalizer apply, or after a
        /// payload load when no unsaved edit is pending.
        /// </summary>
        private CALVIEW_STATUS _calViewStatus = CALVIEW_STATUS.CVS_UNINITIALIZED;
        /// <summary>
        /// Stored from the constructor argument and not read again by the code shown here.
        /// </summary>
        private Utils _utilsInstance;
        private CALIBRATION_MODE _calMode;
        private uint _moduleId;
        private List<UInt32> _pids;
        /// <summary>
        /// The block-diagram control built by GetCVCControl. Several methods cast it back to a
        /// concrete type using the same enum-name substring tests that chose it, so those tests
        /// must stay in step with GetCVCControl.
        /// </summary>
        private BaseKymeraUserCtl _baseCVCControl = null;
        /// <summary>
        /// Holds the mode toggles, with index 0 for the HFK configuration and index 1 for the DMSS
        /// configuration throughout this class.
        /// </summary>
        private ModeControl _modeControl = null;
        /// <summary>
        /// Created only when the module definition lookup succeeds. Most other methods use it
        /// without a null check.
        /// </summary>
        private GenericCalViewExController _genericCalViewExController;
        private Dictionary<uint, XmlNode> _interfaceIdToDefMap;
        private string _moduleName;
        private IFeaturePluginHost _ifph;
        private IModuleDefinition _moduleDefinition;
        /// <summary>
        /// Generated once from the module's configuration parameter and handed to the mode control,
        /// which uses it as the mode definition for its slot.
        /// </summary>
        private XElement _hkgConfigElement = null;
        private XElement _DMMSSConfigElement = null;
        /// <summary>
        /// Set to 1, 2 or 3 by GetCVCControl from the "_1M", "_2M" or "_3M" part of the module
        /// name. It stays 0 for other names, and only values above 1 cause a DMSS word to be
        /// written back.
        /// </summary>
        int m_numMics;
        /// <summary>
        /// Found by position inside the generic tree view's layout rather than by name. Its Click
        /// handler keeps _bAdvanceView and the mode control in step.
        /// </summary>
        CheckBox m_SpecViewAdvChkBox;
        TreeView m_SpecViewTreeViewCtrl;
        /// <summary>
        /// Maps a tree group name to the mode bit name that controls it. It is filled by
        /// GetCVCControl from the block control, and stays null when the block control supplies no
        /// HFK entry.
        /// </summary>
        Dictionary<string, string> _mapGroupHFKModeConfigBitName;
        Dictionary<string, string> _mapGroupDMSSModeConfigBitName;
        ICalViewsHolder _calviewHolder = null;
        /// <summary>
        /// Remembers the last advanced-checkbox choice so that it can be reapplied when the first
        /// block is selected.
        /// </summary>
        bool _bAdvanceView = false;
        /// <summary>
        /// Row of gridColumn0 that hosts the mode control. Its height is 0 while no block is
        /// selected and the mode control's MaxHeight once one is.
        /// </summary>
        int gridmodeControlHeightIndex = 3;
        /// <summary>
        /// Counts currently checked blocks other than PEQ. It drives whether the mode row is shown
        /// and whether the advanced state is restored.
        /// </summary>
        int _numBlockSelected = 0;

        /// <summary>
        /// Persisted UI data, such as equalizer presets, is obtained and stored through handlers of
        /// the events below. The view itself keeps no copy.
        /// </summary>
        public delegate FPResult Delegate_GetUIPersistData(out byte[] data);
        public delegate FPResult Delegate_SetUIPersistData(byte[] data);

        /// <summary>
        /// Raised for edits made in the generic tree, mode toggle changes and accepted equalizer
        /// changes, always with this view as the controller argument.
        /// </summary>
        public event Action<ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified;
        public event Delegate_GetUIPersistData SpecView_GetUIPersistData;
        public event Delegate_SetUIPersistData SpecView_SetUIPersistData;
        public event PropertyChangedEventHandler PropertyChanged;

        private String _LOGTAG = "CVC_SEND_SPECVIEW";

        /// <summary>
        /// Fields are assigned before InitializeViewComponents runs, because GetCVCControl, which
        /// it calls, reads _moduleId, _calMode and _interfaceIdToDefMap.
        /// </summary>
        public CVCSendSpecView(Utils utilsInstance, CALIBRATION_MODE calMode,
                             IFeaturePluginHost featurePluginHost, Dictionary<uint, XmlNode> interfaceIdToDefMap,
                             String moduleName,
                             uint moduleId, List<uint> pids, IXmlDefinitionsDatabase xmlDefinitionDatabase)
        {

            InitializeComponent();
            _ifph = featurePluginHost;

            _interfaceIdToDefMap = interfaceIdToDefMap;

            _moduleName = moduleName;
            // Makes bindings in the XAML resolve against this control's own properties.
            this.DataContext = this;
            _utilsInstance = utilsInstance;
            _calMode = calMode;
            _moduleId = moduleId;
            _pids = pids;

            try
            {
                // Any exception here is logged and swallowed, so members assigned after the
                // failing step keep their defaults and the constructor still returns.
                InitializeViewComponents(utilsInstance, calMode, featurePluginHost, interfaceIdToDefMap, xmlDefinitionDatabase);
            }
            catch (Exception ex)
            {
                obviro.mm.avt.Diagnostics.Logging.Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Information, _LOGTAG, "Exception during initalizing volume control class" + ex.ToString());
            }
        }

        /// <summary>
        /// Places the generic tree view into its content host on each call and returns this
        /// control, so the host always receives the combined layout rather than the bare tree.
        /// </summary>
        public Control GetCalibrationView()
        {
            genericTreeViewContentControl.Content = _genericCalViewExController.GetCalibrationView();
            return this;
        }

        /// <summary>
        /// No context help is offered; every point yields an empty keyword.
        /// </summary>
        public string GetHelpKeywordAtPoint(int x, int y)
        {
            return "";
        }

        /// <summary>
        /// In online and offline modes the payload goes to the tree and the mode control. In any
        /// other mode it is treated as a statistics update for the block control, and the tree is
        /// refreshed only when more than one entry is present. The status is then reset unless
        /// edits are pending.
        /// </summary>
        public FPResult UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            FPResult result = new FPResult();

            if (_calMode == CALIBRATION_MODE.CM_ONLINE || _calMode == CALIBRATION_MODE.CM_OFFLINE)
            {
                result = _genericCalViewExController.UpdatePayloadToView(interfaceIdToPayloadMap);
                if (_modeControl != null)
                {
                    _modeControl.UpdateModeValue(interfaceIdToPayloadMap);
                }
            }
            else
            {
                // A single-entry map in this branch refreshes only the block control's statistics,
                // leaving the tree and mode toggles as they were.
                if (interfaceIdToPayloadMap.Count() > 1)
                {
                    result = _genericCalViewExController.UpdatePayloadToView(interfaceIdToPayloadMap);
                    if (_modeControl != null)
                    {
                        _modeControl.UpdateModeValue(interfaceIdToPayloadMap);
                    }
                }

                // The mode value is sampled before and after the statistics update. For example,
                // if it goes from 2 to 3, the block backgrounds are repainted and
                // UpdateIndividualBlock runs with 3. If it stays 2, neither call is made.
                int prevMode = _baseCVCControl.GetCurModeValue();
                _baseCVCControl.UpdateStatisticPayloadToView(_moduleId, interfaceIdToPayloadMap);
                int curMode = _baseCVCControl.GetCurModeValue();
                if (prevMode != curMode)
                {
                    _baseCVCControl.UpdateBtnBlockBackGround();
                    UpdateIndividualBlock(_moduleId, curMode);
                }
            }

            // A load from the host does not discard pending edits: CVCS_UNSAVED_DATA survives this
            // call.
            if (_calViewStatus != CALVIEW_STATUS.CVS_UNSAVED_DATA)
            {
                _calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
            }

            return result;
        }

        /// <summary>
        /// Delegates entirely to the tree. Mode words reach the result only because
        /// RaiseCalibrationDataModifiedEvent has already copied them into the tree's payload.
        /// </summary>
        public FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            return _genericCalViewExController.GetPayloadFromView(out PID_DataMap);
        }

        /// <summary>
        /// Reports whichever of the tree's status and this view's own status has the greater
        /// underlying enum value, while returning the tree's result code.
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
        /// Both sub-controls are told the data is stored before the local status is reset. The mode
        /// control must exist here.
        /// </summary>
        public void SetDataComplete()
        {
            _genericCalViewExController.SetDataComplete();
            _modeControl.SetDataComplete();
            _calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
        }

        /// <summary>
        /// Needs a subscriber to SpecView_GetUIPersistData. The result is always a default
        /// FPResult, whatever the handler does.
        /// </summary>
        public FPResult GetUIPersistData(out byte[] uiPersistData)
        {
            SpecView_GetUIPersistData(out uiPersistData);
            return new FPResult();
        }

        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Order matters: the mode control must exist before GetCVCControl passes it mode
        /// configuration, and m_numMics is only known after GetCVCControl. The generic view must
        /// exist before its checkbox and tree are looked up.
        /// </summary>
        private void InitializeViewComponents(Utils utilsInstance, CALIBRATION_MODE calMode, IFeaturePluginHost featurePluginHost, Dictionary<uint, XmlNode> interfaceIdToDefMap, IXmlDefinitionsDatabase xmlDefinitionDatabase)
        {
            // The tree controller is created only for a successful lookup that returns a
            // definition. Later steps read _moduleDefinition directly.
            if (featurePluginHost.hDefinitionsManager.GetModuleDefinition(_moduleId, out _moduleDefinition).Code ==
                FPResult.ERROR_CODE.SUCCESS && _moduleDefinition != null)
            {
                _genericCalViewExController = new GenericCalViewExController(_moduleDefinition, featurePluginHost.hDefinitionsManager, calMode, TREE_VIEW_TYPE.FLAT);
                _genericCalViewExController.OnCalibrationDataModified += GenericCalView_OnCalibrationDataModified;
            }

            // Mode toggle changes go to OnModeOrFlagValueModified, which writes the mode words
            // back into the payload.
            _modeControl = new ModeControl(_moduleId);
            _modeControl.OnModeValueModified += OnModeOrFlagValueModified;
            modeContentControl.Content = _modeControl;

            // Both elements are null on the first pass, so the configuration XML is generated once
            // per view.
            if (_hkgConfigElement == null && _DMMSSConfigElement == null)
            {
                String HFKconfig = "HFK_CONFIG";
                String DMSSConfig = "DMSS_CONFIG";
                // Looks in the parameter named "Parameters" for the first element whose name
                // contains each configuration tag. A missing element simply leaves that mode slot
                // without XML.
                IParamDefinition configParam = _moduleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamName == "Parameters");
                if (configParam != null)
                {
                    IConfigElement pHFKConfig = configParam.ElementsList.FirstOrDefault(item => ((IConfigElement)item).Name.Contains(HFKconfig)) as IConfigElement;
                    IConfigElement pDMMSSConfig = configParam.ElementsList.FirstOrDefault(item => ((IConfigElement)item).Name.Contains(DMSSConfig)) as IConfigElement;
                    if (pHFKConfig != null)
                    {
                        pHFKConfig.GenerateXml(out this._hkgConfigElement);
                        if (_hkgConfigElement != null)
                        {
                            _modeControl.SetModeXmlElement(_hkgConfigElement, 0);
                        }
                    }

                    if (pDMMSSConfig != null)
                    {
                        pDMMSSConfig.GenerateXml(out this._DMMSSConfigElement);
                        if (_DMMSSConfigElement != null)
                        {
                            _modeControl.SetModeXmlElement(_DMMSSConfigElement, 1);
                        }
                    }
                }
            }

            // Picks the diagram control and sets m_numMics. Block check changes then drive group
            // and mode item visibility through OnCVCBlockCheckChanged.
            _baseCVCControl = GetCVCControl(_moduleId);
            _baseCVCControl.OnBlockCheckChanged += OnCVCBlockCheckChanged;
            m_userCtlContent.Content = _baseCVCControl;

            _modeControl.SetNumMics(m_numMics);

            // Terminal labels become clickable for the concrete control types, but source and sink
            // lists are read from the host only outside offline mode.
            SubscribeTerminalClickEvent(true);
            if (_calMode != CALIBRATION_MODE.CM_OFFLINE)
            {
                UpdateTerminalInfo();
            }

            // Assumes the tree view's content grid holds a grid in child 0, whose first child is
            // the advanced checkbox, and the tree itself in child 1.
            var _genericViews = _genericCalViewExController.GetCalibrationView();
            GenericTreeView _genericTreeView = (GenericTreeView)_genericViews;
            var gridcontol = _genericTreeView.Content as Grid;
            if (gridcontol != null)
            {
                var collection = gridcontol.Children;
                var specAdvanceGridCtrl = collection[0] as Grid;
                UIElementCollection specAdvanceItemCollection = specAdvanceGridCtrl.Children;
                m_SpecViewAdvChkBox = specAdvanceItemCollection[0] as CheckBox;
                m_SpecViewAdvChkBox.Click += SpecView_AdvanceChkBox_click;

                m_SpecViewTreeViewCtrl = collection[1] as TreeView;
            }

            //while initalizing, set height of modeControl to 0
            if (gridColumn0.RowDefinitions.Count > gridmodeControlHeightIndex)
            {
                // The mode row stays collapsed until the first block is checked in
                // OnCVCBlockCheckChanged.
                gridColumn0.RowDefinitions[gridmodeControlHeightIndex].Height = new GridLength(0);
            }
        }

        /// <summary>
        /// IsChecked is a nullable bool and is cast directly. The mode control is updated and the
        /// choice is kept for later reapplication.
        /// </summary>
        private void SpecView_AdvanceChkBox_click(object sender, RoutedEventArgs e)
        {
            var chkBoc = (CheckBox)sender;
            bool bIsChkBoxChecked = (bool)chkBoc.IsChecked;
            _modeControl.SetAdvanceViewStatus(bIsChkBoxChecked);
            _bAdvanceView = bIsChkBoxChecked;
        }

        /// <summary>
        /// Reads the module's source and sink terminal names from the host and hands them to the
        /// concrete block control. The substring tests run in order, so within "_2M", "HSE" is
        /// checked before "HSB" and "SPKRB". Names matching no branch receive no terminal info.
        /// </summary>
        private void UpdateTerminalInfo()
        {
            List<string> sources, sinks;
            _ifph.hQCCDataEnumerator.ReadTerminalInfo(_moduleId, out sources, out sinks);

            EMODULEID selectedModule;
            selectedModule = ConvertModuletoEnum(_moduleId);
            if (selectedModule != EMODULEID.None)
            {
                string name = selectedModule.ToString();

                if (name.Contains("_1M"))
                {
                    if (name.Contains("HS"))
                    {
                        CVCSend_1MHS_UserCtl ctl = (CVCSend_1MHS_UserCtl)_baseCVCControl;
                        ctl.UpdateTerminalInfos(sources, sinks);
                    }
                    else if (name.Contains("SPKR"))
                    {
                        CVCSend_1MSP_UserCtl ctl = (CVCSend_1MSP_UserCtl)_baseCVCControl;
                        ctl.UpdateTerminalInfos(sources, sinks);
                    }
                }
                else if (name.Contains("_2M"))
                {
                    if (name.Contains("HSE"))
                    {
                        CVCSend_2MHSe_UserCtl ctl = (CVCSend_2MHSe_UserCtl)_baseCVCControl;
                        ctl.UpdateTerminalInfos(sources, sinks);
                    }
                    else if (name.Contains("HSB"))
                    {
                        CVCSend_2MHSb_UserCtl ctl = (CVCSend_2MHSb_UserCtl)_baseCVCControl;
                        ctl.UpdateTerminalInfos(sources, sinks);
                    }
                    else if (name.Contains("SPKRB"))
                    {
                        CVCSend_2MSP_UserCtl ctl = (CVCSend_2MSP_UserCtl)_baseCVCControl;
                        ctl.UpdateTerminalInfos(sources, sinks);
                    }
                }
                else if (name.Contains("_3M"))
                {
                    if (name.Contains("SPKRCIRC_VA"))
                    {
                        CVCSend_3MFFV_UserCtl ctl = (CVCSend_3MFFV_UserCtl)_baseCVCControl;
                        ctl.UpdateTerminalInfos(sources, sinks);
                    }
                }
            }
        }

        /// <summary>
        /// Passes the control name and value straight to the host's data enumerator for the given
        /// module, with no local checks.
        /// </summary>
        public void OnOverrideControlMessage(uint moduleId, string Control, string Value)
        {
            _ifph.hQCCDataEnumerator.ControlMessage(moduleId, Control, Value);
        }



        /// <summary>
        /// Parses a label such as "OP:0x1234,...". The first ':' is at index 2, so Substring(3, 6)
        /// gives "0x1234". If fewer than six characters follow the first colon, all of them are
        /// taken.
        /// </summary>
        private void OnSourceSinkTerminalLabelClick(string terminalText)
        {
            // Only labels whose first comma-separated field contains "OP:" are handled. For
            // "OP:0x12", the colon is at index 2 and Min(6, 7 - 2 - 1) is 4, so capId is "0x12"
            // and the capability view opens.
            string hexpattern = "0x";
            string opTerminalinfo = "OP:";
            if (terminalText.Contains(opTerminalinfo))
            {
                string[] fields = terminalText.Split(new char[] { ',' });
                if (fields.Count() > 0 && fields[0].Contains(opTerminalinfo))
                {
                    int startOfStr = terminalText.IndexOf(':');
                    string capId = terminalText.Substring(startOfStr + 1, Math.Min(6, terminalText.Length - startOfStr - 1));
                    if (capId.Contains(hexpattern))
                    {
                        _ifph.hQCCDataEnumerator.ShowCapabilityView(capId);
                    }
                }
            }
        }
        /// <summary>
        /// With true, attaches the terminal-label click handler to the concrete block control. With
        /// false, detaches it and disposes that control. The type tests match UpdateTerminalInfo,
        /// so unmatched names do nothing either way.
        /// </summary>
        private void SubscribeTerminalClickEvent(bool subscribe)
        {
            EMODULEID selectedModule;
            selectedModule = ConvertModuletoEnum(_moduleId);

            if (selectedModule != EMODULEID.None)
            {
                string name = selectedModule.ToString();

                if (name.Contains("_1M"))
                {
                    if (name.Contains("HS"))
                    {
                        CVCSend_1MHS_UserCtl ctl = (CVCSend_1MHS_UserCtl)_baseCVCControl;
                        if (subscribe)
                        {
                            ctl.eventSourceSinkTerminalLabelClick += OnSourceSinkTerminalLabelClick;
                        }
                        else
                        {
                            ctl.eventSourceSinkTerminalLabelClick -= OnSourceSinkTerminalLabelClick;
                            ctl.Dispose();
                        }
                    }
                    else if (name.Contains("SPKR"))
                    {
                        CVCSend_1MSP_UserCtl ctl = (CVCSend_1MSP_UserCtl)_baseCVCControl;
                        if (subscribe)
                        {
                            ctl.eventSourceSinkTerminalLabelClick += OnSourceSinkTerminalLabelClick;
                        }
                        else
                        {
                            ctl.eventSourceSinkTerminalLabelClick -= OnSourceSinkTerminalLabelClick;
                            ctl.Dispose();
                        }
                    }
                }
                else if (name.Contains("_2M"))
                {
                    if (name.Contains("HSE"))
                    {
                        CVCSend_2MHSe_UserCtl ctl = (CVCSend_2MHSe_UserCtl)_baseCVCControl;
                        if (subscribe)
                        {
                            ctl.eventSourceSinkTerminalLabelClick += OnSourceSinkTerminalLabelClick;
                        }
                        else
                        {
                            ctl.eventSourceSinkTerminalLabelClick -= OnSourceSinkTerminalLabelClick;
                            ctl.Dispose();
                        }
                    }
                    else if (name.Contains("HSB"))
                    {
                        CVCSend_2MHSb_UserCtl ctl = (CVCSend_2MHSb_UserCtl)_baseCVCControl;
                        if (subscribe)
                        {
                            ctl.eventSourceSinkTerminalLabelClick += OnSourceSinkTerminalLabelClick;
                        }
                        else
                        {
                            ctl.eventSourceSinkTerminalLabelClick -= OnSourceSinkTerminalLabelClick;
                            ctl.Dispose();
                        }
                    }
                    else if (name.Contains("SPKRB"))
                    {
                        CVCSend_2MSP_UserCtl ctl = (CVCSend_2MSP_UserCtl)_baseCVCControl;
                        if (subscribe)
                        {
                            ctl.eventSourceSinkTerminalLabelClick += OnSourceSinkTerminalLabelClick;
                        }
                        else
                        {
                            ctl.eventSourceSinkTerminalLabelClick -= OnSourceSinkTerminalLabelClick;
                            ctl.Dispose();
                        }
                    }
                }
                else if (name.Contains("_3M"))
                {
                    if (name.Contains("SPKRCIRC_VA"))
                    {
                        CVCSend_3MFFV_UserCtl ctl = (CVCSend_3MFFV_UserCtl)_baseCVCControl;
                        if (subscribe)
                        {
                            ctl.eventSourceSinkTerminalLabelClick += OnSourceSinkTerminalLabelClick;
                        }
                        else
                        {
                            ctl.eventSourceSinkTerminalLabelClick -= OnSourceSinkTerminalLabelClick;
                            ctl.Dispose();
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Marks the view unsaved even when nobody listens. With a listener, it rebuilds the
        /// payload from the tree and injects the current mode words before pushing the map back to
        /// the tree and raising the event.
        /// </summary>
        private void RaiseCalibrationDataModifiedEvent()
        {
            int HFKModeBytePos = 0;
            int DMSSModeBytePos = 1;

            _calViewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
            if (OnCalibrationDataModified != null)
            {
                Dictionary<uint, byte[]> ModifiedPID_DataMap;
                _genericCalViewExController.GetPayloadFromView(out ModifiedPID_DataMap);
                List<UInt32> PIDs = ModifiedPID_DataMap.Select(kvp => kvp.Key).ToList();
                UInt32 uiDMSSConfigValue = 0;
                byte[] DMSSConfigValue = null;
                // Mode words are parsed from the mode control's display text as 32-bit values and
                // converted to four-byte arrays. The DMSS word is produced only for modules with
                // more than one microphone.
                UInt32 uiHFKConfigValue = (UInt32)ConverterUtils.ConvertStringToI32(_modeControl.HFKModeValueText);
                byte[] HFKConfigValue = ConverterUtils.ConvertUInt32ToByte(uiHFKConfigValue);
                if (m_numMics > 1)
                {
                    uiDMSSConfigValue = (UInt32)ConverterUtils.ConvertStringToI32(_modeControl.DMSSModeValueText);
                    DMSSConfigValue = ConverterUtils.ConvertUInt32ToByte(uiDMSSConfigValue);
                }

                // Targets the second key in the dictionary's enumeration order. The HFK word fills
                // bytes 0 to 3 and the DMSS word fills bytes 4 to 7, since slot 1 times 4 gives
                // offset 4. With fewer than two entries nothing is injected.
                if (PIDs.Count > 1)
                {
                   
                    Array.Copy(HFKConfigValue, 0, ModifiedPID_DataMap[PIDs[1]], HFKModeBytePos, 4);

                    if (m_numMics > 1 && DMSSConfigValue != null)
                    {
                        Array.Copy(DMSSConfigValue, 0, ModifiedPID_DataMap[PIDs[1]], DMSSModeBytePos*4, 4);
                    }

                }
              
                // Feeding the modified map back into the tree keeps later GetPayloadFromView calls
                // consistent with the mode toggles.
                _genericCalViewExController.UpdatePayloadToView(ModifiedPID_DataMap);
                OnCalibrationDataModified(this, ModifiedPID_DataMap);
            }
        }


        /// <summary>
        /// Detaches every handler attached during initialization.
        /// SubscribeTerminalClickEvent(false) also disposes the concrete block control, and the
        /// tree controller is disposed last, after its handler is removed.
        /// </summary>
        public void Dispose()
        {
            _baseCVCControl.ClearToggleButtonArrayInfo();
            _modeControl.OnModeValueModified -= OnModeOrFlagValueModified;
            _baseCVCControl.OnBlockCheckChanged -= OnCVCBlockCheckChanged;
            _genericCalViewExController.OnCalibrationDataModified -= GenericCalView_OnCalibrationDataModified;

            SubscribeTerminalClickEvent(false);

            m_SpecViewAdvChkBox.Click -= SpecView_AdvanceChkBox_click;

            _genericCalViewExController.Dispose();
        }

        /// <summary>
        /// Writes the mode words back and raises the modified event first, then enables or disables
        /// the tree group tied to the toggled bit. A configType of 0 uses the HFK map and 1 uses
        /// the DMSS map. Any other value leaves an empty map, so no group changes.
        /// </summary>
        private void OnModeOrFlagValueModified(string buttontag, int configType, bool checkValue)
        {
            RaiseCalibrationDataModifiedEvent();
            _calViewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;

            Dictionary<string, string> dictGroupHFKconfigItemNames = new Dictionary<string, string>();

            if (configType == 0)
            {
                dictGroupHFKconfigItemNames = _mapGroupHFKModeConfigBitName;
            }

            if (configType == 1)
            {
                dictGroupHFKconfigItemNames = _mapGroupDMSSModeConfigBitName;
            }

            if (dictGroupHFKconfigItemNames.Count > 0)
            {
                // Matches the button tag against the map's bit names. With no match,
                // FirstOrDefault yields a pair whose key is null, which skips the tree update.
                var groupPair = dictGroupHFKconfigItemNames.FirstOrDefault(item => item.Value == buttontag);
                if (groupPair.Key != null)
                {
                    ConfigUtilityFun.EnableGroupItem(m_SpecViewTreeViewCtrl, groupPair.Key, checkValue);
                }
            }
        }


        /// <summary>
        /// Re-raises tree edits with this view as sender, so the host sees the specialized view as
        /// the source of the change.
        /// </summary>
        private void GenericCalView_OnCalibrationDataModified(ICalViewController calViewController, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            if (OnCalibrationDataModified != null)
            {
                OnCalibrationDataModified(this, interfaceIdToPayloadMap);
            }
        }

        /// <summary>
        /// Called by the equalizer dialog's apply button while it is open. It forwards the map,
        /// loads it into the tree and writes it through the host's ACDB enumerator with only the
        /// module id as metadata. It returns true only when that write succeeds and a holder was
        /// set through SetCalViewHolderInfo.
        /// </summary>
        Boolean EqualizerApplyButtonClick(Dictionary<uint, byte[]> pid_Map)
        {
            Boolean brval = false;

            // Without any OnCalibrationDataModified subscriber nothing is applied and false is
            // returned.
            if (OnCalibrationDataModified != null)
            {
                _calViewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
                GenericCalView_OnCalibrationDataModified(this, pid_Map);

                FPResult fpRes = new FPResult();
                fpRes = _genericCalViewExController.UpdatePayloadToView(pid_Map);

                Dictionary<CALTABLE_INDEX, UInt32> fileMetaData = new Dictionary<CALTABLE_INDEX, UInt32>()
                        {
                          {CALTABLE_INDEX.MODULE, _moduleId},
                        };
                ACDB_CALTABLE currentCalType = ACDB_CALTABLE.NONE;
                fpRes = this._ifph.hACDBDataEnumerator.SetCalData(currentCalType, fileMetaData, pid_Map);

                if (fpRes.Code == FPResult.ERROR_CODE.SUCCESS)
                {
                    _calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED; //Reset the flag so outerview will not raise the callback.

                    if (this._calviewHolder != null)
                    {
                        ICalViewControl calvieweholder = this._calviewHolder;
                        if (calvieweholder != null)
                        {
                            calvieweholder.SetDataComplete(true, "");
                            brval = true;
                        }
                    }
                }
                else
                {
                    obviro.mm.avt.Diagnostics.Logging.Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Information, _LOGTAG, "Error in setting parameters for Equalizer during apply button click");
                }
            }

            return brval;
        }

        /// <summary>
        /// Three paths: checking PEQ opens the modal equalizer, checking any other block adds its
        /// group and mode items, and unchecking removes the group. The equalizer sampling rate
        /// comes from the module name, defaulting to 8000. For example, a name containing "_WB"
        /// selects 16000 and one containing "_SWB" selects 32000.
        /// </summary>
        private void OnCVCBlockCheckChanged(string blockName, bool isChecked)
        {
            int samplingFrequency = 8000;
            string moduleName = "";
            string eqModuleName = "PEQ";

            if (isChecked == true)
            {
                if (blockName == eqModuleName)
                {
                    var selectedModule = ConvertModuletoEnum(_moduleId);
                    if (selectedModule != EMODULEID.None)
                    {
                        moduleName = selectedModule.ToString();
                        if (moduleName.Contains("_NB"))
                        {
                            samplingFrequency = 8000;
                        }
                        else if (moduleName.Contains("_WB"))
                        {
                            samplingFrequency = 16000;
                        }
                        else if (moduleName.Contains("_UWB"))
                        {
                            samplingFrequency = 24000;
                        }
                        else if (moduleName.Contains("_SWB"))
                        {
                            samplingFrequency = 32000;
                        }
                    }
                    // The equalizer parameter definition is found at a fixed offset from the
                    // module id. If none matches, null is passed to the dialog.
                    uint parmId = _moduleId + 1257472u;
                    var paramDefinition = _moduleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamId == parmId);
                    _baseCVCControl.UpdateFormBlockforSelection("Equalization");
                    Dictionary<uint, byte[]> pid_Map;
                    // The dialog starts from the view's current payload and the persisted presets,
                    // so a SpecView_GetUIPersistData handler must be attached.
                    GetPayloadFromView(out pid_Map);
                    byte[] persistData = null;
                    SpecView_GetUIPersistData(out persistData);

                    Dictionary<string, string[]> defaultPresets = null;
                    defaultPresets = LoadHardcodePresets();

                    EQSpecView eqView = new EQSpecView(pid_Map, samplingFrequency, true, 5, paramDefinition);
                    eqView.SetPresetInfo(persistData, defaultPresets);
                    eqView.OnEqApplyButtonClicked += EqualizerApplyButtonClick;
                    // Blocks until the dialog closes. Apply clicks inside it may call
                    // EqualizerApplyButtonClick any number of times before this returns.
                    System.Windows.Forms.DialogResult result = eqView.ShowDialog();

                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        // Changes accepted with OK are loaded into the tree, and listeners are
                        // notified only if that load succeeds.
                        if (eqView.GetDataModifiedStatus())
                        {
                            if (OnCalibrationDataModified != null)
                            {
                                var ret = _genericCalViewExController.UpdatePayloadToView(eqView.pid_Map);
                                if (ret.Code == FPResult.ERROR_CODE.SUCCESS)
                                {
                                    GenericCalView_OnCalibrationDataModified(this, eqView.pid_Map);
                                    _calViewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
                                }
                            }
                        }
                    }
                    // Preset edits are stored through the set-persist event whether or not the
                    // dialog ended with OK.
                    if (eqView.PresetModified == true)
                    {
                        SpecView_SetUIPersistData(eqView.m_uiPersistData);
                        obviro.mm.avt.Diagnostics.Logging.Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Information, _LOGTAG, "Preset modified for Capability " + _moduleName);
                    }

                    eqView.OnEqApplyButtonClicked -= EqualizerApplyButtonClick;

                    // After the dialog closes, the EQ control is disabled on the concrete block
                    // control for the "_1M" and "_2M" types tested here. moduleName stays empty
                    // when the module enum is None.
                    if (moduleName.Contains("_1M"))
                    {
                        if (moduleName.Contains("HS"))
                        {
                            CVCSend_1MHS_UserCtl ctl = (CVCSend_1MHS_UserCtl)_baseCVCControl;
                            ctl.DisableEQCtrl();
                        }
                        else if (moduleName.Contains("SPKR"))
                        {
                            CVCSend_1MSP_UserCtl ctl = (CVCSend_1MSP_UserCtl)_baseCVCControl;
                            ctl.DisableEQCtrl();
                        }
                    }
                    else if (moduleName.Contains("_2M"))
                    {
                        if (moduleName.Contains("HSE"))
                        {
                            CVCSend_2MHSe_UserCtl ctl = (CVCSend_2MHSe_UserCtl)_baseCVCControl;
                            ctl.DisableEQCtrl();
                        }
                        else if (moduleName.Contains("HSB"))
                        {
                            CVCSend_2MHSb_UserCtl ctl = (CVCSend_2MHSb_UserCtl)_baseCVCControl;
                            ctl.DisableEQCtrl();
                        }
                        else if (moduleName.Contains("SPKRB"))
                        {
                            CVCSend_2MSP_UserCtl ctl = (CVCSend_2MSP_UserCtl)_baseCVCControl;
                            ctl.DisableEQCtrl();
                        }
                    }
                }
                else
                {
                    _genericCalViewExController.AddGroup(blockName);

                    // On the first non-PEQ selection the saved advanced choice is reapplied to the
                    // checkbox. Setting IsChecked in code raises Checked, not Click, so the mode
                    // control is not told again here.
                    if(_numBlockSelected == 0 && _bAdvanceView)
                    {
                        m_SpecViewAdvChkBox.IsChecked = true;
                    }

                    _numBlockSelected++;
                    _modeControl.AddModeConfigItem(blockName);
                    // Runs after the new group and mode items exist, so the new tree nodes get
                    // read-only states matching the current toggles.
                    EnableTabGroupItems();
                    if (gridColumn0.RowDefinitions.Count > gridmodeControlHeightIndex)
                    {
                        // Opens the mode row to the mode control's MaxHeight whenever a block is
                        // added.
                        gridColumn0.RowDefinitions[gridmodeControlHeightIndex].Height = new GridLength(_modeControl.MaxHeight);
                    }
                }
            }
            else
            {
                // Every uncheck, PEQ included, removes the group. Only non-PEQ blocks are
                // counted and carry mode items to remove.
                _genericCalViewExController.RemoveGroup(blockName);
                if (blockName != eqModuleName)
                {
                    _numBlockSelected--;
                    _modeControl.RemoveModeConfigItem(blockName);
                    // Collapses the mode row again once the last non-PEQ block is unchecked.
                    if (_numBlockSelected == 0 && gridColumn0.RowDefinitions.Count > gridmodeControlHeightIndex)
                    {
                        gridColumn0.RowDefinitions[gridmodeControlHeightIndex].Height = new GridLength(0);
                    }
                }
            }
        }

        /// <summary>
        /// Only the header text changes with the expander state; the content is left to the
        /// Expander itself.
        /// </summary>
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            Expander exp = sender as Expander;

            exp.Header = "Collapse Specialized View";
        }

        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            Expander exp = sender as Expander;

            exp.Header = "Expand Specialized View";
        }

        /// <summary>
        /// Forwards the new mode value to the concrete block control chosen by the enum-name tests.
        /// Names without a mic-count tag fall back to CVCSend_UserCtl, matching the fallback in
        /// GetCVCControl.
        /// </summary>
        private void UpdateIndividualBlock(uint moduleId, int curMode)
        {
            EMODULEID selectedModule = ConvertModuletoEnum(moduleId);

            if (selectedModule != EMODULEID.None)
            {
                string name = selectedModule.ToString();

                if (name.Contains("_1M"))
                {
                    if (name.Contains("HS"))
                    {
                        CVCSend_1MHS_UserCtl ctl = (CVCSend_1MHS_UserCtl)_baseCVCControl;
                        ctl.UpdateIndividualBlock(curMode);
                    }
                    else if (name.Contains("SPKR"))
                    {
                        CVCSend_1MSP_UserCtl ctl = (CVCSend_1MSP_UserCtl)_baseCVCControl;
                        ctl.UpdateIndividualBlock(curMode);
                    }
                }
                else if (name.Contains("_2M"))
                {
                    if (name.Contains("HSE"))
                    {
                        CVCSend_2MHSe_UserCtl ctl = (CVCSend_2MHSe_UserCtl)_baseCVCControl;
                        ctl.UpdateIndividualBlock(curMode);
                    }
                    else if (name.Contains("HSB"))
                    {
                        CVCSend_2MHSb_UserCtl ctl = (CVCSend_2MHSb_UserCtl)_baseCVCControl;
                        ctl.UpdateIndividualBlock(curMode);
                    }
                    else if (name.Contains("SPKRB"))
                    {
                        CVCSend_2MSP_UserCtl ctl = (CVCSend_2MSP_UserCtl)_baseCVCControl;
                        ctl.UpdateIndividualBlock(curMode);
                    }
                }
                else if (name.Contains("_3M"))
                {
                    if (name.Contains("SPKRCIRC_VA"))
                    {
                        CVCSend_3MFFV_UserCtl ctl = (CVCSend_3MFFV_UserCtl)_baseCVCControl;
                        ctl.UpdateIndividualBlock(curMode);
                    }
                }
                else
                {
                    CVCSend_UserCtl ctl = (CVCSend_UserCtl)_baseCVCControl;
                    ctl.UpdateIndividualBlock(curMode);
                }
            }
        }

        /// <summary>
        /// The holder is used only by EqualizerApplyButtonClick, to report that applied data is
        /// complete.
        /// </summary>
        public void SetCalViewHolderInfo(ICalViewsHolder calview)
        {
            _calviewHolder = calview;
        }

        /// <summary>
        /// Walks three tree levels: top-level containers, their child nodes, then grandchildren. A
        /// grandchild whose group is mapped to a mode bit becomes read-only according to that
        /// toggle's state. An HFK mapping takes precedence over a DMSS one.
        /// </summary>
        private void EnableTabGroupItems()
        {
            try
            {
                if (m_SpecViewTreeViewCtrl != null)
                {
                    string bitName = "";
                    foreach (var firstTreeViewItem in m_SpecViewTreeViewCtrl.Items)
                    {
                        // ContainerFromItem returns null for items whose container is not
                        // generated yet. The resulting exception is caught below, and the walk
                        // stops after logging.
                        TreeViewItem item = m_SpecViewTreeViewCtrl.ItemContainerGenerator.ContainerFromItem(firstTreeViewItem) as TreeViewItem;
                        BaseTreeViewModel treeViewModel = (BaseTreeViewModel)item.Header;
                        var childNodes = treeViewModel.ChildNodes;
                        foreach (BaseTreeViewModel node in childNodes)
                        {
                            var gchildnodes = node.ChildNodes;
                            foreach (BaseTreeViewModel gnode in gchildnodes)
                            {
                                var groupName = gnode.GroupName;
                                if (this._mapGroupHFKModeConfigBitName != null && this._mapGroupHFKModeConfigBitName.ContainsKey(groupName))
                                {
                                    bitName = this._mapGroupHFKModeConfigBitName[groupName];
                                    bool value = this._modeControl.GetToggleBtnCheckStatus(bitName, 0);
                                    gnode.SetReadOnly(value);
                                }
                                else if (this._mapGroupDMSSModeConfigBitName != null && this._mapGroupDMSSModeConfigBitName.ContainsKey(groupName))
                                {
                                    bitName = this._mapGroupDMSSModeConfigBitName[groupName];
                                    bool value = this._modeControl.GetToggleBtnCheckStatus(bitName, 1);
                                    gnode.SetReadOnly(value);
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                obviro.mm.avt.Diagnostics.Logging.Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Information, _LOGTAG, "Exception during Enable/disable group item in calibration view" + ex.ToString());
            }
        }

        /// <summary>
        /// The id is reinterpreted as an EMODULEID member. An id with no named member gives an
        /// unnamed value whose ToString is its number, so none of the substring tests elsewhere
        /// match it.
        /// </summary>
        private EMODULEID ConvertModuletoEnum(uint moduleID)
        {
            EMODULEID searchModuleName = EMODULEID.None;

            try
            {
                searchModuleName = (EMODULEID)(int)moduleID;
            }
            catch (Exception e)
            {
                obviro.mm.avt.Diagnostics.Logging.Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Information, _LOGTAG, "Moduel ID does not exists." + e.ToString());
            }
            return searchModuleName;
        }

        /// <summary>
        /// Chooses the diagram control type from substrings of the module's enum name, records the
        /// mic count and hands the control's mode configuration to the mode control. The status
        /// query definition is looked up at a fixed offset from the module id and may be null.
        /// </summary>
        private BaseKymeraUserCtl GetCVCControl(uint moduleId)
        {
            uint statId = moduleId + 1261568u;
            IParamDefinition statusQueryDef = null;
            BaseKymeraUserCtl ctl = null;
            Dictionary<String, Dictionary<String, List<String>>> configGroupItemBitMap;
            Dictionary<string, Dictionary<string, string>> dictagMapGroupItemNameBitNames = new Dictionary<string, Dictionary<string, string>>();
            Dictionary<string, List<string>> dictConfigItembitNames;
            Dictionary<string, Dictionary<string, List<string>>> dictConfigItembittagNames;

            statusQueryDef = _moduleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamId == statId);

            EMODULEID selectedModule = ConvertModuletoEnum(moduleId);
            if (selectedModule != EMODULEID.None)
            {
                string name = selectedModule.ToString();

                if (name.Contains("_1M"))
                {
                    m_numMics = 1;
                    if (name.Contains("HS"))
                    {
                        ctl = new CVCSend_1MHS_UserCtl(_calMode, _interfaceIdToDefMap, moduleId, statusQueryDef);
                        CVCSend_1MHS_UserCtl specViewCtl = (CVCSend_1MHS_UserCtl)ctl;
                        specViewCtl.GetModeConfigInfo(out configGroupItemBitMap, out dictagMapGroupItemNameBitNames, out dictConfigItembitNames, out dictConfigItembittagNames);
                        _modeControl.SetModeConfigInfo(configGroupItemBitMap, dictConfigItembitNames, dictConfigItembittagNames);
                    }
                    else if (name.Contains("SPKR"))
                    {
                        ctl = new CVCSend_1MSP_UserCtl(_calMode, _interfaceIdToDefMap, moduleId, statusQueryDef);
                        CVCSend_1MSP_UserCtl specViewCtl = (CVCSend_1MSP_UserCtl)ctl;
                        specViewCtl.GetModeConfigInfo(out configGroupItemBitMap, out dictagMapGroupItemNameBitNames, out dictConfigItembitNames, out dictConfigItembittagNames);
                        _modeControl.SetModeConfigInfo(configGroupItemBitMap, dictConfigItembitNames, dictConfigItembittagNames);
                    }
                }
                else if (name.Contains("_2M"))
                {
                    m_numMics = 2;
                    if (name.Contains("HSE"))
                    {
                        ctl = new CVCSend_2MHSe_UserCtl(_calMode, _interfaceIdToDefMap, moduleId, statusQueryDef);
                        CVCSend_2MHSe_UserCtl specViewCtl = (CVCSend_2MHSe_UserCtl)ctl;
                        specViewCtl.GetModeConfigInfo(out configGroupItemBitMap, out dictagMapGroupItemNameBitNames, out dictConfigItembitNames, out dictConfigItembittagNames);
                        _modeControl.SetModeConfigInfo(configGroupItemBitMap, dictConfigItembitNames, dictConfigItembittagNames);
                    }
                    else if (name.Contains("HSB"))
                    {
                        ctl = new CVCSend_2MHSb_UserCtl(_calMode, _interfaceIdToDefMap, moduleId, statusQueryDef);
                        CVCSend_2MHSb_UserCtl specViewCtl = (CVCSend_2MHSb_UserCtl)ctl;
                        specViewCtl.GetModeConfigInfo(out configGroupItemBitMap, out dictagMapGroupItemNameBitNames, out dictConfigItembitNames, out dictConfigItembittagNames);
                        _modeControl.SetModeConfigInfo(configGroupItemBitMap, dictConfigItembitNames, dictConfigItembittagNames);
                    }
                    else if (name.Contains("SPKRB"))
                    {
                        ctl = new CVCSend_2MSP_UserCtl(_calMode, _interfaceIdToDefMap, moduleId, statusQueryDef);
                        CVCSend_2MSP_UserCtl specViewCtl = (CVCSend_2MSP_UserCtl)ctl;
                        specViewCtl.GetModeConfigInfo(out configGroupItemBitMap, out dictagMapGroupItemNameBitNames, out dictConfigItembitNames, out dictConfigItembittagNames);
                        _modeControl.SetModeConfigInfo(configGroupItemBitMap, dictConfigItembitNames, dictConfigItembittagNames);
                    }

                }
                else if (name.Contains("_3M"))
                {
                    m_numMics = 3;
                    if (name.Contains("SPKRCIRC_VA"))
                    {
                        ctl = new CVCSend_3MFFV_UserCtl(_calMode, _interfaceIdToDefMap, moduleId, statusQueryDef);
                        CVCSend_3MFFV_UserCtl specViewCtl = (CVCSend_3MFFV_UserCtl)ctl;
                        specViewCtl.GetModeConfigInfo(out configGroupItemBitMap, out dictagMapGroupItemNameBitNames, out dictConfigItembitNames, out dictConfigItembittagNames);
                        _modeControl.SetModeConfigInfo(configGroupItemBitMap, dictConfigItembitNames, dictConfigItembittagNames);
                    }
                }
                else
                {
                    ctl = new CVCSend_UserCtl(_calMode, _interfaceIdToDefMap, moduleId, statusQueryDef);
                }

            }

            // The group-to-bit maps are taken only when the control reported them; otherwise the
            // fields keep their previous values.
            if (dictagMapGroupItemNameBitNames != null && dictagMapGroupItemNameBitNames.ContainsKey("HFK"))
            {
                _mapGroupHFKModeConfigBitName = dictagMapGroupItemNameBitNames[_modeControl.STR_HFK_CONFIG_KEY];
            }

            if (dictagMapGroupItemNameBitNames != null && dictagMapGroupItemNameBitNames.ContainsKey("DMSS"))
            {
                _mapGroupDMSSModeConfigBitName = dictagMapGroupItemNameBitNames[_modeControl.STR_DMSS_CONFIG_KEY];
            }


            return ctl;
        }

        /// <summary>
        /// Builds a new dictionary on each call holding five named equalizer presets, each of
        /// exactly 33 hex strings. The dialog receives them as its default presets through
        /// SetPresetInfo.
        /// </summary>
        private Dictionary<string, string[]> LoadHardcodePresets()
        {
            return new Dictionary<string, string[]>()
                    {
                    {
                        "Low Boost", new string[] {
                            "0x00124905","0x00000001","0x40000000","0x33D7C67D","0x8CB856BC","0x42142EA3","0x35EBF521","0x8CB856BC",
                            "0x2BCFD81C","0x9B07F34A","0x41292CBE","0x2CF904DA","0x9B07F34A","0x1FA4BE70","0xB6FB9F10","0x40000000",
                            "0x1FA4BE70","0xB6FB9F10","0x1BF1A10E","0xD6A06AE9","0x7FFFFFFF","0x1BF1A10E","0xD6A06AE9","0xE5D37D7A",
                            "0x45F2CA84","0x7FFFFFFF","0xE5D37D7A","0x45F2CA84","0x00000001","0x00000001","0x00000001","0x00000000",
                            "0x00000000"}
                    },

                    {
                        "Mid Softener", new string[] {
                            "0x00000101","0x00000001","0x40000000","0x60E595BB","0x88D154C9","0x75AA4203","0x568FD7BF","0x88D154C9",
                            "0x00000000","0x00000000","0x00000000","0x00000000","0x00000000","0x00000000","0x00000000","0x00000000",
                            "0x00000000","0x00000000","0x00000000","0x00000000","0x00000000","0x00000000","0x00000000","0x00000000",
                            "0x00000000","0x00000000","0x00000000","0x00000000","0x00000000","0x00000000","0x00000000","0x00000000",
                            "0x00000000"}
                    },

                    {
                        "Gentle High Boost", new string[] {
                            "0x00000902","0x00000001","0x40000000","0x1F86FFBD","0xD3AC3E8B","0x7A73E503","0x19FAE4C1","0xD3AC3E8B",
                            "0xE9D084C4","0x26DA927D","0x4EBCCC09","0xF88D50CD","0x26DA927D","0x00000000","0x00000000","0x00000000",
                            "0x00000000","0x00000000","0x00000000","0x00000000","0x00000000","0x00000000","0x00000000","0x00000000",
                            "0x00000000","0x00000000","0x00000000","0x00000000","0x00000000","0x00000001","0x00000000","0x00000000",
                            "0x00000000"}
                    },

                    {
                        "V Curve", new string[] {
                            "0x00124905","0x00000001","0x40000000","0x33E77BF0","0x8CABB134","0x42117EFB","0x35F8FAEC","0x8CABB134",
                            "0x2BE803E9","0x9AF31874","0x4127C8F0","0x2D0FCCDA","0x9AF31874","0x2087C797","0xB90FF1A8","0x3C6491D7",
                            "0x1CEC596E","0xB90FF1A8","0x0D941829","0xE8D51653","0x42E63818","0x107A5042","0xE8D51653","0xE9D084C4",
                            "0x26DA927D","0x4EBCCC09","0xF88D50CD","0x26DA927D","0x00000001","0x00000001","0x00000001","0x00000001",
                            "0x00000001"}
                    },


                     {
                        "5 Stage Graphic EQ", new string[] {
                            "0x00124905","0x00000001","0x40000000","0x34417D1C","0x8E595629","0x40000000","0x34417D1C","0x8E595629",
                            "0x2C1D2840","0x9BD3EA2C","0x40000000","0x2C1D2840","0x9BD3EA2C","0x1FC70C6E","0xB6E22094","0x40000000",
                            "0x1FC70C6E","0xB6E22094","0x1D7DADFB","0xD2A9815E","0x7FFFFFFF","0x1D7DADFB","0xD2A9815E","0xE65614A0",
                            "0x464F44E7","0x7FFFFFFF","0xE65614A0","0x464F44E7","0x00000001","0x00000001","0x00000001","0x00000000",
                            "0x00000000"}
                    }
            };
        }
    }
}
