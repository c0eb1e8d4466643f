/*
 * Module and parameter ID pairs, original and V2, that FPDiffMerge matches to choose its
 * multichannel volume merge.
 */
using obviro.mm.avt.VolumeViewFeaturePlugin.Utility;

namespace obviro.mm.avt.VolumeViewFeaturePlugin
{
    internal static class Constants
    {
        public const uint AUDIO_VOLUME_MULTICHAN_MID = 0x00013250;
        public const uint AUDIO_VOLUME_MULTICHAN_PID = 0x00013251;

        public const uint AUDIO_VOLUME_MULTICHAN_MID_V2 = 0x00013333;
        public const uint AUDIO_VOLUME_MULTICHAN_PID_V2 = 0x00013334;
    }
}
