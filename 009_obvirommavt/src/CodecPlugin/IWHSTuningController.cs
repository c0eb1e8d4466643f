/*
 * Controller-side copy of IWHSTuning with the same two signatures and CPResult returns.
 */
using System.Collections.Generic;
using obviro.mm.avt.CodecPlugin.Utility;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.CodecPlugin
{
    public interface IWHSTuningController
    {
        CPResult GetDefinitionsFromSession(out IList<IModuleDefinition> moduleDefinitionsList);
        /// <summary>
        /// The out result is keyed by ACTION_TYPE, and each entry holds a bool per
        /// IModuleDefinition. replaceModuleIdMap and diffModuleParamMap are both keyed by uint.
        /// </summary>
        CPResult SetModulesListToSession(Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionTypeToModuleListMap,
                                         Dictionary<uint, uint> replaceModuleIdMap,
                                         Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> diffModuleParamMap,
                                         out Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> result);
    }
}
