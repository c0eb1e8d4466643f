/*==============================================================================
This file defines the ModuleNodeTag which is the Tag of the node control that is 
bound to the graph control
==============================================================================*/
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;

namespace obviro.mm.avt.ObteRa.DnDDesigners
{
    /// <summary>
    /// Set as each node's Tag. FindNode and other node lookups read ModuleDescription for the
    /// module id and instance id.
    /// </summary>
    internal class ModuleNodeTag
    {
        private ModuleSequenceInfo _moduleSeqInfo;
        private IModuleDescription _moduleDescription;

        public ModuleSequenceInfo ModuleSeqInfo
        { get { return _moduleSeqInfo; } }

        public IModuleDescription ModuleDescription
        { get { return _moduleDescription; } }

        /// <summary>
        /// Both references are kept as given and never replaced, because the class has getters
        /// only.
        /// </summary>
        public ModuleNodeTag(ModuleSequenceInfo moduleSequenceInfo,
            IModuleDescription moduleDescription)
        {
            _moduleDescription = moduleDescription;
            _moduleSeqInfo = moduleSequenceInfo;
        }
    }
}
