/*
 * Simulated transporter that answers commands from recorded capture data rather than from a
 * device. The devices it lists come from m_simDllInfo. Connecting switches the native ThesyconCom
 * object into simulation mode for the chosen DLL, then loads capture files from that DLL's
 * directory into an RTCSimulationFileManger. GetData takes the transporter's occupied event,
 * rebuilds the request in the recorded byte layout and answers from the matching recorded
 * response, passing the command to the base transporter when none was recorded. SetData reports
 * success without sending anything.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using obviro.mm.avt.QACT.ConnectionManager;
using System.IO;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin.Simulation;

namespace obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin
{
    class ThesyconUSBTransporterSim : ThesyconUSBTransporter
    {
        /// <summary>
        /// Shared instance handed out by GetSimInstance. It stays null when construction fails, so
        /// a later call tries again.
        /// </summary>
        private static ThesyconUSBTransporterSim m_singletonInstanceSim = null;
        /// <summary>
        /// Native handle created by the base constructor, copied so that the simulation-mode call
        /// acts on that same object.
        /// </summary>
        private IntPtr m_thesyconComObjSim;

        #region QueueMgmnt_Member
        /// <summary>
        /// Replaced on each successful ConnectToDevice. GetData dereferences it, so a successful
        /// connect must come first.
        /// </summary>
        internal RTCSimulationFileManger m_RTCSimFileMgr;
        #endregion QueueMgmnt_Member

        /// <summary>
        /// Must be assigned before GetConnectedDeviceList or ConnectToDevice is called, since both
        /// read it directly.
        /// </summary>
        public SimulationDLLInfo m_simDllInfo;

        #region OverridePInvokeMethod


        /// <summary>
        /// Native entry point. The one-byte bool return and the Unicode strings follow the I1 and
        /// CharSet settings, and errorCode is written by the native side.
        /// </summary>
        [DllImport("ThesyconCom", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool SetSimulationMode(IntPtr obj, string dllLocation, string whsOverrideAcdbDir, out uint errorCode);
        #endregion OverridePInvokeMethod


        public ThesyconUSBTransporterSim(WHSPluginConfiguration connectionConfiguration)
            : base(connectionConfiguration)
        {
            TTLogTag = "WHSSimConnectionPlugin";
            m_thesyconComObjSim = ThesyconComObj;
        }

        /// <summary>
        /// Construction failures are swallowed and reported as null. The configuration is used only
        /// when the instance is first created; later calls ignore it.
        /// </summary>
        public static ThesyconUSBTransporterSim GetSimInstance(WHSPluginConfiguration connectionConfiguration)
        {
            if (m_singletonInstanceSim == null)
            {
                try
                {
                    m_singletonInstanceSim = new ThesyconUSBTransporterSim(connectionConfiguration);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            return m_singletonInstanceSim;
        }


        /// <summary>
        /// Device indexes are the keys of SimDLLInfoIdxMap, so the index a caller picks from this
        /// list is the one that ConnectToDevice looks up.
        /// </summary>
        public override CPResult GetConnectedDeviceList(out Dictionary<int, string> devIndex_NameMap)
        {
            devIndex_NameMap = new Dictionary<int, string>();
            foreach (KeyValuePair<int, SimulationDLLInfo.SimDLLPathInfo> simulationDLLPath in
                m_simDllInfo.SimDLLInfoIdxMap)
            {
                devIndex_NameMap.Add(simulationDLLPath.Key, simulationDLLPath.Value.SimDLLDisplayName);
            }
            return new CPResult(CPResult.CP_RESULT_TYPE.INFO,
                                CPResult.CP_RESULT.TC_SUCCESS, "");
        }

        public override CPResult ConnectToDevice(int index, ref string strPhoneName)
        {
            uint errorCode = 0;
            string strResult = "";
            CPResult retResult = null;
            #region SimConnect

            var simDLLPath = m_simDllInfo.GetSimDLLFilePath(index);
            // The DLL's own directory is passed as the override directory.
            if (SetSimulationMode(m_thesyconComObjSim, simDLLPath.SimDLLPath,
                Path.GetDirectoryName(simDLLPath.SimDLLPath), out errorCode))
            {
                SimulationDLLInfo.SimDLLPathInfo simInfoObj = m_simDllInfo.GetSimDLLFilePath(index);
                string simDLLDir = Path.GetDirectoryName(simInfoObj.SimDLLPath);
                // Capture files are searched under the DLL's directory and its subdirectories, so
                // .bin captures must sit beside or below the simulation DLL.
                m_RTCSimFileMgr = new RTCSimulationFileManger(simDLLDir);
                m_RTCSimFileMgr.InitRTCSimulation();
                strPhoneName = simDLLPath.SimDLLDisplayName;
                strResult = "Connected " + strPhoneName + " successfully.";
                retResult = new CPResult(CPResult.CP_RESULT_TYPE.INFO,
                                        CPResult.CP_RESULT.TC_SUCCESS, strResult);
                Logger.Instance.Log(LogMsgTypes.Information,
                                     TTLogTag, strResult);
            }
            else
            {
                // On this path strPhoneName still holds the caller's value, because it is assigned
                // only on success.
                strResult = string.Format("Failed to connect deivce: {0}. [Error code: {1}]", strPhoneName, errorCode);
                retResult = new CPResult(CPResult.CP_RESULT_TYPE.ERROR,
                    CPResult.CP_RESULT.TC_NO_CONNECTION, strResult);
                Logger.Instance.Log(LogMsgTypes.Error,
                                     TTLogTag, strResult);
            }
            #endregion SimConnect
            return retResult;
        }


        public override CPResult GetData(ref BaseACPHCommand cmdObject)
        {
            // Waits up to CONNECTION_CHECK_INTERVAL. After a successful wait, Reset keeps the
            // transporter marked as occupied until one of the exit paths below calls Set.
            if (m_TransporterOccupiedEvent.WaitOne(CONNECTION_CHECK_INTERVAL)) // Don't put a blocking logic here...
            {
                m_TransporterOccupiedEvent.Reset();
            }
            else
            {
                // A connection check that cannot take the transporter is reported as success, not
                // as a failure.
                if (cmdObject.CommandID == Convert.ToInt16(TargetCommands.CMD_CHECK_CONNECTION))
                {
                    Logger.Instance.Log(LogMsgTypes.Information,
                        TTLogTag, "Ignoring check connection command as other priorty task is going on");
                    return new CPResult(CPResult.CP_RESULT_TYPE.INFO,
                                              CPResult.CP_RESULT.TC_SUCCESS, "Ignoring check connection as other priorty task is going on");
                }
                else
                {
                    Logger.Instance.LogToDebug(LogMsgTypes.Information,
                        TTLogTag, "[GetData]Timedout to acquire ATPOccupied_event");
                    return new CPResult(CPResult.CP_RESULT_TYPE.ERROR,
                        CPResult.CP_RESULT.TC_GENERAL_FAILURE, "Timedout to acquire ATPOccupied_event");
                }
            }

            try
            {
                CPResult retResult = null;
                if (cmdObject == null)
                {
                    string strreqMsg = string.Format("[GetData] Error while executing command. Received null Command Object");
                    Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error,
                        TTLogTag, strreqMsg);

                    retResult = new CPResult(CPResult.CP_RESULT_TYPE.ERROR,
                        CPResult.CP_RESULT.TC_CMD_FAILURE, strreqMsg);

                    // Each early return sets the event again so that the next caller can take the
                    // transporter.
                    m_TransporterOccupiedEvent.Set();
                    return retResult;
                }

                string CmdIDName = BaseACPHCommand.GetCMDIDString(cmdObject.CommandID);
                byte[] dataBuffer;
                if (!BaseACPHCommand.GenerateCmdBuffer(cmdObject, out dataBuffer))
                {
                    string strreqMsg = string.Format("[{0}]Error while executing command. Failed to construt command buffer.", CmdIDName);
                    Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, TTLogTag, strreqMsg);

                    retResult = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, 
                        CPResult.CP_RESULT.TC_CMD_FAILURE, strreqMsg);

                    m_TransporterOccupiedEvent.Set();
                    return retResult;
                }

                byte[] readBuffer = new byte[cmdObject.ExpectResPayloadSize];


                #region ReqString
                string logMsg = "";
                

                if (cmdObject.PrintBufferAlways == true)
                {
                    logMsg += BaseACPHCommand.GetCMDIDString(cmdObject.CommandID);
                    logMsg += "\r\n";
                }
                #endregion reqString

                #region SendGetSetBufferCmd

                System.Threading.Thread.Sleep(4);

                #region SendBuffer
                MemoryStream MStream = new MemoryStream();
                BinaryWriter BStreamWriter = new System.IO.BinaryWriter(MStream);

                // Layout: an Int16 command ID, a UInt32 payload length, then the payload, the same
                // layout that ACPHCMDBufs parses. The MD5 of finalBuffer matches only a recorded
                // request with identical bytes. Example: a 4-byte payload gives 2 + 4 + 4 = 10
                // bytes, and an empty one gives 6 bytes.
                UInt32 Blength = (UInt32)dataBuffer.Length;
                if (Blength == 0)
                {
                    BStreamWriter.Write(cmdObject.CommandID);
                    BStreamWriter.Write(Blength);
                }
                else
                {
                    BStreamWriter.Write(cmdObject.CommandID);
                    BStreamWriter.Write(Blength);
                    BStreamWriter.Write(dataBuffer);
                }
                BStreamWriter.Flush(); 
                MStream.Flush();

                byte[] finalBuffer = MStream.ToArray();
                
                BStreamWriter.Close();
                MStream.Close();


                #region RTCBinFile
                
                readBuffer = m_RTCSimFileMgr.GetResponseBuffer(finalBuffer);
                if(readBuffer == null)
                {
                    // A null result means no response was recorded for these bytes, so the base
                    // transporter handles the command.
                    return base.GetData(ref cmdObject);
                }
                else
                {
                    cmdObject.CommandResult = true;
                    if (cmdObject.PrintBufferAlways == true)
                    {
                        logMsg += "Data received: " + System.BitConverter.ToString(readBuffer);
                    }

                    string strMsg = string.Format("[{0}] Successfully GetData. Result: Success", CmdIDName);
                    // The recorded response bytes are parsed as if they had come from the device.
                    BaseACPHCommand.ParseResponseBuffer(readBuffer, ref cmdObject);
                    retResult = new CPResult(CPResult.CP_RESULT_TYPE.INFO,
                        CPResult.CP_RESULT.TC_SUCCESS, strMsg);

                    if (cmdObject.PrintBufferAlways == true)
                    {
                        Logger.Instance.Log(LogLevels.Debug,
                            LogMsgTypes.Information, TTLogTag, logMsg);
                    }
                }
                #endregion RTCBinFile
                #endregion SendBuffer
                #endregion SendGetSetBufferCmd

                m_TransporterOccupiedEvent.Set();
                return retResult;
            }
            catch (Exception ex)
            {
                // Any exception releases the transporter and returns TC_UNKNOWN with the message
                // and stack trace.
                string logmsg = "[GetData]Unknown exception:" + ex.Message + "\r\n" + ex.StackTrace;
                Logger.Instance.Log(LogMsgTypes.Error,
                                     TTLogTag, logmsg);
                m_TransporterOccupiedEvent.Set();
                return new CPResult(CPResult.CP_RESULT_TYPE.ERROR,
                    CPResult.CP_RESULT.TC_UNKNOWN, logmsg);
            }

            
        }

        /// <summary>
        /// Reports success for every command without sending or recording it, so set commands have
        /// no effect on later recorded responses.
        /// </summary>
        public override CPResult SetData(ref BaseACPHCommand cmdObject)
        {
            string CmdIDName = BaseACPHCommand.GetCMDIDString(cmdObject.CommandID);
            string strreqMsg = string.Format("[{0}] Successfully SetData. Result: Success", CmdIDName);
            CPResult retResult = new CPResult(CPResult.CP_RESULT_TYPE.INFO,
                       CPResult.CP_RESULT.TC_SUCCESS, strreqMsg);
            return retResult;
        }
    }
}
