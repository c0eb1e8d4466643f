using System.Collections.Generic;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    /// <summary>
    /// Module discovery: updates gDsp/wDsp module definitions and copies or replaces calibration
    /// data when a module changes.
    /// </summary>
    public interface IModuleDiscoveryDataProcessor
    {
        /// <summary>
        /// Reports through the QSMResult alone whether ADSP module discovery is supported, because
        /// the method has no out parameter.
        /// </summary>
        QSMResult IsADSP_MDW_Supported();
        /// <summary>
        /// Maps topology id to topology name for the given module id.
        /// </summary>
        QSMResult GetADSPTopologiesInfo(uint moduleId, out Dictionary<uint, string> topNameMap);
        /// <summary>
        /// This function is to update the module definition for the module id, no action happend if found module with the moduleInfoList module Id.
        /// </summary>
        /// <param name="dspType"> gDsp or wDsp definition updation</param>
        /// <param name="actionType">ADD/DELETE/Update action</param>
        /// <param name="moduleInfoList">Module Info</param>
        /// <returns></returns>
        QSMResult UpdateModuleDefinition(DSP_TYPE dspType, ACTION_TYPE actionType, IModuleDefinition moduleInfoList);

        /// <summary>
        /// Bulk update API for gDsp and wDsp definition updation
        /// </summary>
        /// <param name="actionTypeToModuleListMap">ADD/DELETE/Update action</param>
        /// <param name="replaceModuleIdMap">list of moduleIds and toBeReplaced ModuleIds</param>
        /// <param name="overWriteModuleList">list of overWritten moduleIds</param>
        /// <param name="diffModuleParamMap">Param differences data for each module</param>
        /// <param name="resultSummary">status</param>
        /// <param name="dspType">gDst/wDsp  Default is gDsp</param>
        /// <returns></returns>
        QSMResult SetModuleList(Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionTypeToModuleListMap,
                                      Dictionary<uint, uint> replaceModuleIdMap, List<uint> overWriteModuleList,
                                      Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> diffModuleParamMap,
                                      out Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> resultSummary,
                                      DSP_TYPE dspType = DSP_TYPE.ADSP);                                

        /// <summary>
        /// Moves calibration data from the module being deleted to the module being added, across
        /// the topologies listed for each area.
        /// </summary>
        QSMResult ReplaceCalDataForModule(Dictionary<AREA, List<TopologyDefinition>> topologyMap, IModuleDefinition tobeDeletedModule, IModuleDefinition tobeAddedModule);
        /// <summary>
        /// Appends calibration data for a module to the topologies listed for each area.
        /// </summary>
        QSMResult AppendCalDataForModule(Dictionary<AREA, List<TopologyDefinition>> topologyMap, IModuleDefinition toBeAppendedModule);
    }
}
