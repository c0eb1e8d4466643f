/*
 * Declares a callback taking a channel, a priority index and a value.
 */
namespace obviro.mm.avt.CVC_VOLUME_FeaturePlugin
{
    public delegate void AuxRouteDelegate(int channel, int priorityIndex, object value);
}
