/*
 * TX is 0, so an unset field reads as TX, not UNKNOWN.
 */
namespace obviro.mm.avt.UtilityLib.Enums
{
    public enum TOPOLOGY_DIRECTION
    { 
        TX = 0,
        RX = 1,
        UNKNOWN = 2
    }
}
