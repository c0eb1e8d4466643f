/*
 * Model-side twin of DelegateOnlineContrUpdateOperators, with the same added-modules list and
 * deletion map parameters.
 */
using System.Collections.Generic; 

namespace obviro.mm.avt.OBPM.Model
{
    public delegate void DelegateOnlineModelUpdateOperators(List<ModuleItemInfo> addmodulesItems, Dictionary<uint, uint> deleteOpModuleMap);
}
