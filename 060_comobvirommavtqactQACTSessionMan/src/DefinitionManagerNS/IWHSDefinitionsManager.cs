using System.Collections.Generic;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS
{
    /// <summary>
    /// Reads and updates WHS module definitions.
    /// </summary>
    internal interface IWHSDefinitionsManager
    {
        /// <summary>
        /// Gets the WHS module definition of the given module
        /// </summary>
        QSMResult GetWHSModuleDefinition(uint moduleId, out IModuleDefinition moduleDefinition, bool shouldClone = false);

        /// <summary>
        /// Gets all the WHS module definitions
        /// </summary>
        QSMResult GetAllWHSModuleDefinitions(out IList<IModuleDefinition> moduleDefinitionsList);

        /// <summary>
        /// Updates a WHS module definition according to the given action
        /// </summary>
        QSMResult UpdateWHSModuleDefinition(ACTION_TYPE actionType, IModuleDefinition moduleInfo);
    }
}
