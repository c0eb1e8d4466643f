/*
 * Device categories numbered from 0, with Unknown as the zero default.
 */
namespace obviro.mm.avt.CP_Framework.Utilities
{
    public enum DEVICE_CATEGORY_INFO
    {
        Unknown,
        Handset,
        Speaker,
        Headset,
        Bluetooth,
        Hdmi,
        General
    }
}
