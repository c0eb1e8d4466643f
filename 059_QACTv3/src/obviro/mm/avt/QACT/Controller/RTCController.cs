using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using obviro.mm.avt.QACT;
using obviro.mm.avt.QACT.ConnectionManager;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.QACT.Controller
{
    /// <summary>
    /// This class implements all the operations which are required to
    /// be performed in standalone RTC state.
    /// </summary>
    public class RTCController : BaseController, IStandAloneRTCController
    {
        /// <summary>
        /// Constructor.
        /// Gets called when the application runs the RTCController parameter-less constructor.
        /// </summary>
        public RTCController()
            : base(CALMODE.CM_RTCONLY, CONNECTION_TYPE.CT_DIAG_MSM)
        {

        }

        #region QACT to connection plugin commands

        /// <summary>
        /// connect to phone.
        /// </summary>
        /// <param name="connectTodDevice">The Device Info to which to connect to</param>
        /// <returns>0 if success, non 0 number if not success</returns>
        public QACTRESULT ConnectToPhone(IConnectedDeviceInfo connectTodDevice)
        {
            // Starts as a default result so the catch block has an object to mark as failed when
            // the model call throws before assigning.
            QACTRESULT result = new QACTRESULT();
            try
            {
                //Call the model, to call the connection plugin.
                result = m_qactModel.RTCModelHandle.ConnectToPhone(connectTodDevice);
            }
            catch (Exception ex)
            {
                // Exceptions are turned into a FAILURE result instead of being rethrown, so
                // callers only need to check the returned QACTRESULT.
                result.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN,
                    ex.Message + "Error connecting to target.\r\nPlease check logs for more information.");
                // The stack trace goes to the log only; the user-facing message gets the exception
                // text plus a hint to check the logs.
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG,
                    "Error connecting to target.", ex.Message + "\r\n" + ex.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Disconnect from Phone
        /// </summary>
        /// <returns>QACTRESULT in case of success or failure</returns>
        public QACTRESULT DisconnectFromPhone()
        {
            // Unlike connect, exceptions from the model are not caught here and reach the caller.
            return m_qactModel.RTCModelHandle.DisconnectFromPhone();
        }

        /// <summary>
        /// Gets the RTC data from RTC.
        /// Only Works if RTC is connected.
        /// </summary>
        /// <param name="strSessionData">The RTC data will be returned in this</param>
        /// <param name="isXMLFormat">A flag; if true, RTC would return the AFE device config in XMl format.</param>
        /// <returns>QACTRESULT appropriately</returns>
        public QACTRESULT GetRTCSessionData(out string strSessionData, bool isXMLFormat = false)
        {
            QACTRESULT result = new QACTRESULT();
            // Assigned before the try so the out parameter holds an empty string, not null, when
            // the model call throws.
            strSessionData = "";
            try
            {
                // The model fills the string through ref, so on failure it may still hold the
                // empty default or partial data.
                result = m_qactModel.RTCModelHandle.GetRTCInfo(ref strSessionData, isXMLFormat);
            }
            catch (Exception ex)
            {
                // Same failure handling as ConnectToPhone: FAILURE result with message, details in
                // the log.
                result.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN,
                    ex.Message + "Error getting RTC info.\r\nPlease check logs for more information.");
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG,
                    "Error getting RTC info.", ex.Message + "\r\n" + ex.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Gets calibration info for given module, as defined IDMap 
        /// from ACDB Loader
        /// </summary>
        /// <param name="moduleType">RTC Idle module type being queried</param>
        /// <param name="IDMap">Dictionary of ACDB index to corresponding ID values
        /// that would uniquely identify given module</param>
        /// <param name="payload">Buffer containing required calibration data</param>
        /// <returns>Action Result</returns>
        public QACTRESULT GetDataRTC(RTC_MODULE_TYPE moduleType, Dictionary<TABLE_INDEX, uint> IDMap, ref byte[] payload)
        {
            // Passed straight through without a try/catch, so model exceptions reach the caller;
            // the model may replace payload through ref.
            return m_qactModel.RTCModelHandle.GetDataRTC(moduleType, IDMap, ref payload);
        }

        /// <summary>
        /// Sets RTCIdle data for given module, as defined in 
        /// IDMap from ACDB Loader
        /// </summary>
        /// <param name="moduleType">RTC Idle module type being set</param>
        /// <param name="IDMap">Dictionary of ACDB index to corresponding ID values
        /// that would uniquely identify given module</param>
        /// <param name="payload">Buffer containing required calibration data</param>
        /// <returns>Action Result</returns>
        public QACTRESULT SetDataRTC(RTC_MODULE_TYPE moduleType, Dictionary<TABLE_INDEX, uint> IDMap, byte[] payload)
        {
            // Direct pass-through; exceptions from the model are not caught here.
            return m_qactModel.RTCModelHandle.SetDataRTC(moduleType, IDMap, payload);
        }
        #endregion
    }
}
