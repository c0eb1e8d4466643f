using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Diagnostics.Contracts;

using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;

namespace obviro.mm.avt.ObteRa.DnDDesigners
{
    /// <summary>
    /// Most calls return false on error; out collections are filled by the implementation and then
    /// belong to the caller.
    /// </summary>
    public interface ITopologyDesignerController
    {
        /// <summary>
        /// Call to get all area definitions - set by the client, if different from default...
        /// </summary>
        bool GetAllAreaDefintions(out IList<UtilityLib.AreaDefinitionNS.IAreaDefinition> areaDefinitionsList);
        /// <summary>
        /// Call to get all topology definitions
        /// </summary>
        /// <param name="topologyDefinitionsList">A valid non-null object will be filled up by this function...and must be managed (deleted) by the client...</param>
        /// <returns>False, if an error is encountered</returns>
        bool GetAllTopologyDefintions(out IList<ITopologyDefinition> topologyDefinitionsList);

        /// <summary>
        /// Call to get all topology UI info
        /// </summary>
        bool GetAllTopologyUIInfo(out Dictionary<UInt32, ITopologyUIInfo> topologyUIInfoMap);

        /// <summary>
        /// Call to get all module definitions
        /// </summary>
        bool GetAllModuleDefinitons(out Dictionary<DSP_TYPE, IList<IModuleDefinition>> moduleDefinitonsList);

        /// <summary>
        /// Call to get the loaded module definitions for a particular DSP_TYPE (side)..
        /// </summary>
        /// <param name="type">The DSP_TYPE (side) for which to fetch module definitions</param>
        /// <param name="moduleList">A valid non-null object will be filled up by this function...and must be managed (deleted) by the client...</param>
        /// <returns>False, if an error is encountered</returns>
        bool GetAllModuleDefinitionsForDSPType(DSP_TYPE type, out IList<IModuleDefinition> moduleList);

        /// <summary>
        /// Topologies are grouped by action type, and resultSummary reports success for each
        /// topology under each action.
        /// </summary>
        bool SetTopologyDefinitions(Dictionary<ACTION_TYPE, IList<ITopologyDefinition>> actionTypeToTopologiesListMap, 
                                out Dictionary<ACTION_TYPE, Dictionary<ITopologyDefinition, bool>> resultSummary);

        /// <summary>
        /// Topology UI info is keyed by topology ID, matching GetAllTopologyUIInfo.
        /// </summary>
        bool SetTopologyUIInfo(UInt32 topologyId, ITopologyUIInfo topologyUIInfo);
        /// <summary>
        /// Same per-topology result reporting as SetTopologyDefinitions, with one more grouping by
        /// area.
        /// </summary>
        bool SetAreaDefinitions(
            Dictionary<AREA, Dictionary<ACTION_TYPE, IList<ITopologyDefinition>>> actionTypeToAreaListMap,
            out Dictionary<ACTION_TYPE, Dictionary<ITopologyDefinition, bool>> resultSummary);

        /// <summary>
        /// Checks whether a topology is in use in the given area.
        /// </summary>
        bool IsTopologyInUse(AREA areaType, UInt32 topologyId);

        /// <summary>
        /// Callers check this before using instance-ID features such as
        /// ModifyInstanceIdForModuleInTopology.
        /// </summary>
        bool IsInstanceIdSupported();

        /// <summary>
        /// Callers check this before calling GetProcIdsList.
        /// </summary>
        bool IsProcIdSupported();

        /// <summary>
        /// Maps each proc ID to its display name.
        /// </summary>
        bool GetProcIdsList(out Dictionary<UInt32, string> procIdToNameMap);

        /// <summary>
        /// Returns the module content IDs that are disabled.
        /// </summary>
        bool GetDisabledModuleContent(out List<UInt32> list);

        /// <summary>
        /// oldInstanceId identifies the module instance in the topology that is changed to
        /// newInstanceId.
        /// </summary>
        bool ModifyInstanceIdForModuleInTopology(UInt32 topologyId, UInt32 moduleId, UInt32 oldInstanceId, UInt32 newInstanceId);

    }

    /// <summary>
    /// Internal to this assembly; handlers get the change details in the event args.
    /// </summary>
    internal delegate void OnInstanceIdModifiedDelegate(InstanceIdModifiedEventArgs instanceIdModifiedEventArgs);


}
