/*
 * Finds connected devices through a ConnectionManager configured from qact.cfg, then either lists
 * the MSM diag devices by a "PhoneIndex_DeviceName" string or opens an RTC session on the device
 * whose string matches. GetAllConnectedDevices builds a new manager on every call. The caller
 * decides who owns it: the listing path disposes it before returning. The connect path disposes it
 * on every failure and hands it to the returned session on success. Names produced by
 * GetConnectedDeviceList are exactly the strings ConnectToDevice expects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;

namespace obviro.mm.avt.QACTUtility.API
{
    /// <summary>
    /// Main API class for providing QACTUtility features
    /// </summary>
    public class QACTUtilityAPI
    {
        /// <summary>
        /// Creates a fresh ConnectionManager that the caller must dispose or pass on; qact.cfg is
        /// looked up in the application base directory, not the working directory.
        /// </summary>
        static CMResult GetAllConnectedDevices(out ConnectionManager conMgr, out List<IConnectedDeviceInfo> lstConnectedDevices)
        {
            lstConnectedDevices = new List<IConnectedDeviceInfo>();
            conMgr = new ConnectionManager();
            string cfgFile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "qact.cfg");
            UtilityLib.ConfigManager.QACTConfigManager qactCfgMgr = UtilityLib.ConfigManager.QACTConfigManager.GetInstance(cfgFile, false);
            String strPluginDirectory = qactCfgMgr.ConnectionPluginConfig;
            return conMgr.GetConnectedDeviceList(strPluginDirectory, out lstConnectedDevices);
        }

        /// <summary>
        /// Gets the device names of the currently connected MSM devices
        /// </summary>
        /// <param name="lstDeviceNameList">The list of device names of the connected devices</param>
        /// <returns>API result</returns>
        public static QUResult GetConnectedDeviceList([Out] out List<string> lstDeviceNameList)
        {
            // The version of the assembly that holds BaseController names the log file set up
            // below.
            System.Version ver = System.Reflection.Assembly.GetAssembly(typeof(BaseController)).GetName().Version;
            InitializeLogger(ver);
            lstDeviceNameList = new List<string>();
            List<IConnectedDeviceInfo> lstConnectedDevices = null;
            ConnectionManager conMgr;
            CMResult result = GetAllConnectedDevices(out conMgr, out lstConnectedDevices);
            // Devices are read on full success, or on a warning that still returned at least one
            // device; any other outcome leaves the name list empty.
            if (result.Code == CMResult.CM_RESULT.CM_SUCCESS ||
                (result.Type == CMResult.CM_RESULT_TYPE.WARNING && lstConnectedDevices.Count > 0))
            {
                foreach (IConnectedDeviceInfo idevInfo in lstConnectedDevices)
                {
                    // Only diag MSM connections whose info really is MSMConnectedDeviceInfo are
                    // listed; phone index 1 with device name ABC gives "1_ABC".
                    if (idevInfo.ConnectionType == CONNECTION_TYPE.CT_DIAG_MSM)
                    {
                        if(idevInfo as MSMConnectedDeviceInfo != null)
                        {
                            MSMConnectedDeviceInfo conDevInfo = idevInfo as MSMConnectedDeviceInfo;
                            lstDeviceNameList.Add(conDevInfo.PhoneIndex + "_" + conDevInfo.DeviceName);
                        }
                    }
                }
            }
            // The manager was needed only for discovery, so it is released before either result is
            // built.
            conMgr.Dispose();
            // An empty list is reported as QU_NO_CONNECTION even when discovery itself succeeded.
            if (lstDeviceNameList.Count > 0)
            {
                return new QUResult(QUResult.QU_RESULT_TYPE.INFO, 
                    QUResult.QU_RESULT.QU_CMD_SUCCESS, 
                    "Found " + lstDeviceNameList.Count  + " connected device(s)");
            }
            else
            {
                return new QUResult(QUResult.QU_RESULT_TYPE.ERROR,
                   QUResult.QU_RESULT.QU_NO_CONNECTION,
                   "No MSM device types connected");
            }
        }

        static void InitializeLogger(System.Version assemblyVer)
        {
            string strDeviceName = string.Format("QACT_v{0}.{1}.{2}.{3}", assemblyVer.Major, assemblyVer.Minor, assemblyVer.Build, assemblyVer.MinorRevision);
            // Initialize and configure application-wide logger
            Diagnostics.Logging.LogLevels logLevel = Diagnostics.Logging.LogLevels.Debug;
            Diagnostics.Logging.ILogger logger = Diagnostics.Logging.Logger.Instance;
            string logDir = "QACTLogs";
            string appVersion = "v" + assemblyVer.Major + "." + assemblyVer.Minor + "." + assemblyVer.Build + "." + assemblyVer.MinorRevision;
            // Logs go under "QACTLogs" at debug level with every trace source level enabled.
            logger.InitializeLogger(logDir, strDeviceName, logLevel, System.Diagnostics.SourceLevels.All);
        }

        /// <summary>
        /// Connects to the RTC session in the device
        /// </summary>
        /// <param name="DeviceName">Device name of the target device</param>
        /// <param name="rtcSession">RTC session object which can be used for recording the RTC session</param>
        /// <returns>API result</returns>
        public static QUResult ConnectToDevice(string DeviceName, [Out] out IQACTRTCSession rtcSession)
        {
            // rtcSession stays null on every path except a successful connection.
            rtcSession = null;
            List<IConnectedDeviceInfo> lstConnectedDevices = null;
            ConnectionManager conMgr;
            CMResult result = GetAllConnectedDevices(out conMgr, out lstConnectedDevices);
            if (result.Code == CMResult.CM_RESULT.CM_SUCCESS ||
                (result.Type == CMResult.CM_RESULT_TYPE.WARNING && lstConnectedDevices.Count > 0))
            {
                foreach (IConnectedDeviceInfo idevInfo in lstConnectedDevices)
                {
                    if (idevInfo.ConnectionType == CONNECTION_TYPE.CT_DIAG_MSM)
                    {
                        if(idevInfo as MSMConnectedDeviceInfo != null)
                        {
                            MSMConnectedDeviceInfo conDevInfo = idevInfo as MSMConnectedDeviceInfo;
                            string strDeviceName = conDevInfo.PhoneIndex + "_" + conDevInfo.DeviceName;
                            // An exact, case-sensitive match against the same format
                            // GetConnectedDeviceList returns.
                            if (strDeviceName == DeviceName)
                            {
                                // The session takes over the manager here; on success it is not
                                // disposed in this method, and CloseSession on the session
                                // disposes it.
                                QACTRTCSession rtcSess = new QACTRTCSession(conMgr, conDevInfo);
                                QUResult connectionResult = rtcSess.ConnectToDevice();
                                if (connectionResult.Code != QUResult.QU_RESULT.QU_CMD_SUCCESS)
                                {
                                    // On a failed connection the manager is released and the
                                    // session's own result is passed back unchanged.
                                    conMgr.Dispose();
                                    conMgr = null;
                                    return connectionResult;
                                }
                                // The session is returned once connected; the first
                                // match wins and later devices are not checked.
                                rtcSession = rtcSess;
                                return new QUResult(QUResult.QU_RESULT_TYPE.INFO,
                                        QUResult.QU_RESULT.QU_CMD_SUCCESS,
                                        "Connected to the RTC session on device: " + DeviceName);
                            }
                        }
                    }
                }
                // Discovery worked but no MSM device carried the requested name.
                conMgr.Dispose();
                return new QUResult(QUResult.QU_RESULT_TYPE.ERROR,
                        QUResult.QU_RESULT.QU_NO_CONNECTION,
                        "No MSM device found with name: " + DeviceName);
            }
            else
            {
                // Discovery failed, or warned without returning any device.
                conMgr.Dispose();
                return new QUResult(QUResult.QU_RESULT_TYPE.ERROR,
                    QUResult.QU_RESULT.QU_NO_CONNECTION,
                    "No MSM device types connected");
            }
        }
    }

}
