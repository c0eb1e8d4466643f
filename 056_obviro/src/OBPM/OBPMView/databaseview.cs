/*
 * Runs a WPF window that lists calibration modules and shows a parameter editor for the selected
 * one, in either the controller's offline or online mode. The constructor fills the list, from the
 * offline module list or from the online operator map plus a workspace file. Selecting a row
 * switches the controller to that module or operator, reads its capability info and, when the
 * module is whitelisted, loads its data into a calibration view from the controller's view
 * manager. SetDataAndUpdateCalibrationView sends edits back by asking the view manager for status
 * and edited data, then writing them through the controller. In online mode the constructor
 * subscribes five controller events and Close removes them; their handlers queue work on the
 * dispatcher to refresh load figures, live statistics, the operator list and enabled state. The
 * shared values m_ObjLockCalibViewUpdate and m_bCalMode decide whether live refreshes happen and
 * which read path and mode the view manager sees.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Xml;

using obviro.mm.avt.OBPM.Controller;
using obviro.mm.avt.OBPM.Model;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib.Enums;
using com.obviro.mm.avt.qact.OBPMSessionManager;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.FeaturePlugin;

namespace OBPM.OBPMView
{
    partial class DatabaseView : BaseOBPMViewWpf
    {
        private const string LOG_TAG = "DatabaseView";
        private const int NAVIGATIONVIEW_COLUMN = 0;
        /// <summary>
        /// Display name of the selected module, set on row selection and passed into the
        /// calibration view's data context.
        /// </summary>
        String m_moduleName = "";
        /// <summary>
        /// Override controls cached by operator ID, whatever the map name says. One is built the
        /// first time an operator is selected in online mode and reused after that, and the
        /// statistics handler looks up the current operator here to forward live data.
        /// </summary>
        Dictionary<uint, OBPM.OBPMView.StatisticsViewControls.OverrideViewControl> 
            m_ModuleIDOverrideCtrlViewMAP;
        private object m_calibratioViewLockObject = new object();
        /// <summary>
        /// Calibration view currently shown. ShowCalibrationView replaces it whenever it gets a
        /// view, and the statistics handler reads it to push live payloads. It stays null until the
        /// first view is shown, so live refreshes are skipped before then.
        /// </summary>
        private ICalViewControl m_calibViewControl;

        /// <summary>
        /// Module ID checked against m_moduleID for the ANC tuning special case: the second
        /// persistence submenu flag is raised false, no override control is built, and
        /// TunningItemClick queries this ID.
        /// </summary>
        private uint ANC_TUNING_CAPID = 0x4042;

        /// <summary>
        /// DisplayModulesInfo raises this with true when the selected module reports persistence
        /// support; this class never raises it with false.
        /// </summary>
        public event Action<bool> EventEnablePersistenceMenu;
        /// <summary>
        /// Raised with true after calibration data loads and shows, and with false when no module
        /// data came back.
        /// </summary>
        public event Action<bool> EventEnableUseDefaultParam;
        /// <summary>
        /// Raised together with EventEnablePersistenceMenu; the second argument is false only when
        /// the ANC tuning module is selected.
        /// </summary>
        public event Action<bool, bool> EventEnableWritePersistenceSubMenus;
        /// <summary>
        /// Raised once, after the first row selection that gets through the handler without an
        /// exception. The handler then sets the event to null, so later selections do not raise it.
        /// </summary>
        public event Action EventEnableMenuControls;

        /// <summary>
        /// AddModulesInListView runs last, after the online handlers are registered, because its
        /// error path calls Close, which removes them again.
        /// </summary>
        public DatabaseView(Window ownerWindow
                            , DBViewContext viewContext
                            , IBaseController controller)
            : base(ownerWindow , viewContext , controller)
        {
            // Every step after this touches named controls from the markup, such as the
            // calibration presenter and the module list, so InitializeComponent has to run first.
            InitializeComponent();

            // No module is selected yet; the row-selection handler overwrites both IDs from the
            // chosen list item.
            m_moduleID = 0;
            m_operatorID = 0;

            // Update Calibration View Message
            string calibMsg = "Please select a module to start calibration!";
            DisplayTextForCalibration(calibMsg);

            m_controller = controller;
            // Name sorting starts as "not ascending", so the first click on a Name header sorts
            // ascending. ID sorting is set to ascending here, and field initializers run before
            // this body, so this value replaces the initializer's false. As a result the first
            // click on an ID or OpID header sorts descending.
            m_isSortedAscendingName = false;
            m_isSortedAscendingCapID = true;

            m_ModuleIDOverrideCtrlViewMAP = new Dictionary<uint, OBPM.OBPMView.StatisticsViewControls.OverrideViewControl>();

            // Online mode subscribes five controller events, and Close removes the same five. If
            // the two lists drift apart, handlers keep firing after the view has closed.
            if (m_controller.CalibrationMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_ONLINE)
            {
                m_controller.OnlineControllerHandle.OnOnlineContrUpdateMIPSMemory
                    += new DelegateOnlineContrUpdateMIPSMemory(OnlineControllerHandle_OnUpdateMIPSMemory);
                m_controller.OnlineControllerHandle.OnOnlineContrUpdateStatistics
                    += new DelegateOnlineContrUpdateStatistics(OnlineControllerHandle_OnUpdateStatistics);
                m_controller.OnlineControllerHandle.OnOnlineContrUpdateOperators
                    += new DelegateOnlineContrUpdateOperators(OnlineControllerHandle_OnUpdateOperators);
                m_controller.OnlineControllerHandle.OnOnlineContrShowCapabilityView
                    += new DelegateOnlineContrShowCapabilityView(OnlineControllerHandle_OnShowCapabilityView);
                m_controller.OnlineControllerHandle.OnOnlineContrTargetNotReady 
                    += new DelegateOnlineContrTargetNotReady(OnlineControllerHandle_TargetNotReady);
                // Lets queued statistics updates refresh the calibration view.
                // SetDataAndUpdateCalibrationView clears it while it works and sets it again
                // afterwards.
                m_ObjLockCalibViewUpdate = true;
            }
            // Any mode other than offline takes the else branch, including one that the online
            // check above did not match, and starts with m_bCalMode set to online.
            // MonitorStatistics later switches m_bCalMode between online and CM_RTCRTM.
            if (m_controller.CalibrationMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_OFFLINE)
            {
                m_lblMCPSMemory.Visibility = Visibility.Hidden; // Hide MIPS label
                DisplayOfflineText(); // Display Offline mode
                m_bCalMode = obviro.mm.avt.OBPM.Controller.CALMODE.CM_OFFLINE;
            }
            else
            {
                m_lblMCPSMemory.Content = "";
                m_OverrideCtrlContentPre.Content = "";
                m_bCalMode = obviro.mm.avt.OBPM.Controller.CALMODE.CM_ONLINE;
                // The override presenter stays hidden until monitoring is on (m_bCalMode is
                // CM_RTCRTM) and a module other than ANC tuning is selected.
                m_OverrideCtrlContentPre.Visibility = Visibility.Hidden;
            }
            m_calibViewControl = null;
            // Fills the list now; ViewLoaded selects the first row later. In online mode this can
            // show a message box and call Close when the configured workspace path is empty.
            AddModulesInListView();
        }

        /// <summary>
        /// Color is a struct and Colors.Black is not a compile-time constant, so the optional
        /// parameter defaults to the zero-valued Color and the body swaps that for black. A caller
        /// therefore cannot ask for fully transparent black. The new TextBlock replaces anything
        /// the calibration presenter held, including a calibration view that was shown before.
        /// </summary>
        private void DisplayTextForCalibration(string textcalib, Color c = new Color())
        {
            if (c.Equals(new Color()))
            {
                c = Colors.Black;
            }

            TextBlock tBlk = new TextBlock();
            tBlk.FontSize = 14;
            tBlk.FontWeight = FontWeights.Bold;
            tBlk.Foreground = new SolidColorBrush(c);
            tBlk.Text = textcalib;
            tBlk.HorizontalAlignment = HorizontalAlignment.Center;
            tBlk.VerticalAlignment = VerticalAlignment.Center;
            m_calViewContentPresenter.Content = tBlk;
        }

        /// <summary>
        /// In offline mode the override presenter holds no override controls, so it is reused here
        /// to show the mode label.
        /// </summary>
        private void DisplayOfflineText()
        {
            TextBlock tBlk = new TextBlock();
            tBlk.FontSize = 12;
            tBlk.FontWeight = FontWeights.Bold;
            tBlk.Text = "Mode : Offline";
            m_OverrideCtrlContentPre.Content = tBlk;
        }

        /// <summary>
        /// Expanding gives grid column 0 a minimum width of 100 while it still sizes to its
        /// content; collapsing removes that minimum so the column can shrink back to its content.
        /// </summary>
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            m_mainGrid.ColumnDefinitions[0].MinWidth = 100;
            m_mainGrid.ColumnDefinitions[0].Width = GridLength.Auto;

        }

        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            m_mainGrid.ColumnDefinitions[0].MinWidth = 0;
            m_mainGrid.ColumnDefinitions[0].Width = GridLength.Auto;

        }

        /// <summary>
        /// Controls live statistics refresh. It is true while incoming statistics may update the
        /// view and false while SetDataAndUpdateCalibrationView reads or writes edited data. This
        /// initializer runs before the constructor body, which sets it to true in online mode.
        /// </summary>
        bool m_ObjLockCalibViewUpdate = false;
        /// <summary>
        /// Each toggle holds the direction of the last sort applied for its header kind, so every
        /// click on the same kind of header flips it.
        /// </summary>
        private bool m_isSortedAscendingName = false;
        private bool m_isSortedAscendingCapID = false;

        /// <summary>
        /// Example: clicking "Name" while m_isSortedAscendingName is false sorts rows by their item
        /// content's Name in ascending order and sets the toggle, so the next click on Name sorts
        /// descending. A header whose text contains neither word leaves the current sort in place.
        /// </summary>
        private void GridColHeaderClickedHandler(object sender, RoutedEventArgs e)
        {
            bool gridViewSortSuccess = false;
            ListSortDirection currentSortOrder = ListSortDirection.Ascending;
            GridViewColumnHeader headerClicked =
                          e.OriginalSource as GridViewColumnHeader;
            // Clicks that carry no column are ignored, such as a click on the filler header past
            // the last column.
            if (headerClicked == null || headerClicked.Column == null)
            {
                return;
            }
            String gridHeaderName = headerClicked.Column.Header as String;
            // The header text also names the sort property on the item content, so it must match a
            // property name. "OpID" also contains "ID", so that header takes this second branch and shares
            // the ID sort toggle.
            if (gridHeaderName.Contains("Name"))
            {
                if (!m_isSortedAscendingName)
                {
                    currentSortOrder = ListSortDirection.Ascending;
                    m_isSortedAscendingName = true;
                }
                else
                {
                    currentSortOrder = ListSortDirection.Descending;
                    m_isSortedAscendingName = false;
                }
                gridViewSortSuccess = true;
            }
            else if (gridHeaderName.Contains("ID"))
            {
                if (!m_isSortedAscendingCapID)
                {
                    currentSortOrder = ListSortDirection.Ascending;
                    m_isSortedAscendingCapID = true;
                }
                else
                {
                    currentSortOrder = ListSortDirection.Descending;
                    m_isSortedAscendingCapID = false;
                }
                gridViewSortSuccess = true;
            }
            if (gridViewSortSuccess)
            {
                // Clearing first keeps a single sort key. Without it each click would append
                // another description, and the earlier keys would still decide the order.
                m_ListViewModules.Items.SortDescriptions.Clear();
                m_ListViewModules.Items.SortDescriptions.Add(
                    new SortDescription("Content." + gridHeaderName, currentSortOrder));
            }
        }

        /// <summary>
        /// Reads capability data for the module through the controller path that matches the
        /// current mode, reports whether the module is whitelisted, raises the persistence menu
        /// events and writes a one-line summary into the module info label. The caller sets
        /// m_moduleID before this runs, so the ANC check below sees the same module as moduleID.
        /// </summary>
        private void DisplayModulesInfo(string moduleName,
                                        string moduleID,
                                        string OpID,
                                        out bool isModuleWhiteListed)
        {
            OBPMRESULT result = new OBPMRESULT();
            uint ucid = 0;
            // Parsed as hexadecimal. Convert accepts the "0x" prefix used in the list, so "0x1A"
            // gives 26. A string that is not hex throws, and the row-selection handler catches and
            // logs it.
            uint cID = Convert.ToUInt32(moduleID, 16);
            CapabilityData capData = new CapabilityData();

            if (m_controller.CalibrationMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_OFFLINE)
            {
                result = m_controller.OfflineControllerHandle.ReadCapabilityInfo(cID, moduleName, out capData);
            }
            else if (m_controller.CalibrationMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_ONLINE)
            {
                // Only this online path fills ucid, and only online mode prints it.
                result = m_controller.OnlineControllerHandle.ReadCapabilityInfoRTC(cID, out capData, out ucid);
            }

            // Display ID
            string moduleInfo = " [ID:" + moduleID;
            if (m_controller.CalibrationMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_ONLINE)
            {
                // X2 pads to at least two hex digits, so a ucid of 3 shows as "UCID:0x03" and
                // 0x1A3 shows as "UCID:0x1A3".
                moduleInfo += ", OPID:" + OpID + ", UCID:0x" + ucid.ToString("X2");
            }
            moduleInfo += "],";

            // The value comes from capData even when the capability read failed or no mode branch
            // ran; in that case it is whatever a freshly constructed CapabilityData holds.
            isModuleWhiteListed = capData.IsWhiteListed;            // To check whether module is white listed

            // Display module information retrieved
            string connectionStatus = " UNCONNECTED, ";
            if (m_controller.CalibrationMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_ONLINE)
            {
                connectionStatus = " CONNECTED, ";
            }

            // Example with name "EQ", ID "0x1A", online OpID "0x5", ucid 3, Version 2 and
            // SampleRate "48000": the label reads "EQ [ID:0x1A, OPID:0x5, UCID:0x03], v2.0,  48000
            // Hz  CONNECTED, " followed by the HasLicense value. Without module info the version
            // and rate parts are left out.
            if (capData.HasModuleInfo)
            {
                string sRate = "";
                string verinfo = " v" + capData.Version + ".0, ";               // Version
                if (capData.SampleRate != "0")
                {
                    sRate = " " + capData.SampleRate + " Hz ";                  // Samplerate (Could have samplerate 0 in the Database)
                }
                // For a module without persistence, this method raises neither persistence event.
                if (capData.HasPersistence)
                {
                    if (EventEnablePersistenceMenu != null)
                    {
                        EventEnablePersistenceMenu(true);
                    }
                    if (EventEnableWritePersistenceSubMenus != null)
                    {
                        if (m_moduleID == ANC_TUNING_CAPID)
                        {
                            EventEnableWritePersistenceSubMenus(true, false);
                        }
                        else
                        {
                            EventEnableWritePersistenceSubMenus(true, true);
                        }
                    }
                }
                m_lblModuleInfo.Content = moduleName + moduleInfo + verinfo + sRate + connectionStatus + capData.HasLicense;
            }
            else
            {
                m_lblModuleInfo.Content = moduleName + moduleInfo + connectionStatus + capData.HasLicense;
            }
        }

        /// <summary>
        /// Fills the module list once during construction. Offline mode adds one row per module
        /// from the offline controller, each with OpID "0". Online mode does something only when
        /// the controller already knows some operators: it opens the workspace file named in the
        /// connection plugin config, and the controller turns the operator map into list items.
        /// </summary>
        private void AddModulesInListView()
        {
            if (m_controller.CalibrationMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_OFFLINE)
            {
                List<ModulelInfoStruct> modulesList = new List<ModulelInfoStruct>();

                m_controller.OfflineControllerHandle.GetModuleList(out modulesList);

                foreach (ModulelInfoStruct module in modulesList)
                {
                    // SwitchModuleOROperatoreForViewChange rebuilds this same "0x" plus X2 form to
                    // find a row, so the two formats must stay in step; for example ID 5 becomes
                    // "0x05".
                    string cID = "0x" + module.ID.ToString("X2");
                    ListViewItem item = new ListViewItem
                    {
                        Content = new ModuleItemInfo
                        {
                            Name = module.Name,
                            ID = cID,
                            OpID = "0",
                            ToolTipMsg = ""
                        }
                    };
                    m_ListViewModules.Items.Add(item);
                }

                // Offline rows carry OpID "0". The third grid column is removed from the shared
                // GridView by its position, so reordering the columns in the markup changes which
                // one disappears. The cast requires the ListView's View to be a GridView.
                GridView gridTest = (GridView)m_ListViewModules.View;
                gridTest.Columns.RemoveAt(2);
            }
            else
            {
                if (m_controller.CalibrationMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_ONLINE)
                {
                    Dictionary<uint, uint> OPIDModuleIDMap = m_controller.OnlineControllerHandle.OPIDModuleIDMap;
                    // With no known operators the list stays empty, so ViewLoaded neither starts
                    // monitoring nor selects a row.
                    if (OPIDModuleIDMap.Count > 0)
                    {
                        // Read module names from workspace file
                        string workspacePath = "";
                        try
                        {
                            XmlDocument xDoc = new XmlDocument();
                            xDoc.LoadXml(m_controller.ConfigManager.ConnectionPluginConfig);
                            XmlElement pluginConfigs = (XmlElement)xDoc.DocumentElement
                                                                    .SelectSingleNode("//PluginConfig[@name='KymeraPlugin']");
                            if (pluginConfigs != null)
                            {
                                // The leading // makes this XPath search from the document root
                                // rather than under pluginConfigs, so the first matching element
                                // anywhere in the config is used.
                                XmlElement pluginconfig = (XmlElement)pluginConfigs.SelectSingleNode("//PluginConfigElement[@name='WorkspaceFilePath']");
                                if (pluginconfig != null)
                                {
                                    workspacePath = pluginconfig.GetAttribute("value");
                                }
                                // Only an existing plugin node with an empty or missing path value
                                // stops here. If the plugin node itself is absent, the path stays
                                // empty and execution falls through to OpenFile.
                                if (workspacePath == String.Empty)
                                {
                                    string errMsg = "Please close the Database view\nSet the Workspace file path in Connection Configuration.\nConnect to the Device.";
                                    MessageBox.Show(errMsg, "Kymera Workspace File Error", MessageBoxButton.OK);
                                    // Close removes the controller handlers and runs the
                                    // unsaved-data check; returning here leaves the list empty.
                                    this.Close();
                                    return;
                                }
                            }
                        }
                        catch { }
                        // Any XML parse or lookup error is swallowed above, leaving workspacePath
                        // empty, and OpenFile is still called with that value.
                        Logger.Instance.Log(LogMsgTypes.Information, LOG_TAG, "Workspace file:" + workspacePath, Logger.Instance.MainLogControlId);
                        OBPMRESULT result = m_controller.OnlineControllerHandle.OpenFile(workspacePath);

                        if (result.Result == RESULT.SUCCESS)
                        {
                            List<ModuleItemInfo> ModelsList = new List<ModuleItemInfo>();
                            // Builds one list item per entry; an item with a non-empty ToolTipMsg
                            // is shown greyed, with that text as its tooltip.
                            m_controller.OnlineControllerHandle.GetModelListInfo(OPIDModuleIDMap, out ModelsList);

                            foreach (ModuleItemInfo module in ModelsList)
                            {
                                ListViewItem item = new ListViewItem
                                {
                                    Content = module
                                };

                                // The item stays enabled because WPF does not show tooltips on
                                // disabled elements by default; only its colours and focusability
                                // change.
                                if (module.ToolTipMsg != string.Empty)
                                {
                                    item.IsSelected = false;
                                    item.Focusable = false;
                                    item.IsEnabled = true;
                                    item.Foreground = Brushes.DarkGray;
                                    item.Background = Brushes.White;
                                    item.ToolTip = module.ToolTipMsg;
                                }
                                m_ListViewModules.Items.Add(item);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// To perform any operations after the window is shown
        /// </summary>
        public override void ViewLoaded()
        {
            // Start Monitor only if there is an operator in DSP
            if (m_controller.CalibrationMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_ONLINE)
            {
                // Monitoring starts only when at least one operator row exists. The 100 ms sleep
                // that follows blocks the UI thread before the default selection below.
                if (m_ListViewModules.Items.Count > 0)
                { 
                    m_controller.OnlineControllerHandle.StartMonitorDSP();
                }
                Thread.Sleep(100);
            }
            
            // Setting SelectedIndex raises SelectionChanged, so ModuleListViewRowselectionEvent
            // loads the first row's data. When a sort is active, index 0 is the first row in
            // sorted order.
            if (m_ListViewModules.Items.Count > 0)
            { 
                // Select first module by default
                m_ListViewModules.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Event handler when row selection event occurs in ListView.
        /// Process the calibration view for the selected module.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void ModuleListViewRowselectionEvent(object sender, SelectionChangedEventArgs args)
        {
            try
            {
                // The selection can become empty, for example when the operator-update handler
                // removes the selected row; nothing is loaded then.
                if (m_ListViewModules.SelectedItem == null)
                {
                    return;
                }
                ListViewItem item = (ListViewItem)m_ListViewModules.SelectedItem;
                ModuleItemInfo info = (ModuleItemInfo)item.Content;
                // Both IDs are hex strings on the item, and the "0" that offline rows carry parses
                // to operator 0. A malformed string throws into the catch below, and the rest of
                // this handler does not run.
                m_moduleID = Convert.ToUInt32(info.ID, 16);
                m_operatorID = Convert.ToUInt32(info.OpID, 16);
                // The controller is switched to the chosen operator or capability first; the
                // capability read and data load below come after it.
                if (m_controller.CalibrationMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_ONLINE
                    || m_controller.CalibrationMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_RTCRTM)
                {
                    m_controller.OnlineControllerHandle.SwitchOperator(m_operatorID);
                }
                else if (m_controller.CalibrationMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_OFFLINE)
                {
                    m_controller.OfflineControllerHandle.SwitchCapabilityID(m_moduleID);
                }

                m_moduleName = info.Name;

                bool isModuleWhiteListed;
                DisplayModulesInfo(info.Name, info.ID, info.OpID, out isModuleWhiteListed);
                // Only whitelisted modules get a calibration view. Other modules get a red message
                // in the calibration area, hidden Get and Set buttons and a log entry from an
                // unlicensed-module result; for ID 26 the message text is "Module ID 0x1A is not
                // licensed for tuning".
                if (isModuleWhiteListed)
                {
                    GetCalibrationData(CALIBDATATYPE.CURRENT);
                }
                else
                {
                    string messageText = "Error: " + info.Name + " is not licensed for tuning!\n\nPlease contact QACT support if you would like to tune this module";
                    DisplayTextForCalibration(messageText, Colors.Red);
                    m_GetDataBtn.Visibility = Visibility.Hidden;
                    m_SetDataBtn.Visibility = Visibility.Hidden;
                    OBPMRESULT result = new OBPMRESULT();
                    string strMessage = string.Format("Module ID 0x{0:X} is not licensed for tuning", m_moduleID);
                    result.SetResult(RESULT.FAILURE, ERROR_CODE.UNLICENSED_MODULE, strMessage);
                    UpdateLogWindow(result.Message);
                }

                // Set even for an unlicensed module; the persistence, default-parameter and
                // terminal actions check this flag before doing anything.
                m_bModuleSelected = true;

                // Override controls exist only in online mode and never for ANC tuning. One is
                // built per operator on first selection and reused after that, and this code makes
                // it visible only while monitoring (m_bCalMode is CM_RTCRTM).
                if (m_controller.CalibrationMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_ONLINE)
                {
                    if (m_moduleID != ANC_TUNING_CAPID)
                    {
                        if (!m_ModuleIDOverrideCtrlViewMAP.ContainsKey(m_operatorID))
                        {
                            OBPM.OBPMView.StatisticsViewControls.OverrideViewControl objOLC
                                = new OBPM.OBPMView.StatisticsViewControls.OverrideViewControl(m_controller.OnlineControllerHandle);
                            objOLC.CreateOverideCtrl(m_moduleID);
                            m_ModuleIDOverrideCtrlViewMAP.Add(m_operatorID, objOLC);
                            if (objOLC != null)
                            {
                                m_OverrideCtrlContentPre.Content = objOLC;
                            }
                            if (m_bCalMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_RTCRTM)
                            {
                                m_OverrideCtrlContentPre.Visibility = Visibility.Visible;
                            }
                        }
                        else
                        {
                            OBPM.OBPMView.StatisticsViewControls.OverrideViewControl objOLCView
                                = m_ModuleIDOverrideCtrlViewMAP[m_operatorID];

                            if (objOLCView != null)
                            {
                                m_OverrideCtrlContentPre.Content = objOLCView;
                            }
                            if (m_bCalMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_RTCRTM)
                            {
                                m_OverrideCtrlContentPre.Visibility = Visibility.Visible;
                            }
                        }
                    }
                    else
                    {
                        m_OverrideCtrlContentPre.Visibility = Visibility.Hidden;
                    }
                }

                if (EventEnableMenuControls != null)
                {
                    EventEnableMenuControls();
                    EventEnableMenuControls = null;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "ModuleListViewRowselectionEvent fails = " + ex.Message);
            }
        }

        /// <summary>
        /// Get module data of selected module then display its calibration view.
        /// </summary>
        /// <param name="calReadTye"></param>
        /// <returns></returns>
        protected override bool GetCalibrationData(CALIBDATATYPE calReadTye)
        {
            IModuleData moduleData = null;
            OBPMRESULT response = new OBPMRESULT();
            bool bRetVal = false;

            // Offline mode reads by module ID. Online mode uses the RTC read while monitoring
            // (m_bCalMode is CM_RTCRTM) and the plain read otherwise. A controller mode that
            // matches neither leaves moduleData null, so the failure branch runs.
            if (m_controller.CalibrationMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_OFFLINE)
            {
                response = m_controller.OfflineControllerHandle.GetCalibrationData(m_moduleID, calReadTye, out moduleData);
            }
            else if (m_controller.CalibrationMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_ONLINE)
            {
                if (m_bCalMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_RTCRTM)
                {
                    response = m_controller.OnlineControllerHandle.GetCalibrationDataRTC(m_moduleID, calReadTye, out moduleData);
                }
                else
                {
                    response = m_controller.OnlineControllerHandle.GetCalibrationData(m_moduleID, calReadTye, out moduleData);
                }
            }

            // Success needs both data and a success result. On failure the calibration area shows
            // a placeholder and the Get and Set buttons are hidden. The default-parameter menu is
            // disabled only when no data came back, not when data arrived with a failure result.
            if (moduleData != null && response.Result == RESULT.SUCCESS)
            {
                if (response.Message != null)
                {
                    UpdateLogWindow(response.Message);
                }

                // Pass IModuleData to CalibrationUIWrapper to get UI.
                if (m_controller.CalibrationMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_OFFLINE)
                {
                    ShowCalibrationView(moduleData, CALIBRATION_MODE.CM_OFFLINE,
                        ECALIBRATIOVIEWACTION.UPDATE);
                }
                else
                {
                    // The cast converts by underlying numeric value, so the CALMODE values held in
                    // m_bCalMode must line up with those of CALIBRATION_MODE.
                    ShowCalibrationView(moduleData, (CALIBRATION_MODE)m_bCalMode,
                        ECALIBRATIOVIEWACTION.UPDATE);
                }

                m_GetDataBtn.Visibility = Visibility.Visible;
                m_SetDataBtn.Visibility = Visibility.Visible;

                // True only on this path; UseDefaultParameters reports success or failure from
                // this value.
                bRetVal = true;

                if (EventEnableUseDefaultParam != null)
                {
                    EventEnableUseDefaultParam(true);
                }
            }
            else
            {
                if (moduleData == null && EventEnableUseDefaultParam != null)
                {
                    EventEnableUseDefaultParam(false);
                }

                DisplayTextForCalibration("No Parameters information available!..");
                m_GetDataBtn.Visibility = Visibility.Hidden;
                m_SetDataBtn.Visibility = Visibility.Hidden;

                if (response.Message != null)
                {
                    UpdateLogWindow(response.Message);
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// Display calibration view
        /// </summary>
        /// <param name="moduleData"></param>
        /// <param name="mode"></param>
        /// <param name="calibrationViewAction"></param>
        private void ShowCalibrationView(IModuleData moduleData, CALIBRATION_MODE mode,
            ECALIBRATIOVIEWACTION calibrationViewAction)
        {
            try
            {
                if (moduleData != null)
                {
                    ICalViewControl calViewCtrl;
                    // The view manager identifies the view by the module ID under the MODULE key,
                    // with the operator ID passed separately.
                    Dictionary<CALTABLE_INDEX, uint> Index_IDMap
                        = new Dictionary<CALTABLE_INDEX, uint>()
                    {
                        {CALTABLE_INDEX.MODULE, m_moduleID}
                    };

                    ICalViewDataContext calibrationViewDataContext = new CalibrationViewDataContext(m_moduleName, mode);

                    // DSP_TYPE.KYMERA is passed in every calibration mode. Only the data context
                    // carries the mode.
                    m_controller.CalibrationViewManager.GetCalibrationView(DSP_TYPE.KYMERA
                        , calibrationViewDataContext
                        , Index_IDMap
                        , m_operatorID
                        , moduleData
                        , out calViewCtrl
                        , calibrationViewAction);

                    // Cleared before the checks below. If no view control comes back, if its
                    // control is null, or if the row adjustment below throws, the presenter is
                    // left empty.
                    m_calViewContentPresenter.Content = null;

                    if (calViewCtrl != null)
                    {
                        // Kept so the statistics handler can push live payloads into this view and
                        // query its unsaved state.
                        m_calibViewControl = null;
                        m_calibViewControl = calViewCtrl;

                        //Display calView from CalView instance
                        Control cCtrl = calViewCtrl.GetCalibrationView();
                        if (cCtrl != null)
                        {
                            // Update Offline Calibration View
                            UserControl cUserCtrl = cCtrl as UserControl;
                            if (cUserCtrl != null)
                            {
                                Grid cGrid = cUserCtrl.Content as Grid;
                                // A grid with no row definitions throws at the row-zero access;
                                // the catch below logs it and the presenter stays empty.
                                if (cGrid != null)
                                {
                                    // To remove the top empty row in Calibration view
                                    cGrid.RowDefinitions[0].Height = new GridLength(0);
                                }
                            }
                            m_calViewContentPresenter.Content = cCtrl;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "ShowCalibrationView fails = " + e.Message);
            }
        }

        /// <summary>
        /// Set data and update calibration view
        /// </summary>
        /// <param name="settingData">When it is true, setting calibration parameters to flash
        /// When it is false, for other operations(ex, saving HTF, set commands, etc.)
        ///                      Function: Message when data is changed and dismatch on UI value</param>
        protected override bool SetDataAndUpdateCalibrationView(bool settingData)
        {
            // Asks the view manager whether the shown view holds invalid or unsaved data. For
            // invalid data a Yes/No box appears: Yes returns false so the caller can stay and fix
            // it, No returns true with nothing written. For unsaved data the edited values are
            // fetched from the view manager, written through the controller and then marked
            // complete. Every other path returns true, including the one after an exception.
            try
            {
                // Get Calibration View Status
                CALVIEW_STATUS calViewStatus;
                // Stops queued statistics updates from refreshing the view while this runs. The
                // message boxes below run a nested message loop, so dispatcher work queued at
                // Background priority can run during them. The flag is restored before every
                // return.
                m_ObjLockCalibViewUpdate = false;

                Dictionary<TABLE_INDEX, uint> Index_IDMap = new Dictionary<TABLE_INDEX, uint>();
                Index_IDMap.Add(TABLE_INDEX.MODULE, m_moduleID);

                // Status, data fetch and completion use the mode from m_viewContext, while the
                // write below uses the mode from m_controller. Online calls pass m_bCalMode, so
                // the view manager sees whether monitoring is on.
                if (m_viewContext.CalibrationMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_ONLINE)
                {
                    m_controller.CalibrationViewManager.GetCalibrationViewStatus(m_bCalMode, Index_IDMap, m_operatorID, out calViewStatus);
                }
                else
                {
                    m_controller.CalibrationViewManager.GetCalibrationViewStatus(obviro.mm.avt.OBPM.Controller.CALMODE.CM_OFFLINE,
                        Index_IDMap, m_operatorID, out calViewStatus);
                }

                if (calViewStatus == CALVIEW_STATUS.CVS_INVALID_DATA)
                {
                    string msgFixIt = "Invalid data!";
                    MessageBoxResult result = MessageBox.Show(msgFixIt + "\r\n -- Select 'Yes' to fix it.\r\n -- Select 'No' to ignore. No data will be set.",
                        "There is invalid data!!" + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"), MessageBoxButton.YesNo, MessageBoxImage.Hand);
                    m_ObjLockCalibViewUpdate = true;
                    if (result == MessageBoxResult.Yes)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else if (calViewStatus == CALVIEW_STATUS.CVS_UNSAVED_DATA)
                {
                    // With settingData true, as from the Set button, edits are written without
                    // asking. With false, as on close, the user confirms first.
                    bool setData = false;
                    // Display "Data for this selected module is modified do you wish to update change"
                    if (!settingData)
                    {
                        MessageBoxResult result = MessageBox.Show("Data for this selected module has been modified.\r\nDo you want to set the modified data?"
                            , "Warning! " + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"), MessageBoxButton.YesNo);
                        if (result == MessageBoxResult.Yes)
                        {
                            setData = true;
                        }
                        else
                        {
                            setData = false;
                        }
                    }
                    else
                    {
                        setData = true;
                    }
                    if (setData)
                    {
                        OBPMRESULT result = new OBPMRESULT();
                        IModuleData moduleData = null;
                        if (m_viewContext.CalibrationMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_ONLINE)
                        {
                            result = m_controller.CalibrationViewManager
                                .GetModuleData(m_bCalMode, Index_IDMap, m_operatorID, out moduleData);
                        }
                        else
                        {
                            result = m_controller.CalibrationViewManager
                                .GetModuleData(obviro.mm.avt.OBPM.Controller.CALMODE.CM_OFFLINE,
                                                Index_IDMap, m_operatorID, out moduleData);
                        }

                        // The data is what the view manager holds for the on-screen view. It is
                        // written through the offline controller or the online RTC path; a
                        // controller mode matching neither skips the write but still marks the
                        // data complete.
                        if ((moduleData != null) && (result.Result == RESULT.SUCCESS))
                        {
                            if (m_controller.CalibrationMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_OFFLINE)
                            {
                                result = m_controller.OfflineControllerHandle.SetCalibrationData(m_moduleID, moduleData);
                            }
                            else if (m_controller.CalibrationMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_ONLINE)
                            {
                                result = m_controller.OnlineControllerHandle.SetCalibrationDataRTC(m_moduleID, moduleData);
                            }

                            if (m_viewContext.CalibrationMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_ONLINE)
                            {
                                // Runs whatever the write result was; the write's message is
                                // logged after this.
                                m_controller.CalibrationViewManager.SetDataComplete(m_bCalMode,
                                                                                    Index_IDMap,
                                                                                    m_operatorID);
                            }
                            else
                            {
                                m_controller.CalibrationViewManager.SetDataComplete(obviro.mm.avt.OBPM.Controller.CALMODE.CM_OFFLINE,
                                                                                    Index_IDMap,
                                                                                    m_operatorID);
                            }

                            if (result.Message != string.Empty)
                            {
                                UpdateLogWindow(result.Message);
                            }
                        }
                        else
                        {
                            UpdateLogWindow("Getting module data information for calibration view fails.");
                        }
                    }
                }
                else if (settingData)
                {
                    UpdateLogWindow("Nothing is set since there is no data changed from UI.");
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, LOG_TAG, "Failed to set data as Encountered Exception = " + ex.Message, ex.StackTrace);
            }
            m_ObjLockCalibViewUpdate = true;
            return true;  // it means go forward
        }

        /// <summary>
        /// Reads stored persistence for the selected module, then reloads current data so the view
        /// shows what was read. Example: module 0x1A with operator 5 logs "Read persistence
        /// information for module ID 0x001A with OPID 0x0005 successful". Without a selected module
        /// it does nothing and logs nothing.
        /// </summary>
        public void ReadPersistenceParams()
        {
            if (m_bModuleSelected)
            {
                string strLogMessage = string.Format("Read persistence information for module ID 0x{0:X4} with OPID 0x{1:X4} ",
                                                        m_moduleID,
                                                        m_operatorID);
                OBPMRESULT result = m_controller.OnlineControllerHandle.ReadPersistence((ushort)m_moduleID, true);
                if (result.Result == RESULT.SUCCESS)
                {
                    GetCalibrationData(CALIBDATATYPE.CURRENT);
                    UpdateLogWindow(strLogMessage + "successful");
                }
                else
                {
                    UpdateLogWindow(strLogMessage + "failed, Please check log files for details.");
                }
            }
        }

        /// <summary>
        /// bWriteAllParam is passed through unchanged, and unlike the read the view is not reloaded
        /// after a write.
        /// </summary>
        public void WritePersistenceParams(bool bWriteAllParam)
        {
            if (m_bModuleSelected)
            {
                string strLogMessage = string.Format("Write persistence information for module ID 0x{0:X4} with OPID 0x{1:X4} ",
                                                        m_moduleID,
                                                        m_operatorID);
                OBPMRESULT result = m_controller.OnlineControllerHandle.WritePersistence((ushort)m_moduleID, bWriteAllParam);
                if (result.Result == RESULT.SUCCESS)
                {
                    UpdateLogWindow(strLogMessage + "Successful");
                }
                else
                {
                    UpdateLogWindow(strLogMessage + "failed, Please check log files for details.");
                }
            }
        }

        /// <summary>
        /// Still requires a selected module, even though the write covers all operators.
        /// </summary>
        public void WritePersistenceAllOperators()
        {
            if (m_bModuleSelected)
            {
                string strLogMessage = string.Format("Write persistence information for all operators ");
                OBPMRESULT result = m_controller.OnlineControllerHandle.WritePersistenceAllOperators();
                if (result.Result == RESULT.SUCCESS)
                {
                    UpdateLogWindow(strLogMessage + "Successful");
                }
                else
                {
                    UpdateLogWindow(strLogMessage + "failed, Please check log files for details.");
                }
            }
        }

        #region MenuEventHandling
        /// <summary>
        /// On success the view reloads current data after a 10 ms pause. A failure logs the
        /// controller's message only when it is non-null; an exception is written to the log in
        /// full, with a short note in the log window.
        /// </summary>
        public void LoadHTF()
        {
            try
            {
                OBPMRESULT result = m_controller.LoadHTF();
                if (result.Result != RESULT.SUCCESS)
                {
                    if (result.Message != null)
                    {
                        UpdateLogWindow(result.Message);
                    }
                }
                else
                {
                    Thread.Sleep(10);
                    GetCalibrationData(CALIBDATATYPE.CURRENT);
                    UpdateLogWindow("HTF File was loaded successfully");
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Exception occured during LoadHTF: " + e.ToString());
                UpdateLogWindow("Failed to load HTF file. Please check log files for details.");
            }
        }

        /// <summary>
        /// On success the fixed message appears only when the result carries a non-null Message; a
        /// failure logs the controller's own message.
        /// </summary>
        public void SaveHTF()
        {
            try
            {
                OBPMRESULT result = m_controller.SaveHTF();
                if (result.Result != RESULT.SUCCESS)
                {
                    if (result.Message != null)
                    {
                        UpdateLogWindow(result.Message);
                    }
                }
                else
                {
                    if (result.Message != null)
                    {
                        UpdateLogWindow("HTF File was saved successfully");
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Exception occured during SaveHTF: " + e.ToString());
                UpdateLogWindow("Failed to Save HTF file. Please check log files for details.");
            }
        }

        /// <summary>
        /// This action and the other online-only actions below check the online handle for null and
        /// do nothing without it.
        /// </summary>
        public void DSPMemoryCommands()
        {
            if (m_controller.OnlineControllerHandle != null)
            {
                m_controller.OnlineControllerHandle.ShowMemoryCommands();
            }
        }

        /// <summary>
        /// Loads default data instead of current data into the view. The outcome goes to the main
        /// log rather than the log window; for example offline module 26 logs "Get default data for
        /// module ID 0x1A was Successful".
        /// </summary>
        public void UseDefaultParameters()
        {
            string strLogMessage = "";
            if (m_bModuleSelected)
            {
                if (m_controller.CalibrationMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_OFFLINE)
                {
                    strLogMessage = string.Format("Get default data for module ID 0x{0:X} was ", m_moduleID);
                }
                else
                {
                    strLogMessage = string.Format("Get default data for OPID 0x{0:X} was ", m_operatorID);
                }
                bool bResult = GetCalibrationData(CALIBDATATYPE.DEFAULT);
                if (bResult)
                {
                    obviro.mm.avt.Diagnostics.Logging.Logger.Instance.Log(LogMsgTypes.Information, LOG_TAG, strLogMessage + "Successful", Logger.Instance.MainLogControlId);
                }
                else
                {
                    obviro.mm.avt.Diagnostics.Logging.Logger.Instance.Log(LogMsgTypes.Information, LOG_TAG, strLogMessage + "Failed", Logger.Instance.MainLogControlId);
                }
            }
            else
            {
                UpdateLogWindow(STR_NO_MODULE);
            }
        }

        public void ShowMemoryUsage(bool bShow)
        {
            if (m_controller.OnlineControllerHandle != null)
            {
                m_controller.OnlineControllerHandle.ShowMemoryUsage(bShow);
            }
        }

        public void ShowMIPS(bool bShow)
        {
            if (m_controller.OnlineControllerHandle != null)
            {
                m_controller.OnlineControllerHandle.ShowMIPS(bShow);
            }
        }

        /// <summary>
        /// m_bCalMode is switched before the reload, so GetCalibrationData uses the RTC read while
        /// monitoring and ShowCalibrationView gets the matching mode. Turning monitoring off hides
        /// the override control; turning it on shows it unless ANC tuning is selected. Data is
        /// reloaded even when the online handle is null.
        /// </summary>
        public void MonitorStatistics(bool bMonitor)
        {
            if (bMonitor == false)
            {
                m_bCalMode = obviro.mm.avt.OBPM.Controller.CALMODE.CM_ONLINE;
                m_OverrideCtrlContentPre.Visibility = Visibility.Hidden;
            }
            else
            {
                m_bCalMode = obviro.mm.avt.OBPM.Controller.CALMODE.CM_RTCRTM;
                if (m_moduleID != ANC_TUNING_CAPID)
                {
                    m_OverrideCtrlContentPre.Visibility = Visibility.Visible;
                }
            }
            if (m_controller.OnlineControllerHandle != null)
            {
                m_controller.OnlineControllerHandle.MonitorStatistics(bMonitor);
            }
            GetCalibrationData(CALIBDATATYPE.CURRENT);
        }

        public void SetMonitoringRefreshRate()
        {
            if (m_controller.OnlineControllerHandle != null)
            {
                m_controller.OnlineControllerHandle.SetMonitoringRefreshRate();
            }
        }

        public void DeviceInformation()
        {
            OBPM.OBPMView.FormViewControls.DeviceInfoForm cForm = null;
            if (m_controller != null)
            {
                cForm = new OBPM.OBPMView.FormViewControls.DeviceInfoForm(m_controller);
                if (cForm != null)
                {
                    // Shown as a modal dialog, so this call returns only after the form closes.
                    cForm.ShowDialog();
                }
            }
        }

        public void DisplayAboutBox()
        {
            if (m_controller != null)
            {
                m_controller.DisplayAboutBox();
            }
        }

        public void ShowWorkSpaceFileContents()
        {
            m_controller.ShowWorkspaceFile(String.Empty);
        }
        #endregion Menu Event Handling

        /// <summary>
        /// Because ANC Tuning(module 0x4042) cannot be handled as normal modules to get information such as persistence,
        /// other data, we inspect if module is ANC Tuning or not.
        /// If we display SPKEQ module for ANC Tuning operation, it will be impossible to inspect if it is available.
        /// </summary>
        /// <param name="headername"></param>
        /// <returns>It means whether it is available or not</returns>
        public bool TunningItemClick(string headername)
        {
            // Only a header containing "ANC" triggers a capability read for the ANC tuning ID,
            // through the offline or online path depending on mode. For any other header, or a
            // mode matching neither, the freshly constructed result is tested, so the answer then
            // depends on OBPMRESULT's default Result.
            OBPMRESULT result = new OBPMRESULT();
            bool bVal = false;

            if (headername.Contains("ANC"))
            {
                CapabilityData capData = new CapabilityData();
                if (m_controller.CalibrationMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_OFFLINE)
                {
                    result = m_controller.OfflineControllerHandle.ReadCapabilityInfo(ANC_TUNING_CAPID, headername, out capData);
                }
                else if (m_controller.CalibrationMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_ONLINE)
                {
                    uint ucid = 0;
                    result = m_controller.OnlineControllerHandle.ReadCapabilityInfoRTC(ANC_TUNING_CAPID, out capData, out ucid);
                }
            }

            if (result.Result == RESULT.SUCCESS)
            {
                bVal = true;
            }

            return bVal;
        }
        
        #region UIEvents
        private void GetDataBtn_Click(object sender, RoutedEventArgs e)
        {
            // Asks for current data again, and ShowCalibrationView rebuilds the shown view from
            // it.
            GetCalibrationData(CALIBDATATYPE.CURRENT);
        }

        private void SetDataBtn_Click(object sender, RoutedEventArgs e)
        {
            // Passes true, so unsaved edits are written without a confirmation box.
            SetDataAndUpdateCalibrationView(true);
        }
        #endregion

        #region ToolBarButtons
        public void ShowTerminalToolbarBtnClick()
        {
            if (m_bModuleSelected)
            {
                uint operatorID = 0;
                OBPM.OBPMView.StatisticsViewControls.TerminalViewControl termCtrl = null;
                // Online mode hands the terminal control the value stored for the controller's
                // current OPID in OPIDModuleIDMap, or m_moduleID when that OPID is absent; offline
                // mode always uses m_moduleID. The terminal opens as a modal dialog.
                if (m_controller.CalibrationMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_ONLINE)
                {
                    uint curOPID = m_controller.OnlineControllerHandle.GetCurOperatorID();
                    if (m_controller.OnlineControllerHandle.OPIDModuleIDMap.ContainsKey(curOPID))
                    {
                        operatorID = m_controller.OnlineControllerHandle.OPIDModuleIDMap[curOPID];
                    }
                    else
                    {
                        operatorID = m_moduleID;
                    }
                }
                else
                {
                    operatorID = m_moduleID;
                }

                termCtrl = new OBPM.OBPMView.StatisticsViewControls.TerminalViewControl(m_controller, operatorID);

                if (termCtrl != null)
                {
                    OBPM.OBPMView.StatisticsViewControls.UserControlHolder termView =
                        new OBPM.OBPMView.StatisticsViewControls.UserControlHolder(termCtrl);
                    termView.ShowDialog();
                }
            }
            else
            {
                UpdateLogWindow(STR_NO_MODULE);
            }
        }

        public void MonitorDSPToolbarBtnClick()
        {
        }

        public void ShowLogWindowToolbarBtnClick()
        {
        }

        /// <summary>
        /// Set Monitoring Refresh Rate
        /// </summary>
        public void StatusTimingToolbarBtnClick()
        {
            SetMonitoringRefreshRate();
        }

        #endregion ToolbarButtons

        #region OBPMContollerDelegates

        /// <summary>
        /// Delegate function called by controller when New MIPSMemory data is obtained.
        /// </summary>
        /// <param name="strMIPSMemory"></param>
        private void OnlineControllerHandle_OnUpdateMIPSMemory(string strMIPSMemory)
        {
            // Controller events arrive whatever tab is active, and only the database tab acts on
            // them. The label update is queued on the application dispatcher so the control is
            // touched on the UI thread. The try covers only the queuing, not the queued lambda.
            if (m_controller.TabViewType != obviro.mm.avt.OBPM.Model.ETabView.EDATABASEVIEW)
            {
                return;
            }

            try
            {
                Dispatcher uiDisp = Application.Current.Dispatcher;
                if (uiDisp != null)
                {
                    uiDisp.BeginInvoke(() =>
                    {
                        m_lblMCPSMemory.Content = strMIPSMemory;
                    },
                    DispatcherPriority.Background, null);
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Exception during MCPSMemory Update: " + e.ToString());
            }
        }

        private void OnlineControllerHandle_OnUpdateStatistics(uint statInterfaceID, byte[] statData)
        {
            if (m_controller.TabViewType != obviro.mm.avt.OBPM.Model.ETabView.EDATABASEVIEW)
            {
                return;
            }

            try
            {
                Dispatcher uiDisp = Application.Current.Dispatcher;
                if (uiDisp != null)
                {
                    uiDisp.BeginInvoke(() =>
                    {
                        // While SetDataAndUpdateCalibrationView holds the flag false, incoming
                        // statistics are dropped here and not retried.
                        if (m_ObjLockCalibViewUpdate)
                        {
                            // Monitor Statistics in Calibration view
                            IModuleData moduleData = new ModuleData(
                                new Dictionary<uint, byte[]> { { statInterfaceID, statData } }
                                );

                            // Each event carries one interface's payload, wrapped as a one-entry
                            // map keyed by statInterfaceID. Only configurable views accept the
                            // refresh, and a view with unsaved edits is left alone so live data
                            // does not overwrite what the user typed.
                            if (moduleData != null && m_calibViewControl != null)
                            {
                                CALVIEW_STATUS calViewStatus;
                                IConfigurableCalViewControl cfgCalViewCtrl
                                = m_calibViewControl as IConfigurableCalViewControl;
                                if (cfgCalViewCtrl != null)
                                {
                                    cfgCalViewCtrl.GetCalibrationViewStatus(out calViewStatus);
                                    if (calViewStatus != CALVIEW_STATUS.CVS_UNSAVED_DATA)
                                    {
                                        cfgCalViewCtrl.RefreshPayloadToView(moduleData);
                                    }
                                }
                            }

                            // Forwarded to the override control cached for the operator selected
                            // now, if one was built.
                            if (m_ModuleIDOverrideCtrlViewMAP.ContainsKey(m_operatorID))
                            {
                                OBPM.OBPMView.StatisticsViewControls.OverrideViewControl objOLCView
                                    = m_ModuleIDOverrideCtrlViewMAP[m_operatorID];
                                objOLCView.UpdateStatisticsOverideInformation(statInterfaceID, statData);
                            }
                        }
                    },
                    DispatcherPriority.Background, null);
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Exception during MIPSMemory Update: " + e.ToString());
            }
        }

        /// <summary>
        /// Delegate function called by controller when operator information(add/delete) is updated.
        /// </summary>
        /// <param name="addmodulesItems">The operator added</param>
        /// <param name="deleteOpModuleMap">The operator removed</param>
        private void OnlineControllerHandle_OnUpdateOperators(List<ModuleItemInfo> addmodulesItems,
                                                                Dictionary<uint, uint> deleteOpModuleMap)
        {
            try
            {
                // Unlike the other controller handlers, this one acts whatever tab is active.
                Dispatcher uiDisp = Application.Current.Dispatcher;
                if (uiDisp != null)
                {
                    uiDisp.BeginInvoke(() =>
                    {
                        // Rows are matched by parsing their OpID as hex against the removed map's
                        // keys. Matching rows are collected first and removed afterwards, because
                        // removing from Items while enumerating it throws.
                        if (deleteOpModuleMap.Count > 0)
                        {
                            List<ListViewItem> itemDeleteRemove = new List<ListViewItem>();
                            foreach (ListViewItem item in m_ListViewModules.Items)
                            {
                                ModuleItemInfo info = (ModuleItemInfo)item.Content;
                                uint ucidInfo = Convert.ToUInt32(info.OpID, 16);
                                if(deleteOpModuleMap.ContainsKey(ucidInfo))
                                {
                                    itemDeleteRemove.Add(item);
                                }
                            }

                            foreach (ListViewItem item in itemDeleteRemove)
                            {
                                m_ListViewModules.Items.Remove(item);
                            }
                        }

                        if (addmodulesItems.Count > 0)
                        {
                            // Each new item gets its own row; existing rows are not checked for
                            // duplicates.
                            foreach (ModuleItemInfo info in addmodulesItems)
                            {
                                ListViewItem item = new ListViewItem
                                {
                                    Content = info
                                };
                                m_ListViewModules.Items.Add(item);
                            }
                        }

                        // Selects the first row; when that changes the selection, the
                        // row-selection handler loads that row's data.
                        this.m_ListViewModules.SelectedIndex = 0;
                    },
                    DispatcherPriority.Background, null);
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Exception during Updating Operators change information: " + e.ToString());
            }
        }

        /// <summary>
        /// Activate for a selected operator view when current operator is changed in DSP.
        /// </summary>
        /// <param name="strOperatorID">Current operator ID in DSP</param>
        private void OnlineControllerHandle_OnShowCapabilityView(string strOperatorID)
        {
            List<ListViewItem> listViews = m_ListViewModules.Items.Cast<ListViewItem>().ToList();
            if (listViews != null && listViews.Count > 0)
            {
                // Rows are matched by exact OpID text, so strOperatorID must use the same hex
                // formatting as the list. With no match the selection stays as it is.
                ListViewItem foundItem = listViews.Find(item => ((ModuleItemInfo)item.Content).OpID == strOperatorID);
                if (foundItem != null)
                {
                    // This will auto update DatabaseView info by the selected operator
                    m_ListViewModules.SelectedItem = foundItem;
                }
            }
        }

        /// <summary>
        /// Disable controls when device is disconnected
        /// </summary>
        /// <param name="bReady"></param>
        private void OnlineControllerHandle_TargetNotReady(bool bReady)
        {
            try
            {
                Dispatcher uiDisp = Application.Current.Dispatcher;
                if (uiDisp != null)
                {
                    uiDisp.BeginInvoke(() =>
                    {
                        // The entry is logged whatever bReady is; false disables the module list
                        // and calibration area, and true enables them again.
                        obviro.mm.avt.Diagnostics.Logging.Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Device Not Ready", Logger.Instance.MainLogControlId);
                        m_ListViewModules.IsEnabled = bReady;
                        m_calViewContentPresenter.IsEnabled = bReady;
                    },
                    DispatcherPriority.Background, null);
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Exception during Target Disconnection: " + e.ToString());
            }
        }
        #endregion

        /// <summary>
        /// To do some clearance before the console closes.
        /// Unregister controller delegates and monitoring DSP.
        /// </summary>
        /// <returns>boolean if it closes credits</returns>
        public override bool Close()
        {
            // Removes the five handlers that the constructor added, then gives the user a chance
            // to write unsaved edits.
            if (m_controller.CalibrationMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_ONLINE)
            {
                m_controller.OnlineControllerHandle.OnOnlineContrUpdateMIPSMemory
                    -= OnlineControllerHandle_OnUpdateMIPSMemory;
                m_controller.OnlineControllerHandle.OnOnlineContrUpdateStatistics
                    -= OnlineControllerHandle_OnUpdateStatistics;
                m_controller.OnlineControllerHandle.OnOnlineContrUpdateOperators
                    -= OnlineControllerHandle_OnUpdateOperators;
                m_controller.OnlineControllerHandle.OnOnlineContrShowCapabilityView
                    -= OnlineControllerHandle_OnShowCapabilityView;
                m_controller.OnlineControllerHandle.OnOnlineContrTargetNotReady
                    -= OnlineControllerHandle_TargetNotReady;
            }

            // To enable to save or some operation can be done after clicking yes button
            SetDataAndUpdateCalibrationView(false);

            // The answer from SetDataAndUpdateCalibrationView is ignored; the view always reports
            // that it may close.
            return true;
        }

        /// <summary>
        /// Do something or show some popup message if device is forcibly disconnected
        /// (For example, run "adb kill" while OBPM or Kymera is running"
        /// </summary>
        public override void QuitAppforDevDisconnect()
        {
            DisplayTextForCalibration("No Parameters information available.\nTerminating application due to device disconnected!!!.");
            // The calling thread sleeps four seconds after the message is set.
            Thread.Sleep(4000);
        }

        /// <summary>
        /// IndividualView has been changed to another tab view(DatabaseView <-> FMView)
        /// </summary>
        public override void SwitchModuleOROperatoreForViewChange()
        {
            // Selects the row that matches the module or operator the controller now has as
            // current, which another tab may have changed. Offline mode compares the capability ID
            // and rebuilds the row ID in the list's "0x" plus X2 form. Online mode compares the
            // current operator and formats it as "0x" plus unpadded hex, so 5 becomes "0x5", which
            // must equal the row's OpID text.
            List<ListViewItem> listViews = m_ListViewModules.Items.Cast<ListViewItem>().ToList();
            ListViewItem itemDBView = null;
            if (m_controller.CalibrationMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_OFFLINE)
            {
                uint ucid = 0;
                ucid = m_controller.OfflineControllerHandle.GetCapabilityID();
                if (ucid != m_moduleID)
                {
                    String strCapID = "0x" + ucid.ToString("X2");
                    if (listViews != null && listViews.Count > 0)
                    {
                        itemDBView = listViews.Find(item => ((ModuleItemInfo)item.Content).ID == strCapID.ToString());
                    }
                }
            }
            else if(m_controller.CalibrationMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_ONLINE
                || m_controller.CalibrationMode == obviro.mm.avt.OBPM.Controller.CALMODE.CM_RTCRTM)
            {
                uint ucid = 0;
                ucid = m_controller.OnlineControllerHandle.GetCurOperatorID();
                if (ucid != m_operatorID)
                {
                    string strOpID = string.Format("0x{0:X}", ucid);
                    if (listViews != null && listViews.Count > 0)
                    {
                        itemDBView = listViews.Find(item => ((ModuleItemInfo)item.Content).OpID == strOpID);
                    }
                }

            }

            // Selecting the found row runs the row-selection handler. When nothing changed or no
            // row matched, the view is left as it is.
            if (itemDBView != null)
            {
                // Update to one in Database View 
                m_ListViewModules.SelectedItem = itemDBView;
            }
        }
    }
}
