/*
 * Declares an XML topology initializer, getters for codec block, module and PID databases,
 * per-codec-block area and topology getters, and yes-or-no delete checks keyed by numeric id.
 */
using System;

namespace obviro.mm.avt.CodecPlugin.Dirana3.Models
{
    public interface ICDSPDefinitionsDataBase
    {
        void InitializeDefinitions(String xmlTopoDefinition);
        CodecBlockDatabase GetCodecBlockDataBase();
        AreaDataBase GetAreaDataBase(CodecBlocks codecBlock);
        TopologyDataBase GetTopologyDataBase(CodecBlocks codecBlock);
        ModuleDataBase GetModuleDataBase();
        PIDDataBase GetPIDDataBase();
        bool CanDeletePIDDefinition(uint pIdId);
        bool CanDeleteModuleDefinition(uint moduleId);
        bool CanDeleteTopologyDefinition(uint topologyId);
    }
}
