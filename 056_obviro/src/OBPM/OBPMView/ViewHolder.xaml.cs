/*
 * Hosts a calibration session's workspace: a tab control with a database view and, in online mode,
 * a graph editor view, plus menus, a toolbar and an embedded log panel. The constructor builds the
 * tabs from the controller's calibration mode and wires the view and device events. Most menu and
 * toolbar handlers forward to the database view tab and do nothing when that tab is absent. Window
 * actions such as minimize, maximize, drag, status text and closing are not done here but raised
 * as events for the hosting window. Shutdown runs through one of two Close overloads, and both
 * stop early if the database view refuses to close.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using obviro.mm.avt.HelpWindowUtilsNS;
using obviro.mm.avt.OBPM.Controller;

using ResourcesLibrary;

namespace OBPM.OBPMView
{
    using System.Diagnostics;

    using OBPM.OBPMView.GraphEditorControls;

    using obviro.mm.avt.Diagnostics.Logging;
    using obviro.mm.avt.OBPM.Model;

    /// <summary>
    /// Interaction logic for ViewHolder.xaml
    /// </summary>
    public partial class ViewHolder : UserControl
    {
        /// <summary>
        /// Single-slot target list passed to the logger so that messages written here reach the
        /// main log control; the constructor fills its only slot. Because it is static, every
        /// instance shares the same array.
        /// </summary>
        public static string[] ViewHolderLogControlIDs = new string[1];

        const string DEFAULT_TOPOLOGY_VIEW_STR = "TOPOLOGY_VIEW";

        const string DEFAULT_DATABASE_VIEW_STR  = "DATABASE_VIEW";

        /// <summary>
        /// Status texts for the main log: the constructor logs the open-file text for offline
        /// sessions and the connect text otherwise.
        /// </summary>
        const string FILE_OPEN_SUCCESS_STRING = "'Open File' was successful.";

        const string SAVE_FILE_SUCCESS_STRING = "'Save File' was successful.";

        const string SAVE_FILE_AS_SUCCESS_STRING = "'Save File As' was successful.";

        const string FILE_PROPERTIES_SUCCESS_STRING = "'File Properties' was successful.";

        const string CONNECT_DEVICE_SUCCESS_STRING = "'Connect To Device' was successful.";

        /// <summary>
        /// Source tag attached to log entries written by this control.
        /// </summary>
        private const string ViewLogTag = "OBPMViewHolder";

        private ILogger m_logger;

        private IBaseController m_controller;

        private Control m_logViewControl;

        private Window _ownerWindow;

        /// <summary>
        /// Set by a left-button press on the header. It is cleared by the first mouse move seen
        /// with the left button up. While it is set, header mouse moves are forwarded as
        /// MouseMovementEvent.
        /// </summary>
        private bool m_isDragInProgress;

        /// <summary>
        /// Holds the last window returned by the tuning tool manager, so the parameterless Close
        /// can close it when the session ends.
        /// </summary>
        private Window tuning_window;

        /// <summary>
        /// Created in every mode when a controller is given, as the first tab (index 0); the
        /// selection handler relies on that position.
        /// </summary>
        private ViewTabItem m_databaseViewTabItem;

        /// <summary>
        /// Created only in online mode, as the second tab (index 1).
        /// </summary>
        private ViewTabItem m_graphViewTabItem;

        private HelpWindowUtils m_helpWindowsUtils;

        private OBPMGraphEditorHost m_graphPluginHost;

        /// <summary>
        /// Index of the tab the selection handler last acted on. Its default of 0 equals the
        /// database tab's index, so the first selection of that tab does not trigger a view switch.
        /// </summary>
        private int m_curTabItemSel;

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewHolder" /> class.
        /// </summary>
        /// <param name="ownerWindow"></param>
        /// <param name="controller"> </param>
        public ViewHolder(Window ownerWindow, IBaseController controller)
        {
            // InitializeComponent must run first, because it creates the tab control, menu items
            // and log presenter used below.
            this.InitializeComponent();

            if (null != controller)
            {
                _ownerWindow = ownerWindow;
                this.m_logger = obviro.mm.avt.Diagnostics.Logging.Logger.Instance;
                this.m_controller = controller;

                // Context handed to the database view: it copies the session's calibration mode
                // and starts the data view in Basic mode.
                DBViewContext dbViewCtx = new DBViewContext();
                dbViewCtx.CalibrationMode = this.m_controller.CalibrationMode;
                dbViewCtx.DataViewMode = ResourcesLibrary.Utils.CalViewBasicAdvancedType.Basic;
                dbViewCtx.CodecName = "Kymera";

                // Add Database View Tab
                if (controller != null)
                {
                    CALMODE eCALMODE = this.m_controller.CalibrationMode;


                    // Subscribed before any tab is added. A selection landing on index 0 is
                    // ignored by the handler's index comparison, because m_curTabItemSel is
                    // already 0.
                    m_leftTabControl.SelectionChanged += m_leftTabControl_SelectionChanged;

                    // Added first, so the database tab takes index 0. The view later raises events
                    // back to this control to enable menus.
                    this.m_databaseViewTabItem = new ViewTabItem(eCALMODE, "Database View", new DatabaseView(this._ownerWindow, dbViewCtx, controller));
                    this.m_leftTabControl.Items.Add(this.m_databaseViewTabItem);
                    this.m_databaseViewTabItem.View.EventEnableUseDefaultParam += this.DatabaseView_EnableUseDefParamMenu;

                    // Online-only wiring: the DSP menus are enabled, persistence menu events are
                    // hooked, device disconnect and not-ready notifications are subscribed, and a
                    // graph tab is added at index 1. In offline mode none of this happens, and the
                    // tab control holds only the database tab.
                    if (controller.CalibrationMode == CALMODE.CM_ONLINE)
                    {
                        this.m_DSPMemoryCommandMenuItem.IsEnabled = true;
                        this.m_databaseViewTabItem.View.EventEnablePersistenceMenu += this.DatabaseView_EnablePersistenceMenu;
                        this.m_databaseViewTabItem.View.EventEnableWritePersistenceSubMenus += this.DatabaseView_EnableWritePersistSubMenus;
                        this.m_DSPShowMemoryMenuItem.IsEnabled = true;
                        this.m_DSPMenu.IsEnabled = true;
                        this.m_controller.OnlineControllerHandle.NotifyTargetDisconnect += this.OnlineControllerHandle_NotifyTargetDisconnect;
                        this.m_controller.OnlineControllerHandle.NotifyTargetNotReady += this.OnlineControllerHandle_NotifyTargetNotReady;

                        //// GraphTab
                        uint instanceID = 0;
                        this.m_graphPluginHost = new OBPMGraphEditorHost(m_controller);
                        // An enum cast converts by underlying numeric value, so each CALMODE value
                        // becomes the CALIBRATION_MODE member with the same number.
                        var graphView = new OBPMGraphEditorControl(instanceID, (obviro.mm.avt.FeaturePluginHost.CALIBRATION_MODE)eCALMODE, this.m_graphPluginHost, this.m_controller);
                        this.m_graphViewTabItem = new ViewTabItem(eCALMODE, "Graph View", graphView);
                        this.m_leftTabControl.Items.Add(m_graphViewTabItem);
                    }

                    // Hooked in both modes. The handler removes itself after its first run, so it
                    // fires at most once for this view.
                    this.m_databaseViewTabItem.View.EventEnableMenuControls += this.DatabaseView_EnableMenuControls;
                }

                // Update the theme
                this.UpdateTheme();

                // Shared utilities are initialized only if they are not already; the parameterless
                // Close disposes them on shutdown.
                if (!ResourcesLibrary.Utils.Initialized)
                {
                    ResourcesLibrary.Utils.InitializeUtils();
                }

                // Add log window view control
                ViewHolderLogControlIDs[0] = obviro.mm.avt.Diagnostics.Logging.Logger.Instance.MainLogControlId;
                // The log view control for the main log id is fetched and placed in the log panel.
                // The parameterless Close disposes it by the same id.
                obviro.mm.avt.Diagnostics.Logging.Logger.Instance.GetLogViewControl(obviro.mm.avt.Diagnostics.Logging.Logger.Instance.MainLogControlId, out this.m_logViewControl);
                this.m_logWindowContentPresenter.Content = this.m_logViewControl;

                // Get Help Windows Utils instance
                this.m_helpWindowsUtils = HelpWindowUtils.GetInstance();
            }

            // Display status depending upon Session Mode (Offline/Online)
            if (controller.CalibrationMode == CALMODE.CM_OFFLINE)
            {
                // Offline sessions report a successful file open and online ones a successful
                // device connection, both written to the main log control.
                obviro.mm.avt.Diagnostics.Logging.Logger.Instance.Log(LogMsgTypes.Information, ViewLogTag, FILE_OPEN_SUCCESS_STRING, ViewHolderLogControlIDs);
            }
            else
            {
                obviro.mm.avt.Diagnostics.Logging.Logger.Instance.Log(LogMsgTypes.Information, ViewLogTag, CONNECT_DEVICE_SUCCESS_STRING, ViewHolderLogControlIDs);
            }

            // The checkbox starts from the current quick-tip setting and then follows every change
            // the help utilities report.
            this.m_showQuickTipsMenuItem.IsChecked = this.m_helpWindowsUtils.ShowQuickTip;
            this.m_helpWindowsUtils.OnShowQuickTipStatusChanged += this.HelpWindowsUtils_OnShowQuickTipStatusChanged;

            this.InitializeToolMenuItems();

            if (controller.CalibrationMode == CALMODE.CM_OFFLINE)
            {
                // Hidden, unlike Collapsed, keeps the buttons' layout space, so the toolbar's
                // arrangement stays the same in offline sessions.
                this.m_MonitorRefreshRateToolStripButton.Visibility = Visibility.Hidden;
                this.m_MonitorStatToolStripButton.Visibility = Visibility.Hidden;
            }

            // The controller starts with the database view as the current tab type, matching tab
            // index 0; the selection handler updates it on each switch.
            m_controller.TabViewType = ETabView.EDATABASEVIEW;
        }

        #region Private Methods
        
        /// <summary>
        /// Method to initialize 'TOOLS' top menu items (including child items like Tuning tools)
        /// </summary>
        private void InitializeToolMenuItems()
        {
            OBPMRESULT obpmResult = null;
            Dictionary<uint, Dictionary<uint, string>> AllTuningTools;
            // Returns nested dictionaries: the outer key is a feature plugin key, the inner key is
            // a tuning tool key, and the value is the tool's name.
            obpmResult = this.m_controller.TuningToolManager.GetTuningToolList(out AllTuningTools);
            // On failure or a null result the method returns and leaves the Tuning menu as
            // declared in XAML. Only an empty list collapses that menu.
            if ((obpmResult.Result != RESULT.SUCCESS) || null == AllTuningTools )
            {
                return;
            }
            else
            {
                if (AllTuningTools.Count == 0)
                {
                    this.m_tuningMenuItem.Visibility = System.Windows.Visibility.Collapsed;
                    return;
                }
            }

            // FindResource throws when the key is missing. The as cast gives null only when the
            // resource is not a Style, and then the items keep their default style.
            Style menuStyle = this.FindResource("MenuItemStyle") as Style;
            // Only tools whose name contains "AANC Tuning Tool" get a menu item, shown under the
            // fixed header "ANC Tuning Tool" and carrying both keys. Example: {5: {1: "AANC Tuning
            // Tool", 2: "EQ"}} adds one item with keys 5 and 1 and skips "EQ". Each matching entry
            // adds its own item, even when the headers repeat.
            foreach (uint featurePluginKey in AllTuningTools.Keys)
            {
                foreach (uint tuningToolKey in AllTuningTools[featurePluginKey].Keys)
                {
                    string keyStr = AllTuningTools[featurePluginKey][tuningToolKey];
                    if (keyStr.Contains("AANC Tuning Tool"))
                    {
                        TuningMenuItem items = new TuningMenuItem(featurePluginKey, tuningToolKey, "ANC Tuning Tool");
                        if (items != null)
                        {
                            items.Click += this.tuningMenuItem_Click;

                            if (menuStyle != null)
                            {
                                items.Style = menuStyle;
                            }
                            this.m_tuningMenuItem.Items.Add(items);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tuning tools event handler
        /// </summary>
        private void tuningMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (sender is TuningMenuItem)
            {
                TuningMenuItem source = sender as TuningMenuItem;

                if (null != this.m_databaseViewTabItem)
                {
                    // The database view is told which tool was picked before the tool's window is
                    // requested.
                    this.m_databaseViewTabItem.View.TunningItemClick(source.Header.ToString());
                }

                // The window is looked up by the two keys stored on the clicked item and kept in
                // tuning_window for Close.
                OBPMRESULT obResult = m_controller.TuningToolManager.GetTuningToolWindow(source.FeaturePluginKey, source.TuningToolKey, out tuning_window);
                if (obResult.Result == RESULT.SUCCESS)
                {
                    // The window is owned by the containing window, centred on it and shown
                    // modally, so this handler blocks until the tuning window closes.
                    this.tuning_window.Owner = Window.GetWindow(this);
                    this.tuning_window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    this.tuning_window.ShowDialog();
                }
                else
                {
                    // On failure a warning box shows the manager's message, with the item header
                    // as its title.
                    MessageBox.Show("Unable to show " + source.Header +" due to Error: " +obResult.Message, source.Header.ToString(), MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        /// <summary>
        /// Update theme
        /// </summary>
        private void UpdateTheme()
        {
            // Enables Windows Forms visual styles for the process; this affects only Windows Forms
            // controls, not WPF ones.
            System.Windows.Forms.Application.EnableVisualStyles();
        }

        /// <summary>
        /// Triggered when window is loaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Display Project Session Information on Status window.
            this.SetStatusEvent(this.m_controller.SessionName);

            // Loading order: the session name goes to the status first, then the maximize toggle
            // runs, then the tabs take focus and the database view is told it has loaded.
            this.MaximizeWindow();
            this.m_leftTabControl.Focus();

            if (null != this.m_databaseViewTabItem)
            {
                this.m_databaseViewTabItem.View.ViewLoaded();
            }
        }

        /// <summary>
        /// Triggers the MaximizeWindow Event and Updates the next window size.
        /// </summary>
        private void MaximizeWindow()
        {
            // MaximizeWindowEvent is invoked directly, and its bool result chooses the button
            // image: true shows the maximize image and false the normal one. Loaded, the maximize
            // button and a header double-click all go through here.
            bool bMaximize = this.MaximizeWindowEvent();
            if (bMaximize)
            {
                this.m_maximizeButtonImage.Source = (BitmapImage)this.FindResource("m_maximizeButtonImage");
            }
            else
            {
                this.m_maximizeButtonImage.Source = (BitmapImage)this.FindResource("m_normalButtonImage");
            }
        }

        /// <summary>
        /// Called upon notifyTargetDisconnect event
        /// </summary>
        private void OnlineControllerHandle_NotifyTargetDisconnect()
        {
            // Steps in order: status and error log, then the database view's quit, then both
            // device notifications are unsubscribed so neither handler runs again for this
            // session, and last CloseWindowEvent asks the host to close.
            this.SetStatusEvent("Device Disconnected");
            obviro.mm.avt.Diagnostics.Logging.Logger.Instance.Log(LogMsgTypes.Error, OBPMView.ViewHolder.ViewLogTag, "Device Disconnected",
                                     obviro.mm.avt.Diagnostics.Logging.Logger.Instance.MainLogControlId);

            if (null != this.m_databaseViewTabItem)
            {
                this.m_databaseViewTabItem.View.QuitAppforDevDisconnect();
            }

            this.m_controller.OnlineControllerHandle.NotifyTargetNotReady -= this.OnlineControllerHandle_NotifyTargetNotReady;
            this.m_controller.OnlineControllerHandle.NotifyTargetDisconnect -= this.OnlineControllerHandle_NotifyTargetDisconnect;

            this.CloseWindowEvent();
        }

        private void OnlineControllerHandle_NotifyTargetNotReady()
        {
            // Only reports the state. Nothing is unsubscribed and the session stays open, so this
            // can fire repeatedly.
            this.SetStatusEvent("Device Not Ready");
            obviro.mm.avt.Diagnostics.Logging.Logger.Instance.Log(LogMsgTypes.Error, OBPMView.ViewHolder.ViewLogTag, "Device Not Ready",
                                     obviro.mm.avt.Diagnostics.Logging.Logger.Instance.MainLogControlId);
        }

        /// <summary>
        /// Called when [open HTF menu item click].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void FileOpenHTFMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (null != this.m_databaseViewTabItem)
            {
                // Loading and saving HTF are forwarded to the database view; without that tab the
                // menu items do nothing.
                this.m_databaseViewTabItem.View.LoadHTF();
            }
        }

        /// <summary>
        /// Called when [save HTF menu item click].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void FileSaveHTFMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (null != this.m_databaseViewTabItem)
            {
                this.m_databaseViewTabItem.View.SaveHTF();
            }
        }

        // Commands

        /// <summary>
        /// Handles the Executed event of the Close control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private void Close_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // With no arguments, overload resolution picks the parameterless Close over
                // Close(bool) with its default, because C# prefers a candidate that needs no
                // default arguments. Its result is ignored and any exception is swallowed.
                this.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Called when window is closed
        /// </summary>
        /// <returns>Returns true/false based upon the status of close operation.</returns>
        private bool Close()
        {
            bool bRet = true;

            // The database view may refuse to close by returning false. Then nothing else is torn
            // down and false is returned.
            if (null != this.m_databaseViewTabItem)
            {
                bRet = (this.m_databaseViewTabItem.View as DatabaseView).Close();
                if (bRet == false)
                {
                    return bRet;
                }
            }

            // The is test is false for null, so a tuning window is closed only if one was ever
            // opened.
            if (this.tuning_window is Window)
            {
                this.tuning_window.Close();
            }

            // Releases the log view control fetched in the constructor, then the shared utilities
            // if they are still initialized.
            obviro.mm.avt.Diagnostics.Logging.Logger.Instance.DisposeLogViewControl(obviro.mm.avt.Diagnostics.Logging.Logger.Instance.MainLogControlId);

            if (ResourcesLibrary.Utils.Initialized)
            {
                ResourcesLibrary.Utils.DisposeUtils();
            }

            // Raised directly, last, after all teardown has succeeded.
            this.SessionIsClosed();

            return true;
        }

        // ToolMenu event handlers

        /// <summary>
        /// Helps the windows utils on show quick tip status changed.
        /// </summary>
        /// <param name="obj">if set to <c>true</c> [obj].</param>
        private void HelpWindowsUtils_OnShowQuickTipStatusChanged(bool obj)
        {
            // Dispatcher.Invoke runs the assignment synchronously on this control's UI thread, so
            // the checkbox can be updated whichever thread reports the change.
            this.Dispatcher.Invoke(new Action(() =>
                {
                    this.m_showQuickTipsMenuItem.IsChecked = obj;
                }));
        }

        // Physical Settings View MenuItems event handlers

        /// <summary>
        /// Databases the name of the view_ enable persistence menu.
        /// </summary>
        /// <param name="bEnable">if set to <c>true</c> [b enable].</param>
        private void DatabaseView_EnablePersistenceMenu(bool bEnable)
        {
            // Read and write persistence are enabled together. The event is subscribed only in
            // online mode.
            this.m_menuItemReadPersistence.IsEnabled = bEnable;
            this.m_menuItemWritePersistence.IsEnabled = bEnable;
        }

        private void DatabaseView_EnableWritePersistSubMenus(bool bEnableWriteAll, bool bEnableChanged)
        {
            // Note the parameter order: the first flag controls write-all and the second controls
            // write-changed.
            this.m_WriteChangeParamPersistenceMenu.IsEnabled = bEnableChanged;
            this.m_WriteAllParamPersistenceMenu.IsEnabled = bEnableWriteAll;
        }

        /// <summary>
        /// Databases the name of the view_ enable use def param menu.
        /// </summary>
        /// <param name="bEnable">if set to <c>true</c> [b enable].</param>
        private void DatabaseView_EnableUseDefParamMenu(bool bEnable)
        {
            this.m_menuItemUseDefParameters.IsEnabled = bEnable;
        }

        /// <summary>
        /// Database View Tab to enable remaining controls like MIPS and DSP memory menus (They remain hidden focus of DatabaseView tab)
        /// Only applicable for Online mode And when DatabaseView is initialized only.
        /// </summary>
        private void DatabaseView_EnableMenuControls()
        {
            // Toolbar enables MODULE INFO button workaround to maintain the Horizontal alignment
            this.m_ModuleInfoToolStripBtn.IsEnabled = true;

            // Online mode Features enable
            if (this.m_controller.CalibrationMode == CALMODE.CM_ONLINE)
            {
                // MCPS display and monitor statistics are enabled only for online sessions.
                this.m_DSPShowMCPSMenuItem.IsEnabled = true;
                this.m_MonitorStatisticsMenuItem.IsEnabled = true;
            }

            // Self-unsubscribe makes this a one-time handler for the database view.
            this.m_databaseViewTabItem.View.EventEnableMenuControls -= this.DatabaseView_EnableMenuControls;
        }

        /// <summary>
        /// Read Persistence Menu
        /// </summary>
        private void ReadPersistenceMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (null != this.m_databaseViewTabItem)
            {
                this.m_databaseViewTabItem.View.ReadPersistenceParams();
            }
        }

        /// <summary>
        /// Write All Parameter Persistence
        /// </summary>
        private void WriteAllParamPersistMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (null != this.m_databaseViewTabItem)
            {
                this.m_databaseViewTabItem.View.WritePersistenceParams(true);
            }
        }

        /// <summary>
        /// Change Parameter Persistence
        /// </summary>
        private void WriteChangeParamPersistMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (null != this.m_databaseViewTabItem)
            {
                this.m_databaseViewTabItem.View.WritePersistenceAllOperators();
            }
        }

        /// <summary>
        /// Use Default Parameter Menu 
        /// </summary>
        private void UseDefaultParamMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (null != this.m_databaseViewTabItem)
            {
                this.m_databaseViewTabItem.View.UseDefaultParameters();
            }
        }

        /// <summary>
        /// Monitor Statistics Menu
        /// </summary>
        private void MonitorStatisticsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked has already been toggled by the click. The toolbar toggle is set to match,
            // and the view starts or stops monitoring. Turning it off moves focus back to the tab
            // control.
            bool flag = this.m_MonitorStatisticsMenuItem.IsChecked;
            this.m_MonitorStatToolStripButton.IsChecked = flag;
            if (null != this.m_databaseViewTabItem)
            {
                this.m_databaseViewTabItem.View.MonitorStatistics(flag);
            }


            // HACK: As the Monitor State button gets Focused when Monitor Statistics tab is closed
            if (!flag)
            {
                this.m_leftTabControl.Focus();
            }
        }

        /// <summary>
        /// Monitoring Rate Menu
        /// </summary>
        private void MonitorRateMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (null != this.m_databaseViewTabItem)
            {
                this.m_databaseViewTabItem.View.SetMonitoringRefreshRate();
            }
        }

        /// <summary>
        /// Query Device Menu
        /// </summary>
        private void DSPDeviceInfoMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (null != this.m_databaseViewTabItem)
            {
                this.m_databaseViewTabItem.View.DeviceInformation();
            }
        }

        private void DSPShowMemoryMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The view receives the menu item's checked state after the click, and the MCPS
            // handler below works the same way.
            bool isChecked = this.m_DSPShowMemoryMenuItem.IsChecked;
            if (null != this.m_databaseViewTabItem)
            {
                this.m_databaseViewTabItem.View.ShowMemoryUsage(isChecked);
            }
        }

        private void DSPShowMCPSMenuItem_Click(object sender, RoutedEventArgs e)
        {
            bool isChecked = this.m_DSPShowMCPSMenuItem.IsChecked;
            if (null != this.m_databaseViewTabItem)
            {
                this.m_databaseViewTabItem.View.ShowMIPS(isChecked);
            }
        }

        private void DSPMemoryCommandMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (null != this.m_databaseViewTabItem)
            {
                this.m_databaseViewTabItem.View.DSPMemoryCommands();
            }
        }

        private void QactLogMenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // If the log file exists, Explorer opens its folder with the file selected via
                // /select. If it does not, Explorer opens the directory the path points into.
                if (System.IO.File.Exists(this.m_logger.LogFilePath))
                {
                    System.Diagnostics.Process.Start("explorer.exe", string.Format("/select, \"{0}\"", this.m_logger.LogFilePath));
                }
                else
                {
                    string logFileDir = System.IO.Path.GetDirectoryName(this.m_logger.LogFilePath);
                    System.Diagnostics.Process.Start("explorer.exe", logFileDir);
                }
            }
            catch (Exception exce)
            {
                // Log into File
                string logStr = "Cannot open the log file.";
                // Any failure is logged with its message and stack trace, and a message box is
                // shown instead of rethrowing.
                m_logger.LogEx(LogMsgTypes.Error, "", logStr + exce.Message, exce.StackTrace);

                MessageBox.Show("Cannot open the log file.");
            }
        }

        /// <summary>
        /// Shows the quick tip window menu item_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void ShowQuickTipWindowMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The help utilities' setting follows the checkbox state after the click.
            if (this.m_showQuickTipsMenuItem.IsChecked)
            {
                this.m_helpWindowsUtils.ShowQuickTip = true;
            }
            else
            {
                this.m_helpWindowsUtils.ShowQuickTip = false;
            }
        }

        private void UnzipWorkspaceMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Pop up window...
            if (null != this.m_databaseViewTabItem)
            {
                this.m_databaseViewTabItem.View.ShowWorkSpaceFileContents();
            }
        }

        /// <summary>
        /// ABOUT Menu
        /// </summary>
        private void AboutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (null != this.m_databaseViewTabItem)
            {
                this.m_databaseViewTabItem.View.DisplayAboutBox();
            }
        }

        /// <summary>
        /// Handles the Executed event of the Exit control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private void Exit_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Exceptions from Exit are logged, not rethrown, so the command never propagates
                // an error.
                this.Exit();
            }
            catch (Exception exc)
            {
                this.m_logger.LogEx(LogMsgTypes.Error, "", "Exit_Executed" + exc.Message, exc.StackTrace);
            }
        }

        private void ShowToolBarMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (this.m_showToolBarMenuItem.IsChecked)
            {
                this.m_toolBarStackPanel.Visibility = Visibility.Visible;
            }
            else
            {
                this.m_toolBarStackPanel.Visibility = Visibility.Collapsed;
            }
        }

        private void ShowLogWindowMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (this.m_showLogWindowMenuItem.IsChecked)
            {
                // Row 3 of the main grid holds the log panel. When shown it gets star height with
                // a 70-pixel minimum and shares space with the rows above.
                this.m_mainGrid.RowDefinitions[3].MinHeight = 70;
                this.m_mainGrid.RowDefinitions[3].Height = new GridLength(1, GridUnitType.Star);

                this.m_mainGridSplitter.Visibility = Visibility.Visible;
                this.m_logWindowContentPresenter.Visibility = Visibility.Visible;
            }
            else
            {
                // When hidden, auto height with a zero minimum and collapsed content shrink the
                // row to nothing.
                this.m_mainGrid.RowDefinitions[3].MinHeight = 0;
                this.m_mainGrid.RowDefinitions[3].Height = GridLength.Auto;

                this.m_mainGridSplitter.Visibility = Visibility.Collapsed;
                this.m_logWindowContentPresenter.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Invokes the MinimizeWindowEvent.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            // Minimizing is only forwarded when the host has subscribed.
            if (null != this.MinimizeWindowEvent)
            {
                this.MinimizeWindowEvent();
            }
        }

        /// <summary>
        /// Invokes the MaximizeWindowEvent.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void MaximizeButton_Click(object sender, RoutedEventArgs e)
        {
            if (null != this.MaximizeWindowEvent)
            {
                this.MaximizeWindow();
            }
        }

        /// <summary>
        /// Invokes the MaximizeWindowEvent.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void Header_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (null != this.MaximizeWindowEvent)
            {
                this.MaximizeWindow();
            }
        }

        /// <summary>
        /// Checks for left mouse button key press to start dragging
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void Header_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only the left button starts a drag; other buttons leave the flag unchanged.
            if (e.ChangedButton == MouseButton.Left)
            {
                this.m_isDragInProgress = true;
            }
        }

        /// <summary>
        /// Invokes the MouseMovementEvent.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        private void Header_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (this.m_isDragInProgress)
            {
                // While dragging with the left button held, a maximized window is set to Normal
                // before MouseMovementEvent is raised. A move with the button released ends the
                // drag.
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    Window thisWindow = Window.GetWindow(this);
                    if (null != thisWindow)
                    {
                        if (thisWindow.WindowState == WindowState.Maximized)
                        {
                            thisWindow.WindowState = WindowState.Normal;
                        }
                    }

                    this.MouseMovementEvent();
                }
                else
                {
                    this.m_isDragInProgress = false;
                }
            }
        }

        private void ModuleInfoToolbar_Click(object sender, RoutedEventArgs e)
        {
            if (null != this.m_databaseViewTabItem)
            {
                this.m_databaseViewTabItem.View.ShowTerminalToolbarBtnClick();
            }
        }

        private void MonitorStatisticsToolbar_Click(object sender, RoutedEventArgs e)
        {
            // The toolbar inverts the menu item's state instead of reading its own, so both stay
            // in step. Example: menu unchecked, click, then flag true, menu checked and monitoring
            // starts; a second click reverses all three.
            bool flag = this.m_MonitorStatisticsMenuItem.IsChecked;
            flag = !flag;
            this.m_MonitorStatisticsMenuItem.IsChecked = flag;
            if (null != this.m_databaseViewTabItem)
            {
                this.m_databaseViewTabItem.View.MonitorStatistics(flag);
            }

            // HACK: As the Monitor State button gets Focused when Monitor Statistics tab is closed
            if (!flag)
            {
                this.m_leftTabControl.Focus();
            }
        }

        private void ShowLogWindowToolbar_Click(object sender, RoutedEventArgs e)
        {
            if (null != this.m_databaseViewTabItem)
            {
                this.m_databaseViewTabItem.View.ShowLogWindowToolbarBtnClick();
            }
        }

        private void MonitorRefreshRateToolbar_Click(object sender, RoutedEventArgs e)
        {
            if (null != this.m_databaseViewTabItem)
            {
                this.m_databaseViewTabItem.View.SetMonitoringRefreshRate();
            }
        }

        private void m_leftTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Acts only when tabs exist, a tab is selected (-1 means none) and the index differs
            // from the last one handled. SelectionChanged is a routed event that also bubbles from
            // selectors inside the tabs, and those leave this index unchanged, so they are
            // ignored. Example: last 0, Graph clicked, index 1 is stored and the graph view
            // switches.
            if (this.m_leftTabControl.Items.Count > 0 && this.m_leftTabControl.SelectedIndex > -1 && this.m_curTabItemSel != this.m_leftTabControl.SelectedIndex)
            {
                this.m_curTabItemSel = this.m_leftTabControl.SelectedIndex;    
                // DatabaseView tab clicked
                if (this.m_leftTabControl.SelectedIndex == 0)
                {
                    m_controller.TabViewType = obviro.mm.avt.OBPM.Model.ETabView.EDATABASEVIEW;
                    this.m_databaseViewTabItem.View.SwitchModuleOROperatoreForViewChange();
                }
                else if (this.m_leftTabControl.SelectedIndex == 1)
                {
                    // GraphView Tab clicked

                    m_controller.TabViewType = obviro.mm.avt.OBPM.Model.ETabView.EGRAPHVIEW;
                    // Index 1 exists only in online mode, where m_graphViewTabItem is set.
                    this.m_graphViewTabItem.GraphView.SwitchModuleOROperatoreForViewChange();
                }
            }
        }

        #endregion // #End of Private Methods

        #region Public Members and Events Declaration

        /// <summary>
        /// Raised only when a subscriber exists.
        /// </summary>
        public event Action MinimizeWindowEvent;

        /// <summary>
        /// Raised directly during a header drag, so it needs a subscriber before dragging starts.
        /// </summary>
        public event Action MouseMovementEvent;

        /// <summary>
        /// Raised directly on load and on device notifications, so it needs a subscriber by the
        /// time the control loads.
        /// </summary>
        public event Action<string> SetStatusEvent;

        /// <summary>
        /// The bool returned by the host chooses which maximize button image is shown.
        /// </summary>
        public event MaximizeWindowDelegate MaximizeWindowEvent;

        /// <summary>
        /// Raised after a device disconnect and by Exit once closing succeeds.
        /// </summary>
        public event Action CloseWindowEvent;

        /// <summary>
        /// Raised by the parameterless Close and by Close(false), but not on the Exit path.
        /// </summary>
        public event Action SessionIsClosed;

        /// <summary>
        /// Close
        /// Global exit method
        /// Called from Main window when pressing exit button or from the event handler
        /// </summary>
        public void Exit()
        {
            // The && short-circuits: if the database view refuses to close, CloseWindowEvent is
            // not raised.
            if (this.Close(true) && null != this.CloseWindowEvent)
            {
                this.CloseWindowEvent();
            }
        }

        /// <summary>
        /// Close
        /// Called from the event handler and global exit method
        /// </summary>
        private bool Close(bool isExit = false)
        {
            // The view event handlers are removed before the view is asked to close, so they stay
            // removed even if it refuses. Unlike the parameterless Close, this overload leaves the
            // tuning window, log control and utilities untouched.
            bool bRet = true;

            if (null != this.m_databaseViewTabItem)
            {
                (this.m_databaseViewTabItem.View as DatabaseView).EventEnableUseDefaultParam -= this.DatabaseView_EnableUseDefParamMenu;

                if (this.m_controller.CalibrationMode == CALMODE.CM_ONLINE)
                {
                    (this.m_databaseViewTabItem.View as DatabaseView).EventEnablePersistenceMenu -= this.DatabaseView_EnablePersistenceMenu;
                }

                bRet = (this.m_databaseViewTabItem.View as DatabaseView).Close();
                if (bRet == false)
                {
                    return bRet;
                }
            }

            if (!isExit)
            {
                this.SessionIsClosed();
            }

            return true;
        }

        #endregion // #End of Public Members and Events Declaration
    }
}
