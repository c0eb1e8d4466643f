/*
 * Keeps a set of connection plugins registered in the constructor and asks each one for its
 * connected devices, using plugin settings parsed from a configuration XML string. It connects to
 * or disconnects from one chosen device through that device's own plugin. GetConnectedDeviceList
 * is the hub: it parses the XML into configuration objects, removes simulation plugins that have
 * no matching configuration, and merges every plugin's device list into one result whose severity
 * reflects the failures. The two public dialog methods share one routine that refreshes the list
 * and may return a lone device without opening a window. Otherwise that routine runs a modal
 * dialog whose events call back into this class. The device picked in the dialog and the device
 * connected last are kept in fields, and Dispose disposes the plugins and calls each plugin type's
 * static delete method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;
using obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin;
using System.Xml;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.QACT.ConnectionManager
{
    public class ConnectionManager : IConnectionManger, IDisposable
    {

        private const string LOGTAG = "ConnectionManager";
        /// <summary>
        /// Element name searched for at any depth of the configuration XML; each match is turned
        /// into one plugin configuration object.
        /// </summary>
        private const string PLUGIN_CONFIG = "PluginConfig";
        /// <summary>
        /// Attribute on each PluginConfig element whose value selects the configuration class by
        /// matching a FRIENDLY_NAME constant.
        /// </summary>
        private const string CONFIG_ELEMENT_ATTRIB_NAME = "name";
        /// <summary>
        /// Plugins are queried in list order by GetConnectedDeviceList; DeregisterSimPlugin can
        /// shrink the list and Dispose empties it.
        /// </summary>
        private List<IBaseConnectionPlugin> m_registartedConPlugs = new List<IBaseConnectionPlugin>();
        /// <summary>
        /// Set only when ConnectToDevice succeeds; DisconnectFromDevice and Dispose act through
        /// this device's plugin.
        /// </summary>
        private IConnectedDeviceInfo m_ConnectedDevice = null;
        /// <summary>
        /// Device picked through the dialog. It is cleared at the start of each dialog call and set
        /// either by the single-device shortcut or by the dialog's connect event. It is read after
        /// the dialog closes with OK.
        /// </summary>
        private IConnectedDeviceInfo SelectedDeviceToConnect = null;

        #region IConnectionManager implementation

        /// <summary>
        /// Registers five plugins in the order they will be queried: real and simulated MSM, real
        /// and simulated WHS, and real Kymera. Each comes from its type's static accessor, and
        /// Dispose calls the matching static delete for each type.
        /// </summary>
        public ConnectionManager()
        {
            #region Add connection plugins

            #region MSM real connection plugin

            m_registartedConPlugs.Add(MSMConnectionPlugin.GetInstance());
            #endregion

            #region MSM simulation connection plugin

            m_registartedConPlugs.Add(MSMConnectionPluginSim.GetSimInstance());
            #endregion

            #region WHS real connection plugin

            m_registartedConPlugs.Add(ConnectionPlugins.WHS_ConnectionPlugin.WHS_ConnectionPlugin.GetInstance());
            #endregion

            #region WHS  simulation connection plugin

            m_registartedConPlugs.Add(WHSConnectionPluginSim.GetSimInstance());
            #endregion

            #region Kymera real connection plugin

            m_registartedConPlugs.Add(ConnectionPlugins.Kymera_ConnectionPlugin.Kymera_ConnectionPlugin.GetInstance());
            #endregion

            #endregion
        }

        /// <summary>
        /// Plugin failures are reported in the returned result rather than thrown. Devices from
        /// every plugin that succeeds are merged into deviceInfoList, and each failing plugin adds
        /// one line to the message naming its type and error code.
        /// </summary>
        public CMResult GetConnectedDeviceList(string ConnectionConfiguration, out List<IConnectedDeviceInfo> deviceInfoList)
        {
            List<IPluginConfiguration> lstPluginConfigs = null;

            bool bConfigParseSucceeded = DeserializeConfigurationFromXML(ConnectionConfiguration, out lstPluginConfigs);

            if (bConfigParseSucceeded == false)
            {
                // An empty list stands in for the configuration, which makes both simulation
                // plugins below count as unconfigured and be removed.
                lstPluginConfigs = new List<IPluginConfiguration>();
                Logger.Instance.LogEx(LogMsgTypes.Warning, LOGTAG, "Failed to parse ConnectionConfiguration. Trying to obtaining connected device list without configuration.", ConnectionConfiguration);
            }

            // If MSM Simulation configuration  not present, remove the MSM simulation plugin from m_registartedConPlugs
            DeregisterSimPlugin(typeof(MSMSimPluginConfiguration), typeof(obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin.MSMConnectionPluginSim), lstPluginConfigs);

            // If WHS Simulation configuration  not present, remove the WHS simulation plugin from m_registartedConPlugs
            DeregisterSimPlugin(typeof(WHSPluginConfiguration), typeof(WHSConnectionPluginSim), lstPluginConfigs);


            deviceInfoList = new List<IConnectedDeviceInfo>();
            CMResult result = new CMResult("");
            bool bFailue = false;

            StringBuilder FailureMsg = new StringBuilder();

            // Get connected device for each registered connection plugin
            List<IConnectedDeviceInfo> devList;
            CPResult retVal;
            foreach (IBaseConnectionPlugin plugin in m_registartedConPlugs)
            {
                // devList is only read when the plugin reports success; a failing plugin
                // contributes no devices.
                retVal = plugin.GetConnectedDeviceList(lstPluginConfigs, out devList);
                if (retVal.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    deviceInfoList.AddRange(devList);
                    Logger.Instance.Log(LogMsgTypes.Information, LOGTAG, plugin.GetType().Name + ": Found device count  " + devList.Count);
                }
                else // Failure
                {
                    bFailue = true;
                    FailureMsg.AppendLine(string.Format("{0} : Failed to query connected device list. Error: {1}",
                        plugin.GetType().Name,
                        retVal.Code));
                }
            }

            // No device at all gives ERROR, even when every plugin succeeded, and the message is
            // then empty. Some devices plus any failure gives WARNING with code CM_NO_CONNECTION.
            // Otherwise the result is INFO with success. Example: if four plugins return 2, 0, 1
            // and 0 devices and the fifth fails, the result is 3 devices and WARNING.
            if (deviceInfoList.Count <= 0)
            {
                result.SetResult(CMResult.CM_RESULT_TYPE.ERROR, CMResult.CM_RESULT.CM_NO_CONNECTION, FailureMsg.ToString());
            }
            else if (bFailue == true)
            {
                result.SetResult(CMResult.CM_RESULT_TYPE.WARNING, CMResult.CM_RESULT.CM_NO_CONNECTION, FailureMsg.ToString());
            }
            else
            {
                result.SetResult(CMResult.CM_RESULT_TYPE.INFO, CMResult.CM_RESULT.CM_SUCCESS, "Successfully received connected devicelist");
            }

            // return the result
            return result;
        }

        /// <summary>
        /// Removes the plugin of exactly connectionPluginType when no parsed configuration has
        /// exactly configurationType; subclasses do not count as a match on either side. The plugin
        /// is disposed and removed from the list only if it is IDisposable. Nothing in this class
        /// adds it back, so the removal lasts for the rest of this manager's life.
        /// </summary>
        private void DeregisterSimPlugin(Type configurationType, Type connectionPluginType, List<IPluginConfiguration> lstPluginConfigs)
        {
            IPluginConfiguration SimConfig = lstPluginConfigs.Find(p => p.GetType() == configurationType);
            if (SimConfig == null && m_registartedConPlugs != null)
            {
                // SingleOrDefault throws if more than one registered plugin has exactly this type.
                IBaseConnectionPlugin simPlugin = m_registartedConPlugs.SingleOrDefault(
                    p => p.GetType() == connectionPluginType);
                if (simPlugin != null)
                {
                    if (simPlugin is IDisposable)
                    {
                        ((IDisposable)simPlugin).Dispose();

                        m_registartedConPlugs.Remove(simPlugin);
                    }
                }
            }
        }
        #region Connection configuration parsing
        /// <summary>
        /// Returns true only when a non-blank string loads as XML and walking all PluginConfig
        /// elements raises no exception. Elements with an unknown name, or that fail their own
        /// deserialization, are simply left out. On false the list may still hold entries added
        /// before the failure; GetConnectedDeviceList discards them.
        /// </summary>
        internal static bool DeserializeConfigurationFromXML(string strConfiguration, out List<IPluginConfiguration> pluginConfigurations)
        {
            pluginConfigurations = new List<IPluginConfiguration>();

            //Copy configuration to requied places if there is a configuration otherwise create a new one.
            if (strConfiguration != null && strConfiguration.Trim().Length != 0)
            {
                try
                {
                    //Load configuration XML string to XMLDocument doc
                    XmlDocument doc = new XmlDocument();
                    // A null resolver stops LoadXml from fetching any external DTD or entity that
                    // the string references.
                    doc.XmlResolver = null;
                    doc.LoadXml(strConfiguration);

                    //Query ConnectionPlugin configuration nodes using XPath
                    string strXPath = string.Format("//{0}", PLUGIN_CONFIG);
                    XmlNodeList nodeList = doc.SelectNodes(strXPath);

                    //Iterate each node and create IPluginConfiguration objects
                    foreach (XmlNode node in nodeList)
                    {
                        IPluginConfiguration plugincfg = null;
                        if (CreatePluginConfigObject(node, out plugincfg))
                        {
                            pluginConfigurations.Add(plugincfg);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error while creating Plugin configuration objects.\r\n" 
                                                                    + ex.Message, ex.StackTrace);
                    return false;
                }
                return true;
            }
            else
            {
                Logger.Instance.Log(LogMsgTypes.Information, LOGTAG, "Received NULL or zero length configuration string.");
                return false;
            }
        }

        private static bool CreatePluginConfigObject(XmlNode pluginConfigNode, out IPluginConfiguration pluginConfig)
        {
            pluginConfig = null;
            if (pluginConfigNode != null)
            {
                // If the element has no name attribute, the indexer returns null and reading
                // .Value throws outside the per-type try blocks. DeserializeConfigurationFromXML
                // then catches the exception and fails the whole parse.
                string name = pluginConfigNode.Attributes[CONFIG_ELEMENT_ATTRIB_NAME].Value;

                //If configuration is for MSM plugin create MSM simulation configuration object
                if (name == MSMSimPluginConfiguration.FRIENDLY_NAME)
                {
                    try
                    {
                        pluginConfig = new MSMSimPluginConfiguration();
                        // The outcome is whatever the configuration's own deserializer reports; on
                        // false the caller leaves the object out.
                        return pluginConfig.DeserializeConfiguration(pluginConfigNode);
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error while creating 'MSMPlugin' configuration object.\r\n" + ex.Message, pluginConfigNode.OuterXml);
                    }
                }
                //If it's for WHS plugin create WHS configuration object
                else if (name == WHSPluginConfiguration.FRIENDLY_NAME)
                {
                    try
                    {
                        pluginConfig = new WHSPluginConfiguration();
                        return pluginConfig.DeserializeConfiguration(pluginConfigNode);
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error while creating 'WHSPlugin' configuration object.\r\n" + ex.Message, pluginConfigNode.OuterXml);
                    }
                }
                else if (name == obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin.KymeraPluginConfiguration.FRIENDLY_NAME)
                {
                    //if config for Kymera plugin create Kymera Configuration Object
                    try
                    {
                        pluginConfig = new obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin.KymeraPluginConfiguration();
                        return pluginConfig.DeserializeConfiguration(pluginConfigNode);
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error while creating 'KymeraPlugin' configuration object.\r\n" + ex.Message, pluginConfigNode.OuterXml);
                    }
                }
                else
                {
                    // Unknown names are logged at Information level only and the element is
                    // skipped.
                    Logger.Instance.LogEx(LogMsgTypes.Information, LOGTAG, "Unknown ConnectionPlugin configuration received to create configuration object.\r\n", pluginConfigNode.OuterXml);
                }
            }
            // Reached for a null node, an unknown name, or after a caught deserialization
            // exception; in the last case pluginConfig still refers to the partly built object.
            return false;
        }
        #endregion Connection configuration parsing

        #region connection configuration dialog
        /// <summary>
        /// Delegates to the plugin stored on the device info and passes the reference on, so the
        /// plugin may replace it. Only success records the device as connected. A failure leaves
        /// any earlier connected device in place.
        /// </summary>
        public CMResult ConnectToDevice(ref IConnectedDeviceInfo deviceInfo)
        {
            CPResult result = deviceInfo.ConnectionPluginRef.ConnectToDevice(ref deviceInfo);
            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                m_ConnectedDevice = deviceInfo;
                return new CMResult(CMResult.CM_RESULT_TYPE.INFO, CMResult.CM_RESULT.CM_SUCCESS, "Successfully connected to device: " + deviceInfo.DeviceName);
            }

            // failed to connect
            return new CMResult(CMResult.CM_RESULT_TYPE.ERROR, CMResult.CM_RESULT.CM_GENERAL_FAILURE, "Failed to connect to device: " + deviceInfo.DeviceName);

        }

        /// <summary>
        /// Acts through the plugin of the last successfully connected device. With none recorded,
        /// it returns a CM_NO_CONNECTION error without calling any plugin.
        /// </summary>
        public CMResult DisconnectFromDevice()
        {
            if (m_ConnectedDevice != null)
            {
                // disconnect & dispose
                CPResult result = m_ConnectedDevice.ConnectionPluginRef.DisconnectFromDevice();
                if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    return new CMResult("Successfully disconnected the device");
                }

                return new CMResult(CMResult.CM_RESULT_TYPE.ERROR, CMResult.CM_RESULT.CM_GENERAL_FAILURE, "Error while disconnecting the device. Error: " + result.Code);
            }

            // No device connected
            return new CMResult(CMResult.CM_RESULT_TYPE.ERROR, CMResult.CM_RESULT.CM_NO_CONNECTION, "No connected device found to disconnect");
        }

        /// <summary>
        /// Common function to show Connection configuration to set configuration for connection framework and plugins
        /// The same can also be used to show available connected devices with the configuration
        /// </summary>
        /// <param name="mode">Type of dialog: Connection configuration or Connected devicelist</param>
        /// <param name="strConConfigXML">Input configuration for connection framework</param>
        /// <param name="selectedDeviceInfo">Out param: This is the selected display device info in refreshdevice list</param>
        /// <return>CMResult specifying the success or failure</return>
        private CMResult ShowConfigurationDialog(ConfigureConMgrDlg.DialogMode mode, ref string strConConfigXML, out IConnectedDeviceInfo selectedDeviceInfo)
        {

            #region Reset device to connect
            // Clearing the shared field first keeps a device picked in an earlier dialog from
            // being returned by this call.
            SelectedDeviceToConnect = selectedDeviceInfo = null;
            #endregion
            #region copy input XMl and refresh connected device list

            List<IConnectedDeviceInfo> lstConnectedDevices = null;

            // if 1st time call is configuration then wait cursor
            if (mode == ConfigureConMgrDlg.DialogMode.DM_CONFIG)
            {
                // Only configuration mode sets the wait cursor around the refresh. In device-list
                // mode, any wait cursor comes from outside this method and is handled below.
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            }

            // Refresh connected device list
            CMResult retVal = GetConnectedDeviceList(strConConfigXML, out lstConnectedDevices);

            if (mode == ConfigureConMgrDlg.DialogMode.DM_CONFIG)
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
            }

            bool bRevertToWaitCursor = false;

            if (mode == ConfigureConMgrDlg.DialogMode.DM_DEVICE_LIST)
            { 
            #region Single dispaly device check

                // Device-list mode returns without a window in two cases. Exactly one device
                // (success or warning) is returned straight away with CM_CONNECT_TO_DEVICE. An
                // ERROR result, which here always means zero devices, is passed back as is.
                // Example: two plugins find one device between them while a third fails, so the
                // result is WARNING with a count of 1 and that device is returned.
                if (retVal.Code == CMResult.CM_RESULT.CM_SUCCESS || retVal.Type == CMResult.CM_RESULT_TYPE.WARNING)
                {
                    if (lstConnectedDevices.Count == 1)
                    {
                        SelectedDeviceToConnect = lstConnectedDevices[0];
                        selectedDeviceInfo = SelectedDeviceToConnect;
                        return (new CMResult(CMResult.CM_RESULT_TYPE.INFO, CMResult.CM_RESULT.CM_CONNECT_TO_DEVICE, "Returning connected deviceinfo"));
                    }
                }
                else
                {
                    Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, "Failed to get Connected Device list. Error:" + retVal.Code);
                    return (retVal);
                }

                // A wait cursor set by the caller is lifted while the modal dialog waits for the
                // user. It is remembered so it can be restored if the user confirms.
                if (System.Windows.Input.Mouse.OverrideCursor == System.Windows.Input.Cursors.Wait)
                {
                    bRevertToWaitCursor = true;
                    System.Windows.Input.Mouse.OverrideCursor = null;
                }
                #endregion
            }
            #endregion


            string retMessage = "";
            try
            {


                string strInfoMessage = null;
                // Only configuration mode reaches this point with ERROR; the dialog still opens,
                // showing this message over an empty list.
                if (retVal.Type == CMResult.CM_RESULT_TYPE.ERROR)
                {
                    strInfoMessage = "No connected devices found. Please check connection and try again.\r\nPlease check logs for more detials";
                }
                // Create configuration window
                ConfigureConMgrDlg ConfigDlg = new ConfigureConMgrDlg(mode, strConConfigXML, lstConnectedDevices, strInfoMessage);

                // attach the event handler for refreshing connected device list
                ConfigDlg.OnRefreshDeviceList += new ConfigureConMgrDlg.RefreshDeviceListDelegate(configDlg_OnRefreshDeviceList);

                // attach the event handler for selecting the device to connect
                ConfigDlg.OnConnectToDevice += new ConfigureConMgrDlg.ConnectToDeviceDelegate(configDlg_OnConnectToDevice);

                // Blocks until the dialog closes. While it is open, the refresh event reruns
                // GetConnectedDeviceList with the edited configuration, and the connect event sets
                // SelectedDeviceToConnect.
                bool? Val = ConfigDlg.ShowDialog();

                // Removing with a new delegate instance works because delegates for the same
                // method on the same object compare equal.
                ConfigDlg.OnRefreshDeviceList -= new ConfigureConMgrDlg.RefreshDeviceListDelegate(configDlg_OnRefreshDeviceList);

                ConfigDlg.OnConnectToDevice -= new ConfigureConMgrDlg.ConnectToDeviceDelegate(configDlg_OnConnectToDevice);


                retMessage = "No configuration changed. Just closed dialog";

                // Only an explicit true counts as confirmation; false or null from ShowDialog
                // leads to the cancelled result.
                if (Val.GetValueOrDefault() && Val.HasValue)
                {

                    if (bRevertToWaitCursor == true)
                    {
                        System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                        bRevertToWaitCursor = false;
                    }

                    try
                    {
                        // collect the xml configuration
                        XmlDocument xDoc = new XmlDocument();
                        xDoc.XmlResolver = null;
                        // The input XML is the base document that the dialog writes its settings
                        // into. A null or malformed input makes LoadXml throw, so the call ends in
                        // an error result with strConConfigXML unchanged.
                        xDoc.LoadXml(strConConfigXML);

                        // serailize configuartion changed by user 
                        ConfigDlg.SerializeConnectionPluginsConfiguration(ref xDoc);

                        // Only the root element's outer XML is handed back, so an XML declaration
                        // or anything else outside the root is dropped.
                        strConConfigXML = xDoc.DocumentElement.OuterXml;
                    }
                    catch (Exception ex)
                    {
                        retMessage = "Failure while serailizing configuration!!!\r\n" + ex.Message;
                        return (new CMResult(CMResult.CM_RESULT_TYPE.ERROR, CMResult.CM_RESULT.CM_GENERAL_FAILURE,
                                            retMessage));
                    }

                    // A device chosen through the connect event takes priority; without one, OK is
                    // still reported as a possible configuration change.
                    selectedDeviceInfo = SelectedDeviceToConnect;
                    if (selectedDeviceInfo != null)
                    {
                        retMessage = "A Device selected to Connect. Returning connected deviceinfo for: " + selectedDeviceInfo.DeviceName;
                        return (new CMResult(CMResult.CM_RESULT_TYPE.INFO, CMResult.CM_RESULT.CM_CONNECT_TO_DEVICE,
                                        retMessage));
                    }

                    retMessage = "No Device selected to connect. Just configuration may be updated!!";
                    return (new CMResult(CMResult.CM_RESULT_TYPE.INFO, CMResult.CM_RESULT.CM_SUCCESS,
                       retMessage));
                }

                // Dialog cancelled
                return (new CMResult(CMResult.CM_RESULT_TYPE.INFO, CMResult.CM_RESULT.CM_NO_DEVICE_SELECTED,
                    "Configuration dialog cancelled!!"));
            }
            catch (Exception ex)
            {
                // Exceptions from creating or showing the dialog end up here and are turned into a
                // general failure below.
                retMessage = "Failure while showing Configuration dialog!!!\r\n" + ex.Message;
            }

            return (new CMResult(CMResult.CM_RESULT_TYPE.ERROR, CMResult.CM_RESULT.CM_GENERAL_FAILURE,
                retMessage));
        }


        /// <summary>
        /// Configuration mode always opens the dialog, even when no device is found, and shows the
        /// wait cursor during the first refresh.
        /// </summary>
        public CMResult ShowConnectionConfigurationDlg(ref string strConConfigXML, out IConnectedDeviceInfo selectedDeviceInfo)
        {
            // Create configuration window
            return ShowConfigurationDialog(ConfigureConMgrDlg.DialogMode.DM_CONFIG, ref strConConfigXML, out selectedDeviceInfo);
        }

        /// <summary>
        /// Device-list mode may return without opening any window; see the single-device and error
        /// shortcuts in ShowConfigurationDialog.
        /// </summary>
        public CMResult ShowConnectedDeviceList(ref string strConConfigXML, out IConnectedDeviceInfo selectedDeviceInfo)
        {
            //Create device list window
            return ShowConfigurationDialog(ConfigureConMgrDlg.DialogMode.DM_DEVICE_LIST, ref strConConfigXML, out selectedDeviceInfo);
        }

        // Event handler for configuration window.
        // This window will request to refresh device list as user changes the configuration in GUI
        private void configDlg_OnConnectToDevice(IConnectedDeviceInfo selectedDeviceToConnect)
        {
            // No connection is made here. The choice is returned from ShowConfigurationDialog only
            // if the dialog closes with OK.
            SelectedDeviceToConnect = selectedDeviceToConnect;
        }

        private void configDlg_OnRefreshDeviceList(string strConfiguration, out List<IConnectedDeviceInfo> lstConnectedDevices, out string strInfo)
        {
            // Reuses GetConnectedDeviceList, so an edited configuration without a simulation
            // section also deregisters that simulation plugin from this manager.
            CMResult retval = GetConnectedDeviceList(strConfiguration, out lstConnectedDevices);
            strInfo = null;
            if (retval.Type == CMResult.CM_RESULT_TYPE.ERROR)
            {
                strInfo = "No connected devices found. Please check connection and try again.\r\nPlease check logs for more detials";
            }
        }
        #endregion

        /// <summary>
        /// Disposes every plugin still registered, then the connected device's plugin. It then
        /// calls each plugin type's static delete method, including those for simulation plugins
        /// already removed by DeregisterSimPlugin.
        /// </summary>
        public void Dispose()
        {
            if (m_registartedConPlugs != null)
            {
                foreach (IBaseConnectionPlugin plugin in m_registartedConPlugs)
                {
                    if (plugin is IDisposable)
                        ((IDisposable)plugin).Dispose();
                }

                m_registartedConPlugs.Clear();
            }

            if (m_ConnectedDevice != null)
            {
                if (m_ConnectedDevice.ConnectionPluginRef is IDisposable)
                    ((IDisposable)m_ConnectedDevice.ConnectionPluginRef).Dispose();
                m_ConnectedDevice = null;
            }

            MSMConnectionPlugin.DeleteInstance();
            MSMConnectionPluginSim.DeleteSimInstance();
            ConnectionPlugins.WHS_ConnectionPlugin.WHS_ConnectionPlugin.DeleteInstance();
            WHSConnectionPluginSim.DeleteSimInstance();
            ConnectionPlugins.Kymera_ConnectionPlugin.Kymera_ConnectionPlugin.DeleteInstance();
        }
        #endregion

    }
}
