/*
 * Internal pin direction; INPUT is 0, the default.
 */
namespace obviro.mm.avt.CodecPlugin.WDSPTuning
{
    enum PINTYPE
    {
        INPUT = 0,
        OUTPUT
    }
}
