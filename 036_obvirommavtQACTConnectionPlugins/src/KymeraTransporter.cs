/*
 * Carries the Kymera plugin's commands to a chip through a native KalAccess library that is loaded
 * at run time from a folder and bound to delegates by symbol name. Listing devices and connecting
 * load the library if needed. Disconnecting, readiness checks and command execution report an
 * error when it is not loaded, and commands also need a successful connect first. Each of these
 * operations holds one lock. GetData and SetData share Execute, which builds the command buffer
 * and picks a memory access, chip query or signal exchange by the command's message type. It then
 * passes the reply words to the command's parser, and signal exchanges go through Transact, which
 * sends one request and drains the pending replies.
 */
namespace obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text;
    using obviro.mm.avt.Diagnostics.Logging;
    using obviro.mm.avt.QACT.ConnectionManager;

    /// <summary>
    /// Transporter of the Kymera plugin. It reaches the chip through the KalAccess library of the
    /// configured folder: operator messages travel inside OBPM_SIGNAL_ID_OPERATOR_MESSAGE_REQ
    /// signals, Kymera commands as signals of their own request ID, memory commands as memory
    /// reads and writes, chip queries as chip information requests.
    /// </summary>
    class KymeraTransporter : ITransporter
    {
        /// <summary>
        /// Tag under which every log entry of this class is written.
        /// </summary>
        private const string TTLogTag = "KymeraTransporter";
        /// <summary>
        /// Capacity in characters of the buffers that receive device names and chip information;
        /// the same value is passed to the library as the buffer size.
        /// </summary>
        private const int NAME_BUFFER_SIZE = 256;
        /// <summary>
        /// Largest reply, in words, that one signal can carry.
        /// </summary>
        private const uint MAX_SIGNAL_WORDS = 4096;

        #region KalAccess library functions

        /// <summary>
        /// Each delegate mirrors one exported KalAccess function with the C calling convention;
        /// apart from the device count and KalIsConnected, which is compared with 1, the code
        /// treats a result of 0 as success.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int KalGetDeviceCount();
        /// <summary>
        /// The caller supplies a StringBuilder of capacity size, and the library writes the name
        /// into it as ANSI text.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private delegate int KalGetDeviceName(int index, StringBuilder name, int size);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private delegate int KalConnect(int index, string workspaceFile);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int KalDisconnect();
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int KalIsConnected();
        /// <summary>
        /// [Out] makes the marshaler copy the words the library wrote back into the managed array
        /// after the call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int KalReadMemory(uint address, [Out] uint[] data, uint length);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int KalWriteMemory(uint address, uint[] data, uint length);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int KalSendMessage(uint id, uint[] payload, uint length);
        /// <summary>
        /// Fills payload with up to size words and reports the signal ID and the word count through
        /// the out parameters.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int KalReceiveMessage(out uint id, [Out] uint[] payload, uint size, out uint length);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private delegate int KalGetChipInfo(int infoType, StringBuilder info, int size);

        /// <summary>
        /// Bound by LoadKalAccess to the functions of the loaded library; they stay null until it
        /// binds them.
        /// </summary>
        private KalGetDeviceCount m_getDeviceCount;
        private KalGetDeviceName m_getDeviceName;
        private KalConnect m_connect;
        private KalDisconnect m_disconnect;
        private KalIsConnected m_isConnected;
        private KalReadMemory m_readMemory;
        private KalWriteMemory m_writeMemory;
        private KalSendMessage m_sendMessage;
        private KalReceiveMessage m_receiveMessage;
        private KalGetChipInfo m_getChipInfo;

        /// <summary>
        /// LoadLibrary and GetProcAddress serve Windows, dlopen and dlsym from libdl serve Unix;
        /// LoadKalAccess picks the pair at run time.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "LoadLibrary", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr WinLoadLibrary(string path);
        [DllImport("kernel32", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi)]
        private static extern IntPtr WinGetProcAddress(IntPtr module, string name);
        [DllImport("libdl.so.2", EntryPoint = "dlopen")]
        private static extern IntPtr UnixDlOpen(string path, int flags);
        [DllImport("libdl.so.2", EntryPoint = "dlsym")]
        private static extern IntPtr UnixDlSym(IntPtr module, string name);
        /// <summary>
        /// dlopen flag that resolves every symbol of the library when it is loaded rather than on
        /// first call.
        /// </summary>
        private const int RTLD_NOW = 2;

        #endregion

        /// <summary>
        /// Serializes access to the library and the connection state; listing, connecting,
        /// disconnecting, readiness checks and command execution each hold it for their whole run.
        /// </summary>
        private readonly object m_lock = new object();
        private string m_kalAccessFolder;
        /// <summary>
        /// Passed to KalConnect on every connect; kept non-null because SetWorkspaceFile turns null
        /// into an empty string.
        /// </summary>
        private string m_workspaceFile = "";
        /// <summary>
        /// Folder the current library came from; LoadKalAccess loads again when the configured
        /// folder differs from it.
        /// </summary>
        private string m_loadedFolder;
        private IntPtr m_library = IntPtr.Zero;
        /// <summary>
        /// True only between a successful KalConnect and the next disconnect or library reload.
        /// </summary>
        private bool m_connected;

        public TRANSPORTER_TYPE Transporter_Type
        {
            get { return TRANSPORTER_TYPE.KYMERA_SPI; }
        }

        public void SetKalAccessDLLfolder(string path)
        {
            // Takes effect at the next load check; a null or empty path falls back to the plugin's
            // own folder.
            m_kalAccessFolder = path;
        }

        public void SetWorkspaceFile(string path)
        {
            m_workspaceFile = path ?? "";
        }

        public CPResult GetConnectedDeviceList(out Dictionary<int, string> devIndex_NameMap)
        {
            // Callers get null rather than an empty map when the library cannot be loaded.
            devIndex_NameMap = null;
            lock (m_lock)
            {
                string strError;
                if (!LoadKalAccess(out strError))
                {
                    return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_ERR_NO_TRANSPORTER, strError);
                }

                // A count of zero or less leaves the map empty; the keys are the indices 0 to
                // count-1, which are what ConnectToDevice takes.
                int count = m_getDeviceCount();
                devIndex_NameMap = new Dictionary<int, string>();
                for (int i = 0; i < count; i++)
                {
                    // GetDeviceName substitutes a generated name when the library cannot name a
                    // device, so every index gets an entry.
                    devIndex_NameMap.Add(i, GetDeviceName(i));
                }
                string log = string.Format("KalAccess reports {0} device(s).", count);
                Logger.Instance.Log(LogMsgTypes.Information, TTLogTag, log);
                return new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_SUCCESS, log);
            }
        }

        public CPResult ConnectToDevice(int index, ref string strPhoneName)
        {
            lock (m_lock)
            {
                string strError;
                if (!LoadKalAccess(out strError))
                {
                    return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_ERR_NO_TRANSPORTER, strError);
                }

                // The index goes to the library as given; a non-zero return is its error code.
                int ret = m_connect(index, m_workspaceFile);
                if (ret != 0)
                {
                    // strPhoneName is used only in the failure message and is left as the caller
                    // passed it.
                    m_connected = false;
                    string log = string.Format("Failed to connect device {0}. [Error code: {1}]", strPhoneName, ret);
                    Logger.Instance.Log(LogMsgTypes.Error, TTLogTag, log);
                    return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_NO_CONNECTION, log);
                }

                m_connected = true;
                // On success the caller's name is replaced by the one the library reports for that
                // index.
                strPhoneName = GetDeviceName(index);
                return new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_SUCCESS, "Connected " + strPhoneName + " successfully.");
            }
        }

        public CPResult DisconnectFromDevice()
        {
            lock (m_lock)
            {
                // Returns without calling the library when no connect has succeeded.
                if (!m_connected)
                {
                    return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_NO_CONNECTION, "No device is connected.");
                }
                // Cleared before the library call, so the transporter counts as disconnected even
                // when KalDisconnect reports an error.
                m_connected = false;
                int ret = m_disconnect();
                if (ret != 0)
                {
                    return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_NO_CONNECTION,
                        string.Format("Failed to disconnect device. [Error code: {0}]", ret));
                }
                return new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_SUCCESS, "Disconnected device successfully.");
            }
        }

        public CPResult GetData(ref BaseKymeraCommand cmdObj)
        {
            // GetData and SetData differ only in isSet, which matters for memory commands alone:
            // false reads, true writes.
            return Execute(ref cmdObj, false);
        }

        public CPResult SetData(ref BaseKymeraCommand cmdObj)
        {
            return Execute(ref cmdObj, true);
        }

        /// <summary>
        /// bDeviceReady tells whether the connected chip answers. The return value is true when
        /// the check found an error, which strError then describes.
        /// </summary>
        public bool CheckDeviceReady(ref bool bDeviceReady, out string strError)
        {
            lock (m_lock)
            {
                strError = "";
                bDeviceReady = false;
                // The library is checked first, and the short-circuit on m_connected skips
                // KalIsConnected when no connect succeeded.
                if (m_library == IntPtr.Zero)
                {
                    strError = "KalAccess library is not loaded.";
                }
                else if (!m_connected || m_isConnected() != 1)
                {
                    strError = "Device is not Connected.";
                }
                else
                {
                    bDeviceReady = true;
                }
                return strError.Length > 0;
            }
        }

        /// <summary>
        /// Builds the command, carries it to the chip the way its message type asks for, and hands
        /// the reply to the command's parser. A write to memory has no reply words.
        /// </summary>
        private CPResult Execute(ref BaseKymeraCommand cmdObj, bool isSet)
        {
            lock (m_lock)
            {
                // Unlike listing and connecting, commands never load the library; it must already
                // be loaded and connected.
                if (m_library == IntPtr.Zero)
                {
                    return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_ERR_NO_TRANSPORTER, "KalAccess library is not loaded.");
                }
                if (!m_connected)
                {
                    return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_NO_CONNECTION, "Device is not Connected.");
                }

                string strCmdID = "";
                // The command fills its own payload and reports its identifier in strCmdID, which
                // prefixes the error messages below.
                if (!BaseKymeraCommand.GenerateCmdBuffer(ref cmdObj, ref strCmdID))
                {
                    return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_INVALID_INPUT, "Failed to construct command payload " + strCmdID);
                }

                List<uint> response = null;
                int ret = 0;
                // A message type not listed here leaves ret at 0 and response null, so such a
                // command ends as an invalid response.
                switch (cmdObj.CommandMsgType)
                {
                    case ECmdType.CMD_MEMORY:
                        if (isSet)
                        {
                            // The whole payload is written from MemoryAddress onward; the parser
                            // then gets an empty reply list.
                            uint[] data = cmdObj.CommandPayload.ToArray();
                            ret = m_writeMemory(cmdObj.MemoryAddress, data, (uint)data.Length);
                            response = new List<uint>();
                        }
                        else
                        {
                            // Reads exactly MemoryLength words; for example MemoryLength 4 gives a
                            // four-word reply taken from MemoryAddress onward.
                            uint[] data = new uint[cmdObj.MemoryLength];
                            ret = m_readMemory(cmdObj.MemoryAddress, data, cmdObj.MemoryLength);
                            response = new List<uint>(data);
                        }
                        break;

                    case ECmdType.CMD_CHIPINFO:
                        // The answer is text and is stored on the command directly, so the parser
                        // gets an empty word list.
                        StringBuilder info = new StringBuilder(NAME_BUFFER_SIZE);
                        ret = m_getChipInfo((int)cmdObj.ChipInfoCmdType, info, info.Capacity);
                        cmdObj.ChipResponseInfo = info.ToString();
                        response = new List<uint>();
                        break;

                    case ECmdType.CMD_MSG_OPERATOR:
                        // The request is the operator ID, the command ID, then the payload;
                        // operator 3, command 0x10 and payload [7] become [3, 0x10, 7].
                        List<uint> opMsg = new List<uint> { cmdObj.OperatorID, cmdObj.CommandID };
                        opMsg.AddRange(cmdObj.CommandPayload);
                        ret = Transact((uint)EOBPMSignalReqResIDs.OBPM_SIGNAL_ID_OPERATOR_MESSAGE_REQ,
                                       (uint)EOBPMSignalReqResIDs.OBPM_SIGNAL_ID_OPERATOR_MESSAGE_RES, opMsg, false, out response);
                        // The reply starts with the operator and message IDs it answers.
                        if (ret == 0 && response != null)
                        {
                            // A reply shorter than two words or naming another operator or command
                            // is discarded; for that request [3, 0x10, 5, 6] leaves [5, 6].
                            if (response.Count < 2 || response[0] != cmdObj.OperatorID || response[1] != cmdObj.CommandID)
                            {
                                response = null;
                            }
                            else
                            {
                                response.RemoveRange(0, 2);
                            }
                        }
                        break;

                    case ECmdType.CMD_MSG_KYMERA:
                    case ECmdType.CMD_MSG_KYMERA_PACKETIZED:
                        // Request and response IDs come from the command; only the packetized type
                        // collects more than one reply.
                        ret = Transact(cmdObj.RequestID, cmdObj.ResponseID, cmdObj.CommandPayload,
                                       cmdObj.CommandMsgType == ECmdType.CMD_MSG_KYMERA_PACKETIZED, out response);
                        break;
                }

                // A non-zero code from any library call is reported as a command failure and
                // logged with the command ID in hex.
                if (ret != 0)
                {
                    string log = string.Format("[{0}:0x{1:X}] KalAccess call failed. [Error code: {2}]", strCmdID, cmdObj.CommandID, ret);
                    Logger.Instance.Log(LogMsgTypes.Error, TTLogTag, log);
                    return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_CMD_FAILURE, log);
                }

                // A null response means no matching reply came or the operator prefix did not
                // match; otherwise the parser decides whether the words are valid.
                if (response == null || !BaseKymeraCommand.ParseResponseBuffer(ref cmdObj, response))
                {
                    string log = string.Format("[{0}:0x{1:X}] Invalid response from the device.", strCmdID, cmdObj.CommandID);
                    return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_INVALID_RESPONSE, log);
                }

                return new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_SUCCESS, "");
            }
        }

        /// <summary>
        /// Sends one signal and collects the payload of the replies with the expected ID: the first
        /// one, or all pending ones when the reply is packetized. Returns a non-zero code when the
        /// library fails; response is null when no reply came.
        /// </summary>
        private int Transact(uint requestID, uint responseID, List<uint> payload, bool packetized, out List<uint> response)
        {
            // Stays null until a reply with responseID arrives, which lets Execute tell no reply
            // from an empty one.
            response = null;
            uint[] request = payload.ToArray();
            int ret = m_sendMessage(requestID, request, (uint)request.Length);
            if (ret != 0)
            {
                return ret;
            }

            // One buffer is reused for every received signal, so words are copied out before the
            // next receive overwrites them.
            uint[] buffer = new uint[MAX_SIGNAL_WORDS];
            uint id;
            uint length;
            // Receives until the library returns non-zero, and signals with other IDs are dropped
            // along the way. In a packetized exchange, replies of 4096, 4096 and 100 words add up
            // to 8292 words.
            while (m_receiveMessage(out id, buffer, MAX_SIGNAL_WORDS, out length) == 0)
            {
                if (id != responseID)
                {
                    continue;
                }
                if (response == null)
                {
                    response = new List<uint>();
                }
                // Clamps to the buffer size, so a reported length above MAX_SIGNAL_WORDS copies
                // only 4096 words.
                for (uint i = 0; i < length && i < MAX_SIGNAL_WORDS; i++)
                {
                    response.Add(buffer[i]);
                }
                // A plain signal stops at the first matching reply and leaves any later signals
                // queued.
                if (!packetized)
                {
                    break;
                }
            }
            // The end code of the receive loop is not an error; 0 means the send worked, even when
            // no reply came.
            return 0;
        }

        private string GetDeviceName(int index)
        {
            StringBuilder name = new StringBuilder(NAME_BUFFER_SIZE);
            if (m_getDeviceName(index, name, name.Capacity) != 0)
            {
                // Fallback name; index 2 becomes Kymera_Device_2.
                return "Kymera_Device_" + index;
            }
            return name.ToString();
        }

        /// <summary>
        /// Loads the KalAccess library of the configured folder (the folder of this plugin when
        /// none is set), again whenever the folder changes.
        /// </summary>
        private bool LoadKalAccess(out string strError)
        {
            strError = "";
            // An unset folder means the folder of the running assembly.
            string folder = string.IsNullOrEmpty(m_kalAccessFolder)
                ? Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)
                : m_kalAccessFolder;
            // Already loaded from this folder, so there is nothing to do; a changed folder loads
            // again.
            if (m_library != IntPtr.Zero && folder == m_loadedFolder)
            {
                return true;
            }

            // The platform decides both the library file name and which loader pair is called.
            bool isUnix = Environment.OSVersion.Platform == PlatformID.Unix;
            string path = Path.Combine(folder, isUnix ? "libKalAccess.so" : "KalAccess.dll");
            IntPtr library = IntPtr.Zero;
            try
            {
                // Exceptions from the native loader calls become an error message instead of
                // escaping to the caller.
                library = isUnix ? UnixDlOpen(path, RTLD_NOW) : WinLoadLibrary(path);
            }
            catch (Exception e)
            {
                strError = string.Format("Cannot load {0}: {1}", path, e.Message);
            }
            // A zero handle without an exception gets a generic message naming the path.
            if (library == IntPtr.Zero)
            {
                if (strError.Length == 0)
                {
                    strError = "Cannot load " + path;
                }
                Logger.Instance.Log(LogMsgTypes.Error, TTLogTag, strError);
                return false;
            }

            try
            {
                // Every function must exist; the first missing one throws, and the load fails
                // without storing the new handle.
                m_getDeviceCount = GetFunction<KalGetDeviceCount>(library, isUnix, "KalGetDeviceCount");
                m_getDeviceName = GetFunction<KalGetDeviceName>(library, isUnix, "KalGetDeviceName");
                m_connect = GetFunction<KalConnect>(library, isUnix, "KalConnect");
                m_disconnect = GetFunction<KalDisconnect>(library, isUnix, "KalDisconnect");
                m_isConnected = GetFunction<KalIsConnected>(library, isUnix, "KalIsConnected");
                m_readMemory = GetFunction<KalReadMemory>(library, isUnix, "KalReadMemory");
                m_writeMemory = GetFunction<KalWriteMemory>(library, isUnix, "KalWriteMemory");
                m_sendMessage = GetFunction<KalSendMessage>(library, isUnix, "KalSendMessage");
                m_receiveMessage = GetFunction<KalReceiveMessage>(library, isUnix, "KalReceiveMessage");
                m_getChipInfo = GetFunction<KalGetChipInfo>(library, isUnix, "KalGetChipInfo");
            }
            catch (EntryPointNotFoundException e)
            {
                strError = e.Message;
                Logger.Instance.Log(LogMsgTypes.Error, TTLogTag, strError);
                return false;
            }

            // Handle and folder are stored only after every function is bound; the connection flag
            // is reset because no connect has yet gone through this library.
            m_library = library;
            m_loadedFolder = folder;
            m_connected = false;
            return true;
        }

        private static T GetFunction<T>(IntPtr library, bool isUnix, string name) where T : class
        {
            // A zero address means the symbol is missing; it is raised as
            // EntryPointNotFoundException, which LoadKalAccess catches.
            IntPtr function = isUnix ? UnixDlSym(library, name) : WinGetProcAddress(library, name);
            if (function == IntPtr.Zero)
            {
                throw new EntryPointNotFoundException("KalAccess has no function " + name);
            }
            // Wraps the native address in a delegate of type T so it can be called like a managed
            // method.
            return Marshal.GetDelegateForFunctionPointer(function, typeof(T)) as T;
        }
    }
}
