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
        GLOBAL = 12,
        // Areas named by the session manager's definitions (060); numbered after the ones above.
        SOUND_FOCUS = 13,
        SOURCE_TRACKER = 14,
        CUSTOMIZED_SET = 15,
        CUSTOMIZED_SUBSET = 16,
        MIID = 17,
        CUST = 18,
        PUB_COMMON = 19,
        VOICE = 20,
        VOICE_HW_ACCEL_EC_NS = 21,
        VOICE_PROCESSING_MODS = 22,
        MAT_RX = 23,
        MAT_TX = 24,
        AUDIO = 25,
        LISTEN = 26,
        TALK = 27,
        AVS = 28,
        LISTEN_TOPOLOGY = 29,
        TALK_TOPOLOGY = 30,
        VOCPROC = 31,
        VOCPROC_TOP_GENERIC_SETTINGS = 32,
        UPLOADED_MODEL = 33,
        AUDIO_CUSTOM = 34,
        AREA_VOCPROC = 35,
        AREA_VOCPROC_TX = 36,
        AREA_VOICEPROC = 37,
        AREA_SGEN = 38,
        AREA_NO_CAL = 39,
        AREA_STREAM_PP_TX = 40,
        AREA_STREAM_PP_RX = 41
    };
}
