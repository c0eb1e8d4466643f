/*
 * Parameter identity and flags: ParamId is fixed, name, description, hiding and read-only are
 * settable, and Version and its byte start and byte length are nullable.
 */
namespace obviro.mm.avt.UtilityLib.ParamDefinitionNS
{
    public interface IParamDescription
    {
        uint ParamId { get; }

        uint? Version { get; }

        uint? VersionByteStart { get; }

        uint? VersionByteLength { get; }

        string ParamName { get; set; }
        string ParamDescription { get; set; }
        
        bool IsHidden { get; set; }
        bool IsReadOnly { get; set; }

        bool? Deprecated { get; set; }
    }
}
