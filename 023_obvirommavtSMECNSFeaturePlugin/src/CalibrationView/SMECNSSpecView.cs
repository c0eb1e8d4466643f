/*
 * Builds a WPF calibration view for one module from a topology control, mode and flags controls, a
 * generic data tree and, in real-time mode, an RTM tuning panel. The constructor creates these
 * sub-views and subscribes to their change events. UpdatePayloadToView merges the interface
 * definitions with incoming payloads into a DATA_VIEW XML tree. That tree drives the enable
 * checkbox, the version lists, the mode and flags controls and the tree. Edits from any sub-view
 * reach the host through OnCalibrationDataModified, and topology block checks add or remove groups
 * in the tree and the RTM panel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml;

using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.FluenceCustomControls.Views;
using obviro.mm.avt.OBPM_Controls.KymeraUserControl;
using obviro.mm.avt.GenericControls.GenericTreeView;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.SMECNSFeaturePlugin.CalibrationView.Views;
using obviro.mm.avt.SMECNSFeaturePlugin.CalibrationView.Views.FlagControls;
using obviro.mm.avt.SMECNSFeaturePlugin.TuningTool;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.SMECNSFeaturePlugin.CalibrationView
{
    /// <summary>
    /// Immutable pair of an interface display name and a numeric version, used as the item type of
    /// the two version lists bound by the view.
    /// </summary>
    internal class InterfaceNameVersion
    {
        private string _aliasName;
        private uint _version;

        public string AliasName
        {
            get { return _aliasName; }
        }

        public string Version
        {
            // Formats as at least four upper-case hex digits, so a version of 0x12 shows as
            // "0x0012"; values above 0xFFFF simply print more digits.
            get { return "0x" + _version.ToString("X4"); }
        }

        public InterfaceNameVersion(string aliasName, uint version)
        {
            _aliasName = aliasName;
            _version = version;
        }
    }

    /// <summary>
    /// Interaction logic for SMECNSSpecView.xaml
    /// </summary>
    internal partial class SMECNSSpecView : UserControl, ICalViewController, INotifyPropertyChanged
    {
        /// <summary>
        /// Interface id whose presence in the definitions map decides whether the RTM panel is told
        /// that the streaming-status parameter exists.
        /// </summary>
        private const uint RTM_LOGGING_PARAM = 0x00010EB1;

        #region private members

        private obviro.mm.avt.GenericControls.Utility.XmlParser.Utils _utilsInstance;
        /// <summary>
        /// Set while UpdateEnableCheckBoxStatus changes the checkbox from data, so
        /// EnableCheckBox_Changed skips writing back and raising a modified event.
        /// </summary>
        private bool _ignoreDataChangedEvents = false;
        /// <summary>
        /// DATA_VIEW tree rebuilt on each UpdatePayloadToView; EnableCheckBox_Changed edits it in
        /// place, so it must be set before the checkbox is used.
        /// </summary>
        private XmlNode _dataViewXmlNode;
        private CALIBRATION_MODE _calMode;
        private Dictionary<CALTABLE_INDEX, uint> _indices;
        private uint _moduleId;
        private List<uint> _pids;
        private BaseTopologyUserCtl _baseFluenceControl = null;
        private ModeControl _modeControl;
        private FlagsControl _flagsControl;
        private GenericCalViewController _genericCalViewController = null;
        /// <summary>
        /// Stays null unless the calibration mode is CM_RTCRTM, so every use checks it first.
        /// </summary>
        private RTM_SpecView _rtmSpecView = null;
        private Dictionary<uint, XmlNode> _interfaceIdToDefMap = null;
        private string _moduleName = "";
        /// <summary>
        /// Starts uninitialized, becomes initialized after the first payload load and unsaved-data
        /// after a local edit; GetCalibrationViewStatus combines it with the tree's status.
        /// </summary>
        private CALVIEW_STATUS _calViewStatus = CALVIEW_STATUS.CVS_UNINITIALIZED;
        private Visibility _isLibVersionsVisible;
        private ObservableCollection<InterfaceNameVersion> _interfaceAliasVersionsList;
        private ObservableCollection<InterfaceNameVersion> _interfaceAliasLibVersionsList;

        #endregion

        #region public members

        public Visibility IsLibVersionsVisible
        {
            get { return _isLibVersionsVisible; }
            set
            {
                _isLibVersionsVisible = value;
                RaisePropertyChanged("IsLibVersionsVisible");
            }
        }

        public ObservableCollection<InterfaceNameVersion> InterfaceAliasVersionsList
        {
            get { return _interfaceAliasVersionsList; }
        }

        public ObservableCollection<InterfaceNameVersion> InterfaceAliasLibVersionsList
        {
            get { return _interfaceAliasLibVersionsList; }
        }

        /// <summary>
        /// Event to pass calibration data and status
        /// </summary>
        public event Action<ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified;

        #endregion

        #region ICalViewController implementation
        /// <summary>
        /// Gets view to display for calibration.
        /// </summary>
        /// <returns>View to display for calibration</returns>
        public System.Windows.Controls.Control GetCalibrationView()
        {  
            // Places the generic controller's tree inside this control and returns the whole
            // composite view, not the tree alone.
            genericTreeViewContentControl.Content = this._genericCalViewController.GetCalibrationView();
            return (this);
        }

        /// <summary>
        /// Get help keyword on a click.
        /// </summary>
        /// <param name="x">x of the locaiton pointed by mouse</param>
        /// <param name="y">y of the locaiton pointed by mouse</param>
        /// <returns>Returns data view help</returns>
        public string GetHelpKeywordAtPoint(int x, int y)
        {
            // Always returns an empty string, whatever point is given.
            return "";
        }

        /// <summary>
        /// Set calibration data to view.
        /// </summary>
        /// <param name="interfaceIdToPayloadMap">Map of PID to payload</param>
        /// <returns>FPResult with error code field set.</returns>
        public FPResult UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            // Maps each defined interface id to its version attribute, or to null when the
            // definition has none; the topology control uses it to choose always-selected blocks.
            Dictionary<uint, uint?> IIDToVerMap = new Dictionary<uint, uint?>();

            foreach (uint iid in this._interfaceIdToDefMap.Keys)
            {
                uint? version = null;
                if (this._interfaceIdToDefMap[iid].Attributes["version"] != null)
                {
                    version = ConverterUtils.ConvertIDStrToUInt32(this._interfaceIdToDefMap[iid].Attributes["version"].Value);
                }
                IIDToVerMap.Add(iid, version);
            }


            {
                Dictionary<System.Xml.XmlNode, byte[]> XmlNodeToPayloadMap;
                IList<uint> GroupIdsWithNoMap;
                // Pairs each definition node with its payload bytes; GroupIdsWithNoMap is received
                // but not used here.
                GenericCalViewController.MergeDefinitionsAndPayload(this._interfaceIdToDefMap, interfaceIdToPayloadMap,out XmlNodeToPayloadMap, out GroupIdsWithNoMap);

                XmlDocument obj_XmlDoc = new XmlDocument();
                XmlNode dataViewXml = obj_XmlDoc.CreateElement("DATA_VIEW");

                foreach (System.Collections.Generic.KeyValuePair<XmlNode, byte[]> keyValPair in XmlNodeToPayloadMap)
                {
                    {
                        {
                            // Clones the definition so the shared definition node is not altered
                            // when payload values are written into it.
                            XmlNode customTuningXml = keyValPair.Key.Clone();

                            byte[] Payload = keyValPair.Value;

                            obviro.mm.avt.GenericControls.Utility.XmlParser.XmlParser.GetXmlInOrgFormat(_utilsInstance, (XmlElement)customTuningXml, keyValPair.Value);

                            // ImportNode copies the node into the new document, because
                            // AppendChild only accepts nodes owned by the same document.
                            dataViewXml.AppendChild(obj_XmlDoc.ImportNode(customTuningXml, true));
                        }
                    }
                }
                ((XmlElement)dataViewXml).SetAttribute("name", _moduleName);

                this._dataViewXmlNode = dataViewXml;

                // These updates read the freshly built tree, so they must follow the assignment of
                // _dataViewXmlNode.
                UpdateEnableCheckBoxStatus(this._dataViewXmlNode);

                UpdateInterfaceVersionsFromPayload(this._interfaceIdToDefMap, interfaceIdToPayloadMap);

                {
                    XmlNode nodeMode = this._dataViewXmlNode.SelectSingleNode("//CONFIG_ELEMENT[@name='mode']");
                    if (nodeMode != null)
                        this._modeControl.SetModeXmlElement(nodeMode);

                    this._flagsControl.UpdateFlagsViewModel(this._dataViewXmlNode);

                    {
						// The generic tree gets the same DATA_VIEW tree that the mode and flags
						// controls just read.
						FPResult Result = _genericCalViewController.UpdatePayloadToView(this._dataViewXmlNode);

                        {
                            {
                                List<string> always_selected_blocks = this._baseFluenceControl.GetAlwaysSelectedBlocks(IIDToVerMap);
                                // m_calViewStatus == CALVIEW_STATUS.RELOADED means we are loading from AVA and always_selected_blocks 
                                // will be set correctly by AVA.
                                if (this._calViewStatus == CALVIEW_STATUS.CVS_UNINITIALIZED)
                                {
                                    // Default blocks are added only on the first load; later loads
                                    // keep whatever groups the user has selected.
                                    always_selected_blocks.ForEach(item => _genericCalViewController.AddGroup(item));

                                    if (this._rtmSpecView != null)
                                    {
                                        List<string> always_selected_rtm_blocks = this._baseFluenceControl.GetAlwaysSelectedRTMBlocks(IIDToVerMap);

                                        always_selected_rtm_blocks.ForEach(item => _rtmSpecView.AddActiveBlock(item));
                                    }
                                }
                                // Any later call skips the default block selection because the
                                // status is no longer uninitialized.
                                this._calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
                                return Result;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get calibration data from UI.
        /// </summary>
        /// <param name="PID_DataMap">out param to store PID to Data</param>
        /// <returns>FPResult with error code field set.</returns>
        public FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            // The payload always comes from the generic tree; mode, flags and the enable checkbox
            // edit nodes of the DATA_VIEW tree that was also given to that tree.
            return this._genericCalViewController.GetPayloadFromView(out PID_DataMap);
        }

        /// <summary>
        /// Get the Calibration view status whether data is calibrated or user modified
        /// </summary>
        /// <param name="viewStatus">Calibration view status:
        ///                                         < BR>NODATA            : If no data has entered the plugin
        ///                                         < BR>READY_TO_CALIBRATE: If plugin is ready to calibrate      
        ///                                         < BR>CALIBRATED        : If data has been calibrated 
        ///                                         < BR>USERMODIFIED      : If data has been modified by user
        ///                                         < BR>RELOADED          : If any tuning file is reloaded
        /// </param>
        /// <returns></returns>
        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            CALVIEW_STATUS viewStatusForCaldataInCalChannels;
            FPResult algorithmResult = this._genericCalViewController.GetCalibrationViewStatus(out viewStatusForCaldataInCalChannels);

            // Compares the enum values as numbers and reports the higher of the tree's status and
            // this view's own status.
            if ((uint)viewStatusForCaldataInCalChannels > (uint)this._calViewStatus)
            {
                viewStatus = viewStatusForCaldataInCalChannels;
            }
            else
            {
                viewStatus = this._calViewStatus;
            }
            return algorithmResult;
        }

        /// <summary>
        /// Set calibration data to algorithm 
        /// </summary>
        public void SetDataComplete()
        {
            // Delegates completely to the generic controller.
            this._genericCalViewController.SetDataComplete();
        }

        /// <summary>
        /// Gets the UI persist data.
        /// </summary>
        /// <param name="uiPersistData">The persist data.</param>
        /// <returns></returns>
        public FPResult GetUIPersistData(out byte[] uiPersistData)
        {
            // Reports success with no persist data; uiPersistData is always null.
            FPResult Result = new FPResult(FPResult.RESULT_TYPE.SUCESS, FPResult.ERROR_CODE.UNKOWN, "");
            uiPersistData = null;
            return Result;
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // Reads the event once for the null check and again for the call; with no subscribers
            // nothing is raised.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region constructor

        public SMECNSSpecView(obviro.mm.avt.GenericControls.Utility.XmlParser.Utils utilsInstance,CALIBRATION_MODE calMode
            , Dictionary<CALTABLE_INDEX, uint> indices, IFeaturePluginHost featurePluginHost
            , Dictionary<uint, XmlNode> interfaceIdToDefMap, string moduleName,uint moduleId
            , List<uint> pids, IXmlDefinitionsDatabase xmlDefinitionDatabase)
        {
            // Fields are assigned before InititlizeViewCompents because GetFluenceTopologyControl
            // reads _pids and the RTM panel uses _indices and _moduleId.
            InitializeComponent();

            this._interfaceIdToDefMap = interfaceIdToDefMap;
            this._moduleName = moduleName;

            this._utilsInstance = utilsInstance;
            this._calMode = calMode;
            this._indices = indices;
            this._moduleId = moduleId;
            this._pids = pids;

            InititlizeViewCompents(utilsInstance,calMode, featurePluginHost, interfaceIdToDefMap,moduleName,moduleId,xmlDefinitionDatabase);

            // The lists are created here; UpdateInterfaceVersionsFromPayload clears and fills them
            // on each payload load.
            this._interfaceAliasVersionsList = new ObservableCollection<InterfaceNameVersion>();
            this._interfaceAliasLibVersionsList = new ObservableCollection<InterfaceNameVersion>();

            // XAML bindings resolve against this view's own properties, so this comes after the
            // lists and the library list's visibility are set.
            this.DataContext = this;
        }

        #endregion
        
        private void InititlizeViewCompents(obviro.mm.avt.GenericControls.Utility.XmlParser.Utils utilsInstance, CALIBRATION_MODE calMode, IFeaturePluginHost featurePluginHost
            , Dictionary<uint, XmlNode> interfaceIdToDefMap, string moduleName, uint moduleId, IXmlDefinitionsDatabase xmlDefinitionDatabase)
        {
            //smecns version 2
            this._baseFluenceControl = GetFluenceTopologyControl(moduleId);
            // Block check changes from the topology control drive group and active-block changes
            // through OnFluenceBlockCheckChanged.
            this._baseFluenceControl.OnBlockCheckChanged += this.OnFluenceBlockCheckChanged;
            this.m_userCtlContent.Content = this._baseFluenceControl;

            if (calMode == CALIBRATION_MODE.CM_RTCRTM)
            {
                // The backing field is set directly without a change notification, since
                // DataContext is assigned only after this method returns.
                this._isLibVersionsVisible = System.Windows.Visibility.Visible;
            }
            else
            {
                this._isLibVersionsVisible = System.Windows.Visibility.Collapsed;
            }
                            
            this._modeControl = new ModeControl(moduleId);
            // Mode and flag edits share one handler, which marks the view unsaved and pushes the
            // current payload to the host.
            this._modeControl.OnModeValueModified += this.OnModeOrFlagValueModified;
            this.modeContentControl.Content = this._modeControl;


            this._flagsControl = new FlagsControl(utilsInstance, moduleId);
            this._flagsControl.OnAnyFlagValueModified += this.OnModeOrFlagValueModified;
            this.flagsContentControl.Content = this._flagsControl;


            this._genericCalViewController = new GenericCalViewController(this._interfaceIdToDefMap, moduleName, utilsInstance, TREE_VIEW_TYPE.DATA);
            // Tree edits are forwarded to the host by GenericCalView_OnCalibrationDataModified
            // with this view as the sender.
            this._genericCalViewController.OnCalibrationDataModified += new Action<ICalViewController, Dictionary<uint, byte[]>>(GenericCalView_OnCalibrationDataModified);


            if (calMode == CALIBRATION_MODE.CM_RTCRTM)
            {
                bool isTuneStreamingStatusPIDPresent = false;

                // If PLUGIN_GUID_AVS_VOICE returned order does not have SMECNS, the Definitions will not have tuning_stream_status. That is handled in RTM_SpecView.
                if (this._interfaceIdToDefMap != null && this._interfaceIdToDefMap.ContainsKey(RTM_LOGGING_PARAM))
                {
                    isTuneStreamingStatusPIDPresent = true;
                }

                // The RTM panel is built only in CM_RTCRTM mode, and that is the only mode where
                // _rtmSpecView is non-null.
                this._rtmSpecView = new RTM_SpecView(this._moduleId, featurePluginHost.hDSPRealtimeTuning, false, this._indices, isTuneStreamingStatusPIDPresent);
                this.tuningContentControl.Content = this._rtmSpecView;
            }
        }

        private void UpdateInterfaceVersionsFromPayload(Dictionary<uint, XmlNode> interfaceIdToDefMap, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            // The interface version list is rebuilt from scratch, while the library version list
            // below is updated entry by entry.
            this._interfaceAliasVersionsList.Clear();

            foreach (uint iid in interfaceIdToDefMap.Keys)
            {
                // Interfaces without a version attribute, or marked with a hide attribute, are
                // left out of the list.
                if ((interfaceIdToDefMap[iid].Attributes["version"] != null) && (interfaceIdToDefMap[iid].Attributes["hide"] == null))
                {
                    // Uses the alias attribute for display when present and falls back to the name
                    // attribute otherwise.
                    string aliasName = (interfaceIdToDefMap[iid].Attributes["alias"] != null) ? interfaceIdToDefMap[iid].Attributes["alias"].Value : interfaceIdToDefMap[iid].Attributes["name"].Value;
                    uint version = ConverterUtils.ConvertIDStrToUInt32(interfaceIdToDefMap[iid].Attributes["version"].Value);

                    this._interfaceAliasVersionsList.Add(new InterfaceNameVersion(aliasName, version));
                }
            }

            if (this._calMode == CALIBRATION_MODE.CM_RTCRTM)
            {
                foreach (uint iid in interfaceIdToDefMap.Keys)
                {
                    if ((interfaceIdToDefMap[iid].Attributes["libVersionBytesStart"] != null) &&
                        (interfaceIdToDefMap[iid].Attributes["libVersionBytesLength"] != null))
                    {
                        string aliasName = (interfaceIdToDefMap[iid].Attributes["alias"] != null) ? interfaceIdToDefMap[iid].Attributes["alias"].Value : interfaceIdToDefMap[iid].Attributes["name"].Value;
                        int startInBytes = ConverterUtils.ConvertStringToI32(interfaceIdToDefMap[iid].Attributes["libVersionBytesStart"].Value);
                        int lengthInBytes = ConverterUtils.ConvertStringToI32(interfaceIdToDefMap[iid].Attributes["libVersionBytesLength"].Value);

                        // A one-element zeroed buffer takes at most four bytes; with start 8 and
                        // length 2, bytes 8 and 9 of the payload fill the low memory bytes and the
                        // rest stay zero, read in the machine's byte order.
                        uint[] libVersion = new uint[1];
                        // Interfaces with no payload in this call keep any library version entry
                        // from an earlier call.
                        if (interfaceIdToPayloadMap.ContainsKey(iid))
                        {
                            Buffer.BlockCopy(interfaceIdToPayloadMap[iid], startInBytes, libVersion, 0, lengthInBytes);
                            uint libVersionValue = libVersion[0];

                            if (this._interfaceAliasLibVersionsList.Count == 0)
                            {
                                this._interfaceAliasLibVersionsList.Add(new InterfaceNameVersion(aliasName, libVersionValue));
                            }
                            else
                            {
                                bool interfaceEntryFound = false;
                                foreach (InterfaceNameVersion entry in this._interfaceAliasLibVersionsList)
                                {
                                    if (entry.AliasName == aliasName)
                                    {
                                        // Removing and re-adding moves the updated entry to the
                                        // end of the list; the break stops enumeration right after
                                        // the collection has changed.
                                        this._interfaceAliasLibVersionsList.Remove(entry);
                                        this._interfaceAliasLibVersionsList.Add(new InterfaceNameVersion(aliasName, libVersionValue));

                                        interfaceEntryFound = true;
                                        break;
                                    }
                                }
                                // The first payload for a new alias appends it, so the list holds
                                // one entry per alias.
                                if (interfaceEntryFound == false)
                                {
                                    this._interfaceAliasLibVersionsList.Add(new InterfaceNameVersion(aliasName, libVersionValue));
                                }
                            }
                        }
                    }
                }
            }
        }

        private void UpdateEnableCheckBoxStatus(XmlNode dataViewXml)
        {
            // Locates the INTERFACE node whose I_id matches the voice module enable interface; if
            // it is absent the checkbox is left untouched.
            string xmlPath = ConverterUtils.GetXmlPath("INTERFACE", "I_id", ConverterUtils.ConvertIDUInt32ToStr(Constants.INTERFACE_ID_VOICE_MOD_ENABLE));
            XmlNode smecnsEnNode = dataViewXml.SelectSingleNode(xmlPath);
            if (smecnsEnNode != null)
            {
                XmlNode enChildNode = smecnsEnNode.FirstChild;
                // The boolean attribute has the form "off|on"; the text after the bar is the
                // checked value, so for "0|1" a value of "1" means checked.
                string attrVal = enChildNode.Attributes["boolean"].Value;

                // Setting IsChecked raises EnableCheckBox_Changed; this flag makes that handler
                // return without editing data or raising a modified event.
                this._ignoreDataChangedEvents = true;

                if ((enChildNode.Attributes["value"].Value) == (attrVal.Substring(attrVal.IndexOf('|') + 1)))
                {
                    this.m_smecnsEnableCheckBox.IsChecked = true;
                }
                else
                {
                    this.m_smecnsEnableCheckBox.IsChecked = false;
                }

                this._ignoreDataChangedEvents = false;
            }
        }


        /// <summary>
        /// Notify that data is changed through event
        /// </summary>
        private void RaiseCalibrationDataModifiedEvent()
        {
            // Marking unsaved data makes GetCalibrationViewStatus report at least this status
            // until the next payload load.
            this._calViewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
            if (OnCalibrationDataModified != null)
            {
                Dictionary<uint, byte[]> dictPIDToData;
                // The host receives the full current payload from the tree, not just the edited
                // value.
                this._genericCalViewController.GetPayloadFromView(out dictPIDToData);
                this.OnCalibrationDataModified(this, dictPIDToData);
            }
        }

        #region public methods

        public void Dispose()
        {
            // Removes every handler subscribed in InititlizeViewCompents, then disposes the
            // generic controller.
            this._modeControl.OnModeValueModified -= this.OnModeOrFlagValueModified;
            this._flagsControl.OnAnyFlagValueModified -= this.OnModeOrFlagValueModified;
            this._baseFluenceControl.OnBlockCheckChanged -= this.OnFluenceBlockCheckChanged;
            this._genericCalViewController.OnCalibrationDataModified -= this.GenericCalView_OnCalibrationDataModified;

            this._genericCalViewController.Dispose();
        }
        #endregion

        #region private methods

        private void OnModeOrFlagValueModified()
        {
            // Mode and flag controls edit nodes of the DATA_VIEW tree, so the payload read
            // afterwards reflects their change.
            RaiseCalibrationDataModifiedEvent();
        }

        private void GenericCalView_OnCalibrationDataModified(ICalViewController calViewController, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            if (null != OnCalibrationDataModified)
            {
                // Re-raises with this view as the sender so the host sees the outer controller;
                // unlike RaiseCalibrationDataModifiedEvent it leaves _calViewStatus unchanged.
                OnCalibrationDataModified(this, interfaceIdToPayloadMap);
            }
        }

        /// <summary>
        /// Keeps the tree groups and RTM active blocks in step with the topology checks: checking
        /// adds a block to both, unchecking removes it from both.
        /// </summary>
        private void OnFluenceBlockCheckChanged(string blockName, bool isChecked)
        {
            if (isChecked)
            {
                this._genericCalViewController.AddGroup(blockName);

                if (null != this._rtmSpecView)
                {
                    this._rtmSpecView.AddActiveBlock(blockName);
                }
            }
            else
            {
                this._genericCalViewController.RemoveGroup(blockName);

                if (null != this._rtmSpecView)
                {
                    this._rtmSpecView.RemoveActiveBlock(blockName);
                }
            }
        }

        
        // Since 'Enable' check box is on a root node it is added to the view model itself rather than added to Data_View and then let view model extract it out and put to this root node.
        // so the following event handler on check/unick update View Model directly.
        private void EnableCheckBox_Changed(object sender, RoutedEventArgs e)
        {
            e.Handled = true;  // we don't want parent to update to data view (which will over-write our updates).

            // Skips changes caused by UpdateEnableCheckBoxStatus loading data, so loading never
            // marks the view as modified.
            if (this._ignoreDataChangedEvents == true)
            {
                return;
            }

            CheckBox checkBox = sender as CheckBox;

            if (checkBox != null)
            {
                
                string xmlPath = ConverterUtils.GetXmlPath("INTERFACE", "I_id", ConverterUtils.ConvertIDUInt32ToStr(Constants.INTERFACE_ID_VOICE_MOD_ENABLE));

                // Works on the tree from the last UpdatePayloadToView, so it needs a payload to
                // have been loaded first.
                XmlNode smecnsEnNode = this._dataViewXmlNode.SelectSingleNode(xmlPath);
                
                if (smecnsEnNode != null)
                {
                    XmlNode enChildNode = smecnsEnNode.FirstChild;
                    string attrVal = enChildNode.Attributes["boolean"].Value;

                    if (checkBox.IsChecked == true)
                    {
                        // For a boolean attribute "0|1", checking writes "1" into the value
                        // attribute and unchecking writes "0".
                        enChildNode.Attributes["value"].Value = attrVal.Substring(attrVal.IndexOf('|') + 1);
                    }
                    else
                    {
                        enChildNode.Attributes["value"].Value = attrVal.Substring(0, attrVal.IndexOf('|'));
                    }

                    //Raise calibration modified event to Feature plugin host::
                    RaiseCalibrationDataModifiedEvent();
                }
            }
        }

        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            Expander expander = sender as Expander;
            // Header text only changes here; the expanded state itself is handled by the Expander.
            expander.Header = "Collapse Topology View";
        }

        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            Expander expander = sender as Expander;
            expander.Header = "Expand Topology View";
        }

        private BaseTopologyUserCtl GetFluenceTopologyControl(uint moduleId)
        {
            // Picks the topology variant by whether the FLEC interface id is among the module's
            // ids; both branches handle only the SMECNS V2 module id.
            if (this._pids.Contains(Constants.INTERFACE_ID_FLUENCE_FLEC))
            {
                switch (moduleId)
                {
                    case Constants.MODULE_ID_SMECNS_V2:
                        return new SMECNSV2_FV7_UserCtl();
                }
            }
            else
            {
                switch (moduleId)
                {
                    case Constants.MODULE_ID_SMECNS_V2:
                        return new SMECNSV2_UserCtl();
                }
            }
            // Any other module id gives null.
            return null;
        }

        #endregion

    }

}
