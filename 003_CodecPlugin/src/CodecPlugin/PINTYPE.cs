/*
 * Two pin directions: INPUT is 0 and OUTPUT is 1.
 */
using obviro.mm.avt.UtilityLib.Enums;

namespace CodecPlugin
{
    internal enum PINTYPE : int
    {
        INPUT,
        OUTPUT
    }
}
