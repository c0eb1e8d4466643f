/*
 * Serves WHS codec module definitions from the codec plugin host rather than the base controller.
 * A lookup by ID fetches the full WHS list from the plugin on every call and picks the first entry
 * whose ModuleId matches. Updates go through the plugin host's SetModuleList; when the summary
 * confirms the module, only that module's WHS calibration view is refreshed. The XML getters,
 * channel types and the indexed lookup return error results without touching the plugin. The
 * plugin host given to the constructor is the only state.
 */
using System.Collections.Generic;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;
using System.Linq;

namespace obviro.mm.avt.QACT.Controller
{
    partial class WHSDefinitionsManager : IFPH_DefinitionsManager
    {
        /// <summary>
        /// Source of both the WHS definition list and the WHS calibration-view refresh.
        /// </summary>
        private QACTCodecPluginHost _codecPluginHost;

        public FPResult GetModuleDefinition(uint moduleId, out IModuleDefinition moduleDefinition)
        {
            // Gets the All modules associated with WHS Codec
            IList<IModuleDefinition> wHSModuleDefinitionList;
            // Nothing is cached, so each lookup reflects the plugin's current list.
            var result = _codecPluginHost.GetAllWHSModuleDefinitionsFromPlugin(out wHSModuleDefinitionList);
            if (result.Code == CodecPlugin.Utility.CPResult.ERROR_CODE.SUCCESS)
            {
                // Selects the required Module Definition based on moduleId
                moduleDefinition =
                    wHSModuleDefinitionList.FirstOrDefault(item => item.ModuleId == moduleId);
                if (moduleDefinition == null)
                {
                    return new FPResult(FPResult.RESULT_TYPE.ERROR,
                                          FPResult.ERROR_CODE.UNSUPPORTED_SERVICES,
                                          "Unable to find WHS Module Definition in CodecPlugin");
                }

                return new FPResult();
            }
            // A failed plugin query clears the out value so the caller never sees an uninitialised
            // definition.
            moduleDefinition = null;
            return new FPResult(FPResult.RESULT_TYPE.ERROR,
                                   FPResult.ERROR_CODE.UNSUPPORTED_SERVICES,
                                   "Unable to find WHS Module Definition in CodecPlugin");
        }

        public FPResult GetModuleDefinition(uint topologyId, uint moduleId, uint instanceId, out IModuleDefinition moduleDefinition)
        {
            // Instance-indexed lookups are never supported for WHS and report INVALID_INPUT_DATA.
            moduleDefinition = null;
            return new FPResult(FPResult.RESULT_TYPE.ERROR,
                                  FPResult.ERROR_CODE.INVALID_INPUT_DATA,
                                  "Module definition query not supported for WHS with indices!");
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
            // The two nulls stand for the arguments this single update does not use. Unlike the
            // base controller variants, no per-parameter map is passed at all.
            CodecPlugin.Utility.CPResult result = _codecPluginHost.SetModuleList(DSP_TYPE.WHS, actionToModuleListMap, null,
                                                              null, out resultSummary);
            // A plugin-level failure returns the plugin's own description, so the caller sees the
            // codec's reason instead of a generic message.
            if (result.Code != CodecPlugin.Utility.CPResult.ERROR_CODE.SUCCESS)
            {
                return new FPResult(FPResult.RESULT_TYPE.ERROR,
                                     FPResult.ERROR_CODE.UNKOWN,
                            result.Description);
            }
            // Checked only after the plugin reported success. The short-circuit order avoids
            // indexing a missing UPDATE entry or module key.
            if (resultSummary.ContainsKey(ACTION_TYPE.UPDATE) &&
                resultSummary[ACTION_TYPE.UPDATE].ContainsKey(moduleDefinition) &&
                resultSummary[ACTION_TYPE.UPDATE][moduleDefinition])
            {
                // Refreshes the calibration View associated with module passed.
                _codecPluginHost.RefreshWHSCalibrationViewForModule(moduleDefinition.ModuleId);
                return new FPResult();
            }
            return new FPResult(FPResult.RESULT_TYPE.ERROR,
                                 FPResult.ERROR_CODE.UNKOWN,
                                 "Unable to Update Module Definition on Host Side");
        }


        /// <summary>
        /// WHS definitions exist only as objects of the codec plugin, not as XML.
        /// </summary>
        public FPResult GetModuleDefinition(uint moduleId, out string moduleDefXmlStr)
        {
            moduleDefXmlStr = null;
            return new FPResult(FPResult.RESULT_TYPE.ERROR,
                FPResult.ERROR_CODE.UNSUPPORTED_SERVICES,
                "Cannot get WHS Definitions in XML Format");
        }

        public FPResult GetInterfaceDefinition(uint interfaceId, out string interfaceDefXmlStr)
        {
            interfaceDefXmlStr = null;
            return new FPResult(FPResult.RESULT_TYPE.ERROR,
                FPResult.ERROR_CODE.UNSUPPORTED_SERVICES,
                "Cannot get WHS Definitions in XML Format");
        }

        /// <summary>
        /// A WHS codec defines no channel types.
        /// </summary>
        public FPResult GetSupportedChannelTypes(out Dictionary<uint, string> ChannelMappingDictionary)
        {
            // Nulls the out dictionary and always reports UNSUPPORTED_SERVICES.
            ChannelMappingDictionary = null;
            return new FPResult(FPResult.RESULT_TYPE.ERROR,
                                  FPResult.ERROR_CODE.UNSUPPORTED_SERVICES,
                                  "Channel mappings are not supported for WHS");
        }

        public WHSDefinitionsManager(QACTCodecPluginHost codecPluginHost)
        {
            _codecPluginHost = codecPluginHost;
        }
    }
}
