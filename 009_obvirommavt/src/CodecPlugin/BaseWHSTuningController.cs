/*
 * Base for tuning controllers that keeps the host reference and turns the host's boolean answer
 * about module definitions into a CPResult. Subclasses supply how module changes are pushed back
 * to the session.
 */
using System.Collections.Generic;
using obviro.mm.avt.CodecPlugin.Utility;
using obviro.mm.avt.CodecPluginHost;
using System.Reflection;
using Microsoft.Win32;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.CodecPlugin
{
    public abstract class BaseWHSTuningController : IWHSTuningController
    {
        /// <summary>
        /// Shared with subclasses, which use it to reach the tuning host.
        /// </summary>
        protected ICPH_WHSTuning _whsTuningHost;

        protected BaseWHSTuningController(ICPH_WHSTuning whsTuningHost)
        {
            _whsTuningHost = whsTuningHost;
        }

        public CPResult GetDefinitionsFromSession(
            out IList<IModuleDefinition> moduleDefinitionsList)
        {
            // The out list is whatever the host assigned, even when the host reports failure.
            if(_whsTuningHost.GetAllModuleDefinitionsList(out moduleDefinitionsList))
            {
                return new CPResult();
            }
            return new CPResult(CPResult.RESULT_TYPE.ERROR, 
                CPResult.ERROR_CODE.UNKNOWN,
                "Unable to get Module Definitions from Host Side");
        }

        /// <summary>
        /// Implementations receive modules grouped by action, old-to-new module id replacements and
        /// per-module parameter differences, and report a per-module success flag grouped by
        /// action.
        /// </summary>
        public abstract CPResult SetModulesListToSession(
            Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionTypeToModuleListMap, 
            Dictionary<uint, uint> replaceModuleIdMap, 
            Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> diffModuleParamMap, 
            out Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> result);
    }
}
