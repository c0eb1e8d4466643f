/*
 * Exposes a map from CALTABLE_INDEX to uint index values.
 */
using System.Collections.Generic;
using obviro.mm.avt.FeaturePluginHost;
namespace obviro.mm.avt.FeaturePlugin
{
    public interface IFP_RTCInfo
    {
        Dictionary<CALTABLE_INDEX, uint> Indices
        {
            get;
        }
    }
}
