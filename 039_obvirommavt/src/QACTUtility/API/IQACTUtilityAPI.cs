using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Linq;

namespace obviro.mm.avt.QACTUtility.API
{
    /// <summary>
    /// Selects the text layout that GetActiveADSPSessionInfo returns.
    /// </summary>
    public enum RTC_INFO_FORMAT
    {
        RIF_ASCII,
        RIF_XML,
    }

    /// <summary>
    /// A fixed GUID gives COM clients a stable interface identity, so it must not change once
    /// published.
    /// </summary>
    [GuidAttribute("55237365-20AC-44A0-8AA4-A5C289452E31")]
    public interface IQACTRTCSession
    {
        QUResult GetActiveADSPSessionInfo(out string strRTCSessionInfo, RTC_INFO_FORMAT infoFormat);
        QUResult GetADSPRTCData(UInt32 ServiceID, UInt32 COPPIDorPOPPID, UInt32 MID, UInt32 PID, out byte[] PIDData); 
        QUResult SetADSPRTCData(UInt32 ServiceID, UInt32 COPPIDorPOPPID, UInt32 MID, UInt32 PID, byte[] PIDData);
        /// <summary>
        /// The V2 calls add the module instance ID (IID) between MID and PID. The V1 calls take no
        /// IID.
        /// </summary>
        QUResult GetADSPRTCDataV2(UInt32 ServiceID, UInt32 COPPIDorPOPPID, UInt32 MID, UInt32 IID, UInt32 PID, out byte[] PIDData); 
        QUResult SetADSPRTCDataV2(UInt32 ServiceID, UInt32 COPPIDorPOPPID, UInt32 MID, UInt32 IID, UInt32 PID, byte[] PIDData);
        /// <summary>
        /// Ends the session that ConnectToDevice returned.
        /// </summary>
        QUResult CloseSession();
    }
    public interface IQACTUtilityAPI
    {
        /// <summary>
        /// lstDeviceNameList list of device names which are currently connected.
        /// </summary>
        QUResult GetConnectedDeviceList(out List<string> lstDeviceNameList);

        /// <summary>        
        /// strDeviceName -device name obtained from GetConnectedDeviceList function.
        /// rtcSession - object of QACTRTCSession. This object will updated if connection succeeds else will be null
        /// QUResult - success (QUResult.Value = 0) if connection succeeds, else tells the reason.
        /// </summary>
        QUResult ConnectToDevice(string DeviceName, out IQACTRTCSession rtcSession);
        
    }
}
