/*
 * Wraps the ACTP_transporterClass COM object to find attached phones, connect to one, send command
 * buffers and pass its log packets on to subscribers. GetConnectedPhoneList has to run before
 * ConnectToPhone, which reads the index-to-name snapshot it stores and attaches the packet handler
 * that raises OnLogpacketReceived. SendCommand lets one command at a time through the
 * m_ATPOccupiedEvent gate, retries the send, parses the reply into the command object and maps
 * failing result codes through TranslateResultCode. VerifyRTMSupport swaps in a second packet
 * handler for a while and reports on a thread-pool thread whether a packet of the probed log code
 * arrived. Most methods catch failures and return them as CPResult values with a logged message.
 */
namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    using obviro.mm.avt.QACT.ConnectionManager;
    using System;
    using System.Runtime.InteropServices;
    using actpInterOp;
    using System.Collections.Generic;
    using obviro.mm.avt.Diagnostics.Logging;
    using System.Threading;
    using System.Text;

    #region class DiagOverATLASTransporter
    internal class DiagOverATLASTransporter : IDisposable
    {
        #region Constants
        /// <summary>
        /// Used both as the retry count passed to FindPhones and as the number of send attempts in
        /// SendCommand.
        /// </summary>
        protected const int NUM_OF_RETRIES = 3;

        /// <summary>
        /// Passed to FindPhones as its delay between retries.
        /// </summary>
        protected const int DELAY_BETWEEN_CONNECT_RETRIES = 2000;

        /// <summary>
        /// Sizes the name array handed to FindPhones and caps how many phones it can report.
        /// </summary>
        protected const int MAX_CONNECTED_PHONES = 10;

        /// <summary>
        /// SendCommand treats a reply shorter than this many bytes as no response, even when the
        /// retry loop stopped because some bytes arrived; a 5-byte reply ends the loop and still
        /// fails.
        /// </summary>
        protected const int MIN_RESP_BUF_LEN = 7;

        /// <summary>
        /// Milliseconds SendCommand waits for m_ATPOccupiedEvent before giving up.
        /// </summary>
        protected const int CONNECTION_CHECK_INTERVAL = 5000;

        /// <summary>
        /// Milliseconds the background check in VerifyRTMSupport waits for a packet of the probed
        /// log code.
        /// </summary>
        protected const int RTM_VERIFY_WAIT_INTERVAL = 1000;
        #endregion
        #region Data Members

        protected string CPLogTag = "MSMConnectionPlugin";

        /// <summary>
        /// Stays null when the constructor cannot create the COM object, and Dispose sets it to
        /// null. SendCommand and Dispose check for null; in the other methods a null object ends in
        /// their general catch blocks.
        /// </summary>
        protected ACTP_transporterClass m_ACTPCOMObj;

        /// <summary>
        /// Gate that lets one SendCommand at a time use the transport; created signaled so the
        /// first caller passes, and every exit of SendCommand after acquiring it sets it again.
        /// </summary>
        protected AutoResetEvent m_ATPOccupiedEvent;

        /// <summary>
        /// Replaced on each VerifyRTMSupport call and set by the verifying packet handler when the
        /// probed log code arrives.
        /// </summary>
        private AutoResetEvent m_VerifyRTMSupportEvent;

        /// <summary>
        /// Log code the verifying handler compares incoming packets against.
        /// </summary>
        private short m_VerifyRTMLogCode;

        /// <summary>
        /// Copy of the last successful phone list, keyed by position 0 to count-1; null until
        /// GetConnectedPhoneList succeeds, and read by ConnectToPhone to fill in the phone name.
        /// </summary>
        private Dictionary<int, string> m_PhoneIndex_NameMap;

        #endregion

        #region Public Events
        /// <summary>
        /// Raised for each log packet by both the normal and the verifying handler.
        /// </summary>
        public event EventHandler<CPLogPacketReceivedEventArg> OnLogpacketReceived;

        /// <summary>
        /// Raised after the wait of a VerifyRTMSupport call, from a thread-pool thread, with the
        /// probed log code and whether a packet for it arrived in time.
        /// </summary>
        public event EventHandler<CPRTMSupportVerifiedEventArg> OnRTMSupportVerified;
        #endregion

        #region Public Properties
        /// <summary>
        /// When true, the helper methods pass packets and command exchanges to PhoneComLogger, and
        /// DisconnectFromPhone stops its logging.
        /// </summary>
        internal bool RecordPhoneCommunication { get; set; }
        #endregion

        #region Constructors

        /// <summary>
        /// Creates the COM object and hands it the shared logger. A COMException is logged with a
        /// message chosen by its error code and is not rethrown, which leaves m_ACTPCOMObj null;
        /// the send gate is created in either case.
        /// </summary>
        public DiagOverATLASTransporter()
        {
            try
            {
                // May be QPST is not installed then following call throws COMException with 
                // with "Retrieving the COM class factory for component with CLSID..." error
                this.m_ACTPCOMObj = new ACTP_transporterClass();
                this.m_ACTPCOMObj.SetLogger(Logger.Instance);
            }
            catch (COMException ex)
            {
                string strMessage = "";
                // ErrorCode is compared with the HRESULT constants of COMExceptionErrorCodes; any
                // other code gets a generic message carrying the hex code.
                switch (ex.ErrorCode)
                {
                    case DiagOverATLASTransporter.COMExceptionErrorCodes.REGDB_E_CLASSNOTREG:
                        strMessage = string.Format("Please check if QPST is installed on your PC. If already installed, please restart QPST");
                        break;
                    case DiagOverATLASTransporter.COMExceptionErrorCodes.CO_E_SERVER_EXEC_FAILURE:
                        strMessage = string.Format("QACT does not have sufficient permissions to connect to QPST.\r\nIf QPST is started as admin user, please stop QPST server and then restart QACT and try connect");
                        break;
                    default:
                        strMessage = string.Format("COM Exception while collecting Connected Phone list.\r\nError Code: 0x{0:X} Error: {1}", ex.ErrorCode, ex.Message);
                        break;
                }

                Logger.Instance.Log(LogMsgTypes.Error, this.CPLogTag, strMessage);
            }
            this.m_ATPOccupiedEvent = new AutoResetEvent(true);
        }

        /// <summary>
        /// Asks the COM object for attached phones and returns them keyed by position. On failure
        /// the out map is empty and the stored snapshot keeps its previous contents.
        /// </summary>
        internal virtual CPResult GetConnectedPhoneList(IPluginConfiguration config, out Dictionary<int, string> phoneIndex_NameMap)
        {
            phoneIndex_NameMap = new Dictionary<int, string>();

            CPResult cpResult = null;

            try
            {
                // Receives from FindPhones how many entries of phoneNameList are filled.
                int iIndex = 0;

                string[] phoneNameList = new string[MAX_CONNECTED_PHONES];

                //This method lists all the connected phones with serial names and returns 
                //the index and name list
                m_ACTPCOMObj.FindPhones(NUM_OF_RETRIES, DELAY_BETWEEN_CONNECT_RETRIES, ref iIndex, ref phoneNameList, MAX_CONNECTED_PHONES);

                // Keys follow list order, so two phones found give {0: first name, 1: second
                // name}; ConnectToPhone uses the same index both for ConnectSelectedPhone and to
                // look up the name.
                for (int i = 0; i < iIndex; i++)
                {
                    var temp = phoneNameList[i];
                    phoneIndex_NameMap.Add(i, temp);
                }

                // Copied so that later changes the caller makes to its out dictionary do not alter
                // the snapshot ConnectToPhone reads.
                m_PhoneIndex_NameMap = new Dictionary<int, string>(phoneIndex_NameMap);

                cpResult = new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_SUCCESS, "");

                StringBuilder sbLog = new StringBuilder();
                sbLog.AppendLine("Connected phone list...");
                foreach (KeyValuePair<int, string> PhoneInfo in m_PhoneIndex_NameMap)
                {
                    sbLog.AppendFormat("Phone index: {0} Phone Name: {1}.", PhoneInfo.Key, PhoneInfo.Value);
                    sbLog.AppendLine();
                }
                Logger.Instance.LogToVerbose(LogMsgTypes.Information, this.CPLogTag, sbLog.ToString());
            }
            catch (COMException ex)
            {
                string strMessage;
                // TARGET_NOT_FOUND is checked here in addition to the two codes the constructor
                // handles.
                switch (ex.ErrorCode)
                {
                    case DiagOverATLASTransporter.COMExceptionErrorCodes.TARGET_NOT_FOUND:
                        strMessage = string.Format("Please make sure the target is present in QPST");
                        break;
                    case DiagOverATLASTransporter.COMExceptionErrorCodes.REGDB_E_CLASSNOTREG:
                        strMessage = string.Format("Please check if QPST is installed on your PC. If already installed, please restart QPST");
                        break;
                    case DiagOverATLASTransporter.COMExceptionErrorCodes.CO_E_SERVER_EXEC_FAILURE:
                        strMessage = string.Format("QACT does not have sufficient permissions to connect to QPST.\r\nIf QPST is started as admin user, please stop QPST server and then restart QACT and try connect");
                        break;
                    default:
                        strMessage = string.Format("COM Exception while collecting Connected Phone list.\r\nError Code: 0x{0:X} Error: {1}", ex.ErrorCode, ex.Message);
                        break;
                }

                Logger.Instance.Log(LogMsgTypes.Error, this.CPLogTag, strMessage);
                cpResult = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_UNKNOWN, strMessage);
            }
            catch (Exception ex)
            {
                string strMessage = string.Format("Unknown Exception \r\n Error: {0}", ex.Message);

                Logger.Instance.Log(LogMsgTypes.Error, this.CPLogTag, strMessage);
                cpResult = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_GENERAL_FAILURE, strMessage);
            }

            return cpResult;
        }

        /// <summary>
        /// Connects to the phone of the given index in the last phone list and starts receiving its
        /// log packets. The name comes back from that list.
        /// </summary>
        internal virtual CPResult ConnectToPhone(int index, ref string strPhoneName)
        {
            CPResult cpResult = null;
            try
            {
                // If this throws, strPhoneName keeps the caller's value and appears in the error
                // message.
                this.m_ACTPCOMObj.ConnectSelectedPhone(index);

                string phoneName;
                // The name is overwritten only when the snapshot has this index; otherwise the
                // caller's string comes back unchanged.
                if (m_PhoneIndex_NameMap != null && m_PhoneIndex_NameMap.TryGetValue(index, out phoneName))
                {
                    strPhoneName = phoneName;
                }

                // Removed first so that a reconnect does not attach the handler twice.
                this.m_ACTPCOMObj.ReceiveLogPacketData -= m_ACTPCOMObj_ReceiveLogPacketData;
                this.m_ACTPCOMObj.ReceiveLogPacketData += m_ACTPCOMObj_ReceiveLogPacketData;

                cpResult = new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_SUCCESS, "Connected to phone: " + strPhoneName);
                Logger.Instance.Log(LogMsgTypes.Information, this.CPLogTag, cpResult.Description);
            }
            catch (COMException ex)
            {
                string strMessage = string.Format("COM Exception while connecting Phone: {0}.\r\nError Code: 0x{1:X} Error: {2}", strPhoneName, ex.ErrorCode, ex.Message);
                Logger.Instance.Log(LogMsgTypes.Error, this.CPLogTag, strMessage);
                // A COM failure is reported as TC_NO_CONNECTION, any other failure as
                // TC_GENERAL_FAILURE.
                cpResult = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_NO_CONNECTION, strMessage);
            }
            catch (Exception ex)
            {
                string strMessage = string.Format("Unknown Exception \r\n Error: {0}", ex.Message);
                Logger.Instance.Log(LogMsgTypes.Error, this.CPLogTag, strMessage);
                cpResult = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_GENERAL_FAILURE, strMessage);
            }
            return cpResult;
        }

        /// <summary>
        /// Normal packet handler attached by ConnectToPhone. It skips both raising and recording
        /// when OnLogpacketReceived has no subscribers, so packets reach PhoneComLogger only while
        /// someone listens.
        /// </summary>
        private void m_ACTPCOMObj_ReceiveLogPacketData(short logcode, int length, byte[] data)
        {
            if (this.OnLogpacketReceived != null)
            {
                CPLogPacketReceivedEventArg eventArg = new CPLogPacketReceivedEventArg(logcode, length, data);
                this.OnLogpacketReceived(this, eventArg);

                //Log it if logging is enabled
                RecordLogPacket(logcode, data);
            }
        }

        /// <summary>
        /// Stops phone-communication recording before disconnecting, so recording ends even when
        /// Disconnect throws; a COM failure returns TC_NO_CONNECTION.
        /// </summary>
        internal CPResult DisconnectFromPhone()
        {
            StopRecordingPhoneComm();

            CPResult cpResult = null;
            try
            {
                this.m_ACTPCOMObj.Disconnect();

                cpResult = new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_SUCCESS, "");

                Logger.Instance.Log(LogMsgTypes.Information, this.CPLogTag, "Disconnected from phone.");
            }
            catch (COMException ex)
            {
                string strMessage = string.Format("COM Exception while disconnecting Phone.\r\nError Code: 0x{0:X} Error: {1}", ex.ErrorCode, ex.Message);

                Logger.Instance.Log(LogMsgTypes.Error, this.CPLogTag, strMessage);

                cpResult = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_NO_CONNECTION, strMessage);
            }
            catch (Exception ex)
            {
                string strMessage = string.Format("Unknown Exception \r\n Error: {0}", ex.Message);

                Logger.Instance.Log(LogMsgTypes.Error, this.CPLogTag, strMessage);

                cpResult = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_GENERAL_FAILURE, strMessage);
            }
            return cpResult;
        }
        #endregion

        #region ====================== Private Methods ======================
        /// <summary>
        /// Sends one command and fills cmdObject with the parsed reply. The returned CPResult
        /// carries the outcome, and the command object holds the response fields.
        /// </summary>
        internal virtual CPResult SendCommand(ref BaseACPHCommand cmdObject)
        {
            CPResult cpResult = null;

            // Acquires the gate. On timeout nothing has been taken, so the early returns in the
            // else branch do not set it.
            if (this.m_ATPOccupiedEvent.WaitOne(CONNECTION_CHECK_INTERVAL))
            {
                this.m_ATPOccupiedEvent.Reset();
            }
            else
            {
                // A connection check that cannot get the gate is reported as success, because
                // another command holds the transport; any other command fails with TC_UNKNOWN.
                if (cmdObject.CommandID == Convert.ToInt16(TargetCommands.CMD_CHECK_CONNECTION))
                {
                    Logger.Instance.Log(LogMsgTypes.Information, this.CPLogTag, @"Ignoring check connection command as other priorty task is going on");
                    cpResult = new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_SUCCESS, @"Ignoring check connection as other priorty task is going on");
                    return cpResult;
                }
                else
                {
                    Logger.Instance.LogToDebug(LogMsgTypes.Information, this.CPLogTag, "[SendCommand]Timedout to acquire ATPOccupied_event");
                    return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_UNKNOWN, @"Timedout to acquire ATPOccupied_event");
                }
            }
            
            string strMessageLog;
            try
            {
                // Each early return from here on sets the gate again, or later commands would time
                // out waiting for it.
                if (cmdObject == null)
                {
                    strMessageLog = string.Format("[SendCommand] Error while executing command. Received null Command Object");
                    Logger.Instance.Log(LogLevels.Verbose, LogMsgTypes.Error, this.CPLogTag, strMessageLog);

                    cpResult = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_INVALID_INPUT, strMessageLog);

                    this.m_ATPOccupiedEvent.Set();
                    return cpResult;
                }

                string strADIOCommand = BaseACPHCommand.GetCMDIDString(cmdObject.CommandID);

                byte[] cmdBuffer = null;
                // GenerateCmdBuffer reports failure through its return value; the buffer is then
                // never sent.
                if (!BaseACPHCommand.GenerateCmdBuffer(cmdObject, out cmdBuffer))
                {
                    strMessageLog = string.Format("[{0}]Error while executing command. Failed to construt command buffer.", strADIOCommand);
                    Logger.Instance.Log(LogLevels.Verbose, LogMsgTypes.Error, this.CPLogTag, strMessageLog);

                    cpResult = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_INVALID_INPUT, strMessageLog);

                    this.m_ATPOccupiedEvent.Set();
                    return cpResult;
                }

                object ATPBuff = new object();
                int retryCount = NUM_OF_RETRIES;
                int bytesReceived = 0;
                byte[] respBuffer = null;

                StringBuilder sbLog = new StringBuilder();
                // Sends up to NUM_OF_RETRIES times and stops at the first nonzero reply length;
                // for example 0 bytes and then 12 bytes means two sends and a 12-byte respBuffer.
                // With a null COM object the loop only logs, three times, and leaves bytesReceived
                // at 0.
                while (retryCount > 0 && bytesReceived == 0)
                {
                    // The trace is appended on every attempt, so a retried command lists its sent
                    // data once per try.
                    if (cmdObject.PrintBufferAlways == true)
                    {
                        sbLog.AppendFormat("{0}[0x{1:X}]", BaseACPHCommand.GetCMDIDString(cmdObject.CommandID), cmdObject.CommandID);
                        sbLog.AppendLine();
                        sbLog.AppendLine("Data sent: " + BitConverter.ToString(cmdBuffer).Replace("-", ""));
                    }

                    // Invoke COM API for sending command
                    if (this.m_ACTPCOMObj != null)
                    {
                        // The reply arrives as an object holding a byte array, which is cast only
                        // when the reported length is nonzero.
                        m_ACTPCOMObj.Send_Buffer_App(cmdBuffer, cmdBuffer.Length, out ATPBuff, out bytesReceived);

                        if (bytesReceived != 0)
                        {
                            //Convert output System.Byte[] to object
                            respBuffer = (byte[])ATPBuff;

                            if (cmdObject.PrintBufferAlways == true)
                                sbLog.AppendLine("Data received: " + BitConverter.ToString(respBuffer).Replace("-", ""));                            
                        }
                    }
                    else
                        Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Information, this.CPLogTag, "m_ACTPCOMObj is NULL");

                    retryCount--;
                }

                // Also catches replies of 1 to 6 bytes, which ended the retry loop without a
                // retry. The exchange is still recorded, with respBuffer null when nothing came
                // back.
                if (bytesReceived < MIN_RESP_BUF_LEN)
                {
                    LogCommandObjectToFile(cmdBuffer, respBuffer);

                    strMessageLog = string.Format("[{0}] Error while executing command. No response received from phone\r\n", strADIOCommand);
                    strMessageLog += cmdObject.PrintCommandBuffer();
                    Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, this.CPLogTag, strMessageLog);

                    cpResult = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_UNKNOWN, strMessageLog);

                    this.m_ATPOccupiedEvent.Set();
                    return cpResult;
                }

                //Obtain ADIO Command Response Structure
                bool bParseResult = BaseACPHCommand.ParseResponseBuffer(respBuffer, ref cmdObject);
                // Recorded after parsing, whatever the parse outcome.
                LogCommandObjectToFile(cmdBuffer, respBuffer);

                // The collected trace is logged only after parsing so that it can include the
                // response fields.
                if (cmdObject.PrintBufferAlways == true)
                {
                    sbLog.AppendLine(cmdObject.PrintResponseBuffer());
                    Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Information, this.CPLogTag, sbLog.ToString());
                }

                // A parse failure returns TC_INVALID_RESPONSE with both buffers in the message.
                if (false == bParseResult)
                {
                    //Failed to parse the response buffer
                    strMessageLog = string.Format("[{0}] Error while executing command. Invalid response received\r\n", strADIOCommand);
                    strMessageLog += cmdObject.PrintCommandBuffer();
                    strMessageLog += cmdObject.PrintResponseBuffer();
                    Logger.Instance.Log(LogLevels.Verbose, LogMsgTypes.Error, this.CPLogTag, strMessageLog);

                    cpResult = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_INVALID_RESPONSE, strMessageLog);

                    this.m_ATPOccupiedEvent.Set();
                    return cpResult;
                }

                // A reply that parsed can still report failure through CommandResult; then
                // ResultCode decides the CPResult.
                if (true == cmdObject.CommandResult )
                {
                    strMessageLog = string.Format("[{0}] Successfully executed Command. Result: Success", strADIOCommand);
                    cpResult = new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_SUCCESS, strMessageLog);
                }
                else
                {
                    //Get corresponding error code string
                    TranslateResultCode(cmdObject, out cpResult, out strMessageLog);
                    // The base TranslateResultCode yields ERROR for every code, so the INFO and
                    // warning branches only apply to overrides.
                    if (cpResult.Type == CPResult.CP_RESULT_TYPE.ERROR)
                    {
                        strMessageLog += cmdObject.PrintCommandBuffer();
                        strMessageLog += cmdObject.PrintResponseBuffer();
                        Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, this.CPLogTag, strMessageLog);
                    }
                    else if (cpResult.Type == CPResult.CP_RESULT_TYPE.INFO)
                    {
                        Logger.Instance.Log(LogLevels.Verbose, LogMsgTypes.Information, this.CPLogTag, strMessageLog);
                    }
                    else//Warning
                    {
                        Logger.Instance.Log(LogLevels.Verbose, LogMsgTypes.Warning, this.CPLogTag, strMessageLog);
                    }
                }
                // The normal exit releases the gate before returning.
                this.m_ATPOccupiedEvent.Set();
                return cpResult;
            }
            catch (Exception ex)
            {
                // Any exception, including a failed cast of the reply, releases the gate and
                // becomes TC_GENERAL_FAILURE with the stack trace.
                strMessageLog = "[SendCommand]Unknown exception:" + ex.Message + "\r\n" + ex.StackTrace;
                Logger.Instance.Log(LogMsgTypes.Error, this.CPLogTag, strMessageLog);

                this.m_ATPOccupiedEvent.Set();
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_GENERAL_FAILURE, strMessageLog);
            }
        }

        /// <summary>
        /// The COM call signals success through iRes: zero gives TC_CMD_FAILURE, which
        /// VerifyRTMSupport reads as the phone refusing the code, and a thrown exception gives
        /// TC_NO_CONNECTION.
        /// </summary>
        public virtual CPResult RegisterLogCodeEx(short logCode)
        {
            CPResult cpResult;
            try
            {
                int iRes = 0;

                this.m_ACTPCOMObj.RegisterLogEventEx(logCode, ref iRes);

                if (iRes == 0)
                {
                    cpResult = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_CMD_FAILURE, @"Failed to register logcode");
                }
                else
                {
                    cpResult = new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_SUCCESS, @"Registerd logcode");
                }
                return cpResult;
            }
            catch (Exception)
            {
                cpResult = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_NO_CONNECTION, @"Error while registering log code");
                return cpResult;
            }
        }

        /// <summary>
        /// Success means only that the COM call did not throw; any exception is reported as
        /// TC_NO_CONNECTION.
        /// </summary>
        public virtual CPResult DeregisterLogCode(short logCode)
        {
            CPResult cpResult;
            try
            {
                this.m_ACTPCOMObj.DeRegisterLogEvent(logCode);
                cpResult = new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_SUCCESS, @"Deregisterd logcode");
                return cpResult;
            }
            catch (Exception)
            {
                cpResult = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_NO_CONNECTION, @"Error while deregistering log code");
                return cpResult;
            }
        }

        /// <summary>
        /// Registers the log code and waits in the background, up to RTM_VERIFY_WAIT_INTERVAL, for
        /// a packet of that code; OnRTMSupportVerified then tells whether one came. The log code is
        /// deregistered again after the wait. The returned result is that of the registration, with
        /// TC_INVALID_COMMAND when the phone refuses the log code.
        /// </summary>
        public virtual CPResult VerifyRTMSupport(short logcode)
        {
            // Both fields are overwritten on each call and read by the verifying handler.
            this.m_VerifyRTMLogCode = logcode;
            this.m_VerifyRTMSupportEvent = new AutoResetEvent(false);
            // Local copy captured by the background task, so it waits on this call's event even if
            // a later call replaces the field.
            AutoResetEvent verifyEvent = this.m_VerifyRTMSupportEvent;

            try
            {
                // While verifying, packets go through the verifying handler, which forwards them
                // too.
                this.m_ACTPCOMObj.ReceiveLogPacketData -= m_ACTPCOMObj_ReceiveLogPacketData;
                this.m_ACTPCOMObj.ReceiveLogPacketData += m_ACTPCOMObj_ReceiveLogPacketDataVerifyRTM;
            }
            catch (Exception ex)
            {
                string strMessage = string.Format("Error while verifying RTM support for logCode: 0x{0:X}. {1}", logcode, ex.Message);
                Logger.Instance.Log(LogMsgTypes.Error, this.CPLogTag, strMessage);
                // No background check is started, and OnRTMSupportVerified is not raised for this
                // call.
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_NO_CONNECTION, strMessage);
            }

            CPResult cpResult = RegisterLogCodeEx(logcode);
            // Only TC_SUCCESS counts as registered. A TC_NO_CONNECTION result is returned
            // unchanged, and the background check still runs and reports false at once.
            bool registered = cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS;
            if (cpResult.Code == CPResult.CP_RESULT.TC_CMD_FAILURE)
            {
                // The phone refused the log code: RTM is not supported for it.
                cpResult = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_INVALID_COMMAND,
                    string.Format("RTM is not supported for logCode: 0x{0:X}", logcode));
            }

            // The caller gets the registration result immediately; support is reported later
            // through OnRTMSupportVerified.
            ThreadPool.QueueUserWorkItem(state =>
            {
                // Short-circuits when nothing was registered, so there is no wait. Otherwise it
                // waits up to RTM_VERIFY_WAIT_INTERVAL: a matching packet after 300 ms gives true,
                // none within 1000 ms gives false.
                bool isSupported = registered && verifyEvent.WaitOne(RTM_VERIFY_WAIT_INTERVAL);
                try
                {
                    if (registered)
                    {
                        // Deregisters only what this call registered.
                        DeregisterLogCode(logcode);
                    }
                    // Restores the normal handler whether or not a packet came, so ordinary packet
                    // delivery continues after the probe.
                    this.m_ACTPCOMObj.ReceiveLogPacketData -= m_ACTPCOMObj_ReceiveLogPacketDataVerifyRTM;
                    this.m_ACTPCOMObj.ReceiveLogPacketData += m_ACTPCOMObj_ReceiveLogPacketData;
                }
                catch (Exception ex)
                {
                    // Errors here are only logged; the event is still raised below.
                    Logger.Instance.Log(LogMsgTypes.Error, this.CPLogTag, "Error after RTM support verification: " + ex.Message);
                }

                // Copied to a local so that an unsubscribe after the null check cannot leave the
                // call with null.
                EventHandler<CPRTMSupportVerifiedEventArg> handler = OnRTMSupportVerified;
                if (handler != null)
                {
                    handler(this, new CPRTMSupportVerifiedEventArg(logcode, isSupported));
                }
            });

            return cpResult;
        }

        /// <summary>
        /// Forwards every packet to OnLogpacketReceived, matching or not, so subscribers keep
        /// receiving data during the probe.
        /// </summary>
        private void m_ACTPCOMObj_ReceiveLogPacketDataVerifyRTM(short logCode, int length, byte[] data)
        {
            string dummyForTimebeing = string.Format("Received logpacket for logCode: 0x{0:X}", logCode);
            Logger.Instance.LogToVerbose(LogMsgTypes.Information, this.CPLogTag, dummyForTimebeing);

            // Sets whichever event the latest VerifyRTMSupport call created.
            if (this.m_VerifyRTMLogCode == logCode)
            {                
                this.m_VerifyRTMSupportEvent.Set();
            }
           
            CPLogPacketReceivedEventArg eventArg = new CPLogPacketReceivedEventArg(logCode, length, data);
            RaiseOnLogpacketReceived(eventArg);
        }


        /// <summary>
        /// Copies the delegate before the null check so that a concurrent unsubscribe cannot make
        /// the call fail.
        /// </summary>
        protected virtual void RaiseOnLogpacketReceived(CPLogPacketReceivedEventArg e)
        {
            EventHandler<CPLogPacketReceivedEventArg> localHandler = OnLogpacketReceived;

            if (localHandler != null)
                localHandler(this, e);
        }

        /// <summary>
        /// Maps a failing ResultCode to a CPResult and log text. Each listed code and the default
        /// give an ERROR result, and ACPHErrorCode is set to the raw code in every case.
        /// </summary>
        protected virtual void TranslateResultCode(BaseACPHCommand cmdObject, out CPResult result, out string strLogMsg)
        {
            string strADIOCommand = BaseACPHCommand.GetCMDIDString(cmdObject.CommandID);

            switch (cmdObject.ResultCode)
            {
                case (int)ACPHSubSysCommandResult.SUBSYS_RESULT_ERR_DISABLED:
                    strLogMsg = string.Format("[{0}] Successfully executed Command. Result:Module disabled.Error Code: 0x{1:X}\r\n", strADIOCommand, cmdObject.ResultCode);
                    result = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_MODULE_DISABLED, strLogMsg);
                    break;
                case (int)ACPHSubSysCommandResult.SUBSYS_RESULT_ERR_PATH:
                    strLogMsg = string.Format("[{0}] Successfully executed Command. Result:Invalid file path. Error Code: 0x{1:X}\r\n", strADIOCommand, cmdObject.ResultCode);
                    result = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_INVALID_INPUT, strLogMsg);
                    break;
                case (int)ACPHSubSysCommandResult.SUBSYS_RESULT_ERR_LENGTH:
                    strLogMsg = string.Format("[{0}] Successfully executed Command. Result:Invalid record duration.Error Code: 0x{1:X}\r\n", strADIOCommand, cmdObject.ResultCode);
                    result = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_INVALID_INPUT, strLogMsg);
                    break;
                case (int)ACPHSubSysCommandResult.SUBSYS_RESULT_ERR_NO_ACTIVE_SESS:
                    strLogMsg = string.Format("[{0}] Successfully executed Command. Result:No active session found.Error Code: 0x{1:X}\r\n", strADIOCommand, cmdObject.ResultCode);
                    result = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.MCS_ERR_NO_ACTIVE_SESSION_FOUND, strLogMsg);
                    break;
                case (int)ACPHSubSysCommandResult.SUBSYS_RESULT_ERR_ACTIVE_SESS:
                    strLogMsg = string.Format("[{0}] Successfully executed Command. Result:Active session found.Error Code: 0x{1:X}\r\n", strADIOCommand, cmdObject.ResultCode);
                    result = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.MCS_ERR_ACTIVE_SESSION_FOUND, strLogMsg);
                    break;
                case (int)ACPHSubSysCommandResult.SUBSYS_RESULT_ERR_INVALID_CMD:
                    strLogMsg = string.Format("[{0}] Command not supported. Result:Invalid Command.Error Code: 0x{1:X}\r\n", strADIOCommand, cmdObject.ResultCode);
                    result = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_INVALID_COMMAND, strLogMsg);
                    break;
                // Unlisted codes become TC_CMD_FAILURE and are also logged here at verbose level.
                default:
                    strLogMsg = string.Format("[{0}] Successfully executed Command. Result: Failure. Error Code: 0x{1:X}\r\n", strADIOCommand, cmdObject.ResultCode);
                    Logger.Instance.Log(LogLevels.Verbose, LogMsgTypes.Error, this.CPLogTag, strLogMsg);
                    result = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_CMD_FAILURE, strLogMsg);
                    break;
            }
            result.ACPHErrorCode = cmdObject.ResultCode;
        }
        #endregion

        #region === IDisposable Members ===

        /// <summary>
        /// Disconnects and drops the COM object; a second call finds it null and does nothing.
        /// </summary>
        public virtual void Dispose()
        {
            //1. Terminate transaction
            if (m_ACTPCOMObj != null)
            {
                m_ACTPCOMObj.Disconnect();
                m_ACTPCOMObj = null;
            }
        }
        #endregion

        #region ================= Helper Methods =================
        //Parent method to record logpackets into ATD
        private void RecordLogPacket(short logCode, byte[] logPayload)
        {
            // All three helpers do nothing unless RecordPhoneCommunication is set, and they write
            // through the PhoneComLogger singleton.
            if (RecordPhoneCommunication)
            {
                PhoneComLogger.Instance.LogLogPkt(logCode, logPayload);
            }
        }

        /// <summary>
        /// Records one request and its response; respBuffer can be null when no reply arrived.
        /// </summary>
        private void LogCommandObjectToFile(byte[] reqBuffer, byte[] respBuffer)
        {
            if (RecordPhoneCommunication)
            {
                PhoneComLogger.Instance.LogCommand(reqBuffer, respBuffer);
            }
        }

        /// <summary>
        /// Called from DisconnectFromPhone before the COM disconnect.
        /// </summary>
        private void StopRecordingPhoneComm()
        {
            if (RecordPhoneCommunication)
            {
                PhoneComLogger.Instance.StopLogging();
            }
        }
        #endregion ================= Helper Methods =================

        /// <summary>
        /// Error codes returned from COMS interface
        /// </summary>
        private class COMExceptionErrorCodes
        {
            /// <summary>
            /// unchecked is needed because these HRESULT values exceed int.MaxValue; the cast gives
            /// the negative int that COMException.ErrorCode returns.
            /// </summary>
            public const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);

            /// <summary>
            /// ErrorCode is matched against this only in GetConnectedPhoneList.
            /// </summary>
            public const int TARGET_NOT_FOUND = unchecked((int)0x80004005);

            public const int CO_E_SERVER_EXEC_FAILURE = unchecked((int)0x80080005);
        }
    }
    #endregion
}
