/*
 * A port id and name, comparable with another port through DIFF_CODE.
 */
namespace obviro.mm.avt.UtilityLib.GraphDefinitionNS
{
    using ModuleDefinitionNS;

    public interface IPort
    {
        ushort PortId { get; }

        string PortName { get; }

        DIFF_CODE CompareTo(IPort other);
    }
}
