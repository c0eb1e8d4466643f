/*
 * Gives six device category names as string constants, each value spelled exactly like its
 * identifier.
 */
namespace ResourcesLibrary
{
    public static class DEVICECATEGORY
    {
        public const string Bluetooth = "Bluetooth";
        public const string Handset   = "Handset";
        public const string Headset   = "Headset";
        public const string Hdmi      = "Hdmi";
        public const string Speaker   = "Speaker";
        public const string General   = "General";
    }
}
