/*
 * Holds PID and MID numbers for the audio and voice MBDRC variants as unsigned 32-bit constants.
 */
namespace obviro.mm.avt.MBDRCFeaturePlugin.CalibrationView
{
    internal class Constants
    {
        public const uint PID_AUDIO_MBDRC_CONFIG_PARAM_V3 = 0x0001090C;
        public const uint PID_VOICE_MBDRC_V2_CONFIG_PARAM = 0x00010E66;

        public const uint MID_AUDIO_MBDRC_V3 = 0x0001090B;
        public const uint MID_RX_VOICE_MBDRC_V2 = 0x00010F23;
    }
}
