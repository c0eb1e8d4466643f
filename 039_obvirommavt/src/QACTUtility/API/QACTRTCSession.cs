using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;

namespace obviro.mm.avt.QACTUtility.API
{
    /// <summary>
    ///  RTCSession object to provide API access for RTC ADSP calibration
    /// </summary>
    public class QACTRTCSession : IQACTRTCSession
    {
        /// <summary>
        /// Stays null until ConnectToDevice runs; every data call checks it first and returns
        /// QU_NO_CONNECTION while it is null.
        /// </summary>
        RTCController m_RTCController = null; /** RTC Controller Object */

        MSMConnectedDeviceInfo m_MSMConDevInfo = null; /** Connected device information */
        /// <summary>
        /// The connection manager that enumerated the devices is handed in and kept so it can be
        /// disposed when the session closes.
        /// </summary>
        ConnectionManager m_ConMgr = null; /**connection manager object */

        /// <summary>
        /// Constructor for RTCSession class
        /// </summary>
        internal QACTRTCSession(ConnectionManager conMgr, MSMConnectedDeviceInfo conDevInfo)
        {
            m_ConMgr = conMgr;
            m_MSMConDevInfo = conDevInfo;
        }

        /// <summary>
        /// Disconnects RTC session and releases all resources
        /// </summary>
        /// <returns></returns>
        public QUResult CloseSession()
        {
            // With a controller, the phone is disconnected, the manager is disposed and the method
            // returns success; without one, the manager is disposed on the branch below.
            if (m_RTCController != null)
            {
                m_RTCController.DisconnectFromPhone();
                m_RTCController = null;
                if (m_ConMgr != null)
                {
                    m_ConMgr.Dispose();
                    m_ConMgr = null;
                }
                return new QUResult(QUResult.QU_RESULT_TYPE.INFO, 
                    QUResult.QU_RESULT.QU_CMD_SUCCESS, 
                    "Closed RTC Session and Disconnected the device: " + m_MSMConDevInfo.DeviceName);
            }
            else if (m_ConMgr != null)
            {
                // Clearing the field after Dispose makes a second CloseSession skip this branch
                // instead of disposing twice.
                m_ConMgr.Dispose();
                m_ConMgr = null;
            }
            // Reached whenever no controller exists, including after the manager was just
            // disposed, so the caller gets a warning rather than an error.
            return new QUResult(QUResult.QU_RESULT_TYPE.WARNING,
                    QUResult.QU_RESULT.QU_NO_CONNECTION,
                    "No RTC Session found to disconnect");
        }

        /// <summary>
        /// Internal because only QACTUtilityAPI.ConnectToDevice creates sessions; the controller is
        /// created once and reused if this is called again.
        /// </summary>
        internal QUResult ConnectToDevice()
        {
            if (m_RTCController == null)
            {
                m_RTCController = new RTCController();
            }

            QACTRESULT result = m_RTCController.ConnectToPhone(m_MSMConDevInfo);
            if (result.Result == RESULT.SUCCESS)
            {
                return new QUResult(QUResult.QU_RESULT_TYPE.INFO,
                    QUResult.QU_RESULT.QU_CMD_SUCCESS,
                    "Connected to device: " + m_MSMConDevInfo.PhoneIndex + "_" + m_MSMConDevInfo.DeviceName);
            }
            else
            {
                return new QUResult(QUResult.QU_RESULT_TYPE.ERROR,
                    QUResult.QU_RESULT.QU_UNKNOWN_ERROR,
                    "Connected to device." + result.Message);
            }
        }

        /// <summary>
        /// Gets the active RTC session in ADSP
        /// </summary>
        /// <param name="strRTCSessionInfo">String populated with recorded session info</param>
        /// <returns></returns>
        public QUResult GetActiveADSPSessionInfo([Out] out string strRTCSessionInfo, RTC_INFO_FORMAT infoFormat)
        {
            string querySessionInfo;
            // RIF_XML selects the XML form of the session data; every other format value is passed
            // on as false.
            bool format = infoFormat == RTC_INFO_FORMAT.RIF_XML ? true : false;
            // m_RTCController is used here without the null check the data calls make, so this
            // should only be called after a successful connect.
            QACTRESULT queryResult = m_RTCController.GetRTCSessionData(out querySessionInfo, format);
            if (queryResult.Result == RESULT.SUCCESS)
            {
                strRTCSessionInfo = querySessionInfo;
                return new QUResult(QUResult.QU_RESULT_TYPE.INFO,
                    QUResult.QU_RESULT.QU_CMD_SUCCESS,
                    "Returned active RTC Session info");
            }
            else
            {
                // On failure the out string is null rather than empty.
                strRTCSessionInfo = null;
                return new QUResult(QUResult.QU_RESULT_TYPE.ERROR,
                    QUResult.QU_RESULT.QU_UNKNOWN_ERROR,
                    "Connected to device." + queryResult.Message);
            }
        }

        /// <summary>
        /// Gets ADSP AFECorrKeys data of the currently active use case in the ADSP
        /// </summary>
        /// <param name="ServiceID">ServiceID used for querying the data</param>
        /// <param name="COPPIDorPOPPID">COPPID or POPPID used for querying the data</param>
        /// <param name="MID">ModuleID used for querying the data</param>
        /// <param name="PID">ParamID used for querying the data</param>
        /// <param name="PIDData">Returned data will be populated inside this array</param>
        /// <returns>API result</returns>
        public QUResult GetADSPRTCData(uint ServiceID, uint COPPIDorPOPPID, uint MID, uint PID, out byte[] PIDData)
        {
            // Cleared first so every early return, including the no-connection case, leaves the
            // out array null.
            PIDData = null;
            if (m_RTCController == null)
                return new QUResult(QUResult.QU_RESULT_TYPE.ERROR,
                    QUResult.QU_RESULT.QU_NO_CONNECTION,
                    "No Connected RTC session found!!");

            // The keys identify one parameter of one module in the active use case. COPPIDorPOPPID
            // is always stored under the COPP index, whichever ID the caller passed.
            Dictionary<TABLE_INDEX, uint> dictRTCKeys = new Dictionary<TABLE_INDEX, uint>();
            dictRTCKeys.Add(TABLE_INDEX.AV_SERVICE_ID, ServiceID);
            dictRTCKeys.Add(TABLE_INDEX.AV_HANDLE_ID, COPPIDorPOPPID);
            dictRTCKeys.Add(TABLE_INDEX.MODULE, MID);
            dictRTCKeys.Add(TABLE_INDEX.PARAM, PID);
            // Filled in by GetDataRTC through ref; it is copied to the out parameter only on
            // success, so a failed query never exposes partial data.
            byte[] returnData = null;
            QACTRESULT queryResult = m_RTCController.GetDataRTC(RTC_MODULE_TYPE.AV,
                dictRTCKeys,
                ref returnData);
            if (queryResult.Result == RESULT.SUCCESS)
            {
                PIDData = returnData;
                return new QUResult(QUResult.QU_RESULT_TYPE.INFO,
                   QUResult.QU_RESULT.QU_CMD_SUCCESS,
                   "Returning queried data");
            }
            else
            {
                return new QUResult(QUResult.QU_RESULT_TYPE.ERROR,
                    QUResult.QU_RESULT.QU_CMD_FAILURE,
                    "Failed to query data\r\n" + queryResult.Message);
            }
        }

        /// <summary>
        /// Sets ADSP AFECorrKeys data of the currently active use case in the ADSP
        /// </summary>
        /// <param name="ServiceID">ServiceID used for setting the data</param>
        /// <param name="COPPIDorPOPPID">COPPID or POPPID used for setting the data</param>
        /// <param name="MID">ModuleID used for setting the data</param>
        /// <param name="PID">ParamID used for setting the data</param>
        /// <param name="PIDData">Data which needs to be set in the ADSP</param>
        /// <returns>API result</returns>
        public QUResult SetADSPRTCData(uint ServiceID, uint COPPIDorPOPPID, uint MID, uint PID, byte[] PIDData)
        {
            // Same guard as the getter: no controller means no connected session, and nothing is
            // sent to the device.
            if (m_RTCController == null)
                return new QUResult(QUResult.QU_RESULT_TYPE.ERROR,
                    QUResult.QU_RESULT.QU_NO_CONNECTION,
                    "No Connected RTC session found!!");

            // The key set must match the one used by GetADSPRTCData so a value written here is
            // read back from the same parameter.
            Dictionary<TABLE_INDEX, uint> dictRTCKeys = new Dictionary<TABLE_INDEX, uint>();
            dictRTCKeys.Add(TABLE_INDEX.AV_SERVICE_ID, ServiceID);
            dictRTCKeys.Add(TABLE_INDEX.AV_HANDLE_ID, COPPIDorPOPPID);
            dictRTCKeys.Add(TABLE_INDEX.MODULE, MID);
            dictRTCKeys.Add(TABLE_INDEX.PARAM, PID);
            // PIDData is passed through unchanged; its length and layout are whatever the target
            // parameter expects.
            QACTRESULT setResult = m_RTCController.SetDataRTC(RTC_MODULE_TYPE.AV,
                dictRTCKeys,
                PIDData);
            if (setResult.Result == RESULT.SUCCESS)
            {
                return new QUResult(QUResult.QU_RESULT_TYPE.INFO,
                   QUResult.QU_RESULT.QU_CMD_SUCCESS,
                   "Set data successfully");
            }
            else
            {
                return new QUResult(QUResult.QU_RESULT_TYPE.ERROR,
                    QUResult.QU_RESULT.QU_CMD_FAILURE,
                    "Failed to set data\r\n" + setResult.Message);
            }
        }

        /// <summary>
        /// Gets ADSP AFECorrKeys data of the currently active use case in the ADSP
        /// </summary>
        /// <param name="ServiceID">ServiceID used for querying the data</param>
        /// <param name="COPPIDorPOPPID">COPPID or POPPID used for querying the data</param>
        /// <param name="MID">ModuleID used for querying the data</param>
        /// <param name="IID">Instance ID of the module</param>
        /// <param name="PID">ParamID used for querying the data</param>
        /// <param name="PIDData">Returned data will be populated inside this array</param>
        /// <returns>API result</returns>
        public QUResult GetADSPRTCDataV2(uint ServiceID, uint COPPIDorPOPPID, uint MID, uint IID, uint PID, out byte[] PIDData)
        {
            // The V2 calls differ from the first pair only in also sending the module instance ID,
            // so one module type with several instances can be addressed.
            PIDData = null;
            if (m_RTCController == null)
                return new QUResult(QUResult.QU_RESULT_TYPE.ERROR, QUResult.QU_RESULT.QU_NO_CONNECTION, "No Connected RTC session found!!");

            Dictionary<TABLE_INDEX, uint> dictRTCKeys = new Dictionary<TABLE_INDEX, uint>();
            dictRTCKeys.Add(TABLE_INDEX.AV_SERVICE_ID, ServiceID);
            dictRTCKeys.Add(TABLE_INDEX.AV_HANDLE_ID, COPPIDorPOPPID);
            dictRTCKeys.Add(TABLE_INDEX.MODULE, MID);
            // IID is added between the module ID and param ID; a dictionary is keyed by
            // TABLE_INDEX, so the order of these Add calls does not change the lookup.
            dictRTCKeys.Add(TABLE_INDEX.INSTANCE, IID);
            dictRTCKeys.Add(TABLE_INDEX.PARAM, PID);
            byte[] returnData = null;
            QACTRESULT queryResult = m_RTCController.GetDataRTC(RTC_MODULE_TYPE.AV, dictRTCKeys, ref returnData);
            if (queryResult.Result == RESULT.SUCCESS)
            {
                PIDData = returnData;
                return new QUResult(QUResult.QU_RESULT_TYPE.INFO, QUResult.QU_RESULT.QU_CMD_SUCCESS, "Returning queried data");
            }
            else
            {
                return new QUResult(QUResult.QU_RESULT_TYPE.ERROR, QUResult.QU_RESULT.QU_CMD_FAILURE,
                    "Failed to query data\r\n" + queryResult.Message);
            }
        }

        /// <summary>
        /// Sets ADSP AFECorrKeys data of the currently active use case in the ADSP
        /// </summary>
        /// <param name="ServiceID">ServiceID used for setting the data</param>
        /// <param name="COPPIDorPOPPID">COPPID or POPPID used for setting the data</param>
        /// <param name="MID">ModuleID used for setting the data</param>
        /// <param name="IID">Instance ID of the module</param>
        /// <param name="PID">ParamID used for setting the data</param>
        /// <param name="PIDData">Data which needs to be set in the ADSP</param>
        /// <returns>API result</returns>
        public QUResult SetADSPRTCDataV2(uint ServiceID, uint COPPIDorPOPPID, uint MID, uint IID, uint PID, byte[] PIDData)
        {
            // Returns before building any keys when there is no connected session.
            if (m_RTCController == null)
                return new QUResult(QUResult.QU_RESULT_TYPE.ERROR, QUResult.QU_RESULT.QU_NO_CONNECTION, "No Connected RTC session found!!");

            Dictionary<TABLE_INDEX, uint> dictRTCKeys = new Dictionary<TABLE_INDEX, uint>();
            dictRTCKeys.Add(TABLE_INDEX.AV_SERVICE_ID, ServiceID);
            dictRTCKeys.Add(TABLE_INDEX.AV_HANDLE_ID, COPPIDorPOPPID);
            dictRTCKeys.Add(TABLE_INDEX.MODULE, MID);
            dictRTCKeys.Add(TABLE_INDEX.INSTANCE, IID);
            dictRTCKeys.Add(TABLE_INDEX.PARAM, PID);
            // Uses the same five keys as GetADSPRTCDataV2, so a set followed by a get reaches the
            // same instance parameter.
            QACTRESULT setResult = m_RTCController.SetDataRTC(RTC_MODULE_TYPE.AV, dictRTCKeys, PIDData);
            if (setResult.Result == RESULT.SUCCESS)
            {
                return new QUResult(QUResult.QU_RESULT_TYPE.INFO, QUResult.QU_RESULT.QU_CMD_SUCCESS,
                    "Set data successfully");
            }
            else
            {
                return new QUResult(QUResult.QU_RESULT_TYPE.ERROR, QUResult.QU_RESULT.QU_CMD_FAILURE,
                    "Failed to set data\r\n" + setResult.Message);
            }
        }
    }
}
