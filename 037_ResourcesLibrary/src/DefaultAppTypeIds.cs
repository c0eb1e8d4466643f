/*
 * Holds four default app type IDs as uint constants, numbered consecutively from 0x00011130 to
 * 0x00011133.
 */
namespace ResourcesLibrary
{
    public static class DefaultAppTypeIds
    {
        public const uint GENERAL_PLAYBACK = 0x00011130;
        public const uint SYSTEM_SOUNDS = 0x00011131;
        public const uint GENERAL_RECORDING = 0x00011132;
        public const uint VOICE_RECOGNITION = 0x00011133;
    }
}
