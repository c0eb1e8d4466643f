namespace obviro.mm.avt.CodecPlugin.Dirana3.Definitions
{
    /// <summary>
    /// Denotes the GainType of the various PIDs in the system.
    /// </summary>
    public enum GAIN_TYPE
    {
        /// <summary>
        /// Members are numbered by position from zero, so reordering changes stored or cast values.
        /// </summary>
        NONE,
        VOLUME,
        BASS,
        TREBLE,
        MID,
        BALANCE,
        FADER,
        EQ,
        MUTE,
        ADV_CONFIG
    };
}
