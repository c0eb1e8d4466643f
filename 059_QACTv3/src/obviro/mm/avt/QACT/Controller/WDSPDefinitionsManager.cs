/*
 * Implements the definitions-manager contract for WDSP, forwarding only module lookup by ID,
 * channel types and single-module updates to the base controller. The XML getters and the
 * topology/instance-indexed lookup return error results without calling anything.
 * SetModuleDefinition builds a one-entry UPDATE map and passes null where the ADSP variant passes
 * a per-parameter difference map. Like the ADSP variant, it refreshes WDSP calibration views only
 * when the summary marks the module as updated. The base controller from the constructor is the
 * only state.
 */
using System.Collections.Generic;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;

namespace obviro.mm.avt.QACT.Controller
{
    class WDSPDefinitionsManager : IFPH_DefinitionsManager
    {
        private IBaseController _baseController;
        /// <summary>
        /// WDSP definitions are never served as XML, so this always fails with
        /// UNSUPPORTED_SERVICES.
        /// </summary>
        public FPResult GetModuleDefinition(uint moduleId, out string moduleDefXmlStr)
        {
            moduleDefXmlStr = null;
            return new FPResult(FPResult.RESULT_TYPE.ERROR,
                FPResult.ERROR_CODE.UNSUPPORTED_SERVICES,
                "Cannot get WDSP Definitions in XML Format");
        }

        public FPResult GetModuleDefinition(uint moduleId, out IModuleDefinition wDspModuleDefinition)
        {
            QACTRESULT result = _baseController.GetModuleDefinition(DSP_TYPE.WDSP,
                 (moduleId), out wDspModuleDefinition);
            // Success needs both a SUCCESS code and a non-null definition. On failure the out
            // value keeps whatever the base controller assigned.
            if (result.Result == RESULT.SUCCESS && wDspModuleDefinition != null)
            {
                return new FPResult();
            }
            return new FPResult(FPResult.RESULT_TYPE.ERROR,
                 FPResult.ERROR_CODE.UNSUPPORTED_SERVICES,
                 "Unable to find WDSP Interface Definition in Session Manager");
        }


        /// <summary>
        /// Instance-indexed lookups always fail, with INVALID_INPUT_DATA rather than
        /// UNSUPPORTED_SERVICES.
        /// </summary>
        public FPResult GetModuleDefinition(uint topologyId, uint moduleId, uint instanceId, out IModuleDefinition moduleDefinition)
        {
            moduleDefinition = null;
            return new FPResult(FPResult.RESULT_TYPE.ERROR,
                   FPResult.ERROR_CODE.INVALID_INPUT_DATA,
                   "Module definition query not supported for WDSP with indices!");
        }

        public FPResult GetInterfaceDefinition(uint interfaceId, out string interfaceDefXmlStr)
        {
            interfaceDefXmlStr = null;
            return new FPResult(FPResult.RESULT_TYPE.ERROR,
                FPResult.ERROR_CODE.UNSUPPORTED_SERVICES,
                "Cannot get WDSP Definitions in XML Format");

        }

        public WDSPDefinitionsManager(IBaseController baseController)
        {
            _baseController = baseController;
        }

        public FPResult GetSupportedChannelTypes(out Dictionary<uint, string> ChannelMappingDictionary)
        {
            // Channel mappings come from the base controller exactly as in the ADSP variant; the
            // DSP type plays no part in the query.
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


        public FPResult SetModuleDefinition(IModuleDefinition moduleDefinition)
        {
            Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionToModuleListMap =
                new Dictionary<ACTION_TYPE, IList<IModuleDefinition>>
                {
                    {
                        ACTION_TYPE.UPDATE, new List<IModuleDefinition>{moduleDefinition}
                    }
                };

            Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> resultSummary;
            // The per-parameter difference map is null here, so only the module list drives the
            // update.
            QACTRESULT result = _baseController.SetModuleList(DSP_TYPE.WDSP, actionToModuleListMap, null,
                                                              null, null, out resultSummary);

            // The short-circuit order guards each dictionary index against a missing key before
            // its value is read.
            if (result.Result == RESULT.SUCCESS && resultSummary.ContainsKey(ACTION_TYPE.UPDATE) &&
                resultSummary[ACTION_TYPE.UPDATE].ContainsKey(moduleDefinition) &&
                resultSummary[ACTION_TYPE.UPDATE][moduleDefinition])
            {

                // Refreshes WDSP views for this module only after the summary confirms the update.
                _baseController.OfflineControllerHandle.CalibrationViewManager.UpdateAllCalibrationViews(
                    DSP_TYPE.WDSP, moduleDefinition.ModuleId);
                return new FPResult();
            }
            return new FPResult(FPResult.RESULT_TYPE.ERROR,
                                 FPResult.ERROR_CODE.UNKOWN,
                                 "Unable to Update Module Definition on Host Side"
                );
        }
    }
}
