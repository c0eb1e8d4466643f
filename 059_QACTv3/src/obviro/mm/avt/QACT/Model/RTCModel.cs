/*
 * Connects to a phone through a connection plugin for real-time calibration, reads and writes
 * parameter data in its DSP, AFE and ADIE sidetone modules, and disconnects. ConnectToPhone stores
 * the plugin and device info in fields that every later call uses, so it must succeed before any
 * other method is called. A named system mutex, keyed by phone index, marks a target as taken so
 * that a second instance refuses to connect, and DisconnectFromPhone releases it. GetDataRTC and
 * SetDataRTC use ConvertIndicesMapToList to turn a map of table indices into an ordered ID list,
 * call the plugin, and map plugin failure codes to QACT error codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.QACT.Controller;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;
using System.Threading;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;

namespace obviro.mm.avt.QACT.Model
{
    /// <summary>
    /// Real-time-only model; the constructor sets the inherited mode, and all target traffic goes
    /// through the plugin stored at connect time.
    /// </summary>
    public class RTCModel : QACTModel
    {
        #region REST_OF_MODEL
        /// <summary>
        /// Base name for the per-phone mutex; ConnectToPhone appends "_" and the phone index to it.
        /// </summary>
        private const string TARGET_CONNECT_STR = "QACT_TargetConnect";
        #endregion //REST_OF_MODEL

        // Connection related data
        private IMSM_ConnectionPlugin m_TargetCommunicator;
        /// <summary>
        /// Set by ConnectToPhone and passed by ref to the plugin's ConnectToDevice, so the plugin
        /// may replace it during the connect.
        /// </summary>
        private IConnectedDeviceInfo m_ConnectedDevInfo;
        /// <summary>
        /// Created only once ConnectToDevice succeeds, so a failure on the very first connect
        /// leaves it null; failure paths store their result in its ConnectionResult.
        /// </summary>
        private ConnectToPhoneParams m_connectParams = null;
        public static bool m_IsSimulationMode = false;

        /// <summary>
        /// Non-null only between a fully successful ConnectToPhone and the next successful
        /// DisconnectFromPhone; it holds this instance's claim on the target.
        /// </summary>
        private Mutex m_targetConnectMutex = null;
        /// <summary>
        /// Starts as the bare base name and becomes the per-phone name in ConnectToPhone;
        /// DisconnectFromPhone reuses it in its log messages.
        /// </summary>
        private string TARGET_CONNECT_SEMAPHORE_NAME = TARGET_CONNECT_STR;

        /// <summary>
        /// Filled by GetACPHVersionInfo during ConnectToPhone; a failed query aborts the connect.
        /// </summary>
        private TCVersionInfo m_ACPHVer;
        /// <summary>
        /// Filled by GetMaxACPHBufferSize during ConnectToPhone, after the version query has
        /// succeeded.
        /// </summary>
        private uint m_ACPHMaxBufferSize;

        #region Model Initisation
        public RTCModel()
        {
            m_mode = MODELMODE.RTCONLY;
        }
        #endregion //Model Initisation

        /// <summary>
        /// Asks the plugin to disconnect and releases the target mutex only if that succeeds; on
        /// failure the mutex stays held, so other instances still see the target as taken. It needs
        /// m_TargetCommunicator, which ConnectToPhone sets.
        /// </summary>
        public QACTRESULT DisconnectFromPhone()
        {
            QACTRESULT result = new QACTRESULT();
            string strTmpDescription = "";
            CPResult cpResult = m_TargetCommunicator.DisconnectFromDevice();
            if (cpResult.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                strTmpDescription = "Cannot disconnect phone." + cpResult.Description;
                Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, strTmpDescription);

                result.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_TO_DISCONNECT, strTmpDescription);
            }
            else
            {
                // The mutex is null if ConnectToPhone never got as far as creating it or if it was
                // already released, and then only the plugin disconnect happens.
                if (m_targetConnectMutex != null)
                {
                    try
                    {
                        // ReleaseMutex throws if the calling thread does not own the mutex, for
                        // example when it was created on a different thread. The catch logs this
                        // and carries on, so Close and the reset to null still run.
                        m_targetConnectMutex.ReleaseMutex();
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.LogEx(LogMsgTypes.Information, ModelLogTag, "Exception received while releasing Mutex for target connection: " + TARGET_CONNECT_SEMAPHORE_NAME, e.Message + "\r\n" + e.StackTrace);
                    }

                    // Closing the handle and clearing the field ensures that a second
                    // DisconnectFromPhone skips this block.
                    m_targetConnectMutex.Close();
                    m_targetConnectMutex = null;
                    Logger.Instance.Log(LogMsgTypes.Information, ModelLogTag, "Released Mutex for target connection: " + TARGET_CONNECT_SEMAPHORE_NAME);
                }
            }

            return result;
        }

        /// <summary>
        /// Connect sequence: claim check by mutex name, plugin connect, target version, ACPH
        /// version, max buffer size, and then the mutex is created. Each failure returns a FAILURE
        /// result and stops the sequence, so the mutex exists only after every step has succeeded.
        /// </summary>
        public QACTRESULT ConnectToPhone(IConnectedDeviceInfo connectedDevInfo)
        {
            m_ConnectedDevInfo = connectedDevInfo;
            // The device info must carry an IMSM_ConnectionPlugin; this plugin is used by every
            // other method of the class.
            m_TargetCommunicator = (IMSM_ConnectionPlugin)m_ConnectedDevInfo.ConnectionPluginRef;
            bool useExistingFlag = false;
            QACTRESULT result = new QACTRESULT();

            try
            {
                // For example, PhoneIndex 2 gives the name "QACT_TargetConnect_2", so instances
                // that talk to different phones do not block each other.
                TARGET_CONNECT_SEMAPHORE_NAME = TARGET_CONNECT_STR + "_" + ((MSMConnectedDeviceInfo)m_ConnectedDevInfo).PhoneIndex;
                // OpenExisting succeeding means another process already holds this name. The
                // handle it returns is closed at once. Any exception, including "not
                // found", is treated as "free", so the catch is the normal path.
                Mutex.OpenExisting(TARGET_CONNECT_SEMAPHORE_NAME).Close();
                useExistingFlag = true;
                Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, "Mutex for target connection alrady exists: " + TARGET_CONNECT_SEMAPHORE_NAME);
            }
            catch
            {
                Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, "Exception while opening Mutex : " + TARGET_CONNECT_SEMAPHORE_NAME);
                useExistingFlag = false;
            }

            // A target claimed by another instance is refused before any plugin call, so that
            // instance's connection is left alone.
            if (useExistingFlag)
            {
                string errMsg = string.Format("{0}\r\n", "Target is already connected to another instance of QACT.");
                Logger.Instance.Log(LogMsgTypes.Warning, ModelLogTag, errMsg);
                result.SetResult(RESULT.FAILURE, errMsg);
                return result;
            }

            // Passed by ref, so the plugin may update m_ConnectedDevInfo; DeviceName is read from
            // the updated value just below.
            CPResult cpResult = m_TargetCommunicator.ConnectToDevice(ref m_ConnectedDevInfo);

            if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                // Target connect succeddded, we can start RTC commands but we need to extract target version first
                m_connectParams = new ConnectToPhoneParams(m_ConnectedDevInfo.DeviceName);
                TGTV tgtVers = TGTV.UNKNOWN;

                cpResult = m_TargetCommunicator.GetTargetVersion(ref tgtVers);
                if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    // A successful call that still reports UNKNOWN counts as a failed connect; the
                    // event hook, the ACPH queries and the mutex are all skipped.
                    if (tgtVers == TGTV.UNKNOWN)
                    {
                        result.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_CONNECT_TARGET, "Unknown target version received");
                        m_connectParams.ConnectionResult = result;
                        return result;
                    }

                    // Hooking Target Connection error event.
                    m_TargetCommunicator.OnPhoneDisconnected += 
                        new EventHandler<CPBaseEventArg>(m_TrgtCmnctr_OnPhoneDisconnected);

                    // Querying ACPH Version.
                    cpResult = m_TargetCommunicator.GetACPHVersionInfo(out m_ACPHVer);
                    // No mutex has been created yet, so returning here leaves no claim on the
                    // target held by this instance.
                    if (cpResult.Code != CPResult.CP_RESULT.TC_SUCCESS)
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, cpResult.Description);
                        result.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_CONNECT_TARGET, cpResult.Description);
                        m_connectParams.ConnectionResult = result;
                        return result;
                    }

                    // Query max buffer size
                    cpResult = m_TargetCommunicator.GetMaxACPHBufferSize(out m_ACPHMaxBufferSize);
                    if (cpResult.Code != CPResult.CP_RESULT.TC_SUCCESS)
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, cpResult.Description);
                        result.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_CONNECT_TARGET, cpResult.Description);
                        m_connectParams.ConnectionResult = result;
                        return result;
                    }

                    // Create Mutex on target to prevent other QACT instances from connecting;
                    // DisconnectFromPhone releases it.
                    m_targetConnectMutex = new Mutex(true, TARGET_CONNECT_SEMAPHORE_NAME);
                    Logger.Instance.Log(LogMsgTypes.Information, ModelLogTag, "Created Mutex for target connection: " + TARGET_CONNECT_SEMAPHORE_NAME);
                }
                else
                {
                    // A failed version query ends the plugin connection before returning, so the
                    // device is not left half set up.
                    m_TargetCommunicator.DisconnectFromDevice();
                    Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, cpResult.Description);
                    result.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_CONNECT_TARGET, cpResult.Description);
                    m_connectParams.ConnectionResult = result;
                    return result;
                }

                // On success the result is returned as constructed, with no SetResult call.
                return result;
            }

            // Reached only when ConnectToDevice failed; DisconnectFromDevice is still called to
            // clear whatever state the plugin holds.
            m_TargetCommunicator.DisconnectFromDevice();
            Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, cpResult.Description);
            result.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_CONNECT_TARGET, cpResult.Description);
            // Null on a first failed connect; on a later call it may still hold the object from an
            // earlier successful connect, which then receives this failure.
            if (m_connectParams != null)
            {
                m_connectParams.ConnectionResult = result;
            }
            return result;
        }

        // Handles the target connection error event.
        void m_TrgtCmnctr_OnPhoneDisconnected(object sender, CPBaseEventArg e)
        {
            // Removing the handler inside itself means a repeated disconnect event is not logged
            // again until the next successful connect subscribes it once more.
            m_TargetCommunicator.OnPhoneDisconnected -=
                new EventHandler<CPBaseEventArg>(m_TrgtCmnctr_OnPhoneDisconnected);

            Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, "Phone disconnected. Reason: " + e.Event.ToString());
        }
	
        /// <summary>
        /// Fetches the session handles for whatever RTC version the target runs and renders them as
        /// XML or in the utility text format. A null string from the formatter becomes
        /// FAILED_TO_GET_RTCINFO, and a failed plugin query becomes FAILED_TO_GET_RTC_VERS with the
        /// plugin's description.
        /// </summary>
        public QACTRESULT GetRTCInfo(ref string strRTCInfo, bool isXMLFormat = false)
        {
            QACTRESULT result = new QACTRESULT();

            TCVersionInfo verInfo;
            RTCSessionHandlesBase sessionHandles;
            CPResult cpResult = m_TargetCommunicator.GetRTHandlesAnyVersion(out verInfo, out sessionHandles);

            if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                if (isXMLFormat == true)
                {
                    strRTCInfo = sessionHandles.GetXMLFormat();
                }
                else
                {
                    strRTCInfo = sessionHandles.GetQACTUtilityFormat();
                }
                if (strRTCInfo == null)
                {
                    result.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_TO_GET_RTCINFO, "Failed to query RTC information.");
                }
            }
            else
            {
                result.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_TO_GET_RTC_VERS, cpResult.Description);
            }

            return result;
        }

        /// <summary>
        /// Builds the ID list with isSetCommand false, so AFE requests carry one port, and picks
        /// the plugin read for the module type. The instance-aware call is used whenever idsMap has
        /// an INSTANCE entry. Missing keys come back as INVALID_INPUT_DATA carrying the exception
        /// text, and no plugin call is made.
        /// </summary>
        public QACTRESULT GetDataRTC(RTC_MODULE_TYPE moduleType, Dictionary<TABLE_INDEX, uint> idsMap, ref byte[] payload)
        {
            QACTRESULT result = new QACTRESULT();
            List<uint> indices;
            bool isInstanceIdAvailable;

            try
            {
                indices = ConvertIndicesMapToList(moduleType, idsMap, false, out isInstanceIdAvailable);
            }
            catch (Exception e)
            {
                result.SetResult(RESULT.FAILURE, ERROR_CODE.INVALID_INPUT_DATA, e.Message);
                return result;
            }

            switch(moduleType)
            {
                case RTC_MODULE_TYPE.AV:
                    byte[] avdata;

                    // Switch sections share one scope, so this variable is also the one assigned
                    // in the AFE and ADIESIDETONE sections.
                    CPResult cpResult;

                    if (isInstanceIdAvailable == true)
                    {
                        cpResult = m_TargetCommunicator.GetInstanceDataFromDSP(indices.ToArray(), out avdata);
                    }
                    else
                    {
                        cpResult = m_TargetCommunicator.GetDataFromDSP(indices.ToArray(), out avdata);
                    }
                        
                    if(cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
                    {
                        // The caller gets a fresh array of the same length as the plugin's buffer,
                        // not the plugin's own array.
                        payload = new byte[avdata.Length];
                        Array.Copy(avdata, payload, avdata.Length);
                        result.SetResult(RESULT.SUCCESS, "");
                    }
                    else
                    {
                        // On failure the caller's payload becomes null and the plugin code is
                        // translated, so a TC_NO_CONNECTION shows up as CONNECTION_BROKEN.
                        payload = null;

                        ERROR_CODE cpErr = TranslateErrorCodeCPResultToQACTResult(cpResult.Code);
                        result.SetResult(RESULT.FAILURE, cpErr, "Failed to query AudioVoice data from DSP");
                    }

                    break;
                case RTC_MODULE_TYPE.AFE:
                    byte[] afedata;

                    if (isInstanceIdAvailable == true)
                    {
                        cpResult = m_TargetCommunicator.GetInstanceDataFromAFE(indices.ToArray(), out afedata);
                    }
                    else
                    {
                        cpResult = m_TargetCommunicator.GetDataFromAFE(indices.ToArray(), out afedata);
                    }

                    if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
                    {
                        payload = new byte[afedata.Length];
                        Array.Copy(afedata, payload, afedata.Length);
                        result.SetResult(RESULT.SUCCESS, "");
                    }
                    else
                    {
                        payload = null;

                        ERROR_CODE cpErr = TranslateErrorCodeCPResultToQACTResult(cpResult.Code);
                        result.SetResult(RESULT.FAILURE, cpErr, "Failed to query AFE data from DSP");
                    }

                    break;
                case RTC_MODULE_TYPE.ADIESIDETONE:
                    byte[] adiedata;

                    // ADIE sidetone has no instance-aware variant, so an INSTANCE entry in idsMap
                    // does not affect this call.
                    cpResult = m_TargetCommunicator.GetADIESidetone(indices.ToArray(), out adiedata);

                    if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
                    {
                        payload = new byte[adiedata.Length];
                        Array.Copy(adiedata, payload, adiedata.Length);
                        result.SetResult(RESULT.SUCCESS, "");
                    }
                    else
                    {
                        payload = null;

                        ERROR_CODE cpErr = TranslateErrorCodeCPResultToQACTResult(cpResult.Code);
                        result.SetResult(RESULT.FAILURE, cpErr, "Failed to query ADIE Sidetone data from DSP");
                    }

                    break;
                default:
                result = new QACTRESULT();
                result.SetResult(RESULT.FAILURE, ERROR_CODE.INVALID_INPUT_DATA, "Unknown RTC Module type: " + moduleType);
                break;
            }

            return result;
        }

        /// <summary>
        /// Mirror of GetDataRTC for writes. The payload goes to the plugin as given, the
        /// instance-aware call is chosen when INSTANCE is present, and failures are translated with
        /// the same table.
        /// </summary>
        public QACTRESULT SetDataRTC(RTC_MODULE_TYPE moduleType, Dictionary<TABLE_INDEX, uint> idsMap, byte[] payload)
        {
            QACTRESULT result = new QACTRESULT();
            List<uint> indices;
            bool isInstanceIdAvailable;

            try
            {
                // Passing true selects the two-port AFE layout for requests without AFE_AUDIO_PORT_ID.
                indices = ConvertIndicesMapToList(moduleType, idsMap, true, out isInstanceIdAvailable);
            }
            catch (Exception e)
            {
                result.SetResult(RESULT.FAILURE, ERROR_CODE.INVALID_INPUT_DATA, e.Message);
                return result;
            }

            switch(moduleType)
            {
                case RTC_MODULE_TYPE.AV:

                    CPResult cpResult;

                    if (isInstanceIdAvailable == true)
                    {
                        cpResult = m_TargetCommunicator.SetInstanceDataToDSP(indices.ToArray(), payload);
                    }
                    else
                    {
                        cpResult = m_TargetCommunicator.SetDataToDSP(indices.ToArray(), payload);
                    }

                    if(cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
                    {
                        result.SetResult(RESULT.SUCCESS, "");
                    }
                    else
                    {
                        payload = null;

                        ERROR_CODE cpErr = TranslateErrorCodeCPResultToQACTResult(cpResult.Code);
                        result.SetResult(RESULT.FAILURE, cpErr, "Failed to Set AudioVoice data to DSP");
                    }

                    break;
                case RTC_MODULE_TYPE.AFE:

                    if (isInstanceIdAvailable == true)
                    {
                        cpResult = m_TargetCommunicator.SetInstanceDataToAFE(indices.ToArray(), payload);
                    }
                    else
                    {
                        cpResult = m_TargetCommunicator.SetDataToAFE(indices.ToArray(), payload);
                    }
                    
                    if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
                    {
                        result.SetResult(RESULT.SUCCESS, "");
                    }
                    else
                    {
                        payload = null;

                        ERROR_CODE cpErr = TranslateErrorCodeCPResultToQACTResult(cpResult.Code);
                        result.SetResult(RESULT.FAILURE, cpErr, "Failed to Set AFE data to DSP");
                    }

                    break;
                case RTC_MODULE_TYPE.ADIESIDETONE:

                    cpResult = m_TargetCommunicator.SetADIESidetone(indices.ToArray(), payload);

                    if (cpResult.Code == CPResult.CP_RESULT.TC_SUCCESS)
                    {
                        result.SetResult(RESULT.SUCCESS, "");
                    }
                    else
                    {
                        payload = null;

                        ERROR_CODE cpErr = TranslateErrorCodeCPResultToQACTResult(cpResult.Code);
                        result.SetResult(RESULT.FAILURE, cpErr, "Failed to Set ADIE Sidetone data to DSP");
                    }

                    break;
                default:
                result = new QACTRESULT();
                result.SetResult(RESULT.FAILURE, ERROR_CODE.INVALID_INPUT_DATA, "Unknown RTC Module type: " + moduleType);
                break;
            }

            return result;
        }

        /// <summary>
        /// Checks that the keys a module type needs are present and orders their values the way the
        /// plugin expects; any missing key throws, and both callers turn that into
        /// INVALID_INPUT_DATA. For AV, ServiceID 1, handle 2, MID 3 and PID 4 give [1,2,3,4], and
        /// with INSTANCE 9 they give [1,2,3,9,4]. isInstanceIdAvailable reports INSTANCE for every
        /// module type, but the list only includes it for AV and AFE.
        /// </summary>
        private List<uint> ConvertIndicesMapToList(RTC_MODULE_TYPE moduleType, Dictionary<TABLE_INDEX, uint> idsMap, bool isSetCommand, out bool isInstanceIdAvailable)
        {
            // retrieve instance id
            uint InstanceID;
            isInstanceIdAvailable = idsMap.TryGetValue(TABLE_INDEX.INSTANCE, out InstanceID);

            List<uint> indices = new List<uint>();

            if (moduleType == RTC_MODULE_TYPE.AV)
            {
                uint ServiceID;
                uint ClusterIDorPortID;
                uint MID = 0;
                uint PID;

                // AV get data
                if (idsMap.TryGetValue(TABLE_INDEX.AV_SERVICE_ID, out ServiceID) == false)
                {
                    throw new Exception("No SERVICE_ID received to query AudioVoice data from DSP");
                }

                if (idsMap.TryGetValue(TABLE_INDEX.AV_HANDLE_ID, out ClusterIDorPortID) == false)
                {
                    throw new Exception("No COPP/POPP handle received to query AudioVoice data from DSP");
                }

                if (idsMap.TryGetValue(TABLE_INDEX.MODULE, out MID) == false)
                {
                    throw new Exception("No MID received to query AudioVoice data from DSP");
                }

                if (idsMap.TryGetValue(TABLE_INDEX.PARAM, out PID) == false)
                {
                    throw new Exception("No PID received to query AudioVoice data from DSP");
                }

                indices.Add(ServiceID);
                indices.Add(ClusterIDorPortID);
                indices.Add(MID);
                if (isInstanceIdAvailable == true)
                {
                    indices.Add(InstanceID);
                }

                indices.Add(PID);
            }
            else if (moduleType == RTC_MODULE_TYPE.AFE)
            {
                uint portRX=0;
                uint portTX=0;
                uint portTX_forSetCMD=0;
                uint portRX_forSetCMD = 0;
                // Stays true only when AFE_AUDIO_PORT_ID is present; it decides which pair of
                // ports a set sends.
                bool isReadCmd = true;
                uint MID;
                uint PID;

                // AFE get data
                if (idsMap.TryGetValue(TABLE_INDEX.AFE_AUDIO_PORT_ID, out portTX) == false)
                {
                    isReadCmd = false; // its set command

                    // for that make sure 4 and 5 appear in request
                    if (isSetCommand == true)
                    {
                        if (idsMap.TryGetValue(TABLE_INDEX.AFE_VOICE_PORT_ID_TX, out portTX_forSetCMD) == false)
                        {
                            throw new Exception("No PortIDTX received to query AFE data from DSP");
                        }

                        if (idsMap.TryGetValue(TABLE_INDEX.AFE_VOICE_PORT_ID_RX, out portRX_forSetCMD) == false)
                        {
                            throw new Exception("No PortIDRX received to query AFE data from DSP");
                        }
                    }
                    else if (idsMap.TryGetValue(TABLE_INDEX.AFE_VOICE_PORT_ID_TX, out portRX) == false & idsMap.TryGetValue(TABLE_INDEX.AFE_VOICE_PORT_ID_RX, out portTX) == false)
                    {
                        throw new Exception("No PortIDRX received to query AFE data from DSP");
                    }
                }

                if (idsMap.TryGetValue(TABLE_INDEX.MODULE, out MID) == false)
                {
                    throw new Exception("No MID received to query AFE data from DSP");
                }

                if (idsMap.TryGetValue(TABLE_INDEX.PARAM, out PID) == false)
                {
                    throw new Exception("No PID received to query AFE data from DSP");
                }

                // A set with AFE_AUDIO_PORT_ID sends two ports, portRX then portTX, and portRX is still 0
                // in that case. A set without AFE_AUDIO_PORT_ID sends AFE_VOICE_PORT_ID_TX then AFE_VOICE_PORT_ID_RX. A get always
                // sends exactly one port.
                if(isSetCommand == true)
                {
                    if(isReadCmd == true)
                    {
                        indices.Add(portRX);
                        indices.Add(portTX);
                    }
                    else
                    {
                        indices.Add(portTX_forSetCMD);
                        indices.Add(portRX_forSetCMD);
                    }
                }
                else
                {
                    // A zero port ID is treated as "not given". For example, a get with AFE_VOICE_PORT_ID_TX=0
                    // and AFE_VOICE_PORT_ID_RX=7 sends 7.
                    if (portRX != 0)
                    {
                        indices.Add(portRX);
                    }
                    else
                    {
                        indices.Add(portTX); 
                    }

                }

                // Like AV, the AFE tail is MID, then INSTANCE if present, then PID. For example, a
                // get with AFE_AUDIO_PORT_ID 5, MID 3 and PID 4 gives [5,3,4].
                indices.Add(MID);
                if (isInstanceIdAvailable == true)
                {
                    indices.Add(InstanceID);
                }
                
                indices.Add(PID);
            }
            else if (moduleType == RTC_MODULE_TYPE.ADIESIDETONE)
            {
                // ADIE Sidetone SET/GET
                uint AdieHandle;
                if (idsMap.TryGetValue(TABLE_INDEX.ADIE_HANDLE_ID, out AdieHandle) == false)
                {
                    throw new Exception("No ADIE Handle received to query ADIE Sidetone data from DSP");
                }

                uint MID;
                if (idsMap.TryGetValue(TABLE_INDEX.MODULE, out MID) == false)
                {
                    throw new Exception("No MID received to query ADIE Sidetone data from DSP");
                }

                uint PID;
                if (idsMap.TryGetValue(TABLE_INDEX.PARAM, out PID) == false)
                {
                    throw new Exception("No PID received to query ADIE Sidetone data from DSP");
                }

                // The order is handle, MID, PID, with no instance slot even if INSTANCE was
                // supplied.
                indices.Add(AdieHandle);
                indices.Add(MID);
                indices.Add(PID);
            }
            else
            {
                // Any module type other than AV, AFE and ADIESIDETONE throws here, before the
                // callers reach their switch.
                throw new Exception("Unsupported RTC Module Type: " + moduleType);
            }

            return indices;
        }

        /// <summary>
        /// Maps the plugin codes listed here to QACT error codes; any other code, TC_SUCCESS
        /// included, falls through to UNKOWN. TC_CMD_FAILURE maps to FAILED_GET_DATA_RTC on both
        /// the get and the set paths.
        /// </summary>
        private ERROR_CODE TranslateErrorCodeCPResultToQACTResult(CPResult.CP_RESULT tcResult)
        {
            ERROR_CODE cpError = ERROR_CODE.UNKOWN;
            switch (tcResult)
            {
                case CPResult.CP_RESULT.TC_NO_CONNECTION:
                    cpError = ERROR_CODE.CONNECTION_BROKEN;
                    break;
                case CPResult.CP_RESULT.TC_CMD_FAILURE:
                    cpError = ERROR_CODE.FAILED_GET_DATA_RTC;
                    break;
                case CPResult.CP_RESULT.TC_GENERAL_FAILURE:
                    cpError = ERROR_CODE.UNKOWN;
                    break;
                case CPResult.CP_RESULT.TC_INVALID_INPUT:
                    cpError = ERROR_CODE.INVALID_INPUT_DATA;
                    break;
            }

            return cpError;
        }
    }
}
