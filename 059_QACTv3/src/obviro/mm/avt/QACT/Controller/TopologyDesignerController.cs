using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using obviro.mm.avt.ObteRa.DnDDesigners;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;
using Logger = obviro.mm.avt.Diagnostics.Logging.Logger;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.AreaDefinitionNS;

namespace obviro.mm.avt.QACT.Controller
{
    /// <summary>
    /// A concrete similar to IBaseController implementation to serve
    /// as the Controller of the Topology Designer. Defines Interfaces
    /// as operations for the Topology Designer to query based on its
    /// needs.
    /// </summary>
    class TopologyDesignerController : ITopologyDesignerController
    {
        /// <summary>
        /// Tag passed to the logger so errors from this controller can be told apart from other
        /// sources.
        /// </summary>
        private const string _TAG = "TopologyDesignerController";
        ///The Controller that can help access the Model
        private IBaseController _baseController;

        /// <summary>
        /// Defines a constructor to initialize the instance with
        /// the IBaseController helper
        /// </summary>
        /// <param name="baseController">The IBaseControl interface
        /// object through which this instance can get all/any of
        /// its requested data
        /// </param>
        public TopologyDesignerController(IBaseController baseController)
        {
            // Every query and update below goes through this helper, so it must be non-null before
            // any method is called.
            _baseController = baseController;
        }


        /// <summary>
        /// IDataViewAccess - Gives the list of Area Definition
        /// from the Software database. QACT should have initialized
        /// the AreaDefinitionManager prior to calling the API.
        /// </summary>
        /// <param name="areaDefinitionsList">
        /// Out param of all the defined Areas in the Session Manager
        /// </param>
        /// <returns>
        /// True if Area Defintion is available and the details
        /// have been transfered to the caller. False is returned
        /// in case the Area Defintions are not available.
        /// </returns>
        public bool GetAllAreaDefintions(out IList<IAreaDefinition>
                                         areaDefinitionsList)
        {
            // Initialize the out param
            areaDefinitionsList = null;
            // Get access to the underlying list of Area Definitions
            AreaDefinitions areaDefinitions;
            // The out list is cleared first so that on every false return the caller sees null
            // rather than a stale list.
            QACTRESULT result =
                _baseController.GetAllAreaDefinitions(out areaDefinitions);
            // A success code alone is not enough: a null container would make the AreaDefs read
            // below throw.
            if (result.Result != RESULT.SUCCESS || areaDefinitions == null)
            {
                // Error in retrieving Area definitions
                return false;
            }
            // Return the list of Area Definitions
            areaDefinitionsList = areaDefinitions.AreaDefs;
            // The list is handed out as the live AreaDefs reference, so changes made by the caller
            // reach the stored definitions.
            return true;
        }

        /// <summary>
        /// IDataViewAccess - Gives the list of Topologies from the
        /// Software database. QACT should have initialized
        /// the TopologyDefinitionManager prior to calling the API.
        /// </summary>
        /// <param name="topologyDefinitionsList">
        /// Out param of all the defined Topologies in the Session Manager
        /// </param>
        /// <returns>
        /// True if Topology Defintions are available and the details
        /// have been transfered to the caller. False is returned
        /// in case the Topology Defintions are not available.
        /// </returns>
        public bool GetAllTopologyDefintions(out IList<ITopologyDefinition>
                                             topologyDefinitionsList)
        {
            // Initialize the out param to null
            topologyDefinitionsList = null;
            // Get access to the underlying list of Topology Definitions
            QACTRESULT result =
                _baseController.GetAllTopologyDefinitions(out
                                                          topologyDefinitionsList);
            // A null list is treated the same as a failed call, so callers can rely on a non-null
            // list whenever true comes back.
            if (result.Result != RESULT.SUCCESS ||
                topologyDefinitionsList == null)
            {
                // Error in retrieving Topology Definitions
                return false;
            }

            return true;
        }

        /// <summary>
        /// IDataViewAccess -  Gives the list of Topology UIInfos from the
        /// Software database. QACT should have initialized
        /// the TopologyDefinitionManager prior to calling the API.
        /// </summary>
        /// <param name="topologyUIInfoMap"> 
        /// Out param of all the defined TopologyUIInfos in the Session Manager
        /// </param>
        /// <returns> True if Topology UIInfo Defintions are available and the details
        /// have been transfered to the caller. False is returned
        /// in case the Topology UIInfo Defintions are not available.
        /// </returns>
        public bool GetAllTopologyUIInfo(out Dictionary<uint, ITopologyUIInfo> topologyUIInfoMap)
        {
            // Initialize the out param to null
            topologyUIInfoMap = null;
            // Get access to the underlying Topology UI Info Map
            QACTRESULT result =
                _baseController.GetAllTopologyUIInfo(out 
                                                     topologyUIInfoMap);

            // A null map counts as failure, so callers can rely on a non-null map whenever true
            // comes back.
            if (result.Result != RESULT.SUCCESS ||
                topologyUIInfoMap == null)
            {
                // Error in retrieving Topology UIInfo Definitions
                return false;
            }

            return true;
        }

        /// <summary>
        /// IDataViewAccess - Gives the Name of the Modules and the
        /// Gives the list and details of modules of the Module from the
        /// Software database. QACT should have initialized
        /// the ModuleDefinitionManager prior to calling the API.
        /// </summary>
        /// <param name="moduleDefinitonsList">
        /// Out params for every ProcId
        /// Each Proc Id will have a Dictionary of "Module Name", "ModuleId or TagId"
        /// Each  "Module Id or Tag Id" will have a List of ModuleDefinitons
        /// <returns>
        /// True if Module definitions are available and the details
        /// have been transfered to the caller. False is returned
        /// in case the Module Defintions are not available.
        /// </returns>
        public bool GetAllModuleDefinitons(out Dictionary<DSP_TYPE, IList<IModuleDefinition>>
                                           moduleDefinitonsList)
        {
            // Get the list of procIds from the underlying model

            Dictionary<uint, string> procIdToNameMap;
            // The processor id list decides which DSP types are queried, so a failure here stops
            // before any module lookup.
            QACTRESULT result = _baseController.GetProcIDList(out procIdToNameMap);
            if (result.Result != RESULT.SUCCESS)
            {
                // The out param must be assigned on every return path; null marks that nothing was
                // gathered.
                moduleDefinitonsList = null;
                return false;
            }
            // A fresh dictionary is built on each call, so entries from an earlier call never
            // carry over.
            moduleDefinitonsList = new Dictionary<DSP_TYPE, IList<IModuleDefinition>>();
            foreach (uint procId in procIdToNameMap.Keys)
            {
                // Each raw processor id is cast straight to DSP_TYPE, which assumes the stored ids
                // match the enum values.
                DSP_TYPE procIdEnumVal = (DSP_TYPE)procId;
                IList<IModuleDefinition> moduleList;
                if (GetAllModuleDefinitionsForDSPType(procIdEnumVal,
                                                      out moduleList))
                {
                    //Update the Module Lists
                    if (moduleList.Count > 0)
                    {
                        // Types with an empty module list are left out, so a key in the result
                        // always has at least one module.
                        moduleDefinitonsList.Add(procIdEnumVal, moduleList);
                    }
                }
                else
                {
                    // One failing processor aborts the whole call, but the dictionary already
                    // holds the types gathered before it and is left in the out param.
                    Logger.Instance.Log(LogMsgTypes.Error, _TAG, "Could not get modules for Proc ID " + procIdEnumVal,
                                        new string[]{});
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// IDataViewAccess - Gives the List of modules For a DSP_TYPE
        /// and the details of those modules from the
        /// Software database. QACT should have initialized
        /// the ModuleDefinitionManager prior to calling the API.
        /// </summary>

        /// <param name="moduleList">
        /// Out param, List of the ModuleDefinitons for a ModuleId or TagId
        /// <returns>
        /// True if Module definitions are available and the details
        /// have been transfered to the caller. False is returned
        /// in case the Module Defintions are not available.
        /// </returns>

        public bool GetAllModuleDefinitionsForDSPType(
            DSP_TYPE type, out IList<IModuleDefinition> moduleList)
        {
            // Thin pass-through; the out list comes straight from the base controller.
            QACTRESULT result = _baseController.GetModuleDefinitions(type, out moduleList);

            // A null list is reported as failure even when the result code says success.
            if (result.Result != RESULT.SUCCESS ||
                moduleList == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// IDataViewAccess - Sets the Topology definition In the
        /// Software database. Saving of the ACDB file to persistent
        /// store is not part of this interface. QACT should have initialized
        /// the TopologyDefinitionManager prior to calling the API.
        /// </summary>
        /// <param name="actionTypeToTopologiesListMap">
        /// Input Map containing a ACTION_TYPE Enumeration as the Key and
        /// List of Topology Definitions as the values.
        /// </param>
        /// <param name="resultSummary">
        /// Output param containing the resulting TopologyDefinitons against
        /// a boolean specifying the status of the operation
        /// </param>
        /// <returns>
        /// True if the Topology Definition in soft database is correct
        /// False otherwise
        /// </returns>
        public bool SetTopologyDefinitions(Dictionary<ACTION_TYPE,
                                           IList<ITopologyDefinition>>
                                           actionTypeToTopologiesListMap,
                                           out Dictionary<ACTION_TYPE,
                                           Dictionary<ITopologyDefinition,
                                           bool>> resultSummary)
        {
            // Assigned before the call because an out param must be set on every path in C#; the
            // offline controller then overwrites it.
            resultSummary = null;
            QACTRESULT result =
                _baseController.OfflineControllerHandle.SetTopologyDefinitions(
                    actionTypeToTopologiesListMap,
                    out resultSummary);

            // Only the overall result decides the return value; per-topology outcomes are left in
            // resultSummary for the caller to check.
            if (result.Result != RESULT.SUCCESS)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// IDataViewAccess - Sets the Topology UIInfo In the
        /// Software database. QACT should have initialized
        /// the TopologyDefinitionManager prior to calling the API.
        /// </summary>
        /// <param name="topologyUIInfo">
        /// Input object TopologyUIInfo
        /// </param>
        /// <returns>
        /// True if the Topology UIInfo in soft database is correct
        /// False otherwise
        /// </returns>
        public bool SetTopologyUIInfo(uint topologyId, ITopologyUIInfo topologyUIInfo)
        {
            // The update is made through the offline controller handle, which works on the stored
            // definitions rather than a live device.
            QACTRESULT result =
                _baseController.OfflineControllerHandle.SetTopologyUIInfo(topologyId, topologyUIInfo);

            if (result.Result != RESULT.SUCCESS)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// IDataViewAccess - Sets the Area Definition In the
        /// Software database. 
        /// </summary>
        /// <param name="actionTypeToAreaListMap">
        /// Input Map containing a ACTION_TYPE Enumeration as the Key and
        /// Area definition as the values.
        /// </param >
        /// <param name="resultSummary">
        /// Output param containing the resulting Area definitons against
        /// a boolean specifying the status of the operation
        /// </param>
        /// <returns>
        /// True if the Area Definition in soft database is correct
        /// False otherwise
        /// </returns >
        public bool SetAreaDefinitions(Dictionary<AREA ,
                           Dictionary<ACTION_TYPE ,
                           IList<ITopologyDefinition >>>
                           actionTypeToAreaListMap, out Dictionary<ACTION_TYPE,
                           Dictionary<ITopologyDefinition, bool>> resultSummary)
        {
            resultSummary = null;

            QACTRESULT result =
             _baseController.OfflineControllerHandle.SetAreaDefinitions(actionTypeToAreaListMap, out resultSummary);

            // As with topologies, the per-item outcomes in resultSummary are not folded into the
            // return value.
            if (result.Result != RESULT.SUCCESS)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// IDataViewAccess - Checks whether the topology is used in an Area
        /// or not
        /// </summary>
        /// <param name="areaType">Area to be checked</param>
        /// <param name="topologyId">Topology Id for area to be checked in</param>
        /// <returns></returns>
        public bool IsTopologyInUse(AREA areaType, uint topologyId)
        {
            // Starts as false so that a failed query reports the topology as unused.
            bool topologyInUse = false;
            QACTRESULT result =
                _baseController.IsTopologyInUse(areaType, topologyId, out topologyInUse);
            if (result.Result != RESULT.SUCCESS)
            {
                // Failure is only logged; the caller cannot tell a failed check from a topology
                // that is not in use.
                Logger.Instance.Log(LogMsgTypes.Error,_TAG,result.Message);
            }

            return topologyInUse;
        }

        /// <summary>
        /// IDataViewAccess - Gives the List of Proc Ids that are 
        /// supported by QACT from the Software database. 
        /// </summary>

        /// <param name="procIdToNameMap">
        /// Out param, List of the ProcId+DSP_NAME pair
        /// <returns>
        /// True if Proc Ids definitions are available and the details
        /// have been transfered to the caller. False is returned
        /// in case the Proc Ids definitions are not available.
        /// </returns>
        public bool GetProcIdsList(out Dictionary<uint, string> procIdToNameMap)
        {
            // Unlike the module query, a null map on success is passed through as true.
            QACTRESULT result =
                _baseController.GetProcIDList(out procIdToNameMap);
            if (result.Result != RESULT.SUCCESS)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// IDataViewAccess - Gives back whether the tool is
        /// instance Id aware or not </ summary >
        /// <returns>True if instance ID supported </returns>
        public bool IsInstanceIdSupported()
        {
            com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.GlobalPropertyInfo globalPropInfo;
            // The result of this call is not checked before the global properties are read.
            _baseController.GetAllGlobalProperties(out globalPropInfo);

            return globalPropInfo.IsInstanceIDsupported();
        }

        /// <summary>
        /// IDataViewAccess - Gives back whether the tool is
        /// Proc Id aware or not
        /// </summary>
        /// <returns>True if ProcId supported</returns>
        public bool IsProcIdSupported()
        {
            com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.GlobalPropertyInfo globalPropInfo;
            _baseController.GetAllGlobalProperties(out globalPropInfo);

            return globalPropInfo.ProcIDSupported();
        }

        /// <summary>
        /// IDataViewAccess - Gives back the list of disabled modules Ids
        /// </summary>
        /// <param name="list">list of disabled modules Ids</param>
        /// <returns></returns>
        public bool GetDisabledModuleContent(out List<uint> list)
        {
            QACTRESULT result = _baseController.GetDisabledModuleContent(out list);
            // Callers always get a list, empty when none came back, even when the call failed.
            if (list == null)
            {
                list = new List<uint>();
            }
            return result.Result == RESULT.SUCCESS;
        }

        /// <summary>
        /// IDataViewAccess - Modifies the InstanceId for the given moduleId
        /// </summary>
        /// <param name="topologyId">topologyId where the module instances are to be considered</param>
        /// <param name="moduleId">moduleId on which the instanceIds are to be modified</param>
        /// <param name="oldInstanceId">OldIndexValue</param>
        /// <param name="newInstanceId">New IndexValue</param>
        /// <returns></returns>
        public bool ModifyInstanceIdForModuleInTopology(uint topologyId, uint moduleId, uint oldInstanceId, uint newInstanceId)
        {
            // The topology, module and old instance id together pick the instance whose id is
            // replaced.
            QACTRESULT result = _baseController.OfflineControllerHandle.ModifyInstanceIdForModuleInTopology(topologyId, moduleId, oldInstanceId, newInstanceId);
            if (result.Result != RESULT.SUCCESS)
            {
                return false;
            }
            return true;
        }
    }
}
