/*
 * Graph module info extended with an instance id and metadata, compared through DIFF_CODE.
 */
namespace obviro.mm.avt.UtilityLib.GraphDefinitionNS
{
    using ModuleDefinitionNS;

    public interface IModuleData : IModuleInfo
    {
        ushort InstanceId { get; }

        ushort MetaData { get; }

        DIFF_CODE CompareTo(IModuleData other);
    }
}
