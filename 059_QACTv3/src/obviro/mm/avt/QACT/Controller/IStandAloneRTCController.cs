/*
 * Declares real-time calibration directly against a phone: connect, disconnect, read session data,
 * and get or set module data keyed by table indices. Without an access modifier the interface is
 * internal to its assembly.
 */
using System.Collections.Generic;
using obviro.mm.avt.QACT.ConnectionManager;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

using com.obviro.mm.avt.qact.QACTSessionManagerNS;

namespace obviro.mm.avt.QACT.Controller
{
    interface IStandAloneRTCController
    {
        QACTRESULT ConnectToPhone(IConnectedDeviceInfo connectTodDevice);
        QACTRESULT DisconnectFromPhone();
        /// <summary>
        /// isXMLFormat defaults to false when omitted.
        /// </summary>
        QACTRESULT GetRTCSessionData(out string strSessionData, bool isXMLFormat = false);
        QACTRESULT GetDataRTC(RTC_MODULE_TYPE moduleType, Dictionary<TABLE_INDEX, uint> IDMap, ref byte[] payload);
        QACTRESULT SetDataRTC(RTC_MODULE_TYPE moduleType, Dictionary<TABLE_INDEX, uint> IDMap, byte[] payload);
    }
}
