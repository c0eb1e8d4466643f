/*
 * Hosts one open calibration session as the main WPF control. It builds the left tab control from
 * what the controller reports: offline topology and database views, a codec tab from the codec
 * plugin host, and, online, RTC and ADIE tabs that appear when their toolbar toggles are checked.
 * It also shows or hides tool menu items and routes each menu command to the controller or to a
 * designer dialog, then refreshes the views. The tab item fields, m_defaultViewType and the
 * m_ignoreLeftTabControlSelectionChangedEvents guard are shared by the selection handlers, the RTC
 * docking helpers and Close. The constructor must run InitializeVariables before it builds and
 * selects tabs. Close tears the session down and saves settings, and Exit calls Close(true) before
 * asking the host to close its window.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.HelpWindowUtilsNS;
using obviro.mm.avt.Diagnostics.Profiler;
using obviro.mm.avt.Diagnostics.Logging;
using System.ComponentModel;
using System.Xml;
using QACT_v3.OpenDspDesigner.ModuleManager.Views;
using QACT_v3.OpenDspDesigners;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.ObteRa.WDSP_ModuleManager;
using System.Windows.Media.Imaging;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.OpenDSPDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.MetaInfoDataProcessor;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using QACT_v3.QACTView;
using AcdbFileReporter;
using obviro.mm.avt.UtilityLib;
using QACT_v3.MetaInfoDesigner;
using QACT_v3.DeviceDesigners;
using System.Collections;
using obviro.mm.avt.ObteRa.DnDDesigners;
using obviro.mm.avt.ObteRa.DnDDesigners.Version1;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.QACT.ToolPlugin_Framework;
using obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;
using obviro.mm.avt.DataUpdateWizard.Views;
using DialogResult = System.Windows.Forms.DialogResult;
using TABLE_INDEX = com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.TABLE_INDEX;

namespace QACT.QACTView
{
    /// <summary>
    /// Interaction logic for ViewHolder.xaml
    /// </summary>
    public partial class ViewHolder : System.Windows.Controls.UserControl
    {
        #region Private members
        /// <summary>
        /// Tag passed to the logger by the import, export, RTC and help handlers; the other log
        /// calls in this control pass an empty tag.
        /// </summary>
        private const string LOG_TAG = "MainWindow";
        /// <summary>
        /// Index into m_mainGrid.RowDefinitions of the row holding the log window.
        /// ToggleLogWindowVisibility resizes that row, so this value must match the row layout in
        /// the XAML.
        /// </summary>
        private const int LOGWINDOW_ROW = 3;
        /// <summary>
        /// The two view-type strings are kept in m_defaultViewType and saved under
        /// public/DefaultQACTView/ViewType. Code compares them as exact strings: only the database
        /// string picks a database tab, and any other value picks a topology tab.
        /// </summary>
        private const string DEFAULT_TOPOLOGY_VIEW_STR = "TOPOLOGY_VIEW";
        private const string DEFAULT_DATABASE_VIEW_STR = "DATABASE_VIEW";

        /// <summary>
        /// Information messages written to the main log window once the matching operation has
        /// finished.
        /// </summary>
        private const string FILE_OPEN_SUCCESS_STRING = "'Open File' was successful.";
        private const string SAVE_FILE_SUCCESS_STRING = "'Save File' was successful.";
        private const string SAVE_FILE_AS_SUCCESS_STRING = "'Save File As' was successful.";
        private const string FILE_PROPERTIES_SUCCESS_STRING = "'File Properties' was successful.";
        private const string CONNECT_PHONE_SUCCESS_STRING = "'Connect To Phone' was successful.";
        /// <summary>
        /// Logged as an error by both SaveFile and SaveAsFile when the controller's save call does
        /// not return SUCCESS.
        /// </summary>
        private const string SAVE_FILE_FAILURE_STRING = "Error saving files.";

        //For now only one password is being used to encrypt all the SWP files. 
        private const string WORKSPACE_FILES_PASSWORD = "<workspace-files-password>";

        /// <summary>
        /// Set to the Logger singleton in the constructor. Some calls go through this field and
        /// others call Logger.Instance directly, but both reach the same object.
        /// </summary>
        private ILogger m_logger;
        /// <summary>
        /// All session data is read and written through this controller. Several handlers cast it
        /// to BaseController to read the connection type or call UpdateWHSDataOnline, so those
        /// paths expect that concrete type.
        /// </summary>
        private IBaseController m_controller;
        /// <summary>
        /// Log view control that the logger creates for the main log id. It is shown in
        /// m_logWindowContentPresenter, and Close releases it through DisposeLogViewControl.
        /// </summary>
        private Control m_logViewControl;

        //State of the application.
        private ResourcesLibrary.Utils.CalViewBasicAdvancedType m_viewBasicAdvancedType;
        /// <summary>
        /// Window passed to the views and used as owner for dialogs opened by this control.
        /// </summary>
        private Window _ownerWindow;
        private HelpWindowUtils _helpWindowsUtils;
        /// <summary>
        /// Set from the inverse of public/DeviceDesigner/DisableWarnings, and set to false once the
        /// device designer reports that warnings are disabled. When false, VerifyWarning is
        /// skipped.
        /// </summary>
        private bool m_devDesignerShowWarnings = true;
        /// <summary>
        /// True when public/IsForUITest/test is set in the config; this also skips the device
        /// designer warning check.
        /// </summary>
        private bool m_UITestVersion = false;
        /// <summary>
        /// Null until InitializeVariables reads the config. It is updated each time a ViewTabItem
        /// is selected in the left tab control and saved back in Close, and the RTC handlers read
        /// it to decide which view to select or dock.
        /// </summary>
        private string m_defaultViewType = null;
        /// <summary>
        /// Created only when the controller contains AVDB or global files. The code checks these
        /// two offline tabs for null before use.
        /// </summary>
        ViewTabItem m_databaseViewTabItem = null;
        ViewTabItem m_topologyViewTabItem = null;
        /// <summary>
        /// Plain TabItem made by UpdateCodecPluginMenuItems when the codec host offers a data view
        /// or a WHS view. If it is set, Close asks the codec host to close its WHS view.
        /// </summary>
        TabItem m_codecViewTabItem = null;
        /// <summary>
        /// RTC tab items are created together the first time the DSP calibration button is checked,
        /// and later toggles reuse them. They move between the left tab control and the right or
        /// bottom panels.
        /// </summary>
        ViewTabItem m_databaseViewRtcTabItem = null;
        ViewTabItem m_topologyViewRtcTabItem = null;
        /// <summary>
        /// A new TabItem is made each time the ADIE button is checked; unchecking removes it from
        /// the left tabs.
        /// </summary>
        TabItem m_adieRtcTabItem = null;
        /// <summary>
        /// Holds the last window returned by TuningToolManager so that Close can close it.
        /// </summary>
        Window tuning_window = null;
        #endregion

        #region Events

        /// <summary>
        /// Raised with the controller's session name on load and after a successful Save As, so the
        /// host can update its title.
        /// </summary>
        public event Action<string> SetStatusEvent;
        public event Action MinimizeWindowEvent;
        public event Action MouseMovementEvent;
        /// <summary>
        /// The host returns true when the window is maximized after the call. MaximizeWindow uses
        /// that value to choose the button image.
        /// </summary>
        public event MaximizeWindowDelegate MaximizeWindowEvent;
        public event Action CloseWindowEvent;
        /// <summary>
        /// Raised at the end of Close only when the application is not exiting, so the host can
        /// show its start page.
        /// </summary>
        public event Action SessionIsClosed;
        /// <summary>
        /// Raised by the Quick Tips menu item; the host opens the tip window.
        /// </summary>
        public event Action ViewQuickTipWindowEvent;

        /// <summary>
        /// Static array with one slot that holds the main log control id. It is passed as the
        /// target list to Logger.Log so that messages go to the main log window; the constructor
        /// fills the slot.
        /// </summary>
        public static string[] ViewHolderLogControlIDs = new string[1];

        #endregion

        #region Public Functions

        /// <summary>
        /// Order matters here. Named XAML elements exist only after InitializeComponent.
        /// InitializeVariables needs m_controller and _helpWindowsUtils. The offline tabs must
        /// exist before UpdateModuleUsageContent sends module data to them. The selection handlers
        /// are attached before the first tab is selected, so that selection runs RefreshView and
        /// records the view type.
        /// </summary>
        public ViewHolder(Window ownerWindow, IBaseController controller)
        {
            // Creates the XAML-named elements (buttons, menu items, tab controls) that every later
            // step uses.
            InitializeComponent();

            _ownerWindow = ownerWindow;

            //Logger
            m_logger = Logger.Instance;

            //Controller
            m_controller = controller;

            //Object for HelpWindowsUtils
            _helpWindowsUtils = HelpWindowUtils.GetInstance();

            // Reads the saved view settings and prunes the tool menus. It uses m_controller and
            // _helpWindowsUtils, so both are assigned above it.
            InitializeVariables();

            // In online and RTCRTM modes the ADIE button is shown. The DSP button is shown only
            // for the HID WHS connection type, which is read by casting the controller to
            // BaseController.
            if (m_controller.CalibrationMode == CALMODE.CM_ONLINE ||
                m_controller.CalibrationMode == CALMODE.CM_RTCRTM)
            {
                m_adieCalibrationButton.Visibility = Visibility.Visible;
                // The cast throws InvalidCastException if the controller is not a BaseController.
                if (((BaseController)m_controller).ConnectionType == CONNECTION_TYPE.CT_HID_WHS)
                {
                    m_dspCalibrationButton.Visibility = Visibility.Visible;
                }

                m_adieDspSeperator.Visibility = Visibility.Visible;
                m_dspShowOnlineSeperator.Visibility = Visibility.Visible;
            }

            // Turns on WinForms visual styles, which affect the WinForms dialogs (designer forms,
            // message boxes) opened from this control.
            UpdateTheme();

            //Initialize Utils
            if (!ResourcesLibrary.Utils.Initialized)
            {
                // Runs only when Utils is not already initialized. Close calls DisposeUtils, so a
                // new session after a close initializes it again here.
                ResourcesLibrary.Utils.InitializeUtils();
            }

            // Stores the main log control id in the shared array so that each later Log call that
            // passes ViewHolderLogControlIDs writes to the visible log window.
            ViewHolderLogControlIDs[0] = Logger.Instance.MainLogControlId;
            Logger.Instance.GetLogViewControl(Logger.Instance.MainLogControlId, out m_logViewControl);

            m_logWindowContentPresenter.Content = m_logViewControl;

            // With this set, Items.CurrentItem follows the selected tab. That lets
            // mLeftTabControl_CurrentChanging see the tab being left and cancel the change.
            this.m_leftTabControl.IsSynchronizedWithCurrentItem = true;

            // If there is no controller, an error box is shown instead of building views; the
            // offline tabs then stay null.
            if (controller != null)
            {
                //Initialize all the Views
                string codecName;
                // The codec name goes into the view context for both offline views.
                m_controller.GetCodecName(out codecName);

                // One context object, holding the calibration mode and codec name, is shared by
                // the offline topology and database views.
                DBViewContext context = new DBViewContext();
                context.CalibrationMode = m_controller.CalibrationMode;
                context.CodecName = codecName;

                // Topology is added before Database, so the tab order is Topology, Database, then
                // any codec tab added later by UpdateCodecPluginMenuItems.
                if (m_controller.ContainsAVDBOrGlobalFiles())
                {
                    // Both offline tab items are tagged CM_OFFLINE whatever the session's actual
                    // mode is.
                    m_topologyViewTabItem = new ViewTabItem(CALMODE.CM_OFFLINE, "Topology View", new DnDTopologyView(_ownerWindow, context, controller));
                    m_databaseViewTabItem = new ViewTabItem(CALMODE.CM_OFFLINE, "Database View", new DatabaseView(_ownerWindow, context, controller));

                    m_leftTabControl.Items.Add(m_topologyViewTabItem);
                    m_leftTabControl.Items.Add(m_databaseViewTabItem);
                }

                // With AMDB support the AMDB designer is enabled, and the controller's disabled
                // module ids are sent to the views that were just created.
                bool isAmdbSupport = false;
                m_controller.IsAMDBSupport(out isAmdbSupport);
                if (isAmdbSupport)
                {
                    m_amdbDesignerMenuItem.IsEnabled = true;
                    UpdateModuleUsageContent();
                }
                else
                {
                    m_amdbDesignerMenuItem.IsEnabled = false;
                }

                bool isWmdbSupport = false;
                m_controller.IsWMDBSupport(out isWmdbSupport);
                if (isWmdbSupport)
                {
                    m_wdspModuleManagerMenuItem.IsEnabled = true;
                }
                else
                {
                    m_wdspModuleManagerMenuItem.IsEnabled = false;
                }

                // Any mode other than offline disables every designer and the Configure item. This
                // runs after the AMDB and WMDB checks, so it overrides the enabling done above.
                if (m_controller.CalibrationMode != CALMODE.CM_OFFLINE)
                {
                    m_parameterDesignerMenuItem.IsEnabled = false;
                    m_moduleDesignerMenuItem.IsEnabled = false;
                    m_topologyDesignerMenuItem.IsEnabled = false;
                    m_databaseDesignerMenuItem.IsEnabled = false;
                    m_sequenceDesignerMenuItem.IsEnabled = false;
                    m_amdbDesignerMenuItem.IsEnabled = false;
                    m_wdspModuleManagerMenuItem.IsEnabled = false;
                    m_dnDTopologyDesignerMenuItem.IsEnabled = false;

                    m_configureMenuItem.IsEnabled = false;
                }

                // The Edit menu is made visible only when both flags come back true; otherwise it
                // keeps its XAML visibility.
                bool editable = false;
                bool configurable = false;
                m_controller.IsSWPNameCodecConfigurable(out editable, out configurable);

                // Example: configurable true and editable false leaves the Edit menu hidden.
                if (configurable == true)
                {
                    if (editable == true)
                    {
                        m_editMenu.Visibility = Visibility.Visible;
                    }
                }
            }
            else
            {
                System.Windows.MessageBox.Show("Error initializing view!", "Error!");
            }

            // May add the codec tab after the offline tabs and set the data update wizard item's
            // visibility. It runs even when the controller was null above.
            UpdateCodecPluginMenuItems();

            // Offline, if the codec host did not make the wizard item visible, ADSP module
            // discovery support can still show it. This check runs after
            // UpdateCodecPluginMenuItems and can undo the Collapsed it set.
            if (m_controller.CalibrationMode == CALMODE.CM_OFFLINE)
            {
                if (m_dataUpdateWizardMenuItem.Visibility != Visibility.Visible)
                {
                    //For Device Data Update
                    if (m_controller.OfflineControllerHandle.IsADSP_MDW_Supported().Result == RESULT.SUCCESS)
                    {
                        m_dataUpdateWizardMenuItem.Visibility = Visibility.Visible;
                    }
                }
            }

            bool isInstanceIdsSupportEnabled;
            // This block runs only when the query succeeds and reports support.
            if (RESULT.SUCCESS == m_controller.GetIsInstanceIdsSupported(out isInstanceIdsSupportEnabled).Result)
            {
                //Check if in QACT Properties file if the Instance Id and Proc Id are enabled
                //Visibility of Topology Designer will change accordingly.
                if (isInstanceIdsSupportEnabled)
                {
                    // With instance id support, the drag-and-drop topology designer replaces the
                    // five classic designers, which are collapsed. Their IsEnabled state from
                    // above is left as it was.
                    m_dnDTopologyDesignerMenuItem.Visibility = Visibility.Visible;

                    m_parameterDesignerMenuItem.Visibility = Visibility.Collapsed;
                    m_moduleDesignerMenuItem.Visibility = Visibility.Collapsed;

                    m_topologyDesignerMenuItem.Visibility = Visibility.Collapsed;
                    m_databaseDesignerMenuItem.Visibility = Visibility.Collapsed;
                    m_sequenceDesignerMenuItem.Visibility = Visibility.Collapsed;
                }
            }


            // CurrentChanging lets a view refuse to be left; SelectionChanged refreshes the newly
            // selected view and records its type.
            m_leftTabControl.Items.CurrentChanging += new CurrentChangingEventHandler(mLeftTabControl_CurrentChanging);
            m_leftTabControl.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(m_leftTabControl_SelectionChanged);
            // If both offline tabs exist, the saved view type chooses between them, and a null or
            // unknown value gives Topology. Otherwise the codec tab is selected if there is one;
            // if not, nothing is selected.
            if ((m_databaseViewTabItem != null) && (m_topologyViewTabItem != null))
            {
                // Example: a saved value of DATABASE_VIEW selects the database tab, and
                // TOPOLOGY_VIEW or null selects the topology tab.
                if (m_defaultViewType == DEFAULT_DATABASE_VIEW_STR)
                {
                    m_leftTabControl.SelectedItem = m_databaseViewTabItem;
                }
                else
                {
                    m_leftTabControl.SelectedItem = m_topologyViewTabItem;
                }
            }
            else if (m_codecViewTabItem != null)
            {
                m_leftTabControl.SelectedItem = m_codecViewTabItem;
            }

            // Only CM_ONLINE subscribes to disconnect and RTC button events; RTCRTM does not. The
            // disconnect handler removes itself while it runs and adds itself back only after a
            // successful reconnect.
            if (m_controller.CalibrationMode == CALMODE.CM_ONLINE)
            {
                m_controller.OnlineControllerHandle.NotifyTargetDisconnect += new Action(OnlineControllerHandle_NotifyTargetDisconnect);
                m_controller.OnlineControllerHandle.UpdateGetRtcButtonEvent += new UpdateGetSetRtcButtonDelegate(OnlineControllerHandle_UpdateGetRtcButtonEvent);
                m_controller.OnlineControllerHandle.UpdateSetRtcButtonEvent += new UpdateGetSetRtcButtonDelegate(OnlineControllerHandle_UpdateSetRtcButtonEvent);
                m_controller.OnlineControllerHandle.IsAutoRefreshRtcEvent += new IsAutoRefreshRtcDelegate(OnlineControllerHandle_IsAutoRefreshRtcEvent);
            }

            // Offline sessions log that opening the file succeeded, and every other mode logs that
            // connecting to the phone succeeded.
            if(controller.CalibrationMode == CALMODE.CM_OFFLINE)
            {
                Logger.Instance.Log(LogMsgTypes.Information, "", FILE_OPEN_SUCCESS_STRING, ViewHolderLogControlIDs);
            }
            else
            {
                Logger.Instance.Log(LogMsgTypes.Information, "", CONNECT_PHONE_SUCCESS_STRING, ViewHolderLogControlIDs);
            }
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Runs before the left tab control's current item changes, so the sender's CurrentItem is
        /// still the tab being left. If that view's GetViewSwitchStatus returns false, the change
        /// is cancelled and the old tab is selected again. Non-ViewTabItem tabs such as codec and
        /// ADIE can always be left.
        /// </summary>
        void mLeftTabControl_CurrentChanging(object sender, CurrentChangingEventArgs e)
        {
            // A change that cannot be cancelled is let through without asking the view.
            if (e.IsCancelable)
            {
                // The sender is the collection view over the tab control's Items, so its
                // CurrentItem is the outgoing tab.
                object selecteditem = ((System.ComponentModel.ICollectionView)sender).CurrentItem;
                if (selecteditem is ViewTabItem)
                {
                    ViewTabItem item = selecteditem as ViewTabItem;
                    // The view decides, for example while it holds unfinished edits, whether
                    // switching away is allowed.
                    bool isSwitchable = item.View.GetViewSwitchStatus();

                    if (!isSwitchable)
                    {
                        // Cancelling the collection change alone does not move the visual
                        // selection back, so SelectedItem is also set to the old tab.
                        e.Cancel = true;
                        // The flag makes m_leftTabControl_SelectionChanged return at once, so this
                        // forced reselection neither refreshes the view nor changes
                        // m_defaultViewType.
                        this.m_ignoreLeftTabControlSelectionChangedEvents = true;
                        m_leftTabControl.SelectedItem = selecteditem;
                        this.m_ignoreLeftTabControlSelectionChangedEvents = false;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the codec plugin host to add at most one codec tab: the codec data view if
        /// supported, else the WHS calibration view. It then sets the Codec designer submenu and
        /// the data update wizard item. If the host is missing or not initialized, only the Codec
        /// designer menu is collapsed. A failure to build a view shows a message and returns before
        /// any designer or wizard visibility is set.
        /// </summary>
        private void UpdateCodecPluginMenuItems()
        {
            obviro.mm.avt.CodecPluginHost.QACTCodecPluginHost codecHost = null;
            // The host may come back null; that case takes the else branch below.
            m_controller.GetCodecPluginHost(out codecHost);

            if (codecHost != null && codecHost.IsCodecPluginInitialized)
            {
                // Collapsed first; each supported sub-designer below makes it visible again, so it
                // stays hidden only when neither is supported.
                m_codecDesignerMenuItem.Visibility = Visibility.Collapsed;

                // The codec data view is preferred; the WHS view is tried only when it is not
                // supported.
                if (codecHost.IsCodecDataViewSupported())
                {
                    //Get codec view controls from host.
                    UserControl wbView, qmView;
                    // On failure m_codecViewTabItem stays null, so no codec tab is selected later
                    // and Close skips the codec host.
                    if (!codecHost.GenerateDataViewControls(out wbView, out qmView))
                    {
                        MessageBox.Show("QACT could not load the Codec plugin", "Error");
                        return;
                    }

                    // A plain TabItem rather than a ViewTabItem, so RefreshView, RefreshViews and
                    // the CurrentChanging veto all skip it.
                    m_codecViewTabItem = new TabItem();
                    // FindResource throws if the key is missing; the as/null check only covers a
                    // resource that exists but is not a Style.
                    Style sm = this.FindResource("LeftTabItemStyle") as Style;
                    if (sm != null)
                        m_codecViewTabItem.Style = sm;
                    // Example: a codec version named X gives the header "Codec View - X".
                    m_codecViewTabItem.Header = "Codec View - " + codecHost.CodecVersion.Name;
                    m_codecViewTabItem.Content = new CodecView(wbView, qmView);
                    m_leftTabControl.Items.Add(m_codecViewTabItem);
                }
                else if (codecHost.IsWHSDataViewSupported())
                {
                    //Get codec view controls from host.
                    m_codecViewTabItem = new TabItem();
                    // Same left-tab style as the codec data view tab.
                    Style sm = this.FindResource("LeftTabItemStyle") as Style;
                    if (sm != null)
                        m_codecViewTabItem.Style = sm;

                    // Maps the session mode to the plugin's own enum. Modes other than offline and
                    // online, such as RTCRTM, stay CM_UNKNOWN.
                    obviro.mm.avt.FeaturePluginHost.CALIBRATION_MODE mode = obviro.mm.avt.FeaturePluginHost.CALIBRATION_MODE.CM_UNKNOWN;
                    if (m_controller.CalibrationMode == CALMODE.CM_OFFLINE)
                        mode = obviro.mm.avt.FeaturePluginHost.CALIBRATION_MODE.CM_OFFLINE;
                    else if (m_controller.CalibrationMode == CALMODE.CM_ONLINE)
                        mode = obviro.mm.avt.FeaturePluginHost.CALIBRATION_MODE.CM_ONLINE;

                    //Init Workspace Handling view here
                    Control whsView;
                    // Any code other than SUCCESS aborts. The tab item was already created, but it
                    // is never added and never given content.
                    if (codecHost.GetWHSCalibrationView(mode, out whsView).Code != obviro.mm.avt.CodecPlugin.Utility.CPResult.ERROR_CODE.SUCCESS)
                    {
                        MessageBox.Show("QACT could not load the Codec plugin", "Error");
                        return;
                    }
                    m_codecViewTabItem.Header = "Codec View - " + codecHost.CodecVersion.Name;
                    m_codecViewTabItem.Content = whsView;
                    m_leftTabControl.Items.Add(m_codecViewTabItem);
                }

                // Each designer sets the parent Codec designer menu visible only when supported,
                // and collapses only its own item otherwise.
                if(codecHost.IsCodecTopologyDesignerSupported())
                {
                    m_codecDesignerMenuItem.Visibility = Visibility.Visible;
                    m_codecTopologyDesignerMenuItem.Visibility = Visibility.Visible;
                }
                else
                {
                    m_codecTopologyDesignerMenuItem.Visibility = Visibility.Collapsed;
                }

                if(codecHost.IsCodecPathDesignerSupported())
                {
                    m_codecDesignerMenuItem.Visibility = Visibility.Visible;
                    m_codecPathDesignerMenuItem.Visibility = Visibility.Visible;
                }
                else
                {
                    m_codecPathDesignerMenuItem.Visibility = Visibility.Collapsed;
                }

                // The wizard item needs both offline mode and codec support; in every other case
                // it is collapsed here. The constructor may still show it afterwards for ADSP
                // module discovery.
                if (m_controller.CalibrationMode == CALMODE.CM_OFFLINE && codecHost.IsCodecDataUpdateWizardSupported())
                {
                    m_dataUpdateWizardMenuItem.Visibility = Visibility.Visible;
                }
                else
                {
                    m_dataUpdateWizardMenuItem.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                m_codecDesignerMenuItem.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Relays the online controller's auto-refresh setting and selected table indices to both
        /// RTC views. A view that has not been created yet is skipped, so events that come before
        /// the DSP calibration button is first checked have no effect.
        /// </summary>
        void OnlineControllerHandle_IsAutoRefreshRtcEvent(bool isEnable, Dictionary<TABLE_INDEX, uint> selectedIndices)
        {
            if (m_databaseViewRtcTabItem != null)
            {
                m_databaseViewRtcTabItem.View.IsAutoRefreshRtc(isEnable, selectedIndices);
            }

            if (m_topologyViewRtcTabItem != null)
            {
                m_topologyViewRtcTabItem.View.IsAutoRefreshRtc(isEnable, selectedIndices);
            }
        }

        /// <summary>
        /// Same relay for the Set RTC button state, sent to each RTC view that exists.
        /// </summary>
        void OnlineControllerHandle_UpdateSetRtcButtonEvent(bool isEnable, Dictionary<TABLE_INDEX, uint> selectedIndices)
        {
            if (m_databaseViewRtcTabItem != null)
            {
                m_databaseViewRtcTabItem.View.UpdateSetRtcButton(isEnable, selectedIndices);
            }

            if (m_topologyViewRtcTabItem != null)
            {
                m_topologyViewRtcTabItem.View.UpdateSetRtcButton(isEnable, selectedIndices);
            }
        }

        /// <summary>
        /// Same relay for the Get RTC button state, sent to each RTC view that exists.
        /// </summary>
        void OnlineControllerHandle_UpdateGetRtcButtonEvent(bool isEnable, Dictionary<TABLE_INDEX, uint> selectedIndices)
        {
            if (m_databaseViewRtcTabItem != null)
            {
                m_databaseViewRtcTabItem.View.UpdateGetRtcButton(isEnable, selectedIndices);
            }

            if (m_topologyViewRtcTabItem != null)
            {
                m_topologyViewRtcTabItem.View.UpdateGetRtcButton(isEnable, selectedIndices);
            }
        }

        /// <summary>
        /// Asks the user, in a WinForms Retry/Cancel box, how to handle a lost target. Retry maps
        /// to RETRY and Cancel to SAVETOFILE; any other result keeps the SAVETOFILE default.
        /// </summary>
        private ResourcesLibrary.Utils.DisconnectToDo TargetIsDisconnected()
        {
            DialogResult result = System.Windows.Forms.MessageBox.Show("Retry  -- to retry to connect target.\r\nCancel  -- to save calibration data to a file on PC and then exit QACT.\r\n",
                                    "Target Disconnected !!", System.Windows.Forms.MessageBoxButtons.RetryCancel);

            // SAVETOFILE is the default when the switch below matches nothing.
            ResourcesLibrary.Utils.DisconnectToDo toDo = ResourcesLibrary.Utils.DisconnectToDo.SAVETOFILE;

            switch (result)
            {
                case System.Windows.Forms.DialogResult.Cancel:
                    toDo = ResourcesLibrary.Utils.DisconnectToDo.SAVETOFILE;
                    break;
                case System.Windows.Forms.DialogResult.Retry:
                    toDo = ResourcesLibrary.Utils.DisconnectToDo.RETRY;
                    break;
            }

            return toDo;
        }

        /// <summary>
        /// Handles a target disconnect by looping until a reconnect succeeds or the user chooses to
        /// save and close. The user is asked again after each failed step, and there is no limit on
        /// the number of retries.
        /// </summary>
        void OnlineControllerHandle_NotifyTargetDisconnect()
        {
            // Overwritten by the first prompt inside the dispatcher call before it is read.
            ResourcesLibrary.Utils.DisconnectToDo toDo = ResourcesLibrary.Utils.DisconnectToDo.RETRY;
            // The handler removes itself first so that more disconnect notifications during the
            // prompts do not start a second loop. A new delegate for the same target and method
            // compares equal, so the removal works.
            this.m_controller.OnlineControllerHandle.NotifyTargetDisconnect -= new Action(OnlineControllerHandle_NotifyTargetDisconnect);
            // The loop ends only when this becomes true or when the SAVETOFILE branch returns.
            bool retrySuccess = false;

            // Dispatcher.Invoke runs the loop synchronously on the UI thread. The thread that
            // raised the event waits until the user has reconnected or the session is closed.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {

                    //d. Need to prompt the pop-up and ask for either retry or exit.
                    //if exit button, then just call saveasfile and then close
                    //if retry, then we call this.m_controller.OnlineControllerHandle.ReconnectToPhone(); and then break;
                    toDo = TargetIsDisconnected();

                    // Loops until reconnection succeeds or the user chooses to exit; each failed
                    // reconnect attempt asks the user again.
                    while (!retrySuccess)
                    {
                        if (ResourcesLibrary.Utils.DisconnectToDo.RETRY == toDo)
                        {
                            ConnectedTargetInfo connectedTargetInfo = null;
                            // The controller fills connectedTargetInfo with the phone count and
                            // the per-phone details.
                            QACTRESULT result = this.m_controller.OnlineControllerHandle.GetConnectedPhoneList(ref connectedTargetInfo);

                            if (result.Result == RESULT.SUCCESS)
                            {
                                // Index 0 is used when exactly one phone is found, without showing
                                // the selection dialog.
                                int selectedIndex = 0;
                                // No phones: warn, ask again, and restart the loop with the user's
                                // new choice.
                                if (connectedTargetInfo.NumConnectedPhones == 0)
                                {
                                    MessageBox.Show("No phones found!\r\nPlease check logs for more details.", "Warning!");
                                    toDo = TargetIsDisconnected();
                                    continue;
                                }
                                else if (connectedTargetInfo.NumConnectedPhones > 1)
                                {
                                    // Two or more phones: the user picks one, and that index is
                                    // used for the reconnect.
                                    SelectPhoneDialog selectPhonedialog = new SelectPhoneDialog(connectedTargetInfo.NumConnectedPhones, connectedTargetInfo.PhonesInfo);
                                    // Cancelling the selection dialog switches to saving, and the
                                    // continue lets the next loop pass do the save and close.
                                    if (DialogResult.OK == selectPhonedialog.ShowDialog())
                                    {
                                        selectedIndex = selectPhonedialog.GetSelectedPhoneIndex();
                                    }
                                    else
                                    {
                                        // The continue skips to the next pass, where the
                                        // SAVETOFILE branch saves and closes.
                                        toDo = ResourcesLibrary.Utils.DisconnectToDo.SAVETOFILE;
                                        continue;
                                    }
                                }

                                // The flag sent to ReconnectToPhone follows the checked state of
                                // the DSP calibration button; null or false gives false.
                                bool ADIEEnabled = false;
                                if (m_dspCalibrationButton.IsChecked == true && m_dspCalibrationButton.IsChecked != null)
                                {
                                    ADIEEnabled = true;
                                }

                                // Reconnects to the chosen phone index. The result decides between
                                // ending the loop and asking again.
                                result = this.m_controller.OnlineControllerHandle.ReconnectToPhone(selectedIndex, ADIEEnabled);
                                if (result.Result == RESULT.SUCCESS)
                                {
                                    // Ends the while loop after this pass.
                                    retrySuccess = true;
                                    // The disconnect handler is attached again only here, so later
                                    // disconnects are handled again only after a successful
                                    // reconnect.
                                    this.m_controller.OnlineControllerHandle.NotifyTargetDisconnect += new Action(OnlineControllerHandle_NotifyTargetDisconnect);
                                    // Queues a refresh of the selected view so it reloads data
                                    // from the reconnected target.
                                    RefreshView();
                                }
                                else
                                {
                                    // A failed reconnect asks the user again, and the choice
                                    // applies on the next pass.
                                    toDo = TargetIsDisconnected();
                                }
                            }
                            else
                            {
                                //Error getting the list of phones
                                MessageBox.Show("Error getting connected target list!\r\nError: " + result.Message, "Error!");
                                // A phone list error falls through to the SAVETOFILE check below
                                // in the same pass, which saves and closes.
                                toDo = ResourcesLibrary.Utils.DisconnectToDo.SAVETOFILE;
                            }
                        }

                        // Save path: the Save As dialog is shown first, so the user can keep the
                        // target's data on the PC before the session is torn down.
                        if (ResourcesLibrary.Utils.DisconnectToDo.SAVETOFILE == toDo)
                        {
                            //Save as file a default name
                            //Shutdown application
                            SaveAsFile(false);
                            // Close(false) may ask to save modified data again, and it raises
                            // SessionIsClosed so the host shows its start page. The return ends
                            // both the loop and the dispatcher call.
                            Close();
                            return;
                        }
                    }
                }), new object[0]);
        }

        /// <summary>
        /// Reads four settings from the config manager, each inner read with its own fallback, then
        /// wires the Quick Tips menu and the log window toggle and prunes the tool menus. The outer
        /// catch only matters if the first read throws. In that case the other three reads are
        /// skipped and their fields keep their declared defaults, so m_defaultViewType stays null
        /// and Topology is selected later.
        /// </summary>
        private void InitializeVariables()
        {
            try
            {
                // True gives Basic and false gives Advanced. Close writes this choice back as a
                // bool.
                if (m_controller.ConfigManager.getBoolValue(new string[] { "public", "DefaultQACTView", "Basic" }))
                {
                    m_viewBasicAdvancedType = ResourcesLibrary.Utils.CalViewBasicAdvancedType.Basic;
                }
                else
                {
                    m_viewBasicAdvancedType = ResourcesLibrary.Utils.CalViewBasicAdvancedType.Advanced;
                }

                try
                {
                    // DisableWarnings true turns the device designer warning check off; a missing
                    // or unreadable key leaves it on.
                    if (m_controller.ConfigManager.getBoolValue(new string[] { "public", "DeviceDesigner", "DisableWarnings" }) == true)
                    {
                        m_devDesignerShowWarnings = false;
                    }
                    else
                    {
                        m_devDesignerShowWarnings = true;
                    }
                }
                catch
                {
                    m_devDesignerShowWarnings = true;
                }

                try
                {
                    // If the UI test flag cannot be read, the normal, non-test build is assumed.
                    if (m_controller.ConfigManager.getBoolValue(new string[] { "public", "IsForUITest", "test" }) == true)
                    {
                        m_UITestVersion = true;
                    }
                    else
                    {
                        m_UITestVersion = false;
                    }
                }
                catch
                {
                    m_UITestVersion = false;
                }

                try
                {
                    // A value that reads without error is used as stored. Only an exception falls
                    // back to the topology string.
                    m_defaultViewType = m_controller.ConfigManager.getStrValue(new string[] { "public", "DefaultQACTView", "ViewType" });
                }
                catch
                {
                    // Used only when reading ViewType throws.
                    m_defaultViewType = DEFAULT_TOPOLOGY_VIEW_STR;
                }
            }
            catch (Exception)
            {
            }

            // The menu checkbox starts from the help utility's current setting. Later changes
            // arrive through the subscription below, which Close removes again.
            m_showQuickTipsMenuItem.IsChecked = _helpWindowsUtils.ShowQuickTip;
            // The event may be raised from another thread, which is why the handler goes through
            // the Dispatcher.
            _helpWindowsUtils.OnShowQuickTipStatusChanged += new Action<bool>(_helpWindowsUtils_OnShowQuickTipStatusChanged);

            // The handlers are detached while IsChecked is set in code, so
            // m_toggleShowLogWindow_Checked does not run and resize the log row during setup. They
            // are then attached again for user clicks.
            m_toggleShowLogWindow.Checked -= new RoutedEventHandler(m_toggleShowLogWindow_Checked);
            m_toggleShowLogWindow.Unchecked -= new RoutedEventHandler(m_toggleShowLogWindow_Checked);
            // The log window starts shown; the XAML is expected to give the menu item a matching
            // checked state.
            m_toggleShowLogWindow.IsChecked = true;
            m_toggleShowLogWindow.Checked += new RoutedEventHandler(m_toggleShowLogWindow_Checked);
            m_toggleShowLogWindow.Unchecked += new RoutedEventHandler(m_toggleShowLogWindow_Checked);

            // Removes tool menu items the controller lists as unavailable and fills the Tuning
            // menu.
            InitializeToolMenuItems();

            // RTC calibration needs a connected target, so both RTC buttons are disabled offline.
            if (m_controller.CalibrationMode == CALMODE.CM_OFFLINE)
            {
                m_dspCalibrationButton.IsEnabled = false;
                m_adieCalibrationButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Takes an XML list of unavailable tools from the controller and removes the matching
        /// items from the Tools menu. It then fills the Tuning submenu from the tuning tool manager
        /// and skips any tool listed under the unavailable TOOLSET named Tuning.
        /// </summary>
        private void InitializeToolMenuItems()
        {
            QACTRESULT result;
            XmlNode unavailableToolList = null;
            // The returned node's children are TOOL and TOOLSET elements, each identified by its
            // name attribute.
            result = m_controller.GetUnavailableToolList(out unavailableToolList);
            // If the call fails or returns no list, no tool menu items are removed.
            if (result.Result == RESULT.SUCCESS && unavailableToolList != null)
            {
                // Child nodes that are neither TOOL nor TOOLSET are ignored.
                foreach (XmlNode node in unavailableToolList.ChildNodes) // "Tools" Node
                {
                    // A TOOL names a top-level Tools menu item, and RemoveToolMenuItem applies its
                    // dsp and mode rules.
                    if (node.Name == "TOOL")
                    {
                        RemoveToolMenuItem(node);
                    }
                    else if (node.Name == "TOOLSET")
                    {
                        // Only top-level Tools menu items are searched for a matching tool set
                        // name.
                        ItemCollection items = m_ToolsMenu.Items;

                        // A TOOLSET with no children removes the whole top-level item, with the
                        // same rules as a TOOL.
                        if (node.HasChildNodes == false)
                        {
                            RemoveToolMenuItem(node);
                        }
                        else
                        {
                            // Only sub-items are removed inside this loop, so the top-level
                            // collection being enumerated stays valid.
                            foreach (object item in items)
                            {
                                try
                                {
                                    // Casting a Separator to MenuItem throws InvalidCastException.
                                    // The empty catch below swallows it, so separators are
                                    // skipped.
                                    string tool_set_menu_item_name = ((XmlElement)node).GetAttribute("name");
                                    // Header text is compared by exact, case-sensitive equality
                                    // with the TOOLSET's name attribute.
                                    string tool_set_name = ((MenuItem)item).Header.ToString();

                                    if (tool_set_menu_item_name == tool_set_name)
                                    {
                                        ItemCollection subitems = ((MenuItem)item).Items;
                                        if (subitems.Count > 0)
                                        {
                                            // Iterating over an ArrayList copy allows sub-items to
                                            // be removed from the live collection without breaking
                                            // the enumeration.
                                            foreach (object subitem in new ArrayList(subitems))
                                            {
                                                string name = ((MenuItem)subitem).Header.ToString();
                                                // Selects a TOOL child of this TOOLSET whose name
                                                // attribute equals the sub-item's header text.
                                                string xPath = "TOOL[@name=\"" + name + "\"]";
                                                // Example: <TOOLSET name="X"><TOOL
                                                // name="Y"/></TOOLSET> removes the sub-item headed
                                                // "Y" from the top-level item "X".
                                                XmlNode toolSetNode = node.SelectSingleNode(xPath);
                                                if (toolSetNode != null)
                                                {
                                                    //Remove this sub menu item in tool menu.
                                                    int iIndex = m_ToolsMenu.Items.IndexOf(item);
                                                    ((MenuItem)m_ToolsMenu.Items[iIndex]).Items.Remove(subitem);
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                }
            }

            // The outer key is the plugin index and the inner map goes from tool index to display
            // name; both indices are kept on each menu item.
            Dictionary<uint, Dictionary<uint, string>> tuning_tool_list = null;
            // If this call fails or returns null, the Tuning menu is left as defined in the XAML.
            result = m_controller.TuningToolManager.GetTuningToolList(out tuning_tool_list);

            if (result.Result == RESULT.SUCCESS && tuning_tool_list != null)
            {
                // An empty list hides the whole Tuning menu.
                if (tuning_tool_list.Count == 0)
                {
                    m_tuningMenuItem.Visibility = Visibility.Collapsed;
                    return;
                }

                // The style may be null; new items then keep their default look.
                Style mMenuItemStyle = this.FindResource("MenuItemStyle") as Style;
                string xPath = "TOOLSET[@name=\"Tuning\"]";
                // The unavailable Tuning tool set comes from the XML read above; without that XML
                // nothing is filtered.
                XmlNode tunningToolSetNode = (unavailableToolList != null) ? unavailableToolList.SelectSingleNode(xPath) : null;
                foreach (uint plugin_index in tuning_tool_list.Keys)
                {
                    foreach (uint tuning_tool_index in tuning_tool_list[plugin_index].Keys)
                    {
                        // Example: if the Tuning TOOLSET lists TOOL name="A", a tuning tool named
                        // "A" gets no menu item.
                        if (tunningToolSetNode != null)
                        {
                            string tool_name = tuning_tool_list[plugin_index][tuning_tool_index];
                            string toolPath = "TOOL[@name=\"" + tool_name + "\"]";
                            if (tunningToolSetNode.SelectSingleNode(toolPath) != null)
                            {
                                continue;
                            }
                        }

                        // The item keeps both keys so that tuningMenuItem_Click can ask for the
                        // matching tuning window.
                        TuningMenuItem menu_item = new TuningMenuItem(plugin_index, tuning_tool_index, tuning_tool_list[plugin_index][tuning_tool_index]);
                        menu_item.Click += new RoutedEventHandler(tuningMenuItem_Click);
                        if (mMenuItemStyle != null)
                        {
                            menu_item.Style = mMenuItemStyle;
                        }
                        // Items are added in the dictionary's enumeration order.
                        m_tuningMenuItem.Items.Add(menu_item);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the first top-level Tools menu item whose header equals the node's name attribute
        /// and removes it under one of three rules. With a dsp list, only the named device designer
        /// variants are removed. With a mode list, only the Module Discovery Wizard is removed, and
        /// only in a listed mode. With neither attribute, the item is removed outright.
        /// </summary>
        private void RemoveToolMenuItem(XmlNode node)
        {
            // XmlElement.GetAttribute returns an empty string for an attribute that is not
            // present, so the empty-string checks below are the ones that take effect.
            string toolname = ((XmlElement)node).GetAttribute("name");
            string dsp = ((XmlElement)node).GetAttribute("dsp");
            string toolmode = ((XmlElement)node).GetAttribute("mode");

            // Empty when the node has no dsp attribute; the mode list is then checked next.
            List<DSP_TYPE> dspType = new List<DSP_TYPE>();
            if (dsp != null && dsp != "")
            {
                // Example: dsp="ADSP;MDSP" gives [ADSP, MDSP].
                List<string> dspArray = new List<string>(dsp.Split(';'));
                DSP_TYPE toolDsp = DSP_TYPE.UNKOWN;
                foreach (string dspname in dspArray)
                {
                    // Names must match DSP_TYPE members exactly. An unknown name makes Enum.Parse
                    // throw, and nothing in this method catches that exception.
                    toolDsp = (DSP_TYPE)Enum.Parse(toolDsp.GetType(), dspname);
                    dspType.Add(toolDsp);
                }
            }

            // Built the same way from the mode attribute, for example mode="CM_ONLINE" gives
            // [CM_ONLINE]. An unknown name throws in the same way.
            List<CALMODE> calMode = new List<CALMODE>();
            if (toolmode != null && toolmode != "")
            {
                List<string> calModeArray = new List<string>(toolmode.Split(';'));
                CALMODE toolCal = CALMODE.CM_UNKNOWN;
                foreach (string calmode in calModeArray)
                {
                    toolCal = (CALMODE)Enum.Parse(toolCal.GetType(), calmode);
                    calMode.Add(toolCal);
                }
            }

            // The first item whose header matches the tool name is processed, and the loop then
            // breaks.
            ItemCollection items = m_ToolsMenu.Items;
            foreach (object item in items)
            {
                try
                {
                    // Separators throw on the MenuItem cast and are skipped through the empty
                    // catch.
                    if (((MenuItem)item).Header.ToString() == toolname)
                    {
                        // If the matched item has a Separator on both sides, the following one is
                        // removed so that two separators do not end up next to each other.
                        // Example: [A, Sep, Tool, Sep, B] becomes [A, Sep, Tool, B] here, and [A,
                        // Sep, B] once Tool is removed.
                        int preItemIndex = items.IndexOf(item) - 1;
                        int nextItemIndex = items.IndexOf(item) + 1;
                        // The condition reduces to both neighbours existing, so the first and last
                        // items are skipped.
                        if (preItemIndex >= 0 && preItemIndex < nextItemIndex&& nextItemIndex > preItemIndex && nextItemIndex < items.Count)
                        {
                            string preItemTypeName = items.GetItemAt(preItemIndex).GetType().Name;
                            string nextItemTypeName = items.GetItemAt(nextItemIndex).GetType().Name;

                            // This runs before the dsp and mode checks, so it happens even when
                            // those checks leave the matched item in the menu.
                            if (preItemTypeName == typeof(Separator).Name && nextItemTypeName == typeof(Separator).Name)
                            {
                                // The separator is removed by reference, so the index of the
                                // matched item does not change.
                                m_ToolsMenu.Items.Remove(items.GetItemAt(nextItemIndex));
                            }
                        }

                        // The dsp rule is applied only to "Device Designer"; any other tool with a
                        // dsp list is left in the menu.
                        if (dspType.Count > 0)
                        {
                            // The device designer cases remove specific menu fields, not the
                            // matched item itself.
                            switch (toolname)
                            {
                                case "Device Designer":
                                    // WHS takes priority: if the list has WHS, only the WHS
                                    // designer is removed, even when ADSP or MDSP is also listed.
                                    if (dspType.Contains(DSP_TYPE.WHS))
                                    {
                                        m_ToolsMenu.Items.Remove(m_whsDeviceDesignerMenuItem);
                                    }
                                    else if (dspType.Contains(DSP_TYPE.ADSP) || dspType.Contains(DSP_TYPE.MDSP))
                                    {
                                        m_ToolsMenu.Items.Remove(m_deviceDesignerMenuItem);
                                    }
                                    break;
                            }
                        }
                        else if (calMode.Count > 0)
                        {
                            switch (toolname)
                            {
                                case "Module Discovery Wizard":
                                    // Removed only when the session's current mode is in the list.
                                    // Example: mode="CM_ONLINE" removes the wizard in online
                                    // sessions and keeps it offline.
                                    if (calMode.Contains(m_controller.CalibrationMode))
                                    {
                                        m_ToolsMenu.Items.Remove(item);
                                    }
                                    break;
                            }

                        }
                        else
                        {
                            // A tool with neither dsp nor mode is always removed.
                            m_ToolsMenu.Items.Remove(item);
                        }

                        // Stops after the first match. This also stops the enumeration of an
                        // ItemCollection that was just changed.
                        break;
                    }
                }
                catch (Exception)
                {
                }
            }


        }

        /// <summary>
        /// Asks the tuning tool manager for the window behind the clicked item and shows it as a
        /// modal dialog centered on this control's window. The window is kept in tuning_window so
        /// that Close can close it; a failure shows the controller's message instead.
        /// </summary>
        private void tuningMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (sender is TuningMenuItem)
            {
                TuningMenuItem tuning_menu_item = sender as TuningMenuItem;
                // The plugin key and tool key come from the TuningMenuItem built in
                // InitializeToolMenuItems.
                QACTRESULT result = m_controller.TuningToolManager.GetTuningToolWindow(
                    tuning_menu_item.FeaturePluginKey,
                    tuning_menu_item.TuningToolKey,
                    out tuning_window);

                if (result.Result == RESULT.SUCCESS)
                {
                    // Owning and centering on the current window keeps the tuning dialog above it.
                    tuning_window.Owner = Window.GetWindow(this);
                    tuning_window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    tuning_window.ShowDialog();
                }
                else
                {
                    MessageBox.Show("Unable to show " + tuning_menu_item.Header + " due to Error: " + result.Message, tuning_menu_item.Header.ToString(),
                        MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
        }

        #endregion

        #region Event Functions

        /// <summary>
        /// Enables WinForms visual styles for the process. This matters here because many dialogs
        /// used in this control are WinForms forms.
        /// </summary>
        private void UpdateTheme()
        {
            // This affects WinForms controls created after the call.
            System.Windows.Forms.Application.EnableVisualStyles();
        }

        /// <summary>
        /// Closes the session views one by one, stopping and returning false at the first view that
        /// refuses. It then offers to save modified data, releases shared resources, saves the view
        /// settings, and raises SessionIsClosed unless isExit is true. It returns true once
        /// teardown has run, whatever the user answered No to or however a save turned out. Exit
        /// passes true, and the other callers use the default false.
        /// </summary>
        private bool Close(bool isExit = false)
        {
            // Each view's Close result overwrites this; the first false returns at once.
            bool needToClose = true;

            // Views are closed in a fixed order: database, codec WHS view, topology, database RTC,
            // topology RTC.
            if (m_databaseViewTabItem != null)
            {
                needToClose = m_databaseViewTabItem.View.Close();

                if (!needToClose)
                {
                    return needToClose;
                }
            }

            // If a codec tab exists, the codec host is asked to close its WHS calibration view,
            // whichever kind of codec tab it is.
            if (m_codecViewTabItem != null)
            {
                obviro.mm.avt.CodecPluginHost.QACTCodecPluginHost codecHost = null;
                m_controller.GetCodecPluginHost(out codecHost);

                // If the host refuses, closing stops here, before the topology and RTC views are
                // asked.
                needToClose = codecHost.CloseWHSCalibrationView();
                if (!needToClose)
                {
                    return needToClose;
                }
            }

            if (m_topologyViewTabItem != null)
            {
                needToClose = m_topologyViewTabItem.View.Close();

                if (!needToClose)
                {
                    return needToClose;
                }
            }

            if (m_databaseViewRtcTabItem != null)
            {
                needToClose = m_databaseViewRtcTabItem.View.Close();

                if (!needToClose)
                {
                    return needToClose;
                }
            }

            if (m_topologyViewRtcTabItem != null)
            {
                needToClose = m_topologyViewRtcTabItem.View.Close();

                if (!needToClose)
                {
                    return needToClose;
                }
            }

            // The tuning window is closed without being able to refuse.
            if (tuning_window != null)
            {
                tuning_window.Close();
            }

            // Filled by the controller below. Either flag being true leads to a save prompt.
            bool fileModified = false;
            bool HeapChanged = false;

            
            // fileModified covers changed calibration data, and HeapChanged covers heap data held
            // in the session.
            m_controller.IsSessionModified(out fileModified, out HeapChanged);  
            
            // With both flags false there is no prompt, and teardown continues at once.
            if (fileModified || HeapChanged)
            {
                string buffer, captionText;
                // The three flag combinations choose the prompt text, and each caption ends with
                // the current time in [MM/dd/yyyy HH:mm] form.
                if (fileModified && !HeapChanged)
                {
                    buffer = "Calibration data has been modified. \r\nWould you like to save it?";
                    captionText = "File Modified" + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]");
                }
                else if (!fileModified && HeapChanged)
                {
                    buffer = "Heap Data Exist for the Session. \r\n Would you like to save it?";
                    captionText = "Heap Data Exits" + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]");
                }
                else
                {
                    //fileModified && HeapChanged;
                    buffer = "Calibration Data has been Modified and Heap Data Exist for the Session. \r\n Would you like to save them?";
                    captionText = "Session Modified" + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]");
                }

                // Yes/No/Cancel: Yes saves, No discards, and Cancel stops the close.
                MessageBoxResult result = MessageBox.Show(buffer, captionText, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);

                // Cancel returns false, so Exit does not raise CloseWindowEvent. The views closed
                // above are not opened again.
                if (result == MessageBoxResult.Cancel)
                {
                    return false;
                }
                else if (result == MessageBoxResult.Yes)
                {
                    // Offline saves in place through SaveFile. Online opens the Save As dialog,
                    // because the data comes from the target. Other modes, such as RTCRTM, save
                    // nothing here.
                    if (m_controller.CalibrationMode == CALMODE.CM_OFFLINE)
                    {
                        //Call Save file
                        SaveFile();
                    }
                    else if (m_controller.CalibrationMode == CALMODE.CM_ONLINE)
                    {
                        // The result of Save As is not checked, and teardown goes on even if the
                        // user cancels that dialog.
                        SaveAsFile(false);
                    }
                }
                else
                {
                    //No, dont save
                }
            }

            // Dispose all the handles for writing in Debug logging
            Logger.Instance.DisposeLogViewControl(Logger.Instance.MainLogControlId);
            // Clears static data held by PVC_Index_PreDef so the next session starts empty.
            QACT_v3.PVC_Index_PreDef.ClearAll();

            // Paired with the InitializeUtils call in the constructor; the next ViewHolder
            // initializes Utils again.
            if (ResourcesLibrary.Utils.Initialized)
            {
                ResourcesLibrary.Utils.DisposeUtils();
            }

            //Save the state of QACT
            try
            {
                // Removes the handler added in InitializeVariables so the help utility no longer
                // refers to this control.
                _helpWindowsUtils.OnShowQuickTipStatusChanged -= new Action<bool>(_helpWindowsUtils_OnShowQuickTipStatusChanged);

                // Saves the Basic/Advanced choice, the last selected view type and the Quick Tip
                // setting, so the next session starts the same way. Config write errors are
                // ignored.
                m_controller.ConfigManager.setBoolValue(m_viewBasicAdvancedType == ResourcesLibrary.Utils.CalViewBasicAdvancedType.Basic,
                                                      new string[] { "public", "DefaultQACTView", "Basic" });

                m_controller.ConfigManager.setStrValue(m_defaultViewType,
                                                        new string[] { "public", "DefaultQACTView", "ViewType" });

                m_controller.ConfigManager.setBoolValue(HelpWindowUtils.GetInstance().ShowQuickTip, new string[] { "public", "BuiltInHelp", "ShowQuickTip" });
            }
            catch (Exception)
            {

            }

            //If QACT will not exit after closing the session, notify windows to attach the welcome page
            if (!isExit)
            {
                //Show Startup
                SessionIsClosed();
            }

            // Reached whether the user chose Yes or No, and whether or not the save succeeded.
            return true;
        }

        /// <summary>
        /// Saves file
        /// </summary>
        private void SaveFile()
        {
            // Each return below clears Mouse.OverrideCursor again.
            Mouse.OverrideCursor = Cursors.Wait;
            
            //Save the modified info into acdb/dat/wsp file directly
            List<QSMFileTypeInfo> openedFiles = null;
            // Reused for the file list call and then for the save call.
            QACTRESULT result = null;
            bool isAnyFileReadOnly = false;
            
            // If the file list cannot be read, nothing is saved and no message is shown; only the
            // cursor is cleared.
            result = m_controller.GetSessionFileList(out openedFiles);
            if (result.Result == RESULT.SUCCESS)
            {
                //Check if any file in session is Read Only, if Yes then inform the user.

                foreach (QSMFileTypeInfo info in openedFiles)
                {
                    // One read-only file is enough to ask the user once for the whole session.
                    if (info.IsReadOnly)
                    {
                        isAnyFileReadOnly = true;
                        break;
                    }
                }

                // Records only the files whose read-only flag this method clears, so that only
                // those get the flag back after saving.
                List<string> readOnlyFiles = new List<string>();
                // If no file is read-only, the method goes straight to the save.
                if (isAnyFileReadOnly)
                {
                    string buffer;
                    MessageBoxResult warningResult;

                    buffer = "Some ACDB files are Read-Only. Do you still want to save file(s)?";
                    warningResult = MessageBox.Show(buffer, "Warning!", MessageBoxButton.YesNo);
                    
                    // Yes clears the read-only flag on each session file that exists and is
                    // read-only. No returns without saving.
                    if (warningResult == MessageBoxResult.Yes)
                    {
                        //For all Read-Only files, need to change the Read Only Attribute
                        FileInfo fileInfo;
                        foreach (QSMFileTypeInfo info in openedFiles)
                        {
                            // Every session file is checked, not only those reported read-only
                            // above. Files that do not exist are skipped.
                            fileInfo = new FileInfo(info.FilePath);
                            try
                            {
                                // Clearing the flag can fail, for example on a protected location;
                                // the catch then stops the save.
                                if (fileInfo.Exists && fileInfo.IsReadOnly)
                                {
                                    fileInfo.IsReadOnly = false;
                                    readOnlyFiles.Add(info.FilePath);
                                }
                            }
                            catch (Exception ex)
                            {
                                // Stops at the first file that cannot be made writable, without
                                // saving. Files already made writable keep their changed flag.
                                MessageBox.Show(ex.Message + "\r\nPlease save to a different location");
                                Mouse.OverrideCursor = null;
                                return;
                            }
                        }
                    }
                    else
                    {
                        // Declining the warning cancels the whole save.
                        Mouse.OverrideCursor = null;
                        return;
                    }
                }

                // The controller writes each modified session file in place.
                result = m_controller.SaveFile();

                // On failure the error is logged, and files made writable above are not made
                // read-only again.
                if (result.Result != RESULT.SUCCESS)
                {
                    Logger.Instance.Log(LogMsgTypes.Error, "", SAVE_FILE_FAILURE_STRING, ViewHolderLogControlIDs);
                    Mouse.OverrideCursor = null;
                    return;
                }
                else
                {
                    //Restore the Read Only Attribute for acdb which were Read Only before Save File
                    if (isAnyFileReadOnly)
                    {
                        // Sets read-only again only on the files recorded in readOnlyFiles.
                        FileInfo fileInfo;
                        foreach (string fileName in readOnlyFiles)
                        {
                            // Example: if a.acdb was read-only and b.acdb was not, only a.acdb
                            // gets the flag back.
                            fileInfo = new FileInfo(fileName);
                            try
                            {
                                // Skipped when a file has disappeared or is already read-only
                                // again.
                                if (fileInfo.Exists && !fileInfo.IsReadOnly)
                                {
                                    fileInfo.IsReadOnly = true;
                                }
                            }
                            catch (Exception)
                            {
                                // A failure while restoring stops the loop and skips the success
                                // log entry.
                                Mouse.OverrideCursor = null;
                                return;
                            }
                        }
                    }

                    // Logged only when the save succeeded and every recorded flag was restored.
                    Logger.Instance.Log(LogMsgTypes.Information, "", SAVE_FILE_SUCCESS_STRING, ViewHolderLogControlIDs);
                }
            }

            // Also reached when the file list could not be read.
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Shows a dialog listing the opened files so the user can choose new names. It then saves
        /// the modified files through the controller, optionally with four-byte alignment, and
        /// passes along any files marked for deletion. Read-only targets are handled with a
        /// three-way prompt: Yes clears and later restores their flags, No drops them from the
        /// list, and Cancel aborts. The disconnect loop and Close also use this method.
        /// </summary>
        private void SaveAsFile(bool fourbytealigned)
        {
            List<QSMFileTypeInfo> openedFiles = null;
            // If this fails, only an error box is shown and the save dialog never opens.
            QACTRESULT results = m_controller.GetOpenedFilesList(out openedFiles);
            if (results.Result == RESULT.SUCCESS)
            {
                //First Launch a Dialog Form which will display the File Type and current file name.
                //This Windows Form will enable the user to change file name of a file type.
                //If OK --> Open the Save File Dialog
                //Else --> just return, no need to do anything.
                SaveFileDlg saveFileDlg = new SaveFileDlg(openedFiles);
                // WinForms dialog that shows the file types and current names and lets the user
                // change them.
                DialogResult result = saveFileDlg.ShowDialog();
                if (result == DialogResult.OK)
                {
                    Mouse.OverrideCursor = Cursors.Wait;

                    //First conform which all files were modified, put the modified files only in the files to save list.
                    //Get the file names and file types.
                    bool isAnyReadOnlyFile = false;
                    // Files whose target path the user set; these are the files that get written.
                    List<QSMFileTypeInfo> filestoOverwrite = saveFileDlg.GetModifiedFileTypeInfo();
                    // Files the dialog marks for deletion; they are passed to SaveFileAs along
                    // with the files to write.
                    List<QSMFileTypeInfo> filestoDelete = saveFileDlg.GetDeletedFilesInfo();
                    // With no modified files SaveFileAs is not called, yet the success message
                    // below is still logged.
                    if (filestoOverwrite != null && filestoOverwrite.Count > 0)
                    {
                        //Check if any input file is Read-Only
                        FileInfo fileInfo;
                        // Looks only at targets that already exist; new paths cannot be read-only.
                        foreach (QSMFileTypeInfo info in filestoOverwrite)
                        {
                            fileInfo = new FileInfo(info.FilePath);
                            if (fileInfo.Exists && fileInfo.IsReadOnly)
                            {
                                isAnyReadOnlyFile = true;
                                break;
                            }
                        }

                        // Paths whose read-only flag was cleared here, used to set the flag again
                        // after a successful save.
                        List<string> readOnlyFiles = new List<string>();
                        if (isAnyReadOnlyFile)
                        {
                            string buffer;
                            MessageBoxResult warningResult;

                            buffer = "Some ACDB files are Read-Only. Do you want to overwrite them?";
                            // Yes overwrites read-only targets, No skips them and saves the rest,
                            // and Cancel aborts the whole Save As.
                            warningResult = MessageBox.Show(buffer, "Warning!", MessageBoxButton.YesNoCancel);

                            // Clears the flag on each read-only target and records it. The first
                            // failure aborts the save with a message.
                            if (warningResult == MessageBoxResult.Yes)
                            {
                                //For all Read-Only files, need to change the Read Only Attribute
                                FileInfo saveFileInfo;
                                foreach (QSMFileTypeInfo info in filestoOverwrite)
                                {
                                    saveFileInfo = new FileInfo(info.FilePath);
                                    try
                                    {
                                        if (saveFileInfo.Exists && saveFileInfo.IsReadOnly)
                                        {
                                            saveFileInfo.IsReadOnly = false;
                                            readOnlyFiles.Add(info.FilePath);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        MessageBox.Show(ex.Message + "\r\nPlease save to a different location");
                                        Mouse.OverrideCursor = null;
                                        return;
                                    }
                                }
                            }
                            else if (warningResult == MessageBoxResult.No)
                            {
                                //DO not overwrite existing Read-Only files.
                                QSMFileTypeInfo temp = null;
                                // Walks the list backwards so that RemoveAt does not shift entries
                                // not yet visited. Example: [a(ro), b, c(ro)] loses c, keeps b,
                                // loses a, and leaves [b].
                                for (int i = filestoOverwrite.Count - 1; i >= 0; i--)
                                {
                                    temp = filestoOverwrite[i];
                                    FileInfo removeFileInfo = new FileInfo(temp.FilePath);
                                    try
                                    {
                                        // Only files that exist and are read-only are dropped; the
                                        // rest are still saved.
                                        if (removeFileInfo.Exists && removeFileInfo.IsReadOnly)
                                        {
                                            filestoOverwrite.RemoveAt(i);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        return;
                                    }
                                }
                                // The list passed on can now be empty; it is still sent to
                                // SaveFileAs.
                                Mouse.OverrideCursor = null;
                            }
                            else
                            {
                                Mouse.OverrideCursor = null;
                                return;
                            }
                        }

                        // Result of the controller's Save As; it decides between updating the
                        // status and restoring flags, or logging an error.
                        QACTRESULT result1 = null;
                        //Call the Method in LIB to Save File as
                        result1 = m_controller.SaveFileAs(filestoOverwrite, fourbytealigned, filestoDelete);
                        // Only success goes on to update the title and restore read-only flags.
                        if (result1.Result == RESULT.SUCCESS)
                        {
                            //Update chrome window
                            if (SetStatusEvent != null)
                            {
                                // Save As can change the session name, so the host's title is
                                // refreshed with the current name.
                                SetStatusEvent(m_controller.SessionName);
                            }

                            //Restore the Read Only Attribute for acdb which were Read Only before Save File
                            if (isAnyReadOnlyFile)
                            {
                                // The same restore step as in SaveFile, limited to the recorded
                                // paths.
                                FileInfo restoreFileInfo;
                                foreach (string fileName in readOnlyFiles)
                                {
                                    restoreFileInfo = new FileInfo(fileName);
                                    try
                                    {
                                        if (restoreFileInfo.Exists && !restoreFileInfo.IsReadOnly)
                                        {
                                            restoreFileInfo.IsReadOnly = true;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        Mouse.OverrideCursor = null;
                                        return;
                                    }
                                }
                            }
                        }
                        else
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, "", SAVE_FILE_FAILURE_STRING, ViewHolderLogControlIDs);
                            Mouse.OverrideCursor = null;
                            return;
                        }
                    }

                    // Logged for every OK that reaches this point, including the case where no
                    // modified files were listed.
                    Logger.Instance.Log(LogMsgTypes.Information, "", SAVE_FILE_AS_SUCCESS_STRING, ViewHolderLogControlIDs);
                    Mouse.OverrideCursor = null;
                }
                else
                {
                    return;
                }
            }
            else
            {
                // The controller's message is appended, and the caption ends with the current
                // time.
                MessageBox.Show("Failed to open Save As dialog." + results.Message,
                    "Error! " + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"),
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// Closes the session in exit mode, so SessionIsClosed is not raised and no start page is
        /// shown. It then asks the host to close its window. If a view refuses to close or the user
        /// cancels the save prompt, nothing more happens.
        /// </summary>
        public void Exit()
        {
            // True only when every view agreed to close and the user did not cancel.
            bool needToClose = Close(true);
            if (needToClose && CloseWindowEvent != null)
            {
                CloseWindowEvent();
            }
        }

        /// <summary>
        /// Returns the codec plugin's custom topology definitions as an XML string, or null if the
        /// host lookup fails or the host reports no definitions. The device designer adds the
        /// CODEC_BLOCK_LIST from this XML to its own data.
        /// </summary>
        private string GetCodecPluginInfo()
        {
            obviro.mm.avt.CodecPluginHost.QACTCodecPluginHost codecHost = null;
            QACTRESULT result = m_controller.GetCodecPluginHost(out codecHost);

            string codecInfo;
            // && stops evaluation, so the host is used only after a successful lookup.
            if (result.Result == RESULT.SUCCESS &&
                codecHost.GetCustomTopologyDefinitions(out codecInfo))
                return codecInfo;
            else
                return null;
        }

        /// <summary>
        /// Passes the controller's disabled module IDs to both views and refreshes the selected
        /// one. Tab items that were not created are skipped.
        /// </summary>
        private void UpdateModuleUsageContent()
        {
            // get the updated module information
            List<uint> ModulesID;
            // On failure the views keep their current module data and nothing is refreshed.
            QACTRESULT results = m_controller.GetDisabledModuleContent(out ModulesID);

            if (results.Result == RESULT.SUCCESS)
            {
                if (m_databaseViewTabItem != null)
                    m_databaseViewTabItem.View.UpdateDSPModuleInfo(ModulesID);
                if (m_topologyViewTabItem != null)
                    m_topologyViewTabItem.View.UpdateDSPModuleInfo(ModulesID);
                // Only the selected view is refreshed, and that refresh is queued at Background
                // priority on the dispatcher.
                RefreshView();
            }
        }

        /// <summary>
        /// Dispatcher.Invoke lets callers on any thread change the menu item. The call waits until
        /// the UI thread has applied the change.
        /// </summary>
        public void EnableShowQuickTipOnStartMenu(bool b)
        {
            // Runs synchronously on this control's dispatcher.
            this.Dispatcher.Invoke(new Action(() =>
            {
                m_showQuickTipsMenuItem.IsEnabled = b;
            }), new object[0]);
        }

        /// <summary>
        /// Same thread hop, for the View Quick Tips menu item.
        /// </summary>
        public void EnableViewQuickTipToolStripMenuItem(bool b)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                m_quickTipsMenuItem.IsEnabled = b;
            }), new object[0]);
        }

        #region Event Handlers

        /// <summary>
        /// Only forwards the request; the host minimizes its window.
        /// </summary>
        private void m_minimizeButton_Click(object sender, RoutedEventArgs e)
        {
            if (MinimizeWindowEvent != null)
            {
                MinimizeWindowEvent();
            }
        }

        private void m_maximizeButton_Click(object sender, RoutedEventArgs e)
        {
            MaximizeWindow();
        }

        /// <summary>
        /// On load, publishes the session name, maximizes through the host and gives focus to the
        /// tab control. The host must have subscribed to SetStatusEvent and MaximizeWindowEvent by
        /// then, because both are invoked without a null check.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            SetStatusEvent(m_controller.SessionName);
            MaximizeWindow();
            m_leftTabControl.Focus();
        }

        private void Header_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            MaximizeWindow();
        }

        /// <summary>
        /// Asks the host to toggle the window state and uses the returned state to pick the button
        /// image. After the call true shows the m_maximizeButtonImage resource, and false shows
        /// m_normalButtonImage.
        /// </summary>
        private void MaximizeWindow()
        {
            // Throws NullReferenceException if no handler is attached.
            bool isMaximized = MaximizeWindowEvent();

            if (isMaximized)
            {
                // FindResource throws if the key is missing from the resources in scope.
                m_maximizeButtonImage.Source = (BitmapImage)FindResource("m_maximizeButtonImage");
            }
            else
            {
                m_maximizeButtonImage.Source = (BitmapImage)FindResource("m_normalButtonImage");
            }
        }

        private void Open_Executed(object sender, ExecutedRoutedEventArgs e)
        {
        }

        /// <summary>
        /// The Save command saves in place. The two Save As commands differ only in the alignment
        /// flag.
        /// </summary>
        private void Save_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            SaveFile();
        }

        private void SaveAs_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            SaveAsFile(false);
        }

        /// <summary>
        /// true asks the controller for four-byte-aligned output.
        /// </summary>
        private void SaveAsAligned_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            SaveAsFile(true);
        }

        /// <summary>
        /// The result of Close is ignored, and any exception from teardown is swallowed, so the
        /// user sees nothing when a close fails.
        /// </summary>
        private void Close_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Exceptions from Exit are swallowed in the same way.
        /// </summary>
        private void Exit_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Exit();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Collects ACDB file properties from the controller and shows them in a modal properties
        /// window. The session file's FileInfo is included only for .qwsp, .acdb or .dll session
        /// names.
        /// </summary>
        private void ViewProperties_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Get the ACDB and GLB Property and display it in the ChartContainer View along with library version
            List<IACDBFileInfo> ACDBProperty = null;
            // A failure shows an error box instead of the window.
            QACTRESULT result = m_controller.GetACDBFilesInfo(out ACDBProperty);
            FileInfo workspaceInfo = null;

            if (result.Result == RESULT.SUCCESS)
            {
                // These checks are case-sensitive, so a name ending in ".QWSP" gets no workspace
                // info and null is passed.
                if (m_controller.SessionName.EndsWith(".qwsp")
                    || m_controller.SessionName.EndsWith(".acdb") || m_controller.SessionName.EndsWith(".dll"))
                {
                    workspaceInfo = new FileInfo(m_controller.SessionName);
                }
                // workspaceInfo may be null here, as described above.
                QACT_v3.PropertiesWindow propWindow = new QACT_v3.PropertiesWindow(ACDBProperty, workspaceInfo);
                propWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                propWindow.ShowDialog();

                Logger.Instance.Log(LogMsgTypes.Information, "", FILE_PROPERTIES_SUCCESS_STRING, ViewHolderLogControlIDs);
            }
            else
            {
                MessageBox.Show("Failed to get all ACDB properties."+ result.Message,
                    "Error! " + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"),
                    MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        private void ExportXML_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ExportToXML();
        }

        private void ImportXML_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ImportFromXML();
        }

        /// <summary>
        /// Merges one or more .acdbdelta files chosen by the user. The result is worked out by
        /// comparing the selected files with the processed file names the controller returns. No
        /// processed files means FAILURE. Some missing means WARNING, with the skipped names
        /// logged. Otherwise the controller's own result is kept.
        /// </summary>
        private void ImportAcdbDeltaFIle_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            List<string> acdbDeltaFileList = new List<string>();
            List<string> processedFileName = new List<string>();
            List<string> unprocessedFileName = new List<string>();

            // Launch the OpenFileDialog to get the delta file list.
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            // Set filter for file extension and default file extension.
            dlg.Filter = "acdbdelta files (*.acdbdelta)|*.acdbdelta";
            // Maintain multi-select flag to select multiple files.
            dlg.Multiselect = true;
            // Only assigned and read after the user picks files.
            QACTRESULT result;

            // Display OpenFileDialog by calling ShowDialog method.
            Nullable<bool> dlgResult = dlg.ShowDialog();

            // Get the selected file name and add to a list to get a array of
            // delta file path.
            if (dlgResult == true)
            {
                // FileNames holds full paths, one per selected file.
                foreach (String filename in dlg.FileNames)
                {
                    acdbDeltaFileList.Add(filename);
                }

                // Call the Parsing .acdbdelta file API from lib with acdbDeltaFileList as argument,
                // showing a wait cursor while the files are being parsed.
                if (acdbDeltaFileList != null)
                {
                    // this.Cursor affects only this control, unlike the Mouse.OverrideCursor used
                    // by the save handlers.
                    this.Cursor = Cursors.Wait;
                    // processedFileName comes back holding bare file names, without directories.
                    result = m_controller.ParseAcdbDeltaFiles(acdbDeltaFileList, out processedFileName);
                    // If no file was processed, the result is FAILURE whatever the controller
                    // returned.
                    if (processedFileName.Count == 0)
                    {
                        result.SetResult(RESULT.FAILURE, "Failed to parse delta files.");
                    }
                    else
                    {
                        // Get the list of unprocessed file for logging. So not to confuse the user 
                        // which file is invalid and skipped.
                        foreach (String filename in acdbDeltaFileList)
                        {
                            // Compares bare names. Example: selecting C:\d\a.acdbdelta and
                            // C:\d\b.acdbdelta with a processed list of [a.acdbdelta] leaves
                            // [b.acdbdelta] unprocessed.
                            if (!processedFileName.Contains(Path.GetFileName(filename)))
                            {
                                unprocessedFileName.Add(Path.GetFileName(filename));
                                // A single unprocessed file turns the whole result into WARNING.
                                result.SetResult(RESULT.WARNING, "Few file(s) are not merged.");
                            }
                        }
                    }

                    // Log API response with selected file name, for UI sanity testing.
                    if (result.Result == RESULT.SUCCESS)
                    {
                        Logger.Instance.Log(LogMsgTypes.Information, "", "Merging acdbdelta file(s) was successful.", ViewHolderLogControlIDs);
                    }
                    else if (result.Result == RESULT.WARNING)
                    {
                        // Example: two skipped files give "x.acdbdelta, y.acdbdelta". The list is
                        // logged to the control id "" rather than the main log window.
                        string unprocessedFilename =  string.Join(", ", unprocessedFileName.ToArray());
                        Logger.Instance.Log(LogMsgTypes.Warning, "", "Few file(s) are not merged."
                                                                    + " For more information check log files"
                                                                    , ViewHolderLogControlIDs);

                        // For Logging Purpose
                        Logger.Instance.Log(LogMsgTypes.Information,
                                            "",
                                            unprocessedFilename + " file(s) are invalid.",
                                            new string[] { "" });
                    }
                    else
                    {
                        // Reached for FAILURE and any other non-success code from the controller.
                        Logger.Instance.Log(LogMsgTypes.Error, "", "Merging acdbdelta file(s) was failed.", ViewHolderLogControlIDs);
                    }
                }

                // Reset cursor back to arrow type.
                this.Cursor = null;
            }
        }

        /// <summary>
        /// The user picks the kind of calibration data first, then the target XML file. The
        /// controller exports it, timed by the performance profiler. Any exception is turned into a
        /// message box, except that device data from a WHS codec gets a dedicated info message. The
        /// cursor is cleared at the end whatever the path.
        /// </summary>
        private void ExportToXML()
        {
            // Modal window in which the user picks the export type.
            ExportXmlCalibrationDataWindow window = new ExportXmlCalibrationDataWindow();
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Only a true result goes on; false or null skips the rest.
            bool? isCalibrationDataSelected = window.ShowDialog();

            // Cancelling the type window skips the file dialog completely.
            if (isCalibrationDataSelected == true)
            {
                // Configure save file dialog box
                Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                // Only .xml files are listed in the save dialog.
                dlg.Filter = "XML files|*.xml";

                // Show save file dialog box
                bool? result = dlg.ShowDialog();

                // Process save file dialog box results
                if (result == true)
                {
                    //Set the Busy/wait curson
                    this.Cursor = Cursors.Wait;

                    // Logged before the export starts, because the export can take a long time.
                    Logger.Instance.Log(LogMsgTypes.Information, LOG_TAG, "QACT is exporting Calibration Data. This may take several minutes. Please wait.......", m_logger.MainLogControlId);
                    string sFilePath = dlg.FileName;

                    try
                    {
                        // Start and Stop bracket only the controller call, under the ExportToXML
                        // profiler action.
                        PerformanceProfiler.Instance.Start(ACTION.ExportToXML);
                        // Reduces the result to true only for SUCCESS.
                        bool Success = m_controller.ExportCalibrationData(window.GetSeletedExportDataType(), sFilePath).Result == RESULT.SUCCESS;
                        PerformanceProfiler.Instance.Stop(ACTION.ExportToXML);

                        if (Success)
                        {
                            Logger.Instance.Log(LogMsgTypes.Information, LOG_TAG, "Calibration data exported successfully.", m_logger.MainLogControlId);
                        }
                        else
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Failed to export calibration data.", m_logger.MainLogControlId);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The codec name is read only here, to classify the exception.
                        String codecName = "";
                        m_controller.GetCodecName(out codecName);

                        // The prefix check ignores case through ToUpper, so "whs…" and "WHS…" both
                        // match.
                        if (window.GetSeletedExportDataType() == EXPORTCALIBRATIONDATA.DEVICE_DATA
                            && codecName.ToUpper().StartsWith("WHS"))
                        {
                            // Shown instead of the exception text, and not logged.
                            MessageBox.Show("Device Calibration cannot be exported for this ACDB filetype.", "Info");
                        }
                        else
                        {
                            MessageBox.Show(ex.Message, "Error");
                            Logger.Instance.LogEx(LogMsgTypes.Error, LOG_TAG, "Exception while exporting calibration data.", ex.Message, m_logger.MainLogControlId);
                        }
                    }

                }
            }
            //Reset the cursor
            this.Cursor = null;
        }

        /// <summary>
        /// Imports calibration data from an XML file the user picks. A full success refreshes the
        /// selected view. SUCCESS_WITH_WARNING is shown only when the error code is
        /// FAILED_TO_IMPORT_ACDB, and other warning codes produce no message. Any other result or
        /// an exception is logged as an error.
        /// </summary>
        private void ImportFromXML()
        {
            // Configure open file dialog box
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            // Only .xml files are listed.
            dlg.Filter = "XML files|*.xml";

            // Show open file dialog box
            bool? result = dlg.ShowDialog();

            // Process open file dialog box results
            if (result == true)
            {
                //Set the Busy/wait curson
                this.Cursor = Cursors.Wait;

                Logger.Instance.Log(LogMsgTypes.Information, LOG_TAG, "QACT is importing Calibration Data. This may take several minutes. Please wait...", m_logger.MainLogControlId);
                string sFilePath = dlg.FileName;

                try
                {
                    PerformanceProfiler.Instance.Start(ACTION.ImportFromXML);
                    // Timed under the ImportFromXML profiler action.
                    QACTRESULT rs = m_controller.ImportCalibrationData(sFilePath);
                    PerformanceProfiler.Instance.Stop(ACTION.ImportFromXML);

                    // Only a full success refreshes the view. A partial import leaves the display
                    // as it was until the user refreshes it.
                    if (rs.Result == RESULT.SUCCESS)
                    {
                        // Queued at Background priority so the selected view reloads the imported
                        // data.
                        RefreshView();
                        Logger.Instance.Log(LogMsgTypes.Information, LOG_TAG, "Calibration data imported successfully.", m_logger.MainLogControlId);
                    }
                    else if (rs.Result == RESULT.SUCCESS_WITH_WARNING)
                    {
                        //This is the case when all modules are not imported into acdb file because of the following reasons:
                        //1. The target modules are not available in acdb file
                        //2. Parameter size mismatch
                        if (rs.ErrorCode == ERROR_CODE.FAILED_TO_IMPORT_ACDB)
                        {
                            // Caption is "Warning!" followed by the current time.
                            MessageBox.Show(rs.Message, "Warning! " + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"),
                                                    MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            Logger.Instance.Log(LogMsgTypes.Warning, LOG_TAG, rs.Message, m_logger.MainLogControlId);
                        }
                    }
                    else
                    {
                        // The controller's message is logged as the error detail.
                        Logger.Instance.LogEx(LogMsgTypes.Error, LOG_TAG, "Failed to import Calibration data from XML.", rs.Message, m_logger.MainLogControlId);
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are both logged and shown.
                    Logger.Instance.LogEx(LogMsgTypes.Error, LOG_TAG, "Exception while importing Calibration data from XML.", ex.Message, m_logger.MainLogControlId);
                    MessageBox.Show(ex.Message, "Error");
                }
            }
            //Reset
            this.Cursor = null;
        }

        /// <summary>
        /// Set by a left mouse press on the header and cleared on the first move with the left
        /// button released. While it is set, mouse moves drag the host window.
        /// </summary>
        private bool m_isDragInProgress = false;

        /// <summary>
        /// Only the left button starts a drag.
        /// </summary>
        private void Header_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                m_isDragInProgress = true;
            }
        }

        /// <summary>
        /// During a drag with the left button held, a maximized window is first restored to normal
        /// size, then the host is asked to move it. A move with the button released ends the drag.
        /// </summary>
        private void Header_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (m_isDragInProgress)
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // The host window is found from the visual tree each time.
                    Window window = System.Windows.Window.GetWindow(this);
                    // A maximized window is restored before moving, so the drag moves a
                    // normal-size window.
                    if (window != null && window.WindowState == WindowState.Maximized)
                    {
                        window.WindowState = WindowState.Normal;
                    }

                    // The host does the move; this event is raised without a null check.
                    MouseMovementEvent();
                }
                else
                {
                    // The button was released outside the header, so the drag flag is cleared
                    // here.
                    m_isDragInProgress = false;
                }
            }
        }

        /// <summary>
        /// Refreshes only the selected left tab, and only if it is a ViewTabItem, so codec and ADIE
        /// tabs are skipped. Dispatcher.Invoke at Background priority waits until higher-priority
        /// UI work has run, then refreshes synchronously before returning. Callers such as the
        /// topology designer handler therefore see the refresh finished when this returns.
        /// </summary>
        private void RefreshView()
        {
            // Background priority lets pending layout and input run before the refresh.
            this.Dispatcher.Invoke(new Action(() =>
            {
                // The "is" test already rules out null, so the first check is repeated by the
                // second.
                if (m_leftTabControl.SelectedItem != null
                    && m_leftTabControl.SelectedItem is ViewTabItem)
                {
                    ViewTabItem viewTabItem = m_leftTabControl.SelectedItem as ViewTabItem;
                    bool result = viewTabItem.View.Refresh();
                    if (!result)
                    {
                        MessageBox.Show("Error refreshing view!", "Error!");
                    }
                }
            }), DispatcherPriority.Background);
        }

        /// <summary>
        /// Refreshes every ViewTabItem in the left tab control at once, showing an error box for
        /// each view that fails. RTC tabs docked in the right or bottom panel are not in these
        /// Items, so they are not refreshed.
        /// </summary>
        private void RefreshViews()
        {
            foreach (object item in m_leftTabControl.Items)
            {
                if (item != null && item is ViewTabItem)
                {
                    ViewTabItem viewTabItem = (ViewTabItem)item;

                    bool result = false;
                    // DatabaseView has a Refresh(bool) overload, which is called here with true.
                    if (viewTabItem.View is DatabaseView)
                    {
                        result = ((DatabaseView)(viewTabItem.View)).Refresh(true);
                    }
                    else
                    {
                        result = viewTabItem.View.Refresh();
                    }

                    // Each failing view shows its own message, so several failures give several
                    // boxes.
                    if (!result)
                    {
                        MessageBox.Show("Error refreshing view!", "Error!");
                    }
                }
            }
        }

        /// <summary>
        /// Sends one RTC session snapshot to both RTC views through the dispatcher, so RTC events
        /// from other threads are safe to forward. Both RTC tab items must exist; they are created
        /// together before the RTC event is subscribed.
        /// </summary>
        private void RefreshViewRtc(XmlNode rtcSessionData)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Each view reports its own failure, and a failure in one does not stop the other.
                bool result = m_databaseViewRtcTabItem.View.Refresh(rtcSessionData);
                if (!result)
                {
                    MessageBox.Show("Error refreshing view!", "Error!");
                }

                // The topology RTC view gets the same session XML.
                result = m_topologyViewRtcTabItem.View.Refresh(rtcSessionData);
                if (!result)
                {
                    MessageBox.Show("Error refreshing view!", "Error!");
                }
            }), DispatcherPriority.Background);
        }

        /// <summary>
        /// The menu item's IsChecked has already changed when Click runs, so it gives the new
        /// state.
        /// </summary>
        private void m_showToolBarMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (m_showToolBarMenuItem.IsChecked)
            {
                m_toolBarStackPanel.Visibility = Visibility.Visible;
            }
            else
            {
                m_toolBarStackPanel.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Shows or hides the log row from the menu item's checked state. Shown sets a 70-unit
        /// minimum and a star height, so the row shares space with the views through the splitter.
        /// Hidden sets minimum 0 and Auto height, and with its content collapsed the row takes no
        /// space.
        /// </summary>
        private void ToggleLogWindowVisibility()
        {
            if (m_showLogWindowMenuItem.IsChecked)
            {
                // The 70-unit minimum keeps the log readable when the splitter is dragged.
                m_mainGrid.RowDefinitions[LOGWINDOW_ROW].MinHeight = 70d;
                m_mainGrid.RowDefinitions[LOGWINDOW_ROW].Height = new GridLength(1, GridUnitType.Star);
                m_mainGridSplitter.Visibility = Visibility.Visible;
                m_logWindowContentPresenter.Visibility = Visibility.Visible;
            }
            else
            {
                // Auto height together with the collapsed content makes the row zero high.
                m_mainGrid.RowDefinitions[LOGWINDOW_ROW].MinHeight = 0;
                // Auto height lets the row shrink to its collapsed content.
                m_mainGrid.RowDefinitions[LOGWINDOW_ROW].Height = GridLength.Auto;
                m_mainGridSplitter.Visibility = Visibility.Collapsed;
                m_logWindowContentPresenter.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The menu item is the source. After applying it, the toolbar toggle is set to match with
        /// its handlers detached, so m_toggleShowLogWindow_Checked does not run again and toggle
        /// the layout twice.
        /// </summary>
        private void m_showLogWindowMenuItem_Click(object sender, RoutedEventArgs e)
        {
            ToggleLogWindowVisibility();
            // Detaching both Checked and Unchecked covers either direction of the change.
            m_toggleShowLogWindow.Checked -= new RoutedEventHandler(m_toggleShowLogWindow_Checked);
            m_toggleShowLogWindow.Unchecked -= new RoutedEventHandler(m_toggleShowLogWindow_Checked);
            m_toggleShowLogWindow.IsChecked = m_showLogWindowMenuItem.IsChecked;
            m_toggleShowLogWindow.Checked += new RoutedEventHandler(m_toggleShowLogWindow_Checked);
            m_toggleShowLogWindow.Unchecked += new RoutedEventHandler(m_toggleShowLogWindow_Checked);
        }

        /// <summary>
        /// Handles both Checked and Unchecked of the toolbar toggle. Setting the menu item's
        /// IsChecked in code does not raise Click, so this does not loop back through
        /// m_showLogWindowMenuItem_Click.
        /// </summary>
        private void m_toggleShowLogWindow_Checked(object sender, RoutedEventArgs e)
        {
            // The cast would throw if the toggle were ever in the null state.
            m_showLogWindowMenuItem.IsChecked = (bool)m_toggleShowLogWindow.IsChecked;
            ToggleLogWindowVisibility();
        }

        /// <summary>
        /// Runs the device designer for the session. It loads the device designer XML, requires a
        /// DEVICE_PROPERTY_LIST, picks a designer by the DevDesignerVers attribute, and adds codec
        /// blocks, WDSP properties, global table modules, custom CVD data and volume meta data.
        /// After an OK it writes these back in a fixed order. Whatever the dialog result, it saves
        /// the warning setting, clears cached calibration views and refreshes every tab.
        /// </summary>
        private void m_deviceDesignerMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Read before the dialog so the codec block list can be added to the designer XML.
            string codecInfo = GetCodecPluginInfo();

            XmlNode deviceDesignerInfoNode;
            // If this fails, the handler does nothing and shows no message.
            QACTRESULT result = m_controller.GetDeviceDesignerInfo(out deviceDesignerInfoNode);

            if (result.Result == RESULT.SUCCESS)
            {
                // Show busy cursor
                Mouse.OverrideCursor = Cursors.Wait;

                // Without a device property list the file has no device data. The handler warns
                // and returns before the designer is created.
                XmlNode tmpNode = deviceDesignerInfoNode.SelectSingleNode("DEVDEG_DATA/DEVICE_PROPERTY_LIST");
                if (tmpNode == null)
                {
                    //Clear busy cursor
                    Mouse.OverrideCursor = null;

                    //Added for device designer
                    MessageBox.Show("This file does not support DeviceDesigner since it does not contain device information.", "Warning! " + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"),
                                    MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                //Get the Device Designer Version and instantiate the right object of the device designer accordingly
                string deviceDesignerVersionId = deviceDesignerInfoNode.Attributes["DevDesignerVers"].Value;

                // The factory returns the designer class that matches the version attribute.
                BaseDeviceDesigner deviceDesigner = DeviceDesignerFactory.GetDeviceDesigner(deviceDesignerVersionId);

                // The hardware interface section is shown in every case except offline workspace
                // sessions.
                bool showHardwareInterface = true;
                // The (true, null) arguments make the suffix test case-insensitive, so ".QWSP"
                // also matches.
                if (m_controller.CalibrationMode == CALMODE.CM_OFFLINE
                    && m_controller.SessionName.EndsWith(".qwsp", true, null))
                {
                    showHardwareInterface = false;
                }

                // Without codec info the designer XML is used unchanged.
                if (codecInfo != null)
                {
                    XmlDocument codecXml = new XmlDocument();
                    //load codec xml
                    codecXml.LoadXml(codecInfo);

                    // Selects the codec block list from the codec plugin's topology XML.
                    XmlNode cbXml = codecXml.SelectSingleNode("CodecOpenDSP/CODEC_BLOCK_LIST");

                    // append codec blocks xml to device designer data
                    deviceDesignerInfoNode.AppendChild(deviceDesignerInfoNode.OwnerDocument.ImportNode(cbXml, true));
                }

                // The designer reads all device data from the node, including any codec blocks
                // added above.
                deviceDesigner.GetAllDeviceDesignerInfo(deviceDesignerInfoNode, showHardwareInterface);

                // The warning check is skipped in the UI test build or when the user has turned
                // warnings off.
                if (!m_UITestVersion && m_devDesignerShowWarnings)
                {
                    deviceDesigner.VerifyWarning(ResourcesLibrary.WarningType.DEVICE_DESIGNER_DEVICE_CHECK_5_0_X);
                }

                //Added for wdsp support
                //Get WDSP property info
                bool isWdspSupport = false;
                // The WDSP maps are keyed by property id. GetWdspPropertiesInfo fills four of
                // them, and the version map is not an output of that call.
                Dictionary<uint, string> wdspPropertyId = null;
                Dictionary<uint, byte[]> wdspPropertyValue = null;
                Dictionary<uint, string> wdspPropertyDescription = null;
                Dictionary<uint, string> wdspPropertyOperation = null;
                Dictionary<uint, uint> wdspPropertyVersion = null;

                // Success is the only signal of WDSP support and enables the designer's WDSP
                // configuration.
                QACTRESULT wdspInfoResult = m_controller.GetWdspPropertiesInfo(out wdspPropertyId,
                                                                                out wdspPropertyValue,
                                                                                out wdspPropertyDescription,
                                                                                out wdspPropertyOperation);
                // The version map is still null when it is passed to the designer below.
                if (wdspInfoResult.Result == RESULT.SUCCESS)
                {
                    isWdspSupport = true;

                    //Initializes device designers list with PropertyDefinition objects.
                    deviceDesigner.InitializeWdspPropertiesInfo(wdspPropertyId,
                                                                        wdspPropertyValue,
                                                                        wdspPropertyDescription,
                                                                        wdspPropertyOperation,
                                                                        wdspPropertyVersion);
                }
                // Called in both cases, so the designer hides its WDSP configuration when the read
                // failed.
                deviceDesigner.SupportWDSPConfig(isWdspSupport);

                //GlobalTblModules
                List<IModuleDefinition> globalModuleDefs = null;
                List<IModuleDefinition> AvailableModules = null;
                bool IsGlobalTableConfigSupported = false;
                // Global table data comes only from the offline controller. Without it the view is
                // initialized with null lists and support set to false.
                if (m_controller.OfflineControllerHandle != null)
                {
                    // Check the global table data support.
                    m_controller.OfflineControllerHandle.IsGlobalTableConfigSupported(out IsGlobalTableConfigSupported);

                    // Required for Module Combobox selections
                    m_controller.OfflineControllerHandle.GetAllADSPModules(out AvailableModules);

                    // Required for Row Data
                    m_controller.OfflineControllerHandle.GetGlobalTblModules(out globalModuleDefs);
                    
                    //Initialie Global table config view.
                    deviceDesigner.InitializeGlobalTblConfigView(AvailableModules, globalModuleDefs, IsGlobalTableConfigSupported);
                }
                else
                {
                    // Same call with null module lists and false support, so the global table view
                    // is still set up.
                    deviceDesigner.InitializeGlobalTblConfigView(AvailableModules, globalModuleDefs, IsGlobalTableConfigSupported);
                }

                //Custom CVD support.
                CustomCVDCombinationsList customCVDGlobalPropertyData = null;
                QACTRESULT customCVDResult;
                // Custom CVD data is loaded only offline, and only passed on when the read
                // succeeds with data.
                if (m_controller.OfflineControllerHandle != null)
                {
                    customCVDResult = m_controller.OfflineControllerHandle.GetCustomCVDGlobalPropertyData(out customCVDGlobalPropertyData);

                    // Both success and a non-null list are required.
                    if ((customCVDResult.Result == RESULT.SUCCESS) && customCVDGlobalPropertyData != null)
                    {
                        deviceDesigner.InitializeCustomCVDData(customCVDGlobalPropertyData);
                    }
                }

                //Clear busy cursor
                Mouse.OverrideCursor = null;

                // Volume meta data is read from the controller and given to the designer, then
                // read back and saved after an OK.
                bool isMetaInfo, isVolumeRangeEnabled;
                double MinVolume, StepSizeVolume;
                // Filled by the controller; the values go straight to the designer on the next
                // line.
                m_controller.GetVolumeMetaData(out isMetaInfo, out MinVolume, out isVolumeRangeEnabled, out StepSizeVolume);
                deviceDesigner.SetVolumeMetaInfo(isMetaInfo, MinVolume, isVolumeRangeEnabled, StepSizeVolume);

                //Show the modal dialog
                DialogResult dr = deviceDesigner.ShowDialog();

                // Changes are written only after OK; Cancel skips to the shared clean-up below.
                if (dr == System.Windows.Forms.DialogResult.OK)
                {
                    //Show busy cursor
                    Mouse.OverrideCursor = Cursors.Wait;

                    // XML of the edited device properties, read from the designer after it closes.
                    XmlNode deviceData = deviceDesigner.DevicePropertiesDataXml;
                    // Writing is possible only offline; otherwise an invalid mode error is logged.
                    if (m_controller.OfflineControllerHandle != null)
                    {
                        // Times the whole write under the DeviceDesignerSetOperation profiler
                        // action.
                        PerformanceProfiler.Instance.Start(ACTION.DeviceDesignerSetOperation);
                        deviceDesigner.GetVolumeMetaInfo(out isMetaInfo, out MinVolume, out isVolumeRangeEnabled, out StepSizeVolume);
                        m_controller.SetVolumeMetaData(isMetaInfo, MinVolume, isVolumeRangeEnabled, StepSizeVolume);
                        // Volume meta data is saved before this call, whatever its outcome.
                        QACTRESULT setResult = m_controller.OfflineControllerHandle.SetDeviceDesignerInfo(deviceData);

                        // WDSP, custom CVD and global table data are written only if the device
                        // properties were saved.
                        if (setResult.Result == RESULT.SUCCESS)
                        {
                            Logger.Instance.Log(LogMsgTypes.Information, "", "Set Device Information was successful.", ViewHolderLogControlIDs);

                            // WDSP properties are written back only if they were loaded at the
                            // start.
                            if (isWdspSupport)
                            {
                                //Must use Get from the device designer otherwise the values won't be updated.
                                wdspPropertyId = null;
                                wdspPropertyValue = null;
                                wdspPropertyDescription = null;
                                wdspPropertyOperation = null;
                                wdspPropertyVersion = null;
                                // The designer refills all five maps with the values after
                                // editing.
                                deviceDesigner.GetWdspPropertiesInfo(ref wdspPropertyId,
                                                                        ref wdspPropertyValue,
                                                                        ref wdspPropertyDescription,
                                                                        ref wdspPropertyOperation,
                                                                        ref wdspPropertyVersion);

                                // The outcome is logged, and a failure does not stop the CVD and
                                // global table steps.
                                QACTRESULT setWdspPropertiesResult = m_controller.OfflineControllerHandle.SetWdspPropertiesInfo(wdspPropertyId,
                                                                                wdspPropertyValue,
                                                                                wdspPropertyDescription,
                                                                                wdspPropertyOperation,
                                                                                wdspPropertyVersion);

                                if (setWdspPropertiesResult.Result == RESULT.SUCCESS)
                                {
                                    Logger.Instance.Log(LogMsgTypes.Information, "", "Set WDSP Device Configuration was successful.", ViewHolderLogControlIDs);
                                }
                                else
                                {
                                    Logger.Instance.Log(LogMsgTypes.Error, "", "Failed to Set WDSP Device Configuration.", ViewHolderLogControlIDs);
                                }
                            }

                            //Get Customer CVD details and Set to OfflineController
                            CustomCVDCombinationsList customCVDDefinition = null;
                            // The designer sets the flag only when CVD data should be written.
                            bool isCustomCVDSet = false;
                            // Both values are filled by the designer.
                            deviceDesigner.GetCustomCVDData(ref isCustomCVDSet, ref customCVDDefinition);
                            // When unset, the stored custom CVD data is left as it was.
                            if (isCustomCVDSet)
                            {
                                QACTRESULT customCVDSetResult = m_controller.OfflineControllerHandle.SetCustomCVDData(customCVDDefinition);
                                if (customCVDSetResult.Result != RESULT.SUCCESS)
                                {
                                    Logger.Instance.Log(LogMsgTypes.Error, "", "Failed to Set custom CVD combinations global property.", ViewHolderLogControlIDs);
                                }
                            }

                            //GlobalTblModules
                            if (IsGlobalTableConfigSupported)
                            {
                                // Written only when the global table was reported as supported at
                                // the start.
                                List<IModuleDefinition> GlobalTblConfigModule = null;

                                // Get the target modules info from the device designer
                                deviceDesigner.GetGlobalTblModules(out GlobalTblConfigModule);

                                //Update GlobalTbl with new modules
                                m_controller.OfflineControllerHandle.SetGlobalTblData(globalModuleDefs, GlobalTblConfigModule);
                            }
                        }
                        else
                        {
                            // A failed device properties write skips the WDSP, CVD and global
                            // table writes.
                            Logger.Instance.Log(LogMsgTypes.Error, "", "Failed to Set Device Information.", ViewHolderLogControlIDs);
                        }
                        PerformanceProfiler.Instance.Stop(ACTION.DeviceDesignerSetOperation);
                    }
                    else
                    {
                        // Reached in online mode, where device data cannot be written.
                        Logger.Instance.Log(LogMsgTypes.Error, "", "Invalid mode to Set Device Information.", ViewHolderLogControlIDs);
                    }

                    //Clear busy cursor
                    Mouse.OverrideCursor = null;
                }

                // A choice made in the designer to turn warnings off is saved to the config and
                // applied to this session, even if the dialog was cancelled.
                if (deviceDesigner.DisableWarningMessages)
                {
                    m_controller.ConfigManager.setBoolValue(true, new string[] { "public", "DeviceDesigner", "DisableWarnings" });
                    m_devDesignerShowWarnings = false;
                }

                // Clears cached calibration views so that the refresh below rebuilds them from
                // current device data.
                m_controller.CalibrationViewManager.ClearAllCalibrationViews();
                // Refreshes every left tab, not only the selected one.
                RefreshViews();

                //Clear busy cursor
                Mouse.OverrideCursor = null;
            }

            return;
        }

        /// <summary>
        /// Opens the WHS device designer in a modal designer window, with per-file device data from
        /// a host tied to the controller. After the window closes, the codec WHS calibration view
        /// is refreshed, and online sessions first push the WHS data to the controller.
        /// </summary>
        private void m_whsDeviceDesignerMenuItem_Click(object sender, RoutedEventArgs e)
        {
            WHSDeviceDesignerHost whsDesignerHost = new WHSDeviceDesignerHost();
            // A failed setup shows a message over the owner window and opens nothing.
            if (whsDesignerHost.InitializeHost(m_controller).Result != RESULT.SUCCESS)
            {
                MessageBox.Show(_ownerWindow, "Unable to Initialize Host for WHS Device Designer", "WHS Device Designer", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            // One WHS device data entry per ACDB file in the session.
            IDictionary<IACDBFileInfo, WHSDeviceDesignerData> deviceData;
            // A false result means no device data; a message is shown and nothing opens.
            if (!whsDesignerHost.GetDeviceDesignerData(out deviceData))
            {
                MessageBox.Show(_ownerWindow, "Unable to Get Device Data from the Session", "WHS Device Designer", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            // true for offline and online sessions, false for any other mode.
            bool isWHSView = (m_controller.CalibrationMode == CALMODE.CM_OFFLINE || m_controller.CalibrationMode == CALMODE.CM_ONLINE);
            // The window is 900 by 650 and hosts the WHS designers with the data read above.
            Window window = new obviro.mm.avt.GenericControls.Windows.DesignerWindow("WHS Device Designer",
                    new obviro.mm.avt.ObteRa.Designers.DeviceDesigners.WHSDeviceDesignerNS.View.WHSDesignersHolder(isWHSView, whsDesignerHost, deviceData),
                    900, 650);
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.Owner = Window.GetWindow(this);
            window.ShowDialog();

            //Refresh the Visualizer and Codec Views
            obviro.mm.avt.CodecPluginHost.QACTCodecPluginHost codecHost = null;

            // Codec views are refreshed only when a codec host is available.
            if (m_controller.GetCodecPluginHost(out codecHost).Result == RESULT.SUCCESS)
            {
                if (m_controller.CalibrationMode == CALMODE.CM_ONLINE)
                {
                    ((BaseController)m_controller).UpdateWHSDataOnline();
                }
                // Refreshes the codec's WHS view so it shows data changed in the designer.
                codecHost.RefreshWHSCalibrationView();
            }
        }

        /// <summary>
        /// Opens the parameter designer on the latest OpenDSP XML definitions. After OK, the edited
        /// parameter list is written through the offline controller; online there is no offline
        /// controller and only an error is logged.
        /// </summary>
        private void m_parameterDesignerMenuItem_Click(object sender, RoutedEventArgs e)
        {
            IOpenDSPXmlDefinitions globalData = null;
            QACTRESULT result;
            // If the definitions cannot be loaded, only an error is logged.
            result = m_controller.GetLatestXMLDefinitions(out globalData);

            if (result.Result == RESULT.SUCCESS)
            {
                // Constructed with false and null for its other two arguments.
                ParameterDesignerForm currentForm = new ParameterDesignerForm(globalData, false, null);

                DialogResult r = currentForm.ShowDialog();

                // Nothing is written unless the dialog returns OK.
                if (r == System.Windows.Forms.DialogResult.OK)
                {
                    // Null outside offline mode, which makes the write impossible.
                    IOfflineController controllerHandle = m_controller.OfflineControllerHandle;
                    if (controllerHandle != null)
                    {
                        // Only parameter items are written, tagged as PARAMETER.
                        result = controllerHandle.SetOpenDSPItems(ModifiedOpenDSPItem.PARAMETER, currentForm.GetOpenDspParamList());
                        if (result.Result == RESULT.SUCCESS)
                        {
                            Logger.Instance.Log(LogMsgTypes.Information, "", "Set Parameter information was successful", ViewHolderLogControlIDs);
                        }
                        else
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, "", "Failed to set parameter information!", ViewHolderLogControlIDs);
                        }
                    }
                    else
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, "", "Invalid mode to set parameter information!", ViewHolderLogControlIDs);
                    }
                }
            }
            else
            {
                Logger.Instance.Log(LogMsgTypes.Error, "", "Failed to get parameter information!", ViewHolderLogControlIDs);
            }
        }

        /// <summary>
        /// Opens the module designer on the latest definitions and, when available, the disabled
        /// module ids. After OK, the module and AB view lists are written through the offline
        /// controller.
        /// </summary>
        private void m_moduleDesignerMenuItem_Click(object sender, RoutedEventArgs e)
        {
            IOpenDSPXmlDefinitions globalData = null;
            QACTRESULT result;

            result = m_controller.GetLatestXMLDefinitions(out globalData);

            if (result.Result == RESULT.SUCCESS)
            {
                ModuleDesignerForm currentForm = null;

                // Only null is checked here; the result of the disabled module call is not.
                List <uint> results = null;
                result = m_controller.GetDisabledModuleContent(out results);
                // With a list, the constructor that takes module ids is used; otherwise the
                // overload with false is used.
                if (results != null)
                {
                    currentForm = new ModuleDesignerForm(globalData, false, null, results);
                }
                else
                {
                    // Used when the controller returned no disabled module list.
                    currentForm = new ModuleDesignerForm(globalData, false, null, false);
                }

                DialogResult r = currentForm.ShowDialog();

                if (r == System.Windows.Forms.DialogResult.OK)
                {
                    IOfflineController controllerHandle = m_controller.OfflineControllerHandle;
                    if (controllerHandle != null)
                    {
                        // Writes modules and their AB views, tagged as MODULE.
                        result = controllerHandle.SetOpenDSPItems(ModifiedOpenDSPItem.MODULE, currentForm.GetOpenDspModuleAndABViewList());
                        if (result.Result == RESULT.SUCCESS)
                        {
                            Logger.Instance.Log(LogMsgTypes.Information, "", "Set module information was successful", ViewHolderLogControlIDs);
                        }
                        else
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, "", "Failed to set module information!", ViewHolderLogControlIDs);
                        }
                    }
                    else
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, "", "Invalid mode to set module information!", ViewHolderLogControlIDs);
                    }
                }
            }
            else
            {
                Logger.Instance.Log(LogMsgTypes.Error, "", "Failed to get module information!", ViewHolderLogControlIDs);
            }
        }

        /// <summary>
        /// Opens the topology designer with the latest definitions, the disabled module ids, and
        /// whether instance ids and proc ids are supported. After OK the topology list is written.
        /// On failure the controller's message, which lists the ACDB files concerned, is shown.
        /// </summary>
        private void m_topologyDesignerMenuItem_Click(object sender, RoutedEventArgs e)
        {
            IOpenDSPXmlDefinitions globalData = null;
            QACTRESULT result;

            result = m_controller.GetLatestXMLDefinitions(out globalData);

            if (result.Result == RESULT.SUCCESS)
            {
                List<uint> ModulesID;
                // Result not checked; the list is passed to the form as returned.
                m_controller.GetDisabledModuleContent(out ModulesID);

                // Check the Instance Container support from the Global Property.
                GlobalPropertyInfo globalProperty;
                // Global properties tell whether instance ids and proc ids are supported.
                m_controller.GetAllGlobalProperties(out globalProperty);
                bool isInstanceSupport = globalProperty.IsInstanceIDsupported();
                bool isProcIdSupport = globalProperty.ProcIDSupported();

                // Two empty strings fill the form's text arguments.
                TopologyDesignerForm currentForm = new TopologyDesignerForm(globalData ,false, "" , "" , ModulesID , isInstanceSupport , isProcIdSupport);

                DialogResult r = currentForm.ShowDialog();

                if (r == System.Windows.Forms.DialogResult.OK)
                {
                    IOfflineController controllerHandle = m_controller.OfflineControllerHandle;
                    if (controllerHandle != null)
                    {
                        // Writes only topology items, tagged as TOPOLOGY.
                        result = controllerHandle.SetOpenDSPItems(ModifiedOpenDSPItem.TOPOLOGY, currentForm.GetOpenDspTopologyList());
                        if (result.Result == RESULT.SUCCESS)
                        {
                            Logger.Instance.Log(LogMsgTypes.Information, "", "Set topology information was successful", ViewHolderLogControlIDs);
                        }
                        else
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, "", "Failed to set topology information!", ViewHolderLogControlIDs);
                            // The controller's message names the ACDB files that could not take
                            // some new topologies.
                            MessageBox.Show("For following ACDB files, some new added topologies are not available for them. Since these topologies contians modules which are not supported in the ACDB files.\r\n"
                            + result.Message, "Message", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                        }
                    }
                    else
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, "", "Invalid mode to set topology definitions information!", ViewHolderLogControlIDs);
                    }
                }
            }
            else
            {
                Logger.Instance.Log(LogMsgTypes.Error, "", "Failed to set topology definitions information!", ViewHolderLogControlIDs);
            }
        }

        /// <summary>
        /// Opens the database designer. It needs the device designer XML as well as the
        /// definitions, disabled modules and global property flags. After OK every OpenDSP item
        /// list is written in one call. A failure shows the controller's message.
        /// </summary>
        private void m_databaseDesignerMenuItem_Click(object sender, RoutedEventArgs e)
        {
            XmlNode deviceData = null;

            QACTRESULT result;
            result = m_controller.GetDeviceDesignerInfo(out deviceData);
            // Without device data the designer is not opened and a warning is shown.
            if (result.Result != RESULT.SUCCESS || deviceData == null)
            {
                MessageBox.Show("Cannot get device property information. Failed to start DatabaseDesigner.", "Warning! " + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"),
                                    MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            IOpenDSPXmlDefinitions globalData = null;
            result = m_controller.GetLatestXMLDefinitions(out globalData);

            if (result.Result == RESULT.SUCCESS)
            {
                List<uint> ModulesID;
                m_controller.GetDisabledModuleContent(out ModulesID);

                // Check the Instance Container support from the Global Property.
                GlobalPropertyInfo globalProperty;
                m_controller.GetAllGlobalProperties(out globalProperty);
                bool isInstanceSupport = globalProperty.IsInstanceIDsupported();
                bool isProcIdSupport = globalProperty.ProcIDSupported();

                // Gets device data as well as definitions, unlike the parameter, module and
                // topology designers.
                DataBaseDesignerForm currentForm = new DataBaseDesignerForm(globalData, deviceData, ModulesID, isInstanceSupport, isProcIdSupport);

                DialogResult r = currentForm.ShowDialog();

                if (r == System.Windows.Forms.DialogResult.OK)
                {
                    IOfflineController controllerHandle = m_controller.OfflineControllerHandle;
                    if (controllerHandle != null)
                    {
                        // ALL writes parameters, modules, topologies and the rest in one call.
                        result = controllerHandle.SetOpenDSPItems(ModifiedOpenDSPItem.ALL, currentForm.GetAllOpenDSPItemLists());
                        if (result.Result == RESULT.SUCCESS)
                        {
                            Logger.Instance.Log(LogMsgTypes.Information, "", "Set database information was successful", ViewHolderLogControlIDs);
                        }
                        else
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, "", "Failed to set database definitions information!", ViewHolderLogControlIDs);
                            MessageBox.Show(result.Message, "Message", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                        }
                    }
                    else
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, "", "Invalid mode to set database definitions information!", ViewHolderLogControlIDs);
                    }
                }
            }
            else
            {
                Logger.Instance.Log(LogMsgTypes.Error, "", "Failed to set database definitions information!", ViewHolderLogControlIDs);
            }
        }

        /// <summary>
        /// Opens the module sequence designer on the session's topology sequence XML. Sequence data
        /// is needed, so a global file must be open, and definitions must support voice custom
        /// topologies. After OK the new sequence is written offline, and the topology view is
        /// refreshed if it is the selected tab.
        /// </summary>
        private void m_sequenceDesignerMenuItem_Click(object sender, RoutedEventArgs e)
        {
            XmlNode topologysequence;
            QACTRESULT result;
            result = m_controller.GetTopologySequenceInfoXml(out topologysequence);

            // Failing to read the sequence is reported as needing the global file, and nothing
            // more is done.
            if (result.Result != RESULT.SUCCESS)
            {
                MessageBox.Show("Global File should be opened to edit Module Sequence Data", "Sequence Designer",
                                MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            IOpenDSPXmlDefinitions globalData;
            result = m_controller.GetLatestXMLDefinitions(out globalData);

            XmlNode newTooplogySequence = null;
            // Without voice custom topology support the designer is not offered.
            if (globalData.IsVoiceCustomTopologySupported)
            {
                GlobalPropertyInfo globalProperty;
                m_controller.GetAllGlobalProperties(out globalProperty);
                bool isProcIdSupport = globalProperty.ProcIDSupported();

                // The proc id support flag from global properties is passed into the designer.
                AudioSequenceDesigner1 designer = new AudioSequenceDesigner1(topologysequence, isProcIdSupport);
                DialogResult d = designer.ShowDialog();
                if (d == System.Windows.Forms.DialogResult.OK)
                {
                    // Get the new ModuleSequence info as XML after attach/detach operation.
                    newTooplogySequence = designer.AVCSSeqTopXmlInfo;
                }
                else
                {
                    return;
                }
            }
            else
            {
                MessageBox.Show("Sequence designer not supported!",
                        "Error!", MessageBoxButton.OK, MessageBoxImage.Stop);
                return;
            }

            // Writing happens only offline.
            IOfflineController controllerHandle = m_controller.OfflineControllerHandle;
            if (controllerHandle != null)
            {
                // Writes the sequence XML taken from the designer after OK.
                result = controllerHandle.SetTopologySequenceInfoXml(newTooplogySequence);
                if (result.Result == RESULT.SUCCESS)
                {
                    Logger.Instance.Log(LogMsgTypes.Information, "", "Set topology sequence information was successful", ViewHolderLogControlIDs);
                    
                    // Refresh the Topology view if already selected with new attach/detach information from sequencer.
                    if (m_leftTabControl.SelectedItem == this.m_topologyViewTabItem)
                    {
                        m_topologyViewTabItem.View.Refresh();
                    }
                }
                else
                {
                    Logger.Instance.Log(LogMsgTypes.Error, "", "Failed to set topology sequence information!", ViewHolderLogControlIDs);
                    System.Windows.MessageBox.Show(result.Message, "Message", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                }
            }
            else
            {
                Logger.Instance.Log(LogMsgTypes.Error, "", "Invalid mode to set topology sequence information!", ViewHolderLogControlIDs);
            }
        }

        /// <summary>
        /// Opens the AMDB module designer for one ACDB file. The file is the last one of type AMDB
        /// in the session, or the first file if none is AMDB. After OK, the two module byte lists
        /// from the designer are written to the controller and module usage is sent to the views
        /// again.
        /// </summary>
        private void m_amdbDesignerMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The controller is used through its AMDB interface; the assignment works because
            // IBaseController converts to IAMDBManager implicitly.
            IAMDBManager amdbMgr = m_controller;
            if (amdbMgr != null)
            {
                List<IACDBFileInfo> acdbFiles = null;
                m_controller.GetACDBFilesInfo(out acdbFiles);

                // Search through the info for ACDB file info of file type Amdb.
                IACDBFileInfo temp = null;
                // The loop does not break, so the last AMDB entry wins. Example: [acdb, amdb1,
                // amdb2] selects amdb2.
                foreach (IACDBFileInfo info in acdbFiles)
                {
                    if (info.FileType == FILE_CATEGORY.AMDB)
                    {
                        temp = info;
                    }
                }

                // Falls back to the first file only when none has the AMDB type.
                if (temp == null)
                {
                    if (acdbFiles.Count > 0)
                    {
                        temp = acdbFiles[0];
                    }
                }

                XmlNode AVSModuleInfo = null;
                XmlNode AmdbModuleInfo = null;

                // Reads the module designer XML for the chosen file; the AMDB part is what the
                // designer receives.
                amdbMgr.GetDSPModuleDesignerInfo(temp, out AVSModuleInfo, out AmdbModuleInfo);

                // Launch the MainView and parse the ModuleInformation.
                MainView moduledesigner = new MainView(m_controller, m_controller.CalibrationMode == CALMODE.CM_OFFLINE, temp.VersionInfo.Major, temp.VersionInfo.Minor, AmdbModuleInfo, temp.FilePath);
                // ShowDialog returns a nullable bool; .Value is true only when the dialog result
                // is true.
                if (moduledesigner.ShowDialog().Value)
                {
                    List<byte> AmdbObviroModule = null;
                    List<byte> AmdbCustomModule = null;

                    moduledesigner.GetAMDBSessionData(out AmdbObviroModule, out AmdbCustomModule);
                    // Both the Obviro and custom module byte lists are written back after OK,
                    // then disabled module data is reapplied to the views.
                    m_controller.SetAmdbObviroModuleContent(AmdbObviroModule.ToArray());
                    m_controller.SetAmdbCustomModuleContent(AmdbCustomModule.ToArray());

                    // update module usage content
                    UpdateModuleUsageContent();
                }
            }
        }

        /// <summary>
        /// Opens the WDSP module manager as a modal window owned by the session's owner window,
        /// using a new controller that wraps the session controller.
        /// </summary>
        private void m_wdspModuleManagerMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Constructed directly, so the null check that follows always sees an object.
            IWDSPModuleManagerController mmController = new WDSPModuleManagerController(m_controller);

            if (mmController != null)
            {
                // The view takes the module manager controller; the owner and centering come from
                // the next lines.
                Window mmWindow = new WDSPModuleManagerView(mmController);
                mmWindow.Owner = _ownerWindow;
                mmWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                mmWindow.ShowDialog();
            }
            else
            {
                MessageBox.Show("WDSP ModuleManager Controller not present",
                                "Cannot Show Module Manager", MessageBoxButton.OK, MessageBoxImage.Stop);
            }
        }

        /// <summary>
        /// While true, SelectionChanged events from the left tab control are ignored. Code sets it
        /// around programmatic tab changes so that they neither refresh views nor change the saved
        /// view type.
        /// </summary>
        private bool m_ignoreLeftTabControlSelectionChangedEvents = false;
        /// <summary>
        /// Handles user tab changes in the left tab control. It refreshes the newly selected view,
        /// records whether it is a database or topology view, and, while the split RTC display is
        /// on, docks the matching RTC view beside it and undocks the other.
        /// </summary>
        private void m_leftTabControl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (m_ignoreLeftTabControlSelectionChangedEvents)
            {
                return;
            }

            // SelectionChanged bubbles up from selectors inside the views, such as lists and combo
            // boxes. Only events raised by the left tab control itself are handled.
            if (e.OriginalSource == m_leftTabControl)
            {
                if (m_leftTabControl.SelectedItem != null && m_leftTabControl.SelectedItem is ViewTabItem)
                {
                    //Refresh the View
                    RefreshView();
                    ViewTabItem viewTabItem = m_leftTabControl.SelectedItem as ViewTabItem;

                    // Database and database RTC views count as the database type, and every other
                    // view, including RTC topology, counts as topology.
                    if (viewTabItem.View is DatabaseView || viewTabItem.View is DatabaseViewRtc)
                    {
                        m_defaultViewType = DEFAULT_DATABASE_VIEW_STR;
                        // When the split display is on, the database RTC view moves into the right
                        // panel and the topology RTC view leaves the bottom panel.
                        if (m_toggleShowOnlineRtc.IsChecked == true)
                        {
                            RemoveTopologyRtcFromBottomPanel();
                            AddDatabaseRtcToRightPanel();
                        }
                    }
                    else
                    {
                        m_defaultViewType = DEFAULT_TOPOLOGY_VIEW_STR;
                        if (m_toggleShowOnlineRtc.IsChecked == true)
                        {
                            RemoveDatabaseRtcFromRightPanel();
                            AddTopologyRtcToBottomPanel();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Turns DSP real-time calibration on or off. The first time, both RTC tab items are
        /// created against the online controller and kept. Checking adds them to the left tabs and
        /// starts calibration with an RTC session subscription. Unchecking stops calibration,
        /// undoes any split display, removes the RTC tabs and selects the offline view again.
        /// </summary>
        private void m_dspCalibrationButton_Click(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Wait;

            // Set for the whole method, so adding, removing and selecting tabs here neither
            // refreshes views nor changes m_defaultViewType.
            m_ignoreLeftTabControlSelectionChangedEvents = true;

            string codecName;
            m_controller.GetCodecName(out codecName);

            // Created only once and reused on later toggles.
            if (m_databaseViewRtcTabItem == null)
            {
                DBViewContext dBViewContext = new DBViewContext();
                dBViewContext.CalibrationMode = CALMODE.CM_RTCRTM;
                dBViewContext.CodecName = codecName;

                IOnlineController onlineController = m_controller.OnlineControllerHandle;
                if (onlineController != null)
                {
                    // The database RTC view works against the online controller in CM_RTCRTM mode.
                    m_databaseViewRtcTabItem = new ViewTabItem(CALMODE.CM_RTCRTM, "Database View RTC", new DatabaseViewRtc(_ownerWindow, dBViewContext, onlineController));
                }
                else
                {
                    Mouse.OverrideCursor = null;
                    MessageBox.Show("Error initializing RTC session!", "Error!");
                    return;
                }
            }

            // The topology RTC view is created the same way, with its own context.
            if (m_topologyViewRtcTabItem == null)
            {
                DBViewContext dBViewContext = new DBViewContext();
                dBViewContext.CalibrationMode = CALMODE.CM_RTCRTM;
                dBViewContext.CodecName = codecName;
                IOnlineController onlineController = m_controller.OnlineControllerHandle;
                if (onlineController != null)
                {
                    // Reuses the DnDTopologyView class with the online controller instead of the
                    // session controller.
                    m_topologyViewRtcTabItem = new ViewTabItem(CALMODE.CM_RTCRTM, "Topology View RTC", new DnDTopologyView(_ownerWindow, dBViewContext, onlineController));
                }
                else
                {
                    Mouse.OverrideCursor = null;
                    MessageBox.Show("Error initializing RTC session!", "Error!");
                    return;
                }
            }


            // IsChecked is a nullable bool; only true counts as checked.
            if (m_dspCalibrationButton.IsChecked == true)
            {
                m_leftTabControl.Items.Add(m_topologyViewRtcTabItem);
                m_leftTabControl.Items.Add(m_databaseViewRtcTabItem);

                // The split display toggle is hidden while the ADIE tab is active, because the
                // ADIE button has taken it over.
                if (m_adieCalibrationButton.IsChecked == true)
                {
                    m_toggleShowOnlineRtc.Visibility = Visibility.Collapsed;
                }
                else
                {
                    m_toggleShowOnlineRtc.Visibility = Visibility.Visible;
                }

                // The RTC tab of the same type as the last offline view is selected.
                if (m_defaultViewType == DEFAULT_DATABASE_VIEW_STR)
                {
                    m_leftTabControl.SelectedItem = m_databaseViewRtcTabItem;
                }
                else
                {
                    m_leftTabControl.SelectedItem = m_topologyViewRtcTabItem;
                }

                // A warning result still counts as started.
                QACTRESULT result = m_controller.OnlineControllerHandle.StartDspCalibration();
                if (result.Result == RESULT.SUCCESS || result.Result == RESULT.SUCCESS_WITH_WARNING)
                {
                    // RTC session updates start flowing to both RTC views only after calibration
                    // has started.
                    m_controller.OnlineControllerHandle.OnRTCSessionInfoChanged += new EventHandler<CPRTCSessionInfoEventArg>(OnlineControllerHandle_OnRTCSessionInfoChanged);
                }
                else
                {
                    MessageBox.Show("Error starting DSP calibration.", "Error!");
                    Logger.Instance.LogEx(LogMsgTypes.Error, LOG_TAG, "Error starting DSP Calibration", "Error: " + result.ErrorCode + "\t" + result.Message, Logger.Instance.MainLogControlId);
                }
            }
            else
            {
                // Stop is asked for first; the event handler is removed only if the stop succeeds.
                QACTRESULT result = m_controller.OnlineControllerHandle.StopDspCalibration();
                if (result.Result == RESULT.SUCCESS)
                {
                    // A failed stop keeps the subscription, so RTC refreshes can continue.
                    m_controller.OnlineControllerHandle.OnRTCSessionInfoChanged -= new EventHandler<CPRTCSessionInfoEventArg>(OnlineControllerHandle_OnRTCSessionInfoChanged);
                }
                else
                {
                    MessageBox.Show("Error stopping DSP calibration thread!", "Error!");
                    Logger.Instance.LogEx(LogMsgTypes.Error, LOG_TAG, "Error stopping DSP Calibration", "Error: " + result.ErrorCode + "\t" + result.Message, Logger.Instance.MainLogControlId);
                }

                // An active split display is turned off and both RTC views are undocked before the
                // tabs are removed.
                if (m_toggleShowOnlineRtc.IsChecked == true)
                {
                    m_toggleShowOnlineRtc.IsChecked = false;

                    RemoveDatabaseRtcFromRightPanel();
                    RemoveTopologyRtcFromBottomPanel();

                    // Undoes the zero opacity set when the tabs were docked.
                    m_topologyViewRtcTabItem.Opacity = 100;
                    m_databaseViewRtcTabItem.Opacity = 100;
                }

                // The split toggle is only offered while DSP calibration runs.
                m_toggleShowOnlineRtc.Visibility = Visibility.Collapsed;

                // The Contains checks cover the case where the tabs are not in the left control,
                // for example after being docked.
                if (m_leftTabControl.Items.Contains(m_databaseViewRtcTabItem))
                {
                    m_leftTabControl.Items.Remove(m_databaseViewRtcTabItem);
                }

                if (m_leftTabControl.Items.Contains(m_topologyViewRtcTabItem))
                {
                    m_leftTabControl.Items.Remove(m_topologyViewRtcTabItem);
                }

                // The offline tab of the same type as the last view is selected again.
                if (m_defaultViewType == DEFAULT_DATABASE_VIEW_STR)
                {
                    m_leftTabControl.SelectedItem = m_databaseViewTabItem;
                }
                else
                {
                    m_leftTabControl.SelectedItem = m_topologyViewTabItem;
                }
            }

            // Cleared only on this path; the early returns above leave it as set.
            m_ignoreLeftTabControlSelectionChangedEvents = false;

            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Turns the DSP RTC session info from the event into XML. The online controller converts
        /// it into session data for the reported DSP RTC version, and both RTC views are then
        /// refreshed through the dispatcher, since the event may come from a non-UI thread.
        /// </summary>
        void OnlineControllerHandle_OnRTCSessionInfoChanged(object sender, CPRTCSessionInfoEventArg e)
        {
            // The session info is serialized before conversion.
            string versionedData = e.DSPRTCSessionInfo.GetXMLFormat();
            XmlNode rtcSessionData;
            // The version tells the controller how to read the XML.
            m_controller.OnlineControllerHandle.GetRtcSessionData(e.DSPRTCVersion, versionedData, out rtcSessionData);

            // From here we can update the UIs
            RefreshViewRtc(rtcSessionData);
        }

        /// <summary>
        /// Switches between RTC tabs in the left tab control and the split display. In the split
        /// display one RTC view is docked beside its offline counterpart: the database RTC view in
        /// the right panel, or the topology RTC view in the bottom panel. The earlier value of the
        /// ignore flag is saved and restored, so calling this from inside the DSP handler, where
        /// the flag is already set, does not clear it early.
        /// </summary>
        private void m_toggleShowOnlineRtc_CheckChanged(object sender, RoutedEventArgs e)
        {
            // Saved and restored instead of being reset to false.
            bool preIgnoreTabControlChange = m_ignoreLeftTabControlSelectionChangedEvents;
            m_ignoreLeftTabControlSelectionChangedEvents = true;

            // Checked docks one RTC view; unchecked returns both RTC views to the left tabs.
            if (m_toggleShowOnlineRtc.IsChecked == true)
            {
                // The RTC tabs leave the left control before one of them is docked.
                m_leftTabControl.Items.Remove(m_topologyViewRtcTabItem);
                m_leftTabControl.Items.Remove(m_databaseViewRtcTabItem);

                // The last view type decides which RTC view is docked, and which offline tab stays
                // selected on the left.
                if (m_defaultViewType == DEFAULT_DATABASE_VIEW_STR)
                {
                    AddDatabaseRtcToRightPanel();

                    m_leftTabControl.SelectedItem = m_databaseViewTabItem;
                    m_rightTabControl.SelectedItem = m_databaseViewRtcTabItem;
                }
                else
                {
                    AddTopologyRtcToBottomPanel();

                    m_leftTabControl.SelectedItem = m_topologyViewTabItem;
                    m_bottomTabControl.SelectedItem = m_topologyViewRtcTabItem;
                }
            }
            else
            {
                // Both removals work whether or not that RTC view was docked.
                RemoveDatabaseRtcFromRightPanel();
                RemoveTopologyRtcFromBottomPanel();

                // Added database first, so the order here is the reverse of the order used by the
                // DSP calibration handler.
                m_leftTabControl.Items.Add(m_databaseViewRtcTabItem);
                m_leftTabControl.Items.Add(m_topologyViewRtcTabItem);

                if (m_defaultViewType == DEFAULT_DATABASE_VIEW_STR)
                {
                    m_leftTabControl.SelectedItem = m_databaseViewRtcTabItem;
                }
                else
                {
                    m_leftTabControl.SelectedItem = m_topologyViewRtcTabItem;
                }

                // Restores the opacity set to zero when the tabs were docked.
                m_topologyViewRtcTabItem.Opacity = 100;
                m_databaseViewRtcTabItem.Opacity = 100;
            }

            // Restored before refreshing, so an outer caller's suppression is kept.
            m_ignoreLeftTabControlSelectionChangedEvents = preIgnoreTabControlChange;
            // Refreshes the selected left tab after the rearrangement.
            RefreshView();
        }

        /// <summary>
        /// Docks the topology RTC view in the bottom tab control and splits the view grid's rows 0
        /// and 2 evenly.
        /// </summary>
        private void AddTopologyRtcToBottomPanel()
        {
            m_bottomTabControl.Items.Add(m_topologyViewRtcTabItem);
            m_viewTopologyGridSplitter.Visibility = Visibility.Visible;
            m_bottomTabControl.Visibility = Visibility.Visible;
            // Equal star heights give the main view and the RTC panel the same height.
            m_viewGrid.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Star);
            m_viewGrid.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Star);
            m_bottomTabControl.SelectedItem = m_topologyViewRtcTabItem;
            // The tab item's opacity is set to 0 while it is docked; the code that undocks it sets
            // it back.
            m_topologyViewRtcTabItem.Opacity = 0;
        }

        /// <summary>
        /// Docks the database RTC view in the right tab control and splits columns 0 and 2 evenly.
        /// </summary>
        private void AddDatabaseRtcToRightPanel()
        {
            m_rightTabControl.Items.Add(m_databaseViewRtcTabItem);
            m_viewDatabaseGridSplitter.Visibility = Visibility.Visible;
            m_rightTabControl.Visibility = Visibility.Visible;
            // Equal star widths give the main view and the RTC panel the same width.
            m_viewGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            m_viewGrid.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Star);
            m_rightTabControl.SelectedItem = m_databaseViewRtcTabItem;
            // Opacity 0 while docked; the code that undocks it sets it back.
            m_databaseViewRtcTabItem.Opacity = 0;
        }

        /// <summary>
        /// Undocks the database RTC view. Column 2 goes to Auto, and with the panel collapsed it
        /// takes no width.
        /// </summary>
        private void RemoveDatabaseRtcFromRightPanel()
        {
            m_rightTabControl.Items.Remove(m_databaseViewRtcTabItem);
            m_viewDatabaseGridSplitter.Visibility = Visibility.Collapsed;
            m_rightTabControl.Visibility = Visibility.Collapsed;
            // Column 0 keeps its star width and fills the freed space.
            m_viewGrid.ColumnDefinitions[2].Width = GridLength.Auto;
        }

        /// <summary>
        /// Undocks the topology RTC view and sets row 2 to Auto, so the collapsed bottom panel
        /// takes no height.
        /// </summary>
        private void RemoveTopologyRtcFromBottomPanel()
        {
            m_bottomTabControl.Items.Remove(m_topologyViewRtcTabItem);
            m_viewTopologyGridSplitter.Visibility = Visibility.Collapsed;
            m_bottomTabControl.Visibility = Visibility.Collapsed;
            // Row 0 keeps its star height.
            m_viewGrid.RowDefinitions[2].Height = GridLength.Auto;
        }

        /// <summary>
        /// Turns the ADIE RTC tab on or off. Checking gets a control from the online controller,
        /// wraps it in a new tab, turns off and hides the split toggle, and selects the tab. A
        /// failure shows the message and unchecks the button. Unchecking removes the tab and shows
        /// the split toggle again only if DSP calibration is still on.
        /// </summary>
        private void m_adieCalibrationButton_Click(object sender, RoutedEventArgs e)
        {
            if (m_adieCalibrationButton.IsChecked == true)
            {
                Mouse.OverrideCursor = Cursors.Wait;

                Control ADIERTCCntrl;
                // The wait cursor covers only this call.
                QACTRESULT result = m_controller.OnlineControllerHandle.GetAdieRtcControl(out ADIERTCCntrl);

                Mouse.OverrideCursor = null;

                if (result.Result == RESULT.SUCCESS)
                {
                    // A new tab each time; the previous one was removed when the button was
                    // unchecked.
                    m_adieRtcTabItem = new TabItem();

                    Style sm = this.FindResource("LeftTabItemStyle") as Style;
                    if (sm != null)
                        m_adieRtcTabItem.Style = sm;

                    m_adieRtcTabItem.Header = "ADIE RTC";
                    m_adieRtcTabItem.Content = ADIERTCCntrl;

                    // Any split display is turned off first, because the split toggle is hidden
                    // while ADIE is active.
                    if (m_toggleShowOnlineRtc.IsChecked == true)
                    {
                        m_toggleShowOnlineRtc.IsChecked = false;
                    }

                    // Hidden until the ADIE tab is removed again.
                    m_toggleShowOnlineRtc.Visibility = Visibility.Collapsed;

                    m_leftTabControl.Items.Add(m_adieRtcTabItem);
                    m_leftTabControl.SelectedItem = m_adieRtcTabItem;
                }
                else
                {
                    MessageBox.Show(result.Message, "ADIE RTC", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    // Setting IsChecked in code does not raise Click, so this handler is not run
                    // again.
                    m_adieCalibrationButton.IsChecked = false;
                }
            }
            else
            {
                // Removing a tab that is not in the collection does nothing.
                m_leftTabControl.Items.Remove(m_adieRtcTabItem);
                // The split toggle comes back only if DSP calibration is still running.
                if (m_dspCalibrationButton.IsChecked == true)
                {
                    m_toggleShowOnlineRtc.Visibility = Visibility.Visible;
                }
                else
                {
                    m_toggleShowOnlineRtc.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Shows the about box modally. Any exception is logged with its stack trace and reported
        /// in a message box.
        /// </summary>
        private void m_aboutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                QACTLib.AboutBox _ab = new QACTLib.AboutBox();
                _ab.ShowDialog();
            }
            catch (Exception err)
            {
                string msg = "Cannot show QuickTip.";
                m_logger.LogEx(LogMsgTypes.Error, LOG_TAG, (msg + err.Message), err.StackTrace);
                MessageBox.Show(msg);
            }
        }

        /// <summary>
        /// Opens the release notes PDF from the executing directory with the associated program, or
        /// reports that the file is missing.
        /// </summary>
        private void m_releaseNotesMenuItem_Click(object sender, RoutedEventArgs e)
        {
            string filePath = ResourcesLibrary.Utils.ExecutingDir;

            // Built by string concatenation with a backslash separator.
            filePath += "\\" + "QACT_Release_Notes.pdf";

            if (File.Exists(filePath))
            {
                // Process.Start on a document path opens it in the program registered for its
                // extension.
                System.Diagnostics.Process.Start(filePath);
            }
            else
            {
                MessageBox.Show("Cannot find \"QACT_Release_Notes.pdf\"!\r\nPlease check if it is in the installation folder.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
            }
        }

        /// <summary>
        /// Opens the English user guide PDF from the executing directory, or shows the full path
        /// that was not found.
        /// </summary>
        private void m_userGuideEnglishMenuItem_Click(object sender, RoutedEventArgs e)
        {
            string filePath = ResourcesLibrary.Utils.ExecutingDir;

            filePath += "\\" + "Talvavan Audio Calibration Tool User Guide.pdf";

            if (File.Exists(filePath))
            {
                System.Diagnostics.Process.Start(filePath);
            }
            else
            {
                MessageBox.Show("Cannot find file: " + filePath + "!\r\nPlease check if it is in the installation folder.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
            }
        }

        /// <summary>
        /// Same as the English guide, for the Simplified Chinese PDF.
        /// </summary>
        private void m_userGuideChineseMenuItem_Click(object sender, RoutedEventArgs e)
        {
            string filePath = ResourcesLibrary.Utils.ExecutingDir;

            filePath += "\\" + "Talvavan Audio Calibration Tool User Guide - Simplified Chinese.pdf";

            if (File.Exists(filePath))
            {
                System.Diagnostics.Process.Start(filePath);
            }
            else
            {
                MessageBox.Show("Cannot find file: " + filePath + "!\r\nPlease check if it is in the installation folder.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
            }
        }

        /// <summary>
        /// Opens Explorer on the log file. An existing file is opened with /select, which
        /// highlights it; otherwise the log directory is opened. A failure is logged and reported.
        /// </summary>
        private void m_qactLogMenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // LogFilePath comes from the logger singleton.
                if (File.Exists(m_logger.LogFilePath))
                {
                    // The quotes around the path keep paths with spaces as a single argument.
                    System.Diagnostics.Process.Start("explorer.exe", string.Format("/select, \"{0}\"", m_logger.LogFilePath));
                }
                else
                {
                    // Used when the file is not there yet; Explorer opens the folder.
                    string path = Path.GetDirectoryName(m_logger.LogFilePath);
                    System.Diagnostics.Process.Start("explorer.exe", path);
                }

            }
            catch (Exception err)
            {
                string msg = "Cannot open the log file.";
                m_logger.LogEx(LogMsgTypes.Error, LOG_TAG, (msg + err.Message), err.StackTrace);
                MessageBox.Show(msg);
            }
        }

        /// <summary>
        /// Exceptions from the help window are only logged, not shown.
        /// </summary>
        private void m_helpWindowMenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _helpWindowsUtils.ShowHelpWindow();
            }
            catch (Exception err)
            {
                m_logger.LogEx(LogMsgTypes.Error, LOG_TAG, ("Exception in showing help window!" + err.Message), err.StackTrace);
            }

        }
        /// <summary>
        /// The host opens the quick tip window. The event is raised without a null check, so a
        /// missing handler ends up in the catch below.
        /// </summary>
        private void m_quickTipsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ViewQuickTipWindowEvent();
            }
            catch (Exception err)
            {
                string msg = "Cannot show QuickTip.";
                m_logger.LogEx(LogMsgTypes.Error, LOG_TAG, (msg + err.Message), err.StackTrace);
                MessageBox.Show(msg);
            }
        }

        private void m_deleteDeltaFilesMenuItem_Click(object sender, RoutedEventArgs e)
        {
        }

        private void m_generateHelpItemsMenuItems_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Opens the ACDB file reporter form modally; it does not use the session controller.
        /// </summary>
        private void m_acdbFileReporterMenuItem_Click(object sender, RoutedEventArgs e)
        {
            AcdbFileReporterForm form = new AcdbFileReporterForm();
            form.ShowDialog();
        }

        /// <summary>
        /// Opens the codec topology designer for the CB_CDSP block in a resizable 1100 by 600
        /// designer window. A false result or a null control shows the workspace warning. After the
        /// window closes, both definition strings are read back from the host, returning early if
        /// either read fails.
        /// </summary>
        private void m_codecTopologyDesignerMenuItem_Click(object sender, RoutedEventArgs e)
        {
            obviro.mm.avt.CodecPluginHost.QACTCodecPluginHost codecHost = null;
            m_controller.GetCodecPluginHost(out codecHost);

            UserControl tplgyControl;
            // The host fills tplgyControl when it succeeds.
            if (!codecHost.GetTopologyDesignerWindow(obviro.mm.avt.CodecPlugin.CodecBlocks.CB_CDSP, out tplgyControl))
            {
                MessageBox.Show("This file does not support Codec Topology Designer since it does not reference for Workspace file.", "Warning! " + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"),
                    MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            if (tplgyControl != null)
            {
                // The final true argument is passed only here, not to the other designer windows
                // in this control.
                Window tplgyDesignerWindow = new obviro.mm.avt.GenericControls.Windows.DesignerWindow(
                    "Codec Topology Designer", tplgyControl, 1100, 600, true);
                tplgyDesignerWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                tplgyDesignerWindow.ShowDialog();

                string allTopologyDefinitions, customTopologyDefinitions;
                // The definition strings are read after the designer window closes.
                if (!codecHost.GetAllTopologyDefinitions(out allTopologyDefinitions))
                {
                    return;
                }
                if (!codecHost.GetCustomTopologyDefinitions(out customTopologyDefinitions))
                {
                    return;
                }
            }
            else
            {
                MessageBox.Show("This file does not support Codec Topology Designer since it does not reference for Workspace file.", "Warning! " + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"),
                    MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Opens the codec path designer in a designer window titled with the codec version name.
        /// If the host provides no view, a warning is shown instead.
        /// </summary>
        private void m_codecPathDesignerMenuItem_Click(object sender, RoutedEventArgs e)
        {
            obviro.mm.avt.CodecPluginHost.QACTCodecPluginHost codecHost = null;
            m_controller.GetCodecPluginHost(out codecHost);
            UserControl codecDesignerControl;
            // False means the file has no codec information.
            if (codecHost.GetCodecPathDesignerView(out codecDesignerControl))
            {
                Window codecDesignerWindow = new obviro.mm.avt.GenericControls.Windows.DesignerWindow(
                    "Codec Path Designer (" + codecHost.CodecVersion.Name + ")", codecDesignerControl, 1100, 600);
                codecDesignerWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                codecDesignerWindow.ShowDialog();

            }
            else
            {
                MessageBox.Show("This file does not support Codec Designer since it does not contain Codec information.", "Warning! " + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"),
                    MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
        }

        /// <summary>
        /// Opens the MetaInfo designer on the session's meta info records and writes them back
        /// after OK. A file without a meta info table is reported and logged as a warning.
        /// </summary>
        private void m_metaInfoDesignerMenuItem_Click(object sender, RoutedEventArgs e)
        {
            IEnumerator<MetaInfo> metaInfoEnumerator;

            // Failure is taken to mean there is no meta info table.
            if (m_controller.GetAllMetaInfo(out metaInfoEnumerator).Result != RESULT.SUCCESS)
            {
                m_logger.LogEx(LogMsgTypes.Warning, LOG_TAG, "Unable to Get Meta Designer Info", "This file does not support MetaInfo Designer since it does not contain Meta Info Table.", m_logger.MainLogControlId);
                MessageBox.Show("This file does not support MetaInfo Designer since it does not contain Meta Info Table.", "Warning", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            m_logger.Log(LogMsgTypes.Information, LOG_TAG, "Got Meta Designer Info successfully.", m_logger.MainLogControlId);

            // The form walks the enumerator taken from the controller.
            MetaInfoDesignerForm metainfoDesigner = new MetaInfoDesignerForm(metaInfoEnumerator);
            metainfoDesigner.ShowDialog();

            // DialogResult is read from the form after ShowDialog returns.
            if (metainfoDesigner.DialogResult == DialogResult.OK)
            {
                // The form's own enumerator holds the edited records.
                if (m_controller.SetAllMetaInfo(metainfoDesigner.GetMetaInfoEnumerator()).Result == RESULT.SUCCESS)
                {
                    m_logger.Log(LogMsgTypes.Information, LOG_TAG, "Meta Designer Info set to ACDB successfully.", m_logger.MainLogControlId);
                }
                else
                {
                    m_logger.Log(LogMsgTypes.Error, LOG_TAG, "Unable to Set Meta Designer Info", m_logger.MainLogControlId);
                    MessageBox.Show("Unable to set MetaInfo Designer Data", "Warning", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
        }

        /// <summary>
        /// Asks for an input .log file and an output .bin path, then has the offline controller
        /// build the RTC bin file. Cancelling either dialog stops before anything is generated.
        /// </summary>
        private void m_generateRtcBinFileMenuItem_Click(object sender, RoutedEventArgs e)
        {
            String logFilePath;
            Microsoft.Win32.OpenFileDialog log = new Microsoft.Win32.OpenFileDialog();
            log.Filter = "LOG files|*.log";

            // Show open file dialog box
            bool? result = log.ShowDialog();

            // Process open file dialog box results
            if (result == true)
            {
                // Input log path from the open dialog.
                logFilePath = log.FileName;
            }
            else
            {
                return;
            }

            String filePath;
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.Filter = "BIN files|*.bin";

            // Show save file dialog box
            bool? bresult = dlg.ShowDialog();

            // Process save file dialog box results
            if (bresult == true)
            {
                filePath = dlg.FileName;
            }
            else
            {
                return;
            }

            // Uses the offline controller; the result of the call is not checked.
            m_controller.OfflineControllerHandle.GenerateRtcBinFile(logFilePath, filePath);
        }

        /// <summary>
        /// Keeps the menu checkbox in line with the help utility's Quick Tip setting. It goes
        /// through the dispatcher because the change may be raised from another thread.
        /// </summary>
        private void _helpWindowsUtils_OnShowQuickTipStatusChanged(bool obj)
        {
            // Synchronous, so the check state is updated before the raiser continues.
            this.Dispatcher.Invoke(new Action(() =>
            {
                m_showQuickTipsMenuItem.IsChecked = obj;
            }), new object[0]);
        }

        /// <summary>
        /// Copies the menu checkbox to the help utility, which may raise
        /// OnShowQuickTipStatusChanged and set the same value back.
        /// </summary>
        private void m_showQuickTipWindowMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (m_showQuickTipsMenuItem.IsChecked)
            {
                _helpWindowsUtils.ShowQuickTip = true;
            }
            else
            {
                _helpWindowsUtils.ShowQuickTip = false;
            }
        }

        /// <summary>
        /// Lets the host disable the ADIE RTC button from outside.
        /// </summary>
        public void DisableADIERTCView()
        {
            m_adieCalibrationButton.IsEnabled = false;
        }

        /// <summary>
        /// Opens the Module Discovery Wizard, offline or online over an HID WHS connection. The
        /// wizard's update and delete events are sent to the calibration view manager while it is
        /// open. Afterwards it removes those handlers, disposes the wizard, pushes WHS data online,
        /// and refreshes the selected view and the codec WHS view. Exceptions are logged as
        /// critical and reported.
        /// </summary>
        private void m_dataUpdateWizardMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Any other mode gets a message that the wizard is offline only.
            if (m_controller.CalibrationMode == CALMODE.CM_OFFLINE ||
                (m_controller.CalibrationMode == CALMODE.CM_ONLINE &&
                 (((BaseController)m_controller).ConnectionType == CONNECTION_TYPE.CT_HID_WHS)))
            {
                try
                {
                    obviro.mm.avt.DataUpdateWizard.IMDW_Controller mdwController = null;
                    // The wizard's controller wraps the online controller when online and the
                    // offline controller otherwise.
                    if (m_controller.CalibrationMode == CALMODE.CM_ONLINE)
                    {
                        mdwController = new ModuleDiscoveryWizardController(m_controller.OnlineControllerHandle);
                    }
                    else
                    {
                        mdwController = new ModuleDiscoveryWizardController(m_controller.OfflineControllerHandle);
                    }

                    // The view reports module definition updates and deletions through the two
                    // events below.
                    ModuleDiscoveryWizardView wizardView = new ModuleDiscoveryWizardView(mdwController);
                    // Both handlers go through OfflineControllerHandle, which is set only in
                    // offline sessions.
                    wizardView.OnModuleDefinitionUpdated += new OnModuleDefinitionUpdatedDelegate(dataUpdateWizardView_OnModuleDefinitionUpdated);
                    wizardView.OnModuleDefinitionDeleted += new OnModuleDefinitionUpdatedDelegate(dataUpdateWizardView_OnModuleDefinitionDeleted);

                    Window wizardWindow = new obviro.mm.avt.GenericControls.Windows.DesignerWindow("Module Discovery Wizard", wizardView, 750, 450);
                    wizardWindow.Owner = Window.GetWindow(this);
                    wizardWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    wizardWindow.ShowDialog();

                    // Removed after the modal window closes, before the view is disposed.
                    wizardView.OnModuleDefinitionDeleted -= new OnModuleDefinitionUpdatedDelegate(dataUpdateWizardView_OnModuleDefinitionDeleted);
                    wizardView.OnModuleDefinitionUpdated -= new OnModuleDefinitionUpdatedDelegate(dataUpdateWizardView_OnModuleDefinitionUpdated);
                    // Releases the wizard view once its events are detached.
                    wizardView.Dispose();

                    // Online HID WHS sessions push WHS data here and again in the codec refresh
                    // below.
                    if (m_controller.CalibrationMode == CALMODE.CM_ONLINE)
                    {
                        if (((BaseController)m_controller).ConnectionType == CONNECTION_TYPE.CT_HID_WHS)
                        {
                            ((BaseController)m_controller).UpdateWHSDataOnline();
                        }
                    }

                    // Queued at Background priority; refreshes only the selected view.
                    RefreshView();

                    //Refresh the Visualizer and Codec Views
                    obviro.mm.avt.CodecPluginHost.QACTCodecPluginHost codecHost;
                    // The codec WHS view is refreshed only when a codec host exists.
                    if (m_controller.GetCodecPluginHost(out codecHost).Result == RESULT.SUCCESS)
                    {
                        if (m_controller.CalibrationMode == CALMODE.CM_ONLINE)
                        {
                            ((BaseController)m_controller).UpdateWHSDataOnline();
                        }
                        codecHost.RefreshWHSCalibrationView();
                    }
                }
                catch (Exception err)
                {
                    m_logger.LogEx(LogMsgTypes.Critical, LOG_TAG, "Unhandled exception: " + err.Message, err.StackTrace);
                    MessageBox.Show("Error in Data Update Wizard. Please check logs for more information", "Data Update Wizard", MessageBoxButton.OK, MessageBoxImage.Stop);
                }
            }
            else
            {
                MessageBox.Show("Data Update Wizard can only be accessed in Offline Mode.", "Data Update Wizard", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// Rebuilds each calibration view for one module of the given DSP type after the wizard
        /// updates its definition.
        /// </summary>
        private void dataUpdateWizardView_OnModuleDefinitionUpdated(DSP_TYPE dspType, uint moduleId)
        {
            m_controller.OfflineControllerHandle.CalibrationViewManager.UpdateAllCalibrationViews(dspType, moduleId);
        }

        /// <summary>
        /// Clears the cached calibration views for a module the wizard deleted.
        /// </summary>
        private void dataUpdateWizardView_OnModuleDefinitionDeleted(DSP_TYPE dspType, uint moduleId)
        {
            m_controller.OfflineControllerHandle.CalibrationViewManager.ClearAllCalibrationViews(dspType, moduleId);
        }

        /// <summary>
        /// Copies the session's workspace file content to the clipboard as text. The first
        /// workspace file in the session list is used. It is decrypted into a temp file when
        /// decryption succeeds and otherwise read as is. The text is then unzipped if possible and
        /// otherwise used directly.
        /// </summary>
        private void m_copyWorkspaceMenuItem_Click(object sender, RoutedEventArgs e)
        {
            List<QSMFileTypeInfo> sessionFiles = null;
            // If the list cannot be read, nothing is copied and no message is shown.
            QACTRESULT result = m_controller.GetSessionFileList(out sessionFiles);
            QSMFileTypeInfo workspaceFile = null;

            if (result.Result == RESULT.SUCCESS)
            {
                // The first workspace file found is used.
                foreach (QSMFileTypeInfo info in sessionFiles)
                {
                    if (info.IsWorkspaceFile)
                    {
                        workspaceFile = info;
                        break;
                    }
                }

                // Sessions without a workspace file do nothing.
                if (workspaceFile != null)
                {
                    // GetTempFileName creates an empty file, which the decryption writes into; it
                    // is deleted after reading.
                    string tempFilePath = Path.GetTempFileName();
                    string workspaceData = null;

                    //Workspace files may be encrypted, otherwise the plain file content is used
                    bool isDecrypted = obviro.mm.avt.UtilityLib.Utilities.DecryptFile(workspaceFile.FilePath, tempFilePath, WORKSPACE_FILES_PASSWORD);
                    // Decryption fails for a plain, unencrypted workspace file, which is then read
                    // directly.
                    if (isDecrypted)
                    {
                        workspaceData = File.ReadAllText(tempFilePath, System.Text.Encoding.Default);
                    }
                    else
                    {
                        workspaceData = File.ReadAllText(workspaceFile.FilePath, System.Text.Encoding.Default);
                    }
                    // The temp file is deleted on both paths, because it was created in either
                    // case.
                    File.Delete(tempFilePath);

                    string workspaceInfo = null;
                    try
                    {
                        // The text is first treated as zipped data.
                        workspaceInfo = obviro.mm.avt.UtilityLib.Utilities.Unzip(workspaceData);
                    }
                    catch (Exception)
                    {
                        // If unzipping throws, the content is taken to be plain text and copied as
                        // it is.
                        workspaceInfo = workspaceData;
                    }

                    if (workspaceInfo != null)
                    {
                        // The text is placed on the clipboard as a data object.
                        Clipboard.SetDataObject(workspaceInfo);
                        MessageBox.Show(Window.GetWindow(this), "Workspace File Info has been Copied to Clipboard", "Copy Workspace Info", MessageBoxButton.OK);
                    }
                }
            }
        }

        private void m_validateACDBFilesDataMenuItem_Click(object sender, RoutedEventArgs e)
        {
        }

        private void m_validateAVSXMLFilesDataMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The cast throws InvalidCastException unless the offline handle is an
            // OfflineController, whose SessionManager the validator needs.
            OfflineController offlineController = (OfflineController)m_controller.OfflineControllerHandle;
            Window validatorWindow = new QACT.Common.AVSFileValidator.AVSFileValidatorWindow(offlineController.SessionManager);
            validatorWindow.Owner = Window.GetWindow(this);
            validatorWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            validatorWindow.ShowDialog();
        }

        private void m_parseDeltaFilesMenuItem_Click(object sender, RoutedEventArgs e)
        {
        }

        private void m_copyNewWorkspaceMenuItem_Click(object sender, RoutedEventArgs e)
        {
        }

        private void m_compressWorkspaceFile_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Opens the drag-and-drop topology designer whose generation matches the controller's
        /// designer version: 0 opens Version1 and 1 opens Version2. Both work through a
        /// TopologyDesignerController over the session controller. After the window closes, the
        /// selected view is refreshed under a wait cursor.
        /// </summary>
        private void m_newTopologyDesignerMenuItem_Click(object sender, RoutedEventArgs e)
        {
            uint designerVersion;
            // The version read here decides which designer window generation opens.
            m_controller.GetTopologyDesignerVersion(out designerVersion);

            Window topologyDesigner = null;
            // Version 0 uses the Version1 namespace and version 1 the Version2 namespace.
            if (designerVersion == 0)
            {
                topologyDesigner = new obviro.mm.avt.ObteRa.DnDDesigners.Version1.TopologyDesignerWindow(new obviro.mm.avt.QACT.Controller.TopologyDesignerController(m_controller));
            }
            else if (designerVersion == 1)
            {
                topologyDesigner = new obviro.mm.avt.ObteRa.DnDDesigners.Version2.TopologyDesignerWindow(new obviro.mm.avt.QACT.Controller.TopologyDesignerController(m_controller));
            }

            // The designer is centered over this control's window.
            topologyDesigner.Owner = Window.GetWindow(this);
            topologyDesigner.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            topologyDesigner.ShowDialog();

            // RefreshView waits for the dispatcher to run the refresh, so the wait cursor stays on
            // for the whole refresh.
            Mouse.OverrideCursor = Cursors.Wait;
            RefreshView();
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Opens the configure window on the session manager and ACDB file info, or shows an error
        /// with the controller's message if the file info cannot be read.
        /// </summary>
        private void m_configureMenuItem_Click(object sender, RoutedEventArgs e)
        {
            List<IACDBFileInfo> acdbFilesInfo = null;
            QACTRESULT result = m_controller.GetACDBFilesInfo(out acdbFilesInfo);

            if (result.Result == RESULT.SUCCESS)
            {
                // Same cast as the validator handler; the configure window needs the offline
                // session manager.
                OfflineController offlineController = (OfflineController)m_controller.OfflineControllerHandle;
                ConfigureWindow configureWindow = new ConfigureWindow(offlineController.SessionManager, acdbFilesInfo);
                configureWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                configureWindow.ShowDialog();
            }
            else
            {
                MessageBox.Show("Failed to get all ACDB properties." + result.Message,
                    "Error! " + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"),
                    MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }
        #endregion
#endregion
        }

}
