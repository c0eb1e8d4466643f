/*
 * PIN_TYPE starts at STATIC = 0. IModuleInfo exposes metadata and pin info read-only, metadata and
 * PidFwk change only through Set methods, and Clone returns an IModuleInfo.
 */
namespace obviro.mm.avt.UtilityLib.ModuleDefinitionNS
{
    public enum PIN_TYPE
    {
        STATIC=0,
        DYNAMIC=1,
        BALANCED=2,
    }

    public interface IModuleInfo 
    {
        uint PidFwk { get; }

        ushort MetaData { get; }

        ushort Reserved { get; }

        IPinInfo PinInfo { get; }

        void SetMetaData(ushort metaData);

        void SetPidFwk(uint pIdFwk);

        IModuleInfo Clone();
    }
}
