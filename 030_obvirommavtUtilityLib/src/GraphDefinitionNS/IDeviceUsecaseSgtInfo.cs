/*
 * Device, usecase and subgraph names, all exposed through getters only.
 */
namespace obviro.mm.avt.UtilityLib.GraphDefinitionNS
{
    public interface IDeviceUsecaseSgtInfo
    {
        string DeviceName { get; }
        string UsecaseName { get; }
        string SubgraphName { get; }
    }
}
