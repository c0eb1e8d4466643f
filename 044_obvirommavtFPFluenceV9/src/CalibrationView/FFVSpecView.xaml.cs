/*
 * A WPF user control that implements a calibration view controller by combining three parts: a
 * block topology panel, a generic tree of calibration parameters, and a real-time monitoring panel
 * that exists only in CM_RTCRTM mode when monitoring is supported. The constructor stores its
 * inputs, builds the child controls and wires their events, so checking a block adds its group to
 * the tree and marks it active for monitoring. Payloads enter through UpdatePayloadToView, which
 * parses each PID, passes calibration-policy PIDs to the tree and syncs the enable checkbox.
 * GetPayloadFromView reads the tree back, filters it by tool policy and overwrites the enable PID
 * from the checkbox. _calViewStatus is shared by loading, editing and status queries, and
 * _ignoreDataChangedEvents mutes checkbox events while code sets the box.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GenericControls.GenericTreeViewEx;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.FluenceCustomControls.Views;
using obviro.mm.avt.OBPM_Controls.KymeraUserControl;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FP_FluenceV9.TuningTool;
using obviro.mm.avt.FP_FluenceV9.CalibrationView.Views;
using obviro.mm.avt.HelpWindowUtilsNS.WPFUtility;
using System.Xml.Linq;
using System;

namespace obviro.mm.avt.FP_FluenceV9.CalibrationView
{
  /// <summary>
  /// Interaction logic for FFVSpecView.xaml
  /// </summary>
  internal partial class FFVSpecView : UserControl, IConfigurableCalViewController, INotifyPropertyChanged, IToolTipProvider
  {
    #region Private Members

    /// <summary>
    /// Set true while code itself sets the enable checkbox, so EnableCheckBox_Changed does not
    /// treat that change as a user edit and raise a modification event.
    /// </summary>
    private bool _ignoreDataChangedEvents = false;
    private const uint RTM_LOGGING_PARAM = 0x00010EB1;
    /// <summary>
    /// Decides which module-definition view getPidsFromModule reads and whether the monitoring
    /// panel is built.
    /// </summary>
    private CALIBRATION_MODE _calMode;
    private Dictionary<CALTABLE_INDEX, uint> _indices;
    private bool _isRTMSupported;
    private uint _moduleId;
    /// <summary>
    /// Maps each interface ID to its definition node; UpdatePayloadToView reads each node's
    /// optional "version" attribute.
    /// </summary>
    private Dictionary<uint, XmlNode> _interfaceIdToDefMap;
    private string _moduleName;
    private string _moduleDefXml;
    /// <summary>
    /// Becomes CVS_INITIALIZED on a payload load or SetDataComplete and CVS_UNSAVED_DATA on an
    /// enable-checkbox edit; GetCalibrationViewStatus compares it with the tree's status.
    /// </summary>
    private CALVIEW_STATUS _calViewStatus;

    #endregion

    #region Private Members

    /// <summary>
    /// Its block check events decide which groups the tree shows.
    /// </summary>
    private BaseTopologyUserCtl _baseFluenceControl;
    private GenericCalViewExController _genericCalViewController;
    private IFPH_DefinitionsManager _definitionsManagerHandle;
    private IModuleDefinition _moduledefinition;
    /// <summary>
    /// Stays null unless the mode is CM_RTCRTM and monitoring is supported, so every use checks for
    /// null.
    /// </summary>
    private RTM_SpecView _rtmSpecView;
    private Visibility _isLibVersionsVisible;

    #endregion

    #region Public Members

    /// <summary>
    /// Raises PropertyChanged on every set, even when the value is unchanged; since DataContext is
    /// this control, XAML bindings pick the change up.
    /// </summary>
    public Visibility IsLibVersionsVisible
    {
      get
      {
        return _isLibVersionsVisible;
      }
      set
      {
        _isLibVersionsVisible = value;
        this.RaisePropertyChanged("IsLibVersionsVisible");
      }
    }

    #endregion

    #region IConfigurableCalViewController Members

    public event Action<ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified;

    /// <summary>
    /// Each call appends another tab that wraps the tree's view; the control returned is this user
    /// control, not the tree.
    /// </summary>
    public Control GetCalibrationView()
    {
      genericTreeViewContentControl.Items.Add(new TabItem() { Header = "Generic Tree View", Content = _genericCalViewController.GetCalibrationView() });
      return this;
    }

    /// <summary>
    /// Converts the screen point to local coordinates, hit-tests it, then walks to the nearest
    /// element that carries a tooltip keyword; a miss at any step yields an empty string, never
    /// null.
    /// </summary>
    public string GetHelpKeywordAtPoint(int x, int y)
    {
      Point point = this.PointFromScreen(new Point(x, y));
      IInputElement hitElement = this.InputHitTest(point);
      if (null != hitElement)
      {
        DependencyObject hitObject = hitElement as DependencyObject;
        if (null != hitObject)
        {
          DependencyObject keywordElement = WPFUtils.GetUIElementWithToolTipKeyword(hitObject);
          if (null != keywordElement)
          {
            string keyword = ToolTipKeywordManager.GetToolTipKeyword(keywordElement);
            if (null != keyword)
            {
              return keyword;
            }
          }
        }
      }
      return "";
    }

    /// <summary>
    /// Passes the whole map to the tree with no parsing, policy filtering or checkbox sync, and
    /// reports success whatever the tree returns.
    /// </summary>
    public FPResult UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
    {
      _genericCalViewController.UpdatePayloadToView(interfaceIdToPayloadMap);
      return new FPResult();
    }

    /// <summary>
    /// Refresh behaves exactly like the single-argument update.
    /// </summary>
    public FPResult RefreshPayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
    {
      return UpdatePayloadToView(interfaceIdToPayloadMap);
    }

    /// <summary>
    /// Only replaces the stored definition, which GetPayloadFromView and the checkbox handler use;
    /// the tree keeps the definition it was built with.
    /// </summary>
    public FPResult UpdateModuleDefinitionToView(IModuleDefinition moduleDefinition)
    {
      _moduledefinition = moduleDefinition;
      return new FPResult();
    }

    public FPResult UpdatePayloadToView(IModuleDefinition moduleDefinition, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
    {
      // Builds the version map first, with null when a node has no "version" attribute; the
      // topology uses it to pick the always-selected blocks.
      Dictionary<uint, uint?> interfaceIdToVersionMap = new Dictionary<uint, uint?>();
      foreach (uint interfaceId in _interfaceIdToDefMap.Keys)
      {
        uint? version = null;
        if (null != _interfaceIdToDefMap[interfaceId].Attributes["version"])
        {
          version = ConverterUtils.ConvertIDStrToUInt32(_interfaceIdToDefMap[interfaceId].Attributes["version"].Value);
        }
        interfaceIdToVersionMap.Add(interfaceId, version);
      }

      Dictionary<uint, byte[]> calibrationPayloadMap = new Dictionary<uint, byte[]>();
      // Every known PID in the map is parsed, whatever its policy. The first failure returns an
      // error before the tree is touched, and the status does not change; for example, PID 16
      // gives "Failed to parse payload for PID: 0x10".
      foreach (IParamDefinition paramDef in moduleDefinition.ParamDefinitions)
      {
        if (interfaceIdToPayloadMap.ContainsKey(paramDef.ParamId))
        {
          string parseMessage;
          bool isParsed = paramDef.ParsePayload(interfaceIdToPayloadMap[paramDef.ParamId], out parseMessage);
          if (!isParsed)
          {
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "Failed to parse payload for PID: " + string.Format("0x{0:X}", paramDef.ParamId));
          }

          if (paramDef.ToolPolicy == TOOL_POLICY.CALIBRATION)
          {
            // Only CALIBRATION-policy PIDs reach the tree; payload PIDs that have no definition
            // are ignored.
            calibrationPayloadMap.Add(paramDef.ParamId, interfaceIdToPayloadMap[paramDef.ParamId]);
            if (Constants.PARAM_ID_VOICE_MOD_ENABLE == paramDef.ParamId)
            {
              // Syncs the checkbox from the parsed definition while its change events are muted.
              UpdateEnableCheckBoxStatus(paramDef);
            }
          }
        }
      }

      // The tree's result is returned even if it reports an error, and the status is still set to
      // initialized.
      FPResult result = _genericCalViewController.UpdatePayloadToView(calibrationPayloadMap);
      // The always-selected blocks are added only on the first payload load after construction.
      // The status then becomes CVS_INITIALIZED, so later loads skip this step.
      if (_calViewStatus == CALVIEW_STATUS.CVS_UNINITIALIZED)
      {
        List<string> alwaysSelectedBlocks = _baseFluenceControl.GetAlwaysSelectedBlocks(interfaceIdToVersionMap);
        alwaysSelectedBlocks.ForEach(item => _genericCalViewController.AddGroup(item));
      }
      // Runs after every successful parse, so it also turns CVS_UNSAVED_DATA back into
      // CVS_INITIALIZED.
      _calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
      return result;
    }

    public FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
    {
      // A null (indeterminate) checkbox state counts as unchecked.
      uint enableValue = 0;
      if (m_fluenceEnableCheckBox.IsChecked == true)
      {
        enableValue = 1;
      }
      else
      {
        enableValue = 0;
      }

      // Takes the tree's full map first, then prunes it against the stored definition's tool
      // policies.
      FPResult result = _genericCalViewController.GetPayloadFromView(out PID_DataMap);
      foreach (IParamDefinition paramDef in _moduledefinition.ParamDefinitions)
      {
        // Only PIDs with an RTC, CALIBRATION or CALIBRATION_AND_RTC tool policy stay in the returned
        // map; every other PID the tree produced is dropped.
        if (paramDef.ToolPolicy != TOOL_POLICY.RTC
          && paramDef.ToolPolicy != TOOL_POLICY.CALIBRATION
          && paramDef.ToolPolicy != TOOL_POLICY.CALIBRATION_AND_RTC)
        {
          PID_DataMap.Remove(paramDef.ParamId);
        }
      }

      // The enable PID is only replaced, never added: when present it becomes the four bytes from
      // BitConverter, so checked gives 01 00 00 00 on a little-endian machine.
      if (PID_DataMap.ContainsKey(Constants.PARAM_ID_VOICE_MOD_ENABLE))
      {
        PID_DataMap[Constants.PARAM_ID_VOICE_MOD_ENABLE] = BitConverter.GetBytes(enableValue);
      }
      return result;
    }

    /// <summary>
    /// Reports whichever status ranks higher in enum order, and returns the tree's call result.
    /// </summary>
    public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
    {
      CALVIEW_STATUS genericViewStatus;
      FPResult result = _genericCalViewController.GetCalibrationViewStatus(out genericViewStatus);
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
    /// Marks both this view and the tree complete; an unsaved state here turns back into
    /// initialized.
    /// </summary>
    public void SetDataComplete()
    {
      _calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
      _genericCalViewController.SetDataComplete();
    }

    /// <summary>
    /// UI persistence is not offered: the result is always an UNSUPPORTED_SERVICES error with null
    /// data.
    /// </summary>
    public FPResult GetUIPersistData(out byte[] uiPersistData)
    {
      FPResult result = new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_SERVICES, "");
      uiPersistData = null;
      return result;
    }

    #endregion

    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void RaisePropertyChanged(string propertyName)
    {
      if (null != PropertyChanged)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    #endregion

    #region Constructor and Initializers

    public FFVSpecView(IFPH_DefinitionsManager definitionsManagerHandle,
      IModuleDefinition moduledefinition,
      uint numChannels,
      CALIBRATION_MODE calMode,
      Dictionary<CALTABLE_INDEX, uint> indices,
      IFeaturePluginHost featurePluginHost,
      Dictionary<uint, XmlNode> interfaceIdToDefMap,
      uint moduleId,
      string moduleName,
      string moduleDefXml,
      bool isRTMSupported
      )
    {
      // CVS_UNINITIALIZED marks that the always-selected blocks have not been added yet; see
      // UpdatePayloadToView.
      _calViewStatus = CALVIEW_STATUS.CVS_UNINITIALIZED;
      // Must run before InititlizeViewCompents, which sets the content of controls declared in
      // XAML.
      InitializeComponent();
      this.DataContext = this;

      _definitionsManagerHandle = definitionsManagerHandle;
      _moduledefinition = moduledefinition;
      _calMode = calMode;
      _indices = indices;
      _isRTMSupported = isRTMSupported;
      _moduleId = moduleId;
      _interfaceIdToDefMap = interfaceIdToDefMap;
      _moduleName = moduleName;
      _moduleDefXml = moduleDefXml;

      // The fields above must be assigned first, because the tree is built from _moduledefinition
      // and _definitionsManagerHandle, and the monitoring panel needs _isRTMSupported and
      // _indices.
      InititlizeViewCompents(calMode, featurePluginHost, moduleId, numChannels);

      // The parent window can only be found once the control is loaded; if Loaded fires more than
      // once, Closed gets one more handler each time.
      this.Loaded += (s, e) =>
      {
        Window parentWindow = Window.GetWindow(this);
        if (null != parentWindow)
        {
          parentWindow.Closed += new EventHandler(OnParentWindowClosed);
        }
      };

    }

    /// <summary>
    /// Called when the parent window is closed
    /// Clears the RTM graph to avoid events
    /// </summary>
    void OnParentWindowClosed(object sender, EventArgs e)
    {
      // Null when no monitoring panel was built, so there is nothing to clear.
      if (null == _rtmSpecView) return;
      _rtmSpecView.ClearGraphs();
    }

    /// <summary>
    /// Initiliaze the control, and also the event handlers
    /// </summary>
    /// <param name="calMode"></param>
    /// <param name="featurePluginHost"></param>
    /// <param name="moduleId"></param>
    /// <param name="numChannels"></param>
    private void InititlizeViewCompents(CALIBRATION_MODE calMode, IFeaturePluginHost featurePluginHost, uint moduleId, uint numChannels)
    {
      // Gives the topology panel a back-reference to this view and the channel count.
      _baseFluenceControl = new FFV_BlockViewUserCtl(this, numChannels);
      _baseFluenceControl.OnBlockCheckChanged += OnFluenceBlockCheckChanged;
      m_userCtlContent.Content = _baseFluenceControl;
      // GROUP mode lets the block handlers add and remove tree content by group name.
      _genericCalViewController = new GenericCalViewExController(_moduledefinition,
                                                                    _definitionsManagerHandle,
                                                                    calMode,
                                                                    TREE_VIEW_TYPE.GROUP);
      _genericCalViewController.OnCalibrationDataModified += GenericCalView_OnCalibrationDataModified;

      // Both conditions must hold; in any other case no monitoring panel or recording handlers
      // exist.
      if (calMode == CALIBRATION_MODE.CM_RTCRTM && _isRTMSupported)
      {
        _rtmSpecView = new RTM_SpecView(_moduledefinition.ModuleId, featurePluginHost.hDSPRealtimeTuning, _definitionsManagerHandle, false, _indices, true);
        tuningContentControl.Content = _rtmSpecView;
        _rtmSpecView.RecordingStoppedEvent += OnRtmRecordingStopped;
        //clear the generic view for tuning cals, will have huge list otherwise
        _rtmSpecView.RecordingStartedEvent += OnRecordingStartedEvent;
      }
    }

    private void OnRecordingStartedEvent(object sender, EventArgs e)
    {
      // Removes whatever tab sits at index 1 when there is more than one, which depends on the tab
      // order that GetCalibrationView and OnRtmRecordingStopped build.
      if (genericTreeViewContentControl.Items.Count > 1)
      {
        genericTreeViewContentControl.Items.RemoveAt(1);
      }
    }

    private void OnRtmRecordingStopped(object sender, EventArgs e)
    {
      // Every stop creates a new settings window and appends a new tab, so repeated stops add more
      // tabs.
      RTM_SettingsWindowV2 rtmSettingsWindow = new RTM_SettingsWindowV2();
      _rtmSpecView.AddRtmSettingsWindow(rtmSettingsWindow);
      genericTreeViewContentControl.Items.Add(new TabItem() { Content = rtmSettingsWindow, Header = "RTM Setting" });
    }

    /// <summary>
    /// Checks the box when the node's "value" equals the text after the first '|' in "boolean"; for
    /// "0|1", a value of "1" checks it. If there is no '|', IndexOf returns -1, so the whole
    /// attribute is compared.
    /// </summary>
    private void UpdateEnableCheckBoxStatus(XmlNode dataViewXml)
    {
      string paramADID = ConverterUtils.GetXmlPath("INTERFACE", "I_id", ConverterUtils.ConvertIDUInt32ToStr(Constants.PARAM_ID_VOICE_MOD_ENABLE));
      XmlNode moduleValueNode = dataViewXml.SelectSingleNode(paramADID);

      if (null != moduleValueNode)
      {
        XmlNode valueNode = moduleValueNode.FirstChild;
        string booleanAttribute = valueNode.Attributes["boolean"].Value;
        string nodeValue = valueNode.Attributes["value"].Value;
        // The flag wraps the checkbox writes so EnableCheckBox_Changed ignores them.
        _ignoreDataChangedEvents = true;
        if (nodeValue == booleanAttribute.Substring(booleanAttribute.IndexOf('|') + 1)) //value=1
        {
          m_fluenceEnableCheckBox.IsChecked = true;
        }
        else
        {
          m_fluenceEnableCheckBox.IsChecked = false;
        }
        _ignoreDataChangedEvents = false;
      }
    }

    private void UpdateEnableCheckBoxStatus(IParamDefinition iParamDef)
    {
      _ignoreDataChangedEvents = true;
      // Reads the first element's value string as a number: zero unchecks the box and any other
      // value checks it.
      m_fluenceEnableCheckBox.IsChecked = ConverterUtils.ConvertIDStrToInt32(((IConfigElement)iParamDef.ElementsList[0]).GetValue()) == 0 ? false : true;
      _ignoreDataChangedEvents = false;
    }

    private void RaiseCalibrationDataModifiedEvent()
    {
      // Marks the data unsaved before notifying, even with no subscribers; the event then carries
      // the full filtered payload from GetPayloadFromView.
      _calViewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
      if (null != OnCalibrationDataModified)
      {
        Dictionary<uint, byte[]> interfaceIdToPayloadMap;
        this.GetPayloadFromView(out interfaceIdToPayloadMap);

        OnCalibrationDataModified(this, interfaceIdToPayloadMap);
      }
    }

    public void Dispose()
    {
      // A new delegate over the same method compares equal, so this removes the handler added
      // during initialization.
      _baseFluenceControl.OnBlockCheckChanged -= new obviro.mm.avt.FluenceCustomControls.Views.BlockCheckChangedEventHandler(OnFluenceBlockCheckChanged);

      this._genericCalViewController.OnCalibrationDataModified -= new Action<ICalViewController, Dictionary<uint, byte[]>>(GenericCalView_OnCalibrationDataModified);
      this._genericCalViewController.Dispose();
    }

    #endregion

    #region Event Handlers

    private void OnModeOrFlagValueModified()
    {
      RaiseCalibrationDataModifiedEvent();
    }

    /// <summary>
    /// Relays tree edits as if they came from this view, without changing _calViewStatus.
    /// </summary>
    private void GenericCalView_OnCalibrationDataModified(ICalViewController calViewController, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
    {
      if (null != OnCalibrationDataModified)
      {
        OnCalibrationDataModified(this, interfaceIdToPayloadMap);
      }
    }

    /// <summary>
    /// A normal block maps to one tree group and one monitoring block. "LEC_MIC" instead fans out
    /// to the eight groups LEC_MIC1 to LEC_MIC8 and is not passed to the monitoring view.
    /// </summary>
    private void OnFluenceBlockCheckChanged(string blockName, bool isChecked)
    {
      if (blockName != "LEC_MIC")
      {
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
      else
      {
        if (isChecked)
        {
          for (int i = 1; i <= 8; i++)
            _genericCalViewController.AddGroup("LEC_MIC" + i);
        }
        else
        {
          for (int i = 1; i <= 8; i++)
            _genericCalViewController.RemoveGroup("LEC_MIC" + i);
        }
      }
    }

    private void EnableCheckBox_Changed(object sender, RoutedEventArgs e)
    {
      e.Handled = true;    // routed event bubbled up and hit the handler of all parent control. Setting handled to true here will make sure that it gets called only once

      // Changes made by code still mark the event handled but stop here.
      if (_ignoreDataChangedEvents) return;
      CheckBox checkbox = sender as CheckBox;

      if (null != checkbox)
      {
        // Finds the enable PID, writes "0x1" or "0x0" into its first element, and raises a
        // modification event; the event fires even when the element list is empty.
        foreach (var paramDef in _moduledefinition.ParamDefinitions)
        {
          if (Constants.PARAM_ID_VOICE_MOD_ENABLE == paramDef.ParamId)
          {
            if (paramDef.ElementsList.Count > 0)
            {
              if (checkbox.IsChecked == true)
                ((IConfigElement)paramDef.ElementsList[0]).SetValue("0x1");
              else
                ((IConfigElement)paramDef.ElementsList[0]).SetValue("0x0");
            }

            this.RaiseCalibrationDataModifiedEvent();
          }
        }
      }
    }

    private void Expander_Expanded(object sender, RoutedEventArgs e)
    {
      Expander expander = sender as Expander;
      // The header text offers the opposite action to the current state.
      expander.Header = "Collapse Topology View";
    }

    private void Expander_Collapsed(object sender, RoutedEventArgs e)
    {
      Expander expander = sender as Expander;
      expander.Header = "Expand Topology View";
    }

    /// <summary>
    /// Reparses the stored XML on each call and collects the I_id attribute of each direct child
    /// element of the chosen view, skipping non-element nodes.
    /// </summary>
    public void getPidsFromModule(out List<uint> pidList)
    {
      pidList = new List<uint>();
      XElement parsedModuleDefXml = XElement.Parse(_moduleDefXml);
      XElement configNodeList = null; int i_id;
      // CM_UNKNOWN yields an empty list; the tuning modes read DATA_VIEW and RTM reads RT_VIEW.
      switch (_calMode)
      {
        case CALIBRATION_MODE.CM_OFFLINE:
        case CALIBRATION_MODE.CM_ONLINE:
          configNodeList = parsedModuleDefXml.Element("DATA_VIEW");
          break;
        case CALIBRATION_MODE.CM_RTCRTM:
          configNodeList = parsedModuleDefXml.Element("RT_VIEW");
          break;
        case CALIBRATION_MODE.CM_UNKNOWN:
          pidList = new List<uint>();
          return;
      }

      XNode node = configNodeList.FirstNode;
      XNode next = node;
      while (null != next)
      {
        // Resetting before each element keeps a previous element's value from carrying over.
        i_id = 0;
        node = next;
        if (node is XElement)
        {
          ConverterUtils.ConvertToInt32((string)((XElement)node).Attribute("I_id"), ref i_id);
          // A negative ID wraps when cast, so -1 becomes 4294967295.
          pidList.Add((uint)i_id);
        }
        next = node.NextNode;
      }
    }

    #endregion

    #region Helper Functions

    /// <summary>
    /// Prefixes the keyword with the module name: module "M" and keyword "Gain" give "M.Gain".
    /// </summary>
    public string GetToolTip(string keyword)
    {
      keyword = _moduleName + "." + keyword;
      return keyword;
    }
    #endregion
  }
}
