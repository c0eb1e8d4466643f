/*
 * Each value equals the number in its name, but members are not in numeric order, and casting an
 * unlisted int such as 44000 still yields a SAMPLERATE that matches no member.
 */
namespace obviro.mm.avt.UtilityLib.DefaultDataNS
{
    public enum SAMPLERATE
    {
        UNKNOWN = 0,
        SR_8000 = 8000,
        SR_16000 = 16000,
        SR_48000 = 48000,
        SR_11025 = 11025,
        SR_12000 = 12000,
        SR_22050 = 22050,
        SR_24000 = 24000,
        SR_32000 = 32000,
        SR_44100 = 44100,
        SR_88200 = 88200,
        SR_96000 = 96000,
        SR_176400 = 176400,
        SR_192000 = 192000,
        SR_352800 = 352800,
        SR_384000 = 384000
    }
}
