namespace obviro.mm.avt.UtilityLib.Enums
{
    /// <summary>
    /// Values are explicit. Persisted or compared numbers depend on them staying fixed.
    /// </summary>
    public enum AREA
    {
        UNKNOWN=0,
        AUDIO_COPP_TX = 1,
        AUDIO_COPP_RX = 2,
        AUDIO_POPP_TX = 3,
        AUDIO_POPP_RX = 4,
        VOICE_COPP_TX = 5,
        VOICE_COPP_RX = 6,
        VOICE_POPP = 7,
        AFE_TX = 8,
        AFE_RX = 9,
        LSM = 10,
        VP3_TOP_LIST = 11,
        GLOBAL = 12
    };
}
