/*
 * Declares listing, connecting to, disconnecting from and reconnecting to phone targets, plus a
 * NotifyTargetDisconnect event.
 */
using System;
using obviro.mm.avt.QACT.ConnectionManager;




namespace obviro.mm.avt.QACT.Controller
{
    public interface ITargetConnect
    {
        event Action NotifyTargetDisconnect;

        QACTRESULT GetConnectedPhoneList(ref ConnectedTargetInfo connectedIndexNameMap);
        QACTRESULT ConnectToPhoneAsync(IConnectedDeviceInfo connectedDevInfo);
        QACTRESULT DisconnectFromPhone();
        QACTRESULT ReconnectToPhone(int index, bool isRTCActive);
    }
}
