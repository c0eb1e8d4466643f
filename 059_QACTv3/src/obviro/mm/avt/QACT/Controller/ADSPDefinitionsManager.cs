/*
 * Adapts the base controller's ADSP definition queries and updates to the feature-plugin host's
 * definitions-manager contract by translating each QACTRESULT into an FPResult. Each getter
 * forwards to the base controller and returns an empty FPResult on success. On failure it returns
 * an error FPResult whose message includes the identifier formatted by ConverterUtils, and most
 * getters also null their out value. SetModuleDefinition wraps one definition into the action,
 * parameter and module maps that SetModuleList expects. It refreshes ADSP calibration views only
 * when the returned summary confirms that module was updated. The only state is the base
 * controller given to the constructor.
 */
using System.Collections.Generic;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.QACT.Controller
{
    class ADSPDefinitionsManager : IFPH_DefinitionsManager
    {
        /// <summary>
        /// Set once by the constructor and dereferenced by every method, so a null passed in
        /// surfaces as a NullReferenceException on the first call.
        /// </summary>
        private IBaseController _baseController;
        public FPResult GetModuleDefinition(uint moduleId, out string moduleDefXmlStr)
        {
            QACTRESULT result = _baseController.GetADSPModuleDefinition((moduleId), out moduleDefXmlStr);

            if (result.Result == RESULT.SUCCESS)
            {
                return new FPResult();
            }
            // Clears whatever the base controller wrote, so a failed call never hands back a
            // partial or stale XML string.
            moduleDefXmlStr = null;
            return new FPResult(FPResult.RESULT_TYPE.ERROR,
                                  FPResult.ERROR_CODE.UNKOWN,
                                  "Unable to find the Module Definition for " +
                                  "Module Id = " + ConverterUtils.ConvertIDUInt32ToStr(moduleId));
        }

        public FPResult GetModuleDefinition(uint moduleId, out IModuleDefinition moduleDefinition)
        {
            QACTRESULT result = _baseController.GetModuleDefinition(DSP_TYPE.ADSP, (moduleId), out moduleDefinition);

            // Success needs both a SUCCESS code and a non-null definition; on failure the out
            // value is left as the base controller set it.
            if (result.Result == RESULT.SUCCESS && moduleDefinition != null)
            {
                return new FPResult();
            }
            return new FPResult(FPResult.RESULT_TYPE.ERROR,
                                  FPResult.ERROR_CODE.UNKOWN,
                                  "Unable to find the Module Definition for " +
                                  "Module Id = " + ConverterUtils.ConvertIDUInt32ToStr(moduleId));
        }

        public FPResult GetInterfaceDefinition(uint interfaceId, out string interfaceDefXmlStr)
        {
            QACTRESULT result = _baseController.GetInterfaceDefinition((interfaceId), out interfaceDefXmlStr);

            if (result.Result == RESULT.SUCCESS)
            {
                return new FPResult();
            }
            interfaceDefXmlStr = null;
            // Reports INVALID_INPUT_DATA rather than the UNKOWN code the module lookups use.
            return new FPResult(FPResult.RESULT_TYPE.ERROR,
                                  FPResult.ERROR_CODE.INVALID_INPUT_DATA,
                                  "Unable to find the Interface Definition for PId = " + ConverterUtils.ConvertIDUInt32ToStr(interfaceId));

        }

        public ADSPDefinitionsManager(IBaseController baseController)
        {
            _baseController = baseController;
        }

        public FPResult GetSupportedChannelTypes(out Dictionary<uint, string> ChannelMappingDictionary)
        {
            QACTRESULT result = _baseController.GetSupportedChannelTypes(out ChannelMappingDictionary);


            if (result.Result == RESULT.SUCCESS)
            {
                return new FPResult();
            }
            ChannelMappingDictionary = null;
            return new FPResult(FPResult.RESULT_TYPE.ERROR,
                                  FPResult.ERROR_CODE.INVALID_INPUT_DATA,
                                  "Unable to find the Channel mappings");
        }


        /// <summary>
        /// Pushes one edited definition through the generic list-based update path, then refreshes
        /// every open calibration view showing that module.
        /// </summary>
        public FPResult SetModuleDefinition(IModuleDefinition moduleDefinition)
        {
            // A single UPDATE entry whose list holds only this definition, so the summary can be
            // checked for exactly this object.
            Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionToModuleListMap =
                new Dictionary<ACTION_TYPE, IList<IModuleDefinition>>
                {
                    {
                        ACTION_TYPE.UPDATE, new List<IModuleDefinition>{moduleDefinition}
                    }
                };
            Dictionary<IParamDescription, DIFF_TYPE> paramDefinitionsAndEventMap = new Dictionary<IParamDescription, DIFF_TYPE>();
            // Marks every parameter as DIFFERENT so all of them are treated as changed. Add throws
            // ArgumentException if ParamDefinitions yields the same description twice.
            foreach (IParamDescription paramDescr in moduleDefinition.ParamDefinitions)
            {
                paramDefinitionsAndEventMap.Add(paramDescr, DIFF_TYPE.DIFFERENT);
            }
            // Keyed by ModuleId, matching the definition placed in the action map.
            Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> moduleToParamListMap =
                new Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>>
                {
                    {moduleDefinition.ModuleId, paramDefinitionsAndEventMap},
                };
            Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> resultSummary;
            QACTRESULT result = _baseController.SetModuleList(DSP_TYPE.ADSP, actionToModuleListMap, null,
                                                              null, moduleToParamListMap, out resultSummary);

            // The checks short-circuit in order, so a missing UPDATE entry or a missing module key
            // yields the error result instead of a KeyNotFoundException. The lookup uses the
            // definition object itself as the key.
            if (result.Result == RESULT.SUCCESS && resultSummary.ContainsKey(ACTION_TYPE.UPDATE) &&
                resultSummary[ACTION_TYPE.UPDATE].ContainsKey(moduleDefinition) &&
                resultSummary[ACTION_TYPE.UPDATE][moduleDefinition])
            {

                // Runs only after a confirmed update, so views never redraw from a definition the
                // host rejected.
                _baseController.OfflineControllerHandle.CalibrationViewManager.UpdateAllCalibrationViews(
                    DSP_TYPE.ADSP, moduleDefinition.ModuleId);
                return new FPResult();
            }
            return new FPResult(FPResult.RESULT_TYPE.ERROR,
                                 FPResult.ERROR_CODE.UNKOWN,
                                 "Unable to Update Module Definition on Host Side"
                );
        }

        /// <summary>
        /// Lookup of a specific placed instance, identified by topology, module and instance IDs,
        /// rather than by module ID alone.
        /// </summary>
        public FPResult GetModuleDefinition(uint topologyId, uint moduleId, uint instanceId, out IModuleDefinition moduleDefinition)
        {
            QACTRESULT result = _baseController.GetModuleDefinition(topologyId, moduleId, instanceId, out moduleDefinition);
            if (result.Result == RESULT.SUCCESS)
            {
                return new FPResult();
            }
            moduleDefinition = null;
            return new FPResult(FPResult.RESULT_TYPE.ERROR,
                                   FPResult.ERROR_CODE.INVALID_INPUT_DATA,
                                   "Module definition not found!");
        }

    }
}
