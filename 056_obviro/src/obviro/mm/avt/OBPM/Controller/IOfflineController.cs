/*
 * Offline controller contract: on top of IBaseController it reads module lists, reads and writes
 * calibration data from HTF, reads capability info, and switches a capability ID.
 */
using System.Collections.Generic;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;

namespace obviro.mm.avt.OBPM.Controller
{
    // Interface for Offline related APIs.
    public interface IOfflineController:IBaseController,ISessionInfo,IFileAccess,IDataViewAccess
    {
        OBPMRESULT GetModuleList(out IList<IModuleInfo> moduleList);

        /// <summary>
        /// This overload differs only in its out type, so the compiler picks it from the declared
        /// type of the variable passed.
        /// </summary>
        OBPMRESULT GetModuleList(out List<com.obviro.mm.avt.qact.OBPMSessionManager.ModulelInfoStruct> ModuleIdnames);

        // Read calibration from HTF file
        OBPMRESULT GetCalibrationData(uint moduleID, com.obviro.mm.avt.qact.OBPMSessionManager.CALIBDATATYPE calReadType, out FeaturePlugin.IModuleData pidModuleData);

        // Write calibration to HTF file
        OBPMRESULT SetCalibrationData(uint moduleID, FeaturePlugin.IModuleData pidModuleData);

        OBPMRESULT ReadCapabilityInfo(uint moduleID, string moduleName, out com.obviro.mm.avt.qact.OBPMSessionManager.CapabilityData capabilityInfo);

        void SwitchCapabilityID(uint CapID);

        uint GetCapabilityID();
    }
}
