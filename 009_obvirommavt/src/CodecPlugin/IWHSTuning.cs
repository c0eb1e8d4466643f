/*
 * WHS tuning contract exposed as ICodecPlugin.WHSTuningHandle. One call reads module definitions
 * from the session, and the other applies module lists to it.
 */
using System.Collections.Generic;
using obviro.mm.avt.CodecPlugin.Utility;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.CodecPlugin
{
    public interface IWHSTuning
    {
        CPResult GetDefinitionsFromSession(out IList<IModuleDefinition> moduleDefinitionsList);
        /// <summary>
        /// Besides the module lists per action type, this takes a uint-to-uint replacement map and
        /// per-module parameter diffs keyed by uint, and reports a bool per module for each action.
        /// </summary>
        CPResult SetModulesListToSession(Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionTypeToModuleListMap,
                                         Dictionary<uint, uint> replaceModuleIdMap,
                                         Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> diffModuleParamMap,
                                         out Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> result);
    }
}
