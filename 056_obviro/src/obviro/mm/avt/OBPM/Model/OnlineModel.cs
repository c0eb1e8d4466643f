/*
 * Keeps an online session with a connected DSP device. It connects through a connection plugin on
 * a background worker and guards the device with a per-device named mutex. What it reads is cached
 * in dictionaries keyed by operator or module ID: the operator-to-module map plus capability,
 * parameter, statistics, terminal and persistent-store data. Public commands turn a module ID into
 * an operator ID with GetOperatorID and run under the shared m_cmdLockObject, so they never
 * interleave with the monitoring loop. That loop, a BackgroundWorker started by StartMonitorDSP,
 * polls readiness, system events, MIPS, memory and statistics and reports them through events.
 * Close cancels the loop, disconnects once and releases the mutex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;

using obviro.mm.avt.OBPM.Controller;
using obviro.mm.avt.OBPM.View;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin;
using obviro.mm.avt.Diagnostics.Logging;
using System.ComponentModel;
using obviro.mm.avt.QACT.ConnectionPlugins;
using obviro.mm.avt.GenericControls.KymeraControls.MonitorRate;
using System.Xaml;
using obviro.mm.avt.OBPM.Model.FormControls;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using IModuleData = obviro.mm.avt.FeaturePlugin.IModuleData;
using ModuleData = obviro.mm.avt.OBPM.Controller.ModuleData;
using obviro.mm.avt.FeaturePlugin;
using System.Xml.Linq;
using com.obviro.mm.avt.qact.OBPMSessionManager;

namespace obviro.mm.avt.OBPM.Model
{
    public partial class OnlineModel : OBPMModel, IOnlineModel, IRealTimeMonitoring
    {
        #region Class Variable Definitions
        #region private const string variable definitions
        /// <summary>
        /// Prefix of the named mutex that marks a device as taken; ConnectToDevice appends the
        /// device index to form TARGET_CONNECT_SEMAPHORE_NAME.
        /// </summary>
        private const string TARGET_CONNECT_STR = "OBPM_TargetConnect";
        /// <summary>
        /// Holds the full per-device mutex name once ConnectToDevice runs, for example the prefix
        /// plus "_2" for device index 2; until then it is the bare prefix. Creating, probing and
        /// releasing all use this name, so it must stay the same between connecting and
        /// disconnecting.
        /// </summary>
        private string TARGET_CONNECT_SEMAPHORE_NAME = TARGET_CONNECT_STR;
        private const int DEFAULT_MONITORING_RATE = 1;
        #endregion

        #region private variable definitions
        /// <summary>
        /// Device descriptor passed to ConnectToDevice; the plugin's ConnectToDevice updates it by
        /// ref, and its PluginConfiguration and DeviceName are read later.
        /// </summary>
        private IConnectedDeviceInfo m_ConnectedDevInfo;
        /// <summary>
        /// Plugin taken from the descriptor's ConnectionPluginRef; every device command goes
        /// through it, so methods that use it must not run before ConnectToDevice assigns it.
        /// </summary>
        private IKymera_ConnectionPlugin m_TargetCommunicator;
        /// <summary>
        /// GetParameterObj only looks up operator IDs strictly above this value (16384); smaller or
        /// equal IDs yield null.
        /// </summary>
        private uint OperatorIDMinVal = 16384;
        /// <summary>
        /// Set by MonitorStatistics; when true, each monitoring pass also reads statistics from the
        /// device.
        /// </summary>
        private bool m_bMonitoringStatistics;
        /// <summary>
        /// Named mutex created with ownership after a successful connect; while it exists, other
        /// processes probing the same name treat the device as in use. DisconnectFromDevice or
        /// Close releases and closes it.
        /// </summary>
        private Mutex m_targetConnectMutex = null;
        /// <summary>
        /// Result holder for the asynchronous connect, handed to OnOnlineConnectionComplete;
        /// several read helpers also write their failure result into it.
        /// </summary>
        ConnectToDeviceParams m_connectParams = null;
        /// <summary>
        /// Set when the monitoring loop finds the device not ready or when Close disconnects. Close
        /// skips the plugin disconnect when it is already set, and the monitoring completion
        /// handler raises NotifyTargetDisconnect when it is set.
        /// </summary>
        private bool m_bDeviceDisconnected = false;
        /// <summary>
        /// Device info built by the first ReadDeviceInfo call and returned from here afterwards.
        /// </summary>
        private KymeraDeviceInfo m_KymeraDevinfo = null;
        /// <summary>
        /// Statistics definitions per operator ID, filled lazily from the session manager's
        /// defaults.
        /// </summary>
        private Dictionary<uint, StatisticsData> m_OPIDStatisticsDataMap = null;
        /// <summary>
        /// Parameter definitions per operator ID; several operators of the same module may share
        /// one Parameter instance (see GetParameterObjforModID).
        /// </summary>
        private Dictionary<uint, Parameter> m_OPIDParameterDataMap = null;
        /// <summary>
        /// Terminal connection table from the last GetTerminalInfo rebuild; an empty table is what
        /// triggers the next rebuild.
        /// </summary>
        private Dictionary<UInt16, structTerminal> m_mapTerminalConnections = null;
        /// <summary>
        /// Operator ID to module ID map read from the device; most commands check membership here
        /// first, and several operators may share one module ID.
        /// </summary>
        private Dictionary<uint, uint> m_OpIDModuleIDMap = null;
        /// <summary>
        /// Terminals whose end type is known, keyed by terminal ID.
        /// </summary>
        private Dictionary<uint, structTerminal> m_OpIDTerminalMap = null;
        /// <summary>
        /// Connection list read from the device by GetConnectionInfo, which replaces the instance
        /// on each successful read.
        /// </summary>
        private Dictionary<uint, structConnection> m_ConnectionsInfoMap = null;
        /// <summary>
        /// UCID and PSID per operator, cached by ReadPersistStoreIDs after the first successful
        /// device read.
        /// </summary>
        private Dictionary<uint, stPersistStoreIDs> m_OPIDPersistStoreIdsMap = null;
        /// <summary>
        /// Extra operators whose statistics the monitoring loop polls together with the selected
        /// one; OPIDList hands out this same list for callers to fill.
        /// </summary>
        private List<uint> m_lstOPIDs = null;
        private string m_strChipName = "";
        private bool m_bShowMIPS = false;
        private bool m_bShowMemory = false;
        /// <summary>
        /// Operator chosen by SwitchOperator; GetOperatorID falls back to it when a module has
        /// several operators, and the monitoring loop reads MIPS and statistics for it.
        /// </summary>
        private uint m_curSelectedOperatorID = 0;
        /// <summary>
        /// Last MIPS and memory strings built by GetMIPSMemory; their concatenation is the text
        /// sent to the view.
        /// </summary>
        private string m_strMIPS = "";
        private string m_strMemoryInfo = "";
        /// <summary>
        /// Capability data per module ID with its version settled against the device; a Version of
        /// "-1" marks a major-version mismatch.
        /// </summary>
        private Dictionary<uint, CapabilityData> capIDVersionSampleRateMap = null;
        /// <summary>
        /// Module ID to name cache merged by GetModelListRTC; GetTerminalInfo and
        /// ReadCapabilityInfoRTC take names from it.
        /// </summary>
        private Dictionary<uint, string> m_moduleIdNamesMap = null;
        /// <summary>
        /// Worker running the monitoring loop; it supports cancellation so Close can stop it.
        /// </summary>
        private BackgroundWorker m_BkrndthreadMonitoring = null;
        /// <summary>
        /// Pause in milliseconds between monitoring passes; SetMonitoringRefreshRate changes it and
        /// the loop reads it on every pass.
        /// </summary>
        private int m_iMonitoringDSPDelay = 1000; //for 1 second (1000 ms)
        /// <summary>
        /// Last system event read from the device; the MIPS-enabled, operator-change and
        /// connection-change checks read it.
        /// </summary>
        private EOBPMSystemEvent m_eSystemEvent = EOBPMSystemEvent.OBPM_SYS_EVENT_OP_NONE;
        /// <summary>
        /// Module ID whose operators WritePersistenceAllOperators skips.
        /// </summary>
        private uint ANC_TUNING_CAPID = 16514;
        /// <summary>
        /// Input and output terminal lists per operator, cached by ReadTerminalInfo and cleared by
        /// GetTerminalInfo(true).
        /// </summary>
        private Dictionary<uint, TerminalInfo> m_OpIDTerminalInfoMap = null;
        #endregion

        #region Events
        public event Action NotifyTargetDisconnect;
        public event Action NotifyTargetNotReady;
        /// <summary>
        /// The connection progress and completion events come from the connect worker: progress
        /// from its thread-pool DoWork, completion from RunWorkerCompleted.
        /// </summary>
        public event DelegateOnlineConnectionProgressMessage OnOnlineConnectionProgressChanged;
        public event DelegateOnlineConnectionComplete OnOnlineConnectionComplete;
        /// <summary>
        /// The update and change events below are raised from the monitoring worker's DoWork
        /// thread, so handlers that touch the UI have to marshal themselves.
        /// </summary>
        public event DelegateOnlineModelUpdateMCPS OnOnlineModelEventUpdateMCPS;
        public event DelegateOnlineModelUpdateHeap OnOnlineModelEventUpdateHeap;
        public event DelegateOnlineModelUpdateMIPSMemory OnOnlineModelEventUpdateMIPSMemory;
        public event DelegateOnlineModelUpdateStatistics OnOnlineModelEventUpdateStatistics;
        public event DelegateOnlineModelUpdateOperators OnOnlineModelEventUpdateOperators;
        public event DelegateOnlineModelTargetNotReady OnOnlineModelEventTargetNotReady;
        public event DelegateOnlineModelConnChanged OnOnlineModelEventConnChanged;
        #endregion
        #endregion

        #region Class property definitions
        /// <summary>
        /// Returns the live map, not a copy; a connect that reads a non-empty operator list
        /// replaces the instance, so a reference taken earlier stops tracking it.
        /// </summary>
        public Dictionary<uint, uint> OPIDModuleIDMap
        {
            get
            {
                return m_OpIDModuleIDMap;
            }
        }
        /// <summary>
        /// Returns the live connection map; GetConnectionInfo swaps in a new instance on each
        /// successful read, so callers should re-read the property rather than hold on to it.
        /// </summary>
        public Dictionary<uint, structConnection> OPIDConnectionInfoMap
        {
            get
            {
                return m_ConnectionsInfoMap;
            }
        }
        /// <summary>
        /// The setter replaces the whole cache; ReadPersistStoreIDs and the persistence commands
        /// then use the given entries without asking the device.
        /// </summary>
        public Dictionary<uint, stPersistStoreIDs> OPIDUCIDMap
        {
            get
            {
                return m_OPIDPersistStoreIdsMap;
            }
            set
            {
                m_OPIDPersistStoreIdsMap = value;
            }
        }
        /// <summary>
        /// Live terminal map rebuilt by GetTerminalInfo; it holds only terminals with a known end
        /// type.
        /// </summary>
        public Dictionary<uint, structTerminal> EPIDTermMap
        {
            get
            {
                return m_OpIDTerminalMap;
            }
        }
        /// <summary>
        /// Live statistics map; entries appear as definitions are first loaded and are removed when
        /// FindOperatorDifferences sees the operator deleted on the device.
        /// </summary>
        public Dictionary<uint, StatisticsData> OPIDStatisticsDataMap
        {
            get
            {
                return m_OPIDStatisticsDataMap;
            }
        }
        /// <summary>
        /// Hands out the list the monitoring loop polls, so IDs added here join statistics polling
        /// on the next pass.
        /// </summary>
        public List<uint> OPIDList
        {
            get
            {
                return m_lstOPIDs;
            }
        }
        #endregion

        #region constructor
        /// <summary>
        /// Sets online mode on this model and on the session manager and creates every cache empty,
        /// so later ContainsKey lookups need no null checks. The monitoring worker is wired to its
        /// handlers here but not started; StartMonitorDSP starts it once a connection exists.
        /// </summary>
        public OnlineModel(bool isSimulationMode)
        {
            m_mode = MODELMODE.ONLINE;
            m_obpmSessionManager.SetSessionMode(SESSIONMODE.ONLINE);
            m_OpIDModuleIDMap = new Dictionary<uint, uint>();
            m_OpIDTerminalMap = new Dictionary<uint, structTerminal>();
            m_objModelDataProcessor = new ModelDataProcessor();
            m_OPIDStatisticsDataMap = new Dictionary<uint, StatisticsData>();
            m_mapTerminalConnections = new Dictionary<UInt16, structTerminal>();
            m_OPIDParameterDataMap = new Dictionary<uint, Parameter>();
            m_curSelectedOperatorID = 0;
            capIDVersionSampleRateMap = new Dictionary<uint, CapabilityData>();
            m_ConnectionsInfoMap = new Dictionary<uint, structConnection>();
            m_moduleIdNamesMap = new Dictionary<uint, string>();
            m_eSystemEvent = EOBPMSystemEvent.OBPM_SYS_EVENT_OP_NONE;
            m_bDeviceDisconnected = false;
            m_iMonitoringDSPDelay = 1000;
            m_OPIDPersistStoreIdsMap = new Dictionary<uint, stPersistStoreIDs>();
            // The field is still null at this point, so exactly one worker is created per
            // instance.
            if (m_BkrndthreadMonitoring == null)
            {
                m_BkrndthreadMonitoring = new BackgroundWorker();
                m_BkrndthreadMonitoring.WorkerSupportsCancellation = true;
                m_BkrndthreadMonitoring.DoWork += new DoWorkEventHandler(MonitorDSPThreadFun_DoWork);
                m_BkrndthreadMonitoring.RunWorkerCompleted += new RunWorkerCompletedEventHandler(MonitorDSPThread_RunWorkerCompleted);
            }
            m_OpIDTerminalInfoMap = new Dictionary<uint, TerminalInfo>();
            m_bMonitoringStatistics = false;
            m_lstOPIDs = new List<uint>();
        }
        #endregion

        #region Model API implementations
        /// <summary>
        /// Returns the cached Parameter for an operator, loading its defaults through
        /// ReadDefaultData on the first request. IDs not above OperatorIDMinVal return null without
        /// any lookup.
        /// </summary>
        public Parameter GetParameterObj(uint operatorID)
        {
            Parameter parameterObj = null;
            if (operatorID > OperatorIDMinVal)
            {
                if (!m_OPIDParameterDataMap.ContainsKey(operatorID))
                {
                    // ReadDefaultData adds an entry only for a mapped operator whose default
                    // parameters exist; the indexer on the next line reads that entry.
                    ReadDefaultData(operatorID);
                    parameterObj = m_OPIDParameterDataMap[operatorID];
                }
                else
                {
                    parameterObj = m_OPIDParameterDataMap[operatorID];
                }
            }
            return parameterObj;
        }
        /// <summary>
        /// Finds every operator mapped to the module and returns the first cached Parameter among
        /// them. Otherwise it reads the defaults once and stores the same Parameter and
        /// StatisticsData instances under each matching operator. Example: operators 0x4001 and
        /// 0x4002 both map to module 7 and neither is cached. One read fills both entries with one
        /// shared object, so an update through either operator is seen by the other.
        /// </summary>
        public Parameter GetParameterObjforModID(uint moduleID)
        {
            bool bFoundInCurrent = false;
            List<uint> matchingOpIDList = new List<uint>();
            Parameter parameterObj = null;
            foreach (KeyValuePair<uint, uint> modD in OPIDModuleIDMap)
            {
                if (modD.Value == moduleID)
                {
                    matchingOpIDList.Add(modD.Key);
                }
            }
            // A cached entry for any operator of this module is reused, so all operators of the
            // module keep sharing one parameter state.
            if ((matchingOpIDList.Count > 0) && (m_OPIDParameterDataMap.Count > 0))
            {
                foreach (uint opID in matchingOpIDList)
                {
                    if(m_OPIDParameterDataMap.ContainsKey(opID))
                    {
                        parameterObj = m_OPIDParameterDataMap[opID];
                        bFoundInCurrent = true;
                        break;
                    }
                }
            }
            if (!bFoundInCurrent)
            {
                StatisticsData statObj = null;
                m_obpmSessionManager.ReadDefaultData(moduleID, out parameterObj, out statObj);
                if (parameterObj != null)
                {
                    foreach (uint opID in matchingOpIDList)
                    {
                        m_OPIDParameterDataMap.Add(opID, parameterObj);
                    }
                }
                if (statObj != null)
                {
                    foreach (uint opID in matchingOpIDList)
                    {
                        m_OPIDStatisticsDataMap.Add(opID, statObj);
                    }
                }
                // Reads back through the first matching operator, which the loops above have just
                // filled.
                parameterObj = m_OPIDParameterDataMap[matchingOpIDList[0]];
            }
            return parameterObj;
        }
        /// <summary>
        /// Stops monitoring, disconnects once, releases the connection mutex, then closes the base
        /// model. Any exception is logged and a default result is returned either way.
        /// </summary>
        public override OBPMRESULT Close()
        {
            OBPMRESULT retVal = new OBPMRESULT();
            try
            {
                if ((m_BkrndthreadMonitoring != null) && (m_TargetCommunicator != null))
                {
                    // CancelAsync only requests a stop; the loop notices it at the start of its
                    // next pass. The one-second sleep gives it time before the device is
                    // disconnected underneath it.
                    if (m_BkrndthreadMonitoring.IsBusy)
                    {
                        m_BkrndthreadMonitoring.CancelAsync();
                        Thread.Sleep(1000);
                    }
                    // Skips the plugin disconnect when the flag is already set, and sets it so
                    // that a later Close does not disconnect again.
                    if(!m_bDeviceDisconnected)
                    {
                        m_TargetCommunicator.DisconnectFromDevice();
                        m_bDeviceDisconnected = true;
                    }
                }
                // Releasing and closing the named mutex lets another process connect to this
                // device index.
                if (m_targetConnectMutex != null)
                {
                    m_targetConnectMutex.ReleaseMutex();
                    m_targetConnectMutex.Close();
                    m_targetConnectMutex = null;
                }
                base.Close();
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Error, Model_Log_Tag, "Failed in OBPM OnlineModel Close " + e.ToString());
            }
            return retVal;
        }
        /// <summary>
        /// Asks the plugin for the devices reachable with the current device's plugin configuration
        /// and returns their index-to-name pairs. Only entries of the plugin's connected-device
        /// type are kept. ConnectToDevice must already have set the plugin and the descriptor.
        /// </summary>
        public OBPMRESULT GetConnectedDeviceList(ref ConnectedTargetInfo targetInfo)
        {
            OBPMRESULT retVal = new OBPMRESULT();

            CPResult res = m_TargetCommunicator.GetConnectedDeviceList(new List<IPluginConfiguration>(){m_ConnectedDevInfo.PluginConfiguration}, out List<IConnectedDeviceInfo> devicelist);
            if (res.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                Dictionary<int, string> connectedListInfo = new Dictionary<int, string>();
                foreach (IConnectedDeviceInfo connectedDevName in devicelist)
                {
                    if (connectedDevName is KymeraConnectedDeviceInfo)
                    {
                        KymeraConnectedDeviceInfo temp = (KymeraConnectedDeviceInfo)connectedDevName;
                        connectedListInfo.Add(temp.DeviceIndex, temp.DeviceName);
                    }
                }
                targetInfo = new ConnectedTargetInfo(connectedListInfo);
            }
            else
            {
                string description = "Cannot Connect to Kymera device. " + res.Description;
                Logger.Instance.Log(LogMsgTypes.Warning, Model_Log_Tag, description);
                retVal.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_TO_FIND_CONNECTED_TARGET, description);
            }
            return retVal;
        }
        /// <summary>
        /// Disconnects through the plugin and, only on success, releases the connection mutex so
        /// other processes see the device as free; a failed disconnect keeps the mutex held.
        /// </summary>
        public OBPMRESULT DisconnectFromDevice()
        {
            OBPMRESULT retVal = new OBPMRESULT();
            string description = "";
            CPResult res = m_TargetCommunicator.DisconnectFromDevice();
            if (res.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                description = "Cannot disconnect the target." + res.Description;
                Logger.Instance.Log(LogMsgTypes.Warning, Model_Log_Tag, description);
                retVal.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_TO_DISCONNECT, description);
            }
            else
            {
                if (m_targetConnectMutex != null)
                {
                    // ReleaseMutex throws if the calling thread does not own the mutex; ownership
                    // went to the thread that ran the connect completion handler. The exception is
                    // only logged, and the handle is still closed and dropped.
                    try
                    {
                        m_targetConnectMutex.ReleaseMutex();
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.LogEx(LogMsgTypes.Error, Model_Log_Tag, "Exception received while releasing Mutex for target connection: " + TARGET_CONNECT_SEMAPHORE_NAME, e.Message + "\r\n" + e.StackTrace);
                    }
                    m_targetConnectMutex.Close();
                    m_targetConnectMutex = null;
                    Logger.Instance.Log(LogMsgTypes.Error, Model_Log_Tag, "Released Mutex for target connection: " + TARGET_CONNECT_SEMAPHORE_NAME);
                }
            }
            return retVal;
        }
        /// <summary>
        /// Starts a connection to the given device without blocking. It first probes for the
        /// per-device named mutex; if another process already created it, the call fails at once.
        /// Otherwise a BackgroundWorker runs ConnectToDeviceThreadFunc and the outcome arrives
        /// later through OnOnlineConnectionComplete. moduleIds is always returned empty, and a
        /// successful return only means the attempt has started.
        /// </summary>
        public OBPMRESULT ConnectToDevice(IConnectedDeviceInfo connectedDevInfo, out List<uint> moduleIds)
        {
            bool bIsConnected = false;
            moduleIds = new List<uint>();
            OBPMRESULT retRes = new OBPMRESULT();
            // Handling the Asynchronous session for connecting to device
            try
            {
                m_ConnectedDevInfo = connectedDevInfo;
                // Initial params object, so the worker's failure paths and the completion handler
                // always have one to write to and read from; the worker replaces it once the
                // plugin connects.
                m_connectParams = new ConnectToDeviceParams("UnIntialized");
                m_TargetCommunicator = ((IKymera_ConnectionPlugin)m_ConnectedDevInfo.ConnectionPluginRef);
                // The data processor gets the same plugin reference, so its device reads go over
                // this connection.
                m_objModelDataProcessor.SetTargetDevicehandle(ref m_TargetCommunicator);
                TARGET_CONNECT_SEMAPHORE_NAME = TARGET_CONNECT_STR + "_" + ((KymeraConnectedDeviceInfo)m_ConnectedDevInfo).DeviceIndex;
                // OpenExisting throws when no mutex of this name exists, which is the normal route
                // to a new connection: the empty catch leaves bIsConnected false. When it
                // succeeds, the handle is closed at once and the device counts as taken.
                Mutex.OpenExisting(TARGET_CONNECT_SEMAPHORE_NAME).Close();
                bIsConnected = true;
            }
            catch
            {
            }
            if (bIsConnected)
            {
                string description = string.Format("Target is already connected to another instance of QACT.");
                OnOnlineConnectionProgressChanged(description);
                Logger.Instance.Log(LogMsgTypes.Critical, Model_Log_Tag, description);
                retRes.SetResult(RESULT.FAILURE, description);
                return retRes;
            }
            else
            {
                // A fresh worker is used for each attempt; its completion handler creates the
                // mutex only after a successful connect.
                BackgroundWorker connectionWorker = new BackgroundWorker();
                connectionWorker.DoWork += connectionWorker_DoWork;
                connectionWorker.RunWorkerCompleted += worker_RunWorkerCompleted;
                connectionWorker.RunWorkerAsync();
                return retRes;
            }
        }
        /// <summary>
        /// Runs on a thread-pool thread. An exception escaping ConnectToDeviceThreadFunc becomes a
        /// failure result in m_connectParams instead of the worker's Error, so the completion
        /// handler finds a result either way.
        /// </summary>
        private void connectionWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                ConnectToDeviceThreadFunc(out List<uint> moduleIDs);
            }
            catch(Exception ex)
            {
                OBPMRESULT failureResult = new OBPMRESULT();
                failureResult.SetResult(RESULT.FAILURE, "Exception while connecting to device: " + ex.Message);
                m_connectParams.ConnectionResult = failureResult;
                Logger.Instance.LogEx(LogMsgTypes.Warning, Model_Log_Tag, "Exception while connecting to device: " + ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Runs when the connect worker finishes. On success it creates the named mutex with
        /// initial ownership, marking the device index as taken for other processes. It then
        /// reports m_connectParams to subscribers whatever the outcome. The thread running this
        /// handler becomes the mutex owner, which matters when ReleaseMutex is called later.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if(m_connectParams.ConnectionResult.Result == RESULT.SUCCESS)
            {
                string DeviceName = m_connectParams.DeviceName;

                m_targetConnectMutex = new Mutex(true, TARGET_CONNECT_SEMAPHORE_NAME);
                Logger.Instance.Log(LogMsgTypes.Error, Model_Log_Tag, "Created Mutex for target connection: " + TARGET_CONNECT_SEMAPHORE_NAME );
            }
            OnOnlineConnectionComplete(m_connectParams);
        }
        /// <summary>
        /// Connects through the plugin and then loads the initial state in order. It sets up the
        /// device descriptor and params object, then reads the current system event, the
        /// operator-to-module map, the connection list and the chip name. Each stage writes its
        /// outcome to m_connectParams.ConnectionResult. A plugin connect failure or an exception
        /// sets FAILED_CONNECT_TARGET with the last plugin result's description.
        /// </summary>
        private void ConnectToDeviceThreadFunc(out List<uint> moduleIds)
        {
            bool bConnectionFailure = false;
            OBPMRESULT retRes = new OBPMRESULT();
            CPResult res = new CPResult("Success");
            moduleIds = new List<uint>();
            try
            {
                if (OnOnlineConnectionProgressChanged != null)
                {
                    OnOnlineConnectionProgressChanged("Connecting to the device...");
                }
                res = m_TargetCommunicator.ConnectToDevice(ref m_ConnectedDevInfo);
                if (res.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    // Replaces the initial params object, so results recorded from here on belong
                    // to an object named after the connected device.
                    m_connectParams = new ConnectToDeviceParams(m_ConnectedDevInfo.DeviceName);
                    Dictionary<uint, uint> moduleIdMapInfo = new Dictionary<uint, uint>();
                    // Reads the device's current system event into m_eSystemEvent, which the MIPS
                    // checks consult later.
                    retRes = m_objModelDataProcessor.GetSystemChange(ref m_eSystemEvent);
                    if (retRes.Result == RESULT.SUCCESS)
                    {
                        bool bProceedFurther = true;
                        if (bProceedFurther)
                        {
                            // A failed operator-list read ends the attempt with
                            // FAILED_GET_DATA_ONLINE before any connections are read.
                            res = m_TargetCommunicator.GetOperatorList(out moduleIdMapInfo);
                            if (res.Code != CPResult.CP_RESULT.TC_SUCCESS)
                            {
                                Logger.Instance.Log(LogMsgTypes.Warning, Model_Log_Tag, res.Description);
                                retRes.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_GET_DATA_ONLINE, res.Description);
                                m_connectParams.ConnectionResult = retRes;
                                return;
                            }
                            else
                            {
                                // An empty list leaves the previous map in place; a non-empty one
                                // replaces the map instance outright.
                                if (moduleIdMapInfo.Count > 0)
                                {
                                    m_OpIDModuleIDMap.Clear();
                                    m_OpIDModuleIDMap = moduleIdMapInfo;
                                }
                            }
                        }
                        if (OnOnlineConnectionProgressChanged != null)
                        {
                            OnOnlineConnectionProgressChanged("Reading the connection list from device...");
                        }
                        bool isCheckL2connections = true;
                        if (isCheckL2connections)
                        {
                            // Connections are loaded here so that GetTerminalInfo, which derives
                            // terminals from them, has data to work with.
                            GetConnectionInfo();
                        }
                        if (OnOnlineConnectionProgressChanged != null)
                        {
                            OnOnlineConnectionProgressChanged("Connect to Target successful...");
                        }

                        // Success is recorded before the chip name is read, so the chip-name read
                        // has no effect on the connection result.
                        retRes.SetResult(RESULT.SUCCESS, "Connect to Target successful");
                        m_connectParams.ConnectionResult = retRes;
                        string strChipName = "";
                        res = m_TargetCommunicator.GetChipName(ref strChipName);
                        if (retRes.Result == RESULT.SUCCESS)
                        {
                            m_strChipName = strChipName;
                        }
                    }
                    else
                    {
                        m_connectParams.ConnectionResult = retRes;
                    }
                }
                else
                {
                    OnOnlineConnectionProgressChanged("Device connection error: No Operators found...");
                    bConnectionFailure = true;
                }
            }
            catch (Exception e)
            {
                bConnectionFailure = true;
                Logger.Instance.Log(LogMsgTypes.Error, Model_Log_Tag, "ConnectToDeviceThreadFunc fails : " + e.ToString());
            }
            // Covers both the plugin connect failure and any exception; the description comes from
            // the last plugin result, which is still the initial success result when the exception
            // came first.
            if (bConnectionFailure)
            {
                Logger.Instance.Log(LogMsgTypes.Warning, Model_Log_Tag, res.Description);
                retRes.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_CONNECT_TARGET, res.Description);
                m_connectParams.ConnectionResult = retRes;
            }
        }

        /// <summary>
        /// Raises NotifyTargetNotReady when it has subscribers.
        /// </summary>
        private void TargetNotReady()
        {
            if (NotifyTargetNotReady != null)
            {
                NotifyTargetNotReady();
            }
        }

        /// <summary>
        /// Raises NotifyTargetDisconnect when it has subscribers; the monitoring worker's
        /// completion handler calls it.
        /// </summary>
        private void TargetDisconnected()
        {
            if (NotifyTargetDisconnect != null)
            {
                NotifyTargetDisconnect();
            }
        }
        /// <summary>
        /// Asks the plugin to reconnect the current device. A failure code or an exception from the
        /// plugin becomes a FAILED_CONNECT_TARGET result with a logged description.
        /// </summary>
        public OBPMRESULT ReconnectToDevice(int indexOfConnectedTargets, ref string strdeviceName)
        {
            OBPMRESULT retRes = new OBPMRESULT();
            string description = "";
            try
            {
                try
                {
                    CPResult res = m_TargetCommunicator.ReconnectToDevice(true);
                    if (res.Code != CPResult.CP_RESULT.TC_SUCCESS)
                    {
                        description = "Cannot connect a target. " + res.Description;
                        Logger.Instance.Log(LogMsgTypes.Warning, Model_Log_Tag, description);
                        retRes.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_CONNECT_TARGET, description);
                    }
                }
                catch (Exception e)
                {
                    description = "Cannot connect a target.";
                    Logger.Instance.LogEx(LogMsgTypes.Warning, Model_Log_Tag, description, e.Message + "\r\n" + e.StackTrace);
                    retRes.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_CONNECT_TARGET, description);
                    return retRes;
                }
            }
            catch (Exception ex)
            {
                description = "Failed to initialize TargetCommunicator";
                Logger.Instance.LogEx(LogMsgTypes.Warning, Model_Log_Tag, description, ex.Message + "\r\n" + ex.StackTrace);
                retRes.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_CONNECT_TARGET, description);
                return retRes;
            }
            return retRes;
        }
        /// <summary>
        /// Collects the module ID of every operator, one entry per operator, so a module shared by
        /// two operators appears twice.
        /// </summary>
        private void GetModuleIds(out List<uint> moduleIDs)
        {
            moduleIDs = new List<uint>();
            if (m_OpIDModuleIDMap.Count > 0)
            {
                foreach (KeyValuePair<uint, uint> opIdmodId in m_OpIDModuleIDMap)
                {
                    moduleIDs.Add(opIdmodId.Value);
                }
            }
        }
        /// <summary>
        /// Builds one label per entry, TerminalType plus the entry's index. If the last entry
        /// starts with a digit larger than the entry count, the run is extended. Example: two
        /// entries, the last starting with "4", and TerminalType "in" give in0, in1; then startin =
        /// 2 adds in2, in3 and in4. The first character must be a digit, or Convert.ToInt32 throws.
        /// </summary>
        private void CreateTerminals(List<string> liststrTermInfo, out List<string> formattedTerminals, string TerminalType)
        {
            formattedTerminals = new List<string>();
            for (int i = 0; i < liststrTermInfo.Count; ++i)
            {
                formattedTerminals.Add(TerminalType + i.ToString());
            }
            if (liststrTermInfo.Count>0)
            {
                string lastInputTermInfo = liststrTermInfo[liststrTermInfo.Count - 1];
                string strNumber = lastInputTermInfo.Substring(0, 1);
                int termNumVal = Convert.ToInt32(strNumber);
                if (termNumVal > liststrTermInfo.Count())
                {
                    int startin = (termNumVal - liststrTermInfo.Count());
                    for (int i = 0; i <= startin; ++i)
                    {
                        int liscount = liststrTermInfo.Count()+i;
                        formattedTerminals.Add(TerminalType + liscount.ToString());
                    }
                }
            }
        }
        /// <summary>
        /// Builds the graph's module list. It takes names for every mapped module from the session
        /// manager and uses UNKNOWN for any it lacks. Pins for each module come from the session
        /// manager's stored layout or, failing that, from default pins. Input and output ports are
        /// each numbered from 0. The names dictionary is keyed by module ID, so a module used by
        /// several operators yields a single ModuleInfo.
        /// </summary>
        public OBPMRESULT GetModuleListRTC(out IList<IModuleInfo> moduleList)
        {
            OBPMRESULT retVal = new OBPMRESULT();
            moduleList = new List<IModuleInfo>();
            try
            {
                string strUnknown = "UNKNOWN";
                OBPMSMResult operatorInfoRes = m_obpmSessionManager.GetModelListRTC(m_OpIDModuleIDMap.Values.ToList(),out Dictionary<uint, string> moduleIdNames);
                if (operatorInfoRes.Code != OBPM_QSM_RESULT.SUCCESS)
                {
                    retVal.SetResult(RESULT.FAILURE, operatorInfoRes.LogMessage);
                }

                GetTerminalInfo(false);
                foreach (KeyValuePair<uint, uint> opIdmodId in m_OpIDModuleIDMap)
                {
                    if(!moduleIdNames.ContainsKey(opIdmodId.Value))
                    {
                        moduleIdNames.Add(opIdmodId.Value, strUnknown);
                    }
                }
                foreach (KeyValuePair<uint, string> modIdName in moduleIdNames)
                {
                    uint moduleId, operatorId;
                    moduleId = modIdName.Key;
                    string strName = modIdName.Value;
                    List<string> termInfo = new List<string>();
                    List<string> termOutputInfo = new List<string>();
                    TerminalInfo terminalInfo = null;
                    // Named modules try their stored pin layout first; UNKNOWN ones, and named
                    // ones whose read fails, fall through to default pins.
                    if (strName != strUnknown)
                    {
                        OBPMSMResult resRTCPins = m_obpmSessionManager.ReadPinInfo(moduleId, out termInfo, out termOutputInfo);
                        if (resRTCPins.Code == OBPM_QSM_RESULT.SUCCESS)
                        {
                            terminalInfo = new TerminalInfo();
                            terminalInfo.liststrInputTerInfo = termInfo;
                            terminalInfo.liststrOutputInfo = termOutputInfo;
                        }
                    }
                    if(terminalInfo == null)
                    {
                        OBPMSMResult resCRPins = m_obpmSessionManager.CreateDefaultPins(moduleId, out termInfo, out termOutputInfo);
                        if (resCRPins.Code == OBPM_QSM_RESULT.SUCCESS)
                        {
                            terminalInfo = new TerminalInfo();
                            terminalInfo.liststrInputTerInfo = termInfo;
                            terminalInfo.liststrOutputInfo = termOutputInfo;
                        }
                    }
                    // A module whose two pin sources both fail gets no entry in the list.
                    if (terminalInfo != null)
                    {
                        List<Port> portInfoList = new List<Port>();
                        List<Port> portOutputInfoList = new List<Port>();

                        //converting connection info from collection to List
                        ushort id = 0;
                        foreach (string termInfo1 in terminalInfo.liststrInputTerInfo)
                        {
                            Port s = new Port(id++, termInfo1);
                            portInfoList.Add(s);
                        }
                        id = 0;
                        foreach (string termOutputInfo1 in terminalInfo.liststrOutputInfo)
                        {
                            Port s = new Port(id++, termOutputInfo1);
                            portOutputInfoList.Add(s);
                        }
                        //using the above list we insert the capability name in module
                        ModuleInfo moduleInfofinal = new ModuleInfo(moduleId, moduleIdNames[moduleId], portInfoList, portOutputInfoList);
                        moduleList.Add(moduleInfofinal);
                    }
                }
            }
            catch(Exception ex)
            {
                Logger.Instance.Log(LogMsgTypes.Error, Model_Log_Tag, "GetModuleListRTC for Graph Display fails.", Logger.Instance.MainLogControlId);
                retVal.SetResult(RESULT.FAILURE, "GetModuleListRTC for Graph Display Failed" + ex.ToString());
            }
            return retVal;
        }

        /// <summary>
        /// Reads names for the given module IDs through the session manager and merges them into
        /// m_moduleIdNamesMap. When the cache is empty, it becomes the returned dictionary itself;
        /// otherwise only new module IDs are added, so a cached name is never replaced.
        /// </summary>
        public OBPMRESULT GetModelListRTC(List<uint> moduleIds, out Dictionary<uint, string> moduleIdNames)
        {
            OBPMRESULT retVal = new OBPMRESULT();

            moduleIdNames = null;
            //read the opids from the above module ids and get name for each module id and operator id
            OBPMSMResult resCRListInfo = m_obpmSessionManager.GetModelListRTC(moduleIds, out moduleIdNames);
            if (resCRListInfo.Code != OBPM_QSM_RESULT.SUCCESS || moduleIdNames == null)
            {
                retVal.SetResult(RESULT.FAILURE, resCRListInfo.LogMessage);
            }
            else
            {
                if (m_moduleIdNamesMap.Count == 0)
                {
                    m_moduleIdNamesMap = moduleIdNames;
                }
                else
                {
                    foreach (KeyValuePair<uint, string> modIdName in moduleIdNames)
                    {
                        if (!m_moduleIdNamesMap.ContainsKey(modIdName.Key))
                        {
                            m_moduleIdNamesMap.Add(modIdName.Key, modIdName.Value);
                        }
                    }
                }
            }
            return retVal;
        }
        /// <summary>
        /// For each module, finds the first operator using it and reads its capability and device
        /// version through ReadVersionSampleRateInfo. It then records whether the cached Version
        /// carries the "-1" mismatch marker, together with the mismatch text. Modules with no
        /// operator in the map get no entry. The returned result is the one from the last module
        /// read.
        /// </summary>
        private OBPMRESULT CheckVersionMatch(List<uint> moduleIds, out Dictionary<uint, Tuple<bool, string>> modulesVerMismatchMap)
        {
            OBPMRESULT retVal = new OBPMRESULT();

            modulesVerMismatchMap = new Dictionary<uint, Tuple<bool, string>>();

            bool bIsversionMismatch = false;
            string strVerMisMatch = "";
            foreach (uint moduleID in moduleIds)
            {
                var M = from modD in m_OpIDModuleIDMap
                        where modD.Value == moduleID
                        select modD;
                // FirstOrDefault on no match yields a pair whose Key is 0, which the ContainsKey
                // check filters out unless operator 0 is mapped.
                uint operatorID = M.FirstOrDefault().Key;
                if (m_OpIDModuleIDMap.ContainsKey(operatorID))
                {
                    retVal = ReadVersionSampleRateInfo(moduleID, operatorID, out strVerMisMatch);
                    if ((retVal.Result == RESULT.SUCCESS) && (capIDVersionSampleRateMap.ContainsKey(moduleID)))
                    {
                        CapabilityData capInfo = capIDVersionSampleRateMap[moduleID];
                        if (capInfo.Version.Contains("-1"))
                        {
                            bIsversionMismatch = true;
                        }
                        else
                        {
                            bIsversionMismatch = false;
                        }
                        if (!modulesVerMismatchMap.ContainsKey(moduleID))
                        {
                            Tuple<bool, string> verMismatchInfo = new Tuple<bool, string>(bIsversionMismatch, strVerMisMatch);
                            modulesVerMismatchMap.Add(moduleID, verMismatchInfo);
                        }

                    }
                }
            }
            return retVal;
        }
        /// <summary>
        /// Reads a module's capability from the session manager once and settles its Version
        /// against the device. With no expected version, the device's major.minor is stored. With a
        /// different major version, versionMismatch gets the text and Version becomes "-1".
        /// Otherwise major.minor is stored. Example: expected "3" with device 3 and 2 stores "3.2";
        /// device 4 gives "DSP is v4, Expected v3" and "-1". A module already cached returns at
        /// once with an empty message.
        /// </summary>
        private OBPMRESULT ReadVersionSampleRateInfo(uint moduleID, uint operatorID, out string versionMismatch)
        {
            OBPMRESULT retRes = new OBPMRESULT();
            versionMismatch = "";
            CapabilityData capability = new CapabilityData();
            if (!capIDVersionSampleRateMap.ContainsKey(moduleID))
            {
                OBPMSMResult res = m_obpmSessionManager.ReadCapabilityInfo(moduleID, out capability);
                if (res.Code == OBPM_QSM_RESULT.SUCCESS)
                {
                    string strmMajVer = "";
                    string strMinVer = "";
                    CPResult ressVersion = m_TargetCommunicator.ReadVersion(operatorID, out strmMajVer, out strMinVer);
                    // A failed version read is only logged and the module is not cached, so the
                    // next call tries again.
                    if (ressVersion.Code != CPResult.CP_RESULT.TC_SUCCESS)
                    {
                        Logger.Instance.Log(LogMsgTypes.Warning, Model_Log_Tag, ressVersion.Description);
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(capability.Version))
                        {
                            capability.Version = strmMajVer + "." + strMinVer;
                        }
                        else if (strmMajVer != capability.Version)
                        {
                            versionMismatch = String.Format("DSP is v{0}, Expected v{1}", strmMajVer, capability.Version);
                            capability.Version = "-1";
                        }
                        else
                        {
                            capability.Version = strmMajVer + "." + strMinVer;
                        }
                        capIDVersionSampleRateMap.Add(moduleID, capability);
                    }
                }
                else
                {
                    retRes.SetResult(RESULT.FAILURE,"Unable to get Module Info for Module Id: " + moduleID + " " + res.LogMessage);
                }
            }
            return retRes;
        }
        /// <summary>
        /// On the first call, fills in the device name, chip version, firmware version, build and
        /// version strings, and chip name; later calls return the same object. A failed plugin read
        /// is logged and leaves its field at the object's default, and the returned result stays at
        /// its initial value.
        /// </summary>
        public OBPMRESULT ReadDeviceInfo(out KymeraDeviceInfo kymeradevinfo)
        {
            OBPMRESULT retVal = new OBPMRESULT();
            kymeradevinfo = new KymeraDeviceInfo();
            if (m_KymeraDevinfo == null)
            {
                m_KymeraDevinfo = new KymeraDeviceInfo();
                m_KymeraDevinfo.DeviceName = m_ConnectedDevInfo.DeviceName;
                UInt16 chipversion=0;
                CPResult res = m_TargetCommunicator.GetChipVersion(ref chipversion);
                if (res.Code != CPResult.CP_RESULT.TC_SUCCESS)
                {
                    Logger.Instance.Log(LogMsgTypes.Warning, Model_Log_Tag, res.Description);
                }
                else
                {
                    m_KymeraDevinfo.ChipVersion = chipversion.ToString();
                }
                string strFirmwareVer = "";
                // Firmware version is not requested for device names that contain this substring.
                if (!m_KymeraDevinfo.DeviceName.Contains("kalsim"))
                {
                    res = m_TargetCommunicator.GetFirmwareVersion(ref strFirmwareVer);
                    if (res.Code != CPResult.CP_RESULT.TC_SUCCESS)
                    {
                        Logger.Instance.Log(LogMsgTypes.Warning, Model_Log_Tag, res.Description);
                    }
                    else
                    {
                        m_KymeraDevinfo.FirmwareVersion = strFirmwareVer;
                    }
                }

                string strKymeraBuildVer = "";
                string strKymeraVer = "";

                res = m_TargetCommunicator.GetKymeraVersion(out strKymeraBuildVer, out strKymeraVer);
                if (res.Code != CPResult.CP_RESULT.TC_SUCCESS)
                {
                    Logger.Instance.Log(LogMsgTypes.Warning, Model_Log_Tag, res.Description);
                }
                else
                {
                    m_KymeraDevinfo.KymeraBuildVer = strKymeraBuildVer;
                    m_KymeraDevinfo.KymeraVer = strKymeraVer;
                }

                string strChipName = "";
                // Reuses the chip name read during connect when there is one, instead of asking
                // the device again.
                if (m_strChipName == "")
                {
                    res = m_TargetCommunicator.GetChipName(ref strChipName);
                    if (retVal.Result == RESULT.SUCCESS)
                    {
                        m_KymeraDevinfo.ChipName = strChipName;
                    }
                }
                else
                {
                    m_KymeraDevinfo.ChipName = m_strChipName;
                }
                kymeradevinfo = m_KymeraDevinfo;
            }
            else
            {
                kymeradevinfo = m_KymeraDevinfo;
            }
            return retVal;
        }
        /// <summary>
        /// Turns an operator-to-module map into list items for display. Names come from
        /// GetModelListRTC and version checks from CheckVersionMatch, and one item is built per
        /// operator. A missing name becomes UNKNOWN with a tooltip; a version mismatch appends "
        /// UnSupported" to the name and puts the mismatch text in the tooltip. Nothing is listed
        /// when the name lookup fails.
        /// </summary>
        public OBPMRESULT GetModelListInfo(Dictionary<uint, uint> opIDModIDMap, out List<ModuleItemInfo> modulesInfolist)
        {
            OBPMRESULT retVal = new OBPMRESULT();
            modulesInfolist = new List<ModuleItemInfo>();
            string strOpID = "";
            string strModID = "";
            string strName = "";
            string strTooltipMsg = "";
            List<uint> moduleIds = new List<uint>();
            
            if (opIDModIDMap.Count > 0)
            {
                foreach (KeyValuePair<uint, uint> opIdmodId in opIDModIDMap)
                {
                    moduleIds.Add(opIdmodId.Value);
                }
            }
            Dictionary<uint, string> moduleIdNames = new Dictionary<uint, string>();
            retVal = GetModelListRTC(moduleIds, out moduleIdNames);
            if (retVal.Result == RESULT.SUCCESS)
            { 
                string strVerMisMatch = "";
                //checking version match
                Dictionary<uint, Tuple<bool, string>> modulesVerMismatchMap = new Dictionary<uint, Tuple<bool, string>>();
                retVal = CheckVersionMatch(moduleIds, out modulesVerMismatchMap);
                string strOPID = "";
                string strMODID = "";
                string strModName = "";
                uint operatorID = 0;
                uint moduleID = 0;
                foreach (KeyValuePair<uint, uint> opIdmodId in opIDModIDMap)
                {
                    strVerMisMatch = "";
                    moduleID = opIdmodId.Value;
                    operatorID = opIdmodId.Key;
                    // The module ID goes into strOPID, shown as ID, and the operator ID into
                    // strMODID, shown as OpID. "X2" pads to at least two hex digits: 5 gives
                    // "0x05", and 0x4001 gives "0x4001".
                    strOPID = "0x" + moduleID.ToString("X2");
                    strMODID = "0x" + operatorID.ToString("X2");
                    Tuple<bool, string> verMisMatchDesc;
                    if (moduleIdNames.ContainsKey(moduleID))
                    {
                        strModName = moduleIdNames[moduleID];
                    }
                    else
                    {
                        strModName = "UNKNOWN";
                        strVerMisMatch = "The capability information does not exists in the workspace file.";
                    }
                    // A version mismatch overrides the missing-name tooltip set above.
                    if (modulesVerMismatchMap.ContainsKey(moduleID))
                    {
                        verMisMatchDesc = modulesVerMismatchMap[moduleID];
                        if(verMisMatchDesc.Item1)
                        {
                            strModName += " UnSupported";
                            strVerMisMatch = "Version error: " + verMisMatchDesc.Item2;
                        }
                    }
                    ModuleItemInfo operinfo = new ModuleItemInfo()
                    {
                        Name = strModName,
                        ID = strOPID,
                        OpID = strMODID,
                        ToolTipMsg = strVerMisMatch
                    };
                    modulesInfolist.Add(operinfo);
                }
            }
            return retVal;
        }
        /// <summary>
        /// Under the command lock, returns the module's capability from m_objCapabilityInfo. On the
        /// first request it builds the capability from the version cache, the name cache, the
        /// license status, persistence availability and the whitelist, then caches it. UCID is
        /// fetched through ReadPersistStoreIDs on every call and written both to the out value and
        /// to the capability. Fails when the module has no resolvable operator.
        /// </summary>
        public OBPMRESULT ReadCapabilityInfoRTC(uint moduleID, out CapabilityData capability,out uint UCID)
        {
            OBPMRESULT retRes = new OBPMRESULT();
            capability = new CapabilityData();
            UCID = 0;
            retRes.SetResult(RESULT.SUCCESS, "Reading capability information was succcessful");
            bool bLocked = false;
            Monitor.Enter(m_cmdLockObject, ref bLocked);
            try
            {
                uint operatorID = GetOperatorID(moduleID);
                if (m_OpIDModuleIDMap.ContainsKey(operatorID))
                {
                    if (m_objCapabilityInfo.ContainsKey(moduleID))
                    {
                        capability = m_objCapabilityInfo[moduleID];
                    }
                    else
                    {
                        // Version, sample rate and sink/source counts come only from the version
                        // cache, so they are filled only if ReadVersionSampleRateInfo has already
                        // run for this module.
                        if (capIDVersionSampleRateMap.ContainsKey(moduleID))
                        {
                            CapabilityData capInfo = capIDVersionSampleRateMap[moduleID];
                            capability.OPID = (ushort)operatorID;
                            capability.Version = capInfo.Version;
                            capability.SampleRate = capInfo.SampleRate;
                            capability.HasModuleInfo = capInfo.HasModuleInfo;
                            capability.NumSink = capInfo.NumSink;
                            capability.NumSource = capInfo.NumSource;
                            if (m_moduleIdNamesMap.ContainsKey(moduleID))
                            {
                                capability.CapabilityName = m_moduleIdNamesMap[moduleID];
                            }
                        }
                        string licenseStatus = "License Not Required";
                        List<uint> licFeatures = new List<uint>();
                        bool bIsLicenseReq = false;

                        #region Check License information for the module
                        //check license required or not

                        m_TargetCommunicator.GetFeatureList(moduleID, out licFeatures, ref bIsLicenseReq);
                        // The status stays "License Not Required" unless the plugin reports that a
                        // license is needed; a failed license query is only logged.
                        if (bIsLicenseReq)
                        {
                            CPResult resCP = m_TargetCommunicator.GetLicensing(licFeatures, ref licenseStatus);
                            if (resCP.Code != CPResult.CP_RESULT.TC_SUCCESS)
                            {
                                Logger.Instance.Log(LogMsgTypes.Warning, Model_Log_Tag, resCP.Description);
                            }
                        }
                        #endregion
                        capability.HasLicense = licenseStatus;

                        #region Check if the capabilty has persistence
                        EOBPMSystemEvent eSystemEvent = EOBPMSystemEvent.OBPM_SYS_EVENT_OP_NONE;
                        // Reads a fresh system event here rather than using m_eSystemEvent, so
                        // persistence availability reflects the device at the time of the first
                        // request.
                        m_objModelDataProcessor.GetSystemChange(ref eSystemEvent);
                        bool hasPersistence = m_objModelDataProcessor.IsPersistenceAvailable(eSystemEvent);
                        capability.HasPersistence = hasPersistence;
                        #endregion

                        capability.IsWhiteListed = m_LicMgr.IsModuleWhiteListed(moduleID);
                        // Once cached, later calls return this object without checking license or
                        // persistence again.
                        m_objCapabilityInfo.Add(moduleID, capability);
                    }

                    stPersistStoreIDs storeIds = ReadPersistStoreIDs(operatorID);
                    UCID = storeIds.UCID;
                    capability.UCID = UCID;
                }
                else
                {
                    retRes.SetResult(RESULT.FAILURE, "No Operator exists");
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Error, Model_Log_Tag, "ReadCapabilityInfoRTC fails.", Logger.Instance.MainLogControlId);
                retRes.SetResult(RESULT.FAILURE, "ReadCapabilityInfoRTC Failed" + e.ToString());
            }
            finally
            {
                if (bLocked) Monitor.Exit(m_cmdLockObject);
            }
            return retRes;
        }
        /// <summary>
        /// Returns the cached UCID and PSID for an operator, or reads them from the device and
        /// caches them. A failed read is logged, returns zeros and caches nothing, so the next call
        /// retries.
        /// </summary>
        private stPersistStoreIDs ReadPersistStoreIDs(uint operatorID)
        {
            stPersistStoreIDs persStoreIds = new stPersistStoreIDs();

            uint UCID = 0;
            uint PSID = 0;
            if (m_OPIDPersistStoreIdsMap.ContainsKey(operatorID))
            {
                persStoreIds = m_OPIDPersistStoreIdsMap[operatorID];
            }
            else
            {
                CPResult res = m_TargetCommunicator.GetUseCaseID(operatorID, out UCID, out PSID);
                if (res.Code != CPResult.CP_RESULT.TC_SUCCESS)
                {
                    Logger.Instance.Log(LogMsgTypes.Warning, Model_Log_Tag, res.Description);
                }
                else
                {
                    if (!m_OPIDPersistStoreIdsMap.ContainsKey(operatorID))
                    {
                        persStoreIds.UCID = UCID;
                        persStoreIds.PSID = PSID;
                        m_OPIDPersistStoreIdsMap.Add(operatorID, persStoreIds);
                    }
                }
            }
            return persStoreIds;
        }
        /// <summary>
        /// Loads default parameter and statistics definitions for a mapped operator from the
        /// session manager; unmapped operators and null results add nothing. Callers check first
        /// that no entry exists, since Dictionary.Add throws on a repeated key.
        /// </summary>
        private void ReadDefaultData(uint operatorID)
        {
            if (m_OpIDModuleIDMap.ContainsKey(operatorID))
            {
                uint moduleID = m_OpIDModuleIDMap[operatorID];
                Parameter parameterObj = null;
                StatisticsData statObj = null;
                m_obpmSessionManager.ReadDefaultData(moduleID, out parameterObj, out statObj);
                if(parameterObj!=null)
                {
                    m_OPIDParameterDataMap.Add(operatorID, parameterObj);
                }
                if(statObj != null)
                {
                    m_OPIDStatisticsDataMap.Add(operatorID, statObj);
                }
            }
        }
        /// <summary>
        /// Changes the selected operator under the command lock, so the monitoring loop never sees
        /// the change mid-pass. It also clears the MIPS text so the old operator's value is not
        /// shown. The 10 ms sleep runs after the lock is released.
        /// </summary>
        public void SwitchOperator(uint operatorID)
        {
            bool bLocked = false;
            Monitor.Enter(m_cmdLockObject, ref bLocked);
            m_curSelectedOperatorID = operatorID;
            m_strMIPS = "";
            if (bLocked) Monitor.Exit(m_cmdLockObject);
            Thread.Sleep(10);
        }
        public uint GetCurOperatorID()
        {
            return m_curSelectedOperatorID;
        }
        /// <summary>
        /// Reads parameters only, by calling GetParamStatData with statistics turned off.
        /// </summary>
        public OBPMRESULT GetCalibrationData(uint moduleID,CALIBDATATYPE calReadType, out IModuleData pidModuleData)
        {
            OBPMRESULT retRes = GetParamStatData(moduleID, calReadType, out pidModuleData,false);
            return retRes;
        }
        /// <summary>
        /// Shared reader for parameter data and optional statistics data, run under the command
        /// lock. It resolves the operator, loads its Parameter, and fetches either the default
        /// values or the live values from the device. A block is kept only when the object's
        /// UpdateCurrent accepts it. Kept blocks go into a map keyed by the object's ID. Success
        /// and a ModuleData result are set only when that map is non-empty; otherwise pidModuleData
        /// stays null.
        /// </summary>
        private OBPMRESULT GetParamStatData(uint moduleID, CALIBDATATYPE calReadType, out IModuleData pidModuleData, bool bStatisticsRead)
        {
            pidModuleData = null;
            bool bLocked = false;
            Dictionary<uint, byte[]> PID_ModuleData = new Dictionary<uint, byte[]>();
            OBPMRESULT retRes = new OBPMRESULT();
            uint operatorID = 0;
            Monitor.Enter(m_cmdLockObject, ref bLocked);
            try
            {
                operatorID = GetOperatorID(moduleID);
                if (m_OpIDModuleIDMap.ContainsKey(operatorID))
                {
                    Parameter paramObj = GetParameterObj(operatorID);
                    if (paramObj != null)
                    {
                        // Count is the size the data processor is asked to read.
                        uint dwTotalSize = paramObj.Count;
                        byte[] thisParmData = null;
                        if (paramObj.Count > 0)
                        {
                            bool isUpdateState = false;
                            if (calReadType == CALIBDATATYPE.DEFAULT)
                            {
                                // DEFAULT reads default values through the data processor; the
                                // CURRENT branch below reads the module's live values from the
                                // device.
                                OBPMRESULT resMdp = m_objModelDataProcessor.UseDefaultParam(operatorID, dwTotalSize, out thisParmData, true);

                                if (thisParmData!=null && resMdp.Result == RESULT.SUCCESS)
                                {
                                    isUpdateState = paramObj.UpdateCurrent(thisParmData);
                                    if (isUpdateState)
                                    {
                                        PID_ModuleData.Add(paramObj.ID, thisParmData);
                                    }
                                }
                                else
                                {
                                    string strErr = string.Format("Error in Reading Default parameters for module ID 0x{0:X} with OPID 0x{1:X}", moduleID, operatorID);
                                    retRes.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_GET_DATA_ONLINE, strErr);
                                }
                            }
                            else if (calReadType == CALIBDATATYPE.CURRENT)
                            {
                                // Get parameters LIVE from module
                                OBPMRESULT res = m_objModelDataProcessor.GetCurrentParam(operatorID,dwTotalSize, out thisParmData);

                                if ((thisParmData != null) && (res.Result == RESULT.SUCCESS))
                                {
                                    isUpdateState = paramObj.UpdateCurrent(thisParmData);
                                    if (isUpdateState)
                                    {
                                        PID_ModuleData.Add(paramObj.ID, thisParmData);
                                    }
                                }
                                else
                                {
                                    string strErr = string.Format("Error in Reading current parameters for module ID 0x{0:X} with OPID 0x{1:X}", moduleID, operatorID);
                                    retRes.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_GET_DATA_ONLINE, strErr);
                                }
                            }
                        }
                    }
                    // Statistics are read from the device only for operators whose StatisticsData
                    // was already loaded along with the parameters.
                    if (bStatisticsRead)
                    {
                        if (m_OPIDStatisticsDataMap.ContainsKey(operatorID))
                        {
                            StatisticsData statObj = m_OPIDStatisticsDataMap[operatorID];
                            uint dwTotalSize = statObj.Count;
                            byte[] thisStatData = null;
                            if (statObj.Count > 0)
                            {
                                {
                                    OBPMRESULT resStat = m_objModelDataProcessor.GetStatistics(operatorID, dwTotalSize, out thisStatData);
                                    if ((resStat.Result == RESULT.SUCCESS) && (thisStatData != null))
                                    {
                                        statObj.UpdateCurrent(thisStatData);
                                        PID_ModuleData.Add(statObj.ID, thisStatData);
                                    }
                                }
                            }
                        }
                    }
                    // Example: parameters were read but UpdateCurrent rejected them, and
                    // statistics are off. The map is then empty, so no success is set and
                    // pidModuleData stays null.
                    if (PID_ModuleData.Count() > 0)
                    {
                        pidModuleData = new ModuleData(PID_ModuleData);
                        string msg = string.Format("Get data for OPID 0x{0:X} was successful", operatorID);
                        retRes.SetResult(RESULT.SUCCESS, msg);
                    }
                }
                else
                {
                    retRes.SetResult(RESULT.FAILURE, "Failed to Get data, No operator exists.");
                }
            }
            catch (Exception e)
            {
                string strDesc = string.Format("Failed to Get data for OPID 0x{0:X}", operatorID);
                Logger.Instance.Log(LogMsgTypes.Warning, Model_Log_Tag, strDesc + " " + e.ToString());
                retRes.SetResult(RESULT.FAILURE, strDesc);
            }
            finally
            {
                if (bLocked) Monitor.Exit(m_cmdLockObject);
            }
            return retRes;
        }
        /// <summary>
        /// Reads parameters together with statistics through GetParamStatData.
        /// </summary>
        public OBPMRESULT GetCalibrationDataRTC(uint moduleID, CALIBDATATYPE calReadType, out IModuleData pidModuleData, bool bStatiaticRequired = true)
        {
            OBPMRESULT retRes = GetParamStatData(moduleID, calReadType, out pidModuleData,true);
            return retRes;
        }
        /// <summary>
        /// Reads live statistics for the module's operator under the command lock, updates the
        /// cached StatisticsData and returns the block keyed by its ID. An operator without loaded
        /// statistics returns an empty map and no success message.
        /// </summary>
        public OBPMRESULT GetStatistics(uint moduleID, out Dictionary<uint, byte[]> PID_StatDataMap)
        {
            OBPMRESULT retRes = new OBPMRESULT();
            bool bLocked = false;
            PID_StatDataMap = new Dictionary<uint, byte[]>();
            uint operatorID = 0;
            Monitor.Enter(m_cmdLockObject, ref bLocked);
            try
            {
                operatorID = GetOperatorID(moduleID);
                if (m_OpIDModuleIDMap.ContainsKey(operatorID))
                {
                    if (m_OPIDStatisticsDataMap.ContainsKey(operatorID))
                    {
                        StatisticsData statObj = m_OPIDStatisticsDataMap[operatorID];
                        uint dwTotalSize = statObj.Count;
                        byte[] thisStatData = null;
                        if (statObj.Count > 0)
                        {
                            {
                                OBPMRESULT resStat = m_objModelDataProcessor.GetStatistics(operatorID, dwTotalSize, out thisStatData);
                                if ((resStat.Result == RESULT.SUCCESS) && (thisStatData != null))
                                {
                                    statObj.UpdateCurrent(thisStatData);
                                    PID_StatDataMap.Add(statObj.ID, thisStatData);
                                }
                            }
                        }
                    }
                    if (PID_StatDataMap.Count() > 0)
                    {
                        string msg = string.Format("Get statistics data for OPID 0x{0:X} was successful", operatorID);
                        retRes.SetResult(RESULT.SUCCESS, msg);
                    }
                }
                else
                {
                    retRes.SetResult(RESULT.FAILURE, "Failed to Get data, No operator exists.");
                }
            }
            catch(Exception e)
            {
                string strDesc = string.Format("Failed to Get Statistics data for OPID 0x{0:X}", operatorID);
                Logger.Instance.Log(LogMsgTypes.Warning, Model_Log_Tag, strDesc + " " + e.ToString());
                retRes.SetResult(RESULT.FAILURE, strDesc);
            }
            finally
            {
                if (bLocked) Monitor.Exit(m_cmdLockObject);
            }
            return retRes;
        }
        /// <summary>
        /// Writes changed parameters to the device, then updates the cached Parameter.
        /// GetChangeParamInfo compares the incoming blocks with the cache and yields the changed
        /// entries, and only those are sent through UpdateDSPCurrentParam. The cache is updated
        /// only when the result is success, so a failed device write leaves it matching the device.
        /// Input without the Parameter's ID, or an operator with no loaded Parameter, changes
        /// nothing.
        /// </summary>
        public OBPMRESULT SetCalibrationDataRTC(uint moduleID, IModuleData pidModuleData)
        {
            OBPMRESULT retRes = new OBPMRESULT();
            Dictionary<uint, byte[]> PID_ModuleData = new Dictionary<uint, byte[]>();
            bool bLocked = false;
            Monitor.Enter(m_cmdLockObject, ref bLocked);
            uint operatorID = 0;
            string strDesc = "";
            string strdescFail = "";
            try
            {
                operatorID = GetOperatorID(moduleID);
                if (m_OpIDModuleIDMap.ContainsKey(operatorID))
                {
                    strDesc = string.Format("Set data for OPID 0x{0:X} was successful", operatorID);
                    strdescFail = string.Format("Set data for OPID 0x{0:X} Failed", operatorID);
                    if (m_OPIDParameterDataMap.ContainsKey(operatorID))
                    {
                        Parameter paramObj = m_OPIDParameterDataMap[operatorID];
                        pidModuleData.GetAllPIDData(out PID_ModuleData);
                        // Go through all data and store
                        if ((PID_ModuleData.Count() > 0) && (PID_ModuleData.ContainsKey(paramObj.ID)))
                        {
                            Dictionary<uint, uint> dictChangedParamInfo = new Dictionary<uint, uint>();
                            bool bUpdateStatus = paramObj.GetChangeParamInfo(PID_ModuleData, out dictChangedParamInfo);
                            // With no changed entries nothing is sent, and retRes keeps its
                            // initial value for the check below.
                            if (dictChangedParamInfo.Count > 0)
                            {
                                if (bUpdateStatus)
                                {
                                    retRes = m_objModelDataProcessor.UpdateDSPCurrentParam(operatorID, dictChangedParamInfo);
                                }
                            }
                            if (retRes.Result == RESULT.SUCCESS)
                            {
                                bUpdateStatus = paramObj.UpdateCurrent(PID_ModuleData);
                                if (bUpdateStatus)
                                {
                                    retRes.SetResult(RESULT.SUCCESS, strDesc);
                                }
                                else
                                {
                                    retRes.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_GET_DATA_ONLINE, strdescFail);
                                }
                            }
                            else
                            {
                                retRes.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_GET_DATA_ONLINE, strdescFail);
                            }
                        }
                    }
                }
                else
                {
                    retRes.SetResult(RESULT.FAILURE_WITH_WARNING, ERROR_CODE.FAILED_GET_DATA_ONLINE, "SetCalibrationDataRTC: No operator ID exists");
                    Logger.Instance.Log(LogMsgTypes.Warning, Model_Log_Tag, "SetCalibrationDataRTC: No operator ID exists");
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Information, Model_Log_Tag, strdescFail + e.ToString());
                retRes.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_GET_DATA_ONLINE, strdescFail);
            }
            finally
            {
                if (bLocked) Monitor.Exit(m_cmdLockObject);
            }
            return retRes;
        }
        /// <summary>
        /// Clears the connection cache and replaces it with the device's connection list. A failed
        /// read leaves the cache empty and returns false; an exception is only logged.
        /// </summary>
        private bool GetConnectionInfo()
        {
            bool ret = true;
            if (m_ConnectionsInfoMap.Count() > 0)
            {
                m_ConnectionsInfoMap.Clear();
            }
            try
            {
                Dictionary<uint, structConnection> listConnInfo = null;
                CPResult resconnect = m_TargetCommunicator.GetConnectionList(out listConnInfo, 0);
                if (resconnect.Code != CPResult.CP_RESULT.TC_SUCCESS || listConnInfo == null)
                {
                    ret = false;
                    Logger.Instance.Log(LogMsgTypes.Warning, Model_Log_Tag, "Get Connection information failed");
                }
                else
                {
                    m_ConnectionsInfoMap = listConnInfo;
                }
            }
            catch(Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Warning, Model_Log_Tag, "Get Connection information failed " + e.ToString());
            }
            return ret;
        }
        /// <summary>
        /// Builds the terminal connection table from the cached connections and operator names when
        /// the table is empty, optionally clearing all terminal caches first. Terminals with an
        /// unknown end type are left out of m_OpIDTerminalMap. The table is stored only when the
        /// data processor reports success, so a failed build is tried again on the next call.
        /// </summary>
        private bool GetTerminalInfo(bool bReset = false)
        {
            bool ret = true;
            if (bReset)
            {
                // A reset also drops the per-operator terminal lists, so ReadTerminalInfo
                // recomputes them from the new connections.
                if (m_mapTerminalConnections.Count() > 0)
                {
                    m_mapTerminalConnections.Clear();
                }
                m_OpIDTerminalMap.Clear();
                m_OpIDTerminalInfoMap.Clear();
            }
            if (m_mapTerminalConnections.Count() < 1)
            {
                Dictionary<uint,string> opIDNameList = new Dictionary<uint, string>();
                foreach(KeyValuePair<uint ,uint> opIdMId in m_OpIDModuleIDMap)
                {
                    // Operators whose module has no cached name are passed as "Unknown".
                    string strName = "Unknown";
                    if (m_moduleIdNamesMap.ContainsKey(opIdMId.Value))
                    {
                        strName = m_moduleIdNamesMap[opIdMId.Value];
                    }
                    opIDNameList.Add(opIdMId.Key, strName);
                }
                Dictionary<UInt16, structTerminal> mapterm;
                bool bValue = m_objModelDataProcessor.GetTerminalInfo(m_ConnectionsInfoMap, opIDNameList, out mapterm);
                foreach (structTerminal terminfo in mapterm.Values)
                {
                    if (terminfo.usEndType != (ushort)ESTREAM_DEVICE.STREAM_DEVICE_UNKNOWN)
                    {
                        m_OpIDTerminalMap.Add(terminfo.usTermID, terminfo);
                    }
                }
                if (bValue)
                {
                    m_mapTerminalConnections = mapterm;
                }
                else
                {
                    ret = false;
                }
            }
            return ret;
        }
        /// <summary>
        /// Returns the module's input and output terminal names. They are computed from the
        /// terminal table on the first request for each operator and cached in
        /// m_OpIDTerminalInfoMap. When GetTerminalInfo fails, the lists come back empty without a
        /// failure result.
        /// </summary>
        public OBPMRESULT ReadTerminalInfo(uint moduleID, out List<string> listInputTerminals, out List<string> listOutputTerminals)
        {
            OBPMRESULT retVal = new OBPMRESULT();
            listInputTerminals = new List<string>();
            listOutputTerminals = new List<string>();
            try
            {
                bool bGetterminfo = GetTerminalInfo();
                if (bGetterminfo)
                {
                    uint operatorID = GetOperatorID(moduleID);
                    if (m_OpIDModuleIDMap.ContainsKey(operatorID))
                    {
                        if (!m_OpIDTerminalInfoMap.ContainsKey(operatorID))
                        {
                            // The data processor takes the output list before the input list.
                            m_objModelDataProcessor.GetSrcSnkTerminals(m_mapTerminalConnections, out listOutputTerminals, out listInputTerminals, (ushort)operatorID);
                            TerminalInfo objTermInfo = new TerminalInfo();
                            objTermInfo.liststrInputTerInfo = listInputTerminals;
                            objTermInfo.liststrOutputInfo = listOutputTerminals;
                            m_OpIDTerminalInfoMap.Add(operatorID, objTermInfo);
                        }
                        else
                        {
                            TerminalInfo objTermInfo = m_OpIDTerminalInfoMap[operatorID];
                            listInputTerminals = objTermInfo.liststrInputTerInfo;
                            listOutputTerminals = objTermInfo.liststrOutputInfo;
                        }
                    }
                    else
                    {
                        retVal.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_GET_DATA_ONLINE, "No operator exists");
                    }
                }
            }
            catch(Exception ex)
            {
                retVal.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_GET_DATA_ONLINE, "ReadTerminalInfo" + ex.ToString());
            }
            return retVal;
        }
        /// <summary>
        /// Flag read by the monitoring loop; memory usage is polled only while it is set.
        /// </summary>
        public void ShowMemoryUsage(bool bShow)
        {
            m_bShowMemory = bShow;
        }
        /// <summary>
        /// Sets the MIPS flag and turns the device profiler on or off under the command lock, so
        /// the change cannot land in the middle of a monitoring pass.
        /// </summary>
        public void ShowMIPS(bool bShow)
        {
            bool bLocked = false;
            Monitor.Enter(m_cmdLockObject, ref bLocked);
            try
            {
                m_bShowMIPS = bShow;
                m_objModelDataProcessor.SetProfilerState(m_bShowMIPS);
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Error, Model_Log_Tag, "SetProfilerState exception:" + e.ToString());
            }
            finally
            {
                if (bLocked) Monitor.Exit(m_cmdLockObject);
            }
        }
        /// <summary>
        /// Turns statistics polling in the monitoring loop on or off; the change takes effect on
        /// the next pass.
        /// </summary>
        public void MonitorStatistics(bool bMonitorStat)
        {
            m_bMonitoringStatistics = bMonitorStat;
            if(m_bMonitoringStatistics)
            {
                Logger.Instance.Log(LogMsgTypes.Error, Model_Log_Tag, "Monitor Statistics Start", Logger.Instance.MainLogControlId);
            }
            else
            {
                Logger.Instance.Log(LogMsgTypes.Error, Model_Log_Tag, "Monitor Statistics Stop", Logger.Instance.MainLogControlId);
            }
        }
        public bool GetMonitorStatisticStatus()
        {
            return m_bMonitoringStatistics; 
        }
        /// <summary>
        /// Starts the monitoring loop. RunWorkerAsync throws InvalidOperationException while the
        /// worker is already running, so this may only be called once per run.
        /// </summary>
        public void StartMonitorDSP()
        {
            if (m_BkrndthreadMonitoring != null)
            {
                m_BkrndthreadMonitoring.RunWorkerAsync();
            }
        }
        /// <summary>
        /// Shows the rate dialog with the current delay in whole seconds and stores the chosen rate
        /// in milliseconds. Example: 1500 ms is shown as 1 because of integer division, and
        /// choosing 2.5 stores 2500. The cast drops any fraction of a millisecond.
        /// </summary>
        public void SetMonitoringRefreshRate()
        {
            MonitorRateWindow monitorRateWindow = new MonitorRateWindow();
            monitorRateWindow.SetMonitorRate(m_iMonitoringDSPDelay/1000);
            monitorRateWindow.ShowDialog();
            double timeRate = monitorRateWindow.MonitorTime * 1000;
            if(m_iMonitoringDSPDelay != timeRate)
            {
                m_iMonitoringDSPDelay = (int)timeRate;
            }
        }
        /// <summary>
        /// Reads the operator's persisted parameter block from the device using its UCID and, when
        /// asked, writes it back to the DSP's current values. The first word holds the parameter ID
        /// in its low 14 bits (mask 0x3FFF), and the remaining words are the values; a first word
        /// of 0x4005 gives parameter 0x0005. An empty block, or bUpdateDspCurrent false, returns
        /// FAILURE_WITH_WARNING.
        /// </summary>
        public OBPMRESULT ReadPersistence(ushort moduleID, bool bUpdateDspCurrent)
        {
            bool bLocked = false;
            OBPMRESULT retRes = new OBPMRESULT();
            Monitor.Enter(m_cmdLockObject, ref bLocked);
            try
            {
                uint operatorID = GetOperatorID(moduleID);
                if (m_OpIDModuleIDMap.ContainsKey(operatorID))
                {
                    stPersistStoreIDs persStoreIds = ReadPersistStoreIDs(operatorID);
                    List<uint> paramInfoList = new List<uint>();
                    CPResult resCP = m_TargetCommunicator.ReadPersistent(moduleID, persStoreIds.UCID, out paramInfoList);
                    if (resCP.Code != CPResult.CP_RESULT.TC_SUCCESS)
                    {
                        Logger.Instance.Log(LogMsgTypes.Warning, Model_Log_Tag, resCP.Description);
                        retRes.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_GET_DATA_ONLINE, resCP.Description);
                        // The read failure is also recorded on the connection params object.
                        m_connectParams.ConnectionResult = retRes;
                    }
                    else
                    {
                        uint mask = 0x3FFF;
                        uint paramID = 0;
                        if(paramInfoList.Count()>0 && bUpdateDspCurrent != false)
                        {
                            string strDesc = "Error in updating DSP current paramerters for persistence";
                            paramID = Convert.ToUInt32(mask & paramInfoList[0]);
                            paramInfoList.RemoveAt(0);
                            retRes = m_objModelDataProcessor.WriteParam(operatorID, paramID, paramInfoList, false);
                            if (retRes.Result != RESULT.SUCCESS)
                            {
                                retRes.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_GET_DATA_ONLINE, strDesc);
                            }
                        }
                        else
                        {
                            retRes.SetResult(RESULT.FAILURE_WITH_WARNING, ERROR_CODE.NONE, "No parameters information available in persistence"); 
                        }
                    }
                }
                else
                {
                    retRes.SetResult(RESULT.FAILURE_WITH_WARNING, ERROR_CODE.FAILED_GET_DATA_ONLINE, "ReadPersistence: No operator ID exists");
                    Logger.Instance.Log(LogMsgTypes.Warning, Model_Log_Tag, "ReadPersistence: No operator ID exists");
                }
            }
            catch(Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Error, Model_Log_Tag, "ReadPersistence exception:" + e.ToString());

            }
            finally
            {
                if (bLocked) Monitor.Exit(m_cmdLockObject);
            }
            return retRes;
        }
        /// <summary>
        /// Writes the module's parameters to persistent storage under the operator's UCID. The
        /// module must already have capability data cached by ReadCapabilityInfoRTC and a loaded
        /// Parameter, or nothing is written. With bWriteAllParam false, only values that differ
        /// from the defaults are encoded; with true, all current values are. Nothing is sent when
        /// the encoding is empty.
        /// </summary>
        public OBPMRESULT WritePersistence(ushort moduleID, bool bWriteAllParam)
        {
            bool bLocked = false;
            OBPMRESULT retRes = new OBPMRESULT();
            Monitor.Enter(m_cmdLockObject, ref bLocked);
            try
            {
                Parameter paramObj = null;
                CapabilityData capInfo = new CapabilityData();
                if (m_objCapabilityInfo.ContainsKey(moduleID))
                {
                    uint operatorID = GetOperatorID(moduleID);
                    if (m_OpIDModuleIDMap.ContainsKey(operatorID))
                    {
                        stPersistStoreIDs persStoreIds = ReadPersistStoreIDs(operatorID);
                        List<uint> listCmdValues = new List<uint>();
                        if (m_OPIDParameterDataMap.ContainsKey(operatorID))
                        {
                            paramObj = m_OPIDParameterDataMap[operatorID];
                        }
                        if (paramObj != null)
                        {
                            List<uint> paramInfoList = new List<uint>();
                            int dataLength = 0;
                            byte[] defaultParam = null;
                            byte[] currentParam = null;
                            paramObj.GetCurrentData(out currentParam);
                            
                            if (!bWriteAllParam)
                            {
                                paramObj.GetDefaultData(false, out defaultParam);
                                retRes = m_objModelDataProcessor.Encode(defaultParam, currentParam, out paramInfoList, out dataLength);
                            }
                            else
                            {
                                retRes = m_objModelDataProcessor.EncodeSaveAllParameter(currentParam, out paramInfoList, out dataLength);
                            }

                            if (retRes.Result == OBPM.Controller.RESULT.SUCCESS)
                            {

                                if (m_objCapabilityInfo.ContainsKey(moduleID))
                                {
                                    capInfo = m_objCapabilityInfo[moduleID];
                                    if (dataLength > 0)
                                    {
                                        CPResult resCP = m_TargetCommunicator.WritePersistent(moduleID, persStoreIds.UCID, paramInfoList);
                                        if (resCP.Code != CPResult.CP_RESULT.TC_SUCCESS)
                                        {
                                            string strmsg = string.Format("Error in writing persistence for module ID 0x{0:X} with operator ID ox{1:X} ", operatorID, moduleID);
                                            Logger.Instance.Log(LogMsgTypes.Warning, Model_Log_Tag, strmsg + resCP.Description);
                                            retRes.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_GET_DATA_ONLINE, strmsg);
                                        }
                                        else
                                        {
                                            // After a successful write it waits, three seconds
                                            // with a wait cursor for a full write and half a
                                            // second otherwise, before logging that a restart is
                                            // needed to see the stored values.
                                            if (bWriteAllParam)
                                            {
                                                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                                                Thread.Sleep(3000);
                                                System.Windows.Input.Mouse.OverrideCursor = null;
                                            }
                                            else
                                            {
                                                Thread.Sleep(500);
                                            }
                                            string strDesc1 = "Please close and restart QACT application and power-on the device to get updated persistence information.";
                                            Logger.Instance.Log(LogMsgTypes.Information, Model_Log_Tag, strDesc1, Logger.Instance.MainLogControlId);
                                        }
                                    }
                                    else
                                    {
                                        Logger.Instance.Log(LogMsgTypes.Information, Model_Log_Tag, "No changed parameters for writing persistence data", Logger.Instance.MainLogControlId);
                                    }
                                }
                            }
                            else
                            {
                                string strmsg = string.Format("Error in Encode operation during write persistence for module ID 0x{0:X} with operator ID ox{1:X} ", operatorID, moduleID);
                                Logger.Instance.Log(LogMsgTypes.Warning, Model_Log_Tag, strmsg );
                                retRes.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_GET_DATA_ONLINE, strmsg);
                            }
                        }
                    }
                    else
                    {
                        retRes.SetResult(RESULT.FAILURE_WITH_WARNING, ERROR_CODE.FAILED_GET_DATA_ONLINE, "WritePersistence: No operator ID exists");
                        Logger.Instance.Log(LogMsgTypes.Warning, Model_Log_Tag, "WritePersistence: No operator ID exists");
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Error, Model_Log_Tag, "WritePersistence exception:" + e.ToString());
            }
            finally
            {
                if (bLocked) Monitor.Exit(m_cmdLockObject);
            }
            return retRes;
        }
        /// <summary>
        /// Writes changed parameters to persistent storage for each operator that has a loaded
        /// Parameter, cached capability data with HasPersistence set and a non-empty encoding;
        /// operators of the ANC_TUNING_CAPID module are skipped. Writes are spaced 300 ms apart.
        /// retRes is overwritten for each operator, so the returned result reflects the last
        /// operator that reached encoding. The restart notice is logged only when at least one
        /// write succeeded.
        /// </summary>
        public OBPMRESULT WritePersistenceAllOperators()
        {
            bool bLocked = false;
            OBPMRESULT retRes = new OBPMRESULT();
            bool isSuccess = false;
            Monitor.Enter(m_cmdLockObject, ref bLocked);
            try
            {
                foreach (KeyValuePair<uint, uint> opIDModId in m_OpIDModuleIDMap)
                {
                    uint operatorID = opIDModId.Key;
                    uint moduleID = opIDModId.Value;
                    if (moduleID == ANC_TUNING_CAPID)
                    {
                        continue;
                    }
                    Parameter paramObj = null;
                    stPersistStoreIDs persStoreIds = ReadPersistStoreIDs(operatorID);
                    List<uint> listCmdValues = new List<uint>();
                    if (m_OPIDParameterDataMap.ContainsKey(operatorID))
                    {
                        paramObj = m_OPIDParameterDataMap[operatorID];
                    }
                    if (paramObj != null)
                    {
                        List<uint> paramInfoList = new List<uint>();
                        int dataLength = 0;
                        byte[] defaultParam = null;
                        byte[] currentParam = null;
                        paramObj.GetCurrentData(out currentParam);
                        paramObj.GetDefaultData(false, out defaultParam);
                        retRes = m_objModelDataProcessor.Encode(defaultParam, currentParam, out paramInfoList, out dataLength);

                        if (retRes.Result == OBPM.Controller.RESULT.SUCCESS)
                        {

                            if (m_objCapabilityInfo.ContainsKey(moduleID))
                            {
                                CapabilityData capInfo = m_objCapabilityInfo[moduleID];
                                if ((capInfo.HasPersistence)&&(dataLength > 0))
                                {
                                    CPResult resCP = m_TargetCommunicator.WritePersistent(opIDModId.Value, persStoreIds.UCID, paramInfoList);
                                    if (resCP.Code != CPResult.CP_RESULT.TC_SUCCESS)
                                    {
                                        String strDesc = String.Format("Error in writing persistence for module ID 0x{0:X} with operator ID ox{1:X} ", operatorID, moduleID);
                                        Logger.Instance.Log(LogMsgTypes.Warning, Model_Log_Tag, strDesc + resCP.Description);
                                        retRes.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_GET_DATA_ONLINE, strDesc);
                                    }
                                    else
                                    {
                                        isSuccess = true;
                                        Thread.Sleep(300);
                                    }
                                }
                            }
                        }
                        else
                        {
                            String strDesc = String.Format("Error in Encode operation during write persistence for module ID 0x{0:X} with operator ID ox{1:X} ", operatorID, moduleID);
                            Logger.Instance.Log(LogMsgTypes.Warning, Model_Log_Tag, strDesc);
                            retRes.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_GET_DATA_ONLINE, strDesc);
                        }
                    }
                }
                if(isSuccess)
                {
                    string strDesc1 = "Please close and restart QACT application and power-on the device to get updated persistence information.";
                    Logger.Instance.Log(LogMsgTypes.Information, Model_Log_Tag, strDesc1, Logger.Instance.MainLogControlId);
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Error, Model_Log_Tag, "WritePersistence exception:" + e.ToString());
            }
            finally
            {
                if (bLocked) Monitor.Exit(m_cmdLockObject);
            }
            return retRes;
        }
        /// <summary>
        /// Returns the control symbols and their string-to-value tables from the operator's loaded
        /// StatisticsData; an operator without one gets empty maps. Runs without the command lock.
        /// </summary>
        public OBPMRESULT GetOverrideCtrlStringInfo(uint moduleID, out Dictionary<string, Dictionary<string, UInt16>> ctrlStringsValueMap, out Dictionary<string, UInt16> statSymbolValueMap)
        {
            OBPMRESULT retRes = new OBPMRESULT();
            ctrlStringsValueMap = new Dictionary<string, Dictionary<string, ushort>>();
            statSymbolValueMap = new Dictionary<string, ushort>();
            try
            {
                uint operatorID = GetOperatorID(moduleID);
                List<string> specificCtrlStrings = new List<string>();
                if (m_OPIDStatisticsDataMap.ContainsKey(operatorID))
                {
                    StatisticsData statObj = m_OPIDStatisticsDataMap[operatorID];
                    statObj.GetCtrlSymbolwithStringInfo(out ctrlStringsValueMap, out statSymbolValueMap);
                }
            }
            catch(Exception e)
            {
                retRes.SetResult(RESULT.FAILURE, "Failure in getting Override ctrl strings " + e.ToString());
            }
            return retRes;
        }
        /// <summary>
        /// Sends one control command named by a statistics symbol and a display string. A string
        /// containing "Disable Override" sends value 0 with the disable flag; any other string is
        /// looked up in the StatisticsData. The command is sent only when the symbol maps to a
        /// control ID above 0. An unknown string is logged and fails, while a missing control ID
        /// sends nothing and returns the initial result.
        /// </summary>
        public OBPMRESULT SendCtrlMsgCommand(uint moduleID, string statSymbolName, string ctrlCmdStrValue)
        {
            bool bLocked = false;
            OBPMRESULT retRes = new OBPMRESULT();
            List<uint> listCmdValues = new List<uint>();
            Monitor.Enter(m_cmdLockObject, ref bLocked);
            try
            {
                ushort ctrlCmdValue= 0;
                bool bGotStatus = false;
                UInt16 controlId = 0;
                bool bIsDisableOpCmd = false;
                List<uint> paramInfoList = new List<uint>();
                string strDesc = "Error in sending the control messages";
                uint operatorID = GetOperatorID(moduleID);
                if (m_OPIDStatisticsDataMap.ContainsKey(operatorID))
                {
                    StatisticsData statObj = m_OPIDStatisticsDataMap[operatorID];
                    if (ctrlCmdStrValue.Contains("Disable Override"))
                    {
                        bIsDisableOpCmd = true;
                        ctrlCmdValue = 0;
                        bGotStatus = true;
                    }
                    else
                    {
                        int ctrlCmdValInt = -1;
                        bGotStatus = statObj.GetCtrCmdValue(statSymbolName, ctrlCmdStrValue, out ctrlCmdValInt);
                        if (bGotStatus)
                        {
                            // The looked-up value is cast to 16 bits in an unchecked context, so
                            // -1, for example, becomes 65535.
                            ctrlCmdValue = (ushort)ctrlCmdValInt;
                        }
                    }
                    if (bGotStatus)
                    {
                        int ctrlIDInfo = -1;
                        statObj.GetControlID(statSymbolName, out ctrlIDInfo);
                        if (ctrlIDInfo > 0)
                        {
                            controlId = (UInt16)ctrlIDInfo;
                            CPResult resCP = m_TargetCommunicator.SetControlCmd(operatorID, controlId, ctrlCmdValue, bIsDisableOpCmd);
                            if (resCP.Code != CPResult.CP_RESULT.TC_SUCCESS)
                            {
                                string msg = strDesc + " " + operatorID.ToString() + " " + moduleID.ToString();
                                Logger.Instance.Log(LogMsgTypes.Error, Model_Log_Tag, msg);
                                retRes.SetResult(RESULT.FAILURE, ERROR_CODE.NONE, msg);
                            }
                        }
                    }
                    else
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, Model_Log_Tag, strDesc);
                        retRes.SetResult(RESULT.FAILURE, ERROR_CODE.NONE, strDesc);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Error, Model_Log_Tag, "SendCtrlMsgCommand Exception:" + e.ToString());
            }
            finally
            {
                if (bLocked) Monitor.Exit(m_cmdLockObject);
            }
            return retRes;
        }
        /// <summary>
        /// Sends a prepared list of control command words to the module's operator under the
        /// command lock; a failure is logged and returned as FAILURE.
        /// </summary>
        public OBPMRESULT SendCtrlMsgCommand(uint moduleID, List<uint> listCmdValues)
        {
            bool bLocked = false;
            OBPMRESULT retRes = new OBPMRESULT();
            Monitor.Enter(m_cmdLockObject, ref bLocked);
            try
            {
                string strDesc = "Error in sending the control messages";
                uint operatorID = GetOperatorID(moduleID);
                CPResult resCP = m_TargetCommunicator.SetControlCmd(operatorID, listCmdValues);
                if (resCP.Code != CPResult.CP_RESULT.TC_SUCCESS)
                {
                    string msg = strDesc + " " + operatorID.ToString() + " " + moduleID.ToString();
                    Logger.Instance.Log(LogMsgTypes.Error, Model_Log_Tag, msg);
                    retRes.SetResult(RESULT.FAILURE, ERROR_CODE.NONE, msg);
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Error, Model_Log_Tag, "SendCtrlMsgCommand Exception:" + e.ToString());
            }
            finally
            {
                if (bLocked) Monitor.Exit(m_cmdLockObject);
            }
            return retRes;
        }
        #endregion

        #region Caller event functions
        /// <summary>
        /// Runs when the monitoring loop ends; if the device is marked disconnected at that moment,
        /// NotifyTargetDisconnect subscribers are told.
        /// </summary>
        private void MonitorDSPThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if(m_bDeviceDisconnected)
            {
                TargetDisconnected();
            }
        }
        /// <summary>
        /// Monitoring loop that makes one pass every m_iMonitoringDSPDelay milliseconds until it is
        /// cancelled. Each pass takes the command lock, checks device readiness and applies
        /// operator and connection changes from the latest system event. It then reads MIPS and
        /// memory for the selected operator and, when enabled, statistics for the polled operators,
        /// raising the matching events. An exception within a pass is logged and the loop
        /// continues.
        /// </summary>
        private void MonitorDSPThreadFun_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            bool bLocked = false;
            bool run = true;
            string strMIPSVal = "";
            bool bDeviceDisconnect = false;
            m_strMIPS = "";
            m_strMemoryInfo = "";
            string deviceDescription = "";
            bool bUpdateState = false;

            while (run)
            {
                // Cancellation is checked only here, so a stop request waits for the current pass
                // and its sleep to end.
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    run = false;
                    return;
                }
                bLocked = false;
                Monitor.Enter(m_cmdLockObject, ref bLocked);
                try
                {
                    #region To check for target connection disconnection event update the status, stop the process, disconnect and close application
                    deviceDescription = "";
                    bool isDeviceReady = m_TargetCommunicator.IsDeviceReady(ref deviceDescription);
                    // While the device is not ready, the pass sleeps five seconds and skips the
                    // rest; the finally block still releases the lock on continue. The sleep
                    // itself runs with the lock held, so other commands wait, and the not-ready
                    // event fires on every such pass.
                    if (!isDeviceReady)
                    {
                        m_bDeviceDisconnected = true;
                        bDeviceDisconnect = true;
                        OnOnlineModelEventTargetNotReady(isDeviceReady);
                        System.Threading.Thread.Sleep(5000);
                        continue;
                    }
                    else
                    {
                        // On the first ready pass after a not-ready spell, both flags are cleared
                        // and readiness is reported once.
                        if (bDeviceDisconnect)
                        {
                            bDeviceDisconnect = false;
                            m_bDeviceDisconnected = false;
                            OnOnlineModelEventTargetNotReady(isDeviceReady);
                        }
                    }
                    #endregion

                    OBPMRESULT res = m_objModelDataProcessor.GetSystemChange(ref m_eSystemEvent);
                    if (res.Result == RESULT.SUCCESS)
                    {
                        // An operator change reconciles the operator map with the device. A
                        // connection change reloads connections before rebuilding the terminal
                        // caches, since terminals are derived from connections.
                        bool bIsOperatorChanged = m_objModelDataProcessor.IsOperatorChange(m_eSystemEvent);
                        if (bIsOperatorChanged)
                        {
                            FindOperatorDifferences();
                        }
                        bool bIsConnectionChanged = m_objModelDataProcessor.IsConnectionChange(m_eSystemEvent);
                        if(bIsConnectionChanged)
                        {
                            GetConnectionInfo();
                            GetTerminalInfo(true);
                            if(OnOnlineModelEventConnChanged != null)
                            {
                                OnOnlineModelEventConnChanged();
                            }
                        } 
                    }

                    double currentLoad = 0;
                    double freeLoad = 0;
                    int hCur=0, hSize=0, hMin=0, pCur=0, pSize=0, pMin=0;

                    strMIPSVal = GetMIPSMemory(m_curSelectedOperatorID, out currentLoad, out freeLoad, out hCur, out hSize, out hMin, out pCur, out pSize, out pMin);
                    // Sends the MIPS and memory text while it is non-empty. The first time it
                    // turns empty, one more update carries the empty text, and then updates stop
                    // until text returns. Graph-view gauges are updated only when that tab is
                    // showing.
                    if (strMIPSVal != string.Empty)
                    {
                        OnOnlineModelEventUpdateMIPSMemory(strMIPSVal);
                        if (m_TabView == ETabView.EGRAPHVIEW)
                        {
                            OnOnlineModelEventUpdateMCPS(currentLoad, freeLoad);
                            OnOnlineModelEventUpdateHeap(hCur, hSize, hMin, pCur, pSize, pMin);
                        }
                        bUpdateState = true;
                    }
                    else if (bUpdateState)
                    {
                        OnOnlineModelEventUpdateMIPSMemory(strMIPSVal);
                        if (m_TabView == ETabView.EGRAPHVIEW)
                        {
                            OnOnlineModelEventUpdateMCPS(currentLoad, freeLoad);
                            OnOnlineModelEventUpdateHeap(hCur, hSize, hMin, pCur, pSize, pMin);
                        }
                        bUpdateState = false;
                    }
                    if (m_bMonitoringStatistics)
                    {
                        List<uint> opList = m_lstOPIDs;
                        List<uint> selOp = new List<uint>();
                        selOp.Add(m_curSelectedOperatorID);
                        // Union adds the selected operator to the polled list without duplicates.
                        // Example: list {0x4001, 0x4002} with 0x4002 selected reads 0x4001 and
                        // then 0x4002; only operators with loaded statistics are read.
                        foreach (uint op_id in opList.Union(selOp).ToList())
                        {
                            if (m_OPIDStatisticsDataMap.ContainsKey(op_id))
                            {
                                byte[] StatDataArr = null;
                                StatisticsData statObj = m_OPIDStatisticsDataMap[op_id];
                                if (statObj != null)
                                {
                                    uint dwTotalSize = statObj.Count;
                                    Dictionary<uint, byte[]> PID_StatDataMap = new Dictionary<uint, byte[]>();
                                    System.Threading.Thread.Sleep(3);
                                    m_objModelDataProcessor.GetStatistics(op_id, dwTotalSize, out StatDataArr);

                                    if (StatDataArr != null)
                                    {
                                        if(StatDataArr.Count() > 0)
                                        {
                                            OnOnlineModelEventUpdateStatistics(statObj.ID, StatDataArr);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Log(LogMsgTypes.Error, Model_Log_Tag, "Monitoring thread Exception" + ex.ToString());
                }
                finally
                {
                    if (bLocked)
                    {
                        Monitor.Exit(m_cmdLockObject);
                    }
                }
                // The pause runs outside the lock, which is when other commands can take it.
                System.Threading.Thread.Sleep(m_iMonitoringDSPDelay);
            }

        }

        /// <summary>
        /// Compares the device's current operator list with m_OpIDModuleIDMap. Deleted operators
        /// are removed from the operator, statistics and parameter maps. New ones are described
        /// through GetModelListInfo and added to the map only when that call succeeds with at least
        /// one item, so a failed lookup leaves them to be found on the next operator change.
        /// Subscribers then receive the new items and the deleted pairs.
        /// </summary>
        private void FindOperatorDifferences()
        {
            Dictionary<uint, uint> latestOpModIDs = new Dictionary<uint, uint>();
            Dictionary<uint, uint> newOpModIDs = new Dictionary<uint, uint>();
            Dictionary<uint, uint> deletedOpModIDs = new Dictionary<uint, uint>();
            m_TargetCommunicator.GetOperatorList(out latestOpModIDs);
            foreach (KeyValuePair<uint, uint> modID in m_OpIDModuleIDMap)
            {
                if(!latestOpModIDs.ContainsKey(modID.Key))
                {
                    deletedOpModIDs.Add(modID.Key, modID.Value);
                }
            }
            foreach (KeyValuePair<uint, uint> latestModID in latestOpModIDs)
            {
                if(!m_OpIDModuleIDMap.ContainsKey(latestModID.Key))
                {
                    newOpModIDs.Add(latestModID.Key, latestModID.Value);
                }
            }
            foreach(KeyValuePair<uint, uint> modIDs in deletedOpModIDs)
            {
                uint deletedOperator = modIDs.Key;
                if(m_OpIDModuleIDMap.ContainsKey(deletedOperator))
                {
                    m_OpIDModuleIDMap.Remove(deletedOperator);
                }
                if(m_OPIDStatisticsDataMap.ContainsKey(deletedOperator))
                {
                    m_OPIDStatisticsDataMap.Remove(deletedOperator);
                }
                if (m_OPIDParameterDataMap.ContainsKey(deletedOperator))
                {
                    m_OPIDParameterDataMap.Remove(deletedOperator);
                }
            }
            List<ModuleItemInfo> modulesInfolist = new List<ModuleItemInfo>();
            if (newOpModIDs.Count() > 0)
            {
                List<uint> newModuleIds = new List<uint>(newOpModIDs.Values);
                if (newModuleIds!=null && newModuleIds.Count > 0)
                {
                    OBPMRESULT retRes = GetModelListInfo(newOpModIDs, out modulesInfolist);
                    if (retRes.Result == RESULT.SUCCESS)
                    {
                        if (modulesInfolist.Count() > 0)
                        {
                            foreach (KeyValuePair<uint, uint> opModId in newOpModIDs)
                            {
                                m_OpIDModuleIDMap.Add(opModId.Key, opModId.Value);
                            }
                            newOpModIDs.Clear();
                        }
                    }
                }
            }
            OnOnlineModelEventUpdateOperators(modulesInfolist, deletedOpModIDs);
        }

        #endregion

        #region Private data processing methods
        /// <summary>
        /// Reads the MIPS text for the module's operator under the command lock when the last
        /// system event says MIPS is enabled; otherwise strMIPS stays empty with a success result.
        /// </summary>
        public OBPMRESULT GetMIPS(uint moduleID, out string strMIPS)
        {
            OBPMRESULT resRTC = new OBPMRESULT();
            resRTC.SetResult(RESULT.SUCCESS, "Reading MIPS information was succcessful");
            strMIPS = "";
            bool bLocked = false;
            Monitor.Enter(m_cmdLockObject, ref bLocked);
            try
            {
                uint operatorID = GetOperatorID(moduleID);
                if (m_OpIDModuleIDMap.ContainsKey(operatorID))
                {
                    if (m_objModelDataProcessor != null)
                    {
                        bool isMIPSEnabled = m_objModelDataProcessor.IsMIPSEnabled(m_eSystemEvent);
                        if (isMIPSEnabled)
                        {
                            double current, free;
                            resRTC = ReadMIPS(operatorID, out strMIPS, out current, out free);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Error, Model_Log_Tag, "Reading MIPS information fails.", Logger.Instance.MainLogControlId);
                resRTC.SetResult(RESULT.FAILURE, "Reading MIPS information Failed" + e.ToString());
            }
            finally
            {
                if (bLocked)
                {
                    Monitor.Exit(m_cmdLockObject);
                }
            }
            return resRTC;
        }
        /// <summary>
        /// Reads memory usage under the command lock and returns only the text; the numeric values
        /// are dropped.
        /// </summary>
        public OBPMRESULT ReadMemoryUsage(out string strMemory)
        {
            strMemory = "";
            OBPMRESULT resRTC = new OBPMRESULT();
            resRTC.SetResult(RESULT.SUCCESS, "Reading Memory usage information was succcessful");
            bool bLocked = false;
            Monitor.Enter(m_cmdLockObject, ref bLocked);
            try
            {
                int heapCurr, heapSize, heapMin, patchCurr, patchSize, patchMin;
                resRTC = GetMemoryUsage(out strMemory, out heapCurr, out heapSize, out heapMin, out patchCurr, out patchSize, out patchMin);
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Error, Model_Log_Tag, "ReadMemoryUsage fails.", Logger.Instance.MainLogControlId);
                resRTC.SetResult(RESULT.FAILURE, "ReadMemoryUsage Failed" + e.ToString());
            }
            finally
            {
                if (bLocked)
                {
                    Monitor.Exit(m_cmdLockObject);
                }
            }
            return resRTC;
        }
        /// <summary>
        /// Builds the monitoring text from memory usage when m_bShowMemory is set, and from MIPS
        /// when m_bShowMIPS is set and the device has MIPS enabled. Each part is stored in its
        /// field, and the result is the MIPS text followed by the memory text. A part that is off
        /// or fails becomes empty, so with both off the result is an empty string. Called from the
        /// monitoring loop with the command lock already held.
        /// </summary>
        private string GetMIPSMemory(uint opID, out double mcps, out double free, out int hCur, out int hSize, out int hMin, out int pCur, out int pSize, out int pMin)
        {
            string strmipsRead ="";
            mcps = 0;
            free = 0;
            hCur = 0;
            hSize = 0;
            hMin = 0;
            pCur = 0;
            pSize = 0;
            pMin = 0;
            if (m_bShowMemory)
            {
                string memUsage = "";
                OBPMRESULT memRes = GetMemoryUsage(out memUsage, out hCur, out hSize ,out hMin ,out pCur ,out pSize ,out pMin);
                if (memRes.Result == RESULT.SUCCESS)
                {
                    m_strMemoryInfo = memUsage;
                }
                else
                {
                    m_strMemoryInfo = "";
                }
                // A short pause follows each device read before the next one starts.
                System.Threading.Thread.Sleep(5);
            }
            else
            {
                m_strMemoryInfo = "";
            }
            if (m_bShowMIPS)
            {
                string strMips;
                bool isMIPSEnabled = m_objModelDataProcessor.IsMIPSEnabled(m_eSystemEvent);
                if (isMIPSEnabled)
                {
                    OBPMRESULT mipsRes = ReadMIPS(opID, out strMips, out mcps, out free);
                    if (mipsRes.Result == RESULT.SUCCESS)
                    {
                        m_strMIPS = strMips;
                    }
                    else
                    {
                        m_strMIPS = "";
                    }
                }
                else
                {
                    m_strMIPS = "";
                }
                System.Threading.Thread.Sleep(20);
            }
            else
            {
                m_strMIPS = "";
            }
            strmipsRead = m_strMIPS + m_strMemoryInfo;
            return strmipsRead;
        }
        /// <summary>
        /// Reads endpoint information through the plugin; a failure is logged, returned and also
        /// recorded on m_connectParams.
        /// </summary>
        private OBPMRESULT GetEndpointInfo(uint endpointiD, out List<uint> listEndInfo)
        {
            listEndInfo = new List<uint>();
            OBPMRESULT retRes = new OBPMRESULT();
            retRes.SetResult(RESULT.SUCCESS, "Getting endpoint information from device is successful");
            CPResult resCP = m_TargetCommunicator.GetEndpointInfo(endpointiD, out listEndInfo);
            if (resCP.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                Logger.Instance.Log(LogMsgTypes.Warning, Model_Log_Tag, resCP.Description);
                retRes.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_GET_DATA_ONLINE, resCP.Description);
                m_connectParams.ConnectionResult = retRes;
            }
            return retRes;
        }
        /// <summary>
        /// Reads heap and patch usage plus a text summary through the plugin; a failure is logged,
        /// returned and also recorded on m_connectParams.
        /// </summary>
        private OBPMRESULT GetMemoryUsage(out string strMemoryUsage, out int hCur, out int hSize, out int hMin, out int pCur, out int pSize, out int pMin)
        {
            strMemoryUsage = "";
            hCur = 0;
            OBPMRESULT retRes = new OBPMRESULT();
            retRes.SetResult(RESULT.SUCCESS, "Getting memory usage information from device is successful");
            CPResult resCP = m_TargetCommunicator.GetMemoryUsage(out strMemoryUsage, out hCur, out hSize, out hMin, out pCur, out pSize, out pMin);
            if (resCP.Code != CPResult.CP_RESULT.TC_SUCCESS)
            {
                Logger.Instance.Log(LogMsgTypes.Warning, Model_Log_Tag, resCP.Description);
                retRes.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_GET_DATA_ONLINE, resCP.Description);
                m_connectParams.ConnectionResult = retRes;
            }
            return retRes;
        }
        /// <summary>
        /// Reads MIPS for a mapped operator; an unmapped one is only logged and returns the initial
        /// result with empty text and zero loads.
        /// </summary>
        private OBPMRESULT ReadMIPS(uint OpID, out string strMIPS, out double mcps, out double free)
        {
            strMIPS = "";
            mcps = 0;
            free = 0;
            OBPMRESULT retRes = new OBPMRESULT();
            if (m_OpIDModuleIDMap.ContainsKey(OpID))
            {
                retRes.SetResult(RESULT.SUCCESS, "Getting MIPS inforamtion from device is successful");
                CPResult resCP = m_TargetCommunicator.ReadMIPS(OpID, out strMIPS, out mcps, out free);
                if (resCP.Code != CPResult.CP_RESULT.TC_SUCCESS)
                {
                    Logger.Instance.Log(LogMsgTypes.Warning, Model_Log_Tag, resCP.Description);
                    retRes.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_GET_DATA_ONLINE, resCP.Description);
                    m_connectParams.ConnectionResult = retRes;
                }
            }
            else
            {
                Logger.Instance.Log(LogMsgTypes.Warning, Model_Log_Tag, "No operator ID exists");
            }
            return retRes;
        }
        /// <summary>
        /// Reads UCID and PSID straight from the device without touching the ReadPersistStoreIDs
        /// cache; an unmapped operator returns zeros.
        /// </summary>
        public OBPMRESULT GetUseCaseID(uint opID, out uint UCID, out uint PSID)
        {
            OBPMRESULT retRes = new OBPMRESULT();

            UCID = 0;
            PSID = 0;
            if (m_OpIDModuleIDMap.ContainsKey(opID))
            {
                retRes.SetResult(RESULT.SUCCESS, "Getting Use case information from device is successful");
                CPResult resCP = m_TargetCommunicator.GetUseCaseID(opID, out UCID, out PSID);
                if (resCP.Code != CPResult.CP_RESULT.TC_SUCCESS)
                {
                    Logger.Instance.Log(LogMsgTypes.Warning, Model_Log_Tag, resCP.Description);
                    retRes.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_GET_DATA_ONLINE, resCP.Description);
                    m_connectParams.ConnectionResult = retRes;
                }
            }
            else
            {
                Logger.Instance.Log(LogMsgTypes.Warning, Model_Log_Tag, "No operator ID exists");
            }
            return retRes;
        }
        /// <summary>
        /// Sets the operator's UCID on the device, ignoring unmapped operators; the
        /// persistent-store cache is not updated.
        /// </summary>
        private OBPMRESULT SetUseCaseID(uint opID, uint UCID)
        {
            OBPMRESULT retRes = new OBPMRESULT();

            if (m_OpIDModuleIDMap.ContainsKey(opID))
            {
                retRes.SetResult(RESULT.SUCCESS, "Set UCID to device is successful");
                CPResult resCP = m_TargetCommunicator.SetUseCaseID(opID, UCID);
                if (resCP.Code != CPResult.CP_RESULT.TC_SUCCESS)
                {
                    Logger.Instance.Log(LogMsgTypes.Warning, Model_Log_Tag, resCP.Description);
                    retRes.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_SET_DATA_ONLINE, resCP.Description);
                }
            }
            return retRes;
        }

        /// <summary>
        /// Shows the memory command dialog modally while holding the command lock, so the
        /// monitoring loop and every locked command wait until it closes.
        /// </summary>
        public OBPMRESULT ShowMemoryCommands()
        {
            OBPMRESULT retRes = new OBPMRESULT();
            bool bLocked = false;
            Monitor.Enter(m_cmdLockObject, ref bLocked);
            MemoryCmdForm memoryCmd = new MemoryCmdForm(m_TargetCommunicator);
            memoryCmd.ShowDialog();
            if (bLocked) Monitor.Exit(m_cmdLockObject);
            return retRes;
        }
        #endregion

        #region Helper methods
        /// <summary>
        /// Resolves a module ID to an operator. With exactly one operator on the module, that
        /// operator is returned; with two or more, the selected operator is returned. With none the
        /// result is 0, which the callers' ContainsKey checks reject unless operator 0 is mapped.
        /// Example: with {0x4001→7, 0x4002→7} and 0x4002 selected, module 7 resolves to 0x4002.
        /// </summary>
        private uint GetOperatorID(uint moduleID)
        {
            int sameMIDCounter = 0;
            uint operatorID = 0;
            uint sameModOpID = 0;
            foreach (KeyValuePair<uint, uint> opIDMod in m_OpIDModuleIDMap)
            {
                if (opIDMod.Value == moduleID)
                {
                    sameModOpID = opIDMod.Key;
                    sameMIDCounter++;
                }
                // Scanning stops at the second match, since the count only needs to exceed one.
                if (sameMIDCounter>1)
                {
                    break;
                }
            }
            if (sameMIDCounter > 1)
            {
                operatorID = m_curSelectedOperatorID;
            }
            else
            {
                operatorID = sameModOpID;
            }
            return operatorID;
        }
        #endregion
    }
}
