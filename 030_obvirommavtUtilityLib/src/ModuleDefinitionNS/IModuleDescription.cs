/*
 * Module identity and placement: ModuleId is read-only, InstanceId and ProcId are nullable and
 * settable, and ReplaceBlockInfo or ReplaceModuleInstance take another description, a new instance
 * id, or both.
 */
using obviro.mm.avt.UtilityLib.Enums;

namespace obviro.mm.avt.UtilityLib.ModuleDefinitionNS
{
    public interface IModuleDescription
    {
        uint ModuleId { get; }

        ushort? InstanceId { get; set; }

        ushort? ProcId { get; set; }

        string ModuleName { get; set; }

        bool NewlyAdded { get; }

        bool IsBasicView { get; }

        VOCODER_MODULE_TYPE VocoderModuleType { get; set; }

        void ReplaceBlockInfo(IModuleDescription mid, ushort instanceId);

        void ReplaceBlockInfo(IModuleDescription mid);

        void ReplaceModuleInstance(ushort instanceId);
        
    }
}
