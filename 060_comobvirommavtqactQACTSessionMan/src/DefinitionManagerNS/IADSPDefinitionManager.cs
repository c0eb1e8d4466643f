using System.Collections.Generic;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS
{
    /// <summary>
    /// Gives access to the ADSP module definitions.
    /// </summary>
    internal interface IADSPDefinitionManager
    {
        /// <summary>
        /// Gets the list of ADSP module definitions
        /// </summary>
        QSMResult GetADSPBlockList(out IList<IModuleDefinition> modulesList);
    }
}
