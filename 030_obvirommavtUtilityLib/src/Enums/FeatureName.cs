/*
 * Values run from 0 to 6, so an unset FeatureName field reads as LOW_POWER_LISTEN.
 */
namespace obviro.mm.avt.UtilityLib.Enums
{
    public enum FeatureName
    {
        LOW_POWER_LISTEN = 0,
        SPKR_PROT_FB = 1,
        ANC = 2,
        AANC = 3,
        CDSP_TOPOLOGY_SUPPORT = 4,
        CDSP_GAIN_RANGE_SUPPORT = 5,
        LOW_AND_HIGH_POWER_LISTEN = 6,
    }
}
