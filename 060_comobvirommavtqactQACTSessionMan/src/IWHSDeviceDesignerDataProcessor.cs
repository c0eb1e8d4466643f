using System.Collections.Generic; 
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.DeviceDesignerDataProcessor;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    /// <summary>
    /// WHS device designer operations. Callers should check IsWHSDeviceDesignerSupported first,
    /// because it is the only member that returns bool instead of a QSMResult.
    /// </summary>
    public interface IWHSDeviceDesignerDataProcessor
    {
        /// <summary>
        /// Get whether target supports the whs device designer or not
        /// </summary>
         bool IsWHSDeviceDesignerSupported();

        /// <summary>
        /// Get the device properties for the specified device id
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="deviceProperties"></param>
        /// <returns></returns>
        QSMResult GetDeviceProperties(uint deviceId, out DeviceProperties deviceProperties);

        /// <summary>
        /// Get all device designer data
        /// </summary>
        /// <param name="allDeviceDesignerData"></param>
        /// <returns></returns>
        QSMResult GetDeviceDesignerData(out IDictionary<IACDBFileInfo, WHSDeviceDesignerData> allDeviceDesignerData);
        
        /// <summary>
        /// Add device property with the specified device id and properties
        /// </summary>
        /// <param name="newDeviceProperties"></param>
        /// <returns></returns>
        QSMResult AddDeviceProperties(DeviceProperties newDeviceProperties);

        /// <summary>
        /// Delete device property with the specified device id.
        /// This will remove properties from masterDevice, all files details, GUI details.
        /// </summary>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        QSMResult DeleteDeviceProperties(uint deviceId);

        /// <summary>
        /// Edit device properties of the specified device.
        /// This can edit the specified device properties which can effect its associated files details, GUI
        /// updation in the master device.
        /// </summary>
        /// <param name="editedDeviceProperties"></param>
        /// <returns></returns>
        QSMResult EditDeviceProperties(DeviceProperties editedDeviceProperties);
      
        /// <summary>
        /// Edit device id of the specified device.
        /// This can edit the specified id which can effect its associated files details, GUI updation
        /// in the master device.
        /// </summary>
        /// <param name="oldDeviceId"></param>
        /// <param name="newDeviceId"></param>
        /// <returns></returns>
        QSMResult EditDeviceId(uint oldDeviceId, uint newDeviceId);


        /// <summary>
        /// Add/Delete the modules for the device Id / pair of device ids
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="associatedModuleIdsList"></param>
        /// <returns></returns>
        QSMResult SetDeviceModuleAssocationInfo(uint deviceId, IList<uint> associatedModuleIdsList);
        /// <summary>
        /// Pair variant of SetDeviceModuleAssocationInfo: sets the associated modules for one tx
        /// device and one rx device together.
        /// </summary>
        QSMResult SetDevicePairModuleAssocationInfo(uint txDeviceId, uint rxDeviceId, IList<uint> associatedModuleIdsList);

        /// <summary>
        /// Collect all the modules present in global table for the WHS
        /// </summary>
        /// <param name="moduleIdsPresentInGlobalTable"></param>
        /// <returns></returns>
        QSMResult SetModulesPresentInGlobalTable(IList<uint> moduleIdsPresentInGlobalTable);
    }
}
