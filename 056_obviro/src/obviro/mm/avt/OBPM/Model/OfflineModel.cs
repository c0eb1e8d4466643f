/*
 * Serves module data in offline mode by caching, per module ID, what the session manager returns:
 * default parameter objects, input and output terminal names, and capability info. Each read
 * checks its dictionary first and calls the session manager only on a miss, so later calls for the
 * same module reuse the first answer. The IModuleInfo module list is built on ReadPinInfo, turning
 * cached terminal names into ports. Calibration get and set both go through GetParameterObj, so
 * they share one Parameter per module whose current values SetCalibrationData changes and
 * GetCalibrationData reads back.
 */
namespace obviro.mm.avt.OBPM.Model
{
    using obviro.mm.avt.OBPM.Controller;
    using obviro.mm.avt.FeaturePlugin;
    using com.obviro.mm.avt.qact.OBPMSessionManager;
    using obviro.mm.avt.UtilityLib;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
    using IModuleData = obviro.mm.avt.FeaturePlugin.IModuleData;
    using ModuleData = obviro.mm.avt.OBPM.Controller.ModuleData;

    /// <summary>
    /// This class manages the offline ModuleData
    /// </summary>
    public class OfflineModel : OBPMModel, IOfflineModel
    {
        /// <summary>
        /// constructor
        /// </summary>
        public OfflineModel()
        {
            // The session manager is switched to offline mode and both caches start empty, so
            // every first request for a module goes to the session manager.
            m_mode = MODELMODE.OFFLINE;
            m_ModuleIDParameterObjMap = new Dictionary<uint, Parameter>();
            m_obpmSessionManager.SetSessionMode(SESSIONMODE.OFFLINE);
            m_ModuleIDTerminalInfoMap = new Dictionary<uint, TerminalInfo>();
        }
        /// <summary>
        /// For a Given Module ID, Return the ParameterObj
        /// </summary>
        /// <param name="moduleID">module id</param>
        /// <returns>a Parameter object</returns>
        public Parameter GetParameterObj(uint moduleID)
        {
            Parameter parameterObj = null;
            // On a miss, ReadParamDefaultData always adds an entry, even a null one, so the
            // indexer below finds the key; callers check the returned object for null.
            if (!m_ModuleIDParameterObjMap.ContainsKey(moduleID))
            {
                    ReadParamDefaultData(moduleID);
            }
            
            parameterObj= m_ModuleIDParameterObjMap[moduleID];
            return parameterObj;
        } 
        public OBPMRESULT ReadCapabilityInfo(uint moduleID, string moduleName,out CapabilityData capabilityInfo)
        {
            capabilityInfo = null;
            OBPMRESULT result = new OBPMRESULT();

            // A cached entry is returned with a success-state result, and its CapabilityName keeps
            // the name from the first call, not the moduleName passed now.
            if(m_objCapabilityInfo.ContainsKey(moduleID))
            {
                capabilityInfo = m_objCapabilityInfo[moduleID];
            }
            else
            {
                OBPMSMResult sessionResult = m_obpmSessionManager.ReadCapabilityInfo(moduleID,out capabilityInfo);

                // Here, the capability name is populated from the given module name.
                capabilityInfo.CapabilityName = moduleName;

                capabilityInfo.IsWhiteListed = m_LicMgr.IsModuleWhiteListed(moduleID);

                // Only successful reads are cached, so a failed module is queried again on the
                // next call, though the name and whitelist flag were still set on the returned
                // object.
                if (sessionResult.Code == (OBPM_QSM_RESULT.SUCCESS))
                {
                    m_objCapabilityInfo.Add(moduleID, capabilityInfo);
                }
                else
                {
                    result.SetResult(RESULT.FAILURE, "Unable to get Module Info for Module Id: " + moduleID + " " + sessionResult.LogMessage);
                }
            }

            return result;
        }

        public OBPMRESULT GetModuleList(out IList<IModuleInfo> moduleList)
        {
            moduleList = new List<IModuleInfo>();

            OBPMRESULT result = new OBPMRESULT();
            List<ModulelInfoStruct> ModId = new List<ModulelInfoStruct>();
            OBPMSMResult sessionResult;
            sessionResult = m_obpmSessionManager.GetModuleList(out ModId);
            // A failed session call marks the result, but the loop still runs over whatever list
            // the session manager returned.
            if (sessionResult.Code != OBPM_QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, sessionResult.LogMessage);
            }

            foreach (ModulelInfoStruct modInfo in ModId)
            {
                if (!m_ModuleIDTerminalInfoMap.ContainsKey(modInfo.ID))
                {
                    List<string> listInputTerminals;
                    List<string> listOutputTerminals;
                    ReadPinInfo(modInfo.ID, out listInputTerminals, out listOutputTerminals);
                }
                // ReadPinInfo caches only on a successful session read, so this second check
                // leaves out modules whose pin read failed.
                if (m_ModuleIDTerminalInfoMap.ContainsKey(modInfo.ID))
                {
                    List<Port> inputPorts = new List<Port>();
                    List<Port> outputPorts = new List<Port>();

                    TerminalInfo pins = m_ModuleIDTerminalInfoMap[modInfo.ID];

                    // Port indices count from zero separately for inputs and outputs; for inputs
                    // "a","b" and one output "c", the ports are a=0, b=1 and c=0.
                    ushort index = 0;

                    foreach (string name in pins.liststrInputTerInfo)
                    {
                        Port inputPort = new Port(index, name);
                        inputPorts.Add(inputPort);

                        index++;
                    }

                    index = 0;

                    foreach (string name in pins.liststrOutputInfo)
                    {
                        Port outputPort = new Port(index, name);
                        outputPorts.Add(outputPort);
                        index++;
                    }

                    ModuleInfo moduleInfo = new ModuleInfo(modInfo.ID, modInfo.Name, inputPorts, outputPorts);
                    moduleList.Add(moduleInfo);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the raw ID and name structs from the session manager, with no pin lookup or
        /// caching.
        /// </summary>
        public OBPMRESULT GetModuleList(out List<ModulelInfoStruct> ModuleIdnames)
        {
            ModuleIdnames = new List<ModulelInfoStruct>();
            OBPMRESULT result = new OBPMRESULT();
            OBPMSMResult sessionResult;
            sessionResult = m_obpmSessionManager.GetModuleList(out ModuleIdnames);
            if (sessionResult.Code != OBPM_QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, sessionResult.LogMessage);
            }
            return result;
       }
        private void ReadParamDefaultData(uint moduleID)
        {
            if(!m_ModuleIDParameterObjMap.ContainsKey(moduleID))
            {
                Parameter objParameter;
                // The session manager's result code is not checked; whatever it puts in
                // objParameter is stored, so a failed read stays cached for this module.
                m_obpmSessionManager.ReadDefaultData(moduleID, out objParameter);
                m_ModuleIDParameterObjMap.Add(moduleID,objParameter);
            }
        }
        /// <summary>
        /// Retrieves the calibration data from offline 
        /// </summary>
        public OBPMRESULT GetCalibrationData(uint moduleID, CALIBDATATYPE calReadType, out IModuleData pidModuleData)
        {
            pidModuleData = null;
            OBPMRESULT result = new OBPMRESULT();
            pidModuleData = null;
            Dictionary<uint, byte[]> dictModuleData = new Dictionary<uint, byte[]>();
            Parameter paramObj = GetParameterObj(moduleID);
            if (paramObj != null)
            {
                // Starts as a non-null empty array, so a calReadType other than DEFAULT or CURRENT
                // reaches the success branch with zero bytes of data.
                byte[] finalData = new byte[0];
                // A null parameter object or one with no entries skips both branches, returning
                // the fresh result with no message set.
                if (paramObj.Count > 0)
                {
                    if (calReadType == CALIBDATATYPE.DEFAULT)
                    {
                        paramObj.GetDefaultData(true, out finalData);
                    }
                    else if (calReadType == CALIBDATATYPE.CURRENT)
                    {
                        paramObj.GetCurrentData(out finalData);
                    }
                    if (finalData != null)
                    {
                        // The data is keyed by the parameter object's ID, not by moduleID;
                        // SetCalibrationData looks for this same key.
                        dictModuleData.Add(paramObj.ID, finalData);
                        pidModuleData = new ModuleData(dictModuleData);
                        String successMessage = String.Format("Get data for Module ID 0x{0:X} was successful", moduleID);
                        result.SetResult(RESULT.SUCCESS, successMessage);
                        return result;
                    }
                    else
                    {
                        String failureMessage = String.Format("Failed to Get data for Module ID 0x{0:X}.", moduleID);
                        result.SetResult(RESULT.FAILURE, failureMessage);
                    }
                }
            }
            return result;
        }
        public OBPMRESULT SetCalibrationData(uint moduleID, IModuleData pidModuleData)
        {
            OBPMRESULT result = new OBPMRESULT();
            Parameter paramObj = GetParameterObj(moduleID);
            if (paramObj != null)
            {
                Dictionary<uint, byte[]> dictModuleData;
                pidModuleData.GetAllPIDData(out dictModuleData);
                // Data that has no entry under the parameter object's ID is ignored and the fresh
                // result is returned unchanged.
                if (dictModuleData.ContainsKey(paramObj.ID))
                {
                    byte[] data = dictModuleData[paramObj.ID];
                    // This updates the cached Parameter in place, so a later GetCalibrationData
                    // with CURRENT returns these values.
                    bool bstatus = paramObj.UpdateCurrent(data);
                    if (bstatus)
                    {
                        String successMessage = String.Format("Set data for Module ID 0x{0:X} was successful", moduleID);
                        result.SetResult(RESULT.SUCCESS, successMessage);
                    }
                    else
                    {
                        String failureMessage = String.Format("Failed to Set data for Module ID 0x{0:X}", moduleID);
                        result.SetResult(RESULT.FAILURE, failureMessage);
                    }
                }
            }
            return result;
        }

       public OBPMRESULT ReadPinInfo(uint moduleID, out List<string> listInputTerminals, out List<string> listOutputTerminals)
        {
            OBPMRESULT result = new OBPMRESULT();
            listInputTerminals = new List<string>();
            listOutputTerminals = new List<string>();
            // On a miss the out lists are whatever the session manager sets; on a failed read
            // nothing is cached, and the returned result never carries the session code.
            if (!m_ModuleIDTerminalInfoMap.ContainsKey(moduleID))
            {
                OBPMSMResult sessionResult = m_obpmSessionManager.ReadPinInfo(moduleID, out listInputTerminals, out listOutputTerminals);
                if (sessionResult.Code == OBPM_QSM_RESULT.SUCCESS)
                {
                    TerminalInfo info = new TerminalInfo();
                    info.liststrInputTerInfo = listInputTerminals;
                    info.liststrOutputInfo = listOutputTerminals;
                    m_ModuleIDTerminalInfoMap.Add(moduleID, info);
                }
            }
            else
            {
                // The cached list instances themselves are handed out, so a caller that edits them
                // changes the cache.
                TerminalInfo info = m_ModuleIDTerminalInfoMap[moduleID];
                listInputTerminals = info.liststrInputTerInfo;
                listOutputTerminals = info.liststrOutputInfo;
            }
            return result;
        }

        public void SwitchCapabilityID(uint CapID) { 
            // The ID is stored without any check and is returned as-is by GetCapabilityID.
            m_curCapabilityID = CapID;
        }
        public uint GetCapabilityID()
        {
            return m_curCapabilityID;
        }
        /// <summary>
        /// Module ID(Key) Parameter Object(Corresponding the ModuleID) value
        /// </summary>
        private Dictionary<uint, Parameter> m_ModuleIDParameterObjMap;
        /// <summary>
        /// Terminal names per module ID, filled only by successful ReadPinInfo session calls.
        /// </summary>
        private Dictionary<uint, TerminalInfo> m_ModuleIDTerminalInfoMap;
        private uint m_curCapabilityID;
  }
}
