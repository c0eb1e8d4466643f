/*
 * Declares the operations a device designer host exposes for adding, deleting and editing devices
 * and for setting module associations, each reporting success as a bool and giving back an error
 * message through an out parameter.
 */
using System;
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;


namespace obviro.mm.avt.ObteRa.Designers.DeviceDesigners.WHSDeviceDesignerNS
{
    public interface IWHSDeviceDesignerHost
    {
        bool AddDevice(DeviceProperties newDeviceProperties, out string errorMsg);

        bool DeleteDevice(UInt32 deviceId, out string errorMsg);

        bool EditDevice(DeviceProperties editedDeviceProperties, out string errorMsg);

        /// <summary>
        /// Changes a device's id given both the old and the new value.
        /// </summary>
        bool EditDeviceId(UInt32 oldDeviceId, UInt32 newDeviceId, out string errorMsg);

        bool SetDeviceModuleAssocationInfo(UInt32 deviceId, IList<UInt32> associatedModuleIdsList, out string errorMsg);

        /// <summary>
        /// Sets one module list for a pair of device ids, unlike the single-id method above.
        /// </summary>
        bool SetDevicePairModuleAssocationInfo(UInt32 txDeviceId, UInt32 rxDeviceId, IList<UInt32> associatedModuleIdsList, out string errorMsg);

        bool SetModulesPresentInGlobalTable(IList<UInt32> moduleIdsPresentInGlobalTable, out string errorMsg);
    }
}
