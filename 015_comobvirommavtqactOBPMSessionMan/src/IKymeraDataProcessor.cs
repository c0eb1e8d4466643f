using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Runtime.Versioning;
using System.IO;
using obviro.mm.avt.UtilityLib;
using com.obviro.mm.avt.qact.OBPMSessionManager.DefinitionManager;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace com.obviro.mm.avt.qact.OBPMSessionManager
{
    /// <summary>
    /// Read and open operations on a workspace file and its module definitions; each call returns a
    /// status in OBPMSMResult.
    /// </summary>
    public interface IKymeraDataProcessor
    {
        #region GENERIC METHODS

        /// <summary>
        /// Returns the Capability ID and Major version number for the given module ID.
        /// </summary>
        /// <param name="moduleID">Module ID.</param>
        /// <param name="capabilityInfo">Output Capability Information.</param>
        /// <returns>Returns an instance of OBPMSMResult.</returns>
        OBPMSMResult ReadCapabilityInfo(UInt32 moduleID, out CapabilityData capabilityInfo);

        /// <summary>
        /// Interface API to Read the default data of a PID from XML Interface Data Structure.
        /// </summary>
        /// <param name="moduleID">Module ID.</param>
        /// <param name="objParameterData">Output Parameter Data (CmdParameter).</param>
        /// <returns>Returns an instance of OBPMSMResult.</returns>
        OBPMSMResult ReadDefaultData(UInt32 moduleID, out Parameter objParameterData);

        /// <summary>
        /// Interface API to Read the default data of a PID from XML Interface Data Structure.
        /// </summary>
        /// <param name="moduleID">Module ID.</param>
        /// <param name="ObjParmData">Output Parameter Data (CmdParameter).</param>
        /// <param name="ObjStatData">Output Statistics Data.</param>
        /// <returns>Returns an instance of OBPMSMResult.</returns>
        OBPMSMResult ReadDefaultData(UInt32 moduleID, out Parameter ObjParmData, out StatisticsData ObjStatData);

        #endregion

        #region WORKSPACE FILE ONLY

        /// <summary>
        /// Interface API to open workspace file and force opening global system description file
        /// </summary>
        /// <param name="strFilePath">Workspace File Path (.qwsp)</param>
        /// <returns>Returns an instance of OBPMSMResult.</returns>
        OBPMSMResult OpenFile(string strFilePath);

        /// <summary>
        /// Interface API to open workspace file and force opening global system description file
        /// </summary>
        /// <param name="strFilePath">Workspace File Path (.qwsp)</param>
        /// <param name="openFileResult">Status of openning file & mismatch regarding version</param>
        /// <returns>Returns an instance of OBPMSMResult.</returns>
        OBPMSMResult OpenFile(string strFilePath, out OpenFileResult openFileResult);

        /// <summary>
        /// Interface API to Get Module List.
        /// </summary>
        /// <param name="ModuleIdnames">Out Module Ids.</param>
        /// <returns>Returns an instance of OBPMSMResult.</returns>
        OBPMSMResult GetModuleList(out List<ModulelInfoStruct> ModuleIdnames);

        /// <summary>
        /// Interface API to Close the loaded workspace file.
        /// </summary>
        /// <param name="ignoreIfUnsaved">If true, close the file even if there are unsaved changes</param>
        /// <returns>Returns an instance of OBPMSMResult.</returns>
        OBPMSMResult CloseFile(bool ignoreIfUnsaved = false);

        /// <summary>
        /// Interface API to Get Calib Data from Workspace File.
        /// </summary>
        /// <param name="moduleID">Module ID.</param>
        /// <param name="PID_DataMap">Output Calibration Data Map(PID, CalDataString).</param>
        /// <returns>Returns an instance of OBPMSMResult.</returns>
        OBPMSMResult GetCalibrationData(UInt32 moduleID, out Dictionary<uint, byte[]> PID_DataMap);

        /// <summary>
        /// Interface API to Ger the Module Model name from Device.
        /// </summary>
        /// <param name="moduleIds">List of Module IDs to query.</param>
        /// <param name="moduleIdNames">Out List of Module IDs and its corresponding Model levels.</param>
        /// <returns>Returns an instance of OBPMSMResult.</returns>
        OBPMSMResult GetModelListRTC(List<UInt32> moduleIds, out Dictionary<UInt32, string> moduleIdNames);

        /// <summary>
        /// Interface API to Get the Module details.
        /// </summary>
        /// <param name="moduleId">Module ID.</param>
        /// <param name="wDspModuleDefinition">Out ModuleDefinition Information.</param>
        /// <returns>Returns an instance of OBPMSMResult.</returns>
        OBPMSMResult GetModuleDefinition(UInt32 moduleId, out IModuleDefinition wDspModuleDefinition);
        #endregion

        #region Enabling Multiple Pins
        /// <summary>
        /// Get the Pin information from XML
        /// </summary>
        OBPMSMResult ReadPinInfo(UInt32 moduleID, out List<string> listInputTerminals, out List<string> listOutputTerminals);
        #endregion
        #region Pin Control
        /// <summary>
        /// Create deafult Pins if no Pin information in the Xml.
        /// </summary>
        OBPMSMResult CreateDefaultPins(UInt32 moduleID, out List<string> listInputTerminals, out List<string> listOutputTerminals);
        #endregion

        #region Wsp File Info

        /// <summary>
        /// Interface API to Get the workspace version and Kymera DSP Versiondetails.
        /// </summary>
        /// <param name="workspacever">Out Workspace Versioninformation.</param>
        /// <param name="KymeraVer">Out Kymera Version.</param>
        void GetWorkSpaceFileVersionInfo(out string workspacever, out string KymeraVer);
        #endregion
    }
}
