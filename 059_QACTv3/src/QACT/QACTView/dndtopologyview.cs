/*
 * Shows the calibration topology as swappable use-case controls and opens calibration windows for
 * the modules in them, in one of two modes fixed by viewContext.CalibrationMode at construction.
 * In offline mode, three prebuilt controls are chosen through a use-case combo box and a device
 * combo box. In CM_RTCRTM mode, one control is built per active COPP/POPP or voice device pair
 * that the online controller reports. A double-click on a node opens or reuses a
 * CalibrationViewWindow filled from base-class payload helpers. That window's Set, Get, BatchCopy
 * and Closing events come back here to write each PID's payload and then redraw the topology
 * block. Combo handlers are detached while their items are rebuilt, and m_calWindowList holds
 * every open window so that tab switches and use-case changes can close them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Remoting.Messaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Xml;

using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.Diagnostics.Logging;
using System.Collections;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using ResourcesLibrary;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using System.Windows.Input;
using obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;
using QACT.QACTView.DnDTopologyViewControls;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.FeaturePlugin;
using System.Windows.Markup;
using QACT.QACTView.DnDTopologyViewControls.Controls;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;
using System.Globalization;

namespace QACT.QACTView
{
    partial class DnDTopologyView : BaseViewWpf, IComponentConnector
    {
        #region Static Members

        //Tag for Logging
        private const string _TAG = "DnDTopologyView";

        /// <summary>
        /// These strings are both the text shown in m_audioUsecaseComboBox and the keys the code
        /// compares SelectedItem.ToString() against. Changing one changes which branch every
        /// use-case comparison takes.
        /// </summary>
        private const string AUDIO_RECORDING_USECASE = "Audio Recording (Tx)";
        private const string AUDIO_PLAYBACK_USECASE  = "Audio Playback (Rx)";
        private const string VOICE_USECASE           = "Voice (Tx & Rx)";
        /// <summary>
        /// Starting prefix for an RTC audio label; it is kept when the device's direction is
        /// neither RX nor TX.
        /// </summary>
        private const string AUDIO_UNKNOWN_USECASE = "Audio Unknown";

        #endregion

        #region Instance Members

        /// <summary>
        /// Set after the first offline Refresh fills the use-case combo; later Refresh calls only
        /// rebuild the device list.
        /// </summary>
        private bool m_isInitialized = false;
        /// <summary>
        /// Flipped by the instance-id button and copied into every use-case control, including RTC
        /// controls created later.
        /// </summary>
        protected bool m_isInstanceIdDisplayed = false;

        /// <summary>
        /// Offline-only controls: they are created in the constructor only when the mode is not
        /// CM_RTCRTM, and remain null in RTC mode.
        /// </summary>
        private IUseCaseUserControl m_audioRecordingUserCtrl;
        private IUseCaseUserControl m_audioPlaybackUserCtrl;
        private IUseCaseUserControl m_voiceUserCtrl;
        /// <summary>
        /// Whichever of the three offline controls is on screen; it is assigned only when
        /// RefreshOfflineView runs with generateComboBoxes true.
        /// </summary>
        private IUseCaseUserControl m_activeUserCtrl;

        /// <summary>
        /// RTC-only list, kept index-aligned with m_rtcUsecaseComboBox items, so the combo's
        /// SelectedIndex picks the control directly. Both are cleared and refilled together in
        /// RefreshRtcUseCaseList.
        /// </summary>
        private List<IUseCaseUserControl> m_rtcUserCtrlList;

        /// <summary>
        /// Preview state that is pushed into the active offline control before each refresh and
        /// into all RTC controls when toggled.
        /// </summary>
        protected bool m_isPreviewWindowDisplayed = true;
        /// <summary>
        /// Last device combo index chosen for each offline use case; -1 means none yet, and the
        /// combo then falls back to the first entry.
        /// </summary>
        private int m_AudioRecordingCurrentIndex = -1;
        private int m_AudioPlaybackCurrentIndex = -1;
        private int m_VoiceCurrentIndex = -1;
        /// <summary>
        /// Every open calibration window; used to reuse a window for the same context and to close
        /// them all when the view closes, switches or rebuilds.
        /// </summary>
        private List<CalibrationViewWindow> m_calWindowList = new List<CalibrationViewWindow>();

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ownerWindow"></param>
        /// <param name="viewContext"></param>
        /// <param name="controller"></param>
        public DnDTopologyView(Window ownerWindow, DBViewContext viewContext, IBaseController controller)
            : base(ownerWindow, viewContext, controller)
        {
            // Named XAML elements such as the panels and combo boxes are only usable after this
            // call.
            InitializeComponent();
            this.m_isPreviewWindowDisplayed = true;

            bool isInstanceIdsSupported = false;
            // The instance-id toggle is shown only when the controller reports support for
            // instance ids.
            controller.GetIsInstanceIdsSupported(out isInstanceIdsSupported);
            if (!isInstanceIdsSupported)
            {
                this.m_instanceIdsToggleBtn.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                this.m_instanceIdsToggleBtn.Visibility = System.Windows.Visibility.Visible;
            }

            // The mode chosen here decides which panel is visible and which controls exist; every
            // later method branches on the same test.
            if (viewContext.CalibrationMode == CALMODE.CM_RTCRTM)
            {
                this.m_rtcUserCtrlList = new List<IUseCaseUserControl>();
                this.m_offlinePanel.Visibility = System.Windows.Visibility.Collapsed;
                this.m_rtcPanel.Visibility = System.Windows.Visibility.Visible;

                // RTC controls are not created here; RefreshRtcUseCaseList builds them once
                // session data is available.
                this.m_rtcUsecaseComboBox.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(m_rtcUsecaseComboBox_SelectionChanged);
            }
            else
            {
                this.m_offlinePanel.Visibility = System.Windows.Visibility.Visible;
                this.m_rtcPanel.Visibility = System.Windows.Visibility.Collapsed;

                // Recording and playback share one control class and differ only by the
                // AUDIO_USECASE value passed in.
                this.m_audioRecordingUserCtrl = new AudioUseCaseCtrl(AUDIO_USECASE.RECORD, this.m_viewContext, controller);
                this.m_audioPlaybackUserCtrl = new AudioUseCaseCtrl(AUDIO_USECASE.PLAYBACK, this.m_viewContext, controller);
                this.m_voiceUserCtrl = new VoiceUseCaseCtrl(this.m_viewContext, controller);

                // All three offline controls route double-clicks, index-sequence lookups and
                // payload requests to the same handlers; which control raised the event is not
                // needed.
                this.m_audioRecordingUserCtrl.OnNodeDoubleClicked += new OnNodeDoubleClickedDelegate(m_UserCtrl_OnNodeDoubleClicked);
                this.m_audioRecordingUserCtrl.OnGetIDIndexSequenceBasedOnIndexType += new GetIDIndexSequenceBasedOnIndexTypeDelegate(UserCtrl_OnGetIDIndexSequenceBasedOnIndexType);
                this.m_audioRecordingUserCtrl.OnGetDataForSelectedModule += new GetDataForSelectedModuleDelegate(UserCtrl_OnGetDataForSelectedModule);

                this.m_audioPlaybackUserCtrl.OnGetIDIndexSequenceBasedOnIndexType += new GetIDIndexSequenceBasedOnIndexTypeDelegate(UserCtrl_OnGetIDIndexSequenceBasedOnIndexType);
                this.m_audioPlaybackUserCtrl.OnGetDataForSelectedModule += new GetDataForSelectedModuleDelegate(UserCtrl_OnGetDataForSelectedModule);
                this.m_audioPlaybackUserCtrl.OnNodeDoubleClicked += new OnNodeDoubleClickedDelegate(m_UserCtrl_OnNodeDoubleClicked);

                this.m_voiceUserCtrl.OnGetIDIndexSequenceBasedOnIndexType += new GetIDIndexSequenceBasedOnIndexTypeDelegate(UserCtrl_OnGetIDIndexSequenceBasedOnIndexType);
                this.m_voiceUserCtrl.OnGetDataForSelectedModule += new GetDataForSelectedModuleDelegate(UserCtrl_OnGetDataForSelectedModule);

                // The device combo handler is also detached and reattached inside
                // RefreshOfflineView while that combo is repopulated.
                this.m_audioUsecaseComboBox.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(m_audioUsecaseComboBox_SelectionChanged);
                this.m_deviceUsecaseComboBox.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(m_deviceUsecaseComboBox_SelectionChanged);

                this.m_voiceUserCtrl.OnNodeDoubleClicked += new OnNodeDoubleClickedDelegate(m_UserCtrl_OnNodeDoubleClicked);                 
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Raised when the user picks an RTC use case, and also when RefreshRtcUseCaseList sets
        /// SelectedIndex after reattaching this handler. The selected item's data refreshes the
        /// control at the same index, that control becomes the view content, and windows not
        /// belonging to it are closed.
        /// </summary>
        private void m_rtcUsecaseComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (sender is ComboBox)
            {
                ComboBox comboBox = (ComboBox)sender;
                this.m_rtcUserCtrlList[comboBox.SelectedIndex].RefreshRtc((ComboBoxItemVal)comboBox.SelectedItem);
                this.m_viewContent.Content = this.m_rtcUserCtrlList[comboBox.SelectedIndex];
                //Clear unwanted Cal windows 
                ClearUnusedCalibrationWindows();
            }
            
        }

        /// <summary>
        /// Single entry point for double-clicks from every use-case control; OnModuleDoubleClick
        /// picks the offline or RTC path.
        /// </summary>
        private void m_UserCtrl_OnNodeDoubleClicked(CalViewDataContext curContext)
        {
            this.OnModuleDoubleClick(curContext);
        }

        /// <summary>
        /// Offline payload request. The three shared fields are read by
        /// GetPayloadForASelectedModule, so they must be assigned before it is called.
        /// </summary>
        private void UserCtrl_OnGetDataForSelectedModule(uint tableId, Dictionary<TABLE_INDEX, uint> selectedIndicesWithoutPid, List<uint> pidList, out Dictionary<uint, byte[]> pid_payload)
        {
            //Update required information for GetData command handling
            m_curTblID = tableId;
            m_allSelectedIndicesWithoutPID = selectedIndicesWithoutPid;
            m_pIDListForSelectedModule = pidList;
            pid_payload = this.GetPayloadForASelectedModule(false);
        }

        /// <summary>
        /// Called when RTC is refreshing and a new TableDetail is created in a UserCtrl.  This call
        /// allows the GetPayLoad of the UserControl to be used.
        /// </summary>
        /// <param name="moduleType"></param>
        /// <param name="selectedIndicesWithoutPid"></param>
        /// <param name="pidList"></param>
        /// <param name="pid_payload"></param>
        private void UserCtrl_OnGetDataRtcForSelectedModule(RTC_MODULE_TYPE moduleType, Dictionary<TABLE_INDEX, uint> selectedIndicesWithoutPid, List<uint> pidList, out Dictionary<uint, byte[]> pid_payload)
        {
            // RTC requests pass the module type, indices and PID list straight through instead of
            // staging them in the shared fields.
            pid_payload = GetPayloadRtcForASelectedModule(moduleType, selectedIndicesWithoutPid, pidList);
        }
         
        /// <summary>
        /// Forwards to the base-class helper so use-case controls can resolve where an index type
        /// sits in a table's index order.
        /// </summary>
        private void UserCtrl_OnGetIDIndexSequenceBasedOnIndexType(uint tableID, TABLE_INDEX indexType, bool isPrimary, out int index)
        {            
            this.GetIDIndexSequenceBasedOnIndexType(tableID, indexType, isPrimary, out index);
        }

        /// <summary>
        /// The table list is re-read first because GetAudioUseCaseList and the offline controls
        /// depend on it. The first offline call fills the use-case combo, whose selection change
        /// then builds the device list. Later calls rebuild the device list in place, and RTC mode
        /// reloads the session data.
        /// </summary>
        public override bool Refresh()
        {
            bool result = true;
            QACTRESULT res = new QACTRESULT();

            this.m_controller.GetTableList(out this.m_curCalDataTblList);

            if (this.m_viewContext.CalibrationMode != CALMODE.CM_RTCRTM)
            {
                if (!this.m_isInitialized)
                {
                    this.InitializeOfflineView();
                    this.m_isInitialized = true;
                }
                else
                {
                    this.RefreshOfflineView(true);
                }                
            }
            else
            {
                this.RefreshRtc();
            }            

            // result is never changed, so this overload reports true on every path.
            return result;
        }

        /// <summary>
        /// The session data argument is not read. In offline mode RefreshRtc does nothing and
        /// returns true.
        /// </summary>
        public override bool Refresh(XmlNode sessionData)
        {
            return this.RefreshRtc();
        }

        private void InitializeOfflineView()
        {
            // The combo is rebuilt from scratch, so entries reflect only the tables currently
            // loaded.
            List<string> useCaseList = this.GetAudioUseCaseList();

            this.m_audioUsecaseComboBox.Items.Clear();
            foreach (string usecase in useCaseList)
            {
                this.m_audioUsecaseComboBox.Items.Add(usecase);
            }
            // Selecting the first entry raises m_audioUsecaseComboBox_SelectionChanged, which
            // performs the first device-combo build.
            this.m_audioUsecaseComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Measures text in the control's own font family, style, weight, stretch and size. Callers
        /// use the width to size a combo box to its longest entry.
        /// </summary>
        public Size MeasureControlTextSize(string text, Control ctrl)
        {
            FormattedText txtMeasurements = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                    new Typeface(ctrl.FontFamily, ctrl.FontStyle, ctrl.FontWeight, ctrl.FontStretch), ctrl.FontSize, Brushes.Black);
            return new Size(txtMeasurements.Width, txtMeasurements.Height);
        }

        /// <summary>
        /// Audio resource selection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_deviceUsecaseComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The device index is remembered per use case. For example, choosing the third device
            // under recording and then switching to playback and back restores the third device.
            string selectedUseCase = m_audioUsecaseComboBox.SelectedItem.ToString();
            //store the current index
            if (selectedUseCase == AUDIO_RECORDING_USECASE)
            {
                this.m_AudioRecordingCurrentIndex = m_deviceUsecaseComboBox.SelectedIndex;
            }
            else if (selectedUseCase == AUDIO_PLAYBACK_USECASE)
            {
                this.m_AudioPlaybackCurrentIndex = m_deviceUsecaseComboBox.SelectedIndex;
            }
            else if (selectedUseCase == VOICE_USECASE)
            {
                this.m_VoiceCurrentIndex = m_deviceUsecaseComboBox.SelectedIndex;
            }

            // A refresh without regenerating combos: the active control is refreshed with the
            // newly selected device item, and open calibration windows are closed.
            if (!RefreshOfflineView())
            {
                    MessageBox.Show("Error refreshing view!", "Error!");
                    return;
            }            
        }

        private void m_audioUsecaseComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // A new use case needs a new device list, a new direction and a new active control, so
            // the combos are regenerated.
            if (!RefreshOfflineView(generateComboBoxes: true))
            {
                MessageBox.Show("Error refreshing view!", "Error!");
                return;
            }            
        }

        /// <summary>
        /// A table with ID 1u or 40u and at least one primary index adds both the recording and
        /// playback entries. A DEVICE_PAIR_BASED table with primary indices adds voice, and the
        /// Contains checks keep each entry single. Order follows the table list: a pair-based table
        /// first and table 1 second gives voice, recording, playback. With no matching tables the
        /// result is empty.
        /// </summary>
        private List<string> GetAudioUseCaseList()
        {
            List<string> usecaseList = new List<string>();

            foreach (CalDataTable tbl in this.m_curCalDataTblList)
            {
                if ((tbl.TableDefinition.TableID == 1u ||
                    tbl.TableDefinition.TableID == 40u) && tbl.PrimaryIndicesList.Count > 0)
                {
                    if (!usecaseList.Contains(AUDIO_RECORDING_USECASE))
                    {
                        usecaseList.Add(AUDIO_RECORDING_USECASE);
                    }

                    if(!usecaseList.Contains(AUDIO_PLAYBACK_USECASE))
                    {
                        usecaseList.Add(AUDIO_PLAYBACK_USECASE);
                    }
                }
                else if (tbl.TableDefinition.Type == TABLE_TYPE.DEVICE_PAIR_BASED && tbl.PrimaryIndicesList.Count > 0)
                {
                    if (!usecaseList.Contains(VOICE_USECASE))
                    {
                        usecaseList.Add(VOICE_USECASE);
                    }
                }
            }

            return usecaseList;
        }

        /// <summary>
        /// Flips the flag and the button text, copies the flag into every control of the current
        /// mode, and then redraws so the ids appear or disappear.
        /// </summary>
        private void m_instanceIdsToggleBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!this.m_isInstanceIdDisplayed)
            {
                this.m_isInstanceIdDisplayed = true;
                this.m_instanceIdsToggleBtn.Content = "Hide Instance Ids";
            }
            else
            {
                this.m_isInstanceIdDisplayed = false;
                this.m_instanceIdsToggleBtn.Content = "Show Instance Ids";
            }

            if (this.m_viewContext.CalibrationMode == CALMODE.CM_RTCRTM)
            {
                foreach (IUseCaseUserControl ctrl in this.m_rtcUserCtrlList)
                {
                    ctrl.IsInstanceIdDisplayed = this.m_isInstanceIdDisplayed;
                }
                // RefreshRtc rebuilds the RTC controls, and each new one copies
                // m_isInstanceIdDisplayed when it is created.
                this.RefreshRtc();
            }
            else
            {
                this.m_audioRecordingUserCtrl.IsInstanceIdDisplayed = this.m_isInstanceIdDisplayed;
                this.m_audioPlaybackUserCtrl.IsInstanceIdDisplayed = this.m_isInstanceIdDisplayed;
                this.m_voiceUserCtrl.IsInstanceIdDisplayed = this.m_isInstanceIdDisplayed;
                // The offline Refresh goes through RefreshOfflineView, which by default also
                // closes the open calibration windows.
                this.Refresh();
            }     
        }

        /// <summary>
        /// Closes all the calibration windows.
        /// </summary>
        /// <returns></returns>
        public override bool Close()
        {
            // Closing each window raises its Closing handler, which may ask whether to set unsaved
            // data first.
            ClearCalibrationWindows();

            return true;
        }

        /// <summary>
        /// Closes all the calibration windows and allows the tab to be switched.
        /// </summary>
        /// <returns></returns>
        public override bool GetViewSwitchStatus()
        {
            // Tab switches close every calibration window the same way Close does, then report
            // that the switch may proceed.
            ClearCalibrationWindows();

            return true;
        }

        /// <summary>
        /// Nothing to refresh when no RTC use case exists. Otherwise the control at the combo's
        /// current index redraws the block for the given context.
        /// </summary>
        private void RefreshRtcTopologyBlock(CalViewDataContext datacontext)
        {
            if (this.m_rtcUserCtrlList.Count == 0)
            {
                return;
            }

            // Shows the wait cursor for the duration of the redraw, then restores the default.
            Mouse.OverrideCursor = Cursors.Wait;
            this.m_rtcUserCtrlList[this.m_rtcUsecaseComboBox.SelectedIndex].RefreshRtcTopologyBlock(datacontext);
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// The offline counterpart redraws the block inside whichever control is active.
        /// </summary>
        private void RefreshTopologyBlock(CalViewDataContext datacontext)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            this.m_activeUserCtrl.RefreshTopologyBlock(datacontext);
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Closes calibration windows unless isClearCalViews is false, and returns true early when
        /// only an AMDB file is loaded. With generateComboBoxes it rebuilds the device combo for
        /// the selected use case, restores that use case's remembered device and picks the active
        /// control. It then refreshes the active control with the selected device item. Returns
        /// false only for an unrecognised use case string.
        /// </summary>
        private bool RefreshOfflineView(bool generateComboBoxes = false, bool isClearCalViews = true)
        {
            if (isClearCalViews)
            {
                this.ClearCalibrationWindows();
            }
            bool isOnlyAMDBFileLoaded = false;
            this.m_controller.IsOnlyAMDBFileLoaded(out isOnlyAMDBFileLoaded);
            if (isOnlyAMDBFileLoaded)
            {
                return true;
            }

            if (generateComboBoxes)
            {
                // Detached so that clearing the items, which drops the selection, does not run the
                // device handler; that handler would store -1 as the remembered index and start a
                // nested refresh.
                this.m_deviceUsecaseComboBox.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(m_deviceUsecaseComboBox_SelectionChanged);

                //clears items for repopulating the combo box
                this.m_deviceUsecaseComboBox.Items.Clear();
                this.m_deviceUsecaseComboBox.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(m_deviceUsecaseComboBox_SelectionChanged);

                // The use-case string decides both the device direction filter and the active
                // control below.
                string useCase = this.m_audioUsecaseComboBox.SelectedItem.ToString();

                DIRECTION dir = DIRECTION.UNKNOWN;
                List<DeviceProperties> deviceProperties = new List<DeviceProperties>();
                this.m_controller.GetAllDeviceInfo(out deviceProperties);

                //Retrieve the Global Property Information ---------------               
                GlobalPropertyInfo curGlobalProperty = new GlobalPropertyInfo();
                this.m_controller.GetAllGlobalProperties(out curGlobalProperty);

                // Recording maps to TX and playback to RX; any other string gives BOTH, although
                // the voice branch filters on TX directly.
                if (useCase == AUDIO_RECORDING_USECASE)
                {
                    dir = DIRECTION.TX;
                }
                else if (useCase == AUDIO_PLAYBACK_USECASE)
                {
                    dir = DIRECTION.RX;
                }
                else
                {
                    dir = DIRECTION.BOTH;
                }

                //Sorted on display name as key
                SortedList<string, object> devicecomboboxlist = new SortedList<string, object>();
                double maxWidth = 0;
                if (useCase == AUDIO_RECORDING_USECASE || useCase == AUDIO_PLAYBACK_USECASE)
                {
                    foreach (DeviceProperties device in deviceProperties)
                    {
                        if (device.GetDirection() == dir)
                        {
                            // A device named Mic with ID 5 gives "Mic (5)".
                            string deviceName = string.Format("{0} ({1})", device.GetDeviceName(), device.DeviceId);
                            Dictionary<TABLE_INDEX, uint> selectedIndices = new Dictionary<TABLE_INDEX, uint>();
                            // Recording and playback items carry only the DEVICE index, which the
                            // active control receives when the item is selected.
                            selectedIndices.Add(TABLE_INDEX.DEVICE, device.DeviceId);
                            ComboBoxItemVal deviceVal = new ComboBoxItemVal(deviceName, selectedIndices);
                            devicecomboboxlist.Add(deviceName, deviceVal);
                            var width = this.MeasureControlTextSize(deviceName, this.m_deviceUsecaseComboBox).Width;
                            if (width > maxWidth)
                            {
                                maxWidth = width;
                            }
                        }
                    }
                }
                else if (useCase == VOICE_USECASE)
                {
                    // Voice entries come from TX devices: each paired RX ID that is also in the
                    // device list gives one entry. Paired IDs with no matching device, and a null
                    // pair list, add nothing.
                    foreach (DeviceProperties intf_device in deviceProperties)
                    {
                        if (intf_device.GetDirection() == DIRECTION.TX)
                        {
                            List<uint> rxids = intf_device.GetPairedRxDeviceIds();
                            if (rxids != null)
                            {
                                foreach (uint rxDevId in rxids)
                                {
                                    DeviceProperties rx_port = deviceProperties.Find(x => x.DeviceId == rxDevId);
                                    if (rx_port != null)
                                    {
                                        // Mic (5) paired with Spk (7) gives "Mic (5) & Spk (7)",
                                        // and the item carries DEVICE_TX 5 and DEVICE_RX 7.
                                        string pairName = string.Format("{0} ({1}) & {2} ({3})", intf_device.GetDeviceName(), intf_device.DeviceId, rx_port.GetDeviceName(), rx_port.DeviceId);
                                        Dictionary<TABLE_INDEX, uint> selectedIndices = new Dictionary<TABLE_INDEX, uint>();
                                        selectedIndices.Add(TABLE_INDEX.DEVICE_TX, intf_device.DeviceId);
                                        selectedIndices.Add(TABLE_INDEX.DEVICE_RX, rx_port.DeviceId);
                                        ComboBoxItemVal pairVal = new ComboBoxItemVal(pairName, selectedIndices);
                                        devicecomboboxlist.Add(pairName, pairVal);

                                        var width = this.MeasureControlTextSize(pairName, this.m_deviceUsecaseComboBox).Width;
                                        if (width > maxWidth)
                                        {
                                            maxWidth = width;
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
                else
                {
                    // Logged and reported to the selection handlers, which show an error box; the
                    // combo is left empty.
                    Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unknown use case: " + useCase);
                    return false;
                }

                // Detached while items are added and the selection is restored, so restoring does
                // not overwrite the remembered index or trigger another refresh.
                this.m_deviceUsecaseComboBox.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(m_deviceUsecaseComboBox_SelectionChanged);
                foreach (KeyValuePair<string, object> keypair in devicecomboboxlist)
                {
                    this.m_deviceUsecaseComboBox.Items.Add(keypair.Value);
                }

                    // The combo is widened to the longest measured entry plus 30 units; a longest
                    // entry of 170 gives a width of 200.
                    this.m_deviceUsecaseComboBox.Width = maxWidth + 30; 

                    ///Checking the previous selected index of the device and resetting to same , otherwise resetting to 0
                    int currentIndex = -1;
                    // Picks the remembered index for the current use case; -1 (never chosen) falls
                    // through to index 0.
                    if (useCase == AUDIO_RECORDING_USECASE)
                    {
                        currentIndex = this.m_AudioRecordingCurrentIndex;
                    }
                    else if (useCase == AUDIO_PLAYBACK_USECASE)
                    {
                        currentIndex = this.m_AudioPlaybackCurrentIndex;
                    }
                    else if (useCase == VOICE_USECASE)
                    {
                        currentIndex = this.m_VoiceCurrentIndex;
                    }

                    if (currentIndex >= 0)
                    {
                        this.m_deviceUsecaseComboBox.SelectedIndex = currentIndex;
                    }
                    else
                    {
                        this.m_deviceUsecaseComboBox.SelectedIndex = 0;
                    }
                                       
                    //set back the binding
                    this.m_deviceUsecaseComboBox.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(m_deviceUsecaseComboBox_SelectionChanged);

                    // Get the current active use case control
                    if (this.m_audioUsecaseComboBox.SelectedItem.ToString() == AUDIO_RECORDING_USECASE)
                    {
                        this.m_activeUserCtrl = this.m_audioRecordingUserCtrl;
                    }
                    else if (this.m_audioUsecaseComboBox.SelectedItem.ToString() == AUDIO_PLAYBACK_USECASE)
                    {
                        this.m_activeUserCtrl = this.m_audioPlaybackUserCtrl;
                    }
                    else if (this.m_audioUsecaseComboBox.SelectedItem.ToString() == VOICE_USECASE)
                    {
                        this.m_activeUserCtrl = this.m_voiceUserCtrl;
                    }
                    this.m_viewContent.Content = this.m_activeUserCtrl;                
            }            

            // Reached by both branches, so a call without generateComboBoxes relies on
            // m_activeUserCtrl and the device selection from an earlier regeneration. Preview
            // state is applied before the control refreshes with the selected ComboBoxItemVal.
            Mouse.OverrideCursor = Cursors.Wait;
            this.m_activeUserCtrl.TogglePreviewWindow(this.m_isPreviewWindowDisplayed);
            bool bResult = this.m_activeUserCtrl.Refresh((ComboBoxItemVal)this.m_deviceUsecaseComboBox.SelectedItem);
            Mouse.OverrideCursor = null;

            return true;
        }

        /// <summary>
        /// Works only in CM_RTCRTM mode with an online controller handle; otherwise returns true
        /// without doing anything. Fetches the RTC version and session handles from the target and
        /// rebuilds the use-case list from them.
        /// </summary>
        private bool RefreshRtc()
        {
            if (this.m_viewContext.CalibrationMode == CALMODE.CM_RTCRTM && this.m_controller.OnlineControllerHandle != null)
            {
                TCVersionInfo tcVer;
                RTCSessionHandlesBase temp;
                (this.m_controller.OnlineControllerHandle).GetRtcSessionData(out tcVer, out temp);
                // Either output missing means the target gave no RTC data; this is logged and
                // returns false.
                if (tcVer == null || temp == null)
                {
                    Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unable to get RTC info from target!");
                    return false;
                }
                // Only major version 1 with minor 2 or higher passes: 1.1 and 2.0 are rejected,
                // 1.3 is accepted.
                if (tcVer.Major != 1 || tcVer.Minor < 2)
                {
                    Logger.Instance.Log(LogMsgTypes.Error, _TAG, "RTC Version below 1.2 is not supported");
                    return false;
                }
                IRtcSessionHandle rtcSessionHandle = temp;
                if (rtcSessionHandle == null)
                {
                    Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Unknown RTC data format");
                    return false;
                }

                // Rebuilds the combo entries and their controls from the session's audio and voice
                // handles.
                this.RefreshRtcUseCaseList(rtcSessionHandle);
            }

            return true;
        }

        /// <summary>
        /// Produces the label "prefix : summary" for an audio COPP, along with its direction and
        /// use case. The device ID is used when present, otherwise the topology ID. If the
        /// direction stays UNKNOWN the label is left empty.
        /// </summary>
        private void InitializeRtcAudioCoppData(IAudioRtcCoppInfo coppHandle, out DIRECTION dir, out AUDIO_USECASE audioUsecase, out string audHandleName)
        {
            audHandleName = string.Empty;
            dir = DIRECTION.UNKNOWN;
            audioUsecase = AUDIO_USECASE.UNKNOWN;
            string prefixStr = AUDIO_UNKNOWN_USECASE;

            string uidSummaryStr = string.Empty;

            if (coppHandle.HasDeviceId)
            {
                uidSummaryStr = this.GetAudioRtcInfoUsingDeviceId(coppHandle, ref dir, ref audioUsecase, ref prefixStr);
            }
            else
            {
                uidSummaryStr = this.GetAudioRtcInfoUsingTopologyId(coppHandle, ref dir, ref audioUsecase, ref prefixStr);
            }

            if (dir == DIRECTION.UNKNOWN)
            {
                return;
            }

            // For example, a playback device whose index name is N gives "Audio Playback (Rx) :
            // N".
            audHandleName = string.Format("{0} : {1}", prefixStr, uidSummaryStr);
        }

        /// <summary>
        /// The summary is the DEVICE index name for the COPP's device ID. The direction comes from
        /// that device's properties: RX maps to playback, TX to recording. A missing device list or
        /// device returns the name with direction still UNKNOWN. Any other direction keeps the
        /// "Audio Unknown" prefix while still producing a label.
        /// </summary>
        private string GetAudioRtcInfoUsingDeviceId(IAudioRtcCoppInfo coppHandle, ref DIRECTION dir, ref AUDIO_USECASE audioUsecase, ref string prefixStr)
        {
            uint uid = coppHandle.GetDeviceId().Value;
            string idName;
            this.m_controller.GetIndexName(TABLE_INDEX.DEVICE, uid, out idName);

            List<DeviceProperties> deviceProperties;
            this.m_controller.GetAllDeviceInfo(out deviceProperties);
            if (deviceProperties == null)
            {
                return idName;
            }
            DeviceProperties devProp = deviceProperties.Find(x => x.DeviceId == uid);
            if (devProp == null)
            {
                return idName;
            }

            dir = devProp.GetDirection();
            if (dir == DIRECTION.RX)
            {
                audioUsecase = AUDIO_USECASE.PLAYBACK;
                prefixStr = AUDIO_PLAYBACK_USECASE;
            }
            else if (dir == DIRECTION.TX)
            {
                audioUsecase = AUDIO_USECASE.RECORD;
                prefixStr = AUDIO_RECORDING_USECASE;
            }

            return idName;
        }

        /// <summary>
        /// The topology ID is looked up in the RX COPP area first and then in the TX area, so an ID
        /// defined in both areas is treated as playback. An ID found in neither area is logged and
        /// shown in an error box, and its number is returned with direction UNKNOWN.
        /// </summary>
        private string GetAudioRtcInfoUsingTopologyId(IAudioRtcCoppInfo coppHandle, ref DIRECTION dir, ref AUDIO_USECASE audioUsecase, ref string prefixStr)
        {
            uint? topologyId = coppHandle.GetTopologyId();          
            ITopologyDefinition topologyDef;

            (this.m_controller).GetTopologyDefinition(AREA.AUDIO_COPP_RX, topologyId.Value, out topologyDef);
            if (topologyDef != null)
            {
                audioUsecase = AUDIO_USECASE.PLAYBACK;
                prefixStr = AUDIO_PLAYBACK_USECASE;
                dir = DIRECTION.RX;
            }
            else
            {
                (this.m_controller).GetTopologyDefinition(AREA.AUDIO_COPP_TX, topologyId.Value, out topologyDef);
                if (topologyDef == null)
                {
                    string errMessage = "Invalid Topology Id: " + topologyId.Value;
                    Logger.Instance.Log(LogMsgTypes.Error, "TopologyView", errMessage);
                    MessageBox.Show(errMessage, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return topologyId.ToString();
                }
                audioUsecase = AUDIO_USECASE.RECORD;
                dir = DIRECTION.TX;
                prefixStr = AUDIO_RECORDING_USECASE;
            }
            return topologyDef.TopologyName;
        }

        /// <summary>
        /// Rebuilds the RTC combo and m_rtcUserCtrlList in step: audio entries first, then one
        /// voice entry per active device pair, each adding one combo item and one control in the
        /// same order. With no audio or voice handles, a placeholder message is shown instead.
        /// </summary>
        private void RefreshRtcUseCaseList(IRtcSessionHandle rtcSessionHandle)
        {
            //temporarily unhook it so that it will not hit repeatly
            this.m_rtcUsecaseComboBox.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(m_rtcUsecaseComboBox_SelectionChanged);

            //record the select index first
            int orgSelectedindex = this.m_rtcUsecaseComboBox.SelectedIndex;

            // Both collections are cleared together; any mismatch between combo items and controls
            // would make SelectedIndex pick the wrong control.
            this.m_rtcUsecaseComboBox.Items.Clear();
            this.m_rtcUserCtrlList.Clear();

            IList<IAudioRtcCoppInfo> audioHandles = rtcSessionHandle.GetAllAudioRtcInfoHandles();
            IList<IVoiceRtcPoppInfo> voiceHandles = rtcSessionHandle.GetAllVoiceRtcInfoHandles();

            if ((audioHandles == null || audioHandles.Count == 0) && (voiceHandles == null || voiceHandles.Count == 0))
            {
                this.SetContentForNoActiveUseCase();
                return;
            }


            double maxWidth = 0;
            double tempWidth = 0;           

            if (audioHandles != null && audioHandles.Count > 0)
            {
                //enumrate the audio Copp first
                this.CreateUiForAudioRtcUseCase(audioHandles, ref maxWidth, ref tempWidth);
            }

            if (voiceHandles != null && voiceHandles.Count > 0)
            {
                foreach (IVoiceRtcPoppInfo voiceHandle in voiceHandles)
                {
                    // Each voice handle must be a VoiceRTCPOPPInfoV2; the explicit cast throws
                    // InvalidCastException for any other implementation.
                    VoiceRTCPOPPInfoV2 poppInfo = (VoiceRTCPOPPInfoV2)voiceHandle;

                    foreach (VoiceRTCCOPPHandleInfoV2 coppInfoV2 in poppInfo.VoiceCOPPInfoList)
                    {
                        // One entry per active device pair across every COPP of every POPP.
                        foreach (VoiceRTCDevicePairInfo devicePairInfo in coppInfoV2.ActiveDevicePairInfoList)
                        {
                            string name = string.Empty;
                            // Pairs with device IDs show their DEVICE index names; otherwise the
                            // raw TX and RX numbers are shown, for example "Voice (Tx & Rx) : 3 &
                            // 4 + TX_POPP & RX_POPP".
                            if (devicePairInfo.HasDeviceIDs)
                            {
                                string tx_id_Str, rx_id_Str;
                                this.m_controller.GetIndexName(TABLE_INDEX.DEVICE, devicePairInfo.TX_ID, out tx_id_Str);
                                this.m_controller.GetIndexName(TABLE_INDEX.DEVICE, devicePairInfo.RX_ID, out rx_id_Str);
                                name = string.Format("{0} : {1} & {2} + TX_POPP & RX_POPP", VOICE_USECASE, tx_id_Str, rx_id_Str);
                            }
                            else
                            {
                                name = string.Format("{0} : {1} & {2} + TX_POPP & RX_POPP", VOICE_USECASE, devicePairInfo.TX_ID, devicePairInfo.RX_ID);
                            }
                            // The pair, COPP and POPP travel in the combo item and reach the
                            // control through RefreshRtc when the item is selected.
                            VoiceRtcInfo voiceRtcInfo = new VoiceRtcInfo();
                            voiceRtcInfo.ActiveDevPair = devicePairInfo;
                            voiceRtcInfo.COPPHandle = coppInfoV2;
                            voiceRtcInfo.POPPHandle = poppInfo;

                            ComboBoxItemVal usecaseVal = new ComboBoxItemVal(name, voiceRtcInfo);
                            this.m_rtcUsecaseComboBox.Items.Add(usecaseVal);
                            tempWidth = this.MeasureControlTextSize(name, this.m_rtcUsecaseComboBox).Width;
                            if (tempWidth > maxWidth)
                            {
                                maxWidth = tempWidth;
                            }
                            // Voice RTC controls take the RTC payload, double-click and
                            // index-sequence handlers; audio RTC controls are wired without the
                            // index-sequence handler.
                            VoiceUseCaseCtrl ucCtrl = new VoiceUseCaseCtrl(this.m_viewContext, this.m_controller);
                            ucCtrl.OnGetDataRtcForSelectedModule += new GetDataRtcForSelectedModuleDelegate(this.UserCtrl_OnGetDataRtcForSelectedModule);
                            ucCtrl.OnNodeDoubleClicked += new OnNodeDoubleClickedDelegate(m_UserCtrl_OnNodeDoubleClicked);
                            ucCtrl.OnGetIDIndexSequenceBasedOnIndexType += new GetIDIndexSequenceBasedOnIndexTypeDelegate(UserCtrl_OnGetIDIndexSequenceBasedOnIndexType);
                            ucCtrl.IsInstanceIdDisplayed = this.m_isInstanceIdDisplayed;
                            this.m_rtcUserCtrlList.Add(ucCtrl);
                        }
                    }
                }           
            }            

            //do the binding back
            this.m_rtcUsecaseComboBox.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(m_rtcUsecaseComboBox_SelectionChanged);
            // Sized to the longest entry plus 30 units, as in the offline device combo.
            this.m_rtcUsecaseComboBox.Width = maxWidth + 30;

            //restore previous seletctin index
            if (orgSelectedindex >= 0 && this.m_rtcUsecaseComboBox.Items.Count > orgSelectedindex)
            {
                this.m_rtcUsecaseComboBox.SelectedIndex = orgSelectedindex;
            }
            else
            {
                this.m_rtcUsecaseComboBox.SelectedIndex = 0;
            }            
        }

        /// <summary>
        /// A COPP with no POPP instances still gets one entry, built with a null POPP; otherwise
        /// there is one entry per POPP of that COPP.
        /// </summary>
        private void CreateUiForAudioRtcUseCase(IList<IAudioRtcCoppInfo> audioHandles, ref double maxWidth, ref double tempWidth)
        { 
            foreach (IAudioRtcCoppInfo coppHandle in audioHandles)
            {
                IList<IAudioRtcPoppInfo> poppHandles = coppHandle.GetAllRtcPopInfoInstances();
                if (poppHandles.Count == 0)
                {
                    tempWidth = this.UpdateAudioPoppDataToUi(ref maxWidth, coppHandle, null);
                }
                else
                {
                    //handle audio POPP
                    foreach (IAudioRtcPoppInfo poppHandle in poppHandles)
                    {
                        tempWidth = this.UpdateAudioPoppDataToUi(ref maxWidth, coppHandle, poppHandle);
                    }
                }
            }
        }

        /// <summary>
        /// Adds one RTC audio entry and its control. The label is the COPP label, " + ", and then
        /// the POPP summary: the topology name from the AUDIO_POPP_RX area, the raw topology ID if
        /// no definition exists, or nothing when there is no POPP or ID. Returns the measured width
        /// of this label and raises maxWidth when it is larger.
        /// </summary>
        private double UpdateAudioPoppDataToUi(ref double maxWidth, IAudioRtcCoppInfo coppHandle, IAudioRtcPoppInfo poppHandle)
        {
            double tempWidth;
            string usecaseStr = "";
            string prefixStr = "";
            DIRECTION audioDir = DIRECTION.UNKNOWN;
            AUDIO_USECASE audioUsecase = AUDIO_USECASE.UNKNOWN;
            // The last out argument receives the full "prefix : summary" COPP label, not just the
            // prefix.
            this.InitializeRtcAudioCoppData(coppHandle, out audioDir, out audioUsecase, out prefixStr);


            string poppSummaryStr = string.Empty;
            ITopologyDefinition topologyDef;
            if (poppHandle != null)
            {
                topologyDef = null;

                uint? topologyId = poppHandle.GetTopologyId();

                
                if (topologyId != null)
                {
                    (this.m_controller).GetTopologyDefinition(AREA.AUDIO_POPP_RX, topologyId.Value, out topologyDef);

                    if (topologyDef == null)
                    {
                        poppSummaryStr = topologyId.Value.ToString();
                    }
                    else
                    {
                        poppSummaryStr = topologyDef.TopologyName;
                    }
                }
            }
            // For example, "Audio Playback (Rx) : T + P", or "Audio Playback (Rx) : T + " when no
            // POPP topology is known.
            usecaseStr = string.Format("{0} + {1}", prefixStr, poppSummaryStr);

            AudioRtcInfo audioRtcInfo = new AudioRtcInfo();
            audioRtcInfo.COPPHandle = coppHandle;
            audioRtcInfo.POPPHandle = poppHandle;

            ComboBoxItemVal usecaseVal = new ComboBoxItemVal(usecaseStr, audioRtcInfo);
            this.m_rtcUsecaseComboBox.Items.Add(usecaseVal);
            tempWidth = this.MeasureControlTextSize(usecaseStr, this.m_rtcUsecaseComboBox).Width;
            if (tempWidth > maxWidth)
            {
                maxWidth = tempWidth;
            }
            // The control is built with the use case resolved for this COPP, so recording and
            // playback entries differ.
            AudioUseCaseCtrl ucCtrl = new AudioUseCaseCtrl(audioUsecase, this.m_viewContext, this.m_controller);
            ucCtrl.OnGetDataRtcForSelectedModule += new GetDataRtcForSelectedModuleDelegate(this.UserCtrl_OnGetDataRtcForSelectedModule);
            ucCtrl.OnNodeDoubleClicked += new OnNodeDoubleClickedDelegate(m_UserCtrl_OnNodeDoubleClicked);
            ucCtrl.IsInstanceIdDisplayed = this.m_isInstanceIdDisplayed;

            this.m_rtcUserCtrlList.Add(ucCtrl);

            return tempWidth;
        }

        /// <summary>
        /// Shown when the target reports no audio or voice use case: a fixed 150-unit combo width
        /// and a centred message, with all calibration windows closed.
        /// </summary>
        private void SetContentForNoActiveUseCase()
        {
            this.m_rtcUsecaseComboBox.Width = 150;
            TextBlock tb = new TextBlock();
            tb.FontSize = 14;
            tb.FontWeight = FontWeights.Bold;
            tb.Background = Brushes.LightGoldenrodYellow;
            tb.Text = "No active use case!";
            tb.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            tb.VerticalAlignment = System.Windows.VerticalAlignment.Center;

            this.ClearCalibrationWindows();
            this.m_viewContent.Content = tb;
        }

        /// <summary>
        /// Closes all the calibration windows and clears the window list
        /// </summary>
        private void ClearCalibrationWindows()
        {
            // A copy is iterated because closing a window raises cvForm_Closing, which removes it
            // from m_calWindowList. Enumerating the live list while it changes would throw. The
            // list is then emptied after the loop.
            List<CalibrationViewWindow> calWinList = new List<CalibrationViewWindow>(this.m_calWindowList);
            foreach (CalibrationViewWindow curWin in calWinList)
            {
                curWin.Close();
            }

            this.m_calWindowList.Clear();
        }

        /// <summary>
        /// This checks to see what the current RTC usecase is.  It iterates through all calview windows
        /// and checks to see if they are active.  Inactivate ones are closed and deleted.
        /// </summary>
        private void ClearUnusedCalibrationWindows()
        {
            // Windows are collected first and closed afterwards, because Close runs
            // cvForm_Closing, which edits m_calWindowList. The later Remove does nothing for a
            // window already removed by that handler.
            List<CalibrationViewWindow> deletedWins = new List<CalibrationViewWindow>();
            // Called right after the RTC combo changes, so the control at the new index decides
            // which window contexts still belong to it.
            IUseCaseUserControl currentUsable = this.m_rtcUserCtrlList[this.m_rtcUsecaseComboBox.SelectedIndex];
            bool isActive = false;
            foreach (CalibrationViewWindow curWin in this.m_calWindowList)
            {
                isActive = currentUsable.IsActiveCalView(curWin.Context);
                if (!isActive)
                {
                    deletedWins.Add(curWin);
                }
            }

            foreach (CalibrationViewWindow curWin in deletedWins)
            {
                curWin.Close();
                this.m_calWindowList.Remove(curWin);
            }

        }

        /// <summary>
        /// RTC mode reads payloads from the target; offline mode reads them from the loaded
        /// calibration files.
        /// </summary>
        private bool OnModuleDoubleClick(CalViewDataContext curdataContext)
        {
            if (this.m_viewContext.CalibrationMode == CALMODE.CM_RTCRTM)
            {
                return this.GetDataAndShowCalibrationViewRtc(curdataContext);
            }
            return this.GetDataAndShowCalibrationView(curdataContext);
        }

        /// <summary>
        /// The payload comes from the target for the context's module type, indices and PIDs. If a
        /// window already exists for the same context, its content is replaced, it is brought to
        /// the front, and false is returned. Otherwise a new window is registered, wired to the RTC
        /// set/get handlers, owned by this view's window and shown. Returns false on any failure,
        /// after an error box.
        /// </summary>
        private bool GetDataAndShowCalibrationViewRtc(CalViewDataContext curdataContext)
        {
            ICalViewControl curCalView = null;
            QACTRESULT m_eResult = new QACTRESULT();

            this.m_viewContext.TopologyId = curdataContext.TopologyId;

            this.m_curTopologyId = curdataContext.TopologyId;
            Dictionary<uint, byte[]> mIIDPayload = this.GetPayloadRtcForASelectedModule(curdataContext.RtcModuleType, curdataContext.SelectedIndicesWithoutPID, curdataContext.PIDListForSelectedModule);

            if (mIIDPayload != null)
            {
                ModuleData moduleData = new ModuleData(mIIDPayload);

                m_eResult = this.m_controller.CalibrationViewManager.GetADSPCalibrationView(this.m_viewContext, curdataContext.SelectedIndicesWithoutPID, moduleData, out curCalView);
            }
            else
            {
                // Recording the failure here lets the error box below show a specific message.
                m_eResult.SetResult(RESULT.FAILURE, "Unable to get payloads from DSP!");
            }

            string curModuleName;
            // The context must hold a MODULE index; the dictionary indexer throws
            // KeyNotFoundException if it is absent.
            this.m_controller.GetIndexName(TABLE_INDEX.MODULE, curdataContext.SelectedIndicesWithoutPID[TABLE_INDEX.MODULE], out curModuleName);

            if (m_eResult != null && m_eResult.Result == RESULT.SUCCESS && curCalView != null)
            {
                CalibrationViewWindow curCalViewWindow;
                if (this.IsCalViewAvailble(curdataContext, out curCalViewWindow))
                {
                    curCalViewWindow.m_calViewContent.Content = null;
                    curCalViewWindow.m_calViewContent.Content = curCalView.GetCalibrationView();
                    //This calls Activate to bring the existing window to front, if it already exists
                    curCalViewWindow.Activate();
                    return false;
                }

                // Added to m_calWindowList before it is shown, so reuse checks and closing see it
                // at once.
                CalibrationViewWindow CalView = new CalibrationViewWindow(this.m_viewContext.CalibrationMode, curdataContext);
                this.m_calWindowList.Add(CalView);
                CalView.Title = curModuleName;
                CalView.m_calViewContent.Content = null;
                CalView.m_calViewContent.Content = curCalView.GetCalibrationView();

                CalView.SetDataEvent += cvForm_SetDataEventRtc;
                CalView.GetDataEvent += cvForm_GetDataEventRtc;
                CalView.BatchCopyEvent += cvForm_BatchCopyEvent;
                CalView.Closing += cvForm_Closing;
                // Owned windows stay in front of this view's window and close with it.
                CalView.Owner = Window.GetWindow(this);
                CalView.Show();
            }
            else
            {
                MessageBox.Show("Error: " + m_eResult.Message, "Error!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Offline counterpart. The shared fields are assigned first because
        /// IsCurrentSelectedModuleUnderVolumeTable and both payload helpers read them. Volume-table
        /// modules gather payloads for every volume step; other modules gather one payload per PID.
        /// </summary>
        private bool GetDataAndShowCalibrationView(CalViewDataContext curdataContext)
        {
            this.m_curTblID = curdataContext.TblID;
            this.m_curTopologyId = curdataContext.TopologyId;
            this.m_allSelectedIndicesWithoutPID = curdataContext.SelectedIndicesWithoutPID;
            this.m_pIDListForSelectedModule = curdataContext.PIDListForSelectedModule;            

            ICalViewControl curCalView = null;
            bool isModuleUnderVolumeTable = false, isVolumeTableAudio = false;
            QACTRESULT m_eResult = null;

            this.m_viewContext.TopologyId = this.m_curTopologyId;
            this.IsCurrentSelectedModuleUnderVolumeTable(ref isModuleUnderVolumeTable, ref isVolumeTableAudio);

            if (isModuleUnderVolumeTable)
            {
                //GetAllGlobalProperties
                GlobalPropertyInfo curGlobalProperty = null;
                this.m_controller.GetAllGlobalProperties(out curGlobalProperty);

                if (curGlobalProperty != null)
                {
                    uint[] curUCTypeSteps;
                    // Audio volume tables request every step from 0 to VolumeLevel-1; a
                    // VolumeLevel of 4 gives steps 0, 1, 2, 3.
                    if (isVolumeTableAudio == true)
                    {
                        VolumeLevels audVlmLvl = curGlobalProperty.GetAudioVolumeLevels();
                        curUCTypeSteps = new uint[audVlmLvl.VolumeLevel];
                        for (uint idx = 0; idx < audVlmLvl.VolumeLevel; idx++)
                        {
                            curUCTypeSteps[idx] = idx;
                        }
                    }
                    else
                    {
                        // VOC_VOL_STEP defaults to 0 when the selection has none, so the full
                        // voice level range is used.
                        uint selectedVocVolStep = 0;
                        if (this.m_allSelectedIndicesWithoutPID.ContainsKey(TABLE_INDEX.VOC_VOL_STEP))
                        {
                            selectedVocVolStep = this.m_allSelectedIndicesWithoutPID[TABLE_INDEX.VOC_VOL_STEP];
                        }
                        // A voice volume step of uint.MaxValue reads a single step with that value
                        // instead of the per-level steps.
                        if (selectedVocVolStep == uint.MaxValue)
                        {
                            curUCTypeSteps = new uint[1];
                            curUCTypeSteps[0] = uint.MaxValue;
                        }
                        else
                        {
                            VolumeLevels voiceVlmLvl = curGlobalProperty.GetVoiceVolumeLevels();
                            curUCTypeSteps = new uint[voiceVlmLvl.VolumeLevel];
                            for (uint idx = 0; idx < voiceVlmLvl.VolumeLevel; idx++)
                            {
                                curUCTypeSteps[idx] = idx;
                            }
                        }
                    }
                    //Now iterate through the ACDB file with all the volume steps
                    Dictionary<uint, Dictionary<uint, byte[]>> curUCTypeVolumeStep_PIDs = this.GetPayloadForASelectedVolumeModule(isVolumeTableAudio, curUCTypeSteps);
                    if (curUCTypeVolumeStep_PIDs != null)
                    {
                        VolumeModuleData volModuleData = new VolumeModuleData(curUCTypeVolumeStep_PIDs);
                        m_eResult = this.m_controller.CalibrationViewManager.GetADSPCalibrationView(this.m_viewContext, this.m_allSelectedIndicesWithoutPID, volModuleData, out curCalView);
                    }
                }
            }
            else
            {
                Dictionary<uint, byte[]> mIIDPayload = this.GetPayloadForASelectedModule();

                if (mIIDPayload != null)
                {
                    ModuleData moduleData = new ModuleData(mIIDPayload);

                    m_eResult = this.m_controller.CalibrationViewManager.GetADSPCalibrationView(this.m_viewContext, this.m_allSelectedIndicesWithoutPID, moduleData, out curCalView);
                }
            }

            string curModuleName;
            // As in the RTC path, the selected indices must include MODULE.
            this.m_controller.GetIndexName(TABLE_INDEX.MODULE, curdataContext.SelectedIndicesWithoutPID[TABLE_INDEX.MODULE], out curModuleName);

            // m_eResult is still null when the global properties or the payload could not be read,
            // and the error box then uses its fallback text.
            if (m_eResult != null && m_eResult.Result == RESULT.SUCCESS && curCalView != null)
            {                
                CalibrationViewWindow curCalViewWindow;
                if (this.IsCalViewAvailble(curdataContext, out curCalViewWindow))
                {
                    curCalViewWindow.m_calViewContent.Content = null;
                    curCalViewWindow.m_calViewContent.Content = curCalView.GetCalibrationView();
                    //This calls Activate to bring the existing window to front, if it already exists
                    curCalViewWindow.Activate();
                    return false;
                }

                CalibrationViewWindow CalView = new CalibrationViewWindow(this.m_viewContext.CalibrationMode, curdataContext);
                this.m_calWindowList.Add(CalView);
                CalView.Title = curModuleName;
                CalView.m_calViewContent.Content = null;                
                CalView.m_calViewContent.Content = curCalView.GetCalibrationView();

                // Offline windows use the offline set/get handlers; batch copy and closing are
                // shared with RTC windows.
                CalView.SetDataEvent += cvForm_SetDataEvent;
                CalView.GetDataEvent += cvForm_GetDataEvent;
                CalView.BatchCopyEvent += cvForm_BatchCopyEvent;
                CalView.Closing += cvForm_Closing;
                CalView.Owner = Window.GetWindow(this);
                CalView.Show();                
            }
            else
            {
                string errorMessage = (m_eResult != null) ? m_eResult.Message : "Unable to get calibration data!";
                MessageBox.Show("Error: " + errorMessage, "Error!", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Before the window closes, unsaved edits are offered for setting via the mode's set
        /// method with settingData false. A false result cancels the close and leaves the window
        /// registered. After a successful set on this window, the topology block is redrawn for its
        /// context.
        /// </summary>
        private void cvForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            CalibrationViewWindow curForm = (CalibrationViewWindow)sender;
            CalViewDataContext datacontext = curForm.Context;
            bool isSet = true;
            if (this.m_viewContext.CalibrationMode != CALMODE.CM_RTCRTM)
            {
                isSet = this.SetDataAndUpdateCalibrationView(curForm, false);
            }
            else
            {
                isSet = this.SetDataAndUpdateCalibrationViewRtc(curForm, false);
            }

            if (!isSet)
            {
                e.Cancel = true;
                return;
            }

            if (curForm != null)
            {
                if(this.m_calWindowList.Contains(curForm))
                {
                    this.m_calWindowList.Remove(curForm);
                }                
            }

            // GetSetStatus is true once a set on this window succeeded, which is when the diagram
            // may differ from what was drawn.
            if (curForm.GetSetStatus())
            {
                if (this.m_viewContext.CalibrationMode == CALMODE.CM_RTCRTM)
                {
                    this.RefreshRtcTopologyBlock(datacontext);
                }
                else
                {
                    this.RefreshTopologyBlock(datacontext);
                }
            }

            
        }

        /// <summary>
        /// Unsaved edits are set first, with a prompt; if that returns false the batch copy is not
        /// started. RTC mode re-reads the module payload from the target and passes it with a
        /// one-name list. Offline mode runs the base batch copy, reloads this window's data in
        /// place, and refreshes the device view without closing windows.
        /// </summary>
        private bool cvForm_BatchCopyEvent(CalibrationViewWindow window, bool isRtc)
        {
            if (this.m_viewContext.CalibrationMode == CALMODE.CM_RTCRTM)
            {
                if (this.SetDataAndUpdateCalibrationViewRtc(window, false))
                {
                    Dictionary<uint, byte[]> mIIDPayload = this.GetPayloadRtcForASelectedModule(window.Context.RtcModuleType, window.Context.SelectedIndicesWithoutPID, window.Context.PIDListForSelectedModule);
                    List<string> batchCmdList = new List<string>();
                    string mIIDSummaryName;
                    this.m_controller.GetIndexName(TABLE_INDEX.MODULE, window.Context.SelectedIndicesWithoutPID[TABLE_INDEX.MODULE], out mIIDSummaryName);
                    if (window.Context.SelectedIndicesWithoutPID.ContainsKey(TABLE_INDEX.INSTANCE))
                    {
                        // When INSTANCE is present, its value is appended to the batch entry name.
                        // For example, module name M with value 3 gives "M_3".
                        mIIDSummaryName = mIIDSummaryName + "_" + window.Context.SelectedIndicesWithoutPID[TABLE_INDEX.INSTANCE].ToString();
                    }
                    // The list holds exactly one entry naming this module.
                    batchCmdList.Add(mIIDSummaryName);

                    base.StartBatchcopyRTC(window.Context.SelectedIndicesWithoutPID, window.Context.SelectedIndicesWithoutPID[TABLE_INDEX.MODULE], batchCmdList, mIIDPayload);
                    return true;
                }
                return false;
            }
            else
            {
                if (this.SetDataAndUpdateCalibrationView(window, false))
                {
                    base.StartBatchcopy();
                    // IsCalViewAvailble finds this same window, so its content is replaced and the
                    // method returns false; that result is not checked.
                    this.GetDataAndShowCalibrationView(window.Context);
                    // isClearCalViews is false so the batch-copy window stays open while the view
                    // is refreshed.
                    this.RefreshOfflineView(true, false);
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The window's Get button reloads its own context through the RTC show path, which
        /// replaces the content of the existing window.
        /// </summary>
        private bool cvForm_GetDataEventRtc(CalibrationViewWindow window)
        {
            return this.GetDataAndShowCalibrationViewRtc(window.Context);
        }

        /// <summary>
        /// Invoked from the window's Set button with settingData left true, so no confirmation is
        /// asked.
        /// </summary>
        private bool cvForm_SetDataEventRtc(CalibrationViewWindow window)
        {
            return this.SetDataAndUpdateCalibrationViewRtc(window);
        }

        /// <summary>
        /// Offline Get reloads the existing window's content from the calibration files.
        /// </summary>
        private bool cvForm_GetDataEvent(CalibrationViewWindow window)
        {
            return this.GetDataAndShowCalibrationView(window.Context);
        }

        private bool cvForm_SetDataEvent(CalibrationViewWindow window)
        {
            return this.SetDataAndUpdateCalibrationView(window);
        }

        /// <summary>
        /// Writes a calibration window's edits to the target. Invalid data asks the user: Yes
        /// returns false so the caller keeps the window for fixing, No returns true and sets
        /// nothing. No unsaved data returns true, logging only for an explicit Set. When called on
        /// closing, the user confirms, and a refusal clears all calibration views' edits. Every PID
        /// payload is then written with SetDataRTC. Apart from the invalid-data and null-payload
        /// cases, the result is true.
        /// </summary>
        private bool SetDataAndUpdateCalibrationViewRtc(CalibrationViewWindow window, bool settingData=true)
        {
            try
            {
                CALVIEW_STATUS curCalVwStatus;
                CalViewDataContext datacontext = window.Context;
                //Check calibration view status every time set data clicked
                this.m_controller.CalibrationViewManager.GetCalibrationViewStatus(this.m_viewContext.CalibrationMode, datacontext.SelectedIndicesWithoutPID, out curCalVwStatus);

                if (curCalVwStatus == CALVIEW_STATUS.CVS_INVALID_DATA)
                {
                    string msgString = "Invalid data!";
                    MessageBoxResult msgDialogRes = MessageBox.Show(msgString + "\r\n -- Select 'Yes' to fix it.\r\n -- Select 'No' to ignore. No data will be set.",
                        "There is invalid data!!" + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"), MessageBoxButton.YesNo, MessageBoxImage.Error);
                    // Yes means the user wants to fix the data, so false is returned to keep the
                    // window open.
                    return (msgDialogRes == MessageBoxResult.Yes) ? false : true;
                }

                if (curCalVwStatus != CALVIEW_STATUS.CVS_UNSAVED_DATA)
                {
                    if (settingData)
                    {
                        // The message is logged only for an explicit Set, not for the silent check
                        // made when closing.
                        UpdateLogWindow("Nothing is set since there is no data changed from UI.", LogMsgTypes.Information);
                    }
                    return true;
                }

                bool continueToSetData = false;
                if (!settingData)
                {
                    MessageBoxResult msgDialogRes = MessageBox.Show("Data for this selected module has been modified. \r\nDo you want to set the modified data?",
                        "Warning! " + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"), MessageBoxButton.YesNo);
                    if (msgDialogRes == MessageBoxResult.Yes)
                    {
                        continueToSetData = true;
                    }
                    else
                    {
                        continueToSetData = false;
                        curCalVwStatus = CALVIEW_STATUS.CVS_INITIALIZED;

                        //When user refreshed topology, undo data change, do not need to set data, clear UI modified data.
                        this.m_controller.CalibrationViewManager.ClearAllCalibrationViews();
                    }
                }
                else
                {
                    continueToSetData = true;
                }
                if (!continueToSetData)
                    return true;

                bool retVal = true;
                StringBuilder logMessageBuilder = new StringBuilder();
                IModuleData m_ModuleData = null;
                QACTRESULT result = this.m_controller.CalibrationViewManager.GetModuleData(this.m_viewContext.CalibrationMode, datacontext.SelectedIndicesWithoutPID, out m_ModuleData);
                if (result.Result == RESULT.SUCCESS)
                {
                    Dictionary<uint, byte[]> dictPIDPayload = null;
                    m_ModuleData.GetAllPIDData(out dictPIDPayload);
                    if(dictPIDPayload == null)
                    {
                        MessageBox.Show("Cannot set data for this node. Please check log file for details.",
                        "Error! " + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"), MessageBoxButton.OK, MessageBoxImage.Warning);
                        return false;
                    }
                    // The log line begins with the table ID and each selected index value in
                    // brackets, then one line per PID.
                    logMessageBuilder.Append("Set data for: [" + ConverterUtils.ConvertIDUInt32ToStr(datacontext.TblID) + "]");
                    foreach (uint idxVal in datacontext.SelectedIndicesWithoutPID.Values)
                    {
                        logMessageBuilder.Append("[" + ConverterUtils.ConvertIDUInt32ToStr(idxVal) + "] ");
                    }
                    logMessageBuilder.AppendLine();
                    foreach (uint pid in dictPIDPayload.Keys)
                    {
                        logMessageBuilder.Append("PID: [" + ConverterUtils.ConvertIDUInt32ToStr(pid) + "]: ");
                        // Modify all PIDS respectively
                        Dictionary<TABLE_INDEX, uint> curIndices = new Dictionary<TABLE_INDEX, uint>(datacontext.SelectedIndicesWithoutPID);
                        curIndices.Add(TABLE_INDEX.PARAM, pid);
                        byte[] curPayload = null;
                        if (dictPIDPayload.TryGetValue(pid, out curPayload))
                        {
                            QACTRESULT dummyResult = (this.m_controller.OnlineControllerHandle).SetDataRTC(datacontext.RtcModuleType, curIndices, curPayload);
                            if (dummyResult.Result == RESULT.SUCCESS)
                            {
                                // Payloads under 10000 bytes are logged in hex; larger ones get
                                // only a line break to keep the log short.
                                if (curPayload.Length < 10000)
                                {
                                    logMessageBuilder.Append(ConverterUtils.ConvertBytesToHexString(curPayload) + "\r\n");
                                }
                                else
                                {
                                    logMessageBuilder.Append("\r\n");
                                }
                            }
                            else
                            {
                                // One failed PID marks the whole set as failed, but the remaining
                                // PIDs are still written.
                                retVal = false;
                                logMessageBuilder.Append("Failed to set data.\r\n");
                            }
                        }
                    }
                }
                else
                {
                    retVal = false;
                }
                if (retVal)
                {
                    //Inorder to clear the isModified bool in case of Volume Ctrl module this has to be last function to set.
                    this.m_controller.CalibrationViewManager.SetDataComplete(this.m_viewContext.CalibrationMode, datacontext.SelectedIndicesWithoutPID);
                    UpdateLogWindow("'Set Data' was successful", logMessageBuilder.ToString(), LogMsgTypes.Information);
                    // Read back by cvForm_Closing through GetSetStatus to decide whether to redraw
                    // the topology block.
                    window.SetStatus(true);
                }
                else
                {
                    UpdateLogWindow("'Set Data' was failed", logMessageBuilder.ToString(), LogMsgTypes.Error);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, _TAG, "Failed to set data as Ecnountered Exception = " + ex.Message, ex.StackTrace);
            }
            return true;
        }

        /// <summary>
        /// Offline counterpart, writing through m_controller.SetData with the context's table ID.
        /// The shared fields are set first because IsCurrentSelectedModuleUnderVolumeTable reads
        /// them. Volume-table modules write every volume step's PIDs, with the step placed in the
        /// AUD_VOL_STEP or VOC_VOL_STEP index. After success, the UI persist data is saved before
        /// SetDataComplete. Declining on close here does not clear the calibration views' edits.
        /// </summary>
        private bool SetDataAndUpdateCalibrationView(CalibrationViewWindow window, bool settingData=true)
        {
            try
            {
                CALVIEW_STATUS curCalVwStatus;
                CalViewDataContext datacontext = window.Context;
                this.m_curTblID = datacontext.TblID;
                this.m_curTopologyId = datacontext.TopologyId;
                this.m_allSelectedIndicesWithoutPID = datacontext.SelectedIndicesWithoutPID;
                this.m_pIDListForSelectedModule = datacontext.PIDListForSelectedModule;

                //Check calibration view status every time set data clicked
                this.m_controller.CalibrationViewManager.GetCalibrationViewStatus(this.m_viewContext.CalibrationMode, datacontext.SelectedIndicesWithoutPID, out curCalVwStatus);

                if (curCalVwStatus == CALVIEW_STATUS.CVS_INVALID_DATA)
                {
                    string msgString = "Invalid data!";
                    MessageBoxResult msgDialogRes = MessageBox.Show(msgString + "\r\n -- Select 'Yes' to fix it.\r\n -- Select 'No' to ignore. No data will be set.",
                        "There is invalid data!!" + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"), MessageBoxButton.YesNo, MessageBoxImage.Error);
                    return (msgDialogRes == MessageBoxResult.Yes) ? false : true;
                }

                if (curCalVwStatus != CALVIEW_STATUS.CVS_UNSAVED_DATA)
                {
                    if (settingData)
                    {
                        UpdateLogWindow("Nothing is set since there is no data changed from UI.", LogMsgTypes.Information);
                    }
                    return true;
                }

                bool continueToSetData = false;
                if (!settingData)
                {
                    MessageBoxResult msgDialogRes = MessageBox.Show("Data for this selected module has been modified. \r\nDo you want to set the modified data?",
                        "Warning! " + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"), MessageBoxButton.YesNo);
                    if (msgDialogRes == MessageBoxResult.Yes)
                    {
                        continueToSetData = true;
                    }
                    else
                    {
                        continueToSetData = false;
                        curCalVwStatus = CALVIEW_STATUS.CVS_INITIALIZED;
                    }
                }
                else
                {
                    continueToSetData = true;
                }
                if (!continueToSetData)
                    return true;

                // Modify all PIDS respectively
                bool isModuleUnderVolumeTable = false, isVolumeTableAudio = false;
                this.IsCurrentSelectedModuleUnderVolumeTable(ref isModuleUnderVolumeTable, ref isVolumeTableAudio);

                uint curTblId = datacontext.TblID;

                bool retVal = true;
                StringBuilder logMessageBuilder = new StringBuilder();
                IModuleData m_ModuleData = null;
                QACTRESULT result = this.m_controller.CalibrationViewManager.GetModuleData(this.m_viewContext.CalibrationMode, datacontext.SelectedIndicesWithoutPID, out m_ModuleData);
                if (result.Result == RESULT.SUCCESS)
                {
                    // Non-volume modules: one write per PID, with PARAM added to a copy of the
                    // selected indices.
                    if (isModuleUnderVolumeTable == false)
                    {
                        Dictionary<uint, byte[]> dictPIDPayload = null;
                        m_ModuleData.GetAllPIDData(out dictPIDPayload);
                        if (dictPIDPayload == null)
                        {
                            MessageBox.Show("Cannot set data for this node. Please check log file for details.",
                                "Error! " + DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"), MessageBoxButton.OK, MessageBoxImage.Warning);
                            return false;
                        }
                        logMessageBuilder.Append("Set data for: [" + ConverterUtils.ConvertIDUInt32ToStr(datacontext.TblID) + "]");
                        foreach (uint idxVal in datacontext.SelectedIndicesWithoutPID.Values)
                        {
                            logMessageBuilder.Append("[" + ConverterUtils.ConvertIDUInt32ToStr(idxVal) + "] ");
                        }
                        logMessageBuilder.AppendLine();
                        foreach (uint pid in dictPIDPayload.Keys)
                        {
                            logMessageBuilder.Append("PID: [" + ConverterUtils.ConvertIDUInt32ToStr(pid) + "]: ");
                            // Modify all PIDS respectively
                            Dictionary<TABLE_INDEX, uint> curIndices = new Dictionary<TABLE_INDEX, uint>(datacontext.SelectedIndicesWithoutPID);
                            curIndices.Add(TABLE_INDEX.PARAM, pid);
                            byte[] curPayload = null;
                            if (dictPIDPayload.TryGetValue(pid, out curPayload))
                            {
                                QACTRESULT dummyResult = this.m_controller.SetData(curTblId, new Indices(curIndices), curPayload);
                                if (dummyResult.Result == RESULT.SUCCESS)
                                {
                                    if (curPayload.Length < 10000)
                                    {
                                        logMessageBuilder.Append(ConverterUtils.ConvertBytesToHexString(curPayload) + "\r\n");
                                    }
                                    else
                                    {
                                        logMessageBuilder.Append("\r\n");
                                    }
                                }
                                else
                                {
                                    retVal = false;
                                    logMessageBuilder.Append("Failed to set data.\r\n");
                                }
                            }
                        }
                    }
                    else
                    {
                        // A volume-table module must report IVolumeModuleData; any other module
                        // data counts as a failure.
                        if (m_ModuleData is IVolumeModuleData)
                        {
                            IVolumeModuleData volumeModuleData = (IVolumeModuleData)m_ModuleData;
                            Dictionary<uint, Dictionary<uint, byte[]>> dictUCType_VlmStep_PIDPayload = null;
                            volumeModuleData.GetAllPIDData(out dictUCType_VlmStep_PIDPayload);
                            // Each write covers one step/PID pair; for example, 4 steps with 3
                            // PIDs each give 12 SetData calls.
                            foreach (uint ucTypeStep in dictUCType_VlmStep_PIDPayload.Keys)
                            {
                                Dictionary<uint, byte[]> curVlmStepPIDPayload = dictUCType_VlmStep_PIDPayload[ucTypeStep];
                                foreach (uint curPID in curVlmStepPIDPayload.Keys)
                                {
                                    Dictionary<TABLE_INDEX, uint> curColumnIDIndicesMap = new Dictionary<TABLE_INDEX, uint>(datacontext.SelectedIndicesWithoutPID);
                                    Indices curIndices = new Indices(curColumnIDIndicesMap);
                                    byte[] curPayload = null;
                                    if (curVlmStepPIDPayload.TryGetValue(curPID, out curPayload))
                                    {
                                        curColumnIDIndicesMap.Add(TABLE_INDEX.PARAM, curPID);

                                        if (isVolumeTableAudio == true)
                                        {
                                            // The volume step key replaces the AUD_VOL_STEP (audio) or
                                            // VOC_VOL_STEP (voice) value for each write.
                                            curColumnIDIndicesMap[TABLE_INDEX.AUD_VOL_STEP] = ucTypeStep;
                                        }
                                        else
                                        {
                                            curColumnIDIndicesMap[TABLE_INDEX.VOC_VOL_STEP] = ucTypeStep;
                                        }
                                        QACTRESULT dummyResult = m_controller.SetData(curTblId, curIndices, curPayload);
                                        if (dummyResult.Result != RESULT.SUCCESS)
                                        {
                                            // Volume writes are not added to the log text; only
                                            // the overall success or failure line is reported.
                                            retVal = false;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            retVal = false;
                        }
                    }
                }
                else
                {
                    retVal = false;
                }

                if (retVal)
                {
                    // UI persist data is stored under the selected indices without PARAM. A
                    // failure to store it is only appended to the log and does not change the
                    // outcome.
                    byte[] serializedData = null;
                    m_ModuleData.GetCalViewUIPersistData(out serializedData);
                    if (serializedData != null)
                    {
                        Dictionary<TABLE_INDEX, uint> curIndices = new Dictionary<TABLE_INDEX, uint>(datacontext.SelectedIndicesWithoutPID);

                        Indices curIndexObj = new Indices(curIndices);
                        QACTRESULT dummyResult = this.m_controller.SetCalViewUIPersistData(curTblId, curIndexObj, serializedData);
                        if (dummyResult.Result != RESULT.SUCCESS)
                        {
                            logMessageBuilder.Append("Failed to set UI meta data.");
                        }
                    }
                    //Inorder to clear the isModified bool in case of Volume Ctrl module this has to be last function to set.
                    this.m_controller.CalibrationViewManager.SetDataComplete(this.m_viewContext.CalibrationMode, datacontext.SelectedIndicesWithoutPID);
                    UpdateLogWindow("'Set Data' was successful", logMessageBuilder.ToString(), LogMsgTypes.Information);
                    window.SetStatus(true);
                }
                else
                {
                    UpdateLogWindow("'Set Data' was failed", logMessageBuilder.ToString(), LogMsgTypes.Error);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, _TAG, "Failed to set data as Ecnountered Exception = " + ex.Message, ex.StackTrace);
            }

            return true;
        }

        /// <summary>
        /// GetPayLoadForASelectedModule gets the payload for a volume module
        /// </summary>
        /// <param name="forAudio">true if it is audio module</param>
        /// <param name="allVolumeStepIDs">the List volume steps</param>
        /// <returns> the payload dictionary</returns>
        private Dictionary<uint, Dictionary<uint, byte[]>> GetPayloadForASelectedVolumeModule(Boolean forAudio, uint[] allVolumeStepIDs)
        {
            Dictionary<uint, Dictionary<uint, byte[]>> volumeStepPIDPayload = new Dictionary<uint, Dictionary<uint, byte[]>>();
            // For Volume table PID value is not valid, rather this is volume Step
            foreach (uint volumeStep in allVolumeStepIDs)
            {
                StringBuilder messageLogBuilder = new StringBuilder();
                bool getDataStatus = true;
                messageLogBuilder.Append("Data received for: [" + ConverterUtils.ConvertIDUInt32ToStr(this.m_curTblID) + "]");
                foreach (uint idxVal in this.m_allSelectedIndicesWithoutPID.Values)
                {
                    messageLogBuilder.Append("[" + ConverterUtils.ConvertIDUInt32ToStr(idxVal) + "] ");
                }
                messageLogBuilder.AppendLine();
                foreach (uint pid in this.m_pIDListForSelectedModule)
                {
                    string summaryName = ConverterUtils.ConvertIDUInt32ToStr(pid);
                    messageLogBuilder.Append("PID: [" + summaryName + "]: ");
                    Dictionary<TABLE_INDEX, uint> curColumnIDIndicesMap = new Dictionary<TABLE_INDEX, uint>(this.m_allSelectedIndicesWithoutPID);
                    curColumnIDIndicesMap.Add(TABLE_INDEX.PARAM, pid);

                    if (forAudio == true)
                    {
                        // For volume tables the step is written into AUD_VOL_STEP (audio) or VOC_VOL_STEP
                        // (voice) of each request.
                        curColumnIDIndicesMap[TABLE_INDEX.AUD_VOL_STEP] = volumeStep;
                    }
                    else
                    {
                        curColumnIDIndicesMap[TABLE_INDEX.VOC_VOL_STEP] = volumeStep;
                    }

                    Indices curcompleteIndices = new Indices(curColumnIDIndicesMap);
                    byte[] byteArray = null;
                    QACTRESULT curResult = this.m_controller.GetData(this.m_curTblID, curcompleteIndices, out byteArray);
                    if (curResult.Result == RESULT.SUCCESS)
                    {
                        if (!volumeStepPIDPayload.ContainsKey(volumeStep))
                        {
                            volumeStepPIDPayload.Add(volumeStep, new Dictionary<uint, byte[]>());
                        }
                        volumeStepPIDPayload[volumeStep].Add(pid, byteArray);
                        if (byteArray.Length < 10000)
                        {
                            messageLogBuilder.Append(ConverterUtils.ConvertBytesToHexString(byteArray) + "\r\n");
                        }
                        else
                        {
                            messageLogBuilder.Append("\r\n");
                        }
                    }
                    else
                    {
                        getDataStatus = false;
                        messageLogBuilder.Append("No data received.\r\n");
                    }
                }
                if (getDataStatus)
                {
                    UpdateLogWindow("'Get Data' was successful", messageLogBuilder.ToString(), LogMsgTypes.Information);
                }
                else
                {
                    // A failed step is still logged at Information level, with "No data received."
                    // beside each PID that failed.
                    UpdateLogWindow("'Get Data' was failed", messageLogBuilder.ToString(), LogMsgTypes.Information);
                }
            }

            return volumeStepPIDPayload;
        }

        /// <summary>
        /// A linear search of the open windows. Each stored context decides through isExists, for
        /// the current mode, whether it matches; the first match is returned.
        /// </summary>
        private bool IsCalViewAvailble(CalViewDataContext curdataContext, out CalibrationViewWindow curCalview)
        {
            foreach (CalibrationViewWindow curCalViewWindow in this.m_calWindowList)
            {
                CalViewDataContext calView_context = curCalViewWindow.Context;
                if (calView_context.isExists(this.m_viewContext.CalibrationMode, curdataContext))
                {
                    curCalview = curCalViewWindow;
                    return true;
                }
            }
            curCalview = null;
            return false;
        }

        private void m_rtcRefreshBtn_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Flips the preview flag and the button text. RTC mode pushes the flag to every RTC
        /// control; offline mode pushes it only to the active control, and the others receive it at
        /// their next RefreshOfflineView.
        /// </summary>
        private void m_toggleShowPreview_Click(object sender, RoutedEventArgs e)
        {
            if (this.m_isPreviewWindowDisplayed)
            {
                this.m_isPreviewWindowDisplayed = false;
                this.m_toggleShowPreview.Content = "Show Preview";
            }
            else
            {
                this.m_isPreviewWindowDisplayed = true;
                this.m_toggleShowPreview.Content = "Hide Preview";
            }

            if (this.m_viewContext.CalibrationMode == CALMODE.CM_RTCRTM)
            {
                if (this.m_rtcUserCtrlList != null)
                {
                    foreach (IUseCaseUserControl usrCtrl in this.m_rtcUserCtrlList)
                    {
                        usrCtrl.TogglePreviewWindow(this.m_isPreviewWindowDisplayed);
                    }
                }
            }
            else if (this.m_activeUserCtrl != null)
            {
                this.m_activeUserCtrl.TogglePreviewWindow(this.m_isPreviewWindowDisplayed);
            }
        }

        /// <summary>
        /// Both refresh buttons call the same Refresh, which branches on the calibration mode, and
        /// show a wait cursor while it runs.
        /// </summary>
        private void m_refreshOfflineBtn_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            this.Refresh();
            System.Windows.Input.Mouse.OverrideCursor = null;
        }

        private void m_refreshRtcBtn_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            this.Refresh();
            System.Windows.Input.Mouse.OverrideCursor = null;
        }
        #endregion
    }
}
