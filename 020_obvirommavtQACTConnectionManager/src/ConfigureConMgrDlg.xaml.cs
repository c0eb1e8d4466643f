/*
 * Runs a modal WPF dialog with two tabs: one edits connection plugin settings, the other lists
 * connected devices for the user to pick from. It also has a button that writes an image file to a
 * device through the WHS plugin. The constructor turns the incoming XML into plugin configuration
 * objects, wraps each in a view model bound through DataContext, and selects the starting tab from
 * the mode. Refresh writes the view model settings back to XML, passes them to the
 * OnRefreshDeviceList subscriber and loads the returned devices into ConnectedDeviceListViewModel.
 * Connect passes the device kept by the selection handler to OnConnectToDevice and closes the
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml;
using Microsoft.Win32;
using System.IO;
using System.Windows.Media;
using System.Windows.Input;

using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;
using obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin;

namespace obviro.mm.avt.QACT.ConnectionManager
{
    /// <summary>
    /// Interaction logic for ConfigureConMgrDlg.xaml
    /// </summary>
    internal partial class ConfigureConMgrDlg : Window
    {
        #region Constants
        private const string LOGTAG = "ConnectionManagerDlg";
        #endregion Constants

        #region Public types
        /// <summary>
        /// The subscriber receives the serialized plugin configuration XML and returns the devices
        /// it found plus a warning text that may be empty. mBtnRefresh_Click treats a null list as
        /// a failed query.
        /// </summary>
        public delegate void RefreshDeviceListDelegate(string strConfiguration, out List<IConnectedDeviceInfo> lstConnectedDevices, out string strWarning);
        public delegate void ConnectToDeviceDelegate(IConnectedDeviceInfo selectedDeviceToConnect);
        /// <summary>
        /// DM_CONFIG makes the constructor select the configuration tab and DM_DEVICE_LIST the
        /// connected devices tab.
        /// </summary>
        public enum DialogMode { DM_CONFIG, DM_DEVICE_LIST }
        #endregion Public types

        #region Events
        public event RefreshDeviceListDelegate OnRefreshDeviceList = null;
        public event ConnectToDeviceDelegate OnConnectToDevice;
        #endregion Events

        #region Properties
        /// <summary>
        /// These view models are reached by the XAML bindings because InitializeViewModel sets
        /// DataContext to the dialog itself.
        /// </summary>
        public ConnectedDeviceListViewModel ConnectedDeviceListViewModelInst { get; private set; }
        public MSMPluginConfigViewModel MSMPluginConfigViewModelInst { get; private set; }
        public WHSPluginConfigViewModel WHSPluginConfigViewModelInst { get; private set; }
        public KymeraPluginConfigViewModel KymeraPluginConfigViewModelInst { get; private set; }
        #endregion Properties

        #region Overridden methods
        /// <summary>
        /// The connection configuration is an XML string, and the device list and warning come from
        /// the caller's earlier query. The warning box appears while the dialog is being built,
        /// before it is shown.
        /// </summary>
        public ConfigureConMgrDlg(DialogMode mode, 
                                    string connectionConfiguration, 
                                    List<IConnectedDeviceInfo> connectedDeviceInfoList, string strWarningMsg)
        {
            InitializeComponent();

            //Deserialize the connection configuration
            List<IPluginConfiguration> lstPluginConfigurations = null;
            // A failed parse or a null result falls back to an empty list. Each Find in
            // InitializeViewModel then yields null, and every plugin view model is built from null
            // instead of the dialog aborting.
            bool bSuccess = ConnectionManager.DeserializeConfigurationFromXML(connectionConfiguration, out lstPluginConfigurations);
            if (!bSuccess || lstPluginConfigurations == null)
                lstPluginConfigurations = new List<IPluginConfiguration>();

            //Init viewmodels
            InitializeViewModel(connectedDeviceInfoList, lstPluginConfigurations);

            //Select tab according to invocation mode
            if (mode == DialogMode.DM_CONFIG)
            {
                tabConfiguration.IsSelected = true;
            }
            else if (mode == DialogMode.DM_DEVICE_LIST)
            {
                tabConnectedDevices.IsSelected = true;
            }

            // The main window becomes the owner, so the dialog centers over it.
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.Owner = Application.Current.MainWindow;

            //Show MSM simulation controls only when the view model allows it
            if (MSMPluginConfigViewModelInst.ShowMSMSimulationConfig)
            {
                // In each branch the simulation controls and the label take opposite visibility.
                // Hidden still reserves layout space, so the tab layout does not shift between the
                // two cases.
                btSimFolderSelect.Visibility = Visibility.Visible;
                tbSimFolderPath.Visibility = Visibility.Visible;
                cbEnableSimulation.Visibility = Visibility.Visible;
                cbEnableRecording.Visibility = Visibility.Visible;
                lblMSMPluginConfig.Visibility = Visibility.Hidden;
            }
            else
            {
                btSimFolderSelect.Visibility = Visibility.Hidden;
                tbSimFolderPath.Visibility = Visibility.Hidden;
                cbEnableSimulation.Visibility = Visibility.Hidden;
                cbEnableRecording.Visibility = Visibility.Hidden;
                lblMSMPluginConfig.Visibility = Visibility.Visible;
            }

            //Show connection warning message, if available
            if (strWarningMsg != null && strWarningMsg.Trim().Length > 0)
            {
                MessageBox.Show(strWarningMsg, "Connection Manager", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
            }
        }
        #endregion Overridden methods


        #region Private methods
        /// <summary>
        /// Find compares exact runtime types, so a subclass of a configuration type is not matched.
        /// When several entries share a type, the first one wins. When none exists, the cast of
        /// null passes null to the view model constructor.
        /// </summary>
        private void InitializeViewModel(List<IConnectedDeviceInfo> connectedDeviceInfoList, List<IPluginConfiguration> lstPluginConfigs)
        {
            //Connected device viewmodel
            this.ConnectedDeviceListViewModelInst = new ConnectedDeviceListViewModel();
            this.ConnectedDeviceListViewModelInst.InitViewModel(connectedDeviceInfoList);

            //MSM
            IPluginConfiguration MSMCfg = lstPluginConfigs.Find(p => p.GetType() == typeof(MSMSimPluginConfiguration));
            this.MSMPluginConfigViewModelInst = new MSMPluginConfigViewModel((MSMSimPluginConfiguration)MSMCfg);

            //WHS
            IPluginConfiguration WHSCfg = lstPluginConfigs.Find(p => p.GetType() == typeof(WHSPluginConfiguration));
            this.WHSPluginConfigViewModelInst = new WHSPluginConfigViewModel((WHSPluginConfiguration)WHSCfg);
            
            //Kymera 
            IPluginConfiguration KymeraCfg = lstPluginConfigs.Find(p => p.GetType() == typeof(obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin.KymeraPluginConfiguration));
            this.KymeraPluginConfigViewModelInst = new KymeraPluginConfigViewModel((obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin.KymeraPluginConfiguration)KymeraCfg);

            //Set data context for UI
            this.DataContext = this;
        }
        #endregion

        #region UI Event handlers
        /// <summary>
        /// The selection is cleared first, because the list is rebuilt and the old device object
        /// may no longer be listed. Nothing happens when no subscriber is attached.
        /// </summary>
        void mBtnRefresh_Click(object sender, RoutedEventArgs e)
        {
            //Clear selection
            SelectedDeviceToConnect = null;

            //Get plugin configuration from view models
            if (OnRefreshDeviceList != null)
            {
                //Get serialized configuration
                XmlDocument doc = new XmlDocument();
                // Each plugin writes its settings into the shared document, and the configuration
                // string is then read from the root element those writes create.
                SerializeConnectionPluginsConfiguration(ref doc);
                string strConfiguration = doc.DocumentElement.OuterXml;

                List<IConnectedDeviceInfo> connectedDeviceInfoList = null;
                string strWarning = "";
                // The subscriber runs synchronously on the UI thread, so the wait cursor covers
                // the whole query and is cleared once it returns.
                Mouse.OverrideCursor = Cursors.Wait;
                OnRefreshDeviceList( strConfiguration, out connectedDeviceInfoList, out strWarning);
                Mouse.OverrideCursor = null;
                //Fill connected device list to view models
                if (connectedDeviceInfoList != null)
                {
                    // InitViewModel clears the list again itself, so this call only makes the
                    // reset explicit before the reload.
                    ConnectedDeviceListViewModelInst.ClearViewModel();
                    ConnectedDeviceListViewModelInst.InitViewModel(connectedDeviceInfoList);
                    this.mTbStatus.Text = "";
                }
                else
                {
                    this.mTbStatus.Text = "Failed to query connected device list";
                    this.mTbStatus.Foreground = new SolidColorBrush(Colors.Red);
                }

                // A non-empty warning replaces whatever status was set above, including the
                // failure text. Without a warning, the status ends as green "refreshed" only when
                // a device list was returned.
                if (strWarning != null && strWarning.Trim().Length > 0)
                {
                    this.mTbStatus.Text = strWarning;
                    this.mTbStatus.Foreground = new SolidColorBrush(Colors.Red);
                }
                else if (connectedDeviceInfoList != null)
                {
                    this.mTbStatus.Text = "Connection list refreshed!!";
                    this.mTbStatus.Foreground = new SolidColorBrush(Colors.Green);
                }
            }
        }

        /// <summary>
        /// A device must have been selected through the list. Without one, the status shows a
        /// prompt and focus returns to the list instead of closing.
        /// </summary>
        void mBtnConnect_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedDeviceToConnect == null)
            {
                this.mTbStatus.Text = "Please select a device to connect";
                this.mTbStatus.Foreground = new SolidColorBrush(Colors.Red);
                this.mlvConnectedDevices.Focus();
                return;
            }

            if (OnConnectToDevice != null)
            {
                // The subscriber is notified before the dialog closes, while
                // SelectedDeviceToConnect still holds the chosen device.
                OnConnectToDevice(SelectedDeviceToConnect);
            }
            this.DialogResult = true;
            this.Close();
        }

        void mBtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // The selection is dropped so the caller cannot read a device the user abandoned, and
            // DialogResult false tells ShowDialog's caller the dialog was cancelled.
            SelectedDeviceToConnect = null;
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Set only by the selection handler and cleared by refresh and cancel. A change that
        /// removes the selection without adding one leaves the previous device in place.
        /// </summary>
        IConnectedDeviceInfo SelectedDeviceToConnect = null;
        void mlvConnectedDevices_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                // Items in the bound list are ConnectedDeviceInfo wrappers, so the underlying
                // plugin device is taken from DeviceInfo.
                SelectedDeviceToConnect = ((ConnectedDeviceInfo)e.AddedItems[0]).DeviceInfo;
            }
            this.mTbStatus.Text = "";
        }

        /// <summary>
        /// The folder browser starts at the current simulation folder only when that folder exists.
        /// The chosen path is written back only when the user confirms with OK.
        /// </summary>
        void SimFolderSelButton_Click(object sender, RoutedEventArgs e)
        {
            using (System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog())
            {
                if (Directory.Exists(MSMPluginConfigViewModelInst.SimulationBaseFolder))
                {
                    dlg.SelectedPath = MSMPluginConfigViewModelInst.SimulationBaseFolder;
                }
                System.Windows.Forms.DialogResult result = dlg.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    MSMPluginConfigViewModelInst.SimulationBaseFolder = dlg.SelectedPath;
                }
            }
        }

        void mBtnDoneConfig_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        #endregion UI Event handlers

        /// <summary>
        /// MSM settings are written only while the simulation controls are shown, WHS settings
        /// always, and Kymera settings only when its view model exists. The caller owns the
        /// document and reads the result from it afterwards.
        /// </summary>
        internal void SerializeConnectionPluginsConfiguration(ref XmlDocument doc)
        {
            if (MSMPluginConfigViewModelInst.ShowMSMSimulationConfig)
            {
                //MSM plugin config
                this.MSMPluginConfigViewModelInst.PluginConfig.SerializeConfiguration(ref doc);
            }
            
            //WHS plugin config
            this.WHSPluginConfigViewModelInst.PluginConfig.SerializeConfiguration(ref doc);

            //Kymera plugin config
            if (this.KymeraPluginConfigViewModelInst != null)
            {
                this.KymeraPluginConfigViewModelInst.PluginConfig.SerializeConfiguration(ref doc);
            }
        }

        /// <summary>
        /// Setting DialogResult on a window opened with ShowDialog closes it, so no explicit Close
        /// is needed here.
        /// </summary>
        void mBtnCancelConfig_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// The single filter restricts the picker to .dll files, and the chosen file becomes the
        /// WHS driver path only when the picker returns true.
        /// </summary>
        private void btnBrowseDLLPath_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "DLL Files|*.dll";
            dlg.Title = "Select Thesycon driver DLL";
            dlg.FilterIndex = 1;
            bool? result = dlg.ShowDialog();
            if (result == true)
            {
                WHSPluginConfigViewModelInst.TheSyconUSBDLLPath = dlg.FileName;
            }
        }

        private void btnSelectADKRegistry_Click(object sender, RoutedEventArgs e)
        {
            // The Kymera view model handles the prompt. It receives the current path by reference
            // and returns true only when it produced a new one, which is then stored.
            string path = KymeraPluginConfigViewModelInst.TheKalAccessDLLPath;
            if (KymeraPluginConfigViewModelInst.RequestKalaccessFromRegistry(ref path))
            {
                KymeraPluginConfigViewModelInst.TheKalAccessDLLPath = path;
            }
        }

        private void btnBrowseKalAccessPath_Click(object sender, RoutedEventArgs e)
        {
            string path = KymeraPluginConfigViewModelInst.TheKalAccessDLLPath;
            if(KymeraPluginConfigViewModelInst.RequestKalaccessDll(ref path))
            {
                KymeraPluginConfigViewModelInst.TheKalAccessDLLPath = path;
            }
        }

        private void btnBrowseWorkspaceFile_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as the DLL path: the current workspace file seeds the prompt and is
            // replaced only on a true result.
            string path = KymeraPluginConfigViewModelInst.TheWorkspaceFile;
            if (KymeraPluginConfigViewModelInst.RequestImportFile(ref path))
            {
                KymeraPluginConfigViewModelInst.TheWorkspaceFile = path;
            }
        }

        /// <summary>
        /// The steps are strictly ordered: pick or validate the file, check its 8-byte header,
        /// detect a WHS device, connect to the first one, read the image address from it, then push
        /// the whole file to that address.
        /// </summary>
        private void btnPushACDBImgFile_Click(object sender, RoutedEventArgs e)
        {
            string _imgFilePath = tbImgFilePath.Text;
            // An empty text box opens a picker. Cancelling it leaves the path empty, which then
            // fails the File.Exists check below and ends the method.
            if (_imgFilePath == string.Empty)
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.Filter = "Image Files|*.img";
                dlg.Title = "Select ACDB Image File";
                dlg.FilterIndex = 1;
                bool? result = dlg.ShowDialog();
                if (result == true)
                {
                    WHSPluginConfigViewModelInst.PushedACDBImgFilePath = dlg.FileName;
                    _imgFilePath = dlg.FileName;
                }
            }

            //Check validity
            if (!File.Exists(_imgFilePath))
            {
                MessageBox.Show("Image File path is invalid! Please input a correct image file path.", "Information", MessageBoxButton.OK);
                return;
            }

            //Read file to bytes
            Byte[] bytesImgFile = null;
            try
            {
                bytesImgFile = File.ReadAllBytes(_imgFilePath);
                byte[] b = new byte[8]; //length of "ACDBIMAG"
                // The first eight bytes are compared as ASCII with the tag. A file shorter than
                // eight bytes makes BlockCopy throw, and the catch reports that as a wrong format
                // too.
                Buffer.BlockCopy(bytesImgFile, 0, b, 0, b.Length);
                String fileTagName = System.Text.Encoding.ASCII.GetString(b);
                if (fileTagName != "ACDBIMAG")
                {
                    MessageBox.Show("Image File has wrong format! Please select a correct image file.", "Error", MessageBoxButton.OK);
                    return;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Image File has wrong format! Please input a correct image file path.", "Information", MessageBoxButton.OK);
                return;
            }

            uint imgFileAddress = 0;

            //Push ACDB image file
            this.Cursor = Cursors.Wait;
            //Open WHS plugin
            WHSPluginConfiguration plugincfg = new WHSPluginConfiguration();
            // The driver settings are passed only when the path or the GUID is non-empty.
            // Otherwise the device query gets an empty configuration list.
            plugincfg.ThesyconUSBDLLPath = WHSPluginConfigViewModelInst.TheSyconUSBDLLPath;
            plugincfg.ThesyconUSBDLLGUID = WHSPluginConfigViewModelInst.TheSyconUSBDLLGUID;
            List<IPluginConfiguration> lstPluginConfigs = new List<IPluginConfiguration>();
            if (plugincfg.ThesyconUSBDLLPath != "" || plugincfg.ThesyconUSBDLLGUID != "")
            {
                lstPluginConfigs.Add(plugincfg);
            }
            // Every return path from here on calls Dispose on the plugin and restores the arrow
            // cursor.
            obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin.WHS_ConnectionPlugin whsPlugin = WHS_ConnectionPlugin.GetInstance();

            //Query connected devices
            List<IConnectedDeviceInfo> lstConnectedDevices = null;
            CPResult res = whsPlugin.GetConnectedDeviceList(lstPluginConfigs, out lstConnectedDevices);
            if (res.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                MessageBox.Show("Cannot detect connected WHS devices!\r\n" + res.Description, "Information", MessageBoxButton.OK);
                whsPlugin.Dispose();
                this.Cursor = Cursors.Arrow;
                return;
            }

            // Only the first detected device is used, so with several WHS devices attached the
            // push targets whichever one the query listed first.
            IConnectedDeviceInfo deviceInfo = lstConnectedDevices[0];
            res = whsPlugin.ConnectToDevice(ref deviceInfo);
            if (res.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                MessageBox.Show("Cannot connect a WHS device!\r\n" + res.Description, "Information", MessageBoxButton.OK);
                whsPlugin.Dispose();
                this.Cursor = Cursors.Arrow;
                return;
            }

            //Open image file
            obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin.ImgFileInfo imgFileInfo = null;
            res = whsPlugin.GetImageFileFromDevice(out imgFileInfo);
            if (res.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                MessageBox.Show("Failed to get image file address from device!\r\n" + res.Description, "Information", MessageBoxButton.OK);
                whsPlugin.Dispose();
                this.Cursor = Cursors.Arrow;
                return;
            }
            else
            {
                // The device reports the address where its image lives, and the bytes read above,
                // header included, are written starting at that address.
                imgFileAddress = imgFileInfo.ImgFileAddress;
            }

            res = whsPlugin.PushImageData(imgFileAddress, bytesImgFile);
            if (res.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                MessageBox.Show("Failed to push image file to device!\r\n" + res.Description, "Information", MessageBoxButton.OK);
                whsPlugin.Dispose();
            }
            else
            {
                MessageBox.Show("Push image file to device successfully!", "Information", MessageBoxButton.OK);
                whsPlugin.Dispose();
            }

            // Both push outcomes have already disposed the plugin, so only the cursor remains to
            // restore.
            this.Cursor = Cursors.Arrow;
        }

    }

    /// <summary>
    /// Adapts a plugin device for display. The name and the connection text are copied when the
    /// object is built, and the original object is kept so Connect can hand it back to the plugin.
    /// </summary>
    internal class ConnectedDeviceInfo
    {
        #region Constructors
        internal ConnectedDeviceInfo(IConnectedDeviceInfo deviceInfo)
        {
            this.DeviceName = deviceInfo.DeviceName;
            this.DeviceDescription = deviceInfo.ConnectionInfo;
            this.DeviceInfo = deviceInfo;
        }
        #endregion Constructors

        #region Public Interface
        public IConnectedDeviceInfo DeviceInfo { get; private set; }
        public string DeviceName { get; private set; }
        public string DeviceDescription { get; private set; }
        #endregion
    }

    /// <summary>
    /// Because the list is an ObservableCollection, the bound list view updates on each Add and
    /// Clear without being rebound.
    /// </summary>
    internal class ConnectedDeviceListViewModel
    {
        #region Properties
        public System.Collections.ObjectModel.ObservableCollection<ConnectedDeviceInfo> ConnectedDeviceList { get; private set; }
        #endregion Properties

        #region Constructors
        internal ConnectedDeviceListViewModel()
        {
            ConnectedDeviceList = new System.Collections.ObjectModel.ObservableCollection<ConnectedDeviceInfo>();
        }
        #endregion Constructors

        internal void AddDeviceInfo(IConnectedDeviceInfo deviceInfo)
        {
            ConnectedDeviceList.Add(new ConnectedDeviceInfo(deviceInfo));
        }

        internal void ClearViewModel()
        {
            ConnectedDeviceList.Clear();
        }

        /// <summary>
        /// Clearing first makes repeated calls replace the contents rather than append to them. A
        /// null list leaves the view empty; for example, a refresh that returns three devices after
        /// a list of five ends with exactly three entries.
        /// </summary>
        internal void InitViewModel(List<IConnectedDeviceInfo> connectedDeviceInfoList)
        {
            ClearViewModel();

            if (connectedDeviceInfoList != null)
            {
                foreach (IConnectedDeviceInfo deviceInfo in connectedDeviceInfoList)
                {
                    AddDeviceInfo(deviceInfo);
                }
            }
        }
    }

}
