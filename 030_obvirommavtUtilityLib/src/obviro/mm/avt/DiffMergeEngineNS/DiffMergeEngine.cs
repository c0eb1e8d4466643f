/*
 * Compares a reference set of DSP definitions against a session or target set and sorts the items
 * into SAME, NEW, DIFFERENT or NOT_FOUND buckets keyed by DIFF_TYPE. Module definitions, topology
 * definitions and per-device use-case graphs each have their own public method. Each method
 * matches items by an ID (ModuleId, TopologyID, DeviceId or use-case key) and hands the detailed
 * comparison to the item's own CompareTo. The public methods share no state and can be called in
 * any order; the use-case path calls the private DiffUsecaseDefinitions once per matched device to
 * get per-use-case detail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.DiffMergeEngineNS
{
    /// <summary>
    /// Holds no fields, so one instance can serve any number of comparisons.
    /// </summary>
    public class DiffMergeEngine
    {
        /// <summary>
        /// Classifies reference modules against session modules by ModuleId and also reports
        /// deprecated, stubbed and replacement relationships. Buckets in diffTypeToModuleDataMap
        /// hold reference modules, except NOT_FOUND, which holds session modules with no reference
        /// counterpart; empty buckets are left out of the map.
        /// </summary>
        public DME_Result DiffModuleDefinitions(
            DSP_TYPE dspType,
            IList<IModuleDefinition> sessionModuleDefinitions, 
            IList<IModuleDefinition> referenceModuleDefinitions, 
            out Dictionary<DIFF_TYPE, IList<IModuleDefinition>> diffTypeToModuleDataMap,
            out Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> diffModuleParamMap,
            out Dictionary<IModuleDefinition, IModuleDefinition> replaceModuleMap, 
            out IList<uint> deprecatedModuleIdsList,
            out IList<uint> stubbedModuleIdsList)
        {
            // Stays null unless at least one module compares as different, so callers must
            // null-check it before use.
            diffModuleParamMap = null;
            replaceModuleMap = new Dictionary<IModuleDefinition,IModuleDefinition>();
            DME_Result result = new DME_Result();
            diffTypeToModuleDataMap = new Dictionary<DIFF_TYPE, IList<IModuleDefinition>>();
            List<IModuleDefinition> sameModuleList = new List<IModuleDefinition>();
            List<IModuleDefinition> newModuleList = new List<IModuleDefinition>();
            List<IModuleDefinition> diffModuleList = new List<IModuleDefinition>();
            List<IModuleDefinition> notFoundModuleList = new List<IModuleDefinition>();
            List<uint> deprecatedModuleIdsList_ = new List<uint>();
            List<uint> stubbedModuleIdsList_ = new List<uint>();
            // Collects the IDs of modules named as replacements through ReplacedBy; the loop then
            // skips those reference modules entirely. The skip applies only when the replaced
            // module comes earlier in referenceModuleDefinitions. With reference order [10
            // (ReplacedBy 20), 20] and a session containing 10, module 20 is never classified and
            // never added to the deprecated or stubbed lists. With order [20, 10], module 20 is
            // processed normally first.
            List<uint> replacedModuleIdsList = new List<uint>();
            foreach (IModuleDefinition referenceModule in referenceModuleDefinitions)
            {
                if (!replacedModuleIdsList.Contains(referenceModule.ModuleId))
                {
                    // A null result means the session lacks a module with this ID.
                    IModuleDefinition matchingModule = sessionModuleDefinitions.FirstOrDefault(i => i.ModuleId == referenceModule.ModuleId);
                    // Deprecated and Stubbed are recorded on a null check alone, independently of
                    // how the module is classified below; a Stubbed value of false still lands in
                    // the stubbed list.
                    if (null != referenceModule.Deprecated)
                    {
                        deprecatedModuleIdsList_.Add(referenceModule.ModuleId);
                    }
                    if (null != referenceModule.Stubbed)
                    {
                        stubbedModuleIdsList_.Add(referenceModule.ModuleId);
                    }
                    // in case the current module has been replaced by another module
                    if (null != referenceModule.ReplacedBy)
                    {
                        // A replacement pair is recorded only when the session still has the old
                        // module and the replacement exists among the reference modules. The key
                        // is the old reference module and the value is the new one. Either way,
                        // this module gets no SAME, DIFFERENT or NEW classification.
                        if (null != matchingModule)
                        {
                            IModuleDefinition matchingModule2 = referenceModuleDefinitions.FirstOrDefault(i => i.ModuleId == referenceModule.ReplacedBy.Value);
                            if (null != matchingModule2)
                            {
                                replaceModuleMap.Add(referenceModule, matchingModule2);
                                replacedModuleIdsList.Add(matchingModule2.ModuleId);
                            }
                        }
                    }
                        // in case the current module replaces another module, check the Replaces (with matching mid) and add that module to the ReplacedModule list
                    else if (null != referenceModule.Replaces && referenceModule.Replaces.Count > 0)
                    {
                        // Here each key is a session module and each value is the reference module
                        // that supersedes it, so in both branches the key is the module being
                        // replaced, though the keys come from different lists. A module with a
                        // non-empty Replaces list is not classified either.
                        foreach (uint mid in referenceModule.Replaces)
                        {
                            IModuleDefinition matchingModule2 = sessionModuleDefinitions.FirstOrDefault(i => i.ModuleId == mid);
                            if (null != matchingModule2)
                            {
                                replaceModuleMap.Add(matchingModule2, referenceModule);
                            }

                        }
                    }
                    else if (null != matchingModule)
                    {
                        Dictionary<IParamDescription, DIFF_TYPE> paramDiffMap;
                        // The session module is the receiver and the reference module the
                        // argument. Any result other than DIFF_CODE.SAME marks the module as
                        // DIFFERENT and keeps its per-parameter map.
                        DIFF_CODE diffCode = matchingModule.CompareTo(dspType, referenceModule, out paramDiffMap);
                        if (DIFF_CODE.SAME == diffCode)
                        {
                            // INCLUDE IT IN THE DIFF MERGE OUTPUT
                            sameModuleList.Add(referenceModule);
                        }
                        else
                        {
                            diffModuleList.Add(referenceModule);
                            if (null == diffModuleParamMap)
                            {
                                diffModuleParamMap = new Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>>();
                            }
                            // If a ModuleId repeats in the reference list, only the first
                            // differing module's parameter map is kept, though every differing
                            // duplicate is still added to diffModuleList.
                            if (!diffModuleParamMap.ContainsKey(referenceModule.ModuleId))
                            {
                                diffModuleParamMap.Add(referenceModule.ModuleId, paramDiffMap);
                            }
                        }
                    }
                        // if the current module has been stubbed, and the target doesnt contain that module, that mean the target is older and doesnt contain the stubbed module
                    else if (null == referenceModule.Stubbed || false == referenceModule.Stubbed.Value)
                    {
                        // Reached when the session has no module with this ID. A module whose
                        // Stubbed value is true is not reported as NEW, but it still appears in
                        // the stubbed ID list.
                        newModuleList.Add(referenceModule);
                    }
                }
            }

            // This second pass finds session modules absent from the reference set and reports
            // them whatever their deprecation or replacement flags.
            foreach (IModuleDefinition sessionModule in sessionModuleDefinitions)
            {
                IModuleDefinition matchingModule = referenceModuleDefinitions.FirstOrDefault(i => i.ModuleId == sessionModule.ModuleId);
                if (null == matchingModule)
                {
                    notFoundModuleList.Add(sessionModule);
                }
            }

            if (sameModuleList.Count > 0)
                diffTypeToModuleDataMap.Add(DIFF_TYPE.SAME, sameModuleList);
            if (newModuleList.Count > 0)
                diffTypeToModuleDataMap.Add(DIFF_TYPE.NEW, newModuleList);
            if (diffModuleList.Count > 0)
                diffTypeToModuleDataMap.Add(DIFF_TYPE.DIFFERENT, diffModuleList);
            if (notFoundModuleList.Count > 0)
                diffTypeToModuleDataMap.Add(DIFF_TYPE.NOT_FOUND, notFoundModuleList);

            // Both out lists are assigned here, non-null and possibly empty.
            deprecatedModuleIdsList = deprecatedModuleIdsList_;
            stubbedModuleIdsList = stubbedModuleIdsList_;

            return result;
        }

        /// <summary>
        /// Classifies reference topologies against target topologies by TopologyID. It combines the
        /// topology's own CompareTo with a parameter-level comparison of each module the topology
        /// contains. diffTopoModuleMap receives a per-module DIFF_TYPE map only for topologies
        /// judged DIFFERENT.
        /// </summary>
        public DME_Result DiffTopologyDefinitions(
            IList<ITopologyDefinition> targetTopoDefinitions, 
            IList<ITopologyDefinition> referenceTopoDefinitions, 
            IList<IModuleDefinition> targetModuleDefinitions, 
            IList<IModuleDefinition> referenceModuleDefinitions, 
            out Dictionary<DIFF_TYPE, IList<ITopologyDefinition>> diffTypeToTopoDataMap, 
            out Dictionary<uint, Dictionary<IModuleDescription,DIFF_TYPE>> diffTopoModuleMap)
        {
            diffTopoModuleMap = new Dictionary<uint, Dictionary<IModuleDescription,DIFF_TYPE>>();
            DME_Result result = new DME_Result();
            diffTypeToTopoDataMap = new Dictionary<DIFF_TYPE, IList<ITopologyDefinition>>();
            List<ITopologyDefinition> sameTopoList = new List<ITopologyDefinition>();
            List<ITopologyDefinition> newTopoList = new List<ITopologyDefinition>();
            List<ITopologyDefinition> diffTopoList = new List<ITopologyDefinition>();
            List<ITopologyDefinition> notFoundTopoList = new List<ITopologyDefinition>();
            foreach (ITopologyDefinition referenceTopo in referenceTopoDefinitions)
            {
                ITopologyDefinition matchingTopo = targetTopoDefinitions.FirstOrDefault(i => i.TopologyID == referenceTopo.TopologyID);
                if (null != matchingTopo)
                {
                    Dictionary<IModuleDescription, DIFF_TYPE> referenceTopoDiffModuleMap;
                    Dictionary<IModuleDescription, DIFF_TYPE> diffModuleMap = new Dictionary<IModuleDescription,DIFF_TYPE>();
                    bool topoIsEqual = true;
                    // Yields an overall code and a per-module DIFF_TYPE map. The overall code
                    // alone can make the topology DIFFERENT even when every module below is SAME.
                    DIFF_CODE result1 = matchingTopo.CompareTo(referenceTopo, out referenceTopoDiffModuleMap);
                    if (DIFF_CODE.SAME != result1)
                    {
                        topoIsEqual = false;
                    }
                    foreach (IModuleDescription modDesc in referenceTopoDiffModuleMap.Keys)
                    {
                        IModuleDefinition ref_mod_def = referenceModuleDefinitions.FirstOrDefault(x => x.ModuleId == modDesc.ModuleId);
                        IModuleDefinition target_mod_def = targetModuleDefinitions.FirstOrDefault(x => x.ModuleId == modDesc.ModuleId);
                        // Only modules that the topology comparison calls SAME and that exist in
                        // both module definition lists are compared further. A module marked SAME
                        // but missing from either list falls to the else branch, which makes the
                        // topology DIFFERENT yet records the module itself as SAME.
                        if (DIFF_TYPE.SAME == referenceTopoDiffModuleMap[modDesc] && null != ref_mod_def && null != target_mod_def)
                        {
                            Dictionary<IParamDescription, DIFF_TYPE> module_param_diff_type_map;
                            // Here the reference definition is the receiver, and DSP_TYPE.ADSP is
                            // used whatever DSP type the caller works with. Only
                            // DIFF_CODE.MODULE_PARAM_LIST turns the module DIFFERENT; any other
                            // non-SAME code is recorded as SAME and leaves topoIsEqual untouched.
                            DIFF_CODE result_modules = ref_mod_def.CompareTo(DSP_TYPE.ADSP, target_mod_def, out module_param_diff_type_map);
                            if (DIFF_CODE.MODULE_PARAM_LIST == result_modules)
                            {
                                topoIsEqual = false;
                                diffModuleMap.Add(modDesc, DIFF_TYPE.DIFFERENT);
                            }
                            else
                                diffModuleMap.Add(modDesc, DIFF_TYPE.SAME);
                        }
                        else
                        {
                            // Example: if the topology compares SAME with module A as SAME and
                            // module B as NEW, B alone makes the topology DIFFERENT, and its map
                            // holds A (SAME or DIFFERENT by parameters) and B as NEW.
                            topoIsEqual = false;
                            diffModuleMap.Add(modDesc, referenceTopoDiffModuleMap[modDesc]);
                        }
                    }
                    if (topoIsEqual)
                    {
                        sameTopoList.Add(referenceTopo);
                    }
                    else
                    {
                        diffTopoList.Add(referenceTopo);
                        // If a TopologyID repeats in the reference list, only the first differing
                        // topology keeps its module map.
                        if (!diffTopoModuleMap.ContainsKey(referenceTopo.TopologyID))
                        {
                            diffTopoModuleMap.Add(referenceTopo.TopologyID, diffModuleMap);
                        }
                    }
                }
                else
                {
                    // NEW means the target has no topology with this ID.
                    newTopoList.Add(referenceTopo);
                }

            }

            // The loop variables hold topologies, not modules: target topologies with no reference
            // counterpart become NOT_FOUND.
            foreach (ITopologyDefinition sessionModule in targetTopoDefinitions)
            {
                ITopologyDefinition matchingModule = referenceTopoDefinitions.FirstOrDefault(i => i.TopologyID == sessionModule.TopologyID);
                if (null == matchingModule)
                {
                    notFoundTopoList.Add(sessionModule);
                }
            }

            if (sameTopoList.Count > 0)
                diffTypeToTopoDataMap.Add(DIFF_TYPE.SAME, sameTopoList);
            if (newTopoList.Count > 0)
                diffTypeToTopoDataMap.Add(DIFF_TYPE.NEW, newTopoList);
            if (diffTopoList.Count > 0)
                diffTypeToTopoDataMap.Add(DIFF_TYPE.DIFFERENT, diffTopoList);
            if (notFoundTopoList.Count > 0)
                diffTypeToTopoDataMap.Add(DIFF_TYPE.NOT_FOUND, notFoundTopoList);
            return result;
        }

        /// <summary>
        /// For each reference device whose DeviceId appears in the target, flags the device as
        /// DIFFERENT when its use-case graphs differ and records per-use-case detail from
        /// DiffUsecaseDefinitions. Reference devices with no target match, and devices found only
        /// in the target, appear in none of the outputs.
        /// </summary>
        public DME_Result DiffDeviceUsecaseDefinitions(
            Dictionary<IDeviceData, Dictionary<uint, IUseCaseGraphData>> targetUsecaseDefinitions,
            Dictionary<IDeviceData, Dictionary<uint, IUseCaseGraphData>> referenceUsecaseDefinitions,
            out Dictionary<DIFF_TYPE, IList<IDeviceData>> diffTypeToDeviceMap,
            out Dictionary<uint, Dictionary<IUseCaseGraphData, DIFF_TYPE>> diffUsecaseDataMap,
            out Dictionary<IDeviceData, Dictionary<IUseCaseGraphData, IUseCaseGraphData>> diffUsecaseDefinitions)
        {
            DME_Result result = new DME_Result();
            diffTypeToDeviceMap = new Dictionary<DIFF_TYPE, IList<IDeviceData>>();
            diffUsecaseDataMap = new Dictionary<uint, Dictionary<IUseCaseGraphData, DIFF_TYPE>>();
            diffUsecaseDefinitions = new Dictionary<IDeviceData, Dictionary<IUseCaseGraphData, IUseCaseGraphData>>();

            // The DIFFERENT key is always present, even when its list stays empty, so callers can
            // index it directly; no other DIFF_TYPE key is ever added.
            diffTypeToDeviceMap.Add(DIFF_TYPE.DIFFERENT, new List<IDeviceData>());


            DIFF_CODE diffCode = DIFF_CODE.SAME;
            foreach (IDeviceData refDeviceData in referenceUsecaseDefinitions.Keys)
            {
                IDeviceData matchingDeviceData = targetUsecaseDefinitions.Keys.FirstOrDefault(X => X.DeviceId ==  refDeviceData.DeviceId);
                if (null != matchingDeviceData)
                {
                    Dictionary<uint, IUseCaseGraphData> refUsecasesData = referenceUsecaseDefinitions[refDeviceData];
                    Dictionary<uint, IUseCaseGraphData> targetUsecasesData = targetUsecaseDefinitions[matchingDeviceData];
                    // Different use-case counts decide the device without inspecting any graph.
                    // With equal counts, the first key missing from the target, or the first graph
                    // whose CompareTo is not SAME, adds the device, and break stops further
                    // checks, so each device is listed at most once.
                    if (refUsecasesData.Count != targetUsecasesData.Count)
                    {
                        diffTypeToDeviceMap[DIFF_TYPE.DIFFERENT].Add(refDeviceData);
                    }
                    else
                    {
                        foreach(uint key in refUsecasesData.Keys)
                        {
                            if (false == targetUsecasesData.ContainsKey(key))
                            {
                                diffTypeToDeviceMap[DIFF_TYPE.DIFFERENT].Add(refDeviceData);
                                break;
                            }
                            Dictionary<ISubGraphData, DIFF_TYPE> subGraph_diff = null;
                            Dictionary<ISubGraphConnectionInfo, DIFF_TYPE> connectionInfo_diff = null;
                            // The subgraph and connection detail is discarded; only the overall
                            // code matters here.
                            diffCode = refUsecasesData[key].CompareTo(targetUsecasesData[key], out subGraph_diff, out connectionInfo_diff);
                            if (DIFF_CODE.SAME != diffCode)
                            {
                                diffTypeToDeviceMap[DIFF_TYPE.DIFFERENT].Add(refDeviceData);
                                break;
                            }
                        }
                    }
                    Dictionary<IUseCaseGraphData, DIFF_TYPE> usecaseDiff;
                    Dictionary<IUseCaseGraphData, IUseCaseGraphData> usecaseDiffData_ = null;
                    // Runs for every matched device, flagged or not. result is overwritten each
                    // time, so the returned value comes from the last matched device, or is the
                    // initial object if no device matched.
                    result = DiffUsecaseDefinitions(referenceUsecaseDefinitions[refDeviceData], targetUsecaseDefinitions[matchingDeviceData], out usecaseDiff, out usecaseDiffData_);
                    // Add requires DeviceId to be unique among matched reference devices, whereas
                    // diffUsecaseDefinitions below is keyed by the device object and checked
                    // before adding.
                    diffUsecaseDataMap.Add(refDeviceData.DeviceId, usecaseDiff);
                    if (false == diffUsecaseDefinitions.ContainsKey(refDeviceData))
                    {
                        diffUsecaseDefinitions.Add(refDeviceData, usecaseDiffData_);
                    }
                }
            }
            
            return result;
        }

        /// <summary>
        /// Compares two use-case maps key by key. Example: reference keys {1, 2} and target keys
        /// {2, 3} give 1 as NEW (keyed by the reference graph), 2 as SAME or DIFFERENT, and 3 as
        /// NOT_FOUND (keyed by the target graph).
        /// </summary>
        private DME_Result DiffUsecaseDefinitions(
            Dictionary<uint, IUseCaseGraphData> refUsecasesData,
            Dictionary<uint, IUseCaseGraphData> targetUsecasesData,
            out Dictionary<IUseCaseGraphData, DIFF_TYPE> diffMap,
            out Dictionary<IUseCaseGraphData, IUseCaseGraphData> usecaseDiffDictionary)
        {
            DME_Result result = new DME_Result();
            diffMap = new Dictionary<IUseCaseGraphData, DIFF_TYPE>();
            usecaseDiffDictionary = new Dictionary<IUseCaseGraphData,IUseCaseGraphData>();
            foreach (uint usecaseId in refUsecasesData.Keys)
            {
                if (false == targetUsecasesData.ContainsKey(usecaseId))
                {
                    diffMap.Add(refUsecasesData[usecaseId], DIFF_TYPE.NEW);
                }
                else
                {
                    Dictionary<ISubGraphData, DIFF_TYPE> subGraphDiff;
                    Dictionary<ISubGraphConnectionInfo, DIFF_TYPE> connectionInfoDiff;
                    // Only the overall code is used; the subgraph and connection maps are left
                    // unread.
                    if (refUsecasesData[usecaseId].CompareTo(targetUsecasesData[usecaseId], out subGraphDiff, out connectionInfoDiff) == DIFF_CODE.SAME)
                    {
                        diffMap.Add(refUsecasesData[usecaseId], DIFF_TYPE.SAME);
                    }
                    else
                    {
                        diffMap.Add(refUsecasesData[usecaseId], DIFF_TYPE.DIFFERENT);
                        // Only differing use cases get an entry here, pairing the reference graph
                        // with its target counterpart so callers can inspect both.
                        usecaseDiffDictionary.Add(refUsecasesData[usecaseId], targetUsecasesData[usecaseId]);
                    }
                }
            }

            // NOT_FOUND entries are keyed by the target graph object, so diffMap mixes reference
            // and target objects as keys.
            foreach (uint usecaseId in targetUsecasesData.Keys)
            {
                if (false == refUsecasesData.ContainsKey(usecaseId))
                {
                    diffMap.Add(targetUsecasesData[usecaseId], DIFF_TYPE.NOT_FOUND);
                }
            }

            // The returned object is new and carries nothing from the comparison; all findings
            // travel through the out parameters.
            return result;
        }
    }
}
