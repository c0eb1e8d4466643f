/*
 * Table kinds from DEVICE (1) to MODULE (5), with 0 meaning UNKNOWN.
 */
namespace com.obviro.mm.avt.qact.OBPMSessionManager
{
    public enum TABLE_INDEX
    {
        UNKNOWN = 0,
        DEVICE = 1,
        DEVICE_TX = 2,
        DEVICE_RX = 3,
        CODEC_PATH = 4,
        MODULE = 5
    }
}
