/*
 * Target connection contract: list connected devices, connect and get module IDs back, disconnect,
 * reconnect by index, and raise parameterless disconnect and not-ready notifications.
 */
using System.Collections.Generic;
using obviro.mm.avt.QACT.ConnectionManager;

namespace obviro.mm.avt.OBPM.Controller
{
    // Interface for Target connection related APIs.
    public interface ITargetConnect
    {
        event System.Action NotifyTargetDisconnect;
        event System.Action NotifyTargetNotReady;

        /// <summary>
        /// Because the parameter is ref, the caller supplies the object and the method may fill or
        /// replace it.
        /// </summary>
        OBPMRESULT GetConnectedDeviceList(ref ConnectedTargetInfo connectedIndexNameMap);
        OBPMRESULT ConnectToDevice(IConnectedDeviceInfo connectedDevInfo, out List<uint> moduleID);

        OBPMRESULT DisconnectFromDevice();
        OBPMRESULT ReconnectToDevice(int index, bool isRTCActive);
    }
}
