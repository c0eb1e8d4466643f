/*
 * Exposes one shared plugin object that lists, connects to and queries Kymera devices through an
 * ITransporter, and turns each transporter call into a CPResult with a method-specific failure
 * message. GetConnectedDeviceList applies the KalAccess DLL folder and workspace file from a
 * matching plugin configuration, then builds device-info objects that point back to this plugin.
 * ConnectToDevice remembers the device that last connected, so ReconnectToDevice can reuse it.
 * Nearly every query builds a command object, hands it to the transporter's GetData or SetData,
 * and on success copies typed fields back from that same object. GetChipName also records a
 * licensing product ID, which GetFeatureList later builds into the licence words it returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.QACT.ConnectionManager;
using System.IO;
using System.Reflection;
using System.Windows;

namespace obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin
{
    /// <summary>
    /// Single shared plugin: the constructor is protected, so outside code gets the object through
    /// GetInstance, while a derived class can still build its own and override ReconnectToDevice or
    /// Dispose.
    /// </summary>
    public class Kymera_ConnectionPlugin : IKymera_ConnectionPlugin
    {
        /// <summary>
        /// Tag passed to every Logger call in this class; it is protected so derived plugins can
        /// log under the same tag.
        /// </summary>
        protected const string CPLogTag = "Kymera_ConnectionPlugin";
        /// <summary>
        /// Message used whenever a method finds m_transporter null, which happens after Dispose has
        /// run.
        /// </summary>
        protected const string strTransportError = "Transporter is not initialized!";
        const string strDeviceNotAvailable = "Device is not Connected.";
        /// <summary>
        /// Backing field for GetInstance and DeleteInstance; it is null until the first GetInstance
        /// call and again after DeleteInstance.
        /// </summary>
        private static Kymera_ConnectionPlugin m_singletonInstance;
        /// <summary>
        /// Created in the constructor and set to null only by Dispose. The connect, disconnect and
        /// readiness methods check it for null, but the command methods call it directly, so they
        /// need a live transporter.
        /// </summary>
        private ITransporter m_transporter;
        /// <summary>
        /// Starts as the catch-all product ID and changes only when SetLicensingID finds a matching
        /// chip name. GetFeatureList casts it to ushort and uses it as the last licence word.
        /// </summary>
        ELICENCING_W0_PRODUCT_ID m_LicensingProdID = ELICENCING_W0_PRODUCT_ID.LICENCING_W0_PRODUCT_ID_ALL;
        /// <summary>
        /// Device that last connected successfully; ReconnectToDevice reuses it. It stays null
        /// until ConnectToDevice succeeds once.
        /// </summary>
        protected IConnectedDeviceInfo m_ConnectedDeviceInfo;    
        public event EventHandler<CPKymeraBaseEventArg> OnDeviceDisconnected;
        /// <summary>
        /// Folder, not file, from which the KalAccess library is expected; GetConnectedDeviceList
        /// replaces the default with the directory part of the configured DLL path.
        /// </summary>
        public string KalAccessDLLPath { get; set; }
        /// <summary>
        /// Full path of the workspace file; it is empty until GetConnectedDeviceList reads a
        /// non-empty value from the configuration.
        /// </summary>
        public string TheWorkspaceFile { get; set; }

        protected Kymera_ConnectionPlugin()
        {
            // Each plugin object owns its own transporter, so a new instance after DeleteInstance
            // starts with fresh transporter state.
            m_transporter = new KymeraTransporter();
            // set the directory path of execution as default so that it can remain for all plugin instance
            KalAccessDLLPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);    
            // The default folder and this empty workspace are not handed to the transporter here;
            // only GetConnectedDeviceList pushes values into it.
            TheWorkspaceFile = "";
        }


        /// <summary>
        /// This method creates an unique instance of Kymera Plugin class.
        /// </summary>
        /// <returns></returns>
        public static Kymera_ConnectionPlugin GetInstance()
        {
            // Lazy creation: the object is built on the first call, and later calls return that
            // same object until DeleteInstance clears it.
            if (m_singletonInstance == null)
            {
                m_singletonInstance = new Kymera_ConnectionPlugin();
            }

            return m_singletonInstance;

        }


        /// <summary>
        /// This method delete unique instance of Kymera Plugin class.
        /// </summary>
        public static void DeleteInstance()
        {
            if (m_singletonInstance != null)
            {
                // Dispose drops the transporter before the reference is cleared, so a following
                // GetInstance builds a brand-new plugin with a new transporter rather than reusing
                // the disposed one.
                m_singletonInstance.Dispose();
                m_singletonInstance = null;
            }
        }


        /// <summary>
        /// This method is used to retrieve list of connected device information.
        /// Caller is responsible to create the list for device info list then pass over this method. 
        /// A list with error/exception is returned for failure.
        /// This method populates devicelist and device names after successful retrieval of information.
        /// </summary>
        /// <param name="deviceInfoList">(Out) List of connected device info</param>
        /// <returns>Returns the result of the retrieval</returns>
        public CPResult GetConnectedDeviceList(List<IPluginConfiguration> lstConPluginConfigs, out List<IConnectedDeviceInfo> deviceInfoList)
        {
            // Set to null first so that both configuration-error returns below hand the caller a
            // null list rather than an empty one.
            deviceInfoList = null;
            // A null singleton is only logged as information; processing continues on this
            // instance regardless.
            if (m_singletonInstance == null)
            {
                Logger.Instance.Log(LogMsgTypes.Information,
                                              CPLogTag,
                                              $"Kymera_ConnPlugin instance failed");
            }

            IPluginConfiguration tmpPluginConfiguration = null;
            if (lstConPluginConfigs != null)
            {
                // Removes null entries from the caller's own list, which changes that list;
                // without this the Find predicate below would call GetType on null and throw.
                lstConPluginConfigs.RemoveAll(p => p == null);
                // Matches the exact runtime type only, so a subclass of KymeraPluginConfiguration
                // is not picked up. When nothing matches, the transporter keeps whatever folder
                // and workspace it was given before.
                tmpPluginConfiguration = lstConPluginConfigs.Find(p => p.GetType() == typeof(KymeraPluginConfiguration));
                if(tmpPluginConfiguration != null)
                {
                    KymeraPluginConfiguration plugincfg = (KymeraPluginConfiguration)tmpPluginConfiguration;
                    // The DLL path is checked before the workspace; an empty DLL path stops the
                    // method before the workspace is looked at.
                    if (plugincfg.ThekalaccessDLLPath != string.Empty)
                    {
                        // Keeps only the directory part of the configured file path. For example,
                        // "tools\access.dll" gives "tools", and that folder is what the
                        // transporter receives.
                        KalAccessDLLPath = Path.GetDirectoryName(plugincfg.ThekalaccessDLLPath); /*really givng directory path the origian type incompatible compared to default path type*/
                        KalAccessDLLPath = KalAccessDLLPath;
                        // The folder reaches the transporter before the workspace check, so a
                        // later empty-workspace error still leaves this new folder in place.
                        m_transporter.SetKalAccessDLLfolder(KalAccessDLLPath);
                    }
                    else
                    {
                        string strMsg = $"Please set the KalAccess DLL path";
                        Logger.Instance.Log(LogMsgTypes.Error, CPLogTag, strMsg);
                        // Both configuration errors report TC_ERR_NO_TRANSPORTER with
                        // deviceInfoList still null, and no device query is made.
                        return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_ERR_NO_TRANSPORTER, strMsg);
                    }
                    if (plugincfg.TheWorkspaceFile != string.Empty)
                    {
                        // GetFullPath resolves a relative workspace path against the process's
                        // current directory, so the same configuration can point to different
                        // files if that directory changes.
                        TheWorkspaceFile = Path.GetFullPath(plugincfg.TheWorkspaceFile);
                        TheWorkspaceFile = TheWorkspaceFile;
                        m_transporter.SetWorkspaceFile(TheWorkspaceFile);
                    }
                    else
                    {
                        string strMsg = $"kymera Workspace file is empty" ;
                        Logger.Instance.Log(LogMsgTypes.Error, CPLogTag, strMsg);
                        // Same error code as the DLL case; only the message tells the two apart.
                        return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_ERR_NO_TRANSPORTER, strMsg);
                    }
                    
                }

            }


            deviceInfoList = null;

            try
            {

                Dictionary<int, string> deviceList = null;
                CPResult result;

                // An empty list is created before the transporter call, so a failed or empty
                // enumeration returns an empty list rather than null.
                deviceInfoList = new List<IConnectedDeviceInfo>();
                // deviceList maps a device index to a device name, as the loops below read Key as
                // the index and Value as the name.
                result = m_transporter.GetConnectedDeviceList(out deviceList);

                // Device objects are built only when the transporter reports success and returns
                // at least one entry; in any other case deviceInfoList stays empty.
                if (result.Code == CPResult.CP_RESULT.TC_SUCCESS && deviceList != null && deviceList.Count > 0)
                {
                    foreach (var device in deviceList)
                    {
                        // One device-info object per dictionary entry, each marked with the SPI
                        // Kymera connection type.
                        KymeraConnectedDeviceInfo CSR_Device = new KymeraConnectedDeviceInfo(device.Key, device.Value, CONNECTION_TYPE.CT_SPI_KYMERA);
                        // Back-reference so that code holding only the device info can reach this
                        // plugin again.
                        CSR_Device.ConnectionPluginRef = this;
                        // May be null when no matching configuration was passed in; each device
                        // then carries no configuration.
                        CSR_Device.PluginConfiguration = tmpPluginConfiguration;
                        deviceInfoList.Add(CSR_Device);
                    }
                }
                
                StringBuilder result_strb = new StringBuilder();
                CPResult cpResu;
                // Finding no device is still reported as an INFO type, with code TC_NO_CONNECTION,
                // so callers must check the code as well as the type.
                if (deviceList == null || deviceList.Count == 0)
                {
                    // The report below looks only at deviceList, not at result, so the
                    // transporter's own result code and message are not passed back to the caller.
                    result_strb.Append("Kymera: no connected device is found.");
                    cpResu = new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_NO_CONNECTION, result_strb.ToString());
                }
                else
                {
                    // With entries {0:"A", 1:"B"}, the text is this heading line followed by
                    // "Device index: 0 Device Name: A." and "Device index: 1 Device Name: B." on
                    // separate lines.
                    result_strb.AppendLine("Kymera: connected device list...");
                    foreach (var device in deviceList)
                    {
                        result_strb.AppendFormat("Device index: {0} Device Name: {1}.", device.Key, device.Value);
                        result_strb.AppendLine();
                    }
                    // Success is reported with the INFO type, the same type as the no-device case;
                    // only the code differs.
                    cpResu = new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_SUCCESS, result_strb.ToString());
                    
                }

                // The same text as the returned result is also written to the verbose log.
                Logger.Instance.LogToVerbose(LogMsgTypes.Information, CPLogTag, result_strb.ToString());


                return cpResu;

            }

            catch (Exception e)
            {
                // Any exception, including one from the transporter or from building a device
                // object, becomes TC_UNKNOWN. deviceInfoList may then be empty or partly filled.
                string strMsg = string.Format("Unknown Exception \r\n Error: {0}", e.Message);
                Logger.Instance.Log(LogMsgTypes.Error, CPLogTag, strMsg);
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_UNKNOWN, strMsg);
            }
        }


        /// <summary>
        /// This method is used to connect with the device provided.
        /// </summary>
        /// <param name="deviceInfo">Device Info instance</param>
        /// <returns>Returns the connection result</returns>
        public CPResult ConnectToDevice(ref IConnectedDeviceInfo deviceInfo)
        {

            // Connects to the device at the index carried by the device info. It is also the path
            // used by ReconnectToDevice, and on success it records the device for later
            // reconnects.
            CPResult cpResult = null;

            // After Dispose the transporter is null, and this check turns that state into an error
            // result instead of an exception.
            if (m_transporter == null)
            {
                cpResult = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_ERR_NO_TRANSPORTER, strTransportError);
            }
            else
            {
                // Direct cast: a device info of any other concrete type throws
                // InvalidCastException, and a null one throws when DeviceName is read on the next
                // line.
                KymeraConnectedDeviceInfo cSRdevice = (KymeraConnectedDeviceInfo)deviceInfo;
                string strDeviceName = cSRdevice.DeviceName;
                // The name is passed by ref, but any value the transporter writes back into
                // strDeviceName is not copied into the device info.
                cpResult = m_transporter.ConnectToDevice(cSRdevice.DeviceIndex, ref strDeviceName);
                if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    // Only a successful connection replaces the remembered device, so a failed
                    // attempt keeps the previous one available to ReconnectToDevice.
                    m_ConnectedDeviceInfo = deviceInfo;
                }
            }
            return cpResult;
        }

        /// <summary>
        /// This method tries to reconnect to device previously connected 
        /// </summary>
        /// <returns> the connection result </returns>
        public virtual CPResult ReconnectToDevice(bool startDSPRTC)
        {

            // This reuses the last device that connected successfully, and startDSPRTC is not used
            // here. If nothing has connected yet, m_ConnectedDeviceInfo is null and a failure
            // result is returned.
            if (m_ConnectedDeviceInfo == null)
            {
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_NO_CONNECTION, strDeviceNotAvailable);
            }
            // The field itself goes in by ref, and ConnectToDevice assigns it to itself again on
            // success.
            return ConnectToDevice(ref m_ConnectedDeviceInfo);
        }

        /// <summary>
        /// This method is used to Disconnect from the device that has been connected 
        /// </summary>
        /// <returns></returns>
        public CPResult DisconnectFromDevice()
        {
            CPResult cpResult = null;

            if (m_transporter == null)
            {
                cpResult = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_ERR_NO_TRANSPORTER, strTransportError);
            }
            else
            {
                // Disconnecting does not clear m_ConnectedDeviceInfo, so ReconnectToDevice can
                // still reach the last device afterwards.
                cpResult = m_transporter.DisconnectFromDevice();
            }

            return cpResult;
        }


        /// <summary>
        /// This method will check to see whether kymera is ready for
        /// communication or not. It returns True, false is returned otherwise.
        /// It is also going to set an error string explaining the 
        /// cause for failure which will be used for debugging purpose.
        /// </summary>
        /// <param name="strDeviceError"></param>
        /// <returns></returns>
        public bool IsDeviceReady(ref string strDeviceError)
        {
            // bResult is filled by the transporter through ref; it starts false so a missing
            // transporter cannot leave it true.
            bool bResult = false;
            string strError = "";
            bool bStatus = false;
            // Starts true and is cleared by every failing condition below.
            bool bReady = true;

            if (m_transporter != null)
            {
                //this method check if the device connected and alos wherether register read and write is working fien or not
                bStatus = m_transporter.CheckDeviceReady(ref bResult, out strError);
                // Ready only when the transporter sets bResult true and also returns false from
                // CheckDeviceReady. For example, bResult true with return value false gives ready,
                // while bResult true with return value true gives not ready.
                if (!bResult || bStatus == true)
                {
                    bReady = false;
                }                
            }
            else
            {
                bReady = false;
            }

            // The caller's string is always overwritten, and it is empty when no transporter
            // exists.
            strDeviceError = strError;

            return bReady;
        }


        /// <summary>
        /// Reports through the flag whether the connected chip answers; the result only says
        /// whether the check could be made.
        /// </summary>
        public CPResult IsPhoneConnected(ref bool connected)
        {
            if (m_transporter == null)
            {
                connected = false;
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_ERR_NO_TRANSPORTER, strTransportError);
            }

            string strError = "";
            // Readiness is checked through IsDeviceReady, so the same two transporter flags decide
            // the connected value.
            connected = IsDeviceReady(ref strError);
            // The result is INFO/TC_SUCCESS even when the device does not answer; the readiness
            // error text goes into the message only in that case.
            return new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_SUCCESS, connected ? "" : strError);
        }


        /// <summary>
        /// This method returns the System change event (if any) since last poll event.
        /// </summary>
        /// <param name="systemevent"></param>
        /// <returns></returns>
        public CPResult GetSystemEvent(ref EOBPMSystemEvent systemevent)
        {
            CPResult cpResut = null;
            // Pattern used by every query below: build a typed command, upcast it into a
            // BaseKymeraCommand local for the transporter, then read the answer from the typed
            // variable. This relies on the transporter filling the object it was handed, not on
            // the ref being pointed at a new one.
            CMDGetSystemEvent cmdGetSysCfgEvent = new CMDGetSystemEvent();
            BaseKymeraCommand baseCMDSet = cmdGetSysCfgEvent;
            // No null check on m_transporter here, unlike ConnectToDevice, so this needs a plugin
            // that has not been disposed.
            cpResut = m_transporter.GetData(ref baseCMDSet);

            if (cpResut.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                // Copied only on success; on failure the caller's ref value is left as it was.
                systemevent = cmdGetSysCfgEvent.syschangeevent;
            }
            else
            {
                string strResut = string.Format("Failed to read System Change event.");
                // The transporter's result object is reused with its code replaced by
                // TC_CMD_FAILURE, so its original failure code is not passed back.
                cpResut.SetResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_CMD_FAILURE, strResut);
            }

            return cpResut;

        }


        /// <summary>
        /// This method returns list of available (loaded) CAPid-s read from chip.
        /// </summary>
        /// <param name="capList"></param>
        /// <returns></returns>
        public CPResult GetAvailableCapabilities(out List<uint> capList)
        {
            CPResult cpResult = null;
            // The caller gets this empty list when the read fails, and the command's list when it
            // succeeds.
            capList = new List<uint>();

            CMDGetAvailCapIDList cmdGetAvailCapID = new CMDGetAvailCapIDList();
            BaseKymeraCommand baseCMDSet = cmdGetAvailCapID;
            cpResult = m_transporter.GetData(ref baseCMDSet);

            if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                // Hands back the command's own list object directly.
                capList = cmdGetAvailCapID.listCapIds;
            }
            else
            {
                string strResut = string.Format("Failed to read Available capabilities.");
                cpResult.SetResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_CMD_FAILURE, strResut);
            }

            return cpResult;

        }


        /// <summary>
        /// This method returns the list of Operator IDs and Cap ID map loaded on kymera chip currently.
        /// </summary>
        /// <param name="opMap"></param>
        /// <returns></returns>
        public CPResult GetOperatorList(out Dictionary<uint, uint> opMap)
        {
            CPResult cpResut = null;
            // Empty map on failure; on success, the command's map, keyed by operator ID with the
            // capability ID as the value.
            opMap = new Dictionary<uint,uint>();
            CMDGetOperatorList cmdReadOperatorList = new CMDGetOperatorList();
            BaseKymeraCommand baseCMDSet = cmdReadOperatorList;
            cpResut=m_transporter.GetData(ref baseCMDSet);

            if (cpResut.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                // The command's dictionary is returned as-is.
                opMap = cmdReadOperatorList.OpIDCapIDMap;
            }
            else
            {
                string strResut = string.Format("Failed to read the operator list.");
                cpResut.SetResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_CMD_FAILURE, strResut);
            }

            return cpResut;
        }


        /// <summary>
        /// This method returns list of connections for the given Operator ID.
        /// </summary>
        /// <param name="mapConnections"></param>
        /// <param name="OpID"></param>
        /// <returns></returns>
        public CPResult GetConnectionList(out Dictionary<uint, structConnection> mapConnections, ushort OpID)
        {
            mapConnections = new Dictionary<uint, structConnection>();
            CPResult cpResut = null;

            // The operator ID is a ushort here, while most other per-operator methods take a uint.
            CMDGetConnectionList cmdConnectionList = new CMDGetConnectionList(OpID);
            BaseKymeraCommand baseCMDSet = cmdConnectionList;
            cpResut = m_transporter.GetData(ref baseCMDSet);

            if (cpResut.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                // On success the command's own map is handed back; on failure the caller keeps the
                // empty map created above.
                mapConnections = cmdConnectionList.m_mapConnections;
            }
            else
            {
                string strResut = string.Format("Failed to read the connection list.");
                cpResut.SetResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_CMD_FAILURE, strResut);
            }

            return cpResut;
        }


        /// <summary>
        /// This method return the endpoint ID information when provided with an input endpoint ID
        /// </summary>
        /// <param name="endpointID"></param>
        /// <param name="listEndPointInfo"></param>
        /// <returns></returns>
        public CPResult GetEndpointInfo(uint endpointID, out List<uint> listEndPointInfo)
        {
            CPResult cpResut = null;
            listEndPointInfo = new List<uint>();

            // The endpoint ID is fixed when the command is built and is sent with it.
            CMDGetEndPointInfo cmdGetEndPointInfo = new CMDGetEndPointInfo(endpointID);
            BaseKymeraCommand baseCMDSet = cmdGetEndPointInfo;
            cpResut = m_transporter.GetData(ref baseCMDSet);

            if (cpResut.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                listEndPointInfo = cmdGetEndPointInfo.listEndInfo;
                
            }
            else
            {
                // The ID is shown in upper-case hex, so 255 is reported as "0xFF".
                string strResut = string.Format("Failed to get Endpoint information for ID =0x{0}.", endpointID.ToString("X"));
                cpResut.SetResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_CMD_FAILURE, strResut);
            }


            return cpResut;
        }


        /// <summary>
        /// This method returns the build and Version of Kymera Software.
        /// </summary>
        /// <param name="strKymeraBuild"></param>
        /// <param name="strKymeraVersion"></param>
        /// <returns></returns>
        public CPResult GetKymeraVersion(out string strKymeraBuild, out string strKymeraVersion)
        {
            CPResult cpResut = null;
            strKymeraBuild = "";
            strKymeraVersion = "";

            // No input is needed; the build and version strings come back in the command's fields.
            CMDGetKymeraVersion cmdGetKymeraVersuib= new CMDGetKymeraVersion();
            BaseKymeraCommand baseCMDSet = cmdGetKymeraVersuib;
            cpResut = m_transporter.GetData(ref baseCMDSet);

            if (cpResut.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                // Both strings are set only on success and stay empty otherwise.
                strKymeraBuild = cmdGetKymeraVersuib.m_strKymeraBuild;
                strKymeraVersion = cmdGetKymeraVersuib.m_strKymeraVersion;
            }
            else
            {
                string strResut = string.Format("Failed to read the kymera version.");
                cpResut.SetResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_CMD_FAILURE, strResut);
            }


            return cpResut;
        }


        /// <summary>
        /// This method returns the memory heap and pool information in form of string.
        /// </summary>
        /// <param name="strMemoryUsage"></param>
        /// <param name="pMin"></param>
        /// <param name="pSize"></param>
        /// <param name="pCur"></param>
        /// <param name="hMin"></param>
        /// <param name="hSize"></param>
        /// <param name="hCur"></param>
        /// <returns></returns>
        public CPResult GetMemoryUsage(out string strMemoryUsage, out int hCur, out int hSize, out int hMin, out int pCur, out int pSize, out int pMin) //includes clearmem
        {
            CPResult cpResut = null;
            strMemoryUsage = "";
            hCur = 0;
            hSize = 0;
            hMin = 0;
            pCur = 0;
            pSize = 0;
            pMin = 0;

            // The watermark-clear command must succeed before usage is read; if it fails, every
            // output stays zero or empty and the clear failure is reported.
            CMDClearMemWaterMarks cmdClearMemWM = new CMDClearMemWaterMarks();
            BaseKymeraCommand baseCMDSet = cmdClearMemWM;
            cpResut = m_transporter.GetData(ref baseCMDSet);

            if (cpResut.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                CMDGetMemoryUsage cmdGetMemoryUsage = new CMDGetMemoryUsage();
                baseCMDSet = cmdGetMemoryUsage;
                // The same BaseKymeraCommand local is reused for the second command, and cpResut
                // now holds the second call's result.
                cpResut = m_transporter.GetData(ref baseCMDSet);
                // A failure of this second read is returned with the transporter's own code and
                // message, unlike a failure of the clear step; the outputs then stay zero or
                // empty.
                if (cpResut.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    // The three heap values and three pool values are copied only after both
                    // commands succeed.
                    hCur = cmdGetMemoryUsage.m_heapCur;
                    hSize = cmdGetMemoryUsage.m_heapSize;
                    hMin = cmdGetMemoryUsage.m_heapMin;
                    pCur = cmdGetMemoryUsage.m_poolCur;
                    pSize = cmdGetMemoryUsage.m_poolSize;
                    pMin = cmdGetMemoryUsage.m_poolMin;

                    strMemoryUsage = cmdGetMemoryUsage.m_strMemUsage;
                }

            }
            else
            {
                string strResut = string.Format("Failed to read the memory usage.");
                cpResut.SetResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_CMD_FAILURE, strResut);
            }


            return cpResut;
        }


        /// <summary>
        /// This method returns the MIPS for the given operator.
        /// </summary>
        /// <param name="opID"></param>
        /// <param name="strMIPS"></param>
        /// <param name="mcps"></param>
        /// <param name="free"></param>
        /// <returns></returns>
        public CPResult ReadMIPS(uint opID, out string strMIPS, out double mcps, out double free)
        {
            CPResult cpResut = null;
            strMIPS = "";
            mcps = 0.0;
            free = 0.0;

            // The profiler should be enabled through SetProfilerState for MIPS data to be
            // produced.
            CMDGetMIPS cmdGetMIPS = new CMDGetMIPS(opID);
            BaseKymeraCommand baseCMDSet = cmdGetMIPS;
            cpResut = m_transporter.GetData(ref baseCMDSet);

            if (cpResut.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                // The text form and the two numbers are copied together, and only on success.
                strMIPS = cmdGetMIPS.m_strMIPS;
                mcps = cmdGetMIPS.m_mcps;
                free = cmdGetMIPS.m_free;
            }
            else
            {
                string strResut = string.Format("Failed to read the MIPS for OpID=0x{0}.", opID.ToString("X"));
                cpResut.SetResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_CMD_FAILURE, strResut);
            }


            return cpResut;
        }


        /// <summary>
        /// This method sets the profiler active or inactive so that MIPS data hvae been retrieved.
        /// </summary>
        /// <returns></returns>
        public CPResult SetProfilerState(bool bEnable)
        {
            CPResult cpResut = null;

            // Uses SetData, and the transporter's result is returned unchanged, with no failure
            // rewrite as in the read methods.
            CMDSetProfilerState cmdSetProfilerState = new CMDSetProfilerState(bEnable);
            BaseKymeraCommand baseCMDSet = cmdSetProfilerState;
            cpResut = m_transporter.SetData(ref baseCMDSet);

            return cpResut;
        }


        /// <summary>
        /// This method returns the usecase ID and PS ID for a given operator.
        /// </summary>
        /// <param name="opID"></param>
        /// <param name="ulUCID"></param>
        /// <param name="ulPSID"></param>
        /// <returns></returns>
        public CPResult GetUseCaseID(uint opID, out uint ulUCID, out uint ulPSID)
        {
            ulUCID = 0;
            ulPSID = 0;
            CPResult cpResut = null;

            // Reads two values for one operator; they are copied into the outputs only on success,
            // and both stay 0 on failure.
            CMDGetUseCaseID cmdUCID = new CMDGetUseCaseID(opID);
            BaseKymeraCommand baseCMDSet = cmdUCID;
            cpResut = m_transporter.GetData(ref baseCMDSet);

            if (cpResut.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                ulUCID = cmdUCID.m_ulUCID;
                ulPSID = cmdUCID.m_ulPSID;
            }
            else
            {
                string strResut = string.Format("Failed to read UCID for OpID=0x{0}.", opID.ToString("X"));
                cpResut.SetResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_CMD_FAILURE, strResut);
            }


            return cpResut;
        }


        /// <summary>
        /// This method sets the usecase ID for a given operator.
        /// </summary>
        /// <param name="opID"></param>
        /// <param name="UCID"></param>
        /// <returns></returns>
        public CPResult SetUseCaseID(uint opID, uint UCID)
        {
            CPResult cpResut = null;

            CMDSetUseCaseID cmdSetUseCaseID = new CMDSetUseCaseID(opID, UCID);
            BaseKymeraCommand baseCMDSet = cmdSetUseCaseID;
            // This setter goes through GetData, not SetData; only the result code is checked, and
            // the command holds no data that is read back.
            cpResut = m_transporter.GetData(ref baseCMDSet);

            if (cpResut.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                string strResut = string.Format("Failed to set UCID for OpID=0x{0}.", opID.ToString("X"));
                cpResut.SetResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_CMD_FAILURE, strResut);
            }

            return cpResut;
        }


        /// <summary>
        /// This method retrieves licensed info for all licenses if licens is given otherwise retrieves a signle licensing info for given license.
        /// </summary>
        /// <param name="listLicense"></param>
        /// <param name="licenstatus"></param>
        /// <returns></returns>
        public CPResult GetLicensing(List<uint> listLicense, ref string licenstatus)
        {
            CPResult cpResult = null;

            // The caller's list is handed to the command unchanged, so whether it selects one
            // licence or all is decided inside the command.
            CMDGetLicensing cmdGetLicensing = new CMDGetLicensing(listLicense);
            BaseKymeraCommand baseCMDSet = cmdGetLicensing;
            cpResult = m_transporter.GetData(ref baseCMDSet);
            
            if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                // Written only on success; on failure the caller's ref string keeps its previous
                // value.
                licenstatus = cmdGetLicensing.m_strLicensed;
                
            }
            else
            {
                // Unlike the other queries, a failure here creates a new result with
                // TC_NO_CONNECTION, so the transporter's result object is dropped.
                cpResult = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_NO_CONNECTION, "No Licensing available");
            }
            
            return cpResult;

        }


        /// <summary>
        /// This method return firmware version on sub system.
        /// </summary>
        /// <param name="major"></param>
        /// <param name="minor"></param>
        /// <returns></returns>
        public CPResult ReadVersion(uint opID, out string major, out string minor)
        {

            CPResult cpResut = new CPResult("Read Version");
            major = "";
            minor = "";

            CMDReadVersion cmdReadVersion = new CMDReadVersion(opID);
            BaseKymeraCommand baseCMDSet = cmdReadVersion;
            // The result built above is replaced here by the transporter's result.
            cpResut = m_transporter.GetData(ref baseCMDSet);

            if (cpResut.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                // Major and minor are strings, not numbers, and stay empty when the read fails.
                major = cmdReadVersion.m_strMajor;
                minor = cmdReadVersion.m_strMinor;
            }
            else
            {
                string strResut = string.Format("Failed to read the version for OpID=0x{0}.", opID.ToString("X"));
                cpResut.SetResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_CMD_FAILURE, strResut);
            }


            return cpResut;

        }


        /// <summary>
        /// This method reads the runtim statistics from kymera for given operator.
        /// </summary>
        /// <param name="opID"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public CPResult ReadStatistics(uint opID, uint count, out List<uint> listStatistics)
        {
            CPResult cpResut = null;
            listStatistics = new List<uint>();

            // count is passed to the command together with the operator ID.
            CMDReadStatus cmdReadStatus = new CMDReadStatus(opID, count);
            BaseKymeraCommand baseCMDSet = cmdReadStatus;
            cpResut = m_transporter.GetData(ref baseCMDSet);

            if (cpResut.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                // On success the command's statistics list is returned; otherwise the empty list
                // created above.
                listStatistics = cmdReadStatus.m_listStatistics;
            }
            else
            {
                string strResut = string.Format("Failed to read the statistics for OpID=0x{0}.", opID.ToString("X"));
                cpResut.SetResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_CMD_FAILURE, strResut);
            }


            return cpResut;
        }


        /// <summary>
        /// This method returns the current parameters of an operator.
        /// </summary>
        /// <param name="opID"></param>
        /// <param name="listParameters"></param>
        /// <param name="count"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public CPResult ReadParam(uint opID, out List<uint> listParameters, ushort count, ushort offset)
        {
            listParameters = new List<uint>();
            CPResult cpResut = null;

            // count and offset are forwarded to the command, so the range of parameters read is
            // decided there.
            CMDReadParam cmdReadParam = new CMDReadParam(opID, count, offset);
            BaseKymeraCommand baseCMDSet = cmdReadParam;
            cpResut = m_transporter.GetData(ref baseCMDSet);

            if (cpResut.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                listParameters = cmdReadParam.m_listParameters;
            }
            else
            {
                string strResut = string.Format("Failed to read the current parameters for OpID=0x{0}.", opID.ToString("X"));
                cpResut.SetResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_CMD_FAILURE, strResut);
            }


            return cpResut;
        }


        /// <summary>
        /// This method returns the default parameters for the provided operator.
        /// </summary>
        /// <param name="opID"></param>
        /// <param name="listDefParameters"></param>
        /// <param name="count"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public CPResult ReadDefaults(uint opID, out List<uint> listDefParameters, ushort count, ushort offset)
        {
            listDefParameters = new List<uint>();
            CPResult cpResut = null;

            // Built like ReadParam, with the same count and offset forwarding, but it asks for
            // defaults instead of current values.
            CMDReadDefaults cmdReadDefaults = new CMDReadDefaults(opID, count, offset);
            BaseKymeraCommand baseCMDSet = cmdReadDefaults;
            cpResut = m_transporter.GetData(ref baseCMDSet);

            if (cpResut.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                listDefParameters = cmdReadDefaults.m_listDefParameters;
            }
            else
            {
                string strResut = string.Format("Failed to read the default parameters for OpID=0x{0}.", opID.ToString("X"));
                cpResut.SetResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_CMD_FAILURE, strResut);
            }


            return cpResut;
        }


        /// <summary>
        /// This method writes parameters on specific operator.
        /// </summary>
        /// <param name="opID"></param>
        /// <param name="numBlocks"></param>
        /// <param name="listParam"></param>
        /// <param name="bResetToDefaults"></param>
        /// <returns></returns>
        public CPResult WriteParam(uint opID, uint numBlocks, List<uint> listParam, bool bResetToDefaults)
        {
            CPResult cpResult = null;

            // numBlocks, the parameter words and the reset flag all go into the command; SetData
            // sends it.
            CMDWriteParam cmdWriteParam = new CMDWriteParam(opID, numBlocks, listParam, bResetToDefaults);
            BaseKymeraCommand baseCMDSet = cmdWriteParam;
            cpResult = m_transporter.SetData(ref baseCMDSet);

            // Only failures are rewritten; a successful SetData result is returned untouched.
            if (cpResult.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                string strResut = string.Format("Failed to write the parameters for Op ID=0x{0:X}.", opID);
                cpResult.SetResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_CMD_FAILURE, strResut);
            }

            return cpResult;
        }


        /// <summary>
        /// This method reads persistent data stored on chip for given cap ID and UCD.
        /// </summary>
        /// <param name="capID"></param>
        /// <param name="UCID"></param>
        /// <param name="listPersistentInfo"></param>
        /// <returns></returns>
        public CPResult ReadPersistent(uint capID, uint UCID, out List<uint> listPersistentInfo)
        {
            listPersistentInfo = new List<uint>();
            CPResult cpResgetPersistenceut = null;

            // Persistent data is looked up by capability ID and use-case ID, not by operator ID.
            CMDReadPersistence cmdReadPersistence = new CMDReadPersistence(capID, UCID);
            BaseKymeraCommand baseCMDSet = cmdReadPersistence;
            cpResgetPersistenceut = m_transporter.GetData(ref baseCMDSet);

            if (cpResgetPersistenceut.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                // On failure the caller keeps the empty list created at the top of the method.
                listPersistentInfo = cmdReadPersistence.m_listPersistence;
            }
            else
            {
                string strResut = string.Format("Failed to read persistent for Cap ID=0x{0}.", capID.ToString("X"));
                cpResgetPersistenceut.SetResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_CMD_FAILURE, strResut);
            }


            return cpResgetPersistenceut;
        }


        /// <summary>
        /// This method writes persistent data stored on chip for given cap ID and UCD.
        /// </summary>
        /// <param name="capID"></param>
        /// <param name="UCID"></param>
        /// <param name="listPersistentInfo"></param>
        /// <returns></returns>
        public CPResult WritePersistent(uint capID, uint UCID, List<uint> listPersistentInfo)
        {
            CPResult cpResutlt = null;

            // The caller's list is handed to the command for writing, together with the two IDs.
            CMDWritePersistence cmdWritePersistence = new CMDWritePersistence(capID, UCID, listPersistentInfo);

            BaseKymeraCommand baseCMDSet = cmdWritePersistence;

            cpResutlt = m_transporter.SetData(ref baseCMDSet);

            if (cpResutlt.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                string strResut = string.Format("Failed to write the persistent for Cap ID=0x{0:X}.", capID);
                cpResutlt.SetResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_CMD_FAILURE, strResut);
            }

            return cpResutlt;

        }


        /// <summary>
        /// This method sets the control command on an operator.
        /// </summary>
        /// <param name="OpID"></param>
        /// <param name="ctrlCmdID"></param>
        /// <param name="usValue"></param>
        /// <returns></returns>
        public CPResult SetControlCmd(uint OpID, ushort ctrlCmdID, ushort usValue, bool bIsDisableOverrideCmd)
        {
            CPResult cpResult = null;

            // Sends a single control command ID and value to one operator; the disable-override
            // flag goes into the command too.
            CMDSetControlCmd cmdSetControlCmd = new CMDSetControlCmd(OpID, ctrlCmdID, usValue, bIsDisableOverrideCmd);
            BaseKymeraCommand baseCMDSet = cmdSetControlCmd;
            cpResult = m_transporter.SetData(ref baseCMDSet);

            if (cpResult.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                string strResut = string.Format("Failed to set the control command for OpID=0x{0:X}.", OpID);
                cpResult.SetResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_CMD_FAILURE, strResut);
            }


            return cpResult;
        }


        /// <summary>
        /// This method sets the control command on an operator.
        /// cmd data first 2 is ID and next 2 is value
        /// </summary>
        /// <param name="OpID"></param>
        /// <param name="listcmdData"></param>
        /// <returns></returns>
        public CPResult SetControlCmd(uint OpID, List<uint> listcmdData)
        {
            CPResult cpResult = null;

            // List form of the control command; the words are passed through without any check on
            // their count.
            CMDSetControlListCmd cmdSetControlListCmd = new CMDSetControlListCmd(OpID, listcmdData);
            BaseKymeraCommand baseCMDSet = cmdSetControlListCmd;
            cpResult = m_transporter.SetData(ref baseCMDSet);

            if (cpResult.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                string strResut = string.Format("Failed to set the control command for OpID=0x{0:X}.", OpID);
                cpResult.SetResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_CMD_FAILURE, strResut);
            }


            return cpResult;
        }


        /// <summary>
        /// This method returns the content present on specific memory location.
        /// </summary>
        /// <param name="Address"></param>
        /// <param name="length"></param>
        /// <param name="listMemoryData"></param>
        /// <returns></returns>
        public CPResult ReadMemory(uint Address, uint length, out List<uint> listMemoryData)
        {
            CPResult cpResult = null;
            listMemoryData = new List<uint>();

            // Address and length go to the command unchanged; the words read come back in
            // m_listMemoryData.
            CMDReadMemory cmdReadMemory = new CMDReadMemory(Address, length);
            BaseKymeraCommand baseCMDSet = cmdReadMemory;
            cpResult = m_transporter.GetData(ref baseCMDSet);

            if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                listMemoryData = cmdReadMemory.m_listMemoryData;
            }
            else
            {
                string strResut = string.Format("Failed to read the memory at address=0x{0:X}.", Address);
                cpResult.SetResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_CMD_FAILURE, strResut);
            }


            return cpResult;
        }


        /// <summary>
        /// This method writes data at a specific memory location.
        /// </summary>
        /// <param name="Address"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public CPResult WriteMemory(uint Address, List<uint> data)
        {
            CPResult cpResutlt = null;

            // Writes the caller's words starting at Address; a failure is reported with the
            // address in hex.
            CMDWriteMemory cmdWriteMemory = new CMDWriteMemory(Address, data);
            BaseKymeraCommand baseCMDSet = cmdWriteMemory;
            cpResutlt = m_transporter.SetData(ref baseCMDSet);

            if (cpResutlt.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                string strResut = string.Format("Faied to write data at memory address=0x{0:X}.", Address);
                cpResutlt.SetResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_CMD_FAILURE, strResut);
            }

            return cpResutlt;

        }


        /// <summary>
        /// This method retrieves chip version information.
        /// </summary>
        /// <param name="chipversion"></param>
        /// <returns></returns>
        public CPResult GetChipVersion(ref ushort chipversion)
        {
            CPResult cpResutlt = null;
            // The three chip-info methods differ only in this selector and in how they convert
            // ChipResponseInfo.
            ECmdChipInfoType eCmdChipInfoType = ECmdChipInfoType.CMD_VERSION;

            CMDGetChipInfo cmdGetChipInfo = new CMDGetChipInfo(eCmdChipInfoType);
            BaseKymeraCommand baseCMDSet = cmdGetChipInfo;
            cpResutlt = m_transporter.GetData(ref baseCMDSet);

            if (cpResutlt.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                // ushort.Parse throws FormatException or OverflowException when the response text
                // is not a decimal number from 0 to 65535, and that exception is not caught here.
                chipversion = ushort.Parse(cmdGetChipInfo.ChipResponseInfo);
            }
            else
            {
                string strResut = string.Format("Failed to read the chip version.");
                cpResutlt.SetResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_CMD_FAILURE, strResut);
            }

            return cpResutlt;

        }

        /// <summary>
        /// This method retrieves chip name.
        /// </summary>
        /// <param name="chipname"></param>
        /// <returns></returns>
        public CPResult GetChipName(ref string chipname)
        {
            CPResult cpResutlt = null;
            ECmdChipInfoType eCmdChipInfoType = ECmdChipInfoType.CMD_CHIPNAME;

            CMDGetChipInfo cmdGetChipInfo = new CMDGetChipInfo(eCmdChipInfoType);
            BaseKymeraCommand baseCMDSet = cmdGetChipInfo;
            cpResutlt = m_transporter.GetData(ref baseCMDSet);

            if (cpResutlt.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                chipname = cmdGetChipInfo.ChipResponseInfo;
                // Side effect: a successful name read also updates m_LicensingProdID, which
                // GetFeatureList uses afterwards.
                SetLicensingID(chipname);

            }
            else
            {
                string strResut = string.Format("Failed to read the Chip name.");
                cpResutlt.SetResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_CMD_FAILURE, strResut);
            }

            return cpResutlt;
        }
        /// <summary>
        /// Maps a reported chip name to a licensing product ID; a name that matches no key leaves
        /// the current ID unchanged.
        /// </summary>
        private void SetLicensingID(string chipname)
        {
            // Upper-casing makes the match case-insensitive against the upper-case keys below; a
            // null chipname would throw here.
            string strChipName = chipname.ToUpper();
            // Some keys share a product ID. The table is built again on every call.
            Dictionary<string, ELICENCING_W0_PRODUCT_ID> mapChipName = new Dictionary<string, ELICENCING_W0_PRODUCT_ID>() 
            {   {"CSR8670", ELICENCING_W0_PRODUCT_ID.LICENCING_W0_PRODUCT_ID_CSR8670},
                {"CSR8675", ELICENCING_W0_PRODUCT_ID.LICENCING_W0_PRODUCT_ID_CSR8675},
                {"CSR8676", ELICENCING_W0_PRODUCT_ID.LICENCING_W0_PRODUCT_ID_CSR8676},
                {"CSRATLAS7DA", ELICENCING_W0_PRODUCT_ID.LICENCING_W0_PRODUCT_ID_CSR_ATLAS7DA},
                {"AMBER", ELICENCING_W0_PRODUCT_ID.LICENCING_W0_PRODUCT_ID_AMBER},
                {"PRESTO", ELICENCING_W0_PRODUCT_ID.LICENCING_W0_PRODUCT_ID_PRESTO},
                {"CSRA68100", ELICENCING_W0_PRODUCT_ID.LICENCING_W0_PRODUCT_ID_CSRA68100},
                {"CSRA68105", ELICENCING_W0_PRODUCT_ID.LICENCING_W0_PRODUCT_ID_CSRA68100},
                {"QCC5120", ELICENCING_W0_PRODUCT_ID.LICENCING_W0_PRODUCT_ID_QCC5120},
                {"QCC5121", ELICENCING_W0_PRODUCT_ID.LICENCING_W0_PRODUCT_ID_QCC5121},
                {"QCC5122", ELICENCING_W0_PRODUCT_ID.LICENCING_W0_PRODUCT_ID_QCC5122},
                {"QCC5123", ELICENCING_W0_PRODUCT_ID.LICENCING_W0_PRODUCT_ID_QCC5123},
                {"QCC5124", ELICENCING_W0_PRODUCT_ID.LICENCING_W0_PRODUCT_ID_QCC5124},
                {"QCC5125", ELICENCING_W0_PRODUCT_ID.LICENCING_W0_PRODUCT_ID_QCC5125},
                {"QCC3020", ELICENCING_W0_PRODUCT_ID.LICENCING_W0_PRODUCT_ID_QCC3020},
                {"QCC3021", ELICENCING_W0_PRODUCT_ID.LICENCING_W0_PRODUCT_ID_QCC3021},
                {"QCC3022", ELICENCING_W0_PRODUCT_ID.LICENCING_W0_PRODUCT_ID_QCC3022},
                {"QCC3023", ELICENCING_W0_PRODUCT_ID.LICENCING_W0_PRODUCT_ID_QCC3023},
                {"QCC3024", ELICENCING_W0_PRODUCT_ID.LICENCING_W0_PRODUCT_ID_QCC3024},
                {"QCC3025", ELICENCING_W0_PRODUCT_ID.LICENCING_W0_PRODUCT_ID_QCC3025},
                {"QCC3026", ELICENCING_W0_PRODUCT_ID.LICENCING_W0_PRODUCT_ID_QCC3026},
                {"QCC3027", ELICENCING_W0_PRODUCT_ID.LICENCING_W0_PRODUCT_ID_QCC3027},
                {"QCC3028", ELICENCING_W0_PRODUCT_ID.LICENCING_W0_PRODUCT_ID_QCC3028},
                {"QCC3029", ELICENCING_W0_PRODUCT_ID.LICENCING_W0_PRODUCT_ID_QCC3029},
                {"QCC3030", ELICENCING_W0_PRODUCT_ID.LICENCING_W0_PRODUCT_ID_QCC3030},
                {"QCC3031", ELICENCING_W0_PRODUCT_ID.LICENCING_W0_PRODUCT_ID_QCC3031},
                {"QCC3032", ELICENCING_W0_PRODUCT_ID.LICENCING_W0_PRODUCT_ID_QCC3032},
                {"QCC3033", ELICENCING_W0_PRODUCT_ID.LICENCING_W0_PRODUCT_ID_QCC3033},
                {"QCC3034", ELICENCING_W0_PRODUCT_ID.LICENCING_W0_PRODUCT_ID_QCC3034}
            };

            // Matching is by substring, not equality, so a name that only contains a key, for
            // example one with a suffix, still matches. The first key found while enumerating
            // wins, and the loop stops there.
            foreach (KeyValuePair<string, ELICENCING_W0_PRODUCT_ID> pair in mapChipName)
            {
                if (strChipName.Contains(pair.Key))
                {
                    m_LicensingProdID = pair.Value;
                    break;
                }
            }
        }

        /// <summary>
        /// This method retrieves chip firmware version information.
        /// </summary>
        /// <param name="firmwareversion"></param>
        /// <returns></returns>
        public CPResult GetFirmwareVersion(ref string firmwareversion)
        {
            // The firmware version is returned as the raw response text, without parsing.
            CPResult cpResutlt = null;
            ECmdChipInfoType eCmdChipInfoType = ECmdChipInfoType.CMD_FIRMWAREVER;

            CMDGetChipInfo cmdGetChipInfo = new CMDGetChipInfo(eCmdChipInfoType);
            BaseKymeraCommand baseCMDSet = cmdGetChipInfo;
            cpResutlt = m_transporter.GetData(ref baseCMDSet);

            if (cpResutlt.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                firmwareversion = cmdGetChipInfo.ChipResponseInfo;
            }
            else
            {
                string strResut = string.Format("Failed to read the Firmware version.");
                cpResutlt.SetResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_CMD_FAILURE, strResut);
            }

            return cpResutlt;
        }

        /// <summary>
        /// This method return a list of licensing info.
        /// </summary>
        /// <param name="moduleID"></param>
        public void GetFeatureList(uint moduleID, out List<uint> listLicenseInfo, ref bool bHasLicense)
        {
            ushort[] listLicense = null;
            // Always a new list; the caller's out list is never reused.
            listLicenseInfo = new List<uint>();
            // Chooses a fixed eight-word licence pattern by module ID; several module IDs share
            // the same pattern.
            switch (moduleID)
            {
                case 25:
                    // Most patterns end with the current licensing product ID. Call GetChipName
                    // first, or this word stays the cast catch-all value. For example, moduleID 61
                    // gives {0,0,0,0,1,0,0,ID}.
                    listLicense = new ushort[] { 0x0, 0x0, 0x0, 0x0, 0x4, 0x0, 0x0, (ushort)m_LicensingProdID };
                    bHasLicense = true;
                    break;
                case 61:
                case 149:
                    listLicense = new ushort[] { 0x0, 0x0, 0x0, 0x0, 0x1, 0x0, 0x0, (ushort)m_LicensingProdID };
                    bHasLicense = true;
                    break;
                case 150:
                case 158:
                    listLicense = new ushort[] { 0x0, 0x0, 0x0, 0x0, 0x2, 0x0, 0x0, (ushort)m_LicensingProdID };
                    bHasLicense = true;
                    break;
                case 27:
                case 29:
                case 31:
                case 83:
                case 84:
                case 85:
                    // This group ends with the fixed word 0x0A00 instead of the product ID, so
                    // GetChipName has no effect on it.
                    listLicense = new ushort[] { 0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0x1, 0x0A00 };
                    bHasLicense = true;
                    break;
                case 35:
                case 36:
                    listLicense = new ushort[] { 0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0x2, (ushort)m_LicensingProdID };
                    bHasLicense = true;
                    break;
                case 37:
                case 38:
                    listLicense = new ushort[] { 0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0x4, (ushort)m_LicensingProdID };
                    bHasLicense = true;
                    break;
                case 39:
                case 40:
                    listLicense = new ushort[] { 0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0x8, (ushort)m_LicensingProdID };
                    bHasLicense = true;
                    break;
                case 41:
                case 42:
                    listLicense = new ushort[] { 0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0x40, (ushort)m_LicensingProdID };
                    bHasLicense = true;
                    break;
                case 45:
                case 46:
                    listLicense = new ushort[] { 0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0x80, (ushort)m_LicensingProdID };
                    bHasLicense = true;
                    break;
                case 28:
                case 30:
                case 68:
                case 69:
                case 86:
                    listLicense = new ushort[] { 0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0x100, (ushort)m_LicensingProdID };
                    bHasLicense = true;
                    break;
                case 32:
                case 33:
                case 70:
                case 71:
                case 89:
                    listLicense = new ushort[] { 0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0x200, (ushort)m_LicensingProdID };
                    bHasLicense = true;
                    break;
                default :
                    // Any module ID not listed, for example 0, gives eight zero words and
                    // bHasLicense false.
                    listLicense = new ushort[] {0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0x0};
                    bHasLicense = false;
        		break;

            }
            // Every branch assigns an eight-word array, so listLicenseInfo always ends up with
            // eight entries, each widened from ushort to uint.
            if (listLicense != null && listLicense.Count() > 0)
            {
                for (int i = 0; i < listLicense.Count(); ++i)
                {
                    listLicenseInfo.Add(listLicense[i]);
                }
                    
            }
            

        }


        /// <summary>
        /// IDisposable, release the constructor resource such as COM
        /// but do not dispose itself
        /// </summary>
        public virtual void Dispose()
        {
            // Only the reference is dropped; the transporter itself is not disposed here.
            // Afterwards, the connect, disconnect and readiness methods return
            // TC_ERR_NO_TRANSPORTER or not-ready.
            if (m_transporter != null)
            {
                m_transporter = null;
            }  
        }



    }
}
