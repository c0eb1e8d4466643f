/*
 * Immutable pair of unsigned major and minor version numbers, set once through the constructor.
 */
namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    public class TCVersionInfo
    {
        public uint Major { get; private set; }
        public uint Minor { get; private set; }
        public TCVersionInfo(uint MajorVer, uint MinorVer)
        {
            Major = MajorVer;
            Minor = MinorVer;
        }
    }
}
