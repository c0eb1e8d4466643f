using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Xml.Linq;
using System.Xml;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.GenericControls.GenericTreeViewEx;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using obviro.mm.avt.OBPM_Controls.EQView;
using obviro.mm.avt.OBPM_Controls.KymeraUserControl;
using obviro.mm.avt.CVCRECVFeaturePlugin.CalibrationView.Views.FlagControls;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels;
using obviro.mm.avt.CVCRECVFeaturePlugin.CalibrationView.Views;


namespace obviro.mm.avt.CVCRECVFeaturePlugin.CalibrationView
{
    /// <summary>
    /// Class providing the user interface for CVC Receiver
    /// Implements ICalViewController
    /// </summary>
    partial class CVCRECVSpecView : UserControl, ICalViewController, INotifyPropertyChanged
    {
        private const string _LOGTAG = "CVC_RCV_SPECVIEW";

        /// <summary>
        /// Delegate used to read the UI persist data
        /// </summary>
        public delegate FPResult Delegate_GetUIPersistData(out byte[] data);

        /// <summary>
        /// Delegate used to store the UI persist data
        /// </summary>
        public delegate FPResult Delegate_SetUIPersistData(byte[] data);

        /// <summary>
        /// Utils instance
        /// </summary>
        private Utils _utilsInstance;

        /// <summary>
        ///  Variable to store calibration mode: Online/Cached/Offline
        /// </summary>
        private CALIBRATION_MODE _calMode;

        /// <summary>
        /// XElement to store Mode XmlData .
        /// Currently want to display the first mode Element.
        /// </summary>
        private XElement _dataViewXmlNode;

        /// <summary>
        /// Values are compared by enum order in GetCalibrationViewStatus, so later values win.
        /// </summary>
        private CALVIEW_STATUS _calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;

        /// <summary>
        /// Variable to store PP ModuleId for algorithm.
        /// </summary>
        private uint _moduleId;

        private List<uint> _pids;

        /// <summary>
        /// Event is raised for every calibration modification .
        /// </summary>
        public event Action<ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified;

        /// <summary>
        /// Event raised to read the UI persist data
        /// </summary>
        public event Delegate_GetUIPersistData SpecView_GetUIPersistData;

        /// <summary>
        /// Event raised to store the UI persist data
        /// </summary>
        public event Delegate_SetUIPersistData SpecView_SetUIPersistData;

        /// <summary>
        /// This is always created as CVCRECV_UserCtl, which the casts in this class rely on.
        /// </summary>
        private BaseKymeraUserCtl _baseCVCControl;

        /// <summary>
        ///  UserControl for showing Mode values as FLAGS
        /// </summary>
        private ModeControl _modeControl;

        /// <summary>
        /// Generic Calview used for tree view display /edit
        /// </summary>
        private GenericCalViewExController _genericCalViewExController;

        /// <summary>
        /// Maps interfaces id to their definitions
        /// </summary>
        private Dictionary<uint, XmlNode> _interfaceIdToDefMap;

        /// <summary>
        /// moduleName from Edt
        /// </summary>
        private string _moduleName;
    
        /// <summary>
        /// Stores the IFph
        /// </summary>
        private IFeaturePluginHost _ifph;

        /// <summary>
        /// Stores the module definition corresponding to RTP algorithm
        /// </summary>
        private IModuleDefinition _moduleDefinition;

        /// <summary>
        /// Mapping group name and ModeConfig bit name .Created to map group name (Echo cancellation , Noise cancellation
        /// with mode configbit name (ModeConfig.EC FLAG , ModeConfig.NC FLAG)
        /// </summary>
        private Dictionary<string, string> _mapGroupModeConfigBitName;

        /// <summary>
        /// Advanced view check box of the generic tree view
        /// </summary>
        private CheckBox m_SpecViewAdvChkBox;

        /// <summary>
        /// Tree view control of the generic tree view
        /// </summary>
        private TreeView m_SpecViewTreeViewCtrl;

        /// <summary>
        /// This matches the index of the Grid row holding modeControlStackPanel in the XAML.
        /// </summary>
        private int gridmodeControlHeightIndex = 3;

        /// <summary>
        /// This is the height used when the mode row is shown. A height of 0 hides the row.
        /// </summary>
        private int _modeControlHeight = 30;

        /// <summary>
        /// This is set from the position of the RCV_CONFIG element in the Parameters list. It is
        /// the start index used when the mode value is copied into a payload.
        /// </summary>
        private int _modeConfigIndexItem = 0;

        /// <summary>
        /// calview Holder to get Manual override controls Info and update teriminal information
        /// </summary>
        private ICalViewsHolder _calviewHolder;

        //Block enable /disable flag clicked
        private bool _bAdvanceView = false;

        //Tracking blocks numbers which is clicked(Metric calibration,HT,PBE,PEQ).it is +ve number
        private int _numBlockSelected = 0;


        /// <summary>
        /// Constructor of the View Controller
        /// </summary>
        /// <param name="dataViewXmlNode"></param>
        /// <param name="calMode"></param>
        /// <param name="featurePluginHost"></param>
        /// <param name="interfaceIdToDefMap"></param>
        public CVCRECVSpecView(Utils utilsInstance, CALIBRATION_MODE calMode, IFeaturePluginHost featurePluginHost,
            Dictionary<uint, XmlNode> interfaceIdToDefMap, string moduleName, 
            uint moduleId, List<uint> pids, obviro.mm.avt.GenericControls.Utility.XmlParser.IXmlDefinitionsDatabase xmlDefinitionDatabase)
        {
            InitializeComponent();
            _ifph = featurePluginHost;
            _interfaceIdToDefMap = interfaceIdToDefMap;
            _moduleName = moduleName;
            this.DataContext = this;
            _utilsInstance = utilsInstance;
            _calMode = calMode;
            _moduleId = moduleId;
            _pids = pids;

            try
            {
                InitializeViewComponents(utilsInstance, calMode, featurePluginHost, interfaceIdToDefMap, xmlDefinitionDatabase);
            }
            catch (Exception ex)
            {
                // Any failure during initialization is logged here, and the constructor still
                // returns with the later fields unset.
                Logger.Instance.Log(LogMsgTypes.Error, _LOGTAG, "Exception during initalizing CVC receive spec view class" + ex.ToString());
            }

        }

        /// <summary>
        /// Intializes the user controls based on the calibration Mode (Online
        /// /Cache/Offline ) and creates corresponsing top level containers if
        /// necessary. These view components will be returned to the user using
        /// the GetCalibrationView() function
        /// </summary>
        /// <param name="utilsInstance"></param>
        /// <param name="calMode"></param>
        private void InitializeViewComponents(Utils utilsInstance, CALIBRATION_MODE calMode,IFeaturePluginHost featurePluginHost, Dictionary<uint, XmlNode> interfaceIdToDefMap, IXmlDefinitionsDatabase xmlDefinitionDatabase)
        {

            if (featurePluginHost.hDefinitionsManager.GetModuleDefinition(_moduleId, out _moduleDefinition).Code
              == FPResult.ERROR_CODE.SUCCESS)
            {
                if (_moduleDefinition != null)
                {
                    _genericCalViewExController = new GenericCalViewExController(_moduleDefinition, 
                        featurePluginHost.hDefinitionsManager, calMode, TREE_VIEW_TYPE.FLAT);
                    _genericCalViewExController.OnCalibrationDataModified += GenericCalView_OnCalibrationDataModified;
                }
            }

            // Add mode control for FLAG Control
            _modeControl = new ModeControl(_moduleId);
            _modeControl.OnModeValueModified += OnModeOrFlagValueModified;
            modeContentControl.Content = _modeControl;

            IConfigElement modeConfigParamElement;

            // _dataViewXmlNode is assigned nowhere else, so on the constructor path this block
            // always runs.
            if (_dataViewXmlNode == null)
            {
                string configelementName = "RCV_CONFIG";

                var parmDefinition = _moduleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamName == "Parameters");

                if (parmDefinition != null)
                {                 
                    // The first element whose name contains RCV_CONFIG is used. Its XML and
                    // default value seed the mode control.
                    modeConfigParamElement = parmDefinition.ElementsList.FirstOrDefault(item => ((IConfigurableElement)item).Name.Contains(configelementName)) as IConfigElement;
                    if (modeConfigParamElement != null)
                    {
                        modeConfigParamElement.GenerateXml(out _dataViewXmlNode);
                        string modeConfigDefaultValue = modeConfigParamElement.GetDefaultValueStr(null);

                        _modeControl.SetModeXmlElement(_dataViewXmlNode, modeConfigDefaultValue);

                        // To get modeConfig Index value in element list to update mode control while
                        // Manual override button clicked.
                        _modeConfigIndexItem = parmDefinition.ElementsList.IndexOf(modeConfigParamElement);
                    }
                }
            }

           // This needs _moduleDefinition loaded above, because GetCVCControl reads its
           // ParamDefinitions.
           _baseCVCControl = GetCVCControl(_moduleId);
            _baseCVCControl.OnBlockCheckChanged += OnCVCBlockCheckChanged;
            m_userCtlContent.Content = _baseCVCControl;
            ((obviro.mm.avt.CVCRECVFeaturePlugin.CalibrationView.Views.CVCRECV_UserCtl)_baseCVCControl).eventSourceSinkTerminalLabelClick += OnSourceSinkTerminalLabelClick;

            List<string> terminalInputs;
            List<string> terminalOutputs;

            // Override controls are built only online, and only when the control reports them as
            // displayed. Terminal info below is read both online and offline.
            if (_calMode == CALIBRATION_MODE.CM_ONLINE)
            {
                bool ret = _baseCVCControl.GetOverrideCtrlDisplayStatus();

                if (ret)
                {
                    Dictionary<string, Dictionary<string, UInt16>> groupOptions;
                    Dictionary<string, UInt16> readies;
                    _ifph.hQCCDataEnumerator.GetControls(_moduleId, out groupOptions, out readies);
                    // Initializing Data View
                    _baseCVCControl.InitializeOverrideControls(_moduleId, groupOptions, readies, OnOverrideControlMessage);
                }
            }

            if (_calMode == CALIBRATION_MODE.CM_ONLINE || _calMode == CALIBRATION_MODE.CM_OFFLINE)
            {
                _ifph.hQCCDataEnumerator.ReadTerminalInfo(_moduleId, out terminalInputs, out terminalOutputs);

                //for codec stream where we don't have any interfaces
                CVCRECV_UserCtl cVCRECV_UserCtl = (CVCRECV_UserCtl)_baseCVCControl;
                cVCRECV_UserCtl.UpdateTerminalInfos(terminalInputs, terminalOutputs);
            }

            // Precondition: the module definition was found above. Otherwise the controller is
            // null and initialization stops, and the constructor logs the exception.
            Control generictreeview = _genericCalViewExController.GetCalibrationView();

            GenericTreeView treeview = (GenericTreeView)generictreeview;

            // The advanced check box and the tree are found by position. Child 0 of the content
            // Grid is a Grid holding the CheckBox at index 0, and child 1 is the TreeView. If the
            // content is not a Grid, both fields stay null.
            Grid gridmainGrid = treeview.Content as Grid;

            if (gridmainGrid != null)
            {
                UIElementCollection uIElementCollectionGridmain = gridmainGrid.Children;

                System.Windows.Controls.Grid gridAdvancecBoxControl = uIElementCollectionGridmain[0] as Grid;
                UIElementCollection uIElementCollectionGridAdvancecBoxControl = gridAdvancecBoxControl.Children;
                m_SpecViewAdvChkBox = uIElementCollectionGridAdvancecBoxControl[0] as CheckBox;
                m_SpecViewAdvChkBox.Click += SpecView_AdvanceChkBox_click;

                m_SpecViewTreeViewCtrl = uIElementCollectionGridmain[1] as TreeView;
            }

            // Row 3 of colummainGrid holds the mode control. It starts collapsed and is shown at
            // _modeControlHeight once a non-PEQ block is checked.
            if (colummainGrid.RowDefinitions.Count > gridmodeControlHeightIndex)
            {
                colummainGrid.RowDefinitions[gridmodeControlHeightIndex].Height = new GridLength(0);  //Hide modeConfig control when no block is selected default
            }

        }

        void SpecView_AdvanceChkBox_click(object sender, RoutedEventArgs e)
        {
            CheckBox m_SpecViewAdvChkBox = (CheckBox)sender;
            // The value stored below is read when the first block is opened, to re-check the box.
            bool bchecked = (bool)m_SpecViewAdvChkBox.IsChecked;

            ((CVCRECV_UserCtl)_baseCVCControl).DisplayAdminModeInfo(m_SpecViewAdvChkBox.IsChecked.Value);

            //To get Advanceview flag used on toggle button click give algorithm delay
            _bAdvanceView = bchecked;
        }

        /// <summary>
        /// Updates TerminalInput Output Label with device Name
        /// </summary>
        void OnSourceSinkTerminalLabelClick(string terminalText)
        {
            string opDeviceName = "OP:";
            //text may contain delay information along with input /output control 
            if (terminalText.Contains(opDeviceName))
            {
                string[] opupperLayerInfos = terminalText.Split(',');

                int OpLayerCount = opupperLayerInfos.Count();

                if (OpLayerCount > 0)
                {
                    string OpUPLInfo = opupperLayerInfos[0];

                    if (OpUPLInfo.Contains(opDeviceName))
                    {
                        // The colon is searched in the whole text, not only in the first
                        // comma-separated part.
                        int index = terminalText.IndexOf(':');

                        // This takes the six characters after the first colon. For example,
                        // "OP:0x0012,..." gives "0x0012". Only a value containing "0x" is passed
                        // on.
                        string UPLId = terminalText.Substring(index + 1, Math.Min(6, terminalText.Length - index - 1));

                        if (UPLId.Contains("0x"))
                        {
                            _ifph.hQCCDataEnumerator.ShowCapabilityView(UPLId);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Method to pass the override message from Cal-View to ACDB Layer
        /// </summary>
        public void OnOverrideControlMessage(uint moduleId, string Control, string Value)
        {
            _ifph.hQCCDataEnumerator.ControlMessage(moduleId, Control, Value);
        }

        /// <summary>
        /// This event will raise (OnCalibrationDataModified) if user  modifies the values and the possibility of modified data is more.
        /// Eg :  
        /// Echo cancellation Slider modified
        /// Noise cancellation Slider modified
        /// Noise suppression Slider modified
        /// SCF config bit flag modified 
        /// etc
        /// Modified data will be get  For our block to our data View using GetPayloadFromView().
        /// Modeconfig value added to modified data pid_fata and event is raised
        /// </summary>
        void RaiseCalibrationDataModifiedEvent()
        {
            _calViewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
            if (OnCalibrationDataModified != null)
            {
                var tmp = new Dictionary<uint, byte[]>();
                // The payloads come from the tree view and the mode value from the mode control.
                _genericCalViewExController.GetPayloadFromView(out tmp);

                var keyslist = tmp.Select(kvp => kvp.Key).ToList();

                // read the value in the control if any change has happened
                uint modeControlValue = (uint)ConverterUtils.ConvertStringToI32(_modeControl.ModeValueText);

                byte[] array = ConverterUtils.ConvertUInt32ToByte(modeControlValue);

                Dictionary<uint, byte[]> pid_Data = new Dictionary<uint, byte[]>();

                // Only the second key in the dictionary's enumeration order gets the mode value.
                // With fewer than two payloads, the tree is refreshed with an empty map and tmp
                // goes out unchanged.
                if (keyslist.Count > 1)
                {                           
                    byte[] intbytearray = tmp[keyslist[1]];

                    // The payload array is the same object that tmp holds under that key, so
                    // copying the mode value into it also changes the map the host receives below.
                    // Four bytes of the mode value are copied starting at index
                    // _modeConfigIndexItem.
                    Array.Copy(array, 0, intbytearray, _modeConfigIndexItem, 4);

                    pid_Data.Add(keyslist[1], intbytearray);
                }

                // Only the entry carrying the mode value is written back, so the tree shows it
                // too.
                _genericCalViewExController.UpdatePayloadToView(pid_Data);
                           
                OnCalibrationDataModified(this, tmp);
            }
        }

        /// <summary>
        /// Did cleanup on closing.Cleanup ToggleButton Array ,ModeControl Delegate and GenericCalView_OnCalibrationDataModified
        /// </summary>

        public void Dispose()
        {
            // Clearing Toggle Button Array Information
            _baseCVCControl.ClearToggleButtonArrayInfo();

            // This reverses each subscription made during initialization before the controls are
            // disposed.
            _modeControl.OnModeValueModified -= OnModeOrFlagValueModified;

            _baseCVCControl.OnBlockCheckChanged -= OnCVCBlockCheckChanged;

            _genericCalViewExController.OnCalibrationDataModified -= GenericCalView_OnCalibrationDataModified;

            m_SpecViewAdvChkBox.Click -= SpecView_AdvanceChkBox_click;

            ((CVCRECV_UserCtl)_baseCVCControl).eventSourceSinkTerminalLabelClick -= OnSourceSinkTerminalLabelClick;

            ((CVCRECV_UserCtl)_baseCVCControl).Dispose();

            _genericCalViewExController.Dispose();
        }

        /// <summary>
        /// Thios delegate will execute if the key controls value modified using FLAG control.
        /// This method will update the data in our own grid and update modecontol groupitems. 
        /// </summary>
        /// <param name="buttontag"></param>
        /// <param name="checkValue"></param>
        void OnModeOrFlagValueModified(string buttontag, bool checkValue)
        {
            // RaiseCalibrationDataModifiedEvent already marks the view modified, so the host is
            // notified before the tree groups are enabled or disabled.
            RaiseCalibrationDataModifiedEvent();

            _calViewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
            // The group is looked up by its mode config bit name. With no match, the default pair
            // has a null Key and the tree is left alone. When several groups map to the same bit,
            // only the first is updated.
            var savepair = _mapGroupModeConfigBitName.FirstOrDefault(item => item.Value == buttontag);

            if (savepair.Key != null)
            {
                ConfigUtilityFun.EnableGroupItem(m_SpecViewTreeViewCtrl, savepair.Key, checkValue);
            }

        }

        /// Reffers when data of any controls using in genericcalview changed.
        void GenericCalView_OnCalibrationDataModified(
                       ICalViewController calViewController,
                       Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            if (OnCalibrationDataModified != null)
            {
                OnCalibrationDataModified(this, interfaceIdToPayloadMap);
            }
        }


        /// <summary>
        /// Function to get preset values of Graphic EQ
        /// </summary>
        /// <returns>preset values</returns>
        private Dictionary<string, string[]> LoadHardcodePresets()
        {
            // Each preset is a list of 33 hex words, handed to the EQ dialog as is.
            return new Dictionary<string, string[]>
            {
                {"Low Boost", new string[] {
                    "0x00124905","0x00000001","0x40000000","0x33E77BF0","0x8CABB134","0x42117EFB","0x35F8FAEC",
                    "0x8CABB134","0x2BE803E9","0x9AF31874","0x4127C8F0","0x2D0FCCDA","0x9AF31874","0x1FC70C6E",
                    "0xB6E22094","0x40000000","0x1FC70C6E","0xB6E22094","0x1C4BA35E","0xD68BAD80","0x7FFFFFFF",
                    "0x1C4BA35E","0xD68BAD80","0xE65614A0","0x464F44E7","0x7FFFFFFF","0xE65614A0","0x464F44E7",
                    "0x00000001","0x00000001","0x00000001","0x00000000","0x00000000"} },
                {"Mid Softener", new string[] {
                    "0x00000101","0x00000001","0x40000000","0x60E595BB","0x88D154C9","0x75AA4203","0x568FD7BF",
                    "0x88D154C9","0x00000000","0x00000000","0x00000000","0x00000000","0x00000000","0x00000000",
                    "0x00000000","0x00000000","0x00000000","0x00000000","0x00000000","0x00000000","0x00000000",
                    "0x00000000","0x00000000","0x00000000","0x00000000","0x00000000","0x00000000","0x00000000",
                    "0x00000000","0x00000000","0x00000000","0x00000000","0x00000000"} },
                {"Gentle High Boost", new string[] {
                    "0x00000902","0x00000001","0x40000000","0x1F86FFBD","0xD3AC3E8B","0x7A73E503","0x19FAE4C1",
                    "0xD3AC3E8B","0xE9D084C4","0x26DA927D","0x4EBCCC09","0xF88D50CD","0x26DA927D","0x00000000",
                    "0x00000000","0x00000000","0x00000000","0x00000000","0x00000000","0x00000000","0x00000000",
                    "0x00000000","0x00000000","0x00000000","0x00000000","0x00000000","0x00000000","0x00000000",
                    "0x00000000","0x00000001","0x00000000","0x00000000","0x00000000"} },
                {"V Curve", new string[] {
                    "0x00124905","0x00000001","0x40000000","0x33E77BF0","0x8CABB134","0x42117EFB","0x35F8FAEC",
                    "0x8CABB134","0x2BE803E9","0x9AF31874","0x4127C8F0","0x2D0FCCDA","0x9AF31874","0x2087C797",
                    "0xB90FF1A8","0x3C6491D7","0x1CEC596E","0xB90FF1A8","0x0D941829","0xE8D51653","0x42E63818",
                    "0x107A5042","0xE8D51653","0xE9D084C4","0x26DA927D","0x4EBCCC09","0xF88D50CD","0x26DA927D",
                    "0x00000001","0x00000001","0x00000001","0x00000001","0x00000001"} },
                {"5 Stage Graphic EQ", new string[] {
                    "0x00124905","0x00000001","0x40000000","0x34417D1C","0x8E595629","0x40000000","0x34417D1C",
                    "0x8E595629","0x2C1D2840","0x9BD3EA2C","0x40000000","0x2C1D2840","0x9BD3EA2C","0x1FC70C6E",
                    "0xB6E22094","0x40000000","0x1FC70C6E","0xB6E22094","0x1D7DADFB","0xD2A9815E","0x7FFFFFFF",
                    "0x1D7DADFB","0xD2A9815E","0xE65614A0","0x464F44E7","0x7FFFFFFF","0xE65614A0","0x464F44E7",
                    "0x00000001","0x00000001","0x00000001","0x00000000","0x00000000"} }
            };
        }

        /// <summary>
        /// GetCVCControl... depending on the mode it returns the kymerausercontrol
        /// Also Populates the modeControl at that instance with the config data
        /// And default Data taken from EDT corresponding Db creation
        /// </summary>
        /// <param name="CalibrationMode"></param>
        /// <returns></returns>
        private BaseKymeraUserCtl GetCVCControl(uint moduleId)
        {
            IParamDefinition parmDefinition = null;

            BaseKymeraUserCtl returnControl = null;

            // BasicKymera node Id
            uint statId = moduleId + 0x134000u;

            // statId is the module id plus 0x134000. For example, module 31 gives 0x13401F. When
            // no such parameter exists, parmDefinition stays null.
            parmDefinition = _moduleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamId == statId);

            returnControl = new CVCRECV_UserCtl(_calMode, parmDefinition);

            if (returnControl != null)
            {
                Dictionary<string, List<string>> modeconfigGroups;

                List<string> echoRefInput;

                ((CVCRECV_UserCtl)returnControl).GetModeConfigInfo(out modeconfigGroups, out _mapGroupModeConfigBitName, out echoRefInput);

                _modeControl.SetModeConfigInfo(modeconfigGroups, echoRefInput);
            }

            return returnControl;
        }

        /// <summary>
        /// for enable/disable Group item to disable readonly used TreeViewItemControl and find contain child element or not
        /// using childelement using key got from map coloumn to readonly to disable items.
        /// </summary>
        private void EnableTabGroupItems()
        {
            try
            {
                string gridBitName = "";

                ItemsControl itemscontrol = m_SpecViewTreeViewCtrl;

                if (itemscontrol != null)
                {
                    // Only the two levels below each root are visited. Any exception ends the
                    // whole walk and is only logged.
                    foreach (object item in itemscontrol.Items)
                    {
                        TreeViewItem treeroot = itemscontrol.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;

                        BaseTreeViewModel subRoot = (BaseTreeViewModel)treeroot.Header;

                        ObservableCollection<BaseTreeViewModel> childorSubNodes = subRoot.ChildNodes;

                        foreach (BaseTreeViewModel subNode in childorSubNodes)
                        {
                            ObservableCollection<BaseTreeViewModel> subNodeChildElements = subNode.ChildNodes;

                            foreach (BaseTreeViewModel childNode in subNodeChildElements)
                            {
                                string headerGroupName = childNode.GroupName;

                                if (_mapGroupModeConfigBitName.ContainsKey(headerGroupName))
                                {
                                    gridBitName = _mapGroupModeConfigBitName[headerGroupName];
                                    bool toggleCheckVal = _modeControl.GetToggleBtnCheckStatus(gridBitName);
                                    // The toggle state of the group's mode bit is passed straight
                                    // to SetReadOnly.
                                    childNode.SetReadOnly(toggleCheckVal); 
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                obviro.mm.avt.Diagnostics.Logging.Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, _LOGTAG, 
                    "Exception during Enable/disable group item in calibration view" + ex.ToString());

            }
        }

        /// <summary>
        /// Set caliview Holder information to get ICalViewsHolder _calviewHolder
        /// </summary>
        /// <param name="calview"></param>
        public void SetCalViewHolderInfo(ICalViewsHolder calview)
        {
            _calviewHolder = calview;
        }

        /// <summary>
        /// Implements Func to load kymera control , and disable overridecontrol in ACDB mode.
        /// Loads kymeracontrol (loads kymera control display),modeControl based on modeConfiguration,layout and settings based on Online/Offline.
        /// Adds grouptreeview to UI , reponsible for block View.
        /// Opens equalizer view event onCVCBlockCheckChanged.
        /// </summary>
        public System.Windows.Controls.Control GetCalibrationView()
        {
            // Add block View
            genericTreeViewContentControl.Content = _genericCalViewExController.GetCalibrationView();

            // The view itself is returned. The tree view is attached only when the host asks for
            // it.
            return this;
        }

        #region Equalizer specific functions

        /// <summary>
        /// Handler function for ApplyButtonClick in Eqspecview
        /// </summary>
        /// <param name="pid_Data">PID/Data map from EqActview</param>
        /// <returns>bool true/false</returns>
        private bool EqualizerApplyButtonClick(Dictionary<uint, byte[]> pid_Map)
        {
            bool toReturn = false;
            // Without a host subscriber, nothing is reported or written and false is returned.
            if (OnCalibrationDataModified != null)
            {
                _calViewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
                // right now we are not bothered about Return status
                GenericCalView_OnCalibrationDataModified(this, pid_Map);
               
                FPResult fpResult = new FPResult();

                fpResult = _genericCalViewExController.UpdatePayloadToView(pid_Map);
                
                // if there is any change for this block then modify the map and return back
                // <moduleId,PIDinArray>
                Dictionary<CALTABLE_INDEX, uint> Comid = new Dictionary<CALTABLE_INDEX, uint>()
                    {
                     { CALTABLE_INDEX.MODULE, _moduleId}
                    };

                // The table is addressed by the module instance id only, with INVALID as the table
                // id.
                ACDB_CALTABLE tableId = ACDB_CALTABLE.NONE;

                fpResult = _ifph.hACDBDataEnumerator.SetCalData(tableId, Comid, pid_Map);

                //send the data back
                if (fpResult.Code == FPResult.ERROR_CODE.SUCCESS)
                {
                    _calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
                    // True is returned only when the write succeeded and the holder implements
                    // ICalViewControl.
                    if (_calviewHolder != null)
                    {
                        ICalViewControl obj = _calviewHolder;

                        if (obj != null)
                        {
                            //set the data complete, send acknowledge as true
                            obj.SetDataComplete(true, "");
                            toReturn = true;

                        }

                    }
                }
                else
                {
                    obviro.mm.avt.Diagnostics.Logging.Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, _LOGTAG, "Error in setting parameters for Equalizer during apply button click");
                }
            }
            
            return toReturn;
        }

        private int GetPEQSampleRate()
        {
            int sampleRate = 8000;
            // based on the moduleId
            switch (_moduleId)
            {
                // Each case pairs two module ids with one rate. Unknown ids fall back to 8000. For
                // example, 85 or 16397 give 48000.
                case Constants.MODULE_ID_CVC_RCV_NB:
                case Constants.MODULE_ID_CVC_RCV_NB_DOWNLOAD:
                    sampleRate = 8000;
                    break;
                case Constants.MODULE_ID_CVC_RCV_WB:
                case Constants.MODULE_ID_CVC_RCV_WB_DOWNLOAD:
                    sampleRate = 16000;
                    break;
                case Constants.MODULE_ID_CVC_RCV_UWB:
                case Constants.MODULE_ID_CVC_RCV_UWB_DOWNLOAD:
                    sampleRate = 24000;
                    break;
                case Constants.MODULE_ID_CVC_RCV_SWB:
                case Constants.MODULE_ID_CVC_RCV_SWB_DOWNLOAD:
                    sampleRate = 32000;
                    break;
                case Constants.MODULE_ID_CVC_RCV_FB:
                case Constants.MODULE_ID_CVC_RCV_FB_DOWNLOAD:
                    sampleRate = 48000;
                    break;
                case Constants.MODULE_ID_CVC_RCV_FE:
                case Constants.MODULE_ID_CVC_RCV_FE_DOWNLOAD:
                    sampleRate = 16000;
                    break;
                default:
                    sampleRate = 8000;
                    break;
            };
            return sampleRate;
        }
        #endregion

        /// <summary>
        /// Updated data on using block like EC/NC etc.
        /// onCalibrationdataModified & calviewstatus value modified.
        /// based on Block click Equalization window opened and group item which associated with group item enableditem modified in treeview.
        /// </summary>
        /// <param name="isChecked"></param>
        void OnCVCBlockCheckChanged(string blockName, bool isChecked)
        {
            int samplerate = 8000;
            string EqualizerCtl = "PEQ";
            if (isChecked)
            {
                if (blockName == EqualizerCtl)
                {
                    samplerate = GetPEQSampleRate();
                    // The EQ parameter id is the module id plus 0x133000. For example, module 31
                    // gives 0x13301F.
                    uint parmId = _moduleId + 0x133000u;

                    var eqParamDefinition = _moduleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamId == parmId);

                    _baseCVCControl.UpdateFormBlockforSelection("Equalization");

                    Dictionary<uint, byte[]> pid_Data = null;
                    GetPayloadFromView(out pid_Data);

                    byte[] uiPersistData;
                    
                    // The persisted preset data is read before the dialog opens and handed to it
                    // together with the built-in presets.
                    SpecView_GetUIPersistData(out uiPersistData);

                    Dictionary<string, string[]> presetDetails = LoadHardcodePresets();

                    EQSpecView eqSpecView = new EQSpecView(pid_Data, samplerate, true,
                   5, eqParamDefinition);
                    // Set all available preset data saved in the file
                    eqSpecView.SetPresetInfo(uiPersistData, presetDetails);

                    eqSpecView.OnEqApplyButtonClicked += EqualizerApplyButtonClick;

                    // ShowDialog blocks until the dialog closes. The apply handler is attached
                    // only for the dialog's lifetime, so each apply click writes to the device
                    // while the dialog is open.
                    System.Windows.Forms.DialogResult result = eqSpecView.ShowDialog();

                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        bool hasChanged = eqSpecView.GetDataModifiedStatus();
                        if (hasChanged)
                        {
                            // means something changed, inform user
                            if(OnCalibrationDataModified != null)
                            {
                                FPResult fpResult = new FPResult();
                                fpResult = _genericCalViewExController.UpdatePayloadToView(eqSpecView.pid_Map);
                                // The host is notified only after the tree has accepted the
                                // dialog's map.
                                if (fpResult.Code == FPResult.ERROR_CODE.SUCCESS)
                                {
                                    GenericCalView_OnCalibrationDataModified(this, eqSpecView.pid_Map);
                                    _calViewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
                                }
                            }
                        }
                    }
                    // raise event for preset options change
                    if(eqSpecView.PresetModified)
                    {
                        // Preset changes are persisted whatever the dialog result was, including a
                        // cancel.
                        SpecView_SetUIPersistData(eqSpecView.m_uiPersistData);
                        obviro.mm.avt.Diagnostics.Logging.Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, _LOGTAG,
                            "Preset modified for Capability " + _moduleName);
                    }

                    eqSpecView.OnEqApplyButtonClicked -= EqualizerApplyButtonClick;

                    ((CVCRECV_UserCtl)_baseCVCControl).DisableEQCtrl();
                }
                else
                {

                    _genericCalViewExController.AddGroup(blockName);

                    // Setting IsChecked from code does not raise Click, so
                    // SpecView_AdvanceChkBox_click and DisplayAdminModeInfo do not run again here.
                    // This only restores the box when the first block is opened while the stored
                    // advanced flag is set.
                    if (_numBlockSelected == 0 && _bAdvanceView == true)
                    {
                        m_SpecViewAdvChkBox.IsChecked = true;
                    }

                    // This counter decides whether the mode row is shown. Here it is raised only
                    // for non-PEQ blocks.
                    _numBlockSelected++;

                    _modeControl.AddModeConfigItem(blockName);

                    EnableTabGroupItems();
                    
                    //show modeconfigControl window when eco cancell nc etc block checked needs to show

                    if (colummainGrid.RowDefinitions.Count > gridmodeControlHeightIndex)
                    {
                        //this code for display control countroller and make the mode control visibility.
                        colummainGrid.RowDefinitions[gridmodeControlHeightIndex].Height = new GridLength(_modeControlHeight);
                    }
                }
            }
            else 
            {                
                _genericCalViewExController.RemoveGroup(blockName);
                // The mode row is hidden once this count reaches zero.
                if (blockName != EqualizerCtl)
                {              
                    _numBlockSelected--;

                    _modeControl.RemoveModeConfigItem(blockName);

                    if ((_numBlockSelected == 0) && (colummainGrid.RowDefinitions.Count > gridmodeControlHeightIndex))
                    {
                        //Hide mode control since no block is selected
                        colummainGrid.RowDefinitions[gridmodeControlHeightIndex].Height = new GridLength(0);
                    }

                }
            }

        }

        /// <summary>
        /// Expander_Expanded , Expander_Collapsed,GetUIPersistData,UpdatePayloadToView ,GetPayloadFromView etc are used for
        /// EqualizerCtrl which reffer values based on equalizer
        /// </summary>

        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            Expander ep = sender as Expander;
            ep.Header = "Collapse Specialized View";

        }
        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            Expander ep = sender as Expander;
            ep.Header = "Expand Specialized View";
        }
        public FPResult UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            FPResult fpResult = new FPResult();
            // Cached and offline maps always go to the tree and the mode control, whatever their
            // size.
            if (_calMode == CALIBRATION_MODE.CM_OFFLINE)
            {
                fpResult = _genericCalViewExController.UpdatePayloadToView(interfaceIdToPayloadMap);
                if (_modeControl != null)
                {
                    _modeControl.UpdateModeValue(interfaceIdToPayloadMap);
                }
            }
            else
            {
                // In online mode, a map with one entry or none skips the tree and the mode control
                // and only reaches the statistics display below.
                if (interfaceIdToPayloadMap.Count() > 1)
                {
                    fpResult = _genericCalViewExController.UpdatePayloadToView(interfaceIdToPayloadMap);
                    if (_modeControl != null)
                    {
                        _modeControl.UpdateModeValue(interfaceIdToPayloadMap);
                    }

                }


                // Block button backgrounds are repainted only when the statistics update changed
                // the current mode value.
                int currentModeBoolvalBeforeUpdate = _baseCVCControl.GetCurModeValue();

                _baseCVCControl.UpdateStatisticPayloadToView(_moduleId, interfaceIdToPayloadMap);

                int currentModeBoolvalAfterUpdate = _baseCVCControl.GetCurModeValue();

                if (currentModeBoolvalBeforeUpdate != currentModeBoolvalAfterUpdate)
                {
                    _baseCVCControl.UpdateBtnBlockBackGround();
                }
            }

            // Incoming data marks the view complete, but it never overwrites a pending user
            // modification.
            if (_calViewStatus != CALVIEW_STATUS.CVS_UNSAVED_DATA)
                _calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;

            return fpResult;
        }

        public FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            return _genericCalViewExController.GetPayloadFromView(out PID_DataMap);
        }

        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            CALVIEW_STATUS viewStatus1;
            FPResult toReturn = _genericCalViewExController.GetCalibrationViewStatus(out viewStatus1);
            // Whichever status comes later in CALVIEW_STATUS order is reported, so neither the
            // tree's status nor this view's own status hides the other.
            if(viewStatus1 > _calViewStatus)
            {
                viewStatus = viewStatus1;
            }
            else
            {
                viewStatus = _calViewStatus;
            }

            return toReturn;
        }


        public string GetHelpKeywordAtPoint(int x, int y)
        {
            return "";
        }

        /// <summary>
        /// Update Status of ViewController
        /// </summary>
        public void SetDataComplete()
        {
            _genericCalViewExController.SetDataComplete();
            _modeControl.SetDataComplete();
            _calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
        }

        public FPResult GetUIPersistData(out byte[] uiPersistData)
        {
            // A default FPResult is always returned. The data comes from whichever handler is
            // subscribed.
            SpecView_GetUIPersistData(out uiPersistData);
            return new FPResult();
        }

        /// <summary>
        /// Implements INotifyPropertyChanged Interface
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {

            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }
}
