/*
 * Wraps a native USB library, reached through P/Invoke, as an ITransporter that lists devices,
 * connects to one by index and moves command buffers to and from it. GetInstance keeps a single
 * process-wide object in a static field. Its constructor creates the native object and initializes
 * it by DLL name, then by GUID if that fails. GetData and SetData take a shared AutoResetEvent
 * with a timeout, so only one transfer runs at a time. Each builds the request through
 * BaseACPHCommand, makes up to three native attempts and releases the event again on every return
 * after taking it. Close frees the native object and clears the singleton so the next GetInstance
 * builds a fresh one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.Diagnostics.Logging;
using System.Threading;

namespace obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin
{
    /// <summary>
    /// GetInstance stores the first instance it builds successfully in a static field and returns
    /// that same object to every later caller until Close clears the field.
    /// </summary>
    internal class ThesyconUSBTransporter : ITransporter
    {
        //Specify the number of retries while sending a command
        protected const int NUM_OF_RETRIES = 3;
        //Specify the delay in milliseconds between a connection retry
        protected const int DELAY_BETWEEN_CONNECT_RETRIES = 2000;
        //Specify the amount of timeout to acquire connection check for Thesycon
        protected const int CONNECTION_CHECK_INTERVAL = 5000;
        //Specify max connected phone supported
        protected const int MAX_CONNECTED_PHONES = 10;
        //Specify the minimum Response buffer length i.e. Payload with ACPH header
        protected const int MIN_RESP_BUF_LEN = 7;
        //Specify the Device RTC refresh interval
        protected const int DSP_RTC_REFRESH_INTERVAL = 3000; //3 sec
        //Specify the delay between CM flush for RTM verification and the first RTM command
        protected const int RTM_VERIFY_WAIT_INTERVAL = 1000; // 1 sec

        /// <summary>
        /// The 8-byte header and 56-byte payload sizes add up to a 64-byte USB package.
        /// </summary>
        private const int USB_HEADER_SIZE_PER_PACKAGE = 8;
        private const int USB_PAYLOAD_SIZE_PER_PACKAGE = 56;

        /// <summary>
        /// Device names are this prefix plus the zero-based index, so index 2 becomes
        /// "USB_Device_2".
        /// </summary>
        private const string DEVNAME_PREFIX = "USB_Device_";

        /// <summary>
        /// Only GetInstance sets this field and only Close clears it; the constructor reads it but
        /// never assigns it.
        /// </summary>
        private static ThesyconUSBTransporter m_singletonInstance = null;
        /// <summary>
        /// Handle to the native object, passed as the first argument of every native call; it stays
        /// IntPtr.Zero until the constructor calls CreateInstanceOfThesyconCOM.
        /// </summary>
        private IntPtr m_thesyconComObj = IntPtr.Zero;

        /// <summary>
        /// Created signalled, so the first caller gets it at once. A GetData or SetData call holds
        /// it for its whole transfer, and a second call waits up to CONNECTION_CHECK_INTERVAL for
        /// it.
        /// </summary>
        protected System.Threading.AutoResetEvent m_TransporterOccupiedEvent;

        /*
         * Section: DLL Import Functions
         */
        [DllImport("ThesyconCom", CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr CreateInstanceOfThesyconCOM();

        /// <summary>
        /// The I1 return marshalling reads the native result as a one-byte bool rather than the
        /// default four-byte Win32 BOOL; errorCode carries the native failure reason.
        /// </summary>
        [DllImport("ThesyconCom", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool InitializeThesyconCOMByDllGUID(IntPtr obj, string dllID, out uint errorCode);

        /// <summary>
        /// Same contract as the GUID variant, but the string is a DLL name or path; the constructor
        /// tries this one first.
        /// </summary>
        [DllImport("ThesyconCom", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool InitializeThesyconCOMByDllName(IntPtr obj, string dllName, out uint errorCode);

        [DllImport("ThesyconCom", CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr CloseThesyconCOM(IntPtr obj);

        [DllImport("ThesyconCom", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool FindTUsbDeviceInfo(IntPtr obj, out int connectedDevCount, out uint errorCode);

        [DllImport("ThesyconCom", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool ConnectDeviceByIndex(IntPtr obj, int deviceIndex, out uint errorCode);

        [DllImport("ThesyconCom", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        protected static extern bool DisconnectDevice(IntPtr obj, out uint errorCode);

        /// <summary>
        /// The native side writes up to bufferSize bytes into caller-allocated unmanaged memory.
        /// The managed GetData(ref BaseACPHCommand) overloads this name, and calls are resolved by
        /// argument types.
        /// </summary>
        [DllImport("ThesyconCom", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        protected static extern bool GetData(IntPtr obj, UInt16 acphCmdID, UInt16 bufferSize, IntPtr buffer, out uint errorCode);

        /// <summary>
        /// Unlike GetData, the payload is passed as a managed byte array that the marshaller hands
        /// to native code as input.
        /// </summary>
        [DllImport("ThesyconCom", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        protected static extern bool SetData(IntPtr obj, UInt16 acphCmdID, UInt16 bufferSize, byte[] buffer, out uint errorCode);

        [DllImport("ThesyconCom", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.U4)]
        protected static extern UInt32 GetAPIVersion(IntPtr obj, out uint errorCode);

        [DllImport("ThesyconCom", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.U4)]
        protected static extern UInt32 CheckAPIVersion(IntPtr obj, UInt32 maj, UInt32 min, out uint errorCode);
        /*
         * End of Section: DLL Import Functions
         */

    protected string TTLogTag = "ThesyconUSBTransporter";

        /// <summary>
        /// Protected access to the native handle, for subclasses that override the virtual transfer
        /// methods.
        /// </summary>
        protected IntPtr ThesyconComObj
        {
            get
            {
                return m_thesyconComObj;
            }
        }

        /// <summary>
        /// Read by SetData when its wait for the event times out; this class never assigns it, so
        /// its value comes from callers.
        /// </summary>
        public bool CheckingConnection { set; get; }

        /// <summary>
        /// Gates every PhoneComLogger call made by the log-handling helpers at the end of the
        /// class.
        /// </summary>
        internal bool RecordPhoneCommunication { get; set; }

        /// <summary>
        /// Throws if the native library cannot be initialized by either name or GUID; GetInstance
        /// turns that throw into a null return.
        /// </summary>
        public ThesyconUSBTransporter(WHSPluginConfiguration connectionConfiguration)
        {
            // When an instance is already registered, the constructor returns before any native
            // call or event creation.
            if (m_singletonInstance != null)
            {
                //Check if the dll was already initialized
                return;
            }

            try
            {
                uint errCode = 0;
                m_thesyconComObj = CreateInstanceOfThesyconCOM();
                // Default library name, used when the configuration is null or gives no path.
                string dllPath = "Talvavan_usbaudioapi.dll";
                if ((connectionConfiguration != null) && (!String.IsNullOrEmpty(connectionConfiguration.ThesyconUSBDLLPath)))
                {
                    dllPath = connectionConfiguration.ThesyconUSBDLLPath;
                }
                // First attempt: initialize the native object from the library name or path.
                bool initSuccess = InitializeThesyconCOMByDllName(m_thesyconComObj, dllPath, out errCode);
                if (!initSuccess)
                {
                    //Either the required drivers are not properly installed or the dll was not found
                    //Attempt to use dll GUID
                    if ((connectionConfiguration != null) && (!String.IsNullOrEmpty(connectionConfiguration.ThesyconUSBDLLGUID)))
                    {
                        dllPath = connectionConfiguration.ThesyconUSBDLLGUID;
                    }
                    initSuccess = InitializeThesyconCOMByDllGUID(m_thesyconComObj, dllPath, out errCode);
                    if (!initSuccess) //Not successsful
                    {
                        // The native object is released before throwing, so a failed
                        // initialization does not keep it alive.
                        CloseThesyconCOM(m_thesyconComObj);
                        string DLLInitError = "Please provide its guid/path correctly. Error code: " + errCode.ToString();
                        Logger.Instance.Log(LogMsgTypes.Error, TTLogTag, DLLInitError);
                        throw (new Exception(DLLInitError));
                    }
                }
                //Initialize the event object
                m_TransporterOccupiedEvent = new AutoResetEvent(true);
            }
            catch (Exception ex)
            {
                // This catch also receives the exception thrown just above, so that failure is
                // logged twice and rethrown as a new exception that folds the inner message and
                // stack trace into its text.
                string strError = "Failed to initialize Thesycon dll!" + "\r\n" + ex.Message + "\r\n" + ex.StackTrace;
                Logger.Instance.Log(LogMsgTypes.Error, TTLogTag, strError);
                throw new Exception(strError);
            }
        }

        /// <summary>
        /// Returns an initialized instance of the Thesyconn con object
        /// </summary>
        /// <param name="connectionConfiguration">Connection configuration to be used in case the OEM Dll has not been initialized before</param>
        public static ThesyconUSBTransporter GetInstance(WHSPluginConfiguration connectionConfiguration)
        {
            // A new object is built only when none is stored. Any constructor exception is
            // swallowed and reported as null, so callers must check the result.
            if (m_singletonInstance == null)
            {
                try
                {
                    m_singletonInstance = new ThesyconUSBTransporter(connectionConfiguration);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            return m_singletonInstance;
        }

        #region ITransporter interface implementation

        public TRANSPORTER_TYPE Transporter_Type
        {
            get
            {
                return TRANSPORTER_TYPE.THESYCON;
            }
        }

        public virtual CPResult GetConnectedDeviceList(out Dictionary<int, string> devIndex_NameMap)
        {
            int devCount = 0;
            uint errCode = 0;
            string log = "";
            CPResult dRes = null;
            devIndex_NameMap = null;
            // The native call returns only a device count; the names in the map are built locally
            // from the index.
            if (FindTUsbDeviceInfo(m_thesyconComObj, out devCount, out errCode))
            {
                // A successful query that finds zero devices still leaves the map null and returns
                // TC_UNKNOWN.
                if (devCount < 1)
                {
                    log = "No connected device is detected.";
                    dRes = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_UNKNOWN, log);
                }
                else
                {
                    devIndex_NameMap = new Dictionary<int, string>();
                    // For devCount 3 the map becomes {0:"USB_Device_0", 1:"USB_Device_1",
                    // 2:"USB_Device_2"}; the keys are the same indices ConnectToDevice passes to
                    // native code.
                    for (int i = 0; i < devCount; i++)
                    {
                        string name = DEVNAME_PREFIX + i.ToString();
                        devIndex_NameMap.Add(i, name);
                    }
                    log = string.Format("Getting connected deivces successfully. [Devices: {0}]", devCount);
                    dRes = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_SUCCESS, log);
                }
                Logger.Instance.Log(LogMsgTypes.Information, TTLogTag, log);
            }
            else
            {
                // A failed native query also leaves the map null and returns TC_NO_CONNECTION
                // carrying the native error code.
                log = string.Format("Failed to get connected deivces. [Error code: {0}]", errCode);
                dRes = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_NO_CONNECTION, log);
                Logger.Instance.Log(LogMsgTypes.Error, TTLogTag, log);
            }
            return dRes;
        }

        /// <summary>
        /// index goes straight to the native call; strPhoneName appears only in log text and is
        /// never reassigned, despite being passed by ref.
        /// </summary>
        public virtual CPResult ConnectToDevice(int index, ref string strPhoneName)
        {
            uint errCode = 0;
            string log = "";
            CPResult dRes = null;
            if (ConnectDeviceByIndex(m_thesyconComObj, index, out errCode))
            {
                log = "Connected " + strPhoneName + " successfully.";
                dRes = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_SUCCESS, log);
                Logger.Instance.Log(LogMsgTypes.Information, TTLogTag, log);
            }
            else
            {
                log = string.Format("Failed to connect deivce: {0}. [Error code: {1}]", strPhoneName, errCode);
                dRes = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_NO_CONNECTION, log);
                Logger.Instance.Log(LogMsgTypes.Error, TTLogTag, log);
            }
            return dRes;
        }

        public CPResult DisconnectFromDevice()
        {
            uint errCode = 0;
            string log = "";
            CPResult dRes = null;
            // Phone communication recording is stopped before the native disconnect, even if the
            // disconnect later fails.
            StopRecordingPhoneComm();
            // An exception from the native disconnect is swallowed, and the method then returns
            // null instead of a CPResult.
            try
            {
                if (DisconnectDevice(m_thesyconComObj, out errCode))
                {
                    log = "Disconnected device successfully.";
                    dRes = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_SUCCESS, log);
                    Logger.Instance.Log(LogMsgTypes.Information, TTLogTag, log);
                }
                else
                {
                    log = string.Format("Failed to disconnect deivce. [Error code: {0}]", errCode);
                    dRes = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_NO_CONNECTION, log);
                    Logger.Instance.Log(LogMsgTypes.Error, TTLogTag, log);
                }
            }
            catch (Exception)
            {
            }
            return dRes;
        }

        public virtual CPResult GetData(ref BaseACPHCommand cmdObject)
        {
            // Waits up to 5000 ms for exclusive use of the transporter before any command work
            // begins.
            if (m_TransporterOccupiedEvent.WaitOne(CONNECTION_CHECK_INTERVAL))
            {
                m_TransporterOccupiedEvent.Reset();
            }
            else
            {
                //Check if Timedout trying to acquire ATPOccupied event because a CHECK_CONNECTION command is being executed
                if (cmdObject.CommandID == Convert.ToInt16(TargetCommands.CMD_CHECK_CONNECTION))
                {
                    // A check-connection command that times out is reported as TC_SUCCESS without
                    // sending anything, so a busy transporter looks like a passed check to the
                    // caller.
                    Logger.Instance.Log(LogMsgTypes.Information, TTLogTag, "Ignoring check connection command as other priorty task is going on");
                    return (new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_SUCCESS, "Ignoring check connection as other priorty task is going on"));
                }
                else
                {
                    // Any other command that times out returns TC_UNKNOWN without touching the
                    // device; the event was not taken, so it is not released here.
                    Logger.Instance.LogToDebug(LogMsgTypes.Information, TTLogTag, "[GetData]Timedout to acquire ATPOccupied_event");
                    return (new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_UNKNOWN, "Timedout to acquire ATPOccupied_event"));
                }
            }
            try
            {
                CPResult dRes = null;
                // From here on the event is held, so every early return must Set it; otherwise
                // later calls would each wait the full 5000 ms and fail.
                if (cmdObject == null)
                {
                    string error = string.Format("[GetData] Error while executing command. Received null Command Object");
                    Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, TTLogTag, error);
                    dRes = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_INVALID_INPUT, error);
                    m_TransporterOccupiedEvent.Set();
                    return dRes;
                }

                string cmdIDString = BaseACPHCommand.GetCMDIDString(cmdObject.CommandID);
                byte[] cmdBuffer = null;

                // Here the generated buffer is used only for the communication record; the native
                // read receives just the command ID and the expected size.
                if (!BaseACPHCommand.GenerateCmdBuffer(cmdObject, out cmdBuffer))
                {
                    string error = string.Format("[{0}]Error while executing command. Failed to construt command buffer.", cmdIDString);
                    Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, TTLogTag, error);
                    dRes = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_INVALID_INPUT, error);
                    m_TransporterOccupiedEvent.Set();
                    return dRes;
                }

                int nRetry = ThesyconUSBTransporter.NUM_OF_RETRIES;
                // Sized from ExpectResPayloadSize and reused across attempts; ParseResponseBuffer
                // later reads it back into the command object.
                byte[] respBuffer = new byte[cmdObject.ExpectResPayloadSize];
                string strPrintBuffer = "";
                uint errorCode = 0;
                while (nRetry > 0)
                {
                    if (cmdObject.PrintBufferAlways)
                    {
                        strPrintBuffer += BaseACPHCommand.GetCMDIDString(cmdObject.CommandID);
                        strPrintBuffer += "\r\n";
                    }
                    // A fresh unmanaged block is allocated on every attempt and freed on both the
                    // success and failure branches.
                    IntPtr unmanagedPointer = Marshal.AllocHGlobal(respBuffer.Length);
                    // Pauses about 1 ms before every native attempt, including the first.
                    Thread.Sleep(1);
                    if (GetData(m_thesyconComObj, (UInt16)cmdObject.CommandID, cmdObject.ExpectResPayloadSize, unmanagedPointer, out errorCode))
                    {
                        // The native result is copied into the managed buffer before the unmanaged
                        // block is freed, so nothing reads freed memory.
                        Marshal.Copy(unmanagedPointer, respBuffer, 0, respBuffer.Length);
                        Marshal.FreeHGlobal(unmanagedPointer);
                        cmdObject.CommandResult = true; //Update Command Result as the GetData Transfer has been successfully executed.
                        if (cmdObject.PrintBufferAlways)
                        {
                            strPrintBuffer += "Data received: " + BitConverter.ToString(respBuffer);
                        }
                        string log = string.Format("[{0}] Successfully GetData. Result: Success", cmdIDString);
                        BaseACPHCommand.ParseResponseBuffer(respBuffer, ref cmdObject);

                        #region Record command communication if enabled
                        //Construct Command buffer 
                        MemoryStream memStream = new MemoryStream();
                        // The record layout is the command ID in its declared width, then the
                        // buffer length as a little-endian uint, then the buffer bytes. An empty
                        // buffer gives the ID followed by four zero bytes.
                        BinaryWriter w = new BinaryWriter(memStream);
                        uint cmdBufferLen = (uint)cmdBuffer.Count();
                        if (cmdBufferLen == 0)
                        {
                            w.Write(cmdObject.CommandID);
                            w.Write(cmdBufferLen);
                        }
                        else
                        {
                            w.Write(cmdObject.CommandID);
                            w.Write(cmdBufferLen);
                            w.Write(cmdBuffer);
                        }
                        w.Flush();
                        memStream.Flush();
                        // The writer is flushed first so ToArray returns every byte written.
                        byte[] reqBuffer = memStream.ToArray();
                        w.Close();
                        memStream.Close();
                        
                        //Call function to record command communication
                        LogCommandObjectToFile(reqBuffer, respBuffer);
                        #endregion
                        // The first successful attempt ends the loop; later attempts are never
                        // made.
                        dRes = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_SUCCESS, log);
                        break;
                    }
                    else
                    {
                        // A failed attempt is logged and leaves dRes holding TC_NO_CONNECTION; if
                        // all three attempts fail, that last failure is what the method returns.
                        Marshal.FreeHGlobal(unmanagedPointer);
                        string log = string.Format("[{0}] Failed GetData. Result: Failed. Error code: {1}", cmdIDString, errorCode);
                        dRes = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_NO_CONNECTION, log);
                        Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, TTLogTag, log);
                    }
                    nRetry--;
                }
                // With PrintBufferAlways set, the printed text holds the command ID once per
                // attempt plus the received bytes if an attempt succeeded, and it is logged as one
                // message.
                if (cmdObject.PrintBufferAlways)
                {
                    Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Information, TTLogTag, strPrintBuffer);
                }
                m_TransporterOccupiedEvent.Set();
                return dRes;
            }
            catch (Exception ex)
            {
                // Any exception during the transfer releases the event and becomes
                // TC_GENERAL_FAILURE, with its message and stack trace in the result text.
                string strError = "[GetData]Unknown exception:" + ex.Message + "\r\n" + ex.StackTrace;
                Logger.Instance.Log(LogMsgTypes.Error, TTLogTag, strError);
                m_TransporterOccupiedEvent.Set();
                return (new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_GENERAL_FAILURE, strError));
            }
        }

        public virtual CPResult SetData(ref BaseACPHCommand cmdObject)
        {
            // Same 5000 ms wait as GetData. Without CheckingConnection, a timeout here fails the
            // call, but while a connection check is running this call keeps waiting instead.
            if (m_TransporterOccupiedEvent.WaitOne(CONNECTION_CHECK_INTERVAL))
            {
                m_TransporterOccupiedEvent.Reset();
            }
            else
            {
                // When the wait times out while CheckingConnection is set, SetData spins until the
                // flag clears and then waits to take the event. Its final Set then releases the
                // event this call took.
                if (CheckingConnection)
                {
                    while (CheckingConnection);
                    m_TransporterOccupiedEvent.WaitOne();
                }
                else
                {
                    // No check is in progress, so the timeout is final and the event was never
                    // taken.
                    Logger.Instance.LogToDebug(LogMsgTypes.Information, TTLogTag, "[SetData]Timedout to acquire ATPOccupied_event");
                    return (new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_UNKNOWN, "Timedout to acquire ATPOccupied_event"));
                }
                
            }
            try
            {
                CPResult dRes = null;
                // Every early return below Sets the event that was taken above, for the same
                // reason as in GetData.
                if (cmdObject == null)
                {
                    string error = string.Format("[SetData] Error while executing command. Received null Command Object");
                    Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, TTLogTag, error);
                    dRes = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_INVALID_INPUT, error);
                    m_TransporterOccupiedEvent.Set();
                    return dRes;
                }

                string cmdIDString = BaseACPHCommand.GetCMDIDString(cmdObject.CommandID);
                byte[] cmdBuffer = null;

                // Unlike GetData, the generated buffer here is the payload actually sent to the
                // device.
                if (!BaseACPHCommand.GenerateCmdBuffer(cmdObject, out cmdBuffer))
                {
                    string error = string.Format("[{0}]Error while executing command. Failed to construt command buffer.", cmdIDString);
                    Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, TTLogTag, error);
                    dRes = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_INVALID_INPUT, error);
                    m_TransporterOccupiedEvent.Set();
                    return dRes;
                }

                // Up to three native attempts are made; the loop stops at the first success.
                int nRetry = ThesyconUSBTransporter.NUM_OF_RETRIES;
                string strPrintBuffer = "";
                uint errorCode = 0;
                while (nRetry > 0)
                {
                    if (cmdObject.PrintBufferAlways)
                    {
                        strPrintBuffer += BaseACPHCommand.GetCMDIDString(cmdObject.CommandID);
                        strPrintBuffer += "\r\n";
                    }
                    Thread.Sleep(1);
                    // The (UInt16) cast wraps in the default unchecked context: a 65,600-byte
                    // buffer would be announced as 64 bytes while the whole array is still
                    // marshalled.
                    if (SetData(m_thesyconComObj, (UInt16)cmdObject.CommandID, (UInt16)cmdBuffer.Length, cmdBuffer, out errorCode))
                    {
                        // CommandResult is set only on success; after three failures it keeps
                        // whatever value the caller passed in.
                        cmdObject.CommandResult = true; //Update Command Result as the SetData Transfer has been successfully executed.
                        if (cmdObject.PrintBufferAlways)
                        {
                            strPrintBuffer += "Data sent: " + BitConverter.ToString(cmdBuffer);
                        }
                        string log = string.Format("[{0}] Successfully SetData. Result: Success", cmdIDString);
                        dRes = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_SUCCESS, log);
                        break;
                    }
                    else
                    {
                        // Failed attempts are logged one by one, and the last one becomes the
                        // returned result if no retry succeeds.
                        string log = string.Format("[{0}] Failed SetData. Result: Failed. Error code: {1}", cmdIDString, errorCode);
                        dRes = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_NO_CONNECTION, log);
                        Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, TTLogTag, log);
                    }
                    nRetry--;
                }
                if (cmdObject.PrintBufferAlways)
                {
                    Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Information, TTLogTag, strPrintBuffer);
                }
                // Released on the normal exit path whether the transfer succeeded or every attempt
                // failed.
                m_TransporterOccupiedEvent.Set();
                return dRes;
            }
            catch (Exception ex)
            {
                // As in GetData, an exception releases the event and is returned as
                // TC_GENERAL_FAILURE instead of being rethrown.
                string strError = "[SetData]Unknown exception:" + ex.Message + "\r\n" + ex.StackTrace;
                Logger.Instance.Log(LogMsgTypes.Error, TTLogTag, strError);
                m_TransporterOccupiedEvent.Set();
                return (new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_GENERAL_FAILURE, strError));
            }
        }

        #endregion

        /// <summary>
        /// Api for deleting Instance of the Thesyconn COM
        /// </summary>
        public void Close()
        {
            // Releases the native object without calling DisconnectDevice first; clearing the
            // static field lets the next GetInstance build and initialize a new instance.
            CloseThesyconCOM(m_thesyconComObj);
            m_singletonInstance = null;
        }

        #region Log Handling

        /// <summary>
        /// Forwards a log packet with its code to PhoneComLogger only while recording is enabled.
        /// </summary>
        private void RecordLogPacket(short logCode, byte[] logPayload)
        {
            if (RecordPhoneCommunication)
            {
                PhoneComLogger.Instance.LogLogPkt(logCode, logPayload);
            }
        }

        /// <summary>
        /// Stores the request record and the raw response bytes together through PhoneComLogger
        /// when recording is enabled; GetData calls it after each successful read.
        /// </summary>
        private void LogCommandObjectToFile(byte[] reqBuffer, byte[] respBuffer)
        {
            if (RecordPhoneCommunication)
            {
                PhoneComLogger.Instance.LogCommand(reqBuffer, respBuffer);
            }
        }

        /// <summary>
        /// Called by DisconnectFromDevice; it asks PhoneComLogger to stop only while recording is
        /// enabled and leaves RecordPhoneCommunication unchanged.
        /// </summary>
        private void StopRecordingPhoneComm()
        {
            if (RecordPhoneCommunication)
            {
                PhoneComLogger.Instance.StopLogging();
            }
        }

        #endregion
    }
}
