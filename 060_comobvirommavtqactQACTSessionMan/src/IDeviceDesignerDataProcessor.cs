using System.Collections.Generic;
using System.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.DeviceDesignerDataProcessor;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    /// <summary>
    /// Device designer operations: per-device properties, global properties, device id and topology
    /// edits, custom CVD combinations, global table modules and volume meta data. Several setters
    /// apply to every ACDBFileManager in the current session rather than to a single file.
    /// </summary>
    public interface IDeviceDesignerDataProcessor
    {
        /// <summary>
        /// Get all device info for all Delviceproperties
        /// </summary>
        /// <param name="lstDeviceInfo">List of DeviceProviders</param>
        /// <returns>QSMResult see error codes on qsm_error.cs QSMResult Enumeration</returns> 
        QSMResult GetAllDeviceInfo(out List<DeviceProperties> lstDeviceInfo);

        /// <summary>
        /// Get all device info for all Delviceproperties for a given file
        /// </summary>
        /// <param name="fileInfo">File information for finding the corresponsing ACDBFileManager</param>
        /// <param name="deviceInfo">List of DeviceProviders</param>
        /// <returns>QSMResult see error codes on qsm_error.cs </returns>
        QSMResult GetAllDeviceInfo(QSMFileTypeInfo fileInfo, out List<DeviceProperties> deviceInfo);

        /// <summary>
        /// get the DeviceProperties of a given devide id
        /// </summary>
        /// <param name="devID">Device id for which properties are to be Get</param>
        /// <param name="deviceInfo">Device properties for a given device id</param>
        /// <returns>QSMResult see error codes on qsm_error.cs QSMResult Enumeration</returns> 
        QSMResult GetDeviceInfo(uint devID, out DeviceProperties deviceInfo);

        /// <summary>
        /// Set the given device properties for a given device id on the current ACDBFileManagers on the QACT SessionManager
        /// </summary>
        /// <param name="devID">Device id that has been changed</param>
        /// <param name="deviceInfo">DevicePorperties on which new changes happened</param>
        /// <returns>QSMResult see error codes on qsm_error.cs QSMResult Enumeration</returns> 
        QSMResult SetDeviceInfo(uint devID, DeviceProperties deviceInfo);

        /// <summary>
        /// Reads the global properties into a GlobalPropertyInfo. The spelling "Glbal" is part of
        /// the member name, so implementations and callers must use it exactly as written.
        /// </summary>
        QSMResult GetAllGlbalProperties(out GlobalPropertyInfo globalPropertyInfo);

        /// <summary>
        /// Set the given global properties to all the ACDBFileManagers on the QACT SessionManager
        /// </summary>
        /// <param name="globalPropertyInfo"></param>
        /// <returns></returns>
        QSMResult SetGlobalProperty(GlobalPropertyInfo globalPropertyInfo);

        /// <summary>
        /// This functions sets the global property to the ACDB file .Whenever in QACT , Default supported APptype is Imported, this function will be used to call from
        /// CommandHandlerManager. SetXmlDefinitionFolderLocation will be called once the definitions path gets changed and finally  SetGlobalProeprty will be called with
        /// new global info and referenceAppTypeMapping.
        /// </summary>
        /// <param name="newGlobalPropertyInfo">Total information of the of the file</param>
        /// <param name="referenceAppTypeMapping">current appType to reference AppType map</param>
        /// <returns></returns>
        QSMResult SetGlobalProperty(GlobalPropertyInfo newGlobalPropertyInfo, Dictionary<QSM_Interfaces.ACDBDataProcessor.AppTypeInfo, QSM_Interfaces.ACDBDataProcessor.AppTypeInfo> referenceAppTypeMapping);

        /// <summary>
        /// Get all Device designer data
        /// </summary>
        /// <param name="deviceDesignerData">data specific to Device designer</param>
        /// <returns>QSMResult see error codes on qsm_error.cs QSMResult Enumeration</returns> 
        QSMResult GetDeviceDesignerData(out Dictionary<IACDBFileInfo, DeviceDesignerData> deviceDesignerData);

        /// <summary>
        /// Get all DeviceDesignerVersion for LSB and MSB files
        /// </summary>
        /// <param name="devDsgnrVers">Device designer version</param>
        /// <returns>QSMResult see error codes on qsm_error.cs QSMResult Enumeration</returns> 

        QSMResult GetDeviceDesignerVersion(out int devDsgnrVers);

        /// <summary>
        /// Modify the device id in the given ACDBFileManagers that belong to the current session of QACTSessionManager
        /// </summary>
        /// <param name="oldDeviceID">i/p old device id</param>
        /// <param name="newDeviceID">i/p new device id</param>
        /// <returns>QSMResult see error code in qsm_error.cs</returns>
        QSMResult EditDeviceID(uint oldDeviceID, uint newDeviceID);

        /// <summary>
        /// Edit the topology of a device
        /// </summary>
        /// <param name="devID">devide id for which topology is to be modified</param>
        /// <param name="deviceInfo">DeviceProperties to be modified</param>
        /// <returns>QSMResult see error codes on qsm_error.cs QSMResult Enumeration</returns>
        QSMResult EditDeviceTopology(uint devID, DeviceProperties deviceInfo);

        /// <summary>
        /// Add new cvd combintion to the ACDBfile
        /// </summary>
        /// <param name="newCombination">CustomCVDCombination</param>
        /// <param name="newlyAddedModule">Parameter to indicate that sync with global table required are not.ie, whether we need to clear all global tables data or not.</param>
        /// <returns></returns>
        QSMResult AddDataForNewCVDCombination(CustomCVDCombination newCombination, bool newlyAddedModule);

        /// <summary>
        /// Remove BBWEConfig module from file
        /// </summary>
        /// <returns></returns>
        QSMResult RemoveBBWEConfigModule();

        /// <summary>
        /// Reset and clean the obviro features data for a the customconfigFolder matchin the cvd
        /// </summary>
        /// <returns></returns>
        QSMResult RemoveOBVIROFeaturesCalibData();

        /// <summary>
        /// Reset and clean the customfeature data for a the customconfigFolder matchin the cvd
        /// </summary>
        /// <returns></returns>
        QSMResult RemoveCustomFeatureCalibData();

        /// <summary>
        /// Counterpart of AddDataForNewCVDCombination: removes the data that belongs to the given
        /// custom CVD combination.
        /// </summary>
        QSMResult RemoveDataForCVDCombination(CustomCVDCombination oldCombination);

        /// <summary>
        /// get the status of whether customcombination is enabled strictly depends upon globalsettings module (0x10101FAB) presence in global table
        /// </summary>
        /// <param name="isCustomCVDEnabled">isCustomCVDEnabled</param>
        /// <returns></returns>
        QSMResult GetIsCustomCVDEnableData(out bool isCustomCVDEnabled);

        /// <summary>
        /// Add the Obviro feutre data to the cvd folder migrated .to make the migrated folder valid if global table support is enabled
        /// </summary>
        /// <returns></returns>
        QSMResult AddOBVIROFeatureCalibData();

        /// <summary>
        /// Removed the BBWE data from the custom cvd folder
        /// </summary>
        /// <returns></returns>
        QSMResult RemoveCustomBWEConfigModule();

        /// <summary>
        /// Delete a device from an ACDBFileManager
        /// </summary>
        /// <param name="devID"></param>
        /// <returns></returns>
        QSMResult DeleteDevice(uint devID);

        /// <summary>
        /// Add a Device 
        /// </summary>
        /// <param name="devID"></param>
        /// <param name="deviceInfo"></param>
        /// <returns></returns>
        QSMResult AddDevice(uint devID, DeviceProperties deviceInfo);

        /// <summary>
        ///  API to update/delete modules according to user selection from DeviceDesigner UI.
        /// </summary>
        /// <param name="oldModuleList"></param>
        /// <param name="newModuleList"></param>
        /// <returns></returns>
        QSMResult SetGlobalTblData(List<IModuleDefinition> oldModuleList, List<IModuleDefinition> newModuleList);

        /// <summary>
        /// Stores volume meta data separately for audio and voice: whether levels ascend and the
        /// step interval for each.
        /// </summary>
        QSMResult SetVolumeMetaData(bool isAudioAscending, double audioInterval, bool isVoiceAscending, double voiceInterval);

        /// <summary>
        /// Reads back the four volume meta data values, in the same order as the parameters of
        /// SetVolumeMetaData.
        /// </summary>
        QSMResult GetVolumeMetaData(out bool isAudioAscending, out double audioInterval, out bool isVoiceAscending, out double voiceInterval);
    }
}
