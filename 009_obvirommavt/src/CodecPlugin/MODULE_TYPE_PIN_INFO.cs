/*
 * Pin kinds for a module type; STATIC is 0, the default.
 */
namespace obviro.mm.avt.CodecPlugin
{
    public enum MODULE_TYPE_PIN_INFO
    {
        STATIC = 0,
        DYNAMIC,
        UNKNOWN
    }
}
