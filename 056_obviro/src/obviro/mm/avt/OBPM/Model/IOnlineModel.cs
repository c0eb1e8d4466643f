using System.Collections.Generic;
using obviro.mm.avt.OBPM.Controller;
using obviro.mm.avt.QACT.ConnectionManager;

namespace obviro.mm.avt.OBPM.Model
{
    // Abstract Interface of Online mode.
    public interface IOnlineModel
    {
        // Event handler for notifying if Target gets disconnected.
        event System.Action NotifyTargetDisconnect;

        // Event handler for notifying if Target is not ready.
        event System.Action NotifyTargetNotReady;

        // Event handler for notifying progress of online connection
        event DelegateOnlineConnectionProgressMessage OnOnlineConnectionProgressChanged;

        //Event handler for notification of sucessful completion of connection to net made by one of the device connection managers.
        event DelegateOnlineConnectionComplete OnOnlineConnectionComplete;

        /// <summary>
        /// Online model operations mirror the controller's connect and data APIs.
        /// </summary>
        OBPMRESULT GetConnectedDeviceList(ref ConnectedTargetInfo targetInfo);
        OBPMRESULT DisconnectFromDevice();
        OBPMRESULT ConnectToDevice(IConnectedDeviceInfo connectedDevInfo, out List<uint> mouduleIds);
        /// <summary>
        /// Takes the index of a connected target and returns the device name through the ref
        /// string.
        /// </summary>
        OBPMRESULT ReconnectToDevice(int indexOfConnectedTargets, ref string strDeviceName);

        OBPMRESULT ReadTerminalInfo(uint moduleID, out List<string> listInputTerminals, out List<string> listOutputTerminals);

        void SwitchOperator(uint operatorID);
        uint GetCurOperatorID();

        OBPMRESULT ReadCapabilityInfoRTC(uint moduleID, out com.obviro.mm.avt.qact.OBPMSessionManager.CapabilityData capabilityInfo, out uint UCID);
        OBPMRESULT GetModelListInfo(Dictionary<uint, uint> opIDModuleIDMap, out List<ModuleItemInfo> modulesInfolist);
    }
}
