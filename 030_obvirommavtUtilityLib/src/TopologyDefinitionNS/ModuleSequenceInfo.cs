/*
 * Holds a module identifier with an optional instance identifier and ProcId; Clone copies it, and
 * ReplaceBlockInfo overwrites part of it in place.
 */
namespace obviro.mm.avt.UtilityLib.TopologyDefinitionNS
{
    public class ModuleSequenceInfo
    {
        public uint ModuleId { get; set; }
        public ushort? InstanceId { get; set; }
        public ushort? ProcId { get; set; }

        public ModuleSequenceInfo(uint moduleId, ushort? instanceId, ushort? procId)
        {
            ModuleId = moduleId;
            InstanceId = instanceId;
            ProcId = procId;
        }

        public ModuleSequenceInfo Clone()
        {
            // All three values are value types, so changing the copy never changes the original.
            return new ModuleSequenceInfo(ModuleId, InstanceId, ProcId);
        }

        /// <summary>
        /// ProcId is kept, and InstanceId always becomes non-null.
        /// </summary>
        public void ReplaceBlockInfo(uint mid, ushort newInstanceId)
        {
            ModuleId = mid;
            InstanceId = newInstanceId;
        }
    }
}
