using System;
using System.Collections.Generic;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;
using obviro.mm.avt.QACT.Model;

using ResourcesLibrary;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

using System.Xml;

namespace obviro.mm.avt.QACT.Controller
{   
    /**
    @brief This class implements IOnlineController interface which is online calibration control interface
    */
    public class OnlineController : BaseController, IOnlineController
    {
        private String m_phoneName;

        //DELEGATE FOR UPDATING GET/SET BUTTONS
        public event UpdateGetSetRtcButtonDelegate UpdateGetRtcButtonEvent;
        public event UpdateGetSetRtcButtonDelegate UpdateSetRtcButtonEvent;
        public event IsAutoRefreshRtcDelegate IsAutoRefreshRtcEvent;

        public OnlineController(CONNECTION_TYPE connectType)
            : base(CALMODE.CM_ONLINE, connectType)
        {
        }

        /**
		 @brief This property is used to return the online connected session name 
		 or empty string if session not connected to phone
         @attention This is an override method.
         */
        public override string SessionName
        {
            get
            {
                // This holds the name from the last successful connect or reconnect. Before the
                // first one it is null, not an empty string.
                return m_phoneName;
            }
        }

        /**
       * @brief This event raises when active target disconnects either by force majuere or cable
       * or any other reason
       * 
       * @param sender This is the sender object
       * @param e This contails event agruments 
       * 
       * @return void
       * 
       * @code
       * protected void listner_CPNotifyTargetDisconnect(object sender, EventArgs e)
		 * {
		 *     MessageBox.Show("Dependent event: Target is disconnected due to some reason.\n" +
		 *             "Please check phone connectivity," +
		 *             "\nswitch to offline mode" +
		 *             "\nor reconnect to phone.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		 * }
		 * @endcode
		 */

        /**
        * @brief This event is generated automatically when there is any progress or change
        *           in connecting to target. For example, each phase of Connecting to Target will
        *           produce a progress message indicating the current progress.
        * @see OnOnlineConnectionProgressChanged
        * 
        * This event is raised asynchronously. To obtain more details about the progress, the
        * client has to use ConnectionProgressEventArgs object.
        * 
        * @param sender This is the sender object
        * @param e This contails event agruments 
        * 
        * @return void
        * 
        * @code
        * void OnOnlineConnectionProgressChanged(object sender, ConnectionProgressEventArgs e)
        * {
        *   Console.WriteLine("Connection in progress: " + e.Message);
        * }
		 * @endcode
		 */

        /**
       * @brief This event is generated automatically when connecting to target is complete.
        * 
        * This event is raised asynchronously. Client must use ConnectionCompleteEventArgs object
        * to obtain notification about the status of the request.
        * 
        */

      
        public event System.Action NotifyTargetDisconnect;
        public event System.EventHandler<ConnectionProgressEventArgs> OnOnlineConnectionProgressChanged;
        public event EventHandler<ConnectionCompleteEventArgs> OnOnlineConnectionComplete;
        public event EventHandler<ConnectionRequestWorkspaceFileArgs>       OnOnlineRequestWorkspaceFile;
        public event EventHandler<CPRTCSessionInfoEventArg>                 OnRTCSessionInfoChanged;
        public event EventHandler<CPLogPacketReceivedEventArg>              OnLogpacketReceived;


        /**
         * @brief This API returns the list of target phones connected to QACT host at the time 
         * of call.
         * @warning This API must be called prior to ConnectToPhone(uint).
         * @param QACTRESULT Status of the API
         * The status of the API. If the API is successful, Status.Result is set 
         * to SUCCESS.
         * @param targetInfo on successful execution, this output param will contain the connected target info.
         **/
        public QACTRESULT GetConnectedPhoneList(ref ConnectedTargetInfo targetInfo)
        {
            // A fresh result is returned unchanged if the call succeeds. If an exception is
            // thrown, this result is marked as a failure instead of letting the exception reach
            // the caller.
            QACTRESULT retVal = new QACTRESULT();
            try
            {
                //Function call to get connected target
                retVal = m_qactModel.OnlineModelHandle.GetConnectedPhoneList(ref targetInfo);
            }
            catch (Exception ex)
            {
                //Set the error status
                retVal.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, ex.Message + "Error getting connected target info.\r\n" + "Please check logs for more information.");
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error getting connected target info.", ex.Message + "\r\n" + ex.StackTrace);
            }

            return retVal;
        }

        /**
         * @brief Connect to the phone based on the connectedDevInfo
         * @warning This API must be called prior to ConnectToPhoneAsync(uint).
         * @param QACTRESULT Status of the API
         * The status of the API. If the API is successful, Status.Result is set 
         * to SUCCESS.
         * @brief This API returns the list of target phones connected to QACT host at the time 
         * of call.
         * @warning This API must be called prior to ConnectToPhone(uint).
         * @param connectedDevInfo Connected DeviceInfo object
         **/
        public QACTRESULT ConnectToPhoneAsync(IConnectedDeviceInfo connectedDevInfo)
        {
            // If the request throws, the handlers subscribed above stay attached, because the
            // catch block only sets the failure result.
            QACTRESULT retVal = new QACTRESULT();
            try
            {
                //Set up the event handling here
                m_qactModel.OnlineModelHandle.OnOnlineConnectionProgressChanged += new DelegateOnlineConnectionProgressMessage(OnlineModelHandle_OnOnlineConnectionProgressChanged);
                m_qactModel.OnlineModelHandle.OnOnlineConnectionComplete += new DelegateOnlineConnectionComplete(OnlineModelHandle_OnOnlineConnectionComplete);
                m_qactModel.OnlineModelHandle.OnOnlineConnectionRequestWorkspaceFile += new DelegateOnlineConnectionRequestWorkspaceFile(OnlineModelHandle_OnOnlineConnectionRequestWorkspaceFile);

                //All the callback events from the remote are bubble up to the listners from the same callback event
                //ex. Connecting to target, Completing, NotifyTargetDisconnect etc are directly bubbled up
                retVal = m_qactModel.OnlineModelHandle.ConnectToPhoneASync(connectedDevInfo);
            }
            catch (Exception ex)
            {
                //Set the error status
                retVal.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, ex.Message + "Error connecting to target.\r\n" + "Please check logs for more information.");
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error connecting to target.", ex.Message + "\r\n" + ex.StackTrace);
            }
            
            return retVal;
        }

        void OnlineModelHandle_OnOnlineConnectionRequestWorkspaceFile(WorkspaceFileParams fileParams)
        {
            if (OnOnlineRequestWorkspaceFile != null)
            {
                OnOnlineRequestWorkspaceFile(this, new ConnectionRequestWorkspaceFileArgs(fileParams));
            }
        }

        /**
         * @brief This callback gets called when connection is complete
         * @param connectionParams Result of oonline connection complete
         */
        void OnlineModelHandle_OnOnlineConnectionComplete(ConnectToPhoneParams connectionParams)
        {
            // Each of these five results counts as a connected target, so the name, the status and
            // the disconnect and log-packet subscriptions are set up for all of them. Any other
            // result leaves the status at NONE. A result added later that should also count as
            // connected must be added to this list, or the session will look offline even though
            // the connection worked.
            if ((connectionParams.ConnectionResult.Result == RESULT.SUCCESS) ||
                (connectionParams.ConnectionResult.Result == RESULT.SUCCESS_REQUIRE_WSP_FOR_OPENDSP) ||
                (connectionParams.ConnectionResult.Result == RESULT.CODECPLUGIN_UNINITIALIZED) ||
                (connectionParams.ConnectionResult.Result == RESULT.CODECPLUGIN_UNINITIALIZED_REQUIRE_WSP_FOR_OPENDSP) ||
                (connectionParams.ConnectionResult.Result == RESULT.SUCCESS_ADIE_RTC_UNSUPPORTED))
            {
                //Asynchronous Call - can use object propertly for the connection parameter
                m_phoneName = connectionParams.PhoneName;

                //Sets the status 
                m_status = STATUS.TARGET_CONNECT;
                
                //Subscribing for the notify disconnect (CMD_SERVICE_READY and SSID change) executes the below call back
                //if the target disconnects
                m_qactModel.OnlineModelHandle.NotifyTargetDisconnect += new Action(OnlineModelHandle_NotifyTargetDisconnect);
                
                // Subscribes for the log packets received
                m_qactModel.OnlineModelHandle.OnLogpacketReceived += this.OnlineModelHandle_OnLogpacketReceived;
            }
            else
            {
                m_status = STATUS.NONE;
            }

            //UnSubscribe the events once the connection is complete
            m_qactModel.OnlineModelHandle.OnOnlineConnectionProgressChanged -= new DelegateOnlineConnectionProgressMessage(OnlineModelHandle_OnOnlineConnectionProgressChanged);
            m_qactModel.OnlineModelHandle.OnOnlineConnectionRequestWorkspaceFile -= new DelegateOnlineConnectionRequestWorkspaceFile(OnlineModelHandle_OnOnlineConnectionRequestWorkspaceFile);
            m_qactModel.OnlineModelHandle.OnOnlineConnectionComplete -= new DelegateOnlineConnectionComplete(OnlineModelHandle_OnOnlineConnectionComplete);

            //Bubble up the event to the remotes
            if (OnOnlineConnectionComplete != null)
            {
                OnOnlineConnectionComplete(this, new ConnectionCompleteEventArgs(connectionParams));
            }
        }

        /**
         * @brief this will be called online connction is in progress
         * @param strStatusMessage [IN] status message to be displayed
         */
        void OnlineModelHandle_OnOnlineConnectionProgressChanged(string strStatusMessage)
        {
            if (OnOnlineConnectionProgressChanged != null)
            {
                ConnectionProgressEventArgs progressArgs = new ConnectionProgressEventArgs(strStatusMessage);
                OnOnlineConnectionProgressChanged(this, progressArgs);
            }
        }

        /**
         * @brief This is executed when ssid change or cmdservicerready is received
         * 
         * @return void
         */
        void OnlineModelHandle_NotifyTargetDisconnect()
        {
            //Notifying controller
            //Unsubscribe if the target Notify Target disconnects
            m_qactModel.OnlineModelHandle.NotifyTargetDisconnect -= new Action(OnlineModelHandle_NotifyTargetDisconnect);
            m_qactModel.OnlineModelHandle.OnLogpacketReceived -= this.OnlineModelHandle_OnLogpacketReceived;
            //Sets the status 
            m_status = STATUS.NONE;
            //Notify the remotes that the target is disconnected
            if (NotifyTargetDisconnect != null)
            {
                NotifyTargetDisconnect();
            }
        }

        /**
        * This API is called to disconnect an already connected phone.
        * 
        * @param QACTRESULT Status of the API
        *
        * The status of the API. If the API is successful, Status.Result is set 
        * to SUCCESS.
        **/
        public QACTRESULT DisconnectFromPhone()
        {
            // This call is passed straight through. It does not change m_status or m_phoneName,
            // and it does not remove the disconnect or log-packet subscriptions.
            return m_qactModel.OnlineModelHandle.DisconnectFromPhone();
        }

        /**
         * @brief This API reconnects to the phone in QACT library
         * @param index This is the index of the phone to connect to 
         * @param QACTRESULT Status of the API
         * The status of the API. If the API is successful, Status.Result is set 
         * to SUCCESS.
         * @param isRTCActive Boolean parameter. True if CalEngine has active RTC allocated. False otherwise.
         **/
        public QACTRESULT ReconnectToPhone(int index, bool isRTCActive)
        {
            QACTRESULT retVal = new QACTRESULT();

            try
            {
                String phoneName = "";
                // phoneName starts out empty and is only copied into m_phoneName when the
                // reconnect succeeds. On failure, the previous name and status stay as they were.
                retVal = m_qactModel.OnlineModelHandle.ReconnectToPhone(index, isRTCActive, ref phoneName);

                if (retVal.Result == RESULT.SUCCESS)
                {
                    m_status = STATUS.TARGET_CONNECT;
                    m_phoneName = phoneName;

                    //Subscribing for the notify disconnect (CMD_SERVICE_READY and SSID change) executes the below call back
                    //if the target disconnects
                    m_qactModel.OnlineModelHandle.NotifyTargetDisconnect += new Action(OnlineModelHandle_NotifyTargetDisconnect);

                    // Subscribes for the log packets received
                    m_qactModel.OnlineModelHandle.OnLogpacketReceived += this.OnlineModelHandle_OnLogpacketReceived;
                }
            }
            catch (System.Exception ex)
            {
                //Set the error status
                retVal.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, ex.Message + "Error reconnecting to target.\r\n" + "Please check logs for more information.");
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error reconnecting to target.", ex.Message + "\r\n" + ex.StackTrace);
            }
            return retVal;
        }

        /**
        * @brief This API Closes the session
        * @return QACTRESULT Status of the API, Even if it fails, the control returns. Resources are 
        * released.
        */
        public override QACTRESULT Close()
        {
            //Unsubscribe
            m_qactModel.OnlineModelHandle.NotifyTargetDisconnect -= new Action(OnlineModelHandle_NotifyTargetDisconnect);
            m_qactModel.OnlineModelHandle.OnLogpacketReceived -= this.OnlineModelHandle_OnLogpacketReceived;

            return base.Close();
        }

        /*
         * @brief       This API starts the DSP calibration process, being set. Parameters that are specific to
         *              DSP component can be setup here. If phone is not ready for start then return would be
         *              a failure with error message.
         *
         * @param[in]   void
         *
         * @return      QACTRESULT Status of the API. If the API is successful, Status.Result is set to SUCCESS.
         */
        public QACTRESULT StartDspCalibration()
        {
            QACTRESULT retVal = new QACTRESULT();

            try
            {
                //Set up the event handling here
                m_qactModel.OnlineModelHandle.OnRTCSessionInfoChanged += OnlineModelHandle_OnRTCSessionInfoChanged;
                retVal = m_qactModel.OnlineModelHandle.StartDspCalibration();
                if (retVal.Result != RESULT.SUCCESS && retVal.Result != RESULT.SUCCESS_WITH_WARNING)
                {
                    m_qactModel.OnlineModelHandle.OnRTCSessionInfoChanged -= OnlineModelHandle_OnRTCSessionInfoChanged;
                }
            }
            catch (Exception ex)
            {
                m_qactModel.OnlineModelHandle.OnRTCSessionInfoChanged -= OnlineModelHandle_OnRTCSessionInfoChanged;
                //Set the error status
                retVal.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, ex.Message + "Error starting DSP calibration.\r\n" + "Please check logs for more information.");
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error starting DSP calibration.", ex.Message + "\r\n" + ex.StackTrace);
            }

            return retVal;
        }

        /*
        * @brief       This API invokes StopDspCalibration process.
        *
        * @param[in]   void .
        *
        * @return      void
        */
        public QACTRESULT StopDspCalibration()
        {
            QACTRESULT retVal = new QACTRESULT();

            try
            {
                // The handler is removed whatever the stop result is. If the stop call throws, the
                // removal is skipped and the handler stays attached.
                retVal = m_qactModel.OnlineModelHandle.StopDspCalibration();
                m_qactModel.OnlineModelHandle.OnRTCSessionInfoChanged -= OnlineModelHandle_OnRTCSessionInfoChanged;
            }
            catch (Exception ex)
            {
                //Set the error status
                retVal.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, ex.Message + "Error stopping DSP calibration.\r\n" + "Please check logs for more information.");
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error stopping DSP calibration.", ex.Message + "\r\n" + ex.StackTrace);
            }

            return retVal;
        }

        void OnlineModelHandle_OnRTCSessionInfoChanged(object sender, CPRTCSessionInfoEventArg e)
        {
            if (OnRTCSessionInfoChanged != null)
            {
                OnRTCSessionInfoChanged(this, e);
            }
        }

        /// <summary>
        /// This reports FAILURE only when no listener is attached. A listener that is attached is
        /// just called, and its outcome does not change the returned result.
        /// </summary>
        public QACTRESULT UpdateGetRtcButton(bool isEnable, Dictionary<TABLE_INDEX, uint> selectedIndices)
        {
            QACTRESULT retVal = new QACTRESULT();

            if (UpdateGetRtcButtonEvent != null)
            {
                UpdateGetRtcButtonEvent(isEnable, selectedIndices);
            }
            else
            {
                retVal.SetResult(RESULT.FAILURE, "Error updating Get RTC button");
            }

            return retVal;
        }

        public QACTRESULT UpdateSetRtcButton(bool isEnable, Dictionary<TABLE_INDEX, uint> selectedIndices)
        {
            QACTRESULT retVal = new QACTRESULT();

            if (UpdateSetRtcButtonEvent != null)
            {
                UpdateSetRtcButtonEvent(isEnable, selectedIndices);
            }
            else
            {
                retVal.SetResult(RESULT.FAILURE, "Error updating Set RTC button");
            }

            return retVal;
        }

        public QACTRESULT IsAutoRefreshRtc(bool isEnable, Dictionary<TABLE_INDEX, uint> selectedIndices)
        {
            QACTRESULT retVal = new QACTRESULT();

            if (IsAutoRefreshRtcEvent != null)
            {
                IsAutoRefreshRtcEvent(isEnable, selectedIndices);
            }
            else
            {
                retVal.SetResult(RESULT.FAILURE, "Error updating AutoRefresh");
            }

            return retVal;
        }

        public QACTRESULT GetRtcSessionData(out TCVersionInfo DSPRTCVersion, out RTCSessionHandlesBase rtHandles)
        {
            // The out values are set to null first, so they are defined when the model call throws
            // before assigning them.
            DSPRTCVersion = null;
            rtHandles = null;
            QACTRESULT retVal = new QACTRESULT();
            try
            {
                retVal = m_qactModel.OnlineModelHandle.GetRTCInfo(out DSPRTCVersion, out rtHandles);
            }
            catch (Exception ex)
            {
                //Set the error status
                retVal.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, ex.Message + "Error getting RTC info.\r\n" + "Please check logs for more information.");
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error getting RTC info.", ex.Message + "\r\n" + ex.StackTrace);
            }

            return retVal;
        }

        public QACTRESULT GetRtcSessionData(out XmlNode sessionData)
        {
            QACTRESULT retVal = new QACTRESULT();
            sessionData = null;
            try
            {
                retVal = m_qactModel.OnlineModelHandle.GetRTCInfo(ref sessionData);
            }
            catch (Exception ex)
            {
                //Set the error status
                retVal.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, ex.Message + "Error getting RTC info.\r\n" + "Please check logs for more information.");
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error getting RTC info.", ex.Message + "\r\n" + ex.StackTrace);
            }

            return retVal;
        }

        /**
         * @brief This method returns RTC session information for old target. This info is mainly used to 
         * map RTC algorithm handling in host to target and vice versa.
         * @param versionInfo RTC version info
         * @param tcRtcInfo This is the algorithm info received from target typically by integration engineer
         * before doing calibration. Please refer to conversion tool for more information on the ASCII data.
         * @param sessionData RTC session data
         * @return QACTRESULT
         */
        public QACTRESULT GetRtcSessionData(TCVersionInfo versionInfo, string tcRtcInfo, out XmlNode sessionData)
        {
            QACTRESULT retVal = new QACTRESULT();
            sessionData = null;
            try
            {
                retVal = m_qactModel.OnlineModelHandle.GetRTCInfo(versionInfo, tcRtcInfo, ref sessionData);
            }
            catch (Exception ex)
            {
                //Set the error status
                retVal.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, ex.Message + "Error getting RTC info.\r\n" + "Please check logs for more information.");
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error getting RTC info.", ex.Message + "\r\n" + ex.StackTrace);
            }

            return retVal;
        }
        public QACTRESULT GetAlgorithmBlockDefinitionRTC(uint mID, out DIRECTION dir, out IList<uint> pidList)
        {
            // Unlike the other RTC calls, this one goes to the model directly rather than through
            // OnlineModelHandle, and it is not wrapped in a try block.
            return m_qactModel.GetAlgorithmBlockDefinitionRTC(mID, out dir, out pidList);            
        }

        public QACTRESULT GetDataRTC(RTC_MODULE_TYPE moduleType, Dictionary<TABLE_INDEX, uint> idsMap, ref byte[] payload)
        {
            // This method and SetDataRTC pass exceptions straight to the caller, without turning
            // them into a QACTRESULT.
            return m_qactModel.OnlineModelHandle.GetDataRTC(moduleType, idsMap, ref payload);
        }

        public QACTRESULT SetDataRTC(RTC_MODULE_TYPE moduleType, Dictionary<TABLE_INDEX, uint> idsMap, byte[] payload)
        {
            return m_qactModel.OnlineModelHandle.SetDataRTC(moduleType, idsMap, payload);
        }

        /// <summary>
        /// Used to Subscribe to RTM Part of code which needs the RTM Data from the server.
        /// </summary>
        /// <param name="LogCode">LogCode which needs data to be requested.</param>
        /// <returns>status code for transactions</returns>
        public QACTRESULT SubscribeRTMData(short LogCode)
        {
            return m_qactModel.OnlineModelHandle.SubscribeRTMData(LogCode);
        }

        /// <summary>
        /// This event is generated automatically when there is any 
        /// log packet is received from the server(Calibration Manager).
        /// This is a callback from an async call
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        void OnlineModelHandle_OnLogpacketReceived(object sender, CPLogPacketReceivedEventArg e)
        {
            if (OnLogpacketReceived != null)
            {
                OnLogpacketReceived(this, e);
            }
        }

        /// <summary>
        /// Used to UnSubscribe to RTM Part of code which needs the RTM Data from the server.
        /// </summary>
        /// <param name="logcode">LogCode which needs data to be UnSubscribed for.</param>
        /// <returns>status codes for transactions</returns>
        public QACTRESULT UnsubscribeRTMData(short Logcode)
        {
            return m_qactModel.OnlineModelHandle.UnsubscribeRTMData(Logcode);
        }
        
        // <summary>
        /// This API will return the adie rtc usercontrol object from the server
        /// </summary>
        /// <param name="control">adie rtc control</param>
        /// <returns>status</returns>
        public QACTRESULT GetAdieRtcControl(out System.Windows.Controls.Control control)
        {
            QACTRESULT retVal = new QACTRESULT();
            control = null;
            try
            {
                retVal = m_qactModel.OnlineModelHandle.GetAdieRtcUserControl(out control);
            }
            catch (Exception ex)
            {
                //Set the error status
                retVal.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, ex.Message + "Error obtaining ADIE RTC usercontrol\r\n" + "Please check logs for more information.");
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error obtaining ADIE RTC usercontrol", ex.Message + "\r\n" + ex.StackTrace);
            }

            return retVal;
        }

        /// <summary>
        /// Retrieves ADIE RTC register
        /// </summary>
        /// <param name="regData">information about ADIE register block address/ mask & value to be retrieved</param>
        /// <returns>returns status/error info</returns>
        public QACTRESULT GetRegister(ref RegisterData regData)
        {
            QACTRESULT retVal = new QACTRESULT();

            // These methods check for a null OnlineModelHandle and report INVALID_SESSION_STATE
            // instead of throwing. The connect and calibration methods do not check, so there a
            // null handle ends up as an UNKOWN failure from the catch block.
            if (m_qactModel.OnlineModelHandle == null)
            {
                //Set the error status
                retVal.SetResult(RESULT.FAILURE, ERROR_CODE.INVALID_SESSION_STATE, "Session not in online mode");
                return retVal;
            }

            CPResult cpResult;
            RegisterInfo regInfo = new RegisterInfo(regData.RegisterAddress, regData.RegisterMask);
            // RegisterDataV2 must be tested before RegisterData. A V2 object is also a
            // RegisterData, so checking the base type first would send every request down the V1
            // path without the codec handle.
            if (regData is RegisterDataV2)
            {
                uint codecHandle = (regData as RegisterDataV2).CodecHandle;
                cpResult = m_qactModel.OnlineModelHandle.GetADIERegisterV2(codecHandle, ref regInfo);
            }
            else if (regData is RegisterData)
            {
                cpResult = m_qactModel.OnlineModelHandle.GetADIERegisterV1(ref regInfo);
            }
            else
            {
                retVal.SetResult(RESULT.FAILURE, ERROR_CODE.INVALID_INPUT_DATA, "Invalid data type passed");
                return retVal;
            }

            if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                // The register value is written back only on success. On failure, regData keeps
                // the value the caller passed in.
                regData.RegisterValue = regInfo.Value;
                return retVal;
            }
            else
            {
                retVal = TranslateCPResultToQACTResult(cpResult, "Failed to get register data");
                return retVal;
            }
        }

        /// <summary>
        /// Sets register data
        /// </summary>
        /// <param name="regData">information about ADIE register block address/ mask & value to be written</param>
        /// <returns>returns status/error info</returns>
        public QACTRESULT SetRegister(RegisterData regData)
        {
            QACTRESULT retVal = new QACTRESULT();

            if (m_qactModel.OnlineModelHandle == null)
            {
                //Set the error status
                retVal.SetResult(RESULT.FAILURE, ERROR_CODE.INVALID_SESSION_STATE, "Session not in online mode");
                return retVal;
            }
            CPResult cpResult;
            RegisterInfo regInfo = new RegisterInfo(regData.RegisterAddress, regData.RegisterMask, regData.RegisterValue);
            if (regData is RegisterDataV2)
            {
                uint codecHandle = (regData as RegisterDataV2).CodecHandle;
                cpResult = m_qactModel.OnlineModelHandle.SetADIERegisterV2(codecHandle, regInfo);
            }
            else if (regData is RegisterData)
            {
                cpResult = m_qactModel.OnlineModelHandle.SetADIERegisterV1(regInfo);
            }
            else
            {
                retVal.SetResult(RESULT.FAILURE, ERROR_CODE.INVALID_INPUT_DATA, "Invalid data type passed");
                return retVal;
            }

            if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                return retVal;
            }
            else
            {
                retVal = TranslateCPResultToQACTResult(cpResult, "Failed to set register data");
                return retVal;
            }
        }

        public QACTRESULT GetADIERTCVersions(out uint majorVersion, out uint minorVersion)
        {
            majorVersion = 0;
            minorVersion = 0;

            QACTRESULT retVal = new QACTRESULT();

            if (m_qactModel.OnlineModelHandle == null)
            {
                //Set the error status
                retVal.SetResult(RESULT.FAILURE, ERROR_CODE.INVALID_SESSION_STATE, "Session not in online mode");
                return retVal;
            }
            TCVersionInfo tcVersion;
            CPResult cpResult = m_qactModel.OnlineModelHandle.GetADIERTCVersionInfo(out tcVersion);
            if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                majorVersion = tcVersion.Major;
                minorVersion = tcVersion.Minor;
                return retVal;
            }
            else
            {
                retVal = TranslateCPResultToQACTResult(cpResult, "Failed to query ADIERTC version");
                return retVal;
            }

        }

        public QACTRESULT GetCodecInfo(out string codecId, out string codecVersion)
        {
            codecId = "";
            codecVersion = "";

            QACTRESULT retVal = new QACTRESULT();

            if (m_qactModel.OnlineModelHandle == null)
            {
                //Set the error status
                retVal.SetResult(RESULT.FAILURE, ERROR_CODE.INVALID_SESSION_STATE, "Session not in online mode");
                return retVal;
            }
            // The version is only queried after the codec type has been read. If the version query
            // fails, the code skips the else branch, goes to the final return and reports success,
            // with codecVersion possibly left at its empty starting value.
            CPResult cpResult = m_qactModel.OnlineModelHandle.GetCodecType(ref codecId);
            if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                cpResult = m_qactModel.OnlineModelHandle.GetCodecVersion(ref codecVersion);
                if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    return retVal;
                }
            }
            else
            {

                retVal = TranslateCPResultToQACTResult(cpResult, "Failed to get codec info");
                return retVal;
            }

            //else control flow will not come here. If control comes here for some unknown reason; returning success as error is previously handled while setting up codec.
            return retVal;
        }

        public QACTRESULT GetCodecInfo_V2(out List<ADIECodecInfoV2> adieCodecInfoList)
        {
            // The list is created before the session check, so callers always get a list back,
            // even when it is empty on failure.
            adieCodecInfoList = new List<ADIECodecInfoV2>();
            QACTRESULT retVal = new QACTRESULT();

            if (m_qactModel.OnlineModelHandle == null)
            {
                //Set the error status
                retVal.SetResult(RESULT.FAILURE, ERROR_CODE.INVALID_SESSION_STATE, "Session not in online mode");
                return retVal;
            }
            
            List<uint> codecInfoList;
            CPResult cpResult = m_qactModel.OnlineModelHandle.GetCodecInfo(out codecInfoList); 
            if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                //4 codec info parameter passed for each codec
                if((codecInfoList.Count%4) == 0)
                {
                    // An empty list from the target passes the multiple-of-4 check and gives zero
                    // codecs with a success result.
                    int codecCount = codecInfoList.Count/4;
                    for(int i=0;i<codecCount;i++)
                    {
                        ADIECodecInfoV2 newCodecInfo = new ADIECodecInfoV2();
                        newCodecInfo.CodecHandle = codecInfoList[(4*i)];
                        newCodecInfo.CodecId = codecInfoList[(4*i)+1];
                        newCodecInfo.CodecMajorRevision = codecInfoList[(4*i)+2];
                        newCodecInfo.CodecMinorRevision = codecInfoList[(4*i)+3];
                        adieCodecInfoList.Add(newCodecInfo);
                    }
                    //done all the codec info copy. return now.
                    return retVal;
                }
                else
                {
                    retVal.SetResult(RESULT.FAILURE, ERROR_CODE.INVALID_SESSION_STATE, "Session not in online mode");
                    return retVal;
                }
            }
            else
            {

                retVal = TranslateCPResultToQACTResult(cpResult, "Failed to get codec info");
                return retVal;
            }
        }

        public QACTRESULT PushFileToPhone(byte[] fileData, string phonePath)
        {
            QACTRESULT retVal = new QACTRESULT();

            if (m_qactModel.OnlineModelHandle == null)
            {
                //Set the error status
                retVal.SetResult(RESULT.FAILURE, ERROR_CODE.INVALID_SESSION_STATE, "Session not in online mode");
                return retVal;
            }
            CPResult cpResult = m_qactModel.OnlineModelHandle.PushFileToTarget(fileData, phonePath);
            if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                return retVal;
            }
            else
            {

                retVal = TranslateCPResultToQACTResult(cpResult, "Failed to push file to phone");
                return retVal;
            }
        }

        /// <summary>
        /// This API is to start recording
        /// </summary>
        /// <param name="txdeviceID">tx device ID</param>
        /// <param name="write">for playback/record</param>
        /// <param name="bitwidth">bitwidth</param>
        /// <param name="duration">duration</param>
        /// <param name="channel">channel</param>
        /// <param name="samplerate">samplerate</param>
        /// <param name="filepath">filepath to be recorded</param>
        /// <returns></returns>
        public QACTRESULT StartRecording(uint txdeviceID, uint write, uint bitwidth, int duration, uint channel, uint samplerate, string filepath)
        {
            QACTRESULT retVal = new QACTRESULT();

            if (m_qactModel.OnlineModelHandle == null)
            {
                //Set the error status
                retVal.SetResult(RESULT.FAILURE, ERROR_CODE.INVALID_SESSION_STATE, "Session not in online mode");

                return retVal;
            }

            CPResult cpResult = m_qactModel.OnlineModelHandle.StartRecording(txdeviceID, write, bitwidth, duration, channel, samplerate, filepath);

            if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                return retVal;
            }
            else
            {
                retVal = TranslateCPResultToQACTResult(cpResult, "Failed to StartRecording");
                return retVal;
            }
        }

        /// <summary>
        /// This API is to start playback
        /// </summary>
        /// <param name="rxdeviceID">rx device ID</param>
        /// <param name="bitwidth">bitwidth</param>
        /// <param name="duration">duration</param>
        /// <param name="channel">channel</param>
        /// <param name="samplerate">samplerate</param>
        /// <param name="Playfilepath">file path for playback</param>
        /// <param name="PlaybackMode">selection for Mono/Stereo playback</param>
        /// <returns></returns>
        public QACTRESULT StartPlayback(uint rxdeviceID, uint bitwidth, int duration, uint channel, uint samplerate, string Playfilepath, uint PlaybackMode)
        {
            QACTRESULT retVal = new QACTRESULT();

            if (m_qactModel.OnlineModelHandle == null)
            {
                //Set the error status
                retVal.SetResult(RESULT.FAILURE, ERROR_CODE.INVALID_SESSION_STATE, "Session not in online mode");

                return retVal;
            }

            CPResult cpResult = m_qactModel.OnlineModelHandle.StartPlayback(rxdeviceID, bitwidth, duration, channel, samplerate, Playfilepath, PlaybackMode);

            if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                return retVal;
            }
            else
            {
                retVal = TranslateCPResultToQACTResult(cpResult, "Failed to Start Playback");
                return retVal;
            }
        }

        public QACTRESULT StartPlayRecording(uint rxdeviceID, uint txdeviceID, uint write, uint bitwidth,
            int duration, uint channel, uint samplerate, string Playfilepath, string Recfilepath, uint PlaybackMode)
        {
            QACTRESULT retVal = new QACTRESULT();

            if (m_qactModel.OnlineModelHandle == null)
            {
                //Set the error status
                retVal.SetResult(RESULT.FAILURE, ERROR_CODE.INVALID_SESSION_STATE, "Session not in online mode");
                return retVal;
            }

            CPResult cpResult = m_qactModel.OnlineModelHandle.StartPlayRecording(rxdeviceID, txdeviceID, write, bitwidth,
                                duration, channel, samplerate, Playfilepath, Recfilepath, PlaybackMode);

            if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                return retVal;
            }
            else
            {
                // This method reuses the playback failure text for the combined play-and-record
                // call.
                retVal = TranslateCPResultToQACTResult(cpResult, "Failed to Start Playback");
                return retVal;
            }
        }

        private QACTRESULT TranslateCPResultToQACTResult(CPResult tcResult, string strDefaultDescription)
        {
            QACTRESULT qactResult = new QACTRESULT();

            // Each known target code is mapped to its own ERROR_CODE, and strDefaultDescription is
            // put at the front of the message. Codes that are not listed become UNKOWN, with the
            // CPResult text added.
            switch (tcResult.Code)
            {
                case CPResult.CP_RESULT.TC_NO_CONNECTION:
                    qactResult.SetResult(RESULT.FAILURE, ERROR_CODE.CONNECTION_BROKEN, strDefaultDescription + ": No phone connection found");
                    break;
                case CPResult.CP_RESULT.FTS_ERR_INVALID_FILE_PATH:
                    qactResult.SetResult(RESULT.FAILURE, ERROR_CODE.INVALID_FILE_PATH, strDefaultDescription + ": Invalid file path provided to push to phone");
                    break;
                case CPResult.CP_RESULT.FTS_ERR_PUSH_FILE_TO_TARGET_FAILED:
                    qactResult.SetResult(RESULT.FAILURE, ERROR_CODE.PUSH_FILE_TO_TARGET_FAILED, strDefaultDescription + ": Failed to push file to phone");
                    break;
                case CPResult.CP_RESULT.MCS_FTS_UNSUPPORTED_TARGET:
                    qactResult.SetResult(RESULT.FAILURE, ERROR_CODE.UNSUPPORTED_SERVICES, strDefaultDescription + ": Unsupported services.");
                    break;
                case CPResult.CP_RESULT.MCS_ERR_ACTIVE_SESSION_FOUND:
                    qactResult.SetResult(RESULT.FAILURE, ERROR_CODE.ACTIVE_SESSION_FOUND, strDefaultDescription + ": Active session found.");
                    break;
                case CPResult.CP_RESULT.MCS_ERR_INVALID_REC_DURATION:
                    qactResult.SetResult(RESULT.FAILURE, ERROR_CODE.INVALID_REC_DURATION, strDefaultDescription + ": Invalid record duration");
                    break;
                case CPResult.CP_RESULT.MCS_ERR_NO_ACTIVE_SESSION_FOUND:
                    qactResult.SetResult(RESULT.FAILURE, ERROR_CODE.NO_ACTIVE_SESSION_FOUND, strDefaultDescription + ": No active session found");
                    break;
                case CPResult.CP_RESULT.MCS_START_PLAYRECORDING_FAILED:
                    qactResult.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_TO_START_PLAYRECORDING, strDefaultDescription + ": Failed to start playback recording");
                    break;
                case CPResult.CP_RESULT.MCS_STOP_RECORDING_FAILED:
                    qactResult.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_TO_STOP_RECORDING, strDefaultDescription + ": Failed to stop recording");
                    break;
                // A success code gives back a fresh result with nothing set, the same as a direct
                // success return in the callers.
                case CPResult.CP_RESULT.TC_SUCCESS:
                    break;
                default:
                    qactResult.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, strDefaultDescription + ": " + tcResult.ToString());
                    break;
            }
            return qactResult;
        }
        public QACTRESULT EnableANC(bool flag, uint devID)
        {
            QACTRESULT retVal = new QACTRESULT();

            if (m_qactModel.OnlineModelHandle == null)
            {
                //Set the error status
                retVal.SetResult(RESULT.FAILURE, ERROR_CODE.INVALID_SESSION_STATE, "Session not in online mode");

                return retVal;
            }

            CPResult cpResult = m_qactModel.OnlineModelHandle.EnableANC(flag, devID);

            if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                return retVal;
            }
            else
            {
                retVal = TranslateCPResultToQACTResult(cpResult, "Failed to enable ANC");
                return retVal;
            }
        }

        public QACTRESULT StopCurrentRecording()
        {
            QACTRESULT retVal = new QACTRESULT();

            if (m_qactModel.OnlineModelHandle == null)
            {
                //Set the error status
                retVal.SetResult(RESULT.FAILURE, ERROR_CODE.INVALID_SESSION_STATE, "Session not in online mode");
                return retVal;
            }

            CPResult cpResult = m_qactModel.OnlineModelHandle.StopRecording();

            if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                return retVal;
            }
            else
            {
                retVal = TranslateCPResultToQACTResult(cpResult, "Failed to Stop Recording");
                return retVal;
            }
        }

        public QACTRESULT UpdateEndpointIDs(uint refEndpoint, uint srcID, uint sinkID,out uint prevAudioTerminalID)
        {
            // prevAudioTerminalID is set to zero first, so it has a value on the offline early
            // return.
            prevAudioTerminalID = 0;
            QACTRESULT retVal = new QACTRESULT();

            if (m_qactModel.OnlineModelHandle == null)
            {
                //Set the error status
                retVal.SetResult(RESULT.FAILURE, ERROR_CODE.INVALID_SESSION_STATE, "Session not in online mode");
                return retVal;
            }

            CPResult cpResult = m_qactModel.OnlineModelHandle.UpdateEndpointIDs(refEndpoint, srcID,sinkID,out prevAudioTerminalID);

            if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                return retVal;
            }
            else
            {
                retVal = TranslateCPResultToQACTResult(cpResult, "Failed to update audio endpoint IDs");
                return retVal;
            }
        }
    }
}
