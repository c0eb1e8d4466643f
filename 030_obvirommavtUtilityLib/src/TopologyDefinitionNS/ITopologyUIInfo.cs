namespace obviro.mm.avt.UtilityLib.TopologyDefinitionNS
{
    /// <summary>
    /// Layout of a topology in the topology designer, kept per topology id by the session
    /// manager (SetTopologyUIInfo, GetAllTopologyUIInfo).
    /// </summary>
    public interface ITopologyUIInfo
    {
    }
}
