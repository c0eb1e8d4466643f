/*
 * Lists direction kinds; with no explicit values, UNKNOWN is 0 and LOW_POWER is 5.
 */
namespace ResourcesLibrary
{
    public enum DIRECTION
    {
        UNKNOWN,
        RX,
        TX,
        BOTH,
        AUXPGA,
        LOW_POWER
    }
}
