/*
 * Simulated transport that replays recorded phone traffic from a simulation DLL folder instead of
 * talking to a phone. GetConnectedPhoneList builds m_simDllInfo from the configured base folder.
 * ConnectToPhone takes an index from that list, switches the COM object into simulation mode and
 * starts an RTCSimulationFileManger for the DLL's folder. SendCommand for simulated IDs,
 * RegisterLogCodeEx and DeregisterLogCode all read m_RTCSimFileMgr, so ConnectToPhone must succeed
 * before them. SendCommand answers selected command IDs from recorded responses and hands every
 * other ID to the base transporter, while log code registration starts and stops replay of
 * recorded log packets raised through the base class event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using obviro.mm.avt.QACT.ConnectionManager;
using System.IO;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;
using obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin;
using obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin.Simulation;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    class DiagOverATLASTransporterSim : DiagOverATLASTransporter
    {
        /// <summary>
        /// Exception Error Code values
        /// </summary>
        private class COMExceptionErrorCodes
        {
            /// <summary>
            /// constant value
            /// </summary>
            public const Int32 REGDB_E_CLASSNOTREG = -2147221164;
            /// <summary>
            /// constant value
            /// </summary>
            public const Int32 TARGET_NOT_FOUND = -2147467259;
            /// <summary>
            /// constant value
            /// </summary>
            public const Int32 CO_E_SERVER_EXEC_FAILURE = -2146959355;
        }

        /// <summary>
        /// Assigned only on a successful ConnectToPhone, and replaced with a new instance on each
        /// one.
        /// </summary>
        internal RTCSimulationFileManger m_RTCSimFileMgr;
        /// <summary>
        /// Set by GetConnectedPhoneList; ConnectToPhone falls back to an empty base path when no
        /// list was built first, and the index it receives must be a key from this object's map.
        /// </summary>
        SimulationDLLInfo m_simDllInfo;

        public DiagOverATLASTransporterSim()
            : base()
        {
            this.CPLogTag = "MSMSimConnectionPlugin";
        }
         
        /// <summary>
        ///Get the List of connected QXDM log and simulation dlls
        /// </summary>
        /// <param name="phoneIndex_Name"></param>
        /// <returns></returns>
        internal override CPResult GetConnectedPhoneList(IPluginConfiguration config, out Dictionary<int, string> phoneIndex_NameMap)
        {
            // Defaults to the process's current directory; only an MSMSimPluginConfiguration can
            // point elsewhere, so any other config type keeps the default.
            string basePathForSimDll = Directory.GetCurrentDirectory();
            if (config is MSMSimPluginConfiguration)
            {
                MSMSimPluginConfiguration msmSimConfig = (MSMSimPluginConfiguration)config;
                basePathForSimDll = msmSimConfig.SimulationBaseFolder;              
            }
            // Rebuilt on every call, replacing any earlier instance, so ConnectToPhone resolves
            // indexes against the newest scan.
            m_simDllInfo = new SimulationDLLInfo(basePathForSimDll);

            phoneIndex_NameMap = new Dictionary<int, string>();
            // Keys are copied unchanged, so the index a caller picks is the same key
            // ConnectToPhone later passes to GetSimDLLFilePath.
            foreach (KeyValuePair<int, SimulationDLLInfo.SimDLLPathInfo> kvp in m_simDllInfo.SimDLLInfoIdxMap)
            {
                phoneIndex_NameMap.Add(kvp.Key, kvp.Value.SimDLLDisplayName);
            }
            // Reports success even when no simulation DLLs were found and the returned map is
            // empty.
            return new CPResult(CPResult.CP_RESULT_TYPE.INFO,
                                CPResult.CP_RESULT.TC_SUCCESS,
                                 "");          
        }

        /// <summary>
        /// Connect to the phone associated with the given index from the list of connected phones
        /// </summary>
        /// <param name="index">Index of the phone to connect to from the list of connected phones</param>
        /// <returns>Result of the connection attempt</returns>
        internal override CPResult ConnectToPhone(int index, ref string strPhoneName)
        {
            if (m_simDllInfo == null)
            {
                m_simDllInfo = new SimulationDLLInfo("");
            }
            SimulationDLLInfo.SimDLLPathInfo simDLLInfo = m_simDllInfo.GetSimDLLFilePath(index);

            int simInitStatus = 0;  //0 -> success            
            // The DLL path and its folder go to the COM object, which reports through
            // simInitStatus; any non-zero value is treated as a failed connect.
            m_ACTPCOMObj.SetSimulationModeTrue(simDLLInfo.SimDLLPath, Path.GetDirectoryName(simDLLInfo.SimDLLPath),ref simInitStatus);

            if (simInitStatus == 0)
            {
                //Store the selected phone's display name
                strPhoneName = simDLLInfo.SimDLLDisplayName;

                SimulationDLLInfo.SimDLLPathInfo simDllInfo = m_simDllInfo.GetSimDLLFilePath(index);
                string simDLLFolder = Path.GetDirectoryName(simDllInfo.SimDLLPath);

                // The replay manager works from the same folder as the selected DLL.
                m_RTCSimFileMgr = new RTCSimulationFileManger(simDLLFolder);
                m_RTCSimFileMgr.InitRTCSimulation();
                // A null packet buffer becomes length 0 and an empty array, because
                // CPLogPacketReceivedEventArg reads logData.Length to copy the bytes.
                m_RTCSimFileMgr.OnLogpacketReceived += (sender, logPkt) => m_ACTPCOMObj_ReceiveLogPacketData(logPkt.LogCode,
                    logPkt.LogPktBuf == null ? 0 : logPkt.LogPktBuf.Length, logPkt.LogPktBuf ?? new byte[0]);
                return new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_SUCCESS, "Connected to simulation dll: " + simDLLInfo.SimDLLDisplayName);
            }
            else
            {
                // The numeric status from the COM object is put into both the logged message and
                // the returned result.
                string strError = string.Format("Failed to connect to simulation dll: {0} Error code: {1} ", simDLLInfo.SimDLLDisplayName, simInitStatus);
                Logger.Instance.Log(LogMsgTypes.Information, CPLogTag, strError);
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_NO_CONNECTION, strError);
            }
        }

        /// <summary>
        /// The event argument copies the buffer, so handlers get data independent of the array
        /// passed in here.
        /// </summary>
        void m_ACTPCOMObj_ReceiveLogPacketData(short logcode, Int32 length, byte[] data)
        {
            CPLogPacketReceivedEventArg eventArgs = new CPLogPacketReceivedEventArg(logcode, length, data);
            RaiseOnLogpacketReceived(eventArgs);
        }

        internal override CPResult SendCommand(ref BaseACPHCommand cmdObject)
        {
            // Only IDs 250 and above, plus 6 and 7, are answered from recordings. For example, ID
            // 5 goes straight to the base transporter, while ID 6 is tried here first and falls
            // back to the base when no recording matches.
            if(cmdObject.CommandID >= 250 || cmdObject.CommandID == 6 || cmdObject.CommandID == 7)
            {

                Logger.Instance.LogToDebug(LogMsgTypes.Information, CPLogTag, "[SendCommand]Waiting to acquire ATPOccupied_event");
                // m_ATPOccupiedEvent acts as an exclusive lock: wait up to
                // CONNECTION_CHECK_INTERVAL for it to be signalled, then Reset it to claim it;
                // each return after the request buffer is built sets it again so the next command
                // can proceed.
                if (m_ATPOccupiedEvent.WaitOne(CONNECTION_CHECK_INTERVAL))
                {
                    Logger.Instance.LogToDebug(LogMsgTypes.Information, CPLogTag, "[SendCommand]Acquiring ATPOccupied_event");
                    m_ATPOccupiedEvent.Reset();
                    Logger.Instance.LogToDebug(LogMsgTypes.Information, CPLogTag, "[SendCommand]Acquired ATPOccupied_event");
                }
                else
                {
                    Logger.Instance.LogToDebug(LogMsgTypes.Information, CPLogTag, "[SendCommand]Timedout to acquire ATPOccupied_event");
                    // On timeout the event was never claimed, so it is not set again here.
                    CPResult timeoutResult = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_NO_CONNECTION, "Timedout to acquire ATPOccupied_event");
                    return timeoutResult;
                }


                CPResult retResult;
                string strErrMsg, strCmdID;
                byte[] pReqBuf, pResBuf;
                Int32 iRetBufLen;
                bool res;
                string returnBufferMsg;

                try
                {

                    if (cmdObject == null)
                    {                        
                        strErrMsg = string.Format("[SendCommand] Error while executing command. Received null Command Object");
                        Logger.Instance.Log(LogLevels.Verbose, LogMsgTypes.Error, CPLogTag, strErrMsg);
                        retResult = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_INVALID_INPUT, strErrMsg);
                        return retResult;
                    }

                    strCmdID = BaseACPHCommand.GetCMDIDString(cmdObject.CommandID);

                    // The generated request bytes are what the recorded-response lookup below is
                    // given.
                    if (!BaseACPHCommand.GenerateCmdBuffer(cmdObject, out pReqBuf))
                    {                        
                        strErrMsg = string.Format("[{0}]Error while executing command. Failed to construt command buffer.", strCmdID);
                        Logger.Instance.Log(LogLevels.Verbose, LogMsgTypes.Error, CPLogTag, strErrMsg);
                        retResult = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_INVALID_INPUT, strErrMsg);
                        m_ATPOccupiedEvent.Set();
                        return retResult;
                    }
                                       
                    pResBuf = m_RTCSimFileMgr.GetResponseBuffer(pReqBuf);
                    if (pResBuf == null)
                    {
                        // Only IDs 6 and 7 may fall back to the base path; the event is released
                        // first so it is not held while base.SendCommand runs.
                        if (cmdObject.CommandID == 6 || cmdObject.CommandID == 7)
                        {
                            m_ATPOccupiedEvent.Set();
                            return base.SendCommand(ref cmdObject);
                        }
                    }

                    iRetBufLen = pResBuf.Length;

                    // Example: a 6-byte response is rejected with TC_NO_CONNECTION, while a 7-byte
                    // one goes on to parsing.
                    if (iRetBufLen < 7)
                    {
                        ////Response buffer should be more than 6 bytes to have error code
                        strErrMsg = string.Format("[{0}] Error while executing command. No response received from phone\r\n", strCmdID);
                        strErrMsg += cmdObject.PrintCommandBuffer();

                        Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, CPLogTag, strErrMsg);
                        retResult = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_NO_CONNECTION, strErrMsg);
                        m_ATPOccupiedEvent.Set();
                        return retResult;
                    }

                    ///Parse the response buffer
                    res = BaseACPHCommand.ParseResponseBuffer(pResBuf, ref cmdObject);
                    // ParseResponseBuffer fills cmdObject, including CommandResult, through the
                    // ref parameter; false means the bytes did not form a valid response for this
                    // command.
                    if (!res)
                    {
                        ///Error while parsing response. Invalid response received for the command
                        strErrMsg = string.Format("[{0}] Error while executing command. Invalid response received\r\n", strCmdID);
                        strErrMsg += cmdObject.PrintCommandBuffer();
                        strErrMsg += cmdObject.PrintResponseBuffer();
                        Logger.Instance.Log(LogLevels.Verbose, LogMsgTypes.Error, CPLogTag, strErrMsg);

                        retResult = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_INVALID_RESPONSE, strErrMsg);
                        m_ATPOccupiedEvent.Set();
                        return retResult;
                    }


                    if (cmdObject.CommandResult)
                    {
                        returnBufferMsg = string.Format("[{0}] Successfully executed Command. Result: Success", strCmdID);
                        Logger.Instance.Log(LogLevels.Verbose, LogMsgTypes.Information, CPLogTag, returnBufferMsg);

                        retResult = new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_SUCCESS, returnBufferMsg);
                    }
                    else
                    {
                        // TranslateResultCode picks the result type; only ERROR appends the
                        // command and response dumps and logs at default level, INFO logs at
                        // verbose level, and any other type logs as a verbose warning.
                        TranslateResultCode(cmdObject, out retResult, out returnBufferMsg);

                        if (retResult.Type == CPResult.CP_RESULT_TYPE.ERROR)
                        {                       
                            returnBufferMsg += cmdObject.PrintCommandBuffer();
                            returnBufferMsg += cmdObject.PrintResponseBuffer();
                            Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, CPLogTag, returnBufferMsg);
                        }
                        else if (retResult.Type == CPResult.CP_RESULT_TYPE.INFO)
                        {                        
                            Logger.Instance.Log(LogLevels.Verbose, LogMsgTypes.Information, CPLogTag, returnBufferMsg);
                        }
                        else
                        {
                            Logger.Instance.Log(LogLevels.Verbose, LogMsgTypes.Warning, CPLogTag, returnBufferMsg);
                        }
                    }

                    m_ATPOccupiedEvent.Set();
                    Logger.Instance.LogToDebug(LogMsgTypes.Information, CPLogTag, "[SendCommand]Released ATPOccupied_event");
                    return retResult;
                }
                catch (Exception e)
                {
                    // Exceptions from lookup, parsing or translation end here with TC_UNKNOWN, and
                    // the event is set again so later commands are not left waiting.
                    string strError = "[SendCommand]Unknown exception:" + e.Message + "\r\n" + e.StackTrace;
                    Logger.Instance.Log(LogMsgTypes.Error, CPLogTag, strError);
                    m_ATPOccupiedEvent.Set();
                    return new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_UNKNOWN, strError);
                }
            }
            else
            {
                // Other IDs go to the base transporter without touching m_ATPOccupiedEvent here.
                return base.SendCommand(ref cmdObject);
            }
        }

        /// <summary>
        /// Starts replaying the recorded log packets for the code. A start failure still returns an
        /// INFO type with a TC_GENERAL_FAILURE code.
        /// </summary>
        public override CPResult RegisterLogCodeEx(short logCode)
        {
            // Needs the replay manager from ConnectToPhone; the log code appears in hex in the
            // message, for example 27 shows as 0x1B.
            if (m_RTCSimFileMgr.StartRTMSimulation(logCode))
            {
                return new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_SUCCESS, "Started RTM Simulation for LogCode: 0x" + logCode.ToString("X"));
            }
            return new CPResult(CPResult.CP_RESULT_TYPE.INFO, CPResult.CP_RESULT.TC_GENERAL_FAILURE, "Failed to start RTM Simulation for LogCode: 0x" + logCode.ToString("X"));
        }

        public override CPResult DeregisterLogCode(short logCode)
        {
            // The stop call's outcome is not checked; the method reports success either way.
            m_RTCSimFileMgr.StopRTMSimulation(logCode);
            return new CPResult("Success");
        }
    }
}
