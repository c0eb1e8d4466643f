using System.Collections.Generic;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS
{
    /// <summary>
    /// Applies module changes grouped by action type.
    /// </summary>
    internal interface IWDSPDefinitionManager
    {
        /// <summary>
        /// Sets the WDSP module definitions grouped by the action to be performed on them
        /// </summary>
        QSMResult SetWDSPModuleList(Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionTypeToModuleListMap);
    }
}
