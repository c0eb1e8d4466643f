using System.Collections.Generic;
using obviro.mm.avt.OBPM.Model;

namespace obviro.mm.avt.OBPM.Controller
{
    // Delegate for Online Connection Connection Discover Event
    public delegate void DelegateOnlineContrUpdateOperators(List<ModuleItemInfo> addmodulesItems, Dictionary<uint, uint> deleteOpModuleMap);
}
