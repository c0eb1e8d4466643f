/*
 * Adapts the online model reached through m_obpmModel.OnlineModelHandle to the online controller
 * interface: most methods forward a call to that handle and return its OBPMRESULT, and small
 * handlers re-raise the model's events as this controller's own events. The constructor subscribes
 * to the model's monitoring events (MCPS, heap, MIPS/memory, statistics, operators,
 * target-not-ready, connection-changed). A connection runs in stages: ConnectToDevice attaches
 * progress and completion handlers, the completion handler records the device name and status and
 * attaches disconnect and not-ready handlers, and a later disconnect notification detaches its own
 * handler and resets status. Close detaches handlers before calling the base Close. m_DeviceName
 * and the inherited m_status are the state these steps share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.QACT.ConnectionManager;
using com.obviro.mm.avt.qact.OBPMSessionManager;
using obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin;
using obviro.mm.avt.OBPM.Model;
using System.ComponentModel.Composition;
using obviro.mm.avt.OBPM.Controller;
using System.Windows;

using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using IModuleData = obviro.mm.avt.FeaturePlugin.IModuleData;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.OBPM.Controller
{
    /// <summary>
    /// Runs in CALMODE.CM_ONLINE with the connection type passed to the constructor; m_obpmModel,
    /// m_status and LOGTAG are inherited from BaseController.
    /// </summary>
    public class OnlineController : BaseController,IOnlineController
    {
        /// <summary>
        /// Device name from the last successful connect or reconnect; null until then. Only those
        /// two success paths write it, so it keeps its value after a disconnect.
        /// </summary>
        private string m_DeviceName;
        /// <summary>
        /// Subscriptions are made once per instance, at construction, so monitoring updates reach
        /// the forwarding handlers even before any connect.
        /// </summary>
        public OnlineController(CONNECTION_TYPE connectType)
            : base(CALMODE.CM_ONLINE,connectType)
        {
            m_obpmModel.OnlineModelHandle.OnOnlineModelEventUpdateMCPS += new DelegateOnlineModelUpdateMCPS(OnlineModelHandle_OnUpdateMCPS);
            m_obpmModel.OnlineModelHandle.OnOnlineModelEventUpdateHeap += new DelegateOnlineModelUpdateHeap(OnlineModelHandle_OnUpdateHeap);
            m_obpmModel.OnlineModelHandle.OnOnlineModelEventUpdateMIPSMemory += new DelegateOnlineModelUpdateMIPSMemory(OnlineModelHandle_OnUpdateMIPSMemory);
            m_obpmModel.OnlineModelHandle.OnOnlineModelEventUpdateStatistics += new DelegateOnlineModelUpdateStatistics(OnlineModelHandle_OnUpdateStatistics);
            m_obpmModel.OnlineModelHandle.OnOnlineModelEventUpdateOperators += new DelegateOnlineModelUpdateOperators(OnlineModelHandle_OnUpdateOperators);
            m_obpmModel.OnlineModelHandle.OnOnlineModelEventTargetNotReady += new DelegateOnlineModelTargetNotReady(OnlineModelHandle_TargetNotReady);
            m_obpmModel.OnlineModelHandle.OnOnlineModelEventConnChanged += new DelegateOnlineModelConnChanged(OnlineModelHandle_ConnectionChanged);
        }

        /// <summary>
        /// The map and list properties return whatever the model's matching properties return, with
        /// no checks or copying done here.
        /// </summary>
        public Dictionary<uint, uint> OPIDModuleIDMap
        {
            get { return m_obpmModel.OnlineModelHandle.OPIDModuleIDMap; }
        }

        public Dictionary<uint, structConnection> OPIDConnectionMap
        {
            get { return m_obpmModel.OnlineModelHandle.OPIDConnectionInfoMap; }
        }

        public Dictionary<uint, stPersistStoreIDs> OPIDUCIDMap
        {
            get { return m_obpmModel.OnlineModelHandle.OPIDUCIDMap; }
        }

        public Dictionary<uint, structTerminal> EPIDTermMap
        {
            get { return m_obpmModel.OnlineModelHandle.EPIDTermMap; }
        }

        public Dictionary<uint, com.obviro.mm.avt.qact.OBPMSessionManager.StatisticsData> OPIDStatisticsDataMap
        {
            get { return m_obpmModel.OnlineModelHandle.OPIDStatisticsDataMap; }
        }

        public List<uint> OPIDList
        {
            get
            {
                return m_obpmModel.OnlineModelHandle.OPIDList;
            }
        }

        /// <summary>
        /// ConnDevicename and SessionName both read m_DeviceName, so the session is named after the
        /// connected device.
        /// </summary>
        public string ConnDevicename
        {
            get { return m_DeviceName; }
        }

        public override string SessionName
        {
            get { return m_DeviceName; }
        }

        /// <summary>
        /// Raised from the disconnect and not-ready handlers after the model reports; both check
        /// for subscribers first.
        /// </summary>
        public event Action NotifyTargetDisconnect;
        public event Action NotifyTargetNotReady;
        public event EventHandler<ConnectionProgressEventArgs> OnOnlineConnectionProgressChanged;
        public event EventHandler<ConnectionCompleteEventArgs> OnOnlineConnectionComplete;
        /// <summary>
        /// Raised by the private forwarding handlers further down, with the model's arguments
        /// unchanged.
        /// </summary>
        public event DelegateOnlineContrUpdateMCPS OnOnlineContrUpdateMCPS;
        public event DelegateOnlineContrUpdateHeap OnOnlineContrUpdateHeap;
        public event DelegateOnlineContrUpdateMIPSMemory OnOnlineContrUpdateMIPSMemory;
        public event DelegateOnlineContrUpdateStatistics OnOnlineContrUpdateStatistics;
        public event DelegateOnlineContrUpdateOperators OnOnlineContrUpdateOperators;
        public event DelegateOnlineContrShowCapabilityView OnOnlineContrShowCapabilityView;
        public event DelegateOnlineContrTargetNotReady OnOnlineContrTargetNotReady;
        public event DelegateOnlineCntrConnChanged OnOnlineContrEventConnChanged;

        #region Interface methods
        /// <summary>
        /// The model fills targetInfo and supplies the result; any exception becomes a FAILURE
        /// result with ERROR_CODE.UNKOWN whose message starts with the exception text, and is
        /// logged with its stack trace.
        /// </summary>
        public OBPMRESULT GetConnectedDeviceList(ref ConnectedTargetInfo targetInfo)
        {
            OBPMRESULT res = new OBPMRESULT();
            try
            {
                res = m_obpmModel.OnlineModelHandle.GetConnectedDeviceList(ref targetInfo);
            }
            catch (Exception ex)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, ex.Message + "Error getting connected target info.\r\nPlease check logs for more information.");
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error getting connected target info.", ex.Message + "\r\n" + ex.StackTrace);
            }
            return res;
        }

        /// <summary>
        /// moduleIDs is set to an empty list first, so callers get a non-null list even when the
        /// model call throws; otherwise it holds the model's output. Subscribers learn the final
        /// outcome separately, through OnOnlineConnectionComplete, when the model raises its
        /// completion event.
        /// </summary>
        public OBPMRESULT ConnectToDevice(IConnectedDeviceInfo connectedDevInfo,out List<uint>  moduleIDs)
        {
            moduleIDs = new List<uint>();
            OBPMRESULT res = new OBPMRESULT();
            try
            {
                // Both handlers are attached on every call, before the model connects, so progress
                // and completion raised during the connection are caught. The completion handler
                // removes both subscriptions.
                m_obpmModel.OnlineModelHandle.OnOnlineConnectionProgressChanged += new DelegateOnlineConnectionProgressMessage(OnlineModelHandle_OnOnlineConnectionProgressChanged);
                m_obpmModel.OnlineModelHandle.OnOnlineConnectionComplete += new DelegateOnlineConnectionComplete(OnlineModelHandle_OnOnlineConnectionComplete);
                res = m_obpmModel.OnlineModelHandle.ConnectToDevice(connectedDevInfo,out moduleIDs);
            }
            catch (Exception ex)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, ex.Message + "Error connecting to target.\r\nPlease check logs for more information.");
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error connecting to target.", ex.Message + "\r\n" + ex.StackTrace);
            }
            return res;
        }

        /// <summary>
        /// On SUCCESS it stores the device name, sets TARGET_CONNECT and subscribes to the
        /// disconnect and not-ready notifications; any other result sets STATUS.NONE and leaves
        /// those unsubscribed. Exceptions are logged and not rethrown, so they do not travel back
        /// into the model's event raise.
        /// </summary>
        private void OnlineModelHandle_OnOnlineConnectionComplete(ConnectToDeviceParams connectionParams)
        {
            try
            {
                if (connectionParams.ConnectionResult.Result == RESULT.SUCCESS)
                {
                    m_DeviceName = connectionParams.DeviceName;
                    m_status = STATUS.TARGET_CONNECT;
                    m_obpmModel.OnlineModelHandle.NotifyTargetDisconnect += new Action(OnlineModelHandle_NotifyTargetDisconnect);
                    m_obpmModel.OnlineModelHandle.NotifyTargetNotReady += new Action(OnlineModelHandle_NotifyTargetNotReady);
                }
                else
                {
                    m_status = STATUS.NONE;
                }
                // Both the progress and completion handlers attached in ConnectToDevice are
                // detached here, so each ConnectToDevice call reports completion once.
                m_obpmModel.OnlineModelHandle.OnOnlineConnectionProgressChanged -= new DelegateOnlineConnectionProgressMessage(OnlineModelHandle_OnOnlineConnectionProgressChanged);
                m_obpmModel.OnlineModelHandle.OnOnlineConnectionComplete -= new DelegateOnlineConnectionComplete(OnlineModelHandle_OnOnlineConnectionComplete);
                // Raised after the name and status are updated, so subscribers reading SessionName
                // or status see the new values. There is no subscriber check; with no subscriber
                // the resulting exception lands in the catch below and is logged.
                OnOnlineConnectionComplete(this, new ConnectionCompleteEventArgs(connectionParams));
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, "Error in Connection" + e.ToString());
            }
        }

        /// <summary>
        /// Wraps the model's status string in ConnectionProgressEventArgs; with no subscriber the
        /// message is dropped.
        /// </summary>
        private void OnlineModelHandle_OnOnlineConnectionProgressChanged(string strStatusMessage)
        {
            if (OnOnlineConnectionProgressChanged != null)
            {
                ConnectionProgressEventArgs progEventMsg = new ConnectionProgressEventArgs(strStatusMessage);
                OnOnlineConnectionProgressChanged(this, progEventMsg);
            }
        }

        /// <summary>
        /// Removes itself first, so one disconnect is reported once per connect; the next
        /// successful connect or reconnect subscribes again. The not-ready subscription is left in
        /// place here.
        /// </summary>
        private void OnlineModelHandle_NotifyTargetDisconnect()
        {
            m_obpmModel.OnlineModelHandle.NotifyTargetDisconnect -= new Action(OnlineModelHandle_NotifyTargetDisconnect);
            m_status = STATUS.NONE;
            if (NotifyTargetDisconnect != null)
            {
                NotifyTargetDisconnect();
            }
        }

        /// <summary>
        /// This is the parameterless notification; the bool-carrying OnOnlineContrTargetNotReady is
        /// forwarded separately by OnlineModelHandle_TargetNotReady.
        /// </summary>
        private void OnlineModelHandle_NotifyTargetNotReady()
        {
            if (NotifyTargetNotReady != null)
            {
                NotifyTargetNotReady();
            }
        }

        /// <summary>
        /// Subscribed in the constructor and detached in Close.
        /// </summary>
        private void OnlineModelHandle_ConnectionChanged()
        {
            if (OnOnlineContrEventConnChanged != null)
            {
                OnOnlineContrEventConnChanged();
            }
        }

        /// <summary>
        /// No try/catch here, unlike connect and reconnect, so exceptions from the model reach the
        /// caller. m_status is not changed here; it becomes NONE when the model raises the
        /// disconnect notification.
        /// </summary>
        public OBPMRESULT DisconnectFromDevice()
        {
            OBPMRESULT res = new OBPMRESULT();
            res = m_obpmModel.OnlineModelHandle.DisconnectFromDevice();
            return res;
        }

        /// <summary>
        /// The model resolves index and fills the device name. On SUCCESS this does the same
        /// bookkeeping as the connection-complete handler, but inline and without raising
        /// OnOnlineConnectionComplete; a failed result leaves status and name unchanged.
        /// </summary>
        public OBPMRESULT ReconnectToDevice(int index, bool isRTCActive)
        {
            OBPMRESULT res = new OBPMRESULT();
            try
            {
                // Starts empty and receives whatever the model writes through the ref parameter.
                string strDeviceName = "";
                res = m_obpmModel.OnlineModelHandle.ReconnectToDevice(index, ref strDeviceName);
                if (res.Result == RESULT.SUCCESS)
                {
                    m_status = STATUS.TARGET_CONNECT;
                    m_DeviceName = strDeviceName;
                    m_obpmModel.OnlineModelHandle.NotifyTargetDisconnect += new Action(OnlineModelHandle_NotifyTargetDisconnect);
                    m_obpmModel.OnlineModelHandle.NotifyTargetNotReady += new Action(OnlineModelHandle_NotifyTargetNotReady);
                }
            }
            catch (Exception ex)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, ex.Message + "Error reconnecting to target.\r\nPlease check logs for more information.");
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error reconnecting to target.", ex.Message + "\r\n" + ex.StackTrace);
            }
            return res;
        }

        /// <summary>
        /// Close detaches the handlers the constructor and connect steps attached before the base
        /// class closes. The MCPS and heap handlers attached in the constructor are not detached
        /// here; the connection-complete handler detaches itself when it runs.
        /// </summary>
        public override OBPMRESULT Close()
        {
            // Delegate removal matches by target and method, so the newly created delegates here
            // remove the ones added earlier.
            m_obpmModel.OnlineModelHandle.NotifyTargetDisconnect -= new Action(OnlineModelHandle_NotifyTargetDisconnect);
            m_obpmModel.OnlineModelHandle.NotifyTargetNotReady -= new Action(OnlineModelHandle_NotifyTargetNotReady);
            m_obpmModel.OnlineModelHandle.OnOnlineModelEventUpdateMIPSMemory -= new DelegateOnlineModelUpdateMIPSMemory(OnlineModelHandle_OnUpdateMIPSMemory);
            m_obpmModel.OnlineModelHandle.OnOnlineModelEventUpdateStatistics -= new DelegateOnlineModelUpdateStatistics(OnlineModelHandle_OnUpdateStatistics);
            m_obpmModel.OnlineModelHandle.OnOnlineModelEventUpdateOperators -= new DelegateOnlineModelUpdateOperators(OnlineModelHandle_OnUpdateOperators);
            m_obpmModel.OnlineModelHandle.OnOnlineModelEventTargetNotReady -= new DelegateOnlineModelTargetNotReady(OnlineModelHandle_TargetNotReady);
            m_obpmModel.OnlineModelHandle.OnOnlineModelEventConnChanged -= new DelegateOnlineModelConnChanged(OnlineModelHandle_ConnectionChanged);
            return base.Close();
        }

        /// <summary>
        /// The RTC reads guard on m_obpmModel: with no model, out values stay at their defaults
        /// (null, UCID 0) and a newly constructed OBPMRESULT is returned.
        /// </summary>
        public OBPMRESULT GetModuleListRTC(out IList<IModuleInfo>  moduleList)
        {            
            moduleList = null;
            OBPMRESULT objRes = new OBPMRESULT();
            if (m_obpmModel != null)
            {
                objRes = m_obpmModel.OnlineModelHandle.GetModuleListRTC(out moduleList);
            }
            return objRes;
        }

        public OBPMRESULT GetModelListRTC(List<uint> moduleIds, out Dictionary<uint, string> moduleIdNames)
        {
            moduleIdNames = null;
            OBPMRESULT objRes = new OBPMRESULT();
            if (m_obpmModel != null)
            {
                objRes = m_obpmModel.OnlineModelHandle.GetModelListRTC(moduleIds, out moduleIdNames);
            }
            return objRes;
        }

        public OBPMRESULT ReadCapabilityInfoRTC(uint moduleID,out CapabilityData capabilityInfo,out uint UCID)
        {
            capabilityInfo = null ;
            UCID = 0 ;
            OBPMRESULT objRes = new OBPMRESULT();
            if (m_obpmModel != null)
            {
                objRes = m_obpmModel.OnlineModelHandle.ReadCapabilityInfoRTC(moduleID, out capabilityInfo,out UCID);
            }
            return objRes;
        }

        /// <summary>
        /// Function to get the Running modules information from Kymera
        /// </summary>
        /// <param name="opIDModuleIDMap">Map containing Operator ID to Module ID</param>
        /// <returns></returns>
        public OBPMRESULT GetModelListInfo(Dictionary<uint, uint> opIDModuleIDMap, out List<ModuleItemInfo> modulesInfolist)
        {
            // modulesInfolist stays null when there is no model.
            modulesInfolist = null;
            OBPMRESULT objRes = new OBPMRESULT();
            if (m_obpmModel != null)
            {
                objRes = m_obpmModel.OnlineModelHandle.GetModelListInfo(opIDModuleIDMap, out modulesInfolist);
            }
            return objRes;
        }

        /// <summary>
        /// Unlike the guarded methods, this and the next few calls use m_obpmModel without a null
        /// check. The trailing true is passed to the model unchanged.
        /// </summary>
        public OBPMRESULT GetCalibrationDataRTC(uint moduleID, CALIBDATATYPE calReadType, out IModuleData pidModuleData)
        {
            OBPMRESULT objRes = new OBPMRESULT();
            objRes = m_obpmModel.OnlineModelHandle.GetCalibrationDataRTC(moduleID, calReadType, out pidModuleData,true);
            return objRes;
        }

        /// <summary>
        /// Same shape as GetCalibrationDataRTC but through the model's GetCalibrationData, which
        /// takes no fourth argument.
        /// </summary>
        public OBPMRESULT GetCalibrationData(uint moduleID, CALIBDATATYPE calReadType,out IModuleData pidModuleData)
        {
            OBPMRESULT objRes = new OBPMRESULT();
            objRes = m_obpmModel.OnlineModelHandle.GetCalibrationData(moduleID, calReadType, out pidModuleData);            
            return objRes;
        }

        /// <summary>
        /// The model fills PID_StatDataMap; its byte arrays are passed on without parsing here.
        /// </summary>
        public OBPMRESULT GetStatistics(uint moduleID, out Dictionary<uint, byte[]> PID_StatDataMap)
        {
            OBPMRESULT objRes = new OBPMRESULT();
            objRes = m_obpmModel.OnlineModelHandle.GetStatistics(moduleID, out PID_StatDataMap);
            return objRes;
        }

        public OBPMRESULT SetCalibrationDataRTC(uint moduleID, IModuleData pidModuleData)
        {
            OBPMRESULT objRes = new OBPMRESULT();
            objRes = m_obpmModel.OnlineModelHandle.SetCalibrationDataRTC(moduleID, pidModuleData);
            return objRes;
        }        

        /// <summary>
        /// listCmdValues goes to the model's list overload of SendCtrlMsgCommand;
        /// SendOverrideCtrlCommand uses the string overload.
        /// </summary>
        public OBPMRESULT SendCtrlMsgCommand(uint moduleID, List<uint> listCmdValues)
        {
            OBPMRESULT objRes = new OBPMRESULT();
            objRes = m_obpmModel.OnlineModelHandle.SendCtrlMsgCommand(moduleID, listCmdValues);
            return objRes;
        }

        /// <summary>
        /// The show and monitor toggles return nothing; with no model they do nothing.
        /// </summary>
        public void ShowMemoryUsage(bool bShow)
        {
            if (m_obpmModel != null)
            {
                m_obpmModel.OnlineModelHandle.ShowMemoryUsage(bShow);
            }
        }

        public void ShowMIPS(bool bShow)
        {
            if (m_obpmModel != null)
            {
                m_obpmModel.OnlineModelHandle.ShowMIPS(bShow);
            }
        }

        public void MonitorStatistics(bool bMonitorStat)
        {
            if (m_obpmModel != null)
            {
                m_obpmModel.OnlineModelHandle.MonitorStatistics(bMonitorStat);
            }
        }

        /// <summary>
        /// Reports false when there is no model.
        /// </summary>
        public bool GetMonitorStatisticStatus()
        {
            bool monitorStatus = false;
            if (m_obpmModel != null)
            {
                monitorStatus = m_obpmModel.OnlineModelHandle.GetMonitorStatisticStatus();
            }
            return monitorStatus;
        }

        /// <summary>
        /// Takes no argument; the refresh rate applied is chosen inside the model.
        /// </summary>
        public void SetMonitoringRefreshRate()
        {
            if (m_obpmModel != null)
            {
                m_obpmModel.OnlineModelHandle.SetMonitoringRefreshRate();
            }
        }

        public void StartMonitorDSP()
        {
            if (m_obpmModel != null)
            {
                m_obpmModel.OnlineModelHandle.StartMonitorDSP();
            }
        }

        public OBPMRESULT ShowMemoryCommands()
        {
            OBPMRESULT res = new OBPMRESULT();
            if (m_obpmModel != null)
            {
                res = m_obpmModel.OnlineModelHandle.ShowMemoryCommands();
            }
            return res;
        }
        #endregion

        #region Private functions
        /// <summary>
        /// Each private handler below passes the model's arguments through unchanged to the
        /// matching controller event.
        /// </summary>
        private void OnlineModelHandle_OnUpdateMCPS(double mcps, double free)
        {            
            OnOnlineContrUpdateMCPS(mcps, free);
        }

        /// <summary>
        /// All six integers are passed on in the order received.
        /// </summary>
        private  void OnlineModelHandle_OnUpdateHeap(int hCur, int hSize, int hMin, int pCur, int pSize, int pMin)
        {
            OnOnlineContrUpdateHeap(hCur, hSize, hMin, pCur, pSize, pMin);
        }

        private void OnlineModelHandle_OnUpdateMIPSMemory(string strMIPSMemory)
        {            
            OnOnlineContrUpdateMIPSMemory(strMIPSMemory);
        }

        private void OnlineModelHandle_OnUpdateStatistics(uint statInterfaceID, byte[] statDat)
        {            
            OnOnlineContrUpdateStatistics(statInterfaceID, statDat);
        }

        /// <summary>
        /// Both out maps come straight from the model; there is no null check on m_obpmModel here.
        /// </summary>
        public OBPMRESULT GetOverrideCtrlStringInfo(uint moduleID, out Dictionary<string, Dictionary<string, ushort>> ctrlStringsValueMap, out Dictionary<string, ushort> StatsymBolValueMap)
        {
            OBPMRESULT res = m_obpmModel.OnlineModelHandle.GetOverrideCtrlStringInfo(moduleID,out ctrlStringsValueMap, out StatsymBolValueMap);
            return res;
        }
        /// <summary>
        /// The added items and the deleted map are passed on as received.
        /// </summary>
        private void OnlineModelHandle_OnUpdateOperators(List<ModuleItemInfo> addmodulesItems, Dictionary<uint, uint> deleteOpModuleMap)
        {          
            OnOnlineContrUpdateOperators(addmodulesItems, deleteOpModuleMap);
        }

        private void OnlineModelHandle_TargetNotReady(bool bReady)
        {            
            OnOnlineContrTargetNotReady(bReady);
        }
        /// <summary>
        /// KymeraDeviceInfo stays null when there is no model.
        /// </summary>
        public OBPMRESULT ReadDeviceInfo(out KymeraDeviceInfo KymeraDeviceInfo)
        {
            KymeraDeviceInfo = null;
            OBPMRESULT objRes = new OBPMRESULT();
            if (m_obpmModel != null)
            {
                objRes = m_obpmModel.OnlineModelHandle.ReadDeviceInfo(out KymeraDeviceInfo);
            }
            return objRes;
        }

        /// <summary>
        /// moduleID is a ushort here and in WritePersistence, while most other methods take uint.
        /// </summary>
        public OBPMRESULT ReadPersistence(ushort moduleID, bool bUpdateDSPCurrent)
        {
            OBPMRESULT objRes = new OBPMRESULT();
            if (m_obpmModel != null)
            {
                objRes = m_obpmModel.OnlineModelHandle.ReadPersistence(moduleID, bUpdateDSPCurrent);
            }
            return objRes;
        }

        public OBPMRESULT WritePersistence(ushort moduleID, bool bWriteAllParam)
        {
           OBPMRESULT objRes = new OBPMRESULT();
            if (m_obpmModel != null)
            {
                objRes = m_obpmModel.OnlineModelHandle.WritePersistence(moduleID, bWriteAllParam);
            }
            return objRes;
        }

        public OBPMRESULT WritePersistenceAllOperators()
        {
            OBPMRESULT objRes = new OBPMRESULT();
            if (m_obpmModel != null)
            {
                objRes = m_obpmModel.OnlineModelHandle.WritePersistenceAllOperators();
            }
            return objRes;
        }

        /// <summary>
        /// strMIPS, and strMemory below, default to empty strings rather than null when there is no
        /// model.
        /// </summary>
        public OBPMRESULT GetMIPS(uint moduleID, out string strMIPS)
        {
            strMIPS = ""; 
            OBPMRESULT objRes = new OBPMRESULT();
            if (m_obpmModel != null)
            {
                objRes = m_obpmModel.OnlineModelHandle.GetMIPS(moduleID, out strMIPS);
            }
            return objRes;
        }

        public OBPMRESULT ReadMemoryUsage(out string strMemory)
        {
            strMemory = "";
            OBPMRESULT objRes = new OBPMRESULT();
            if (m_obpmModel != null)
            {
                objRes = m_obpmModel.OnlineModelHandle.ReadMemoryUsage(out strMemory);
            }
            return objRes;
        }

        /// <summary>
        /// Only raises OnOnlineContrShowCapabilityView with the id string; the returned result is a
        /// new OBPMRESULT, not derived from any handling.
        /// </summary>
        public OBPMRESULT ShowCapabilityView(string stroperatorID)
        {
            OBPMRESULT res = new OBPMRESULT();
            OnOnlineContrShowCapabilityView(stroperatorID);
            return res;
        }

        /// <summary>
        /// Calls the model's three-argument SendCtrlMsgCommand and returns a newly created
        /// OBPMRESULT rather than anything from the model call.
        /// </summary>
        public OBPMRESULT SendOverrideCtrlCommand(uint moduleID, string ctrlSymbol, string ctrlCmd)
        {
            OBPMRESULT res = new OBPMRESULT();
            m_obpmModel.OnlineModelHandle.SendCtrlMsgCommand(moduleID, ctrlSymbol, ctrlCmd);
            return res;
        }
        #endregion

        /// <summary>
        /// SwitchOperator and GetCurOperatorID go straight to the model with no null guard.
        /// </summary>
        public void SwitchOperator(uint operatorID)
        {
            m_obpmModel.OnlineModelHandle.SwitchOperator(operatorID);
        }

        public uint GetCurOperatorID()
        {
            uint retval = 0;
            // The initial 0 is replaced by the model's value whenever the call returns.
            retval = m_obpmModel.OnlineModelHandle.GetCurOperatorID();
            return retval;
        }
    }
}
