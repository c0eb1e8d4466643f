/*
 * Groups the WDSP property IDs into device and global sets of uint constants; the classes keep no
 * state and only name the numbers.
 */
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ResourcesLibrary
{
    public class WDSPDevicePropertyPIDs
    {
        public const uint
            DEVICE_NAME = 0x0001323F,
            USECASE_SGT_INFO = 0x00013240,
            DEVICE_SGT_COMBINATIONS_INFO = 0x00013244;
    }
    public class WDSPGlobalPropertyPIDs
    {
        public const uint
            SUPPORTED_FWK_IDS = 0x00013241,
            MODULE_INSTANCE_INFO = 0x00013243;
    }
}
